using System;
using System.Runtime.CompilerServices;

/// <summary>
/// A whole number written with a fixed count of digits.
/// </summary>
internal partial struct EscapedNameBuffer
{
	/// <summary>
	/// Appends value as digitCount decimal digits, padded with leading zeros (NumberMath.AppendTo).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void AppendZeroPadded(ulong value, int digitCount)
	{
		int length = CharCount();
		Resize(length + digitCount);
		WriteDigits(chars, length, digitCount, value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void WriteDigits(char[] chars, int offset, int digitCount, uint value)
	{
		while (value >= 10U)
		{
			uint num = value;
			value /= 10U;
			// Writing num minus value times 10 takes the remainder without a second division.
			chars[offset + digitCount--] = (char)(num - value * 10U + 48U);
		}
		chars[offset + digitCount--] = (char)(value + 48U);
		while (digitCount != 0)
			chars[offset + digitCount--] = '0';
	}

	private static void WriteDigits(char[] chars, int offset, int digitCount, ulong value)
	{
		// On 64-bit, ulong division is cheap, so the digits are taken one at a time. On 32-bit,
		// the value is first split into 9-digit uint chunks.
		if (IntPtr.Size == 8)
		{
			while (value >= 10UL)
			{
				ulong num = value;
				value /= 10UL;
				chars[offset + digitCount--] = (char)(num - value * 10UL + 48UL);
			}
			chars[offset + digitCount--] = (char)(value + 48UL);
			while (digitCount != 0)
				chars[offset + digitCount--] = '0';
		}
		else
		{
			// More than 18 digits cannot fit two uint chunks, so the low 9 digits are split off
			// first.
			if (digitCount > 18)
			{
				ulong num = value;
				value /= 1000000000UL;
				digitCount -= 9;
				WriteDigits(chars, offset + digitCount, 9, (uint)(num - value * 1000000000UL));
			}
			uint high;
			if (digitCount > 9)
			{
				high = (uint)(value / 1000000000UL);
				digitCount -= 9;
				WriteDigits(chars, offset + digitCount, 9, (uint)(value - high * 1000000000UL));
			}
			else
				high = (uint)value;
			WriteDigits(chars, offset, digitCount, high);
		}
	}
}
