using System;
using System.IO;
using System.Web;

namespace FT.GenericBL
{
    /// <summary>
    /// Writes the log files in the site's App_Data folder
    /// </summary>
    public static class LogWriter
    {
        /// <summary>
        /// Lets one request at a time append to a log file
        /// </summary>
        private static readonly object objLogLock = new object();

        /// <summary>
        /// Appends one line to the log file of the module
        /// </summary>
        /// <param name="strPage">Page name</param>
        /// <param name="strMethod">Method name</param>
        /// <param name="strMessage">Message</param>
        /// <param name="strModule">Module, the log file's name</param>
        public static void WriteLog(string strPage, string strMethod, string strMessage, string strModule)
        {
            // Built from the application root, so the folder does not depend on the process's
            // current directory.
            string strFolder = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
            Directory.CreateDirectory(strFolder);
            // This lock only orders writers inside this app domain.
            lock (objLogLock)
            {
                // One tab-separated line per call, local time first; strModule "PG" writes
                // App_Data\PG.log.
                File.AppendAllText(Path.Combine(strFolder, strModule + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + strPage + "\t" + strMethod + "\t" + strMessage + Environment.NewLine);
            }
        }
    }
}
