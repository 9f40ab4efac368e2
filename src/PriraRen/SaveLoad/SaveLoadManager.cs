using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace PriraRen.SaveLoad
{
	/// <summary>
	/// Text files under persistentDataPath. A crypted file holds the text AES-encrypted with a key
	/// of this app, its IV first, in base64.
	/// </summary>
	public static class SaveLoadManager
	{
		private static string GetPath(string a_fileName)
		{
			return Path.Combine(Application.persistentDataPath, a_fileName);
		}

		public static void SaveFile(string a_fileName, string a_text, bool isCrypted)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(GetPath(a_fileName), isCrypted ? Encrypt(a_text) : a_text);
		}

		/// <summary>
		/// Null when there is no file, or when a crypted file can't be read back.
		/// </summary>
		public static string LoadFile(string a_fileName, bool isCrypted)
		{
			string path = GetPath(a_fileName);
			if (!File.Exists(path))
			{
				return null;
			}

			string text = File.ReadAllText(path);
			if (!isCrypted)
			{
				return text;
			}

			try
			{
				return Decrypt(text);
			}
			catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
			{
				Debug.LogError("Can't read crypted file '" + a_fileName + "': " + e.Message);
				return null;
			}
		}

		private static Aes CreateAes()
		{
			Aes aes = Aes.Create();
			aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(Application.identifier));
			return aes;
		}

		private static string Encrypt(string a_text)
		{
			using (Aes aes = CreateAes())
			{
				byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(a_text), aes.IV);
				byte[] data = new byte[aes.IV.Length + cipher.Length];
				aes.IV.CopyTo(data, 0);
				cipher.CopyTo(data, aes.IV.Length);
				return Convert.ToBase64String(data);
			}
		}

		private static string Decrypt(string a_text)
		{
			byte[] data = Convert.FromBase64String(a_text);
			using (Aes aes = CreateAes())
			{
				int ivLength = aes.BlockSize / 8;
				return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(ivLength), data.AsSpan(0, ivLength)));
			}
		}
	}
}
