// Stand-in for SQL Server CE's SqlCeDataReader: a small replacement written from the callers in
// src/, an IDataReader over Mono.Data.Sqlite's reader. SQLite's Int64 values are given as Int32
// where they fit (SQL CE has no bigint in this program's tables), and each call takes the shared lock.
using System;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataReader : IDataReader
    {
        private readonly SqliteCommand command;
        private readonly SqliteDataReader reader;

        internal SqlCeDataReader(SqliteCommand command, SqliteDataReader reader)
        {
            this.command = command;
            this.reader = reader;
        }

        internal static object Narrow(object value)
        {
            if (value is long l && l >= int.MinValue && l <= int.MaxValue)
            {
                return (int)l;
            }
            return value;
        }

        public object GetValue(int i)
        {
            lock (SqlCeConnection.Gate)
            {
                return Narrow(reader.GetValue(i));
            }
        }

        public bool Read()
        {
            lock (SqlCeConnection.Gate)
            {
                return reader.Read();
            }
        }

        public bool NextResult()
        {
            lock (SqlCeConnection.Gate)
            {
                return reader.NextResult();
            }
        }

        public void Close()
        {
            lock (SqlCeConnection.Gate)
            {
                reader.Dispose();
                command.Dispose();
            }
        }

        public void Dispose()
        {
            Close();
        }

        public Type GetFieldType(int i)
        {
            Type t = reader.GetFieldType(i);
            return t == typeof(long) ? typeof(int) : t;
        }

        public int FieldCount => reader.FieldCount;
        public bool IsClosed => reader.IsClosed;
        public int Depth => 0;
        public int RecordsAffected => reader.RecordsAffected;
        public object this[int i] => GetValue(i);
        public object this[string name] => GetValue(GetOrdinal(name));
        public string GetName(int i) => reader.GetName(i);
        public int GetOrdinal(string name) => reader.GetOrdinal(name);
        public string GetDataTypeName(int i) => reader.GetDataTypeName(i);
        public DataTable GetSchemaTable() => reader.GetSchemaTable();
        public bool IsDBNull(int i) => GetValue(i) is DBNull;
        /// <summary>
        /// A NULL gives "" here, because Convert.ToString of DBNull is empty and the value is
        /// converted from any type; SQL CE's reader throws for a NULL or for a column that is not
        /// text.
        /// </summary>
        public string GetString(int i) => Convert.ToString(GetValue(i), Globalization.CultureInfo.InvariantCulture);
        public int GetInt32(int i) => Convert.ToInt32(GetValue(i));
        public long GetInt64(int i) => Convert.ToInt64(GetValue(i));
        public short GetInt16(int i) => Convert.ToInt16(GetValue(i));
        public byte GetByte(int i) => Convert.ToByte(GetValue(i));
        public bool GetBoolean(int i) => Convert.ToBoolean(GetValue(i));
        public double GetDouble(int i) => Convert.ToDouble(GetValue(i));
        public float GetFloat(int i) => Convert.ToSingle(GetValue(i));
        public decimal GetDecimal(int i) => Convert.ToDecimal(GetValue(i));
        public char GetChar(int i) => Convert.ToChar(GetValue(i));
        public DateTime GetDateTime(int i) => Convert.ToDateTime(GetValue(i), Globalization.CultureInfo.InvariantCulture);
        public Guid GetGuid(int i) => (Guid)GetValue(i);
        public IDataReader GetData(int i) => throw new NotSupportedException();
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length) => reader.GetBytes(i, fieldOffset, buffer, bufferOffset, length);
        public long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length) => reader.GetChars(i, fieldOffset, buffer, bufferOffset, length);

        public int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++)
            {
                values[i] = GetValue(i);
            }
            return n;
        }
    }
}
