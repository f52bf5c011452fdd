/*
 * Loads one worksheet from a BIFF record stream. ReadBinary reads record headers in a loop and
 * dispatches on the low byte of each record type. Each case then checks the full type and writes
 * cells, formulas, row and column settings, selection, window, page setup, calculation, filter,
 * merge and drawing data into this sheet's stores, while unmatched records are skipped. Some
 * records depend on state left by earlier ones: a formula's cached text comes in a following
 * String record, Continue records are routed by the record type before them, and filter records
 * need the filter that AutoFilterInfo creates. The loop ends at the sheet's Eof or at an
 * unexpected Bof, and then merged areas, calculation settings, pane flags and column flags are
 * finalised.
 */
using System.Collections.Generic;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	/// <summary>
	/// These record types are matched only after dispatching on type &amp; 0xFF, so they share
	/// cases with other types; e.g. Formula4Record is 1030, and 1030 &amp; 0xFF = 6 lands in the
	/// same case as FormulaRecord.
	/// </summary>
	private const BiffRecordStream.RecordType FormulaRecord = (BiffRecordStream.RecordType)6;
	private const BiffRecordStream.RecordType DeltaRecord = (BiffRecordStream.RecordType)16;
	private const BiffRecordStream.RecordType FooterRecord = (BiffRecordStream.RecordType)21;
	private const BiffRecordStream.RecordType DefaultColumnWidthRecord = (BiffRecordStream.RecordType)85;
	private const BiffRecordStream.RecordType GridSetRecord = (BiffRecordStream.RecordType)130;
	private const BiffRecordStream.RecordType HorizontalCenterRecord = (BiffRecordStream.RecordType)131;
	private const BiffRecordStream.RecordType FilterModeRecord = (BiffRecordStream.RecordType)155;
	private const BiffRecordStream.RecordType DataValidationHeaderRecord = (BiffRecordStream.RecordType)434;
	private const BiffRecordStream.RecordType HyperlinkRecord = (BiffRecordStream.RecordType)440;
	private const BiffRecordStream.RecordType DimensionsRecord = (BiffRecordStream.RecordType)512;
	private const BiffRecordStream.RecordType DefaultRowHeightRecord = (BiffRecordStream.RecordType)549;
	private const BiffRecordStream.RecordType Formula4Record = (BiffRecordStream.RecordType)1030;
	private const BiffRecordStream.RecordType HyperlinkTooltipRecord = (BiffRecordStream.RecordType)2048;
	private const BiffRecordStream.RecordType FeatureHeaderRecord = (BiffRecordStream.RecordType)2151;

	/// <summary>
	/// The stream must be positioned at this sheet's records, and reading runs until Eof or a
	/// corrupt nested Bof. IsDirty stays true for the whole load. The locals declared below carry
	/// state between records: previousArea and areasOutOfOrder across MergeCells records,
	/// nextColumn across ColInfo records, cellValue from a formula to its String record, and
	/// selectedShapes until Eof.
	/// </summary>
	internal void ReadBinary(BiffRecordStream reader)
	{
		GridRect previousArea;
		previousArea = default(GridRect);
		bool areasOutOfOrder = false;
		IsDirty = true;
		// Column styles start out with the workbook's formats and default format, covering columns
		// up to 16383, before any ColInfo record fills them in.
		columnStyles.InitializeStore(ckd.GetCellFormats(), ckd.GetDefaultFormat(), 16383);
		GetPageSetup().ApplyLegacyMargins();
		// Calculation records take effect only when calcSettings is not null. It is a fresh object
		// when ckb still has default settings, the existing settings when ckb.GetWorksheetCount()
		// returns 0, and null otherwise, so in the null case those records are read but not
		// stored.
		꼖.CalcSettings calcSettings = null;
		if (ckb.IsDefaultSettings())
		{
			ckb.SetCalcSettings(calcSettings = new 꼖.CalcSettings());
		}
		else if (ckb.GetWorksheetCount() == 0)
		{
			calcSettings = ckb.GetCalcSettings();
		}
		bool hyperlinksLoaded = false;
		ckd.GetCellFormats();
		CalcEngine formulaParser = base.GetCalcEngine();
		// In streaming mode the formula parser is rebound to this reader before any formula is
		// parsed.
		if (reader.IsStreaming)
		{
			formulaParser.RebindBlock(reader);
		}
		// One reusable value holds the cached result of the latest formula; case 7 can overwrite
		// it with a String record's text for the same cell.
		FormulaCore.CalcValue cellValue = new FormulaCore.CalcValue(false);
		reader.SetContext(this);
		BiffRecordStream.RecordType previousType = reader.CurrentRecordType;
		List<ShapeFactory.ShapeImpl> selectedShapes = null;
		int nextColumn = 0;
		bool endOfSheet = false;
		while (!endOfSheet)
		{
			// previousType keeps the last type that was not Continue, so a run of Continue records
			// is still routed in case 60 by the record that started the run.
			if (reader.CurrentRecordType != BiffRecordStream.RecordType.Continue)
			{
				previousType = reader.CurrentRecordType;
			}
			reader.ReadRecordHeader();
			// Several types share each case because only the low byte is used, so each case
			// compares the full type first; e.g. DimensionsRecord 512 and HyperlinkTooltipRecord
			// 2048 both give key 0, and FeatureHeaderRecord 2151 gives 103.
			int recordKey = (int)reader.CurrentRecordType & 0xFF;
			switch (recordKey)
			{
			case 0:
				if (reader.CurrentRecordType == HyperlinkTooltipRecord)
				{
					if (!hyperlinksLoaded)
					{
						continue;
					}
					// The HLINKTOOLTIP reader (cellRules.쀉(reader)) is held by no build:
					// the record is skipped.
					continue;
				}
				if (reader.CurrentRecordType != DimensionsRecord)
				{
					continue;
				}
				// Only the ends of the used area are kept: the row end at offset 4 goes into ckg
				// and the column end at offset 10 into ckh. The word at offset 8 is peeked and
				// dropped.
				int usedRowEnd = reader.PeekInt32(4);
				reader.PeekInt16(8);
				int usedColumnEnd = reader.PeekInt16(10);
				ckg = usedRowEnd;
				ckh = usedColumnEnd;
				continue;
			case 1:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Blank)
				{
					continue;
				}
				// Cell records peek their fixed fields instead of consuming them.
				// AddFormattingRun(0) runs before the value is stored, and reader.Mark and
				// reader.Limit then fill the row and column arguments of the Set calls.
				reader.EnsureAvailable(6);
				reader.AddFormattingRun(0);
				continue;
			case 3:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Number)
				{
					continue;
				}
				reader.EnsureAvailable(14);
				reader.AddFormattingRun(0);
				// A double that TryPeekDouble rejects is stored as a ValueError.Num error instead
				// of a number.
				if (reader.TryPeekDouble(6))
				{
					base.SetNumber(reader.Mark, reader.Limit, reader.DoubleValue, false);
					continue;
				}
				base.SetError(reader.Mark, reader.Limit, SpreadsheetGear.ValueError.Num);
				continue;
			case 4:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Label)
				{
					continue;
				}
				reader.EnsureAvailable(8);
				reader.AddFormattingRun(0);
				reader.Skip(6);
				reader.ReadString(ref reader.TextBuilder);
				base.SetSharedText(reader.Mark, reader.Limit, ckd.GetExternalLinksInternal().Add(ref reader.TextBuilder));
				// If exactly two bytes remain after the string, they are read and dropped.
				if (reader.RemainingLength() != 2)
				{
					continue;
				}
				((BiffStreamBase)reader).ReadUInt16();
				continue;
			case 5:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.BoolErr)
				{
					continue;
				}
				reader.EnsureAvailable(8);
				reader.AddFormattingRun(0);
				// Byte 7 selects the kind. When it is 0, byte 6 is stored as a logical value, with
				// any nonzero byte meaning true. Any other byte 7 converts byte 6 through
				// CellErrorCode into an error.
				byte boolOrError = reader.PeekByte(6);
				if (reader.PeekByte(7) == 0)
				{
					base.SetLogical(reader.Mark, reader.Limit, boolOrError != 0);
					continue;
				}
				base.SetError(reader.Mark, reader.Limit, ToValueError((CellErrorCode)boolOrError));
				continue;
			case 6:
				if (reader.CurrentRecordType != FormulaRecord && reader.CurrentRecordType != Formula4Record)
				{
					continue;
				}
				reader.EnsureAvailable(22);
				reader.AddFormattingRun(0);
				// When bytes 12 and 13 are both 255, the cached result is not numeric and its kind
				// is in byte 6; any other pattern is read as a number from offset 6.
				if (reader.PeekByte(12) != 255 || reader.PeekByte(13) != 255)
				{
					cellValue.ReadNumberFrom(reader, 6);
				}
				else
				{
					switch (reader.PeekByte(6))
					{
					// Kinds 0 and 3 store empty text; if a String record follows, case 7 replaces
					// it with that text.
					case 0:
					case 3:
						cellValue.SetEmptyText();
						break;
					case 1:
						cellValue.SetValue(reader.PeekByte(8) != 0);
						break;
					case 2:
						cellValue.SetValue(ToValueError((CellErrorCode)reader.PeekByte(8)));
						break;
					default:
						reader.OnCorruptData();
						break;
					}
				}
				reader.PeekUInt16(14);
				// The token length sits at offset 20. The fixed 22-byte part is then skipped, so
				// the tokens start at peek position 0.
				int formulaLength = reader.PeekUInt16(20);
				reader.Skip(22);
				// A 5-byte formula whose first token byte is 1 or 2 is treated as a reference to
				// an anchor cell, with the anchor row at offset 1 and the column at offset 3. Any
				// other formula is parsed directly.
				if (formulaLength != 5 || reader.PeekByte(0) != 1 && reader.PeekByte(0) != 2)
				{
					this.SetFormulaCell(reader.Mark, reader.Limit, formulaParser.ParseCellFormula(formulaLength, reader));
				}
				else
				{
					reader.EnsureAvailable(5);
					int sharedRow = reader.PeekUInt16(1);
					int sharedColumn = reader.PeekUInt16(3);
					// A cell that is not the anchor reuses the formula already stored at the
					// anchor through GetFormula, so the anchor's records must come before it.
					if (sharedRow != reader.Mark || sharedColumn != reader.Limit)
					{
						this.SetFormulaCell(reader.Mark, reader.Limit, base.GetFormula(sharedRow, sharedColumn));
					}
					else
					{
						// At the anchor cell the next record is read, and it must be Array, Table
						// or ShrFmla; anything else is reported as corrupt. isShared is true for
						// an Array record.
						reader.ReadRecordHeader();
						bool isShared = reader.CurrentRecordType == BiffRecordStream.RecordType.Array;
						bool isTable = reader.CurrentRecordType == BiffRecordStream.RecordType.Table;
						if (!isShared && !isTable && reader.CurrentRecordType != BiffRecordStream.RecordType.ShrFmla)
						{
							reader.OnCorruptData();
						}
						GridRect sharedArea = default(GridRect);
						// Array and ShrFmla records start with a 6-byte range: two 16-bit rows,
						// then two 8-bit columns.
						if (!isTable)
						{
							reader.EnsureAvailable(6);
							sharedArea.MinRow = reader.PeekUInt16(0);
							sharedArea.MaxRow = reader.PeekUInt16(2);
							sharedArea.MinColumn = (int)reader.PeekByte(4);
							sharedArea.MaxColumn = (int)reader.PeekByte(5);
							reader.Skip(6);
						}
						if (!sharedArea.IsValid())
						{
							reader.OnCorruptData();
						}
						// After the range, Array skips 6 more bytes and ShrFmla skips 2, so both
						// reach the 16-bit token length read further down. Table reads its fields
						// by peeking and consumes nothing here.
						if (isShared)
						{
							reader.EnsureAvailable(6);
							reader.PeekUInt16(0);
							reader.Skip(6);
						}
						else if (!isTable)
						{
							reader.Skip(2);
						}
						if (isTable)
						{
							// Table records hold the range at offsets 0 to 5, an options word at 6
							// and the two input cells at 8 to 14.
							reader.EnsureAvailable(16);
							int tableFirstRow = reader.PeekUInt16(0);
							int tableLastRow = reader.PeekUInt16(2);
							int tableFirstColumn = reader.PeekByte(4);
							int tableLastColumn = reader.PeekByte(5);
							sharedArea.Set(tableFirstRow, tableFirstColumn, tableLastRow, tableLastColumn);
							// Min is set to -1 for table ranges, so sharedArea.IsValid() accepts the
							// area that is then checked with 関.뽔 instead.
							sharedArea.Min.Offset(-1, -1);
							if (!関.뽔(tableFirstRow, tableFirstColumn, tableLastRow, tableLastColumn))
							{
								reader.OnCorruptData();
							}
							int tableOptions = reader.PeekUInt16(6);
							// Option bits 0x0C give two flags: hasInputMode is set when either bit
							// is on, and notSingleColumnInput unless exactly 0x04 is on. For
							// example, 0x0C gives true and true, and 0x04 gives true and false.
							bool hasInputMode = (tableOptions & 0xC) != 0;
							bool notSingleColumnInput = (tableOptions & 0xC) != 4;
							bool firstInputDeleted = (tableOptions & 0x10) != 0;
							bool secondInputDeleted = (tableOptions & 0x20) != 0;
							int firstInputRow = reader.PeekUInt16(8);
							int firstInputColumn = reader.PeekUInt16(10);
							int secondInputRow = reader.PeekUInt16(12);
							int secondInputColumn = reader.PeekUInt16(14);
							CellAddress firstInput;
							// An input column of 65535 means there is no input cell: the address
							// stays default and the matching deleted flag is forced on.
							if (firstInputColumn != 65535)
							{
								firstInput = new CellAddress(firstInputRow, firstInputColumn);
							}
							else
							{
								firstInput = default(CellAddress);
								firstInputDeleted = true;
							}
							CellAddress secondInput;
							if (secondInputColumn != 65535)
							{
								secondInput = new CellAddress(secondInputRow, secondInputColumn);
							}
							else
							{
								secondInput = default(CellAddress);
								secondInputDeleted = true;
							}
							this.SetFormulaCell(reader.Mark, reader.Limit, formulaParser.CreateTableFormula(this, reader.Mark, reader.Limit, tableFirstRow, tableFirstColumn, tableLastRow, tableLastColumn, firstInput, secondInput, hasInputMode, notSingleColumnInput, firstInputDeleted, secondInputDeleted));
						}
						else
						{
							formulaLength = ((BiffStreamBase)reader).ReadUInt16();
						}
						// Array formulas are parsed together with their range. ShrFmla tokens go
						// through ParseCellFormula like an ordinary cell formula.
						if (!isTable)
						{
							FormulaCore.Formula2 formula;
							if (isShared)
							{
								formula = formulaParser.ParseArrayFormula(formulaLength, reader, sharedArea);
							}
							else
							{
								formula = formulaParser.ParseCellFormula(formulaLength, reader);
							}
							this.SetFormulaCell(reader.Mark, reader.Limit, formula);
						}
					}
				}
				// The cached result is written after the formula, so the cell holds both.
				this.CopyAt(reader.Mark, reader.Limit, cellValue);
				continue;
			case 7:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.String)
				{
					continue;
				}
				// A String record replaces the cached result in cellValue. The text goes to the
				// cell at reader.Mark and reader.Limit, as left by the formula record before it.
				reader.ReadString(ref cellValue.dnp);
				cellValue.MarkText();
				this.CopyAt(reader.Mark, reader.Limit, cellValue);
				continue;
			case 8:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Row)
				{
					continue;
				}
				reader.EnsureAvailable(16);
				int rowIndex = reader.PeekUInt16(0);
				int rowColumnEnd = reader.PeekUInt16(4);
				// Row index and last column are checked with 関 before use. Bit 15 of the height
				// word is masked off, e.g. 0x80FF gives 255.
				if (!関.삾(rowIndex) || !関.숨(rowColumnEnd))
				{
					reader.OnCorruptData();
				}
				int rowHeight = reader.PeekUInt16(6) & 0x7FFF;
				int rowOptionsLow = reader.PeekUInt16(12);
				int rowOptionsHigh = reader.PeekUInt16(14);
				// The low three option bits seed the flags, and if any of them is set, rows are
				// marked changed in dirtyState. Bits 0x10, 0x20 and 0x40 of the low word and
				// 0x1000 and 0x2000 of the high word add Collapsed, Hidden, CustomHeight, ThickTop
				// and ThickBottom.
				RowFlags rowFlagValue = (RowFlags)(ushort)(rowOptionsLow & 7);
				if ((ushort)rowFlagValue != 0)
				{
					dirtyState.MarkRowsChanged(true);
				}
				if ((rowOptionsLow & 0x10) != 0)
				{
					rowFlagValue |= RowFlags.Collapsed;
				}
				if ((rowOptionsLow & 0x20) != 0)
				{
					rowFlagValue |= RowFlags.Hidden;
				}
				if ((rowOptionsLow & 0x40) != 0)
				{
					rowFlagValue |= RowFlags.CustomHeight;
				}
				if ((rowOptionsHigh & 0x1000) != 0)
				{
					rowFlagValue |= RowFlags.ThickTop;
				}
				if ((rowOptionsHigh & 0x2000) != 0)
				{
					rowFlagValue |= RowFlags.ThickBottom;
				}
				// A zero height is stored as the current default height, with Hidden set.
				if (rowHeight == 0)
				{
					rowHeight = columnHeights.GetDefaultValue();
					rowFlagValue |= RowFlags.Hidden;
				}
				rowFlags.SetValue(rowIndex, (int)(ushort)rowFlagValue);
				columnHeights.SetValue(rowIndex, rowHeight);
				// A row format is applied only when bit 0x80 is set. Its index is the low 12 bits
				// of the high word, looked up in the reader's cached format list, and style
				// formats are not stored as row formats.
				if ((rowOptionsLow & 0x80) == 0)
				{
					continue;
				}
				int xfIndex = rowOptionsHigh & 0xFFF;
				CellFormat rowFormat = reader.Cache.CellFormatList[xfIndex];
				if (rowFormat.IsCellStyleXf())
				{
					continue;
				}
				cellFormats.SetValue(rowIndex, rowFormat);
				continue;
			case 9:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Bof)
				{
					continue;
				}
				// A Bof whose first word is not 1536 is reported as corrupt.
				if (((BiffStreamBase)reader).ReadUInt16() != 1536)
				{
					reader.OnCorruptData();
				}
				// A Bof whose second word is 32 starts a nested substream inside the sheet. When
				// objects are read, TryAttachChart may consume it. Otherwise records are skipped
				// up to its Eof and the sheet loop resumes, and reaching another Bof first is
				// corrupt.
				if (((BiffStreamBase)reader).ReadUInt16() == 32)
				{
					if (ckb.ReadObjects && this.GetChartDrawing().TryAttachChart(reader))
					{
						continue;
					}
					BiffRecordStream.RecordType nextType;
					do
					{
						reader.ReadRecordHeader();
						nextType = reader.CurrentRecordType;
					}
					while (nextType != BiffRecordStream.RecordType.Eof && nextType != BiffRecordStream.RecordType.Bof);
					if (nextType == BiffRecordStream.RecordType.Eof)
					{
						continue;
					}
					reader.OnCorruptData();
					continue;
				}
				// Any other nested Bof is reported as corrupt and ends the sheet.
				reader.OnCorruptData();
				endOfSheet = true;
				break;
			case 10:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Eof)
				{
					continue;
				}
				// At the sheet's Eof, the shapes gathered from MsoDrawingSelection are applied
				// (null when none were found), and dirtiness is pushed up before the loop ends.
				activeSelection.SetSelectedShapes(selectedShapes);
				base.MarkDirtyToRoot();
				endOfSheet = true;
				break;
			case 12:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.CalcCount)
				{
					continue;
				}
				// CalcCount, CalcMode, RefMode, Iteration and SaveRecalc values are read, and
				// where checked, validated, even when calcSettings is null; they are stored only
				// when it is set.
				ushort calcCount = ((BiffStreamBase)reader).ReadUInt16();
				if (calcSettings == null)
				{
					continue;
				}
				calcSettings.SetMaxIterations((int)calcCount);
				continue;
			case 13:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.CalcMode)
				{
					continue;
				}
				SpreadsheetGear.Calculation calculation = (SpreadsheetGear.Calculation)(short)((BiffStreamBase)reader).ReadUInt16();
				if (!関.뽔(calculation))
				{
					reader.OnCorruptData();
				}
				if (calcSettings == null)
				{
					continue;
				}
				// Setting the calculation mode also refreshes the background flag through
				// ckb.UpdateBackgroundFlag.
				calcSettings.calculation = calculation;
				ckb.UpdateBackgroundFlag();
				continue;
			case 15:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.RefMode)
				{
					continue;
				}
				SpreadsheetGear.ReferenceStyle referenceStyle = (SpreadsheetGear.ReferenceStyle)((BiffStreamBase)reader).ReadInt16();
				if (!関.뽔(referenceStyle))
				{
					reader.OnCorruptData();
				}
				if (calcSettings == null)
				{
					continue;
				}
				calcSettings.referenceStyle = referenceStyle;
				continue;
			case 16:
				if (reader.CurrentRecordType != DeltaRecord)
				{
					continue;
				}
				if (calcSettings == null)
				{
					continue;
				}
				// Delta is gated on calcSettings but writes into ckb.MaxChange, and only when
				// TryReadDouble succeeds.
				if (!((BiffStreamBase)reader).TryReadDouble())
				{
					continue;
				}
				ckb.MaxChange = reader.DoubleValue;
				continue;
			case 17:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Iteration)
				{
					continue;
				}
				bool iterationEnabled = ((BiffStreamBase)reader).ReadBoolean();
				if (calcSettings == null)
				{
					continue;
				}
				calcSettings.iteration = iterationEnabled;
				continue;
			case 18:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Protect)
				{
					continue;
				}
				this.SetProtectContents(((BiffStreamBase)reader).ReadBoolean());
				continue;
			case 19:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Password)
				{
					continue;
				}
				ushort passwordHash = ((BiffStreamBase)reader).ReadUInt16();
				// A zero password hash is ignored; a nonzero one is passed to SetLegacyHash on
				// EnsureAutoFilter2().
				if (passwordHash != 0)
				{
					EnsureAutoFilter2().SetLegacyHash(passwordHash);
				}
				continue;
			case 20:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Header)
				{
					continue;
				}
				GetPageSetup().ReadHeaderRecord(reader);
				continue;
			case 21:
				if (reader.CurrentRecordType != FooterRecord)
				{
					continue;
				}
				GetPageSetup().ReadFooterRecord(reader);
				continue;
			case 26:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.VerticalPageBreaks)
				{
					continue;
				}
				dataValidations.ReadRecord(reader);
				continue;
			case 27:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.HorizontalPageBreaks)
				{
					continue;
				}
				horizontalBreaks.ReadRecord(reader);
				continue;
			case 28:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Note)
				{
					continue;
				}
				if (!ckb.ReadObjects)
				{
					continue;
				}
				this.GetChartDrawing().NotifyChildrenOfChart(reader);
				continue;
			case 29:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Selection)
				{
					continue;
				}
				ActiveCellState selection = activeSelection;
				ActiveCellState.PaneKind pane = (ActiveCellState.PaneKind)((BiffStreamBase)reader).ReadByte();
				int activeRow = ((BiffStreamBase)reader).ReadUInt16();
				int activeColumn = ((BiffStreamBase)reader).ReadUInt16();
				ushort activeIndex = ((BiffStreamBase)reader).ReadUInt16();
				ushort areaCount = ((BiffStreamBase)reader).ReadUInt16();
				// Pane, active cell and active index are validated. An activeIndex that is not
				// below areaCount is reported as corrupt, which includes any index when areaCount
				// is 0.
				if (!ActiveCellState.IsValidPane(pane) || !関.셳(activeRow, activeColumn) || activeIndex >= areaCount)
				{
					reader.OnCorruptData();
				}
				int areaFirstRow = ((BiffStreamBase)reader).ReadUInt16();
				int areaLastRow = ((BiffStreamBase)reader).ReadUInt16();
				int areaFirstColumn = ((BiffStreamBase)reader).ReadByte();
				int areaLastColumn = ((BiffStreamBase)reader).ReadByte();
				CellRange activeCell;
				CellRange selectedRange;
				// A single one-cell area becomes both the selection and the active cell, without
				// building an area array.
				if (areaCount == 1 && areaFirstRow == areaLastRow && areaFirstColumn == areaLastColumn)
				{
					selectedRange = (activeCell = new CellRange(this, areaFirstRow, areaFirstColumn));
				}
				else
				{
					GridRect[] areas = new GridRect[(int)areaCount];
					int areaIndex = 0;
					while (true)
					{
						// Whole-row and whole-column areas are widened to the larger grid: last
						// row 16383 or 65535 becomes 1048575 when the first row is 0, and columns
						// 0..255 become 0..16383. For example, rows 0..65535 in column 2 become
						// rows 0..1048575 in column 2.
						if (areaFirstRow == 0 && (areaLastRow == 16383 || areaLastRow == 65535))
						{
							areaLastRow = 1048575;
						}
						if (areaFirstColumn == 0 && areaLastColumn == 255)
						{
							areaLastColumn = 16383;
						}
						if (!関.뽔(areaFirstRow, areaFirstColumn, areaLastRow, areaLastColumn))
						{
							reader.OnCorruptData();
						}
						areas[areaIndex].Set(areaFirstRow, areaFirstColumn, areaLastRow, areaLastColumn);
						if (++areaIndex == areaCount)
						{
							break;
						}
						areaFirstRow = ((BiffStreamBase)reader).ReadUInt16();
						areaLastRow = ((BiffStreamBase)reader).ReadUInt16();
						areaFirstColumn = ((BiffStreamBase)reader).ReadByte();
						areaLastColumn = ((BiffStreamBase)reader).ReadByte();
					}
					selectedRange = ((areaCount == 1) ? new CellRange(this, areas[0]) : new CellRange.MultiAreaRange(this, areas));
					// An active cell that lies outside every area is moved to the top-left cell of
					// the first area.
					if (!selectedRange.Contains(activeRow, activeColumn))
					{
						activeRow = selectedRange.Areas[0].Row;
						activeColumn = selectedRange.Areas[0].Column;
					}
					activeCell = new CellRange(this, activeRow, activeColumn);
				}
				selection.GetPane(pane).Select(selectedRange, (int)activeIndex, activeCell, false);
				continue;
			case 33:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Array)
				{
					continue;
				}
				// Array records are consumed inside case 6 right after their anchor formula, so an
				// Array record that reaches the loop on its own is reported as corrupt.
				reader.OnCorruptData();
				continue;
			case 37:
				if (reader.CurrentRecordType != DefaultRowHeightRecord)
				{
					continue;
				}
				// Option bits 1, 2, 4 and 8 map to CustomHeight, Hidden, ThickTop and ThickBottom
				// on the default row flags.
				ushort rowOptions = ((BiffStreamBase)reader).ReadUInt16();
				int defaultRowHeight = ((BiffStreamBase)reader).ReadUInt16();
				RowFlags defaultRowFlags = 0;
				if ((rowOptions & 1) != 0)
				{
					defaultRowFlags = RowFlags.CustomHeight;
				}
				if ((rowOptions & 2) != 0)
				{
					defaultRowFlags |= RowFlags.Hidden;
				}
				if ((rowOptions & 4) != 0)
				{
					defaultRowFlags |= RowFlags.ThickTop;
				}
				if ((rowOptions & 8) != 0)
				{
					defaultRowFlags |= RowFlags.ThickBottom;
				}
				if (defaultRowHeight == 0)
				{
					// A default height of zero is replaced by 255 and the row flag Hidden is set, as in
					// the row records.
					defaultRowHeight = 255;
					defaultRowFlags |= RowFlags.Hidden;
				}
				rowFlags.SetDefaultValue((ushort)defaultRowFlags);
				columnHeights.SetDefaultValue(defaultRowHeight);
				continue;
			case 38:
				// Each margin record reads its double straight into the page setup field by
				// reference.
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.LeftMargin)
				{
					continue;
				}
				((BiffStreamBase)reader).ReadDouble(ref GetPageSetup().LeftMarginInches);
				continue;
			case 39:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.RightMargin)
				{
					continue;
				}
				((BiffStreamBase)reader).ReadDouble(ref GetPageSetup().RightMarginInches);
				continue;
			case 40:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.TopMargin)
				{
					continue;
				}
				((BiffStreamBase)reader).ReadDouble(ref GetPageSetup().TopMarginInches);
				continue;
			case 41:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.BottomMargin)
				{
					continue;
				}
				((BiffStreamBase)reader).ReadDouble(ref GetPageSetup().BottomMarginInches);
				continue;
			case 42:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.PrintHeaders)
				{
					continue;
				}
				GetPageSetup().PrintHeadingsValue = ((BiffStreamBase)reader).ReadBoolean();
				continue;
			case 43:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.PrintGridLines)
				{
					continue;
				}
				GetPageSetup().PrintGridlinesValue = ((BiffStreamBase)reader).ReadBoolean();
				continue;
			case 60:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Continue)
				{
					continue;
				}
				// A Continue after MsoDrawing, Obj, Txo or Eof carries more drawing data, which is
				// read into the sheet drawing when objects are enabled. After Pls it extends the
				// printer settings. After any other type it is ignored.
				if (previousType == BiffRecordStream.RecordType.MsoDrawing || previousType == BiffRecordStream.RecordType.Obj || previousType == BiffRecordStream.RecordType.Txo || previousType == BiffRecordStream.RecordType.Eof)
				{
					if (!ckb.ReadObjects)
					{
						continue;
					}
					ShapeFactory.ShapeImpl.ShapeCollection.ShapeCollectionCodec.Read(this.GetChartDrawing(), reader.GetSheetDrawing());
				}
				else if (previousType == BiffRecordStream.RecordType.Pls)
				{
					GetPageSetup().AppendPrinterSettings(reader);
				}
				continue;
			case 62:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Window2)
				{
					continue;
				}
				ActiveCellState windowState = activeSelection;
				ActiveCellState.FormatStyle viewOptions = (ActiveCellState.FormatStyle)((BiffStreamBase)reader).ReadUInt16();
				// Bits 0x0600 of the option word are cleared before the view flags are stored, and
				// two bytes after the colour index are skipped.
				windowState.ViewFlags = viewOptions & (ActiveCellState.FormatStyle)0xF9FF;
				windowState.SetScrollRowValue((int)((BiffStreamBase)reader).ReadUInt16());
				windowState.SetScrollColumnValue((int)((BiffStreamBase)reader).ReadUInt16());
				windowState.SetColorIndex((int)((BiffStreamBase)reader).ReadInt16());
				reader.Skip(2);
				windowState.ColorIndex2 = ((BiffStreamBase)reader).ReadUInt16();
				windowState.ZoomPercent = ((BiffStreamBase)reader).ReadUInt16();
				continue;
			case 65:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Pane)
				{
					continue;
				}
				// Pane reads the column split, the row split, the top row, a one-byte left column
				// plus one padding byte, and then the active pane, which must pass IsValidPane.
				activeSelection.Split.ColumnSplit = ((BiffStreamBase)reader).ReadUInt16();
				activeSelection.Split.RowSplit = ((BiffStreamBase)reader).ReadUInt16();
				activeSelection.Split.SetTopRow((int)((BiffStreamBase)reader).ReadUInt16());
				activeSelection.Split.SetLeftColumn((int)((BiffStreamBase)reader).ReadByte());
				reader.Skip(1);
				ActiveCellState.PaneKind activePane = (ActiveCellState.PaneKind)((BiffStreamBase)reader).ReadUInt16();
				if (!ActiveCellState.IsValidPane(activePane))
				{
					reader.OnCorruptData();
				}
				activeSelection.SetActivePane(activePane);
				continue;
			case 77:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Pls)
				{
					continue;
				}
				GetPageSetup().ReadPrinterSettings(reader);
				continue;
			case 85:
				if (reader.CurrentRecordType != DefaultColumnWidthRecord)
				{
					continue;
				}
				// A zero DefaultColumnWidth is ignored. Otherwise the stored default is width *
				// 256 + 365, e.g. 8 gives 2413, and hasCustomColumnWidth is set.
				int defaultWidth = ((BiffStreamBase)reader).ReadUInt16();
				if (defaultWidth == 0)
				{
					continue;
				}
				columnWidths.SetDefaultValue(defaultWidth * 256 + 365);
				hasCustomColumnWidth = true;
				continue;
			case 93:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Obj)
				{
					continue;
				}
				// An Obj record longer than 6 bytes whose first three words are 21, 18 and 15
				// calls this.뽔(true) before the object is attached.
				if (reader.RemainingLength() > 6 && reader.PeekUInt16(0) == 21 && reader.PeekUInt16(2) == 18 && reader.PeekUInt16(4) == 15)
				{
					this.뽔(true);
				}
				if (ckb.ReadObjects)
				{
					this.GetChartDrawing().AttachChartObject(reader);
				}
				continue;
			case 95:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.SaveRecalc)
				{
					continue;
				}
				bool recalc = ((BiffStreamBase)reader).ReadBoolean();
				if (calcSettings == null)
				{
					continue;
				}
				calcSettings.recalcOnChange = recalc;
				continue;
			case 98:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.SheetExt)
				{
					continue;
				}
				this.readTabColorIndex(reader);
				continue;
			case 99:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.ObjProtect)
				{
					continue;
				}
				this.SetProtectDrawingObjects(((BiffStreamBase)reader).ReadBoolean());
				continue;
			case 102:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.HfPicture)
				{
					continue;
				}
				// After matching HfPicture, the drawing is read into the chart manager from the
				// workbook drawing only when the first word is 2150 and flag bit 0x01 of the byte
				// at offset 12 is set.
				if (((BiffStreamBase)reader).ReadUInt16() != 2150)
				{
					continue;
				}
				reader.Skip(10);
				byte featureFlags = ((BiffStreamBase)reader).ReadByte();
				reader.Skip(1);
				if ((featureFlags & 1) == 0)
				{
					continue;
				}
				ShapeFactory.ShapeImpl.ShapeCollection.ShapeCollectionCodec.Read(this.GetChartManager(), reader.GetWorkbookDrawing());
				continue;
			case 103:
				if (reader.CurrentRecordType != FeatureHeaderRecord)
				{
					continue;
				}
				// Only a header whose first word is 2151, with feature type 2 and size
				// uint.MaxValue, reaches getProtection().Read; any other header is skipped.
				if (((BiffStreamBase)reader).ReadUInt16() != 2151)
				{
					continue;
				}
				reader.Skip(10);
				ushort featureType = ((BiffStreamBase)reader).ReadUInt16();
				reader.Skip(1);
				uint featureSize = ((BiffStreamBase)reader).ReadUInt32();
				if (featureType == 2 && featureSize == uint.MaxValue)
				{
					getProtection().Read(reader);
				}
				continue;
			case 125:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.ColInfo)
				{
					continue;
				}
				// ColInfo gives the first and last column, the width at offset 4, the format index
				// at 6 (selected into reader.Settings) and the options at 8.
				reader.EnsureAvailable(10);
				int firstColumn = reader.PeekUInt16(0);
				int lastColumn = reader.PeekUInt16(2);
				int columnWidth = reader.PeekUInt16(4);
				reader.SelectStyle(6);
				int columnOptions = reader.PeekUInt16(8);
				// Columns passed over since the previous ColInfo get the default format. For
				// example, if the last record ended at column 3 (nextColumn 4) and this one starts
				// at 7, columns 4 to 6 are reset.
				if (firstColumn > nextColumn)
				{
					columnStyles.SetFormat(nextColumn, firstColumn - 1, columnStyles.GetDefaultFormat());
				}
				// A last column of 256 also makes this record's format the default column style
				// and extends the range to 16383. A last column of 255 is extended the same way,
				// but only after validation.
				if (lastColumn == 256)
				{
					columnStyles.SetDefault(reader.Settings);
					lastColumn = 16383;
				}
				if (!関.숨(firstColumn, lastColumn))
				{
					reader.OnCorruptData();
				}
				// Bits 8 to 10 of the options seed the flags and mark columns changed when
				// nonzero. Bits 0x01, 0x02, 0x04, 0x08 and 0x1000 add Hidden, CustomWidth,
				// BestFit, Phonetic and Collapsed.
				ColumnFlags columnFlagValue = (ColumnFlags)(ushort)((columnOptions >> 8) & 7);
				if ((ushort)columnFlagValue != 0)
				{
					dirtyState.MarkColumnsChanged(true);
				}
				if ((columnOptions & 1) != 0)
				{
					columnFlagValue |= ColumnFlags.Hidden;
				}
				if ((columnOptions & 2) != 0)
				{
					columnFlagValue |= ColumnFlags.CustomWidth;
				}
				if ((columnOptions & 4) != 0)
				{
					columnFlagValue |= ColumnFlags.BestFit;
				}
				if ((columnOptions & 8) != 0)
				{
					columnFlagValue |= ColumnFlags.Phonetic;
				}
				if ((columnOptions & 0x1000) != 0)
				{
					columnFlagValue |= ColumnFlags.Collapsed;
				}
				if (lastColumn == 255)
				{
					lastColumn = 16383;
				}
				columnStyles.SetFormat(firstColumn, lastColumn, reader.Settings);
				// A stored width of zero marks the columns with flag Hidden and keeps their current
				// width.
				if (columnWidth != 0)
				{
					columnWidths.FillRange(firstColumn, lastColumn, columnWidth);
				}
				else
				{
					columnFlagValue |= ColumnFlags.Hidden;
				}
				columnFlags.FillRange(firstColumn, lastColumn, (int)(ushort)columnFlagValue);
				// nextColumn lets the next ColInfo fill any gap before its first column.
				nextColumn = lastColumn + 1;
				continue;
			case 126:
				if (reader.CurrentRecordType == BiffRecordStream.RecordType.Rk)
				{
					reader.EnsureAvailable(10);
					reader.AddFormattingRun(0);
					// When ReadRk returns 0, the number left in reader.DoubleValue is stored; any
					// other result stores a ValueError.Num error.
					if ((int)reader.ReadRk(6) == 0)
					{
						base.SetNumber(reader.Mark, reader.Limit, reader.DoubleValue, false);
						continue;
					}
					base.SetError(reader.Mark, reader.Limit, SpreadsheetGear.ValueError.Num);
					continue;
				}
				// Key 126 is shared with AutoFilter12, which applies only after AutoFilterInfo has
				// created autoFilter.
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.AutoFilter12)
				{
					continue;
				}
				if (autoFilter == null)
				{
					continue;
				}
				autoFilter.ReadAutoFilter12(reader);
				continue;
			case 128:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Guts)
				{
					continue;
				}
				dirtyState.ReadRecord(reader);
				continue;
			case 129:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.WsBool)
				{
					continue;
				}
				// WsBool bits: 0x01 sets autoCalc; 0x20, 0x40 and 0x80 set Expanded, SummaryBelow
				// and ApplyStyles in dirtyState; 0x100 sets fit-to-pages; 0x4000 sets
				// right-to-left and 0x8000 show formulas. The view is PageBreakPreview only when
				// 0x400 is set and 0x200 is clear.
				ushort sheetOptions = ((BiffStreamBase)reader).ReadUInt16();
				autoCalc = (sheetOptions & 1) != 0;
				isRightToLeft = (sheetOptions & 0x4000) != 0;
				showFormulas = (sheetOptions & 0x8000) != 0;
				dirtyState.Expanded = (sheetOptions & 0x20) != 0;
				dirtyState.SummaryBelow = (sheetOptions & 0x40) != 0;
				dirtyState.ApplyStyles = (sheetOptions & 0x80) != 0;
				GetPageSetup().FitToPagesEnabled = (sheetOptions & 0x100) != 0;
				activeSelection.ViewMode = (sheetOptions & 0x600) == 1024 ? SpreadsheetGear.WindowView.PageBreakPreview : SpreadsheetGear.WindowView.Normal;
				continue;
			case 130:
				if (reader.CurrentRecordType != GridSetRecord)
				{
					continue;
				}
				GetPageSetup().GridlinesSet = ((BiffStreamBase)reader).ReadBoolean();
				continue;
			case 131:
				if (reader.CurrentRecordType != HorizontalCenterRecord)
				{
					continue;
				}
				GetPageSetup().CenterHorizontal = ((BiffStreamBase)reader).ReadBoolean();
				continue;
			case 132:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.VCenter)
				{
					continue;
				}
				GetPageSetup().CenterVertical = ((BiffStreamBase)reader).ReadBoolean();
				continue;
			case 153:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.StandardWidth)
				{
					continue;
				}
				ushort standardWidth = ((BiffStreamBase)reader).ReadUInt16();
				// A nonzero StandardWidth is stored unscaled as the default width. A zero value
				// instead ORs 8 into the default column flags.
				if (standardWidth != 0)
				{
					columnWidths.SetDefaultValue(standardWidth);
					hasCustomColumnWidth = true;
				}
				else
				{
					ref BlockSet flagsRef = ref columnFlags;
					flagsRef.SetDefaultValue(flagsRef.GetDefaultValue() | 8);
				}
				continue;
			case 155:
				if (reader.CurrentRecordType != FilterModeRecord)
				{
					continue;
				}
				autoFilterApplied = true;
				continue;
			case 157:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.AutoFilterInfo)
				{
					continue;
				}
				int filterColumnCount = ((BiffStreamBase)reader).ReadUInt16();
				GridRect filterArea;
				FormulaCore.DefinedName filterName;
				// The filter is kept only if the sheet has a filter database name whose area spans
				// exactly the given column count. Otherwise the applied flag is cleared, the
				// name's formula is cleared if a name was found, and later AutoFilter records find
				// no autoFilter.
				if (this.TryGetFilterDatabase(out filterName, out filterArea) && filterArea.ColumnCount == filterColumnCount)
				{
					autoFilter = new AutoFilterImpl(this, filterArea);
					continue;
				}
				autoFilterApplied = false;
				if (filterName != null)
				{
					filterName.ClearFormula();
				}
				continue;
			case 158:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.AutoFilter)
				{
					continue;
				}
				if (autoFilter != null)
				{
					autoFilter.ReadAutoFilterRecord(reader);
				}
				continue;
			case 160:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Scl)
				{
					continue;
				}
				int zoomNumerator = ((BiffStreamBase)reader).ReadUInt16();
				int zoomDenominator = ((BiffStreamBase)reader).ReadUInt16();
				// The zoom is numerator * 100 / denominator in integer arithmetic, e.g. 3/4 gives
				// 75; a zero denominator is reported as corrupt.
				if (zoomDenominator == 0)
				{
					reader.OnCorruptData();
				}
				activeSelection.ZoomPercent = (ushort)(zoomNumerator * 100 / zoomDenominator);
				continue;
			case 161:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Setup)
				{
					continue;
				}
				GetPageSetup().ReadSetupRecord(reader);
				continue;
			case 170:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.UserSViewBegin)
				{
					continue;
				}
				// Every record from UserSViewBegin up to its UserSViewEnd is skipped unread.
				do
				{
					reader.ReadRecordHeader();
				}
				while (reader.CurrentRecordType != BiffRecordStream.RecordType.UserSViewEnd);
				continue;
			case 176:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.CondFmt)
				{
					continue;
				}
				borderResolver.AddRule(reader);
				continue;
			case 178:
				if (reader.CurrentRecordType != DataValidationHeaderRecord)
				{
					continue;
				}
				comments.ReadHeaderRecord(reader);
				continue;
			case 182:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Txo)
				{
					continue;
				}
				if (!ckb.ReadObjects)
				{
					continue;
				}
				this.GetChartDrawing().AttachChartText(reader);
				continue;
			case 184:
				if (reader.CurrentRecordType != HyperlinkRecord)
				{
					continue;
				}
				// No build holds the HLINK record reader (cellRules.삾(reader): parse the record into
				// a new hyperlink, false when not accepted); the .xls loader skips hyperlinks for now,
				// so no tooltip record is attached either.
				hyperlinksLoaded = false;
				continue;
			case 186:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.CodeName)
				{
					continue;
				}
				if (!ckb.ReadVBA)
				{
					continue;
				}
				reader.ReadString(ref codeName);
				continue;
			case 189:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.MulRk)
				{
					continue;
				}
				// Nothing has been consumed yet, so RemainingLength is the whole body: 4 leading
				// bytes, 6 bytes per cell and a trailing 2-byte last column that the integer
				// division drops. For example, 24 bytes starting at column 1 give 1 + 20 / 6 - 1 =
				// last column 3.
				reader.EnsureAvailable(4);
				int rkRow = reader.PeekUInt16(0);
				int rkColumn = reader.PeekUInt16(2);
				int rkLastColumn = rkColumn + (reader.RemainingLength() - 4) / 6 - 1;
				if (!関.삾(rkRow) || !関.숨(rkColumn, rkLastColumn))
				{
					reader.OnCorruptData();
				}
				int rkOffset = 4;
				while (rkColumn <= rkLastColumn)
				{
					// Each 6-byte entry holds a format index at its start and the RK value 2 bytes
					// in. The format is applied only when it differs from the cell's current one.
					reader.SelectStyle(rkOffset);
					this.SetCellFormatIfDifferent(rkRow, rkColumn, reader.Settings);
					if ((int)reader.ReadRk(rkOffset + 2) == 0)
					{
						base.SetNumber(rkRow, rkColumn, reader.DoubleValue, false);
					}
					else
					{
						base.SetError(rkRow, rkColumn, SpreadsheetGear.ValueError.Num);
					}
					rkColumn++;
					rkOffset += 6;
				}
				continue;
			case 190:
				if (reader.CurrentRecordType == BiffRecordStream.RecordType.MulBlank)
				{
					reader.EnsureAvailable(4);
					int blankRow = reader.PeekUInt16(0);
					int blankColumn = reader.PeekByte(2);
					// MulBlank entries are 2 bytes each, followed by a 2-byte last column. For
					// example, 12 bytes starting at column 5 give 5 + (8 >> 1) - 2 = last column
					// 7, which is three cells.
					int blankLastColumn = blankColumn + ((reader.RemainingLength() - 4) >> 1) - 2;
					if (!関.삾(blankRow) || !関.숨(blankColumn, blankLastColumn))
					{
						reader.OnCorruptData();
					}
					int blankOffset = 4;
					while (blankColumn <= blankLastColumn)
					{
						reader.SelectStyle(blankOffset);
						this.SetCellFormatIfDifferent(blankRow, blankColumn, reader.Settings);
						blankColumn++;
						blankOffset += 2;
					}
					continue;
				}
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.Dv)
				{
					continue;
				}
				comments.ReadEntryRecord(reader);
				continue;
			case 214:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.RString)
				{
					continue;
				}
				// RString text is added to the shared string list together with the formatting
				// runs read after it, and the cell receives the returned index.
				reader.EnsureAvailable(8);
				reader.AddFormattingRun(0);
				reader.Skip(6);
				reader.ReadString(ref reader.TextBuilder);
				EscapedNameBuffer nameBuffer = new EscapedNameBuffer(ref reader.TextBuilder);
				int runCount = ((BiffStreamBase)reader).ReadUInt16();
				EscapedNameBuffer.NameEntry[] nameEntries = reader.ReadRuns(ref runCount, nameBuffer.CharCount());
				int stringIndex = ckd.GetExternalLinksInternal().Add(ref nameBuffer, nameEntries);
				base.SetSharedText(reader.Mark, reader.Limit, stringIndex);
				continue;
			case 221:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.ScenProtect)
				{
					continue;
				}
				this.SetProtectScenarios(((BiffStreamBase)reader).ReadBoolean());
				continue;
			case 229:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.MergeCells)
				{
					continue;
				}
				// Merged areas are appended after those already stored, which may come from
				// earlier MergeCells records, and space is reserved for this record's count first.
				int mergeIndex = cellStore.GetCount();
				int mergeEnd = mergeIndex + ((BiffStreamBase)reader).ReadUInt16();
				cellStore.Reserve(mergeEnd);
				GridRect mergeArea = default(GridRect);
				for (; mergeIndex < mergeEnd; mergeIndex++)
				{
					mergeArea.MinRow = (int)((BiffStreamBase)reader).ReadUInt16();
					mergeArea.MaxRow = (int)((BiffStreamBase)reader).ReadUInt16();
					mergeArea.MinColumn = (int)((BiffStreamBase)reader).ReadUInt16();
					mergeArea.MaxColumn = (int)((BiffStreamBase)reader).ReadUInt16();
					// Full-height and full-width areas from the smaller grid are widened: rows
					// 0..65535 become 0..1048575, and columns 0..255 become 0..16383.
					if (mergeArea.MinRow == 0 && mergeArea.MaxRow == 65535)
					{
						mergeArea.MaxRow = 1048575;
					}
					if (mergeArea.MinColumn == 0 && mergeArea.MaxColumn == 255)
					{
						mergeArea.MaxColumn = 16383;
					}
					if (!mergeArea.IsValid())
					{
						reader.OnCorruptData();
					}
					// Any area that sorts before the area stored just before it, even across
					// records, sets areasOutOfOrder. The store is then sorted and deduplicated
					// once after the loop.
					if (mergeIndex != 0 && previousArea.CompareTo(ref mergeArea) > 0)
					{
						areasOutOfOrder = true;
					}
					cellStore.Append(mergeArea);
					previousArea = mergeArea;
				}
				continue;
			case 236:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.MsoDrawing)
				{
					continue;
				}
				if (!ckb.ReadObjects)
				{
					continue;
				}
				ShapeFactory.ShapeImpl.ShapeCollection.ShapeCollectionCodec.Read(this.GetChartDrawing(), reader.GetSheetDrawing());
				continue;
			case 237:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.MsoDrawingSelection)
				{
					continue;
				}
				if (!ckb.ReadObjects)
				{
					continue;
				}
				// The reader skips 8 bytes, reads the shape count, skips 8 more, then reads one
				// 32-bit id per shape; ids with no matching shape are dropped.
				reader.Skip(8);
				int shapeCount = ((BiffStreamBase)reader).ReadInt32();
				reader.Skip(8);
				ShapeFactory.ShapeImpl.ShapeCollection shapes = this.GetChartDrawing();
				for (int shapeIndex = 0; shapeIndex < shapeCount; shapeIndex++)
				{
					int shapeId = ((BiffStreamBase)reader).ReadInt32();
					ShapeFactory.ShapeImpl shape = shapes.FindById(shapeId);
					if (shape != null)
					{
						if (selectedShapes == null)
						{
							selectedShapes = new List<ShapeFactory.ShapeImpl>();
						}
						selectedShapes.Add(shape);
					}
				}
				continue;
			case 253:
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.LabelSst)
				{
					continue;
				}
				reader.EnsureAvailable(10);
				reader.AddFormattingRun(0);
				// The 32-bit value at offset 6 is mapped through reader.GetOffset. The text is set
				// in the column block for reader.Limit, which EnsureColumns creates if needed.
				uint rkValue = reader.PeekUInt32(6);
				base.EnsureColumns(reader.Limit)[reader.Limit].SetText(reader.Mark, reader.GetOffset((int)rkValue), true);
				continue;
			default:
				continue;
			}
		}
		if (areasOutOfOrder)
		{
			cellStore.SortAndRemoveDuplicates();
		}
		this.UpdateAutoFilterApplied();
		// The settings object is handed back to ckb after the loop, even when it was already set
		// at the start.
		if (calcSettings != null)
		{
			ckb.SetCalcSettings(calcSettings);
		}
		// Printer settings of exactly 8224 bytes are discarded.
		if (pageSetupData != null && pageSetupData.PrinterSettings != null && pageSetupData.PrinterSettings.Length == 8224)
		{
			pageSetupData.PrinterSettings = null;
		}
		// When there is neither a column split nor a row split, bit 0x0008 is cleared from the
		// view flags.
		if ((activeSelection.Split.ColumnSplit | activeSelection.Split.RowSplit) == 0)
		{
			activeSelection.ViewFlags &= (ActiveCellState.FormatStyle)0xFFF7;
		}
		// Each column-width run whose width differs from the default is passed to
		// columnFlags.UpdateRange with mask 0xFFDF and value 32.
		for (int index = 0; index < columnWidths.GetRunCount(); index++)
		{
			BlockSet.FormatBlockEntry widthEntry = columnWidths.GetRuns()[index];
			if (widthEntry.GetValue() != columnWidths.GetDefaultValue())
			{
				columnFlags.UpdateRange(widthEntry.GetStart(), widthEntry.GetEnd(), 0xFFDF, 32);
			}
		}
		// The sheet ends the load marked clean; at Eof, MarkDirtyToRoot has already been called.
		IsDirty = false;
	}
}
