/*
 * Implements two edge properties of a rectangular gradient fill, an object that captures chosen
 * parts of a worksheet's state for a range and can write them back, and the format-condition
 * collection of a range. The gradient setters walk each position of a cursor over the interior and
 * rewrite only the fills whose edge differs, then signal a change once at the end. The capture
 * object, qg, copies the parts selected by its flag set when it is built and joins the worksheet's
 * cji list. Its 쐲 overloads then accept further queued items, and it ends either through 쓹, which
 * writes everything back and disposes itself, or through Dispose alone, which releases what it
 * holds and leaves the list. The condition collection adds each new condition to a reused or newly
 * made group bound to its range.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SpreadsheetGear;

internal partial class sg_杹
{
    internal partial class pm :
        IRange
        , IEnumerable
        , IPrintable
        , IHyperlinks
    {
        internal sealed partial class py
        {
            internal sealed partial class qc :
                sg_迥
                , IInterior
            {
                internal abstract partial class qd :
                    IGradient
                    , IColorStops
                {
                    internal partial class 엀 :
                        qd
                        , IRectangularGradient
                        , IGradient
                    {
                        /// <summary>
                        /// The getter reads base.쓹().읎(), and the setter compares each gradient's
                        /// 읎() with the new value, so formats already holding that value are
                        /// skipped.
                        /// </summary>
                        double IRectangularGradient.RectangleRight
                        {
                            get
                            {
                                return base.쓹().읎();
                            }
                            set
                            {
                                // sg_脠.zo.쓹 receives the new value before any format is touched,
                                // so if it throws, nothing has been changed yet.
                                base.쓹();
                                sg_脠.zo.쓹(value);
                                py interior = daa.쩪;
                                // The interior's cyy object is prepared with this call before the
                                // cursor is built over it.
                                interior.cyy.쐲(false, false, false, true);
                                bool changed = false;
                                pu cursor = new pu(interior.cyy, false);
                                // The cursor is advanced with 쿛() at the end of each pass and the
                                // loop ends when 쯸() returns null.
                                while (cursor.쯸() != null)
                                {
                                    sg_脠.zo gradient = base.쐲(cursor);
                                    // A null gradient means the format at this cursor position has
                                    // no gradient of this kind, so it is left alone. Example: if
                                    // three formats hold right edges 0.5, 0.2 and none, setting
                                    // 0.5 rewrites only the second one.
                                    if (gradient != null && gradient.읎() != value)
                                    {
                                        sg_暲 book = daa.쬱;
                                        sg_롑 format = cursor.칍();
                                        // The fill is rebuilt from the format's current fill
                                        // through the book's ceu() object, changed, and then
                                        // stored back through ceu().읎(fill), rather than being
                                        // edited where it sits.
                                        sg_脠 fill = book.ceu().엀(format.칍());
                                        fill.읎().정(value);
                                        format.쐲(book.ceu().읎(fill));
                                        // The format is marked with 쬱(true) only after its new
                                        // fill has been stored.
                                        format.쬱(true);
                                        changed = true;
                                    }
                                    cursor.쿛();
                                }
                                // base.쐲() runs once after the loop, and only if at least one
                                // format was rewritten, so setting an unchanged value raises no
                                // change.
                                if (changed)
                                {
                                    base.쐲();
                                }
                            }
                        }
                        /// <summary>
                        /// Same walk as RectangleRight, except that it reads and compares 정() and
                        /// writes through 죜(value) on the rebuilt fill.
                        /// </summary>
                        double IRectangularGradient.RectangleTop
                        {
                            get
                            {
                                return base.쓹().정();
                            }
                            set
                            {
                                base.쓹();
                                sg_脠.zo.쓹(value);
                                py interior = daa.쩪;
                                interior.cyy.쐲(false, false, false, true);
                                bool changed = false;
                                pu cursor = new pu(interior.cyy, false);
                                while (cursor.쯸() != null)
                                {
                                    sg_脠.zo gradient = base.쐲(cursor);
                                    if (gradient != null && gradient.정() != value)
                                    {
                                        sg_暲 book = daa.쬱;
                                        sg_롑 format = cursor.칍();
                                        sg_脠 fill = book.ceu().엀(format.칍());
                                        fill.읎().죜(value);
                                        format.쐲(book.ceu().읎(fill));
                                        format.쬱(true);
                                        changed = true;
                                    }
                                    cursor.쿛();
                                }
                                if (changed)
                                {
                                    base.쐲();
                                }
                            }
                        }
                        /// <summary>
                        /// Reports the Pattern value of this gradient subclass to the base class
                        /// qd.
                        /// </summary>
                        protected override Pattern 徳()
                        {
                            return Pattern.RectangularGradient;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lifecycle: the constructor captures state and registers the object in worksheet.cji. 쓹
        /// writes the state back and then calls Dispose, while Dispose on its own releases the held
        /// items without writing anything back. Either path removes the object from cji again.
        /// </summary>
        internal class qg :
            IDisposable
        {
            /// <summary>
            /// One cell block per column, where slot l stands for column l + firstColumn. It is
            /// filled by the worksheet when flag 엀 is set.
            /// </summary>
            private sg_烍[] savedCellBlocks;
            /// <summary>
            /// Indexed by column - firstColumn and grown on demand while capturing. Slots are
            /// initialised even for columns that have nothing to save.
            /// </summary>
            private bl[] savedColumns;
            /// <summary>
            /// Smallest left column across all areas. Every column slot in the saved arrays is
            /// measured from it.
            /// </summary>
            private int firstColumn;
            private bj savedColumnFlags;
            private bj savedColumnExtraFlags;
            private bl savedColumnData;
            /// <summary>
            /// Bit set of the 읎 enum. Each bit selects one part to capture in the constructor and
            /// to write back in 쓹.
            /// </summary>
            private 읎 options;
            private sg_杹.nf savedRegions;
            /// <summary>
            /// The four pending lists below start out null. They are filled only through the
            /// queueing 쐲 overloads after construction, replayed by 쓹, and released by Dispose.
            /// </summary>
            private List<qi> pendingValueRuns;
            private List<sg_謻> savedItems;
            private List<qj> pendingAssignments;
            private List<욇> pendingCells;
            private List<sg_亙.ek.fw> savedEntries;
            /// <summary>
            /// Built only when flag 춆 is set and worksheet.chc exists. 쓹 hands it back to the
            /// worksheet as chc.
            /// </summary>
            private sg_杹.ky savedState;
            private List<sg_杹.nn.no.nv> savedConditions;
            private List<sg_杹.ox.oy> savedGroups;
            private sg_杹.pm range;
            /// <summary>
            /// Smallest top row across all areas. Row offsets such as rowStart are measured from
            /// it.
            /// </summary>
            private int firstRow;
            private bj savedRowFlags;
            private bj savedRowExtraFlags;
            private bl savedRowData;
            /// <summary>
            /// One entry per item of worksheet.ciu, captured on every construction whatever the
            /// options are.
            /// </summary>
            private Snapshot[] snapshots;

            /// <summary>
            /// Capture runs in a fixed order: the whole-range parts (snapshots, chc state,
            /// conditions, groups) first, then the per-area parts inside a loop over every area.
            /// </summary>
            internal qg(IRange source, 읎 options)
            {
                range = (sg_杹.pm)source;
                // The same range.죜() call also starts Dispose and 쓹.
                this.쐲();
                // With flag 즣, the range is replaced by range.cwq() before any area is read.
                // Everything captured, the later restore, and the range returned by 엀() all use
                // that replacement.
                if ((options & 읎.즣) != 0)
                {
                    range = range.cwq();
                }
                this.options = options;
                sg_杹 worksheet = range.cwm;
                sg_ꣅ area = range.cwo;
                sg_ꣅ[] areas = range.奻();
                // firstRow and firstColumn start from the cwo area and are lowered by the areas
                // from index 1 on. The area loop below likewise uses cwo in place of areas[0].
                // Example: cwo at rows 5..9 and areas[1] at rows 2..3 give firstRow 2.
                firstRow = area.첿();
                firstColumn = area.욇();
                snapshots = new Snapshot[worksheet.ciu.쐲()];
                for (int i = 0; i < worksheet.ciu.쐲(); i++)
                {
                    sg_杹.ra item = worksheet.ciu.쓹(i);
                    snapshots[i].Source = item;
                    // Each ciu item fills both snapshot parts through out parameters, and 쓹 passes
                    // the same pair back to it.
                    item.쐲(out snapshots[i].First, out snapshots[i].Second);
                }
                if (areas != null)
                {
                    for (int j = 1; j < areas.Length; j++)
                    {
                        if (areas[j].첿() < firstRow)
                        {
                            firstRow = areas[j].첿();
                        }
                        if (areas[j].욇() < firstColumn)
                        {
                            firstColumn = areas[j].욇();
                        }
                    }
                }
                if ((options & 읎.춆) != 0 && worksheet.chc != null)
                {
                    savedState = new sg_杹.ky(worksheet, worksheet.chc);
                    // This copies the chc span of row flags into savedRowFlags, which is the same
                    // buffer that flag 정 writes into per area below.
                    this.CopyFlags(ref worksheet.cii, ref savedRowFlags, savedState.욇(), savedState.읎(), 1048575);
                }
                if ((options & 읎.첿) != 0)
                {
                    // Conditions and groups are collected once for the whole range, not area by
                    // area.
                    worksheet.chr.쐲(range, ref savedConditions);
                }
                if ((options & 읎.쬱) != 0)
                {
                    worksheet.chs.쐲(range, ref savedGroups);
                }
                int index = 0;
                // Runs once for cwo and then once for each further entry of areas, leaving when
                // areas is null or every entry has been visited.
                while (true)
                {
                    // rowStart and rowEnd are row offsets from firstRow, the form in which saved
                    // columns store rows.
                    int rowStart = area.첿() - firstRow;
                    int rowEnd = area.춆() - firstRow;
                    if ((options & 읎.쓹) != 0)
                    {
                        int length;
                        // length is the current size of savedColumns, and a null array counts as
                        // zero.
                        if (savedColumns == null)
                        {
                            length = 0;
                        }
                        else
                        {
                            length = savedColumns.Length;
                        }
                        // Walks from the area's right edge, clamped to the last existing chn
                        // column, down to its left edge. Columns on the right that the sheet lacks
                        // are therefore skipped, and the largest slot is met first unless the
                        // columns after it are skipped by the 쩪 test.
                        for (int column = Math.Min(area.읎(), worksheet.chn.Length - 1); column >= area.욇(); column--)
                        {
                            if (!worksheet.chn[column].쩪(area.첿(), area.춆()))
                            {
                                int slot = column - firstColumn;
                                // Example: with firstColumn 3, an empty array and column 6, slot
                                // is 3, so the array grows to 4 and slots 0..3 are initialised.
                                if (slot >= length)
                                {
                                    bl[] grown = new bl[slot + 1];
                                    if (length != 0)
                                    {
                                        sg_㣕.쐲(savedColumns, grown, length);
                                    }
                                    while (length < grown.Length)
                                    {
                                        grown[length++].쐲(worksheet.ckl.ces(), null, 1048575);
                                    }
                                    savedColumns = grown;
                                }
                                savedColumns[slot].쐲(ref worksheet.chn[column], area.첿(), area.춆(), rowStart, rowEnd);
                            }
                        }
                        // Row data and column data are copied only when the matching range and
                        // area tests pass. See CopyData.
                        this.CopyData(range.훚(), area.쯸(), ref worksheet.cil, ref savedRowData, area.첿(), area.춆(), 1048575);
                        this.CopyData(range.혓(), area.쬱(), ref worksheet.chq, ref savedColumnData, area.욇(), area.읎(), 16383);
                    }
                    if ((options & 읎.쯸) != 0 && worksheet.cim != null)
                    {
                        worksheet.cim.쐲(area.첿(), area.욇(), area.춆(), area.읎(), ref savedEntries);
                    }
                    if ((options & 읎.엀) != 0)
                    {
                        // The cell blocks are saved at offsets from firstRow and firstColumn, so
                        // several areas share one savedCellBlocks array.
                        worksheet.쐲(area.첿(), area.욇(), ref savedCellBlocks, area.첿() - firstRow, area.욇() - firstColumn, area.칍(), area.정());
                    }
                    if ((options & 읎.정) != 0)
                    {
                        this.CopyFlags(ref worksheet.cii, ref savedRowFlags, area.첿(), area.춆(), 1048575);
                        this.CopyFlags(ref worksheet.cij, ref savedRowExtraFlags, area.첿(), area.춆(), 1048575);
                    }
                    if ((options & 읎.죜) != 0)
                    {
                        this.CopyFlags(ref worksheet.cho, ref savedColumnFlags, area.욇(), area.읎(), 16383);
                        this.CopyFlags(ref worksheet.chp, ref savedColumnExtraFlags, area.욇(), area.읎(), 16383);
                    }
                    if ((options & 읎.읎) != 0)
                    {
                        // The last argument is false only for the first area, and true for every
                        // area after it.
                        worksheet.chz.쐲(ref savedRegions, area, index != 0);
                    }
                    if ((options & 읎.욇) != 0)
                    {
                        sg_謻.aat entries = worksheet.cje;
                        for (int l = 0; l < entries.읎(); l++)
                        {
                            sg_謻 entry = entries.쓹(l);
                            // Collects each cje entry for which entry.쐲 holds over this area.
                            if (entry.쐲(area.첿(), area.욇(), area.춆(), area.읎()))
                            {
                                if (savedItems == null)
                                {
                                    savedItems = new List<sg_謻>();
                                }
                                // For areas after the first, an entry whose 엀() key matches an
                                // item already saved is skipped, so an entry met by two areas is
                                // saved once. The continue moves on to the next entry.
                                if (index != 0)
                                {
                                    bool found = false;
                                    for (int m = 0; m < savedItems.Count; m++)
                                    {
                                        if (savedItems[m].쐲(entry.엀()))
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (found)
                                    {
                                        continue;
                                    }
                                }
                                savedItems.Add(new sg_謻(entries, entry.엀(), entry));
                            }
                        }
                    }
                    index++;
                    if (areas == null || index == areas.Length)
                    {
                        break;
                    }
                    area = areas[index];
                }
                // The cji list is created on first use. Dispose removes this object from it again.
                if (worksheet.cji == null)
                {
                    worksheet.cji = new LinkedList<qg>();
                }
                worksheet.cji.AddLast(this);
            }

            /// <summary>
            /// Forwards to range.죜(). The constructor, Dispose and 쓹 each call it first.
            /// </summary>
            internal void 쐲()
            {
                range.죜();
            }

            /// <summary>
            /// Checking range for null makes a second call do nothing, because range is nulled at
            /// the end. This matters because 쓹 ends by calling Dispose.
            /// </summary>
            public void Dispose()
            {
                if (range != null)
                {
                    this.쐲();
                    _ = range.cwm;
                    if (savedColumns != null)
                    {
                        for (int i = 0; i < savedColumns.Length; i++)
                        {
                            savedColumns[i].쩪();
                        }
                        savedColumns = null;
                    }
                    if (savedCellBlocks != null)
                    {
                        // Each saved block is handled over its whole length, from 0 to block.쩪().
                        for (int i = 0; i < savedCellBlocks.Length; i++)
                        {
                            sg_烍 block = savedCellBlocks[i];
                            block.엀(0, block.쩪(), true);
                        }
                        savedCellBlocks = null;
                    }
                    savedColumnData.쩪();
                    savedRowData.쩪();
                    savedRegions = null;
                    savedItems = null;
                    // Each queued item releases the hold its queueing method took with 绋(). These
                    // lists are not cleared by 쓹, so this release also runs after a restore.
                    if (pendingValueRuns != null)
                    {
                        for (int i = 0; i < pendingValueRuns.Count; i++)
                        {
                            pendingValueRuns[i].쐲();
                        }
                        pendingValueRuns = null;
                    }
                    if (pendingAssignments != null)
                    {
                        for (int i = 0; i < pendingAssignments.Count; i++)
                        {
                            pendingAssignments[i].쐲();
                        }
                        pendingAssignments = null;
                    }
                    if (pendingCells != null)
                    {
                        for (int i = 0; i < pendingCells.Count; i++)
                        {
                            pendingCells[i].엀();
                        }
                        pendingCells = null;
                    }
                    if (savedEntries != null)
                    {
                        for (int i = 0; i < savedEntries.Count; i++)
                        {
                            savedEntries[i].쐲();
                        }
                        savedEntries = null;
                    }
                    // 쓹 nulls savedState after giving it to the worksheet, so 춆() runs here only
                    // when the state was captured but never restored.
                    if (savedState != null)
                    {
                        savedState.춆();
                        savedState = null;
                    }
                    if (savedConditions != null)
                    {
                        for (int i = 0; i < savedConditions.Count; i++)
                        {
                            savedConditions[i].혓();
                        }
                        savedConditions = null;
                    }
                    if (savedGroups != null)
                    {
                        for (int i = 0; i < savedGroups.Count; i++)
                        {
                            savedGroups[i].툰();
                        }
                        savedGroups = null;
                    }
                    // Leaving cji comes before range is nulled, because the list is reached
                    // through the range's worksheet.
                    range.cwm.cji.Remove(this);
                    range = null;
                }
            }

            /// <summary>
            /// When range.쯸() holds, the work is done with an Insert call on the range; otherwise
            /// the saved row flags are passed to the range. For the shifted insert, direction value
            /// 0 maps to InsertShiftDirection value 0 and every other direction maps to 1.
            /// </summary>
            internal void 쐲(bool shift, DeleteShiftDirection direction)
            {
                if (range.쯸())
                {
                    if (shift)
                    {
                        this.엀().Insert((InsertShiftDirection)((int)direction == 0 ? 0 : 1));
                    }
                    else
                    {
                        this.엀().Insert();
                    }
                }
                else
                {
                    range.쐲(ref savedRowFlags, shift, direction);
                }
            }

            /// <summary>
            /// Writes back every part named by options, then reports a change to the range and
            /// disposes, so the object cannot be restored twice. Areas come from range.엀(i) and
            /// range.婂(), and the do-while loops handle at least the first area.
            /// </summary>
            internal void 쓹()
            {
                this.쐲();
                sg_杹 worksheet = range.cwm;
                int i = 0;
                sg_ꣅ area;
                // With flag 엀, the worksheet call is made over every area before anything is
                // written back, and i is then reset for the main loop.
                if ((options & 읎.엀) != 0)
                {
                    do
                    {
                        area = range.엀(i);
                        worksheet.쐲(area.첿(), area.욇(), area.춆(), area.읎(), false);
                    }
                    while (++i < range.婂());
                    i = 0;
                }
                sg_雤 change;
                // The change kind depends on the exact option set. Only 쓹 gives 엀; only 엀, or 쓹|엀,
                // gives 쓹; any other set gives 쬱. Example: options 쓹|정 (0x11) gives 쬱.
                if (options == 읎.쓹)
                {
                    change = sg_雤.엀;
                }
                else if (options == 읎.엀 || options == (읎.쓹 | 읎.엀))
                {
                    change = sg_雤.쓹;
                }
                else
                {
                    change = sg_雤.쬱;
                }
                do
                {
                    area = range.엀(i);
                    int rowStart = area.첿() - firstRow;
                    int rowEnd = area.춆() - firstRow;
                    if ((options & 읎.쓹) != 0)
                    {
                        // The worksheet call over the area comes first, and the saved columns are
                        // copied back after it.
                        worksheet.쐲(area.첿(), area.욇(), area.춆(), area.읎(), false, false, false, false, false);
                        if (savedColumns != null)
                        {
                            // The upper bound is the last column that has a saved slot. Example:
                            // firstColumn 3 with 4 slots gives column 6 at most, even for a wider
                            // area.
                            for (int column = Math.Min(area.읎(), savedColumns.Length + firstColumn - 1); column >= area.욇(); column--)
                            {
                                // Uses the same 쩪 test as capture, so slots that were filled with
                                // nothing are not copied back.
                                if (!savedColumns[column - firstColumn].쩪(rowStart, rowEnd))
                                {
                                    // Columns at or beyond chn.Length are first created through
                                    // worksheet.쐲(column).
                                    if (column >= worksheet.chn.Length)
                                    {
                                        worksheet.쐲(column);
                                    }
                                    worksheet.chn[column].쐲(ref savedColumns[column - firstColumn], rowStart, rowEnd, area.첿(), area.춆());
                                }
                            }
                        }
                        // The same helper as in capture, with source and target swapped.
                        this.CopyData(range.훚(), area.쯸(), ref savedRowData, ref worksheet.cil, area.첿(), area.춆(), 1048575);
                        this.CopyData(range.혓(), area.쬱(), ref savedColumnData, ref worksheet.chq, area.욇(), area.읎(), 16383);
                    }
                    // The cell blocks are written back during the first area only, because the
                    // array is nulled afterwards, and later areas skip this step.
                    if ((options & 읎.엀) != 0 && savedCellBlocks != null)
                    {
                        for (int l = 0; l < savedCellBlocks.Length; l++)
                        {
                            sg_烍 block = savedCellBlocks[l];
                            int column = l + firstColumn;
                            int count = block.쩪();
                            if (count != 0)
                            {
                                sg_烍 target = worksheet.툰(column)[column];
                                target.쐲(block, 0, firstRow, count, count, false, true, null, true, false, false);
                                // After the copy, each row of the written span is visited. Cells
                                // whose run still refers to the saved block are re-pointed at the
                                // target block at firstRow, and the worksheet's 䋰() object is told
                                // about each such cell. The check is a reference comparison.
                                target.쐲(firstRow, firstRow + count - 1, new sg_뗼((ref sg_烍.yk cell) =>
                                {
                                    sg_杹.na[] entries = cell.Ἦ();
                                    int entryIndex = cell.dzb();
                                    int run = entries[entryIndex].쬱();
                                    if ((object)cell.쬱()[run].dzz == (object)block)
                                    {
                                        entries[entryIndex].쐲(target, firstRow);
                                        worksheet.䋰().쐲(cell.쩪());
                                    }
                                }));
                            }
                        }
                        savedCellBlocks = null;
                    }
                    if ((options & 읎.정) != 0)
                    {
                        this.CopyFlags(ref savedRowFlags, ref worksheet.cii, area.첿(), area.춆(), 1048575);
                        // cid.쓹(true) comes between the two row-flag copies, and cid.쐲(true) plays
                        // the same part for the column flags below.
                        worksheet.cid.쓹(true);
                        this.CopyFlags(ref savedRowExtraFlags, ref worksheet.cij, area.첿(), area.춆(), 1048575);
                    }
                    if ((options & 읎.죜) != 0)
                    {
                        this.CopyFlags(ref savedColumnFlags, ref worksheet.cho, area.욇(), area.읎(), 16383);
                        worksheet.cid.쐲(true);
                        this.CopyFlags(ref savedColumnExtraFlags, ref worksheet.chp, area.욇(), area.읎(), 16383);
                    }
                    // For these parts, each area gets only a worksheet call here. The saved lists
                    // themselves are handed back after the loop.
                    if ((options & 읎.읎) != 0)
                    {
                        worksheet.죜(area.첿(), area.욇(), area.춆(), area.읎());
                    }
                    if ((options & 읎.욇) != 0)
                    {
                        worksheet.cje.쐲(area.첿(), area.욇(), area.춆(), area.읎());
                    }
                    if ((options & 읎.쯸) != 0)
                    {
                        worksheet.욇(area.첿(), area.욇(), area.춆(), area.읎());
                    }
                    if ((options & 읎.첿) != 0)
                    {
                        worksheet.chr.쐲(area.첿(), area.욇(), area.춆(), area.읎());
                    }
                    if ((options & 읎.쬱) != 0)
                    {
                        worksheet.정(area.첿(), area.욇(), area.춆(), area.읎());
                    }
                }
                while (++i < range.婂());
                // Each saved region is added back one at a time through worksheet.쓹, and the list
                // is then dropped.
                if (savedRegions != null)
                {
                    for (int j = 0; j < savedRegions.쓹(); j++)
                    {
                        worksheet.쓹(savedRegions.쓹(j));
                    }
                    savedRegions = null;
                }
                if (savedItems != null)
                {
                    for (int j = 0; j < savedItems.Count; j++)
                    {
                        worksheet.cje.쐲(savedItems[j]);
                    }
                    savedItems = null;
                }
                // The three pending lists are replayed but kept, so the closing Dispose still
                // releases their holds.
                if (pendingValueRuns != null)
                {
                    for (int j = 0; j < pendingValueRuns.Count; j++)
                    {
                        pendingValueRuns[j].쓹();
                    }
                }
                if (pendingAssignments != null)
                {
                    for (int j = 0; j < pendingAssignments.Count; j++)
                    {
                        pendingAssignments[j].쓹();
                    }
                }
                if (pendingCells != null)
                {
                    for (int j = 0; j < pendingCells.Count; j++)
                    {
                        pendingCells[j].dat();
                    }
                }
                if (savedEntries != null)
                {
                    for (int j = 0; j < savedEntries.Count; j++)
                    {
                        savedEntries[j].쓹();
                    }
                    savedEntries = null;
                }
                if ((options & 읎.춆) != 0)
                {
                    // The captured state replaces any current chc after the current one has been
                    // given 죜() and 춆(). It is nulled so that Dispose does not call 춆() on the
                    // object that is now the worksheet's chc. If nothing was captured but a chc
                    // exists now, the worksheet is told through 쓹(true) instead.
                    if (savedState != null)
                    {
                        this.CopyFlags(ref savedRowFlags, ref worksheet.cii, savedState.욇(), savedState.읎(), 1048575);
                        if (worksheet.chc != null)
                        {
                            worksheet.chc.죜();
                            worksheet.chc.춆();
                        }
                        worksheet.chc = savedState;
                        savedState.정();
                        worksheet.쿛();
                        savedState.죜();
                        savedState = null;
                    }
                    else if (worksheet.chc != null)
                    {
                        worksheet.쓹(true);
                    }
                }
                // Conditions and groups are handed back as whole lists and then nulled, so Dispose
                // does not call 혓() or 툰() on items the worksheet owns again.
                if (savedConditions != null)
                {
                    worksheet.chr.쐲(savedConditions);
                    savedConditions = null;
                }
                if (savedGroups != null)
                {
                    worksheet.chs.쐲(savedGroups);
                    savedGroups = null;
                }
                for (int k = 0; k < snapshots.Length; k++)
                {
                    sg_杹.ra item = snapshots[k].Source;
                    // A snapshot is written back only if worksheet.쐲(item) holds for its source.
                    if (worksheet.쐲(item))
                    {
                        item.쐲(snapshots[k].First, snapshots[k].Second);
                    }
                }
                range.쐲(change);
                this.Dispose();
            }

            /// <summary>
            /// Returns the range in use, which is the cwq() replacement when flag 즣 was set.
            /// </summary>
            internal sg_杹.pm 엀()
            {
                return range;
            }

            /// <summary>
            /// Queues a condition group. When flag 첿 is set, the group is first given 정(range) on
            /// its 첿() object, and a group for which 켔() is false gets 훚() and is not kept. Without
            /// the flag, the group is kept unchanged.
            /// </summary>
            internal void 쐲(sg_杹.nn.no.nv group)
            {
                if ((options & 읎.첿) != 0)
                {
                    group.첿().정(range);
                    if (!group.켔())
                    {
                        group.훚();
                        return;
                    }
                }
                if (savedConditions == null)
                {
                    savedConditions = new List<sg_杹.nn.no.nv>();
                }
                savedConditions.Add(group);
            }

            /// <summary>
            /// Same pattern as the condition overload, using flag 쬱, the 쩪() and 춆() checks and 틷()
            /// for groups that are dropped.
            /// </summary>
            internal void 쐲(sg_杹.ox.oy group)
            {
                if ((options & 읎.쬱) != 0)
                {
                    group.쩪().정(range);
                    if (!group.춆())
                    {
                        group.틷();
                        return;
                    }
                }
                if (savedGroups == null)
                {
                    savedGroups = new List<sg_杹.ox.oy>();
                }
                savedGroups.Add(group);
            }

            /// <summary>
            /// Queues a run of count rows down from row in one column. value.绋() is taken after the
            /// run is stored, and the run's 쐲() later balances it with 臧.
            /// </summary>
            internal void 쐲(sg_杹 worksheet, int row, int column, int count, sg_桀.ur value)
            {
                if (pendingValueRuns == null)
                {
                    pendingValueRuns = new List<qi>();
                }
                qi run = new qi(worksheet, row, column, count, value);
                pendingValueRuns.Add(run);
                value.绋();
            }

            /// <summary>
            /// A null value takes no hold and skips the release in qj.쐲(), so the two steps stay
            /// balanced.
            /// </summary>
            internal void 쐲(sg_뛃 target, sg_桀.慁 setter, sg_桀.ur value)
            {
                if (pendingAssignments == null)
                {
                    pendingAssignments = new List<qj>();
                }
                qj assignment = new qj(target, setter, value);
                pendingAssignments.Add(assignment);
                if (value != null)
                {
                    value.绋();
                }
            }

            /// <summary>
            /// The cell is read in full by the 욇 constructor at queue time, so later changes to the
            /// caller's cell do not affect what 쓹 writes back.
            /// </summary>
            internal void 쐲(sg_杹 worksheet, int row, int column, ref sg_烍.yo cell)
            {
                if (pendingCells == null)
                {
                    pendingCells = new List<욇>();
                }
                욇 pending = new 욇(worksheet, row, column, ref cell);
                pendingCells.Add(pending);
            }

            /// <summary>
            /// The first call on an empty target (읎() == 0) sizes it from the source with the given
            /// limit, and later areas reuse it. Rows or columns first..last are copied to the same
            /// positions on both sides, which is why capture and restore can share this helper. Row
            /// calls pass 1048575 as the limit and column calls pass 16383.
            /// </summary>
            private void CopyFlags(ref bj source, ref bj target, int first, int last, int limit)
            {
                if (target.읎() == 0)
                {
                    target.정(source.정(), limit);
                }
                target.쐲(ref source, first, last, first, last);
            }

            /// <summary>
            /// Nothing happens unless at least one of the two tests is true. An empty target is set
            /// up with the worksheet's ckl.ces() object first.
            /// </summary>
            private void CopyData(bool whole, bool partial, ref bl source, ref bl target, int first, int last, int limit)
            {
                if (whole | partial)
                {
                    if (target.읎() == 0)
                    {
                        target.쐲(range.cwm.ckl.ces(), source.정(), limit);
                    }
                    target.쐲(ref source, first, last, first, last);
                }
            }

            /// <summary>
            /// A queued run: count rows starting at the stored position, all in one column, to be
            /// set to one value.
            /// </summary>
            internal class qi
            {
                private sg_ꟾ position;
                private int count;
                private sg_羒 tracker;
                private sg_杹 worksheet;
                private sg_桀.ur value;

                internal qi(sg_杹 worksheet, int row, int column, int count, sg_桀.ur value)
                {
                    this.worksheet = worksheet;
                    // The tracker is taken once here and used both for the release in 쐲() and for
                    // the notices sent in 쓹().
                    this.tracker = this.worksheet.䋰();
                    this.position = new sg_ꟾ(row, column);
                    this.count = count;
                    this.value = value;
                }

                internal void 쐲()
                {
                    this.value.臧(this.tracker);
                }

                /// <summary>
                /// Walks the rows, skipping cells that already hold this exact value object and
                /// writing the rest. When writing, the entry reports how many rows it wrote, and
                /// the offset moves by that number. When skipping, the offset moves to the end of
                /// the cell's run. Example: if runs[run].ean is 12 and cell.Ↄ() is 10, the offset
                /// moves by 3.
                /// </summary>
                internal void 쓹()
                {
                    int offset = 0;
                    while (offset < this.count)
                    {
                        sg_烍.yk cell = this.worksheet.ᠯ(this.position.즣() + offset, this.position.엀());
                        if ((object)cell.dzv() != (object)this.value)
                        {
                            sg_杹.na[] entries = cell.Ἦ();
                            int index = cell.dzb();
                            int written = entries[index].쐲(this.worksheet.ckj, entries, index, cell.Ↄ(), this.count - offset, this.value);
                            // After writing, each written entry gets ᠯ() and the tracker is told
                            // about the cell.
                            cell.dzq().엀(cell.쩪());
                            for (int j = 0; j < written; j++)
                            {
                                entries[index + j].ᠯ();
                            }
                            this.tracker.쐲(cell.쩪());
                            offset += written;
                        }
                        else
                        {
                            sg_烍.yl[] runs = cell.쬱();
                            int run = cell.쩪();
                            offset += runs[run].ean - cell.Ↄ() + 1;
                        }
                    }
                }
            }

            /// <summary>
            /// A queued assignment. 쓹 hands the stored value, which may be null, to setter.쐲 for
            /// the target's fab object.
            /// </summary>
            internal class qj
            {
                private sg_뛃 target;
                private sg_桀.慁 setter;
                private sg_桀.ur value;

                internal qj(sg_뛃 target, sg_桀.慁 setter, sg_桀.ur value)
                {
                    this.target = target;
                    this.setter = setter;
                    this.value = value;
                }

                internal void 쐲()
                {
                    if (this.value != null)
                    {
                        this.value.臧(this.target.fab);
                    }
                }

                internal void 쓹()
                {
                    this.setter.쐲(this.target.fab, this.value);
                }
            }

            /// <summary>
            /// A copy of one cell, taken by its kind. Numbers, indexes and integers all share the
            /// double field, and an int passes through a double without loss. A value object gets a
            /// 绋 hold, and an index is registered with 정 on the column block's 욇() object. Kinds
            /// without a case store nothing.
            /// </summary>
            internal class 욇
            {
                private double number;
                private sg_杹 worksheet;
                private sg_桀.ur value;
                private sg_ꟾ position;
                private sg_烍.yn kind;

                internal 욇(sg_杹 worksheet, int row, int column, ref sg_烍.yo cell)
                {
                    this.worksheet = worksheet;
                    this.position = new sg_ꟾ(row, column);
                    sg_烍 block = worksheet.텩(column);
                    this.kind = cell.eay;
                    switch (this.kind)
                    {
                        default:
                            return;
                        case sg_烍.yn.쐲:
                            this.number = cell.eav;
                            return;
                        case sg_烍.yn.쓹:
                            this.value = cell.쐲(worksheet.䈩());
                            this.value.绋();
                            return;
                        case sg_烍.yn.엀:
                        {
                            int index = cell.eax;
                            this.SetIndex(index);
                            block.욇().정(index);
                            return;
                        }
                        case sg_烍.yn.욇:
                            this.SetInteger(cell.쐲());
                            return;
                    }
                }

                /// <summary>
                /// Undoes the hold taken at capture for value and index kinds. It then sets kind to
                /// 읎, which no case matches, so a second call does nothing.
                /// </summary>
                internal void 엀()
                {
                    switch (this.kind)
                    {
                        case sg_烍.yn.쓹:
                            this.value.臧(this.worksheet.䋰());
                            break;
                        case sg_烍.yn.엀:
                            this.worksheet.텩(this.position.엀()).욇().쬱(this.GetIndex());
                            break;
                        case sg_烍.yn.쐲:
                            break;
                        case sg_烍.yn.욇:
                            break;
                    }
                    this.kind = sg_烍.yn.읎;
                }

                /// <summary>
                /// Writes the copy back according to its kind, and then releases it. Releasing
                /// after the write keeps the value or index held while it is being written. Any
                /// kind without a case, including 읎, takes the default branch.
                /// </summary>
                internal void dat()
                {
                    int row = this.position.즣();
                    int column = this.position.엀();
                    switch (this.kind)
                    {
                        case sg_烍.yn.쐲:
                            ((sg_熔)this.worksheet).쐲(row, column, this.number, false);
                            break;
                        case sg_烍.yn.쓹:
                            this.worksheet.쐲(row, column, this.value);
                            break;
                        case sg_烍.yn.엀:
                        {
                            int index = this.GetIndex();
                            ((sg_熔)this.worksheet).죜(row, column, index);
                            this.worksheet.ckk.쐲(index, this.worksheet.텩(column), row);
                            break;
                        }
                        case sg_烍.yn.욇:
                            this.worksheet.즣(row, column, this.GetInteger());
                            break;
                        default:
                            ((sg_熔)this.worksheet).쐲(row, column, 1, true);
                            break;
                    }
                    this.엀();
                    this.worksheet.엀(row, column, false);
                }

                private int GetIndex()
                {
                    return (int)this.number;
                }

                private void SetIndex(int index)
                {
                    this.number = index;
                }

                private int GetInteger()
                {
                    return (int)this.number;
                }

                private void SetInteger(int integer)
                {
                    this.number = integer;
                }
            }

            /// <summary>
            /// One captured ciu item, together with the two parts its 쐲 method filled.
            /// </summary>
            private struct Snapshot
            {
                internal sg_杹.ra Source;

                internal sg_杹.ra.rb First;

                internal sg_杹.ra.rd Second;
            }

            /// <summary>
            /// Bits combine freely, and each one is tested on its own in the constructor and in 쓹.
            /// 쐲 (0) selects nothing, and 즣 only swaps the range for its cwq() replacement.
            /// </summary>
            [Flags]
            internal enum 읎
            {
                쐲 = 0,
                쓹 = 1,
                엀 = 2,
                욇 = 4,
                읎 = 8,
                정 = 0x10,
                죜 = 0x20,
                즣 = 0x40,
                쩪 = 0x80,
                쬱 = 0x100,
                쯸 = 0x200,
                첿 = 0x400,
                춆 = 0x800
            }
        }

        internal partial class qk :
            IFormatConditions
        {
            /// <summary>
            /// The conditions that this collection indexes and counts.
            /// </summary>
            private sg_䭽<sg_杹.nn.no> dav;
            /// <summary>
            /// When set, new conditions join this group instead of a newly created one.
            /// </summary>
            private sg_杹.nn.no.nv daw;
            private bool dax;
            private long day;
            /// <summary>
            /// The range the collection works on. New groups are bound to it and it is told of each
            /// change.
            /// </summary>
            private sg_杹.pm 읎;

            public IFormatCondition this[int index]
            {
                get
                {
                    // 쐲(1) runs before any read, while the add path calls 쐲(40). Each read builds
                    // a new ql wrapper, and indexes outside 0..Count-1 throw.
                    this.쐲(1);
                    if (index < 0 || index >= dav.첿())
                    {
                        throw new IndexOutOfRangeException("Invalid conditional format index.");
                    }
                    sg_杹.nn.no condition = dav.정(index);
                    sg_杹.nn.no.nv group = condition.쬱();
                    return new ql(this, group, group.쓹(condition), index);
                }
            }

            public int Count
            {
                get
                {
                    this.쐲(1);
                    return dav.첿();
                }
            }

            /// <summary>
            /// worksheet.chr.쐲 is called with the arguments before anything is created. The default
            /// color scale argument of 2 is passed, although it is applied only to ColorScale
            /// conditions.
            /// </summary>
            public IFormatCondition Add(FormatConditionType type)
            {
                this.욇().chr.쐲(type);
                return this.쐲(type, FormatConditionOperator.None, ContainsOperator.None, TimePeriods.None, null, null, null, 2);
            }

            public IFormatCondition Add(FormatConditionType type, FormatConditionOperator op, string formula1, string formula2)
            {
                // op is passed by ref, so the condition is built with whatever value chr.쐲 leaves
                // in it.
                this.욇().chr.쐲(type, ref op, formula1, formula2);
                return this.쐲(type, op, ContainsOperator.None, TimePeriods.None, formula1, formula2, null, 2);
            }

            public IFormatCondition Add(FormatConditionType type, ContainsOperator textOperator, string comparisonText)
            {
                this.욇().chr.쐲(type, textOperator, comparisonText);
                return this.쐲(type, FormatConditionOperator.None, textOperator, TimePeriods.None, null, null, comparisonText, 2);
            }

            public IFormatCondition Add(FormatConditionType type, TimePeriods periodOperator)
            {
                this.욇().chr.쐲(type, periodOperator);
                return this.쐲(type, FormatConditionOperator.None, ContainsOperator.None, periodOperator, null, null, null, 2);
            }

            public IFormatCondition AddAboveAverage()
            {
                return this.Add(FormatConditionType.AboveAverageCondition);
            }

            public IFormatCondition AddColorScale(int colorScaleType)
            {
                FormatConditionType type = FormatConditionType.ColorScale;
                this.욇().chr.쐲(type);
                // The 2-or-3 check runs after the chr.쐲 call, and every other value throws
                // ArgumentException.
                if (colorScaleType != 2 && colorScaleType != 3)
                {
                    throw new ArgumentException("Invalid color scale type.");
                }
                return this.쐲(type, FormatConditionOperator.None, ContainsOperator.None, TimePeriods.None, null, null, null, colorScaleType);
            }

            public IFormatCondition AddDatabar()
            {
                return this.Add(FormatConditionType.Databar);
            }

            public IFormatCondition AddIconSetCondition()
            {
                return this.Add(FormatConditionType.IconSets);
            }

            public IFormatCondition AddTop10()
            {
                return this.Add(FormatConditionType.Top10);
            }

            public IFormatCondition AddUniqueValues()
            {
                return this.Add(FormatConditionType.UniqueValues);
            }

            /// <summary>
            /// Shared body of every Add. It reuses daw or creates a group, registers the new group
            /// with chr and binds it to the range, builds the condition with this.엀(), and sets the
            /// scale count only for ColorScale. It then finishes with 힡() and 쐲(true) and reports
            /// change kind 2 to the range. The wrapper it returns points at the group's last
            /// position and at dav.첿().
            /// </summary>
            private IFormatCondition 쐲(FormatConditionType type, FormatConditionOperator op, ContainsOperator textOperator, TimePeriods periodOperator, string formula1, string formula2, string comparisonText, int colorScaleType)
            {
                this.쐲(40);
                sg_杹 worksheet = this.욇();
                sg_杹.nn.no.nv group;
                if (daw != null)
                {
                    group = daw;
                }
                else
                {
                    group = new sg_杹.nn.no.nv(worksheet);
                    worksheet.chr.쐲(group);
                    group.쐲(읎);
                }
                sg_杹.nn.no condition = group.쐲(type, op, textOperator, periodOperator, formula1, formula2, comparisonText, this.엀());
                if (type == FormatConditionType.ColorScale)
                {
                    condition.킢().엀(colorScaleType);
                }
                condition.힡();
                condition.쐲(true);
                읎.쐲((sg_雤)2);
                return new ql(this, group, group.쯸() - 1, dav.첿());
            }

            public void Delete()
            {
                // The range call, the worksheet's 쐲(range) and the closing change report of kind
                // 2, the same kind as Add, run in this order after this.쓹().
                this.쓹();
                읎.쐲(false, false, true, true);
                읎.cwm.쐲(읎);
                읎.쐲((sg_雤)2);
            }

            /// <summary>
            /// Only the range is stored here. The other fields are set later by other methods.
            /// </summary>
            internal qk(sg_杹.pm range)
            {
                this.읎 = range;
            }
        }
    }
}
