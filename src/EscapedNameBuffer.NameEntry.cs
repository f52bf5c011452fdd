using System;

internal partial struct EscapedNameBuffer
{
	/// <summary>A hash of the text that ignores case, as sheet names compare.</summary>
	internal int GetHashIgnoreCase()
	{
		return HashHelper.HashFolded(GetCharArray(), 1, CharCount());
	}

	/// <summary>
	/// A rich text run: the font that applies from a character position onward. The position is
	/// stored as a ushort, so values above 65535 wrap around.
	/// </summary>
	internal struct NameEntry
	{
		/// <summary>Helpers over arrays of runs.</summary>
		internal static class NameEntryArray
		{
			internal static int ComputeHash(NameEntry[] items)
			{
				int hash = items.Length;
				for (int i = 0; i < items.Length; i++)
				{
					hash = HashHelper.Combine(hash, (int)items[i].position, items[i].font.GetHashCode());
				}
				return hash;
			}

			/// <summary>Equal when both arrays hold the same runs in the same order.</summary>
			internal static bool AreEqual(NameEntry[] left, NameEntry[] right)
			{
				if (left.Length != right.Length)
				{
					return false;
				}
				for (int i = 0; i < left.Length; i++)
				{
					if (!left[i].Equals(ref right[i]))
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Appends a run and returns the array, which may be new. Nothing changes when the last
			/// run already holds the same font. A run at the same position replaces the last one.
			/// Otherwise the array grows by exactly one. The new font gets a reference and the
			/// replaced font is released afterwards, so reference counts stay balanced.
			/// </summary>
			internal static NameEntry[] Append(NameEntry[] items, int position, FontRecord value)
			{
				int count = items?.Length ?? 0;
				if (count == 0 || !object.ReferenceEquals(items[count - 1].font, value))
				{
					FontRecord replaced = null;
					// Two runs at the same position would hide each other, so the later one takes
					// the slot.
					if (count != 0 && items[count - 1].position == position)
					{
						count--;
						replaced = items[count].font;
					}
					else
					{
						NameEntry[] grown = new NameEntry[count + 1];
						if (items != null)
						{
							Array.Copy(items, grown, count);
						}
						items = grown;
					}
					items[count] = new NameEntry(position, value);
					((SharedItem<FontRecord, FontRecord.FontTable>)value).AddReference();
					if (replaced != null)
					{
						((SharedItem<FontRecord, FontRecord.FontTable>)replaced).Release();
					}
				}
				return items;
			}
		}

		private FontRecord font;

		private ushort position;

		internal NameEntry(int position, FontRecord font)
		{
			this.position = (ushort)position;
			this.font = font;
		}

		/// <summary>The first character the run's font applies to.</summary>
		internal int GetPosition()
		{
			return position;
		}

		internal void SetPosition(int newPosition)
		{
			position = (ushort)newPosition;
		}

		internal void SetFont(FontRecord newFont)
		{
			font = newFont;
		}

		internal void Set(int newPosition, FontRecord newFont)
		{
			position = (ushort)newPosition;
			font = newFont;
		}

		internal FontRecord GetFont()
		{
			return font;
		}

		/// <summary>Equal only when both position and font match. The font must not be null.</summary>
		internal bool Equals(ref NameEntry other)
		{
			if (position == other.position)
			{
				return font.IsEquivalent(other.font);
			}
			return false;
		}
	}
}
