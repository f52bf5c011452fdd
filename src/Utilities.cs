class Utilities
{
	internal static bool StripPaths = false;

	internal static readonly byte[] EmptyBytes = new byte[0];

	/// <summary>
	/// Returns the same instance when there is no space or NUL, so the common case allocates
	/// nothing.
	/// </summary>
	internal static string EncodeSpaces(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\0' || c == ' ')
			{
				return EncodeSpaces(text, i);
			}
		}
		return text;
	}

	/// <summary>
	/// Copies the prefix before the first hit, then writes each space as "%20", e.g. "a b" gives
	/// "a%20b". A NUL ends the output: "a b\0c" gives "a%20b", and everything after the NUL is
	/// dropped.
	/// </summary>
	private static string EncodeSpaces(string text, int start)
	{
		// Plus two leaves room for at least one "%20" without growing.
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text.Length + 2);
		stringBuilder.Append(text, 0, start);
		while (true)
		{
			char c = text[start];
			if (c != 0)
			{
				if (c != ' ')
				{
					stringBuilder.Append(c);
				}
				else
				{
					stringBuilder.Append("%20");
				}
				int num = start + 1;
				start = num;
				if (num < text.Length)
				{
					continue;
				}
				return stringBuilder.ToString();
			}
			break;
		}
		return stringBuilder.ToString();
	}

	internal static string GetFileName(string path)
	{
		// Paths are returned whole unless StripPaths is set; the empty check keeps the index
		// arithmetic below from starting at -1.
		if (!StripPaths || path.Length == 0)
		{
			return path;
		}
		// The index is decremented before the first test, so the last character is never examined
		// and a trailing separator does not count as the cut point.
		int num = path.Length - 1;
		while (true)
		{
			num--;
			if (num >= 0)
			{
				char c = path[num];
				// Forward slash, backslash and a drive colon all count as separators, e.g.
				// "C:\\dir\\a.xls" gives "a.xls". With no separator the whole path comes back.
				if (c == '/' || c == ':' || c == '\\')
				{
					break;
				}
				continue;
			}
			return path;
		}
		return path.Substring(num + 1, path.Length - (num + 1));
	}

	/// <summary>
	/// Turns each "%20" into a space, but only before the first '?', so a query part stays exactly
	/// as given. Returns the same instance when nothing changes.
	/// </summary>
	internal static string DecodeSpaces(string text)
	{
		int num = 0;
		int num2 = text.Length;
		while (true)
		{
			// A match needs all three characters, so the scan stops once fewer than three remain
			// after the current position.
			if (num + 2 >= num2)
			{
				break;
			}
			char c = text[num];
			switch (c)
			{
			case '?':
				return text;
			default:
			{
				if (c != '%' || text[num + 1] != '2' || text[num + 2] != '0')
				{
					num++;
					continue;
				}
				// At least one "%20" collapses to a single char, so the result is at least two
				// shorter than the input.
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(num2 - 1);
				stringBuilder.Append(text, 0, num);
				while (num < num2)
				{
					char c2 = text[num];
					if (c2 == '?')
					{
						break;
					}
					if (c2 == '%' && num + 2 < num2 && text[num + 1] == '2' && text[num + 2] == '0')
					{
						stringBuilder.Append(' ');
						num += 3;
					}
					else
					{
						stringBuilder.Append(c2);
						num++;
					}
				}
				// Appends the untouched tail from the '?' on; this adds nothing when the loop ran
				// to the end.
				stringBuilder.Append(text, num, num2 - num);
				return stringBuilder.ToString();
			}
			}
		}
		return text;
	}

	/// <summary>
	/// Turns "\r\n" and a lone '\r' into '\n'; a lone '\n' is kept. The builder is created only at
	/// the first '\r', so text without one comes back as the same instance.
	/// </summary>
	internal static string ConvertToLf(string text)
	{
		System.Text.StringBuilder stringBuilder = null;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\r')
			{
				if (stringBuilder == null)
				{
					stringBuilder = new System.Text.StringBuilder(text.Length);
					stringBuilder.Append(text, 0, i);
				}
				stringBuilder.Append('\n');
				// Skips the '\n' of a CRLF pair so the pair yields one '\n', not two.
				if (i + 1 < text.Length && text[i + 1] == '\n')
				{
					i++;
				}
			}
			else if (stringBuilder != null)
			{
				stringBuilder.Append(c);
			}
		}
		if (stringBuilder != null)
		{
			return stringBuilder.ToString();
		}
		return text;
	}

	/// <summary>
	/// Normalizes lone '\n', lone '\r' and "\r\n" to "\r\n". "\n\r" is two breaks and becomes
	/// "\r\n\r\n".
	/// </summary>
	internal static string ConvertToCrLf(string text)
	{
		System.Text.StringBuilder stringBuilder = null;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\n' || c == '\r')
			{
				if (stringBuilder == null)
				{
					stringBuilder = new System.Text.StringBuilder(text.Length);
					stringBuilder.Append(text, 0, i);
				}
				stringBuilder.Append("\r\n");
				// Only a '\r' followed by '\n' consumes two characters; a '\n' is always a break
				// on its own.
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					i++;
				}
			}
			else if (stringBuilder != null)
			{
				stringBuilder.Append(c);
			}
		}
		if (stringBuilder != null)
		{
			return stringBuilder.ToString();
		}
		return text;
	}

	/// <summary>
	/// Writes the UTF-16 code unit little-endian, low byte first. The caller must leave two bytes
	/// of room.
	/// </summary>
	internal static void WriteChar(byte[] buffer, int offset, char value)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
	}

	/// <summary>
	/// false orders before true.
	/// </summary>
	internal static int Compare(bool first, bool second)
	{
		if (first == second)
		{
			return 0;
		}
		return first ? 1 : (-1);
	}

	/// <summary>
	/// Null and an empty array compare equal, in either order; two nulls are equal too.
	/// </summary>
	internal static bool AreEqual(byte[] first, byte[] second)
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
			return first.Length == 0;
		}
		return second == null || second.Length == 0;
	}

	/// <summary>
	/// No bounds or null checks; the caller guarantees that both ranges hold count elements.
	/// </summary>
	internal static bool AreEqual(byte[] first, int firstOffset, byte[] second, int secondOffset, int count)
	{
		for (int i = 0; i < count; i++)
		{
			if (first[firstOffset + i] != second[secondOffset + i])
			{
				return false;
			}
		}
		return true;
	}

	internal static bool AreEqual(char[] first, char[] second, int count)
	{
		for (int i = 0; i < count; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	internal static bool AreEqual(int[] first, int[] second, int count)
	{
		for (int i = 0; i < count; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Little-endian: 0x01020304 is stored as 04 03 02 01. A negative value writes its
	/// two's-complement bytes.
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
		bool flag = first;
		first = second;
		second = flag;
	}

	internal static void Swap(ref int first, ref int second)
	{
		int num = first;
		first = second;
		second = num;
	}

	internal static void Swap(ref double first, ref double second)
	{
		double num = first;
		first = second;
		second = num;
	}

	internal static void Swap<T>(ref T first, ref T second)
	{
		T temp = first;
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
	/// The low 32 bits go first, keeping the whole 8 bytes little-endian.
	/// </summary>
	internal static void WriteUInt64(byte[] buffer, int offset, ulong value)
	{
		WriteUInt32(buffer, offset, (uint)value);
		WriteUInt32(buffer, offset + 4, (uint)(value >> 32));
	}
}
