using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// The AES cipher of standard (Office 2007) package encryption: ECB blocks of 16 bytes with no
/// padding. The EncryptedPackage stream holds the package length as 8 bytes, then the package
/// encrypted and padded to a whole block.
/// </summary>
internal sealed class AesCipher : IDisposable
{
	private readonly Aes aes;

	private readonly ICryptoTransform transform;

	private AesCipher(byte[] key, bool encrypt)
	{
		aes = Aes.Create();
		aes.Mode = CipherMode.ECB;
		aes.Padding = PaddingMode.None;
		aes.Key = key;
		transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
	}

	internal static AesCipher Create(byte[] key, bool encrypt)
	{
		return new AesCipher(key, encrypt);
	}

	/// <summary>Encrypts or decrypts count bytes, a whole number of blocks.</summary>
	internal void Transform(byte[] input, int offset, int count, byte[] output, int outputOffset)
	{
		transform.TransformBlock(input, offset, count, output, outputOffset);
	}

	/// <summary>
	/// Reads an EncryptedPackage stream: the 8-byte length, then the blocks; returns the
	/// decrypted package cut to that length.
	/// </summary>
	internal byte[] DecryptAll(Stream stream)
	{
		byte[] sizeBytes = new byte[8];
		stream.ReadExactly(sizeBytes, 0, 8);
		long size = BitConverter.ToInt64(sizeBytes, 0);
		MemoryStream encrypted = new MemoryStream();
		stream.CopyTo(encrypted);
		int length = (int)(encrypted.Length & ~15L);
		if (size < 0 || size > length)
		{
			throw new IOException("Corrupt encrypted package.");
		}
		byte[] decrypted = new byte[length];
		if (length != 0)
		{
			transform.TransformBlock(encrypted.GetBuffer(), 0, length, decrypted, 0);
		}
		Array.Resize(ref decrypted, (int)size);
		return decrypted;
	}

	/// <summary>
	/// A stream that encrypts what is written to it into output, which it closes when disposed;
	/// the writer pads the data to a whole block.
	/// </summary>
	internal Stream CreateEncryptingStream(CompoundFileStream output)
	{
		return new CryptoStream(output, transform, CryptoStreamMode.Write, false);
	}

	public void Dispose()
	{
		transform.Dispose();
		aes.Dispose();
	}
}
