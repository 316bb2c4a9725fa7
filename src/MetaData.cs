using System;
using System.Reflection;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
	public class MetaData
	{
		public static string GetNameSpaceFromObject(object model)
		{
			return model.GetType().Namespace;
		}

		/// <summary>
		/// Finds a type within an assembly.
		/// </summary>
		/// <param name="nameSpace">Relative path to the DLL containing the class.  This 
		/// must include an extension of .dll</param>
		/// <param name="className">The name of the class to be found</param>
		/// <returns>Type of the class</returns>
		public static Type FindType(string nameSpace, string className)
		{
			if (string.IsNullOrEmpty(nameSpace))
			{
				throw new ArgumentNullException("nameSpace");
			}
			if (string.IsNullOrEmpty(className))
			{
				throw new ArgumentNullException("className");
			}
			// A file name such as "Foo.Bar.dll" is both the file loaded and, once ".dll" is
			// removed, the namespace that the class is looked up in.
			if(nameSpace.IndexOf(".dll") < 0)
			{
				throw new ArgumentException(nameSpace + " does not contain the extension .dll");
			}

			Assembly asm = Assembly.LoadFrom(nameSpace);
			if(asm == null)
			{
				throw new ArgumentException(nameSpace + " is an invalid namespace.");
			}
			nameSpace = nameSpace.Replace(".dll", "");
			// Returns null rather than throwing when the assembly has no type with that full name.
			Type type = asm.GetType(nameSpace + "." + className);
			return type;
		}

		/// <summary>
		/// Creates an object from a class name
		/// </summary>
		/// <param name="nameSpace">Relative path to the DLL containing the class.  This 
		/// must include an extension of .dll</param>
		/// <param name="className">The name of the class to be created.</param>
		/// <returns>An object created from the specified type</returns>
		public static object CreateObject(string nameSpace, string className)
		{
			if (string.IsNullOrEmpty(nameSpace))
			{
				throw new ArgumentNullException("nameSpace");
			}
			if (string.IsNullOrEmpty(className))
			{
				throw new ArgumentNullException("className");
			}

			// Unlike FindType, a missing ".dll" is not rejected here, so the name is passed to
			// LoadFrom exactly as given.
			Assembly asm = Assembly.LoadFrom(nameSpace);
			if (asm == null)
			{
				throw new ArgumentException(nameSpace + " is an invalid namespace.");
			}
			nameSpace = nameSpace.Replace(".dll", "");
			// Yields null when no type named "<path without .dll>.<className>" exists; the type
			// needs a public parameterless constructor.
			return asm.CreateInstance(nameSpace + "." + className);
		}

		/// <summary>
		/// Coordinate record sets are recognised only by these name suffixes, and the match is
		/// case-sensitive.
		/// </summary>
		public static bool IsCoordinatesRecordSet(string recordsetName)
		{
			return recordsetName.EndsWith("_cgCoordinates") || recordsetName.EndsWith("_cgPCoordinates");
		}


	}
}
