/*
 * Encrypts text with AES-CBC under a key hashed from fixed text, puts a fresh random IV in front
 * of the ciphertext and Base64-encodes the two together. Decrypt splits the IV off again.
 */
using System;
using System.Security.Cryptography;
using System.Text;

// 채보, 곡 정보, 저장 파일을 AES로 암호화합니다. 결과는 IV를 앞에 붙인 Base64 문자열입니다.
public static class CryptManager
{
	/// <summary>
	/// SHA-256 yields 32 bytes, so the cipher is AES-256.
	/// </summary>
	private static readonly byte[] KEY = SHA256.HashData(Encoding.UTF8.GetBytes("WAKTAVERSE-RHYTHM-SHEET"));
	private const int IV_SIZE = 16;

	public static string Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = KEY;
			aes.GenerateIV();
			byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);

			byte[] result = new byte[IV_SIZE + data.Length];
			aes.IV.CopyTo(result, 0);
			data.CopyTo(result, IV_SIZE);
			return Convert.ToBase64String(result);
		}
	}

	public static string Decrypt(string text)
	{
		byte[] data = Convert.FromBase64String(text);
		using (Aes aes = Aes.Create())
		{
			aes.Key = KEY;
			// Bytes 0 to 15 are the IV and the rest is the ciphertext. Invalid Base64 or bad
			// padding throws.
			return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(IV_SIZE), data.AsSpan(0, IV_SIZE)));
		}
	}
}
