/*
 * Two jobs share this partial sheet class. Nested readers in qd map sheet view, pane and selection
 * XML attributes onto window-info state. The qn struct fills a target range from a source range as
 * an auto-fill or data series. Each reader switches on the current attribute or element name,
 * stores the values it understands and hands other names to the reader's fallback calls. Filling
 * works one column or row at a time: qn.査() splits the source cells into qn.栌 runs that each
 * follow one pattern kind, then hands target indices to those runs in turn, writing text through
 * the sheet's shared scratch buffer coh.ean.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, 豱, SpreadsheetGear.ITab, 糣<sg_炌>
{
    internal partial class qd : SpreadsheetGear.IWorksheetWindowInfo, SpreadsheetGear.IPanes
    {
        /// <summary>
        /// Bit flags for window display options. Each member is one bit except the last two, which
        /// are masks combining several of those bits. The readers below set 梶 for page break
        /// preview, and 栮 (plus 梃 when fully frozen) for frozen panes.
        /// </summary>
        [Flags]
        internal enum qe : ushort
        {
            査 = 1,
            栌 = 2,
            栝 = 4,
            栮 = 8,
            栿 = 16,
            桐 = 32,
            桡 = 64,
            桲 = 128,
            梃 = 256,
            梔 = 512,
            梥 = 1024,
            梶 = 2048,
            棇 = 479,
            棘 = 182
        }

        /// <summary>
        /// Four-valued pane identifier, produced by qd.査 from an activePane or pane attribute
        /// string.
        /// </summary>
        internal enum qf
        {
            査,
            栌,
            栝,
            栮
        }

        private sealed partial class qi
        {
            /// <summary>
            /// Handles one sheet view attribute. Display toggles are parsed by 欉 and passed to the
            /// matching setter on cnb. Attributes this reader does not keep (window protection, tab
            /// selection, ruler, white space, the alternate zoom scales, zoom-to-fit, workbook view
            /// id) go through 樛. Unknown names fall to 檒.
            /// </summary>
            internal void 査()
            {
                string text = cna.槆();
                switch (text)
                {
                    case "windowProtection":
                        cna.樛();
                        break;
                    case "showFormulas":
                        cnb.栌(cna.欉());
                        break;
                    case "showGridLines":
                        cnb.栝(cna.欉());
                        break;
                    case "showRowColHeaders":
                        cnb.栮(cna.欉());
                        break;
                    case "showZeros":
                        cnb.桡(cna.欉());
                        break;
                    case "rightToLeft":
                        cnb.桐(cna.欉());
                        break;
                    case "tabSelected":
                        cna.樛();
                        break;
                    case "showRuler":
                        cna.樛();
                        break;
                    case "showOutlineSymbols":
                        cnb.栿(cna.欉());
                        break;
                    case "defaultGridColor":
                        cnb.査(cna.欉());
                        break;
                    case "showWhiteSpace":
                        cna.樛();
                        break;
                    // Only the pageBreakPreview value sets a flag; any other view string leaves
                    // cme unchanged.
                    case "view":
                        text = cna.殀();
                        if (text == "pageBreakPreview")
                        {
                            cnb.cme = cnb.cme | qe.梶;
                        }
                        break;
                    // The reference is split into a row and a column, which become the window's
                    // top-left visible cell through 棩 and 棘.
                    case "topLeftCell":
                    {
                        int row = 0;
                        int column = 0;
                        cna.査(ref row, ref column);
                        cnb.棩(row);
                        cnb.棘(column);
                        break;
                    }
                    case "colorId":
                        cnb.棺(cna.欼());
                        break;
                    // The parsed zoom goes straight into cmm with no range check at this point.
                    case "zoomScale":
                        cnb.cmm = cna.歯();
                        break;
                    case "zoomScaleNormal":
                        cna.樛();
                        break;
                    case "zoomScaleSheetLayoutView":
                        cna.樛();
                        break;
                    case "zoomScalePageLayoutView":
                        cna.樛();
                        break;
                    case "zoomToFit":
                        cna.樛();
                        break;
                    case "workbookViewId":
                        cna.樛();
                        break;
                    default:
                        cna.檒();
                        break;
                }
            }

            /// <summary>
            /// Dispatches a sheet view child element. Pane and selection are parsed in place, with
            /// selection receiving cnb.cmr as its target. pivotSelection and extLst are passed to
            /// 樬, and anything else goes to 櫖.
            /// </summary>
            internal void 栌()
            {
                switch (cna.槗())
                {
                    case "pane":
                        cnb.栌(cna);
                        break;
                    case "selection":
                        cnb.査(cna, cnb.cmr);
                        break;
                    case "pivotSelection":
                        cna.樬();
                        break;
                    case "extLst":
                        cna.樬();
                        break;
                    default:
                        cna.櫖();
                        break;
                }
            }
        }

        /// <summary>
        /// Attribute handler for a pane element. It writes the split sizes and the pane's top-left
        /// cell into 栌.cmh and leaves the active pane in 栝 for the caller to read.
        /// </summary>
        private sealed class qj
        {
            public StyleElementReader cnc;

            public qd 栌;

            public qf 栝;

            public qj()
            {
            }

            internal void 査()
            {
                string text = cnc.槆();
                switch (text)
                {
                    case "xSplit":
                        栌.cmh.栝 = (int)cnc.欫();
                        break;
                    case "ySplit":
                        栌.cmh.栮 = (int)cnc.欫();
                        break;
                    case "topLeftCell":
                    {
                        int row = 0;
                        int column = 0;
                        cnc.査(ref row, ref column);
                        栌.cmh.栌(row);
                        栌.cmh.査(column);
                        break;
                    }
                    case "activePane":
                        栝 = qd.査(cnc.殀(), cnc);
                        break;
                    // frozen sets both 栮 and 梃, while frozenSplit sets only 栮. Any other state
                    // value adds no flag.
                    case "state":
                        switch (cnc.槹().Value)
                        {
                            case "frozen":
                                栌.cme = 栌.cme | (qe.栮 | qe.梃);
                                break;
                            case "frozenSplit":
                                栌.cme = 栌.cme | qe.栮;
                                break;
                        }
                        break;
                    default:
                        cnc.檒();
                        break;
                }
            }
        }

        /// <summary>
        /// Attribute handler for a selection element. 栮 must be assigned before reading, because
        /// activeCell and sqref are resolved against that worksheet.
        /// </summary>
        private sealed class qk
        {
            public StyleElementReader cnd;

            public qf 栌;

            public om 栝;

            public sg_炌 栮;

            public int 栿;

            public om 桐;

            public qk()
            {
            }

            internal void 査()
            {
                switch (cnd.槆())
                {
                    case "pane":
                        栌 = qd.査(cnd.殀(), cnd);
                        break;
                    case "activeCell":
                        栝 = (om)((SpreadsheetGear.IWorksheet)栮).Cells[cnd.殀()];
                        break;
                    // Both attribute spellings land in the same field.
                    case "activeCellIndex":
                    case "activeCellId":
                        栿 = cnd.欼();
                        break;
                    case "sqref":
                        桐 = om.査(栮, cnd.桲(), cnd.殀());
                        break;
                    default:
                        cnd.檒();
                        break;
                }
            }
        }
    }

    private partial struct qn
    {
        private partial class 栌
        {
            /// <summary>
            /// Owning fill state, giving access to the worksheet, series type, trend flag and stop
            /// value.
            /// </summary>
            private qn cng;

            /// <summary>
            /// Pattern kind of this run. It is downgraded to qp.査, which fills by pasting the run's
            /// cells, when a later cell breaks a list or number pattern.
            /// </summary>
            private qp cnh;

            private List<int> cni;

            private List<double> 栮;

            /// <summary>
            /// Format of the run's first cell. It is compared with each new cell's format and
            /// passed along when formatting targets of a non-zero series type.
            /// </summary>
            private sg_狰 栿;

            private sg_牨 桐;

            private double 桡;

            private int 桲;

            private int 梃;

            private bool 梔;

            private bool 梥;

            private bool 梶;

            /// <summary>
            /// The sign of 棘 decides which way the stop value is checked while writing numeric
            /// values.
            /// </summary>
            private double 棇;

            private double 棘;

            private double 棩;

            /// <summary>
            /// Counts targets cleared because their source cell failed 樊, when 梶 is set.
            /// </summary>
            private int 棺;

            /// <summary>
            /// Prefix length reported by classification for text-with-number cells; later cells
            /// must report the same.
            /// </summary>
            private int 検;

            /// <summary>
            /// Digit count of the number part, used to pad generated numbers with leading zeros.
            /// </summary>
            private int 椭;

            /// <summary>
            /// Last number seen or generated in a text-with-number run.
            /// </summary>
            private long 椾;

            /// <summary>
            /// Numeric step for text-with-number runs. It starts at +1 or -1 by direction, and is
            /// reset from the first two cells.
            /// </summary>
            private int 楏;

            /// <summary>
            /// Current position in the matched list 榓.
            /// </summary>
            private int 楠;

            /// <summary>
            /// Stride through 榓 between consecutive cells, which may be negative.
            /// </summary>
            private int 楱;

            /// <summary>
            /// Casing mode copied onto generated list entries; see the casing method below.
            /// </summary>
            private qq 概;

            private List<string> 榓;

            /// <summary>
            /// True when the run walks rows along the fixed column 槆; false when it walks columns
            /// along the fixed row 槆.
            /// </summary>
            private bool 榤;

            /// <summary>
            /// True when cells are visited in increasing index order.
            /// </summary>
            private bool 榵;

            private int 槆;

            /// <summary>
            /// Index of the first cell added to the run.
            /// </summary>
            private int 槗;

            /// <summary>
            /// Number of cells in the run. Zero means no cell has been added yet.
            /// </summary>
            private int 槨;

            /// <summary>
            /// Shortcut to the worksheet being filled.
            /// </summary>
            [SpecialName]
            private sg_炌 栝()
            {
                return this.cng.cne;
            }

            /// <summary>
            /// Index computed as 槗 + 槨 - 1; e.g. start 5 with 3 cells gives 7.
            /// </summary>
            [SpecialName]
            private int cnj()
            {
                return 槗 + 槨 - 1;
            }

            /// <summary>
            /// Prepares a run for a new source line. A_1 is the fixed column or row, A_2 selects
            /// walking rows, and A_3 selects increasing order. It must be called before the first
            /// cell is added.
            /// </summary>
            internal void 査(qn A_0, int A_1, bool A_2, bool A_3)
            {
                cng = A_0;
                槆 = A_1;
                榤 = A_2;
                榵 = A_3;
            }

            /// <summary>
            /// Decides whether two cell formats are close enough for their cells to share a run, by
            /// comparing their 棘() category flags. Identical flags match, and 栌 pairs with 栝 in
            /// either order. Otherwise, cells carrying any bit of 384 must agree on having 梃 or 梔,
            /// and failing that any bit of 64 must be present on both or neither. Everything else
            /// is incompatible.
            /// </summary>
            private bool 査(sg_狰 A_0, sg_狰 A_1)
            {
                sg_狰.xj first = A_0.棘();
                sg_狰.xj second = A_1.棘();
                if (first == second)
                {
                    return true;
                }
                if ((first & sg_狰.xj.栌) != 0)
                {
                    if ((second & sg_狰.xj.栝) != 0)
                    {
                        return true;
                    }
                }
                else if ((second & sg_狰.xj.栌) != 0)
                {
                    if ((first & sg_狰.xj.栝) != 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if ((((ushort)first | (ushort)second) & 384) != 0)
                    {
                        return (first & (sg_狰.xj.梃 | sg_狰.xj.梔)) != 0 == ((second & (sg_狰.xj.梃 | sg_狰.xj.梔)) != 0);
                    }
                    if ((((ushort)first | (ushort)second) & 64) != 0)
                    {
                        return ((ushort)first & 0x40) == ((ushort)second & 0x40);
                    }
                }
                return false;
            }

            /// <summary>
            /// Adds the cell at index A_0 to this run and returns the run that now holds it. That
            /// is this run when the cell continues the pattern, or a fresh run started with the
            /// cell when it does not. The caller appends any returned run that differs from its
            /// current one, so runs stay in source order.
            /// </summary>
            internal qn.栌 査(int A_0, sg_煘 A_1, ref sg_煘.vg A_2, ref sg_煘.vm A_3, sg_狰 A_4)
            {
                bool forced = cng.梃;
                // First cell: record the start, the format and the default ±1 step, then classify
                // the cell into 椋 along with its prefix length, digit count, number, list and list
                // index.
                if (槨 == 0)
                {
                    槗 = A_0;
                    槨 = 1;
                    栿 = A_4;
                    楏 = (榵 ? 1 : (-1));
                    cnh = 査(A_1, ref A_2, ref A_3, ref 椋, out 検, out 椭, out 椾, out 榓, out 楠);
                    if (cnh == qp.栌)
                    {
                        査(A_3.桐());
                    }
                    else if (forced)
                    {
                        cnh = qp.栌;
                    }
                    else if (cnh == qp.桐)
                    {
                        楱 = 楏;
                        査(ref 椋);
                    }
                    return this;
                }
                // A later cell joins only when its format is compatible, or in trend mode. It is
                // classified into the scratch buffer so that 椋 keeps the first cell's text.
                if (査(A_4, 栿) | forced)
                {
                    꼖 workspace = 栝().coh;
                    int prefixLength;
                    int digitCount;
                    long number;
                    List<string> list;
                    int listIndex;
                    qp kind = 査(A_1, ref A_2, ref A_3, ref 栝().coh.ean, out prefixLength, out digitCount, out number, out list, out listIndex);
                    if (kind == cnh)
                    {
                        switch (kind)
                        {
                        case qp.査:
                        case qp.桡:
                            槨++;
                            return this;
                        case qp.栌:
                            槨++;
                            査(A_3.桐());
                            return this;
                        // List run: the second cell fixes the stride, wrapping around the list.
                        // E.g. in a 7-entry list, going from index 5 to 1 gives 7 - (5 - 1) = 3. A
                        // cell off the stride stays in the run, but turns it into a paste run.
                        case qp.桐:
                            if ((object)榓 == list)
                            {
                                槨++;
                                if (槨 == 2)
                                {
                                    // Repeating the same list entry also turns the run into a
                                    // paste run.
                                    if (this.楠 == listIndex)
                                    {
                                        cnh = qp.査;
                                        return this;
                                    }
                                    if (this.楠 < listIndex)
                                    {
                                        楱 = listIndex - this.楠;
                                    }
                                    else
                                    {
                                        楱 = list.Count - (this.楠 - listIndex);
                                    }
                                }
                                if ((this.楠 + 楱) % list.Count == listIndex)
                                {
                                    this.楠 = listIndex;
                                    // In backward runs the casing is re-read from every accepted
                                    // entry, so the last one decides it.
                                    if (!榵)
                                    {
                                        査(ref 栝().coh.ean);
                                    }
                                    return this;
                                }
                                cnh = qp.査;
                                return this;
                            }
                            break;
                        // Text-with-number run. The cell must pass 桡 against 椋 and have the same
                        // prefix length. The second cell sets the step, so numbers 3 then 7 give 楏
                        // = 4, and each later number must equal the previous one plus that step.
                        default:
                            if (workspace.ean.桡(ref 椋) && prefixLength == 検)
                            {
                                槨++;
                                if (槨 == 2)
                                {
                                    楏 = (int)(number - 椾);
                                }
                                if (number == 椾 + 楏)
                                {
                                    椾 = number;
                                    return this;
                                }
                                cnh = qp.査;
                                return this;
                            }
                            break;
                        }
                    }
                    else
                    {
                        // Mixed kinds that still extend the run: a 栿 cell after a paste run when
                        // 椋's length plus the digit count is non-zero, a numeric run whose new
                        // cell reports 栝(), or any numeric run in trend mode.
                        if (kind == qp.栿 && cnh == qp.査 && 椋.桲() + 椭 != 0)
                        {
                            槨++;
                            return this;
                        }
                        if (cnh == qp.栌 && A_3.栝())
                        {
                            槨++;
                            return this;
                        }
                        if (cnh == qp.栌 & forced)
                        {
                            槨++;
                            return this;
                        }
                    }
                }
                // Pattern broken: finalize this run as not the only one, then start a new run with
                // the same line settings and add the cell to it.
                査(false);
                qn.栌 result = new qn.栌();
                result.査(cng, 槆, 榤, 榵);
                result.査(A_0, A_1, ref A_2, ref A_3, A_4);
                return result;
            }

            /// <summary>
            /// Picks the casing mode for generated list entries by testing every character with
            /// casing.梶. All passing gives 栝, some passing including the first gives 査, and
            /// otherwise 栌. An empty buffer counts as all passing.
            /// </summary>
            private void 査(ref EscapedNameBuffer A_0)
            {
                bool firstMatches = false;
                int count = 0;
                int length = A_0.桲();
                霌 casing = 栝().coh.殢();
                for (int i = 0; i < length; i++)
                {
                    if (casing.梶(A_0.栿(i)))
                    {
                        count++;
                        if (i == 0)
                        {
                            firstMatches = true;
                        }
                    }
                }
                if (count == length)
                {
                    概 = qq.栝;
                }
                else if (firstMatches)
                {
                    概 = qq.査;
                }
                else
                {
                    概 = qq.栌;
                }
            }

            /// <summary>
            /// Writes this run's pattern into targets from A_0 toward A_1 and leaves A_0 on the
            /// next unfilled index. A_2 is the number of runs in the line. Returns false to stop
            /// the whole line, either for a 桡 run or when a value passes the stop value.
            /// </summary>
            internal bool 査(ref int A_0, int A_1, int A_2)
            {
                if (cnh == qp.桡)
                {
                    return false;
                }
                int step = 0;
                if (榵)
                {
                    step = 1;
                    // With several runs, or a run that is not a paste run, a run fills at most as
                    // many cells as it holds, so the caller's rotation interleaves runs. E.g. a
                    // 2-cell run facing targets 10..20 fills only 10..11. A lone paste run keeps
                    // the full span and covers it in one paste.
                    if (A_1 - A_0 + 1 > 槨 && (A_2 > 1 || cnh != qp.査))
                    {
                        A_1 = A_0 + 槨 - 1;
                    }
                }
                else
                {
                    step = -1;
                    if (A_0 - A_1 + 1 > 槨 && (A_2 > 1 || cnh != qp.査))
                    {
                        A_1 = A_0 - 槨 + 1;
                    }
                }
                // Paste run: copy the run's cells over the target span in one operation.
                if (cnh == qp.査)
                {
                    GridRect source;
                    GridRect target;
                    if (榤)
                    {
                        source = new GridRect(槗, 槆, cnj(), 槆);
                        if (榵)
                        {
                            target = new GridRect(A_0, 槆, A_1, 槆);
                        }
                        else
                        {
                            target = new GridRect(A_1, 槆, A_0, 槆);
                            // For a backward fill whose target measures smaller by 棘() than the
                            // source, the source's start is moved toward its end so the two
                            // extents line up.
                            if (target.棘() < source.棘())
                            {
                                source.栝(source.棇() - target.棘() + 1);
                            }
                        }
                    }
                    else
                    {
                        source = new GridRect(槆, 槗, 槆, cnj());
                        if (榵)
                        {
                            target = new GridRect(槆, A_0, 槆, A_1);
                        }
                        else
                        {
                            target = new GridRect(槆, A_1, 槆, A_0);
                            if (target.桐() < source.桐())
                            {
                                source.査(source.栿() - target.桐() + 1);
                            }
                        }
                    }
                    躐 pasteState = 躐.査;
                    栝().査(栝(), source.梶(), source.栮(), source.棇(), source.栿(), target.梶(), target.栮(), target.棇(), target.栿(), true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref pasteState, false, false, false, false, false);
                    // The paste covered the whole span, so the next run begins just past A_1.
                    A_0 = A_1 + step;
                    return true;
                }
                // The source cursor starts at the run end matching the direction of travel, and
                // cycles through the run so each target takes formatting from its matching source
                // cell.
                int sourceRow = (榵 ? 槗 : cnj());
                int sourceColumn = 槆;
                if (!榤)
                {
                    sourceColumn = sourceRow;
                    sourceRow = 槆;
                }
                int firstRow = sourceRow;
                int firstColumn = sourceColumn;
                while (榵 ? (A_0 <= A_1) : (A_0 >= A_1))
                {
                    int row = A_0;
                    int column = 槆;
                    if (!榤)
                    {
                        row = 槆;
                        column = A_0;
                    }
                    꼖 workspace = 栝().coh;
                    switch (cnh)
                    {
                    case qp.栌:
                    case qp.栝:
                    case qp.栮:
                    {
                        // When 梥 is set, a source cell failing 樊 leaves its target cleared instead
                        // of filled.
                        if (梥 && !栝().樊(sourceRow, sourceColumn))
                        {
                            if (梶)
                            {
                                棺++;
                            }
                            栝().査(row, column, row, column, false);
                            break;
                        }
                        double value = 査();
                        // Values rejected by NumberUtil.栮 are written as a #NUM! error instead.
                        if (!NumberUtil.栮(ref value))
                        {
                            ((sg_煩)栝()).栌(row, column, SpreadsheetGear.ValueError.Num);
                            break;
                        }
                        // Stop check: non-negative steps stop once a value exceeds cng.桲, and
                        // negative steps once it drops below. For AutoFill 桲 stays NaN, so both
                        // comparisons are false and filling never stops here.
                        if (棘 >= 0.0 ? value > cng.桲 : value < cng.桲)
                        {
                            return false;
                        }
                        ((sg_煩)栝()).査(row, column, value, true);
                        break;
                    }
                    case qp.桐:
                    {
                        // Advance through the list by the stride. C# % keeps the sign, so index 0
                        // with stride -1 in a 7-entry list gives -1, which the loop lifts to 6.
                        楠 = (楠 + 楱) % 榓.Count;
                        while (楠 < 0)
                        {
                            楠 += 榓.Count;
                        }
                        string entry = 榓[楠];
                        workspace.ean.桐(entry);
                        char firstChar = workspace.ean.栿(0);
                        霌 casing = workspace.殢();
                        bool matches = casing.梶(firstChar);
                        // Apply the casing captured from the source entries before the entry is
                        // written.
                        switch (概)
                        {
                        case qq.栌:
                            if (matches)
                            {
                                workspace.ean.査(0, casing.棺(firstChar));
                            }
                            break;
                        case qq.査:
                            if (!matches)
                            {
                                workspace.ean.査(0, casing.棩(firstChar));
                            }
                            break;
                        case qq.栝:
                            workspace.ean.栝(casing);
                            break;
                        }
                        栝().査(row, column, ref workspace.ean);
                        break;
                    }
                    default:
                    {
                        // Rebuild the text from the first 検 characters of 椋, then the next number,
                        // then zero padding, then 椋 from 検 onward.
                        workspace.ean.栌(ref 椋, 0, 検);
                        if (楏 > 0)
                        {
                            // A positive step that would overflow long is not applied, so the
                            // number repeats instead of wrapping.
                            if (椾 <= long.MaxValue - 楏)
                            {
                                椾 += 楏;
                            }
                        }
                        else
                        {
                            // Numbers may not go negative. The step turns positive and the value
                            // is reflected, e.g. 1 with step -2 gives -1, then step 2 and value 3.
                            椾 += 楏;
                            if (椾 < 0)
                            {
                                楏 = Math.Abs(楏);
                                椾 += 楏 * 2;
                            }
                        }
                        workspace.ean.査(椾);
                        // E.g. 椭 = 3 with a one-digit number gives padding 2, inserted right after
                        // the prefix.
                        int padding = 椭 - (workspace.ean.桲() - 検);
                        if (padding > 0)
                        {
                            workspace.ean.査(検, '0', padding);
                        }
                        workspace.ean.査(ref 椋, 検, 椋.桲() - 検);
                        栝().査(row, column, ref workspace.ean);
                        // The matching source cell's 棺() state is carried onto the target through
                        // 栿.
                        if (栝().楠(sourceRow, sourceColumn).棺())
                        {
                            栝().栿(row, column, true);
                        }
                        break;
                    }
                    }
                    // Series type 0 copies each target's formatting from its cycling source cell.
                    // Other types use the run's first cell together with the run format 栿.
                    if (cng.栿 == 0)
                    {
                        栝().査(row, column, 栝().楠(sourceRow, sourceColumn));
                    }
                    else
                    {
                        栝().査(row, column, 栝().楠(firstRow, firstColumn), 栿);
                    }
                    // Step the source cursor and wrap it between 槗 and cnj().
                    if (榤)
                    {
                        if (榵)
                        {
                            if (++sourceRow > cnj())
                            {
                                sourceRow = 槗;
                            }
                        }
                        else if (--sourceRow < 槗)
                        {
                            sourceRow = cnj();
                        }
                    }
                    else if (榵)
                    {
                        if (++sourceColumn > cnj())
                        {
                            sourceColumn = 槗;
                        }
                    }
                    else if (--sourceColumn < 槗)
                    {
                        sourceColumn = cnj();
                    }
                    A_0 += step;
                }
                return true;
            }
        }

        /// <summary>
        /// Worksheet being filled.
        /// </summary>
        private sg_炌 cne;

        /// <summary>
        /// Source range, narrowed to one column or row per pass by the single-range setup.
        /// </summary>
        private GridRect cnf;

        /// <summary>
        /// Target range; same narrowing as cnf.
        /// </summary>
        private GridRect 栝;

        /// <summary>
        /// Fill direction, which picks one of the four loops in 査().
        /// </summary>
        private qo 栮;

        private DataSeriesType 栿;

        private DataSeriesDate 桐;

        /// <summary>
        /// Step: +1 or -1 by direction, or the caller's explicit step for non-trend series.
        /// </summary>
        private double 桡;

        /// <summary>
        /// Stop value; NaN means no stop.
        /// </summary>
        private double 桲;

        /// <summary>
        /// Trend mode. When set, filling starts at the source cells so they are rewritten too.
        /// </summary>
        private bool 梃;

        /// <summary>
        /// Runs of the line currently being filled, rebuilt for each column or row.
        /// </summary>
        private List<qn.栌> 梔;

        /// <summary>
        /// True for the two increasing directions: qo.査 walks down a column, and qo.栌 walks right
        /// along a row.
        /// </summary>
        private static bool 査(qo A_0)
        {
            return A_0 <= qo.栌;
        }

        /// <summary>
        /// Sets up a fill with separate source and target ranges and runs it at once. The step is
        /// ±1 by direction, there is no stop value, and trend mode is honored only for a non-zero
        /// series type.
        /// </summary>
        internal void 査(sg_炌 A_0, GridRect A_1, GridRect A_2, qo A_3, DataSeriesType A_4, DataSeriesDate A_5, bool A_6)
        {
            cne = A_0;
            cnf = A_1;
            栝 = A_2;
            栮 = A_3;
            栿 = A_4;
            桐 = A_5;
            桡 = ((!査(A_3)) ? (-1.0) : 1.0);
            桲 = double.NaN;
            梃 = ((A_4 != 0) ? A_6 : false);
            this.査();
        }

        /// <summary>
        /// Sets up a fill of one range A_1 that holds both the seed cells and the space to fill,
        /// then runs a separate pass per column or row. The explicit step A_5 and stop A_6 apply
        /// only to linear or growth series without trend and to other non-AutoFill types. AutoFill
        /// and trend mode locate each line's populated part, while the other types seed from one
        /// end cell.
        /// </summary>
        internal void 査(sg_炌 A_0, GridRect A_1, qo A_2, DataSeriesType A_3, DataSeriesDate A_4, double A_5, double A_6, bool A_7)
        {
            cne = A_0;
            cnf = A_1;
            栝 = A_1;
            栮 = A_2;
            栿 = A_3;
            桐 = A_4;
            梃 = false;
            double direction = ((!査(A_2)) ? (-1.0) : 1.0);
            桡 = direction;
            桲 = double.NaN;
            if (A_3 != DataSeriesType.AutoFill)
            {
                if (A_3 == DataSeriesType.DataSeriesLinear || A_3 == DataSeriesType.Growth)
                {
                    梃 = A_7;
                }
                if (!梃)
                {
                    桡 = A_5;
                    桲 = A_6;
                }
            }
            // extend: derive each line's source from its contents instead of one seed cell.
            bool extend = A_3 == DataSeriesType.AutoFill || A_7;
            switch (A_2)
            {
            // Downward: the source runs from the top to the column's extent 梃() - 1, capped at the
            // bottom, and the target starts just below. A column already full to the bottom is
            // skipped unless trend mode, which refits the source cells themselves.
            case qo.査:
            {
                for (int column = A_1.栮(); column <= A_1.栿(); column++)
                {
                    sg_煘 columnData = A_0.概(column);
                    int lastRow = A_1.梶();
                    if (extend)
                    {
                        lastRow = Math.Min(A_1.棇(), columnData.梃() - 1);
                        if (lastRow < A_1.梶())
                        {
                            continue;
                        }
                        if (lastRow >= A_1.棇() && !A_7)
                        {
                            continue;
                        }
                    }
                    else if (A_1.梶() >= columnData.梃() || !columnData.梃(A_1.梶()))
                    {
                        continue;
                    }
                    // cnf and 栝 are overwritten for this column, then 査() fills it before the next
                    // column reuses them.
                    cnf.栮(lastRow);
                    栝.栝(lastRow + 1);
                    cnf.査(column);
                    cnf.栌(column);
                    栝.査(column);
                    栝.栌(column);
                    this.査();
                }
                break;
            }
            // Rightward: start at the right edge capped to the sheet's column array, then walk
            // left to the last cell passing 樊.
            case qo.栌:
            {
                for (int row = A_1.梶(); row <= A_1.棇(); row++)
                {
                    int lastColumn = A_1.栮();
                    if (extend)
                    {
                        lastColumn = Math.Min(A_1.栿(), A_0.com.Length - 1);
                        while (lastColumn > A_1.栮() && !A_0.樊(row, lastColumn))
                        {
                            lastColumn--;
                        }
                        if (lastColumn < A_1.栮() || (lastColumn >= A_1.栿() && !A_7))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        lastColumn = A_1.栮();
                    }
                    cnf.栌(lastColumn);
                    栝.査(lastColumn + 1);
                    cnf.栝(row);
                    cnf.栮(row);
                    栝.栝(row);
                    栝.栮(row);
                    this.査();
                }
                break;
            }
            // Upward: walk down from the top to the first populated row. The source is that row
            // through the bottom, and the target ends just above it.
            case qo.栝:
            {
                for (int column = A_1.栮(); column <= A_1.栿(); column++)
                {
                    sg_煘 columnData = A_0.概(column);
                    int firstRow = A_1.棇();
                    if (extend)
                    {
                        int top = A_1.梶();
                        if (top >= columnData.梃())
                        {
                            continue;
                        }
                        firstRow = top;
                        while (firstRow < A_1.棇() && !columnData.梃(firstRow))
                        {
                            firstRow++;
                        }
                        if (firstRow <= A_1.梶() && !A_7)
                        {
                            continue;
                        }
                    }
                    else if (A_1.梶() >= columnData.梃() || !columnData.梃(A_1.棇()))
                    {
                        continue;
                    }
                    cnf.栝(firstRow);
                    栝.栮(firstRow - 1);
                    cnf.査(column);
                    cnf.栌(column);
                    栝.査(column);
                    栝.栌(column);
                    this.査();
                }
                break;
            }
            // Leftward: walk right to the first cell passing 樊. Rows where that lands at or past
            // the right edge are skipped, in trend mode too.
            case qo.栮:
            {
                for (int row = A_1.梶(); row <= A_1.棇(); row++)
                {
                    int firstColumn = A_1.栿();
                    if (extend)
                    {
                        firstColumn = A_1.栮();
                        if (firstColumn >= A_0.com.Length)
                        {
                            continue;
                        }
                        while (firstColumn < A_1.栿() && !A_0.樊(row, firstColumn))
                        {
                            firstColumn++;
                        }
                        if (firstColumn >= A_1.栿())
                        {
                            continue;
                        }
                    }
                    else
                    {
                        firstColumn = A_1.栿();
                    }
                    cnf.査(firstColumn);
                    栝.栌(firstColumn - 1);
                    cnf.栝(row);
                    cnf.栮(row);
                    栝.栝(row);
                    栝.栮(row);
                    this.査();
                }
                break;
            }
            }
        }

        /// <summary>
        /// Fills every column or row of cnf in 栮's direction. Each line's source cells are grouped
        /// into runs, and target indices are then handed to the runs in turn until the target is
        /// covered or a run returns false. cellInfo and cellValue are scratch structs reused for
        /// every cell read.
        /// </summary>
        internal void 査()
        {
            sg_煘.vm cellValue = default(sg_煘.vm);
            sg_煘.vg cellInfo = default(sg_煘.vg);
            梔 = new List<qn.栌>();
            switch (栮)
            {
            case qo.査:
            {
                // Each source cell is fed with its format, so a format change can split a run.
                for (int column = cnf.栮(); column <= cnf.栿(); column++)
                {
                    梔.Clear();
                    qn.栌 item = new qn.栌();
                    梔.Add(item);
                    item.査(this, column, true, true);
                    sg_煘 columnData = cne.概(column);
                    for (int row = cnf.梶(); row <= cnf.棇(); row++)
                    {
                        columnData.査(row, ref cellInfo, ref cellValue);
                        qn.栌 val = item.査(row, columnData, ref cellInfo, ref cellValue, cne.楠(row, column).桐());
                        if ((object)val != item)
                        {
                            梔.Add(item = val);
                        }
                    }
                    // Finalize the last run, telling it whether it is the only run in the line.
                    item.査(梔.Count == 1);
                    int next = 0;
                    // Trend mode starts at the source's first row so the source cells are
                    // rewritten; otherwise filling starts at the target's top.
                    int target = 梃 ? cnf.梶() : 栝.梶();
                    // Round-robin: runs take turns, each covering up to its own length. E.g. runs
                    // of 1 and 2 cells repeat as 3-cell blocks down the target.
                    while (target <= 栝.棇())
                    {
                        qn.栌 current = 梔[next];
                        if (++next == 梔.Count)
                        {
                            next = 0;
                        }
                        if (!current.査(ref target, 栝.棇(), 梔.Count))
                        {
                            break;
                        }
                    }
                }
                break;
            }
            case qo.栌:
            {
                for (int row = cnf.梶(); row <= cnf.棇(); row++)
                {
                    梔.Clear();
                    qn.栌 item = new qn.栌();
                    梔.Add(item);
                    item.査(this, row, false, true);
                    for (int column = cnf.栮(); column <= cnf.栿(); column++)
                    {
                        sg_煘 columnData = cne.概(column);
                        columnData.査(row, ref cellInfo, ref cellValue);
                        qn.栌 val = item.査(column, columnData, ref cellInfo, ref cellValue, cne.楠(row, column).桐());
                        if ((object)val != item)
                        {
                            梔.Add(item = val);
                        }
                    }
                    item.査(梔.Count == 1);
                    int next = 0;
                    int target = 梃 ? cnf.栮() : 栝.栮();
                    while (target <= 栝.栿())
                    {
                        qn.栌 current = 梔[next];
                        if (++next == 梔.Count)
                        {
                            next = 0;
                        }
                        if (!current.査(ref target, 栝.栿(), 梔.Count))
                        {
                            break;
                        }
                    }
                }
                break;
            }
            // Upward: source cells are read from the bottom row up, and targets are filled from
            // 栝's bottom row upward.
            case qo.栝:
            {
                for (int column = cnf.栮(); column <= cnf.栿(); column++)
                {
                    梔.Clear();
                    qn.栌 item = new qn.栌();
                    梔.Add(item);
                    item.査(this, column, true, false);
                    sg_煘 columnData = cne.概(column);
                    for (int row = cnf.棇(); row >= cnf.梶(); row--)
                    {
                        columnData.査(row, ref cellInfo, ref cellValue);
                        qn.栌 val = item.査(row, columnData, ref cellInfo, ref cellValue, cne.楠(row, column).桐());
                        if ((object)val != item)
                        {
                            梔.Add(item = val);
                        }
                    }
                    item.査(梔.Count == 1);
                    int next = 0;
                    int target = 梃 ? cnf.棇() : 栝.棇();
                    while (target >= 栝.梶())
                    {
                        qn.栌 current = 梔[next];
                        if (++next == 梔.Count)
                        {
                            next = 0;
                        }
                        if (!current.査(ref target, 栝.梶(), 梔.Count))
                        {
                            break;
                        }
                    }
                }
                break;
            }
            // Leftward: source cells are read from the right column leftward, and targets are
            // filled from 栝's right edge leftward.
            case qo.栮:
            {
                for (int row = cnf.梶(); row <= cnf.棇(); row++)
                {
                    梔.Clear();
                    qn.栌 item = new qn.栌();
                    梔.Add(item);
                    item.査(this, row, false, false);
                    for (int column = cnf.栿(); column >= cnf.栮(); column--)
                    {
                        sg_煘 columnData = cne.概(column);
                        columnData.査(row, ref cellInfo, ref cellValue);
                        qn.栌 val = item.査(column, columnData, ref cellInfo, ref cellValue, cne.楠(row, column).桐());
                        if ((object)val != item)
                        {
                            梔.Add(item = val);
                        }
                    }
                    item.査(梔.Count == 1);
                    int next = 0;
                    int target = 梃 ? cnf.栿() : 栝.栿();
                    while (target >= 栝.栮())
                    {
                        qn.栌 current = 梔[next];
                        if (++next == 梔.Count)
                        {
                            next = 0;
                        }
                        if (!current.査(ref target, 栝.栮(), 梔.Count))
                        {
                            break;
                        }
                    }
                }
                break;
            }
            }
        }
    }
}
