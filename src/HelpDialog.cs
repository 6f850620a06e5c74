/*
 * Explains the rights that the access dialog offers and keeps the user's "Do not show this again"
 * choice in the application settings. The box starts from the saved setting, and every toggle is
 * saved at once, so the choice survives however the dialog is closed.
 */
using System;
using System.Windows.Forms;

namespace jalmeto
{
    /// <summary>
    /// Says what each right in the access dialog means. "Do not show this again" is kept in the
    /// user settings, which the module reads before it shows this dialog.
    /// </summary>
    public class HelpDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label help_lab;
        private System.Windows.Forms.CheckBox dont_show_chk;
        private System.Windows.Forms.Button ok_btn;
        private System.ComponentModel.Container components = null;

        public HelpDialog()
        {
            InitializeComponent();
            // Set before the handler is attached, so loading the saved value does not itself
            // trigger a save.
            this.dont_show_chk.Checked = jalmeto.Properties.Settings.Default.checkbox;
            this.dont_show_chk.CheckedChanged += new EventHandler(dont_show_chk_CheckedChanged);
            this.ok_btn.Click += new EventHandler(ok_btn_Click);
        }

        private void dont_show_chk_CheckedChanged(object sender, EventArgs e)
        {
            jalmeto.Properties.Settings.Default.checkbox = dont_show_chk.Checked;
            jalmeto.Properties.Settings.Default.Save();
        }

        private void ok_btn_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.help_lab = new System.Windows.Forms.Label();
            this.dont_show_chk = new System.Windows.Forms.CheckBox();
            this.ok_btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // help_lab
            // 
            this.help_lab.Location = new System.Drawing.Point(12, 12);
            this.help_lab.Name = "help_lab";
            this.help_lab.Size = new System.Drawing.Size(400, 200);
            this.help_lab.TabIndex = 0;
            this.help_lab.Text = "Each right you tick is given to the account on the folder open in Outlook:\n\n" +
                "Folder visible: the account sees the folder.\n" +
                "Read items, Create items, Edit items, Delete items: what it may do with the folder's items.\n" +
                "Create sub folders: it may add folders below this one.\n" +
                "Modify read status: it may mark mail read or unread (mail folders).\n" +
                "Private items visible, Read private items, Edit private items: the same for items marked private (other folders).\n" +
                "Administer: it may change the folder's permissions.\n\n" +
                "Apply to sub folders gives the same rights on every folder below.";
            // 
            // dont_show_chk
            // 
            this.dont_show_chk.AutoSize = true;
            this.dont_show_chk.Location = new System.Drawing.Point(12, 224);
            this.dont_show_chk.Name = "dont_show_chk";
            this.dont_show_chk.TabIndex = 1;
            this.dont_show_chk.Text = "Do not show this again";
            // 
            // ok_btn
            // 
            this.ok_btn.Location = new System.Drawing.Point(337, 220);
            this.ok_btn.Name = "ok_btn";
            this.ok_btn.Size = new System.Drawing.Size(75, 23);
            this.ok_btn.TabIndex = 2;
            this.ok_btn.Text = "OK";
            // 
            // HelpDialog
            // 
            this.AcceptButton = this.ok_btn;
            this.ClientSize = new System.Drawing.Size(424, 255);
            this.Controls.Add(this.help_lab);
            this.Controls.Add(this.dont_show_chk);
            this.Controls.Add(this.ok_btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpDialog";
            this.Text = "Access rights";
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
