/*
 * Parses spreadsheet number format codes into up to four token-based sections. It formats numbers,
 * dates, times and text through the matching section, and writes formats back as code strings, XML
 * numFmt elements and binary records. NumberFormatTable keeps a workbook's formats in one array
 * indexed by id: slots below 164 are built-in and filled lazily from the workbook culture, and
 * slots from 164 hold custom formats that the write methods renumber into a dense run.
 * NumberFormat.Parse calls FormatSection.Parse once per section with one shared scratch buffer,
 * and FormatSection.Parse tokenizes with ReadToken into a Token array that also holds operands.
 * Formatting picks a section with Matches, then runs FormatNumber or FormatText into a
 * FormattedText that also records fill and padding positions for later width changes.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using sg러a;
using sg뀟;
using sg냒;

namespace sg㭖;

/// <summary>
/// Holds one parsed format: up to four sections, the count of leading sections that take numbers,
/// its id in the owning table and an optional canonical link set when the format is imported into
/// another table.
/// </summary>
internal class NumberFormat : sg_䟬
{
	/// <summary>
	/// Stores a workbook's formats in an array indexed by id. Ids below 164 are built-in and
	/// resolved on demand by Get. Ids from 164 to count - 1 are custom, and a null slot means no
	/// format. The array never grows past 4096 entries.
	/// </summary>
	[DefaultMember("Item")]
	internal class NumberFormatTable
	{
		/// <summary>
		/// Callback state for the children of a numFmts element: numFmt children go to ReadNumFmt,
		/// and any other child is handed to reader.aow().
		/// </summary>
		private sealed class NumFmtsReader
		{
			public sg_뀟 reader;

			public NumberFormatTable table;

			internal void OnElement()
			{
				string name = reader.鲋();
				if (name == "numFmt")
				{
					table.ReadNumFmt(reader);
					return;
				}
				reader.aow();
			}
		}

		/// <summary>
		/// Callback state for one numFmt element. It collects the formatCode text and the numFmtId
		/// value, and hands any other attribute to reader.ꐼ().
		/// </summary>
		private sealed class NumFmtReader
		{
			public sg_뀟 reader;

			public string code;

			public int id;

			internal void OnAttribute()
			{
				switch (reader.鯘())
				{
				case "formatCode":
					code = reader.驲();
					return;
				case "numFmtId":
					id = reader.ꬺ();
					return;
				default:
					reader.ꐼ();
					return;
				}
			}
		}

		/// <summary>
		/// Supplies the culture through 꽬() and the shared scratch buffers ens and ent that parsing
		/// and writing reuse.
		/// </summary>
		internal readonly sg_樯 Workbook;

		private NumberFormat[] formats;

		/// <summary>
		/// One past the highest slot used by any format, built-in or custom. New custom formats
		/// still start at slot 164 when count is lower.
		/// </summary>
		private int count;

		/// <summary>
		/// Returns the format for an id. For ids below 164, an empty or unresolved slot is filled
		/// by asking the culture for the built-in code, parsing it with ent as scratch and marking
		/// the result resolved, so later calls return the cached object. Ids of 164 and up are
		/// returned from the array as stored.
		/// </summary>
		[SpecialName]
		internal NumberFormat Get(int formatId)
		{
			NumberFormat format = null;
			if (formatId < 164)
			{
				if (formatId < formats.Length)
				{
					format = formats[formatId];
				}
				if (format == null || !format.IsResolved())
				{
					sg_愘 code = sg_愘.eik;
					Workbook.꽬().親(ref code, formatId);
					// An empty code means the culture has no text for this id, so a related id is
					// looked up instead, and ids not listed fall back to 0. For example 33 falls
					// back to 21, 62 to 1 + (62 - 59) = 4, 75 to 15 + 2 = 17 and 80 to 45 + 1 =
					// 46.
					if (code.跜() == 0)
					{
						int fallbackId = 0;
						switch (formatId)
						{
						case 27:
						case 28:
						case 29:
						case 30:
						case 31:
						case 36:
						case 50:
						case 51:
						case 52:
						case 53:
						case 54:
						case 55:
						case 56:
						case 57:
						case 58:
						case 71:
						case 72:
							fallbackId = 14;
							break;
						case 32:
						case 33:
						case 34:
						case 35:
							fallbackId = 21;
							break;
						case 59:
						case 60:
						case 61:
						case 62:
						case 63:
						case 64:
						case 65:
						case 66:
						case 67:
						case 68:
							fallbackId = 1 + (formatId - 59);
							break;
						case 69:
						case 70:
							fallbackId = 12 + (formatId - 69);
							break;
						case 73:
						case 74:
						case 75:
							fallbackId = 15 + (formatId - 73);
							break;
						case 76:
						case 77:
							fallbackId = 20 + (formatId - 76);
							break;
						case 78:
							fallbackId = 22;
							break;
						case 79:
						case 80:
						case 81:
							fallbackId = 45 + (formatId - 79);
							break;
						}
						Workbook.꽬().親(ref code, fallbackId);
					}
					sg_懋 reader = new sg_懋(Workbook.꽬(), code);
					NumberFormat parsed = new NumberFormat(this, formatId);
					parsed.Parse(Workbook, ref reader, ref Workbook.ent, false);
					// An object already in the slot, such as one read from a file before
					// resolution, is kept when it parses the same as the culture's code.
					if (format != null)
					{
						if (!format.IsSameAs(parsed))
						{
							// When it differs, the old object moves to the first free custom slot
							// and is renumbered, so it keeps its content under a new id while the
							// built-in slot takes the culture's version. Because of this, the
							// writers resolve built-ins before they list custom formats.
							int slot = Math.Max(count, 164);
							EnsureCapacity(slot + 1);
							formats[slot] = format;
							format.SetId(slot);
							count = slot + 1;
							formats[formatId] = (format = parsed);
						}
					}
					else
					{
						formats[formatId] = (format = parsed);
						if (formatId >= count)
						{
							count = formatId + 1;
						}
					}
					// Marking the slot resolved stops later calls from parsing it again, even when
					// the object came from a file rather than from the culture.
					format.resolved = true;
				}
			}
			else
			{
				// Custom ids are read straight from the array, with no resolution.
				format = formats[formatId];
			}
			return format;
		}

		/// <summary>
		/// Returns any stored object for the id, resolved or not. An empty custom id falls back to
		/// General at id 0, and an empty built-in id is resolved through Get.
		/// </summary>
		internal NumberFormat GetOrDefault(int formatId)
		{
			if (formatId < formats.Length)
			{
				NumberFormat format = formats[formatId];
				if (format != null)
				{
					return format;
				}
			}
			if (formatId >= 164)
			{
				formatId = 0;
			}
			return Get(formatId);
		}

		[SpecialName]
		internal int Count()
		{
			return count;
		}

		[SpecialName]
		internal NumberFormat GetGeneral()
		{
			return Get(0);
		}

		internal NumberFormatTable(sg_樯 workbook)
		{
			Workbook = workbook;
			formats = new NumberFormat[180];
		}

		/// <summary>
		/// Closes gaps among custom formats. From the first null custom slot on, every later
		/// non-null format moves down and gets its new id, and count shrinks to the end of the
		/// packed run. With 164 = A, 165 empty, 166 = B and count 167, B moves to 165 and count
		/// becomes 166. With no gap the loop ends without changing count.
		/// </summary>
		internal void Compact()
		{
			// A leftover object just past count, such as one parked there by Add, is dropped
			// first.
			if (Peek(count) != null)
			{
				formats[count] = null;
			}
			for (int i = 164; i < count; i++)
			{
				if (formats[i] != null)
				{
					continue;
				}
				int target = i;
				while (++i < count)
				{
					NumberFormat format = formats[i];
					if (format != null)
					{
						formats[i] = null;
						format.id = (ushort)target;
						formats[target++] = format;
					}
				}
				count = target;
				break;
			}
		}

		/// <summary>
		/// Reads a 16-bit format id from the record reader and resolves it like GetOrDefault,
		/// except that stored slots are only trusted below count.
		/// </summary>
		internal NumberFormat GetForRecord(xk reader)
		{
			ushort formatId = reader.麤();
			if (formatId < Count())
			{
				NumberFormat format = formats[formatId];
				if (format != null)
				{
					return format;
				}
			}
			if (formatId >= 164)
			{
				formatId = 0;
			}
			return Get(formatId);
		}

		/// <summary>
		/// Returns a format only for ids that exist. Custom ids always go through Get; built-in ids
		/// do so only when the culture's 诃 check passes for that id. Otherwise the result is null.
		/// </summary>
		internal NumberFormat GetIfDefined(int formatId)
		{
			NumberFormat result = null;
			if (formatId >= 164 || Workbook.꽬().诃(formatId))
			{
				result = Get(formatId);
			}
			return result;
		}

		/// <summary>
		/// Reads the slot without resolving anything. Ids past the end of the array give null
		/// instead of an index error.
		/// </summary>
		internal NumberFormat Peek(int formatId)
		{
			if (formatId >= formats.Length)
			{
				return null;
			}
			return formats[formatId];
		}

		/// <summary>
		/// Parses a code into the first free custom slot and returns it, or returns an equal format
		/// already in the table so that duplicates are not kept. A parse failure returns null and
		/// leaves count unchanged, and the object left in the slot is reused by the next Add.
		/// </summary>
		internal NumberFormat Add(sg_愘 code, bool invariant)
		{
			int slot = Math.Max(count, 164);
			EnsureCapacity(slot + 1);
			// A format parked past count by an earlier duplicate is reused here rather than
			// allocated again.
			NumberFormat added = formats[slot];
			if (added == null)
			{
				added = (formats[slot] = new NumberFormat(this, slot));
			}
			sg_懋 reader = new sg_懋(Workbook.꽬(), code);
			if (!added.Parse(Workbook, ref reader, ref Workbook.ent, invariant))
			{
				return null;
			}
			// Count is raised before the scan, so the scan covers the new slot and any built-in
			// that Get relocates lands after it.
			int previousCount = count;
			count = slot + 1;
			for (int i = 0; i < count; i++)
			{
				// Get resolves built-ins as the scan passes them. The Peek check skips any result
				// that is not the object stored in that slot, and the new format is never matched
				// against itself.
				NumberFormat existing = Get(i);
				if (existing == null || existing != Peek(i) || existing == added || !existing.IsSameAs(added))
				{
					continue;
				}
				// Nothing was relocated during the scan. Count returns to its old value, or to i +
				// 1 when the match is a built-in that Get just filled beyond it, and the new slot
				// is cleared.
				if (count == slot + 1)
				{
					count = Math.Max(previousCount, i + 1);
					formats[slot] = null;
				}
				else
				{
					// Relocated formats were appended after the new one, so each shifts down one
					// slot with its id updated. The new format ends up just past the reduced
					// count, where the next Add can reuse it.
					while (slot + 1 < count)
					{
						NumberFormat moved = formats[slot + 1];
						moved.SetId(slot);
						formats[slot] = moved;
						slot++;
					}
					added.SetId(slot);
					formats[slot] = added;
					count--;
				}
				return existing;
			}
			return added;
		}

		/// <summary>
		/// Brings a format from another table into this one. A cached canonical link is returned at
		/// once. Otherwise the first equal format below the first free custom slot is used, and a
		/// copy goes into a new custom slot only when none matches. In both cases the source
		/// records the result through SetCanonical.
		/// </summary>
		internal NumberFormat Import(NumberFormat other)
		{
			if (other.GetCanonical() != null)
			{
				return other.GetCanonical();
			}
			int slot = Math.Max(count, 164);
			for (int i = 0; i < slot; i++)
			{
				NumberFormat existing = Get(i);
				if (existing != null && existing == Peek(i) && existing.IsSameAs(other))
				{
					other.SetCanonical(existing);
					return existing;
				}
			}
			EnsureCapacity(slot + 1);
			NumberFormat added = formats[slot];
			if (added == null)
			{
				added = (formats[slot] = new NumberFormat(this, slot));
			}
			// CopyFrom shares the source's sections array instead of parsing again, and the id
			// given at construction stays.
			added.CopyFrom(other);
			count = slot + 1;
			other.SetCanonical(added);
			return added;
		}

		/// <summary>
		/// Reads a numFmts element. The declared count attribute grows the array ahead of time. A
		/// declared value below zero, or one that would pass 4096 slots, is passed to reader.诃().
		/// Each child element is then handled by NumFmtsReader.
		/// </summary>
		internal void ReadNumFmts(sg_뀟 reader)
		{
			NumFmtsReader state = new NumFmtsReader();
			state.reader = reader;
			state.table = this;
			if (state.reader.親("count", out var declared))
			{
				EnsureCapacity(164 + declared);
			}
			if (declared < 0 || 164 + declared > 4096)
			{
				state.reader.诃();
			}
			state.reader.詝(new sg_좘(state.OnElement));
		}

		/// <summary>
		/// Resolves built-in slots that already hold an unresolved object, such as ones read from a
		/// file; empty built-in slots stay empty. Resolving can move objects into custom slots, so
		/// the writers call this before they count.
		/// </summary>
		private void ResolveAllBuiltIns()
		{
			int limit = Math.Min(formats.Length, 164);
			for (int i = 0; i < limit; i++)
			{
				NumberFormat format = formats[i];
				if (format != null && !format.resolved)
				{
					Get(i);
				}
			}
		}

		/// <summary>
		/// Writes the numFmts element with custom formats only. After built-ins are resolved, the
		/// non-null custom slots are counted for the count attribute. They are then written in
		/// order and packed to consecutive ids from 164, so the ids in the file match the table
		/// afterwards. Custom formats at 164 and 167 with count 168 are written as 164 and 165, and
		/// count becomes 166.
		/// </summary>
		internal void WriteNumFmts(sg_냒 writer)
		{
			writer.親("");
			int next = 164;
			int written = 0;
			ResolveAllBuiltIns();
			for (int i = 164; i < count; i++)
			{
				if (formats[i] != null)
				{
					written++;
				}
			}
			writer.裷("count", written);
			for (int j = 164; j < count; j++)
			{
				NumberFormat format = formats[j];
				if (format != null)
				{
					format.SetId(next);
					formats[next++] = format;
					format.WriteXml(writer);
				}
			}
			// Clears the parked slot past count before the tail left behind by the moves is
			// nulled.
			if (count < formats.Length)
			{
				formats[count] = null;
			}
			while (count > next)
			{
				formats[--count] = null;
			}
			writer.跜();
		}

		/// <summary>
		/// Reads one numFmt element. The id starts at -1, so a missing numFmtId reaches the same
		/// reader.诃() call as an id outside 0 to 4095 or a slot that is already filled. The code is
		/// parsed with invariant separators in the workbook's ens buffer. A failed parse still
		/// claims the slot with null and raises count.
		/// </summary>
		internal void ReadNumFmt(sg_뀟 reader)
		{
			NumFmtReader state = new NumFmtReader();
			state.reader = reader;
			state.code = "";
			state.id = -1;
			state.reader.裷(new sg_좘(state.OnAttribute));
			if (state.id < 0 || state.id >= 4096)
			{
				state.reader.诃();
			}
			EnsureCapacity(state.id + 1);
			if (formats[state.id] != null)
			{
				state.reader.诃();
			}
			NumberFormat format = new NumberFormat(this, state.id);
			Workbook.ens.豶(state.code);
			sg_懋 parser = new sg_懋(Workbook.꽬(), Workbook.ens);
			if (!format.Parse(Workbook, ref parser, ref Workbook.ent, true))
			{
				format = null;
			}
			formats[state.id] = format;
			if (state.id + 1 > count)
			{
				count = state.id + 1;
			}
		}

		/// <summary>
		/// Reads a binary format record: the id, the string length and a flags value, then the
		/// string into reader.dmt. A slot that is already filled is passed to reader.宀(). Unlike
		/// ReadNumFmt, a failed parse returns null and leaves the slot untouched.
		/// </summary>
		internal NumberFormat ReadFormatRecord(xk reader)
		{
			int formatId = reader.麤();
			int length = reader.麤();
			int flags = reader.驲();
			reader.裷(length, flags, ref reader.dmt);
			EnsureCapacity(formatId + 1);
			if (formats[formatId] != null)
			{
				reader.宀();
			}
			NumberFormat format = new NumberFormat(this, formatId);
			sg_懋 parser = new sg_懋(Workbook.꽬(), reader.dmt);
			if (!format.Parse(Workbook, ref parser, ref Workbook.ent, true))
			{
				return null;
			}
			formats[formatId] = format;
			if (formatId + 1 > count)
			{
				count = formatId + 1;
			}
			return format;
		}

		/// <summary>
		/// Writes binary format records. Eight built-in ids go first, in the fixed order 5, 6, 7,
		/// 8, 42, 41, 44, 43, and then every custom format follows, with custom ids packed from 164
		/// exactly as in WriteNumFmts.
		/// </summary>
		internal void WriteFormatRecords(xk writer)
		{
			try
			{
				ResolveAllBuiltIns();
				Get(5).WriteRecord(writer);
				Get(6).WriteRecord(writer);
				Get(7).WriteRecord(writer);
				Get(8).WriteRecord(writer);
				Get(42).WriteRecord(writer);
				Get(41).WriteRecord(writer);
				Get(44).WriteRecord(writer);
				Get(43).WriteRecord(writer);
			}
			finally
			{
			}
			int next = 164;
			for (int i = 164; i < count; i++)
			{
				NumberFormat format = formats[i];
				if (format != null)
				{
					format.SetId(next);
					formats[next++] = format;
					format.WriteRecord(writer);
				}
			}
			if (count < formats.Length)
			{
				formats[count] = null;
			}
			while (count > next)
			{
				formats[--count] = null;
			}
		}

		/// <summary>
		/// Grows the array to hold at least the required number of slots, by half again or straight
		/// to the requirement if that is larger: 180 slots grow to 270, while a requirement of 300
		/// gives 300. A requirement above 4096 throws InvalidOperationException before any growth.
		/// </summary>
		private void EnsureCapacity(int required)
		{
			if (required > 4096)
			{
				throw new InvalidOperationException("Too many formats");
			}
			if (required > formats.Length)
			{
				NumberFormat[] grown = new NumberFormat[Math.Max(formats.Length * 3 / 2, required)];
				sg_뤶.裷((Array)formats, (Array)grown, formats.Length);
				formats = grown;
			}
		}
	}

	/// <summary>
	/// Section color. Named colors use 1 to 8. A [COLORn] code with n from 1 to 56 is stored as n +
	/// 8, so values above LastNamed are numbered colors.
	/// </summary>
	internal enum SectionColor
	{
		None = 0,
		Black = 1,
		Blue = 2,
		Cyan = 3,
		Green = 4,
		Magenta = 5,
		Red = 6,
		White = 7,
		Yellow = 8,
		LastNamed = 8
	}

	/// <summary>
	/// Options for section formatting, each tested bit by bit. GetOptions always sets MarkFill and
	/// exactly one of MarkPadding or OmitPadding.
	/// </summary>
	internal enum FormatOptions
	{
		Date1904 = 1,
		MarkPadding = 2,
		OmitPadding = 4,
		MarkFill = 8
	}

	[Flags]
	internal enum TimeUnits
	{
		None = 0,
		Hours = 1,
		Minutes = 2,
		Seconds = 4,
		Elapsed = 8
	}

	/// <summary>
	/// Bits that describe a section. Number combines with Currency, Percent, Scientific or
	/// Fraction, and Date and Time combine with each other and with AmPm. General and Text are
	/// assigned outright rather than added, and the TrySet methods refuse to add bits across these
	/// groups.
	/// </summary>
	[Flags]
	internal enum SectionKind : ushort
	{
		None = 0,
		General = 1,
		Number = 2,
		Currency = 4,
		Scientific = 8,
		Percent = 0x10,
		Fraction = 0x20,
		Text = 0x40,
		Date = 0x80,
		Time = 0x100,
		AmPm = 0x200
	}

	/// <summary>
	/// Output of formatting. Text holds the result and Digits is scratch space for digit strings.
	/// Fill and padding entries are positions in Text that later steps widen, shrink or turn into
	/// spaces. Clear or CopyFrom must run before AddFill or AddPadding, because a default value has
	/// null arrays.
	/// </summary>
	internal struct FormattedText
	{
		private SpreadsheetGear.Color color;

		private bool hasColor;

		/// <summary>
		/// Significant digits for General output. It is stored as a byte, so SetGeneralDigits keeps
		/// only the low eight bits.
		/// </summary>
		private byte generalDigits;

		/// <summary>
		/// Set when a General token produced text, which lets ReformatGeneral retry with fewer
		/// digits.
		/// </summary>
		private bool usedGeneral;

		private int fillCount;

		private char[] fillChars;

		private int[] fillPositions;

		private int paddingCount;

		private int[] paddingPositions;

		/// <summary>
		/// Shared empty arrays installed by Clear, so the first AddFill or AddPadding allocates a
		/// one-element array.
		/// </summary>
		private static int[] NoPositions = new int[0];

		private static char[] NoChars = new char[0];

		internal sg_愘 Text;

		internal sg_愘 Digits;

		[SpecialName]
		internal SpreadsheetGear.Color GetColor()
		{
			return color;
		}

		[SpecialName]
		internal void SetColor(SpreadsheetGear.Color value)
		{
			color = value;
		}

		[SpecialName]
		internal int GetGeneralDigits()
		{
			return generalDigits;
		}

		[SpecialName]
		internal void SetGeneralDigits(int value)
		{
			generalDigits = (byte)value;
		}

		[SpecialName]
		internal bool UsedGeneral()
		{
			return usedGeneral;
		}

		[SpecialName]
		internal void SetUsedGeneral(bool value)
		{
			usedGeneral = value;
		}

		[SpecialName]
		internal bool HasColor()
		{
			return hasColor;
		}

		[SpecialName]
		internal void SetHasColor(bool value)
		{
			hasColor = value;
		}

		[SpecialName]
		internal int FillCount()
		{
			return fillCount;
		}

		[SpecialName]
		internal int PaddingCount()
		{
			return paddingCount;
		}

		[SpecialName]
		internal sg_愘 GetText()
		{
			return Text;
		}

		[SpecialName]
		internal void SetText(sg_愘 value)
		{
			Text = value;
		}

		/// <summary>
		/// Appends a fill position and character, doubling both parallel arrays when they are full:
		/// capacity goes 0, 1, 2, 4 and so on.
		/// </summary>
		internal void AddFill(int position, char fill)
		{
			if (fillCount == fillPositions.Length)
			{
				int size = Math.Max(1, fillCount * 2);
				int[] positions = new int[size];
				char[] chars = new char[size];
				if (fillCount != 0)
				{
					sg_뤶.裷(fillPositions, positions, fillCount);
					sg_뤶.裷(fillChars, chars, fillCount);
				}
				fillPositions = positions;
				fillChars = chars;
			}
			fillPositions[fillCount] = position;
			fillChars[fillCount] = fill;
			fillCount++;
		}

		/// <summary>
		/// Appends a padding position, growing the array the same way as AddFill.
		/// </summary>
		internal void AddPadding(int position)
		{
			if (paddingCount == paddingPositions.Length)
			{
				int[] positions = new int[Math.Max(1, paddingCount * 2)];
				if (paddingCount != 0)
				{
					sg_뤶.裷(paddingPositions, positions, paddingCount);
				}
				paddingPositions = positions;
			}
			paddingPositions[paddingCount] = position;
			paddingCount++;
		}

		/// <summary>
		/// Copies the text and the fill and padding entries from another result. Clear leaves
		/// Digits empty, and the color and General state are not copied.
		/// </summary>
		internal void CopyFrom(ref FormattedText other)
		{
			Clear();
			Text.豶(ref other.Text);
			for (int i = 0; i < other.fillCount; i++)
			{
				AddFill(other.fillPositions[i], other.fillChars[i]);
			}
			for (int j = 0; j < other.paddingCount; j++)
			{
				AddPadding(other.paddingPositions[j]);
			}
		}

		/// <summary>
		/// Two results match when their text, color state, fill characters and positions, and
		/// padding positions agree. Colors are compared only when both results carry one.
		/// </summary>
		internal bool IsSameAs(ref FormattedText other)
		{
			if (Text.贩(ref other.Text) && hasColor == other.hasColor && (!hasColor || color.Equals(other.GetColor())) && fillCount == other.fillCount && paddingCount == other.paddingCount && sg_咂.裷(fillChars, other.fillChars, fillCount) && sg_咂.裷(fillPositions, other.fillPositions, fillCount))
			{
				return sg_咂.裷(paddingPositions, other.paddingPositions, paddingCount);
			}
			return false;
		}

		internal char FillChar(int index)
		{
			return fillChars[index];
		}

		internal int FillPosition(int index)
		{
			return fillPositions[index];
		}

		internal int PaddingPosition(int index)
		{
			return paddingPositions[index];
		}

		internal void Clear()
		{
			Text = sg_愘.eik;
			Digits = sg_愘.eik;
			fillPositions = (paddingPositions = NoPositions);
			fillChars = NoChars;
			fillCount = (paddingCount = 0);
		}

		/// <summary>
		/// Widens the output at one fill. Extra copies of the fill character go in at its position,
		/// capped so that Text stays within 65535 characters. This fill position and every later
		/// one move by extra, as does every padding position at or after it. fillIndex then
		/// advances and wraps to 0, so repeated calls spread the width over all fills. With length
		/// 65530 and extra 10, only 5 are added.
		/// </summary>
		internal void ExpandFill(ref int fillIndex, int extra)
		{
			int index = fillIndex;
			int position = fillPositions[index];
			int length = Text.跜();
			if (length + extra > 65535)
			{
				extra = 65535 - length;
			}
			Text.裷(position, fillChars[index], extra);
			for (int i = index; i < fillCount; i++)
			{
				fillPositions[i] += extra;
			}
			for (int j = 0; j < paddingCount; j++)
			{
				if (paddingPositions[j] >= position)
				{
					paddingPositions[j] += extra;
				}
			}
			if (++index == fillCount)
			{
				index = 0;
			}
			fillIndex = index;
		}

		/// <summary>
		/// Undoes one ExpandFill step. fillIndex steps back, wrapping from 0 to the last fill, the
		/// character just before that fill's position is removed, and the positions after it move
		/// down by one.
		/// </summary>
		internal void ShrinkFill(ref int fillIndex)
		{
			if (fillIndex-- == 0)
			{
				fillIndex = fillCount - 1;
			}
			int position = fillPositions[fillIndex] - 1;
			Text.轂(position);
			for (int i = fillIndex; i < fillPositions.Length; i++)
			{
				fillPositions[i]--;
			}
			for (int j = 0; j < paddingCount; j++)
			{
				if (paddingPositions[j] >= position)
				{
					paddingPositions[j]--;
				}
			}
		}

		/// <summary>
		/// Builds the options for sheet formatting. Fills are always marked, padding is marked
		/// unless omitPadding asks to drop it, and the 1904 date system comes from the sheet's
		/// settings.
		/// </summary>
		private FormatOptions GetOptions(kd sheet, bool omitPadding)
		{
			FormatOptions options = FormatOptions.MarkFill;
			options = ((!omitPadding) ? (options | FormatOptions.MarkPadding) : (options | FormatOptions.OmitPadding));
			if (sheet.cfl.Date1904)
			{
				options |= FormatOptions.Date1904;
			}
			return options;
		}

		/// <summary>
		/// Formats the value of one cell into this result, using the format found for that cell.
		/// State from any earlier call is reset first. The dxi.딄() call before the scratch value is
		/// used is matched by dxi.눸() on both paths. When sheet.裷 returns false for the cell, the
		/// text stays empty and true is returned.
		/// </summary>
		internal bool Format(kd sheet, int row, int column, bool showZero, bool omitPadding)
		{
			fillCount = (paddingCount = 0);
			generalDigits = 0;
			usedGeneral = (hasColor = false);
			Text.豶(0);
			sg_㟗.zd scratch = sheet.쉍().鲋();
			scratch.dxi.딄();
			rp.ᵅ value = scratch.dxi.鋁();
			bool result = true;
			if (sheet.裷(row, column, value, true))
			{
				FormatOptions options = GetOptions(sheet, omitPadding);
				result = sheet.裷(row, column, kd.mm.親).Format(sheet.cfl, value, ref this, options, 10, showZero);
				// Only the last padding can stay marked. Earlier ones become spaces, and the last
				// one also becomes a space unless it is the final character. With paddings at 2
				// and 7 in an 8-character text, position 2 becomes a space and 7 stays marked;
				// with the last one at 5, it turns into a space too.
				if (paddingCount != 0)
				{
					if (paddingCount > 1)
					{
						for (int i = 0; i + 1 < paddingCount; i++)
						{
							Text.裷(paddingPositions[i], ' ');
						}
						paddingPositions[0] = paddingPositions[paddingCount - 1];
						paddingCount = 1;
					}
					if (paddingPositions[0] != Text.跜() - 1)
					{
						Text.裷(paddingPositions[0], ' ');
						paddingCount = 0;
					}
				}
			}
			scratch.dxi.눸();
			return result;
		}

		/// <summary>
		/// Replaces the one remaining marked padding with a space and forgets it.
		/// </summary>
		internal void ClearPadding()
		{
			if (paddingCount != 0)
			{
				Text.裷(paddingPositions[0], ' ');
				paddingCount = 0;
			}
		}

		/// <summary>
		/// Formats the cell again with one fewer General digit, but only when the previous output
		/// used General and at least one digit would remain; a result made with 10 digits is redone
		/// with 9. It returns false when no retry happens, including when sheet.陀(column).裷 yields
		/// no number.
		/// </summary>
		internal bool ReformatGeneral(kd sheet, int row, int column, bool omitPadding)
		{
			int digits = generalDigits;
			if (usedGeneral && --digits > 0)
			{
				double number = 0.0;
				if (sheet.陀(column).裷(row, ref number, true))
				{
					fillCount = (paddingCount = 0);
					hasColor = false;
					Text.豶(0);
					sg_㟗.zd scratch = sheet.쉍().鲋();
					scratch.dxi.딄();
					rp.ᵅ value = scratch.dxi.鋁();
					value.親(number);
					bool result = sheet.裷(row, column, kd.mm.親).Format(sheet.cfl, value, ref this, GetOptions(sheet, omitPadding), digits, true);
					scratch.dxi.눸();
					return result;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// One section of a format code: its kind, color, optional condition and digit placeholder
	/// counts, plus the token stream that drives both formatting and writing the code back.
	/// </summary>
	private struct FormatSection
	{
		/// <summary>
		/// Tokens share one array with raw operands that follow some of them. Padding, Fill and
		/// EscapedChar take one character; QuotedText a length and that many characters; Exponent a
		/// sign and a digit count; Locale two 16-bit halves, low first; FractionStart a numerator
		/// digit count and the index where the fraction ends. Month1 and Month2 take a flag, 1 for
		/// minutes; Year and BuddhistYear a flag, 1 for four digits; DecimalPoint in date or time
		/// sections a zero count; elapsed tokens a width. Every walker must skip operands the same
		/// way.
		/// </summary>
		internal enum Token
		{
			Literal = 57344,
			Zero = 57345,
			Hash = 57346,
			Question = 57347,
			DecimalPoint = 57348,
			Slash = 57349,
			Percent = 57350,
			Exponent = 57351,
			General = 57352,
			Era = 57353,
			MonthLetter = 57354,
			MonthName = 57355,
			MonthAbbrev = 57356,
			Month2 = 57357,
			Month1 = 57358,
			DayName = 57359,
			DayNameLocal = 57360,
			DayAbbrev = 57361,
			DayAbbrevLocal = 57362,
			Day2 = 57363,
			Day1 = 57364,
			Year = 57365,
			BuddhistYear = 57366,
			Hour2 = 57367,
			Hour1 = 57368,
			Second2 = 57369,
			Second1 = 57370,
			AmPm = 57371,
			AP = 57372,
			Padding = 57373,
			Fill = 57374,
			TextPlaceholder = 57375,
			EscapedChar = 57376,
			QuotedText = 57377,
			ElapsedHours = 57378,
			ElapsedMinutes = 57379,
			ElapsedSeconds = 57380,
			FractionStart = 57381,
			Denominator = 57382,
			CurrencySymbol = 57383,
			Locale = 57384,
			EraYear = 57385
		}

		private NumberFormat.SectionColor color;

		/// <summary>
		/// Time units the section shows. Elapsed is set by the bracketed [h], [m] and [s] parts.
		/// </summary>
		private NumberFormat.TimeUnits elapsedUnits;

		private NumberFormat.SectionKind kind;

		/// <summary>
		/// Integer digit placeholders. In fraction sections the numerator's placeholders are
		/// subtracted, so only the whole-number part is left.
		/// </summary>
		private byte integerDigits;

		/// <summary>
		/// Digit placeholders after the decimal point, or in fractions the ones after the slash.
		/// </summary>
		private byte decimalDigits;

		private bool hasDecimalPoint;

		/// <summary>
		/// Set when a literal digit appears that is not a fixed denominator.
		/// </summary>
		private bool hasDigitLiteral;

		private bool hasQuestionMark;

		/// <summary>
		/// In number sections, the count of trailing thousands separators; formatting passes scale
		/// × -3 to sg_贩.謐. In date and time sections it is instead the largest count of zeros after
		/// a decimal point.
		/// </summary>
		private byte scale;

		/// <summary>
		/// True when the first numerator placeholder is a 0.
		/// </summary>
		private bool integerPartHasZero;

		/// <summary>
		/// Set when a single thousands separator stands between digit placeholders before any
		/// decimal point, which turns on digit grouping.
		/// </summary>
		private bool useThousands;

		private double conditionValue;

		/// <summary>
		/// The default value means the section has no condition.
		/// </summary>
		private rp.ᬬ.親 conditionOperator;

		/// <summary>
		/// A fixed denominator written as digits after the slash, at most 99999. It is zero when
		/// the denominator uses placeholders.
		/// </summary>
		private int denominator;

		private Token[] tokens;

		/// <summary>
		/// Indexed by SectionColor. The last entry is the prefix for numbered colors, and index 0
		/// is unused.
		/// </summary>
		private static string[] ColorNames = new string[]
		{
			null,
			"BLACK",
			"BLUE",
			"CYAN",
			"GREEN",
			"MAGENTA",
			"RED",
			"WHITE",
			"YELLOW",
			"COLOR"
		};

		/// <summary>
		/// State table for TryAppendDateCellCode. The row is a token's offset from Token.Literal,
		/// and the column is the current state minus one; row 0 is also read once after the last
		/// token. A positive entry becomes the new state, zero keeps the state, and a negative
		/// entry ends the walk as that method describes.
		/// </summary>
		private static int[][] CellCodes = new int[][]
		{
			new int[8] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[8] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[8],
			new int[8] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[8] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[8] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[8] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[8] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[8] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[8] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[8] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[8] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[8] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[8] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[8] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[8] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[8] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[8] { 6, -10, -2, -10, -5, -10, -9, -8 },
			new int[8] { 6, -10, -2, -10, -5, -10, -9, -8 },
			new int[8] { -10, -10, -2, -10, -5, -10, 8, -8 },
			new int[8] { -10, -10, -2, -10, -5, -10, 8, -8 },
			new int[8] { -10, -10, -2, -10, -5, -10, -7, -6 },
			new int[8] { -10, -10, -2, -10, -5, -10, -7, -6 },
			new int[8],
			new int[8],
			new int[8],
			new int[8],
			new int[8],
			new int[8] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[8] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[8] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[8] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[8],
			new int[8] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[8] { -10, -10, -2, -10, -5, 7, -9, -8 },
			new int[8] { -10, -10, -2, -10, -5, 7, -9, -8 }
		};

		[SpecialName]
		internal bool IsGeneralOrText()
		{
			return kind == SectionKind.Text || kind == SectionKind.General || kind == SectionKind.None;
		}

		[SpecialName]
		internal bool HasCondition()
		{
			return conditionOperator != default(rp.ᬬ.親);
		}

		[SpecialName]
		internal bool IsDate()
		{
			return (kind & SectionKind.Date) != 0;
		}

		[SpecialName]
		internal bool IsDateTime()
		{
			return (kind & (SectionKind.Date | SectionKind.Time)) != 0;
		}

		[SpecialName]
		internal bool IsPlainGeneral()
		{
			if (tokens.Length == 1)
			{
				return tokens[0] == Token.General;
			}
			return false;
		}

		[SpecialName]
		internal bool IsGeneral()
		{
			return kind == SectionKind.General;
		}

		[SpecialName]
		internal bool IsFraction()
		{
			return (kind & SectionKind.Fraction) != 0;
		}

		[SpecialName]
		internal bool IsUnset()
		{
			return kind == SectionKind.None;
		}

		[SpecialName]
		internal bool IsNumber()
		{
			return (kind & SectionKind.Number) != 0;
		}

		[SpecialName]
		internal bool IsPercent()
		{
			return (kind & SectionKind.Percent) != 0;
		}

		[SpecialName]
		internal bool IsScientific()
		{
			return (kind & SectionKind.Scientific) != 0;
		}

		[SpecialName]
		internal bool IsText()
		{
			return kind == SectionKind.Text;
		}

		[SpecialName]
		internal bool IsTime()
		{
			return (kind & SectionKind.Time) != 0;
		}

		/// <summary>
		/// A conditional section that takes numbers. Parse uses this to add a General section after
		/// a code whose last numeric section has a condition.
		/// </summary>
		[SpecialName]
		internal bool IsConditionalNumber()
		{
			if (HasCondition() && (IsNumber() || kind == SectionKind.None))
			{
				return true;
			}
			return false;
		}

		[SpecialName]
		internal int DecimalDigits()
		{
			return decimalDigits;
		}

		[SpecialName]
		internal SectionKind Kind()
		{
			return kind;
		}

		/// <summary>
		/// Derives a date cell code by walking the tokens through CellCodes and skipping operands
		/// on the way. An empty token stream, or any token the switch does not list such as
		/// TextPlaceholder, gives false. A negative table entry ends the walk: -10 writes G, -11
		/// fails, and any other value writes D followed by its negation, so -5 gives D5.
		/// </summary>
		internal bool TryAppendDateCellCode(ref sg_愘 code)
		{
			code.躏();
			if (tokens.Length == 0)
			{
				return false;
			}
			int state = 1;
			int next = 0;
			int i = 0;
			while (i < tokens.Length)
			{
				Token token = tokens[i++];
				switch (token)
				{
				case Token.DecimalPoint:
					if (IsDateTime())
					{
						i++;
					}
					break;
				// Jumps to the stored end index, so the tokens inside the fraction are never fed
				// to the table.
				case Token.FractionStart:
					i++;
					i = (int)tokens[i++];
					break;
				case Token.Exponent:
				case Token.Locale:
					i += 2;
					break;
				case Token.Month2:
				case Token.Month1:
					// Month tokens flagged as minutes use the two table rows after EraYear.
					if ((int)tokens[i++] == 1)
					{
						token = (Token)((int)Token.EraYear + 1 + (token - Token.Month2));
					}
					break;
				case Token.Year:
				case Token.BuddhistYear:
				case Token.Padding:
				case Token.Fill:
				case Token.EscapedChar:
				case Token.ElapsedHours:
				case Token.ElapsedMinutes:
				case Token.ElapsedSeconds:
					i++;
					break;
				case Token.QuotedText:
				{
					int length = (int)tokens[i++];
					i += length;
					break;
				}
				case Token.Zero:
				case Token.Hash:
				case Token.Question:
				case Token.Slash:
				case Token.Percent:
				case Token.General:
				case Token.Era:
				case Token.MonthLetter:
				case Token.MonthName:
				case Token.MonthAbbrev:
				case Token.DayName:
				case Token.DayNameLocal:
				case Token.DayAbbrev:
				case Token.DayAbbrevLocal:
				case Token.Day2:
				case Token.Day1:
				case Token.Hour2:
				case Token.Hour1:
				case Token.Second2:
				case Token.Second1:
				case Token.AmPm:
				case Token.AP:
				case Token.Denominator:
				case Token.CurrencySymbol:
				case Token.EraYear:
					break;
				default:
					return false;
				}
				next = CellCodes[token - Token.Literal][state - 1];
				if (next < 0)
				{
					if (next == -10)
					{
						code.謐('G');
						return true;
					}
					if (next == -11)
					{
						return false;
					}
					code.謐('D');
					code.贩(-next);
					return true;
				}
				if (next > 0)
				{
					state = next;
				}
			}
			// After the last token, row 0 decides from the final state. An entry of zero or above
			// means no code can be given.
			next = CellCodes[0][state - 1];
			if (next < 0)
			{
				if (next == -10)
				{
					code.謐('G');
					return true;
				}
				if (next != -11)
				{
					code.謐('D');
					code.贩(-next);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes a number cell code: one letter, chosen in the order currency, percent,
		/// scientific, grouped number, plain, followed by the decimal digit count capped at 15. For
		/// example #,##0.00 gives ,2 and 0.000E+00 gives S3.
		/// </summary>
		internal void AppendNumberCellCode(ref sg_愘 code)
		{
			if ((Kind() & SectionKind.Currency) != 0)
			{
				code.謐('C');
			}
			else if (IsPercent())
			{
				code.謐('P');
			}
			else if (IsScientific())
			{
				code.謐('S');
			}
			else if (IsNumber() && useThousands)
			{
				code.謐(',');
			}
			else
			{
				code.謐('F');
			}
			int clamped;
			if (decimalDigits <= 15)
			{
				if (decimalDigits >= 0)
				{
					clamped = decimalDigits;
				}
				else
				{
					clamped = 0;
				}
			}
			else
			{
				clamped = 15;
			}
			int digits = clamped;
			code.贩(digits);
		}

		/// <summary>
		/// Reports whether an escaped opening parenthesis appears before the walk meets a token it
		/// does not list, such as TextPlaceholder. Parse stores literal characters, like the
		/// parenthesis in (#,##0), as EscapedChar.
		/// </summary>
		internal bool HasOpenParenthesis()
		{
			if (tokens.Length == 0)
			{
				return false;
			}
			int i = 0;
			while (i < tokens.Length)
			{
				Token token = tokens[i++];
				switch (token)
				{
				case Token.DecimalPoint:
					if (IsDateTime())
					{
						i++;
					}
					break;
				case Token.FractionStart:
					i++;
					i = (int)tokens[i++];
					break;
				case Token.Exponent:
					i++;
					i++;
					break;
				case Token.Locale:
					i += 2;
					break;
				case Token.Month2:
				case Token.Month1:
					i++;
					break;
				case Token.Year:
				case Token.BuddhistYear:
					i++;
					break;
				case Token.Padding:
					i++;
					break;
				case Token.Fill:
					i++;
					break;
				case Token.EscapedChar:
					if ((char)tokens[i++] == '(')
					{
						return true;
					}
					break;
				case Token.QuotedText:
				{
					int length = (int)tokens[i++];
					i += length;
					break;
				}
				case Token.ElapsedHours:
				case Token.ElapsedMinutes:
				case Token.ElapsedSeconds:
					i++;
					break;
				case Token.Zero:
				case Token.Hash:
				case Token.Question:
				case Token.Slash:
				case Token.Percent:
				case Token.General:
				case Token.Era:
				case Token.MonthLetter:
				case Token.MonthName:
				case Token.MonthAbbrev:
				case Token.DayName:
				case Token.DayNameLocal:
				case Token.DayAbbrev:
				case Token.DayAbbrevLocal:
				case Token.Day2:
				case Token.Day1:
				case Token.Hour2:
				case Token.Hour1:
				case Token.Second2:
				case Token.Second1:
				case Token.AmPm:
				case Token.AP:
				case Token.Denominator:
				case Token.CurrencySymbol:
				case Token.EraYear:
					break;
				default:
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads one token at the reader's position, comparing the upper form given by culture.鋁.
		/// End of input, ';' and N return false, so the caller can end the section or fail.
		/// Single-character tokens are consumed at the bottom, while runs such as mmm or hh consume
		/// themselves and return early. A Literal from the default branch, or an unmatched A, is
		/// left unconsumed for Parse to handle.
		/// </summary>
		internal bool ReadToken(sg_嚛 culture, ref sg_懋 reader, out Token token, bool invariant)
		{
			char c = reader.躏();
			char upper = culture.鋁(c);
			int repeat;
			switch (upper)
			{
			case '\0':
			case ';':
				token = Token.Literal;
				return false;
			case '0':
				token = Token.Zero;
				break;
			case '?':
				token = Token.Question;
				break;
			case '#':
				token = Token.Hash;
				break;
			case '/':
				token = Token.Slash;
				break;
			case '%':
				token = Token.Percent;
				break;
			// Only an uppercase E starts an exponent; a lowercase e is the era year.
			case 'E':
				if (c == upper)
				{
					token = Token.Exponent;
				}
				else
				{
					token = Token.EraYear;
				}
				break;
			case 'G':
				if (reader.謐("GENERAL"))
				{
					token = Token.General;
					return true;
				}
				token = Token.Era;
				break;
			case 'M':
				reader.驲();
				repeat = 1;
				while (upper == culture.鋁(reader.躏()))
				{
					reader.驲();
					repeat++;
				}
				// One, two, three and five letters each have their own token. Four letters, or six
				// or more, give the month name, so mmmmm gives MonthLetter.
				switch (repeat)
				{
				case 1:
					token = Token.Month1;
					break;
				case 2:
					token = Token.Month2;
					break;
				case 3:
					token = Token.MonthAbbrev;
					break;
				case 5:
					token = Token.MonthLetter;
					break;
				default:
					token = Token.MonthName;
					break;
				}
				return true;
			case 'D':
				reader.驲();
				repeat = 1;
				while (upper == culture.鋁(reader.躏()))
				{
					reader.驲();
					repeat++;
				}
				switch (repeat)
				{
				case 1:
					token = Token.Day1;
					break;
				case 2:
					token = Token.Day2;
					break;
				case 3:
					token = Token.DayAbbrev;
					break;
				default:
					token = Token.DayName;
					break;
				}
				return true;
			case 'N':
				token = Token.Literal;
				return false;
			case 'Y':
				token = Token.Year;
				break;
			case 'B':
				token = Token.BuddhistYear;
				break;
			case 'H':
				reader.驲();
				token = Token.Hour1;
				// Any run of two or more of these letters gives the two-digit token.
				repeat = 1;
				while (upper == culture.鋁(reader.躏()))
				{
					reader.驲();
					token = Token.Hour2;
					repeat++;
				}
				return true;
			case 'S':
				reader.驲();
				token = Token.Second1;
				repeat = 1;
				while (upper == culture.鋁(reader.躏()))
				{
					reader.驲();
					token = Token.Second2;
					repeat++;
				}
				return true;
			case 'A':
				if (reader.謐("AM/PM"))
				{
					token = Token.AmPm;
				}
				else if (reader.謐("A/P"))
				{
					token = Token.AP;
				}
				else if (reader.謐("AAA"))
				{
					// aaa gives the local abbreviated day name, and each further a switches to the
					// full local name.
					token = Token.DayAbbrevLocal;
					while (reader.謐("A"))
					{
						token = Token.DayNameLocal;
					}
				}
				else
				{
					token = Token.Literal;
				}
				return true;
			case '_':
				token = Token.Padding;
				break;
			case '*':
				token = Token.Fill;
				break;
			case '@':
				token = Token.TextPlaceholder;
				break;
			case '\\':
				token = Token.EscapedChar;
				break;
			case '"':
				token = Token.QuotedText;
				break;
			default:
				// The decimal point is '.' when invariant and otherwise the character from
				// culture.跜().
				if (c == (invariant ? '.' : culture.跜()))
				{
					token = Token.DecimalPoint;
					break;
				}
				token = Token.Literal;
				return true;
			}
			reader.驲();
			return true;
		}

		internal bool IsThousandsSeparator(char c, bool invariant, sg_嚛 culture)
		{
			if (invariant)
			{
				return c == ',';
			}
			return culture.跜(c);
		}

		/// <summary>
		/// Maps a no-break space to a plain space, so grouping separators in the output are
		/// ordinary spaces.
		/// </summary>
		internal char NormalizeSpace(char c)
		{
			if (c == '\u00a0')
			{
				return ' ';
			}
			return c;
		}

		/// <summary>
		/// Compares every field listed plus the token stream token by token. Placeholder counts and
		/// flags such as hasDecimalPoint are not compared separately.
		/// </summary>
		internal bool IsSameAs(ref FormatSection other)
		{
			if (tokens.Length == other.tokens.Length && Kind() == other.Kind() && elapsedUnits == other.elapsedUnits && color == other.color && useThousands == other.useThousands && conditionOperator == other.conditionOperator && conditionValue == other.conditionValue && denominator == other.denominator && scale == other.scale)
			{
				for (int i = 0; i < tokens.Length; i++)
				{
					if (tokens[i] != other.tokens[i])
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Number of digits before the point in scientific output when there are period integer
		/// placeholders, chosen so that the exponent becomes a multiple of period. With period 3,
		/// exponent 4 gives 4 % 3 + 1 = 2 digits, as in 12.3E+3, and exponent -1 gives (-1 % 3 + 3)
		/// + 1 = 3, as in 500E-3.
		/// </summary>
		internal static int LeadingDigitCount(int period, int exponent)
		{
			int remainder = exponent % period;
			if (remainder < 0)
			{
				remainder += period;
			}
			return remainder + 1;
		}

		/// <summary>
		/// Rounds value in place at the given digit position and returns the kept digits as an
		/// integer. Callers put that integer into result.Digits and treat a string longer than
		/// expected as a rounding carry.
		/// </summary>
		internal static long RoundToDigits(ref double value, int digits)
		{
			sg_贩.謐(ref value, digits);
			sg_贩.j mantissa;
			mantissa = default(sg_贩.j);
			mantissa.豶((ulong)sg_贩.轂(value));
			mantissa.鐧(0);
			return mantissa.ꀊ();
		}

		/// <summary>
		/// Formats one number through this section. The sign is stripped, and zero is suppressed
		/// unless showZero is set or this is the third section. Non-date sections scale the value,
		/// multiply it for percent and turn it into a digit string in result.Digits, with
		/// integerLength digits before the point; date and time sections fill a date value instead.
		/// The token walk then writes the text, consuming digits as placeholders appear. It returns
		/// false on overflow, on a date out of range or on an unknown token.
		/// </summary>
		internal bool FormatNumber(sg_ⅷ book, double value, ref NumberFormat.FormattedText result, NumberFormat.FormatOptions options, bool showSign, int sectionIndex, bool showZero)
		{
			sg_樯 workbook = book.byn;
			ApplyColor(ref result, book);
			sg_愘 text = result.Text;
			bool negative = false;
			if (value < 0.0)
			{
				value = 0.0 - value;
				negative = true;
			}
			else if (!showZero && sectionIndex != 2 && value == 0.0)
			{
				return true;
			}
			if (tokens.Length == 0)
			{
				// With no tokens only a minus sign can appear, and the second section never adds
				// one.
				if (negative && showSign && sectionIndex != 1)
				{
					text.謐('-');
				}
				return true;
			}
			sg_㖾 date = default(sg_㖾);
			// remaining counts the placeholders left in the current part, digitCount the digits
			// still to place, and digitIndex the next digit to read from result.Digits.
			int remaining = 0;
			int digitCount = 0;
			int digitIndex = 0;
			int integerLength = 0;
			int exponent = 0;
			bool wroteDigit = false;
			bool wroteSpace = false;
			bool pastDecimal = false;
			bool digitRightAligned = true;
			bool zeroRightAligned = true;
			double denominatorValue = 1.0;
			bool groupDigits = useThousands;
			char pendingSign = '\0';
			sg_嚛 culture = workbook.꽬();
			if (!IsDateTime())
			{
				if (scale != 0)
				{
					// The value is scaled by sg_贩.謐 with exponent scale × -3. A result too large
					// fails, and one below the smallest normal double becomes an unsigned zero.
					sg_贩.謐(ref value, scale * -3);
					if (!(value <= double.MaxValue))
					{
						return false;
					}
					if (!(value >= 2.2250738585072014E-308))
					{
						value = 0.0;
						negative = false;
					}
				}
				if (IsPercent())
				{
					value *= 100.0;
					if (!(value <= double.MaxValue))
					{
						return false;
					}
				}
				result.Digits.豶(0);
				if (IsFraction())
				{
					// Fractions split off the whole part first. A fixed denominator rounds the
					// remainder to the nearest count and carries a full count into the whole part:
					// 2.97 with ?/8 gives floor(7.76 + 0.5) = 8, so the output is 3 with a zero
					// numerator. Otherwise sg_贩.裷 picks the numerator and denominator, under a
					// bound built from at most seven denominator placeholders.
					double whole = Math.Floor(value);
					value -= whole;
					if (denominator != 0)
					{
						denominatorValue = denominator;
						value = Math.Floor(value * denominatorValue + 0.5);
						if (value == denominatorValue)
						{
							value = 0.0;
							whole += 1.0;
						}
					}
					else
					{
						sg_贩.裷(value, out value, out denominatorValue, sg_贩.詝(Math.Min((int)decimalDigits, 7)) - 1.0);
					}
					// A denominator of one folds the numerator into the whole part.
					if (denominatorValue == 1.0)
					{
						whole += value;
						value = 0.0;
					}
					if (integerDigits != 0)
					{
						// Whole digits are prepared when the whole part is nonzero, or when
						// everything is zero and the numerator does not start with a 0
						// placeholder.
						if (whole != 0.0 || (value == 0.0 && !integerPartHasZero))
						{
							result.Digits.親(whole);
							integerLength = (digitCount = result.Digits.跜());
						}
					}
					else
					{
						// Without whole placeholders the whole part joins the numerator, so 2 3/8
						// under ?/8 prints as 19/8.
						value += whole * denominatorValue;
						if (value == 0.0)
						{
							negative = false;
						}
						else if (!(value < double.PositiveInfinity))
						{
							return false;
						}
					}
				}
				else if (!IsGeneral())
				{
					// A zero result from sg_贩.诃 skips digit generation.
					uint mantissa = sg_贩.诃(ref value);
					if (mantissa != 0)
					{
						exponent = sg_贩.裷(mantissa, ref value);
						// Scientific digits are the leading integer digits plus the decimals, at
						// most 15. When rounding carries into an extra digit, as 9.99 rounded to
						// two digits does, the exponent rises by one and the leading count is
						// worked out again. Trailing zeros past the integer part are trimmed, and
						// the exponent is adjusted so the leading digits sit before the point.
						if (IsScientific())
						{
							int leading = integerDigits;
							if (leading != 0)
							{
								leading = LeadingDigitCount(leading, exponent);
							}
							digitCount = Math.Min(leading + decimalDigits, 15);
							if (digitCount != 0)
							{
								long digits = RoundToDigits(ref value, digitCount - (exponent + 1));
								result.Digits.裷(digits);
								if (result.Digits.跜() > digitCount)
								{
									exponent++;
									if (integerDigits != 0)
									{
										leading = LeadingDigitCount(integerDigits, exponent);
									}
								}
								integerLength = Math.Min(leading, digitCount);
								while (digitCount > integerLength && result.Digits.诃(digitCount - 1) == '0')
								{
									digitCount--;
								}
								exponent -= leading - 1;
							}
						}
						else if (exponent + decimalDigits < 15)
						{
							// Fixed notation with fewer than 15 significant positions rounds at
							// decimalDigits and pads zeros on the left when the digits do not
							// reach the point. So 0.05 under 0.00 gives the digits 5, then 05 with
							// no integer digits.
							long digits = RoundToDigits(ref value, decimalDigits);
							if (digits != 0)
							{
								result.Digits.裷(digits);
								integerLength = result.Digits.跜() - decimalDigits;
								if (integerLength < 0)
								{
									result.Digits.裷(0, '0', -integerLength);
									integerLength = 0;
								}
								digitCount = result.Digits.跜();
								while (digitCount > integerLength && result.Digits.诃(digitCount - 1) == '0')
								{
									digitCount--;
								}
							}
							else if (integerDigits != 0 || hasDecimalPoint || hasDigitLiteral)
							{
								// A value that rounds to zero loses its sign, so -0.001 under 0.00
								// prints 0.00.
								negative = false;
							}
						}
						else
						{
							// When there are too many digits to keep, 15 significant digits are
							// kept and the integer digits beyond them are zero-filled; 1E20 under
							// 0 gets six zeros appended.
							long digits = RoundToDigits(ref value, 15 - (exponent + 1));
							result.Digits.裷(digits);
							if (result.Digits.跜() > 15)
							{
								exponent++;
							}
							integerLength = exponent + 1;
							if (integerLength < 0)
							{
								result.Digits.裷(0, '0', -integerLength);
								integerLength = 0;
							}
							digitCount = result.Digits.跜();
							if (digitCount >= integerLength)
							{
								while (digitCount > integerLength && result.Digits.诃(digitCount - 1) == '0')
								{
									digitCount--;
								}
							}
							else
							{
								result.Digits.裷('0', integerLength - digitCount);
								digitCount = integerLength;
							}
						}
						// Digits is cut to the significant digits, and digitCount now means the
						// integer digits still to place.
						result.Digits.豶(digitCount);
						digitCount = integerLength;
					}
					// A scientific zero still shows one digit.
					if (digitCount <= 0 && IsScientific() && result.Digits.跜() == 0 && (integerDigits | decimalDigits) != 0)
					{
						result.Digits.謐('0');
						digitCount = (integerLength = 1);
					}
				}
				remaining = integerDigits;
			}
			else
			{
				// Date and time sections fail for negative values unless the 1904 system is used,
				// and for values that sg_㖾.親 rejects. With fractional seconds, the value is
				// rounded in seconds at scale decimals before the date is built.
				bool date1904 = (options & FormatOptions.Date1904) != 0;
				if ((elapsedUnits & TimeUnits.Elapsed) == 0)
				{
					if ((negative && !date1904) || !sg_㖾.親(value, date1904))
					{
						return false;
					}
					if (scale == 0)
					{
						date.诃(value, date1904);
					}
					else
					{
						value *= 86400.0;
						sg_贩.詝(ref value, scale);
						date.謐(value / 86400.0, date1904);
					}
				}
				else
				{
					// A pure [h], [m] or [s] section without fractional seconds skips the range
					// check. The value is rounded to whole ticks, converted to the elapsed unit,
					// and the whole count is kept in value for the elapsed token, while the
					// remainder goes to the date for later parts; 1.5 under [h] gives 36.
					if ((elapsedUnits != (TimeUnits.Seconds | TimeUnits.Elapsed) && elapsedUnits != (TimeUnits.Minutes | TimeUnits.Elapsed) && elapsedUnits != (TimeUnits.Hours | TimeUnits.Elapsed)) || scale != 0)
					{
						if ((negative && !date1904) || !sg_㖾.親(value, date1904))
						{
							return false;
						}
					}
					double ticksPerDay = 86400.0 * sg_贩.詝((int)scale);
					value = Math.Floor(value * ticksPerDay + 0.5);
					double unitsPerDay = ((((elapsedUnits & TimeUnits.Hours) == 0) ? (((elapsedUnits & TimeUnits.Minutes) == 0) ? 86400.0 : 1440.0) : 24.0));
					if (ticksPerDay == unitsPerDay)
					{
						date.謐(0.0, date1904);
					}
					else
					{
						value *= unitsPerDay / ticksPerDay;
						date.謐((value - Math.Floor(value)) / unitsPerDay, date1904);
						value = Math.Floor(value);
					}
				}
			}
			// The sign goes out before any token, so a literal prefix follows it.
			if (negative && showSign)
			{
				text.謐('-');
			}
			int i = 0;
			while (i < tokens.Length)
			{
				Token token = tokens[i++];
				switch (token)
				{
				case Token.Zero:
				case Token.Hash:
				case Token.Question:
					// An exponent sign waits in pendingSign, so it appears right after E.
					if (pendingSign != '\0')
					{
						text.謐(pendingSign);
						pendingSign = '\0';
					}
					// When more digits remain than placeholders, the surplus goes out at this
					// placeholder. With grouping, a separator comes before a digit whose position
					// from the end is a multiple of three. For 12345 under #,##0, this placeholder
					// writes 1, and the later ones give 2, a separator, then 345.
					if (groupDigits)
					{
						while (digitCount > remaining)
						{
							if (wroteDigit && char.IsDigit(text.诃(text.跜() - 1)) && digitCount % 3 == 0)
							{
								text.謐(NormalizeSpace(culture.迵()));
							}
							text.謐(result.Digits.诃(digitIndex++));
							wroteDigit = true;
							digitCount--;
						}
					}
					else if (digitCount > remaining)
					{
						text.裷(ref result.Digits, digitIndex, digitCount - remaining);
						wroteDigit = true;
						digitIndex += digitCount - remaining;
						digitCount = remaining;
					}
					// Once the counts meet, each placeholder takes one digit; after the point,
					// digits are left-aligned and fill placeholders from the left. A 0 without a
					// digit writes 0, a ? writes a space, and a # writes nothing.
					if (digitCount > 0 && (digitCount == remaining || ((token == Token.Zero) ? (!zeroRightAligned) : (!digitRightAligned))))
					{
						if (groupDigits && digitCount % 3 == 0)
						{
							if (wroteDigit && char.IsDigit(text.诃(text.跜() - 1)))
							{
								text.謐(NormalizeSpace(culture.迵()));
							}
							else if (wroteSpace && text.诃(text.跜() - 1) == ' ')
							{
								text.謐(' ');
							}
						}
						text.謐(result.Digits.诃(digitIndex++));
						wroteDigit = true;
						digitCount--;
					}
					else if (token == Token.Zero)
					{
						if (groupDigits && wroteDigit && char.IsDigit(text.诃(text.跜() - 1)) && remaining % 3 == 0)
						{
							text.謐(NormalizeSpace(culture.迵()));
						}
						text.謐('0');
						wroteDigit = true;
					}
					else if (token == Token.Question)
					{
						if (groupDigits && wroteSpace && text.诃(text.跜() - 1) == ' ' && remaining % 3 == 0)
						{
							text.謐(' ');
						}
						text.謐(' ');
						wroteSpace = true;
					}
					remaining--;
					continue;
				// In date and time sections the point starts fractional seconds taken from
				// date.邨(). A value of 57 prints 0 for one digit, 05 for two and 057 for three.
				case Token.DecimalPoint:
					if (IsDateTime())
					{
						text.謐(culture.跜());
						digitCount = (int)tokens[i++];
						if (digitCount == 0)
						{
							continue;
						}
						int fraction = date.邨();
						switch (digitCount)
						{
						case 1:
							text.贩(fraction / 100);
							continue;
						case 2:
							if (fraction < 100)
							{
								text.謐('0');
							}
							text.贩(fraction / 10);
							continue;
						}
						if (fraction < 100)
						{
							if (fraction < 10)
							{
								text.诃("00");
							}
							else
							{
								text.謐('0');
							}
						}
						text.贩(fraction);
						continue;
					}
					// In number sections, leftover integer digits are flushed once, then the
					// decimal digits become the source and grouping stops.
					if (!pastDecimal)
					{
						if (digitCount > 0)
						{
							text.裷(ref result.Digits, digitIndex, digitCount);
							digitIndex += digitCount;
						}
						remaining = decimalDigits;
						digitCount = result.Digits.跜() - digitIndex;
						digitRightAligned = (zeroRightAligned = false);
						pastDecimal = true;
					}
					groupDigits = false;
					text.謐(culture.跜());
					continue;
				// The denominator digits come from denominatorValue and replace Digits for the
				// placeholders that follow.
				case Token.Slash:
					text.謐('/');
					remaining = decimalDigits;
					result.Digits.豶(0);
					result.Digits.親(denominatorValue);
					digitCount = result.Digits.跜();
					digitIndex = 0;
					digitRightAligned = false;
					zeroRightAligned = true;
					continue;
				// Start of a fraction. The operands give the numerator placeholder count and the
				// index where the fraction tokens end.
				case Token.FractionStart:
				{
					groupDigits = false;
					remaining = (int)tokens[i++];
					int fractionEnd = (int)tokens[i++];
					// A zero numerator with whole placeholders hides the fraction when no 0
					// placeholder comes before the slash. In that case one space is written per
					// character position, but only if the section has ? placeholders. So 3 under #
					// ?/? prints 3 followed by four spaces, for the separator, numerator, slash
					// and denominator.
					if (value == 0.0 && integerDigits != 0)
					{
						int j = i;
						int width = 0;
						bool blank = true;
						bool afterSlash = false;
						while (blank && j < fractionEnd)
						{
							Token part = tokens[j++];
							switch (part)
							{
							case Token.Zero:
								if (afterSlash)
								{
									width++;
									break;
								}
								if (!wroteDigit && integerPartHasZero)
								{
									i = j - 1;
								}
								blank = false;
								break;
							case Token.Hash:
							case Token.Question:
								width++;
								break;
							case Token.Denominator:
								width += sg_贩.裷((uint)denominator) + 1;
								break;
							case Token.Slash:
								afterSlash = true;
								width++;
								break;
							case Token.Padding:
							case Token.EscapedChar:
								width++;
								j++;
								break;
							case Token.Fill:
								j++;
								break;
							case Token.QuotedText:
							{
								int length = (int)tokens[j++];
								width += length;
								j += length;
								break;
							}
							case Token.DecimalPoint:
							case Token.TextPlaceholder:
								break;
							}
						}
						if (blank)
						{
							i = fractionEnd;
							if (hasQuestionMark)
							{
								text.裷(' ', width);
							}
							continue;
						}
					}
					else if (!wroteDigit)
					{
						// When no whole digit was written, literal text at the front of the
						// fraction is skipped. It is replaced by the same number of spaces when a
						// ? leads the numerator, when spaces were already written, or when the
						// section has no whole placeholders.
						int padding = 0;
						bool scanning = true;
						while (scanning && i < fractionEnd)
						{
							Token part = tokens[i++];
							switch (part)
							{
							case Token.Zero:
							case Token.Hash:
								if (wroteSpace || integerDigits == 0)
								{
									text.裷(' ', padding);
								}
								i--;
								scanning = false;
								break;
							case Token.Question:
								text.裷(' ', padding);
								i--;
								scanning = false;
								break;
							case Token.Slash:
								i--;
								scanning = false;
								break;
							case Token.Padding:
							case Token.EscapedChar:
								padding++;
								i++;
								break;
							case Token.Fill:
								i++;
								break;
							case Token.QuotedText:
							{
								int length = (int)tokens[i++];
								padding += length;
								i += length;
								break;
							}
							case Token.DecimalPoint:
							case Token.TextPlaceholder:
								break;
							}
						}
					}
					// The numerator digits come from value.
					result.Digits.豶(0);
					result.Digits.親(value);
					digitCount = result.Digits.跜();
					digitIndex = 0;
					continue;
				}
				// A fixed denominator is written as it is, and the digit source is cleared.
				case Token.Denominator:
					text.贩(denominator);
					digitIndex = (digitCount = 0);
					result.Digits.豶(0);
					continue;
				case Token.Percent:
					text.謐('%');
					continue;
				// A + operand shows the sign for exponents of zero or more; a negative exponent
				// always shows -. The next operand is the exponent placeholder count, and exponent
				// digits are right-aligned.
				case Token.Exponent:
					text.謐('E');
					if (exponent >= 0 && (int)tokens[i] == '+')
					{
						pendingSign = '+';
					}
					else if (exponent < 0)
					{
						pendingSign = '-';
						exponent = -exponent;
					}
					i++;
					result.Digits.豶(0);
					result.Digits.贩(exponent);
					digitCount = result.Digits.跜();
					remaining = (int)tokens[i++];
					digitIndex = 0;
					digitRightAligned = (zeroRightAligned = true);
					continue;
				// A locale switches the culture only in date and time sections; its two operands
				// form the 32-bit id.
				case Token.Locale:
					if (IsDateTime())
					{
						culture = workbook.詝((int)tokens[i] | ((int)tokens[i + 1] << 16));
					}
					i += 2;
					continue;
				// Writes General output with the result's digit budget and records that, so
				// ReformatGeneral can shorten it.
				case Token.General:
					text.親(value, result.GetGeneralDigits(), culture);
					result.SetUsedGeneral(true);
					continue;
				case Token.Month2:
				case Token.Month1:
				{
					// Month tokens flagged as minutes read date.酛() instead of the month value.
					int part = (((int)tokens[i++] == 0) ? date.鋁() : date.酛());
					if (token == Token.Month2 && part < 10)
					{
						text.謐('0');
					}
					text.贩(part);
					continue;
				}
				case Token.MonthLetter:
					text.謐(culture.贩(date.鋁())[0]);
					continue;
				case Token.MonthName:
					text.诃(culture.贩(date.鋁()));
					continue;
				case Token.MonthAbbrev:
					text.诃(culture.躏(date.鋁()));
					continue;
				case Token.DayName:
				case Token.DayNameLocal:
					text.诃(culture.豶(date.雳()));
					continue;
				case Token.DayAbbrev:
				case Token.DayAbbrevLocal:
					text.诃(culture.跜(date.雳()));
					continue;
				case Token.Day2:
					if (date.贩() < 10)
					{
						text.謐('0');
					}
					text.贩(date.贩());
					continue;
				case Token.Day1:
					text.贩(date.贩());
					continue;
				case Token.Year:
				case Token.BuddhistYear:
				{
					int year = date.鞦();
					if (token == Token.BuddhistYear)
					{
						year += 543;
					}
					// The four-digit form prints a zero year as 0000. The two-digit form keeps
					// year % 100, padded to two places, so 2007 gives 07.
					if ((int)tokens[i++] != 0)
					{
						if (year == 0)
						{
							text.诃("0000");
						}
						else
						{
							text.贩(year);
						}
						continue;
					}
					year %= 100;
					if (year < 10)
					{
						text.謐('0');
					}
					text.贩(year);
					continue;
				}
				case Token.Hour2:
				case Token.Hour1:
				{
					int hour = date.轂();
					// With AM/PM present, hours run from 1 to 12, so 0 prints as 12 and 13 as 1.
					if ((kind & SectionKind.AmPm) != 0)
					{
						hour %= 12;
						if (hour == 0)
						{
							hour = 12;
						}
					}
					if (token == Token.Hour2 && hour < 10)
					{
						text.謐('0');
					}
					text.贩(hour);
					continue;
				}
				case Token.AmPm:
					text.诃((date.轂() >= 12) ? "PM" : "AM");
					continue;
				case Token.AP:
					text.诃((date.轂() >= 12) ? "P" : "A");
					continue;
				case Token.Second2:
					if (date.鐧() < 10)
					{
						text.謐('0');
					}
					text.贩(date.鐧());
					continue;
				case Token.Second1:
					text.贩(date.鐧());
					continue;
				// MarkPadding records the position and writes the operand character as a
				// placeholder for later layout. Otherwise a space is written, unless OmitPadding
				// is set.
				case Token.Padding:
					if ((options & FormatOptions.MarkPadding) != 0)
					{
						char padChar = (char)tokens[i];
						result.AddPadding(text.跜());
						text.謐(padChar);
					}
					else if ((options & FormatOptions.OmitPadding) == 0)
					{
						text.謐(' ');
					}
					i++;
					continue;
				// A fill only records its position and character; the text grows later through
				// ExpandFill.
				case Token.Fill:
					if ((options & FormatOptions.MarkFill) != 0)
					{
						result.AddFill(text.跜(), (char)tokens[i]);
					}
					i++;
					continue;
				case Token.EscapedChar:
					text.謐((char)tokens[i++]);
					continue;
				case Token.QuotedText:
				{
					for (int length = (int)tokens[i++]; length != 0; length--)
					{
						text.謐((char)tokens[i++]);
					}
					continue;
				}
				// Elapsed values are zero-padded on the left to the token width, so 5 under [hh]
				// prints 05.
				case Token.ElapsedHours:
				case Token.ElapsedMinutes:
				case Token.ElapsedSeconds:
				{
					int start = text.跜();
					text.親(value);
					int missing = (int)tokens[i++] - (text.跜() - start);
					if (missing > 0)
					{
						text.裷(start, '0', missing);
					}
					continue;
				}
				case Token.EraYear:
				{
					int year = date.鞦();
					if (year == 0)
					{
						text.诃("0000");
					}
					else
					{
						text.贩(year);
					}
					continue;
				}
				// Era writes nothing, and currency text follows as its own QuotedText token.
				case Token.Era:
				case Token.CurrencySymbol:
					continue;
				default:
					return false;
				}
			}
			result.Text = text;
			return true;
		}

		/// <summary>
		/// Formats text through a text section. Each General or @ inserts the whole value, literals
		/// and padding are handled as in FormatNumber, and any other token makes the call fail.
		/// </summary>
		internal bool FormatText(sg_ⅷ book, ref sg_愘 value, ref NumberFormat.FormattedText result, NumberFormat.FormatOptions options)
		{
			ApplyColor(ref result, book);
			sg_愘 text = result.GetText();
			int i = 0;
			while (i < tokens.Length)
			{
				Token token = tokens[i++];
				switch (token)
				{
				case Token.General:
				case Token.TextPlaceholder:
					text.親(ref value);
					break;
				case Token.Padding:
					if ((options & FormatOptions.MarkPadding) != 0)
					{
						result.AddPadding(text.跜());
						text.謐((char)tokens[i]);
					}
					else if ((options & FormatOptions.OmitPadding) == 0)
					{
						text.謐(' ');
					}
					i++;
					break;
				case Token.Fill:
					if ((options & FormatOptions.MarkFill) != 0)
					{
						result.AddFill(text.跜(), (char)tokens[i]);
					}
					i++;
					break;
				case Token.EscapedChar:
					text.謐((char)tokens[i++]);
					break;
				case Token.QuotedText:
				{
					for (int length = (int)tokens[i++]; length != 0; length--)
					{
						text.謐((char)tokens[i++]);
					}
					break;
				}
				default:
					return false;
				}
			}
			result.SetText(text);
			return true;
		}

		/// <summary>
		/// Sets or clears the result's color. Named colors use fixed values, with green mapped to
		/// Colors.Lime. Numbered colors come from book.豶 with color - 1, and without a book the
		/// result has no color.
		/// </summary>
		internal void ApplyColor(ref NumberFormat.FormattedText result, sg_ⅷ book)
		{
			if (color == SectionColor.None)
			{
				result.SetHasColor(false);
				return;
			}
			result.SetHasColor(true);
			switch (color)
			{
			case SectionColor.Black:
				result.SetColor(SpreadsheetGear.Colors.Black);
				break;
			case SectionColor.Blue:
				result.SetColor(SpreadsheetGear.Colors.Blue);
				break;
			case SectionColor.Cyan:
				result.SetColor(SpreadsheetGear.Colors.Cyan);
				break;
			case SectionColor.Green:
				result.SetColor(SpreadsheetGear.Colors.Lime);
				break;
			case SectionColor.Magenta:
				result.SetColor(SpreadsheetGear.Colors.Magenta);
				break;
			case SectionColor.Red:
				result.SetColor(SpreadsheetGear.Colors.Red);
				break;
			case SectionColor.White:
				result.SetColor(SpreadsheetGear.Colors.White);
				break;
			case SectionColor.Yellow:
				result.SetColor(SpreadsheetGear.Colors.Yellow);
				break;
			default:
				if (book != null)
				{
					result.SetColor(book.豶((int)color - 1));
				}
				else
				{
					result.SetHasColor(false);
				}
				break;
			}
		}

		/// <summary>
		/// Decides whether this section takes the value and whether a minus sign is shown. A
		/// condition compares the value with conditionValue, and equality never shows a sign.
		/// Depending on the sign of conditionValue, some conditions clear firstSection, which later
		/// sections without a condition read to decide on a minus. Without a condition the last
		/// numeric section takes everything, two sections split at zero, and with three the first
		/// takes positives and the second negatives.
		/// </summary>
		internal bool Matches(ref double value, int sectionIndex, int numericSectionCount, out bool showSign, ref bool firstSection)
		{
			rp.ᬬ.親 op = conditionOperator;
			switch (op)
			{
			case rp.ᬬ.親.邨:
				showSign = false;
				return value == conditionValue;
			case rp.ᬬ.親.鈎:
				showSign = true;
				if (conditionValue <= 0.0)
				{
					firstSection = false;
				}
				return value > conditionValue;
			case rp.ᬬ.親.酛:
				showSign = true;
				if (conditionValue <= 0.0)
				{
					firstSection = false;
				}
				return value >= conditionValue;
			case rp.ᬬ.親.鋁:
				showSign = true;
				if (conditionValue < 0.0)
				{
					firstSection = false;
				}
				return value != conditionValue;
			case rp.ᬬ.親.轂:
				if (conditionValue > 0.0)
				{
					showSign = true;
				}
				else
				{
					showSign = (firstSection = false);
				}
				return value < conditionValue;
			case rp.ᬬ.親.迵:
				if (conditionValue >= 0.0)
				{
					showSign = true;
				}
				else
				{
					showSign = (firstSection = false);
				}
				return value <= conditionValue;
			default:
			{
				// A section after the second always shows the sign, and the first and second show
				// it while firstSection is set; an unconditioned first section clears it. For 0;0
				// with -5, the first section fails and the second prints 5.
				showSign = firstSection || sectionIndex > 1;
				if (sectionIndex == 0)
				{
					firstSection = false;
				}
				if (sectionIndex + 1 == numericSectionCount)
				{
					return true;
				}
				if (numericSectionCount == 2)
				{
					return value >= 0.0;
				}
				if (sectionIndex == 0)
				{
					return value > 0.0;
				}
				return value < 0.0;
			}
			}
		}

		/// <summary>
		/// Parses one section, up to ';' or the end, into buffer and then copies the buffer into
		/// tokens. The first token that needs a kind fixes it, and the TrySet methods reject tokens
		/// that would mix kinds. Bracketed parts give currency and locale, a condition (not in text
		/// sections or after the second section), a color, or an elapsed unit. The scan keeps the
		/// positions of the last digit placeholder, the exponent digit count, the fraction end and
		/// the last month flag, so later tokens can patch them.
		/// </summary>
		internal bool Parse(sg_樯 workbook, ref sg_懋 reader, ref sg_愘 buffer, int sectionIndex, bool invariant)
		{
			buffer.豶(0);
			sg_嚛 culture = workbook.꽬();
			Token lastDateToken = Token.Literal;
			int lastDigitPos = int.MinValue;
			int exponentPos = -1;
			int fractionEndPos = -1;
			int monthPos = -1;
			int currencyCount = 0;
			while (true)
			{
				char c = reader.躏();
				if (!ReadToken(reader.贩(), ref reader, out var token, invariant))
				{
					// ReadToken stopping at the end or at a ';' ends the section normally; any
					// other refusal rejects the code.
					if (c == '\0' || c == ';')
					{
						break;
					}
					return false;
				}
				switch (token)
				{
				case Token.Literal:
				{
					if (c == '[')
					{
						reader.驲();
						bool recognized = false;
						rp.ᬬ.親 op = rp.ᬬ.親.裷;
						// In [$sym-id], the text up to - or ] becomes a CurrencySymbol followed by
						// QuotedText, with its length patched in afterwards, and an id after -
						// becomes a Locale token.
						if (reader.躏() == '$')
						{
							reader.驲();
							if (reader.躏() != '-')
							{
								if (reader.躏() != ']')
								{
									if (!TrySetCurrency())
									{
										return false;
									}
									buffer.謐((char)Token.CurrencySymbol);
									buffer.謐((char)Token.QuotedText);
									int lengthPos = buffer.跜();
									buffer.謐('\0');
									int length = 0;
									while (true)
									{
										c = reader.躏();
										if (c == ']' || c == '-')
										{
											break;
										}
										reader.驲();
										buffer.謐(c);
										length++;
									}
									buffer.裷(lengthPos, (char)length);
								}
								recognized = true;
							}
							if (reader.躏() == '-')
							{
								reader.驲();
								if (!reader.親(out var locale))
								{
									return false;
								}
								buffer.謐((char)Token.Locale);
								buffer.謐((char)locale);
								buffer.謐((char)(locale >> 16));
								recognized = true;
							}
						}
						else if (reader.裷(ref op))
						{
							// A comparison is allowed only once per section, not in text sections
							// and only in the first two sections. A value that 裷 does not accept
							// leaves recognized false, and the code fails.
							if (IsText() || conditionOperator != default(rp.ᬬ.親) || sectionIndex > 1)
							{
								return false;
							}
							reader.馿();
							if (reader.裷(ref conditionValue, false, true) != sg_懋.abr.酛)
							{
								conditionOperator = op;
								reader.馿();
								recognized = true;
							}
						}
						else
						{
							reader.馿();
							// Colors are matched by name. The last name needs a number from 1 to
							// 56 and is stored as that number plus 8.
							for (int n = 1; n < ColorNames.Length; n++)
							{
								if (reader.謐(ColorNames[n]))
								{
									if (n + 1 == ColorNames.Length)
									{
										if (!reader.裷(out n) || n < 1 || n > 56)
										{
											return false;
										}
										n += 8;
									}
									color = (SectionColor)n;
									recognized = true;
									break;
								}
							}
							// Runs of [h], [m] or [s] become elapsed tokens whose operand is the
							// run length. [h] and [s] also count as the last hour or second when
							// minutes are detected.
							if (!recognized)
							{
								Token elapsed = Token.Literal;
								c = reader.躏();
								if (reader.豶('H'))
								{
									elapsed = Token.ElapsedHours;
									lastDateToken = Token.Hour1;
									elapsedUnits |= TimeUnits.Hours | TimeUnits.Elapsed;
								}
								else if (reader.豶('M'))
								{
									elapsed = Token.ElapsedMinutes;
									lastDateToken = Token.Literal;
									elapsedUnits |= TimeUnits.Minutes | TimeUnits.Elapsed;
								}
								else if (reader.豶('S'))
								{
									elapsed = Token.ElapsedSeconds;
									lastDateToken = Token.Second1;
									elapsedUnits |= TimeUnits.Seconds | TimeUnits.Elapsed;
								}
								if (elapsed != Token.Literal)
								{
									if (!TrySetTime())
									{
										return false;
									}
									buffer.謐((char)elapsed);
									int repeat = 1;
									c = culture.鋁(c);
									while (reader.豶(c))
									{
										repeat++;
									}
									buffer.謐((char)repeat);
									recognized = true;
								}
							}
							reader.馿();
						}
						if (recognized && reader.诃(']'))
						{
							continue;
						}
						return false;
					}
					// A thousands separator right after a digit placeholder means scaling or
					// grouping. A run of two or more, or a single one not followed by #, ? or 0,
					// sets scale to the run length. A single one followed by a placeholder before
					// the point turns on grouping instead. Either case is an error in fraction
					// sections.
					if (IsThousandsSeparator(c, invariant, reader.贩()) && lastDigitPos == buffer.跜() - 1)
					{
						if (IsFraction())
						{
							return false;
						}
						reader.驲();
						scale = 1;
						while (reader.诃(c))
						{
							scale++;
						}
						if (scale != 1)
						{
							continue;
						}
						c = reader.躏();
						if (c == '#' || c == '?' || c == '0')
						{
							scale = 0;
							if (!hasDecimalPoint)
							{
								useThousands = true;
							}
						}
						continue;
					}
					if (char.IsDigit(c))
					{
						// Digits after the slash of a fraction form a fixed denominator of at most
						// 99999, and the fraction end index moves past it.
						if (IsFraction() && decimalDigits == 0)
						{
							if (!reader.裷(out denominator) || denominator > 99999)
							{
								return false;
							}
							buffer.謐((char)Token.Denominator);
							buffer.裷(fractionEndPos, (char)buffer.跜());
							continue;
						}
						hasDigitLiteral = true;
					}
					// Text that matches the culture's currency string in full, in an unset or
					// plain number section, becomes quoted text and marks the section as currency.
					if (workbook.꽬().豶().Length >= 1 && c == workbook.꽬().豶()[0] && (kind == SectionKind.None || kind == SectionKind.Number))
					{
						int matched = 1;
						while (matched < workbook.꽬().豶().Length && reader.裷(matched) == workbook.꽬().豶()[matched])
						{
							matched++;
						}
						if (matched == workbook.꽬().豶().Length)
						{
							TrySetCurrency();
							buffer.謐((char)Token.QuotedText);
							buffer.謐((char)matched);
							do
							{
								buffer.謐(reader.躏());
								reader.驲();
							}
							while (--matched != 0);
							continue;
						}
					}
					// Any other character is kept as an escaped literal.
					buffer.謐((char)Token.EscapedChar);
					buffer.謐(c);
					reader.驲();
					continue;
				}
				case Token.Zero:
				case Token.Hash:
				case Token.Question:
				{
					if (token == Token.Question)
					{
						hasQuestionMark = true;
					}
					// A placeholder before the point cancels any scale set by earlier separators.
					// Each placeholder is then counted into the exponent, decimal or integer
					// tally.
					if (!TrySetNumber())
					{
						return false;
					}
					if (!hasDecimalPoint)
					{
						scale = 0;
					}
					lastDigitPos = buffer.跜();
					buffer.謐((char)token);
					// Placeholders after the exponent raise its digit count operand in place.
					if (exponentPos >= 0)
					{
						char digits = buffer.诃(exponentPos);
						buffer.裷(exponentPos, (char)(digits + 1));
					}
					else if (hasDecimalPoint || IsFraction())
					{
						decimalDigits++;
					}
					else
					{
						integerDigits++;
					}
					// Inside a fraction, the end index follows the last placeholder.
					if (fractionEndPos > 0)
					{
						buffer.裷(fractionEndPos, (char)buffer.跜());
					}
					continue;
				}
				case Token.DecimalPoint:
				{
					buffer.謐((char)Token.DecimalPoint);
					// In date or time sections, or after a month in an unset section, the point is
					// followed by up to three zeros for fractional seconds, and scale keeps the
					// largest count. Zeros here also turn a preceding month into minutes.
					if (IsDateTime() || (IsUnset() && monthPos >= 0))
					{
						int zeros = 0;
						while (reader.诃('0'))
						{
							zeros++;
						}
						if (zeros > 3)
						{
							return false;
						}
						buffer.謐((char)zeros);
						if (zeros > scale)
						{
							scale = (byte)zeros;
						}
						if (zeros == 0)
						{
							continue;
						}
						if (lastDateToken == Token.Month2 || lastDateToken == Token.Month1)
						{
							buffer.裷(monthPos, '\u0001');
							lastDateToken = Token.Literal;
							elapsedUnits |= TimeUnits.Minutes;
							continue;
						}
						lastDateToken = token;
						continue;
					}
					if (!TrySetNumber())
					{
						return false;
					}
					hasDecimalPoint = true;
					continue;
				}
				case Token.Slash:
					// A slash in a number section starts a fraction. The contiguous placeholders
					// before it become the numerator and their count leaves integerDigits.
					// FractionStart and its two operands are inserted after the last whole
					// placeholder, or at the start when there is none. For # ??/??, the insert
					// goes after #, the numerator count is 2, and integerDigits drops from 3 to 1.
					if (!IsDateTime() && monthPos == -1)
					{
						if (!TrySetFraction())
						{
							return false;
						}
						int numeratorDigits = 1;
						while (lastDigitPos > 0 && IsDigitToken((Token)buffer.诃(lastDigitPos - 1)))
						{
							lastDigitPos--;
							numeratorDigits++;
						}
						integerPartHasZero = buffer.诃(lastDigitPos) == (char)Token.Zero;
						integerDigits = (byte)(integerDigits - numeratorDigits);
						if (integerDigits != 0)
						{
							while (lastDigitPos > 0 && !IsDigitToken((Token)buffer.诃(lastDigitPos - 1)))
							{
								lastDigitPos--;
							}
						}
						else
						{
							lastDigitPos = 0;
						}
						buffer.親(lastDigitPos, (char)Token.FractionStart);
						buffer.親(lastDigitPos + 1, (char)numeratorDigits);
						buffer.親(lastDigitPos + 2, '\0');
						fractionEndPos = lastDigitPos + 2;
					}
					buffer.謐((char)Token.Slash);
					continue;
				case Token.Percent:
					if (!TrySetPercent())
					{
						return false;
					}
					buffer.謐((char)Token.Percent);
					continue;
				case Token.Exponent:
					// An exponent needs an uppercase E, a Number kind that is not a fraction, and
					// a following + or -. Its digit count operand starts at zero.
					if (!char.IsUpper(c) || !TrySetScientific())
					{
						return false;
					}
					c = reader.躏();
					if (c == '+' || c == '-')
					{
						reader.驲();
						buffer.謐((char)Token.Exponent);
						buffer.謐(c);
						exponentPos = buffer.跜();
						buffer.謐('\0');
						continue;
					}
					return false;
				case Token.General:
					if (kind != SectionKind.None)
					{
						return false;
					}
					kind = SectionKind.General;
					buffer.謐((char)Token.General);
					continue;
				case Token.Month2:
				case Token.Month1:
					buffer.謐((char)token);
					monthPos = buffer.跜();
					// A month right after an hour, a second or fractional seconds is read as
					// minutes: its flag is 1 and the section becomes a time.
					if (lastDateToken == Token.Hour2 || lastDateToken == Token.Hour1 || lastDateToken == Token.Second2 || lastDateToken == Token.Second1 || lastDateToken == Token.DecimalPoint)
					{
						if (!TrySetTime())
						{
							return false;
						}
						buffer.謐('\u0001');
						elapsedUnits |= TimeUnits.Minutes;
					}
					else
					{
						if (kind != SectionKind.None && !IsDateTime())
						{
							return false;
						}
						buffer.謐('\0');
					}
					lastDateToken = token;
					continue;
				case Token.EraYear:
					if (!TrySetDate())
					{
						return false;
					}
					c = culture.鋁(c);
					while (reader.豶(c))
					{
					}
					buffer.謐((char)Token.EraYear);
					lastDateToken = token;
					continue;
				case Token.Era:
				case Token.MonthLetter:
				case Token.MonthName:
				case Token.MonthAbbrev:
				case Token.DayName:
				case Token.DayNameLocal:
				case Token.DayAbbrev:
				case Token.DayAbbrevLocal:
				case Token.Day2:
				case Token.Day1:
					if (!TrySetDate())
					{
						return false;
					}
					buffer.謐((char)token);
					lastDateToken = token;
					continue;
				case Token.Year:
				case Token.BuddhistYear:
				{
					if (token == Token.BuddhistYear && char.IsUpper(c))
					{
						return false;
					}
					if (!TrySetDate())
					{
						return false;
					}
					int repeat = 1;
					c = culture.鋁(c);
					while (reader.豶(c))
					{
						repeat++;
					}
					buffer.謐((char)token);
					// Three or more y or b letters set the four-digit flag.
					buffer.謐((char)((repeat > 2) ? 1 : 0));
					lastDateToken = token;
					continue;
				}
				case Token.Hour2:
				case Token.Hour1:
					if (!TrySetTime())
					{
						return false;
					}
					c = culture.鋁(c);
					while (reader.豶(c))
					{
					}
					buffer.謐((char)token);
					lastDateToken = token;
					elapsedUnits |= TimeUnits.Minutes;
					continue;
				case Token.Second2:
				case Token.Second1:
					if (!TrySetTime())
					{
						return false;
					}
					c = culture.鋁(c);
					while (reader.豶(c))
					{
					}
					buffer.謐((char)token);
					elapsedUnits |= TimeUnits.Seconds;
					// Seconds after a month turn that month into minutes, as in mm:ss.
					if (lastDateToken == Token.Month2 || lastDateToken == Token.Month1)
					{
						buffer.裷(monthPos, '\u0001');
						lastDateToken = Token.Literal;
						elapsedUnits |= TimeUnits.Minutes;
						continue;
					}
					lastDateToken = token;
					continue;
				case Token.AmPm:
				case Token.AP:
					if (!TrySetTime())
					{
						return false;
					}
					kind |= SectionKind.AmPm;
					buffer.謐((char)token);
					lastDateToken = token;
					continue;
				case Token.Padding:
				case Token.Fill:
				case Token.EscapedChar:
					// Padding, fill and escape need a following character, which is stored as the
					// operand.
					if (reader.跜())
					{
						return false;
					}
					buffer.謐((char)token);
					buffer.謐(reader.躏());
					reader.驲();
					continue;
				// @ makes the section text, and it is rejected in a section of any other kind or
				// one with a condition.
				case Token.TextPlaceholder:
					if (kind == SectionKind.None)
					{
						kind = SectionKind.Text;
					}
					if (kind != SectionKind.Text || conditionOperator != default(rp.ᬬ.親))
					{
						return false;
					}
					buffer.謐((char)Token.TextPlaceholder);
					continue;
				// Quoted text is stored with a length operand. Text equal to the culture's
				// currency string is counted, and exactly one such run marks the section as
				// currency.
				case Token.QuotedText:
				{
					buffer.謐((char)Token.QuotedText);
					int lengthPos = buffer.跜();
					buffer.謐('\0');
					int length = 0;
					bool matchesCurrency = true;
					while (true)
					{
						if (reader.跜())
						{
							return false;
						}
						c = reader.躏();
						reader.驲();
						if (c == '"')
						{
							buffer.裷(lengthPos, (char)length);
							break;
						}
						if (matchesCurrency && (length >= workbook.꽬().豶().Length || workbook.꽬().豶()[length] != c))
						{
							matchesCurrency = false;
						}
						buffer.謐(c);
						length++;
					}
					if (matchesCurrency && length == workbook.꽬().豶().Length)
					{
						currencyCount++;
					}
					continue;
				}
				default:
					return false;
				}
			}
			// A scientific section needs exponent digits and a fraction needs a denominator; an
			// operand still at zero means the part is missing.
			if ((IsScientific() && buffer.诃(exponentPos) == '\0') || (IsFraction() && buffer.诃(fractionEndPos) == '\0'))
			{
				return false;
			}
			if (currencyCount == 1 && (Kind() == SectionKind.Number || Kind() == SectionKind.None))
			{
				TrySetCurrency();
			}
			else if (monthPos >= 0)
			{
				// A month token alone makes an unset section a date, and a month in a section of
				// any other kind is rejected.
				if (Kind() == SectionKind.None)
				{
					TrySetDate();
				}
				if (!IsDateTime())
				{
					return false;
				}
			}
			tokens = new Token[buffer.跜()];
			for (int i = 0; i < tokens.Length; i++)
			{
				tokens[i] = (Token)buffer.诃(i);
			}
			return true;
		}

		/// <summary>
		/// Rounds value the way this section displays it, while keeping cell units: scaling and
		/// percent are applied first and undone after rounding. A fixed denominator rounds to that
		/// step, so 0.3 under ?/8 becomes floor(2.4 + 0.5) / 8 = 0.25, and the sign is restored
		/// afterwards.
		/// </summary>
		internal void RoundAsDisplayed(sg_樯 workbook, ref double value)
		{
			if (IsNumber())
			{
				if (scale != 0)
				{
					sg_贩.謐(ref value, scale * -3);
				}
				if (IsPercent())
				{
					value *= 100.0;
				}
				if (IsFraction())
				{
					bool negative = false;
					if (value < 0.0)
					{
						value = Math.Abs(value);
						negative = true;
					}
					if (denominator != 0)
					{
						value = Math.Floor(value * (double)denominator + 0.5) / (double)denominator;
					}
					else
					{
						double whole = Math.Floor(value);
						sg_贩.裷(value - whole, out value, out var divisor, sg_贩.詝(Math.Min((int)decimalDigits, 7)) - 1.0);
						value = whole + value / divisor;
					}
					if (negative && value != 0.0)
					{
						value = 0.0 - value;
					}
				}
				else if (IsScientific())
				{
					sg_贩.裷(ref value, Math.Min(decimalDigits + 1, 15));
				}
				else
				{
					sg_贩.詝(ref value, decimalDigits);
				}
				if (IsPercent())
				{
					value /= 100.0;
				}
				if (scale != 0)
				{
					sg_贩.謐(ref value, scale * 3);
				}
			}
			else if (IsGeneral())
			{
				sg_贩.親(ref value);
			}
		}

		private static bool IsDigitToken(Token token)
		{
			if (token != Token.Question && token != Token.Zero)
			{
				return token == Token.Hash;
			}
			return true;
		}

		/// <summary>
		/// Currency can be added to an unset section or a number section.
		/// </summary>
		private bool TrySetCurrency()
		{
			if (kind == SectionKind.None || IsNumber())
			{
				kind |= SectionKind.Number | SectionKind.Currency;
				return true;
			}
			return false;
		}

		private bool TrySetDate()
		{
			if (kind == SectionKind.None || IsDateTime())
			{
				kind |= SectionKind.Date;
				return true;
			}
			return false;
		}

		/// <summary>
		/// A fraction needs a number section without an exponent, whole placeholders before the
		/// slash and no decimal placeholders.
		/// </summary>
		private bool TrySetFraction()
		{
			if ((kind & (SectionKind.Number | SectionKind.Scientific)) == SectionKind.Number && integerDigits != 0 && decimalDigits == 0)
			{
				kind |= SectionKind.Fraction;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Placeholders start a number section and are allowed in any section that already has the
		/// Number bit.
		/// </summary>
		private bool TrySetNumber()
		{
			if (kind == SectionKind.None)
			{
				kind = SectionKind.Number;
				return true;
			}
			return IsNumber();
		}

		/// <summary>
		/// Percent can be added to an unset section or a number section.
		/// </summary>
		private bool TrySetPercent()
		{
			if (kind == SectionKind.None || IsNumber())
			{
				kind |= SectionKind.Number | SectionKind.Percent;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Scientific needs an existing number section that is not a fraction.
		/// </summary>
		private bool TrySetScientific()
		{
			if ((kind & (SectionKind.Number | SectionKind.Fraction)) == SectionKind.Number)
			{
				kind |= SectionKind.Scientific;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Time can be added to an unset, date or time section, just as TrySetDate adds dates.
		/// </summary>
		private bool TrySetTime()
		{
			if (kind == SectionKind.None || IsDateTime())
			{
				kind |= SectionKind.Time;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Turns the section into a plain General section; Parse uses this for the implied extra
		/// section.
		/// </summary>
		internal void SetGeneral()
		{
			kind = SectionKind.General;
			tokens = new Token[1] { Token.General };
		}

		/// <summary>
		/// True when the token at index is an hour, a second or a month flagged as minutes. It
		/// decides whether a colon can stay unescaped between time parts.
		/// </summary>
		private static bool IsDatePartAt(Token[] parts, int index)
		{
			switch (parts[index])
			{
			case Token.Month2:
			case Token.Month1:
				if ((int)parts[index + 1] == 1)
				{
					return true;
				}
				break;
			case Token.Hour2:
			case Token.Hour1:
			case Token.Second2:
			case Token.Second1:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes this section back as format code text. The color comes first, then any condition.
		/// Tokens follow with their operands skipped as they were stored. Grouping separators are
		/// put back every three integer placeholders, and scale separators after the last one;
		/// separators come from invariant or from the culture. For #,##0 the separator goes before
		/// the second #, where three placeholders remain. A token the switch does not list stops
		/// the output.
		/// </summary>
		internal void AppendFormatCode(sg_樯 workbook, ref sg_愘 code, bool invariant)
		{
			sg_嚛 culture = workbook.꽬();
			if (color != SectionColor.None)
			{
				int index = (int)color;
				if ((int)color > 8)
				{
					index = 9;
				}
				string name = ColorNames[index];
				code.謐('[');
				code.謐(name[0]);
				index = 1;
				while (index < name.Length)
				{
					code.謐(culture.鍴(name[index]));
					index++;
				}
				if ((int)color > 8)
				{
					code.贩((int)color - 8);
				}
				code.謐(']');
			}
			if (HasCondition())
			{
				code.謐('[');
				switch (conditionOperator)
				{
				case rp.ᬬ.親.轂:
					code.謐('<');
					break;
				case rp.ᬬ.親.迵:
					code.诃("<=");
					break;
				case rp.ᬬ.親.邨:
					code.謐('=');
					break;
				case rp.ᬬ.親.酛:
					code.诃(">=");
					break;
				case rp.ᬬ.親.鈎:
					code.謐('>');
					break;
				default:
					code.诃("<>");
					break;
				}
				code.裷(conditionValue, workbook.꽬());
				code.謐(']');
			}
			int digitsLeft = integerDigits;
			int i = 0;
			while (i < tokens.Length)
			{
				Token token = tokens[i++];
				switch (token)
				{
				case Token.Zero:
				case Token.Hash:
				case Token.Question:
					if (useThousands && digitsLeft >= 3 && digitsLeft % 3 == 0 && digitsLeft < integerDigits)
					{
						code.謐(invariant ? ',' : workbook.꽬().迵());
					}
					code.謐((token == Token.Question) ? '?' : ((token == Token.Zero) ? '0' : '#'));
					digitsLeft--;
					if (digitsLeft == 0 && scale != 0)
					{
						code.裷(invariant ? ',' : workbook.꽬().迵(), (int)scale);
					}
					break;
				case Token.DecimalPoint:
					code.謐(invariant ? '.' : workbook.꽬().跜());
					if (IsDateTime())
					{
						code.裷('0', (int)tokens[i++]);
					}
					break;
				case Token.Slash:
					code.謐('/');
					break;
				case Token.FractionStart:
					i += 2;
					break;
				case Token.Denominator:
					code.贩(denominator);
					break;
				case Token.Percent:
					code.謐('%');
					break;
				case Token.Exponent:
					code.謐('E');
					code.謐((char)tokens[i]);
					i += 2;
					break;
				case Token.CurrencySymbol:
				{
					code.诃("[$");
					int length = (int)tokens[i + 1];
					i += 2;
					while (length != 0)
					{
						code.謐((char)tokens[i++]);
						length--;
					}
					if (i < tokens.Length && tokens[i] == Token.Locale)
					{
						i++;
						code.謐('-');
						code.跜((int)tokens[i] | ((int)tokens[i + 1] << 16));
						i += 2;
					}
					code.謐(']');
					break;
				}
				case Token.Locale:
					code.诃("[$");
					code.謐('-');
					code.跜((int)tokens[i] | ((int)tokens[i + 1] << 16));
					i += 2;
					code.謐(']');
					break;
				case Token.General:
					workbook.꽬().裷(ref code);
					break;
				case Token.Month1:
					i++;
					code.謐('m');
					break;
				case Token.Month2:
					i++;
					code.诃("mm");
					break;
				case Token.MonthLetter:
					code.诃("");
					break;
				case Token.MonthName:
					code.诃("mmmm");
					break;
				case Token.MonthAbbrev:
					code.诃("mmm");
					break;
				case Token.DayName:
					code.诃("dddd");
					break;
				case Token.DayNameLocal:
					code.诃("aaaa");
					break;
				case Token.DayAbbrev:
					code.诃("ddd");
					break;
				case Token.DayAbbrevLocal:
					code.诃("aaa");
					break;
				case Token.Day2:
					code.诃("dd");
					break;
				case Token.Day1:
					code.謐('d');
					break;
				case Token.Era:
					code.謐('g');
					break;
				case Token.Year:
				case Token.BuddhistYear:
				{
					char letter = ((token == Token.Year) ? 'y' : 'b');
					bool fourDigits = (int)tokens[i++] != 0;
					code.裷(letter, fourDigits ? 4 : 2);
					break;
				}
				case Token.Hour2:
					code.诃("hh");
					break;
				case Token.Hour1:
					code.謐('h');
					break;
				case Token.AmPm:
					code.诃("AM/PM");
					break;
				case Token.AP:
					code.诃("A/P");
					break;
				case Token.Second2:
					code.謐('s');
					code.謐('s');
					break;
				case Token.Second1:
					code.謐('s');
					break;
				case Token.Padding:
					code.謐('_');
					code.謐((char)tokens[i++]);
					break;
				case Token.Fill:
					code.謐('*');
					code.謐((char)tokens[i++]);
					break;
				case Token.EscapedChar:
				{
					// An escaped character gets a backslash when it could otherwise be read as a
					// token. In invariant output every character except a colon is escaped. A
					// character that looks like a thousands separator after a digit placeholder is
					// escaped, and so are reserved letters and symbols. A colon is escaped unless
					// it sits before a time part, and a point is escaped in number sections.
					char escaped = (char)tokens[i++];
					bool needsEscape = invariant && escaped != ':';
					// i now points past the operand, so tokens[i - 3] is the token before this
					// escape.
					if (!needsEscape && i >= 3 && IsThousandsSeparator(escaped, false, culture))
					{
						Token before = tokens[i - 3];
						if (IsDigitToken(before))
						{
							needsEscape = true;
						}
					}
					if (!needsEscape)
					{
						switch (culture.鋁(escaped))
						{
						case '"':
						case '#':
						case '$':
						case '%':
						case '*':
						case '/':
						case '0':
						case ';':
						case '?':
						case '@':
						case 'A':
						case 'B':
						case 'D':
						case 'E':
						case 'G':
						case 'H':
						case 'M':
						case 'N':
						case 'R':
						case 'S':
						case 'Y':
						case '[':
						case '\\':
						case ']':
						case '_':
							needsEscape = true;
							break;
						case ':':
							needsEscape = true;
							if (IsTime() && i < tokens.Length && IsDatePartAt(tokens, i))
							{
								needsEscape = false;
							}
							break;
						case '.':
							if (IsNumber())
							{
								needsEscape = true;
							}
							break;
						}
					}
					if (needsEscape)
					{
						code.謐('\\');
					}
					code.謐(escaped);
					break;
				}
				// Outside invariant output, a single character that passes the culture's 躏 check
				// is written bare; everything else is quoted.
				case Token.QuotedText:
				{
					int length = (int)tokens[i++];
					bool quoted = false;
					if (invariant || length != 1 || !workbook.꽬().躏((char)tokens[i]))
					{
						quoted = true;
						code.謐('"');
					}
					while (length != 0)
					{
						code.謐((char)tokens[i++]);
						length--;
					}
					if (quoted)
					{
						code.謐('"');
					}
					break;
				}
				case Token.ElapsedHours:
				case Token.ElapsedMinutes:
				case Token.ElapsedSeconds:
				{
					code.謐('[');
					char letter;
					switch (token)
					{
					case Token.ElapsedMinutes:
						letter = 'm';
						break;
					case Token.ElapsedHours:
						letter = 'h';
						break;
					default:
						letter = 's';
						break;
					}
					code.裷(letter, (int)tokens[i++]);
					code.謐(']');
					break;
				}
				case Token.EraYear:
					code.謐('e');
					break;
				case Token.TextPlaceholder:
					code.謐('@');
					break;
				default:
					return;
				}
			}
		}
	}

	/// <summary>
	/// Set once Get has resolved the built-in slot that holds this object.
	/// </summary>
	private bool resolved;

	/// <summary>
	/// Compared in IsSameAs, and checked by Format when no section takes a number.
	/// </summary>
	private string sourceText;

	/// <summary>
	/// Slot in the owning table; SetId keeps only 16 bits.
	/// </summary>
	private ushort id;

	private NumberFormatTable table;

	/// <summary>
	/// Set on a source format to its copy in the importing table, so that repeated imports reuse
	/// the copy. The interface member clears it.
	/// </summary>
	private NumberFormat canonical;

	/// <summary>
	/// Leading sections that take numbers. A text section, or a fourth section that is General or
	/// empty, is not counted.
	/// </summary>
	private byte numericSectionCount;

	private byte sectionCount;

	private FormatSection[] sections;

	internal NumberFormat()
	{
	}

	/// <summary>
	/// Hash based on object identity, not on content.
	/// </summary>
	internal int GetIdentityHash()
	{
		return base.GetHashCode();
	}

	/// <summary>
	/// Drops the canonical link that SetCanonical stored.
	/// </summary>
	void sg_䟬.裷()
	{
		canonical = null;
	}

	[SpecialName]
	internal bool HasCondition()
	{
		for (int i = 0; i < sectionCount; i++)
		{
			if (sections[i].HasCondition())
			{
				return true;
			}
		}
		return false;
	}

	[SpecialName]
	internal int GetId()
	{
		return id;
	}

	[SpecialName]
	internal void SetId(int value)
	{
		id = (ushort)value;
	}

	[SpecialName]
	internal bool IsResolved()
	{
		return resolved;
	}

	[SpecialName]
	internal bool IsDate()
	{
		if (sectionCount != 0)
		{
			return sections[0].IsDate();
		}
		return false;
	}

	[SpecialName]
	internal bool IsDateOrTime()
	{
		if (sectionCount != 0 && (sections[0].IsDate() || sections[0].IsTime()))
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal bool IsFraction()
	{
		if (sectionCount != 0)
		{
			return sections[0].IsFraction();
		}
		return false;
	}

	[SpecialName]
	internal bool IsPercent()
	{
		if (sectionCount != 0)
		{
			return sections[0].IsPercent();
		}
		return false;
	}

	[SpecialName]
	internal bool IsText()
	{
		return sections[0].IsText();
	}

	[SpecialName]
	internal bool IsTime()
	{
		if (sectionCount != 0)
		{
			return sections[0].IsTime();
		}
		return false;
	}

	[SpecialName]
	internal SectionKind Kind()
	{
		return sections[0].Kind();
	}

	/// <summary>
	/// Returns 1 when a second section exists and has a color, and 0 otherwise. The result is left
	/// cleared except for that color.
	/// </summary>
	internal int NegativeColorCount(ref FormattedText result, sg_ⅷ book)
	{
		if (sectionCount > 1)
		{
			result.Clear();
			sections[1].ApplyColor(ref result, book);
			if (!result.HasColor())
			{
				return 0;
			}
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Builds a cell code. It writes G for no sections or for a General, fraction or text first
	/// section, and otherwise a date code or a number code. It then adds - when there is a colored
	/// second section that is not text, and () when the first section has an escaped opening
	/// parenthesis. #,##0.00;[Red]-#,##0.00 gives ,2-. It returns false only when no date code can
	/// be derived.
	/// </summary>
	internal bool AppendCellCode(ref sg_愘 code, ref FormattedText result, sg_ⅷ book)
	{
		if (sectionCount == 0)
		{
			code.謐('G');
			return true;
		}
		FormatSection first = sections[0];
		if (first.IsGeneral() || first.IsFraction() || first.IsText())
		{
			code.謐('G');
		}
		else if (first.IsDateTime())
		{
			if (!first.TryAppendDateCellCode(ref code))
			{
				return false;
			}
		}
		else
		{
			first.AppendNumberCellCode(ref code);
		}
		result.Clear();
		if (sectionCount > 1)
		{
			sections[1].ApplyColor(ref result, book);
			if (result.HasColor() && !sections[1].IsText())
			{
				code.謐('-');
			}
		}
		if (!sections[0].IsText() && sections[0].HasOpenParenthesis())
		{
			code.诃("()");
		}
		return true;
	}

	/// <summary>
	/// Returns 1 when the first section contains an escaped opening parenthesis, and 0 otherwise.
	/// </summary>
	internal int ParenthesesFlag()
	{
		if (sectionCount <= 0 || !sections[0].HasOpenParenthesis())
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Passes only the book's 1904 setting as options, so fill and padding are not recorded.
	/// </summary>
	internal bool Format(sg_ⅷ book, rp.ᵅ value, ref FormattedText result, int generalDigits, bool showZero)
	{
		return Format(book, value, ref result, book.Date1904 ? FormatOptions.Date1904 : 0, generalDigits, showZero);
	}

	/// <summary>
	/// Formats a value. A number goes to the first section whose Matches accepts it; with no
	/// numeric sections but some other section, the number is written as General. Text goes through
	/// the last section when that is a text section or a General or empty fourth section, and is
	/// written as it is otherwise. The two remaining value kinds are turned into strings by the
	/// culture first. When no section takes a number, true is returned only if sourceText is null.
	/// </summary>
	internal bool Format(sg_ⅷ book, rp.ᵅ value, ref FormattedText result, FormatOptions options, int generalDigits, bool showZero)
	{
		sg_樯 workbook = book.byn;
		result.SetGeneralDigits(generalDigits);
		result.Text.豶(0);
		if (value.麤())
		{
			value.ꬺ();
		}
		if (value.ꀊ())
		{
			int i = 0;
			bool firstSection = true;
			while (true)
			{
				if (i == numericSectionCount)
				{
					if (i == 0 && sectionCount != 0)
					{
						result.Text.親(value.dfd, result.GetGeneralDigits(), workbook.꽬());
						result.SetUsedGeneral(true);
						return true;
					}
					if (sourceText == null)
					{
						return true;
					}
					return false;
				}
				if (sections[i].Matches(ref value.dfd, i, numericSectionCount, out var showSign, ref firstSection))
				{
					return sections[i].FormatNumber(book, value.ꎉ(), ref result, options, showSign, i, showZero);
				}
				i++;
			}
		}
		if (value.ꈣ())
		{
			if ((sectionCount != 0 && sections[sectionCount - 1].IsText()) || (sectionCount == 4 && (sections[3].IsUnset() || sections[3].IsGeneral())))
			{
				sections[sectionCount - 1].FormatText(book, ref value.dfe, ref result, options);
			}
			else
			{
				result.Text.豶(ref value.dfe);
			}
		}
		else if (value.ꂽ())
		{
			if ((sectionCount != 0 && sections[sectionCount - 1].IsText()) || (sectionCount == 4 && (sections[3].IsUnset() || sections[3].IsGeneral())))
			{
				result.Digits.豶(workbook.꽬().裷(value.ꋖ()));
				sections[sectionCount - 1].FormatText(book, ref result.Digits, ref result, options);
			}
			else
			{
				result.Text.豶(workbook.꽬().裷(value.ꋖ()));
			}
		}
		else if (value.齗())
		{
			result.Text.豶(workbook.꽬().裷(value.鴾()));
		}
		return true;
	}

	/// <summary>
	/// Parses a whole code into sections separated by ';', using the caller's scratch buffer. A
	/// failed section, a fourth numeric section, or anything after a text section or a fourth
	/// section resets the format and returns false. A code that ends after one or two numeric
	/// sections, the last of them conditional, gets an implied General section, so [&lt;0]0 becomes
	/// two sections.
	/// </summary>
	internal bool Parse(sg_樯 workbook, ref sg_懋 reader, ref sg_愘 buffer, bool invariant)
	{
		Reset();
		while (true)
		{
			if (!sections[sectionCount].Parse(workbook, ref reader, ref buffer, sectionCount, invariant))
			{
				// Counting the failed section as well lets Reset clear whatever it parsed.
				sectionCount++;
				break;
			}
			SectionKind kind = sections[sectionCount++].Kind();
			if (kind != SectionKind.General || sectionCount != 4)
			{
				if (kind != SectionKind.Text)
				{
					if (kind != SectionKind.None || sectionCount != 4)
					{
						if (sectionCount == 4)
						{
							break;
						}
						numericSectionCount++;
					}
				}
			}
			// The format is complete at the end of input.
			if (reader.跜())
			{
				if (numericSectionCount > 0 && numericSectionCount < 3 && numericSectionCount == sectionCount && sections[sectionCount - 1].IsConditionalNumber())
				{
					sections[sectionCount].SetGeneral();
					sectionCount++;
					numericSectionCount++;
				}
				return true;
			}
			if (numericSectionCount < sectionCount || sectionCount == 4)
			{
				break;
			}
			reader.驲();
		}
		Reset();
		return false;
	}

	/// <summary>
	/// Rounds a value as the matching section would display it. When no section matches, the value
	/// goes through sg_贩.親, as it does for General sections.
	/// </summary>
	internal void RoundAsDisplayed(ref double value)
	{
		int index = 0;
		bool firstSection = true;
		while (true)
		{
			if (index == numericSectionCount)
			{
				sg_贩.親(ref value);
				break;
			}
			if (sections[index].Matches(ref value, index, numericSectionCount, out var showSign, ref firstSection))
			{
				sections[index].RoundAsDisplayed(table.Workbook, ref value);
				break;
			}
			index++;
		}
	}

	/// <summary>
	/// Writes the code into the workbook's shared ens buffer and copies it out as a string.
	/// ReadNumFmt and WriteXml use the same buffer, so these calls must not overlap.
	/// </summary>
	internal string ToFormatString(bool invariant)
	{
		table.Workbook.ens.豶(0);
		AppendFormatCode(ref table.Workbook.ens, invariant);
		return table.Workbook.ens.ToString();
	}

	/// <summary>
	/// Joins the sections' codes with ';'. A format with no sections writes nothing.
	/// </summary>
	internal void AppendFormatCode(ref sg_愘 code, bool invariant)
	{
		if (sectionCount != 0)
		{
			int i = 0;
			while (true)
			{
				sections[i].AppendFormatCode(table.Workbook, ref code, invariant);
				if (++i != sectionCount)
				{
					code.謐(';');
					continue;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Writes one binary format record holding the invariant code and this format's id.
	/// </summary>
	internal void WriteRecord(xk writer)
	{
		writer.裷(xk.xl.꽬);
		writer.dmt.豶(0);
		AppendFormatCode(ref writer.dmt, true);
		writer.鬥(GetId());
		writer.親(ref writer.dmt);
		writer.迵();
	}

	/// <summary>
	/// Writes a numFmt element with the id and the invariant code, built in the workbook's ens
	/// buffer.
	/// </summary>
	internal void WriteXml(sg_냒 writer)
	{
		writer.親("numFmt");
		sg_樯 workbook = table.Workbook;
		workbook.ens.豶(0);
		AppendFormatCode(ref workbook.ens, true);
		writer.裷("numFmtId", GetId());
		writer.親("formatCode", ref workbook.ens);
		writer.跜();
	}

	private NumberFormat(NumberFormatTable owner, int formatId)
	{
		table = owner;
		SetId(formatId);
	}

	/// <summary>
	/// Two formats are equal when their source text, their section counts and every section match;
	/// ids and owning tables are not compared.
	/// </summary>
	internal bool IsSameAs(NumberFormat other)
	{
		if (sg_嚛.裷(sourceText, other.sourceText) && numericSectionCount == other.numericSectionCount && sectionCount == other.sectionCount)
		{
			for (int i = 0; i < sectionCount; i++)
			{
				if (!sections[i].IsSameAs(ref other.sections[i]))
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Copies content from another format and shares its sections array. Table, id and canonical
	/// keep their current values.
	/// </summary>
	private void CopyFrom(NumberFormat other)
	{
		resolved = other.resolved;
		sourceText = other.sourceText;
		numericSectionCount = other.numericSectionCount;
		sectionCount = other.sectionCount;
		sections = other.sections;
	}

	/// <summary>
	/// Prepares for parsing. Four sections are allocated the first time; later calls reset every
	/// used section to its default. Both section counts end at zero.
	/// </summary>
	private void Reset()
	{
		if (sections == null)
		{
			sections = new FormatSection[4];
		}
		else
		{
			while (sectionCount > 0)
			{
				sections[--sectionCount] = default(FormatSection);
			}
		}
		numericSectionCount = 0;
	}

	[SpecialName]
	private NumberFormat GetCanonical()
	{
		return canonical;
	}

	/// <summary>
	/// Stores the link only when Workbook.鷱() is true, after this object is passed to Workbook.裷.
	/// </summary>
	[SpecialName]
	private void SetCanonical(NumberFormat value)
	{
		if (table.Workbook.鷱())
		{
			table.Workbook.裷((sg_䟬)this);
			canonical = value;
		}
	}
}
