using System.Collections;
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Base of the unit lists: the unit names of one category, in the order the subclass adds them.
    /// </summary>
    public abstract class UnitCategory : IEnumerable<string>
    {
        protected List<string> list = new List<string>();

        public IEnumerator<string> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
