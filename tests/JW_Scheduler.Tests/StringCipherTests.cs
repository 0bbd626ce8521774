/*
 * Checks StringCipher's three schemes: the 2024 sharing format by a round trip, and both the
 * classic Decrypt and the person name and email encryption against fixed outputs made outside
 * .NET. Each scheme is also tried with a key that differs in one character.
 */
using System;
using JW_Scheduler.Models;
using Xunit;

namespace JW_Scheduler.Tests
{
    public class StringCipherTests
    {
        /// <summary>
        /// Non-ASCII letters and a length over several blocks exercise UTF-8 handling and
        /// multi-block encryption.
        /// </summary>
        private const string Text = "{\"name\":\"Zoë Ångström\",\"notes\":\"a longer text over several AES blocks ✓\"}";
        private const string Key = "3F2A9C0D-pass-phrase";
        /// <summary>
        /// Differs from Key only in its last character.
        /// </summary>
        private const string WrongKey = "3F2A9C0D-pass-phrasf";

        private static void AssertRoundTripAndWrongKey(Func<string, string, string> encrypt, Func<string, string, string> decrypt, string failure)
        {
            string cipherText = encrypt(Text, Key);

            Assert.Equal(Text, decrypt(cipherText, Key));
            // Two encryptions of the same text with the same key must give different cipher texts.
            Assert.NotEqual(cipherText, encrypt(Text, Key));
            Assert.NotEqual(Text, decrypt(cipherText, WrongKey));
            // Input that is not cipher text returns the given failure string rather than throwing.
            Assert.Equal(failure, decrypt("not encrypted", Key));
        }

        [Fact]
        public void SharingData2024_RoundTrips_AndWrongKeyFails() =>
            AssertRoundTripAndWrongKey(StringCipher.EncryptSharingData2024, StringCipher.DecryptSharingData2024, "UNABLE_TO_DECRYPT");

        // Vector made outside .NET (Python PBKDF2-HMAC-SHA1, 1000 iterations + OpenSSL AES-128-CBC): salt 00..0F, IV 10..1F.
        [Fact]
        public void Decrypt_ReadsClassicFormat_AndWrongKeyFails()
        {
            const string cipherText = "AAECAwQFBgcICQoLDA0ODxAREhMUFRYXGBkaGxwdHh+Ca1Dh+HMU9z2sfFmQhva+LaG+226LiBvhY7mrZqoVXw==";

            Assert.Equal("Old data: Zoë ✓", StringCipher.Decrypt(cipherText, "classic pass phrase"));
            Assert.NotEqual("Old data: Zoë ✓", StringCipher.Decrypt(cipherText, "classic pass phrasf"));
        }

        // Vector made outside .NET (Python PBKDF2-HMAC-SHA256 of code with the IV string as salt, 1000 iterations, 48 bytes = key + IV; OpenSSL AES-256-CBC).
        [Fact]
        public void EncryptSharedPersonFirstNameAndEmail_IsDeterministicAndKeyed()
        {
            // The same text, code and IV must give this exact output every time, and changing one
            // character of the code changes the output.
            Assert.Equal("9siLnVSrpiRC8HtjwIIX8esEzVzqOcZwev7VGO73FsU=", StringCipher.EncryptSharedPersonFirstNameAndEmail("jane@example.org", "EMAIL_CODE", "EMAIL_IV"));
            Assert.NotEqual("9siLnVSrpiRC8HtjwIIX8esEzVzqOcZwev7VGO73FsU=", StringCipher.EncryptSharedPersonFirstNameAndEmail("jane@example.org", "EMAIL_CODF", "EMAIL_IV"));
        }
    }
}
