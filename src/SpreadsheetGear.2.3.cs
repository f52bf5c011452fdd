internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
    internal void 뼕(sg_셑 writer)
    {
        // 뻿 runs before anything is written; the element sequence then follows, and the worksheet
        // element is closed only after every part has been emitted.
        뻿();
        System.Xml.XmlWriter xmlWriter = writer.빏();
        // The worksheet root declares its namespace prefixes first, because XmlWriter requires
        // every attribute of an element to be written before any child content. The mc:Ignorable
        // entry names x14ac, so consumers that do not know that prefix can skip it.
        xmlWriter.WriteStartElement("worksheet", sg_섄.쁟);
        xmlWriter.WriteAttributeString("xmlns", "r", null, sg_섄.뿼);
        xmlWriter.WriteAttributeString("xmlns", "xdr", null, sg_섄.쀳);
        xmlWriter.WriteAttributeString("xmlns", "x14", null, sg_섄.뾺);
        xmlWriter.WriteAttributeString("xmlns", "mc", null, sg_섄.뿱);
        xmlWriter.WriteAttributeString("mc", "Ignorable", null, "x14ac");
        xmlWriter.WriteAttributeString("xmlns", "x14ac", null, sg_섄.뿅);
        // The child writers run in a fixed sequence because SpreadsheetML requires the children of
        // worksheet to appear in schema order (sheetPr, dimension, sheetViews, sheetFormatPr, cols
        // and so on). Moving a call would produce a part that strict readers reject.
        뻩(writer);
        뺲(writer);
        빰(writer);
        빥(writer);
        this.븹(writer, null);
        빏(writer);
        뻈(writer);
        뺽(writer);
        빚(writer);
        btl.븹(writer);
        btm.븹(writer);
        buz.븹(writer);
        쁵().븹(writer);
        뺧(writer);
        쁵().븹(writer, null, false);
        쁵().븹(writer, null);
        btq.븹(writer, true);
        bux.븹(writer, false);
        뺜(writer);
        뺑(writer);
        뺆(writer);
        빻(writer);
        뼠(writer);
        xmlWriter.WriteEndElement();
        // Runs after the end tag, once the whole worksheet part has been written.
        writer.빥().븹(this);
    }
    
    private void 뻴(sg_셆 reader)
    {
        // The state object carries the reader and this sheet into the two callbacks registered on
        // the reader; the 빏 callback is registered before the 븹 one. The other reader methods
        // below use the same pattern with their own state types.
        sg_썀.mc state;
        state = new sg_썀.mc();
        state.cpl = reader;
        state.cpm = this;
        state.cpl.빏(new sg_식(state.비));
        state.cpl.븹(new sg_식(state.븹));
    }
    
    private void 뼊(sg_셑 writer)
    {
        // tabColor is written only when neither 뺑 nor 뺲 on bvb reports true.
        bool hasTabColor = !(bvb.뺑() | bvb.뺲());
        writer.븹("sheetPr");
        if (hasTabColor)
        {
            writer.븹("tabColor", bvb, false);
        }
        writer.븹();
    }
    
    private void 뻩(sg_셆 reader)
    {
        빚(reader);
    }
    
    private void 뻿(sg_셑 writer)
    {
        빰(writer);
    }
    
    private void 뻞(sg_셆 reader)
    {
        뺲(reader);
    }
    
    private void 뻴(sg_셑 writer)
    {
        뻈(writer);
    }
    
    private void 뻓(sg_셆 reader)
    {
        sg_썀.md state;
        state = new sg_썀.md();
        state.cpn = reader;
        state.cpo = this;
        state.cpn.빏(new sg_식(state.비));
        state.cpn.븹(new sg_식(state.븹));
    }
    
    private void 뻩(sg_셑 writer)
    {
        bool hasTabColor = !(bvb.뺑() | bvb.뺲());
        // outlinePr is needed when applyStyles is set, or when any of summaryBelow, summaryRight
        // or showOutlineSymbols is false. When all three are true and applyStyles is false, every
        // value matches what this writer leaves out.
        bool writeOutline = btx.cgu || !(btx.cgv & btx.cgw & buy.뻴());
        // pageSetUpPr is needed when automatic page breaks are off (btn false) or fit-to-page is
        // on.
        bool writePageSetup = !btn || 쁵().chu;
        // sheetPr is emitted only if at least one attribute or child has something to say.
        // codeName counts only when bva.뼕() is false and the writer's 빥().뺲() check passes, and
        // the same two conditions guard the attribute below.
        if (bul | bum | hasTabColor | writeOutline | writePageSetup | (!bva.뼕() && writer.빥().뺲()))
        {
            writer.븹("sheetPr");
            // All sheetPr attributes are written before tabColor, outlinePr and pageSetUpPr,
            // because attributes cannot follow child elements in XmlWriter.
            if (bul)
            {
                writer.빚("transitionEvaluation", true);
            }
            if (bum)
            {
                writer.빚("transitionEntry", true);
            }
            if (!bva.뼕() && writer.빥().뺲())
            {
                writer.빏("codeName", ref bva);
            }
            if (hasTabColor)
            {
                writer.븹("tabColor", bvb, false);
            }
            if (writeOutline)
            {
                뻓(writer);
            }
            if (writePageSetup)
            {
                뻞(writer);
            }
            writer.븹();
        }
    }
    
    private void 뻈(sg_셆 reader)
    {
        sg_썀.me state;
        state = new sg_썀.me();
        state.cpp = reader;
        state.비 = this;
        state.cpp.빏(new sg_식(state.븹));
        ((sg_뻴)state.cpp).뻓();
    }
    
    private void 뻞(sg_셑 writer)
    {
        writer.븹("pageSetUpPr");
        // autoPageBreaks takes btn directly and fitToPage takes 쁵().chu. The 빏 and 비 writer
        // variants may treat defaults differently when deciding whether to emit a value.
        writer.빏("autoPageBreaks", btn);
        writer.비("fitToPage", 쁵().chu);
        writer.븹();
    }
    
    private void 뺽(sg_셆 reader)
    {
        sg_썀.mf state;
        state = new sg_썀.mf();
        state.cpq = reader;
        state.비 = this;
        state.cpq.빏(new sg_식(state.븹));
    }
    
    private void 뻓(sg_셑 writer)
    {
        writer.븹("outlinePr");
        // summaryBelow and summaryRight come from btx, and showOutlineSymbols comes from buy.뻴().
        writer.비("applyStyles", btx.cgu);
        writer.빏("summaryBelow", btx.cgv);
        writer.빏("summaryRight", btx.cgw);
        writer.빏("showOutlineSymbols", buy.뻴());
        writer.븹();
    }
    
    private void 뺲(sg_셆 reader)
    {
        // The state starts with zeroed hash inputs and both 뺑 and 뺆 set to true. The attribute
        // callback changes them only for attributes actually present in the element.
        sg_썀.mg state;
        state = new sg_썀.mg();
        state.cpr = reader;
        state.빏 = this;
        state.비 = 0;
        state.빚 = null;
        state.빥 = null;
        state.빰 = null;
        state.빻 = 0u;
        state.뺑 = true;
        state.뺆 = true;
        state.cpr.빏(new sg_식(state.븹));
        // If the read cleared 뺆, a selection mode is chosen. UnlockedCells is used when 뺑 is still
        // true, otherwise NoSelection. This mirrors the selectLockedCells and selectUnlockedCells
        // pair written by 뻈.
        if (!state.뺆)
        {
            if (state.뺑)
            {
                this.븹(SpreadsheetGear.EnableSelection.UnlockedCells);
            }
            else
            {
                this.븹(SpreadsheetGear.EnableSelection.NoSelection);
            }
        }
        // The stored protection object bsz is rebuilt from the collected values together with bvg.
        // It replaces whatever was there before.
        bsz = sg_쟯.븹(bvg, state.빚, state.빥, state.빰, state.빻, state.비);
    }
    
    private void 뻈(sg_셑 writer)
    {
        // No sheetProtection element is written when 샮().뺲() holds and selection is unrestricted.
        if (샮().뺲() && 샹() == SpreadsheetGear.EnableSelection.All)
        {
            return;
        }
        writer.븹("sheetProtection");
        if (bsz != null)
        {
            // The stored protection data is written only when bsz exists and its own 븹() check
            // passes.
            if (bsz.븹())
            {
                bsz.븹(writer, false);
            }
        }
        // Chart sheets name the main flag "content" instead of "sheet", and never write
        // "scenarios".
        bool isChartSheet = 빰() == SpreadsheetGear.SheetType.Chart;
        if (솈())
        {
            writer.빚(isChartSheet ? "content" : "sheet", true);
        }
        if (셲())
        {
            writer.빚("objects", true);
        }
        if (!isChartSheet && 셧())
        {
            writer.빚("scenarios", true);
        }
        // Each 샮() check that holds writes the matching attribute as false.
        if (샮().뺆())
        {
            writer.빚("formatCells", false);
        }
        if (샮().빻())
        {
            writer.빚("formatColumns", false);
        }
        if (샮().빰())
        {
            writer.빚("formatRows", false);
        }
        if (샮().빥())
        {
            writer.빚("insertColumns", false);
        }
        if (샮().빏())
        {
            writer.빚("insertRows", false);
        }
        if (샮().빚())
        {
            writer.빚("insertHyperlinks", false);
        }
        if (샮().뺜())
        {
            writer.빚("deleteColumns", false);
        }
        if (샮().뺧())
        {
            writer.빚("deleteRows", false);
        }
        // The two selection attributes work as a pair. Any restriction sets selectLockedCells, and
        // only NoSelection also sets selectUnlockedCells.
        if (샹() != SpreadsheetGear.EnableSelection.All)
        {
            writer.빚("selectLockedCells", true);
        }
        if (샮().비())
        {
            writer.빚("sort", false);
        }
        if (샮().뺑())
        {
            writer.빚("autoFilter", false);
        }
        if (샮().븹())
        {
            writer.빚("pivotTables", false);
        }
        if (샹() == SpreadsheetGear.EnableSelection.NoSelection)
        {
            writer.빚("selectUnlockedCells", true);
        }
        writer.븹();
    }
    
    private void 뺧(sg_셆 reader)
    {
        sg_썀.mh state;
        state = new sg_썀.mh();
        state.cps = reader;
        state.cpt = this;
        state.cps.빏(new sg_식(state.비));
        state.cps.븹(new sg_식(state.븹));
        // 쇊 runs after both registered callbacks have processed the element.
        쇊();
    }
    
    private void 뺽(sg_셑 writer)
    {
        if (bsv != null)
        {
            bsv.븹(writer);
        }
    }
    
    private void 뺜(sg_셆 reader)
    {
        // When the dimension element has no ref attribute, reader.뻴() is called before the range
        // is read.
        if (!reader.뾎().MoveToAttribute("ref"))
        {
            reader.뻴();
        }
        sg_읠 range;
        reader.븹(out range);
        // The parsed range is split into the two fields bvl and bvm.
        bvl = range.뺲();
        bvm = range.뼊();
    }
    
    private void 뺲(sg_셑 writer)
    {
        writer.븹("dimension");
        // The ref value comes from buv, passed by reference.
        writer.븹("ref", ref buv);
        writer.븹();
    }
    
    private void 뺑(sg_셆 reader)
    {
        sg_썀.mi state;
        state = new sg_썀.mi();
        state.cpu = reader;
        state.비 = this;
        state.cpu.빏(new sg_식(state.븹));
    }
    
    private void 뺧(sg_셑 writer)
    {
        writer.븹("pageMargins");
        // The six margins are written in the order left, right, top, bottom, header, footer, each
        // from its own field of 쁵().
        writer.비("left", 쁵().cib);
        writer.비("right", 쁵().뼫);
        writer.비("top", 쁵().뼶);
        writer.비("bottom", 쁵().chn);
        writer.비("header", 쁵().cia);
        writer.비("footer", 쁵().chy);
        writer.븹();
    }
    
    private void 뺆(sg_셆 reader)
    {
        sg_썀.mj state;
        state = new sg_썀.mj();
        state.cpv = reader;
        state.비 = this;
        state.cpv.빏(new sg_식(state.븹));
        ((sg_뻴)state.cpv).뻓();
    }
    
    private void 뺜(sg_셑 writer)
    {
        // The drawing relationship is added only when bug exists and bxj.빏 is larger than bug.뼫().
        if (bug != null && bug.bxj.빏 > bug.뼫())
        {
            writer.븹("drawing");
            // A fresh relationship id is taken from the writer and used both as the r:id attribute
            // here and for the relationship record. The callback this.비 is handed over to write
            // the drawing part itself.
            string relationshipId = writer.비();
            writer.빏().WriteAttributeString("r", "id", null, relationshipId);
            writer.븹(writer.빥().븹(bug.뼕()), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing", "application/vnd.openxmlformats-officedocument.drawing+xml", relationshipId, new System.Action<sg_셑>(this.비));
            writer.븹();
        }
    }
    
    private void 빻(sg_셆 reader)
    {
        sg_썀.mk state;
        state = new sg_썀.mk();
        state.cpw = reader;
        state.비 = this;
        state.cpw.빏(new sg_식(state.븹));
        ((sg_뻴)state.cpw).뻓();
    }
    
    private void 뺑(sg_셑 writer)
    {
        if (bug != null)
        {
            // A single legacyDrawing element serves both comments and shapes.
            bool hasComments = bug.뼫() > 0;
            bool hasShapes = bug.bxj.븹 > 0;
            if (hasComments || hasShapes)
            {
                writer.븹("legacyDrawing");
                string relationshipId = writer.비();
                writer.비("r", "id", null, relationshipId);
                writer.븹(writer.빥().빚(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing", "application/vnd.openxmlformats-officedocument.vmlDrawing", relationshipId, new System.Action<sg_섻>(this.비));
                writer.븹();
            }
            // Comments get their own relationship with a separate id, but no element in the sheet
            // XML.
            if (hasComments)
            {
                string commentsId = writer.비();
                writer.븹(writer.빥().빰(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments", "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml", commentsId, new System.Action<sg_셑>(this.븹));
            }
        }
    }
    
    private void 빰(sg_셆 reader)
    {
        sg_썀.ml state;
        state = new sg_썀.ml();
        state.cpx = reader;
        state.비 = this;
        state.cpx.빏(new sg_식(state.븹));
        ((sg_뻴)state.cpx).뻓();
    }
    
    private void 뺆(sg_셑 writer)
    {
        // legacyDrawingHF is written only when buh exists and its 뻞() count is above zero. It uses
        // the vmlDrawing relationship type with the 븹 callback.
        if (buh != null && buh.뻞() > 0)
        {
            writer.븹("legacyDrawingHF");
            string relationshipId = writer.비();
            writer.비("r", "id", null, relationshipId);
            writer.븹(writer.빥().빚(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing", "application/vnd.openxmlformats-officedocument.vmlDrawing", relationshipId, new System.Action<sg_섻>(this.븹));
            writer.븹();
        }
    }
    
    private void 빥(sg_셆 reader)
    {
        // The comments relationship is looked up only when bug.뼫() is above zero. A missing part
        // is skipped, and a found part's reader is disposed by the using block.
        if (bug.뼫() > 0)
        {
            sg_셆 commentsReader = reader.뺲("http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments");
            if (commentsReader != null)
            {
                using (commentsReader)
                {
                    bug.뼠().븹(commentsReader);
                }
            }
        }
    }
    
    private void 빻(sg_셑 writer)
    {
        // The writer's 빥().비(this) is called before ahj.비 writes the shapes. Both calls are
        // skipped when bxj.븹 is zero.
        if (bug != null && bug.bxj.븹 > 0)
        {
            writer.빥().비(this);
            sg_팦.eu.ev.ahj.비(bug, writer);
        }
    }
    
    private void 빚(sg_셆 reader)
    {
        sg_썀.mm state;
        state = new sg_썀.mm();
        state.cpy = reader;
        state.빏 = this;
        state.비 = 0;
        state.cpy.비(new sg_식(state.븹));
    }
    
    private void 빰(sg_셑 writer)
    {
        writer.븹("sheetViews");
        // Each stored view writes its own sheetView child, in list order.
        for (int i = 0; i < bup.뺜(); ++i)
        {
            bup[i].비(writer, this);
        }
        writer.븹();
    }
    
    private void 빏(sg_셆 reader)
    {
        sg_썀.mn state;
        state = new sg_썀.mn();
        state.cpz = reader;
        state.빏 = this;
        // The state is seeded with the current row flags (buc) and column flags (bti) and copied
        // back after the read. Attributes missing from the element therefore keep their existing
        // bits.
        state.빥 = (sg_썀.lr)(ushort)buc.뻓();
        state.빚 = (sg_썀.lq)(ushort)bti.뻓();
        state.비 = false;
        state.cpz.빏(new sg_식(state.븹));
        buc.뻩((ushort)state.빥);
        bti.뻩((ushort)state.빚);
    }
    
    private void 빥(sg_셑 writer)
    {
        writer.븹("sheetFormatPr");
        // When 사() carries the lq.비 bit, defaultColWidth is written as 0. Otherwise it is written
        // only when btp is set, converting from 1/256 units, so a stored 2304 becomes 9.0.
        if ((사() & sg_썀.lq.비) != 0)
        {
            writer.빏("defaultColWidth", 0);
        }
        else if (btp)
        {
            writer.비("defaultColWidth", btj.뻓() * 0.00390625);
        }
        // Row height is kept in twentieths, so a stored 300 is written as 15.0.
        writer.비("defaultRowHeight", bud.뻓() / 20d);
        sg_썀.lr rowFlags = (sg_썀.lr)(ushort)buc.뻓();
        writer.비("customHeight", (rowFlags & sg_썀.lr.빚) != 0);
        writer.비("zeroHeight", (rowFlags & sg_썀.lr.비) != 0);
        writer.비("thickTop", (rowFlags & sg_썀.lr.빥) != 0);
        writer.비("thickBottom", (rowFlags & sg_썀.lr.빰) != 0);
        // Stored outline levels are one higher than the written value, and 0 means none. A stored
        // 3 becomes outlineLevelRow 2.
        int outlineLevel = btx.빥();
        if (outlineLevel != 0) {
            writer.빏("outlineLevelRow", outlineLevel - 1);
        }
        outlineLevel = btx.빰();
        if (outlineLevel != 0) {
            writer.빏("outlineLevelCol", outlineLevel - 1);
        }
        writer.븹();
    }
    
    private void 비(sg_셆 reader)
    {
        sg_썀.mo state;
        state = new sg_썀.mo();
        state.cqa = reader;
        state.비 = this;
        state.빏 = 0;
        state.cqa.비(new sg_식(state.븹));
    }
    
    private void 븹(sg_셑 writer, sg_쎂 recordWriter)
    {
        // The default width and style used for comparison below depend on the target. The XML path
        // (writer non-null) compares styles against 0, and the record path compares them against
        // 15.
        int column = 0;
        bool wroteCols = false;
        sg_썀.lq defaultFlags = 사();
        int defaultWidth = btj.뻓();
        if ((defaultFlags & sg_썀.lq.비) != 0) {
            defaultWidth = 0;
        }
        int defaultStyle;
        if (writer != null) {
            defaultStyle = 0;
        } else {
            defaultStyle = 15;
        }
        // Each pass covers the widest run from column on where flags, style and width all stay
        // constant. This is the smallest of the three run ends. With flags constant to 10, style
        // to 5 and width to 20, the span is column..5 and the next pass starts at 6.
        while (column <= 16383) {
            int flagsFirst, flagsLast, flags;
            bti.븹(column, out flagsFirst, out flagsLast, out flags);
            int styleFirst, styleLast;
            sg_졝 style;
            btk.븹(column, out styleFirst, out styleLast, out style);
            int widthFirst, widthLast, width;
            btj.븹(column, out widthFirst, out widthLast, out width);
            int lastColumn = flagsLast;
            if (styleLast < lastColumn) {
                lastColumn = styleLast;
            }
            if (widthLast < lastColumn) {
                lastColumn = widthLast;
            }
            // A span is emitted when it differs from the defaults. On the record path it is also
            // emitted when the span reaches column 255 with a style other than bvi.비(), or when
            // btp is set (&& binds tighter than ||).
            if (flags != (ushort)defaultFlags || width != defaultWidth || ((sg_옡<sg_졝, sg_졝.xc>)style).뻈() != defaultStyle || recordWriter != null && (lastColumn >= 255 && (object)style != (object)bvi.비() || btp)) {
                if (writer != null) {
                    if (!wroteCols) {
                        writer.븹("cols");
                        wroteCols = true;
                    }
                    writer.븹("col");
                    writer.빏("min", column + 1);
                    writer.빏("max", lastColumn + 1);
                    // Widths are stored in 1/256 units and written as character widths.
                    writer.비("width", width * 0.00390625);
                    if (((sg_옡<sg_졝, sg_졝.xc>)style).뻈() != 0) {
                        writer.빏("style", ((sg_옡<sg_졝, sg_졝.xc>)style).뻈());
                    }
                    if ((flags & 8) != 0) {
                        writer.빚("hidden", true);
                    }
                    if ((flags & 64) != 0) {
                        writer.빚("bestFit", true);
                    }
                    if ((flags & 32) != 0) {
                        writer.빚("customWidth", true);
                    }
                    if ((flags & 128) != 0) {
                        writer.빚("phonetic", true);
                    }
                    // The low three bits of flags hold the outline level. Bits 8, 16, 32, 64 and
                    // 128 mark hidden, collapsed, customWidth, bestFit and phonetic.
                    if ((flags & 7) != 0) {
                        writer.빏("outlineLevel", flags & 7);
                    }
                    if ((flags & 16) != 0) {
                        writer.빚("collapsed", true);
                    }
                    writer.븹();
                } else {
                    // Only spans that start at or below column 255 produce a record. A span
                    // reaching 255 ends the loop, so later columns are never visited on this path.
                    if (column <= 255) {
                        this.븹(recordWriter, column, lastColumn, flags, width, ((sg_옡<sg_졝, sg_졝.xc>)style).뻈());
                    }
                    if (lastColumn >= 255) {
                        break;
                    }
                }
            }
            column = lastColumn + 1;
        }
        // The cols wrapper is closed only if at least one col was written, which also means the
        // XML writer was in use.
        if (wroteCols) {
            writer.븹();
        }
    }
    
    private void 븹(sg_쎂 recordWriter, int firstColumn, int lastColumn, int flags, int width, int styleIndex)
    {
        recordWriter.비(sg_쎂.qg.뼶);
        // A last column of 255 or beyond is recorded as 256. Width is capped at 65535 before it is
        // written.
        if (lastColumn >= 255) {
            lastColumn = 256;
        }
        ((sg_썷)recordWriter).빚(firstColumn);
        ((sg_썷)recordWriter).빚(lastColumn);
        ((sg_썷)recordWriter).빚(System.Math.Min(width, 65535));
        ((sg_썷)recordWriter).빚(styleIndex);
        // The flags are repacked: outline level into bits 8–10, then hidden 1, customWidth 2,
        // bestFit 4, phonetic 8 and collapsed 4096. For flags 42 (level 2, hidden, customWidth),
        // options is 0x203.
        int options = (flags & 7) << 8;
        if ((flags & 8) != 0) {
            options |= 1;
        }
        if ((flags & 32) != 0) {
            options |= 2;
        }
        if ((flags & 64) != 0) {
            options |= 4;
        }
        if ((flags & 128) != 0) {
            options |= 8;
        }
        if ((flags & 16) != 0) {
            options |= 4096;
        }
        ((sg_썷)recordWriter).빚(options);
        ((sg_썷)recordWriter).빚(0);
        recordWriter.빏();
    }
    
    private void 븹(sg_셆 reader)
    {
        sg_썀.mq state;
        state = new sg_썀.mq();
        state.cqc = reader;
        state.비 = this;
        int count;
        // A count attribute, when present, is passed to btt.비 before any child is read.
        if (state.cqc.븹("count", out count)) {
            btt.비(count);
        }
        state.빏 = default(sg_읠);
        state.빚 = false;
        state.cqc.븹(new sg_식(state.븹));
        // btt.븹() is called only if the callback set state.빚 while reading.
        if (state.빚) {
            btt.븹();
        }
    }
    
    private void 빚(sg_셑 writer)
    {
        btt.븹(writer);
    }
    
    private static sg_썀.hk 븹(sg_셆 reader, sg_썋.썷 valueReader)
    {
        reader.븹(false);
        // The cell type is recognised by its first character plus either its length or a full
        // string match. Single-letter n, s, b and e map directly.
        switch (reader.auf.뽁())
        {
        case 'n':
            if (reader.auf.뼠() == 1)
            {
                return sg_썀.hk.븹;
            }
            break;
        case 's':
            if (reader.auf.뼠() == 1)
            {
                return sg_썀.hk.빰;
            }
            // "str" and "inlineStr" call valueReader.빻() before returning their type.
            if (reader.auf.비("str"))
            {
                valueReader.빻();
                return sg_썀.hk.빻;
            }
            break;
        case 'b':
            if (reader.auf.뼠() == 1)
            {
                return sg_썀.hk.빏;
            }
            break;
        case 'e':
            if (reader.auf.뼠() == 1)
            {
                return sg_썀.hk.빚;
            }
            break;
        case 'i':
            if (reader.auf.비("inlineStr"))
            {
                valueReader.빻();
                return sg_썀.hk.빥;
            }
            break;
        }
        // Any value not matched falls through to reader.뻴() and is given the same result as "n".
        reader.뻴();
        return sg_썀.hk.븹;
    }
}
