/*
 * Serializes one sheet as a sequence of BIFF records. Chart sheets hand off to the chart's own
 * writer. Every other sheet writes records in a fixed order: calculation and page-setup header,
 * protection, column and dimension records, one scan over every row for row and cell records, then
 * drawings, window, panes, selections and trailing records from the sheet's helpers. A per-column
 * CellPosition array carries seek hints and shared-formula anchors from row to row, so each column
 * is searched forward incrementally. RuleComparer.Save adds the conditional-format records, one
 * item at a time.
 */
using System;

using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet : CellTable, IWorksheet, ISheet, IPrintable, IFactoryChild, IValues, IWorksheetWindowInfos, ITabColorOwner, ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	#region Save

	/// <summary>
	/// Most records are opened with BeginRecord and closed with EndRecord. A FORMULA record that
	/// needs a follow-on record (ShrFmla, Array, Table or String) is closed early, and the
	/// follow-on record is then closed by the shared EndRecord after the cell switch.
	/// </summary>
	internal void Save(BiffRecordStream writer)
	{
		// This runs before the chart-sheet check, so it applies to chart sheets and worksheets
		// alike.
		refreshChartShapes();

		// The array holds at most 256 entries, so value cells are written only for the first 256
		// columns. Wider columns fall through to the blank/format path. A LastSharedRow of -1
		// means no shared formula is active, because the "LastSharedRow >= row" test can't pass
		// for any row from 0 up.
		var positions = new CellPosition[Math.Min(ckf.Length, 256)];
		for (int i1 = 0; i1 < positions.Length; i1++)
			positions[i1].LastSharedRow = -1;

		// Chart sheets write only the chart's records and return. The positions array is unused
		// for them.
		if (this.Type == SheetType.Chart)
		{
			this.GetChart().WriteBiff(writer, false);
			return;
		}

		// The six calculation records below all take their values from this one settings object.
		var calcSettings = ckb.GetCalcSettings();
		var view = activeSelection;
		var pageSetup = GetPageSetup();
		var encoder = ckb.calcEngine;

		#region Header

		writer.BeginRecord(BiffRecordStream.RecordType.CalcMode);
		writer.WriteUInt16((short)calcSettings.calculation);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.CalcCount);
		writer.WriteUInt16(calcSettings.GetMaxIterations());
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.RefMode);
		writer.WriteUInt16((short)calcSettings.referenceStyle);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.Iteration);
		writer.WriteBoolean(calcSettings.iteration);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.Delta);
		writer.WriteDouble(calcSettings.maxChange);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.SaveRecalc);
		writer.WriteBoolean(calcSettings.recalcOnChange);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.PrintHeaders);
		writer.WriteBoolean(pageSetup.PrintHeadingsValue);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.PrintGridLines);
		writer.WriteBoolean(pageSetup.PrintGridlinesValue);
		writer.EndRecord();

		// Write GridSet => GRIDSET 130 (0x0082)
		writer.BeginRecord(BiffRecordStream.RecordType.GridSet);
		writer.WriteBoolean(pageSetup.GridlinesSet);
		writer.EndRecord();

		// The GUTS record body comes entirely from dirtyState.WriteRecord.
		writer.BeginRecord(BiffRecordStream.RecordType.Guts);
		dirtyState.WriteRecord(writer);
		writer.EndRecord();

		// The flag bits map as CustomHeight=1, Hidden=2, ThickTop=4, ThickBottom=8. A hidden row
		// with a custom height gives 3. The second field is the default of columnHeights, which
		// the row loop indexes by row.
		writer.BeginRecord(BiffRecordStream.RecordType.DefaultRowHeight);
		int bits = 0;
		var flags = (RowFlags)(ushort)rowFlags.GetDefaultValue();
		if ((flags & RowFlags.CustomHeight) != 0)
			bits = 1;
		if ((flags & RowFlags.Hidden) != 0)
			bits |= 2;
		if ((flags & RowFlags.ThickTop) != 0)
			bits |= 4;
		if ((flags & RowFlags.ThickBottom) != 0)
			bits |= 8;
		writer.WriteUInt16(bits);
		writer.WriteUInt16(columnHeights.GetDefaultValue());
		writer.EndRecord();

		// Bit values: right-to-left 16384, show formulas 32768, auto-calc 1, expanded 32, summary
		// below 64, apply styles 128, fit to pages 256, display outline 1024. A right-to-left
		// sheet with fit-to-pages gives 16640.
		writer.BeginRecord(BiffRecordStream.RecordType.WsBool);
		bits = isRightToLeft ? 16384 : 0;
		if (showFormulas)
			bits |= 32768;
		if (autoCalc)
			bits |= 1;
		if (dirtyState.Expanded)
			bits |= 32;
		if (dirtyState.SummaryBelow)
			bits |= 64;
		if (dirtyState.ApplyStyles)
			bits |= 128;
		if (pageSetup.FitToPagesEnabled)
			bits |= 256;
		if (view.GetDisplayOutline())
			bits |= 1024;
		writer.WriteUInt16(bits);
		writer.EndRecord();

		// Horizontal page breaks and data validations write their own complete records.
		horizontalBreaks.WriteRecord(writer);
		dataValidations.WriteRecord(writer);

		// TextBuilder is shared scratch state that WriteHeader fills. When it comes back empty,
		// the HEADER record is still written, with no body.
		pageSetup.WriteHeader(ref writer.TextBuilder);
		writer.BeginRecord(BiffRecordStream.RecordType.Header);
		if (writer.TextBuilder.GetLength() != 0)
			writer.WriteString(ref writer.TextBuilder);
		writer.EndRecord();

		// WriteFooter refills the same builder, so the header text must already be written by this
		// point.
		pageSetup.WriteFooter(ref writer.TextBuilder);
		// Write Footer => FOOTER 21 (0x0015)
		writer.BeginRecord(BiffRecordStream.RecordType.Footer);
		if (writer.TextBuilder.GetLength() != 0)
			writer.WriteString(ref writer.TextBuilder);
		writer.EndRecord();

		// Write HCenter => HCENTER 131 (0x0083)
		writer.BeginRecord(BiffRecordStream.RecordType.HCenter);
		writer.WriteBoolean(pageSetup.CenterHorizontal);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.VCenter);
		writer.WriteBoolean(pageSetup.CenterVertical);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.LeftMargin);
		writer.WriteDouble(pageSetup.LeftMarginInches);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.RightMargin);
		writer.WriteDouble(pageSetup.RightMarginInches);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.TopMargin);
		writer.WriteDouble(pageSetup.TopMarginInches);
		writer.EndRecord();

		writer.BeginRecord(BiffRecordStream.RecordType.BottomMargin);
		writer.WriteDouble(pageSetup.BottomMarginInches);
		writer.EndRecord();

		// A Pls record appears only when printer settings are present.
		if (pageSetup.PrinterSettings != null)
		{
			writer.BeginRecord(BiffRecordStream.RecordType.Pls);
			writer.Write(pageSetup.PrinterSettings);
			writer.EndRecord();
		}

		// The Setup fields must stay in this order. Enum and unsigned values are narrowed to
		// 16-bit words, and the header and footer margins are doubles.
		writer.BeginRecord(BiffRecordStream.RecordType.Setup);
		writer.WriteUInt16((ushort)pageSetup.PaperSizeValue);
		writer.WriteUInt16(pageSetup.ZoomValue);
		writer.WriteUInt16(pageSetup.FirstPage);
		writer.WriteUInt16((int)pageSetup.WidePages);
		writer.WriteUInt16((int)pageSetup.TallPages);
		writer.WriteUInt16((int)pageSetup.PrintFlags);
		writer.WriteUInt16((int)pageSetup.PrintQualityValue);
		writer.WriteUInt16((int)pageSetup.PrintQualityVerticalValue);
		writer.WriteDouble(pageSetup.HeaderMarginInches);
		writer.WriteDouble(pageSetup.FooterMarginInches);
		writer.WriteUInt16((int)pageSetup.OptionsMask);
		writer.EndRecord();

		#endregion // Header

		#region Protection

		// Each protection record is written only when its flag is set, and always with the value
		// true. If the record is missing, that kind of protection is off.
		if (this.GetProtectContents())
		{
			writer.BeginRecord(BiffRecordStream.RecordType.Protect);
			writer.WriteBoolean(true);
			writer.EndRecord();
		}

		if (this.GetProtectScenarios())
		{
			writer.BeginRecord(BiffRecordStream.RecordType.ScenProtect);
			writer.WriteBoolean(true);
			writer.EndRecord();
		}

		if (this.AreObjectsProtected())
		{
			writer.BeginRecord(BiffRecordStream.RecordType.ObjProtect);
			writer.WriteBoolean(true);
			writer.EndRecord();
		}

		// A Password record needs both a protected autoFilter2 and a nonzero legacy hash. A zero
		// hash writes nothing.
		if (autoFilter2 != null && autoFilter2.IsProtected())
		{
			ushort protectionPassword = autoFilter2.GetLegacyHash();
			if (protectionPassword != 0)
			{
				writer.BeginRecord(BiffRecordStream.RecordType.Password);
				writer.WriteUInt16(protectionPassword);
				writer.EndRecord();
			}
		}

		#endregion // Protection

		// The default column width written here is always the constant 8.
		writer.BeginRecord(BiffRecordStream.RecordType.DefColWidth);
		writer.WriteUInt16(8);
		writer.EndRecord();

		this.writeColumns(null, writer);

		if (autoFilter != null)
			autoFilter.WriteBiff(writer);

		// Write Dimensions => DIMENSIONS 512 (0x0200)
		writer.BeginRecord(BiffRecordStream.RecordType.Dimensions);
		// An invalid dimension is written as an empty default GridRect. When that replacement
		// happens, writer.IsDirty2 is set. The end row and end column are written one past the
		// last index: rows 0..9 and columns 0..3 become 0, 10, 0, 4.
		var bounds = dimension;
		if (!bounds.IsValid())
			bounds = default(GridRect);
		if (!bounds.IsSameAs(ref dimension))
			writer.IsDirty2 = true;
		// dataRange, not dimension, decides which row the cell scan starts narrowing at.
		var cellBounds = dataRange;
		if (!cellBounds.IsValid())
			cellBounds = default(GridRect);

		writer.WriteInt32(bounds.MinRow);
		writer.WriteInt32(bounds.MaxRow + 1);
		writer.WriteInt16(bounds.MinColumn);
		writer.WriteInt16(bounds.MaxColumn + 1);
		writer.WriteInt16(0);
		writer.EndRecord();

		#region Rows and cells

		// rk holds the encoding of the current number. nextRk holds the look-ahead encoding of the
		// cell to its right, which MULRK runs need.
		var rk = default(BiffStreamBase.RkNumber);
		var nextRk = default(BiffStreamBase.RkNumber);
		// Masking with 0xFEFF clears bit 0x0100 here and in the per-row flags, so that bit never
		// makes a row look non-default.
		var defaultFlags = (RowFlags)(ushort)(rowFlags.GetDefaultValue() & 0xFEFF);
		int firstColumn = bounds.MinColumn;
		int lastColumn = bounds.MaxColumn;
		var cursor = default(CellColumn.CellCursor);
		var navigator = CellColumn.Navigator.GetEmpty();
		// nextRowBlock and nextBlankBlock are the rows at which the value-column range and the
		// styled-column set are next recomputed. The starting range of 1..0 is empty, so rows
		// before the first block have no value cells.
		int nextRowBlock = cellBounds.MinRow;
		int nextBlankBlock = nextRowBlock;
		int firstCellColumn = 1;
		int lastCellColumn = 0;
		// This bit set covers columns 0..16383. ComputeStyledColumns fills it, and GetFormatAcross
		// reads it.
		var blankColumns = default(RangeBitSet);
		blankColumns.Reset(false, 16383);

		// The loop covers all 65536 rows. The else branch at the bottom jumps over runs of plain
		// rows by moving row forward.
		for (int row = 0; row < 65536; row++)
		{
			if (row >= nextRowBlock)
				this.NarrowColumnRange(ref firstColumn, ref lastColumn, ref nextRowBlock, ref firstCellColumn, ref lastCellColumn, row);
			if (row >= nextBlankBlock)
				this.ComputeStyledColumns(firstColumn, lastColumn, ref nextBlankBlock, ref blankColumns, row);

			int col = firstCellColumn;
			int lastCol = lastCellColumn;
			int height = columnHeights.GetValueAt(row);
			flags = (RowFlags)(ushort)(rowFlags.GetValueAt(row) & 0xFEFF);
			CellFormat rowFormat = cellFormats.GetFormat(row);
			if (rowFormat != null)
			{
				// A row format is dropped when its index exceeds 4095, because bits 4096 and 8192
				// of the same word hold the thick-border flags. It is also dropped when the row
				// has no value cells, its format is the column default, and the column styles have
				// no runs.
				if (((SharedItem<CellFormat, CellFormat.CellFormatCollection>)rowFormat).GetIndex() > 4095 || (col > lastCol && ReferenceEquals(rowFormat, columnStyles.GetDefaultFormat()) && columnStyles.HasNoRuns()))
					rowFormat = null;
			}

			// A ROW record is written only if the row has value cells, a custom height that
			// differs from the default, non-default flags, or its own format. Any other row writes
			// nothing.
			if (col <= lastCol || ((flags & RowFlags.CustomHeight) != 0 && height != columnHeights.GetDefaultValue()) || flags != defaultFlags || rowFormat != null)
			{
				writer.BeginRecord(BiffRecordStream.RecordType.Row);
				writer.WriteUInt16(row);
				// The end column is exclusive: cells in columns 2..5 give 2 and 6. A row with no
				// cells gives 0 and 0.
				if (col <= lastCol)
				{
					writer.WriteUInt16(col);
					writer.WriteUInt16(lastCol + 1);
				}
				else
				{
					writer.WriteUInt16(0);
					writer.WriteUInt16(0);
				}
				writer.WriteUInt16(height);
				writer.WriteInt32(0);
				// The low three flag bits are copied and 256 is always set. Then collapsed adds
				// 16, hidden 32, custom height 64 and row format 128.
				bits = (ushort)flags & 7 | 256;
				if ((flags & RowFlags.Collapsed) != 0)
					bits |= 16;
				if ((flags & RowFlags.Hidden) != 0)
					bits |= 32;
				if ((flags & RowFlags.CustomHeight) != 0)
					bits |= 64;
				if (rowFormat != null)
					bits |= 128;
				writer.WriteUInt16(bits);
				// The second word holds the row format's index, or 15 when the row has no format,
				// plus the ThickTop (4096) and ThickBottom (8192) bits.
				bits = rowFormat != null ? ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)rowFormat).GetIndex() : 15;
				if ((flags & RowFlags.ThickTop) != 0)
					bits |= 4096;
				if ((flags & RowFlags.ThickBottom) != 0)
					bits |= 8192;
				writer.WriteUInt16(bits);
				writer.EndRecord();

				// format carries across loop iterations. The MULRK branch overwrites it as it
				// moves right.
				CellFormat format = null;
				for (; col <= lastCol; col++)
				{
					int runEnd;
					if (col < positions.Length)
					{
						var columnData = ckf[col];
						// Rows only increase, so the per-column SegmentHint lets each seek
						// continue forward from the previous row rather than search from the
						// start.
						cursor.SeekFrom(columnData, ref positions[col].SegmentHint, row);
						if (cursor.Kind != CellColumn.CellKind.Empty)
						{
							format = this.GetFormat(row, col);
							var value = writer.RecordBuffer;
							// This puts the cell's value into writer.RecordBuffer. Non-formula
							// cells read it back below as value.
							columnData.Segments.Storage[cursor.SegmentIndex].WriteValue(columnData, row, (FormulaCore.CalcValue)value, false);
							if (cursor.Kind == CellColumn.CellKind.Formula)
							{
								navigator.MoveTo(columnData, ref cursor);
								writer.BeginRecord(BiffRecordStream.RecordType.Formula);
								writer.WriteUInt16(row);
								writer.WriteUInt16(col);
								writer.WriteFormatIndex(format);
								bool writeString = false;
								// This writes the 8-byte cached result. A number is a double and
								// no result is zeros. Text writes a 0xFFFF marker and sets
								// writeString. Empty text uses type byte 3, a logical value type
								// 1, and anything else an error with type 2.
								switch (navigator.GetKind())
								{
									case CellAlignmentKind.Number:
										writer.WriteDouble(navigator.GetNumber());
										break;
									case CellAlignmentKind.None:
										writer.WriteZeros(8);
										break;
									case CellAlignmentKind.Text:
										writer.WriteZeros(6);
										writer.WriteUInt16(65535);
										writeString = true;
										break;
									case CellAlignmentKind.EmptyText:
										writer.WriteByte(3);
										writer.WriteZeros(5);
										writer.WriteUInt16(65535);
										break;
									case CellAlignmentKind.Logical:
										writer.WriteUInt16(1);
										writer.WriteByte(navigator.ᵰ() ? 1 : 0);
										writer.WriteZeros(3);
										writer.WriteUInt16(65535);
										break;
									default:
										writer.WriteUInt16(2);
										writer.WriteByte((int)ToErrorCode(navigator.ḥ()));
										writer.WriteZeros(3);
										writer.WriteUInt16(65535);
										break;
								}

								// Option bits: 1 when the formula is volatile or its chain has bit
								// zero, 2 from navigator.쟐(), and 8 when the cell points to a
								// shared formula.
								bits = 0;
								var formula = navigator.GetFormula();
								if (formula.IsVolatile() | navigator.GetChain().HasBitZero())
									bits = 1;
								if (navigator.쟐())
									bits |= 2;
								var arrayFlags = formula.GetArrayFormulaFlags();
								if (arrayFlags == 0)
								{
									int sharedLastRow, sharedLastColumn;
									// A cell inside a shared range found at an earlier row gets
									// only a 5-byte expression: token 1 plus the anchor row and
									// column stored in positions.
									if (positions[col].LastSharedRow >= row)
									{
										// Reference to the shared formula that covers this cell
										writer.WriteUInt16(bits | 8);
										writer.WriteZeros(4);
										writer.WriteUInt16(5);
										writer.WriteByte(1);
										writer.WriteUInt16(positions[col].AnchorRow);
										writer.WriteUInt16(positions[col].AnchorColumn);
									}
									else if (this.TryFindSharedFormulaRange(navigator, row, col, 65535, out sharedLastRow, out sharedLastColumn, positions, row, 6, 255))
									{
										if (sharedLastColumn > 255)
											sharedLastColumn = 255;
										writer.WriteUInt16(bits | 8);
										writer.WriteZeros(4);
										writer.WriteUInt16(5);
										writer.WriteByte(1);
										writer.WriteUInt16(row);
										writer.WriteUInt16(col);
										writer.EndRecord();

										writer.BeginRecord(BiffRecordStream.RecordType.ShrFmla);
										writer.WriteUInt16(row);
										writer.WriteUInt16(sharedLastRow);
										writer.WriteByte(col);
										writer.WriteByte(sharedLastColumn);
										writer.WriteZeros(1);
										// The count is the area of the range. Rows 4..9 and
										// columns 2..3 give 6 × 2 = 12.
										int cellCount = (sharedLastRow - row + 1) * (sharedLastColumn - col + 1);
										writer.WriteByte(cellCount);
										// Compile receives true only for shared bodies. Plain,
										// array and table formulas pass false.
										encoder.Compile(navigator, true, out var sharedTokens, out var sharedExtra);
										writer.WriteUInt16(sharedTokens.GetLength());
										writer.Write(sharedTokens.GetBuffer(), 0, sharedTokens.GetLength());
										if (sharedExtra.GetLength() != 0)
											writer.Write(sharedExtra.GetBuffer(), 0, sharedExtra.GetLength());
									}
									else
									{
										// A formula that is neither shared nor array is written
										// with its own tokens, followed by any extra bytes from
										// Compile.
										writer.WriteUInt16(bits);
										writer.WriteZeros(4);
										encoder.Compile(navigator, false, out var tokens, out var extra);
										writer.WriteUInt16(tokens.GetLength());
										writer.Write(tokens.GetBuffer(), 0, tokens.GetLength());
										if (extra.GetLength() != 0)
											writer.Write(extra.GetBuffer(), 0, extra.GetLength());
									}
								}
								else
								{
									// For a data table, the range's top-left corner moves in by
									// one row and one column, so that B2:D5 is anchored at C3. The
									// pointer token byte is 1 for an array formula and 2 for a
									// table.
									bool hasInputHeaders = (arrayFlags & FormulaCore.Formula2.ArrayFormulaFlags.DataTable) != 0;
									bool isArray = (arrayFlags & FormulaCore.Formula2.ArrayFormulaFlags.ArrayFormula) != 0;
									writer.WriteUInt16(bits);
									writer.WriteZeros(4);
									var arrayRange = formula.GetRange();
									if (arrayRange.IsValid())
									{
										if (hasInputHeaders)
										{
											int edge = arrayRange.MinRow;
											arrayRange.MinRow = edge + 1;
											edge = arrayRange.MinColumn;
											arrayRange.MinColumn = edge + 1;
										}
										writer.WriteUInt16(5);
										writer.WriteByte(isArray ? 1 : 2);
										writer.WriteUInt16(arrayRange.MinRow);
										writer.WriteUInt16(arrayRange.MinColumn);
										// Only the anchor cell writes the Array or Table record.
										// Every other cell of the range writes just the pointer.
										if (row == arrayRange.MinRow && col == arrayRange.MinColumn)
										{
											writer.EndRecord();
											if (isArray)
											{
												writer.BeginRecord(BiffRecordStream.RecordType.Array);
												writer.WriteUInt16(arrayRange.MinRow);
												writer.WriteUInt16(arrayRange.MaxRow);
												writer.WriteByte(arrayRange.MinColumn);
												writer.WriteByte(arrayRange.MaxColumn);
												bits = 0;
												if (formula.IsVolatile())
													bits = 1;
												if (navigator.쟐())
													bits |= 2;
												writer.WriteUInt16(bits);
												writer.WriteZeros(4);
												encoder.Compile(navigator, false, out var arrayTokens, out var arrayExtra);
												writer.WriteUInt16(arrayTokens.GetLength());
												writer.Write(arrayTokens.GetBuffer(), 0, arrayTokens.GetLength());
												if (arrayExtra.GetLength() != 0)
													writer.Write(arrayExtra.GetBuffer(), 0, arrayExtra.GetLength());
											}
											else
											{
												writer.BeginRecord(BiffRecordStream.RecordType.Table);
												writer.WriteUInt16(arrayRange.MinRow);
												writer.WriteUInt16(arrayRange.MaxRow);
												writer.WriteByte(arrayRange.MinColumn);
												writer.WriteByte(arrayRange.MaxColumn);
												var table = (FormulaCore.DataTableFormula)(object)formula;
												var input = table.GetFirstInput();
												bits = 0;
												if (formula.IsVolatile())
													bits = 1;
												if (navigator.쟐())
													bits |= 2;
												// Bits for table inputs: both inputs used gives 12,
												// only the first gives 4. dqt adds 16 and dqu adds
												// 32. When dqt or dqu is set, the matching input
												// cell is written as 65535, 65535.
												if (table.UsesFirstInput() & table.UsesSecondInput())
													bits |= 12;
												else if (table.UsesFirstInput())
													bits |= 4;
												if (table.dqt)
													bits |= 16;
												if (table.dqu)
													bits |= 32;
												writer.WriteUInt16(bits);
												if (!table.dqt)
												{
													writer.WriteUInt16(input.GetRow());
													writer.WriteUInt16(input.GetColumn());
												}
												else
												{
													writer.WriteUInt16(65535);
													writer.WriteUInt16(65535);
												}
												input = table.GetSecondInput();
												if (!table.dqu)
												{
													writer.WriteUInt16(input.GetRow());
													writer.WriteUInt16(input.GetColumn());
												}
												else
												{
													writer.WriteUInt16(65535);
													writer.WriteUInt16(65535);
												}
											}
										}
									}
									else
									{
										// A formula with an invalid range gets a 2-byte
										// expression: token 28 followed by the #N/A error code.
										writer.WriteUInt16(2);
										writer.WriteByte(28);
										writer.WriteByte((int)ToErrorCode(ValueError.NA));
									}
								}

								// The text result goes into a STRING record placed right after the
								// FORMULA record. The EndRecord after the switch closes it.
								if (writeString)
								{
									writer.EndRecord();
									writer.BeginRecord(BiffRecordStream.RecordType.String);
									navigator.쀉(out var text);
									writer.WriteContinuableString(ref text);
								}
							}
							else
							{
								switch (value.Kind())
								{
									case FormulaCore.FormulaValueKind.Number:
										// A number that fits the RK encoding becomes RK, or MULRK
										// when the cell to its right is also an RK-encodable
										// number. A number that doesn't fit becomes a NUMBER
										// record.
										if (rk.TryEncode(value.dno))
										{
											bool multiple = false;
											if (col < lastCol && col + 1 < positions.Length)
											{
												columnData = ckf[col + 1];
												cursor.SeekFrom(columnData, ref positions[col + 1].SegmentHint, row);
												// This look-ahead reassigns columnData and cursor to
												// the next column. The Text case never reaches it,
												// so its IntValues lookup still uses this cell's
												// column.
												multiple = cursor.Kind == CellColumn.CellKind.Number && nextRk.TryEncode(columnData.DoubleValues.Items[cursor.Column]);
											}
											if (multiple)
											{
												writer.BeginRecord(BiffRecordStream.RecordType.MulRk);
												writer.WriteUInt16(row);
												writer.WriteUInt16(col);
												col++;
												bool done = false;
												// The loop writes a format and RK pair per cell and
												// then moves right while the next cell qualifies.
												// The record ends with the last column: columns 3..5
												// give row, 3, three pairs, 5.
												while (true)
												{
													writer.WriteFormatIndex(format);
													writer.WriteRk(ref rk);
													if (done)
														break;
													rk = nextRk;
													format = this.GetFormat(row, col);
													if (col < lastCol && col + 1 < positions.Length)
													{
														columnData = ckf[col + 1];
														cursor.SeekFrom(columnData, ref positions[col + 1].SegmentHint, row);
														if (cursor.Kind == CellColumn.CellKind.Number && nextRk.TryEncode(columnData.DoubleValues.Items[cursor.Column]))
														{
															col++;
															continue;
														}
													}
													done = true;
												}
												writer.WriteUInt16(col);
											}
											else
											{
												writer.BeginRecord(BiffRecordStream.RecordType.Rk);
												writer.WriteUInt16(row);
												writer.WriteUInt16(col);
												writer.WriteFormatIndex(format);
												writer.WriteRk(ref rk);
											}
										}
										else
										{
											writer.BeginRecord(BiffRecordStream.RecordType.Number);
											writer.WriteUInt16(row);
											writer.WriteUInt16(col);
											writer.WriteFormatIndex(format);
											// When TryEncode fails, the NUMBER record's value
											// comes from WriteRkFull using the rk state.
											writer.WriteRkFull(ref rk);
										}
										break;
									case FormulaCore.FormulaValueKind.Text:
										writer.BeginRecord(BiffRecordStream.RecordType.LabelSst);
										writer.WriteUInt16(row);
										writer.WriteUInt16(col);
										writer.WriteFormatIndex(format);
										// Text cells store an integer in IntValues. LookupSummary
										// maps it to the index written here.
										writer.WriteUInt32((uint)writer.LookupSummary(columnData.IntValues.Items[cursor.Column]));
										break;
									default:
										writer.BeginRecord(BiffRecordStream.RecordType.BoolErr);
										writer.WriteUInt16(row);
										writer.WriteUInt16(col);
										writer.WriteFormatIndex(format);
										// The second byte tells the two kinds apart: 0 for a
										// logical value, 1 for an error code.
										if (value.Kind() == FormulaCore.FormulaValueKind.Logical)
										{
											writer.WriteByte(((FormulaCore.CalcValue)value).GetBool() ? 1 : 0);
											writer.WriteByte(0);
										}
										else
										{
											writer.WriteByte((int)ToErrorCode(((FormulaCore.CalcValue)value).GetErrorCode()));
											writer.WriteByte(1);
										}
										break;
								}
							}
							// This closes whichever record the value path last opened. continue
							// skips the blank/format handling for this cell.
							writer.EndRecord();
							continue;
						}
					}

					// For a cell with no value, GetFormatAcross returns the run's format and its
					// end. When there is no format, col jumps to runEnd, and the loop's increment
					// moves past the run.
					if ((format = this.GetFormatAcross(row, col, out runEnd, ref blankColumns)) != null)
					{
						if (lastCol < runEnd)
							runEnd = lastCol;
						CellFormat nextFormat = null;
						// MULBLANK is used when the run covers more than one column, or when the
						// column after it has no cell entry but has an explicit format. In that
						// case later explicit formats are added until a column has a cell entry,
						// lastCol is passed, or a format is missing.
						if ((runEnd < lastCol && !this.HasCellEntry(row, runEnd + 1) && (nextFormat = this.GetExplicitFormat(row, runEnd + 1, out _)) != null) || col < runEnd)
						{
							writer.BeginRecord(BiffRecordStream.RecordType.MulBlank);
							writer.WriteUInt16(row);
							writer.WriteUInt16(col);
							for (; col <= runEnd; col++)
								writer.WriteFormatIndex(format);
							while (nextFormat != null)
							{
								writer.WriteFormatIndex(nextFormat);
								col++;
								if (col > lastCol || this.HasCellEntry(row, col))
									break;
								nextFormat = this.GetExplicitFormat(row, col, out _);
							}
							// col has gone one past the last blank written, so it is decremented.
							// Example: run 2..4, explicit format at 5, a cell at 6 writes formats
							// for 2..5, and col ends at 5. That 5 is the record's last column, and
							// the loop's increment then resumes at 6.
							col--;
							writer.WriteUInt16(col);
						}
						else
						{
							writer.BeginRecord(BiffRecordStream.RecordType.Blank);
							writer.WriteUInt16(row);
							writer.WriteUInt16(col);
							writer.WriteFormatIndex(format);
						}
						writer.EndRecord();
					}
					else
					{
						col = runEnd;
					}
				}
			}
			else
			{
				// This jumps to one row before the nearest of: the next row block, the end of the
				// format run, and the next flag or height change. With the nearest change at 120,
				// row becomes 119 and the increment resumes at 120.
				row = global::ArrayUtil.Min(nextRowBlock, cellFormats.GetRunEnd(row), rowFlags.FindNextChange(row), columnHeights.FindNextChange(row)) - 1;
			}
		}

		#endregion // Rows and cells

		#region Drawings

		if (chartDrawing != null && chartDrawing.GetShapeCount() != 0)
		{
			writer.BeginRecord(BiffRecordStream.RecordType.MsoDrawing);
			// The drawing's shapes are encoded into the sheet-level drawing that
			// writer.GetSheetDrawing returns.
			ShapeFactory.ShapeImpl.ShapeCollection.ShapeCollectionCodec.Write(chartDrawing, writer.GetSheetDrawing());
			var selectedShapes = view.SelectedShapes;
			if (selectedShapes != null)
			{
				// Only selected shapes whose client type is Chart are counted and listed. lastForm
				// ends as the last such shape in selection order.
				int shapeCount = selectedShapes.GetCountNoCheck();
				ShapeFactory.ShapeImpl lastForm = null;
				int formCount = 0;
				for (int index1 = 0; index1 < shapeCount; index1++)
				{
					var shape = ((IShapeList)selectedShapes)[index1];
					if (shape.ClientType == ShapeFactory.ShapeClientKind.Chart)
					{
						formCount++;
						lastForm = shape;
					}
				}
				if (formCount > 0)
				{
					writer.BeginRecord(BiffRecordStream.RecordType.MsoDrawingSelection);
					writer.WriteUInt32(0xF1190000u);
					// The length field is 12 + 4 × count, so two chart shapes give 20. Each
					// selected chart shape's MsoID follows, after the last one's ID.
					writer.WriteInt32(12 + formCount * 4);
					writer.WriteInt32(formCount);
					writer.WriteZeros(4);
					writer.WriteInt32(lastForm.MsoID);
					for (int index2 = 0; index2 < shapeCount; index2++)
					{
						var shape = ((IShapeList)selectedShapes)[index2];
						if (shape.ClientType == ShapeFactory.ShapeClientKind.Chart)
							writer.WriteInt32(shape.MsoID);
					}
					writer.EndRecord();
				}
			}
		}

		if (chartManager != null && chartManager.GetShapeCount() != 0)
		{
			// Header/footer picture shapes are encoded into the workbook-level drawing, after a
			// fixed prefix.
			writer.BeginRecord(BiffRecordStream.RecordType.HfPicture);
			writer.WriteUInt16(2150);
			writer.WriteZeros(10);
			writer.WriteByte(1);
			writer.WriteZeros(1);
			ShapeFactory.ShapeImpl.ShapeCollection.ShapeCollectionCodec.Write(chartManager, writer.GetWorkbookDrawing());
		}

		#endregion // Drawings

		#region Window

		writer.BeginRecord(BiffRecordStream.RecordType.Window2);
		var viewFlags = view.ViewFlags;
		// Only the active sheet gets the TabSelected and Paged flags added to its stored view
		// flags.
		if (ckd.ActiveSheet == this)
			viewFlags |= ActiveCellState.FormatStyle.TabSelected | ActiveCellState.FormatStyle.Paged;
		writer.WriteUInt16((ushort)viewFlags);
		// First row and first column are clamped to 65535 and 255.
		writer.WriteUInt16(Math.Min(view.FirstRow, 65535));
		writer.WriteUInt16(Math.Min(view.FirstColumn, 255));
		writer.WriteUInt16(view.IsDefaultGridColor() ? 64 : view.DefaultColumnWidth);
		writer.WriteZeros(2);
		writer.WriteUInt16((int)view.ColorIndex2);
		writer.WriteUInt16((int)view.ZoomPercent);
		writer.WriteZeros(4);
		writer.EndRecord();

		// SCL stores the zoom as a fraction over 100, so 75% becomes 75/100. It is skipped when
		// the zoom is 0 or 100.
		if (view.ZoomPercent != 0 && view.ZoomPercent != 100)
		{
			writer.BeginRecord(BiffRecordStream.RecordType.Scl);
			writer.WriteUInt16((int)view.ZoomPercent);
			writer.WriteUInt16(100);
			writer.EndRecord();
		}

		// A PANE record is written only when the view doesn't have exactly one pane. Split
		// positions are capped at 32000, and the top row and left column are clamped.
		int paneCount = view.Count;
		if (paneCount != 1)
		{
			writer.BeginRecord(BiffRecordStream.RecordType.Pane);
			writer.WriteUInt16(Math.Min(32000, view.Split.ColumnSplit));
			writer.WriteUInt16(Math.Min(32000, view.Split.RowSplit));
			writer.WriteUInt16(Math.Min(view.Split.GetTopRow(), 65535));
			writer.WriteUInt16(Math.Min(view.Split.GetLeftColumn(), 255));
			writer.WriteUInt16((int)view.ActivePane2.PaneType);
			writer.EndRecord();
		}

		#endregion // Window

		#region Write Any Selections

		// Each pane writes one SELECTION record: its active cell, the active index and every area.
		for (int paneIndex = 0; paneIndex < paneCount; paneIndex++)
		{
			var paneKind = view.GetPaneKind(paneIndex);
			var pane = view.GetPane(paneKind);
			writer.BeginRecord(BiffRecordStream.RecordType.Selection);
			writer.WriteByte((int)paneKind);
			var range = pane.ActiveCell;
			writer.WriteUInt16(Math.Min(range.Row, 65535));
			writer.WriteUInt16(Math.Min(range.Column, 255));
			writer.WriteUInt16(pane.ActiveIndex);
			range = pane.Selection;
			writer.WriteUInt16(range.GetAreaCount());
			for (int areaIndex = 0; areaIndex < range.GetAreaCount(); areaIndex++)
			{
				var area = range.GetAreaRect(areaIndex);
				int top = Math.Min(area.MinRow, 65535);
				int bottom = Math.Min(area.MaxRow, 65535);
				// A selection spanning rows 0..65535 gets its bottom row rewritten as 16383.
				if (top == 0 && bottom == 65535)
					bottom = 16383;
				writer.WriteUInt16(top);
				writer.WriteUInt16(bottom);
				writer.WriteByte(Math.Min(area.MinColumn, 255));
				writer.WriteByte(Math.Min(area.MaxColumn, 255));
			}
			writer.EndRecord();
		}

		#endregion // Write Any Selections

		// STANDARDWIDTH appears only when a custom width exists or the column style is hidden. A
		// hidden style writes a width of 0.
		bool zeroWidth = (getColumnStyles() & ColumnFlags.Hidden) != 0;
		if (hasCustomColumnWidth | zeroWidth)
		{
			writer.BeginRecord(BiffRecordStream.RecordType.StandardWidth);
			writer.WriteUInt16(zeroWidth ? 0 : columnWidths.GetDefaultValue());
			writer.EndRecord();
		}

		// These three helpers write their own complete records after the window and selection
		// records.
		cellStore.WriteBinary(writer);

		comments.WriteRecords(writer);

		borderResolver.Save(writer);

		// The hyperlinks (cellRules) write no records here: no build holds the HLINK record
		// writer (nor its reader, Worksheet.ReadBiff.cs).

		if (codeName.GetLength() != 0)
		{
			// A CODENAME record appears only when codeName is non-empty.
			writer.BeginRecord(BiffRecordStream.RecordType.CodeName);
			writer.WriteString(ref codeName);
			writer.EndRecord();
		}

		// The sheet extension and the protection records are the last records this method writes.
		this.SaveSheetExtension(writer);

		getProtection().Write(writer);
	}

	/// <summary>
	/// A SheetExt record is written only for a tab color that is neither empty nor automatic. After
	/// a fixed prefix, the value is the file palette index from GetFilePaletteIndex(ckd, false).
	/// </summary>
	internal void SaveSheetExtension(BiffRecordStream writer)
	{
		if (!(tabColor.IsEmpty() | tabColor.IsAutomatic()))
		{
			writer.BeginRecord(BiffRecordStream.RecordType.SheetExt);
			writer.WriteUInt16(2146);
			writer.WriteZeros(10);
			writer.WriteUInt32(20u);
			writer.WriteInt32(tabColor.GetFilePaletteIndex(ckd, false));
			writer.EndRecord();
		}
	}

	#endregion

	internal partial class RuleComparer
	{
		/// <summary>The binary records of each conditional format, as Write(XmlPartWriter) writes the package's.</summary>
		internal void Save(BiffRecordStream writer)
		{
			// Items are written in index order, up to itemCount.
			for (int index = 0; index < this.itemCount; ++index)
				this.items[index].WriteBinary(writer);
		}
	}
}
