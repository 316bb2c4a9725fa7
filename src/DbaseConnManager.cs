using System.Data.SqlServerCe;
using System.IO;

namespace QuateRio.Mobile.Core
{
    public static class DbaseConnManager
    {
        /// <summary>
        /// One shared connection for the process, opened lazily on first use.
        /// </summary>
        static string dbFilename = DirectoryService.DataDir + "QuateRioMobile.sdf";
        static string connectString = "Data Source=" + dbFilename;   
        
        private static SqlCeConnection currentConnection = null;

        public static SqlCeConnection GetConnection()
        {
            if (currentConnection == null)
            {
                FileInfo fileInfo = new FileInfo(dbFilename);
                // Clears read-only and other attributes so the database file can be opened for
                // writing.
                fileInfo.Attributes = FileAttributes.Normal;

                // Kept only once it is open, so a failed open is tried again on the next call.
                SqlCeConnection connection = new SqlCeConnection(connectString);
                connection.Open();
                currentConnection = connection;
            }
            return currentConnection;
        }

        /// <summary>
        /// This should be used when a reader is done going through records
        /// </summary>
        public static void CloseConnection()
        {
            if (currentConnection != null)
            {
                currentConnection.Close();
                currentConnection.Dispose();
                currentConnection = null;
            }
        }

    }
}
