/*
 * Hashes text and reversibly protects it for the current Windows user. SHA1HashStringForUTF8String
 * encodes the string as UTF-8, hashes it with SHA-1 and renders the digest through
 * HexStringFromBytes. Protect and Unprotect are a matching pair: they pass UTF-16 bytes through
 * DPAPI in the current-user scope and carry the ciphertext as Base64. On a CryptographicException
 * they log it and return an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using RenveDex.Managers;

namespace RenveDex.Helpers
{
	class CryptoHelper
	{
		public static string SHA1HashStringForUTF8String(string s)
		{
			var bytes = Encoding.UTF8.GetBytes(s);

			var sha1 = SHA1.Create();
			var hashBytes = sha1.ComputeHash(bytes);

			return HexStringFromBytes(hashBytes);
		}

		public static string HexStringFromBytes(byte[] bytes)
		{
			var sb = new StringBuilder();
			foreach (var b in bytes)
			{
				// Each byte becomes two lowercase hex digits, so a 20-byte SHA-1 digest yields 40
				// characters; byte 10 becomes "0a".
				var hex = b.ToString("x2");
				sb.Append(hex);
			}
			return sb.ToString();
		}

		/// <summary>
		/// This encrypts and Base64 encodes a plain text string.  It has a dependency on Windows for it's DPAPI service.
		/// </summary>
		public static string Protect(string data)
		{
			try
			{
				byte[] encryptedBytes = ProtectedData.Protect(
						Encoding.Unicode.GetBytes(data),
						null,
						DataProtectionScope.CurrentUser);
				return Convert.ToBase64String(encryptedBytes); ;
			}
			catch (CryptographicException ce)
			{
				LogManager.Instance.LogError("Data could not be encrypted. An error occurred. Error : " + ce.ToString());
				return string.Empty;
			}
		}

		/// <summary>
		/// This decrypts 
		/// </summary>
		public static string Unprotect(string encryptedData)
		{
			try
			{
				// Decoding must mirror Protect, with Base64 in and UTF-16 out, and it only
				// succeeds for the same user scope that protected the data.
				byte[] decryptedBytes = ProtectedData.Unprotect(
						Convert.FromBase64String(encryptedData),
						null,
						DataProtectionScope.CurrentUser);
				return Encoding.Unicode.GetString(decryptedBytes);
			}
			catch (CryptographicException ce)
			{
				LogManager.Instance.LogError("Data could not be decrypted. An error occurred. Error : " + ce.ToString());
				return string.Empty;
			}
		}
	}
}
