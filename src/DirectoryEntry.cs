/*
 * Holds one directory record of a compound file and converts it to and from a stream. One
 * constructor builds a fresh in-memory entry, the other parses one record at the stream's current
 * position, and Write emits the same layout back. The sibling and child fields hold ids of other
 * entries, and Undefined marks none.
 */
using System.Text;

class DirectoryEntry
{
	internal const int Undefined = -1;
	/// <summary>
	/// Byte length of one record. The parts are 64 name bytes, 2 for the name length, 2 for the
	/// type and color bytes, 12 for the three ids, 16 for the class id, 4 for the state bits, 16
	/// for the timestamps, 4 for the start sector, 4 for the size and 4 trailing bytes, which add
	/// up to 128.
	/// </summary>
	internal const int BufferSize = 128;

	private int childId;
	private byte[] timestamps;
	private bool isNew;
	private byte[] classId;
	private int index;
	private int leftSiblingId;
	private int size;
	private string name;
	private FontVariant color;
	private int rightSiblingId;
	private int startSector;
	private FontFamily entryType;
	private uint stateBits;

	internal int Size
	{
		get { return size; }
		set { size = value; }
	}

	internal string Name
	{
		get { return name; }
		set { name = value; }
	}

	internal FontFamily EntryType
	{
		get { return entryType; }
		set { entryType = value; }
	}

	internal DirectoryEntry(string name, int index, FontFamily entryType)
	{
		this.name = name;
		this.index = index;
		this.entryType = entryType;
		color = FontVariant.Black;
		// A new entry has no siblings or child until the caller sets them through the id
		// properties.
		leftSiblingId = rightSiblingId = childId = Undefined;
		classId = new byte[16];
		timestamps = new byte[16];
		startSector = -2;
		isNew = true;
	}

	internal DirectoryEntry(CompoundFileStream stream, int index)
	{
		this.index = index;
		StringBuilder builder = new StringBuilder();
		int charsRead = 0;
		// Reads up to 32 two-byte characters and stops after the first null. charsRead counts that
		// null, so the skip below lands on the length field. Example: a 10-character name reads 11
		// chars and skips (32 - 11) * 2 = 42 bytes.
		while (charsRead < 32)
		{
			char c = stream.ReadChar();
			charsRead++;
			if (c == 0)
			{
				break;
			}
			builder.Append(c);
		}
		name = builder.ToString();
		stream.Skip((32 - charsRead) * 2);
		// The stored name length is read and ignored, because the name comes from the
		// null-terminated characters.
		stream.ReadUInt16();
		entryType = (FontFamily)stream.ReadByte();
		color = (FontVariant)stream.ReadByte();
		leftSiblingId = stream.ReadInt32();
		rightSiblingId = stream.ReadInt32();
		childId = stream.ReadInt32();
		classId = new byte[16];
		stream.Read(classId, 0, 16);
		// The type must be 0 to 5 and the color 0 or 1; anything else is reported through
		// CompoundFile.ThrowCorrupt.
		if (entryType < FontFamily.Invalid || entryType > FontFamily.Root || color < FontVariant.Red || color > FontVariant.Black)
		{
			CompoundFile.ThrowCorrupt();
		}
		stateBits = stream.ReadUInt32();
		timestamps = new byte[16];
		stream.Read(timestamps, 0, 16);
		startSector = stream.ReadInt32();
		// Storage entries keep size 0 and skip its 4 bytes. The last 4 bytes of the record are
		// always skipped.
		if (entryType != FontFamily.Storage)
		{
			size = stream.ReadInt32();
		}
		else
		{
			stream.Skip(4);
		}
		stream.Skip(4);
	}

	internal int ChildId
	{
		get { return childId; }
		set { childId = value; }
	}

	internal int Index
	{
		get { return index; }
	}

	internal int LeftSiblingId
	{
		get { return leftSiblingId; }
		set { leftSiblingId = value; }
	}

	internal int RightSiblingId
	{
		get { return rightSiblingId; }
		set { rightSiblingId = value; }
	}

	internal int StartSector
	{
		get { return startSector; }
		set { startSector = value; }
	}

	internal void Write(CompoundFileStream stream)
	{
		for (int i = 0; i < 32; i++)
		{
			stream.WriteChar(i < name.Length ? name[i] : '\0');
		}
		// This is the length in bytes including the null terminator; "Root Entry" gives (10 + 1) *
		// 2 = 22, and an empty name writes 0.
		stream.WriteUInt16((ushort)(name.Length > 0 ? (name.Length + 1) * 2 : 0));
		stream.WriteByte((byte)entryType);
		stream.WriteByte((byte)color);
		stream.WriteInt32(leftSiblingId);
		stream.WriteInt32(rightSiblingId);
		stream.WriteInt32(childId);
		stream.Write(classId, 0, 16);
		stream.WriteUInt32(stateBits);
		stream.Write(timestamps, 0, 16);
		stream.WriteInt32(startSector);
		// Size is written for every entry type, and the trailing 4 bytes are written as zero.
		stream.WriteInt32(size);
		stream.WriteUInt32(0u);
		isNew = false;
	}

	internal enum FontFamily : int
	{
		Invalid = 0,
		Storage = 1,
		Stream = 2,
		LockBytes = 3,
		Property = 4,
		Root = 5,
	}

	internal enum FontVariant : int
	{
		Red = 0,
		Black = 1,
	}
}
