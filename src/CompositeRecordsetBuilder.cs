/*
 * Merges a list of recordset definitions into new DynamicRecordset objects, one per distinct
 * recordset name, without changing the input. In the first pass, a recordset whose name is already
 * in the output adds its fields to that entry. In the second pass, each lookup-table entry also
 * adds its fields to the entry whose name equals its share name. For example, inputs A(f1), B(f2),
 * A(f3) give [A(f1,f3), B(f2)].
 */
namespace QuateRio.Mobile.Core
{
	using System;
	using System.Collections.Generic;

	public class CompositeRecordsetBuilder
	{
		public static List<Recordset> CreateCompositeList(List<Recordset> recordsets)
		{
			// A null list throws, while an empty list returns an empty result.
			if (recordsets == null)
			{
				throw new ArgumentNullException("recordsets");
			}

			List<Recordset> compositeRecordsetList = new List<Recordset>();

			foreach (Recordset recordset in recordsets)
			{
				// Matching is by exact name and returns the first entry found; because names are
				// unique in the output, that entry is the only match.
				Recordset match = FindMatchingRecordset(compositeRecordsetList, recordset.GetRsetName());
				if (match == null)
				{
					AddDynamicRecordsetToList(compositeRecordsetList, recordset);
				}
				else
				{
					((DynamicRecordset)match).AddFields(recordset.GetFields());
				}
			}

			// This pass runs after grouping so that every share target already exists; a lookup
			// table listed before its target would otherwise find no match. The list itself is not
			// changed here, only the fields of its entries.
			foreach (Recordset newRecordset in compositeRecordsetList)
			{
				if (newRecordset.GetRecordsetType() == RecordsetType.EditableRsetLookupTable ||
					newRecordset.GetRecordsetType() == RecordsetType.RsetLookupTable)
				{
					Recordset match = FindMatchingRecordset(compositeRecordsetList, newRecordset.GetShareName());
					if (match != null)
					{
						((DynamicRecordset)match).AddFields(newRecordset.GetFields());
					}
				}
			}

			return compositeRecordsetList;
		}
		private static Recordset FindMatchingRecordset(List<Recordset> recordsets, string rsetName)		
		{
			foreach (Recordset recordset in recordsets)
			{
				// A null rsetName never matches, because CompareTo(null) on a non-null string
				// returns a positive value.
				if (recordset.GetRsetName().CompareTo(rsetName) == 0)
				{
					return recordset;
				}
			}
			return null;
		}

		private static void AddDynamicRecordsetToList(List<Recordset> recordsets, Recordset rsetToAdd)
		{
			// The copy takes only name, conceptual name, share name and type; the fields are added
			// on the next line.
			DynamicRecordset newRecordset = new DynamicRecordset(rsetToAdd.GetRsetName(), rsetToAdd.GetConceptualName(), rsetToAdd.GetShareName(), rsetToAdd.GetRecordsetType());
			newRecordset.AddFields(rsetToAdd.GetFields());
			recordsets.Add(newRecordset);
		}
	}
}
