/*
 * Reorders the rows or columns of a sort range in place, carrying cell content, formats, notes and
 * anchored shapes with each moved row or column. It also keeps the per-window view state of a
 * sheet: display toggles, gridline colour, selection, scrolling, split and frozen panes, and their
 * XML sheetView form. ApplySort first sorts an index array with the comparer itself, then applies
 * the resulting permutation one cycle at a time, so each row or column moves once and only a
 * cycle's first slot needs a saved copy. SheetHandle setters share one pattern: call 렁(), return
 * when nothing changes, update the stored state, then call 鳮 with an sg_鏙 code. The pane count and
 * pane lookups derive from the two split counts in frozenSplit, and the insert and delete methods
 * keep these counts in step when rows or columns shift.
 */
using System;
using System.Collections.Generic;

internal partial class sg_呝 : sg_悀, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_誃, SpreadsheetGear.ITab, sg_粂<sg_呝>
{
  internal partial struct RowIndex
  {
    internal partial class SortComparer : IComparer<sg_呝.RowIndex>
    {
      /// <summary>
      /// Returns true when any cell move reports a change. shapesMoved is only ever set to true,
      /// never reset, and is set whenever an anchored shape is repositioned. Format-only changes in
      /// the row branch do not affect the return value.
      /// </summary>
      internal bool ApplySort(ref bool shapesMoved)
      {
        // entries and this.龻 name the same array, so the backward pass below can mix the two names
        // freely.
        sg_呝.RowIndex[] entries = this.龻;
        // The visible-row path is taken only for a row sort on a sheet whose AutoFilter is active;
        // every other case sorts all slots.
        if (!this.鷝.IsAutoFilterActive() || this.orientation != SpreadsheetGear.SortOrientation.Rows)
        {
          // Each entry first records its own offset in cww. Because cww travels with the entry
          // through the sort, after sorting it tells which original offset belongs in each slot.
          for (int index = 0; index < entries.Length; ++index)
            entries[index].cww = index;
          sg_ꚅ.鳮<sg_呝.RowIndex>(entries, 0, entries.Length, (IComparer<sg_呝.RowIndex>) this, true);
        }
        else
        {
          // Seeding lastRow with one less than the range's first row makes the first 鷝 query start
          // at that first row. Each run it returns is packed, as offsets from the first row, into
          // the front of entries.
          int visibleCount = 0;
          int row = 0;
          int lastRow = this.黌.ꜳ() - 1;
          while (this.鷝.鷝(lastRow + 1, this.黌.ꠢ(), ref row, ref lastRow))
          {
            while (row <= lastRow)
              entries[visibleCount++].cww = row++ - this.黌.ꜳ();
          }
          // Only the packed slots are sorted, so rows outside the reported runs never change
          // place.
          sg_ꚅ.鳮<sg_呝.RowIndex>(entries, 0, visibleCount, (IComparer<sg_呝.RowIndex>) this, true);
          // This pass walks backward: a hidden position keeps its own offset, and a visible one
          // takes the last unplaced sorted slot. The remaining count never exceeds position + 1,
          // so no copy overwrites a slot still to be read. Example: with five rows and offset 1
          // hidden, sorted slots 3, 2, 1 and 0 land at 4, 3, 2 and 0, and slot 1 gets cww 1.
          int position = this.龻.Length;
          while (position != 0)
          {
            --position;
            if (this.鷝.IsRowHidden(this.黌.ꜳ() + position))
            {
              this.龻[position].cww = position;
            }
            else
            {
              --visibleCount;
              this.龻[position] = this.龻[visibleCount];
            }
          }
        }
        // anchoredShapes stays null unless the drawings call supplies it. The cycle walk later
        // looks shapes up by their original cell, so moves made earlier in the walk do not hide
        // them.
        Dictionary<CellReference, sg_傡> anchoredShapes = (Dictionary<CellReference, sg_傡>) null;
        if (this.鷝.drawings != null)
          this.鷝.drawings.鳮(ref this.黌, ref anchoredShapes, this.orientation == SpreadsheetGear.SortOrientation.Rows);
        // Notes are indexed by original offset before anything moves, so each can go straight to
        // its destination without a temporary. Row sorts record only notes whose ꤑ() is 1, by
        // first-row offset; column sorts record every contained note, by first-column offset.
        sg_罏[] notes = (sg_罏[]) null;
        for (int index = 0; index < this.鷝.noteTable.ꂪ(); ++index)
        {
          sg_罏 note = this.鷝.noteTable.鷝(index);
          global::CellRange noteRange = note.黌();
          if (this.黌.鷝(noteRange))
          {
            if (this.orientation == SpreadsheetGear.SortOrientation.Rows)
            {
              if (noteRange.ꤑ() == 1)
              {
                if (notes == null)
                  notes = new sg_罏[this.黌.ꤑ()];
                notes[noteRange.ꜳ() - this.黌.ꜳ()] = note;
              }
            }
            else
            {
              if (notes == null)
                notes = new sg_罏[this.黌.ꆙ()];
              notes[noteRange.龻() - this.黌.龻()] = note;
            }
          }
        }
        // These hold a cycle's first row or column while the rest of the cycle shifts. They are
        // allocated once and reused for every cycle.
        sg_徑.RunInfo[] savedRuns = (sg_徑.RunInfo[]) null;
        sg_땵[] savedFormats = (sg_땵[]) null;
        bool formatsPrepared = false;
        bool changed = false;
        for (int index = 0; index < entries.Length; ++index)
        {
          // Slots already marked with their own offset are skipped, including those visited by an
          // earlier cycle.
          if (entries[index].鳮() != index)
          {
            sg_呝 sheet = this.鷝;
            int firstRow = this.黌.ꜳ();
            int firstColumn = this.黌.龻();
            if (this.orientation == SpreadsheetGear.SortOrientation.Rows)
            {
              int columnCount = this.黌.ꆙ();
              // Row-sort formats are rebuilt in one pass at the first out-of-place slot. Every
              // earlier slot keeps its row, so each column only needs rebuilding from firstRow +
              // index to the range's end row.
              if (!formatsPrepared)
              {
                bool formatsChanged = false;
                for (int offset = 0; offset < columnCount; ++offset)
                {
                  int column = firstColumn + offset;
                  // pastEnd stays true only when the column lies beyond both sheet.rows and
                  // ColumnCapacity(), which ends the column loop early.
                  bool pastEnd = true;
                  if (column < sheet.rows.Length)
                  {
                    pastEnd = false;
                    int foundRow;
                    int foundColumn;
                    sg_땵 format;
                    sheet.rows[column].鳮(firstRow + index, out foundRow, out foundColumn, out format);
                    // A column is rebuilt when the found column is before the range end or when
                    // cellStore.ꆙ reports false. Otherwise the column counts as changed only if
                    // its found format passes 붛().
                    if (foundColumn < this.黌.ꠢ() || !sheet.cellStore.ꆙ(firstRow + index, this.黌.ꠢ()))
                    {
                      sg_즾 builder = new sg_즾();
                      builder.鳮(sheet.Owner.쐤(), sheet.rows[column].ꆙ(), 1048575);
                      for (int targetRow = firstRow + index; targetRow <= this.黌.ꠢ(); ++targetRow)
                      {
                        // Each target row reads the format of the row that sorts into it. All
                        // reads come from the sheet before the builder is written back, so no
                        // source format is overwritten too early.
                        format = sheet.낉(firstRow + entries[targetRow - firstRow].鳮(), column);
                        sg_땵 existing = sheet.낉(targetRow, column);
                        sg_땵 replaced = 鳮(ref format, existing);
                        sg_땵 fallback = sheet.cellStore.ꆙ(targetRow) ?? sheet.cellStyles.ꆙ(column);
                        // A format that is the same object as the row style, or failing that the
                        // column style, is stored as null rather than explicitly.
                        builder.鳮(targetRow, !object.ReferenceEquals((object) format, (object) fallback) ? format : (sg_땵) null);
                        replaced?.䃂();
                      }
                      sheet.rows[column].鳮(ref builder, firstRow + index, this.黌.ꠢ(), firstRow + index, this.黌.ꠢ());
                      formatsChanged = true;
                      builder.ꑦ();
                    }
                    else if (format != null && format.붛())
                      formatsChanged = true;
                  }
                  if (column < sheet.ColumnCapacity())
                  {
                    pastEnd = false;
                    sheet.Columns[column].龻(firstRow + index, this.黌.ꠢ());
                  }
                  if (pastEnd)
                    break;
                }
                // sheet.ꜳ is called once for the rebuilt row span, and only when some column
                // actually changed.
                if (formatsChanged)
                  sheet.ꜳ(firstRow + index, this.黌.ꠢ());
                formatsPrepared = true;
              }
              if (savedRuns == null)
                savedRuns = new sg_徑.RunInfo[columnCount];
              int startRow = firstRow + index;
              // Saves the cycle's first row so it can be written to the last destination when the
              // cycle closes.
              for (int offset = 0; offset < columnCount; ++offset)
                sheet.궼(firstColumn + offset).鳮(ref savedRuns[offset], startRow);
              // Follows the cycle from index. Content at source moves to destination; destination
              // then becomes the row just vacated and source that slot's own link, until the chain
              // returns to index. Example: if entries 0, 2 and 1 give 2, 1 and 0, row 2 moves to
              // 0, row 1 moves to 2, then saved row 0 goes to 1.
              int current = index;
              int destination = startRow;
              int source = entries[index].鳮();
              while (true)
              {
                // Marks the visited slot with its own offset so the outer loop skips it.
                entries[current].鳮(current);
                int sourceRow = firstRow + source;
                // Notes and shapes move even on the closing step, because their lookups were fixed
                // by original offset and need no saved copy.
                if (notes != null)
                {
                  sg_罏 note = notes[source];
                  note?.鷝(destination);
                }
                if (anchoredShapes != null)
                {
                  for (int offset = 0; offset < columnCount; ++offset)
                  {
                    sg_傡 anchor;
                    if (anchoredShapes.TryGetValue(new CellReference(sourceRow, firstColumn + offset), out anchor))
                    {
                      // A visible shape is shifted by the distance between destination and its
                      // current anchor row; the anchor is then set to destination.
                      if (anchor.Visible)
                        ((sg_㙽.DrawingObject) anchor.Shape).셗().鳮(destination - anchor.黌());
                      anchor.鷝(destination);
                      shapesMoved = true;
                    }
                  }
                }
                // Cells move only while the chain is still open, and each column's ꍷ result is
                // OR-ed into changed.
                if (source != index)
                {
                  for (int offset = 0; offset < columnCount; ++offset)
                  {
                    sg_徑 cells = sheet.궼(firstColumn + offset);
                    changed |= cells.ꍷ(sourceRow, destination);
                  }
                  current = source;
                  destination = sourceRow;
                  source = entries[source].鳮();
                }
                else
                  break;
              }
              // Closing step: the saved first row goes to the final destination. A run of kind 鷝
              // is first passed through its dup.
              for (int offset = 0; offset < columnCount; ++offset)
              {
                if (savedRuns[offset].dur == sg_徑.CellKind.鷝)
                  savedRuns[offset].dup.鷝(sheet.궼(firstColumn + offset), destination);
                sheet.궼(firstColumn + offset).鳮(destination, ref savedRuns[offset], false, false, true);
              }
            }
            else
            {
              // Column sorts save both the runs and the formats of the first column, because here
              // formats move inside the cycle rather than in a prior pass.
              int rowCount = this.黌.ꤑ();
              if (savedRuns == null)
              {
                savedRuns = new sg_徑.RunInfo[rowCount];
                savedFormats = new sg_땵[rowCount];
              }
              int startColumn = firstColumn + index;
              // Columns entries exist only below sheet.Columns.Length, so every call on them is
              // guarded.
              if (startColumn < sheet.Columns.Length)
                sheet.Columns[startColumn].ꆙ(firstRow, this.黌.ꠢ());
              for (int offset = 0; offset < rowCount; ++offset)
              {
                ((sg_悀) sheet).鳮(ref savedRuns[offset], firstRow + offset, startColumn);
                sg_땵 format = sheet.낉(firstRow + offset, startColumn);
                // The saved format gets 㷵() before it is stored; after it is placed in the final
                // column it is passed to 䃂().
                format.㷵();
                savedFormats[offset] = format;
              }
              int current = index;
              int destination = startColumn;
              int source = entries[index].鳮();
              while (true)
              {
                entries[current].鳮(current);
                int sourceColumn = firstColumn + source;
                if (notes != null)
                {
                  sg_罏 note = notes[source];
                  note?.黌(destination);
                }
                if (anchoredShapes != null)
                {
                  for (int offset = 0; offset < rowCount; ++offset)
                  {
                    sg_傡 anchor;
                    if (anchoredShapes.TryGetValue(new CellReference(firstRow + offset, sourceColumn), out anchor))
                    {
                      if (anchor.Visible)
                        ((sg_㙽.DrawingObject) anchor.Shape).셗().鷝(destination - anchor.鷝());
                      anchor.鳮(destination);
                      shapesMoved = true;
                    }
                  }
                }
                if (source != index)
                {
                  if (sourceColumn < sheet.Columns.Length)
                    sheet.Columns[sourceColumn].ꆙ(firstRow, this.黌.ꠢ());
                  // Moves the whole block of rowCount cells from the source column into the
                  // destination column's store. When a change is reported, ꂪ is called over the
                  // range's rows.
                  sg_徑 cells = sheet.꺫(destination)[destination];
                  if (cells.鳮(sheet.궼(sourceColumn), firstRow, firstRow, rowCount, rowCount, false, true, (sg_啌.䕭) null, false, false, true))
                  {
                    changed = true;
                    cells.ꂪ(firstRow, this.黌.ꠢ());
                  }
                  for (int offset = 0; offset < rowCount; ++offset)
                  {
                    // Formats move cell by cell; whatever 鳮 reports as replaced is released once
                    // the moved format is set.
                    sg_땵 moved = sheet.낉(firstRow + offset, sourceColumn);
                    sg_땵 existing = sheet.낉(firstRow + offset, destination);
                    sg_땵 replaced = 鳮(ref moved, existing);
                    sheet.鷝(firstRow + offset, destination, moved);
                    replaced?.䃂();
                  }
                  current = source;
                  destination = sourceColumn;
                  source = entries[source].鳮();
                }
                else
                  break;
              }
              // Closing step: writes the saved runs and formats into the last destination column.
              for (int offset = 0; offset < rowCount; ++offset)
              {
                sheet.鳮(ref savedRuns[offset], firstRow + offset, destination, false, false, true);
                sg_땵 saved = savedFormats[offset];
                sg_땵 existing = sheet.낉(firstRow + offset, destination);
                sg_땵 replaced = 鳮(ref saved, existing);
                sheet.鷝(firstRow + offset, destination, saved);
                saved.䃂();
                if (replaced != null)
                  savedFormats[offset].䃂();
              }
              if (destination < sheet.Columns.Length)
                sheet.Columns[destination].ꂪ(firstRow, this.黌.ꠢ());
            }
          }
        }
        return changed;
      }

      /// <summary>
      /// Two sg_ꝴ slots that start at sg_ꝴ.emq, and two sg_啌.蟷 buffers created along with each
      /// cache.
      /// </summary>
      private class SortCache
      {
        internal sg_ꝴ firstValue = sg_ꝴ.emq;
        internal sg_ꝴ secondValue = sg_ꝴ.emq;
        internal sg_啌.蟷 firstText = new sg_啌.蟷();
        internal sg_啌.蟷 secondText = new sg_啌.蟷();
      }

      [System.Serializable]
      internal sealed class SortCacheFactory
      {
        /// <summary>
        /// One shared instance; CreateCache returns a new SortCache on each call.
        /// </summary>
        public static readonly sg_呝.RowIndex.SortComparer.SortCacheFactory Instance = new sg_呝.RowIndex.SortComparer.SortCacheFactory();

        public SortCacheFactory()
        {
        }

        private sg_呝.RowIndex.SortComparer.SortCache CreateCache() => new sg_呝.RowIndex.SortComparer.SortCache();
      }
    }
  }

  [System.Reflection.DefaultMember("Item")]
  internal partial class SheetHandle : SpreadsheetGear.IWorksheetWindowInfo, SpreadsheetGear.IPanes
  {
    internal sg_呝.SheetHandle.SectionInfo activePaneRef;
    internal sg_呝.SheetHandle.SheetViewFlags paneOptions;
    internal int gridlineColorId;
    internal ushort reservedFlags;
    /// <summary>
    /// 黌 and 龻 are the split counts that WritePane writes as xSplit and ySplit. 鷝() and 鳮() are
    /// written as the row and column of the pane's topLeftCell.
    /// </summary>
    internal sg_呝.SheetHandle.SplitState frozenSplit;
    private int scrollRowCache;
    private int scrollColumnCache;
    private short zoomCache;
    internal sg_仃 shapeSelection;
    /// <summary>
    /// A value of 0 or 100 is left out of the written sheetView.
    /// </summary>
    internal ushort zoomScale;
    internal ushort sheetIndex;
    internal int splitColumnCount;
    internal int splitRowCount;
    private sg_呝.SheetHandle.SectionInfo[] panes;
    private sg_呝 owner;

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_呝.SheetHandle.SectionInfo GetPaneAt(int index) => this.黌(this.ꯞ(index));

    SpreadsheetGear.IPane SpreadsheetGear.IPanes.this[int index]
    {
      get
      {
        this.렁();
        // Unlike GetPaneAt, the public indexer throws IndexOutOfRangeException for any position
        // outside 0 to Count - 1.
        if (index < 0 || index >= this.Count)
          throw new IndexOutOfRangeException();
        return (SpreadsheetGear.IPane) this.黌(this.ꯞ(index));
      }
    }

    public SpreadsheetGear.IRange ActiveCell => (SpreadsheetGear.IRange) this.ꤑ();

    public int ActiveCellAreaIndex => this.ꨀ();

    public SpreadsheetGear.IPane ActivePane => (SpreadsheetGear.IPane) this.activePaneRef;

    /// <summary>
    /// One pane, doubled for each direction that has a split. Example: a column split alone gives 2
    /// panes, and both splits give 4.
    /// </summary>
    public int Count => (this.frozenSplit.黌 != (ushort) 0 ? 2 : 1) * (this.frozenSplit.龻 != (ushort) 0 ? 2 : 1);

    public bool DisplayFormulas
    {
      get => this.ꯞ();
      set
      {
        this.렁();
        if (this.ꯞ() == value)
          return;
        this.鷝(value);
        this.鳮((sg_鏙) 4);
      }
    }

    public bool DisplayGridlines
    {
      get => this.곍();
      set
      {
        this.렁();
        if (this.곍() == value)
          return;
        this.黌(value);
        // Gridline visibility reports with code 5, the same code the gridline colour setters use,
        // while the other display toggles report with 4.
        this.鳮((sg_鏙) 5);
      }
    }

    public bool DisplayHeadings
    {
      get => this.궼();
      set
      {
        this.렁();
        if (this.궼() == value)
          return;
        this.龻(value);
        this.鳮((sg_鏙) 4);
      }
    }

    public bool DisplayOutline
    {
      get => this.꺫();
      set
      {
        this.렁();
        if (this.꺫() == value)
          return;
        this.ꂪ(value);
        this.鳮((sg_鏙) 4);
      }
    }

    public bool DisplayRightToLeft => this.꾚();

    public bool DisplayZeros
    {
      get => this.낉();
      set
      {
        this.렁();
        if (this.낉() == value)
          return;
        this.ꊈ(value);
        this.鳮((sg_鏙) 4);
      }
    }

    public bool FreezePanes
    {
      get => this.노();
      set
      {
        this.렁();
        SpreadsheetGear.IRange activeCell = this.ActiveCell;
        // Freezing splits at the active cell; when unfreezing, the position is ignored.
        this.SetFreezePanes(activeCell.Row, activeCell.Column, value);
      }
    }

    /// <summary>
    /// Registers two callbacks on a context that holds the reader and this handle; the reader
    /// drives the parsing.
    /// </summary>
    internal void ReadSheetView(sg_턶 reader)
    {
      sg_呝.SheetHandle.SaveSettingsContext context = new sg_呝.SheetHandle.SaveSettingsContext();
      context.cya = reader;
      context.cyb = this;
      context.cya.鳮(new sg_ャ(context.鳮));
      context.cya.黌(new sg_ャ(context.鷝));
    }

    internal void WriteSheetView(sg_툥 writer, sg_呝 sheet)
    {
      // Chart sheets skip every grid and display attribute, keep tabSelected, zoomScale and
      // workbookViewId, and add zoomToFit.
      bool isChart = sheet.sheetType == SpreadsheetGear.SheetType.Chart;
      writer.鷝("sheetView");
      if (!isChart)
      {
        // Each flag is written only when it differs from its default: showFormulas only when true,
        // and the flags that are shown by default only when false.
        if (this.ꯞ())
          writer.鳮("showFormulas", true);
        if (!this.곍())
          writer.鳮("showGridLines", false);
        if (!this.궼())
          writer.鳮("showRowColHeaders", false);
        if (!this.낉())
          writer.鳮("showZeros", false);
        if (this.꾚())
          writer.鳮("rightToLeft", true);
      }
      if (sheet.Owner.ꊈ(this.Index).鷝() == sheet.Index)
        writer.鳮("tabSelected", true);
      if (!isChart)
      {
        if (!this.꺫())
          writer.鳮("showOutlineSymbols", false);
        // A custom gridline colour writes defaultGridColor as false, plus colorId unless that id
        // is 64.
        if (!this.cxq())
        {
          writer.鳮("defaultGridColor", false);
          if (this.gridlineColorId != 64)
            writer.鳮("colorId", this.gridlineColorId);
        }
        if ((this.paneOptions & sg_呝.SheetHandle.SheetViewFlags.ꜳ) != 0)
          writer.鷝("view", "pageBreakPreview");
        // topLeftCell is omitted when both the scroll row and the scroll column are 0.
        if ((this.똣() | this.딴()) != 0)
          writer.鳮("topLeftCell", new CellReference(this.똣(), this.딴()));
      }
      if ((int) this.zoomScale != 100 && (int) this.zoomScale != 0)
        writer.鳮("zoomScale", (int) this.zoomScale);
      writer.鳮("workbookViewId", this.Index);
      if (sheet.sheetType == SpreadsheetGear.SheetType.Chart)
        writer.鳮("zoomToFit", true);
      // The pane and selection children are written after all sheetView attributes, and ꍷ then
      // closes the element.
      this.WritePane(writer, sheet);
      this.WriteSelections(writer);
      writer.ꍷ();
    }

    internal void ReadPane(sg_턶 reader)
    {
      sg_呝.SheetHandle.SaveSplitContext context = new sg_呝.SheetHandle.SaveSplitContext();
      context.cyc = reader;
      context.鷝 = this;
      // The pane id starts at topLeft; whatever the callback leaves in it is passed to 龻 after the
      // reader call.
      context.黌 = sg_呝.SheetHandle.SectionId.龻;
      context.cyc.鳮(new sg_ャ(context.鳮));
      this.龻(context.黌);
    }

    internal void WritePane(sg_툥 writer, sg_呝 sheet)
    {
      // With no split in either direction, no pane element is written.
      if ((this.frozenSplit.黌 | this.frozenSplit.龻) == (ushort) 0)
        return;
      writer.鷝("pane");
      writer.鳮("xSplit", (int) this.frozenSplit.黌);
      writer.鳮("ySplit", (int) this.frozenSplit.龻);
      writer.鳮("topLeftCell", new CellReference((int) this.frozenSplit.鷝(), (int) this.frozenSplit.鳮()));
      if (this.activePaneRef.ꤑ() != sg_呝.SheetHandle.SectionId.龻)
        writer.鷝("activePane", sg_呝.SheetHandle.GetPaneName(this.activePaneRef.ꤑ()));
      // Only the 龻 and Flag256 bits matter here. 龻 alone writes "frozenSplit", both bits write
      // "frozen", and neither or Flag256 alone writes no state.
      sg_呝.SheetHandle.SheetViewFlags state = this.paneOptions & (sg_呝.SheetHandle.SheetViewFlags.龻 | sg_呝.SheetHandle.SheetViewFlags.Flag256);
      if (state != sg_呝.SheetHandle.SheetViewFlags.龻)
      {
        if (state == (sg_呝.SheetHandle.SheetViewFlags.龻 | sg_呝.SheetHandle.SheetViewFlags.Flag256))
          writer.鷝("state", "frozen");
      }
      else
        writer.鷝("state", "frozenSplit");
      writer.ꍷ();
    }

    internal static sg_呝.SheetHandle.SectionId ParsePaneName(string name, sg_턶 reader)
    {
      switch (name)
      {
        case "bottomLeft":
          return sg_呝.SheetHandle.SectionId.黌;
        case "bottomRight":
          return sg_呝.SheetHandle.SectionId.鳮;
        case "topLeft":
          return sg_呝.SheetHandle.SectionId.龻;
        case "topRight":
          return sg_呝.SheetHandle.SectionId.鷝;
        default:
          // An unknown name calls reader.ꂪ() and then falls back to topLeft.
          reader.ꂪ();
          return sg_呝.SheetHandle.SectionId.龻;
      }
    }

    internal static string GetPaneName(sg_呝.SheetHandle.SectionId pane)
    {
      // Inverse of ParsePaneName; any id other than the three named ones maps to "topLeft".
      switch (pane)
      {
        case sg_呝.SheetHandle.SectionId.黌:
          return "bottomLeft";
        case sg_呝.SheetHandle.SectionId.鳮:
          return "bottomRight";
        case sg_呝.SheetHandle.SectionId.鷝:
          return "topRight";
        default:
          return "topLeft";
      }
    }

    internal void ReadSelection(sg_턶 reader, sg_呝 sheet)
    {
      sg_呝.SheetHandle.PaneReadState state = new sg_呝.SheetHandle.PaneReadState();
      state.reader = reader;
      state.龻 = sheet;
      state.鷝 = sg_呝.SheetHandle.SectionId.龻;
      state.黌 = (sg_呝.CellRange) null;
      state.sqrefSelection = (sg_呝.CellRange) null;
      state.activeIndex = 0;
      state.reader.鳮(new sg_ャ(state.鳮));
      // With no sqref, the active cell range stands in; with neither, cell (0, 0) is used.
      if (state.sqrefSelection == null)
      {
        state.sqrefSelection = state.黌;
        if (state.sqrefSelection == null)
          state.sqrefSelection = new sg_呝.CellRange(state.龻, 0, 0);
      }
      // With no active cell, the sqref itself is used when it passes 둅(); otherwise its top-left
      // cell is used.
      if (state.黌 == null)
        state.黌 = !state.sqrefSelection.둅() ? new sg_呝.CellRange(state.龻, state.sqrefSelection.Row, state.sqrefSelection.Column) : state.sqrefSelection;
      this.黌(state.鷝).鳮(state.黌, state.activeIndex, state.sqrefSelection, false);
    }

    internal void WriteSelections(sg_툥 writer)
    {
      for (int count = this.Count, index = 0; index < count; ++index)
      {
        sg_呝.SheetHandle.SectionId paneId = this.ꯞ(index);
        sg_呝.SheetHandle.SectionInfo pane = this.黌(paneId);
        sg_呝.CellRange selection = pane.ꨀ();
        int activeCellId = pane.ꠢ();
        // A topLeft selection that passes 둅() at row 0, column 0 is skipped, since that is the
        // state ReadSelection falls back to when nothing is written.
        if (paneId != sg_呝.SheetHandle.SectionId.龻 || !selection.둅() || selection.Row != 0 || selection.Column != 0)
        {
          writer.鷝("selection");
          if (paneId != sg_呝.SheetHandle.SectionId.龻)
            writer.鷝("pane", sg_呝.SheetHandle.GetPaneName(paneId));
          sg_呝.CellRange activeCell = pane.ꜳ();
          writer.鳮("activeCell", new CellReference(activeCell.Row, activeCell.Column));
          // activeCellId and sqref are written only when they differ from 0 and from that same
          // default cell.
          if (activeCellId != 0)
            writer.鳮("activeCellId", activeCellId);
          if (!selection.둅() || selection.Row != 0 || selection.Column != 0)
          {
            writer.ꆙ().WriteStartAttribute("sqref");
            selection.鳮(writer);
            writer.ꆙ().WriteEndAttribute();
          }
          writer.ꍷ();
        }
      }
    }

    /// <summary>
    /// The last pane's stored position moves down by count when it lies below row, capped at
    /// 1048575. Frozen rows grow when the insert is at or above the last frozen row. Example:
    /// scroll row 0 with 3 frozen rows gives a last frozen row of 2; inserting 2 rows at row 1
    /// makes the count 5.
    /// </summary>
    internal void InsertRows(int row, int count)
    {
      int lastScroll = this.LastVisibleColumn();
      if (lastScroll > row)
        this.SetLastVisibleColumn(Math.Min(lastScroll + count, 1048575));
      if (!this.노() || this.frozenSplit.龻 == (ushort) 0)
        return;
      int scrollRow = this.ScrollRow;
      int lastFrozen = scrollRow + (int) this.frozenSplit.龻 - 1;
      if (lastFrozen < row)
        return;
      this.frozenSplit.龻 = (ushort) (Math.Min(lastFrozen + count, 1048574) - scrollRow + 1);
    }

    /// <summary>
    /// The stored position drops by count but not below ScrollRowOrigin() + 1. The frozen count
    /// shrinks but stays at least 1. Example: scroll row 0 with 5 frozen rows, deleting 3 at row 2,
    /// leaves max(1, 0) - 0 + 1 = 2 frozen rows.
    /// </summary>
    internal void DeleteRows(int row, int count)
    {
      int lastScroll = this.LastVisibleColumn();
      int newScroll = lastScroll;
      if (lastScroll > row)
        this.SetLastVisibleColumn(newScroll = Math.Max(lastScroll - count, this.ScrollRowOrigin() + 1));
      if (!this.노() || this.frozenSplit.龻 == (ushort) 0)
        return;
      int scrollRow = this.ScrollRow;
      int lastFrozen = scrollRow + (int) this.frozenSplit.龻 - 1;
      if (lastFrozen >= row)
      {
        this.frozenSplit.龻 = (ushort) (Math.Max(lastFrozen - count, scrollRow) - scrollRow + 1);
        lastFrozen = scrollRow + (int) this.frozenSplit.龻 - 1;
      }
      // If the deletion pulled the position from beyond the frozen block into it, the position is
      // set to the first row after the block.
      if (newScroll > lastFrozen || lastScroll <= lastFrozen)
        return;
      this.SetLastVisibleColumn(lastFrozen + 1);
    }

    /// <summary>
    /// Column counterpart of InsertRows, capped at 16383 for the stored position and at 16382 for
    /// the last frozen column.
    /// </summary>
    internal void InsertColumns(int column, int count)
    {
      int lastScroll = this.GetScrollColumnLast();
      if (lastScroll > column)
        this.SetScrollColumnLast(Math.Min(lastScroll + count, 16383));
      if (!this.노() || this.frozenSplit.黌 == (ushort) 0)
        return;
      int lastFrozen = this.ScrollColumn + (int) this.frozenSplit.黌 - 1;
      if (lastFrozen < column)
        return;
      this.frozenSplit.黌 = (ushort) (Math.Min(lastFrozen + count, 16382) - this.딴() + 1);
    }

    /// <summary>
    /// Column counterpart of DeleteRows, using the column origin and column split.
    /// </summary>
    internal void DeleteColumns(int column, int count)
    {
      int lastScroll = this.GetScrollColumnLast();
      int newScroll = lastScroll;
      if (lastScroll > column)
        this.SetScrollColumnLast(newScroll = Math.Max(lastScroll - count, this.GetScrollColumnOrigin() + 1));
      if (!this.노() || this.frozenSplit.黌 == (ushort) 0)
        return;
      int scrollColumn = this.ScrollColumn;
      int lastFrozen = scrollColumn + (int) this.frozenSplit.黌 - 1;
      if (lastFrozen >= column)
      {
        this.frozenSplit.黌 = (ushort) (Math.Max(lastFrozen - count, scrollColumn) - this.딴() + 1);
        lastFrozen = scrollColumn + (int) this.frozenSplit.黌 - 1;
      }
      if (newScroll > lastFrozen || lastScroll <= lastFrozen)
        return;
      this.SetScrollColumnLast(lastFrozen + 1);
    }

    internal void SetFreezePanes(int row, int column, bool freeze)
    {
      // Setting the current state again does nothing.
      if (this.노() == freeze)
        return;
      int splitColumns = 0;
      int splitRows = 0;
      if (freeze)
      {
        sg_呝.SheetHandle.SectionInfo activePane = this.activePaneRef;
        if (this.frozenSplit.黌 == (ushort) 0 && this.frozenSplit.龻 == (ushort) 0)
        {
          // With no split yet, the split counts come from the target cell's distance to the scroll
          // origin, at least 1 in each direction that is nonzero, and 1 by 1 when both are zero.
          // Example: origin (0, 0) and cell row 3, column 2 give 2 columns and 3 rows.
          int columns = column;
          int rows = row;
          if (columns != 0)
            columns = Math.Max(columns - this.딴(), 1);
          if (rows != 0)
            rows = Math.Max(rows - this.똣(), 1);
          if (columns == 0 && rows == 0)
            columns = rows = 1;
          this.frozenSplit.黌 = (ushort) columns;
          this.frozenSplit.龻 = (ushort) rows;
          this.ꑦ(true);
        }
        else
        {
          // An existing split is turned into whole column and row counts, kept at least 1 in each
          // direction that has a split.
          if (this.frozenSplit.黌 != (ushort) 0)
            this.frozenSplit.黌 = (ushort) Math.Max(this.SplitColumnWidth(), 1);
          if (this.frozenSplit.龻 != (ushort) 0)
            this.frozenSplit.龻 = (ushort) Math.Max(this.SplitRowHeight(), 1);
        }
        // The scrolling pane's first column or row is pushed past the frozen block when it lies
        // inside it, capped at 16383 and 1048575.
        if (this.frozenSplit.黌 != (ushort) 0)
        {
          int firstColumn = Math.Min(this.딴() + (int) this.frozenSplit.黌, 16383);
          if (firstColumn > this.frozenSplit.鳮())
            this.frozenSplit.鳮(firstColumn);
        }
        if (this.frozenSplit.龻 != (ushort) 0)
        {
          int firstRow = Math.Min(this.똣() + (int) this.frozenSplit.龻, 1048575);
          if (firstRow > this.frozenSplit.鷝())
            this.frozenSplit.鷝(firstRow);
        }
        // Every pane receives the previously active pane's active cell, index and selection.
        for (int index = 0; index < this.Count; ++index)
        {
          sg_呝.SheetHandle.SectionId paneId = this.ꯞ(index);
          this.黌(paneId);
          this.黌(paneId).鳮(activePane.ꜳ(), activePane.ꠢ(), activePane.ꨀ(), true);
        }
        this.ꍷ(true);
      }
      else
      {
        // When 뉧() is true the split is dropped entirely. Otherwise, after freezing is turned off,
        // the old counts are reapplied through 鷝 and 鳮.
        splitColumns = (int) this.frozenSplit.黌;
        splitRows = (int) this.frozenSplit.龻;
        if (this.뉧())
        {
          splitColumns = splitRows = 0;
          this.frozenSplit.鳮(0);
          this.frozenSplit.鷝(0);
          this.ꑦ(false);
        }
        this.frozenSplit.黌 = (ushort) 0;
        this.frozenSplit.龻 = (ushort) 0;
        this.frozenSplit.鷝(0);
        this.frozenSplit.鳮(0);
        this.ꍷ(false);
        if (splitColumns != 0)
          this.鷝(splitColumns);
        if (splitRows != 0)
          this.鳮(splitRows);
      }
      this.뜒();
      this.鳮((sg_鏙) 2);
    }

    public SpreadsheetGear.Color GridlineColor
    {
      get
      {
        this.렁();
        // When cxq() is true the default colour is reported and the stored id is ignored.
        return this.cxq() ? sg_呝.SheetHandle.defaultGridlineColor : this.owner.Owner.ꆙ(this.gridlineColorId);
      }
      set
      {
        this.렁();
        int index = this.owner.Owner.鳮(value);
        // A matching id returns early only when a custom colour is already active; starting from
        // the default, the same id still clears the default flag.
        if (!this.cxq() && index == this.gridlineColorId)
          return;
        this.鳮(false);
        this.gridlineColorId = index;
        this.鳮((sg_鏙) 5);
      }
    }

    public int GridlineColorIndex
    {
      get
      {
        this.렁();
        return this.cxq() ? -1 : sg_鱀.鳮(this.gridlineColorId);
      }
      set
      {
        this.렁();
        // -1 selects the default colour. Other values map through sg_鱀.ꂪ to a stored id, which the
        // getter maps back with sg_鱀.鳮.
        if (value == -1)
        {
          if (this.cxq())
            return;
          this.鳮(true);
          this.鳮((sg_鏙) 5);
        }
        else
        {
          int index = sg_鱀.ꂪ(value);
          if (!this.cxq() && index == this.gridlineColorId)
            return;
          this.鳮(false);
          this.gridlineColorId = index;
          this.鳮((sg_鏙) 5);
        }
      }
    }

    public int Index => (int) this.sheetIndex;

    public SpreadsheetGear.IPanes Panes => (SpreadsheetGear.IPanes) this;

    public SpreadsheetGear.IRange RangeSelection
    {
      get => (SpreadsheetGear.IRange) this.덖();
      set
      {
        this.렁();
        sg_呝.CellRange selection = (sg_呝.CellRange) value;
        int row = selection.Row;
        int column = selection.Column;
        sg_呝.CellRange activeCell = this.ꤑ();
        // The early return needs the same active cell, an equal range and no shape selection.
        if (activeCell.Row == row && activeCell.Column == column && this.덖().鳮(selection) && this.shapeSelection == null)
          return;
        // A range that passes 둅() becomes the active cell itself; otherwise its top-left cell
        // does. The active index resets to 0.
        this.activePaneRef.鳮(selection.둅() ? selection : new sg_呝.CellRange(this.owner, row, column), 0, selection, true);
        this.鳮((sg_鏙) 0);
      }
    }

    public SpreadsheetGear.Shapes.IShapeRange ShapeSelection
    {
      get => (SpreadsheetGear.Shapes.IShapeRange) this.shapeSelection;
      set
      {
        this.렁();
        this.SetSelection(value, true);
      }
    }

    public int ScrollColumn
    {
      get => this.딴();
      set
      {
        this.렁();
        int column = value;
        if (!sg_鞕.ꂪ(column))
          throw new ArgumentOutOfRangeException();
        // With frozen columns the value moves the scrolling pane's first column, clamped to just
        // past the frozen block. Example: origin 0 with 2 frozen columns turns a request for 1
        // into 2.
        if (this.노() && this.frozenSplit.黌 != (ushort) 0)
        {
          int firstScrollable = this.딴() + this.SplitColumnWidth();
          if (column < firstScrollable)
            column = firstScrollable;
          if (column == (int) this.frozenSplit.鳮())
            return;
          this.frozenSplit.鳮(column);
          this.鳮((sg_鏙) 3);
        }
        else
        {
          if (this.딴() == column)
            return;
          this.ꠢ(column);
          this.鳮((sg_鏙) 3);
        }
      }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetScrollColumnOrigin()
    {
      // Returns -1 while a column split is frozen, and SetScrollColumnOrigin ignores -1, so the
      // two round-trip without touching the frozen origin.
      if (this.노() && this.frozenSplit.黌 != (ushort) 0)
        return -1;
      return this.딴();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetScrollColumnOrigin(int column)
    {
      if (column == -1 || this.딴() == column)
        return;
      this.ꠢ(column);
      this.鳮((sg_鏙) 3);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetScrollColumnLast()
    {
      // Reads the pane at position 1; the result is -1 with a single pane or when that pane passes
      // ꕕ(), and SetScrollColumnLast ignores -1.
      if (this.Count > 1)
      {
        sg_呝.SheetHandle.SectionInfo pane = this.GetPaneAt(1);
        if (!pane.ꕕ())
          return pane.ꊈ();
      }
      return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetScrollColumnLast(int column)
    {
      if (column == -1)
        return;
      this.GetPaneAt(1).黌(column);
    }

    public int ScrollRow
    {
      get => this.똣();
      set
      {
        this.렁();
        int row = value;
        if (!sg_鞕.黌(row))
          throw new ArgumentOutOfRangeException();
        // Row counterpart of the frozen clamp in ScrollColumn.
        if (this.노() && this.frozenSplit.龻 != (ushort) 0)
        {
          int firstScrollable = this.똣() + this.SplitRowHeight();
          if (row < firstScrollable)
            row = firstScrollable;
          if (row == (int) this.frozenSplit.鷝())
            return;
          this.frozenSplit.鷝(row);
          this.鳮((sg_鏙) 3);
        }
        else
        {
          if (this.똣() == row)
            return;
          if (!sg_鞕.黌(row))
            throw new ArgumentOutOfRangeException();
          this.ꤑ(row);
          this.鳮((sg_鏙) 3);
        }
      }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int ScrollRowOrigin()
    {
      // Row counterpart of GetScrollColumnOrigin, with the same -1 convention.
      if (this.노() && this.frozenSplit.龻 != (ushort) 0)
        return -1;
      return this.똣();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetScrollRowOrigin(int row)
    {
      if (row == -1 || this.똣() == row)
        return;
      this.ꤑ(row);
      this.鳮((sg_鏙) 3);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int VisibleColumnEnd()
    {
      // Returns 0 unless columns are frozen; otherwise the first column after the frozen block.
      // Example: origin 3 with 2 frozen columns gives 5.
      if (!this.노() || this.frozenSplit.黌 == (ushort) 0)
        return 0;
      return this.딴() + (int) this.frozenSplit.黌;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int VisibleRowEnd()
    {
      if (!this.노() || this.frozenSplit.龻 == (ushort) 0)
        return 0;
      return this.똣() + (int) this.frozenSplit.龻;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int LastVisibleColumn()
    {
      // Uses the last pane, by position Count - 1, with the same -1 convention as
      // GetScrollColumnLast.
      int count = this.Count;
      if (count > 1)
      {
        sg_呝.SheetHandle.SectionInfo pane = this.GetPaneAt(count - 1);
        if (!pane.Ꙅ())
          return pane.ꍷ();
      }
      return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLastVisibleColumn(int row)
    {
      if (row == -1)
        return;
      this.GetPaneAt(this.Count - 1).龻(row);
    }

    /// <summary>
    /// When frozen, or when there is no column split, this is the stored count; otherwise the count
    /// comes from 鳮(out, out).
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int SplitColumnWidth() => this.노() || this.frozenSplit.黌 == (ushort) 0 ? (int) this.frozenSplit.黌 : this.鳮(out int _, out int _);

    [System.Runtime.CompilerServices.SpecialName]
    internal void ApplySplitColumns(int columns)
    {
      // The refresh and the notification run only when 鷝 reports that the split changed.
      if (!this.鷝(columns))
        return;
      this.뜒();
      this.뮽();
      this.鳮((sg_鏙) 2);
    }

    int SpreadsheetGear.IWorksheetWindowInfo.SplitColumns
    {
      get
      {
        this.렁();
        return this.SplitColumnWidth();
      }
      set
      {
        this.렁();
        this.ApplySplitColumns(value);
      }
    }

    public double SplitHorizontal
    {
      get
      {
        this.렁();
        if (this.frozenSplit.黌 == (ushort) 0)
          return 0.0;
        sg_왃 metrics = this.맟();
        // Frozen splits measure the frozen columns through the sheet metrics; plain splits convert
        // the stored value less 鷝(), using at least 20, through metrics.ꕕ.
        return !this.노() ? metrics.ꕕ(Math.Max((int) this.frozenSplit.黌 - this.鷝(), 20)) : metrics.ꜳ(this.owner.鳮(metrics, this.딴(), this.딴() + (int) this.frozenSplit.黌 - 1));
      }
      set
      {
        this.렁();
        // A value that converts to more columns than a ushort holds throws
        // ArgumentOutOfRangeException. Example: 70000 columns fails the round-trip check.
        int columns = this.맟().黌(value);
        if (columns > 0)
          columns += this.鷝();
        if ((int) this.frozenSplit.黌 == columns && !this.노())
          return;
        if ((int) (ushort) columns != columns)
          throw new ArgumentOutOfRangeException();
        this.ꍷ(false);
        this.ꑦ(false);
        this.frozenSplit.黌 = (ushort) columns;
        if (this.frozenSplit.黌 != (ushort) 0)
        {
          int firstColumn;
          this.鳮(out int _, out firstColumn);
          this.frozenSplit.鳮(firstColumn);
        }
        this.뜒();
        this.뮽();
        this.鳮((sg_鏙) 2);
      }
    }

    /// <summary>
    /// Row counterpart of SplitColumnWidth, using 鷝(out, out).
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int SplitRowHeight() => this.노() || this.frozenSplit.龻 == (ushort) 0 ? (int) this.frozenSplit.龻 : this.鷝(out int _, out int _);

    [System.Runtime.CompilerServices.SpecialName]
    internal void ApplySplitRows(int rows)
    {
      // Row counterpart of ApplySplitColumns, with 뫎 in place of 뮽.
      if (!this.鳮(rows))
        return;
      this.뜒();
      this.뫎();
      this.鳮((sg_鏙) 2);
    }

    int SpreadsheetGear.IWorksheetWindowInfo.SplitRows
    {
      get
      {
        this.렁();
        return this.SplitRowHeight();
      }
      set
      {
        this.렁();
        this.ApplySplitRows(value);
      }
    }
  }
}
