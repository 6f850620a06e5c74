// Stand-in for the Add-in Express Outlook components, which cannot be had here: the application
// events the host raises, the folder and property pages it shows, and the item-event sink that
// follows one item's Open event.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);

    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event EventHandler MAPILogonComplete;
        public event ADXOlExplorer_EventHandler ExplorerFolderSwitch;
        public event ADXOlExplorer_EventHandler ExplorerSelectionChange;
        public event ADXOlExplorer_EventHandler ExplorerClose;

        // Called by the host when Outlook raises the event.
        public void RaiseMAPILogonComplete()
        {
            if (MAPILogonComplete != null) MAPILogonComplete(this, EventArgs.Empty);
        }

        public void RaiseExplorerFolderSwitch(object explorer)
        {
            if (ExplorerFolderSwitch != null) ExplorerFolderSwitch(this, explorer);
        }

        public void RaiseExplorerSelectionChange(object explorer)
        {
            if (ExplorerSelectionChange != null) ExplorerSelectionChange(this, explorer);
        }

        public void RaiseExplorerClose(object explorer)
        {
            if (ExplorerClose != null) ExplorerClose(this, explorer);
        }
    }

    /// <summary>Names the page type a folder's Properties dialog shows.</summary>
    public class ADXOlFolderPage : Component
    {
        public ADXOlFolderPage(IContainer container)
        {
            container.Add(this);
        }

        public string PageType { get; set; }

        public string PageTitle { get; set; }
    }

    public class ADXOlPropertyPage : UserControl
    {
        public event EventHandler Apply;

        /// <summary>Raised when the page becomes dirty, so the host can enable its Apply.</summary>
        public event EventHandler StatusChange;

        public bool Dirty { get; private set; }

        protected void OnStatusChange()
        {
            Dirty = true;
            if (StatusChange != null) StatusChange(this, EventArgs.Empty);
        }

        /// <summary>Called by the host's OK and Apply while the page is dirty.</summary>
        public void ApplyChanges()
        {
            if (Apply != null) Apply(this, EventArgs.Empty);
            Dirty = false;
        }
    }

    public class ADXCancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public abstract class ADXOutlookItemEvents
    {
        private ItemEvents_10_Event item;

        protected ADXOutlookItemEvents(ADXAddinModule module)
        {
        }

        /// <summary>The item connected, or null.</summary>
        public object ItemObj
        {
            get { return item; }
        }

        public void ConnectTo(object item, bool eventClassReleasesInstance)
        {
            RemoveConnection();
            this.item = item as ItemEvents_10_Event;
            if (this.item != null)
                this.item.Open += Open;
        }

        public void RemoveConnection()
        {
            if (item != null)
                item.Open -= Open;
            item = null;
        }

        private void Open(ref bool cancel)
        {
            ADXCancelEventArgs e = new ADXCancelEventArgs();
            ProcessOpen(e);
            cancel = e.Cancel;
        }

        public abstract void ProcessOpen(ADXCancelEventArgs e);
    }
}
