using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the strings the game stores in PlayerPrefs with AES under a key fixed in this class, so
/// what one run stores the next run can read.
/// </summary>
public class SimpleAES
{
	private static readonly byte[] Key =
	{
		83, 14, 201, 77, 160, 39, 242, 5, 118, 61, 190, 23, 142, 97, 216, 48,
		7, 175, 88, 230, 19, 124, 66, 251, 135, 42, 209, 11, 156, 73, 187, 30
	};

	private static readonly byte[] Vector =
	{
		29, 147, 62, 218, 101, 8, 173, 54, 239, 90, 16, 201, 45, 132, 77, 250
	};

	/// <summary>
	/// The text's UTF-8 bytes, encrypted, as Base64.
	/// </summary>
	public string EncryptToString(string textValue)
	{
		using (Aes aes = Aes.Create())
		using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, Vector))
		{
			byte[] bytes = Encoding.UTF8.GetBytes(textValue);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
		}
	}

	/// <summary>
	/// The text that EncryptToString encrypted; throws if the string is not such a text.
	/// </summary>
	public string DecryptString(string encryptedString)
	{
		using (Aes aes = Aes.Create())
		using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, Vector))
		{
			byte[] bytes = Convert.FromBase64String(encryptedString);
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
		}
	}
}
