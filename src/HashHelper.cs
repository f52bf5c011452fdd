/// <summary>
/// Computes 32-bit hash codes over byte arrays, char arrays, strings and groups of ints. The byte,
/// char, UTF-16 and case-folded variants share one mixing scheme: a seed of count plus 12345, then
/// blocks of four values, then at most one pair and one single value, each with fixed multipliers.
/// The same sequence of values therefore hashes equally in whichever form holds it. The Combine
/// overloads mix up to five ints linearly, and the double overloads split the value's 64-bit
/// pattern into two ints first.
/// </summary>
internal class HashHelper
{
    internal static int Hash(byte[] data)
    {
        return HashBytes(data, 0, data.Length);
    }

    /// <summary>
    /// Reads two bytes as a little-endian 16-bit value; for example, bytes 0x41 and 0x00 give
    /// 0x0041.
    /// </summary>
    private static uint ReadUInt16(byte[] data, int offset)
    {
        return (uint)data[offset] | ((uint)data[offset + 1] << 8);
    }

    /// <summary>
    /// The same mixing as 쀉, with each char first mapped through table.ToUpper. Strings that map to
    /// equal values hash equally.
    /// </summary>
    internal static int HashFolded(char[] data, int offset, int count)
    {
        WorkbookCulture table = WorkbookCulture.Invariant;
        // Seeding with the count starts sequences of different lengths apart, and an empty range
        // returns 12345.
        uint hash = (uint)((long)count + 12345L);
        int end = offset + count;
        // For a count of 7, this takes one block of four, then a pair, then a single char.
        while (offset <= end - 4)
        {
            hash = 3993403153u * (hash + table.ToUpper(data[offset])) + 2155723957u * table.ToUpper(data[offset + 1]) + 3265436265u * table.ToUpper(data[offset + 2]) + 1103515245u * table.ToUpper(data[offset + 3]) + 3596950572u;
            offset += 4;
        }
        if (offset <= end - 2)
        {
            hash = 3265436265u * (hash + table.ToUpper(data[offset])) + 1103515245u * table.ToUpper(data[offset + 1]) + 3554416254u;
            offset += 2;
        }
        if (offset < end)
        {
            hash = 1103515245u * (hash + table.ToUpper(data[offset])) + 12345u;
        }
        return (int)hash;
    }

    /// <summary>
    /// Gives the same value as HashFolded over the same characters, since both seed with the length
    /// and fold each char through the invariant ToUpper.
    /// </summary>
    internal static int HashIgnoreCase(string text)
    {
        int length = text.Length;
        WorkbookCulture table = WorkbookCulture.Invariant;
        uint hash = (uint)((long)length + 12345L);
        int end = length;
        int i = 0;
        while (i <= end - 4)
        {
            hash = 3993403153u * (hash + table.ToUpper(text[i])) + 2155723957u * table.ToUpper(text[i + 1]) + 3265436265u * table.ToUpper(text[i + 2]) + 1103515245u * table.ToUpper(text[i + 3]) + 3596950572u;
            i += 4;
        }
        if (i <= end - 2)
        {
            hash = 3265436265u * (hash + table.ToUpper(text[i])) + 1103515245u * table.ToUpper(text[i + 1]) + 3554416254u;
            i += 2;
        }
        if (i < end)
        {
            hash = 1103515245u * (hash + table.ToUpper(text[i])) + 12345u;
        }
        return (int)hash;
    }

    /// <summary>
    /// Feeds raw byte values into the shared mixing; Hash(data) is this over the whole array.
    /// </summary>
    internal static int HashBytes(byte[] data, int offset, int count)
    {
        uint hash = (uint)((long)count + 12345L);
        int end = offset + count;
        while (offset <= end - 4)
        {
            hash = 3993403153u * (hash + (uint)data[offset]) + 2155723957u * (uint)data[offset + 1] + 3265436265u * (uint)data[offset + 2] + 1103515245u * (uint)data[offset + 3] + 3596950572u;
            offset += 4;
        }
        if (offset <= end - 2)
        {
            hash = 3265436265u * (hash + (uint)data[offset]) + 1103515245u * (uint)data[offset + 1] + 3554416254u;
            offset += 2;
        }
        if (offset < end)
        {
            hash = 1103515245u * (hash + (uint)data[offset]) + 12345u;
        }
        return (int)hash;
    }

    /// <summary>
    /// charCount counts 16-bit units, so the range spans charCount·2 bytes read little-endian. The
    /// result equals HashChars over the same code units.
    /// </summary>
    internal static int HashUtf16(byte[] data, int offset, int charCount)
    {
        uint hash = (uint)((long)charCount + 12345L);
        int end = offset + charCount * 2;
        while (offset <= end - 8)
        {
            hash = 3993403153u * (hash + ReadUInt16(data, offset)) + 2155723957u * ReadUInt16(data, offset + 2) + 3265436265u * ReadUInt16(data, offset + 4) + 1103515245u * ReadUInt16(data, offset + 6) + 3596950572u;
            offset += 8;
        }
        if (offset <= end - 4)
        {
            hash = 3265436265u * (hash + ReadUInt16(data, offset)) + 1103515245u * ReadUInt16(data, offset + 2) + 3554416254u;
            offset += 4;
        }
        if (offset < end)
        {
            hash = 1103515245u * (hash + ReadUInt16(data, offset)) + 12345u;
        }
        return (int)hash;
    }

    /// <summary>
    /// The same mixing as HashFolded, applied to raw char values without any case mapping.
    /// </summary>
    internal static int HashChars(char[] data, int offset, int count)
    {
        uint hash = (uint)((long)count + 12345L);
        int end = offset + count;
        while (offset <= end - 4)
        {
            hash = 3993403153u * (hash + (uint)data[offset]) + 2155723957u * (uint)data[offset + 1] + 3265436265u * (uint)data[offset + 2] + 1103515245u * (uint)data[offset + 3] + 3596950572u;
            offset += 4;
        }
        if (offset <= end - 2)
        {
            hash = 3265436265u * (hash + (uint)data[offset]) + 1103515245u * (uint)data[offset + 1] + 3554416254u;
            offset += 2;
        }
        if (offset < end)
        {
            hash = 1103515245u * (hash + (uint)data[offset]) + 12345u;
        }
        return (int)hash;
    }

    internal static int Combine(int value)
    {
        return 1103515245 * value + 12345;
    }

    internal static int Combine(int value1, int value2)
    {
        return -1029531031 * value1 + 1103515245 * value2 + -740551042;
    }

    internal static int Combine(int value1, int value2, int value3)
    {
        return -2139243339 * value1 + -1029531031 * value2 + 1103515245 * value3 + -1492899873;
    }

    internal static int Combine(int value1, int value2, int value3, int value4)
    {
        return -301564143 * value1 + -2139243339 * value2 + -1029531031 * value3 + 1103515245 * value4 + -698016724;
    }

    internal static int Combine(int value1, int value2, int value3, int value4, int value5)
    {
        return -341751747 * value1 + -301564143 * value2 + -2139243339 * value3 + -1029531031 * value4 + 1103515245 * value5 + 229283573;
    }

    /// <summary>
    /// Splits the double's bits into high and low 32-bit halves and mixes them with value through
    /// the three-argument Combine, so equal bit patterns combine equally.
    /// </summary>
    internal static int Combine(int value, ref double number)
    {
        ulong bits = (ulong)MathUtil.DoubleToBits(number);
        return Combine(value, (int)(uint)(bits >> 32), (int)(uint)bits);
    }

    /// <summary>
    /// Mixes the same two halves through the two-argument Combine, with no leading int.
    /// </summary>
    internal static int Combine(ref double number)
    {
        ulong bits = (ulong)MathUtil.DoubleToBits(number);
        return Combine((int)(uint)(bits >> 32), (int)(uint)bits);
    }

    static HashHelper()
    {
    }
}
