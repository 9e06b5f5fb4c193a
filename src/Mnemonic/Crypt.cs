using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Mnemonic
{
	/// <summary>
	/// AES-CBC with PKCS7 padding. The key is SHA-256 of the key text and the IV is MD5 of the IV
	/// text, both UTF-8.
	/// </summary>
	public static class Crypt
	{
		/// <summary>
		/// Encrypts the UTF-8 bytes of data and returns them as Base64.
		/// </summary>
		public static string Encrypt(string data, string key, string iv)
		{
			byte[] plain = Encoding.UTF8.GetBytes(data ?? string.Empty);
			byte[] keyBytes;
			byte[] ivBytes;

			using (SHA256 sha = SHA256.Create())
			{
				keyBytes = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
			}
			using (MD5 md5 = MD5.Create())
			{
				ivBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(iv ?? string.Empty));
			}

			using (Aes aes = Aes.Create())
			{
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				aes.Key = keyBytes;
				aes.IV = ivBytes;

				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				using (MemoryStream stream = new MemoryStream())
				{
					using (CryptoStream crypto = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
					{
						crypto.Write(plain, 0, plain.Length);
						crypto.FlushFinalBlock();
					}
					return Convert.ToBase64String(stream.ToArray());
				}
			}
		}
	}
}
