using System;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;

namespace jalmeto
{
    /// <summary>
    /// Sink of a selected "Permission Request" mail. Opening that mail shows the access dialog for
    /// its sender in place of Outlook's own window, so the folder's owner can grant the requester
    /// access.
    /// </summary>
    public class outlookitemevents : ADXOutlookItemEvents
    {
        private AddinModule module;

        public outlookitemevents(AddinModule module)
            : base(module)
        {
            this.module = module;
        }

        /// <summary>
        /// Reads the sender with OOM warnings off, turned back on in finally, then cancels
        /// Outlook's window and shows the access dialog centred.
        /// </summary>
        public override void ProcessOpen(ADXCancelEventArgs e)
        {
            string sender;
            module.DisableOOMSecurityWarnings();
            try
            {
                sender = ((_MailItem)this.ItemObj).SenderEmailAddress;
            }
            finally
            {
                module.EnableOOMSecurityWarnings();
            }

            e.Cancel = true;
            AccessDialog accessDialog = new AccessDialog(sender);
            accessDialog.StartPosition = FormStartPosition.CenterScreen;
            accessDialog.Show();
        }
    }
}
