/// <summary>
/// Stream cipher state for legacy workbook records. Data is handled in 1024-byte blocks, and in
/// cipher mode each block is rekeyed.
/// </summary>
internal class sg_ⵖ
{
	/// <summary>
	/// gca is the next block number to key, and gcb is the offset inside the current block.
	/// </summary>
	private int gca;
	private int gcb;
	internal anr 豶;
	private byte[] 贩;
	private ana 躏;
	private sg_ⵖ 轂;
	internal struct anq
	{
		internal readonly int 裷;
		/// <summary>
		/// Absolute stream position. For example, block 2, offset 100 and extra 4 give 2*1024+100+4
		/// = 2152.
		/// </summary>
		internal anq(int A_0, int A_1, int A_2)
		{
			this.裷 = A_0 * 1024 + A_1 + A_2;
		}
	}
	internal anq 裷(int A_0)
	{
		return new anq(this.gca - 1, this.gcb, A_0);
	}
	/// <summary>
	/// Works on a lazily made clone, so the main stream state is untouched. It splits the position
	/// into block and offset, rekeys, skips to the offset, then processes the range.
	/// </summary>
	internal void 裷(ref anq A_0, byte[] A_1, int A_2, int A_3)
	{
		if (this.轂 == null)
		{
			this.轂 = this.親();
		}
		sg_ⵖ copy = this.轂;
		int num = A_0.裷;
		int num2;
		int num3 = sg_贩.裷(num, 1024, out num2);
		copy.gca = num3;
		copy.詝();
		copy.親(num2);
		copy.裷(A_1, A_2, A_3);
	}
	private sealed class ans
	{
		public bool 裷;
		public sg_ⵖ 親;
	}
	/// <summary>
	/// Default password, used when none is supplied.
	/// </summary>
	internal static readonly sg_ⲣ 迵 = new sg_ⲣ("VelvetSweatshop");
	private sealed class 謐
	{
		public int gcc;
		public int 親;
		public sg_ⵖ.ans 詝;
		/// <summary>
		/// Checks the XOR verifier and key against the password. On a match it installs the XOR
		/// cipher; otherwise it only marks the attempt failed.
		/// </summary>
		internal void 裷(byte[] A_0)
		{
			int verifier = anl.裷(A_0, true);
			int key = anl.裷(A_0);
			if (this.gcc == verifier && this.親 == key)
			{
				byte[] array = anl.裷(key, A_0);
				this.詝.親.躏 = new ann(array);
				this.詝.親.詝();
				return;
			}
			this.詝.裷 = false;
		}
	}
	private sealed class 诃
	{
		public byte[] gcd;
		public ank 親;
		internal void 裷(byte[] A_0)
		{
			int num = A_0.Length;
			// Buffer is sized for the hasher's padding, not just the data. Only the data part is
			// cleared afterwards.
			byte[] array = new byte[ank.裷(num)];
			sg_뤶.裷(A_0, array, num);
			this.gcd = this.親.裷(null, array, num);
			System.Array.Clear(array, 0, num);
		}
	}
	/// <summary>
	/// Copy constructor. Key arrays are cloned and a new hasher is made, so the copy can rekey
	/// without disturbing the source.
	/// </summary>
	internal sg_ⵖ(sg_ⵖ A_0)
	{
		this.gbx = (byte[])A_0.gbx.Clone();
		this.gby = (byte[])A_0.gby.Clone();
		this.gbz = (byte[])A_0.gbz.Clone();
		this.gca = A_0.gca;
		this.gcb = A_0.gcb;
		this.豶 = A_0.豶;
		this.跜 = new ank();
		this.躏 = A_0.躏.裷();
	}
	internal sg_ⵖ 親()
	{
		return new sg_ⵖ(this);
	}
	internal enum anr : byte
	{
		裷,
		親
	}
	private byte[] gbx = new byte[16];
	protected byte[] gby = new byte[ank.裷(9)];
	protected byte[] gbz = new byte[16];
	private ank 跜 = new ank();
	internal static void 裷()
	{
		throw new System.NotImplementedException("Unsupported encryption method.");
	}
	internal sg_ⵖ(int A_0, byte[] A_1, int A_2, int A_3, sg_ⲣ A_4, sg_嚛 A_5)
	{
		// A length of 6 means a 2-byte prefix before the 4-byte XOR data, so that prefix is
		// skipped.
		int num = (A_3 == 6) ? (A_2 + 2) : A_2;
		int num2 = (A_3 == 6) ? (A_3 - 2) : A_3;
		this.贩 = null;
		// First tries the given password, or the default when none is given. After a failure with
		// a non-default password it retries once with the default; a failure with the default
		// throws.
		for (; ; )
		{
			sg_ⵖ.ans ans = new sg_ⵖ.ans();
			ans.親 = this;
			if (sg_ⲣ.裷(A_4, null))
			{
				A_4 = sg_ⵖ.迵;
			}
			ans.裷 = true;
			if (num2 == 4)
			{
				sg_ⵖ.謐 xorCheck = new sg_ⵖ.謐();
				xorCheck.詝 = ans;
				this.豶 = sg_ⵖ.anr.裷;
				xorCheck.親 = ((int)A_1[num]) + ((int)A_1[num + 1] << 8);
				xorCheck.gcc = ((int)A_1[num + 2] + ((int)A_1[num + 3] << 8));
				A_4.親(new sg_ⲣ.ano(xorCheck.裷));
			}
			else
			{
				if (num2 == 54)
				{
					this.豶 = sg_ⵖ.anr.親;
					byte[] array = new byte[16];
					byte[] array2 = new byte[ank.裷(16)];
					byte[] array3 = new byte[16];
					// Header layout: salt at +6, encrypted verifier at +22, encrypted verifier
					// hash at +38, 16 bytes each.
					sg_뤶.裷(A_1, num + 6, array3, 0, 16);
					sg_뤶.裷(A_1, num + 22, array2, 0, 16);
					sg_뤶.裷(A_1, num + 38, array, 0, 16);
					byte[] array4 = sg_ⵖ.裷(this.跜, A_4);
					byte[] array5 = new byte[ank.裷(336)];
					// Builds 16 repeats of 5 hash bytes plus the 16-byte salt, since 16*21 = 336.
					// The loop advances 5 and then 16 per step.
					for (int i = 0; i < 336; i += 16)
					{
						sg_뤶.裷(array4, 0, array5, i, 5);
						i += 5;
						sg_뤶.裷(array3, 0, array5, i, 16);
					}
					this.跜.裷(this.gbx, array5, 336);
					// Block key material is the first 5 derived bytes plus a 4-byte little-endian
					// block number filled in by 詝.
					sg_뤶.裷(this.gbx, 0, this.gby, 0, 5);
					for (int j = 5; j < 9; j++)
					{
						this.gby[j] = 0;
					}
					this.躏 = new anb();
					this.gca = 0;
					this.詝();
					// Verifier and hash are decrypted in order from block 0, so the keystream must
					// stay continuous between them.
					this.親(array2, 0, 16);
					this.親(array, 0, 16);
					byte[] array6 = this.跜.裷(null, array2, 16);
					for (int k = 0; k < 16; k++)
					{
						if (array[k] != array6[k])
						{
							ans.裷 = false;
							break;
						}
					}
					if (ans.裷)
					{
						// Moves the stream to the position after the header, so later data lines
						// up with the writer's keystream.
						this.親(A_0 + num2 - 32);
					}
				}
				else
				{
					sg_ⵖ.裷();
				}
			}
			if (ans.裷)
			{
				break;
			}
			if (sg_ⲣ.裷(A_4, sg_ⵖ.迵))
			{
				throw new System.InvalidOperationException(A_5.egj);
			}
			A_4 = null;
		}
	}
	private static byte[] 裷(ank A_0, sg_ⲣ A_1)
	{
		sg_ⵖ.诃 hasher = new sg_ⵖ.诃();
		hasher.親 = A_0;
		hasher.gcd = null;
		A_1.裷(new sg_ⲣ.ano(hasher.裷));
		return hasher.gcd;
	}
	/// <summary>
	/// Writer setup: creates a new header for the chosen scheme and primes the cipher so it matches
	/// what a reader derives.
	/// </summary>
	internal sg_ⵖ(sg_贩.i A_0, sg_ⵖ.anr A_1, int A_2, sg_ⲣ A_3)
	{
		anr anr;
		this.豶 = (anr = A_1);
		switch (anr)
		{
		case sg_ⵖ.anr.裷:
			A_3.親(new sg_ⲣ.ano(this.裷));
			break;
		case sg_ⵖ.anr.親:
			this.躏 = new anb();
			this.贩 = new byte[54];
			// The first six header bytes are written as 1,0,1,0,1,0.
			this.贩[0] = this.贩[2] = this.贩[4] = 1;
			this.贩[1] = this.贩[3] = this.贩[5] = 0;
			byte[] array = sg_ⵖ.裷(this.跜, A_3);
			byte[] array2 = new byte[ank.裷(16)];
			sg_뤶.裷(array, 0, array2, 0, 16);
			byte[] array3 = this.跜.裷(null, array2, 16);
			sg_뤶.裷(array3, 0, array2, 0, 16);
			byte[] array4 = this.跜.裷(null, array2, 16);
			sg_뤶.裷(array4, 0, array2, 0, 16);
			// The counter value replaces the last 4 bytes of the hashed value before the final
			// hash. That final hash is used as the salt written at +6.
			int num9 = A_0.親();
			array2[12] = (byte)num9;
			array2[13] = (byte)(num9 >> 8);
			array2[14] = (byte)(num9 >> 16);
			array2[15] = (byte)(num9 >> 24);
			byte[] array5 = this.跜.裷(null, array2, 16);
			byte[] array6 = new byte[ank.裷(336)];
			for (int i = 0; i < 336; i += 16)
			{
				sg_뤶.裷(array, 0, array6, i, 5);
				i += 5;
				sg_뤶.裷(array5, 0, array6, i, 16);
			}
			this.跜.裷(this.gbx, array6, 336);
			sg_뤶.裷(this.gbx, 0, this.gby, 0, 5);
			for (int j = 5; j < 9; j++)
			{
				this.gby[j] = 0;
			}
			this.gca = 0;
			this.詝();
			sg_뤶.裷(array5, 0, this.贩, 6, 16);
			sg_뤶.裷(array3, 0, this.贩, 22, 16);
			sg_뤶.裷(array4, 0, this.贩, 38, 16);
			// Only bytes 22..54, the verifier and its hash, are encrypted; the salt stays plain.
			this.裷(this.贩, 22, 54);
			this.親(A_2 + this.贩.Length - 32);
			break;
		}
	}
	internal void 裷(xk A_0)
	{
		A_0.裷(this.贩);
	}
	/// <summary>
	/// XOR writer. Passwords longer than 15 bytes are rejected. The header is two zero bytes, then
	/// the key and the verifier, both little-endian.
	/// </summary>
	private void 裷(byte[] A_0)
	{
		if (A_0.Length > 15)
		{
			throw new System.NotSupportedException("Cannot save a password protected workbook with XOR (weak) encryption with a password containing more than 15 characters.");
		}
		int num = anl.裷(A_0, true);
		int num2 = anl.裷(A_0);
		int num3 = 0;
		this.贩 = new byte[6];
		this.贩[num3++] = 0;
		this.贩[num3++] = 0;
		this.贩[num3++] = (byte)num2;
		this.贩[num3++] = (byte)(num2 >> 8);
		this.贩[num3++] = (byte)num;
		this.贩[num3++] = (byte)(num >> 8);
		byte[] array = anl.裷(num2, A_0);
		this.躏 = new ann(array);
		this.詝();
	}
	/// <summary>
	/// Starts a new block with offset 0. In cipher mode it hashes the key and block number into a
	/// new key and increments the counter; in XOR mode it only resets the offset.
	/// </summary>
	protected void 詝()
	{
		this.gcb = 0;
		if (this.豶 == sg_ⵖ.anr.親)
		{
			this.gby[5] = (byte)this.gca;
			this.gby[6] = (byte)(this.gca >> 8);
			this.gby[7] = (byte)(this.gca >> 16);
			this.gby[8] = (byte)(this.gca >> 24);
			this.跜.裷(this.gbz, this.gby, 9);
			this.躏.裷(this.gbz);
			this.gca++;
		}
	}
	/// <summary>
	/// Skips keystream bytes and rekeys at every 1024-byte boundary crossed. For example, offset
	/// 1000 plus 50 skips 24 bytes, rekeys, then skips 26.
	/// </summary>
	internal void 親(int A_0)
	{
		while (this.gcb + A_0 >= 1024)
		{
			int num = 1024 - this.gcb;
			this.躏.裷(num);
			this.詝();
			A_0 -= num;
		}
		this.躏.裷(A_0);
		this.gcb += A_0;
	}
	/// <summary>
	/// XOR mode passes a combined value to the cipher; cipher mode only skips 4 bytes.
	/// </summary>
	internal void 裷(int A_0, int A_1)
	{
		anr anr = this.豶;
		if (anr != sg_ⵖ.anr.裷)
		{
			if (anr != sg_ⵖ.anr.親)
			{
				return;
			}
			this.親(4);
		}
		else
		{
			this.躏.親(A_0 + A_1 + 4);
			return;
		}
	}
	/// <summary>
	/// A_1 and A_2 are start and end indexes, not a count. Ranges that cross a block boundary are
	/// split and rekeyed.
	/// </summary>
	internal void 裷(byte[] A_0, int A_1, int A_2)
	{
		while (this.gcb + (A_2 - A_1) >= 1024)
		{
			int num = A_1 + (1024 - this.gcb);
			this.躏.裷(A_0, A_1, num);
			this.詝();
			A_1 = num;
		}
		this.躏.裷(A_0, A_1, A_2);
		this.gcb += A_2 - A_1;
	}
	/// <summary>
	/// Same block splitting as 裷, using the cipher's other direction.
	/// </summary>
	internal void 親(byte[] A_0, int A_1, int A_2)
	{
		while (this.gcb + (A_2 - A_1) >= 1024)
		{
			int num = A_1 + (1024 - this.gcb);
			this.躏.親(A_0, A_1, num);
			this.詝();
			A_1 = num;
		}
		this.躏.親(A_0, A_1, A_2);
		this.gcb += A_2 - A_1;
	}
}
