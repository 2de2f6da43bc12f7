using System;
using System.IO;
using System.Text;

namespace RallaNex.BrateBex.UsFile
{
    /// <summary>
    /// File log: one file a day under the program's Log folder.
    /// </summary>
    public class UsKFileLogTools
    {
        private static readonly object locker = new object();

        public static bool AddLog(string msg, LogType type)
        {
            return AddLog(msg, null, type);
        }

        /// <summary>
        /// Appends one entry (time, type, message, exception text). Never throws, since callers log
        /// from their catch blocks; false when the entry could not be written.
        /// </summary>
        public static bool AddLog(string msg, Exception e = null, LogType type = LogType.All_Log)
        {
            try
            {
                var now = UsKDateTools.Now();
                string folder = UsKMapPath.UsPath("Log");
                string entry = now.ToString(UsDateToolsFormatStr.yyyy_MM_dd_HH_mm_ss) + " [" + type + "] " + msg
                    + (e == null ? "" : Environment.NewLine + e) + Environment.NewLine;
                lock (locker)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, now.ToString("yyyyMMdd") + ".log"), entry, Encoding.UTF8);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
