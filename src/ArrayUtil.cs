/*
 * Static helpers for copying, resizing, searching and comparing arrays, and for packing integers
 * into byte buffers and reading them back in little- and big-endian order. The typed Copy
 * overloads pass into CopyBlocks along with the element's byte width. CopyBlocks then uses either
 * a short element loop or Buffer.BlockCopy, and BlockSize<T> calls it the same way. Resize, Concat
 * and PadToMultiple build new arrays through these Copy helpers. The class holds no state.
 */
using System;
using System.Collections.Generic;

internal class ArrayUtil
{
    internal static double Truncate(double value)
    {
        return Math.Truncate(value);
    }

    internal static int Abs(int value)
    {
        // Math.Abs throws OverflowException for int.MinValue, because that value's magnitude does
        // not fit in an int, so this one input returns int.MaxValue instead.
        if (value != -2147483648)
        {
            return Math.Abs(value);
        }
        return int.MaxValue;
    }

    /// <summary>
    /// On ties the later argument wins where the code compares with &gt;=: for (2, 5, 2), a &lt; b,
    /// then a &gt;= c, so it returns c.
    /// </summary>
    internal static int Min(int a, int b, int c)
    {
        if (a < b)
        {
            if (a >= c)
            {
                return c;
            }
            return a;
        }
        else
        {
            if (b >= c)
            {
                return c;
            }
            return b;
        }
    }

    internal static int Min(int a, int b, int c, int d)
    {
        if (a <= b)
        {
            if (a <= c)
            {
                if (a <= d)
                {
                    return a;
                }
                return d;
            }
            else
            {
                if (c <= d)
                {
                    return c;
                }
                return d;
            }
        }
        else if (b <= c)
        {
            if (b <= d)
            {
                return b;
            }
            return d;
        }
        else
        {
            if (c <= d)
            {
                return c;
            }
            return d;
        }
    }

    /// <summary>
    /// The reference is replaced by a new array of the given length holding the first min(old, new)
    /// elements; any remaining slots are default(T). A null array simply becomes a new empty-valued
    /// array.
    /// </summary>
    internal static void Resize<T>(ref T[] array, int length)
    {
        if (array == null)
        {
            array = new T[length];
            return;
        }
        T[] resized = new T[length];
        if (array != null)
        {
            ArrayUtil.Copy(array, resized, Math.Min(array.Length, length));
        }
        array = resized;
    }

    internal static int RoundedScaleDifference(float first, float second, int scale)
    {
        // Each product is rounded by adding 0.5 and truncating toward zero, which rounds half up
        // when the product is non-negative: 1.26 and 1.24 at scale 10 give 13 - 12 = 1.
        return (int)(first * (float)scale + 0.5f) - (int)(second * (float)scale + 0.5f);
    }

    internal static void Clear(Array array, int index, int length)
    {
        Array.Clear(array, index, length);
    }

    internal static byte[] Concat(byte[] first, byte[] second)
    {
        byte[] result = new byte[first.Length + second.Length];
        ArrayUtil.Copy(first, result, first.Length);
        ArrayUtil.Copy(second, 0, result, first.Length, second.Length);
        return result;
    }

    internal static void Copy(Array source, Array destination, int length)
    {
        Array.Copy(source, destination, length);
    }

    internal static void Copy(Array source, int sourceIndex, Array destination, int destinationIndex, int length)
    {
        Array.Copy(source, sourceIndex, destination, destinationIndex, length);
    }

    /// <summary>
    /// A null source returns null; any other source returns a new array holding the same bytes.
    /// </summary>
    internal static byte[] Clone(byte[] source)
    {
        if (source == null)
        {
            return null;
        }
        int length = source.Length;
        byte[] copy = new byte[length];
        Array.Copy(source, copy, length);
        return copy;
    }

    internal static void Copy(byte[] source, byte[] destination, int length)
    {
        ArrayUtil.Copy(source, 0, destination, 0, length);
    }

    /// <summary>
    /// Each typed overload passes its element's byte width (1, 2, 4 or 8) so that CopyBlocks can
    /// turn element indexes into byte offsets for Buffer.BlockCopy.
    /// </summary>
    internal static void Copy(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int length)
    {
        ArrayUtil.CopyBlocks<byte>(source, sourceIndex, destination, destinationIndex, length, 1);
    }

    internal static void Copy(char[] source, char[] destination, int length)
    {
        ArrayUtil.Copy(source, 0, destination, 0, length);
    }

    internal static void Copy(char[] source, int sourceIndex, char[] destination, int destinationIndex, int length)
    {
        ArrayUtil.CopyBlocks<char>(source, sourceIndex, destination, destinationIndex, length, 2);
    }

    internal static void Copy(int[] source, int[] destination, int length)
    {
        ArrayUtil.Copy(source, 0, destination, 0, length);
    }

    internal static void Copy(int[] source, int sourceIndex, int[] destination, int destinationIndex, int length)
    {
        ArrayUtil.CopyBlocks<int>(source, sourceIndex, destination, destinationIndex, length, 4);
    }

    internal static void Copy(double[] source, double[] destination, int length)
    {
        ArrayUtil.Copy(source, 0, destination, 0, length);
    }

    internal static void Copy(double[] source, int sourceIndex, double[] destination, int destinationIndex, int length)
    {
        ArrayUtil.CopyBlocks<double>(source, sourceIndex, destination, destinationIndex, length, 8);
    }

    internal static void CopyBlocks<T>(T[] source, int sourceIndex, T[] destination, int destinationIndex, int length, int blockSize)
    {
        // The element loop handles 0 to 32 elements, and only when it cannot overwrite input it
        // has not yet read. It runs from the last element down, which is correct for two distinct
        // arrays or for a same-array copy to an equal or later index. Same-array copies to an
        // earlier index and longer runs go to Buffer.BlockCopy, which handles overlap itself.
        if ((destination != source || destinationIndex >= sourceIndex) && length >= 0 && length <= 32)
        {
            for (int i = length - 1; i >= 0; i--)
            {
                destination[destinationIndex + i] = source[sourceIndex + i];
            }
            return;
        }
        // Indexes and length are scaled to bytes: 3 ints copied from index 2 start at byte 8 and
        // span 12 bytes. Buffer.BlockCopy accepts only arrays of primitive elements.
        Buffer.BlockCopy(source, sourceIndex * blockSize, destination, destinationIndex * blockSize, length * blockSize);
    }

    internal static int LowerBound(FastList<double> list, double value)
    {
        return ArrayUtil.LowerBound(list.GetItems(), value, 0, list.GetCount() - 1);
    }

    /// <summary>
    /// Binary search over ascending values for the first index in [low, high] whose value is not
    /// less than value; if every value is smaller, the result is high + 1. For {1, 3, 3, 5} and 3:
    /// middle 1 holds 3, so high = 1; middle 0 holds 1, so low = 1; the result is 1. For 6 the loop
    /// ends at index 3, and since 5 &lt; 6 the result is 4.
    /// </summary>
    internal static int LowerBound(double[] values, double value, int low, int high)
    {
        while (low < high)
        {
            // Adding half the difference to low, instead of halving low + high, keeps the sum from
            // overflowing.
            int middle = low + (high - low >> 1);
            if (values[middle] < value)
            {
                low = middle + 1;
            }
            else
            {
                high = middle;
            }
        }
        // The loop stops with low == high without testing that slot, so this step moves past it
        // when its value is still smaller.
        if (values[low] < value)
        {
            low++;
        }
        return low;
    }

    /// <summary>
    /// Two null lists count as equal and a single null list does not, through the reference check
    /// at the end. Elements are compared with object.Equals, which accepts null elements.
    /// </summary>
    internal static bool SequenceEqual<T>(IList<T> first, IList<T> second)
    {
        if (first != null && second != null)
        {
            if (first.Count != second.Count)
            {
                return false;
            }
            for (int i = 0; i < first.Count; i++)
            {
                if (!object.Equals(first[i], second[i]))
                {
                    return false;
                }
            }
            return true;
        }
        return first == second;
    }

    /// <summary>
    /// Works like the overload above, except that the supplied comparer decides whether each pair
    /// matches.
    /// </summary>
    internal static bool SequenceEqual<T>(IList<T> first, IList<T> second, ValueCombiner<T, T, bool> comparer)
    {
        if (first != null && second != null)
        {
            if (first.Count != second.Count)
            {
                return false;
            }
            for (int i = 0; i < first.Count; i++)
            {
                if (!comparer(first[i], second[i]))
                {
                    return false;
                }
            }
            return true;
        }
        return first == second;
    }

    internal static void Clear(int[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = 0;
        }
    }

    /// <summary>
    /// Searches data[start, start + length) for the four little-endian bytes of value and returns
    /// the match position relative to start, or -1 if there is none. For example, 0x01020304 is
    /// sought as 04 03 02 01.
    /// </summary>
    internal static int IndexOfInt32(int value, byte[] data, int start, int length)
    {
        if (length < 4)
        {
            return -1;
        }
        byte byte0 = (byte)value;
        byte byte1 = (byte)(value >> 8);
        byte byte2 = (byte)(value >> 16);
        byte byte3 = (byte)(value >> 24);
        // The last candidate position is start + length - 4, so all four compared bytes stay
        // inside the range.
        int end = length + start - 3;
        for (int i = start; i < end; i++)
        {
            if (data[i] == byte0 && data[i + 1] == byte1 && data[i + 2] == byte2 && data[i + 3] == byte3)
            {
                return i - start;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the same array when the length already matches. Otherwise it returns a new array
    /// keeping the leading bytes, with any added slots set to fill; when shrinking, the fill loop
    /// does not run.
    /// </summary>
    internal static byte[] Resize(byte[] data, int length, byte fill)
    {
        if (data.Length != length)
        {
            byte[] resized = new byte[length];
            ArrayUtil.Copy(data, resized, Math.Min(data.Length, length));
            for (int i = data.Length; i < resized.Length; i++)
            {
                resized[i] = fill;
            }
            data = resized;
        }
        return data;
    }

    internal static byte[] PadToMultiple(byte[] data, int multiple, byte fill)
    {
        // For 10 bytes with multiple 4 the remainder is 2, so 2 fill bytes are appended to make
        // 12.
        int remainder = data.Length % multiple;
        if (remainder == 0)
        {
            return data;
        }
        return ArrayUtil.Resize(data, data.Length + (multiple - remainder), fill);
    }

    internal static int SignExtend(int value, int shift)
    {
        // The left shift moves the field's top bit into the sign bit, and the arithmetic right
        // shift copies it back down: with shift 24, 0x80 becomes -128.
        return value << shift >> shift;
    }

    internal static void WriteLittleEndian(byte[] buffer, int offset, short value)
    {
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(value >> 8);
    }

    internal static void WriteLittleEndian(byte[] buffer, int offset, ushort value)
    {
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(value >> 8);
    }

    internal static void WriteLittleEndian(byte[] buffer, int offset, int value)
    {
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(value >> 8);
        buffer[offset + 2] = (byte)(value >> 16);
        buffer[offset + 3] = (byte)(value >> 24);
    }

    internal static void WriteLittleEndian(byte[] buffer, int offset, uint value)
    {
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(value >> 8);
        buffer[offset + 2] = (byte)(value >> 16);
        buffer[offset + 3] = (byte)(value >> 24);
    }

    internal static void WriteLittleEndian(byte[] buffer, int offset, long value)
    {
        // The long is split into two 32-bit halves, and the low half is written first.
        uint low = (uint)value;
        uint high = (uint)(value >> 32);
        buffer[offset] = (byte)low;
        buffer[offset + 1] = (byte)(low >> 8);
        buffer[offset + 2] = (byte)(low >> 16);
        buffer[offset + 3] = (byte)(low >> 24);
        buffer[offset + 4] = (byte)high;
        buffer[offset + 5] = (byte)(high >> 8);
        buffer[offset + 6] = (byte)(high >> 16);
        buffer[offset + 7] = (byte)(high >> 24);
    }

    /// <summary>
    /// The most significant byte is written first, with the high half before the low half.
    /// </summary>
    internal static void WriteBigEndian(byte[] buffer, int offset, ulong value)
    {
        uint low = (uint)value;
        uint high = (uint)(value >> 32);
        buffer[offset] = (byte)(high >> 24);
        buffer[offset + 1] = (byte)(high >> 16);
        buffer[offset + 2] = (byte)(high >> 8);
        buffer[offset + 3] = (byte)high;
        buffer[offset + 4] = (byte)(low >> 24);
        buffer[offset + 5] = (byte)(low >> 16);
        buffer[offset + 6] = (byte)(low >> 8);
        buffer[offset + 7] = (byte)low;
    }

    internal static ushort ReadUInt16(byte[] buffer, int offset)
    {
        return (ushort)(buffer[offset] | buffer[offset + 1] << 8);
    }

    internal static int ReadInt32(byte[] buffer, int offset)
    {
        return (int)buffer[offset] | (int)buffer[offset + 1] << 8 | (int)buffer[offset + 2] << 16 | (int)buffer[offset + 3] << 24;
    }

    internal static long ReadInt64(byte[] buffer, int offset)
    {
        int low = (int)buffer[offset] | (int)buffer[offset + 1] << 8 | (int)buffer[offset + 2] << 16 | (int)buffer[offset + 3] << 24;
        uint high = (uint)buffer[offset + 4] | (uint)buffer[offset + 5] << 8 | (uint)buffer[offset + 6] << 16 | (uint)buffer[offset + 7] << 24;
        // The low half is cast through uint so that its top bit is not sign-extended into the
        // upper 32 bits of the long.
        return (long)(uint)low | (long)((ulong)high << 32);
    }

    internal static uint ReadUInt32(byte[] buffer, int offset)
    {
        return (uint)((int)buffer[offset] | (int)buffer[offset + 1] << 8 | (int)buffer[offset + 2] << 16 | (int)buffer[offset + 3] << 24);
    }

    internal static ulong ReadUInt64BigEndian(byte[] buffer, int offset)
    {
        // Bytes are read most significant first, mirroring WriteBigEndian.
        uint high = (uint)((int)buffer[offset + 3] | (int)buffer[offset + 2] << 8 | (int)buffer[offset + 1] << 16 | (int)buffer[offset] << 24);
        uint low = (uint)((int)buffer[offset + 7] | (int)buffer[offset + 6] << 8 | (int)buffer[offset + 5] << 16 | (int)buffer[offset + 4] << 24);
        return (ulong)low | (ulong)high << 32;
    }
}
