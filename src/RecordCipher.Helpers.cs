/// <summary>
/// A keystream cipher over byte ranges given by start and end index; the record cipher rekeys it
/// block by block, and the password key scrambles its stored bytes with it.
/// </summary>
internal abstract class StreamCipher
{
	internal abstract StreamCipher Clone();

	/// <summary>Starts the keystream again from a new key.</summary>
	internal abstract void Rekey(byte[] key);

	/// <summary>Moves the keystream past count bytes without using them.</summary>
	internal abstract void Skip(int count);

	/// <summary>Sets the keystream to a stream position (XOR obfuscation only).</summary>
	internal virtual void SetPosition(int position)
	{
	}

	internal abstract void Encrypt(byte[] data, int start, int end);

	internal abstract void Decrypt(byte[] data, int start, int end);
}

/// <summary>
/// RC4: the cipher of BIFF8 standard encryption, keyed per 1024-byte block.
/// </summary>
internal sealed class Rc4Cipher : StreamCipher
{
	private readonly byte[] state = new byte[256];
	private int i;
	private int j;

	internal Rc4Cipher()
	{
	}

	internal Rc4Cipher(byte[] key)
	{
		Rekey(key);
	}

	internal override StreamCipher Clone()
	{
		Rc4Cipher copy = new Rc4Cipher();
		System.Array.Copy(state, copy.state, 256);
		copy.i = i;
		copy.j = j;
		return copy;
	}

	internal override void Rekey(byte[] key)
	{
		for (int k = 0; k < 256; k++)
		{
			state[k] = (byte)k;
		}
		int m = 0;
		for (int k = 0; k < 256; k++)
		{
			m = (m + state[k] + key[k % key.Length]) & 0xFF;
			byte t = state[k];
			state[k] = state[m];
			state[m] = t;
		}
		i = j = 0;
	}

	private byte Next()
	{
		i = (i + 1) & 0xFF;
		j = (j + state[i]) & 0xFF;
		byte t = state[i];
		state[i] = state[j];
		state[j] = t;
		return state[(state[i] + state[j]) & 0xFF];
	}

	internal override void Skip(int count)
	{
		for (; count > 0; count--)
		{
			Next();
		}
	}

	internal override void Encrypt(byte[] data, int start, int end)
	{
		for (int k = start; k < end; k++)
		{
			data[k] ^= Next();
		}
	}

	internal override void Decrypt(byte[] data, int start, int end)
	{
		Encrypt(data, start, end);
	}
}

/// <summary>
/// XOR obfuscation (BIFF weak encryption): each byte is XORed with the 16-byte key array at the
/// stream position modulo 16, and rotated by 3 bits.
/// </summary>
internal sealed class XorCipher : StreamCipher
{
	private readonly byte[] key;
	private int offset;

	internal XorCipher(byte[] key)
	{
		this.key = key;
	}

	internal override StreamCipher Clone()
	{
		XorCipher copy = new XorCipher(key);
		copy.offset = offset;
		return copy;
	}

	internal override void Rekey(byte[] key)
	{
	}

	internal override void Skip(int count)
	{
		offset = (offset + count) & 0x0F;
	}

	internal override void SetPosition(int position)
	{
		offset = position & 0x0F;
	}

	internal override void Encrypt(byte[] data, int start, int end)
	{
		for (int k = start; k < end; k++)
		{
			int value = data[k] ^ key[offset];
			data[k] = (byte)((value >> 3) | (value << 5));
			offset = (offset + 1) & 0x0F;
		}
	}

	internal override void Decrypt(byte[] data, int start, int end)
	{
		for (int k = start; k < end; k++)
		{
			int value = data[k];
			data[k] = (byte)(((value << 3) | (value >> 5)) ^ key[offset]);
			offset = (offset + 1) & 0x0F;
		}
	}
}

/// <summary>
/// The password values of XOR obfuscation, from the single-byte password (at most 15 bytes): the
/// verifier, the base key and the 16-byte key array.
/// </summary>
internal static class XorPassword
{
	private static readonly byte[] FillBytes = { 0xBB, 0xFF, 0xFF, 0xBA, 0xFF, 0xFF, 0xB9, 0x80, 0x00, 0xBE, 0x0F, 0x00, 0xBF, 0x0F, 0x00 };

	private static int Length(byte[] password)
	{
		return System.Math.Min(password.Length, 15);
	}

	/// <summary>The password verifier (hash).</summary>
	internal static int GetVerifier(byte[] password, bool verifier)
	{
		int length = Length(password);
		int hash = 0;
		for (int k = length - 1; k >= 0; k--)
		{
			hash = ((hash >> 14) & 1) | ((hash << 1) & 0x7FFF);
			hash ^= password[k];
		}
		hash = ((hash >> 14) & 1) | ((hash << 1) & 0x7FFF);
		return hash ^ length ^ 0xCE4B;
	}

	/// <summary>The base key.</summary>
	internal static int GetKey(byte[] password)
	{
		int length = Length(password);
		if (length == 0)
		{
			return 0;
		}
		int key = 0;
		int keyBase = 0x8000;
		int keyEnd = 0xFFFF;
		for (int k = length - 1; k >= 0; k--)
		{
			int c = password[k] & 0x7F;
			for (int bit = 0; bit < 8; bit++)
			{
				keyBase = ((keyBase << 1) | (keyBase >> 15)) & 0xFFFF;
				if ((keyBase & 1) != 0)
				{
					keyBase ^= 0x1020;
				}
				if ((c & 1) != 0)
				{
					key ^= keyBase;
				}
				c >>= 1;
				keyEnd = ((keyEnd << 1) | (keyEnd >> 15)) & 0xFFFF;
				if ((keyEnd & 1) != 0)
				{
					keyEnd ^= 0x1020;
				}
			}
		}
		return key ^ keyEnd;
	}

	/// <summary>The 16-byte key array: the password padded with the fill bytes, XORed with the
	/// base key (low byte, high byte in turn) and rotated left by 2 bits.</summary>
	internal static byte[] GetKeyArray(int key, byte[] password)
	{
		int length = Length(password);
		byte[] result = new byte[16];
		System.Array.Copy(password, result, length);
		for (int k = length; k < 16; k++)
		{
			result[k] = FillBytes[k - length];
		}
		for (int k = 0; k < 16; k++)
		{
			int value = result[k] ^ ((k & 1) == 0 ? key & 0xFF : (key >> 8) & 0xFF);
			result[k] = (byte)((value << 2) | (value >> 6));
		}
		return result;
	}
}

/// <summary>
/// MD5 of a byte range, as the RC4 record cipher derives its keys (System.Security.Cryptography).
/// </summary>
internal sealed class Md5Hasher
{
	/// <summary>Size of the buffer that holds length bytes of data to hash.</summary>
	internal static int BufferSize(int length)
	{
		return length;
	}

	/// <summary>Hashes the first length bytes of data into output, or into a new array when output
	/// is null.</summary>
	internal byte[] Hash(byte[] output, byte[] data, int length)
	{
		byte[] hash = System.Security.Cryptography.MD5.HashData(new System.ReadOnlySpan<byte>(data, 0, length));
		if (output == null)
		{
			return hash;
		}
		System.Array.Copy(hash, output, hash.Length);
		return output;
	}
}
