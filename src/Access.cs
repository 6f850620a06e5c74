/*
 * Holds one account name with eleven independent permission flags covering folder visibility,
 * reading, editing, creating and deleting items, subfolders, read status, private items and
 * administration. Each value is a plain field behind a get/set property with no validation, so
 * callers set each flag separately.
 */
namespace jalmeto
{
    class Access
    {
        /// <summary>
        /// Left null until assigned; this class does not tie any flag to it.
        /// </summary>
        private string m_account;
        private bool m_folder_visable;
        private bool m_read_items;
        private bool m_edit_items;
        private bool m_create_items;
        private bool m_create_sub_folders;
        private bool m_modify_read_status;
        /// <summary>
        /// The private-item flags are independent of the general ones: setting read_private_items
        /// does not set read_items, or the other way round.
        /// </summary>
        private bool m_private_items_visable;
        private bool m_read_private_items;
        private bool m_edit_private_items;
        private bool m_delete_items;
        private bool m_administrator;

        public string account { get { return m_account; } set { m_account = value; } }
        public bool folder_visable { get { return m_folder_visable; } set { m_folder_visable = value; } }
        public bool read_items { get { return m_read_items; } set { m_read_items = value; } }
        public bool edit_items { get { return m_edit_items; } set { m_edit_items = value; } }
        public bool create_items { get { return m_create_items; } set { m_create_items = value; } }
        public bool create_sub_folders { get { return m_create_sub_folders; } set { m_create_sub_folders = value; } }
        public bool modify_read_status { get { return m_modify_read_status; } set { m_modify_read_status = value; } }
        public bool private_items_visable { get { return m_private_items_visable; } set { m_private_items_visable = value; } }
        public bool read_private_items { get { return m_read_private_items; } set { m_read_private_items = value; } }
        public bool edit_private_items { get { return m_edit_private_items; } set { m_edit_private_items = value; } }
        public bool delete_items { get { return m_delete_items; } set { m_delete_items = value; } }
        public bool administrator { get { return m_administrator; } set { m_administrator = value; } }

        /// <summary>
        /// Sets nothing, so a new instance starts with account null and every flag false (the C#
        /// defaults), and each right must be granted explicitly.
        /// </summary>
        public Access()
        {


        }
    }
}
