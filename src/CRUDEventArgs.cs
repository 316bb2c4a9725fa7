using System;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// This class is used for Event Handling.
	/// </summary>
	public class CRUDEventArgs : EventArgs
	{
		private string tableName;
		private int    oid;
	/// <summary>
	/// Parameters are set to the corresponding properties.
	/// </summary>
	/// <param name="tableName">Sets TableName.</param>
	/// <param name="oid">Sets Oid.</param>
		public CRUDEventArgs(string tableName, int oid)
		{
			this.tableName = tableName;
			this.oid = oid;
		}

		/// <summary>
		/// Get or set the name of the Table related to the Asset.
		/// </summary>
		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}
		
		/// <summary>
		/// Get or set mobileoid (unique number assigned to every row on the Mobile Device)
		/// </summary>
		public int Oid
		{
			get { return oid; }
			set { oid = value; }
		}

	}
}
