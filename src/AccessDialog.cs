/*
 * Edits one account's rights on the folder open in Outlook's active explorer. The constructor only
 * fills the account box and wires the handlers. Load reads the folder through CurrentFolder,
 * copies any matching entry into the check boxes and disables OK when Refusal gives a reason. OK
 * writes every box into the entry, creating the entry if needed, sets the folder-wide sub-folder
 * flag and saves the whole list. CurrentFolder and Refusal are static so that the permission list
 * dialog can share them.
 */
using System;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace jalmeto
{
    /// <summary>
    /// The rights of one account on the folder open in the active explorer. OK replaces or adds
    /// that account's entry in the folder's access list and saves it; only an administrator of a
    /// synchronised folder may do so.
    /// </summary>
    public class AccessDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label account_lab;
        private System.Windows.Forms.TextBox account_txt;
        private System.Windows.Forms.GroupBox rights_group;
        private System.Windows.Forms.CheckBox folder_visable_chk;
        private System.Windows.Forms.CheckBox read_items_chk;
        private System.Windows.Forms.CheckBox edit_items_chk;
        private System.Windows.Forms.CheckBox create_items_chk;
        private System.Windows.Forms.CheckBox create_sub_folders_chk;
        private System.Windows.Forms.CheckBox modify_read_status_chk;
        private System.Windows.Forms.CheckBox delete_items_chk;
        private System.Windows.Forms.CheckBox private_items_visable_chk;
        private System.Windows.Forms.CheckBox read_private_items_chk;
        private System.Windows.Forms.CheckBox edit_private_items_chk;
        private System.Windows.Forms.CheckBox administrator_chk;
        private System.Windows.Forms.CheckBox apply_sub_folder_chk;
        private System.Windows.Forms.Label reason_lab;
        private System.Windows.Forms.Button ok_btn;
        private System.Windows.Forms.Button cancel_btn;

        /// <summary>
        /// Set in Load and used by OK, so the list that OK edits and saves is the one read when the
        /// dialog opened.
        /// </summary>
        private FolderMapi folderMapi;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The account may be empty, as it is for a new entry; it is shown as given and is only
        /// trimmed when OK is pressed.
        /// </summary>
        public AccessDialog(string account)
        {
            InitializeComponent();
            account_txt.Text = account;
            this.Load += new EventHandler(AccessDialog_Load);
            this.ok_btn.Click += new EventHandler(ok_btn_Click);
            this.cancel_btn.Click += new EventHandler(cancel_btn_Click);
        }

        /// <summary>
        /// Says why the folder's access list can't be changed, or null when it can.
        /// </summary>
        internal static string Refusal(FolderMapi folderMapi)
        {
            // The administer check comes first, so a user who lacks both rights on an
            // unsynchronised folder is told only about administering.
            if (!folderMapi.Administer)
                return "You have no right to administer this folder.";
            if (!folderMapi.Synchronised)
                return "This folder is not synchronised yet.";
            return null;
        }

        /// <summary>
        /// The folder open in the active explorer, read through MAPI.
        /// </summary>
        internal static FolderMapi CurrentFolder()
        {
            FolderMapi folderMapi = new FolderMapi();
            // Needs the add-in module to exist already, since CurrentInstance is cast to
            // AddinModule; the folder is whichever one is shown at the moment of the call.
            folderMapi.Folder = ((AddinModule)ADXAddinModule.CurrentInstance).OutlookApp.ActiveExplorer().CurrentFolder;
            // Folder is assigned before Initialize, and callers read access_list only from the
            // object returned here.
            folderMapi.Initialize();
            return folderMapi;
        }

        private Access Find(string account)
        {
            // The == match is exact and case-sensitive, so "Bob" does not find an entry for "bob";
            // the result is the first match or null.
            return folderMapi.access_list.Find(a => a.account == account);
        }

        private void AccessDialog_Load(object sender, EventArgs e)
        {
            folderMapi = CurrentFolder();
            // Looks up the text as given, without trimming; with no match the boxes keep their
            // unchecked defaults.
            Access access = Find(account_txt.Text);
            if (access != null)
            {
                folder_visable_chk.Checked = access.folder_visable;
                read_items_chk.Checked = access.read_items;
                edit_items_chk.Checked = access.edit_items;
                create_items_chk.Checked = access.create_items;
                create_sub_folders_chk.Checked = access.create_sub_folders;
                modify_read_status_chk.Checked = access.modify_read_status;
                delete_items_chk.Checked = access.delete_items;
                private_items_visable_chk.Checked = access.private_items_visable;
                read_private_items_chk.Checked = access.read_private_items;
                edit_private_items_chk.Checked = access.edit_private_items;
                administrator_chk.Checked = access.administrator;
            }
            // This flag belongs to the folder, not to the account, so it shows the same value
            // whichever account is opened.
            apply_sub_folder_chk.Checked = folderMapi.apply_sub_folder;

            reason_lab.Text = Refusal(folderMapi);
            // A null reason reads back from Label.Text as an empty string, so OK is enabled
            // exactly when Refusal returns null.
            ok_btn.Enabled = reason_lab.Text.Length == 0;
        }

        private void ok_btn_Click(object sender, EventArgs e)
        {
            string account = account_txt.Text.Trim();
            if (account.Length == 0)
            {
                MessageBox.Show("Enter the account to give access to.", this.Text);
                return;
            }

            // An account not yet in the list gets a new entry appended; an existing one is
            // overwritten in place, so this dialog never adds a second entry for an account it can
            // find.
            Access access = Find(account);
            if (access == null)
            {
                access = new Access();
                access.account = account;
                folderMapi.access_list.Add(access);
            }
            access.folder_visable = folder_visable_chk.Checked;
            access.read_items = read_items_chk.Checked;
            access.edit_items = edit_items_chk.Checked;
            access.create_items = create_items_chk.Checked;
            access.create_sub_folders = create_sub_folders_chk.Checked;
            access.modify_read_status = modify_read_status_chk.Checked;
            access.delete_items = delete_items_chk.Checked;
            access.private_items_visable = private_items_visable_chk.Checked;
            access.read_private_items = read_private_items_chk.Checked;
            access.edit_private_items = edit_private_items_chk.Checked;
            access.administrator = administrator_chk.Checked;
            // Save writes the account's entry and the sub-folder flag together, and the dialog
            // closes only after Save returns.
            folderMapi.apply_sub_folder = apply_sub_folder_chk.Checked;
            folderMapi.Save();
            Close();
        }

        private void cancel_btn_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.account_lab = new System.Windows.Forms.Label();
            this.account_txt = new System.Windows.Forms.TextBox();
            this.rights_group = new System.Windows.Forms.GroupBox();
            this.folder_visable_chk = new System.Windows.Forms.CheckBox();
            this.read_items_chk = new System.Windows.Forms.CheckBox();
            this.edit_items_chk = new System.Windows.Forms.CheckBox();
            this.create_items_chk = new System.Windows.Forms.CheckBox();
            this.create_sub_folders_chk = new System.Windows.Forms.CheckBox();
            this.modify_read_status_chk = new System.Windows.Forms.CheckBox();
            this.delete_items_chk = new System.Windows.Forms.CheckBox();
            this.private_items_visable_chk = new System.Windows.Forms.CheckBox();
            this.read_private_items_chk = new System.Windows.Forms.CheckBox();
            this.edit_private_items_chk = new System.Windows.Forms.CheckBox();
            this.administrator_chk = new System.Windows.Forms.CheckBox();
            this.apply_sub_folder_chk = new System.Windows.Forms.CheckBox();
            this.reason_lab = new System.Windows.Forms.Label();
            this.ok_btn = new System.Windows.Forms.Button();
            this.cancel_btn = new System.Windows.Forms.Button();
            this.rights_group.SuspendLayout();
            this.SuspendLayout();
            // 
            // account_lab
            // 
            this.account_lab.AutoSize = true;
            this.account_lab.Location = new System.Drawing.Point(12, 15);
            this.account_lab.Name = "account_lab";
            this.account_lab.TabIndex = 0;
            this.account_lab.Text = "Account:";
            // 
            // account_txt
            // 
            this.account_txt.Location = new System.Drawing.Point(80, 12);
            this.account_txt.Name = "account_txt";
            this.account_txt.Size = new System.Drawing.Size(302, 20);
            this.account_txt.TabIndex = 1;
            // 
            // rights_group
            // 
            this.rights_group.Controls.Add(this.folder_visable_chk);
            this.rights_group.Controls.Add(this.read_items_chk);
            this.rights_group.Controls.Add(this.edit_items_chk);
            this.rights_group.Controls.Add(this.create_items_chk);
            this.rights_group.Controls.Add(this.create_sub_folders_chk);
            this.rights_group.Controls.Add(this.modify_read_status_chk);
            this.rights_group.Controls.Add(this.delete_items_chk);
            this.rights_group.Controls.Add(this.private_items_visable_chk);
            this.rights_group.Controls.Add(this.read_private_items_chk);
            this.rights_group.Controls.Add(this.edit_private_items_chk);
            this.rights_group.Controls.Add(this.administrator_chk);
            this.rights_group.Location = new System.Drawing.Point(12, 42);
            this.rights_group.Name = "rights_group";
            this.rights_group.Size = new System.Drawing.Size(370, 172);
            this.rights_group.TabIndex = 2;
            this.rights_group.TabStop = false;
            this.rights_group.Text = "Permissions";
            // 
            // folder_visable_chk
            // 
            this.folder_visable_chk.AutoSize = true;
            this.folder_visable_chk.Location = new System.Drawing.Point(12, 20);
            this.folder_visable_chk.Name = "folder_visable_chk";
            this.folder_visable_chk.TabIndex = 0;
            this.folder_visable_chk.Text = "Folder visible";
            // 
            // read_items_chk
            // 
            this.read_items_chk.AutoSize = true;
            this.read_items_chk.Location = new System.Drawing.Point(12, 44);
            this.read_items_chk.Name = "read_items_chk";
            this.read_items_chk.TabIndex = 1;
            this.read_items_chk.Text = "Read items";
            // 
            // edit_items_chk
            // 
            this.edit_items_chk.AutoSize = true;
            this.edit_items_chk.Location = new System.Drawing.Point(12, 68);
            this.edit_items_chk.Name = "edit_items_chk";
            this.edit_items_chk.TabIndex = 2;
            this.edit_items_chk.Text = "Edit items";
            // 
            // create_items_chk
            // 
            this.create_items_chk.AutoSize = true;
            this.create_items_chk.Location = new System.Drawing.Point(12, 92);
            this.create_items_chk.Name = "create_items_chk";
            this.create_items_chk.TabIndex = 3;
            this.create_items_chk.Text = "Create items";
            // 
            // create_sub_folders_chk
            // 
            this.create_sub_folders_chk.AutoSize = true;
            this.create_sub_folders_chk.Location = new System.Drawing.Point(12, 116);
            this.create_sub_folders_chk.Name = "create_sub_folders_chk";
            this.create_sub_folders_chk.TabIndex = 4;
            this.create_sub_folders_chk.Text = "Create sub folders";
            // 
            // modify_read_status_chk
            // 
            this.modify_read_status_chk.AutoSize = true;
            this.modify_read_status_chk.Location = new System.Drawing.Point(12, 140);
            this.modify_read_status_chk.Name = "modify_read_status_chk";
            this.modify_read_status_chk.TabIndex = 5;
            this.modify_read_status_chk.Text = "Modify read status";
            // 
            // delete_items_chk
            // 
            this.delete_items_chk.AutoSize = true;
            this.delete_items_chk.Location = new System.Drawing.Point(202, 20);
            this.delete_items_chk.Name = "delete_items_chk";
            this.delete_items_chk.TabIndex = 6;
            this.delete_items_chk.Text = "Delete items";
            // 
            // private_items_visable_chk
            // 
            this.private_items_visable_chk.AutoSize = true;
            this.private_items_visable_chk.Location = new System.Drawing.Point(202, 44);
            this.private_items_visable_chk.Name = "private_items_visable_chk";
            this.private_items_visable_chk.TabIndex = 7;
            this.private_items_visable_chk.Text = "Private items visible";
            // 
            // read_private_items_chk
            // 
            this.read_private_items_chk.AutoSize = true;
            this.read_private_items_chk.Location = new System.Drawing.Point(202, 68);
            this.read_private_items_chk.Name = "read_private_items_chk";
            this.read_private_items_chk.TabIndex = 8;
            this.read_private_items_chk.Text = "Read private items";
            // 
            // edit_private_items_chk
            // 
            this.edit_private_items_chk.AutoSize = true;
            this.edit_private_items_chk.Location = new System.Drawing.Point(202, 92);
            this.edit_private_items_chk.Name = "edit_private_items_chk";
            this.edit_private_items_chk.TabIndex = 9;
            this.edit_private_items_chk.Text = "Edit private items";
            // 
            // administrator_chk
            // 
            this.administrator_chk.AutoSize = true;
            this.administrator_chk.Location = new System.Drawing.Point(202, 116);
            this.administrator_chk.Name = "administrator_chk";
            this.administrator_chk.TabIndex = 10;
            this.administrator_chk.Text = "Administer";
            // 
            // apply_sub_folder_chk
            // 
            this.apply_sub_folder_chk.AutoSize = true;
            this.apply_sub_folder_chk.Location = new System.Drawing.Point(12, 222);
            this.apply_sub_folder_chk.Name = "apply_sub_folder_chk";
            this.apply_sub_folder_chk.TabIndex = 3;
            this.apply_sub_folder_chk.Text = "Apply to sub folders";
            // 
            // reason_lab
            // 
            this.reason_lab.ForeColor = System.Drawing.Color.DarkRed;
            this.reason_lab.Location = new System.Drawing.Point(12, 250);
            this.reason_lab.Name = "reason_lab";
            this.reason_lab.Size = new System.Drawing.Size(370, 20);
            this.reason_lab.TabIndex = 4;
            // 
            // ok_btn
            // 
            this.ok_btn.Location = new System.Drawing.Point(226, 278);
            this.ok_btn.Name = "ok_btn";
            this.ok_btn.Size = new System.Drawing.Size(75, 23);
            this.ok_btn.TabIndex = 5;
            this.ok_btn.Text = "OK";
            // 
            // cancel_btn
            // 
            this.cancel_btn.Location = new System.Drawing.Point(307, 278);
            this.cancel_btn.Name = "cancel_btn";
            this.cancel_btn.Size = new System.Drawing.Size(75, 23);
            this.cancel_btn.TabIndex = 6;
            this.cancel_btn.Text = "Cancel";
            // 
            // AccessDialog
            // 
            this.AcceptButton = this.ok_btn;
            this.CancelButton = this.cancel_btn;
            this.ClientSize = new System.Drawing.Size(394, 313);
            this.Controls.Add(this.account_lab);
            this.Controls.Add(this.account_txt);
            this.Controls.Add(this.rights_group);
            this.Controls.Add(this.apply_sub_folder_chk);
            this.Controls.Add(this.reason_lab);
            this.Controls.Add(this.ok_btn);
            this.Controls.Add(this.cancel_btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccessDialog";
            this.Text = "Access";
            this.rights_group.ResumeLayout(false);
            this.rights_group.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
