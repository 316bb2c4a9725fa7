using System.Data.SqlServerCe;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Class to determine if a value for a given primary key exists.
    /// </summary>
    public abstract class ExistCommand : Csla.CommandBase
    {
        private bool valueExists = false;
        private int value;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected ExistCommand()
        { }

        /// <summary>
        /// Gets the table name.
        /// </summary>
        /// <returns>The table name.</returns>
        protected virtual string GetTableName()
        {
            return "";
        }

        /// <summary>
        /// Gets the column name.
        /// </summary>
        /// <returns>The column name.</returns>
        protected virtual string GetColumnName()
        {
            return "";
        }

        /// <summary>
        /// Checks to see if a value for the given primary key exists.
        /// </summary>
        /// <param name="value">The value to be checked on.</param>
        /// <returns>True if the record exists.</returns>
        public bool Exists(int value)
        {
            // The flag is cleared before each query so a true left by an earlier call cannot leak
            // into this one.
            this.value = value;
            valueExists = false;
            // The query runs directly in this process and does not go through the CSLA data
            // portal.
            DataPortal_Execute();
            return valueExists;
        }

        /// <summary>
        /// Method to actually determine if a value for the given primary key exists.
        /// </summary>
        protected override void DataPortal_Execute()
        {
            // This class uses the shared connection from DbaseConnManager and does not close it.
            SqlCeConnection conn = DbaseConnManager.GetConnection();

            using (SqlCeCommand cmd = conn.CreateCommand())
            {
                // Subclasses supply the table and column names. The key is an int, so it appears
                // in the SQL as plain digits.
                cmd.CommandText = string.Format("SELECT COUNT(*) FROM {0} WHERE {0}.{1}={2};", GetTableName(), GetColumnName(), value.ToString());

                SqlCeCommand tmpCmd = new SqlCeCommand(cmd.CommandText, conn);
                int count = (int)tmpCmd.ExecuteScalar();
                tmpCmd.Dispose();

                // Any count above zero counts as existing, so duplicate keys still return true.
                if (count > 0)
                {
                    valueExists = true;
                }
            }
        }
    }
}
