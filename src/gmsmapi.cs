/*
 * Exposes a native library's exported functions to managed code through P/Invoke, alongside a
 * small IMapi interface with Initialize and Save. The Get functions read per-profile settings as
 * ints, and Set functions with the same profile-plus-int shape write them back. The background
 * frequency is the exception and travels as text. Folder functions are keyed by a pair of store ID
 * and folder ID strings. Entries without an explicit CharSet still marshal strings as ANSI, which
 * is the DllImport default.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace jalmeto
{
    interface IMapi
    {
        void Initialize();
        void Save();
    }
    public static class MapiUtil
    {
        [DllImport("gmsmapi32.dll")]
        public static extern int GetSyncOnStartup(string profile);
        [DllImport("gmsmapi32.dll")]
        public static extern int GetSyncOnSelect(string profile);
        [DllImport("gmsmapi32.dll")]
        public static extern int GetSyncBackground(string profile);
        [DllImport("gmsmapi32.dll")]
        public static extern int GetShowProgress(string profile);
        [DllImport("gmsmapi32.dll")]
        public static extern int GetSyncMode(string profile);
        [DllImport("gmsmapi32.dll")]
        public static extern int GetConflictMode(string profile);
        /// <summary>
        /// The caller creates the StringBuilder with a capacity of at least size and passes that
        /// size. The marshaler gives the native side a buffer of that capacity and copies the
        /// written text back into the builder after the call.
        /// </summary>
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern void GetSyncBackgroundFreq(string profile, StringBuilder strBuff, int size);

        [DllImport("gmsmapi32.dll")]
        public static extern void SetSyncOnStartup(string profile, int value);
        [DllImport("gmsmapi32.dll")]
        public static extern void SetSyncOnSelect(string profile, int value);
        [DllImport("gmsmapi32.dll")]
        public static extern void SetSyncBackground(string profile, int value);
        [DllImport("gmsmapi32.dll")]
        public static extern void SetShowProgress(string profile, int value);
        [DllImport("gmsmapi32.dll")]
        public static extern void SetSyncMode(string profile, int value);
        [DllImport("gmsmapi32.dll")]
        public static extern void SetConflictMode(string profile, int value);
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)] 
        public static extern void SetSyncBackgroundFreq(string profile, string value);

        /// <summary>
        /// Uses the same caller-allocated buffer pattern as GetSyncBackgroundFreq, filling strBuff
        /// for the folder named by the storeID and folderID pair.
        /// </summary>
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)] 
        public static extern void GetACLList(string storeID, string folderID, StringBuilder strBuff, int size);
        /// <summary>
        /// Unlike GetACLList, the list goes in as an ordinary string, so no buffer or size is
        /// needed.
        /// </summary>
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern void SetACLList(string storeID, string folderID, string access_list, int include_sub_folder);
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern int GetMyAccessRight(string storeID, string folderID);
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern int IsSynchronised(string storeID, string folderID);
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern void OnFolderSelect(string storeID, string folderID);
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern void SyncAB(string storeID);
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern void GetDelegateAccounts(string storeID);
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern void AdvSettings(string storeID);
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern void ErrorLog(string storeID);
        /// <summary>
        /// These entry points take no arguments and return nothing, so callers get no status back
        /// from them.
        /// </summary>
        [DllImport("gmsmapi32.dll")]
        public static extern void AboutDialog();
        [DllImport("gmsmapi32.dll")]
        public static extern void SyncMail();
        [DllImport("gmsmapi32.dll")]
        public static extern void SyncMailHeadersOnly();
        [DllImport("gmsmapi32.dll")]
        public static extern void SyncCollaboration();
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern int IsIMAPOnLine(string storeID);
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern int IsCollabOnLine(string storeID);
        [DllImport("gmsmapi32.dll", CharSet = CharSet.Ansi)]
        public static extern void InitializeOffline(string storeID);
        [DllImport("gmsmapi32.dll")]
        public static extern void UninitializeOffline();
        [DllImport("gmsmapi32.dll")]
        public static extern void cancelThreadGMS();
    }
}
