// Stand-in for CSLA's SortedBindingList and FilteredBindingList: a small replacement written from
// the callers in src/. Each is a read-only view over a source list: position i of the view shows
// the source item that a map of indexes names (no map: all items in source order).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Csla
{
    /// <summary>Decides whether an item's property value passes the filter.</summary>
    public delegate bool FilterProvider(object item, object filter);

    /// <summary>A view of list sorted by a property, stable, ascending or descending.</summary>
    public class SortedBindingList<T> : Collection<T>
    {
        public SortedBindingList(IList<T> list) : base(new IndexView<T>(list))
        {
        }

        public void ApplySort(string propertyName, ListSortDirection direction)
        {
            IndexView<T> view = (IndexView<T>)Items;
            view.Map = null;
            PropertyDescriptor property = IndexView<T>.FindProperty(propertyName);
            object[] keys = new object[view.Count];
            List<int> map = new List<int>();
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = property.GetValue(view[i]);
                map.Add(i);
            }
            map.Sort(delegate(int a, int b)
            {
                int c = Compare(keys[a], keys[b]);
                if (direction == ListSortDirection.Descending)
                    c = -c;
                return c != 0 ? c : a.CompareTo(b);
            });
            view.Map = map;
        }

        private static int Compare(object a, object b)
        {
            if (a == null || b == null || a is IComparable)
                return Comparer.Default.Compare(a, b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }
    }

    /// <summary>A view of list that keeps the items whose property value the provider accepts.</summary>
    public class FilteredBindingList<T> : Collection<T>
    {
        private readonly FilterProvider filterProvider;

        public FilteredBindingList(IList<T> list, FilterProvider filterProvider) : base(new IndexView<T>(list))
        {
            this.filterProvider = filterProvider;
        }

        public void ApplyFilter(string propertyName, object filter)
        {
            IndexView<T> view = (IndexView<T>)Items;
            view.Map = null;
            PropertyDescriptor property = IndexView<T>.FindProperty(propertyName);
            List<int> map = new List<int>();
            for (int i = 0; i < view.Count; i++)
            {
                // A null provider fails here. CSLA instead falls back to its default filter
                // provider.
                if (filterProvider(property.GetValue(view[i]), filter))
                    map.Add(i);
            }
            view.Map = map;
        }
    }

    /// <summary>The read-only list behind both views.</summary>
    internal sealed class IndexView<T> : IList<T>
    {
        private readonly IList<T> source;
        internal List<int> Map;

        internal IndexView(IList<T> source)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            this.source = source;
        }

        internal static PropertyDescriptor FindProperty(string name)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(T)).Find(name, true);
            if (property == null)
                throw new ArgumentException(typeof(T).Name + " has no property " + name);
            return property;
        }

        public T this[int index]
        {
            get { return source[Map == null ? index : Map[index]]; }
            set { throw new NotSupportedException(); }
        }

        public int Count
        {
            get { return Map == null ? source.Count : Map.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public int IndexOf(T item)
        {
            for (int i = 0; i < Count; i++)
            {
                if (EqualityComparer<T>.Default.Equals(this[i], item))
                    return i;
            }
            return -1;
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
                array[arrayIndex + i] = this[i];
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Changes throw here. CSLA's sorted and filtered lists pass adds and removes through to
        /// the source list.
        /// </summary>
        public void Add(T item) { throw new NotSupportedException(); }
        public void Insert(int index, T item) { throw new NotSupportedException(); }
        public bool Remove(T item) { throw new NotSupportedException(); }
        public void RemoveAt(int index) { throw new NotSupportedException(); }
        public void Clear() { throw new NotSupportedException(); }
    }
}
