using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuateRio.Mobile.Core;
using QuateRio.Mobile.Start;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuateRio.Mobile.Tests
{
    /// <summary>
    /// The program, started once for the test run as Program.Main starts it (install root out/test,
    /// a new database), with its message loop on its own UI thread. Tests act on that thread, as
    /// a user's taps would; messages go to <see cref="Messages"/> instead of message boxes.
    /// </summary>
    public static class TestProgram
    {
        public static readonly TestMessages Messages = new TestMessages();
        private static MainForm form;

        public static MainForm Form
        {
            get { Start(); return form; }
        }

        public static IServiceMgr Services
        {
            get { Start(); return MobileApp.GetServiceMgr(); }
        }

        private static void Start()
        {
            lock (Messages)
            {
                if (form != null)
                {
                    return;
                }
                string database = DirectoryService.DataDir + "QuateRioMobile.sdf";
                if (File.Exists(database))
                {
                    File.Delete(database);
                }
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread ui = new Thread(delegate()
                {
                    form = Program.Start(Messages, DirectoryService.BinDir + "no-track.nmea");
                    form.Shown += delegate { ready.Set(); };
                    Application.Run(form);
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.IsBackground = true;
                ui.Start();
                Assert.True(ready.WaitOne(60000), "the program did not start");
                boxCloser = new System.Threading.Timer(delegate { form.BeginInvoke((MethodInvoker)CloseMessageBoxes); }, null, 200, 200);
            }
        }

        private static System.Threading.Timer boxCloser;

        /// <summary>
        /// Closes the boxes that the code shows with MessageBox.Show itself, as the user would: the
        /// text goes to Messages, a Yes/No box takes its answer from Messages.Answers (No when none).
        /// </summary>
        private static void CloseMessageBoxes()
        {
            foreach (Form box in new ArrayList(Application.OpenForms))
            {
                if (box.GetType().Name != "MessageBoxForm" || !box.Visible)
                {
                    continue;
                }
                BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
                string text = (string)box.GetType().GetField("msgbox_text", hidden).GetValue(box);
                if ((MessageBoxButtons)box.GetType().GetField("msgbox_buttons", hidden).GetValue(box) == MessageBoxButtons.YesNo)
                {
                    box.DialogResult = Messages.DisplayYesNoQuestion(text) ? DialogResult.Yes : DialogResult.No;
                }
                else
                {
                    Messages.DisplayMessage(text, MessageType.Warning);
                    box.DialogResult = DialogResult.OK;
                }
            }
        }

        /// <summary>Runs the action on the UI thread and returns when it is done.</summary>
        public static void Ui(Action action)
        {
            Ui<object>(delegate { action(); return null; });
        }

        public static T Ui<T>(Func<T> function)
        {
            Start();
            T result = default(T);
            Exception error = null;
            form.Invoke((MethodInvoker)delegate
            {
                try { result = function(); }
                catch (Exception e) { error = e; }
            });
            if (error != null)
            {
                throw new TargetInvocationException(error);
            }
            return result;
        }

        /// <summary>Opens a screen by its URI, as the program's links and buttons do.</summary>
        public static void Show(string uri, object parameter = null)
        {
            Ui(delegate { Navigation.ShowScreen(uri, parameter); });
        }

        public static NavigationService Navigation
        {
            get { return (NavigationService)Services.GetService<INavigationService>(); }
        }

        /// <summary>The presenter of the screen on display.</summary>
        public static IPresenter Presenter
        {
            get { return (IPresenter)Last("presenterStack"); }
        }

        /// <summary>The view of the screen on display.</summary>
        public static Control View
        {
            get { return (Control)Last("viewStack"); }
        }

        private static object Last(string stack)
        {
            ArrayList list = (ArrayList)typeof(NavigationService)
                .GetField(stack, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Navigation);
            return list[list.Count - 1];
        }

        /// <summary>The first control of the current view (or of the given parent) with that name.</summary>
        public static T Find<T>(string name, Control parent = null) where T : Control
        {
            Control[] found = (parent ?? View).Controls.Find(name, true);
            Assert.True(found.Length > 0, "no control " + name);
            return (T)found[0];
        }

        private static int lastOid = 5000000;

        /// <summary>An oid for a test's own row, new in this run.</summary>
        public static int NewOid()
        {
            return Interlocked.Increment(ref lastOid);
        }

        /// <summary>
        /// A sign row as a sync leaves it (not inserted, updated or saved) with the ID prefix + oid
        /// and the other columns given as name, value pairs; returns its oid.
        /// </summary>
        public static int NewSign(string idPrefix, params object[] columnValues)
        {
            int oid = NewOid();
            string columns = "_SignsOid, _ID, inserted, updated, saved", values = "@oid, @id, 0, 0, 0";
            List<object> parameters = new List<object> { "@oid", oid, "@id", idPrefix + oid };
            for (int i = 0; i + 1 < columnValues.Length; i += 2)
            {
                columns += ", " + columnValues[i];
                values += ", @p" + i;
                parameters.Add("@p" + i);
                parameters.Add(columnValues[i + 1]);
            }
            Sql("INSERT INTO _Signs (" + columns + ") VALUES (" + values + ")", parameters.ToArray());
            return oid;
        }

        /// <summary>Runs SQL on the device database (test data and checks).</summary>
        public static object Sql(string sql, params object[] nameValues)
        {
            Start();
            using (System.Data.SqlServerCe.SqlCeCommand command = new System.Data.SqlServerCe.SqlCeCommand(sql, DbaseConnManager.GetConnection()))
            {
                for (int i = 0; i + 1 < nameValues.Length; i += 2)
                {
                    command.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                }
                return command.ExecuteScalar();
            }
        }
    }

    /// <summary>The message service of the tests: keeps each message and answers questions from a queue.</summary>
    public class TestMessages : IMessageService
    {
        public readonly List<string> Shown = new List<string>();
        public readonly Queue<bool> Answers = new Queue<bool>();

        public void DisplayMessage(string message, MessageType type)
        {
            lock (Shown) Shown.Add(message);
        }

        public bool DisplayYesNoQuestion(string message)
        {
            lock (Shown) Shown.Add(message);
            return Answers.Count > 0 ? Answers.Dequeue() : false;
        }

        public void DisplayException(Exception error)
        {
            lock (Shown) Shown.Add(error.Message);
        }
    }
}
