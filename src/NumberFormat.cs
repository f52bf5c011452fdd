/*
 * Parses number-format strings into encoded token sections, renders cell values through them, and
 * keeps a table of formats keyed by id. NumberFormatCollection fills ids below 164 on demand from
 * the owner's locale and keeps loaded or added codes at ids from 164 up; it loads through
 * LoadNumFmt or ReadFormatRecord and saves through WriteXml or WriteRecords, which renumber custom
 * formats densely. A NumberFormat holds up to four FormatSection values, one per
 * semicolon-separated part, and FormatValue lets the first section whose Matches accepts a number
 * render it into a FormatOutput. FormatSection.Parse stores tokens as private-use chars equal to
 * FormatToken values, some followed by inline operands, and every walker over a token array must
 * skip those operands in the same way. FormatOutput carries the rendered text plus fill and
 * padding positions that callers can widen, shrink or blank later.
 */
using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Parsed format with up to four sections. sectionCount counts parsed sections and
/// numericSectionCount counts those taking part in number selection, which excludes text sections
/// and a fourth empty or General section. It implements IPendingItem so that its cached Intern
/// result can be dropped when pending work runs.
/// </summary>
internal class NumberFormat : IPendingItem
{
	/// <summary>
	/// Format table indexed by format id. Slots below 164 are built-in ids, parsed from the locale
	/// the first time GetItem needs them. Slots from 164 to count - 1 hold custom formats and may
	/// contain null holes until Compact or a save renumbers them. The array grows through
	/// EnsureCapacity, which never lets it pass 4096 entries.
	/// </summary>
	internal class NumberFormatCollection
	{
		/// <summary>
		/// Child-element callback for ReadChildren: numFmt children go to LoadNumFmt and every
		/// other child is skipped, so unknown elements do not stop the load.
		/// </summary>
		private sealed class NumFmtLoader
		{
			public StyleElementReader reader;

			public NumberFormatCollection collection;

			public NumFmtLoader()
			{
			}

			internal void ReadElement()
			{
				if (reader.LocalName() == "numFmt")
				{
					collection.LoadNumFmt(reader);
				}
				else
				{
					((XmlPartReader)reader).SkipElement();
				}
			}
		}

		/// <summary>
		/// Holds the two attributes of one numFmt element. LoadNumFmt seeds formatId with -1, so a
		/// missing numFmtId fails the range check that follows.
		/// </summary>
		private sealed class NumFmtAttributes
		{
			public StyleElementReader reader;

			public string formatCode;

			public int formatId;

			public NumFmtAttributes()
			{
			}

			/// <summary>
			/// Called once for each attribute. Names other than formatCode and numFmtId are handed
			/// to CheckAttribute and are not stored.
			/// </summary>
			internal void ReadAttribute()
			{
				switch (reader.CurrentLocalName())
				{
				case "formatCode":
					formatCode = reader.ReadValue();
					break;
				case "numFmtId":
					formatId = ((XmlPartReader)reader).ReadInt();
					break;
				default:
					((XmlPartReader)reader).CheckAttribute();
					break;
				}
			}
		}

		/// <summary>
		/// The collection uses its GetLocale result and its formulaBuffer and addressBuffer fields
		/// for every parse. Those buffers are reused each time, so their contents do not survive a
		/// call into this class.
		/// </summary>
		internal readonly 꼖 owner;

		/// <summary>
		/// Indexed directly by format id; a null entry means no format exists at that id.
		/// </summary>
		private NumberFormat[] formats;

		/// <summary>
		/// One past the highest id in use. The save loops and Compact treat it as the end of the
		/// custom range.
		/// </summary>
		private int count;

		/// <summary>
		/// Returns the format for an id. An id below 164 whose slot is empty or not yet resolved is
		/// parsed from the locale's built-in code and then marked resolved. If a loaded format
		/// already occupies that slot and differs from the built-in, the loaded format is moved to
		/// a new custom id and the built-in takes the slot. Ids of 164 or more are returned
		/// straight from the array, null included.
		/// </summary>
		internal NumberFormat GetItem(int index)
		{
			NumberFormat format = null;
			if (index < 164)
			{
				if (index < formats.Length)
				{
					format = formats[index];
				}
				// A slot filled by loading is not marked builtInResolved yet, so it is compared
				// once against the locale's built-in code for the same id.
				if (format == null || !format.IsBuiltInResolved())
				{
					// code is passed by ref to GetBuiltInFormat and then read. An empty result
					// means the locale has no code for this id and triggers the fallback mapping
					// below.
					EscapedNameBuffer code = EscapedNameBuffer.SharedScratch;
					owner.GetLocale().GetBuiltInFormat(ref code, index);
					if (code.CharCount() == 0)
					{
						int fallbackId = 0;
						// Each range maps onto a lower id by offset. For example, 61 gives 1 + (61
						// - 59) = 3, 70 gives 12 + 1 = 13, 74 gives 16 and 80 gives 46. Ids not
						// listed keep fallbackId 0.
						switch (index)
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
							fallbackId = 1 + (index - 59);
							break;
						case 69:
						case 70:
							fallbackId = 12 + (index - 69);
							break;
						case 73:
						case 74:
						case 75:
							fallbackId = 15 + (index - 73);
							break;
						case 76:
						case 77:
							fallbackId = 20 + (index - 76);
							break;
						case 78:
							fallbackId = 22;
							break;
						case 79:
						case 80:
						case 81:
							fallbackId = 45 + (index - 79);
							break;
						}
						// The fallback's code is parsed, but the result is still stored under the
						// original index.
						owner.GetLocale().GetBuiltInFormat(ref code, fallbackId);
					}
					TextCursor cursor = new TextCursor(owner.GetLocale(), code);
					// The new format keeps the requested id. invariant false makes ReadToken use
					// the locale's decimal separator and group separators.
					NumberFormat parsed = new NumberFormat(this, index);
					parsed.Parse(owner, ref cursor, ref owner.addressBuffer, false);
					if (format != null)
					{
						// A loaded format that differs is kept by moving it to max(count, 164) and
						// renumbering it. Example: with count 170, it moves to id 170 and count
						// becomes 171. The built-in parse then takes the original slot and is what
						// gets returned.
						if (!format.ContentEquals(parsed))
						{
							int newId = Math.Max(count, 164);
							EnsureCapacity(newId + 1);
							formats[newId] = format;
							format.SetFormatId(newId);
							count = newId + 1;
							formats[index] = format = parsed;
						}
					}
					else
					{
						// Empty slot: the parse is stored, and count grows when the id lies at or
						// beyond it.
						formats[index] = format = parsed;
						if (index >= count)
						{
							count = index + 1;
						}
					}
					// From now on this slot skips the locale lookup until EnsureBuiltInsResolved
					// or a later GetItem finds an unresolved format here again.
					format.builtInResolved = true;
				}
			}
			else
			{
				// Custom ids get no resolution, so an empty slot yields null.
				format = formats[index];
			}
			return format;
		}

		/// <summary>
		/// Returns the stored format when one exists. Otherwise an id of 164 or more falls back to
		/// id 0, and a lower id is resolved through GetItem. Example: an empty slot 200 yields
		/// GetItem(0).
		/// </summary>
		internal NumberFormat GetOrDefault(int index)
		{
			if (index < formats.Length)
			{
				NumberFormat format = formats[index];
				if (format != null)
				{
					return format;
				}
			}
			if (index >= 164)
			{
				index = 0;
			}
			return GetItem(index);
		}

		/// <summary>
		/// Starts with 180 slots, which already covers every built-in id below 164 without growing.
		/// </summary>
		internal NumberFormatCollection(꼖 owner)
		{
			this.owner = owner;
			formats = new NumberFormat[180];
		}

		/// <summary>
		/// Closes holes in the custom range by sliding each later format down to the next free id
		/// and renumbering it. It first clears the slot at count, then looks for the first null at
		/// or above 164. From there, every non-null entry moves to target, which then advances.
		/// Example: 164, null, 166, 167 become 164, 165, 166, and count drops from 168 to 167. With
		/// no hole, nothing moves.
		/// </summary>
		internal void Compact()
		{
			// TryGetRaw keeps this read valid when count equals the array length.
			if (TryGetRaw(count) != null)
			{
				formats[count] = null;
			}
			for (int i = 164; i < count; i++)
			{
				if (formats[i] == null)
				{
					int target = i;
					while (++i < count)
					{
						NumberFormat format = formats[i];
						if (format != null)
						{
							formats[i] = null;
							format.formatId = (ushort)target;
							formats[target++] = format;
						}
					}
					count = target;
					break;
				}
			}
		}

		/// <summary>
		/// Reads a 16-bit id from the record and resolves it like GetOrDefault. Unlike
		/// GetOrDefault, the stored-slot test is against count rather than the array length.
		/// </summary>
		internal NumberFormat GetFromRecord(BiffRecordStream record)
		{
			ushort id = ((BiffStreamBase)record).ReadUInt16();
			if (id < GetCount())
			{
				NumberFormat format = formats[(uint)id];
				if (format != null)
				{
					return format;
				}
			}
			if (id >= 164)
			{
				id = 0;
			}
			return GetItem(id);
		}

		[SpecialName]
		internal int GetCount()
		{
			return count;
		}

		[SpecialName]
		internal NumberFormat GetGeneral()
		{
			return GetItem(0);
		}

		/// <summary>
		/// Raw slot read: no built-in resolution, and no bounds check beyond the array's own.
		/// </summary>
		internal NumberFormat GetRaw(int index)
		{
			return formats[index];
		}

		/// <summary>
		/// Returns null for a built-in id that the locale does not define. Custom ids always go to
		/// GetItem, which still returns null for an empty slot.
		/// </summary>
		internal NumberFormat GetIfDefined(int index)
		{
			NumberFormat result = null;
			if (index >= 164 || owner.GetLocale().IsBuiltInFormat(index))
			{
				result = GetItem(index);
			}
			return result;
		}

		internal NumberFormat TryGetRaw(int index)
		{
			if (index >= formats.Length)
			{
				return null;
			}
			return formats[index];
		}

		/// <summary>
		/// Test-parses code into a throwaway format, with invariant false so locale separators
		/// apply. Nothing is added to the table, but owner.formulaBuffer is overwritten.
		/// </summary>
		internal bool IsValidFormat(string code)
		{
			NumberFormat format = new NumberFormat();
			owner.formulaBuffer.SetText(code);
			TextCursor cursor = new TextCursor(owner.GetLocale(), owner.formulaBuffer);
			return format.Parse(owner, ref cursor, ref owner.addressBuffer, false);
		}

		/// <summary>
		/// Parses code into the next free custom slot and returns that format, or an existing
		/// stored format with equal content. The slot is max(count, 164), and an object already
		/// sitting there is reused. After a successful parse, count is raised to include the slot
		/// and ids 0 to count - 1 are scanned. GetItem resolves built-ins along the way. On a parse
		/// failure, null is returned and count is unchanged.
		/// </summary>
		internal NumberFormat AddFormat(EscapedNameBuffer code, bool invariant)
		{
			int slot = Math.Max(count, 164);
			EnsureCapacity(slot + 1);
			NumberFormat format = formats[slot];
			if (format == null)
			{
				formats[slot] = format = new NumberFormat(this, slot);
			}
			TextCursor cursor = new TextCursor(owner.GetLocale(), code);
			if (!format.Parse(owner, ref cursor, ref owner.addressBuffer, invariant))
			{
				return null;
			}
			// previousCount lets a duplicate hit restore count. Example: count 170, slot 170,
			// duplicate at id 10 gives count max(170, 11) = 170, and slot 170 is cleared again.
			int previousCount = count;
			count = slot + 1;
			for (int i = 0; i < count; i++)
			{
				NumberFormat existing = GetItem(i);
				// Skips empty ids, objects that GetItem returned without storing them in the slot,
				// and the new format itself.
				if (existing == null || (object)existing != (object)TryGetRaw(i) || (object)existing == (object)format || !existing.ContentEquals(format))
				{
					continue;
				}
				// count still equals slot + 1 unless GetItem grew the table during the scan by
				// moving a loaded built-in out of its slot.
				if (count == slot + 1)
				{
					count = Math.Max(previousCount, i + 1);
					formats[slot] = null;
					return existing;
				}
				// Entries that GetItem appended after the slot shift down one id each. The unused
				// new object ends at the index just past the reduced count, which Compact and the
				// save methods clear.
				while (slot + 1 < count)
				{
					NumberFormat next = formats[slot + 1];
					next.SetFormatId(slot);
					formats[slot] = next;
					slot++;
				}
				format.SetFormatId(slot);
				formats[slot] = format;
				count--;
				return existing;
			}
			return format;
		}

		/// <summary>
		/// Returns a stored format whose content equals format, adding a copy at the next free id
		/// when none matches. A result cached on format by SetInterned is returned first. The limit
		/// starts at max(count, 164) and widens if GetItem grows count during the scan, so formats
		/// that resolution moved upward are compared as well.
		/// </summary>
		internal NumberFormat Intern(NumberFormat format)
		{
			if (format.GetInterned() != null)
			{
				return format.GetInterned();
			}
			int limit = Math.Max(count, 164);
			for (int i = 0; i < limit; i++)
			{
				NumberFormat existing = GetItem(i);
				if (existing != null && (object)existing == (object)TryGetRaw(i) && existing.ContentEquals(format))
				{
					format.SetInterned(existing);
					return existing;
				}
				if (count > limit)
				{
					limit = count;
				}
			}
			// The added entry gets its content through CopyFrom, which shares format's sections
			// array instead of duplicating it.
			EnsureCapacity(limit + 1);
			NumberFormat added = formats[limit];
			if (added == null)
			{
				formats[limit] = added = new NumberFormat(this, limit);
			}
			added.CopyFrom(format);
			count = limit + 1;
			// The result is only cached when the owner's IsFlagSet returns true; otherwise the
			// next call scans again.
			format.SetInterned(added);
			return added;
		}

		/// <summary>
		/// Reads a numFmts element. A count attribute pre-sizes the array to 164 + count, and a
		/// negative count or one that would pass 4096 ids goes to ThrowCorrupt. Each numFmt child
		/// is then loaded in document order.
		/// </summary>
		internal void LoadNumFmts(StyleElementReader reader)
		{
			NumFmtLoader loader = new NumFmtLoader();
			loader.reader = reader;
			loader.collection = this;
			if (loader.reader.TryGetIntAttribute("count", out var declaredCount))
			{
				EnsureCapacity(164 + declaredCount);
			}
			if (declaredCount < 0 || 164 + declaredCount > 4096)
			{
				loader.reader.ThrowCorrupt();
			}
			loader.reader.ReadChildren(loader.ReadElement);
		}

		/// <summary>
		/// Resolves every loaded built-in slot that has not yet been compared with the locale. A
		/// differing loaded format therefore moves into the custom range before the save loops walk
		/// ids 164 to count.
		/// </summary>
		private void EnsureBuiltInsResolved()
		{
			int limit = Math.Min(formats.Length, 164);
			for (int i = 0; i < limit; i++)
			{
				NumberFormat format = formats[i];
				if (format != null && !format.builtInResolved)
				{
					GetItem(i);
				}
			}
		}

		/// <summary>
		/// Writes only the custom formats, renumbering them densely from 164 in array order as they
		/// are written. The first loop counts non-null entries so that the count attribute matches
		/// the number of elements. Example: ids 164, 166 and 170 are written as 164, 165 and 166,
		/// and count becomes 167.
		/// </summary>
		internal void WriteXml(XmlPartWriter writer)
		{
			writer.WriteStartElement("numFmts");
			int next = 164;
			int written = 0;
			EnsureBuiltInsResolved();
			for (int i = 164; i < count; i++)
			{
				if (formats[i] != null)
				{
					written++;
				}
			}
			writer.WriteIntAttribute("count", written);
			for (int j = 164; j < count; j++)
			{
				NumberFormat format = formats[j];
				if (format != null)
				{
					format.SetFormatId(next);
					formats[next++] = format;
					format.WriteXml(writer);
				}
			}
			// Clears the stray slot at count, then every slot the renumbering vacated. Example:
			// count 171 and next 167 clear 171, then 170 down to 167.
			if (count < formats.Length)
			{
				formats[count] = null;
			}
			while (count > next)
			{
				formats[--count] = null;
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Parses one numFmt into the slot named by numFmtId, with invariant true so '.' and ','
		/// are read whatever the locale. An id outside 0 to 4095, or one that is already filled,
		/// goes to ThrowCorrupt. A code that fails to parse leaves the slot null but still raises
		/// count.
		/// </summary>
		internal void LoadNumFmt(StyleElementReader reader)
		{
			NumFmtAttributes attributes = new NumFmtAttributes();
			attributes.reader = reader;
			attributes.formatCode = "";
			attributes.formatId = -1;
			attributes.reader.ForEachAttribute(attributes.ReadAttribute);
			if (attributes.formatId < 0 || attributes.formatId >= 4096)
			{
				attributes.reader.ThrowCorrupt();
			}
			EnsureCapacity(attributes.formatId + 1);
			if (formats[attributes.formatId] != null)
			{
				attributes.reader.ThrowCorrupt();
			}
			NumberFormat format = new NumberFormat(this, attributes.formatId);
			owner.formulaBuffer.SetText(attributes.formatCode);
			TextCursor cursor = new TextCursor(owner.GetLocale(), owner.formulaBuffer);
			if (!format.Parse(owner, ref cursor, ref owner.addressBuffer, true))
			{
				format = null;
			}
			formats[attributes.formatId] = format;
			if (attributes.formatId + 1 > count)
			{
				count = attributes.formatId + 1;
			}
		}

		/// <summary>
		/// Reads a format record: a 16-bit id, a 16-bit character count, an option byte, then the
		/// string into record.TextBuilder. An id of 4096 or more makes EnsureCapacity throw. A
		/// filled slot is reported through OnCorruptData and then overwritten. A code that fails to
		/// parse returns null and leaves the slot as it was.
		/// </summary>
		internal NumberFormat ReadFormatRecord(BiffRecordStream record)
		{
			int id = ((BiffStreamBase)record).ReadUInt16();
			int length = ((BiffStreamBase)record).ReadUInt16();
			int options = ((BiffStreamBase)record).ReadByte();
			record.ReadStringChars(length, options, ref record.TextBuilder);
			EnsureCapacity(id + 1);
			if (formats[id] != null)
			{
				record.OnCorruptData();
			}
			NumberFormat format = new NumberFormat(this, id);
			TextCursor cursor = new TextCursor(owner.GetLocale(), record.TextBuilder);
			if (!format.Parse(owner, ref cursor, ref owner.addressBuffer, true))
			{
				return null;
			}
			formats[id] = format;
			if (id + 1 > count)
			{
				count = id + 1;
			}
			return format;
		}

		/// <summary>
		/// Writes eight built-in formats in a fixed order (5 to 8, then 42, 41, 44, 43), resolving
		/// them through GetItem first. Every custom format is then written, renumbered densely from
		/// 164 in the same way as WriteXml.
		/// </summary>
		internal void WriteRecords(BiffRecordStream record)
		{
			try
			{
				EnsureBuiltInsResolved();
				GetItem(5).WriteRecord(record);
				GetItem(6).WriteRecord(record);
				GetItem(7).WriteRecord(record);
				GetItem(8).WriteRecord(record);
				GetItem(42).WriteRecord(record);
				GetItem(41).WriteRecord(record);
				GetItem(44).WriteRecord(record);
				GetItem(43).WriteRecord(record);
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
					format.SetFormatId(next);
					formats[next++] = format;
					format.WriteRecord(record);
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
		/// Grows by half or to required, whichever is larger. Example: length 180 and required 200
		/// give 270. Any request above 4096 throws, even when the array is already large enough.
		/// </summary>
		private void EnsureCapacity(int required)
		{
			if (required > 4096)
			{
				throw new InvalidOperationException("Too many formats");
			}
			if (required > formats.Length)
			{
				NumberFormat[] destinationArray = new NumberFormat[Math.Max(formats.Length * 3 / 2, required)];
				Array.Copy(formats, destinationArray, formats.Length);
				formats = destinationArray;
			}
		}
	}

	/// <summary>
	/// Result of formatting one value. text receives the rendered characters, digits is scratch
	/// space for the digit string being laid out, and the fill and padding lists record positions
	/// in text for later width changes. locale holds the BigDecimal that AppendGeneral renders.
	/// </summary>
	internal struct FormatOutput
	{
		internal const int MaxSections = 11;

		internal BigDecimal<ulong> locale;

		private SpreadsheetGear.Color color;

		private bool hasColor;

		/// <summary>
		/// Digit budget and start position of General output in text. ReduceGeneralDigits uses both
		/// to redo that output with fewer digits. Both are stored as bytes, so values above 255
		/// wrap.
		/// </summary>
		private byte generalDigits;

		private byte generalStart;

		private int fillCount;

		/// <summary>
		/// fillChars and fillPositions are parallel arrays whose length is at least fillCount.
		/// </summary>
		private char[] fillChars;

		private int[] fillPositions;

		private int paddingCount;

		private int[] paddingPositions;

		internal EscapedNameBuffer text;

		internal EscapedNameBuffer digits;

		/// <summary>
		/// Shared zero-length arrays used after Reset. Each add allocates first, because a count of
		/// 0 equals their length, so these arrays are never written.
		/// </summary>
		private static int[] EmptyPositions = new int[0];

		private static char[] EmptyChars = new char[0];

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
		internal int GetGeneralStart()
		{
			return generalStart;
		}

		[SpecialName]
		internal void SetGeneralStart(int value)
		{
			generalStart = (byte)value;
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
		internal int GetFillCount()
		{
			return fillCount;
		}

		[SpecialName]
		internal int GetPaddingCount()
		{
			return paddingCount;
		}

		[SpecialName]
		internal EscapedNameBuffer GetText()
		{
			return text;
		}

		[SpecialName]
		internal void SetText(EscapedNameBuffer value)
		{
			text = value;
		}

		/// <summary>
		/// Adds a fill at a text position, doubling capacity from a minimum of 1 when full.
		/// Example: capacity goes 0, 1, 2, 4 as fills are added.
		/// </summary>
		internal void AddFill(int position, char fillChar)
		{
			if (fillCount == fillPositions.Length)
			{
				int capacity = Math.Max(1, fillCount * 2);
				int[] positions = new int[capacity];
				char[] chars = new char[capacity];
				if (fillCount != 0)
				{
					Array.Copy(fillPositions, positions, fillCount);
					Array.Copy(fillChars, chars, fillCount);
				}
				fillPositions = positions;
				fillChars = chars;
			}
			fillPositions[fillCount] = position;
			fillChars[fillCount] = fillChar;
			fillCount++;
		}

		/// <summary>
		/// Same growth rule as AddFill, for a single position list.
		/// </summary>
		internal void AddPadding(int position)
		{
			if (paddingCount == paddingPositions.Length)
			{
				int[] positions = new int[Math.Max(1, paddingCount * 2)];
				if (paddingCount != 0)
				{
					Array.Copy(paddingPositions, positions, paddingCount);
				}
				paddingPositions = positions;
			}
			paddingPositions[paddingCount] = position;
			paddingCount++;
		}

		/// <summary>
		/// Copies text and the fill and padding lists. Color, the general-digit fields and digits
		/// are not copied. Reset repoints text at SharedScratch before other's text is set into it.
		/// </summary>
		internal void CopyFrom(ref FormatOutput other)
		{
			Reset();
			text.SetText(ref other.text);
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
		/// Compares text, color (only when hasColor is set) and the fill and padding entries up to
		/// their counts. The general-digit fields and digits are ignored.
		/// </summary>
		internal bool ContentEquals(ref FormatOutput other)
		{
			if (text.TextEquals(ref other.text) && hasColor == other.hasColor && (!hasColor || color.Equals(other.GetColor())) && fillCount == other.fillCount && paddingCount == other.paddingCount && Utilities.AreEqual(fillChars, other.fillChars, fillCount) && Utilities.AreEqual(fillPositions, other.fillPositions, fillCount))
			{
				return Utilities.AreEqual(paddingPositions, other.paddingPositions, paddingCount);
			}
			return false;
		}

		internal char GetFillChar(int index)
		{
			return fillChars[index];
		}

		internal int GetFillPosition(int index)
		{
			return fillPositions[index];
		}

		internal int GetPaddingPosition(int index)
		{
			return paddingPositions[index];
		}

		/// <summary>
		/// Repoints text and digits at SharedScratch and drops the fill and padding lists. Color
		/// and the general-digit fields keep their values.
		/// </summary>
		internal void Reset()
		{
			text = EscapedNameBuffer.SharedScratch;
			digits = EscapedNameBuffer.SharedScratch;
			fillPositions = (paddingPositions = EmptyPositions);
			fillChars = EmptyChars;
			fillCount = (paddingCount = 0);
		}

		/// <summary>
		/// Inserts width copies of the current fill's character at its position, then shifts that
		/// fill, all later fills, and padding at or after the position right by width. width is cut
		/// so text stays within 65535 chars; example: length 65530 and width 10 give width 5.
		/// fillIndex then advances and wraps to 0, so repeated calls spread extra width across
		/// fills in turn.
		/// </summary>
		internal void ExpandFill(ref int fillIndex, int width)
		{
			int current = fillIndex;
			int position = fillPositions[current];
			int length = text.CharCount();
			if (length + width > 65535)
			{
				width = 65535 - length;
			}
			text.Insert(position, fillChars[current], width);
			for (int i = current; i < fillCount; i++)
			{
				fillPositions[i] += width;
			}
			for (int j = 0; j < paddingCount; j++)
			{
				if (paddingPositions[j] >= position)
				{
					paddingPositions[j] += width;
				}
			}
			if (++current == fillCount)
			{
				current = 0;
			}
			fillIndex = current;
		}

		/// <summary>
		/// Reverses one ExpandFill step. fillIndex steps back (from 0 it wraps to the last fill),
		/// the character just before that fill's position is removed, and positions at or after it
		/// move left by one.
		/// </summary>
		internal void ShrinkFill(ref int fillIndex)
		{
			if (fillIndex-- == 0)
			{
				fillIndex = fillCount - 1;
			}
			int position = fillPositions[fillIndex] - 1;
			text.RemoveAt(position);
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
		/// Fills are always tracked. Padding is either tracked or omitted according to omitPadding,
		/// and Date1904 follows the worksheet's ckd.Date1904.
		/// </summary>
		private FormatContext GetContext(Worksheet worksheet, bool omitPadding)
		{
			FormatContext context = FormatContext.TrackFill;
			if (omitPadding)
			{
				context |= FormatContext.OmitPadding;
			}
			else
			{
				context |= FormatContext.TrackPadding;
			}
			if (worksheet.ckd.Date1904)
			{
				context |= FormatContext.Date1904;
			}
			return context;
		}

		/// <summary>
		/// Formats the value at a cell into this struct. The value is copied into a slot pushed on
		/// the calc engine frame's state, and that slot is popped before returning, so the push and
		/// pop must stay paired. After formatting, only the last padding position stays tracked,
		/// and only while it is the final character of text; every other padding becomes a space.
		/// Example: paddings at 2 and 9 in a 10-char text keep 9 tracked and turn 2 into a space.
		/// </summary>
		internal bool FormatCell(Worksheet worksheet, int row, int column, bool showZeros, bool omitPadding, ref bool cellFlag)
		{
			fillCount = (paddingCount = 0);
			generalDigits = 0;
			hasColor = false;
			text.Resize(0);
			CalcEngine.CompilerState compiler = ((CellTable)worksheet).GetCalcEngine().GetFrame();
			compiler.state.PushSlot();
			FormulaCore.CalcValue value = compiler.state.ActiveSegment;
			// When TryCopyAt finds nothing, the method returns true with the text emptied above.
			bool result = true;
			if (worksheet.TryCopyAt(row, column, value, true))
			{
				FormatContext context = GetContext(worksheet, omitPadding);
				result = worksheet.GetNumberFormat(row, column, Worksheet.DisplayMode.Display, ref cellFlag).FormatValue(worksheet.ckd, value, ref this, context, 11, showZeros);
				if (paddingCount != 0)
				{
					if (paddingCount > 1)
					{
						for (int i = 0; i + 1 < paddingCount; i++)
						{
							text.SetChar(paddingPositions[i], ' ');
						}
						paddingPositions[0] = paddingPositions[paddingCount - 1];
						paddingCount = 1;
					}
					if (paddingPositions[0] != text.CharCount() - 1)
					{
						text.SetChar(paddingPositions[0], ' ');
						paddingCount = 0;
					}
				}
			}
			compiler.state.PopSlot();
			return result;
		}

		/// <summary>
		/// Turns the one remaining tracked padding into a space and stops tracking it.
		/// </summary>
		internal void ApplyPadding()
		{
			if (paddingCount != 0)
			{
				text.SetChar(paddingPositions[0], ' ');
				paddingCount = 0;
			}
		}

		/// <summary>
		/// Re-renders the General part of text with one digit fewer, keeping the text that followed
		/// it. Returns false when only one digit was allowed, or when the re-render leaves
		/// generalDigits at 0.
		/// </summary>
		internal bool ReduceGeneralDigits(Worksheet worksheet, bool unused)
		{
			if (GetGeneralDigits() > 1)
			{
				// end and trailing are measured before text is cut back to generalStart.
				int end = GetGeneralStart() + GetGeneralDigits();
				int trailing = text.CharCount() - end;
				generalDigits--;
				text.Resize(GetGeneralStart());
				text.AppendGeneralNumber(worksheet.cjn(), ref this);
				if (GetGeneralDigits() != 0)
				{
					if (trailing > 0)
					{
						text.AppendText(text.GetCharArray(), end + 1, trailing);
					}
					return true;
				}
			}
			return false;
		}

		internal void AppendGeneral(BigDecimal<ulong> value, int maxDigits, ref EscapedNameBuffer output, WorkbookCulture culture)
		{
			locale = value;
			AppendGeneral(maxDigits, ref output, culture);
		}

		/// <summary>
		/// Records where the General output begins and its digit budget. Zero takes its own branch
		/// with a budget of 1. Other values get SetSign(true) before rendering, so FormatValue
		/// handles a negative sign before calling this.
		/// </summary>
		internal void AppendGeneral(int maxDigits, ref EscapedNameBuffer output, WorkbookCulture culture)
		{
			SetGeneralStart(output.CharCount());
			SetGeneralDigits(maxDigits);
			if (locale.IsZero())
			{
				SetGeneralDigits(1);
				output.삾('0');
			}
			else
			{
				locale.SetSign(true);
				output.AppendGeneralNumber(culture, ref this);
			}
		}
	}

	/// <summary>
	/// One semicolon-separated part of a format: classification flags, placeholder counts, an
	/// optional color and condition, and the encoded token array built by Parse.
	/// </summary>
	private struct FormatSection
	{
		/// <summary>
		/// Values start at 0xE000, so tokens can share one char buffer with literal characters and
		/// small operands. Operands follow DecimalPoint in date/time sections (fraction digits),
		/// Month1/Month2 (0 or 1), Year/BuddhistYear (0 or 1), Exponent (sign, digit count), Locale
		/// (two 16-bit halves), FractionNumerator (count, end index), Skip/Fill/Escaped (one char),
		/// Quoted (length, chars) and elapsed units (width). CurrencySymbol is followed by a Quoted
		/// run.
		/// </summary>
		internal enum FormatToken
		{
			None = 57344,
			ZeroDigit = 57345,
			HashDigit = 57346,
			QuestionDigit = 57347,
			DecimalPoint = 57348,
			FractionSlash = 57349,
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
			DayNameAlt = 57360,
			DayAbbrev = 57361,
			DayAbbrevAlt = 57362,
			Day2 = 57363,
			Day1 = 57364,
			Year = 57365,
			BuddhistYear = 57366,
			Hour2 = 57367,
			Hour1 = 57368,
			Second2 = 57369,
			Second1 = 57370,
			AmPm = 57371,
			AOrP = 57372,
			Skip = 57373,
			Fill = 57374,
			TextPlaceholder = 57375,
			Escaped = 57376,
			Quoted = 57377,
			ElapsedHours = 57378,
			ElapsedMinutes = 57379,
			ElapsedSeconds = 57380,
			FractionNumerator = 57381,
			FixedDenominator = 57382,
			CurrencySymbol = 57383,
			Locale = 57384,
			EraYear = 57385
		}

		/// <summary>
		/// Names for the kinds of entries in CellFormatStates: negatives are results and positives
		/// are next states.
		/// </summary>
		private enum TokenCode
		{
			Invalid = -11,
			General = -10,
			Date9 = -9,
			Date8 = -8,
			Date7 = -7,
			Date6 = -6,
			Date5 = -5,
			Date4 = -4,
			Date3 = -3,
			Date2 = -2,
			Date1 = -1,
			Continue = 0,
			State1 = 1,
			State2 = 2,
			State3 = 3,
			State4 = 4,
			State5 = 5,
			State6 = 6,
			State7 = 7,
			State8 = 8
		}

		/// <summary>
		/// 0 means no color. Values 1 to 8 are the named colors, and [ColorN] is stored as N + 8.
		/// </summary>
		private FormatColor2 color;

		/// <summary>
		/// Records which time units appeared and whether a bracketed elapsed unit was read.
		/// FormatNumber uses it to choose between splitting calendar fields and counting elapsed
		/// units.
		/// </summary>
		private ElapsedFlags elapsedFlags;

		private SectionFlags flags;

		/// <summary>
		/// Placeholders before the point. In a fraction, the numerator's placeholders are
		/// subtracted back out, so only the whole-number placeholders remain.
		/// </summary>
		private byte integerDigits;

		/// <summary>
		/// Placeholders after the point, or, in a fraction, denominator placeholders; fraction
		/// numerators are counted in neither field.
		/// </summary>
		private byte decimalDigits;

		private bool hasDecimalPoint;

		/// <summary>
		/// Set when the section contains a literal digit that is not a fixed denominator.
		/// </summary>
		private bool hasLiteralDigits;

		private bool hasQuestionDigits;

		/// <summary>
		/// In number sections, the count of trailing group separators, each dividing by 1000. In
		/// date/time sections, the count of fractional-second digits, from 0 to 3.
		/// </summary>
		private byte scale;

		/// <summary>
		/// True when the numerator's first placeholder is '0'.
		/// </summary>
		private bool leadingZeroDigit;

		private bool useThousands;

		private double conditionValue;

		private FormulaCore.FormulaTokens.FormulaTokenCode conditionOperator;

		/// <summary>
		/// Literal denominator, up to 99999, from a code such as '# ?/16'; 0 means the denominator
		/// is computed.
		/// </summary>
		private int fixedDenominator;

		private FormatToken[] tokens;

		private static string[] ColorNames = new string[] { null, "BLACK", "BLUE", "CYAN", "GREEN", "MAGENTA", "RED", "WHITE", "YELLOW", "COLOR" };

		/// <summary>
		/// Transition table for AppendDateCellCode, with one row per token (row = token - None) and
		/// one column per state 1 to 8. Positive entries move to that state and 0 keeps the state.
		/// -10 and -11 end with the general or invalid result, and any other negative ends with the
		/// D result and its magnitude.
		/// </summary>
		private static int[][] CellFormatStates = new int[][]
		{
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[8],
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[] { 6, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { 6, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, 8, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, 8, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, -7, -6 },
			new int[] { -10, -10, -2, -10, -5, -10, -7, -6 },
			new int[8],
			new int[8],
			new int[8],
			new int[8],
			new int[8],
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[8],
			new int[] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, 7, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, 7, -9, -8 }
		};

		private static bool IsDigitToken(FormatToken token)
		{
			if (token != FormatToken.QuestionDigit && token != FormatToken.ZeroDigit)
			{
				return token == FormatToken.HashDigit;
			}
			return true;
		}

		/// <summary>
		/// The TryMark methods classify the section as tokens arrive. Each succeeds only while the
		/// section is unclassified or already of a compatible kind, and Parse fails the section
		/// when one returns false. Example: '%' after digits keeps Number and adds Percent, but '%'
		/// in a date section fails.
		/// </summary>
		private bool TryMarkCurrency()
		{
			if ((ushort)flags == 0 || IsNumber())
			{
				flags |= SectionFlags.Number | SectionFlags.Currency;
				return true;
			}
			return false;
		}

		private bool TryMarkDate()
		{
			if ((ushort)flags == 0 || IsDateOrTime())
			{
				flags |= SectionFlags.Date;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Requires a non-scientific number with at least one integer placeholder and no decimal
		/// placeholders yet, so '0.0/0' and '0E+0/0' are both rejected.
		/// </summary>
		private bool TryMarkFraction()
		{
			if ((flags & (SectionFlags.Number | SectionFlags.Scientific)) == SectionFlags.Number && integerDigits != 0 && decimalDigits == 0)
			{
				flags |= SectionFlags.Fraction;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces empty flags with Number; otherwise it succeeds only for sections already marked
		/// Number.
		/// </summary>
		private bool TryMarkNumber()
		{
			if ((ushort)flags == 0)
			{
				flags = SectionFlags.Number;
				return true;
			}
			return IsNumber();
		}

		private bool TryMarkPercent()
		{
			if ((ushort)flags == 0 || IsNumber())
			{
				flags |= SectionFlags.Number | SectionFlags.Percent;
				return true;
			}
			return false;
		}

		private bool TryMarkScientific()
		{
			// Needs a number section that is not a fraction, so an E with no digit placeholder
			// before it fails.
			if ((flags & (SectionFlags.Number | SectionFlags.Fraction)) == SectionFlags.Number)
			{
				flags |= SectionFlags.Scientific;
				return true;
			}
			return false;
		}

		private bool TryMarkTime()
		{
			if ((ushort)flags == 0 || IsDateOrTime())
			{
				flags |= SectionFlags.Time;
				return true;
			}
			return false;
		}

		[SpecialName]
		internal bool IsNonNumeric()
		{
			if (flags != SectionFlags.Text && flags != SectionFlags.General)
			{
				return flags == SectionFlags.None;
			}
			return true;
		}

		[SpecialName]
		internal bool HasCondition()
		{
			return (int)conditionOperator != 0;
		}

		[SpecialName]
		internal bool IsDate()
		{
			return (flags & SectionFlags.Date) != 0;
		}

		[SpecialName]
		internal bool IsDateOrTime()
		{
			return (flags & (SectionFlags.Date | SectionFlags.Time)) != 0;
		}

		[SpecialName]
		internal bool IsGeneralOnly()
		{
			return tokens.Length == 1 && tokens[0] == FormatToken.General;
		}

		[SpecialName]
		internal bool IsGeneral()
		{
			return flags == SectionFlags.General;
		}

		[SpecialName]
		internal bool IsFraction()
		{
			return (flags & SectionFlags.Fraction) != 0;
		}

		[SpecialName]
		internal bool IsEmpty()
		{
			return flags == SectionFlags.None;
		}

		[SpecialName]
		internal bool IsNumber()
		{
			return (flags & SectionFlags.Number) != 0;
		}

		[SpecialName]
		internal bool IsPercent()
		{
			return (flags & SectionFlags.Percent) != 0;
		}

		[SpecialName]
		internal bool IsScientific()
		{
			return (flags & SectionFlags.Scientific) != 0;
		}

		[SpecialName]
		internal bool IsText()
		{
			return flags == SectionFlags.Text;
		}

		[SpecialName]
		internal bool IsTime()
		{
			return (flags & SectionFlags.Time) != 0;
		}

		/// <summary>
		/// True for a conditional section that is numeric or still empty. NumberFormat.Parse uses
		/// this to decide whether to append an implicit General section.
		/// </summary>
		[SpecialName]
		internal bool IsNumericCondition()
		{
			if (HasCondition())
			{
				if (!IsNumber())
				{
					return flags == SectionFlags.None;
				}
				return true;
			}
			return false;
		}

		[SpecialName]
		internal int GetDecimalDigits()
		{
			return decimalDigits;
		}

		[SpecialName]
		internal SectionFlags GetFlags()
		{
			return flags;
		}

		/// <summary>
		/// Classifies a date/time section into a short cell code by running its tokens through
		/// CellFormatStates from state 1. Operand slots are skipped exactly as FormatNumber
		/// consumes them. A token not listed in any case ends the walk with false. After the last
		/// token, the None row decides the result for the state reached.
		/// </summary>
		internal bool AppendDateCellCode(ref EscapedNameBuffer output)
		{
			output.Clear();
			if (tokens.Length == 0)
			{
				return false;
			}
			int state = 1;
			int next = 0;
			int index = 0;
			while (index < tokens.Length)
			{
				FormatToken token = tokens[index++];
				switch (token)
				{
				case FormatToken.DecimalPoint:
					if (IsDateOrTime())
					{
						index++;
					}
					break;
				case FormatToken.FractionNumerator:
					index++;
					index = (int)tokens[index++];
					break;
				case FormatToken.Exponent:
				case FormatToken.Locale:
					index += 2;
					break;
				case FormatToken.Month2:
				case FormatToken.Month1:
					if ((int)tokens[index++] == 1)
					{
						// A month token whose operand is 1 (minutes) gets its own row. Month2
						// becomes EraYear + 1 (row 42) and Month1 becomes EraYear + 2 (row 43),
						// the table's last two rows.
						token = (FormatToken)((int)FormatToken.EraYear + 1 + (token - FormatToken.Month2));
					}
					break;
				case FormatToken.Year:
				case FormatToken.BuddhistYear:
				case FormatToken.Skip:
				case FormatToken.Fill:
				case FormatToken.Escaped:
				case FormatToken.ElapsedHours:
				case FormatToken.ElapsedMinutes:
				case FormatToken.ElapsedSeconds:
					index++;
					break;
				case FormatToken.Quoted:
				{
					int length = (int)tokens[index++];
					index += length;
					break;
				}
				default:
					return false;
				case FormatToken.ZeroDigit:
				case FormatToken.HashDigit:
				case FormatToken.QuestionDigit:
				case FormatToken.FractionSlash:
				case FormatToken.Percent:
				case FormatToken.General:
				case FormatToken.Era:
				case FormatToken.MonthLetter:
				case FormatToken.MonthName:
				case FormatToken.MonthAbbrev:
				case FormatToken.DayName:
				case FormatToken.DayNameAlt:
				case FormatToken.DayAbbrev:
				case FormatToken.DayAbbrevAlt:
				case FormatToken.Day2:
				case FormatToken.Day1:
				case FormatToken.Hour2:
				case FormatToken.Hour1:
				case FormatToken.Second2:
				case FormatToken.Second1:
				case FormatToken.AmPm:
				case FormatToken.AOrP:
				case FormatToken.FixedDenominator:
				case FormatToken.CurrencySymbol:
				case FormatToken.EraYear:
					break;
				}
				// Example: Day2 has offset 19; in state 1 the first column of row 19 holds 2, so
				// the state becomes 2.
				next = CellFormatStates[(int)token - (int)FormatToken.None][state - 1];
				if (next < 0)
				{
					if (next == -10)
					{
						output.삾('G');
						return true;
					}
					if (next == -11)
					{
						return false;
					}
					// Any other negative takes this branch with magnitude -next; example: -5
					// passes 5 to AppendInteger.
					output.삾('D');
					output.AppendInteger(-next);
					return true;
				}
				if (next > 0)
				{
					state = next;
				}
			}
			// Row 0, the None row, gives the result for the final state. A non-negative entry
			// there is no result, so false is returned.
			next = CellFormatStates[0][state - 1];
			if (next >= 0)
			{
				return false;
			}
			if (next == -10)
			{
				output.삾('G');
				return true;
			}
			if (next != -11)
			{
				output.삾('D');
				output.AppendInteger(-next);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Picks one category by priority: currency, percent, scientific, thousands grouping, then
		/// fixed. decimalDigits follows, capped at 15. Example: '#,##0.00' takes the ',' branch
		/// with 2.
		/// </summary>
		internal void AppendNumberCellCode(ref EscapedNameBuffer output)
		{
			if ((GetFlags() & SectionFlags.Currency) != 0)
			{
				output.삾('C');
			}
			else if (IsPercent())
			{
				output.삾('P');
			}
			else if (IsScientific())
			{
				output.삾('S');
			}
			else if (IsNumber() && useThousands)
			{
				output.삾(',');
			}
			else
			{
				output.삾('F');
			}
			int digits = ((decimalDigits <= 15) ? ((decimalDigits >= 0) ? decimalDigits : ((byte)0)) : ((byte)15));
			output.AppendInteger(digits);
		}

		/// <summary>
		/// Walks the tokens, skipping operands as AppendDateCellCode does, and reports true at the
		/// first escaped '('. A parenthesis inside quotes is skipped with the Quoted run, and an
		/// unlisted token such as TextPlaceholder ends the walk with false.
		/// </summary>
		internal bool HasParentheses()
		{
			if (tokens.Length == 0)
			{
				return false;
			}
			int index = 0;
			while (index < tokens.Length)
			{
				FormatToken token = tokens[index++];
				switch (token)
				{
				case FormatToken.DecimalPoint:
					if (IsDateOrTime())
					{
						index++;
					}
					break;
				case FormatToken.FractionNumerator:
					index++;
					index = (int)tokens[index++];
					break;
				case FormatToken.Exponent:
					index++;
					index++;
					break;
				case FormatToken.Locale:
					index += 2;
					break;
				case FormatToken.Month2:
				case FormatToken.Month1:
					index++;
					break;
				case FormatToken.Year:
				case FormatToken.BuddhistYear:
					index++;
					break;
				case FormatToken.Skip:
					index++;
					break;
				case FormatToken.Fill:
					index++;
					break;
				case FormatToken.Escaped:
					if ((int)tokens[index++] == '(')
					{
						return true;
					}
					break;
				case FormatToken.Quoted:
				{
					int length = (int)tokens[index++];
					index += length;
					break;
				}
				case FormatToken.ElapsedHours:
				case FormatToken.ElapsedMinutes:
				case FormatToken.ElapsedSeconds:
					index++;
					break;
				default:
					return false;
				case FormatToken.ZeroDigit:
				case FormatToken.HashDigit:
				case FormatToken.QuestionDigit:
				case FormatToken.FractionSlash:
				case FormatToken.Percent:
				case FormatToken.General:
				case FormatToken.Era:
				case FormatToken.MonthLetter:
				case FormatToken.MonthName:
				case FormatToken.MonthAbbrev:
				case FormatToken.DayName:
				case FormatToken.DayNameAlt:
				case FormatToken.DayAbbrev:
				case FormatToken.DayAbbrevAlt:
				case FormatToken.Day2:
				case FormatToken.Day1:
				case FormatToken.Hour2:
				case FormatToken.Hour1:
				case FormatToken.Second2:
				case FormatToken.Second1:
				case FormatToken.AmPm:
				case FormatToken.AOrP:
				case FormatToken.FixedDenominator:
				case FormatToken.CurrencySymbol:
				case FormatToken.EraYear:
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Classifies the character at the cursor, upper-cased through the culture, into one token.
		/// It returns false at '\0' or ';' and for 'N'. M, D, H and S runs are consumed here along
		/// with their lengths, and other single-character tokens advance once at the bottom.
		/// Literals come back as None without advancing, so that Parse can handle them.
		/// </summary>
		internal bool ReadToken(WorkbookCulture culture, ref TextCursor cursor, out FormatToken token, bool invariant)
		{
			char c = cursor.Current;
			char upper = culture.ToUpper(c);
			int count;
			switch (upper)
			{
			case '\0':
			case ';':
				token = FormatToken.None;
				return false;
			case '0':
				token = FormatToken.ZeroDigit;
				break;
			case '?':
				token = FormatToken.QuestionDigit;
				break;
			case '#':
				token = FormatToken.HashDigit;
				break;
			case '/':
				token = FormatToken.FractionSlash;
				break;
			case '%':
				token = FormatToken.Percent;
				break;
			case 'E':
				// Upper-case E gives the exponent token and lower-case e gives the era year.
				if (c == upper)
				{
					token = FormatToken.Exponent;
				}
				else
				{
					token = FormatToken.EraYear;
				}
				break;
			case 'G':
				// A G that does not start GENERAL is the era token.
				if (cursor.TrySkipUpper("GENERAL"))
				{
					token = FormatToken.General;
					return true;
				}
				token = FormatToken.Era;
				break;
			case 'M':
				cursor.Advance();
				count = 1;
				while (upper == culture.ToUpper(cursor.Current))
				{
					cursor.Advance();
					count++;
				}
				// Run length picks the token: 1 and 2 are numeric month, 3 is abbreviated, 5 is a
				// single letter, and 4 or 6 and more give the full name.
				switch (count)
				{
				case 1:
					token = FormatToken.Month1;
					break;
				case 2:
					token = FormatToken.Month2;
					break;
				case 3:
					token = FormatToken.MonthAbbrev;
					break;
				default:
					token = FormatToken.MonthName;
					break;
				case 5:
					token = FormatToken.MonthLetter;
					break;
				}
				return true;
			case 'D':
				cursor.Advance();
				count = 1;
				while (upper == culture.ToUpper(cursor.Current))
				{
					cursor.Advance();
					count++;
				}
				// Four or more d's give the full day name.
				switch (count)
				{
				case 1:
					token = FormatToken.Day1;
					break;
				case 2:
					token = FormatToken.Day2;
					break;
				case 3:
					token = FormatToken.DayAbbrev;
					break;
				default:
					token = FormatToken.DayName;
					break;
				}
				return true;
			// An N makes the whole section fail, because Parse accepts false only at '\0' or ';'.
			case 'N':
				token = FormatToken.None;
				return false;
			case 'Y':
				token = FormatToken.Year;
				break;
			case 'B':
				token = FormatToken.BuddhistYear;
				break;
			case 'H':
				cursor.Advance();
				token = FormatToken.Hour1;
				count = 1;
				while (upper == culture.ToUpper(cursor.Current))
				{
					cursor.Advance();
					token = FormatToken.Hour2;
					count++;
				}
				return true;
			case 'S':
				cursor.Advance();
				token = FormatToken.Second1;
				count = 1;
				while (upper == culture.ToUpper(cursor.Current))
				{
					cursor.Advance();
					token = FormatToken.Second2;
					count++;
				}
				return true;
			// AM/PM is tried before A/P. 'aaa' gives the abbreviated alternate day name, and each
			// further a upgrades it to the full name. Any other A returns None, so Parse keeps it
			// as a literal.
			case 'A':
				if (cursor.TrySkipUpper("AM/PM"))
				{
					token = FormatToken.AmPm;
				}
				else if (cursor.TrySkipUpper("A/P"))
				{
					token = FormatToken.AOrP;
				}
				else if (cursor.TrySkipUpper("AAA"))
				{
					token = FormatToken.DayAbbrevAlt;
					while (cursor.TrySkipUpper("A"))
					{
						token = FormatToken.DayNameAlt;
					}
				}
				else
				{
					token = FormatToken.None;
				}
				return true;
			case '_':
				token = FormatToken.Skip;
				break;
			case '*':
				token = FormatToken.Fill;
				break;
			case '@':
				token = FormatToken.TextPlaceholder;
				break;
			case '\\':
				token = FormatToken.Escaped;
				break;
			case '"':
				token = FormatToken.Quoted;
				break;
			default:
				// The decimal point is '.' for invariant text and the culture's separator
				// otherwise, so the same code can parse differently under different locales.
				if (c == (invariant ? '.' : culture.DecimalSeparator()))
				{
					token = FormatToken.DecimalPoint;
					break;
				}
				token = FormatToken.None;
				return true;
			}
			cursor.Advance();
			return true;
		}

		/// <summary>
		/// Comma in invariant mode; otherwise whatever the culture reports.
		/// </summary>
		internal bool IsGroupSeparator(char c, bool invariant, WorkbookCulture culture)
		{
			if (invariant)
			{
				return c == ',';
			}
			return culture.IsGroupSeparator(c);
		}

		/// <summary>
		/// Maps no-break space (U+00A0) and narrow no-break space (U+202F) to a plain space, so
		/// group separators in cultures that use them render as ordinary spaces.
		/// </summary>
		internal char NormalizeSpace(char c)
		{
			if (c == '\u00a0' || c == '\u202f')
			{
				return ' ';
			}
			return c;
		}

		/// <summary>
		/// Compares classification, color, condition, scale, fixed denominator, grouping and the
		/// token arrays element by element. The placeholder counts and the has* fields are not
		/// compared.
		/// </summary>
		internal bool ContentEquals(ref FormatSection other)
		{
			if (tokens.Length == other.tokens.Length && GetFlags() == other.GetFlags() && elapsedFlags == other.elapsedFlags && color == other.color && useThousands == other.useThousands && conditionOperator == other.conditionOperator && conditionValue == other.conditionValue && fixedDenominator == other.fixedDenominator && scale == other.scale)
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
		/// Maps an exponent onto 1 to period. Example: period 3 and exponent 4 give 4 % 3 + 1 = 2.
		/// Exponent -1 gives remainder -1, raised to 2, so the result is 3.
		/// </summary>
		internal static int WrapExponent(int period, int exponent)
		{
			int remainder = exponent % period;
			if (remainder < 0)
			{
				remainder += period;
			}
			return remainder + 1;
		}

		/// <summary>
		/// Renders one number through this section into output.text in two phases. First, number
		/// sections build a digit string in output.digits with integerLength digits before the
		/// point, fractions split off a whole part plus numerator and denominator, and date/time
		/// sections split the value into calendar fields or elapsed units. Then the token walk
		/// consumes that state. Returns false for negative or out-of-range dates, for fraction
		/// overflow and for unknown tokens.
		/// </summary>
		internal bool FormatNumber(Workbook workbook, double value, ref FormatOutput output, FormatContext context, bool showSign, int sectionIndex, bool showZeros, int generalDigits)
		{
			꼖 workbookSet = workbook.workbookSet;
			ApplyColor(ref output, workbook);
			EscapedNameBuffer text = output.text;
			bool negative = false;
			// The sign is taken off here and written later only when showSign is true, which
			// Matches decides.
			if (value < 0.0)
			{
				value = 0.0 - value;
				negative = true;
			}
			else if (!showZeros && sectionIndex != 2 && value == 0.0)
			{
				return true;
			}
			if (tokens.Length == 0)
			{
				// A section with no tokens shows only a minus sign, and only for a negative value
				// outside section 1.
				if (negative && showSign && sectionIndex != 1)
				{
					text.삾('-');
				}
				return true;
			}
			BigDecimal<ulong> decimalValue = default(BigDecimal<ulong>);
			DateSerial dateTime = default(DateSerial);
			// remainingPlaces counts placeholders still ahead in the current part, pendingDigits
			// counts digits not yet placed, and digitPos is the next digit to read. The rightAlign
			// flags make placeholders wait until the remaining digits exactly fill the remaining
			// places; this holds before the point and is switched off after it.
			int remainingPlaces = 0;
			int pendingDigits = 0;
			int digitPos = 0;
			int integerLength = 0;
			int exponent = 0;
			bool wroteDigit = false;
			bool wroteSpace = false;
			bool passedDecimal = false;
			bool rightAlignOptional = true;
			bool rightAlignZero = true;
			double denominator = 1.0;
			bool grouping = useThousands;
			char pendingSign = '\0';
			WorkbookCulture culture = workbookSet.GetLocale();
			if (!IsDateOrTime())
			{
				output.digits.Resize(0);
				if (IsFraction())
				{
					// A percent fraction is multiplied by 100 through BigDecimal first, and a
					// result that overflows to infinity fails.
					if (IsPercent())
					{
						decimalValue = new BigDecimal<ulong>(value, true);
						decimalValue.ShiftScale(2);
						value = decimalValue.ToDouble();
						if (!(value <= double.MaxValue))
						{
							return false;
						}
					}
					double whole = Math.Floor(value);
					value -= whole;
					// The fraction part is rounded to the nearest multiple of the fixed
					// denominator. Example: 2.97 with 16 gives floor(15.52 + 0.5) = 16, which
					// equals the denominator, so the numerator becomes 0 and whole becomes 3.
					if (fixedDenominator != 0)
					{
						denominator = fixedDenominator;
						value = Math.Floor(value * denominator + 0.5);
						if (value == denominator)
						{
							value = 0.0;
							whole += 1.0;
						}
					}
					else
					{
						// The best fraction may have a denominator up to 10^d - 1, where d is the
						// denominator placeholder count capped at 7; two placeholders allow up to
						// 99.
						MathUtil.ToFraction(value, out value, out denominator, MathUtil.Pow10(Math.Min((int)decimalDigits, 7)) - 1.0);
					}
					// A denominator of 1 means an exact whole number, so it is folded into whole
					// and the numerator becomes 0.
					if (denominator == 1.0)
					{
						whole += value;
						value = 0.0;
					}
					if (integerDigits != 0)
					{
						// The whole part is produced when it is nonzero, or when the number is
						// zero and the numerator does not start with a '0' placeholder.
						if (whole != 0.0 || (value == 0.0 && !leadingZeroDigit))
						{
							output.digits.AppendWholeNumber(whole);
							integerLength = (pendingDigits = output.digits.CharCount());
						}
					}
					else
					{
						// Without integer placeholders, the whole part is folded into the
						// numerator. Example: 2.5 through '?/?' gives 1 + 2 * 2 = 5 over 2.
						value += whole * denominator;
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
				else
				{
					BigDecimal<ulong>.FromDouble(value, out decimalValue);
					if (scale != 0)
					{
						// Each trailing separator passes -3 to ShiftScale, the opposite direction
						// from the +2 used for percent, so '0,,' passes -6.
						decimalValue.ShiftScale(scale * -3);
					}
					if (IsPercent())
					{
						decimalValue.ShiftScale(2);
					}
					if (!IsGeneral())
					{
						if (decimalValue.IsPositive())
						{
							exponent = decimalValue.GetLeadingDigitExponent();
							// Scientific: the integer digit count is integerDigits, wrapped by
							// WrapExponent when non-zero, and at most 15 digits are generated.
							// Example: 12345 through '##0.0E+0' has exponent 4, gives integerPart
							// 2 and pendingDigits 3, and rounds to 123; the result shows 12.3 with
							// exponent 3.
							if (IsScientific())
							{
								int integerPart = integerDigits;
								if (integerPart != 0)
								{
									integerPart = WrapExponent(integerPart, exponent);
								}
								pendingDigits = Math.Min(integerPart + decimalDigits, 15);
								if (pendingDigits != 0)
								{
									output.digits.AppendRoundedDigits(decimalValue, culture, pendingDigits - (exponent + 1));
									// Rounding can carry into an extra digit, as 9.99 becomes
									// 10.0. That raises the exponent and may change the wrapped
									// integer count.
									if (output.digits.CharCount() > pendingDigits)
									{
										exponent++;
										if (integerDigits != 0)
										{
											integerPart = WrapExponent(integerDigits, exponent);
										}
									}
									integerLength = Math.Min(integerPart, pendingDigits);
									while (pendingDigits > integerLength && output.digits.GetChar(pendingDigits - 1) == '0')
									{
										pendingDigits--;
									}
									// The exponent shown drops by the digits placed before the
									// point. In the example, 4 becomes 4 - (2 - 1) = 3.
									exponent -= integerPart - 1;
								}
							}
							else if (exponent + decimalDigits < 15)
							{
								output.digits.AppendRoundedDigits(decimalValue, culture, (int)decimalDigits);
								if (output.digits.HasText())
								{
									integerLength = output.digits.CharCount() - decimalDigits;
									if (integerLength < 0)
									{
										output.digits.Insert(0, '0', -integerLength);
										integerLength = 0;
									}
									pendingDigits = output.digits.CharCount();
									while (pendingDigits > integerLength && output.digits.GetChar(pendingDigits - 1) == '0')
									{
										pendingDigits--;
									}
								}
								else
								{
									// Nothing survives rounding. The minus sign is dropped when
									// any integer placeholder, point or literal digit will show,
									// so -0.001 through '0.00' has no sign.
									output.digits.Clear();
									if (integerDigits != 0 || hasDecimalPoint || hasLiteralDigits)
									{
										negative = false;
									}
								}
							}
							else
							{
								// Above 15 significant digits, only 15 are generated.
								// integerLength becomes exponent + 1, and missing integer digits
								// are filled with zeros.
								output.digits.AppendRoundedDigits(decimalValue, culture, 15 - (exponent + 1));
								if (output.digits.CharCount() > 15)
								{
									exponent++;
								}
								integerLength = exponent + 1;
								if (integerLength < 0)
								{
									output.digits.Insert(0, '0', -integerLength);
									integerLength = 0;
								}
								pendingDigits = output.digits.CharCount();
								if (pendingDigits >= integerLength)
								{
									while (pendingDigits > integerLength && output.digits.GetChar(pendingDigits - 1) == '0')
									{
										pendingDigits--;
									}
								}
								else
								{
									output.digits.AppendRepeated('0', integerLength - pendingDigits);
									pendingDigits = integerLength;
								}
							}
							// Trailing zeros past the point are cut. From here on, pendingDigits
							// counts only the integer digits still to place.
							output.digits.Resize(pendingDigits);
							pendingDigits = integerLength;
						}
						// A scientific zero still needs one digit to place.
						if (pendingDigits <= 0 && IsScientific() && output.digits.CharCount() == 0 && (integerDigits | decimalDigits) != 0)
						{
							output.digits.삾('0');
							pendingDigits = (integerLength = 1);
						}
					}
				}
				remainingPlaces = integerDigits;
			}
			else
			{
				bool date1904 = (context & FormatContext.Date1904) != 0;
				if ((elapsedFlags & ElapsedFlags.Elapsed) == 0)
				{
					// Calendar mode: a negative value outside the 1904 system, or a serial that
					// DateSerial rejects, fails.
					if ((negative && !date1904) || !DateSerial.IsValid(value, date1904))
					{
						return false;
					}
					if (scale == 0)
					{
						dateTime.SplitToSecond(value, date1904);
					}
					else
					{
						// With fractional seconds, the value is rounded in seconds to scale places
						// before splitting. Example: scale 2 rounds 0.5 * 86400 = 43200 to
						// hundredths.
						value = Math.Round(value * 86400.0, (int)scale, MidpointRounding.AwayFromZero);
						dateTime.SplitToMillisecond(value / 86400.0, date1904);
					}
				}
				else
				{
					// A single bracketed unit with no fractional seconds may be negative or beyond
					// the date range. Every other elapsed form is validated like a calendar date.
					if ((elapsedFlags != (ElapsedFlags.Seconds | ElapsedFlags.Elapsed) && elapsedFlags != (ElapsedFlags.Minutes | ElapsedFlags.Elapsed) && elapsedFlags != (ElapsedFlags.Hours | ElapsedFlags.Elapsed)) || scale != 0)
					{
						if ((negative && !date1904) || !DateSerial.IsValid(value, date1904))
						{
							return false;
						}
					}
					// Elapsed mode: the value becomes whole ticks of 10^-scale seconds, then a
					// count of the largest bracketed unit. The unit's remainder is split into
					// minutes and seconds for the other tokens. Example: [h]:mm with 1.5 days
					// gives 129600 ticks, then 36 hours with no remainder.
					double ticksPerDay = 86400.0 * MathUtil.Pow10((int)scale);
					value = Math.Floor(value * ticksPerDay + 0.5);
					// Hours take priority over minutes, and seconds apply when neither is set.
					double unitsPerDay = (((elapsedFlags & ElapsedFlags.Hours) != 0) ? 24.0 : (((elapsedFlags & ElapsedFlags.Minutes) == 0) ? 86400.0 : 1440.0));
					if (ticksPerDay == unitsPerDay)
					{
						dateTime.SplitToMillisecond(0.0, date1904);
					}
					else
					{
						value *= unitsPerDay / ticksPerDay;
						dateTime.SplitToMillisecond((value - Math.Floor(value)) / unitsPerDay, date1904);
						value = Math.Floor(value);
					}
				}
			}
			if (negative & showSign)
			{
				text.삾('-');
			}
			int index = 0;
			while (index < tokens.Length)
			{
				FormatToken token = tokens[index++];
				switch (token)
				{
				case FormatToken.ZeroDigit:
				case FormatToken.HashDigit:
				case FormatToken.QuestionDigit:
					if (pendingSign != '\0')
					{
						text.삾(pendingSign);
						pendingSign = '\0';
					}
					// With grouping, digits beyond the remaining placeholders are placed one at a
					// time, with a group separator before each group of three after the first
					// digit. Example: 1234567 through '#,##0' gives 1,234,567.
					if (grouping)
					{
						while (pendingDigits > remainingPlaces)
						{
							if (wroteDigit && char.IsDigit(text.GetChar(text.CharCount() - 1)) && pendingDigits % 3 == 0)
							{
								text.삾(NormalizeSpace(culture.GroupSeparator()));
							}
							text.삾(output.digits.GetChar(digitPos++));
							wroteDigit = true;
							pendingDigits--;
						}
					}
					else if (pendingDigits > remainingPlaces)
					{
						text.AppendText(ref output.digits, digitPos, pendingDigits - remainingPlaces);
						wroteDigit = true;
						digitPos += pendingDigits - remainingPlaces;
						pendingDigits = remainingPlaces;
					}
					// A digit is placed when the remaining digits exactly fill the remaining
					// placeholders, or, once the rightAlign flag for this placeholder kind is off,
					// whenever digits remain.
					if (pendingDigits > 0 && (pendingDigits == remainingPlaces || ((token == FormatToken.ZeroDigit) ? (!rightAlignZero) : (!rightAlignOptional))))
					{
						if (grouping && pendingDigits % 3 == 0)
						{
							if (wroteDigit && char.IsDigit(text.GetChar(text.CharCount() - 1)))
							{
								text.삾(NormalizeSpace(culture.GroupSeparator()));
							}
							else if (wroteSpace && text.GetChar(text.CharCount() - 1) == ' ')
							{
								text.삾(' ');
							}
						}
						text.삾(output.digits.GetChar(digitPos++));
						wroteDigit = true;
						pendingDigits--;
					}
					else if (token == FormatToken.ZeroDigit)
					{
						if (grouping && wroteDigit && char.IsDigit(text.GetChar(text.CharCount() - 1)) && remainingPlaces % 3 == 0)
						{
							text.삾(NormalizeSpace(culture.GroupSeparator()));
						}
						text.삾('0');
						wroteDigit = true;
					}
					else if (token == FormatToken.QuestionDigit)
					{
						if (grouping && wroteSpace && text.GetChar(text.CharCount() - 1) == ' ' && remainingPlaces % 3 == 0)
						{
							text.삾(' ');
						}
						text.삾(' ');
						wroteSpace = true;
					}
					remainingPlaces--;
					break;
				case FormatToken.DecimalPoint:
					// In a date/time section the point shows fractional seconds. The operand gives
					// 0 to 3 digits, truncated from the millisecond field and zero-padded.
					// Example: 45 ms gives 04 with two digits and 045 with three.
					if (IsDateOrTime())
					{
						text.삾(culture.DecimalSeparator());
						pendingDigits = (int)tokens[index++];
						if (pendingDigits == 0)
						{
							break;
						}
						int milliseconds = dateTime.GetMillisecond();
						if (pendingDigits == 1)
						{
							text.AppendInteger(milliseconds / 100);
							break;
						}
						if (pendingDigits == 2)
						{
							if (milliseconds < 100)
							{
								text.삾('0');
							}
							text.AppendInteger(milliseconds / 10);
							break;
						}
						if (milliseconds < 100)
						{
							if (milliseconds < 10)
							{
								text.식("00");
							}
							else
							{
								text.삾('0');
							}
						}
						text.AppendInteger(milliseconds);
						break;
					}
					// The first point flushes any integer digits still pending, then switches the
					// counters to the decimal part with left alignment. Grouping stops after a
					// point.
					if (!passedDecimal)
					{
						if (pendingDigits > 0)
						{
							text.AppendText(ref output.digits, digitPos, pendingDigits);
							digitPos += pendingDigits;
						}
						remainingPlaces = decimalDigits;
						pendingDigits = output.digits.CharCount() - digitPos;
						rightAlignOptional = (rightAlignZero = false);
						passedDecimal = true;
					}
					grouping = false;
					text.삾(culture.DecimalSeparator());
					break;
				// The denominator's digits replace the digit string. '#' and '?' placeholders take
				// them left-aligned, while '0' placeholders right-align them.
				case FormatToken.FractionSlash:
					text.삾('/');
					remainingPlaces = decimalDigits;
					output.digits.Resize(0);
					output.digits.AppendWholeNumber(denominator);
					pendingDigits = output.digits.CharCount();
					digitPos = 0;
					rightAlignOptional = false;
					rightAlignZero = true;
					break;
				// Starts the numerator. Its operands give the numerator placeholder count and the
				// token index where the fraction ends.
				case FormatToken.FractionNumerator:
				{
					grouping = false;
					remainingPlaces = (int)tokens[index++];
					int sectionEnd = (int)tokens[index++];
					bool numeratorZeroFound = false;
					// For a zero numerator with integer placeholders, the fraction part is blanked
					// unless a '0' numerator placeholder comes first; the blank is spaces only
					// when '?' placeholders exist. Example: 3 through '# ??/??' gives 3 followed
					// by six spaces, one for the separator plus five for ??/??.
					if (value == 0.0 && integerDigits != 0)
					{
						int scan = index;
						int width = 0;
						bool blank = true;
						bool afterSlash = false;
						while (scan < sectionEnd && blank)
						{
							FormatToken inner = tokens[scan++];
							switch (inner)
							{
							case FormatToken.ZeroDigit:
								if (!afterSlash)
								{
									if (!wroteDigit && leadingZeroDigit)
									{
										// A leading '0' numerator placeholder with no digit
										// written yet moves index back to it, so the numerator is
										// rendered as 0.
										index = scan - 1;
									}
									blank = false;
								}
								else
								{
									width++;
								}
								break;
							case FormatToken.HashDigit:
							case FormatToken.QuestionDigit:
								width++;
								break;
							case FormatToken.FixedDenominator:
								width += MathUtil.DigitCount((uint)fixedDenominator) + 1;
								break;
							case FormatToken.FractionSlash:
								afterSlash = true;
								width++;
								break;
							case FormatToken.Skip:
							case FormatToken.Escaped:
								width++;
								scan++;
								break;
							case FormatToken.Fill:
								scan++;
								break;
							case FormatToken.Quoted:
							{
								int length = (int)tokens[scan++];
								width += length;
								scan += length;
								break;
							}
							}
						}
						if (blank)
						{
							index = sectionEnd;
							if (hasQuestionDigits)
							{
								text.AppendRepeated(' ', width);
							}
							break;
						}
						numeratorZeroFound = true;
					}
					// When no whole part was written, the literals before the numerator become
					// spaces or vanish. They become spaces before '?', and before '0' or '#' only
					// when spaces were already written or there are no integer placeholders.
					if (!numeratorZeroFound && !wroteDigit)
					{
						int padWidth = 0;
						bool stop = false;
						while (!stop && index < sectionEnd)
						{
							FormatToken inner = tokens[index++];
							switch (inner)
							{
							case FormatToken.ZeroDigit:
							case FormatToken.HashDigit:
								if (wroteSpace || integerDigits == 0)
								{
									text.AppendRepeated(' ', padWidth);
								}
								index--;
								stop = true;
								break;
							case FormatToken.QuestionDigit:
								text.AppendRepeated(' ', padWidth);
								index--;
								stop = true;
								break;
							case FormatToken.FractionSlash:
								index--;
								stop = true;
								break;
							case FormatToken.Skip:
							case FormatToken.Escaped:
								padWidth++;
								index++;
								break;
							case FormatToken.Fill:
								index++;
								break;
							case FormatToken.Quoted:
							{
								int length = (int)tokens[index++];
								padWidth += length;
								index += length;
								break;
							}
							}
						}
					}
					// The numerator's digits become the digit string for the placeholders that
					// follow.
					output.digits.Resize(0);
					output.digits.AppendWholeNumber(value);
					pendingDigits = output.digits.CharCount();
					digitPos = 0;
					break;
				}
				// The fixed denominator writes itself and clears the digit string, so later
				// placeholders have no digits to place.
				case FormatToken.FixedDenominator:
					text.AppendInteger(fixedDenominator);
					digitPos = (pendingDigits = 0);
					output.digits.Resize(0);
					break;
				case FormatToken.Percent:
					text.삾('%');
					break;
				// The sign operand decides whether '+' shows for non-negative exponents, and a
				// negative exponent always shows '-'. The sign waits in pendingSign until the
				// first exponent placeholder. The exponent's digits right-align in the placeholder
				// count given by the second operand.
				case FormatToken.Exponent:
					text.삾('E');
					if (exponent >= 0 && (int)tokens[index] == '+')
					{
						pendingSign = '+';
					}
					else if (exponent < 0)
					{
						pendingSign = '-';
						exponent = -exponent;
					}
					index++;
					output.digits.Resize(0);
					output.digits.AppendInteger(exponent);
					pendingDigits = output.digits.CharCount();
					remainingPlaces = (int)tokens[index++];
					digitPos = 0;
					rightAlignOptional = (rightAlignZero = true);
					break;
				// The two operands are the 16-bit halves of a locale id. Only date/time sections
				// switch to that culture, for names.
				case FormatToken.Locale:
					if (IsDateOrTime())
					{
						culture = workbookSet.GetLocale((int)tokens[index] | ((int)tokens[index + 1] << 16));
					}
					index += 2;
					break;
				// For General sections, decimalValue was filled by FromDouble above and no digit
				// string was built.
				case FormatToken.General:
					output.AppendGeneral(decimalValue, generalDigits, ref text, culture);
					break;
				case FormatToken.Month2:
				case FormatToken.Month1:
				{
					// Operand 0 means month and 1 means minute, as Parse decided from neighbouring
					// hour, second or fractional-second tokens.
					int part = (((int)tokens[index++] == 0) ? dateTime.GetMonth() : dateTime.GetMinute());
					if (token == FormatToken.Month2 && part < 10)
					{
						text.삾('0');
					}
					text.AppendInteger(part);
					break;
				}
				case FormatToken.MonthLetter:
					text.삾(culture.MonthName(dateTime.GetMonth())[0]);
					break;
				case FormatToken.MonthName:
					text.식(culture.MonthName(dateTime.GetMonth()));
					break;
				case FormatToken.MonthAbbrev:
					text.식(culture.AbbreviatedMonthName(dateTime.GetMonth()));
					break;
				case FormatToken.DayName:
				case FormatToken.DayNameAlt:
					text.식(culture.DayName(dateTime.GetDayOfWeek()));
					break;
				case FormatToken.DayAbbrev:
				case FormatToken.DayAbbrevAlt:
					text.식(culture.AbbreviatedDayName(dateTime.GetDayOfWeek()));
					break;
				case FormatToken.Day2:
					if (dateTime.GetDay() < 10)
					{
						text.삾('0');
					}
					text.AppendInteger(dateTime.GetDay());
					break;
				case FormatToken.Day1:
					text.AppendInteger(dateTime.GetDay());
					break;
				case FormatToken.Year:
				case FormatToken.BuddhistYear:
				{
					// Buddhist years add 543. Operand 1 shows the full year (0000 for year 0);
					// operand 0 shows the last two digits zero-padded, so year 7 gives 07.
					int year = dateTime.GetYear();
					if (token == FormatToken.BuddhistYear)
					{
						year += 543;
					}
					if ((int)tokens[index++] != 0)
					{
						if (year == 0)
						{
							text.식("0000");
						}
						else
						{
							text.AppendInteger(year);
						}
					}
					else
					{
						year %= 100;
						if (year < 10)
						{
							text.삾('0');
						}
						text.AppendInteger(year);
					}
					break;
				}
				case FormatToken.Hour2:
				case FormatToken.Hour1:
				{
					// With AM/PM in the section, hours run from 1 to 12; hour 0 shows 12 and hour
					// 13 shows 1.
					int hour = dateTime.GetHour();
					if ((flags & SectionFlags.AmPm) != 0)
					{
						hour %= 12;
						if (hour == 0)
						{
							hour = 12;
						}
					}
					if (token == FormatToken.Hour2 && hour < 10)
					{
						text.삾('0');
					}
					text.AppendInteger(hour);
					break;
				}
				case FormatToken.AmPm:
					text.식((dateTime.GetHour() >= 12) ? "PM" : "AM");
					break;
				case FormatToken.AOrP:
					text.식((dateTime.GetHour() >= 12) ? "P" : "A");
					break;
				case FormatToken.Second2:
					if (dateTime.GetSecond() < 10)
					{
						text.삾('0');
					}
					text.AppendInteger(dateTime.GetSecond());
					break;
				case FormatToken.Second1:
					text.AppendInteger(dateTime.GetSecond());
					break;
				// With TrackPadding, the position is recorded before the operand character is
				// handled, so FormatCell can later decide whether it becomes a space. With
				// OmitPadding, nothing is left.
				case FormatToken.Skip:
				{
					if ((context & FormatContext.TrackPadding) != 0)
					{
						char paddingChar = (char)tokens[index];
						output.AddPadding(text.CharCount());
						text.삾(paddingChar);
					}
					else if ((context & FormatContext.OmitPadding) == 0)
					{
						text.삾(' ');
					}
					index++;
					break;
				}
				case FormatToken.Fill:
				{
					// Fill characters are only recorded, not written. The caller widens them later
					// with ExpandFill.
					if ((context & FormatContext.TrackFill) != 0)
					{
						char fillChar = (char)tokens[index];
						output.AddFill(text.CharCount(), fillChar);
					}
					index++;
					break;
				}
				case FormatToken.Escaped:
					text.삾((char)tokens[index++]);
					break;
				case FormatToken.Quoted:
				{
					int length = (int)tokens[index++];
					while (length != 0)
					{
						text.삾((char)tokens[index++]);
						length--;
					}
					break;
				}
				// The elapsed count computed above is left-padded with zeros to the bracket width;
				// [hh] with 5 hours gives 05.
				case FormatToken.ElapsedHours:
				case FormatToken.ElapsedMinutes:
				case FormatToken.ElapsedSeconds:
				{
					int start = text.CharCount();
					text.AppendWholeNumber(value);
					int padding = (int)tokens[index++] - (text.CharCount() - start);
					if (padding > 0)
					{
						text.Insert(start, '0', padding);
					}
					break;
				}
				case FormatToken.EraYear:
				{
					int eraYear = dateTime.GetYear();
					if (eraYear == 0)
					{
						text.식("0000");
					}
					else
					{
						text.AppendInteger(eraYear);
					}
					break;
				}
				default:
					return false;
				// Era and CurrencySymbol add nothing themselves; the Quoted run after
				// CurrencySymbol carries the symbol.
				case FormatToken.Era:
				case FormatToken.CurrencySymbol:
					break;
				}
			}
			output.text = text;
			return true;
		}

		/// <summary>
		/// Renders a text value. '@' and General insert the value, literals are handled as in
		/// FormatNumber, and any other token fails.
		/// </summary>
		internal bool FormatText(Workbook workbook, ref EscapedNameBuffer value, ref FormatOutput output, FormatContext context)
		{
			ApplyColor(ref output, workbook);
			EscapedNameBuffer text = output.GetText();
			int index = 0;
			while (index < tokens.Length)
			{
				FormatToken token = tokens[index++];
				switch (token)
				{
				case FormatToken.General:
				case FormatToken.TextPlaceholder:
					text.AppendText(ref value);
					break;
				case FormatToken.Skip:
				{
					if ((context & FormatContext.TrackPadding) != 0)
					{
						output.AddPadding(text.CharCount());
						text.삾((char)tokens[index]);
					}
					else if ((context & FormatContext.OmitPadding) == 0)
					{
						text.삾(' ');
					}
					index++;
					break;
				}
				case FormatToken.Fill:
				{
					if ((context & FormatContext.TrackFill) != 0)
					{
						output.AddFill(text.CharCount(), (char)tokens[index]);
					}
					index++;
					break;
				}
				case FormatToken.Escaped:
					text.삾((char)tokens[index++]);
					break;
				case FormatToken.Quoted:
				{
					int length = (int)tokens[index++];
					while (length != 0)
					{
						text.삾((char)tokens[index++]);
						length--;
					}
					break;
				}
				default:
					return false;
				}
			}
			output.SetText(text);
			return true;
		}

		/// <summary>
		/// Named colors map to fixed values, with Green mapping to Lime. Indexed colors read the
		/// workbook palette at color - 1, which is N + 7 for [ColorN]. Without a workbook, no color
		/// is reported.
		/// </summary>
		internal void ApplyColor(ref FormatOutput output, Workbook workbook)
		{
			if (color == FormatColor2.None)
			{
				output.SetHasColor(false);
				return;
			}
			output.SetHasColor(true);
			switch (color)
			{
			case FormatColor2.Black:
				output.SetColor(SpreadsheetGear.Colors.Black);
				break;
			case FormatColor2.Blue:
				output.SetColor(SpreadsheetGear.Colors.Blue);
				break;
			case FormatColor2.Cyan:
				output.SetColor(SpreadsheetGear.Colors.Cyan);
				break;
			case FormatColor2.Green:
				output.SetColor(SpreadsheetGear.Colors.Lime);
				break;
			case FormatColor2.Magenta:
				output.SetColor(SpreadsheetGear.Colors.Magenta);
				break;
			case FormatColor2.Red:
				output.SetColor(SpreadsheetGear.Colors.Red);
				break;
			case FormatColor2.White:
				output.SetColor(SpreadsheetGear.Colors.White);
				break;
			case FormatColor2.Yellow:
				output.SetColor(SpreadsheetGear.Colors.Yellow);
				break;
			default:
				if (workbook != null)
				{
					output.SetColor(workbook.GetPaletteColor((int)color - 1));
				}
				else
				{
					output.SetHasColor(false);
				}
				break;
			}
		}

		/// <summary>
		/// Decides whether this section takes the value and whether a minus sign shows. With a
		/// condition, the value is compared directly; the sign is hidden for '=', for '&lt;' with a
		/// bound of 0 or less, and for '&lt;=' with a negative bound. firstSection is cleared when
		/// the condition reaches non-positive values.
		/// </summary>
		internal bool Matches(ref double value, int index, int conditionalCount, out bool showSign, ref bool firstSection)
		{
			switch (conditionOperator)
			{
			case FormulaCore.FormulaTokens.FormulaTokenCode.EQ:
				showSign = false;
				return value == conditionValue;
			case FormulaCore.FormulaTokens.FormulaTokenCode.GT:
				showSign = true;
				if (conditionValue <= 0.0)
				{
					firstSection = false;
				}
				return value > conditionValue;
			case FormulaCore.FormulaTokens.FormulaTokenCode.GE:
				showSign = true;
				if (conditionValue <= 0.0)
				{
					firstSection = false;
				}
				return value >= conditionValue;
			case FormulaCore.FormulaTokens.FormulaTokenCode.NE:
				showSign = true;
				if (conditionValue < 0.0)
				{
					firstSection = false;
				}
				return value != conditionValue;
			case FormulaCore.FormulaTokens.FormulaTokenCode.LT:
				if (conditionValue > 0.0)
				{
					showSign = true;
				}
				else
				{
					showSign = (firstSection = false);
				}
				return value < conditionValue;
			case FormulaCore.FormulaTokens.FormulaTokenCode.LE:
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
				// Without a condition, the last numeric section takes any value that reaches it.
				// With two sections, the first takes values of 0 or more; with three, index 0
				// takes positives and index 1 negatives. Example: '0;0' with a negative value
				// falls to index 1 after index 0 cleared firstSection, so no sign shows.
				showSign = firstSection || index > 1;
				if (index == 0)
				{
					firstSection = false;
				}
				if (index + 1 == conditionalCount)
				{
					return true;
				}
				if (conditionalCount == 2)
				{
					return value >= 0.0;
				}
				if (index == 0)
				{
					return value > 0.0;
				}
				return value < 0.0;
			}
		}

		/// <summary>
		/// Parses one section into buffer, then copies the buffer into tokens. Literal characters
		/// are stored as Escaped plus the char, and tokens are stored as their FormatToken value,
		/// some with operand slots patched later (Quoted length, exponent digit count, fraction
		/// end). previous and monthPos let a later token turn an earlier m into minutes. Returns
		/// false for anything the section cannot accept.
		/// </summary>
		internal bool Parse(꼖 workbookSet, ref TextCursor cursor, ref EscapedNameBuffer buffer, int sectionIndex, bool invariant)
		{
			buffer.Resize(0);
			WorkbookCulture culture = workbookSet.GetLocale();
			FormatToken previous = FormatToken.None;
			// Buffer index of the latest digit placeholder. int.MinValue makes the group-separator
			// test fail before any placeholder has been seen.
			int lastDigitPos = int.MinValue;
			// These three are buffer indexes of operand slots to patch later; -1 means not
			// present.
			int exponentCountPos = -1;
			int fractionEndPos = -1;
			int monthPos = -1;
			// Counts quoted strings equal to the culture's currency symbol; exactly one marks a
			// plain number section as currency at the end.
			int currencyQuotes = 0;
			while (true)
			{
				char c = cursor.Current;
				if (!ReadToken(cursor.Locale, ref cursor, out var token, invariant))
				{
					// ReadToken returning false ends the section at '\0' or ';' and fails it
					// anywhere else.
					if (c == '\0' || c == ';')
					{
						break;
					}
					return false;
				}
				switch (token)
				{
				case FormatToken.None:
				{
					// Bracket forms are [$sym-locale], a comparison with a number, [color] or
					// [ColorN], and elapsed h, m or s runs. Anything unrecognized, or a bracket
					// not closed by ']', fails the section.
					if (c == '[')
					{
						cursor.Advance();
						bool recognized = false;
						FormulaCore.FormulaTokens.FormulaTokenCode comparison = FormulaCore.FormulaTokens.FormulaTokenCode.뽔;
						if (cursor.Current == '$')
						{
							cursor.Advance();
							// Symbol characters up to ']' or '-' are stored as CurrencySymbol,
							// then Quoted, length and chars; the length slot is written as 0 first
							// and patched afterwards. A bare [$] is accepted and stores nothing.
							if (cursor.Current != '-')
							{
								if (cursor.Current != ']')
								{
									if (!TryMarkCurrency())
									{
										return false;
									}
									buffer.삾('\ue027');
									buffer.삾('\ue021');
									int lengthPos = buffer.CharCount();
									buffer.삾('\0');
									int length = 0;
									while (true)
									{
										c = cursor.Current;
										if (c == ']' || c == '-')
										{
											break;
										}
										cursor.Advance();
										buffer.삾(c);
										length++;
									}
									buffer.SetChar(lengthPos, (char)length);
								}
								recognized = true;
							}
							// A '-' introduces a hex locale id stored as Locale plus its low and
							// high 16-bit halves; hex 12345 stores 0x2345 and 0x1.
							if (cursor.Current == '-')
							{
								cursor.Advance();
								if (!cursor.TryReadHex(out int localeId))
								{
									return false;
								}
								buffer.삾('\ue028');
								buffer.삾((char)localeId);
								buffer.삾((char)(localeId >> 16));
								recognized = true;
							}
						}
						else if (cursor.TryParseComparison(ref comparison))
						{
							// Only one condition per section, none in text sections, and only in
							// the first two sections.
							if (IsText() || (int)conditionOperator != 0 || sectionIndex > 1)
							{
								return false;
							}
							cursor.SkipWhitespace();
							// When no number follows the operator, recognized stays false and the
							// section fails.
							if (cursor.ParseNumber(ref conditionValue, false, true) != TextCursor.NumberFlags.Invalid)
							{
								conditionOperator = comparison;
								cursor.SkipWhitespace();
								recognized = true;
							}
						}
						else
						{
							cursor.SkipWhitespace();
							// Names are tried from index 1 through TrySkipUpper. The last entry,
							// COLOR, needs a number from 1 to 56, stored as N + 8.
							for (int i = 1; i < ColorNames.Length; i++)
							{
								if (cursor.TrySkipUpper(ColorNames[i]))
								{
									if (i + 1 == ColorNames.Length)
									{
										if (!cursor.TryReadInteger(out i) || i < 1 || i > 56)
										{
											return false;
										}
										i += 8;
									}
									color = (FormatColor2)i;
									recognized = true;
									break;
								}
							}
							if (!recognized)
							{
								// The letter run length becomes the width operand. previous is set
								// so that a later m, with only literals between, is read as
								// minutes after [h] or [s].
								FormatToken elapsed = FormatToken.None;
								c = cursor.Current;
								if (cursor.SkipIgnoreCase('H'))
								{
									elapsed = FormatToken.ElapsedHours;
									previous = FormatToken.Hour1;
									elapsedFlags |= ElapsedFlags.Hours | ElapsedFlags.Elapsed;
								}
								else if (cursor.SkipIgnoreCase('M'))
								{
									elapsed = FormatToken.ElapsedMinutes;
									previous = FormatToken.None;
									elapsedFlags |= ElapsedFlags.Minutes | ElapsedFlags.Elapsed;
								}
								else if (cursor.SkipIgnoreCase('S'))
								{
									elapsed = FormatToken.ElapsedSeconds;
									previous = FormatToken.Second1;
									elapsedFlags |= ElapsedFlags.Seconds | ElapsedFlags.Elapsed;
								}
								if (elapsed != FormatToken.None)
								{
									if (!TryMarkTime())
									{
										return false;
									}
									buffer.삾((char)elapsed);
									int width = 1;
									c = culture.ToUpper(c);
									while (cursor.SkipIgnoreCase(c))
									{
										width++;
									}
									buffer.삾((char)width);
									recognized = true;
								}
							}
							cursor.SkipWhitespace();
						}
						if (recognized && cursor.Skip(']'))
						{
							continue;
						}
						return false;
					}
					// A group separator right after a placeholder either scales (each one divides
					// by 1000) or, when another placeholder follows, turns on grouping before the
					// point. Example: '#,##0' groups, '0,' gives scale 1 and '0,,' gives scale 2.
					// Separators in a fraction fail.
					if (IsGroupSeparator(c, invariant, cursor.Locale) && lastDigitPos == buffer.CharCount() - 1)
					{
						if (IsFraction())
						{
							return false;
						}
						cursor.Advance();
						scale = 1;
						while (cursor.Skip(c))
						{
							scale++;
						}
						if (scale != 1)
						{
							continue;
						}
						c = cursor.Current;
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
						// A literal number in a fraction with no denominator placeholder yet is a
						// fixed denominator. It closes the fraction span, and a value above 99999
						// fails.
						if (IsFraction() && decimalDigits == 0)
						{
							if (!cursor.TryReadInteger(out fixedDenominator) || fixedDenominator > 99999)
							{
								return false;
							}
							buffer.삾('\ue026');
							buffer.SetChar(fractionEndPos, (char)buffer.CharCount());
							continue;
						}
						hasLiteralDigits = true;
					}
					// The culture's currency symbol written bare marks a number or unclassified
					// section as currency and is stored as a Quoted run.
					if (workbookSet.GetLocale().CurrencySymbol().Length >= 1 && c == workbookSet.GetLocale().CurrencySymbol()[0])
					{
						if ((ushort)flags == 0 || flags == SectionFlags.Number)
						{
							int matched = 1;
							while (matched < workbookSet.GetLocale().CurrencySymbol().Length && cursor[matched] == workbookSet.GetLocale().CurrencySymbol()[matched])
							{
								matched++;
							}
							if (matched == workbookSet.GetLocale().CurrencySymbol().Length)
							{
								TryMarkCurrency();
								buffer.삾('\ue021');
								buffer.삾((char)matched);
								do
								{
									buffer.삾(cursor.Current);
									cursor.Advance();
								}
								while (--matched != 0);
								continue;
							}
						}
					}
					// Anything else is stored as an Escaped literal.
					buffer.삾('\ue020');
					buffer.삾(c);
					cursor.Advance();
					continue;
				}
				case FormatToken.ZeroDigit:
				case FormatToken.HashDigit:
				case FormatToken.QuestionDigit:
				{
					// Placeholders count toward the exponent width after E, toward decimalDigits
					// after a point or slash, and toward integerDigits otherwise. fractionEndPos
					// is kept pointing past the latest placeholder.
					if (token == FormatToken.QuestionDigit)
					{
						hasQuestionDigits = true;
					}
					if (!TryMarkNumber())
					{
						return false;
					}
					if (!hasDecimalPoint)
					{
						// A placeholder before the point cancels scaling from earlier separators,
						// so '0,,0' ends with scale 0.
						scale = 0;
					}
					lastDigitPos = buffer.CharCount();
					buffer.삾((char)token);
					if (exponentCountPos >= 0)
					{
						char exponentDigits = buffer.GetChar(exponentCountPos);
						buffer.SetChar(exponentCountPos, (char)(exponentDigits + 1));
					}
					else if (hasDecimalPoint || IsFraction())
					{
						decimalDigits++;
					}
					else
					{
						integerDigits++;
					}
					if (fractionEndPos > 0)
					{
						buffer.SetChar(fractionEndPos, (char)buffer.CharCount());
					}
					continue;
				}
				case FormatToken.DecimalPoint:
				{
					buffer.삾('\ue004');
					// In date/time sections, or in an unclassified section after an m, the point
					// takes an operand: the count of following zeros, at most 3, for fractional
					// seconds, which also raises scale. An m just before the point becomes
					// minutes.
					if (IsDateOrTime() || (IsEmpty() && monthPos >= 0))
					{
						int fractionDigits = 0;
						while (cursor.Skip('0'))
						{
							fractionDigits++;
						}
						if (fractionDigits > 3)
						{
							return false;
						}
						buffer.삾((char)fractionDigits);
						if (fractionDigits > scale)
						{
							scale = (byte)fractionDigits;
						}
						if (fractionDigits == 0)
						{
							continue;
						}
						if (previous == FormatToken.Month2 || previous == FormatToken.Month1)
						{
							buffer.SetChar(monthPos, '\u0001');
							previous = FormatToken.None;
							elapsedFlags |= ElapsedFlags.Minutes;
							continue;
						}
						previous = token;
						continue;
					}
					if (!TryMarkNumber())
					{
						return false;
					}
					hasDecimalPoint = true;
					continue;
				}
				case FormatToken.FractionSlash:
				{
					// In a number section the slash starts a fraction. Numerator placeholders just
					// before it are counted back from lastDigitPos and removed from integerDigits.
					// FractionNumerator, the count and a 0 end slot are then inserted before them,
					// or before the literals that precede them when a whole part exists. Elsewhere
					// only FractionSlash is stored.
					if (!IsDateOrTime() && monthPos == -1)
					{
						if (!TryMarkFraction())
						{
							return false;
						}
						int numeratorDigits = 1;
						while (lastDigitPos > 0 && IsDigitToken((FormatToken)buffer.GetChar(lastDigitPos - 1)))
						{
							lastDigitPos--;
							numeratorDigits++;
						}
						leadingZeroDigit = buffer.GetChar(lastDigitPos) == (char)FormatToken.ZeroDigit;
						integerDigits = (byte)(integerDigits - numeratorDigits);
						if (integerDigits != 0)
						{
							while (lastDigitPos > 0 && !IsDigitToken((FormatToken)buffer.GetChar(lastDigitPos - 1)))
							{
								lastDigitPos--;
							}
						}
						else
						{
							lastDigitPos = 0;
						}
						buffer.Insert(lastDigitPos, '\ue025');
						buffer.Insert(lastDigitPos + 1, (char)numeratorDigits);
						buffer.Insert(lastDigitPos + 2, '\0');
						fractionEndPos = lastDigitPos + 2;
					}
					buffer.삾('\ue005');
					continue;
				}
				case FormatToken.Percent:
					if (!TryMarkPercent())
					{
						return false;
					}
					buffer.삾('\ue006');
					continue;
				case FormatToken.Exponent:
				{
					// Only upper-case E works as the exponent, and it must be followed by '+' or
					// '-'. The sign and a digit-count slot, patched by later placeholders, follow
					// the token.
					if (!char.IsUpper(c) || !TryMarkScientific())
					{
						return false;
					}
					c = cursor.Current;
					if (c == '+' || c == '-')
					{
						cursor.Advance();
						buffer.삾('\ue007');
						buffer.삾(c);
						exponentCountPos = buffer.CharCount();
						buffer.삾('\0');
						continue;
					}
					return false;
				}
				case FormatToken.General:
					if ((ushort)flags != 0)
					{
						return false;
					}
					flags = SectionFlags.General;
					buffer.삾('\ue008');
					continue;
				// An m after an hour, second or fractional-second token means minutes (operand 1).
				// Otherwise the operand is 0 and the section must be date/time or unclassified.
				// monthPos points at the operand so that a later second token or point can change
				// it to 1.
				case FormatToken.Month2:
				case FormatToken.Month1:
					buffer.삾((char)token);
					monthPos = buffer.CharCount();
					if (previous == FormatToken.Hour2 || previous == FormatToken.Hour1 || previous == FormatToken.Second2 || previous == FormatToken.Second1 || previous == FormatToken.DecimalPoint)
					{
						if (!TryMarkTime())
						{
							return false;
						}
						buffer.삾('\u0001');
						elapsedFlags |= ElapsedFlags.Minutes;
					}
					else
					{
						if ((ushort)flags != 0 && !IsDateOrTime())
						{
							return false;
						}
						buffer.삾('\0');
					}
					previous = token;
					continue;
				case FormatToken.EraYear:
				{
					if (!TryMarkDate())
					{
						return false;
					}
					c = culture.ToUpper(c);
					while (cursor.SkipIgnoreCase(c))
					{
					}
					buffer.삾('\ue029');
					previous = token;
					continue;
				}
				case FormatToken.Era:
				case FormatToken.MonthLetter:
				case FormatToken.MonthName:
				case FormatToken.MonthAbbrev:
				case FormatToken.DayName:
				case FormatToken.DayNameAlt:
				case FormatToken.DayAbbrev:
				case FormatToken.DayAbbrevAlt:
				case FormatToken.Day2:
				case FormatToken.Day1:
				{
					if (!TryMarkDate())
					{
						return false;
					}
					buffer.삾((char)token);
					previous = token;
					continue;
				}
				case FormatToken.Hour2:
				case FormatToken.Hour1:
				{
					if (!TryMarkTime())
					{
						return false;
					}
					c = culture.ToUpper(c);
					while (cursor.SkipIgnoreCase(c))
					{
					}
					buffer.삾((char)token);
					previous = token;
					elapsedFlags |= ElapsedFlags.Minutes;
					continue;
				}
				// Upper-case B fails. Runs of three letters or more store operand 1 for a full
				// year; example: yyy gives 1 and yy gives 0.
				case FormatToken.BuddhistYear:
				case FormatToken.Year:
				{
					if (token == FormatToken.BuddhistYear && char.IsUpper(c))
					{
						return false;
					}
					if (!TryMarkDate())
					{
						return false;
					}
					int yearWidth = 1;
					c = culture.ToUpper(c);
					while (cursor.SkipIgnoreCase(c))
					{
						yearWidth++;
					}
					buffer.삾((char)token);
					buffer.삾((char)((yearWidth > 2) ? 1 : 0));
					previous = token;
					continue;
				}
				case FormatToken.Second2:
				case FormatToken.Second1:
				{
					if (!TryMarkTime())
					{
						return false;
					}
					c = culture.ToUpper(c);
					while (cursor.SkipIgnoreCase(c))
					{
					}
					buffer.삾((char)token);
					elapsedFlags |= ElapsedFlags.Seconds;
					// A second token right after a month token turns that month into minutes.
					if (previous == FormatToken.Month2 || previous == FormatToken.Month1)
					{
						buffer.SetChar(monthPos, '\u0001');
						previous = FormatToken.None;
						elapsedFlags |= ElapsedFlags.Minutes;
						continue;
					}
					previous = token;
					continue;
				}
				case FormatToken.AmPm:
				case FormatToken.AOrP:
					if (!TryMarkTime())
					{
						return false;
					}
					flags |= SectionFlags.AmPm;
					buffer.삾((char)token);
					previous = token;
					continue;
				// Skip, Fill and Escaped need one following character, stored as their operand.
				case FormatToken.Skip:
				case FormatToken.Fill:
				case FormatToken.Escaped:
					if (cursor.AtEnd)
					{
						return false;
					}
					buffer.삾((char)token);
					buffer.삾(cursor.Current);
					cursor.Advance();
					continue;
				case FormatToken.TextPlaceholder:
					// '@' makes the section a text section. It fails in a section already
					// classified some other way or one that has a condition.
					if ((ushort)flags == 0)
					{
						flags = SectionFlags.Text;
					}
					if (flags != SectionFlags.Text || (int)conditionOperator != 0)
					{
						return false;
					}
					buffer.삾('\ue01f');
					continue;
				case FormatToken.Quoted:
				{
					buffer.삾('\ue021');
					int lengthPos = buffer.CharCount();
					buffer.삾('\0');
					int length = 0;
					bool matchesCurrency = true;
					while (true)
					{
						if (cursor.AtEnd)
						{
							return false;
						}
						c = cursor.Current;
						cursor.Advance();
						if (c == '"')
						{
							buffer.SetChar(lengthPos, (char)length);
							break;
						}
						if (matchesCurrency)
						{
							if (length >= workbookSet.GetLocale().CurrencySymbol().Length || workbookSet.GetLocale().CurrencySymbol()[length] != c)
							{
								matchesCurrency = false;
							}
						}
						buffer.삾(c);
						length++;
					}
					if (matchesCurrency)
					{
						if (length == workbookSet.GetLocale().CurrencySymbol().Length)
						{
							currencyQuotes++;
						}
					}
					continue;
				}
				default:
					return false;
				}
			}
			// A scientific section with no exponent placeholder, or a fraction with no placeholder
			// or fixed denominator after the slash, still has its patched slot at 0 and fails.
			if ((IsScientific() && buffer.GetChar(exponentCountPos) == '\0') || (IsFraction() && buffer.GetChar(fractionEndPos) == '\0'))
			{
				return false;
			}
			// Exactly one quoted currency symbol makes a plain number or unclassified section
			// currency. Otherwise, a section that saw an m and has no other classification becomes
			// a date.
			if (currencyQuotes == 1 && (GetFlags() == SectionFlags.Number || (ushort)GetFlags() == 0))
			{
				TryMarkCurrency();
			}
			else if (monthPos >= 0)
			{
				if ((ushort)GetFlags() == 0)
				{
					TryMarkDate();
				}
				if (!IsDateOrTime())
				{
					return false;
				}
			}
			tokens = new FormatToken[buffer.CharCount()];
			for (int i = 0; i < tokens.Length; i++)
			{
				tokens[i] = (FormatToken)buffer.GetChar(i);
			}
			return true;
		}

		/// <summary>
		/// Rounds value to what this section shows. Fractions round to the nearest shown fraction,
		/// with percent scaling undone afterwards, and scientific rounds to decimalDigits + 1
		/// significant digits capped at 15. Fixed rounds to decimalDigits places adjusted for
		/// scaling and percent, so '0.00%' uses 4 places and '0.0,' uses -2. General values are
		/// normalized, and other sections leave value unchanged.
		/// </summary>
		internal void RoundToDisplayed(꼖 workbookSet, ref double value)
		{
			if (IsNumber())
			{
				if (IsFraction())
				{
					double rounded = value;
					if (IsPercent())
					{
						BigDecimal<ulong> percent = new BigDecimal<ulong>(rounded, true);
						percent.ShiftScale(2);
						rounded = percent.ToDouble();
						if (!(rounded <= double.MaxValue))
						{
							return;
						}
					}
					bool negative = false;
					if (rounded < 0.0)
					{
						rounded = Math.Abs(rounded);
						negative = true;
					}
					if (fixedDenominator != 0)
					{
						rounded = Math.Floor(rounded * fixedDenominator + 0.5) / fixedDenominator;
					}
					else
					{
						double whole = Math.Floor(rounded);
						MathUtil.ToFraction(rounded - whole, out rounded, out var denominator, MathUtil.Pow10(Math.Min((int)decimalDigits, 7)) - 1.0);
						rounded = whole + rounded / denominator;
					}
					if (IsPercent())
					{
						BigDecimal<ulong> unscaled = new BigDecimal<ulong>(rounded, true);
						unscaled.ShiftScale(-2);
						rounded = unscaled.ToDouble();
					}
					// A negative value that rounds to zero comes back as +0.
					value = (negative && rounded != 0.0) ? (0.0 - rounded) : rounded;
				}
				else if (IsScientific())
				{
					MathUtil.RoundSignificant(ref value, Math.Min(decimalDigits + 1, 15));
				}
				else
				{
					MathUtil.RoundToDecimalPlaces(ref value, decimalDigits + scale * -3 + (IsPercent() ? 2 : 0));
				}
			}
			else if (IsGeneral())
			{
				MathUtil.NormalizeInPlace(ref value);
			}
		}

		/// <summary>
		/// Makes the section a lone General token; NumberFormat.Parse uses it for the implicit
		/// extra section.
		/// </summary>
		internal void SetGeneral()
		{
			flags = SectionFlags.General;
			tokens = new FormatToken[1];
			tokens[0] = FormatToken.General;
		}

		/// <summary>
		/// True for hour and second tokens and for a month token whose operand is 1, meaning
		/// minutes.
		/// </summary>
		private static bool IsTimePartAt(FormatToken[] tokens, int index)
		{
			FormatToken token = tokens[index];
			if (token == FormatToken.Month2 || token == FormatToken.Month1)
			{
				if ((int)tokens[index + 1] == 1)
				{
					return true;
				}
			}
			else if (token >= FormatToken.Hour2 && token <= FormatToken.Second1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes the section back as code: color, then condition, then tokens. invariant selects
		/// '.' and ',' instead of the culture's separators. Escaped literals get a backslash
		/// according to the rules in the Escaped case.
		/// </summary>
		internal void AppendFormatString(꼖 workbookSet, ref EscapedNameBuffer output, bool invariant)
		{
			WorkbookCulture culture = workbookSet.GetLocale();
			if (color != FormatColor2.None)
			{
				int nameIndex = (int)color;
				// Palette colors are written as Color plus color - 8, so a stored 18 is written
				// back as Color10, with the first letter kept and the rest lowered.
				if ((int)color > 8)
				{
					nameIndex = 9;
				}
				string name = ColorNames[nameIndex];
				output.삾('[');
				output.삾(name[0]);
				for (nameIndex = 1; nameIndex < name.Length; nameIndex++)
				{
					output.삾(culture.ToLower(name[nameIndex]));
				}
				if ((int)color > 8)
				{
					output.AppendInteger((int)color - 8);
				}
				output.삾(']');
			}
			if (HasCondition())
			{
				output.삾('[');
				switch (conditionOperator)
				{
				case FormulaCore.FormulaTokens.FormulaTokenCode.LT:
					output.삾('<');
					break;
				case FormulaCore.FormulaTokens.FormulaTokenCode.LE:
					output.식("<=");
					break;
				case FormulaCore.FormulaTokens.FormulaTokenCode.EQ:
					output.삾('=');
					break;
				case FormulaCore.FormulaTokens.FormulaTokenCode.GE:
					output.식(">=");
					break;
				case FormulaCore.FormulaTokens.FormulaTokenCode.GT:
					output.삾('>');
					break;
				default:
					output.식("<>");
					break;
				}
				output.AppendRoundTripNumber(conditionValue, workbookSet.GetLocale());
				output.삾(']');
			}
			// With useThousands, a separator goes before each group of three integer placeholders,
			// and scale separators follow the last integer placeholder. Example: '#,##0' with
			// integerDigits 4 gets one before the second placeholder.
			int remaining = integerDigits;
			int index = 0;
			while (index < tokens.Length)
			{
				FormatToken token = tokens[index++];
				switch (token)
				{
				default:
					return;
				case FormatToken.ZeroDigit:
				case FormatToken.HashDigit:
				case FormatToken.QuestionDigit:
				{
					if (useThousands && remaining >= 3 && remaining % 3 == 0 && remaining < integerDigits)
					{
						output.삾(invariant ? ',' : workbookSet.GetLocale().GroupSeparator());
					}
					char digitChar = ((token == FormatToken.QuestionDigit) ? '?' : ((token == FormatToken.ZeroDigit) ? '0' : '#'));
					output.삾(digitChar);
					remaining--;
					if (remaining == 0 && scale > 0)
					{
						output.AppendRepeated(invariant ? ',' : workbookSet.GetLocale().GroupSeparator(), (int)scale);
					}
					break;
				}
				case FormatToken.DecimalPoint:
					output.삾(invariant ? '.' : workbookSet.GetLocale().DecimalSeparator());
					if (IsDateOrTime())
					{
						output.AppendRepeated('0', (int)tokens[index++]);
					}
					break;
				case FormatToken.FractionSlash:
					output.삾('/');
					break;
				case FormatToken.FractionNumerator:
					index += 2;
					break;
				case FormatToken.FixedDenominator:
					output.AppendInteger(fixedDenominator);
					break;
				case FormatToken.Percent:
					output.삾('%');
					break;
				case FormatToken.Exponent:
					output.삾('E');
					output.삾((char)tokens[index]);
					index += 2;
					break;
				// Rebuilds a [$...] bracket from the Quoted run that follows, adding -locale in
				// hex when a Locale token comes next.
				case FormatToken.CurrencySymbol:
				{
					output.식("[$");
					int length = (int)tokens[index + 1];
					index += 2;
					while (length != 0)
					{
						output.삾((char)tokens[index++]);
						length--;
					}
					if (index < tokens.Length && tokens[index] == FormatToken.Locale)
					{
						index++;
						output.삾('-');
						output.AppendHex((int)tokens[index] | ((int)tokens[index + 1] << 16));
						index += 2;
					}
					output.삾(']');
					break;
				}
				case FormatToken.Locale:
					output.식("[$");
					output.삾('-');
					output.AppendHex((int)tokens[index] | ((int)tokens[index + 1] << 16));
					index += 2;
					output.삾(']');
					break;
				case FormatToken.General:
					workbookSet.GetLocale().AppendGeneralFormat(ref output);
					break;
				case FormatToken.Month1:
					index++;
					output.삾('m');
					break;
				case FormatToken.Month2:
					index++;
					output.식("mm");
					break;
				case FormatToken.MonthLetter:
					output.식("mmmmm");
					break;
				case FormatToken.MonthName:
					output.식("mmmm");
					break;
				case FormatToken.MonthAbbrev:
					output.식("mmm");
					break;
				case FormatToken.DayName:
					output.식("dddd");
					break;
				case FormatToken.DayNameAlt:
					output.식("aaaa");
					break;
				case FormatToken.DayAbbrev:
					output.식("ddd");
					break;
				case FormatToken.DayAbbrevAlt:
					output.식("aaa");
					break;
				case FormatToken.Day2:
					output.식("dd");
					break;
				case FormatToken.Day1:
					output.삾('d');
					break;
				case FormatToken.Era:
					output.삾('g');
					break;
				case FormatToken.Year:
				case FormatToken.BuddhistYear:
				{
					char letter = ((token == FormatToken.Year) ? 'y' : 'b');
					bool fourDigit = (int)tokens[index++] != 0;
					output.AppendRepeated(letter, fourDigit ? 4 : 2);
					break;
				}
				case FormatToken.Hour2:
					output.식("hh");
					break;
				case FormatToken.Hour1:
					output.삾('h');
					break;
				case FormatToken.AmPm:
					output.식("AM/PM");
					break;
				case FormatToken.AOrP:
					output.식("A/P");
					break;
				case FormatToken.Second2:
				case FormatToken.Second1:
					output.식((token == FormatToken.Second2) ? "ss" : "s");
					break;
				case FormatToken.Skip:
					output.삾('_');
					output.삾((char)tokens[index++]);
					break;
				case FormatToken.Fill:
					output.삾('*');
					output.삾((char)tokens[index++]);
					break;
				case FormatToken.Escaped:
				{
					// Invariant output escapes every literal except ':'. A group separator right
					// after a digit placeholder is escaped so that it is not read back as
					// grouping. Otherwise the switch lists the characters left bare and those that
					// need a backslash.
					char literal = (char)tokens[index++];
					bool escape = invariant && literal != ':';
					if (!escape && index >= 3 && IsGroupSeparator(literal, false, culture))
					{
						FormatToken before = tokens[index - 3];
						if (before == FormatToken.ZeroDigit || before == FormatToken.HashDigit || before == FormatToken.QuestionDigit)
						{
							escape = true;
						}
					}
					if (!escape)
					{
						switch (culture.ToUpper(literal))
						{
						case '&':
						case '\'':
						case '(':
						case ')':
						case '+':
						case ',':
						case '-':
						case '<':
						case '=':
						case '>':
						case 'C':
						case 'F':
						case 'I':
						case 'J':
						case 'K':
						case 'L':
						case 'O':
						case 'P':
						case 'Q':
						case 'Z':
						case '^':
							break;
						// ':' stays bare only in a time section when an hour, minute or second
						// token follows.
						case ':':
							escape = true;
							if (IsTime() && index < tokens.Length && IsTimePartAt(tokens, index))
							{
								escape = false;
							}
							break;
						// '.' is escaped in number sections.
						case '.':
							if (IsNumber())
							{
								escape = true;
							}
							break;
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
							escape = true;
							break;
						}
					}
					if (escape)
					{
						output.삾('\\');
					}
					output.삾(literal);
					break;
				}
				case FormatToken.Quoted:
				{
					int length = (int)tokens[index++];
					bool quoted = false;
					// A single-character run that is a currency symbol is written without quotes,
					// except in invariant output.
					if (invariant || length != 1 || !workbookSet.GetLocale().IsCurrencySymbol((char)tokens[index]))
					{
						quoted = true;
						output.삾('"');
					}
					while (length != 0)
					{
						output.삾((char)tokens[index++]);
						length--;
					}
					if (quoted)
					{
						output.삾('"');
					}
					break;
				}
				case FormatToken.ElapsedHours:
				case FormatToken.ElapsedMinutes:
				case FormatToken.ElapsedSeconds:
					output.삾('[');
					switch (token)
					{
					case FormatToken.ElapsedMinutes:
						output.AppendRepeated('m', (int)tokens[index++]);
						break;
					case FormatToken.ElapsedHours:
						output.AppendRepeated('h', (int)tokens[index++]);
						break;
					default:
						output.AppendRepeated('s', (int)tokens[index++]);
						break;
					}
					output.삾(']');
					break;
				case FormatToken.EraYear:
					output.삾('e');
					break;
				case FormatToken.TextPlaceholder:
					output.삾('@');
					break;
				}
			}
		}
	}

	/// <summary>
	/// 1 to 8 are the named colors, ending at LastNamed; palette entries are stored as N + 8.
	/// </summary>
	internal enum FormatColor2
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

	internal enum FormatAlignment
	{
		General,
		Left,
		Center,
		Right,
		Fill,
		Justify,
		CenterAcross
	}

	/// <summary>
	/// Bit values combined with | in GetContext.
	/// </summary>
	internal enum FormatContext
	{
		Date1904 = 1,
		TrackPadding = 2,
		OmitPadding = 4,
		TrackFill = 8
	}

	/// <summary>
	/// Elapsed marks a bracketed unit. Hours, Minutes and Seconds are also set by some ordinary
	/// time tokens, and FormatNumber checks for the single-unit combinations.
	/// </summary>
	[Flags]
	internal enum ElapsedFlags
	{
		None = 0,
		Hours = 1,
		Minutes = 2,
		Seconds = 4,
		Elapsed = 8
	}

	[Flags]
	internal enum SectionFlags : ushort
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
	/// Set once a built-in slot's content has been compared against the locale's code.
	/// </summary>
	private bool builtInResolved;

	/// <summary>
	/// When non-null and no numeric section exists, FormatValue returns false for a number.
	/// </summary>
	private string fallbackText;

	private ushort formatId;

	private NumberFormatCollection collection;

	private const int NoFormatId = -1;

	/// <summary>
	/// Cached Intern result; RunPendingWork clears it.
	/// </summary>
	private NumberFormat internedFormat;

	private byte numericSectionCount;

	private byte sectionCount;

	private FormatSection[] sections;

	internal NumberFormat()
	{
	}

	internal int GetIdentityHash()
	{
		return GetHashCode();
	}

	/// <summary>
	/// Clears the intern cache. SetInterned registers this object as pending whenever it stores a
	/// cache.
	/// </summary>
	void IPendingItem.RunPendingWork()
	{
		internedFormat = null;
	}

	[SpecialName]
	internal bool HasConditions()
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
	internal int GetFormatId()
	{
		return formatId;
	}

	[SpecialName]
	internal void SetFormatId(int id)
	{
		formatId = (ushort)id;
	}

	[SpecialName]
	internal bool IsBuiltInResolved()
	{
		return builtInResolved;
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
		if (sectionCount != 0)
		{
			if (!sections[0].IsDate())
			{
				return sections[0].IsTime();
			}
			return true;
		}
		return false;
	}

	[SpecialName]
	internal bool IsGeneral()
	{
		if (sectionCount == 1)
		{
			return sections[0].IsGeneralOnly();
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
	internal bool IsNumber()
	{
		if (sectionCount != 0)
		{
			return sections[0].IsNumber();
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
	internal SectionFlags GetFlags()
	{
		return sections[0].GetFlags();
	}

	/// <summary>
	/// Returns 1 when the second section has a color. output is used as scratch and is Reset first.
	/// </summary>
	internal int NegativeSectionHasColor(ref FormatOutput output, Workbook workbook)
	{
		if (sectionCount > 1)
		{
			output.Reset();
			sections[1].ApplyColor(ref output, workbook);
			return output.HasColor() ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// Builds a short cell code from the first section. The 'G' branch covers no sections, General,
	/// fraction and text; date/time sections use AppendDateCellCode and others
	/// AppendNumberCellCode. '-' is added when the second section is colored and not text, and "()"
	/// when the first section has an escaped parenthesis. Returns false only when date
	/// classification fails.
	/// </summary>
	internal bool AppendCellFormatCode(ref EscapedNameBuffer buffer, ref FormatOutput output, Workbook workbook)
	{
		if (sectionCount == 0)
		{
			buffer.삾('G');
		}
		else
		{
			FormatSection first = sections[0];
			if (first.IsGeneral() || first.IsFraction() || first.IsText())
			{
				buffer.삾('G');
			}
			else if (first.IsDateOrTime())
			{
				if (!first.AppendDateCellCode(ref buffer))
				{
					return false;
				}
			}
			else
			{
				first.AppendNumberCellCode(ref buffer);
			}
			output.Reset();
			if (sectionCount > 1)
			{
				sections[1].ApplyColor(ref output, workbook);
				if (output.HasColor() && !sections[1].IsText())
				{
					buffer.삾('-');
				}
			}
			if (!sections[0].IsText() && sections[0].HasParentheses())
			{
				buffer.식("()");
			}
		}
		return true;
	}

	internal int GetParenthesesFlag()
	{
		if (sectionCount > 0 && sections[0].HasParentheses())
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Takes its context from the workbook's Date1904 alone, so Skip and Fill take their untracked
	/// paths.
	/// </summary>
	internal bool FormatValue(Workbook workbook, FormulaCore.CalcValue value, ref FormatOutput output, int generalDigits, bool showZeros)
	{
		return FormatValue(workbook, value, ref output, workbook.Date1904 ? FormatContext.Date1904 : default(FormatContext), generalDigits, showZeros);
	}

	/// <summary>
	/// Formats any calc value; an empty value is treated as zero. Numbers try the numeric sections
	/// in order until Matches accepts one. Text and booleans go through the last section when it is
	/// text, or a fourth section that is empty or General; otherwise they pass through unchanged.
	/// Errors use the culture's error text.
	/// </summary>
	internal bool FormatValue(Workbook workbook, FormulaCore.CalcValue value, ref FormatOutput output, FormatContext context, int generalDigits, bool showZeros)
	{
		꼖 workbookSet = workbook.workbookSet;
		output.text.Resize(0);
		if (value.IsEmpty())
		{
			value.SetZero();
		}
		if (value.IsNumberValue())
		{
			int index = 0;
			bool first = true;
			while (true)
			{
				if (index == numericSectionCount)
				{
					// No numeric sections but some sections, such as a lone '@': the number is
					// rendered in General form, with a '-' added for negatives. The result is
					// false when no digit fits.
					if (index == 0 && sectionCount != 0)
					{
						if (value.dno < 0.0)
						{
							output.text.삾('-');
						}
						BigDecimal<ulong>.FromDouble(value.dno, out output.locale);
						output.AppendGeneral(generalDigits, ref output.text, workbook.GetWorkbookSetCulture());
						return output.GetGeneralDigits() > 0;
					}
					if (fallbackText != null)
					{
						return false;
					}
					return true;
				}
				if (sections[index].Matches(ref value.dno, index, numericSectionCount, out var showSign, ref first))
				{
					return sections[index].FormatNumber(workbook, value.GetNumber(), ref output, context, showSign, index, showZeros, generalDigits);
				}
				index++;
			}
		}
		if (value.IsTextValue())
		{
			if ((sectionCount != 0 && sections[sectionCount - 1].IsText()) || (sectionCount == 4 && (sections[3].IsEmpty() || sections[3].IsGeneral())))
			{
				sections[sectionCount - 1].FormatText(workbook, ref value.dnp, ref output, context);
			}
			else
			{
				output.text.SetText(ref value.dnp);
			}
		}
		else if (value.IsBool())
		{
			if ((sectionCount != 0 && sections[sectionCount - 1].IsText()) || (sectionCount == 4 && (sections[3].IsEmpty() || sections[3].IsGeneral())))
			{
				// The boolean's culture text goes into output.digits and is then fed through the
				// text section.
				output.digits.SetText(workbookSet.GetLocale().LogicalText(value.GetBool()));
				sections[sectionCount - 1].FormatText(workbook, ref output.digits, ref output, context);
			}
			else
			{
				output.text.SetText(workbookSet.GetLocale().LogicalText(value.GetBool()));
			}
		}
		else if (value.IsError())
		{
			output.text.SetText(workbookSet.GetLocale().ErrorText(value.GetErrorCode()));
		}
		return true;
	}

	/// <summary>
	/// Parses sections until the text ends, counting those that take part in number selection. A
	/// fourth section must be text, empty or General. A non-numeric section is only accepted last,
	/// because any further ';' fails. When one or two sections were read, all numeric with the last
	/// conditional, a General section is appended. Failure resets the sections and returns false.
	/// </summary>
	internal bool Parse(꼖 workbookSet, ref TextCursor cursor, ref EscapedNameBuffer buffer, bool invariant)
	{
		Reset();
		while (true)
		{
			if (!sections[sectionCount].Parse(workbookSet, ref cursor, ref buffer, sectionCount, invariant))
			{
				// sectionCount is raised so that Reset also clears the partly parsed section.
				sectionCount = (byte)(sectionCount + 1);
				break;
			}
			SectionFlags flags = sections[sectionCount++].GetFlags();
			if (flags != SectionFlags.General || sectionCount != 4)
			{
				if (flags != SectionFlags.Text)
				{
					if ((ushort)flags != 0 || sectionCount != 4)
					{
						if (sectionCount == 4)
						{
							break;
						}
						numericSectionCount = (byte)(numericSectionCount + 1);
					}
				}
			}
			if (cursor.AtEnd)
			{
				if (numericSectionCount > 0 && numericSectionCount < 3 && numericSectionCount == sectionCount && sections[sectionCount - 1].IsNumericCondition())
				{
					sections[sectionCount].SetGeneral();
					sectionCount = (byte)(sectionCount + 1);
					numericSectionCount = (byte)(numericSectionCount + 1);
				}
				return true;
			}
			if (numericSectionCount < sectionCount || sectionCount == 4)
			{
				break;
			}
			// Steps over the ';' that ended the section.
			cursor.Advance();
		}
		Reset();
		return false;
	}

	/// <summary>
	/// Picks a section in the same way as FormatValue and rounds through it; when none matches, the
	/// value is normalized.
	/// </summary>
	internal void RoundToDisplayed(ref double value)
	{
		int index = 0;
		bool first = true;
		while (true)
		{
			if (index == numericSectionCount)
			{
				MathUtil.NormalizeInPlace(ref value);
				return;
			}
			if (sections[index].Matches(ref value, index, numericSectionCount, out var showSign, ref first))
			{
				break;
			}
			index++;
		}
		sections[index].RoundToDisplayed(collection.owner, ref value);
	}

	/// <summary>
	/// Builds the code in the owner's formulaBuffer and returns a string of its contents.
	/// </summary>
	internal string ToFormatString(bool invariant)
	{
		collection.owner.formulaBuffer.Resize(0);
		AppendFormatString(ref collection.owner.formulaBuffer, invariant);
		return collection.owner.formulaBuffer.ToString();
	}

	internal void AppendFormatString(ref EscapedNameBuffer output, bool invariant)
	{
		if (sectionCount == 0)
		{
			return;
		}
		int index = 0;
		while (true)
		{
			sections[index].AppendFormatString(collection.owner, ref output, invariant);
			if (++index == sectionCount)
			{
				break;
			}
			output.삾(';');
		}
	}

	/// <summary>
	/// Writes a Format record: the id as 16 bits, then the invariant format text.
	/// </summary>
	internal void WriteRecord(BiffRecordStream record)
	{
		record.BeginRecord(BiffRecordStream.RecordType.Format);
		record.TextBuilder.Resize(0);
		AppendFormatString(ref record.TextBuilder, true);
		((BiffStreamBase)record).WriteUInt16(GetFormatId());
		record.WriteString(ref record.TextBuilder);
		record.EndRecord();
	}

	internal void WriteXml(XmlPartWriter writer)
	{
		writer.WriteStartElement("numFmt");
		꼖 owner = collection.owner;
		owner.formulaBuffer.Resize(0);
		AppendFormatString(ref owner.formulaBuffer, true);
		writer.WriteIntAttribute("numFmtId", GetFormatId());
		writer.WriteTextAttribute("formatCode", ref owner.formulaBuffer);
		writer.WriteEndElement();
	}

	private NumberFormat(NumberFormatCollection parent, int id)
	{
		collection = parent;
		SetFormatId(id);
	}

	internal bool ContentEquals(NumberFormat other)
	{
		if (WorkbookCulture.EqualsOrdinal(fallbackText, other.fallbackText) && numericSectionCount == other.numericSectionCount && sectionCount == other.sectionCount)
		{
			for (int i = 0; i < sectionCount; i++)
			{
				if (!sections[i].ContentEquals(ref other.sections[i]))
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shares other's sections array. formatId, collection and the intern cache are not copied.
	/// </summary>
	private void CopyFrom(NumberFormat other)
	{
		builtInResolved = other.builtInResolved;
		fallbackText = other.fallbackText;
		numericSectionCount = other.numericSectionCount;
		sectionCount = other.sectionCount;
		sections = other.sections;
	}

	/// <summary>
	/// Allocates four sections on first use; later calls clear only the sections that sectionCount
	/// covers, leaving sectionCount at 0.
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
	private NumberFormat GetInterned()
	{
		return internedFormat;
	}

	/// <summary>
	/// The cache is stored only when the owner's IsFlagSet returns true, and this object is then
	/// queued through AddPendingItem.
	/// </summary>
	[SpecialName]
	private void SetInterned(NumberFormat interned)
	{
		if (collection.owner.IsFlagSet())
		{
			collection.owner.AddPendingItem(this);
			internedFormat = interned;
		}
	}
}
