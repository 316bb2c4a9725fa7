/*
 * Suggests a completion for a typed prefix by searching one column in a table, in a companion
 * table named with a "Lookup" suffix, or in both, and returns the first match in sort order.
 * Whether each table exists is checked once, in the constructor, so the query built in
 * AutoComplete reflects the database as it was then.
 */
using System;
using Csla.Data;
using System.Data.SqlServerCe;

namespace QuateRio.Mobile.Core
{
  public class AutoCompleteEngine : IAutoCompleteList
  {
    string tableName;
    string columnName;
    bool realTableExists;
    bool lookupTableExists;
    Type originalListType;

    public AutoCompleteEngine(string tableName, string columnName, Type original)
    {
      this.tableName = tableName;
      this.columnName = columnName;
      originalListType = original;

      // Cached here, so a table created after construction is not searched by this instance.
      realTableExists = DatabaseUtilities.DoesTableExist(tableName);
      lookupTableExists = DatabaseUtilities.DoesTableExist(tableName + "Lookup");
    }

    /// <summary>
    /// This is required by IAutoCompleteList
    /// </summary>
    public Type OriginalListType
    {
      get { return originalListType; }
    }

    /// <summary>
    /// Try to auto complete the string given based on the passed src.
    /// </summary>
    /// <param name="value">The string to auto complete.</param>
    public bool AutoComplete(ref string value)
    {
      string sql = "";
      // Doubling single quotes keeps the prefix inside the SQL literal, e.g. O'Br becomes O''Br; a
      // null value searches with an empty prefix, which matches every row.
      string prefix = value == null ? "" : value.Replace("'", "''");
      if (lookupTableExists)
      {
        sql = string.Format("SELECT {0} FROM {1}Lookup WHERE {0} LIKE '{2}%'", columnName, tableName, prefix);
      }
      if (realTableExists)
      {
        if (sql != "")
        {
          sql = sql + " UNION ALL ";
        }
        sql = sql + string.Format("SELECT {0} FROM {1} WHERE {0} LIKE '{2}%'", columnName, tableName, prefix);
      }
      // ORDER BY sorts the combined union, so with prefix "ap", "apple" in the lookup table beats
      // "apricot" in the real table. If neither table exists the query is only this clause, its
      // execution throws, and the method returns false.
      sql += string.Format(" ORDER BY {0}", columnName);

      SqlCeConnection connection = null;
      SqlCeCommand command = null;
      SafeDataReader reader = null;
      try
      {
        connection = DbaseConnManager.GetConnection();
        command = new SqlCeCommand(sql, connection);
        reader = new SafeDataReader(command.ExecuteReader());
        // Only the first row is read; with no row or an error, value keeps what the caller passed.
        if (reader.Read())
        {
          value = reader.GetString(columnName);
          return true;
        }
      }
      catch (Exception)
      {
        //We don't want to bother the user with this error just in case
      }
      finally
      {
        if (command != null)
          command.Dispose();
        if (reader != null)
          reader.Dispose();
      }
      return false;
    }
  }
}
