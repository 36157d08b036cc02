using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CaldaNex.Extensions
{
    /// <summary>
    /// Symmetric encryption of the texts the game keeps on the device (cached collections, saved
    /// credentials): AES with a key derived in code, a fresh IV per text, stored before the cipher
    /// text, the whole in base64. DecryptString(EncryptString(s)) gives s back.
    /// </summary>
    public static class Encryptor
    {
        private static readonly byte[] Key = Rfc2898DeriveBytes.Pbkdf2(
            "CaldaNex.LocalStorage", Encoding.UTF8.GetBytes("CaldaNex.Encryptor.Salt"), 10000, HashAlgorithmName.SHA256, 32);

        public static string EncryptString(string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(bytes, 0, bytes.Length);
                    }

                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>
        /// Throws on a text that EncryptString did not make.
        /// </summary>
        public static string DecryptString(string cipherText)
        {
            var data = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                var iv = new byte[aes.BlockSize / 8];
                if (data.Length < iv.Length)
                {
                    throw new CryptographicException("Encrypted text too short.");
                }

                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var input = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (var crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
