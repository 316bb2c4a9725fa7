// Stand-in for CSLA's base classes and SmartDate: a small replacement written from the callers in
// src/ (no data portal: commands run in process, lists are filled directly).
using System;
using System.ComponentModel;
using System.Globalization;

namespace Csla
{
    /// <summary>Base of a command object; subclasses do their work in DataPortal_Execute.</summary>
    public abstract class CommandBase
    {
        protected virtual void DataPortal_Execute()
        {
            throw new NotSupportedException("DataPortal_Execute is not implemented by " + GetType().Name);
        }
    }

    /// <summary>Read-only business object; two objects of one type are equal when their ids are.</summary>
    public abstract class ReadOnlyBase<T>
    {
        protected virtual object GetIdValue()
        {
            return null;
        }

        public override bool Equals(object obj)
        {
            object id = GetIdValue();
            if (id == null || obj == null || obj.GetType() != GetType())
                return ReferenceEquals(this, obj);
            return id.Equals(((ReadOnlyBase<T>)obj).GetIdValue());
        }

        public override int GetHashCode()
        {
            object id = GetIdValue();
            return id == null ? base.GetHashCode() : id.GetHashCode();
        }
    }

    /// <summary>Read-only list of C; while IsReadOnly is true (the default) every change throws.</summary>
    public abstract class ReadOnlyListBase<T, C> : BindingList<C>
    {
        private bool isReadOnly = true;

        public bool IsReadOnly
        {
            get { return isReadOnly; }
            protected set { isReadOnly = value; }
        }

        private void CheckWritable()
        {
            if (isReadOnly)
                throw new NotSupportedException("The list is read-only.");
        }

        protected override void InsertItem(int index, C item)
        {
            CheckWritable();
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, C item)
        {
            CheckWritable();
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            CheckWritable();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            CheckWritable();
            base.ClearItems();
        }
    }

    /// <summary>
    /// A date that may be empty. Text is formatted with FormatString (default "d") and is "" when
    /// empty; setting Text reads it with FormatString first, then as any date the culture knows, and
    /// throws FormatException on text that is no date.
    /// </summary>
    public struct SmartDate
    {
        private DateTime date;
        private bool hasDate;
        private string format;

        public SmartDate(string value) : this()
        {
            Text = value;
        }

        public string FormatString
        {
            get { return format ?? "d"; }
            set { format = value; }
        }

        public DateTime Date
        {
            get { return date; }
            set { date = value; hasDate = true; }
        }

        public string Text
        {
            get { return hasDate ? date.ToString(FormatString) : ""; }
            set
            {
                string text = value == null ? "" : value.Trim();
                if (text.Length == 0)
                {
                    date = DateTime.MinValue;
                    hasDate = false;
                    return;
                }
                DateTime parsed;
                if (!DateTime.TryParseExact(text, FormatString, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
                    parsed = DateTime.Parse(text, CultureInfo.CurrentCulture);
                Date = parsed;
            }
        }
    }
}
