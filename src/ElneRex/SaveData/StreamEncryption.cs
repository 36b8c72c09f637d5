using System;
using System.IO;
using System.Security.Cryptography;

namespace ElneRex
{
	/// <summary>
	/// AES-256 (CBC, PKCS7) streams with a 16-byte IV written in clear ahead of the data. The save
	/// files (cSaveDataComponent) and the embedded cross-promo data (cCrossPromoCRC) use this format.
	/// </summary>
	public static class StreamEncryption
	{
		const int keySize = 256;
		const int ivSize = 16;

		public static CryptoStream CreateEncryptionStream(byte[] key, Stream outputStream)
		{
			// Generate and store the random IV for this encryption session
			byte[] iv = new byte[ivSize];

			RNGCryptoServiceProvider rngCryptoServiceProvider = new RNGCryptoServiceProvider();
			rngCryptoServiceProvider.GetNonZeroBytes(iv);
			outputStream.Write(iv, 0, iv.Length);

			AesManaged aesManaged = new AesManaged();
			aesManaged.KeySize = keySize;
			
			return new CryptoStream(outputStream,aesManaged.CreateEncryptor(key, iv), CryptoStreamMode.Write);
		}
		
		public static CryptoStream CreateDecryptionStream(byte[] key, Stream inputStream)
		{
			// Read the stored IV for this encryption
			byte[] iv = new byte[ivSize];

			if (inputStream.Read(iv, 0, iv.Length) != iv.Length)
			{
				throw new ApplicationException("Failed to read IV from stream.");
			}
			
			AesManaged aesManaged = new AesManaged();
			aesManaged.KeySize = keySize;
			
			return new CryptoStream(inputStream,aesManaged.CreateDecryptor(key, iv), CryptoStreamMode.Read);
		}
	}
}
