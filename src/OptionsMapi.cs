/*
 * Loads and saves the Options values for one mail profile through MapiUtil calls. Initialize reads
 * each setting by profile name into the inherited properties, and Save writes them back. Callers
 * construct it with a profile, call Initialize before reading values, edit the properties, then
 * call Save. Booleans travel as integers: any positive value read counts as true, and writes use 1
 * or 0.
 */
using System.Text;

namespace jalmeto
{
    class OptionsMapi : Options, IMapi
    {
        /// <summary>
        /// The profile name is passed to every MapiUtil call and is set once, in the constructor.
        /// </summary>
        private string m_profile;

        public void Initialize() 
        {
            // A fixed 1000-character buffer that GetSyncBackgroundFreq fills; its Capacity is
            // passed alongside as the buffer size.
            StringBuilder lpszSyncFreq = new StringBuilder(1000);

            // Only results above zero count as enabled, so both zero and negative results turn the
            // option off.
            if (MapiUtil.GetSyncOnStartup(m_profile) > 0 )
            {
                sync_on_startup = true;
            }
            else
            {
                sync_on_startup = false;
            }

            if (MapiUtil.GetSyncOnSelect(m_profile) > 0)
            {
                sync_on_select = true;
            }
            else
            {
                sync_on_select = false;
            }

            if (MapiUtil.GetSyncBackground(m_profile) > 0)
            {
                sync_background = true;
            }
            else
            {
                sync_background = false;
            }

            if (MapiUtil.GetShowProgress(m_profile) > 0)
            {
                show_progress = true;
            }
            else
            {
                show_progress = false;
            }

            // The integer modes are copied without range checks; the options page shows the first
            // choice for values it does not know.
            sync_mode = MapiUtil.GetSyncMode(m_profile);
            conflict_mode = MapiUtil.GetConflictMode(m_profile);

            MapiUtil.GetSyncBackgroundFreq(m_profile, lpszSyncFreq, lpszSyncFreq.Capacity);

            // Whatever text was written into the buffer becomes the frequency string.
            sync_freq = lpszSyncFreq.ToString();
        }

        /// <summary>
        /// Writes every setting whether or not it changed, mapping each bool to 1 or 0 so that
        /// Initialize's greater-than-zero test reads it back unchanged.
        /// </summary>
        public void Save()
        {
            if (sync_on_startup)
            {
                MapiUtil.SetSyncOnStartup(m_profile, 1);
            }
            else
            {
                MapiUtil.SetSyncOnStartup(m_profile, 0);
            }

            if (sync_on_select)
            {
                MapiUtil.SetSyncOnSelect(m_profile, 1);
            }
            else
            {
                MapiUtil.SetSyncOnSelect(m_profile, 0);
            }

            if (sync_background)
            {
                MapiUtil.SetSyncBackground(m_profile, 1);
            }
            else
            {
                MapiUtil.SetSyncBackground(m_profile, 0);
            }

            if (show_progress)
            {
                MapiUtil.SetShowProgress(m_profile, 1);
            }
            else
            {
                MapiUtil.SetShowProgress(m_profile, 0);
            }

            MapiUtil.SetSyncMode(m_profile, sync_mode);

            MapiUtil.SetConflictMode(m_profile, conflict_mode);

            // The frequency goes out as the raw string, so text typed on the page is stored
            // exactly as entered.
            MapiUtil.SetSyncBackgroundFreq(m_profile, sync_freq);
        }

        /// <summary>
        /// Reads nothing; the properties keep the Options defaults until Initialize runs.
        /// </summary>
        public OptionsMapi(string profile)
        {
            m_profile = profile;
        }
    }
}
