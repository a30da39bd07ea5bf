using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Common
{
    /// <summary>
    /// AES in CBC mode. The key is derived from the password and salt by PBKDF2 with the named hash
    /// and iteration count; the text goes out as Base64.
    /// </summary>
    public static class Crypto
    {
        public static string Encrypt(string plainText, string password, string salt, string hashAlgorithm, int passwordIterations, string initialVector, int keySize)
        {
            using (Aes aes = CreateAes(password, salt, hashAlgorithm, passwordIterations, keySize))
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), Encoding.ASCII.GetBytes(initialVector)));
        }

        public static string Decrypt(string cipherText, string password, string salt, string hashAlgorithm, int passwordIterations, string initialVector, int keySize)
        {
            using (Aes aes = CreateAes(password, salt, hashAlgorithm, passwordIterations, keySize))
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipherText), Encoding.ASCII.GetBytes(initialVector)));
        }

        private static Aes CreateAes(string password, string salt, string hashAlgorithm, int passwordIterations, int keySize)
        {
            Aes aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.ASCII.GetBytes(salt), passwordIterations, new HashAlgorithmName(hashAlgorithm), keySize / 8);
            return aes;
        }
    }
}
