using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using jalmeto;
using OutlookHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The stand-in Outlook started with the add-in registered, its explorer shown; closing it
    /// unloads the add-in.
    /// </summary>
    public sealed class Outlook : IDisposable
    {
        public static readonly string State = Environment.GetEnvironmentVariable("GMSMAPI_HOME");
        public readonly OutlookApplication App = new OutlookApplication();

        public Outlook()
        {
            Program.Register(typeof(AddinModule).Assembly, true);
            App.Start();
            App.Explorer.Show();
            Pump();
        }

        public ExplorerWindow Window { get { return App.Explorer; } }

        public AddinModule Module { get { return (AddinModule)App.Addins[0]; } }

        public string StoreID { get { return App.Session.StoreID; } }

        public void Click(string text)
        {
            Click(Window, text);
        }

        /// <summary>Selects the folder in the explorer, as a click in the folder list does.</summary>
        public HostFolder Select(string folder)
        {
            All<ListBox>(Window).Single().SelectedItem = App.Session.Folders.Single(f => f.Name == folder);
            Pump();
            return (HostFolder)Window.CurrentFolder;
        }

        /// <summary>The access list the sync engine holds for the folder.</summary>
        public string AccessList(HostFolder folder)
        {
            StringBuilder list = new StringBuilder(1000);
            MapiUtil.GetACLList(StoreID, folder.EntryID, list, list.Capacity);
            return list.ToString();
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Close();
            Pump();
        }

        public static void Pump(int milliseconds = 200)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
        }

        /// <summary>Pumps until the condition holds, at most the given time.</summary>
        public static bool Wait(Func<bool> condition, int milliseconds = 10000)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); !condition() && DateTime.Now < end; )
                Pump(50);
            return condition();
        }

        /// <summary>Every control of type T below root.</summary>
        public static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control control in root.Controls)
            {
                if (control is T)
                    yield return (T)control;
                foreach (T below in All<T>(control))
                    yield return below;
            }
        }

        /// <summary>The control of type T below root whose Text or Name is the one given.</summary>
        public static T Find<T>(Control root, string text) where T : Control
        {
            return All<T>(root).FirstOrDefault(c => c.Text == text || c.Name == text);
        }

        /// <summary>The last form of type T open.</summary>
        public static T Opened<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().LastOrDefault();
        }

        public static void Click(Control root, string text)
        {
            Find<Button>(root, text).PerformClick();
            Pump();
        }

        public static string Log()
        {
            string log = Path.Combine(State, "gmsmapi.log");
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        /// <summary>The text of a message box, after its caption.</summary>
        public static string Message(Form box)
        {
            FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return box.Text + ": " + (text == null ? "" : text.GetValue(box));
        }

        /// <summary>
        /// Runs action; each form that opens meanwhile (a message box or a dialog) goes, in order,
        /// to the next handler. Returns the message of each form handled.
        /// </summary>
        public static List<string> Answer(Action action, params Action<Form>[] handlers)
        {
            List<string> messages = new List<string>();
            HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    if (form.Visible && messages.Count < handlers.Length && seen.Add(form))
                    {
                        messages.Add(Message(form));
                        handlers[messages.Count - 1](form);
                    }
            };
            timer.Start();
            try
            {
                action();
                Wait(() => messages.Count == handlers.Length, 5000);
                Pump();
            }
            finally
            {
                timer.Dispose();
            }
            Assert.Equal(handlers.Length, messages.Count);
            return messages;
        }

        /// <summary>A handler that closes a message box with this answer.</summary>
        public static Action<Form> Reply(DialogResult result)
        {
            return form => form.DialogResult = result;
        }
    }
}
