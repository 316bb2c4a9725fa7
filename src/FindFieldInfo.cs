/*
 * Holds one searchable field's display name, column name, field type and lookup name, all set
 * together in the constructor and changeable afterwards; Compare orders two such fields by display
 * name.
 */
using System;

namespace QuateRio.Mobile.Core
{	
	public class FindFieldInfo
	{
		private FindFieldType fieldType;
		private string friendlyName = string.Empty;
		private string columnName = string.Empty;
		private string lookupName = string.Empty;

		public FindFieldInfo( string friendlyName, string columnName, FindFieldType fieldType, string lookupName )
		{
			this.friendlyName = friendlyName;
			this.columnName = columnName;
			this.fieldType = fieldType;
			this.lookupName = lookupName;
		}

		public string FriendlyName
		{
			get { return friendlyName; }
			set { friendlyName = value; }
		}

		public string ColumnName
		{
			get { return columnName; }
			set { columnName = value; }
		}

		public FindFieldType FindFieldType
		{
			get { return fieldType; }
			set { fieldType = value; }
		}

		public string LookupName
		{
			get { return lookupName; }
			set { lookupName = value; }
		}

		/// <summary>
		/// Matches the Comparison&lt;FindFieldInfo&gt; signature, so it can be passed to List.Sort;
		/// the comparison is culture-sensitive, and a null argument throws NullReferenceException.
		/// </summary>
		public static int Compare( FindFieldInfo obj1, FindFieldInfo obj2 )
		{
			return String.Compare( obj1.FriendlyName, obj2.FriendlyName );
		}
	}
}
