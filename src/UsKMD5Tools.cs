namespace RallaNex.BrateBex
{
    /// <summary>
    ///     MD5加密
    /// </summary>
    public class UsKMD5Tools
    {
        /// <summary>
        ///     MD5加密
        ///     ***内部做了长度可自适应变化的兼容机制
        /// </summary>
        /// <param name="pToEncrypt">需要加密的字符串</param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string MD5Encrypt2018(string pToEncrypt, string Key = "")
        {
            // Forwards the call unchanged to UsKSecurityTools.MD5Encrypt; the empty default Key is
            // passed through as is.
            return UsKSecurityTools.MD5Encrypt(pToEncrypt, Key);
        }
    }
}
