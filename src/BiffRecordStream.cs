/*
 * Reads and writes little-endian record data through one byte buffer, with Position as the read
 * cursor and DataEnd as the end of valid or written bytes. A read that runs past DataEnd goes
 * through Read or Skip, which call the virtual NextRecord to reach the next segment; the base
 * NextRecord reports corrupt data. A write that would pass Capacity goes through Write, which
 * calls the virtual ContinueRecord. Initialize picks one of two modes: a BlockStreamReader that
 * fills a ring of fixed-size slots from the stream under its monitor, or a plain stream that Flush
 * writes to. RkNumber converts doubles to and from a compact 32-bit form.
 */
using System;
using System.Collections.Generic;
using System.Threading;
internal abstract class BiffStreamBase {
	internal WorkbookPools Cache;
	internal int BlockLength;
	internal bool IsDirty;
	internal bool IsStreaming;
	protected const int DefaultBufferSize = 16384;
	protected const bool EnableCaching = true;
	/// <summary>
	/// Output slot for the Try/Peek number readers and ReadRk; callers read it after the call
	/// returns.
	/// </summary>
	internal double DoubleValue;
	internal const int MaxByteValue = 255;
	internal EscapedNameBuffer TextBuilder;
	internal bool IsFinished;
	internal FormulaCore.FormulaResult RecordBuffer;
	private List<ChartSeries2.SeriesData> seriesDataList;
	protected byte[] Buffer;
	protected int SavedLimit;
	protected int BlockIndex;
	protected int ReadLimit;
	protected int ReadPosition;
	protected BlockStreamReader ReadAhead;
	protected int DataEnd;
	protected int BytesFlushed;
	protected int Position;
	protected int SavedMark;
	protected System.IO.Stream BaseStream;
	protected StructList<int> Offsets;
	/// <summary>
	/// Eight bytes, enough for the widest value, so a value split across segments can be assembled
	/// here by Read and then decoded.
	/// </summary>
	protected byte[] ScratchBuffer;
	protected Worksheet Context;
	protected Workbook workbook;
	protected 꼖 document;
	protected CellFormat settings;
	protected ChartImpl handler;
	/// <summary>
	/// Upper bound on bytes held between Position and DataEnd when writing, and the largest request
	/// FillReadAhead will try to satisfy; the constructor replaces the 8224 default.
	/// </summary>
	readonly internal int Capacity = 8224;
	internal BiffStreamBase(int capacity) {
		Capacity = capacity;
		// The string readers reset this builder on each call and return its text, so each string
		// is built fresh.
		TextBuilder = EscapedNameBuffer.SharedScratch;
	}
#region Indexers
	/// <summary>
	/// Offsets are relative to Position and do not cross into the next segment; only the array
	/// bounds limit them.
	/// </summary>
	internal byte this[int offset] {
		get {
			return Buffer[Position + offset];
		}
		set {
			Buffer[Position + offset] = value;
		}
	}
#endregion
	/// <summary>
	/// Covers the bytes from Position to DataEnd and leaves Position where it is.
	/// </summary>
	internal uint UpdateChecksum(uint seed) {
		return MathUtil.UpdateCrc(seed, Buffer, Position, Remaining);
	}
	internal int Remaining {
		get {
			return DataEnd - Position;
		}
		// Moves Position back from DataEnd; e.g. with DataEnd 100, setting 10 puts Position at 90.
		set {
			Position = DataEnd - value;
		}
	}
	internal ChartImpl Handler {
		get {
			return handler;
		}
	}
	internal bool HasData {
		get {
			return Position != DataEnd;
		}
	}
	internal int BufferedLength {
		get {
			return DataEnd - Position;
		}
	}
	internal int Limit {
		get {
			return SavedLimit;
		}
	}
	internal int Mark {
		get {
			return SavedMark;
		}
	}
	internal Worksheet CurrentContext {
		get {
			return Context;
		}
	}
	internal Workbook Workbook {
		get {
			return workbook;
		}
	}
	internal 꼖 Document {
		get {
			return document;
		}
	}
	internal CellFormat Settings {
		get {
			return settings;
		}
	}
	/// <summary>
	/// Returns the stored offset and also records it with the workbook's external links; an index
	/// past the end goes to OnCorruptData, and 0 is returned if that returns.
	/// </summary>
	internal int GetOffset(int index) {
		if (index < Offsets.GetCount()) {
			int offset = Offsets.GetItem(index);
			workbook.GetExternalLinksInternal().AddReference(offset);
			return offset;
		}
		this.OnCorruptData();
		return 0;
	}
	/// <summary>
	/// Steps back over the four bytes before Position and truncates DataEnd there, so anything
	/// buffered after that point is discarded.
	/// </summary>
	internal void RewindHeader() {
		Position -= 4;
		DataEnd = Position;
	}
	internal void EnsureAvailable(int count) {
		if (Remaining < count) {
			this.OnCorruptData();
		}
	}
	internal void CloseReadAhead() {
		if (ReadAhead != null) {
			ReadAhead.Close();
		}
	}
	internal PooledList<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection> GetBlipList(ShapeFactory.ShapeClientKind kind) {
		if (kind == ShapeFactory.ShapeClientKind.쀉) {
			return Cache.AmkSecondaryList;
		}
		return Cache.AmkPrimaryList;
	}
	/// <summary>
	/// The offsets must be handed to the external links before Initialize clears them; reversing
	/// these two lines would load an empty list.
	/// </summary>
	internal void FlushCache() {
		Cache.ReleaseAll();
		workbook.GetExternalLinksInternal().Load(Offsets);
		Offsets.Initialize();
	}
	/// <summary>
	/// Only grows the buffer, and the new array starts empty, so existing content is not carried
	/// over.
	/// </summary>
	internal byte[] EnsureBufferCapacity(int size) {
		if (size > Buffer.Length) {
			Buffer = ReadAhead != null ? ReadAhead.Allocate(size) : new byte[size];
		}
		return Buffer;
	}
	internal byte[] Data {
		get {
			return Buffer;
		}
	}
	/// <summary>
	/// BlockIndex starts at -1 because no block has been taken yet. With read-ahead, Buffer is the
	/// reader's own array, and the pools exist only when a workbook is given. Otherwise the stream
	/// is kept for Flush.
	/// </summary>
	internal void Initialize(꼖 document, Workbook workbook, System.IO.Stream stream, bool useReadAhead) {
		this.document = document;
		this.workbook = workbook;
		BlockIndex = -1;
		if (useReadAhead) {
			ReadAhead = new BlockStreamReader(stream, ReadAheadCount, DefaultBufferSize, Capacity);
			Buffer = ReadAhead.Buffer;
			if (workbook != null) {
				Cache = new WorkbookPools(workbook);
			}
		} else {
			BaseStream = stream;
			Buffer = new byte[DefaultBufferSize];
			RecordBuffer = new FormulaCore.FormulaResult();
		}
		ScratchBuffer = new byte[8];
	}
	internal void SetContext(Worksheet context) {
		Context = context;
	}
	internal void SetHandler(ChartImpl value) {
		handler = value;
	}
	/// <summary>
	/// Copies what is left in the current segment, then asks NextRecord for more until count
	/// reaches zero. E.g. 6 bytes with 4 left: copy 4, NextRecord, copy 2. A count of 0 returns
	/// without moving.
	/// </summary>
	internal void Read(byte[] destination, int offset, int count) {
		while (true) {
			int chunk = Math.Min(count, DataEnd - Position);
			ArrayUtil.Copy(Buffer, Position, destination, offset, chunk);
			Position += chunk;
			offset += chunk;
			count -= chunk;
			if (count == 0) {
				return;
			}
			this.NextRecord();
		}
	}
	internal virtual void NextRecord() {
		this.OnCorruptData();
	}
	internal byte[] ReadBytes(int count) {
		byte[] result = new byte[count];
		this.Read(result, 0, count);
		return result;
	}
	/// <summary>
	/// The token reader wraps the live buffer at Position, not a copy. The length must fit in the
	/// current segment; crossing into the next one is treated as corruption.
	/// </summary>
	internal void ReadBlock(int length, out FormulaCore.FormulaTokens.TokenReader block, FormulaCore.ExternalName kind) {
		if (length > Remaining) {
			this.OnCorruptData();
		}
		block = new FormulaCore.FormulaTokens.TokenReader(Buffer, length, Position, kind);
		Position += length;
	}
	/// <summary>
	/// The fast path reads in place. At a segment end the byte comes through Read, which advances
	/// to the next record first.
	/// </summary>
	internal byte ReadByte() {
		if (DataEnd > Position) {
			return Buffer[Position++];
		}
		this.Read(ScratchBuffer, 0, 1);
		return ScratchBuffer[0];
	}
	internal byte PeekByte(int offset) {
		return Buffer[Position + offset];
	}
	/// <summary>
	/// Does not move Position. Returns false for infinity or NaN, because the comparison with
	/// MaxValue fails for NaN. A subnormal or zero value becomes 0.0 and still returns true.
	/// </summary>
	internal bool TryPeekNumber(int offset) {
		double value = BitConverter.ToDouble(Buffer, Position + offset);
		DoubleValue = value;
		double magnitude = Math.Abs(value);
		if (magnitude <= double.MaxValue) {
			if (magnitude >= 2.2250738585072014E-308) {
				return true;
			}
			DoubleValue = 0.0;
			return true;
		}
		return false;
	}
	internal char ReadChar() {
		return (char)ReadUInt16();
	}
	/// <summary>
	/// A nonzero wide flag reads two bytes; otherwise one byte is zero-extended to a char.
	/// </summary>
	internal char ReadChar(int wide) {
		if (wide != 0) {
			return (char)ReadUInt16();
		}
		return (char)ReadByte();
	}
	/// <summary>
	/// Always consumes 8 bytes, possibly across segments. The return value and any change to
	/// DoubleValue come from ZeroIfNotNormal.
	/// </summary>
	internal bool TryReadDouble() {
		if (DataEnd - Position >= 8) {
			DoubleValue = BitConverter.ToDouble(Buffer, Position);
			Position += 8;
			return MathUtil.ZeroIfNotNormal(ref DoubleValue);
		}
		this.Read(ScratchBuffer, 0, 8);
		DoubleValue = BitConverter.ToDouble(ScratchBuffer, 0);
		return MathUtil.ZeroIfNotNormal(ref DoubleValue);
	}
	/// <summary>
	/// Unlike TryPeekNumber, subnormals are kept. Infinity or NaN becomes 0.0 and returns false,
	/// and the 8 bytes stay consumed either way.
	/// </summary>
	internal bool TryReadNumber() {
		if (DataEnd - Position >= 8) {
			DoubleValue = BitConverter.ToDouble(Buffer, Position);
			Position += 8;
		} else {
			this.Read(ScratchBuffer, 0, 8);
			DoubleValue = BitConverter.ToDouble(ScratchBuffer, 0);
		}
		if (Math.Abs(DoubleValue) <= double.MaxValue) {
			return true;
		}
		DoubleValue = 0.0;
		return false;
	}
	internal bool TryPeekDouble(int offset) {
		DoubleValue = BitConverter.ToDouble(Buffer, Position + offset);
		return MathUtil.ZeroIfNotNormal(ref DoubleValue);
	}
	/// <summary>
	/// Leaves value untouched when the read fails, though the bytes are still consumed.
	/// </summary>
	internal void ReadDouble(ref double value) {
		if (TryReadDouble()) {
			value = DoubleValue;
		}
	}
	internal void PeekDouble(ref double value, int offset) {
		if (TryPeekDouble(offset)) {
			value = DoubleValue;
		}
	}
	internal short ReadInt16() {
		if (DataEnd - Position >= 2) {
			short result = (short)(Buffer[Position] | (Buffer[Position + 1] << 8));
			Position += 2;
			return result;
		}
		this.Read(ScratchBuffer, 0, 2);
		return (short)(ScratchBuffer[0] | (ScratchBuffer[1] << 8));
	}
	internal short PeekInt16(int offset) {
		offset += Position;
		return (short)(Buffer[offset] | (Buffer[offset + 1] << 8));
	}
	internal ushort PeekUInt16(int offset) {
		offset += Position;
		return (ushort)(Buffer[offset] | (Buffer[offset + 1] << 8));
	}
	internal int ReadInt32() {
		if (DataEnd - Position >= 4) {
			// Byte 0 is least significant: bytes 01 02 03 04 give 0x04030201.
			int result = (((Buffer[Position + 3] << 8 | Buffer[Position + 2]) << 8 | Buffer[Position + 1]) << 8) | Buffer[Position];
			Position += 4;
			return result;
		}
		this.Read(ScratchBuffer, 0, 4);
		return (((ScratchBuffer[3] << 8 | ScratchBuffer[2]) << 8 | ScratchBuffer[1]) << 8) | ScratchBuffer[0];
	}
	internal int PeekInt32(int offset) {
		offset += Position;
		return ((Buffer[offset + 3] << 8 | Buffer[offset + 2]) << 8 | Buffer[offset + 1]) << 8 | Buffer[offset];
	}
	internal SpreadsheetGear.Color ReadColor() {
		return workbook.GetPaletteColor(ReadUInt16());
	}
	/// <summary>
	/// Decodes the RK word at Position+offset without moving. Bit 1 means a 30-bit signed integer,
	/// kept signed by the arithmetic shift, and bit 0 means divide by 100. E.g. 0x0E is type 2 and
	/// gives 3.0, and 0x193 is type 3 and gives 100/100 = 1.0. Otherwise the word, with its low two
	/// bits cleared, is the top half of a double: 0x3FF00000 gives 1.0, and 0x3FF00001 gives 0.01.
	/// </summary>
	internal SpreadsheetGear.ValueError ReadRk(int offset) {
		uint value = PeekUInt32(offset);
		uint type = value & 3u;
		switch (type) {
		case 2u:
			value = (uint)((int)value >> 2);
			DoubleValue = (int)value;
			break;
		case 3u:
			value = (uint)((int)value >> 2);
			DoubleValue = (int)value / 100.0;
			break;
		default: {
			// Drops the sign bit and keeps the 11 exponent bits. All ones means infinity or NaN
			// and yields Num with DoubleValue left as it was; zero means subnormal or zero, which
			// becomes 0.0.
			uint exponent = value << 1 >> 21;
			if (exponent >= 2047u) {
				return SpreadsheetGear.ValueError.Num;
			}
			if (exponent != 0u) {
				uint high = value & 4294967292u;
				if (high == 0u) {
					DoubleValue = 0.0;
					break;
				}
				DoubleValue = MathUtil.BitsToDouble((long)high << 32);
				if ((value & 1u) == 0u) {
					break;
				}
				DoubleValue /= 100.0;
				// A scaled result that falls below the smallest normal double is flushed to 0.0.
				if (Math.Abs(DoubleValue) >= 2.2250738585072014E-308) {
					break;
				}
			}
			DoubleValue = 0.0;
			break;
		}
		}
		return SpreadsheetGear.ValueError.None;
	}
	/// <summary>
	/// One byte per character, each read through ReadByte so the string may span segments; a length
	/// of 0 returns an empty string without touching the builder.
	/// </summary>
	internal string ReadCompressedString(int length) {
		if (length == 0) {
			return "";
		}
		char c = (char)this.ReadByte();
		TextBuilder.SetText(c);
		while ((length = length - 1) != 0) {
			c = (char)this.ReadByte();
			TextBuilder.삾(c);
		}
		return TextBuilder.ToString();
	}
	/// <summary>
	/// Stops at the first NUL and skips the rest of the field, so Position still ends after all the
	/// declared characters. E.g. with length 5 and NUL as the third char, length is 2 at the stop,
	/// and 4 bytes are skipped.
	/// </summary>
	internal string ReadUnicodeString(int length) {
		TextBuilder.Resize(0);
		while (length != 0) {
			length--;
			char c = this.ReadChar();
			if (c == 0) {
				this.Skip(length * 2);
				break;
			}
			TextBuilder.삾(c);
		}
		return TextBuilder.ToString();
	}
	internal ushort ReadUInt16() {
		if (DataEnd - Position >= 2) {
			ushort result = (ushort)(Buffer[Position] | (Buffer[Position + 1] << 8));
			Position += 2;
			return result;
		}
		this.Read(ScratchBuffer, 0, 2);
		return (ushort)(ScratchBuffer[0] | (ScratchBuffer[1] << 8));
	}
	internal static int DecodeInt(byte[] data, int offset) {
		return ArrayUtil.ReadInt32(data, offset);
	}
	internal int DecodeIntAt(int offset) {
		return DecodeInt(Buffer, offset + Position);
	}
	internal uint ReadUInt32() {
		if (DataEnd - Position >= 4) {
			int result = (((Buffer[Position + 3] << 8 | Buffer[Position + 2]) << 8 | Buffer[Position + 1]) << 8) | Buffer[Position];
			Position += 4;
			return (uint)result;
		}
		this.Read(ScratchBuffer, 0, 4);
		return (((uint)ScratchBuffer[3] << 8 | ScratchBuffer[2]) << 8 | ScratchBuffer[1]) << 8 | ScratchBuffer[0];
	}
	internal uint PeekUInt32(int offset) {
		offset += Position;
		return (((uint)Buffer[offset + 3] << 8 | Buffer[offset + 2]) << 8 | Buffer[offset + 1]) << 8 | Buffer[offset];
	}
	/// <summary>
	/// True if either byte of the 16-bit field is nonzero.
	/// </summary>
	internal bool ReadBoolean() {
		if (DataEnd - Position >= 2) {
			bool result = (Buffer[Position] | Buffer[Position + 1]) != 0;
			Position += 2;
			return result;
		}
		this.Read(ScratchBuffer, 0, 2);
		return (ScratchBuffer[0] | ScratchBuffer[1]) != 0;
	}
	internal bool PeekBoolean(int offset) {
		offset += Position;
		return (Buffer[offset] | Buffer[offset + 1]) != 0;
	}
	internal void ClearMark() {
		SavedMark = (SavedLimit = 0);
	}
	/// <summary>
	/// These values are only stored and returned here through Mark and Limit.
	/// </summary>
	internal void SetMark(int mark, int limit) {
		SavedMark = mark;
		SavedLimit = limit;
	}
	/// <summary>
	/// Only valid in the mode that keeps BaseStream. Writes bytes 0 to DataEnd, counts them, and
	/// resets both cursors to 0 for the next record.
	/// </summary>
	internal void Flush() {
		BaseStream.Write(Buffer, 0, DataEnd);
		BytesFlushed += DataEnd;
		Position = (DataEnd = 0);
	}
	/// <summary>
	/// Same segment-walking as Read, but without copying; a request past the last segment ends in
	/// NextRecord.
	/// </summary>
	internal void Skip(int count) {
		while (true) {
			int chunk = Math.Min(count, DataEnd - Position);
			Position += chunk;
			count -= chunk;
			if (count == 0) {
				break;
			}
			this.NextRecord();
		}
	}
	/// <summary>
	/// No bounds or segment check; the caller must know the bytes are present.
	/// </summary>
	internal void Advance(int count) {
		Position += count;
	}
	/// <summary>
	/// Free room is Capacity minus the buffered bytes. When it runs out, ContinueRecord is expected
	/// to make room, and the loop repeats until count reaches zero.
	/// </summary>
	internal void Write(byte[] data, int offset, int count) {
		while (true) {
			int chunk = Math.Min(count, Capacity - (DataEnd - Position));
			ArrayUtil.Copy(data, offset, Buffer, DataEnd, chunk);
			DataEnd += chunk;
			offset += chunk;
			count -= chunk;
			if (count == 0) {
				break;
			}
			this.ContinueRecord();
		}
	}
	internal virtual void ContinueRecord() {
	}
	internal void Write(byte[] data) {
		this.Write(data, 0, data.Length);
	}
	/// <summary>
	/// The fast path appends in place. Otherwise the byte goes through Write so ContinueRecord can
	/// run first.
	/// </summary>
	internal void WriteByte(int value) {
		if (Capacity - BufferedLength >= 1) {
			Buffer[DataEnd++] = (byte)value;
			return;
		}
		ScratchBuffer[0] = (byte)value;
		this.Write(ScratchBuffer, 0, 1);
	}
	internal void WriteChar(char value) {
		this.WriteUInt16(value);
	}
	internal void WriteChar(int wide, int value) {
		if (wide == 0) {
			this.WriteByte(value);
			return;
		}
		this.WriteUInt16(value);
	}
	internal void WriteUnicode(string text) {
		for (int i = 0; i < text.Length; i++) {
			this.WriteChar(text[i]);
		}
	}
	/// <summary>
	/// Each char is cut to its low byte by WriteByte, so characters above 255 lose their high bits.
	/// </summary>
	internal void WriteCompressed(string text) {
		for (int i = 0; i < text.Length; i++) {
			this.WriteByte(text[i]);
		}
	}
	internal void WriteInt16(int value) {
		if (Capacity - BufferedLength >= 2) {
			Buffer[DataEnd] = (byte)value;
			Buffer[DataEnd + 1] = (byte)(value >> 8);
			DataEnd += 2;
			return;
		}
		ScratchBuffer[0] = (byte)value;
		ScratchBuffer[1] = (byte)(value >> 8);
		this.Write(ScratchBuffer, 0, 2);
	}
	internal void WriteInt32(int value) {
		if (Capacity - BufferedLength >= 4) {
			Buffer[DataEnd] = (byte)value;
			Buffer[DataEnd + 1] = (byte)(value >> 8);
			Buffer[DataEnd + 2] = (byte)(value >> 16);
			Buffer[DataEnd + 3] = (byte)(value >> 24);
			DataEnd += 4;
			return;
		}
		ScratchBuffer[0] = (byte)value;
		ScratchBuffer[1] = (byte)(value >> 8);
		ScratchBuffer[2] = (byte)(value >> 16);
		ScratchBuffer[3] = (byte)(value >> 24);
		this.Write(ScratchBuffer, 0, 4);
	}
	/// <summary>
	/// The low 32 bits are written before the high 32 bits, giving little-endian order for the
	/// whole double; WriteNumber below does exactly the same.
	/// </summary>
	internal void WriteDouble(double value) {
		ulong bits = (ulong)MathUtil.DoubleToBits(value);
		uint high = (uint)(bits >> 32);
		this.WriteUInt32((uint)bits);
		this.WriteUInt32(high);
	}
	internal void WriteNumber(double value) {
		ulong bits = (ulong)MathUtil.DoubleToBits(value);
		uint high = (uint)(bits >> 32);
		this.WriteUInt32((uint)bits);
		this.WriteUInt32(high);
	}
	/// <summary>
	/// Writes the full 8-byte double kept by TryEncode, for values that have no compact form.
	/// </summary>
	internal void WriteRkFull(ref RkNumber rk) {
		this.WriteUInt32(rk.Low);
		this.WriteUInt32(rk.High);
	}
	internal void WriteRk(ref RkNumber rk) {
		this.WriteUInt32(rk.Value);
	}
	/// <summary>
	/// Reorders 0xRRGGBB into byte order R, G, B, 0. E.g. 0x112233 becomes the int 0x332211,
	/// written as 11 22 33 00.
	/// </summary>
	internal void WriteRgb(int color) {
		int red = color >> 16 & 255;
		int green = color >> 8 & 255;
		int blue = color & 255;
		this.WriteInt32(red | green << 8 | blue << 16);
	}
	internal void WriteUInt16(int value) {
		if (Capacity - BufferedLength >= 2) {
			Buffer[DataEnd] = (byte)value;
			Buffer[DataEnd + 1] = (byte)(value >> 8);
			DataEnd += 2;
			return;
		}
		ScratchBuffer[0] = (byte)value;
		ScratchBuffer[1] = (byte)(value >> 8);
		this.Write(ScratchBuffer, 0, 2);
	}
	internal void WriteUInt32(uint value) {
		if (Capacity - BufferedLength >= 4) {
			Buffer[DataEnd] = (byte)value;
			Buffer[DataEnd + 1] = (byte)(value >> 8);
			Buffer[DataEnd + 2] = (byte)(value >> 16);
			Buffer[DataEnd + 3] = (byte)(value >> 24);
			DataEnd += 4;
			return;
		}
		ScratchBuffer[0] = (byte)value;
		ScratchBuffer[1] = (byte)(value >> 8);
		ScratchBuffer[2] = (byte)(value >> 16);
		ScratchBuffer[3] = (byte)(value >> 24);
		this.Write(ScratchBuffer, 0, 4);
	}
	internal void WriteBoolean(bool value) {
		if (Capacity - BufferedLength >= 2) {
			Buffer[DataEnd] = (byte)(value ? 1 : 0);
			Buffer[DataEnd + 1] = 0;
			DataEnd += 2;
			return;
		}
		ScratchBuffer[0] = (byte)(value ? 1 : 0);
		ScratchBuffer[1] = 0;
		this.Write(ScratchBuffer, 0, 2);
	}
	/// <summary>
	/// Fills as many zeros as fit, then calls ContinueRecord and repeats for the rest.
	/// </summary>
	internal void WriteZeros(int count) {
		while (true) {
			int end = DataEnd + Math.Min(count, Capacity - BufferedLength);
			count -= end - DataEnd;
			while (DataEnd < end) {
				Buffer[DataEnd++] = 0;
			}
			if (count == 0) {
				break;
			}
			this.ContinueRecord();
		}
	}
	/// <summary>
	/// Every type not listed, including WorkbookGlobals and Workspace, maps to Worksheet.
	/// </summary>
	internal static SpreadsheetGear.SheetType ToSheetType(BiffSheetType type) {
		switch (type) {
		case BiffSheetType.Chart:
			return SpreadsheetGear.SheetType.Chart;
		case BiffSheetType.VisualBasicModule:
			return SpreadsheetGear.SheetType.VisualBasicModule;
		case BiffSheetType.MacroSheet:
			return SpreadsheetGear.SheetType.Excel4MacroSheet;
		default:
			return SpreadsheetGear.SheetType.Worksheet;
		}
	}
	internal static BiffSheetType ToBiffSheetType(SpreadsheetGear.SheetType type) {
		switch (type) {
		case SpreadsheetGear.SheetType.Chart:
			return BiffSheetType.Chart;
		case SpreadsheetGear.SheetType.VisualBasicModule:
			return BiffSheetType.VisualBasicModule;
		case SpreadsheetGear.SheetType.Excel4MacroSheet:
			return BiffSheetType.MacroSheet;
		default:
			return BiffSheetType.Worksheet;
		}
	}
	/// <summary>
	/// Hands back the same list each time, cleared, so a caller must finish with the previous
	/// contents before calling again.
	/// </summary>
	internal List<ChartSeries2.SeriesData> GetSeriesDataList() {
		if (seriesDataList == null) {
			seriesDataList = new List<ChartSeries2.SeriesData>();
		}
		seriesDataList.Clear();
		return seriesDataList;
	}
	/// <summary>
	/// Uses its own window, ReadPosition to ReadLimit, over the read-ahead buffer, separate from
	/// Position and DataEnd.
	/// </summary>
	protected void EnsureReadAhead(int count) {
		if (ReadLimit - ReadPosition < count) {
			this.FillReadAhead(count);
		}
	}
	/// <summary>
	/// A fully consumed window moves to the next block; a partly consumed one is extended with
	/// bytes from the next slot. Requests above Capacity skip filling, and any shortfall afterwards
	/// is reported as corruption.
	/// </summary>
	private void FillReadAhead(int count) {
		if (count <= Capacity) {
			if (ReadPosition == ReadLimit) {
				ReadAhead.NextBlock(ref ReadPosition, ref ReadLimit, ref BlockIndex);
			} else {
				ReadAhead.Extend(ref ReadLimit, count - (ReadLimit - ReadPosition));
			}
		}
		if (ReadLimit - ReadPosition < count) {
			this.OnCorruptData();
		}
	}
	protected int ReadAheadByte() {
		if (ReadPosition < ReadLimit) {
			return Buffer[ReadPosition++];
		}
		this.FillReadAhead(1);
		return Buffer[ReadPosition++];
	}
	internal abstract void OnCorruptData();
	internal abstract void ReportError(string message);
	protected static int ReadAheadCount = 3;
#region Nested Types
	/// <summary>
	/// Splits the buffer into slots of blockSize bytes, slot i starting at i times blockSize, with
	/// extra room after the last slot. A slot holds its unread range and a reference count; the
	/// consumer holds one reference on the current slot.
	/// </summary>
	internal class BlockStreamReader : IDisposableObject {
		private bool backgroundActive;
		private readonly int slotCount;
		private byte[] buffer;
		private readonly BlockSlot[] slots;
		private readonly int blockSize;
		private bool finished;
		private int currentSlot;
		private bool waiting;
		private int remaining;
		private int fillSlot;
		private bool reading;
		private readonly System.IO.Stream stream;
		/// <summary>
		/// Caps the slot count at the number of blocks the stream needs and sizes the buffer to at
		/// most the stream length. E.g. a length of 20000, blocks of 16384, 3 requested, and 8224
		/// extra give 2 slots and a 20000-byte buffer.
		/// </summary>
		internal BlockStreamReader(System.IO.Stream stream, int blockCount, int blockSize, int extraSize) {
			lock (this) {
				if (blockCount > 1) {
					TaskHelpers.RunDispose(this);
					backgroundActive = true;
				}
				finished = true;
				this.stream = stream;
				currentSlot = -1;
				remaining = (int)stream.Length;
				blockCount = Math.Min(blockCount, (remaining + blockSize - 1) / blockSize);
				buffer = new byte[Math.Min(blockCount * blockSize + extraSize, remaining)];
				slots = new BlockSlot[blockCount];
				finished = false;
				slotCount = blockCount;
				this.blockSize = blockSize;
			}
		}
		internal byte[] Buffer {
			get {
				return buffer;
			}
		}
		internal byte[] Allocate(int size) {
			return buffer = new byte[size];
		}
		/// <summary>
		/// Releases the consumer's hold on the current slot, advances around the ring, and waits
		/// for or fills the next slot. It wakes the filler if the fill slot is empty, then returns
		/// the slot's range with one reference taken.
		/// </summary>
		internal void NextBlock(ref int start, ref int end, ref int slot) {
			lock (this) {
				if (currentSlot >= 0) {
					slots[currentSlot].Release();
				}
				if (++currentSlot == slotCount) {
					currentSlot = 0;
				}
				PrepareSlot(currentSlot);
				if (slots[fillSlot].IsEmpty) {
					this.PulseWaiters();
				}
				slot = currentSlot;
				start = slots[currentSlot].StartOffset;
				end = slots[currentSlot].EndOffset;
				slots[currentSlot].RefCount = 1;
			}
		}
		/// <summary>
		/// Borrows count bytes from the next slot. If that slot begins exactly at end, the window
		/// just widens; otherwise bytes from the start of the buffer are copied to end, into the
		/// room past the last slot. Nothing changes when the slot has too few bytes.
		/// </summary>
		internal void Extend(ref int end, int count) {
			if (slotCount > 1) {
				lock (this) {
					int next = currentSlot;
					if (++next == slotCount) {
						next = 0;
					}
					PrepareSlot(next);
					if (count <= slots[next].Available) {
						int start = slots[next].StartOffset;
						slots[next].StartOffset += count;
						if (end != start) {
							ArrayUtil.Copy(buffer, 0, buffer, end, count);
						}
						end += count;
					}
				}
			}
		}
		/// <summary>
		/// Marks the reader finished, waits out a stream read in progress, and wakes any waiters
		/// before dropping the buffer.
		/// </summary>
		internal void Close() {
			lock (this) {
				if (!finished) {
					finished = true;
					if (reading) {
						this.WaitForSignal();
					}
					this.PulseWaiters();
				}
				buffer = null;
			}
		}
		internal void AddRef(int slot) {
			slots[slot].AddRef();
		}
		/// <summary>
		/// Fills empty slots in ring order until finished, waiting when the next slot is still in
		/// use. Exceptions end the loop. The finally block retakes the monitor if FillBlock left it
		/// released, so the final state is always set under the lock.
		/// </summary>
		public void Run() {
			Monitor.Enter(this);
			bool locked = true;
			try {
				while (!finished) {
					if (slots[fillSlot].IsEmpty) {
						reading = true;
						this.FillBlock(true, ref locked);
						reading = false;
						this.PulseWaiters();
					} else {
						this.WaitForSignal();
					}
				}
			} catch (Exception) {
			} finally {
				if (!locked) {
					Monitor.Enter(this);
				}
				finished = true;
				this.PulseWaiters();
				backgroundActive = false;
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// When the last reference is dropped, the slot becomes empty and waiters are woken so it
		/// can be refilled.
		/// </summary>
		internal void Release(int slot) {
			lock (this) {
				if (slots[slot].Release()) {
					this.PulseWaiters();
				}
			}
		}
		/// <summary>
		/// Pulses only when some thread has flagged that it is waiting.
		/// </summary>
		private void PulseWaiters() {
			if (waiting) {
				waiting = false;
				Monitor.PulseAll(this);
			}
		}
		/// <summary>
		/// Waits at most once for the slot to be released. An empty slot is then filled on the
		/// calling thread under the lock, unless the filler is already reading, in which case it
		/// waits for that fill.
		/// </summary>
		private void PrepareSlot(int slot) {
			if (slots[slot].RefCount != 0) {
				this.WaitForSignal();
			}
			if (slots[slot].IsEmpty && !finished) {
				if (reading) {
					this.WaitForSignal();
					return;
				}
				bool locked = true;
				this.FillBlock(false, ref locked);
			}
		}
		/// <summary>
		/// Reads min(remaining, blockSize) bytes into the fill slot's region. The monitor is
		/// released during the stream read only when unlock is set, and locked tells Run's finally
		/// block whether to retake it. The fill slot then moves on around the ring, and hitting
		/// zero remaining marks the reader finished.
		/// </summary>
		private void FillBlock(bool unlock, ref bool locked) {
			int count = Math.Min(remaining, blockSize);
			int start = fillSlot * blockSize;
			if (unlock) {
				Monitor.Exit(this);
				locked = false;
			}
			stream.ReadExactly(buffer, start, count);
			if (unlock) {
				Monitor.Enter(this);
				locked = true;
			}
			slots[fillSlot].Set(start, start + count);
			if (++fillSlot == slotCount) {
				fillSlot = 0;
			}
			if ((remaining -= count) == 0) {
				finished = true;
			}
		}
		/// <summary>
		/// Does nothing without an active filler, since no other thread would pulse.
		/// </summary>
		private void WaitForSignal() {
			if (backgroundActive) {
				waiting = true;
				Monitor.Wait(this);
			}
		}
#region Nested Types
		/// <summary>
		/// StartOffset to EndOffset is the unread range; setting them equal marks the slot empty
		/// and free to refill.
		/// </summary>
		struct BlockSlot {
			internal int EndOffset;
			internal int RefCount;
			internal int StartOffset;
			internal int Available {
				get {
					return EndOffset - StartOffset;
				}
			}
			internal bool IsEmpty {
				get {
					return StartOffset == EndOffset;
				}
			}
			/// <summary>
			/// Uses an atomic decrement; the caller that brings the count to zero empties the slot
			/// and gets true.
			/// </summary>
			internal bool Release() {
				if (Interlocked.Decrement(ref RefCount) != 0) {
					return false;
				}
				StartOffset = EndOffset;
				return true;
			}
			internal void AddRef() {
				Interlocked.Increment(ref RefCount);
			}
			internal void Set(int start, int end) {
				StartOffset = start;
				EndOffset = end;
			}
		}
#endregion
	}
	/// <summary>
	/// Low and High hold the full double from the last TryEncode, and Value holds the compact
	/// 32-bit form when one exists.
	/// </summary>
	internal struct RkNumber {
		internal uint High;
		internal uint Low;
		internal uint Value;
		/// <summary>
		/// Decodes the same layout as ReadRk, but returns NaN instead of an error for an all-ones
		/// exponent, and 0.0 for zero or subnormal results.
		/// </summary>
		internal static double Decode(uint value) {
			double result;
			uint type = value & 3u;
			switch (type) {
			case 2u:
				value = (uint)((int)value >> 2);
				if (value == 0u) {
					return 0.0;
				}
				result = (int)value;
				break;
			case 3u:
				value = (uint)((int)value >> 2);
				if (value == 0u) {
					return 0.0;
				}
				result = (int)value / 100.0;
				break;
			default:
				uint exponent = value << 1 >> 21;
				if (exponent >= 2047u) {
					return double.NaN;
				}
				if (exponent != 0u) {
					uint high = value & 4294967292u;
					if (high == 0u) {
						return 0.0;
					}
					result = MathUtil.BitsToDouble((long)high << 32);
					if ((value & 1u) == 0u) {
						break;
					}
					result /= 100.0;
					if (Math.Abs(result) >= 2.2250738585072014E-308) {
						break;
					}
				}
				return 0.0;
			}
			return result;
		}
		/// <summary>
		/// Tries four forms in order: the double's top half when its low half is zero, a 30-bit
		/// integer, and the same two tests on value times 100 with flag bit 0 set. E.g. 0.01 times
		/// 100 is 1.0, giving Value 0x3FF00001. The range check keeps the multiplication finite.
		/// Low and High are filled first so WriteRkFull can be used when this returns false.
		/// </summary>
		internal bool TryEncode(double value) {
			ulong bits = (ulong)MathUtil.DoubleToBits(value);
			Low = (uint)bits;
			High = (uint)(bits >> 32);
			if (Low == 0u && (High & 3u) == 0u) {
				Value = High;
				return true;
			}
			int integer = (int)value;
			// The shift pair keeps only values that survive as 30-bit signed integers, and the
			// comparison with the double also rejects fractions.
			if (integer << 2 >> 2 == value) {
				Value = (uint)(integer << 2 | 2);
				return true;
			}
			if (Math.Abs(value) <= 1.7976931348623156E+306) {
				value *= 100.0;
				bits = (ulong)MathUtil.DoubleToBits(value);
				Value = (uint)(bits >> 32);
				if ((uint)bits == 0u && (Value & 3u) == 0u) {
					Value |= 1u;
					return true;
				}
				integer = (int)value;
				if (integer << 2 >> 2 == value) {
					Value = (uint)(integer << 2 | 3);
					return true;
				}
			}
			return false;
		}
	}
	internal enum BiffSheetType {
		WorkbookGlobals = 5,
		VisualBasicModule = 6,
		Worksheet = 16,
		Chart = 32,
		MacroSheet = 64,
		Workspace = 256
	}
#endregion
}
