/*
 * Checks by name whether a type has a public method of the expected static or instance kind, and
 * reads a public property's value by name. A method of the wrong kind throws
 * InvalidOperationException instead of returning false, so callers can tell a missing method from
 * one of the wrong kind.
 */
using System;
using System.Data;
using System.Reflection;

namespace QuateRio.Mobile.Core
{
	public class ReflectionUtilities
	{
		public static bool DoesMethodExist(Object instance, string methodName)
		{			
			if(instance == null)
				throw new ArgumentNullException("instance can not be null");		
			
			if(methodName == null || methodName.Length == 0)
				throw new ArgumentNullException("methodName can not be null or empty");		

			Type instanceType = instance.GetType();

			// GetMethod(string) searches only public methods, and it throws
			// AmbiguousMatchException if the name is overloaded.
			MethodInfo method = instanceType.GetMethod(methodName);

			if(method == null)
				return false;
			
			if(method.IsStatic)
				throw new InvalidOperationException(methodName + " is a static method");

			return true;
		}

		public static bool DoesStaticMethodExist(string className, string methodName)
		{
            if (className == null || className.Length == 0)
                throw new ArgumentNullException("className can not be null or empty");

			if(methodName == null || methodName.Length == 0)
				throw new ArgumentNullException("methodName can not be null or empty");		

			// The class is found by name through the products service, and an unknown name throws
			// instead of returning false.
			Type instanceType = MobileApp.GetServiceMgr().GetService<IProductsService>().FindType(className);

            if (instanceType == null)
                throw new InvalidOperationException(className + " is not valid");

			MethodInfo method = instanceType.GetMethod(methodName);

			if(method == null)
				return false;
			
			if(method.IsStatic == false)
				throw new InvalidOperationException(methodName + " is not a static method");

			return true;
		}

        public static object GetProperty(object model, string propName)
        {
            // A null model throws NullReferenceException here; a missing or non-public property
            // throws MobileException.
            Type modelType = model.GetType();

            if (modelType == null)
                throw new MobileException("Unable to get property (" + propName + ") of " + model.GetType().Name);

            PropertyInfo pi = modelType.GetProperty(propName);
            if (pi == null)
                throw new MobileException("Unable to get property (" + propName + ") of " + model.GetType().Name);

            return pi.GetValue(model, null);
        }
	}
}
