/// <summary>
/// Packs up to 32 bits into one uint, with separate write and read cursors that count bits from the
/// least significant end. Create fills 8, 16 or 32 bits and puts the write cursor past them. Write
/// appends at the write cursor by OR-ing, so it can only set bits and depends on Clear or zeroed
/// storage. Reads take bits from bit 0 upward, and ResetRead rewinds the read cursor without
/// touching the data.
/// </summary>
internal struct PackedBits
{
	private uint bits;

	private int writePosition;

	private int readPosition;

	private PackedBits(uint value, int bitCount)
	{
		bits = value;
		writePosition = bitCount;
		readPosition = 0;
	}

	public static PackedBits Create(uint value)
	{
		return new PackedBits(value, 32);
	}

	public static PackedBits Create(ushort value)
	{
		return new PackedBits(value, 16);
	}

	public static PackedBits Create(byte value)
	{
		return new PackedBits(value, 8);
	}

	public static uint ToUInt32(PackedBits value)
	{
		return value.bits;
	}

	public static ushort ToUInt16(PackedBits value)
	{
		return (ushort)value.bits;
	}

	public static byte ToByte(PackedBits value)
	{
		return (byte)value.bits;
	}

	internal uint ReadBits(int bitCount)
	{
		// Shifts the field down and masks it to bitCount bits; e.g. bits 0b1101_0110 with
		// readPosition 4 and bitCount 3 gives 0b1101 & 0b111 = 5.
		int result = (int)(bits >> readPosition & (uint)(~(-1 << bitCount)));
		readPosition += bitCount;
		return (uint)result;
	}

	internal int ReadSignedBits(int bitCount)
	{
		// Shifts the field's top bit up into bit 31, then shifts arithmetically back down to
		// sign-extend; e.g. a 4-bit field 0b1110 at position 0 reads as -2.
		int result = (int)bits << 32 - bitCount - readPosition >> 32 - bitCount;
		readPosition += bitCount;
		return result;
	}

	internal ushort ReadUInt16(int bitCount)
	{
		return (ushort)ReadBits(bitCount);
	}

	internal short ReadInt16(int bitCount)
	{
		return (short)ReadSignedBits(bitCount);
	}

	internal byte ReadByte(int bitCount)
	{
		return (byte)ReadBits(bitCount);
	}

	internal bool ReadBool(int bitCount)
	{
		return ReadBits(bitCount) != 0;
	}

	internal bool ReadBit()
	{
		return (bits & (1 << readPosition++)) != 0;
	}

	internal void SkipRead(int bitCount)
	{
		readPosition += bitCount;
	}

	internal void ResetRead()
	{
		readPosition = 0;
	}

	internal void Write(uint value, int bitCount)
	{
		bits |= value << writePosition;
		writePosition += bitCount;
	}

	internal void Write(int value, int bitCount)
	{
		// Masks the value to bitCount bits so that a negative value's sign bits cannot spill into
		// later fields.
		bits |= ((uint)value & (uint)(~(-1 << bitCount))) << writePosition;
		writePosition += bitCount;
	}

	internal void Write(bool value, int bitCount)
	{
		Write(value ? 1u : 0u, bitCount);
	}

	internal void WriteBit(bool value)
	{
		if (value)
		{
			bits |= (uint)(1 << writePosition);
		}
		writePosition++;
	}

	internal void SkipWrite(int bitCount)
	{
		writePosition += bitCount;
	}

	internal void Clear()
	{
		bits = 0u;
		writePosition = readPosition = 0;
	}
}
