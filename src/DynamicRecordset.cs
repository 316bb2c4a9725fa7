/*
 * Holds recordset metadata built in memory: the names and type are fixed at construction, and the
 * field and child lists are grown by callers afterwards. The abstract Recordset getters return
 * those stored values. GetFields and GetChildRsets hand out the live lists, so anything a caller
 * adds to them appears here too. Fields enter through AddField, which skips any whose CGFieldUID
 * is already present, ignoring case.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591
namespace QuateRio.Mobile.Core
{
	// ********************************************************************
	// A Dynamic RecordSet: used internally for meta data, but NOT persisted
	// ********************************************************************
	public class DynamicRecordset : Recordset
	{
		private readonly string rsetName;
		private readonly string conceptualName;
		private readonly string shareName;
		private readonly RecordsetType recordsetType;
		private readonly List<FieldDefinition> fields = new List<FieldDefinition>();
		private readonly List<Recordset> children = new List<Recordset>();

		public DynamicRecordset(string rsetName, string conceptualName, string shareName,
			RecordsetType recordsetType)
		{
			this.rsetName = rsetName;
			this.conceptualName = conceptualName;
			this.shareName = shareName;
			this.recordsetType = recordsetType;
		}

		public override string GetRsetName()
		{
			return rsetName;
		}

		public override string GetConceptualName()
		{
			return conceptualName;
		}

		public override string GetShareName()
		{
			return shareName;
		}

		public override RecordsetType GetRecordsetType()
		{
			return recordsetType;
		}

		public override List<FieldDefinition> GetFields()
		{
			return fields;
		}

		public void AddFields(List<FieldDefinition> newFields)
		{
			if (newFields == null)
			{
				throw new ArgumentNullException("newFields");
			}
			foreach (FieldDefinition field in newFields)
			{
				AddField(field);
			}
		}

		public void AddField(FieldDefinition newField)
		{
			if (newField == null)
			{
				throw new ArgumentNullException("newField");
			}
			//make sure we don't already have this field
			foreach (FieldDefinition field in fields)
			{
				// With ignoreCase true, "ABC" and "abc" count as the same field, so the first one
				// added is kept and the newcomer is dropped without error.
				if (string.Compare(field.CGFieldUID, newField.CGFieldUID, true) == 0)
				{
					//already there
					return;
				}
			}
			//if we get here, not there so add it
			fields.Add(newField);
		}

		public void AddChildren(List<Recordset> children)
		{
			// Children are appended as given, with no duplicate check; a null list makes the
			// foreach throw NullReferenceException.
			foreach (Recordset child in children)
			{
				this.children.Add(child);
			}
		}

		public override List<Recordset> GetChildRsets()
		{
			return children;
		}
	}
}
#pragma warning restore 1591
