using System;
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Registry of services keyed by the short name of the type argument, so two interfaces with
    /// the same name in different namespaces collide.
    /// </summary>
    public class ServiceMgr : IServiceMgr
    {
        private Dictionary<string, object> services = new Dictionary<string, object>();

        public ServiceMgr()
        {
        }

        #region IServiceMgr Members

        /// <summary>
        /// Adding a second service for the same type name throws, because Dictionary.Add rejects
        /// duplicate keys.
        /// </summary>
        public void AddService<T>(object service)
        {
            Type intType = typeof(T);
            string interfacename = intType.FullName.Substring(intType.FullName.LastIndexOf(".")+1);
            services.Add(interfacename, service);
        }

        /// <summary>
        /// Returns null instead of throwing when nothing is registered under that name.
        /// </summary>
        public T GetService<T>()
        {
            Type intType = typeof(T);
            string interfacename = intType.FullName.Substring(intType.FullName.LastIndexOf(".") + 1);

            object service = null;
            try
            {
                service = services[interfacename];
            }
            catch (Exception)
            {
                service = null;
            }
            // The cast throws if the stored object does not implement T.
            return (T)(service);
        }

        #endregion
    }
}
