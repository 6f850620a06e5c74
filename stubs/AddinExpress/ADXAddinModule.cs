// Stand-in for the Add-in Express module base class, which cannot be had here. It keeps what the
// host application sets, registers the add-in under Outlook's Addins key, and disposes the
// module's components with the module.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace AddinExpress.MSO
{
    public enum ADXOfficeHostApp { ohaOutlook = 4 }

    public class ADXAddinModule : Component
    {
        private const string AddinsKey = @"Software\Microsoft\Office\Outlook\Addins\";

        public ADXAddinModule()
        {
            CurrentInstance = this;
        }

        /// <summary>The module last constructed.</summary>
        public static ADXAddinModule CurrentInstance { get; private set; }

        public object HostApplication { get; set; }

        /// <summary>ProgId of the page the host adds to its Options dialog.</summary>
        public string PageType { get; set; }

        /// <summary>Title of that page's tab.</summary>
        public string PageTitle { get; set; }

        public bool RegisterForAllUsers { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public event EventHandler AddinBeginShutdown;

        public virtual IContainer GetContainer()
        {
            return null;
        }

        public virtual void UninstallControls()
        {
        }

        /// <summary>Raised by the host before it unloads the add-in.</summary>
        public void BeginShutdown()
        {
            if (AddinBeginShutdown != null)
                AddinBeginShutdown(this, EventArgs.Empty);
        }

        public static void ADXRegister(Type t)
        {
            string progId = Marshal.GenerateProgIdForType(t);
            using (RegistryKey key = Hive(t).CreateSubKey(AddinsKey + progId))
            {
                key.SetValue("FriendlyName", progId);
                key.SetValue("LoadBehavior", 3);
            }
        }

        public static void ADXUnregister(Type t)
        {
            Hive(t).DeleteSubKeyTree(AddinsKey + Marshal.GenerateProgIdForType(t), false);
        }

        private static RegistryKey Hive(Type t)
        {
            ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(t);
            return module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && GetContainer() != null)
                GetContainer().Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace AddinExpress.Outlook
{
    /// <summary>Stand-in for the security manager: here Outlook shows no warnings to turn off, so
    /// it only keeps the two flags.</summary>
    public class SecurityManager
    {
        public bool DisableOOMWarnings { get; set; }

        public bool DisableSMAPIWarnings { get; set; }
    }
}
