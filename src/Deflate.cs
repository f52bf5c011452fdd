using System;
using System.IO;

using Compression = System.IO.Compression;

/// <summary>
/// Stream that writes using the Deflate compression algorithm.
/// </summary>
/// <seealso cref="Inflator"/>
/// <seealso cref="Compression.DeflateStream"/>
internal class DeflateWriteStream : StreamBase
{
  #region Public Members

  /// <summary>
  /// Creates and returns a compressing Stream wrapping the
  /// specified Stream instance.
  /// </summary>
  /// <remarks>
  /// When the standard DeflateStream implementation is used,
  /// the underlying stream always remains open.
  /// </remarks>
  internal static Stream wrap
    (
    Stream   os
    )
    {
    // Both branches leave os open. The BCL stream is built with leaveOpen true, and
    // DeflateWriteStream.Close never closes m_os.
    return !UseCustomDeflate
      ? new Compression.DeflateStream
        (
        os,
        Compression.CompressionMode.Compress,
        true
        )
      : new DeflateWriteStream
        (
        os
        )
      ;
    }

  #endregion

  #region Private Members

  private
  DeflateWriteStream
    (
    Stream   os
    )
    {
    m_os = os;

    m_deflator = DeflateMatcher.New( m_os );
    }

  public
  override
  long
  Seek
    (
    long offset,
    SeekOrigin origin
    )
    {
    throw new System.NotImplementedException();
    }

  /// <summary>
  /// Finish runs at most once, because a second Close finds m_deflator null. m_os is released but
  /// not closed.
  /// </summary>
  public
  override
  void
  Close()
    {
    if( m_deflator != null )
      {
      m_deflator.Finish();
      m_deflator = null;
      }

    m_os = null;
    }

  /// <summary>
  /// Nothing is passed on here. Only Close, through Finish, tells the matcher that the input is
  /// complete.
  /// </summary>
  public
  override
  void
  Flush()
    {
    }

  public
  override
  void
  SetLength
    (
    long value
    )
    {
    throw new System.NotImplementedException();
    }

  public
  override
  bool
  CanRead
    {
    get
      {
      return false;
      }
    }

  public
  override
  bool
  CanWrite
    {
    get
      {
      return true;
      }
    }

  public
  override
  bool
  CanSeek
    {
    get
      {
      return false;
      }
    }

  public
  override
  long
  Length
    {
    get
      {
      throw new System.NotImplementedException();
      }
    }

  public
  override
  long
  Position
    {
    get
      {
      throw new System.NotImplementedException();
      }
    set
      {
      throw new System.NotImplementedException();
      }
    }

  public
  override
  int
  Read
    (
    Byte[]   buffer,
    int      offset,
    int      count
    )
    {
    throw new System.NotImplementedException();
    }

  public
  override
  void
  Write
    (
    Byte[]   buffer,
    int      offset,
    int      count
    )
    {
    m_deflator.Write( buffer, offset, count );
    }

  private Stream m_os;
  private DeflateMatcher m_deflator;

  #endregion

  #region Temporary

  /// <summary>
  /// True to use our own Deflate implementation instead of
  /// the .NET DeflateStream.
  /// </summary>
  internal static bool UseCustomDeflate = true;

  #endregion
}


/// <summary>
/// Stream that reads using the Deflate compression algorithm.
/// </summary>
/// <seealso cref="DeflateEncoder"/>
/// <seealso cref="Compression.DeflateStream"/>
internal class DeflateInputStream : StreamBase
{
  #region Public Members

  /// <summary>
  /// Creates and returns a decompressing Stream wrapping the
  /// specified Stream instance.
  /// </summary>
  /// <param name="leaveOpen">
  /// Set to true if the underlying Stream should
  /// remain opened after this DeflateInputStream is
  /// closed.
  /// </param>
  /// <param name="length">
  /// The length of the decompressed data, or -1 if not known.
  /// </param>
  /// <param name="compressedLength">
  /// The length of the compressed data, or -1 if not known.
  /// </param>
  internal static Stream wrap
    (
    Stream   os,
    bool     leaveOpen,
    long     length,
    long     compressedLength
    )
    {
    // Both branches honour leaveOpen for the underlying stream.
    return !UseCustomInflate
      ? new Compression.DeflateStream
        (
        os,
        Compression.CompressionMode.Decompress,
        leaveOpen
        )
      : new DeflateInputStream
        (
        os,
        leaveOpen,
        length,
        compressedLength
        )
      ;
    }

  /// <summary>
  /// Creates and returns a decompressing Stream wrapping the
  /// specified Stream instance, assuming the decompressed length
  /// is known (not -1).
  /// </summary>
  /// <param name="leaveOpen">
  /// Set to true if the underlying Stream should
  /// remain opened after this DeflateInputStream is
  /// closed.
  /// </param>
  /// <param name="length">
  /// The length of the decompressed data.
  /// </param>
  /// <param name="compressedLength">
  /// The length of the compressed data, or -1 if not known.
  /// </param>
  internal static Stream wrapLX
    (
    Stream   os,
    bool     leaveOpen,
    long     length,
    long     compressedLength
    )
    {
    // The BCL stream is wrapped so that Length, CanSeek and Position report the known decompressed
    // length, which a plain DeflateStream does not.
    return !UseCustomInflate
      ? new WrappedDeflateStream
        (
        os,
        leaveOpen,
        length
        )
      : new DeflateInputStream
        (
        os,
        leaveOpen,
        length,
        compressedLength
        )
      ;
    }

  #endregion

  #region Private Members

  private
  DeflateInputStream
    (
    Stream   os,
    bool     leaveOpen,
    long     length,
    long     compressedLength
    )
    {
    m_os = os;
    m_leaveOpen = leaveOpen;
    m_length = length;

    m_inflator = new Inflator( os, length, compressedLength );
    }

  public
  override
  long
  Seek
    (
    long offset,
    SeekOrigin origin
    )
    {
    throw new System.NotImplementedException();
    }

  public
  override
  void
  Close()
    {
    // The inflator is disposed first. The underlying stream is closed afterwards, and only when
    // leaveOpen is false.
    if( m_inflator != null )
      {
      m_inflator.Dispose();
      m_inflator = null;
      }

    if( !m_leaveOpen )
      m_os.Close();
    }

  public
  override
  void
  Flush()
    {
    }

  public
  override
  void
  SetLength
    (
    long value
    )
    {
    throw new System.NotImplementedException();
    }

  public
  override
  bool
  CanRead
    {
    get
      {
      return true;
      }
    }

  public
  override
  bool
  CanWrite
    {
    get
      {
      return false;
      }
    }

  /// <summary>
  /// True only when the decompressed length is known, so that Length can be read. Seek and setting
  /// Position still throw.
  /// </summary>
  public
  override
  bool
  CanSeek
    {
    get
      {
      return m_length >= 0;
      }
    }

  public
  override
  long
  Length
    {
    get
      {
      if (m_length >= 0) return m_length;
      throw new System.NotImplementedException();
      }
    }

  public
  override
  long
  Position
    {
    get
      {
      return m_position;
      }
    set
      {
      throw new System.NotImplementedException();
      }
    }

  /// <summary>
  /// Position counts the decompressed bytes handed out. A return of 0 means the data is finished.
  /// </summary>
  public
  override
  int
  Read
    (
    Byte[]   buffer,
    int      offset,
    int      count
    )
    {
    int ret = m_inflator.Inflate( buffer, offset, count );

    m_position += ret;

    return ret;
    }

  public
  override
  void
  Write
    (
    Byte[]   buffer,
    int      offset,
    int      count
    )
    {
    throw new System.NotImplementedException();
    }

  private Stream m_os;
  private bool m_leaveOpen;
  private Inflator m_inflator;
  private long m_length;
  private long m_position = 0;

  #endregion

  #region Temporary

  /// <summary>
  /// True to use our own Inflate implementation instead of
  /// the .NET DeflateStream.
  /// </summary>
  internal static bool UseCustomInflate = true;

  private class WrappedDeflateStream : Compression.DeflateStream
    {
    internal WrappedDeflateStream(Stream stream, bool leaveOpen, long length)
      : base(stream, Compression.CompressionMode.Decompress, leaveOpen)
      {
      this.length = length;
      }

    public override bool CanSeek => true;

    public override long Length => length;

    /// <summary>
    /// Setting goes to DeflateStream, which does not support seeking, so only the getter is usable.
    /// </summary>
    public override long Position { get => position; set => base.Position = value; }

    public override int Read(byte[] buffer, int offset, int count)
      {
      int ret = base.Read(buffer, offset, count);
      position += ret;
      return ret;
      }

    public override void Write(Byte[] buffer, int offset, int count)
      {
      base.Write(buffer, offset, count);
      position += count;
      if (position > length)
        length = position;
      }

    private long length;
    private long position = 0;
    }

  #endregion
}
