/*
 * Exercises the add-in module inside the test host: ribbon buttons, the polling timer, the update
 * installer, folder switching, shutdown and file logging. Most tests note the current length of
 * the shared host log and perform an action. They then compare only the lines appended since that
 * offset against the expected calls into the sync engine. Update tests start a local FTP server
 * process before the host, so the installer has something to reach, and dispose of it after the
 * host. File state such as an offline marker, update copies or the log file is prepared on disk
 * around the host's lifetime.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using jalmeto;
using OutlookHost;
using Xunit;

namespace Tests
{
    public class RibbonTests
    {
        /// <summary>
        /// Returns the non-empty log lines written after the offset and drops OnFolderSelect
        /// entries, because folder selection can log at any moment and would break exact
        /// comparisons. For example, appended text "SyncMail\nOnFolderSelect x\n" yields just
        /// ["SyncMail"].
        /// </summary>
        private static string[] LogSince(int from)
        {
            return Outlook.Log().Substring(from).Split('\n').Where(l => l.Length > 0 && !l.StartsWith("OnFolderSelect")).ToArray();
        }

        [Fact]
        public void LogonKeepsTheSessionAndStartsTheOfflineEngine()
        {
            using (Outlook outlook = new Outlook())
            {
                // Logon must keep the host's session object itself as the module's namespace,
                // checked by reference.
                Assert.Same(outlook.App.Session, outlook.Module.oNS);
                Assert.Contains("InitializeOffline " + outlook.StoreID, Outlook.Log());
                Assert.True(outlook.Module.IsIMAPOnLine());
                Assert.True(outlook.Module.IsCollabOnLine());
            }
        }

        [Fact]
        public void PollingEnablesTheSyncButtonsToMatchTheOnlineState()
        {
            // While this marker file exists under the host state folder, the engine is expected to
            // report offline. Deleting it in finally keeps later tests online even if the first
            // wait fails.
            string offline = Path.Combine(Outlook.State, "offline");
            using (Outlook outlook = new Outlook())
            {
                Button[] sync = new[] { "Sync Mail", "Sync Collaboration", "Sync Address Book" }.Select(b => Outlook.Find<Button>(outlook.Window, b)).ToArray();
                File.WriteAllText(offline, "");
                try
                {
                    // Polling is timer-driven, so the test waits up to 25 seconds rather than
                    // checking once.
                    Assert.True(Outlook.Wait(() => sync.All(b => !b.Enabled), 25000));
                }
                finally
                {
                    File.Delete(offline);
                }
                Assert.True(Outlook.Wait(() => sync.All(b => b.Enabled), 25000));
            }
        }

        /// <summary>
        /// Each row names a button and the expected log lines joined by '|', with {0} filled by the
        /// store id. Sync All therefore expects three lines: SyncMail, SyncCollaboration, and
        /// SyncAB followed by the store id.
        /// </summary>
        [Theory]
        [InlineData("Sync All", "SyncMail|SyncCollaboration|SyncAB {0}")]
        [InlineData("Sync Mail", "SyncMail")]
        [InlineData("Sync Collaboration", "SyncCollaboration")]
        [InlineData("Sync Address Book", "SyncAB {0}")]
        [InlineData("Settings", "AdvSettings {0}")]
        [InlineData("Shared Folders", "GetDelegateAccounts {0}")]
        [InlineData("Log Errors", "ErrorLog {0}")]
        [InlineData("About", "AboutDialog")]
        public void EachButtonCallsTheSyncEngine(string button, string calls)
        {
            using (Outlook outlook = new Outlook())
            {
                int from = Outlook.Log().Length;
                outlook.Click(button);
                // Exact array equality means the click must log these calls and nothing else,
                // apart from the folder-select lines that LogSince filters out.
                Assert.Equal(string.Format(calls, outlook.StoreID).Split('|'), LogSince(from));
            }
        }

        /// <summary>An FTP server on loopback that serves the folder with the user and password of
        /// config.txt, or another password.</summary>
        private sealed class FtpServer : IDisposable
        {
            /// <summary>
            /// The FTP server child process, which Dispose kills.
            /// </summary>
            private readonly Process server;

            public FtpServer(string folder, string password)
            {
                server = Process.Start("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p 2121 -u updates -P " + password + " -d " + folder);
                // Blocks until a TCP connect to the port succeeds, so the host never queries a
                // server that is still starting; a SocketException means it is not listening yet.
                Assert.True(Outlook.Wait(() =>
                {
                    try { new TcpClient("127.0.0.1", 2121).Close(); return true; }
                    catch (SocketException) { return false; }
                }));
            }

            public void Dispose()
            {
                server.Kill();
                // Waiting for exit frees port 2121 before the next test starts a server.
                server.WaitForExit();
            }
        }

        [Fact]
        public void InstallUpdatesComparesTheServedFilesWithTheLocalCopiesAndUpgradesAtClose()
        {
            string served = Path.Combine(Outlook.State, "served");
            string updates = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GALDALOR", "MAPI", "Updates");
            Directory.CreateDirectory(served);
            Directory.CreateDirectory(updates);
            File.WriteAllText(Path.Combine(served, "client.msi"), "new");
            string copy = Path.Combine(updates, "client.msi");
            File.WriteAllText(copy, "old");
            // A local copy dated a day ahead counts as newer than the served file, so the first
            // check reports it as current.
            File.SetLastWriteTime(copy, DateTime.Now.AddDays(1));
            using (new FtpServer(served, "updates"))
            using (Outlook outlook = new Outlook())
            {
                Assert.Equal(new[] { ": You already have the latest version of client.msi" },
                    Outlook.Answer(() => outlook.Click("Install Updates"), Outlook.Reply(DialogResult.OK)));

                // Backdating the copy makes the served file newer, so the second check offers the
                // update; answering Yes defers installation to shutdown.
                File.SetLastWriteTime(copy, DateTime.Now.AddDays(-1));
                Assert.Equal(new[] { "Updates available: Updates are available. Do you want to install them?",
                    "Updates available: The updates will be installed when you close Outlook." },
                    Outlook.Answer(() => outlook.Click("Install Updates"), Outlook.Reply(DialogResult.Yes), Outlook.Reply(DialogResult.OK)));
                Outlook.Answer(() => outlook.Click("Install Updates"));

                // Closing the main window runs the deferred install, which shows up as a log line
                // naming upgrade.exe.
                outlook.Window.Close();
                Assert.True(Outlook.Wait(() => Outlook.Log().Contains("upgrade.exe")));
            }
        }

        [Fact]
        public void InstallUpdatesReportsARefusedLoginAndAnUnreachableServer()
        {
            // A server with a different password gives the refused-login message. The second host
            // runs after that server is disposed, so nothing listens on the port and the
            // unreachable message appears.
            using (new FtpServer(Path.GetTempPath(), "wrong"))
            using (Outlook outlook = new Outlook())
                Assert.Equal(new[] { "Login failed: The update server refused the user name or password." },
                    Outlook.Answer(() => outlook.Click("Install Updates"), Outlook.Reply(DialogResult.OK)));
            using (Outlook outlook = new Outlook())
                Assert.Equal(new[] { "Connection failure: The update server could not be reached." },
                    Outlook.Answer(() => outlook.Click("Install Updates"), Outlook.Reply(DialogResult.OK)));
        }

        [Fact]
        public void SwitchingFolderSynchronisesTheNewFolder()
        {
            using (Outlook outlook = new Outlook())
            {
                int from = Outlook.Log().Length;
                HostFolder calendar = outlook.Select("Calendar");
                Assert.True(Outlook.Wait(() => Outlook.Log().Substring(from).Contains("OnFolderSelect " + outlook.StoreID + " " + calendar.EntryID)));
                // IsSynchronised is expected to return 1 for the folder once the select handler
                // has run.
                Assert.Equal(1, MapiUtil.IsSynchronised(outlook.StoreID, calendar.EntryID));
            }
        }

        [Fact]
        public void ClosingOutlookDetachesTheSinkStopsPollingAndTheOfflineEngine()
        {
            using (Outlook outlook = new Outlook())
            {
                HostItem request = outlook.App.Session.Folders[0].Items[0];
                Outlook.All<ListView>(outlook.Window).Single().Items[0].Selected = true;
                // The private polling timer is read by reflection so its state can be checked
                // after shutdown.
                Timer polling = (Timer)typeof(AddinModule).GetField("m_Timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(outlook.Module);
                int from = Outlook.Log().Length;

                outlook.Window.Close();
                // Pump processes pending window messages, so the close handlers finish before the
                // asserts run.
                Outlook.Pump();
                Assert.True(request.RaiseOpen());
                Assert.False(polling.Enabled);
                // Closing logs only UninitializeOffline, and the store then reads as not IMAP
                // online.
                Assert.Equal(new[] { "UninitializeOffline" }, LogSince(from));
                Assert.Equal(0, MapiUtil.IsIMAPOnLine(outlook.StoreID));
            }
        }

        [Fact]
        public void LogMessageStampsEachLineAndDropsAFilePast200000Bytes()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dorvizo", "GMS Outlook Addin");
            string log = Path.Combine(folder, "log.txt");
            Directory.CreateDirectory(folder);
            // A log of 200001 bytes is over the limit, so the next write is expected to discard it
            // and leave one new stamped line.
            File.WriteAllText(log, new string('x', 200001));
            using (Outlook outlook = new Outlook())
                outlook.Click("About");
            // Each line starts with the day, abbreviated month, year and a time with milliseconds,
            // followed by a fixed number and the message.
            Assert.Matches(@"^\d\d \w{3} \d{4} \d\d:\d\d:\d\d\.\d{3} 21004 OnClick About Dialog Button$", File.ReadAllLines(log).Single());
            // After this append the file is far under the limit, so the second About adds to it:
            // the first stamped line, the kept line and a new stamped line make three.
            File.AppendAllText(log, "kept\n");
            using (Outlook outlook = new Outlook())
                outlook.Click("About");
            Assert.Equal(3, File.ReadAllLines(log).Length);
        }
    }
}
