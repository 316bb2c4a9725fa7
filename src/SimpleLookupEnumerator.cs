/*
 * Enumerates a SimpleLookup by position, starting before the first item at index -1. Both Current
 * members return list[index] only when index is inside the list and otherwise throw.
 */
using System;
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    ///  Enumerator for a SimpleLookup
    /// </summary>
    public class SimpleLookupEnumerator : IEnumerator<string>
    {
        private SimpleLookup list;
        private int index = -1;  // move next will bring to index 0
        
        public SimpleLookupEnumerator(SimpleLookup list)
        {
            this.list = list;
        }

        string IEnumerator<string>.Current
        {
            get { 
                if(index> -1 && index < list.Count)
                {
                    return list[index];
                }

                throw new InvalidOperationException("Index out of range");
            }
        }

        public object Current
        {
            get
            {
                if (index > -1 && index < list.Count)
                {
                    return list[index];
                }

                throw new InvalidOperationException("Index out of range");
            }
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            // The index stops at Count - 1, so after the end Current still returns the last item.
            // With an empty lookup, -1 < -1 is false and enumeration ends at once. Count is read
            // on every call, so items added during enumeration are included.
            if (index < list.Count - 1)
            {
                index++;
                return true;
            }
            return false;
        }

        public void Reset()
        {
            this.index = -1;
        }
    }
}
