/*
 * Outlook property page that shows the sync and conflict settings of the current profile and
 * writes them back. On Load it creates an OptionsMapi for the session's profile, reads the stored
 * values and sets the controls, while page_load suppresses change notifications. After that, any
 * user edit calls OnStatusChange so the host knows the page changed. The Apply handler copies the
 * control states into the options object, turns the radio choices into mode numbers and calls
 * Save.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AddinExpress.MSO;

namespace jalmeto {
    /// <summary>
    /// The fixed GUID and ProgId give the page its COM identity for registration and creation;
    /// changing either makes it a different component.
    /// </summary>
    [GuidAttribute("13D4CE80-FB39-49D1-BE16-BFA1E8FEBBEC")]
	[ProgId("jalmeto.options_page")]
    public class options_page : ADXOlPropertyPage {
        private System.Windows.Forms.RadioButton sync_changes_rad;
        private System.Windows.Forms.RadioButton sync_all_rad;
        private System.Windows.Forms.GroupBox syncgroup;
        private System.Windows.Forms.CheckBox sync_startup_chk;
        private System.Windows.Forms.CheckBox sync_folder_chk;
        private System.Windows.Forms.Label minute_lab;
        private System.Windows.Forms.TextBox sync_every_txt;
        private System.Windows.Forms.CheckBox sync_every_chk;
        
        private System.Windows.Forms.GroupBox conflictgroup;
        private System.Windows.Forms.RadioButton mod_date_rad;
        private System.Windows.Forms.RadioButton duplicate_rad;
        private System.Windows.Forms.RadioButton other_copy_rad;
        private System.Windows.Forms.RadioButton my_copy_rad;

        /// <summary>
        /// Created on the first Load and reused afterwards; Apply reads it, so Apply depends on
        /// Load having run.
        /// </summary>
        private OptionsMapi options;
        /// <summary>
        /// Taken from the add-in module on the first Load.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Application application;

        private System.Windows.Forms.CheckBox show_progress_chk;

        // Variables section
        private bool page_load;
        // End of variables section

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Builds the controls first, because the handlers below attach to fields that
        /// InitializeComponent creates; subscribing before that would dereference null controls.
        /// </summary>
        public options_page()
            : base() {
            Utils.LogMessage("21013 Options Page Initialize Component");
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // The base page raises Apply; this handler saves the settings.
            base.Apply += new EventHandler(options_page_Apply);
            this.sync_changes_rad.CheckedChanged += new System.EventHandler(this.sync_changes_rad_CheckedChanged);
            this.sync_all_rad.CheckedChanged += new System.EventHandler(this.sync_all_rad_CheckedChanged);
            this.sync_startup_chk.CheckedChanged += new System.EventHandler(this.sync_startup_chk_CheckedChanged);
            this.sync_folder_chk.CheckedChanged += new System.EventHandler(this.sync_folder_chk_CheckedChanged);
            this.sync_every_chk.CheckedChanged += new System.EventHandler(this.sync_every_chk_CheckedChanged);

            this.mod_date_rad.CheckedChanged += new System.EventHandler(this.mod_date_rad_CheckedChanged);
            this.duplicate_rad.CheckedChanged += new System.EventHandler(this.duplicate_rad_CheckedChanged);
            this.other_copy_rad.CheckedChanged += new System.EventHandler(this.other_copy_rad_CheckedChanged);
            this.my_copy_rad.CheckedChanged += new System.EventHandler(this.my_copy_rad_CheckedChanged);

            this.sync_every_txt.TextChanged += new System.EventHandler(this.sync_every_txt_TextChanged);
            this.show_progress_chk.CheckedChanged += new System.EventHandler(this.show_progress_chk_CheckedChanged);

            // Settings are read when the page loads, not at construction.
            this.Load += new EventHandler(options_page_Load);
        }

        // Event handlers section
        private void options_page_Load(object sender, EventArgs e)
        {
            // Set first because setting Checked and Text below fires the change handlers, which
            // must not report a user edit to the host; it is cleared at the end.
            page_load = true;

            Utils.LogMessage("21014 Options Page Load");
            if (application == null)
            {
                // The cast to the add-in's own module type is what exposes OutlookApp.
                application = ((AddinModule)ADXAddinModule.CurrentInstance).OutlookApp as Microsoft.Office.Interop.Outlook.Application;
            }

            if (options == null) 
            {
                // Bound to the profile active in this session; later loads reuse the same object.
                options = new OptionsMapi(application.Session.CurrentProfileName);
            }

            // Runs on every Load, so reopening the page rereads the stored values.
            options.Initialize();

            sync_startup_chk.Checked = options.sync_on_startup;
            sync_folder_chk.Checked  = options.sync_on_select;
            sync_every_chk.Checked   = options.sync_background;
            sync_every_txt.Text      = options.sync_freq;
            show_progress_chk.Checked = options.show_progress;

            // Unknown mode numbers display as sync only changes; for example, a stored 5 checks
            // sync_changes_rad, and Apply would then save 0.
            switch (options.sync_mode)
            {
                case 0: //Sync only changes
                    sync_changes_rad.Checked = true;
                    break;
                case 1: // Sync all
                    sync_all_rad.Checked = true;
                    break;
                default:
                    sync_changes_rad.Checked = true;
                    break;
            }

            // Same fallback: values outside 0 to 3 check duplicate_rad and would be saved back as
            // 0.
            switch (options.conflict_mode)
            {
                case 0: //Duplicate changes
                    duplicate_rad.Checked = true;
                    break;
                case 1: // Use latest recording
                    mod_date_rad.Checked = true;
                    break;
                case 2: // Keep my copy
                    my_copy_rad.Checked = true;
                    break;
                case 3: // Keep othe copy
                    other_copy_rad.Checked = true;
                    break;
                default:
                    duplicate_rad.Checked = true;
                    break;
            }

            // From here on every control change counts as a user edit.
            page_load = false;
        }

        /// <summary>
        /// Each change handler below works the same way: it stays silent while Load fills the
        /// controls and otherwise tells the host the page changed.
        /// </summary>
        private void show_progress_chk_CheckedChanged(object sender, EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }

        /// <summary>
        /// Fires on every keystroke, so the status changes even if the text ends up as it was.
        /// </summary>
        private void sync_every_txt_TextChanged(object sender, EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }

        /// <summary>
        /// Switching radio buttons raises CheckedChanged on both the old and the new button, so one
        /// choice calls OnStatusChange twice.
        /// </summary>
        private void my_copy_rad_CheckedChanged(object sender, EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }

        private void other_copy_rad_CheckedChanged(object sender, EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }

        private void duplicate_rad_CheckedChanged(object sender, EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }

        private void mod_date_rad_CheckedChanged(object sender, EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }

        private void sync_all_rad_CheckedChanged(object sender, EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }

        private void sync_changes_rad_CheckedChanged(object sender, EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }

        private void sync_every_chk_CheckedChanged(object sender, EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }

        private void sync_folder_chk_CheckedChanged(object sender, System.EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }

        private void sync_startup_chk_CheckedChanged(object sender, System.EventArgs e)
        {
            if(!page_load) base.OnStatusChange();
        }                                            
        // End of event handlers section

        // Addin Express Property page code

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(options_page));
            this.sync_changes_rad = new System.Windows.Forms.RadioButton();
            this.sync_all_rad = new System.Windows.Forms.RadioButton();
            this.syncgroup = new System.Windows.Forms.GroupBox();
            this.show_progress_chk = new System.Windows.Forms.CheckBox();
            this.minute_lab = new System.Windows.Forms.Label();
            this.sync_every_txt = new System.Windows.Forms.TextBox();
            this.sync_every_chk = new System.Windows.Forms.CheckBox();
            this.sync_startup_chk = new System.Windows.Forms.CheckBox();
            this.sync_folder_chk = new System.Windows.Forms.CheckBox();
            this.conflictgroup = new System.Windows.Forms.GroupBox();
            this.other_copy_rad = new System.Windows.Forms.RadioButton();
            this.my_copy_rad = new System.Windows.Forms.RadioButton();
            this.mod_date_rad = new System.Windows.Forms.RadioButton();
            this.duplicate_rad = new System.Windows.Forms.RadioButton();
            this.syncgroup.SuspendLayout();
            this.conflictgroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // sync_changes_rad
            // 
            resources.ApplyResources(this.sync_changes_rad, "sync_changes_rad");
            this.sync_changes_rad.Name = "sync_changes_rad";
            this.sync_changes_rad.TabStop = true;
            this.sync_changes_rad.UseVisualStyleBackColor = true;
            // 
            // sync_all_rad
            // 
            resources.ApplyResources(this.sync_all_rad, "sync_all_rad");
            this.sync_all_rad.Name = "sync_all_rad";
            this.sync_all_rad.TabStop = true;
            this.sync_all_rad.UseVisualStyleBackColor = true;
            // 
            // syncgroup
            // 
            resources.ApplyResources(this.syncgroup, "syncgroup");
            this.syncgroup.Controls.Add(this.show_progress_chk);
            this.syncgroup.Controls.Add(this.minute_lab);
            this.syncgroup.Controls.Add(this.sync_every_txt);
            this.syncgroup.Controls.Add(this.sync_every_chk);
            this.syncgroup.Controls.Add(this.sync_startup_chk);
            this.syncgroup.Controls.Add(this.sync_folder_chk);
            this.syncgroup.Controls.Add(this.sync_all_rad);
            this.syncgroup.Controls.Add(this.sync_changes_rad);
            this.syncgroup.Name = "syncgroup";
            this.syncgroup.TabStop = false;
            // 
            // show_progress_chk
            // 
            resources.ApplyResources(this.show_progress_chk, "show_progress_chk");
            this.show_progress_chk.Name = "show_progress_chk";
            this.show_progress_chk.UseVisualStyleBackColor = true;
            // 
            // minute_lab
            // 
            resources.ApplyResources(this.minute_lab, "minute_lab");
            this.minute_lab.Name = "minute_lab";
            // 
            // sync_every_txt
            // 
            resources.ApplyResources(this.sync_every_txt, "sync_every_txt");
            this.sync_every_txt.Name = "sync_every_txt";
            // 
            // sync_every_chk
            // 
            resources.ApplyResources(this.sync_every_chk, "sync_every_chk");
            this.sync_every_chk.Name = "sync_every_chk";
            this.sync_every_chk.UseVisualStyleBackColor = true;
            // 
            // sync_startup_chk
            // 
            resources.ApplyResources(this.sync_startup_chk, "sync_startup_chk");
            this.sync_startup_chk.Name = "sync_startup_chk";
            this.sync_startup_chk.UseVisualStyleBackColor = true;
            // 
            // sync_folder_chk
            // 
            resources.ApplyResources(this.sync_folder_chk, "sync_folder_chk");
            this.sync_folder_chk.Name = "sync_folder_chk";
            this.sync_folder_chk.UseVisualStyleBackColor = true;
            // 
            // conflictgroup
            // 
            resources.ApplyResources(this.conflictgroup, "conflictgroup");
            this.conflictgroup.Controls.Add(this.other_copy_rad);
            this.conflictgroup.Controls.Add(this.my_copy_rad);
            this.conflictgroup.Controls.Add(this.mod_date_rad);
            this.conflictgroup.Controls.Add(this.duplicate_rad);
            this.conflictgroup.Name = "conflictgroup";
            this.conflictgroup.TabStop = false;
            // 
            // other_copy_rad
            // 
            resources.ApplyResources(this.other_copy_rad, "other_copy_rad");
            this.other_copy_rad.Name = "other_copy_rad";
            this.other_copy_rad.TabStop = true;
            this.other_copy_rad.UseVisualStyleBackColor = true;
            // 
            // my_copy_rad
            // 
            resources.ApplyResources(this.my_copy_rad, "my_copy_rad");
            this.my_copy_rad.Name = "my_copy_rad";
            this.my_copy_rad.TabStop = true;
            this.my_copy_rad.UseVisualStyleBackColor = true;
            // 
            // mod_date_rad
            // 
            resources.ApplyResources(this.mod_date_rad, "mod_date_rad");
            this.mod_date_rad.Name = "mod_date_rad";
            this.mod_date_rad.TabStop = true;
            this.mod_date_rad.UseVisualStyleBackColor = true;
            // 
            // duplicate_rad
            // 
            resources.ApplyResources(this.duplicate_rad, "duplicate_rad");
            this.duplicate_rad.Name = "duplicate_rad";
            this.duplicate_rad.TabStop = true;
            this.duplicate_rad.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            
            this.Controls.Add(this.conflictgroup);
            this.Controls.Add(this.syncgroup);
            this.Name = "options_page";
            this.syncgroup.ResumeLayout(false);
            this.syncgroup.PerformLayout();
            this.conflictgroup.ResumeLayout(false);
            this.conflictgroup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The container is disposed only on an explicit dispose and only if it exists.
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Copies every control into options whether or not it changed, then saves once at the end.
        /// </summary>
        private void options_page_Apply(object sender, EventArgs e)
        {
            options.sync_on_startup = sync_startup_chk.Checked;
            options.sync_on_select = sync_folder_chk.Checked;
            options.sync_background = sync_every_chk.Checked;
            // The text is stored unchecked, so empty or non-numeric input is saved as is.
            options.sync_freq = sync_every_txt.Text;
            options.show_progress = show_progress_chk.Checked;

            // The final else keeps 0 as the fallback when neither sync radio is checked.
            if (sync_changes_rad.Checked)
            {
                options.sync_mode = 0;
            }
            else if (sync_all_rad.Checked)
            {
                options.sync_mode = 1;
            }
            else
            {
                options.sync_mode = 0; 
            }

            // The order matches the Load switch: duplicate is 0, latest modification 1, my copy 2
            // and other copy 3; no selection falls back to 0.
            if (duplicate_rad.Checked)
            {
                options.conflict_mode = 0;
            }
            else if(mod_date_rad.Checked)
            {
                options.conflict_mode = 1;
            }
            else if (my_copy_rad.Checked)
            {
                options.conflict_mode = 2;
            }
            else if (other_copy_rad.Checked)
            {
                options.conflict_mode = 3;
            }
            else
            {
                options.conflict_mode = 0;
            }

            // Writes all the settings to the profile in one pass.
            options.Save();               
        }
    }
}
