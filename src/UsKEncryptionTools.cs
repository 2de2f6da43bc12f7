/*
 * Encrypts and decrypts strings with DES, turning UTF-8 text into Base64 and back. CheckLength
 * first normalizes the key string to exactly eight characters, and the UTF-8 bytes of that string
 * serve as both key and IV. Both directions read the shared static mode and padMode, so changing
 * either one affects decryption of text produced under the old setting.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Serialization;
using System.IO.Compression;




namespace RallaNex.BrateBex
{
	/// <summary>
	///  暗号化
	/// </summary>
	public class UsKEncryptionTools
	{
		/// <summary>
		///秘密キー
		/// </summary>
		private string FMM = "69438960";
		/// <summary>
		/// 暗号化メソッド
		/// </summary>
		public static CipherMode mode = CipherMode.ECB;
		/// <summary>
		/// 充填メソッド
		/// </summary>
		public static PaddingMode padMode = PaddingMode.PKCS7;

		/// <summary>
		/// DES暗号化
		/// </summary>
		/// <param name="EncryptionStr">暗号化する文字列</param>
		/// <param name="SecretKey">秘密キー数字と文字　8文字以上こえたらカット</param>
		/// <returns></returns>
		public static string USEncryption(string EncryptionStr, string SecretKey)
		{

			try
			{
				//秘密キーのチェック
				SecretKey = CheckLength(SecretKey);

				// UTF-8 can give more than eight bytes for eight characters, so Resize trims to
				// the eight bytes DES needs; the same array is passed as the IV.
				var iv2 = Encoding.UTF8.GetBytes(SecretKey.Substring(0, 8)); ;
				Array.Resize(ref iv2, 8);
				var keyBytes = iv2;

				var plainBytes = Encoding.UTF8.GetBytes(EncryptionStr);
				var des = new DESCryptoServiceProvider
				{
					Mode = mode,
					Padding = padMode
				};
				var mStream = new MemoryStream();
				var cStream = new CryptoStream(mStream, des.CreateEncryptor(keyBytes, iv2), CryptoStreamMode.Write);
				cStream.Write(plainBytes, 0, plainBytes.Length);
				cStream.FlushFinalBlock();
				var cryptoStr = Convert.ToBase64String(mStream.ToArray());
				return cryptoStr;
			}
			catch (Exception)
			{

				// Any failure, including a null input or key, yields an empty string.
				return "";
			}


		}
		/// <summary>
		/// DES復号化
		/// </summary>
		/// <param name="DecryptStr">暗号化すみの文字列</param>
		/// <param name="SecretKey">秘密キー数字と文字　8文字以上こえたらカット</param>
		/// <returns></returns>
		public static string USDecrypt(string DecryptStr, string SecretKey)
		{
			try
			{
				//秘密キーのチェック
				SecretKey = CheckLength(SecretKey);

				var iv2 = Encoding.UTF8.GetBytes(SecretKey.Substring(0, 8)); ;
				Array.Resize(ref iv2, 8);
				var keyBytes = iv2;

				var plainBytes = Convert.FromBase64String(DecryptStr);
				var des = new DESCryptoServiceProvider
				{
					Mode = mode,
					Padding = padMode
				};

				var mStream = new MemoryStream();
				var cStream = new CryptoStream(mStream, des.CreateDecryptor(keyBytes, iv2), CryptoStreamMode.Write);
				cStream.Write(plainBytes, 0, plainBytes.Length);
				cStream.FlushFinalBlock();
				var enText = Encoding.UTF8.GetString(mStream.ToArray());
				return enText;

			}
			catch
			{
				// On any failure, such as text that is not Base64 or a padding error, the input
				// comes back unchanged, so callers cannot tell a failed decryption from its input.
				return DecryptStr;

			}

		}
		/// <summary>
		/// サイズをチェックします
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string CheckLength(string str)
		{
			//秘密キーのチェック  長さカット
			var keyLength = 8;
			// Longer keys are cut to eight characters and shorter ones padded with '0', e.g.
			// "abcdefghij" gives "abcdefgh" and "abc" gives "abc00000"; a null key throws, and the
			// callers catch that.
			if (keyLength <= str.Length)
			{
				str = str.Remove(keyLength);
				return str;

			}
			str = str.PadRight(keyLength, '0');
			return str;
		}



	}

}
