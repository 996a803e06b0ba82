/*
 * Hashes text with MD5 and formats it as lowercase hex; HttpCache uses this to name its cache
 * files.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace MTexasPokerFrame
{
    public class Utils
    {
        /// <summary>
        /// 32位小写十六进制 MD5
        /// </summary>
        public static string GetMD5_32(string str, Encoding encoding)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                // Null is hashed as an empty string, so null and "" give the same result. Each of
                // the 16 hash bytes becomes two hex digits, for example 0x0A becomes "0a", giving
                // 32 characters.
                hash = md5.ComputeHash(encoding.GetBytes(str == null ? string.Empty : str));
            }
            StringBuilder sb = new StringBuilder(32);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
