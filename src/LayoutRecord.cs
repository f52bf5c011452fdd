/*
 * Holds a chart element's position and size as two mode words and four 32-bit numbers, and moves
 * them to and from a Pos record in a BIFF stream. Read and Write use the same field order, so a
 * record written here reads back unchanged.
 */
#pragma warning disable 1634, 1691
#pragma warning disable 618  // 'type or member' is obsolete

internal class LayoutRecord
{
    private ushort xMode;

    private ushort yMode;

    private int x;

    private int y;

    private int width;

    private int height;

    /// <summary>
    /// Only x and y are checked; width and height may be non-zero at the origin.
    /// </summary>
    internal bool IsAtOrigin()
    {
        return x == 0 && y == 0;
    }

    internal int GetHeight()
    {
        return height;
    }

    internal void SetHeight(int value)
    {
        height = value;
    }

    internal ushort GetXMode()
    {
        return xMode;
    }

    internal void SetXMode(ushort value)
    {
        xMode = value;
    }

    internal ushort GetYMode()
    {
        return yMode;
    }

    internal void SetYMode(ushort value)
    {
        yMode = value;
    }

    internal int GetWidth()
    {
        return width;
    }

    internal void SetWidth(int value)
    {
        width = value;
    }

    internal int GetX()
    {
        return x;
    }

    internal void SetX(int value)
    {
        x = value;
    }

    internal int GetY()
    {
        return y;
    }

    internal void SetY(int value)
    {
        y = value;
    }

    /// <summary>
    /// Copies all six fields by value, so later changes to either record do not affect the other.
    /// </summary>
    internal void CopyFrom(LayoutRecord source)
    {
        xMode = source.xMode;
        yMode = source.yMode;
        x = source.x;
        y = source.y;
        width = source.width;
        height = source.height;
    }

    /// <summary>
    /// Both modes return to 2 and all four numbers to 0, so IsAtOrigin is true after Reset.
    /// </summary>
    internal void Reset()
    {
        xMode = 2;
        yMode = 2;
        x = (y = (width = (height = 0)));
    }

    /// <summary>
    /// Reads the payload only, without a record header, so the stream must already sit at the Pos
    /// data; the order is xMode, yMode, x, y, width, height.
    /// </summary>
    internal void Read(BiffRecordStream record)
    {
        xMode = ((BiffStreamBase)record).ReadUInt16();
        yMode = ((BiffStreamBase)record).ReadUInt16();
        x = ((BiffStreamBase)record).ReadInt32();
        y = ((BiffStreamBase)record).ReadInt32();
        width = ((BiffStreamBase)record).ReadInt32();
        height = ((BiffStreamBase)record).ReadInt32();
    }

    /// <summary>
    /// Opens a Pos record, writes 2 + 2 + 4 × 4 = 20 bytes of fields in the order Read expects,
    /// then closes the record.
    /// </summary>
    internal void Write(BiffRecordStream record)
    {
        record.BeginRecord(BiffRecordStream.RecordType.Pos);
        ((BiffStreamBase)record).WriteUInt16(xMode);
        ((BiffStreamBase)record).WriteUInt16(yMode);
        record.WriteInt32(x);
        record.WriteInt32(y);
        record.WriteInt32(width);
        record.WriteInt32(height);
        record.EndRecord();
    }
}
