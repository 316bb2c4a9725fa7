/*
 * Collects lists of OIDs proposed for deletion, grouped by recordset name, and reduces them to the
 * OIDs that every list agrees on. The list finds a deleter by its recordset name, and each deleter
 * intersects its entries' lists in turn.
 */
using System;
using System.Collections.Generic;

using System.Data.SqlClient;

using QuateRio.Mobile;


namespace QuateRio.Mobile.Core
{
	public class SharedRsetDeleterList
	{
	    public List<SharedRsetDeleter> deleters = new List<SharedRsetDeleter>();

        public void Add(SharedRsetDeleter newDeleter)
        {
            deleters.Add(newDeleter);
        }

        /// <summary>
        /// Linear search that returns the first deleter with a matching name, or null when none
        /// matches.
        /// </summary>
        public SharedRsetDeleter GetDeleter(string rsetName)
        {
            foreach (SharedRsetDeleter deleter in deleters)
            {
                if (deleter.rsetName == rsetName)
                    return deleter;
            }

            return null;
        }
	}

    public class SharedRsetDeleter
    {
        public string rsetName;
        public Recordset recordset;
        public List<DeleteOIDsEntry> entries = new List<DeleteOIDsEntry>();
        
        public SharedRsetDeleter(Recordset recordset)
        {
            this.recordset = recordset;
            rsetName = recordset.GetRsetName();
        }

        /// <summary>
        /// Folds the entries pairwise, so [1,3,5] and [3,4,5] give [3,5]. With one entry, that
        /// entry's own list object is returned; with no entries, a new empty list is returned.
        /// </summary>
        public List<int> GetOidsToDelete()
        {
            List<int> returnList = null;

            foreach (DeleteOIDsEntry entry in entries)
            {
                if (returnList == null)
                    returnList = entry.oidsToDelete;
                else
                    returnList = Intersect(returnList, entry.oidsToDelete);
            }

            if (returnList == null)
                return new List<int>();
            else
                return returnList;
        }

        // intersect with merge, assuming both lists are sorted from smallest to largest
        private List<int> Intersect(List<int> list1, List<int> list2)
        {
            // Two-pointer merge that advances whichever side holds the smaller value, so unsorted
            // input can miss matches. A value repeated in both lists is kept as often as it pairs
            // up, so [2,2] and [2,2,2] give [2,2].
            List<int> returnList = new List<int>();

            int k = 0;
            int l = 0;

            while (k < list1.Count && l < list2.Count)
            {
                int oid1 = list1[k];
                int oid2 = list2[l];

                if (oid1 == oid2)
                {
                    returnList.Add(oid1);
                    k++;
                    l++;
                }
                else if (oid1 < oid2)
                    k++;
                else
                    l++;
            }

            return returnList;
        }
    }

    public class DeleteOIDsEntry
    {
        public List<int> oidsToDelete = new List<int>();
    }
}
