/// <summary>
/// Keeps one binary record as its raw bytes and record type so it can be written back unchanged,
/// with Append joining continued data onto the end.
/// </summary>
internal class RawRecord
{
    private byte[] data;
    private BiffRecordStream.RecordType type;

    internal void CopyFrom(RawRecord source)
    {
        type = source.type;
        // Clones the bytes so the copy does not share the source's buffer.
        data = (byte[])source.data.Clone();
    }

    internal virtual void Read(BiffRecordStream stream)
    {
        data = stream.ReadBytes(stream.Remaining);
        type = stream.CurrentRecordType;
    }

    internal void Append(BiffRecordStream stream)
    {
        byte[] buffer = new byte[data.Length + stream.Remaining];
        ArrayUtil.Copy(data, buffer, data.Length);
        stream.Read(buffer, data.Length, stream.Remaining);
        data = buffer;
    }

    internal virtual void Write(BiffRecordStream stream)
    {
        stream.BeginRecord(type);
        stream.Write(data);
        stream.EndRecord();
    }
}
