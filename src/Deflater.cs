/*
 * Decompresses raw DEFLATE data read from a stream and presents it as a read-only stream, or hands
 * the job to the framework's DeflateStream when a static switch is off. Inflater runs as a state
 * machine: each Read pass either parses a block header or decodes a stored, fixed-code or
 * dynamic-code block into the circular window of InputWindow, then copies ready bytes to the
 * caller. InputWindow also holds the buffered source and the bit reader, and HuffmanTree decodes
 * canonical codes from count and symbol tables filled by BuildTree. InflateStream wraps an
 * Inflater and tracks position.
 */
using System;
using System.IO;
using MSCompress = System.IO.Compression;

internal class Inflater : IDisposable {

	/// <summary>
	/// Fills canonical-code tables: Counts[n] is the number of symbols with code length n, and
	/// Symbols lists the used symbols by length and then by value, the order Decode indexes into.
	/// For lengths {2,1,3,3} the counts for lengths 1 to 3 are 1,1,2, the per-length offsets start
	/// at 0,1,2, and Symbols becomes {1,0,2,3}. Zero lengths are counted in Counts[0] but get no
	/// slot.
	/// </summary>
	private void BuildTree(ref HuffmanTree tree, short[] lengths, int offset, int count) {
		short[] offsets = new short[16];
		for (int i = 0; i <= 15; i++) {
			tree.Counts[i] = 0;
		}

		for (int i = 0; i < count; i++) {
			tree.Counts[(int)lengths[offset + i]]++;
		}

		for (int i = 1; i < 15; i++) {
			offsets[i + 1] = (short)(offsets[i] + tree.Counts[i]);
		}

		for (int i = 0; i < count; i++) {
			if (lengths[offset + i] != 0) {
				tree.Symbols[(int)offsets[(int)lengths[offset + i]]++] = (short)i;
			}
		}
	}

	/// <summary>
	/// Decodes until at least needed undelivered bytes wait in the window, or until symbol 256 ends
	/// the block and sets the state back to BlockHeader. Symbols below 256 are literal bytes; from
	/// 257 on, a base length plus extra bits, then a distance decoded the same way, select a match
	/// copied from earlier output.
	/// </summary>
	private void InflateCodes(ref HuffmanTree lengthTree, ref HuffmanTree distanceTree, int needed) {
		while (this.input.available < needed) {
			int symbol = lengthTree.Decode(ref this.input);
			if (symbol < 256) {
				this.input.WriteByte(symbol);
			}
			else if ((symbol = symbol - 257) >= 0) {
				if (symbol >= LengthBase.Length) {
					this.input.ThrowInvalidData();
				}

				// Symbol 266, for example, is index 9: base 13 plus one extra bit, so a length of
				// 13 or 14.
				int length = LengthBase[symbol] + this.input.ReadBits((int)LengthExtraBits[symbol]);
				symbol = distanceTree.Decode(ref this.input);
				if (symbol < 0 || symbol >= DistanceBase.Length) {
					this.input.ThrowInvalidData();
				}

				int distance = DistanceBase[symbol] + this.input.ReadBits((int)DistanceExtraBits[symbol]);
				this.input.CopyMatch(distance, length);
			}
			else {
				this.state = InflateState.BlockHeader;
				return;
			}
		}
	}

	private short[] codeLengths     = new short[316];
	/// <summary>
	/// These arrays back the dynamic literal tree and, while ReadDynamicTrees runs, the 19-symbol
	/// code-length tree as well.
	/// </summary>
	private short[] literalCounts   = new short[16];
	private short[] literalSymbols  = new short[286];
	private short[] distanceCounts  = new short[16];
	private short[] distanceSymbols = new short[30];

	private HuffmanTree  literalTree;
	private HuffmanTree  distanceTree;
	/// <summary>
	/// A struct held in this field and passed by ref to Decode; working on a copy would advance the
	/// copy's positions and lose them.
	/// </summary>
	private InputWindow  input;
	private InflateState state;
	private bool         lastBlock;
	private int          storedRemaining;

	private const int MaxBits           = 15;
	private const int MaxLiteralCodes   = 286;
	private const int MaxDistanceCodes  = 30;
	private const int MaxCodeLengths    = 286 + 30;
	private const int FixedLiteralCodes = 286 + 2;

	private static readonly short[] LengthBase = new short[29] {
		3, 4, 5, 6, 7, 8, 9, 10, 11, 13,
		15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
		67, 83, 99, 115, 131, 163, 195, 227, 258
	};

	private static readonly short[] LengthExtraBits = new short[29] {
		0, 0, 0, 0, 0, 0, 0, 0, 1, 1,
		1, 1, 2, 2, 2, 2, 3, 3, 3, 3,
		4, 4, 4, 4, 5, 5, 5, 5, 0
	};

	private static readonly short[] DistanceBase = new short[30] {
		1, 2, 3, 4, 5, 7, 9, 13, 17, 25,
		33, 49, 65, 97, 129, 193, 257, 385, 513, 769,
		1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
	};

	private static readonly short[] DistanceExtraBits = new short[30] {
		0, 0, 0, 0, 1, 1, 2, 2, 3, 3,
		4, 4, 5, 5, 6, 6, 7, 7, 8, 8,
		9, 9, 10, 10, 11, 11, 12, 12, 13, 13
	};

	private static readonly short[] fixedLiteralCounts;
	private static readonly short[] fixedLiteralSymbols;
	private static readonly short[] fixedDistanceCounts;
	private static readonly short[] fixedDistanceSymbols;
	private static HuffmanTree      fixedLiteralTree;
	private static HuffmanTree      fixedDistanceTree;

	private static readonly short[] CodeLengthOrder = new short[19] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

	/// <summary>
	/// Builds the fixed-code tables once: literal lengths 8 for 0 to 143, 9 for 144 to 255, 7 for
	/// 256 to 279 and 8 for 280 to 287, then length 5 for all 30 distance codes, reusing the first
	/// 30 entries of lengths. A bare Inflater is made only to call BuildTree, which writes nothing
	/// but its arguments.
	/// </summary>
	static Inflater() {
		fixedLiteralCounts = new short[16];
		fixedLiteralSymbols = new short[FixedLiteralCodes];
		fixedDistanceCounts = new short[16];
		fixedDistanceSymbols = new short[30];
		fixedLiteralTree = new HuffmanTree(fixedLiteralCounts, fixedLiteralSymbols);
		fixedDistanceTree = new HuffmanTree(fixedDistanceCounts, fixedDistanceSymbols);
		short[] lengths = new short[FixedLiteralCodes];
		int    i;
		for (i = 0; i < 144; i++) {
			lengths[i] = 8;
		}

		for (; i < 256; i++) {
			lengths[i] = 9;
		}

		for (; i < 280; i++) {
			lengths[i] = 7;
		}

		for (; i < FixedLiteralCodes; i++) {
			lengths[i] = 8;
		}

		Inflater builder = new Inflater();
		builder.BuildTree(ref fixedLiteralTree, lengths, 0, FixedLiteralCodes);
		for (i = 0; i < 30; i++) {
			lengths[i] = 5;
		}

		builder.BuildTree(ref fixedDistanceTree, lengths, 0, 30);
	}

	/// <summary>
	/// Reads a dynamic block's three counts, the code-length code's 3-bit lengths in
	/// CodeLengthOrder, then the run-length coded literal and distance lengths into one array,
	/// where the distance part starts at literalCount. The literal tree decodes the code-length
	/// code first and is rebuilt at the end.
	/// </summary>
	private void ReadDynamicTrees() {
		this.literalTree = new HuffmanTree(this.literalCounts, this.literalSymbols);
		this.distanceTree = new HuffmanTree(this.distanceCounts, this.distanceSymbols);
		int literalCount = this.input.ReadBits(5) + 257;
		int distanceCount = this.input.ReadBits(5) + 1;
		int codeLengthCount = this.input.ReadBits(4) + 4;
		if (literalCount > 286 || distanceCount > 30) {
			this.input.ThrowInvalidData();
		}

		int index;
		for (index = 0; index < codeLengthCount; index++) {
			this.codeLengths[(int)CodeLengthOrder[index]] = (short)this.input.ReadBits(3);
		}

		for (; index < 19; index++) {
			this.codeLengths[(int)CodeLengthOrder[index]] = 0;
		}

		this.BuildTree(ref this.literalTree, this.codeLengths, 0, 19);
		index = 0;
		while (index < literalCount + distanceCount) {
			int symbol = this.literalTree.Decode(ref this.input);
			if (symbol < 16) {
				this.codeLengths[index++] = (short)symbol;
				continue;
			}
			// Symbol 16 repeats the previous length 3 to 6 times; 17 writes 3 to 10 zeros and 18
			// writes 11 to 138 zeros, because repeated stays 0 for them.
			int repeated = 0;
			if (symbol == 16) {
				if (index == 0) {
					this.input.ThrowInvalidData();
				}

				repeated = this.codeLengths[index - 1];
				symbol = 3 + this.input.ReadBits(2);
			}
			else if (symbol == 17) {
				symbol = 3 + this.input.ReadBits(3);
			}
			else {
				symbol = 11 + this.input.ReadBits(7);
			}

			// A run may not pass the total: with 258 lengths in all and index at 255, an 18 asking
			// for 11 is rejected.
			if (index + symbol > literalCount + distanceCount) {
				this.input.ThrowInvalidData();
			}

			while (symbol-- != 0) {
				this.codeLengths[index++] = (short)repeated;
			}
		}

		this.BuildTree(ref this.literalTree, this.codeLengths, 0, literalCount);
		this.BuildTree(ref this.distanceTree, this.codeLengths, literalCount, distanceCount);
	}

	public void Dispose() {}

	/// <summary>
	/// Fills count bytes by decoding up to 32768 bytes ahead into the window per pass and copying
	/// out what is there; header passes copy nothing. It returns fewer than count only once the
	/// final block is done, and a count of 0 returns 0.
	/// </summary>
	internal int Read(byte[] buffer, int offset, int count) {
		int total = 0;
		while (true) {
			int chunk = Math.Min(32768, count);
			switch (this.state) {
			case InflateState.Dynamic:
				this.InflateCodes(ref this.literalTree, ref this.distanceTree, chunk);
				break;
			case InflateState.Fixed:
				this.InflateCodes(ref fixedLiteralTree, ref fixedDistanceTree, chunk);
				break;
			case InflateState.Stored:
				this.CopyStored(chunk);
				break;
			case InflateState.BlockHeader:
				this.ReadBlockHeader();
				continue;
			case InflateState.Done:
				return total;
			}
			int copied = this.input.CopyOut(buffer, offset + total, count);
			count -= copied;
			total += copied;
			if (count == 0) {
				break;
			}
		}

		return total;
	}

	internal Inflater() {
	}

	internal Inflater(Stream stream, long windowSize, long inputBufferSize) {
		this.input = new InputWindow(stream, windowSize, inputBufferSize);
		this.state = InflateState.BlockHeader;
	}

	/// <summary>
	/// Stored data starts on a byte boundary, so leftover bits are dropped. LEN is little-endian
	/// and must be followed by its one's complement; for LEN 5 the next two bytes must be 0xFA and
	/// 0xFF.
	/// </summary>
	private void ReadStoredHeader() {
		this.input.bitBuffer = 0;
		this.input.bitCount = 0;
		int length = this.input.ReadByte();
		length |= this.input.ReadByte() << 8;
		if (this.input.ReadByte() != (~length & 255) || this.input.ReadByte() != (~length >> 8 & 255)) {
			this.input.ThrowInvalidData();
		}

		this.storedRemaining = length;
	}

	/// <summary>
	/// Moves stored bytes one at a time into the window until needed bytes wait there or LEN is
	/// used up, then returns to BlockHeader.
	/// </summary>
	private void CopyStored(int needed) {
		while (this.input.available < needed) {
			if (this.storedRemaining != 0) {
				this.input.WriteByte(this.input.ReadByte());
				this.storedRemaining--;
			}
			else {
				this.state = InflateState.BlockHeader;
				return;
			}
		}
	}

	/// <summary>
	/// After the final block, the next header pass moves to Done without reading. Otherwise it
	/// reads the final flag and the 2-bit type; the enum's first three values match types 0 to 2,
	/// so type 3 casts to BlockHeader and the default branch rejects it.
	/// </summary>
	private void ReadBlockHeader() {
		if (this.lastBlock) {
			this.state = InflateState.Done;
			return;
		}

		this.lastBlock = this.input.ReadBits(1) != 0;
		this.state = (InflateState)this.input.ReadBits(2);
		switch (this.state) {
		case InflateState.Stored:
			this.ReadStoredHeader();
			return;
		case InflateState.Dynamic:
			this.ReadDynamicTrees();
			return;
		case InflateState.Fixed:
			break;
		default:
			this.input.ThrowInvalidData();
			break;
		}
	}

	/// <summary>
	/// Combines a buffered byte reader over the source, a bit buffer read lowest bit first, and a
	/// circular output window: writePos is where decoded bytes go, readPos where CopyOut takes
	/// them, and available counts the bytes between.
	/// </summary>
	private struct InputWindow
	{
		internal const int WindowSize = 32768;
		private const int  MaxWindowBufferSize = 65536;
		private byte[]     buffer;
		private int        writePos;
		private int        readPos;
		internal int       available;
		private Stream     stream;
		private byte[]     inputBuffer;
		private int        inputPos;
		private int        inputEnd;
		private const int  InputBufferSize = 16384;
		internal int       bitBuffer;
		internal int       bitCount;

		internal const string InvalidDataMessage = "Invalid compressed data.";

		internal int CopyOut(byte[] output, int offset, int count) {
			int copied = 0;
			do {
				int chunk = Math.Min(this.available, count - copied);
				if (chunk > this.buffer.Length - this.readPos) {
					chunk = this.buffer.Length - this.readPos;
				}

				ArrayUtil.Copy(this.buffer, this.readPos, output, offset + copied, chunk);
				this.readPos = this.readPos + chunk;
				if (this.readPos == this.buffer.Length) {
					this.readPos = 0;
				}

				this.available -= chunk;
				copied += chunk;
			} while (copied != count && this.available != 0 );

			return copied;
		}

		internal InputWindow(Stream stream, long windowSize, long inputBufferSize) {
			this.writePos  = this.readPos  = this.bitBuffer = this.bitCount = this.available = 0;
			int size = 65536;
			// Negative sizes and sizes of 65536 or more fall back to 65536; InflateStream passes
			// the uncompressed length here, so a known short output gets a window of exactly that
			// size.
			if (windowSize >= 0L && windowSize < 65536L) {
				size = (int)windowSize;
			}

			this.buffer = new byte[size];
			this.stream = stream;
			int inputSize = InputBufferSize;
			if (inputBufferSize >= 0L && inputBufferSize < 16384L) {
				inputSize = (int)inputBufferSize;
			}

			this.inputBuffer = new byte[inputSize];
			this.inputPos = 0;
			this.inputEnd = 0;
		}

		/// <summary>
		/// Refills the whole input buffer once it is drained; a read that returns 0 bytes raises
		/// EndOfStreamException.
		/// </summary>
		internal int ReadByte() {
			if (this.inputPos == this.inputEnd) {
				this.inputEnd = this.stream.Read(this.inputBuffer, 0, this.inputBuffer.Length);
				if (this.inputEnd == 0) {
					throw new EndOfStreamException();
				}

				this.inputPos = 0;
			}

			return (int)this.inputBuffer[this.inputPos++];
		}

		/// <summary>
		/// Example: with 3 bits held and count 5, one byte is ORed in above them, the low 5 of the
		/// 11 bits are returned and the other 6 stay buffered. A count of 0 returns 0 without
		/// reading.
		/// </summary>
		internal int ReadBits(int count) {
			int bits = this.bitBuffer;
			int bitsHeld = this.bitCount;
			while (bitsHeld < count) {
				bits |= this.ReadByte() << bitsHeld;
				bitsHeld += 8;
			}

			this.bitBuffer = bits >> count;
			this.bitCount = bitsHeld - count;
			return bits & (1 << count) - 1;
		}

		/// <summary>
		/// Copies length bytes starting distance back in the window. Each piece is at most distance
		/// long, so overlapping matches repeat recent output: distance 2 and length 5 copy pieces
		/// of 2, 2 and 1, each reading bytes already written. Pieces are also cut at the array end
		/// for both source and target, which then wrap to 0.
		/// </summary>
		internal void CopyMatch(int distance, int length) {
			byte[] array = this.buffer;
			if (distance <= 0 || distance > array.Length) {
				this.ThrowInvalidData();
			}

			int source = this.writePos - distance;
			if (source < 0) {
				source += array.Length;
			}

			while (length != 0) {
				int chunk = Math.Min(distance, length);
				if (chunk > array.Length - this.writePos) {
					chunk = array.Length - this.writePos;
				}

				if (chunk > array.Length - source) {
					chunk = array.Length - source;
				}

				ArrayUtil.Copy(array, source, array, this.writePos, chunk);
				this.available += chunk;
				this.writePos = this.writePos + chunk;
				if (this.writePos == array.Length) {
					this.writePos = 0;
				}

				source = source + chunk;
				if (source == array.Length) {
					source = 0;
				}

				length -= chunk;
			}
		}

		internal void WriteByte(int value) {
			this.buffer[this.writePos] = (byte)value;
			int next = this.writePos + 1;
			this.writePos = next;
			if (next == this.buffer.Length) {
				this.writePos = 0;
			}

			this.available++;
		}

		internal void WriteBytes(byte[] data, int offset, int count) {
			int written = 0;
			do {
				int chunk = Math.Min(count, this.buffer.Length - this.writePos);
				ArrayUtil.Copy(data, offset + written, this.buffer, this.writePos, chunk);
				written += chunk;
				this.writePos = this.writePos + chunk;
				if (this.writePos == this.buffer.Length) {
					this.writePos = 0;
				}

				this.available += chunk;
			} while (written < count);
		}

		internal void ThrowInvalidData() {
			throw new IOException(InvalidDataMessage);
		}
	}

	private struct HuffmanTree
	{
		internal readonly short[] Counts;
		internal readonly short[] Symbols;

		internal HuffmanTree(short[] counts, short[] symbols) {
			this.Counts = counts;
			this.Symbols = symbols;
		}

		/// <summary>
		/// Reads one code bit by bit: after each bit, code is compared with first, the smallest
		/// code of the current length, plus that length's count; a hit indexes Symbols at index,
		/// the number of shorter codes, plus code minus first. With counts 1,1,2 for lengths 1 to
		/// 3, bit 0 gives Symbols[0], bits 1,0 give Symbols[1], and bits 1,1,x give Symbols[2+x].
		/// No match within 15 bits throws IOException.
		/// </summary>
		internal int Decode(ref InputWindow input)
		{
			uint bits = (uint)input.bitBuffer;
			int bitsLeft = input.bitCount;
			if (bitsLeft == 0)
			{
				bits = (uint)input.ReadByte();
				bitsLeft = 8;
			}
			uint code = bits & (uint)1;
			bits >>= 1;
			bitsLeft--;
			short[] counts = this.Counts;
			int count = (int)counts[1];
			if (code < (uint)count)
			{
				input.bitBuffer = (int)bits;
				input.bitCount = bitsLeft;
				return (int)this.Symbols[(int)code];
			}
			uint index = (uint)count;
			uint first = (uint)(count << 1);
			code <<= 1;
			int length = 1;
			while (true)
			{
				if (bitsLeft == 0)
				{
					bitsLeft = 15 - length;
					if (bitsLeft == 0)
					{
						break;
					}
					bits = (uint)input.ReadByte();
					if (bitsLeft > 8)
					{
						bitsLeft = 8;
					}
				}
				code |= bits & (uint)1;
				bits >>= 1;
				count = (int)counts[++length];
				if (code < first + (uint)count)
				{
					input.bitBuffer = (int)bits;
					input.bitCount = input.bitCount - length & 7;
					return (int)this.Symbols[(int)(index + (code - first))];
				}
				index += (uint)count;
				first = first + (uint)count << 1;
				code <<= 1;
				bitsLeft--;
			}
			throw new IOException("Invalid compressed data.");
		}
	}

	private enum InflateState {
		Stored = 0,
		Fixed = 1,
		Dynamic = 2,
		BlockHeader = 3,
		Done = 4,
	}
}

/// <summary>
/// Read-only stream over an Inflater; Position counts the bytes returned, and a non-negative length
/// is reported as Length and makes CanSeek true.
/// </summary>
internal class InflateStream : StreamBase {
	private Stream   baseStream;
	private bool     leaveOpen;
	private Inflater inflater;
	private long     length;
	private long     position;

	internal static Stream Create(Stream stream, bool leaveOpen, long uncompressedLength, long compressedLength) {
		if (!UseManagedInflate) {
			return new MSCompress.DeflateStream(stream, MSCompress.CompressionMode.Decompress, leaveOpen);
		}

		return new InflateStream(stream, leaveOpen, uncompressedLength, compressedLength);
	}

	/// <summary>
	/// Differs from Create only when the framework decoder is chosen: it then returns a
	/// DeflateStream subclass that reports a length and counts position.
	/// </summary>
	internal static Stream CreateSeekable(Stream stream, bool leaveOpen, long uncompressedLength, long compressedLength) {
		if (!UseManagedInflate) {
			return new SeekableDeflateStream(stream, leaveOpen, uncompressedLength);
		}

		return new InflateStream(stream, leaveOpen, uncompressedLength, compressedLength);
	}

	private InflateStream(Stream stream, bool leaveOpen, long uncompressedLength, long compressedLength) {
		this.baseStream = stream;
		this.leaveOpen = leaveOpen;
		this.length = uncompressedLength;
		this.inflater = new Inflater(stream, uncompressedLength, compressedLength);
	}

	public override long Seek(long offset, SeekOrigin origin) {
		throw new NotImplementedException();
	}

	/// <summary>
	/// Nulling the inflater makes repeated Close calls skip disposal; the base stream is closed
	/// unless leaveOpen was set.
	/// </summary>
	public override void Close() {
		if (this.inflater != null) {
			this.inflater.Dispose();
			this.inflater = null;
		}

		if (!this.leaveOpen) {
			this.baseStream.Close();
		}
	}

	public override void Flush() {}

	public override void SetLength(long value) {
		throw new NotImplementedException();
	}

	public override bool CanRead { get { return true; } }
	public override bool CanWrite { get { return false; } }
	public override bool CanSeek { get { return this.length >= 0L; } }
	public override long Length { get { if (this.length >= 0L) { return this.length; } throw new NotImplementedException(); } }
	public override long Position { get { return this.position; } set { throw new NotImplementedException(); } }

	public override int Read(byte[] buffer, int offset, int count) {
		int result = this.inflater.Read(buffer, offset, count);
		this.position += (long)result;
		return result;
	}

	public override void Write(byte[] buffer, int offset, int count) {
		throw new NotImplementedException();
	}

	internal static bool UseManagedInflate = true;

	/// <summary>
	/// Reports the length given at creation and counts bytes read; writes also advance position and
	/// raise the length if they pass it.
	/// </summary>
	private class SeekableDeflateStream : MSCompress.DeflateStream {
		private long length;
		private long position;

		internal SeekableDeflateStream(Stream stream, bool leaveOpen, long length) : base(stream, MSCompress.CompressionMode.Decompress, leaveOpen) {
			this.length = length;
		}

		public override bool CanSeek { get { return true; } }
		public override long Length { get { return this.length; } }
		public override long Position { get { return this.position; } set { base.Position = value; } }

		public override int Read(byte[] buffer, int offset, int count) {
			int read = base.Read(buffer, offset, count);
			this.position += (long)read;
			return read;
		}

		public override void Write(byte[] buffer, int offset, int count) {
			base.Write(buffer, offset, count);
			this.position += (long)count;
			if (this.position > this.length) {
				this.length = this.position;
			}
		}
	}
}
