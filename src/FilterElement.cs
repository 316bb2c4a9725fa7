namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// One term of a WHERE clause: column, its type, the operator and the value to compare with.
    /// </summary>
    public class FilterElement
    {
        private string column;
        private ColumnType columnType;
        private FilterOperator oper;
        private string filterValue;

        public FilterElement(string column, ColumnType columnType, FilterOperator oper, string filterValue)
        {
            this.column = column;
            this.columnType = columnType;
            this.oper = oper;
            this.filterValue = filterValue;
        }

        public string Column
        {
            get { return column; }
        }

        public ColumnType ColumnType
        {
            get { return columnType; }
        }

        public FilterOperator Oper
        {
            get { return oper; }
        }

        public string FilterValue
        {
            get { return filterValue; }
        }
    }
}
