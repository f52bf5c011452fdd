using System.IO;

internal partial class Workbook
{
	/// <summary>
	/// The workbook written as BIFF8 into the Workbook stream of a new compound file, in the order
	/// the reader (Workbook.Biff.cs) reads it: the globals substream (BOF, CodePage, Window1 with
	/// the active tab, DateMode, the fonts, number formats, cell formats and styles, a BoundSheet
	/// record a sheet in tab order, the linked books and sheet references, the defined names, the
	/// drawing group, the shared strings, EOF), then each sheet's substream (BOF, Worksheet.Save,
	/// EOF), whose stream offset is then written into its BoundSheet record. As a package save
	/// begins (BeginWrite), the shape factories first drop unused pictures and number their shapes.
	/// </summary>
	internal void SaveBiff(Stream stream)
	{
		drawings.CollectBlips();
		drawings.PrepareForSave();
		CompoundFile store = CompoundFile.Create(stream);
		CompoundFileStream workbookStream = store.CreateStream("Workbook", 4096);
		BiffRecordStream writer = new BiffRecordStream();
		writer.Initialize(workbookSet, this, workbookStream, false);
		writer.WriteBof(BiffStreamBase.BiffSheetType.WorkbookGlobals);
		// 1200: the text of the stream is UTF-16 (or its one-byte compressed form).
		writer.BeginRecord(BiffRecordStream.RecordType.CodePage);
		writer.WriteUInt16(1200);
		writer.EndRecord();
		int activeTab = 0;
		for (int i = 0; i < sheetCount; i++)
		{
			if ((object)sheets[i] == windowInfo.ActiveSheet)
			{
				activeTab = i;
			}
		}
		// xWn, yWn, dxWn, dyWn, the option flags (horizontal and vertical scroll bars and the
		// tabs shown), itabCur, itabFirst, the selected tab count and the tab ratio.
		writer.BeginRecord(BiffRecordStream.RecordType.Window1);
		writer.WriteUInt16(0);
		writer.WriteUInt16(0);
		writer.WriteUInt16(16384);
		writer.WriteUInt16(8192);
		writer.WriteUInt16(56);
		writer.WriteUInt16(activeTab);
		writer.WriteUInt16(0);
		writer.WriteUInt16(1);
		writer.WriteUInt16(600);
		writer.EndRecord();
		writer.BeginRecord(BiffRecordStream.RecordType.DateMode);
		writer.WriteUInt16(Date1904 ? 1 : 0);
		writer.EndRecord();
		fonts.WriteBiff(writer);
		numberFormats.WriteRecords(writer);
		cellFormats.WriteRecords(writer);
		cellStyles.ForEachOrdered(delegate (CellStyleRecord style)
		{
			// A built-in style's record names its style cell format, its built-in id and the
			// outline level of RowLevel_n and ColLevel_n. (The style records hold no name for
			// another style, so only the built-in ones are written.)
			if (style.IsBuiltIn())
			{
				writer.BeginRecord(BiffRecordStream.RecordType.Style);
				writer.WriteUInt16(((IndexedItem<CellFormat>)style.GetStyleFormat()).GetSlotIndex() | 32768);
				writer.WriteByte(style.GetBuiltInId());
				writer.WriteByte(style.GetBuiltInId() == 1 || style.GetBuiltInId() == 2 ? style.GetOutlineLevel() : 255);
				writer.EndRecord();
			}
		});
		uint[] offsetPositions = new uint[sheetCount];
		for (int i = 0; i < sheetCount; i++)
		{
			Worksheet sheet = sheets[i];
			writer.BeginRecord(BiffRecordStream.RecordType.BoundSheet);
			offsetPositions[i] = writer.StreamOffset();
			writer.WriteUInt32(0);
			writer.WriteByte(sheet.Visible == SpreadsheetGear.SheetVisibility.VeryHidden ? 2 : sheet.Visible == SpreadsheetGear.SheetVisibility.Hidden ? 1 : 0);
			switch (sheet.Type)
			{
			case SpreadsheetGear.SheetType.Excel4MacroSheet:
				writer.WriteByte(1);
				break;
			case SpreadsheetGear.SheetType.Chart:
				writer.WriteByte(2);
				break;
			case SpreadsheetGear.SheetType.VisualBasicModule:
				writer.WriteByte(6);
				break;
			default:
				writer.WriteByte(0);
				break;
			}
			writer.TextBuilder.SetText(sheet.Name);
			int flags = !writer.TextBuilder.IsCompressible() ? 1 : 0;
			writer.WriteByte(writer.TextBuilder.Length());
			writer.WriteByte(flags);
			writer.WriteStringChars(ref writer.TextBuilder, writer.TextBuilder.Length(), flags);
			writer.EndRecord();
		}
		// The books that the formulas' sheet references name (SupBook), then those references
		// (ExternSheet), which the tokens of the sheets' formulas index.
		GetExternalReferencesInternal().WriteBiff(writer);
		GetSheetReferences().WriteExternSheet(writer);
		// The defined names (Name), in their sorted order, which the Name tokens index; their
		// formulas index the sheet references above.
		GetDefinedNamesInternal().Save(writer);
		ShapeFactory shapeFactory = drawings.GetFactory(WorkbookFormat.Biff);
		if (shapeFactory != null)
		{
			// The sheets' shapes (ClientHandle.GetFactory) and their pictures.
			writer.BeginRecord(BiffRecordStream.RecordType.MsoDrawingGroup);
			shapeFactory.WriteDrawingGroup(writer.GetSheetDrawing());
			writer.EndRecord();
		}
		sharedStrings.Save(writer);
		writer.BeginRecord(BiffRecordStream.RecordType.Eof);
		writer.EndRecord();
		for (int i = 0; i < sheetCount; i++)
		{
			Worksheet sheet = sheets[i];
			writer.PatchUInt32(offsetPositions[i], writer.StreamOffset());
			writer.SetContext(sheet);
			writer.WriteBof(BiffStreamBase.ToBiffSheetType(sheet.Type));
			// The used range is brought up to date first, as the package writer does
			// (writeWorksheet): Save writes Dimensions and the rows from it.
			sheet.RefreshUsedRanges();
			sheet.Save(writer);
			writer.BeginRecord(BiffRecordStream.RecordType.Eof);
			writer.EndRecord();
		}
		writer.Flush();
		workbookStream.Close();
		store.Release();
	}
}
