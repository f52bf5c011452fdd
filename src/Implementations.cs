internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle {
    internal sealed partial class PageSetup2 : SpreadsheetGear.IPageSetup, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle {
        public string PrintTitleRows {
            get {
                this.CheckAccess();
                try {
                    // The reference held in cjn().ezm is parsed in A1 style, and only its areas
                    // that cover whole rows are kept. For example, "$A:$B,$1:$2" gives "$1:$2". A
                    // null parse result, or any exception thrown while parsing or reading the
                    // areas, falls through to the empty string.
                    SpreadsheetGear.IRange titles = this.worksheet.ParseRange(this.worksheet.cjn().ezm, SpreadsheetGear.ReferenceStyle.A1);
                    if (titles != null) {
                        System.Text.StringBuilder text = new System.Text.StringBuilder();
                        for (int i = 0; i < titles.AreaCount; i++) {
                            SpreadsheetGear.IRange area = titles.GetArea(i);
                            if (area.IsEntireRows) {
                                // The list separator goes only between entries, so the text has no
                                // leading or trailing separator.
                                if (text.Length != 0) {
                                    text.Append(this.worksheet.cjn().ListSeparator());
                                }
                                text.Append(area.Address);
                            }
                        }
                        return text.ToString();
                    }
                } catch {
                }
                return "";
            }
            set {
                this.CheckAccess();
                SpreadsheetGear.IRange rows = null;
                // Null and "" skip validation and leave rows null, which clears the row part of
                // the titles. Any other text must parse to exactly one area that is not whole
                // columns, or an ArgumentException is thrown before anything changes.
                if (value != null && value.Length != 0) {
                    rows = this.worksheet.ParseRange(value, SpreadsheetGear.ReferenceStyle.A1);
                    if (rows == null || rows.AreaCount != 1 || rows.IsEntireColumns) {
                        throw new System.ArgumentException(string.Concat("Invalid print title rows: '", value, "'."));
                    }
                }
                꼖 workbook = this.worksheet.ckb;
                System.Text.StringBuilder formula = new System.Text.StringBuilder();
                formula.Append('=');
                // The stored titles hold both columns and rows in one formula, so the current
                // column titles are read back first and kept. Only the row part is replaced.
                formula.Append(PrintTitleColumns);
                if (rows != null) {
                    // A partial area is widened to whole rows, so "A1:C2" is stored as the entire
                    // rows 1 to 2.
                    if (!rows.IsEntireRows) {
                        rows = rows.EntireRow;
                    }
                    // A length above 1 means column titles were already appended after the '=', so
                    // a separator is needed before the rows.
                    if (formula.Length > 1) {
                        formula.Append(workbook.GetLocale().ListSeparator());
                    }
                    formula.Append(rows.Address);
                }
                // When neither columns nor rows remain, the formula is just "=". In that case the
                // name is removed instead of being stored with an empty reference, and nothing is
                // done if it does not exist.
                if (formula.Length > 1) {
                    this.worksheet.Names.Add(this.worksheet.cjn().ezm, formula.ToString(), SpreadsheetGear.ReferenceStyle.A1);
                    return;
                }
                SpreadsheetGear.IName name = this.worksheet.Names[this.worksheet.cjn().ezm];
                if (name != null) {
                    name.Delete();
                }
            }
        }
        /// <summary>
        /// Index 2 of FooterTexts is the right section, matching the R code at index 2 of
        /// SectionCodes. SetText turns null into "" and raises a page change only when the text
        /// differs.
        /// </summary>
        public string RightFooter {
            get {
                this.CheckAccess();
                return FooterTexts[2];
            }
            set {
                this.CheckAccess();
                this.SetText(ref FooterTexts[2], value);
            }
        }
        /// <summary>
        /// The picture is looked up by the two-letter position code; see GetPicture.
        /// </summary>
        public SpreadsheetGear.Printing.IGraphic RightFooterPicture {
            get {
                return this.GetPicture("RF");
            }
        }
        public string RightHeader {
            get {
                this.CheckAccess();
                return HeaderTexts[2];
            }
            set {
                this.CheckAccess();
                this.SetText(ref HeaderTexts[2], value);
            }
        }
        public SpreadsheetGear.Printing.IGraphic RightHeaderPicture {
            get {
                return this.GetPicture("RH");
            }
        }
        /// <summary>
        /// The value is in points and is stored in inches at 72 points per inch. For example, the
        /// default 0.7 inches reads as 50.4 points, and setting 36 points stores 0.5 inches. The
        /// getter does not call CheckAccess.
        /// </summary>
        public double RightMargin {
            get {
                return this.RightMarginInches * 72d;
            }
            set {
                this.CheckAccess();
                value /= 72d;
                // The change event is raised only when the converted inch value differs, so
                // setting the same margin again is silent.
                if (this.RightMarginInches != value) {
                    this.RightMarginInches = value;
                    this.MarkChanged();
                }
            }
        }
        /// <summary>
        /// Same conversion as RightMargin: the points given are divided by 72 and stored as inches.
        /// Setting 54 points stores the default 0.75.
        /// </summary>
        public double TopMargin {
            get {
                return this.TopMarginInches * 72d;
            }
            set {
                this.CheckAccess();
                value /= 72d;
                if (this.TopMarginInches != value) {
                    this.TopMarginInches = value;
                    this.MarkChanged();
                }
            }
        }
        /// <summary>
        /// While fit-to-pages scaling is on, 100 is reported whatever ZoomValue holds.
        /// EnsurePrinterDefaults runs first so the 255 set by the constructor is never returned. On
        /// a fresh page setup, the needs-defaults bit makes it reset ZoomValue to 100.
        /// </summary>
        public int Zoom {
            get {
                this.CheckAccess();
                this.EnsurePrinterDefaults();
                if (!FitToPagesEnabled) {
                    return this.ZoomValue;
                }
                return 100;
            }
            set {
                this.CheckAccess();
                // Out-of-range values, for example 5 or 500, throw before any state changes.
                if (value < 10 || value > 400) {
                    throw new System.ArgumentOutOfRangeException("Page setup zoom must be between 10 and 400.");
                }
                this.EnsurePrinterDefaults();
                // Setting the same zoom still counts as a change when fit-to-pages is on, because
                // the assignment switches fit-to-pages off in favour of the explicit percentage.
                if (this.ZoomValue != value || FitToPagesEnabled) {
                    FitToPagesEnabled = false;
                    this.ZoomValue = value;
                    this.MarkChanged();
                }
            }
        }
        /// <summary>
        /// PrintFlags starts as 4, so only the needs-printer-defaults bit is set. Printer-dependent
        /// fields such as zoom, paper size and print quality are filled in later by
        /// InitializePrinterDefaults. The 255 zoom stands until then.
        /// </summary>
        internal PageSetup2(Worksheet worksheet) {
            this.worksheet = worksheet;
            PrintFlags = 4;
            // Each header and footer has three sections: left, center and right. Each starts as ""
            // rather than null, and AppendSection reads the length of every section.
            HeaderTexts = new string[3];
            HeaderTexts[0] = HeaderTexts[1] = HeaderTexts[2] = "";
            FirstPage = TallPages = WidePages = 1;
            FooterTexts = new string[3];
            FooterTexts[0] = FooterTexts[1] = FooterTexts[2] = "";
            BottomMarginInches = this.TopMarginInches = 0.75;
            LeftMarginInches = this.RightMarginInches = 0.7;
            HeaderMarginInches = FooterMarginInches = 0.3;
            this.ZoomValue = 255;
            GridlinesSet = true;
        }
        /// <summary>
        /// Overwrites the six margins set by the constructor with 1 inch top and bottom, 0.75 left
        /// and right, and 0.5 for header and footer. All other settings are left as they are.
        /// </summary>
        internal void ApplyLegacyMargins() {
            BottomMarginInches = this.TopMarginInches = 1d;
            LeftMarginInches = this.RightMarginInches = 0.75;
            HeaderMarginInches = FooterMarginInches = 0.5;
        }
        /// <summary>
        /// PrintFlags packs several settings into one 16-bit value. Bit 1 is the page order, 2 the
        /// orientation, 4 needs-printer-defaults, 8 black and white, 16 draft, 32 and 512 the
        /// comment placement, 128 use-first-page-number, and bits 10 and 11 the error display.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsBlackAndWhite() {
            return (PrintFlags & 8) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetBlackAndWhite(bool value) {
            if (value) {
                PrintFlags |= 8;
                return;
            }
            // 65527 is 0xFFF7, which clears only bit 8 and keeps the other fifteen bits.
            PrintFlags &= 65527;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsDraft() {
            return (PrintFlags & 16) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetDraft(bool value) {
            if (value) {
                PrintFlags |= 16;
                return;
            }
            // 65519 is 0xFFEF, which clears only bit 16.
            PrintFlags &= 65519;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool UsesFirstPageNumber() {
            return (PrintFlags & 128) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetUseFirstPageNumber(bool value) {
            if (value) {
                PrintFlags |= 128;
                return;
            }
            // 65407 is 0xFF7F, which clears only bit 128.
            PrintFlags &= 65407;
        }
        /// <summary>
        /// While this bit is set, the printer-dependent fields have not been resolved.
        /// InitializePrinterDefaults clears it after filling them in, and ReadPageSetup clears it
        /// before reading attributes.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool NeedsPrinterDefaults() {
            return (PrintFlags & 4) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetNeedsPrinterDefaults(bool value) {
            if (value) {
                PrintFlags |= 4;
                return;
            }
            // 65531 is 0xFFFB, which clears only bit 4.
            PrintFlags &= 65531;
        }
        /// <summary>
        /// A clear bit 1 means DownThenOver, so a zero flag word reports the default order.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.Order GetOrder() {
            if ((PrintFlags & 1) == 0) {
                return SpreadsheetGear.Order.DownThenOver;
            }
            return SpreadsheetGear.Order.OverThenDown;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetOrder(SpreadsheetGear.Order value) {
            if (value == SpreadsheetGear.Order.OverThenDown) {
                PrintFlags |= 1;
                return;
            }
            // Any value other than OverThenDown clears bit 1, and so maps to DownThenOver.
            PrintFlags &= 65534;
        }
        /// <summary>
        /// A clear bit 2 reads as Landscape and a set bit as Portrait.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.PageOrientation GetOrientation() {
            if ((PrintFlags & 2) == 0) {
                return SpreadsheetGear.PageOrientation.Landscape;
            }
            return SpreadsheetGear.PageOrientation.Portrait;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetOrientation(SpreadsheetGear.PageOrientation value) {
            // Only Landscape clears bit 2; any other value sets it and reads back as Portrait.
            if (value == SpreadsheetGear.PageOrientation.Landscape) {
                PrintFlags &= 65533;
                return;
            }
            PrintFlags |= 2;
        }
        /// <summary>
        /// Both bits (544 = 512 + 32) mean SheetEnd, and 32 alone means InPlace. Bit 512 alone, or
        /// neither bit, reads as NoComments.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.PrintLocation GetPrintComments() {
            switch (PrintFlags & 544) {
            case 544:
                return SpreadsheetGear.PrintLocation.SheetEnd;
            case 32:
                return SpreadsheetGear.PrintLocation.InPlace;
            }
            return SpreadsheetGear.PrintLocation.NoComments;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetPrintComments(SpreadsheetGear.PrintLocation value) {
            // 64991 is 0xFDDF, which clears both comment bits first. Each value therefore replaces
            // the previous one, and NoComments leaves both bits clear.
            PrintFlags &= 64991;
            if (value == SpreadsheetGear.PrintLocation.SheetEnd) {
                PrintFlags |= 544;
                return;
            }
            if (value == SpreadsheetGear.PrintLocation.InPlace) {
                PrintFlags |= 32;
            }
        }
        /// <summary>
        /// Bits 10 and 11 (mask 3072) hold the enum value shifted down by 10. For example, flags
        /// with only bit 2048 set give 2.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.PrintErrors GetPrintErrors() {
            return (SpreadsheetGear.PrintErrors)((PrintFlags & 3072) >> 10);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetPrintErrors(SpreadsheetGear.PrintErrors value) {
            // -3073 is the complement of 3072, so only bits 10 and 11 are cleared before the new
            // value is shifted in. A value of 2 sets bit 2048. The result is cast back to 16 bits.
            PrintFlags = (ushort)(PrintFlags & -3073 | (int)value << 10);
        }
        internal void CheckAccess() {
            this.worksheet.cjl();
        }
        /// <summary>
        /// Header and footer arrays are rebuilt so the two objects do not share arrays; the strings
        /// themselves are immutable. PrinterSettings is assigned by reference, so both objects
        /// point at one byte array afterwards.
        /// </summary>
        internal void CopyFrom(Worksheet.PageSetup2 source) {
            PrintFlags = source.PrintFlags;
            BottomMarginInches = source.BottomMarginInches;
            CenterHorizontal = source.CenterHorizontal;
            CenterVertical = source.CenterVertical;
            ArrangeCount = source.ArrangeCount;
            OptionsMask = source.OptionsMask;
            GridlinesSet = source.GridlinesSet;
            FirstPage = source.FirstPage;
            FitToPagesEnabled = source.FitToPagesEnabled;
            TallPages = source.TallPages;
            WidePages = source.WidePages;
            FooterTexts = new string[source.FooterTexts.Length];
            for (int i = 0; i < FooterTexts.Length; i++) {
                FooterTexts[i] = source.FooterTexts[i];
            }
            FooterMargin = source.FooterMargin;
            HeaderTexts = new string[source.HeaderTexts.Length];
            for (int i = 0; i < HeaderTexts.Length; i++) {
                HeaderTexts[i] = source.HeaderTexts[i];
            }
            HeaderMarginInches = source.HeaderMarginInches;
            LeftMarginInches = source.LeftMarginInches;
            PaperSizeValue = source.PaperSizeValue;
            PrinterSettings = source.PrinterSettings;
            PrintGridlinesValue = source.PrintGridlinesValue;
            PrintHeadingsValue = source.PrintHeadingsValue;
            PrintQualityValue = source.PrintQualityValue;
            this.PrintQualityVerticalValue = source.PrintQualityVerticalValue;
            this.RightMarginInches = source.RightMarginInches;
            this.TopMarginInches = source.TopMarginInches;
            this.ZoomValue = source.ZoomValue;
        }
        internal void WriteFooter(ref EscapedNameBuffer buffer) {
            this.WriteSections(ref buffer, FooterTexts);
        }
        internal void WriteHeader(ref EscapedNameBuffer buffer) {
            this.WriteSections(ref buffer, HeaderTexts);
        }
        /// <summary>
        /// The buffer is emptied first, then each section is appended in left, center, right order
        /// with the code from SectionCodes at the same index. Empty sections add nothing, so the
        /// result is "" when all are empty.
        /// </summary>
        internal void WriteSections(ref EscapedNameBuffer buffer, string[] sections) {
            buffer.Resize(0);
            for (int i = 0; i < sections.Length; i++) {
                AppendSection(ref buffer, sections[i], SectionCodes[i][0]);
            }
        }
        internal void ReadArrangeCount(BiffRecordStream record) {
            ArrangeCount = ((BiffStreamBase)record).ReadUInt16();
        }
        /// <summary>
        /// A record with no bytes left leaves the existing footer sections untouched. Otherwise the
        /// text is read into the record's shared TextBuilder and split into sections at once.
        /// </summary>
        internal void ReadFooterRecord(BiffRecordStream record) {
            if (record.RemainingLength() != 0) {
                record.ReadString(ref record.TextBuilder);
                this.ParseFooter(ref record.TextBuilder);
            }
        }
        internal void ReadHeaderRecord(BiffRecordStream record) {
            if (record.RemainingLength() != 0) {
                record.ReadString(ref record.TextBuilder);
                this.ParseHeader(ref record.TextBuilder);
            }
        }
        internal void ReadPrinterSettings(BiffRecordStream record) {
            // The array size comes from record.RemainingLength(), so a zero-length record stores an empty array.
            byte[] data = new byte[record.RemainingLength()];
            record.Read(data, 0, data.Length);
            PrinterSettings = data;
        }
        /// <summary>
        /// Joins the bytes left in this record onto the settings already read, for settings spread
        /// over several records. PrinterSettings must already be non-null, as its length is read
        /// first.
        /// </summary>
        internal void AppendPrinterSettings(BiffRecordStream record) {
            byte[] data = new byte[PrinterSettings.Length + record.RemainingLength()];
            global::ArrayUtil.Copy(PrinterSettings, data, PrinterSettings.Length);
            record.Read(data, PrinterSettings.Length, record.RemainingLength());
            PrinterSettings = data;
        }
        /// <summary>
        /// The fields are read in a fixed order: paper size, zoom, first page, pages wide, pages
        /// tall, flags, two quality values, two margins as doubles, then the 16-bit value stored in
        /// OptionsMask. Reading out of this order would shift every later field.
        /// </summary>
        internal void ReadSetupRecord(BiffRecordStream record) {
            PaperSizeValue = (SpreadsheetGear.PaperSize)((BiffStreamBase)record).ReadUInt16();
            this.ZoomValue = ((BiffStreamBase)record).ReadUInt16();
            FirstPage = ((BiffStreamBase)record).ReadUInt16();
            WidePages = ((BiffStreamBase)record).ReadUInt16();
            TallPages = ((BiffStreamBase)record).ReadUInt16();
            PrintFlags = ((BiffStreamBase)record).ReadUInt16();
            PrintQualityValue = ((BiffStreamBase)record).ReadUInt16();
            this.PrintQualityVerticalValue = ((BiffStreamBase)record).ReadUInt16();
            ((BiffStreamBase)record).ReadDouble(ref HeaderMarginInches);
            ((BiffStreamBase)record).ReadDouble(ref FooterMarginInches);
            OptionsMask = ((BiffStreamBase)record).ReadUInt16();
        }
        /// <summary>
        /// A fresh reader object carries the owner into the attribute callback. ReadEmptyContent
        /// runs after all attributes are handled.
        /// </summary>
        internal void ReadPrintOptions(StyleElementReader reader) {
            Worksheet.PageSetup2.CenterOptionsReader handler = new Worksheet.PageSetup2.CenterOptionsReader();
            handler.reader = reader;
            handler.owner = this;
            handler.reader.ForEachAttribute(new SimpleCallback(handler.ReadAttribute));
            ((XmlPartReader)handler.reader).ReadEmptyContent();
        }
        internal void WritePrintOptions(XmlPartWriter writer) {
            // The element is written only when some value differs from its default: a centering,
            // headings or gridlines option is true, or GridlinesSet is false. When all are at
            // their defaults, nothing is written.
            if (CenterHorizontal | CenterVertical | PrintHeadingsValue | PrintGridlinesValue | !GridlinesSet) {
                writer.WriteStartElement("printOptions");
                writer.WriteTrueAttribute("horizontalCentered", CenterHorizontal);
                writer.WriteTrueAttribute("verticalCentered", CenterVertical);
                writer.WriteTrueAttribute("headings", PrintHeadingsValue);
                writer.WriteTrueAttribute("gridLines", PrintGridlinesValue);
                writer.WriteFalseAttribute("gridLinesSet", GridlinesSet);
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Printer defaults are resolved and the needs-defaults bit cleared before the attributes
        /// are read. Any attribute left out keeps the reset value: Letter paper, zoom 100, 600 dpi,
        /// one copy, and orientation by page kind. An attribute usePrinterDefaults="false" sets the
        /// bit again.
        /// </summary>
        internal void ReadPageSetup(StyleElementReader reader) {
            Worksheet.PageSetup2.PageSetupAttributeReader handler = new Worksheet.PageSetup2.PageSetupAttributeReader();
            handler.reader = reader;
            handler.owner = this;
            this.ResetPrinterDefaults();
            this.SetNeedsPrinterDefaults(false);
            handler.reader.ForEachAttribute(new SimpleCallback(handler.ReadAttribute));
            ((XmlPartReader)handler.reader).ReadEmptyContent();
        }
        internal void WritePageSetup(XmlPartWriter writer, string prefix, bool isChart) {
            // For non-chart pages, a non-default fit, page order, comment placement or error
            // display forces the element. For any page, it is forced when printer defaults are
            // resolved or when black-and-white, draft, first-page numbering or more than one copy
            // is set.
            if (!isChart && (WidePages != 1 || TallPages != 1 || this.GetOrder() != SpreadsheetGear.Order.DownThenOver || this.GetPrintComments() != SpreadsheetGear.PrintLocation.NoComments || this.GetPrintErrors() != SpreadsheetGear.PrintErrors.AsDisplayed) || (!this.NeedsPrinterDefaults() || this.IsBlackAndWhite() || this.IsDraft() || this.UsesFirstPageNumber() || OptionsMask > 1)) {
                writer.WriteStartElementOptionalPrefix(prefix, "pageSetup");
                // Paper size and scale are written only once printer defaults are resolved, since
                // before that the fields hold placeholder values. Letter and 100 are the defaults
                // and are left out.
                if (!this.NeedsPrinterDefaults()) {
                    if (PaperSizeValue != SpreadsheetGear.PaperSize.Letter) {
                        writer.WriteIntAttribute("paperSize", (int)PaperSizeValue);
                    }
                    if (this.ZoomValue != 100 && !isChart) {
                        writer.WriteIntAttribute("scale", this.ZoomValue);
                    }
                }
                // The first page number is written only when numbering is on and it differs from
                // 1. For example, FirstPage 5 with bit 128 set writes firstPageNumber="5".
                if (this.UsesFirstPageNumber() && FirstPage != 1) {
                    writer.WriteIntAttribute("firstPageNumber", FirstPage);
                }
                if (!isChart) {
                    if (WidePages != 1) {
                        writer.WriteIntAttribute("fitToWidth", (int)WidePages);
                    }
                    if (TallPages != 1) {
                        writer.WriteIntAttribute("fitToHeight", (int)TallPages);
                    }
                    if (this.GetOrder() != SpreadsheetGear.Order.DownThenOver) {
                        writer.WriteAttribute("pageOrder", "overThenDown");
                    }
                }
                // Written as usePrinterDefaults="false" for worksheets when the bit is still set.
                // This is read back by PageSetupAttributeReader, which sets the bit again.
                // Orientation is written only once defaults are resolved.
                if (this.NeedsPrinterDefaults()) {
                    if (!isChart) {
                        writer.WriteBoolAttribute("usePrinterDefaults", false);
                    }
                } else {
                    writer.WriteAttribute("orientation", this.GetOrientation() == SpreadsheetGear.PageOrientation.Landscape ? "landscape" : "portrait");
                }
                writer.WriteTrueAttribute("blackAndWhite", this.IsBlackAndWhite());
                writer.WriteTrueAttribute("draft", this.IsDraft());
                if (this.GetPrintComments() != SpreadsheetGear.PrintLocation.NoComments && !isChart) {
                    // InPlace is written as "asDisplayed" and SheetEnd as "atEnd". NoComments
                    // writes no attribute.
                    writer.WriteAttribute("cellComments", this.GetPrintComments() == SpreadsheetGear.PrintLocation.InPlace ? "asDisplayed" : "atEnd");
                }
                writer.WriteTrueAttribute("useFirstPageNumber", this.UsesFirstPageNumber());
                if (!isChart) {
                    string errors = null;
                    // AsDisplayed and any other value leave errors null, so no attribute is
                    // written.
                    switch (this.GetPrintErrors()) {
                    case SpreadsheetGear.PrintErrors.AsBlank:
                        errors = "blank";
                        break;
                    case SpreadsheetGear.PrintErrors.AsDash:
                        errors = "dash";
                        break;
                    case SpreadsheetGear.PrintErrors.AsNA:
                        errors = "NA";
                        break;
                    case SpreadsheetGear.PrintErrors.AsDisplayed:
                        break;
                    }
                    if (errors != null) {
                        writer.WriteAttribute("errors", errors);
                    }
                }
                if (!this.NeedsPrinterDefaults()) {
                    // Zero and 600 both count as the default resolution and are not written.
                    if (PrintQualityValue != 0 && PrintQualityValue != 600) {
                        writer.WriteIntAttribute("horizontalDpi", (int)PrintQualityValue);
                    }
                    if (this.PrintQualityVerticalValue != 0 && this.PrintQualityVerticalValue != 600) {
                        writer.WriteIntAttribute("verticalDpi", (int)this.PrintQualityVerticalValue);
                    }
                    // OptionsMask is written as the copy count only when it is above 1;
                    // ResetPrinterDefaults sets it to 1.
                    if (OptionsMask > 1) {
                        writer.WriteIntAttribute("copies", (int)OptionsMask);
                    }
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// The attributes are handled first and then the child elements. Only the odd header and
        /// footer text is kept; see HeaderFooterReader.
        /// </summary>
        internal void ReadHeaderFooter(StyleElementReader reader) {
            Worksheet.PageSetup2.HeaderFooterReader handler = new Worksheet.PageSetup2.HeaderFooterReader();
            handler.reader = reader;
            handler.owner = this;
            handler.reader.ForEachAttribute(new SimpleCallback(handler.ReadAttribute));
            handler.reader.ReadChildren(new SimpleCallback(handler.ReadElement));
        }
        internal void WriteHeaderFooter(XmlPartWriter writer, string prefix) {
            bool hasHeader = this.HasText(HeaderTexts);
            bool hasFooter = this.HasText(FooterTexts);
            // The element is written only when at least one section of the header or footer holds
            // text. Each child is written only for the one that does.
            if (hasHeader | hasFooter) {
                writer.WriteStartElementOptionalPrefix(prefix, "headerFooter");
                if (hasHeader) {
                    this.WriteHeaderFooterElement(writer, prefix, "oddHeader", HeaderTexts);
                }
                if (hasFooter) {
                    this.WriteHeaderFooterElement(writer, prefix, "oddFooter", FooterTexts);
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Null and empty sections both count as no text.
        /// </summary>
        private bool HasText(string[] sections) {
            for (int i = 0; i < sections.Length; i++) {
                if (sections[i] != null && sections[i].Length != 0) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Each non-empty section is written as an ampersand, its position code and the encoded
        /// text. For example, left "A" and right "B" give "&amp;LA&amp;RB". Empty sections are left
        /// out entirely.
        /// </summary>
        private void WriteHeaderFooterElement(XmlPartWriter writer, string prefix, string elementName, string[] sections) {
            writer.WriteStartElementOptionalPrefix(prefix, elementName);
            for (int i = 0; i < sections.Length; i++) {
                string section = sections[i];
                if (section != null && section.Length != 0) {
                    writer.GetXmlWriter().WriteString("&");
                    writer.GetXmlWriter().WriteString(SectionCodes[i]);
                    writer.WriteEncodedString(section);
                }
            }
            writer.WriteEndElement();
        }
        internal void ParseFooter(ref EscapedNameBuffer buffer) {
            this.ParseSections(ref buffer, FooterTexts);
        }
        internal void ParseHeader(ref EscapedNameBuffer buffer) {
            this.ParseSections(ref buffer, HeaderTexts);
        }
        /// <summary>
        /// The three sections are cleared, then the text is scanned for &amp;L, &amp;C or &amp;R,
        /// case-insensitive through host.ToUpper. Text before the first such code goes to the
        /// center section. For example, "Top&amp;LLeft&amp;RRight" gives center "Top", left "Left"
        /// and right "Right".
        /// </summary>
        internal void ParseSections(ref EscapedNameBuffer buffer, string[] sections) {
            sections[0] = sections[1] = sections[2] = "";
            TextCursor cursor = new TextCursor(this.worksheet.cjn(), buffer);
            int current = 1;
            int start = 0;
            WorkbookCulture host = this.worksheet.cjn();
            while (!cursor.AtEnd) {
                // Requiring more than one character left keeps a trailing lone '&' as ordinary
                // text rather than reading past the end.
                if (cursor[0] == '&' && cursor.Remaining > 1) {
                    int next;
                    switch (host.ToUpper(cursor[1])) {
                    case 'L':
                        next = 0;
                        break;
                    case 'C':
                        next = 1;
                        break;
                    case 'R':
                        next = 2;
                        break;
                    default:
                        // Any other code, for example "&P", is stepped over as two characters.
                        // start is not moved, so the code stays inside the current section's text.
                        cursor.Advance(2);
                        continue;
                    }
                    // The text since start is flushed into the section being collected, and the
                    // code is skipped. Collection then continues into the new section. A section
                    // named twice gets both pieces joined: "&Lab&Ccd&Lef" gives left "abef".
                    AppendText(ref sections[current], ref cursor, start);
                    cursor.Advance(2);
                    start = cursor.Position;
                    current = next;
                } else {
                    cursor.Advance();
                }
            }
            // Whatever follows the last section code belongs to the section that was current at
            // the end.
            AppendText(ref sections[current], ref cursor, start);
        }
        /// <summary>
        /// An empty section adds nothing, so a header with only center text writes just "&amp;C"
        /// and that text.
        /// </summary>
        private static void AppendSection(ref EscapedNameBuffer buffer, string text, char code) {
            if (text.Length != 0) {
                buffer.삾('&');
                buffer.삾(code);
                buffer.식(text);
            }
        }
        /// <summary>
        /// Nothing is added when the cursor has not moved past start. Otherwise the slice from
        /// start up to the cursor is appended to any text the section already holds.
        /// </summary>
        private static void AppendText(ref string section, ref TextCursor cursor, int start) {
            if (cursor.Position > start) {
                if (section.Length != 0) {
                    section = section + cursor.Substring(start, cursor.Position - start);
                    return;
                }
                section = cursor.Substring(start, cursor.Position - start);
            }
        }
        /// <summary>
        /// Accepts 0 through 32767; for example, 40000 throws.
        /// </summary>
        private static void ValidateFitToPages(int value) {
            if (value < 0 || value > 32767) {
                throw new System.ArgumentOutOfRangeException($"Fit to pages value must be between 0 and {32767}.");
            }
        }
        /// <summary>
        /// Resolves printer defaults without asking the printer. This has an effect only while the
        /// needs-defaults bit is set.
        /// </summary>
        private void EnsurePrinterDefaults() {
            this.InitializePrinterDefaults(false);
        }
        private void ResetPrinterDefaults() {
            OptionsMask = 1;
            // Chart pages default to Landscape and others to Portrait. The choice depends on
            // IsChartPage, so the chart host should be set before this runs.
            this.SetOrientation(this.IsChartPage() ? SpreadsheetGear.PageOrientation.Landscape : SpreadsheetGear.PageOrientation.Portrait);
            PaperSizeValue = SpreadsheetGear.PaperSize.Letter;
            PrintQualityValue = this.PrintQualityVerticalValue = 600;
            this.ZoomValue = 100;
        }
        /// <summary>
        /// Runs only while the needs-defaults bit is set, then clears it, so it takes effect once.
        /// When queryPrinter is true, getZoomState() may adjust the page setup. Any exception from
        /// it is swallowed, which leaves the reset values in place.
        /// </summary>
        internal void InitializePrinterDefaults(bool queryPrinter) {
            if (this.NeedsPrinterDefaults()) {
                this.ResetPrinterDefaults();
                this.SetNeedsPrinterDefaults(false);
                if (queryPrinter) {
                    try {
                        this.worksheet.getZoomState().ApplyPageSetup(this);
                    } catch (System.Exception) {
                    }
                }
            }
        }
        /// <summary>
        /// Every recorded page-setup change goes through here and raises a Page change on the
        /// worksheet.
        /// </summary>
        private void MarkChanged() {
            this.worksheet.OnSheetChanged(SheetChangeKind.Page);
        }
        /// <summary>
        /// Null is stored as "", so the sections never hold null through this path. The change
        /// event fires only when the new text differs.
        /// </summary>
        private void SetText(ref string field, string value) {
            if (value == null) {
                value = "";
            }
            if (!value.Equals(field)) {
                field = value;
                this.MarkChanged();
            }
        }
        /// <summary>
        /// The shape is looked up by its position name, for example "RH", in getChartShapesBackup.
        /// A PictureGraphic is returned even when there is no collection or no match, and it is
        /// then given a null shape.
        /// </summary>
        private ShapeFactory.ShapeImpl.PictureGraphic GetPicture(string position) {
            ShapeFactory.ShapeImpl shape;
            if (this.worksheet.getChartShapesBackup() != null) {
                shape = this.worksheet.getChartShapesBackup().FindByName(position);
            } else {
                shape = null;
            }
            return new ShapeFactory.ShapeImpl.PictureGraphic(this.worksheet, shape, position);
        }
        ShapeFactory.ShapeClientKind ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.ClientType {
            get { return ShapeFactory.ShapeClientKind.쀉; }
        }
        /// <summary>
        /// This handle always reports the OpenXml format; GetFactory also asks for an OpenXml shape
        /// factory.
        /// </summary>
        WorkbookFormat ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Format {
            get { return WorkbookFormat.OpenXml; }
        }
        /// <summary>
        /// No owning collection or shapes list is exposed through this handle; both return null.
        /// </summary>
        ShapeFactory.ShapeImpl.ShapeCollection ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Owner {
            get { return null; }
        }
        SpreadsheetGear.Shapes.IShapes ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Shapes {
            get { return null; }
        }
        Worksheet ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Worksheet {
            get { return this.worksheet; }
        }
        /// <summary>
        /// The value updates are ignored here. Only the shape-change overload below raises a page
        /// change.
        /// </summary>
        void ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Update(bool value) {
        }
        ShapeFactory ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.GetFactory(bool create) {
            return this.worksheet.ckd.GetShapeFactory(WorkbookFormat.OpenXml, create);
        }
        void ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Update(IShapeList shape, bool value, ObjRecord.ValueSourceKind source) {
        }
        /// <summary>
        /// A change to a header or footer picture is reported as a page-setup change on the
        /// worksheet.
        /// </summary>
        void ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Update(IShapeList shape, ShapeChange change) {
            this.MarkChanged();
        }
        void ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Update(double value) {
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal ChartImpl GetChartHost() {
            return this.graphicsOwner;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetChartHost(ChartImpl chart) {
            this.graphicsOwner = chart;
        }
        /// <summary>
        /// Without a chart host the sheet type decides, so a chart sheet counts as a chart page.
        /// With a host, the host's IsEmbeddedInShapes result is returned instead.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsChartPage() {
            if (this.GetChartHost() == null) {
                return this.worksheet.Type == SpreadsheetGear.SheetType.Chart;
            }
            return this.GetChartHost().IsEmbeddedInShapes();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasCustomSettings() {
            // False is returned only when every check matches. The flags must not be
            // black-and-white, draft or first-page numbering; orientation must read as Landscape;
            // paper must be 0 or Letter; both qualities 0 or 600; copies at most 1; margins at the
            // constructor values; and no header or footer text.
            if (!this.IsBlackAndWhite() && !this.IsDraft() && !this.UsesFirstPageNumber() && this.GetOrientation() != SpreadsheetGear.PageOrientation.Portrait) {
                if ((int)PaperSizeValue == 0 || PaperSizeValue == SpreadsheetGear.PaperSize.Letter) {
                    if (PrintQualityValue == 0 || PrintQualityValue == 600) {
                        if (this.PrintQualityVerticalValue == 0 || this.PrintQualityVerticalValue == 600) {
                            if (OptionsMask <= 1 && BottomMarginInches == 0.75 && this.TopMarginInches == 0.75 && LeftMarginInches == 0.7 && this.RightMarginInches == 0.7 && HeaderMarginInches == 0.3 && FooterMarginInches == 0.3 && !this.HasText(HeaderTexts)) {
                                return this.HasText(FooterTexts);
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Index 0, 1 and 2 give the left, center and right codes, the same numbering ParseSections
        /// uses for the section arrays.
        /// </summary>
        private static readonly string[] SectionCodes = new string[]{"L", "C", "R"};
        private sealed class CenterOptionsReader {
            public StyleElementReader reader;
            public Worksheet.PageSetup2 owner;
            public CenterOptionsReader() {
            }
            /// <summary>
            /// Each known attribute sets one boolean on the owner. Any other name goes to
            /// CheckAttribute.
            /// </summary>
            internal void ReadAttribute() {
                switch (reader.CurrentLocalName()) {
                case "horizontalCentered":
                    this.owner.CenterHorizontal = ((XmlPartReader)reader).ReadBoolean();
                    return;
                case "verticalCentered":
                    this.owner.CenterVertical = ((XmlPartReader)reader).ReadBoolean();
                    return;
                case "headings":
                    this.owner.PrintHeadingsValue = ((XmlPartReader)reader).ReadBoolean();
                    return;
                case "gridLines":
                    this.owner.PrintGridlinesValue = ((XmlPartReader)reader).ReadBoolean();
                    return;
                case "gridLinesSet":
                    this.owner.GridlinesSet = ((XmlPartReader)reader).ReadBoolean();
                    return;
                default:
                    ((XmlPartReader)reader).CheckAttribute();
                    return;
                }
            }
        }
        private sealed class PageSetupAttributeReader {
            public StyleElementReader reader;
            public Worksheet.PageSetup2 owner;
            public PageSetupAttributeReader() {
            }
            internal void ReadAttribute() {
                long pageNumber;
                string name = reader.CurrentLocalName();
                string text;
                switch (name) {
                case "paperSize":
                    this.owner.PaperSizeValue = (SpreadsheetGear.PaperSize)((XmlPartReader)reader).ReadInt();
                    return;
                case "scale":
                    // The scale is stored as read, without the 10 to 400 check the Zoom setter
                    // applies.
                    this.owner.ZoomValue = ((XmlPartReader)reader).ReadInt();
                    return;
                case "firstPageNumber":
                    // Read as a long so that large values can be tested. Anything outside 1 to
                    // 2147483647 is ignored and leaves FirstPage unchanged.
                    pageNumber = ((XmlPartReader)reader).ReadLong();
                    if (pageNumber >= 1L && pageNumber <= 2147483647L) {
                        this.owner.FirstPage = (int)pageNumber;
                    }
                    return;
                case "fitToWidth":
                    // The integer is cast to 16 bits, so values above 65535 wrap.
                    this.owner.WidePages = (ushort)((XmlPartReader)reader).ReadInt();
                    return;
                case "fitToHeight":
                    this.owner.TallPages = (ushort)((XmlPartReader)reader).ReadInt();
                    return;
                case "pageOrder":
                    text = ((XmlPartReader)reader).GetValue();
                    // "downThenOver" is the default and changes nothing. Any text other than the
                    // two known values is reported as corrupt.
                    if (text == "downThenOver") {
                        return;
                    }
                    if (text == "overThenDown") {
                        this.owner.SetOrder(SpreadsheetGear.Order.OverThenDown);
                        return;
                    }
                    reader.ThrowCorrupt();
                    return;
                case "orientation":
                    text = ((XmlPartReader)reader).GetValue();
                    switch (text) {
                    // "default" leaves the orientation chosen by ResetPrinterDefaults.
                    case "default":
                        return;
                    case "landscape":
                        this.owner.SetOrientation(SpreadsheetGear.PageOrientation.Landscape);
                        return;
                    case "portrait":
                        this.owner.SetOrientation(SpreadsheetGear.PageOrientation.Portrait);
                        return;
                    default:
                        reader.ThrowCorrupt();
                        return;
                    }
                case "usePrinterDefaults":
                    // The attribute is stored inverted: usePrinterDefaults="false" sets the
                    // needs-defaults bit. This matches what WritePageSetup writes.
                    this.owner.SetNeedsPrinterDefaults(!((XmlPartReader)reader).ReadBoolean());
                    return;
                case "blackAndWhite":
                    this.owner.SetBlackAndWhite(((XmlPartReader)reader).ReadBoolean());
                    return;
                case "draft":
                    this.owner.SetDraft(((XmlPartReader)reader).ReadBoolean());
                    return;
                case "cellComments":
                    text = ((XmlPartReader)reader).GetValue();
                    switch (text) {
                    // "none" leaves the comment bits as ResetPrinterDefaults left them. Unknown
                    // text is reported as corrupt.
                    case "none":
                        return;
                    case "asDisplayed":
                        this.owner.SetPrintComments(SpreadsheetGear.PrintLocation.InPlace);
                        return;
                    case "atEnd":
                        this.owner.SetPrintComments(SpreadsheetGear.PrintLocation.SheetEnd);
                        return;
                    default:
                        reader.ThrowCorrupt();
                        return;
                    }
                case "useFirstPageNumber":
                    this.owner.SetUseFirstPageNumber(((XmlPartReader)reader).ReadBoolean());
                    return;
                case "errors":
                    text = ((XmlPartReader)reader).GetValue();
                    switch (text) {
                    // "displayed" is the default and leaves bits 10 and 11 unchanged; unknown text
                    // is reported as corrupt.
                    case "displayed":
                        return;
                    case "blank":
                        this.owner.SetPrintErrors(SpreadsheetGear.PrintErrors.AsBlank);
                        return;
                    case "dash":
                        this.owner.SetPrintErrors(SpreadsheetGear.PrintErrors.AsDash);
                        return;
                    case "NA":
                        this.owner.SetPrintErrors(SpreadsheetGear.PrintErrors.AsNA);
                        return;
                    default:
                        reader.ThrowCorrupt();
                        return;
                    }
                case "horizontalDpi":
                    ushort horizontalDpi;
                    // A resolution that does not fit in 16 bits is dropped, leaving the 600 set by
                    // ResetPrinterDefaults.
                    if (((XmlPartReader)reader).TryReadUShort(out horizontalDpi)) {
                        this.owner.PrintQualityValue = horizontalDpi;
                    }
                    return;
                case "verticalDpi":
                    ushort verticalDpi;
                    if (((XmlPartReader)reader).TryReadUShort(out verticalDpi)) {
                        this.owner.PrintQualityVerticalValue = verticalDpi;
                    }
                    return;
                case "copies":
                    this.owner.OptionsMask = (ushort)((XmlPartReader)reader).ReadInt();
                    return;
                // These attributes are accepted and discarded without being checked.
                case "paperHeight":
                case "paperWidth":
                case "id":
                    return;
                default:
                    ((XmlPartReader)reader).CheckAttribute();
                    return;
                }
            }
        }
        private sealed class HeaderFooterReader {
            public StyleElementReader reader;
            public Worksheet.PageSetup2 owner;
            public HeaderFooterReader() {
            }
            internal void ReadAttribute() {
                string name = reader.CurrentLocalName();
                // These four attributes are accepted and ignored. Any other attribute goes to
                // CheckAttribute.
                if (name == "differentOddEven" || name == "differentFirst" || name == "scaleWithDoc" || name == "alignWithMargins") {
                    reader.NoOp();
                    return;
                }
                ((XmlPartReader)reader).CheckAttribute();
            }
            internal void ReadElement() {
                switch (reader.LocalName()) {
                case "oddHeader":
                    // The text is read into the workbook's shared addressBuffer and parsed at
                    // once, before the next element reuses the same buffer.
                    reader.ReadElementTextInto(ref owner.worksheet.ckb.addressBuffer);
                    owner.ParseHeader(ref owner.worksheet.ckb.addressBuffer);
                    return;
                case "oddFooter":
                    reader.ReadElementTextInto(ref owner.worksheet.ckb.addressBuffer);
                    owner.ParseFooter(ref owner.worksheet.ckb.addressBuffer);
                    return;
                // Even-page and first-page headers and footers are skipped and not stored.
                case "evenHeader":
                case "evenFooter":
                case "firstHeader":
                case "firstFooter":
                    reader.SkipElement();
                    return;
                default:
                    ((XmlPartReader)reader).SkipIgnorable();
                    return;
                }
            }
        }
    }
    internal partial class CellRange : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.IHyperlinks {
        /// <summary>
        /// The worksheet this range belongs to. Equals compares it by reference, and it supplies
        /// the hyperlink rules used by the IHyperlinks members.
        /// </summary>
        private readonly Worksheet worksheet;
        private Worksheet.CellRange.CellFormatAccess hyperlinkCursor;
        /// <summary>
        /// The rectangle used for hyperlink matching, hashing and the first step of Equals.
        /// </summary>
        private GridRect area;
        public bool IsDisposed {
            get {
                return worksheet.IsDisposed;
            }
        }
        /// <summary>
        /// This returns null here, so callers index it only when the area count is above 1.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal virtual GridRect[] GetAreas() {
            return null;
        }
        SpreadsheetGear.IFactory SpreadsheetGear.IFactoryChild.Factory {
            get {
                return 꼖.GetFactory();
            }
        }
        SpreadsheetGear.IHyperlink SpreadsheetGear.IHyperlinks.Add(SpreadsheetGear.IRange anchor, string address, string subAddress, string screenTip, string textToDisplay) {
            this.CheckAccess();
            return worksheet.cellRules.Add(anchor, address, subAddress, screenTip, textToDisplay);
        }
        /// <summary>
        /// The index counts only hyperlinks whose area meets this range, in rule-list order. For
        /// example, index 1 returns the second intersecting hyperlink. When there are not enough of
        /// them, IndexOutOfRangeException is thrown.
        /// </summary>
        SpreadsheetGear.IHyperlink SpreadsheetGear.IHyperlinks.this[int index] {
            get {
                this.CheckAccess();
                Hyperlink.ConditionalRules rules = worksheet.cellRules;
                for (int count = ((Hyperlink.RuleList<Hyperlink>)rules).GetCount(), i = 0; i < count; i++) {
                    Hyperlink hyperlink = rules.GetItem(i);
                    if (hyperlink.GetArea().Intersects(area)) {
                        if (index == 0) {
                            return hyperlink;
                        }
                        index--;
                    }
                }
                throw new System.IndexOutOfRangeException();
            }
        }
        int SpreadsheetGear.IHyperlinks.Count {
            get {
                Worksheet.CellRange.ParallelSortWorker worker = new Worksheet.CellRange.ParallelSortWorker();
                worker.Range = this;
                this.CheckAccess();
                worker.count = ((Hyperlink.RuleList<Hyperlink>)worksheet.cellRules).GetCount();
                worker.Total = 0;
                // With at least 4096 rules and parallel runs enabled, counting is split into
                // blocks of 1024. Each parallel thread starts from a subtotal of zero, and the
                // subtotals are added into Total at the end. With fewer rules, or parallel runs
                // off, one call counts the whole list.
                if (worker.count >= 4096 && RuntimeConfig.ParallelEnabled) {
                    // This is a round-up division by 1024. For 5000 rules, (5000 + 1023) >> 10
                    // gives 5 blocks, the last covering rules 4096 to 4999.
                    int blocks = worker.count + 1024 - 1 >> 10;
                    System.Threading.Tasks.Parallel.For<int>(0, blocks, Worksheet.CellRange.ZeroProvider.CachedDelegate ?? (Worksheet.CellRange.ZeroProvider.CachedDelegate = new System.Func<int>(Worksheet.CellRange.ZeroProvider.Instance.GetZero)), new System.Func<int, System.Threading.Tasks.ParallelLoopState, int, int>(worker.CountBlock), new System.Action<int>(worker.AddSubtotal));
                    return worker.Total;
                }
                return worksheet.cellRules.CountInArea(ref area, 0, worker.count);
            }
        }
        void SpreadsheetGear.IHyperlinks.Delete() {
            this.CheckAccess();
            Hyperlink.ConditionalRules rules = worksheet.cellRules;
            int index = ((Hyperlink.RuleList<Hyperlink>)rules).GetCount();
            // The walk goes from the last rule to the first. If a deletion removes the item from
            // the list, the indexes still to be visited stay valid.
            while (index != 0) {
                Hyperlink hyperlink = rules.GetItem(index = index - 1);
                if (hyperlink.GetArea().Intersects(area)) {
                    hyperlink.Delete();
                }
            }
        }
        public override bool Equals(object obj) {
            Worksheet.CellRange other = obj as Worksheet.CellRange;
            // Ranges are equal only on the same worksheet object, with the same area count and
            // kind and an equal first area. The loop then compares the remaining entries of
            // GetAreas() from index 1. It runs only when there is more than one area.
            if (other != null && (object)worksheet == (object)other.worksheet && GetAreaCount() == other.GetAreaCount() && this.Kind == other.Kind && area.IsSameAs(other.area)) {
                for (int i = 1; i < GetAreaCount(); i++) {
                    if (!GetAreas()[i].IsSameAs(other.GetAreas()[i])) {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        public override int GetHashCode() {
            // The hash uses the worksheet's base hash, the kind and the four bounds of the first
            // area. Ranges that Equals finds equal therefore hash alike.
            return HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(((IBaseEquatable<Worksheet>)worksheet).GetBaseHashCode(), (int)this.Kind), area.MinColumn), area.MaxColumn), area.MinRow), area.MaxRow);
        }
        public override string ToString() {
            // With ckb set, the worksheet's ToString text, '!' and the address are joined.
            // Otherwise only the address is returned.
            if (worksheet.ckb != null) {
                return string.Concat(worksheet.ToString(), "!", Address);
            }
            return Address;
        }
        /// <summary>
        /// Counts the hyperlinks that meet the range, block by block of 1024, for the parallel count.
        /// </summary>
        internal sealed class ParallelSortWorker {
            internal Worksheet.CellRange Range;
            internal int count;
            internal int Total;
            internal int CountBlock(int block, System.Threading.Tasks.ParallelLoopState state, int subtotal) {
                // Block b covers rule indexes from b × 1024 up to but not including the smaller of
                // b × 1024 + 1024 and count. Its count is added to the thread-local subtotal.
                int start = block << 10;
                return subtotal + Range.worksheet.cellRules.CountInArea(ref Range.area, start, System.Math.Min(start + 1024, count));
            }
            internal void AddSubtotal(int subtotal) {
                // Interlocked.Add is used because the final subtotals arrive from several threads
                // at once.
                System.Threading.Interlocked.Add(ref Total, subtotal);
            }
        }
        /// <summary>
        /// Gives each parallel worker its starting subtotal of zero.
        /// </summary>
        internal sealed class ZeroProvider {
            internal static readonly ZeroProvider Instance = new ZeroProvider();
            internal static System.Func<int> CachedDelegate;
            internal int GetZero() {
                return 0;
            }
        }
        /// <summary>
        /// Returns the index of the first target character at or after index that is not inside
        /// single quotes. If there is none, it returns text.Length. For example, in "'a!b'!C1" with
        /// '!', the quoted run is skipped and 5 is returned.
        /// </summary>
        private static int FindUnquoted(string text, int index, char target) {
            for (; index < text.Length; index++) {
                char current = text[index];
                if (current == target) {
                    break;
                }
                if (current == '\'') {
                    // Jumps to the closing quote, and the loop then steps past it. An unclosed
                    // quote finds nothing, so the scan just continues. Doubled quotes, as in
                    // "'it''s'!A1", reopen and close the run, so 7 is found.
                    int closing = text.IndexOf('\'', index + 1);
                    if (closing > index) {
                        index = closing;
                    }
                }
            }
            return index;
        }
    }
}
