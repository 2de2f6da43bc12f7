/*
 * Date helpers. Now wraps the local DateTime.Now, and the format helpers hand out fixed patterns;
 * the "yyyy-MM-dd HH:mm:ss" pattern is also the stamp the file log writes before each entry.
 */
using System;

namespace RallaNex.BrateBex
{
    public enum UsDateToolsFormat
    {
        /// <summary>yyyyMMdd</summary>
        YYYYMMDD
    }

    public class UsDateToolsFormatStr
    {
        public const string yyyy_MM_dd_HH_mm_ss = "yyyy-MM-dd HH:mm:ss";
    }

    public class UsKDateTools
    {
        public static DateTime Now()
        {
            return DateTime.Now;
        }

        /// <summary>The date as text; YYYYMMDD is the only format.</summary>
        public static string BrateBexDateFormat(DateTime date, UsDateToolsFormat format)
        {
            // The format argument is not read, so every call gives the eight-digit yyyyMMdd form
            // whatever value is passed.
            return date.ToString("yyyyMMdd");
        }
    }

    public class UsKDateTimeTools
    {
        public static string UsK_DateTimeFormat()
        {
            // Returns the same constant the file log uses, so any text built with it matches the
            // log stamps.
            return UsDateToolsFormatStr.yyyy_MM_dd_HH_mm_ss;
        }
    }
}
