/*
 * Implements outline levels, row heights, area lists, border reading and writing, and font walking
 * for the worksheet's nested CellRange. Border getters call BorderCollection.Refresh, which scans
 * every cell of every area. It folds each cell's sides into eight per-edge BorderItem values and
 * into range-wide values, then caches the result against the sheet's 쟠() number. Border setters
 * build a BorderEdit, select edges, record one attribute and Apply it through a CellRangeCursor.
 * FontIterator first walks cells with a CellRangeCursor and can then move to character runs for
 * cells that pass TryLoadCharacters. Code that walks areas takes area 0 from the area field and
 * later areas from the 䎏() array.
 */
using System;
using System.Collections;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

internal partial class Worksheet : 戅, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, sg_誃, ITab, sg_粂<Worksheet>
{
    internal partial class CellRange : IRange, IEnumerable, IPrintable, IHyperlinks
    {
        /// <summary>
        /// Applies level to the column span, to the row span, or to both, depending on which bits
        /// GetAreaFlags returns, and sets the matching window option to true in each branch. Both
        /// branches pass the same -8 mask.
        /// </summary>
        private void SetOutlineLevel(int level)
        {
            if ((this.GetAreaFlags() & AreaFlags.鳮) != 0)
            {
                this.worksheet.columnFlags.鷝(this.area.龻(), this.area.ꂪ(), -8, level);
                this.worksheet.windowOptions.鳮(true);
            }
            if ((this.GetAreaFlags() & AreaFlags.鷝) != 0)
            {
                this.worksheet.rowFlags.鷝(this.area.ꜳ(), this.area.ꠢ(), -8, level);
                this.worksheet.windowOptions.鷝(true);
            }
        }

        /// <summary>
        /// Calls worksheet.鳮 once per area with the three options. Area 0 comes from this.area and
        /// later areas come from 黌(index). The loop always runs at least once. 덖() and 뉧() are
        /// checked again for every area, so when true every area is widened to columns 0..16383 or
        /// rows 0..1048575, the last zero-based indexes of the grid.
        /// </summary>
        private void ApplyToAreas(bool firstOption, bool secondOption, bool thirdOption)
        {
            int firstRow = this.area.ꜳ();
            int lastRow = this.area.ꠢ();
            int firstColumn = this.area.龻();
            int lastColumn = this.area.ꂪ();
            int areaIndex = 0;
            for (;;)
            {
                if (this.덖())
                {
                    firstColumn = 0;
                    lastColumn = 16383;
                }
                if (this.뉧())
                {
                    firstRow = 0;
                    lastRow = 1048575;
                }
                this.worksheet.鳮(firstRow, firstColumn, lastRow, lastColumn, firstOption, secondOption, thirdOption);
                // The index is advanced before the comparison, so when 䑾() returns 1 the loop ends
                // right after the first call.
                int nextIndex = areaIndex + 1;
                areaIndex = nextIndex;
                int areaCount = this.䑾();
                if (nextIndex == areaCount)
                {
                    break;
                }
                global::CellRange nextArea = this.黌(areaIndex);
                firstRow = nextArea.ꜳ();
                firstColumn = nextArea.龻();
                lastRow = nextArea.ꠢ();
                lastColumn = nextArea.ꂪ();
            }
        }

        private void SetRowHeight(double heightPoints)
        {
            // Both checks run before ApplyToAreas and before any flag update, so an exception from
            // either leaves this method's changes unmade.
            sg_鞕.鷝(heightPoints);
            this.worksheet.ThrowIfProtected();
            this.ApplyToAreas(true, false, false);
            // Converts points to twips at 20 per point: 15 pt gives 300 and 12.75 pt gives 255.
            // Math.Round sends midpoints to the even neighbour, so 0.025 pt gives 0.5, which
            // rounds to 0. That input, and anything smaller, takes the zero-height path.
            int twips = (int)Math.Round(heightPoints * 20.0);
            int firstRow = this.area.ꜳ();
            int lastRow = this.area.ꠢ();
            int areaIndex = 0;
            // The two are combined as (old & keepMask) | heightFlags. A zero height picks 40
            // instead of 32.
            int keepMask = -297;
            int heightFlags = (twips == 0) ? 40 : 32;
            for (;;)
            {
                // For each window, two values are computed from rowFlags for the current row span
                // before the flags change and parked in splitColumnCount and splitRowCount. The
                // second window loop writes them back after the update, so the computation sees
                // the old row state.
                for (int i = 0; i < this.worksheet.windowInfos.鳮(); i++)
                {
                    SheetHandle handle = this.worksheet.windowInfos.鷝(i);
                    handle.splitColumnCount = this.worksheet.鳮(ref this.worksheet.rowFlags, firstRow, lastRow, twips == 0, handle.ScrollRowOrigin());
                    handle.splitRowCount = this.worksheet.鳮(ref this.worksheet.rowFlags, firstRow, lastRow, twips == 0, handle.LastVisibleColumn());
                }
                // For any span other than the full 0..1048575, a per-row twips value is stored
                // only when non-zero. A zero height changes flags only and leaves the stored twips
                // as they were.
                if (firstRow != 0 || lastRow != 1048575)
                {
                    if (twips != 0)
                    {
                        this.worksheet.ColumnFlags.黌(firstRow, lastRow, twips);
                    }
                }
                else
                {
                    // For the full row span, the value from rowFlags.ꆙ() is rewritten through ꍷ,
                    // and ColumnFlags gets ꑦ() then ꍷ(twips). In C# & binds tighter than |, so
                    // this is (ꆙ() & keepMask) | heightFlags.
                    this.worksheet.rowFlags.ꍷ(this.worksheet.rowFlags.ꆙ() & keepMask | heightFlags);
                    if (twips != 0)
                    {
                        this.worksheet.ColumnFlags.ꑦ();
                        this.worksheet.ColumnFlags.ꍷ(twips);
                    }
                }
                // Runs in both the partial and the full case, over the current area's rows.
                this.worksheet.rowFlags.鷝(firstRow, lastRow, keepMask, heightFlags);
                for (int j = 0; j < this.worksheet.windowInfos.鳮(); j++)
                {
                    SheetHandle handle = this.worksheet.windowInfos.鷝(j);
                    handle.SetScrollRowOrigin(handle.splitColumnCount);
                    handle.SetLastVisibleColumn(handle.splitRowCount);
                }
                // A null array means a single-area range, so the loop ends after one pass.
                // Otherwise the next area's rows are used and its columns are ignored.
                global::CellRange[] areas = this.䎏();
                if (areas == null)
                {
                    break;
                }
                if (++areaIndex == areas.Length)
                {
                    break;
                }
                firstRow = areas[areaIndex].ꜳ();
                lastRow = areas[areaIndex].ꠢ();
            }
            this.鳮((sg_赐)6);
        }

        /// <summary>
        /// The flags are held in one byte, area.daa.emj. SetAreaFlags casts to byte, so any bits
        /// above the low eight are dropped.
        /// </summary>
        private AreaFlags GetAreaFlags()
        {
            return (AreaFlags)this.area.daa.emj;
        }

        private void SetAreaFlags(AreaFlags flags)
        {
            this.area.daa.emj = (byte)flags;
        }

        /// <summary>
        /// Passes areas[0] to the base constructor, so an empty array throws
        /// IndexOutOfRangeException. The caller's array object itself is kept, its first element
        /// included, and 䎏 and 䑾 answer from it.
        /// </summary>
        internal sealed class MultiAreaRange : CellRange
        {
            internal MultiAreaRange(Worksheet worksheet, global::CellRange[] areas) : base(worksheet, areas[0])
            {
                this.areas = areas;
            }

            internal MultiAreaRange(Worksheet worksheet, global::CellRange[] areas, AreaFlags flags) : base(worksheet, areas[0], flags)
            {
                this.areas = areas;
            }

            internal override global::CellRange[] 䎏()
            {
                return this.areas;
            }

            internal override int 䑾()
            {
                return this.areas.Length;
            }

            private readonly global::CellRange[] areas;
        }

        /// <summary>
        /// Exposes the areas of one CellRange as IRange values. Count follows 䑾() and the indexer
        /// goes through GetArea.
        /// </summary>
        private sealed class AreaCollection : IAreas, IEnumerable
        {
            public IRange this[int index]
            {
                get
                {
                    return this.range.GetArea(index);
                }
            }

            public IWorkbookSet WorkbookSet
            {
                get
                {
                    return this.range.궼();
                }
            }

            public int Count
            {
                get
                {
                    return this.range.䑾();
                }
            }

            /// <summary>
            /// Builds new CellRange wrappers on every call: one element when 䎏() is null, otherwise
            /// one per area. Slot 0 uses range.area rather than areas[0], the same split the other
            /// area loops here use.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                global::CellRange[] areas = this.range.䎏();
                CellRange[] ranges = new CellRange[(areas == null) ? 1 : areas.Length];
                for (int i = 0; i < ranges.Length; i++)
                {
                    ranges[i] = new CellRange(this.range.worksheet, (i == 0) ? this.range.area : areas[i]);
                }
                return ranges.GetEnumerator();
            }

            internal AreaCollection(CellRange range)
            {
                this.range = range;
            }

            private CellRange range;
        }

        /// <summary>
        /// Holds eight BorderItem objects plus range-wide color, line style and weight, each with a
        /// defined flag. Every getter calls Refresh first. Every setter calls BeginEdit and then
        /// applies a BorderEdit to the owner range.
        /// </summary>
        internal sealed class BorderCollection : IBorders
        {
            /// <summary>
            /// Refreshes both sides so the comparison uses current values. It then compares the
            /// range-wide fields and each edge pair in index order, returning false at the first
            /// difference. A true result from sg_涒.鳮 counts as a color difference, as in
            /// Accumulate.
            /// </summary>
            internal bool IsSameAs(BorderCollection other)
            {
                this.Refresh();
                other.Refresh();
                if (sg_涒.鳮(this.color, other.color) || this.colorDefined != other.colorDefined || this.lineStyle != other.lineStyle || this.lineStyleDefined != other.lineStyleDefined || this.weight != other.weight || this.weightDefined != other.weightDefined)
                {
                    return false;
                }
                for (int i = 0; i < this.edges.Length; i++)
                {
                    if (!this.edges[i].IsSameAs(other.edges[i]))
                    {
                        return false;
                    }
                }
                return true;
            }

            public IBorder this[BordersIndex index]
            {
                get
                {
                    // The index is cast straight into the eight-element array, so a value outside
                    // 0..7 throws IndexOutOfRangeException.
                    return this.edges[(int)index];
                }
            }

            public int Count
            {
                get
                {
                    // Counts edges that received at least one border in the last scan. A
                    // single-cell range gives 6: its four sides go to the outer edges, both
                    // diagonals are always fed, and the two inside edges get nothing. A one-row,
                    // two-column range gives 7, because each cell's shared side goes to
                    // InsideVertical.
                    this.Refresh();
                    int count = 0;
                    for (int i = 0; i < this.edges.Length; i++)
                    {
                        if (this.edges[i].isDefined)
                        {
                            count++;
                        }
                    }
                    return count;
                }
            }

            public IWorkbookSet WorkbookSet
            {
                get
                {
                    return this.owner.궼();
                }
            }

            public Color Color
            {
                get
                {
                    this.Refresh();
                    return this.color.鳮(this.owner.worksheet.Owner, true);
                }
                set
                {
                    // SelectAllEdges marks the four outer and the two inside edges but no
                    // diagonal, so setters on the whole collection never change diagonal borders.
                    this.BeginEdit();
                    BorderEdit edit = default(BorderEdit);
                    edit.SelectAllEdges();
                    edit.Set(sg_涒.鳮(value, true));
                    edit.Apply(this.owner);
                }
            }

            public bool ColorDefined
            {
                get
                {
                    this.Refresh();
                    return this.colorDefined;
                }
            }

            public int ColorIndex
            {
                get
                {
                    this.Refresh();
                    return this.color.鷝(this.owner.worksheet.Owner, true);
                }
                set
                {
                    this.BeginEdit();
                    BorderEdit edit = default(BorderEdit);
                    edit.SelectAllEdges();
                    // The int goes through sg_涒.鷝 and the Set(sg_涒) overload. The edit therefore
                    // carries a finished color, and UpdateFormat skips its theme and index
                    // branches.
                    edit.Set(sg_涒.鷝(value));
                    edit.Apply(this.owner);
                }
            }

            public LineStyle LineStyle
            {
                get
                {
                    this.Refresh();
                    return this.lineStyle;
                }
                set
                {
                    this.BeginEdit();
                    BorderEdit edit = default(BorderEdit);
                    edit.SelectAllEdges();
                    edit.Set(value);
                    edit.Apply(this.owner);
                }
            }

            public bool LineStyleDefined
            {
                get
                {
                    this.Refresh();
                    return this.lineStyleDefined;
                }
            }

            public ColorSchemeIndex ThemeColor
            {
                get
                {
                    this.Refresh();
                    return this.color.ꠢ();
                }
                set
                {
                    this.BeginEdit();
                    BorderEdit edit = default(BorderEdit);
                    edit.SelectAllEdges();
                    // Set(ColorSchemeIndex) sets hasThemeColor, so UpdateFormat rebuilds the color
                    // per cell from the theme and a part of that cell's existing border color.
                    edit.Set(value);
                    edit.Apply(this.owner);
                }
            }

            public double TintAndShade
            {
                get
                {
                    this.Refresh();
                    return this.color.黌();
                }
                set
                {
                    this.BeginEdit();
                    BorderEdit edit = default(BorderEdit);
                    edit.SelectAllEdges();
                    edit.Set(sg_涒.鳮(value));
                    edit.Apply(this.owner);
                }
            }

            public BorderWeight Weight
            {
                get
                {
                    this.Refresh();
                    return this.weight;
                }
                set
                {
                    this.BeginEdit();
                    BorderEdit edit = default(BorderEdit);
                    edit.SelectAllEdges();
                    edit.Set(value);
                    edit.Apply(this.owner);
                }
            }

            public bool WeightDefined
            {
                get
                {
                    this.Refresh();
                    return this.weightDefined;
                }
            }

            /// <summary>
            /// Creates one BorderItem for each index 0..7. The indexer and every per-edge loop rely
            /// on that fixed size.
            /// </summary>
            internal BorderCollection(CellRange owner)
            {
                this.owner = owner;
                this.edges = new BorderItem[8];
                for (int i = 0; i < 8; i++)
                {
                    this.edges[i] = new BorderItem(this, (BordersIndex)i);
                }
            }

            /// <summary>
            /// The first call after a reset stores the border's color, line style (ꂪ) and weight
            /// (ꑦ) and marks all three as defined. Later calls clear colorDefined when the color
            /// differs. When either line style or weight differs, they clear lineStyleDefined and
            /// weightDefined together. A cleared flag stays false until Refresh resets isCaptured.
            /// </summary>
            private void Accumulate(sg_嶳 border)
            {
                if (this.isCaptured)
                {
                    if (sg_涒.鳮(this.color, border.鷝()))
                    {
                        this.colorDefined = false;
                    }
                    if (this.lineStyle != border.ꂪ() || this.weight != border.ꑦ())
                    {
                        this.lineStyleDefined = (this.weightDefined = false);
                        return;
                    }
                }
                else
                {
                    this.color = border.鷝();
                    this.colorDefined = true;
                    this.lineStyle = border.ꂪ();
                    this.lineStyleDefined = true;
                    this.weight = border.ꑦ();
                    this.weightDefined = true;
                    this.isCaptured = true;
                }
            }

            private void AccumulateEdge(sg_嶳 border, BordersIndex index)
            {
                this.edges[(int)index].Accumulate(border);
            }

            /// <summary>
            /// Sides on the area's outer boundary go to the EdgeTop/Bottom/Left/Right items and
            /// also to the range-wide values. Sides inside the area go to InsideHorizontal or
            /// InsideVertical, so an interior cell feeds both its top and bottom border into
            /// InsideHorizontal and both its left and right border into InsideVertical. Diagonals
            /// always go to their own items.
            /// </summary>
            private void AccumulateCell(sg_땵 cellFormat, global::CellRange currentArea, int row, int column)
            {
                sg_庢 borders = cellFormat.ꠢ();
                sg_嶳 top = borders.鳮(BordersIndex.EdgeTop);
                sg_嶳 left = borders.鳮(BordersIndex.EdgeLeft);
                sg_嶳 bottom = borders.鳮(BordersIndex.EdgeBottom);
                sg_嶳 right = borders.鳮(BordersIndex.EdgeRight);
                sg_嶳 diagonalDown = borders.鳮(BordersIndex.DiagonalDown);
                sg_嶳 diagonalUp = borders.鳮(BordersIndex.DiagonalUp);
                BordersIndex topIndex = BordersIndex.InsideHorizontal;
                BordersIndex bottomIndex = BordersIndex.InsideHorizontal;
                BordersIndex leftIndex = BordersIndex.InsideVertical;
                BordersIndex rightIndex = BordersIndex.InsideVertical;
                // A boundary side also checks the neighbouring cell outside the area, except at
                // the grid edge (row 0, row 1048575, column 0, column 16383). For example, a cell
                // in row 3 on the area's first row compares its top with row 2's bottom.
                // MergeNeighbor may replace the local border before the edge item records it.
                if (row == currentArea.ꜳ())
                {
                    this.Accumulate(top);
                    if (row > 0)
                    {
                        this.MergeNeighbor(ref top, row - 1, column, BordersIndex.EdgeBottom);
                    }
                    topIndex = BordersIndex.EdgeTop;
                }
                if (row == currentArea.ꠢ())
                {
                    this.Accumulate(bottom);
                    if (row < 1048575)
                    {
                        this.MergeNeighbor(ref bottom, row + 1, column, BordersIndex.EdgeTop);
                    }
                    bottomIndex = BordersIndex.EdgeBottom;
                }
                if (column == currentArea.龻())
                {
                    this.Accumulate(left);
                    if (column > 0)
                    {
                        this.MergeNeighbor(ref left, row, column - 1, BordersIndex.EdgeRight);
                    }
                    leftIndex = BordersIndex.EdgeLeft;
                }
                if (column == currentArea.ꂪ())
                {
                    this.Accumulate(right);
                    if (column < 16383)
                    {
                        this.MergeNeighbor(ref right, row, column + 1, BordersIndex.EdgeLeft);
                    }
                    rightIndex = BordersIndex.EdgeRight;
                }
                this.AccumulateEdge(top, topIndex);
                this.AccumulateEdge(left, leftIndex);
                this.AccumulateEdge(right, rightIndex);
                this.AccumulateEdge(bottom, bottomIndex);
                this.AccumulateEdge(diagonalDown, BordersIndex.DiagonalDown);
                this.AccumulateEdge(diagonalUp, BordersIndex.DiagonalUp);
            }

            /// <summary>
            /// Returns early while version equals sheet.쟠(), so repeated getter calls reuse the
            /// last scan. Otherwise it resets isCaptured and every edge's isDefined, then walks
            /// each area column by column. It calls 씓() and Owner.쐤() first, the same pair the
            /// CellRangeCursor constructor uses.
            /// </summary>
            private void Refresh()
            {
                Worksheet sheet = this.owner.worksheet;
                if (this.version == sheet.쟠())
                {
                    return;
                }
                sheet.씓();
                this.isCaptured = false;
                for (int i = 0; i < this.edges.Length; i++)
                {
                    this.edges[i].isDefined = false;
                }
                sheet.Owner.쐤();
                int areaCount = this.owner.䑾();
                for (int areaIndex = 0; areaIndex < areaCount; areaIndex++)
                {
                    global::CellRange currentArea = (areaIndex == 0) ? this.owner.area : this.owner.䎏()[areaIndex];
                    int lastColumn = currentArea.ꂪ();
                    for (int column = currentArea.龻(); column <= lastColumn; column++)
                    {
                        int row = currentArea.ꜳ();
                        int lastRow = currentArea.ꠢ();
                        // The first row of each column is always visited. In a single-row area the
                        // increment passes lastRow, so nothing more is read for that column.
                        sg_땵 cellFormat = sheet.낉(row, column);
                        this.AccumulateCell(cellFormat, currentArea, row, column);
                        row++;
                        if (row <= lastRow)
                        {
                            // Rows between the first and last are not visited one by one. sheet.鳮
                            // moves nextRow, and on the area's left or right boundary column the
                            // value found the same way for the column just outside is used when it
                            // is smaller. For example, 40 from the own column and 25 from the left
                            // neighbour gives a step to 25.
                            while (row < lastRow)
                            {
                                cellFormat = sheet.낉(row, column);
                                this.AccumulateCell(cellFormat, currentArea, row, column);
                                int nextRow = row;
                                sheet.鳮(ref nextRow, column);
                                if (column == currentArea.龻() && column != 0)
                                {
                                    int leftRow = row;
                                    sheet.鳮(ref leftRow, column - 1);
                                    if (leftRow < nextRow)
                                    {
                                        nextRow = leftRow;
                                    }
                                }
                                if (column == currentArea.ꂪ() && column != 16383)
                                {
                                    int rightRow = row;
                                    sheet.鳮(ref rightRow, column + 1);
                                    if (rightRow < nextRow)
                                    {
                                        nextRow = rightRow;
                                    }
                                }
                                row = nextRow;
                            }
                            // The last row is visited separately after the loop, wherever the
                            // stepping stopped, so the bottom boundary is always accumulated.
                            cellFormat = sheet.낉(lastRow, column);
                            this.AccumulateCell(cellFormat, currentArea, lastRow, column);
                        }
                    }
                    // Recorded after each area. A later call with an unchanged sheet value returns
                    // at once.
                    this.version = sheet.쟠();
                }
            }

            private void BeginEdit()
            {
                this.owner.EnsureEditable();
            }

            /// <summary>
            /// Reads the neighbour's border on the facing side, for example the bottom of the cell
            /// above for a top side. When neighbor.鳮 against the local border returns a positive
            /// value, the neighbour's border replaces the local one through the ref parameter and
            /// is also folded into the range-wide values. Otherwise nothing changes.
            /// </summary>
            private void MergeNeighbor(ref sg_嶳 border, int row, int column, BordersIndex index)
            {
                sg_嶳 neighbor = this.owner.worksheet.낉(row, column).ꠢ().鳮(index);
                if (neighbor.鳮(false, border, false, this.owner.worksheet.Owner) > 0)
                {
                    border = neighbor;
                    this.Accumulate(border);
                }
            }

            /// <summary>
            /// False after each reset in Refresh until the first Accumulate stores range-wide
            /// values.
            /// </summary>
            internal bool isCaptured;

            private readonly BorderItem[] edges;

            private sg_涒 color;

            private bool colorDefined;

            private LineStyle lineStyle;

            private bool lineStyleDefined;

            private long version;

            private readonly CellRange owner;

            private BorderWeight weight;

            private bool weightDefined;

            /// <summary>
            /// Values for one edge, filled by the parent's Refresh through Accumulate. Getters
            /// refresh the whole parent. Setters apply a BorderEdit with only this item's index
            /// selected.
            /// </summary>
            private sealed class BorderItem : sg_耾, IBorder
            {
                /// <summary>
                /// Does not refresh; BorderCollection.IsSameAs refreshes both parents before
                /// calling it.
                /// </summary>
                internal bool IsSameAs(BorderItem other)
                {
                    return this.isDefined == other.isDefined && sg_涒.鷝(this.color, other.color) && this.colorDefined == other.colorDefined && this.lineStyle == other.lineStyle && this.lineStyleDefined == other.lineStyleDefined && this.weight == other.weight && this.weightDefined == other.weightDefined;
                }

                public IWorkbookSet WorkbookSet
                {
                    get
                    {
                        return this.parent.WorkbookSet;
                    }
                }

                public Color Color
                {
                    get
                    {
                        this.Refresh();
                        return this.color.鳮(this.parent.owner.worksheet.Owner, true);
                    }
                    set
                    {
                        this.BeginEdit();
                        BorderEdit edit = default(BorderEdit);
                        edit.SelectEdge(this.index);
                        edit.Set(sg_涒.鳮(value, true));
                        edit.Apply(this.parent.owner);
                    }
                }

                public bool ColorDefined
                {
                    get
                    {
                        this.Refresh();
                        return this.colorDefined;
                    }
                }

                public int ColorIndex
                {
                    get
                    {
                        this.Refresh();
                        return this.color.鷝(this.parent.owner.worksheet.Owner, true);
                    }
                    set
                    {
                        this.BeginEdit();
                        BorderEdit edit = default(BorderEdit);
                        edit.SelectEdge(this.index);
                        edit.Set(sg_涒.鷝(value));
                        edit.Apply(this.parent.owner);
                    }
                }

                public LineStyle LineStyle
                {
                    get
                    {
                        this.Refresh();
                        return this.lineStyle;
                    }
                    set
                    {
                        this.BeginEdit();
                        BorderEdit edit = default(BorderEdit);
                        edit.SelectEdge(this.index);
                        edit.Set(value);
                        edit.Apply(this.parent.owner);
                    }
                }

                public bool LineStyleDefined
                {
                    get
                    {
                        this.Refresh();
                        return this.lineStyleDefined;
                    }
                }

                public ColorSchemeIndex ThemeColor
                {
                    get
                    {
                        this.Refresh();
                        return this.color.ꠢ();
                    }
                    set
                    {
                        this.BeginEdit();
                        BorderEdit edit = default(BorderEdit);
                        edit.SelectEdge(this.index);
                        edit.Set(value);
                        edit.Apply(this.parent.owner);
                    }
                }

                public double TintAndShade
                {
                    get
                    {
                        this.Refresh();
                        return this.color.黌();
                    }
                    set
                    {
                        this.BeginEdit();
                        BorderEdit edit = default(BorderEdit);
                        edit.SelectEdge(this.index);
                        edit.Set(sg_涒.鳮(value));
                        edit.Apply(this.parent.owner);
                    }
                }

                public BorderWeight Weight
                {
                    get
                    {
                        this.Refresh();
                        return this.weight;
                    }
                    set
                    {
                        this.BeginEdit();
                        BorderEdit edit = default(BorderEdit);
                        edit.SelectEdge(this.index);
                        edit.Set(value);
                        edit.Apply(this.parent.owner);
                    }
                }

                public bool WeightDefined
                {
                    get
                    {
                        this.Refresh();
                        return this.weightDefined;
                    }
                }

                internal BorderItem(BorderCollection parent, BordersIndex index)
                {
                    this.parent = parent;
                    this.index = index;
                }

                /// <summary>
                /// Same capture-then-compare rule as the parent's Accumulate, with isDefined as the
                /// captured marker. Refresh clears isDefined on every item before a scan.
                /// </summary>
                internal void Accumulate(sg_嶳 border)
                {
                    if (this.isDefined)
                    {
                        if (sg_涒.鳮(this.color, border.鷝()))
                        {
                            this.colorDefined = false;
                        }
                        if (this.lineStyle != border.ꂪ() || this.weight != border.ꑦ())
                        {
                            this.lineStyleDefined = (this.weightDefined = false);
                            return;
                        }
                    }
                    else
                    {
                        this.color = border.鷝();
                        this.colorDefined = true;
                        this.lineStyle = border.ꂪ();
                        this.lineStyleDefined = true;
                        this.weight = border.ꑦ();
                        this.weightDefined = true;
                        this.isDefined = true;
                    }
                }

                private void Refresh()
                {
                    this.parent.Refresh();
                }

                internal void BeginEdit()
                {
                    this.parent.BeginEdit();
                }

                /// <summary>
                /// Raw sg_涒 access for this edge. The getter refreshes first, and 䙜 applies the
                /// value as a color edit on this edge only.
                /// </summary>
                public sg_涒 䕭()
                {
                    this.Refresh();
                    return this.color;
                }

                public void 䙜(sg_涒 value)
                {
                    this.BeginEdit();
                    BorderEdit edit = default(BorderEdit);
                    edit.SelectEdge(this.index);
                    edit.Set(value);
                    edit.Apply(this.parent.owner);
                }

                internal bool isDefined;

                private readonly BorderCollection parent;

                private sg_涒 color;

                private bool colorDefined;

                private BordersIndex index;

                private LineStyle lineStyle;

                private bool lineStyleDefined;

                private BorderWeight weight;

                private bool weightDefined;
            }
        }

        /// <summary>
        /// Built fresh by each setter: Select* choose edges, one Set overload records a value with
        /// its has* flag, and Apply walks the range. Apply and ApplyEdge change borderFormat and
        /// colorFormat during the walk, so each cell's work starts from that cell's own border.
        /// </summary>
        private struct BorderEdit
        {
            internal void SelectAllEdges()
            {
                this.hasEdgeBottom = (this.hasEdgeLeft = (this.hasEdgeRight = (this.hasEdgeTop = (this.hasInsideHorizontal = (this.hasInsideVertical = true)))));
            }

            internal void SelectEdge(BordersIndex index)
            {
                switch (index)
                {
                // Each case sets one flag; an index not listed is ignored.
                case BordersIndex.DiagonalDown:
                    this.hasDiagonalDown = true;
                    return;
                case BordersIndex.DiagonalUp:
                    this.hasDiagonalUp = true;
                    return;
                case BordersIndex.EdgeBottom:
                    this.hasEdgeBottom = true;
                    return;
                case BordersIndex.EdgeLeft:
                    this.hasEdgeLeft = true;
                    return;
                case BordersIndex.EdgeRight:
                    this.hasEdgeRight = true;
                    return;
                case BordersIndex.EdgeTop:
                    this.hasEdgeTop = true;
                    return;
                case BordersIndex.InsideHorizontal:
                    this.hasInsideHorizontal = true;
                    return;
                case BordersIndex.InsideVertical:
                    this.hasInsideVertical = true;
                    return;
                default:
                    return;
                }
            }

            /// <summary>
            /// Calls range.鳮(false, false, false, true), opens a cursor with isFirstPass true, and
            /// visits positions until cursor.Ꙅ() returns null. Three Bounds tests decide which
            /// groups the position may take: the left/right pair, the top/bottom pair, and the
            /// diagonals. Every position is passed to WriteCurrentCell whether or not it changed,
            /// and range.鳮((sg_赐)3) runs once at the end.
            /// </summary>
            internal void Apply(CellRange range)
            {
                range.鳮(false, false, false, true);
                CellRangeCursor cursor = new CellRangeCursor(range, true);
                while (cursor.Ꙅ() != null)
                {
                    int currentRow = cursor.GetCurrentRow();
                    int currentColumn = cursor.GetCurrentColumn();
                    if (cursor.Bounds.ꆙ(currentColumn))
                    {
                        if (currentRow <= cursor.Bounds.龻())
                        {
                            // When IsRightEdge() is true, the inside-vertical selection decides
                            // instead of the outer one. IsTopEdge() does the same for top and
                            // bottom with the inside-horizontal selection.
                            if (cursor.IsRightEdge() ? this.hasInsideVertical : this.hasEdgeLeft)
                            {
                                this.ApplyEdge(ref cursor, BordersIndex.EdgeLeft);
                            }
                        }
                        else if (currentRow <= cursor.Bounds.ꂪ() && this.hasInsideVertical)
                        {
                            this.ApplyEdge(ref cursor, BordersIndex.EdgeLeft);
                        }
                        if (currentRow >= cursor.Bounds.ꂪ())
                        {
                            if (cursor.IsRightEdge() ? this.hasInsideVertical : this.hasEdgeRight)
                            {
                                this.ApplyEdge(ref cursor, BordersIndex.EdgeRight);
                            }
                        }
                        else if (currentRow >= cursor.Bounds.龻() && this.hasInsideVertical)
                        {
                            this.ApplyEdge(ref cursor, BordersIndex.EdgeRight);
                        }
                    }
                    if (cursor.Bounds.ꂪ(currentRow))
                    {
                        if (currentColumn <= cursor.Bounds.ꜳ())
                        {
                            if (cursor.IsTopEdge() ? this.hasInsideHorizontal : this.hasEdgeTop)
                            {
                                this.ApplyEdge(ref cursor, BordersIndex.EdgeTop);
                            }
                        }
                        else if (currentColumn <= cursor.Bounds.ꠢ() && this.hasInsideHorizontal)
                        {
                            this.ApplyEdge(ref cursor, BordersIndex.EdgeTop);
                        }
                        if (currentColumn >= cursor.Bounds.ꠢ())
                        {
                            if (cursor.IsTopEdge() ? this.hasInsideHorizontal : this.hasEdgeBottom)
                            {
                                this.ApplyEdge(ref cursor, BordersIndex.EdgeBottom);
                            }
                        }
                        else if (currentColumn >= cursor.Bounds.ꜳ() && this.hasInsideHorizontal)
                        {
                            this.ApplyEdge(ref cursor, BordersIndex.EdgeBottom);
                        }
                    }
                    if (cursor.Bounds.龻(currentColumn, currentRow))
                    {
                        if (this.hasDiagonalDown)
                        {
                            this.ApplyEdge(ref cursor, BordersIndex.DiagonalDown);
                        }
                        if (this.hasDiagonalUp)
                        {
                            this.ApplyEdge(ref cursor, BordersIndex.DiagonalUp);
                        }
                    }
                    cursor.WriteCurrentCell();
                }
                range.鳮((sg_赐)3);
            }

            internal void Set(sg_涒 color)
            {
                this.colorFormat = color;
                this.hasColor = true;
            }

            internal void Set(LineStyle lineStyle)
            {
                this.lineStyle = lineStyle;
                this.hasLineStyle = true;
            }

            /// <summary>
            /// Also sets hasColor, so UpdateFormat takes the color branch and then its theme
            /// branch.
            /// </summary>
            internal void Set(ColorSchemeIndex themeColor)
            {
                this.themeColor = themeColor;
                this.hasColor = (this.hasThemeColor = true);
            }

            internal void Set(short colorIndex)
            {
                this.colorIndex = colorIndex;
                this.hasColor = (this.hasColorIndex = true);
            }

            internal void Set(BorderWeight weight)
            {
                this.weight = weight;
                this.hasWeight = true;
            }

            /// <summary>
            /// Changes borderFormat and returns true when original.鳮(ref borderFormat) reports no
            /// match. ApplyEdge writes only in that case, so unchanged cells are not marked. A
            /// color edit may also write through ꆙ, depending on colorFormat.ꕕ() and on
            /// borderFormat.鳮() being zero. An edit with neither a color nor a line style goes
            /// through the weight branch.
            /// </summary>
            private bool UpdateFormat()
            {
                sg_嶳 original = this.borderFormat;
                if (this.hasColor)
                {
                    if (this.hasThemeColor)
                    {
                        // The theme branch keeps 龻() of the existing color, and the index branch
                        // keeps its ꠢ(). Both rebuild colorFormat for each cell from that cell's
                        // current border.
                        this.colorFormat = sg_涒.鳮(this.themeColor, this.borderFormat.鷝().龻());
                    }
                    else if (this.hasColorIndex)
                    {
                        this.colorFormat = sg_涒.鳮(this.borderFormat.鷝().ꠢ(), (int)this.colorIndex);
                    }
                    this.borderFormat.鳮(this.colorFormat);
                    if (this.colorFormat.ꕕ())
                    {
                        this.borderFormat.ꆙ(sg_峄.鳮);
                    }
                    else if (this.borderFormat.鳮() == 0)
                    {
                        this.borderFormat.ꆙ(sg_峄.鷝);
                    }
                }
                else
                {
                    if (this.hasLineStyle)
                    {
                        // A line style is combined with the existing ꑦ(), and a weight with the
                        // existing ꂪ(). Accumulate treats these as weight and line style, so one
                        // attribute changes while the other is kept.
                        this.borderFormat.ꆙ(sg_嶳.鳮(this.lineStyle, this.borderFormat.ꑦ()));
                    }
                    else
                    {
                        this.borderFormat.ꆙ(sg_嶳.鳮(this.weight, this.borderFormat.ꂪ()));
                    }
                    // After a line-style or weight change, a zero borderFormat.鳮() leads to ꍷ().
                    // Otherwise ꊈ() runs when the existing color reports ꕕ().
                    if (this.borderFormat.鳮() != 0)
                    {
                        if (this.borderFormat.鷝().ꕕ())
                        {
                            this.borderFormat.ꊈ();
                        }
                    }
                    else
                    {
                        this.borderFormat.ꍷ();
                    }
                }
                return !original.鳮(ref this.borderFormat);
            }

            /// <summary>
            /// Reads this index's current border from the cursor's current format and updates it.
            /// Only on change does it fetch the writable cell format, store the border and call
            /// ꑦ(true).
            /// </summary>
            private void ApplyEdge(ref CellRangeCursor cursor, BordersIndex index)
            {
                this.borderFormat = cursor.Ꙅ().ꠢ().鳮(index);
                if (this.UpdateFormat())
                {
                    sg_땵 cellFormat = cursor.GetCellFormat();
                    cellFormat.鳮(index, this.borderFormat);
                    cellFormat.ꑦ(true);
                }
            }

            private sg_嶳 borderFormat;

            private sg_涒 colorFormat;

            private bool hasColor;

            private bool hasDiagonalDown;

            private bool hasDiagonalUp;

            private bool hasEdgeBottom;

            private bool hasEdgeLeft;

            private bool hasEdgeRight;

            private bool hasEdgeTop;

            private bool hasInsideHorizontal;

            private bool hasInsideVertical;

            private LineStyle lineStyle;

            private bool hasLineStyle;

            private ColorSchemeIndex themeColor;

            private bool hasThemeColor;

            private short colorIndex;

            private bool hasColorIndex;

            private BorderWeight weight;

            private bool hasWeight;
        }

        /// <summary>
        /// Steps through font formats for either a Cell range or a Cell.CellCharacters object,
        /// chosen from font.노. usingCellWalker says whether the current position is a cell on the
        /// cursor or a character run. GetFormat, IsFormatDefined, GetEditableFormat, CommitFormat
        /// and Advance all branch on it.
        /// </summary>
        private struct FontIterator
        {
            /// <summary>
            /// When font.노 is a Cell, sourceRange is set and the cell walker runs first. For a
            /// characters object, the walker is used only when characters.龻() is zero, and a run
            /// cursor is created whenever characters is non-null. Every field is assigned, as a
            /// struct constructor requires.
            /// </summary>
            internal FontIterator(Cell.CellFont font)
            {
                Cell cell = font.노 as Cell;
                Cell.CellCharacters characters = font.노 as Cell.CellCharacters;
                this.sourceRange = cell;
                if (cell != null)
                {
                    // Both paths call 鳮(false, false, false, true) on the owning range, as
                    // BorderEdit.Apply does.
                    cell.뉧().鳮(false, false, false, true);
                }
                else
                {
                    characters.黌().鳮(false, false, false, true);
                }
                this.usingCellWalker = false;
                this.cellWalker = default(CellRangeCursor);
                this.characterRun = default(Cell.CellCharacters.RunCursor);
                this.area = default(global::CellRange);
                this.row = 0;
                this.column = 0;
                this.areaIndex = 0;
                if (cell != null || characters.龻() == 0)
                {
                    this.usingCellWalker = true;
                    this.cellWalker = new CellRangeCursor((cell != null) ? cell.뉧() : characters.黌(), false);
                }
                if (characters != null)
                {
                    this.characterRun = new Cell.CellCharacters.RunCursor(characters);
                }
            }

            internal sg_琛 GetFormat()
            {
                if (this.usingCellWalker)
                {
                    return this.cellWalker.Ꙅ().ꂪ();
                }
                return this.characterRun.鷝();
            }

            /// <summary>
            /// Character runs always count as defined; for cells the answer comes from the cursor's
            /// current format.
            /// </summary>
            internal bool IsFormatDefined()
            {
                if (!this.usingCellWalker)
                {
                    return true;
                }
                return this.cellWalker.Ꙅ().낉();
            }

            /// <summary>
            /// Returns the format to edit at the current position: the run's ResolveFormat in run
            /// mode, or the cursor's GetRowFormat in walker mode.
            /// </summary>
            internal sg_琛 GetEditableFormat()
            {
                if (!this.usingCellWalker)
                {
                    return this.characterRun.ResolveFormat();
                }
                return this.cellWalker.GetRowFormat();
            }

            /// <summary>
            /// In walker mode the current cell, if any, is marked with ꊈ(true). When iterating a
            /// characters object (sourceRange null) and the cursor has a current value, the
            /// cursor's format is also handed to the run. In run mode the run's 龻() performs the
            /// commit.
            /// </summary>
            internal void CommitFormat()
            {
                if (this.usingCellWalker)
                {
                    if (this.cellWalker.GetCurrentCell() != null)
                    {
                        this.cellWalker.GetCurrentCell().ꊈ(true);
                    }
                    if (this.sourceRange == null && this.cellWalker.GetCurrentValue() != null)
                    {
                        this.characterRun.鳮(this.cellWalker.Ꙅ().ꂪ());
                    }
                }
                else
                {
                    this.characterRun.龻();
                }
            }

            /// <summary>
            /// Writes the current cell and stays in walker mode while the cursor still has a
            /// position. When the cursor runs out on a Cell source, it switches to run mode and
            /// sets row one above the first area's first row, so the pre-increment lands on that
            /// row. For a Cell source it then advances the run; when the run is empty it scans
            /// cells column by column and area by area until TryLoadCharacters succeeds or all
            /// areas are done. A characters source only advances its run.
            /// </summary>
            internal void Advance()
            {
                if (this.usingCellWalker)
                {
                    this.cellWalker.WriteCurrentCell();
                    if (this.cellWalker.Ꙅ() != null)
                    {
                        return;
                    }
                    this.usingCellWalker = false;
                    if (this.sourceRange != null)
                    {
                        this.areaIndex = 0;
                        this.area = this.sourceRange.뉧().area;
                        this.row = this.area.ꜳ() - 1;
                        this.column = this.area.龻();
                    }
                }
                if (this.sourceRange != null)
                {
                    this.characterRun.Advance();
                    if (this.characterRun.鷝() != null)
                    {
                        return;
                    }
                    for (;;)
                    {
                        Worksheet sheet = this.sourceRange.뉧().worksheet;
                        if (this.column < sheet.Columns.Length)
                        {
                            // Rows are capped at both the area's last row and Columns[column].ꑦ()
                            // - 1. For example, area rows 0..99 with ꑦ() returning 10 checks rows
                            // 0..9 only.
                            int lastRow = Math.Min(this.area.ꠢ(), sheet.Columns[this.column].ꑦ() - 1);
                            while (++this.row <= lastRow)
                            {
                                if (this.TryLoadCharacters())
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // A column past Columns.Length jumps to the area's last column, so the
                            // increment below moves on to the next area.
                            this.column = this.area.ꂪ();
                        }
                        this.column++;
                        if (this.column > this.area.ꂪ())
                        {
                            this.areaIndex++;
                            global::CellRange[] areas = this.sourceRange.뉧().䎏();
                            // With no further area the method returns, leaving the run it just
                            // advanced as the current one.
                            if (areas == null || this.areaIndex == areas.Length)
                            {
                                return;
                            }
                            this.area = areas[this.areaIndex];
                            this.column = this.area.龻();
                        }
                        // Set one above the first row so the next column's pre-increment starts on
                        // it.
                        this.row = this.area.ꜳ() - 1;
                    }
                }
                this.characterRun.Advance();
            }

            /// <summary>
            /// Succeeds only when the sheet lookup for (row, column) fills match and the entry at
            /// match.龻() passes 黌(). It then wraps that single cell in a CellRange, takes
            /// GetCharacters(0, match.ꊈ()) and starts a new run cursor on it.
            /// </summary>
            internal bool TryLoadCharacters()
            {
                sg_徑.SearchMatch match = default(sg_徑.SearchMatch);
                Worksheet sheet = this.sourceRange.뉧().worksheet;
                if (!((sg_悀)sheet).鳮(this.row, this.column, ref match) || !match.黌()[match.龻()].黌())
                {
                    return false;
                }
                CellRange cellRange = new CellRange(sheet, this.row, this.column);
                Cell.CellCharacters characters = (Cell.CellCharacters)cellRange.GetCharacters(0, match.ꊈ());
                this.characterRun = new Cell.CellCharacters.RunCursor(characters);
                return true;
            }

            private Cell.CellCharacters.RunCursor characterRun;

            private bool usingCellWalker;

            private CellRangeCursor cellWalker;

            private Cell sourceRange;

            private int row;

            private int column;

            private int areaIndex;

            private global::CellRange area;
        }

        private partial struct CellRangeCursor
        {
            /// <summary>
            /// Every field is assigned before this.鳮() runs, because a struct constructor cannot
            /// call an instance method until all fields are definitely assigned. The cursor starts
            /// in CursorPhase.龻 with a default Bounds. It reads the area count from 䑾() once into a
            /// readonly field, so later changes to the range's areas are not seen. It calls
            /// sheet.씓() and keeps sheet.Owner.쐤() as formatFactory, the same pair of calls Refresh
            /// makes before scanning.
            /// </summary>
            internal CellRangeCursor(CellRange range, bool isFirstPass)
            {
                this.areaEnumerator = new AreaEnumerator(range);
                this.range = range;
                this.areaCount = range.䑾();
                this.isFirstPass = isFirstPass;
                this.currentRow = (this.currentColumn = 0);
                this.includeAreaCells = (this.isRowWise = false);
                this.cellsWritten = false;
                this.phase = CursorPhase.龻;
                this.Bounds = default(global::CellRange);
                this.rowFormat = null;
                this.cellFormat = null;
                this.currentCell = null;
                Worksheet sheet = range.worksheet;
                sheet.씓();
                this.formatFactory = sheet.Owner.쐤();
                this.鳮();
            }

            internal bool IsFirstPass()
            {
                return this.isFirstPass;
            }

            internal int GetCurrentRow()
            {
                return this.currentRow;
            }

            internal int GetCurrentColumn()
            {
                return this.currentColumn;
            }

            internal CursorPhase GetState()
            {
                return this.phase;
            }

            /// <summary>
            /// IsTopEdge returns isRowWise and IsRightEdge returns includeAreaCells.
            /// BorderEdit.Apply uses them to switch from outer to inside edge selections.
            /// </summary>
            internal bool IsTopEdge()
            {
                return this.isRowWise;
            }

            internal bool IsRightEdge()
            {
                return this.includeAreaCells;
            }

            /// <summary>
            /// GetCurrentCell returns cellFormat and GetCurrentValue returns rowFormat.
            /// FontIterator.CommitFormat checks each for null before using it.
            /// </summary>
            internal sg_땵 GetCurrentCell()
            {
                return this.cellFormat;
            }

            internal sg_琛 GetCurrentValue()
            {
                return this.rowFormat;
            }

            internal global::CellRange Bounds;

            private bool isFirstPass;

            private int currentRow;

            private int currentColumn;

            private CursorPhase phase;

            private bool includeAreaCells;

            private bool isRowWise;

            private bool cellsWritten;

            private sg_琛 rowFormat;

            private sg_땵 cellFormat;

            private readonly CellRange range;

            private AreaEnumerator areaEnumerator;

            private readonly int areaCount;

            private sg_땵 currentCell;

            private readonly sg_땵.CellFactory formatFactory;
        }
    }
}
