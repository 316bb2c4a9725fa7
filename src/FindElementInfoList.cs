/*
 * Keeps an ordered list of filter rows (friendly field name, operator, value) for one page, saves
 * and loads them as an XML file, and turns them into a SQL WHERE string. GetList reads the saved
 * file and adds one blank row if none came back, and RemoveRow refuses to delete the last row, so
 * a list from GetList always keeps at least one row. Only field names, operators and the shared
 * AND/OR operand are saved; values come back empty after ReadFromFile. BuildWhereStatement looks
 * columns and field types up in a FindFieldInfoList and passes the built FilterElement list to
 * WHEREStatementCreator.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;


namespace QuateRio.Mobile.Core
{
    public class FindElementInfoList
    {
        private List<FindElementInfo> elements = new List<FindElementInfo>();
        /// <summary>
        /// Set by ReadFromFile from the saved file and written back by WriteToFile;
        /// BuildWhereStatement uses its own operand argument instead.
        /// </summary>
        private Operand operand;

        public int Count
        {
            get { return elements.Count; }
        }

        /// <summary>
        /// Gets a FindElementInfo at a given index
        /// </summary>
        public FindElementInfo this[int index]
        {
            get { return elements[index]; }
        }

        public Operand Operand
        {
            get { return operand; }
            set { operand = value; }
        }

        /// <summary>
        /// Adds a new FindElementInfo
        /// </summary>
        public void AddRow()
        {
            // A blank row has no field and operator None, so BuildWhereStatement skips it until it
            // is filled in.
            elements.Add(new FindElementInfo("", FindElementOperator.None, ""));
        }

        /// <summary>
        /// Removes a FindElementInfo at a given index
        /// </summary>
        public void RemoveRow(int index)
        {
            // With one row left this throws instead of removing it; an out-of-range index is left
            // to List.RemoveAt to reject.
            if (elements.Count <= 1)
            {
                throw new InvalidOperationException("Attempting to delete the last filter entry row");
            }

            elements.RemoveAt(index);
        }

        /// <summary>
        /// Sets all the filter values to empty strings
        /// </summary>
        public void ClearFilterValues()
        {
            foreach (FindElementInfo elem in elements)
            {
                elem.FilterValue = "";
            }
        }

        /// <summary>
        /// This constructs the column name for the WHERE statement. It behaves
        /// differently for DateTime's
        /// </summary>
        private string GetColumnName(string columnName, FindFieldType fieldType, FindElementOperator oper)
        {
            // Only date, time and datetime fields compared with Equals, NotEqual or one of the
            // four ordering operators are wrapped, so that SQL compares them as datetimes. For
            // example, a DateOnly column InstallDate with GreaterThan becomes "CONVERT(datetime,
            // InstallDate)", while Contains, StartsWith and Is keep the bare column name.
            if ((fieldType == FindFieldType.DateOnly || fieldType==FindFieldType.DateTime || fieldType==FindFieldType.TimeOnly) &&
                (oper == FindElementOperator.Equals ||
                oper == FindElementOperator.GreaterEqual ||
                oper == FindElementOperator.GreaterThan ||
                oper == FindElementOperator.LessEqual ||
                oper == FindElementOperator.LessThan||
                oper ==FindElementOperator.NotEqual))
            {
                return string.Format("CONVERT(datetime, {0})", columnName);
            }
            else
            {
                return columnName;
            }
        }

        private ColumnType GetColumnTypeFromFindFieldType(FindFieldType fieldType)
        {
            switch (fieldType)
            {
                case FindFieldType.Text:
                case FindFieldType.Lookup:
                // Date and time fields are typed as strings here; GetColumnName is what adds the
                // datetime conversion.
                case FindFieldType.DateTime:
                case FindFieldType.DateOnly:
                case FindFieldType.TimeOnly:
                    return ColumnType.String;
                case FindFieldType.Integer:
                case FindFieldType.Double:
                    return ColumnType.Number;
                case FindFieldType.Boolean:
                    return ColumnType.Boolean;
                case FindFieldType.Memo:
                    return ColumnType.Memo;
                default:
                    // Any field type not listed above throws, which aborts the whole
                    // BuildWhereStatement call.
                    throw new InvalidOperationException("field type not supported");
            }
        }

        private void GetOperatorAndFilterValue(FindElementOperator findOperator, string findFilterValue,ref FilterOperator filterOperator, 
            ref string filterValue)
        {
            filterValue = findFilterValue;

            switch (findOperator)
            {
                case FindElementOperator.Contains:
                    filterOperator = FilterOperator.Contains;
                    break;
                case FindElementOperator.Equals:
                    filterOperator = FilterOperator.Equals;
                    break;
                case FindElementOperator.NotEqual:
                    filterOperator = FilterOperator.NotEqual;
                    break;
                case FindElementOperator.GreaterEqual:
                    filterOperator = FilterOperator.GreaterEqual;
                    break;
                case FindElementOperator.GreaterThan:
                    filterOperator = FilterOperator.GreaterThan;
                    break;
                case FindElementOperator.LessEqual:
                    filterOperator = FilterOperator.LessEqual;
                    break;
                case FindElementOperator.LessThan:
                    filterOperator = FilterOperator.LessThan;
                    break;
                case FindElementOperator.StartsWith:
                    filterOperator = FilterOperator.StartsWith;
                    break;
                case FindElementOperator.Is:
                    // The match is exact: only the text "null" gives IsNull, and any other value,
                    // such as "not null" or "Null", gives IsNotNull.
                    if (filterValue == "null")
                    {
                        filterOperator = FilterOperator.IsNull;
                    }
                    else
                    {
                       filterOperator = FilterOperator.IsNotNull;
                    }
                    // The value is cleared because null tests take no value.
                    filterValue = "";
                    break;
                default:
                    // FindElementOperator.None lands here, but BuildWhereStatement skips rows with
                    // None before calling this method.
                    throw new InvalidOperationException("operator not supported");
            }
        }

        /// <summary>
        /// Returns a SQL WHERE statement based on the find elements
        /// </summary>
        public string BuildWhereStatement(string tableName, FindFieldInfoList fields, Operand operand)
        {
            List<FilterElement> filterElements = new List<FilterElement>();

            foreach (FindElementInfo elem in elements)
            {
                // A row is used only when it has an operator, a non-empty value and a field name;
                // all other rows are left out silently.
                if (elem.Oper != FindElementOperator.None &&
                    !string.IsNullOrEmpty(elem.FilterValue) &&
                    !string.IsNullOrEmpty(elem.FriendlyFieldName))
                {

                    string columnName = fields.GetColumnByFriendlyName(elem.FriendlyFieldName);
                    FindFieldType fieldType = fields.GetFieldTypeByFriendlyName(elem.FriendlyFieldName);

                    // Rows whose friendly name has no matching column in the field list are also
                    // skipped.
                    if (!string.IsNullOrEmpty(columnName))
                    {
                        FilterOperator filterOp = FilterOperator.Equals;
                        string filterValue = "";
                        
                        GetOperatorAndFilterValue(elem.Oper, elem.FilterValue, ref filterOp, ref filterValue);

                        //boolean types need to be converted to 1 or 0 for SQL compatiblity
                        if (fieldType == FindFieldType.Boolean)
                        {
                            // The comparison is case-sensitive: "Yes" becomes "1", and every other
                            // value, including "yes" and "No", becomes "0".
                            if (filterValue == "Yes")
                            {
                                filterValue = "1";
                            }
                            else
                            {
                                filterValue = "0";
                            }
                        }
                        
                        // The operator passed to GetColumnName is the row's own operator, not the
                        // converted filter operator.
                        filterElements.Add(new
                            FilterElement(GetColumnName(columnName, fieldType, elem.Oper),
                                        GetColumnTypeFromFindFieldType(fieldType),
                                        filterOp,
                                        filterValue));
                    }
                }
            }

            WHEREStatementCreator statementMaker = new WHEREStatementCreator();

            return statementMaker.BuildWhereStatement(filterElements, operand);
        }

        /// <summary>
        /// Reads the filters from a text file
        /// </summary>
        public void ReadFromFile(string pagename)
        {
            try
            {
                // The list is cleared before the file check, so a missing file leaves it empty.
                // GetList then adds the blank row.
                elements.Clear();

                // The path is plain concatenation, so FilterDir must already end with a directory
                // separator.
                string filename = DirectoryService.FilterDir + pagename + ".xml";
                if (!File.Exists(filename))
                {
                    return;
                }

                using (XmlTextReader reader = new XmlTextReader(filename))
                {
                    // With no resolver, external DTDs or entities named in the file are not
                    // fetched.
                    reader.XmlResolver = null;
                    while (reader.Read())
                    {
                        if ((reader.NodeType == XmlNodeType.Element) &&
                               (reader.Name == "FilterElements"))
                        {
                            string operand = reader.GetAttribute("Operand");
                            // Only the exact text "AND" selects AND. A missing attribute or any
                            // other text selects OR. If the file has no FilterElements element,
                            // the current operand is kept.
                            if (operand == "AND")
                            {
                                this.operand = Core.Operand.AND;

                            }
                            else
                            {
                                this.operand = Core.Operand.OR;
                            }
                        }

                        if ((reader.NodeType == XmlNodeType.Element) &&
                               (reader.Name == "FilterLine"))
                        {
                            string fieldName = reader.GetAttribute("FieldName");
                            string oper = reader.GetAttribute("Operator");
                            // Values are never stored in the file, so every loaded row starts with
                            // an empty value.
                            string value = "";

                            elements.Add(new FindElementInfo(fieldName,
                                                            FindElementInfo.GetOperatorFromString(oper),
                                                            value));
                        }
                    }

                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML, is rethrown as a MobileException whose
                // message carries the full text of the original exception.
                throw new MobileException("Problem loading filter. " + ex.ToString());
            }
        }

        /// <summary>
        /// Writes the filters to a text file
        /// </summary>
        public void WriteToFile(string pagename)
        {
            try
            {
                string filename = DirectoryService.FilterDir + pagename + ".xml";

                if (!Directory.Exists(DirectoryService.FilterDir))
                {
                    Directory.CreateDirectory(DirectoryService.FilterDir);
                }

                // An existing file for the page is overwritten.
                XmlTextWriter writer = new XmlTextWriter(filename, System.Text.Encoding.ASCII);

                writer.WriteStartElement("FilterElements");
                // Operand.ToString gives "AND" or "OR", the same text ReadFromFile checks for.
                writer.WriteAttributeString("Operand", this.operand.ToString());

                foreach (FindElementInfo elem in elements)
                {
                    writer.WriteStartElement("FilterLine");
                    writer.WriteAttributeString("FieldName", elem.FriendlyFieldName);
                    // Only the field name and operator are written; FilterValue is not saved.
                    writer.WriteAttributeString("Operator", FindElementInfo.GetOperatorAsString(elem.Oper));
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.Close();
            }
            catch (Exception ex)
            {
                throw new MobileException("Problem saving filter. " + ex.ToString());
            }
        }

        public static FindElementInfoList GetList(string pagename)
        {
            FindElementInfoList list = new FindElementInfoList();
            list.ReadFromFile(pagename);

            if (list.Count == 0)
            {
                // This ensures a screen always starts with at least one filter row, whether the
                // file was missing or held no FilterLine elements.
                list.elements.Add(new FindElementInfo("", FindElementOperator.None, ""));
            }

            return list;
        }
    }
}
