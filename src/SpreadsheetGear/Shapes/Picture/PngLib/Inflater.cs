/*
 * Decodes a raw DEFLATE stream pulled from a Stream. Read runs a state machine: in Header it calls
 * ReadBlockHeader, which prepares a Stored, Fixed or Dynamic block. The block decoder then writes
 * bytes into the InflateWindow history ring until enough are buffered or the block ends, which
 * sets Header again; after the final block, the next header step sets Done. Read then hands the
 * buffered bytes to the caller, so one block may span several Read calls. The fixed Huffman tables
 * are built once in the static constructor and shared by all instances.
 */
using System;
using System.IO;
namespace SpreadsheetGear.Shapes.Picture.PngLib
{
	internal class Inflater : IDisposable
	{
		private static readonly short[] LengthBase;
		private static readonly short[] LengthExtraBits;
		private static readonly short[] DistanceBase;
		private static readonly short[] DistanceExtraBits;
		private static readonly short[] FixedLiteralCounts;
		private static readonly short[] FixedLiteralSymbols;
		private static readonly short[] FixedDistanceCounts;
		private static readonly short[] FixedDistanceSymbols;
		private static HuffmanTable fixedLiteralTable;
		private static HuffmanTable fixedDistanceTable;
		private static readonly short[] CodeLengthOrder;
		private HuffmanTable literalTable;
		private HuffmanTable distanceTable;
		private InflateWindow window;
		private BlockState state;
		private bool lastBlock;
		private int storedRemaining;
		private readonly short[] codeLengths = new short[316];
		private readonly short[] literalCounts = new short[16];
		private readonly short[] literalSymbols = new short[286];
		private readonly short[] distanceCounts = new short[16];
		private readonly short[] distanceSymbols = new short[30];
		internal Inflater()
		{
		}
		static Inflater()
		{
			LengthBase = new short[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };
			LengthExtraBits = new short[] { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };
			DistanceBase = new short[] { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };
			DistanceExtraBits = new short[] { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };
			FixedLiteralCounts = new short[16];
			FixedLiteralSymbols = new short[288];
			FixedDistanceCounts = new short[16];
			FixedDistanceSymbols = new short[30];
			fixedLiteralTable = new HuffmanTable(FixedLiteralCounts, FixedLiteralSymbols);
			fixedDistanceTable = new HuffmanTable(FixedDistanceCounts, FixedDistanceSymbols);
			CodeLengthOrder = new short[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };
			// Fixed literal code lengths: 0–143 take 8 bits, 144–255 take 9, 256–279 take 7 and
			// 280–287 take 8. Further down, all 30 distance codes take 5.
			short[] lengths = new short[288];
			int num = 0;
			while (num < 144)
			{
				lengths[num] = 8;
				num++;
			}
			while (num < 256)
			{
				lengths[num] = 9;
				num++;
			}
			while (num < 280)
			{
				lengths[num] = 7;
				num++;
			}
			while (num < 288)
			{
				lengths[num] = 8;
				num++;
			}
			// BuildTable is an instance method, so a throwaway Inflater with no window serves as
			// the builder.
			Inflater builder = new Inflater();
			builder.BuildTable(ref fixedLiteralTable, lengths, 0, 288);
			num = 0;
			while (num < 30)
			{
				lengths[num] = 5;
				num++;
			}
			builder.BuildTable(ref fixedDistanceTable, lengths, 0, 30);
		}
		/// <summary>
		/// Builds a canonical Huffman layout. Counts[n] is how many codes have length n, and
		/// Symbols lists symbols by length and, within a length, by symbol number, which is the
		/// order Decode expects. A symbol is stored as its position from offset, so distance
		/// symbols start at 0. Example: lengths 2, 1, 3, 3 give Counts[1..3] = 1, 1, 2 and Symbols
		/// 1, 0, 2, 3.
		/// </summary>
		private void BuildTable(ref HuffmanTable table, short[] lengths, int offset, int count)
		{
			short[] offsets = new short[16];
			for (int i = 0; i <= 15; i++)
			{
				table.Counts[i] = 0;
			}
			for (int j = 0; j < count; j++)
			{
				table.Counts[(int)lengths[offset + j]]++;
			}
			for (int k = 1; k < 15; k++)
			{
				offsets[k + 1] = (short)(offsets[k] + table.Counts[k]);
			}
			for (int l = 0; l < count; l++)
			{
				if (lengths[offset + l] != 0)
				{
					table.Symbols[(int)(offsets[(int)lengths[offset + l]]++)] = (short)l;
				}
			}
		}
		/// <summary>
		/// The header gives 257–286 literal/length codes, 1–30 distance codes and 4–19 code-length
		/// codes. The code-length codes are read first and decode the lengths of the other two.
		/// </summary>
		private void ReadDynamicTables()
		{
			this.literalTable = new HuffmanTable(this.literalCounts, this.literalSymbols);
			this.distanceTable = new HuffmanTable(this.distanceCounts, this.distanceSymbols);
			int literalCount = this.window.ReadBits(5) + 257;
			int distanceCount = this.window.ReadBits(5) + 1;
			int codeLengthCount = this.window.ReadBits(4) + 4;
			if (literalCount > 286 || distanceCount > 30)
			{
				this.window.ThrowInvalidData();
			}
			int i;
			for (i = 0; i < codeLengthCount; i++)
			{
				this.codeLengths[(int)CodeLengthOrder[i]] = (short)this.window.ReadBits(3);
			}
			while (i < 19)
			{
				this.codeLengths[(int)CodeLengthOrder[i]] = 0;
				i++;
			}
			// literalTable briefly holds the 19-symbol code-length code and is rebuilt from the
			// real literal lengths below.
			this.BuildTable(ref this.literalTable, this.codeLengths, 0, 19);
			i = 0;
			// Literal and distance lengths form one sequence, so a repeat may cross between them.
			// Symbols 0–15 are lengths; 16 repeats the previous length 3–6 times, 17 writes 3–10
			// zeros and 18 writes 11–138 zeros. For example, 18 with extra bits 127 gives 138.
			while (i < literalCount + distanceCount)
			{
				int symbol = this.literalTable.Decode(ref this.window);
				if (symbol < 16)
				{
					this.codeLengths[i++] = (short)symbol;
				}
				else
				{
					int repeated = 0;
					if (symbol == 16)
					{
						repeated = (int)this.codeLengths[i - 1];
						symbol = 3 + this.window.ReadBits(2);
					}
					else if (symbol == 17)
					{
						symbol = 3 + this.window.ReadBits(3);
					}
					else
					{
						symbol = 11 + this.window.ReadBits(7);
					}
					if (i + symbol > literalCount + distanceCount)
					{
						this.window.ThrowInvalidData();
					}
					while (symbol-- != 0)
					{
						this.codeLengths[i++] = (short)repeated;
					}
				}
			}
			this.BuildTable(ref this.literalTable, this.codeLengths, 0, literalCount);
			this.BuildTable(ref this.distanceTable, this.codeLengths, literalCount, distanceCount);
		}
		/// <summary>
		/// Decodes symbols until the window holds limit bytes, so a block can pause and resume on
		/// the next Read. The check comes before each symbol, so a match can leave available up to
		/// 257 above limit.
		/// </summary>
		private void InflateCodes(ref HuffmanTable literals, ref HuffmanTable distances, int limit)
		{
			while (this.window.available < limit)
			{
				int symbol = literals.Decode(ref this.window);
				if (symbol < 256)
				{
					this.window.WriteByte(symbol);
				}
				else
				{
					// Symbol 256 ends the block; 257–285 index the length tables. For example, 269
					// gives index 12: base 19 plus 2 extra bits, a length of 19 to 22.
					if ((symbol = symbol - 257) < 0)
					{
						this.state = BlockState.Header;
						break;
					}
					int length = LengthBase[symbol] + this.window.ReadBits((int)LengthExtraBits[symbol]);
					symbol = distances.Decode(ref this.window);
					int distance = DistanceBase[symbol] + this.window.ReadBits((int)DistanceExtraBits[symbol]);
					this.window.CopyMatch(distance, length);
				}
			}
		}
		/// <summary>
		/// ReadBits and Decode leave fewer than 8 bits buffered, so clearing them drops only the
		/// padding before the byte-aligned header. LEN comes low byte first, then NLEN, which must
		/// be its ones' complement: LEN 5 needs NLEN bytes 0xFA, 0xFF.
		/// </summary>
		private void ReadStoredHeader()
		{
			this.window.bitBuffer = 0;
			this.window.bitCount = 0;
			int length = this.window.ReadByte();
			length |= this.window.ReadByte() << 8;
			if (this.window.ReadByte() != (~length & 255) || this.window.ReadByte() != ((~length >> 8) & 255))
			{
				this.window.ThrowInvalidData();
			}
			this.storedRemaining = length;
		}
		private void CopyStored(int limit)
		{
			while (this.window.available < limit)
			{
				if (this.storedRemaining != 0)
				{
					this.window.WriteByte(this.window.ReadByte());
					this.storedRemaining--;
				}
				else
				{
					this.state = BlockState.Header;
					return;
				}
			}
		}
		private void ReadBlockHeader()
		{
			if (this.lastBlock)
			{
				this.state = BlockState.Done;
				return;
			}
			this.lastBlock = (this.window.ReadBits(1) != 0);
			// Types 0–2 cast straight to Stored, Fixed and Dynamic; type 3 casts to Header,
			// matches no case and is rejected.
			this.state = (BlockState)this.window.ReadBits(2);
			switch (this.state)
			{
			case BlockState.Stored:
				this.ReadStoredHeader();
				return;
			case BlockState.Dynamic:
				this.ReadDynamicTables();
				return;
			case BlockState.Fixed:
				return;
			}
			this.window.ThrowInvalidData();
		}
		public void Dispose()
		{
		}
		/// <summary>
		/// Each pass decodes until min(32768, count) bytes are buffered, then hands over what the
		/// window holds. A Header pass only parses the header and loops.
		/// </summary>
		internal int Read(byte[] buffer, int offset, int count)
		{
			int total = 0;
			while (true)
			{
				int chunk = Math.Min(32768, count);
				switch (this.state)
				{
				case BlockState.Dynamic:
					this.InflateCodes(ref this.literalTable, ref this.distanceTable, chunk);
					break;
				case BlockState.Fixed:
					this.InflateCodes(ref fixedLiteralTable, ref fixedDistanceTable, chunk);
					break;
				case BlockState.Stored:
					this.CopyStored(chunk);
					break;
				case BlockState.Header:
					this.ReadBlockHeader();
					continue;
				case BlockState.Done:
					return total;
				}
				int copied = this.window.CopyOutput(buffer, offset + total, count);
				count -= copied;
				total += copied;
				if (count == 0)
				{
					break;
				}
			}
			return total;
		}
		internal Inflater(Stream stream, long uncompressedLength, long compressedLength)
		{
			this.window = new InflateWindow(stream, uncompressedLength, compressedLength);
			this.state = BlockState.Header;
		}
		/// <summary>
		/// On the input side, a buffer is refilled from stream and feeds a bit buffer read least
		/// significant bit first. On the output side, a history ring has writePosition where
		/// decoded bytes go, readPosition where they are given out, and available counting those
		/// waiting.
		/// </summary>
		private struct InflateWindow
		{
			internal const int MaxChunk = 32768;
			private const int DefaultHistorySize = 65536;
			private const int DefaultInputSize = 16384;
			internal const string InvalidDataMessage = "Invalid compressed data.";
			private byte[] history;
			private int writePosition;
			private int readPosition;
			internal int available;
			private Stream stream;
			private byte[] input;
			private int inputPosition;
			private int inputCount;
			internal int bitBuffer;
			internal int bitCount;
			internal InflateWindow(Stream stream, long uncompressedLength, long compressedLength)
			{
				this.writePosition = this.readPosition = this.bitBuffer = this.bitCount = this.available = 0;
				// A negative length means unknown and keeps the 65536-byte history and 16384-byte
				// input buffer. An uncompressed length of 1000 gives a 1000-byte history.
				int historySize = DefaultHistorySize;
				if (uncompressedLength >= 0L && uncompressedLength < 65536L)
				{
					historySize = (int)uncompressedLength;
				}
				this.history = new byte[historySize];
				this.stream = stream;
				int inputSize = DefaultInputSize;
				if (compressedLength >= 0L && compressedLength < 16384L)
				{
					inputSize = (int)compressedLength;
				}
				this.input = new byte[inputSize];
				this.inputPosition = 0;
				this.inputCount = 0;
			}
			internal int CopyOutput(byte[] destination, int offset, int count)
			{
				int total = 0;
				do
				{
					int chunk = Math.Min(this.available, count - total);
					if (chunk > this.history.Length - this.readPosition)
					{
						chunk = this.history.Length - this.readPosition;
					}
					sg_쇠.븹(this.history, this.readPosition, destination, offset + total, chunk);
					this.readPosition += chunk;
					if (this.readPosition == this.history.Length)
					{
						this.readPosition = 0;
					}
					this.available -= chunk;
					total += chunk;
				}
				while (total != count && this.available != 0);
				return total;
			}
			internal int ReadByte()
			{
				if (this.inputPosition == this.inputCount)
				{
					this.inputCount = this.stream.Read(this.input, 0, this.input.Length);
					if (this.inputCount == 0)
					{
						throw new EndOfStreamException();
					}
					this.inputPosition = 0;
				}
				return this.input[this.inputPosition++];
			}
			/// <summary>
			/// Whole bytes are pulled only as needed, so fewer than 8 bits stay buffered. With 3
			/// bits buffered, ReadBits(5) pulls one byte above them, returns the low 5 bits and
			/// keeps 6.
			/// </summary>
			internal int ReadBits(int count)
			{
				int bits = this.bitBuffer;
				int available = this.bitCount;
				for (; available < count; available += 8)
				{
					bits |= this.ReadByte() << available;
				}
				this.bitBuffer = bits >> count;
				this.bitCount = available - count;
				return bits & ((1 << count) - 1);
			}
			/// <summary>
			/// Each pass is capped by distance and by the room both positions have before the ring
			/// end, so no pass reaches bytes it writes itself. Distance 1 with length 4 takes four
			/// one-byte passes, repeating the last byte.
			/// </summary>
			internal void CopyMatch(int distance, int length)
			{
				int source = this.writePosition - distance;
				byte[] history = this.history;
				if (source < 0)
				{
					source += history.Length;
				}
				while (length != 0)
				{
					int chunk = Math.Min(distance, length);
					if (chunk > history.Length - this.writePosition)
					{
						chunk = history.Length - this.writePosition;
					}
					if (chunk > history.Length - source)
					{
						chunk = history.Length - source;
					}
					sg_쇠.븹(history, source, history, this.writePosition, chunk);
					this.available += chunk;
					if ((this.writePosition += chunk) == history.Length)
					{
						this.writePosition = 0;
					}
					if ((source += chunk) == history.Length)
					{
						source = 0;
					}
					length -= chunk;
				}
			}
			internal void WriteByte(int value)
			{
				this.history[this.writePosition] = (byte)value;
				if (++this.writePosition == this.history.Length)
				{
					this.writePosition = 0;
				}
				this.available++;
			}
			internal void WriteBytes(byte[] source, int offset, int count)
			{
				int total = 0;
				do
				{
					int chunk = Math.Min(count - total, this.history.Length - this.writePosition);
					sg_쇠.븹(source, offset + total, this.history, this.writePosition, chunk);
					total += chunk;
					if ((this.writePosition += chunk) == this.history.Length)
					{
						this.writePosition = 0;
					}
					this.available += chunk;
				}
				while (total < count);
			}
			internal void ThrowInvalidData()
			{
				throw new IOException(InvalidDataMessage);
			}
		}
		private struct HuffmanTable
		{
			internal readonly short[] Counts;
			internal readonly short[] Symbols;
			internal HuffmanTable(short[] counts, short[] symbols)
			{
				this.Counts = counts;
				this.Symbols = symbols;
			}
			/// <summary>
			/// Builds the code one bit at a time, most significant bit first. Codes of length n run
			/// from first to first + Counts[n] - 1, with their symbols starting at index. With
			/// Counts[1..3] = 1, 1, 2 and Symbols 1, 0, 2, 3, code 0 gives 1, 10 gives 0, 110 gives
			/// 2 and 111 gives 3.
			/// </summary>
			internal int Decode(ref InflateWindow window)
			{
				int bits = window.bitBuffer;
				int left = window.bitCount;
				if (left == 0)
				{
					bits = window.ReadByte();
					left = 8;
				}
				int code = bits & 1;
				bits >>= 1;
				left--;
				short[] counts = this.Counts;
				int count = counts[1];
				if (code < count)
				{
					window.bitBuffer = bits;
					window.bitCount = left;
					return this.Symbols[code];
				}
				int index = count;
				int first = count << 1;
				code <<= 1;
				int length = 1;
				while (true)
				{
					while (left != 0)
					{
						code |= bits & 1;
						bits >>= 1;
						count = counts[++length];
						if (code < first + count)
						{
							window.bitBuffer = bits;
							// Bits left in the last byte read are the old bit count minus length,
							// mod 8. With 2 bits buffered and a 5-bit code, 3 bits of a new byte
							// are used and 5 remain.
							window.bitCount = (window.bitCount - length) & 7;
							return this.Symbols[index + (code - first)];
						}
						index += count;
						first = (first + count) << 1;
						code <<= 1;
						left--;
					}
					// Stops fetching at 15 bits in all; a code unmatched by then is invalid.
					left = 15 - length;
					if (left == 0)
					{
						break;
					}
					bits = window.ReadByte();
					if (left > 8)
					{
						left = 8;
					}
				}
				throw new IOException(InflateWindow.InvalidDataMessage);
			}
		}
		private enum BlockState
		{
			Stored = 0,
			Fixed = 1,
			Dynamic = 2,
			Header = 3,
			Done = 4
		}
	}
}
