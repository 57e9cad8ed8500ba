/*
 * Encrypts and decrypts text with AES in CBC mode, turning cipher bytes to and from Base64. Both
 * directions build their Aes through CreateAes from the same arguments, so text decrypts only with
 * exactly the pass phrase, salt, hash, iterations, IV and key size it was encrypted with.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Common
{
    /// <summary>
    /// AES in CBC mode over Base64 text. The key is derived from the pass phrase and salt with the
    /// named hash over the given iterations; the 16-character initVector is the IV.
    /// </summary>
    public static class Crypto
    {
        public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            using (Aes aes = CreateAes(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length));
            }
        }

        public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            using (Aes aes = CreateAes(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                // Throws FormatException when cipherText is not valid Base64.
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length));
            }
        }

        static Aes CreateAes(string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            // keySize is in bits: 256 asks PasswordDeriveBytes for 32 bytes, an AES-256 key; AES
            // accepts only 128, 192 or 256.
            using (var password = new PasswordDeriveBytes(passPhrase, Encoding.ASCII.GetBytes(saltValue), hashAlgorithm, passwordIterations))
                aes.Key = password.GetBytes(keySize / 8);
            // AES needs a 16-byte IV, so an initVector that is not 16 ASCII characters makes this
            // setter throw.
            aes.IV = Encoding.ASCII.GetBytes(initVector);
            return aes;
        }
    }
}
