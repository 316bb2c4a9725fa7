// Stand-in for SQL Server CE's SqlCeConnection: a small replacement written from the callers in
// src/, over Mono.Data.Sqlite. It also holds the one place where the SQL CE dialect that src/
// writes is turned into SQLite's, and the lock shared by every command of the process.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        // The UI thread and the sync worker share one connection; every call into SQLite takes this.
        internal static readonly object Gate = new object();

        static SqlCeConnection()
        {
            SqliteFunction.RegisterFunction(typeof(CeDate));
        }

        private readonly string dataSource;
        internal SqliteConnection Inner;

        public SqlCeConnection(string connectionString)
        {
            // "Data Source=<path>"; SQLite opens the file natively, so backslashes become '/' on Unix.
            Match m = Regex.Match(connectionString, @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase);
            dataSource = m.Success ? m.Groups[1].Value.Trim() : connectionString;
            if (Path.DirectorySeparatorChar == '/')
            {
                dataSource = dataSource.Replace('\\', '/');
            }
        }

        public void Open()
        {
            lock (Gate)
            {
                Inner = new SqliteConnection("Data Source=" + dataSource);
                Inner.Open();
            }
        }

        public void Close()
        {
            lock (Gate)
            {
                if (Inner != null)
                {
                    Inner.Dispose();
                    Inner = null;
                }
            }
        }

        public void Dispose()
        {
            Close();
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        private static readonly string Tables =
            "(SELECT name COLLATE NOCASE AS TABLE_NAME FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%')";

        private static readonly string Columns =
            "(SELECT m.name COLLATE NOCASE AS TABLE_NAME, p.name AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, " +
            "lower(trim(CASE WHEN instr(p.type, '(') > 0 THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END)) AS DATA_TYPE " +
            "FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table')";

        /// <summary>
        /// Rewrites the SQL CE dialect used in src/ into SQLite's; other SQL passes unchanged.
        /// </summary>
        internal static string Translate(string sql)
        {
            const RegexOptions I = RegexOptions.IgnoreCase;
            sql = Regex.Replace(sql, @"^\s*DELETE\s+(?!FROM\b)", "DELETE FROM ", I);
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.TABLES\b", Tables, I);
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.COLUMNS\b", Columns, I);
            // CONVERT(datetime, col) op 'text': both sides become sortable ISO text.
            sql = Regex.Replace(sql, @"CONVERT\s*\(\s*datetime\s*,\s*([^()]+?)\s*\)\s*(<>|<=|>=|=|<|>)\s*('(?:[^']|'')*')",
                "cedate($1) $2 cedate($3)", I);
            sql = Regex.Replace(sql, @"CONVERT\s*\(\s*datetime\s*,\s*([^()]+?)\s*\)", "cedate($1)", I);
            // SQL CE compares text without regard to case.
            if (Regex.IsMatch(sql, @"^\s*CREATE\s+TABLE\b", I))
            {
                sql = Regex.Replace(sql, @"\b(nvarchar\s*\(\s*\d+\s*\)|nvarchar\b(?!\s*\()|ntext\b)", "$1 COLLATE NOCASE", I);
            }
            return sql;
        }

        /// <summary>
        /// cedate(text): the date or time that the program wrote as text, as "yyyy-MM-dd HH:mm:ss";
        /// NULL when the text is NULL or no date.
        /// </summary>
        [SqliteFunction(Name = "cedate", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class CeDate : SqliteFunction
        {
            private static readonly string[] Formats =
            {
                "MM/dd/yy hh:mm tt", "MM/dd/yy", "M/d/yyyy h:mm:ss tt", "M/d/yyyy h:mm tt", "M/d/yyyy",
                "MM/dd/yyyy HH:mm:ss", "M/d/yy h:mm tt", "M/d/yy", "hh:mm tt", "h:mm tt", "HH:mm", "HH:mm:ss"
            };

            public override object Invoke(object[] args)
            {
                Globalization.CultureInfo c = Globalization.CultureInfo.InvariantCulture;
                if (args[0] == null || args[0] is DBNull)
                {
                    return null;
                }
                string text = Convert.ToString(args[0], c);
                DateTime d;
                if (!DateTime.TryParseExact(text.Trim(), Formats, c, Globalization.DateTimeStyles.NoCurrentDateDefault, out d) &&
                    !DateTime.TryParse(text, c, Globalization.DateTimeStyles.NoCurrentDateDefault, out d))
                {
                    return null;
                }
                return d.ToString("yyyy-MM-dd HH:mm:ss", c);
            }
        }
    }
}
