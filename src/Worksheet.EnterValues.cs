/*
 * Loads worksheet cell data from spreadsheet XML and applies user or programmatic edits to cells,
 * formats, hidden rows and columns, and outline levels. ReadSheetData walks each row and cell
 * element. It stores row flags, heights and formats, then cell formats, cached values and
 * formulas, which are either parsed or reused from an earlier shared-formula master. EnterText,
 * SetChar and SetValue route input through EnterValue, which decides between text, formula,
 * number, date, logical or error and may switch the cell's number format. Most edit paths finish
 * with MarkColumnChanged, and every formula parse is closed by the calc engine's EndParse.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using static FormulaCore;

internal partial class Worksheet
{
  /// <summary>
  /// When sharedAsRange is true, a shared formula's master is attached across its whole ref range
  /// at once. Otherwise masters are kept in a local list by their si index and reused by later
  /// cells with the same index.
  /// </summary>
  private void ReadSheetData(StyleElementReader reader, bool sharedAsRange)
  {
    XmlReader xmlReader = reader.GetReader();
    // Holds the index read from a shared-string cell's v element until the cell is stored, where
    // it is passed through reader.MapIndex.
    int sharedStringIndex = 0;
    // Starts at -1 so that a row element without an r attribute becomes row 0, and each following
    // unnumbered row becomes the previous row plus one.
    int row = -1;
    // refRange, formulaKind, r1Ref, r2Ref, sharedIndex and the formula text are declared outside
    // the loops and persist across cells. Per-cell meaning comes from hasRef and the formula
    // flags, which are reset for each cell.
    GridRect refRange = default(GridRect);
    FormulaKind formulaKind = FormulaKind.Normal;
    CellAddress r1Ref = default(CellAddress);
    CellAddress r2Ref = default(CellAddress);
    CalcValue value = new CalcValue(false);
    TextCursor formulaText = new TextCursor(reader.GetDefaultMode(), 31);
    // Created lazily and indexed by si. Gaps are padded with null so that a dependent cell naming
    // a missing master can be rejected.
    List<Formula2> sharedFormulas = null;
    int sharedIndex = 0;
    while (!xmlReader.EOF)
    {
      reader.ReadAndMoveToContent();
      if (reader.ElementLocalName() == "row")
      {
        bool isEmpty = xmlReader.IsEmptyElement;
        // The row is incremented before the attributes are read, so an explicit r attribute simply
        // overwrites the implied next index.
        ++row;
        // Reset for each row, so a c element without an r attribute takes the column after the
        // previous cell, starting at 0.
        int column = -1;
        CellFormat rowFormat = null;
        RowFlags flags = 0;
        bool hasHeight = false;
        if (xmlReader.MoveToFirstAttribute())
        {
          bool customFormat = false;
          int height = 0;
          int styleIndex = 0;
          do
          {
            switch (reader.CurrentLocalName())
            {
              case "r":
                row = reader.ReadRowIndex();
                break;
              case "s":
                styleIndex = ((XmlPartReader) reader).ReadInt(0, 65534);
                break;
              case "ht":
                hasHeight = true;
                // Heights are stored as the point value times 20, rounded, so ht="15" becomes 300.
                // A height that rounds to 0 also marks the row hidden.
                height = (int) Math.Round(((XmlPartReader) reader).ReadDouble() * 20.0);
                if (height == 0)
                  flags |= RowFlags.Hidden;
                break;
              case "outlineLevel":
                // The outline level is range-checked to 0..7 and OR-ed into the low bits of the
                // flags. ApplyOutlineLevel later reads it back as value & 7.
                flags = (RowFlags) (ushort) ((ushort) flags | (ushort) ((XmlPartReader) reader).ReadInt(0, 7));
                this.dirtyState.MarkRowsChanged(true);
                break;
              case "collapsed":
                if (((XmlPartReader) reader).ReadBoolean())
                  flags |= RowFlags.Collapsed;
                break;
              case "customFormat":
                customFormat = ((XmlPartReader) reader).ReadBoolean();
                break;
              case "customHeight":
                hasHeight = true;
                if (((XmlPartReader) reader).ReadBoolean())
                  flags |= RowFlags.CustomHeight;
                break;
              case "hidden":
                if (((XmlPartReader) reader).ReadBoolean())
                  flags |= RowFlags.Hidden;
                break;
              case "thickBot":
                if (((XmlPartReader) reader).ReadBoolean())
                  flags |= RowFlags.ThickBottom;
                break;
              case "thickTop":
                if (((XmlPartReader) reader).ReadBoolean())
                  flags |= RowFlags.ThickTop;
                break;
            }
          }
          while (xmlReader.MoveToNextAttribute());
          // Checked here after an r attribute may have changed the row. It is checked again below
          // for rows without attributes.
          if (row < 0 || row > 1048575)
            reader.ThrowCorrupt();
          // Only a nonzero height is stored, so ht="0" records just the hidden flag.
          if (height != 0)
            this.columnHeights.SetValue(row, height);
          // The row format is only applied when customFormat is true and the style index exists.
          // It then becomes the baseline the row's cells are compared against.
          if (customFormat && styleIndex < reader.GetPackage().StyleTables.CellFormatList.Count)
            this.cellFormats.SetValue(row, rowFormat = reader.GetPackage().StyleTables.CellFormatList[styleIndex]);
        }
        if (row < 0 || row > 1048575)
          reader.ThrowCorrupt();
        // Without ht or customHeight, the row keeps only the bit with value 32 from the default
        // row flags, and no other default bits are merged in.
        if (!hasHeight)
          flags = (RowFlags) (ushort) ((ushort) flags | (ushort) this.rowFlags.GetDefaultValue() & 32);
        this.rowFlags.SetValue(row, (int) (ushort) flags);
        if (!isEmpty)
        {
          while (!xmlReader.EOF)
          {
            reader.ReadAndMoveToContent();
            if (reader.ElementLocalName() == "c")
            {
              ++column;
              // isEmpty is reused for the cell: a self-closing c element carries only a position
              // and a style.
              isEmpty = xmlReader.IsEmptyElement;
              int cellStyleIndex = 0;
              // Number is assumed when there is no t attribute. readCellType changes it and may
              // also prepare the value.
              CellState cellState = CellState.Number;
              FormulaFlags formulaFlags = FormulaFlags.None;
              bool hasRef = false;
              // The value is cleared for each cell, because the same CalcValue instance is reused
              // for every cell in the part.
              value.SetEmpty();
              if (xmlReader.MoveToFirstAttribute())
              {
                do
                {
                  switch (reader.CurrentLocalName())
                  {
                    case "r":
                      reader.ReadCellReference(ref row, ref column);
                      break;
                    case "t":
                      cellState = readCellType(reader, value);
                      break;
                    case "s":
                      cellStyleIndex = ((XmlPartReader) reader).ReadInt(0, 65534);
                      break;
                  }
                }
                while (xmlReader.MoveToNextAttribute());
              }
              // Covers cells positioned by r and implicit ones, so a row with more than 16384
              // unnumbered cells is rejected.
              if (row < 0 || row > 1048575 || column < 0 || column > 16383)
                reader.ThrowCorrupt();
              // The cell's style is compared by reference with the row format if there is one,
              // otherwise with the column style. A format is only set on the cell when it differs.
              CellFormat defaultFormat = rowFormat;
              if (defaultFormat == null)
                defaultFormat = this.columnStyles.GetFormat(column);
              CellFormat cellFormat = reader.GetPackage().StyleTables.CellFormatList[cellStyleIndex];
              if ((object) cellFormat != (object) defaultFormat)
                this.SetCellFormat(row, column, cellFormat);
              if (!isEmpty)
              {
                reader.ReadAndMoveToContent();
                if (reader.ElementLocalName() == "f")
                {
                  isEmpty = xmlReader.IsEmptyElement;
                  formulaFlags = FormulaFlags.HasFormula;
                  // Each f element starts as a normal formula with empty text. An absent t
                  // attribute therefore means normal, and an empty f element leaves formulaText at
                  // its end.
                  formulaKind = FormulaKind.Normal;
                  formulaText.Reset();
                  if (xmlReader.MoveToFirstAttribute())
                  {
                    do
                    {
                      switch (reader.CurrentLocalName())
                      {
                        case "t":
                          switch (xmlReader.Value)
                          {
                            case "shared":
                              formulaKind = FormulaKind.Shared;
                              break;
                            case "array":
                              formulaKind = FormulaKind.Array;
                              break;
                            case "dataTable":
                              formulaKind = FormulaKind.DataTable;
                              break;
                            case "normal":
                              formulaKind = FormulaKind.Normal;
                              break;
                            default:
                              reader.ThrowCorrupt();
                              break;
                          }
                          break;
                        case "aca":
                          if (((XmlPartReader) reader).ReadBoolean())
                            formulaFlags |= FormulaFlags.AlwaysCalculateArray;
                          break;
                        case "ref":
                          hasRef = true;
                          // hasRef is the only evidence that refRange was filled for this cell,
                          // since refRange itself is left over from earlier cells.
                          reader.ReadRange(out refRange);
                          break;
                        case "dt2D":
                          if (((XmlPartReader) reader).ReadBoolean())
                            formulaFlags |= FormulaFlags.DataTable2D;
                          break;
                        case "dtr":
                          if (((XmlPartReader) reader).ReadBoolean())
                            formulaFlags |= FormulaFlags.DataTableRow;
                          break;
                        case "del1":
                          if (((XmlPartReader) reader).ReadBoolean())
                            formulaFlags |= FormulaFlags.Deleted1;
                          break;
                        case "del2":
                          if (((XmlPartReader) reader).ReadBoolean())
                            formulaFlags |= FormulaFlags.Deleted2;
                          break;
                        case "r1":
                          reader.ReadReference(out r1Ref);
                          break;
                        case "r2":
                          reader.ReadReference(out r2Ref);
                          break;
                        case "ca":
                          if (((XmlPartReader) reader).ReadBoolean())
                            formulaFlags |= FormulaFlags.CalculateCell;
                          break;
                        case "si":
                          sharedIndex = ((XmlPartReader) reader).ReadInt();
                          formulaFlags |= FormulaFlags.SharedIndex;
                          break;
                        case "bx":
                          reader.MarkUnsupported();
                          break;
                      }
                    }
                    while (xmlReader.MoveToNextAttribute());
                  }
                  // The formula text is copied into formulaText here and parsed later, after the v
                  // element has supplied the cached value.
                  if (!isEmpty && ((XmlPartReader) reader).ReadToTextOrSignificantWhitespace())
                  {
                    reader.LoadCursor(ref formulaText);
                    ((XmlPartReader) reader).ReadToEndElement();
                  }
                  // Moves on to the element after f, normally v or is, which the checks below
                  // expect to be current.
                  reader.ReadAndMoveToContent();
                }
                if (reader.ElementLocalName() == "v" && !xmlReader.IsEmptyElement)
                {
                  if (((XmlPartReader) reader).ReadToTextOrSignificantWhitespace())
                  {
                    switch (cellState)
                    {
                      case CellState.Number:
                        double number = ((XmlPartReader) reader).ReadDouble();
                        reader.ReadNext();
                        // Math.Abs keeps NaN as NaN, and NaN fails the next comparison. NaN and
                        // infinities therefore become #NUM! errors instead of numbers.
                        double magnitude = Math.Abs(number);
                        if (magnitude <= double.MaxValue)
                        {
                          // Any magnitude below the smallest normal double, including 0 and
                          // subnormals such as 1e-320, becomes CellState.Zero. It is stored later
                          // as an exact 0.0.
                          if (magnitude >= 2.2250738585072014E-308)
                          {
                            value.SetValue(number);
                          }
                          else
                          {
                            value.SetEmpty();
                            cellState = CellState.Zero;
                          }
                        }
                        else
                        {
                          value.SetValue(SpreadsheetGear.ValueError.Num);
                          cellState = CellState.Error;
                        }
                        break;
                      case CellState.SharedString:
                        sharedStringIndex = xmlReader.ReadContentAsInt();
                        break;
                      case CellState.Boolean:
                        value.SetValue(xmlReader.ReadContentAsBoolean());
                        break;
                      case CellState.Error:
                        // Error text that the value parser cannot recognise is stored as #N/A
                        // instead of failing the load.
                        reader.LoadParser(false);
                        SpreadsheetGear.ValueError error;
                        if (!reader.valueParser.TryParseError(out error))
                          error = SpreadsheetGear.ValueError.NA;
                        value.SetValue(error);
                        ((XmlPartReader) reader).ReadToEndElement();
                        break;
                      case CellState.String:
                        reader.CopyValue(ref value.dnp);
                        value.MarkText();
                        ((XmlPartReader) reader).ReadToEndElement();
                        break;
                      default:
                        reader.ThrowCorrupt();
                        return;
                    }
                  }
                  reader.ReadAndMoveToContent();
                }
                if (reader.ElementLocalName() == "is" && !xmlReader.IsEmptyElement)
                {
                  // An is element is only accepted on a cell with t="inlineStr" and no formula.
                  // Any formula flag or other cell type makes the part corrupt.
                  if (formulaFlags != 0 || cellState != CellState.InlineString)
                    reader.ThrowCorrupt();
                  EscapedNameBuffer.NameEntry[] runs;
                  // The rich text and its runs are read into the shared value buffer, then added
                  // to the string table. The cell stores the returned index.
                  this.ckd.ᾏ().ReadRichText(reader, ref value.dnp, out runs);
                  int stringIndex = this.ckd.GetExternalLinksInternal().Add(ref value.dnp, runs);
                  base.SetSharedText(row, column, stringIndex);
                }
                else
                {
                  if (reader.ElementLocalName() == "extLst")
                    reader.SkipElement();
                  // formulaFlags is nonzero only if an f element was read, because HasFormula is
                  // set as soon as one is seen.
                  if (formulaFlags != 0)
                  {
                    // Formula text present means this cell defines a formula. Empty text is only
                    // valid for a data table or for a shared-formula dependent that points at an
                    // earlier master.
                    if (!formulaText.AtEnd)
                    {
                      switch (formulaKind)
                      {
                        case FormulaKind.Normal:
                          Formula2 formula = base.GetCalcEngine().ParseFormula(ref formulaText, this, row, column, SpreadsheetGear.ReferenceStyle.A1);
                          if (formula == null)
                            reader.ThrowCorrupt();
                          // SetFormulaCell runs before EndParse. A null parse result aborts the
                          // load with ThrowCorrupt before either call.
                          this.SetFormulaCell(row, column, formula);
                          base.GetCalcEngine().EndParse();
                          break;
                        case FormulaKind.Shared:
                          // Shared formulas must carry a non-negative si, whether they are the
                          // master with a ref or a dependent without one.
                          if ((formulaFlags & FormulaFlags.SharedIndex) == 0 || sharedIndex < 0)
                            reader.ThrowCorrupt();
                          if (hasRef)
                          {
                            Formula2 sharedFormula = base.GetCalcEngine().ParseFormula(ref formulaText, this, row, column, SpreadsheetGear.ReferenceStyle.A1);
                            if (sharedFormula == null)
                              reader.ThrowCorrupt();
                            if (sharedAsRange)
                            {
                              this.SetFormulaRange(sharedFormula, row, column, refRange.MinRow, refRange.MinColumn, refRange.MaxRow, refRange.MaxColumn, false);
                            }
                            else
                            {
                              this.SetFormulaCell(row, column, sharedFormula);
                              if (sharedFormulas == null)
                                sharedFormulas = new List<Formula2>();
                              // The list is padded with nulls up to sharedIndex, then the master
                              // is appended or overwrites a slot. For example, si=3 on an empty
                              // list gives [null, null, null, master].
                              while (sharedFormulas.Count < sharedIndex)
                                sharedFormulas.Add(null);
                              if (sharedFormulas.Count == sharedIndex)
                                sharedFormulas.Add(sharedFormula);
                              else
                                sharedFormulas[sharedIndex] = sharedFormula;
                            }
                            base.GetCalcEngine().EndParse();
                          }
                          else if (!sharedAsRange && (formulaFlags & FormulaFlags.SharedIndex) != 0)
                          {
                            if (sharedFormulas == null || sharedIndex < 0 || sharedIndex >= sharedFormulas.Count || sharedFormulas[sharedIndex] == null)
                              reader.ThrowCorrupt();
                            Formula2 masterFormula = sharedFormulas[sharedIndex];
                            this.SetFormulaCell(row, column, masterFormula);
                          }
                          break;
                        case FormulaKind.Array:
                          // An array formula without a ref is ignored, so the cell keeps only its
                          // cached value.
                          if (hasRef)
                          {
                            Formula2 arrayFormula = base.GetCalcEngine().ParseSharedFormula(ref formulaText, this, refRange, SpreadsheetGear.ReferenceStyle.A1);
                            if (arrayFormula == null)
                              reader.ThrowCorrupt();
                            // The array is anchored at the ref's top-left corner, not at the
                            // current cell, and is marked as an array across every column of the
                            // ref.
                            this.SetFormulaRange(arrayFormula, refRange.MinRow, refRange.MinColumn, refRange.MinRow, refRange.MinColumn, refRange.MaxRow, refRange.MaxColumn, true);
                            base.GetCalcEngine().EndParse();
                          }
                          break;
                        default:
                          reader.ThrowCorrupt();
                          break;
                      }
                    }
                    else if (formulaKind == FormulaKind.DataTable)
                    {
                      // A data table must be written on the top-left cell of its ref. Otherwise
                      // the part is rejected.
                      if (!hasRef || row != refRange.MinRow || column != refRange.MinColumn)
                        reader.ThrowCorrupt();
                      // The two direction booleans come from dt2D and dtr. Neither set gives
                      // (false, true), dtr alone gives (true, false), and dt2D gives (true, true)
                      // whatever dtr is.
                      Formula2 tableFormula = base.GetCalcEngine().CreateTableFormula(this, row, column, row, column, refRange.MaxRow, refRange.MaxColumn, r1Ref, r2Ref, (formulaFlags & FormulaFlags.DataTable2D) != 0 || (formulaFlags & FormulaFlags.DataTableRow) != 0, (formulaFlags & FormulaFlags.DataTable2D) != 0 || (formulaFlags & FormulaFlags.DataTableRow) == 0, (formulaFlags & FormulaFlags.Deleted1) != 0, (formulaFlags & FormulaFlags.Deleted2) != 0);
                      this.SetFormulaRange(tableFormula, row, column, row, column, refRange.MaxRow, refRange.MaxColumn, true);
                    }
                    else if (!sharedAsRange && (formulaFlags & FormulaFlags.SharedIndex) != 0)
                    {
                      if (sharedFormulas == null || sharedIndex < 0 || sharedIndex >= sharedFormulas.Count || sharedFormulas[sharedIndex] == null)
                        reader.ThrowCorrupt();
                      Formula2 masterFormula = sharedFormulas[sharedIndex];
                      this.SetFormulaCell(row, column, masterFormula);
                    }
                    // After a formula is set, any cached result read from v is stored next to it,
                    // so values are available before recalculation.
                    if (!value.IsEmpty())
                      this.CopyAt(row, column, value);
                  }
                  else
                  {
                    CellColumn columnCells = base.EnsureColumns(column)[column];
                    Formula2 existing = columnCells.GetFormula(row);
                    // If an array or data-table formula attached earlier already covers this cell,
                    // only the cached value is copied. The cell is not overwritten with a
                    // constant.
                    if (existing == null || !Formula2.IsArrayOrDataTable(existing.GetArrayFormulaFlags()))
                    {
                      switch (cellState)
                      {
                        case CellState.Number:
                          // IsNumberValue guards the case where the number became a #NUM! error or
                          // stayed empty. Such values are stored by the other branches instead.
                          if (value.IsNumberValue())
                            columnCells.SetNumber(row, value.dno, true);
                          break;
                        case CellState.Zero:
                          columnCells.SetNumber(row, 0.0, true);
                          break;
                        case CellState.SharedString:
                          base.SetSharedText(row, column, reader.MapIndex(sharedStringIndex));
                          break;
                        case CellState.Boolean:
                          columnCells.SetLogical(row, value.GetBool(), true);
                          break;
                        case CellState.Error:
                          columnCells.SetError(row, value.GetErrorCode(), true);
                          break;
                        case CellState.String:
                          int textIndex = this.ckd.GetExternalLinksInternal().Add(ref value.dnp);
                          base.SetSharedText(row, column, textIndex);
                          break;
                        default:
                          reader.ThrowCorrupt();
                          return;
                      }
                    }
                    else
                      columnCells.CopyAt(row, value);
                  }
                }
              }
            }
            else if (reader.ElementLocalName() == "extLst")
            {
              reader.SkipElement();
            }
            else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.LocalName == "row")
            {
              break;
            }
          }
        }
      }
      else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.LocalName == "sheetData")
        break;
    }
  }

  /// <summary>
  /// Places formula on the anchor cell (row, column), then attaches it to every column from
  /// firstColumn to lastColumn for rows firstRow..lastRow. isArray marks the attachment as
  /// array-like. EnsureColumns runs first so the column array reaches lastColumn before it is
  /// indexed.
  /// </summary>
  internal void SetFormulaRange(Formula2 formula, int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn, bool isArray)
  {
    base.EnsureColumns(lastColumn);
    this.ckf[column].SetFormula(row, formula, true);
    for (int index = firstColumn; index <= lastColumn; ++index)
      this.ckf[index].AttachFormula(formula, row, column, isArray, firstRow, lastRow);
  }

  /// <summary>
  /// The item gets this worksheet as its context before it is handed to the chart drawing.
  /// </summary>
  internal void RegisterObject(BiffRecordStream item)
  {
    item.SetContext(this);
    this.GetChartDrawing().AttachChartObject(item);
  }

  /// <summary>
  /// The three save methods pass this worksheet and a null range to the same SaveTo family and
  /// differ only in the target: file path, returned bytes or stream.
  /// </summary>
  public void SaveAs(string path, SpreadsheetGear.FileFormat fileFormat) => this.ckd.SaveTo(this, (CellRange) null, path, fileFormat);

  public byte[] SaveToMemory(SpreadsheetGear.FileFormat fileFormat) => this.ckd.SaveTo(this, (CellRange) null, fileFormat);

  public void SaveToStream(System.IO.Stream stream, SpreadsheetGear.FileFormat fileFormat) => this.ckd.SaveTo(this, (CellRange) null, stream, fileFormat);

  /// <summary>
  /// Only the first runCount entries of runs are used. A count of 0 stores no runs. A shorter count
  /// copies into a new array, so an 8-slot buffer with runCount 3 becomes a 3-element array.
  /// </summary>
  internal void SetRichText(int row, int column, ref EscapedNameBuffer text, EscapedNameBuffer.NameEntry[] runs, int runCount)
  {
    if (runCount == 0)
    {
      runs = null;
    }
    else
    {
      if (runCount != runs.Length)
      {
        EscapedNameBuffer.NameEntry[] trimmed = new EscapedNameBuffer.NameEntry[runCount];
        global::ArrayUtil.Copy(runs, trimmed, runCount);
        runs = trimmed;
      }
    }
    int stringIndex = this.ckd.GetExternalLinksInternal().Add(ref text, runs);
    base.SetSharedText(row, column, stringIndex);
  }

  /// <summary>
  /// The scroll positions are computed before the flags change, because AdjustForHidden reads the
  /// current hidden state. The new positions are kept in each listener's cache fields and applied
  /// after the update.
  /// </summary>
  internal void SetColumnsHidden(int firstColumn, int lastColumn, bool hidden)
  {
    for (int index = 0; index < this.listeners.GetCount(); ++index)
    {
      ActiveCellState state = this.listeners.GetItem(index);
      int start = this.AdjustForHidden(ref this.columnFlags, firstColumn, lastColumn, hidden, state.GetScrollColumnOrNone());
      int end = this.AdjustForHidden(ref this.columnFlags, firstColumn, lastColumn, hidden, state.GetRightPaneScrollColumn());
      // The right-pane scroll column is never left inside the frozen part. A result below the
      // first unfrozen column is raised to it, while -1 passes through unchanged.
      if (end >= 0 && end < state.GetFirstUnfrozenColumn())
        end = state.GetFirstUnfrozenColumn();
      state.FrozenColumnCache = start;
      state.FrozenRowCache = end;
    }
    // -41 equals ~40, so the update clears bits 8 and 32 and sets both when hiding, or only 32
    // when showing.
    int mask = -41;
    int bits = hidden ? 40 : 32;
    // A full-width range also changes the default flags, so columns without explicit flags follow
    // the new hidden state. Bit 32 is forced on as well.
    if (firstColumn == 0 && lastColumn == 16383)
    {
      ColumnFlags defaults = (ColumnFlags) (ushort) this.columnFlags.GetDefaultValue();
      if (hidden)
        defaults |= ColumnFlags.Hidden;
      else
        defaults &= ~ColumnFlags.Hidden;
      this.columnFlags.SetDefaultValue((ushort) defaults | 32);
    }
    this.columnFlags.UpdateRange(firstColumn, lastColumn, mask, bits);
    for (int index = 0; index < this.listeners.GetCount(); ++index)
    {
      ActiveCellState state = this.listeners.GetItem(index);
      state.SetScrollColumnValue(state.FrozenColumnCache);
      state.SetRightPaneScrollColumn(state.FrozenRowCache);
    }
    this.dirtyState.MarkColumnsChanged(false);
    this.RefreshIfPending();
  }

  /// <summary>
  /// Returns true for space, apostrophe and digits 0..9, the characters SetChar stores behind a
  /// leading apostrophe instead of entering them directly.
  /// </summary>
  internal static bool NeedsQuotePrefix(char ch)
  {
    switch (ch)
    {
      case ' ':
      case '\'':
      case '0':
      case '1':
      case '2':
      case '3':
      case '4':
      case '5':
      case '6':
      case '7':
      case '8':
      case '9':
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Uses the shared formula buffer, so its previous contents are overwritten. A quote-needing
  /// character becomes "'x" and goes through EnterValue, which strips the apostrophe and sets the
  /// quote prefix. The character 0 clears the cell, and any other character is stored directly as
  /// text.
  /// </summary>
  internal void SetChar(int row, int column, char ch)
  {
    if (Worksheet.NeedsQuotePrefix(ch))
    {
      this.ckb.formulaBuffer.SetText('\'');
      this.ckb.formulaBuffer.삾(ch);
      bool formatChanged;
      this.EnterValue(row, column, this.ckb.formulaBuffer, SpreadsheetGear.ReferenceStyle.A1, false, false, out formatChanged, false);
    }
    else
    {
      if (ch == 0)
      {
        base.ClearRows(row, column, 1, true);
      }
      else
      {
        this.ckb.formulaBuffer.SetText(ch);
        this.SetTextCell(row, column, ref this.ckb.formulaBuffer);
      }
    }
  }

  /// <summary>
  /// The text is copied into the shared formula buffer while its scan sets markAsText and
  /// mayBeNumber. EnterValue then decides what the text is.
  /// </summary>
  internal bool EnterText(int row, int column, string text, SpreadsheetGear.ReferenceStyle referenceStyle, out bool formatChanged, bool checkCell)
  {
    関.왦(text.Length);
    bool markAsText = false;
    bool mayBeNumber = false;
    this.ckb.formulaBuffer.SetTextAndScan(text, ref markAsText, ref mayBeNumber);
    return this.EnterValue(row, column, this.ckb.formulaBuffer, referenceStyle, markAsText, mayBeNumber, out formatChanged, checkCell);
  }

  /// <summary>
  /// Works through the column one format run at a time from firstRow to lastRow. Runs already using
  /// format are skipped. The next run starts at runEnd + 1.
  /// </summary>
  internal void SetNumberFormat(int firstRow, int lastRow, int column, NumberFormat format)
  {
    while (firstRow <= lastRow)
    {
      int runEnd;
      CellFormat current = this.GetFormatRun(firstRow, lastRow, column, out runEnd);
      if ((object) current.NumberFormat() != (object) format)
      {
        // The row or column default is read at the run's first row. If that default already has
        // the format, or the interned result equals it, null is stored instead of a copy.
        CellFormat defaultFormat = this.GetRowOrColumnFormat(firstRow, column);
        CellFormat newFormat = null;
        if ((object) defaultFormat.NumberFormat() != (object) format)
        {
          CellFormat builder = this.ckd.GetCellFormats().CreateCopy(current);
          builder.SetNumberFormat(format);
          newFormat = this.ckd.GetCellFormats().Intern(builder);
          if ((object) newFormat == (object) defaultFormat)
            newFormat = null;
        }
        this.SetCellFormatRange(firstRow, column, lastRow, newFormat);
      }
      firstRow = runEnd + 1;
    }
  }

  /// <summary>
  /// The number format is replaced through an interned copy. A result identical to the row or
  /// column format is stored as null.
  /// </summary>
  internal void SetCellNumberFormat(int row, int column, CellFormat cellFormat, NumberFormat format)
  {
    if ((object) cellFormat.NumberFormat() != (object) format)
    {
      CellFormat builder = this.ckd.GetCellFormats().CreateCopy(cellFormat);
      builder.SetNumberFormat(format);
      cellFormat = this.ckd.GetCellFormats().Intern(builder);
    }
    if ((object) cellFormat == (object) this.GetRowOrColumnFormat(row, column))
      cellFormat = null;
    this.SetCellFormat(row, column, cellFormat);
  }

  /// <summary>
  /// Returns early when the flag already matches. Otherwise the cell gets an interned copy of its
  /// format with the flag changed.
  /// </summary>
  internal void SetQuotePrefix(int row, int column, bool quotePrefix)
  {
    CellFormat cellFormat = this.GetFormat(row, column);
    if (cellFormat.QuotePrefix() == quotePrefix)
      return;
    CellFormat builder = this.ckd.GetCellFormats().CreateCopy(cellFormat);
    builder.SetQuotePrefix(quotePrefix);
    this.SetCellFormat(row, column, this.ckd.GetCellFormats().Intern(builder));
  }

  /// <summary>
  /// Classifies the text in a fixed order. A leading apostrophe or a Text number format gives text,
  /// then "=" gives a formula, empty input clears the cell, and anything else is tried as number,
  /// date, logical and error before falling back to text. Returns false only when a formula fails
  /// to parse, and true when checkCell finds a flagged cell, which is left untouched.
  /// </summary>
  internal bool EnterValue(
    int row,
    int column,
    EscapedNameBuffer text,
    SpreadsheetGear.ReferenceStyle referenceStyle,
    bool markAsText,
    bool mayBeNumber,
    out bool formatChanged,
    bool checkCell)
  {
    formatChanged = false;
    CellFormat cellFormat = this.GetFormat(row, column);
    // formatIndex starts as the cell's current format id. The number and date parsers may replace
    // it with the format they recognised, and a change triggers the format update below.
    int formatIndex = cellFormat.NumberFormat().GetFormatId();
    bool setTextFlag = false;
    bool isFormula = false;
    TextCursor cursor = new TextCursor(this.cjn(), text);
    if (checkCell && this.IsCellFlagged(row, column))
      return true;
    try
    {
      bool quoted = cursor.Skip('\'');
      NumberFormat numberFormat = cellFormat.NumberFormat();
      NumberFormat.SectionFlags sectionFlags = numberFormat.GetFlags();
      // For an apostrophe-led entry the apostrophe is removed from the buffer before storing, so
      // "'123" is stored as the text "123" with the quote prefix set.
      if (quoted || sectionFlags == NumberFormat.SectionFlags.Text)
      {
        if (quoted)
          text.RemoveAt(0);
        base.SetSharedText(row, column, this.ckd.GetExternalLinksInternal().Add(ref text));
        setTextFlag = markAsText;
      }
      else if (cursor.Remaining > 1 && cursor.Skip('='))
      {
        Formula2 formula = base.GetCalcEngine().ParseFormula(ref cursor, this, row, column, referenceStyle);
        if (formula == null)
          return false;
        this.SetFormulaCell(row, column, formula);
        isFormula = true;
      }
      else if (cursor.AtEnd)
      {
        base.ClearRows(row, column, 1, true);
      }
      else
      {
        bool handled = false;
        bool tryBoolean = true;
        if (mayBeNumber)
        {
          double number = 0.0;
          // The last-but-one argument is true only when the cell's format is neither date/time nor
          // a Number section.
          if (cursor.TryParseFormattedNumber(ref number, ref formatIndex, !numberFormat.IsDateOrTime() && sectionFlags != NumberFormat.SectionFlags.Number, false))
          {
            base.SetNumber(row, column, number, true);
            handled = true;
          }
          else if (cursor.TryParseDateTime(ref number, ref formatIndex, this.ckd.Date1904, -1, false))
          {
            base.SetNumber(row, column, number, true);
            handled = true;
          }
          else
            tryBoolean = false;
        }
        bool booleanValue;
        if (!handled && tryBoolean && cursor.TryParseBoolean(out booleanValue))
        {
          cursor.SkipSpaces();
          // A logical or error value is only accepted if nothing but spaces follows it. "TRUE x"
          // falls through to text.
          if (cursor.AtEnd)
          {
            base.SetLogical(row, column, booleanValue);
            handled = true;
          }
        }
        SpreadsheetGear.ValueError errorValue;
        if (!handled && cursor.TryParseError(out errorValue))
        {
          cursor.SkipSpaces();
          if (cursor.AtEnd)
          {
            base.SetError(row, column, errorValue);
            handled = true;
          }
        }
        if (!handled)
        {
          base.SetSharedText(row, column, this.ckd.GetExternalLinksInternal().Add(ref text));
          setTextFlag = markAsText;
        }
      }
      CellFormat newFormat = null;
      // A new format is needed when the quote prefix must change either way, or when text flagged
      // by the scan must get wrap text.
      if (quoted != cellFormat.QuotePrefix() || setTextFlag && !cellFormat.WrapText())
      {
        newFormat = this.ckd.GetCellFormats().CreateCopy(cellFormat);
        newFormat.SetQuotePrefix(quoted);
        if (setTextFlag)
          newFormat.SetWrapText(true);
      }
      if (formatIndex != numberFormat.GetFormatId())
      {
        NumberFormat parsedFormat = this.ckd.Ớ().GetItem(formatIndex);
        NumberFormat.SectionFlags parsedFlags = parsedFormat.GetFlags();
        // Date and date-plus-time are treated as matching in both directions, so this difference
        // alone does not replace the cell's format.
        switch (parsedFlags)
        {
          case NumberFormat.SectionFlags.Date:
            if (sectionFlags == (NumberFormat.SectionFlags.Date | NumberFormat.SectionFlags.Time))
              sectionFlags = parsedFlags;
            break;
          case NumberFormat.SectionFlags.Date | NumberFormat.SectionFlags.Time:
            if (sectionFlags == NumberFormat.SectionFlags.Date || sectionFlags == NumberFormat.SectionFlags.Time)
              sectionFlags = parsedFlags;
            break;
        }
        // The parsed format replaces the current one only when the cell is General, the two flag
        // sets differ under mask 507, and the cell's flags are not Number. It also needs either
        // nonzero flags or a built-in format that is not resolved.
        if (cellFormat.NumberFormat().IsGeneral() && ((ushort) parsedFlags & 507) != ((ushort) sectionFlags & 507) && sectionFlags != NumberFormat.SectionFlags.Number)
        {
          if ((ushort) sectionFlags != 0 || !numberFormat.IsBuiltInResolved())
          {
            if (newFormat == null)
              newFormat = this.ckd.GetCellFormats().CreateCopy(cellFormat);
            newFormat.SetNumberFormat(parsedFormat);
          }
        }
      }
      if (newFormat != null)
      {
        this.SetCellFormat(row, column, this.ckd.GetCellFormats().Intern(newFormat));
        formatChanged = true;
      }
      // Columns are marked changed even when only a value was entered, and isFormula is passed
      // through to the change notice.
      this.MarkColumnChanged(column, isFormula);
    }
    finally
    {
      // EndParse runs on every exit, including the early return after a failed formula parse and
      // paths that never parsed.
      base.GetCalcEngine().EndParse();
    }
    return true;
  }

  /// <summary>
  /// Text starting with '=' becomes one shared formula over the whole rectangle, anchored at the
  /// top-left and attached as an array to each column. Other text, including an empty string, is
  /// entered in the top-left cell and copied to the rest of the range.
  /// </summary>
  internal bool EnterRangeValue(int firstRow, int firstColumn, int lastRow, int lastColumn, string text)
  {
    if (text.Length != 0 && text[0] == '=')
    {
      this.GetFormat(firstRow, firstColumn);
      EscapedNameBuffer buffer = new EscapedNameBuffer(text);
      TextCursor cursor = new TextCursor(this.cjn(), buffer);
      cursor.Skip('=');
      try
      {
        Formula2 formula = base.GetCalcEngine().ParseSharedFormula(ref cursor, this, new GridRect(firstRow, firstColumn, lastRow, lastColumn), this.ckb.GetReferenceStyle());
        if (formula == null)
          return false;
        base.EnsureColumns(firstColumn)[firstColumn].SetFormula(firstRow, formula, true);
        for (int index = firstColumn; index <= lastColumn; ++index)
          base.EnsureColumns(index)[index].AttachFormula(formula, firstRow, firstColumn, true, firstRow, lastRow);
        this.MarkColumnsChanged(firstColumn, lastColumn, true);
      }
      finally
      {
        base.GetCalcEngine().EndParse();
      }
    }
    else
    {
      bool formatChanged;
      // The top-left entry uses checkCell true, so a flagged top-left cell is skipped but still
      // returns true, and the copy below still runs.
      if (!this.EnterText(firstRow, firstColumn, text, this.ckb.GetReferenceStyle(), out formatChanged, true))
        return false;
      if (firstRow != lastRow || firstColumn != lastColumn)
      {
        // The copy from the single source cell to the full range runs between BeginCopy and
        // EndCopy. EndCopy runs even if CopyRange throws.
        this.ckd.BeginCopy();
        try
        {
          RangeChangeKind pasteMode = RangeChangeKind.Default;
          this.CopyRange(this, firstRow, firstColumn, firstRow, firstColumn, firstRow, firstColumn, lastRow, lastColumn, false, formatChanged, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref pasteMode, false, false, false, false, false);
          this.MarkColumnsChanged(firstColumn, lastColumn, false);
        }
        finally
        {
          this.ckd.EndCopy();
        }
      }
    }
    return true;
  }

  internal void SetCachedRowIndex(int row) => this.cachedRowIndex = row;

  internal void ResetCells() => this.ResetCells(0, 0, 1048575, 16383);

  internal void ResetCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
  {
    this.getSuspended();
    CellColumn[] columns = this.ckf;
    // lastColumn is clamped to the allocated column array, so the full-sheet overload only flushes
    // columns that exist.
    if (lastColumn > columns.Length - 1)
      lastColumn = columns.Length - 1;
    for (int index = firstColumn; index <= lastColumn; ++index)
      columns[index].FlushRange(firstRow, lastRow);
    this.MarkColumnsChanged(firstColumn, lastColumn, false);
  }

  internal void ResetColumnState(int column)
  {
    // A column beyond the current count has no channel, so only the group-level call runs for it.
    if (column < base.GetCount())
      base.GetChannels()[column].MergeSlots(false);
    ((ChainGroup) this).식();
  }

  internal void MarkColumnChanged(int column, bool value)
  {
    if (column < base.GetCount())
      base.GetChannels()[column].InvalidateAll(value);
    ((ChainGroup) this).뽔(value);
  }

  /// <summary>
  /// lastColumn is clamped to count - 1. With 5 channels, columns 3..10 become 3..4, and a
  /// firstColumn at or past the count invalidates none of them.
  /// </summary>
  internal void MarkColumnsChanged(int firstColumn, int lastColumn, bool value)
  {
    if (lastColumn >= base.GetCount())
      lastColumn = base.GetCount() - 1;
    CalcChain[] columns = base.GetChannels();
    for (int index = firstColumn; index <= lastColumn; ++index)
      columns[index].InvalidateAll(value);
    ((ChainGroup) this).뽔(value);
  }

  /// <summary>
  /// Same pattern as SetColumnsHidden: scroll rows are computed before the flags change and applied
  /// afterwards. Only bit 8 is set or cleared, and a full-height range also changes the default row
  /// flags.
  /// </summary>
  internal void SetRowsHidden(int firstRow, int lastRow, bool hidden)
  {
    for (int index = 0; index < this.listeners.GetCount(); ++index)
    {
      ActiveCellState state = this.listeners.GetItem(index);
      int start = this.AdjustForHidden(ref this.rowFlags, firstRow, lastRow, hidden, state.GetScrollRowOrNone());
      int end = this.AdjustForHidden(ref this.rowFlags, firstRow, lastRow, hidden, state.GetBottomPaneScrollRow());
      if (end >= 0 && end < state.GetFirstUnfrozenRow())
        end = state.GetFirstUnfrozenRow();
      state.FrozenColumnCache = start;
      state.FrozenRowCache = end;
    }
    if (firstRow == 0 && lastRow == 1048575)
    {
      RowFlags defaults = (RowFlags) (ushort) this.rowFlags.GetDefaultValue();
      if (hidden)
        defaults |= RowFlags.Hidden;
      else
        defaults &= ~RowFlags.Hidden;
      this.rowFlags.SetDefaultValue((ushort) defaults);
    }
    this.rowFlags.SetOrClearBits(firstRow, lastRow, 8, hidden);
    for (int index = 0; index < this.listeners.GetCount(); ++index)
    {
      ActiveCellState state = this.listeners.GetItem(index);
      state.SetScrollRowValue(state.FrozenColumnCache);
      state.SetBottomPaneScrollRow(state.FrozenRowCache);
    }
    this.dirtyState.MarkRowsChanged(false);
    this.RefreshFiltersIfNeeded();
  }

  /// <summary>
  /// Returns the scroll position to use once first..last change visibility, judged from bit 8 in
  /// flags before the change. The value -1 fails both range tests and is returned unchanged.
  /// </summary>
  private int AdjustForHidden(ref BlockSet flags, int first, int last, bool hiding, int position)
  {
    int start;
    int end;
    int value;
    if (hiding)
    {
      // When hiding, a position already on a hidden item is left alone. A visible one moves past
      // last and over any hidden runs, stopping at GetMaxIndex. For example, hiding 3..6 with the
      // position at 4 gives 7, or later if 7 is hidden.
      if (first <= position && position <= last)
      {
        flags.FindRun(position, out start, out end, out value);
        if ((value & 8) == 0)
        {
          position = last + 1;
          while (true)
          {
            if (position >= flags.GetMaxIndex())
            {
              position = flags.GetMaxIndex();
              break;
            }
            flags.FindRun(position, out start, out end, out value);
            if ((value & 8) == 0)
              break;
            position = end + 1;
          }
        }
      }
    }
    else if (first < position && position <= last + 1)
    {
      flags.FindRun(position - 1, out start, out end, out value);
      if ((value & 8) != 0)
      {
        position = start;
        while (true)
        {
          if (position <= first)
          {
            position = first;
            break;
          }
          flags.FindRun(position - 1, out start, out end, out value);
          if ((value & 8) == 0)
            break;
          position = start;
        }
      }
    }
    return position;
  }

  /// <summary>
  /// Stores the string as plain text through the shared buffer. Unlike EnterText, it does no quote,
  /// formula or number parsing.
  /// </summary>
  internal void SetString(int row, int column, string text)
  {
    this.ckb.formulaBuffer.SetText(text);
    base.SetSharedText(row, column, this.ckd.GetExternalLinksInternal().Add(ref this.ckb.formulaBuffer));
    this.MarkColumnChanged(column, false);
  }

  /// <summary>
  /// Dispatches on the runtime type of value. Flagged cells are skipped, and unsupported types
  /// throw ArgumentException.
  /// </summary>
  internal void SetValue(int row, int column, object value, out bool formatChanged, CellRange range)
  {
    formatChanged = false;
    if (this.IsCellFlagged(row, column))
      return;
    if (value is double)
    {
      // double, decimal and float go through SetNumberNormalized, while int, long, short and byte
      // use SetNumber.
      base.SetNumberNormalized(row, column, (double) value, true);
    }
    else if (value is string)
    {
      string text = (string) value;
      // A non-empty string, or any string in a Text-formatted cell, is parsed as if typed, and
      // EnterText marks the column itself. An empty string otherwise clears the cell.
      if (text.Length != 0 || this.GetFormat(row, column).NumberFormat().IsText())
      {
        this.EnterText(row, column, text, this.ckb.GetReferenceStyle(), out formatChanged, false);
        return;
      }
      this.ClearCell(row, column);
      return;
    }
    else if (value is int)
    {
      base.SetNumber(row, column, (double) (int) value, true);
    }
    else if (value is bool)
    {
      base.SetLogical(row, column, (bool) value);
    }
    else if (value is DateTime)
    {
      double serial = DateSerial.FromTicks(((DateTime) value).Ticks, this.ckd.Date1904);
      base.SetNumber(row, column, serial, true);
      // A date/time number format is added only for a valid serial on a cell that lacks one.
      // Built-in id 14 is used for a whole serial of 1 or more, such as 3.0. Id 22 is used for
      // 2.5, and 21 for a serial below 1, such as 0.25.
      if (DateSerial.IsValid(serial, this.ckd.Date1904) && !this.GetFormat(row, column).NumberFormat().IsDateOrTime())
      {
        bool hasDate = serial >= 1.0;
        bool hasTime = Math.Floor(serial) != serial;
        int builtInFormat = 14;
        if (hasDate)
        {
          if (hasTime)
            builtInFormat = 22;
        }
        else
          builtInFormat = 21;
        this.SetNumberFormat(row, row, column, this.ckd.Ớ().GetItem(builtInFormat));
      }
    }
    else if (value == null || value == DBNull.Value)
    {
      // Null or DBNull only does work when the cell is occupied, so clearing an empty cell sends
      // no change notices.
      if (base.IsOccupied(row, column))
      {
        base.ClearRows(row, column, 1, true);
        range.NotifyUsed(); // V1 헴(), the readable copy's range.MarkChanged() (declared in no build): the range's no-argument change notice (guess)
        this.MarkColumnChanged(column, false);
      }
      return;
    }
    else if (value is SpreadsheetGear.ValueError)
    {
      base.SetError(row, column, (SpreadsheetGear.ValueError) value);
    }
    else if (value is decimal)
    {
      base.SetNumberNormalized(row, column, (double) (decimal) value, true);
    }
    else if (value is long)
    {
      base.SetNumber(row, column, (double) (long) value, true);
    }
    else if (value is short)
    {
      base.SetNumber(row, column, (double) (short) value, true);
    }
    else if (value is float)
    {
      base.SetNumberNormalized(row, column, (double) (float) value, true);
    }
    else if (value is char)
    {
      this.SetChar(row, column, (char) value);
    }
    else if (value is byte)
    {
      base.SetNumber(row, column, (double) (byte) value, true);
    }
    else if (value is CalcValue)
    {
      CalcValue cellValue = (CalcValue) value;
      // Number, text and logical kinds are stored as such, and every other kind is stored as the
      // value's error code.
      switch (cellValue.Kind())
      {
        case FormulaValueKind.Number:
          base.SetNumber(row, column, cellValue.dno, true);
          break;
        case FormulaValueKind.Text:
          this.SetTextCell(row, column, ref cellValue.dnp);
          break;
        case FormulaValueKind.Logical:
          base.SetLogical(row, column, cellValue.GetBool());
          break;
        default:
          base.SetError(row, column, cellValue.GetErrorCode());
          break;
      }
    }
    else if (value is object[,])
    {
      // For a 2-D array only element [0, 0] is stored, by recursion, which also handles the column
      // marking.
      this.SetValue(row, column, ((object[,]) value)[0, 0], out formatChanged, range);
      return;
    }
    else
      throw new ArgumentException(this.cjn().ezi);
    this.MarkColumnChanged(column, false);
  }

  /// <summary>
  /// Walks the runs of flags from the first index (forward) or from GetMaxIndex (backward). Items
  /// deeper than level are hidden, and summary markers are set at level boundaries. Returns whether
  /// anything changed. A level of 0 or less changes nothing.
  /// </summary>
  internal bool ApplyOutlineLevel(ref BlockSet flags, int level, bool forward)
  {
    bool changed = false;
    if (level > 0)
    {
      int previousLevel = 0;
      int index = 0;
      if (!forward)
        index = flags.GetMaxIndex();
      while (true)
      {
        int start;
        int end;
        int value;
        flags.FindRun(index, out start, out end, out value);
        // The stored low three bits hold the outline level minus one, so stored 0 means level 1.
        // Level-1 items are never hidden or shown here.
        int currentLevel = (value & 7) + 1;
        int newValue = value;
        if (currentLevel > 1)
        {
          // Bit 8, the bit SetRowsHidden uses, is set on items deeper than level and cleared on
          // the others. For example, with level 2, stored value 2 (level 3) gets bit 8.
          if (currentLevel > level)
            newValue |= 8;
          else
            newValue &= -9;
        }
        // A run shallower than the run visited before it, and within level, gets bit 16 cleared
        // (below level) or set (equal to level). The update is narrowed to the single item at
        // index, so the rest of the run is handled on the next step.
        if (currentLevel <= level && currentLevel < previousLevel)
        {
          if (currentLevel < level)
            newValue &= -17;
          else
            newValue |= 16;
          start = end = index;
        }
        if (newValue != value)
        {
          // The filter or refresh update and the shape adjustment run only once, before the first
          // change. They start at that change's start as a row or a column, depending on IsRowSet.
          if (!changed)
          {
            changed = true;
            if (Worksheet.IsRowSet(ref flags))
            {
              this.RefreshFiltersIfNeeded();
              this.AdjustShapes(start, 0, 1048575, 16383, true, false, false);
            }
            else
            {
              this.RefreshIfPending();
              this.AdjustShapes(0, start, 1048575, 16383, false, true, false);
            }
          }
          // -25 equals ~24, so only bits 8 and 16 are rewritten over start..end, taken from
          // newValue.
          flags.UpdateRange(start, end, -25, newValue & 24);
        }
        if (forward)
        {
          index = end + 1;
          if (index > flags.GetMaxIndex())
            break;
        }
        else
        {
          index = start - 1;
          if (index < 0)
            break;
        }
        previousLevel = currentLevel;
      }
    }
    return changed;
  }
}
