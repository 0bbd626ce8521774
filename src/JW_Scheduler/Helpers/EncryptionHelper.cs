namespace JW_Scheduler.Helpers;

using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using System;
using System.IO;
using System.Linq;

using System.Security.Cryptography;
using System.Text;

/// <summary>
///	Handles Encryption Tasks
/// </summary>
public static class EncryptionHelper
{

	// The ciphers themselves are those of StringCipher (same formats and parameters); this class adds the fallbacks between formats.

	/// <summary>
	///	Compresses and encrypt data for sharing
	/// </summary>
	public static (bool, string) CompressEncryptSharedData(JWSchedulerDataObject JWSchedulerDataObject, string congregationID, string serializedString)
	{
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

		string newCompressedString = StringCompressor.CompressGZip(serializedString);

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
					return (false, ProgramConstants.UNABLE_TO_DECRYPT + "|" + JWSchedulerDataObject.Settings.SharingServerRegion.ToString() + "|" + congregationID + "|" + JWSchedulerDataObject.Config.SC_CODE + "|" + JWSchedulerDataObject.Settings.TransferKey);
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
			string errorString1 = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + " [" + cryptoException.GetType()?.ToString() + " " + cryptoException.ToString() + "]";

			return (false, errorString1);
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
	public static string EncryptArgon2idAES256(string dataString, string passwordString) => StringCipher.EncryptArgon2idAES256(dataString, passwordString);

	/// <summary>
	/// Decrypts Argon2id | Aes256 DataString
	/// </summary>
	public static string DecryptArgon2idAES256(string data, string passwordString)
	{
		if (string.IsNullOrWhiteSpace(data) || string.IsNullOrWhiteSpace(passwordString))
		{
			return "UNABLE_TO_DECRYPT";
		}

		string decrypted = StringCipher.DecryptArgon2idAES256(data, passwordString);

		return decrypted != ProgramConstants.UNABLE_TO_DECRYPT ? decrypted : EncryptionHelper.DecryptLocalData2024(data, passwordString);
	}

	/// <summary>
	/// Decrypts a DataString with a PBKDF2 derived Key
	/// </summary>
	private static string DecryptLocalData2024(string cipherText, string passPhrase)
	{
		string decrypted = StringCipher.DecryptLocalData2024(cipherText, passPhrase);

		return decrypted != ProgramConstants.UNABLE_TO_DECRYPT ? decrypted : EncryptionHelper.DecryptSharingData2024(cipherText, passPhrase);
	}

	/// <summary>
	/// Decrypts a DataString with a PBKDF2 derived Key
	/// </summary>
	private static string DecryptSharingData2024(string cipherText, string passPhrase)
	{
		string decrypted = StringCipher.DecryptSharingData2024(cipherText, passPhrase);

		return decrypted != ProgramConstants.UNABLE_TO_DECRYPT ? decrypted : EncryptionHelper.DecryptAppDataLight(cipherText, passPhrase);
	}

	/// <summary>
	/// Decrypt string
	/// </summary>
	private static string DecryptAppDataLight(string cipherText, string passPhrase)
	{
		if (string.IsNullOrWhiteSpace(cipherText) || string.IsNullOrWhiteSpace(passPhrase))
		{
			return "";
		}

		if (cipherText.Length < 24)
		{
			return "";
		}

		string decrypted = StringCipher.DecryptAppDataLight(cipherText, passPhrase);

		// StringCipher.DecryptAppDataLight answers "DataCouldNotBeDecrypted" where the data is not in this format
		return decrypted != "DataCouldNotBeDecrypted" ? decrypted : EncryptionHelper.DecryptServerPI(cipherText, passPhrase);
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
			byte[] encryptString = [.. decryptString.Take(decryptString.Length - 8)];
			byte[] iv = [.. decryptString.Skip(decryptString.Length - 8).Take(8)];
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
			byte[] iv = Encoding.ASCII.GetBytes("$secure#");

			if (useHashing)
			{
				// If hashing use get hashcode regards to your key

				System.Security.Cryptography.MD5CryptoServiceProvider hashmd5 = new();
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
			return "UNABLE_TO_DECRYPT";
		}
	}

	/// <summary>
	/// Encrypt String
	/// </summary>
	public static string EncryptAppDataLight(string plainText, string passPhrase)
	{
		if (string.IsNullOrWhiteSpace(plainText) || string.IsNullOrWhiteSpace(passPhrase))
		{
			return "";
		}

		return StringCipher.EncryptAppDataLight(plainText, passPhrase);
	}

	/// <summary>
	/// Protect String
	/// </summary>
	internal static string Protect(string str, string entropyString) => HelperMethods.Protect(str, entropyString);

	/// <summary>
	/// Unprotect String
	/// </summary>
	internal static string Unprotect(string str, string entropyString) => HelperMethods.Unprotect(str, entropyString);

	/// <summary>
	/// Gen MD5 Hash String
	/// </summary>
	internal static string GetMD5Hash(string text) => HelperMethods.GetMD5Hash(text);

	/// <summary>
	/// Gen sha 256 string
	/// </summary>
	internal static string GetStringSha256Hash(string text) => HelperMethods.GetStringSha256Hash(text);

	/// <summary>
	/// Gen SHA 384 String
	/// </summary>
	internal static string GetStringSha384Hash(string text) => HelperMethods.GetStringSha384Hash(text);

	/// <summary>
	/// Gen SHA 512 String
	/// </summary>
	internal static string GetStringSha512Hash(string text) => HelperMethods.GetStringSha512Hash(text);

	/// <summary>
	/// Passwords must have 12 characters, at least 1 of which must be an uppercase letter, at least 1 of which must be lower, and at least 1 of which must be a number or symbol
	/// </summary>
	internal static bool PasswordValid(string password) => HelperMethods.PasswordValid(password);
}
