#region

using RallaNex.BrateBex.UsFile;

#endregion

namespace RallaNex.BrateBex
{
    /// <summary>
    /// Thin shortcuts that forward to UsKFileLogTools.AddLog with a fixed LogType per method name.
    /// </summary>
    public class UsKLogTools
    {
        /// <summary>
        ///     日志DEBUG类型
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="e"></param>
        public static void D(string msg, System.Exception e = null)
        {
            UsKFileLogTools.AddLog(msg, e, LogType.DEBUG);
        }

        /// <summary>
        ///     日志LookOver浏览日志
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="e"></param>
        public static void L(string msg, System.Exception e = null)
        {
            UsKFileLogTools.AddLog(msg, e, LogType.LookOver);
        }

        /// <summary>
        ///     日志WARN警告
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="e"></param>
        public static void W(string msg, System.Exception e = null)
        {
            UsKFileLogTools.AddLog(msg, e, LogType.WARN);
        }

        /// <summary>
        ///     日志ERROR错误
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="e"></param>
        public static void E(string msg, System.Exception e = null)
        {
            UsKFileLogTools.AddLog(msg, e, LogType.ERROR);
        }

        /// <summary>
        ///     日志SQL
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="e"></param>
        public static void SQL(string msg, System.Exception e = null)
        {
            UsKFileLogTools.AddLog(msg, e, LogType.SQL);
        }

        /// <summary>
        ///     日志SQL
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="e"></param>
        public static void SQL(System.Exception e, string msg)
        {
            // Argument order is swapped so callers can pass the exception first; the behaviour is
            // the same as the other SQL overload.
            UsKFileLogTools.AddLog(msg, e, LogType.SQL);
        }

        /// <summary>
        ///     日志SQL
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="e"></param>
        public static void SQL(string msg, object obj, System.Exception e = null)
        {
            // The object is appended as compact JSON with nulls omitted and names unchanged, using
            // the shared date format.
            msg = msg + ":" + UsKJSONTools.SerializeObjectV2(obj, true, true, false,
                      UsKDateTimeTools.UsK_DateTimeFormat());
            UsKFileLogTools.AddLog(msg, e, LogType.SQL);
        }

        /// <summary>
        ///     日志指定类型
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="e"></param>
        public static void A(string msg, LogType logtype = LogType.All_Log, System.Exception e = null)
        {
            UsKFileLogTools.AddLog(msg, e, logtype);
        }
    }
}
