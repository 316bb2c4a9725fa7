/*
 * Runs sync tests against a separate stub sync server, checking the device database through
 * TestProgram.Sql and the server's database through SyncServer.Sql. SyncServer is an xUnit class
 * fixture: one server process on a free loopback port, with empty data and a copy of the installed
 * Signs module, is shared by all SyncTests and killed at the end. SyncSteps exposes protected
 * SyncService steps so rows can be fed to them directly. Each test first resets the screen stack,
 * clears queued message answers and points the MobileServer setting back at the fixture. A sync is
 * started from the menu with a queued Yes, then polled until the Sync screen goes. Tests that
 * change the server module, the exit handler or settings restore them in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuateRio.Mobile.Core;
using Xunit;

namespace QuateRio.Mobile.Tests
{
    /// <summary>
    /// The replacement sync server on a free loopback port for the sync tests, with its own data
    /// (out/test/server) and modules folder (out/test/modules: the installed Signs module).
    /// </summary>
    public sealed class SyncServer : IDisposable
    {
        /// <summary>
        /// Url is the service endpoint, Data the server's data folder (its database is
        /// Data/MobileServer.db), and Module the server's copy of the Signs module.
        /// </summary>
        public readonly string Url, Data, Module;
        private readonly Process process;

        public SyncServer()
        {
            // Both paths are built by appending to BinDir, so BinDir must end with a directory
            // separator; the repository is four levels up and the test folder two.
            string repository = Path.GetFullPath(DirectoryService.BinDir + "../../../../");
            string test = Path.GetFullPath(DirectoryService.BinDir + "../../");
            Data = test + "server";
            // The data folder is deleted so each run starts the server on new data.
            if (Directory.Exists(Data))
            {
                Directory.Delete(Data, true);
            }
            Directory.CreateDirectory(test + "modules");
            Module = test + "modules/Quaterio.Mobile.Signs.Business.dll";
            // The module is copied, overwriting any old copy, so a test can change the server's
            // module without touching bin.
            File.Copy(DirectoryService.BinDir + "Quaterio.Mobile.Signs.Business.dll", Module, true);

            // Port 0 makes the listener take a free loopback port. It is read and the listener
            // stopped so the server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string args = string.Format("\"{0}stubs/MobileServer/bin/Debug/net48/MobileServer.exe\" --port {1} --data \"{2}\" --modules \"{3}modules\" --forms \"{0}stubs/Signs/screens\"",
                repository, port, Data, test);
            // The server runs under mono with its output redirected; the first line it writes
            // shows it is ready.
            process = Process.Start(new ProcessStartInfo("mono", args) { UseShellExecute = false, RedirectStandardOutput = true });
            var line = process.StandardOutput.ReadLineAsync();
            // Waits at most 30 seconds for the first line. "" + turns a null result (output
            // closed) into "", so the check fails rather than throwing.
            Assert.True(line.Wait(30000) && ("" + line.Result).StartsWith("listening"), "the sync server did not start");
            Url = "http://127.0.0.1:" + port + "/MobileService.asmx";
        }

        public object Sql(string sql)
        {
            // Opens the server's SQL CE file directly and returns the first column of the first
            // row, or null when there is no row.
            using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Data + "/MobileServer.db"))
            {
                connection.Open();
                using (SqlCeCommand command = new SqlCeCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        public void Dispose()
        {
            // Kills the server and waits up to 10 seconds for it to exit.
            process.Kill();
            process.WaitForExit(10000);
        }
    }

    /// <summary>The sync's protected steps, as the sync runs them.</summary>
    public class SyncSteps : SyncService
    {
        public SyncSteps()
            : base(TestProgram.Services.GetService<ISimpleLookupManager>(), TestProgram.Services.GetService<IProductsService>(),
                TestProgram.Services.GetService<ICoordinateTransformService>())
        {
        }

        /// <summary>
        /// Each of these members hides the base one with new and just calls it, so the tests can
        /// reach the protected sync steps.
        /// </summary>
        public new void PersistStringArray(Recordset recordset, string[] rows) { base.PersistStringArray(recordset, rows); }
        public new void UpdateChangedRecords(DataTable changed) { base.UpdateChangedRecords(changed); }
        public new List<int> GetOIDList(string table, string column) { return base.GetOIDList(table, column); }
        /// <summary>
        /// Passes false for both flags of the four-argument base call.
        /// </summary>
        public void UpdateCustomLookups(Recordset recordset, DataTable table) { base.UpdateCustomLookups(recordset, false, table, false); }
    }

    /// <summary>Sync from the Sync screen against the replacement server, the sync results, and Tools.</summary>
    public class SyncTests : IClassFixture<SyncServer>
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly SyncServer server;

        public SyncTests(SyncServer server)
        {
            this.server = server;
            TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
            // Clears answers left over from an earlier test so they cannot answer this test's
            // questions.
            TestProgram.Messages.Answers.Clear();
            // Some tests point MobileServer elsewhere; setting it here makes each test start
            // against the fixture.
            Settings.SetSetting("MobileServer", server.Url);
        }

        private static Control View
        {
            get { return TestProgram.Ui(() => TestProgram.View); }
        }

        private static string LastMessage
        {
            // Read under a lock on the list, as the sync's worker may add messages while the test
            // reads them.
            get { lock (TestProgram.Messages.Shown) return TestProgram.Messages.Shown.LastOrDefault(); }
        }

        /// <summary>Presses a button of the screen on display (by its field name).</summary>
        private static void Click(string button)
        {
            TestProgram.Ui(delegate
            {
                // Looks up the button by its private field name on the current view and raises
                // Click through the protected OnClick.
                object control = TestProgram.View.GetType().GetField(button, Hidden).GetValue(TestProgram.View);
                typeof(Control).GetMethod("OnClick", Hidden).Invoke(control, new object[] { EventArgs.Empty });
            });
        }

        /// <summary>
        /// Polls every 100 ms and fails the test after 60 seconds.
        /// </summary>
        private static void WaitUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 60, "the sync did not finish");
                Thread.Sleep(100);
            }
        }

        /// <summary>Sync from the menu: Yes to the question, then the worker runs until the screen goes.</summary>
        private static SyncView Sync(bool wait = true)
        {
            // The Yes is queued before the click so it is already waiting when the sync asks its
            // question.
            TestProgram.Messages.Answers.Enqueue(true);
            TestProgram.Ui(() => TestProgram.Form.Menu.MenuItems.Cast<MenuItem>().First(item => item.Text == "Sync").PerformClick());
            SyncView view = Assert.IsType<SyncView>(View);
            if (wait)
            {
                // With wait false, the caller gets the Sync screen while the sync still runs, so
                // it can press Cancel or watch its status.
                WaitUntil(() => !(View is SyncView));
            }
            return view;
        }

        /// <summary>A recordset of the Signs module, by its class name.</summary>
        private static Recordset Rset(string name)
        {
            return (Recordset)TestProgram.Services.GetService<IReflectionService>().CreateInstance(name + "Recordset");
        }

        private static object Device(string sql)
        {
            object value = TestProgram.Sql(sql);
            // DBNull becomes null, so a missing value and a missing row both compare as null.
            return value is DBNull ? null : value;
        }

        [Fact]
        public void SyncUploadsANewDeviceSignAndDownloadsTheServersSigns()
        {
            // Other tests' rows (children of signs the server has not got) would be refused.
            TestProgram.Ui(ResetDeviceDatabaseService.CleanDatabase);
            // Both rows are marked inserted=1, which makes them new device rows to upload. After
            // the sync, inserted on the sign is null.
            TestProgram.Sql("INSERT INTO _Signs (_SignsOid, _ID, _STREETNAME, inserted) VALUES (7101, 'UP-7101', 'ELM ST', 1)");
            TestProgram.Sql("INSERT INTO _Signs_cgInspections (_cgInspectionsOid, _SignsOid, _Rating, inserted) VALUES (7101, 7101, 'Good', 1)");
            // The screen file is deleted so the check on its contents below shows the sync
            // downloaded it again.
            File.Delete(DirectoryService.ScreensDir + "_Signs.xml");
            SyncView view = Sync();
            Assert.Equal("Sync completed successfully", LastMessage);
            Assert.IsType<MobileHomeScrn>(View);
            // The sync log is read from the Sync screen instance kept after it left the display.
            Assert.Contains("Sync Complete", TestProgram.Ui(() => view.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToList()));

            Assert.Equal("UP-7101", server.Sql("SELECT _ID FROM _Signs WHERE _SignsOid=7101"));
            Assert.Equal("Good", server.Sql("SELECT _Rating FROM _Signs_cgInspections WHERE _cgInspectionsOid=7101"));
            Assert.Null(Device("SELECT inserted FROM _Signs WHERE _SignsOid=7101"));
            Assert.Equal("S3", Device("SELECT _ID FROM _Signs WHERE _SignsOid=3"));
            Assert.Equal("Straighten post", Device("SELECT _Activity FROM _Signs_cgEvents WHERE _cgEventsOid=2"));
            Assert.Equal("OAK AVE", Device("SELECT ValueText FROM SimpleLookup WHERE LookupType='cgRoutes' AND ValueOid=3"));
            Assert.Contains("<TabControl Name=\"Markings\">", File.ReadAllText(DirectoryService.ScreensDir + "_Signs.xml"));
            // The module is the installed one: nothing is left to install.
            Assert.Empty(Directory.Exists(DirectoryService.PendingDir) ? Directory.GetFiles(DirectoryService.PendingDir) : new string[0]);
        }

        [Fact]
        public void ARejectedSignIsListedInSyncResultsWhereGoToOpensItAndRemoveDeletesIt()
        {
            // A sign with a NULL ID is refused by the server, so the sync ends on the Sync Results
            // screen.
            TestProgram.Sql("INSERT INTO _Signs (_SignsOid, _ID, _STREETNAME, inserted) VALUES (7201, NULL, 'ELM ST', 1)");
            Sync();
            SyncResultsView results = Assert.IsType<SyncResultsView>(View);
            SyncResults saved = new SyncResults();
            saved.Load();
            // The saved results are read to find 7201's index. The test relies on the list view
            // showing the errors in the same order as the saved list.
            int entry = saved.GetList().Cast<SyncError>().ToList().FindIndex(e => e.Oid == 7201);
            TestProgram.Ui(() => ((ListView)typeof(SyncResultsView).GetField("errorList", Hidden).GetValue(results)).Items[entry].Selected = true);
            Assert.Equal("Mobile record has no value for the required field ID.", TestProgram.Ui(() => results.Details));
            Assert.Null(server.Sql("SELECT _ID FROM _Signs WHERE _SignsOid=7201"));

            // Go To opens the record for edit, and Back returns to the same results view.
            Click("fixBtn");
            Assert.IsType<EditChildView>(View);
            TestProgram.Ui(() => TestProgram.Navigation.Back());
            Assert.Same(results, View);

            // Remove deletes the row on the device and rewrites the error's message both on screen
            // and in the saved results, which are loaded again to check.
            Click("removeBtn");
            Assert.Equal(0, Convert.ToInt32(TestProgram.Sql("SELECT COUNT(*) FROM _Signs WHERE _SignsOid=7201")));
            Assert.StartsWith("This record has been deleted from the mobile device.", TestProgram.Ui(() => results.Details));
            saved.Load();
            Assert.StartsWith("This record has been deleted", ((SyncError)saved.GetList()[entry]).Message);
        }

        [Fact]
        public void AChangedModuleVersionIsDownloadedIntoPendingAndAsksForARestart()
        {
            // The server's module with the next revision number.
            byte[] dll = File.ReadAllBytes(server.Module);
            Version version = AssemblyName.GetAssemblyName(server.Module).Version;
            // Builds the byte pattern to find in the module: the four bytes of 0x8004 followed by
            // Major, Minor, Build and Revision as 16-bit values in BitConverter's byte order.
            byte[] row = BitConverter.GetBytes(0x8004).Concat(new[] { version.Major, version.Minor, version.Build, version.Revision }
                .SelectMany(n => BitConverter.GetBytes((ushort)n))).ToArray();
            // BitConverter.ToString writes each byte as two hex digits plus a dash, so a character
            // index divided by 3 is the byte index of the match.
            int at = BitConverter.ToString(dll).IndexOf(BitConverter.ToString(row)) / 3;
            // 4 bytes plus three 2-byte parts puts the Revision's first byte at offset 10; on a
            // little-endian machine that is its low byte, so the revision goes up by one.
            dll[at + 10]++;
            File.WriteAllBytes(server.Module, dll);

            TestProgram.Ui(ResetDeviceDatabaseService.CleanDatabase);
            IProductsService products = TestProgram.Services.GetService<IProductsService>();
            bool exited = false;
            // The exit handler is swapped so the restart request only sets a flag. Finally puts
            // back a handler that closes the main form.
            products.SetExitHandler(delegate { exited = true; });
            try
            {
                Sync(false);
                WaitUntil(() => exited);
                Assert.Equal("Product updates were downloaded that require Quaterio mobile to restart.", LastMessage);
                string pending = DirectoryService.PendingDir + "Quaterio.Mobile.Signs.Business.dll";
                // The Pending copy carrying revision + 1 shows the changed module was downloaded
                // there rather than into bin.
                Assert.Equal(version.Revision + 1, AssemblyName.GetAssemblyName(pending).Version.Revision);
                Assert.True(Settings.GetBoolSetting("ResumeSyncAfterRestart"));
            }
            finally
            {
                products.SetExitHandler(delegate { TestProgram.Form.Close(); });
                // Finally restores the server's module from bin, removes Pending, clears the
                // resume flag and resets the screens, so later syncs start as before.
                File.Copy(DirectoryService.BinDir + "Quaterio.Mobile.Signs.Business.dll", server.Module, true);
                Directory.Delete(DirectoryService.PendingDir, true);
                Settings.SetSetting("ResumeSyncAfterRestart", "");
                TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
            }
        }

        [Fact]
        public void AStoppedServerIsReportedAndCancelStopsTheWaitForAnotherDevice()
        {
            // Takes a free port and stops listening on it, so nothing answers there and the sync
            // fails to connect.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Settings.SetSetting("MobileServer", "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/MobileService.asmx");
            probe.Stop();
            Sync();
            SyncResultsView results = Assert.IsType<SyncResultsView>(View);
            Assert.Contains("Unable to connect to the mobile server", TestProgram.Ui(() => results.Details));

            Settings.SetSetting("MobileServer", server.Url);
            // A second client, through the web service proxy, starts a sync as "truck-7" so the
            // device's sync must wait for it.
            MobileWebService.MobileService other = new MobileWebService.MobileService { Url = server.Url };
            string serving = "", action = "";
            other.StartSync("truck-7", "", ref serving, ref action);
            try
            {
                SyncView view = Sync(false);
                // Polls the Sync screen's status on the UI thread until it reports the wait for
                // truck-7.
                WaitUntil(() => TestProgram.Ui(() => view.Status) == "Waiting for truck-7");
                Click("cancelBtn");
                WaitUntil(() => !(View is SyncView));
                Assert.Equal("Sync cancelled while waiting for other users.", LastMessage);
                Assert.IsType<MobileHomeScrn>(View);
            }
            finally
            {
                // EndSync frees the server for truck-7 even if an assert fails.
                other.EndSync("truck-7");
            }

            // Cancel pressed while the device's StartSync is on its way, and the server takes it:
            // the device gives the server back.
            TcpListener relay = new TcpListener(IPAddress.Loopback, 0);
            // A relay listener on a new free port passes the device's traffic on to the real
            // server, and the setting points the device at the relay.
            relay.Start();
            Settings.SetSetting("MobileServer", "http://127.0.0.1:" + ((IPEndPoint)relay.LocalEndpoint).Port + "/MobileService.asmx");
            new Thread(delegate()
            {
                try
                {
                    // Each accepted connection is paired with a new connection to the server and
                    // copied both ways without waiting. Once relay.Stop makes Accept throw, the
                    // catch ends the thread quietly; as a background thread it does not keep the
                    // process alive.
                    for (bool first = true; ; first = false)
                    {
                        TcpClient device = relay.AcceptTcpClient(), to = new TcpClient("127.0.0.1", new Uri(server.Url).Port);
                        if (first)
                        {
                            // Cancel is pressed on the first connection before its bytes are
                            // passed on, so the cancel lands while that request is still on its
                            // way.
                            Click("cancelBtn");
                        }
                        device.GetStream().CopyToAsync(to.GetStream());
                        to.GetStream().CopyToAsync(device.GetStream());
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            Sync();
            relay.Stop();
            Assert.Equal("Sync cancelled while waiting for other users.", LastMessage);
            // truck-7's new StartSync gets 1, which together with the cancel message shows the
            // device did not keep the server after the cancel.
            Assert.Equal(1, other.StartSync("truck-7", "", ref serving, ref action));
            other.EndSync("truck-7");
        }

        [Fact]
        public void DownloadedRowsSplitAtTheFieldEndsAndDuplicateKeysAreSkipped()
        {
            // The array is sized to the Signs recordset's field count. Unset entries join as empty
            // strings; index 0 is the oid, 1 the ID, 3 the support ID and 11 x.
            string[] fields = new string[Rset("Signs").GetFields().Count];
            fields[0] = "7301";
            fields[1] = "ROW-7301";
            fields[3] = "P9";
            fields[11] = "-93.5";
            string end = "\x1C";
            // Every field, the last one included, is followed by the \x1C field end.
            string row = string.Join(end, fields) + end;
            SyncSteps sync = new SyncSteps();
            // A comma-decimal device reads and writes the sync's numbers as the server writes them.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Four rows: the full row; the same oid with another ID, which is skipped so
                // ROW-7301 stays; 7302 with MAIN ST lacking its field end; and an oid "bad", which
                // gives the one SyncError while the rows after it go on.
                sync.PersistStringArray(Rset("Signs"), new[] { row, row.Replace("ROW-7301", "DUP-7301"), "7302" + end + "x" + end + "MAIN ST", "bad" + end });
                // A recordset built in code for the coordinates table, with an integer key and a
                // double x, to run the custom-lookup update.
                DynamicRecordset coordinates = new DynamicRecordset("_Signs_cgCoordinates", "Coordinates", "_Signs_cgCoordinates", RecordsetType.EditableTable);
                coordinates.AddField(new FieldDefinition("cgCoordinatesOid", "Integer"));
                coordinates.AddField(new FieldDefinition("x", "Double"));
                DataTable lookups = new DataTable();
                lookups.Columns.Add("_cgCoordinatesOid", typeof(int));
                lookups.Columns.Add("_x", typeof(double));
                lookups.Rows.Add(7303, 2.25);
                // Runs under de-DE; the 2.25 read back below shows the value was not turned into
                // 225 or refused.
                sync.UpdateCustomLookups(coordinates, lookups);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(2.25, Device("SELECT _x FROM _Signs_cgCoordinates WHERE _cgCoordinatesOid=7303"));

            Assert.Equal("ROW-7301", Device("SELECT _ID FROM _Signs WHERE _SignsOid=7301"));
            Assert.Null(Device("SELECT _STREETNAME FROM _Signs WHERE _SignsOid=7301"));
            Assert.Equal("P9", Device("SELECT _SupportID FROM _Signs WHERE _SignsOid=7301"));
            Assert.Equal(-93.5, Device("SELECT _x FROM _Signs WHERE _SignsOid=7301"));
            Assert.Null(Device("SELECT _Notes FROM _Signs WHERE _SignsOid=7301"));
            // A field without its end is not read; a bad number is an error, and the rows go on.
            Assert.Null(Device("SELECT _STREETNAME FROM _Signs WHERE _SignsOid=7302"));
            Assert.Equal("x", Device("SELECT _ID FROM _Signs WHERE _SignsOid=7302"));
            SyncError error = (SyncError)sync.SyncResults.GetList().Cast<object>().Single();
            Assert.StartsWith("Serious problem updating Signs", error.Message);
            // A local oid query that fails stops the download instead of sending a short list.
            Assert.Throws<MobileException>(() => sync.GetOIDList("_Signs", "_NoSuchOid"));
        }

        [Fact]
        public void UploadPutsReferencedTablesFirstAndARenumberedIdIsFollowedByItsReferences()
        {
            // A log table whose Code field refers to _cgMUTCDCodes._ID. The input order puts the
            // referring recordsets before the ones they refer to.
            DynamicRecordset log = new DynamicRecordset("_Log", "Log", "_Log", RecordsetType.EditableTable);
            log.AddField(new FieldDefinition("LogOid", "Integer"));
            log.AddField(new FieldDefinition("Code", "String", "", "", "_cgMUTCDCodes", "_ID"));
            List<Recordset> upload = new List<Recordset> { Rset("SignsInspections"), log, Rset("Signs"), Rset("MUTCDCodes") };
            SyncSteps sync = new SyncSteps();
            // Calls the private SortRecordsets2 by reflection. Each assert prints the order it
            // got, so a failure shows it.
            List<string> order = ((List<Recordset>)typeof(SyncService).GetMethod("SortRecordsets2", Hidden).Invoke(sync, new object[] { upload }))
                .Select(r => r.GetRsetName()).ToList();
            Assert.True(order.IndexOf("_Signs") < order.IndexOf("_Signs_cgInspections"), string.Join(",", order));
            Assert.True(order.IndexOf("_cgMUTCDCodes") < order.IndexOf("_Log"), string.Join(",", order));

            // 7402 refers to OLD-7401 through _ReplacesID. 7403 holds OLD-74, a prefix of that ID,
            // which must not be rewritten.
            TestProgram.Sql("INSERT INTO _Signs (_SignsOid, _ID, _ReplacesID) VALUES (7401, 'OLD-7401', NULL), (7402, 'R-7402', 'OLD-7401'), (7403, 'R-7403', 'OLD-74')");
            DataTable changed = new DataTable("ChangedRecords");
            changed.Columns.Add("OldID");
            changed.Columns.Add("NewID");
            changed.Columns.Add("TableName");
            changed.Rows.Add("OLD-7401", "S7401", "_Signs");
            // A row for a table not on the device leaves R-7403 as it was, and the update does not
            // fail.
            changed.Rows.Add("R-7403", "X", "_NotOnTheDevice");
            sync.UpdateChangedRecords(changed);
            Assert.Equal("S7401", Device("SELECT _ID FROM _Signs WHERE _SignsOid=7401"));
            Assert.Equal("S7401", Device("SELECT _ReplacesID FROM _Signs WHERE _SignsOid=7402"));
            Assert.Equal("OLD-74", Device("SELECT _ReplacesID FROM _Signs WHERE _SignsOid=7403"));
            Assert.Equal("R-7403", Device("SELECT _ID FROM _Signs WHERE _SignsOid=7403"));
        }

        [Fact]
        public void ToolsSavesItsSettingsAndCleanAndClearEmptyTheDeviceDatabase()
        {
            TestProgram.Show("Mobile/Tools?");
            SetupView tools = Assert.IsType<SetupView>(View);
            Assert.Equal(server.Url, TestProgram.Ui(() => tools.MobileServer));
            Assert.Equal(DirectoryService.AttachmentsDir, TestProgram.Ui(() => tools.AttachmentSavePath));
            Assert.Equal(DirectoryService.BaseMapDir, TestProgram.Ui(() => tools.BaseMapDirPath));
            int shown = TestProgram.Messages.Shown.Count;
            // The start and end times 6 and 18 form a valid range.
            TestProgram.Ui(delegate { tools.SyncFormsOnly = true; tools.TimeCtrlStart = 6; tools.TimeCtrlEnd = 18; });
            Click("closeBtn");
            // Unchanged folders are no change: nothing is asked.
            Assert.Equal(shown, TestProgram.Messages.Shown.Count);
            Assert.IsType<MobileHomeScrn>(View);
            Assert.True(Settings.GetBoolSetting("SyncFormsOnly"));
            Assert.Equal(18, Settings.GetIntegerSetting("TimeCtrlEnd"));
            Assert.Equal(DirectoryService.QuateRioDir + "Attachments" + Path.DirectorySeparatorChar, Settings.GetSetting("AttachmentsPath"));
            // Turned off again so later syncs in this class are not forms-only.
            Settings.SetBoolSetting("SyncFormsOnly", false);

            TestProgram.Sql("INSERT INTO _Signs (_SignsOid, _ID) VALUES (7501, 'C-7501')");
            TestProgram.Sql("INSERT INTO _cgMUTCDCodes (_cgMUTCDCodesOid, _ID) VALUES (7501, 'M-7501')");
            TestProgram.Sql("INSERT INTO SimpleLookup (ValueOid, LookupType, ValueText) VALUES (7501, 'cgRoutes', 'R 7501')");
            TestProgram.Show("Mobile/Tools?");
            // Each Yes is queued just before its button, answering that button's confirmation.
            TestProgram.Messages.Answers.Enqueue(true);
            Click("cleanBtn");
            Assert.Equal(0, Convert.ToInt32(TestProgram.Sql("SELECT COUNT(*) FROM _Signs")));
            // Clean removes the sign rows but keeps the codes table row; Clear then empties the
            // codes and SimpleLookup but leaves the server setting.
            Assert.Equal(1, Convert.ToInt32(TestProgram.Sql("SELECT COUNT(*) FROM _cgMUTCDCodes WHERE _cgMUTCDCodesOid=7501")));
            TestProgram.Messages.Answers.Enqueue(true);
            Click("clearBtn");
            Assert.Equal(0, Convert.ToInt32(TestProgram.Sql("SELECT COUNT(*) FROM _cgMUTCDCodes")));
            Assert.Equal(0, Convert.ToInt32(TestProgram.Sql("SELECT COUNT(*) FROM SimpleLookup")));
            Assert.Equal(server.Url, Settings.GetSetting("MobileServer"));
            Click("cancelBtn");
            Assert.IsType<MobileHomeScrn>(View);
        }

        [Fact]
        public void ToolsRefusesBadTimesAndFoldersAndAsksBeforeClearingForAnotherServer()
        {
            TestProgram.Show("Mobile/Tools?");
            SetupView tools = Assert.IsType<SetupView>(View);
            // A start equal to the end is refused and the Tools screen stays open.
            TestProgram.Ui(delegate { tools.TimeCtrlStart = 5; tools.TimeCtrlEnd = 5; });
            Click("closeBtn");
            Assert.Equal("Invalid Time Ctrl Start End Range", LastMessage);
            TestProgram.Ui(delegate { tools.TimeCtrlStart = 0; tools.TimeCtrlEnd = 0; tools.AttachmentSavePath = ""; });
            Click("closeBtn");
            Assert.Equal("Device Attachment Directory Field should not be empty.", LastMessage);
            // The refused empty path is put back to the current attachments folder.
            Assert.Equal(DirectoryService.AttachmentsDir, TestProgram.Ui(() => tools.AttachmentSavePath));
            TestProgram.Ui(delegate { tools.AttachmentSavePath = "/no/such/folder"; });
            Click("closeBtn");
            Assert.Equal("Device Attachment Directory does not exist.", LastMessage);
            TestProgram.Ui(delegate { tools.AttachmentSavePath = DirectoryService.AttachmentsDir; tools.BaseMapDirPath = ""; });
            Click("closeBtn");
            Assert.Equal("Device basemap directory field cannot be empty.", LastMessage);
            Assert.Same(tools, View);

            TestProgram.Sql("INSERT INTO _cgMUTCDCodes (_cgMUTCDCodesOid, _ID) VALUES (7601, 'M-7601')");
            // With no answer queued, the question about another server does not clear the data
            // (row 7601 stays), yet the new URL is saved and the screen returns Home.
            TestProgram.Ui(delegate { tools.MobileServer = "http://127.0.0.1:1/MobileService.asmx"; });
            Click("closeBtn");
            Assert.StartsWith("Changing mobile servers usually requires clearing", LastMessage);
            Assert.Equal(1, Convert.ToInt32(TestProgram.Sql("SELECT COUNT(*) FROM _cgMUTCDCodes WHERE _cgMUTCDCodesOid=7601")));
            Assert.Equal("http://127.0.0.1:1/MobileService.asmx", Settings.GetSetting("MobileServer"));
            Assert.IsType<MobileHomeScrn>(View);

            // OK after the clear that a new attachments folder asks for returns Home, not to GPS.
            string attachments = Settings.GetSetting("AttachmentsPath");
            // GPS is opened before Tools so that a plain Back from Tools would land on GPS.
            TestProgram.Show("Mobile/GPS?");
            TestProgram.Show("Mobile/Tools?");
            tools = Assert.IsType<SetupView>(View);
            TestProgram.Ui(delegate { tools.AttachmentSavePath = DirectoryService.DataDir; });
            TestProgram.Messages.Answers.Enqueue(true);
            Click("closeBtn");
            // The attachments setting is restored so later tests keep the original folder.
            Settings.SetSetting("AttachmentsPath", attachments);
            Assert.IsType<MobileHomeScrn>(View);
        }
    }
}
