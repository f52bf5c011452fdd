/// <summary>
/// Packs small bit fields into one 32-bit word, lowest bit first, with separate read and write
/// cursors that move forward until ResetRead or Clear.
/// </summary>
internal struct BitPacker
{
	private uint bits;

	private int writePosition;

	private int readPosition;

	private BitPacker(uint value, int bitCount)
	{
		bits = value;
		// The write cursor starts at the supplied width and the read cursor at bit zero, so reads
		// walk the initial value from its lowest bit.
		writePosition = bitCount;
		readPosition = 0;
	}

	public static BitPacker Create(uint value)
	{
		return new BitPacker(value, 32);
	}

	public static BitPacker Create(ushort value)
	{
		return new BitPacker(value, 16);
	}

	public static BitPacker Create(byte value)
	{
		return new BitPacker(value, 8);
	}

	public static uint ToUInt32(BitPacker packer)
	{
		return packer.bits;
	}

	public static ushort ToUInt16(BitPacker packer)
	{
		return (ushort)packer.bits;
	}

	public static byte ToByte(BitPacker packer)
	{
		return (byte)packer.bits;
	}

	internal uint ReadBits(int count)
	{
		// Shifts the field down to bit 0 and masks it to count bits: bits 0b10110100 with
		// readPosition 2 and count 3 gives 0b101, which is 5.
		int num = (int)(bits >> readPosition) & ~(-1 << count);
		readPosition += count;
		return (uint)num;
	}

	internal int ReadSignedBits(int count)
	{
		// Shifts left so the field's top bit lands in bit 31, then an arithmetic right shift
		// sign-extends it: a 4-bit field 0b1110 at position 0 becomes -2.
		int num = (int)bits << 32 - count - readPosition >> 32 - count;
		readPosition += count;
		return num;
	}

	internal ushort ReadUInt16(int count)
	{
		return (ushort)this.ReadBits(count);
	}

	internal short ReadInt16(int count)
	{
		return (short)this.ReadSignedBits(count);
	}

	internal byte ReadByte(int count)
	{
		return (byte)this.ReadBits(count);
	}

	internal bool ReadBool(int count)
	{
		return this.ReadBits(count) != 0;
	}

	internal bool ReadBit()
	{
		return ((uint)(int)bits & (uint)(1 << readPosition++)) != 0;
	}

	internal void SkipRead(int count)
	{
		readPosition += count;
	}

	internal void ResetRead()
	{
		readPosition = 0;
	}

	internal void Write(uint value, int count)
	{
		// Only ORs, so the target bits must still be zero and value must fit in count bits, or it
		// spills into later fields.
		bits |= value << writePosition;
		writePosition += count;
	}

	internal void Write(int value, int count)
	{
		// Masks to count bits first, so -1 with count 3 stores only 0b111.
		bits |= (uint)(value & ~(-1 << count)) << writePosition;
		writePosition += count;
	}

	internal void Write(bool value, int count)
	{
		this.Write((uint)(value ? 1 : 0), count);
	}

	internal void WriteBit(bool value)
	{
		if (value)
		{
			bits |= 1u << writePosition;
		}
		writePosition++;
	}

	internal void SkipWrite(int count)
	{
		writePosition += count;
	}

	internal void Clear()
	{
		bits = 0u;
		writePosition = (readPosition = 0);
	}
}
