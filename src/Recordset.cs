using System.Collections.Generic;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// Describes a backend table or view, its display name, its fields and its child record sets.
	/// </summary>
	public abstract class Recordset
	{
		/// <summary>
		/// Gets the name of the table or view for this recordset on the backend
		/// database.
		/// </summary>
		/// <returns>Name of the database table</returns>
		public abstract string GetRsetName();

		/// <summary>
		/// Gets the conceptual name for this RecordSet.  This is the name that
		/// displays on the tabs for the RecordSets and the sub-screens
		/// </summary>
		/// <returns></returns>
		public abstract string GetConceptualName();

		public abstract RecordsetType GetRecordsetType();

		//encapsulates the actual field name, type, a mutability indicator
		public abstract List<FieldDefinition> GetFields();

		/// <summary>
		/// Returns true if the recordset is a top level one (i.e., doesn't have a 
		/// parent)
		/// </summary>
		/// <returns></returns>
		public virtual bool IsTopLevel()
		{
			return false;
		}

		public virtual List<Recordset> GetChildRsets()
		{
			//return an empty collection
			List<Recordset> ret = new List<Recordset>();
			return ret;
		}

		/// <summary>
		/// Throws when GetFields is empty, because Substring is given a length of -2; for fields A
		/// and B the result is "A, B".
		/// </summary>
		public string GetSqlFieldList()
		{
			List<FieldDefinition> fields = GetFields();
			string flds = "";
			foreach (FieldDefinition fd in fields)
			{
				flds += fd.CGFieldUID + ", ";
			}
			//remove the trailing comma
			flds = flds.Substring(0, flds.Length - 2);
			return flds;
		}

		/// <summary>
		/// Gives "Rset.A, Rset.B" for fields A and B, and an empty string when there are no fields.
		/// </summary>
		public string GetSqlRsetFieldList()
		{
			List<FieldDefinition> fields = GetFields();
			string flds = string.Empty;
			string separator = string.Empty;
			foreach (FieldDefinition fd in fields)
			{
				flds += separator + GetRsetName() + "." + fd.CGFieldUID;
				separator = ", ";
			}
			return flds;
		}

		/// <summary>
		/// Gets the shared RecordSet name.  Normally this is the same as the name
		/// of the RecordSet, but in rare cases it is actually a different table
		/// or, in the case of a Coordinate RecordSet, it does not have a shared
		/// RecordSet.
		/// </summary>
		/// <returns>The name of the table storing the shared RecordSet's data</returns>
		public virtual string GetShareName()
		{
			//by default the name for table is the same name
			return GetRsetName();
		}
	}
}
