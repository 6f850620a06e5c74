using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using jalmeto;
using Microsoft.Win32;
using OutlookHost;
using Xunit;

namespace Tests
{
    public class HostTests
    {
        [Fact]
        public void RegisterAddsTheAddinThatOutlookLoadsAndUnregisterRemovesIt()
        {
            string dll = typeof(AddinModule).Assembly.Location;
            // The subkey name is what Start passes to FindType as a ProgId, and LoadBehavior 3 is
            // the only value Start loads.
            string key = @"Software\Microsoft\Office\Outlook\Addins\jalmeto.AddinModule";
            Program.Main(new[] { "/register", dll });
            using (RegistryKey addin = Registry.LocalMachine.OpenSubKey(key))
                Assert.Equal(3, addin.GetValue("LoadBehavior"));

            Program.Main(new[] { "/unregister", dll });
            Assert.Null(Registry.LocalMachine.OpenSubKey(key));
            // Start reads both the current-user and machine hives, so an empty Addins list shows
            // that no entry for the add-in is left in either.
            OutlookApplication outlook = new OutlookApplication();
            outlook.Start();
            // Start creates the explorer window, and it is disposed here without ever being shown.
            outlook.Explorer.Dispose();
            Assert.Empty(outlook.Addins);
        }

        [Fact]
        public void TheRibbonTabHoldsThreeGroupsOfCaptionedButtonsWithImages()
        {
            // The helper registers the add-in, starts the host and shows the explorer; disposing
            // it closes every open form, and closing the explorer quits the host.
            using (Outlook outlook = new Outlook())
            {
                TabControl ribbon = outlook.Window.Controls.OfType<TabControl>().Single();
                Assert.Equal("Galdalor", ribbon.TabPages.Cast<TabPage>().Single().Text);
                GroupBox[] groups = Outlook.All<GroupBox>(ribbon).ToArray();
                // All walks the control tree depth first in Controls order, so this checks both
                // the captions and the order of the groups.
                Assert.Equal(new[] { "Shared Folders", "Galdalor Server", "Help" }, groups.Select(g => g.Text));
                Button[] buttons = groups.SelectMany(g => Outlook.All<Button>(g)).ToArray();
                Assert.Equal(new[] { "Shared Folders", "Settings", "Share", "Access", "Sync All", "Sync Mail",
                    "Sync Collaboration", "Sync Address Book", "Help", "Log Errors", "About", "Install Updates" },
                    buttons.Select(b => b.Text));
                Assert.All(buttons, b => Assert.NotNull(b.Image));
            }
        }

        [Fact]
        public void NetworkIsAvailableThroughAnUpRealInterfaceFastEnough()
        {
            // Any one interface that is Up, is neither loopback nor tunnel, and has no "virtual"
            // in its name or description in any case makes this true. For example, an Up adapter
            // named "Ethernet" gives true, while one described as "Virtual Adapter" is skipped.
            bool expected = NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.OperationalStatus == OperationalStatus.Up &&
                n.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                n.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                (n.Name + n.Description).ToLower().IndexOf("virtual") < 0);
            Assert.Equal(expected, AddinModule.IsNetworkAvailable());
            // With long.MaxValue as its argument, the check must give false even on a machine
            // where the call above gave true.
            Assert.False(AddinModule.IsNetworkAvailable(long.MaxValue));
        }
    }
}
