/*
 * Filters text bound for SQL or HTML by deleting or encoding characters that carry meaning in
 * queries or markup, and turns loose string values into invariant-culture text. UsSQLCharMethod
 * holds the filters, which differ only in which characters they remove or encode and whether they
 * trim. UsSQLCharSearchBad exposes these filters as string extension methods, along with number
 * and date conversions from UsKExten. The parameter classes only carry defaults set in their
 * constructors. Each filter returns "" for null or empty input, so callers never get null back.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using RallaNex.BrateBex.Models;
using RallaNex.BrateBex.Resources;

namespace RallaNex.BrateBex
{
    ///<summary>
    ///屏蔽部分字符
    ///屏蔽部分关键字
    ///</summary>
    public class UsSQLCharMethod
    {

        #region SQL参数替换
        /// <summary>
        /// 查询关键字
        /// </summary>
        /// <param name="isIn">没有处理'符号，isin默认false，请注意处理</param>
        /// <returns></returns>
        public static string UsSearchBadChar(string str, bool isIn = false)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            else
            {

                // Removes LIKE wildcards (% and _), bracket character classes and both plain and
                // curly single quotes. For example, "a_b, 'c';" becomes "ab, c;" here and then "ab
                // c" after the steps below.
                str = str.Replace("%", "")
                    .Replace("[", "")
                    .Replace("]", "")
                    .Replace("_", "")
                    .Replace("‘", "")
                    .Replace("'", "");

                str = str.Replace(";", "");

                // Commas survive only when isIn is true, so a list such as "1,2,3" stays intact
                // for an IN clause. With the default false it becomes "123".
                if (!isIn)
                {
                    str = str.Replace(",", "");
                }

                // Trim runs after all removals, so input that shrinks to spaces, such as " % ",
                // returns an empty string.
                str = str.Trim();
                return str;
            }
        }
        #endregion

        /// <summary>
        /// 基本字符过滤
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string UsSearchBadCharBasic(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }

            // Removes the same set as UsSearchBadChar plus the backtick, but keeps semicolons and
            // commas, so "a;b,c" comes back unchanged.
            str = str
                .Replace("%", "")
                .Replace("[", "")
                .Replace("]", "")
                .Replace("_", "")
                .Replace("`", "")
                .Replace("‘", "");

            str = str.Replace("'", "");

            str = str.Trim();
            return str;
        }

        /// <summary>
        /// Strips %, [, ], _, backtick, caret and the plain single quote, then trims. Unlike the
        /// filters above, it leaves the curly quote ‘ in place.
        /// </summary>
        public static string UsSearchBadCharHTML(string str)
        {

            if (string.IsNullOrEmpty(str))
            {
                return "";
            }

            str = str
                .Replace("%", "")
                .Replace("[", "")
                .Replace("]", "")
                .Replace("_", "")
                .Replace("`", "").Replace("^", "");

            str = str.Replace("'", "");

            str = str.Trim();
            return str;
        }
        /// <summary>
        /// 不去空
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string UsSearchBadCharHTMLV2(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }

            // Strings of one or two characters are returned as they are, without encoding or
            // trimming, so "<" or " a" come back unchanged.
            if (str.Length <= 2)
            {
                return str;
            }

            // Angle brackets, % and [ are encoded as HTML entities rather than removed, and ] is
            // left alone. For example, "a<%b" becomes "a&lt;&#x25;b".
            str = str
                .Replace("<", "&lt;")
                .Replace(">", "&gt;");

            str = str.Replace("%", "&#x25;")
               .Replace("[", "&#x5B;");

            // The plain single quote is the only character deleted outright; Trim below still
            // strips leading and trailing whitespace.
            str = str.Replace("'", "");

            str = str.Trim();
            return str;
        }
    }

    public class USSQLCharAddPara
    {
        public USSQLCharAddPara()
        {

        }
    }
    /// <summary>
    /// A new instance compares with Equal, links with And, has no APara and has forceCreate off.
    /// </summary>
    public class USSQLCharPara
    {
        public USSQLCharPara()
        {


            oType = UsSQLCharOType.Equal;
            LType = UsSQLCharLType.And;
            APara = null;
            forceCreate = false;
        }

        public UsSQLCharOType oType { get; set; }
        public UsSQLCharLType LType { get; set; }
        public USSQLCharAddPara APara { get; set; }
        public bool forceCreate { get; set; }
    }

    public class UsSQLCharPara
    {
        public UsSQLCharPara()
        {
            dFormat = UsSQLDateFormat.F112;
            Zhi = @"update";
            LType = UsSQLCharLType.And;
            forceCreate = false;
            dbType = UsKDBType.Unis;
        }

        public UsSQLDateFormat dFormat { get; set; }
        public string Zhi { get; set; }
        public UsSQLCharLType LType { get; set; }
        public bool forceCreate { get; set; }
        public UsKDBType dbType { get; set; }
    }

    /// <summary>
    /// SQL输入类型
    /// </summary>
    public enum UsSQLInpType
    {
        /// <summary>
        /// 整型 number
        /// </summary>
        QInt = 1,
        /// <summary>
        /// 小数 float
        /// </summary>
        QFloat = 2,
        /// <summary>
        /// 字符串 varchar
        /// </summary>
        QChar = 3,
        /// <summary>
        /// 大字符串 text
        /// </summary>
        QLargeChar = 4,
        /// <summary>
        /// 二进制 blob
        /// </summary>
        QByte = 5,
        /// <summary>
        /// 日期 date
        /// </summary>
        QDate = 6,
        /// <summary>
        /// 日期时间 datetime
        /// </summary>
        QDateTime = 7
    }

    /// <summary>
    /// SQL字符串处理过滤敏感字符等
    /// 用于非SQL语句传入时使用
    /// SQL语句传入的Para应处理成string
    /// </summary>
    public static class UsSQLCharSearchBad
    {
        /// <summary>
        /// HTML过滤敏感字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string UsSearchBadCharHTML(this string str)
        {
            return UsSQLCharMethod.UsSearchBadCharHTML(str);
        }
        /// <summary>
        /// 过滤敏感字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string UsSQLSearchBadCharV2(this string str)
        {
            return UsSQLCharMethod.UsSearchBadChar(str, false);
        }
        /// <param name="str"></param>
        /// <returns></returns>
        [Description("过滤时间格式")]
        public static string UsSQLSearchBadCharV2_Date(this string str)
        {
            // Runs the same filter with the same arguments as UsSQLSearchBadCharV2, so no date
            // format is checked here and commas are removed.
            return UsSQLCharMethod.UsSearchBadChar(str, false);
        }
        /// <summary>
        /// 传入SQL的Where IN 条件过滤
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [Description("过滤IN格式，对于ZoneID不能过滤")]
        public static string UsSQLSearchBadCharV2_In(this string str)
        {
            // Passes isIn as true, so the commas separating IN values are kept while the other
            // characters are still removed.
            return UsSQLCharMethod.UsSearchBadChar(str, true);
        }
        /// <summary>
        /// 转国际通用模式，及非SQL语句传入后转为字符
        /// 直接当字符串使用，一定要加''
        /// </summary>
        /// <param name="sValue">字符串值</param>
        /// <returns></returns>
        public static string UsExtParaToInt(this string sValue)
        {
            // The handling of unparseable input lives in UsKExten.Ext_ToInt; this method only
            // formats that method's result as text.
            return UsKExten.Ext_ToInt(sValue).ToString();
        }
        /// <summary>
        /// 转国际通用模式，及非SQL语句传入后转为字符
        /// 直接当字符串使用，一定要加''
        /// </summary>
        /// <param name="sValue">字符串值</param>
        /// <returns></returns>
        public static string UsExtParaToToSingle(this string sValue)
        {
            // InvariantCulture keeps '.' as the decimal separator, so 1.5 becomes "1.5" even under
            // a culture that writes "1,5".
            return UsKExten.Ext_ToSingle(sValue).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 转国际通用模式，及非SQL语句传入后转为字符
        /// 直接当字符串使用，一定要加''
        /// </summary>
        /// <param name="sValue">字符串值</param>
        /// <returns></returns>
        public static string UsExtParaToDateTime(this string sValue)
        {
            // Invariant formatting writes month/day/year with a 24-hour time, whatever the server
            // culture.
            return UsKExten.Ext_ToDateTime(sValue).ToString(CultureInfo.InvariantCulture);
        }
    }
}
