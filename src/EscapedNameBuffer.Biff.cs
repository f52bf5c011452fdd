using System;

/// <summary>
/// The text of binary (BIFF) records: compressed characters are one byte each (the low byte of
/// the character), the others two bytes, little-endian.
/// </summary>
internal partial struct EscapedNameBuffer
{
	/// <summary>Makes room for at least capacity characters.</summary>
	internal void EnsureCapacity(int capacity)
	{
		if (capacity > CharCount())
		{
			Reserve(capacity - CharCount());
		}
	}

	/// <summary>Replaces the text with count one-byte characters from data at offset.</summary>
	internal void SetCompressed(byte[] data, int offset, int count)
	{
		Clear();
		AppendCompressed(data, offset, count);
	}

	internal void AppendCompressed(byte[] data, int offset, int count)
	{
		Reserve(count);
		int length = chars[0];
		for (int i = 0; i < count; i++)
		{
			chars[length + 1 + i] = (char)data[offset + i];
		}
		chars[0] = (char)(length + count);
	}

	/// <summary>Replaces the text with count two-byte characters from data at offset.</summary>
	internal void SetUnicode(byte[] data, int offset, int count)
	{
		Clear();
		AppendUnicode(data, offset, count);
	}

	internal void AppendUnicode(byte[] data, int offset, int count)
	{
		Reserve(count);
		int length = chars[0];
		for (int i = 0; i < count; i++)
		{
			chars[length + 1 + i] = (char)(data[offset + 2 * i] | data[offset + 2 * i + 1] << 8);
		}
		chars[0] = (char)(length + count);
	}

	/// <summary>True when every character fits in one byte, so the text can be stored compressed.</summary>
	internal bool IsCompressible()
	{
		return IsCompressible(0, CharCount());
	}

	internal bool IsCompressible(int start, int count)
	{
		for (int i = start; i < start + count; i++)
		{
			if (chars[i + 1] > 255)
			{
				return false;
			}
		}
		return true;
	}
}
