using System;

using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet : 戅, IWorksheet, ISheet, IPrintable, IFactoryChild, IValues, IWorksheetWindowInfos, ISheetInternal, ITab, IIndexedItem<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	#region Save

	internal void Save(BiffWriter writer)
	{
		PrepareSave();

		// Only the first 256 columns get per-column state, because the BIFF8 grid is 256 columns
		// wide. LastSharedRow -1 means no shared-formula block is open in that column.
		var positions = new CellPosition[Math.Min(columns.Length, 256)];
		for (int i1 = 0; i1 < positions.Length; i1++)
			positions[i1].LastSharedRow = -1;

		// Chart sheets delegate their whole stream and skip every worksheet record below.
		if (this.Type == SheetType.Chart)
		{
			this.GetChartSheet().Save(writer, false);
			return;
		}

		var calcSettings = ParserBuffer.GetCalcSettings();
		var view = activeSelection;
		var pageSetup = GetPageSetup();
		var encoder = base.GetFormulaEncoder();

		#region Header

		writer.BeginRecord(BiffWriter.RecordType.CalcMode);
		writer.WriteUInt16((short)calcSettings.Mode);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.CalcCount);
		writer.WriteUInt16(calcSettings.GetIterationCount());
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.RefMode);
		writer.WriteUInt16((short)calcSettings.ReferenceStyle);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.Iteration);
		writer.Write(calcSettings.Iterate);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.Delta);
		writer.Write(calcSettings.MaxChange);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.SaveRecalc);
		writer.Write(calcSettings.recalcOnChange);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.PrintHeaders);
		writer.Write(pageSetup.PrintHeadingsValue);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.PrintGridlines);
		writer.Write(pageSetup.PrintGridlinesValue);
		writer.EndRecord();

		// Write GridSet => GRIDSET 130 (0x0082)
		writer.BeginRecord(BiffWriter.RecordType.GridSet);
		writer.Write(pageSetup.GridlinesSet);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.Guts);
		dirtyState.WriteRecord(writer);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.DefaultRowHeight);
		int bits = 0;
		// Packs the default row flags into the DEFAULTROWHEIGHT option bits: custom height 1,
		// hidden 2, thick top 4, thick bottom 8.
		var flags = (RowFlags)(ushort)rowFlags.GetDefault();
		if ((flags & RowFlags.CustomHeight) != 0)
			bits = 1;
		if ((flags & RowFlags.Hidden) != 0)
			bits |= 2;
		if ((flags & RowFlags.ThickTop) != 0)
			bits |= 4;
		if ((flags & RowFlags.ThickBottom) != 0)
			bits |= 8;
		writer.WriteUInt16(bits);
		writer.WriteUInt16(columnHeights.GetDefault());
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.WsBool);
		// WSBOOL bit mask: 1 auto-break, 32 outline expanded, 64 summary below, 128 apply styles,
		// 256 fit to page, 1024 outline symbols, 16384 right-to-left, 32768 show formulas.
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
		if (view.ShowOutlineSymbols())
			bits |= 1024;
		writer.WriteUInt16(bits);
		writer.EndRecord();

		horizontalBreaks.Save(writer);
		dataValidations.Save(writer);

		pageSetup.FormatHeader(ref writer.TextBuilder);
		writer.BeginRecord(BiffWriter.RecordType.Header);
		// An empty header still emits an empty HEADER record; the string body is omitted when
		// there is no text.
		if (writer.TextBuilder.GetLength() != 0)
			writer.WriteUnicodeString(ref writer.TextBuilder);
		writer.EndRecord();

		pageSetup.FormatFooter(ref writer.TextBuilder);
		// Write Footer => FOOTER 21 (0x0015)
		writer.BeginRecord(BiffWriter.RecordType.Footer);
		if (writer.TextBuilder.GetLength() != 0)
			writer.WriteUnicodeString(ref writer.TextBuilder);
		writer.EndRecord();

		// Write HCenter => HCENTER 131 (0x0083)
		writer.BeginRecord(BiffWriter.RecordType.HCenter);
		writer.Write(pageSetup.CenterHorizontal);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.VCenter);
		writer.Write(pageSetup.CenterVertical);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.LeftMargin);
		writer.WriteDouble(pageSetup.LeftMarginInches);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.RightMargin);
		writer.WriteDouble(pageSetup.RightMarginInches);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.TopMargin);
		writer.WriteDouble(pageSetup.TopMarginInches);
		writer.EndRecord();

		writer.BeginRecord(BiffWriter.RecordType.BottomMargin);
		writer.WriteDouble(pageSetup.BottomMarginInches);
		writer.EndRecord();

		if (pageSetup.PrinterSettings != null)
		{
			writer.BeginRecord(BiffWriter.RecordType.Pls);
			writer.WriteBytes(pageSetup.PrinterSettings);
			writer.EndRecord();
		}

		writer.BeginRecord(BiffWriter.RecordType.Setup);
		writer.WriteUInt16((ushort)pageSetup.PaperSizeValue);
		writer.WriteUInt16(pageSetup.Scale);
		writer.WriteUInt16(pageSetup.FirstPage);
		writer.WriteUInt16((int)pageSetup.WidePages);
		writer.WriteUInt16((int)pageSetup.TallPages);
		writer.WriteUInt16((int)pageSetup.PrintFlags);
		writer.WriteUInt16((int)pageSetup.PrintQualityValue);
		writer.WriteUInt16((int)pageSetup.VerticalQuality);
		writer.WriteDouble(pageSetup.HeaderMarginInches);
		writer.WriteDouble(pageSetup.FooterMarginInches);
		writer.WriteUInt16((int)pageSetup.OptionsMask);
		writer.EndRecord();

		#endregion // Header

		#region Protection

		if (this.IsContentsProtected())
		{
			writer.BeginRecord(BiffWriter.RecordType.Protect);
			writer.Write(true);
			writer.EndRecord();
		}

		if (this.IsScenariosProtected())
		{
			writer.BeginRecord(BiffWriter.RecordType.ScenProtect);
			writer.Write(true);
			writer.EndRecord();
		}

		if (this.AreObjectsProtected())
		{
			writer.BeginRecord(BiffWriter.RecordType.ObjProtect);
			writer.Write(true);
			writer.EndRecord();
		}

		if (autoFilter2 != null && autoFilter2.IsProtected())
		{
			ushort protectionPassword = autoFilter2.GetPasswordHash();
			// A zero hash means no password, so no PASSWORD record is written.
			if (protectionPassword != 0)
			{
				writer.BeginRecord(BiffWriter.RecordType.Password);
				writer.WriteUInt16(protectionPassword);
				writer.EndRecord();
			}
		}

		#endregion // Protection

		writer.BeginRecord(BiffWriter.RecordType.DefColWidth);
		writer.WriteUInt16(8);
		writer.EndRecord();

		this.WriteColumnInfos(null, writer);

		if (autoFilter != null)
			autoFilter.Save(writer);

		// Write Dimensions => DIMENSIONS 512 (0x0200)
		writer.BeginRecord(BiffWriter.RecordType.Dimensions);
		var bounds = dimension;
		// An invalid extent is written as an empty default rectangle. A change flags the writer
		// dirty because the stored dimension no longer matches the output.
		if (!bounds.IsValid())
			bounds = default(GridRect);
		if (!bounds.IsSameAs(ref dimension))
			writer.IsDirty2 = true;
		var cellBounds = dataRange;
		if (!cellBounds.IsValid())
			cellBounds = default(GridRect);

		writer.WriteInt32(bounds.GetTop());
		// DIMENSIONS stores the row and column ends one past the last used index.
		writer.WriteInt32(bounds.GetBottom() + 1);
		writer.WriteInt16(bounds.GetLeft());
		writer.WriteInt16(bounds.GetRight() + 1);
		writer.WriteInt16(0);
		writer.EndRecord();

		#region Rows and cells

		var rk = default(BiffRecordWriter.RkNumber);
		var nextRk = default(BiffRecordWriter.RkNumber);
		// Bit 0x100 is masked out here and in each row so it does not make rows look non-default.
		// The ROW record sets 256 itself.
		var defaultFlags = (RowFlags)(ushort)(rowFlags.GetDefault() & 0xFEFF);
		int firstColumn = bounds.GetLeft();
		int lastColumn = bounds.GetRight();
		var cursor = default(ColumnData.CellCursor);
		var navigator = ColumnData.Navigator.Create();
		int nextRowBlock = cellBounds.GetTop();
		int nextBlankBlock = nextRowBlock;
		int firstCellColumn = 1;
		int lastCellColumn = 0;
		var blankColumns = default(RangeBitSet);
		blankColumns.Reset(false, 16383);

		// BIFF8 has at most 65536 rows. Rows with nothing to write are skipped in blocks at the
		// else branch.
		for (int row = 0; row < 65536; row++)
		{
			if (row >= nextRowBlock)
				this.UpdateRowExtent(ref firstColumn, ref lastColumn, ref nextRowBlock, ref firstCellColumn, ref lastCellColumn, row);
			if (row >= nextBlankBlock)
				this.UpdateBlankColumns(firstColumn, lastColumn, ref nextBlankBlock, ref blankColumns, row);

			int col = firstCellColumn;
			int lastCol = lastCellColumn;
			int height = columnHeights.GetValue(row);
			flags = (RowFlags)(ushort)(rowFlags.GetValue(row) & 0xFEFF);
			FormatEntry rowFormat = cellFormats.GetValue(row);
			if (rowFormat != null)
			{
				// Row formats whose pool index exceeds 4095 do not fit the 12-bit XF field. A
				// cell-less row whose format is only the default column style adds nothing, so the
				// format is dropped.
				if (rowFormat.GetPoolIndex() > 4095 || (col > lastCol && ReferenceEquals(rowFormat, columnStyles.GetDefault()) && columnStyles.HasDefault()))
					rowFormat = null;
			}

			// A ROW record is written only if the row has cells, a real custom height, non-default
			// flags, or a row format.
			if (col <= lastCol || ((flags & RowFlags.CustomHeight) != 0 && height != columnHeights.GetDefault()) || flags != defaultFlags || rowFormat != null)
			{
				writer.BeginRecord(BiffWriter.RecordType.Row);
				writer.WriteUInt16(row);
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
				// The low three bits carry the outline level, and 256 is always set. When there is
				// no row format, XF index 15 is written.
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
				bits = rowFormat != null ? rowFormat.GetPoolIndex() : 15;
				if ((flags & RowFlags.ThickTop) != 0)
					bits |= 4096;
				if ((flags & RowFlags.ThickBottom) != 0)
					bits |= 8192;
				writer.WriteUInt16(bits);
				writer.EndRecord();

				FormatEntry format = null;
				// The column loop writes one record per cell, or one per run for MULRK and
				// MULBLANK. Each branch leaves col on the last column it consumed.
				for (; col <= lastCol; col++)
				{
					int runEnd;
					if (col < positions.Length)
					{
						var columnData = columns[col];
						cursor.MoveTo(columnData, ref positions[col].SegmentHint, row);
						if (cursor.Kind != ColumnData.CellKind.Empty)
						{
							format = this.GetFormat(row, col);
							// The record buffer is reused as the value buffer. The value is read
							// before any record data is written for this cell.
							var value = (Formulas.CellValueBuffer)writer.RecordBuffer;
							columnData.Segments.Items[cursor.SegmentIndex].ReadValue(columnData, row, value, false);
							if (cursor.Kind == ColumnData.CellKind.Formula)
							{
								navigator.Load(columnData, ref cursor);
								writer.BeginRecord(BiffWriter.RecordType.Formula);
								writer.WriteUInt16(row);
								writer.WriteUInt16(col);
								writer.WriteFormat(format);
								bool writeString = false;
								// FORMULA stores its cached result in 8 bytes. A trailing 0xFFFF
								// marks a non-number, with the first byte telling text (0),
								// boolean (1), error (2) or empty string (3). Text results then
								// need a STRING record after this one.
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
										writer.WriteByte(navigator.GetBool() ? 1 : 0);
										writer.WriteZeros(3);
										writer.WriteUInt16(65535);
										break;
									default:
										writer.WriteUInt16(2);
										writer.WriteByte((int)GetErrorCode(navigator.GetError()));
										writer.WriteZeros(3);
										writer.WriteUInt16(65535);
										break;
								}

								bits = 0;
								var formula = navigator.GetFormula();
								// Option bit 1 means always recalculate and bit 2 means calculate
								// on load. Bit 8 is added when the cell points into a shared
								// formula.
								if (formula.IsVolatile() | navigator.GetCalcState().IsAlwaysCalc())
									bits = 1;
								if (navigator.NeedsCalcOnLoad())
									bits |= 2;
								var arrayFlags = formula.GetArrayFlags();
								if (!Formulas.Formula2.IsArrayOrTable(arrayFlags))
								{
									int sharedLastRow, sharedLastColumn;
									// This cell lies inside a block already started higher up or
									// to the left, so only an Exp token pointing to the block's
									// anchor is written.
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
									else if (!formula.CannotShare(row, col) && !(Workbook2.LimitSharedFormulas & value.IsLargeValue()) && this.TryFindSharedFormulaRange(navigator, row, col, 65535, out sharedLastRow, out sharedLastColumn, positions, row, 6, 255))
									{
										// SHAREDFMLA stores columns in one byte, so the last
										// column is clamped to 255.
										if (sharedLastColumn > 255)
											sharedLastColumn = 255;
										writer.WriteUInt16(bits | 8);
										writer.WriteZeros(4);
										writer.WriteUInt16(5);
										writer.WriteByte(1);
										writer.WriteUInt16(row);
										writer.WriteUInt16(col);
										// The anchor FORMULA record must end before SHAREDFMLA
										// begins. The reader expects the shared record directly
										// after the anchor cell.
										writer.EndRecord();

										writer.BeginRecord(BiffWriter.RecordType.SharedFormula);
										writer.WriteUInt16(row);
										writer.WriteUInt16(sharedLastRow);
										writer.WriteByte(col);
										writer.WriteByte(sharedLastColumn);
										writer.WriteZeros(1);
										int cellCount = (sharedLastRow - row + 1) * (sharedLastColumn - col + 1);
										// The byte holds the cell count. The 255-cell cap on the
										// search keeps it within one byte.
										writer.WriteByte(cellCount);
										encoder.Encode(navigator, true, out var sharedTokens, out var sharedExtra);
										writer.WriteUInt16(sharedTokens.GetLength());
										writer.WriteBytes(sharedTokens.GetBuffer(), 0, sharedTokens.GetLength());
										if (sharedExtra.GetLength() != 0)
											writer.WriteBytes(sharedExtra.GetBuffer(), 0, sharedExtra.GetLength());
									}
									else
									{
										writer.WriteUInt16(bits);
										writer.WriteZeros(4);
										encoder.Encode(navigator, false, out var tokens, out var extra);
										writer.WriteUInt16(tokens.GetLength());
										writer.WriteBytes(tokens.GetBuffer(), 0, tokens.GetLength());
										if (extra.GetLength() != 0)
											writer.WriteBytes(extra.GetBuffer(), 0, extra.GetLength());
									}
								}
								else
								{
									bool hasInputHeaders = (arrayFlags & Formulas.Formula2.ArrayFormulaFlags.HasInputHeaders) != 0;
									bool isArray = (arrayFlags & Formulas.Formula2.ArrayFormulaFlags.Array) != 0;
									writer.WriteUInt16(bits);
									writer.WriteZeros(4);
									var arrayRange = formula.GetArrayRange();
									if (arrayRange.IsNonEmpty())
									{
										if (hasInputHeaders)
										{
											// With input headers, the stored range excludes the
											// header row and column, so the anchor moves one cell
											// down and right.
											int edge = arrayRange.GetTop();
											arrayRange.SetTop(edge + 1);
											edge = arrayRange.GetLeft();
											arrayRange.SetLeft(edge + 1);
										}
										writer.WriteUInt16(5);
										writer.WriteByte(isArray ? 1 : 2);
										writer.WriteUInt16(arrayRange.GetTop());
										writer.WriteUInt16(arrayRange.GetLeft());
										// Only the top-left cell of the array or table emits ARRAY
										// or TABLE. The other cells carry just the Exp or Tbl
										// reference to it.
										if (navigator.GetRow() == arrayRange.GetTop() && navigator.GetColumn() == arrayRange.GetLeft())
										{
											writer.EndRecord();
											if (isArray)
											{
												writer.BeginRecord(BiffWriter.RecordType.Array);
												writer.WriteUInt16(arrayRange.GetTop());
												writer.WriteUInt16(arrayRange.GetBottom());
												writer.WriteByte(arrayRange.GetLeft());
												writer.WriteByte(arrayRange.GetRight());
												bits = 0;
												if (formula.IsVolatile())
													bits = 1;
												if (navigator.NeedsRecalc())
													bits |= 2;
												writer.WriteUInt16(bits);
												writer.WriteZeros(4);
												encoder.Encode(navigator, false, out var arrayTokens, out var arrayExtra);
												writer.WriteUInt16(arrayTokens.GetLength());
												writer.WriteBytes(arrayTokens.GetBuffer(), 0, arrayTokens.GetLength());
												if (arrayExtra.GetLength() != 0)
													writer.WriteBytes(arrayExtra.GetBuffer(), 0, arrayExtra.GetLength());
											}
											else
											{
												writer.BeginRecord(BiffWriter.RecordType.Table);
												writer.WriteUInt16(arrayRange.GetTop());
												writer.WriteUInt16(arrayRange.GetBottom());
												writer.WriteByte(arrayRange.GetLeft());
												writer.WriteByte(arrayRange.GetRight());
												var table = (Formulas.DataTableFormula)(object)formula;
												var input = table.GetFirstInput();
												bits = 0;
												if (formula.IsVolatile())
													bits = 1;
												if (navigator.NeedsCalcOnLoad())
													bits |= 2;
												// Table options: 4 marks row input, 12 (4|8) marks
												// two inputs, 16 and 32 mark a deleted first or
												// second input. A deleted input is written as
												// 0xFFFF, 0xFFFF.
												if (table.IsTwoInput())
													bits |= 12;
												else if (table.IsRowInput())
													bits |= 4;
												if (table.FirstInputDeleted)
													bits |= 16;
												if (table.SecondInputDeleted)
													bits |= 32;
												writer.WriteUInt16(bits);
												if (!table.FirstInputDeleted)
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
												if (!table.SecondInputDeleted)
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
										// An array formula with an empty range is written as a
										// plain #N/A error constant formula instead of a
										// reference.
										writer.WriteUInt16(2);
										writer.WriteByte(28);
										writer.WriteByte((int)GetErrorCode(ValueError.NA));
									}
								}

								if (writeString)
								{
									writer.EndRecord();
									writer.BeginRecord(BiffWriter.RecordType.String);
									navigator.GetString(out var text);
									writer.WriteStringValue(ref text);
								}
							}
							else
							{
								switch (value.GetKind())
								{
									case Formulas.ValueKind.Number:
										// Numbers that fit the RK encoding are written compactly;
										// others fall back to a full NUMBER record.
										if (rk.TryEncode(value.GetNumber()))
										{
											bool multiple = false;
											// MULRK is used only when the next column also holds
											// an RK-encodable number. A single RK cell uses RK.
											if (col < lastCol && col + 1 < positions.Length)
											{
												columnData = columns[col + 1];
												cursor.MoveTo(columnData, ref positions[col + 1].SegmentHint, row);
												multiple = cursor.Kind == ColumnData.CellKind.Number && nextRk.TryEncode(columnData.DoubleValues.Items[cursor.Column]);
											}
											if (multiple)
											{
												writer.BeginRecord(BiffWriter.RecordType.MulRk);
												writer.WriteUInt16(row);
												writer.WriteUInt16(col);
												// Inside the loop, rk holds the value for col while
												// nextRk already holds the value for col+1. The last
												// column is written after the loop ends.
												col++;
												bool done = false;
												while (true)
												{
													writer.WriteFormat(format);
													writer.Write(ref rk);
													if (done)
														break;
													rk = nextRk;
													format = this.GetFormat(row, col);
													if (col < lastCol && col + 1 < positions.Length)
													{
														columnData = columns[col + 1];
														cursor.MoveTo(columnData, ref positions[col + 1].SegmentHint, row);
														if (cursor.Kind == ColumnData.CellKind.Number && nextRk.TryEncode(columnData.DoubleValues.Items[cursor.Column]))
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
												writer.BeginRecord(BiffWriter.RecordType.Rk);
												writer.WriteUInt16(row);
												writer.WriteUInt16(col);
												writer.WriteFormat(format);
												writer.Write(ref rk);
											}
										}
										else
										{
											writer.BeginRecord(BiffWriter.RecordType.Number);
											writer.WriteUInt16(row);
											writer.WriteUInt16(col);
											writer.WriteFormat(format);
											writer.WriteDouble(ref rk);
										}
										break;
									case Formulas.ValueKind.Text:
										writer.BeginRecord(BiffWriter.RecordType.LabelSst);
										writer.WriteUInt16(row);
										writer.WriteUInt16(col);
										writer.WriteFormat(format);
										// LabelSst stores the index into the workbook shared
										// string table, not the text.
										writer.Write((uint)writer.GetSharedStringIndex(columnData.IntValues.Items[cursor.Column]));
										break;
									default:
										writer.BeginRecord(BiffWriter.RecordType.BoolErr);
										writer.WriteUInt16(row);
										writer.WriteUInt16(col);
										writer.WriteFormat(format);
										if (value.IsBoolean())
										{
											writer.WriteByte(value.GetBoolean() ? 1 : 0);
											writer.WriteByte(0);
										}
										else
										{
											writer.WriteByte((int)GetErrorCode(value.GetError()));
											writer.WriteByte(1);
										}
										break;
								}
							}
							writer.EndRecord();
							continue;
						}
					}

					// A null return means no formatted blank starts here, and runEnd gives the
					// column to resume from.
					if ((format = this.FindBlankRun(row, col, out runEnd, ref blankColumns)) != null)
					{
						if (lastCol < runEnd)
							runEnd = lastCol;
						FormatEntry nextFormat = null;
						// MULBLANK is used when the run covers more than one column or can be
						// extended into following unoccupied formatted blanks.
						if ((runEnd < lastCol && !this.IsCellOccupied(row, runEnd + 1) && (nextFormat = this.GetBlankFormatAt(row, runEnd + 1, out _)) != null) || col < runEnd)
						{
							writer.BeginRecord(BiffWriter.RecordType.MulBlank);
							writer.WriteUInt16(row);
							writer.WriteUInt16(col);
							for (; col <= runEnd; col++)
								writer.WriteFormat(format);
							while (nextFormat != null)
							{
								writer.WriteFormat(nextFormat);
								col++;
								if (col > lastCol || this.IsCellOccupied(row, col))
									break;
								nextFormat = this.GetBlankFormatAt(row, col, out _);
							}
							// col is stepped back to the last written column, because the for loop
							// increments it again.
							col--;
							writer.WriteUInt16(col);
						}
						else
						{
							writer.BeginRecord(BiffWriter.RecordType.Blank);
							writer.WriteUInt16(row);
							writer.WriteUInt16(col);
							writer.WriteFormat(format);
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
				// Jumps straight to the row before the next change in row formats, flags, heights
				// or cell block, so empty stretches cost nothing.
				row = IndexMath.Min(nextRowBlock, cellFormats.GetNextChange(row), rowFlags.GetNextChange(row), columnHeights.GetNextChange(row)) - 1;
			}
		}

		#endregion // Rows and cells

		#region Drawings

		if (chartDrawing != null && chartDrawing.GetCount() != 0)
		{
			writer.BeginRecord(BiffWriter.RecordType.MsoDrawing);
			ShapeFactory.ShapeImpl.ShapeCollection.ShapeCollectionCodec.Write(chartDrawing, writer.GetDrawingStream());
			var selectedShapes = view.SelectedShapes;
			if (selectedShapes != null)
			{
				int shapeCount = selectedShapes.GetCount();
				ShapeFactory.ShapeImpl lastForm = null;
				int formCount = 0;
				for (int index1 = 0; index1 < shapeCount; index1++)
				{
					var shape = selectedShapes.Get(index1);
					if (shape.ClientType == ShapeFactory.ClientKind.Form)
					{
						formCount++;
						lastForm = shape;
					}
				}
				if (formCount > 0)
				{
					writer.BeginRecord(BiffWriter.RecordType.MsoDrawingSelection);
					writer.Write(0xF1190000u);
					// This is an Escher record header whose length is 12 fixed bytes plus 4 per
					// selected form shape. The last form's ID is written ahead of the list.
					writer.WriteInt32(12 + formCount * 4);
					writer.WriteInt32(formCount);
					writer.WriteZeros(4);
					writer.WriteInt32(lastForm.MsoID);
					for (int index2 = 0; index2 < shapeCount; index2++)
					{
						var shape = selectedShapes.Get(index2);
						if (shape.ClientType == ShapeFactory.ClientKind.Form)
							writer.WriteInt32(shape.MsoID);
					}
					writer.EndRecord();
				}
			}
		}

		if (chartManager != null && chartManager.GetCount() != 0)
		{
			writer.BeginRecord(BiffWriter.RecordType.FeatureHeader);
			writer.WriteUInt16(2150);
			writer.WriteZeros(10);
			writer.WriteByte(1);
			writer.WriteZeros(1);
			ShapeFactory.ShapeImpl.ShapeCollection.ShapeCollectionCodec.Write(chartManager, writer.GetFeatureStream());
		}

		#endregion // Drawings

		#region Window

		writer.BeginRecord(BiffWriter.RecordType.Window2);
		var viewFlags = view.ViewFlags;
		// Only the workbook's active sheet is marked selected and paged in WINDOW2.
		if (Workbook2.ActiveWorksheet.GetIndex() == this.Index)
			viewFlags |= ActiveCellState.FormatStyle.Selected | ActiveCellState.FormatStyle.Paged;
		writer.WriteUInt16((ushort)viewFlags);
		writer.WriteUInt16(Math.Min(view.GetTopRow(), 65535));
		writer.WriteUInt16(Math.Min(view.GetLeftColumn(), 255));
		writer.WriteUInt16(view.UsesAutoGridColor() ? 64 : view.DefaultColumnWidth);
		writer.WriteZeros(2);
		writer.WriteUInt16((int)view.ColorIndex2);
		writer.WriteUInt16((int)view.ZoomPercent);
		writer.WriteZeros(4);
		writer.EndRecord();

		// SCL is written only for non-default zoom, as a fraction ZoomPercent/100.
		if (view.ZoomPercent != 0 && view.ZoomPercent != 100)
		{
			writer.BeginRecord(BiffWriter.RecordType.Scl);
			writer.WriteUInt16((int)view.ZoomPercent);
			writer.WriteUInt16(100);
			writer.EndRecord();
		}

		int paneCount = view.Count;
		// PANE is emitted only when the window is split or frozen, meaning more than one pane.
		if (paneCount != 1)
		{
			writer.BeginRecord(BiffWriter.RecordType.Pane);
			writer.WriteUInt16(Math.Min(32000, view.Split.X));
			writer.WriteUInt16(Math.Min(32000, view.Split.Y));
			writer.WriteUInt16(Math.Min(view.Split.GetTopRow(), 65535));
			writer.WriteUInt16(Math.Min(view.Split.GetLeftColumn(), 255));
			writer.WriteUInt16((int)view.ActivePane2.ToIndex());
			writer.EndRecord();
		}

		#endregion // Window

		#region Write Any Selections

		for (int paneIndex = 0; paneIndex < paneCount; paneIndex++)
		{
			var paneKind = view.GetPaneKind(paneIndex);
			var pane = view.GetPane(paneKind);
			writer.BeginRecord(BiffWriter.RecordType.Selection);
			writer.WriteByte((int)paneKind);
			var range = pane.GetActiveCell();
			writer.WriteUInt16(Math.Min(range.Row, 65535));
			writer.WriteUInt16(Math.Min(range.Column, 255));
			writer.WriteUInt16(pane.GetActiveIndex());
			range = pane.GetSelection();
			writer.WriteUInt16(range.GetAreaCount());
			for (int areaIndex = 0; areaIndex < range.GetAreaCount(); areaIndex++)
			{
				var area = range.GetArea(areaIndex);
				int top = Math.Min(area.GetTop(), 65535);
				int bottom = Math.Min(area.GetBottom(), 65535);
				// A selection that covers whole columns (rows 0 to 65535) is stored with bottom
				// 16383.
				if (top == 0 && bottom == 65535)
					bottom = 16383;
				writer.WriteUInt16(top);
				writer.WriteUInt16(bottom);
				writer.WriteByte(Math.Min(area.GetLeft(), 255));
				writer.WriteByte(Math.Min(area.GetRight(), 255));
			}
			writer.EndRecord();
		}

		#endregion // Write Any Selections

		bool zeroWidth = (GetColumnFlags() & ColumnFlags.ZeroWidth) != 0;
		// STANDARDWIDTH is written only when widths are customised; zero-width columns store width
		// 0.
		if (hasCustomColumnWidth | zeroWidth)
		{
			writer.BeginRecord(BiffWriter.RecordType.StandardWidth);
			writer.WriteUInt16(zeroWidth ? 0 : columnWidths.GetDefault());
			writer.EndRecord();
		}

		cellStore.Save(writer);

		comments.Save(writer);

		borderResolver.Save(writer);

		cellRules.Save(writer);

		if (codeName.GetLength() != 0)
		{
			writer.BeginRecord(BiffWriter.RecordType.CodeName);
			writer.WriteUnicodeString(ref codeName);
			writer.EndRecord();
		}

		this.SaveSheetExtension(writer);

		GetSheetFeatures().Save(writer);
	}

	internal void SaveSheetExtension(BiffWriter writer)
	{
		// SHEETEXT is written only for an explicit tab colour. Empty or automatic colours leave it
		// out.
		if (!(tabColor.IsEmpty() | tabColor.IsAutomatic()))
		{
			writer.BeginRecord(BiffWriter.RecordType.SheetExt);
			writer.WriteUInt16(2146);
			writer.WriteZeros(10);
			writer.Write(20u);
			writer.WriteInt32(tabColor.GetColorIndex(Workbook2, false));
			writer.EndRecord();
		}
	}

	/// <summary>
	/// Tries to grow a shared-formula block from (row, column) down and then right over cells that
	/// use the same formula object. On success it marks every covered column in positions with the
	/// last shared row and the anchor, so later cells become references instead of full formulas;
	/// on failure lastRow and lastColumn equal the start cell and positions is left untouched.
	/// </summary>
	private bool TryFindSharedFormulaRange(ColumnData.Navigator navigator, int row, int column, int maxRow, out int lastRow, out int lastColumn, CellPosition[] positions, int anchorRow, int minCells, int maxCells)
	{
		int link = navigator.GetNodeLink();
		var links = GetWorkbookSet().GetChainLinks();
		var formula = links[link].GetFormula();
		int end = links[link].End;
		if (!ParserBuffer.noSharedFormulas)
		{
			// Sharing is only attempted when the formula continues past this row in the chain or
			// is referenced more than once; a single isolated formula is written alone.
			if (row < end || formula.GetReferenceCount() > 1u)
			{
				var columnData = links[link].Owner;
				int sharedLastRow = row;
				var segment = columnData.Segments.Items[positions[column].SegmentHint];
				// The downward scan never crosses the end of the current segment or maxRow. It is
				// also capped at maxCells rows, so with maxCells 255 and row 10 the limit is at
				// most row 264.
				int limit = Math.Min(maxRow, segment.GetLastIndex());
				if (limit - row >= maxCells)
					limit = row + maxCells - 1;
				while (true)
				{
					// Each chain link covers rows up to End. The loop hops to the next link just
					// past it and stops once the limit is reached or the next link holds a
					// different formula object.
					sharedLastRow = Math.Min(limit, end);
					if (sharedLastRow == limit)
						break;
					link = columnData.Cells.Items[segment.DataOffset + (sharedLastRow + 1 - segment.FirstIndex)].GetLinkIndex();
					if (!ReferenceEquals(links[link].GetFormula(), formula))
						break;
					end = links[link].End;
				}

				int sharedLastColumn = column;
				var cursor = default(ColumnData.CellCursor);
				// A column is added only while the grown rectangle stays under maxCells. For
				// example, 3 rows by 2 columns gives 6 cells, so a third column is tried only if 3
				// × 3 is below maxCells.
				for (; sharedLastColumn + 1 < positions.Length && (sharedLastColumn - column + 2) * (sharedLastRow - row + 1) < maxCells; sharedLastColumn++)
				{
					// A neighbouring column that is already part of an earlier shared block at
					// this row cannot join a second block.
					if (positions[sharedLastColumn + 1].LastSharedRow >= row)
						break;
					columnData = columns[sharedLastColumn + 1];
					cursor.MoveTo(columnData, ref positions[sharedLastColumn + 1].SegmentHint, row);
					if (cursor.Kind != ColumnData.CellKind.Formula)
						break;
					segment = columnData.Segments.Items[cursor.SegmentIndex];
					// The neighbour's formula cells must reach sharedLastRow within one segment.
					// Otherwise the rectangle would include a row that is not a formula.
					if (segment.GetLastIndex() < sharedLastRow)
						break;
					int next = row;
					do
					{
						link = columnData.Cells.Items[segment.DataOffset + (next - segment.FirstIndex)].GetLinkIndex();
						if (!ReferenceEquals(links[link].GetFormula(), formula))
							break;
						// The walk follows the chain links down the neighbour column. Reaching
						// past sharedLastRow means every row in the span used the same formula;
						// stopping early rejects the column.
						next = links[link].End + 1;
					}
					while (next <= sharedLastRow);
					if (next <= sharedLastRow)
						break;
				}

				// Blocks smaller than minCells are not shared. Save passes 6, so a 2×2 match of 4
				// cells stays as plain formulas.
				if ((sharedLastRow - row + 1) * (sharedLastColumn - column + 1) >= minCells)
				{
					lastRow = sharedLastRow;
					lastColumn = sharedLastColumn;
					for (int index2 = column; index2 <= sharedLastColumn; index2++)
					{
						positions[index2].LastSharedRow = sharedLastRow;
						positions[index2].AnchorRow = anchorRow;
						positions[index2].AnchorColumn = (short)column;
					}
					return true;
				}
			}
		}
		lastRow = row;
		lastColumn = column;
		return false;
	}

	#endregion
}
