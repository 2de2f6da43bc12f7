/*
 * Times code in milliseconds with one Stopwatch per instance. StartWatch must run first because it
 * creates the watch. GetWatch logs the elapsed time without stopping, and EndWatch stops it and
 * returns the time without logging.
 */
using System.Diagnostics;
using System.Reflection;
using RallaNex.BrateBex.UsFile;

namespace RallaNex.BrateBex
{
    public class UsKTimeWatch
    {
        private Stopwatch sw;

        public void StartWatch()
        {
            sw = new Stopwatch();
            sw.Start();
        }

        public long GetWatch(string RunTime = "RunTime")
        {
            var t = sw.ElapsedMilliseconds;
            var str = RunTime + "：" + t.ToString();

            UsKFileLogTools.AddLog(MethodBase.GetCurrentMethod().Name + "()" + "：" + str);

            return t;
        }

        public long EndWatch(string RunTime = "RunTime")
        {
            sw.Stop();
            var t = sw.ElapsedMilliseconds;
            var str = RunTime + "：" + t.ToString();
            return t;
        }

        public void WatchLog(long t, string sInfo, int iMin = 2000)
        {
            // Only times strictly above iMin are logged: with the default 2000, 2000 ms is skipped
            // and 2001 ms is written.
            if (t > iMin)
            {
                UsKFileLogTools.AddLog(MethodBase.GetCurrentMethod().Name + "()" + "：" + t.ToString() + "   " + sInfo);

            }


        }
    }
}
