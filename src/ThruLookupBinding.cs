using System;
using System.Reflection;
using System.ComponentModel;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Publishes the lookup display value for a model property holding a lookup key. It
    /// re-evaluates whenever that property raises PropertyChanged.
    /// </summary>
    public class ThruLookupBinding
    {
        // Hurts to say this, but we can't use generics because we want to
        // be Compact Framework-compatible
        //
        // As a subsititute, we will provide methods which use reflections to 
        // look up the value of the property on the model
        private string modelProperty;
        private object model;

        private string lookupProperty;
        private object lookupList;

        /// <summary>
        /// This event will fire when the lookup value changes.
        /// </summary>
        public event ValueChangedHandler ValueChanged;

		#region Construction

        /// <summary>
        /// The modelProperty is the name of the property on the model to watch.
        /// The model is the instance of the object that is being changed.
        /// The lookupProperty is the name of the property on the lookup recordset
        /// to get the value of.
        /// The lookupRset is the name of the lookup recordset.
        /// </summary>
        public ThruLookupBinding(string modelProperty, object model, string lookupProperty, string lookupRset)
        {
            this.modelProperty = modelProperty;
            this.model = model;
            this.lookupProperty = lookupProperty;

            // The lookup list is found by the model type's namespace together with the recordset
            // name.
            this.lookupList = MobileApp.GetServiceMgr().GetService<IAutoCompleteManager>().GetList(model.GetType().Namespace,
                                                                                                   lookupRset);

            MobileApp.GetServiceMgr().GetService<IReflectionService>().AddListener(model,
                                                                      "PropertyChanged",
                                                                      new PropertyChangedEventHandler(HandleModelPropertyChanged));
        }

        #endregion

        private void HandleModelPropertyChanged(object sender,
                                       PropertyChangedEventArgs e)
        {
            // Only an exact name match triggers a refresh; changes to other properties are
            // ignored.
            if (e.PropertyName.CompareTo(modelProperty) == 0)
            {
                GetCurrentValue();
            }
        }



		#region ThruLookupBinding Members

		public void GetCurrentValue()
		{
			// The model property must be a string, otherwise the cast throws. A null or empty key
			// raises ValueChanged with null.
			string uid = (string) GetProperty(model, modelProperty);
			if (string.IsNullOrEmpty(uid))
			{
                if (ValueChanged != null)
                {
                    ValueChanged(null);
                }
				return;
			}

            try
            {
                // Get the 'Find' method off our AutoCompletManager
                Type t = lookupList.GetType();
                // Find is found by name at runtime, and uid is its only argument.
                MethodInfo find = t.GetMethod("Find");
                object[] args = new object[1];
                args[0] = uid;

                object item = find.Invoke(lookupList, args);

                if (ValueChanged != null)
                {
                    ValueChanged(GetProperty(item, lookupProperty));
                }
            }
            catch (Exception)
            {
                // Any failure, such as no Find method, no match or a missing property, is reported
                // as a null value rather than thrown.
                if (ValueChanged != null)
                {
                    ValueChanged(null);
                }
            }
		}

		#endregion

		#region Misc. Utility Methods

		private static object GetProperty(object instance, string propName)
		{
			// A null instance, for example when Find found nothing, gives null instead of
			// throwing.
			if (instance == null)
			{
				return null;
			}

			Type type = instance.GetType();
			PropertyInfo pi = type.GetProperty(propName);

			return pi.GetValue(instance, null);
		}
		#endregion
    }
}
