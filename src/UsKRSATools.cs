/*
 * Generates 2048-bit RSA key pairs as XML strings and encrypts or decrypts text with them. Text is
 * turned into UTF-16 bytes, encrypted with PKCS#1 v1.5 padding and returned as Base64, and Decrypt
 * reverses those steps in the opposite order, so both sides must use this same encoding and
 * padding. Each method builds and disposes its own provider, so no key state is shared between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// RSA工具类
    /// </summary>
    public class UsKRSATools
    {
        /// <summary>
        /// 生成公私匙钥
        /// </summary>
        /// <returns></returns>
        public static KeyValuePair<string, string> GetKeyPair()
        {
            using RSACryptoServiceProvider UsRSA = new RSACryptoServiceProvider(2048);//可以实现使用非对称加密算法实现的加密签名服务。


            // The returned pair holds the public-only XML as Key and the XML that includes the
            // private parameters as Value.
            string UsPublicKey = UsRSA.ToXmlString(false);//公匙false,获取此加密服务提供程序 (CSP) 对象的 XML 表示形式。

            string UsPrivateKey = UsRSA.ToXmlString(true);//私匙true
            return new KeyValuePair<string, string>(UsPublicKey, UsPrivateKey);
        }

        /// <summary>  
        /// 加密  
        /// </summary>  
        /// <param name="content">需要加密的内容</param>  
        /// <param name="encryptKey">key</param>  
        /// <returns>加密后的字符串</returns>  
        public static string Encrypt(string content, string encryptKey)
        {
            using RSACryptoServiceProvider UsRSA = new RSACryptoServiceProvider();
            // Only the public parameters are needed here; this XML replaces the default key the
            // provider was created with.
            UsRSA.FromXmlString(encryptKey);
            UnicodeEncoding UsUniCodeEncode = new UnicodeEncoding();
            byte[] cipherbytes = UsUniCodeEncode.GetBytes(content);
            // With a 2048-bit key, PKCS#1 v1.5 allows at most 245 input bytes, which at two bytes
            // per UTF-16 character is about 122 characters; longer content throws
            // CryptographicException.
            cipherbytes = UsRSA.Encrypt(cipherbytes, false);
            return Convert.ToBase64String(cipherbytes);
        }

        /// <summary>  
        /// 解密  
        /// </summary>  
        /// <param name="content">需要解密的内容</param>  
        /// <param name="decryptKey">key</param>  
        /// <returns>解密后的字符串</returns>  
        public static string Decrypt(string content, string decryptKey)
        {
            byte[] cipherbytes = Convert.FromBase64String(content);
            using RSACryptoServiceProvider UsRSA = new RSACryptoServiceProvider();
            UsRSA.FromXmlString(decryptKey);
            // The key XML must include the private parameters, otherwise decryption throws.
            cipherbytes = UsRSA.Decrypt(cipherbytes, false);
            UnicodeEncoding UsUniCodeEncode = new UnicodeEncoding();
            return UsUniCodeEncode.GetString(cipherbytes);
        }
        /// <summary>
        /// 加密内容 获取私钥字符串和公钥字符串
        /// </summary>
        /// <param name="content">加密内容</param>
        /// <param name="resPublicKey">返回公钥字符串</param>
        /// <param name="resPrivateKey">返回私钥字符串</param>
        /// <returns></returns>
        private static string UsEncrypt(string content, out string resPublicKey, out string resPrivateKey)
        {
            using RSACryptoServiceProvider UsRSA = new RSACryptoServiceProvider(2048);//实例化加密类RSACryptoServiceProvider
            resPublicKey = UsRSA.ToXmlString(false);//此方法将 RSA 密钥信息序列化为 XML 字符串
            resPrivateKey = UsRSA.ToXmlString(true); //此方法将 RSA 密钥信息序列化为 XML 字符串

            UnicodeEncoding UsUniCodeEncode = new UnicodeEncoding();//实例化Unicode编码类，也可是用其他编码方式按自己喜好选择，注意加密解密时编码方式要统一
            byte[] cipherbytes = UsUniCodeEncode.GetBytes(content);//编码
            cipherbytes = UsRSA.Encrypt(cipherbytes, false); //加密后返回一个byte数组

            return Convert.ToBase64String(cipherbytes);//将byte数组转换为字符串，并返回
        }
    }
}
