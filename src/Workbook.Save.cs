using System;
using System.IO;
using SpreadsheetGear;

/// <summary>
/// The save of the workbook, one sheet or one range (IWorkbook, IWorksheet and IRange SaveAs,
/// SaveToMemory and SaveToStream): the text formats write the cells of the sheet (the active
/// sheet for the workbook) through the csv writer (Worksheet.CsvExporter.Export); the package
/// formats write the workbook itself, or for a sheet or range a workbook of the same set that holds
/// a copy of the sheet alone (Worksheet.CopyFrom, as ISheet.CopyAfter copies into another
/// workbook), through the package writer (OpenXmlPackage), or for Excel8 through the binary writer
/// (SaveBiff).
/// </summary>
internal partial class Workbook
{
	public void SaveAs(string filename, FileFormat fileFormat) => SaveTo(null, null, filename, fileFormat);

	public byte[] SaveToMemory(FileFormat fileFormat) => SaveTo(null, null, fileFormat);

	public void SaveToStream(Stream stream, FileFormat fileFormat) => SaveTo(null, null, stream, fileFormat);

	/// <summary>The file at path is created (or replaced) and written as the stream overload writes.</summary>
	internal void SaveTo(Worksheet sheet, Worksheet.CellRange range, string path, FileFormat fileFormat)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		// The format is checked before the file is made, so a refused format leaves no empty file.
		CheckSaveFormat(fileFormat);
		using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
		{
			SaveTo(sheet, range, stream, fileFormat);
		}
	}

	/// <summary>The bytes that the stream overload writes.</summary>
	internal byte[] SaveTo(Worksheet sheet, Worksheet.CellRange range, FileFormat fileFormat)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			SaveTo(sheet, range, stream, fileFormat);
			return stream.ToArray();
		}
	}

	/// <summary>
	/// Writes sheet, or only range of it when range is not null, or the whole workbook when sheet is
	/// null, to stream in fileFormat. CSV is
	/// comma-separated text in the single-byte code page; UnicodeText is tab-separated UTF-8 text
	/// behind its byte order mark (the csv writer writes that mark when told unicode).
	/// </summary>
	internal void SaveTo(Worksheet sheet, Worksheet.CellRange range, Stream stream, FileFormat fileFormat)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Worksheet written = sheet ?? (Worksheet)ActiveSheet;
		written.cjl();
		CheckSaveFormat(fileFormat);
		switch (fileFormat)
		{
		case FileFormat.CSV:
			Worksheet.CsvExporter.Export(written, range, stream, null, false, ',');
			break;
		case FileFormat.UnicodeText:
			Worksheet.CsvExporter.Export(written, range, stream, new System.Text.UTF8Encoding(false), true, '\t');
			break;
		default:
			if (sheet == null)
			{
				SaveWorkbook(stream, fileFormat);
			}
			else
			{
				SaveSheetCopy(sheet, range, stream, fileFormat);
			}
			break;
		}
	}

	/// <summary>Refuses a format that no writer of the library writes.</summary>
	private static void CheckSaveFormat(FileFormat fileFormat)
	{
		switch (fileFormat)
		{
		case FileFormat.CSV:
		case FileFormat.UnicodeText:
		case FileFormat.OpenXMLWorkbook:
		case FileFormat.OpenXMLWorkbookMacroEnabled:
		case FileFormat.Excel8:
			return;
		default:
			throw new ArgumentOutOfRangeException("fileFormat");
		}
	}

	/// <summary>
	/// The package save of one sheet: a workbook of the same set, with the date system of this
	/// one, gets a copy of the sheet under its own name, visible; for a range, the cells of the
	/// copy outside the range are cleared (guess: the range keeps its address). The workbook joins
	/// the set only while it is copied and written; then its sheet is removed, as a deleted sheet is
	/// (its formulas leave the set's chains), and the workbook is closed.
	/// </summary>
	private void SaveSheetCopy(Worksheet sheet, Worksheet.CellRange range, Stream stream, FileFormat fileFormat)
	{
		Workbook workbook = new Workbook(workbookSet, workbookSet.GetWorkbooks().GetUniqueName(), false);
		workbook.Date1904 = Date1904;
		workbookSet.AddWorkbook(workbook);
		bool copied = false;
		try
		{
			Worksheet copy = workbook.InsertNewSheet(0, sheet.Type);
			copy.CopyFrom(sheet);
			copied = true;
			if (copy.Visible != SheetVisibility.Visible)
			{
				copy.Visible = SheetVisibility.Visible;
			}
			if (range != null)
			{
				ClearOutside(copy, range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1);
			}
			workbook.SaveWorkbook(stream, fileFormat);
		}
		finally
		{
			try
			{
				if (copied)
				{
					workbook.RemoveSheets(0, workbook.sheetCount - 1);
				}
			}
			finally
			{
				workbook.Close();
			}
		}
	}

	/// <summary>
	/// Writes every sheet of this workbook to stream through the package writer, or for Excel8 the
	/// binary writer. The writers store each formula's cached value as it stands (a copied formula
	/// waits for calculation): unless calculation is manual, the pending cells are calculated first.
	/// </summary>
	private void SaveWorkbook(Stream stream, FileFormat fileFormat)
	{
		if (workbookSet.GetCalculation() != Calculation.Manual)
		{
			workbookSet.RunCalculation();
		}
		if (fileFormat == FileFormat.Excel8)
		{
			SaveBiff(stream);
		}
		else
		{
			OpenXmlPackage package = OpenXmlPackage.CreateForWrite(stream, this, fileFormat);
			package.Save();
		}
	}

	/// <summary>Clears every cell of sheet above, below, left and right of the area.</summary>
	private static void ClearOutside(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		const int maxRow = 1048575;
		const int maxColumn = 16383;
		IRange cells = ((IWorksheet)sheet).Cells;
		if (firstRow > 0)
		{
			cells[0, 0, firstRow - 1, maxColumn].Clear();
		}
		if (lastRow < maxRow)
		{
			cells[lastRow + 1, 0, maxRow, maxColumn].Clear();
		}
		if (firstColumn > 0)
		{
			cells[firstRow, 0, lastRow, firstColumn - 1].Clear();
		}
		if (lastColumn < maxColumn)
		{
			cells[firstRow, lastColumn + 1, lastRow, maxColumn].Clear();
		}
	}
}
