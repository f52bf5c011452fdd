internal partial class Worksheet : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<Worksheet>
{
    /// <summary>
    /// Compares the value each of bvk and bvl holds at row index 1048575 with the value their 桐()
    /// returns, which SaveSheetFormatProperties writes as the sheet defaults. When they differ,
    /// that row value is passed to 査 with a null worksheet and 0. SaveWorksheet calls this before
    /// writing anything.
    /// </summary>
    internal void NormalizeRowDefaults()
    {
        // 65279 clears only bit 256, so the bvk comparison ignores that bit. Example: a row value
        // of 288 (256 + 32) and a default of 32 compare equal and nothing is changed.
        int mask = 65279;
        if ((bvk.桡(1048575) & mask) != (bvk.桐() & mask))
        {
            bvk.査((Worksheet)null, 0, bvk.桡(1048575));
        }
        // bvl is compared with no mask; LoadSheetData stores row heights in bvl in twentieths of a
        // point.
        if (bvl.桡(1048575) != bvl.桐())
        {
            bvl.査((Worksheet)null, 0, bvl.桡(1048575));
        }
    }

    /// <summary>
    /// Reads a 16-bit value and keeps its low seven bits as a color index. Only indexes 8 through
    /// 63 replace bwj; any other index leaves the current tab color unchanged.
    /// </summary>
    internal void ReadTabColor(sg_烲 reader)
    {
        // Masking with 127 keeps the result between 0 and 127 before the range test.
        int colorIndex = reader.棩(16) & 127;
        if (colorIndex >= 8 && colorIndex <= 63)
        {
            bwj = sg_牗.栝(colorIndex);
        }
    }

    /// <summary>
    /// Sets the sheet type to Chart before any child element is read, so handlers that test bvu
    /// already see a chart sheet.
    /// </summary>
    internal void LoadChartSheet(sg_殳 reader)
    {
        qt state = new qt();
        state.cnl = reader;
        state.栌 = this;
        bvu = SpreadsheetGear.SheetType.Chart;
        // The reader is given the root element name "chartsheet", the sg_殑.橰 namespace and the
        // state.査 delegate.
        state.cnl.査("chartsheet", sg_殑.橰, new sg_渆(state.査));
    }

    /// <summary>
    /// Writes the chartsheet root and its children in a fixed sequence, because the OOXML schema
    /// defines these children as an ordered sequence. The root element is opened with the sg_殑.avm
    /// namespace.
    /// </summary>
    internal void SaveChartSheet(sg_毄 writer)
    {
        System.Xml.XmlWriter xml = writer.桐();
        xml.WriteStartElement("chartsheet", sg_殑.avm);
        // Declares the "r" prefix on the root, which SaveDrawing later uses for its r:id
        // attribute.
        xml.WriteAttributeString("xmlns", "r", null, sg_殑.槗);
        SaveChartSheetProperties(writer);
        SaveChartSheetViews(writer);
        SaveChartSheetProtection(writer);
        SavePageMargins(writer);
        // The object from 棩() is written twice, first with a true flag and then by a separate
        // overload. SaveWorksheet makes the same two calls with false in place of true.
        棩().査(writer, (string)null, true);
        棩().査(writer, (string)null);
        SaveDrawing(writer);
        xml.WriteEndElement();
    }

    /// <summary>
    /// Sets up load state, then reads the "worksheet" root and dispatches its children through
    /// state.査. bvq is true only while the reader runs. keepSharedFormulas is stored in bvh, and
    /// positionCallback is stored in state for the handlers.
    /// </summary>
    internal void LoadWorksheet(sg_殳 reader, bool keepSharedFormulas, sg_灻.jj positionCallback)
    {
        qu state = new qu();
        state.cnm = reader;
        state.栌 = this;
        state.栝 = positionCallback;
        // These calls run before the reader moves, so the sheet is prepared before the first child
        // element is handled.
        base.桐(true);
        bvh = keepSharedFormulas;
        bvq = true;
        棘();
        state.cnm.栝();
        // Reading is synchronous: bvq is reset only after the whole worksheet element has been
        // consumed.
        state.cnm.査("worksheet", sg_殑.橰, new sg_渆(state.査));
        bvq = false;
    }

    /// <summary>
    /// Hands the extension-list children to the state.査 delegate, with state holding both the
    /// reader and this sheet.
    /// </summary>
    private void LoadExtensionList(sg_殳 reader)
    {
        qv state = new qv();
        state.cnn = reader;
        state.cno = this;
        state.cnn.栝(new sg_渆(state.査));
    }

    /// <summary>
    /// Writes nothing unless writer.栌() returns true.
    /// </summary>
    private void SaveExtensionList(sg_毄 writer)
    {
        if (writer.栌())
        {
            // Three elements are opened here (extLst, ext and x14:conditionalFormattings), and the
            // three 桲() calls below close them in reverse order.
            writer.栌("extLst");
            writer.栌("ext");
            // The x14 prefix is declared on ext so that the x14:conditionalFormattings child can
            // use it.
            writer.桐().WriteAttributeString("xmlns", "x14", null, sg_殑.榓);
            writer.栌("uri", "{78C0D931-6437-407d-A8EE-F0AAD7539E65}");
            writer.栿("x14", "conditionalFormattings");
            // The object from writer.栝() writes the content inside x14:conditionalFormattings.
            writer.栝().査(writer);
            writer.桲();
            writer.桲();
            writer.桲();
        }
    }

    /// <summary>
    /// Writes a full worksheet part. Element order follows the schema sequence for worksheet, and
    /// the extension list comes last. Row defaults are normalized first so that the dimension,
    /// format properties and row data all see the same defaults.
    /// </summary>
    internal void SaveWorksheet(sg_毄 writer)
    {
        // Must run before SaveSheetFormatProperties reads bvk.桐() and bvl.桐().
        NormalizeRowDefaults();
        System.Xml.XmlWriter xml = writer.桐();
        xml.WriteStartElement("worksheet", sg_殑.橰);
        xml.WriteAttributeString("xmlns", "r", null, sg_殑.槗);
        SaveSheetProperties(writer);
        SaveDimension(writer);
        SaveSheetViews(writer);
        SaveSheetFormatProperties(writer);
        // A null BIFF writer puts SaveColumns in XML mode, where it emits a cols element.
        SaveColumns(writer, null);
        // 椭 writes the content between the columns and the protection element.
        椭(writer);
        SaveSheetProtection(writer);
        SaveAutoFilter(writer);
        SaveMergeCells(writer);
        but.査(writer);
        buu.査(writer);
        bwg.査(writer);
        棩().査(writer);
        SavePageMargins(writer);
        棩().査(writer, (string)null, false);
        棩().査(writer, (string)null);
        // buy and bwe are passed opposite flags; the page setup object from 棩() is written between
        // the margins and these calls.
        buy.査(writer, true);
        bwe.査(writer, false);
        SaveDrawing(writer);
        SaveExtensionList(writer);
        xml.WriteEndElement();
    }

    /// <summary>
    /// Registers state.査 and then state.栌 through two different reader calls, both using the same
    /// state that holds the reader and this sheet.
    /// </summary>
    private void LoadChartSheetProperties(sg_殳 reader)
    {
        qx state = new qx();
        state.cnq = reader;
        state.cnr = this;
        state.cnq.査(new sg_渆(state.査));
        state.cnq.栝(new sg_渆(state.栌));
    }

    /// <summary>
    /// Always opens sheetPr, even when there is no tab color, so a chart sheet gets at least an
    /// empty sheetPr element.
    /// </summary>
    private void SaveChartSheetProperties(sg_毄 writer)
    {
        // A tab color is written only when both bwj.梔() and bwj.桡() are false.
        bool hasTabColor = !(bwj.梔() | bwj.桡());
        writer.栌("sheetPr");
        if (hasTabColor)
        {
            writer.査("tabColor", bwj, false);
        }
        writer.桲();
    }

    /// <summary>
    /// Chart sheets reuse the worksheet view reader unchanged.
    /// </summary>
    private void LoadChartSheetViews(sg_殳 reader)
    {
        LoadSheetViews(reader);
    }

    /// <summary>
    /// Chart sheets reuse the worksheet view writer unchanged.
    /// </summary>
    private void SaveChartSheetViews(sg_毄 writer)
    {
        SaveSheetViews(writer);
    }

    /// <summary>
    /// Shares the worksheet protection loader, so chart-sheet protection also ends up in bug.
    /// </summary>
    private void LoadChartSheetProtection(sg_殳 reader)
    {
        LoadSheetProtection(reader);
    }

    /// <summary>
    /// SaveSheetProtection checks bvu itself, so chart sheets get "content" in place of "sheet" and
    /// no scenarios attribute.
    /// </summary>
    private void SaveChartSheetProtection(sg_毄 writer)
    {
        SaveSheetProtection(writer);
    }

    /// <summary>
    /// Registers state.査 and then state.栌 through two different reader calls, as
    /// LoadChartSheetProperties does, with state holding the reader and this sheet.
    /// </summary>
    private void LoadSheetProperties(sg_殳 reader)
    {
        qy state = new qy();
        state.cns = reader;
        state.cnt = this;
        state.cns.査(new sg_渆(state.査));
        state.cns.栝(new sg_渆(state.栌));
    }

    /// <summary>
    /// Writes sheetPr only when at least one of its attributes or children would differ from what
    /// is omitted. The child order is tabColor, then outlinePr, then pageSetUpPr.
    /// </summary>
    private void SaveSheetProperties(sg_毄 writer)
    {
        bool hasTabColor = !(bwj.梔() | bwj.桡());
        // Outline properties are needed when applyStyles is set or when any of summaryBelow,
        // summaryRight or showOutlineSymbols is false. If all three are true and applyStyles is
        // false, nothing is written.
        bool hasOutline = bvf.cfo || !(bvf.cfp & bvf.cfq & bwf.椾());
        // Page setup properties are needed when automatic page breaks are off or fit-to-page is
        // on.
        bool hasPageSetup = !buv || 棩().cgo;
        // The non-short-circuit | operators evaluate every term, but the && keeps writer.栿().棺()
        // from being called when bwh.桐() is true.
        if (bvs | bvt | hasTabColor | hasOutline | hasPageSetup | (!bwh.桐() && writer.栿().棺()))
        {
            writer.栌("sheetPr");
            if (bvs)
            {
                writer.査("transitionEvaluation", true);
            }
            if (bvt)
            {
                writer.査("transitionEntry", true);
            }
            // codeName needs both conditions: bwh.桐() must be false and writer.栿().棺() must be
            // true.
            if (!bwh.桐() && writer.栿().棺())
            {
                writer.査("codeName", ref bwh);
            }
            if (hasTabColor)
            {
                writer.査("tabColor", bwj, false);
            }
            if (hasOutline)
            {
                SaveOutlineProperties(writer);
            }
            if (hasPageSetup)
            {
                SavePageSetupProperties(writer);
            }
            writer.桲();
        }
    }

    /// <summary>
    /// Reads pageSetUpPr attributes through state.査, then calls 櫧() on the reader once the
    /// attributes are done.
    /// </summary>
    private void LoadPageSetupProperties(sg_殳 reader)
    {
        qz state = new qz();
        state.cnu = reader;
        state.栌 = this;
        state.cnu.査(new sg_渆(state.査));
        state.cnu.櫧();
    }

    /// <summary>
    /// autoPageBreaks comes from buv and fitToPage from the page setup object. SaveSheetProperties
    /// calls this only when one of them is non-default.
    /// </summary>
    private void SavePageSetupProperties(sg_毄 writer)
    {
        writer.栌("pageSetUpPr");
        writer.栌("autoPageBreaks", buv);
        writer.栝("fitToPage", 棩().cgo);
        writer.桲();
    }

    /// <summary>
    /// Reads outlinePr attributes through state.査, with state holding the reader and this sheet.
    /// </summary>
    private void LoadOutlineProperties(sg_殳 reader)
    {
        ra state = new ra();
        state.cnv = reader;
        state.栌 = this;
        state.cnv.査(new sg_渆(state.査));
    }

    /// <summary>
    /// The writer.栝 and writer.栌 overloads are used for different attributes. applyStyles comes
    /// from bvf.cfo, the summary flags from bvf.cfp and bvf.cfq, and showOutlineSymbols from bwf.
    /// </summary>
    private void SaveOutlineProperties(sg_毄 writer)
    {
        writer.栌("outlinePr");
        writer.栝("applyStyles", bvf.cfo);
        writer.栌("summaryBelow", bvf.cfp);
        writer.栌("summaryRight", bvf.cfq);
        writer.栌("showOutlineSymbols", bwf.椾());
        writer.桲();
    }

    /// <summary>
    /// Clears every state field first, so attributes missing from the element reach sg_眎.査 as null
    /// or zero. The protection object in bug is rebuilt from them after the attributes are read.
    /// </summary>
    private void LoadSheetProtection(sg_殳 reader)
    {
        rb state = new rb();
        state.cnw = reader;
        state.栌 = this;
        state.栝 = 0;
        state.栮 = null;
        state.栿 = null;
        state.桐 = null;
        state.桡 = 0u;
        state.cnw.査(new sg_渆(state.査));
        // bug is replaced on every load, even when the element carries no password attributes.
        bug = sg_眎.査(coh, state.栮, state.栿, state.桐, state.桡, state.栝);
    }

    /// <summary>
    /// Writes nothing unless bwi is set. Every protection flag written here is true.
    /// </summary>
    private void SaveSheetProtection(sg_毄 writer)
    {
        if (bwi)
        {
            writer.栌("sheetProtection");
            // Password data is written only when bug exists and bug.栮() returns true.
            if (bug != null && bug.栮())
            {
                bug.査(writer, false);
            }
            // Chart sheets write "content" in place of "sheet" and leave out "scenarios".
            bool isChart = bvu == SpreadsheetGear.SheetType.Chart;
            writer.査(isChart ? "content" : "sheet", true);
            writer.査("objects", true);
            if (!isChart)
            {
                writer.査("scenarios", true);
            }
            writer.桲();
        }
    }

    /// <summary>
    /// Reads the autoFilter element through two handlers on the same state, then calls 椭() after
    /// the reader returns.
    /// </summary>
    private void LoadAutoFilter(sg_殳 reader)
    {
        rc state = new rc();
        state.cnx = reader;
        state.cny = this;
        state.cnx.査(new sg_渆(state.査));
        state.cnx.栝(new sg_渆(state.栌));
        椭();
    }

    /// <summary>
    /// No element is written when bud is null.
    /// </summary>
    private void SaveAutoFilter(sg_毄 writer)
    {
        if (bud != null)
        {
            bud.査(writer);
        }
    }

    /// <summary>
    /// Reads the dimension ref as a range and keeps its last row in con and its last column in coo.
    /// This matches the order SetFormulaRange is given by LoadSheetData: 梶, 栮, 棇, 栿 map to first
    /// row, first column, last row, last column.
    /// </summary>
    private void LoadDimension(sg_殳 reader)
    {
        // A dimension element without a ref attribute goes to reader.栿() before the range is read.
        if (!reader.槹().MoveToAttribute("ref"))
        {
            reader.栿();
        }
        sg_瘱 range;
        reader.査(out range);
        con = range.棇();
        coo = range.栿();
    }

    /// <summary>
    /// Writes bwc as the ref attribute. It is passed by ref to the writer.
    /// </summary>
    private void SaveDimension(sg_毄 writer)
    {
        writer.栌("dimension");
        writer.査("ref", ref bwc);
        writer.桲();
    }

    /// <summary>
    /// Reads the margin attributes through state.査, with state holding the reader and this sheet.
    /// </summary>
    private void LoadPageMargins(sg_殳 reader)
    {
        rd state = new rd();
        state.cnz = reader;
        state.栌 = this;
        state.cnz.査(new sg_渆(state.査));
    }

    /// <summary>
    /// Writes all six margins from the page setup object, with no defaults skipped.
    /// </summary>
    private void SavePageMargins(sg_毄 writer)
    {
        writer.栌("pageMargins");
        writer.栝("left", 棩().棺);
        writer.栝("right", 棩().楱);
        writer.栝("top", 棩().概);
        writer.栝("bottom", 棩().cgh);
        writer.栝("header", 棩().棩);
        writer.栝("footer", 棩().cgs);
        writer.桲();
    }

    /// <summary>
    /// Reads the drawing element through state.査, then calls 櫧() on the reader.
    /// </summary>
    private void LoadDrawing(sg_殳 reader)
    {
        re state = new re();
        state.coa = reader;
        state.栌 = this;
        state.coa.査(new sg_渆(state.査));
        state.coa.櫧();
    }

    /// <summary>
    /// Writes the drawing reference only when bvo holds at least one entry, so sheets without
    /// drawings get no drawing element and no drawing part.
    /// </summary>
    private void SaveDrawing(sg_毄 writer)
    {
        if (bvo != null && bvo.Count != 0)
        {
            writer.栌("drawing");
            // The same relationship id is written as r:id and given to the part registration, so
            // the reference and the relationship match.
            string relationshipId = writer.桡();
            writer.桐().WriteAttributeString("r", "id", null, relationshipId);
            // Registers a drawing part with the OOXML drawing relationship type and content type.
            // this.査 is the Action that receives the writer for the part's content.
            writer.査(writer.栿().楏(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing", "application/vnd.openxmlformats-officedocument.drawing+xml", relationshipId, new System.Action<sg_毄>(this.査));
            writer.桲();
        }
    }

    /// <summary>
    /// state.栌 starts at 0 before the sheetView children are dispatched to state.査.
    /// </summary>
    private void LoadSheetViews(sg_殳 reader)
    {
        rf state = new rf();
        state.cob = reader;
        state.栝 = this;
        state.栌 = 0;
        state.cob.栌(new sg_渆(state.査));
    }

    /// <summary>
    /// Writes one child per entry of bvw, in index order, inside a sheetViews element. The element
    /// is written even when bvw is empty.
    /// </summary>
    private void SaveSheetViews(sg_毄 writer)
    {
        writer.栌("sheetViews");
        for (int i = 0; i < bvw.査(); i++)
        {
            bvw.栌(i).査(writer, this);
        }
        writer.桲();
    }

    /// <summary>
    /// Seeds state with the current default row and column flag values, so attributes that are
    /// absent from sheetFormatPr keep the existing defaults. The parsed values are written back
    /// afterwards.
    /// </summary>
    private void LoadSheetFormatProperties(sg_殳 reader)
    {
        rg state = new rg();
        state.coc = reader;
        state.栝 = this;
        state.栿 = (qm)(ushort)bvk.桐();
        state.栮 = (ql)(ushort)buq.桐();
        state.栌 = false;
        state.coc.査(new sg_渆(state.査));
        // The values go through ushort both ways, so only the low 16 bits are kept.
        bvk.桲((int)(ushort)state.栿);
        buq.桲((int)(ushort)state.栮);
    }

    /// <summary>
    /// Writes default column width, default row height, default row flags and maximum outline
    /// levels. Widths are stored in 1/256 of a character and heights in twentieths of a point.
    /// </summary>
    private void SaveSheetFormatProperties(sg_毄 writer)
    {
        writer.栌("sheetFormatPr");
        // When the default column flags have the ql.栌 bit, which SetColumnsHidden sets when it
        // hides every column, the default width is written as 0.
        if ((檣() & ql.栌) != 0)
        {
            writer.査("defaultColWidth", 0);
        }
        else if (bux)
        {
            // Multiplying by 0.00390625 divides by 256. Example: a stored 2304 is written as 9.
            writer.栝("defaultColWidth", bur.桐() * 0.00390625);
        }
        // Example: a stored default of 300 twentieths is written as defaultRowHeight 15.
        writer.栝("defaultRowHeight", bvl.桐() / 20d);
        qm rowFlags = (qm)(ushort)bvk.桐();
        writer.栝("customHeight", (rowFlags & qm.栮) != 0);
        writer.栝("zeroHeight", (rowFlags & qm.栌) != 0);
        writer.栝("thickTop", (rowFlags & qm.栿) != 0);
        writer.栝("thickBottom", (rowFlags & qm.桐) != 0);
        // Outline levels are written as the stored value minus one, so a stored 3 becomes 2 and a
        // stored 0 writes no attribute.
        int outlineLevel = bvf.栌();
        if (outlineLevel != 0)
        {
            writer.査("outlineLevelRow", outlineLevel - 1);
        }
        outlineLevel = bvf.査();
        if (outlineLevel != 0)
        {
            writer.査("outlineLevelCol", outlineLevel - 1);
        }
        writer.桲();
    }

    /// <summary>
    /// state.栝 starts at 0 before the col children are dispatched to state.栌 and state.査.
    /// </summary>
    private void LoadColumns(sg_殳 reader)
    {
        rh state = new rh();
        state.cod = reader;
        state.栌 = this;
        state.栝 = 0;
        state.cod.栌(new sg_渆(state.査));
    }

    /// <summary>
    /// Walks columns 0 to 16383 in runs where flags, style and width stay constant, and emits only
    /// runs that differ from the defaults. With an XML writer it writes col elements inside a
    /// lazily opened cols element. With writer null it writes BIFF column records up to column 255.
    /// </summary>
    private void SaveColumns(sg_毄 writer, sg_烲 biffWriter)
    {
        int column = 0;
        bool started = false;
        ql defaultFlags = 檣();
        int defaultWidth = bur.桐();
        if ((defaultFlags & ql.栌) != 0)
        {
            // When all columns are hidden by default, the default width compares as 0, so any
            // column with a nonzero width differs.
            defaultWidth = 0;
        }
        // The default style index that a run is compared against is 0 for XML and 15 for BIFF.
        int defaultStyle = writer != null ? 0 : 15;
        while (column <= 16383)
        {
            int flagsFirst, flagsLast, flags;
            buq.査(column, out flagsFirst, out flagsLast, out flags);
            int styleFirst, styleLast;
            sg_瞅 style;
            bus.査(column, out styleFirst, out styleLast, out style);
            int widthFirst, widthLast, width;
            bur.査(column, out widthFirst, out widthLast, out width);
            // The run ends at the earliest of the three run ends. Example: flags constant to 20,
            // style to 9 and width to 30 give a run ending at column 9.
            int last = flagsLast;
            if (styleLast < last)
            {
                last = styleLast;
            }
            if (widthLast < last)
            {
                last = widthLast;
            }
            // The BIFF output has extra triggers. A run reaching column 255 is written when its
            // style is not the same object as coj.沐(), and every run is written when bux is set.
            if (flags != (ushort)defaultFlags || width != defaultWidth || style.湽() != defaultStyle || biffWriter != null && (last >= 255 && (object)style != (object)coj.沐() || bux))
            {
                if (writer != null)
                {
                    if (!started)
                    {
                        writer.栌("cols");
                        started = true;
                    }
                    writer.栌("col");
                    // min and max are one-based. Example: a run over columns 2 to 4 writes min 3
                    // and max 5.
                    writer.査("min", column + 1);
                    writer.査("max", last + 1);
                    // Example: a width of 2560 is written as 10.
                    writer.栝("width", width * 0.00390625);
                    if (style.湽() != 0)
                    {
                        writer.査("style", style.湽());
                    }
                    if ((flags & 8) != 0)
                    {
                        writer.査("hidden", true);
                    }
                    if ((flags & 64) != 0)
                    {
                        writer.査("bestFit", true);
                    }
                    if ((flags & 32) != 0)
                    {
                        writer.査("customWidth", true);
                    }
                    if ((flags & 128) != 0)
                    {
                        writer.査("phonetic", true);
                    }
                    // The low three flag bits hold the outline level, written as a number from 1
                    // to 7 when nonzero.
                    if ((flags & 7) != 0)
                    {
                        writer.査("outlineLevel", flags & 7);
                    }
                    if ((flags & 16) != 0)
                    {
                        writer.査("collapsed", true);
                    }
                    writer.桲();
                }
                else
                {
                    // Runs starting after column 255 are never written to BIFF.
                    if (column <= 255)
                    {
                        WriteBiffColumnInfo(biffWriter, column, last, flags, width, style.湽());
                    }
                    // Ends the walk after the first written run that reaches column 255, so the
                    // BIFF output does not continue past it.
                    if (last >= 255)
                    {
                        break;
                    }
                }
            }
            // Moving to one past the run's end guarantees progress, because each run covers at
            // least the current column.
            column = last + 1;
        }
        if (started)
        {
            writer.桲();
        }
    }

    /// <summary>
    /// Writes one column-information record. It repacks the in-memory column flag bits into the
    /// record's option bits and ends the record with 梥().
    /// </summary>
    private void WriteBiffColumnInfo(sg_烲 writer, int firstColumn, int lastColumn, int flags, int width, int styleIndex)
    {
        writer.査(sg_烲.uw.楱);
        // Any last column at or above 255 is written as 256.
        if (lastColumn >= 255)
        {
            lastColumn = 256;
        }
        writer.榵(firstColumn);
        writer.榵(lastColumn);
        writer.榵(width);
        writer.榵(styleIndex);
        // The outline level moves from bits 0 to 2 up to bits 8 to 10. Example: flags 42 (level 2,
        // hidden 8, custom width 32) give options 512 | 1 | 2 = 515.
        int options = (flags & 7) << 8;
        if ((flags & 8) != 0)
        {
            options |= 1;
        }
        if ((flags & 32) != 0)
        {
            options |= 2;
        }
        if ((flags & 64) != 0)
        {
            options |= 4;
        }
        if ((flags & 128) != 0)
        {
            options |= 8;
        }
        if ((flags & 16) != 0)
        {
            options |= 4096;
        }
        writer.榵(options);
        // A zero follows the options in the record.
        writer.榵(0);
        writer.梥();
    }

    /// <summary>
    /// If a count attribute is present it is passed to bvb.栝(count) before the mergeCell children
    /// are read. Afterwards bvb.栝() runs only when a handler set state.栮.
    /// </summary>
    private void LoadMergeCells(sg_殳 reader)
    {
        rj state = new rj();
        state.cof = reader;
        state.栌 = this;
        int count;
        if (state.cof.栌("count", out count))
        {
            bvb.栝(count);
        }
        state.栝 = default(sg_瘱);
        state.栮 = false;
        state.cof.栝(new sg_渆(state.査));
        if (state.栮)
        {
            bvb.栝();
        }
    }

    private void SaveMergeCells(sg_毄 writer)
    {
        bvb.査(writer);
    }

    /// <summary>
    /// Maps the cell's t attribute to a value kind from its first character and length. "n", "s",
    /// "b" and "e" must be one character long, while "str" and "inlineStr" are matched in full. Any
    /// other text goes to reader.栿() and falls back to mm.査, the same result as "n".
    /// </summary>
    private static mm ReadCellType(sg_殳 reader, sg_炝.瀕 cell)
    {
        // Loads the attribute text into the reader's buffer, which the checks below inspect.
        reader.査(false);
        switch (((sg_栿)reader).桡.梃())
        {
            case 'n':
                if (((sg_栿)reader).桡.梶() == 1)
                {
                    return mm.査;
                }
                break;
            case 's':
                if (((sg_栿)reader).桡.梶() == 1)
                {
                    return mm.桐;
                }
                if (((sg_栿)reader).桡.栿("str"))
                {
                    // String kinds call cell.櫸() before the value element is read.
                    cell.櫸();
                    return mm.桡;
                }
                break;
            case 'b':
                if (((sg_栿)reader).桡.梶() == 1)
                {
                    return mm.栝;
                }
                break;
            case 'e':
                if (((sg_栿)reader).桡.梶() == 1)
                {
                    return mm.栮;
                }
                break;
            case 'i':
                if (((sg_栿)reader).桡.栿("inlineStr"))
                {
                    cell.櫸();
                    return mm.栿;
                }
                break;
        }
        reader.栿();
        return mm.査;
    }

    /// <summary>
    /// Streams the sheetData element row by row and cell by cell. It applies row attributes, cell
    /// styles, formulas and cached values in one pass. Row and column counters advance implicitly
    /// and can be overridden by r attributes. Shared formulas are either expanded over their ref
    /// range or kept in a list indexed by si.
    /// </summary>
    private void LoadSheetData(sg_殳 reader, bool expandSharedFormulas)
    {
        System.Xml.XmlReader xml = reader.槹();
        int sharedStringIndex = 0;
        // Starts at -1 so that a row without an r attribute becomes row 0. Each later row without
        // r becomes one past the previous row.
        int row = -1;
        sg_瘱 formulaRange = default(sg_瘱);
        mk formulaType = mk.査;
        sg_瘠 rowInput = default(sg_瘠);
        sg_瘠 columnInput = default(sg_瘠);
        sg_炝.瀕 cell = new sg_炝.瀕(false);
        // One text buffer is reused for every formula; it is cleared at each f element.
        sg_皗 formulaText = new sg_皗(reader.桲(), 31);
        // Created lazily, only when a shared formula is kept unexpanded.
        System.Collections.Generic.List<sg_炝.sw> sharedFormulas = null;
        int sharedIndex = 0;
        while (!xml.EOF)
        {
            reader.樽();
            if (reader.槨() == "row")
            {
                bool isEmpty = xml.IsEmptyElement;
                row++;
                // Reset for each row, so a cell without an r attribute lands one column after the
                // previous cell, starting at column 0.
                int column = -1;
                sg_瞅 rowStyle = null;
                qm rowFlags = 0;
                bool hasHeight = false;
                string attributeName;
                if (xml.MoveToFirstAttribute())
                {
                    bool customFormat = false;
                    int height = 0;
                    int rowStyleIndex = 0;
                    do
                    {
                        attributeName = reader.槆();
                        switch (attributeName)
                        {
                            case "r":
                                row = reader.榵();
                                break;
                            case "s":
                                // Row and cell style indexes are read within the range 0 to 65534.
                                rowStyleIndex = reader.栌(0, 65534);
                                break;
                            case "ht":
                                hasHeight = true;
                                // ht is in points and stored in twentieths. Example: ht 15.75
                                // gives 315. A height that rounds to 0 marks the row with qm.栌,
                                // the same flag set by hidden.
                                height = (int)System.Math.Round(reader.欫() * 20d);
                                if (height == 0)
                                {
                                    rowFlags |= qm.栌;
                                }
                                break;
                            case "outlineLevel":
                                // The outline level, read within 0 to 7, is ORed into the low bits
                                // of the row flags, and bvf.栌(true) is called.
                                rowFlags = (qm)(ushort)((ushort)rowFlags | (ushort)reader.栌(0, 7));
                                bvf.栌(true);
                                break;
                            case "collapsed":
                                if (reader.欉())
                                {
                                    rowFlags |= qm.栝;
                                }
                                break;
                            case "customFormat":
                                customFormat = reader.欉();
                                break;
                            case "customHeight":
                                hasHeight = true;
                                if (reader.欉())
                                {
                                    rowFlags |= qm.栮;
                                }
                                break;
                            case "hidden":
                                if (reader.欉())
                                {
                                    rowFlags |= qm.栌;
                                }
                                break;
                            case "thickBot":
                                if (reader.欉())
                                {
                                    rowFlags |= qm.桐;
                                }
                                break;
                            case "thickTop":
                                if (reader.欉())
                                {
                                    rowFlags |= qm.栿;
                                }
                                break;
                        }
                    } while (xml.MoveToNextAttribute());
                    // A height of 0 is not stored in bvl; it is carried only by the qm.栌 flag.
                    if (height != 0)
                    {
                        bvl.棇(row, height);
                    }
                    if (customFormat)
                    {
                        // The row style is applied only when customFormat is true. It is also kept
                        // in rowStyle as the default for the row's cells.
                        bvn.栌(row, rowStyle = reader.梃().avk.梃.査(rowStyleIndex));
                    }
                }
                // A row with neither ht nor customHeight takes bit 32 from the default row flags.
                if (!hasHeight)
                {
                    rowFlags = (qm)(ushort)((ushort)rowFlags | (ushort)bvk.桐() & 32);
                }
                // Row flags are stored for every row element, including rows with no attributes.
                bvk.棇(row, (int)(ushort)rowFlags);
                if (!isEmpty)
                {
                    while (!xml.EOF)
                    {
                        reader.樽();
                        if (reader.槨() == "c")
                        {
                            column++;
                            isEmpty = xml.IsEmptyElement;
                            int cellStyleIndex = 0;
                            mm valueType = mm.査;
                            ml formulaFlags = ml.査;
                            bool hasRef = false;
                            // Clears the reused cell buffer so that no value carries over from the
                            // previous cell.
                            cell.櫧();
                            if (xml.MoveToFirstAttribute())
                            {
                                do
                                {
                                    attributeName = reader.槆();
                                    switch (attributeName)
                                    {
                                        case "r":
                                            reader.査(ref row, ref column);
                                            break;
                                        case "t":
                                            valueType = ReadCellType(reader, cell);
                                            break;
                                        case "s":
                                            cellStyleIndex = reader.栌(0, 65534);
                                            break;
                                    }
                                } while (xml.MoveToNextAttribute());
                            }
                            // The reference style for a cell is the row style when customFormat
                            // set one, otherwise the column style.
                            sg_瞅 defaultStyle = rowStyle;
                            if (defaultStyle == null)
                            {
                                defaultStyle = bus.桐(column);
                            }
                            sg_瞅 cellStyle = reader.梃().avk.梃.査(cellStyleIndex);
                            // Styles are compared by object identity. A cell matching its row or
                            // column style gets no style of its own.
                            if ((object)cellStyle != (object)defaultStyle)
                            {
                                this.査(row, column, cellStyle);
                            }
                            if (!isEmpty)
                            {
                                reader.樽();
                                if (reader.槨() == "f")
                                {
                                    // An f element sets ml.栌, so every formula cell has nonzero
                                    // formulaFlags even when no other attribute is present.
                                    isEmpty = xml.IsEmptyElement;
                                    formulaFlags = ml.栌;
                                    // formulaType is reset for each f element, so a missing t
                                    // attribute means a normal formula.
                                    formulaType = mk.査;
                                    formulaText.槆();
                                    if (xml.MoveToFirstAttribute())
                                    {
                                        do
                                        {
                                            attributeName = reader.槆();
                                            switch (attributeName)
                                            {
                                                case "t":
                                                    attributeName = xml.Value;
                                                    switch (attributeName)
                                                    {
                                                        case "shared":
                                                            formulaType = mk.栌;
                                                            break;
                                                        case "array":
                                                            formulaType = mk.栝;
                                                            break;
                                                        case "dataTable":
                                                            formulaType = mk.栮;
                                                            break;
                                                        case "normal":
                                                            formulaType = mk.査;
                                                            break;
                                                        default:
                                                            reader.栿();
                                                            break;
                                                    }
                                                    break;
                                                case "aca":
                                                    if (reader.欉())
                                                    {
                                                        formulaFlags |= ml.栝;
                                                    }
                                                    break;
                                                case "ref":
                                                    hasRef = true;
                                                    reader.査(out formulaRange);
                                                    break;
                                                case "dt2D":
                                                    if (reader.欉())
                                                    {
                                                        formulaFlags |= ml.栮;
                                                    }
                                                    break;
                                                case "dtr":
                                                    if (reader.欉())
                                                    {
                                                        formulaFlags |= ml.栿;
                                                    }
                                                    break;
                                                case "del1":
                                                    if (reader.欉())
                                                    {
                                                        formulaFlags |= ml.桐;
                                                    }
                                                    break;
                                                case "del2":
                                                    if (reader.欉())
                                                    {
                                                        formulaFlags |= ml.桡;
                                                    }
                                                    break;
                                                case "r1":
                                                    reader.査(out rowInput);
                                                    break;
                                                case "r2":
                                                    reader.査(out columnInput);
                                                    break;
                                                case "ca":
                                                    if (reader.欉())
                                                    {
                                                        formulaFlags |= ml.桲;
                                                    }
                                                    break;
                                                case "si":
                                                    // si marks the cell as part of a shared group.
                                                    // sharedIndex is kept across cells, but it is used
                                                    // only when ml.梔 is set.
                                                    sharedIndex = reader.欼();
                                                    formulaFlags |= ml.梔;
                                                    break;
                                                case "bx":
                                                    reader.楠();
                                                    break;
                                            }
                                        } while (xml.MoveToNextAttribute());
                                    }
                                    // An empty f element leaves formulaText empty, which is how a
                                    // follower cell of a shared group is recognized below.
                                    if (!isEmpty && reader.檁())
                                    {
                                        reader.査(ref formulaText);
                                        reader.橎();
                                    }
                                    reader.樽();
                                }
                                // Reads the cached or constant value according to the kind from
                                // the t attribute.
                                if (reader.槨() == "v" && !xml.IsEmptyElement)
                                {
                                    if (reader.檁())
                                    {
                                        switch (valueType)
                                        {
                                            case mm.査:
                                                double number = reader.欚();
                                                double magnitude = System.Math.Abs(number);
                                                // The test is false for infinity and NaN, because
                                                // NaN fails every comparison; both are stored as the
                                                // #NUM! error.
                                                if (magnitude <= double.MaxValue)
                                                {
                                                    // 2.2250738585072014e-308 is the smallest positive
                                                    // normal double. Zero and subnormal values take the
                                                    // other branch, where the kind becomes mm.栌 and the
                                                    // value is later stored as 0.
                                                    if (magnitude >= 2.2250738585072014e-308)
                                                    {
                                                        cell.栌(number);
                                                    }
                                                    else
                                                    {
                                                        cell.欼();
                                                        valueType = mm.栌;
                                                    }
                                                }
                                                else
                                                {
                                                    cell.栮(SpreadsheetGear.ValueError.Num);
                                                    valueType = mm.栮;
                                                }
                                                break;
                                            case mm.桐:
                                                // Only the index is read here; it is resolved to
                                                // text through reader.査 when the value is stored.
                                                sharedStringIndex = xml.ReadContentAsInt();
                                                break;
                                            case mm.栝:
                                                cell.栮(xml.ReadContentAsBoolean());
                                                break;
                                            case mm.栮:
                                                reader.査(false);
                                                SpreadsheetGear.ValueError error;
                                                if (!((sg_栿)reader).桡.査(out error))
                                                {
                                                    // Error text that does not parse becomes #N/A.
                                                    error = SpreadsheetGear.ValueError.NA;
                                                }
                                                cell.栮(error);
                                                reader.橎();
                                                break;
                                            case mm.桡:
                                                reader.栌(ref cell.ctx);
                                                cell.欚();
                                                reader.橎();
                                                break;
                                            default:
                                                reader.栿();
                                                return;
                                        }
                                    }
                                    reader.樽();
                                }
                                if (reader.槨() == "is" && !xml.IsEmptyElement)
                                {
                                    // An is element is expected only on a non-formula cell whose t
                                    // is inlineStr; other combinations are passed to reader.栿().
                                    if (formulaFlags != 0 || valueType != mm.栿)
                                    {
                                        reader.栿();
                                    }
                                    sg_皆.yk[] runs;
                                    // Reads the rich text runs, adds the string to the string
                                    // table from coj.橰() and stores its index in the cell.
                                    coj.槹().栌(reader, ref cell.ctx, out runs);
                                    int inlineTextIndex = coj.橰().査(ref cell.ctx, runs);
                                    梃(row, column, inlineTextIndex);
                                }
                                else
                                {
                                    if (reader.槨() == "extLst")
                                    {
                                        reader.樬();
                                    }
                                    if (formulaFlags != 0)
                                    {
                                        // A non-empty formula text means this cell carries the
                                        // formula itself. An empty text means a shared-group
                                        // follower or a data table.
                                        if (!formulaText.桲())
                                        {
                                            switch (formulaType)
                                            {
                                                case mk.査:
                                                    // Normal formulas are parsed in A1 style relative to
                                                    // this cell. 浭().楱() is called after each parse, as
                                                    // in the other branches.
                                                    sg_炝.sw formula = 浭().査(ref formulaText, this, row, column, SpreadsheetGear.ReferenceStyle.A1);
                                                    if (formula == null)
                                                    {
                                                        reader.栿();
                                                    }
                                                    this.査(row, column, formula);
                                                    浭().楱();
                                                    break;
                                                // Shared formulas without an si attribute are passed
                                                // to reader.栿().
                                                case mk.栌:
                                                    if ((formulaFlags & ml.梔) == 0)
                                                    {
                                                        reader.栿();
                                                    }
                                                    // The cell with ref is the group's master. Its
                                                    // formula is either spread over the whole range or
                                                    // stored at the master and kept at index si for
                                                    // followers.
                                                    if (hasRef)
                                                    {
                                                        sg_炝.sw sharedFormula = 浭().査(ref formulaText, this, row, column, SpreadsheetGear.ReferenceStyle.A1);
                                                        if (sharedFormula == null)
                                                        {
                                                            reader.栿();
                                                        }
                                                        if (expandSharedFormulas)
                                                        {
                                                            // When expanding, the formula goes to the master
                                                            // cell and is registered over the ref range with
                                                            // isArray false.
                                                            SetFormulaRange(sharedFormula, row, column, formulaRange.梶(), formulaRange.栮(), formulaRange.棇(), formulaRange.栿(), false);
                                                        }
                                                        else
                                                        {
                                                            this.査(row, column, sharedFormula);
                                                            if (sharedFormulas == null)
                                                            {
                                                                sharedFormulas = new System.Collections.Generic.List<sg_炝.sw>();
                                                            }
                                                            // Pads with nulls so that the formula lands at index
                                                            // si. Example: an empty list and si 2 add null, null
                                                            // and then the formula at index 2. An si that
                                                            // already exists is overwritten.
                                                            while (sharedFormulas.Count < sharedIndex)
                                                            {
                                                                sharedFormulas.Add(null);
                                                            }
                                                            if (sharedFormulas.Count == sharedIndex)
                                                            {
                                                                sharedFormulas.Add(sharedFormula);
                                                            }
                                                            else
                                                            {
                                                                sharedFormulas[sharedIndex] = sharedFormula;
                                                            }
                                                        }
                                                        浭().楱();
                                                    }
                                                    else if (!expandSharedFormulas && (formulaFlags & ml.梔) != 0)
                                                    {
                                                        // A non-master cell with its own text and an si
                                                        // reuses the stored group formula.
                                                        this.査(row, column, sharedFormulas[sharedIndex]);
                                                    }
                                                    break;
                                                case mk.栝:
                                                    if (hasRef)
                                                    {
                                                        // Array formulas are parsed against the whole ref
                                                        // range and anchored at its top-left cell, whatever
                                                        // cell carried them.
                                                        sg_炝.sw arrayFormula = 浭().査(ref formulaText, this, formulaRange, SpreadsheetGear.ReferenceStyle.A1);
                                                        if (arrayFormula == null)
                                                        {
                                                            reader.栿();
                                                        }
                                                        SetFormulaRange(arrayFormula, formulaRange.梶(), formulaRange.栮(), formulaRange.梶(), formulaRange.栮(), formulaRange.棇(), formulaRange.栿(), true);
                                                        浭().楱();
                                                    }
                                                    break;
                                                default:
                                                    reader.栿();
                                                    break;
                                            }
                                        }
                                        else if (formulaType == mk.栮)
                                        {
                                            // A data table is expected at the top-left cell of its
                                            // ref; otherwise reader.栿() is called.
                                            if (!hasRef || row != formulaRange.梶() || column != formulaRange.栮())
                                            {
                                                reader.栿();
                                            }
                                            // The two orientation flags come from dt2D and dtr.
                                            // dtr alone gives true and false, no dt2D or dtr gives
                                            // false and true, and dt2D gives true for both.
                                            sg_炝.sw tableFormula = 浭().査(this, row, column, row, column, formulaRange.棇(), formulaRange.栿(), rowInput, columnInput, (formulaFlags & ml.栮) != 0 || (formulaFlags & ml.栿) != 0, (formulaFlags & ml.栮) != 0 || (formulaFlags & ml.栿) == 0, (formulaFlags & ml.桐) != 0, (formulaFlags & ml.桡) != 0);
                                            SetFormulaRange(tableFormula, row, column, row, column, formulaRange.棇(), formulaRange.栿(), true);
                                        }
                                        else if (!expandSharedFormulas && (formulaFlags & ml.梔) != 0)
                                        {
                                            this.査(row, column, sharedFormulas[sharedIndex]);
                                        }
                                        // The cached result is stored after the formula, and only
                                        // when cell.樊() is false.
                                        if (!cell.樊())
                                        {
                                            this.査(row, column, cell);
                                        }
                                    }
                                    else
                                    {
                                        sg_煘 columnCells = 榓(column)[column];
                                        sg_炝.sw existing = columnCells.梶(row);
                                        // Constants are written directly unless the cell already
                                        // holds a formula for which sg_炝.sw.査(existing.猴()) is
                                        // true, such as one placed by SetFormulaRange. In that
                                        // case the whole cell buffer is passed to
                                        // columnCells.査(row, cell) instead.
                                        if (existing == null || !sg_炝.sw.査(existing.猴()))
                                        {
                                            switch (valueType)
                                            {
                                                case mm.査:
                                                    // A number is stored only when cell.樬() is true.
                                                    if (cell.樬())
                                                    {
                                                        columnCells.査(row, cell.ctw, true);
                                                    }
                                                    break;
                                                case mm.栌:
                                                    columnCells.査(row, 0d, true);
                                                    break;
                                                case mm.桐:
                                                    梃(row, column, reader.査(sharedStringIndex));
                                                    break;
                                                case mm.栝:
                                                    columnCells.査(row, cell.橰(), true);
                                                    break;
                                                case mm.栮:
                                                    columnCells.査(row, cell.槨(), true);
                                                    break;
                                                case mm.桡:
                                                    int stringIndex = coj.橰().査(ref cell.ctx);
                                                    梃(row, column, stringIndex);
                                                    break;
                                                default:
                                                    reader.栿();
                                                    return;
                                            }
                                        }
                                        else
                                        {
                                            columnCells.査(row, cell);
                                        }
                                    }
                                }
                            }
                        }
                        else if (reader.槨() == "extLst")
                        {
                            reader.樬();
                        }
                        else if (xml.NodeType == System.Xml.XmlNodeType.EndElement && xml.LocalName == "row")
                        {
                            break;
                        }
                    }
                }
            }
            else if (xml.NodeType == System.Xml.XmlNodeType.EndElement && xml.LocalName == "sheetData")
            {
                break;
            }
        }
    }

    /// <summary>
    /// Stores the formula at the anchor cell (row, column), then registers it in every column from
    /// firstColumn to lastColumn for rows firstRow to lastRow. isArray tells each column whether
    /// the range is an array or a shared or table range.
    /// </summary>
    internal void SetFormulaRange(sg_炝.sw formula, int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn, bool isArray)
    {
        // Called before com is indexed up to lastColumn.
        榓(lastColumn);
        com[column].査(row, formula, true);
        for (int c = firstColumn; c <= lastColumn; c++)
        {
            com[c].査(formula, row, column, isArray, firstRow, lastRow);
        }
    }

    /// <summary>
    /// Writes this sheet through the BIFF writer, then the object returned by 汌().
    /// </summary>
    internal void WriteBiffSheet(sg_烲 writer)
    {
        writer.査(this);
        汌().査(writer);
    }

    /// <summary>
    /// Saving a single sheet goes through the coj save routine with a null second argument.
    /// </summary>
    public void SaveAs(string path, SpreadsheetGear.FileFormat fileFormat)
    {
        coj.査(this, (om)null, path, fileFormat);
    }

    /// <summary>
    /// Same path as SaveAs, but the result is returned as a byte array.
    /// </summary>
    public byte[] SaveToMemory(SpreadsheetGear.FileFormat fileFormat)
    {
        return coj.査(this, (om)null, fileFormat);
    }

    /// <summary>
    /// Same path as SaveAs, written to the caller's stream.
    /// </summary>
    public void SaveToStream(System.IO.Stream stream, SpreadsheetGear.FileFormat fileFormat)
    {
        coj.査(this, (om)null, stream, fileFormat);
    }

    /// <summary>
    /// Adds rich text to the string table, passing exactly runCount runs, and stores the resulting
    /// index in the cell.
    /// </summary>
    internal void SetRichText(int row, int column, ref sg_皆 text, sg_皆.yk[] runs, int runCount)
    {
        // A run count of zero passes null runs rather than an empty array.
        if (runCount == 0)
        {
            runs = null;
        }
        else if (runCount != runs.Length)
        {
            sg_皆.yk[] trimmed = new sg_皆.yk[runCount];
            sg_沐.査((System.Array)runs, (System.Array)trimmed, runCount);
            runs = trimmed;
        }
        int textIndex = coj.橰().査(ref text, runs);
        梃(row, column, textIndex);
    }

    /// <summary>
    /// Sets or clears the hidden flags on a column range and keeps every view's left and active
    /// columns valid. The new view positions are computed from the flags before the change and
    /// applied after it.
    /// </summary>
    internal void SetColumnsHidden(int firstColumn, int lastColumn, bool hidden)
    {
        for (int i = 0; i < bvw.査(); i++)
        {
            qd view = bvw.栌(i);
            int leftColumn = this.査(ref buq, firstColumn, lastColumn, hidden, view.栝());
            int activeColumn = this.査(ref buq, firstColumn, lastColumn, hidden, view.栮());
            // A non-negative active column below view.桐() is raised to view.桐().
            if (activeColumn >= 0 && activeColumn < view.桐())
            {
                activeColumn = view.桐();
            }
            view.cmo = leftColumn;
            view.cmp = activeColumn;
        }
        // -41 clears bits 8 and 32. setBits then sets both (40) when hiding, or only bit 32 when
        // showing. Bits 8 and 32 are the ones SaveColumns writes as hidden and customWidth.
        int clearMask = -41;
        int setBits = hidden ? 40 : 32;
        // When the range covers every column from 0 to 16383, the default column flags change as
        // well. ql.栌 is set or cleared and bit 32 is set, so columns created later follow the same
        // state.
        if (firstColumn == 0 && lastColumn == 16383)
        {
            ql defaultFlags = (ql)(ushort)buq.桐();
            if (hidden)
            {
                defaultFlags |= ql.栌;
            }
            else
            {
                defaultFlags &= ~ql.栌;
            }
            buq.桲((ushort)defaultFlags | 32);
        }
        buq.栌(firstColumn, lastColumn, clearMask, setBits);
        // Applies the positions computed before the flag change, now that buq holds the new flags.
        for (int i = 0; i < bvw.査(); i++)
        {
            qd viewState = bvw.栌(i);
            viewState.桐(viewState.cmo);
            viewState.桡(viewState.cmp);
        }
        // bvf.査(false) and 梶() run once after the flags and views are updated.
        bvf.査(false);
        梶();
    }
}
