/*
 * Keeps app-wide session state in static properties that every caller shares, including login
 * flags, the employee record and the SiteMap list that Settings.InitializeSiteMap fills. It also
 * offers DES string encryption. Encrypt produces Base64 text, and Decrypt with the same key turns
 * that text back into the original string. The one-argument overloads both use one built-in key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    public static class AppSettings
    {
        public static string CompanyApi { get; set; }
        /// <summary>Company-check address used instead of the built-in ones when set (the phone stand-in sets it).</summary>
        public static string CompanyCheckUrl { get; set; }
        public static bool ShowAdvertisment { get; set; }
        public static string CompanyIdentification { get; set; }
        public static int employeeNo { get; set; }
        public static int UserID { get; set; }
        public static string FullNameE { get; set; }
        public static string FullNameA { get; set; }
        public static bool isLogin { get; set; }
        public static bool rememberMe { get; set; }
        public static Employee employee { get; set; }

        public static int workflowId { get; set; }

        public static List<Dashboard> SiteMap { get; set; }

        public static string Encrypt(string plaintextString)
        {
            return Encrypt(plaintextString, "CHANGEME");
        }

        /// <summary>
        /// The key's ASCII bytes serve as both the DES key and the IV, so the key must encode to
        /// exactly 8 bytes or creating the encryptor throws. Null or empty input returns an empty
        /// string without encrypting anything.
        /// </summary>
        public static string Encrypt(string plaintextString, string encryptionKey)
        {
            if (string.IsNullOrEmpty(plaintextString))
                return string.Empty;

            var key = Encoding.ASCII.GetBytes(encryptionKey);
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            MemoryStream stream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(key, key), CryptoStreamMode.Write);
            StreamWriter writer = new StreamWriter(cryptoStream);
            writer.Write(plaintextString);
            // Pushes the buffered characters into the crypto stream. FlushFinalBlock then writes
            // the padded last block; without it the output is cut short and cannot be decrypted.
            writer.Flush();
            cryptoStream.FlushFinalBlock();
            writer.Flush();
            // GetBuffer can be longer than the data written, so only the first Length bytes are
            // encoded.
            return Convert.ToBase64String(stream.GetBuffer(), 0, (int)stream.Length);
        }

        public static string Decrypt(string encryptedText)
        {
            try
            {
                return Decrypt(encryptedText, "CHANGEME");
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string Decrypt(string encryptedText, string encryptionKey)
        {
            if (string.IsNullOrEmpty(encryptedText))
            {
                return string.Empty;
            }

            var key = Encoding.ASCII.GetBytes(encryptionKey);
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            // FromBase64String throws FormatException on malformed input.
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(encryptedText));
            CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(key, key), CryptoStreamMode.Read);
            StreamReader reader = new StreamReader(cryptoStream);
            return reader.ReadToEnd();
        }

    }
}
