// Stand-in for SQL Server CE's SqlCeCommand, its parameters, SqlCeDataAdapter and the updatable
// SqlCeResultSet used for inserts: a small replacement written from the callers in src/, over
// Mono.Data.Sqlite. Each execute translates the SQL (SqlCeConnection.Translate) under the shared lock.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Dispose does nothing here, unlike SQL CE's command, which releases the command's resources;
    /// each execute here builds its own SqliteCommand and drops it, or leaves it to the reader's
    /// Close.
    /// </summary>
    public sealed class SqlCeCommand : IDisposable
    {
        private readonly SqlCeConnection connection;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public string CommandText { get; set; }

        public SqlCeParameterCollection Parameters { get; } = new SqlCeParameterCollection();

        internal SqliteCommand Create()
        {
            SqliteCommand cmd = connection.Inner.CreateCommand();
            cmd.CommandText = SqlCeConnection.Translate(CommandText);
            foreach (SqlCeParameter p in Parameters.List)
            {
                cmd.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value ?? DBNull.Value));
            }
            return cmd;
        }

        public SqlCeDataReader ExecuteReader()
        {
            lock (SqlCeConnection.Gate)
            {
                SqliteCommand cmd = Create();
                try
                {
                    return new SqlCeDataReader(cmd, cmd.ExecuteReader());
                }
                catch (SqliteException e)
                {
                    cmd.Dispose();
                    throw Map(e);
                }
            }
        }

        public int ExecuteNonQuery()
        {
            lock (SqlCeConnection.Gate)
            {
                using (SqliteCommand cmd = Create())
                {
                    try
                    {
                        return cmd.ExecuteNonQuery();
                    }
                    catch (SqliteException e)
                    {
                        throw Map(e);
                    }
                }
            }
        }

        /// <summary>
        /// SQL CE gives int for COUNT; SQLite gives Int64, narrowed here where it fits.
        /// </summary>
        public object ExecuteScalar()
        {
            lock (SqlCeConnection.Gate)
            {
                using (SqliteCommand cmd = Create())
                {
                    try
                    {
                        return SqlCeDataReader.Narrow(cmd.ExecuteScalar());
                    }
                    catch (SqliteException e)
                    {
                        throw Map(e);
                    }
                }
            }
        }

        /// <summary>
        /// The options are ignored, and no rows can be read from the result: only the SELECT's
        /// column names and the word after its first FROM are kept, to build an INSERT. SQL CE's
        /// SqlCeResultSet, by contrast, reads, scrolls and updates the rows.
        /// </summary>
        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            using (SqlCeDataReader reader = ExecuteReader())
            {
                string[] columns = new string[reader.FieldCount];
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i] = reader.GetName(i);
                }
                Match m = Regex.Match(CommandText, @"\bFROM\s+([\w.]+)", RegexOptions.IgnoreCase);
                return new SqlCeResultSet(connection, m.Groups[1].Value, columns);
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// A unique or primary key failure gets SQL CE's message, which the sync code looks for.
        /// </summary>
        private static Exception Map(SqliteException e)
        {
            // Every failure leaves as a SqliteException, mapped or not, where SQL CE throws
            // SqlCeException; only the message of a unique failure is reworded to read as SQL
            // CE's.
            if (e.ErrorCode == SQLiteErrorCode.Constraint && e.Message.Contains("UNIQUE constraint failed"))
            {
                return new SqliteException((int)SQLiteErrorCode.Constraint,
                    "A duplicate value cannot be inserted into a unique index. (" + e.Message.Replace("\r\n", " ") + ")");
            }
            return e;
        }
    }

    public sealed class SqlCeParameter
    {
        public string ParameterName { get; set; }

        public object Value { get; set; }
    }

    public sealed class SqlCeParameterCollection
    {
        internal readonly List<SqlCeParameter> List = new List<SqlCeParameter>();

        public SqlCeParameter AddWithValue(string parameterName, object value)
        {
            SqlCeParameter p = new SqlCeParameter { ParameterName = parameterName, Value = value };
            List.Add(p);
            return p;
        }
    }

    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        private readonly SqlCeCommand select;

        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection)
        {
            select = new SqlCeCommand(selectCommandText, selectConnection);
        }

        // Reached from DbDataAdapter.Fill(DataSet, string); the rows come through SqlCeDataReader.
        protected override int Fill(DataSet dataSet, int startRecord, int maxRecords, string srcTable, IDbCommand command, CommandBehavior behavior)
        {
            using (SqlCeDataReader reader = select.ExecuteReader())
            {
                return Fill(dataSet, srcTable, reader, startRecord, maxRecords);
            }
        }
    }

    [Flags]
    public enum ResultSetOptions
    {
        None = 0,
        Updatable = 2
    }

    /// <summary>
    /// An updatable result set over "SELECT cols FROM table ...", used only to insert rows.
    /// </summary>
    public sealed class SqlCeResultSet : IDisposable
    {
        private readonly SqlCeConnection connection;
        private readonly string insert;
        private readonly int fieldCount;

        internal SqlCeResultSet(SqlCeConnection connection, string table, string[] columns)
        {
            this.connection = connection;
            fieldCount = columns.Length;
            StringBuilder names = new StringBuilder();
            StringBuilder values = new StringBuilder();
            for (int i = 0; i < columns.Length; i++)
            {
                names.Append(i == 0 ? "" : ", ").Append('"').Append(columns[i].Replace("\"", "\"\"")).Append('"');
                values.Append(i == 0 ? "" : ", ").Append("@p").Append(i);
            }
            insert = "INSERT INTO " + table + " (" + names + ") VALUES (" + values + ")";
        }

        public SqlCeUpdatableRecord CreateRecord()
        {
            return new SqlCeUpdatableRecord(fieldCount);
        }

        /// <summary>
        /// Inserts the record; ordinals never set are inserted as NULL.
        /// </summary>
        public void Insert(SqlCeUpdatableRecord record)
        {
            using (SqlCeCommand cmd = new SqlCeCommand(insert, connection))
            {
                for (int i = 0; i < fieldCount; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, record.Values[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
        }
    }

    public sealed class SqlCeUpdatableRecord
    {
        internal readonly object[] Values;

        internal SqlCeUpdatableRecord(int fieldCount)
        {
            Values = new object[fieldCount];
        }

        public void SetString(int ordinal, string value)
        {
            Values[ordinal] = value;
        }

        public void SetInt32(int ordinal, int value)
        {
            Values[ordinal] = value;
        }

        public void SetDouble(int ordinal, double value)
        {
            Values[ordinal] = value;
        }
    }
}
