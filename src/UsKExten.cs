using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// Conversions and small helpers shared by the tools.
    /// </summary>
    public static class UsKExten
    {
        /// <summary>"" for null and DBNull, else the value's text.</summary>
        public static string Ext_IsDBNull(this object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        /// <summary>0 when the text is not a whole number.</summary>
        public static int Ext_ToInt(this string value)
        {
            return int.TryParse(value, out int r) ? r : 0;
        }

        public static float Ext_ToSingle(this string value)
        {
            return float.TryParse(value, out float r) ? r : 0f;
        }

        public static double Ext_ToDouble(this string value)
        {
            return double.TryParse(value, out double r) ? r : 0d;
        }

        public static decimal Ext_ToDecimal(this string value)
        {
            return decimal.TryParse(value, out decimal r) ? r : 0m;
        }

        /// <summary>DateTime.MinValue when the text is not a date.</summary>
        public static DateTime Ext_ToDateTime(this string value)
        {
            return DateTime.TryParse(value, out DateTime r) ? r : DateTime.MinValue;
        }

        public static string Ext_SQLBadChar_Basic(this string value)
        {
            return UsSQLCharMethod.UsSearchBadCharBasic(value);
        }

        /// <summary>
        /// Joins the comma-separated items with joiner: "a,b" with "','" gives "a','b".
        /// </summary>
        public static string Ext_SplitIn(string value, string joiner)
        {
            return string.Join(joiner, value.Split(','));
        }

        public static string ToKUString(List<string> list, string separator)
        {
            return string.Join(separator, list);
        }

        /// <summary>
        /// Runs the command with /bin/bash -c and returns its standard output; "" on failure or
        /// when it has not ended within timeoutMs.
        /// </summary>
        public static string String_Linux_Bash(string command, int timeoutMs)
        {
            try
            {
                var info = new ProcessStartInfo("/bin/bash", "-c \"" + command.Replace("\"", "\\\"") + "\"")
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (var process = Process.Start(info))
                {
                    var output = process.StandardOutput.ReadToEndAsync();
                    if (!process.WaitForExit(timeoutMs))
                    {
                        process.Kill();
                        return "";
                    }
                    return output.Result;
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
