using System;
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Builds the SQL Server Compact CREATE TABLE statement for a recordset from its field
    /// definitions.
    /// </summary>
    public class DDLStatementCreator
    {
        private readonly Recordset recordset;

        public DDLStatementCreator(Recordset recordset)
        {
            this.recordset = recordset;
        }

        public Recordset Recordset
        {
            get
            {
                return recordset;
            }
        }

        /// <summary>
        /// The first field becomes the primary key, and the bookkeeping columns inserted, updated
        /// and saved are always appended after the defined fields.
        /// </summary>
        public string MakeCreateStatement()
        {
            if (recordset.GetFields().Count < 1)
            {
                // Checked first, because a table with no primary key field cannot be built.
                throw new InvalidOperationException("Must have at least one field defined for the recordset");
            }

            string fields = string.Empty;
            List<FieldDefinition> fieldList = recordset.GetFields();

            for (int i = 0; i < fieldList.Count; i++)
            {
                if (i > 0)
                {
                    fields += ", ";
                }

                if (i == 0)
                {
                    // First field is the primary key
                    fields += string.Format("{0} {1} PRIMARY KEY", fieldList[0].CGFieldUID, GetDBType(fieldList[0].MobileType));
                }
                else
                {
                    fields += string.Format("{0} {1}", fieldList[i].CGFieldUID, GetDBType(fieldList[i].MobileType));
                }
            }

            // Recordsets whose name ends in "Attachments" also get capture and server size/date
            // columns.
            if (recordset.GetRsetName().EndsWith("Attachments"))
            {
                return string.Format("CREATE TABLE {0} ({1}, inserted int, updated int, saved int, captured int, sizeonserver int, dateonserver nVarChar(25))", recordset.GetRsetName(), fields);
            }
            else
            {
                return string.Format("CREATE TABLE {0} ({1}, inserted int, updated int, saved int)", recordset.GetRsetName(), fields);
            }

        }

        /// <summary>
        /// Only Integer, Double, String and Memo are accepted; any other mobile type throws, so no
        /// statement is produced.
        /// </summary>
        private static string GetDBType(string type)
        {
            switch (type)
            {
                case "Integer":
                    return "int";
                case "Double":
                    return "float";
                case "String":
                    // not using varchar because SqlCE 3.0 doesn't support it. 
                    // 3.0 only supports nvarchar
                    return "nVarChar(250)";
                case "Memo":
                    return "nText";
                default:
                    throw new InvalidOperationException("type is unsupported");
            }
        }
    }
}
