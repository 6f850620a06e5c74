// Stand-in for Outlook itself (see Program.cs): the application, its session with one default
// store holding an Inbox and a Calendar, and their items, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;

namespace OutlookHost
{
    public class OutlookApplication : Microsoft.Office.Interop.Outlook.Application, _Explorers
    {
        private const string AddinsKey = @"Software\Microsoft\Office\Outlook\Addins";

        public readonly HostNameSpace Session = new HostNameSpace();
        public readonly List<ADXAddinModule> Addins = new List<ADXAddinModule>();

        public ExplorerWindow Explorer { get; private set; }

        NameSpace _Application.Session { get { return Session; } }

        _Explorers _Application.Explorers { get { return this; } }

        /// <summary>
        /// This stub has at most one explorer, so Count is 1 until the window is disposed and 0
        /// after; Outlook can have several explorers open at once.
        /// </summary>
        int _Explorers.Count { get { return Explorer.IsDisposed ? 0 : 1; } }

        public _Explorer ActiveExplorer()
        {
            return Explorer;
        }

        /// <summary>
        /// Loads each add-in registered with LoadBehavior 3, logs on and opens the explorer.
        /// </summary>
        public void Start()
        {
            foreach (RegistryKey hive in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
                using (RegistryKey addins = hive.OpenSubKey(AddinsKey))
                    if (addins != null)
                        foreach (string progId in addins.GetSubKeyNames())
                            using (RegistryKey key = addins.OpenSubKey(progId))
                                if (3.Equals(key.GetValue("LoadBehavior")) && FindType(progId) != null)
                                {
                                    // Outlook creates a registered add-in through COM, but this
                                    // stub instead finds the class by ProgId among the DLLs beside
                                    // this program.
                                    ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(FindType(progId));
                                    module.HostApplication = this;
                                    Addins.Add(module);
                                }
            Explorer = new ExplorerWindow(this);
            Raise(e => e.RaiseMAPILogonComplete());
        }

        /// <summary>
        /// Raises ExplorerClose, then lets each add-in shut down and unloads it.
        /// </summary>
        public void Quit()
        {
            Raise(e => e.RaiseExplorerClose(Explorer));
            foreach (ADXAddinModule module in Addins)
            {
                module.BeginShutdown();
                module.Dispose();
            }
            Addins.Clear();
        }

        /// <summary>Raises an Outlook event through every loaded add-in's event component.</summary>
        public void Raise(Action<ADXOutlookAppEvents> raise)
        {
            foreach (ADXOutlookAppEvents events in Components<ADXOutlookAppEvents>())
                raise(events);
        }

        /// <summary>The components of type T in every loaded add-in.</summary>
        public List<T> Components<T>()
        {
            return Addins.SelectMany(m => m.GetContainer().Components.OfType<T>()).ToList();
        }

        /// <summary>The class with this ProgId in the assemblies beside this program.</summary>
        public static Type FindType(string progId)
        {
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                try
                {
                    foreach (Type type in Assembly.LoadFrom(file).GetExportedTypes())
                        foreach (ProgIdAttribute attribute in type.GetCustomAttributes(typeof(ProgIdAttribute), false))
                            if (string.Equals(attribute.Value, progId, StringComparison.OrdinalIgnoreCase))
                                return type;
                }
                catch (System.Exception)
                {
                    // not an assembly, or one whose references are missing
                }
            }
            return null;
        }
    }

    public class HostNameSpace : NameSpace, Store, PropertyPages
    {
        public readonly List<HostFolder> Folders = new List<HostFolder>();

        /// <summary>
        /// The stub has a single fixed store with two folders and their items, kept only in memory,
        /// instead of what a real profile's store holds.
        /// </summary>
        public HostNameSpace()
        {
            HostFolder inbox = new HostFolder("Inbox", StoreID, "0000000012340001", OlItemType.olMailItem);
            inbox.Items.Add(new HostMailItem("Permission Request", "anna@example.org", "Please give me access to your Calendar."));
            inbox.Items.Add(new HostMailItem("Welcome", "admin@example.org", "Welcome to your new mailbox."));
            HostFolder calendar = new HostFolder("Calendar", StoreID, "0000000012340002", OlItemType.olAppointmentItem);
            calendar.Items.Add(new HostItem("Team meeting", "Monday 10:00, room 2."));
            Folders.Add(inbox);
            Folders.Add(calendar);
        }

        /// <summary>
        /// This is a fixed value, whereas Outlook gives the name of the profile in use.
        /// </summary>
        public string CurrentProfileName { get { return "Outlook"; } }

        public Store DefaultStore { get { return this; } }

        public string StoreID { get { return "0000000038A1BB1005E5101AA1BB08002B2A56C2"; } }

        public event NameSpaceEvents_OptionsPagesAddEventHandler OptionsPagesAdd;

        /// <summary>Raised before a folder's Properties dialog shows.</summary>
        public void RaiseOptionsPagesAdd(HostFolder folder)
        {
            // The namespace itself is passed as Pages, and the stub's PropertyPages has no
            // members. Handlers therefore cannot add pages as they could with Outlook's
            // PropertyPages.Add.
            if (OptionsPagesAdd != null) OptionsPagesAdd(this, folder);
        }
    }

    public class HostFolder : MAPIFolder, PropertyAccessor
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public readonly List<HostItem> Items = new List<HostItem>();

        public HostFolder(string name, string storeID, string entryID, OlItemType type)
        {
            Name = name;
            StoreID = storeID;
            EntryID = entryID;
            DefaultItemType = type;
        }

        public string Name { get; private set; }
        public string StoreID { get; private set; }
        public string EntryID { get; private set; }
        public OlItemType DefaultItemType { get; private set; }
        public PropertyAccessor PropertyAccessor { get { return this; } }

        /// <summary>The folder's named property, or null when it has none.</summary>
        public object GetProperty(string SchemaName)
        {
            object value;
            // A name that was never set gives null here, unlike Outlook's
            // PropertyAccessor.GetProperty, which raises an error for a property it cannot find.
            properties.TryGetValue(SchemaName, out value);
            return value;
        }

        public void SetProperty(string SchemaName, object Value)
        {
            properties[SchemaName] = Value;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class HostItem : ItemEvents_10_Event
    {
        public HostItem(string subject, string body)
        {
            Subject = subject;
            Body = body;
        }

        public string Subject { get; private set; }
        public string Body { get; private set; }

        public event ItemEvents_10_OpenEventHandler Open;

        /// <summary>Raises Open; false when a handler cancelled it.</summary>
        public bool RaiseOpen()
        {
            bool cancel = false;
            if (Open != null) Open(ref cancel);
            return !cancel;
        }
    }

    public class HostMailItem : HostItem, MailItem
    {
        public HostMailItem(string subject, string sender, string body)
            : base(subject, body)
        {
            SenderEmailAddress = sender;
        }

        public string SenderEmailAddress { get; private set; }
    }

    public class HostSelection : List<object>, Selection
    {
        object Selection.this[object Index] { get { return this[(int)Index - 1]; } }
    }
}
