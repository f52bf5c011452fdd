/*
 * Implements a cursor over a shared character buffer that scans spreadsheet input text: A1 and
 * R1C1 cell and range references, numbers with sign, currency, percent, exponent and fraction
 * forms, dates, times, error and boolean literals, plain and quoted names, bracketed runs and
 * comparison operators. Each cursor is a window from position up to end; readers advance position
 * on a match, and most restore a saved position on failure so callers can try one form after
 * another. Separators, reference prefixes and character tests come from the shared context object.
 * Number, date and time readers also report a format code alongside the value. The localized
 * variants near the end take explicit decimal and group separators, allow whitespace inside
 * numbers and record Value errors in a state object.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;

namespace sg釪銴
{
	/// <summary>
	/// A lightweight cursor: a context, a buffer, and a position..end window into that buffer, both
	/// stored as ushort, so offsets above 65535 cannot be represented.
	/// </summary>
	[DefaultMember("Item")]
	internal struct sg_굯
	{
		/// <summary>
		/// Bit flags returned by the core number scanner. 쩪 marks a minus or opening parenthesis, 쯸
		/// a parenthesis still open, 쬱 a plus, 죜 a decimal point, 즣 a group separator, 쐲 currency,
		/// 쓹 percent, 엀 an exponent, 욇 and 읎 a fraction with a one-digit or a longer denominator; 춆
		/// is the failure result.
		/// </summary>
		[Flags]
		internal enum abs
		{
			쐲 = 1,
			쓹 = 2,
			엀 = 4,
			욇 = 8,
			읎 = 0x10,
			/// <summary>
			/// Equals the union of the five lowest flags (1 | 2 | 4 | 8 | 0x10).
			/// </summary>
			정 = 0x1F,
			죜 = 0x20,
			즣 = 0x40,
			쩪 = 0x80,
			쬱 = 0x100,
			쯸 = 0x200,
			/// <summary>
			/// Equals 쩪 | 쬱, the two sign flags.
			/// </summary>
			첿 = 0x180,
			춆 = 0x40000000
		}

		/// <summary>
		/// Supplies locale-dependent characters and strings (separators, reference prefixes,
		/// literal texts) and the character tests used throughout.
		/// </summary>
		private readonly sg_ꃿ context;

		/// <summary>
		/// Raw readers index the underlying array at position + 1: the XmlReader loader keeps the
		/// text from index 1 and the count in slot 0.
		/// </summary>
		private sg_겨 buffer;

		/// <summary>
		/// Exclusive end of the window; most lookups return '\0' at or past it.
		/// </summary>
		private ushort end;

		/// <summary>
		/// Start of the unread text; parsers move it forward on a match and reset it on failure.
		/// </summary>
		private ushort position;

		/// <summary>
		/// Returns only the unread window, position to end, not the whole buffer.
		/// </summary>
		public override string ToString()
		{
			return buffer.죜(position, end - position);
		}

		internal int 읎()
		{
			return buffer.엀(position, end - position);
		}

		internal int 정()
		{
			return buffer.욇(position, end - position);
		}

		/// <summary>
		/// ASCII letter test; the range 'A'..'z' also contains '[' through '`', which the inner
		/// check excludes.
		/// </summary>
		internal static bool 욇(char ch)
		{
			if (ch >= 'A' && ch <= 'z')
			{
				return ch <= 'Z' || ch >= 'a';
			}
			return false;
		}

		/// <summary>
		/// True only when enabled and either both chars pass the ASCII letter test or the first is
		/// a digit, in which case the second char is not checked.
		/// </summary>
		internal static bool 쐲(char first, char second, bool enabled)
		{
			if (enabled)
			{
				if (욇(first))
				{
					return 욇(second);
				}
				if (first <= '9' && first >= '0')
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Starts with an empty window over sg_겨.eux, prepared through 쩪 with the requested
		/// capacity.
		/// </summary>
		internal sg_굯(sg_ꃿ ctx, int capacity)
		{
			context = ctx;
			buffer = sg_겨.eux;
			end = (position = 0);
			buffer.쩪(capacity);
		}

		internal sg_굯(sg_ꃿ ctx, string text)
		{
			context = ctx;
			buffer = new sg_겨(text);
			position = 0;
			end = (ushort)text.Length;
		}

		/// <summary>
		/// Ordinal, exact prefix test against the unread text; position does not move.
		/// </summary>
		internal bool 쐲(string prefix)
		{
			if (첿() < prefix.Length)
			{
				return false;
			}
			for (int i = 0; i < prefix.Length; i++)
			{
				if (쐲(i) != prefix[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Loads an XML value into the raw array: text starts at index 1 and slot 0 holds the
		/// count. The array grows by half, capped at 65535, while a read leaves fewer than three
		/// free slots; for example a 100-slot array filled to count 98 (99 slots used) grows to 150
		/// and reading continues.
		/// </summary>
		internal void 쐲(XmlReader reader, bool normalize)
		{
			buffer.쩪();
			char[] chars = buffer.욇();
			int length = 1;
			while (true)
			{
				length += reader.ReadValueChunk(chars, length, chars.Length - length);
				// Slot 0 is rewritten after every chunk so the stored count matches the chars read
				// so far.
				chars[0] = (char)(length - 1);
				// More than two free slots after a read is taken as the value having been fully
				// read.
				if (chars.Length - length > 2)
				{
					break;
				}
				// An array already at the 65535 cap cannot grow further, since end is a ushort.
				if (chars.Length >= 65535)
				{
					throw new Exception("XML Value too large to read.");
				}
				buffer.칍(Math.Min(chars.Length * 3 / 2, 65535));
				chars = buffer.욇();
			}
			position = 0;
			end = (ushort)(length - 1);
			// With normalize, the buffer is passed through its 엀 step and end is then taken from
			// buffer.즣 instead of the read count.
			if (normalize)
			{
				buffer.엀();
				end = (ushort)buffer.즣();
			}
		}

		/// <summary>
		/// Replaces the buffer text and resets the window to cover all of it.
		/// </summary>
		internal void 쓹(string text)
		{
			buffer.정(text);
			end = (ushort)text.Length;
			position = 0;
		}

		/// <summary>
		/// Covers the whole of an existing buffer, using its 즣 value as end.
		/// </summary>
		internal sg_굯(sg_ꃿ ctx, sg_겨 source)
		{
			context = ctx;
			buffer = source;
			end = (ushort)source.즣();
			position = 0;
		}

		/// <summary>
		/// Sub-cursors over the same buffer with an explicit window; name readers build these so a
		/// token refers into the input rather than a new string.
		/// </summary>
		internal sg_굯(sg_ꃿ ctx, sg_겨 source, int start, int stop)
		{
			context = ctx;
			buffer = source;
			end = (ushort)stop;
			position = (ushort)start;
		}

		internal sg_굯(ref sg_굯 other, int start, int stop)
		{
			context = other.context;
			buffer = other.buffer;
			end = (ushort)stop;
			position = (ushort)start;
		}

		/// <summary>
		/// Lookahead relative to position; returns '\0' at or beyond end. Negative offsets are
		/// used, for example 쐲(-1) in the number scanner looks at the char just consumed.
		/// </summary>
		[SpecialName]
		internal char 쐲(int offset)
		{
			if (position + offset < end)
			{
				return buffer.읎(position + offset);
			}
			return '\0';
		}

		[SpecialName]
		internal sg_ꃿ 죜()
		{
			return context;
		}

		/// <summary>
		/// True when the window is empty.
		/// </summary>
		[SpecialName]
		internal bool 즣()
		{
			return position == end;
		}

		/// <summary>
		/// Current char, or '\0' at end; every scanner relies on this '\0' as the stop char, so 힡
		/// needs no bounds check of its own.
		/// </summary>
		[SpecialName]
		internal char 쩪()
		{
			if (position < end)
			{
				return buffer.읎(position);
			}
			return '\0';
		}

		[SpecialName]
		internal int 쬱()
		{
			return end;
		}

		[SpecialName]
		internal void 쓹(int value)
		{
			end = (ushort)value;
		}

		[SpecialName]
		internal int 쯸()
		{
			return position;
		}

		[SpecialName]
		internal void 엀(int value)
		{
			position = (ushort)value;
		}

		/// <summary>
		/// Count of unread chars, end minus position.
		/// </summary>
		[SpecialName]
		internal int 첿()
		{
			return end - position;
		}

		/// <summary>
		/// Adopts another cursor's end, keeping this position.
		/// </summary>
		internal void 쐲(sg_굯 other)
		{
			end = other.end;
		}

		internal void 쐲(ref sg_겨 target)
		{
			target.쐲(ref buffer, 쯸(), 쬱() - 쯸());
		}

		/// <summary>
		/// Consumes ch only on an exact match of the current char.
		/// </summary>
		internal bool 읎(char ch)
		{
			if (쩪() != ch)
			{
				return false;
			}
			힡();
			return true;
		}

		/// <summary>
		/// Passes the current char through context.켔 before comparing, but not ch, so callers must
		/// pass ch in the form 켔 produces.
		/// </summary>
		internal bool 정(char ch)
		{
			if (context.켔(쩪()) != ch)
			{
				return false;
			}
			힡();
			return true;
		}

		/// <summary>
		/// Readers of references use this to refuse a match that is directly followed by '!'.
		/// </summary>
		internal bool 춆()
		{
			return 쩪() == '!';
		}

		/// <summary>
		/// Reads a range reference. It first tries cell[:cell]; failing that, A1 style tries whole
		/// rows ("2:5") and whole columns ("B:D"), and R1C1 style tries row-only and column-only
		/// parts. With requireOrigin, row forms need baseColumn 0 and column forms need baseRow 0.
		/// skipNormalize suppresses the range's 풅 step. On failure position returns to where it
		/// started.
		/// </summary>
		internal bool 쐲(int baseRow, int baseColumn, out sg_ꣅ range, SpreadsheetGear.ReferenceStyle style, bool requireOrigin, bool skipNormalize)
		{
			ushort saved = position;
			range = default(sg_ꣅ);
			훚();
			if (쐲(baseRow, baseColumn, out range.cow, style))
			{
				int afterFirst = position;
				훚();
				// The range separator is context.ers; without it the single cell becomes a range
				// whose two corners are equal.
				if (!읎(context.ers))
				{
					// Rewinds to just after the first cell so whitespace skipped while looking for
					// the separator is not consumed.
					엀(afterFirst);
					range.cox = range.cow;
				}
				else
				{
					훚();
					if (!쐲(baseRow, baseColumn, out range.cox, style))
					{
						range.cox = range.cow;
						int column;
						bool columnRelative;
						bool hasColumn;
						// In R1C1 a column-only part after the separator (such as R1C1:C3) is
						// applied to the range as its column and relative flag instead of a second
						// cell.
						if (style == SpreadsheetGear.ReferenceStyle.R1C1 && ReadReferencePart(context.err, out column, out columnRelative, out hasColumn, baseColumn))
						{
							range.쓹(column);
							range.cox.쐲(columnRelative);
							range.쐲(true);
							if (!skipNormalize)
							{
								range.풅();
							}
							return true;
						}
						// No second part was found, so the separator is given back and the first
						// cell alone is the result.
						엀(afterFirst);
					}
					else
					{
						range.쐲(true);
						if (!skipNormalize)
						{
							range.풅();
						}
					}
				}
				return true;
			}
			if (style == SpreadsheetGear.ReferenceStyle.A1)
			{
				bool firstAbsolute = 켔();
				int first;
				// ReadRow returns -1 when no number starts here, so a leading letter falls through
				// to the column form below.
				if (!requireOrigin || baseColumn == 0)
				{
					if ((first = ReadRow()) >= 0)
					{
						if (읎(context.ers))
						{
							bool lastAbsolute = 켔();
							int last = ReadRow();
							// Bounds are swapped so first <= last, with their absolute markers
							// swapped too; for example "5:$2" becomes rows 1..4 with the first row
							// absolute.
							if (first > last)
							{
								sg_麪.쐲(ref first, ref last);
								sg_麪.쐲(ref firstAbsolute, ref lastAbsolute);
							}
							if (sg_齱.엀(first, last) && !sg_ꃿ.쓹(쩪()) && !춆())
							{
								// A whole-row range spans columns 0 to 16383, the limit that
								// ReadColumn and the cell check use.
								range = new sg_ꣅ(first, 0, last, 16383);
								range.cow.욇(!firstAbsolute);
								range.cox.욇(!lastAbsolute);
								range.cox.쐲(false);
								range.cow.쐲(false);
								return true;
							}
						}
						// A row number without a valid separator and end row fails the whole
						// parse; the column form is not tried.
						position = saved;
						return false;
					}
				}
				if (!requireOrigin || baseRow == 0)
				{
					if ((first = ReadColumn()) >= 0 && 읎(context.ers))
					{
						bool lastAbsolute = 켔();
						int last = ReadColumn();
						if (first > last)
						{
							sg_麪.쐲(ref first, ref last);
							sg_麪.쐲(ref firstAbsolute, ref lastAbsolute);
						}
						if (sg_齱.읎(first, last) && !sg_ꃿ.쓹(쩪()) && !춆())
						{
							// A whole-column range spans rows 0 to 1048575, the same row limit as
							// the cell check.
							range = new sg_ꣅ(0, first, 1048575, last);
							range.cow.쐲(!firstAbsolute);
							range.cox.쐲(!lastAbsolute);
							range.cox.욇(false);
							range.cow.욇(false);
							return true;
						}
					}
				}
			}
			else
			{
				int start;
				bool startRelative;
				bool hasStart;
				// R1C1 row form using the prefix char context.ert; spaces after it are counted so
				// they can be given back.
				if (ReadReferencePart(context.ert, out start, out startRelative, out hasStart, baseRow))
				{
					int afterStart = 쯸();
					int spaces = 훚();
					if (읎(context.ers))
					{
						훚();
						int stop;
						bool stopRelative;
						bool hasStop;
						if (!ReadReferencePart(context.ert, out stop, out stopRelative, out hasStop, baseRow))
						{
							// "R:" with no second row fails only when the first part had no
							// number; otherwise the range collapses to the first row and the
							// separator is given back.
							if (!hasStart)
							{
								position = saved;
								return false;
							}
							stop = start;
							stopRelative = startRelative;
							엀(afterStart);
						}
						if (start > stop)
						{
							sg_麪.쐲(ref start, ref stop);
							sg_麪.쐲(ref startRelative, ref stopRelative);
						}
						// A row range not followed by a name char is a whole-row range; otherwise
						// a column part may follow, giving a single-column range over those rows.
						if (sg_齱.엀(start, stop))
						{
							if (!sg_ꃿ.쓹(쩪()))
							{
								range = new sg_ꣅ(start, 0, stop, 16383);
								range.cow.욇(startRelative);
								range.cox.욇(stopRelative);
								range.cox.쐲(false);
								range.cow.쐲(false);
								return true;
							}
							int column;
							bool columnRelative;
							bool hasColumn;
							if (ReadReferencePart(context.err, out column, out columnRelative, out hasColumn, baseColumn) && !sg_ꃿ.쓹(쩪()))
							{
								range = new sg_ꣅ(start, column, stop, column);
								range.cow.욇(startRelative);
								range.cox.욇(stopRelative);
								range.cox.쐲(columnRelative);
								range.cow.쐲(columnRelative);
								return true;
							}
						}
					}
					else
					{
						// Without a separator, spaces skipped after a numbered row part are given
						// back before the single-row range is returned.
						if (hasStart && spaces != 0)
						{
							엀(position - spaces);
						}
						if (!sg_ꃿ.쓹(쩪()))
						{
							range = new sg_ꣅ(start, 0, start, 16383);
							range.cow.욇(startRelative);
							range.cox.욇(startRelative);
							range.cox.쐲(false);
							range.cow.쐲(false);
							return true;
						}
						엀(afterStart);
					}
				}
				else if (ReadReferencePart(context.err, out start, out startRelative, out hasStart, baseColumn))
				{
					int afterStart = 쯸();
					int spaces = 훚();
					if (읎(context.ers))
					{
						훚();
						int stop;
						bool stopRelative;
						bool hasStop;
						if (!ReadReferencePart(context.err, out stop, out stopRelative, out hasStop, baseColumn))
						{
							if (!hasStart)
							{
								position = saved;
								return false;
							}
							stop = start;
							stopRelative = startRelative;
							엀(afterStart);
						}
						if (start > stop)
						{
							sg_麪.쐲(ref start, ref stop);
							sg_麪.쐲(ref startRelative, ref stopRelative);
						}
						if (sg_齱.읎(start, stop) && !sg_ꃿ.쓹(쩪()))
						{
							range = new sg_ꣅ(0, start, 1048575, stop);
							range.cow.쐲(startRelative);
							range.cox.쐲(stopRelative);
							range.cox.욇(false);
							range.cow.욇(false);
							return true;
						}
					}
					else
					{
						if (hasStart && spaces != 0)
						{
							엀(position - spaces);
						}
						if (!sg_ꃿ.쓹(쩪()))
						{
							range = new sg_ꣅ(0, start, 1048575, start);
							range.cow.쐲(startRelative);
							range.cox.쐲(startRelative);
							range.cox.욇(false);
							range.cow.욇(false);
							return true;
						}
					}
				}
			}
			position = saved;
			return false;
		}

		/// <summary>
		/// Matches the chars of another text against the unread input after passing both sides
		/// through context.켔, advancing past the match; the input must have at least text's length
		/// left.
		/// </summary>
		internal bool 쓹(ref sg_겨 text)
		{
			int length = text.즣();
			if (length > end - position)
			{
				return false;
			}
			sg_ꃿ ctx = 죜();
			for (int i = 0; i < length; i++)
			{
				if (ctx.켔(text.읎(i)) != ctx.켔(쐲(i)))
				{
					return false;
				}
			}
			욇(length);
			return true;
		}

		/// <summary>
		/// Skips a literal "_xlfn." prefix when present.
		/// </summary>
		internal bool 칍()
		{
			if (첿() >= 6 && 쐲(0) == '_' && 쐲(1) == 'x' && 쐲(2) == 'l' && 쐲(3) == 'f' && 쐲(4) == 'n' && 쐲(5) == '.')
			{
				position += 6;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Like the text overload above, with both sides mapped through context.켔.
		/// </summary>
		internal bool 엀(string text)
		{
			int length = text.Length;
			if (length > end - position)
			{
				return false;
			}
			sg_ꃿ ctx = 죜();
			for (int i = 0; i < length; i++)
			{
				if (ctx.켔(text[i]) != ctx.켔(쐲(i)))
				{
					return false;
				}
			}
			욇(length);
			return true;
		}

		/// <summary>
		/// Only the input side is mapped through context.켔, so text must already be in mapped form.
		/// </summary>
		internal bool 욇(string text)
		{
			int length = text.Length;
			if (length > end - position)
			{
				return false;
			}
			sg_ꃿ ctx = 죜();
			for (int i = 0; i < length; i++)
			{
				if (text[i] != ctx.켔(쐲(i)))
				{
					return false;
				}
			}
			욇(length);
			return true;
		}

		/// <summary>
		/// True only when the unread window equals text exactly, same length and ordinal chars;
		/// nothing is consumed.
		/// </summary>
		internal bool 읎(string text)
		{
			int length = text.Length;
			if (length != end - position)
			{
				return false;
			}
			for (int i = 0; i < length; i++)
			{
				if (text[i] != 쐲(i))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Consumes the context.erq marker; A1 readers use it to tell an absolute part from a
		/// relative one.
		/// </summary>
		internal bool 켔()
		{
			return 읎(context.erq);
		}

		internal bool 쿛()
		{
			return 읎(context.욇());
		}

		/// <summary>
		/// Rejects digit counts before any date is built: the year may have at most 2 digits when
		/// below 100 and 4 otherwise, month and day at most 2. For example year 99 typed as "0099"
		/// has 4 digits and gives -1. Accepted triples go to sg_紽.쐲, whose negative result also
		/// means rejection.
		/// </summary>
		internal static int 쐲(int year, int month, int day, int yearDigits, int monthDigits, int dayDigits, bool date1904)
		{
			if (yearDigits <= ((year < 100) ? 2 : 4) && monthDigits <= 2 && dayDigits <= 2)
			{
				return sg_紽.쐲(year, month, day, date1904, false);
			}
			return -1;
		}

		/// <summary>
		/// Reads a numeric date of two or three numbers joined by separators from 킢, or a date with
		/// a month name. Three numbers try year-first, then the context reorders them; two try
		/// month/day in defaultYear (the current year when -1), then month/year with day 1. Example
		/// "3/2024": day "2024" has 4 digits, so the first try gives -1, and year 2024, month 3,
		/// day 1 is used with format 17. Position is restored on failure.
		/// </summary>
		internal bool 쐲(out int serial, ref int format, bool date1904, int defaultYear = -1)
		{
			serial = 0;
			int first = 0;
			int second = 0;
			int third = 0;
			int firstDigits = 0;
			int secondDigits = 0;
			int thirdDigits = 0;
			int count = 0;
			int saved = position;
			bool readFailed = false;
			while (true)
			{
				bool read;
				switch (count)
				{
				case 0:
					read = 쐲(out first, ref firstDigits);
					break;
				case 1:
					read = 쐲(out second, ref secondDigits);
					break;
				default:
					read = 쐲(out third, ref thirdDigits);
					break;
				}
				if (!read)
				{
					readFailed = true;
					break;
				}
				count++;
				// Only spaces are skipped around separators here; other whitespace ends the
				// numeric form.
				펾();
				if (!킢())
				{
					break;
				}
				펾();
				if (!sg_ꃿ.정(쩪()))
				{
					break;
				}
				// A separator and a number after the third number means four parts, which no date
				// form accepts.
				if (count == 3)
				{
					엀(saved);
					return false;
				}
			}
			if (!readFailed)
			{
				if (count == 3)
				{
					int value;
					// Year-first order is tried only for 1900..9999; otherwise the context decides
					// the order of the three parts, and the last part becomes the year.
					if (first < 1900 || first > 9999 || (value = 쐲(first, second, third, firstDigits, secondDigits, thirdDigits, date1904)) < 0)
					{
						context.쐲(ref first, ref second, ref third, ref firstDigits, ref secondDigits, ref thirdDigits);
						value = 쐲(third, first, second, thirdDigits, firstDigits, secondDigits, date1904);
					}
					if (value >= 0)
					{
						serial = value;
						format = 14;
						return true;
					}
					엀(saved);
					return false;
				}
				if (count == 2)
				{
					if (defaultYear < 0)
					{
						defaultYear = DateTime.Now.Year;
					}
					int shortFormat = 16;
					int value = 쐲(defaultYear, first, second, 4, firstDigits, secondDigits, date1904);
					if (value < 0)
					{
						value = 쐲(second, first, 1, secondDigits, firstDigits, 1, date1904);
						shortFormat = 17;
					}
					if (value >= 0)
					{
						serial = value;
						format = shortFormat;
						return true;
					}
					엀(saved);
					return false;
				}
			}
			// Month-name forms: an optional leading day, the month, then an optional day or year,
			// as in "5 Mar", "Mar 5", "5-Mar-2024" or "Mar 5, 2024".
			엀(saved);
			first = (second = -1);
			int month = -1;
			bool noSeparator = false;
			if (sg_ꃿ.정(쩪()))
			{
				if (!쐲(out first, ref firstDigits))
				{
					엀(saved);
					return false;
				}
				// Records whether the leading number touched the month name with no spaces or
				// separator; such input does not get the month/year fallback below.
				noSeparator = !풅();
			}
			if (엀(out month))
			{
				풅();
				bool matched = true;
				if (sg_ꃿ.정(쩪()))
				{
					if (first == -1)
					{
						if (쐲(out first, ref firstDigits))
						{
							펾();
							if (킢())
							{
								펾();
								matched = sg_ꃿ.정(쩪()) && 쐲(out second, ref secondDigits);
							}
							else if (읎(context.욇()))
							{
								matched = false;
								if (sg_ꃿ.욇(쩪()))
								{
									펾();
									matched = sg_ꃿ.정(쩪()) && 쐲(out second, ref secondDigits);
								}
							}
						}
						else
						{
							matched = false;
						}
					}
					else
					{
						matched = 쐲(out second, ref secondDigits);
					}
				}
				if (matched)
				{
					if (second == -1)
					{
						if (defaultYear < 0)
						{
							defaultYear = DateTime.Now.Year;
						}
						// One number after or before the month is first a day in defaultYear
						// (format 16), then a year with day 1 (format 17); with two numbers the
						// second is the year (format 15).
						int value = 쐲(defaultYear, month, first, 4, 2, firstDigits, date1904);
						if (value >= 0)
						{
							serial = value;
							format = 16;
							펾();
							return true;
						}
						if (!noSeparator)
						{
							value = 쐲(first, month, 1, firstDigits, 2, 1, date1904);
						}
						if (value >= 0)
						{
							serial = value;
							format = 17;
							펾();
							return true;
						}
					}
					else
					{
						int value = 쐲(second, month, first, secondDigits, 2, firstDigits, date1904);
						if (value >= 0)
						{
							serial = value;
							format = 15;
							펾();
							return true;
						}
					}
				}
			}
			엀(saved);
			return false;
		}

		/// <summary>
		/// Consumes one date separator: '/', '-', or the context.죜() char.
		/// </summary>
		internal bool 킢()
		{
			if (!읎('/') && !읎('-'))
			{
				return 읎(context.죜());
			}
			return true;
		}

		/// <summary>
		/// Strict timestamp reader: a 4-digit year, '-', then 2-digit month, day, hour, minute and
		/// second, a 'T' before the time, an optional fraction and 'Z'. Only trailing whitespace
		/// may follow. Example "2024-03-05T12:30:00" adds (43200 + 1800) / 86400 = 0.5208333 to the
		/// date serial.
		/// </summary>
		internal bool 쐲(ref double result, bool date1904)
		{
			int year = 0;
			int month = 0;
			// Day defaults to 1 in 1904 mode and 0 otherwise, used when only the year and month
			// are given.
			int day = (date1904 ? 1 : 0);
			int hour = 0;
			int minute = 0;
			int second = 0;
			double fraction = 0.0;
			int digits = 0;
			bool hasTime = false;
			// digits is reused by every field read, so each check looks at the field just read.
			if (쐲(out year, ref digits) && digits == 4 && 읎('-'))
			{
				int value;
				if (쐲(out value, ref digits))
				{
					if (digits != 2)
					{
						return false;
					}
					month = value;
					if (읎('-'))
					{
						if (!쐲(out value, ref digits) || digits != 2)
						{
							return false;
						}
						day = value;
						hasTime = 죜('T');
						if (hasTime)
						{
							if (!쐲(out value, ref digits) || digits != 2)
							{
								return false;
							}
							hour = value;
							if (읎(':'))
							{
								if (!쐲(out value, ref digits) || digits != 2)
								{
									return false;
								}
								minute = value;
								if (읎(':'))
								{
									if (!쐲(out value, ref digits) || digits != 2)
									{
										return false;
									}
									second = value;
									// A fraction is read only when a '.' follows the seconds,
									// using the 15-digit decimal reader.
									if (쩪() == '.' && !쐲(ref fraction))
									{
										return false;
									}
								}
								정('Z');
							}
						}
					}
				}
				훚();
				if (즣())
				{
					double serial = sg_紽.쐲(year, month, day, date1904);
					if (serial >= 0.0)
					{
						if (hasTime)
						{
							// Fields must be in their normal ranges, with the single exception of
							// exactly 24:00:00.
							if ((hour < 0 || hour > 23 || minute < 0 || minute > 59 || second < 0 || second > 59 || fraction >= 1.0) && (hour != 24 || minute != 0 || second != 0 || fraction != 0.0))
							{
								return false;
							}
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
		/// Reads a date with an optional time after it, or a time with an optional date after it.
		/// When both are present their sum must pass sg_紽.쓹 and the format becomes 22; a date alone
		/// keeps the date's format. Unless allowTrailing, only spaces may follow. On failure
		/// result, format and position are all put back.
		/// </summary>
		internal bool 쐲(ref double result, ref int format, bool date1904, int defaultYear, bool allowTrailing)
		{
			int saved = position;
			int date = 0;
			double time;
			double previousResult = result;
			int previousFormat = format;
			bool parsed = false;
			if (쐲(out date, ref format, date1904, defaultYear))
			{
				if (쐲(out time, ref format))
				{
					time += date;
					if (sg_紽.쓹(time, date1904))
					{
						result = time;
						format = 22;
						parsed = true;
					}
				}
				else
				{
					result = date;
					parsed = true;
				}
			}
			else if (쐲(out time, ref format))
			{
				if (쐲(out date, ref format, date1904, defaultYear))
				{
					time += date;
					if (sg_紽.쓹(time, date1904))
					{
						result = time;
						format = 22;
						parsed = true;
					}
				}
				else
				{
					result = time;
					parsed = true;
				}
			}
			if (parsed && (allowTrailing || ᝨ()))
			{
				return true;
			}
			format = previousFormat;
			result = previousResult;
			엀(saved);
			return false;
		}

		/// <summary>
		/// Tries each error value from Null up to NA in enum order, matching the text the context
		/// gives for it; the first match wins, so an earlier text that is a prefix of a later one
		/// takes precedence.
		/// </summary>
		internal bool 쐲(out SpreadsheetGear.ValueError error)
		{
			SpreadsheetGear.ValueError candidate = SpreadsheetGear.ValueError.Null;
			if (쩪() == '#')
			{
				while (true)
				{
					if (욇(context.쐲(candidate)))
					{
						error = candidate;
						return true;
					}
					if (candidate == SpreadsheetGear.ValueError.NA)
					{
						break;
					}
					candidate++;
				}
			}
			error = SpreadsheetGear.ValueError.None;
			return false;
		}

		/// <summary>
		/// Skips a bracketed run with nesting; a quote escapes the next char while at least two
		/// chars remain. A quote at the end, a '"' or the end of input restores position and fails.
		/// Example "[a[b]c]" goes depth 1, 2, 1, 0 and stops after the last ']'.
		/// </summary>
		internal bool 텩()
		{
			int saved = position;
			if (읎('['))
			{
				int depth = 1;
				while (depth != 0)
				{
					char c = 쩪();
					if (c == '[')
					{
						depth++;
					}
					else if (c == ']')
					{
						depth--;
					}
					else if (c == '\'' && 첿() > 1)
					{
						힡();
					}
					else if (c == '\'' || c == '\0' || c == '"')
					{
						엀(saved);
						return false;
					}
					힡();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Matches the context.erm text as true or the context.ern text as false, each as a whole
		/// word; value is false when neither matches.
		/// </summary>
		internal bool 쐲(out bool value)
		{
			if (정(context.erm))
			{
				value = true;
				return true;
			}
			value = false;
			return 정(context.ern);
		}

		/// <summary>
		/// Reads a comparison operator, preferring two-char forms: "&lt;=", "&lt;&gt;" and "&gt;="
		/// win over "&lt;" and "&gt;".
		/// </summary>
		internal bool 쐲(ref sg_桀.徳.쓹 op)
		{
			char c = 쩪();
			switch (c)
			{
			case '<':
				op = sg_桀.徳.쓹.쬱;
				힡();
				c = 쩪();
				switch (c)
				{
				case '=':
					op = sg_桀.徳.쓹.쯸;
					힡();
					break;
				case '>':
					op = sg_桀.徳.쓹.켔;
					힡();
					break;
				}
				return true;
			case '=':
				op = sg_桀.徳.쓹.첿;
				힡();
				return true;
			case '>':
				op = sg_桀.徳.쓹.칍;
				힡();
				if (쩪() == '=')
				{
					op = sg_桀.徳.쓹.춆;
					힡();
				}
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// digits is the count of chars consumed, so callers can check the width of each date or
		/// time field.
		/// </summary>
		internal bool 쐲(out int value, ref int digits)
		{
			if (sg_ꃿ.정(쩪()))
			{
				int start = position;
				if (쐲(out value))
				{
					digits = position - start;
					return true;
				}
			}
			value = 0;
			return false;
		}

		/// <summary>
		/// Reads a signed int straight from the raw array at position + 1. '-' is '0' minus 3 (45
		/// versus 48), which the -3 test detects. Growth past int.MaxValue makes the number
		/// negative and fails with position unchanged. Example "-42x" gives -42 and leaves position
		/// on 'x'.
		/// </summary>
		internal bool 쐲(out int value)
		{
			int index = position + 1;
			if (index <= end)
			{
				char[] chars = buffer.욇();
				bool negative = false;
				int number = chars[index] - 48;
				if (number == -3)
				{
					if (++index > end)
					{
						value = 0;
						return false;
					}
					negative = true;
					number = chars[index] - 48;
				}
				if (number >= 0 && number <= 9)
				{
					while (++index <= end)
					{
						int digit = chars[index] - 48;
						if (digit < 0 || digit > 9)
						{
							break;
						}
						number = number * 10 + digit;
						if (number < 0)
						{
							value = 0;
							return false;
						}
					}
					// index is one past the last digit in raw coordinates, so index - 1 is the
					// cursor offset of the first non-digit.
					position = (ushort)(index - 1);
					if (!negative)
					{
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

		/// <summary>
		/// Reads a long with an optional leading '-'; the loop ends once the value turns negative,
		/// and a negative value at the end fails and restores position.
		/// </summary>
		internal bool 쐲(out long value)
		{
			ushort saved = position;
			bool negative = 읎('-');
			char c = 쩪();
			long number = -1L;
			if (c >= '0' && c <= '9')
			{
				number = c - 48;
				do
				{
					힡();
					c = 쩪();
					if (c < '0' || c > '9')
					{
						break;
					}
					number = number * 10 + (c - 48);
				}
				while (0L <= number);
			}
			if (number < 0)
			{
				value = 0L;
				position = saved;
				return false;
			}
			value = ((!negative) ? number : (-number));
			return true;
		}

		/// <summary>
		/// Reads an unsigned decimal with no sign; a step where the new value is smaller than the
		/// old one fails and restores position.
		/// </summary>
		internal bool 쐲(out uint value)
		{
			ushort saved = position;
			char c = 쩪();
			if (c >= '0' && c <= '9')
			{
				uint number = (uint)(c - 48);
				while (true)
				{
					힡();
					c = 쩪();
					if (c < '0' || c > '9')
					{
						value = number;
						return true;
					}
					uint next = number * 10 + (c - 48u);
					if (next < number)
					{
						break;
					}
					number = next;
				}
			}
			value = 0u;
			position = saved;
			return false;
		}

		/// <summary>
		/// Reads hexadecimal chars after mapping each through context.켔, so they are compared with
		/// uppercase 'A'..'F'. One lead char and at most 8 more are read. Example "1F": 1 * 16 + 15
		/// = 31. After the lead char it does not fail.
		/// </summary>
		internal bool 쓹(out int value)
		{
			sg_ꃿ ctx = context;
			char c = ctx.켔(쩪());
			int number;
			if (c >= '0' && c <= '9')
			{
				number = c - 48;
			}
			else
			{
				if (c < 'A' || c > 'F')
				{
					value = 0;
					return false;
				}
				number = c - 65 + 10;
			}
			int count = 0;
			while (++count <= 8)
			{
				힡();
				c = ctx.켔(쩪());
				if (c >= '0' && c <= '9')
				{
					number = number * 16 + (c - 48);
					continue;
				}
				if (c < 'A' || c > 'F')
				{
					break;
				}
				number = number * 16 + (c - 65) + 10;
			}
			value = number;
			return true;
		}

		/// <summary>
		/// Month matching lives in the context, which receives this cursor by ref and so advances
		/// it on a match.
		/// </summary>
		internal bool 엀(out int month)
		{
			bool abbreviated;
			return context.쐲(ref this, out month, out abbreviated);
		}

		/// <summary>
		/// Maps the scanner's flags to a format code, checked in this order: exponent 11, percent 9
		/// or 10, fraction 12 or 13, currency 6 or 8, grouping 3 or 4; the second value of each
		/// pair is used with decimals or fractions. With none of these flags format stays
		/// unchanged. Example "$1,234.50" has currency, grouping and a decimal point, and gives 8.
		/// </summary>
		internal bool 쐲(ref double result, ref int format, bool allowFraction, bool allowTrailing)
		{
			abs kind = 쐲(ref result, allowFraction, allowTrailing);
			if (kind != abs.춆)
			{
				bool hasDecimals = (kind & (abs.욇 | abs.읎 | abs.죜)) != 0;
				if ((kind & abs.엀) != 0)
				{
					format = 11;
				}
				else if ((kind & abs.쓹) != 0)
				{
					format = ((!hasDecimals) ? 9 : 10);
				}
				else if ((kind & abs.욇) != 0)
				{
					format = 12;
				}
				else if ((kind & abs.읎) != 0)
				{
					format = 13;
				}
				else if ((kind & abs.쐲) != 0)
				{
					format = ((!hasDecimals) ? 6 : 8);
				}
				else if ((kind & abs.즣) != 0)
				{
					format = ((!hasDecimals) ? 3 : 4);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Core number scanner returning the flags seen, or 춆 with position restored. Before the
		/// digits it takes one sign or '(', one currency mark or a leading '%', and skips chars
		/// sg_ꃿ.욇 accepts; after them it handles the decimal part, exponent, closing ')', trailing
		/// '%' or currency, and "a b/c" fractions. The mantissa keeps at most 15 significant digits
		/// and the exponent records the rest.
		/// </summary>
		internal abs 쐲(ref double result, bool allowFraction, bool allowTrailing)
		{
			int saved = position;
			char c = 쩪();
			if (c == '\0')
			{
				return abs.춆;
			}
			sg_ꃿ ctx = context;
			abs flags = (abs)0;
			abs kind = (abs)0;
			int exponent = 0;
			bool hasDigits = false;
			int digitCount = 0;
			double mantissa = 0.0;
			while (true)
			{
				if (c >= '0' && c <= '9')
				{
					hasDigits = true;
					// Leading zeros leave digitCount at 0, so they never use up the 15-digit
					// budget.
					if (c != '0')
					{
						mantissa = c - '0';
						digitCount = 1;
					}
					while (true)
					{
						힡();
						c = 쩪();
						if (c >= '0' && c <= '9')
						{
							if (digitCount != 0)
							{
								if (digitCount < 15)
								{
									mantissa *= 10.0;
								}
								else
								{
									exponent++;
								}
							}
							if (c != '0')
							{
								if (digitCount < 15)
								{
									mantissa += c - '0';
								}
								else if (digitCount == 15 && c >= '5')
								{
									mantissa += 1.0;
								}
								digitCount++;
							}
							else if (digitCount != 0)
							{
								digitCount++;
							}
						}
						else if (ctx.즣(c) && digitCount != 0 && sg_ꃿ.정(쐲(-1)) && 첿() >= 4 && sg_ꃿ.정(쐲(1)) && sg_ꃿ.정(쐲(2)) && sg_ꃿ.정(쐲(3)))
						{
							flags |= abs.즣;
						}
						else
						{
							break;
						}
					}
					break;
				}
				if (c == '-' && flags == (abs)0)
				{
					flags = abs.쩪;
					힡();
				}
				else if (c == ctx.즣())
				{
					break;
				}
				else if (c == '(' && flags == (abs)0)
				{
					flags = abs.쩪 | abs.쯸;
					힡();
				}
				else if (c == '+' && flags == (abs)0)
				{
					flags = abs.쬱;
					힡();
				}
				else if ((c == '$' || c == '\u20ac') && kind == (abs)0)
				{
					kind = abs.쐲;
					힡();
				}
				else if (c == '%' && kind == (abs)0)
				{
					kind = abs.쓹;
					// A leading '%' scales by 10^-2 through the exponent, the same as a trailing
					// one.
					exponent = -2;
					힡();
				}
				else if (욇(ctx.정()) && kind == (abs)0)
				{
					kind = abs.쐲;
				}
				else if (sg_ꃿ.욇(c))
				{
					힡();
				}
				else
				{
					엀(saved);
					return abs.춆;
				}
				c = 쩪();
			}
			// Each digit after the decimal separator lowers the exponent by one; "1.25" gives
			// mantissa 125 and exponent -2.
			if (c == ctx.즣())
			{
				flags |= abs.죜;
				힡();
				c = 쩪();
				while (c >= '0' && c <= '9')
				{
					hasDigits = true;
					if (digitCount != 0)
					{
						if (digitCount < 15)
						{
							mantissa *= 10.0;
						}
						else
						{
							exponent++;
						}
					}
					exponent--;
					if (c != '0')
					{
						if (digitCount < 15)
						{
							mantissa += c - '0';
						}
						else if (digitCount == 15 && c >= '5')
						{
							mantissa += 1.0;
						}
						digitCount++;
					}
					else if (digitCount != 0)
					{
						digitCount++;
					}
					힡();
					c = 쩪();
				}
			}
			if (!hasDigits)
			{
				엀(saved);
				return abs.춆;
			}
			// The exponent marker is compared after mapping through context.켔; at least one char
			// that sg_ꃿ.정 accepts must follow any sign, and int overflow of the exponent fails.
			if (ctx.켔(c) == 'E')
			{
				kind |= abs.엀;
				힡();
				c = 쩪();
				bool negativeExponent = false;
				if (c == '+')
				{
					힡();
					c = 쩪();
				}
				else if (c == '-')
				{
					negativeExponent = true;
					힡();
					c = 쩪();
				}
				int exponentValue = 0;
				if (!sg_ꃿ.정(c))
				{
					엀(saved);
					return abs.춆;
				}
				do
				{
					exponentValue = exponentValue * 10 + (c - 48);
					if (exponentValue < 0)
					{
						엀(saved);
						return abs.춆;
					}
					힡();
					c = 쩪();
				}
				while (sg_ꃿ.정(c));
				exponent += ((!negativeExponent) ? exponentValue : (-exponentValue));
			}
			while (c != '\0')
			{
				if (c == ')' && (flags & abs.쯸) != 0)
				{
					flags &= ~abs.쯸;
					힡();
				}
				else if (c == '%' && (kind & (abs.쐲 | abs.쓹)) == 0)
				{
					kind |= abs.쓹;
					exponent -= 2;
					힡();
				}
				else if (욇(ctx.정()) || 읎('$') || 읎('€'))
				{
					// A trailing currency mark is refused after any earlier currency or percent,
					// and a trailing '$' is always refused, so "5$" fails while "5€" is accepted.
					if ((kind & (abs.쐲 | abs.쓹)) != 0 || c == '$')
					{
						엀(saved);
						return abs.춆;
					}
					kind |= abs.쐲;
				}
				else if (sg_ꃿ.욇(c))
				{
					힡();
				}
				else
				{
					// Fractions are tried only for plain integers, with no exponent, decimal point
					// or earlier fraction.
					if (((flags | kind) & (abs.엀 | abs.욇 | abs.읎 | abs.죜)) != 0)
					{
						break;
					}
					int fractionStart = position;
					double numerator = 0.0;
					bool isFraction = false;
					if (sg_ꃿ.정(c))
					{
						if (쓹(out numerator))
						{
							펾();
							isFraction = 읎('/');
						}
					}
					else if (allowFraction && 읎('/'))
					{
						numerator = mantissa;
						mantissa = 0.0;
						isFraction = true;
					}
					if (isFraction)
					{
						펾();
						double denominator;
						if (쓹(out denominator) && denominator != 0.0)
						{
							// A denominator of 10 or more sets 읎, a smaller one 욇; a zero
							// denominator leaves the fraction unapplied, and the text after the
							// whole number is then given back.
							kind |= ((denominator >= 10.0) ? abs.읎 : abs.욇);
							mantissa += numerator / denominator;
						}
					}
					if ((kind & (abs.욇 | abs.읎)) == 0)
					{
						엀(fractionStart);
						break;
					}
				}
				c = 쩪();
			}
			// An unclosed '(' fails, and unless allowTrailing only spaces may follow the number.
			if ((flags & abs.쯸) != 0 || (!allowTrailing && !ᝨ()))
			{
				엀(saved);
				return abs.춆;
			}
			// A non-zero exponent builds the result from mantissa and exponent through sg_죜.j; a
			// result beyond double.MaxValue fails, and one below the smallest positive normal
			// double (2.2250738585072014E-308) becomes 0.
			if (exponent != 0)
			{
				sg_죜.j scaled = default(sg_죜.j);
				scaled.정((ulong)sg_죜.쩪(mantissa));
				scaled.켔(exponent);
				result = scaled.ᭋ();
				if (!(result <= double.MaxValue))
				{
					return abs.춆;
				}
				if (result >= 2.2250738585072014E-308)
				{
					if ((flags & abs.쩪) != 0)
					{
						result = 0.0 - result;
					}
				}
				else
				{
					result = 0.0;
				}
			}
			else if ((flags & abs.쩪) != 0 && mantissa != 0.0)
			{
				result = 0.0 - mantissa;
			}
			else
			{
				result = mantissa;
			}
			return flags | kind;
		}

		/// <summary>
		/// Decimal reader limited to 15 significant digits.
		/// </summary>
		internal bool 쐲(ref double result)
		{
			return 쐲(ref result, 15);
		}

		/// <summary>
		/// Reads a plain decimal with an optional leading '+'; before the first digit or decimal
		/// separator a single '-' and chars sg_ꃿ.욇 accepts may appear. At most maxDigits
		/// significant digits are kept, with the next digit rounding. Example "0.05": the mantissa
		/// stays 0, the exponent goes -1, '5' makes mantissa 5 with exponent -2, and the result is
		/// 0.05. A second decimal separator fails.
		/// </summary>
		internal bool 쐲(ref double result, int maxDigits)
		{
			int saved = position;
			char c = 쩪();
			if (c == '+')
			{
				힡();
				c = 쩪();
			}
			if (c == '\0')
			{
				return false;
			}
			bool negative = false;
			char decimalSeparator = context.즣();
			while (!sg_ꃿ.정(c) && c != decimalSeparator)
			{
				if (c == '-')
				{
					if (negative)
					{
						엀(saved);
						return false;
					}
					negative = true;
				}
				else if (!sg_ꃿ.욇(c))
				{
					엀(saved);
					return false;
				}
				힡();
				c = 쩪();
			}
			int exponent = 0;
			int exponentValue = 0;
			bool afterPoint = false;
			long mantissa = -1L;
			while (true)
			{
				if (c >= '1' && c <= '9')
				{
					mantissa = c - 48;
					if (afterPoint)
					{
						exponent--;
					}
					int digits = 1;
					bool rounding = false;
					while (true)
					{
						힡();
						c = 쩪();
						if (c >= '0' && c <= '9')
						{
							if (!rounding)
							{
								mantissa = mantissa * 10 + (c - 48);
								if (afterPoint)
								{
									exponent--;
								}
								rounding = ++digits >= maxDigits;
							}
							else
							{
								if (!afterPoint)
								{
									exponent++;
								}
								// Only the digit just past maxDigits rounds; later integer digits
								// raise the exponent and later fractional digits are dropped.
								if (digits == maxDigits && c >= '5')
								{
									mantissa++;
								}
								digits++;
							}
						}
						else if (c == decimalSeparator)
						{
							if (afterPoint)
							{
								엀(saved);
								return false;
							}
							afterPoint = true;
						}
						else
						{
							break;
						}
					}
					break;
				}
				if (c == '0')
				{
					mantissa = 0L;
					if (afterPoint)
					{
						exponent--;
					}
				}
				else if (c == decimalSeparator)
				{
					if (afterPoint)
					{
						엀(saved);
						return false;
					}
					afterPoint = true;
				}
				else
				{
					// Leading zeros followed by any other char still give zero, but no digit at
					// all leaves mantissa at -1 and fails.
					if (mantissa == 0L)
					{
						break;
					}
					엀(saved);
					return false;
				}
				힡();
				c = 쩪();
			}
			if (context.켔(c) == 'E')
			{
				힡();
				c = 쩪();
				bool negativeExponent = false;
				if (c == '+')
				{
					힡();
					c = 쩪();
				}
				else if (c == '-')
				{
					negativeExponent = true;
					힡();
					c = 쩪();
				}
				if (!sg_ꃿ.정(c))
				{
					엀(saved);
					return false;
				}
				do
				{
					exponentValue = exponentValue * 10 + (c - 48);
					if (exponentValue < 0)
					{
						엀(saved);
						return false;
					}
					힡();
					c = 쩪();
				}
				while (sg_ꃿ.정(c));
				exponent += ((!negativeExponent) ? exponentValue : (-exponentValue));
			}
			if (exponent != 0)
			{
				sg_죜.j scaled = sg_죜.j.쐲(mantissa);
				scaled.켔(exponent);
				result = scaled.ᭋ();
				if (!(result <= double.MaxValue))
				{
					엀(saved);
					return false;
				}
				if (result >= 2.2250738585072014E-308)
				{
					if (negative)
					{
						result = 0.0 - result;
					}
				}
				else
				{
					result = 0.0;
				}
			}
			else if (negative && mantissa != 0)
			{
				result = 0.0 - (double)mantissa;
			}
			else
			{
				result = mantissa;
			}
			return true;
		}

		/// <summary>
		/// Skips every char that context.쯸 accepts but counts only plain spaces.
		/// </summary>
		internal int 툰()
		{
			int count = 0;
			sg_ꃿ ctx = 죜();
			char c;
			for (c = 쩪(); ctx.쯸(c); c = 쩪())
			{
				if (c == ' ')
				{
					count++;
				}
				힡();
			}
			return count;
		}

		/// <summary>
		/// Trims trailing spaces by moving end back; the text itself is unchanged.
		/// </summary>
		internal void 틷()
		{
			while (position < end && buffer.읎(end - 1) == ' ')
			{
				end--;
			}
		}

		internal int 펾()
		{
			int count = 0;
			while (쩪() == ' ')
			{
				힡();
				count++;
			}
			return count;
		}

		/// <summary>
		/// Skips spaces, an optional date separator and more spaces; true when anything was
		/// consumed.
		/// </summary>
		internal bool 풅()
		{
			int start = position;
			펾();
			if (킢())
			{
				펾();
			}
			return position != start;
		}

		/// <summary>
		/// Consumes a time separator with the spaces around it, or nothing at all.
		/// </summary>
		internal bool 핌()
		{
			int start = position;
			펾();
			if (혓())
			{
				펾();
				return true;
			}
			엀(start);
			return false;
		}

		/// <summary>
		/// Reads hour[:minute[:second[.fraction]]] with an optional AM/PM, or a bare hour that must
		/// carry AM/PM. The loop body runs once, since every path returns or breaks. Format starts
		/// at 20, becomes 21 with seconds, 47 with a fraction and 46 for elapsed values. Example
		/// "25:30" is elapsed: (25 * 3600 + 30 * 60) / 86400 = 1.0625.
		/// </summary>
		internal bool 쐲(out double result, ref int format)
		{
			int hour = 0;
			int hourDigits = 0;
			int minute = 0;
			int minuteDigits = 0;
			int second = 0;
			int secondDigits = 0;
			double fraction = 0.0;
			int saved = position;
			int timeFormat = 20;
			while (쐲(out hour, ref hourDigits))
			{
				if (핌())
				{
					if (쐲(out minute, ref minuteDigits))
					{
						int afterMinute = position;
						if (핌())
						{
							if (쐲(out second, ref secondDigits))
							{
								timeFormat = 21;
								if (쩪() == context.즣())
								{
									int fractionFormat = 0;
									// The fraction is read with the core scanner and must leave
									// the format at 0, so currency, percent, exponent or grouping
									// on it reject the time.
									if (!쐲(ref fraction, ref fractionFormat, false, true) || fractionFormat != 0)
									{
										break;
									}
									timeFormat = 47;
								}
							}
						}
						else
						{
							엀(afterMinute);
						}
						bool hasAmPm;
						if (!ApplyAmPm(ref hour, ref timeFormat, out hasAmPm))
						{
							break;
						}
					}
					// Hours of 3 or more digits are allowed only when they are at least 100;
					// minutes and seconds may have at most 2 digits.
					if ((hourDigits > 2 && hour < 100) || minuteDigits > 2 || secondDigits > 2)
					{
						break;
					}
					bool elapsed = false;
					if (hour < 0 || hour > 23)
					{
						elapsed = true;
					}
					// A minute above 59 is allowed only when the hour is 0, in which case the
					// value counts as elapsed.
					if (minute < 0 || minute > 59)
					{
						if (hour != 0)
						{
							break;
						}
						elapsed = true;
					}
					if (second < 0 || second > 59)
					{
						elapsed = true;
					}
					if (elapsed)
					{
						timeFormat = 46;
					}
					else if (fraction != 0.0)
					{
						timeFormat = 47;
					}
					result = (hour * 60 * 60 + minute * 60 + second + fraction) / 86400.0;
					format = timeFormat;
					return true;
				}
				bool hourHasAmPm;
				// A bare hour is accepted only with an AM/PM marker; "3 PM" gives hour 15 and 15 /
				// 24 = 0.625.
				if (!(ApplyAmPm(ref hour, ref timeFormat, out hourHasAmPm) && hourHasAmPm))
				{
					break;
				}
				result = hour / 24.0;
				format = timeFormat;
				return true;
			}
			엀(saved);
			result = 0.0;
			return false;
		}

		/// <summary>
		/// Applies an 'A' or 'P' marker that follows at least one space, mapped through context.켔,
		/// with an optional 'M' after it. Hour must be 1..12: 12 AM becomes 0, and 1 PM through 11
		/// PM get 12 added. Formats 20 and 21 become 18 and 19; others stay. Returns false only for
		/// an out-of-range hour with a marker.
		/// </summary>
		private bool ApplyAmPm(ref int hour, ref int format, out bool hasAmPm)
		{
			hasAmPm = false;
			if (펾() != 0)
			{
				if (정('A'))
				{
					if (hour < 1 || hour > 12)
					{
						return false;
					}
					if (hour == 12)
					{
						hour = 0;
					}
					hasAmPm = true;
				}
				else if (정('P'))
				{
					if (hour < 1 || hour > 12)
					{
						return false;
					}
					if (hour != 12)
					{
						hour += 12;
					}
					hasAmPm = true;
				}
				if (hasAmPm)
				{
					정('M');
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
		/// Accepts ':' or the context.첿() char as the time separator.
		/// </summary>
		internal bool 혓()
		{
			if (!읎(':'))
			{
				return 읎(context.첿());
			}
			return true;
		}

		/// <summary>
		/// Whole-word match: word is compared with the mapped input and the match is refused when
		/// the next char is one sg_ꃿ.쓹 accepts, so a word that is only a prefix of a longer token
		/// does not match.
		/// </summary>
		internal bool 정(string word)
		{
			int length = word.Length;
			if (length > end - position)
			{
				return false;
			}
			sg_ꃿ ctx = context;
			for (int i = 0; i < length; i++)
			{
				if (word[i] != ctx.켔(쐲(i)))
				{
					return false;
				}
			}
			if (length < end - position && sg_ꃿ.쓹(쐲(length)))
			{
				return false;
			}
			욇(length);
			return true;
		}

		/// <summary>
		/// Reads a name whose first char passes sg_ꃿ.엀 and later chars pass sg_ꃿ.쓹; name is a
		/// sub-cursor over the same buffer covering the consumed chars.
		/// </summary>
		internal bool 쐲(out sg_굯 name)
		{
			char c = 쩪();
			name = new sg_굯(context, buffer, position, position);
			if (!sg_ꃿ.엀(c))
			{
				return false;
			}
			do
			{
				힡();
				c = 쩪();
			}
			while (sg_ꃿ.쓹(c));
			name.쓹(position);
			return true;
		}

		/// <summary>
		/// Same as the name reader above, except the first char is tested with sg_ꃿ.쓹.
		/// </summary>
		internal bool 쓹(out sg_굯 name)
		{
			char c = 쩪();
			name = new sg_굯(context, buffer, position, position);
			if (!sg_ꃿ.쓹(c))
			{
				return false;
			}
			do
			{
				힡();
				c = 쩪();
			}
			while (sg_ꃿ.쓹(c));
			name.쓹(position);
			return true;
		}

		/// <summary>
		/// Reads a plain name, or a quoted name in which '' stands for one quote. The sub-cursor
		/// excludes both quotes. Returns false when no closing quote is found.
		/// </summary>
		internal bool 엀(out sg_굯 name)
		{
			char c = 쩪();
			name = new sg_굯(context, buffer, position, position);
			if (c == '\'')
			{
				힡();
				name.position++;
				bool hasEscapedQuotes = false;
				while (true)
				{
					int quote = 즣('\'');
					if (quote < 0)
					{
						return false;
					}
					quote += 쯸();
					엀(quote + 1);
					name.쓹(quote);
					// A quote right after a closing quote is an escaped quote, so the search goes
					// on for the real closing one.
					if (쩪() != '\'')
					{
						break;
					}
					hasEscapedQuotes = true;
					힡();
				}
				if (hasEscapedQuotes)
				{
					// Escaped names get their own buffer holding the quoted text, where each '' is
					// collapsed in place; the write index never passes the read index. Example
					// 'it''s' yields it's.
					name.buffer = sg_겨.eux;
					name.buffer.쓹(ref buffer, name.position, name.end - name.position);
					int length = name.쬱() - name.쯸();
					int written = 0;
					for (int i = 0; i < length; i++)
					{
						c = name.buffer.읎(i);
						name.buffer.쐲(written++, c);
						if (c == '\'')
						{
							i++;
						}
					}
					name.엀(0);
					name.쓹(written);
				}
				return true;
			}
			if (!sg_ꃿ.엀(c))
			{
				return false;
			}
			do
			{
				힡();
				c = 쩪();
			}
			while (sg_ꃿ.쓹(c));
			name.쓹(position);
			return true;
		}

		internal bool 죜(char ch)
		{
			if (context.켔(쩪()) != ch)
			{
				return false;
			}
			힡();
			return true;
		}

		/// <summary>
		/// Skips chars that context.쯸 accepts and returns how many were skipped.
		/// </summary>
		internal int 훚()
		{
			int start = position;
			while (context.쯸(쩪()))
			{
				힡();
			}
			return position - start;
		}

		/// <summary>
		/// Reads an unsigned decimal as a double; after 15 digits further digits only multiply by
		/// 10, so "1234567890123456" gives 1234567890123450. Reaching infinity fails and restores
		/// position.
		/// </summary>
		internal bool 쓹(out double value)
		{
			int saved = position;
			value = 0.0;
			char c = 쩪();
			int digits = 0;
			if (sg_ꃿ.정(c))
			{
				value = c - 48;
				while (true)
				{
					digits++;
					힡();
					c = 쩪();
					if (!sg_ꃿ.정(c))
					{
						return true;
					}
					if (digits < 15)
					{
						value = value * 10.0 + (c - 48);
					}
					else
					{
						value *= 10.0;
						if (!(value <= double.MaxValue))
						{
							break;
						}
					}
				}
				엀(saved);
				return false;
			}
			return false;
		}

		internal static int 쐲(ref sg_겨 text, ref sg_굯 other, sg_ꃿ ctx)
		{
			// Both arrays are passed to the context's comparison from index 1 on, matching the raw
			// layout where slot 0 is not text.
			return ctx.쐲(text.욇(), 1, text.즣(), other.buffer.욇(), other.쯸() + 1, other.쬱() - other.쯸());
		}

		internal void 엀(ref sg_겨 target)
		{
			target.쓹(ref buffer, 쯸(), 쬱() - 쯸());
		}

		internal void 쐲(ref sg_겨 target, int offset, int length)
		{
			target.쓹(ref buffer, 쯸() + offset, length);
		}

		internal void 욇(out sg_굯 copy)
		{
			copy = new sg_굯(context, buffer, position, end);
		}

		internal void 쐲(out sg_굯 part, int offset, int length)
		{
			offset += 쯸();
			part = new sg_굯(context, buffer, offset, offset + length);
		}

		/// <summary>
		/// Returns the offset from position of the close char that balances at depth 0, or -1.
		/// Example "(a)b)" returns 4, since the first ')' closes the inner '('.
		/// </summary>
		internal int 쐲(char open, char close)
		{
			int depth = 0;
			for (int i = position; i < end; i++)
			{
				char c = buffer.읎(i);
				if (c == close)
				{
					if (depth == 0)
					{
						return i - position;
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
		/// Offset of the first ch from position, or -1 when it does not occur before end.
		/// </summary>
		internal int 즣(char ch)
		{
			for (int i = position; i < end; i++)
			{
				if (buffer.읎(i) == ch)
				{
					return i - position;
				}
			}
			return -1;
		}

		/// <summary>
		/// Checks whether the unread text as a whole can be a defined name: its first char passes
		/// sg_ꃿ.엀, it does not parse as a range in the workbook's reference style, every later char
		/// passes sg_ꃿ.쓹 and the total is at most 255 chars. Position is put back in every case.
		/// </summary>
		internal bool 쐲(sg_뛃 workbook)
		{
			int start = position;
			bool result = false;
			sg_ꣅ range;
			if (sg_ꃿ.엀(쩪()) && !쐲(0, 0, out range, workbook.훚(), false, false))
			{
				int i = position + 1;
				while (true)
				{
					if (i >= end)
					{
						if (i - start > 255)
						{
							break;
						}
						result = true;
						break;
					}
					if (!sg_ꃿ.쓹(buffer.읎(i)))
					{
						break;
					}
					i++;
				}
			}
			엀(start);
			return result;
		}

		/// <summary>
		/// Moves forward one char without a bounds check; the '\0' from 쩪 past end stops the
		/// callers' loops.
		/// </summary>
		internal void 힡()
		{
			position++;
		}

		/// <summary>
		/// Skips trailing spaces and reports whether the window is then empty.
		/// </summary>
		internal bool ᝨ()
		{
			펾();
			return position == end;
		}

		internal void ᠯ()
		{
			position = (end = 0);
		}

		/// <summary>
		/// Advances by count; the ushort cast wraps for totals above 65535.
		/// </summary>
		internal void 욇(int count)
		{
			position = (ushort)(position + count);
		}

		internal void 쓹(out sg_겨 target, int start, int length)
		{
			buffer.엀(out target, start, length);
		}

		internal string 쓹(int start, int length)
		{
			return buffer.죜(start, length);
		}

		/// <summary>
		/// Reads one cell reference. A1 style reads an optional absolute marker, column letters,
		/// another marker and a row number; R1C1 reads the row part and then the column part. The
		/// cell must be within rows 0..1048575 and columns 0..16383 and must not be followed by a
		/// char sg_ꃿ.쓹 accepts or by '!'; otherwise position is restored.
		/// </summary>
		internal bool 쐲(int baseRow, int baseColumn, out sg_ꟾ cell, SpreadsheetGear.ReferenceStyle style)
		{
			ushort saved = position;
			cell = default(sg_ꟾ);
			bool columnRelative;
			int column;
			bool rowRelative;
			int row;
			bool hasNumber;
			if (style == SpreadsheetGear.ReferenceStyle.A1)
			{
				columnRelative = !켔();
				column = ReadColumn();
				rowRelative = !켔();
				row = ReadRow();
			}
			else if (!ReadReferencePart(context.ert, out row, out rowRelative, out hasNumber, baseRow) || !ReadReferencePart(context.err, out column, out columnRelative, out hasNumber, baseColumn))
			{
				position = saved;
				return false;
			}
			if (row >= 0 && row <= 1048575 && column >= 0 && column <= 16383 && !sg_ꃿ.쓹(쩪()) && !춆())
			{
				cell.쐲(columnRelative);
				cell.욇(rowRelative);
				cell.쐲(column);
				cell.쓹(row);
				return true;
			}
			position = saved;
			return false;
		}

		/// <summary>
		/// Only tests for an A1 cell that is not followed by a letter; position is always restored.
		/// </summary>
		internal bool evj()
		{
			bool result = false;
			ushort saved = position;
			켔();
			if (sg_齱.읎(ReadColumn()))
			{
				켔();
				if (sg_齱.엀(ReadRow()) && !char.IsLetter(쩪()))
				{
					result = true;
				}
			}
			position = saved;
			return result;
		}

		/// <summary>
		/// Reads A1 cell coordinates, ignoring absolute markers; row and column keep their old
		/// values on failure.
		/// </summary>
		internal bool 쓹(ref int row, ref int column)
		{
			ushort saved = position;
			켔();
			int parsedColumn = ReadColumn();
			켔();
			int parsedRow = ReadRow();
			if (parsedRow >= 0 && parsedRow <= 1048575 && parsedColumn >= 0 && parsedColumn <= 16383 && !sg_ꃿ.쓹(쩪()))
			{
				row = parsedRow;
				column = parsedColumn;
				return true;
			}
			position = saved;
			return false;
		}

		/// <summary>
		/// Reads up to three column letters from the raw array, each valued by sg_ꃿ.쐲 from 0, in
		/// bijective base 26. Example "AB": A gives 1, then 1 * 26 + 1 + 1 = 28, and 27 is
		/// returned; "XFD" gives 16384, so 16383 is returned. A fourth letter fails. Position moves
		/// only on success.
		/// </summary>
		private int ReadColumn()
		{
			uint index = position;
			if (index < end)
			{
				char[] chars = buffer.욇();
				char c = chars[index + 1];
				int column = sg_ꃿ.쐲(c);
				if (column >= 0)
				{
					column++;
					c = '\0';
					if ((index += 1u) < end)
					{
						c = chars[index + 1];
						int letter = sg_ꃿ.쐲(c);
						if (letter >= 0)
						{
							column = column * 26 + letter + 1;
							c = '\0';
							if ((index += 1u) < end)
							{
								c = chars[index + 1];
								letter = sg_ꃿ.쐲(c);
								if (letter >= 0)
								{
									column = column * 26 + letter + 1;
									c = '\0';
									if ((index += 1u) < end)
									{
										c = chars[index + 1];
									}
								}
							}
						}
					}
					if (!char.IsLetter(c))
					{
						position = (ushort)index;
						return column - 1;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Reads one R1C1 part: the prefix char, then "[n]" as an offset added to baseValue, a
		/// plain n as a 1-based absolute index, or nothing as offset 0. With baseValue 5, "R[2]"
		/// gives 7 relative, "R3" gives 2 absolute and "R" gives 5 relative. A following '!' fails.
		/// </summary>
		private bool ReadReferencePart(char prefix, out int value, out bool relative, out bool hasNumber, int baseValue)
		{
			relative = true;
			value = baseValue;
			hasNumber = false;
			if (!죜(prefix))
			{
				return false;
			}
			if (쩪() == '[' || sg_ꃿ.정(쩪()))
			{
				relative = 읎('[');
				if (!쐲(out value))
				{
					return false;
				}
				value = ((!relative) ? (value - 1) : (value + baseValue));
				if (relative && !읎(']'))
				{
					return false;
				}
				hasNumber = true;
			}
			return !춆();
		}

		/// <summary>
		/// Converts a 1-based row of 1..1048576 to 0-based; any failure or out-of-range number
		/// returns -1.
		/// </summary>
		private int ReadRow()
		{
			int row;
			if (!쐲(out row) || row < 1 || row > 1048576)
			{
				row = 0;
			}
			return row - 1;
		}

		/// <summary>
		/// Localized entry point: tries a number, then a date or time that must reach the end or be
		/// followed only by spaces, and otherwise records a Value error. A number that records its
		/// own error still returns true here, so the date path is skipped.
		/// </summary>
		internal double 쐲(ref sg_羒.zf state, char decimalSeparator, char groupSeparator)
		{
			double result = 0.0;
			if (TryParseLocalizedNumber(ref state, ref result, ref decimalSeparator, ref groupSeparator))
			{
				return result;
			}
			int format = 0;
			if (TryParseLocalizedDateTime(ref state, ref result, decimalSeparator, groupSeparator, ref format, state.쿛(), state.ᶠ()) && (쩪() == '\0' || ᝨ()))
			{
				return result;
			}
			state.쐲(SpreadsheetGear.ValueError.Value);
			return result;
		}

		/// <summary>
		/// Whitespace here means space, tab, line feed or carriage return only.
		/// </summary>
		private bool IsWhitespace(char c)
		{
			if (c != ' ' && c != '\t' && c != '\n')
			{
				return c == '\r';
			}
			return true;
		}

		private char SkipWhitespace(char c)
		{
			while (IsWhitespace(c))
			{
				힡();
				c = 쩪();
			}
			return c;
		}

		private char SkipWhitespace()
		{
			char c = 쩪();
			while (IsWhitespace(c))
			{
				힡();
				c = 쩪();
			}
			return c;
		}

		/// <summary>
		/// Advances at least once before skipping whitespace, so the current char is always passed
		/// over.
		/// </summary>
		private char NextNonWhitespace()
		{
			char c;
			do
			{
				힡();
				c = 쩪();
			}
			while (IsWhitespace(c));
			return c;
		}

		/// <summary>
		/// Number reader that allows whitespace and group separators between digits, so with ',' as
		/// group separator "1 234" and "1,234" both give 1234. The whole input must be consumed.
		/// Input holding only separators, whitespace or a '%' gives 0 and true. Malformed decimal
		/// placement and overflow record a Value error and still return true.
		/// </summary>
		private bool TryParseLocalizedNumber(ref sg_羒.zf state, ref double result, ref char decimalSeparator, ref char groupSeparator)
		{
			result = 0.0;
			int saved = position;
			abs flags = (abs)0;
			abs kind = (abs)0;
			bool hasDigits = false;
			int digitCount = 0;
			double mantissa = 0.0;
			sg_ꃿ ctx = context;
			if (decimalSeparator == '\0')
			{
				decimalSeparator = ctx.즣();
			}
			if (groupSeparator == '\0')
			{
				// A missing group separator comes from context.쯸(), unless that equals the decimal
				// separator, in which case context.즣() is used.
				groupSeparator = ((decimalSeparator != ctx.쯸()) ? ctx.쯸() : ctx.즣());
			}
			int exponent = 0;
			char c = SkipWhitespace(쩪());
			while (true)
			{
				if (c == '%' && kind == (abs)0)
				{
					kind = abs.쓹;
					exponent -= 2;
				}
				else if (c != groupSeparator && !IsWhitespace(c))
				{
					break;
				}
				c = NextNonWhitespace();
			}
			if (즣())
			{
				return true;
			}
			// Equal decimal and group separators cannot be told apart, so the input is rejected as
			// a Value error.
			if (decimalSeparator == groupSeparator)
			{
				state.쓹(SpreadsheetGear.ValueError.Value);
				return true;
			}
			while (true)
			{
				if (c >= '0' && c <= '9')
				{
					hasDigits = true;
					if (c != '0')
					{
						mantissa = c - '0';
						digitCount = 1;
					}
					while (true)
					{
						c = NextNonWhitespace();
						if (c >= '0' && c <= '9')
						{
							if (digitCount != 0)
							{
								if (digitCount < 15)
								{
									mantissa *= 10.0;
								}
								else
								{
									exponent++;
								}
							}
							if (c != '0')
							{
								if (digitCount < 15)
								{
									mantissa += c - '0';
								}
								else if (digitCount == 15 && c >= '5')
								{
									mantissa += 1.0;
								}
								digitCount++;
							}
							else if (digitCount != 0)
							{
								digitCount++;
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
					힡();
				}
				else if (c == decimalSeparator)
				{
					break;
				}
				else if (c == '-' && flags == (abs)0)
				{
					flags = abs.쩪;
					힡();
				}
				else if (c == '(' && flags == (abs)0)
				{
					flags = abs.쩪 | abs.쯸;
					힡();
				}
				else if (c == '+' && flags == (abs)0)
				{
					flags = abs.쬱;
					힡();
				}
				else if ((c == '$' || c == '\u20ac') && kind == (abs)0)
				{
					kind = abs.쐲;
					힡();
				}
				else if (c == '%' && kind == (abs)0)
				{
					kind = abs.쓹;
					exponent = -2;
					힡();
				}
				else if (욇(ctx.정()) && kind == (abs)0)
				{
					kind = abs.쐲;
				}
				else if (IsWhitespace(c))
				{
					힡();
				}
				else
				{
					엀(saved);
					return false;
				}
				c = 쩪();
			}
			if (c == decimalSeparator)
			{
				flags |= abs.죜;
				while (true)
				{
					c = NextNonWhitespace();
					if (c < '0' || c > '9')
					{
						break;
					}
					hasDigits = true;
					if (digitCount != 0)
					{
						if (digitCount < 15)
						{
							mantissa *= 10.0;
						}
						else
						{
							exponent++;
						}
					}
					exponent--;
					if (c != '0')
					{
						if (digitCount < 15)
						{
							mantissa += c - '0';
						}
						else if (digitCount == 15 && c >= '5')
						{
							mantissa += 1.0;
						}
						digitCount++;
					}
					else if (digitCount != 0)
					{
						digitCount++;
					}
				}
			}
			if (!hasDigits)
			{
				엀(saved);
				return false;
			}
			// A second decimal separator right after the decimal digits is reported as a Value
			// error rather than a plain mismatch.
			if (c == decimalSeparator)
			{
				state.쓹(SpreadsheetGear.ValueError.Value);
				return true;
			}
			if (ctx.켔(c) == 'E')
			{
				kind |= abs.엀;
				c = NextNonWhitespace();
				if (c == decimalSeparator)
				{
					state.쓹(SpreadsheetGear.ValueError.Value);
					return true;
				}
				bool negativeExponent = false;
				if (c == '+')
				{
					c = NextNonWhitespace();
				}
				else if (c == '-')
				{
					negativeExponent = true;
					c = NextNonWhitespace();
				}
				int exponentValue = 0;
				if (!sg_ꃿ.정(c))
				{
					엀(saved);
					return false;
				}
				do
				{
					exponentValue = exponentValue * 10 + (c - 48);
					if (exponentValue < 0)
					{
						엀(saved);
						return false;
					}
					c = NextNonWhitespace();
					if (c == decimalSeparator)
					{
						state.쓹(SpreadsheetGear.ValueError.Value);
						return true;
					}
				}
				while (sg_ꃿ.정(c));
				exponent += ((!negativeExponent) ? exponentValue : (-exponentValue));
			}
			while (true)
			{
				if (c == ')' && (flags & abs.쯸) != 0)
				{
					flags &= ~abs.쯸;
					힡();
				}
				else if (c == '%' && (kind & abs.쐲) == 0)
				{
					exponent -= 2;
					kind |= abs.쓹;
					힡();
				}
				else if (욇(ctx.정()) || 읎('$') || 읎('€'))
				{
					if ((kind & (abs.쐲 | abs.쓹)) != 0 || c == '$')
					{
						엀(saved);
						return false;
					}
					kind |= abs.쐲;
				}
				else
				{
					// Trailing group separators are skipped only when there was no decimal point,
					// and any other leftover char makes the parse fail.
					if ((c != groupSeparator || (flags & abs.죜) != 0) && !IsWhitespace(c))
					{
						break;
					}
					힡();
				}
				c = 쩪();
			}
			if ((flags & abs.쯸) != 0 || c != '\0')
			{
				엀(saved);
				return false;
			}
			if (exponent != 0)
			{
				sg_죜.j scaled = default(sg_죜.j);
				scaled.정((ulong)sg_죜.쩪(mantissa));
				scaled.켔(exponent);
				result = scaled.ᭋ();
				if (!(result <= double.MaxValue))
				{
					state.쓹(SpreadsheetGear.ValueError.Value);
					return true;
				}
				if (result >= 2.2250738585072014E-308)
				{
					if ((flags & abs.쩪) != 0)
					{
						result = 0.0 - result;
					}
				}
				else
				{
					result = 0.0;
				}
				return true;
			}
			if ((flags & abs.쩪) != 0 && mantissa != 0.0)
			{
				result = 0.0 - mantissa;
			}
			else
			{
				result = mantissa;
			}
			return true;
		}

		/// <summary>
		/// Skips any mix of the separator char and whitespace.
		/// </summary>
		private void SkipSeparators(char separator)
		{
			char c = 쩪();
			while (c == separator || IsWhitespace(c))
			{
				힡();
				c = 쩪();
			}
		}

		/// <summary>
		/// Localized form of the date reader: fields are read with TryReadGroupedInt, group
		/// separators and whitespace are skipped between them, and the default year comes from
		/// state.ᶠ() rather than the clock. In the month-name path the month/year fallback is tried
		/// even when no separator followed the leading number.
		/// </summary>
		private bool TryParseLocalizedDate(ref sg_羒.zf state, out int serial, char decimalSeparator, char groupSeparator, ref int format, bool date1904, int defaultYear = -1)
		{
			serial = 0;
			int first = 0;
			int second = 0;
			int third = 0;
			int firstDigits = 0;
			int secondDigits = 0;
			int thirdDigits = 0;
			int count = 0;
			int saved = position;
			char c = SkipWhitespace(쩪());
			while (c == groupSeparator)
			{
				c = NextNonWhitespace();
			}
			bool readFailed = false;
			while (true)
			{
				bool read;
				switch (count)
				{
				case 0:
					read = TryReadGroupedInt(out first, decimalSeparator, groupSeparator, ref firstDigits);
					break;
				case 1:
					read = TryReadGroupedInt(out second, decimalSeparator, groupSeparator, ref secondDigits);
					break;
				default:
					read = TryReadGroupedInt(out third, decimalSeparator, groupSeparator, ref thirdDigits);
					break;
				}
				if (!read)
				{
					readFailed = true;
					break;
				}
				count++;
				c = SkipWhitespace(쩪());
				while (c == groupSeparator)
				{
					c = NextNonWhitespace();
				}
				if (!킢())
				{
					break;
				}
				c = SkipWhitespace(쩪());
				while (c == groupSeparator)
				{
					c = NextNonWhitespace();
				}
				if (!sg_ꃿ.정(c))
				{
					break;
				}
				if (count == 3)
				{
					엀(saved);
					return false;
				}
			}
			if (!readFailed)
			{
				if (count == 3)
				{
					int value;
					if (first < 1900 || first > 9999 || (value = 쐲(first, second, third, firstDigits, secondDigits, thirdDigits, date1904)) < 0)
					{
						context.쐲(ref first, ref second, ref third, ref firstDigits, ref secondDigits, ref thirdDigits);
						value = 쐲(third, first, second, thirdDigits, firstDigits, secondDigits, date1904);
					}
					if (value >= 0)
					{
						serial = value;
						format = 14;
						return true;
					}
					엀(saved);
					return false;
				}
				if (count == 2)
				{
					if (defaultYear < 0)
					{
						defaultYear = state.ᶠ();
					}
					int shortFormat = 16;
					int value = 쐲(defaultYear, first, second, 4, firstDigits, secondDigits, date1904);
					if (value < 0)
					{
						value = 쐲(second, first, 1, secondDigits, firstDigits, 1, date1904);
						shortFormat = 17;
					}
					if (value >= 0)
					{
						serial = value;
						format = shortFormat;
						return true;
					}
					엀(saved);
					return false;
				}
			}
			엀(saved);
			first = (second = -1);
			int month = -1;
			SkipSeparators(groupSeparator);
			if (sg_ꃿ.정(쩪()))
			{
				if (!TryReadGroupedInt(out first, decimalSeparator, groupSeparator, ref firstDigits))
				{
					엀(saved);
					return false;
				}
				SkipWhitespace();
				킢();
			}
			SkipSeparators(groupSeparator);
			if (TryReadMonthName(out month, groupSeparator))
			{
				SkipSeparators(groupSeparator);
				bool matched = true;
				if (킢())
				{
					SkipSeparators(groupSeparator);
					// A separator after the month followed by something other than a number is
					// refused when a leading day was already read.
					if (!sg_ꃿ.정(쩪()) && first != -1)
					{
						matched = false;
					}
					else if (sg_ꃿ.정(쩪()))
					{
						if (first == -1)
						{
							if (TryReadGroupedInt(out first, decimalSeparator, groupSeparator, ref firstDigits))
							{
								SkipSeparators(groupSeparator);
								if (킢())
								{
									SkipSeparators(groupSeparator);
									matched = sg_ꃿ.정(쩪()) && TryReadGroupedInt(out second, decimalSeparator, groupSeparator, ref secondDigits);
								}
								else if (읎(context.욇()))
								{
									matched = false;
									if (IsWhitespace(쩪()))
									{
										SkipWhitespace();
										matched = sg_ꃿ.정(쩪()) && TryReadGroupedInt(out second, decimalSeparator, groupSeparator, ref secondDigits);
									}
								}
							}
							else
							{
								matched = false;
							}
						}
						else
						{
							matched = TryReadGroupedInt(out second, decimalSeparator, groupSeparator, ref secondDigits);
						}
					}
				}
				if (matched)
				{
					if (second == -1)
					{
						if (defaultYear < 0)
						{
							defaultYear = state.ᶠ();
						}
						int value = 쐲(defaultYear, month, first, 4, 2, firstDigits, date1904);
						if (value >= 0)
						{
							serial = value;
							format = 16;
							SkipSeparators(groupSeparator);
							return true;
						}
						value = 쐲(first, month, 1, firstDigits, 2, 1, date1904);
						if (value >= 0)
						{
							serial = value;
							format = 17;
							SkipSeparators(groupSeparator);
							return true;
						}
					}
					else
					{
						int value = 쐲(second, month, first, secondDigits, 2, firstDigits, date1904);
						if (value >= 0)
						{
							serial = value;
							format = 15;
							SkipSeparators(groupSeparator);
							return true;
						}
					}
				}
			}
			엀(saved);
			return false;
		}

		/// <summary>
		/// Localized form of the combined date-time reader, with the same date-then-time or
		/// time-then-date order and format 22 for both; it does not check for trailing text.
		/// </summary>
		private bool TryParseLocalizedDateTime(ref sg_羒.zf state, ref double result, char decimalSeparator, char groupSeparator, ref int format, bool date1904, int defaultYear = -1)
		{
			int saved = position;
			int date = 0;
			double time;
			if (TryParseLocalizedDate(ref state, out date, decimalSeparator, groupSeparator, ref format, date1904, defaultYear))
			{
				if (TryParseLocalizedTime(out time, decimalSeparator, groupSeparator, ref format))
				{
					time += date;
					if (sg_紽.쓹(time, date1904))
					{
						result = time;
						format = 22;
						return true;
					}
				}
				else
				{
					result = date;
					return true;
				}
			}
			else if (TryParseLocalizedTime(out time, decimalSeparator, groupSeparator, ref format))
			{
				if (TryParseLocalizedDate(ref state, out date, decimalSeparator, groupSeparator, ref format, date1904, defaultYear))
				{
					time += date;
					if (sg_紽.쓹(time, date1904))
					{
						result = time;
						format = 22;
						return true;
					}
				}
				else
				{
					result = time;
					return true;
				}
			}
			엀(saved);
			return false;
		}

		/// <summary>
		/// Up to 2 digits is always valid, 3 or 4 digits only for values of at least 100, more than
		/// 4 never; "007" is refused while "120" is accepted.
		/// </summary>
		private bool IsValidDigitCount(int digits, int value)
		{
			if (digits <= 2)
			{
				return true;
			}
			if (digits > 4)
			{
				return false;
			}
			return value >= 100;
		}

		/// <summary>
		/// Localized form of the time reader. A decimal separator right after the minutes takes a
		/// "m:s.ff"-style branch: "1:30.5" gives (1 * 60 + 30 + 0.5) / 86400 without changing
		/// format. Seconds are limited to 2 digits, and a minute above 59 breaks only when the hour
		/// is 24 or more.
		/// </summary>
		private bool TryParseLocalizedTime(out double result, char decimalSeparator, char groupSeparator, ref int format)
		{
			int hour = 0;
			int hourDigits = 0;
			int minute = 0;
			int minuteDigits = 0;
			int second = 0;
			int secondDigits = 0;
			double fraction = 0.0;
			int saved = position;
			int timeFormat = 20;
			while (TryReadGroupedInt(out hour, decimalSeparator, groupSeparator, ref hourDigits))
			{
				SkipWhitespace();
				if (혓())
				{
					if (TryReadGroupedInt(out minute, decimalSeparator, groupSeparator, ref minuteDigits))
					{
						char c = SkipWhitespace();
						int afterMinute = position;
						if (c == decimalSeparator)
						{
							int fractionDigits = 0;
							int fractionValue = 0;
							while (true)
							{
								c = NextNonWhitespace();
								if (c >= '0' && c <= '9')
								{
									fractionDigits++;
									fractionValue = fractionValue * 10 + (c - 48);
								}
								else if (c != groupSeparator)
								{
									break;
								}
							}
							if (fractionDigits > 0)
							{
								혓();
								if (hour < 0 || minute < 0 || minute > 59 || fractionValue < 0)
								{
									엀(saved);
									result = 0.0;
									return false;
								}
								result = (hour * 60 + minute + fractionValue * Math.Pow(10.0, -fractionDigits)) / 86400.0;
								return true;
							}
						}
						else if (혓())
						{
							if (TryReadGroupedInt(out second, decimalSeparator, groupSeparator, 2, ref secondDigits))
							{
								SkipWhitespace();
								혓();
								c = SkipWhitespace();
								timeFormat = 21;
								if (c == context.즣())
								{
									int fractionFormat = 0;
									if (!쐲(ref fraction, ref fractionFormat, false, true) || fractionFormat != 0)
									{
										// A fraction that fails or carries flags is skipped by one
										// char, and the time is kept with whole seconds.
										힡();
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
							엀(afterMinute);
						}
						bool hasAmPm;
						if (!ApplyAmPm(ref hour, ref timeFormat, out hasAmPm))
						{
							break;
						}
					}
					if (!IsValidDigitCount(hourDigits, hour) || !IsValidDigitCount(minuteDigits, minute) || !IsValidDigitCount(secondDigits, second))
					{
						break;
					}
					bool elapsed = false;
					if (hour < 0 || hour > 23)
					{
						elapsed = true;
					}
					if (minute < 0 || minute > 59)
					{
						if (hour >= 24)
						{
							break;
						}
						elapsed = true;
					}
					if (second < 0 || second > 59)
					{
						elapsed = true;
					}
					if (elapsed)
					{
						timeFormat = 46;
					}
					else if (fraction != 0.0)
					{
						timeFormat = 47;
					}
					result = (hour * 60 * 60 + minute * 60 + second + fraction) / 86400.0;
					format = timeFormat;
					return true;
				}
				bool hourHasAmPm;
				if (!(ApplyAmPm(ref hour, ref timeFormat, out hourHasAmPm) && hourHasAmPm))
				{
					break;
				}
				result = hour / 24.0;
				format = timeFormat;
				return true;
			}
			엀(saved);
			result = 0.0;
			return false;
		}

		/// <summary>
		/// Reads a field after skipping leading separators; the digit count is taken from the chars
		/// sg_ꃿ.정 accepts between start and end, so skipped whitespace and group separators are not
		/// counted.
		/// </summary>
		private bool TryReadGroupedInt(out int value, char decimalSeparator, char groupSeparator, ref int digits)
		{
			SkipSeparators(groupSeparator);
			if (sg_ꃿ.정(쩪()))
			{
				int index = position;
				if (TryReadGroupedIntCore(out value, decimalSeparator, groupSeparator, 1000000))
				{
					digits = 0;
					for (; index < position; index++)
					{
						if (sg_ꃿ.정(쐲(index - position)))
						{
							digits++;
						}
					}
					return true;
				}
			}
			value = 0;
			return false;
		}

		private bool TryReadGroupedInt(out int value, char decimalSeparator, char groupSeparator, int maxDigits, ref int digits)
		{
			SkipSeparators(groupSeparator);
			if (sg_ꃿ.정(쩪()))
			{
				int index = position;
				if (TryReadGroupedIntCore(out value, decimalSeparator, groupSeparator, maxDigits))
				{
					digits = 0;
					for (; index < position; index++)
					{
						if (sg_ꃿ.정(쐲(index - position)))
						{
							digits++;
						}
					}
					return true;
				}
			}
			value = 0;
			return false;
		}

		/// <summary>
		/// Raw-array int reader like the plain one, but whitespace and group separators between
		/// digits are skipped, and reading stops once maxDigits digits are taken. With maxDigits 2,
		/// "123" gives 12 and leaves position on the '3'; skipped separators before the stop char
		/// are consumed.
		/// </summary>
		private bool TryReadGroupedIntCore(out int value, char decimalSeparator, char groupSeparator, int maxDigits)
		{
			int count = 1;
			int index = position + 1;
			if (index <= end)
			{
				bool negative = false;
				char[] chars = buffer.욇();
				int number = chars[index] - 48;
				if (number == -3)
				{
					if (++index > end)
					{
						value = 0;
						return false;
					}
					negative = true;
					number = chars[index] - 48;
				}
				if (number >= 0 && number <= 9)
				{
					while (++index <= end)
					{
						char c = chars[index];
						if (IsWhitespace(c) || c == groupSeparator)
						{
							continue;
						}
						int digit = c - 48;
						if (digit < 0 || digit > 9 || count++ >= maxDigits)
						{
							break;
						}
						number = number * 10 + digit;
						if (number < 0)
						{
							value = 0;
							return false;
						}
					}
					position = (ushort)(index - 1);
					if (!negative)
					{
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

		/// <summary>
		/// Month matching is again done by the context, here also given the group separator to skip
		/// inside the input.
		/// </summary>
		private bool TryReadMonthName(out int month, char groupSeparator)
		{
			bool abbreviated;
			return context.쐲(ref this, out month, out abbreviated, groupSeparator);
		}

		/// <summary>
		/// Matches word after mapping both sides through context.켔, skipping whitespace and
		/// separator chars in the input, and advances by every char looked at; with ',' as
		/// separator, "M,AR" matches "MAR" and consumes four chars.
		/// </summary>
		internal bool 쐲(string word, char separator)
		{
			int length = word.Length;
			if (length > end - position)
			{
				return false;
			}
			sg_ꃿ ctx = 죜();
			int offset = 0;
			for (int i = 0; i < length; i++)
			{
				if (IsWhitespace(쐲(offset)) || 쐲(offset) == separator)
				{
					if (i == length)
					{
						return false;
					}
					i--;
				}
				else if (ctx.켔(word[i]) != ctx.켔(쐲(offset)))
				{
					return false;
				}
				offset++;
			}
			욇(offset);
			return true;
		}
	}
}
