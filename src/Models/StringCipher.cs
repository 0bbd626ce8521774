using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// The string ciphers that the callers name. Those that Helpers/EncryptionHelper.cs holds are handed on to it, and its answer
    /// where no format reads the data ("" or UNABLE_TO_DECRYPT) becomes the one that these callers test for (UNABLE_TO_DECRYPT;
    /// DecryptAppDataLight: DataCouldNotBeDecrypted). Here are only the encrypting halves of its formats, the old format (Decrypt)
    /// and the shared person's first name and e-mail.
    /// </summary>
    public static class StringCipher
    {
        private const string UNABLE_TO_DECRYPT = "UNABLE_TO_DECRYPT";
        private const string APP_DATA_UNABLE_TO_DECRYPT = "DataCouldNotBeDecrypted";

        // 128 / 8 = 16 bytes, as in EncryptionHelper

        private const int IV_LENGTH = 16;
        private const int SALT_LENGTH = 16;
        private const int KEY_SIZE = 256;
        private const int DERIVATION_ITERATIONS_SHARING_DATA_2024 = 100100;
        private const int DERIVATION_ITERATIONS_LOCAL_DATA_2024 = 100;

        // Old format: PBKDF2-SHA1, AES-128

        private const int CLASSIC_KEY_SIZE = 128;
        private const int CLASSIC_DERIVATION_ITERATIONS = 1000;

        // Server PI: TripleDES, with its 8 byte IV after the cipher (as EncryptionHelper.DecryptServerPI reads it)

        private const int SERVER_PI_IV_LENGTH = 8;

        public static string EncryptArgon2idAES256(string plainText, string passPhrase) => EncryptionHelper.EncryptArgon2idAES256(plainText, passPhrase);

        public static string DecryptArgon2idAES256(string cipherText, string passPhrase) => Decrypted(EncryptionHelper.DecryptArgon2idAES256(cipherText, passPhrase), UNABLE_TO_DECRYPT);

        public static string DecryptSharingData2024(string cipherText, string passPhrase) => Decrypted(EncryptionHelper.DecryptSharingData2024(cipherText, passPhrase), UNABLE_TO_DECRYPT);

        public static string DecryptLocalData2024(string cipherText, string passPhrase) => Decrypted(EncryptionHelper.DecryptLocalData2024(cipherText, passPhrase), UNABLE_TO_DECRYPT);

        public static string EncryptAppDataLight(string plainText, string passPhrase) => EncryptionHelper.EncryptAppDataLight(plainText, passPhrase);

        public static string DecryptAppDataLight(string cipherText, string passPhrase) => Decrypted(EncryptionHelper.DecryptAppDataLight(cipherText, passPhrase), APP_DATA_UNABLE_TO_DECRYPT);

        private static string Decrypted(string decrypted, string failure) => decrypted == "" || decrypted == UNABLE_TO_DECRYPT ? failure : decrypted;

        /// <summary>
        /// Encrypts a DataString with a PBKDF2 derived Key, as EncryptionHelper.DecryptSharingData2024 reads it
        /// </summary>
        public static string EncryptSharingData2024(string plainText, string passPhrase) => EncryptPBKDF2(plainText, passPhrase, DERIVATION_ITERATIONS_SHARING_DATA_2024);

        /// <summary>
        /// Encrypts a DataString with a PBKDF2 derived Key, as EncryptionHelper.DecryptLocalData2024 reads it
        /// </summary>
        public static string EncryptLocalData2024(string plainText, string passPhrase) => EncryptPBKDF2(plainText, passPhrase, DERIVATION_ITERATIONS_LOCAL_DATA_2024);

        private static string EncryptPBKDF2(string plainText, string passPhrase, int iterations)
        {
            // Gen Salt and IV

            byte[] saltBytes = RandomNumberGenerator.GetBytes(SALT_LENGTH);
            byte[] ivBytes = RandomNumberGenerator.GetBytes(IV_LENGTH);

            // Derive Encryption Key

            using Rfc2898DeriveBytes derivedBytes = new(passPhrase, saltBytes, iterations, HashAlgorithmName.SHA256);

            byte[] keyBytes = derivedBytes.GetBytes(KEY_SIZE / 8);

            // AES Encryption

            using Aes aes = Aes.Create();

            aes.Key = keyBytes;
            aes.IV = ivBytes;

            ICryptoTransform encryptor = aes.CreateEncryptor();

            byte[] data = Encoding.UTF8.GetBytes(plainText);
            byte[] cipherData = encryptor.TransformFinalBlock(data, 0, data.Length);

            return Convert.ToBase64String(saltBytes.Concat(ivBytes).Concat(cipherData).ToArray());
        }

        /// <summary>
        /// Decrypts the old format: Base64(salt | IV | cipher). Nothing writes it any more.
        /// </summary>
        public static string Decrypt(string cipherText, string passPhrase)
        {
            try
            {
                byte[] encryptedData = Convert.FromBase64String(cipherText);

                // Get Salt and IV from Encrypted Data

                byte[] saltBytes = encryptedData.Take(SALT_LENGTH).ToArray();
                byte[] ivBytes = encryptedData.Skip(SALT_LENGTH).Take(IV_LENGTH).ToArray();

                byte[] cipherData = encryptedData.Skip(SALT_LENGTH + IV_LENGTH).ToArray();

                using Rfc2898DeriveBytes derivedBytes = new(passPhrase, saltBytes, CLASSIC_DERIVATION_ITERATIONS, HashAlgorithmName.SHA1);

                // Derive Decryption Key

                byte[] keyBytes = derivedBytes.GetBytes(CLASSIC_KEY_SIZE / 8);

                using Aes aes = Aes.Create();

                aes.Key = keyBytes;
                aes.IV = ivBytes;

                ICryptoTransform decryptor = aes.CreateDecryptor();

                byte[] plainBytes = decryptor.TransformFinalBlock(cipherData, 0, cipherData.Length);

                return Encoding.UTF8.GetString(plainBytes);
            }
            catch
            {
                return UNABLE_TO_DECRYPT;
            }
        }

        /// <summary>
        /// Encrypt String for Remote Server PI (the format EncryptionHelper.DecryptServerPI reads)
        /// </summary>
        public static string EncryptServerPI(string plainText, string key)
        {
            byte[] iv = RandomNumberGenerator.GetBytes(SERVER_PI_IV_LENGTH);

            // Set the secret key for the tripleDES algorithm

            using TripleDES tdes = TripleDES.Create();

            tdes.Key = Encoding.UTF8.GetBytes(key);
            tdes.Mode = CipherMode.CBC;
            tdes.Padding = PaddingMode.PKCS7;
            tdes.IV = iv;

            ICryptoTransform cTransform = tdes.CreateEncryptor();

            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] resultArray = cTransform.TransformFinalBlock(plainBytes, 0, plainBytes.Length);

            // The IV follows the cipher

            return Convert.ToBase64String(resultArray.Concat(iv).ToArray());
        }

        /// <summary>
        /// Deterministic (equal text gives equal output) so that the stored value can be looked up: key and IV are derived
        /// by PBKDF2-SHA256 from the code, with the IV string as salt. Empty text gives "".
        /// </summary>
        public static string EncryptSharedPersonFirstNameAndEmail(string plainText, string code, string iv)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return "";
            }

            // Derive Key and IV

            byte[] derivedBytes = Rfc2898DeriveBytes.Pbkdf2(code, Encoding.UTF8.GetBytes(iv), CLASSIC_DERIVATION_ITERATIONS, HashAlgorithmName.SHA256, KEY_SIZE / 8 + IV_LENGTH);

            using Aes aes = Aes.Create();

            aes.Key = derivedBytes.Take(KEY_SIZE / 8).ToArray();
            aes.IV = derivedBytes.Skip(KEY_SIZE / 8).ToArray();

            ICryptoTransform encryptor = aes.CreateEncryptor();

            byte[] data = Encoding.UTF8.GetBytes(plainText);

            return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }
}
