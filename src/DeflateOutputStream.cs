/*
 * Wraps a destination stream as a write-only compressing stream, choosing at creation between the
 * framework DeflateStream and a managed Deflater. Writes go straight to the Deflater, and Close
 * finishes it once. Position, length, seeking and reading are not supported.
 */
using System;
using System.IO;
using MSCompress = System.IO.Compression;

internal class DeflateOutputStream : StreamBase {
	internal static Stream Create(Stream stream) {
		// UseManagedDeflate is read on each call, so changing it affects only streams created
		// afterwards; the framework branch opens with leaveOpen true.
		if (!UseManagedDeflate) {
			return new MSCompress.DeflateStream(stream, MSCompress.CompressionMode.Compress, true);
		}
		return new DeflateOutputStream(stream);
	}

	private DeflateOutputStream(Stream stream) {
		this.baseStream  = stream;
		this.deflater  = Deflater.Create(this.baseStream);
	}

	public override long Seek(long offset, SeekOrigin origin) {
		throw new NotImplementedException();
	}

	/// <summary>
	/// The null check makes a second Close do nothing; the base stream is only dropped from the
	/// field, not closed.
	/// </summary>
	public override void Close() {
		if (this.deflater != null) {
			this.deflater.Finish();
			this.deflater = null;
		}

		this.baseStream  = null;
	}

	public override void Flush() {}

	public override void SetLength(long value) {
		throw new NotImplementedException();
	}

	public override bool CanRead { get { return false; } }
	public override bool CanWrite { get { return true; } }
	public override bool CanSeek { get { return false; } }

	public override long Length { get { throw new NotImplementedException(); } }
	public override long Position { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

	public override int Read(byte[] buffer, int offset, int count) {
		throw new NotImplementedException();
	}

	public override void Write(byte[] buffer, int offset, int count) {
		this.deflater.Write(buffer, offset, count);
	}

	internal static bool UseManagedDeflate = true;

	private Stream   baseStream;
	private Deflater deflater;
}
