using System;
using System.Collections.Generic;

internal partial class Workbook
{
	/// <summary>
	/// A workbook read from the Workbook stream of a compound file (BIFF8, WorkbookCollection's
	/// open). The workbook globals come first: fonts, number formats and cell formats go to their
	/// pools and to the stream's read tables, each BoundSheet record makes its sheet, in tab order,
	/// so formulas can name any of them, and the SupBook and ExternSheet records the sheet
	/// references that the formulas' tokens index; then each sheet's substream is read, in stream
	/// order. The store's other streams (the summary information, the macro project) are not read:
	/// no class reads them yet. The set adds the workbook, then calls CompleteOpen.
	/// </summary>
	internal Workbook(꼖 workbookSet, string fileName, bool displayWaitScreen, CompoundFile store, CompoundFileStream workbookStream)
		: this(workbookSet, fileName, displayWaitScreen)
	{
		newlyCreated = false;
		BiffRecordStream reader = new BiffRecordStream();
		reader.Initialize(workbookSet, this, workbookStream, true);
		bool sharedStringsRead = false;
		try
		{
			List<int> sheetOffsets = new List<int>();
			bool encrypted;
			int activeTab = ReadBiffGlobals(reader, sheetOffsets, out encrypted, ref sharedStringsRead);
			ReadBiffSheets(reader, sheetOffsets, !encrypted);
			if (activeTab < sheetCount)
			{
				windowInfo.ActiveSheet = sheets[activeTab];
			}
		}
		finally
		{
			// The stream's string map holds a read reference on each shared string, released with
			// the read tables once the sheets are read.
			if (sharedStringsRead)
			{
				reader.FlushCache();
			}
			else
			{
				reader.Cache.ReleaseAll();
			}
			reader.CloseReadAhead();
		}
	}

	/// <summary>
	/// The globals substream, from its BOF to its EOF. Fills sheetOffsets with each sheet's
	/// substream offset (BoundSheet order, which is tab order) and returns Window1's active tab;
	/// encrypted tells whether a FilePass record started decryption.
	/// </summary>
	private int ReadBiffGlobals(BiffRecordStream reader, List<int> sheetOffsets, out bool encrypted, ref bool sharedStringsRead)
	{
		encrypted = false;
		reader.ReadRecordHeader();
		if (reader.CurrentRecordType != BiffRecordStream.RecordType.Bof || reader.ReadUInt16() != 1536 || reader.ReadUInt16() != (int)BiffStreamBase.BiffSheetType.WorkbookGlobals)
		{
			reader.OnCorruptData();
		}
		int activeTab = 0;
		bool otherBooks = false;
		// The sheet of the last SupBook's link that an Xct record gives its Crn records' values.
		FormulaCore.AreaReferencePtg.AreaEndPtg cachedSheet = null;
		// The shared string table may end early on a record that is not a Continue: that record's
		// header is then read already and is handled on the next pass.
		bool headerRead = false;
		while (true)
		{
			if (!headerRead)
			{
				reader.ReadRecordHeader();
			}
			headerRead = false;
			switch (reader.CurrentRecordType)
			{
			case BiffRecordStream.RecordType.Eof:
				CellFormat normal = reader.Cache.CellFormatList.Count != 0 ? reader.Cache.CellFormatList[0] : null;
				// The first cell format record is the Normal style's format, as the first style
				// format of a package is (쀉(WorkbookPools)).
				if (normalStyle == null && normal != null && normal.IsCellStyleXf())
				{
					if (normal.CellStyle() == null)
					{
						cellStyles.AddForFormat(normal, true);
					}
					normalStyle = normal.CellStyle();
				}
				return activeTab;
			case BiffRecordStream.RecordType.FilePass:
				reader.InitDecryption();
				encrypted = true;
				break;
			case BiffRecordStream.RecordType.DateMode:
				Date1904 = reader.ReadUInt16() != 0;
				break;
			case BiffRecordStream.RecordType.Font:
				fonts.ReadBiff(reader);
				break;
			case BiffRecordStream.RecordType.Format:
				numberFormats.ReadFormatRecord(reader);
				break;
			case BiffRecordStream.RecordType.Xf:
				cellFormats.ReadRecord(reader);
				break;
			case BiffRecordStream.RecordType.XfExt:
				// The future record header and a reserved word, the index of the XF (record order),
				// a reserved word and the count of extensions (CellFormat's AttributeGroup.WriteRecord).
				reader.Skip(14);
				int xfIndex = reader.ReadUInt16();
				reader.Skip(2);
				CellFormat extended = reader.Cache.CellFormatList[xfIndex];
				if (extended.IsCellStyleXf())
				{
					// A style format is pooled as itself, and cell formats name it as their parent.
					extended.ReadExtensions(reader, reader.ReadUInt16());
					break;
				}
				// Records that differ by their extensions only were pooled as one format: a copy
				// takes them and is pooled, and replaces the record's format, and the default format
				// when it is the sixteenth record's.
				CellFormat copy = cellFormats.CreateCopy(extended);
				copy.ReadExtensions(reader, reader.ReadUInt16());
				copy = cellFormats.Intern(copy);
				if ((object)extended == (object)defaultFormat)
				{
					SetDefaultFormat(copy);
					((SharedItem<CellFormat, CellFormat.CellFormatCollection>)extended).Release();
				}
				reader.Cache.CellFormatList[xfIndex] = copy;
				break;
			case BiffRecordStream.RecordType.BoundSheet:
				ReadBoundSheet(reader, sheetOffsets);
				break;
			case BiffRecordStream.RecordType.Sst:
				bool complete = true;
				reader.ReadSharedStrings(sharedStrings, ref complete);
				sharedStringsRead = true;
				headerRead = !complete;
				break;
			case BiffRecordStream.RecordType.SupBook:
				if (!ReadSupBook(reader))
				{
					otherBooks = true;
				}
				break;
			case BiffRecordStream.RecordType.Xct:
				// The count of Crn records, then the sheet's place in the link (the link writer's
				// xo.WriteLink): a sheet of a closed book takes the values; a bound one keeps its sheet's.
				cachedSheet = null;
				if (!otherBooks)
				{
					reader.Skip(2);
					int sheetIndex = reader.ReadUInt16();
					FormulaCore.AreaReferencePtg link = reader.Cache.AreaReferenceList[reader.Cache.AreaReferenceList.Count - 1];
					// As the package reader (xu): a place past the link's sheets is corrupt.
					if (sheetIndex >= link.GetSheetCount())
					{
						reader.OnCorruptData();
					}
					if (link.GetSheet(sheetIndex).CreateCachedValues(reader))
					{
						cachedSheet = link.GetSheet(sheetIndex);
					}
				}
				break;
			case BiffRecordStream.RecordType.Crn:
				cachedSheet?.ReadCachedRow(reader);
				break;
			case BiffRecordStream.RecordType.ExternName:
				// A name of the last SupBook's link (the link writer's xo.WriteLink writes them after it),
				// in the order that NameX tokens number them.
				if (!otherBooks)
				{
					reader.Cache.AreaReferenceList[reader.Cache.AreaReferenceList.Count - 1].EnsureNames().ReadExternName(reader);
				}
				break;
			case BiffRecordStream.RecordType.ExternSheet:
				// The entries name their book by the SupBook records' order: with a book that no
				// link was made of, they stay unread.
				if (!otherBooks)
				{
					GetSheetReferences().ReadExternSheet(reader, GetExternalReferencesInternal());
				}
				break;
			case BiffRecordStream.RecordType.MsoDrawingGroup:
				ReadBiffDrawingGroup(reader);
				break;
			case BiffRecordStream.RecordType.Name:
				GetDefinedNamesInternal().Read(reader);
				break;
			case BiffRecordStream.RecordType.Window1:
				// xWn, yWn, dxWn, dyWn and the option flags come before itabCur.
				if (reader.RemainingLength() >= 12)
				{
					activeTab = reader.PeekUInt16(10);
				}
				break;
			default:
				// Not read here, as no class reads them yet: CodePage (BIFF8 text is Unicode or
				// one byte a character), Palette (the workbook holds the default palette only),
				// Style/StyleExt, XfCrc, Theme, the protection records;
				// Continue and the interface, calculation and window records have nothing to keep.
				break;
			}
		}
	}

	/// <summary>
	/// A SupBook record (the stream's list of books that the ExternSheet entries index, in record
	/// order): the own workbook (marker 0x0401) and the add-in functions (0x3A01) take their link;
	/// another book, its path then its sheet names in place of the marker (as the link writer
	/// writes them, 壔.AreaReferencePtg.xa.WriteBiff), takes the link of the book its path names
	/// (the open workbook of that name, else a closed book's link). False for a book of no sheets
	/// (a DDE or OLE link: V1's links are workbook links only).
	/// </summary>
	private bool ReadSupBook(BiffRecordStream reader)
	{
		int sheetCount = reader.ReadUInt16();
		int marker = reader.ReadUInt16();
		FormulaCore.AreaReferencePtg link;
		if (marker == 1025)
		{
			link = GetExternalReferencesInternal().GetSelfBook(true);
		}
		else if (marker == 14849)
		{
			link = GetExternalReferencesInternal().GetLink(this, true, true, false, false);
		}
		else if (sheetCount == 0)
		{
			return false;
		}
		else
		{
			reader.ReadStringChars(marker, reader.ReadByte(), ref reader.TextBuilder);
			link = GetExternalReferencesInternal().FindBook(new TextCursor(GetWorkbookSetCulture(), DecodeBookPath(reader.TextBuilder.ToString())), true);
			link.ReadSheetNames(reader, sheetCount);
		}
		reader.Cache.AreaReferenceList.AddAndReference(link);
		return true;
	}

	/// <summary>
	/// A SupBook path as the link writer encodes it, decoded: after a leading 1 (an encoded path),
	/// 1 and a drive letter start the path on that drive (1 and '@' a share), 3 stands for a
	/// backslash and 4 for the parent folder.
	/// </summary>
	private static string DecodeBookPath(string text)
	{
		if (text.Length == 0 || text[0] != '\u0001')
		{
			return text;
		}
		System.Text.StringBuilder path = new System.Text.StringBuilder();
		for (int i = 1; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\u0001' && i + 1 < text.Length)
			{
				c = text[++i];
				path.Append(c == '@' ? "\\\\" : c + ":\\");
			}
			else
			{
				path.Append(c == '\u0003' ? "\\" : c == '\u0004' ? "..\\" : c.ToString());
			}
		}
		return path.ToString();
	}

	/// <summary>
	/// The MsoDrawingGroup record (the drawing group container; MsoDrawingGroup records that follow
	/// continue it): its Dgg record sets up the binary shape factory's shape ids, and each BSE of
	/// its blip store is read into the factory's blip store and the stream's blip list, which the
	/// sheets' picture properties index.
	/// </summary>
	private void ReadBiffDrawingGroup(BiffRecordStream reader)
	{
		DrawingRecords.DrawingStream drawing = reader.GetSheetDrawing();
		ShapeFactory.Blip.BlipCollection blips = GetShapeFactory(WorkbookFormat.Biff, true).GetBlipStore();
		do
		{
			drawing.ReadHeader();
			switch (drawing.RecordType)
			{
			case DrawingRecords.RecordType.DggContainer:
			case DrawingRecords.RecordType.BStoreContainer:
				drawing.SaveState();
				break;
			case DrawingRecords.RecordType.Bse:
				ShapeFactory.Blip.BlipCollection.SectionSerializer.Read(blips, drawing);
				break;
			case DrawingRecords.RecordType.Dgg:
				GetShapeFactory(WorkbookFormat.Biff, true).ReadDrawingGroupIds(drawing);
				break;
			default:
				drawing.SkipBytes(drawing.RecordLength);
				break;
			}
			while (drawing.AtContainerEnd)
			{
				drawing.RestoreState();
			}
		}
		while (drawing.Depth != 0);
	}

	/// <summary>
	/// A BoundSheet record: the substream's stream offset, the visibility (low two bits), the sheet
	/// kind and the name (a one-byte character count, then an option byte and the characters).
	/// </summary>
	private void ReadBoundSheet(BiffRecordStream reader, List<int> sheetOffsets)
	{
		int offset = reader.ReadInt32();
		int state = reader.ReadByte() & 3;
		int kind = reader.ReadByte();
		int length = reader.ReadByte();
		int options = reader.ReadByte();
		reader.ReadStringChars(length, options, ref reader.TextBuilder);
		string sheetName = reader.TextBuilder.ToString();
		SpreadsheetGear.SheetVisibility visibility = state == 2 ? SpreadsheetGear.SheetVisibility.VeryHidden : state == 1 ? SpreadsheetGear.SheetVisibility.Hidden : SpreadsheetGear.SheetVisibility.Visible;
		SpreadsheetGear.SheetType type;
		switch (kind)
		{
		case 1:
			type = SpreadsheetGear.SheetType.Excel4MacroSheet;
			break;
		case 2:
			type = SpreadsheetGear.SheetType.Chart;
			break;
		case 6:
			type = SpreadsheetGear.SheetType.VisualBasicModule;
			break;
		default:
			type = SpreadsheetGear.SheetType.Worksheet;
			break;
		}
		InsertSheet(sheetCount, sheetName, visibility, type);
		sheetOffsets.Add(offset);
	}

	/// <summary>
	/// The sheets' substreams follow the globals in the order of their offsets, or in BoundSheet
	/// order without byOffset (BoundSheet's offset is written unencrypted, so an encrypted stream
	/// gives it garbled). Each BOF's sheet kind picks the reader: the cells for a worksheet or macro
	/// sheet, the chart reader for a chart sheet; another kind of substream is passed over to its
	/// EOF.
	/// </summary>
	private void ReadBiffSheets(BiffRecordStream reader, List<int> sheetOffsets, bool byOffset)
	{
		int[] order = new int[sheetOffsets.Count];
		int[] offsets = sheetOffsets.ToArray();
		for (int i = 0; i < order.Length; i++)
		{
			order[i] = i;
		}
		if (byOffset)
		{
			Array.Sort(offsets, order);
		}
		for (int i = 0; i < order.Length; i++)
		{
			Worksheet sheet = sheets[order[i]];
			do
			{
				reader.ReadRecordHeader();
			}
			while (reader.CurrentRecordType != BiffRecordStream.RecordType.Bof);
			if (reader.ReadUInt16() != 1536)
			{
				reader.OnCorruptData();
			}
			switch ((BiffStreamBase.BiffSheetType)reader.ReadUInt16())
			{
			case BiffStreamBase.BiffSheetType.Worksheet:
			case BiffStreamBase.BiffSheetType.MacroSheet:
				sheet.ReadBinary(reader);
				break;
			case BiffStreamBase.BiffSheetType.Chart:
				sheet.ReadBiffChartSheet(reader);
				break;
			default:
				SkipBiffSubstream(reader);
				break;
			}
		}
	}

	/// <summary>Passes over the records of a substream up to its EOF, nested substreams included.</summary>
	private static void SkipBiffSubstream(BiffRecordStream reader)
	{
		int depth = 0;
		while (true)
		{
			reader.ReadRecordHeader();
			if (reader.CurrentRecordType == BiffRecordStream.RecordType.Bof)
			{
				depth++;
			}
			else if (reader.CurrentRecordType == BiffRecordStream.RecordType.Eof && depth-- == 0)
			{
				return;
			}
		}
	}
}
