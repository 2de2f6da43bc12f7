/*
 * Stores one RSA key pair as XML strings in a JSON file and signs or verifies UTF-8 text with it.
 * Each key getter reads the file and, when the key it needs is blank, generates a fresh pair of
 * _rsaKeySize bits, writes it over the file and returns from that new pair. RsaSign and RsaVerify
 * take a key XML from the caller or fall back to those getters, so the first call on a missing
 * file creates it. Nothing is held in memory between calls: every call reads the file again.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using dGxFXdogr5INHyFdCFH;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// 密钥对文件内容
    /// </summary>
    internal class RsaKeyPairData
    {
        /// <summary>
        /// PublicKey holds RSA XML with only the public parameters, and PrivateKey holds XML that
        /// also has the private ones; both start empty so a fresh or partly filled instance counts
        /// as "no key" in the IsNullOrWhiteSpace checks.
        /// </summary>
        public string PublicKey { get; set; } = string.Empty;
        public string PrivateKey { get; set; } = string.Empty;
    }

    /// <summary>
    /// Keeps one RSA key pair in a JSON file; a missing file or one that holds no pair makes the key
    /// getters generate a new pair, write it over the file and return it. A file that can't be read
    /// throws and is left as it is.
    /// </summary>
    public static class UsKRASTools
    {
        // ==============================
        // 密钥文件路径
        // ==============================
        private static readonly string _keyFilePath = UsKMapPath.UsPath(bbSDRZoAVpiplI33Z0q.sfloHt5j48(794815741 ^ 794814609));

        // ==============================
        // 公共配置
        // ==============================
        public static int _rsaKeySize = 2048; // RSA 密钥长度

        // ==============================
        // 核心：内部读取密钥对（不暴露任何方法）
        // ==============================
        private static RsaKeyPairData GetInternalKeyPair()
        {
            // A missing file gives an empty pair, so whichever getter called this will generate
            // and save a new pair.
            if (!File.Exists(_keyFilePath))
                return new RsaKeyPairData();

            try
            {
                string json = File.ReadAllText(_keyFilePath, Encoding.UTF8);
                // A JSON null literal deserializes to null and is replaced by an empty pair; a
                // JSON property set to null also reads as blank in the getters.
                return JsonSerializer.Deserialize<RsaKeyPairData>(json) ?? new RsaKeyPairData();
            }
            catch (JsonException)
            {
                // Malformed JSON is treated like a missing file, so the next getter overwrites it
                // with a new pair.
                return new RsaKeyPairData();
            }
        }

        // ==============================
        // 核心：写入密钥对文件
        // ==============================
        private static void SaveInternalKeyPair(RsaKeyPairData data)
        {
            // The parent folder is created first so WriteAllText does not fail on a directory that
            // does not exist yet.
            string dir = Path.GetDirectoryName(_keyFilePath) ?? string.Empty;
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            var options = new JsonSerializerOptions { WriteIndented = true };
            string json = JsonSerializer.Serialize(data, options);
            // WriteAllText replaces the whole file, so the pair written here is the only one kept.
            File.WriteAllText(_keyFilePath, json, Encoding.UTF8);
        }

        // ==============================
        // 核心：生成 RSA 密钥对
        // ==============================
        private static RsaKeyPairData GenerateKeyPair()
        {
            // The key size is _rsaKeySize.
            using (RSA rsa = RSA.Create())
            {
                // The size is set before the exports below, so the key is generated at _rsaKeySize
                // bits (2048 unless changed).
                rsa.KeySize = _rsaKeySize;
                // Both strings come from the same RSA instance, so the public and private XML
                // belong to one matching pair.
                return new RsaKeyPairData
                {
                    PublicKey = rsa.ToXmlString(false),
                    PrivateKey = rsa.ToXmlString(true)
                };
            }
        }

        // ==============================
        // 公开方法：获取私钥
        // ==============================
        public static string GetPrivateKey()
        {
            var keyData = GetInternalKeyPair();

            // Only the private key is checked; when it is blank the whole pair is regenerated,
            // which replaces any public key already in the file.
            if (string.IsNullOrWhiteSpace(keyData.PrivateKey))
            {
                keyData = GenerateKeyPair();
                SaveInternalKeyPair(keyData);
            }

            return keyData.PrivateKey;
        }

        // ==============================
        // 公开方法：只返回公钥
        // ==============================
        public static string GetPublicKey()
        {
            var keyData = GetInternalKeyPair();

            // Only the public key is checked; a file with a public key but a blank private key is
            // returned as it is.
            if (string.IsNullOrWhiteSpace(keyData.PublicKey))
            {
                keyData = GenerateKeyPair();
                SaveInternalKeyPair(keyData);
            }

            return keyData.PublicKey;
        }

        // ==============================
        // 公开方法：获取完整密钥对（仅当你需要私钥时使用）
        // ==============================
        public static void GetRsaKeyPair(out string publicKey, out string privateKey)
        {
            var keyData = GetInternalKeyPair();

            // If either key is blank both are regenerated together, so the two out values always
            // come from one pair.
            if (string.IsNullOrWhiteSpace(keyData.PublicKey) ||
                string.IsNullOrWhiteSpace(keyData.PrivateKey))
            {
                keyData = GenerateKeyPair();
                SaveInternalKeyPair(keyData);
            }

            publicKey = keyData.PublicKey;
            privateKey = keyData.PrivateKey;
        }

        // ==============================
        // RSA 签名
        // ==============================
        public static string RsaSign(string plainText, string privateKeyXml = null)
        {
            // Blank or whitespace text throws instead of producing a signature.
            if (string.IsNullOrWhiteSpace(plainText))
                throw new ArgumentNullException(bbSDRZoAVpiplI33Z0q.sfloHt5j48(1108112421 ^ 1108111461), bbSDRZoAVpiplI33Z0q.sfloHt5j48(1170264504 ^ 534778657 ^ 1512097487));

            // Without a key from the caller the stored private key is used, which can create the
            // key file on first use.
            if (string.IsNullOrWhiteSpace(privateKeyXml))
                privateKeyXml = GetPrivateKey();

            byte[] dataBytes = Encoding.UTF8.GetBytes(plainText);

            using (RSA rsa = RSA.Create())
            {
                rsa.FromXmlString(privateKeyXml);
                // Signs a SHA-256 hash with PSS padding; PSS is randomized, so signing the same
                // text twice gives different Base64 strings that both verify.
                byte[] signBytes = rsa.SignData(dataBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pss);
                return Convert.ToBase64String(signBytes);
            }
        }

        // ==============================
        // RSA 验签
        // ==============================
        public static bool RsaVerify(string plainText, string signBase64, string publicKeyXml = null)
        {
            if (string.IsNullOrWhiteSpace(plainText) || string.IsNullOrWhiteSpace(signBase64))
                return false;

            // Without a key from the caller the stored public key is used; if the file is missing
            // this generates a new pair, and signatures made with an earlier key then fail.
            if (string.IsNullOrWhiteSpace(publicKeyXml))
                publicKeyXml = GetPublicKey();

            try
            {
                byte[] dataBytes = Encoding.UTF8.GetBytes(plainText);
                // A malformed Base64 string throws FormatException here, which the catch below
                // turns into false.
                byte[] signBytes = Convert.FromBase64String(signBase64);

                using (RSA rsa = RSA.Create())
                {
                    rsa.FromXmlString(publicKeyXml);
                    return rsa.VerifyData(dataBytes, signBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pss);
                }
            }
            catch
            {
                // Any failure, such as bad Base64 or key XML that cannot be parsed, is reported as
                // false instead of an exception.
                return false;
            }
        }
    }
}
