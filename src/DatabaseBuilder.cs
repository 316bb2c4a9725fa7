using System;
using Csla;
using Csla.Data;
using System.Collections.Generic;
using System.Data.SqlServerCe;

namespace QuateRio.Mobile.Core
{

  /// <summary>
  /// This class is responsible for resetting the database.
  /// </summary>
  public class DatabaseBuilder : CommandBase
  {
    private DatabaseBuilder()
    {
    }

    /// <summary>
    /// Drop the specified tables, if they exist, and then add the specified tables.
    /// </summary>
    /// <param name="recordsets">The list of recordsets used to build the database.</param>
    public static void ResetDatabase(List<Recordset> recordsets)
    {
      DataPortalResetDatabase(recordsets);
    }

    /// <summary>
    /// Get all seg and ort internal table names
    /// </summary>
    private static List<string> GetListOfDeletableTables()
    {
      List<string> rsetNames = new List<string>();
      SqlCeConnection connection;
      connection = DbaseConnManager.GetConnection();
      SqlCeCommand command = new SqlCeCommand("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES", connection);
      SafeDataReader reader = new SafeDataReader(command.ExecuteReader());
      while (reader.Read())
      {
        string tableName = reader.GetString(0);
        // Only tables named with a leading underscore are ever dropped; all other tables survive a
        // reset.
        if (tableName.StartsWith("_"))  //Only tables that start with underscore are deletable
          rsetNames.Add(tableName);
      }
      reader.Dispose();
      command.Dispose();
      return rsetNames;
    }

    private static List<TableEntry> GetExistingTableStructure(string tableName)
    {
      List<TableEntry> entries = new List<TableEntry>();
      SqlCeConnection connection;
      connection = DbaseConnManager.GetConnection();
      string sql = string.Format("select column_name, data_type from information_schema.columns where table_name={0} order by ordinal_position",
        DatabaseUtilities.FormatStringValue(tableName));

      using (SqlCeCommand command = new SqlCeCommand(sql, connection))
      using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader()))
      {
        while (reader.Read())
        {
          entries.Add(new TableEntry(reader.GetString(0), reader.GetString(1)));
        }
      }
      return entries;
    }

    private static bool IsTableStructureTheSame(Recordset recordset)
    {
      List<TableEntry> entries = GetExistingTableStructure(recordset.GetRsetName());
      List<FieldDefinition> fields = recordset.GetFields();
      // Every table has 3 columns beyond its defined fields, and attachment tables have 6, so a
      // table with 10 fields needs 13 or 16 columns.
      if (recordset.GetRsetName().EndsWith("_cgAttachments"))
      {
        if (entries.Count != fields.Count + 6)
        {
          return false;
        }
      }
      else if (entries.Count != fields.Count + 3)
      {
        return false;
      }
      // Fields must match the leading columns in ordinal order by name and type, so a reordered
      // definition forces a rebuild.
      for (int cnt = 0; cnt < fields.Count; cnt++)
      {
        if (entries[cnt].name != fields[cnt].CGFieldUID)
        {
          return false;
        }
        if (entries[cnt].type != GetDBType(fields[cnt].MobileType))
        {
          return false;
        }
      }
      return true;
    }

    private static string GetDBType(string type)
    {
      switch (type)
      {
        case "Integer":
          return "int";
        case "Double":
          return "float";
        case "String":
          return "nvarchar";
        case "Memo":
          return "ntext";
        default:
          // An unknown mobile type throws, and the reset wraps it in a MobileException.
          throw new InvalidOperationException("type is unsupported");
      }
    }

    /// <summary>
    /// Removes every matching, unchanged table from both lists, so those tables are neither dropped
    /// nor recreated and keep their data.
    /// </summary>
    private static void CompareTables(List<string> tablesToDrop, List<Recordset> tablesToCreate)
    {
      bool deleted = false;
      for (int cntDrops = 0; cntDrops < tablesToDrop.Count; )
      {
        deleted = false;
        for (int cntCreates = 0; cntCreates < tablesToCreate.Count; cntCreates++)
        {
          if (tablesToDrop[cntDrops] == tablesToCreate[cntCreates].GetRsetName() &&
            IsTableStructureTheSame(tablesToCreate[cntCreates]) == true)
          {
            // The drop index does not advance after a removal, because the next name has shifted
            // into this slot.
            tablesToDrop.RemoveAt(cntDrops);
            tablesToCreate.RemoveAt(cntCreates);
            deleted = true;
            break;
          }
        }
        if (deleted == false)
        {
          cntDrops++;
        }
      }
    }

    /// <summary>
    /// Delete all seg and ort internal tables.
    /// (Normally, this would be a one-step function, drop everything that came from the server, but 
    /// SQL Server CE doesn't support a drop all for all tables, so you have to iterate through all tables looking for
    /// any that start with the prefix and delete them one by one.)
    /// </summary>
    private static void DropTables(List<Recordset> tablesToCreate)
    {
      SqlCeConnection connection = null;
      List<string> dropTables;
      connection = DbaseConnManager.GetConnection();
      dropTables = GetListOfDeletableTables();
      // Must run before the drops, because it also trims the list of tables to create.
      CompareTables(dropTables, tablesToCreate);
      foreach (string tableName in dropTables)
      {
        using (SqlCeCommand command = new SqlCeCommand(string.Format("DROP TABLE {0}", tableName), connection))
        {
          command.ExecuteNonQuery();
        }
      }
    }

    /// <summary>
    /// Add the specified tables.
    /// </summary>
    private static void CreateTables(List<Recordset> recordsets)
    {
      SqlCeConnection connection = null;
      connection = DbaseConnManager.GetConnection();
      DDLStatementCreator ddlCreator;

      //Create all seg and ort tables
      foreach (Recordset recordset in recordsets)
      {
        ddlCreator = new DDLStatementCreator(recordset);
        using (SqlCeCommand command = new SqlCeCommand(ddlCreator.MakeCreateStatement(), connection))
        {
          command.ExecuteNonQuery();
        }
      }
    }

    private static void DataPortalResetDatabase(List<Recordset> recordsets)
    {
      try
      {
        // Dropping must come first so recreated tables do not collide with existing names.
        DropTables(recordsets);
        CreateTables(recordsets);
      }
      catch (Exception e)
      {
        // A failure partway leaves the database partly rebuilt; the details are kept in the
        // message.
        throw new MobileException("Problem rebuilding the device database. " + e.ToString());
      }

    }

  }

}
