/*
 * Resolves class names to types and calls their methods, properties, constructors and events
 * through reflection, for callers that know a model only by name or as an object. A class name
 * goes through FindClass, which asks the products service first and then the core list kept in the
 * field below. Get, Delete and New build the method name from the resolved type's own name. Call
 * scores the overloads, Invoke runs the chosen one, and Unwrap rethrows whatever the called member
 * threw.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Class names are matched case-insensitively, first in the loaded products, then in the core.
    /// Overloads are chosen by the runtime types of the arguments (null fits any reference or
    /// Nullable parameter). An exception thrown by the called member reaches the caller unwrapped.
    /// </summary>
    public class ReflectionService : IReflectionService
    {
        /// <summary>
        /// Built once for each service instance, from every type in the assembly that holds
        /// Recordset; FindClass looks here only when the products service is missing or finds
        /// nothing.
        /// </summary>
        private readonly MobileBusinessObject core = new MobileBusinessObject("Core", typeof(Recordset).Assembly, typeof(Recordset).Assembly.GetTypes());

        public object Get(string className, int oid)
        {
            Type type = GetClass(className);
            // The method name comes from type.Name, not from className as passed: if the class
            // resolves to a type named Inspection, this calls its public static GetInspection with
            // one int.
            return Call(type, null, "Get" + type.Name, new object[] { oid });
        }

        public void Delete(string className, int oid)
        {
            Type type = GetClass(className);
            // Any value the Delete method returns is dropped.
            Call(type, null, "Delete" + type.Name, new object[] { oid });
        }

        public object NewChild(string className, int parentOid)
        {
            Type type = GetClass(className);
            // Both NewChild overloads call the same New<Name> method; since Call keeps only
            // methods with as many parameters as arguments, the one-argument and two-argument
            // factories are told apart here.
            return Call(type, null, "New" + type.Name, new object[] { parentOid });
        }

        public object NewChild(string className, int parentOid, string parentId)
        {
            Type type = GetClass(className);
            return Call(type, null, "New" + type.Name, new object[] { parentOid, parentId });
        }

        public object New(string className)
        {
            Type type = GetClass(className);
            // Call turns null into an empty argument list, so only a parameterless New<Name> can
            // match.
            return Call(type, null, "New" + type.Name, null);
        }

        public bool Exists(string className, int oid)
        {
            // The static method is named plain "Exists" with no type-name suffix, and its result
            // is unboxed to bool, so it must return a bool.
            return (bool)Call(GetClass(className), null, "Exists", new object[] { oid });
        }

        public bool ClassExists(string className)
        {
            // Uses FindClass rather than GetClass, so an unknown name gives false instead of
            // throwing.
            return FindClass(className) != null;
        }

        public object InvokeStaticMethod(string className, string methodName, object[] parameters)
        {
            return Call(GetClass(className), null, methodName, parameters);
        }

        public object CreateInstance(string className)
        {
            try
            {
                // Needs a public parameterless constructor; an exception from the constructor
                // arrives wrapped in TargetInvocationException.
                return Activator.CreateInstance(GetClass(className));
            }
            catch (TargetInvocationException e)
            {
                // Unwrap throws by itself; this throw runs only when there is no inner exception.
                throw Unwrap(e);
            }
        }

        /// <summary>
        /// Calls the model's Save(). The editor catches only MobileException, so any other failure
        /// is passed on as one.
        /// </summary>
        public void Save(object model)
        {
            try
            {
                // Looks for a public instance Save with no parameters on the model's runtime type.
                Call(model.GetType(), model, "Save", null);
            }
            catch (MobileException)
            {
                // Rethrown unchanged, including the MobileException Call raises when no Save
                // exists.
                throw;
            }
            catch (Exception e)
            {
                // Keeps the message and holds the original as the inner exception.
                throw new MobileException(e.Message, e);
            }
        }

        /// <summary>
        /// False when the model has no writable property of that name. A value of another type is
        /// converted to the property's type (for a Nullable property, to its underlying type).
        /// </summary>
        public bool SetProperty(object model, string propName, object value)
        {
            PropertyInfo property = model.GetType().GetProperty(propName);
            if (property == null || !property.CanWrite)
                return false;
            // For an int? property given the string "42", type is int, ChangeType yields 42, and
            // the boxed int is then assigned to the int? property.
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // A failed conversion throws from ChangeType here, outside the try, before the setter
            // runs.
            if (value != null && !type.IsInstanceOfType(value))
                value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            try
            {
                property.SetValue(model, value, null);
            }
            catch (TargetInvocationException e)
            {
                throw Unwrap(e);
            }
            // Reached only after the setter has returned.
            return true;
        }

        public bool DoesPropertyExist(object model, string propName)
        {
            // True even for a read-only property, unlike SetProperty.
            return model.GetType().GetProperty(propName) != null;
        }

        public object GetProperty(object model, string propName)
        {
            try
            {
                return ReflectionUtilities.GetProperty(model, propName);
            }
            catch (TargetInvocationException e)
            {
                throw Unwrap(e);
            }
        }

        public string GetPropertyTypeFullName(object model, string propName)
        {
            PropertyInfo property = model.GetType().GetProperty(propName);
            // Unlike DoesPropertyExist, a missing property is an error here.
            if (property == null)
                throw new MobileException("Unable to get property (" + propName + ") of " + model.GetType().Name);
            return property.PropertyType.FullName;
        }

        public object InvokeMethod(object model, string methodName, object[] parameters)
        {
            return Call(model.GetType(), model, methodName, parameters);
        }

        /// <summary>
        /// The overload is the public instance method with exactly these parameter types.
        /// </summary>
        public object InvokeMethod(object model, string methodName, object[] parameters, Type[] types)
        {
            // The caller names the parameter types, so Call's scoring is not used and null
            // arguments cannot tie two overloads.
            MethodInfo method = model.GetType().GetMethod(methodName, types);
            if (method == null)
                throw new MobileException("Unable to find the method " + methodName + " of " + model.GetType().Name);
            return Invoke(method, model, parameters);
        }

        /// <summary>
        /// Does nothing when the model has no such event.
        /// </summary>
        public void AddListener(object model, string eventName, PropertyChangedEventHandler handler)
        {
            EventInfo info = model.GetType().GetEvent(eventName);
            if (info != null)
                info.AddEventHandler(model, handler);
        }

        private Type FindClass(string className)
        {
            // Looked up on every call; when no products service is registered, only the core types
            // are searched.
            IProductsService products = MobileApp.GetServiceMgr().GetService<IProductsService>();
            Type type = (products == null) ? null : products.FindType(className);
            // A product type takes precedence over a core type of the same name.
            return type ?? core.FindType(className);
        }

        private Type GetClass(string className)
        {
            Type type = FindClass(className);
            if (type == null)
                throw new MobileException("Unable to find the class " + className);
            return type;
        }

        /// <summary>
        /// Calls the public method of that name (static when target is null) whose parameters best
        /// fit the arguments: an exact type scores more than an assignable one.
        /// </summary>
        private static object Call(Type type, object target, string methodName, object[] parameters)
        {
            object[] args = parameters ?? new object[0];
            // For static calls, FlattenHierarchy also finds public static methods declared on base
            // classes.
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            MethodInfo best = null;
            int bestScore = -1;
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                // Open generic methods are skipped because they cannot be invoked without type
                // arguments.
                if (method.Name != methodName || method.ContainsGenericParameters)
                    continue;
                ParameterInfo[] formal = method.GetParameters();
                if (formal.Length != args.Length)
                    continue;
                // Example: for arguments (5, "x"), Foo(int, string) scores 2+2=4 and Foo(object,
                // string) scores 1+2=3, so Foo(int, string) is chosen.
                int score = 0;
                // The loop stops at the first argument that sets the score to -1.
                for (int i = 0; i < args.Length && score >= 0; i++)
                {
                    Type p = formal[i].ParameterType;
                    // A null argument adds nothing: it fits a reference or Nullable parameter and
                    // rules out a plain value type.
                    if (args[i] == null)
                        score = (p.IsValueType && Nullable.GetUnderlyingType(p) == null) ? -1 : score;
                    else if (args[i].GetType() == p)
                        score += 2;
                    else if (p.IsInstanceOfType(args[i]))
                        score += 1;
                    else
                        score = -1;
                }
                // The comparison is strict, so on a tie the method that GetMethods returns first
                // is kept; a parameterless method scores 0 and still beats the initial -1.
                if (score > bestScore)
                {
                    best = method;
                    bestScore = score;
                }
            }
            // No method of that name had a matching count and types.
            if (best == null)
                throw new MobileException("Unable to find the method " + methodName + " of " + type.Name);
            return Invoke(best, target, parameters);
        }

        private static object Invoke(MethodInfo method, object target, object[] parameters)
        {
            try
            {
                // target is null for static methods.
                return method.Invoke(target, parameters);
            }
            catch (TargetInvocationException e)
            {
                throw Unwrap(e);
            }
        }

        /// <summary>
        /// Rethrows the exception the called member threw, keeping its stack trace.
        /// </summary>
        private static Exception Unwrap(TargetInvocationException e)
        {
            // ExceptionDispatchInfo.Throw rethrows the inner exception with its original stack
            // trace and does not return.
            if (e.InnerException != null)
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            // Returned only when there is no inner exception, and callers then throw it.
            return e;
        }
    }
}
