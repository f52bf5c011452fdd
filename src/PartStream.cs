using System;
using System.IO;
using System.Text;

/// <summary>
/// The stream of one package part's data. The part's XmlWriter writes through it, and the sheet
/// writer appends raw XML text to it directly (after flushing the XmlWriter), so both reach the
/// part in order. Writes to the part hold the package stream's lock, which all parts share.
/// </summary>
internal class PartStream : Stream
{
	private readonly Stream inner;

	private readonly bool ownsInner;

	private readonly Stream packageStream;

	private byte[] bytes = new byte[256];

	internal PartStream(Stream inner, bool ownsInner, WorkerQueue workerQueue, Stream packageStream)
	{
		this.inner = inner;
		this.ownsInner = ownsInner;
		this.packageStream = packageStream;
	}

	public override bool CanRead => inner.CanRead;

	public override bool CanSeek => inner.CanSeek;

	public override bool CanWrite => inner.CanWrite;

	public override long Length => inner.Length;

	public override long Position
	{
		get { return inner.Position; }
		set { inner.Position = value; }
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return inner.Read(buffer, offset, count);
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return inner.Seek(offset, origin);
	}

	public override void SetLength(long value)
	{
		inner.SetLength(value);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		if (packageStream == null)
		{
			inner.Write(buffer, offset, count);
			return;
		}
		lock (packageStream)
		{
			inner.Write(buffer, offset, count);
		}
	}

	public override void Flush()
	{
		inner.Flush();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && ownsInner)
		{
			inner.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>Writes text that is already XML, as UTF-8.</summary>
	internal void WriteRaw(string text)
	{
		WriteChars(text.ToCharArray(), 0, text.Length);
	}

	/// <summary>Writes the whole buffer as text that is already XML (a cell or range address).</summary>
	internal void WriteRaw(EscapedNameBuffer buffer)
	{
		WriteChars(buffer.GetCharArray(), 1, buffer.Length());
	}

	/// <summary>Writes one character that is already XML.</summary>
	internal void WriteRaw(char ch)
	{
		WriteChars(new char[] { ch }, 0, 1);
	}

	/// <summary>
	/// Writes count characters of the buffer from start as element text: '&amp;', '&lt;' and
	/// '&gt;' as entities, and characters XML cannot hold as _xHHHH_.
	/// </summary>
	internal void WriteEscapedText(ref EscapedNameBuffer buffer, int start, int count)
	{
		string text = new string(buffer.GetCharArray(), start + 1, count);
		text = EscapedNameBuffer.EscapeText(text).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
		WriteRaw(text);
	}

	/// <summary>
	/// Writes the attribute xml:space="preserve" when the text from start begins or ends with
	/// white space, which a reader would drop otherwise; nothing for empty text.
	/// </summary>
	internal void WriteSpacePreserve(ref EscapedNameBuffer buffer, int start, int count)
	{
		if (count != 0 && (XmlPartReader.IsXmlWhitespace(buffer.CharAt(start)) || XmlPartReader.IsXmlWhitespace(buffer.CharAt(start + count - 1))))
		{
			WriteRaw(" xml:space=\"preserve\"");
		}
	}

	/// <summary>Flushes what was written to the part.</summary>
	internal void FlushPart()
	{
		Flush();
	}

	private void WriteChars(char[] chars, int start, int count)
	{
		int size = Encoding.UTF8.GetMaxByteCount(count);
		if (bytes.Length < size)
		{
			bytes = new byte[size];
		}
		Write(bytes, 0, Encoding.UTF8.GetBytes(chars, start, count, bytes, 0));
	}
}
