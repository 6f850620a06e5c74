/*
 * Holds the sync and conflict settings, with defaults set in the constructor; OptionsMapi derives
 * from it to load and store them per profile, and options_page shows them.
 */
namespace jalmeto
{
    class Options
    {
        /// <summary>
        /// The options page uses 0 for sync only changes and 1 for sync all; other values are
        /// stored as given.
        /// </summary>
        private int m_sync_mode;
        /// <summary>
        /// The options page maps 0 to 3 to duplicate changes, latest modification, keep my copy and
        /// keep other copy.
        /// </summary>
        private int m_conflict_mode;
        private bool m_sync_on_select;
        private bool m_sync_on_startup;
        private bool m_sync_background;
        private bool m_show_progress;
        /// <summary>
        /// Kept as text rather than a number because it round-trips through a text box and a string
        /// buffer; nothing here checks that it parses.
        /// </summary>
        private string m_sync_freq;

        public int sync_mode { get { return m_sync_mode; } set { m_sync_mode = value; } }
        public int conflict_mode { get { return m_conflict_mode; } set { m_conflict_mode = value; } }
        public bool sync_on_select { get { return m_sync_on_select; } set { m_sync_on_select = value; } }
        public bool sync_on_startup { get { return m_sync_on_startup; } set { m_sync_on_startup = value; } }
        public bool sync_background { get { return m_sync_background; } set { m_sync_background = value; } }
        public bool show_progress { get { return m_show_progress; } set { m_show_progress = value; } }
        public string sync_freq { get { return m_sync_freq; } set { m_sync_freq = value; } }

        public Options()
        {
            //Set defaults
            m_sync_mode = 0; // sync only changes
            m_conflict_mode = 0; // duplicate changes
            m_sync_on_select = true;
            m_sync_on_startup = true;
            m_sync_background = true;
            m_show_progress = false;
            // The default interval text stays in place until OptionsMapi.Initialize overwrites it.
            m_sync_freq = "10";
        }
    }
}
