/*
 * Holds one filter condition, made of a field name, a comparison operator and a value, and maps
 * operators to and from their display strings. The property setters keep the three parts
 * consistent: changing the field clears the operator and value, and choosing IsNull or IsNotNull
 * is stored as Is with the value "null" or "not null". GetOperatorAsString and
 * GetOperatorFromString are inverses over the twelve operators, and any other input throws
 * InvalidOperationException.
 */
using System;

namespace QuateRio.Mobile.Core
{
    // Define a comparison operator for filtering text values.
    public enum FindElementOperator { None, Equals, NotEqual,
                                      GreaterThan, GreaterEqual, 
                                      LessThan, LessEqual, 
                                      Contains, StartsWith,
                                      Is, IsNull, IsNotNull
                                    };

    public class FindElementInfo
    {
        string friendlyFieldName = string.Empty;
        FindElementOperator oper;
        string filterValue = string.Empty;

        /// <summary>
        /// The constructor assigns all three fields directly, so unlike the setters it neither
        /// turns IsNull or IsNotNull into Is nor clears the value.
        /// </summary>
        public FindElementInfo(string friendlyFieldName, FindElementOperator oper, string filterValue)
        {
            this.friendlyFieldName = friendlyFieldName;
            this.oper = oper;
            this.filterValue = filterValue;
        }

        public string FriendlyFieldName
        {
            get { return friendlyFieldName; }
            set
            {
                // Each time we set a new field, reset the operator and 
                // the filter value.
                friendlyFieldName = value;
                oper = FindElementOperator.None;
                filterValue = "";
            }
        }

        public FindElementOperator Oper
        {
            get { return oper; }
            set
            {
                // Each time we set a new operator, reset the filter value.
                oper = value;
                if (oper == FindElementOperator.None)
                    filterValue = "";
                else if (oper == FindElementOperator.Is) 
                    filterValue = "";
                else if (oper == FindElementOperator.IsNotNull)
                {
                    // IsNotNull never stays in oper: it becomes Is with the text "not null", so
                    // Oper reads back as Is.
                    oper = FindElementOperator.Is;
                    filterValue = "not null";
                }
                else if (oper == FindElementOperator.IsNull)
                {
                    oper = FindElementOperator.Is;
                    filterValue = "null";
                }
                else // No change, or last filter was "is null" or "is not null"
                {
                    // Any other operator keeps the current value unless it is one of the two
                    // markers left by an earlier null test. For example, moving from IsNull to
                    // Equals turns "null" into an empty value.
                    if (filterValue == "not null" || filterValue == "null")
                        filterValue = ""; // reset it should we ever return to normal 
                                          // operators
                }
            }
        }


        public string FilterValue
        {
            get { return filterValue; }
            // The operator is not checked, so setting this after Is replaces the null marker
            // directly.
            set { filterValue = value; }
        }

        static public string GetOperatorAsString(FindElementOperator value)
        {
            switch (value)
            {
                case FindElementOperator.None: return "";
                case FindElementOperator.Equals: return "=";
                case FindElementOperator.NotEqual: return "<>";
                case FindElementOperator.GreaterThan: return ">";
                case FindElementOperator.LessThan: return "<";
                case FindElementOperator.GreaterEqual: return ">=";
                case FindElementOperator.LessEqual: return "<=";
                case FindElementOperator.Contains: return "contains";
                case FindElementOperator.StartsWith: return "starts with";
                case FindElementOperator.Is: return "is";
                case FindElementOperator.IsNull: return "is null";
                case FindElementOperator.IsNotNull: return "is not null";
                // Reached only by a value outside the defined members, such as a cast integer.
                default: throw new InvalidOperationException("Unknown operator");
            }
        }

        static public FindElementOperator GetOperatorFromString(string value)
        {
            switch (value)
            {
                case "": return FindElementOperator.None;
                case "=": return FindElementOperator.Equals;
                case "<>": return FindElementOperator.NotEqual;
                case ">": return FindElementOperator.GreaterThan;
                case "<": return FindElementOperator.LessThan;
                case ">=": return FindElementOperator.GreaterEqual;
                case "<=": return FindElementOperator.LessEqual;
                case "contains": return FindElementOperator.Contains;
                case "starts with": return FindElementOperator.StartsWith;
                case "is": return FindElementOperator.Is;
                case "is null": return FindElementOperator.IsNull;
                case "is not null": return FindElementOperator.IsNotNull;
                // Matching is exact and case-sensitive, so "Contains" or " = " throw here, as does
                // a null string.
                default: throw new InvalidOperationException("Unknown operator");
            }
        }
    }
}
