/*
 * Loads global settings from a JSON file, applies them through UsKSetting, and watches the file so
 * each change re-reads and re-applies it. UsKSettingSet(path) maps the path and calls settingFile.
 * settingFile creates the shared watcher on first use, reads and deserializes the file, and starts
 * watching the file's directory filtered to that file name. The change handler logs the path and
 * runs settingFile again.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Reflection;
using System;
using RallaNex.BrateBex.Resources;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// 全局设置
    /// </summary>
    public class UsKSettingTools
    {
        private static string _systemSettingsModule => KRS_Standard_Model.systemSettingsModule;

        #region 文件监视
        private static UsKFileWatcherTools sw = null;

        /// <summary>
        /// Holds the lowercased full paths already being watched, so each path is watched once
        /// regardless of letter case or repeated loads.
        /// </summary>
        private static List<string> watchFiles = new List<string>();

        /// <summary>
        /// usconfigPath
        /// 如果文件发生更改，自行读取新文件
        /// </summary>
        /// <param name="sPath"></param>
        public static void UsKSettingSet(string sPath = "/usconfig/uskconfig.json")
        {
            sPath = UsKMapPath.UsPath(sPath);

            settingFile(sPath);
        }

        public static void UsKSettingSet(UsKSettingUnit setting)
        {
            UsKSetting.UsKRunSetting(setting);
        }

        private static void settingFile(string fullName)
        {
            instanceWatcher();

            KAPIResult rs = UsKFileTools.UsKFileRead(fullName);
            // A failed read returns before applying or watching, so a file that cannot be read is
            // not watched by that call.
            if (rs.result != 0)
            {
                return;
            }
            else
            {
                string jsonStr = rs.msg;

                UsKSettingUnit setting = UsKJSONTools.DeserializeObject<UsKSettingUnit>(jsonStr);

                UsKSettingSet(setting);

                string ckString = fullName.ToLower();

                // Reloads triggered by the watcher reach this point with a path already in the
                // list, so they start no second watch.
                if (!watchFiles.Contains(ckString))
                {
                    string sCheckPath = Path.GetDirectoryName(fullName);
                    string sFileFilter = Path.GetFileName(fullName);

                    sw.UsWatcherStrat(sCheckPath, sFileFilter);

                    watchFiles.Add(ckString);
                }
            }
        }

        private static void instanceWatcher()
        {
            // The watcher is created once and its handler subscribed once, so repeated loads do
            // not attach duplicate handlers.
            if (sw == null)
            {
                sw = new UsKFileWatcherTools();
                sw.OnChangeEvent += Sw_OnChangeEvent;
            }
        }

        private static void Sw_OnChangeEvent(object sender, OnChangeEventKArgs e)
        {
            string ckString = e.FullPath.ToLower();
            UsKFileLogTools.AddLog(_systemSettingsModule + MethodBase.GetCurrentMethod().Name + ":" + ckString);
#pragma warning disable CS8622
            settingFile(e.FullPath);
#pragma warning restore CS8622
        }
        #endregion
    }
}
