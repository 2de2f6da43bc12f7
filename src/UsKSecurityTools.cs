/*
 * Hashing and encoding helpers: SHA1 and MD5 digests of UTF-8 text as hex, an HMAC-SHA256
 * signature, and conversion between standard Base64 and the URL-safe Base64Url alphabet. The
 * methods share no state beyond a logging prefix used when MD5 hashing fails.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using RallaNex.BrateBex.Resources;

namespace RallaNex.BrateBex
{
    public class UsKSecurityTools
    {
        private static string _encryptionLibrary => KRS_Standard_Model.encryptionLibrary;

        public static string SHA1(string str)
        {
            SHA1 sha1 = System.Security.Cryptography.SHA1.Create();
            byte[] strRes = Encoding.UTF8.GetBytes(str);
            byte[] hashRes = sha1.ComputeHash(strRes);

            // BitConverter.ToString yields uppercase byte pairs joined by dashes, such as
            // "2F-A0-...". Removing the dashes leaves 40 uppercase hex characters.
            string EnText = BitConverter.ToString(hashRes);
            EnText = EnText.Replace("-", "");
            return EnText;
        }

        #region MD5加密
        public static string MD5Encrypt(string pToEncrypt, string Key = "")
        {
            try
            {
                // The key is appended to the input before hashing, so MD5Encrypt("abc", "k")
                // hashes the text "abck".
                string str = pToEncrypt + Key;
                string t = "";
                MD5 md5 = System.Security.Cryptography.MD5.Create();
                byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
                for (int i = 0; i < bytes.Length; i++)
                {
                    t += bytes[i].ToString("x");
                }

                // When UsKGSP_Status.stop is set, the computed hash is discarded and "" is
                // returned, the same value the catch block returns on failure.
                if (UsKGSP_Status.stop)
                {
                    return "";
                }

                return t;
            }
            catch (Exception ex)
            {
                UsKFileLogTools.AddLog(_encryptionLibrary + MethodBase.GetCurrentMethod().Name, ex, LogType.ErrorA);
                return "";
            }
        }
        #endregion

        /// <summary>
        /// HMAC-SHA256 签名
        /// </summary>
        /// <param name="hmacKey">密钥</param>
        /// <param name="plainText">原始字符串</param>
        /// <returns>小写十六进制签名</returns>
        public static string HmacSha256(string hmacKey, string plainText)
        {
            // A whitespace-only key or text is treated like null and throws before any hashing.
            if (string.IsNullOrWhiteSpace(hmacKey) || string.IsNullOrWhiteSpace(plainText))
                throw new ArgumentNullException("HMAC key or plain text cannot be null or empty.");

            var keyBytes = System.Text.Encoding.UTF8.GetBytes(hmacKey);

            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

            using (var hmacSha256 = new System.Security.Cryptography.HMACSHA256(keyBytes))
            {
                var hashBytes = hmacSha256.ComputeHash(plainTextBytes);
                // The output is 64 lowercase hex characters, unlike SHA1 above, which returns
                // uppercase.
                return BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>
        /// 将标准 Base64 转换为 Base64Url（去掉 +、/、=，用于 JWT 中 payload）
        /// </summary>
        public static string ToBase64Url(string base64Str)
        {
            // For example, "a+b/c==" becomes "a-b_c".
            return base64Str
                .Replace('+', '-')
                .Replace('/', '_')
                .TrimEnd('=');
        }

        /// <summary>
        /// 将 Base64Url 还原为标准 Base64（为 Convert.FromBase64String 使用）
        /// </summary>
        #region Base64Url
        public static string FromBase64Url(string base64UrlStr)
        {
            string str = base64UrlStr.Replace('-', '+').Replace('_', '/');
            while (str.Length % 4 != 0) str += "=";
            return str;
        }
        #endregion
    }
}
