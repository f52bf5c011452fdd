/*
 * Reads and writes a stream of BIFF records, each a 2-byte type and a 2-byte length followed by a
 * body of at most MaxRecordData bytes. On read, ReadRecordHeader loads one body into Buffer
 * between Position and DataEnd and decrypts it once InitDecryption has set the cipher; the string
 * readers follow text across Continue records. On write, BeginRecord reserves a header, data goes
 * in, and EndRecord fills in the length and encrypts once WriteFilePass has set the cipher;
 * ContinueRecord splits long data. The cipher is shared by both directions and only affects
 * records closed or read after it is created. The patch methods rewrite bytes already emitted,
 * whether still buffered or already flushed.
 */
using System;

internal class BiffRecordStream : BiffStreamBase
{
	internal const int MaxUShort = 65535;
	internal const int UShortRange = 65536;
	internal const int MaxByte = 255;
	internal const int ByteRange = 256;
	internal const int MaxWord = 65535;
	internal const int ByteMask = 255;
	internal const int SignBit16 = 32768;
	internal const int Bit14Flag = 16384;
	/// <summary>
	/// Largest body one record may hold. The space checks in EnsureSpace, WriteString and
	/// WriteStringBody subtract the current length from it, and BeginRecord flushes so a body of
	/// this size always fits.
	/// </summary>
	internal const int MaxRecordData = 8224;

	internal bool IsDirty2;
	internal static int InstanceCount;

	private RecordCipher cipher;
	private DrawingRecords.DrawingStream chartDrawing;
	private DrawingRecords.DrawingStream sheetDrawing;
	private DrawingRecords.DrawingStream workbookDrawing;
	private DrawingRecords.DrawingStream embeddedChartDrawing;
	private RecordType currentRecordType;
	private SharedStringTable.TableSummary tableSummary;
	/// <summary>
	/// Type given to the record ContinueRecord opens. When it is HfPicture, each split also repeats
	/// the HfPicture prefix.
	/// </summary>
	private RecordType continuationType = RecordType.Continue;

	internal BiffRecordStream() : base(MaxRecordData)
	{
	}

	internal RecordType CurrentRecordType
	{
		get { return currentRecordType; }
	}

	internal RecordType ContinuationType
	{
		get { return continuationType; }
		set { continuationType = value; }
	}

	/// <summary>The bytes left in the record being read.</summary>
	internal int RemainingLength()
	{
		return Remaining;
	}

	internal bool HasRemaining()
	{
		return Remaining != 0;
	}

	/// <summary>The bytes written so far into the record being written, after its header.</summary>
	internal int CurrentRecordLength()
	{
		return Remaining;
	}

	/// <summary>
	/// Starts a continuation when fewer than needed bytes are left in the current body; for
	/// example, 8220 bytes used and 8 needed leaves 4, so a new record opens.
	/// </summary>
	internal void EnsureSpace(int needed)
	{
		if (MaxRecordData - CurrentRecordLength() < needed)
		{
			ContinueRecord();
		}
	}

	/// <summary>
	/// Created on first use and reused afterwards. An active layer whose worksheet is not
	/// CurrentContext is cleared, so a layer from an earlier sheet is not carried into the next
	/// one.
	/// </summary>
	internal DrawingRecords.DrawingStream GetChartDrawing()
	{
		if (chartDrawing != null)
		{
			if (chartDrawing.ActiveLayer != null && (object)chartDrawing.ActiveLayer.GetWorksheet() != (object)CurrentContext)
			{
				chartDrawing.ActiveLayer = null;
			}
			return chartDrawing;
		}
		return chartDrawing = new DrawingRecords.DrawingStream(this, ShapeFactory.ShapeClientKind.Chart);
	}

	internal DrawingRecords.DrawingStream GetSheetDrawing()
	{
		if (sheetDrawing != null)
		{
			if (sheetDrawing.ActiveLayer != null && (object)sheetDrawing.ActiveLayer.GetWorksheet() != (object)CurrentContext)
			{
				sheetDrawing.ActiveLayer = null;
			}
			return sheetDrawing;
		}
		return sheetDrawing = new DrawingRecords.DrawingStream(this, ShapeFactory.ShapeClientKind.Worksheet);
	}

	/// <summary>
	/// Same reuse as the sheet version, except the active layer is kept only while its owner
	/// workbook is Workbook.
	/// </summary>
	internal DrawingRecords.DrawingStream GetWorkbookDrawing()
	{
		if (workbookDrawing != null)
		{
			if (workbookDrawing.ActiveLayer != null && (object)workbookDrawing.ActiveLayer.OwnerWorkbook() != (object)Workbook)
			{
				workbookDrawing.ActiveLayer = null;
			}
			return workbookDrawing;
		}
		return workbookDrawing = new DrawingRecords.DrawingStream(this, ShapeFactory.ShapeClientKind.쀉);
	}

	/// <summary>
	/// Unlike the other getters, the reused stream keeps its active layer whatever the current
	/// context.
	/// </summary>
	internal DrawingRecords.DrawingStream GetEmbeddedChartDrawing()
	{
		if (embeddedChartDrawing != null)
		{
			return embeddedChartDrawing;
		}
		return embeddedChartDrawing = new DrawingRecords.DrawingStream(this, ShapeFactory.ShapeClientKind.Chart);
	}

	/// <summary>
	/// Expects the current record to be the FilePass just read: the cipher is built from its body
	/// bytes, Position to DataEnd. Every record read after this is decrypted in ReadRecordHeader.
	/// </summary>
	internal void InitDecryption()
	{
		int start = Position;
		cipher = new RecordCipher(start, Buffer, Position, DataEnd - Position, Document.nameCache, Document.GetLocale());
		if (Workbook != null)
		{
			// The workbook learns whether the Primary cipher kind was found.
			Workbook.SetEncryption(Document.nameCache, cipher.Kind == RecordCipher.CipherKind.Primary);
		}
	}

	/// <summary>
	/// Opens the FilePass record before creating the cipher, so start is the body offset. EndRecord
	/// never encrypts FilePass, so its header data stays readable while every later record is
	/// encrypted.
	/// </summary>
	internal void WriteFilePass(MathUtil.WellRandom random, PasswordKey password)
	{
		BeginRecord(RecordType.FilePass);
		int start = Position;
		cipher = new RecordCipher(random, Workbook.UseStrongEncryption ? RecordCipher.CipherKind.Primary : RecordCipher.CipherKind.Secondary, start, password);
		cipher.WriteHeader(this);
		EndRecord();
	}

	/// <summary>
	/// Leaves streamPosition untouched when there is no cipher. The extra 4 accounts for the record
	/// header in front of the current body.
	/// </summary>
	internal void GetStreamPosition(ref RecordCipher.StreamPosition streamPosition)
	{
		if (cipher != null)
		{
			streamPosition = cipher.GetPosition(CurrentRecordLength() + 4);
		}
	}

	/// <summary>
	/// The base stream position marks where Buffer index 0 sits (WriteAt uses the same mapping), so
	/// adding DataEnd gives the absolute offset of the end of the current data.
	/// </summary>
	internal uint StreamOffset()
	{
		return (uint)BaseStream.Position + (uint)DataEnd;
	}

	/// <summary>
	/// A new header is accepted only as a continuation of the previous record. That means a
	/// Continue record, a repeat of MsoDrawing, MsoDrawingGroup or GelFrame, or an HfPicture record
	/// carrying the prefix written by ContinueRecord; anything else is reported as corrupt data.
	/// </summary>
	internal override void NextRecord()
	{
		RecordType previous = CurrentRecordType;
		ReadRecordHeader();
		if (CurrentRecordType == RecordType.Continue
			|| (previous == RecordType.MsoDrawing && CurrentRecordType == RecordType.MsoDrawing)
			|| (previous == RecordType.MsoDrawingGroup && CurrentRecordType == RecordType.MsoDrawingGroup)
			|| (previous == RecordType.GelFrame && CurrentRecordType == RecordType.GelFrame))
		{
			return;
		}
		// Reads the HfPicture prefix: its first word must equal the HfPicture type, then 10 bytes
		// are skipped and the flag byte is checked for the value-4 bit.
		if (CurrentRecordType == RecordType.HfPicture && previous == RecordType.HfPicture && base.ReadUInt16() == (int)RecordType.HfPicture)
		{
			Skip(10);
			byte flags = base.ReadByte();
			Skip(1);
			if ((flags & 4) != 0)
			{
				return;
			}
		}
		OnCorruptData();
	}

	internal FontRecord ReadFont()
	{
		// The top bit is masked off. Indices 0 to 3 are used as they are. Index 4, or one past the
		// font list count, falls back to entry 0. Higher indices are shifted down one, for example
		// 5 becomes 4. WriteFontIndex applies the inverse.
		int index = base.ReadUInt16() & 32767;
		if (index >= 4)
		{
			if (index == 4 || index > Cache.FontList.Count)
			{
				index = 1;
			}
			index--;
		}
		return Cache.FontList[index];
	}

	internal void ReadRecordHeader()
	{
		// The header and then the whole body are made available in Buffer before any field is
		// read. Afterwards Position is the body start, and DataEnd and ReadPosition are its end.
		EnsureReadAhead(4);
		currentRecordType = (RecordType)ArrayUtil.ReadUInt16(Buffer, ReadPosition);
		int length = ArrayUtil.ReadUInt16(Buffer, ReadPosition + 2);
		ReadPosition += 4;
		EnsureReadAhead(length);
		Position = ReadPosition;
		ReadPosition = DataEnd = Position + length;
		if (cipher != null)
		{
			// The cipher is told where the record starts, counting its header. Bof and
			// InterfaceHdr bodies are passed to SkipBytes instead of being decrypted, so the
			// cipher still advances past them.
			int headerStart = Position - 4;
			cipher.StartRecord(headerStart, length);
			if (currentRecordType == RecordType.InterfaceHdr || currentRecordType == RecordType.Bof)
			{
				cipher.SkipBytes(length);
				return;
			}
			cipher.Decrypt(Buffer, Position, DataEnd);
		}
	}

	/// <summary>
	/// The offset is relative to the body start. The word at the offset and the byte at +2 are kept
	/// in SavedMark and SavedLimit, the style index is read at +4, and the resulting format is
	/// applied to Context.
	/// </summary>
	internal void AddFormattingRun(int offset)
	{
		offset += Position;
		SavedMark = ArrayUtil.ReadUInt16(Buffer, offset);
		SavedLimit = Buffer[offset + 2];
		SelectStyleAt(offset + 4);
		Context.SetCellFormatIfDifferent(SavedMark, SavedLimit, settings);
	}

	/// <summary>
	/// Returns the bytes consumed: 2 for the count, 1 for the flag byte, then the characters. For
	/// example, 5 compressed characters give 8. A record that ends right after a nonzero count is
	/// corrupt.
	/// </summary>
	internal int ReadString(ref EscapedNameBuffer buffer)
	{
		int count = base.ReadUInt16();
		if (HasRemaining())
		{
			int flags = base.ReadByte();
			return 3 + ReadStringChars(count, flags, ref buffer);
		}
		if (count != 0)
		{
			OnCorruptData();
		}
		return 2;
	}

	/// <summary>
	/// The loop takes as many characters as the current body still holds: one byte each when flags
	/// is 0, two otherwise. If characters remain, it moves to the next record. The return value is
	/// computed from the starting flags.
	/// </summary>
	internal int ReadStringChars(int count, int flags, ref EscapedNameBuffer buffer)
	{
		int byteCount = flags == 0 ? count : count * 2;
		bool append = false;
		while (true)
		{
			int chunk;
			if (flags == 0)
			{
				chunk = Math.Min(count, DataEnd - Position);
				if (append)
				{
					buffer.AppendCompressed(Buffer, Position, chunk);
				}
				else
				{
					buffer.SetCompressed(Buffer, Position, chunk);
				}
				Position += chunk;
			}
			else
			{
				chunk = Math.Min(count, DataEnd - Position >> 1);
				if (append)
				{
					buffer.AppendUnicode(Buffer, Position, chunk);
				}
				else
				{
					buffer.SetUnicode(Buffer, Position, chunk);
				}
				Position += chunk << 1;
			}
			count -= chunk;
			if (count == 0)
			{
				break;
			}
			// The next record must be a Continue with data. Its first byte replaces the flags only
			// when it is 0 or 1. Otherwise the byte is left in place as character data under the
			// previous flags.
			ReadRecordHeader();
			if (CurrentRecordType != RecordType.Continue || RemainingLength() == 0)
			{
				OnCorruptData();
			}
			int nextFlags = PeekByte(0);
			if (nextFlags <= 1)
			{
				flags = nextFlags;
				Skip(1);
			}
			append = true;
		}
		return byteCount;
	}

	/// <summary>
	/// Like ReadStringChars, but only bit 0 of flags selects the encoding, and every Continue
	/// record is taken to begin with a flag byte. For example, 10 two-byte characters with 12 body
	/// bytes left read 6 here and 4 after the continuation's flag byte.
	/// </summary>
	internal void ReadStringBody(int count, int flags, ref EscapedNameBuffer buffer)
	{
		buffer.SetLength(0);
		buffer.EnsureCapacity(count);
		bool append = false;
		while (true)
		{
			if ((flags & 1) == 0)
			{
				int chunk = Math.Min(count, DataEnd - Position);
				if (!append)
				{
					buffer.SetCompressed(Buffer, Position, chunk);
				}
				else
				{
					buffer.AppendCompressed(Buffer, Position, chunk);
				}
				Position += chunk;
				if ((count -= chunk) == 0)
				{
					return;
				}
			}
			else
			{
				int chunk = Math.Min(count, DataEnd - Position >> 1);
				if (!append)
				{
					buffer.SetUnicode(Buffer, Position, chunk);
				}
				else
				{
					buffer.AppendUnicode(Buffer, Position, chunk);
				}
				Position += chunk << 1;
				if ((count -= chunk) == 0)
				{
					break;
				}
			}
			ReadRecordHeader();
			if (CurrentRecordType != RecordType.Continue)
			{
				OnCorruptData();
			}
			flags = base.ReadByte();
			append = true;
		}
	}

	internal void ReadSharedStrings(SharedStringTable table, ref bool flag)
	{
		// The table parses itself from this stream, and the offsets it returns are stored in
		// Offsets.
		Offsets = table.ReadBinary(this, ref flag);
	}

	internal int ReadMappedUInt16()
	{
		return FormulaCore.AreaReferencePtg.AreaEndPtg.ToSheetIndex(base.ReadUInt16());
	}

	/// <summary>
	/// Reads count pairs of a 16-bit position and a font. A position past maxPosition is corrupt. A
	/// run whose font is the same object as the previous run's is dropped, so fonts A, A, B give 2
	/// runs. The array is then trimmed and count updated. A count of 0 returns null.
	/// </summary>
	internal EscapedNameBuffer.NameEntry[] ReadRuns(ref int count, int maxPosition)
	{
		EscapedNameBuffer.NameEntry[] runs = null;
		if (count != 0)
		{
			runs = new EscapedNameBuffer.NameEntry[count];
			FontRecord previous = null;
			int used = 0;
			for (int i = 0; i < count; i++)
			{
				ushort runPosition = base.ReadUInt16();
				FontRecord font = ReadFont();
				if (runPosition > maxPosition)
				{
					OnCorruptData();
				}
				if ((object)font != (object)previous)
				{
					runs[used++].Set(runPosition, font);
					previous = font;
				}
			}
			if (used != count)
			{
				EscapedNameBuffer.NameEntry[] trimmed = new EscapedNameBuffer.NameEntry[used];
				ArrayUtil.Copy(runs, trimmed, used);
				runs = trimmed;
				count = used;
			}
		}
		return runs;
	}

	internal void SelectStyle(int offset)
	{
		SelectStyleAt(offset + Position);
	}

	/// <summary>
	/// The two bytes at offset form a little-endian index into the cell format list.
	/// </summary>
	private void SelectStyleAt(int offset)
	{
		int index = Buffer[offset] | Buffer[offset + 1] << 8;
		settings = Cache.CellFormatList[index];
		// A style record, or one without a number format or font, is replaced by the workbook
		// default, so callers always get a usable cell format.
		if (settings.IsCellStyleXf() || settings.NumberFormat() == null || settings.Font() == null)
		{
			settings = Workbook.GetDefaultFormat();
		}
	}

	internal ColorSpec ReadRgbColor()
	{
		int value = base.ReadInt32();
		// Bits 16 to 23 become the first component and the low byte the last. Value 0x112233 gives
		// 0x11, 0x22, 0x33.
		return ColorSpec.FromRgb(value >> 16 & 255, value >> 8 & 255, value & 255);
	}

	/// <summary>
	/// Reads 16 bytes: the kind in the low byte of a word, a signed tint, a 32-bit value and 8
	/// skipped bytes.
	/// </summary>
	internal ColorSpec ReadFullColor()
	{
		ColorSpec.ColorKind kind = (ColorSpec.ColorKind)(byte)base.ReadUInt16();
		int tint = base.ReadInt16();
		int value = base.ReadInt32();
		Skip(8);
		switch (kind)
		{
			case ColorSpec.ColorKind.Automatic:
				return ColorSpec.eef;
			case ColorSpec.ColorKind.Indexed:
				return ColorSpec.FromPaletteIndex(value);
			case ColorSpec.ColorKind.Rgb:
				// The component order is the reverse of ReadRgbColor's: value 0x112233 gives 0x33,
				// 0x22, 0x11.
				return ColorSpec.FromRgb(value & 255, value >> 8 & 255, value >> 16 & 255);
			case ColorSpec.ColorKind.Theme:
				SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex = (SpreadsheetGear.Themes.ColorSchemeIndex)value;
				// The theme index passes through SwapLightDark before the color is built. The tint
				// is used only for theme colors.
				ColorSchemeMapper.SwapLightDark(ref schemeIndex);
				return ColorSpec.FromTheme(schemeIndex, tint);
			default:
				OnCorruptData();
				return ColorSpec.eef;
		}
	}

	internal void BeginRecord(RecordType type)
	{
		// Flushes first when a full-size body and its header would not fit below 16384 from
		// Position. For example, Position 8200 gives 8200 + 8224 + 4 = 16428, so the buffer is
		// flushed.
		if (Position + MaxRecordData + 4 > 16384)
		{
			base.Flush();
		}
		Buffer[Position] = (byte)type;
		Buffer[Position + 1] = (byte)((int)type >> 8);
		// The two length bytes are left for EndRecord to fill in. From here Position marks the
		// body start, and DataEnd grows as data is written.
		Position += 4;
		DataEnd = Position;
	}

	internal override void OnCorruptData()
	{
		Document.ThrowCorruptStream();
	}

	internal override void ReportError(string message)
	{
		Document.ThrowIOException(message);
	}

	[System.Diagnostics.Conditional("DEBUG")]
	internal void Trace(string message)
	{
	}

	/// <summary>
	/// Closes the current record, with its length and encryption, before opening the next one, so
	/// each piece is a complete record of its own.
	/// </summary>
	internal override void ContinueRecord()
	{
		EndRecord();
		BeginRecord(ContinuationType);
		// An HfPicture continuation repeats the 14-byte HfPicture prefix. Flag value 6 sets bit 4,
		// and NextRecord checks that bit to accept the record as a continuation.
		if (ContinuationType == RecordType.HfPicture)
		{
			base.WriteUInt16((int)RecordType.HfPicture);
			base.WriteZeros(10);
			WriteByte(6);
			base.WriteZeros(1);
		}
	}

	/// <summary>
	/// Bytes before the base stream position are already flushed: they are written there directly
	/// and the stream position is restored. The rest go into Buffer at position minus that offset.
	/// For example, with 1000 flushed, position 998 and count 4, 2 bytes go to the stream and 2 to
	/// Buffer[0] and Buffer[1].
	/// </summary>
	internal void WriteAt(byte[] data, int offset, int count, uint position)
	{
		int flushed = (int)BaseStream.Position;
		if (position < flushed)
		{
			int direct = Math.Min(count, flushed - (int)position);
			BaseStream.Position = position;
			BaseStream.Write(data, offset, direct);
			BaseStream.Position = flushed;
			count -= direct;
			if (count == 0)
			{
				return;
			}
			offset += direct;
			position += (uint)direct;
		}
		ArrayUtil.Copy(data, offset, Buffer, (int)(position - flushed), count);
	}

	internal void WriteBof(BiffStreamBase.BiffSheetType sheetType)
	{
		// The body holds sheetType between fixed constant fields. EndRecord leaves Bof bodies
		// unencrypted.
		BeginRecord(RecordType.Bof);
		base.WriteUInt16(1536);
		base.WriteUInt16((int)sheetType);
		base.WriteUInt32(130883497u);
		base.WriteUInt32(65737u);
		base.WriteUInt32(1030u);
		EndRecord();
	}

	internal void WriteFontIndex(FontRecord font)
	{
		int index = font.GetIndex();
		// Skips index 4, the inverse of ReadFont: font 4 is written as 5, and ReadFont turns 5
		// back into 4.
		base.WriteUInt16(index >= 4 ? index + 1 : index);
	}

	internal void EndRecord()
	{
		// The body length is written into the two bytes reserved by BeginRecord.
		int length = DataEnd - Position;
		Buffer[Position - 2] = (byte)length;
		Buffer[Position - 1] = (byte)(length >> 8);
		if (cipher != null)
		{
			RecordType type = (RecordType)(Buffer[Position - 4] | Buffer[Position - 3] << 8);
			switch (type)
			{
				case RecordType.FilePass:
					break;
				case RecordType.InterfaceHdr:
				case RecordType.Bof:
					// BytesFlushed plus Position minus 4 is the absolute offset of the record
					// header. FilePass is neither started nor encrypted, Bof and InterfaceHdr only
					// advance the cipher, and every other body is encrypted in place.
					cipher.StartRecord(BytesFlushed + Position - 4, length);
					cipher.SkipBytes(length);
					break;
				default:
					cipher.StartRecord(BytesFlushed + Position - 4, length);
					cipher.Encrypt(Buffer, Position, DataEnd);
					break;
			}
		}
		// Moving Position to DataEnd makes the next BeginRecord start right after this record.
		Position = DataEnd;
	}

	/// <summary>
	/// Writes 5 bytes: the value word, the flag byte and the format index.
	/// </summary>
	internal void WriteCellPrefix(int value, int flags, CellFormat format)
	{
		base.WriteUInt16(value);
		WriteByte(flags);
		base.WriteUInt16(format.GetIndex());
	}

	internal int WriteString(ref EscapedNameBuffer buffer)
	{
		int length = buffer.Length();
		// The count and flag byte, 3 bytes, must go in the same record. The characters themselves
		// are written without any continuation check here.
		if (MaxRecordData - CurrentRecordLength() < 3)
		{
			ContinueRecord();
		}
		base.WriteUInt16(length);
		// Flag 1 selects two bytes per character when the text cannot be stored one byte per
		// character.
		int flags = !buffer.IsCompressible() ? 1 : 0;
		WriteByte(flags);
		return 3 + WriteStringChars(ref buffer, length, flags);
	}

	internal int WriteStringChars(ref EscapedNameBuffer buffer, int count, int flags)
	{
		if (flags == 0)
		{
			for (int i = 0; i < count; i++)
			{
				WriteByte(buffer.CharAt(i));
			}
			return count;
		}
		for (int i = 0; i < count; i++)
		{
			base.WriteUInt16(buffer.CharAt(i));
		}
		return count * 2;
	}

	/// <summary>
	/// Passing -1 lets WriteStringBody choose and write the first flag byte itself, so the text can
	/// be split across records.
	/// </summary>
	internal void WriteContinuableString(ref EscapedNameBuffer buffer)
	{
		int length = buffer.Length();
		base.WriteUInt16(length);
		WriteStringBody(length, -1, ref buffer);
	}

	/// <summary>
	/// With flags 0 or more, the caller has already written the first flag byte. Each pass writes
	/// as many characters as the body has room for. Each continuation then gets a fresh flag byte,
	/// chosen from the characters that fit after it. For example, 5 bytes of room hold 2 two-byte
	/// characters.
	/// </summary>
	internal void WriteStringBody(int count, int flags, ref EscapedNameBuffer buffer)
	{
		int index = 0;
		while (true)
		{
			if (flags >= 0)
			{
				int chunk;
				if ((flags & 1) == 0)
				{
					chunk = Math.Min(count, MaxRecordData - (DataEnd - Position));
					int end = index + chunk;
					while (index < end)
					{
						WriteByte(buffer.CharAt(index++));
					}
				}
				else
				{
					chunk = Math.Min(count, MaxRecordData - (DataEnd - Position) >> 1);
					int end = index + chunk;
					while (index < end)
					{
						base.WriteUInt16(buffer.CharAt(index++));
					}
				}
				if ((count -= chunk) == 0)
				{
					break;
				}
				ContinueRecord();
			}
			// One byte of room is reserved for the flag byte itself. Only the characters that fit
			// afterwards are checked for whether they can be stored one byte each.
			int available = Math.Min(count, MaxRecordData - (DataEnd - Position) - 1);
			flags = !buffer.IsCompressible(index, available) ? 1 : 0;
			WriteByte(flags & 1);
		}
	}

	/// <summary>
	/// The value is stored little-endian at an absolute stream offset that was written earlier.
	/// </summary>
	internal void PatchUInt16(uint position, int value)
	{
		ScratchBuffer[0] = (byte)value;
		ScratchBuffer[1] = (byte)(value >> 8);
		WriteAt(ScratchBuffer, 0, 2, position);
	}

	internal void PatchUInt32(uint position, uint value)
	{
		ScratchBuffer[0] = (byte)value;
		ScratchBuffer[1] = (byte)(value >> 8);
		ScratchBuffer[2] = (byte)(value >> 16);
		ScratchBuffer[3] = (byte)(value >> 24);
		WriteAt(ScratchBuffer, 0, 4, position);
	}

	/// <summary>
	/// Offsets before the start of the current record belong to records EndRecord has already
	/// encrypted. So the value is encrypted at the saved streamPosition from GetStreamPosition
	/// before it is written. Values inside the current record stay plain, because EndRecord will
	/// encrypt them.
	/// </summary>
	internal void PatchEncryptedUInt32(ref RecordCipher.StreamPosition streamPosition, uint position, uint value)
	{
		ScratchBuffer[0] = (byte)value;
		ScratchBuffer[1] = (byte)(value >> 8);
		ScratchBuffer[2] = (byte)(value >> 16);
		ScratchBuffer[3] = (byte)(value >> 24);
		if (cipher != null)
		{
			uint recordStart = StreamOffset() - (uint)CurrentRecordLength();
			if (position < recordStart)
			{
				cipher.EncryptAt(ref streamPosition, ScratchBuffer, 0, 4);
			}
		}
		WriteAt(ScratchBuffer, 0, 4, position);
	}

	internal void WriteFormatIndex(CellFormat format)
	{
		base.WriteUInt16(format.GetIndex());
	}

	/// <summary>
	/// Begin and End are written with empty bodies.
	/// </summary>
	internal void WriteBegin()
	{
		BeginRecord(RecordType.Begin);
		EndRecord();
	}

	internal void WriteEnd()
	{
		BeginRecord(RecordType.End);
		EndRecord();
	}

	internal void SetTableSummary(SharedStringTable.TableSummary summary)
	{
		tableSummary = summary;
	}

	/// <summary>
	/// Requires SetTableSummary to have been called first.
	/// </summary>
	internal int LookupSummary(int index)
	{
		return tableSummary.Map(index);
	}

	/// <summary>
	/// Values are the 16-bit type codes in record headers. CodePage and CodePage2 share 66, and
	/// ParamQry and SxExt share 220, so comparisons cannot tell those pairs apart.
	/// </summary>
	internal enum RecordType
	{
		DateMode = 34,
		AddIn = 135,
		AddMenu = 194,
		Array = 545,
		AutoFilter = 158,
		AutoFilterInfo = 157,
		AutoFilter12 = 2174,
		ContinueFrt12 = 2175,
		Backup = 64,
		Blank = 513,
		Bof = 2057,
		BookBool = 218,
		BookExt = 2147,
		BoolErr = 517,
		BottomMargin = 41,
		BoundSheet = 133,
		CalcCount = 12,
		CalcMode = 13,
		Cf = 433,
		ClrtClient = 4188,
		CondFmt = 432,
		CodePage = 66,
		CodePage2 = 66,
		ColInfo = 125,
		Compat12 = 2188,
		CompressPictures = 2203,
		Continue = 60,
		CoordList = 169,
		Country = 140,
		Crn = 90,
		DbCell = 215,
		DCon = 80,
		DConBin = 437,
		DConName = 82,
		DConRef = 81,
		DefaultRowHeight = 549,
		DefColWidth = 85,
		DelMenu = 195,
		Delta = 16,
		Dimensions = 512,
		DocRoute = 184,
		Dsf = 353,
		Dv = 446,
		DVal = 434,
		Edg = 136,
		Eof = 10,
		ExternCount = 22,
		ExternName = 35,
		ExternSheet = 23,
		ExtSst = 255,
		FeatHeadr = 2151,
		FilePass = 47,
		FileSharing = 91,
		FileSharing2 = 421,
		FilterMode = 155,
		FnGroupCount = 156,
		FnGroupName = 154,
		ForceFullCalculation = 2211,
		Font = 49,
		Footer = 21,
		Format = 1054,
		Formula = 6,
		FormulaBiff4 = 1030,
		Gcw = 171,
		GridSet = 130,
		Guts = 128,
		HCenter = 131,
		Header = 20,
		HideObj = 141,
		HLink = 440,
		HLinkTooltip = 2048,
		HorizontalPageBreaks = 27,
		ImData = 127,
		Index = 523,
		InterfaceEnd = 226,
		InterfaceHdr = 225,
		Iteration = 17,
		Label = 516,
		LabelSst = 253,
		LeftMargin = 38,
		LhnGraph = 149,
		LhRecord = 148,
		Lpr = 152,
		MergeCells = 229,
		Mms = 193,
		MsoDrawing = 236,
		MsoDrawingGroup = 235,
		MsoDrawingSelection = 237,
		MtrSettings = 2202,
		MulBlank = 190,
		MulRk = 189,
		Name = 24,
		Note = 28,
		Number = 515,
		Obj = 93,
		ObjProtect = 99,
		ObProj = 211,
		ObNoMacros = 445,
		OleSize = 222,
		Palette = 146,
		Pane = 65,
		ParamQry = 220,
		Password = 19,
		Phonetic = 239,
		Pls = 77,
		Plv = 2187,
		Precision = 14,
		PrintGridLines = 43,
		PrintHeaders = 42,
		Protect = 18,
		Prot4Rev = 431,
		Prot4RevPass = 444,
		Qsi = 429,
		RecipName = 185,
		RecalcId = 449,
		RefMode = 15,
		RefreshAll = 439,
		RightMargin = 39,
		Rk = 638,
		Row = 520,
		RString = 214,
		SaveRecalc = 95,
		Scenario = 175,
		ScenMan = 174,
		ScenProtect = 221,
		Scl = 160,
		Selection = 29,
		Setup = 161,
		SheetExt = 2146,
		ShrFmla = 1212,
		Sort = 144,
		Sound = 150,
		Sst = 252,
		StandardWidth = 153,
		String = 519,
		Style = 659,
		StyleExt = 2194,
		Sub = 145,
		SupBook = 430,
		SxDb = 198,
		SxDbEx = 290,
		SxDi = 197,
		SxEx = 241,
		SxExt = 220,
		SxFdbType = 443,
		SxFilt = 242,
		SxFormat = 251,
		SxFormula = 259,
		SxFmla = 249,
		SxIdStm = 213,
		SxIvd = 180,
		SxLi = 181,
		SxName = 246,
		SxPair = 248,
		SxPi = 182,
		SxRule = 240,
		SxString = 205,
		SxSelect = 247,
		SxTbl = 208,
		SxTbpg = 210,
		SxTbrgiitm = 209,
		SxVd = 177,
		SxVdEx = 256,
		SxVi = 178,
		SxView = 176,
		SxVs = 227,
		TabId = 317,
		TabIdConf = 234,
		Table = 566,
		TableStyles = 2190,
		Template = 96,
		Theme = 2198,
		TopMargin = 40,
		Txo = 438,
		UdDesc = 223,
		Uncalced = 94,
		UserBView = 425,
		UserSViewBegin = 426,
		UserSViewEnd = 427,
		UsesElfs = 352,
		VCenter = 132,
		VerticalPageBreaks = 26,
		Window1 = 61,
		Window2 = 574,
		WindowProtect = 25,
		WriteAccess = 92,
		WriteProt = 134,
		WsBool = 129,
		Xct = 89,
		Xf = 224,
		XfCrc = 2172,
		XfExt = 2173,
		Excel9File = 448,
		Xl5Modify = 354,
		CodeName = 442,
		Ai = 4177,
		AlRuns = 4176,
		Area = 4122,
		AreaFormat = 4106,
		AttachedLabel = 4108,
		AxcExt = 4194,
		AxesUsed = 4166,
		Axis = 4125,
		AxisLine = 4129,
		AxisParent = 4161,
		Bar = 4119,
		Chart3dBarShape = 4191,
		Begin = 4147,
		BopPop = 4193,
		BopPopCustom = 4199,
		CatSerRange = 4128,
		Chart = 4098,
		ChartFormat = 4116,
		ChartFormatLink = 4130,
		ChartLine = 4124,
		Dat = 4195,
		DataFormat = 4102,
		DefaultText = 4132,
		DropBar = 4157,
		End = 4148,
		Fbi = 4192,
		Fbi2 = 4200,
		FontX = 4134,
		Frame = 4146,
		GelFrame = 4198,
		IFmtRecord = 4174,
		Legend = 4117,
		LegendException = 4163,
		Line = 4120,
		LineFormat = 4103,
		MarkerFormat = 4105,
		ObjectLink = 4135,
		PrintSize = 51,
		PicF = 4156,
		Pie = 4121,
		PieFormat = 4107,
		PlotArea = 4149,
		PlotGrowth = 4196,
		Pos = 4175,
		Radar = 4158,
		RadarArea = 4160,
		SBaseRef = 4168,
		Scatter = 4123,
		SerAuxErrBar = 4187,
		SerAuxTrend = 4171,
		SerFmt = 4189,
		Series = 4099,
		SeriesList = 4118,
		SeriesText = 4109,
		SerParent = 4170,
		SerToCrt = 4165,
		ShtProps = 4164,
		SiIndex = 4197,
		Surface = 4159,
		Text = 4133,
		Chart3d = 4154,
		Tick = 4126,
		Units = 4097,
		ValueRange = 4127,
		WebPub = 2049,
		ChartFrtInfo = 2128,
		FrtWrapper = 2129,
		StartBlock = 2130,
		EndBlock = 2131,
		StartObject = 2132,
		EndObject = 2133,
		CatLab = 2134,
		YMult = 2135,
		SxViewLink = 2136,
		PivotChartBits = 2137,
		FrtFontList = 2138,
		HfPicture = 2150,
		DataLabExt = 2154,
		DataLabExtContents = 2155,
		HeaderFooter = 2204,
		CrtLayout12 = 2205,
		CrtMlFrt = 2206,
		ShapePropsStream = 2212,
		TextPropsStream = 2213,
		RichTextStream = 2214,
		CrtLayout12A = 2215,
		Record08C9 = 2249,
		Record08CA = 2250,
		Record08CB = 2251,
	}
}
