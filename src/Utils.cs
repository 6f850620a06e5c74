/*
 * Appends timestamped diagnostic lines to log.txt in a fixed folder under the user's roaming
 * application data. It creates the folder when it is missing and deletes the file once it grows
 * past 200000 bytes.
 */
using System;
using System.IO;


namespace jalmeto
{
    internal static class Utils
    {
        public static void LogMessage(string msg)
        {
            string pUSER_CFG_PATH =
              Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Dorvizo\\GMS Outlook Addin";

            string pLOG_FILENAME = pUSER_CFG_PATH + "\\" + "log.txt";

            if (!Directory.Exists(pUSER_CFG_PATH))
            {
                Directory.CreateDirectory(pUSER_CFG_PATH);
            }

            // Check the file size and delete it if exceeds 200K
            var pLog = new FileInfo(pLOG_FILENAME);
            // The check runs before the write, so the file can pass the limit by one line until
            // the next call deletes it and the append creates it again.
            if (pLog.Exists && pLog.Length > 200000)
            {
                File.Delete(pLOG_FILENAME);
            }

            // Add a timestamp to each line for diagnostics
            var pTimestamp = string.Format("{0:dd MMM yyyy HH:mm:ss.fff}", DateTime.Now);
            var pMsg = string.Format("{0} {1}", pTimestamp, msg);
            try
            {
                var pWorkFile = new StreamWriter(pLOG_FILENAME, true);
                pWorkFile.WriteLine(pMsg);
                pWorkFile.Flush();
                pWorkFile.Close();
            }
            catch
            {
            }
        }
    }
}
