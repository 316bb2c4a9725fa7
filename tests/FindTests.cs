/*
 * The tests drive the Find screen and the search list on the UI thread through TestProgram,
 * seeding signs and their child rows with SQL and then reading the record count, the listed rows
 * and the URI of the screen that opens. The private helpers mimic the user: they set combos and
 * boxes, raise the protected click and mouse-down handlers by reflection, and select list rows by
 * oid. Each fact starts from an empty screen stack. The saved filter file for a page carries
 * Find's rows from one visit to the next. The last two facts call FindElementInfoList directly to
 * check the WHERE text it builds and how its file round-trips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuateRio.Mobile.Core;
using Xunit;

namespace QuateRio.Mobile.Tests
{
    /// <summary>The Find screen and the search list, and the rules under them: the WHERE text of a filter and its file.</summary>
    public class FindTests
    {
        /// <summary>
        /// Reflection needs these flags to reach protected instance handlers such as OnClick and
        /// OnMouseDown.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Random suffixes keep routes and page names apart from rows and files that other runs
        /// leave in the shared database and filter folder.
        /// </summary>
        private static readonly Random Oids = new Random();

        public FindTests()
        {
            // xUnit builds a new instance for each fact, so every fact begins with no screens left
            // over from the previous one.
            TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
        }

        private static int NewSign(string route, string installed)
        {
            // Sign c in the first fact is later matched by a Sign ID of "F" followed by its oid. A
            // null install date is passed through as it is.
            return TestProgram.NewSign("F", "_STREETNAME", route, "_InstallDate", installed);
        }

        private static int NewChild(string table, int sign, string columns, params object[] values)
        {
            int oid = TestProgram.NewOid();
            TestProgram.Sql("INSERT INTO _Signs_cg" + table + " (_cg" + table + "Oid, _SignsOid, " + columns + ") VALUES (@oid, @sign, @a, @b, @c)",
                "@oid", oid, "@sign", sign, "@a", values[0], "@b", values[1], "@c", values[2]);
            return oid;
        }

        /// <summary>Sets a control of the screen as the user's choice or typing does (a combo's item, a box's text).</summary>
        private static void Set(string name, string text)
        {
            TestProgram.Ui(delegate
            {
                Control control = TestProgram.Find<Control>(name);
                // A combo gets one of its items selected rather than text typed, so the given text
                // is matched against its items.
                if (control is ComboBox)
                    ((ComboBox)control).SelectedItem = text;
                else
                    control.Text = text;
            });
        }

        private static void Click(string name)
        {
            // OnClick is protected, and invoking it runs the control's Click handlers without a
            // real mouse event.
            TestProgram.Ui(() => typeof(Control).GetMethod("OnClick", Hidden).Invoke(TestProgram.Find<Control>(name), new object[] { EventArgs.Empty }));
        }

        /// <summary>A tap on the Find art over the hidden hit rectangle of View All or Clear.</summary>
        private static void Tap(string name)
        {
            TestProgram.Ui(delegate
            {
                Control spot = TestProgram.Find<Control>(name);
                // Picks the (object, MouseEventArgs) overload and presses 2 pixels inside the
                // spot's top-left corner: a spot at Left 10, Top 40 is hit at (12, 42). The sender
                // is null.
                typeof(FindView).GetMethod("OnMouseDown", Hidden, null, new[] { typeof(object), typeof(MouseEventArgs) }, null).Invoke(TestProgram.View,
                    new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, spot.Left + 2, spot.Top + 2, 0) });
            });
        }

        private static string Uri(string key)
        {
            string value = "";
            // The value is filled by ref and starts as "", so the result stays "" if the call
            // leaves it untouched.
            TestProgram.Ui(() => ((PresenterBase)TestProgram.Presenter).GetUriString(key, ref value));
            return value;
        }

        private static string RecordCount
        {
            get { return TestProgram.Ui(() => TestProgram.Find<Label>("recordCount").Text); }
        }

        /// <summary>The oids of the search list's rows that are among mine, in the order shown (sorted: by oid).</summary>
        private static int[] Rows(params int[] mine)
        {
            return TestProgram.Ui(delegate
            {
                IList list = ((SearchView)TestProgram.View).GetListControl().List;
                // Every read also checks that the count label shows the whole list, including rows
                // that are not mine.
                Assert.Equal(list.Count.ToString(), TestProgram.Find<Label>("currentCountLabel").Text);
                // Filtering to my oids lets other tests' rows share the list without changing the
                // result, and it keeps the displayed order.
                return list.Cast<object>().Select(Oid).Where(mine.Contains).ToArray();
            });
        }

        private static int[] Sorted(params int[] mine)
        {
            // Used where the list order does not matter to the check.
            return Rows(mine).OrderBy(oid => oid).ToArray();
        }

        private static int Oid(object row)
        {
            // List rows are read by reflection, and their Oid property must hold an int.
            return (int)row.GetType().GetProperty("Oid").GetValue(row, null);
        }

        private static void Select(int oid)
        {
            TestProgram.Ui(delegate
            {
                BindableListviewControl list = ((SearchView)TestProgram.View).GetListControl();
                // An oid missing from the list gives an index of -1, which is passed to SelectRow
                // unchanged.
                list.SelectRow(list.List.Cast<object>().Select(Oid).ToList().IndexOf(oid));
            });
        }

        private static void Back()
        {
            TestProgram.Ui(() => TestProgram.Navigation.Back());
        }

        [Fact]
        public void FindCountsTheMatchingSignsViewOpensTheOneOrListsThemAndTheFilterIsKept()
        {
            // Removing the saved filter makes this visit start without rows carried over from an
            // earlier run.
            File.Delete(DirectoryService.FilterDir + "Signs.xml");
            string route = "Find Rd " + Oids.Next();
            // a and b share the route and differ only in install date. c has another route and no
            // date.
            int a = NewSign(route, "01/15/20"), b = NewSign(route, "06/01/21"), c = NewSign("Other", null);
            TestProgram.Show("Mobile/Find?pagename=Signs");
            Set("field1", "Route");
            Set("oper1", "=");
            Set("filterAutoCompleteTextbox1", route);
            // Route = route matches a and b.
            Assert.Equal("2", RecordCount);
            Click("magnify2");
            Set("field2", "Installed");
            Set("oper2", ">=");
            // For a date field the row shows a date control, and the value is typed into its inner
            // dateEdit.
            TestProgram.Ui(() => TestProgram.Find<Control>("dateEdit", TestProgram.Find<Control>("filterDateCtrl2")).Text = "01/01/21");
            // As dates, not as text ("01/15/20" >= "01/01/21" as text).
            Assert.Equal("1", RecordCount);
            // With exactly one match, View opens that record's edit screen. Here that is b, the
            // only one installed on or after 01/01/21.
            Click("viewBtn");
            Assert.IsType<EditChildView>(TestProgram.View);
            Assert.Equal(b.ToString(), Uri("oid"));

            Back();
            // Back returns to Find with its rows intact, and row 2 is replaced with a Sign ID test
            // that matches only c.
            Set("field2", "Sign ID");
            Set("oper2", "=");
            Set("filterTextbox2", "F" + c);
            Assert.Equal("0", RecordCount);
            // Under AND, no sign has both the route and c's ID, so the count is 0 and View is
            // disabled.
            Assert.False(TestProgram.Ui(() => TestProgram.Find<Control>("viewBtn").Enabled));
            Click("andOrBtn");
            // OR counts a and b by route plus c by ID.
            Assert.Equal("3", RecordCount);
            Click("viewBtn");
            // With several matches, View opens the search list instead of an edit screen.
            Assert.IsType<SearchView>(TestProgram.View);
            Assert.Equal(new[] { a, b, c }.OrderBy(oid => oid), Sorted(a, b, c));

            Back();
            Tap("clearBtn");
            // All signs in the table, including those from other tests.
            string all = TestProgram.Sql("SELECT COUNT(*) FROM _Signs").ToString();
            Assert.Equal(all, RecordCount);
            Tap("viewAllBtn");
            Assert.Equal(all, TestProgram.Ui(() => TestProgram.Find<Label>("currentCountLabel").Text));

            // The rows as last left (fields and operators, not values) come back on the next visit.
            TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
            TestProgram.Show("Mobile/Find?pagename=Signs");
            // Clear emptied the rows, but the saved file still holds the rows as they stood before
            // it.
            Assert.Equal(new[] { "Route", "=", "Sign ID", "=" },
                new[] { "field1", "oper1", "field2", "oper2" }.Select(name => TestProgram.Ui(() => TestProgram.Find<ComboBox>(name).Text)));
            // Values are not restored, so these rows filter nothing and every sign counts.
            Assert.Equal(all, RecordCount);
            Click("magnify2");
            // The second row's magnify button removes that row.
            Assert.False(TestProgram.Ui(() => TestProgram.Find<Control>("field2").Visible));
            Click("magnify1");
            // The last row cannot be removed, and the user sees this message instead.
            Assert.Equal("Unable to delete last row", TestProgram.Messages.Shown.Last());

            // A saved row with an operator but no field opens as an empty row.
            TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
            File.WriteAllText(DirectoryService.FilterDir + "Signs.xml", "<FilterElements Operand=\"AND\"><FilterLine FieldName=\"\" Operator=\"=\" /></FilterElements>");
            TestProgram.Show("Mobile/Find?pagename=Signs");
            Assert.Equal(new[] { "", "" }, new[] { "field1", "oper1" }.Select(name => TestProgram.Ui(() => TestProgram.Find<ComboBox>(name).Text)));
            // The empty row filters nothing.
            Assert.Equal(all, RecordCount);
        }

        [Fact]
        public void SearchListShowsEachFilterModeSortsAndViewOpensTheSelectedRecord()
        {
            string route = "List Rd " + Oids.Next();
            int sign = NewSign(route, null), other = NewSign(route + "b", null);
            // open is not completed. done is completed and, in the next step, marked inserted.
            // synced is completed, is not inserted and belongs to the other sign.
            int open = NewChild("Events", sign, "_Completed, _WhenStarted, _Activity", 0, "03/01/23", "Repair");
            int done = NewChild("Events", sign, "_Completed, _WhenStarted, _Activity", 1, "01/02/23", "Clean");
            int synced = NewChild("Events", other, "_Completed, _WhenStarted, _Activity", 1, "02/05/23", "Paint");
            TestProgram.Sql("UPDATE _Signs_cgEvents SET inserted = 1 WHERE _cgEventsOid = @oid", "@oid", done);

            TestProgram.Show("Mobile/SearchList?pagename=Signs&class=Events&screentype=Search");
            ComboBox filter = TestProgram.Ui(() => TestProgram.Find<ComboBox>("filterCombo"));
            // Filter index 0 keeps only open, 1 only done, 2 both completed rows, and 3 all three.
            int[][] expected = { new[] { open }, new[] { done }, new[] { done, synced }, new[] { open, done, synced } };
            for (int i = 0; i < expected.Length; i++)
            {
                TestProgram.Ui(() => filter.SelectedIndex = i);
                Assert.Equal(expected[i].OrderBy(oid => oid), Sorted(open, done, synced));
            }
            TestProgram.Ui(() => ((SearchView)TestProgram.View).GetListControl().SelectColumn(1));
            // Column 1 sorts by _WhenStarted: 01/02/23 (done), 02/05/23 (synced), 03/01/23 (open).
            Assert.Equal(new[] { done, synced, open }, Rows(open, done, synced));
            Select(synced);
            Click("viewBtn");
            Assert.IsType<EditChildView>(TestProgram.View);
            // Viewing an event opens its parent sign, other, on the Event tab, not the event's own
            // oid.
            Assert.Equal(new[] { other.ToString(), "Event" }, new[] { Uri("oid"), Uri("tab") });
            Back();
            Click("cancelBtn");
            // Cancel leaves the search list for the home screen.
            Assert.IsType<MobileHomeScrn>(TestProgram.View);

            // rated has updated = 1 and plain has 0. Their inspection dates are a day apart.
            int rated = NewChild("Inspections", sign, "_InspectionDate, _Rating, updated", "03/02/23 11:00 AM", "Poor", 1);
            int plain = NewChild("Inspections", other, "_InspectionDate, _Rating, updated", "03/01/23 10:00 AM", "Good", 0);
            TestProgram.Show("Mobile/SearchList?pagename=Signs&class=Inspections&screentype=Search");
            // With no filter chosen, rated (03/02/23) is listed before plain (03/01/23).
            Assert.Equal(new[] { rated, plain }, Rows(rated, plain));
            TestProgram.Ui(() => TestProgram.Find<ComboBox>("filterCombo").SelectedIndex = 1);
            // Filter index 1 keeps only rated, the row with updated = 1.
            Assert.Equal(new[] { rated }, Rows(rated, plain));

            // The list of a page without children, and the page's own list under Find's where clause.
            TestProgram.Show("Mobile/SearchList?pagename=Signs&screentype=Search");
            // A page list with no class has no filter combo.
            Assert.False(TestProgram.Ui(() => TestProgram.Find<ComboBox>("filterCombo").Visible));
            Assert.Equal(new[] { sign, other }.OrderBy(oid => oid), Sorted(sign, other));
            // The second argument is a WHERE clause given as Find gives it. An exact route match
            // excludes other, whose route ends in "b".
            TestProgram.Show("Mobile/SearchList?&pagename=Signs&class=", "(_STREETNAME = '" + route + "')");
            Assert.Equal(new[] { sign }, Rows(sign, other));
            Click("viewBtn");
            // With the single listed sign selected, View opens that sign.
            Assert.Equal(sign.ToString(), Uri("oid"));
        }

        /// <summary>
        /// Arguments come in threes (field, operator text, value), so the length must be a multiple
        /// of 3. For i = 3, the triple fills row 1. A null value leaves the row's default
        /// FilterValue.
        /// </summary>
        private static FindElementInfoList Filter(Operand operand, params string[] fieldOperValue)
        {
            FindElementInfoList list = new FindElementInfoList();
            list.Operand = operand;
            for (int i = 0; i < fieldOperValue.Length; i += 3)
            {
                list.AddRow();
                list[i / 3].FriendlyFieldName = fieldOperValue[i];
                list[i / 3].Oper = FindElementInfo.GetOperatorFromString(fieldOperValue[i + 1]);
                list[i / 3].FilterValue = fieldOperValue[i + 2] ?? list[i / 3].FilterValue;
            }
            return list;
        }

        private static FindFieldInfoList Fields(string recordset)
        {
            // The recordset is created by class name through the reflection service, and its field
            // list comes from that instance.
            return FindFieldInfoList.GetList((Recordset)TestProgram.Services.GetService<IReflectionService>().CreateInstance(recordset));
        }

        [Fact]
        public void FindRowsGiveTheWhereTextOfTheirOperatorAndFieldType()
        {
            FindFieldInfoList signs = Fields("SignsRecordset");
            FindElementInfoList list = Filter(Operand.AND,
                "Sign ID", "starts with", "S'1",
                "Installed", "<", "01/01/21",
                "installed", "contains", "/20",
                "Route", "is null", null,
                "Notes", "is not null", null,
                "Height", "=", "",
                "", "", "x",
                "Width", "is", null);
            // The quote in S'1 is doubled. "<" on a date compares as datetime and also admits
            // nulls. The lowercase "installed" still finds the field, and contains on it is a
            // plain text like. The Height, empty and Width rows add nothing to the clause.
            Assert.Equal("(_ID like 'S''1%') and ((CONVERT(datetime, _InstallDate) < '01/01/21') or (CONVERT(datetime, _InstallDate) is null))"
                + " and (_InstallDate like '%/20%') and (_STREETNAME is null) and (_Notes is not null)",
                list.BuildWhereStatement("_Signs", signs, list.Operand));

            FindFieldInfoList events = Fields("SignsEventsRecordset");
            list = Filter(Operand.OR, "Completed", "=", "Yes", "Completed", "=", "yes", "Activity", "<>", "Paint");
            // Only the exact "Yes" gives 1, so "yes" gives 0. "<>" also admits nulls, and OR joins
            // the terms.
            Assert.Equal("(_Completed = 1) or (_Completed = 0) or ((_Activity <> 'Paint') or (_Activity is null))",
                list.BuildWhereStatement("_Signs_cgEvents", events, list.Operand));
            // A list whose only row is empty gives an empty clause.
            Assert.Equal("", Filter(Operand.AND, "", "", "").BuildWhereStatement("_Signs", signs, Operand.AND));
        }

        [Fact]
        public void FilterFileKeepsFieldsOperatorsAndOperandButNotValues()
        {
            // A unique page name keeps this file apart from others, and the finally block deletes
            // it even when an assertion fails.
            string page = "FindTest" + Oids.Next();
            string file = DirectoryService.FilterDir + page + ".xml";
            try
            {
                // With no file, the list has one row and no operator.
                FindElementInfoList empty = FindElementInfoList.GetList(page);
                Assert.Equal(1, empty.Count);
                Assert.Equal(FindElementOperator.None, empty[0].Oper);

                Filter(Operand.OR, "Route", "is null", null, "Sign ID", "contains", "S1").WriteToFile(page);
                FindElementInfoList read = FindElementInfoList.GetList(page);
                Assert.Equal(Operand.OR, read.Operand);
                // Values are not written. The "is null" row reads back as the operator text "is".
                Assert.Equal(new[] { "Route|is|", "Sign ID|contains|" },
                    Enumerable.Range(0, read.Count).Select(i => read[i].FriendlyFieldName + "|" + FindElementInfo.GetOperatorAsString(read[i].Oper) + "|" + read[i].FilterValue));

                File.WriteAllText(file, "<FilterElements Operand=\"and\"><FilterLine FieldName=\"Route\" Operator=\"&gt;=\" /></FilterElements>");
                // A lowercase "and" does not read as AND, so the list comes back with OR.
                Assert.Equal(Operand.OR, FindElementInfoList.GetList(page).Operand);
                Filter(Operand.AND, "Route", "=", "x").WriteToFile(page);
                // The file written for an AND list reads back as AND.
                Assert.Equal(Operand.AND, FindElementInfoList.GetList(page).Operand);
                File.WriteAllText(file, "<FilterElements Operand=\"AND\"><FilterLine FieldName=\"Route\" Operator=\"like\" /></FilterElements>");
                // An operator text the reader does not know makes GetList throw rather than skip
                // the row.
                Assert.Throws<MobileException>(() => FindElementInfoList.GetList(page));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
