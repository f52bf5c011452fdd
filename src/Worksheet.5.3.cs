internal partial class Worksheet : 戅, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, 豱, SpreadsheetGear.ITab, 糣<Worksheet>
{
	/// <summary>
	/// Reads delimited text into sheet cells and writes a block of cells back out as delimited
	/// text; both methods are static, and the only state they share is the lazily built character
	/// map.
	/// </summary>
	internal class CsvCodec
	{
		/// <summary>
		/// Stays null until GetWindows1252Map first runs, then holds 27 character-to-byte pairs
		/// that Export uses for characters of 0x100 and above when it is not writing UTF-8.
		/// </summary>
		private static System.Collections.Generic.Dictionary<char, byte> windows1252Map;

		/// <summary>
		/// Collects characters into text until the delimiter, CR, LF or end of input, then stores
		/// the collected field at (row, column); row and column start at 0, a delimiter moves one
		/// column right, and CR or LF starts a new row at column 0.
		/// </summary>
		internal static void Import(Worksheet sheet, CharReader reader, char delimiter)
		{
			int row = 0;
			int column = 0;
			sg_ꝴ text = sheet.Book.esa;
			text.ꆙ(0);
			// Both flags are passed by ref to sg_ꝴ.鳮 for every stored character and then handed to
			// the cell store with the field; they are cleared at each field end, so they never
			// carry over into the next field.
			bool firstFlag = false;
			bool secondFlag = false;
			int ch;
			// The loop runs while ch >= 0, so the end-of-input value -1 still passes once through
			// the field-end branch and the last field is stored even without a trailing line
			// break.
			do
			{
				ch = reader.Read();
				if (ch == -1 || ch == 10 || ch == 13 || ch == (int)delimiter)
				{
					// With a zero ꍷ() nothing is stored, so a trailing line break after row
					// 1048575 leaves row 1048576 with an empty field and no error; the same row
					// with pending text throws, as does any row above 1048576 or any column above
					// 16383.
					if (row > 1048575 && text.ꍷ() != 0 || row > 1048576 || column > 16383)
					{
						throw new System.IO.IOException("File too big.");
					}
					if (text.ꍷ() != 0)
					{
						// A field whose first character is an apostrophe goes to the by-ref
						// overload of 鳮; every other field goes to the overload that takes A1
						// style and the two flags.
						if (text.ꂪ(0) == '\'')
						{
							sheet.鳮(row, column, ref text);
						}
						else
						{
							bool ignored;
							sheet.鳮(row, column, text, SpreadsheetGear.ReferenceStyle.A1, firstFlag, secondFlag, out ignored, false);
						}
					}
					text.ꆙ(0);
					firstFlag = (secondFlag = false);
					// A delimiter only advances the column; CR and LF are handled separately
					// below, so "a,b" puts a at column 0 and b at column 1.
					if (ch == (int)delimiter)
					{
						column++;
					}
					if (ch == 13 || ch == 10)
					{
						row++;
						column = 0;
						// A CR followed by an LF counts as one row break: when 鷝() returns 10
						// right after a CR, that LF is read here and not seen again. For example,
						// "a\r\nb" puts a at (0,0) and b at (1,0), with no empty row between them.
						if (ch == 13 && reader.鷝() == 10)
						{
							reader.Read();
						}
					}
				}
				else if (ch == 34 && text.ꆙ())
				{
					do
					{
						ch = reader.Read();
						if (ch == -1)
						{
							// Input that ends inside quotes sets ch to 0 so the outer loop keeps
							// going; the next Read then returns -1, and the field is stored
							// through the field-end branch.
							ch = 0;
							break;
						}
						// Two quotes in a row add one quote character and keep the section open,
						// while a lone quote closes it. For example, "a""b" yields a"b.
						if (ch == 34)
						{
							if (reader.鷝() != 34)
							{
								break;
							}
							reader.Read();
						}
						// Characters past 32767 are dropped, as are NUL and CR inside quotes; LF
						// is kept, so a CR LF pair inside quotes is stored as LF alone.
						if (text.ꍷ() < 32767 && ch != 0 && ch != 13)
						{
							sg_ꝴ.鳮((char)ch, ref firstFlag, ref secondFlag);
							text.龻((char)ch);
						}
					}
					while (ch != -1);
				}
				else if (text.ꍷ() < 32767 && ch != 0)
				{
					sg_ꝴ.鳮((char)ch, ref firstFlag, ref secondFlag);
					text.龻((char)ch);
				}
			}
			while (ch >= 0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		private static System.Collections.Generic.Dictionary<char, byte> GetWindows1252Map()
		{
			if (Worksheet.CsvCodec.windows1252Map == null)
			{
				Worksheet.CsvCodec.windows1252Map = new System.Collections.Generic.Dictionary<char, byte>(27)
				{
					{
						'Œ',
						140
					},
					{
						'œ',
						156
					},
					{
						'Š',
						138
					},
					{
						'š',
						154
					},
					{
						'Ÿ',
						159
					},
					{
						'Ž',
						142
					},
					{
						'ž',
						158
					},
					{
						'ƒ',
						131
					},
					{
						'ˆ',
						136
					},
					{
						'˜',
						152
					},
					{
						'–',
						150
					},
					{
						'—',
						151
					},
					{
						'‘',
						145
					},
					{
						'’',
						146
					},
					{
						'‚',
						130
					},
					{
						'“',
						147
					},
					{
						'”',
						148
					},
					{
						'„',
						132
					},
					{
						'†',
						134
					},
					{
						'‡',
						135
					},
					{
						'•',
						149
					},
					{
						'…',
						133
					},
					{
						'‰',
						137
					},
					{
						'‹',
						139
					},
					{
						'›',
						155
					},
					{
						'€',
						128
					},
					{
						'™',
						153
					}
				};
			}
			return Worksheet.CsvCodec.windows1252Map;
		}

		/// <summary>
		/// Writes the rows from row to lastRow inclusive. Within each row, cells are separated by
		/// the delimiter and the row ends with CR LF. Each cell's text comes from the format call
		/// on 낉(row, column) and is then escaped and encoded byte by byte.
		/// </summary>
		internal static void Export(Worksheet sheet, CellRange range, System.IO.Stream stream, System.Text.Encoding encoding, bool utf8, char delimiter)
		{
			int row;
			int firstColumn;
			int lastRow;
			int lastColumn;
			// A null range exports the used range; sheet.ᦌ() runs before usedRange is read.
			if (range == null)
			{
				sheet.ᦌ();
				row = sheet.usedRange.daa.ꍷ();
				firstColumn = sheet.usedRange.daa.黌();
				lastRow = sheet.usedRange.dab.ꍷ();
				lastColumn = sheet.usedRange.dab.黌();
			}
			else
			{
				row = range.Row;
				firstColumn = range.Column;
				// The bounds are inclusive, so a range at row 2 with RowCount 3 gives lastRow 4.
				lastRow = row + range.RowCount - 1;
				lastColumn = firstColumn + range.ColumnCount - 1;
			}
			sg_煎.Context context = sheet.맟().뫎().뜒();
			char[] chars = new char[1];
			byte[] bytes = new byte[4];
			// The encoder is used only on the UTF-8 branch, one character at a time, so it must
			// carry state from a high surrogate to the low surrogate that follows it.
			System.Text.Encoder encoder = ((encoding != null) ? encoding.GetEncoder() : null);
			if (utf8)
			{
				// These three bytes are the UTF-8 byte order mark, written once before any row.
				stream.WriteByte(239);
				stream.WriteByte(187);
				stream.WriteByte(191);
			}
			// Paired with 퐃() in the finally block, so the context is restored even if a stream
			// write throws.
			context.eao.ힿ();
			try
			{
				sg_啌.NumberResult result = context.eao.ꨀ();
				// Every column from firstColumn to lastColumn gets a slot, even when empty. For
				// example, three columns with only the middle one filled write ",x,\r\n" when the
				// delimiter is a comma.
				do
				{
					int column = firstColumn;
					while (true)
					{
						// When sheet.鳮 returns false, the cell writes nothing, but the delimiter
						// that follows is still written, so column positions line up.
						if (sheet.鳮(row, column, result, true))
						{
							sheet.낉(row, column).ꆙ().鳮(sheet.맟(), result, ref sheet.뮽().eru, 10, sheet.렁().DisplayZeros);
							sg_ꝴ text = sheet.Book.eru.ꊈ();
							char[] buffer = text.龻();
							int length = text.ꍷ();
							bool quoted = false;
							// The text is read from index 1 through length, so index 0 of the
							// buffer is never part of the output.
							for (int j = 1; j <= length; j++)
							{
								char c = buffer[j];
								// The quote check uses comma, tab, CR, LF, quote, the Arabic comma
								// and the delimiter; the opening quote is written as soon as one is
								// found.
								if (c == '\t' || c == '\n' || c == '\r' || c == '"' || c == ',' || c == '،' || c == delimiter)
								{
									stream.WriteByte(34);
									quoted = true;
									break;
								}
							}
							// Characters below 0x80 are always written as one byte. In non-UTF-8
							// mode, characters below 0x100 are also written as one byte. A quote
							// is written twice, so a"b inside a quoted field comes out as "a""b".
							for (int k = 1; k <= length; k++)
							{
								char c2 = buffer[k];
								if (c2 < '\u0080' || (c2 < '\u0100' && !utf8))
								{
									if (c2 != '"')
									{
										stream.WriteByte((byte)c2);
									}
									else
									{
										stream.WriteByte(34);
										stream.WriteByte(34);
									}
								}
								else if (!utf8)
								{
									// Any character of 0x100 or above that is missing from the map
									// is written as byte 63.
									byte b;
									if (!Worksheet.CsvCodec.GetWindows1252Map().TryGetValue(c2, out b))
									{
										b = 63;
									}
									stream.WriteByte(b);
								}
								else
								{
									chars[0] = c2;
									// Passing flush false for a high surrogate lets the encoder
									// hold it and return 0 bytes; the following low surrogate then
									// produces the whole sequence, which fits in the four-byte
									// buffer.
									int byteCount = encoder.GetBytes(chars, 0, 1, bytes, 0, !char.IsHighSurrogate(c2));
									stream.Write(bytes, 0, byteCount);
								}
							}
							if (quoted)
							{
								stream.WriteByte(34);
							}
						}
						// The delimiter is written only between columns, never after the last one.
						if (++column > lastColumn)
						{
							break;
						}
						stream.WriteByte((byte)delimiter);
					}
					stream.WriteByte(13);
					stream.WriteByte(10);
				}
				while (++row <= lastRow);
			}
			finally
			{
				context.eao.퐃();
			}
		}
	}

	internal partial class AutoFilterImpl : SpreadsheetGear.IAutoFilter
	{
		private Worksheet sheet;

		private global::CellRange range;

		/// <summary>
		/// Holds one ColumnFilter per column of range, in column order, so position 0 belongs to
		/// the column at range.龻().
		/// </summary>
		private ColumnFilter.FilterColumnList filterColumns;

		/// <summary>
		/// The filter keeps the sheet and range it is given. The constructor creates range.ꆙ()
		/// column filters, and each one gets this object and its index relative to the first
		/// column.
		/// </summary>
		internal AutoFilterImpl(Worksheet sheet, global::CellRange range)
		{
			this.sheet = sheet;
			this.range = range;
			int count = range.ꆙ();
			this.filterColumns = new ColumnFilter.FilterColumnList(count);
			for (int i = 0; i < count; i++)
			{
				this.filterColumns.Add(new ColumnFilter(this, i));
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetHeaderRow()
		{
			return this.range.ꜳ();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetLastColumn()
		{
			return this.range.ꠢ();
		}


		/// <summary>
		/// Finds the column filter from the drawing's 셗().ꆙ(); a drawing whose column falls outside
		/// the range is ignored.
		/// </summary>
		internal void AttachDrawing(sg_㙽.DrawingObject drawing)
		{
			ColumnFilter filter = this.GetColumnFilter(drawing.셗().ꆙ());
			if (filter != null)
			{
				filter.鳮(drawing);
			}
		}

		internal bool ContainsDrawing(sg_㙽.DrawingObject drawing)
		{
			ColumnFilter filter = this.GetColumnFilter(drawing.셗().ꆙ());
			return filter != null && filter.鷝(drawing);
		}

		/// <summary>
		/// Reports a deletion only when the deleted rows cover the range from ꜳ() to ꠢ(); the
		/// columns are clipped to the range. For example, with 龻()=2 and ꂪ()=6, deleting columns
		/// 0..3 clips to 2..3 and gives index 0 and count 2.
		/// </summary>
		private bool GetDeletedColumns(int firstRow, int firstColumn, int lastRow, int lastColumn, out int index, out int count)
		{
			if (firstRow <= this.range.ꜳ() && lastRow >= this.range.ꠢ())
			{
				if (firstColumn < this.range.龻())
				{
					firstColumn = this.range.龻();
				}
				if (firstColumn <= this.range.ꂪ())
				{
					if (lastColumn > this.range.ꂪ())
					{
						lastColumn = this.range.ꂪ();
					}
					index = firstColumn - this.range.龻();
					count = lastColumn - firstColumn + 1;
					if (count > 0)
					{
						return true;
					}
				}
			}
			// Both out values are 0 whenever the method returns false.
			index = (count = 0);
			return false;
		}

		/// <summary>
		/// Inserting at the first column (firstColumn equal to 龻()) does not count, and count is
		/// not clipped. For example, with 龻()=2 and ꂪ()=6, inserting columns 4..5 gives index 2 and
		/// count 2.
		/// </summary>
		private bool GetInsertedColumns(int firstRow, int firstColumn, int lastRow, int lastColumn, out int index, out int count)
		{
			if (firstRow <= this.range.ꜳ() && lastRow >= this.range.ꠢ() && firstColumn > this.range.龻() && firstColumn <= this.range.ꂪ())
			{
				index = firstColumn - this.range.龻();
				count = lastColumn - firstColumn + 1;
				return true;
			}
			index = (count = 0);
			return false;
		}

		internal bool IsFilterButton(int row, int column)
		{
			// The row must equal range.ꜳ() and range.ꂪ(column) must hold before the filter list is
			// indexed; that ordering keeps column - 龻() inside the list.
			return row == this.range.ꜳ() && this.range.ꂪ(column) && this.filterColumns[column - this.range.龻()].ꆙ();
		}



		/// <summary>
		/// Returns true for any arguments.
		/// </summary>
		internal bool CanShiftCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			return true;
		}

		/// <summary>
		/// Writes "=" followed by the range text into book.esb, then adds a hidden name on the
		/// sheet with that text as its formula and sheet.웱().노 as its name.
		/// </summary>
		internal void DefineFilterDatabaseName()
		{
			sg_뎗 book = this.sheet.Book;
			book.esb.ꆙ("=");
			book.鳮(this.range, 0, 0, true, true, true, true, false, book.덖(), ref book.esb);
			this.sheet.Names.Add(this.sheet.웱().노, book.esb.ToString()).Visible = false;
		}

		internal ColumnFilter GetColumnFilter(int column)
		{
			int index = column - this.range.龻();
			// A column left of the range gives a negative index and one right of it gives an index
			// past Count; both return null.
			if (index >= 0 && index < this.filterColumns.Count)
			{
				return this.filterColumns[index];
			}
			return null;
		}


		private void EnsureValid()
		{
			this.sheet.씓();
		}

		/// <summary>
		/// Calls SetFlagTwo, then sheet.ꜳ(), then clears the window option, and finally passes the
		/// value 10 to 鳮 on a fresh view of the filter range.
		/// </summary>
		internal void ResetFilterState()
		{
			this.sheet.SetFlagTwo();
			this.sheet.ꜳ();
			this.sheet.windowOptions.鷝(false);
			this.CreateFilterRangeView().鳮((sg_赐)10);
		}


		[System.Runtime.CompilerServices.SpecialName]
		internal CellRange CreateFilterRangeView()
		{
			return new CellRange(this.sheet, this.range);
		}


		/// <summary>
		/// Combines every column's ꑦ() flags, calls sheet.鳮 with them before the per-column ꜳ()
		/// calls, and calls 뽹() afterwards; both sheet calls are skipped when the combined flags
		/// are zero.
		/// </summary>
		internal void ApplyFilterRows()
		{
			this.ꜳ();
			int headerRow = this.range.ꜳ();
			int lastRow = this.range.ꠢ();
			// ceg is cleared before the columns run and read afterwards. If it is still false and
			// rows exist below the header, ꊈ is called on headerRow+1 to lastRow with false.
			this.sheet.ceg = false;
			ColumnFilter.FilterColumnList columns = this.filterColumns;
			int count = columns.Count;
			Worksheet.CellFlags.CellFlag cellFlags = Worksheet.CellFlags.CellFlag.鳮;
			for (int i = 0; i < count; i++)
			{
				cellFlags |= columns[i].ꑦ();
			}
			if (cellFlags != 0)
			{
				this.sheet.鳮(ref this.range, cellFlags);
			}
			for (int j = 0; j < count; j++)
			{
				columns[j].ꜳ();
			}
			if (!this.sheet.ceg && headerRow < lastRow)
			{
				this.sheet.ꊈ(headerRow + 1, lastRow, false);
			}
			if (cellFlags != 0)
			{
				this.sheet.뽹();
			}
		}



		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasActiveCriteria()
		{
			// Returns true as soon as any column filter is On, and false for an empty list.
			for (int i = 0; i < this.filterColumns.Count; i++)
			{
				if (this.filterColumns[i].On)
				{
					return true;
				}
			}
			return false;
		}

		private bool TryExtendRange(ref global::CellRange filterRange)
		{
			// lastRow is passed by ref together with the range's column bounds; only when
			// Worksheet.鳮 returns true is the changed value written back through
			// filterRange.龻(lastRow).
			int lastRow = filterRange.ꠢ();
			if (Worksheet.鳮(this.sheet.Columns, ref lastRow, filterRange.龻(), filterRange.ꂪ()))
			{
				filterRange.龻(lastRow);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The database name is redefined only when the range actually changed, so the hidden name
		/// stays in step with range.
		/// </summary>
		private void ExtendRange()
		{
			if (this.TryExtendRange(ref this.range))
			{
				this.DefineFilterDatabaseName();
			}
		}


	}

	private static sg_놹 saveDelegate = new sg_놹(WriteDrawings);

	/// <summary>
	/// A shared zero-length array, so callers do not need to allocate an empty one.
	/// </summary>
	private static sg_즾[] emptyRows = new sg_즾[0];

	/// <summary>
	/// Writes one sheetData element by walking rows 0..1048575. A row gets a row element if it has
	/// cells, a custom height that differs from the default, flags that differ from the defaults,
	/// or a row format. A row with none of these is skipped, and the loop jumps ahead to the next
	/// row where something changes.
	/// </summary>
	internal void WriteSheetData(sg_툥 writer)
	{
		CellSpan[] spans = new CellSpan[this.Columns.Length];
		// Row and cell r attributes are left out only when the index follows the last one written
		// by rowStep. Book.erj makes rowStep 1073741823, so every address is written, because no
		// index can match.
		int rowStep = (this.Book.erj ? 1073741823 : 1);
		for (int i = 0; i < spans.Length; i++)
		{
			// 鷝 starts at -1 so every row is past it, which means no column begins inside a shared
			// formula block.
			spans[i].鷝 = -1;
		}
		int sharedIndex = 0;
		System.Xml.XmlWriter xmlWriter = writer.ꆙ();
		xmlWriter.WriteStartElement("sheetData");
		sg_啌.蟷 result = new sg_啌.蟷();
		sg_煎.Context context = this.Book.erv.뜒();
		// The mask 65279 clears the 0x100 bit, so that bit never causes a row to be written or
		// changes the flags compared here.
		ExtendedColumnFlags defaultRowFlags = (ExtendedColumnFlags)((ushort)((ushort)this.rowFlags.ꆙ() & 65279));
		int lastRow = -1;
		int firstColumn = this.dataRange.龻();
		int lastColumn = this.dataRange.ꂪ();
		sg_徑.CellCursor cursor = default(sg_徑.CellCursor);
		sg_徑.CellRecordPointer pointer = sg_徑.CellRecordPointer.鳮();
		// Both next-change rows start at the first row of dataRange, so the first row that reaches
		// it computes column bounds and formatted runs.
		int nextBoundsRow = this.dataRange.ꜳ();
		int nextFormatRow = nextBoundsRow;
		int rowFirstColumn = 1;
		int rowLastColumn = 0;
		sg_웱 formattedColumns = default(sg_웱);
		formattedColumns.鳮(false, 16383);
		for (int row = 0; row < 1048576; row++)
		{
			if (row >= nextBoundsRow)
			{
				this.UpdateColumnBounds(ref firstColumn, ref lastColumn, ref nextBoundsRow, ref rowFirstColumn, ref rowLastColumn, row);
			}
			if (row >= nextFormatRow)
			{
				this.CollectFormattedColumns(firstColumn, lastColumn, ref nextFormatRow, ref formattedColumns, row);
			}
			int column = rowFirstColumn;
			int endColumn = rowLastColumn;
			int height = this.ColumnFlags.ꊈ(row);
			ExtendedColumnFlags flags = (ExtendedColumnFlags)((ushort)((ushort)this.rowFlags.ꊈ(row) & 65279));
			sg_땵 rowFormat = this.cellStore.ꆙ(row);
			// A row with no cells whose format is the same object as cellStyles.ꆙ(), while
			// cellStyles.ꤑ() holds, counts as unformatted.
			if (column > endColumn && (object)rowFormat == (object)this.cellStyles.ꆙ() && this.cellStyles.ꤑ())
			{
				rowFormat = null;
			}
			if (column <= endColumn || ((flags & ExtendedColumnFlags.龻) != 0 && height != this.ColumnFlags.ꆙ()) || flags != defaultRowFlags || rowFormat != null)
			{
				xmlWriter.WriteStartElement("row");
				// For example, after row 4 is written with rowStep 1, row 5 omits r but row 7
				// writes r="8", because the attribute is 1-based.
				if (lastRow + rowStep != row)
				{
					writer.鳮("r", row + 1);
				}
				lastRow = row;
				// ht is written in points, as height / 20. For example, 300 becomes 15. It is also
				// written when bit 32 is set in either the row flags or the default flags.
				if (height != this.ColumnFlags.ꆙ() || (((ushort)flags | (ushort)defaultRowFlags) & 32) != 0)
				{
					writer.黌("ht", (double)height / 20.0);
				}
				if ((flags & ExtendedColumnFlags.鷝) != 0)
				{
					writer.鳮("hidden", true);
				}
				if ((flags & ExtendedColumnFlags.龻) != 0)
				{
					writer.鳮("customHeight", true);
				}
				if ((flags & ExtendedColumnFlags.鳮) != 0)
				{
					// The outline level is the low three bits of the flags, so it ranges from 0 to
					// 7.
					writer.鳮("outlineLevel", (int)((ushort)flags & 7));
				}
				if ((flags & ExtendedColumnFlags.黌) != 0)
				{
					writer.鳮("collapsed", true);
				}
				if ((flags & ExtendedColumnFlags.BestFit) != 0)
				{
					writer.鳮("thickTop", true);
				}
				if ((flags & ExtendedColumnFlags.Phonetic) != 0)
				{
					writer.鳮("thickBot", true);
				}
				if (rowFormat != null)
				{
					if (rowFormat.䙜() != 0)
					{
						writer.鳮("s", rowFormat.㝬());
					}
					// customFormat is written for every row format, while s is written only when
					// 䙜() is nonzero.
					writer.鳮("customFormat", true);
				}
				// Starting at -1 means a first cell at column 0 with rowStep 1 omits r, because -1
				// + 1 = 0.
				int lastWrittenColumn = -1;
				sg_땵 cellFormat = null;
				for (; column <= endColumn; column++)
				{
					int spanEnd;
					// Columns at or beyond Columns.Length hold no stored cells and go straight to
					// the format-only path below.
					if (column < spans.Length)
					{
						sg_徑 columnData = this.Columns[column];
						cursor.鳮(columnData, ref spans[column].黌, row);
						// Any kind other than ꂪ is a stored cell. Kind 鷝 also positions pointer,
						// because it gets an f element and its text is written through writer.
						if (cursor.龻 != sg_徑.CellKind.ꂪ)
						{
							if (cursor.龻 == sg_徑.CellKind.鷝)
							{
								pointer.鳮(columnData, ref cursor);
							}
							cellFormat = this.낉(row, column);
							xmlWriter.WriteStartElement("c");
							if (lastWrittenColumn + rowStep != column)
							{
								xmlWriter.WriteAttributeString("r", this.Book.GetAddress(row, column));
							}
							lastWrittenColumn = column;
							int styleIndex = cellFormat.㝬();
							if (styleIndex != 0)
							{
								writer.鳮("s", styleIndex);
							}
							columnData.dsz.bca[(int)cursor.dtk].鳮(columnData, row, result, false);
							// The type attribute depends on the value kind: 黌 becomes "s" for
							// stored text or "str" for formula text, 龻 becomes "b", 鷝 gets no
							// attribute, and every other kind becomes "e".
							switch (result.ꨀ())
							{
							case sg_啌.觕.黌:
								xmlWriter.WriteAttributeString("t", (cursor.龻 != sg_徑.CellKind.鷝) ? "s" : "str");
								break;
							case sg_啌.觕.龻:
								xmlWriter.WriteAttributeString("t", "b");
								break;
							case sg_啌.觕.鷝:
								break;
							default:
								xmlWriter.WriteAttributeString("t", "e");
								break;
							}
							if (cursor.龻 == sg_徑.CellKind.鷝)
							{
								sg_啌.ArgumentInfo info = pointer.헡();
								bool alwaysCalculate = info.셗() | pointer.콘().ꤑ() | pointer.쵺();
								sg_啌.ArgumentInfo.NodeState state = info.禵();
								// A full f element with ref and formula text is written only at
								// the array's top-left cell; the other cells of the array get an
								// empty f with ca only when alwaysCalculate is set, and otherwise
								// no f at all.
								if ((state & sg_啌.ArgumentInfo.NodeState.鳮) != 0)
								{
									global::CellRange arrayRange = info.矗();
									if (arrayRange.ꜳ() == row && arrayRange.龻() == column)
									{
										writer.鷝("f");
										writer.鷝("t", "array");
										if (alwaysCalculate)
										{
											writer.鳮("aca", true);
										}
										writer.鳮("ref", this.Book.鳮(arrayRange.ꜳ(), arrayRange.龻(), arrayRange.ꠢ(), arrayRange.ꂪ()));
										if (alwaysCalculate)
										{
											writer.鳮("ca", true);
										}
										this.Book.esa.ꆙ(0);
										pointer.鳮(ref context.eao, ref this.Book.esa, SpreadsheetGear.ReferenceStyle.A1, false);
										writer.鳮(ref this.Book.esa, 1);
										writer.ꍷ();
									}
									else if (alwaysCalculate)
									{
										writer.鷝("f");
										writer.鳮("ca", true);
										writer.ꍷ();
									}
								}
								else if ((state & sg_啌.ArgumentInfo.NodeState.鷝) != 0)
								{
									sg_啌.荌 dataTable = (sg_啌.荌)info;
									global::CellRange tableRange = dataTable.ꍷ();
									int tableRow = tableRange.ꜳ();
									int tableColumn = tableRange.龻();
									// Only the table's top-left cell gets the dataTable f element;
									// r2 is written only when both ꆙ() and ꂪ() hold, which is also
									// the dt2D value.
									if (tableRow == row && tableColumn == column)
									{
										writer.鷝("f");
										writer.鷝("t", "dataTable");
										if (alwaysCalculate)
										{
											writer.鳮("aca", true);
										}
										writer.鳮("ref", this.Book.鳮(tableRow, tableColumn, tableRange.ꠢ(), tableRange.ꂪ()));
										bool value = dataTable.ꆙ() & dataTable.ꂪ();
										writer.鳮("dt2D", value);
										writer.鳮("dtr", dataTable.ꆙ());
										if (dataTable.dld)
										{
											writer.鳮("del1", true);
										}
										if (dataTable.dle)
										{
											writer.鳮("del2", true);
										}
										writer.鳮("r1", dataTable.黌());
										if (value)
										{
											writer.鳮("r2", dataTable.龻());
										}
										if (alwaysCalculate)
										{
											writer.鳮("ca", true);
										}
										writer.ꍷ();
									}
								}
								else
								{
									writer.鷝("f");
									if (alwaysCalculate)
									{
										writer.鳮("ca", true);
									}
									// A column whose 鷝 is below row is not inside an earlier
									// shared block. In that case this cell writes its formula text
									// and may start a new block with the next sharedIndex. Cells
									// inside a block write only t="shared" and the si stored in
									// spans[column].鳮.
									if (spans[column].鷝 < row)
									{
										int sharedLastRow;
										int sharedLastColumn;
										// 鳮 is tried only when the pointer's 헡().뮽() is false. It
										// gets row limit 1048575, the spans array and the current
										// sharedIndex, plus the values 2 and 255.
										if (!pointer.헡().뮽() && this.鳮(pointer, row, column, 1048575, out sharedLastRow, out sharedLastColumn, spans, sharedIndex, 2, 255))
										{
											writer.鷝("t", "shared");
											writer.鳮("si", sharedIndex);
											writer.鳮("ref", this.Book.鳮(row, column, sharedLastRow, sharedLastColumn));
											sharedIndex++;
										}
										this.Book.esa.ꆙ(0);
										pointer.鳮(ref context.eao, ref this.Book.esa, SpreadsheetGear.ReferenceStyle.A1, false);
										writer.鳮(ref this.Book.esa, 1);
									}
									else
									{
										writer.鷝("t", "shared");
										writer.鳮("si", spans[column].鳮);
									}
									writer.ꍷ();
								}
							}
							// The value is written by kind: 鷝 as a number, 龻 as "1" or "0", and ꂪ
							// through 웱().鳮. Kind 黌 is written from the column's stored-text entry
							// for plain cells and from TextValue for formula cells.
							sg_啌.觕 valueKind = result.쉆();
							if (valueKind != sg_啌.觕.鷝)
							{
								if (valueKind != sg_啌.觕.黌)
								{
									if (valueKind != sg_啌.觕.龻)
									{
										if (valueKind == sg_啌.觕.ꂪ)
										{
											xmlWriter.WriteElementString("v", this.웱().鳮(result.렁()));
										}
									}
									else
									{
										xmlWriter.WriteElementString("v", result.뽹() ? "1" : "0");
									}
								}
								else if (cursor.龻 != sg_徑.CellKind.鷝)
								{
									xmlWriter.WriteStartElement("v");
									xmlWriter.WriteValue(writer.ꂪ().黌(columnData.dtc.bbm[(int)cursor.dtj]));
									xmlWriter.WriteEndElement();
								}
								else
								{
									writer.黌("v", ref result.TextValue);
								}
							}
							else
							{
								writer.龻("v", result.NumberValue);
							}
							xmlWriter.WriteEndElement();
							// Skips the format-only path, which applies only to cells with no
							// stored value.
							continue;
						}
					}
					// Returns the format that covers this position together with spanEnd. Each
					// column up to spanEnd is written as an empty c element carrying only r and s.
					cellFormat = this.鳮(row, column, out spanEnd, ref formattedColumns);
					if (cellFormat != null)
					{
						while (true)
						{
							xmlWriter.WriteStartElement("c");
							if (lastWrittenColumn + rowStep != column)
							{
								xmlWriter.WriteAttributeString("r", this.Book.GetAddress(row, column));
							}
							lastWrittenColumn = column;
							int formatIndex = cellFormat.㝬();
							if (formatIndex != 0)
							{
								writer.鳮("s", formatIndex);
							}
							xmlWriter.WriteEndElement();
							if (column == spanEnd)
							{
								break;
							}
							column++;
						}
					}
					else
					{
						// With no format, column jumps to spanEnd and the for loop's increment
						// moves past it, so the whole empty span is skipped.
						column = spanEnd;
					}
				}
				xmlWriter.WriteEndElement();
			}
			else
			{
				// row is set to one less than the value ArrayUtil.鳮 picks from nextBoundsRow and
				// the next-change rows of cellStore, rowFlags and ColumnFlags, so the for loop's
				// increment lands on that row.
				row = ArrayUtil.鳮(nextBoundsRow, this.cellStore.ꍷ(row), this.rowFlags.Ꙅ(row), this.ColumnFlags.Ꙅ(row)) - 1;
			}
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Narrows the columns written for this row. It first trims firstColumn and lastColumn on the
	/// left and right while 鷝 fails, and keeps that trimming for later rows. It then trims the
	/// per-row bounds with 鳮, which also lowers nextRow. If no column passes, rowFirstColumn ends
	/// above rowLastColumn and the row has no cells.
	/// </summary>
	private void UpdateColumnBounds(ref int firstColumn, ref int lastColumn, ref int nextRow, ref int rowFirstColumn, ref int rowLastColumn, int row)
	{
		nextRow = 1048576;
		rowFirstColumn = firstColumn;
		rowLastColumn = lastColumn;
		while (rowFirstColumn <= rowLastColumn)
		{
			if (this.鷝(row, rowFirstColumn))
			{
				while (rowLastColumn > rowFirstColumn && !this.鷝(row, rowLastColumn))
				{
					lastColumn = --rowLastColumn;
				}
				while (rowFirstColumn <= rowLastColumn)
				{
					if (this.鳮(row, rowFirstColumn, ref nextRow))
					{
						while (rowLastColumn > rowFirstColumn && !this.鳮(row, rowLastColumn, ref nextRow))
						{
							rowLastColumn--;
						}
						return;
					}
					rowFirstColumn++;
				}
				return;
			}
			firstColumn = ++rowFirstColumn;
		}
	}

	/// <summary>
	/// Marks runs of columns that have a format or content in columns via 鷝(start, end, true) and
	/// lowers nextRow to the first later row where any scanned column changes. A run is closed only
	/// when a column without content is reached.
	/// </summary>
	private void CollectFormattedColumns(int firstColumn, int lastColumn, ref int nextRow, ref sg_웱 columns, int row)
	{
		columns.Ꙅ();
		nextRow = 1048576;
		// int.MaxValue means no run is open; the first column with content replaces it.
		int runStart = 2147483647;
		int limit = System.Math.Max(this.rows.Length, this.Columns.Length);
		// The scan stops at lastColumn + 1 or at the longer of the two arrays, whichever is
		// smaller.
		if (lastColumn + 1 < limit)
		{
			limit = lastColumn + 1;
		}
		int column = firstColumn;
		while (true)
		{
			bool hasContent = false;
			if (column < this.rows.Length)
			{
				int start;
				int end;
				sg_땵 format;
				this.rows[column].鳮(row, out start, out end, out format);
				hasContent = (format != null);
				if (end + 1 < nextRow)
				{
					nextRow = end + 1;
				}
			}
			if (column < this.Columns.Length)
			{
				int next;
				hasContent |= this.Columns[column].鳮(row, out next);
				if (next < nextRow)
				{
					nextRow = next;
				}
			}
			if (hasContent)
			{
				if (runStart > column)
				{
					runStart = column;
				}
				column++;
			}
			else
			{
				if (runStart < column)
				{
					columns.鷝(runStart, column - 1, true);
					runStart = 2147483647;
				}
				if (++column > limit)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clearing a format beyond the end of rows does nothing, so a null format never grows the
	/// array.
	/// </summary>
	internal void SetCellFormat(int row, int column, sg_땵 format)
	{
		if (column >= this.rows.Length)
		{
			if (format == null)
			{
				return;
			}
			this.GrowColumns(column);
		}
		this.rows[column].鳮(row, format);
	}

	internal void SetCellFormat(int firstRow, int column, int lastRow, sg_땵 format)
	{
		if (column >= this.rows.Length)
		{
			if (format == null)
			{
				return;
			}
			this.GrowColumns(column);
		}
		this.rows[column].鷝(firstRow, lastRow, format);
	}

	internal void SetRangeFormat(int firstRow, int firstColumn, int lastRow, int lastColumn, sg_땵 format)
	{
		// A null format clips lastColumn to the existing columns; a non-null one grows rows first
		// so that each index in the loop exists.
		if (lastColumn >= this.rows.Length)
		{
			if (format == null)
			{
				lastColumn = this.rows.Length - 1;
			}
			else
			{
				this.GrowColumns(lastColumn);
			}
		}
		while (firstColumn <= lastColumn)
		{
			this.rows[firstColumn].鷝(firstRow, lastRow, format);
			firstColumn++;
		}
	}

	/// <summary>
	/// The row format takes precedence and the column format is used only when the row has none. If
	/// format is the same object as that inherited format, null is stored, so the cell follows the
	/// row or column format.
	/// </summary>
	internal void ApplyCellFormat(int row, int column, sg_땵 format)
	{
		sg_땵 inherited = this.cellStore.ꆙ(row);
		if (inherited == null)
		{
			inherited = this.cellStyles.ꆙ(column);
		}
		this.SetCellFormat(row, column, ((object)format != (object)inherited) ? format : null);
	}


	private void EnsureColumnCapacity(int column)
	{
		if (column >= this.rows.Length)
		{
			this.GrowColumns(column);
		}
	}

	private sg_ꝴ.FormatRun[] GetFormatRuns(int row, int column)
	{
		if (column < this.Columns.Length)
		{
			return this.Columns[column].dth(row);
		}
		return null;
	}

	/// <summary>
	/// The new length comes from sg_悀.鳮 of the column, the current length, ColumnLimit and 16384.
	/// The existing entries are copied, and each new entry is set up with a null format over rows
	/// up to 1048575.
	/// </summary>
	private void GrowColumns(int column)
	{
		sg_즾[] array = new sg_즾[sg_悀.鳮(column, this.rows.Length, this.ColumnLimit, 16384)];
		ArrayUtil.鳮((System.Array)this.rows, (System.Array)array, this.rows.Length);
		for (int i = this.rows.Length; i < array.Length; i++)
		{
			array[i].鳮(this.Owner.쐤(), (sg_땵)null, 1048575);
		}
		this.rows = array;
	}


	internal void MarkModified()
	{
		this.isDirty = true;
	}

	internal void MarkRecalcPending()
	{
		this.recalcPending = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsFlagOne()
	{
		return (this.flags & AccessModes.鳮) != 0;
	}

	private void SetFlagOne()
	{
		this.flags |= AccessModes.鳮;
	}

	/// <summary>
	/// Sets both flags at once, unlike the separate set and clear methods.
	/// </summary>
	private void ResetFlags()
	{
		this.flags = (AccessModes.鳮 | AccessModes.鷝);
	}

	private void ClearFlagOne()
	{
		this.flags &= ~AccessModes.鳮;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsFlagTwo()
	{
		return (this.flags & AccessModes.鷝) != 0;
	}

	private void SetFlagTwo()
	{
		this.flags |= AccessModes.鷝;
	}

	private void ClearFlagTwo()
	{
		this.flags &= ~AccessModes.鷝;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal global::CellRange GetUsedRange()
	{
		return this.usedRange;
	}





	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetProtectionOptions()
	{
		if (this.autoFilter == null)
		{
			// Returns 0 when the sheet has no auto filter, so callers need no null check.
			return 0;
		}
		return this.autoFilter.鷝();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetFrozenRowCount()
	{
		return this.mergeCells.ꑦ();
	}

	internal bool HasValidationFor(sg_㙽.DrawingObject drawing)
	{
		return this.dataValidations.鷝(drawing);
	}

	int 糣<Worksheet>.鳮()
	{
		return base.GetHashCode();
	}

	bool 糣<Worksheet>.甊(Worksheet other)
	{
		return this.鳮(other);
	}

	private void WriteDrawings(sg_툥 writer)
	{
		sg_㙽.DrawingObject.DrawingList.DrawingRenderer.鳮(this.drawings, writer);
	}
}
