/*
 * Carries one sync batch: a page flag and its recordsets, the first of which is the top-level one.
 */
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
	public class SyncPacket
	{
        private bool isPage;
		private List<Recordset> recordsets = new List<Recordset>();

		public SyncPacket( bool isPage, List<Recordset> recordsets )
		{
            this.isPage = isPage;
            this.recordsets = recordsets;
		}

        public Recordset TopLevelRset
        {
            // Throws ArgumentOutOfRangeException when the list is empty.
            get { return recordsets[0]; }            
        }

        public bool IsPage
        {
            get { return isPage; }
        }

        public List<Recordset> Recordsets
        {
            get { return recordsets; }
        }
   }
}
