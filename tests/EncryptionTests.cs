/*
 * Tests the encryption helpers against fixed values and round trips: DES with a key fitted to
 * eight characters, hex and reversible string transforms, SHA1, MD5, HMAC-SHA256, Base64Url, and
 * RSA with generated or file-kept keys. Two tests change static state (the stop switch, the RSA
 * key size) and restore it in finally blocks so the other tests see the defaults.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using Xunit;

namespace RallaNex.BrateBex.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void DesRoundTripsWithAKeyCutOrPaddedToEight()
        {
            // "key" is padded with '0' to "key00000", so decrypting with the padded key gives back
            // the text. The next line shows a longer key cut to its first eight characters.
            var secret = UsKEncryptionTools.USEncryption("hello 世界", "key");
            Assert.Equal("hello 世界", UsKEncryptionTools.USDecrypt(secret, "key00000"));
            Assert.Equal(UsKEncryptionTools.USEncryption("x", "12345678"), UsKEncryptionTools.USEncryption("x", "12345678-cut"));
        }

        [Fact]
        public void DesDecryptAnswersTheInputForAWrongKeyOrBrokenInput()
        {
            var secret = UsKEncryptionTools.USEncryption("hello 世界", "key");
            // A wrong key or input that is not Base64 gives the input back unchanged instead of
            // throwing.
            Assert.Equal(secret, UsKEncryptionTools.USDecrypt(secret, "other"));
            Assert.Equal("not base64!", UsKEncryptionTools.USDecrypt("not base64!", "key"));
        }

        [Fact]
        public void HexStringRoundTrips()
        {
            // Each byte becomes two lowercase hex digits: 'a' 'b' 'c' gives 61 62 63. The round
            // trip with Chinese text shows multi-byte characters survive.
            Assert.Equal("616263", UsKEncryptionString.UsStringToHexString("abc"));
            Assert.Equal("abc 世界", UsKEncryptionString.UsHexStringToString(UsKEncryptionString.UsStringToHexString("abc 世界")));
        }

        [Theory]
        [InlineData("abcd", "dbca")]
        [InlineData("abcde", "ecadb")]
        public void RegEncryptionRoundTripsAnyLength(string text, string secret)
        {
            Assert.Equal(secret, UsKEncryptionString.UsRegEncryption(text));
            Assert.Equal(text, UsKEncryptionString.UsRegDecrypt(secret));
        }

        [Fact]
        public void HashesGiveKnownValues()
        {
            // SHA1 is upper-case hex with every byte kept at two digits.
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", UsKSecurityTools.SHA1("abc"));
            // md5("abc") = 900150983cd24fb0d6963f7d28e17f72; each byte as "x" drops the 0 of 01.
            Assert.Equal("90150983cd24fb0d6963f7d28e17f72", UsKSecurityTools.MD5Encrypt("abc"));
            // MD5Encrypt2018 hashes its two arguments joined, so "ab" and "c" give the hash of
            // "abc".
            Assert.Equal("90150983cd24fb0d6963f7d28e17f72", UsKMD5Tools.MD5Encrypt2018("ab", "c"));
            Assert.Equal("f7bc83f430538424b13298e6aa6fb143ef4d59a14946175997479dbc2d1a3cd8",
                UsKSecurityTools.HmacSha256("key", "The quick brown fox jumps over the lazy dog"));
            // An empty key is expected to throw ArgumentNullException, not hash.
            Assert.Throws<ArgumentNullException>(() => UsKSecurityTools.HmacSha256("", "text"));
        }

        [Fact]
        public void Md5AnswersEmptyWhileStopped()
        {
            // The stop switch is static and shared, so it is cleared in finally.
            UsKGSP_Status.stop = true;
            try
            {
                Assert.Equal("", UsKSecurityTools.MD5Encrypt("abc"));
            }
            finally
            {
                UsKGSP_Status.stop = false;
            }
        }

        [Fact]
        public void Base64UrlRoundTrips()
        {
            // The bytes fb ff encode to "+/8="; the URL form swaps + for -, / for _ and drops the
            // padding, giving "-_8", and FromBase64Url puts the '=' back.
            var base64 = Convert.ToBase64String(new byte[] { 0xfb, 0xff });
            Assert.Equal("-_8", UsKSecurityTools.ToBase64Url(base64));
            Assert.Equal(base64, UsKSecurityTools.FromBase64Url("-_8"));
        }

        [Fact]
        public void RsaEncryptsWithThePublicKeyAndDecryptsWithThePrivateKey()
        {
            // Key is the public XML, used to encrypt; Value is the private one, used to decrypt.
            // The generated pair is 2048 bits.
            var pair = UsKRSATools.GetKeyPair();
            using var made = RSA.Create();
            made.FromXmlString(pair.Key);
            Assert.Equal(2048, made.KeySize);
            var secret = UsKRSATools.Encrypt("hello 世界", pair.Key);
            Assert.Equal("hello 世界", UsKRSATools.Decrypt(secret, pair.Value));
        }

        [Fact]
        public void RsaSignsAndVerifiesWithTheKeyPairKeptInItsFile()
        {
            // Reads the private static key path through reflection and deletes the file, so the
            // first RsaSign must create a new pair at the size set next and write it there.
            var keyFile = (string)typeof(UsKRASTools).GetField("_keyFilePath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            File.Delete(keyFile);
            UsKRASTools._rsaKeySize = 1024;
            try
            {
                var sign = UsKRASTools.RsaSign("text");
                Assert.True(File.Exists(keyFile));
                Assert.True(UsKRASTools.RsaVerify("text", sign));
                Assert.False(UsKRASTools.RsaVerify("text!", sign));

                var publicKey = UsKRASTools.GetPublicKey();
                // Two calls give the same key, so the pair is read back from its file rather than
                // made again.
                Assert.Equal(publicKey, UsKRASTools.GetPublicKey());
                using var rsa = RSA.Create();
                rsa.FromXmlString(publicKey);
                Assert.Equal(1024, rsa.KeySize);
            }
            finally
            {
                // Restores the default size so later key generation uses 2048 bits again.
                UsKRASTools._rsaKeySize = 2048;
            }
            // An empty text is expected to throw ArgumentNullException rather than be signed.
            Assert.Throws<ArgumentNullException>(() => UsKRASTools.RsaSign(""));
        }
    }
}
