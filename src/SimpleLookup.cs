using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Csla;
using QuateRio.Mobile.Common.Business;
using System.Data.SqlServerCe;
using Csla.Data;

namespace QuateRio.Mobile.Core
{
  /// <summary>
  /// This class holds a bindable list of simple lookup items
  /// </summary>
  public class SimpleLookup : IEnumerable<string>, IAutoCompleteList
	{
    /// <summary>
    /// This is a filtered bindinglist which has been filterd from the method parameters (ex- modified grade)
    /// </summary>
    protected FilteredBindingList<SimpleLookupInfo> list;

    /// <summary>
    /// This accepts a table name to which this lookup will be filtered
    /// </summary>
    /// <param name="tableName">Table name</param>
    public SimpleLookup(string tableName)
    {
      // With a null or empty table name the list stays null, and any later member access on it
      // will throw.
      if (!String.IsNullOrEmpty(tableName))
      {
        ISimpleLookupManager mgr =MobileApp.GetServiceMgr().GetService<ISimpleLookupManager>();
        list = mgr.GetLookup(tableName);
      }
    }

    /// <summary>
    /// This is the index property of the list
    /// </summary>
    /// <param name="index">The index of the to get from this list</param>
    /// <returns>The ValueText of the item in the list</returns>
    public string this[int index]
    {
      get
      {
        return list[index].ValueText;
      }
    }

    /// <summary>
    /// This returns the size of the list
    /// </summary>
    public int Count
    {
      get
      {
        return list.Count;
      }
    }

    /// <summary>
    /// This tests inclusion of the testValue in the list.
    /// </summary>
    /// <param name="testValue">The value to test for</param>
    /// <returns>True if the list contains the value, False if it does not</returns>
    public bool Contains(string testValue)
    {
      foreach (SimpleLookupInfo info in list)
      {
        // This is an exact, case-sensitive match on ValueText.
        if (info.ValueText.CompareTo(testValue) == 0)
          return true;
      }
      return false;
    }

    public SortedBindingList<SimpleLookupInfo> GetSortedFilteredList(string sortProperty, ListSortDirection sortDirection, string filterProperty, string filter)
    {
      // Builds fresh filtered and sorted views over the loaded list. The underlying list itself is
      // not reordered or trimmed.
      FilteredBindingList<SimpleLookupInfo> filteredList = new FilteredBindingList<SimpleLookupInfo>(list, new FilterProvider(FilterHandler.StartsWith));
      filteredList.ApplyFilter(filterProperty, filter);
      SortedBindingList<SimpleLookupInfo> sortedList = new SortedBindingList<SimpleLookupInfo>(filteredList);
      sortedList.ApplySort(sortProperty, sortDirection);
      return sortedList;
    }

    /// <summary>
    /// This method will perform an autocomplete on the list for the specified table name. It bases the narrow down on the
    /// 'value' parameter and returns the first item that starts with it.
    /// </summary>
    /// <param name="value">The search string to base the narrowing down of the auto complete on.</param>
    /// <returns>True if an autocompletion occurred, false otherwise</returns>
    public bool AutoComplete(ref string value)
    {
      // Binary search. It assumes the list is already sorted by ValueText in the same order as the
      // comparison below.
      int minIndex = 0;
      int maxIndex = list.Count - 1;
      string search = value.ToLower();

      while (maxIndex >= minIndex)
      {
        int index = (minIndex + maxIndex) / 2;
        if (list[index].ValueText.ToLower().StartsWith(search))
        {
          // The midpoint may fall anywhere in a run of matches, so the loop walks back to return
          // the earliest matching entry.
          while (index >= 0 && list[index].ValueText.ToLower().StartsWith(search))
          {
            value = list[index].ValueText;
            index--;
          }
          return true;
        }

        if (String.Compare(value, list[index].ValueText) < 0)
        {
          maxIndex = index - 1;
        }
        else
        {
          minIndex = index + 1;
        }
      }
      return false;
    }

    #region IEnumerable<string> Members

    IEnumerator<string> IEnumerable<string>.GetEnumerator()
    {
      return new SimpleLookupEnumerator(this);
    }

    #endregion

    #region IEnumerable Members

    public IEnumerator GetEnumerator()
    {
      return ((IEnumerable<string>) this).GetEnumerator();
    }

    #endregion
  }
}
