// Small replacement of the VELRINIX.Util library, which cannot be had: the members the web disk's
// preview code calls (Encrypt.MD5, AES.Decode).
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace VELRINIX.Util.General.Security
{
    internal static class Encrypt
    {
        /// <summary>The MD5 of the text's UTF-8 bytes, as 32 lower-case hex digits.</summary>
        public static string MD5(string text)
        {
            return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }

    internal class AES
    {
        /// <summary>
        /// Base64 AES-128-CBC text back to UTF-8, with the MD5 of appSettings' AccessToken as the key
        /// and a zero IV.
        /// </summary>
        public string Decode(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["AccessToken"] ?? ""));
                aes.IV = new byte[16];
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
