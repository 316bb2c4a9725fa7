// Stand-in for CSLA's Csla.Data.SafeDataReader: a small replacement written from the callers in
// src/. It wraps an IDataReader and turns database nulls into "" (strings), 0 (ints) and null (values).
using System;
using System.Data;

namespace Csla.Data
{
    public class SafeDataReader : IDisposable
    {
        private readonly IDataReader dataReader;

        public SafeDataReader(IDataReader dataReader)
        {
            this.dataReader = dataReader;
        }

        public int FieldCount
        {
            get { return dataReader.FieldCount; }
        }

        public bool Read()
        {
            return dataReader.Read();
        }

        public string GetName(int i)
        {
            return dataReader.GetName(i);
        }

        public object GetValue(int i)
        {
            return dataReader.IsDBNull(i) ? null : dataReader.GetValue(i);
        }

        public object GetValue(string name)
        {
            return GetValue(dataReader.GetOrdinal(name));
        }

        public string GetString(int i)
        {
            return dataReader.IsDBNull(i) ? "" : dataReader.GetString(i);
        }

        public string GetString(string name)
        {
            return GetString(dataReader.GetOrdinal(name));
        }

        public int GetInt32(int i)
        {
            return dataReader.IsDBNull(i) ? 0 : dataReader.GetInt32(i);
        }

        public int GetInt32(string name)
        {
            return GetInt32(dataReader.GetOrdinal(name));
        }

        public void Dispose()
        {
            dataReader.Dispose();
        }
    }
}
