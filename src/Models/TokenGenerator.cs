namespace JW_Scheduler.Models
{
    /// <summary>
    /// Encrypts the request tokens that the cloud functions decrypt, in the salted AES-256 / PBKDF2-SHA256 format of StringCipher.EncryptSharingData2024.
    /// </summary>
    public static class TokenGenerator
    {
        public static string Encrypt(string plainText, string passPhrase) => StringCipher.EncryptSharingData2024(plainText, passPhrase);
    }
}
