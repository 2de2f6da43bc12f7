using System;
using System.Collections.Generic;
using System.IO;

namespace RallaNex.BrateBex.UsFile
{
    /// <summary>
    /// Watches files and raises OnChangeEvent with the full path of a watched file that changed.
    /// </summary>
    public class UsKFileWatcherTools
    {
        private readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();

        public event EventHandler<OnChangeEventKArgs> OnChangeEvent;

        public void UsWatcherStrat(string folder, string filter)
        {
            var watcher = new FileSystemWatcher(folder, filter);
            watcher.Changed += Watcher_Changed;
            watcher.EnableRaisingEvents = true;
            watchers.Add(watcher);
        }

        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Raised on a pool thread: a subscriber's exception is logged, not left to end the process.
            try
            {
                OnChangeEvent?.Invoke(this, new OnChangeEventKArgs { FullPath = e.FullPath });
            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog(nameof(UsKFileWatcherTools) + ":" + e.FullPath, ex, LogType.ErrorA);
            }
        }
    }

    public class OnChangeEventKArgs : EventArgs
    {
        public string FullPath { get; set; }
    }
}
