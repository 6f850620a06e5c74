/*
 * Drives the options and folder-properties dialogs of the add-in through the test host and checks
 * what they save. Each test opens a dialog with Outlook.Answer, which runs the click and hands the
 * modal form to a callback. The callback sets or reads controls by caption or name and then closes
 * the form. A second open of the same dialog reads the values back, so a test passes only if they
 * outlived the form. The tests also check the stored profile conflict mode and the folder
 * properties directly.
 */
using System.Windows.Forms;
using jalmeto;
using OutlookHost;
using Xunit;

namespace Tests
{
    public class PageTests
    {
        /// <summary>
        /// Named property tags read back from a folder after its properties dialog is applied; the
        /// tests only compare the stored values and never parse these strings.
        /// </summary>
        private const string SyncCompleteMessage = "http://schemas.microsoft.com/mapi/id/{3968CEF3-F4AA-5C4F-AB28-0A10AA64D9F6}/810D0003";
        private const string SyncSendReceive = "http://schemas.microsoft.com/mapi/id/{3968CEF3-F4AA-5C4F-AB28-0A10AA64D9F6}/810E0003";

        [Fact]
        public void OptionsApplySavesTheProfileOptionsThatAReopenShows()
        {
            using (Outlook outlook = new Outlook())
            {
                // Both flags start opposite to the expected outcome, so a callback that never runs
                // fails the asserts below instead of passing by default.
                bool applyWasEnabled = false, applyIsEnabled = true;
                Outlook.Answer(() => outlook.Click("Options..."), dialog =>
                {
                    Outlook.Find<RadioButton>(dialog, "Keep my copy").Checked = true;
                    Outlook.Find<TextBox>(dialog, "sync_every_txt").Text = "25";
                    Button apply = Outlook.Find<Button>(dialog, "Apply");
                    // Apply must be enabled after the edits and disabled once it has saved them,
                    // which shows the dialog tracks unsaved changes.
                    applyWasEnabled = apply.Enabled;
                    apply.PerformClick();
                    applyIsEnabled = apply.Enabled;
                    // Cancel after Apply closes the form without undoing the applied values; the
                    // reopen below depends on that.
                    Outlook.Find<Button>(dialog, "Cancel").PerformClick();
                });
                Assert.True(applyWasEnabled);
                Assert.False(applyIsEnabled);

                bool myCopy = false;
                string every = null;
                Outlook.Answer(() => outlook.Click("Options..."), dialog =>
                {
                    myCopy = Outlook.Find<RadioButton>(dialog, "Keep my copy").Checked;
                    every = Outlook.Find<TextBox>(dialog, "sync_every_txt").Text;
                    Outlook.Find<Button>(dialog, "Cancel").PerformClick();
                });
                Assert.True(myCopy);
                Assert.Equal("25", every);
                // Choosing the keep-my-copy option is expected to store conflict mode 2 for the
                // profile.
                Assert.Equal(2, MapiUtil.GetConflictMode("Outlook"));
            }
        }

        [Fact]
        public void FolderPropertiesApplySavesTheFolderSyncSettings()
        {
            using (Outlook outlook = new Outlook())
            {
                HostFolder inbox = outlook.Select("Inbox");
                Outlook.Answer(() => outlook.Click("Folder Properties..."), dialog =>
                {
                    Outlook.Find<RadioButton>(dialog, "Download complete messages").Checked = true;
                    Outlook.Find<CheckBox>(dialog, "send_recv_chk").Checked = false;
                    Outlook.Find<Button>(dialog, "OK").PerformClick();
                });
                // OK writes the complete-messages choice as 2 and the cleared send/receive box as
                // 0 on the selected folder.
                Assert.Equal(2, inbox.GetProperty(SyncCompleteMessage));
                Assert.Equal(0, inbox.GetProperty(SyncSendReceive));

                bool complete = false, sendReceive = true;
                Outlook.Answer(() => outlook.Click("Folder Properties..."), dialog =>
                {
                    complete = Outlook.Find<RadioButton>(dialog, "Download complete messages").Checked;
                    sendReceive = Outlook.Find<CheckBox>(dialog, "send_recv_chk").Checked;
                    Outlook.Find<Button>(dialog, "Cancel").PerformClick();
                });
                Assert.True(complete);
                Assert.False(sendReceive);
            }
        }

        [Fact]
        public void FolderPropertiesOfTheCalendarApplyWithoutSyncProperties()
        {
            using (Outlook outlook = new Outlook())
            {
                HostFolder calendar = outlook.Select("Calendar");
                // Only log text written after this offset is searched, so entries from startup
                // cannot satisfy the assertion.
                int from = Outlook.Log().Length;
                Outlook.Answer(() => outlook.Click("Folder Properties..."), dialog => Outlook.Find<Button>(dialog, "OK").PerformClick());
                Assert.Contains("SetACLList " + outlook.StoreID + " " + calendar.EntryID, Outlook.Log().Substring(from));
                // The calendar dialog still saves its access list but leaves both sync properties
                // unset, so they read back null.
                Assert.Null(calendar.GetProperty(SyncCompleteMessage));
                Assert.Null(calendar.GetProperty(SyncSendReceive));
            }
        }
    }
}
