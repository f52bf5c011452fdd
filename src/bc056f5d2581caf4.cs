internal partial class sg_呝 : sg_悀, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_誃, SpreadsheetGear.ITab, sg_粂<sg_呝>
{
	/// <summary>
	/// Reads the sheet's records one at a time. It dispatches on the low byte of each record type
	/// and then checks the full type, because several types share a low byte. The loop stops only
	/// when case 10 sees its end type or case 9 meets a nested substream that is not the handled
	/// object kind. After the loop it re-sorts merge areas if needed, settles autofilter and
	/// calculation settings, and adjusts pane and column flags.
	/// </summary>
	internal void ReadBiffSheet(sg_姷 reader)
	{
		// previousMergeArea and mergeAreasUnsorted span every case-229 record in the sheet, so
		// ordering is checked across records and the single sort after the loop covers them all.
		global::CellRange previousMergeArea = default(global::CellRange);

		bool mergeAreasUnsorted = false;

		isCalculating = true;

		// 16383 is the same last-column index that the column and selection records below widen
		// their ranges to.
		cellStyles.鳮(Owner.쐤(), Owner.ccd(), 16383);

		GetPageSetUp().龻();

		// settings is a new record registered with Book when Book.옂() is true, Book's existing
		// record when Book.죏() is 0, and otherwise null. When it is null, the calculation records
		// (cases 12, 13, 15, 16, 17, 95) are still read, but their values are dropped.
		sg_뎗.StyleRecord settings = null;

		if (Book.옂())
			Book.鳮(settings = new sg_뎗.StyleRecord());
		else if (Book.죏() == 0)
			settings = Book.첋();

		// hasHyperlinks becomes true only through case 184, so case 0 hands ᢝ records to noteTable
		// only after a 184 record whose read returned true.
		bool hasHyperlinks = false;
		Owner.쐤();

		sg_煎 calcEngine = GetCalcEngine();

		// The calc engine is given the reader only when the reader's sg_夈 flag 龻 is set.
		if (((sg_夈)reader).龻)
			calcEngine.鳮(reader);

		// One NumberResult is reused across records. Case 6 fills it with a formula's cached
		// result, and case 7 overwrites its TextValue and stores it again at the reader's current
		// cell.
		sg_啌.NumberResult value = new sg_啌.NumberResult(false);

		reader.鳮(this);

		// Seeded before the first record so that case 60 always has a predecessor type to compare
		// against.
		sg_姷.RecordType previousRecordType = reader.鳮();

		System.Collections.Generic.List<sg_㙽.DrawingObject> selectedDrawings = null;

		int nextColumn = 0;

		bool finished = false;

		while (!finished)
		{
			// A 뉧 record never replaces previousRecordType, so a run of several 뉧 records still
			// sees the type of the record they follow.
			if (reader.鳮() != sg_姷.RecordType.뉧)
			{
				previousRecordType = reader.鳮();
			}
			reader.ꊈ();
			// Only the low 8 bits pick the case. Each case then compares the full type and ignores
			// anything else with that low byte; for example, case 0 serves both ᢝ and 뺊.
			switch ((int)reader.鳮() & 255)
			{
				case 0:
					{
						if (reader.鳮() == sg_姷.RecordType.ᢝ)
						{
							if (hasHyperlinks)
								noteTable.鷝(reader);
						}
						else if (reader.鳮() == sg_姷.RecordType.뺊)
						{
							// The value at offset 8 is read and discarded; the two limits come
							// from offsets 4 and 10.
							int rowLimit = reader.ꨀ(4);
							reader.ꤑ(8);
							int columnLimit = reader.ꤑ(10);
							RowLimit = rowLimit;
							ColumnLimit = columnLimit;
						}
						break;
					}
				case 1:
					{
						if (reader.鳮() == sg_姷.RecordType.ꕕ)
						{
							reader.ꍷ(6);
							reader.黌(0);
						}
						break;
					}
				case 3:
					{
						if (reader.鳮() == sg_姷.RecordType.ⴧ)
						{
							reader.ꍷ(14);
							reader.黌(0);
							// If the Ꙅ check on offset 6 passes, the number in reader.dpt is
							// stored; otherwise the cell gets #NUM!.
							if (reader.Ꙅ(6))
							{
								base.鳮(reader.곍(), reader.ꯞ(), reader.dpt, false);
							}
							else
							{
								base.鷝(reader.곍(), reader.ꯞ(), SpreadsheetGear.ValueError.Num);
							}
						}
						break;
					}
				case 4:
					{
						if (reader.鳮() == sg_姷.RecordType.ἦ)
						{
							reader.ꍷ(8);
							reader.黌(0);
							reader.꾚(6);
							reader.鳮(ref reader.dpu);
							// The text just read is added to the Owner's string table, and the
							// cell receives the returned index.
							ꑦ(reader.곍(), reader.ꯞ(), Owner.뽹().鳮(ref reader.dpu));
							if (reader.ꤑ() == 2)
							{
								reader.맟();
							}
						}
						break;
					}
				case 5:
					{
						if (reader.鳮() == sg_姷.RecordType.ꠢ)
						{
							reader.ꍷ(8);
							reader.黌(0);
							// Byte 6 holds the payload and byte 7 selects its meaning. For
							// example, bytes 1,0 store TRUE, and byte 7 nonzero turns byte 6 into
							// an error value through this.鳮.
							byte boolOrError = reader.ꕕ(6);
							if (reader.ꕕ(7) == 0)
							{
								SetBoolValue(reader.곍(), reader.ꯞ(), boolOrError != 0);
							}
							else
							{
								base.鷝(reader.곍(), reader.ꯞ(), this.鳮((sg_爽)boolOrError));
							}
						}
						break;
					}
				case 6:
					{
						if (reader.鳮() != sg_姷.RecordType.턶 && reader.鳮() != sg_姷.RecordType.툥)
						{
							break;
						}
						reader.ꍷ(22);
						reader.黌(0);
						// Bytes 12 and 13 both being 255 mark a non-numeric cached result, and
						// byte 6 then gives its kind: 0 or 3 go to 웱(), 1 is a boolean, 2 is an
						// error from byte 8, and any other value calls ꃫ(). Otherwise the cached
						// value is a number read from offset 6.
						if (reader.ꆙ(12) != 255 || reader.ꆙ(13) != 255)
						{
							value.鳮(reader, 6);
						}
						else
						{
							switch (reader.ꆙ(6))
							{
								case 0:
								case 3:
									value.웱();
									break;
								case 1:
									value.龻(reader.ꆙ(8) != 0);
									break;
								case 2:
									value.龻(this.鳮((sg_爽)reader.ꆙ(8)));
									break;
								default:
									reader.ꃫ();
									break;
							}
						}
						reader.궼(14);
						// The formula's token length is at offset 20.
						int tokenLength = reader.궼(20);
						reader.낉(22);
						// A 5-byte expression starting with byte 1 or 2 is read as a pointer to a
						// master cell, with row at offset 1 and column at offset 3. Any other
						// expression is parsed directly by the calc engine.
						if (tokenLength != 5 || (reader.ꆙ(0) != 1 && reader.ꆙ(0) != 2))
						{
							this.鳮(reader.곍(), reader.ꯞ(), calcEngine.鳮(tokenLength, reader));
						}
						else
						{
							reader.ꍷ(5);
							int masterRow = reader.궼(1);
							int masterColumn = reader.궼(3);
							// For example, at cell (12,2) with master (10,2), the cell just refers
							// to 뜒(10,2). Only the master cell itself goes on to read the shared
							// or table record.
							if (masterRow != reader.곍() || masterColumn != reader.ꯞ())
							{
								this.鳮(reader.곍(), reader.ꯞ(), 뜒(masterRow, masterColumn));
							}
							else
							{
								// The record after the formula is consumed here, so the main
								// loop's next ꊈ() moves past it without dispatching it. It must be
								// of type 龻, 爽 or 1212, or ꃫ() is called.
								reader.ꊈ();
								bool isShared = reader.鳮() == sg_姷.RecordType.龻;
								bool isTable = reader.鳮() == sg_姷.RecordType.爽;
								if (!isShared && !isTable && reader.鳮() != (sg_姷.RecordType)1212)
								{
									reader.ꃫ();
								}
								global::CellRange formulaRange = default(global::CellRange);
								if (!isTable)
								{
									// For non-table records the range is read with rows as 16-bit
									// values at offsets 0 and 2 and columns as bytes at 4 and 5.
									reader.ꍷ(6);
									formulaRange.黌(reader.궼(0));
									formulaRange.龻(reader.궼(2));
									formulaRange.鳮((int)reader.ꕕ(4));
									formulaRange.鷝((int)reader.ꕕ(5));
									reader.낉(6);
								}
								// For a table record formulaRange is still the default value at
								// this point, since it is filled only later in the table branch.
								if (!formulaRange.궼())
								{
									reader.ꃫ();
								}
								if (isShared)
								{
									reader.ꍷ(6);
									reader.궼(0);
									reader.낉(6);
								}
								else if (!isTable)
								{
									reader.꾚(2);
								}
								if (isTable)
								{
									reader.ꍷ(16);
									int firstRow = reader.궼(0);
									int lastRow = reader.궼(2);
									int firstColumn = reader.ꕕ(4);
									int lastColumn = reader.ꕕ(5);
									formulaRange.ꆙ(firstRow, firstColumn, lastRow, lastColumn);
									formulaRange.daa.鷝(-1, -1);
									if (!sg_鞕.鳮(firstRow, firstColumn, lastRow, lastColumn))
									{
										reader.ꃫ();
									}
									// Option bits: 12 nonzero gives hasInput, (options & 12) == 4
									// clears isNotRowOnly, 16 and 32 mark deleted inputs. For
									// example, options 4 gives hasInput true and isNotRowOnly
									// false, and options 12 gives both true.
									int tableOptions = reader.궼(6);
									bool hasInput = (tableOptions & 12) != 0;
									bool isNotRowOnly = (tableOptions & 12) != 4;
									bool rowInputDeleted = (tableOptions & 16) != 0;
									bool columnInputDeleted = (tableOptions & 32) != 0;
									int rowInputRow = reader.궼(8);
									int rowInputColumn = reader.궼(10);
									int columnInputRow = reader.궼(12);
									int columnInputColumn = reader.궼(14);
									CellReference rowInput;
									CellReference columnInput;
									// An input column of 65535 means no input cell, so the
									// reference stays default and that input is also flagged as
									// deleted.
									if (rowInputColumn != 65535)
									{
										rowInput = new CellReference(rowInputRow, rowInputColumn);
									}
									else
									{
										rowInput = default(CellReference);
										rowInputDeleted = true;
									}
									if (columnInputColumn != 65535)
									{
										columnInput = new CellReference(columnInputRow, columnInputColumn);
									}
									else
									{
										columnInput = default(CellReference);
										columnInputDeleted = true;
									}
									this.鳮(reader.곍(), reader.ꯞ(), calcEngine.鳮(this, reader.곍(), reader.ꯞ(), firstRow, firstColumn, lastRow, lastColumn, rowInput, columnInput, hasInput, isNotRowOnly, rowInputDeleted, columnInputDeleted));
								}
								else
								{
									// Shared and 1212 records carry their own token length, which
									// replaces the one from the formula record.
									tokenLength = reader.맟();
								}
								if (!isTable)
								{
									sg_啌.ArgumentInfo formula;
									if (isShared)
									{
										formula = calcEngine.鳮(tokenLength, reader, formulaRange);
									}
									else
									{
										formula = calcEngine.鳮(tokenLength, reader);
									}
									this.鳮(reader.곍(), reader.ꯞ(), formula);
								}
							}
						}

						// Runs for every formula record that reaches this point, including table
						// formulas, so the cell keeps the cached value read at the top of the
						// case.
						this.鳮(reader.곍(), reader.ꯞ(), value);

						break;
					}
				case 7:
					{
						if (reader.鳮() == sg_姷.RecordType.剿)
						{
							// The string fills the shared NumberResult's TextValue, so it lands on
							// whatever cell the reader currently reports.
							reader.鳮(ref value.TextValue);
							value.죏();
							this.鳮(reader.곍(), reader.ꯞ(), value);
						}
						break;
					}
				case 8:
					{
						if (reader.鳮() == sg_姷.RecordType.䑾)
						{
							reader.ꍷ(16);
							int row = reader.궼(0);
							int columnLimit = reader.궼(4);
							if (!sg_鞕.黌(row) || !sg_鞕.龻(columnLimit))
							{
								reader.ꃫ();
							}
							// Masking with 32767 drops the top bit of the 16-bit height field.
							int height = reader.궼(6) & 32767;
							int rowOptions = reader.궼(12);
							int styleData = reader.궼(14);

							// The low three option bits become the base flag value, and any
							// nonzero value turns on windowOptions.鷝.
							ExtendedColumnFlags flags = (ExtendedColumnFlags)(rowOptions & 7);

							if (flags != 0)
								windowOptions.鷝(true);

							if ((rowOptions & 16) != 0)
								flags |= ExtendedColumnFlags.黌;

							if ((rowOptions & 32) != 0)
								flags |= ExtendedColumnFlags.鷝;

							if ((rowOptions & 64) != 0)
								flags |= ExtendedColumnFlags.龻;

							if ((styleData & 4096) != 0)
								flags |= ExtendedColumnFlags.BestFit;

							if ((styleData & 8192) != 0)
								flags |= ExtendedColumnFlags.Phonetic;

							// A zero height is replaced by the default from ColumnFlags.ꆙ(), and
							// the row also gets the 鷝 flag.
							if (height == 0)
							{
								height = ColumnFlags.ꆙ();
								flags |= ExtendedColumnFlags.鷝;
							}

							rowFlags.ꠢ(row, (ushort)flags);

							ColumnFlags.ꠢ(row, height);

							// With option bit 128, the low 12 bits of styleData index the reader's
							// style table. For example, styleData 0x1005 gives style 5 plus
							// BestFit. The style is applied unless its ꍷ() is true.
							if ((rowOptions & 128) != 0)
							{
								int styleIndex = styleData & 4095;
								sg_땵 rowStyle = reader.dpq.ꑦ.鳮(styleIndex);
								if (!rowStyle.ꍷ())
								{
									cellStore.鷝(row, rowStyle);
								}
							}
						}
						break;
					}
				case 9:
					{
						if (reader.鳮() != sg_姷.RecordType.Ꙅ)
						{
							break;
						}
						// The first field must be 1536, and the second gives the substream type.
						if (reader.맟() != 1536)
						{
							reader.ꃫ();
						}
						sg_夈.yg substreamType = (sg_夈.yg)reader.맟();
						if (substreamType == sg_夈.yg.龻)
						{
							// When objects are read and the drawing list accepts the substream, it
							// is left to that list. Otherwise the records are skipped up to the
							// next 쐤, and a nested Ꙅ first calls ꃫ().
							if (Book.ReadObjects && GetCachedNotifier().鷝(reader))
							{
								break;
							}
							sg_姷.RecordType skipped;
							do
							{
								reader.ꊈ();
								skipped = reader.鳮();
							}
							while (skipped != sg_姷.RecordType.쐤 && skipped != sg_姷.RecordType.Ꙅ);
							if (skipped == sg_姷.RecordType.Ꙅ)
							{
								reader.ꃫ();
							}
							break;
						}
						// Any other substream type calls ꃫ() and ends the sheet read.
						reader.ꃫ();
						finished = true;
						break;
					}
				case 10:
					{
						if (reader.鳮() == sg_姷.RecordType.쐤)
						{
							// The drawings collected by case 237 are handed over only here, once
							// the end record is reached.
							sheetOptions.鳮(selectedDrawings);
							TrimColumns();
							finished = true;
						}
						break;
					}
				case 12:
					{
						if (reader.鳮() == (sg_姷.RecordType)12)
						{
							ushort iterationCount = reader.맟();
							if (settings != null)
							{
								settings.鳮((int)iterationCount);
							}
						}
						break;
					}
				case 13:
					{
						if (reader.鳮() == sg_姷.RecordType.ꯞ)
						{
							// The mode is checked with sg_鞕 before use. Book.똣() follows only when
							// settings exists.
							SpreadsheetGear.Calculation calculation = (SpreadsheetGear.Calculation)(short)reader.맟();
							if (!sg_鞕.鳮(calculation))
							{
								reader.ꃫ();
							}
							if (settings != null)
							{
								settings.鷝 = calculation;
								Book.똣();
							}
						}
						break;
					}
				case 15:
					{
						if (reader.鳮() == sg_姷.RecordType.䃂)
						{
							SpreadsheetGear.ReferenceStyle referenceStyle = (SpreadsheetGear.ReferenceStyle)reader.뜒();
							if (!sg_鞕.鳮(referenceStyle))
							{
								reader.ꃫ();
							}
							if (settings != null)
							{
								settings.ꆙ = referenceStyle;
							}
						}
						break;
					}
				case 16:
					{
						if (reader.鳮() == sg_姷.RecordType.붛 && settings != null && reader.똣())
						{
							// MaxChange is written to Book directly, but only when there is a
							// settings record and reader.똣() succeeds.
							Book.MaxChange = reader.dpt;
						}
						break;
					}
				case 17:
					{
						if (reader.鳮() == sg_姷.RecordType.ḷ)
						{
							bool iterate = reader.뮽();
							if (settings != null)
							{
								settings.黌 = iterate;
							}
						}
						break;
					}
				case 18:
					{
						if (reader.鳮() == sg_姷.RecordType.㬨)
						{
							IsFrozen = reader.뮽();
						}
						break;
					}
				case 19:
					{
						if (reader.鳮() == sg_姷.RecordType.㖎)
						{
							ushort password = reader.맟();
							// A zero password leaves protection untouched.
							if (password != 0)
							{
								벬().鳮((int)password);
							}
						}
						break;
					}
				case 20:
					{
						if (reader.鳮() == sg_姷.RecordType.훐)
						{
							GetPageSetUp().黌(reader);
						}
						break;
					}
				case 21:
					{
						if (reader.鳮() == sg_姷.RecordType.콘)
						{
							GetPageSetUp().鷝(reader);
						}
						break;
					}
				case 26:
					{
						if (reader.鳮() == sg_姷.RecordType.粂)
						{
							viewSettings.鳮(reader);
						}
						break;
					}
				case 27:
					{
						if (reader.鳮() == sg_姷.RecordType.ᦌ)
						{
							printOptions.鳮(reader);
						}
						break;
					}
				case 28:
					{
						if (reader.鳮() == sg_姷.RecordType.ⰸ && Book.ReadObjects)
						{
							GetCachedNotifier().黌(reader);
						}
						break;
					}
				case 29:
					{
						if (reader.鳮() == sg_姷.RecordType.䬇)
						{
							SheetHandle view = sheetOptions;
							SheetHandle.SectionId pane = (SheetHandle.SectionId)reader.둅();
							int activeRow = reader.맟();
							int activeColumn = reader.맟();
							ushort activeIndex = reader.맟();
							ushort areaCount = reader.맟();
							// activeIndex must be below areaCount, so an area count of 0 always
							// fails this check.
							if (!SheetHandle.鳮(pane) || !sg_鞕.龻(activeRow, activeColumn) || activeIndex >= areaCount)
							{
								reader.ꃫ();
							}
							int firstRow = reader.맟();
							int lastRow = reader.맟();
							int firstColumn = reader.둅();
							int lastColumn = reader.둅();
							CellRange activeCell;
							CellRange selection;
							// A single one-cell area becomes both the selection and the active
							// cell.
							if (areaCount == 1 && firstRow == lastRow && firstColumn == lastColumn)
							{
								selection = activeCell = new CellRange(this, firstRow, firstColumn);
							}
							else
							{
								global::CellRange[] areas = new global::CellRange[(int)areaCount];
								int areaIndex = 0;
								while (true)
								{
									// Narrow limits are widened to the full grid. For example,
									// rows 0..65535 become 0..1048575, and columns 0..255 become
									// 0..16383.
									if (firstRow == 0)
									{
										if (lastRow == 16383 || lastRow == 65535)
										{
											lastRow = 1048575;
										}
									}
									if (firstColumn == 0 && lastColumn == 255)
									{
										lastColumn = 16383;
									}
									if (!sg_鞕.鳮(firstRow, firstColumn, lastRow, lastColumn))
									{
										reader.ꃫ();
									}
									areas[areaIndex].ꆙ(firstRow, firstColumn, lastRow, lastColumn);
									areaIndex++;
									if (areaIndex == (int)areaCount)
									{
										break;
									}
									firstRow = reader.맟();
									lastRow = reader.맟();
									firstColumn = reader.둅();
									lastColumn = reader.둅();
								}
								selection = (areaCount == 1) ? new CellRange(this, areas[0]) : new CellRange.MultiAreaRange(this, areas);
								// An active cell outside the selection is moved to the top-left
								// cell of the first area.
								if (!selection.鳮(activeRow, activeColumn))
								{
									activeRow = ((SpreadsheetGear.IRange)selection).Areas[0].Row;
									activeColumn = ((SpreadsheetGear.IRange)selection).Areas[0].Column;
								}
								activeCell = new CellRange(this, activeRow, activeColumn);
							}
							view.黌(pane).鳮(activeCell, (int)activeIndex, selection, false);
						}
						break;
					}
				case 33:
					{
						if (reader.鳮() == sg_姷.RecordType.龻)
						{
							// This record type is not accepted outside a formula and goes to ꃫ().
							reader.ꃫ();
						}
						break;
					}
				case 37:
					{
						if (reader.鳮() == sg_姷.RecordType.뫎)
						{
							ushort rowOptions = reader.맟();
							int height = reader.맟();
							ExtendedColumnFlags flags = 0;
							// Bits 1, 2, 4 and 8 map to 龻, 鷝, BestFit and Phonetic. A zero height
							// becomes 255 and adds 鷝, as in case 8.
							if ((rowOptions & 1) != 0)
							{
								flags = ExtendedColumnFlags.龻;
							}
							if ((rowOptions & 2) != 0)
							{
								flags |= ExtendedColumnFlags.鷝;
							}
							if ((rowOptions & 4) != 0)
							{
								flags |= ExtendedColumnFlags.BestFit;
							}
							if ((rowOptions & 8) != 0)
							{
								flags |= ExtendedColumnFlags.Phonetic;
							}
							if (height == 0)
							{
								height = 255;
								flags |= ExtendedColumnFlags.鷝;
							}
							rowFlags.ꍷ((ushort)flags);
							ColumnFlags.ꍷ(height);
						}
						break;
					}
				case 38:
					{
						if (reader.鳮() == (sg_姷.RecordType)38)
						{
							((sg_夈)reader).鳮(ref GetPageSetUp().LeftMarginInches);
						}
						break;
					}
				case 39:
					{
						if (reader.鳮() == sg_姷.RecordType.䊠)
						{
							((sg_夈)reader).鳮(ref GetPageSetUp().노);
						}
						break;
					}
				case 40:
					{
						if (reader.鳮() == sg_姷.RecordType.琛)
						{
							((sg_夈)reader).鳮(ref GetPageSetUp().뉧);
						}
						break;
					}
				case 41:
					{
						if (reader.鳮() == sg_姷.RecordType.ꤑ)
						{
							((sg_夈)reader).鳮(ref GetPageSetUp().BottomMarginInches);
						}
						break;
					}
				case 42:
					{
						if (reader.鳮() == sg_姷.RecordType.㨹)
						{
							GetPageSetUp().꺫 = reader.뮽();
						}
						break;
					}
				case 43:
					{
						if (reader.鳮() == sg_姷.RecordType.㥊)
						{
							GetPageSetUp().궼 = reader.뮽();
						}
						break;
					}
				case 60:
					{
						if (reader.鳮() != sg_姷.RecordType.뉧)
						{
							break;
						}
						// A 뉧 record's target depends on the type it follows: drawing data after
						// 236, 93, 甊 or 쐤, printer settings after 㝬, and ignored otherwise.
						if (previousRecordType == (sg_姷.RecordType)236 || previousRecordType == (sg_姷.RecordType)93 || previousRecordType == sg_姷.RecordType.甊 || previousRecordType == sg_姷.RecordType.쐤)
						{
							if (Book.ReadObjects)
							{
								sg_㙽.DrawingObject.DrawingList.ExtensionWriter.鷝(GetCachedNotifier(), reader.鷝());
							}
						}
						else if (previousRecordType == sg_姷.RecordType.㝬)
						{
							GetPageSetUp().AppendPrinterSettings(reader);
						}
						break;
					}
				case 62:
					{
						if (reader.鳮() == sg_姷.RecordType.繠)
						{
							SheetHandle view = sheetOptions;
							SheetHandle.SheetViewFlags viewFlags = (SheetHandle.SheetViewFlags)reader.맟();
							// The mask 63999 clears bits 512 and 1024 of the stored flags.
							view.paneOptions = (viewFlags & (SheetHandle.SheetViewFlags)63999);
							view.ꤑ((int)reader.맟());
							view.ꠢ((int)reader.맟());
							view.ꨀ((int)reader.뜒());
							reader.꾚(2);
							view.reservedFlags = reader.맟();
							view.zoomScale = reader.맟();
						}
						break;
					}
				case 65:
					{
						if (reader.鳮() == (sg_姷.RecordType)65)
						{
							sheetOptions.frozenSplit.黌 = reader.맟();
							sheetOptions.frozenSplit.龻 = reader.맟();
							sheetOptions.frozenSplit.鷝((int)reader.맟());
							sheetOptions.frozenSplit.鳮((int)reader.둅());
							// One byte between the split fields and the active pane is skipped.
							reader.꾚(1);
							SheetHandle.SectionId activePane = (SheetHandle.SectionId)reader.맟();
							if (!SheetHandle.鳮(activePane))
							{
								reader.ꃫ();
							}
							sheetOptions.龻(activePane);
						}
						break;
					}
				case 77:
					{
						if (reader.鳮() == sg_姷.RecordType.㝬)
						{
							GetPageSetUp().龻(reader);
						}
						break;
					}
				case 85:
					{
						if (reader.鳮() == sg_姷.RecordType.뮽)
						{
							int defaultWidth = reader.맟();
							if (defaultWidth != 0)
							{
								// For example, a width of 8 stores 8*256+365 = 2413. A zero width
								// changes nothing.
								ColumnFormats.ꍷ(defaultWidth * 256 + 365);
								hasSelectionRange = true;
							}
						}
						break;
					}
				case 93:
					{
						if (reader.鳮() == (sg_姷.RecordType)93)
						{
							// The record is checked for a length above 6 and the three leading
							// 16-bit values 21, 18 and 15 before isHidden is set. It still goes to
							// the drawing list when objects are read.
							if (reader.ꤑ() > 6 && reader.궼(0) == 21 && reader.궼(2) == 18 && reader.궼(4) == 15)
							{
								isHidden = true;
							}
							if (Book.ReadObjects)
							{
								GetCachedNotifier().龻(reader);
							}
						}
						break;
					}
				case 95:
					{
						if (reader.鳮() == sg_姷.RecordType.䙜)
						{
							bool saveRecalc = reader.뮽();
							if (settings != null)
							{
								settings.eui = saveRecalc;
							}
						}
						break;
					}
				case 98:
					{
						if (reader.鳮() == sg_姷.RecordType.䳥)
						{
							this.鷝(reader);
						}
						break;
					}
				case 125:
					{
						if (reader.鳮() == sg_姷.RecordType.노)
						{
							reader.ꍷ(10);
							int firstColumn = reader.궼(0);
							int lastColumn = reader.궼(2);
							int width = reader.궼(4);
							reader.龻(6);
							int columnOptions = reader.궼(8);

							// Columns skipped between the previous column record and this one get
							// the default style. For example, records 0..3 and then 6..6 give
							// columns 4..5 the style from cellStyles.ꆙ().
							if (firstColumn > nextColumn)
								cellStyles.鷝(nextColumn, firstColumn - 1, cellStyles.ꆙ());

							// A last column of 256 also sets a style through cellStyles.鷝 and is
							// widened before validation. A last column of 255 is widened only
							// after the flag bits are read.
							if (lastColumn == 256)
							{
								cellStyles.鷝(reader.낉());
								lastColumn = 16383;
							}

							if (!sg_鞕.ꂪ(firstColumn, lastColumn))
								reader.ꃫ();

							// Bits 8 to 10 form the base flags, and any nonzero value turns on
							// windowOptions.鳮.
							ColumnFlags2 flags = (ColumnFlags2)(columnOptions >> 8 & 7);

							if (flags != 0)
								windowOptions.鳮(true);

							if ((columnOptions & 1) != 0)
								flags |= ColumnFlags2.鷝;

							if ((columnOptions & 2) != 0)
								flags |= ColumnFlags2.龻;

							if ((columnOptions & 4) != 0)
								flags |= ColumnFlags2.BestFit;

							if ((columnOptions & 8) != 0)
								flags |= ColumnFlags2.Phonetic;

							if ((columnOptions & 4096) != 0)
								flags |= ColumnFlags2.黌;

							if (lastColumn == 255)
								lastColumn = 16383;

							cellStyles.鷝(firstColumn, lastColumn, reader.낉());

							// A zero width keeps the column's existing width and marks it with 鷝.
							if (width != 0)
								ColumnFormats.黌(firstColumn, lastColumn, width);
							else
								flags |= ColumnFlags2.鷝;

							columnFlags.黌(firstColumn, lastColumn, (ushort)flags);

							// nextColumn drives the gap fill on the next column record.
							nextColumn = lastColumn + 1;
						}
						break;
					}
				case 126:
					{
						if (reader.鳮() == sg_姷.RecordType.䎏)
						{
							reader.ꍷ(10);
							reader.黌(0);
							if (reader.dqq(6) == 0)
							{
								base.鳮(reader.곍(), reader.ꯞ(), reader.dpt, false);
							}
							else
							{
								base.鷝(reader.곍(), reader.ꯞ(), SpreadsheetGear.ValueError.Num);
							}
						}
						else if (reader.鳮() == sg_姷.RecordType.ꊈ)
						{
							if (drawingLayer != null)
							{
								drawingLayer.黌(reader);
							}
						}
						break;
					}
				case 128:
					{
						if (reader.鳮() == sg_姷.RecordType.퓲)
						{
							windowOptions.鳮(reader);
						}
						break;
					}
				case 129:
					{
						if (reader.鳮() == sg_姷.RecordType.舜)
						{
							ushort sheetFlags = reader.맟();
							isSelected = ((sheetFlags & 1) != 0);
							isRightToLeft = ((sheetFlags & 16384) != 0);
							isCompact = ((sheetFlags & 32768) != 0);
							windowOptions.HasOutline = ((sheetFlags & 32) != 0);
							windowOptions.SummaryRowBelow = ((sheetFlags & 64) != 0);
							windowOptions.SummaryColumnRight = ((sheetFlags & 128) != 0);
							GetPageSetUp().FitToPagesEnabled = ((sheetFlags & 256) != 0);
							sheetOptions.SetShowOutlineSymbols((sheetFlags & 1536) == 1024);
						}
						break;
					}
				case 130:
					{
						if (reader.鳮() == sg_姷.RecordType.퐃)
						{
							GetPageSetUp().GridlinesSet = reader.뮽();
						}
						break;
					}
				case 131:
					{
						if (reader.鳮() == sg_姷.RecordType.헡)
						{
							GetPageSetUp().HorizontallyCentered = reader.뮽();
						}
						break;
					}
				case 132:
					{
						if (reader.鳮() == sg_姷.RecordType.箓)
						{
							GetPageSetUp().VerticallyCentered = reader.뮽();
						}
						break;
					}
				case 153:
					{
						if (reader.鳮() == sg_姷.RecordType.冐)
						{
							ushort standardWidth = reader.맟();
							if (standardWidth != 0)
							{
								ColumnFormats.ꍷ((int)standardWidth);
								hasSelectionRange = true;
							}
							else
							{
								ref sg_죏 flagsRef = ref columnFlags;
								// A zero standard width only ORs bit 8 into the column flags'
								// value.
								flagsRef.ꍷ(flagsRef.ꆙ() | 8);
							}
						}
						break;
					}
				case 155:
					{
						if (reader.鳮() == sg_姷.RecordType.쮜)
						{
							autoFilterActive = true;
						}
						break;
					}
				case 157:
					{
						if (reader.鳮() == sg_姷.RecordType.ꆙ)
						{
							int filterCount = reader.맟();
							global::CellRange filterRange;
							sg_啌.諄 filterName;
							// The filter is built only if the filter name and range resolve and
							// the range's ꆙ() equals the record's count. Otherwise the autofilter
							// is switched off and the resolved name gets ꤑ().
							if (this.鳮(out filterName, out filterRange) && filterRange.ꆙ() == filterCount)
							{
								drawingLayer = new AutoFilterImpl(this, filterRange);
							}
							else
							{
								autoFilterActive = false;
								if (filterName != null)
								{
									filterName.ꤑ();
								}
							}
						}
						break;
					}
				case 158:
					{
						// drawingLayer is set only by case 157, so records here and in case 126
						// that come before it are ignored.
						if (reader.鳮() == sg_姷.RecordType.ꂪ && drawingLayer != null)
						{
							drawingLayer.鷝(reader);
						}
						break;
					}
				case 160:
					{
						if (reader.鳮() == sg_姷.RecordType.䨘)
						{
							int numerator = reader.맟();
							int denominator = reader.맟();
							// For example, 3/4 gives a zoom of 75.
							sheetOptions.zoomScale = (ushort)(numerator * 100 / denominator);
						}
						break;
					}
				case 161:
					{
						if (reader.鳮() == sg_姷.RecordType.䯶)
						{
							GetPageSetUp().ReadPageSetupRecord(reader);
						}
						break;
					}
				case 170:
					{
						if (reader.鳮() == sg_姷.RecordType.磆)
						{
							// Every record up to the next 禵 is consumed without being dispatched.
							do
							{
								reader.ꊈ();
							}
							while (reader.鳮() != sg_姷.RecordType.禵);
						}
						break;
					}
				case 176:
					{
						if (reader.鳮() == sg_姷.RecordType.꺫)
						{
							mergeCells.鳮(reader);
						}
						break;
					}
				case 178:
					{
						if (reader.鳮() == sg_姷.RecordType.쉆)
						{
							dataValidations.鳮(reader);
						}
						break;
					}
				case 182:
					{
						if (reader.鳮() == sg_姷.RecordType.甊)
						{
							if (Book.ReadObjects)
							{
								GetCachedNotifier().ꂪ(reader);
							}
						}
						break;
					}
				case 184:
					{
						if (reader.鳮() == sg_姷.RecordType.ឮ)
						{
							hasHyperlinks = noteTable.鳮(reader);
						}
						break;
					}
				case 186:
					{
						if (reader.鳮() == sg_姷.RecordType.袥 && Book.ReadVBA)
						{
							reader.鳮(ref SheetName);
						}
						break;
					}
				case 189:
					{
						if (reader.鳮() == (sg_姷.RecordType)189)
						{
							reader.ꍷ(4);
							int row = reader.궼(0);
							int column = reader.궼(2);
							// Each cell takes 6 bytes after a 4-byte header. For example, a length
							// of 24 gives (24-4)/6 = 3 cells, columns c to c+2.
							int lastColumn = column + ((reader.ꤑ() - 4) / 6 - 1);
							if (!sg_鞕.黌(row) || !sg_鞕.ꂪ(column, lastColumn))
							{
								reader.ꃫ();
							}
							int offset = 4;

							while (column <= lastColumn)
							{
								reader.龻(offset);
								this.鳮(row, column, reader.낉());
								// Each cell's 2-byte style comes first, then its number, with the
								// same #NUM! rule as case 126.
								if (reader.dqq(offset + 2) == 0)
								{
									base.鳮(row, column, reader.dpt, false);
								}
								else
								{
									base.鷝(row, column, SpreadsheetGear.ValueError.Num);
								}
								column++;
								offset += 6;
							}
						}
						break;
					}
				case 190:
					{
						if (reader.鳮() == (sg_姷.RecordType)190)
						{
							reader.ꍷ(4);
							int row = reader.궼(0);
							int column = reader.ꆙ(2);
							// Each cell takes 2 bytes of style only. For example, a length of 12
							// gives (8>>1)-2 = 2, so columns c to c+2.
							int lastColumn = column + (reader.ꤑ() - 4 >> 1) - 2;
							int offset = 4;

							while (column <= lastColumn)
							{
								reader.龻(offset);
								this.鳮(row, column, reader.낉());
								column++;
								offset += 2;
							}
						}
						else if (reader.鳮() == sg_姷.RecordType.셗)
						{
							dataValidations.鷝(reader);
						}
						break;
					}
				case 214:
					{
						if (reader.鳮() == sg_姷.RecordType.䕭)
						{
							reader.ꍷ(8);
							reader.黌(0);
							reader.꾚(6);
							reader.鳮(ref reader.dpu);
							sg_ꝴ richText = new sg_ꝴ(ref reader.dpu);
							int runCount = (int)reader.맟();
							// The format runs are read against the text's ꍷ(), and the text and
							// runs are stored together to get one string index.
							sg_ꝴ.FormatRun[] runs = reader.鳮(ref runCount, richText.ꍷ());
							int stringIndex = Owner.뽹().鳮(ref richText, runs);
							ꑦ(reader.곍(), reader.ꯞ(), stringIndex);
						}
						break;
					}
				case 229:
					{
						if (reader.鳮() != (sg_姷.RecordType)229)
						{
							break;
						}
						// Areas are appended after the ones already stored, so the index continues
						// across records and only the first area in the sheet skips the order
						// check.
						int areaIndex = pageBreaks.鷝();
						int areaEnd = areaIndex + (int)reader.맟();
						pageBreaks.黌(areaEnd);
						global::CellRange mergeArea = default(global::CellRange);
						for (; areaIndex < areaEnd; areaIndex++)
						{
							mergeArea.黌((int)reader.맟());
							mergeArea.龻((int)reader.맟());
							mergeArea.鳮((int)reader.맟());
							mergeArea.鷝((int)reader.맟());
							if (!mergeArea.궼())
							{
								reader.ꃫ();
							}
							// An area that compares below its predecessor marks the list as
							// unsorted, to be sorted once after the loop.
							if (areaIndex != 0 && previousMergeArea.鳮(mergeArea) > 0)
							{
								mergeAreasUnsorted = true;
							}
							pageBreaks.鳮(mergeArea);
							previousMergeArea = mergeArea;
						}
						break;
					}
				case 236:
					{
						if (reader.鳮() == (sg_姷.RecordType)236 && Book.ReadObjects)
						{
							sg_㙽.DrawingObject.DrawingList.ExtensionWriter.鷝(GetCachedNotifier(), reader.鷝());
						}
						break;
					}
				case 237:
					{
						if (reader.鳮() == (sg_姷.RecordType)237 && Book.ReadObjects)
						{
							reader.꾚(8);
							int drawingCount = reader.렁();
							reader.꾚(8);
							sg_㙽.DrawingObject.DrawingList drawings = GetCachedNotifier();
							for (int i = 0; i < drawingCount; i++)
							{
								int drawingId = reader.렁();
								// Ids with no matching drawing are skipped. The list is created
								// only when a match exists, so it can stay null.
								sg_㙽.DrawingObject drawing = drawings.鷝(drawingId);
								if (drawing != null)
								{
									if (selectedDrawings == null)
									{
										selectedDrawings = new System.Collections.Generic.List<sg_㙽.DrawingObject>();
									}
									selectedDrawings.Add(drawing);
								}
							}
						}
						break;
					}
				case 253:
					{
						if (reader.鳮() == (sg_姷.RecordType)253)
						{
							reader.ꍷ(10);
							reader.黌(0);
							// The 32-bit shared string index at offset 6 is resolved through the
							// reader and set on the row's column storage.
							uint sharedStringIndex = reader.꺫(6);
							꺫(reader.ꯞ())[reader.ꯞ()].鷝(reader.곍(), reader.ꊈ((int)sharedStringIndex), true);
						}
						break;
					}
				default:
					{
						break;
					}
			}
		}
		// The sort runs only when case 229 found an out-of-order area.
		if (mergeAreasUnsorted)
		{
			pageBreaks.黌();
		}

		UpdateAutoFilterActive();

		if (settings != null)
			Book.鳮(settings);

		// A 곍 array of exactly 8224 entries is dropped to null.
		if (eventHandlers != null && eventHandlers.곍 != null && eventHandlers.곍.Length == 8224)
			eventHandlers.곍 = null;

		// When both split values are zero, bit 8 (mask 65527) is cleared from the pane flags.
		if ((sheetOptions.frozenSplit.黌 | sheetOptions.frozenSplit.龻) == 0)
			sheetOptions.paneOptions &= (SheetHandle.SheetViewFlags)65527;

		// Columns whose span value differs from the default ꆙ() get bit 32 set, since mask 65503
		// covers every bit except 32.
		for (int i = 0; i < ColumnFormats.ꂪ(); i++)
		{
			sg_죏.ColumnSpan span = ColumnFormats.ꠢ()[i];
			if (span.龻() != ColumnFormats.ꆙ())
				columnFlags.鷝(span.鷝(), span.黌(), 65503, 32);
		}

		isCalculating = false;
	}
}
