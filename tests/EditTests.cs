// Tests of adding and editing a record: the edit form built from the form XML, its
// controls bound to the business object, child grids, lookups, quantities, GPS capture, photos,
// carry-overs, the auto screens, the support search and the Go button, and the rules under them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuateRio.Mobile.Core;
using Xunit;

namespace QuateRio.Mobile.Tests
{
    /// <summary>Mobile/Child/Add and Mobile/Child/Edit on the Signs forms, used as a user would.</summary>
    public class EditTests : IDisposable
    {
        /// <summary>
        /// Reaches protected and private instance members: the controls' On* input handlers, the
        /// unit box's menu field and the presenter's model field.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        private static readonly Random Oids = new Random();
        /// <summary>
        /// Reads and writes model properties by name, as the bound controls do.
        /// </summary>
        private static readonly IReflectionService Reflector = TestProgram.Services.GetService<IReflectionService>();

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. It starts
        /// from an empty screen stack and no queued answers. It also turns the auto event and
        /// inspection screens off, so saving a new sign returns to Home.
        /// SavingANewSignWithAutoScreensOnOpensEventsThenInspections turns them back on for itself.
        /// </summary>
        public EditTests()
        {
            TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
            TestProgram.Messages.Answers.Clear();
            Settings.SetSetting("SignsAutoEvent", "0");
            Settings.SetSetting("SignsAutoInspection", "0");
        }

        /// <summary>An answer a test queued for a question that was not asked must not answer another test's.</summary>
        public void Dispose()
        {
            TestProgram.Messages.Answers.Clear();
        }

        /// <summary>
        /// The tests expect the new sign's ID to be "ED" followed by its oid, e.g. "ED" + oid in
        /// Edit and in the Go test. route and support fill _STREETNAME and _SupportID, and every
        /// sign gets the point 1.5, 2.5.
        /// </summary>
        private static int NewSign(string route, string support)
        {
            return TestProgram.NewSign("ED", "_STREETNAME", route, "_SupportID", support, "_x", 1.5, "_y", 2.5);
        }

        private static void Edit(int oid)
        {
            // Opens the edit screen of sign oid directly; most callers first show the Signs page
            // home, so that Cancel and Save have a Home to return to.
            TestProgram.Show("Mobile/Child/Edit?childname=Signs&classname=Signs&oid=" + oid);
        }

        /// <summary>Every control of the screen on display (or of parent) of that type.</summary>
        private static List<T> All<T>(Control parent = null) where T : Control
        {
            // The search is depth first, and a control comes before its own descendants, so
            // callers using First get the outermost, earliest match. Controls nested inside a
            // match are searched too.
            List<T> found = new List<T>();
            foreach (Control control in (parent ?? TestProgram.View).Controls)
            {
                if (control is T)
                    found.Add((T)control);
                found.AddRange(All<T>(control));
            }
            return found;
        }

        private static void Raise(Control control, string method, EventArgs args)
        {
            // Calls the control's protected handler, so the control raises its event to its
            // subscribers just as real input would. The handler is looked up by the runtime type
            // of args.
            typeof(Control).GetMethod(method, Hidden, null, new[] { args.GetType() }, null).Invoke(control, new object[] { args });
        }

        /// <summary>A tap on the control (at x): focus moves to it as under a finger, then press, release, click.</summary>
        private static void Tap(Control control, int x = 2)
        {
            // Focus moves before the press. This takes the focus from the box being typed in, and
            // that is what writes a bound box's text to the model, as
            // BoundControlsWriteTheModelWhenLeftAndShowItsChanges checks. A control that cannot
            // take focus gets only the mouse events.
            if (control.CanSelect)
                control.Focus();
            // x picks the point of the press. The default 2 is near the left edge; the satellite
            // button is also tapped at Width - 2 to reach its right part, which opens the GPS
            // screen.
            Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 2, 0));
            Raise(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 2, 0));
            Raise(control, "OnClick", EventArgs.Empty);
        }

        private static void Tap(string name)
        {
            // Runs on the UI thread and finds the control by its name on the screen shown.
            TestProgram.Ui(() => Tap(TestProgram.Find<Control>(name)));
        }

        /// <summary>Typing into a box: it takes the focus and its text; the next tap elsewhere leaves it.</summary>
        private static void Type(Control box, string text)
        {
            // The box takes the focus, but nothing leaves it here: the model keeps its old value
            // until a later tap elsewhere, as the NotEqual in
            // BoundControlsWriteTheModelWhenLeftAndShowItsChanges checks.
            box.Focus();
            box.Text = text;
            // The whole text is set at once, not key by key; then a single key-down event goes to
            // the box.
            Raise(box, "OnKeyDown", new KeyEventArgs(Keys.A));
        }

        private static void Type(string name, string text)
        {
            // Called from the test thread, so it is marshalled onto the UI thread here; the
            // control overloads are called from code that already runs there.
            TestProgram.Ui(() => Type(TestProgram.Find<Control>(name), text));
        }

        /// <summary>The control of the form bound to that model property.</summary>
        private static T Bound<T>(string property) where T : Control
        {
            // Only each control's first binding is compared, and Single throws unless exactly one
            // control of type T has its first binding on that property.
            return All<T>().Single(c => c.DataBindings.Count > 0 && c.DataBindings[0].BindingMemberInfo.BindingField == property);
        }

        private static AutoCompleteTextbox Lookup(string property)
        {
            // The lookup boxes (routes, MUTCD codes, replaced sign) are found by the model
            // property they edit, not by their control name.
            return Bound<AutoCompleteTextbox>(property);
        }

        /// <summary>A tap on the unit box and then on that unit in its menu; gives the menu's units.</summary>
        private static string[] PickUnit(QuantityControl quantity, string unit)
        {
            // Each quantity control is expected to hold exactly one unit box.
            UnitControl box = All<UnitControl>(quantity).Single();
            box.Focus();
            // The menu is read from the unit box's private field rather than opened on screen, so
            // no popup has to be shown or closed.
            Menu menu = (ContextMenu)typeof(UnitControl).GetField("contextMenu1", Hidden).GetValue(box);
            // Single throws if the menu has no item with exactly that text, so a unit outside the
            // control's category fails here.
            menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == unit).PerformClick();
            // The texts are read after the click, which lets a test compare the offered units with
            // the category's list, as
            // AQuantityTakesItsUnitFromTheCategoryMenuAndKeepsValueUnitText does with LengthUnits.
            return menu.MenuItems.Cast<MenuItem>().Select(item => item.Text).ToArray();
        }

        private static void SelectTab(string header)
        {
            // Switches tabs by setting SelectedTab, which is the result a tap on the header gives;
            // the form must have exactly one tab control.
            TestProgram.Ui(delegate
            {
                TabControl tabs = All<TabControl>().Single();
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == header);
            });
        }

        private static object Model
        {
            // Only valid while an EditChildPresenter is the current presenter: the private field
            // is read from TestProgram.Presenter, and a presenter of another type makes GetValue
            // throw.
            get { return typeof(EditChildPresenter).GetField("model", Hidden).GetValue(TestProgram.Presenter); }
        }

        private static object Property(string name)
        {
            // Read on the UI thread, so the value is the model's after any focus change the
            // preceding tap caused.
            return TestProgram.Ui(() => Reflector.GetProperty(Model, name));
        }

        private static string Column(string column, int oid)
        {
            // The sign's column as text, read straight from the table rather than from the model;
            // numbers compare as their text, e.g. "-93.2" for _x.
            return Convert.ToString(TestProgram.Sql("SELECT " + column + " FROM _Signs WHERE _SignsOid = @oid", "@oid", oid));
        }

        private static string Last()
        {
            // The newest message shown; Enumerable.Last throws if no message has been shown yet.
            lock (TestProgram.Messages.Shown)
                return TestProgram.Messages.Shown.Last();
        }

        [Fact]
        public void AddASignFromPageHomeThenEditItFromTheRecentList()
        {
            // Each handler records the table name and oid together, so an insert of oid 42 into
            // _Signs adds "_Signs42". The handlers are removed in finally so that they do not
            // collect events from later tests.
            List<string> inserted = new List<string>(), updated = new List<string>();
            IEventChannel channel = TestProgram.Services.GetService<IEventChannel>();
            EventHandler onInsert = (s, e) => inserted.Add(((CRUDEventArgs)e).TableName + ((CRUDEventArgs)e).Oid);
            EventHandler onUpdate = (s, e) => updated.Add(((CRUDEventArgs)e).TableName + ((CRUDEventArgs)e).Oid);
            channel.Subscribe(MobileEventType.AfterInsert, onInsert);
            channel.Subscribe(MobileEventType.AfterUpdate, onUpdate);
            try
            {
                TestProgram.Show("Mobile/PageHome?pagename=Signs");
                // Only the home view's direct children are searched, unlike All, which also looks
                // inside nested controls.
                TestProgram.Ui(() => Tap(TestProgram.View.Controls.OfType<ImageButton>().First(b => b.Text == "Add")));
                Assert.Equal("Add Signs", TestProgram.Presenter.ScreenName);
                // The Add screen is expected to show only these two tabs; the Event and Attach
                // tabs that other tests use appear when a saved sign is edited.
                Assert.Equal(new[] { "Sign", "Support" }, TestProgram.Ui(() => All<TabPage>().Select(page => page.Text).ToArray()));
                // The ID must be unique, because the oid is found again below by WHERE _ID = @id.
                string id = "EA" + Oids.Next(100000, 999999);
                Type("txtID", id);
                TestProgram.Ui(delegate
                {
                    // The number and the unit are entered separately, and the model gets them
                    // joined as "30 ft", which is saved as-is in _SizeHeight.
                    QuantityControl height = Bound<QuantityControl>("SizeHeight");
                    Type(All<DoubleTextBox>(height).Single(), "30");
                    PickUnit(height, "ft");
                    Type(Bound<MobileTextbox>("Notes"), "By the school");
                    // Focusing the date picker leaves the Notes box, which writes its text. The
                    // date is not typed; the saved _InstallDate is expected to hold today's date
                    // as two-digit month/day/year text.
                    Bound<MobileDateCtrl>("InstallDate").Controls.OfType<DateTimePicker>().Single().Focus();
                });
                Tap("saveBtn");
                // With the auto screens off, a save of a new sign goes back to Home.
                Assert.IsType<HomeScrn>(TestProgram.View);
                int oid = Convert.ToInt32(TestProgram.Sql("SELECT _SignsOid FROM _Signs WHERE _ID = @id", "@id", id));
                Assert.Equal("30 ft", Column("_SizeHeight", oid));
                Assert.Equal("By the school", Column("_Notes", oid));
                Assert.Equal(DateTime.Now.ToString("MM/dd/yy"), Column("_InstallDate", oid));
                Assert.Contains("_Signs" + oid, inserted);
                // The new ID is expected at the top of the page's recently-used list, which the
                // recent ListBox below shows.
                Assert.Equal(id, MRUInfoList.GetDisplayList("Signs")[0]);

                ListBox recent = TestProgram.Ui(() => TestProgram.View.Controls.OfType<ListBox>().Single());
                // A click two pixels inside the first row's rectangle selects row 0, the sign just
                // added, and is expected to open its edit screen.
                TestProgram.Ui(() => Raise(recent, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 2, recent.GetItemRectangle(0).Y + 2, 0)));
                Assert.Equal("Edit Signs " + id, TestProgram.Presenter.ScreenName);
                Assert.Equal("30 ft", TestProgram.Ui(() => Bound<QuantityControl>("SizeHeight").Text));
                // An empty ID is refused with a message, and the screen stays on Edit, so nothing
                // is saved.
                Type("txtID", "");
                Tap("saveBtn");
                Assert.Equal("Sign ID is required.", Last());
                Assert.IsType<EditChildView>(TestProgram.View);
                Type("txtID", id + "B");
                // The queued yes answers the changed-data question that Cancel asks, and the
                // answer saves the change before going Home, as the _ID check and the update event
                // show.
                TestProgram.Messages.Answers.Enqueue(true);
                Tap("cancelBtn");
                Assert.StartsWith("Data associated with the record has changed.", Last());
                Assert.IsType<HomeScrn>(TestProgram.View);
                Assert.Equal(id + "B", Column("_ID", oid));
                Assert.Contains("_Signs" + oid, updated);
            }
            finally
            {
                // Removed even when an assertion fails, so the handlers do not outlive this test.
                channel.Unsubscribe(MobileEventType.AfterInsert, onInsert);
                channel.Unsubscribe(MobileEventType.AfterUpdate, onUpdate);
            }
        }

        [Fact]
        public void AChangeIsDroppedWhenTheUserSaysNoAndSavedBeforeAnotherScreenOnYes()
        {
            int oid = NewSign("ELM ST", null);
            // The page home comes first so that Cancel has Home to return to.
            TestProgram.Show("Mobile/PageHome?pagename=Signs");
            Edit(oid);
            Type("txtID", "changed");
            // No discards the changed ID: the row keeps "ED" + oid, as NewSign gave it.
            TestProgram.Messages.Answers.Enqueue(false);
            Tap("cancelBtn");
            Assert.StartsWith("Data associated with the record has changed.", Last());
            Assert.IsType<HomeScrn>(TestProgram.View);
            Assert.Equal("ED" + oid, Column("_ID", oid));
            // Going on to another screen asks too, and a yes saves before it opens.
            Edit(oid);
            Type("txtID", "ED" + oid + "C");
            // The tap on Notes leaves the ID box, so the model holds the new ID before the screen
            // change asks its question.
            TestProgram.Ui(() => Tap(Bound<MobileTextbox>("Notes")));
            TestProgram.Messages.Answers.Enqueue(true);
            // Opening another screen asks the same question as Cancel, and the queued yes saves
            // the sign before Tools opens.
            TestProgram.Show("Mobile/Tools?");
            Assert.Equal("Tools", TestProgram.Presenter.ScreenName);
            Assert.Equal("ED" + oid + "C", Column("_ID", oid));
        }

        [Fact]
        public void ChildEventsAreAddedEditedAndDeletedFromTheSignsGrid()
        {
            int oid = NewSign("ELM ST", null);
            // As the search list opens a sign: its own URI, which ends on the edit screen, on the tab asked for.
            TestProgram.Show("Mobile/Components/Signs/Signs/Edit?classname=Signs&tab=Event&oid=" + oid);
            // The tab in the URI is expected to be the one selected when the screen opens.
            Assert.Equal("Event", TestProgram.Ui(() => All<TabControl>().Single().SelectedTab.Text));
            ChildListviewCtrl grid = TestProgram.Find<ChildListviewCtrl>("SignsEvents");
            // The grid's Add button opens the child's add screen, which shows the parent sign's ID
            // in lblParentID.
            Tap("btnAddSignsEvents");
            Assert.Equal("Add Events", TestProgram.Presenter.ScreenName);
            Assert.Equal("ED" + oid, TestProgram.Ui(() => TestProgram.Find<Label>("lblParentID").Text));
            TestProgram.Ui(() => Type(Bound<MobileTextbox>("Activity"), "Washed"));
            // Clicking the check box toggles it, so the new event is saved with _Completed = 1.
            Tap("chkCompleted");
            Tap("saveBtn");
            Assert.Equal(1, TestProgram.Ui(() => grid.GetRowCount()));
            Assert.Equal("Washed", TestProgram.Ui(() => grid.GetSelectedItem("Activity")));
            // The count must come back as an int for this to pass, because Assert.Equal with an
            // object compares the boxed values, type included, and a boxed long 1 would not equal
            // int 1.
            Assert.Equal(1, TestProgram.Sql("SELECT COUNT(*) FROM _Signs_cgEvents WHERE _Activity = 'Washed' AND _Completed = 1 AND _SignsOid = @oid", "@oid", oid));

            // Edit opens the grid's selected event, the one just added, with its check box as
            // saved.
            Tap("btnEditSignsEvents");
            Assert.True(TestProgram.Ui(() => TestProgram.Find<CheckBox>("chkCompleted").Checked));
            Tap("chkCompleted");
            Tap("saveBtn");
            Assert.Equal("0", Convert.ToString(TestProgram.Sql("SELECT _Completed FROM _Signs_cgEvents WHERE _SignsOid = @oid", "@oid", oid)));
            // The event is expected to be removed from both the grid and the table at once; no
            // answer is queued.
            Tap("btnDeleteSignsEvents");
            Assert.Equal(0, TestProgram.Ui(() => grid.GetRowCount()));
            Assert.Equal(0, TestProgram.Sql("SELECT COUNT(*) FROM _Signs_cgEvents WHERE _SignsOid = @oid", "@oid", oid));
        }

        [Fact]
        public void LookupsCompleteTheTypedTextAndTheLookupScreensPutTheChoiceBack()
        {
            string route = "QZ" + Oids.Next(100000, 999999);
            // Two routes share the random prefix: one ends in BLVD, the other in AVE. Their lookup
            // type is cgRoutes, which SignsModule.Load registers for STREETNAME.
            TestProgram.Sql("INSERT INTO SimpleLookup (ValueOid, LookupType, ValueText) VALUES (@a, 'cgRoutes', @b), (@c, 'cgRoutes', @d)",
                "@a", Oids.Next(), "@b", route + " BLVD", "@c", Oids.Next(), "@d", route + " AVE");
            string code = "T" + Oids.Next(100000, 999999);
            // A MUTCD code whose picture and sizes the lookup screen and the sign's size fields
            // are expected to show.
            TestProgram.Sql("INSERT INTO _cgMUTCDCodes (_cgMUTCDCodesOid, _ID, _Description, _Attachment, _Height, _Width) VALUES (@oid, @id, 'Test stop', 'R1-1.bmp', '36 in', '36 in')",
                "@oid", TestProgram.NewOid(), "@id", code);
            // Both lists are cleared because they were loaded before these rows existed;
            // SignsModule.ClearLists clears the MUTCD code and sign lists, so the new rows are
            // read on the next use.
            TestProgram.Services.GetService<ISimpleLookupManager>().Reset();
            TestProgram.Services.GetService<IProductsService>().ClearLists();
            // A fresh Add screen, so the lookups are built after the rows above were added and the
            // lists cleared.
            TestProgram.Show("Mobile/Child/Add?childname=Signs&classname=Signs");

            // Typed "QZn" completes to the first route after it when the box is left, model too.
            TestProgram.Ui(() => Type(Lookup("STREETNAME"), route.ToLower()));
            // Completion happens when the box is left. "qzn…" matches both routes, and the AVE
            // route is expected because it comes first in case-insensitive alphabetical order, not
            // because it was inserted first.
            Tap("txtID");
            Assert.Equal(route + " AVE", TestProgram.Ui(() => Lookup("STREETNAME").Text));
            Assert.Equal(route + " AVE", Property("STREETNAME"));

            // The buddy opens the lookup list filtered by the typed text; OK puts the choice back.
            TestProgram.Ui(() => Lookup("STREETNAME").Text = route + " B");
            // The text is set on the box without leaving it, so "… B" reaches the lookup screen as
            // its filter and selects the BLVD route, the only match.
            Tap("btnSTREETNAME");
            Assert.IsType<LookupSearchView>(TestProgram.View);
            Assert.Equal(route + " B", TestProgram.Ui(() => ((ILookupSearchView)TestProgram.View).Filter));
            Assert.Equal(route + " BLVD", TestProgram.Ui(() => ((ILookupSearchView)TestProgram.View).SelectedItem));
            TestProgram.Ui(() => Tap(All<ImageButton>().Single(b => b.Text == "OK")));
            Assert.Equal(route + " BLVD", TestProgram.Ui(() => Lookup("STREETNAME").Text));
            Assert.Equal(route + " BLVD", Property("STREETNAME"));

            // MUTCD codes list with the code's picture; the chosen code brings its sizes.
            TestProgram.Ui(() => Lookup("MUTCDCode").Text = code);
            // The MUTCD lookup uses the search screen that also shows the code's attachment
            // picture.
            Tap("btnMUTCDCode");
            Assert.IsType<LookupSearchWithAttachView>(TestProgram.View);
            Assert.NotNull(TestProgram.Ui(() => All<PictureBox>().Single().Image));
            TestProgram.Ui(() => Tap(All<ImageButton>().Single(b => b.Text == "OK")));
            Assert.Equal(code, Property("MUTCDCode"));
            // Choosing the code also fills the sign's height from the code's _Height, "36 in",
            // both in the model and in the quantity control.
            Assert.Equal("36 in", Property("SizeHeight"));
            Assert.Equal("36 in", TestProgram.Ui(() => Bound<QuantityControl>("SizeHeight").Text));
            Assert.NotNull(TestProgram.Ui(() => TestProgram.Find<PictureBox>("picMUTCD").Image));
        }

        [Fact]
        public void AQuantityTakesItsUnitFromTheCategoryMenuAndKeepsValueUnitText()
        {
            TestProgram.Show("Mobile/Child/Add?childname=Signs&classname=Signs");
            QuantityControl width = TestProgram.Ui(() => Bound<QuantityControl>("SizeWidth"));
            // Run in one UI call so that the typed number and the unit pick happen before any
            // other control takes the focus.
            string[] units = TestProgram.Ui(delegate
            {
                Type(All<DoubleTextBox>(width).Single(), "0.75");
                // PickUnit picks "m" and returns the menu's units.
                return PickUnit(width, "m");
            });
            // Leaving the quantity writes "0.75 m" to the model.
            Tap("txtID");
            // A width quantity offers exactly the length units, in LengthUnits order.
            Assert.Equal(LengthUnits.GetList().ToArray(), units);
            Assert.Equal("0.75 m", Property("SizeWidth"));
            // 0.75 m is 0.75 / 0.3048 = 2.4606 ft, to four decimals.
            Assert.Equal(2.4606, new UnitTypeManager().ConvertUnit((string)Property("SizeWidth"), "ft").Value, 4);
            // Set on the model, the value shows split into number and unit.
            TestProgram.Ui(() => Reflector.SetProperty(Model, "SizeWidth", "12 in"));
            // A model value "12 in" is split at its space into the number box, "12", and the unit
            // box, "in".
            Assert.Equal("12", TestProgram.Ui(() => All<DoubleTextBox>(width).Single().Text));
            Assert.Equal("in", TestProgram.Ui(() => All<UnitControl>(width).Single().Text));
        }

        [Fact]
        public void TheSatelliteButtonTakesTheFixAndTheGpsScreenSelectsOne()
        {
            int oid = NewSign("ELM ST", null);
            IGPSService gps = TestProgram.Services.GetService<IGPSService>();
            // This file name is one the GPS service is expected to read its track from. It is
            // absent at first, so the first tap finds no position.
            string track = DirectoryService.BinDir + "no-track.nmea";
            Edit(oid);
            SelectTab("Support");
            Control satellite = TestProgram.Find<Control>("btnSat");
            TestProgram.Ui(() => Tap(satellite));
            // With no fix, the tap leaves X null and shows this message.
            Assert.Equal("Unable to get position.", Last());
            Assert.Null(Property("X"));
            try
            {
                // One line, latitude then longitude; X gets the second number, -93.2, and Y the
                // first, 44.9.
                File.WriteAllText(track, "44.9 -93.2\n");
                // Restarting the service makes it read the new file.
                gps.Start();
                string hdop = "", pdop = "", fix = "", accuracy = "", date = "", receiver = "";
                double latitude = 0, longitude = 0;
                // The loop waits up to 50 × 100 ms, about five seconds, for the service to report
                // a position, and keeps the fix's date for the LocGPSDate check.
                for (int i = 0; i < 50 && !gps.GetPosition(ref latitude, ref longitude, ref hdop, ref pdop, ref fix, ref accuracy, ref date, ref receiver); i++)
                    Thread.Sleep(100);
                // A tap on the button's default left point takes the fix into X, Y, the GPS date
                // and the correction type "2D".
                TestProgram.Ui(() => Tap(satellite));
                Assert.Equal(-93.2, Property("X"));
                Assert.Equal(44.9, Property("Y"));
                Assert.Equal(date, Property("LocGPSDate"));
                Assert.Equal("2D", Property("LocCorrectionType"));
                Assert.Equal("-93.2", TestProgram.Ui(() => Bound<DoubleTextBox>("X").Text));

                // X is cleared so that the later check sees a value the GPS screen wrote.
                TestProgram.Ui(() => Reflector.SetProperty(Model, "X", null));
                // The right edge of the button opens the GPS screen instead of taking the fix.
                TestProgram.Ui(() => Tap(satellite, satellite.Width - 2));
                Assert.IsType<GPSView>(TestProgram.View);
                // Select takes the fix once the screen has one.
                for (int i = 0; i < 30 && TestProgram.View is GPSView; i++)
                {
                    Thread.Sleep(100);
                    // Select is tapped every 100 ms, up to 30 times, until a tap leaves the GPS
                    // screen with the fix; taps before the screen has one leave it open.
                    TestProgram.Ui(() => Tap(All<ImageButton>().Single(b => b.Text == "Select")));
                }
                Assert.Equal(-93.2, Property("X"));
                Tap("saveBtn");
                Assert.Equal("-93.2", Column("_x", oid));
                Assert.Equal("44.9", Column("_y", oid));
            }
            finally
            {
                // The track is removed and the service restarted so that it runs as it did before
                // the test, without a track.
                File.Delete(track);
                gps.Start();
            }
        }

        [Fact]
        public void APhotoPickedInTheCameraDialogIsShownAndSavedAsAnAttachment()
        {
            int oid = NewSign("ELM ST", null);
            // A 40 × 30 PNG in the temp folder stands for the camera's picture.
            string picture = Path.Combine(Path.GetTempPath(), "edit-test-photo.png");
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(40, 30))
                bitmap.Save(picture, System.Drawing.Imaging.ImageFormat.Png);
            string name = "ph" + Oids.Next(100000, 999999);
            Edit(oid);
            SelectTab("Attach");
            Tap("btnAddSignsAttachments");
            Assert.Equal("Add Attachments", TestProgram.Presenter.ScreenName);
            Type("txtAttachFilename", name);
            // The camera stand-in asks for a picture file: the user types its name and opens it.
            Control view = TestProgram.View;
            // BeginInvoke queues the tap and returns at once. The tap does not finish until the
            // picture dialog closes, so an Ui call that waited for it would block the test.
            IAsyncResult tapped = TestProgram.Ui(() => view.BeginInvoke((MethodInvoker)(() => Tap(TestProgram.Find<Control>("btnCapture", view)))));
            Form dialog = null;
            // The loop waits up to ten seconds for a visible form other than the main window: the
            // picture dialog.
            for (int i = 0; i < 100 && dialog == null; i++)
            {
                Thread.Sleep(100);
                dialog = TestProgram.Ui(() => Application.OpenForms.OfType<Form>().FirstOrDefault(f => !(f is MainForm) && f.Visible));
            }
            Assert.NotNull(dialog);
            TestProgram.Ui(delegate
            {
                // The path goes into the dialog's focused box, the file name box a user would type
                // in.
                dialog.ActiveControl.Text = picture;
                // The ampersand is dropped because it only marks the button's access key in its
                // text.
                All<Button>(dialog).First(b => b.Text.Replace("&", "") == "Open").PerformClick();
            });
            // The tap ends once the capture has taken the closed dialog's picture.
            for (int i = 0; i < 100 && !tapped.IsCompleted; i++)
                Thread.Sleep(100);
            // The attachment name gets ".jpg" added, even though the chosen file is a PNG.
            Assert.Equal(name + ".jpg", TestProgram.Ui(() => TestProgram.Find<Control>("txtAttachFilename").Text));
            Assert.NotNull(TestProgram.Ui(() => TestProgram.Find<PictureBox>("picAttachThumbnail").Image));
            Tap("saveBtn");
            Assert.Equal(1, TestProgram.Ui(() => TestProgram.Find<ChildListviewCtrl>("SignsAttachments").GetRowCount()));
            // The saved row is expected to carry the .jpg name and captured = 1, and the file to
            // be at the device attachment path.
            Assert.Equal(1, TestProgram.Sql("SELECT COUNT(*) FROM _Signs_cgAttachments WHERE _SignsOid = @oid AND _Attachment = @name AND captured = 1", "@oid", oid, "@name", name + ".jpg"));
            Assert.True(File.Exists(StringUtils.BuildDeviceAttachmentPath(name + ".jpg", "Signs")));
        }

        [Fact]
        public void AToggledFieldIsOfferedOnTheNextAdd()
        {
            TestProgram.Show("Mobile/PageHome?pagename=Signs");
            TestProgram.Show("Mobile/Child/Add?childname=Signs&classname=Signs");
            string notes = "Carried " + Oids.Next();
            // Each toggle is in reach of a finger: no label or box lies over it.
            Assert.All(TestProgram.Ui(() => All<CarryOverControl>().Where(c => c.Parent == All<TabControl>().Single().SelectedTab).ToList()),
                c => Assert.Same(c, TestProgram.Ui(() => c.Parent.GetChildAtPoint(new System.Drawing.Point(c.Left + c.Width / 2, c.Top + c.Height / 2)))));
            // The toggle is tapped after Notes is typed, so the tap also leaves the box and writes
            // the model.
            TestProgram.Ui(delegate
            {
                Type(Bound<MobileTextbox>("Notes"), notes);
                // The toggle bound to Notes is found by its Binding, not by the box's name.
                Tap(All<CarryOverControl>().Single(c => c.Binding == "Notes"));
            });
            // Saving the record with the toggle pushed keeps Notes for the next Add.
            Tap("saveBtn");
            TestProgram.Show("Mobile/Child/Add?childname=Signs&classname=Signs");
            Assert.Equal(notes, TestProgram.Ui(() => Bound<MobileTextbox>("Notes").Text));
            Assert.Equal(notes, Property("Notes"));
            // The toggle is expected to come back pushed on the next Add, so the value goes on
            // being carried until it is released.
            Assert.True(TestProgram.Ui(() => All<CarryOverControl>().Single(c => c.Binding == "Notes").Pushed));
            // Released, the value is no longer carried.
            TestProgram.Ui(() => Tap(All<CarryOverControl>().Single(c => c.Binding == "Notes")));
            Tap("saveBtn");
            TestProgram.Show("Mobile/Child/Add?childname=Signs&classname=Signs");
            // After release, Notes starts empty again on the next Add.
            Assert.Equal("", Property("Notes"));
        }

        [Fact]
        public void SavingANewSignWithAutoScreensOnOpensEventsThenInspections()
        {
            // Both auto screens are on for this test only; the constructor turns them off again
            // for the next test.
            Settings.SetSetting("SignsAutoEvent", "1");
            Settings.SetSetting("SignsAutoInspection", "1");
            TestProgram.Show("Mobile/PageHome?pagename=Signs");
            TestProgram.Show("Mobile/Child/Add?childname=Signs&classname=Signs");
            // A new sign's ID box is expected to be filled already, so the sign can be saved with
            // no typing and found again by that ID.
            string id = TestProgram.Ui(() => TestProgram.Find<Control>("txtID").Text);
            Tap("saveBtn");
            Assert.Equal("Add Events", TestProgram.Presenter.ScreenName);
            // On an auto screen, Cancel reads Bypass and skips to the next screen in the chain.
            Assert.Equal("Bypass", TestProgram.Ui(() => TestProgram.Find<Control>("cancelBtn").Text));
            Assert.Equal(id, TestProgram.Ui(() => TestProgram.Find<Label>("lblParentID").Text));
            Tap("cancelBtn");
            Assert.Equal("Add Inspections", TestProgram.Presenter.ScreenName);
            // A tap on the time control is expected to fill InspectionTime.
            TestProgram.Ui(() => Tap(Bound<MobileTimeCtrl>("InspectionTime")));
            TestProgram.Ui(() => Type(Bound<MobileTextbox>("Rating"), "Fair"));
            Tap("saveBtn");
            Assert.IsType<HomeScrn>(TestProgram.View);
            // The inspection row is found through its sign's ID. Its _InspectionDate is expected
            // to hold the tapped time as "hh:mm AM/PM" text, e.g. "09:15 PM", which the LIKE
            // pattern matches.
            Assert.Equal(1, TestProgram.Sql("SELECT COUNT(*) FROM _Signs_cgInspections i JOIN _Signs s ON s._SignsOid = i._SignsOid WHERE s._ID = @id AND i._Rating = 'Fair' AND i._InspectionDate LIKE '__:__ _M'", "@id", id));
        }

        [Fact]
        public void FindSupportListsTheRoutesSupportsAndSelectPutsItIntoTheSign()
        {
            // Substring(3, 6) takes the six random digits, so the route "SUP123456 ST" gives the
            // support "P123456".
            string route = "SUP" + Oids.Next(100000, 999999) + " ST";
            // Another sign on the same route already stands on that support, and it is the only
            // row the support search is expected to list.
            int other = NewSign(route, "P" + route.Substring(3, 6));
            int oid = NewSign(route, null);
            Edit(oid);
            SelectTab("Support");
            Tap("btnFindSupport");
            ISupportSearchView search = (ISupportSearchView)TestProgram.View;
            Assert.Equal(route, TestProgram.Ui(() => search.Route));
            ListView list = TestProgram.Ui(() => All<ListView>().Single());
            // The row's columns are the support ID, the route and the number of signs on the
            // support, "1", which counts the other sign only.
            Assert.Equal(new[] { "P" + route.Substring(3, 6), route, "1" }, TestProgram.Ui(() => list.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()));
            TestProgram.Ui(() => Tap(All<ImageButton>().Single(b => b.Text == "Select")));
            Assert.Equal("P" + route.Substring(3, 6), Property("SupportID"));
            // The count is shown before the save, so the sign being edited is not yet among them.
            Assert.Equal("1 on this support", TestProgram.Ui(() => TestProgram.Find<Label>("lblNumberOfSignsValue").Text));
            Tap("saveBtn");
            Assert.Equal("P" + route.Substring(3, 6), Column("_SupportID", oid));
            // After the save, both signs share the support.
            Assert.Equal(2, TestProgram.Sql("SELECT COUNT(*) FROM _Signs WHERE _SupportID = @p", "@p", "P" + route.Substring(3, 6)));
        }

        [Fact]
        public void TheGoButtonOpensTheRecordWithTheTypedId()
        {
            int target = NewSign("ELM ST", null);
            TestProgram.Show("Mobile/Child/Add?childname=Signs&classname=Signs");
            // The Go button sits beside the ReplacesID lookup and opens the sign whose ID that
            // lookup holds.
            GotoButton go = TestProgram.Ui(() => All<GotoButton>().Single());
            // No sign has this ID, so Go gives a message and the Add screen stays.
            TestProgram.Ui(() => Lookup("ReplacesID").Text = "NO-SUCH-ID");
            TestProgram.Ui(() => Tap(go));
            Assert.Equal("Unable to locate the record", Last());
            TestProgram.Ui(() => Lookup("ReplacesID").Text = "ED" + target);
            // An ID that exists opens that sign's Edit screen in place of the Add screen.
            TestProgram.Ui(() => Tap(go));
            Assert.Equal("Edit Signs ED" + target, TestProgram.Presenter.ScreenName);
            // The model is expected to be the target sign, found by its oid.
            Assert.Equal(target, TestProgram.Ui(() => ((IMobileBusinessBase)Model).GetOid()));
        }

        [Fact]
        public void FormXmlParsesIntoNestedControlsAndFindsTheFormByClassName()
        {
            // A temp file, because the parser reads forms from a path.
            string file = Path.GetTempFileName();
            // Element names become ControlType and attributes are read by GetAttribute. The
            // nesting tests which children a control keeps and which it flattens beside it.
            File.WriteAllText(file, "<MobileForm><TabControl Name='A'><TabItem Header='One'><TextBox Binding='X' Location='1,2'><Inner ID='i'/></TextBox>"
                + "<GridControl RecordSetName='E'/><GridControl RecordSetName='C'><GridSettings><Column Header='H' UserID='U' Width='9'/></GridSettings></GridControl></TabItem></TabControl>"
                + "<Label Caption='after'/></MobileForm>");
            // LoadFile gives only the top-level controls: the TabControl and the Label.
            List<FlexControl> read = new FlexViewFileParser().LoadFile(file);
            File.Delete(file);
            Assert.Equal(new[] { "TabControl", "Label" }, read.Select(c => c.ControlType));
            // The TabItem is the tab control's only child and keeps its own children.
            FlexControl page = read[0].Controls.Single();
            Assert.Equal("One", page.GetAttribute("Header"));
            // A plain element's children are flattened beside it; containers keep theirs, and a
            // self-closing one has none.
            Assert.Equal(new[] { "TextBox", "Inner", "GridControl", "GridControl" }, page.Controls.Select(c => c.ControlType));
            // Attribute values stay text, e.g. "1,2" for Location.
            Assert.Equal("1,2", page.Controls[0].GetAttribute("Location"));
            // The first GridControl is self-closing, so it is expected to have no children.
            Assert.Empty(page.Controls[2].Controls);
            // The second grid keeps GridSettings, and GridSettings keeps its Column, with UserID
            // "U".
            Assert.Equal("U", page.Controls[3].Controls[0].Controls[0].GetAttribute("UserID"));
            // The file is gone by now, and a missing file gives an empty list rather than an
            // error.
            Assert.Empty(new FlexViewFileParser().LoadFile(file));
            Assert.Equal("Signs", FlexViewManager.GetControls("Signs").Single().GetAttribute("Name"));
            // Forms are found by class name with case kept: "Signs" is found, but "signs" gives
            // null.
            Assert.Null(FlexViewManager.GetControls("signs"));
        }

        [Fact]
        public void BoundControlsWriteTheModelWhenLeftAndShowItsChanges()
        {
            TestProgram.Show("Mobile/Child/Add?childname=Signs&classname=Signs");
            // Type leaves the focus on the ID box, so the model still has the old ID until the tap
            // below.
            Type("txtID", "BIND1");
            // Not written to the model yet, because the box has not been left.
            Assert.NotEqual("BIND1", Property("ID"));
            TestProgram.Ui(() => Tap(Bound<MobileTextbox>("Notes")));
            Assert.Equal("BIND1", Property("ID"));
            // A change made on the model shows in the bound box straight away, without any tap.
            TestProgram.Ui(() => Reflector.SetProperty(Model, "ID", "BIND2"));
            Assert.Equal("BIND2", TestProgram.Ui(() => TestProgram.Find<Control>("txtID").Text));
            // A nullable number box gives null for an empty text, the number otherwise.
            SelectTab("Support");
            // The X box is on the Support tab, so it is looked up only after that tab is selected.
            DoubleTextBox x = TestProgram.Ui(() => Bound<DoubleTextBox>("X"));
            TestProgram.Ui(() => Type(x, "12.5"));
            // Each tap on another box leaves X and writes its value to the model.
            TestProgram.Ui(() => Tap(Bound<MobileTextbox>("SupportID")));
            Assert.Equal(12.5, Property("X"));
            TestProgram.Ui(() => Type(x, ""));
            TestProgram.Ui(() => Tap(Bound<MobileTextbox>("SupportID")));
            // An empty text gives null, not 0.
            Assert.Null(Property("X"));
        }

        [Fact]
        public void QuantityTextSplitsAtTheFirstSpaceAndConvertsWithinItsType()
        {
            // A control built for one category, here Length, still keeps text in any unit as
            // given.
            QuantityControl quantity = new QuantityControl("Length");
            quantity.Text = "2.5 fl oz";
            // Only the first space splits the text, so "fl oz" stays one unit.
            Assert.Equal("2.5 fl oz", quantity.Text);
            quantity.Text = "";
            Assert.Equal("", quantity.Text);
            UnitTypeManager units = new UnitTypeManager();
            // Each length unit is converted to ft and back; the result is expected to be 1 to nine
            // decimals.
            foreach (string unit in LengthUnits.GetList())
                Assert.Equal(1.0, units.ConvertUnit(units.ConvertUnit("1 " + unit, "ft") + " ft", unit).Value, 9);
            // The worked numbers: 2 gal is 2 × 3.785411784 = 7.570823568 l, and 1 qt is a quarter
            // of a gallon, 0.946352946 l.
            Assert.Equal(5280.0, units.ConvertUnit("1 mi", "ft").Value, 6);
            Assert.Equal(1.0, units.ConvertUnit("100 cm", "m").Value, 9);
            Assert.Equal(7.570823568, units.ConvertUnit("2 gal", "l").Value, 9);
            Assert.Equal(0.946352946, units.ConvertUnit("1 qt", "l").Value, 9);
            // Temperatures convert with an offset, not a factor: 100 C is 100 × 9/5 + 32 = 212 F,
            // and 0 C is 273.15 K.
            Assert.Equal(212.0, units.ConvertUnit("100 C", "F").Value, 9);
            Assert.Equal(273.15, units.ConvertUnit("0 C", "K").Value, 9);
            // 1 mpg is 1.609344 km / 3.785411784 l = 0.425143707 km/l, and "1 m/l" is expected to
            // equal 1.609344 km/l.
            Assert.Equal(0.425143707, units.ConvertUnit("1 mpg", "km/l").Value, 9);
            Assert.Equal(1.609344, units.ConvertUnit("1 m/l", "km/l").Value, 9);
            Assert.Equal(0.4046873, units.ConvertUnit("1 acre", "ha").Value, 9);
            // 3 ft less 12 in leaves 2, in feet.
            Assert.Equal(2.0, QuantityEngine.DecreaseAmount("12 in", "3 ft").Value, 9);
            Assert.Equal(41.7457, QuantityEngine.IncreaseAmount("1 gal/ft²", "1 l/m²").Value, 4);
            // A target unit from another category is expected to leave the value as it is: 3 ft
            // gives 3.
            Assert.Equal(3.0, units.ConvertUnit("3 ft", "lb").Value, 9);
            // A text with no unit cannot be converted and throws.
            Assert.Throws<MobileException>(() => units.ConvertUnit("3", "m"));
        }

        [Fact]
        public void AutoScreensGoingForwardEndOnTheGivenScreen()
        {
            int oid = NewSign("ELM ST", null);
            TestProgram.Show("Mobile/PageHome?pagename=Signs");
            Edit(oid);
            // Going forward ends on the given screen; with events only, after one.
            TestProgram.Ui(() => new AutoScreenManager(true, false, "Signs", oid, "ED" + oid, true, "Mobile/GPS?").Execute());
            // With events only, the chain starts on the event add screen.
            Assert.Equal("Add Events", TestProgram.Presenter.ScreenName);
            // Completing the auto screen leads to the given screen, GPS.
            TestProgram.Ui(() => TestProgram.Services.GetService<ISubscriberService>().RaiseAutoScreenCompleted());
            Assert.IsType<GPSView>(TestProgram.View);
            // A class with no event or inspection screen: the chain still ends on the given screen.
            TestProgram.Ui(() => new AutoScreenManager(true, true, "NoSuch", oid, "ED" + oid, true, "Mobile/Tools?").Execute());
            // The Tools URI is expected to show a SetupView.
            Assert.IsType<SetupView>(TestProgram.View);
        }

        [Fact]
        public void SimpleLookupCompletesToTheFirstValueStartingWithTheTextInAnyCase()
        {
            // A random lookup type keeps this test's values apart from those of other tests and of
            // earlier runs.
            string type = "cgEdit" + Oids.Next(100000, 999999);
            foreach (string text in new[] { "Oak Ct", "OAK AVE", "Main", "Oakland", "Elm" })
                TestProgram.Sql("INSERT INTO SimpleLookup (ValueOid, LookupType, ValueText) VALUES (@oid, @type, @text)", "@oid", Oids.Next(), "@type", type, "@text", text);
            // Built for the type directly, without the lookup manager, so the rows inserted above
            // are read.
            SimpleLookup lookup = new SimpleLookup(type);
            string value = "oak";
            // "oak" starts three values, Oak Ct, OAK AVE and Oakland. OAK AVE is expected because
            // it comes first without regard to case: "oak a" sorts before "oak c" and before
            // "oakl".
            Assert.True(lookup.AutoComplete(ref value));
            Assert.Equal("OAK AVE", value);
            value = "Oakl";
            Assert.True(lookup.AutoComplete(ref value));
            Assert.Equal("Oakland", value);
            value = "Pine";
            // With no match, AutoComplete returns false and the text is left as typed.
            Assert.False(lookup.AutoComplete(ref value));
            Assert.Equal("Pine", value);
            value = "E";
            Assert.True(lookup.AutoComplete(ref value));
            // A single letter is enough: "E" matches only Elm.
            Assert.Equal("Elm", value);
        }
    }
}
