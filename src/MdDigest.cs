/// <summary>
/// Buffers input into fixed-size blocks for a block-based hash. Update and UpdateByte fill Buffer
/// and hand each full block to ProcessBlock. FinishInto appends the 0x80 marker, zero padding and
/// the big-endian bit count, then WriteDigest emits the result. ByteCount masked by BlockMask gives
/// the fill position, which relies on BlockSize being a power of two.
/// </summary>
internal abstract class MdDigest : HashDigest
{
	internal readonly int BlockBytes;

	internal readonly int DigestLength;

	protected long ByteCount;

	protected readonly byte[] Buffer;

	private int BlockMask
	{
		get
		{
			return BlockSize - 1;
		}
	}

	protected abstract void ProcessBlock(byte[] data, int offset);

	protected abstract void WriteDigest(byte[] output, int offset);

	internal MdDigest(int blockBytes, int digestLength)
	{
		BlockBytes = blockBytes;
		DigestLength = digestLength;
		Buffer = new byte[blockBytes];
	}

	internal override int BlockSize
	{
		get
		{
			return BlockBytes;
		}
	}

	internal void UpdateByte(byte value)
	{
		uint position = (uint)(ByteCount & BlockMask);
		ByteCount += 1L;
		Buffer[(int)position] = value;
		if (position + 1u == BlockSize)
		{
			ProcessBlock(Buffer, 0);
		}
	}

	internal override void Update(byte[] data, int length)
	{
		int position = (int)(ByteCount & BlockMask);
		ByteCount += length;
		int offset = 0;
		// With a 64-byte block, position 60 and 100 bytes: 4 bytes complete Buffer, one block is
		// processed straight from data at offset 4, and 32 bytes stay buffered (160 mod 64).
		if (position + length >= BlockSize)
		{
			offset = BlockSize - position;
			ArrayUtil.Copy(data, 0, Buffer, position, offset);
			ProcessBlock(Buffer, 0);
			while (offset + BlockSize <= length)
			{
				ProcessBlock(data, offset);
				offset += BlockSize;
			}
			position = 0;
		}
		ArrayUtil.Copy(data, offset, Buffer, position, length - offset);
	}

	internal override byte[] Finish()
	{
		byte[] output = new byte[DigestLength];
		FinishInto(output);
		return output;
	}

	internal void FinishInto(byte[] output)
	{
		// Taken before padding raises ByteCount.
		long bitLength = ByteCount * 8;
		UpdateByte(128);
		int padding;
		// Reserve BlockSize / 8 bytes for the length (16 for 128-byte blocks, the upper 8 zero). For
		// example, with a 64-byte block and 20 data bytes, the 0x80 marker makes 21 bytes, so the
		// padding is 64-8-21=35 zeros.
		for (padding = BlockSize - BlockSize / 8 - (int)(ByteCount & BlockMask); padding < 0; padding += BlockSize)
		{
		}
		for (int i = 0; i < padding + BlockSize / 8 - 8; i++)
		{
			UpdateByte(0);
		}
		for (int j = 0; j < 8; j++)
		{
			UpdateByte((byte)(bitLength >> (7 - j) * 8));
		}
		WriteDigest(output, 0);
	}

	internal override byte[] ComputeHash(byte[] data)
	{
		byte[] output = new byte[DigestLength];
		ComputeHash(data, output);
		return output;
	}

	internal void ComputeHash(byte[] data, byte[] output)
	{
		Reset();
		Update(data, data.Length);
		FinishInto(output);
	}

	internal override byte[] PreparePaddedBlock(int length)
	{
		// Padding is built in Buffer only when message, marker and length fit one block: length 24
		// in 64 bytes puts 0x80 at 24, zeros through 61, and 192 bits as 0x00,0xC0 at the end.
		if (length + 1 + BlockSize / 8 <= BlockSize)
		{
			Buffer[length] = 128;
			for (int i = length + 1; i < BlockSize - 2; i++)
			{
				Buffer[i] = 0;
			}
			int bitLength = length * 8;
			Buffer[BlockSize - 2] = (byte)(bitLength >> 8);
			Buffer[BlockSize - 1] = (byte)bitLength;
			return Buffer;
		}
		return null;
	}

	internal override void HashPaddedBlock(int length, byte[] block, int outputOffset)
	{
		// Only Buffer is processed, so block must be the Buffer from PreparePaddedBlock; the
		// digest overwrites it at outputOffset for the next round.
		Reset();
		ProcessBlock(Buffer, 0);
		WriteDigest(block, outputOffset);
	}

	public override void Dispose()
	{
		ByteCount = 0L;
		ArrayUtil.Clear(Buffer, 0, Buffer.Length);
	}
}
