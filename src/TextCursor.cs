/*
 * Reads spreadsheet text at a movable position inside an EscapedNameBuffer: cell and range
 * references in A1 or R1C1 form, numbers with currency, percent, thousands, exponent and fraction
 * markings, dates, times, ISO timestamps, error and boolean literals, and plain or quoted names.
 * The buffer's char array keeps the length in slot 0 and the text from slot 1, so the raw-array
 * readers add 1 to a position. Most readers start at Position, move past what they accept, and put
 * it back when they reject. Separators, prefixes, month and error texts and upper-casing come from
 * the WorkbookCulture.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using SpreadsheetGear;

/// <summary>
/// start is inclusive and end exclusive, both buffer positions held as ushort, so a cursor spans at
/// most 65535 chars and every int written to them is cast down.
/// </summary>
internal struct TextCursor
{
	/// <summary>
	/// Supplies every locale-dependent piece the readers use: separators, R1C1 prefixes, the
	/// absolute marker, month, boolean and error texts, and the upper-casing behind the
	/// case-insensitive matchers.
	/// </summary>
	private readonly WorkbookCulture locale;
	/// <summary>
	/// Holds the characters. Slot 0 of its char array holds the length (see ReadValue), so readers
	/// that index the array directly use position + 1.
	/// </summary>
	private EscapedNameBuffer buffer;
	/// <summary>
	/// Exclusive upper bound of the readable range; Current and the indexer report '\0' at or past
	/// it.
	/// </summary>
	private ushort end;
	/// <summary>
	/// Current read position, moved forward by successful reads and assigned back by most failed
	/// ones.
	/// </summary>
	private ushort start;

	public override string ToString()
	{
		return this.buffer.Substring(this.start, this.end - this.start);
	}

	/// <summary>
	/// Hashes the chars from start to end; the + 1 skips the length slot at index 0 of the char
	/// array.
	/// </summary>
	internal int GetTextHash()
	{
		return HashHelper.HashChars(this.buffer.GetChars(), this.start + 1, this.end - this.start);
	}

	/// <summary>
	/// Same range and + 1 offset as GetTextHash, but hashed through HashHelper.HashFolded.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal int GetUpperTextHash()
	{
		return HashHelper.HashFolded(this.buffer.GetChars(), this.start + 1, this.end - this.start);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsAsciiLetter(char x)
	{
		return (x >= 'A' && x <= 'Z') || (x >= 'a' && x <= 'z');
	}

	/// <summary>
	/// Returns false whenever check is false. For an ASCII letter first char the answer is whether
	/// next is also an ASCII letter; otherwise next is not looked at and the answer is whether
	/// first is a digit, so ('3', 'x', true) gives true.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsSameKind(char first, char next, bool check)
	{
		if (!check)
		{
			return false;
		}
		if (TextCursor.IsAsciiLetter(first))
		{
			return TextCursor.IsAsciiLetter(next);
		}
		return WorkbookCulture.IsDigit(first);
	}

	/// <summary>
	/// Starts an empty range over EscapedNameBuffer.SharedScratch after making sure it has room for
	/// capacity chars; text is then loaded with SetText or ReadValue.
	/// </summary>
	internal TextCursor(WorkbookCulture locale, int capacity)
	{
		this.locale = locale;
		this.buffer = EscapedNameBuffer.SharedScratch;
		this.start = 0;
		this.end = 0;
		this.buffer.EnsureCapacity(capacity);
	}

	/// <summary>
	/// Builds a new buffer from text and covers all of it; end is the text length cast to ushort.
	/// </summary>
	internal TextCursor(WorkbookCulture locale, string text)
	{
		this.locale = locale;
		this.buffer = new EscapedNameBuffer(text);
		this.start = 0;
		this.end = (ushort)text.Length;
	}

	/// <summary>
	/// Exact, case-sensitive comparison from the current position without moving. Remaining is
	/// checked first so the indexer's '\0' past end never decides the answer.
	/// </summary>
	internal bool StartsWith(string text)
	{
		if (this.Remaining < text.Length)
		{
			return false;
		}
		for (int i = 0; i < text.Length; i++)
		{
			if (this[i] != text[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Loads an XmlReader value into the buffer and points the cursor at all of it. With normalize
	/// the text goes through Unescape; without it only outer white space is trimmed, and only when
	/// HasOuterWhiteSpace finds some.
	/// </summary>
	internal void ReadValue(XmlReader reader, bool normalize)
	{
		this.buffer.Clear();
		char[] array = this.buffer.GetChars();
		// num is the next free array slot; slot 0 is reserved for the length, rewritten on every
		// pass so the buffer always records how many chars it holds.
		int num = 1;
		while (true)
		{
			num += reader.ReadValueChunk(array, num, array.Length - num);
			array[0] = (char)(num - 1);
			// The loop stops once a read leaves more than two slots free. Otherwise the array
			// grows by half, capped at 65535: a 100-slot array filled to num = 100 grows to 150,
			// and the next ReadValueChunk call writes from slot num onward.
			if (array.Length - num > 2)
			{
				break;
			}
			// An array already at 65535 cannot grow further, since end is a ushort, so a value
			// that still has not fit throws.
			if (array.Length >= 65535)
			{
				throw new Exception("XML Value too large to read.");
			}
			this.buffer.EnsureCapacity(Math.Min(array.Length * 3 / 2, 65535));
			array = this.buffer.GetChars();
		}
		this.start = 0;
		// num - 1 leaves out the length slot, so end equals the number of chars read.
		this.end = (ushort)(num - 1);
		// Decoding the _xHHHH_ escapes and trimming outer white space can both shorten the text,
		// so end is re-read from the buffer afterwards.
		if (normalize)
		{
			this.buffer.Unescape();
			this.end = (ushort)this.buffer.GetLength();
			return;
		}
		if (this.buffer.HasOuterWhiteSpace())
		{
			this.buffer.TrimWhiteSpace();
			this.end = (ushort)this.buffer.GetLength();
		}
	}

	/// <summary>
	/// Replaces the text and resets the range to cover all of it.
	/// </summary>
	internal void SetText(string text)
	{
		this.buffer.SetText(text);
		this.end = (ushort)text.Length;
		this.start = 0;
	}

	/// <summary>
	/// Appends the slice through AppendUnescaped into a cleared buffer and sets end to the slice
	/// length as given.
	/// </summary>
	internal void SetText(string text, int offset, int length)
	{
		this.buffer.Clear();
		this.buffer.AppendUnescaped(text, offset, length);
		this.start = 0;
		this.end = (ushort)length;
	}

	/// <summary>
	/// Copies text into this cursor's buffer and covers its whole length.
	/// </summary>
	internal void SetText(EscapedNameBuffer text)
	{
		this.buffer.CopyFrom(text);
		this.end = (ushort)text.GetLength();
		this.start = 0;
	}

	internal TextCursor(WorkbookCulture locale, EscapedNameBuffer text)
	{
		this.locale = locale;
		this.buffer = text;
		this.end = (ushort)text.GetLength();
		this.start = 0;
	}

	/// <summary>
	/// first and last are buffer positions, not offsets from anything, and become start and end as
	/// given.
	/// </summary>
	internal TextCursor(WorkbookCulture locale, EscapedNameBuffer text, int first, int last)
	{
		this.locale = locale;
		this.buffer = text;
		this.start = (ushort)first;
		this.end = (ushort)last;
	}

	/// <summary>
	/// New range over the same buffer value and locale as text; text is passed by ref but not
	/// changed.
	/// </summary>
	internal TextCursor(ref TextCursor text, int first, int last)
	{
		this.locale = text.locale;
		this.buffer = text.buffer;
		this.start = (ushort)first;
		this.end = (ushort)last;
	}

	/// <summary>
	/// offset is relative to start. A position at or past end yields '\0'; there is no lower bound
	/// check, so negative offsets read chars before the position, which ParseNumber (-1) and
	/// TryReadLocaleNumber use.
	/// </summary>
	internal char this[int offset]
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			if (this.start + offset >= this.end)
			{
				return '\0';
			}
			return this.buffer.CharAt(this.start + offset);
		}
	}

	internal WorkbookCulture Locale
	{
		get
		{
			return this.locale;
		}
	}

	/// <summary>
	/// Compares for equality only, while Current and the indexer treat any start at or past end as
	/// the end.
	/// </summary>
	internal bool AtEnd
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			return this.start == this.end;
		}
	}

	internal char Current
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			if (this.start >= this.end)
			{
				return '\0';
			}
			return this.buffer.CharAt(this.start);
		}
	}

	/// <summary>
	/// The setter casts to ushort; the name readers use it to close a sub-cursor at the reader's
	/// new position.
	/// </summary>
	internal int End
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			return this.end;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		set
		{
			this.end = (ushort)value;
		}
	}

	/// <summary>
	/// Readers save this on entry and assign it back to undo a partial read.
	/// </summary>
	internal int Position
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			return this.start;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		set
		{
			this.start = (ushort)value;
		}
	}

	internal int Remaining
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			return this.end - this.start;
		}
	}

	/// <summary>
	/// Copies only the end of other; start is left as it is.
	/// </summary>
	internal void SetEnd(TextCursor other)
	{
		this.end = other.end;
	}

	/// <summary>
	/// Hands the chars from Position to End to target.SetText; CopyTo(ref target) does the same.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void ShareInto(ref EscapedNameBuffer target)
	{
		target.SetText(ref this.buffer, this.Position, this.End - this.Position);
	}

	/// <summary>
	/// Consumes one char only when it equals c, so callers chain Skip calls to try alternatives
	/// without moving on a miss.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool Skip(char c)
	{
		if (this.Current != c)
		{
			return false;
		}
		this.Advance();
		return true;
	}

	/// <summary>
	/// Only the input char is upper-cased through the locale, so c is expected in upper case, as in
	/// the 'A', 'P', 'M' and 'Z' calls below.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool SkipIgnoreCase(char c)
	{
		if (this.locale.ToUpper(this.Current) != c)
		{
			return false;
		}
		this.Advance();
		return true;
	}

	/// <summary>
	/// Reference readers reject a match followed by '!', since the token then continues as a
	/// sheet-qualified form.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool IsAtSheetSeparator()
	{
		return this.Current == '!';
	}

	/// <summary>
	/// Reads a reference into range, trying a cell or cell-to-cell range first, then whole rows or
	/// whole columns. baseRow and baseColumn resolve R1C1 relative parts; requireOrigin lets A1 row
	/// ranges through only when baseColumn is 0 and column ranges only when baseRow is 0; keepOrder
	/// false lets Normalize reorder the corners. Any failure returns the position to its entry
	/// value.
	/// </summary>
	internal bool TryParseRange(int baseRow, int baseColumn, out GridRect range, ReferenceStyle style, bool requireOrigin, bool keepOrder)
	{
		ushort saved = this.start;
		range = default(GridRect);
		// Leading whitespace is skipped, so a successful read may begin after it.
		this.SkipWhitespace();
		if (this.TryParseCell(baseRow, baseColumn, out range.Min, style))
		{
			// afterFirst marks the end of the first cell, so a missing or unreadable second half
			// falls back to a single cell without eating the whitespace or separator.
			int afterFirst = this.start;
			this.SkipWhitespace();
			if (!this.Skip(this.locale.RangeSeparator))
			{
				this.Position = afterFirst;
				range.Max = range.Min;
			}
			else
			{
				this.SkipWhitespace();
				if (!this.TryParseCell(baseRow, baseColumn, out range.Max, style))
				{
					// In R1C1 a cell followed by only a column part, as in R2C3:C5, keeps the
					// first cell's row and takes the new column for the far corner: row 1, columns
					// 2..4, zero-based.
					range.Max = range.Min;
					int column;
					bool columnRelative;
					bool hasNumber;
					if (style == ReferenceStyle.R1C1 && this.TryParseR1C1Part(this.locale.ColumnPrefix, out column, out columnRelative, out hasNumber, baseColumn))
					{
						range.MaxColumn = column;
						range.Max.SetColumnRelative(columnRelative);
						range.IsRange = true;
						if (!keepOrder)
						{
							range.Normalize();
						}
						return true;
					}
					// Nothing usable followed the separator, so the cursor returns to the end of
					// the first cell and the single cell is reported.
					this.Position = afterFirst;
				}
				else
				{
					range.IsRange = true;
					if (!keepOrder)
					{
						range.Normalize();
					}
				}
			}
			return true;
		}
		// No cell matched. A1 then tries whole rows such as 1:3 and whole columns such as A:C; a
		// leading absolute marker is read once and belongs to whichever form matches.
		if (style == ReferenceStyle.A1)
		{
			bool firstAbsolute = this.SkipAbsoluteMarker();
			int first;
			if (!requireOrigin || baseColumn == 0)
			{
				// Row ranges need the separator right after the first number; ReadRowNumber is
				// zero-based, so $2:5 becomes rows 1..4 with the first end absolute.
				if ((first = this.ReadRowNumber()) >= 0)
				{
					if (!this.Skip(this.locale.RangeSeparator))
					{
						this.start = saved;
						return false;
					}
					bool lastAbsolute = this.SkipAbsoluteMarker();
					int last = this.ReadRowNumber();
					// Reversed ends are swapped together with their marker flags, so 5:2 reads as
					// rows 1..4 and each end keeps its own marker.
					if (first > last)
					{
						Utilities.Swap(ref first, ref last);
						Utilities.Swap(ref firstAbsolute, ref lastAbsolute);
					}
					// A name char or '!' after the second number means the token goes on, so the
					// whole read is undone.
					if (!Validation.IsValidRows(first, last) || WorkbookCulture.IsNameChar(this.Current) || this.IsAtSheetSeparator())
					{
						this.start = saved;
						return false;
					}
					// Whole rows span columns 0..16383, with the column bounds absolute.
					range = new GridRect(first, 0, last, 16383);
					range.Min.SetRowRelative(!firstAbsolute);
					range.Max.SetRowRelative(!lastAbsolute);
					range.Max.SetColumnRelative(false);
					range.Min.SetColumnRelative(false);
					return true;
				}
			}
			if (!requireOrigin || baseRow == 0)
			{
				// Column ranges: A:C gives columns 0..2 over rows 0..1048575, the row bounds
				// absolute.
				if ((first = this.ReadColumnLetters()) >= 0 && this.Skip(this.locale.RangeSeparator))
				{
					bool lastAbsolute = this.SkipAbsoluteMarker();
					int last = this.ReadColumnLetters();
					if (first > last)
					{
						Utilities.Swap(ref first, ref last);
						Utilities.Swap(ref firstAbsolute, ref lastAbsolute);
					}
					if (Validation.IsValidColumns(first, last) && !WorkbookCulture.IsNameChar(this.Current) && !this.IsAtSheetSeparator())
					{
						range = new GridRect(0, first, 1048575, last);
						range.Min.SetColumnRelative(!firstAbsolute);
						range.Max.SetColumnRelative(!lastAbsolute);
						range.Max.SetRowRelative(false);
						range.Min.SetRowRelative(false);
						return true;
					}
				}
			}
		}
		else
		{
			// R1C1 whole rows: R2:R4, R[1], or a bare R meaning the base row, each part resolved
			// by TryParseR1C1Part.
			bool firstRelative;
			int first;
			bool hasNumber;
			if (this.TryParseR1C1Part(this.locale.RowPrefix, out first, out firstRelative, out hasNumber, baseRow))
			{
				int afterFirst = this.Position;
				int spaces = this.SkipWhitespace();
				if (this.Skip(this.locale.RangeSeparator))
				{
					this.SkipWhitespace();
					bool lastRelative;
					int last;
					bool lastHasNumber;
					// If no row part follows the separator, a numbered first row stands alone and
					// the separator is given back; a bare prefix cannot stand alone and fails.
					if (!this.TryParseR1C1Part(this.locale.RowPrefix, out last, out lastRelative, out lastHasNumber, baseRow))
					{
						if (!hasNumber)
						{
							this.start = saved;
							return false;
						}
						last = first;
						lastRelative = firstRelative;
						this.Position = afterFirst;
					}
					if (first > last)
					{
						Utilities.Swap(ref first, ref last);
						Utilities.Swap(ref firstRelative, ref lastRelative);
					}
					if (Validation.IsValidRows(first, last))
					{
						// A following name char may start a column part, giving a block such as
						// R1:R3C2, which is rows 0..2 in column 1.
						if (!WorkbookCulture.IsNameChar(this.Current))
						{
							range = new GridRect(first, 0, last, 16383);
							range.Min.SetRowRelative(firstRelative);
							range.Max.SetRowRelative(lastRelative);
							range.Max.SetColumnRelative(false);
							range.Min.SetColumnRelative(false);
							return true;
						}
						int column;
						bool columnRelative;
						bool columnHasNumber;
						if (this.TryParseR1C1Part(this.locale.ColumnPrefix, out column, out columnRelative, out columnHasNumber, baseColumn) && !WorkbookCulture.IsNameChar(this.Current))
						{
							range = new GridRect(first, column, last, column);
							range.Min.SetRowRelative(firstRelative);
							range.Max.SetRowRelative(lastRelative);
							range.Max.SetColumnRelative(columnRelative);
							range.Min.SetColumnRelative(columnRelative);
							return true;
						}
					}
				}
				else
				{
					// When the row carried a number, the whitespace skipped looking for a
					// separator is given back so the match ends right after its digits.
					if (hasNumber && spaces != 0)
					{
						this.Position = this.start - spaces;
					}
					if (!WorkbookCulture.IsNameChar(this.Current))
					{
						range = new GridRect(first, 0, first, 16383);
						range.Min.SetRowRelative(firstRelative);
						range.Max.SetRowRelative(firstRelative);
						range.Max.SetColumnRelative(false);
						range.Min.SetColumnRelative(false);
						return true;
					}
					this.Position = afterFirst;
				}
			}
			else if (this.TryParseR1C1Part(this.locale.ColumnPrefix, out first, out firstRelative, out hasNumber, baseColumn))
			{
				// Same steps for whole columns, such as C2:C4 or C[-1]; no row part is tried after
				// a column range.
				int afterFirst = this.Position;
				int spaces = this.SkipWhitespace();
				if (this.Skip(this.locale.RangeSeparator))
				{
					this.SkipWhitespace();
					bool lastRelative;
					int last;
					bool lastHasNumber;
					if (!this.TryParseR1C1Part(this.locale.ColumnPrefix, out last, out lastRelative, out lastHasNumber, baseColumn))
					{
						if (!hasNumber)
						{
							this.start = saved;
							return false;
						}
						last = first;
						lastRelative = firstRelative;
						this.Position = afterFirst;
					}
					if (first > last)
					{
						Utilities.Swap(ref first, ref last);
						Utilities.Swap(ref firstRelative, ref lastRelative);
					}
					if (Validation.IsValidColumns(first, last) && !WorkbookCulture.IsNameChar(this.Current))
					{
						range = new GridRect(0, first, 1048575, last);
						range.Min.SetColumnRelative(firstRelative);
						range.Max.SetColumnRelative(lastRelative);
						range.Max.SetRowRelative(false);
						range.Min.SetRowRelative(false);
						return true;
					}
				}
				else
				{
					if (hasNumber && spaces != 0)
					{
						this.Position = this.start - spaces;
					}
					if (!WorkbookCulture.IsNameChar(this.Current))
					{
						range = new GridRect(0, first, 1048575, first);
						range.Min.SetColumnRelative(firstRelative);
						range.Max.SetColumnRelative(firstRelative);
						range.Max.SetRowRelative(false);
						range.Min.SetRowRelative(false);
						return true;
					}
				}
			}
		}
		// Every unmatched path ends here with the position back at its entry value.
		this.start = saved;
		return false;
	}

	/// <summary>
	/// Upper-cases both sides through the locale and consumes the matched chars only on a full
	/// match; a mismatch consumes nothing.
	/// </summary>
	internal bool TrySkipIgnoreCase(ref EscapedNameBuffer text)
	{
		int length = text.GetLength();
		if (length > this.end - this.start)
		{
			return false;
		}
		WorkbookCulture culture = this.Locale;
		for (int i = 0; i < length; i++)
		{
			if (culture.ToUpper(text.CharAt(i)) != culture.ToUpper(this[i]))
			{
				return false;
			}
		}
		this.Advance(length);
		return true;
	}

	/// <summary>
	/// Consumes the exact lowercase prefix _xlfn. when present; case is not folded, so _XLFN. stays
	/// unread.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool SkipFutureFunctionPrefix()
	{
		if (this.Remaining >= 6 && this[0] == '_' && this[1] == 'x' && this[2] == 'l' && this[3] == 'f' && this[4] == 'n' && this[5] == '.')
		{
			this.start += 6;
			return true;
		}
		return false;
	}

	internal bool TrySkipIgnoreCase(string text)
	{
		int length = text.Length;
		if (length > this.end - this.start)
		{
			return false;
		}
		WorkbookCulture culture = this.Locale;
		for (int i = 0; i < length; i++)
		{
			if (culture.ToUpper(text[i]) != culture.ToUpper(this[i]))
			{
				return false;
			}
		}
		this.Advance(length);
		return true;
	}

	/// <summary>
	/// Only the input side is upper-cased, so text must already be upper case; the error-text, INF
	/// and NAN checks rely on this.
	/// </summary>
	internal bool TrySkipUpper(string text)
	{
		int length = text.Length;
		if (length > this.end - this.start)
		{
			return false;
		}
		WorkbookCulture culture = this.Locale;
		for (int i = 0; i < length; i++)
		{
			if (text[i] != culture.ToUpper(this[i]))
			{
				return false;
			}
		}
		this.Advance(length);
		return true;
	}

	/// <summary>
	/// True only when the whole remaining range equals text exactly, case included; the position
	/// does not move.
	/// </summary>
	internal bool TextEquals(string text)
	{
		int length = text.Length;
		if (length != this.end - this.start)
		{
			return false;
		}
		for (int i = 0; i < length; i++)
		{
			if (text[i] != this[i])
			{
				return false;
			}
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool SkipAbsoluteMarker()
	{
		return this.Skip(this.locale.AbsoluteMarker);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool SkipListSeparator()
	{
		return this.Skip(this.locale.ListSeparator());
	}

	/// <summary>
	/// Returns -1 when a part was written with too many digits: a year below 100 may have at most
	/// 2, other years 4, month and day 2 each. Year 24 typed as 024 (length 3) is refused, while
	/// 2024 with length 4 goes to DateSerial.FromDate, whose result is returned unchanged.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int ToDateSerial(int year, int month, int day, int yearLength, int monthLength, int dayLength, bool date1904)
	{
		if (yearLength <= (year < 100 ? 2 : 4) && monthLength <= 2 && dayLength <= 2)
		{
			return DateSerial.FromDate(year, month, day, date1904, false);
		}
		return -1;
	}

	/// <summary>
	/// Reads a date and returns its serial, setting format to a built-in number format index: 14
	/// for three numbers, 16 for day and month, 17 for month and year, 15 for day, month name and
	/// year. A negative defaultYear means the current year from CalcEngine.GetNow. Failure restores
	/// the position.
	/// </summary>
	internal bool TryParseDate(out int serial, ref int format, bool date1904, int defaultYear = -1)
	{
		serial = 0;
		int first = 0;
		int second = 0;
		int third = 0;
		int firstLength = 0;
		int secondLength = 0;
		int thirdLength = 0;
		int count = 0;
		int saved = this.start;
		bool numeric = true;
		// First pass: up to three numbers joined by '/', '-' or the locale date separator, with
		// spaces allowed around it. A fourth number after a separator makes the text a non-date.
		while (true)
		{
			bool parsed;
			switch (count)
			{
			case 0:
				parsed = this.TryReadNumber(out first, ref firstLength);
				break;
			case 1:
				parsed = this.TryReadNumber(out second, ref secondLength);
				break;
			default:
				parsed = this.TryReadNumber(out third, ref thirdLength);
				break;
			}
			if (!parsed)
			{
				numeric = false;
				break;
			}
			count++;
			this.SkipSpaces();
			if (!this.SkipDateSeparator())
			{
				break;
			}
			this.SkipSpaces();
			if (!WorkbookCulture.IsDigit(this.Current))
			{
				break;
			}
			if (count == 3)
			{
				this.Position = saved;
				return false;
			}
		}
		if (numeric && count == 3)
		{
			int result;
			// Year-first is tried when the first number lies in 1900..9999, as in 2024-3-5;
			// otherwise, or if that date is refused, ReorderDateParts arranges the parts for the
			// locale and the call reads third as year, first as month and second as day.
			if (first < 1900 || first > 9999 || (result = TextCursor.ToDateSerial(first, second, third, firstLength, secondLength, thirdLength, date1904)) < 0)
			{
				this.locale.ReorderDateParts(ref first, ref second, ref third, ref firstLength, ref secondLength, ref thirdLength);
				result = TextCursor.ToDateSerial(third, first, second, thirdLength, firstLength, secondLength, date1904);
			}
			if (result >= 0)
			{
				serial = result;
				format = 14;
				return true;
			}
			this.Position = saved;
			return false;
		}
		// Two numbers are month and day in defaultYear, as in 3/5; if that fails they are tried as
		// month and year on day 1, so 3/45 becomes month 3 of year 45, subject to what
		// DateSerial.FromDate accepts.
		if (numeric && count == 2)
		{
			if (defaultYear < 0)
			{
				defaultYear = CalcEngine.GetNow().Year;
			}
			int resultFormat = 16;
			int result = TextCursor.ToDateSerial(defaultYear, first, second, 4, firstLength, secondLength, date1904);
			if (result < 0)
			{
				result = TextCursor.ToDateSerial(second, first, 1, secondLength, firstLength, 1, date1904);
				resultFormat = 17;
			}
			if (result >= 0)
			{
				serial = result;
				format = resultFormat;
				return true;
			}
			this.Position = saved;
			return false;
		}
		// Second pass, for dates with a month name: an optional leading day, the name, then an
		// optional day or year, as in 5 Mar 2024, Mar 5, 2024, 5-Mar or Mar 2024.
		this.Position = saved;
		first = second = -1;
		int month = -1;
		bool dayOnly = false;
		if (WorkbookCulture.IsDigit(this.Current))
		{
			if (!this.TryReadNumber(out first, ref firstLength))
			{
				this.Position = saved;
				return false;
			}
			// dayOnly is true when the number runs straight into the month name with no space or
			// separator, as in 5Mar; such a number is not tried as a year below.
			dayOnly = !this.SkipDateDelimiter();
		}
		if (this.TryParseMonthName(out month))
		{
			this.SkipDateDelimiter();
			if (WorkbookCulture.IsDigit(this.Current))
			{
				if (first == -1)
				{
					if (!this.TryReadNumber(out first, ref firstLength))
					{
						this.Position = saved;
						return false;
					}
					this.SkipSpaces();
					if (this.SkipDateSeparator())
					{
						this.SkipSpaces();
						if (!WorkbookCulture.IsDigit(this.Current) || !this.TryReadNumber(out second, ref secondLength))
						{
							this.Position = saved;
							return false;
						}
					}
					else if (this.Skip(this.locale.ListSeparator()))
					{
						// After a list separator, such as the comma in Mar 5, 2024, a blank must
						// come before the year.
						if (!WorkbookCulture.IsBlank(this.Current))
						{
							this.Position = saved;
							return false;
						}
						this.SkipSpaces();
						if (!WorkbookCulture.IsDigit(this.Current) || !this.TryReadNumber(out second, ref secondLength))
						{
							this.Position = saved;
							return false;
						}
					}
				}
				else if (!this.TryReadNumber(out second, ref secondLength))
				{
					this.Position = saved;
					return false;
				}
			}
			// With no second number, day and month in defaultYear are tried first (format 16),
			// then the number as a year on day 1 (format 17). Mar 2024 fails the first because the
			// day has 4 digits, and becomes March 2024.
			if (second == -1)
			{
				if (defaultYear < 0)
				{
					defaultYear = CalcEngine.GetNow().Year;
				}
				int result = TextCursor.ToDateSerial(defaultYear, month, first, 4, 2, firstLength, date1904);
				if (result >= 0)
				{
					serial = result;
					format = 16;
					this.SkipSpaces();
					return true;
				}
				if (!dayOnly)
				{
					result = TextCursor.ToDateSerial(first, month, 1, firstLength, 2, 1, date1904);
				}
				if (result >= 0)
				{
					serial = result;
					format = 17;
					this.SkipSpaces();
					return true;
				}
			}
			else
			{
				// Day, month name and year: 5 Mar 2024 gives year 2024, the name's month, day 5,
				// format 15.
				int result = TextCursor.ToDateSerial(second, month, first, secondLength, 2, firstLength, date1904);
				if (result >= 0)
				{
					serial = result;
					format = 15;
					this.SkipSpaces();
					return true;
				}
			}
		}
		this.Position = saved;
		return false;
	}

	/// <summary>
	/// '/' and '-' are always accepted, then the locale's own date separator.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool SkipDateSeparator()
	{
		return this.Skip('/') || this.Skip('-') || this.Skip(this.locale.DateSeparator());
	}

	/// <summary>
	/// Reads yyyy-mm-dd with optional Thh, :mm, :ss, a fraction of a second and a Z, into a serial
	/// day with the time as a fraction of a day. The year needs exactly 4 digits and each other
	/// part exactly 2, and only whitespace may follow.
	/// </summary>
	internal bool TryParseIsoDateTime(ref double value, bool date1904)
	{
		int year = 0;
		int month = 0;
		// An omitted day defaults to 1 under the 1904 date system and 0 otherwise.
		int day = date1904 ? 1 : 0;
		int hour = 0;
		int minute = 0;
		int second = 0;
		double fraction = 0d;
		int length = 0;
		bool hasTime = false;
		if (this.TryReadNumber(out year, ref length) && length == 4 && this.Skip('-'))
		{
			int part;
			if (this.TryReadNumber(out part, ref length))
			{
				if (length != 2)
				{
					return false;
				}
				month = part;
				if (this.Skip('-'))
				{
					if (!this.TryReadNumber(out part, ref length) || length != 2)
					{
						return false;
					}
					day = part;
					// MatchUpper upper-cases the input, so a lowercase t also starts the time.
					hasTime = this.MatchUpper('T');
					if (hasTime)
					{
						if (!this.TryReadNumber(out part, ref length) || length != 2)
						{
							return false;
						}
						hour = part;
						if (this.Skip(':'))
						{
							if (!this.TryReadNumber(out part, ref length) || length != 2)
							{
								return false;
							}
							minute = part;
							if (this.Skip(':'))
							{
								if (!this.TryReadNumber(out part, ref length) || length != 2)
								{
									return false;
								}
								second = part;
								// The fraction is read by TryParseNumber from the '.', giving 0.25
								// for .25.
								if (this.Current == '.' && !this.TryParseNumber(ref fraction))
								{
									return false;
								}
							}
							this.SkipIgnoreCase('Z');
						}
					}
				}
			}
			this.SkipWhitespace();
			if (this.AtEnd)
			{
				double serial = DateSerial.FromDate(year, month, day, date1904, false);
				if (!(serial < 0d))
				{
					if (hasTime)
					{
						// Out-of-range parts fail, except exactly 24:00:00 with no fraction, which
						// is let through and adds a whole day.
						if ((hour < 0 || hour > 23 || minute < 0 || minute > 59 || second < 0 || second > 59 || fraction >= 1d) && (hour != 24 || minute != 0 || second != 0 || fraction != 0d))
						{
							return false;
						}
						// For 2024-01-02T18:00 this adds 18*3600/86400 = 0.75 to the date serial.
						serial += (hour * 60 * 60 + minute * 60 + second + fraction) / 86400d;
					}
					value = serial;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Accepts a date, a time, or both in either order; a pair is summed, must pass
	/// DateSerial.IsValid and gets format 22. Unless allowTrailing, only spaces may follow. On any
	/// failure value, format and position are put back to their entry values.
	/// </summary>
	internal bool TryParseDateTime(ref double value, ref int format, bool date1904, int defaultYear, bool allowTrailing)
	{
		int saved = this.start;
		int serial = 0;
		double time;
		double savedValue = value;
		int savedFormat = format;
		bool parsed = false;
		if (this.TryParseDate(out serial, ref format, date1904, defaultYear))
		{
			if (this.TryParseTime(out time, ref format))
			{
				time += serial;
				if (DateSerial.IsValid(time, date1904))
				{
					value = time;
					format = 22;
					parsed = true;
				}
			}
			else
			{
				value = serial;
				parsed = true;
			}
		}
		else if (this.TryParseTime(out time, ref format))
		{
			if (this.TryParseDate(out serial, ref format, date1904, defaultYear))
			{
				time += serial;
				if (DateSerial.IsValid(time, date1904))
				{
					value = time;
					format = 22;
					parsed = true;
				}
			}
			else
			{
				value = time;
				parsed = true;
			}
		}
		if (parsed && (allowTrailing || this.IsAtEndAfterSpaces()))
		{
			return true;
		}
		format = savedFormat;
		value = savedValue;
		this.Position = saved;
		return false;
	}

	/// <summary>
	/// Tries each ValueError from Null through NA in enum order, matching its locale text with
	/// TrySkipUpper from the '#' itself; the first match wins.
	/// </summary>
	internal bool TryParseError(out ValueError result)
	{
		ValueError error = ValueError.Null;
		if (this.Current == '#')
		{
			ValueError previous;
			do
			{
				if (this.TrySkipUpper(this.locale.ErrorText(error)))
				{
					result = error;
					return true;
				}
				previous = error;
				error = previous + 1;
			}
			while (previous != ValueError.NA);
		}
		// On failure result is None and nothing is consumed.
		result = ValueError.None;
		return false;
	}

	/// <summary>
	/// Skips a bracketed run such as [a[b]c], tracking nesting depth. An apostrophe makes the next
	/// char literal, so [x']y] ends at its last ']'. Reaching the end before depth returns to 0, or
	/// an apostrophe as the last char, fails and restores the position.
	/// </summary>
	internal bool SkipBracketed()
	{
		int saved = this.start;
		if (this.Skip('['))
		{
			int depth = 1;
			while (depth != 0)
			{
				char c = this.Current;
				if (c == '\0' || (c == '\'' && this.Remaining <= 1))
				{
					this.Position = saved;
					return false;
				}
				if (c == '[')
				{
					depth++;
				}
				else if (c == ']')
				{
					depth--;
				}
				else if (c == '\'')
				{
					this.Advance();
				}
				this.Advance();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// TrueText and FalseText are matched as whole words by TrySkipWord, so TRUEX is neither; value
	/// is false when nothing matches.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool TryParseBoolean(out bool value)
	{
		if (this.TrySkipWord(this.locale.TrueText))
		{
			value = true;
			return true;
		}
		value = false;
		return this.TrySkipWord(this.locale.FalseText);
	}

	/// <summary>
	/// Reads one comparison operator, preferring the two-char forms: &lt;= and &lt;&gt; before
	/// &lt;, &gt;= before &gt;. op is left unchanged when nothing matches.
	/// </summary>
	internal bool TryParseComparison(ref FormulaCore.FormulaTokens.FormulaTokenCode op)
	{
		char c = this.Current;
		switch (c)
		{
		case '<':
			op = FormulaCore.FormulaTokens.FormulaTokenCode.LT;
			this.Advance();
			switch (this.Current)
			{
			case '=':
				op = FormulaCore.FormulaTokens.FormulaTokenCode.LE;
				this.Advance();
				break;
			case '>':
				op = FormulaCore.FormulaTokens.FormulaTokenCode.NE;
				this.Advance();
				break;
			}
			return true;
		case '=':
			op = FormulaCore.FormulaTokens.FormulaTokenCode.EQ;
			this.Advance();
			return true;
		case '>':
			op = FormulaCore.FormulaTokens.FormulaTokenCode.GT;
			this.Advance();
			if (this.Current == '=')
			{
				op = FormulaCore.FormulaTokens.FormulaTokenCode.GE;
				this.Advance();
			}
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Requires a digit first, so no sign, and sets length to the chars consumed; leading zeros
	/// count, so 007 gives 7 with length 3.
	/// </summary>
	internal bool TryReadNumber(out int value, ref int length)
	{
		if (WorkbookCulture.IsDigit(this.Current))
		{
			int begin = this.start;
			if (this.TryReadInteger(out value))
			{
				length = this.start - begin;
				return true;
			}
		}
		value = 0;
		return false;
	}

	/// <summary>
	/// Reads an optional '-' and decimal digits straight from the char array, position p being
	/// index p + 1. On success start ends right after the last digit; at 42x from position 0,
	/// indexes 1 and 2 give 42 and start becomes 2. A lone '-', a missing digit or overflow returns
	/// false with start untouched.
	/// </summary>
	internal bool TryReadInteger(out int result)
	{
		int index = this.start + 1;
		if (index <= this.end)
		{
			bool negative = false;
			char[] chars = this.buffer.GetChars();
			int value = chars[index] - '0';
			if (value == '-' - '0')
			{
				if (++index > this.end)
				{
					result = 0;
					return false;
				}
				negative = true;
				value = chars[index] - '0';
			}
			if ((uint)value <= 9u)
			{
				int digit;
				while (++index <= this.end && (uint)(digit = chars[index] - '0') <= 9u)
				{
					value = value * 10 + digit;
					// In the default unchecked arithmetic an int overflow shows up as a negative
					// running value, which ends the read as a failure.
					if (value < 0)
					{
						result = 0;
						return false;
					}
				}
				this.start = (ushort)(index - 1);
				result = negative ? -value : value;
				return true;
			}
		}
		result = 0;
		return false;
	}

	/// <summary>
	/// Same steps as the int overload with a long accumulator.
	/// </summary>
	internal bool TryReadInteger(out long result)
	{
		int index = this.start + 1;
		if (index <= this.end)
		{
			bool negative = false;
			char[] chars = this.buffer.GetChars();
			long value = chars[index] - '0';
			if (value == '-' - '0')
			{
				if (++index > this.end)
				{
					result = 0L;
					return false;
				}
				negative = true;
				value = chars[index] - '0';
			}
			if ((ulong)value <= 9ul)
			{
				long digit;
				while (++index <= this.end && (ulong)(digit = chars[index] - '0') <= 9ul)
				{
					value = value * 10L + digit;
					if (value < 0L)
					{
						result = 0L;
						return false;
					}
				}
				this.start = (ushort)(index - 1);
				result = negative ? -value : value;
				return true;
			}
		}
		result = 0L;
		return false;
	}

	/// <summary>
	/// No sign is accepted; overflow shows as the new value falling below the old one.
	/// </summary>
	internal bool TryReadUnsigned(out uint result)
	{
		int index = this.start + 1;
		char[] chars = this.buffer.GetChars();
		if (index <= this.end)
		{
			uint value = chars[index] - 48u;
			if (value <= 9u)
			{
				while (++index <= this.end)
				{
					uint digit = (uint)(chars[index] - '0');
					if (digit > 9u)
					{
						break;
					}
					uint next = value * 10u + digit;
					if (next < value)
					{
						result = 0u;
						return false;
					}
					value = next;
				}
				this.start = (ushort)(index - 1);
				result = value;
				return true;
			}
		}
		result = 0u;
		return false;
	}

	/// <summary>
	/// Reads hex digits in either case, upper-cased through the locale. Each loop step advances
	/// past the char just taken and folds in the next, so the cursor rests on the first non-hex
	/// char: 1F; gives 31 with the cursor on ';'. A non-hex first char returns false without
	/// moving.
	/// </summary>
	internal bool TryReadHex(out int result)
	{
		WorkbookCulture culture = this.locale;
		char c = culture.ToUpper(this.Current);
		int value;
		if (c >= '0' && c <= '9')
		{
			value = c - '0';
		}
		else if (c >= 'A' && c <= 'F')
		{
			value = c - 'A' + 10;
		}
		else
		{
			result = 0;
			return false;
		}
		int count = 0;
		while (++count <= 8)
		{
			this.Advance();
			c = culture.ToUpper(this.Current);
			if (c >= '0' && c <= '9')
			{
				value = value * 16 + (c - '0');
			}
			else
			{
				if (c < 'A' || c > 'F')
				{
					break;
				}
				value = value * 16 + (c - 'A') + 10;
			}
		}
		result = value;
		return true;
	}

	/// <summary>
	/// The locale recognises the month name; the abbreviated flag is dropped.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool TryParseMonthName(out int month)
	{
		bool abbreviated;
		return this.locale.TryParseMonth(ref this, out month, out abbreviated);
	}

	/// <summary>
	/// Picks a built-in number format index from ParseNumber's flags in this priority: exponent 11;
	/// percent 10 with decimals or 9; fraction 12; large fraction 13; currency 8 with decimals or
	/// 6; thousands 4 or 3. A plain number leaves format unchanged. For 12.5% the flags hold
	/// Percent and DecimalPoint, giving 10.
	/// </summary>
	internal bool TryParseFormattedNumber(ref double value, ref int format, bool allowFraction, bool allowTrailing)
	{
		TextCursor.NumberFlags flags = this.ParseNumber(ref value, allowFraction, allowTrailing);
		if (flags != TextCursor.NumberFlags.Invalid)
		{
			bool hasDecimals = (flags & (TextCursor.NumberFlags.Fraction | TextCursor.NumberFlags.LargeFraction | TextCursor.NumberFlags.DecimalPoint)) != 0;
			if ((flags & TextCursor.NumberFlags.Exponent) != 0)
			{
				format = 11;
			}
			else if ((flags & TextCursor.NumberFlags.Percent) != 0)
			{
				format = hasDecimals ? 10 : 9;
			}
			else if ((flags & TextCursor.NumberFlags.Fraction) != 0)
			{
				format = 12;
			}
			else if ((flags & TextCursor.NumberFlags.LargeFraction) != 0)
			{
				format = 13;
			}
			else if ((flags & TextCursor.NumberFlags.Currency) != 0)
			{
				format = hasDecimals ? 8 : 6;
			}
			else if ((flags & TextCursor.NumberFlags.Thousands) != 0)
			{
				format = hasDecimals ? 4 : 3;
			}
			return true;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsExponentMarker(char c)
	{
		return c == 'e' || c == 'E';
	}

	/// <summary>
	/// Reads a number with an optional sign or parentheses, currency and percent marks, thousands
	/// separators, decimals, an exponent, or a fraction such as 1 1/2, returning flags for what was
	/// seen. Invalid means no number, with the position restored. Up to 15 significant digits are
	/// kept; the 16th rounds.
	/// </summary>
	internal TextCursor.NumberFlags ParseNumber(ref double value, bool allowFraction, bool allowTrailing)
	{
		int saved = this.start;
		char c = this.Current;
		if (c == '\0')
		{
			return TextCursor.NumberFlags.Invalid;
		}
		WorkbookCulture culture = this.locale;
		// sign collects Negative, Positive, Parentheses, DecimalPoint and Thousands; kind collects
		// Currency, Percent, Exponent and the fraction flags. Both are ORed together on return.
		TextCursor.NumberFlags sign = 0;
		TextCursor.NumberFlags kind = 0;
		int exponent = 0;
		bool hasDigits = false;
		int digits = 0;
		double mantissa = 0d;
		uint digit;
		// Prefix loop: before the first digit it takes one sign or '(', one currency sign or '%',
		// and blanks, in any order; anything else fails. It leaves at the first digit or at the
		// decimal separator.
		while (true)
		{
			digit = c - 48u;
			if (digit <= 9u)
			{
				hasDigits = true;
				// Leading zeros set hasDigits but leave digits at 0, so they never count toward
				// the 15.
				if (digit != 0u)
				{
					mantissa = digit;
					digits = 1;
				}
				while (true)
				{
					this.Advance();
					c = this.Current;
					digit = c - 48u;
					if (digit <= 9u)
					{
						if (digits != 0)
						{
							// Past 15 digits the mantissa stops growing and exponent rises
							// instead, and the 16th digit rounds up at 5 or more: 1234567890123456
							// gives mantissa 123456789012346 with exponent 1.
							if (digits < 15)
							{
								mantissa *= 10d;
							}
							else
							{
								exponent++;
							}
						}
						if (digit != 0u)
						{
							if (digits < 15)
							{
								mantissa += digit;
							}
							else if (digits == 15 && digit >= 5u)
							{
								mantissa++;
							}
							digits++;
						}
						else if (digits != 0)
						{
							digits++;
						}
					}
					else if (culture.IsGroupSeparator(c) && digits != 0 && WorkbookCulture.IsDigit(this[-1]) && this.Remaining >= 4 && WorkbookCulture.IsDigit(this[1]) && WorkbookCulture.IsDigit(this[2]) && WorkbookCulture.IsDigit(this[3]))
					{
						// A group separator counts only after a significant digit and with three
						// digits after it, as in 1,234; it sets Thousands and the next pass steps
						// over it.
						sign |= TextCursor.NumberFlags.Thousands;
					}
					else
					{
						break;
					}
				}
				break;
			}
			if (c == '-' && sign == 0)
			{
				sign = TextCursor.NumberFlags.Negative;
				this.Advance();
			}
			else
			{
				if (c == culture.DecimalSeparator())
				{
					break;
				}
				if (c == '(' && sign == 0)
				{
					sign = TextCursor.NumberFlags.Negative | TextCursor.NumberFlags.Parentheses;
					this.Advance();
				}
				else if (c == '+' && sign == 0)
				{
					sign = TextCursor.NumberFlags.Positive;
					this.Advance();
				}
				else if ((c == '$' || c == '€') && kind == 0)
				{
					kind = TextCursor.NumberFlags.Currency;
					this.Advance();
				}
				else if (c == '%' && kind == 0)
				{
					// A leading % scales by 10^-2 through exponent, so %50 reads as 0.5.
					kind = TextCursor.NumberFlags.Percent;
					exponent = -2;
					this.Advance();
				}
				else if (this.TrySkipUpper(culture.CurrencySymbol()) && kind == 0)
				{
					kind = TextCursor.NumberFlags.Currency;
				}
				else if (WorkbookCulture.IsBlank(c))
				{
					this.Advance();
				}
				else
				{
					this.Position = saved;
					return TextCursor.NumberFlags.Invalid;
				}
			}
			c = this.Current;
		}
		// Each decimal digit lowers exponent by one, so 12.5 ends as mantissa 125 with exponent
		// -1. Past 15 significant digits the rise and the fall cancel, so further decimals are
		// dropped.
		if (c == culture.DecimalSeparator())
		{
			sign |= TextCursor.NumberFlags.DecimalPoint;
			this.Advance();
			c = this.Current;
			while ((digit = c - 48u) <= 9u)
			{
				hasDigits = true;
				if (digits != 0)
				{
					if (digits < 15)
					{
						mantissa *= 10d;
					}
					else
					{
						exponent++;
					}
				}
				exponent--;
				if (digit != 0u)
				{
					if (digits < 15)
					{
						mantissa += digit;
					}
					else if (digits == 15 && c >= '5')
					{
						mantissa++;
					}
					digits++;
				}
				else if (digits != 0)
				{
					digits++;
				}
				this.Advance();
				c = this.Current;
			}
		}
		// Signs or symbols with no digit, such as $ or -, are not a number.
		if (!hasDigits)
		{
			this.Position = saved;
			return TextCursor.NumberFlags.Invalid;
		}
		// e or E, an optional '+', then TryReadInteger, which itself takes a '-'; a marker with no
		// integer after it fails the whole number.
		if (TextCursor.IsExponentMarker(c))
		{
			kind |= TextCursor.NumberFlags.Exponent;
			this.Advance();
			if (this.Current == '+')
			{
				this.Advance();
			}
			int exponentValue;
			if (!this.TryReadInteger(out exponentValue))
			{
				this.Position = saved;
				return TextCursor.NumberFlags.Invalid;
			}
			exponent += exponentValue;
			c = this.Current;
		}
		// Suffix loop: a ')' closing an opening '(', one trailing % when no currency or percent
		// was seen, one trailing currency symbol, and blanks; any other char goes to the fraction
		// check.
		while (c != '\0')
		{
			if (c == ')' && (sign & TextCursor.NumberFlags.Parentheses) != 0)
			{
				sign &= ~TextCursor.NumberFlags.Parentheses;
				this.Advance();
			}
			else if (c == '%' && (kind & (TextCursor.NumberFlags.Currency | TextCursor.NumberFlags.Percent)) == 0)
			{
				kind |= TextCursor.NumberFlags.Percent;
				exponent -= 2;
				this.Advance();
			}
			else if (this.TrySkipUpper(culture.CurrencySymbol()) || this.Skip('$') || this.Skip('€'))
			{
				// A trailing symbol is refused after an earlier currency or percent mark, and also
				// when its first char is '$', so 5$ is not a number while 5€ is.
				if ((kind & (TextCursor.NumberFlags.Currency | TextCursor.NumberFlags.Percent)) != 0 || c == '$')
				{
					this.Position = saved;
					return TextCursor.NumberFlags.Invalid;
				}
				kind |= TextCursor.NumberFlags.Currency;
			}
			else if (WorkbookCulture.IsBlank(c))
			{
				this.Advance();
			}
			else
			{
				// Fractions are tried only on plain integers; after a decimal point, exponent or
				// fraction the rest is left for the caller.
				if (((sign | kind) & (TextCursor.NumberFlags.Exponent | TextCursor.NumberFlags.Fraction | TextCursor.NumberFlags.LargeFraction | TextCursor.NumberFlags.DecimalPoint)) != 0)
				{
					break;
				}
				int beforeFraction = this.start;
				double numerator = 0d;
				bool isFraction = false;
				// A digit here starts the numerator of a mixed number: in 1 1/2 the first 1 stays
				// in mantissa and the second becomes the numerator, giving 1.5.
				if (WorkbookCulture.IsDigit(c))
				{
					if (this.TryReadDigits(out numerator))
					{
						this.SkipSpaces();
						isFraction = this.Skip('/');
					}
				}
				else if (allowFraction && this.Skip('/'))
				{
					// With allowFraction, a slash right after the integer makes that integer the
					// numerator, so 3/4 gives 0.75.
					numerator = mantissa;
					mantissa = 0d;
					isFraction = true;
				}
				if (isFraction)
				{
					this.SkipSpaces();
					double denominator;
					// A zero or missing denominator adds nothing and the check below rewinds to
					// beforeFraction. A denominator of 10 or more sets LargeFraction, mapped to
					// format 13 rather than 12.
					if (this.TryReadDigits(out denominator) && denominator != 0d)
					{
						kind |= denominator >= 10d ? TextCursor.NumberFlags.LargeFraction : TextCursor.NumberFlags.Fraction;
						mantissa += numerator / denominator;
					}
				}
				if ((kind & (TextCursor.NumberFlags.Fraction | TextCursor.NumberFlags.LargeFraction)) == 0)
				{
					this.Position = beforeFraction;
					break;
				}
			}
			c = this.Current;
		}
		// An unclosed '(' fails, and unless allowTrailing only spaces may remain.
		if ((sign & TextCursor.NumberFlags.Parentheses) != 0 || (!allowTrailing && !this.IsAtEndAfterSpaces()))
		{
			this.Position = saved;
			return TextCursor.NumberFlags.Invalid;
		}
		// ScaleToDouble takes the mantissa as a ulong, which would drop a fraction's fractional
		// part, so fractional mantissas go through a BigDecimal built from the double. Results
		// above double.MaxValue are Invalid; results below the smallest normal double become 0.
		if (exponent != 0)
		{
			if ((kind & (TextCursor.NumberFlags.Fraction | TextCursor.NumberFlags.LargeFraction)) == 0)
			{
				value = BigDecimal<ulong>.ScaleToDouble((ulong)mantissa, exponent, false);
			}
			else
			{
				BigDecimal<ulong> scaled = new BigDecimal<ulong>(mantissa, false);
				scaled.ShiftScale(exponent);
				value = scaled.ToDouble();
			}
			if (value <= double.MaxValue)
			{
				if (value >= 2.2250738585072014e-308)
				{
					if ((sign & TextCursor.NumberFlags.Negative) != 0)
					{
						value = -value;
					}
				}
				else
				{
					value = 0d;
				}
			}
			else
			{
				return TextCursor.NumberFlags.Invalid;
			}
		}
		else if ((sign & TextCursor.NumberFlags.Negative) != 0 && mantissa != 0d)
		{
			// Negating only a nonzero mantissa keeps -0 from appearing.
			value = -mantissa;
		}
		else
		{
			value = mantissa;
		}
		return sign | kind;
	}

	/// <summary>
	/// Reads an optional sign, then INF, INFINITY or '∞' as an infinity, or NAN with an optional
	/// (IND) as NaN, which must reach the end. On failure status is Normal and the position is
	/// restored.
	/// </summary>
	internal bool TryParseSpecial(out FloatClass status)
	{
		ushort saved = this.start;
		bool negative = this.Skip('-');
		if (!negative)
		{
			this.Skip('+');
		}
		if (this.TrySkipUpper("INF") || this.TrySkipUpper("INFINITY") || this.Skip('∞'))
		{
			status = negative ? FloatClass.NegativeInfinity : FloatClass.PositiveInfinity;
			return true;
		}
		if (this.TrySkipUpper("NAN"))
		{
			this.TrySkipUpper("(IND)");
			if (this.AtEnd)
			{
				status = FloatClass.NaN;
				return true;
			}
		}
		this.start = saved;
		status = FloatClass.Normal;
		return false;
	}

	/// <summary>
	/// Keeps at most 15 significant digits.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool TryParseNumber(ref double value)
	{
		return this.TryParseNumber(ref value, 15);
	}

	/// <summary>
	/// 17 significant digits are enough for any double to round-trip through decimal text.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool TryParseNumberRoundTrip(ref double value)
	{
		return this.TryParseNumber(ref value, 17);
	}

	/// <summary>
	/// Plain decimal reader on the raw array: optional '+', blanks and at most one '-', digits with
	/// at most one decimal separator, and an optional exponent. Up to maxDigits significant digits
	/// go into a ulong with a separate power of ten, and the first dropped digit rounds. Success
	/// leaves the position after the last char used; failure leaves it unmoved.
	/// </summary>
	internal bool TryParseNumber(ref double value, int maxDigits)
	{
		int index = this.Position + 1;
		if (index > this.end)
		{
			return false;
		}
		char[] chars = this.buffer.GetChars();
		char c = chars[index];
		if (c == '+')
		{
			if (++index > this.end)
			{
				return false;
			}
			c = chars[index];
		}
		bool negative = false;
		char decimalSeparator = this.locale.DecimalSeparator();
		// Only blanks and one '-' may come before the first digit or separator, so - 5 reads as -5
		// while --5 or a letter fails.
		while (!WorkbookCulture.IsDigit(c) && c != decimalSeparator)
		{
			if (c == '-')
			{
				if (negative)
				{
					return false;
				}
				negative = true;
			}
			else if (!WorkbookCulture.IsBlank(c))
			{
				return false;
			}
			if (++index > this.end)
			{
				return false;
			}
			c = chars[index];
		}
		int exponent = 0;
		bool afterPoint = false;
		ulong mantissa = 0ul;
		bool sawZero = false;
		int digitCount = 0;
		while (true)
		{
			uint digit = c - 48u;
			// Leading zeros take the digit == 0 branch, setting sawZero and, after the point,
			// lowering exponent: 0.05 reaches the 5 with exponent -1 and ends as 5 with exponent
			// -2.
			if (digit <= 9u && (digitCount != 0 || digit != 0u))
			{
				if (digitCount == 0)
				{
					mantissa = digit;
					if (afterPoint)
					{
						exponent--;
					}
					digitCount = 1;
				}
				else if (digitCount < maxDigits)
				{
					mantissa = mantissa * 10ul + digit;
					if (afterPoint)
					{
						exponent--;
					}
					digitCount++;
				}
				else
				{
					// Beyond maxDigits, integer digits raise the exponent and fractional ones are
					// dropped; only the first dropped digit can round the mantissa up.
					if (!afterPoint)
					{
						exponent++;
					}
					if (digitCount == maxDigits && digit >= 5u)
					{
						mantissa++;
					}
					digitCount++;
				}
			}
			else if (digit == 0u)
			{
				sawZero = true;
				if (afterPoint)
				{
					exponent--;
				}
			}
			else if (c == decimalSeparator)
			{
				if (afterPoint)
				{
					return false;
				}
				afterPoint = true;
			}
			else
			{
				// Stopping with no digit at all, not even a zero, means no number.
				if (digitCount == 0 && !sawZero)
				{
					return false;
				}
				break;
			}
			if (++index > this.end)
			{
				c = '\0';
				break;
			}
			c = chars[index];
		}
		int saved = this.Position;
		// For an exponent the position is moved onto its first char after e and '+' so
		// TryReadInteger can read it, including a '-'; saved holds the entry position to undo that
		// move.
		if (TextCursor.IsExponentMarker(c))
		{
			if (++index > this.end || (chars[index] == '+' && ++index > this.end))
			{
				return false;
			}
			this.Position = index - 1;
			int exponentValue;
			if (!this.TryReadInteger(out exponentValue))
			{
				this.Position = saved;
				return false;
			}
			exponent += exponentValue;
		}
		else
		{
			this.Position = index - 1;
		}
		// Same range rules as ParseNumber: too large fails, below the smallest normal double
		// becomes 0.
		if (exponent != 0)
		{
			double scaled = BigDecimal<ulong>.ScaleToDouble(mantissa, exponent, false);
			if (scaled <= double.MaxValue)
			{
				if (scaled >= 2.2250738585072014e-308)
				{
					value = !negative ? scaled : -scaled;
				}
				else
				{
					value = 0d;
				}
			}
			else
			{
				this.Position = saved;
				return false;
			}
		}
		else
		{
			// A zero mantissa stays positive, so -0 reads as 0.
			value = !negative || mantissa == 0ul ? mantissa : -(double)mantissa;
		}
		return true;
	}

	/// <summary>
	/// Wraps TryParseSpecial for the two exact number types; any other TNumber throws
	/// NotSupportedException, but only once a special value was recognised.
	/// </summary>
	internal bool TryParseSpecialValue<TNumber, TDigit>(out TNumber value) where TNumber : struct, IComparable<TNumber> where TDigit : struct, IComparable<TDigit>
	{
		FloatClass status;
		if (this.TryParseSpecial(out status))
		{
			if (typeof(TNumber) == typeof(BigDecimal<TDigit>))
			{
				value = (TNumber)(object)new BigDecimal<TDigit>(status);
			}
			else if (typeof(TNumber) == typeof(DoubleDouble))
			{
				value = (TNumber)(object)new DoubleDouble(status);
			}
			else
			{
				throw new NotSupportedException();
			}
			return true;
		}
		value = default(TNumber);
		return false;
	}

	/// <summary>
	/// Exact-decimal reader for BigDecimal or DoubleDouble. Digits are gathered into 19-digit ulong
	/// chunks, since 19 decimal digits always fit in a ulong. Full chunks are folded into value.
	/// Text that starts with anything other than a digit, sign, blank or separator is tried as INF
	/// or NaN.
	/// </summary>
	internal bool TryParseExact<TNumber, TDigit>(out TNumber value, int maxDigits) where TNumber : struct, IComparable<TNumber> where TDigit : struct, IComparable<TDigit>
	{
		// Position p sits at array index p + 1, as in TryParseNumber.
		value = default(TNumber);
		ulong chunk = 0ul;
		int index = this.Position + 1;
		if (index > this.end)
		{
			return false;
		}
		char[] chars = this.buffer.GetChars();
		char c = chars[index];
		if (c == '+')
		{
			if (++index > this.end)
			{
				return false;
			}
			c = chars[index];
		}
		bool negative = false;
		char decimalSeparator = this.locale.DecimalSeparator();
		while (!WorkbookCulture.IsDigit(c) && c != decimalSeparator)
		{
			if (c == '-')
			{
				if (negative)
				{
					return false;
				}
				negative = true;
			}
			else if (!WorkbookCulture.IsBlank(c))
			{
				// TryParseSpecialValue re-reads from the unchanged entry position, so a sign
				// before INF is seen again there.
				return this.TryParseSpecialValue<TNumber, TDigit>(out value);
			}
			if (++index > this.end)
			{
				return false;
			}
			c = chars[index];
		}
		value = default(TNumber);
		int exponent = 0;
		bool afterPoint = false;
		int digitCount = 0;
		int chunkDigits = 0;
		bool rounding = false;
		// rounding turns on once digitCount passes maxDigits; roundPending lets only the first
		// digit after that round the chunk.
		bool roundPending = true;
		while (true)
		{
			uint digit = c - 48u;
			if (digit <= 9u)
			{
				// While rounding, integer digits still raise the exponent to keep the magnitude
				// right; fractional digits are dropped.
				if (rounding)
				{
					if (roundPending)
					{
						if (digit >= 5u)
						{
							chunk++;
						}
						roundPending = false;
					}
					if (!afterPoint)
					{
						exponent++;
					}
				}
				else if (digitCount != 0)
				{
					// A full 19-digit chunk is folded into value by Accumulate, inside
					// DebugCheck.Assert, before this digit starts a new chunk; sign and exponent
					// wait for the final call.
					if (chunkDigits < 19)
					{
						chunk = chunk * 10ul + digit;
					}
					else
					{
						DebugCheck.Assert(MathUtil.IsNumberClass(TextCursor.Accumulate<TNumber, TDigit>(ref value, chunk, digitCount, chunkDigits, false, 0)));
						chunk = digit;
						chunkDigits = 0;
					}
					if (afterPoint)
					{
						exponent--;
					}
					chunkDigits++;
					if (++digitCount > maxDigits)
					{
						rounding = true;
					}
				}
				else
				{
					// Leading zeros keep digitCount at 0 and only move the exponent after the
					// point.
					if (digit != 0u)
					{
						chunk = digit;
						digitCount = chunkDigits = 1;
					}
					if (afterPoint)
					{
						exponent--;
					}
				}
			}
			else if (c == decimalSeparator)
			{
				if (afterPoint)
				{
					return false;
				}
				afterPoint = true;
			}
			else
			{
				break;
			}
			if (++index > this.end)
			{
				c = '\0';
				break;
			}
			c = chars[index];
		}
		int saved = this.Position;
		if (TextCursor.IsExponentMarker(c))
		{
			if (++index > this.end || (chars[index] == '+' && ++index > this.end))
			{
				return false;
			}
			this.Position = index - 1;
			int exponentValue;
			if (!this.TryReadInteger(out exponentValue))
			{
				this.Position = saved;
				return false;
			}
			exponent += exponentValue;
		}
		else
		{
			this.Position = index - 1;
		}
		// The last, possibly short, chunk is folded with the sign and the collected exponent; a
		// result MathUtil.IsNumberClass refuses fails the read and restores the position.
		if (chunkDigits != 0)
		{
			if (!MathUtil.IsNumberClass(TextCursor.Accumulate<TNumber, TDigit>(ref value, chunk, digitCount, chunkDigits, negative, exponent)))
			{
				this.Position = saved;
				return false;
			}
		}
		else if (digitCount == 0)
		{
			// Only zeros were read, so value is the default zero.
			value = default(TNumber);
		}
		return true;
	}

	/// <summary>
	/// On the first chunk (digitCount == chunkDigits) the number is built fresh. Later chunks shift
	/// the running value by chunkDigits places and then add. Sign and exponent are applied only on
	/// the final call. Anything that is not BigDecimal&lt;TDigit&gt; is handled as DoubleDouble.
	/// </summary>
	private static FloatClass Accumulate<TNumber, TDigit>(ref TNumber value, ulong chunk, int digitCount, int chunkDigits, bool negative = false, int exponent = 0) where TNumber : struct where TDigit : struct, IComparable<TDigit>
	{
		if (typeof(TNumber) == typeof(BigDecimal<TDigit>))
		{
			BigDecimal<TDigit> big;
			// For 23 digits the first call builds a 19-digit chunk fresh, and the final call
			// shifts it by 4 places and adds the 4-digit chunk.
			if (digitCount == chunkDigits)
			{
				big = BigDecimal<TDigit>.FromUInt64(chunk);
			}
			else
			{
				big = (BigDecimal<TDigit>)(object)value;
				big.ShiftScale(chunkDigits);
				big.Add(chunk);
			}
			if (negative)
			{
				big.Negate();
			}
			if (exponent != 0)
			{
				big.ShiftScale(exponent);
			}
			value = (TNumber)(object)big;
			return big.GetStatus();
		}
		// Same steps for DoubleDouble, adding the chunk as a double.
		DoubleDouble number;
		if (digitCount == chunkDigits)
		{
			number = DoubleDouble.FromUInt64(chunk);
		}
		else
		{
			number = (DoubleDouble)(object)value;
			number.ScaleByPowerOfTen(chunkDigits);
			number.Add((double)chunk);
		}
		if (negative)
		{
			number.Negate();
		}
		if (exponent != 0)
		{
			number.ScaleByPowerOfTen(exponent);
		}
		value = (TNumber)(object)number;
		return number.GetClass();
	}

	/// <summary>
	/// Skips every char the locale calls whitespace but counts only ' ', so a tab is skipped
	/// without being counted.
	/// </summary>
	internal int SkipWhitespaceCountingSpaces()
	{
		int spaces = 0;
		WorkbookCulture culture = this.Locale;
		char c = this.Current;
		while (culture.IsWhitespace(c))
		{
			if (c == ' ')
			{
				spaces++;
			}
			this.Advance();
			c = this.Current;
		}
		return spaces;
	}

	/// <summary>
	/// Drops trailing ' ' chars only, never moving end below start.
	/// </summary>
	internal void TrimEnd()
	{
		while (this.start < this.end && this.buffer.CharAt(this.end - 1) == ' ')
		{
			this.end--;
		}
	}

	/// <summary>
	/// Only ' ' is skipped; the count lets ApplyMeridiem require a space before AM or PM.
	/// </summary>
	internal int SkipSpaces()
	{
		int count = 0;
		while (this.Current == ' ')
		{
			this.Advance();
			count++;
		}
		return count;
	}

	/// <summary>
	/// True when anything was consumed, spaces or a separator, so in 5 Mar the space alone counts.
	/// </summary>
	internal bool SkipDateDelimiter()
	{
		int saved = this.start;
		this.SkipSpaces();
		if (this.SkipDateSeparator())
		{
			this.SkipSpaces();
		}
		return this.start != saved;
	}

	/// <summary>
	/// Needs a time separator; spaces before it are given back when none follows.
	/// </summary>
	internal bool SkipTimeDelimiter()
	{
		int saved = this.start;
		this.SkipSpaces();
		if (this.SkipTimeSeparator())
		{
			this.SkipSpaces();
			return true;
		}
		this.Position = saved;
		return false;
	}

	/// <summary>
	/// Reads h, h:mm, h:mm:ss or h:mm:ss.fff with an optional AM or PM after a space, or an hour
	/// with AM or PM alone, as a fraction of a day. format gets a built-in index: 20 h:mm, 21 with
	/// seconds, 18 and 19 with AM/PM, 47 with a fraction, 46 when a part is out of its clock range.
	/// Failure restores the position.
	/// </summary>
	internal bool TryParseTime(out double time, ref int format)
	{
		int hours = 0;
		int hoursLength = 0;
		int minutes = 0;
		int minutesLength = 0;
		int seconds = 0;
		int secondsLength = 0;
		double fraction = 0d;
		int saved = this.start;
		int timeFormat = 20;
		if (this.TryReadNumber(out hours, ref hoursLength))
		{
			if (this.SkipTimeDelimiter())
			{
				if (this.TryReadNumber(out minutes, ref minutesLength))
				{
					int afterMinutes = this.start;
					if (this.SkipTimeDelimiter())
					{
						if (this.TryReadNumber(out seconds, ref secondsLength))
						{
							timeFormat = 21;
							// The fraction must parse as a bare number; any percent, currency or
							// other marking leaves fractionFormat nonzero and fails the time.
							if (this.Current == this.locale.DecimalSeparator())
							{
								int fractionFormat = 0;
								if (!this.TryParseFormattedNumber(ref fraction, ref fractionFormat, false, true) || fractionFormat != 0)
								{
									this.Position = saved;
									time = 0d;
									return false;
								}
								timeFormat = 47;
							}
						}
					}
					else
					{
						// Without seconds, the spaces skipped while looking for a separator are
						// given back before the AM/PM check.
						this.Position = afterMinutes;
					}
					bool meridiem;
					if (!this.ApplyMeridiem(ref hours, ref timeFormat, out meridiem))
					{
						this.Position = saved;
						time = 0d;
						return false;
					}
				}
				// Hours may have more than 2 digits only when at least 100, as in 100:00; minutes
				// and seconds allow 2.
				if ((hoursLength > 2 && hours < 100) || (minutesLength > 2 || secondsLength > 2))
				{
					this.Position = saved;
					time = 0d;
					return false;
				}
				bool overflow = false;
				// Hours over 23 or seconds over 59 switch to format 46 and still count; minutes
				// over 59 are allowed only with hour 0. So 25:30 gives (25*3600 + 30*60)/86400 =
				// 1.0625 and 0:90 gives 5400/86400 = 0.0625, both format 46, while 1:90 fails.
				if (hours < 0 || hours > 23)
				{
					overflow = true;
				}
				if (minutes < 0 || minutes > 59)
				{
					if (hours != 0)
					{
						this.Position = saved;
						time = 0d;
						return false;
					}
					overflow = true;
				}
				if (seconds < 0 || seconds > 59)
				{
					overflow = true;
				}
				if (overflow)
				{
					timeFormat = 46;
				}
				else if (fraction != 0d)
				{
					timeFormat = 47;
				}
				time = (hours * 60 * 60 + minutes * 60 + seconds + fraction) / 86400d;
				format = timeFormat;
				return true;
			}
			// A lone number counts only with AM or PM, both results being required: 7 PM gives
			// hours 19, time 19/24 and format 18.
			bool found;
			if (this.ApplyMeridiem(ref hours, ref timeFormat, out found) & found)
			{
				time = hours / 24d;
				format = timeFormat;
				return true;
			}
		}
		this.Position = saved;
		time = 0d;
		return false;
	}

	/// <summary>
	/// Needs at least one space, then A or P and an optional M. A marker with hours outside 1..12
	/// returns false; 12 AM becomes 0, PM adds 12 except to 12. With no marker it returns true with
	/// found false, the spaces already consumed. Formats 20 and 21 become their AM/PM forms 18 and
	/// 19.
	/// </summary>
	private bool ApplyMeridiem(ref int hours, ref int format, out bool found)
	{
		found = false;
		if (this.SkipSpaces() != 0)
		{
			if (this.SkipIgnoreCase('A'))
			{
				if (hours < 1 || hours > 12)
				{
					return false;
				}
				if (hours == 12)
				{
					hours = 0;
				}
				found = true;
			}
			else if (this.SkipIgnoreCase('P'))
			{
				if (hours < 1 || hours > 12)
				{
					return false;
				}
				if (hours != 12)
				{
					hours = hours + 12;
				}
				found = true;
			}
			if (found)
			{
				this.SkipIgnoreCase('M');
				if (format == 20)
				{
					format = 18;
				}
				else if (format == 21)
				{
					format = 19;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// ':' is always accepted, then the locale's time separator.
	/// </summary>
	internal bool SkipTimeSeparator()
	{
		return this.Skip(':') || this.Skip(this.locale.TimeSeparator());
	}

	/// <summary>
	/// Like TrySkipUpper, but the word must not run on into a name char: TRUE matches in TRUE) but
	/// not in TRUEX.
	/// </summary>
	internal bool TrySkipWord(string text)
	{
		int length = text.Length;
		if (length > this.end - this.start)
		{
			return false;
		}
		WorkbookCulture culture = this.locale;
		for (int i = 0; i < length; i++)
		{
			if (text[i] != culture.ToUpper(this[i]))
			{
				return false;
			}
		}
		if (length < this.end - this.start && WorkbookCulture.IsNameChar(this[length]))
		{
			return false;
		}
		this.Advance(length);
		return true;
	}

	/// <summary>
	/// Returns in name a cursor over the same buffer value from the old position to the new one. A
	/// name-start char is required, then name chars are taken; on failure name is empty and nothing
	/// moves.
	/// </summary>
	internal bool TryReadName(out TextCursor name)
	{
		char c = this.Current;
		name = new TextCursor(this.locale, this.buffer, this.start, this.start);
		if (!WorkbookCulture.IsNameStart(c))
		{
			return false;
		}
		do
		{
			this.Advance();
			c = this.Current;
		}
		while (WorkbookCulture.IsNameChar(c));
		name.End = this.start;
		return true;
	}

	/// <summary>
	/// Same as TryReadName except that any name char may start the run.
	/// </summary>
	internal bool TryReadNameChars(out TextCursor name)
	{
		char c = this.Current;
		name = new TextCursor(this.locale, this.buffer, this.start, this.start);
		if (!WorkbookCulture.IsNameChar(c))
		{
			return false;
		}
		do
		{
			this.Advance();
			c = this.Current;
		}
		while (WorkbookCulture.IsNameChar(c));
		name.End = this.start;
		return true;
	}

	/// <summary>
	/// Reads 'quoted' text, in which '' stands for one apostrophe, or falls back to an unquoted
	/// name as TryReadName does. The quoted name excludes the outer quotes; a missing closing quote
	/// returns false.
	/// </summary>
	internal bool TryReadQuotedName(out TextCursor name)
	{
		char c = this.Current;
		name = new TextCursor(this.locale, this.buffer, this.start, this.start);
		if (c == '\'')
		{
			this.Advance();
			name.start++;
			bool escaped = false;
			while (true)
			{
				// IndexOf finds the next quote relative to the position; a second quote right
				// after it is a doubled quote, and the scan continues past both.
				int quote = this.IndexOf('\'');
				if (quote < 0)
				{
					return false;
				}
				quote += this.Position;
				this.Position = quote + 1;
				name.End = quote;
				if (this.Current != '\'')
				{
					break;
				}
				escaped = true;
				this.Advance();
			}
			// Doubled quotes mean the text cannot be a plain range, so it is copied into
			// EscapedNameBuffer.SharedScratch and compacted in place: it''s becomes it's, and name
			// then covers positions 0..written of that buffer.
			if (escaped)
			{
				name.buffer = EscapedNameBuffer.SharedScratch;
				name.buffer.SetText(ref this.buffer, name.start, name.end - name.start);
				int length = name.End - name.Position;
				int written = 0;
				for (int i = 0; i < length; i++)
				{
					c = name.buffer.CharAt(i);
					name.buffer.SetChar(written++, c);
					if (c == '\'')
					{
						i++;
					}
				}
				name.Position = 0;
				name.End = written;
			}
			return true;
		}
		if (!WorkbookCulture.IsNameStart(c))
		{
			return false;
		}
		do
		{
			this.Advance();
			c = this.Current;
		}
		while (WorkbookCulture.IsNameChar(c));
		name.End = this.start;
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool MatchUpper(char c)
	{
		if (this.locale.ToUpper(this.Current) != c)
		{
			return false;
		}
		this.Advance();
		return true;
	}

	/// <summary>
	/// Skips locale whitespace and returns how many chars were skipped, which TryParseRange uses to
	/// give them back.
	/// </summary>
	internal int SkipWhitespace()
	{
		int saved = this.start;
		while (this.locale.IsWhitespace(this.Current))
		{
			this.Advance();
		}
		return this.start - saved;
	}

	/// <summary>
	/// Reads unsigned digits into a double, keeping 15 significant digits and scaling by 10 for
	/// each later one; it fails with the position restored if the value passes double.MaxValue. In
	/// 1/2 it reads 1 and stops at '/'.
	/// </summary>
	internal bool TryReadDigits(out double value)
	{
		int saved = this.start;
		value = 0d;
		char c = this.Current;
		int count = 0;
		if (WorkbookCulture.IsDigit(c))
		{
			value = c - '0';
			while (true)
			{
				count++;
				this.Advance();
				c = this.Current;
				if (!WorkbookCulture.IsDigit(c))
				{
					return true;
				}
				if (count < 15)
				{
					value = value * 10d + (c - '0');
				}
				else
				{
					value = value * 10d;
					if (!(value <= double.MaxValue))
					{
						break;
					}
				}
			}
			this.Position = saved;
			return false;
		}
		return false;
	}

	/// <summary>
	/// Passes both ranges to the locale comparer, adding 1 to each start to skip slot 0 of each
	/// char array.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int Compare(ref EscapedNameBuffer text, ref TextCursor cursor, WorkbookCulture locale)
	{
		return locale.Compare(text.GetChars(), 1, text.GetLength(), cursor.buffer.GetChars(), cursor.Position + 1, cursor.End - cursor.Position);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void CopyTo(ref EscapedNameBuffer target)
	{
		target.SetText(ref this.buffer, this.Position, this.End - this.Position);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void CopyTo(ref EscapedNameBuffer target, int offset, int length)
	{
		target.SetText(ref this.buffer, this.Position + offset, length);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Clone(out TextCursor copy)
	{
		copy = new TextCursor(this.locale, this.buffer, this.start, this.end);
	}

	/// <summary>
	/// offset is relative to Position; the new cursor uses the same buffer value.
	/// </summary>
	internal void Slice(out TextCursor part, int offset, int length)
	{
		offset += this.Position;
		part = new TextCursor(this.locale, this.buffer, offset, offset + length);
	}

	/// <summary>
	/// Scans from the position for close at depth 0, each open adding a level, and returns its
	/// offset from the position or -1. The opening char is expected to be behind the position
	/// already: for f(x)) the result is 4.
	/// </summary>
	internal int IndexOfClosing(char open, char close)
	{
		int depth = 0;
		for (int i = this.start; i < this.end; i++)
		{
			char c = this.buffer.CharAt(i);
			if (c == close)
			{
				if (depth == 0)
				{
					return i - this.start;
				}
				depth--;
			}
			else if (c == open)
			{
				depth++;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the offset from the position, or -1.
	/// </summary>
	internal int IndexOf(char c)
	{
		for (int i = this.start; i < this.end; i++)
		{
			if (this.buffer.CharAt(i) == c)
			{
				return i - this.start;
			}
		}
		return -1;
	}

	/// <summary>
	/// True when the rest of the text starts with a name-start char, cannot be read as a range in
	/// the reference style from settings with base 0,0, holds only name chars to its end, and is at
	/// most 255 chars long. The position is restored either way.
	/// </summary>
	internal bool LooksLikeName(꼖 settings)
	{
		int saved = this.start;
		bool result = false;
		GridRect range;
		if (WorkbookCulture.IsNameStart(this.Current) && !this.TryParseRange(0, 0, out range, settings.GetReferenceStyle(), false, false))
		{
			int index = this.start + 1;
			while (index < this.end && WorkbookCulture.IsNameChar(this.buffer.CharAt(index)))
			{
				index++;
			}
			if (index >= this.end && index - saved <= 255)
			{
				result = true;
			}
		}
		this.Position = saved;
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Advance()
	{
		this.start++;
	}

	/// <summary>
	/// Consumes spaces even when more text follows.
	/// </summary>
	internal bool IsAtEndAfterSpaces()
	{
		this.SkipSpaces();
		return this.start == this.end;
	}

	internal void Reset()
	{
		this.start = 0;
		this.end = 0;
	}

	/// <summary>
	/// The cast to ushort keeps only the low 16 bits of the sum.
	/// </summary>
	internal void Advance(int count)
	{
		this.start = (ushort)(this.start + count);
	}

	/// <summary>
	/// offset is a buffer position, not relative to Position as in Slice.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void SliceBuffer(out EscapedNameBuffer target, int offset, int length)
	{
		this.buffer.Slice(out target, offset, length);
	}

	/// <summary>
	/// offset is a buffer position, as in ToString.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal string Substring(int offset, int length)
	{
		return this.buffer.Substring(offset, length);
	}

	/// <summary>
	/// Reads one cell address. A1: optional $, column letters, optional $, row digits; R1C1: a row
	/// part then a column part resolved against baseRow and baseColumn. The cell must fit in
	/// 1048576 rows and 16384 columns and not run into a name char or '!'. $B$3 gives column 1 and
	/// row 2, both absolute.
	/// </summary>
	internal bool TryParseCell(int baseRow, int baseColumn, out CellAddress cell, ReferenceStyle style)
	{
		ushort saved = this.start;
		cell = default(CellAddress);
		int column;
		int row;
		bool columnRelative;
		bool rowRelative;
		if (style == ReferenceStyle.A1)
		{
			columnRelative = !this.SkipAbsoluteMarker();
			column = this.ReadColumnLetters();
			rowRelative = !this.SkipAbsoluteMarker();
			row = this.ReadRowNumber();
		}
		else
		{
			bool hasNumber;
			if (!this.TryParseR1C1Part(this.locale.RowPrefix, out row, out rowRelative, out hasNumber, baseRow) || !this.TryParseR1C1Part(this.locale.ColumnPrefix, out column, out columnRelative, out hasNumber, baseColumn))
			{
				this.start = saved;
				return false;
			}
		}
		// Rows and columns are zero-based here; a failed ReadColumnLetters or ReadRowNumber
		// returns -1 and fails this check.
		if (row >= 0 && row <= 1048575 && column >= 0 && column <= 16383 && !WorkbookCulture.IsNameChar(this.Current) && !this.IsAtSheetSeparator())
		{
			cell.SetColumnRelative(columnRelative);
			cell.SetRowRelative(rowRelative);
			cell.SetColumn(column);
			cell.SetRow(row);
			return true;
		}
		this.start = saved;
		return false;
	}

	/// <summary>
	/// A1 only and without moving: optional markers, valid letters and row, then no char.IsLetter
	/// char, which is not the name-char test, so A1_x still counts.
	/// </summary>
	internal bool IsCellReference()
	{
		bool result = false;
		ushort saved = this.start;
		this.SkipAbsoluteMarker();
		if (Validation.IsValidColumn(this.ReadColumnLetters()))
		{
			this.SkipAbsoluteMarker();
			if (Validation.IsValidRow(this.ReadRowNumber()) && !char.IsLetter(this.Current))
			{
				result = true;
			}
		}
		this.start = saved;
		return result;
	}

	/// <summary>
	/// Like the A1 branch of TryParseCell, but '!' is not checked and the markers are discarded;
	/// row and column change only on success.
	/// </summary>
	internal bool TryParseA1Cell(ref int row, ref int column)
	{
		ushort saved = this.start;
		this.SkipAbsoluteMarker();
		int parsedColumn = this.ReadColumnLetters();
		this.SkipAbsoluteMarker();
		int parsedRow = this.ReadRowNumber();
		if (parsedRow >= 0 && parsedRow <= 1048575 && parsedColumn >= 0 && parsedColumn <= 16383 && !WorkbookCulture.IsNameChar(this.Current))
		{
			row = parsedRow;
			column = parsedColumn;
			return true;
		}
		this.start = saved;
		return false;
	}

	/// <summary>
	/// Reads one to three letters as a zero-based column in bijective base 26 from
	/// ColumnLetterIndex values. A letter that char.IsLetter accepts right after the run fails
	/// without moving. With letter indexes 0 and 1, AB gives (1*26 + 1 + 1) - 1 = 27.
	/// </summary>
	private int ReadColumnLetters()
	{
		int index = this.start;
		if (index < this.end)
		{
			char[] chars = this.buffer.GetChars();
			// index + 1 skips the length slot of the char array.
			char c = chars[index + 1];
			int column = WorkbookCulture.ColumnLetterIndex(c);
			if (column >= 0)
			{
				column++;
				// c is cleared after each accepted letter so that reaching end counts as no letter
				// following.
				c = '\0';
				if (++index < this.end)
				{
					c = chars[index + 1];
					int letter = WorkbookCulture.ColumnLetterIndex(c);
					if (letter >= 0)
					{
						column = column * 26 + letter + 1;
						c = '\0';
						if (++index < this.end)
						{
							c = chars[index + 1];
							letter = WorkbookCulture.ColumnLetterIndex(c);
							if (letter >= 0)
							{
								column = column * 26 + letter + 1;
								c = '\0';
								if (++index < this.end)
								{
									c = chars[index + 1];
								}
							}
						}
					}
				}
				if (!char.IsLetter(c))
				{
					this.start = (ushort)index;
					return column - 1;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Reads one R1C1 part: the prefix matched in upper case, then [n] for an offset from
	/// baseIndex, digits for a one-based absolute index, or nothing for baseIndex itself. With
	/// baseIndex 5, R[2] gives 7 relative, R3 gives 2 absolute, a bare R gives 5 relative with
	/// hasNumber false. A missing prefix, unclosed bracket or following '!' fails.
	/// </summary>
	private bool TryParseR1C1Part(char prefix, out int index, out bool relative, out bool hasNumber, int baseIndex)
	{
		relative = true;
		index = baseIndex;
		hasNumber = false;
		if (!this.MatchUpper(prefix))
		{
			return false;
		}
		if (this.Current == '[' || WorkbookCulture.IsDigit(this.Current))
		{
			relative = this.Skip('[');
			if (!this.TryReadInteger(out index))
			{
				return false;
			}
			if (!relative)
			{
				index = index - 1;
			}
			else
			{
				index = index + baseIndex;
			}
			if (relative && !this.Skip(']'))
			{
				return false;
			}
			hasNumber = true;
		}
		return !this.IsAtSheetSeparator();
	}

	/// <summary>
	/// Turns a one-based row into a zero-based one, or -1 when there is no number or it is outside
	/// 1..1048576. An out-of-range number has still been consumed, so callers rely on their own
	/// reset.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private int ReadRowNumber()
	{
		int row;
		if (!this.TryReadInteger(out row) || row < 1 || row > 1048576)
		{
			row = 0;
		}
		return row - 1;
	}

	/// <summary>
	/// Tries the text as a locale number, with '\0' separators replaced by the locale's and handed
	/// on by ref, then as a date and/or time that must reach the end. Otherwise ValueError.Value is
	/// reported to context and value is still returned.
	/// </summary>
	internal double ParseValue(ref CalcEngine.CalcContext context, char decimalSeparator, char groupSeparator)
	{
		double value = 0d;
		if (this.TryParseLocaleNumber(ref context, ref value, ref decimalSeparator, ref groupSeparator))
		{
			return value;
		}
		int format = 0;
		if (this.TryParseLocaleDateTime(ref context, ref value, decimalSeparator, groupSeparator, ref format, context.IsDate1904, context.DateDayCount()))
		{
			if (this.Current == '\0' || this.IsAtEndAfterSpaces())
			{
				return value;
			}
		}
		context.ReportError(ValueError.Value);
		return value;
	}

	/// <summary>
	/// The locale readers' own whitespace set: space, tab, LF and CR.
	/// </summary>
	private bool IsSpaceChar(char c)
	{
		return c == ' ' || c == '\t' || c == '\n' || c == '\r';
	}

	private char SkipWhitespaceFrom(char c)
	{
		while (this.IsSpaceChar(c))
		{
			this.Advance();
			c = this.Current;
		}
		return c;
	}

	private char SkipWhitespaceChars()
	{
		char c = this.Current;
		while (this.IsSpaceChar(c))
		{
			this.Advance();
			c = this.Current;
		}
		return c;
	}

	/// <summary>
	/// Always moves at least one char, then past whitespace, returning the new current char; the
	/// locale readers use it so spaces may sit between any two chars, making 1 2 3 read as 123.
	/// </summary>
	private char AdvanceSkippingWhitespace()
	{
		char c;
		do
		{
			this.Advance();
			c = this.Current;
		}
		while (this.IsSpaceChar(c));
		return c;
	}

	/// <summary>
	/// Returning true means the text was handled: value holds the number, or an error was reported
	/// to context. False means no number, with the position restored. Whitespace may sit between
	/// any chars, group separators are skipped anywhere in the integer part without checking groups
	/// of three, and the text must be used up.
	/// </summary>
	private bool TryParseLocaleNumber(ref CalcEngine.CalcContext context, ref double value, ref char decimalSeparator, ref char groupSeparator)
	{
		value = 0d;
		int saved = this.start;
		TextCursor.NumberFlags sign = 0;
		TextCursor.NumberFlags kind = 0;
		bool hasDigits = false;
		int digits = 0;
		double mantissa = 0d;
		WorkbookCulture culture = this.locale;
		// When the decimal separator equals the locale's group separator, the locale's decimal
		// char is used for grouping instead, so the two swap roles.
		if (decimalSeparator == '\0')
		{
			decimalSeparator = culture.DecimalSeparator();
		}
		if (groupSeparator == '\0')
		{
			if (decimalSeparator == culture.GroupSeparator())
			{
				groupSeparator = culture.DecimalSeparator();
			}
			else
			{
				groupSeparator = culture.GroupSeparator();
			}
		}
		int exponent = 0;
		// Leading spaces, group separators and one % are skipped; text that is empty after them is
		// handled with value 0.
		char c = this.SkipWhitespaceFrom(this.Current);
		while (true)
		{
			if (c == '%' && kind == 0)
			{
				kind = TextCursor.NumberFlags.Percent;
				exponent -= 2;
			}
			else if (c != groupSeparator && !this.IsSpaceChar(c))
			{
				break;
			}
			c = this.AdvanceSkippingWhitespace();
		}
		if (this.AtEnd)
		{
			return true;
		}
		// Equal decimal and group separators cannot be told apart, so ValueError.Value is
		// reported.
		if (decimalSeparator == groupSeparator)
		{
			context.ReportError(ValueError.Value);
			return true;
		}
		while (true)
		{
			if (c >= '0' && c <= '9')
			{
				hasDigits = true;
				if (c != '0')
				{
					mantissa = (uint)(c - '0');
					digits = 1;
				}
				while (true)
				{
					c = this.AdvanceSkippingWhitespace();
					if (c >= '0' && c <= '9')
					{
						if (digits != 0)
						{
							if (digits < 15)
							{
								mantissa *= 10d;
							}
							else
							{
								exponent++;
							}
						}
						if (c != '0')
						{
							if (digits < 15)
							{
								mantissa += (uint)(c - '0');
							}
							else if (digits == 15 && c >= '5')
							{
								mantissa++;
							}
							digits++;
						}
						else if (digits != 0)
						{
							digits++;
						}
					}
					else if (c != groupSeparator)
					{
						break;
					}
				}
				break;
			}
			if (c == groupSeparator)
			{
				this.Advance();
			}
			else
			{
				if (c == decimalSeparator)
				{
					break;
				}
				if (c == '-' && sign == 0)
				{
					sign = TextCursor.NumberFlags.Negative;
					this.Advance();
				}
				else if (c == '(' && sign == 0)
				{
					sign = TextCursor.NumberFlags.Negative | TextCursor.NumberFlags.Parentheses;
					this.Advance();
				}
				else if (c == '+' && sign == 0)
				{
					sign = TextCursor.NumberFlags.Positive;
					this.Advance();
				}
				else if ((c == '$' || c == '€') && kind == 0)
				{
					kind = TextCursor.NumberFlags.Currency;
					this.Advance();
				}
				else if (c == '%' && kind == 0)
				{
					kind = TextCursor.NumberFlags.Percent;
					exponent = -2;
					this.Advance();
				}
				else if (this.TrySkipUpper(culture.CurrencySymbol()) && kind == 0)
				{
					kind = TextCursor.NumberFlags.Currency;
				}
				else if (this.IsSpaceChar(c))
				{
					this.Advance();
				}
				else
				{
					this.Position = saved;
					return false;
				}
			}
			c = this.Current;
		}
		if (c == decimalSeparator)
		{
			sign |= TextCursor.NumberFlags.DecimalPoint;
			while (true)
			{
				c = this.AdvanceSkippingWhitespace();
				if (c < '0' || c > '9')
				{
					break;
				}
				hasDigits = true;
				if (digits != 0)
				{
					if (digits < 15)
					{
						mantissa *= 10d;
					}
					else
					{
						exponent++;
					}
				}
				exponent--;
				if (c != '0')
				{
					if (digits < 15)
					{
						mantissa += (uint)(c - '0');
					}
					else if (digits == 15 && c >= '5')
					{
						mantissa++;
					}
					digits++;
				}
				else if (digits != 0)
				{
					digits++;
				}
			}
		}
		if (!hasDigits)
		{
			this.Position = saved;
			return false;
		}
		// A second decimal separator, as in 1.2.3, is reported as ValueError.Value.
		if (c == decimalSeparator)
		{
			context.ReportError(ValueError.Value);
			return true;
		}
		// The exponent is read by hand so whitespace may sit inside it: 1 e - 2 gives -2. A
		// decimal separator there is reported; a missing digit or int overflow means no number.
		if (TextCursor.IsExponentMarker(c))
		{
			kind |= TextCursor.NumberFlags.Exponent;
			c = this.AdvanceSkippingWhitespace();
			if (c == decimalSeparator)
			{
				context.ReportError(ValueError.Value);
				return true;
			}
			bool negativeExponent = false;
			if (c == '+')
			{
				c = this.AdvanceSkippingWhitespace();
			}
			else if (c == '-')
			{
				negativeExponent = true;
				c = this.AdvanceSkippingWhitespace();
			}
			int exponentValue = 0;
			if (WorkbookCulture.IsDigit(c))
			{
				do
				{
					exponentValue = exponentValue * 10 + (c - '0');
					if (exponentValue < 0)
					{
						this.Position = saved;
						return false;
					}
					c = this.AdvanceSkippingWhitespace();
					if (c == decimalSeparator)
					{
						context.ReportError(ValueError.Value);
						return true;
					}
				}
				while (WorkbookCulture.IsDigit(c));
			}
			else
			{
				this.Position = saved;
				return false;
			}
			exponent += negativeExponent ? -exponentValue : exponentValue;
		}
		// Suffix: ')' closing '(', % unless a currency was seen, one currency symbol whose first
		// char is not '$', spaces, and group separators only when no decimal point was read.
		while (true)
		{
			if (c == ')' && (sign & TextCursor.NumberFlags.Parentheses) != 0)
			{
				sign &= ~TextCursor.NumberFlags.Parentheses;
				this.Advance();
			}
			else if (c == '%' && (kind & TextCursor.NumberFlags.Currency) == 0)
			{
				exponent -= 2;
				kind |= TextCursor.NumberFlags.Percent;
				this.Advance();
			}
			else if (this.TrySkipUpper(culture.CurrencySymbol()) || this.Skip('$') || this.Skip('€'))
			{
				if ((kind & (TextCursor.NumberFlags.Currency | TextCursor.NumberFlags.Percent)) != 0 || c == '$')
				{
					this.Position = saved;
					return false;
				}
				kind |= TextCursor.NumberFlags.Currency;
			}
			else
			{
				if ((c != groupSeparator || (sign & TextCursor.NumberFlags.DecimalPoint) != 0) && !this.IsSpaceChar(c))
				{
					break;
				}
				this.Advance();
			}
			c = this.Current;
		}
		// Anything left over, or an unclosed '(', means no number.
		if ((sign & TextCursor.NumberFlags.Parentheses) != 0 || c != '\0')
		{
			this.Position = saved;
			return false;
		}
		// A result above double.MaxValue is reported as an error rather than refused.
		if (exponent != 0)
		{
			value = BigDecimal<ulong>.ScaleToDouble((ulong)mantissa, exponent, false);
			if (value <= double.MaxValue)
			{
				if (value >= 2.2250738585072014e-308)
				{
					if ((sign & TextCursor.NumberFlags.Negative) != 0)
					{
						value = -value;
					}
				}
				else
				{
					value = 0d;
				}
			}
			else
			{
				context.ReportError(ValueError.Value);
				return true;
			}
		}
		else if ((sign & TextCursor.NumberFlags.Negative) != 0 && mantissa != 0d)
		{
			value = -mantissa;
		}
		else
		{
			value = mantissa;
		}
		return true;
	}

	/// <summary>
	/// Skips both the given char and whitespace; the locale date reader passes the group separator
	/// so such separators around date parts are ignored.
	/// </summary>
	private void SkipChars(char skip)
	{
		char c = this.Current;
		while (c == skip || this.IsSpaceChar(c))
		{
			this.Advance();
			c = this.Current;
		}
	}

	/// <summary>
	/// Follows TryParseDate but reads parts through TryReadLocaleNumber, ignoring whitespace and
	/// group separators around them. The default year comes from context.DateDayCount(), a day
	/// joined straight to the month name does not block the month-and-year reading, and a separator
	/// after the month name must be followed by a digit when a day was already read.
	/// </summary>
	private bool TryParseLocaleDate(ref CalcEngine.CalcContext context, out int serial, char decimalSeparator, char groupSeparator, ref int format, bool date1904, int defaultYear = -1)
	{
		serial = 0;
		int first = 0;
		int second = 0;
		int third = 0;
		int firstLength = 0;
		int secondLength = 0;
		int thirdLength = 0;
		int count = 0;
		int saved = this.start;
		char c = this.SkipWhitespaceFrom(this.Current);
		while (c == groupSeparator)
		{
			c = this.AdvanceSkippingWhitespace();
		}
		bool numeric = true;
		while (true)
		{
			bool parsed;
			switch (count)
			{
			case 0:
				parsed = this.TryReadLocaleNumber(out first, decimalSeparator, groupSeparator, ref firstLength);
				break;
			case 1:
				parsed = this.TryReadLocaleNumber(out second, decimalSeparator, groupSeparator, ref secondLength);
				break;
			default:
				parsed = this.TryReadLocaleNumber(out third, decimalSeparator, groupSeparator, ref thirdLength);
				break;
			}
			if (!parsed)
			{
				numeric = false;
				break;
			}
			count++;
			c = this.SkipWhitespaceFrom(this.Current);
			while (c == groupSeparator)
			{
				c = this.AdvanceSkippingWhitespace();
			}
			if (!this.SkipDateSeparator())
			{
				break;
			}
			c = this.SkipWhitespaceFrom(this.Current);
			while (c == groupSeparator)
			{
				c = this.AdvanceSkippingWhitespace();
			}
			if (!WorkbookCulture.IsDigit(c))
			{
				break;
			}
			if (count == 3)
			{
				this.Position = saved;
				return false;
			}
		}
		if (numeric && count == 3)
		{
			int result;
			if (first < 1900 || first > 9999 || (result = TextCursor.ToDateSerial(first, second, third, firstLength, secondLength, thirdLength, date1904)) < 0)
			{
				this.locale.ReorderDateParts(ref first, ref second, ref third, ref firstLength, ref secondLength, ref thirdLength);
				result = TextCursor.ToDateSerial(third, first, second, thirdLength, firstLength, secondLength, date1904);
			}
			if (result >= 0)
			{
				serial = result;
				format = 14;
				return true;
			}
			this.Position = saved;
			return false;
		}
		if (numeric && count == 2)
		{
			if (defaultYear < 0)
			{
				defaultYear = context.DateDayCount();
			}
			int resultFormat = 16;
			int result = TextCursor.ToDateSerial(defaultYear, first, second, 4, firstLength, secondLength, date1904);
			if (result < 0)
			{
				result = TextCursor.ToDateSerial(second, first, 1, secondLength, firstLength, 1, date1904);
				resultFormat = 17;
			}
			if (result >= 0)
			{
				serial = result;
				format = resultFormat;
				return true;
			}
			this.Position = saved;
			return false;
		}
		this.Position = saved;
		first = second = -1;
		int month = -1;
		this.SkipChars(groupSeparator);
		if (WorkbookCulture.IsDigit(this.Current))
		{
			if (!this.TryReadLocaleNumber(out first, decimalSeparator, groupSeparator, ref firstLength))
			{
				this.Position = saved;
				return false;
			}
			this.SkipWhitespaceChars();
			this.SkipDateSeparator();
		}
		this.SkipChars(groupSeparator);
		if (this.TryParseMonthName(out month, groupSeparator))
		{
			this.SkipChars(groupSeparator);
			if (this.SkipDateSeparator())
			{
				this.SkipChars(groupSeparator);
				if (!WorkbookCulture.IsDigit(this.Current) && first != -1)
				{
					this.Position = saved;
					return false;
				}
				if (WorkbookCulture.IsDigit(this.Current))
				{
					if (first == -1)
					{
						if (!this.TryReadLocaleNumber(out first, decimalSeparator, groupSeparator, ref firstLength))
						{
							this.Position = saved;
							return false;
						}
						this.SkipChars(groupSeparator);
						if (this.SkipDateSeparator())
						{
							this.SkipChars(groupSeparator);
							if (!WorkbookCulture.IsDigit(this.Current) || !this.TryReadLocaleNumber(out second, decimalSeparator, groupSeparator, ref secondLength))
							{
								this.Position = saved;
								return false;
							}
						}
						else if (this.Skip(this.locale.ListSeparator()))
						{
							if (!this.IsSpaceChar(this.Current))
							{
								this.Position = saved;
								return false;
							}
							this.SkipWhitespaceChars();
							if (!WorkbookCulture.IsDigit(this.Current) || !this.TryReadLocaleNumber(out second, decimalSeparator, groupSeparator, ref secondLength))
							{
								this.Position = saved;
								return false;
							}
						}
					}
					else if (!this.TryReadLocaleNumber(out second, decimalSeparator, groupSeparator, ref secondLength))
					{
						this.Position = saved;
						return false;
					}
				}
			}
			if (second == -1)
			{
				if (defaultYear < 0)
				{
					defaultYear = context.DateDayCount();
				}
				int result = TextCursor.ToDateSerial(defaultYear, month, first, 4, 2, firstLength, date1904);
				if (result >= 0)
				{
					serial = result;
					format = 16;
					this.SkipChars(groupSeparator);
					return true;
				}
				result = TextCursor.ToDateSerial(first, month, 1, firstLength, 2, 1, date1904);
				if (result >= 0)
				{
					serial = result;
					format = 17;
					this.SkipChars(groupSeparator);
					return true;
				}
			}
			else
			{
				int result = TextCursor.ToDateSerial(second, month, first, secondLength, 2, firstLength, date1904);
				if (result >= 0)
				{
					serial = result;
					format = 15;
					this.SkipChars(groupSeparator);
					return true;
				}
			}
		}
		this.Position = saved;
		return false;
	}

	/// <summary>
	/// Same order as TryParseDateTime with the locale readers, but trailing text is left to the
	/// caller and on failure only the position is put back.
	/// </summary>
	private bool TryParseLocaleDateTime(ref CalcEngine.CalcContext context, ref double value, char decimalSeparator, char groupSeparator, ref int format, bool date1904, int defaultYear = -1)
	{
		int saved = this.start;
		int serial = 0;
		double time;
		if (this.TryParseLocaleDate(ref context, out serial, decimalSeparator, groupSeparator, ref format, date1904, defaultYear))
		{
			if (this.TryParseLocaleTime(out time, decimalSeparator, groupSeparator, ref format))
			{
				time += serial;
				if (DateSerial.IsValid(time, date1904))
				{
					value = time;
					format = 22;
					return true;
				}
			}
			else
			{
				value = serial;
				return true;
			}
		}
		else if (this.TryParseLocaleTime(out time, decimalSeparator, groupSeparator, ref format))
		{
			if (this.TryParseLocaleDate(ref context, out serial, decimalSeparator, groupSeparator, ref format, date1904, defaultYear))
			{
				time += serial;
				if (DateSerial.IsValid(time, date1904))
				{
					value = time;
					format = 22;
					return true;
				}
			}
			else
			{
				value = time;
				return true;
			}
		}
		this.Position = saved;
		return false;
	}

	/// <summary>
	/// Up to 2 digits always, 3 or 4 only for values of 100 or more: 0100 with value 100 passes,
	/// 012 with value 12 fails.
	/// </summary>
	private bool IsValidPartLength(int length, int value)
	{
		return length <= 2 || (length <= 4 && !(value < 100));
	}

	/// <summary>
	/// Locale form of TryParseTime with whitespace and group separators allowed and seconds capped
	/// at 2 digits. It also takes minutes:seconds with a decimal fraction, returning seconds as a
	/// fraction of a day without setting format: 1:30.5 gives (60 + 30 + 0.5)/86400.
	/// </summary>
	private bool TryParseLocaleTime(out double time, char decimalSeparator, char groupSeparator, ref int format)
	{
		int hours = 0;
		int hoursLength = 0;
		int minutes = 0;
		int minutesLength = 0;
		int seconds = 0;
		int secondsLength = 0;
		double fraction = 0d;
		int saved = this.start;
		int timeFormat = 20;
		if (this.TryReadLocaleNumber(out hours, decimalSeparator, groupSeparator, ref hoursLength))
		{
			this.SkipWhitespaceChars();
			if (this.SkipTimeSeparator())
			{
				if (this.TryReadLocaleNumber(out minutes, decimalSeparator, groupSeparator, ref minutesLength))
				{
					char c = this.SkipWhitespaceChars();
					int afterMinutes = this.start;
					if (c == decimalSeparator)
					{
						int fractionDigits = 0;
						int fractionValue = 0;
						while (true)
						{
							c = this.AdvanceSkippingWhitespace();
							if (c >= '0' && c <= '9')
							{
								fractionDigits++;
								fractionValue = fractionValue * 10 + (c - '0');
							}
							else if (c != groupSeparator)
							{
								break;
							}
						}
						if (fractionDigits > 0)
						{
							// A time separator after the fraction is consumed if present.
							this.SkipTimeSeparator();
							if (hours < 0 || minutes < 0 || minutes > 59 || fractionValue < 0)
							{
								this.Position = saved;
								time = 0d;
								return false;
							}
							time = (hours * 60 + minutes + fractionValue * Math.Pow(10d, (double)(-fractionDigits))) / 86400d;
							return true;
						}
					}
					else if (this.SkipTimeSeparator())
					{
						if (this.TryReadLocaleNumber(out seconds, decimalSeparator, groupSeparator, 2, ref secondsLength))
						{
							this.SkipWhitespaceChars();
							this.SkipTimeSeparator();
							c = this.SkipWhitespaceChars();
							timeFormat = 21;
							if (c == this.locale.DecimalSeparator())
							{
								int fractionFormat = 0;
								// A fraction that does not parse as a bare number only has its
								// decimal separator stepped over, and the time stays valid.
								if (!this.TryParseFormattedNumber(ref fraction, ref fractionFormat, false, true) || fractionFormat != 0)
								{
									this.Advance();
								}
								else
								{
									timeFormat = 47;
								}
							}
						}
					}
					else
					{
						this.Position = afterMinutes;
					}
					bool meridiem;
					if (!this.ApplyMeridiem(ref hours, ref timeFormat, out meridiem))
					{
						this.Position = saved;
						time = 0d;
						return false;
					}
				}
				if (!this.IsValidPartLength(hoursLength, hours) || !this.IsValidPartLength(minutesLength, minutes) || !this.IsValidPartLength(secondsLength, seconds))
				{
					this.Position = saved;
					time = 0d;
					return false;
				}
				bool overflow = false;
				if (hours < 0 || hours > 23)
				{
					overflow = true;
				}
				// Unlike TryParseTime, minutes over 59 fail only when hours are 24 or more.
				if (minutes < 0 || minutes > 59)
				{
					if (hours >= 24)
					{
						this.Position = saved;
						time = 0d;
						return false;
					}
					overflow = true;
				}
				if (seconds < 0 || seconds > 59)
				{
					overflow = true;
				}
				if (overflow)
				{
					timeFormat = 46;
				}
				else if (fraction != 0d)
				{
					timeFormat = 47;
				}
				time = (hours * 60 * 60 + minutes * 60 + seconds + fraction) / 86400d;
				format = timeFormat;
				return true;
			}
			bool found;
			if (this.ApplyMeridiem(ref hours, ref timeFormat, out found) & found)
			{
				time = hours / 24d;
				format = timeFormat;
				return true;
			}
		}
		this.Position = saved;
		time = 0d;
		return false;
	}

	/// <summary>
	/// Reads an integer that may contain whitespace and group separators and sets length to its
	/// digit count: 1 234 gives 1234 with length 4. The count looks back with negative indexer
	/// offsets from the new position.
	/// </summary>
	private bool TryReadLocaleNumber(out int value, char decimalSeparator, char groupSeparator, ref int length)
	{
		this.SkipChars(groupSeparator);
		if (WorkbookCulture.IsDigit(this.Current))
		{
			int begin = this.start;
			if (this.TryReadLocaleInteger(out value, decimalSeparator, groupSeparator, 1000000))
			{
				length = 0;
				for (; begin < this.start; begin++)
				{
					if (WorkbookCulture.IsDigit(this[begin - this.start]))
					{
						length = length + 1;
					}
				}
				return true;
			}
		}
		value = 0;
		return false;
	}

	/// <summary>
	/// Same with a cap of maxDigits digits; the seconds reader passes 2, so 1234 stops after 12.
	/// </summary>
	private bool TryReadLocaleNumber(out int value, char decimalSeparator, char groupSeparator, int maxDigits, ref int length)
	{
		this.SkipChars(groupSeparator);
		if (WorkbookCulture.IsDigit(this.Current))
		{
			int begin = this.start;
			if (this.TryReadLocaleInteger(out value, decimalSeparator, groupSeparator, maxDigits))
			{
				length = 0;
				for (; begin < this.start; begin++)
				{
					if (WorkbookCulture.IsDigit(this[begin - this.start]))
					{
						length = length + 1;
					}
				}
				return true;
			}
		}
		value = 0;
		return false;
	}

	/// <summary>
	/// Like TryReadInteger on the raw array, but whitespace and group separators between digits are
	/// skipped and at most maxDigits digits are taken, digitCount starting at 1 for the first.
	/// Spaces or separators after the last digit are consumed too.
	/// </summary>
	private bool TryReadLocaleInteger(out int result, char decimalSeparator, char groupSeparator, int maxDigits)
	{
		int digitCount = 1;
		int index = this.start + 1;
		if (index <= this.end)
		{
			bool negative = false;
			char[] chars = this.buffer.GetChars();
			int value = chars[index] - '0';
			if (value == '-' - '0')
			{
				if (++index > this.end)
				{
					result = 0;
					return false;
				}
				negative = true;
				value = chars[index] - '0';
			}
			if (value >= 0 && value <= 9)
			{
				while (++index <= this.end)
				{
					char c = chars[index];
					if (!this.IsSpaceChar(c) && c != groupSeparator)
					{
						int digit = c - '0';
						if (digit < 0 || digit > 9 || digitCount++ >= maxDigits)
						{
							break;
						}
						value = value * 10 + digit;
						if (value < 0)
						{
							result = 0;
							return false;
						}
					}
				}
				this.start = (ushort)(index - 1);
				if (!negative)
				{
					result = value;
					return true;
				}
				result = -value;
				return true;
			}
		}
		result = 0;
		return false;
	}

	/// <summary>
	/// Passes groupSeparator to the locale's month matcher.
	/// </summary>
	private bool TryParseMonthName(out int month, char groupSeparator)
	{
		bool abbreviated;
		return this.locale.TryParseMonth(ref this, out month, out abbreviated, groupSeparator);
	}

	/// <summary>
	/// Matches text case-insensitively while stepping over spaces and group separators in the
	/// input, then consumes all of it including them, so J A N matches JAN.
	/// </summary>
	internal bool TrySkipIgnoringSeparators(string text, char groupSeparator)
	{
		int length = text.Length;
		if (length > this.end - this.start)
		{
			return false;
		}
		WorkbookCulture culture = this.Locale;
		int offset = 0;
		for (int i = 0; i < length; i++)
		{
			if (this.IsSpaceChar(this[offset]) || this[offset] == groupSeparator)
			{
				i--;
			}
			else if (culture.ToUpper(text[i]) != culture.ToUpper(this[offset]))
			{
				return false;
			}
			offset++;
		}
		this.Advance(offset);
		return true;
	}

	/// <summary>
	/// Flags returned by ParseNumber. FormatMask covers the five bits that choose a number format,
	/// Sign combines Negative and Positive, and Invalid is a separate high bit returned alone on
	/// failure.
	/// </summary>
	[Flags]
	internal enum NumberFlags
	{
		Currency = 1,
		Percent = 2,
		Exponent = 4,
		Fraction = 8,
		LargeFraction = 16,
		FormatMask = 31,
		DecimalPoint = 32,
		Thousands = 64,
		Negative = 128,
		Positive = 256,
		Parentheses = 512,
		Sign = 384,
		Invalid = 1073741824
	}
}
