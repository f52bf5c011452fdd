using System;
using System.Globalization;

/// <summary>
/// The members of the culture that compare and match text held in buffers: case-blind equality
/// and order, the TRUE and FALSE words, criterion patterns with the wildcards '*' and '?' ('~'
/// makes the next wildcard or '~' plain), and the built-in defined names of the binary files.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>
	/// The built-in defined names by their index in a binary file's NAME record (a built-in name
	/// is stored there as one character holding the index).
	/// </summary>
	private static readonly string[] BuiltInNameTexts = new string[14]
	{
		"Consolidate_Area", "Auto_Open", "Auto_Close", "Extract", "Database", "Criteria", "Print_Area",
		"Print_Titles", "Recorder", "Data_Form", "Auto_Activate", "Auto_Deactivate", "Sheet_Title", "_FilterDatabase"
	};

	private EscapedNameBuffer[] builtInNames;

	/// <summary>The built-in defined names by index, as buffers.</summary>
	internal EscapedNameBuffer[] BuiltInNames
	{
		get
		{
			if (builtInNames == null)
			{
				EscapedNameBuffer[] names = new EscapedNameBuffer[BuiltInNameTexts.Length];
				for (int i = 0; i < names.Length; i++)
				{
					names[i] = new EscapedNameBuffer(BuiltInNameTexts[i]);
				}
				builtInNames = names;
			}
			return builtInNames;
		}
	}

	/// <summary>The index of the built-in defined name that name spells (case ignored), or -1.</summary>
	internal int IndexOfBuiltInName(ref EscapedNameBuffer name)
	{
		for (int i = 0; i < BuiltInNameTexts.Length; i++)
		{
			if (EqualsIgnoreCase(ref name, BuiltInNameTexts[i]))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Turns a name read from a binary file that is one character holding a built-in index into
	/// the built-in name's text; other names are left as they are.
	/// </summary>
	internal void ExpandBuiltInName(ref EscapedNameBuffer name)
	{
		if (name.CharCount() == 1 && name.GetChar(0) < BuiltInNameTexts.Length)
		{
			name.SetText(BuiltInNameTexts[name.GetChar(0)]);
		}
	}

	private static string TextOf(ref EscapedNameBuffer text)
	{
		return text.CharCount() == 0 ? string.Empty : new string(text.GetCharArray(), 1, text.CharCount());
	}

	/// <summary>
	/// Finds the first match of pattern[patternStart..] in text at or after from (0-based): returns
	/// its start, or -1, with matchEnd one past its end (IRange.Find/Replace). With wildcards on,
	/// '*' stands for any run (greedy: the longest match from the leftmost start), '?' for one
	/// character and '~' makes the next '*', '?' or '~' plain. No build holds the body; written
	/// from the caller (SpreadsheetGear/CellRange.Operations.cs) and the V0 call shapes.
	/// </summary>
	internal int FindMatch(ref EscapedNameBuffer text, int from, out int matchEnd, ref EscapedNameBuffer pattern, int patternStart, bool caseSensitive, bool wildcards)
	{
		matchEnd = -1;
		int textLength = text.CharCount();
		int patternLength = pattern.CharCount() - patternStart;
		char[] t = textLength == 0 ? new char[1] : text.GetCharArray();
		char[] p = pattern.CharCount() == 0 ? new char[1] : pattern.GetCharArray();
		// Tokens: the pattern's characters with escapes resolved; kind 0 = literal, 1 = '?', 2 = '*'.
		char[] tokens = new char[Math.Max(patternLength, 0)];
		byte[] kinds = new byte[tokens.Length];
		int count = 0;
		for (int i = 0; i < patternLength; i++)
		{
			char c = p[1 + patternStart + i];
			if (wildcards && c == '~' && i + 1 < patternLength && IsEscapable(p[2 + patternStart + i]))
			{
				tokens[count] = p[2 + patternStart + i];
				kinds[count++] = 0;
				i++;
			}
			else
			{
				tokens[count] = c;
				kinds[count++] = (byte)(!wildcards ? 0 : c == '?' ? 1 : c == '*' ? 2 : 0);
			}
		}
		for (int start = Math.Max(from, 0); start <= textLength; start++)
		{
			// reach[j]: the tokens before j can match text[start..position).
			bool[] reach = new bool[count + 1];
			reach[0] = true;
			for (int j = 0; j < count && kinds[j] == 2; j++)
			{
				reach[j + 1] = true;
			}
			int best = reach[count] ? start : -1;
			for (int position = start; position < textLength; position++)
			{
				char ch = t[1 + position];
				bool[] next = new bool[count + 1];
				bool any = false;
				for (int j = 0; j < count; j++)
				{
					if (!reach[j])
					{
						continue;
					}
					if (kinds[j] == 2)
					{
						next[j] = true;
						next[j + 1] = true;
					}
					else if (kinds[j] == 1 || (caseSensitive ? tokens[j] == ch : SameChar(tokens[j], ch)))
					{
						next[j + 1] = true;
					}
				}
				for (int j = 0; j < count; j++)
				{
					if (next[j] && kinds[j] == 2)
					{
						next[j + 1] = true;
					}
				}
				for (int j = 0; j <= count; j++)
				{
					any |= next[j];
				}
				reach = next;
				if (reach[count])
				{
					best = position + 1;
				}
				if (!any)
				{
					break;
				}
			}
			if (best >= 0)
			{
				matchEnd = best;
				return start;
			}
		}
		return -1;
	}

	private bool SameChar(char first, char second)
	{
		return first == second || ToUpper(first) == ToUpper(second);
	}

	/// <summary>Compares two texts ignoring case, in this culture: below, at or above 0.</summary>
	internal int CompareIgnoreCase(ref EscapedNameBuffer first, ref EscapedNameBuffer second)
	{
		return CompareIgnoreCase(TextOf(ref first), TextOf(ref second));
	}

	/// <summary>Compares two texts with case, in this culture: below, at or above 0.</summary>
	internal int CompareCaseSensitive(ref EscapedNameBuffer first, ref EscapedNameBuffer second)
	{
		return string.Compare(TextOf(ref first), TextOf(ref second), culture, CompareOptions.None);
	}

	/// <summary>Whether two texts are equal ignoring case.</summary>
	internal bool EqualsIgnoreCase(ref EscapedNameBuffer first, ref EscapedNameBuffer second)
	{
		int length = first.CharCount();
		if (length != second.CharCount())
		{
			return false;
		}
		for (int i = 0; i < length; i++)
		{
			if (!SameChar(first.GetChar(i), second.GetChar(i)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>Whether two names are equal ignoring case.</summary>
	internal bool NameBuffersEqual(ref EscapedNameBuffer first, ref EscapedNameBuffer second)
	{
		return EqualsIgnoreCase(ref first, ref second);
	}

	/// <summary>Whether a text equals a string ignoring case.</summary>
	internal bool EqualsIgnoreCase(ref EscapedNameBuffer text, string value)
	{
		int length = text.CharCount();
		if (length != value.Length)
		{
			return false;
		}
		for (int i = 0; i < length; i++)
		{
			if (!SameChar(text.GetChar(i), value[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>Whether a text is the word for TRUE, ignoring case.</summary>
	internal bool IsTrueText(ref EscapedNameBuffer text)
	{
		return EqualsIgnoreCase(ref text, TrueText);
	}

	/// <summary>Whether a text is the word for FALSE, ignoring case.</summary>
	internal bool IsFalseText(ref EscapedNameBuffer text)
	{
		return EqualsIgnoreCase(ref text, FalseText);
	}

	/// <summary>Whether a criterion text holds a wildcard: a '*' or '?' that no '~' makes plain.</summary>
	internal bool HasWildcard(ref EscapedNameBuffer text)
	{
		int length = text.CharCount();
		for (int i = 0; i < length; i++)
		{
			char c = text.GetChar(i);
			if (c == '*' || c == '?')
			{
				return true;
			}
			if (c == '~' && i + 1 < length && IsEscapable(text.GetChar(i + 1)))
			{
				i++;
			}
		}
		return false;
	}

	/// <summary>
	/// Whether a text equals, ignoring case, as many UTF-16 characters (two bytes each, low byte
	/// first) stored from offset; the caller has checked that the lengths agree.
	/// </summary>
	internal bool EqualsUtf16IgnoreCase(ref EscapedNameBuffer text, byte[] data, int offset)
	{
		int length = text.CharCount();
		for (int i = 0; i < length; i++)
		{
			if (!SameChar(text.GetChar(i), (char)(data[offset + i * 2] | data[offset + i * 2 + 1] << 8)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Whether a text equals, ignoring case, as many one-byte characters stored from offset; the
	/// caller has checked that the lengths agree.
	/// </summary>
	internal bool EqualsSingleByteIgnoreCase(ref EscapedNameBuffer text, byte[] data, int offset)
	{
		int length = text.CharCount();
		for (int i = 0; i < length; i++)
		{
			if (!SameChar(text.GetChar(i), (char)data[offset + i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Works out the options of a criterion text once: a text with no wildcard is made plain (its
	/// '~' escapes removed) and marked ExactMatch, so it can be compared for equality alone.
	/// </summary>
	internal static void PrepareCriterion(ref EscapedNameBuffer pattern, ref ArgFlags flags)
	{
		if ((flags & ArgFlags.ExactMatch) != 0)
		{
			return;
		}
		int length = pattern.CharCount();
		bool escaped = false;
		for (int i = 0; i < length; i++)
		{
			char c = pattern.GetChar(i);
			if (c == '*' || c == '?')
			{
				return;
			}
			if (c == '~' && i + 1 < length && IsEscapable(pattern.GetChar(i + 1)))
			{
				escaped = true;
				i++;
			}
		}
		if (escaped)
		{
			for (int i = 0; i < pattern.CharCount() - 1; i++)
			{
				if (pattern.GetChar(i) == '~' && IsEscapable(pattern.GetChar(i + 1)))
				{
					pattern.RemoveAt(i);
				}
			}
		}
		flags |= ArgFlags.ExactMatch;
	}

	/// <summary>Whether texts can be matched to the criterion by equality alone.</summary>
	internal static bool IsExactMatch(ArgFlags flags)
	{
		return (flags & ArgFlags.ExactMatch) != 0;
	}

	private static bool IsEscapable(char c)
	{
		return c == '*' || c == '?' || c == '~';
	}

	/// <summary>Whether a text matches a criterion pattern, ignoring case.</summary>
	internal bool MatchesCriterion(ref EscapedNameBuffer pattern, ref EscapedNameBuffer text, ArgFlags flags)
	{
		return Match(pattern.GetCharArray(), 1, pattern.CharCount() + 1, text.GetCharArray(), 1, text.CharCount() + 1, flags);
	}

	/// <summary>
	/// Whether count characters stored from offset (one byte each when compressed, else two, low
	/// byte first), from the character start on, match the pattern held in pattern[from..to),
	/// ignoring case.
	/// </summary>
	internal bool MatchesCriterion(char[] pattern, int from, int to, byte[] data, int offset, int start, int count, ArgFlags flags, bool compressed)
	{
		char[] text = new char[count];
		for (int i = 0; i < count; i++)
		{
			int index = start + i;
			text[i] = compressed ? (char)data[offset + index] : (char)(data[offset + index * 2] | data[offset + index * 2 + 1] << 8);
		}
		return Match(pattern, from, to, text, 0, count, flags);
	}

	/// <summary>
	/// Matches text[textFrom..textTo) against pattern[from..to): with ExactMatch character by
	/// character, else '*' standing for any run, '?' for any one character, '~' making the next
	/// wildcard or '~' plain. A '*' backtracks to the last star only, which is enough for such
	/// patterns.
	/// </summary>
	private bool Match(char[] pattern, int from, int to, char[] text, int textFrom, int textTo, ArgFlags flags)
	{
		if ((flags & ArgFlags.ExactMatch) != 0)
		{
			if (to - from != textTo - textFrom)
			{
				return false;
			}
			for (int i = 0; i < to - from; i++)
			{
				if (!SameChar(pattern[from + i], text[textFrom + i]))
				{
					return false;
				}
			}
			return true;
		}
		int p = from;
		int t = textFrom;
		int starPattern = -1;
		int starText = -1;
		while (t < textTo)
		{
			if (p < to && pattern[p] == '*')
			{
				starPattern = ++p;
				starText = t;
				continue;
			}
			if (p < to)
			{
				char c = pattern[p];
				int step = 1;
				if (c == '~' && p + 1 < to && IsEscapable(pattern[p + 1]))
				{
					c = pattern[p + 1];
					step = 2;
				}
				else if (c == '?')
				{
					p++;
					t++;
					continue;
				}
				if (SameChar(c, text[t]))
				{
					p += step;
					t++;
					continue;
				}
			}
			if (starPattern < 0)
			{
				return false;
			}
			p = starPattern;
			t = ++starText;
		}
		while (p < to && pattern[p] == '*')
		{
			p++;
		}
		return p == to;
	}
}
