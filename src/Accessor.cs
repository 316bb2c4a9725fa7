using System;
using System.Reflection;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Implements a utility to set the value of a private instance field via reflection.
    /// </summary>
    public static class Accessor
    {
        public static void SetPrivateField(object target, string fieldName, object value)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            Type t = target.GetType();
            // Only fields declared on the runtime type are searched; a private field declared in a
            // base class is not found, since GetField does not return inherited private members.
            FieldInfo field = t.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field == null)
            {
                throw new InvalidOperationException("field not found or was public");
            }

            // SetValue throws if value cannot be assigned to the field's type.
            field.SetValue(target, value);
        }

    }

}
