/*
 * Exposes the compressor as a write-only Stream: each Write goes straight to a pooled
 * DynamicHuffmanClass bound to the target stream, and Close finishes the compressed data and hands
 * the compressor back.
 */
using System;
using System.IO;

/// <summary>A write-only stream that deflates the data written to it into an underlying stream.</summary>
internal class DeflateStream : sg_洺
{
    internal static bool SUPPORT_LZ77_COMPRESSION = true;

    private Stream _stream;
    private DynamicHuffmanClass _encoder = null;

    internal static Stream Create(Stream stream)
    {
        return new DeflateStream(stream);
    }

    private DeflateStream(Stream stream)
    {
        _stream = stream;
        _encoder = DynamicHuffmanClass.Acquire(_stream);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        _encoder.NeedsInput(buffer, offset, count);
    }

    public override bool CanRead => false;

    public override bool CanWrite => true;

    public override bool CanSeek => false;

    public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

    /// <summary>
    /// Release writes the final block, so output is complete only after Close; a second Close does
    /// nothing because the encoder is cleared.
    /// </summary>
    public override void Close()
    {
        if (_encoder != null)
        {
            _encoder.Release();
            _encoder = null;
        }
        _stream = null;
    }

    /// <summary>
    /// Does nothing; output reaches the stream as blocks fill and at Close.
    /// </summary>
    public override void Flush() { }

    public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
    public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
    public override void SetLength(long value) { throw new NotSupportedException(); }
    public override long Length { get => throw new NotSupportedException(); }
}
