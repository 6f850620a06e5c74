/*
 * Hosts the add-in's Outlook ribbon and sends each button click to a MapiUtil call, turning off
 * the SMAPI security warnings only for the length of that call. A Windows Forms timer polls the
 * mail and collaboration online state of the default store every 20 seconds and enables the three
 * sync buttons to match. When the explorer selection changes, a single selected mail item with the
 * subject "Permission Request" is handed to the item-event sink. The update button compares the
 * files listed on an FTP server with local copies. If the user agrees to update, userupdating is
 * set, and the next explorer close starts upgrade.exe elevated.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using AddinExpress.MSO;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using Microsoft.Office.Interop.Outlook;


namespace jalmeto
{
    /// <summary>
    ///   Add-in Express Outlook Add-in Module
    /// </summary>
    [
    System.Runtime.InteropServices.GuidAttribute("EDB952B0-3ED3-4AC4-AB0D-59068AA9C9EC"),
    System.Runtime.InteropServices.ProgId("jalmeto.AddinModule")
    ]
    public partial class AddinModule : AddinExpress.MSO.ADXAddinModule
    {
        private bool isFirstTimeFolderSelect = true;
        /// <summary>
        /// Thread and first-time flag kept for folder selection.
        /// </summary>
        private System.Threading.Thread folderSelectThread;
        private AddinExpress.MSO.ADXRibbonGroup SharedFoldersRibbonGroup;
        private AddinExpress.MSO.ADXRibbonButton SharedFolders;
        /// <summary>
        /// Explorer reference held at module level.
        /// </summary>
        private object explorer;
        private AddinExpress.MSO.ADXRibbonButton Share;
        private AddinExpress.MSO.ADXRibbonButton AccessButton;
        private AddinExpress.MSO.ADXRibbonButton SyncAll;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator1;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator2;
        private AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup1;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator3;
        private AddinExpress.MSO.ADXRibbonButton Help;
        private AddinExpress.MSO.ADXRibbonButton LogErrors;
        private AddinExpress.MSO.ADXRibbonButton About;
        private AddinExpress.MSO.ADXRibbonButton Settings;
        /// <summary>
        /// Sink that takes over a selected "Permission Request" mail item and is detached at
        /// shutdown.
        /// </summary>
        private outlookitemevents outlookItemEvents;
        private AddinExpress.MSO.ADXBuiltInControl adxBuiltInControl1;
        private AddinExpress.MSO.ADXRibbonButton InstallUpdates;
        /// <summary>
        /// Set to true only when the user answers Yes to the update prompt.
        /// adxOutlookEvents_ExplorerClose reads it, launches upgrade.exe, and resets it to false.
        /// </summary>
        private bool userupdating = false;
        /// <summary>
        /// Looks up the localized message-box texts by key from the "jalmeto.AddinModule"
        /// resources in this assembly.
        /// </summary>
        System.Resources.ResourceManager addinModuleDialogRM =
           new System.Resources.ResourceManager("jalmeto.AddinModule", typeof(AddinModule).Assembly);

        /// <summary>
        /// Wires the module together in order: the designer components, then the security manager
        /// that the Enable/Disable helpers rely on, then the polling timer, and last the Outlook
        /// event handlers and the item-event sink.
        /// </summary>
        public AddinModule()
        {
            InitializeComponent();
            System.Windows.Forms.Application.EnableVisualStyles();
            // Created before any event is hooked, so the warning helpers find a manager on the
            // first event; they do nothing while it is null.
            m_SecurityManager = new AddinExpress.Outlook.SecurityManager();

            // The name Timer resolves to the Windows Forms timer, so Tick runs on the UI thread,
            // the same thread as the ribbon buttons it changes.
            m_Timer = new Timer();
            m_Timer.Interval = 20000; // mailer timer
            // Enabled at once, so the first check runs 20 seconds after load; until then the sync
            // buttons keep their designer state.
            m_Timer.Enabled = true;
            m_Timer.Tick += new EventHandler(m_Timer_Tick);

            adxOutlookEvents.ExplorerFolderSwitch += new ADXOlExplorer_EventHandler(adxOutlookEvents_ExplorerFolderSwitch);
            adxOutlookEvents.MAPILogonComplete += new EventHandler(adxOutlookEvents_MAPILogonComplete);

            this.adxOutlookEvents.Disposed += new EventHandler(adxOutlookEvents_Disposed);
            adxOutlookEvents.ExplorerSelectionChange += new AddinExpress.MSO.ADXOlExplorer_EventHandler(adxOutlookEvents_ExplorerSelectionChange);
            // The sink gets this module so it can reach the module's public members, such as oNS
            // and the warning helpers.
            outlookItemEvents = new outlookitemevents(this);
        }

        /// <summary>
        /// Reacts to a new selection, and acts only when exactly one item is selected. A mail item
        /// whose subject is exactly "Permission Request" (a case-sensitive match) is connected to
        /// outlookItemEvents. Any other selected object is released at once. The selection
        /// is always released and OOM warnings turned back on in finally, even when a property read
        /// throws.
        /// </summary>
        private void ConnectToSelectedItem(object explorer)
        {
            // avoid security warnings while accessing the selected item.
            DisableOOMSecurityWarnings();
            Microsoft.Office.Interop.Outlook.Selection selection = null;
            try
            {
                // An explorer that is not an _Explorer becomes null here, and the next line then
                // throws; finally still runs.
                Microsoft.Office.Interop.Outlook._Explorer o_Explorer = explorer as Microsoft.Office.Interop.Outlook._Explorer;
                selection = o_Explorer.Selection;
                if (selection.Count == 1)
                {
                    // Outlook collections are 1-based, so index 1 is the only selected item.
                    object selectedObject = selection[1];

                    if (selectedObject is Microsoft.Office.Interop.Outlook._MailItem)
                    {
                        Microsoft.Office.Interop.Outlook._MailItem _mailItem = (Microsoft.Office.Interop.Outlook._MailItem)selectedObject;
                        if (_mailItem.Subject == "Permission Request")
                        {
                            outlookItemEvents.ConnectTo(selectedObject, true);
                        }
                        else if (System.Runtime.InteropServices.Marshal.IsComObject(selectedObject))
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(selectedObject);
                    }
                    else
                    {
                        // Clean up if we are not using it.
                        if (System.Runtime.InteropServices.Marshal.IsComObject(selectedObject))
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(selectedObject);
                    }
                }
            }
            finally
            {
                if (selection != null && System.Runtime.InteropServices.Marshal.IsComObject(selection))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(selection);
                }
                EnableOOMSecurityWarnings();
            }
        }
        /// <summary>
        /// Counts and releases the Explorers collection, keeping no reference to it; any error
        /// there is swallowed. If the user accepted an update earlier, it then starts the elevated
        /// upgrade and clears the flag, so one acceptance launches upgrade.exe only once.
        /// </summary>
        private void adxOutlookEvents_ExplorerClose(object sender, object explorer)
        {

            Microsoft.Office.Interop.Outlook._Explorers explorers = null;
            try
            {
                explorers = this.OutlookApp.Explorers;
                int count = explorers.Count;
            }
            catch
            {
            }

            finally
            {
                if (explorers != null && System.Runtime.InteropServices.Marshal.IsComObject(explorers))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(explorers);
                }

            }

            if (userupdating == true)
            {
                // Runs only after InstallUpdates_OnClick has set userupdating.
                RunElevated();
                userupdating = false;

            }


        }
        /// <summary>
        /// Keeps the session, follows the folder property pages it adds, and starts the offline
        /// engine for the default store, with SMAPI warnings off during the call.
        /// </summary>
        private void adxOutlookEvents_MAPILogonComplete(object sender, EventArgs e)
        {
            m_oNS = this.OutlookApp.Session;
            m_oNS.OptionsPagesAdd += new NameSpaceEvents_OptionsPagesAddEventHandler(oNS_OptionsPagesAdd);
            DisableSMAPISecurityWarnings();
            try
            {
                MapiUtil.InitializeOffline(m_oNS.DefaultStore.StoreID);
            }
            finally
            {
                EnableSMAPISecurityWarnings();
            }
        }
        /// <summary>
        /// Synchronises the new current folder on folderSelectThread; a thread still running for
        /// the previous folder is cancelled and joined first.
        /// </summary>
        private void adxOutlookEvents_ExplorerFolderSwitch(object sender, object explorer)
        {
            this.explorer = explorer;
            MAPIFolder folder = ((_Explorer)explorer).CurrentFolder;
            string storeID = folder.StoreID;
            string entryID = folder.EntryID;
            if (!isFirstTimeFolderSelect && folderSelectThread.IsAlive)
            {
                MapiUtil.cancelThreadGMS();
                folderSelectThread.Join();
            }
            isFirstTimeFolderSelect = false;
            folderSelectThread = new System.Threading.Thread(() => MapiUtil.OnFolderSelect(storeID, entryID));
            folderSelectThread.Start();
        }
        private void adxOutlookEvents_ExplorerSelectionChange(object sender, object explorer)
        {
            ConnectToSelectedItem(explorer);
        }
        /// <summary>
        /// Detaches the item-event sink before Outlook unloads the add-in, so it holds no item
        /// after shutdown.
        /// </summary>
        private void AddinModule_AddinBeginShutdown(object sender, System.EventArgs e)
        {
            if (outlookItemEvents != null)
            {
                outlookItemEvents.RemoveConnection();
            }
        }
        /// <summary>
        /// Polls every 20 seconds. SyncCollaboration and SyncAB share one state but each calls
        /// IsCollabOnLine, so one tick makes three MapiUtil checks. While m_oNS is null, all three
        /// buttons end up disabled.
        /// </summary>
        private void m_Timer_Tick(object sender, System.EventArgs e)
        {
            SyncMail.Enabled = IsIMAPOnLine();
            SyncCollaboration.Enabled = IsCollabOnLine();
            SyncAB.Enabled = IsCollabOnLine();
        }
        #region Network Detect
        /// <summary>
        /// Shorthand for any speed: with a minimum of 0, no interface fails the speed test.
        /// </summary>
        public static bool IsNetworkAvailable()
        {
            return IsNetworkAvailable(0);
        }

        /// <summary>
        /// Returns true at the first interface that is up, is not loopback or tunnel, is at least
        /// minimumSpeed fast, has no "virtual" in its name or description, and is not the Microsoft
        /// Loopback Adapter. Example: with only loopback and a "VirtualBox Host-Only" adapter up,
        /// every interface is skipped and the result is false.
        /// </summary>
        public static bool IsNetworkAvailable(long minimumSpeed)
        {

            // Quick exit when Windows reports no network at all, before listing the interfaces.
            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                return false;

            foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {

                // discard because of standard reasons
                if ((nic.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up) ||
                    (nic.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback) ||
                    (nic.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Tunnel))
                    continue;

                // discard interfaces slower than the requested speed
                if (nic.Speed < minimumSpeed)
                    continue;

                // discard virtual cards (virtual box, virtual pc, etc.)
                if ((nic.Description.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0) ||
                    (nic.Name.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0))
                    continue;

                // discard "Microsoft Loopback Adapter", it will not show as NetworkInterfaceType.Loopback but as Ethernet Card.
                if (nic.Description.Equals("Microsoft Loopback Adapter", StringComparison.OrdinalIgnoreCase))
                    continue;

                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Stops the polling timer before MapiUtil is uninitialized, so no tick can query MAPI
        /// after that.
        /// </summary>
        private void adxOutlookEvents_Disposed(object sender, EventArgs e)
        {
            m_Timer.Enabled = false;
            MapiUtil.UninitializeOffline();
        }


        /// <summary>
        /// Starts upgrade.exe from the folder that holds this assembly with the "runas" verb, which
        /// needs UseShellExecute set to true. If the user refuses the UAC prompt, Process.Start
        /// throws Win32Exception, and a localized cancel message is shown in its place.
        /// </summary>
        private void RunElevated()
        {
            // Launch itself as administrator
            ProcessStartInfo proc = new ProcessStartInfo();
            proc.UseShellExecute = true;
            proc.Verb = "runas";   //This is what causes the UAC dialog box to appear            

            Assembly currentAssem = System.Reflection.Assembly.GetExecutingAssembly();
            // CodeBase is a file URI; Uri.LocalPath turns it into a plain path, so
            // GetDirectoryName gets a real folder.
            Uri uri = new Uri(currentAssem.CodeBase);
            string path = System.IO.Path.GetDirectoryName(uri.LocalPath);
            proc.WorkingDirectory = path;

            proc.FileName = System.IO.Path.Combine(proc.WorkingDirectory, "upgrade.exe");

            try
            {
                Process.Start(proc);

            }
            catch (System.ComponentModel.Win32Exception)
            {
                //Cancelled without UAC privileges
                MessageBox.Show(addinModuleDialogRM.GetString("sUACcancelMsg"), addinModuleDialogRM.GetString("sUACcancelCaption"));
            }
        }
        #region setup updates for Outlook configuration ftp

        /// <summary>
        /// Reads config.txt next to the assembly, lists the FTP root, and checks each entry whose
        /// name holds a dot against a copy in the local Updates folder. A local file no older than
        /// the server timestamp gets an up-to-date message. Accepting the update prompt sets
        /// userupdating, and the elevated upgrade then runs at explorer close.
        /// </summary>
        private void InstallUpdates_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            string assemblyCodeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            string strAssemblyPath = new System.Uri(assemblyCodeBase).LocalPath;
            string strAssemblyDir = Path.GetDirectoryName(strAssemblyPath);
            string configFile = Path.Combine(strAssemblyDir, "config.txt");
            string line = "";
            List<string> configurationFields = new List<string>();
            // Every space-separated word on every line goes into one flat list. A file that reads
            // "a b c d e H f U g P" gives H as the host, U as the user and P as the password. A
            // double space adds an empty word and moves all later indices.
            using (StreamReader reader = new StreamReader(@configFile))
            {
                line = reader.ReadLine();
                while (line != null)
                {

                    foreach (string config in line.Split(' '))
                    {
                        configurationFields.Add(config);
                    }

                    line = reader.ReadLine();
                }
            }
            // A config file with fewer than 10 words makes these lookups throw
            // ArgumentOutOfRangeException, which happens outside the try below.
            string hostname = "ftp://" + configurationFields[5] + "/";
            string username = configurationFields[7];
            string password = configurationFields[9];


            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(hostname);
                request.Credentials = new NetworkCredential(username, password);
                // ListDirectory returns bare names, one per line, which are read into fileList
                // below.
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.KeepAlive = true;
                request.UsePassive = true;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();

                List<string> fileList = new List<string>();
                string data = null;
                using (Stream stream = response.GetResponseStream())
                using (StreamReader sr = new StreamReader(stream))
                {
                    data = sr.ReadLine();
                    while (data != null)
                    {
                        fileList.Add(data);
                        data = sr.ReadLine();
                    }
                }

                // An empty listing counts as "already up to date", and the loop below then does
                // nothing.
                if (fileList.Count == 0)
                {

                    MessageBox.Show(addinModuleDialogRM.GetString("sClientAlreadyUptoDateMsg"), addinModuleDialogRM.GetString("sClientAlreadyUptoDateCaption"));
                }

                for (int i = 0; i < fileList.Count; i++)
                {

                    // Only names with a dot are treated as files to compare; other entries, such
                    // as subfolders, are skipped.
                    if (fileList[i].Contains("."))
                    {
                        // get local file date

                        string localappdata = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        string remoteFile = hostname + fileList[i];
                        string localFile = localappdata + "\\GALDALOR\\MAPI\\Updates\\" + fileList[i];


                        FtpWebRequest timestampRequest = (FtpWebRequest)WebRequest.Create(remoteFile);
                        // Asks the server for the file's modification time, which is compared
                        // below with the local last-write time.
                        timestampRequest.Method = WebRequestMethods.Ftp.GetDateTimestamp;
                        timestampRequest.Credentials = new NetworkCredential(username, password);
                        FtpWebResponse timestampResponse = (FtpWebResponse)timestampRequest.GetResponse();
                        DateTime remoteTime = timestampResponse.LastModified;
                        timestampResponse.Close();


                        DateTime localTime = System.IO.File.GetLastWriteTime(localFile);

                        // The Exists test decides for a missing local copy, so a file never
                        // downloaded always takes the else branch. A copy whose time is equal to
                        // or later than the server's counts as current.
                        if ((System.IO.File.Exists(localFile)) && (DateTime.Compare(localTime, remoteTime) >= 0))
                        {
                            MessageBox.Show(addinModuleDialogRM.GetString("sUpatedVersionMsg") + " " + fileList[i]);

                        }
                        else
                        {
                            if (userupdating == true) continue;
                            DialogResult result = MessageBox.Show(addinModuleDialogRM.GetString("sUpdatesAvailableMsg"), addinModuleDialogRM.GetString("sUpdatesAvailableCaption"), MessageBoxButtons.YesNo);

                            if (result == DialogResult.Yes)
                            {
                                // Read later by adxOutlookEvents_ExplorerClose, which starts
                                // upgrade.exe once Outlook's explorer closes.
                                userupdating = true;

                                MessageBox.Show(addinModuleDialogRM.GetString("sCloseOutlookMsg"), addinModuleDialogRM.GetString("sUpdatesAvailableCaption"), MessageBoxButtons.OK);
                            }
                        }
                    }
                }

            }
            catch (System.Exception e1)
            {
                // Picks the message by searching the exception text for "530"; every other failure
                // shows the general connection-failure message.
                if (e1.Message.Contains("530"))
                {
                    MessageBox.Show(addinModuleDialogRM.GetString("sUnreachableMsg"), addinModuleDialogRM.GetString("sUnreachableCaption"));
                }
                else
                {
                    MessageBox.Show(addinModuleDialogRM.GetString("sConnectionFailureMsg"), addinModuleDialogRM.GetString("sConnectionFailureCaption"));
                }
            }



        }
        #endregion

        /// <summary>
        /// Opens the permission dialog modeless and centered, so Outlook stays usable while it is
        /// open.
        /// </summary>
        private void Share_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            PermissionDialog permissionDialog = new PermissionDialog();
            permissionDialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

            permissionDialog.Show();

        }

        /// <summary>
        /// Opens the access dialog with an empty string argument, then may also show the help
        /// dialog.
        /// </summary>
        private void Access_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            AccessDialog accessDialog = new AccessDialog("");
            accessDialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

            accessDialog.Show();
            show_helpDialog();
        }

        /// <summary>
        /// The help dialog opens only while the checkbox setting is false, so setting it to true
        /// stops it from showing again.
        /// </summary>
        public void show_helpDialog()
        {
            HelpDialog helpDialog = new HelpDialog();


            if (jalmeto.Properties.Settings.Default.checkbox == false) helpDialog.Show();
        }

        /// <summary>
        /// Suppresses SMAPI warnings only around the MapiUtil call; finally turns them back on even
        /// if the dialog throws.
        /// </summary>
        private void About_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Utils.LogMessage("21004 OnClick About Dialog Button");
            DisableSMAPISecurityWarnings();

            try
            {
                MapiUtil.AboutDialog();
            }
            finally
            {
                EnableSMAPISecurityWarnings();
            }

        }

        private void LogErrors_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Utils.LogMessage("21004 OnClick Log Errors Button");
            DisableSMAPISecurityWarnings();

            try
            {
                // Passes the StoreID of Outlook's default store, which needs m_oNS to be set.
                MapiUtil.ErrorLog(m_oNS.DefaultStore.StoreID);
            }
            finally
            {
                EnableSMAPISecurityWarnings();
            }
        }

        /// <summary>
        /// Syncs mail first, then collaboration data, then the address book of the default store.
        /// An exception stops the rest of the chain, but finally still restores the warnings.
        /// </summary>
        private void SyncAll_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Utils.LogMessage("21004 OnClick SyncAll Button");
            DisableSMAPISecurityWarnings();

            try
            {
                MapiUtil.SyncMail();
                MapiUtil.SyncCollaboration();
                MapiUtil.SyncAB(m_oNS.DefaultStore.StoreID);
            }
            finally
            {
                EnableSMAPISecurityWarnings();
            }
        }

        private void Help_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            System.Diagnostics.Process.Start("http://help.example/knowledge-base/using-the-collaboration-plugin/");
        }

        /// <summary>
        /// Opens the advanced settings for the default store, with SMAPI warnings off only during
        /// the call.
        /// </summary>
        private void Settings_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Utils.LogMessage("21004 OnClick Shared Folders Get Button");
            DisableSMAPISecurityWarnings();
            try
            {
                MapiUtil.AdvSettings(m_oNS.DefaultStore.StoreID);
                
            }
            finally
            {
                EnableSMAPISecurityWarnings();
            }
        }

        /// <summary>
        /// Syncs only the address book of the default store. This button is enabled only while
        /// IsCollabOnLine returns true.
        /// </summary>
        private void SyncAB_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Utils.LogMessage("21004 OnClick Synchronise Address Book Button");
            DisableSMAPISecurityWarnings();

            try
            {
                MapiUtil.SyncAB(m_oNS.DefaultStore.StoreID);
            }
            finally
            {
                EnableSMAPISecurityWarnings();
            }
        }

        private void account_list_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Asks MapiUtil for the delegate accounts of the default store, with warnings off during
        /// the call.
        /// </summary>
        private void SubscribeAccounts_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Utils.LogMessage("21004 OnClick Shared Folders Get Button");
            DisableSMAPISecurityWarnings();
            try
            {
                MapiUtil.GetDelegateAccounts(m_oNS.DefaultStore.StoreID);
                
            }
            finally
            {
                EnableSMAPISecurityWarnings();
            }

        }

        /// <summary>
        /// Syncs collaboration data; the timer enables this button only while the collaboration
        /// state is online.
        /// </summary>
        private void SyncCollaboration_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Utils.LogMessage("21005 OnClick Synchronise Collaboration Data Button");
            DisableSMAPISecurityWarnings();

            try
            {
                MapiUtil.SyncCollaboration();
            }
            finally
            {
                EnableSMAPISecurityWarnings();
            }
        }

        /// <summary>
        /// Syncs mail; the timer enables this button only while IsIMAPOnLine returns true.
        /// </summary>
        private void SyncMail_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Utils.LogMessage("21011 OnClick Synchronise Mail Button");
            DisableSMAPISecurityWarnings();

            try
            {
                MapiUtil.SyncMail();
            }
            finally
            {
                EnableSMAPISecurityWarnings();
            }
        }

        /// <summary>
        /// Treats any positive MapiUtil result for the default store as online; zero or a negative
        /// value means offline. OOM warnings are off only during the query, and with no namespace
        /// the result is false.
        /// </summary>
        public bool IsIMAPOnLine()
        {
            bool ret = false;
            if (m_oNS != null)
            {
                DisableOOMSecurityWarnings();
                try
                {

                    if (MapiUtil.IsIMAPOnLine(m_oNS.DefaultStore.StoreID) > 0)
                    {
                        ret = true;

                    }
                    else { ret = false; }
                }
                finally
                {
                    EnableOOMSecurityWarnings();
                }
            }
            return ret;
        }


        /// <summary>
        /// Same rule as IsIMAPOnLine, applied to the collaboration state: a positive value means
        /// online.
        /// </summary>
        public bool IsCollabOnLine()
        {
            bool ret = false;
            if (m_oNS != null)
            {
                DisableOOMSecurityWarnings();
                try
                {
                    if (MapiUtil.IsCollabOnLine(m_oNS.DefaultStore.StoreID) > 0)
                    {
                        ret = true;
                    }
                    else { ret = false; }
                }
                finally
                {
                    EnableOOMSecurityWarnings();
                }
            }
            return ret;
        }


        /// <summary>
        /// Outlook namespace; while it is null, both online checks return false. The click handlers
        /// read its DefaultStore.
        /// </summary>
        Microsoft.Office.Interop.Outlook.NameSpace m_oNS = null;
        /// <summary>
        /// Set by oNS_OptionsPagesAdd and exposed through Folder.
        /// </summary>
        Microsoft.Office.Interop.Outlook.MAPIFolder m_folder = null;

        AddinExpress.MSO.ADXRibbonTab galdalorRibbonTab;
        private AddinExpress.MSO.ADXRibbonGroup GaldalorServerRibbonGroup;
        private AddinExpress.MSO.ADXRibbonButton SyncMail;
        private AddinExpress.MSO.ADXRibbonButton SyncCollaboration;
        private AddinExpress.MSO.ADXRibbonButton SyncAB;
        private System.Windows.Forms.ImageList imageList1;
        private AddinExpress.MSO.ADXOlFolderPage adxOlFolderPage1;
        private AddinExpress.MSO.ADXOlFolderPage adxOlFolderPage2;
        private AddinExpress.MSO.ADXOutlookAppEvents adxOutlookEvents;
        private AddinExpress.Outlook.SecurityManager m_SecurityManager;

        private Timer m_Timer;

        /// <summary>
        /// Read-only view of m_oNS for other classes, such as the item-event sink that receives
        /// this module.
        /// </summary>
        public Microsoft.Office.Interop.Outlook.NameSpace oNS
        {
            get { return m_oNS; }
        }

        public Microsoft.Office.Interop.Outlook.MAPIFolder Folder
        {
            get { return m_folder; }
        }

        /// <summary>
        /// Each Disable call must be paired with an Enable call in a finally block, as every caller
        /// here does; otherwise warnings stay suppressed for all later calls.
        /// </summary>
        public void DisableOOMSecurityWarnings()
        {
            if (m_SecurityManager != null)
            {
                m_SecurityManager.DisableOOMWarnings = true;
            }
        }

        public void EnableOOMSecurityWarnings()
        {
            if (m_SecurityManager != null)
            {
                m_SecurityManager.DisableOOMWarnings = false;
            }
        }


        /// <summary>
        /// Same pairing rule as for OOM warnings, but this flag covers the SMAPI calls made by the
        /// ribbon handlers.
        /// </summary>
        public void DisableSMAPISecurityWarnings()
        {
            if (m_SecurityManager != null)
            {
                m_SecurityManager.DisableSMAPIWarnings = true;
            }
        }

        public void EnableSMAPISecurityWarnings()
        {
            if (m_SecurityManager != null)
            {
                m_SecurityManager.DisableSMAPIWarnings = false;
            }
        }



        #region Add-in Express automatic code

        // Required by Add-in Express - do not modify
        // the methods within this region

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(AddinModule));
            this.galdalorRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.SharedFoldersRibbonGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.SharedFolders = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.adxRibbonSeparator2 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.Settings = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.Share = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.AccessButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.GaldalorServerRibbonGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.SyncAll = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator1 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.SyncMail = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.SyncCollaboration = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.SyncAB = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.Help = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator3 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.LogErrors = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.About = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.InstallUpdates = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxOutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            this.adxBuiltInControl1 = new AddinExpress.MSO.ADXBuiltInControl(this.components);
            this.adxOlFolderPage1 = new AddinExpress.MSO.ADXOlFolderPage(this.components);
            // 
            // galdalorRibbonTab
            // 
            resources.ApplyResources(this.galdalorRibbonTab, "galdalorRibbonTab");
            this.galdalorRibbonTab.Controls.Add(this.SharedFoldersRibbonGroup);
            this.galdalorRibbonTab.Controls.Add(this.GaldalorServerRibbonGroup);
            this.galdalorRibbonTab.Controls.Add(this.adxRibbonGroup1);
            this.galdalorRibbonTab.Id = "adxRibbonTab_9646bd43e2ed494db5859672573b6e3f";
            this.galdalorRibbonTab.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            // 
            // SharedFoldersRibbonGroup
            // 
            resources.ApplyResources(this.SharedFoldersRibbonGroup, "SharedFoldersRibbonGroup");
            this.SharedFoldersRibbonGroup.Controls.Add(this.SharedFolders);
            this.SharedFoldersRibbonGroup.Controls.Add(this.adxRibbonSeparator2);
            this.SharedFoldersRibbonGroup.Controls.Add(this.Settings);
            this.SharedFoldersRibbonGroup.Controls.Add(this.Share);
            this.SharedFoldersRibbonGroup.Controls.Add(this.AccessButton);
            this.SharedFoldersRibbonGroup.Id = "adxRibbonGroup_0bc402a63a4e43ae8801b60db7c4a708";
            this.SharedFoldersRibbonGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.SharedFoldersRibbonGroup.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            // 
            // SharedFolders
            // 
            resources.ApplyResources(this.SharedFolders, "SharedFolders");
            this.SharedFolders.Id = "adxRibbonButton_498bcb0609164a5b958bc9cfffbefadc";
            this.SharedFolders.Image = 3;
            this.SharedFolders.ImageList = this.imageList1;
            this.SharedFolders.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.SharedFolders.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.SharedFolders.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.SubscribeAccounts_OnClick);
            this.SharedFolders.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Syncmail.png");
            this.imageList1.Images.SetKeyName(1, "collaboration.png");
            this.imageList1.Images.SetKeyName(2, "addressbook.png");
            this.imageList1.Images.SetKeyName(3, "add_account.png");
            this.imageList1.Images.SetKeyName(4, "setting.png");
            this.imageList1.Images.SetKeyName(5, "synchronize.png");
            this.imageList1.Images.SetKeyName(6, "share.png");
            this.imageList1.Images.SetKeyName(7, "access.png");
            this.imageList1.Images.SetKeyName(8, "synchronizeAll.png");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "help.png");
            this.imageList1.Images.SetKeyName(11, "find-bug.png");
            this.imageList1.Images.SetKeyName(12, "about.png");
            this.imageList1.Images.SetKeyName(13, "download.png");
            // 
            // adxRibbonSeparator2
            // 
            this.adxRibbonSeparator2.Id = "adxRibbonSeparator_d985d0392221413b80cf611512dac65f";
            this.adxRibbonSeparator2.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            // 
            // Settings
            // 
            resources.ApplyResources(this.Settings, "Settings");
            this.Settings.Id = "adxRibbonButton_5275de59a4444434a66836dd267a8859";
            this.Settings.Image = 4;
            this.Settings.ImageList = this.imageList1;
            this.Settings.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.Settings.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.Settings.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Settings_OnClick);
            // 
            // Share
            // 
            resources.ApplyResources(this.Share, "Share");
            this.Share.Id = "adxRibbonButton_17afce1c590f43a293d262e8d8ebebc8";
            this.Share.Image = 6;
            this.Share.ImageList = this.imageList1;
            this.Share.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.Share.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.Share.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Share_OnClick);
            // 
            // AccessButton
            // 
            resources.ApplyResources(this.AccessButton, "AccessButton");
            this.AccessButton.Id = "adxRibbonButton_03ed42b6776a4b24a21931c8cf78a086";
            this.AccessButton.Image = 7;
            this.AccessButton.ImageList = this.imageList1;
            this.AccessButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.AccessButton.ParseMsoXmlTypeAs = ((AddinExpress.MSO.ADXParseMsoXmlTypeAs)(2));
            this.AccessButton.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.AccessButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Access_OnClick);
            // 
            // GaldalorServerRibbonGroup
            // 
            resources.ApplyResources(this.GaldalorServerRibbonGroup, "GaldalorServerRibbonGroup");
            this.GaldalorServerRibbonGroup.Controls.Add(this.SyncAll);
            this.GaldalorServerRibbonGroup.Controls.Add(this.adxRibbonSeparator1);
            this.GaldalorServerRibbonGroup.Controls.Add(this.SyncMail);
            this.GaldalorServerRibbonGroup.Controls.Add(this.SyncCollaboration);
            this.GaldalorServerRibbonGroup.Controls.Add(this.SyncAB);
            this.GaldalorServerRibbonGroup.Id = "adxRibbonGroup_7959d575ce2c4f8e81e5577e03b764ec";
            this.GaldalorServerRibbonGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.GaldalorServerRibbonGroup.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            // 
            // SyncAll
            // 
            resources.ApplyResources(this.SyncAll, "SyncAll");
            this.SyncAll.Id = "adxRibbonButton_8b4bf41f98ff4682a6885e12ad448a3b";
            this.SyncAll.Image = 8;
            this.SyncAll.ImageList = this.imageList1;
            this.SyncAll.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.SyncAll.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.SyncAll.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.SyncAll_OnClick);
            this.SyncAll.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            // 
            // adxRibbonSeparator1
            // 
            this.adxRibbonSeparator1.Id = "adxRibbonSeparator_377427faf2aa40bd8f7f8ad1af29ee9d";
            this.adxRibbonSeparator1.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            // 
            // SyncMail
            // 
            resources.ApplyResources(this.SyncMail, "SyncMail");
            this.SyncMail.Id = "adxRibbonButton_12a61c75056346ec94157cfe0df24291";
            this.SyncMail.Image = 0;
            this.SyncMail.ImageList = this.imageList1;
            this.SyncMail.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.SyncMail.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.SyncMail.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.SyncMail_OnClick);
            // 
            // SyncCollaboration
            // 
            resources.ApplyResources(this.SyncCollaboration, "SyncCollaboration");
            this.SyncCollaboration.Id = "adxRibbonButton_bcae3a1c2564402d87d5bea0b5ebe381";
            this.SyncCollaboration.Image = 1;
            this.SyncCollaboration.ImageList = this.imageList1;
            this.SyncCollaboration.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.SyncCollaboration.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.SyncCollaboration.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.SyncCollaboration_OnClick);
            // 
            // SyncAB
            // 
            resources.ApplyResources(this.SyncAB, "SyncAB");
            this.SyncAB.Id = "adxRibbonButton_be42a305bcfd460ba531c7635c8cfde8";
            this.SyncAB.Image = 2;
            this.SyncAB.ImageList = this.imageList1;
            this.SyncAB.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.SyncAB.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.SyncAB.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.SyncAB_OnClick);
            // 
            // adxRibbonGroup1
            // 
            resources.ApplyResources(this.adxRibbonGroup1, "adxRibbonGroup1");
            this.adxRibbonGroup1.Controls.Add(this.Help);
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonSeparator3);
            this.adxRibbonGroup1.Controls.Add(this.LogErrors);
            this.adxRibbonGroup1.Controls.Add(this.About);
            this.adxRibbonGroup1.Controls.Add(this.InstallUpdates);
            this.adxRibbonGroup1.Id = "adxRibbonGroup_30ecd56142c2476d8dd17672f3ccf7af";
            this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup1.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            // 
            // Help
            // 
            resources.ApplyResources(this.Help, "Help");
            this.Help.Id = "adxRibbonButton_8e172313db444ddfa875088061148f72";
            this.Help.Image = 10;
            this.Help.ImageList = this.imageList1;
            this.Help.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.Help.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.Help.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Help_OnClick);
            this.Help.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            // 
            // adxRibbonSeparator3
            // 
            this.adxRibbonSeparator3.Id = "adxRibbonSeparator_7aa5d96ef38e43a0b56a7d1a852748b4";
            this.adxRibbonSeparator3.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            // 
            // LogErrors
            // 
            resources.ApplyResources(this.LogErrors, "LogErrors");
            this.LogErrors.Id = "adxRibbonButton_b4612c51d7254d52926de5fc375ce14b";
            this.LogErrors.Image = 11;
            this.LogErrors.ImageList = this.imageList1;
            this.LogErrors.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.LogErrors.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.LogErrors.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.LogErrors_OnClick);
            // 
            // About
            // 
            resources.ApplyResources(this.About, "About");
            this.About.Id = "adxRibbonButton_1110bd8fcd194103980da2cdf0ff9211";
            this.About.Image = 12;
            this.About.ImageList = this.imageList1;
            this.About.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.About.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.About.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.About_OnClick);
            // 
            // InstallUpdates
            // 
            resources.ApplyResources(this.InstallUpdates, "InstallUpdates");
            this.InstallUpdates.Id = "adxRibbonButton_7216464df17d4870aa3698d5afd99d34";
            this.InstallUpdates.Image = 13;
            this.InstallUpdates.ImageList = this.imageList1;
            this.InstallUpdates.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.InstallUpdates.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16777216L));
            this.InstallUpdates.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.InstallUpdates_OnClick);
            // 
            // adxOutlookEvents
            // 
            this.adxOutlookEvents.ExplorerClose += new AddinExpress.MSO.ADXOlExplorer_EventHandler(this.adxOutlookEvents_ExplorerClose);
            // 
            // adxBuiltInControl1
            // 
            this.adxBuiltInControl1.CommandBar = null;
            this.adxBuiltInControl1.ControlTag = "f5d77d56-780c-42f4-9e33-0467123ea284";
            // 
            // adxOlFolderPage1
            // 
            resources.ApplyResources(this.adxOlFolderPage1, "adxOlFolderPage1");
            this.adxOlFolderPage1.PageType = "jalmeto.folder_sync_page";
            // 
            // AddinModule
            // 
            resources.ApplyResources(this, "$this");
            this.PageType = "jalmeto.options_page";
            this.RegisterForAllUsers = true;
            this.SupportedApps = ((AddinExpress.MSO.ADXOfficeHostApp)(4));
            this.AddinBeginShutdown += new System.EventHandler(this.AddinModule_AddinBeginShutdown);

            
        }

        /// <summary>
        /// Creates the container on first use, so callers never get null even before
        /// InitializeComponent has run.
        /// </summary>
        public override System.ComponentModel.IContainer GetContainer()
        {
            if (components == null) components = new System.ComponentModel.Container();
            return components;
        }

        /// <summary>
        /// Called by COM registration, for example by regasm. It hands the type to Add-in Express,
        /// which writes the add-in's registry entries.
        /// </summary>
        [System.Runtime.InteropServices.ComRegisterFunctionAttribute()]
        public static void AddinRegister(System.Type t)
        {
            ADXAddinModule.ADXRegister(t);
        }
        /// <summary>
        /// Undoes AddinRegister through the matching Add-in Express call when the add-in is
        /// unregistered.
        /// </summary>
        [System.Runtime.InteropServices.ComUnregisterFunctionAttribute()]
        public static void AddinUnregister(System.Type t)
        {
            ADXAddinModule.ADXUnregister(t);
        }

        /// <summary>
        /// Adds nothing to the base behavior.
        /// </summary>
        public override void UninstallControls()
        {
            base.UninstallControls();
        }

        /// <summary>
        /// Only stores the folder whose property pages are being added, so the Folder property can
        /// return it later.
        /// </summary>
        private void oNS_OptionsPagesAdd(Microsoft.Office.Interop.Outlook.PropertyPages Pages,
            Microsoft.Office.Interop.Outlook.MAPIFolder Folder)
        {
            this.m_folder = Folder;
            
 
        }

        #endregion

        #region Add-in Express automatic code - only Add-in Express can delete or modify the next lines

        /// <summary>
        /// The as-cast gives null when the host application is not an Outlook _Application.
        /// </summary>
        public Microsoft.Office.Interop.Outlook._Application OutlookApp
        {
            get
            {
                return this.HostApplication as Microsoft.Office.Interop.Outlook._Application;
            }
        }
        #endregion

        /// <summary>
        /// Owns the designer-created ribbon controls and Outlook event components; GetContainer
        /// creates it on demand.
        /// </summary>
        System.ComponentModel.IContainer components;
    }
}
