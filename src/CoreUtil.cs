/*
 * Static helpers shared across the program. The string helpers percent-encode and decode spaces,
 * cut a path down to its last segment, and normalize line breaks. The byte helpers write char,
 * 16-, 32- and 64-bit values into byte arrays, low byte first, and the rest are small comparison
 * and swap helpers. The only state is the ExtractFileNames switch, which GetFileName reads on
 * every call. The string helpers scan first and return their input unchanged when nothing needs
 * changing, building a new string only from the first affected position.
 */
using System.Text;

internal class CoreUtil
{
    /// <summary>
    /// When false, GetFileName returns every path unchanged; it is a shared static switch, so
    /// setting it affects all callers.
    /// </summary>
    internal static bool ExtractFileNames = false;

    /// <summary>
    /// Scans for the first space or NUL character and hands off to EncodeSpacesFrom at that point;
    /// text with neither is returned as the same instance without allocating.
    /// </summary>
    internal static string EncodeSpaces(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == 0 || c == ' ')
            {
                return EncodeSpacesFrom(text, i);
            }
        }
        return text;
    }
    private static string EncodeSpacesFrom(string text, int index)
    {
        // The extra two characters cover one "%20" expansion; further spaces make the builder
        // grow.
        StringBuilder stringBuilder = new StringBuilder(text.Length + 2);
        stringBuilder.Append(text, 0, index);
        do
        {
            char c = text[index];
            // A NUL character ends the string and everything from it onward is dropped, so "ab\0
            // c" becomes "ab".
            if (c == 0)
            {
                return stringBuilder.ToString();
            }
            if (c == ' ')
            {
                // Example: "a b" becomes "a%20b".
                stringBuilder.Append("%20");
            }
            else
            {
                stringBuilder.Append(c);
            }
        }
        while (++index < text.Length);
        return stringBuilder.ToString();
    }

    // Parse the file name from a file path or URL
    internal static string GetFileName(string path)
    {
        if (!ExtractFileNames || path.Length == 0)
        {
            return path;
        }
        // Scans backward for the nearest '/', ':' or '\\' and returns what follows it, so
        // "C:\\dir\\a.txt" gives "a.txt"; a path with no separator is returned whole.
        int i = path.Length - 1;
        while (--i >= 0)
        {
            char c = path[i];
            switch (c)
            {
                case '/':
                case ':':
                case '\\':
                    return path.Substring(i + 1, path.Length - (i + 1));
            }
        }
        return path;
    }

    // Replace %20s in the file path with spaces
    internal static string DecodeSpaces(string path)
    {
        // The first pass looks for a "%20" that lies before any '?'; if a '?' or the end comes
        // first, the original string is returned without allocating.
        int i = 0;
        int length = path.Length;
        while (true)
        {
            if (i + 2 >= length)
            {
                return path;
            }
            char c = path[i];
            if (c == '?')
            {
                return path;
            }
            if (c == '%' && path[i + 1] == '2' && path[i + 2] == '0')
            {
                break;
            }
            i++;
        }
        StringBuilder stringBuilder = new StringBuilder(length - 1);
        stringBuilder.Append(path, 0, i);
        // The second pass copies from the first match and turns each "%20" into a space until a
        // '?' is reached; the '?' and everything after it are appended unchanged, so "a%20b?x%20y"
        // becomes "a b?x%20y".
        while (i < length)
        {
            char c = path[i];
            if (c == '?')
            {
                break;
            }
            if (c == '%' && i + 2 < length && path[i + 1] == '2' && path[i + 2] == '0')
            {
                stringBuilder.Append(' ');
                i += 3;
            }
            else
            {
                stringBuilder.Append(c);
                i++;
            }
        }
        stringBuilder.Append(path, i, length - i);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Rewrites every "\n", lone "\r" and "\r\n" as "\r\n"; the builder is created only at the
    /// first line break, and text without breaks is returned as is.
    /// </summary>
    internal static string NormalizeNewLines(string text)
    {
        StringBuilder stringBuilder = null;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\n' || c == '\r')
            {
                if (stringBuilder == null)
                {
                    stringBuilder = new StringBuilder(text.Length);
                    stringBuilder.Append(text, 0, i);
                }
                stringBuilder.Append("\r\n");
                // Skipping the '\n' of a "\r\n" pair stops it from producing a second break, so
                // "a\r\nb\nc" becomes "a\r\nb\r\nc".
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
            }
            else
            {
                stringBuilder?.Append(c);
            }
        }
        if (stringBuilder != null)
        {
            return stringBuilder.ToString();
        }
        return text;
    }

    internal static readonly byte[] EmptyBytes = new byte[0];

    /// <summary>
    /// Stores the char as two bytes, low byte first; the caller must leave room at offset + 1.
    /// </summary>
    internal static void WriteChar(byte[] buffer, int offset, char value)
    {
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(((int)value) >> 8);
    }

    /// <summary>
    /// Orders false before true: Compare(false, true) is -1 and Compare(true, false) is 1.
    /// </summary>
    internal static int Compare(bool first, bool second)
    {
        if (first == second)
        {
            return 0;
        }
        if (!first)
        {
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// Compares contents and treats null and an empty array as equal to each other; two non-null
    /// arrays must match in length and in every byte.
    /// </summary>
    internal static bool BytesEqual(byte[] first, byte[] second)
    {
        if (first != null)
        {
            if (second != null)
            {
                if (first.Length != second.Length)
                {
                    return false;
                }
                for (int i = 0; i < first.Length; i++)
                {
                    if (first[i] != second[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            if (first.Length != 0)
            {
                return false;
            }
            return true;
        }
        if (second != null && second.Length != 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares length bytes starting at each offset; a length of zero gives true, and a range past
    /// an array's end throws from the indexer.
    /// </summary>
    internal static bool BytesEqual(byte[] first, int firstOffset, byte[] second, int secondOffset, int length)
    {
        for (int i = 0; i < length; i++)
        {
            if (first[firstOffset + i] != second[secondOffset + i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only the first length elements are compared; the arrays may differ after them.
    /// </summary>
    internal static bool ArraysEqual(char[] first, char[] second, int length)
    {
        for (int i = 0; i < length; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }

    internal static bool ArraysEqual(int[] first, int[] second, int length)
    {
        for (int i = 0; i < length; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Little-endian: 0x01020304 is written as 04 03 02 01 starting at offset.
    /// </summary>
    internal static void WriteInt32(byte[] buffer, int offset, int value)
    {
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(value >> 8);
        buffer[offset + 2] = (byte)(value >> 16);
        buffer[offset + 3] = (byte)(value >> 24);
    }

    internal static void Swap(ref bool first, ref bool second)
    {
        bool temp = first;
        first = second;
        second = temp;
    }

    internal static void Swap(ref int first, ref int second)
    {
        int temp = first;
        first = second;
        second = temp;
    }

    internal static void WriteUInt16(byte[] buffer, int offset, ushort value)
    {
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(value >> 8);
    }

    internal static void WriteUInt32(byte[] buffer, int offset, uint value)
    {
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(value >> 8);
        buffer[offset + 2] = (byte)(value >> 16);
        buffer[offset + 3] = (byte)(value >> 24);
    }

    /// <summary>
    /// The low 32 bits go to offset and the high 32 bits to offset + 4, so all eight bytes come out
    /// little-endian.
    /// </summary>
    internal static void WriteUInt64(byte[] buffer, int offset, ulong value)
    {
        WriteUInt32(buffer, offset, (uint)value);
        WriteUInt32(buffer, offset + 4, (uint)(value >> 32));
    }
}
