using System;
using System.IO;

/// <summary>
/// A window of another stream that starts at a fixed offset: a zip entry's data or an encrypted
/// package after its length prefix. Each access seeks the shared stream under a lock on the owner,
/// so several windows of one stream can be used in turn.
/// </summary>
internal class OffsetStream : StreamBase
{
	private readonly Stream stream;
	private readonly long offset;
	private readonly object owner;
	private long length;
	private long position;

	internal OffsetStream(Stream stream, long offset, long length, object owner)
	{
		this.stream = stream;
		this.offset = offset;
		this.length = length;
		this.owner = owner;
	}

	public override bool CanRead => stream.CanRead;

	public override bool CanSeek => true;

	public override bool CanWrite => stream.CanWrite;

	public override long Length => length;

	public override long Position { get => position; set => position = value; }

	public override int Read(byte[] buffer, int offset, int count)
	{
		count = (int)Math.Max(0L, Math.Min(count, length - position));
		if (count == 0)
		{
			return 0;
		}
		int read;
		lock (owner)
		{
			stream.Position = this.offset + position;
			read = stream.Read(buffer, offset, count);
		}
		position += read;
		return read;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		lock (owner)
		{
			stream.Position = this.offset + position;
			stream.Write(buffer, offset, count);
		}
		position += count;
		if (position > length)
		{
			length = position;
		}
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		switch (origin)
		{
		case SeekOrigin.Current:
			offset += position;
			break;
		case SeekOrigin.End:
			offset += length;
			break;
		}
		return position = offset;
	}

	public override void SetLength(long value)
	{
		length = value;
	}

	public override void Flush()
	{
		stream.Flush();
	}
}
