/*
 * Holds a name, an assembly and a set of types, all fixed at construction, and looks up a type by
 * its simple name without regard to case.
 */
using System;
using System.Reflection;

namespace QuateRio.Mobile.Core {
    public class MobileBusinessObject {
        public string Name {
            get {
                return name;
            }
        }

        public Assembly Businessassembly {
            get {
                return businessAssembly;
            }
        }

        public Type[] Businesstypes {
            get {
                return businessTypes;
            }
        }

        /// <summary>
        /// The empty default is always replaced by the constructor, even with null.
        /// </summary>
        private readonly string name = string.Empty;
        private readonly Assembly businessAssembly;
        private readonly Type[] businessTypes;

        public MobileBusinessObject(string name, Assembly businessAssembly, Type[] businessTypes) {
            this.name = name;
            this.businessAssembly = businessAssembly;
            this.businessTypes = businessTypes;
        }

        /// <summary>
        /// Compares Type.Name, without its namespace, after lowercasing both sides, so "sign" finds
        /// a type named "Sign". Returns the first match in array order, or null if none. A null
        /// name throws once the array holds any type.
        /// </summary>
        public Type FindType(string name) {
            foreach (Type type in this.businessTypes) {
                if (type.Name.ToLower().Equals(name.ToLower())) {
                    return type;
                }
            }
            return null;
        }
    }
}
