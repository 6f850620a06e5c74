/*
 * Covers the folder sharing dialogs. These are the permission list behind Share, the
 * single-account Access dialog with its help prompt, and the read-only view for a user without the
 * administer right. Opening a permission request item is covered as well. Most tests start from an
 * Inbox whose access list was cleared through MapiUtil, drive the dialog controls, and compare
 * both the on-screen list and the access list stored for the folder. A stored entry holds an
 * account, a rights number and a trailing field, joined by the U+001F unit separator.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using jalmeto;
using OutlookHost;
using Xunit;

namespace Tests
{
    public class SharingTests
    {
        /// <summary>Fills an access dialog and clicks its OK.</summary>
        private static void Grant(Form dialog, string account, string right)
        {
            // A null account leaves the account box as the dialog filled it, as in the edit case,
            // where the selected entry supplies the account.
            if (account != null)
                Outlook.Find<TextBox>(dialog, "account_txt").Text = account;
            // Ticking only adds a right and leaves boxes that are already checked unchanged, which
            // is how an edit accumulates rights.
            Outlook.Find<CheckBox>(dialog, right).Checked = true;
            Outlook.Find<Button>(dialog, "OK").PerformClick();
        }

        /// <summary>
        /// Creates a host and clears the Inbox access list so each test starts with no entries; the
        /// caller owns the host and disposes of it.
        /// </summary>
        private static Outlook WithEmptyInbox()
        {
            Outlook outlook = new Outlook();
            MapiUtil.SetACLList(outlook.StoreID, outlook.Select("Inbox").EntryID, "", 0);
            return outlook;
        }

        [Fact]
        public void ShareListsTheFolderPermissionsAndAddsEditsAndRemovesAnAccount()
        {
            using (Outlook outlook = WithEmptyInbox())
            {
                outlook.Click("Share");
                // Share returns with its dialog still open, and Opened finds it so the list can be
                // inspected between actions.
                PermissionDialog share = Outlook.Opened<PermissionDialog>();
                ListView list = Outlook.Find<ListView>(share, "permission_list");

                Outlook.Answer(() => Outlook.Click(share, "Add..."), d => Grant(d, "bob", "Read items"));
                Assert.Equal(new[] { "bob", "Read items" }, list.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));

                list.Items[0].Selected = true;
                Outlook.Answer(() => Outlook.Click(share, "Edit..."), d => Grant(d, null, "Administer"));
                Assert.Equal("Read items, Administer", list.Items[0].SubItems[1].Text);
                // The edit is written to the folder at once, while the Share dialog is still open.
                Assert.Equal("bob\u001F258\u001F0", outlook.AccessList(outlook.Select("Inbox")));

                list.Items[0].Selected = true;
                Outlook.Click(share, "Remove");
                // Remove deletes the selected row and stores an empty access list.
                Assert.Empty(list.Items);
                Assert.Equal("", outlook.AccessList(outlook.Select("Inbox")));
            }
        }

        [Fact]
        public void AccessGrantsRightsAndShowsTheHelpUntilItIsTickedOff()
        {
            using (Outlook outlook = WithEmptyInbox())
            {
                outlook.Click("Access");
                Grant(Outlook.Opened<AccessDialog>(), "carol", "Folder visible");
                Assert.Equal("carol\u001F1\u001F0", outlook.AccessList(outlook.Select("Inbox")));

                // After the first grant the help dialog appears; ticking its box must stop it from
                // showing on the next Access.
                HelpDialog help = Outlook.Opened<HelpDialog>();
                Outlook.Find<CheckBox>(help, "Do not show this again").Checked = true;
                Outlook.Click(help, "OK");
                outlook.Click("Access");
                Assert.Null(Outlook.Opened<HelpDialog>());
            }
        }

        [Fact]
        public void AccessRefusesAnEmptyAccountAndStaysOpen()
        {
            using (Outlook outlook = WithEmptyInbox())
            {
                outlook.Click("Access");
                AccessDialog access = Outlook.Opened<AccessDialog>();
                // OK with an empty account shows a message and leaves the dialog open with nothing
                // stored.
                Assert.Equal(new[] { "Access: Enter the account to give access to." },
                    Outlook.Answer(() => Outlook.Click(access, "OK"), Outlook.Reply(DialogResult.OK)));
                Assert.True(access.Visible);
                Assert.Equal("", outlook.AccessList(outlook.Select("Inbox")));
            }
        }

        [Fact]
        public void AccessIsReadOnlyWithoutTheAdministerRight()
        {
            using (Outlook outlook = new Outlook())
            {
                // The test runs as the account named in GMSMAPI_USER and gives that account rights
                // 3, which the dialog is expected to treat as lacking the administer right. The
                // variable is cleared in finally so later tests are unaffected.
                Environment.SetEnvironmentVariable("GMSMAPI_USER", "dave");
                try
                {
                    MapiUtil.SetACLList(outlook.StoreID, outlook.Select("Inbox").EntryID, "dave\u001F3\u001F0", 0);
                    outlook.Click("Access");
                    AccessDialog access = Outlook.Opened<AccessDialog>();
                    Assert.False(Outlook.Find<Button>(access, "OK").Enabled);
                    Assert.Equal("You have no right to administer this folder.", Outlook.Find<Label>(access, "reason_lab").Text);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("GMSMAPI_USER", null);
                }
            }
        }

        [Fact]
        public void OpeningAPermissionRequestShowsAccessForItsSender()
        {
            using (Outlook outlook = new Outlook())
            {
                // Selects the first item in the main window's list, which the test expects to be a
                // permission request; Pump lets the selection handlers run before the item is
                // opened.
                Outlook.All<ListView>(outlook.Window).Single().Items[0].Selected = true;
                Outlook.Pump();
                string account = null;
                Outlook.Answer(() => outlook.Window.OpenSelectedItem(), form =>
                {
                    TextBox text = Outlook.Find<TextBox>(form, "account_txt");
                    // A form without an account box leaves account null, so the assert fails
                    // instead of the callback throwing.
                    account = text == null ? null : text.Text;
                    form.Close();
                });
                Assert.Equal("anna@example.org", account);
            }
        }
    }
}
