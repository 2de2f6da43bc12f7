/*
 * Provides two reversible text transforms, each with its inverse: a hex encoding of a string's
 * bytes, and a character shuffle that reverses the text, then puts even positions before odd ones.
 * Each pair round-trips only when both of its methods are used together.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace RallaNex.BrateBex
{
	/// <summary>
	///  独自暗号化機能
	/// </summary>
	public class UsKEncryptionString
	{


		/// <summary>
		/// 文字列をHEX文字列に変換する
		/// </summary>
		/// <param name="_str"></param>
		/// <returns></returns>
		public static string UsStringToHexString(string _str)
		{
			//文字列をbyte配列に変換
			_str = _str.Replace("　", "");
			// Encoding.Default decides the bytes, so the hex decodes correctly only under the same
			// default encoding; full-width spaces are removed first and are never restored.
			byte[] ary = Encoding.Default.GetBytes(_str);
			string strResult = string.Empty;
			//byte型の数をstring型の数にする
			for (int index = 0; index < ary.Length; index++)
			{
				// Convert.ToString gives lowercase hex without padding, so 0x0A becomes "a" and
				// then "0A"; "AB" yields "4142".
				strResult += Convert.ToString(ary[index], 16).PadLeft(2, '0').ToUpper();
			}
			return strResult;
		}
		/// <summary>
		/// HEX文字列を文字列に変換する
		/// </summary>
		/// <param name="hex"></param>
		/// <returns></returns>
		public static string UsHexStringToString(string hex)
		{
			//Bye型の配列を準備 

			byte[] ary = new byte[hex.Length / 2];
			//取り出した十六進数を格納する為
			string strResult = string.Empty;
			//取り出す数が0の場合まで繰り返し
			for (int i = 0; i < hex.Length / 2; i++)
			{
				//取り出した十六進数を格納する
				strResult = hex.Substring(i * 2, 2);
				//十六進数を十進数に変換して配列に格納していく
				ary[i] = Convert.ToByte(strResult, 16); //System.Convert.ToByte(文字, 16)
			}

			// The loop runs Length / 2 times, so an odd-length input loses its last character, and
			// a non-hex pair makes Convert.ToByte throw.
			return Encoding.Default.GetString(ary);
		}

		/// <summary>
		/// 暗号化
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string UsRegEncryption(string str)
		{
			// Example: "abcde" reverses to "edcba", even positions give "eca" and odd ones "db",
			// so the result is "ecadb".
			str = cls_string_reverse(str);
			var first = new StringBuilder();
			var last = new StringBuilder();

			//生成を２つに分ける
			for (var index = 0; index < str.Length; index += 2)
			{
				first.Append(str[index]);
				if (index + 1 < str.Length) last.Append(str[index + 1]);
			}

			//２つを合体する。
			return first.ToString() + last.ToString();
		}

		/// <summary>
		/// 暗号復号化
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string UsRegDecrypt(string str)
		{
			// Rounding up puts the odd middle character in the first half, matching
			// UsRegEncryption: "ecadb" splits into "eca" and "db", interleaves to "edcba" and
			// reverses to "abcde".
			var half = (str.Length + 1) / 2;

			var lower = str.Substring(0, half);
			var upper = str.Substring(half);

			var decryptString = new StringBuilder();

			for (var index = 0; index < lower.Length; index++)
			{
				decryptString.Append(lower[index]);
				if (index < upper.Length) decryptString.Append(upper[index]);
			}
			str = decryptString.ToString();

			str = cls_string_reverse(str);

			return str;
		}

		private static string cls_string_reverse(string s)
		{
			char[] ary = s.ToCharArray();
			Array.Reverse(ary);
			return new string(ary);

		}

	}


}
