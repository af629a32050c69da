// Stand-in for SmartAccLibrary.SmartAcc.Security.SmartAccSecurity: reversible Triple DES (CBC) text encryption, Base64 out.
using System;
using System.Security.Cryptography;
using System.Text;

namespace SmartAccLibrary.SmartAcc.Security
{
    public class SmartAccSecurity
    {
        readonly byte[] key;
        readonly byte[] iv;

        public SmartAccSecurity(byte[] key, byte[] iv)
        {
            this.key = key ?? throw new ArgumentNullException(nameof(key));
            this.iv = iv ?? throw new ArgumentNullException(nameof(iv));
        }

        /// <summary>Encrypts UTF-8 text and returns it as Base64; null stays null.</summary>
        public string Encrypt(string plainText)
        {
            if (plainText == null) return null;
            using (var des = TripleDES.Create())
            using (var encryptor = des.CreateEncryptor(key, iv))
            {
                var bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>Reverses <see cref="Encrypt"/>; throws FormatException or CryptographicException on text it did not make.</summary>
        public string Decrypt(string cipherText)
        {
            if (cipherText == null) return null;
            using (var des = TripleDES.Create())
            using (var decryptor = des.CreateDecryptor(key, iv))
            {
                var bytes = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
