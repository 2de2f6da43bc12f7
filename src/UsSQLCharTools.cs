/*
 * Builds WHERE-clause fragments as strings. Every non-empty result starts with " AND " or " OR ",
 * so callers can append it straight onto an existing condition. The single-value builders check
 * the column and value, clean the value and format it into a bracketed-column template picked by
 * the operator enum. The date builder splits a range on a separator and wraps both ends in CONVERT
 * for SQL Server, or in backticks and quotes otherwise. The score builder maps text operator
 * aliases, and the multi-column builder ORs LIKE tests in parentheses. When a guard rejects the
 * input, the result is an empty string, so results can be concatenated without checks.
 */
using System;
using System.Collections.Generic;
namespace RallaNex.BrateBex
{
    /// <summary>
    /// 字符串检索语句生成
    /// 1.编码号检索
    /// 2.日期段落查询
    /// </summary>
    public class UsSQLCharTools
    {
        /// <summary>
        /// SQL字符型查询语句--单值匹配
        /// </summary>
        /// <param name="ColumnKey">字段名</param>
        /// <param name="ColumnValue">值</param>
        /// <param name="oType">查询类型：如EQUAL,</param>
        /// <param name="LType">逻辑关系：如 AND,OR</param>
        /// <param name="isReplaceBadChar">是否需要替换特殊符号</param>
        /// <param name="APara">附加条件(UsSQLCharLType.OH)</param>
        /// <param name="forceCreate">即使传的参数为空的时候依然生成检索语句</param>
        /// <returns></returns>
        public static string UsSQLSearchJoin(string ColumnKey, string ColumnValue, UsSQLCharOType oType = UsSQLCharOType.Equal, UsSQLCharLType LType = UsSQLCharLType.And, USSQLCharAddPara APara = null,
             bool forceCreate = false, bool isReplaceBadChar = true)
        {
            // Packs the loose arguments into a USSQLCharPara and hands off to the overload below.
            // isReplaceBadChar travels as a separate argument.
            string Rs = "";
            USSQLCharPara CPara = new USSQLCharPara();
            CPara.APara = APara;
            CPara.LType = LType;
            CPara.oType = oType;
            CPara.forceCreate = forceCreate;
            Rs = UsSQLSearchJoin(ColumnKey, ColumnValue, CPara, isReplaceBadChar);
            return Rs;
        }

        /// <summary>
        /// SQL字符型查询语句--单值匹配
        /// </summary>
        /// <param name="ColumnKey">字段名</param>
        /// <param name="ColumnValue">值</param>
        /// <param name="CPara">附加条件(UsSQLCharLType.OH)</param>
        /// <param name="isReplaceBadChar">是否需要替换特殊符号</param>
        /// <returns></returns>
        public static string UsSQLSearchJoin(string ColumnKey, string ColumnValue, USSQLCharPara CPara, bool isReplaceBadChar = true)
        {
            string Rs = "";
            // An empty column name returns "" even when forceCreate is set.
            if (string.IsNullOrEmpty(ColumnKey) )//条件名为空，不查询
            { return ""; }
            // The value is checked before and after cleaning, because cleaning can leave nothing.
            // forceCreate skips both checks. For example, with isReplaceBadChar false, column Col
            // and a null value give " AND [Col]=''".
            if (!CPara.forceCreate)
            {
                if (string.IsNullOrEmpty(ColumnValue))//条件值为空，不查询
                { return ""; }
            }
            if (isReplaceBadChar)
            {
                // The second argument is true only for the In operator.
                ColumnValue = UsSQLCharMethod.UsSearchBadChar(ColumnValue,CPara.oType==UsSQLCharOType.In);
            }
            if (!CPara.forceCreate)
            {
                if (string.IsNullOrEmpty(ColumnValue))//条件值为空，不查询
                { return ""; }
            }
            string tSql = "";
            switch (CPara.oType)
            {
                case UsSQLCharOType.Equal:
                    tSql = @"[{0}]='{1}'";
                    break;
                case UsSQLCharOType.Like:
                    tSql = @"[{0}] LIKE '%{1}%' ";
                    break;
                // Only this case reshapes the value with Ext_SplitIn and the "','" separator
                // before formatting, so the reshaped text, not the raw value, lands between the
                // template's quotes.
                case UsSQLCharOType.In:
                    tSql = @"[{0}] IN ('{1}')";
                    ColumnValue = UsKExten.Ext_SplitIn(ColumnValue, "','");
                    break;
                case UsSQLCharOType.NotEqual:
                    tSql = @"[{0}]!='{1}'";
                    break;
                case UsSQLCharOType.Greater:
                    tSql = @"[{0}]>'{1}'";
                    break;
                case UsSQLCharOType.GreaterEqual:
                    tSql = @"[{0}]>='{1}'";
                    break;
                case UsSQLCharOType.Less:
                    tSql = @"[{0}]<'{1}'";
                    break;
                case UsSQLCharOType.LessEqual:
                    tSql = @"[{0}]<='{1}'";
                    break;
                // Operators not listed here fall back to equality.
                default:
                    tSql = @"[{0}]='{1}'";
                    break;
            }
            // The value is trimmed after cleaning. For example, Name, " abc ", Like and And give "
            // AND [Name] LIKE '%abc%' ", keeping the template's trailing space.
            tSql = string.Format(tSql, ColumnKey, ColumnValue?.Trim());


            // Any LType other than Or gets the AND prefix.
            switch (CPara.LType)
            {
                case UsSQLCharLType.And:
                    tSql = " AND " + tSql;
                    break;
                case UsSQLCharLType.Or:
                    tSql = " OR " + tSql;
                    break;
                default:
                    tSql = " AND " + tSql;
                    break;
            }
            Rs = tSql;
            return Rs;
        }

        /// <summary>
        /// SQL字符型查询语句--单值匹配--sky@
        /// </summary>
        /// <param name="ColumnKey">字段名</param>
        /// <param name="ColumnValue">值</param>
        /// <param name="oType">查询类型：如EQUAL,</param>
        /// <param name="LType">逻辑关系：如 AND,OR</param>
        /// <param name="APara">附加条件(UsSQLCharLType.OH)</param>
        /// <param name="forceCreate">即使传的参数为空的时候依然生成检索语句</param>
        /// <returns></returns>
        public static string UsSQLSearchJoinSkyDID(string ColumnKey, string ColumnValue, UsSQLCharOType oType = UsSQLCharOType.Equal, UsSQLCharLType LType = UsSQLCharLType.And, USSQLCharAddPara APara = null,
             bool forceCreate = false)
        {
            string Rs = "";
            if (string.IsNullOrEmpty(ColumnValue))
            { return ""; }
            // IndexOf > 0 needs the first '@' after position 0. "A1@B2" switches to In, but "@A1"
            // stays a single value.
            if (ColumnValue.IndexOf("@") > 0)
            {
                // The value is cleaned and reshaped here. UsSQLSearchJoin then cleans it again,
                // because isReplaceBadChar is passed as true, and applies Ext_SplitIn a second
                // time because oType is now In.
                ColumnValue = UsSQLCharSearchBad.UsSQLSearchBadCharV2_In(ColumnValue);
                ColumnValue = UsKExten.Ext_SplitIn(ColumnValue, "','");
                oType = UsSQLCharOType.In;
            }
            USSQLCharPara CPara = new USSQLCharPara();
            CPara.APara = APara;
            CPara.LType = LType;
            CPara.oType = oType;
            CPara.forceCreate = forceCreate;
            Rs = UsSQLSearchJoin(ColumnKey, ColumnValue, CPara, true);
            return Rs;
        }

        /// <summary>
        /// SQL字符型查询语句--时间范围 {@2018-01-01@~2018-03-04@}
        /// </summary>
        /// <param name="ColumnKey">字段名</param>
        /// <param name="ColumnValue">值</param>
        /// <param name="dFormat">日期格式化 F23=2015-01-11 16:01:11;F112=[(CAST([DATE] AS CHAR)>='20180302')]</param>
        /// <param name="Zhi">起始日期和截至日期之前的间隔符，2017-10-09 0{纸}:0:0</param>
        /// <param name="LType">逻辑查询关系，一般为AND</param>
        /// <param name="forceCreate">即使传的参数为空的时候依然生成检索语句</param>
        /// <param name="dbType">大小写确认SQLServer/MySQL</param>
        /// <returns></returns>
        public static string UsSQLSearchJoin_Date(string ColumnKey, string ColumnValue, UsSQLDateFormat dFormat = UsSQLDateFormat.F112, string Zhi = "至", UsSQLCharLType LType = UsSQLCharLType.And,
             bool forceCreate = false, UsKDBType dbType= UsKDBType.SQLServer)
        {
            // The default SQLServer dbType selects the CONVERT branch of the overload below.
            UsSQLCharPara CPara = new UsSQLCharPara();
            CPara.dFormat = dFormat; CPara.Zhi = Zhi; CPara.LType = LType; CPara.forceCreate = forceCreate;
            CPara.dbType = dbType;
            return UsSQLSearchJoin_Date(ColumnKey, ColumnValue, CPara);
        }
        /// <summary>
        /// Same as the method above except that dbType defaults to MySQL, which selects the
        /// backtick branch.
        /// </summary>
        public static string UsSQLSearchJoin_Date_MySQL(string ColumnKey, string ColumnValue, UsSQLDateFormat dFormat = UsSQLDateFormat.F112, string Zhi = "至", UsSQLCharLType LType = UsSQLCharLType.And,
           bool forceCreate = false, UsKDBType dbType = UsKDBType.MySQL)
        {
            UsSQLCharPara CPara = new UsSQLCharPara();
            CPara.dFormat = dFormat; CPara.Zhi = Zhi; CPara.LType = LType; CPara.forceCreate = forceCreate;
            CPara.dbType = dbType;
            return UsSQLSearchJoin_Date(ColumnKey, ColumnValue, CPara);
        }
        /// <summary>
        /// SQL字符型查询语句--时间范围 {@2018-01-01@~2018-03-04@}
        /// </summary>
        /// <param name="ColumnKey">字段名</param>
        /// <param name="ColumnValue">值</param>
        /// <param name="para">附加查询设置</param>
        /// <returns></returns>
        public static string UsSQLSearchJoin_Date(string ColumnKey, string ColumnValue, UsSQLCharPara para)
        {
            string Rs = "";
            // Same guard order as the single-value builder: check the column, check the value,
            // clean it, then check the value again unless forceCreate is set.
            if (string.IsNullOrEmpty(ColumnKey))
            { return ""; }
            if (!para.forceCreate)
            {
                if (string.IsNullOrEmpty(ColumnValue))
                { return ""; }
            }
            ColumnValue = UsSQLCharMethod.UsSearchBadChar(ColumnValue);
            if (!para.forceCreate)
            {
                if (string.IsNullOrEmpty(ColumnValue))
                { return ""; }
            }
            string tSql = "";
            // Split with a char array breaks on every character of Zhi, not on the whole string.
            // With the default "至", "2018-01-01至2018-03-04" gives two parts.
            string[] tArr = ColumnValue.Trim().Split(para.Zhi.ToCharArray());
            string tStart = "";
            string tEnd = "";
            // Any part count other than two, such as no separator or several separators, returns
            // "". The exception is forceCreate, which uses the fixed range 1980-01-01 to
            // 2100-12-31.
            if (tArr.Length != 2)
            {
                if (!para.forceCreate)
                {
                    return "";
                }
                tStart = "1980-01-01";
                tEnd = "2100-12-31";
            }
            else
            {
                tStart = tArr[0].Trim();
                tEnd = tArr[1].Trim();
            }
            // This CONVERT with no style also serves any dFormat the switch does not list.
            string cFormat = "CONVERT (DATETIME, {0})";
            switch (para.dFormat)
            {
                case UsSQLDateFormat.F23://2015-01-11 16:01:11
                    cFormat = "CONVERT (DATETIME, {0})";
                    break;
                // Dashes are stripped so "2018-01-01" becomes "20180101", the yyyymmdd form that
                // SQL Server style 112 parses.
                case UsSQLDateFormat.F112://20151120
                    cFormat = "CONVERT (DATETIME, {0},112)";
                    tStart = tStart.Replace("-", "");
                    tEnd = tEnd.Replace("-", "");
                    break;
                case UsSQLDateFormat.F12://2015-11-20
                    cFormat = "CONVERT (DATETIME, {0},12)";
                    break;
                case UsSQLDateFormat.F8:
                    cFormat = "CONVERT (DATETIME, {0},8)";
                    break;
            }
            tSql = "([{0}] BETWEEN {1} AND {2} )";
            // For example, F112 on column D gives "([D] BETWEEN CONVERT (DATETIME, '20180101',112)
            // AND CONVERT (DATETIME, '20180304',112) )". Other database types ignore cFormat, but
            // F112's dash stripping above still applies to them.
            if (para.dbType == UsKDBType.SQLServer)
            {
                tSql = string.Format(tSql, ColumnKey, string.Format(cFormat, "'" + tStart + "'"), string.Format(cFormat, "'" + tEnd + "'"));
            }
            else
            {
                tSql = "(`{0}` BETWEEN '{1}' AND '{2}' )";
                tSql = string.Format(tSql, ColumnKey, tStart, tEnd);
            }

            switch (para.LType)
            {
                case UsSQLCharLType.And:
                    tSql = " AND " + tSql;
                    break;
                case UsSQLCharLType.Or:
                    tSql = " OR " + tSql;
                    break;
                default:
                    tSql = " AND " + tSql;
                    break;
            }
            Rs = tSql;
            return Rs;
        }

        /// <summary>
        /// SQL字符型查询语句--数据库某个字段大于某个值
        /// </summary>
        /// <param name="ColumnKey">数据库的字段名</param>
        /// <param name="ColumnValue">筛选的值</param>
        /// <param name="sCon">小于等于或大于等于，只能使用小于大于的简写</param>
        /// <param name="LType">是逻辑与还是或，默认与</param>
        /// <param name="forceCreate">即使没有值也生成检索语句</param>
        /// <param name="isString">是字符串，需要生成不同的检索语句</param>
        /// <returns></returns>
        public static string UsSQLSearchJoin_Score(string ColumnKey, string ColumnValue, string sCon, UsSQLCharLType LType = UsSQLCharLType.And, bool forceCreate = false, bool isString = false)
        {
            string Rs = "";
            // The value is cleaned before the guards. An empty column, value or sCon returns "".
            ColumnValue = UsSQLCharSearchBad.UsSQLSearchBadCharV2(ColumnValue);
            if (string.IsNullOrEmpty(ColumnKey))
            { return ""; }
            if (string.IsNullOrEmpty(ColumnValue))
            { return ""; }
            if (string.IsNullOrEmpty(sCon))
            { return ""; }
            string tSql = "";
            // Lowercasing lets "GT" or "LEQ" match the aliases. Symbol and text forms map to the
            // same operator.
            sCon = sCon.ToLower();
            string tckw = "";
            switch (sCon)
            {
                case ">":
                    tckw = ">";
                    break;
                case "gt":
                    tckw = ">";
                    break;
                case ">=":
                    tckw = ">=";
                    break;
                case "gte":
                    tckw = ">=";
                    break;
                case "geq":
                    tckw = ">=";
                    break;
                case "<":
                    tckw = "<";
                    break;
                case "lt":
                    tckw = "<";
                    break;
                case "<=":
                    tckw = "<=";
                    break;
                case "lte":
                    tckw = "<=";
                    break;
                case "leq":
                    tckw = "<=";
                    break;
            }
            // The numeric form has no quotes, and isString adds them. For example, Score, "gte"
            // and 60 give " AND ([Score]>=60 )".
            tSql = "([{0}]{1}{2} )";

            if (isString)
            {
                tSql = "([{0}]{1}'{2}' )";
            }

            tSql = string.Format(tSql, ColumnKey, tckw, ColumnValue);

            switch (LType)
            {
                case UsSQLCharLType.And:
                    tSql = " AND " + tSql;
                    break;
                case UsSQLCharLType.Or:
                    tSql = " OR " + tSql;
                    break;
                default:
                    tSql = " AND " + tSql;
                    break;
            }
            Rs = tSql;
            return Rs;
        }

        /// <summary>
        /// SQL字符型查询语句--单值匹配
        /// </summary>
        /// <param name="ColumnKey">字段名</param>
        /// <param name="ColumnValue">值</param>
        /// <param name="isReplaceBadChar">是否需要替换特殊符号</param>
        /// <returns></returns>
        public static string UsSQLSearchJoin_MulLike(List<string> ColumnKey, string ColumnValue, bool isReplaceBadChar = true)
        {
            string Rs = "";
            // A null or empty column list returns "".
            if (ColumnKey == null || ColumnKey.Count == 0)//条件名为空，不查询
            { return ""; }
            if (isReplaceBadChar)
            {
                ColumnValue = UsSQLCharMethod.UsSearchBadChar(ColumnValue);
            }
            // There is no forceCreate here, so an empty value, before or after cleaning, always
            // returns "".
            if (string.IsNullOrEmpty(ColumnValue))
            { return ""; }

            string tSql = " AND ({0}) ";
            string tLikes = "";
            // The first column starts the list and each later one is joined with OR. For example,
            // ["A","B"] and "x" give " AND ( [A] LIKE '%x%'  OR  [B] LIKE '%x%' ) ".
            foreach (var item in ColumnKey)
            {
                string tempItem = " [" + item + "] LIKE '%" + ColumnValue + "%' ";
                if (string.IsNullOrEmpty(tLikes))
                {
                    tLikes = tempItem;
                }
                else
                {
                    tLikes = tLikes + " OR " + tempItem;
                }
            }

            tSql = tSql.Replace("{0}", tLikes);
            Rs = tSql;
            return Rs;
        }
    }
}
