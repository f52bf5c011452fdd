using System;
using System.IO;

/// <summary>
/// Decompressor using the Deflate algorithm.
/// </summary>
/// <seealso cref="DeflateEncoder"/>
/// <seealso cref="DeflateInputStream"/>
internal class Inflator : IDisposable
  {
  #region Construction

  /// <summary>
  /// Length symbols 257 to 285 and distance symbols 0 to 29 each map to a base value plus a number
  /// of extra bits read after the symbol. For example, length symbol 266 has base 13 and 1 extra
  /// bit, giving 13 or 14.
  /// </summary>
  static Inflator()
    {
    length_base_ = new Int16[29]
      {
      3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
      67, 83, 99, 115, 131, 163, 195, 227, 258
      };
    length_extra_ = new Int16[29]
      {
      0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5,
      5, 5, 5, 0
      };
    dist_base_ = new Int16[30]
      {
      1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513,
      769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
      };
    dist_extra_ = new Int16[30]
      {
      0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10,
      11, 11, 12, 12, 13, 13
      };
    fixedLitLenCounts  = new Int16[16];
    fixedLitLenSymbols = new Int16[288];
    fixedDistCounts    = new Int16[16];
    fixedDistSymbols   = new Int16[30];
    fixedLitLenTable   = new Huffman( fixedLitLenCounts, fixedLitLenSymbols );
    fixedDistTable     = new Huffman( fixedDistCounts, fixedDistSymbols );
    // The order in which a dynamic header lists the 19 code-length code lengths.
    order = new Int16[19]
      {
      16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15
      };

    // There are two fixed Huffman tables that can be used instead of
    // having to specify a Huffman decoding table in the deflate
    // stream. These are described in the deflate spec in the
    // following way:
    int i;
    Int16[] codeLength = new Int16[288];
    for( i = 0; i < 144; i++ ) codeLength[i] = (Int16)8;
    for( ;      i < 256; i++ ) codeLength[i] = (Int16)9;
    for( ;      i < 280; i++ ) codeLength[i] = (Int16)7;
    for( ;      i < 288; i++ ) codeLength[i] = (Int16)8;
    // BuildHuffman touches only its arguments, so a blank instance is enough to build the shared
    // fixed tables.
    Inflator builder = new Inflator();
    builder.BuildHuffman( ref fixedLitLenTable, codeLength, 0, 288 );
    for( i = 0; i < 30; i++ ) codeLength[i] = (Int16)5;
    builder.BuildHuffman( ref fixedDistTable, codeLength, 0, 30 );
    }

  internal Inflator()
    {
    }

  /// <summary>
  /// Initialize an inflater.
  /// </summary>
  /// <param name="inputStream">
  /// Input stream containing the deflated bytes.
  /// </param>
  /// <param name="length">
  /// Total number of inflated bytes - or -1 if not known.
  /// </param>
  /// <param name="compressedLength">
  /// Total number of deflated bytes - or -1 if not known.
  /// </param>
  internal Inflator
    (
    Stream   inputStream,
    Int64    length,
    Int64    compressedLength
    )
    {
    state       = new State( inputStream, length, compressedLength );
    decodeStage = DecodeStage.ReadingBlockHeader;
    }

  public void Dispose()
    {
    }

  #endregion

  #region Inflating

  /// <summary>   
  /// Inflate bytes into our output buffer.
  /// </summary>
  /// <param name="buf">
  /// Buffer to receive inflated bytes.
  /// </param>
  /// <param name="offset">
  /// Position within buffer to start.
  /// </param>
  /// <param name="count">
  /// Maximum number of bytes to inflate.
  /// </param>
  /// <returns>
  /// Number of bytes that were inflated.  The stream is
  /// finished when this method returns 0.
  /// </returns>
  internal Int32 Inflate
    (
    Byte[]   buf,
    Int32    offset,
    Int32    count
    )
    {
    int tot = 0;

    int num;

    while( true )
      {
      // Decoding pauses once outputAvailable reaches the smaller of count and WindowSize. The
      // buffered bytes are then copied out below.
      int outputLimit = Math.Min( State.WindowSize, count );
      switch( decodeStage )
        {
        case DecodeStage.DecodingDynamicBlocks:
          Decode( ref hlit, ref hdist, outputLimit );
          break;
        case DecodeStage.DecodingFixedBlocks:
          Decode( ref fixedLitLenTable, ref fixedDistTable, outputLimit );
          break;
        case DecodeStage.DecodingStoredBlocks:
          DecodeStored( outputLimit );
          break;
        case DecodeStage.ReadingBlockHeader:
          ReadBlockHeader();
          // A header produces no output, so the loop goes straight on to decode the new block.
          continue;
        case DecodeStage.Done:
          // Reached only on the header read that follows the final block. The caller sees 0 when
          // nothing was produced in this call.
          return tot;
        }

      num  = state.Read( buf, offset + tot, count );

      count -= num;
      tot   += num;

      // Otherwise more input is decoded. A block that ended mid-call is followed by reading the
      // next header.
      if( count == 0 )
        break;
      }
    return tot;
    }

  /// <summary>
  /// Builds a canonical Huffman table. Counts holds the number of codes of each length, and Symbols
  /// lists the used symbols ordered by code length, then by symbol value. Lengths 2, 1, 3, 3 for
  /// symbols 0 to 3 give Counts[1..3] = 1, 1, 2 and Symbols = 1, 0, 2, 3. Zero lengths are counted
  /// in Counts[0] but never placed.
  /// </summary>
  private void BuildHuffman
    (
    ref Huffman huffman,
    Int16[]     codeLengthArray,
    Int32       start,
    Int32       n
    )
    {
    Int32 em;
    Int16[] ofs = new Int16[16];

    for( em = 0; em <= 15; em++ )
      huffman.Counts[em] = 0;
    for( em = 0; em < n; em++ )
      huffman.Counts[codeLengthArray[start + em]]++;
    for( em = 1; em < 15; em++ )
      ofs[em + 1] = (Int16)( ofs[em] + huffman.Counts[em] );
    for( em = 0; em < n; em++ )
      if( codeLengthArray[start + em] != 0 )
        huffman.Symbols[ofs[codeLengthArray[start + em]]++] = (Int16)em;
    }

  /// <summary>
  /// Symbols below 256 are literals, 256 ends the block, and 257 upward start a length/distance
  /// pair. Symbols past the tables throw IOException.
  /// </summary>
  private void Decode
    (
    ref Huffman   lit,
    ref Huffman   dist,
    int           outputLimit
    )
    {
    // The limit is tested before each symbol, so a long match can carry outputAvailable past
    // outputLimit by up to 257 bytes.
    while( state.outputAvailable < outputLimit )
      {
      int sym = lit.Decode( ref state );
      if( sym < 256 )
        state.Push( sym );
      else if( ( sym -= 257 ) >= 0 )
        {
        if( sym >= length_base_.Length )
          state.ThrowInvalidData();
        int len = length_base_[ sym ] + state.GetBits( length_extra_[ sym ] );
        sym = dist.Decode( ref state );
        if( sym < 0 || sym >= dist_base_.Length )
          state.ThrowInvalidData();
        int distance = dist_base_[ sym ] + state.GetBits( dist_extra_[ sym ] );
        state.CopyMatch( distance, len );
        }
      else
        {
        decodeStage = DecodeStage.ReadingBlockHeader;
        break;
        }
      }
    }

  /// <summary>
  /// The 19-symbol code-length code is built into hlit first. hlit is then rebuilt over the same
  /// arrays as the literal/length table, so hlit is only valid after this method returns.
  /// codeLengths holds up to 286 + 30 = 316 entries, with literal/length entries first.
  /// </summary>
  private void ReadDynamicTables()
    {
    hlit  = new Huffman( litLenCounts, litLenSymbols );
    hdist = new Huffman( distCounts, distSymbols );
    int HLit  = state.GetBits( 5 ) + 257;
    int HDist = state.GetBits( 5 ) + 1;
    int HCLen = state.GetBits( 4 ) + 4;
    if( HLit > 286 || HDist > 30 )
      state.ThrowInvalidData();
    int i = 0;
    for( ; i < HCLen; i++ )
      codeLengths[order[i]] = (Int16)state.GetBits( 3 );
    for( ; i < 19; i++ )
      codeLengths[order[i]] = 0;
    BuildHuffman( ref hlit, codeLengths, 0, 19 );
    i = 0;
    while( i < HLit + HDist )
      {
      int l = hlit.Decode( ref state );
      if( l < 16 )
        codeLengths[i++] = (Int16)l;
      else
        {
        // Symbol 16 repeats the previous length 3 to 6 times, 17 writes 3 to 10 zeros, and 18
        // writes 11 to 138 zeros.
        int @byte = 0;
        if( l == 16 )
          {
          @byte = codeLengths[i - 1];
          l = 3 + state.GetBits( 2 );
          }
        else if( l == 17 )
          l = 3 + state.GetBits( 3 );
        else
          l = 11 + state.GetBits( 7 );
        // A repeat may not run past the combined literal/length and distance count.
        if( i + l > HLit + HDist )
          state.ThrowInvalidData();
        while( l-- != 0 )
          codeLengths[i++] = (Int16)@byte;
        }
      }
    BuildHuffman( ref hlit, codeLengths, 0, HLit );
    BuildHuffman( ref hdist, codeLengths, HLit, HDist );
    }

  /// <summary>
  /// Stored data starts on a byte boundary, so leftover bits are dropped. LEN must be followed by
  /// its one's complement: LEN 5 needs the bytes 0xFA and 0xFF.
  /// </summary>
  private void ReadStoredHeader()
    {
    state.bitBuffer = 0;
    state.bitCount  = 0;
    int len = state.ReadByte();
    len |= state.ReadByte() << 8;
    if( state.ReadByte() != ( ~len & 255 ) || state.ReadByte() != ( ~len >> 8 & 255 ) )
      state.ThrowInvalidData();
    storedLength = len;
    }

  private void DecodeStored
    (
    int outputLimit
    )
    {
    while( state.outputAvailable < outputLimit )
      {
      // storedLength persists between calls, so a block cut short by outputLimit resumes on the
      // next call.
      if( storedLength != 0 )
        {
        state.Push( state.ReadByte() );
        storedLength--;
        }
      else
        {
        decodeStage = DecodeStage.ReadingBlockHeader;
        return;
        }
      }
    }

  private void ReadBlockHeader()
    {
    // Checked before reading, so no bits past the final block are consumed.
    if( lastBlock )
      {
      decodeStage = DecodeStage.Done;
      return;
      }
    lastBlock   = state.GetBits( 1 ) != 0;
    // The two-bit block type values 0 to 2 equal the matching DecodeStage values. Value 3 becomes
    // ReadingBlockHeader and lands in default, which throws.
    decodeStage = (DecodeStage)state.GetBits( 2 );
    switch( decodeStage )
      {
      case DecodeStage.DecodingStoredBlocks:
        ReadStoredHeader();
        return;
      case DecodeStage.DecodingDynamicBlocks:
        ReadDynamicTables();
        return;
      case DecodeStage.DecodingFixedBlocks:
        break;
      default:
        state.ThrowInvalidData();
        break;
      }
    }

  #endregion

  #region Fields

  private static readonly Int16[] length_base_;
  private static readonly Int16[] length_extra_;
  private static readonly Int16[] dist_base_;
  private static readonly Int16[] dist_extra_;
  private static readonly Int16[] fixedLitLenCounts;
  private static readonly Int16[] fixedLitLenSymbols;
  private static readonly Int16[] fixedDistCounts;
  private static readonly Int16[] fixedDistSymbols;
  private static Huffman          fixedLitLenTable;
  private static Huffman          fixedDistTable;
  private static readonly Int16[] order;

  private Huffman      hlit;
  private Huffman      hdist;
  private State        state;
  private DecodeStage  decodeStage;
  private bool         lastBlock;
  private int          storedLength;

  private Int16[]      codeLengths   = new Int16[316];
  private Int16[]      litLenCounts  = new Int16[16];
  private Int16[]      litLenSymbols = new Int16[286];
  private Int16[]      distCounts    = new Int16[16];
  private Int16[]      distSymbols   = new Int16[30];

  #endregion

  #region private struct State

  /// <summary>
  /// Holds the bit reader and a ring of decoded output that also serves as the back-reference
  /// window. The ring shrinks to the decompressed length when that length is known and below
  /// OutputBufferSize.
  /// </summary>
  private struct State
    {
    internal const int WindowSize = 32768;
    private const int OutputBufferSize = 65536;
    private const int InputBufferSize = 16384;
    internal const string InvalidDataMessage = "Invalid compressed data.";

    private Byte[]  output;
    private int     writePos;
    private int     readPos;
    internal int    outputAvailable;
    private Stream  input;
    private Byte[]  inputBuffer;
    private int     inputPos;
    private int     inputEnd;
    internal int    bitBuffer;
    internal int    bitCount;
    private long    totalWritten;

    internal State
      (
      Stream   inputStream,
      Int64    length,
      Int64    compressedLength
      )
      {
      writePos = readPos = bitBuffer = bitCount = outputAvailable = 0;
      totalWritten = 0;
      int size = OutputBufferSize;
      if( length >= 0 && length < OutputBufferSize )
        size = (int)length;
      output = new Byte[size];
      input = inputStream;
      int inputSize = InputBufferSize;
      if( compressedLength >= 0 && compressedLength < InputBufferSize )
        inputSize = (int)compressedLength;
      inputBuffer = new Byte[inputSize];
      inputPos = 0;
      inputEnd = 0;
      }

    /// <summary>
    /// Copies out unread output, splitting at the ring's end, until count is met or nothing
    /// remains.
    /// </summary>
    internal int Read
      (
      Byte[]   buf,
      int      offset,
      int      count
      )
      {
      int tot = 0;
      do
        {
        int n = Math.Min( outputAvailable, count - tot );
        if( n > output.Length - readPos )
          n = output.Length - readPos;
        ArrayUtil.Copy( output, readPos, buf, offset + tot, n );
        readPos += n;
        if( readPos == output.Length )
          readPos = 0;
        outputAvailable -= n;
        tot += n;
        }
      while( tot != count && outputAvailable != 0 );
      return tot;
      }

    /// <summary>
    /// Running out of input throws EndOfStreamException, so truncated data fails instead of
    /// returning 0.
    /// </summary>
    internal int ReadByte()
      {
      if( inputPos == inputEnd )
        {
        inputEnd = input.Read( inputBuffer, 0, inputBuffer.Length );
        if( inputEnd == 0 )
          throw new EndOfStreamException();
        inputPos = 0;
        }
      return inputBuffer[inputPos++];
      }

    /// <summary>
    /// Returns the next need bits, least significant first, loading whole bytes as needed. A need
    /// of 0 returns 0 without reading. With 3 buffered bits 101 and need 2, it returns 01 and keeps
    /// 1 bit.
    /// </summary>
    internal int GetBits
      (
      int need
      )
      {
      int val = bitBuffer;
      int cnt = bitCount;
      for( ; cnt < need; cnt += 8 )
        val |= ReadByte() << cnt;
      bitBuffer = val >> need;
      bitCount  = cnt - need;
      return val & ( ( 1 << need ) - 1 );
      }

    /// <summary>
    /// The distance must lie within both the bytes written so far and the ring. Each chunk is at
    /// most distance bytes long, so its source is already written when copied. Distance 1 with
    /// length 4 repeats the last byte four times, one byte per chunk.
    /// </summary>
    internal void CopyMatch
      (
      int distance,
      int length
      )
      {
      if( distance <= 0 || distance > totalWritten || distance > output.Length )
        ThrowInvalidData();
      int from = writePos - distance;
      Byte[] buf = output;
      if( from < 0 )
        from += buf.Length;
      while( length != 0 )
        {
        int n = Math.Min( distance, length );
        if( n > buf.Length - writePos )
          n = buf.Length - writePos;
        if( n > buf.Length - from )
          n = buf.Length - from;
        ArrayUtil.Copy( buf, from, buf, writePos, n );
        outputAvailable += n;
        totalWritten += n;
        if( ( writePos += n ) == buf.Length )
          writePos = 0;
        if( ( from += n ) == buf.Length )
          from = 0;
        length -= n;
        }
      }

    internal void Push
      (
      int value
      )
      {
      output[writePos] = (Byte)value;
      if( ++writePos == output.Length )
        writePos = 0;
      outputAvailable++;
      totalWritten++;
      }

    internal void Push
      (
      Byte[]   buf,
      int      offset,
      int      count
      )
      {
      int tot = 0;
      do
        {
        int n = Math.Min( count - tot, output.Length - writePos );
        ArrayUtil.Copy( buf, offset + tot, output, writePos, n );
        tot += n;
        if( ( writePos += n ) == output.Length )
          writePos = 0;
        outputAvailable += n;
        totalWritten += n;
        }
      while( tot < count );
      }

    internal void ThrowInvalidData()
      {
      throw new IOException( InvalidDataMessage );
      }
    }

  #endregion

  #region private struct Huffman

  /// <summary>
  /// Views over arrays owned elsewhere. Rebuilding overwrites those arrays in place, and the fixed
  /// tables share static arrays.
  /// </summary>
  private struct Huffman
    {
    internal readonly Int16[] Counts;
    internal readonly Int16[] Symbols;

    internal Huffman
      (
      Int16[] counts,
      Int16[] symbols
      )
      {
      Counts  = counts;
      Symbols = symbols;
      }

    /// <summary>
    /// Canonical decoding, one bit at a time. first is the first code of the current length, and
    /// index is the position of that length's symbols in Symbols. The one-bit case is handled
    /// before the loop.
    /// </summary>
    internal int Decode
      (
      ref State state
      )
      {
      int bitBuffer = state.bitBuffer;
      int bitCount  = state.bitCount;
      if( bitCount == 0 )
        {
        bitBuffer = state.ReadByte();
        bitCount  = 8;
        }
      int code = bitBuffer & 1;
      bitBuffer >>= 1;
      bitCount--;
      Int16[] counts = Counts;
      int count = counts[1];
      if( code < count )
        {
        state.bitBuffer = bitBuffer;
        state.bitCount  = bitCount;
        return Symbols[code];
        }
      int index = count;
      int first = count << 1;
      code <<= 1;
      int len = 1;
      while( true )
        {
        while( bitCount != 0 )
          {
          code |= bitBuffer & 1;
          bitBuffer >>= 1;
          count = counts[++len];
          if( code < first + count )
            {
            state.bitBuffer = bitBuffer;
            // The bits left equal the original count minus the len bits consumed, modulo 8,
            // because every byte read in between supplies 8 bits.
            state.bitCount  = ( state.bitCount - len ) & 7;
            return Symbols[index + ( code - first )];
            }
          index += count;
          first = ( first + count ) << 1;
          code <<= 1;
          bitCount--;
          }
        // Reading stops at the 15-bit maximum code length, and a code still unmatched by then
        // throws.
        bitCount = 15 - len;
        if( bitCount == 0 )
          break;
        bitBuffer = state.ReadByte();
        if( bitCount > 8 )
          bitCount = 8;
        }
      throw new IOException( State.InvalidDataMessage );
      }
    }

  #endregion

  #region private enum DecodeStage

  private enum DecodeStage
    {
    DecodingStoredBlocks  = 0,
    DecodingFixedBlocks   = 1,
    DecodingDynamicBlocks = 2,
    ReadingBlockHeader    = 3,
    Done                  = 4,
    }

  #endregion
  }
