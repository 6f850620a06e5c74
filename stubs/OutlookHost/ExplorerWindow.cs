// Stand-in for Outlook itself (see Program.cs): the explorer window, with the add-ins' ribbon
// tabs as buttons, the folder list, the item list, and the Options and folder Properties
// dialogs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    public class ExplorerWindow : Form, _Explorer
    {
        private readonly OutlookApplication outlook;
        private readonly ListBox folderList = new ListBox();
        private readonly ListView itemList = new ListView();

        public ExplorerWindow(OutlookApplication outlook)
        {
            this.outlook = outlook;
            Text = "Outlook";
            ClientSize = new Size(1260, 560);

            itemList.Dock = DockStyle.Fill;
            itemList.View = View.Details;
            itemList.FullRowSelect = true;
            itemList.MultiSelect = false;
            itemList.HideSelection = false;
            itemList.Columns.Add("Subject", 300);
            itemList.Columns.Add("From", 200);
            itemList.SelectedIndexChanged += delegate { outlook.Raise(e => e.RaiseExplorerSelectionChange(this)); };
            itemList.ItemActivate += delegate { OpenSelectedItem(); };
            Controls.Add(itemList);

            folderList.Dock = DockStyle.Left;
            folderList.Width = 160;
            folderList.Items.AddRange(outlook.Session.Folders.ToArray());
            folderList.SelectedIndexChanged += delegate { SwitchFolder(); };
            Controls.Add(folderList);

            FlowLayoutPanel tools = new FlowLayoutPanel();
            tools.Dock = DockStyle.Bottom;
            tools.AutoSize = true;
            tools.Controls.Add(NewButton("Options...", delegate { ShowOptions(); }));
            tools.Controls.Add(NewButton("Folder Properties...", delegate { ShowFolderProperties(); }));
            tools.Controls.Add(NewButton("Exit", delegate { Close(); }));
            Controls.Add(tools);

            // Unlike Outlook, the ribbon shows only the add-ins' tabs and none of Outlook's own.
            // On those tabs only groups and buttons are drawn, because the OfType filters here and
            // in NewGroup skip separators and any other kind of control.
            TabControl ribbon = new TabControl();
            ribbon.Dock = DockStyle.Top;
            ribbon.Height = 130;
            foreach (ADXRibbonTab tab in outlook.Components<ADXRibbonTab>())
            {
                TabPage page = new TabPage(tab.Caption);
                FlowLayoutPanel groups = new FlowLayoutPanel();
                groups.Dock = DockStyle.Fill;
                groups.WrapContents = false;
                foreach (ADXRibbonGroup group in tab.Controls.OfType<ADXRibbonGroup>())
                    groups.Controls.Add(NewGroup(group));
                page.Controls.Add(groups);
                ribbon.TabPages.Add(page);
            }
            Controls.Add(ribbon);
        }

        public Selection Selection
        {
            get
            {
                HostSelection selection = new HostSelection();
                foreach (ListViewItem item in itemList.SelectedItems)
                    selection.Add(item.Tag);
                return selection;
            }
        }

        public MAPIFolder CurrentFolder
        {
            get { return (HostFolder)folderList.SelectedItem; }
        }

        private static Button NewButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.Click += click;
            return button;
        }

        private GroupBox NewGroup(ADXRibbonGroup group)
        {
            GroupBox box = new GroupBox();
            box.Text = group.Caption;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Location = new Point(6, 18);
            buttons.AutoSize = true;
            buttons.WrapContents = false;
            foreach (ADXRibbonButton ribbonButton in group.Controls.OfType<ADXRibbonButton>())
            {
                ADXRibbonButton target = ribbonButton;
                Button button = NewButton(target.Caption, delegate { target.Click(); });
                button.Image = target.ImageList.Images[target.Image];
                button.TextImageRelation = TextImageRelation.ImageAboveText;
                button.Enabled = target.Enabled;
                target.EnabledChanged += delegate { button.Enabled = target.Enabled; };
                buttons.Controls.Add(button);
            }
            box.Controls.Add(buttons);
            box.Size = buttons.PreferredSize + new Size(12, 24);
            return box;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            folderList.SelectedIndex = 0;
        }

        private void SwitchFolder()
        {
            itemList.Items.Clear();
            foreach (HostItem item in ((HostFolder)CurrentFolder).Items)
            {
                HostMailItem mail = item as HostMailItem;
                ListViewItem row = new ListViewItem(new string[] { item.Subject, mail == null ? "" : mail.SenderEmailAddress });
                row.Tag = item;
                itemList.Items.Add(row);
            }
            outlook.Raise(e => e.RaiseExplorerFolderSwitch(this));
        }

        /// <summary>
        /// Raises the selected item's Open event and shows the item unless a handler cancelled it.
        /// </summary>
        public void OpenSelectedItem()
        {
            HostItem item = (HostItem)itemList.SelectedItems[0].Tag;
            // Outlook would open the item in an inspector window, whereas this stub only shows the
            // item's body in a message box.
            if (item.RaiseOpen())
                MessageBox.Show(this, item.Body, item.Subject);
        }

        private void ShowOptions()
        {
            // Unlike Outlook's Options dialog, this one holds only the add-ins' pages, with none
            // of Outlook's own.
            List<ADXOlPropertyPage> pages = new List<ADXOlPropertyPage>();
            foreach (ADXAddinModule module in outlook.Addins)
                if (module.PageType != null)
                    pages.Add(NewPage(module.PageType, module.PageTitle));
            new PagesDialog("Options", pages).ShowDialog(this);
        }

        private void ShowFolderProperties()
        {
            HostFolder folder = (HostFolder)CurrentFolder;
            outlook.Session.RaiseOptionsPagesAdd(folder);
            // Outlook's folder Properties dialog also has its own tabs, but this one has only the
            // add-ins' folder pages. Every ADXOlFolderPage component is shown whatever the folder,
            // instead of the pages that handlers add in OptionsPagesAdd.
            List<ADXOlPropertyPage> pages = outlook.Components<ADXOlFolderPage>().Select(p => NewPage(p.PageType, p.PageTitle)).ToList();
            new PagesDialog(folder.Name + " Properties", pages).ShowDialog(this);
        }

        private static ADXOlPropertyPage NewPage(string progId, string title)
        {
            ADXOlPropertyPage page = (ADXOlPropertyPage)Activator.CreateInstance(OutlookApplication.FindType(progId));
            page.Text = title;
            return page;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            outlook.Quit();
        }
    }

    /// <summary>
    /// Outlook's Options or folder Properties dialog: one tab per page; Apply is enabled while a
    /// page is dirty, and OK applies before it closes.
    /// </summary>
    public class PagesDialog : Form
    {
        private readonly List<ADXOlPropertyPage> pages;
        private readonly Button apply = new Button();

        public PagesDialog(string text, List<ADXOlPropertyPage> pages)
        {
            this.pages = pages;
            Text = text;
            ClientSize = new Size(440, 400);
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            foreach (ADXOlPropertyPage page in pages)
            {
                TabPage tab = new TabPage(page.Text);
                page.Dock = DockStyle.Fill;
                page.StatusChange += delegate { apply.Enabled = true; };
                tab.Controls.Add(page);
                tabs.TabPages.Add(tab);
            }
            Controls.Add(tabs);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            apply.Text = "Apply";
            apply.Enabled = false;
            apply.Click += delegate { ApplyPages(); };
            Button ok = new Button();
            ok.Text = "OK";
            ok.Click += delegate { ApplyPages(); Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.Click += delegate { Close(); };
            buttons.Controls.AddRange(new Control[] { apply, cancel, ok });
            Controls.Add(buttons);
        }

        private void ApplyPages()
        {
            foreach (ADXOlPropertyPage page in pages)
                if (page.Dirty)
                    page.ApplyChanges();
            apply.Enabled = false;
        }
    }
}
