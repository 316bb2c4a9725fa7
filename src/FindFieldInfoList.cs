namespace QuateRio.Mobile.Core
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Contains a list of friendly names and associated values (the field definition's CG UID).
	/// </summary>
	public class FindFieldInfoList
	{
		private List<FindFieldInfo> fields = new List<FindFieldInfo>();

		/// <summary>
		/// Default constructor.
		/// </summary>
		public FindFieldInfoList()
		{
		}

		/// <summary>
		/// The number of entries in this list
		/// </summary>
		public int Count
		{
			// Read-only count of entries, including the blank "None" entry that GetList always
			// puts first.
			get { return fields.Count; }
		}

		/// <summary>
		/// Returns the type and value of a range at a given index. 
		/// </summary>
		/// <param name="index">The index of the range to retrieve</param>
		/// <returns>A FindFieldInfo describing the range at the requested index</returns>
		public FindFieldInfo this[int index]
		{
			get { return fields[index]; }
		}

		/// <summary>
		/// Returns the find field's "type" (date, text, number, etc.) given an alias ("Friendly Name") to that field.
		/// </summary>
		public FindFieldType GetFieldTypeByFriendlyName(string friendlyName)
		{
			foreach(FindFieldInfo ff in fields)
			{
				// Matching ignores case, and the first match wins, so a duplicate friendly name
				// never reaches its later entries.
				if (string.Compare(ff.FriendlyName, friendlyName, true) == 0)
					return ff.FindFieldType;
			}

			// An unknown or null friendly name gives None rather than throwing.
			return FindFieldType.None;
		}

		/// <summary>
		/// Returns the find field's lookup name given an alias ("Friendly Name") to that field.
		/// </summary>
		public string GetLookupByFriendlyName(string friendlyName)
		{
			foreach (FindFieldInfo ff in fields)
			{
				if (string.Compare(ff.FriendlyName, friendlyName, true) == 0)
					return ff.LookupName;
			}

			// An unmatched name gives an empty string, not null, so callers can concatenate
			// without checking.
			return "";
		}

		/// <summary>
		/// Returns the column's CG field uid given an alias ("Friendly Name") to that field.
		/// </summary>
		/// <param name="friendlyName">The name of the find field, as the user sees it</param>
		/// <returns>The CG field's UID; often this is the same as the Navigator UID but without an underscore</returns>
		public string GetColumnByFriendlyName(string friendlyName)
		{
			foreach (FindFieldInfo ff in fields)
			{
				if (string.Compare(ff.FriendlyName, friendlyName, true) == 0)
					return ff.ColumnName;
			}

			return "";
		}

		/// <summary>
		/// Translated the NavType from the FieldDefinition to a known type we select.
		/// </summary>
		public static FindFieldType GetFieldTypeFromFieldDefinition(FieldDefinition fieldDef)
		{
			// NavType is lowered before the switch, so "YN", "Date" and "date" all map the same; a
			// null NavType throws here.
			string navType = fieldDef.NavType.ToLower();

			switch (navType)
			{
				case "yn":
					return FindFieldType.Boolean;

				case "date":
					return FindFieldType.DateOnly;

				case "quantity":
				case "double":
				case "floatingpoint":
				case "currency":
					return FindFieldType.Double;

				case "lookup":
					return FindFieldType.Lookup;

				// Navigator text fields split on MobileType, so only a "memo" mobile type becomes
				// Memo.
				case "text":
					if (fieldDef.MobileType.ToLower() == "memo")
						return FindFieldType.Memo;
					else
						return FindFieldType.Text;

				// Any NavType not listed, such as time, gives None, and such fields are not
				// searchable by type.
				default:
					return FindFieldType.None;
			}
		}

		/// <summary>
		/// Generates a set of find field types
		/// </summary>
		/// <param name="recordset">The recordset containing the fields.</param>
		public static FindFieldInfoList GetList(Recordset recordset)
		{
			FindFieldInfoList ffiList = new FindFieldInfoList();

			// None
			ffiList.fields.Add(new FindFieldInfo("", "", FindFieldType.None, ""));

			try
			{
				List<FieldDefinition> fields = recordset.GetFields();

				// Starts at 1, so the first field definition from GetFields is never offered as a
				// find field.
				for (int i = 1; i < fields.Count; ++i)
				{
					// First let's make sure it *is* a valid field and thus has a friendly name.
					// There might be hidden fields, like _Specnum2 fields, that we don't want to include.
					// The Item Picker (Items, Materials, Equipment, Labor, Markout) fields are one example.
					if(!string.IsNullOrEmpty(fields[i].FriendlyName))
						ffiList.fields.Add(new FindFieldInfo(fields[i].FriendlyName, fields[i].CGFieldUID, FindFieldInfoList.GetFieldTypeFromFieldDefinition(fields[i]), fields[i].LookupUID));
				}

				// Sorting also moves the blank None entry; it is first only if
				// FindFieldInfo.Compare places an empty name first.
				ffiList.fields.Sort(FindFieldInfo.Compare); // sort alphabetically
			}
			catch(Exception)
			{
				// No table data exists so we can't possibly find anything.
			}

			return ffiList;
		}
	}
}
