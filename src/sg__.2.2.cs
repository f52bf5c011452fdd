/// <summary>
/// Packs integer fields into 32 bits, with separate write and read cursors that both advance from
/// bit 0 upward.
/// </summary>
internal struct sg_셜
{
	private uint bits;

	private int writePosition;

	private int readPosition;

	private sg_셜(uint value, int bitCount)
	{
		bits = value;
		writePosition = bitCount;
		readPosition = 0;
	}

	public static sg_셜 븹(uint value)
	{
		return new sg_셜(value, 32);
	}

	public static sg_셜 븹(ushort value)
	{
		return new sg_셜(value, 16);
	}

	public static sg_셜 븹(byte value)
	{
		return new sg_셜(value, 8);
	}

	public static uint 빏(sg_셜 value)
	{
		return value.bits;
	}

	public static ushort 비(sg_셜 value)
	{
		return (ushort)value.bits;
	}

	public static byte 븹(sg_셜 value)
	{
		return (byte)value.bits;
	}

	internal uint 뺆(int bitCount)
	{
		// Unsigned read: mask of bitCount ones, so reading 4 bits from 0xAB at position 0 gives
		// 0xB.
		int result = (int)(bits >> readPosition & (uint)(~(-1 << bitCount)));
		readPosition += bitCount;
		return (uint)result;
	}

	internal int 빻(int bitCount)
	{
		// Signed read: shifts the field to the top bit, then an arithmetic shift sign-extends it,
		// so 4 bits of 0xF give -1.
		int result = (int)bits << 32 - bitCount - readPosition >> 32 - bitCount;
		readPosition += bitCount;
		return result;
	}

	internal ushort 빰(int bitCount)
	{
		return (ushort)뺆(bitCount);
	}

	internal short 빥(int bitCount)
	{
		return (short)빻(bitCount);
	}

	internal byte 빚(int bitCount)
	{
		return (byte)뺆(bitCount);
	}

	internal bool 빏(int bitCount)
	{
		return 뺆(bitCount) != 0;
	}

	internal bool 빏()
	{
		return (bits & (1 << readPosition++)) != 0;
	}

	internal void 비(int bitCount)
	{
		readPosition += bitCount;
	}

	internal void 비()
	{
		readPosition = 0;
	}

	internal void 븹(uint value, int bitCount)
	{
		// The value is not masked; bits above bitCount spill into later fields.
		bits |= value << writePosition;
		writePosition += bitCount;
	}

	internal void 븹(int value, int bitCount)
	{
		// This overload masks the value to bitCount bits first, so negative values do not spill.
		bits |= ((uint)value & (uint)(~(-1 << bitCount))) << writePosition;
		writePosition += bitCount;
	}

	internal void 븹(bool value, int bitCount)
	{
		븹(value ? 1u : 0u, bitCount);
	}

	internal void 븹(bool value)
	{
		if (value)
		{
			bits |= (uint)(1 << writePosition);
		}
		writePosition++;
	}

	internal void 븹(int bitCount)
	{
		writePosition += bitCount;
	}

	internal void 븹()
	{
		bits = 0u;
		writePosition = readPosition = 0;
	}
}
