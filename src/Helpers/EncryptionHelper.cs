/*
 * Encrypts and decrypts strings for sharing and local storage, and provides hashing and
 * password-rule helpers. Shared data is GZip-compressed and then encrypted with AES-256-CBC. The
 * key comes from Argon2id over a SHA-256 hex digest of congregation ID, SC code and transfer key.
 * The output is Base64 of salt, IV and ciphertext. Decryption tries each scheme in a fixed chain:
 * Argon2id, PBKDF2 with 100 and then 100100 iterations, an MD5-keyed AES format, then two
 * TripleDES formats. Each step's catch hands the same input to the next step, and the last one
 * returns "UNABLE_TO_DECRYPT". Protect and Unprotect wrap Windows DPAPI for the current user.
 */
namespace JW_Scheduler.Helpers;

using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using System;
using System.IO;
using System.Linq;

using System.Security.Cryptography;
using System.Text;

using Konscious.Security.Cryptography;

/// <summary>
///	Handles Encryption Tasks
/// </summary>
public static class EncryptionHelper
{

	// 128 / 8 = 16 bytes aka char length for an encrypted string

	private static readonly int IV_LENGTH = 16;

	/// <summary>
	/// Salt and IV each take 16 bytes at the front of every Argon2id and PBKDF2 payload, so the
	/// ciphertext always starts at byte 32.
	/// </summary>
	private static readonly int SALT_LENGTH = 16;

	// Argon2id Parameters

	private static readonly int ARGON_2_ID_PARALLELISM = 2;

	/// <summary>
	/// Encryption and decryption read the same four Argon2id values, so changing any of them makes
	/// existing payloads derive a different key and fail.
	/// </summary>
	private static readonly int ARGON_2_ID_MEMORY_SIZE = 1000;

	private static readonly int ARGON_2_ID_ITERATIONS = 1;

	private static readonly int ARGON_2_ID_HASH_LENGTH = 32;

	// AES 256 Parameters

	private static readonly int KEY_SIZE = 256;

	// Previous Parameters

	private static readonly int DERIVATION_ITERATIONS_SHARING_DATA_2024 = 100100;

	/// <summary>
	/// PBKDF2 iteration counts are used only by the two fallback decryptors, and each must match
	/// the count used when that data was produced.
	/// </summary>
	private static readonly int DERIVATION_ITERATIONS_LOCAL_DATA_2024 = 100;

	/// <summary>
	///	Compresses and encrypt data for sharing
	/// </summary>
	public static (bool, string) CompressEncryptSharedData(JWSchedulerDataObject JWSchedulerDataObject, string congregationID, string serializedString)
	{
		// The checks run in order and the first failure wins, so an empty transfer key is reported
		// even if the congregation ID is also invalid.
		if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.TransferKey))
		{
			return (false, "Empty Transfer Key");
		}

		// Error: Cong ID not valid

		if (!HelperMethods.IsCongregationIDValid(congregationID))
		{
			return (false, "Invalid Congregation ID: " + congregationID);
		}

		// Error: SC Code is empty

		if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.Config.SC_CODE))
		{
			return (false, "Empty SC Code");
		}

		string compressedEncryptedData;

		// Compression happens before encryption, and DecryptDecompressSharedData undoes it in
		// reverse order: decrypt first, then decompress.
		string newCompressedString = StringCompressor.CompressGZip(serializedString);

		// The password is the 64-character uppercase hex SHA-256 of the three values joined.
		// DecryptDecompressSharedData rebuilds it the same way, so both sides need identical IDs,
		// codes and keys.
		string passwordString = GetStringSha256Hash(congregationID + JWSchedulerDataObject.Config.SC_CODE + JWSchedulerDataObject.Settings.TransferKey);

		compressedEncryptedData = EncryptionHelper.EncryptArgon2idAES256(newCompressedString, passwordString);

		return (true, compressedEncryptedData);
	}

	/// <summary>
	///	Decrypts and decompresses shared data
	/// </summary>
	public static (bool, string) DecryptDecompressSharedData(JWSchedulerDataObject JWSchedulerDataObject, string congregationID, string dataString)
	{
		try
		{
			// Empty or whitespace input returns failure with an empty message, so callers can tell
			// "no data" apart from a decryption error.
			if (!string.IsNullOrWhiteSpace(dataString))
			{
				string passwordString = GetStringSha256Hash(congregationID + JWSchedulerDataObject.Config.SC_CODE + JWSchedulerDataObject.Settings.TransferKey);

				string decryptedData = DecryptArgon2idAES256(dataString, passwordString);

				if (decryptedData != ProgramConstants.UNABLE_TO_DECRYPT)
				{
					string serializedString = StringCompressor.DecompressGZip(decryptedData);

					return (true, serializedString);
				}
				else
				{
					// On the sentinel result, the message is
					// "UNABLE_TO_DECRYPT|region|congregationID", joined by '|' so a caller can
					// split out which region and congregation failed.
					return (false, ProgramConstants.UNABLE_TO_DECRYPT + "|" + JWSchedulerDataObject.Settings.SharingServerRegion.ToString() + "|" + congregationID);
				}
			}
			else
			{
				// No Data
				return (false, "");
			}
		}
		catch (CryptographicException cryptoException)
		{
			// The three catches build the same message: the localized "could not decrypt" text
			// followed by the exception type and full text in brackets.
			string errorString = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + " [" + cryptoException.GetType()?.ToString() + " " + cryptoException.ToString() + "]";

			return (false, errorString);
		}
		catch (FormatException formatException)
		{
			string errorString = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + " [" + formatException.GetType()?.ToString() + " " + formatException.ToString() + "]";

			return (false, errorString);
		}
		catch (Exception ex)
		{
			string errorString = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + " [" + ex.GetType()?.ToString() + " " + ex.ToString() + "]";

			return (false, errorString);
		}
	}

	/// <summary>
	/// Creates an Argon2id encrypted string for sharing data
	/// </summary>
	public static string EncryptArgon2idAES256(string dataString, string passwordString)
	{
		// These start as null so the finally block can clear whichever buffers were assigned
		// before an exception. ZeroMemory skips nulls.
		byte[]? passwordBytes = null;
		byte[]? derivedBytes = null;
		byte[]? data = null;

		try
		{
			// Gen Salt and IV

			byte[] saltBytes = GenerateRandomBytes(SALT_LENGTH);

			// Argon2id Derivation

			passwordBytes = Encoding.UTF8.GetBytes(passwordString);

			Argon2id argon2Id = new(passwordBytes)
			{
				MemorySize = ARGON_2_ID_MEMORY_SIZE,
				DegreeOfParallelism = ARGON_2_ID_PARALLELISM,
				Iterations = ARGON_2_ID_ITERATIONS,
				Salt = saltBytes
			};

			// A 32-byte Argon2id output is used directly as the AES-256 key, matching KEY_SIZE of
			// 256 bits.
			derivedBytes = argon2Id.GetBytes(ARGON_2_ID_HASH_LENGTH);

			// AES Encryption

			byte[] ivBytes = GenerateRandomBytes(IV_LENGTH);

			data = Encoding.UTF8.GetBytes(dataString);

			using Aes aes = Aes.Create();

			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			// KeySize is set before Key, and the 32-byte derived key matches it.
			aes.KeySize = KEY_SIZE;
			aes.Key = derivedBytes;
			aes.IV = ivBytes;

			ICryptoTransform encryptor = aes.CreateEncryptor();

			using MemoryStream memoryOutput = new();
			using CryptoStream encryptionStream = new(memoryOutput, encryptor, CryptoStreamMode.Write);

			encryptionStream.Write(data, 0, data.Length);
			// FlushFinalBlock writes the last PKCS7-padded block. Without it, memoryOutput would
			// lack the final block and decryption would fail.
			encryptionStream.FlushFinalBlock();

			byte[] cipherData = memoryOutput.ToArray();

			memoryOutput.Close();
			encryptionStream.Close();

			// Layout is salt(16) + IV(16) + cipher. For example, 100 plaintext bytes pad to 112,
			// giving 144 bytes and a 192-character Base64 string.
			byte[] encryptedData = saltBytes.Concat(ivBytes).Concat(cipherData).ToArray();

			return Convert.ToBase64String(encryptedData);
		}
		finally
		{
			ZeroMemory(passwordBytes);
			ZeroMemory(derivedBytes);
			ZeroMemory(data);
		}
	}

	/// <summary>
	/// Generates random bytes as byte []
	/// </summary>
	private static byte[] GenerateRandomBytes(int bytes)
	{
		byte[] bytesArray = new byte[bytes];
		using RandomNumberGenerator rng = RandomNumberGenerator.Create();

		rng.GetBytes(bytesArray);

		return bytesArray;
	}

	/// <summary>
	/// Attempts to zero memory of passwords and wouldbe salts and IVs
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
								  | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
	private static void ZeroMemory(byte[]? buffer)
	{
		// Null arrives when an exception happened before the buffer was assigned.
		if (buffer == null)
		{
			return;
		}

		for (int i = 0; i < buffer.Length; i++)
		{
			buffer[i] = 0;
		}
	}

	/// <summary>
	/// Decrypts Argon2id | Aes256 DataString
	/// </summary>
	public static string DecryptArgon2idAES256(string data, string passwordString)
	{
		try
		{
			if (string.IsNullOrWhiteSpace(data) || string.IsNullOrWhiteSpace(passwordString))
			{
				// This literal is the same text callers compare against and the text the chain's
				// last step returns.
				return "UNABLE_TO_DECRYPT";
			}

			// Invalid Base64 throws here, and the catch passes the input on to the PBKDF2
			// decryptor.
			byte[] encryptedData = Convert.FromBase64String(data);

			// Get Salt, IV, and actual Encrypted Data from Encrypted Data

			byte[] saltBytes = encryptedData.Take(SALT_LENGTH).ToArray();
			byte[] ivBytes = encryptedData.Skip(SALT_LENGTH).Take(IV_LENGTH).ToArray();

			// Everything after the first 32 bytes is ciphertext. An input shorter than 32 bytes
			// gives short salt or IV arrays, which throw and fall through to the next scheme.
			byte[] cipherBytes = encryptedData.Skip(SALT_LENGTH + IV_LENGTH).Take(encryptedData.Length - (SALT_LENGTH + IV_LENGTH)).ToArray();

			// Argon2id Derivation

			Argon2id argon2Id = new(Encoding.UTF8.GetBytes(passwordString))
			{
				MemorySize = ARGON_2_ID_MEMORY_SIZE,
				DegreeOfParallelism = ARGON_2_ID_PARALLELISM,
				Iterations = ARGON_2_ID_ITERATIONS,
				Salt = saltBytes
			};

			byte[] derivedBytes = argon2Id.GetBytes(ARGON_2_ID_HASH_LENGTH);

			// AES Decryption

			using Aes aes = Aes.Create();

			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.KeySize = KEY_SIZE;
			aes.Key = derivedBytes;
			aes.IV = ivBytes;

			ICryptoTransform decryptor = aes.CreateDecryptor();

			using MemoryStream memoryInput = new(cipherBytes);
			using CryptoStream decryptionStream = new(memoryInput, decryptor, CryptoStreamMode.Read);

			// A buffer the size of the ciphertext is always large enough, because PKCS7 padding
			// makes the plaintext shorter than the ciphertext.
			byte[] plainBytes = new byte[cipherBytes.Length];

			// With throwOnEndOfStream false, the read stops at end of stream. The returned count,
			// not the buffer length, marks where the plaintext ends.
			int decryptedCount = decryptionStream.ReadAtLeast(plainBytes, plainBytes.Length, false);

			memoryInput.Close();
			decryptionStream.Close();

			return Encoding.UTF8.GetString(plainBytes, 0, decryptedCount);
		}
		catch
		{
			// The fallback passes the original Base64 string and password unchanged to the next
			// format.
			return EncryptionHelper.DecryptLocalData2024(data, passwordString);
		}
	}

	/// <summary>
	/// Decrypts a DataString with a PBKDF2 derived Key
	/// </summary>
	internal static string DecryptLocalData2024(string cipherText, string passPhrase)
	{
		try
		{
			if (string.IsNullOrWhiteSpace(cipherText) || string.IsNullOrWhiteSpace(passPhrase))
			{
				return "UNABLE_TO_DECRYPT";
			}

			byte[] encryptedData = Convert.FromBase64String(cipherText);

			// Get Salt and IV from Encrypted Data

			byte[] saltBytes = encryptedData.Take(SALT_LENGTH).ToArray();
			byte[] ivBytes = encryptedData.Skip(SALT_LENGTH).Take(IV_LENGTH).ToArray();

			byte[] cipherData = encryptedData.Skip(SALT_LENGTH + IV_LENGTH).Take(encryptedData.Length - (SALT_LENGTH + IV_LENGTH)).ToArray();

			using Rfc2898DeriveBytes derivedBytes = new(passPhrase, saltBytes, DERIVATION_ITERATIONS_LOCAL_DATA_2024, HashAlgorithmName.SHA256);

			// Derive Decryption Key
			byte[] keyBytes = derivedBytes.GetBytes(KEY_SIZE / 8);

			using Aes aes = Aes.Create();

			// Mode and padding are not set here, so Aes.Create's defaults of CBC and PKCS7 apply.
			aes.Key = keyBytes;
			aes.IV = ivBytes;

			ICryptoTransform decryptor = aes.CreateDecryptor();

			using MemoryStream memoryInput = new(cipherData);
			using CryptoStream decryptionStream = new(memoryInput, decryptor, CryptoStreamMode.Read);

			byte[] plainBytes = new byte[cipherData.Length];

			int decryptedCount = decryptionStream.ReadAtLeast(plainBytes, plainBytes.Length, false);

			memoryInput.Close();
			decryptionStream.Close();

			return Encoding.UTF8.GetString(plainBytes, 0, decryptedCount);
		}
		catch
		{
			// On failure this retries with the 100100-iteration PBKDF2 variant.
			return EncryptionHelper.DecryptSharingData2024(cipherText, passPhrase);
		}
	}

	/// <summary>
	/// Decrypts a DataString with a PBKDF2 derived Key
	/// </summary>
	internal static string DecryptSharingData2024(string cipherText, string passPhrase)
	{
		try
		{
			if (string.IsNullOrWhiteSpace(cipherText) || string.IsNullOrWhiteSpace(passPhrase))
			{
				return "UNABLE_TO_DECRYPT";
			}

			byte[] encryptedData = Convert.FromBase64String(cipherText);

			// Get Salt and IV from Encrypted Data

			byte[] saltBytes = encryptedData.Take(SALT_LENGTH).ToArray();
			byte[] ivBytes = encryptedData.Skip(SALT_LENGTH).Take(IV_LENGTH).ToArray();

			byte[] cipherData = encryptedData.Skip(SALT_LENGTH + IV_LENGTH).Take(encryptedData.Length - (SALT_LENGTH + IV_LENGTH)).ToArray();

			using Rfc2898DeriveBytes derivedBytes = new(passPhrase, saltBytes, DERIVATION_ITERATIONS_SHARING_DATA_2024, HashAlgorithmName.SHA256);

			// Derive Decryption Key
			byte[] keyBytes = derivedBytes.GetBytes(KEY_SIZE / 8);

			using Aes aes = Aes.Create();

			aes.Key = keyBytes;
			aes.IV = ivBytes;

			ICryptoTransform decryptor = aes.CreateDecryptor();

			using MemoryStream memoryInput = new(cipherData);
			using CryptoStream decryptionStream = new(memoryInput, decryptor, CryptoStreamMode.Read);

			byte[] plainBytes = new byte[cipherData.Length];

			int decryptedCount = decryptionStream.ReadAtLeast(plainBytes, plainBytes.Length, false);

			memoryInput.Close();
			decryptionStream.Close();

			return Encoding.UTF8.GetString(plainBytes, 0, decryptedCount);
		}
		catch
		{
			// On failure this hands off to the MD5-keyed AES format, whose layout puts the IV at
			// the end instead of the start.
			return EncryptionHelper.DecryptAppDataLight(cipherText, passPhrase);
		}
	}

	/// <summary>
	/// Decrypt string
	/// </summary>
	internal static string DecryptAppDataLight(string cipherText, string passPhrase)
	{
		try
		{
			if (string.IsNullOrWhiteSpace(cipherText) || string.IsNullOrWhiteSpace(passPhrase))
			{
				// Unlike the other decryptors, empty input returns "" here rather than the
				// sentinel.
				return "";
			}

			// 24 is the Base64 length of a 16-byte IV ("==" padding included), as
			// EncryptAppDataLight appends it.
			if (cipherText.Length < 24)
			{
				return "";
			}

			// Example: a 68-character input splits into a 44-character ciphertext part (32 bytes)
			// and a 24-character IV part.
			string encryptedString = cipherText.Substring(0, cipherText.Length - 24);
			string entropyString = cipherText.Substring(cipherText.Length - 24, 24);

			byte[] toEncryptArray = Convert.FromBase64String(encryptedString);
			byte[] iv = Convert.FromBase64String(entropyString);

			string value = string.Empty;

			using Aes alg = Aes.Create();

			// The key is the 32-character lowercase hex MD5 text taken as UTF-8 bytes, which is 32
			// bytes and so selects AES-256.
			string passwordMD5 = EncryptionHelper.GetMD5Hash(passPhrase);
			byte[] keyBytesFromMD5Hash = Encoding.UTF8.GetBytes(passwordMD5);

			ICryptoTransform decryptor = alg.CreateDecryptor(keyBytesFromMD5Hash, iv);

			using MemoryStream memoryInput = new(toEncryptArray);

			using CryptoStream decryptionStream = new(memoryInput, decryptor, CryptoStreamMode.Read);
			using StreamReader plainText = new(decryptionStream);

			// StreamReader reads the plaintext as UTF-8 by default, matching StreamWriter's
			// default in EncryptAppDataLight.
			value = plainText.ReadToEnd();

			return value;
		}
		catch (Exception)
		{
			// On failure this tries TripleDES with the IV taken from the last 8 bytes.
			return EncryptionHelper.DecryptServerPI(cipherText, passPhrase);
		}
	}

	/// <summary>
	/// Decrypt String for Remote Server PI
	/// </summary>
	private static string DecryptServerPI(string cipherString, string key)
	{
		try
		{
			byte[] keyArray;

			// Get the bytes of the string

			byte[] decryptString = Convert.FromBase64String(cipherString);
			// TripleDES uses 8-byte blocks, so the last 8 decoded bytes are the IV and the bytes
			// before them are ciphertext.
			byte[] encryptString = [.. decryptString.Take(decryptString.Length - 8)];
			byte[] iv = [.. decryptString.Skip(decryptString.Length - 8).Take(8)];
			// The key is the raw UTF-8 bytes, so TripleDES accepts it only at 16 or 24 bytes.
			// Other lengths throw and fall through to DecryptKey.
			keyArray = Encoding.UTF8.GetBytes(key);

			// Set the secret key for the tripleDES algorithm

			System.Security.Cryptography.TripleDESCryptoServiceProvider tdes = new()
			{
				Key = keyArray,
				Mode = CipherMode.CBC,
				Padding = PaddingMode.PKCS7,
				IV = iv
			};

			// Create the decryptor

			ICryptoTransform cTransform = tdes.CreateDecryptor();

			// Transform the specified region of bytes array to resultArray

			byte[] resultArray = cTransform.TransformFinalBlock(encryptString, 0, encryptString.Length);

			// Return the decrypted data as a string

			return Encoding.UTF8.GetString(resultArray);
		}
		catch
		{
			// The last fallback runs without hashing, using the raw key bytes and a fixed IV.
			return EncryptionHelper.DecryptKey(cipherString, key, false);
		}
	}

	/// <summary>
	/// Decrypt with Key
	/// </summary>
	public static string DecryptKey(string cipherString, string key, bool useHashing)
	{
		try
		{
			byte[] keyArray;

			// Get the bytes of the string

			byte[] decryptString = Convert.FromBase64String(cipherString);
			// This format always uses the same 8-byte ASCII IV, and all input bytes are
			// ciphertext.
			byte[] iv = Encoding.ASCII.GetBytes("$secure#");

			if (useHashing)
			{
				// If hashing use get hashcode regards to your key

				System.Security.Cryptography.MD5CryptoServiceProvider hashmd5 = new();
				// MD5 gives a 16-byte key, which TripleDES takes as a two-key key.
				keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
			}
			else
			{
				keyArray = Encoding.UTF8.GetBytes(key);
			}

			// Set the secret key for the tripleDES algorithm

			System.Security.Cryptography.TripleDESCryptoServiceProvider tdes = new()
			{
				Key = keyArray,
				Mode = CipherMode.CBC,
				Padding = PaddingMode.PKCS7,
				IV = iv
			};

			// Create the decryptor

			ICryptoTransform cTransform = tdes.CreateDecryptor();

			// Transform the specified region of bytes array to resultArray

			byte[] resultArray = cTransform.TransformFinalBlock(decryptString, 0, decryptString.Length);

			// Return the decrypted data as a string

			return Encoding.UTF8.GetString(resultArray);
		}
		catch
		{
			// End of the fallback chain: every earlier format has failed.
			return "UNABLE_TO_DECRYPT";
		}
	}

	/// <summary>
	/// Encrypt String
	/// </summary>
	public static string EncryptAppDataLight(string plainText, string passPhrase)
	{
		// Empty text or passphrase returns "" rather than throwing, which matches
		// DecryptAppDataLight's handling of empty input.
		if (string.IsNullOrWhiteSpace(plainText) || string.IsNullOrWhiteSpace(passPhrase))
		{
			return "";
		}

		using Aes alg = Aes.Create();

		string passwordMD5 = EncryptionHelper.GetMD5Hash(passPhrase);
		byte[] keyBytesFromMD5Hash = Encoding.UTF8.GetBytes(passwordMD5);

		// A fresh 16-byte IV is drawn on each call, so identical inputs give different outputs.
		byte[] iv = EncryptionHelper.Generate128BitsOfRandomEntropy();

		ICryptoTransform encryptor = alg.CreateEncryptor(keyBytesFromMD5Hash, iv);

		using MemoryStream memoryOutput = new();

		using CryptoStream encryptionStream = new(memoryOutput, encryptor, CryptoStreamMode.Write);
		using StreamWriter plainTextStream = new(encryptionStream);

		plainTextStream.Write(plainText);
		// Closing the writer also closes the CryptoStream, which flushes the final padded block
		// into memoryOutput before it is read.
		plainTextStream.Close();

		// Output is Base64(cipher) followed by Base64(IV, always 24 chars). For example, 20 bytes
		// of text give 32 cipher bytes, so the result is 44 + 24 = 68 characters.
		return Convert.ToBase64String(memoryOutput.ToArray()) + Convert.ToBase64String(iv.ToArray());
	}

	/// <summary>
	/// Entropy Key for Encryption
	/// </summary>
	private static byte[] Generate128BitsOfRandomEntropy()
	{
		var randomBytes = new byte[16];
		using (var rngCsp = new RNGCryptoServiceProvider())
		{
			rngCsp.GetBytes(randomBytes);
		}

		return randomBytes;
	}

	/// <summary>
	/// Protect String
	/// </summary>
	internal static string Protect(string str, string entropyString)
	{
		// Both the text and the entropy are encoded as UTF-16 (Encoding.Unicode), and Unprotect
		// must use the same encoding to match.
		byte[] entropyBytes = Encoding.Unicode.GetBytes(entropyString);
		// With DPAPI CurrentUser scope, the result can be unprotected only under the same Windows
		// user, and only with the same entropy.
		byte[] b = ProtectedData.Protect(Encoding.Unicode.GetBytes(str), entropyBytes, DataProtectionScope.CurrentUser);

		return Convert.ToBase64String(b);
	}

	/// <summary>
	/// Unprotect String
	/// </summary>
	internal static string Unprotect(string str, string entropyString)
	{
		try
		{
			byte[] entropyBytes = Encoding.Unicode.GetBytes(entropyString);
			byte[] dataBytes = Convert.FromBase64String(str);
			// A different user, different entropy or altered data throws here. The error is logged
			// and the sentinel is returned.
			byte[] b = ProtectedData.Unprotect(dataBytes, entropyBytes, DataProtectionScope.CurrentUser);
			return Encoding.Unicode.GetString(b);
		}
		catch (Exception e)
		{
			LogWriter.WriteErrorLog("Unprotect() " + e.ToString());

			return "UNABLE_TO_DECRYPT";
		}
	}

	/// <summary>
	/// Gen MD5 Hash String
	/// </summary>
	internal static string GetMD5Hash(string text)
	{
		using MD5 md5 = new MD5CryptoServiceProvider();

		byte[] bytes = Encoding.UTF8.GetBytes(text);
		// The result is always 32 lowercase hex characters. AppData encryption relies on that
		// length to form a 32-byte AES key.
		string builtString = BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();

		return builtString;
	}

	/// <summary>
	/// Gen sha 256 string
	/// </summary>
	internal static string GetStringSha256Hash(string text)
	{
		// Null or empty input returns "" instead of a hash.
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		using SHA256 md5 = new SHA256CryptoServiceProvider();

		byte[] bytes = Encoding.UTF8.GetBytes(text);
		// Produces 64 uppercase hex characters. The shared-data password uses this form, so
		// changing the case would change every derived key.
		string builtString = BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty).ToUpper();

		return builtString;
	}

	/// <summary>
	/// Gen SHA 384 String
	/// </summary>
	internal static string GetStringSha384Hash(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		using SHA384 md5 = new SHA384CryptoServiceProvider();

		byte[] bytes = Encoding.UTF8.GetBytes(text);
		// BitConverter already emits uppercase hex, giving 96 characters with no case conversion.
		string builtString = BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty);

		return builtString;
	}

	/// <summary>
	/// Gen SHA 512 String
	/// </summary>
	internal static string GetStringSha512Hash(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		using SHA512 md5 = new SHA512CryptoServiceProvider();

		byte[] bytes = Encoding.UTF8.GetBytes(text);
		// Produces 128 uppercase hex characters. Null or empty input returns "".
		string builtString = BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty);

		return builtString;
	}

	/// <summary>
	/// Passwords must have 12 characters, at least 1 of which must be an uppercase letter, at least 1 of which must be lower, and at least 1 of which must be a number or symbol
	/// </summary>
	internal static bool PasswordValid(string password)
	{
		// char.IsSymbol covers math, currency and modifier symbols such as '+' or '$'. Punctuation
		// such as '!' does not count, so "Abcdefghijk!" fails while "Abcdefghijk1" passes.
		return !string.IsNullOrWhiteSpace(password) && password.Length >= 12 && password.Any(char.IsUpper) && password.Any(char.IsLower) && (password.Any(char.IsSymbol) || password.Any(char.IsNumber));
	}
}
