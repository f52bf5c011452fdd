/*
 * Reads and writes the SpreadsheetML XML for a worksheet or a chart sheet. readWorksheet and
 * readChartsheet hand the root element to context objects through SimpleCallback delegates, and
 * the smaller read methods do the same for single elements. writeWorksheet and writeChartsheet
 * emit the child elements one after another in a fixed order, and both read and write end by
 * popping this sheet's shape registry from the package. Drawings, VML and comments go into
 * separate related parts, each linked by a fresh relationship id. writeColumns produces either XML
 * cols or BIFF ColInfo records, and normalizeRowDefaults runs before a worksheet is written so the
 * defaults it writes match the value stored at index 1048575.
 */
using System.Collections.Generic;
using System;
using System.Xml;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
    internal void normalizeRowDefaults()
    {
        // Only the bits kept by this mask are compared. If the flags at index 1048575 differ from
        // the default in other bits only, the default is left as it is.
        int mask = 65279;
        // Compares the value stored at index 1048575 with the store's default. When they differ,
        // RebaseDefault makes that value the new default, so the writeSheetFormat call that
        // follows in writeWorksheet writes it.
        if ((this.rowFlags.GetValueAt(1048575) & mask) != (this.rowFlags.GetDefaultValue() & mask))
        {
            // The full value at that index, masked bits included, becomes the new default.
            RebaseDefault(ref this.rowFlags, this.rowFlags.GetValueAt(1048575));
        }
        // Row heights get the same treatment but with no mask: any difference at index 1048575
        // moves the default.
        if (this.columnHeights.GetValueAt(1048575) != this.columnHeights.GetDefaultValue())
        {
            RebaseDefault(ref this.columnHeights, this.columnHeights.GetValueAt(1048575));
        }
    }

    /// <summary>
    /// Makes value the store's default while every index keeps the value it has: the stretches at
    /// the old default are written back as explicit runs. (This copy called a BlockSet member
    /// 뽔(Worksheet sheet = null, 0, value) no build holds; written here from
    /// BlockSet's own members instead.)
    /// </summary>
    private static void RebaseDefault(ref BlockSet set, int value)
    {
        // When the value is already the default, nothing changes and no runs are rewritten.
        int oldDefault = set.GetDefaultValue();
        if (oldDefault == value)
            return;
        // Only runs found from index 0 through GetMaxIndex are recorded and written back.
        int max = set.GetMaxIndex();
        // Holds start/end pairs, kept flat, of every run that currently holds the old default.
        // They are gathered before SetDefaultValue because after that call those runs would read
        // as the new value.
        List<int> stretches = new List<int>();
        int index = 0;
        while (index <= max)
        {
            // FindRun gives the run that contains index and that run's value. Example with default
            // 0 and max 9: runs 0-3=0, 4-5=7, 6-9=0 and value 7 record (0,3) and (6,9). The new
            // default 7 then covers 4-5, and 0-3 and 6-9 are set back to 0.
            set.FindRun(index, out int start, out int end, out int current);
            if (current == oldDefault)
            {
                stretches.Add(start);
                stretches.Add(end);
            }
            // Stops the walk if a run ends before the index it was asked for, which would
            // otherwise loop forever.
            if (end < index)
                break;
            index = end + 1;
        }
        // The default changes first; the stretches recorded above are then written with the old
        // value, so every scanned index keeps the value it had.
        set.SetDefaultValue(value);
        for (int i = 0; i < stretches.Count; i += 2)
            set.SetRange(stretches[i], stretches[i + 1], oldDefault);
    }

    internal void readTabColorIndex(BiffRecordStream record)
    {
        // Reads the 32-bit value at offset 16 of the record and keeps its low 7 bits. For example
        // 138 & 127 gives 10.
        int colorIndex = (record.PeekInt32(16) & 127);
        // Only indices 8 through 63 become a palette colour. Any other index leaves tabColor as it
        // was.
        if (colorIndex >= 8 && colorIndex <= 63)
        {
            tabColor = ColorSpec.FromPaletteIndex(colorIndex);
        }
    }

    internal void readChartsheet(StyleElementReader reader)
    {
        ChartSheetContext context = new ChartSheetContext();
        context.element = reader;
        context.sheet = this;
        // The sheet kind is set before the children are read. writeProtection checks this kind to
        // pick "content" instead of "sheet" and to leave out "scenarios".
        SetSheetKind(SpreadsheetGear.SheetType.Chart);
        // Every descendant of a chartsheet element in the worksheet namespace goes to
        // ChartSheetContext.ReadElement.
        context.element.ReadDescendants("chartsheet", OpenXmlPackage.WorksheetNamespace, new SimpleCallback(context.ReadElement));
        // Pops this sheet's shape registry from the package once the whole chartsheet has been
        // read.
        context.element.GetPackage().PopShapeRegistry((ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle)this);
    }

    internal void writeChartsheet(XmlPartWriter writer)
    {
        // The root and namespace attributes go through the raw XmlWriter; the child elements go
        // through the XmlPartWriter helpers.
        XmlWriter xmlWriter = writer.GetXmlWriter();
        xmlWriter.WriteStartElement("chartsheet", OpenXmlPackage.MainNamespace);
        xmlWriter.WriteAttributeString("xmlns", "r", null, OpenXmlPackage.RelationshipsNamespace);
        // Used ranges are refreshed before any child element is written from them.
        this.RefreshUsedRanges();
        // The children follow the element order of a chart sheet: sheetPr, sheetViews, protection,
        // margins, page setup, header/footer, then the drawing parts.
        this.writeChartSheetPr(writer);
        this.writeChartSheetViews(writer);
        this.writeChartProtection(writer);
        this.writePageMargins(writer);
        // The true argument is the only difference from the page-setup call in writeWorksheet,
        // which passes false.
        this.objectsHost().WritePageSetup(writer, null, true);
        this.objectsHost().WriteHeaderFooter(writer, null);
        this.writeDrawing(writer);
        // This copy called this.쪤().뽔(writer) here (no build names it). The chart sheet reader
        // (Worksheet.SheetReaders.cs ChartSheetContext) reads back drawing and legacyDrawing and skips
        // legacyDrawingHF, so the trailing element is taken to be the legacy drawing (guess).
        this.writeLegacyDrawing(writer);
        xmlWriter.WriteEndElement();
        // Pops this sheet's shape registry after the root element is closed, as writeWorksheet
        // also does.
        writer.GetPackageWriter().PopShapeRegistry((ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle)this);
    }

    internal void readWorksheet(StyleElementReader reader, bool recalculate, Workbook.AppVersionFlags versionFlags)
    {
        BodyElementReader context = new BodyElementReader();
        context.element = reader;
        context.sheet = this;
        // The version flags are passed on to the body reader.
        context.options = versionFlags;
        ((ChainGroup)this).뽔(true);
        // Stores the recalculate argument in autoRecalc before any element is read.
        autoRecalc = recalculate;
        // IsDirty is set for the whole read and cleared at the end. There is no finally block, so
        // an exception from ReadDescendants leaves IsDirty true and skips PopShapeRegistry.
        IsDirty = true;
        // A window state per workbook window before the sheetView children are read into them
        // (V1 ᾏ() = EnsureWindowStates).
        EnsureWindowStates();
        // BeginContext runs before ReadDescendants, which then accepts elements in both the
        // worksheet namespace and the markup-compatibility namespace.
        context.element.BeginContext();
        context.element.ReadDescendants("worksheet", new string[]
        {
            OpenXmlPackage.WorksheetNamespace,
            OpenXmlPackage.MarkupCompatibilityNamespace
        }, new SimpleCallback(context.ReadElement));
        context.element.GetPackage().PopShapeRegistry((ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle)this);
        IsDirty = false;
    }

    private void readExtList(StyleElementReader reader)
    {
        ExtListReader context = new ExtListReader();
        context.element = reader;
        context.sheet = this;
        // Each child of extLst is passed to ExtListReader.ReadElement.
        context.element.ReadChildren(new SimpleCallback(context.ReadElement));
    }

    private void writeExtList(XmlPartWriter writer)
    {
        // Without a tracker nothing is written, not even an empty extLst.
        if (writer.HasTracker())
        {
            // Writes extLst/ext/x14:conditionalFormattings, with the x14 namespace declared on ext
            // and a fixed uri. The three WriteEndElement calls close these elements in reverse
            // order.
            writer.WriteStartElement("extLst");
            writer.WriteStartElement("ext");
            writer.GetXmlWriter().WriteAttributeString("xmlns", "x14", null, OpenXmlPackage.X14Namespace);
            writer.WriteAttribute("uri", "{78C0D931-6437-407d-A8EE-F0AAD7539E65}");
            writer.WriteStartElement("x14", "conditionalFormattings");
            // The tracker writes the conditional-formatting extension blocks inside the wrapper.
            writer.GetTracker().WriteExtensionBlocks(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    internal void writeWorksheet(XmlPartWriter writer)
    {
        // Must run before writeSheetFormat, because it can change the rowFlags and columnHeights
        // defaults that sheetFormatPr is written from.
        this.normalizeRowDefaults();
        XmlWriter xmlWriter = writer.GetXmlWriter();
        // The root declares the r, xdr, x14, mc and x14ac prefixes, and marks x14ac as ignorable
        // through mc:Ignorable, so children written later can use those prefixes without declaring
        // them again.
        xmlWriter.WriteStartElement("worksheet", OpenXmlPackage.WorksheetNamespace);
        xmlWriter.WriteAttributeString("xmlns", "r", null, OpenXmlPackage.RelationshipsNamespace);
        xmlWriter.WriteAttributeString("xmlns", "xdr", null, OpenXmlPackage.SpreadsheetDrawingNamespace);
        xmlWriter.WriteAttributeString("xmlns", "x14", null, OpenXmlPackage.X14Namespace);
        xmlWriter.WriteAttributeString("xmlns", "mc", null, OpenXmlPackage.MarkupCompatibilityNamespace);
        xmlWriter.WriteAttributeString("mc", "Ignorable", null, "x14ac");
        xmlWriter.WriteAttributeString("xmlns", "x14ac", null, OpenXmlPackage.X14AcNamespace);
        // Used ranges are refreshed before writeDimension and the cell data read them.
        this.RefreshUsedRanges();
        // These calls follow the child order that the SpreadsheetML worksheet schema defines as a
        // sequence. Moving one of them gives a part out of that order.
        this.writeSheetPr(writer);
        this.writeDimension(writer);
        this.writeSheetViews(writer);
        this.writeSheetFormat(writer);
        this.writeColumns(writer, null);
        this.WriteSheetData(writer);
        this.writeProtection(writer);
        this.writeAutoFilter(writer);
        this.writeMergeCells(writer);
        this.borderResolver.Write(writer);
        this.comments.WriteXml(writer);
        this.cellRules.Save(writer);
        this.objectsHost().WritePrintOptions(writer);
        this.writePageMargins(writer);
        this.objectsHost().WritePageSetup(writer, null, false);
        this.objectsHost().WriteHeaderFooter(writer, null);
        // The true argument is the only difference from the page-setup call; the data validations
        // call passes false.
        this.horizontalBreaks.WriteXml(writer, true);
        this.dataValidations.WriteXml(writer, false);
        this.writeDrawing(writer);
        this.writeLegacyDrawing(writer);
        this.writeLegacyDrawingHF(writer);
        // writeControls is the one method here that pushes this sheet's shape registry, which is
        // why the pop follows it.
        this.writeControls(writer);
        this.writeExtList(writer);
        xmlWriter.WriteEndElement();
        // The pop runs after the root element is closed, whether or not writeControls pushed
        // anything.
        writer.GetPackageWriter().PopShapeRegistry((ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle)this);
    }

    private void readChartSheetPr(StyleElementReader reader)
    {
        SheetPrTabContext context = new SheetPrTabContext();
        context.element = reader;
        context.sheet = this;
        // Attributes are read before children, both through SheetPrTabContext.
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
        context.element.ReadChildren(new SimpleCallback(context.ReadElement));
    }

    private void writeChartSheetPr(XmlPartWriter writer)
    {
        // Only a tab colour that is neither empty nor automatic is written. A chart sheet always
        // gets a sheetPr element, even an empty one.
        bool hasTabColor = !(this.tabColor.IsEmpty() || this.tabColor.IsAutomatic());
        writer.WriteStartElement("sheetPr");
        if (hasTabColor)
        {
            writer.WriteColorElement("tabColor", this.tabColor, false);
        }
        writer.WriteEndElement();
    }

    private void readChartSheetViews(StyleElementReader reader)
    {
        this.readSheetViews(reader);
    }

    private void writeChartSheetViews(XmlPartWriter writer)
    {
        this.writeSheetViews(writer);
    }

    private void readChartProtection(StyleElementReader reader)
    {
        this.readProtection(reader);
    }

    private void writeChartProtection(XmlPartWriter writer)
    {
        this.writeProtection(writer);
    }

    private void readSheetPr(StyleElementReader reader)
    {
        OutlinePrContext context = new OutlinePrContext();
        context.element = reader;
        context.sheet = this;
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
        context.element.ReadChildren(new SimpleCallback(context.ReadElement));
    }

    private void writeSheetPr(XmlPartWriter writer)
    {
        bool hasTabColor = !(this.tabColor.IsEmpty() || this.tabColor.IsAutomatic());
        // outlinePr is needed when Expanded is true or when any of SummaryBelow, ApplyStyles and
        // the display-outline setting is false. These are exactly the four values writeOutlinePr
        // writes.
        bool writeOutline = this.dirtyState.Expanded || !(this.dirtyState.SummaryBelow && this.dirtyState.ApplyStyles && this.activeSelection.GetDisplayOutline());
        // pageSetUpPr is needed when autoCalc is off or fit-to-pages is on. These are the two
        // values writePageSetUpPr writes.
        bool writePageSetUp = !this.autoCalc || this.objectsHost().FitToPagesEnabled;
        // sheetPr is left out entirely when none of its attributes or children would be written.
        // codeName counts only when the package is being written macro-enabled.
        if (this.isRightToLeft || this.showFormulas || hasTabColor || writeOutline || writePageSetUp || (!this.codeName.IsEmpty() && writer.GetPackageWriter().IsMacroEnabled))
        {
            writer.WriteStartElement("sheetPr");
            if (this.isRightToLeft)
            {
                // Each of these flags adds one boolean attribute set to true.
                writer.WriteBoolAttribute("transitionEvaluation", true);
            }
            if (this.showFormulas)
            {
                writer.WriteBoolAttribute("transitionEntry", true);
            }
            if (!this.codeName.IsEmpty() && writer.GetPackageWriter().IsMacroEnabled)
            {
                // The codeName is written only for macro-enabled packages, matching the condition
                // that opened the element.
                writer.WriteBufferAttribute("codeName", ref this.codeName);
            }
            if (hasTabColor)
            {
                // Attributes are written before the child elements tabColor, outlinePr and
                // pageSetUpPr, in that order.
                writer.WriteColorElement("tabColor", this.tabColor, false);
            }
            if (writeOutline)
            {
                this.writeOutlinePr(writer);
            }
            if (writePageSetUp)
            {
                this.writePageSetUpPr(writer);
            }
            writer.WriteEndElement();
        }
    }

    private void readPageSetUpPr(StyleElementReader reader)
    {
        PageSetUpPrReader context = new PageSetUpPrReader();
        context.element = reader;
        context.sheet = this;
        // Only attributes are read; the element must then have no content.
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
        ((XmlPartReader)context.element).ReadEmptyContent();
    }

    private void writePageSetUpPr(XmlPartWriter writer)
    {
        writer.WriteStartElement("pageSetUpPr");
        // autoPageBreaks comes from autoCalc and fitToPage from FitToPagesEnabled.
        writer.WriteFalseAttribute("autoPageBreaks", this.autoCalc);
        writer.WriteTrueAttribute("fitToPage", this.objectsHost().FitToPagesEnabled);
        writer.WriteEndElement();
    }

    private void readOutlinePr(StyleElementReader reader)
    {
        OutlinePrReader context = new OutlinePrReader();
        context.element = reader;
        context.sheet = this;
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
    }

    private void writeOutlinePr(XmlPartWriter writer)
    {
        writer.WriteStartElement("outlinePr");
        // The attribute names are paired with these fields exactly as shown; the same fields
        // decide in writeSheetPr whether this element is written.
        writer.WriteTrueAttribute("applyStyles", this.dirtyState.Expanded);
        writer.WriteFalseAttribute("summaryBelow", this.dirtyState.SummaryBelow);
        writer.WriteFalseAttribute("summaryRight", this.dirtyState.ApplyStyles);
        writer.WriteFalseAttribute("showOutlineSymbols", this.activeSelection.GetDisplayOutline());
        writer.WriteEndElement();
    }

    private void readProtection(StyleElementReader reader)
    {
        ProtectionContext context = new ProtectionContext();
        context.element = reader;
        context.sheet = this;
        // Every hash and password field starts empty, and both selection flags start true, so an
        // attribute the element lacks keeps these values.
        context.passwordHash = 0;
        context.algorithmName = null;
        context.hashValue = null;
        context.saltValue = null;
        context.spinCount = 0U;
        context.selectUnlockedCells = true;
        context.selectLockedCells = true;
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
        // Locked cells not selectable with unlocked ones selectable gives UnlockedCells; neither gives NoSelection.
        if (!context.selectLockedCells)
        {
            // When locked cells stay selectable, setEnableSelection is not called and the current
            // selection setting is kept.
            if (context.selectUnlockedCells)
            {
                setEnableSelection(SpreadsheetGear.EnableSelection.UnlockedCells);
            }
            else
            {
                setEnableSelection(SpreadsheetGear.EnableSelection.NoSelection);
            }
        }
        // The password is built from whichever hash attributes were read: the algorithm, hash,
        // salt and spin count, or the plain passwordHash.
        this.autoFilter2 = ProtectionPassword.Create(this.ckb, context.algorithmName, context.hashValue, context.saltValue, context.spinCount, context.passwordHash);
    }

    private void writeProtection(XmlPartWriter writer)
    {
        // Nothing is written when no protection or permission flag is set and selection is
        // unrestricted (value 0).
        if (getProtection().IsEmpty() && getEnableSelection() == 0)
        {
            return;
        }
        writer.WriteStartElement("sheetProtection");
        // Password attributes are written only when a password object exists and reports itself
        // protected.
        if (this.autoFilter2 != null && this.autoFilter2.IsProtected())
        {
            this.autoFilter2.WriteAttributes(writer, false);
        }
        bool isChart = this.GetSheetKind() == SpreadsheetGear.SheetType.Chart;
        if (this.GetProtectContents())
        {
            // A chart sheet writes "content" and never writes "scenarios".
            writer.WriteBoolAttribute(isChart ? "content" : "sheet", true);
        }
        if (this.GetProtectDrawingObjects())
        {
            writer.WriteBoolAttribute("objects", true);
        }
        if (!isChart && this.GetProtectScenarios())
        {
            writer.WriteBoolAttribute("scenarios", true);
        }
        // Each allowed action is written as its attribute set to false.
        if (getProtection().GetAllowFormattingCells())
        {
            writer.WriteBoolAttribute("formatCells", false);
        }
        if (getProtection().GetAllowFormattingColumns())
        {
            writer.WriteBoolAttribute("formatColumns", false);
        }
        if (getProtection().GetAllowFormattingRows())
        {
            writer.WriteBoolAttribute("formatRows", false);
        }
        if (getProtection().GetAllowInsertingColumns())
        {
            writer.WriteBoolAttribute("insertColumns", false);
        }
        if (getProtection().GetAllowInsertingRows())
        {
            writer.WriteBoolAttribute("insertRows", false);
        }
        if (getProtection().GetAllowInsertingHyperlinks())
        {
            writer.WriteBoolAttribute("insertHyperlinks", false);
        }
        if (getProtection().GetAllowDeletingColumns())
        {
            writer.WriteBoolAttribute("deleteColumns", false);
        }
        if (getProtection().GetAllowDeletingRows())
        {
            writer.WriteBoolAttribute("deleteRows", false);
        }
        // Any selection restriction writes selectLockedCells; NoSelection also writes
        // selectUnlockedCells further down.
        if (getEnableSelection() != 0)
        {
            writer.WriteBoolAttribute("selectLockedCells", true);
        }
        if (getProtection().GetAllowSorting())
        {
            writer.WriteBoolAttribute("sort", false);
        }
        if (getProtection().GetAllowFiltering())
        {
            writer.WriteBoolAttribute("autoFilter", false);
        }
        if (getProtection().GetAllowUsingPivotTables())
        {
            writer.WriteBoolAttribute("pivotTables", false);
        }
        if (getEnableSelection() == SpreadsheetGear.EnableSelection.NoSelection)
        {
            writer.WriteBoolAttribute("selectUnlockedCells", true);
        }
        writer.WriteEndElement();
    }

    private void readAutoFilter(StyleElementReader reader)
    {
        AutoFilterReader context = new AutoFilterReader();
        context.element = reader;
        context.sheet = this;
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
        context.element.ReadChildren(new SimpleCallback(context.ReadElement));
        // Runs after the attributes and all children are read, so the applied state reflects the
        // complete filter.
        this.UpdateAutoFilterApplied();
    }

    private void writeAutoFilter(XmlPartWriter writer)
    {
        // With no filter, no autoFilter element is written.
        if (this.autoFilter != null)
        {
            this.autoFilter.WriteXml(writer);
        }
    }

    private void readDimension(StyleElementReader reader)
    {
        // A dimension element without ref is reported as corrupt. MoveToAttribute also places the
        // reader on that attribute before ReadRange reads it.
        if (!reader.GetReader().MoveToAttribute("ref"))
        {
            reader.ThrowCorrupt();
        }
        GridRect range;
        reader.ReadRange(out range);
        // Only the range's maximum row and column are kept.
        this.ckg = range.MaxRow;
        this.ckh = range.MaxColumn;
    }

    private void writeDimension(XmlPartWriter writer)
    {
        writer.WriteStartElement("dimension");
        // Writes the dimension field. The read side stores only the maximum row and column of the
        // range it reads.
        writer.WriteRangeAttribute("ref", ref this.dimension);
        writer.WriteEndElement();
    }

    private void readPageMargins(StyleElementReader reader)
    {
        PageMarginsContext context = new PageMarginsContext();
        context.element = reader;
        context.sheet = this;
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
    }

    private void writePageMargins(XmlPartWriter writer)
    {
        writer.WriteStartElement("pageMargins");
        // All six margins are written in inches, each one always present.
        writer.WriteNumberAttribute("left", this.objectsHost().LeftMarginInches);
        writer.WriteNumberAttribute("right", this.objectsHost().RightMarginInches);
        writer.WriteNumberAttribute("top", this.objectsHost().TopMarginInches);
        writer.WriteNumberAttribute("bottom", this.objectsHost().BottomMarginInches);
        writer.WriteNumberAttribute("header", this.objectsHost().HeaderMarginInches);
        writer.WriteNumberAttribute("footer", this.objectsHost().FooterMarginInches);
        writer.WriteEndElement();
    }

    private void readDrawing(StyleElementReader reader)
    {
        ColsContext context = new ColsContext();
        context.element = reader;
        context.sheet = this;
        // Reads the attributes, then requires the element to be empty.
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
        ((XmlPartReader)context.element).ReadEmptyContent();
    }

    private void writeDrawing(XmlPartWriter writer)
    {
        // The drawing element is written only when LayoutState.ShapeCount exceeds GetCommentCount(), the count that
        // writeLegacyDrawing treats as comments.
        if (this.chartDrawing != null && this.chartDrawing.LayoutState.ShapeCount > this.chartDrawing.GetCommentCount())
        {
            writer.WriteStartElement("drawing");
            // The relationship id is taken once and used both for the r:id attribute and for the
            // part's relationship, so the two match.
            string relationshipId = writer.NextRelationshipId();
            writer.GetXmlWriter().WriteAttributeString("r", "id", null, relationshipId);
            // Creates a drawing part whose URI is built from the drawing's object id base;
            // WriteShapes fills its content.
            writer.WritePart(writer.GetPackageWriter().NewDrawingPartUri(this.chartDrawing.GetObjectIdBase()), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing", "application/vnd.openxmlformats-officedocument.drawing+xml", relationshipId, new Action<XmlPartWriter>(this.WriteShapes));
            writer.WriteEndElement();
        }
    }

    private void readLegacyDrawing(StyleElementReader reader)
    {
        DrawingContext context = new DrawingContext();
        context.element = reader;
        context.sheet = this;
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
        ((XmlPartReader)context.element).ReadEmptyContent();
    }

    private void writeLegacyDrawing(XmlPartWriter writer)
    {
        if (this.chartDrawing != null)
        {
            // Comments and controls both need the VML part. Example: 2 comments and no controls
            // give legacyDrawing plus a comments part; no comments and 1 control give
            // legacyDrawing only.
            bool hasComments = this.chartDrawing.GetCommentCount() > 0;
            bool hasShapes = this.chartDrawing.LayoutState.ControlCount > 0;
            if (hasComments || hasShapes)
            {
                writer.WriteStartElement("legacyDrawing");
                string relationshipId = writer.NextRelationshipId();
                writer.WriteAttribute("r", "id", null, relationshipId);
                // The VML part is filled by WriteVmlShapes.
                writer.WritePart(writer.GetPackageWriter().NewVmlDrawingPartUri(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing", "application/vnd.openxmlformats-officedocument.vmlDrawing", relationshipId, new Action<VmlShapeWriter>(this.WriteVmlShapes));
                writer.WriteEndElement();
            }
            if (hasComments)
            {
                // The comments part gets its own relationship id but no element in the sheet XML;
                // only the relationship links it.
                string relationshipId = writer.NextRelationshipId();
                writer.WritePart(writer.GetPackageWriter().NewCommentsPartUri(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments", "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml", relationshipId, new Action<XmlPartWriter>(this.WriteShapeParts));
            }
        }
    }

    private void readLegacyDrawingHF(StyleElementReader reader)
    {
        ControlReader context = new ControlReader();
        context.element = reader;
        context.sheet = this;
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
        ((XmlPartReader)context.element).ReadEmptyContent();
    }

    private void writeLegacyDrawingHF(XmlPartWriter writer)
    {
        // The header/footer VML part is written only when chartManager exists and holds at least
        // one shape.
        if (this.chartManager != null && this.chartManager.GetShapeCount() > 0)
        {
            writer.WriteStartElement("legacyDrawingHF");
            string relationshipId = writer.NextRelationshipId();
            writer.WriteAttribute("r", "id", null, relationshipId);
            // This second VML part is filled by WriteChartVmlShapes instead of WriteVmlShapes.
            writer.WritePart(writer.GetPackageWriter().NewVmlDrawingPartUri(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing", "application/vnd.openxmlformats-officedocument.vmlDrawing", relationshipId, new Action<VmlShapeWriter>(this.WriteChartVmlShapes));
            writer.WriteEndElement();
        }
    }

    private void readComments(StyleElementReader reader)
    {
        // The comments part is opened only when the drawing already counts comments. With a count
        // of zero, nothing is read.
        if (this.chartDrawing.GetCommentCount() <= 0)
        {
            return;
        }
        // When no related comments part exists, this returns null and the method ends without
        // reading.
        StyleElementReader commentsReader = reader.TryOpenRelatedReader("http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments");
        if (commentsReader != null)
        {
            // The related reader is disposed once the comments are read, even if ReadXml throws.
            using (commentsReader)
            {
                this.chartDrawing.GetComments().ReadXml(commentsReader);
            }
        }
    }

    private void writeControls(XmlPartWriter writer)
    {
        if (this.chartDrawing != null && this.chartDrawing.LayoutState.ControlCount > 0)
        {
            // The push happens only when there are controls; writeWorksheet pops after the root
            // element closes.
            writer.GetPackageWriter().PushShapeRegistry((ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle)this);
            ShapeFactory.ShapeImpl.ShapeCollection.ControlReaders.WriteControls(this.chartDrawing, writer);
        }
    }

    private void readSheetViews(StyleElementReader reader)
    {
        SheetViewsContext context = new SheetViewsContext();
        context.element = reader;
        context.sheet = this;
        // View numbering starts at 0 for the first sheetView child.
        context.viewIndex = 0;
        context.element.ReadElement(new SimpleCallback(context.ReadElement));
    }

    private void writeSheetViews(XmlPartWriter writer)
    {
        writer.WriteStartElement("sheetViews");
        // One sheetView is written for each listener, in the listeners' order.
        for (int i = 0; i < this.listeners.GetCount(); i++)
        {
            this.listeners.GetItem(i).WriteSheetView(writer, this);
        }
        writer.WriteEndElement();
    }

    private void readSheetFormat(StyleElementReader reader)
    {
        SheetFormatContext context = new SheetFormatContext();
        context.element = reader;
        context.sheet = this;
        // The context starts from the current defaults, so a flag whose attribute is missing keeps
        // its present value when it is written back below.
        context.defaultRowFlags = (RowFlags)(ushort)this.rowFlags.GetDefaultValue();
        context.defaultColumnFlags = (ColumnFlags)(ushort)this.columnFlags.GetDefaultValue();
        context.hasDefaultColWidth = false;
        context.element.ForEachAttribute(new SimpleCallback(context.ReadAttribute));
        // The updated flags are written back only after every attribute has been read.
        this.rowFlags.SetDefaultValue((ushort)context.defaultRowFlags);
        this.columnFlags.SetDefaultValue((ushort)context.defaultColumnFlags);
    }

    private void writeSheetFormat(XmlPartWriter writer)
    {
        writer.WriteStartElement("sheetFormatPr");
        // A set ColumnFlags.Hidden forces defaultColWidth to 0 and takes precedence over a custom
        // width.
        if ((this.getColumnStyles() & ColumnFlags.Hidden) != 0)
        {
            writer.WriteIntAttribute("defaultColWidth", 0);
        }
        else if (this.hasCustomColumnWidth)
        {
            // Stored widths are divided by 256. For example 2560 writes 10.
            writer.WriteNumberAttribute("defaultColWidth", (double)this.columnWidths.GetDefaultValue() * 0.00390625);
        }
        // Stored heights are divided by 20. For example 300 writes 15.
        writer.WriteNumberAttribute("defaultRowHeight", (double)this.columnHeights.GetDefaultValue() / 20.0);
        RowFlags defaultRowFlags = (RowFlags)(ushort)this.rowFlags.GetDefaultValue();
        writer.WriteTrueAttribute("customHeight", (defaultRowFlags & RowFlags.CustomHeight) != 0);
        writer.WriteTrueAttribute("zeroHeight", (defaultRowFlags & RowFlags.Hidden) != 0);
        writer.WriteTrueAttribute("thickTop", (defaultRowFlags & RowFlags.ThickTop) != 0);
        writer.WriteTrueAttribute("thickBottom", (defaultRowFlags & RowFlags.ThickBottom) != 0);
        int level;
        // Stored levels are one above the written value. RowLevels 3 writes outlineLevelRow 2, and
        // 0 writes nothing.
        if ((level = this.dirtyState.RowLevels) != 0)
        {
            writer.WriteIntAttribute("outlineLevelRow", level - 1);
        }
        if ((level = this.dirtyState.ColumnLevels) != 0)
        {
            writer.WriteIntAttribute("outlineLevelCol", level - 1);
        }
        writer.WriteEndElement();
    }

    private void readColumns(StyleElementReader reader)
    {
        ColumnsContext context = new ColumnsContext();
        context.element = reader;
        context.sheet = this;
        context.nextColumn = 0;
        context.element.ReadElement(new SimpleCallback(context.ReadElement));
    }

    private void writeColumns(XmlPartWriter writer, BiffRecordStream record)
    {
        // Columns are walked in ranges; each range ends at the nearest run end among flags, style
        // and width, so its three values are the same for every column in it.
        int column = 0;
        bool colsStarted = false;
        ColumnFlags defaultFlags = this.getColumnStyles();
        // When the default flags include Hidden, the default width is treated as 0. Any column
        // with a nonzero stored width then counts as non-default.
        int defaultWidth = this.columnWidths.GetDefaultValue();
        if ((defaultFlags & ColumnFlags.Hidden) != 0)
        {
            defaultWidth = 0;
        }
        // XML compares styles with index 0 and BIFF with index 15.
        int defaultStyle = (writer != null) ? 0 : 15;
        while (column <= 16383)
        {
            int flagsStart;
            int flagsEnd;
            int flags;
            this.columnFlags.FindRun(column, out flagsStart, out flagsEnd, out flags);
            int styleStart;
            int styleEnd;
            CellFormat style;
            this.columnStyles.GetRun(column, out styleStart, out styleEnd, out style);
            int widthStart;
            int widthEnd;
            int width;
            this.columnWidths.FindRun(column, out widthStart, out widthEnd, out width);
            // Example: a flags run 0-9, a style run 0-4 and a width run 0-20 give lastColumn 4,
            // and the next pass starts at 5.
            int lastColumn = flagsEnd;
            if (styleEnd < lastColumn)
            {
                lastColumn = styleEnd;
            }
            if (widthEnd < lastColumn)
            {
                lastColumn = widthEnd;
            }
            // A range is emitted when its flags, width or style differ from the defaults. In BIFF
            // mode it is also emitted once it reaches column 255 with a style other than the
            // default format, or whenever hasCustomColumnWidth is set.
            if (flags != (ushort)defaultFlags || width != defaultWidth || ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)style).GetIndex() != defaultStyle || (record != null && ((lastColumn >= 255 && (object)style != (object)this.ckd.GetDefaultFormat()) || this.hasCustomColumnWidth)))
            {
                if (writer != null)
                {
                    // The cols wrapper opens only before the first col written, so a sheet whose
                    // columns are all default gets no cols element.
                    if (!colsStarted)
                    {
                        writer.WriteStartElement("cols");
                        colsStarted = true;
                    }
                    writer.WriteStartElement("col");
                    // min and max are 1-based. Columns 0-4 write min 1 and max 5.
                    writer.WriteIntAttribute("min", column + 1);
                    writer.WriteIntAttribute("max", lastColumn + 1);
                    // The width is divided by 256, as in writeSheetFormat.
                    writer.WriteNumberAttribute("width", (double)width * 0.00390625);
                    if (((SharedItem<CellFormat, CellFormat.CellFormatCollection>)style).GetIndex() != 0)
                    {
                        writer.WriteIntAttribute("style", ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)style).GetIndex());
                    }
                    // The flag bits map as follows: 8 is hidden, 64 bestFit, 32 customWidth, 128
                    // phonetic, 7 (the low three bits) the outline level, and 16 collapsed.
                    if ((flags & 8) != 0)
                    {
                        writer.WriteBoolAttribute("hidden", true);
                    }
                    if ((flags & 64) != 0)
                    {
                        writer.WriteBoolAttribute("bestFit", true);
                    }
                    if ((flags & 32) != 0)
                    {
                        writer.WriteBoolAttribute("customWidth", true);
                    }
                    if ((flags & 128) != 0)
                    {
                        writer.WriteBoolAttribute("phonetic", true);
                    }
                    if ((flags & 7) != 0)
                    {
                        writer.WriteIntAttribute("outlineLevel", flags & 7);
                    }
                    if ((flags & 16) != 0)
                    {
                        writer.WriteBoolAttribute("collapsed", true);
                    }
                    writer.WriteEndElement();
                }
                else
                {
                    // BIFF mode writes only ranges that start at column 255 or lower, and the loop
                    // stops after the first emitted range that reaches 255.
                    if (column <= 255)
                    {
                        writeColumnRecord(record, column, lastColumn, flags, width, ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)style).GetIndex());
                    }
                    if (lastColumn >= 255)
                    {
                        break;
                    }
                }
            }
            column = lastColumn + 1;
        }
        if (colsStarted)
        {
            writer.WriteEndElement();
        }
    }

    private void writeColumnRecord(BiffRecordStream record, int firstColumn, int lastColumn, int flags, int width, int styleIndex)
    {
        record.BeginRecord(BiffRecordStream.RecordType.ColInfo);
        // Any range reaching column 255 is recorded as ending at 256.
        if (lastColumn >= 255)
        {
            lastColumn = 256;
        }
        ((BiffStreamBase)record).WriteUInt16(firstColumn);
        ((BiffStreamBase)record).WriteUInt16(lastColumn);
        ((BiffStreamBase)record).WriteUInt16(Math.Min(width, 65535));
        ((BiffStreamBase)record).WriteUInt16(styleIndex);
        // The outline level moves into bits 8-10 and the other flags map to new bits. Example:
        // flags 42 (level 2, hidden, customWidth) give 512 | 1 | 2 = 515.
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
        ((BiffStreamBase)record).WriteUInt16(options);
        ((BiffStreamBase)record).WriteUInt16(0);
        // The record ends after a trailing zero word.
        record.EndRecord();
    }

    private void readMergeCells(StyleElementReader reader)
    {
        MergeCellReader context = new MergeCellReader();
        context.element = reader;
        context.sheet = this;
        int count;
        // When count is present, storage for that many ranges is reserved before the children are
        // read.
        if (context.element.TryGetIntAttribute("count", out count))
        {
            this.cellStore.Reserve(count);
        }
        // lastRange and overlapFound start cleared for the child reader.
        context.lastRange = default(GridRect);
        context.overlapFound = false;
        context.element.ReadChildren(new SimpleCallback(context.ReadElement));
        // Sorting and duplicate removal run only when the child reader flagged an overlap.
        if (context.overlapFound)
        {
            this.cellStore.SortAndRemoveDuplicates();
        }
    }

    private void writeMergeCells(XmlPartWriter writer)
    {
        this.cellStore.WriteXml(writer);
    }

    /// <summary>
    /// This maps the cell type attribute. Single-letter codes are accepted only when the value is
    /// one character long. "str" and "inlineStr" make target empty text before returning.
    /// </summary>
    private static CellState readCellType(StyleElementReader reader, FormulaCore.CalcValue target)
    {
        // Loads the attribute value into valueParser; Current is its first character and Remaining
        // the number of characters left.
        reader.LoadParser(false);
        switch (reader.valueParser.Current)
        {
            case 'n':
                // "n" maps to Number, but "n" followed by more characters does not match this
                // case.
                if (reader.valueParser.Remaining == 1)
                {
                    return CellState.Number;
                }
                break;
            case 's':
                if (reader.valueParser.Remaining == 1)
                {
                    return CellState.SharedString;
                }
                // "s" alone is a shared string; "str" is a formula string and starts as empty
                // text.
                if (reader.valueParser.TextEquals("str"))
                {
                    target.SetEmptyText();
                    return CellState.String;
                }
                break;
            case 'b':
                if (reader.valueParser.Remaining == 1)
                {
                    return CellState.Boolean;
                }
                break;
            case 'e':
                if (reader.valueParser.Remaining == 1)
                {
                    return CellState.Error;
                }
                break;
            case 'i':
                // "i" matches only the full "inlineStr".
                if (reader.valueParser.TextEquals("inlineStr"))
                {
                    target.SetEmptyText();
                    return CellState.InlineString;
                }
                break;
        }
        // Any other value is reported as corrupt and returns the same state as "n".
        reader.ThrowCorrupt();
        return CellState.Number;
    }
}
