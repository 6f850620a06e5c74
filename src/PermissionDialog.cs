/*
 * Lists every account in the folder's access list with its rights, and lets an administrator of a
 * synchronised folder add, edit or remove entries. After each change ReadList reads the folder
 * afresh. Add and Edit open the access dialog modally, and that dialog saves on its own. Remove
 * edits this dialog's copy of the list and saves it directly. The buttons follow the same Refusal
 * check as the access dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace jalmeto
{
    /// <summary>
    /// The access list of the folder open in the active explorer: each account with its rights.
    /// Add and Edit go through the access dialog, Remove saves the list at once; the list is read
    /// again after each.
    /// </summary>
    public class PermissionDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ListView permission_list;
        private System.Windows.Forms.ColumnHeader account_col;
        private System.Windows.Forms.ColumnHeader rights_col;
        private System.Windows.Forms.Label reason_lab;
        private System.Windows.Forms.Button add_btn;
        private System.Windows.Forms.Button edit_btn;
        private System.Windows.Forms.Button remove_btn;
        private System.Windows.Forms.Button close_btn;

        /// <summary>
        /// Replaced by every ReadList, so Remove always works on the list read after the last
        /// change.
        /// </summary>
        private FolderMapi folderMapi;
        private System.ComponentModel.Container components = null;

        public PermissionDialog()
        {
            InitializeComponent();
            this.Load += new EventHandler(PermissionDialog_Load);
            this.add_btn.Click += new EventHandler(add_btn_Click);
            this.edit_btn.Click += new EventHandler(edit_btn_Click);
            this.remove_btn.Click += new EventHandler(remove_btn_Click);
            this.close_btn.Click += new EventHandler(close_btn_Click);
        }

        private void PermissionDialog_Load(object sender, EventArgs e)
        {
            ReadList();
        }

        /// <summary>
        /// Reads the folder's list and rights again and shows them.
        /// </summary>
        private void ReadList()
        {
            // A new folder object each time, so whatever the access dialog saved is shown. The
            // folder is the one active now, not the one active when this dialog opened.
            folderMapi = AccessDialog.CurrentFolder();
            permission_list.Items.Clear();
            foreach (Access access in folderMapi.access_list)
            {
                permission_list.Items.Add(new ListViewItem(new string[] { access.account, Rights(access) }));
            }

            reason_lab.Text = AccessDialog.Refusal(folderMapi);
            // A null from Refusal reads back as an empty label text, which enables the three
            // buttons.
            bool allowed = reason_lab.Text.Length == 0;
            add_btn.Enabled = allowed;
            edit_btn.Enabled = allowed;
            remove_btn.Enabled = allowed;
        }

        private static string Rights(Access access)
        {
            List<string> rights = new List<string>();
            if (access.folder_visable) rights.Add("Folder visible");
            if (access.read_items) rights.Add("Read items");
            if (access.edit_items) rights.Add("Edit items");
            if (access.create_items) rights.Add("Create items");
            if (access.create_sub_folders) rights.Add("Create sub folders");
            if (access.modify_read_status) rights.Add("Modify read status");
            if (access.delete_items) rights.Add("Delete items");
            if (access.private_items_visable) rights.Add("Private items visible");
            if (access.read_private_items) rights.Add("Read private items");
            if (access.edit_private_items) rights.Add("Edit private items");
            if (access.administrator) rights.Add("Administer");
            // Rights appear in a fixed order, joined by commas. For example, read items and
            // administer give "Read items, Administer", and an entry with no rights shows an empty
            // cell.
            return string.Join(", ", rights.ToArray());
        }

        private string SelectedAccount()
        {
            // MultiSelect is off, so the count is 0 or 1; the item's Text is its first column, the
            // account.
            return permission_list.SelectedItems.Count == 1 ? permission_list.SelectedItems[0].Text : null;
        }

        private void ShowAccessDialog(string account)
        {
            AccessDialog accessDialog = new AccessDialog(account);
            accessDialog.StartPosition = FormStartPosition.CenterParent;
            accessDialog.ShowDialog(this);
            // Runs after the modal dialog closes, whether by OK or Cancel, so the list shows any
            // save it made.
            ReadList();
        }

        private void add_btn_Click(object sender, EventArgs e)
        {
            // An empty account leaves the access dialog's box blank for the user to type in.
            ShowAccessDialog("");
        }

        private void edit_btn_Click(object sender, EventArgs e)
        {
            if (SelectedAccount() != null) ShowAccessDialog(SelectedAccount());
        }

        private void remove_btn_Click(object sender, EventArgs e)
        {
            string account = SelectedAccount();
            if (account == null) return;
            // Removes every entry with that exact account, duplicates included, with no
            // confirmation, and saves at once.
            folderMapi.access_list.RemoveAll(a => a.account == account);
            folderMapi.Save();
            ReadList();
        }

        private void close_btn_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.permission_list = new System.Windows.Forms.ListView();
            this.account_col = new System.Windows.Forms.ColumnHeader();
            this.rights_col = new System.Windows.Forms.ColumnHeader();
            this.reason_lab = new System.Windows.Forms.Label();
            this.add_btn = new System.Windows.Forms.Button();
            this.edit_btn = new System.Windows.Forms.Button();
            this.remove_btn = new System.Windows.Forms.Button();
            this.close_btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // permission_list
            // 
            this.permission_list.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.account_col,
            this.rights_col});
            this.permission_list.FullRowSelect = true;
            this.permission_list.HideSelection = false;
            this.permission_list.Location = new System.Drawing.Point(12, 12);
            this.permission_list.MultiSelect = false;
            this.permission_list.Name = "permission_list";
            this.permission_list.Size = new System.Drawing.Size(460, 200);
            this.permission_list.TabIndex = 0;
            this.permission_list.View = System.Windows.Forms.View.Details;
            // 
            // account_col
            // 
            this.account_col.Text = "Account";
            this.account_col.Width = 140;
            // 
            // rights_col
            // 
            this.rights_col.Text = "Rights";
            this.rights_col.Width = 300;
            // 
            // reason_lab
            // 
            this.reason_lab.ForeColor = System.Drawing.Color.DarkRed;
            this.reason_lab.Location = new System.Drawing.Point(12, 218);
            this.reason_lab.Name = "reason_lab";
            this.reason_lab.Size = new System.Drawing.Size(460, 20);
            this.reason_lab.TabIndex = 1;
            // 
            // add_btn
            // 
            this.add_btn.Location = new System.Drawing.Point(12, 244);
            this.add_btn.Name = "add_btn";
            this.add_btn.Size = new System.Drawing.Size(75, 23);
            this.add_btn.TabIndex = 2;
            this.add_btn.Text = "Add...";
            // 
            // edit_btn
            // 
            this.edit_btn.Location = new System.Drawing.Point(93, 244);
            this.edit_btn.Name = "edit_btn";
            this.edit_btn.Size = new System.Drawing.Size(75, 23);
            this.edit_btn.TabIndex = 3;
            this.edit_btn.Text = "Edit...";
            // 
            // remove_btn
            // 
            this.remove_btn.Location = new System.Drawing.Point(174, 244);
            this.remove_btn.Name = "remove_btn";
            this.remove_btn.Size = new System.Drawing.Size(75, 23);
            this.remove_btn.TabIndex = 4;
            this.remove_btn.Text = "Remove";
            // 
            // close_btn
            // 
            this.close_btn.Location = new System.Drawing.Point(397, 244);
            this.close_btn.Name = "close_btn";
            this.close_btn.Size = new System.Drawing.Size(75, 23);
            this.close_btn.TabIndex = 5;
            this.close_btn.Text = "Close";
            // 
            // PermissionDialog
            // 
            this.CancelButton = this.close_btn;
            this.ClientSize = new System.Drawing.Size(484, 279);
            this.Controls.Add(this.permission_list);
            this.Controls.Add(this.reason_lab);
            this.Controls.Add(this.add_btn);
            this.Controls.Add(this.edit_btn);
            this.Controls.Add(this.remove_btn);
            this.Controls.Add(this.close_btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PermissionDialog";
            this.Text = "Share";
            this.ResumeLayout(false);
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
