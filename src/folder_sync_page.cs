/*
 * Property page that shows and edits two synchronization settings for the add-in's current Outlook
 * folder: whole messages versus headers only, and a send/receive flag. Load creates a FolderMapi
 * once, points it at the add-in module's Folder, initializes it and copies its values into the
 * controls. Control changes only report a change through OnStatusChange. Apply writes the control
 * state back and calls Save, so it needs Load to have run first.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using System.ComponentModel;
using System.Drawing;

namespace jalmeto
{
	[Guid("B97804F9-D798-44A0-B094-4DA0887558A7")]
	[ProgId("jalmeto.folder_sync_page")]
	public class folder_sync_page: ADXOlPropertyPage
	{
		private System.Windows.Forms.GroupBox sync_group;
		private System.Windows.Forms.CheckBox send_recv_chk;
		private System.Windows.Forms.RadioButton complete_message_rad;
		private System.Windows.Forms.RadioButton headers_only_rad;
		/// <summary>
		/// Created on the first Load and reused afterwards; Apply uses it without a null check.
		/// </summary>
		private FolderMapi folderMapi;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Handlers are attached after InitializeComponent because the controls do not exist until
		/// it has run.
		/// </summary>
		public folder_sync_page()
		{
			Utils.LogMessage("21016 Synchronization Page Initialize Component");
			InitializeComponent();
			this.Load += new System.EventHandler(folder_sync_page_Load);
			this.Apply += new System.EventHandler(this.folder_sync_page_Apply);
			this.send_recv_chk.CheckedChanged += new System.EventHandler(this.send_recv_chk_CheckedChanged);
			this.complete_message_rad.CheckedChanged += new System.EventHandler(this.complete_message_rad_CheckedChanged);
			this.headers_only_rad.CheckedChanged += new System.EventHandler(this.headers_only_rad_CheckedChanged);
		}
		
		/// <summary>
		/// Like the other two change handlers, it only reports a change; nothing is stored until
		/// Apply.
		/// </summary>
		private void headers_only_rad_CheckedChanged(object sender, System.EventArgs e)
		{
			OnStatusChange();
		}
			
		private void complete_message_rad_CheckedChanged(object sender, System.EventArgs e)
		{
			OnStatusChange();
		}
		
		private void send_recv_chk_CheckedChanged(object sender, System.EventArgs e)
		{
			OnStatusChange();
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(folder_sync_page));
			this.sync_group = new System.Windows.Forms.GroupBox();
			this.complete_message_rad = new System.Windows.Forms.RadioButton();
			this.headers_only_rad = new System.Windows.Forms.RadioButton();
			this.send_recv_chk = new System.Windows.Forms.CheckBox();
			this.sync_group.SuspendLayout();
			this.SuspendLayout();
			// 
			// sync_group
			// 
			resources.ApplyResources(this.sync_group, "sync_group");
			this.sync_group.Controls.Add(this.complete_message_rad);
			this.sync_group.Controls.Add(this.headers_only_rad);
			this.sync_group.Controls.Add(this.send_recv_chk);
			this.sync_group.Name = "sync_group";
			this.sync_group.TabStop = false;
			// 
			// complete_message_rad
			// 
			resources.ApplyResources(this.complete_message_rad, "complete_message_rad");
			this.complete_message_rad.Name = "complete_message_rad";
			this.complete_message_rad.TabStop = true;
			this.complete_message_rad.UseVisualStyleBackColor = true;
			// 
			// headers_only_rad
			// 
			resources.ApplyResources(this.headers_only_rad, "headers_only_rad");
			this.headers_only_rad.Name = "headers_only_rad";
			this.headers_only_rad.TabStop = true;
			this.headers_only_rad.UseVisualStyleBackColor = true;
			// 
			// send_recv_chk
			// 
			resources.ApplyResources(this.send_recv_chk, "send_recv_chk");
			this.send_recv_chk.Name = "send_recv_chk";
			this.send_recv_chk.UseVisualStyleBackColor = true;
			// 
			// folder_sync_page
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.sync_group);
			this.Name = "folder_sync_page";
			this.sync_group.ResumeLayout(false);
			this.sync_group.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		void folder_sync_page_Load(object sender, EventArgs e)
		{
			Utils.LogMessage("21017 Folder Page Load");
			if(folderMapi == null)
				folderMapi = new FolderMapi();
			// The folder is read again on every Load, so the page reflects whatever Folder the
			// module holds at that moment.
			folderMapi.Folder = ((AddinModule)ADXAddinModule.CurrentInstance).Folder;
			folderMapi.Initialize();
			// Only a value of 2 selects complete messages; 1, 0 or any other value shows headers
			// only.
			if(folderMapi.complete_message == 2)
				complete_message_rad.Checked = true;
			else
				headers_only_rad.Checked = true;
			send_recv_chk.Checked = folderMapi.sync_send_recv;
		}

		void folder_sync_page_Apply(object sender, EventArgs e)
		{
			// This is the reverse of the Load mapping, so a stored value such as 0 becomes 1 once
			// the page is applied.
			if(complete_message_rad.Checked)
				folderMapi.complete_message = 2;
			else
				folderMapi.complete_message = 1;		
			folderMapi.sync_send_recv = send_recv_chk.Checked;
			folderMapi.Save();
		}
	}
}
