/*
 * Checks core rules straight through the core's own classes: how a URI splits into components and
 * parameters, how a SyncError rewrites server exception text, and how Settings and
 * DatabaseUtilities read and write the device database. The database checks run on the UI thread
 * through TestProgram.Ui and use oids in the 880000 range. The last part switches the thread to a
 * comma-decimal, day-first culture and shows that the SQL text built for doubles and dates is
 * still read back as the same values.
 */
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using QuateRio.Mobile.Core;
using Xunit;

namespace QuateRio.Mobile.Tests
{
    /// <summary>The rules that the screens and the sync rest on, through the core's own classes.</summary>
    public class RulesTests
    {
        [Fact]
        public void UriSplitsPathComponentsAndParameters()
        {
            URI uri = new URI("Mobile/Components/Signs/Supports/Search?filter=Main&Oid=7&bad&auto=true");
            Assert.Equal("Signs", uri.BaseComponent);
            Assert.Equal("Supports", uri.SubComponent);
            // The operation comes back in lower case, "search", although the URI has "Search".
            Assert.Equal("search", uri.GetOperation());
            string filter = null; int oid = 0; bool auto = false;
            // Parameter keys match without regard to case: "FILTER" finds filter and "oid" finds
            // Oid.
            Assert.True(uri.GetKeyValueString("FILTER", ref filter));
            Assert.True(uri.GetKeyValueInt("oid", ref oid));
            Assert.True(uri.GetKeyValueBool("auto", ref auto));
            Assert.Equal("Main", filter);
            Assert.Equal(7, oid);
            Assert.True(auto);
            // A bare "bad" with no "=" is not a key/value pair, so the lookup returns false.
            Assert.False(uri.GetKeyValueString("bad", ref filter));
            Assert.Equal("", new URI("Mobile/Home?").ParamString);
        }

        [Fact]
        public void SyncErrorMapsServerTexts()
        {
            SyncError error = new SyncError("SignsRecordset", "Signs", "Sign", 5,
                "System.Web.Services.Protocols.SoapException: Server was unable to process request. ---> X: Insert would create duplicate values in the index, primary key\nat ...",
                "", 1, 1, 0);
            // Server text that contains the duplicate-index phrase is replaced by fixed advice to
            // remove the record from the device.
            Assert.Equal("New mobile record already exists on the server.  Please use the 'Remove From Device' option.", error.Message);
            error = new SyncError("r", "c", "n", 1, "Before System.Web.Services.Protocols.SoapException: Server was unable to process request. ---> Word rest of it\r\nmore", "", 1, 1, 0);
            // The text before the exception name is kept. Everything through the first word after
            // "---> " is dropped, and reading stops at the line break, which leaves two spaces
            // where the part was removed.
            Assert.Equal("Before  rest of it", error.Message);
        }

        [Fact]
        public void SettingsAndDatabaseUtilitiesWorkOnTheDeviceDatabase()
        {
            TestProgram.Ui(delegate
            {
                Settings.SetSetting("RulesTestNumber", "12");
                // The second write overwrites the first, so "x" is read back.
                Settings.SetSetting("RulesTestNumber", "x");
                Assert.Equal("x", Settings.GetSetting("RulesTestNumber"));
                // "x" is not a number, so the given default 7 comes back; with no default, a
                // missing setting gives 0.
                Assert.Equal(7, Settings.GetIntegerSetting("RulesTestNumber", 7));
                Assert.Equal(0, Settings.GetIntegerSetting("RulesTestMissing"));
                Settings.SetBoolSetting("RulesTestFlag", true);
                Assert.True(Settings.GetBoolSetting("RulesTestFlag"));

                // Table names match without regard to case: "_signs" finds _Signs.
                Assert.True(DatabaseUtilities.DoesTableExist("_signs"));
                Assert.False(DatabaseUtilities.DoesTableExist("_NoSuchTable"));
                TestProgram.Sql("INSERT INTO _Signs (_SignsOid, _ID) VALUES (@oid, @id)", "@oid", 880001, "@id", "RULES-1");
                Assert.Equal("RULES-1", DatabaseUtilities.GetIdFromOid("_Signs", 880001));
                // Exists compares IDs without case: "rules-1" finds RULES-1.
                Assert.True(DatabaseUtilities.Exists("_Signs", "rules-1"));
                DatabaseUtilities.DeleteRecord((Recordset)TestProgram.Services.GetService<IReflectionService>().CreateInstance("SignsRecordset"), 880001);
                // After DeleteRecord, an oid with no row gives an empty ID rather than null.
                Assert.Equal("", DatabaseUtilities.GetIdFromOid("_Signs", 880001));
                Assert.Equal("'O''Neil'", DatabaseUtilities.FormatStringValue("O'Neil"));
                // Single quotes are doubled inside the quoted literal, and an empty string becomes
                // the SQL NULL keyword.
                Assert.Equal("NULL", DatabaseUtilities.FormatStringValue(""));

                // On a comma-decimal, day-first device the SQL text keeps its numbers and dates.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // de-DE writes decimals with a comma and dates day-first. The culture is restored
                // in finally so that the UI thread's later work is not affected.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    DataTable table = new DataTable();
                    table.Columns.Add("x", typeof(double));
                    table.Columns.Add("when", typeof(DateTime));
                    // The day, above 12, cannot be read as a month, so reading the date as
                    // month-first would fail or move it.
                    table.Rows.Add(-93.5, new DateTime(2024, 1, 31, 14, 5, 0));
                    TestProgram.Sql(string.Format("INSERT INTO _Signs_cgInspections (_cgInspectionsOid, _InspectionDate) VALUES (880002, {0})", DatabaseUtilities.FormatDateField("when", table.Rows[0])));
                    TestProgram.Sql(string.Format("INSERT INTO _Signs_cgCoordinates (_cgCoordinatesOid, _x, _y) VALUES (880002, {0}, {1})",
                        DatabaseUtilities.FormatDoubleField("x", table.Rows[0]), DatabaseUtilities.FormatDoubleValue(2.25)));
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                // Reading the date back as that text shows it was stored as the intended date and
                // time, not a day/month swap.
                Assert.Equal("2024-01-31 14:05:00", TestProgram.Sql("SELECT CONVERT(datetime, _InspectionDate) FROM _Signs_cgInspections WHERE _cgInspectionsOid=880002"));
                Assert.Equal(-93.5, TestProgram.Sql("SELECT _x FROM _Signs_cgCoordinates WHERE _cgCoordinatesOid=880002"));
                Assert.Equal(2.25, TestProgram.Sql("SELECT _y FROM _Signs_cgCoordinates WHERE _cgCoordinatesOid=880002"));
            });
        }
    }
}
