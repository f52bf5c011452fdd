using System;
using System.Collections.Generic;
using System.IO;

// ListZip is a simplified zip archive implementation optimized for building lists of files - the names
// and properties - and then being able to extract the actual file data on demand.
// All of the directory data is read at once, the file data is only read when requested.

internal class ListZip : IDisposable // Container we read/write a Zip archive in
{
  internal static bool Flag;
  protected readonly List<ListZip.Entry> files;
  protected readonly List<ListZip.CentralDirectoryHeader> cdfiles;

  internal ListZip()
  {
    this.files = new List<ListZip.Entry>();
    this.cdfiles = new List<ListZip.CentralDirectoryHeader>();
  }

  // True if the two file names are equal, except for case and "/" start differences
  static internal bool NamesEqual(string a, string b)
  {
    int a_pos = 0;
    int a_end = a.Length;

    int b_pos = 0;
    int b_end = b.Length;

    if (a_end != 0 && a[0] == '/')
      ++a_pos;

    if (b_end != 0 && b[0] == '/')
      ++b_pos;

    while (true)
    {
      if (a_pos == a_end)
        return b_pos == b_end;

      if (b_pos == b_end)
        return false;

      if (char.ToUpper(a[a_pos]) != char.ToUpper(b[b_pos]))
        return false;

      ++a_pos;
      ++b_pos;
    }
  }

  // Returns a file with the given filename, or null if not found. Ignores case
  // when seaching.
  internal ListZip.Entry this[string filename]
  {
    get
    {
      for (int i = 0; i < this.files.Count; ++i)
      {
        ListZip.Entry file = this.files[i];
        if (NamesEqual(file.Name, filename))
          return file;
      }
      return null;
    }
  }

  public virtual void Dispose() { }

  // Read a single byte character string. Optionally turns "\" into "/". The string ends at the first null.
  internal static string ReadString(Stream stream, int length, bool fixSlashes)
  {
    char[] chars = new char[length];
    int end = length;
    for (int i = 0; i < length; ++i)
    {
      int c = stream.ReadByte();
      if (c == -1)
        ThrowCorrupt();
      if (c == '\\' && fixSlashes)
        c = '/';
      chars[i] = (char)c;
      if (c == 0 && end > i)
        end = i;
    }
    return new string(chars, 0, end);
  }

  internal static void WriteSignature(byte[] buffer, int offset, int value)
  {
    WriteInt32(buffer, offset, value);
  }

  internal static void WriteInt32(byte[] buffer, int offset, int value)
  {
    buffer[offset] = (byte)value;
    buffer[offset + 1] = (byte)(value >> 8);
    buffer[offset + 2] = (byte)(value >> 16);
    buffer[offset + 3] = (byte)(value >> 24);
  }

  internal static int ReadSignature(Stream stream)
  {
    return ReadInt32(stream);
  }

  internal static int ReadInt32(Stream stream)
  {
    int b0 = stream.ReadByte();
    int b1 = stream.ReadByte();
    int b2 = stream.ReadByte();
    int b3 = stream.ReadByte();
    if ((b0 | b1 | b2 | b3) < 0)
      ThrowCorrupt();
    return b0 | b1 << 8 | b2 << 16 | b3 << 24;
  }

  internal static long ReadInt64(Stream stream)
  {
    return ReadUInt32(stream) | (long)ReadUInt32(stream) << 32;
  }

  internal static uint ReadUInt32(Stream stream)
  {
    int b0 = stream.ReadByte();
    int b1 = stream.ReadByte();
    int b2 = stream.ReadByte();
    int b3 = stream.ReadByte();
    if ((b0 | b1 | b2 | b3) < 0)
      ThrowCorrupt();
    return (uint)(b0 | b1 << 8 | b2 << 16 | b3 << 24);
  }

  internal static int ReadUInt16(Stream stream)
  {
    int b0 = stream.ReadByte();
    int b1 = stream.ReadByte();
    if ((b0 | b1) < 0)
      ThrowCorrupt();
    return b0 | b1 << 8;
  }

  internal static void ThrowCorrupt()
  {
    throw new IOException("Corrupt Zip Archive");
  }

  internal static void ThrowUnsupported()
  {
    throw new IOException("Unsupported Zip Archive");
  }

  // Find the start of the central directory, searching backwards for the end of central directory record.
  protected long FindCentralDirectory(Stream stream)
  {
    long length = stream.Length;
    // The end-of-central-directory record is 22 bytes when it has no comment, so the fast path
    // checks exactly the last 22 bytes of the stream. A stream shorter than 22 bytes skips both
    // searches and is reported as corrupt.
    long pos = length - 22;
    if (pos >= 0)
    {
      stream.Position = pos;
      byte[] buffer = new byte[22];
      stream.ReadAtLeast(buffer, 22, false);
      if (ArrayUtil.IndexOfInt32(0x06054B50, buffer, 0, 22) == 0)
        return this.ReadEndOfCentralDirectory(buffer, 0, stream, pos);

      // there is a comment after the record, so search for it
      int step = 512;
      // The buffer is 22 bytes longer than the step, so consecutive windows overlap by 22 bytes. A
      // record that straddles a window boundary is therefore still read whole in one window.
      buffer = new byte[step + 22];
      // The backward search only looks within the last 16384 bytes, so an archive comment longer
      // than that is never found and the archive is reported as corrupt.
      while (pos > 0 && length - pos < 16384)
      {
        // Each window moves back 512 bytes and is clamped at 0. The loop ends once the window
        // starting at position 0 has been read.
        pos -= step;
        if (pos < 0)
          pos = 0;
        stream.Seek(pos, SeekOrigin.Begin);
        stream.ReadAtLeast(buffer, buffer.Length, false);
        int found = ArrayUtil.IndexOfInt32(0x06054B50, buffer, 0, buffer.Length);
        if (found >= 0)
          return this.ReadEndOfCentralDirectory(buffer, found, stream, pos + found);
      }
    }
    ThrowCorrupt();
    return 0;
  }

  // see section 4.3.16 of PKZip standard, and 4.3.14 / 4.3.15 for the Zip64 records
  private long ReadEndOfCentralDirectory(byte[] buffer, int offset, Stream stream, long record_pos)
  {
    int count = ArrayUtil.ReadUInt16(buffer, offset + 10);
    // The entry count on this disk must match the total, and the disk numbers must agree.
    // Otherwise the archive spans several disks.
    if (count != ArrayUtil.ReadUInt16(buffer, offset + 8) || ArrayUtil.ReadUInt16(buffer, offset + 4) != ArrayUtil.ReadUInt16(buffer, offset + 6))
      ThrowUnsupported();   // spanned archives are not supported

    // The 16-bit count is only used to presize the list. Parsing stops at the end signature, not
    // at this count.
    this.cdfiles.Capacity = count;
    uint start_of_cd = ArrayUtil.ReadUInt32(buffer, offset + 16);
    // A start offset of 0xFFFFFFFF means the real offset is in the Zip64 end record, which is
    // reached through the 20-byte locator just before this record.
    if (start_of_cd != uint.MaxValue)
      return start_of_cd;

    // Zip64 locator
    stream.Seek(record_pos - 20, SeekOrigin.Begin);
    buffer = new byte[56];
    stream.ReadAtLeast(buffer, 20, false);
    if (ArrayUtil.ReadInt32(buffer, 0) != 0x07064B50)
      ThrowCorrupt();

    // Zip64 end of central directory record
    long zip64_end = ArrayUtil.ReadInt64(buffer, 8);
    stream.Seek(zip64_end, SeekOrigin.Begin);
    // Reads the fixed 56-byte Zip64 end record. The central directory offset is its 8-byte field
    // at position 48.
    stream.ReadAtLeast(buffer, buffer.Length, false);
    if (ArrayUtil.ReadInt32(buffer, 0) != 0x06064B50)
      ThrowCorrupt();
    return ArrayUtil.ReadInt64(buffer, 48);
  }

  internal struct Crc32 // Computes crc
  {
    long total;                 // total bytes read so far
    static readonly uint[] Table0;                 // crc tables
    static readonly uint[] Table1;
    static readonly uint[] Table2;
    static readonly uint[] Table3;
    uint digest;                  // computed digest

    internal long Total { get { return total; } }

    /// <summary>
    /// The digest starts at 0xFFFFFFFF in Reset and is inverted on output. This is the standard
    /// CRC-32 pre- and post-conditioning; a missing Reset gives a different value.
    /// </summary>
    internal uint Value { get { return ~digest; } }

    internal uint Update(uint crc, byte b)
    {
      return Table0[(crc ^ b) & 0xFF] ^ (crc >> 8);
    }

    internal void Update(byte[] buffer, int index, int count)
    {
      this.total += count;
      this.digest = Compute(buffer, index, index + count, this.digest);
    }

    internal static uint Compute(byte[] data, int begin, int end, uint crc)
    {
      int i = begin;
      // Four bytes are folded per pass using the four tables. For example, 10 bytes take two
      // 4-byte passes and then two single-byte passes in the loop below.
      while (i < end - 3)
      {
        crc = Table3[data[i] ^ crc & 0xFF] ^ Table2[data[i + 1] ^ crc >> 8 & 0xFF] ^ Table1[data[i + 2] ^ crc >> 16 & 0xFF] ^ Table0[data[i + 3] ^ crc >> 24 & 0xFF];
        i += 4;
      }
      while (i < end)
      {
        crc = Table0[data[i] ^ crc & 0xFF] ^ crc >> 8;
        ++i;
      }
      return crc;
    }

    internal void Reset() { this.digest = 0xffffffff; }

    static Crc32()
    {
      Table0 = new uint[256]; // crc tables
      Table1 = new uint[256];
      Table2 = new uint[256];
      Table3 = new uint[256];

      uint perm = 0xedb88320;
      for (uint i = 0; i < Table0.Length; ++i)
      {
        uint k = i;
        for (uint j = 8; j > 0; --j)
        {
          if ((k & 1) == 1)
            k = (k >> 1) ^ perm;
          else
            k >>= 1;
        }

        Table0[i] = k;
      }

      for (uint i = 0; i < Table0.Length; ++i)
      {
        // Each higher table advances an entry by one more zero byte, which lets Compute handle
        // four input bytes in one step.
        Table1[i] = (Table0[i] >> 8) ^ Table0[(int)(Table0[i] & 0xff)];
        Table2[i] = (Table1[i] >> 8) ^ Table0[(int)(Table1[i] & 0xff)];
        Table3[i] = (Table2[i] >> 8) ^ Table0[(int)(Table2[i] & 0xff)];
      }

    }
  }

  // io.Stream wrapper we write file data into while we compute CRC
  internal class CrcStream : Stream
  {
    Stream stream;
    ListZip.Crc32 crc;

    internal CrcStream(Stream s)
    {
      this.stream = s;
      this.crc.Reset();
    }

    internal uint Crc { get { return this.crc.Value; } }

    public override int Read(byte[] buffer, int offset, int count)
    {
      int result = this.stream.Read(buffer, offset, count);
      // Read and Write both feed the CRC, so a stream wrapped for reading checks data with the
      // same Total and Crc as one used for writing.
      this.crc.Update(buffer, offset, result);
      return result;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
      this.crc.Update(buffer, offset, count);
      this.stream.Write(buffer, offset, count);
    }

    public override bool CanRead { get { return true; } }
    public override bool CanSeek { get { return false; } }
    public override bool CanWrite { get { return true; } }
    public override void Flush() { this.stream.Flush(); }

    public long Total { get { return this.crc.Total; } }

    public override long Length { get { throw new NotSupportedException(); } }
    public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
    public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
    public override void SetLength(long value) { throw new NotSupportedException(); }
  }

  // Just the information we need about a file from the central directory, where we have the file listed twice
  internal class CentralDirectoryHeader      // Central Directory Header of a file
  {
    string name;            // the filename
    string comment;           // comment string as supplied in the zip file
    short versionMadeBy;             // version made by
    short versionNeeded;             // version needed to extract
    ListZip.CompressionMethod method;          // compression method.  If 0, it is stored. Otherwise it is defalted.
    long compressedSize;               // compressed file size (0xFFFFFFFF if it is in the Zip64 extra field)
    long uncompressedSize;           // original uncompressed file size (0xFFFFFFFF if it is in the Zip64 extra field)
    long localHeaderOffset; // start of the local file header in the file
    short internalAttributes;              // internal file attributes
    int externalAttributes;               // external file attributes
    short flags;              // general purpose flags
    uint crc;              // crc-32 of the uncompressed file.

    private CentralDirectoryHeader() { }

    internal long CompressedSize { get { return this.compressedSize; } }

    internal uint Crc { get { return this.crc; } }

    internal long LocalHeaderOffset { get { return this.localHeaderOffset; } }

    internal long UncompressedSize { get { return this.uncompressedSize; } }

    // Read the next central directory header, or null at the end of the list.
    internal static CentralDirectoryHeader Read(Stream stream)
    {
      CentralDirectoryHeader result = new CentralDirectoryHeader();
      int sig = ListZip.ReadSignature(stream);

      // Any signature other than a central directory header ends the list. Only the
      // end-of-central-directory or Zip64 end signatures are accepted here; anything else is
      // corrupt.
      if (IsEndOfList(sig)) // post file list
      {
        switch (sig)
        {
          case 0x06054B50: break;
          case 0x06064B50: break;
          default: ListZip.ThrowCorrupt(); break;
        }
        return null;
      }

      byte[] block = new byte[42];
      if (stream.ReadAtLeast(block, block.Length, false) != block.Length)
        ListZip.ThrowCorrupt();

      int offset = 0;
      result.versionMadeBy = (short)(block[offset++] + block[offset++] * 256); // version made by
      result.versionNeeded = (short)(block[offset++] + block[offset++] * 256);    // version needed to extract
      result.flags = (short)(block[offset++] + block[offset++] * 256);     // general purpose flags
      result.method = (ListZip.CompressionMethod)(ushort)(block[offset++] + block[offset++] * 256); // compression methods
      offset += 4;    // DOS time and date
      // The 42-byte block holds the fixed header fields after the 4-byte signature. The 32-bit
      // fields are widened without sign, so 0xFFFFFFFF stays 4294967295 and can be matched against
      // the Zip64 marker.
      result.crc = (UInt32)(block[offset++] + block[offset++] * 256 + block[offset++] * 256 * 256 + block[offset++] * 256 * 256 * 256); // crc-32
      result.compressedSize = (UInt32)(block[offset++] + block[offset++] * 256 + block[offset++] * 256 * 256 + block[offset++] * 256 * 256 * 256);  // compressed size
      result.uncompressedSize = (UInt32)(block[offset++] + block[offset++] * 256 + block[offset++] * 256 * 256 + block[offset++] * 256 * 256 * 256); // uncompressed size

      int cbName = block[offset++] + block[offset++] * 256; // filename length
      short cbExtra = (short)(block[offset++] + block[offset++] * 256); // extra fields length
      short cbComment = (short)(block[offset++] + block[offset++] * 256); // file comment length
      offset += 2;    // disk number start
      result.internalAttributes = (short)(block[offset++] + block[offset++] * 256);      // internal file attributes
      result.externalAttributes = block[offset++] + block[offset++] * 256 + block[offset++] * 256 * 256 + block[offset++] * 256 * 256 * 256;  // external file attributes
      result.localHeaderOffset = (UInt32)(block[offset++] + block[offset++] * 256 + block[offset++] * 256 * 256 + block[offset++] * 256 * 256 * 256);  // relative offset of local header

      // read filename
      result.name = ListZip.ReadString(stream, cbName, true);

      // read extra field headers
      result.ReadExtraFields(stream, (int)cbExtra);

      // read the comment
      if (cbComment != 0)
        result.comment = ListZip.ReadString(stream, (int)cbComment, false);

      return result;
    }

    // read in u16 header id, u16 data size, then process it if necessary, else skip it
    void ReadExtraFields(Stream stream, int extra)
    {
      while (extra >= 4)
      {
        int uHeader = ListZip.ReadUInt16(stream);
        int cbData = ListZip.ReadUInt16(stream);
        extra -= 4;

        // get some 64bit values instead
        if (uHeader == 1)
        {
          if (this.uncompressedSize == 0xFFFFFFFF)
          {
            this.uncompressedSize = ListZip.ReadInt64(stream);
            extra -= 8;
            cbData -= 8;
          }
          if (this.compressedSize == 0xFFFFFFFF)
          {
            this.compressedSize = ListZip.ReadInt64(stream);
            extra -= 8;
            cbData -= 8;
          }
          if (this.localHeaderOffset == 0xFFFFFFFF)
          {
            this.localHeaderOffset = ListZip.ReadInt64(stream);
            extra -= 8;
            cbData -= 8;
          }
          // A Zip64 field shorter than the values it should hold makes cbData or the remaining
          // length negative, and the archive is treated as corrupt.
          if (cbData < 0 || extra < 0)
            ListZip.ThrowCorrupt();
        }

        // Bytes left in a field, including an unhandled header id, are skipped with Seek, so the
        // stream must be seekable.
        if (cbData != 0)
        {
          stream.Seek(cbData, SeekOrigin.Current);
          extra -= cbData;
        }
      }
    }

    internal static bool IsEndOfList(int sig) { return sig != 0x02014B50 ? true : false; }
  }

  internal class Entry        // File entry in the Zip archive
  {
    // Uses the PKWare 4.3 Standard. Reference: https://pkware.cachefly.net/webdocs/casestudies/APPNOTE.TXT
    internal static bool UseZip64; // false behaves more like MS, true always writes Zip64 records

    string name;             // the filename
    UInt16 versionNeeded;            // minimum extract-required version
    UInt16 flags;            // general purpose flags
    bool started;              // true if file was started
    long compressedSize;          // size of compressed file in bytes
    long uncompressedSize;           // size of uncompressed file in bytes

    UInt32 crc;            // crc-32 of file
    long dataOffset;              // offset of the file data in stream
    byte[] header;            // temp storage for the local header
    long headerOffset;               // offset of the local header in stream
    int headerSize;                 // how big the header block is.

    ListZip archive;          // container archive
    internal LoadState state;             // load state
    Stream stream;      // archive stream
    ListZip.CrcStream crcStream;         // wrapper around the output that computes the crc32
    Stream deflateStream;  // if compressing, this is the compression stream
    ListZip.CompressionMethod method = ListZip.CompressionMethod.Deflated;         // file compression

    private Entry(ListZip archive) { this.archive = archive; }

    internal string Name { get { return this.name; } }

    internal ListZip.CompressionMethod Method { get { return this.method; } }

    internal bool IsStarted { get { return this.started; } }

    // read the file's local header from the Zip archive
    void ReadLocalHeader(ListZip.CentralDirectoryHeader cdfd)
    {
      // The stream must already be positioned at this offset; Open sets it before calling.
      this.headerOffset = cdfd.LocalHeaderOffset;           // offset in stream (header)

      byte[] block = new byte[30];
      if (this.stream.ReadAtLeast(block, block.Length, false) != block.Length)
        ListZip.ThrowCorrupt();
      if (ArrayUtil.IndexOfInt32(0x04034B50, block, 0, 4) != 0)   //SIG_EH
        ListZip.ThrowCorrupt();
      this.versionNeeded = ArrayUtil.ReadUInt16(block, 4);          // minimum extract-required version
      this.flags = ArrayUtil.ReadUInt16(block, 6);          // general purpose flags
      this.method = (ListZip.CompressionMethod)ArrayUtil.ReadUInt16(block, 8);    // compression method
      this.crc = cdfd.Crc;         // crc-32
      this.compressedSize = cdfd.CompressedSize;
      this.uncompressedSize = cdfd.UncompressedSize;

      // The local header's CRC and 32-bit sizes are kept apart so they can be checked against the
      // central directory, which is the source actually used.
      uint local_crc = ArrayUtil.ReadUInt32(block, 14);
      long cb_compressed = ArrayUtil.ReadUInt32(block, 18);
      long cb_uncompressed = ArrayUtil.ReadUInt32(block, 22);
      UInt16 cbName = ArrayUtil.ReadUInt16(block, 26);
      int cbExtra = ArrayUtil.ReadUInt16(block, 28);
      this.name = ListZip.ReadString(this.stream, (int)cbName, true);

      if ((this.flags & 1) == 1) // encrypted files are supported by Zip, but we don't currently support it.
        ListZip.ThrowUnsupported();

      // The data starts after the 30 fixed bytes, the name and the extra field. For example, a
      // 10-byte name with 20 extra bytes puts the data 60 bytes after the header.
      this.headerSize = block.Length + cbName + cbExtra;
      this.dataOffset = this.headerOffset + this.headerSize;
      this.ReadExtraFields(this.stream, cbExtra, ref cb_compressed, ref cb_uncompressed);

      // validate local file header against central dir one, unless the sizes follow the data
      if ((this.flags & 8) != 8)
      {
        // A local size of 0xFFFFFFFF is accepted, since the real value is in the Zip64 extra
        // field.
        if (local_crc != this.crc
          || (cb_compressed != this.compressedSize && cb_compressed != 0xFFFFFFFF
          || cb_uncompressed != this.uncompressedSize && cb_uncompressed != 0xFFFFFFFF))
        {
          ListZip.ThrowCorrupt();
        }
      }
    }

    // read in u16 header id, u16 data size, then process it if necessary, else skip it
    void ReadExtraFields(Stream stream, int extra, ref long cbCompress, ref long cbUncompress)
    {
      while (extra >= 4)
      {
        int uHeader = ListZip.ReadUInt16(stream);
        int cbData = ListZip.ReadUInt16(stream);
        extra -= 4;

        // get some 64bit values instead
        if (uHeader == 1)
        {
          if (cbUncompress == 0xFFFFFFFF)
          {
            cbUncompress = ListZip.ReadInt64(stream);
            extra -= 8;
            cbData -= 8;
          }
          if (cbCompress == 0xFFFFFFFF)
          {
            cbCompress = ListZip.ReadInt64(stream);
            extra -= 8;
            cbData -= 8;
          }
          if (cbData < 0 || extra < 0)
            ListZip.ThrowCorrupt();
        }

        if (cbData != 0)
        {
          stream.Seek(cbData, SeekOrigin.Current);
          extra -= cbData;
        }
      }
    }

    // Create a new entry to be written to the archive.
    static internal ListZip.Entry Create(ListZip archive, Stream stream, string name)
    {
      var result = new ListZip.Entry(archive) { state = Entry.LoadState.New, stream = stream, name = name };
      result.Start();
      return result;
    }

    // write a placeholder header and set up the output streams
    void Start()
    {
      // A placeholder header is written first so the data can follow it. Close rewrites the header
      // once the CRC and sizes are known.
      this.WriteLocalHeader(this.stream, false);

      this.dataOffset = this.stream.Position;

      Stream sink = this.stream;

      // compress the data if asked
      if (this.Method == ListZip.CompressionMethod.Deflated)
        sink = this.deflateStream = DeflateWriteStream.wrap(sink);

      this.crcStream = new ListZip.CrcStream(sink);
    }

    // finish writing the entry's data and write its final local header
    internal void Close()
    {
      // close the compression stream
      if (this.deflateStream != null)
      {
        // Disposing the deflate stream flushes its last block. This must happen before the
        // compressed size is taken from the position.
        this.deflateStream.Dispose();
        this.deflateStream = null;
      }

      this.crc = this.crcStream.Crc;
      this.uncompressedSize = this.crcStream.Total;
      long prev = this.stream.Position;
      // The compressed size is the number of bytes written since the data started, for example
      // 5000 bytes when writing ended at dataOffset + 5000.
      this.compressedSize = prev - this.dataOffset;

      // if the header needs Zip64 data, it grows
      int cb_post = this.Zip64ExtraSize(true);
      // A header that now needs Zip64 sizes is bigger than the placeholder. The data is moved
      // forward by the extra field plus its 4-byte id and length, so for example 20 bytes for 16
      // bytes of sizes.
      if (cb_post != 0)
      {
        int shift = cb_post + 4;        // we'll also have to write out the extra header id and length

        // shift the compressed data forward, starting at the end, to make room for the bigger header
        long moved = 0;
        byte[] tmp = null;
        // The data is copied from its end toward its start in chunks of up to 1 MiB. Because the
        // destination is later than the source, copying forward would overwrite bytes not yet
        // moved.
        while (true)
        {
          int copy = (int)Math.Min(this.compressedSize - moved, 1048576);
          if (copy == 0)
            break;

          // allocate scratch as needed.
          if (tmp == null)
            tmp = new byte[copy];

          long from_ptr = prev - moved - copy;
          this.stream.Position = from_ptr;
          if (this.stream.Read(tmp, 0, copy) != copy)
            throw new IOException();

          this.stream.Position = from_ptr + shift;
          this.stream.Write(tmp, 0, copy);

          moved += copy;
        }

        prev += shift;
        this.dataOffset += shift;
      }

      // write out the local file header with the correct information
      this.stream.Position = this.headerOffset;
      // WriteLocalHeader sets headerOffset from the current position, so the position must be
      // restored to the header start first.
      this.WriteLocalHeader(this.stream, true);

      // restore the position for the next one
      this.stream.Position = prev;

      ((ListZipWriter)this.archive).CloseEntry(this);

      this.crcStream = null;
    }

    // the stream the file data is written into
    internal Stream GetWriteStream()
    {
      return this.crcStream;
    }

    // Open an entry listed in the central directory of the archive.
    static internal ListZip.Entry Open(ListZip archive, Stream stream, ListZip.CentralDirectoryHeader cdHeader)
    {
      stream.Position = cdHeader.LocalHeaderOffset;
      var result = new ListZip.Entry(archive) { state = Entry.LoadState.Archived, stream = stream };
      result.ReadLocalHeader(cdHeader);
      return result;
    }

    // Create a decompress stream so the user can read from it
    internal Stream OpenRead()
    {
      // Decompression reads exactly compressedSize bytes from dataOffset, so both values must be
      // right before this is called.
      Stream s = new OffsetStream(this.stream, this.dataOffset, this.compressedSize, this.archive);
      if (this.method == ListZip.CompressionMethod.Deflated)
        s = DeflateInputStream.wrap(s, false, this.uncompressedSize, this.compressedSize);
      return s;
    }

    // Write the central directory entry
    internal void WriteCentralDirectoryEntry(Stream stream)
    {
      bool needs64 = this.NeedsZip64;

      int zip64count = 0;               // count of extra UINT64 data
      // The central directory header is 46 fixed bytes plus the name. One byte is counted per name
      // character, matching how the local header stores the name.
      int extra = 46 + this.name.Length;
      if (needs64)
      {
        if (!ListZip.Entry.UseZip64)
        {
          // only the values that do not fit
          if (this.uncompressedSize >= 0xFFFFFFFF) zip64count = 8;        // uncompress size
          if (this.compressedSize >= 0xFFFFFFFF) zip64count += 8;       // compress size
          if (this.headerOffset >= 0xFFFFFFFF) zip64count += 8;      // start of local header
        }
        else
        {
          zip64count = 3 * 8;
        }

        extra += 4 + zip64count;
      }

      byte[] centrald = new byte[extra];
      int offset = 0;
      ListZip.WriteSignature(centrald, offset, 0x02014B50); offset += 4;    // char header
      centrald[offset++] = 0x2d; centrald[offset++] = 0;      // version made by
      // This copies the 26 bytes from the local header's version-needed field up to and including
      // the extra length. The sizes copied may be 0xFFFFFFFF markers, so they are replaced below
      // where a 32-bit value fits.
      ArrayUtil.Copy(this.header, 4, centrald, offset, 26); // file headers
      if (needs64)
      {
        // compress size
        if (!ListZip.Entry.UseZip64 && this.compressedSize < 0xFFFFFFFF)
          ArrayUtil.WriteLittleEndian(centrald, 20, (uint)this.compressedSize);       // zip32

        // uncompress size
        if (!ListZip.Entry.UseZip64 && this.uncompressedSize < 0xFFFFFFFF)
          ArrayUtil.WriteLittleEndian(centrald, 24, (uint)this.uncompressedSize); // zip32

        // The extra length is written in one byte. With at most three 8-byte values plus 4, it is
        // never more than 28.
        centrald[30] = (byte)(zip64count != 0 ? zip64count + 4 : 0);      // extra field length
      }
      offset += 26;

      centrald[offset++] = 0; centrald[offset++] = 0;    // comment length
      centrald[offset++] = 0; centrald[offset++] = 0;    // disk number file starts on
      centrald[offset++] = (byte)(this.IsStarted ? 0 : 1); centrald[offset++] = 0;    // internal attributes
      centrald[offset++] = (byte)(this.IsStarted ? 16 : 32); centrald[offset++] = 0;    // external attributes
      centrald[offset++] = 182; centrald[offset++] = 129;  // high order bytes of the external attributes
      // A local header offset that does not fit is stored as 0xFFFFFFFF, and the real value goes
      // in the Zip64 field.
      ArrayUtil.WriteLittleEndian(centrald, offset, (uint)(ListZip.Entry.UseZip64 || this.headerOffset >= 0xFFFFFFFF ? 0xFFFFFFFF : this.headerOffset)); // file's offset
      offset += 4;
      int cbFilename = this.name.Length;
      // The name is copied from the cached local header, which begins at byte 30.
      ArrayUtil.Copy(this.header, 30, centrald, offset, cbFilename); // filename
      offset += cbFilename;

      if (needs64)
      {
        ArrayUtil.WriteLittleEndian(centrald, offset, (UInt16)1); // uExtraId64
        ArrayUtil.WriteLittleEndian(centrald, offset + 2, (UInt16)zip64count);  // extra length
        offset += 4;

        // The values are written in the same order as the count above, uncompressed, compressed,
        // then offset, as readers expect.
        if (ListZip.Entry.UseZip64 || this.uncompressedSize >= 0xFFFFFFFF)
        {
          ArrayUtil.WriteLittleEndian(centrald, offset, this.uncompressedSize);   // uncompress size
          offset += 8;
        }
        if (ListZip.Entry.UseZip64 || this.compressedSize >= 0xFFFFFFFF)
        {
          ArrayUtil.WriteLittleEndian(centrald, offset, this.compressedSize);   // compress size
          offset += 8;
        }
        if (ListZip.Entry.UseZip64 || this.headerOffset >= 0xFFFFFFFF)
        {
          ArrayUtil.WriteLittleEndian(centrald, offset, this.headerOffset);   // local header start
          offset += 8;
        }
      }

      stream.Write(centrald, 0, offset);
    }

    private bool NeedsZip64
    {
      get { return ListZip.Entry.UseZip64 || this.compressedSize >= 0xFFFFFFFF || this.uncompressedSize >= 0xFFFFFFFF || this.headerOffset >= 0xFFFFFFFF; }
    }

    private int Zip64ExtraSize(bool local) // size of the Zip64 data in a local file header
    {
      // With UseZip64 set, the final local header always carries both 64-bit sizes. The
      // placeholder written by Start never does, because it passes false.
      if (!(ListZip.Entry.UseZip64 & local) && this.compressedSize < 0xFFFFFFFF && this.uncompressedSize < 0xFFFFFFFF)
      {
        return 0;
      }

      return 16; // uncompressed and compressed sizes
    }

    private int HeaderSize(bool local, out int zip64Size)
    {
      // fixed part of the header
      int result = 30 + this.name.Length;

      // length of the 64bit data array needed for this file
      zip64Size = this.Zip64ExtraSize(local);
      if (zip64Size != 0)
        result += 4 + zip64Size;

      return result;
    }

    // write out the local header for this file, or a placeholder for it
    private void WriteLocalHeader(Stream stream, bool local)
    {
      // where the header starts
      this.headerOffset = stream.Position;

      int zip64Size;
      int size = this.HeaderSize(local, out zip64Size);
      bool zip64 = zip64Size != 0;

      // The header buffer is only grown, never shrunk, so later calls reuse the last header's
      // bytes. The size written is always the size computed here.
      if (this.header == null || this.header.Length < size)
      {
        this.header = new byte[size];
        this.headerSize = size;
      }
      byte[] block = this.header;

      if (local)
      {
        int offset = 0;
        ListZip.WriteSignature(block, offset, 0x04034B50);
        offset += 4;       // SIG_EH

        // minimum unzip version - 2.0, or 4.5 for Zip64
        ushort version = (ushort)(zip64 || this.headerOffset >= 0xFFFFFFFF ? 45 : 20);
        block[offset++] = (byte)(version & 0x00FF);
        block[offset++] = (byte)((version & 0xFF00) >> 8);

        ushort flags = 0;
        block[offset++] = (byte)(flags & 0x00FF);
        block[offset++] = (byte)((flags & 0xFF00) >> 8);

        ushort method = (ushort)this.Method;
        block[offset++] = (byte)(method & 0x00FF);
        block[offset++] = (byte)((method & 0xFF00) >> 8);

        block[offset++] = 0;
        block[offset++] = 0;  // 4-byte DOS date time
        block[offset++] = 33;
        block[offset++] = 0;

        // digest
        block[offset++] = (byte)(this.crc & 0xFF);
        block[offset++] = (byte)((this.crc & 0xFF00) >> 8);
        block[offset++] = (byte)((this.crc & 0xFF0000) >> 16);
        block[offset++] = (byte)((this.crc & 0xFF000000) >> 24);

        // sizes
        ArrayUtil.WriteLittleEndian(block, offset, zip64 ? 0xFFFFFFFF : (UInt32)this.compressedSize);
        ArrayUtil.WriteLittleEndian(block, offset + 4, zip64 ? 0xFFFFFFFF : (UInt32)this.uncompressedSize);
        offset += 8; // both done

        // filename length
        string filename = this.name;
        ushort cbFilename = (ushort)filename.Length;
        block[offset++] = (byte)(cbFilename & 0xFF);
        block[offset++] = (byte)((cbFilename & 0xFF00) >> 8);

        // extra header value lengths
        block[offset++] = (byte)(zip64Size != 0 ? zip64Size + 4 : 0);
        block[offset++] = 0;

        // blast the filename into place
        for (int i = 0; i < filename.Length; ++i)
        {
          // Each character is written as one byte, so only characters below 256 keep their value.
          block[offset] = (byte)filename[i];
          offset++;
        }

        if (zip64)
        {
          block[offset++] = 1;       // extra id
          block[offset++] = 0;
          block[offset++] = (byte)zip64Size; // extra info length
          block[offset++] = 0;    // extra info length

          // uncompress size 64
          block[offset++] = (byte)(this.uncompressedSize & 0xFF);
          block[offset++] = (byte)((this.uncompressedSize & 0xFF00) >> 8);
          block[offset++] = (byte)((this.uncompressedSize & 0xFF0000) >> 16);
          block[offset++] = (byte)((this.uncompressedSize & 0xFF000000) >> 24);
          block[offset++] = (byte)((this.uncompressedSize & 0xFF00000000) >> 32);
          block[offset++] = (byte)((this.uncompressedSize & 0xFF0000000000) >> 40);
          block[offset++] = (byte)((this.uncompressedSize & 0xFF000000000000) >> 48);
          block[offset++] = (byte)((ulong)this.uncompressedSize >> 56);

          // compress size 64
          block[offset++] = (byte)(this.compressedSize & 0xFF);
          block[offset++] = (byte)((this.compressedSize & 0xFF00) >> 8);
          block[offset++] = (byte)((this.compressedSize & 0xFF0000) >> 16);
          block[offset++] = (byte)((this.compressedSize & 0xFF000000) >> 24);
          block[offset++] = (byte)((this.compressedSize & 0xFF00000000) >> 32);
          block[offset++] = (byte)((this.compressedSize & 0xFF0000000000) >> 40);
          block[offset++] = (byte)((this.compressedSize & 0xFF000000000000) >> 48);
          block[offset++] = (byte)((ulong)this.compressedSize >> 56);
        }
      }

      stream.Write(block, 0, size);
    }

    internal enum LoadState // Data load status
    {
      None,   // not loaded
      New, // created to be written
      Archived,    // read from an archive
    }
  }

  internal enum CompressionMethod : UInt16
  {
    Stored = 0,   //stored
    Deflated = 8,  //deflate
  }
}

// Zip Archive used to read existing Zip archives.
internal class ListZipReader : ListZip
{
  Stream stream;

  // read a zip archive from the stream
  internal ListZipReader(Stream stream)
  {
    this.stream = stream;

    // parse the CD, filling in the list of file entries
    this.Parse();
  }

  void Parse()
  {
    long start_of_cd = this.FindCentralDirectory(this.stream);
    this.stream.Seek(start_of_cd, SeekOrigin.Begin);

    ListZip.CentralDirectoryHeader def;
    // Every central directory header is collected before any local header is read, because
    // Entry.Open moves the stream position.
    while ((def = ListZip.CentralDirectoryHeader.Read(this.stream)) != null)
      this.cdfiles.Add(def);

    this.files.Capacity = this.cdfiles.Count;
    for (int i = 0; i < this.cdfiles.Count; ++i)
    {
      // Each entry reads and checks its local header now. Its data is only read later, through
      // OpenRead.
      ListZip.Entry file = ListZip.Entry.Open(this, this.stream, this.cdfiles[i]);
      this.files.Add(file);
    }
  }
}

// Zip Archive used to create a new Zip archive.
// Add each entry in sequence, then close the archive.
internal class ListZipWriter : ListZip
{
  Stream stream;             // underlying IO stream
  ListZip.Entry last_allocated; // last one that was allocated in the stream.

  // create a zip archive on top of the stream.
  internal ListZipWriter(Stream stream)
  {
    this.stream = stream;
  }

  // Allocate an entry to be added to the archive.
  internal ListZip.Entry AddEntry(string name)
  {
    var result = ListZip.Entry.Create(this, this.stream, name);
    this.files.Add(result);
    this.last_allocated = result;
    return result;
  }

  // close the archive for writing, write out the central directory
  internal void Close()
  {
    this.WriteCentralDirectory();
  }

  // write out the central directory in this instance
  void WriteCentralDirectory()
  {
    // The central directory follows directly after the last entry's data, so every entry must be
    // closed first.
    long start_of_cd = this.stream.Position;

    // First write out all of the attached entries
    for (int i = 0; i < this.files.Count; ++i)
      this.files[i].WriteCentralDirectoryEntry(this.stream);

    long end_of_cd = this.stream.Position;
    this.WriteEnd(start_of_cd, end_of_cd);
  }

  // Write the Zip-64 end of central directory record and its locator.
  void WriteZip64End(long start_of_cd, long end_of_cd)
  {
    // see section 4.3.14 of standard
    byte[] block = new byte[56 + 20]; // 20 for the Zip64 locator of the start of this section.

    ArrayUtil.WriteLittleEndian(block, 0, 0x06064b50L);   // sig
    // The record size does not count the leading 12 bytes, so the 56-byte record has size 44.
    ArrayUtil.WriteLittleEndian(block, 4, (long)44);      // size
    ArrayUtil.WriteLittleEndian(block, 12, (short)0x002d);   // creator version, spec version
    ArrayUtil.WriteLittleEndian(block, 14, (short)0x002d);   // extract version, spec version
    ArrayUtil.WriteLittleEndian(block, 24, (long)this.files.Count);      // disk entries in archive
    ArrayUtil.WriteLittleEndian(block, 32, (long)this.files.Count);      // total entries in archive

    ArrayUtil.WriteLittleEndian(block, 40, end_of_cd - start_of_cd);     // cdir size
    ArrayUtil.WriteLittleEndian(block, 48, start_of_cd);     // cdir offset
    ArrayUtil.WriteLittleEndian(block, 56, 0x07064b50L);   // zip64 locator sig
    ArrayUtil.WriteLittleEndian(block, 60, 0);       // disk holding the Zip64 end record
    // The Zip64 end record starts where the central directory ends, so the locator points to
    // end_of_cd.
    ArrayUtil.WriteLittleEndian(block, 64, end_of_cd);     // Zip64 end record offset
    ArrayUtil.WriteLittleEndian(block, 72, 1);        // total disks

    this.stream.Write(block, 0, block.Length);
  }

  void WriteEnd(long start_of_cd, long end_of_cd)
  {
    // The Zip64 records must come before the classic end record, which a reader finds by searching
    // backward from the stream's end.
    if (start_of_cd >= 0xFFFFFFFF || ListZip.Entry.UseZip64)
      this.WriteZip64End(start_of_cd, end_of_cd);

    // see section 4.3.16 of PKZip standard
    byte[] footer = new byte[22];
    int i = 0;
    footer[i++] = 0x50;
    footer[i++] = 0x4B;
    footer[i++] = 0x05;
    footer[i++] = 0x06;

    footer[i++] = 0x00;              // number of this disk
    footer[i++] = 0x00;
    footer[i++] = 0x00;              // disk where the central directory starts
    footer[i++] = 0x00;
    // The count is kept to 16 bits, so more than 65535 entries would wrap. The Zip64 record holds
    // the full count.
    footer[i++] = (byte)(this.files.Count & 0x00FF);                 // entries on this disk
    footer[i++] = (byte)((this.files.Count & 0xFF00) >> 8);          // entries on this disk
    footer[i++] = (byte)(this.files.Count & 0x00FF);                 // final total archive count
    footer[i++] = (byte)((this.files.Count & 0xFF00) >> 8);          // final total archive count

    UInt32 meta_size = (UInt32)(end_of_cd - start_of_cd);
    footer[i++] = (byte)(meta_size & 0x000000FF);
    footer[i++] = (byte)((meta_size & 0x0000FF00) >> 8);
    footer[i++] = (byte)((meta_size & 0x00FF0000) >> 16);
    footer[i++] = (byte)((meta_size & 0xFF000000) >> 24);

    // 0xFFFFFFFF tells readers to take the directory offset from the Zip64 record.
    UInt32 meta_offset = (UInt32)(start_of_cd >= 0xFFFFFFFF || ListZip.Entry.UseZip64 ? 0xFFFFFFFF : start_of_cd);
    footer[i++] = (byte)(meta_offset & 0x000000FF);
    footer[i++] = (byte)((meta_offset & 0x0000FF00) >> 8);
    footer[i++] = (byte)((meta_offset & 0x00FF0000) >> 16);
    footer[i++] = (byte)((meta_offset & 0xFF000000) >> 24);

    footer[i++] = 0;                  // no comment
    footer[i++] = 0;

    this.stream.Write(footer, 0, i);
  }

  public override void Dispose()
  {
    if (this.stream != null)
    {
      // Disposing the writer writes the central directory, and clearing the stream makes a second
      // Dispose do nothing.
      this.Close();

      this.stream = null;
    }
  }

  // The last file allocated in this instance was closed.
  internal void CloseEntry(ListZip.Entry entry)
  {
    this.last_allocated = null;
  }
}
