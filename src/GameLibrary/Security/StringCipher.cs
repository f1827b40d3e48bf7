using System;
using System.Security.Cryptography;
using System.Text;

namespace GameLibrary.Security
{
    /// <summary>
    /// Symmetric encryption of text with a pass phrase, shared by the game and its server. The
    /// cipher text is Base64 of salt (16 bytes), IV (16 bytes) and the AES-256-CBC data; the key
    /// comes from the pass phrase and the salt through PBKDF2 (SHA-256).
    /// </summary>
    public static class StringCipher
    {
        private const int SaltSize = 16;
        private const int IvSize = 16;
        private const int KeySize = 32;
        private const int Iterations = 10000;

        /// <summary>
        /// Encrypts the text with a fresh random salt and IV, so equal texts give different results.
        /// </summary>
        public static string Encrypt(string plainText, string passPhrase)
        {
            var salt = RandomNumberGenerator.GetBytes(SaltSize);
            var iv = RandomNumberGenerator.GetBytes(IvSize);
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(passPhrase, salt);
                var data = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv);

                var result = new byte[SaltSize + IvSize + data.Length];
                Buffer.BlockCopy(salt, 0, result, 0, SaltSize);
                Buffer.BlockCopy(iv, 0, result, SaltSize, IvSize);
                Buffer.BlockCopy(data, 0, result, SaltSize + IvSize, data.Length);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// Decrypts text made by Encrypt with the same pass phrase; a wrong pass phrase normally
        /// throws a CryptographicException.
        /// </summary>
        public static string Decrypt(string cipherText, string passPhrase)
        {
            var bytes = Convert.FromBase64String(cipherText);
            if (bytes.Length < SaltSize + IvSize)
            {
                throw new CryptographicException("The cipher text is too short.");
            }

            var salt = new byte[SaltSize];
            var iv = new byte[IvSize];
            Buffer.BlockCopy(bytes, 0, salt, 0, SaltSize);
            Buffer.BlockCopy(bytes, SaltSize, iv, 0, IvSize);
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(passPhrase, salt);
                var data = aes.DecryptCbc(new ReadOnlySpan<byte>(bytes, SaltSize + IvSize, bytes.Length - SaltSize - IvSize), iv);
                return Encoding.UTF8.GetString(data);
            }
        }

        private static byte[] DeriveKey(string passPhrase, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, Iterations, HashAlgorithmName.SHA256, KeySize);
        }
    }
}
