partial class Worksheet
{
	internal struct CellRecord
	{
		/// <summary>
		/// Top bits are flags: bit 31 byte text, bit 30 formulas, bit 29 long header, bit 28
		/// shared. The low 27 bits hold Link. KindMask covers bits 31 and 30 together.
		/// </summary>
		internal uint flags;
		/// <summary>
		/// Byte position of the record's header in the bucket's Storage. A value of 0 means the
		/// record holds no storage (IsEmpty).
		/// </summary>
		internal int offset;
		private const uint FlagIsByteText = 2147483648u;
		private const uint FlagHasFormulas = 1073741824u;
		private const uint KindMask = 3221225472u;
		private const uint FlagIsLongHeader = 536870912u;
		private const uint FlagIsShared = 268435456u;
		private const uint OffsetMask = 134217727u;
		/// <summary>
		/// Short header: count byte at 0, length byte at 1, text from 2. Long header: 4-byte
		/// little-endian count at 0, 2-byte little-endian length at 4, text from 6.
		/// </summary>
		private const int ShortCountOffset = 0;
		private const int ShortLengthOffset = 1;
		private const int ShortDataOffset = 2;
		private const int LongCountOffset = 0;
		private const int LongLengthOffset = 4;
		private const int LongDataOffset = 6;
		private const int MaxShortLength = 255;
		private const int MaxShortCount = 255;

		internal bool IsByteText
		{
			get
			{
				return (this.flags & FlagIsByteText) != 0u;
			}
		}

		internal bool HasFormulas
		{
			get
			{
				return (this.flags & FlagHasFormulas) != 0u;
			}
		}

		private bool IsShortHeader
		{
			get
			{
				return (this.flags & FlagIsLongHeader) == 0u;
			}
		}

		internal bool IsShared
		{
			get
			{
				return (this.flags & FlagIsShared) != 0u;
			}
		}

		internal int DataOffset
		{
			get
			{
				// Example: offset 100 puts the text at 102 with a short header and at 106 with a
				// long one.
				return this.offset + (this.IsShortHeader ? ShortDataOffset : LongDataOffset);
			}
		}

		internal uint KindBits
		{
			get
			{
				return this.flags & KindMask;
			}
		}

		internal bool IsEmpty
		{
			get
			{
				return this.offset == 0;
			}
		}

		internal bool FitsShortHeader(int length)
		{
			return length <= MaxShortLength;
		}

		internal int Link
		{
			get
			{
				// The getter reads the low 27 bits. The setter keeps the top five flag bits and
				// ORs value in, so value must fit in 27 bits.
				return (int)this.flags & 134217727;
			}
			set
			{
				this.flags = ((this.flags & 4160749568u) | (uint)value);
			}
		}

		internal int GetByteSize(SharedStringTable.StringBucket bucket)
		{
			if (this.IsShortHeader)
			{
				// The size is the stored length times 1 or 2 bytes per char, plus the header.
				// Example: 3 UTF-16 chars with a short header take 3*2+2 = 8 bytes. 300
				// single-byte chars with a long header take 306.
				int shortSize = bucket.Storage[this.offset + ShortLengthOffset];
				if (!this.IsByteText)
				{
					shortSize *= 2;
				}
				return shortSize + ShortDataOffset;
			}
			int longSize = this.GetLength(bucket);
			if (!this.IsByteText)
			{
				longSize *= 2;
			}
			return longSize + LongDataOffset;
		}

		internal void Clear(int value)
		{
			// Replaces all of flags, Link included, and zeroes offset, so the record reads as
			// empty.
			this.flags = (uint)value;
			this.offset = 0;
		}

		internal void AddReference(SharedStringTable.StringBucket bucket, int index)
		{
			// On the first reference the shared flag is set and the count starts from 0, whatever
			// is stored. The font of each pending argument is referenced once for the whole
			// record. Later calls only add one to the stored count.
			uint count = 0u;
			if (!this.IsShared)
			{
				this.flags |= FlagIsShared;
				if (this.HasFormulas)
				{
					EscapedNameBuffer.NameEntry[] entries = bucket.Owner.GetPendingArguments(index);
					for (int i = 0; i < entries.Length; i++)
					{
						((SharedItem<FontRecord, FontRecord.FontTable>)entries[i].GetFont()).AddReference();
					}
				}
			}
			else
			{
				count = this.GetReferenceCount(bucket);
			}
			this.SetReferenceCount(bucket, count + 1u);
		}

		internal void IncrementReference(SharedStringTable.StringBucket bucket)
		{
			uint count = this.GetReferenceCount(bucket);
			// Unlike AddReference, a count of 0 here only sets the shared flag. It leaves the
			// fonts of the pending arguments untouched.
			if (count == 0u)
			{
				this.flags |= FlagIsShared;
			}
			this.SetReferenceCount(bucket, count + 1u);
		}

		internal void ReleaseReference(SharedStringTable.StringBucket bucket, int index)
		{
			uint count = this.GetReferenceCount(bucket);
			// Dropping the last reference removes the entry from the bucket and drops its pending
			// arguments and their font references. It returns the bytes to the bucket and clears
			// offset and every flag bit except the 27-bit Link. Any other count is just
			// decremented.
			if (count == 1u)
			{
				bucket.Remove(index);
				if (this.HasFormulas)
				{
					EscapedNameBuffer.NameEntry[] entries = bucket.Owner.GetPendingArguments(index);
					bucket.Owner.RemovePendingArguments(index);
					for (int i = 0; i < entries.Length; i++)
					{
						((SharedItem<FontRecord, FontRecord.FontTable>)entries[i].GetFont()).Release();
					}
				}
				// GetByteSize still reads the header here, so it has to run before offset is
				// reset.
				bucket.UpdateStorage(this.offset, this.GetByteSize(bucket));
				this.offset = 0;
				this.flags &= OffsetMask;
				return;
			}
			this.SetReferenceCount(bucket, count - 1u);
		}

		internal char this[SharedStringTable.StringBucket bucket, int index]
		{
			get
			{
				int start = this.DataOffset;
				if (this.IsByteText)
				{
					return (char)bucket.Storage[start + index];
				}
				// UTF-16 text is little-endian, two bytes per char. Example: bytes 0x41, 0x00 read
				// as 'A'.
				return (char)(bucket.Storage[start + index * 2] | bucket.Storage[start + index * 2 + 1] << 8);
			}
		}

		internal int GetLength(SharedStringTable.StringBucket bucket)
		{
			if (!this.IsShortHeader)
			{
				// The long length is a 16-bit little-endian value. The short length is one byte,
				// so a short header holds at most 255 chars.
				return bucket.Storage[this.offset + LongLengthOffset] | bucket.Storage[this.offset + LongLengthOffset + 1] << 8;
			}
			return bucket.Storage[this.offset + ShortLengthOffset];
		}

		internal void SetLength(SharedStringTable.StringBucket bucket, int length)
		{
			if (this.IsShortHeader)
			{
				// Only one length byte (short) or two (long) are written; higher bits of length
				// are not stored.
				bucket.Storage[this.offset + ShortLengthOffset] = (byte)length;
				return;
			}
			bucket.Storage[this.offset + LongLengthOffset] = (byte)length;
			bucket.Storage[this.offset + LongLengthOffset + 1] = (byte)(length >> 8);
		}

		internal uint GetReferenceCount(SharedStringTable.StringBucket bucket)
		{
			if (!this.IsShortHeader)
			{
				return (uint)(bucket.Storage[this.offset] | bucket.Storage[this.offset + 1] << 8 | bucket.Storage[this.offset + 2] << 16 | bucket.Storage[this.offset + 3] << 24);
			}
			return (uint)bucket.Storage[this.offset];
		}

		internal void SetReferenceCount(SharedStringTable.StringBucket bucket, uint count)
		{
			if (this.IsShortHeader)
			{
				// The one count byte of a short header holds up to 255. Reaching 256 moves the
				// record to a long header.
				if (count <= MaxShortCount)
				{
					bucket.Storage[this.offset] = (byte)count;
					return;
				}
				// Length and size are read while the short header is still in place. The new block
				// is 4 bytes larger because the header grows from 2 to 6. Example: 10 single-byte
				// chars give byteSize 12 and a 16-byte block, and the 10 text bytes go to
				// newOffset+6. The flag is set before SetLength, so the length lands in the long
				// field.
				int length = this.GetLength(bucket);
				int byteSize = this.GetByteSize(bucket);
				int newOffset = bucket.Allocate(byteSize + 4);
				global::ArrayUtil.Copy(bucket.Storage, this.DataOffset, bucket.Storage, newOffset + LongDataOffset, byteSize - ShortDataOffset);
				bucket.UpdateStorage(this.offset, byteSize);
				this.offset = newOffset;
				this.flags |= FlagIsLongHeader;
				this.SetLength(bucket, length);
			}
			// All four count bytes are written little-endian, including for a record that was just
			// promoted.
			bucket.Storage[this.offset] = (byte)count;
			bucket.Storage[this.offset + 1] = (byte)(count >> 8);
			bucket.Storage[this.offset + 2] = (byte)(count >> 16);
			bucket.Storage[this.offset + 3] = (byte)(count >> 24);
		}

		internal int CompareToBlank(SharedStringTable.StringBucket bucket, ref CalcEngine.CalcContext context)
		{
			// Only emptiness matters: 0 for an empty string, 1 otherwise.
			return (this.GetLength(bucket) != 0) ? 1 : 0;
		}

		internal int CompareWithText(SharedStringTable.StringBucket bucket, ref CalcEngine.CalcContext context, ref EscapedNameBuffer text)
		{
			// The record is decoded into the context's formulaText scratch buffer. The comparison
			// is made from the text's side and negated, so the sign describes this record against
			// the text.
			this.CopyTo(bucket, ref context.formulaText);
			return -context.DefaultContext.CompareIgnoreCase(ref text, ref context.formulaText);
		}

		internal int CompareWithFormula(SharedStringTable.StringBucket bucket, ref CalcEngine.CalcContext context, FormulaCore.Formula2 formula)
		{
			// A scratch result slot is borrowed from the context. PopSlot comes only after the
			// comparison, because the decoded text lives in that slot.
			context.PushSlot();
			FormulaCore.FormulaResult value = context.ActiveSegment;
			this.CopyTo(bucket, ref value.dnp);
			int result = -formula.CompareValueWithText(ref context, ref value.dnp);
			context.PopSlot();
			return result;
		}

		internal int CompareToNumber(ref CalcEngine.CalcContext context)
		{
			// Results against other kinds are fixed, whatever the content: -1 against any number
			// and 1 against a logical or an error.
			return -1;
		}

		internal int CompareToLogical(ref CalcEngine.CalcContext context)
		{
			return 1;
		}

		internal int CompareToError(ref CalcEngine.CalcContext context)
		{
			return 1;
		}

		internal int CompareWithValue(SharedStringTable.StringBucket bucket, ref CalcEngine.CalcContext context, FormulaCore.FormulaResult other)
		{
			context.PushSlot();
			FormulaCore.FormulaResult value = context.ActiveSegment;
			this.CopyTo(bucket, ref value.dnp);
			int result = -other.CompareWithText(ref context, ref value.dnp);
			context.PopSlot();
			return result;
		}

		internal bool MatchesPattern(ref CalcEngine.CalcContext context, SharedStringTable.StringBucket bucket, ref EscapedNameBuffer pattern, WorkbookCulture.ArgFlags argFlags)
		{
			// The pattern's chars are passed from index 1 up to CharCount()+1. The stored bytes
			// are passed raw with the IsByteText flag, so the record is never decoded.
			return context.DefaultContext.MatchesCriterion(pattern.GetCharArray(), 1, pattern.CharCount() + 1, bucket.Storage, this.DataOffset, 0, this.GetLength(bucket), argFlags, this.IsByteText);
		}

		internal bool EqualsText(ref CalcEngine.CalcContext context, SharedStringTable.StringBucket bucket, ref EscapedNameBuffer text)
		{
			// Lengths are compared first, so the case-insensitive compare runs only for equal
			// lengths. The stored encoding picks the byte or UTF-16 variant.
			return text.CharCount() == this.GetLength(bucket) && (this.IsByteText ? context.DefaultContext.EqualsSingleByteIgnoreCase(ref text, bucket.Storage, this.DataOffset) : context.DefaultContext.EqualsUtf16IgnoreCase(ref text, bucket.Storage, this.DataOffset));
		}

		internal bool ToLogical(SharedStringTable.StringBucket bucket, ref CalcEngine.CalcContext context)
		{
			this.CopyTo(bucket, ref context.formulaText);
			return context.ParseLogical(ref context.formulaText);
		}

		internal double ToNumber(SharedStringTable.StringBucket bucket, ref CalcEngine.CalcContext context)
		{
			this.CopyTo(bucket, ref context.formulaText);
			return context.ParseNumber(ref context.formulaText);
		}

		internal void WriteTo(SharedStringTable.StringBucket bucket, ref EscapedNameBuffer buffer)
		{
			this.CopyTo(bucket, ref buffer);
		}

		internal void StoreIn(SharedStringTable.StringBucket bucket, ref CalcEngine.CalcContext context, ref Worksheet.ArrayGuard guard, ref double value)
		{
			this.CopyTo(bucket, ref context.formulaText);
			guard.SetText(context.Engine, ref context.formulaText, ref value);
		}

		internal void LoadInto(SharedStringTable.StringBucket bucket, FormulaCore.CalcValue target)
		{
			target.MarkText();
			this.CopyTo(bucket, ref target.dnp);
		}

		internal FormulaCore.FormulaValueKind GetSortKind(ref CalcEngine.CalcContext context)
		{
			return FormulaCore.FormulaValueKind.Text;
		}

		internal void ToNumberOrError(ref CalcEngine.CalcContext context, ref double value)
		{
			// The value is always set to 0. #VALUE! is reported only when the context is
			// read-only.
			value = 0.0;
			if (context.IsReadOnly)
			{
				context.ReportError(SpreadsheetGear.ValueError.Value);
			}
		}

		internal string GetString(SharedStringTable.StringBucket bucket)
		{
			byte[] data = bucket.Storage;
			int length = this.GetLength(bucket);
			bucket.WorkbookSet.addressBuffer.Resize(length);
			char[] chars = bucket.WorkbookSet.addressBuffer.GetCharArray();
			int start = this.DataOffset;
			if (this.IsByteText)
			{
				for (int i = 0; i < length; i++)
				{
					// The buffer's char array is filled from index 1, the same offset that CopyTo,
					// Decode and AppendTo use.
					chars[i + 1] = (char)data[start + i];
				}
			}
			else
			{
				for (int j = 0; j < length; j++)
				{
					chars[j + 1] = (char)(data[start + j * 2] | data[start + j * 2 + 1] << 8);
				}
			}
			return bucket.WorkbookSet.addressBuffer.ToString();
		}

		internal void GetText(SharedStringTable.StringBucket bucket, System.Text.StringBuilder builder)
		{
			int length = this.GetLength(bucket);
			// The builder is sized to the text length first and then overwritten slot by slot, so
			// nothing is appended.
			builder.Length = length;
			byte[] data = bucket.Storage;
			int start = this.DataOffset;
			if (this.IsByteText)
			{
				for (int i = 0; i < length; i++)
				{
					builder[i] = (char)data[start + i];
				}
				return;
			}
			for (int j = 0; j < length; j++)
			{
				builder[j] = (char)(data[start + j * 2] | data[start + j * 2 + 1] << 8);
			}
		}

		internal void CopyTo(SharedStringTable.StringBucket bucket, ref EscapedNameBuffer buffer)
		{
			int length = this.GetLength(bucket);
			// Resize sets the buffer's char count, and the chars are then written from index 1 of
			// its array.
			buffer.Resize(length);
			char[] chars = buffer.GetCharArray();
			byte[] data = bucket.Storage;
			int start = this.DataOffset;
			if (this.IsByteText)
			{
				for (int i = 0; i < length; i++)
				{
					chars[i + 1] = (char)data[start + i];
				}
				return;
			}
			for (int j = 0; j < length; j++)
			{
				chars[j + 1] = (char)(data[start + j * 2] | data[start + j * 2 + 1] << 8);
			}
		}

		internal void GetRawData(SharedStringTable.StringBucket bucket, out byte[] data, out int length, out int start, out bool isByteText)
		{
			data = bucket.Storage;
			length = this.GetLength(bucket);
			start = this.DataOffset;
			isByteText = this.IsByteText;
		}

		internal static void Decode(byte[] data, int length, int start, bool isByteText, ref EscapedNameBuffer buffer)
		{
			buffer.Resize(length);
			char[] chars = buffer.GetCharArray();
			if (isByteText)
			{
				for (int i = 0; i < length; i++)
				{
					chars[i + 1] = (char)data[start + i];
				}
				return;
			}
			for (int j = 0; j < length; j++)
			{
				chars[j + 1] = (char)(data[start + j * 2] | data[start + j * 2 + 1] << 8);
			}
		}

		internal void AppendTo(SharedStringTable.StringBucket bucket, ref EscapedNameBuffer buffer)
		{
			int position = buffer.CharCount();
			int length = this.GetLength(bucket);
			buffer.Resize(position + length);
			char[] chars = buffer.GetCharArray();
			byte[] data = bucket.Storage;
			int start = this.DataOffset;
			// Existing chars stay in place. The increment turns the char count into the array
			// index just after the last char. Example: "ab" sits at indices 1 and 2, so new text
			// starts at 3.
			position++;
			if (this.IsByteText)
			{
				for (int i = 0; i < length; i++)
				{
					chars[position + i] = (char)data[start + i];
				}
				return;
			}
			for (int j = 0; j < length; j++)
			{
				chars[position + j] = (char)(data[start + j * 2] | data[start + j * 2 + 1] << 8);
			}
		}

		internal object GetValue(SharedStringTable.StringBucket bucket, 꼖 engine)
		{
			this.CopyTo(bucket, ref engine.addressBuffer);
			return engine.addressBuffer.ToString();
		}

		internal void CopyInto(SharedStringTable.StringBucket bucket, FormulaCore.CalcValue target)
		{
			target.MarkText();
			this.CopyTo(bucket, ref target.dnp);
		}

		internal int GetHash(SharedStringTable.StringBucket bucket, int index)
		{
			int hash;
			if (this.IsByteText)
			{
				// The hash is taken over the raw stored bytes, using the method that matches the
				// encoding. When the record has pending arguments, their hash is combined in.
				hash = HashHelper.HashBytes(bucket.Storage, this.DataOffset, this.GetLength(bucket));
			}
			else
			{
				hash = HashHelper.HashUtf16(bucket.Storage, this.DataOffset, this.GetLength(bucket));
			}
			if (this.HasFormulas)
			{
				hash = HashHelper.Combine(hash, EscapedNameBuffer.NameEntry.NameEntryArray.ComputeHash(bucket.Owner.GetPendingArguments(index)));
			}
			return hash;
		}

		internal static int ComputeHash(ref EscapedNameBuffer text, EscapedNameBuffer.NameEntry[] entries)
		{
			// Hash for text that is not yet stored: the buffer's hash, combined with the entries'
			// hash when entries are given.
			int hash = text.GetHashCode();
			if (entries != null)
			{
				hash = HashHelper.Combine(hash, EscapedNameBuffer.NameEntry.NameEntryArray.ComputeHash(entries));
			}
			return hash;
		}

		internal bool Matches(SharedStringTable.StringBucket bucket, int index, ref EscapedNameBuffer text, bool exact, EscapedNameBuffer.NameEntry[] entries)
		{
			if (!this.EqualsChars(bucket, index, ref text))
			{
				return false;
			}
			// A record without pending arguments matches only null entries. A record with them
			// needs non-null entries that compare equal.
			if (!this.HasFormulas)
			{
				if (entries != null)
				{
					return false;
				}
			}
			else if (entries == null)
			{
				return false;
			}
			return !this.HasFormulas || EscapedNameBuffer.NameEntry.NameEntryArray.AreEqual(bucket.Owner.GetPendingArguments(index), entries);
		}

		internal bool EqualsChars(SharedStringTable.StringBucket bucket, int index, ref EscapedNameBuffer text)
		{
			int length = this.GetLength(bucket);
			if (length != text.CharCount())
			{
				return false;
			}
			byte[] data = bucket.Storage;
			int start = this.DataOffset;
			if (this.IsByteText)
			{
				for (int i = 0; i < length; i++)
				{
					// Each stored byte is compared with a char, so any char above 255 never
					// matches a byte-text record.
					if (data[start + i] != text.GetChar(i))
					{
						return false;
					}
				}
			}
			else
			{
				for (int j = 0; j < length; j++)
				{
					if ((ushort)(data[start + j * 2] | data[start + j * 2 + 1] << 8) != text.GetChar(j))
					{
						return false;
					}
				}
			}
			return true;
		}

		internal bool EqualsRecord(SharedStringTable.StringBucket bucket, int index, ref Worksheet.CellRecord other, SharedStringTable.StringBucket otherBucket, int otherIndex)
		{
			if (bucket == otherBucket)
			{
				return index != otherIndex;
			}
			int length = this.GetLength(bucket);
			// Comparing KindBits checks the encoding and formula flags together, so byte and
			// UTF-16 copies of the same text are unequal. The raw data bytes are compared next,
			// then the pending arguments.
			if (length != other.GetLength(otherBucket) || this.KindBits != other.KindBits)
			{
				return false;
			}
			if (!Utilities.AreEqual(bucket.Storage, this.DataOffset, otherBucket.Storage, other.DataOffset, this.IsByteText ? length : (length * 2)))
			{
				return false;
			}
			if (this.HasFormulas && !EscapedNameBuffer.NameEntry.NameEntryArray.AreEqual(bucket.Owner.GetPendingArguments(index), otherBucket.Owner.GetPendingArguments(otherIndex)))
			{
				return false;
			}
			return true;
		}

		internal EscapedNameBuffer.NameEntry[] GetEntries(SharedStringTable table, int index)
		{
			if (this.HasFormulas)
			{
				// Returns null for a record without pending arguments.
				return table.GetPendingArguments(index);
			}
			return null;
		}

		internal bool Accept(SharedStringTable.StringBucket bucket, ref CalcEngine.CalcContext context, ref CalcEngine.CellRule rule)
		{
			// Hands this record to the rule by reference, together with its bucket and the
			// context.
			return rule.MatchCell(bucket, ref context, ref this);
		}

		internal void SetFlags(int value)
		{
			this.flags = (uint)value;
		}

		internal void Allocate(SharedStringTable.StringBucket bucket, int index, int length, bool isByteText, EscapedNameBuffer.NameEntry[] entries, int initialFlags)
		{
			this.flags = (uint)initialFlags;
			if (isByteText)
			{
				this.flags |= FlagIsByteText;
			}
			// Example: 300 UTF-16 chars need 600 bytes plus a 6-byte long header, so 606 bytes are
			// allocated. 200 byte chars fit a short header, giving 202.
			int byteLength = isByteText ? length : (length * 2);
			int headerSize = ShortDataOffset;
			if (!this.FitsShortHeader(length))
			{
				headerSize = LongDataOffset;
				this.flags |= FlagIsLongHeader;
			}
			this.offset = bucket.Allocate(headerSize + byteLength);
			// A count of 0 never promotes the header, and the shared flag stays clear until the
			// first AddReference.
			this.SetReferenceCount(bucket, 0u);
			this.SetLength(bucket, length);
			if (entries != null)
			{
				bucket.Owner.AddPendingArguments(index, entries);
				this.flags |= FlagHasFormulas;
			}
		}

		internal void Store(SharedStringTable.StringBucket bucket, int index, ref EscapedNameBuffer text, bool isByteText, EscapedNameBuffer.NameEntry[] entries, int initialFlags)
		{
			int length = text.CharCount();
			this.Allocate(bucket, index, length, isByteText, entries, initialFlags);
			byte[] data = bucket.Storage;
			int start = this.DataOffset;
			if (isByteText)
			{
				for (int i = 0; i < length; i++)
				{
					// Byte text keeps only the low byte of each char.
					data[start + i] = (byte)text.GetChar(i);
				}
				return;
			}
			for (int j = 0; j < length; j++)
			{
				// Low byte first, then high byte, the order every reader here decodes.
				data[start + j * 2] = (byte)text.GetChar(j);
				data[start + j * 2 + 1] = (byte)(text.GetChar(j) >> 8);
			}
		}

		internal void Store(SharedStringTable.StringBucket bucket, int index, ref Worksheet.CellRecord source, SharedStringTable.StringBucket sourceBucket, EscapedNameBuffer.NameEntry[] entries, int initialFlags)
		{
			int length = source.GetLength(sourceBucket);
			bool isByteText = source.IsByteText;
			this.Allocate(bucket, index, length, isByteText, entries, initialFlags);
			// The encoding comes from the source, so a raw byte copy needs no conversion. The byte
			// count is 1 or 2 per char, using the flag that Allocate just copied from the source.
			global::ArrayUtil.Copy(sourceBucket.Storage, source.DataOffset, bucket.Storage, this.DataOffset, this.IsByteText ? length : (length * 2));
		}
	}
}
