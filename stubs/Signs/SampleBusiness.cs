// Sample product module (stand-in for the customer's generated Signs business module), written
// from the core's callers in src/: the shared bases of its records (business objects and list rows).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Signs.Business
{
    /// <summary>
    /// One row's column values (keyed by column name, as stored) with typed reads: text is "" for
    /// null, flags are int columns holding 1 or 0.
    /// </summary>
    public abstract class SampleRecord
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        protected object Value(string column)
        {
            object value;
            return values.TryGetValue(column, out value) ? value : null;
        }

        protected string Text(string column)
        {
            object value = Value(column);
            return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        protected double? Number(string column)
        {
            object value = Value(column);
            return value == null ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        protected int Integer(string column)
        {
            object value = Value(column);
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        protected bool Flag(string column)
        {
            return Integer(column) == 1;
        }
    }

    /// <summary>
    /// A record that edits and saves itself in place (IMobileBusinessBase). Setters raise
    /// PropertyChanged for the bindings and mark the record dirty; Save inserts a new record (the
    /// oid is allocated then, so a new record has Oid 0 until saved) or updates it, and throws
    /// MobileException on failure.
    /// </summary>
    public abstract class SampleBusiness : SampleRecord, IMobileBusinessBase, INotifyPropertyChanged
    {
        private readonly Recordset rset;
        private bool isNew = true;
        private bool isDirty;

        public event PropertyChangedEventHandler PropertyChanged;

        protected SampleBusiness(Recordset rset)
        {
            this.rset = rset;
        }

        public int Oid
        {
            get { return Integer(SampleDb.OidColumn(rset)); }
        }

        public int GetOid()
        {
            return Oid;
        }

        public bool IsDirty
        {
            get { return isDirty; }
        }

        public virtual string CheckRules()
        {
            return "";
        }

        /// <summary>
        /// Stores the value as the column holds it ("" as null, bools as 1/0) and tells the bindings.
        /// </summary>
        protected void Set(string column, object value, [CallerMemberName] string property = "")
        {
            if (value is string && ((string)value).Length == 0)
            {
                value = null;
            }
            else if (value is bool)
            {
                value = (bool)value ? 1 : 0;
            }
            if (Equals(Value(column), value))
            {
                return;
            }
            values[column] = value;
            isDirty = true;
            OnPropertyChanged(property);
        }

        protected void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        public void Save()
        {
            try
            {
                SampleDb.Save(rset, values, isNew);
            }
            catch (Exception e)
            {
                throw new MobileException("Unable to save " + rset.GetConceptualName() + ". " + e.Message, e);
            }
            OnSaved(isNew);
            isNew = false;
            isDirty = false;
        }

        /// <summary>
        /// Runs after a successful save; newRecord tells an insert from an update.
        /// </summary>
        protected virtual void OnSaved(bool newRecord)
        {
        }

        /// <summary>
        /// Fills record from its stored row; throws MobileException when the oid has no row.
        /// </summary>
        internal static T Fetch<T>(T record, int oid) where T : SampleBusiness
        {
            List<Dictionary<string, object>> rows = SampleDb.Load(record.rset, SampleDb.OidColumn(record.rset) + "=@p0", oid);
            if (rows.Count == 0)
            {
                throw new MobileException(record.rset.GetConceptualName() + " " + oid + " does not exist on this device.");
            }
            record.values = rows[0];
            record.isNew = false;
            return record;
        }
    }
}
