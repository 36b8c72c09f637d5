using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ElneRex;

/// <summary>
/// Encrypts short strings (account IDs put into web parameters) with AES-256 and gives them back as
/// Base64 text, in the same layout as StreamEncryption: a 16-byte random IV, then the cipher text.
/// </summary>
public class cSimplerAES
{
	byte[] m_Key;

	/// <summary>
	/// The key must be 32 bytes (AES-256).
	/// </summary>
	public cSimplerAES(byte[] key)
	{
		m_Key = key;
	}

	public string Encrypt(string plain)
	{
		byte[] plainBytes = Encoding.UTF8.GetBytes(plain);
		using (MemoryStream output = new MemoryStream())
		{
			using (CryptoStream cryptoStream = StreamEncryption.CreateEncryptionStream(m_Key, output))
			{
				cryptoStream.Write(plainBytes, 0, plainBytes.Length);
			}
			// ToArray still works after the crypto stream has closed the memory stream.
			return Convert.ToBase64String(output.ToArray());
		}
	}
}
