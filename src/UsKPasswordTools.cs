#region

using System;
using System.Security.Cryptography;

#endregion

namespace RallaNex.BrateBex
{
    /// <summary>
    ///     密码管理器
    /// </summary>
    public class UsKPasswordTools
    {
        /// <summary>
        ///     随机生成密码
        /// </summary>
        /// <param name="iLength"></param>
        /// <param name="_number"></param>
        /// <param name="_minchar"></param>
        /// <param name="_maxchar"></param>
        /// <param name="_tschar"></param>
        /// <param name="sts"></param>
        /// <returns></returns>
        public static string UsGetPassword(int iLength, bool _number = true, bool _minchar = true, bool _maxchar = true,
            bool _tschar = true, string sts = "")
        {
            var oData = _GetNumberAndOtherString(_number, _minchar, _maxchar, _tschar, sts);
            var sResult = "";
            var sTemp = "";
            using var rd = RandomNumberGenerator.Create();
            Func<string, bool> usedUp = set => Array.TrueForAll(set.ToCharArray(), c => sResult.IndexOf(c.ToString()) >= 0);
            for (var i = 0; i < iLength; i++)
            {
                var IsDo = false;
                // Only the first four positions cycle through the sets 0 to 3; after that j = i %
                // 3, so sets 0 to 2 are used and set 3 only once they are used up. With fewer
                // enabled sets every position cycles through them all.
                var j = i % oData.Length;
                if (i > 3 && oData.Length > 3)
                {
                    j = i % 3;
                }

                // A set whose characters are all used gives way to the next one that still has
                // some; once every set is used up, characters repeat.
                for (var k = 0; k < oData.Length && usedUp(oData[j]); k++)
                {
                    j = (j + 1) % oData.Length;
                }
                var isRepeat = usedUp(oData[j]);

                do
                {
                    // Characters are not repeated while the chosen set still has unused ones.
                    sTemp = oData[j][_NextIndex(rd, oData[j].Length)].ToString();
                    // IndexOf(string) compares using the current culture, which can treat some
                    // symbols differently from an ordinal match.
                    if (isRepeat || sResult.IndexOf(sTemp) == -1)
                    {
                        IsDo = false;
                    }
                    else
                    {
                        IsDo = true;
                    }
                } while (IsDo);

                sResult += sTemp;
            }

            return sResult;
        }

        private static int _NextIndex(RandomNumberGenerator rng, int max)
        {
            if (max <= 0) return 0;
            var bytes = new byte[4];
            // Values at or above limit are rejected to avoid modulo bias. For example, with max
            // 10, limit is 4294967290, so the remainder is uniform over 0 to 9.
            var limit = uint.MaxValue - uint.MaxValue % (uint)max;
            uint value;
            do
            {
                rng.GetBytes(bytes);
                value = BitConverter.ToUInt32(bytes, 0);
            } while (value >= limit);

            return (int)(value % (uint)max);
        }

        private static string[] _GetNumberAndOtherString(bool _number = true, bool _minchar = true,
            bool _maxchar = true, bool _tschar = true, string sts = "")
        {
            // Sets 0 to 3 are digits, lower case, upper case and symbols; a disabled set stays
            // null and is dropped below, so only the enabled sets are returned.
            var oResult = new string[4];
            if (_number)
            {
                var s999 = "";
                for (var i = 48; i <= 57; i++)
                {
                    s999 += ((char)i).ToString();
                }

                oResult[0] = s999;
            }

            if (_minchar)
            {
                var sminchar = "";
                for (var i = 97; i <= 122; i++)
                {
                    sminchar += ((char)i).ToString();
                }

                oResult[1] = sminchar;
            }

            if (_maxchar)
            {
                var smaxchar = "";
                for (var i = 65; i <= 90; i++)
                {
                    smaxchar += ((char)i).ToString();
                }

                oResult[2] = smaxchar;
            }

            if (_tschar)
            {
                if (string.IsNullOrEmpty(sts))
                {
                    // The default symbol set includes full-width and Chinese punctuation, so the
                    // password may contain non-ASCII characters.
                    sts = "`~!@#$%^&*()_+-={}[]\\|;:',.<>/?！￥…（）—【】、；：‘，。》《？“”";
                }

                oResult[3] = sts;
            }

            oResult = Array.FindAll(oResult, set => set != null);
            // The double quote is stripped from every set, including a custom sts.
            var sRemove = "\"";
            for (var j = 0; j < oResult.Length; j++)
            {
                for (var jj = 0; jj < sRemove.Length; jj++)
                {
                    oResult[j] = oResult[j].Replace(sRemove[jj].ToString(), "");
                }
            }

            return oResult;
        }
    }
}
