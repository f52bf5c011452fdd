using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

// Test helper: a BIFF8 workbook (.xls) of one worksheet, written to a temp file through the
// library's compound file writer. The Workbook stream holds the globals (BOF, one font, the Normal
// style format and one cell format, BoundSheet, Sst, EOF) and the sheet's substream (BOF, a
// Number and a LabelSst record, EOF), padded to 4096 bytes as the format keeps it out of the
// mini stream. Given formula tokens, B1 holds a Formula record with them (cached number 0); given
// a name, a Name record of the sheet (its formula's tokens; a one-character name below a space is
// a built-in one) follows the BoundSheet, the own book's SupBook and an ExternSheet entry for the
// sheet (3-D references index it).
internal static class BiffTestFile
{
	internal static string Write(string sheetName, double number, string text, byte[] formula = null, string name = null, byte[] nameFormula = null)
	{
		List<byte> globals = new List<byte>();
		Record(globals, 0x0809, U16(0x0600), U16(5), new byte[12]);
		Record(globals, 0x0031, U16(200), U16(0), U16(0x7FFF), U16(400), U16(0), new byte[4], Text8("Arial"));
		for (int i = 0; i < 2; i++)
		{
			// Cell format 0 is the Normal style's (parent 0xFFF), 1 the cell format the cells use.
			bool style = i == 0;
			Record(globals, 0x00E0, U16(0), U16(0), U16(style ? 0xFFF5 : 0x0001), new byte[] { 0x20, 0, 0, (byte)(style ? 0xF4 : 0) }, new byte[8], U16(0x20C0));
		}
		int boundSheetAt = globals.Count;
		Record(globals, 0x0085, U32(0), new byte[] { 0, 0 }, Text8(sheetName));
		if (name != null)
		{
			Record(globals, 0x01AE, U16(1), U16(0x0401));
			Record(globals, 0x0017, U16(1), U16(0), U16(0), U16(0));
			Record(globals, 0x0018, U16(name.Length == 1 && name[0] < ' ' ? 0x20 : 0), new byte[] { 0, (byte)name.Length }, U16(nameFormula.Length), U16(0), U16(1), new byte[4], new byte[] { 0 }, Encoding.Latin1.GetBytes(name), nameFormula);
		}
		List<byte> sst = new List<byte>();
		sst.AddRange(U32(1));
		sst.AddRange(U32(1));
		sst.AddRange(U16(text.Length));
		sst.Add(0);
		sst.AddRange(Encoding.Latin1.GetBytes(text));
		Record(globals, 0x00FC, sst.ToArray());
		Record(globals, 0x000A);
		byte[] offset = U32(globals.Count);
		for (int i = 0; i < 4; i++)
		{
			globals[boundSheetAt + 4 + i] = offset[i];
		}
		Record(globals, 0x0809, U16(0x0600), U16(0x10), new byte[12]);
		Record(globals, 0x0203, U16(0), U16(0), U16(1), BitConverter.GetBytes(number));
		if (formula != null)
		{
			Record(globals, 0x0006, U16(0), U16(1), U16(1), new byte[8], U16(0), U32(0), U16(formula.Length), formula);
		}
		Record(globals, 0x00FD, U16(1), U16(0), U16(1), U32(0));
		Record(globals, 0x000A);
		while (globals.Count < 4096)
		{
			globals.Add(0);
		}
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
		using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
		{
			CompoundFile store = CompoundFile.Create(file);
			CompoundFileStream stream = store.CreateStream("Workbook", 512);
			stream.Write(globals.ToArray(), 0, globals.Count);
			stream.Close();
			store.Release();
		}
		return path;
	}

	private static void Record(List<byte> data, int type, params byte[][] parts)
	{
		int length = 0;
		foreach (byte[] part in parts)
		{
			length += part.Length;
		}
		data.AddRange(U16(type));
		data.AddRange(U16(length));
		foreach (byte[] part in parts)
		{
			data.AddRange(part);
		}
	}

	private static byte[] U16(int value)
	{
		return BitConverter.GetBytes((ushort)value);
	}

	private static byte[] U32(int value)
	{
		return BitConverter.GetBytes(value);
	}

	// A one-byte character count, the option byte (0: one byte a character), the characters.
	private static byte[] Text8(string value)
	{
		List<byte> bytes = new List<byte> { (byte)value.Length, 0 };
		bytes.AddRange(Encoding.Latin1.GetBytes(value));
		return bytes.ToArray();
	}
}
