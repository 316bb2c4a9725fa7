/*
 * Turns a list of filter elements into a SQL WHERE condition, one parenthesised expression per
 * element, joined by and or or. Single quotes in each value are doubled first; null and not-null
 * tests ignore the value, pattern tests wrap it in like wildcards, and comparisons quote it only
 * for string columns.
 */
using System;

using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Creation class for "where" statements to build queries for recordsets.
    /// </summary>
    public class WHEREStatementCreator
    {
        /// <summary>
        /// Build a "where" statement.
        /// </summary>
        /// <param name="filterElements">List of FilterElement objects.</param>
        /// <returns>A where statement in the following format: "(COLUMN OPERAND VALUE)".  Ex: "(Asset_ID = 'ABC')"</returns>
        public string BuildWhereStatement(List<FilterElement> filterElements, Operand operand)
        {
            if (filterElements == null)
                throw new ArgumentNullException("filterElements");

            string where = String.Empty;
            string andor = String.Empty;

            foreach (FilterElement element in filterElements)
            {
                where += String.Format("{0}{1}", andor, GetExpression(element));
                // The joiner is set only after the first element is written, so nothing precedes
                // it; an empty list yields an empty string.
                andor = (operand == Operand.AND) ? " and " : " or ";
            }

            return where;
        }

        private string GetExpression(FilterElement filterElement)
        {
            // Doubling quotes keeps a value such as it's inside one SQL string literal as it''s.
            string value = filterElement.FilterValue.Replace("'", "''");

            switch (filterElement.Oper)
            {
                case FilterOperator.Contains:
                    return String.Format("({0} like '%{1}%')", filterElement.Column, value);

                case FilterOperator.StartsWith:
                    return String.Format("({0} like '{1}%')", filterElement.Column, value);

                case FilterOperator.IsNull:
                    return String.Format("({0} is null)", filterElement.Column);

                case FilterOperator.IsNotNull:
                    return String.Format("({0} is not null)", filterElement.Column);
            }

            // Number, Boolean and Memo values go in unquoted; for a string column, Equals with ABC
            // produces (Name = 'ABC').
            value = (filterElement.ColumnType == ColumnType.String) ? String.Format("'{0}'", value) : value;

            switch (filterElement.Oper)
            {
                case FilterOperator.Equals:
                    return String.Format("({0} = {1})", filterElement.Column, value);

                case FilterOperator.NotEqual:
                    // NotEqual, LessThan and LessEqual also match null rows, because a SQL
                    // comparison with null is never true; Equals, GreaterThan and GreaterEqual do
                    // not.
                    return String.Format("(({0} <> {1}) or ({0} is null))", filterElement.Column, value);

                case FilterOperator.GreaterThan:
                    return String.Format("({0} > {1})", filterElement.Column, value);

                case FilterOperator.GreaterEqual:
                    return String.Format("({0} >= {1})", filterElement.Column, value);

                case FilterOperator.LessThan:
                    return String.Format("(({0} < {1}) or ({0} is null))", filterElement.Column, value);

                case FilterOperator.LessEqual:
                    return String.Format("(({0} <= {1}) or ({0} is null))", filterElement.Column, value);

                default:
                    // Reached only by an operator value outside the ten named ones, since the
                    // pattern and null cases have already returned.
                    throw new InvalidOperationException("Unhandled operator");
            }
        }
    }
}
