// Stand-in for the third-party Encryption.Symmetric: symmetric decryption of an Encryption.Data with a key.
using System;
using System.Security.Cryptography;

namespace Encryption
{
    public class Symmetric
    {
        public enum Provider { DES, RC2, Rijndael, TripleDES }

        private readonly SymmetricAlgorithm algorithm;

        public Symmetric(Provider provider, bool useDefaultInitializationVector)
        {
            switch (provider)
            {
                case Provider.DES: algorithm = DES.Create(); break;
                case Provider.RC2: algorithm = RC2.Create(); break;
                case Provider.TripleDES: algorithm = TripleDES.Create(); break;
                default: algorithm = Rijndael.Create(); break;
            }
            // The default vector is all zero bytes; otherwise the algorithm's own random vector is kept.
            if (useDefaultInitializationVector)
                algorithm.IV = new byte[algorithm.BlockSize / 8];
        }

        public Data Decrypt(Data encryptedData, Data key)
        {
            algorithm.Key = FitKey(key.Bytes);
            using (ICryptoTransform decryptor = algorithm.CreateDecryptor())
                return new Data(decryptor.TransformFinalBlock(encryptedData.Bytes, 0, encryptedData.Bytes.Length));
        }

        // The key text's bytes, cut or zero-padded to the largest key size the algorithm takes.
        private byte[] FitKey(byte[] keyBytes)
        {
            byte[] fitted = new byte[algorithm.LegalKeySizes[0].MaxSize / 8];
            Array.Copy(keyBytes, fitted, Math.Min(keyBytes.Length, fitted.Length));
            return fitted;
        }
    }
}
