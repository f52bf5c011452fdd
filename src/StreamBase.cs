using System.IO;

/// <summary>
/// Base of the library's own streams (deflate and inflate); each derived stream overrides the
/// members of Stream it supports.
/// </summary>
internal abstract class StreamBase : Stream
{
}
