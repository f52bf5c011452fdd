/*
 * A struct cursor over a sg_잗 text buffer that parses spreadsheet input: cell and range references
 * in A1 and R1C1 style, numbers with sign, currency, percent, grouping, fractions and exponents,
 * dates and times as serial day values, error and boolean literals, comparison operators, quoted
 * and bare names. Its state is a [position, end) window into the buffer plus a read-only sg_웜
 * locale that supplies separators, markers and char mapping. Parsers consume input by moving
 * position forward, and most restore position to where they began when they fail. A second set of
 * loose parsers (ParseLooseNumber, ParseLooseDate, ParseLooseTime) allows whitespace and group
 * separators between digits and reports errors through an sg_쓌.rs state. Copies made by the
 * constructors or by 븹(out copy) get the same buffer field value with their own position and end.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using SpreadsheetGear;

internal struct sg_잢 {
	[Flags]
	internal enum ui : int {
		/// <summary>
		/// Set by a leading or trailing '$', '€' or the locale's 뺧() string.
		/// </summary>
		븹 = 1,
		/// <summary>
		/// Set by '%', which also lowers the decimal exponent by 2.
		/// </summary>
		비 = 2,
		/// <summary>
		/// Set when an 'e' or 'E' exponent follows the digits.
		/// </summary>
		빏 = 4,
		/// <summary>
		/// Set by a fraction whose denominator is below 10.
		/// </summary>
		빚 = 8,
		/// <summary>
		/// Set by a fraction whose denominator is 10 or more.
		/// </summary>
		빥 = 0x10,
		빰 = 0x1F,
		/// <summary>
		/// Set when a decimal separator is seen; it is kept with the sign flags.
		/// </summary>
		빻 = 0x20,
		/// <summary>
		/// Set when a group separator inside the integer part passes the three-digit check.
		/// </summary>
		뺆 = 0x40,
		/// <summary>
		/// Marks a negative value, from '-' or '('.
		/// </summary>
		뺑 = 0x80,
		뺜 = 0x100,
		/// <summary>
		/// Marks an open '(' that a later ')' must clear, or the parse fails.
		/// </summary>
		뺧 = 0x200,
		뺲 = 0x180,
		/// <summary>
		/// Failure value; never combined with the other flags by the scanner.
		/// </summary>
		뺽 = 0x40000000
	}

	/// <summary>
	/// Gives separators, markers and char mapping; copied into every sub-cursor this struct
	/// creates.
	/// </summary>
	private readonly sg_웜 locale;

	/// <summary>
	/// Holds the text. The char array from its 뼫() is laid out as the XML reader at 89 fills it:
	/// element 0 holds the length and the text starts at element 1, so the raw-array parsers read
	/// cursor offset p at array index p + 1.
	/// </summary>
	private sg_잗 buffer;

	/// <summary>
	/// Exclusive end of the window; stored through (ushort) casts, so windows and offsets must stay
	/// within 0..65535.
	/// </summary>
	private ushort end;

	/// <summary>
	/// Index of the current char; every parser consumes input by moving it and rolls back by
	/// resetting it.
	/// </summary>
	private ushort position;

	public override string ToString() {
		// Returns only the unread part of the window, from position up to end.
		return buffer.븹(position, end - position);
	}

	internal int 뽭() {
		return buffer.빥(position, end - position);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal int 뽢() {
		return buffer.빚(position, end - position);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool 뺑(char c) {
		// Unsigned subtraction tests 'A'..'Z' and 'a'..'z' with one compare each, and the
		// non-short-circuit | avoids a branch.
		return ((uint)(c - 65) <= 25u) | ((uint)(c - 97) <= 25u);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool 븹(char first, char second, bool enabled) {
		if (enabled) {
			if (뺑(first)) {
				return 뺑(second);
			}
			return sg_웜.뺽(first);
		}
		return false;
	}

	/// <summary>
	/// Starts from an empty window and asks the buffer taken from sg_잗.dzn to hold capacity chars.
	/// </summary>
	internal sg_잢(sg_웜 locale, int capacity) {
		this.locale = locale;
		buffer = sg_잗.dzn;
		position = 0;
		end = 0;
		buffer.뺆(capacity);
	}

	internal sg_잢(sg_웜 locale, string text) {
		this.locale = locale;
		buffer = new sg_잗(text);
		position = 0;
		// The window covers the whole string, so the (ushort) cast needs it to be at most 65535
		// chars long.
		end = (ushort)text.Length;
	}

	/// <summary>
	/// Case-sensitive prefix test that consumes nothing; a window shorter than text returns false
	/// before any compare.
	/// </summary>
	internal bool 빰(string text) {
		if (뼠() >= text.Length) {
			for (int i = 0; i < text.Length; i++) {
				if (this[i] != text[i]) {
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads the current XML node value into the buffer in chunks, keeping the running length in
	/// element 0, and then resets the window to cover it.
	/// </summary>
	internal void 븹(XmlReader reader, bool normalize) {
		buffer.뻴();
		char[] chars = buffer.뼫();
		// Chars are read from index 1 on, because index 0 is kept for the length.
		int count = 1;
		while (true) {
			count += reader.ReadValueChunk(chars, count, chars.Length - count);
			// Element 0 is rewritten after each chunk, so the array always carries its current
			// length.
			chars[0] = (char)(count - 1);
			// A read that leaves more than two free slots is taken as the end of the value;
			// otherwise the array grows and reading continues.
			if (chars.Length - count <= 2) {
				// Once the array has reached 65535 slots the value can no longer fit in the ushort
				// window, so an exception is thrown.
				if (chars.Length >= ushort.MaxValue) {
					throw new Exception("XML Value too large to read.");
				}
				// Grows by half, capped at 65535; for example 1000 slots become 1500, and 50000
				// become 65535 instead of 75000.
				buffer.비(Math.Min(chars.Length * 3 / 2, 65535));
				// The array is fetched again after growing, since 비 may have replaced it.
				chars = buffer.뼫();
				continue;
			}
			break;
		}
		position = 0;
		// count includes the length slot, so 4 chars read give count 5 and end 4.
		end = (ushort)(count - 1);
		// With normalize set the buffer's 뼶() runs first; either branch can change the length, so
		// end is taken again from 뻿().
		if (normalize) {
			buffer.뼶();
			end = (ushort)buffer.뻿();
		} else if (buffer.뽌()) {
			buffer.븹();
			end = (ushort)buffer.뻿();
		}
	}

	internal void 빥(string text) {
		// Replaces the text and moves the window to cover all of it, from 0.
		buffer.빥(text);
		end = (ushort)text.Length;
		position = 0;
	}

	internal void 븹(string text, int offset, int length) {
		// Only length chars of text are taken, so the window runs from 0 to length.
		buffer.븹(text, offset, length);
		position = 0;
		end = (ushort)length;
	}

	internal void 븹(sg_잗 text) {
		// Copies text into this cursor's buffer and takes the window length from text.뻿().
		buffer.비(text);
		end = (ushort)text.뻿();
		position = 0;
	}

	internal sg_잢(sg_웜 locale, sg_잗 text) {
		this.locale = locale;
		// Keeps the given sg_잗 as its buffer; the window covers its full length from 0.
		buffer = text;
		end = (ushort)text.뻿();
		position = 0;
	}

	/// <summary>
	/// Window over an existing buffer; callers must keep startIndex at most endIndex.
	/// </summary>
	internal sg_잢(sg_웜 locale, sg_잗 text, int startIndex, int endIndex) {
		this.locale = locale;
		buffer = text;
		position = (ushort)startIndex;
		end = (ushort)endIndex;
	}

	/// <summary>
	/// Sub-cursor sharing the source's locale and buffer with a new window, passed by ref so the
	/// struct is not copied.
	/// </summary>
	internal sg_잢(ref sg_잢 source, int startIndex, int endIndex) {
		locale = source.locale;
		buffer = source.buffer;
		position = (ushort)startIndex;
		end = (ushort)endIndex;
	}

	/// <summary>
	/// Offset is relative to position; reads at or past end give '\0', which the parsers treat as
	/// the end of input. A negative offset reads chars before position.
	/// </summary>
	internal char this[int offset] {
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get {
			if (position + offset >= end) {
				return '\0';
			}
			return buffer[position + offset];
		}
	}

	internal sg_웜 뽗() {
		return locale;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 뽌() {
		// True once every char of the window has been consumed.
		return position == end;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal char 뽁() {
		// Returns '\0' at the end of the window, so the scanning loops stop there without a
		// separate length test.
		if (position >= end) {
			return '\0';
		}
		return buffer[position];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal int 뼶() {
		return end;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void 빏(int value) {
		end = (ushort)value;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal int 뼫() {
		return position;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void 비(int value) {
		position = (ushort)value;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal int 뼠() {
		// Count of unread chars.
		return end - position;
	}

	internal void 븹(sg_잢 other) {
		// Takes only the other cursor's end; position and buffer stay as they are.
		end = other.end;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void 빏(ref sg_잗 target) {
		// Passes the unread part, from position for end - position chars, to target.빏 together
		// with this buffer.
		target.빏(ref buffer, 뼫(), 뼶() - 뼫());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 뺆(char expected) {
		if (뽁() != expected) {
			return false;
		}
		뺆();
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 빻(char expected) {
		// Compares the locale's 비 mapping of the current char with expected, so expected must be
		// given in mapped form.
		if (locale.비(뽁()) != expected) {
			return false;
		}
		뺆();
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 뼕() {
		// A reference directly followed by '!' is rejected by the reference parsers.
		return 뽁() == '!';
	}

	/// <summary>
	/// Parses a range reference and sets range.cbm and range.cbn to its two corners. It first tries
	/// cell[:cell]; if no cell parses it tries whole rows or whole columns. restrictToOrigin allows
	/// rows only when baseColumn is 0 and columns only when baseRow is 0. On failure position goes
	/// back to start.
	/// </summary>
	internal bool 븹(int baseRow, int baseColumn, out sg_읠 range, ReferenceStyle style, bool restrictToOrigin, bool preserveRange) {
		ushort start = position;
		range = default(sg_읠);
		// 뺑() skips chars that locale.빻 accepts before and around the separator locale.dxa.
		뺑();
		if (븹(baseRow, baseColumn, out range.cbm, style)) {
			int afterFirst = position;
			뺑();
			// A single cell with no separator becomes a one-cell range; position returns to just
			// after the cell so the skipped chars stay unread.
			if (!뺆(locale.dxa)) {
				비(afterFirst);
				range.cbn = range.cbm;
			} else {
				뺑();
				if (!븹(baseRow, baseColumn, out range.cbn, style)) {
					range.cbn = range.cbm;
					int column;
					bool columnRelative;
					bool hasNumber;
					// In R1C1 style a cell followed by a separator and a bare column part
					// (locale.dwz marker) is accepted in place of a second cell.
					if (style != ReferenceStyle.A1 && ParseR1C1Part(locale.dwz, out column, out columnRelative, out hasNumber, baseColumn)) {
						range.빥(column);
						range.cbn.빚(columnRelative);
						range.븹(true);
						// The range's 빏() runs only when preserveRange is false, both here and
						// after a two-cell range at 268.
						if (!preserveRange) {
							range.빏();
						}
						return true;
					}
					// A separator with nothing parsable after it is not consumed; the result is
					// the first cell alone.
					비(afterFirst);
				} else {
					range.븹(true);
					if (!preserveRange) {
						range.빏();
					}
				}
			}
			return true;
		}
		if (style == ReferenceStyle.A1) {
			// 뻿() consumes the locale.dwy marker if present, so firstAbsolute is true when the
			// marker came before the first row or column.
			bool firstAbsolute = 뻿();
			if (!restrictToOrigin || baseColumn == 0) {
				int firstRow;
				// ParseRowNumber turns "3" into index 2 and gives -1 for anything outside
				// 1..1048576.
				if ((firstRow = ParseRowNumber()) >= 0) {
					if (뺆(locale.dxa)) {
						bool lastAbsolute = 뻿();
						int lastRow = ParseRowNumber();
						// Reversed ends are swapped together with their absolute flags, so "3:1"
						// becomes rows 0..2.
						if (firstRow > lastRow) {
							sg_욻.븹(ref firstRow, ref lastRow);
							sg_욻.븹(ref firstAbsolute, ref lastAbsolute);
						}
						// The row span must pass sg_웆.빏 and must not be followed by a char
						// satisfying sg_웜.뺆 or by '!'.
						if (sg_웆.빏(firstRow, lastRow) && !sg_웜.뺆(뽁()) && !뼕()) {
							// A row range spans every column, 0 through 16383.
							range = new sg_읠(firstRow, 0, lastRow, 16383);
							range.cbm.븹(!firstAbsolute);
							range.cbn.븹(!lastAbsolute);
							// The column ends of a row range get false from 빚, while the row ends
							// are relative when no dwy marker was given.
							range.cbn.빚(false);
							range.cbm.빚(false);
							return true;
						}
					}
					// Once a row number has been read but no valid row range formed, the column
					// form is not tried.
					position = start;
					return false;
				}
			}
			if (!restrictToOrigin || baseRow == 0) {
				int firstColumn;
				if ((firstColumn = ParseColumnLetters()) >= 0 && 뺆(locale.dxa)) {
					bool lastAbsolute = 뻿();
					int lastColumn = ParseColumnLetters();
					if (firstColumn > lastColumn) {
						sg_욻.븹(ref firstColumn, ref lastColumn);
						sg_욻.븹(ref firstAbsolute, ref lastAbsolute);
					}
					if (sg_웆.빥(firstColumn, lastColumn) && !sg_웜.뺆(뽁()) && !뼕()) {
						// A column range spans every row, 0 through 1048575.
						range = new sg_읠(0, firstColumn, 1048575, lastColumn);
						range.cbm.빚(!firstAbsolute);
						range.cbn.빚(!lastAbsolute);
						range.cbn.븹(false);
						range.cbm.븹(false);
						return true;
					}
				}
			}
		} else {
			int first;
			bool firstRelative;
			bool firstHasNumber;
			// R1C1 row part with locale.dxb as marker; a bare marker means the row of baseRow.
			if (ParseR1C1Part(locale.dxb, out first, out firstRelative, out firstHasNumber, baseRow)) {
				int afterFirst = 뼫();
				// The count of skipped chars is kept so that trailing chars can be given back at
				// 368 when no separator follows.
				int spaces = 뺑();
				if (뺆(locale.dxa)) {
					뺑();
					int last;
					bool lastRelative;
					bool lastHasNumber;
					if (!ParseR1C1Part(locale.dxb, out last, out lastRelative, out lastHasNumber, baseRow)) {
						// A separator followed by no second row part is accepted only when the
						// first part carried a number; then the range is that single row and the
						// separator is left unread.
						if (!firstHasNumber) {
							position = start;
							return false;
						}
						last = first;
						lastRelative = firstRelative;
						비(afterFirst);
					}
					if (first > last) {
						sg_욻.븹(ref first, ref last);
						sg_욻.븹(ref firstRelative, ref lastRelative);
					}
					if (sg_웆.빏(first, last)) {
						// When the next char does not satisfy sg_웜.뺆 the result is whole rows;
						// otherwise a column part may follow to narrow it to one column.
						if (!sg_웜.뺆(뽁())) {
							range = new sg_읠(first, 0, last, 16383);
							range.cbm.븹(firstRelative);
							range.cbn.븹(lastRelative);
							range.cbn.빚(false);
							range.cbm.빚(false);
							return true;
						}
						int column;
						bool columnRelative;
						bool columnHasNumber;
						if (ParseR1C1Part(locale.dwz, out column, out columnRelative, out columnHasNumber, baseColumn) && !sg_웜.뺆(뽁())) {
							// Rows first..last in the single column just parsed, with one relative
							// flag shared by both column ends.
							range = new sg_읠(first, column, last, column);
							range.cbm.븹(firstRelative);
							range.cbn.븹(lastRelative);
							range.cbn.빚(columnRelative);
							range.cbm.빚(columnRelative);
							return true;
						}
					}
				} else {
					// With a numbered part, chars skipped after it are given back so they stay
					// unread.
					if (firstHasNumber && spaces != 0) {
						비(position - spaces);
					}
					if (!sg_웜.뺆(뽁())) {
						range = new sg_읠(first, 0, first, 16383);
						range.cbm.븹(firstRelative);
						range.cbn.븹(firstRelative);
						range.cbn.빚(false);
						range.cbm.빚(false);
						return true;
					}
					// Position returns to just after the row part before falling through to the
					// final reset, which restores start anyway.
					비(afterFirst);
				}
			} else if (ParseR1C1Part(locale.dwz, out first, out firstRelative, out firstHasNumber, baseColumn)) {
				int afterFirst = 뼫();
				int spaces = 뺑();
				if (뺆(locale.dxa)) {
					뺑();
					int last;
					bool lastRelative;
					bool lastHasNumber;
					if (!ParseR1C1Part(locale.dwz, out last, out lastRelative, out lastHasNumber, baseColumn)) {
						if (!firstHasNumber) {
							position = start;
							return false;
						}
						last = first;
						lastRelative = firstRelative;
						비(afterFirst);
					}
					if (first > last) {
						sg_욻.븹(ref first, ref last);
						sg_욻.븹(ref firstRelative, ref lastRelative);
					}
					if (sg_웆.빥(first, last) && !sg_웜.뺆(뽁())) {
						range = new sg_읠(0, first, 1048575, last);
						range.cbm.빚(firstRelative);
						range.cbn.빚(lastRelative);
						range.cbn.븹(false);
						range.cbm.븹(false);
						return true;
					}
				} else {
					if (firstHasNumber && spaces != 0) {
						비(position - spaces);
					}
					if (!sg_웜.뺆(뽁())) {
						range = new sg_읠(0, first, 1048575, first);
						range.cbm.빚(firstRelative);
						range.cbn.빚(firstRelative);
						range.cbn.븹(false);
						range.cbm.븹(false);
						return true;
					}
				}
			}
		}
		position = start;
		return false;
	}

	/// <summary>
	/// Case-folded prefix match in the sense of locale.비, applied to both sides; consumes the match
	/// and returns true, or consumes nothing.
	/// </summary>
	internal bool 비(ref sg_잗 text) {
		int length = text.뻿();
		if (length > end - position) {
			return false;
		}
		sg_웜 numberFormat = 뽗();
		for (int i = 0; i < length; i++) {
			if (numberFormat.비(text[i]) != numberFormat.비(this[i])) {
				return false;
			}
		}
		븹(length);
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 뼊() {
		// Consumes the literal prefix "_xlfn." when it is present, compared exactly.
		if (뼠() >= 6 && this[0] == '_' && this[1] == 'x' && this[2] == 'l' && this[3] == 'f' && this[4] == 'n' && this[5] == '.') {
			position += 6;
			return true;
		}
		return false;
	}

	internal bool 빚(string text) {
		int length = text.Length;
		if (length > end - position) {
			return false;
		}
		sg_웜 numberFormat = 뽗();
		for (int i = 0; i < length; i++) {
			if (numberFormat.비(text[i]) != numberFormat.비(this[i])) {
				return false;
			}
		}
		븹(length);
		return true;
	}

	/// <summary>
	/// Unlike 빚(string), only the input char goes through locale.비, so text must already be in
	/// mapped form.
	/// </summary>
	internal bool 빏(string text) {
		int length = text.Length;
		if (length > end - position) {
			return false;
		}
		sg_웜 numberFormat = 뽗();
		for (int i = 0; i < length; i++) {
			if (text[i] != numberFormat.비(this[i])) {
				return false;
			}
		}
		븹(length);
		return true;
	}

	/// <summary>
	/// Exact, unmapped equality with the whole unread window; nothing is consumed.
	/// </summary>
	internal bool 비(string text) {
		int length = text.Length;
		if (length != end - position) {
			return false;
		}
		for (int i = 0; i < length; i++) {
			if (text[i] != this[i]) {
				return false;
			}
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 뻿() {
		// Consumes the locale.dwy marker; callers store the negation as the relative flag.
		return 뺆(locale.dwy);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 뻴() {
		return 뺆(locale.뺽());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int 븹(int year, int month, int day, int yearDigits, int monthDigits, int dayDigits, bool date1904) {
		int maxYearDigits = ((year < 100) ? 2 : 4);
		if (yearDigits <= maxYearDigits && monthDigits <= 2 && dayDigits <= 2) {
			return sg_쒊.븹(year, month, day, date1904, false);
		}
		return -1;
	}

	/// <summary>
	/// Parses a date into a serial day number and sets format. It first tries a form of two or
	/// three numbers joined by date separators. If that fails it starts again with a form built
	/// round a month name. position is restored on failure.
	/// </summary>
	internal bool 븹(out int serial, ref int format, bool date1904, int defaultYear = -1) {
		serial = 0;
		int first = 0;
		int second = 0;
		int third = 0;
		int firstDigits = 0;
		int secondDigits = 0;
		int thirdDigits = 0;
		int count = 0;
		int start = position;
		bool numericForm = true;
		while (true) {
			bool parsed;
			// The count-th number goes into first, second or third; parsing stops at the first
			// non-number.
			switch (count) {
			case 0:
				parsed = 비(out first, ref firstDigits);
				break;
			case 1:
				parsed = 비(out second, ref secondDigits);
				break;
			default:
				parsed = 비(out third, ref thirdDigits);
				break;
			}
			if (!parsed) {
				numericForm = false;
				break;
			}
			count++;
			// Spaces are allowed on both sides of each date separator.
			뺽();
			if (!뻩()) {
				break;
			}
			뺽();
			if (sg_웜.뺽(뽁())) {
				// A number after a third separator would make a fourth part, which fails the whole
				// parse.
				if (count != 3) {
					continue;
				}
				비(start);
				return false;
			}
			break;
		}
		if (numericForm && count == 3) {
			int value;
			// A first part in 1900..9999 is tried as year-month-day; otherwise locale.븹 rearranges
			// the parts and third is taken as year, first as month and second as day.
			if (first < 1900 || first > 9999 || (value = 븹(first, second, third, firstDigits, secondDigits, thirdDigits, date1904)) < 0) {
				locale.븹(ref first, ref second, ref third, ref firstDigits, ref secondDigits, ref thirdDigits);
				value = 븹(third, first, second, thirdDigits, firstDigits, secondDigits, date1904);
			}
			if (value >= 0) {
				serial = value;
				format = 14;
				return true;
			}
			비(start);
			return false;
		}
		// Two parts are tried first as month and day in defaultYear (format 16), and failing that
		// as month and year with day 1 (format 17).
		if (numericForm && count == 2) {
			if (defaultYear < 0) {
				// A negative defaultYear means the year of sg_쓌.뽸().
				defaultYear = sg_쓌.뽸().Year;
			}
			int dateFormat = 16;
			int value = 븹(defaultYear, first, second, 4, firstDigits, secondDigits, date1904);
			if (value < 0) {
				value = 븹(second, first, 1, secondDigits, firstDigits, 1, date1904);
				dateFormat = 17;
			}
			if (value >= 0) {
				serial = value;
				format = dateFormat;
				return true;
			}
			비(start);
			return false;
		}
		비(start);
		// Month-name form: -1 marks first and second as absent.
		first = (second = -1);
		int month = -1;
		bool attached = false;
		if (sg_웜.뺽(뽁())) {
			if (!비(out first, ref firstDigits)) {
				비(start);
				return false;
			}
			// attached is true when nothing separates the leading number from the month name; such
			// a number is not used as a year at 635.
			attached = !뺲();
		}
		if (븹(out month)) {
			뺲();
			bool valid = true;
			// After the month, one number is a day or a year; if the leading number was absent, a
			// second number may follow a date separator or the locale.뺽() char plus a char that
			// satisfies sg_웜.뺧.
			if (sg_웜.뺽(뽁())) {
				if (first == -1) {
					valid = 비(out first, ref firstDigits);
					if (valid) {
						뺽();
						if (뻩()) {
							뺽();
							valid = sg_웜.뺽(뽁()) && 비(out second, ref secondDigits);
						} else if (뺆(locale.뺽())) {
							valid = sg_웜.뺧(뽁());
							if (valid) {
								뺽();
								valid = sg_웜.뺽(뽁()) && 비(out second, ref secondDigits);
							}
						}
					}
				} else {
					valid = 비(out second, ref secondDigits);
				}
			}
			if (valid) {
				// With one number it is tried as a day in defaultYear (format 16), then as a year
				// with day 1 (format 17).
				if (second == -1) {
					if (defaultYear < 0) {
						defaultYear = sg_쓌.뽸().Year;
					}
					int value = 븹(defaultYear, month, first, 4, 2, firstDigits, date1904);
					if (value >= 0) {
						serial = value;
						format = 16;
						뺽();
						return true;
					}
					if (!attached) {
						value = 븹(first, month, 1, firstDigits, 2, 1, date1904);
					}
					if (value >= 0) {
						serial = value;
						format = 17;
						뺽();
						return true;
					}
				} else {
					// With two numbers first is the day and second the year (format 15).
					int value = 븹(second, month, first, secondDigits, 2, firstDigits, date1904);
					if (value >= 0) {
						serial = value;
						format = 15;
						뺽();
						return true;
					}
				}
			}
		}
		비(start);
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 뻩() {
		// Accepts '/', '-' or the locale's 뺜() char as a date separator.
		if (!뺆('/') && !뺆('-')) {
			return 뺆(locale.뺜());
		}
		return true;
	}

	/// <summary>
	/// Parses a year-month-day form with a four-digit year and two-digit fields, an optional 'T'
	/// time with two-digit hour, minute and second, an optional decimal fraction and an optional
	/// 'Z'. Only chars from locale.빻 may follow.
	/// </summary>
	internal bool 븹(ref double result, bool date1904) {
		int year = 0;
		int month = 0;
		// A date with no day field starts at day 1 under date1904 and day 0 otherwise.
		int day = (date1904 ? 1 : 0);
		int hour = 0;
		int minute = 0;
		int second = 0;
		double fraction = 0.0;
		int digits = 0;
		bool hasTime = false;
		if (비(out year, ref digits) && digits == 4 && 뺆('-')) {
			int value;
			if (비(out value, ref digits)) {
				if (digits != 2) {
					return false;
				}
				month = value;
				if (뺆('-')) {
					if (!비(out value, ref digits) || digits != 2) {
						return false;
					}
					day = value;
					// The 'T' test goes through locale.비, as does the 'Z' at 708.
					if (hasTime = 빥('T')) {
						if (!비(out value, ref digits) || digits != 2) {
							return false;
						}
						hour = value;
						if (뺆(':')) {
							if (!비(out value, ref digits) || digits != 2) {
								return false;
							}
							minute = value;
							if (뺆(':')) {
								if (!비(out value, ref digits) || digits != 2) {
									return false;
								}
								second = value;
								if (뽁() == '.' && !빏(ref fraction)) {
									return false;
								}
							}
							빻('Z');
						}
					}
				}
			}
			// Chars from locale.빻 may trail, but nothing else; otherwise the parse fails.
			뺑();
			if (뽌()) {
				double serial = sg_쒊.븹(year, month, day, date1904);
				if (!(serial < 0.0)) {
					if (hasTime) {
						// Each field must be in range and the fraction below 1, except that
						// exactly 24:00:00 is allowed.
						if ((hour < 0 || hour > 23 || minute < 0 || minute > 59 || second < 0 || second > 59 || fraction >= 1.0) && (hour != 24 || minute != 0 || second != 0 || fraction != 0.0)) {
							return false;
						}
						// The time is added as a fraction of a day: 12:00 adds 43200 / 86400 =
						// 0.5.
						serial += (hour * 60 * 60 + minute * 60 + second + fraction) / 86400.0;
					}
					result = serial;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Accepts a date, a time, a date then a time, or a time then a date, and sets value and
	/// format. A combined value gets format 22 and must pass sg_쒊.빏. On any failure value, format
	/// and position all go back to what they were.
	/// </summary>
	internal bool 븹(ref double value, ref int format, bool date1904, int defaultYear, bool allowTrailing) {
		int start = position;
		int date = 0;
		double time;
		double originalValue = value;
		int originalFormat = format;
		bool parsed = false;
		if (븹(out date, ref format, date1904, defaultYear)) {
			if (븹(out time, ref format)) {
				time += (double)date;
				if (sg_쒊.빏(time, date1904)) {
					value = time;
					format = 22;
					parsed = true;
				}
			} else {
				value = date;
				parsed = true;
			}
		} else if (븹(out time, ref format)) {
			if (븹(out date, ref format, date1904, defaultYear)) {
				time += (double)date;
				if (sg_쒊.빏(time, date1904)) {
					value = time;
					format = 22;
					parsed = true;
				}
			} else {
				value = time;
				parsed = true;
			}
		}
		// Unless allowTrailing is set, only spaces may remain after the date or time.
		if (parsed && (allowTrailing || 빻())) {
			return true;
		}
		format = originalFormat;
		value = originalValue;
		비(start);
		return false;
	}

	/// <summary>
	/// Tries each ValueError from Null up to NA in enum order, matching the locale.븹 text for each
	/// through 빏(string); only runs when the current char is '#'.
	/// </summary>
	internal bool 븹(out ValueError error) {
		ValueError candidate = ValueError.Null;
		if (뽁() == '#') {
			ValueError previous;
			do {
				if (빏(locale.븹(candidate))) {
					error = candidate;
					return true;
				}
				previous = candidate;
				candidate = previous + 1;
			} while (previous != ValueError.NA);
		}
		error = ValueError.None;
		return false;
	}

	/// <summary>
	/// Skips a bracketed segment that may nest, returning false and restoring position when it runs
	/// out first. For "[a[b]c]" the depth goes 1, 2, 1, 0 and all seven chars are consumed.
	/// </summary>
	internal bool 뻞() {
		int start = position;
		if (뺆('[')) {
			int depth = 1;
			while (depth != 0) {
				switch (뽁()) {
				case '[':
					depth++;
					break;
				case ']':
					depth--;
					break;
				// An apostrophe consumes itself and the next char, so an escaped bracket does not
				// change the depth; an apostrophe in the last slot fails.
				case '\'':
					if (뼠() <= 1) {
						비(start);
						return false;
					}
					뺆();
					break;
				case '\0':
					비(start);
					return false;
				}
				뺆();
			}
			return true;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 븹(out bool value) {
		// locale.dwu and locale.dwv are matched as whole keywords through 븹(string), so a keyword
		// followed by an identifier char does not match.
		if (븹(locale.dwu)) {
			value = true;
			return true;
		}
		value = false;
		return 븹(locale.dwv);
	}

	/// <summary>
	/// Recognises "&lt;", "&lt;=", "&lt;&gt;", "=", "&gt;" and "&gt;="; it always takes the longest
	/// match and consumes it.
	/// </summary>
	internal bool 븹(ref sg_썋.썖.비 comparison) {
		char c = 뽁();
		switch (c) {
		case '<':
			comparison = sg_썋.썖.비.뺜;
			뺆();
			switch (뽁()) {
			case '=':
				comparison = sg_썋.썖.비.뺧;
				뺆();
				break;
			case '>':
				comparison = sg_썋.썖.비.뻓;
				뺆();
				break;
			}
			return true;
		case '=':
			comparison = sg_썋.썖.비.뺲;
			뺆();
			return true;
		case '>':
			comparison = sg_썋.썖.비.뻈;
			뺆();
			if (뽁() == '=') {
				comparison = sg_썋.썖.비.뺽;
				뺆();
			}
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// digits is the number of chars consumed, which the date code checks against width limits.
	/// </summary>
	internal bool 비(out int value, ref int digits) {
		if (sg_웜.뺽(뽁())) {
			int start = position;
			if (빏(out value)) {
				digits = position - start;
				return true;
			}
		}
		value = 0;
		return false;
	}

	/// <summary>
	/// Reads an optional '-' and decimal digits straight from the raw array at position + 1.
	/// Overflow is caught when the running value turns negative. For "123x", position ends at 3, on
	/// the 'x'.
	/// </summary>
	internal bool 빏(out int value) {
		int index = position + 1;
		if (index <= end) {
			bool negative = false;
			char[] chars = buffer.뼫();
			int number = chars[index] - 48;
			// c - 48 is -3 only for '-', so a sign must be followed by a digit.
			if (number == -3) {
				if (++index > end) {
					value = 0;
					return false;
				}
				negative = true;
				number = chars[index] - 48;
			}
			if ((uint)number <= 9u) {
				int digit;
				while (++index <= end && (uint)(digit = chars[index] - 48) <= 9u) {
					number = number * 10 + digit;
					if (number < 0) {
						value = 0;
						return false;
					}
				}
				// index is one past the last digit in array terms, which is the cursor offset just
				// after it.
				position = (ushort)(index - 1);
				value = (negative ? (-number) : number);
				return true;
			}
		}
		value = 0;
		return false;
	}

	/// <summary>
	/// Same scan as 빏(out int), using long arithmetic.
	/// </summary>
	internal bool 븹(out long value) {
		int index = position + 1;
		if (index <= end) {
			bool negative = false;
			char[] chars = buffer.뼫();
			long number = chars[index] - 48;
			if (number == -3L) {
				if (++index > end) {
					value = 0L;
					return false;
				}
				negative = true;
				number = chars[index] - 48;
			}
			if ((ulong)number <= 9uL) {
				long digit;
				while (++index <= end && (ulong)(digit = chars[index] - 48) <= 9uL) {
					number = number * 10L + digit;
					if (number < 0L) {
						value = 0L;
						return false;
					}
				}
				position = (ushort)(index - 1);
				value = (negative ? (-number) : number);
				return true;
			}
		}
		value = 0L;
		return false;
	}

	/// <summary>
	/// Unsigned version with no sign; a product that comes out smaller than the previous value is
	/// treated as overflow.
	/// </summary>
	internal bool 븹(out uint value) {
		int index = position + 1;
		char[] chars = buffer.뼫();
		if (index <= end) {
			uint number = chars[index] - 48u;
			if (number <= 9u) {
				while (++index <= end) {
					uint digit = (uint)(chars[index] - 48);
					if (digit > 9u) {
						break;
					}
					uint next = number * 10u + digit;
					if (next >= number) {
						number = next;
					} else {
						value = 0u;
						return false;
					}
				}
				position = (ushort)(index - 1);
				value = number;
				return true;
			}
		}
		value = 0u;
		return false;
	}

	/// <summary>
	/// Accumulates base-16 digits from 0-9 and A-F after locale.비 mapping. It stops at the first
	/// other char, or after eight more advances past the first digit.
	/// </summary>
	internal bool 비(out int value) {
		sg_웜 numberFormat = locale;
		char c = numberFormat.비(뽁());
		int number;
		if (c >= '0' && c <= '9') {
			number = c - 48;
		} else {
			if (c < 'A' || c > 'F') {
				value = 0;
				return false;
			}
			number = c - 65 + 10;
		}
		int count = 0;
		while (++count <= 8) {
			뺆();
			c = numberFormat.비(뽁());
			if (c >= '0' && c <= '9') {
				number = number * 16 + (c - 48);
				continue;
			}
			if (c < 'A' || c > 'F') {
				break;
			}
			number = number * 16 + (c - 65 + 10);
		}
		value = number;
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 븹(out int month) {
		bool abbreviated;
		// Month lookup is done by locale.븹, which reads from this cursor.
		return locale.븹(ref this, out month, out abbreviated);
	}

	/// <summary>
	/// Maps the scan flags to a format code with a fixed precedence. Exponent gives 11; percent
	/// gives 10 or 9; a fraction below 10 gives 12 and one of 10 or more gives 13; currency gives 8
	/// or 6; grouping gives 4 or 3. The paired codes depend on whether a decimal point or fraction
	/// was seen. When no flag matches, format keeps its input.
	/// </summary>
	internal bool 븹(ref double value, ref int format, bool allowFraction, bool allowTrailing) {
		ui flags = 븹(ref value, allowFraction, allowTrailing);
		if (flags != ui.뺽) {
			bool fractional = (flags & (ui.빚 | ui.빥 | ui.빻)) != 0;
			if ((flags & ui.빏) != 0) {
				format = 11;
			} else if ((flags & ui.비) != 0) {
				format = (fractional ? 10 : 9);
			} else if ((flags & ui.빚) != 0) {
				format = 12;
			} else if ((flags & ui.빥) != 0) {
				format = 13;
			} else if ((flags & ui.븹) != 0) {
				format = (fractional ? 8 : 6);
			} else if ((flags & ui.뺆) != 0) {
				format = (fractional ? 4 : 3);
			}
			return true;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool 빰(char c) {
		if (c != 'e') {
			return c == 'E';
		}
		return true;
	}

	/// <summary>
	/// Scans a number with optional sign, parentheses, currency, percent, grouping, a decimal part,
	/// an exponent and a trailing fraction, writing value and returning the flags. Up to 15
	/// significant digits are kept in mantissa; later digits only raise the exponent, and a 16th
	/// digit of 5 or more rounds up. "(1.5%)" yields mantissa 15, exponent -3 and value -0.015.
	/// </summary>
	internal ui 븹(ref double value, bool allowFraction, bool allowTrailing) {
		int start = position;
		char c = 뽁();
		if (c == '\0') {
			return ui.뺽;
		}
		sg_웜 numberFormat = locale;
		ui signFlags = 0;
		ui typeFlags = 0;
		int exponent = 0;
		bool hasDigits = false;
		int digitCount = 0;
		double mantissa = 0.0;
		uint digit;
		// Prefix loop: each sign, currency and percent marker is taken at most once before the
		// first digit, and chars satisfying sg_웜.뺧 are skipped.
		while (true) {
			digit = c - 48u;
			if (digit <= 9u) {
				hasDigits = true;
				// Leading zeros do not start digitCount, so they never use up significant digits.
				if (digit != 0u) {
					mantissa = digit;
					digitCount = 1;
				}
				while (true) {
					뺆();
					c = 뽁();
					digit = c - 48u;
					if (digit <= 9u) {
						if (digitCount != 0) {
							if (digitCount < 15) {
								mantissa *= 10.0;
							} else {
								exponent++;
							}
						}
						if (digit != 0u) {
							if (digitCount < 15) {
								mantissa += digit;
							} else if (digitCount == 15 && digit >= 5u) {
								mantissa += 1.0;
							}
							digitCount++;
						} else if (digitCount != 0) {
							digitCount++;
						}
					} else {
						// A group separator is accepted only between digits, with a digit before
						// it and three digit chars after it; the inner loop's 뺆() then steps over
						// it.
						if (!numberFormat.뻞(c) || digitCount == 0 || !sg_웜.뺽(this[-1]) || 뼠() < 4 || !sg_웜.뺽(this[1]) || !sg_웜.뺽(this[2]) || !sg_웜.뺽(this[3])) {
							break;
						}
						signFlags |= ui.뺆;
					}
				}
				break;
			}
			if (c == '-' && signFlags == 0) {
				signFlags = ui.뺑;
				뺆();
			} else if (c == numberFormat.뺑()) {
				break;
			} else if (c == '(' && signFlags == 0) {
				signFlags = ui.뺑 | ui.뺧;
				뺆();
			} else if (c == '+' && signFlags == 0) {
				signFlags = ui.뺜;
				뺆();
			} else if ((c == '$' || c == '€') && typeFlags == 0) {
				typeFlags = ui.븹;
				뺆();
			} else if (c == '%' && typeFlags == 0) {
				typeFlags = ui.비;
				exponent = -2;
				뺆();
			} else if (빏(numberFormat.뺧()) && typeFlags == 0) {
				typeFlags = ui.븹;
			} else if (sg_웜.뺧(c)) {
				뺆();
			} else {
				비(start);
				return ui.뺽;
			}
			c = 뽁();
		}
		if (c == numberFormat.뺑()) {
			signFlags |= ui.빻;
			뺆();
			c = 뽁();
			while ((digit = (uint)(c - 48)) <= 9u) {
				hasDigits = true;
				if (digitCount != 0) {
					if (digitCount < 15) {
						mantissa *= 10.0;
					} else {
						exponent++;
					}
				}
				// Each fractional digit lowers the exponent by one, so "12.5" gives mantissa 125
				// and exponent -1.
				exponent--;
				if (digit != 0u) {
					if (digitCount < 15) {
						mantissa += digit;
					} else if (digitCount == 15 && c >= '5') {
						mantissa += 1.0;
					}
					digitCount++;
				} else if (digitCount != 0) {
					digitCount++;
				}
				뺆();
				c = 뽁();
			}
		}
		if (!hasDigits) {
			비(start);
			return ui.뺽;
		}
		if (빰(c)) {
			typeFlags |= ui.빏;
			뺆();
			if (뽁() == '+') {
				뺆();
			}
			int exponentValue;
			// 빏(out int) reads the exponent and accepts its own '-' sign.
			if (!빏(out exponentValue)) {
				비(start);
				return ui.뺽;
			}
			exponent += exponentValue;
			c = 뽁();
		}
		while (c != '\0') {
			// Suffix loop: a closing ')', one '%' unless currency or percent is already set,
			// currency, and chars satisfying sg_웜.뺧.
			if (c == ')' && (signFlags & ui.뺧) != 0) {
				signFlags &= ~ui.뺧;
				뺆();
			} else if (c == '%' && (typeFlags & (ui.븹 | ui.비)) == 0) {
				typeFlags |= ui.비;
				exponent -= 2;
				뺆();
			} else if (빏(numberFormat.뺧()) || 뺆('$') || 뺆('€')) {
				// A trailing currency after any earlier currency or percent fails, and so does a
				// trailing '$' at any time.
				if ((typeFlags & (ui.븹 | ui.비)) != 0 || c == '$') {
					비(start);
					return ui.뺽;
				}
				typeFlags |= ui.븹;
			} else if (sg_웜.뺧(c)) {
				뺆();
			} else {
				// A fraction is not tried once an exponent, decimal point or earlier fraction has
				// been seen.
				if (((signFlags | typeFlags) & (ui.빏 | ui.빚 | ui.빥 | ui.빻)) != 0) {
					break;
				}
				int fractionStart = position;
				double numerator = 0.0;
				bool hasSlash = false;
				// "3 1/4" adds 1/4 to the whole number already read; with allowFraction, "1/4"
				// moves mantissa into the numerator.
				if (sg_웜.뺽(c)) {
					if (븹(out numerator)) {
						뺽();
						hasSlash = 뺆('/');
					}
				} else if (allowFraction && 뺆('/')) {
					numerator = mantissa;
					mantissa = 0.0;
					hasSlash = true;
				}
				if (hasSlash) {
					뺽();
					double denominator;
					if (븹(out denominator) && denominator != 0.0) {
						typeFlags |= ((denominator >= 10.0) ? ui.빥 : ui.빚);
						mantissa += numerator / denominator;
					}
				}
				// When no fraction was formed, position goes back to where the attempt began and
				// the scan stops there.
				if ((typeFlags & (ui.빚 | ui.빥)) == 0) {
					비(fractionStart);
					break;
				}
			}
			c = 뽁();
		}
		// An unclosed '(' fails, and so does trailing text unless allowTrailing is set.
		if ((signFlags & ui.뺧) != 0 || (!allowTrailing && !빻())) {
			비(start);
			return ui.뺽;
		}
		if (exponent != 0) {
			// Values with a fraction keep a non-integer mantissa, so they are built from the
			// double rather than cast to ulong.
			if ((typeFlags & (ui.빚 | ui.빥)) == 0) {
				value = sg_빥<ulong>.븹((ulong)mantissa, exponent, false);
			} else {
				sg_빥<ulong> scaled = new sg_빥<ulong>(mantissa, false);
				scaled.빰(exponent);
				value = scaled.뺑();
			}
			// An infinite result fails, and results below the smallest normal double become 0.
			if (value <= double.MaxValue) {
				if (value >= 2.2250738585072014E-308) {
					if ((signFlags & ui.뺑) != 0) {
						value = -value;
					}
				} else {
					value = 0.0;
				}
			} else {
				return ui.뺽;
			}
		} else if ((signFlags & ui.뺑) != 0 && mantissa != 0.0) {
			value = -mantissa;
		} else {
			value = mantissa;
		}
		return signFlags | typeFlags;
	}

	/// <summary>
	/// Recognises signed infinity as "INF", "INFINITY" or '∞', and NaN optionally followed by
	/// "(IND)". Matching goes through locale.비. NaN must end the window; infinity may be followed
	/// by more text.
	/// </summary>
	internal bool 븹(out RENNOTIA.NumberState state) {
		ushort start = position;
		bool negative = 뺆('-');
		if (!negative) {
			뺆('+');
		}
		if (빏("INF") || 빏("INFINITY") || 뺆('∞')) {
			state = (negative ? RENNOTIA.NumberState.NegativeInfinity : RENNOTIA.NumberState.PositiveInfinity);
			return true;
		}
		if (빏("NAN")) {
			빏("(IND)");
			if (뽌()) {
				state = RENNOTIA.NumberState.NaN;
				return true;
			}
		}
		position = start;
		state = RENNOTIA.NumberState.Zero;
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 빏(ref double value) {
		// Keeps 15 significant digits; 비 keeps 17.
		return 븹(ref value, 15);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 비(ref double value) {
		return 븹(ref value, 17);
	}

	/// <summary>
	/// Scans a decimal number straight from the raw array, keeping at most maxDigits significant
	/// digits in a ulong mantissa with a decimal exponent. For "0.0125" it gets mantissa 125 and
	/// exponent -4. A second decimal separator fails. Position is set only on success.
	/// </summary>
	internal bool 븹(ref double value, int maxDigits) {
		int index = 뼫() + 1;
		if (index > end) {
			return false;
		}
		char[] chars = buffer.뼫();
		char c = chars[index];
		if (c == '+') {
			if (++index > end) {
				return false;
			}
			c = chars[index];
		}
		bool negative = false;
		char separator = locale.뺑();
		// Before the first digit or separator only one '-' and chars satisfying sg_웜.뺧 are
		// allowed.
		while (!sg_웜.뺽(c) && c != separator) {
			if (c == '-') {
				if (negative) {
					return false;
				}
				negative = true;
			} else if (!sg_웜.뺧(c)) {
				return false;
			}
			if (++index > end) {
				return false;
			}
			c = chars[index];
		}
		int exponent = 0;
		bool afterPoint = false;
		ulong mantissa = 0uL;
		bool hasZero = false;
		while (true) {
			// c - 49 within 0..8 picks '1'..'9', so only a nonzero digit starts the mantissa;
			// zeros before it are handled at 1353.
			if ((uint)(c - 49) <= 8u) {
				mantissa = (uint)(c - 48);
				if (afterPoint) {
					exponent--;
				}
				int digits = 1;
				while (++index <= end) {
					c = chars[index];
					uint digit = c - 48u;
					if (digit <= 9u) {
						mantissa = mantissa * 10uL + digit;
						if (afterPoint) {
							exponent--;
						}
						if (++digits < maxDigits) {
							continue;
						}
						// Past maxDigits, digits before the point only raise the exponent, and the
						// first dropped digit rounds up when it is 5 or more.
						while (++index <= end) {
							c = chars[index];
							digit = c - 48u;
							if (digit <= 9u) {
								if (!afterPoint) {
									exponent++;
								}
								if (digits == maxDigits && digit >= 5u) {
									mantissa++;
								}
								digits++;
							} else if (c != separator) {
								break;
							} else if (afterPoint) {
								return false;
							} else {
								afterPoint = true;
							}
						}
						break;
					}
					if (c != separator) {
						break;
					}
					if (afterPoint) {
						return false;
					}
					afterPoint = true;
				}
				break;
			}
			if (c == '0') {
				hasZero = true;
				if (afterPoint) {
					exponent--;
				}
			} else if (c == separator) {
				if (afterPoint) {
					return false;
				}
				afterPoint = true;
			} else {
				// A number made only of zeros, such as "0" or "0.00", ends here with value 0; any
				// other char before a digit fails.
				if (hasZero) {
					break;
				}
				return false;
			}
			if (++index > end) {
				c = '\0';
				break;
			}
			c = chars[index];
		}
		// position has not moved during the raw scan, so start is still the original position for
		// rollback.
		int start = 뼫();
		if (빰(c)) {
			// An 'e' must be followed by more input; a '+' after it is stepped over before the
			// exponent digits.
			if (++index > end || (chars[index] == '+' && ++index > end)) {
				return false;
			}
			비(index - 1);
			int exponentValue;
			if (!빏(out exponentValue)) {
				비(start);
				return false;
			}
			exponent += exponentValue;
		} else {
			비(index - 1);
		}
		if (exponent != 0) {
			double scaled = sg_빥<ulong>.븹(mantissa, exponent, false);
			if (!(scaled <= double.MaxValue)) {
				비(start);
				return false;
			}
			value = ((scaled >= 2.2250738585072014E-308) ? (negative ? (0.0 - scaled) : scaled) : 0.0);
		} else {
			value = ((!negative || mantissa == 0uL) ? (double)mantissa : (0.0 - (double)mantissa));
		}
		return true;
	}

	/// <summary>
	/// Builds TNumber from an infinity or NaN literal; TNumber must be sg_빥&lt;TDigits&gt; or sg_뺜,
	/// and any other type throws NotSupportedException.
	/// </summary>
	internal bool 븹<TNumber, TDigits>(out TNumber value) where TNumber : struct, IComparable<TNumber> where TDigits : struct, IComparable<TDigits> {
		if (븹(out RENNOTIA.NumberState state)) {
			if (typeof(TNumber) == typeof(sg_빥<TDigits>)) {
				value = (TNumber)(object)new sg_빥<TDigits>(state);
			} else {
				if (!(typeof(TNumber) == typeof(sg_뺜))) {
					throw new NotSupportedException();
				}
				value = (TNumber)(object)new sg_뺜(state);
			}
			return true;
		}
		value = default(TNumber);
		return false;
	}

	/// <summary>
	/// Generic decimal scan for sg_빥&lt;TDigits&gt; or sg_뺜 that gathers digits in ulong chunks of
	/// up to 19 and folds each full chunk into value through AccumulateDigits. Past maxDigits the
	/// first dropped digit rounds the last chunk and later digits only shift the exponent.
	/// </summary>
	internal bool 븹<TNumber, TDigits>(out TNumber value, int maxDigits) where TNumber : struct, IComparable<TNumber> where TDigits : struct, IComparable<TDigits> {
		value = default(TNumber);
		ulong chunk = 0uL;
		int index = 뼫() + 1;
		if (index > end) {
			return false;
		}
		char[] chars = buffer.뼫();
		char c = chars[index];
		if (c == '+') {
			if (++index > end) {
				return false;
			}
			c = chars[index];
		}
		bool negative = false;
		char separator = locale.뺑();
		while (!sg_웜.뺽(c) && c != separator) {
			if (c == '-') {
				if (negative) {
					return false;
				}
				negative = true;
			} else if (!sg_웜.뺧(c)) {
				// A prefix char that is not a sign, separator or sg_웜.뺧 char sends the input to
				// the infinity and NaN parser, which starts from the unmoved position.
				return 븹<TNumber, TDigits>(out value);
			}
			if (++index > end) {
				return false;
			}
			c = chars[index];
		}
		value = default(TNumber);
		int exponent = 0;
		bool afterPoint = false;
		int digitCount = 0;
		int chunkDigits = 0;
		while (true) {
			if ((uint)(c - 49) <= 8u) {
				chunk = (ulong)(c - 48);
				digitCount = (chunkDigits = 1);
				if (afterPoint) {
					exponent--;
				}
				while (++index <= end) {
					c = chars[index];
					uint digit = c - 48u;
					if (digit <= 9u) {
						// Nineteen decimal digits always fit in a ulong, so a chunk is flushed
						// before a twentieth would be added.
						if (chunkDigits < 19) {
							chunk = chunk * 10uL + digit;
						} else {
							sg_풧.빏(sg_뻈.빚(AccumulateDigits<TNumber, TDigits>(ref value, chunk, digitCount, chunkDigits, false, 0)));
							chunk = digit;
							chunkDigits = 0;
						}
						if (afterPoint) {
							exponent--;
						}
						chunkDigits++;
						if (++digitCount <= maxDigits) {
							continue;
						}
						bool roundPending = true;
						while (++index <= end) {
							c = chars[index];
							digit = c - 48u;
							if (digit <= 9u) {
								if (roundPending) {
									if (digit >= 5u) {
										chunk++;
									}
									roundPending = false;
								}
								if (!afterPoint) {
									exponent++;
								}
							} else if (c != separator) {
								break;
							} else if (afterPoint) {
								return false;
							} else {
								afterPoint = true;
							}
						}
						break;
					}
					if (c != separator) {
						break;
					}
					if (afterPoint) {
						return false;
					}
					afterPoint = true;
				}
				break;
			}
			if (c == '0') {
				if (afterPoint) {
					exponent--;
				}
			} else if (c == separator) {
				if (afterPoint) {
					return false;
				}
				afterPoint = true;
			} else {
				// Reaching a non-digit with no significant digit yet is accepted as zero; after
				// one it fails.
				if (digitCount == 0) {
					break;
				}
				return false;
			}
			if (++index > end) {
				c = '\0';
				break;
			}
			c = chars[index];
		}
		int start = 뼫();
		if (빰(c)) {
			if (++index > end || (chars[index] == '+' && ++index > end)) {
				return false;
			}
			비(index - 1);
			int exponentValue;
			if (!빏(out exponentValue)) {
				비(start);
				return false;
			}
			exponent += exponentValue;
		} else {
			비(index - 1);
		}
		// The last partial chunk is folded in with the sign and exponent; a state that sg_뻈.빚
		// rejects restores position and fails.
		if (chunkDigits != 0) {
			if (!sg_뻈.빚(AccumulateDigits<TNumber, TDigits>(ref value, chunk, digitCount, chunkDigits, negative, exponent))) {
				비(start);
				return false;
			}
		} else if (digitCount == 0) {
			value = default(TNumber);
		}
		return true;
	}

	/// <summary>
	/// Folds one chunk into value. When earlier chunks exist (digitCount differs from chunkDigits),
	/// the existing value is adjusted by chunkDigits through 빰 or 븹 and the chunk is added;
	/// otherwise a new value is made from the chunk alone. Sign and exponent are then applied and
	/// the value's resulting state is returned.
	/// </summary>
	private static RENNOTIA.NumberState AccumulateDigits<TNumber, TDigits>(ref TNumber value, ulong chunk, int digitCount, int chunkDigits, bool negative = false, int exponent = 0) where TNumber : struct where TDigits : struct, IComparable<TDigits> {
		RENNOTIA.NumberState result;
		if (typeof(TNumber) == typeof(sg_빥<TDigits>)) {
			sg_빥<TDigits> big;
			if (digitCount != chunkDigits) {
				big = (sg_빥<TDigits>)(object)value;
				big.빰(chunkDigits);
				big.빏(chunk);
			} else {
				big = sg_빥<TDigits>.빚(chunk);
			}
			if (negative) {
				big.뺜();
			}
			if (exponent != 0) {
				big.빰(exponent);
			}
			value = (TNumber)(object)big;
			result = big.뽌();
		} else {
			sg_뺜 decimalValue;
			if (digitCount != chunkDigits) {
				decimalValue = (sg_뺜)(object)value;
				decimalValue.븹(chunkDigits);
				decimalValue.빚((double)chunk);
			} else {
				decimalValue = sg_뺜.븹(chunk);
			}
			if (negative) {
				decimalValue.뻴();
			}
			if (exponent != 0) {
				decimalValue.븹(exponent);
			}
			value = (TNumber)(object)decimalValue;
			result = decimalValue.뺆();
		}
		return result;
	}

	/// <summary>
	/// Skips chars accepted by the locale's 빻 but counts only the spaces among them.
	/// </summary>
	internal int 뻓() {
		int count = 0;
		sg_웜 numberFormat = 뽗();
		char c = 뽁();
		if (numberFormat.빻(c)) {
			do {
				if (c == ' ') {
					count++;
				}
				뺆();
				c = 뽁();
			}
			while (numberFormat.빻(c));
		}
		return count;
	}

	internal void 뻈() {
		// Drops trailing spaces from the window without moving position past end.
		while (position < end && buffer[end - 1] == ' ') {
			end--;
		}
	}

	internal int 뺽() {
		int count;
		// Skips plain spaces only and returns how many there were.
		for (count = 0; 뽁() == ' '; count++) {
			뺆();
		}
		return count;
	}

	/// <summary>
	/// Consumes spaces, an optional date separator and more spaces, and reports whether anything
	/// was consumed.
	/// </summary>
	internal bool 뺲() {
		int start = position;
		뺽();
		if (뻩()) {
			뺽();
		}
		return position != start;
	}

	internal bool 뺧() {
		// Requires a time separator between optional spaces; without one, position is restored.
		int start = position;
		뺽();
		if (뺜()) {
			뺽();
			return true;
		}
		비(start);
		return false;
	}

	/// <summary>
	/// Parses h, h:m or h:m:s with an optional decimal fraction of seconds and an optional AM/PM
	/// marker, as a fraction of a day with a format code. "1:30 PM" gives (46800 + 1800) / 86400 =
	/// 0.5625. The while loop runs once and serves as a block that break can leave.
	/// </summary>
	internal bool 븹(out double value, ref int format) {
		int hour = 0;
		int hourDigits = 0;
		int minute = 0;
		int minuteDigits = 0;
		int second = 0;
		int secondDigits = 0;
		double fraction = 0.0;
		int start = position;
		int timeFormat = 20;
		while (비(out hour, ref hourDigits)) {
			if (뺧()) {
				if (비(out minute, ref minuteDigits)) {
					int afterMinute = position;
					if (뺧()) {
						if (비(out second, ref secondDigits)) {
							timeFormat = 21;
							if (뽁() == locale.뺑()) {
								int fractionFormat = 0;
								// The fraction must scan as a plain decimal; any flag that yields
								// a format code rejects it.
								if (!븹(ref fraction, ref fractionFormat, false, true) || fractionFormat != 0) {
									break;
								}
								timeFormat = 47;
							}
						}
					} else {
						비(afterMinute);
					}
					bool hasMeridiem;
					if (!ParseMeridiem(ref hour, ref timeFormat, out hasMeridiem)) {
						break;
					}
				}
				// Hours may have more than two digits only when they are 100 or more; minutes and
				// seconds at most two.
				if ((hourDigits > 2 && hour < 100) || minuteDigits > 2 || secondDigits > 2) {
					break;
				}
				bool overflow = false;
				if (hour < 0 || hour > 23) {
					overflow = true;
				}
				if (minute < 0 || minute > 59) {
					// A minute outside 0..59 is accepted only with hour 0, as an elapsed time with
					// format 46.
					if (hour != 0) {
						break;
					}
					overflow = true;
				}
				if (second < 0 || second > 59) {
					overflow = true;
				}
				if (overflow) {
					timeFormat = 46;
				} else if (fraction != 0.0) {
					timeFormat = 47;
				}
				value = (hour * 60 * 60 + minute * 60 + second + fraction) / 86400.0;
				format = timeFormat;
				return true;
			}
			bool meridiem;
			// A bare number is a time only with a meridiem marker: "3 PM" gives 15 / 24 = 0.625.
			if (!(ParseMeridiem(ref hour, ref timeFormat, out meridiem) & meridiem)) {
				break;
			}
			value = (double)hour / 24.0;
			format = timeFormat;
			return true;
		}
		비(start);
		value = 0.0;
		return false;
	}

	/// <summary>
	/// Needs at least one space before an 'A' or 'P' (compared through locale.비), then takes an
	/// optional 'M'. The hour must be 1..12: 12 AM becomes 0 and PM adds 12 except to 12. Returns
	/// false only for an out-of-range hour with a marker. The spaces are consumed even when no
	/// marker follows.
	/// </summary>
	private bool ParseMeridiem(ref int hour, ref int format, out bool hasMeridiem) {
		hasMeridiem = false;
		if (뺽() != 0) {
			if (빻('A')) {
				if (hour < 1 || hour > 12) {
					return false;
				}
				if (hour == 12) {
					hour = 0;
				}
				hasMeridiem = true;
			} else if (빻('P')) {
				if (hour < 1 || hour > 12) {
					return false;
				}
				if (hour != 12) {
					hour += 12;
				}
				hasMeridiem = true;
			}
			if (hasMeridiem) {
				빻('M');
				if (format == 20) {
					format = 18;
				} else if (format == 21) {
					format = 19;
				}
			}
		}
		return true;
	}

	internal bool 뺜() {
		// Accepts ':' or the locale's 빥() char.
		if (!뺆(':')) {
			return 뺆(locale.빥());
		}
		return true;
	}

	/// <summary>
	/// Matches keyword under locale.비 mapping and rejects it when the next char satisfies sg_웜.뺆,
	/// so "TRUEX" does not match "TRUE".
	/// </summary>
	internal bool 븹(string keyword) {
		int length = keyword.Length;
		if (length > end - position) {
			return false;
		}
		sg_웜 numberFormat = locale;
		for (int i = 0; i < length; i++) {
			if (keyword[i] != numberFormat.비(this[i])) {
				return false;
			}
		}
		if (length < end - position && sg_웜.뺆(this[length])) {
			return false;
		}
		븹(length);
		return true;
	}

	internal bool 빚(out sg_잢 token) {
		char c = 뽁();
		// The token starts empty at the current position and is extended only when a token is
		// found.
		token = new sg_잢(locale, buffer, position, position);
		if (sg_웜.뺑(c)) {
			do {
				뺆();
				c = 뽁();
			}
			while (sg_웜.뺆(c));
			token.빏(position);
			return true;
		}
		return false;
	}

	internal bool 빏(out sg_잢 token) {
		char c = 뽁();
		token = new sg_잢(locale, buffer, position, position);
		if (sg_웜.뺆(c)) {
			do {
				뺆();
				c = 뽁();
			}
			while (sg_웜.뺆(c));
			token.빏(position);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads an apostrophe-quoted name or a bare identifier into token. Inside quotes a doubled
	/// apostrophe stands for one, so 'it''s' yields it's. Without a closing quote it returns false.
	/// </summary>
	internal bool 비(out sg_잢 token) {
		char c = 뽁();
		token = new sg_잢(locale, buffer, position, position);
		if (c == '\'') {
			뺆();
			// The opening quote is left out of the token.
			token.position++;
			bool escaped = false;
			while (true) {
				// Each search finds the next apostrophe; when another one follows directly, the
				// pair is an escape and the search goes on.
				int quote = 빚('\'');
				if (quote < 0) {
					return false;
				}
				quote += 뼫();
				비(quote + 1);
				token.빏(quote);
				if (뽁() != '\'') {
					break;
				}
				escaped = true;
				뺆();
			}
			// Only with escapes is the text copied into a separate buffer, where each pair is
			// collapsed in place and the token rebased to 0.
			if (escaped) {
				token.buffer = sg_잗.dzn;
				token.buffer.비(ref buffer, token.position, token.end - token.position);
				int length = token.뼶() - token.뼫();
				int count = 0;
				for (int i = 0; i < length; i++) {
					c = token.buffer[i];
					token.buffer[count++] = c;
					if (c == '\'') {
						i++;
					}
				}
				token.비(0);
				token.빏(count);
			}
			return true;
		}
		if (sg_웜.뺑(c)) {
			do {
				뺆();
				c = 뽁();
			}
			while (sg_웜.뺆(c));
			token.빏(position);
			return true;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool 빥(char expected) {
		if (locale.비(뽁()) != expected) {
			return false;
		}
		뺆();
		return true;
	}

	/// <summary>
	/// Skips chars accepted by locale.빻 and returns how many were skipped, so callers can give them
	/// back.
	/// </summary>
	internal int 뺑() {
		int start = position;
		while (locale.빻(뽁())) {
			뺆();
		}
		return position - start;
	}

	/// <summary>
	/// Reads a run of sg_웜.뺽 chars as a double. The first 15 are exact; after that each char only
	/// multiplies by 10. Overflow to infinity restores position and fails.
	/// </summary>
	internal bool 븹(out double value) {
		int start = position;
		value = 0.0;
		char c = 뽁();
		int digits = 0;
		if (sg_웜.뺽(c)) {
			value = c - 48;
			while (true) {
				digits++;
				뺆();
				c = 뽁();
				if (!sg_웜.뺽(c)) {
					return true;
				}
				if (digits < 15) {
					value = value * 10.0 + (double)(c - 48);
				} else {
					value *= 10.0;
					if (!(value <= double.MaxValue)) {
						break;
					}
				}
			}
			비(start);
			return false;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int 븹(ref sg_잗 text, ref sg_잢 scanner, sg_웜 numberFormat) {
		// Both raw arrays are passed from index 1, where the text starts, with the text's length
		// and the cursor's unread span.
		return numberFormat.븹(text.뼫(), 1, text.뻿(), scanner.buffer.뼫(), scanner.뼫() + 1, scanner.뼶() - scanner.뼫());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void 븹(ref sg_잗 target) {
		target.비(ref buffer, 뼫(), 뼶() - 뼫());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void 비(ref sg_잗 target, int offset, int length) {
		target.비(ref buffer, 뼫() + offset, length);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void 븹(out sg_잢 copy) {
		copy = new sg_잢(locale, buffer, position, end);
	}

	/// <summary>
	/// offset is taken from position, so the copy covers [position + offset, position + offset +
	/// length).
	/// </summary>
	internal void 븹(out sg_잢 copy, int offset, int length) {
		offset += 뼫();
		copy = new sg_잢(locale, buffer, offset, offset + length);
	}

	/// <summary>
	/// Finds the close char that balances at depth 0, counting nested opens. Returns its offset
	/// from position, or -1. For "a(b))" with '(' and ')' it returns 4.
	/// </summary>
	internal int 븹(char open, char close) {
		int depth = 0;
		for (int i = position; i < end; i++) {
			char c = buffer[i];
			if (c == close) {
				if (depth == 0) {
					return i - position;
				}
				depth--;
			} else if (c == open) {
				depth++;
			}
		}
		return -1;
	}

	internal int 빚(char target) {
		for (int i = position; i < end; i++) {
			if (buffer[i] == target) {
				return i - position;
			}
		}
		return -1;
	}

	/// <summary>
	/// True when the whole unread text could be a name and not a reference. It must start with a
	/// sg_웜.뺑 char, fail to parse as a range in settings' style, contain only sg_웜.뺆 chars after
	/// that, and be at most 255 chars long. position is restored in every case.
	/// </summary>
	internal bool 븹(sg_졇 settings) {
		int start = position;
		bool result = false;
		sg_읠 range;
		if (sg_웜.뺑(뽁()) && !븹(0, 0, out range, settings.섄(), false, false)) {
			int index = position + 1;
			while (true) {
				if (index < end) {
					if (sg_웜.뺆(buffer[index])) {
						index++;
						continue;
					}
					break;
				}
				if (index - start > 255) {
					break;
				}
				result = true;
				break;
			}
		}
		비(start);
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void 뺆() {
		position++;
	}

	internal bool 빻() {
		// Trailing spaces are allowed; the result is whether only they remained.
		뺽();
		return position == end;
	}

	internal void 빰() {
		position = 0;
		end = 0;
	}

	internal void 븹(int count) {
		position = (ushort)(position + count);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void 븹(out sg_잗 text, int offset, int length) {
		buffer.븹(out text, offset, length);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal string 비(int offset, int length) {
		return buffer.븹(offset, length);
	}

	/// <summary>
	/// Parses one cell reference in A1 or R1C1 style relative to baseRow and baseColumn. The row
	/// must be 0..1048575 and the column 0..16383, and the reference must not be followed by a
	/// sg_웜.뺆 char or '!'. On failure position is restored.
	/// </summary>
	internal bool 븹(int baseRow, int baseColumn, out sg_읕 cell, ReferenceStyle style) {
		ushort start = position;
		cell = default(sg_읕);
		int column;
		int row;
		bool columnRelative;
		bool rowRelative;
		if (style == ReferenceStyle.A1) {
			// The dwy marker before the column and before the row is optional, and each one makes
			// that part absolute.
			columnRelative = !뻿();
			column = ParseColumnLetters();
			rowRelative = !뻿();
			row = ParseRowNumber();
		} else {
			bool hasNumber;
			if (!ParseR1C1Part(locale.dxb, out row, out rowRelative, out hasNumber, baseRow) || !ParseR1C1Part(locale.dwz, out column, out columnRelative, out hasNumber, baseColumn)) {
				position = start;
				return false;
			}
		}
		if (row >= 0 && row <= 1048575 && column >= 0 && column <= 16383 && !sg_웜.뺆(뽁()) && !뼕()) {
			cell.빚(columnRelative);
			cell.븹(rowRelative);
			cell.비(column);
			cell.븹(row);
			return true;
		}
		position = start;
		return false;
	}

	/// <summary>
	/// Checks for an A1 cell without consuming it. The markers are optional, the parts must pass
	/// sg_웆 and no letter may follow.
	/// </summary>
	internal bool 빥() {
		bool result = false;
		ushort start = position;
		뻿();
		int column = ParseColumnLetters();
		if (sg_웆.빥(column)) {
			뻿();
			int row = ParseRowNumber();
			if (sg_웆.빏(row) && !char.IsLetter(뽁())) {
				result = true;
			}
		}
		position = start;
		return result;
	}

	/// <summary>
	/// Parses an A1 cell ignoring absolute markers; row and column change only on success.
	/// </summary>
	internal bool 븹(ref int row, ref int column) {
		ushort start = position;
		뻿();
		int parsedColumn = ParseColumnLetters();
		뻿();
		int parsedRow = ParseRowNumber();
		if (parsedRow >= 0 && parsedRow <= 1048575 && parsedColumn >= 0 && parsedColumn <= 16383 && !sg_웜.뺆(뽁())) {
			row = parsedRow;
			column = parsedColumn;
			return true;
		}
		position = start;
		return false;
	}

	/// <summary>
	/// Reads one to three column chars from the raw array; each value v from sg_웜.빏 adds as column
	/// * 26 + v + 1, and 1 is subtracted at the end. Values 0 and 1 give (1 * 26 + 1 + 1) - 1 = 27.
	/// A letter after the third char fails.
	/// </summary>
	private int ParseColumnLetters() {
		uint index = position;
		if (index < end) {
			char[] chars = buffer.뼫();
			char c = chars[(int)index + 1];
			int column = sg_웜.빏(c);
			if (column >= 0) {
				column++;
				// c is cleared so that running out of input counts as no further letter at the
				// check below.
				c = '\0';
				if (++index < end) {
					c = chars[(int)index + 1];
					int letter = sg_웜.빏(c);
					if (letter >= 0) {
						column = column * 26 + letter + 1;
						c = '\0';
						if (++index < end) {
							c = chars[(int)index + 1];
							letter = sg_웜.빏(c);
							if (letter >= 0) {
								column = column * 26 + letter + 1;
								c = '\0';
								if (++index < end) {
									c = chars[(int)index + 1];
								}
							}
						}
					}
				}
				if (!char.IsLetter(c)) {
					position = (ushort)index;
					return column - 1;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Parses marker, marker n or marker[n]. A bare marker gives origin, "[n]" gives origin + n
	/// (relative) and plain n gives n - 1 (absolute). With origin 5, "R[-2]" is 3, "R3" is 2 and
	/// "R" is 5. A following '!' fails.
	/// </summary>
	private bool ParseR1C1Part(char marker, out int value, out bool relative, out bool hasNumber, int origin) {
		relative = true;
		value = origin;
		hasNumber = false;
		if (!빥(marker)) {
			return false;
		}
		if (뽁() == '[' || sg_웜.뺽(뽁())) {
			relative = 뺆('[');
			if (!빏(out value)) {
				return false;
			}
			value = ((!relative) ? (value - 1) : (value + origin));
			if (relative && !뺆(']')) {
				return false;
			}
			hasNumber = true;
		}
		return !뼕();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private int ParseRowNumber() {
		int row;
		if (!빏(out row) || row < 1 || row > 1048576) {
			row = 0;
		}
		return row - 1;
	}

	/// <summary>
	/// Loose value parse: tries a number first, then a date or time that must end the text apart
	/// from trailing spaces. If neither fits it sets a Value error on state. Errors set inside
	/// ParseLooseNumber come back with its true result.
	/// </summary>
	internal double 븹(ref sg_쓌.rs state, char decimalSeparator, char groupSeparator) {
		double value = 0.0;
		if (ParseLooseNumber(ref state, ref value, ref decimalSeparator, ref groupSeparator)) {
			return value;
		}
		int format = 0;
		// The date1904 flag and default year come from state.
		if (ParseLooseDateTime(ref state, ref value, decimalSeparator, groupSeparator, ref format, state.셽(), state.사()) && (뽁() == '\0' || 빻())) {
			return value;
		}
		state.빏(ValueError.Value);
		return value;
	}

	private bool IsWhitespace(char c) {
		if (c != ' ' && c != '\t' && c != '\n') {
			return c == '\r';
		}
		return true;
	}

	private char SkipWhitespace(char c) {
		while (IsWhitespace(c)) {
			뺆();
			c = 뽁();
		}
		return c;
	}

	private char SkipWhitespace() {
		char c = 뽁();
		while (IsWhitespace(c)) {
			뺆();
			c = 뽁();
		}
		return c;
	}

	/// <summary>
	/// Always moves at least one char before skipping whitespace.
	/// </summary>
	private char NextNonWhitespace() {
		char c;
		do {
			뺆();
			c = 뽁();
		} while (IsWhitespace(c));
		return c;
	}

	/// <summary>
	/// Lenient number parse that ignores whitespace and group separators between digits. Bad
	/// separators, a second decimal point and overflow return true with a Value error set on state,
	/// while input that is not a number returns false. "1,234.5" with ',' as group separator gives
	/// mantissa 12345, exponent -1 and value 1234.5.
	/// </summary>
	private bool ParseLooseNumber(ref sg_쓌.rs state, ref double value, ref char decimalSeparator, ref char groupSeparator) {
		value = 0.0;
		int start = position;
		ui signFlags = 0;
		ui typeFlags = 0;
		bool hasDigits = false;
		int digitCount = 0;
		double mantissa = 0.0;
		sg_웜 numberFormat = locale;
		if (decimalSeparator == '\0') {
			decimalSeparator = numberFormat.뺑();
		}
		if (groupSeparator == '\0') {
			// The group separator defaults to locale.빰(), or to locale.뺑() when 빰() equals the
			// decimal separator.
			groupSeparator = ((decimalSeparator == numberFormat.빰()) ? numberFormat.뺑() : numberFormat.빰());
		}
		int exponent = 0;
		char c = SkipWhitespace(뽁());
		while (true) {
			// Leading whitespace, group separators and one '%' are skipped before anything else.
			if (c == '%' && typeFlags == 0) {
				typeFlags = ui.비;
				exponent -= 2;
			} else if (c != groupSeparator && !IsWhitespace(c)) {
				break;
			}
			c = NextNonWhitespace();
		}
		// Input that is empty after the leading skip parses as 0.
		if (뽌()) {
			return true;
		}
		// Equal decimal and group separators cannot be told apart, so the input is an error.
		if (decimalSeparator == groupSeparator) {
			state.비(ValueError.Value);
			return true;
		}
		while (true) {
			if (c >= '0' && c <= '9') {
				hasDigits = true;
				if (c != '0') {
					mantissa = (uint)(c - 48);
					digitCount = 1;
				}
				while (true) {
					c = NextNonWhitespace();
					if (c >= '0' && c <= '9') {
						if (digitCount != 0) {
							if (digitCount < 15) {
								mantissa *= 10.0;
							} else {
								exponent++;
							}
						}
						if (c != '0') {
							if (digitCount < 15) {
								mantissa += (uint)(c - 48);
							} else if (digitCount == 15 && c >= '5') {
								mantissa += 1.0;
							}
							digitCount++;
						} else if (digitCount != 0) {
							digitCount++;
						}
					} else if (c != groupSeparator) {
						break;
					}
				}
				break;
			}
			if (c == groupSeparator) {
				뺆();
			} else if (c == decimalSeparator) {
				break;
			} else if (c == '-' && signFlags == 0) {
				signFlags = ui.뺑;
				뺆();
			} else if (c == '(' && signFlags == 0) {
				signFlags = ui.뺑 | ui.뺧;
				뺆();
			} else if (c == '+' && signFlags == 0) {
				signFlags = ui.뺜;
				뺆();
			} else if ((c == '$' || c == '€') && typeFlags == 0) {
				typeFlags = ui.븹;
				뺆();
			} else if (c == '%' && typeFlags == 0) {
				typeFlags = ui.비;
				exponent = -2;
				뺆();
			} else if (빏(numberFormat.뺧()) && typeFlags == 0) {
				typeFlags = ui.븹;
			} else if (IsWhitespace(c)) {
				뺆();
			} else {
				비(start);
				return false;
			}
			c = 뽁();
		}
		if (c == decimalSeparator) {
			signFlags |= ui.빻;
			while (true) {
				c = NextNonWhitespace();
				if (c < '0' || c > '9') {
					break;
				}
				hasDigits = true;
				if (digitCount != 0) {
					if (digitCount < 15) {
						mantissa *= 10.0;
					} else {
						exponent++;
					}
				}
				exponent--;
				if (c != '0') {
					if (digitCount < 15) {
						mantissa += (uint)(c - 48);
					} else if (digitCount == 15 && c >= '5') {
						mantissa += 1.0;
					}
					digitCount++;
				} else if (digitCount != 0) {
					digitCount++;
				}
			}
		}
		if (!hasDigits) {
			비(start);
			return false;
		}
		// A decimal separator after the fractional digits is a second decimal point.
		if (c == decimalSeparator) {
			state.비(ValueError.Value);
			return true;
		}
		if (빰(c)) {
			typeFlags |= ui.빏;
			c = NextNonWhitespace();
			// Whitespace is allowed inside the exponent, but a decimal separator there is an
			// error.
			if (c == decimalSeparator) {
				state.비(ValueError.Value);
				return true;
			}
			bool negativeExponent = false;
			if (c == '+') {
				c = NextNonWhitespace();
			} else if (c == '-') {
				negativeExponent = true;
				c = NextNonWhitespace();
			}
			int exponentValue = 0;
			if (sg_웜.뺽(c)) {
				do {
					exponentValue = exponentValue * 10 + (c - 48);
					// A negative running value means the exponent overflowed int, and the input is
					// not taken as a number.
					if (exponentValue < 0) {
						비(start);
						return false;
					}
					c = NextNonWhitespace();
					if (c == decimalSeparator) {
						state.비(ValueError.Value);
						return true;
					}
				}
				while (sg_웜.뺽(c));
			} else {
				비(start);
				return false;
			}
			exponent += (negativeExponent ? (-exponentValue) : exponentValue);
		}
		while (true) {
			if (c == ')' && (signFlags & ui.뺧) != 0) {
				signFlags &= ~ui.뺧;
				뺆();
			} else if (c == '%' && (typeFlags & ui.븹) == 0) {
				exponent -= 2;
				typeFlags |= ui.비;
				뺆();
			} else if (빏(numberFormat.뺧()) || 뺆('$') || 뺆('€')) {
				if ((typeFlags & (ui.븹 | ui.비)) != 0 || c == '$') {
					비(start);
					return false;
				}
				typeFlags |= ui.븹;
			} else {
				// Group separators are skipped after the number only when no decimal point was
				// seen; whitespace is always skipped.
				if ((c != groupSeparator || (signFlags & ui.빻) != 0) && !IsWhitespace(c)) {
					break;
				}
				뺆();
			}
			c = 뽁();
		}
		// Unlike the strict scanner, the whole input must be consumed.
		if ((signFlags & ui.뺧) != 0 || c != '\0') {
			비(start);
			return false;
		}
		if (exponent != 0) {
			value = sg_빥<ulong>.븹((ulong)mantissa, exponent, false);
			if (value <= double.MaxValue) {
				if (value >= 2.2250738585072014E-308) {
					if ((signFlags & ui.뺑) != 0) {
						value = -value;
					}
				} else {
					value = 0.0;
				}
			} else {
				state.비(ValueError.Value);
				return true;
			}
		} else if ((signFlags & ui.뺑) != 0 && mantissa != 0.0) {
			value = -mantissa;
		} else {
			value = mantissa;
		}
		return true;
	}

	private void SkipSeparators(char separator) {
		char c = 뽁();
		while (c == separator || IsWhitespace(c)) {
			뺆();
			c = 뽁();
		}
	}

	/// <summary>
	/// Loose form of the date parser at 514, using ParseLooseInteger and skipping whitespace and
	/// group separators around parts. The default year comes from state.사(). After the month name
	/// any further number must follow a date separator, and the year-with-day-1 fallback does not
	/// depend on attached.
	/// </summary>
	private bool ParseLooseDate(ref sg_쓌.rs state, out int serial, char decimalSeparator, char groupSeparator, ref int format, bool date1904, int defaultYear = -1) {
		serial = 0;
		int first = 0;
		int second = 0;
		int third = 0;
		int firstDigits = 0;
		int secondDigits = 0;
		int thirdDigits = 0;
		int count = 0;
		int start = position;
		char c = SkipWhitespace(뽁());
		while (c == groupSeparator) {
			c = NextNonWhitespace();
		}
		bool numericForm = true;
		while (true) {
			bool parsed;
			switch (count) {
			case 0:
				parsed = ParseLooseInteger(out first, decimalSeparator, groupSeparator, ref firstDigits);
				break;
			case 1:
				parsed = ParseLooseInteger(out second, decimalSeparator, groupSeparator, ref secondDigits);
				break;
			default:
				parsed = ParseLooseInteger(out third, decimalSeparator, groupSeparator, ref thirdDigits);
				break;
			}
			if (!parsed) {
				numericForm = false;
				break;
			}
			count++;
			c = SkipWhitespace(뽁());
			while (c == groupSeparator) {
				c = NextNonWhitespace();
			}
			if (!뻩()) {
				break;
			}
			c = SkipWhitespace(뽁());
			while (c == groupSeparator) {
				c = NextNonWhitespace();
			}
			if (sg_웜.뺽(c)) {
				if (count != 3) {
					continue;
				}
				비(start);
				return false;
			}
			break;
		}
		if (numericForm && count == 3) {
			int value;
			if (first < 1900 || first > 9999 || (value = 븹(first, second, third, firstDigits, secondDigits, thirdDigits, date1904)) < 0) {
				locale.븹(ref first, ref second, ref third, ref firstDigits, ref secondDigits, ref thirdDigits);
				value = 븹(third, first, second, thirdDigits, firstDigits, secondDigits, date1904);
			}
			if (value >= 0) {
				serial = value;
				format = 14;
				return true;
			}
			비(start);
			return false;
		}
		if (numericForm && count == 2) {
			if (defaultYear < 0) {
				defaultYear = state.사();
			}
			int dateFormat = 16;
			int value = 븹(defaultYear, first, second, 4, firstDigits, secondDigits, date1904);
			if (value < 0) {
				value = 븹(second, first, 1, secondDigits, firstDigits, 1, date1904);
				dateFormat = 17;
			}
			if (value >= 0) {
				serial = value;
				format = dateFormat;
				return true;
			}
			비(start);
			return false;
		}
		비(start);
		first = (second = -1);
		int month = -1;
		SkipSeparators(groupSeparator);
		if (sg_웜.뺽(뽁())) {
			if (!ParseLooseInteger(out first, decimalSeparator, groupSeparator, ref firstDigits)) {
				비(start);
				return false;
			}
			SkipWhitespace();
			뻩();
		}
		SkipSeparators(groupSeparator);
		if (ParseLooseMonthName(out month, groupSeparator)) {
			SkipSeparators(groupSeparator);
			bool valid = true;
			if (뻩()) {
				SkipSeparators(groupSeparator);
				if (!sg_웜.뺽(뽁()) && first != -1) {
					valid = false;
				} else if (sg_웜.뺽(뽁())) {
					if (first == -1) {
						valid = ParseLooseInteger(out first, decimalSeparator, groupSeparator, ref firstDigits);
						if (valid) {
							SkipSeparators(groupSeparator);
							if (뻩()) {
								SkipSeparators(groupSeparator);
								valid = sg_웜.뺽(뽁()) && ParseLooseInteger(out second, decimalSeparator, groupSeparator, ref secondDigits);
							} else if (뺆(locale.뺽())) {
								valid = IsWhitespace(뽁());
								if (valid) {
									SkipWhitespace();
									valid = sg_웜.뺽(뽁()) && ParseLooseInteger(out second, decimalSeparator, groupSeparator, ref secondDigits);
								}
							}
						}
					} else {
						valid = ParseLooseInteger(out second, decimalSeparator, groupSeparator, ref secondDigits);
					}
				}
			}
			if (valid) {
				if (second == -1) {
					if (defaultYear < 0) {
						defaultYear = state.사();
					}
					int value = 븹(defaultYear, month, first, 4, 2, firstDigits, date1904);
					if (value >= 0) {
						serial = value;
						format = 16;
						SkipSeparators(groupSeparator);
						return true;
					}
					value = 븹(first, month, 1, firstDigits, 2, 1, date1904);
					if (value >= 0) {
						serial = value;
						format = 17;
						SkipSeparators(groupSeparator);
						return true;
					}
				} else {
					int value = 븹(second, month, first, secondDigits, 2, firstDigits, date1904);
					if (value >= 0) {
						serial = value;
						format = 15;
						SkipSeparators(groupSeparator);
						return true;
					}
				}
			}
		}
		비(start);
		return false;
	}

	/// <summary>
	/// Same date and time combination as 731, but failure restores only position and no trailing
	/// check is made.
	/// </summary>
	private bool ParseLooseDateTime(ref sg_쓌.rs state, ref double value, char decimalSeparator, char groupSeparator, ref int format, bool date1904, int defaultYear = -1) {
		int start = position;
		int date = 0;
		double time;
		if (ParseLooseDate(ref state, out date, decimalSeparator, groupSeparator, ref format, date1904, defaultYear)) {
			if (ParseLooseTime(out time, decimalSeparator, groupSeparator, ref format)) {
				time += (double)date;
				if (sg_쒊.빏(time, date1904)) {
					value = time;
					format = 22;
					return true;
				}
			} else {
				value = date;
				return true;
			}
		} else if (ParseLooseTime(out time, decimalSeparator, groupSeparator, ref format)) {
			if (ParseLooseDate(ref state, out date, decimalSeparator, groupSeparator, ref format, date1904, defaultYear)) {
				time += (double)date;
				if (sg_쒊.빏(time, date1904)) {
					value = time;
					format = 22;
					return true;
				}
			} else {
				value = time;
				return true;
			}
		}
		비(start);
		return false;
	}

	/// <summary>
	/// Two digits or fewer always pass. Three or four pass only for values of 100 or more, so "007"
	/// fails. More than four never pass.
	/// </summary>
	private bool IsPlausibleWidth(int digits, int value) {
		if (digits > 2) {
			if (digits <= 4) {
				return value >= 100;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Loose form of the time parser at 1652. It allows h:m.f, read by the formula below as minutes
	/// and seconds, so "1:30.5" gives (60 + 30 + 0.5) / 86400. Seconds are limited to two digits. A
	/// minute out of range fails only when the hour is 24 or more.
	/// </summary>
	private bool ParseLooseTime(out double value, char decimalSeparator, char groupSeparator, ref int format) {
		int hour = 0;
		int hourDigits = 0;
		int minute = 0;
		int minuteDigits = 0;
		int second = 0;
		int secondDigits = 0;
		double fraction = 0.0;
		int start = position;
		int timeFormat = 20;
		while (ParseLooseInteger(out hour, decimalSeparator, groupSeparator, ref hourDigits)) {
			SkipWhitespace();
			if (뺜()) {
				if (ParseLooseInteger(out minute, decimalSeparator, groupSeparator, ref minuteDigits)) {
					char c = SkipWhitespace();
					int afterMinute = position;
					if (c == decimalSeparator) {
						int fractionDigits = 0;
						int fractionValue = 0;
						while (true) {
							c = NextNonWhitespace();
							if (c >= '0' && c <= '9') {
								fractionDigits++;
								fractionValue = fractionValue * 10 + (c - 48);
							} else if (c != groupSeparator) {
								break;
							}
						}
						if (fractionDigits > 0) {
							뺜();
							if (hour < 0 || minute < 0 || minute > 59 || fractionValue < 0) {
								비(start);
								value = 0.0;
								return false;
							}
							value = (hour * 60 + minute + fractionValue * Math.Pow(10.0, -fractionDigits)) / 86400.0;
							return true;
						}
					} else if (뺜()) {
						if (ParseLooseInteger(out second, decimalSeparator, groupSeparator, 2, ref secondDigits)) {
							SkipWhitespace();
							뺜();
							c = SkipWhitespace();
							timeFormat = 21;
							if (c == locale.뺑()) {
								int fractionFormat = 0;
								// A seconds fraction that does not scan as a plain decimal is not
								// used; one char is stepped over and the format stays 21.
								if (!븹(ref fraction, ref fractionFormat, false, true) || fractionFormat != 0) {
									뺆();
								} else {
									timeFormat = 47;
								}
							}
						}
					} else {
						비(afterMinute);
					}
					bool hasMeridiem;
					if (!ParseMeridiem(ref hour, ref timeFormat, out hasMeridiem)) {
						break;
					}
				}
				if (!IsPlausibleWidth(hourDigits, hour) || !IsPlausibleWidth(minuteDigits, minute) || !IsPlausibleWidth(secondDigits, second)) {
					break;
				}
				bool overflow = false;
				if (hour < 0 || hour > 23) {
					overflow = true;
				}
				if (minute < 0 || minute > 59) {
					if (hour >= 24) {
						break;
					}
					overflow = true;
				}
				if (second < 0 || second > 59) {
					overflow = true;
				}
				if (overflow) {
					timeFormat = 46;
				} else if (fraction != 0.0) {
					timeFormat = 47;
				}
				value = (hour * 60 * 60 + minute * 60 + second + fraction) / 86400.0;
				format = timeFormat;
				return true;
			}
			bool meridiem;
			if (!(ParseMeridiem(ref hour, ref timeFormat, out meridiem) & meridiem)) {
				break;
			}
			value = (double)hour / 24.0;
			format = timeFormat;
			return true;
		}
		비(start);
		value = 0.0;
		return false;
	}

	/// <summary>
	/// digits counts only sg_웜.뺽 chars in the consumed span, so skipped separators and spaces do
	/// not count. The 1000000 limit leaves overflow as the only bound.
	/// </summary>
	private bool ParseLooseInteger(out int value, char decimalSeparator, char groupSeparator, ref int digits) {
		SkipSeparators(groupSeparator);
		if (sg_웜.뺽(뽁())) {
			int index = position;
			if (ScanLooseInteger(out value, decimalSeparator, groupSeparator, 1000000)) {
				digits = 0;
				while (index < position) {
					if (sg_웜.뺽(this[index - position])) {
						digits++;
					}
					index++;
				}
				return true;
			}
		}
		value = 0;
		return false;
	}

	private bool ParseLooseInteger(out int value, char decimalSeparator, char groupSeparator, int maxDigits, ref int digits) {
		SkipSeparators(groupSeparator);
		if (sg_웜.뺽(뽁())) {
			int index = position;
			if (ScanLooseInteger(out value, decimalSeparator, groupSeparator, maxDigits)) {
				digits = 0;
				while (index < position) {
					if (sg_웜.뺽(this[index - position])) {
						digits++;
					}
					index++;
				}
				return true;
			}
		}
		value = 0;
		return false;
	}

	/// <summary>
	/// Raw-array integer scan with an optional '-' that skips whitespace and group separators
	/// between digits and stops after maxDigits digits. With maxDigits 2, "123" yields 12 and
	/// leaves position on the '3'.
	/// </summary>
	private bool ScanLooseInteger(out int value, char decimalSeparator, char groupSeparator, int maxDigits) {
		int digits = 1;
		int index = position + 1;
		if (index <= end) {
			bool negative = false;
			char[] chars = buffer.뼫();
			int number = chars[index] - 48;
			if (number == -3) {
				if (++index > end) {
					value = 0;
					return false;
				}
				negative = true;
				number = chars[index] - 48;
			}
			if (number >= 0 && number <= 9) {
				while (++index <= end) {
					char c = chars[index];
					// Whitespace and separators are consumed as part of the number, so position
					// can end after them.
					if (!IsWhitespace(c) && c != groupSeparator) {
						int digit = c - 48;
						if (digit < 0 || digit > 9) {
							break;
						}
						if (digits++ >= maxDigits) {
							break;
						}
						number = number * 10 + digit;
						if (number < 0) {
							value = 0;
							return false;
						}
					}
				}
				position = (ushort)(index - 1);
				if (!negative) {
					value = number;
					return true;
				}
				value = -number;
				return true;
			}
		}
		value = 0;
		return false;
	}

	private bool ParseLooseMonthName(out int month, char groupSeparator) {
		bool abbreviated;
		return locale.븹(ref this, out month, out abbreviated, groupSeparator);
	}

	/// <summary>
	/// Matches text under locale.비 mapping while skipping whitespace and separator in the input; on
	/// success it consumes everything it scanned. Running out of input reads '\0', which ends the
	/// match with false.
	/// </summary>
	internal bool 븹(string text, char separator) {
		int length = text.Length;
		if (length > end - position) {
			return false;
		}
		sg_웜 numberFormat = 뽗();
		int offset = 0;
		for (int i = 0; i < length; i++) {
			if (IsWhitespace(this[offset]) || this[offset] == separator) {
				if (i == length) {
					return false;
				}
				i--;
			} else if (numberFormat.비(text[i]) != numberFormat.비(this[offset])) {
				return false;
			}
			offset++;
		}
		븹(offset);
		return true;
	}
}
