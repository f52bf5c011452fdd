/// <summary>
/// Holds one fixed-layout record: a name, family and pitch codes, three int fields, a 16-byte class
/// id, state bits, 16 bytes of timestamps, a charset code and a size. One constructor builds a
/// fresh entry and the other parses a record from a reader. Write emits the fields back in the same
/// order and clears the dirty flag.
/// </summary>
internal class DirectoryEntry
{
	private int child;
	private byte[] timestamps;
	/// <summary>
	/// Set by the fresh-entry constructor and cleared by Write; the reading constructor leaves it
	/// false.
	/// </summary>
	private bool dirty;
	private byte[] classId;
	private int index;
	private int fontHeight;
	private int size;
	private string name;
	private DirectoryEntry.Pitch pitch;
	private int boldWeight;
	private int charsetCode;
	private DirectoryEntry.FontFamily family;
	private uint stateBits;

	internal DirectoryEntry(string entryName, int entryIndex, DirectoryEntry.FontFamily entryFamily)
	{
		name = entryName;
		index = entryIndex;
		family = entryFamily;
		pitch = DirectoryEntry.Pitch.Fixed;
		// New entries start with these three at -1 and charsetCode at -2, with zero-filled class
		// id and timestamps.
		fontHeight = boldWeight = child = -1;
		classId = new byte[16];
		timestamps = new byte[16];
		charsetCode = -2;
		dirty = true;
	}

	internal DirectoryEntry(sg_䖮 reader, int entryIndex)
	{
		index = entryIndex;
		System.Text.StringBuilder LSymbol = new System.Text.StringBuilder();
		while (true)
		{
			char LChar = reader.ꂪ();
			if (LChar == '\0')
				break;
			LSymbol.Append(LChar);
		}
		name = LSymbol.ToString();
		// The skip counts two bytes per unused slot, so the name field spans the 32 slots Write
		// emits: a 4-char name reads 5 chars with its terminator, then skips (31 - 4) * 2 = 54
		// bytes.
		reader.鷝((31 - name.Length) * 2);
		// This reads and discards the slot where Write stores the name byte length; the name's
		// length comes from its terminator instead.
		reader.ꊈ();
		family = (DirectoryEntry.FontFamily)reader.ReadByte();
		pitch = (DirectoryEntry.Pitch)reader.ReadByte();
		fontHeight = reader.ꆙ();
		boldWeight = reader.ꆙ();
		child = reader.ꆙ();
		classId = new byte[16];
		reader.Read(classId, 0, 16);
		// Out-of-range family or pitch codes mark the data corrupt; the check runs only after the
		// class id has been read.
		if (family < DirectoryEntry.FontFamily.None || family > DirectoryEntry.FontFamily.Decorative ||
			pitch < DirectoryEntry.Pitch.Default || pitch > DirectoryEntry.Pitch.Fixed)
			sg_䏐.ThrowCorrupt();
		stateBits = reader.ꍷ();
		timestamps = new byte[16];
		reader.Read(timestamps, 0, 16);
		charsetCode = reader.ꆙ();
		// Roman entries skip these 4 bytes and keep size at 0, though Write always emits size.
		if (family != DirectoryEntry.FontFamily.Roman)
			size = reader.ꆙ();
		else
			reader.鷝(4);
		reader.鷝(4);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Size() => size;

	[System.Runtime.CompilerServices.SpecialName]
	internal void Size(int value) => size = value;

	[System.Runtime.CompilerServices.SpecialName]
	internal string Name() => name;

	[System.Runtime.CompilerServices.SpecialName]
	internal void Name(string value) => name = value;

	[System.Runtime.CompilerServices.SpecialName]
	internal DirectoryEntry.FontFamily Family() => family;

	[System.Runtime.CompilerServices.SpecialName]
	internal void Family(DirectoryEntry.FontFamily value) => family = value;

	[System.Runtime.CompilerServices.SpecialName]
	internal int Child() => child;

	[System.Runtime.CompilerServices.SpecialName]
	internal void Child(int value) => child = value;

	[System.Runtime.CompilerServices.SpecialName]
	internal int Index() => index;

	[System.Runtime.CompilerServices.SpecialName]
	internal int FontHeight() => fontHeight;

	[System.Runtime.CompilerServices.SpecialName]
	internal void FontHeight(int value) => fontHeight = value;

	[System.Runtime.CompilerServices.SpecialName]
	internal int BoldWeight() => boldWeight;

	[System.Runtime.CompilerServices.SpecialName]
	internal void BoldWeight(int value) => boldWeight = value;

	[System.Runtime.CompilerServices.SpecialName]
	internal int CharsetCode() => charsetCode;

	[System.Runtime.CompilerServices.SpecialName]
	internal void CharsetCode(int value) => charsetCode = value;

	internal void Write(sg_䖮 writer)
	{
		// Shorter names are padded with NUL to 32 slots and longer ones are cut to 32. The length
		// written next is (length + 1) * 2, e.g. 10 for "Root", or 0 for an empty name.
		for (int LIndex = 0; LIndex < 32; ++LIndex)
			writer.鳮(LIndex < name.Length ? name[LIndex] : '\0');
		writer.鳮((ushort)(name.Length > 0 ? (name.Length + 1) * 2 : 0));
		writer.WriteByte((byte)family);
		writer.WriteByte((byte)pitch);
		writer.黌(fontHeight);
		writer.黌(boldWeight);
		writer.黌(child);
		writer.Write(classId, 0, 16);
		writer.鳮(stateBits);
		writer.Write(timestamps, 0, 16);
		writer.黌(charsetCode);
		writer.黌(size);
		writer.鳮(0U);
		dirty = false;
	}

	internal enum FontFamily
	{
		None,
		Roman,
		Swiss,
		Modern,
		Script,
		Decorative,
	}

	internal enum Pitch
	{
		Default,
		Fixed,
	}
}
