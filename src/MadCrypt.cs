/*
 * Encrypts text with AES in CBC mode under a key string that is zero-padded or cut to keySize
 * bytes, and returns Base64 of a fresh random IV followed by the ciphertext. Decryption takes that
 * IV back off the front. Both sides build their Aes through CreateAes, so they need the same key
 * and keySize.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Mad
{
	public static class MadCrypt
	{
		public static string AESEncrypt256(string plainText, string key, int keySize)
		{
			using (Aes aes = CreateAes(key, keySize))
			{
				aes.GenerateIV();
				byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
				byte[] data = new byte[aes.IV.Length + cipher.Length];
				Buffer.BlockCopy(aes.IV, 0, data, 0, aes.IV.Length);
				Buffer.BlockCopy(cipher, 0, data, aes.IV.Length, cipher.Length);
				return Convert.ToBase64String(data);
			}
		}

		public static string AESDecrypt256(string cipherText, string key, int keySize)
		{
			try
			{
				using (Aes aes = CreateAes(key, keySize))
				{
					byte[] data = Convert.FromBase64String(cipherText);
					int ivLen = aes.BlockSize / 8;
					byte[] iv = new byte[ivLen];
					Buffer.BlockCopy(data, 0, iv, 0, ivLen);
					byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, ivLen, data.Length - ivLen), iv);
					return Encoding.UTF8.GetString(plain);
				}
			}
			catch (Exception)
			{
				// Failures such as bad Base64 or a padding error give null rather than an
				// exception.
				return null;
			}
		}

		static Aes CreateAes(string key, int keySize)
		{
			byte[] keyBytes = new byte[keySize];
			byte[] src = Encoding.UTF8.GetBytes(key);
			Buffer.BlockCopy(src, 0, keyBytes, 0, Math.Min(src.Length, keySize));
			Aes aes = Aes.Create();
			aes.Key = keyBytes;
			return aes;
		}
	}
}
