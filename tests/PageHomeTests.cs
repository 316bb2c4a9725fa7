// Tests of the product pages: Home, a page's home with its recent list, and how the
// product modules are installed and loaded.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuateRio.Mobile.Core;
using QuateRio.Mobile.Start;
using Xunit;

namespace QuateRio.Mobile.Tests
{
    /// <summary>The product pages: Home, a page's home (PageHome) with its recent list, and how products load.</summary>
    public class PageHomeTests
    {
        /// <summary>
        /// Reflection flags that reach the private and protected instance members these tests read
        /// or call.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a screen stack
        /// reset to Home on the UI thread.
        /// </summary>
        public PageHomeTests()
        {
            TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
        }

        /// <summary>The URI that the screen on display was opened with.</summary>
        private static string OpenedUri
        {
            // Reads the private uri field of PresenterBase from the presenter now on display and
            // returns its text, so a test can check what a tap opened without depending on the
            // view's type.
            get { return ((URI)typeof(PresenterBase).GetField("uri", Hidden).GetValue(TestProgram.Presenter)).Uri; }
        }

        /// <summary>A tap on the PageHome button with that text (Clear has none).</summary>
        private static void Press(string text)
        {
            // Finds the first ImageButton on the current view whose Text matches and raises its
            // Click through the protected OnClick. Passing "" reaches the Clear button, which has
            // no text.
            TestProgram.Ui(delegate
            {
                ImageButton button = TestProgram.View.Controls.OfType<ImageButton>().First(b => b.Text == text);
                typeof(Control).GetMethod("OnClick", Hidden).Invoke(button, new object[] { EventArgs.Empty });
            });
        }

        [Fact]
        public void HomeListsThePagesThenMapTwoToARowAndATapOpensThePage()
        {
            // The home screen keeps its links in the private linkList field, read here on the UI
            // thread.
            List<HomeScreenLink> links = TestProgram.Ui(() => (List<HomeScreenLink>)typeof(MobileHomeScrn).GetField("linkList", Hidden).GetValue(TestProgram.View));
            Assert.Equal(new[] { "Signs", "Map" }, links.Select(link => link.Text));
            Assert.Equal(new[] { "Mobile/PageHome?pagename=Signs", "Mobile/Map?" }, links.Select(link => link.Uri));
            TestProgram.Ui(delegate
            {
                Control home = TestProgram.View;
                // Refresh paints the screen, which lays out the links' hot spot rectangles; two
                // links with the same Y are on one row.
                home.Refresh();
                Assert.Equal(links[0].HotSpotRect.Y, links[1].HotSpotRect.Y);
                Rectangle spot = links[0].HotSpotRect;
                // Invokes the screen's private OnMouseDown handler with a left press 5 pixels
                // inside the first link's hot spot. It should open the Signs page, as the next two
                // asserts check.
                typeof(MobileHomeScrn).GetMethod("OnMouseDown", Hidden, null, new[] { typeof(object), typeof(MouseEventArgs) }, null).Invoke(home, new object[] { home, new MouseEventArgs(MouseButtons.Left, 1, spot.X + 5, spot.Y + 5, 0) });
            });
            Assert.IsType<HomeScrn>(TestProgram.View);
            Assert.Equal("Signs Home", TestProgram.Presenter.ScreenName);

            // A Home built while one of its images is missing unloads without a crash.
            string portrait = DirectoryService.ImagesDir + (MobileApp.IsScreenHiRes() ? "mobilehomehresportrait.png" : "mobilehomeportrait.png");
            // The portrait image is renamed for the construction only, and the finally block
            // renames it back even if the constructor throws, so later tests still find it.
            File.Move(portrait, portrait + ".gone");
            MobileHomeScrn broken;
            try
            {
                broken = TestProgram.Ui(() => new MobileHomeScrn(TestProgram.Navigation, TestProgram.Services.GetService<IImageService>()));
            }
            finally
            {
                File.Move(portrait + ".gone", portrait);
            }
            // UnloadImages and then Dispose are called on the screen built without its image; the
            // test passes if neither throws.
            TestProgram.Ui(() => broken.UnloadImages());
            TestProgram.Ui(() => broken.Dispose());
        }

        [Fact]
        public void PageHomeButtonsOpenAddFindAndTheInspectionsAndEventsLists()
        {
            TestProgram.Show("Mobile/PageHome?pagename=Signs");
            // The same view instance is kept and compared after each Back, which shows that the
            // page home is reused rather than rebuilt.
            IHomeScrn view = (IHomeScrn)TestProgram.View;
            Assert.Equal("Inspections", TestProgram.Ui(() => view.Filter1Text));
            Assert.Equal("Events", TestProgram.Ui(() => view.Filter2Text));
            // The full-width button's art is stretched across it, under its white label.
            Color right = TestProgram.Ui(delegate
            {
                // Draws the Events button into a bitmap and samples a pixel 20 pixels in from the
                // right edge at half height. A non-white pixel there means the art reaches across
                // the full width beneath the label.
                ImageButton events = TestProgram.View.Controls.OfType<ImageButton>().First(b => b.Text == "Events");
                Bitmap shot = new Bitmap(events.Width, events.Height);
                events.DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));
                return shot.GetPixel(events.Width - 20, events.Height / 2);
            });
            Assert.NotEqual(Color.White.ToArgb(), right.ToArgb());
            string[] buttons = { "Add", "Find", "Inspections", "Events" };
            string[] opened =
            {
                "Mobile/Child/Add?childname=Signs&classname=Signs", "Mobile/Find?pagename=Signs",
                "Mobile/SearchList?pagename=Signs&class=Inspections&screentype=Search",
                "Mobile/SearchList?pagename=Signs&class=Events&screentype=Search",
            };
            // Each button is pressed in turn, and its expected URI sits at the same index in
            // opened. Back must return to the very same view before the next press.
            for (int i = 0; i < buttons.Length; i++)
            {
                Press(buttons[i]);
                Assert.Equal(opened[i], OpenedUri);
                TestProgram.Ui(() => TestProgram.Navigation.Back());
                Assert.Same(view, TestProgram.View);
            }
        }

        [Fact]
        public void ARecordOpenedForEditShowsInTheRecentListATapOpensItAndClearEmptiesIt()
        {
            // NewSign stores a sign whose display text is the prefix followed by its oid, as in
            // "PH-" + oid.
            int oid = TestProgram.NewSign("PH-");
            TestProgram.Show("Mobile/PageHome?pagename=Signs");
            // Opening a record for edit adds it to the recent list, and going Back shows it there
            // as item 0.
            TestProgram.Show("Mobile/Child/Edit?childname=Signs&classname=Signs&oid=" + oid);
            TestProgram.Ui(() => TestProgram.Navigation.Back());
            ListBox recent = TestProgram.Ui(() => TestProgram.View.Controls.OfType<ListBox>().Single());
            Assert.Equal("PH-" + oid, TestProgram.Ui(() => recent.Items[0]));

            TestProgram.Ui(delegate
            {
                Rectangle entry = recent.GetItemRectangle(0);
                // Raises the protected OnMouseClick 2 pixels inside item 0's rectangle, as a tap
                // on that entry would.
                typeof(Control).GetMethod("OnMouseClick", Hidden).Invoke(recent, new object[] { new MouseEventArgs(MouseButtons.Left, 1, entry.X + 2, entry.Y + 2, 0) });
            });
            Assert.Equal("Mobile/Child/Edit?childname=Signs&classname=Signs&oid=" + oid, OpenedUri);
            TestProgram.Ui(() => TestProgram.Navigation.Back());
            // The Clear button has no text, so it is found by "". It empties both the ListBox and
            // the stored RecentSigns setting, which becomes "".
            Press("");
            Assert.Equal(0, TestProgram.Ui(() => recent.Items.Count));
            Assert.Equal("", TestProgram.Sql("SELECT Value FROM Settings WHERE Setting = 'RecentSigns'"));
        }

        [Fact]
        public void RecentListKeepsEachRecordOnceNewestFirstAndLeavesOutMissingOnes()
        {
            int a = TestProgram.NewSign("A-"), b = TestProgram.NewSign("B-");
            // A negative oid gives an entry with no matching record. It is kept in the stored list
            // but left out of the display list.
            int gone = -a;
            MRUInfoList.ClearList("Signs");
            MRUInfoList.Add("Signs", a);
            MRUInfoList.Add("Signs", gone);
            // Added under "signs" in lower case, and it still lands in the same list as "Signs".
            MRUInfoList.Add("signs", b);
            MRUInfoList.Add("Signs", a);
            // Additions a, gone, b, a give a,b,gone: the newest is first, and adding a again moves
            // it to the front instead of storing it twice.
            Assert.Equal(a + "," + b + "," + gone, TestProgram.Sql("SELECT Value FROM Settings WHERE Setting = 'RecentSigns'"));
            Assert.Equal(new[] { "A-" + a, "B-" + b }, MRUInfoList.GetDisplayList("Signs"));
            Assert.Equal(b, MRUInfoList.GetList("Signs")[1].Oid);
            MRUInfoList.ClearList("Signs");
            Assert.Empty(MRUInfoList.GetDisplayList("Signs"));
        }

        [Fact]
        public void PendingModulesReplaceTheInstalledOnesAndModulesInBinLoadWhateverTheirCase()
        {
            // A copy of the install in a temporary folder, run in an application domain of its own,
            // where the core takes its folders from there.
            string root = Path.Combine(Path.GetTempPath(), "pagehome" + Guid.NewGuid().ToString("N"));
            string bin = Path.Combine(root, "system", "bin");
            Directory.CreateDirectory(Path.Combine(bin, "Pending"));
            foreach (string file in Directory.GetFiles(DirectoryService.BinDir))
            {
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            }
            // The pending copy has an upper-case name. The expected result shows that it replaces
            // the installed module of the same name regardless of case, and that the empty
            // Old.Business.dll is gone from bin.
            File.Copy(Path.Combine(bin, "Quaterio.Mobile.Signs.Business.dll"), Path.Combine(bin, "Pending", "QUATERIO.MOBILE.SIGNS.BUSINESS.DLL"));
            File.WriteAllText(Path.Combine(bin, "Old.Business.dll"), "");
            // ApplicationBase points the new domain at the copied bin folder, so DirectoryService
            // in that domain resolves to the temporary install.
            AppDomain domain = AppDomain.CreateDomain("install", null, new AppDomainSetup { ApplicationBase = bin });
            try
            {
                // DoCallBack runs the static InstallAndLoad inside the new domain, which returns
                // its outcome as one string through SetData and GetData. Expected: only the
                // upper-case module in bin, an empty Pending folder, SIGNS loaded, and one page
                // recordset, _Signs.
                domain.DoCallBack(InstallAndLoad);
                Assert.Equal("QUATERIO.MOBILE.SIGNS.BUSINESS.DLL, pending 0, loaded True, pages _Signs", domain.GetData("result"));
            }
            finally
            {
                // The domain is unloaded and the temporary folder deleted even if the assert
                // fails.
                AppDomain.Unload(domain);
                Directory.Delete(root, true);
            }
        }

        /// <summary>What the start does before its screens: the pending modules, the database, then the products.</summary>
        private static void InstallAndLoad()
        {
            // Calls the private static Program steps by name in this order: modules are installed
            // first, then the database is created.
            foreach (string step in new[] { "InstallPendingModules", "CreateDatabase" })
                typeof(Program).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // The lookup and auto-complete managers are registered in this domain's service
            // manager before LoadProducts runs.
            MobileApp.GetServiceMgr().AddService<ISimpleLookupManager>(new SimpleLookupManager());
            MobileApp.GetServiceMgr().AddService<IAutoCompleteManager>(new AutoCompleteManager());
            ProductsService products = new ProductsService();
            products.LoadProducts();
            List<SyncPacket> packets = new List<SyncPacket>();
            products.GetSyncPackets(packets);
            // Builds the result from the ".business.dll" names in bin (checked in lower case), the
            // count of files left in Pending, whether "SIGNS" is loaded, and the recordset names
            // of the sync packets marked as pages.
            AppDomain.CurrentDomain.SetData("result",
                string.Join(",", Directory.GetFiles(DirectoryService.BinDir).Select(Path.GetFileName).Where(name => name.ToLower().EndsWith(".business.dll")))
                + ", pending " + Directory.GetFiles(DirectoryService.PendingDir).Length + ", loaded " + products.IsProductLoaded("SIGNS")
                + ", pages " + string.Join(",", packets.Where(packet => packet.IsPage).Select(packet => packet.TopLevelRset.GetRsetName())));
        }
    }
}
