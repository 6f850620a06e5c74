/*
 * Holds per-folder sharing settings and ties them to an Outlook MAPIFolder. Folder keeps two sync
 * settings, a subfolder flag and a list of Access entries, one per account. FolderMapi.Initialize
 * reads the caller's rights, the sync state and an ACL string through MapiUtil, parses that string
 * into Access objects, and then reads or seeds two named properties on mail folders. Save reverses
 * this: it serialises access_list into the same delimited format, writes it with SetACLList, and
 * then writes the properties back. The Folder property must be set before Initialize, because a
 * null folder leaves the list empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Office.Interop.Outlook;

namespace jalmeto
{
    /// <summary>
    /// Plain settings holder with defaults of complete_message 1 and both flags false; access_list
    /// has only a getter, so callers edit the list in place.
    /// </summary>
    class Folder
    {
        private Boolean m_sync_send_recv;
        private int m_complete_message;
        private Boolean m_apply_sub_folder;
        private List<Access> m_access_list;

        public Boolean sync_send_recv
        {
            get { return m_sync_send_recv; }
            set { m_sync_send_recv = value; }
        }

        public int complete_message
        {
            get { return m_complete_message; }
            set { m_complete_message = value; }
        }

        public Boolean apply_sub_folder
        {
            get { return m_apply_sub_folder; }
            set { m_apply_sub_folder = value; }
        }

        public List<Access> access_list
        {
            get { return m_access_list; }
        }

        public Folder()
        {
            m_sync_send_recv = false;
            m_complete_message = 1;

            m_apply_sub_folder = false;
            if (m_access_list == null)
            {
                m_access_list = new List<Access>();
            }
        }
    }

    class FolderMapi : Folder, IMapi
    {
        /// <summary>
        /// Named properties addressed by schema name through PropertyAccessor; both are read and
        /// written as integers.
        /// </summary>
        private const string NP_SYNC_SEND_RECV = "http://schemas.microsoft.com/mapi/id/{3968CEF3-F4AA-5C4F-AB28-0A10AA64D9F6}/810E0003";
        private const string NP_SYNC_COMPLETE_MESSAGE = "http://schemas.microsoft.com/mapi/id/{3968CEF3-F4AA-5C4F-AB28-0A10AA64D9F6}/810D0003";

        private Microsoft.Office.Interop.Outlook.MAPIFolder m_folder;
        private Boolean m_administer;
        private Boolean m_synchronised;

        public Microsoft.Office.Interop.Outlook.MAPIFolder Folder
        {
            get { return m_folder; }
            set { m_folder = value; }
        }

        public Boolean Administer
        {
            get { return m_administer; }
            set { m_administer = value; }
        }

        public Boolean Synchronised
        {
            get { return m_synchronised; }
            set { m_synchronised = value; }
        }

        /// <summary>
        /// Resets apply_sub_folder and clears the list first, so repeated calls do not stack
        /// entries; with a null Folder it returns before touching Administer or Synchronised.
        /// </summary>
        public void Initialize()
        {
            // The capacity of 10000 is passed to GetACLList as the buffer size it may fill.
            StringBuilder data = new StringBuilder(10000);

            apply_sub_folder = false;
            access_list.Clear();

            if (this.Folder == null)
            {
                return;
            }

            // Bit 256 is the same bit the ACL parsing maps to administrator; for example, rights
            // 259 (256|2|1) give true.
            if ((MapiUtil.GetMyAccessRight(this.Folder.StoreID, this.Folder.EntryID) & 256) > 0)
            {
                Administer = true;
            }
            else
            {
                Administer = false;
            }

            if (MapiUtil.IsSynchronised(this.Folder.StoreID, this.Folder.EntryID) > 0)
            {
                Synchronised = true;
            }
            else
            {
                Synchronised = false;
            }

            MapiUtil.GetACLList(this.Folder.StoreID, this.Folder.EntryID, data, data.Capacity);
            if (data.Length > 0)
            {
                // Records are separated by U+001E, and each record holds account, U+001F, rights,
                // U+001F, web rights; empty records, such as one after a trailing separator, are
                // skipped.
                string[] account_list = data.ToString().Split(new char[] { '\u001E' });
                foreach (string account_acl in account_list)
                {
                    if (account_acl.Length > 0)
                    {
                        string[] access_data = account_acl.Split(new char[] { '\u001F' });

                        // A record with fewer than three fields throws IndexOutOfRangeException,
                        // and a non-numeric field throws FormatException; either one ends
                        // Initialize before the sync properties are read.
                        uint access_right = Convert.ToUInt32(access_data[1]);
                        uint webaccess_right = Convert.ToUInt32(access_data[2]);

                        Access access = new Access();
                        access.account = access_data[0];
                        // Example: access_right 27 = 16|8|2|1 gives visible, read, edit and
                        // create, with delete and administrator false.
                        access.folder_visable = ((access_right & 1u) == 0u) ? false : true;
                        access.read_items = ((access_right & 2u) == 0u) ? false : true;
                        access.edit_items = ((access_right & 8u) == 0u) ? false : true;
                        access.create_items = ((access_right & 16u) == 0u) ? false : true;
                        access.create_sub_folders = ((access_right & 64u) == 0u) ? false : true;
                        access.delete_items = ((access_right & 128u) == 0u) ? false : true;
                        access.administrator = ((access_right & 256u) == 0u) ? false : true;
                        // Mail folders take modify_read_status from bit 4 and ignore the second
                        // number; other folders take the private-item flags from it and force
                        // modify_read_status false.
                        if (this.Folder.DefaultItemType == Microsoft.Office.Interop.Outlook.OlItemType.olMailItem)
                        {
                            access.modify_read_status = ((access_right & 4u) == 0u) ? false : true;
                            access.private_items_visable = false;
                            access.read_private_items = false;
                            access.edit_private_items = false;
                        }
                        else
                        {
                            access.private_items_visable = ((webaccess_right & 1u) == 0u) ? false : true;
                            access.read_private_items = ((webaccess_right & 2u) == 0u) ? false : true;
                            access.edit_private_items = ((webaccess_right & 8u) == 0u) ? false : true;
                            access.modify_read_status = false;
                        }
                        access_list.Add(access);
                    }
                }
            }

            // Runs only after the ACL list has been built, and does nothing for non-mail folders.
            InitializeSyncProperties();

            return;
        }

        /// <summary>
        /// When a property cannot be read, the exception is logged and a default is written back,
        /// so reading settings can change the folder.
        /// </summary>
        private void InitializeSyncProperties()
        {
            if (this.Folder.DefaultItemType != OlItemType.olMailItem)
            {
                return;
            }

            PropertyAccessor pa = m_folder.PropertyAccessor;

            object reply = null;
            try
            {
                reply = pa.GetProperty(NP_SYNC_COMPLETE_MESSAGE);
            }
            catch (System.Exception ex)
            {
                Utils.LogMessage("21000 Exception GetProperty Sync Complete Message " + ex.ToString());
            }

            if (reply == null)
            {
                complete_message = 1;
                pa.SetProperty(NP_SYNC_COMPLETE_MESSAGE, complete_message);
            }
            else
            {
                // The cast expects a boxed int; a value of any other type throws
                // InvalidCastException.
                complete_message = (int)reply;
            }

            reply = null;
            try
            {
                reply = pa.GetProperty(NP_SYNC_SEND_RECV);
            }
            catch (System.Exception ex)
            {
                Utils.LogMessage("21001 Exception GetProperty Sync on Send Receive " + ex.ToString());
            }

            if (reply == null)
            {
                sync_send_recv = true;
                pa.SetProperty(NP_SYNC_SEND_RECV, 1);
            }
            else
            {
                // Any nonzero stored value counts as enabled.
                if ((int)reply == 0)
                {
                    sync_send_recv = false;
                }
                else
                {
                    sync_send_recv = true;
                }
            }
        }



        /// <summary>
        /// Builds the string in the format Initialize parses, with U+001E only between records; one
        /// account "a" that is visible and readable gives "a", U+001F, "3", U+001F, "0". An empty
        /// list sends an empty string.
        /// </summary>
        public void Save()
        {
            StringBuilder data = new StringBuilder();

            int index = 0;
            foreach (Access access in access_list)
            {
                if (index != 0)
                {
                    data.Append('\u001E');
                }
                data.Append(access.account);
                data.Append('\u001F');
                data.Append(GetAccessRight(access).ToString());
                data.Append('\u001F');
                data.Append(GetWebMailAccessRight(access).ToString());

                index++;
            }

            if (apply_sub_folder == true)
            {
                // The last argument is 1 or 0 and mirrors apply_sub_folder for SetACLList.
                MapiUtil.SetACLList(this.Folder.StoreID, this.Folder.EntryID, data.ToString(), 1);
            }
            else
            {
                MapiUtil.SetACLList(this.Folder.StoreID, this.Folder.EntryID, data.ToString(), 0);
            }

            // Properties are written only after the ACL call returns.
            SaveSyncProperties();

            return;
        }

        /// <summary>
        /// Writes both properties whether or not they changed; non-mail folders are skipped, so
        /// their sync settings are never stored.
        /// </summary>
        private void SaveSyncProperties()
        {
            if (this.Folder.DefaultItemType != OlItemType.olMailItem)
            {
                return;
            }

            PropertyAccessor pa = m_folder.PropertyAccessor;
            pa.SetProperty(NP_SYNC_COMPLETE_MESSAGE, complete_message);

            if (sync_send_recv == true)
            {
                pa.SetProperty(NP_SYNC_SEND_RECV, 1);
            }
            else
            {
                pa.SetProperty(NP_SYNC_SEND_RECV, 0);
            }
        }

        /// <summary>
        /// Inverse of the parsing in Initialize; for example, visible, read and delete give 1|2|128
        /// = 131.
        /// </summary>
        private int GetAccessRight(Access access)
        {
            int access_right = 0;

            if (access.folder_visable == true)
            {
                access_right |= 1;
            }

            if (access.read_items == true)
            {
                access_right |= 2;
            }

            if (access.edit_items == true)
            {
                access_right |= 8;
            }

            if (access.create_items == true)
            {
                access_right |= 16;
            }

            if (access.create_sub_folders == true)
            {
                access_right |= 64;
            }

            // Bit 4 is added for any folder type, though Initialize reads it only for mail folders
            // and sets it false elsewhere.
            if (access.modify_read_status == true)
            {
                access_right |= 4;
            }

            if (access.delete_items == true)
            {
                access_right |= 128;
            }

            if (access.administrator == true)
            {
                access_right |= 256;
            }

            return access_right;
        }

        /// <summary>
        /// Maps the private-item flags to 1, 2 and 8; Initialize sets these false on mail folders,
        /// so there they give 0 unless a caller changes them.
        /// </summary>
        private int GetWebMailAccessRight(Access access)
        {
            int access_right = 0;

            if (access.private_items_visable == true)
            {
                access_right |= 1;
            }
            if (access.read_private_items == true)
            {
                access_right |= 2;
            }
            if (access.edit_private_items == true)
            {
                access_right |= 8;
            }
            return access_right;
        }
    }
}
