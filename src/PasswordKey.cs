/*
 * Keeps a password only as encrypted bytes, under a random key made once per process and shared by
 * every instance, and exposes the plain bytes only inside a callback. The constructor encodes the
 * password with PasswordEncoding and encrypts it. GetKeyData decrypts a clone, runs the callback,
 * then zeroes the clone even if the callback throws. Because all instances share one key, equality
 * and hashing work directly on the encrypted bytes.
 */
using System.Text;

internal class PasswordKey : System.IDisposable
{
	internal delegate void KeyDataCallback(byte[] keyData);
	/// <summary>
	/// Narrows each two-byte code unit to one byte, and any unit whose second byte is nonzero
	/// becomes 63. For example, bytes E9 00 give E9, but AC 20 give 63. An odd trailing byte is
	/// dropped.
	/// </summary>
	private sealed class SingleByteAdapter
	{
		public PasswordKey.KeyDataCallback gbw;
		internal void Invoke(byte[] keyData)
		{
			int num = keyData.Length >> 1;
			byte[] array = new byte[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = ((keyData[i * 2 + 1] != 0) ? ((byte)63) : keyData[i * 2]);
			}
			try
			{
				this.gbw(array);
			}
			finally
			{
				System.Array.Clear(array, 0, array.Length);
			}
		}
	}
	private static byte[] gbu;
	private byte[] gbv;
	internal static System.Text.Encoding PasswordEncoding;
	/// <summary>
	/// Cuts the string at the first NUL, so "ab\0cd" becomes "ab". Null, empty or NUL-first input
	/// returns null, and a non-null caller string is always set to null.
	/// </summary>
	internal static PasswordKey FromPassword(ref string password)
	{
		PasswordKey result = null;
		if (password != null)
		{
			int num = password.IndexOf('\0');
			if (num >= 0)
			{
				password = password.Substring(0, num);
			}
			if (password.Length != 0)
			{
				result = new PasswordKey(password);
			}
			password = null;
		}
		return result;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static bool NotEqual(PasswordKey left, PasswordKey right)
	{
		if (left != null)
		{
			return !left.KeyEquals(right);
		}
		return right != null;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsEqual(PasswordKey left, PasswordKey right)
	{
		if (left != null)
		{
			return left.KeyEquals(right);
		}
		return right == null;
	}
	public override bool Equals(object obj)
	{
		return this.KeyEquals(obj as PasswordKey);
	}
	public override int GetHashCode()
	{
		return HashHelper.Hash(this.gbv);
	}
	internal bool KeyEquals(PasswordKey other)
	{
		return other != null && System.MemoryExtensions.SequenceEqual<byte>(this.gbv, other.gbv);
	}
	static PasswordKey()
	{
		PasswordKey.PasswordEncoding = Encoding.Unicode;
		PasswordKey.gbu = MathUtil.WellRandom.Create().NextBytes(16, false);
	}
	private static StreamCipher CreateCipher()
	{
		// A new cipher is built from the key on every call, so GetKeyData's decryption lines up
		// with the constructor's encryption.
		return new Rc4Cipher(PasswordKey.gbu);
	}
	internal PasswordKey(string password)
	{
		byte[] bytes = PasswordKey.PasswordEncoding.GetBytes(password);
		PasswordKey.CreateCipher().Encrypt(bytes, 0, bytes.Length);
		this.gbv = bytes;
	}
	void System.IDisposable.Dispose()
	{
		if (this.gbv != null)
		{
			System.Array.Clear(this.gbv, 0, this.gbv.Length);
			this.gbv = null;
		}
	}
	internal void GetKeyData(PasswordKey.KeyDataCallback callback)
	{
		StreamCipher cipher = PasswordKey.CreateCipher();
		byte[] array = (byte[])this.gbv.Clone();
		cipher.Decrypt(array, 0, array.Length);
		try
		{
			callback(array);
		}
		finally
		{
			System.Array.Clear(array, 0, array.Length);
		}
	}
	internal void GetSingleByteKeyData(PasswordKey.KeyDataCallback callback)
	{
		PasswordKey.SingleByteAdapter anp = new PasswordKey.SingleByteAdapter();
		anp.gbw = callback;
		this.GetKeyData(new PasswordKey.KeyDataCallback(anp.Invoke));
	}
}
