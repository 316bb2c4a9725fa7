/*
 * Tests the start's services and screens: the main menu and the Back navigation between Tools, GPS
 * and Help, then the event channel, which passes a published object's named event to subscribers.
 * It also checks the reflection service, which finds product and core classes by simple name, and
 * an IModification that a customer registers to add its own screen. Each test starts from a screen
 * stack reset to Home, and every touch of a form or control goes through TestProgram.Ui.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QuateRio.Mobile.Core;
using QuateRio.Mobile.Start;
using Xunit;

namespace QuateRio.Mobile.Tests
{
    /// <summary>The start's services and screens: the menu, navigation, the event channel, reflection, a customer's screen.</summary>
    public class ServicesTests
    {
        public ServicesTests()
        {
            TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
        }

        private static void ClickMenu(string text)
        {
            TestProgram.Ui(delegate
            {
                // Finds the top-level menu item by its exact text and clicks it with PerformClick.
                TestProgram.Form.Menu.MenuItems.Cast<MenuItem>().First(item => item.Text == text).PerformClick();
            });
        }

        [Fact]
        public void MenuOpensToolsGpsAndHelpAndBackReturns()
        {
            ClickMenu("Tools");
            Assert.IsType<SetupView>(TestProgram.View);
            ClickMenu("GPS");
            Assert.IsType<GPSView>(TestProgram.View);
            // GPS was opened from Tools, so Back returns to the Tools screen.
            TestProgram.Ui(() => TestProgram.Navigation.Back());
            Assert.IsType<SetupView>(TestProgram.View);
            ClickMenu("Help");
            // Help shows a visible TextBox on the main form rather than a new screen. Resetting
            // the stack returns to Home and hides that pane.
            TextBox pane = TestProgram.Ui(() => TestProgram.Form.Controls.OfType<TextBox>().First(box => box.Visible));
            Assert.Contains("Welcome", TestProgram.Ui(() => pane.Text), StringComparison.OrdinalIgnoreCase);
            TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
            Assert.IsType<MobileHomeScrn>(TestProgram.View);
            Assert.False(TestProgram.Ui(() => pane.Visible));
        }

        /// <summary>
        /// Public class with a public event so that the channel can find "Changed" by name on a
        /// live object.
        /// </summary>
        public class Sender
        {
            public event EventHandler Changed;
            public void Raise(EventArgs args) { Changed(this, args); }
        }

        [Fact]
        public void EventChannelHandsPublishedEventsToSubscribersByName()
        {
            IEventChannel channel = new EventChannel();
            Sender sender = new Sender();
            // The event is published before anyone subscribes; a subscriber added later still gets
            // events raised afterwards.
            channel.Publish("Test", sender, "Changed");
            object got = null;
            EventHandler listener = delegate(object from, EventArgs args) { got = args; };
            channel.Subscribe("Test", listener);
            CRUDEventArgs crud = new CRUDEventArgs("_Signs", 3);
            sender.Raise(crud);
            // The very same CRUDEventArgs instance reaches the listener.
            Assert.Same(crud, got);
            channel.Unsubscribe("Test", listener);
            got = null;
            sender.Raise(EventArgs.Empty);
            Assert.Null(got);
            // Publishing an event name the object does not have throws MobileException.
            Assert.Throws<MobileException>(() => channel.Publish("Test", sender, "NoSuchEvent"));
        }

        [Fact]
        public void ReflectionFindsProductAndCoreClassesBySimpleName()
        {
            IReflectionService reflection = TestProgram.Services.GetService<IReflectionService>();
            // Lookup ignores case ("signsrecordset") and covers both the product module's classes
            // and core classes such as VersaSearchInfoList.
            Assert.True(reflection.ClassExists("signsrecordset"));
            Assert.True(reflection.ClassExists("VersaSearchInfoList"));
            Assert.False(reflection.ClassExists("NoSuchClass"));
            Recordset recordset = (Recordset)reflection.CreateInstance("SignsRecordset");
            Assert.Equal("Signs", recordset.GetConceptualName());
        }

        /// <summary>
        /// A customer's modification: it supplies a plain UserControl named "Locate" as the view
        /// and a LocatePresenter built from the requested URI.
        /// </summary>
        private class LocateModification : IModification
        {
            public UserControl GetView(IImageService imageService)
            {
                return new UserControl { Name = "Locate" };
            }

            public IPresenter GetPresenter(UserControl view, string uri, IServiceMgr serviceMgr)
            {
                return new LocatePresenter(uri);
            }
        }

        private class LocatePresenter : PresenterBase
        {
            public LocatePresenter(string uri) : base(uri)
            {
                // The presenter's screen field is set to "Locate", the name this test then opens
                // with "Mobile/Locate?".
                screen = "Locate";
            }
        }

        [Fact]
        public void CustomerScreenOpensAtMobileLocate()
        {
            // Registers the modification with the start's screen manager on the UI thread; the URI
            // can only open it after this.
            TestProgram.Ui(() => Program.ScreenManager.AddModScreen(new LocateModification()));
            TestProgram.Show("Mobile/Locate?");
            Control view = TestProgram.View;
            Assert.Equal("Locate", TestProgram.Ui(() => view.Name));
            // The opened view must sit directly on the main form and be visible.
            Assert.Same(TestProgram.Form, TestProgram.Ui(() => view.Parent));
            Assert.True(TestProgram.Ui(() => view.Visible));
        }
    }
}
