/// <summary>
/// Encrypts and decrypts the bytes of a password-protected BIFF record stream, counting position in
/// 1024-byte blocks. Secondary uses an XorCipher set up from a 4-byte key/verifier payload. Primary
/// derives key bytes from the password hash and a 16-byte salt, then rekeys a stream cipher at each
/// block from those bytes plus the block number. One constructor checks a password against a header
/// that was read, and another builds a header for writing. Encrypt, Decrypt and SkipBytes advance
/// shared block counters and call NextBlock at each boundary.
/// </summary>
internal class RecordCipher
{
	/// <summary>
	/// Number of the next block NextBlock will key. After block n is keyed it holds n + 1, which is
	/// why GetPosition passes gca - 1.
	/// </summary>
	private int gca;
	/// <summary>
	/// Bytes already used in the current block, kept below 1024 by the splitting loops.
	/// </summary>
	private int gcb;
	internal CipherKind Kind;
	private byte[] header;
	private StreamCipher cipher;
	private RecordCipher seekCopy;
	internal struct StreamPosition
	{
		internal readonly int Position;
		/// <summary>
		/// Absolute stream offset. For example, block 2, offset 100 and delta 4 give 2 * 1024 + 104
		/// = 2152.
		/// </summary>
		internal StreamPosition(int block, int blockOffset, int delta)
		{
			this.Position = block * 1024 + blockOffset + delta;
		}
	}
	internal StreamPosition GetPosition(int delta)
	{
		return new StreamPosition(this.gca - 1, this.gcb, delta);
	}
	/// <summary>
	/// Encrypts at an earlier position through a reused clone, so this cipher's own state is left
	/// alone. With 2152, DivRem yields block 2 and remainder 104, so the copy keys block 2 and
	/// skips 104 bytes.
	/// </summary>
	internal void EncryptAt(ref StreamPosition position, byte[] data, int start, int end)
	{
		if (this.seekCopy == null)
		{
			this.seekCopy = this.Clone();
		}
		RecordCipher copy = this.seekCopy;
		int num = position.Position;
		int num2;
		int num3 = System.Math.DivRem(num, 1024, out num2);
		copy.gca = num3;
		copy.NextBlock();
		copy.SkipBytes(num2);
		copy.Encrypt(data, start, end);
	}
	private sealed class ans
	{
		public bool Matched;
		public RecordCipher Cipher;
	}
	/// <summary>
	/// Used when the caller supplies no password, and also as a second attempt after a supplied
	/// password fails.
	/// </summary>
	internal static readonly PasswordKey DefaultPassword = new PasswordKey("VelvetSweatshop");
	/// <summary>
	/// Accepts the password only if both its verifier and its key equal the values read from the
	/// header. On a match it installs an XorCipher built from that key.
	/// </summary>
	private sealed class XorPasswordCheck
	{
		public int gcc;
		public int Key;
		public RecordCipher.ans Attempt;
		internal void TryPassword(byte[] passwordBytes)
		{
			int verifier = XorPassword.GetVerifier(passwordBytes, true);
			int key = XorPassword.GetKey(passwordBytes);
			if (this.gcc == verifier && this.Key == key)
			{
				byte[] array = XorPassword.GetKeyArray(key, passwordBytes);
				this.Attempt.Cipher.cipher = new XorCipher(array);
				this.Attempt.Cipher.NextBlock();
				return;
			}
			this.Attempt.Matched = false;
		}
	}
	private sealed class PasswordDigest
	{
		public byte[] gcd;
		public Md5Hasher Hasher;
		internal void HashPassword(byte[] passwordBytes)
		{
			int num = passwordBytes.Length;
			byte[] array = new byte[Md5Hasher.BufferSize(num)];
			System.Array.Copy(passwordBytes, array, num);
			this.gcd = this.Hasher.Hash(null, array, num);
			System.Array.Clear(array, 0, num);
		}
	}
	internal RecordCipher(RecordCipher source)
	{
		this.gbx = (byte[])source.gbx.Clone();
		this.gby = (byte[])source.gby.Clone();
		this.gbz = (byte[])source.gbz.Clone();
		this.gca = source.gca;
		this.gcb = source.gcb;
		this.Kind = source.Kind;
		this.hasher = new Md5Hasher();
		this.cipher = source.cipher.Clone();
	}
	internal RecordCipher Clone()
	{
		return new RecordCipher(this);
	}
	internal enum CipherKind : byte
	{
		Secondary,
		Primary
	}
	/// <summary>
	/// gbx holds the 16-byte derived hash. gby uses 9 bytes: the first 5 of gbx, then the block
	/// number. gbz receives each block's key.
	/// </summary>
	private byte[] gbx = new byte[16];
	protected byte[] gby = new byte[Md5Hasher.BufferSize(9)];
	protected byte[] gbz = new byte[16];
	private Md5Hasher hasher = new Md5Hasher();
	internal static void ThrowUnsupported()
	{
		throw new System.NotImplementedException("Unsupported encryption method.");
	}
	/// <summary>
	/// A 6-byte payload skips its first 2 bytes, leaving 4 for the XOR scheme. A 54-byte payload
	/// selects Primary, and any other size throws. A failed supplied password is retried once with
	/// DefaultPassword, and a failure with DefaultPassword throws the culture's message.
	/// </summary>
	internal RecordCipher(int start, byte[] buffer, int offset, int length, PasswordKey password, WorkbookCulture culture)
	{
		int num = (length == 6) ? (offset + 2) : offset;
		int num2 = (length == 6) ? (length - 2) : length;
		this.header = null;
		for (; ; )
		{
			RecordCipher.ans ans = new RecordCipher.ans();
			ans.Cipher = this;
			if (PasswordKey.IsEqual(password, null))
			{
				password = RecordCipher.DefaultPassword;
			}
			ans.Matched = true;
			if (num2 == 4)
			{
				RecordCipher.XorPasswordCheck xorCheck = new RecordCipher.XorPasswordCheck();
				xorCheck.Attempt = ans;
				this.Kind = RecordCipher.CipherKind.Secondary;
				// Both header fields are little-endian 16-bit values: bytes 0-1 hold the key and
				// bytes 2-3 the verifier.
				xorCheck.Key = ((int)buffer[num]) + ((int)buffer[num + 1] << 8);
				xorCheck.gcc = ((int)buffer[num + 2] + ((int)buffer[num + 3] << 8));
				password.GetSingleByteKeyData(new PasswordKey.KeyDataCallback(xorCheck.TryPassword));
			}
			else
			{
				if (num2 == 54)
				{
					this.Kind = RecordCipher.CipherKind.Primary;
					byte[] array = new byte[16];
					byte[] array2 = new byte[Md5Hasher.BufferSize(16)];
					byte[] array3 = new byte[16];
					// Payload layout: salt at 6, encrypted verifier at 22, and encrypted verifier
					// hash at 38, 16 bytes each.
					System.Array.Copy(buffer, num + 6, array3, 0, 16);
					System.Array.Copy(buffer, num + 22, array2, 0, 16);
					System.Array.Copy(buffer, num + 38, array, 0, 16);
					byte[] array4 = RecordCipher.HashPassword(this.hasher, password);
					byte[] array5 = new byte[Md5Hasher.BufferSize(336)];
					// Each pass writes 5 hash bytes then the 16-byte salt, moving i by 21, so
					// sixteen passes fill exactly 336 bytes.
					for (int i = 0; i < 336; i += 16)
					{
						System.Array.Copy(array4, 0, array5, i, 5);
						i += 5;
						System.Array.Copy(array3, 0, array5, i, 16);
					}
					this.hasher.Hash(this.gbx, array5, 336);
					// Block key material is the first 5 derived bytes plus a 4-byte little-endian
					// block number filled in by NextBlock.
					System.Array.Copy(this.gbx, 0, this.gby, 0, 5);
					for (int j = 5; j < 9; j++)
					{
						this.gby[j] = 0;
					}
					this.cipher = new Rc4Cipher();
					this.gca = 0;
					this.NextBlock();
					this.Decrypt(array2, 0, 16);
					this.Decrypt(array, 0, 16);
					byte[] array6 = this.hasher.Hash(null, array2, 16);
					for (int k = 0; k < 16; k++)
					{
						if (array[k] != array6[k])
						{
							ans.Matched = false;
							break;
						}
					}
					if (ans.Matched)
					{
						// The two Decrypt calls already used 32 bytes of keystream. Skipping start
						// + 22 more leaves the keystream at offset start + 54, just past the
						// header.
						this.SkipBytes(start + num2 - 32);
					}
				}
				else
				{
					RecordCipher.ThrowUnsupported();
				}
			}
			if (ans.Matched)
			{
				break;
			}
			if (PasswordKey.IsEqual(password, RecordCipher.DefaultPassword))
			{
				throw new System.InvalidOperationException(culture.InvalidPasswordMessage);
			}
			password = null;
		}
	}
	private static byte[] HashPassword(Md5Hasher md5, PasswordKey password)
	{
		RecordCipher.PasswordDigest hasher = new RecordCipher.PasswordDigest();
		hasher.Hasher = md5;
		hasher.gcd = null;
		password.GetKeyData(new PasswordKey.KeyDataCallback(hasher.HashPassword));
		return hasher.gcd;
	}
	/// <summary>
	/// Write-side setup. For Primary, the salt is the hash of a value two hashes removed from the
	/// password hash, with its last 4 bytes replaced by a random int, so each build gets a new
	/// salt.
	/// </summary>
	internal RecordCipher(MathUtil.WellRandom random, RecordCipher.CipherKind kind, int start, PasswordKey password)
	{
		CipherKind anr;
		this.Kind = (anr = kind);
		switch (anr)
		{
		case RecordCipher.CipherKind.Secondary:
			password.GetSingleByteKeyData(new PasswordKey.KeyDataCallback(this.SetXorPassword));
			break;
		case RecordCipher.CipherKind.Primary:
			this.cipher = new Rc4Cipher();
			this.header = new byte[54];
			this.header[0] = this.header[2] = this.header[4] = 1;
			this.header[1] = this.header[3] = this.header[5] = 0;
			byte[] array = RecordCipher.HashPassword(this.hasher, password);
			byte[] array2 = new byte[Md5Hasher.BufferSize(16)];
			System.Array.Copy(array, 0, array2, 0, 16);
			byte[] array3 = this.hasher.Hash(null, array2, 16);
			System.Array.Copy(array3, 0, array2, 0, 16);
			byte[] array4 = this.hasher.Hash(null, array2, 16);
			System.Array.Copy(array4, 0, array2, 0, 16);
			int num9 = random.NextInt();
			array2[12] = (byte)num9;
			array2[13] = (byte)(num9 >> 8);
			array2[14] = (byte)(num9 >> 16);
			array2[15] = (byte)(num9 >> 24);
			byte[] array5 = this.hasher.Hash(null, array2, 16);
			byte[] array6 = new byte[Md5Hasher.BufferSize(336)];
			for (int i = 0; i < 336; i += 16)
			{
				System.Array.Copy(array, 0, array6, i, 5);
				i += 5;
				System.Array.Copy(array5, 0, array6, i, 16);
			}
			this.hasher.Hash(this.gbx, array6, 336);
			System.Array.Copy(this.gbx, 0, this.gby, 0, 5);
			for (int j = 5; j < 9; j++)
			{
				this.gby[j] = 0;
			}
			this.gca = 0;
			this.NextBlock();
			System.Array.Copy(array5, 0, this.header, 6, 16);
			// The stored verifier is array3 and its hash is array4, so the read-side check that
			// hashing the verifier reproduces the stored hash holds.
			System.Array.Copy(array3, 0, this.header, 22, 16);
			System.Array.Copy(array4, 0, this.header, 38, 16);
			// Encrypts indexes 22 to 54, the verifier and its hash, leaving the prefix and the
			// salt unencrypted.
			this.Encrypt(this.header, 22, 54);
			this.SkipBytes(start + this.header.Length - 32);
			break;
		}
	}
	internal void WriteHeader(BiffRecordStream writer)
	{
		writer.Write(this.header);
	}
	/// <summary>
	/// Builds the header as two zero bytes, then the key and the verifier as little-endian 16-bit
	/// values. Passwords longer than 15 single-byte characters throw.
	/// </summary>
	private void SetXorPassword(byte[] passwordBytes)
	{
		if (passwordBytes.Length > 15)
		{
			throw new System.NotSupportedException("Cannot save a password protected workbook with XOR (weak) encryption with a password containing more than 15 characters.");
		}
		int num = XorPassword.GetVerifier(passwordBytes, true);
		int num2 = XorPassword.GetKey(passwordBytes);
		int num3 = 0;
		this.header = new byte[6];
		this.header[num3++] = 0;
		this.header[num3++] = 0;
		this.header[num3++] = (byte)num2;
		this.header[num3++] = (byte)(num2 >> 8);
		this.header[num3++] = (byte)num;
		this.header[num3++] = (byte)(num >> 8);
		byte[] array = XorPassword.GetKeyArray(num2, passwordBytes);
		this.cipher = new XorCipher(array);
		this.NextBlock();
	}
	/// <summary>
	/// For Primary, the block number is written little-endian into gby[5..8] (2 gives 02 00 00 00),
	/// hashed into gbz and used to rekey. For Secondary, only gcb is reset.
	/// </summary>
	protected void NextBlock()
	{
		this.gcb = 0;
		if (this.Kind == RecordCipher.CipherKind.Primary)
		{
			this.gby[5] = (byte)this.gca;
			this.gby[6] = (byte)(this.gca >> 8);
			this.gby[7] = (byte)(this.gca >> 16);
			this.gby[8] = (byte)(this.gca >> 24);
			this.hasher.Hash(this.gbz, this.gby, 9);
			this.cipher.Rekey(this.gbz);
			this.gca++;
		}
	}
	/// <summary>
	/// Example: with gcb 1000 and count 100, it skips 24, starts the next block, then skips 76,
	/// leaving gcb at 76. Landing exactly on 1024 starts the next block at once.
	/// </summary>
	internal void SkipBytes(int count)
	{
		while (this.gcb + count >= 1024)
		{
			int num = 1024 - this.gcb;
			this.cipher.Skip(num);
			this.NextBlock();
			count -= num;
		}
		this.cipher.Skip(count);
		this.gcb += count;
	}
	/// <summary>
	/// Secondary moves the XOR cipher to headerStart + length + 4, so 100 and 20 give 124. Primary
	/// just advances 4 bytes of keystream.
	/// </summary>
	internal void StartRecord(int headerStart, int length)
	{
		CipherKind anr = this.Kind;
		if (anr != RecordCipher.CipherKind.Secondary)
		{
			if (anr != RecordCipher.CipherKind.Primary)
			{
				return;
			}
			this.SkipBytes(4);
		}
		else
		{
			this.cipher.SetPosition(headerStart + length + 4);
			return;
		}
	}
	/// <summary>
	/// start and end are start and end indexes, not a count. Ranges that cross a block boundary are
	/// split and rekeyed.
	/// </summary>
	internal void Encrypt(byte[] data, int start, int end)
	{
		// Example: with gcb 1000 and range 0 to 100, it encrypts 0 to 24, starts the next block,
		// then encrypts 24 to 100, leaving gcb at 76.
		while (this.gcb + (end - start) >= 1024)
		{
			int num = start + (1024 - this.gcb);
			this.cipher.Encrypt(data, start, num);
			this.NextBlock();
			start = num;
		}
		this.cipher.Encrypt(data, start, end);
		this.gcb += end - start;
	}
	/// <summary>
	/// Same block splitting as Encrypt, using the cipher's other direction.
	/// </summary>
	internal void Decrypt(byte[] data, int start, int end)
	{
		while (this.gcb + (end - start) >= 1024)
		{
			int num = start + (1024 - this.gcb);
			this.cipher.Decrypt(data, start, num);
			this.NextBlock();
			start = num;
		}
		this.cipher.Decrypt(data, start, end);
		this.gcb += end - start;
	}
}
