/*
 * Hands out a read-only decompressing stream for DEFLATE data. While the static UseManagedInflater
 * flag is true, both factories return the managed Inflater wrapped in InflaterStream; otherwise
 * they return the framework's DeflateStream, either plain or as SizedDeflateStream, which also
 * reports the length it was given. InflaterStream only reads forward: Position counts the bytes
 * returned by Read, and Length is available only when the caller supplied a non-negative
 * uncompressed length. compressedLength only sizes the managed inflater's input buffer.
 */
using System;
using System.IO;
using System.IO.Compression;
namespace SpreadsheetGear.Shapes.Picture.PngLib
{
	internal class InflaterStream : sg_쉙
	{
		/// <summary>
		/// Tracks Position itself by counting the bytes read or written. It reports the supplied
		/// length and raises it when writes go past it.
		/// </summary>
		private class SizedDeflateStream : DeflateStream
		{
			private long length;
			private long position;
			internal SizedDeflateStream(Stream stream, bool leaveOpen, long length) : base(stream, CompressionMode.Decompress, leaveOpen)
			{
				this.length = length;
			}
			public override bool CanSeek
			{
				get
				{
					return true;
				}
			}
			public override long Length
			{
				get
				{
					return this.length;
				}
			}
			public override long Position
			{
				get
				{
					return this.position;
				}
				set
				{
					base.Position = value;
				}
			}
			public override int Read(byte[] buffer, int offset, int count)
			{
				int read = base.Read(buffer, offset, count);
				this.position += (long)read;
				return read;
			}
			public override void Write(byte[] buffer, int offset, int count)
			{
				base.Write(buffer, offset, count);
				this.position += (long)count;
				if (this.position > this.length)
				{
					this.length = this.position;
				}
			}
		}
		internal static bool UseManagedInflater = true;
		private Stream baseStream;
		private bool leaveOpen;
		private Inflater inflater;
		private long length;
		private long position;
		internal static Stream CreateDecompressor(Stream stream, bool leaveOpen, long length, long compressedLength)
		{
			if (!InflaterStream.UseManagedInflater)
			{
				return new DeflateStream(stream, CompressionMode.Decompress, leaveOpen);
			}
			return new InflaterStream(stream, leaveOpen, length, compressedLength);
		}
		internal static Stream CreateSizedDecompressor(Stream stream, bool leaveOpen, long length, long compressedLength)
		{
			if (!InflaterStream.UseManagedInflater)
			{
				return new SizedDeflateStream(stream, leaveOpen, length);
			}
			return new InflaterStream(stream, leaveOpen, length, compressedLength);
		}
		private InflaterStream(Stream stream, bool leaveOpen, long length, long compressedLength)
		{
			this.baseStream = stream;
			this.leaveOpen = leaveOpen;
			this.length = length;
			this.inflater = new Inflater(stream, length, compressedLength);
		}
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// The inflater is disposed and nulled so a repeated Close skips it. The base stream is
		/// closed unless leaveOpen was set.
		/// </summary>
		public override void Close()
		{
			if (this.inflater != null)
			{
				this.inflater.Dispose();
				this.inflater = null;
			}
			if (!this.leaveOpen)
			{
				this.baseStream.Close();
			}
		}
		public override void Flush()
		{
		}
		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
		public override bool CanRead
		{
			get
			{
				return true;
			}
		}
		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}
		public override bool CanSeek
		{
			get
			{
				return this.length >= 0L;
			}
		}
		public override long Length
		{
			get
			{
				// A negative length means the size is unknown, so Length is unsupported then.
				if (this.length >= 0L)
				{
					return this.length;
				}
				throw new NotSupportedException();
			}
		}
		public override long Position
		{
			get
			{
				return this.position;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		/// <summary>
		/// Position advances by the bytes actually produced, which may be fewer than count.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			int read = this.inflater.Read(buffer, offset, count);
			this.position += (long)read;
			return read;
		}
		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}
	}
}
