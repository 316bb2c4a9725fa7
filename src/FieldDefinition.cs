using System;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// Stores information about column names, field types, and friendly names 
	/// </summary>
	public class FieldDefinition
	{
		public FieldDefinition(string navUID, string mobileType)
		{
			// Both UIDs always begin with "_"; e.g. "Pipe/Size" gives CGFieldUID "_PipeSize" and
			// NavUID "_Pipe/Size".
			this.CGFieldUID = RemoveSpecialCharacters(navUID);
			// NavUID keeps special characters and gains only the leading underscore.
			this.NavUID = (navUID.StartsWith("_") ? navUID : "_" + navUID);
			this.MobileType = mobileType;
		}

		/// <summary>
		/// This overload sets no LookupUID, which stays empty.
		/// </summary>
		public FieldDefinition(string navUID, string mobileType, string navType, string friendlyName, string referencedTable, string referencedField)
		{
			this.CGFieldUID = RemoveSpecialCharacters(navUID);
			this.NavUID = (navUID.StartsWith("_") ? navUID : "_" + navUID);
			this.MobileType = mobileType;
			this.NavType = navType;
			this.FriendlyName = friendlyName;
			this.referencedTable = referencedTable;
			this.referencedField = referencedField;
		}

		/// <summary>
		/// This overload leaves ReferencedTable and ReferencedField empty.
		/// </summary>
		public FieldDefinition(string navUID, string mobileType, string navType, string friendlyName, string lookupUID)
		{
			this.CGFieldUID = RemoveSpecialCharacters(navUID);
			this.NavUID = (navUID.StartsWith("_") ? navUID : "_" + navUID);
			this.MobileType = mobileType;
			this.NavType = navType;
			this.FriendlyName = friendlyName;
			this.LookupUID = lookupUID;
		}

		private string cgFieldUID = string.Empty;
		private string navUID = string.Empty;
		private string mobileType = string.Empty;
		private string navType = string.Empty;
		private string friendlyName = string.Empty;
		private string referencedTable = string.Empty;
		private string referencedField = string.Empty;
		private string lookupUID = string.Empty;

		/// <summary>
		/// The UID of the field with special characters removed (with an underscore)
		/// </summary>
		public string CGFieldUID
		{
			get { return cgFieldUID; }
			set{ cgFieldUID=value;}
		} // cgFieldUID

		/// <summary>
		/// The navigator UID of the field (with an underscore)
		/// </summary>
		public string NavUID
		{
			get { return navUID; }
			set{ navUID=value;}
		} // navUID

		/// <summary>
		/// The field type (text, number, time, date, etc) as determined in MobileData.
		/// </summary>
		public string MobileType
		{
			get { return mobileType; }
			set{ mobileType=value;}
		} // type

		/// <summary>
		/// The field type (text, date, lookup, etc) as defined in the navigator.
		/// </summary>
		public string NavType
		{
			get { return navType; }
			set{ navType=value;}
		} // type

		/// <summary>
		/// The referenced table, if the destinationTable is LookupItems. Unused elsewhere.
		/// </summary>
		public string ReferencedTable
		{
			get { return referencedTable; }
			set{ referencedTable=value;}
		} // referencedTable

		/// <summary>
		/// The referenced field, if the destinationTable is LookupItems. Unused elsewhere.
		/// </summary>
		public string ReferencedField
		{
			get { return referencedField; }
			set{ referencedField=value;}
		} // referencedField
		
		/// <summary>
		/// The database-stored friendly name of the field. Not available if this FieldDefinition was created from navWork.xml, or if there are no associated screens that use the field. 
		/// </summary>
		public string FriendlyName
		{
			get { return friendlyName; }
			set{ friendlyName=value;}
		} // friendlyName

		/// <summary>
		/// The UID of the lookup associated with the field.
		/// </summary>
		public string LookupUID
		{
			get { return lookupUID; }
			set{ lookupUID=value;}
		} // lookupUID

		private static string RemoveSpecialCharacters(string navUID)
		{
			navUID = navUID.Replace("\"", "");
			navUID = navUID.Replace("/", "");
			navUID = navUID.Replace("'", "");
			navUID = navUID.Replace("&", "");
			navUID = navUID.Replace("<", "");
			navUID = navUID.Replace(">", "");
			navUID = navUID.Replace("?", "");

			// The underscore is added after stripping, so "?x" becomes "_x", not "__x".
			return navUID.StartsWith("_") ? navUID : "_" + navUID;
		}
	}
}
