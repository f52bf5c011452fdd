/*
 * Write-only stream that compresses what is written to it in DEFLATE format, through a pooled
 * DeflateMatcher or, when UseOwnEncoder is false, through the framework DeflateStream left open on
 * the target.
 */
using System;
using System.Runtime.CompilerServices;

internal class DeflateOutputStream : StreamBase
{
	System.IO.Stream outStream;

	DeflateMatcher matcher;

	internal static bool UseOwnEncoder = true;

	internal static System.IO.Stream GetOutputStream(System.IO.Stream stream)
	{
		if (!DeflateOutputStream.UseOwnEncoder)
		{
			return new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true);
		}
		return new DeflateOutputStream(stream);
	}

	private DeflateOutputStream(System.IO.Stream output)
	{
		outStream = output;
		matcher = DeflateMatcher.New(outStream);
	}

	public override long Seek(long offset, System.IO.SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Finishing writes the final block and returns the matcher to the pool; a second Close does
	/// nothing more.
	/// </summary>
	public override void Close()
	{
		if (matcher != null)
		{
			matcher.Finish();
			matcher = null;
		}
		outStream = null;
	}

	/// <summary>
	/// Nothing is forced out here; partial blocks stay buffered until Close.
	/// </summary>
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
			return false;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return true;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return false;
		}
	}

	public override long Length
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	public override long Position
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		matcher.Write(buffer, offset, count);
	}
}
