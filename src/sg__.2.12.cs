/*
 * Reads and writes a sheet's XML parts. ReadWorksheet and ReadChartsheet create a state object
 * holding the reader and this sheet, then pass that object's method to the reader wrapped in sg_ャ.
 * Most Read helpers below follow the same pattern. WriteWorksheet and WriteChartsheet write the
 * root element, call the paired Write helpers one after another, and then end the root.
 * ReadSheetData pulls row and c nodes itself and stores each cell's style, formula and value.
 * Shared formulas are either spread over their ref range through SetFormulaRange or kept in a list
 * by their si index for later cells.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class sg_呝 : sg_悀, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, sg_誃, ITab, sg_粂<sg_呝>
{
    /// <summary>
    /// Compares rowFlags.ꊈ(1048575) with rowFlags.ꆙ(), and only when they differ passes index 0 and
    /// the first value to rowFlags.鳮. ColumnFlags gets the same treatment. WriteWorksheet calls
    /// this before writing anything, so whatever it changes is in place when
    /// WriteSheetFormatProperties reads rowFlags.ꆙ() and ColumnFlags.ꆙ().
    /// </summary>
    internal void SyncDefaultRowSettings()
    {
        // 65535 ^ 256 is 65279. The row comparison therefore ignores bit 256 and every bit above
        // the low sixteen, so values differing only in bit 256 leave rowFlags untouched.
        const int mask = 65535 ^ 256;
        if ((rowFlags.ꊈ(1048575) & mask) != (rowFlags.ꆙ() & mask))
            rowFlags.鳮((sg_呝)null, 0, rowFlags.ꊈ(1048575));
        // ColumnFlags is compared with no mask, so any differing bit triggers the call.
        if (ColumnFlags.ꊈ(1048575) != ColumnFlags.ꆙ())
            ColumnFlags.鳮((sg_呝)null, 0, ColumnFlags.ꊈ(1048575));
    }

    /// <summary>
    /// Keeps only the low seven bits of record.ꨀ(16), giving 0 to 127. The record is ignored unless
    /// the result lies between 8 and 63. For example, 200 &amp; 127 = 72, which is out of range, so
    /// Protection stays as it was.
    /// </summary>
    internal void ReadTabColor(sg_姷 record)
    {
        int num = record.ꨀ(16) & 127;
        if (num < 8 || num > 63)
            return;
        // Only a value that passed the range test reaches sg_涒.黌, and its result replaces
        // Protection.
        Protection = sg_涒.黌(num);
    }

    /// <summary>
    /// sheetType is set to Chart before the reader starts, so it is already Chart while
    /// ChartsheetReadState handles the children. WriteSheetProtection later tests this field to
    /// choose the content attribute over sheet and to leave out scenarios.
    /// </summary>
    internal void ReadChartsheet(sg_턶 reader)
    {
        sg_呝.ChartsheetReadState dLWrapper = new sg_呝.ChartsheetReadState();
        dLWrapper.reader = reader;
        dLWrapper.鷝 = this;
        sheetType = SheetType.Chart;
        dLWrapper.reader.鳮("chartsheet", sg_콘.뽹, new sg_ャ(dLWrapper.鳮));
    }

    /// <summary>
    /// Output order is sheetPr, sheetViews, the protection element, pageMargins, the two page-setup
    /// calls, and then drawing. Moving a call moves that element in the file.
    /// </summary>
    internal void WriteChartsheet(sg_툥 writer)
    {
        XmlWriter xmlWriter = writer.ꆙ();
        xmlWriter.WriteStartElement("chartsheet", sg_콘.bac);
        // Declares the r prefix on the root. WriteDrawing later writes its id attribute with
        // prefix r and a null namespace, which XmlWriter resolves through this declaration.
        xmlWriter.WriteAttributeString("xmlns", "r", (string)null, sg_콘.뜒);
        this.WriteChartsheetProperties(writer);
        this.WriteChartsheetViews(writer);
        this.WriteChartsheetProtection(writer);
        this.WritePageMargins(writer);
        // The first page-setup call passes true as its third argument here, while WriteWorksheet
        // passes false at the matching point.
        this.GetPageSetUp().鳮(writer, (string)null, true);
        this.GetPageSetUp().鳮(writer, (string)null);
        this.WriteDrawing(writer);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// isCalculating is true only while the worksheet element is being read. An exception thrown by
    /// the reader skips the reset at the end.
    /// </summary>
    internal void ReadWorksheet(sg_턶 reader, bool selected, sg_卮.kg context)
    {
        sg_呝.WorksheetChildReader dLWrapper = new sg_呝.WorksheetChildReader();
        dLWrapper.reader = reader;
        dLWrapper.鷝 = this;
        dLWrapper.黌 = context;
        base.ꆙ(true);
        // The selected argument goes to isSelected2. That is a separate field from isSelected,
        // which WriteSheetProperties and WritePageSetUpProperties read.
        this.isSelected2 = selected;
        this.isCalculating = true;
        // SyncWindowInfos and reader.黌() both run before the worksheet element's callback is
        // registered.
        this.SyncWindowInfos();
        dLWrapper.reader.黌();
        dLWrapper.reader.鳮("worksheet", sg_콘.뽹, new sg_ャ(dLWrapper.鳮));
        this.isCalculating = false;
    }

    /// <summary>
    /// Hands the reader a callback bound to this sheet through ExtLstReadState.
    /// </summary>
    private void ReadExtensionsList(sg_턶 reader)
    {
        sg_呝.ExtLstReadState dLWrapper = new sg_呝.ExtLstReadState();
        dLWrapper.reader = reader;
        dLWrapper.sheet = this;
        dLWrapper.reader.黌(new sg_ャ(dLWrapper.鳮));
    }

    /// <summary>
    /// Writes nothing unless writer.鷝() returns true. The element names extLst, ext and
    /// x14:conditionalFormattings are passed first, then writer.黌().鳮 writes the content. Three
    /// writer.ꍷ() calls follow, one for each of the three names. Adding an element here needs a
    /// matching extra call.
    /// </summary>
    private void WriteExtensionsList(sg_툥 writer)
    {
        if (!writer.鷝())
            return;
        writer.鷝("extLst");
        writer.鷝("ext");
        // The x14 prefix is declared on ext, so the conditionalFormattings element that follows
        // can use it.
        writer.ꆙ().WriteAttributeString("xmlns", "x14", (string)null, sg_콘.덖);
        // The uri attribute is a fixed string, written exactly as given.
        writer.鷝("uri", "{78C0D931-6437-407d-A8EE-F0AAD7539E65}");
        writer.ꂪ("x14", "conditionalFormattings");
        writer.黌().鳮(writer);
        writer.ꍷ();
        writer.ꍷ();
        writer.ꍷ();
    }

    /// <summary>
    /// The order of the calls below sets the order of the worksheet's child elements in the output.
    /// </summary>
    internal void WriteWorksheet(sg_툥 writer)
    {
        this.SyncDefaultRowSettings();
        XmlWriter xmlWriter = writer.ꆙ();
        xmlWriter.WriteStartElement("worksheet", sg_콘.뽹);
        xmlWriter.WriteAttributeString("xmlns", "r", (string)null, sg_콘.뜒);
        this.WriteSheetProperties(writer);
        this.WriteDimension(writer);
        this.WriteSheetViews(writer);
        this.WriteSheetFormatProperties(writer);
        // Passing a null record selects the XML path of WriteColumns and disables its
        // binary-record branch.
        this.WriteColumns(writer, (sg_姷)null);
        this.궼(writer);
        this.WriteSheetProtection(writer);
        this.WriteAutoFilter(writer);
        this.WriteMergeCells(writer);
        this.mergeCells.鳮(writer);
        this.dataValidations.鳮(writer);
        this.noteTable.鳮(writer);
        this.GetPageSetUp().鳮(writer);
        this.WritePageMargins(writer);
        this.GetPageSetUp().鳮(writer, (string)null, false);
        this.GetPageSetUp().鳮(writer, (string)null);
        this.printOptions.鳮(writer, true);
        this.viewSettings.鳮(writer, false);
        this.WriteDrawing(writer);
        // The extension list is written last, just before the worksheet root is ended.
        this.WriteExtensionsList(writer);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Registers two callbacks from SheetPropertiesReadState on the reader, one through 鳮 and one
    /// through 黌.
    /// </summary>
    private void ReadChartsheetProperties(sg_턶 reader)
    {
        sg_呝.SheetPropertiesReadState dLWrapper = new sg_呝.SheetPropertiesReadState();
        dLWrapper.reader = reader;
        dLWrapper.sheet = this;
        dLWrapper.reader.鳮(new sg_ャ(dLWrapper.鳮));
        dLWrapper.reader.黌(new sg_ャ(dLWrapper.鷝));
    }

    /// <summary>
    /// For a chart sheet, sheetPr is always written, even with no children. tabColor is added only
    /// when both Protection.ꕕ() and Protection.ꊈ() return false.
    /// </summary>
    private void WriteChartsheetProperties(sg_툥 writer)
    {
        bool num = !this.Protection.ꕕ() && !this.Protection.ꊈ();
        writer.鷝("sheetPr");
        if (num)
            writer.鳮("tabColor", Protection, false);
        writer.ꍷ();
    }

    private void ReadChartsheetViews(sg_턶 reader)
    {
        // Chart sheets read views through the same code as worksheets.
        this.ReadSheetViews(reader);
    }

    private void WriteChartsheetViews(sg_툥 writer)
    {
        this.WriteSheetViews(writer);
    }

    private void ReadChartsheetProtection(sg_턶 reader)
    {
        // Chart sheets read protection through the same code as worksheets.
        this.ReadSheetProtection(reader);
    }

    private void WriteChartsheetProtection(sg_툥 writer)
    {
        this.WriteSheetProtection(writer);
    }

    private void ReadSheetProperties(sg_턶 reader)
    {
        sg_呝.SheetPrChildReader dLWrapper = new sg_呝.SheetPrChildReader();
        dLWrapper.reader = reader;
        dLWrapper.sheet = this;
        dLWrapper.reader.鳮(new sg_ャ(dLWrapper.鳮));
        dLWrapper.reader.黌(new sg_ャ(dLWrapper.鷝));
    }

    /// <summary>
    /// WriteSheetProperties leaves sheetPr out entirely when nothing would go into it. That means
    /// isRightToLeft and isCompact are false, there is no tab colour, none of the outline settings
    /// in num2 applies, num3 is false, and no code name is due.
    /// </summary>
    private void WriteSheetProperties(sg_툥 writer)
    {
        bool num1 = !this.Protection.ꕕ() && !this.Protection.ꊈ();
        // num2 is true if HasOutline is set, if SummaryRowBelow or SummaryColumnRight is false, or
        // if sheetOptions.꺫() is false. Each of these becomes one attribute of outlinePr.
        bool num2 = this.windowOptions.HasOutline || !this.windowOptions.SummaryRowBelow || (!this.windowOptions.SummaryColumnRight || !this.sheetOptions.꺫());
        // num3 is true when isSelected is false or FitToPagesEnabled is true.
        // WritePageSetUpProperties writes exactly these two values, as autoPageBreaks and
        // fitToPage.
        bool num3 = !this.isSelected || this.GetPageSetUp().FitToPagesEnabled;
        // This early-exit test repeats every condition checked below. A new child or attribute
        // must be added here as well, or it will never be written when it is the only one present.
        if (!this.isRightToLeft && !this.isCompact && (!num1 && !num2) && (!num3 && (this.SheetName.ꆙ() || !writer.ꂪ().bae())))
            return;
        writer.鷝("sheetPr");
        if (this.isRightToLeft)
            writer.鳮("transitionEvaluation", true);
        if (this.isCompact)
            writer.鳮("transitionEntry", true);
        // Uses the same code-name test as the early exit above. SheetName is passed by reference.
        if (!this.SheetName.ꆙ() && writer.ꂪ().bae())
            writer.鳮("codeName", ref this.SheetName);
        if (num1)
            writer.鳮("tabColor", Protection, false);
        if (num2)
            this.WriteOutlineProperties(writer);
        if (num3)
            this.WritePageSetUpProperties(writer);
        writer.ꍷ();
    }

    /// <summary>
    /// After the callback is registered, reader.옂() is called.
    /// </summary>
    private void ReadPageSetUpProperties(sg_턶 reader)
    {
        sg_呝.PageSetUpPrReader dLWrapper = new sg_呝.PageSetUpPrReader();
        dLWrapper.reader = reader;
        dLWrapper.鷝 = this;
        dLWrapper.reader.鳮(new sg_ャ(dLWrapper.鳮));
        dLWrapper.reader.옂();
    }

    private void WritePageSetUpProperties(sg_툥 writer)
    {
        writer.鷝("pageSetUpPr");
        writer.鷝("autoPageBreaks", this.isSelected);
        writer.黌("fitToPage", this.GetPageSetUp().FitToPagesEnabled);
        writer.ꍷ();
    }

    private void ReadOutlineProperties(sg_턶 reader)
    {
        sg_呝.OutlinePrReader dLWrapper = new sg_呝.OutlinePrReader();
        dLWrapper.reader = reader;
        dLWrapper.鷝 = this;
        dLWrapper.reader.鳮(new sg_ャ(dLWrapper.鳮));
    }

    /// <summary>
    /// The four attributes correspond to the four values that make num2 true in
    /// WriteSheetProperties.
    /// </summary>
    private void WriteOutlineProperties(sg_툥 writer)
    {
        writer.鷝("outlinePr");
        writer.黌("applyStyles", this.windowOptions.HasOutline);
        writer.鷝("summaryBelow", this.windowOptions.SummaryRowBelow);
        writer.鷝("summaryRight", this.windowOptions.SummaryColumnRight);
        writer.鷝("showOutlineSymbols", this.sheetOptions.꺫());
        writer.ꍷ();
    }

    /// <summary>
    /// The state fields start as zero or null, so attributes missing from the element stay at those
    /// values. After the read, sg_껬.鳮 builds a result from Book, the hash, salt, spin count and the
    /// other read values. That result replaces autoFilter even when no attribute was present.
    /// </summary>
    private void ReadSheetProtection(sg_턶 reader)
    {
        sg_呝.SheetProtectionReadState dLWrapper = new sg_呝.SheetProtectionReadState();
        dLWrapper.reader = reader;
        dLWrapper.鷝 = this;
        dLWrapper.黌 = 0;
        dLWrapper.龻 = (string) null;
        dLWrapper.hashValue = (string) null;
        dLWrapper.saltValue = (string) null;
        dLWrapper.spinCount = 0U;
        dLWrapper.reader.鳮(new sg_ャ(dLWrapper.鳮));
        this.autoFilter = sg_껬.鳮(this.Book, dLWrapper.龻, dLWrapper.hashValue, dLWrapper.saltValue, dLWrapper.spinCount, dLWrapper.黌);
    }

    /// <summary>
    /// Writes nothing unless IsFrozen is true. The autoFilter object writes its own attributes
    /// first, and only when it is non-null and its 龻() returns true.
    /// </summary>
    private void WriteSheetProtection(sg_툥 writer)
    {
        if (!this.IsFrozen)
            return;
        writer.鷝("sheetProtection");
        if (this.autoFilter != null && this.autoFilter.龻())
            this.autoFilter.鳮(writer, false);
        // A chart sheet writes content instead of sheet and leaves out scenarios. Both kinds of
        // sheet write objects.
        bool flag = this.sheetType == SheetType.Chart;
        writer.鳮(flag ? "content" : "sheet", true);
        writer.鳮("objects", true);
        if (!flag)
            writer.鳮("scenarios", true);
        writer.ꍷ();
    }

    /// <summary>
    /// UpdateAutoFilterActive runs after both callbacks have been registered and run through the
    /// reader.
    /// </summary>
    private void ReadAutoFilter(sg_턶 reader)
    {
        sg_呝.AutoFilterReader dLWrapper = new sg_呝.AutoFilterReader();
        dLWrapper.reader = reader;
        dLWrapper.sheet = this;
        dLWrapper.reader.鳮(new sg_ャ(dLWrapper.鳮));
        dLWrapper.reader.黌(new sg_ャ(dLWrapper.鷝));
        this.UpdateAutoFilterActive();
    }

    /// <summary>
    /// Despite the name, this writes nothing of its own. It hands the writer to drawingLayer, and
    /// does nothing when drawingLayer is null.
    /// </summary>
    private void WriteAutoFilter(sg_툥 writer)
    {
        if (this.drawingLayer == null)
            return;
        this.drawingLayer.鳮(writer);
    }

    /// <summary>
    /// MoveToAttribute returns false when the element has no ref attribute. In that case reader.ꂪ()
    /// is called before the range is read.
    /// </summary>
    private void ReadDimension(sg_턶 reader)
    {
        if (!reader.룰().MoveToAttribute("ref"))
            reader.ꂪ();
        global::CellRange range;
        reader.鳮(out range);
        // The range's ꠢ() result becomes RowLimit and its ꂪ() result becomes ColumnLimit.
        this.RowLimit = range.ꠢ();
        this.ColumnLimit = range.ꂪ();
    }

    private void WriteDimension(sg_툥 writer)
    {
        writer.鷝("dimension");
        // usedRange2 is passed by reference as the ref value.
        writer.鳮("ref", ref this.usedRange2);
        writer.ꍷ();
    }

    private void ReadPageMargins(sg_턶 reader)
    {
        sg_呝.PageMarginsReadState dLWrapper = new sg_呝.PageMarginsReadState();
        dLWrapper.reader = reader;
        dLWrapper.鷝 = this;
        dLWrapper.reader.鳮(new sg_ャ(dLWrapper.鳮));
    }

    /// <summary>
    /// Writes the six margins from GetPageSetUp() in the order left, right, top, bottom, header,
    /// footer. Right and top come from the members 노 and 뉧.
    /// </summary>
    private void WritePageMargins(sg_툥 writer)
    {
        writer.鷝("pageMargins");
        writer.黌("left", this.GetPageSetUp().LeftMarginInches);
        writer.黌("right", this.GetPageSetUp().노);
        writer.黌("top", this.GetPageSetUp().뉧);
        writer.黌("bottom", this.GetPageSetUp().BottomMarginInches);
        writer.黌("header", this.GetPageSetUp().HeaderMarginInches);
        writer.黌("footer", this.GetPageSetUp().FooterMarginInches);
        writer.ꍷ();
    }

    private void ReadDrawing(sg_턶 reader)
    {
        sg_呝.DrawingReadState dLWrapper = new sg_呝.DrawingReadState();
        dLWrapper.reader = reader;
        dLWrapper.鷝 = this;
        dLWrapper.reader.鳮(new sg_ャ(dLWrapper.鳮));
        dLWrapper.reader.옂();
    }

    /// <summary>
    /// Writes nothing when drawings is null or empty. The string from writer.ꊈ() is used twice:
    /// once as the r:id attribute and once as an argument to writer.鳮, together with the drawing
    /// relationship type, the content type and this.鳮 as the callback. The same string therefore
    /// links the attribute to that call.
    /// </summary>
    private void WriteDrawing(sg_툥 writer)
    {
        if (this.drawings == null || this.drawings.Count == 0)
            return;
        writer.鷝("drawing");
        string str = writer.ꊈ();
        writer.ꆙ().WriteAttributeString("r", "id", (string)null, str);
        writer.鳮(writer.ꂪ().꾚(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing", "application/vnd.openxmlformats-officedocument.drawing+xml", str, new Action<sg_툥>(this.鳮));
        writer.ꍷ();
    }

    private void ReadSheetViews(sg_턶 reader)
    {
        sg_呝.SheetViewsReadState dLWrapper = new sg_呝.SheetViewsReadState();
        dLWrapper.reader = reader;
        dLWrapper.黌 = this;
        dLWrapper.鷝 = 0;
        dLWrapper.reader.鷝(new sg_ャ(dLWrapper.鳮));
    }

    /// <summary>
    /// Passes this sheet to each window info, in index order. When there are no window infos, an
    /// empty sheetViews element is still written.
    /// </summary>
    private void WriteSheetViews(sg_툥 writer)
    {
        writer.鷝("sheetViews");
        for (int index = 0; index < this.windowInfos.鳮(); ++index)
            this.windowInfos.鷝(index).鳮(writer, this);
        writer.ꍷ();
    }

    /// <summary>
    /// Copies rowFlags.ꆙ() and columnFlags.ꆙ() into the state object as 16-bit flag values. After
    /// the read, whatever the callback left in them is stored back with ꍷ, so attributes absent
    /// from the element keep the old defaults. The ushort casts drop higher bits; for example,
    /// 0x10020 becomes 0x20.
    /// </summary>
    private void ReadSheetFormatProperties(sg_턶 reader)
    {
        sg_呝.SheetFormatReadState dLWrapper = new sg_呝.SheetFormatReadState();
        dLWrapper.reader = reader;
        dLWrapper.黌 = this;
        dLWrapper.rowFlags = (sg_呝.ExtendedColumnFlags) (ushort) rowFlags.ꆙ();
        dLWrapper.龻 = (sg_呝.ColumnFlags2) (ushort) columnFlags.ꆙ();
        dLWrapper.鷝 = false;
        dLWrapper.reader.鳮(new sg_ャ(dLWrapper.鳮));
        rowFlags.ꍷ((int) (ushort) dLWrapper.rowFlags);
        columnFlags.ꍷ((int) (ushort) dLWrapper.龻);
    }

    private void WriteSheetFormatProperties(sg_툥 writer)
    {
        writer.鷝("sheetFormatPr");
        // When 셗() has ColumnFlags2.鷝 set, defaultColWidth is written as 0. Otherwise it is
        // written only if hasSelectionRange is true, as ColumnFormats.ꆙ() times 1/256; for
        // example, 2304 becomes 9.0.
        if ((this.셗() & (sg_呝.ColumnFlags2.鷝)) != (sg_呝.ColumnFlags2) 0)
            writer.鳮("defaultColWidth", 0);
        else if (this.hasSelectionRange)
            writer.黌("defaultColWidth", (double) this.ColumnFormats.ꆙ() * 0.00390625);
        // defaultRowHeight is ColumnFlags.ꆙ() divided by 20, so 300 becomes 15.0. ReadSheetData
        // goes the other way, multiplying a row's ht by 20 and rounding.
        writer.黌("defaultRowHeight", (double) this.ColumnFlags.ꆙ() / 20.0);
        // The four flag attributes below are always passed, whether each flag is set or not.
        sg_呝.ExtendedColumnFlags rj = (sg_呝.ExtendedColumnFlags) (ushort) rowFlags.ꆙ();
        writer.黌("customHeight", (rj & (sg_呝.ExtendedColumnFlags.龻)) != (sg_呝.ExtendedColumnFlags) 0);
        writer.黌("zeroHeight", (rj & (sg_呝.ExtendedColumnFlags.鷝)) != (sg_呝.ExtendedColumnFlags) 0);
        writer.黌("thickTop", (rj & (sg_呝.ExtendedColumnFlags.BestFit)) != (sg_呝.ExtendedColumnFlags) 0);
        writer.黌("thickBottom", (rj & (sg_呝.ExtendedColumnFlags.Phonetic)) != (sg_呝.ExtendedColumnFlags) 0);
        // Outline levels are stored one higher than they are written. A stored 3 is written as 2,
        // and a stored 0 leaves the attribute out.
        int num2 = this.windowOptions.鷝();
        if (num2 != 0)
            writer.鳮("outlineLevelRow", num2 - 1);
        int num4 = this.windowOptions.鳮();
        if (num4 != 0)
            writer.鳮("outlineLevelCol", num4 - 1);
        writer.ꍷ();
    }

    /// <summary>
    /// The column counter in the state object starts at 0 before the callback is registered.
    /// </summary>
    private void ReadColumns(sg_턶 reader)
    {
        sg_呝.ColumnsReadState dLWrapper = new sg_呝.ColumnsReadState();
        dLWrapper.reader = reader;
        dLWrapper.鷝 = this;
        dLWrapper.黌 = 0;
        dLWrapper.reader.鷝(new sg_ャ(dLWrapper.鳮));
    }

    /// <summary>
    /// Walks columns 0 to 16383 in runs. A non-null writer produces col elements. A null writer
    /// with a non-null record produces binary records and stops at the first emitted run that
    /// reaches column 255. Each run is compared with the default flags, width and style, and only a
    /// run that differs is emitted.
    /// </summary>
    private void WriteColumns(sg_툥 writer, sg_姷 record)
    {
        int column = 0;
        bool flag = false;
        sg_呝.ColumnFlags2 defaultFlags = this.셗();
        int defaultWidth = ColumnFormats.ꆙ();
        // Matches WriteSheetFormatProperties: when the default flags carry ColumnFlags2.鷝, the
        // default width compared against is 0.
        if ((defaultFlags & (sg_呝.ColumnFlags2.鷝)) != (sg_呝.ColumnFlags2) 0)
            defaultWidth = 0;
        // A run's style index is compared against 15 on the record path and against 0 on the XML
        // path.
        int defaultStyle = writer == null ? 15 : 0;
        while (column <= 16383)
        {
            int flagsStart;
            int flagsEnd;
            int flags;
            // Each of the three stores reports the run that contains column, as a start, an end
            // and a value.
            columnFlags.鳮(column, out flagsStart, out flagsEnd, out flags);
            int styleStart;
            int styleEnd;
            sg_땵 style;
            cellStyles.鳮(column, out styleStart, out styleEnd, out style);
            int widthStart;
            int widthEnd;
            int width;
            ColumnFormats.鳮(column, out widthStart, out widthEnd, out width);
            // The run ends at the smallest of the three ends, so flags, style and width are
            // constant over [column, last]. For example, flag run 0–9, style run 0–4 and width run
            // 0–20 give last = 4, and the next pass starts at 5.
            int last = flagsEnd;
            if (styleEnd < last)
                last = styleEnd;
            if (widthEnd < last)
                last = widthEnd;
            // On the record path a run is also emitted when it reaches column 255 or beyond with a
            // style other than Owner.ccd(). It is also emitted whenever hasSelectionRange is true,
            // even if it matches every default.
            if (flags != (int) (ushort) defaultFlags || width != defaultWidth || (style.㝬() != defaultStyle || record != null && (last >= 255 && (object) style != (object) this.Owner.ccd() || this.hasSelectionRange)))
            {
                if (writer != null)
                {
                    // The cols wrapper is started only at the first emitted run. If no run differs
                    // from the defaults, no cols element appears at all.
                    if (!flag)
                    {
                        writer.鷝("cols");
                        flag = true;
                    }
                    writer.鷝("col");
                    // min and max are one-based and inclusive, so the run 0–4 is written as min 1
                    // and max 5.
                    writer.鳮("min", column + 1);
                    writer.鳮("max", last + 1);
                    // Width is stored in 1/256 units; for example, 2560 is written as 10.0.
                    writer.黌("width", (double) width * 0.00390625);
                    if (style.㝬() != 0)
                        writer.鳮("style", style.㝬());
                    // Flag bits map as follows: 8 is hidden, 64 is bestFit, 32 is customWidth, 128
                    // is phonetic, 16 is collapsed, and the low three bits hold the outline level
                    // from 0 to 7.
                    if ((flags & 8) != 0)
                        writer.鳮("hidden", true);
                    if ((flags & 64) != 0)
                        writer.鳮("bestFit", true);
                    if ((flags & 32) != 0)
                        writer.鳮("customWidth", true);
                    if ((flags & 128) != 0)
                        writer.鳮("phonetic", true);
                    if ((flags & 7) != 0)
                        writer.鳮("outlineLevel", flags & 7);
                    if ((flags & 16) != 0)
                        writer.鳮("collapsed", true);
                    writer.ꍷ();
                }
                else
                {
                    // A run that starts past column 255 produces no record. A run that matches the
                    // defaults never reaches this break, so the loop can continue up to 16383.
                    if (column <= (int) byte.MaxValue)
                        this.WriteColumnInfoRecord(record, column, last, flags, width, style.㝬());
                    if (last >= (int) byte.MaxValue)
                        break;
                }
            }
            column = last + 1;
        }
        // On the record path flag never becomes true, so this return keeps writer.ꍷ() from being
        // called on a null writer.
        if (!flag)
            return;
        writer.ꍷ();
    }

    /// <summary>
    /// Any lastColumn of 255 or more is written as 256. Then the method writes first column, last
    /// column, width, style, an option word and a trailing 0, and finishes with record.Ꙅ().
    /// </summary>
    private void WriteColumnInfoRecord(sg_姷 record, int firstColumn, int lastColumn, int flags, int width, int style)
    {
        record.鳮(sg_姷.RecordType.노);
        if (lastColumn >= (int) byte.MaxValue)
            lastColumn = (int) byte.MaxValue + 1;
        record.딴(firstColumn);
        record.딴(lastColumn);
        record.딴(width);
        record.딴(style);
        // The outline level moves from bits 0–2 up to bits 8–10. hidden becomes 1, customWidth 2,
        // bestFit 4, phonetic 8 and collapsed 4096. For example, flags 42 (8 | 32 | 2) give 512 |
        // 1 | 2 = 515.
        int a = (flags & 7) << 8;
        if ((flags & 8) != 0)
            a |= 1;
        if ((flags & 32) != 0)
            a |= 2;
        if ((flags & 64) != 0)
            a |= 4;
        if ((flags & 128) != 0)
            a |= 8;
        if ((flags & 16) != 0)
            a |= 4096;
        record.딴(a);
        record.딴(0);
        record.Ꙅ();
    }

    /// <summary>
    /// When the count attribute is present, its value goes to pageBreaks.黌 before the children are
    /// read. After the read, pageBreaks.黌() runs only if the state object's 龻 flag has become true.
    /// </summary>
    private void ReadMergeCells(sg_턶 reader)
    {
        sg_呝.MergeCellReader wbpcellsWrapper = new sg_呝.MergeCellReader();
        wbpcellsWrapper.Reader = reader;
        wbpcellsWrapper.鷝 = this;
        int num;
        if (wbpcellsWrapper.Reader.鷝("count", out num))
            this.pageBreaks.黌(num);
        wbpcellsWrapper.黌 = default(global::CellRange);
        wbpcellsWrapper.龻 = false;
        wbpcellsWrapper.Reader.黌(new sg_ャ(wbpcellsWrapper.鳮));
        if (!wbpcellsWrapper.龻)
            return;
        this.pageBreaks.黌();
    }

    private void WriteMergeCells(sg_툥 writer)
    {
        this.pageBreaks.鳮(writer);
    }

    /// <summary>
    /// Switches on the char from ꑦ(). b, e, n and s are accepted only when ꜳ() is 1, while
    /// inlineStr and str are matched through ꂪ and also call value.웱(). Any other text calls
    /// reader.ꂪ() and returns StepKind.鳮, the same kind that n returns.
    /// </summary>
    private static sg_呝.StepKind ReadCellType(sg_턶 reader, sg_啌.NumberResult value)
    {
        reader.鳮(false);
        switch (((AttributeReader) reader).ꊈ.ꑦ())
        {
            case 'b':
                if (((AttributeReader) reader).ꊈ.ꜳ() == 1)
                    return sg_呝.StepKind.黌;
                break;
            case 'e':
                if (((AttributeReader) reader).ꊈ.ꜳ() == 1)
                    return sg_呝.StepKind.龻;
                break;
            case 'i':
                if (((AttributeReader) reader).ꊈ.ꂪ("inlineStr"))
                {
                    value.웱();
                    return sg_呝.StepKind.Stage4;
                }
                break;
            case 'n':
                if (((AttributeReader) reader).ꊈ.ꜳ() == 1)
                    return sg_呝.StepKind.鳮;
                break;
            case 's':
                if (((AttributeReader) reader).ꊈ.ꜳ() == 1)
                    return sg_呝.StepKind.Stage5;
                if (((AttributeReader) reader).ꊈ.ꂪ("str"))
                {
                    value.웱();
                    return sg_呝.StepKind.Stage6;
                }
                break;
        }
        reader.ꂪ();
        return sg_呝.StepKind.鳮;
    }

    /// <summary>
    /// Pulls nodes directly instead of registering a callback. Each row element sets row flags,
    /// height and style, then each c element inside it sets the cell's style, formula and value.
    /// row and column start at -1 and are incremented once per element, so a row or cell without r
    /// takes the next position. An r attribute sets the position, and later elements count on from
    /// there. Reading stops at the sheetData end tag or at EOF.
    /// </summary>
    private void ReadSheetData(sg_턶 reader, bool applySharedToRange)
    {
        XmlReader xml = reader.룰();
        // Carries a shared-string index from the v element to the storage step of the same cell.
        int sharedStringIndex = 0;
        int row = -1;
        // formulaRef, formulaType, inputCell1 and inputCell2 live outside the loops. formulaType
        // is reset at each f element, and hasRef is reset per cell, but formulaRef and the input
        // cells keep earlier values until another f element sets them.
        global::CellRange formulaRef = default(global::CellRange);
        sg_呝.StateKind formulaType = sg_呝.StateKind.鳮;
        CellReference inputCell1 = default(CellReference);
        CellReference inputCell2 = default(CellReference);
        sg_啌.NumberResult value = new sg_啌.NumberResult(false);
        NumberParser formulaText = new NumberParser(reader.ꍷ(), 31);
        // Created on first use and indexed by a shared formula's si value.
        List<sg_啌.ArgumentInfo> sharedFormulas = (List<sg_啌.ArgumentInfo>) null;
        int sharedIndex = 0;
        while (!xml.EOF)
        {
            reader.벬();
            if (reader.렁() == "row")
            {
                // Captured before the reader moves to the attributes, because
                // XmlReader.IsEmptyElement is false whenever the reader is positioned on an
                // attribute.
                bool rowEmpty = xml.IsEmptyElement;
                ++row;
                int column = -1;
                sg_땵 rowStyle = (sg_땵) null;
                sg_呝.ExtendedColumnFlags flags = (sg_呝.ExtendedColumnFlags) 0;
                bool heightSet = false;
                if (xml.MoveToFirstAttribute())
                {
                    bool customFormat = false;
                    int height = 0;
                    int styleIndex = 0;
                    do
                    {
                        switch (reader.똣())
                        {
                            case "r":
                                row = reader.딴();
                                break;
                            case "s":
                                styleIndex = reader.鷝(0, 65534);
                                break;
                            case "ht":
                                heightSet = true;
                                // ht is multiplied by 20 and rounded: 15 becomes 300 and 12.75
                                // becomes 255. A result of 0 sets ExtendedColumnFlags.鷝, the same
                                // bit that hidden sets.
                                height = (int) Math.Round(reader.즾() * 20.0);
                                if (height == 0)
                                    flags |= sg_呝.ExtendedColumnFlags.鷝;
                                break;
                            case "outlineLevel":
                                // The outline level is ORed into the low flag bits, and
                                // windowOptions.鷝(true) is called.
                                flags = (sg_呝.ExtendedColumnFlags) (ushort) ((ushort) flags | (ushort) reader.鷝(0, 7));
                                this.windowOptions.鷝(true);
                                break;
                            case "collapsed":
                                if (reader.쟠())
                                    flags |= sg_呝.ExtendedColumnFlags.黌;
                                break;
                            case "customFormat":
                                customFormat = reader.쟠();
                                break;
                            case "customHeight":
                                heightSet = true;
                                if (reader.쟠())
                                    flags |= sg_呝.ExtendedColumnFlags.龻;
                                break;
                            case "hidden":
                                if (reader.쟠())
                                    flags |= sg_呝.ExtendedColumnFlags.鷝;
                                break;
                            case "thickBot":
                                if (reader.쟠())
                                    flags |= sg_呝.ExtendedColumnFlags.Phonetic;
                                break;
                            case "thickTop":
                                if (reader.쟠())
                                    flags |= sg_呝.ExtendedColumnFlags.BestFit;
                                break;
                        }
                    }
                    while (xml.MoveToNextAttribute());
                    // The height is stored only when non-zero, so ht="0" leaves ColumnFlags
                    // unchanged and marks the row only through its flags.
                    if (height != 0)
                        this.ColumnFlags.ꠢ(row, height);
                    // styleIndex is used only after all attributes have been read, so the order of
                    // s and customFormat does not matter. rowStyle stays null unless customFormat
                    // is true.
                    if (customFormat)
                        this.cellStore.鷝(row, rowStyle = reader.ꑦ().baa.ꑦ.鳮(styleIndex));
                }
                // When neither ht nor customHeight appeared, bit 32 is copied from rowFlags.ꆙ()
                // into this row's flags.
                if (!heightSet)
                    flags = (sg_呝.ExtendedColumnFlags) (ushort) ((ushort) flags | ((ushort) this.rowFlags.ꆙ() & 32));
                // Flags are stored for every row element, including rows with no cells.
                this.rowFlags.ꠢ(row, (int) (ushort) flags);
                if (!rowEmpty)
                {
                    while (!xml.EOF)
                    {
                        reader.벬();
                        if (reader.렁() == "c")
                        {
                            ++column;
                            // Captured before the attributes are visited, for the same reason as
                            // with the row element.
                            bool cellEmpty = xml.IsEmptyElement;
                            int cellStyleIndex = 0;
                            sg_呝.StepKind valueType = sg_呝.StepKind.鳮;
                            sg_呝.Options formulaFlags = sg_呝.Options.鳮;
                            bool hasRef = false;
                            // Clears value left over from the previous cell.
                            value.옂();
                            if (xml.MoveToFirstAttribute())
                            {
                                do
                                {
                                    switch (reader.똣())
                                    {
                                        case "r":
                                            reader.鳮(ref row, ref column);
                                            break;
                                        case "t":
                                            valueType = sg_呝.ReadCellType(reader, value);
                                            break;
                                        case "s":
                                            cellStyleIndex = reader.鷝(0, 65534);
                                            break;
                                    }
                                }
                                while (xml.MoveToNextAttribute());
                            }
                            // The cell style is stored only when it is a different object from the
                            // row's style. If the row has no custom style, it is compared with the
                            // column's cellStyles.ꆙ(column) instead, so cells that match store no
                            // style of their own.
                            sg_땵 defaultStyle = rowStyle;
                            if (defaultStyle == null)
                                defaultStyle = this.cellStyles.ꆙ(column);
                            sg_땵 cellStyle = reader.ꑦ().baa.ꑦ.鳮(cellStyleIndex);
                            if ((object) cellStyle != (object) defaultStyle)
                                this.鳮(row, column, cellStyle);
                            // An empty c element carries a style only, with no formula or value.
                            if (cellEmpty)
                                continue;
                            reader.벬();
                            if (reader.렁() == "f")
                            {
                                cellEmpty = xml.IsEmptyElement;
                                // Any f element makes formulaFlags Options.鷝 plus whatever flags
                                // its attributes add. Later, the formula branch is chosen when
                                // formulaFlags is non-zero as an int.
                                formulaFlags = sg_呝.Options.鷝;
                                // formulaType and formulaText are reset here, so the previous
                                // cell's formula does not carry over.
                                formulaType = sg_呝.StateKind.鳮;
                                formulaText.똣();
                                if (xml.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        switch (reader.똣())
                                        {
                                            case "t":
                                                switch (xml.Value)
                                                {
                                                    case "shared":
                                                        formulaType = sg_呝.StateKind.鷝;
                                                        break;
                                                    case "array":
                                                        formulaType = sg_呝.StateKind.黌;
                                                        break;
                                                    case "dataTable":
                                                        formulaType = sg_呝.StateKind.龻;
                                                        break;
                                                    case "normal":
                                                        formulaType = sg_呝.StateKind.鳮;
                                                        break;
                                                    default:
                                                        // An unknown formula t value calls reader.ꂪ().
                                                        reader.ꂪ();
                                                        break;
                                                }
                                                break;
                                            case "aca":
                                                if (reader.쟠())
                                                    formulaFlags |= sg_呝.Options.黌;
                                                break;
                                            case "ref":
                                                hasRef = true;
                                                reader.鳮(out formulaRef);
                                                break;
                                            case "dt2D":
                                                if (reader.쟠())
                                                    formulaFlags |= sg_呝.Options.龻;
                                                break;
                                            case "dtr":
                                                if (reader.쟠())
                                                    formulaFlags |= sg_呝.Options.Flag8;
                                                break;
                                            case "del1":
                                                if (reader.쟠())
                                                    formulaFlags |= sg_呝.Options.Flag16;
                                                break;
                                            case "del2":
                                                if (reader.쟠())
                                                    formulaFlags |= sg_呝.Options.Flag32;
                                                break;
                                            case "r1":
                                                reader.鳮(out inputCell1);
                                                break;
                                            case "r2":
                                                reader.鳮(out inputCell2);
                                                break;
                                            case "ca":
                                                if (reader.쟠())
                                                    formulaFlags |= sg_呝.Options.Flag64;
                                                break;
                                            case "si":
                                                // Flag256 records that an si index was given. Later
                                                // shared-formula handling depends on it.
                                                sharedIndex = reader.쪭();
                                                formulaFlags |= sg_呝.Options.Flag256;
                                                break;
                                            case "bx":
                                                reader.낉();
                                                break;
                                        }
                                    }
                                    while (xml.MoveToNextAttribute());
                                }
                                // The formula text is read only when f is not an empty element and
                                // reader.쁨() returns true.
                                if (!cellEmpty && reader.쁨())
                                {
                                    reader.鳮(ref formulaText);
                                    reader.붛();
                                }
                                reader.벬();
                            }
                            if (reader.렁() == "v" && !xml.IsEmptyElement)
                            {
                                if (reader.쁨())
                                {
                                    switch (valueType)
                                    {
                                        case sg_呝.StepKind.鳮:
                                            // Magnitudes from 2.2250738585072014e-308 up to
                                            // double.MaxValue are stored as they are. Smaller
                                            // magnitudes, such as 1e-310, become kind 鷝 and are
                                            // later stored as 0.0. Infinite or NaN results fail
                                            // the first test and become a #NUM error.
                                            double number = reader.죏();
                                            double magnitude = Math.Abs(number);
                                            if (magnitude <= double.MaxValue)
                                            {
                                                if (magnitude >= 2.2250738585072014e-308)
                                                {
                                                    value.鷝(number);
                                                }
                                                else
                                                {
                                                    value.쪭();
                                                    valueType = sg_呝.StepKind.鷝;
                                                }
                                            }
                                            else
                                            {
                                                value.龻(ValueError.Num);
                                                valueType = sg_呝.StepKind.龻;
                                            }
                                            break;
                                        case sg_呝.StepKind.Stage5:
                                            // Only the index is read here.
                                            // reader.鳮(sharedStringIndex) resolves it later, when
                                            // the value is stored.
                                            sharedStringIndex = xml.ReadContentAsInt();
                                            break;
                                        case sg_呝.StepKind.黌:
                                            value.龻(xml.ReadContentAsBoolean());
                                            break;
                                        case sg_呝.StepKind.龻:
                                            reader.鳮(false);
                                            ValueError error;
                                            // Error text that is not recognised becomes #N/A.
                                            if (!((AttributeReader) reader).ꊈ.鳮(out error))
                                                error = ValueError.NA;
                                            value.龻(error);
                                            reader.붛();
                                            break;
                                        case sg_呝.StepKind.Stage6:
                                            reader.鷝(ref value.TextValue);
                                            value.죏();
                                            reader.붛();
                                            break;
                                        // Any other kind, such as Stage4 from inlineStr, calls
                                        // reader.ꂪ() and leaves the whole method when a v element
                                        // holds text.
                                        default:
                                            reader.ꂪ();
                                            return;
                                    }
                                }
                                reader.벬();
                            }
                            if (reader.렁() == "is" && !xml.IsEmptyElement)
                            {
                                // An is element is expected only on an inlineStr cell with no
                                // formula. Otherwise reader.ꂪ() is called first.
                                if ((int) formulaFlags != 0 || valueType != sg_呝.StepKind.Stage4)
                                    reader.ꂪ();
                                sg_ꝴ.FormatRun[] runs;
                                // The text and its runs come from Owner.룰().鷝. Owner.뽹().鳮 then
                                // returns the index stored for the cell through ꑦ.
                                this.Owner.룰().鷝(reader, ref value.TextValue, out runs);
                                int stringIndex = this.Owner.뽹().鳮(ref value.TextValue, runs);
                                this.ꑦ(row, column, stringIndex);
                            }
                            else
                            {
                                // An extLst inside a cell is passed to reader.뮽(), and the cell is
                                // handled as if the extLst were absent.
                                if (reader.렁() == "extLst")
                                    reader.뮽();
                                if ((int) formulaFlags != 0)
                                {
                                    // When formulaText.ꍷ() is false, the text is parsed according
                                    // to formulaType. When it is true, only a data table or a
                                    // shared-formula follower is handled.
                                    if (!formulaText.ꍷ())
                                    {
                                        switch (formulaType)
                                        {
                                            case sg_呝.StateKind.鳮:
                                                // The text is parsed in A1 style relative to (row,
                                                // column), stored at that cell, and followed by
                                                // GetCalcEngine().노().
                                                sg_啌.ArgumentInfo parsed = this.GetCalcEngine().鳮(ref formulaText, this, row, column, ReferenceStyle.A1);
                                                if (parsed == null)
                                                    reader.ꂪ();
                                                this.鳮(row, column, parsed);
                                                this.GetCalcEngine().노();
                                                break;
                                            case sg_呝.StateKind.鷝:
                                                if ((formulaFlags & sg_呝.Options.Flag256) == (sg_呝.Options) 0)
                                                    reader.ꂪ();
                                                // Only the master cell of a shared formula carries
                                                // ref. With applySharedToRange, the formula is
                                                // spread over the whole ref range at once. Otherwise
                                                // it is stored at the master cell and kept in
                                                // sharedFormulas for follower cells.
                                                if (hasRef)
                                                {
                                                    sg_啌.ArgumentInfo shared = this.GetCalcEngine().鳮(ref formulaText, this, row, column, ReferenceStyle.A1);
                                                    if (shared == null)
                                                        reader.ꂪ();
                                                    if (applySharedToRange)
                                                    {
                                                        this.SetFormulaRange(shared, row, column, formulaRef.ꜳ(), formulaRef.龻(), formulaRef.ꠢ(), formulaRef.ꂪ(), false);
                                                    }
                                                    else
                                                    {
                                                        this.鳮(row, column, shared);
                                                        if (sharedFormulas == null)
                                                            sharedFormulas = new List<sg_啌.ArgumentInfo>();
                                                        // Pads the list with nulls up to si. For example, si
                                                        // 3 on an empty list adds nulls at 0, 1 and 2 and
                                                        // the formula at 3. A later master with si 1
                                                        // replaces entry 1.
                                                        while (sharedFormulas.Count < sharedIndex)
                                                            sharedFormulas.Add((sg_啌.ArgumentInfo) null);
                                                        if (sharedFormulas.Count == sharedIndex)
                                                            sharedFormulas.Add(shared);
                                                        else
                                                            sharedFormulas[sharedIndex] = shared;
                                                    }
                                                    this.GetCalcEngine().노();
                                                }
                                                else if (!applySharedToRange && (formulaFlags & sg_呝.Options.Flag256) != (sg_呝.Options) 0)
                                                {
                                                    this.鳮(row, column, sharedFormulas[sharedIndex]);
                                                }
                                                break;
                                            case sg_呝.StateKind.黌:
                                                if (hasRef)
                                                {
                                                    // An array formula is parsed against the whole ref
                                                    // range. It is anchored at the range's top-left
                                                    // corner with isArray true, whichever cell carries
                                                    // the f element.
                                                    sg_啌.ArgumentInfo array = this.GetCalcEngine().鳮(ref formulaText, this, formulaRef, ReferenceStyle.A1);
                                                    if (array == null)
                                                        reader.ꂪ();
                                                    this.SetFormulaRange(array, formulaRef.ꜳ(), formulaRef.龻(), formulaRef.ꜳ(), formulaRef.龻(), formulaRef.ꠢ(), formulaRef.ꂪ(), true);
                                                    this.GetCalcEngine().노();
                                                }
                                                break;
                                            default:
                                                reader.ꂪ();
                                                break;
                                        }
                                    }
                                    else if (formulaType == sg_呝.StateKind.龻)
                                    {
                                        // reader.ꂪ() is called unless this cell is the top-left
                                        // corner of ref. The two direction booleans follow from
                                        // dt2D and dtr: dtr false gives (false, true), dtr true
                                        // gives (true, false), and dt2D gives (true, true).
                                        if (!hasRef || row != formulaRef.ꜳ() || column != formulaRef.龻())
                                            reader.ꂪ();
                                        sg_啌.ArgumentInfo table = this.GetCalcEngine().鳮(this, row, column, row, column, formulaRef.ꠢ(), formulaRef.ꂪ(), inputCell1, inputCell2, (formulaFlags & sg_呝.Options.龻) != (sg_呝.Options) 0 || (formulaFlags & sg_呝.Options.Flag8) != (sg_呝.Options) 0, (formulaFlags & sg_呝.Options.龻) != (sg_呝.Options) 0 || (formulaFlags & sg_呝.Options.Flag8) == (sg_呝.Options) 0, (formulaFlags & sg_呝.Options.Flag16) != (sg_呝.Options) 0, (formulaFlags & sg_呝.Options.Flag32) != (sg_呝.Options) 0);
                                        this.SetFormulaRange(table, row, column, row, column, formulaRef.ꠢ(), formulaRef.ꂪ(), true);
                                    }
                                    else if (!applySharedToRange && (formulaFlags & sg_呝.Options.Flag256) != (sg_呝.Options) 0)
                                    {
                                        this.鳮(row, column, sharedFormulas[sharedIndex]);
                                    }
                                    // After the formula is stored, the cached value from v is
                                    // stored only when value.맟() returns false.
                                    if (!value.맟())
                                        this.鳮(row, column, value);
                                }
                                else
                                {
                                    // Non-formula cells: if the row has no ArgumentInfo, or
                                    // ArgumentInfo.鳮(existing.禵()) is false, the value is stored
                                    // through its kind-specific setter. Otherwise the whole value
                                    // object goes to columnData.鳮(row, value).
                                    sg_徑 columnData = this.꺫(column)[column];
                                    sg_啌.ArgumentInfo existing = columnData.ꜳ(row);
                                    if (existing == null || !sg_啌.ArgumentInfo.鳮(existing.禵()))
                                    {
                                        switch (valueType)
                                        {
                                            case sg_呝.StepKind.鳮:
                                                // A number is stored only when value.뮽() returns
                                                // true.
                                                if (value.뮽())
                                                    columnData.鳮(row, value.NumberValue, true);
                                                break;
                                            case sg_呝.StepKind.鷝:
                                                // The kind set for a subnormal number is stored as
                                                // 0.0.
                                                columnData.鳮(row, 0.0, true);
                                                break;
                                            case sg_呝.StepKind.Stage5:
                                                this.ꑦ(row, column, reader.鳮(sharedStringIndex));
                                                break;
                                            case sg_呝.StepKind.黌:
                                                columnData.鳮(row, value.뽹(), true);
                                                break;
                                            case sg_呝.StepKind.龻:
                                                columnData.鳮(row, value.렁(), true);
                                                break;
                                            case sg_呝.StepKind.Stage6:
                                                // The str text is added to Owner.뽹(), and the
                                                // returned index is stored for the cell.
                                                int textIndex = this.Owner.뽹().鳮(ref value.TextValue);
                                                this.ꑦ(row, column, textIndex);
                                                break;
                                            default:
                                                reader.ꂪ();
                                                return;
                                        }
                                    }
                                    else
                                    {
                                        columnData.鳮(row, value);
                                    }
                                }
                            }
                        }
                        else if (reader.렁() == "extLst")
                        {
                            reader.뮽();
                        }
                        else if (xml.NodeType == XmlNodeType.EndElement && xml.LocalName == "row")
                        {
                            // The row end tag ends the cell loop, and control returns to the outer
                            // loop for the next row.
                            break;
                        }
                    }
                }
            }
            else if (xml.NodeType == XmlNodeType.EndElement && xml.LocalName == "sheetData")
            {
                break;
            }
        }
    }

    /// <summary>
    /// Calls 꺫(lastColumn) before Columns is indexed, the same call ReadSheetData makes with column
    /// before indexing its result. The formula is stored at (row, column), then Columns[index].鳮 is
    /// called once for each column from firstColumn to lastColumn with the anchor, isArray and row
    /// span. For example, firstColumn 2 and lastColumn 4 give three calls, for columns 2, 3 and 4.
    /// </summary>
    internal void SetFormulaRange(sg_啌.ArgumentInfo formula, int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn, bool isArray)
    {
        this.꺫(lastColumn);
        this.Columns[column].鳮(row, formula, true);
        for (int index = firstColumn; index <= lastColumn; ++index)
            this.Columns[index].鳮(formula, row, column, isArray, firstRow, lastRow);
    }
}
