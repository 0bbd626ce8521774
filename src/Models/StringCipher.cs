using System;
using System.Security.Cryptography;
using System.Text;
using Konscious.Security.Cryptography;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// AES-CBC string encryption. The salted formats are Base64(salt 16 bytes | IV 16 bytes | cipher), with the key derived
    /// from the pass phrase and the salt; layout and parameters are those of Helpers/EncryptionHelper.cs, so either reads the other's data.
    /// The Decrypt methods never throw: on a wrong key or bad data they return UNABLE_TO_DECRYPT
    /// (DecryptAppDataLight: DataCouldNotBeDecrypted), which is what the callers test for.
    /// </summary>
    public static class StringCipher
    {
        private const string UNABLE_TO_DECRYPT = "UNABLE_TO_DECRYPT";
        private const string APP_DATA_UNABLE_TO_DECRYPT = "DataCouldNotBeDecrypted";
        private const int SALT_LENGTH = 16;
        private const int IV_LENGTH = 16;
        private const int KEY_LENGTH = 32;
        private const int CLASSIC_KEY_LENGTH = 16;
        private const int CLASSIC_ITERATIONS = 1000;
        private const int LOCAL_DATA_2024_ITERATIONS = 100;
        private const int SHARING_DATA_2024_ITERATIONS = 100100;
        private const int ARGON2ID_MEMORY_KIB = 1000;
        private const int ARGON2ID_PARALLELISM = 2;
        private const int ARGON2ID_ITERATIONS = 1;

        /// <summary>Reads the old format: PBKDF2-SHA1 (1000 iterations), AES-128. Nothing writes it any more.</summary>
        public static string Decrypt(string cipherText, string passPhrase) =>
            DecryptSalted(cipherText, salt => Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, CLASSIC_ITERATIONS, HashAlgorithmName.SHA1, CLASSIC_KEY_LENGTH));

        public static string EncryptArgon2idAES256(string plainText, string passPhrase) => EncryptSalted(plainText, salt => Argon2idKey(passPhrase, salt));

        public static string DecryptArgon2idAES256(string cipherText, string passPhrase) => DecryptSalted(cipherText, salt => Argon2idKey(passPhrase, salt));

        public static string EncryptSharingData2024(string plainText, string passPhrase) => EncryptSalted(plainText, salt => Pbkdf2Sha256(passPhrase, salt, SHARING_DATA_2024_ITERATIONS));

        public static string DecryptSharingData2024(string cipherText, string passPhrase) => DecryptSalted(cipherText, salt => Pbkdf2Sha256(passPhrase, salt, SHARING_DATA_2024_ITERATIONS));

        public static string EncryptLocalData2024(string plainText, string passPhrase) => EncryptSalted(plainText, salt => Pbkdf2Sha256(passPhrase, salt, LOCAL_DATA_2024_ITERATIONS));

        public static string DecryptLocalData2024(string cipherText, string passPhrase) => DecryptSalted(cipherText, salt => Pbkdf2Sha256(passPhrase, salt, LOCAL_DATA_2024_ITERATIONS));

        /// <summary>Personal information for the registration server, which decrypts it: same format as EncryptSharingData2024.</summary>
        public static string EncryptServerPI(string plainText, string key) => EncryptSharingData2024(plainText, key);

        /// <summary>Data exchanged with the app: Base64(cipher) + Base64(IV), AES-256 with the lower-case MD5 hex of the pass phrase as key.</summary>
        public static string EncryptAppDataLight(string plainText, string passPhrase)
        {
            byte[] iv = RandomNumberGenerator.GetBytes(IV_LENGTH);
            using Aes aes = Aes.Create();
            aes.Key = AppDataLightKey(passPhrase);
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv)) + Convert.ToBase64String(iv);
        }

        public static string DecryptAppDataLight(string cipherText, string passPhrase)
        {
            try
            {
                int ivStart = cipherText.Length - 24;
                using Aes aes = Aes.Create();
                aes.Key = AppDataLightKey(passPhrase);
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipherText[..ivStart]), Convert.FromBase64String(cipherText[ivStart..])));
            }
            catch (Exception)
            {
                return APP_DATA_UNABLE_TO_DECRYPT;
            }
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

            byte[] keyAndIV = Rfc2898DeriveBytes.Pbkdf2(code, Encoding.UTF8.GetBytes(iv), CLASSIC_ITERATIONS, HashAlgorithmName.SHA256, KEY_LENGTH + IV_LENGTH);
            using Aes aes = Aes.Create();
            aes.Key = keyAndIV[..KEY_LENGTH];
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), keyAndIV[KEY_LENGTH..]));
        }

        private static string EncryptSalted(string plainText, Func<byte[], byte[]> deriveKey)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(SALT_LENGTH);
            byte[] iv = RandomNumberGenerator.GetBytes(IV_LENGTH);
            using Aes aes = Aes.Create();
            aes.Key = deriveKey(salt);
            return Convert.ToBase64String([.. salt, .. iv, .. aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv)]);
        }

        private static string DecryptSalted(string cipherText, Func<byte[], byte[]> deriveKey)
        {
            try
            {
                byte[] data = Convert.FromBase64String(cipherText);
                using Aes aes = Aes.Create();
                aes.Key = deriveKey(data[..SALT_LENGTH]);
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(SALT_LENGTH + IV_LENGTH), data.AsSpan(SALT_LENGTH, IV_LENGTH)));
            }
            catch (Exception)
            {
                return UNABLE_TO_DECRYPT;
            }
        }

        private static byte[] Pbkdf2Sha256(string passPhrase, byte[] salt, int iterations) =>
            Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, iterations, HashAlgorithmName.SHA256, KEY_LENGTH);

        private static byte[] Argon2idKey(string passPhrase, byte[] salt)
        {
            using Argon2id argon2id = new Argon2id(Encoding.UTF8.GetBytes(passPhrase))
            {
                Salt = salt,
                MemorySize = ARGON2ID_MEMORY_KIB,
                DegreeOfParallelism = ARGON2ID_PARALLELISM,
                Iterations = ARGON2ID_ITERATIONS
            };
            return argon2id.GetBytes(KEY_LENGTH);
        }

        private static byte[] AppDataLightKey(string passPhrase) =>
            Encoding.UTF8.GetBytes(Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(passPhrase))));
    }
}
