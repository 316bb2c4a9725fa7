/*
 * Read-only CSLA object pairing an integer oid with an entry string; GetIdValue returns the oid as
 * its identity.
 */
using Csla.Data;
using Csla;

namespace QuateRio.Mobile.Core
{
	public class MRUInfo : ReadOnlyBase<MRUInfo>
	{
		private int oid;
		private string entry;

		public int Oid
		{
			get { return oid; }            
		}

		public string Entry
		{
			get { return entry; }
		}

		protected override object GetIdValue()
		{
			return this.oid;
		}

		private MRUInfo()
		{ }

		internal MRUInfo(int oid, string entry)
		{
			this.oid = oid;
			this.entry = entry;
		}

	}
}
