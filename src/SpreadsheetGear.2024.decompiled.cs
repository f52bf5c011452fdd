internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet
{
    internal sealed partial class jo : SpreadsheetGear.IPageSetup, sg_팦.eu.ev.ew
    {
        /// <summary>
        /// Section codes indexed by section number, the same index used in the header array chz and
        /// the footer array chx: 0 is "L", 1 is "C" and 2 is "R".
        /// </summary>
        private static readonly string[] sectionCodes = new string[] { "L", "C", "R" };

        /// <summary>
        /// New instances start with chm = 4, so of all the flags only bit 4 is set. With bits 1 and
        /// 2 clear, 뺧 reports DownThenOver and 뺜 reports Landscape, comments read as NoComments and
        /// errors as AsDisplayed.
        /// </summary>
        internal jo(sg_썀 worksheet)
        {
            뽢 = worksheet;
            chm = 4;
            chz = new string[3];
            // Sections start empty rather than null because the sg_잗 writer reads section.Length
            // without a null check.
            chz[0] = chz[1] = chz[2] = "";
            cht = chv = chw = 1;
            chx = new string[3];
            chx[0] = chx[1] = chx[2] = "";
            // The six doubles are set in equal pairs; 븹() treats exactly 0.75, 0.7 and 0.3 in
            // these fields as unchanged values, so these constructor values and that check must be
            // kept in step.
            chn = 뼶 = 0.75;
            cib = 뼫 = 0.7;
            cia = chy = 0.3;
            // 뽁 is written and read as the "scale" attribute; 빥 resets it to 100, and the writer
            // omits it at 100.
            뽁 = 255;
            // chs defaults to true; the printOptions writer treats a false chs as a reason to emit
            // the element.
            chs = true;
        }

        /// <summary>
        /// Sets the six doubles to 1.0, 0.75 and 0.5. Because 븹() compares them against 0.75, 0.7
        /// and 0.3, a page setup that has had this call reports itself as non-default.
        /// </summary>
        internal void 뻞()
        {
            chn = 뼶 = 1.0;
            cib = 뼫 = 0.75;
            cia = chy = 0.5;
        }

        /// <summary>
        /// chm is a 16-bit flag set shared by all the getters and setters below; bit 8 is the
        /// "blackAndWhite" attribute.
        /// </summary>
        internal bool 뻓()
        {
            return ((int)(chm & 8) != 0);
        }

        internal void 빥(bool value)
        {
            if (value)
            {
                chm |= 8;
                return;
            }
            // 65527 is 0xFFF7, every bit except 8, so clearing this flag leaves the other flags in
            // chm untouched.
            chm &= 65527;
        }

        /// <summary>
        /// Bit 16 backs the "draft" attribute; its clear mask 65519 is 0xFFEF.
        /// </summary>
        internal bool 뻈()
        {
            return ((int)(chm & 16) != 0);
        }

        internal void 빚(bool value)
        {
            if (value)
            {
                chm |= 16;
                return;
            }
            chm &= 65519;
        }

        /// <summary>
        /// Bit 128 backs "useFirstPageNumber". The writer emits firstPageNumber only while this bit
        /// is set and cht is not 1.
        /// </summary>
        internal bool 뺽()
        {
            return ((int)(chm & 128) != 0);
        }

        internal void 빏(bool value)
        {
            if (value)
            {
                chm |= 128;
                return;
            }
            chm &= 65407;
        }

        /// <summary>
        /// Bit 4 holds the negation of the XML usePrinterDefaults attribute. While it is set, the
        /// pageSetup writer skips paperSize, scale, orientation, dpi and copies, and 븹(bool) uses
        /// it as the trigger for a reset.
        /// </summary>
        internal bool 뺲()
        {
            return ((int)(chm & 4) != 0);
        }

        internal void 비(bool value)
        {
            if (value)
            {
                chm |= 4;
                return;
            }
            chm &= 65531;
        }

        /// <summary>
        /// Bit 1 clear means DownThenOver and set means OverThenDown.
        /// </summary>
        internal SpreadsheetGear.Order 뺧()
        {
            if ((int)(chm & 1) == 0)
            {
                return SpreadsheetGear.Order.DownThenOver;
            }
            return SpreadsheetGear.Order.OverThenDown;
        }

        /// <summary>
        /// Only OverThenDown sets bit 1. Every other value, DownThenOver included, clears it with
        /// 65534 (0xFFFE).
        /// </summary>
        internal void 븹(SpreadsheetGear.Order order)
        {
            if (order == SpreadsheetGear.Order.OverThenDown)
            {
                chm |= 1;
                return;
            }
            chm &= 65534;
        }

        /// <summary>
        /// The mapping is inverted: a clear bit 2 gives Landscape and a set bit gives Portrait, so
        /// the constructor's chm of 4 yields Landscape.
        /// </summary>
        internal SpreadsheetGear.PageOrientation 뺜()
        {
            if ((int)(chm & 2) == 0)
            {
                return SpreadsheetGear.PageOrientation.Landscape;
            }
            return SpreadsheetGear.PageOrientation.Portrait;
        }

        /// <summary>
        /// Landscape clears bit 2 with 65533 (0xFFFD). Any other orientation sets it, and 뺜 then
        /// reads it back as Portrait.
        /// </summary>
        internal void 븹(SpreadsheetGear.PageOrientation orientation)
        {
            if (orientation == SpreadsheetGear.PageOrientation.Landscape)
            {
                chm &= 65533;
                return;
            }
            chm |= 2;
        }

        /// <summary>
        /// Comment placement uses two bits, 32 and 512 (mask 544). Both set gives SheetEnd and only
        /// 32 gives InPlace. Anything else, including 512 alone, falls to NoComments.
        /// </summary>
        internal SpreadsheetGear.PrintLocation 뺑()
        {
            switch ((int)chm & 544)
            {
                case 544:
                    return SpreadsheetGear.PrintLocation.SheetEnd;
                case 32:
                    return SpreadsheetGear.PrintLocation.InPlace;
            }
            return SpreadsheetGear.PrintLocation.NoComments;
        }

        internal void 븹(SpreadsheetGear.PrintLocation location)
        {
            // 64991 is 0xFDDF, which clears both comment bits first so the old placement cannot
            // combine with the new one. NoComments, or any other value, leaves them clear.
            chm &= 64991;
            if (location == SpreadsheetGear.PrintLocation.SheetEnd)
            {
                chm |= 544;
                return;
            }
            if (location == SpreadsheetGear.PrintLocation.InPlace)
            {
                chm |= 32;
            }
        }

        internal SpreadsheetGear.PrintErrors 뺆()
        {
            // The error mode sits in bits 10 and 11 (mask 3072). For example, chm = 0x0804 gives
            // (0x0800 >> 10) = 2.
            return (SpreadsheetGear.PrintErrors)((chm & 3072) >> 10);
        }

        internal void 븹(SpreadsheetGear.PrintErrors errors)
        {
            // -3073 is ~3072, which clears bits 10 and 11 before the new value, shifted left by
            // 10, is ORed in. Values 0 to 3 fill exactly those two bits.
            chm = (ushort)((int)chm & -3073 | ((int)errors << 10));
        }

        internal void 빻()
        {
            뽢.삡();
        }

        /// <summary>
        /// Copies every stored setting from source. The header and footer arrays are rebuilt
        /// element by element so the two instances never share an array. This matters because 븹(ref
        /// sg_잗, string[]) overwrites sections in place.
        /// </summary>
        internal void 븹(sg_썀.jo source)
        {
            chm = source.chm;
            chn = source.chn;
            cho = source.cho;
            chp = source.chp;
            chq = source.chq;
            chr = source.chr;
            chs = source.chs;
            cht = source.cht;
            chu = source.chu;
            chv = source.chv;
            chw = source.chw;
            chx = new string[source.chx.Length];
            for (int i = 0; i < chx.Length; i++)
            {
                chx[i] = source.chx[i];
            }
            FooterMargin = source.FooterMargin;
            chz = new string[source.chz.Length];
            for (int i = 0; i < chz.Length; i++)
            {
                chz[i] = source.chz[i];
            }
            cia = source.cia;
            cib = source.cib;
            cic = source.cic;
            cid = source.cid;
            cie = source.cie;
            cif = source.cif;
            cig = source.cig;
            뼠 = source.뼠;
            뼫 = source.뼫;
            뼶 = source.뼶;
            뽁 = source.뽁;
        }

        /// <summary>
        /// Serialises the footer sections (chx) into builder; the overload below does the same for
        /// the header sections (chz).
        /// </summary>
        internal void 빚(ref sg_잗 builder)
        {
            this.비(ref builder, chx);
        }

        internal void 빏(ref sg_잗 builder)
        {
            this.비(ref builder, chz);
        }

        /// <summary>
        /// Each non-empty section is appended as '&amp;', its code letter and its text. For
        /// example, {"", "Title", "p"} becomes "&amp;CTitle&amp;Rp". sections can hold at most
        /// three entries, because sectionCodes has only three.
        /// </summary>
        internal void 비(ref sg_잗 builder, string[] sections)
        {
            builder.뺲(0);
            for (int i = 0; i < sections.Length; i++)
            {
                븹(ref builder, sections[i], sectionCodes[i][0]);
            }
        }

        internal void 빰(sg_쎂 reader)
        {
            chq = ((sg_썷)reader).빰();
        }

        /// <summary>
        /// When reader.뽁() returns zero, nothing is read and the current footer is left as it is.
        /// Otherwise the text is read into the reader's dcx buffer and split into footer sections.
        /// </summary>
        internal void 빥(sg_쎂 reader)
        {
            if (reader.뽁() != 0)
            {
                reader.빏(ref reader.dcx);
                this.비(ref reader.dcx);
                return;
            }
        }

        /// <summary>
        /// This is the header counterpart of the method above, filling chz instead of chx.
        /// </summary>
        internal void 빚(sg_쎂 reader)
        {
            if (reader.뽁() != 0)
            {
                reader.빏(ref reader.dcx);
                this.븹(ref reader.dcx);
                return;
            }
        }

        /// <summary>
        /// Replaces cid with a new array of reader.뽁() bytes, filled from offset 0.
        /// </summary>
        internal void 빏(sg_쎂 reader)
        {
            byte[] array = new byte[reader.뽁()];
            reader.비(array, 0, array.Length);
            cid = array;
        }

        /// <summary>
        /// Appends more bytes to cid. The existing bytes go first and the reader fills from
        /// cid.Length onward. cid starts null, so the method above must run first for the same
        /// data, or cid.Length throws.
        /// </summary>
        internal void 비(sg_쎂 reader)
        {
            byte[] array = new byte[cid.Length + reader.뽁()];
            sg_쇠.븹(cid, array, cid.Length);
            reader.비(array, cid.Length, reader.뽁());
            cid = array;
        }

        /// <summary>
        /// Reads a fixed binary layout in this order: paper size, scale, first page, fit-to-width,
        /// fit-to-height, the whole chm flag word, the two dpi values, two doubles and copies.
        /// Reordering these lines would misalign every following field. Assigning chm replaces
        /// every flag at once.
        /// </summary>
        internal void 븹(sg_쎂 reader)
        {
            cic = (SpreadsheetGear.PaperSize)((sg_썷)reader).빰();
            뽁 = ((sg_썷)reader).빰();
            cht = ((sg_썷)reader).빰();
            chw = ((sg_썷)reader).빰();
            chv = ((sg_썷)reader).빰();
            chm = ((sg_썷)reader).빰();
            cig = ((sg_썷)reader).빰();
            뼠 = ((sg_썷)reader).빰();
            ((sg_썷)reader).븹(ref cia);
            ((sg_썷)reader).븹(ref chy);
            chr = ((sg_썷)reader).빰();
        }

        /// <summary>
        /// Each attribute of printOptions goes to ReadPrintOption, and the element must then have
        /// empty content.
        /// </summary>
        internal void 빏(sg_셆 reader)
        {
            reader.빏(new SimpleCallback(() => this.ReadPrintOption(reader)));
            ((XmlPartReader)reader).ReadEmptyContent();
        }

        private void ReadPrintOption(sg_셆 reader)
        {
            string text = reader.CurrentLocalName();
            // Known attributes map directly to fields: horizontalCentered to cho, verticalCentered
            // to chp, headings to cif, gridLines to cie and gridLinesSet to chs. Any other name
            // goes to CheckAttribute.
            if (text == "horizontalCentered")
            {
                this.cho = ((XmlPartReader)reader).ReadBoolean();
                return;
            }
            if (text == "verticalCentered")
            {
                this.chp = ((XmlPartReader)reader).ReadBoolean();
                return;
            }
            if (text == "headings")
            {
                this.cif = ((XmlPartReader)reader).ReadBoolean();
                return;
            }
            if (text == "gridLines")
            {
                this.cie = ((XmlPartReader)reader).ReadBoolean();
                return;
            }
            if (!(text == "gridLinesSet"))
            {
                ((XmlPartReader)reader).CheckAttribute();
                return;
            }
            this.chs = ((XmlPartReader)reader).ReadBoolean();
        }

        internal void 븹(XmlPartWriter writer)
        {
            // The element is skipped completely when cho, chp, cif and cie are all false and chs
            // is true, which is the state a new instance has.
            if (cho | chp | cif | cie | !chs)
            {
                writer.WriteStartElement("printOptions");
                writer.WriteTrueAttribute("horizontalCentered", cho);
                writer.WriteTrueAttribute("verticalCentered", chp);
                writer.WriteTrueAttribute("headings", cif);
                writer.WriteTrueAttribute("gridLines", cie);
                writer.WriteFalseAttribute("gridLinesSet", chs);
                writer.WriteEndElement();
            }
        }

        internal void 비(sg_셆 reader)
        {
            // Resets first, with 빥 defaults and bit 4 cleared. An attribute missing from the
            // element therefore keeps those defaults instead of an earlier value.
            this.빥();
            this.비(false);
            reader.빏(new SimpleCallback(() => this.ReadPageSetupAttribute(reader)));
            ((XmlPartReader)reader).ReadEmptyContent();
        }

        private void ReadPageSetupAttribute(sg_셆 reader)
        {
            string text = reader.CurrentLocalName();
            switch (text)
            {
                case "paperSize":
                    this.cic = (SpreadsheetGear.PaperSize)((XmlPartReader)reader).ReadInt();
                    return;
                case "scale":
                    this.뽁 = ((XmlPartReader)reader).ReadInt();
                    return;
                case "firstPageNumber":
                {
                    // Read as a long so that out-of-int values can be rejected. Anything below 1
                    // or above int.MaxValue is ignored and leaves cht unchanged.
                    long firstPage = ((XmlPartReader)reader).ReadLong();
                    if (firstPage < 1L || firstPage > 2147483647L)
                    {
                        return;
                    }
                    this.cht = (int)firstPage;
                    return;
                }
                case "fitToWidth":
                    // The cast to ushort truncates, so 65537 would be stored as 1. fitToHeight
                    // below behaves the same way.
                    this.chw = (ushort)((XmlPartReader)reader).ReadInt();
                    return;
                case "fitToHeight":
                    this.chv = (ushort)((XmlPartReader)reader).ReadInt();
                    return;
                case "pageOrder":
                {
                    string order = ((XmlPartReader)reader).GetValue();
                    // downThenOver returns without touching chm. It relies on bit 1 already being
                    // clear, because 빥 does not reset it.
                    if (order == "downThenOver")
                    {
                        return;
                    }
                    if (order == "overThenDown")
                    {
                        this.븹(SpreadsheetGear.Order.OverThenDown);
                        return;
                    }
                    // Unrecognised pageOrder text is handed to reader.뻴() and no flag changes.
                    reader.뻴();
                    return;
                }
                case "orientation":
                {
                    string orientation = ((XmlPartReader)reader).GetValue();
                    switch (orientation)
                    {
                        case "default":
                            return;
                        case "landscape":
                            this.븹(SpreadsheetGear.PageOrientation.Landscape);
                            return;
                        case "portrait":
                            this.븹(SpreadsheetGear.PageOrientation.Portrait);
                            return;
                        default:
                            reader.뻴();
                            return;
                    }
                }
                case "usePrinterDefaults":
                    // Stored inverted: usePrinterDefaults false sets bit 4.
                    this.비(!((XmlPartReader)reader).ReadBoolean());
                    return;
                case "blackAndWhite":
                    this.빥(((XmlPartReader)reader).ReadBoolean());
                    return;
                case "draft":
                    this.빚(((XmlPartReader)reader).ReadBoolean());
                    return;
                case "cellComments":
                {
                    // "none" returns without touching chm. It relies on the comment bits already
                    // being clear.
                    string comments = ((XmlPartReader)reader).GetValue();
                    switch (comments)
                    {
                        case "none":
                            return;
                        case "asDisplayed":
                            this.븹(SpreadsheetGear.PrintLocation.InPlace);
                            return;
                        case "atEnd":
                            this.븹(SpreadsheetGear.PrintLocation.SheetEnd);
                            return;
                        default:
                            reader.뻴();
                            return;
                    }
                }
                case "useFirstPageNumber":
                    this.빏(((XmlPartReader)reader).ReadBoolean());
                    return;
                case "errors":
                {
                    // "displayed" corresponds to AsDisplayed, the zero state of bits 10 and 11. It
                    // returns without touching chm.
                    string errors = ((XmlPartReader)reader).GetValue();
                    switch (errors)
                    {
                        case "displayed":
                            return;
                        case "blank":
                            this.븹(SpreadsheetGear.PrintErrors.AsBlank);
                            return;
                        case "dash":
                            this.븹(SpreadsheetGear.PrintErrors.AsDash);
                            return;
                        case "NA":
                            this.븹(SpreadsheetGear.PrintErrors.AsNA);
                            return;
                        default:
                            reader.뻴();
                            return;
                    }
                }
                case "horizontalDpi":
                {
                    ushort horizontalDpi;
                    // TryReadUShort guards the dpi values. Text that does not fit a ushort leaves
                    // cig unchanged instead of throwing; 뼠 below works the same way.
                    if (!((XmlPartReader)reader).TryReadUShort(out horizontalDpi))
                    {
                        return;
                    }
                    this.cig = horizontalDpi;
                    return;
                }
                case "verticalDpi":
                {
                    ushort verticalDpi;
                    if (!((XmlPartReader)reader).TryReadUShort(out verticalDpi))
                    {
                        return;
                    }
                    this.뼠 = verticalDpi;
                    return;
                }
                case "copies":
                    this.chr = (ushort)((XmlPartReader)reader).ReadInt();
                    return;
                // id is accepted and discarded. Every name not listed above falls through to
                // CheckAttribute.
                case "id":
                    return;
            }
            ((XmlPartReader)reader).CheckAttribute();
        }

        internal void 븹(XmlPartWriter writer, string ns, bool limited)
        {
            // The element is written when any of the following holds. If not limited, any of
            // fit-to-width, fit-to-height, page order, comment placement or error mode differs
            // from its default. In either case, bit 4 is clear, blackAndWhite, draft or
            // useFirstPageNumber is set, or copies exceed 1. A new instance (chm 4, chr 0) writes
            // nothing. limited suppresses scale, fitTo*, pageOrder, usePrinterDefaults,
            // cellComments and errors.
            if ((!limited && (chw != 1 || chv != 1 || 뺧() != SpreadsheetGear.Order.DownThenOver || 뺑() != SpreadsheetGear.PrintLocation.NoComments || 뺆() != SpreadsheetGear.PrintErrors.AsDisplayed)) || !뺲() || 뻓() || 뻈() || 뺽() || chr > 1)
            {
                writer.WriteStartElementOptionalPrefix(ns, "pageSetup");
                if (!뺲())
                {
                    // Letter and a scale of 100 are left out as defaults. Inside this block they
                    // are written only while bit 4 is clear.
                    if (cic != SpreadsheetGear.PaperSize.Letter)
                    {
                        writer.WriteIntAttribute("paperSize", (int)cic);
                    }
                    if (뽁 != 100 && !limited)
                    {
                        writer.WriteIntAttribute("scale", (int)뽁);
                    }
                }
                if (뺽() && cht != 1)
                {
                    writer.WriteIntAttribute("firstPageNumber", cht);
                }
                if (!limited)
                {
                    if (chw != 1)
                    {
                        writer.WriteIntAttribute("fitToWidth", (int)chw);
                    }
                    if (chv != 1)
                    {
                        writer.WriteIntAttribute("fitToHeight", (int)chv);
                    }
                    if (뺧() != SpreadsheetGear.Order.DownThenOver)
                    {
                        writer.WriteAttribute("pageOrder", "overThenDown");
                    }
                }
                // Bit 4 set produces usePrinterDefaults false (omitted when limited). Bit 4 clear
                // produces an explicit orientation, which is always either landscape or portrait.
                if (뺲())
                {
                    if (!limited)
                    {
                        writer.WriteBoolAttribute("usePrinterDefaults", false);
                    }
                }
                else
                {
                    writer.WriteAttribute("orientation", 뺜() == SpreadsheetGear.PageOrientation.Landscape ? "landscape" : "portrait");
                }
                writer.WriteTrueAttribute("blackAndWhite", 뻓());
                writer.WriteTrueAttribute("draft", 뻈());
                if (뺑() != SpreadsheetGear.PrintLocation.NoComments && !limited)
                {
                    writer.WriteAttribute("cellComments", 뺑() == SpreadsheetGear.PrintLocation.InPlace ? "asDisplayed" : "atEnd");
                }
                writer.WriteTrueAttribute("useFirstPageNumber", 뺽());
                if (!limited)
                {
                    // AsDisplayed leaves text null, so no errors attribute is written.
                    string text = null;
                    switch (뺆())
                    {
                        case SpreadsheetGear.PrintErrors.AsBlank:
                            text = "blank";
                            break;
                        case SpreadsheetGear.PrintErrors.AsDash:
                            text = "dash";
                            break;
                        case SpreadsheetGear.PrintErrors.AsNA:
                            text = "NA";
                            break;
                    }
                    if (text != null)
                    {
                        writer.WriteAttribute("errors", text);
                    }
                }
                if (!뺲())
                {
                    // A dpi of 0 or 600 is treated as unset; 600 is the value 빥 assigns.
                    if (cig != 0 && cig != 600)
                    {
                        writer.WriteIntAttribute("horizontalDpi", (int)cig);
                    }
                    if (뼠 != 0 && 뼠 != 600)
                    {
                        writer.WriteIntAttribute("verticalDpi", (int)뼠);
                    }
                    if (chr > 1)
                    {
                        writer.WriteIntAttribute("copies", (int)chr);
                    }
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Attributes go through ReadHeaderFooterAttribute and child elements go through
        /// ReadHeaderFooterElement.
        /// </summary>
        internal void 븹(sg_셆 reader)
        {
            reader.빏(new SimpleCallback(() => this.ReadHeaderFooterAttribute(reader)));
            reader.븹(new SimpleCallback(() => this.ReadHeaderFooterElement(reader)));
        }

        private void ReadHeaderFooterAttribute(sg_셆 reader)
        {
            string text = reader.CurrentLocalName();
            // The four header/footer option flags are recognised but read with NoOp, so they
            // change no state. Other names go to CheckAttribute.
            if (!(text == "differentOddEven") && !(text == "differentFirst") && !(text == "scaleWithDoc") && !(text == "alignWithMargins"))
            {
                ((XmlPartReader)reader).CheckAttribute();
                return;
            }
            ((XmlPartReader)reader).NoOp();
        }

        private void ReadHeaderFooterElement(sg_셆 reader)
        {
            string text = reader.LocalName();
            // Only oddHeader and oddFooter are kept. Even and first-page variants are skipped
            // whole, and unknown elements go to SkipIgnorable.
            if (!(text == "evenHeader") && !(text == "evenFooter") && !(text == "firstHeader") && !(text == "firstFooter"))
            {
                if (!(text == "oddHeader"))
                {
                    if (!(text == "oddFooter"))
                    {
                        ((XmlPartReader)reader).SkipIgnorable();
                        return;
                    }
                    // The element text is read into the workbook's shared efc buffer and
                    // immediately split into footer sections. The split must happen before
                    // anything else reuses that buffer.
                    reader.비(ref this.뽢.bvg.efc);
                    this.비(ref this.뽢.bvg.efc);
                    return;
                }
                else
                {
                    reader.비(ref this.뽢.bvg.efc);
                    this.븹(ref this.뽢.bvg.efc);
                }
            }
            else
            {
                ((XmlPartReader)reader).SkipElement();
            }
        }

        internal void 븹(XmlPartWriter writer, string ns)
        {
            // headerFooter is written only if at least one header or footer section has text. For
            // example, chz[1] = "Page" alone produces oddHeader with text "&CPage" and no
            // oddFooter.
            bool hasHeader = this.븹(this.chz);
            bool hasFooter = this.븹(this.chx);
            if (hasHeader || hasFooter)
            {
                writer.WriteStartElementOptionalPrefix(ns, "headerFooter");
                if (hasHeader)
                {
                    this.븹(writer, ns, "oddHeader", this.chz);
                }
                if (hasFooter)
                {
                    this.븹(writer, ns, "oddFooter", this.chx);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns true as soon as any section is non-null and non-empty; an all-empty or all-null
        /// array gives false.
        /// </summary>
        private bool 븹(string[] sections)
        {
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null && sections[i].Length != 0)
                {
                    return true;
                }
            }
            return false;
        }

        private void 븹(XmlPartWriter writer, string ns, string elementName, string[] sections)
        {
            writer.WriteStartElementOptionalPrefix(ns, elementName);
            for (int i = 0; i < sections.Length; i++)
            {
                string text = sections[i];
                if (text != null && text.Length != 0)
                {
                    // The '&' and code letter go through the raw XmlWriter, while the section text
                    // goes through WriteEncodedString.
                    writer.GetXmlWriter().WriteString("&");
                    writer.GetXmlWriter().WriteString(sectionCodes[i]);
                    writer.WriteEncodedString(text);
                }
            }
            writer.WriteEndElement();
        }

        internal void 비(ref sg_잗 text)
        {
            this.븹(ref text, this.chx);
        }

        internal void 븹(ref sg_잗 text)
        {
            this.븹(ref text, this.chz);
        }

        /// <summary>
        /// Splits header or footer text into the three sections, overwriting the array in place.
        /// Parsing starts in section 1, so text before any code goes to the centre. An '&amp;'
        /// followed by L, C or R (after culture.비 maps the character) closes the current run and
        /// switches section. Any other '&amp;' code stays inside the text. For example,
        /// "Hi&amp;LLeft&amp;RRight" gives left "Left", centre "Hi" and right "Right". A repeated
        /// code appends, so "&amp;La&amp;Cb&amp;Lc" gives left "ac".
        /// </summary>
        internal void 븹(ref sg_잗 text, string[] sections)
        {
            sections[0] = (sections[1] = (sections[2] = ""));
            sg_잢 parser = new sg_잢(this.뽢.삋(), text);
            int section = 1;
            int start = 0;
            sg_웜 culture = this.뽢.삋();
            while (!parser.뽌())
            {
                if (parser[0] == '&' && parser.뼠() > 1)
                {
                    char code = culture.비(parser[1]);
                    int nextSection;
                    if (code != 'L')
                    {
                        if (code != 'C')
                        {
                            if (code != 'R')
                            {
                                parser.븹(2);
                                continue;
                            }
                            nextSection = 2;
                        }
                        else
                        {
                            nextSection = 1;
                        }
                    }
                    else
                    {
                        nextSection = 0;
                    }
                    // Flushes the text collected since start into the section being closed, before
                    // switching.
                    븹(ref sections[section], ref parser, start);
                    parser.븹(2);
                    start = parser.뼫();
                    section = nextSection;
                }
                else
                {
                    parser.뺆();
                }
            }
            // The final flush, after the loop, keeps trailing text such as "Right" in the example
            // above.
            븹(ref sections[section], ref parser, start);
        }

        /// <summary>
        /// Empty sections add nothing. section must be non-null here, because .Length is read
        /// directly.
        /// </summary>
        private static void 븹(ref sg_잗 builder, string section, char code)
        {
            if (section.Length != 0)
            {
                builder.빏('&');
                builder.빏(code);
                builder.빰(section);
            }
        }

        /// <summary>
        /// Adds nothing when no text has accumulated since start. It concatenates rather than
        /// replaces, which is why a repeated code merges the runs.
        /// </summary>
        private static void 븹(ref string section, ref sg_잢 parser, int start)
        {
            if (parser.뼫() > start)
            {
                if (section.Length != 0)
                {
                    section += parser.비(start, parser.뼫() - start);
                    return;
                }
                section = parser.비(start, parser.뼫() - start);
            }
        }

        /// <summary>
        /// Valid fit-to-pages counts are 0 to 32767 inclusive, with 32767 being short.MaxValue. For
        /// example, -1 or 40000 throws ArgumentOutOfRangeException.
        /// </summary>
        private static void 븹(int pages)
        {
            if (pages < 0 || pages > 32767)
            {
                throw new System.ArgumentOutOfRangeException(string.Format("Fit to pages value must be between 0 and {0}.", short.MaxValue));
            }
        }

        private void 빰()
        {
            this.븹(false);
        }

        private void 빥()
        {
            // Default settings: 1 copy, Landscape when 비() is true and otherwise Portrait, Letter
            // paper, both dpi values 600 and scale 100.
            this.chr = 1;
            this.븹(this.비() ? SpreadsheetGear.PageOrientation.Landscape : SpreadsheetGear.PageOrientation.Portrait);
            this.cic = SpreadsheetGear.PaperSize.Letter;
            ushort num = 600;
            this.뼠 = (this.cig = num);
            this.뽁 = 100;
        }

        /// <summary>
        /// Acts only while bit 4 is set. It restores the defaults and clears the bit, then
        /// optionally lets the object from 뽢.삷() fill in printer settings. Any exception there is
        /// swallowed, so the defaults remain. A repeated call does nothing, because the bit is now
        /// clear.
        /// </summary>
        internal void 븹(bool readPrinter)
        {
            if (this.뺲())
            {
                this.빥();
                this.비(false);
                if (readPrinter)
                {
                    try
                    {
                        this.뽢.삷().GetPrinterSettings(this);
                        return;
                    }
                    catch (System.Exception)
                    {
                        return;
                    }
                }
            }
        }

        private void 빚()
        {
            // Every setting change funnels into this call with sg_왮.PageSetup.
            this.뽢.븹(sg_왮.PageSetup);
        }

        private void 븹(ref string field, string value)
        {
            // null is stored as "". The change notification is raised only when the text actually
            // differs, so assigning the same string twice notifies once.
            if (value == null)
            {
                value = "";
            }
            if (!value.Equals(field))
            {
                field = value;
                this.빚();
            }
        }

        private sg_팦.eu.ajk 븹(string formula)
        {
            // When 뽢.쁉() returns null, the parsed part is null and only the raw formula text is
            // kept.
            return new sg_팦.eu.ajk(this.뽢, (this.뽢.쁉() != null) ? this.뽢.쁉().븹(formula) : null, formula);
        }

        /// <summary>
        /// The sg_팦.eu.ev.ew members return fixed values or null, or do nothing. The one exception
        /// is the cell-change overload further down, which raises the page setup change
        /// notification.
        /// </summary>
        sg_팦.akm sg_팦.eu.ev.ew.뺆()
        {
            return sg_팦.akm.비;
        }

        sg_퍝 sg_팦.eu.ev.ew.뺑()
        {
            return sg_퍝.비;
        }

        sg_팦.eu.ev sg_팦.eu.ev.ew.뺜()
        {
            return null;
        }

        SpreadsheetGear.Shapes.IShapes sg_팦.eu.ev.ew.뺧()
        {
            return null;
        }

        sg_썀 sg_팦.eu.ev.ew.뺲()
        {
            return this.뽢;
        }

        void sg_팦.eu.ev.ew.뺆(bool value)
        {
        }

        sg_팦 sg_팦.eu.ev.ew.뺑(bool value)
        {
            return this.뽢.bvi.븹(sg_퍝.HeaderFooter, value);
        }

        void sg_팦.eu.ev.ew.뺆(sg_퐂 cell, bool value, sg_퐮.ane kind)
        {
        }

        /// <summary>
        /// A cell change inside a header or footer formula counts as a page setup change.
        /// </summary>
        void sg_팦.eu.ev.ew.뺆(sg_퐂 cell, sg_왣 change)
        {
            this.빚();
        }

        void sg_팦.eu.ev.ew.뺆(double value)
        {
        }

        internal sg_쾶 빏()
        {
            return this.뽌;
        }

        internal void 븹(sg_쾶 value)
        {
            this.뽌 = value;
        }

        /// <summary>
        /// With no 뽌 object, only chart sheets count. Otherwise the answer comes from 뽌.뾯(). 빥 uses
        /// this to choose between landscape and portrait.
        /// </summary>
        internal bool 비()
        {
            if (this.빏() == null)
            {
                return this.뽢.Type == SpreadsheetGear.SheetType.Chart;
            }
            return this.빏().뾯();
        }

        internal bool 븹()
        {
            // True when anything differs from the constructor state. That includes blackAndWhite,
            // draft or useFirstPageNumber, Portrait orientation (the constructor gives Landscape),
            // paper other than 0 or Letter, dpi other than 0 or 600, more than one copy, any of
            // the six doubles moved off 0.75, 0.7 or 0.3, and any header or footer text.
            return this.뻓() || this.뻈() || this.뺽() || this.뺜() == SpreadsheetGear.PageOrientation.Portrait || (this.cic != 0 && this.cic != SpreadsheetGear.PaperSize.Letter) || (this.cig != 0 && this.cig != 600) || (this.뼠 != 0 && this.뼠 != 600) || this.chr > 1 || this.chn != 0.75 || this.뼶 != 0.75 || this.cib != 0.7 || this.뼫 != 0.7 || this.cia != 0.3 || this.chy != 0.3 || this.븹(this.chz) || this.븹(this.chx);
        }
    }

    internal partial class js : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.IHyperlinks
    {
        /// <summary>
        /// cil is the owning worksheet. cin is the area whose values are added to relative indexes
        /// in the indexers and against which hyperlinks are matched.
        /// </summary>
        private readonly sg_썀 cil;
        private sg_썀.js.kf cim;
        private sg_읠 cin;

        public bool IsDisposed
        {
            get
            {
                return this.cil.IsDisposed;
            }
        }

        /// <summary>
        /// Returns null here. Equals reads it only for indexes of 1 or more, which happens only
        /// when 샹() exceeds 1.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal virtual sg_읠[] 샮()
        {
            return null;
        }

        SpreadsheetGear.IFactory SpreadsheetGear.IFactoryChild.Factory
        {
            get
            {
                return sg_졇.섰();
            }
        }

        SpreadsheetGear.IHyperlink SpreadsheetGear.IHyperlinks.Add(SpreadsheetGear.IRange anchor, string address, string subAddress, string screenTip, string textToDisplay)
        {
            // Each IHyperlinks member calls 뺑() before touching the worksheet's hyperlink
            // collection.
            this.뺑();
            return this.cil.buz.Add(anchor, address, subAddress, screenTip, textToDisplay);
        }

        SpreadsheetGear.IHyperlink SpreadsheetGear.IHyperlinks.this[int index]
        {
            get
            {
                this.뺑();
                sg_얇.ti hyperlinks = this.cil.buz;
                // Scans the worksheet's hyperlinks in order and counts down index only on those
                // where 빰().비(cin) holds. Index 1 returns the second match. A negative index or
                // too few matches ends in IndexOutOfRangeException.
                int count = ((sg_얇.th<sg_얇>)hyperlinks).비();
                for (int i = 0; i < count; i++)
                {
                    sg_얇 hyperlink = hyperlinks[i];
                    if (hyperlink.빰().비(this.cin))
                    {
                        if (index == 0)
                        {
                            return hyperlink;
                        }
                        index--;
                    }
                }
                throw new System.IndexOutOfRangeException();
            }
        }

        int SpreadsheetGear.IHyperlinks.Count
        {
            get
            {
                sg_썀.js.ld state = new sg_썀.js.ld();
                state.비 = this;
                this.뺑();
                state.cnk = ((sg_얇.th<sg_얇>)this.cil.buz).비();
                state.빏 = 0;
                // Below 4096 hyperlinks, or when sg_샣.븹 is false, one sequential call counts the
                // whole range.
                if (state.cnk < 4096 || !sg_샣.븹)
                {
                    return this.cil.buz.븹(ref this.cin, 0, state.cnk);
                }
                // Blocks of 1024 are rounded up, so 5000 hyperlinks give (5000 + 1023) >> 10 = 5
                // blocks. Each block counts locally, and state.븹 folds the partial counts into
                // state.빏.
                int blockCount = state.cnk + 1024 - 1 >> 10;
                System.Threading.Tasks.Parallel.For(0, blockCount, sg_썀.js.lc.cnj ?? (sg_썀.js.lc.cnj = new System.Func<int>(sg_썀.js.lc.cni.븹)), new System.Func<int, System.Threading.Tasks.ParallelLoopState, int, int>(state.븹), new System.Action<int>(state.븹));
                return state.빏;
            }
        }

        void SpreadsheetGear.IHyperlinks.Delete()
        {
            this.뺑();
            sg_얇.ti hyperlinks = this.cil.buz;
            int i = ((sg_얇.th<sg_얇>)hyperlinks).비();
            // Walks from the end so that deleting an entry does not shift the indexes still to be
            // visited.
            while (i != 0)
            {
                sg_얇 hyperlink = hyperlinks[--i];
                if (hyperlink.빰().비(this.cin))
                {
                    hyperlink.Delete();
                }
            }
        }

        public override bool Equals(object obj)
        {
            sg_썀.js other = obj as sg_썀.js;
            // Equality needs the same worksheet instance, the same area count, the same 븹() value
            // and a matching first area. Any further areas are then compared one by one.
            if (other != null && object.ReferenceEquals(this.cil, other.cil) && this.샹() == other.샹() && this.븹() == other.븹() && this.cin.빚(other.cin))
            {
                for (int i = 1; i < this.샹(); i++)
                {
                    if (!this.샮()[i].빚(other.샮()[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Combines the worksheet hash, 븹() and four values of cin. Areas after the first are
            // not hashed, which still gives equal objects equal hashes.
            return sg_앱.븹(sg_앱.븹(sg_앱.븹(sg_앱.븹(sg_앱.븹(this.cil.븹(), (int)this.븹()), this.cin.뼕()), this.cin.뼊()), this.cin.뺽()), this.cin.뺲());
        }

        public override string ToString()
        {
            // The worksheet text and "!" are prefixed only when bvg is non-null.
            if (this.cil.bvg != null)
            {
                return this.cil.ToString() + "!" + this.Address;
            }
            return this.Address;
        }

        /// <summary>
        /// Returns the index of the next separator at or after index, or text.Length if there is
        /// none. A quote jumps to its closing quote, so a separator inside quotes is passed over.
        /// For example, "'a,b'!A1,B2" with ',' gives 8. A quote with no closing quote is treated as
        /// an ordinary character.
        /// </summary>
        private static int 븹(string text, int index, char separator)
        {
            while (index < text.Length)
            {
                char c = text[index];
                if (c == separator)
                {
                    break;
                }
                if (c == '\'')
                {
                    int closing = text.IndexOf('\'', index + 1);
                    if (closing > index)
                    {
                        index = closing;
                    }
                }
                index++;
            }
            return index;
        }

        public SpreadsheetGear.IRange this[string reference]
        {
            get
            {
                this.뺑();
                sg_읠 area;
                sg_졇 workbook = this.cil.bvg;
                int rowOffset = this.cin.뺽();
                int columnOffset = this.cin.뼕();
                int areaIndex = 0;
                int position = 0;
                sg_읠[] areas = null;
                char separator = this.뼊().뺽();
                int separatorCount = 0;
                int i = 0;
                // The first pass only counts separators. An areas array is allocated only when
                // there are two or more pieces, so a single reference yields a plain js.
                while ((i = sg_썀.js.븹(reference, i, separator)) < reference.Length)
                {
                    separatorCount++;
                    i++;
                }
                if (separatorCount != 0)
                {
                    areas = new sg_읠[separatorCount + 1];
                }
                while (true)
                {
                    int end = (separatorCount == 0) ? reference.Length : sg_썀.js.븹(reference, position, separator);
                    // Each piece is copied into the workbook's shared efc buffer before a parser
                    // is built over it.
                    workbook.efc.븹(reference, position, end - position);
                    position = end;
                    sg_잢 parser = new sg_잢(this.뼊(), workbook.efc);
                    // A piece is rejected when it does not parse, or when its rows or columns,
                    // once offset by this range's origin, fall outside the valid span. Whole rows
                    // or whole columns skip the matching check.
                    if (!parser.븹(rowOffset, columnOffset, out area, (SpreadsheetGear.ReferenceStyle)1, true, false) || ((!area.뻓() && !sg_웆.빏(area.뺽() + rowOffset, area.뺲() + rowOffset)) || (!area.뻈() && !sg_웆.빥(area.뼕() + columnOffset, area.뼊() + columnOffset))))
                    {
                        // Name lookup is tried only when the failed piece reaches the end of
                        // reference. A bad piece followed by a separator ends in the
                        // ArgumentException.
                        if (position != reference.Length)
                        {
                            break;
                        }
                        sg_썋.켲 name = this.cil.bvi.쁉().븹(ref parser, this.cil, true);
                        if (name == null)
                        {
                            name = this.cil.bvi.쁉()[workbook.efc, (sg_썀)null];
                        }
                        if (name == null || name.뻴() == null)
                        {
                            break;
                        }
                        return name.븹(this.cil);
                    }
                    area.뺜();
                    // After the offset is applied, the corners must still be valid. Otherwise the
                    // workbook's message is thrown.
                    if (!sg_웆.븹(area.뺽() + rowOffset, area.뼕() + columnOffset, area.뺲() + rowOffset, area.뼊() + columnOffset))
                    {
                        throw new System.ArgumentException(workbook.뼕().뿅);
                    }
                    area.뺆(rowOffset, columnOffset);
                    if (areas != null)
                    {
                        areas[areaIndex] = area;
                    }
                    areaIndex++;
                    parser.뺑();
                    // The parser must be at the end after the area. Trailing text in a piece
                    // throws instead of being ignored.
                    if (!parser.뽌())
                    {
                        break;
                    }
                    if (position == reference.Length)
                    {
                        if (areas == null)
                        {
                            // "A1" returns a js. "A1,B2" fills two slots and returns a jt over
                            // both areas.
                            return new sg_썀.js(this.cil, area);
                        }
                        return new sg_썀.js.jt(this.cil, areas);
                    }
                    position++;
                }
                throw new System.ArgumentException(workbook.뼕().뿅);
            }
        }

        public SpreadsheetGear.IRange this[int row, int col]
        {
            get
            {
                // Indexes are relative to cin, so [0, 0] is the top-left cell of this range. The
                // sum is then checked with sg_웆.빚.
                row += this.cin.뺽();
                col += this.cin.뼕();
                if (sg_웆.빚(row, col))
                {
                    return new sg_썀.js(this.cil, row, col);
                }
                throw new System.ArgumentException(this.cil.bvi.뿼().뿐);
            }
        }

        public SpreadsheetGear.IRange this[int row1, int column1, int row2, int column2]
        {
            get
            {
                // All four bounds are shifted by cin's values before the combined range is
                // validated.
                row1 += this.cin.뺽();
                row2 += this.cin.뺽();
                column1 += this.cin.뼕();
                column2 += this.cin.뼕();
                if (sg_웆.븹(row1, column1, row2, column2))
                {
                    return new sg_썀.js(this.cil, new sg_읠(row1, column1, row2, column2));
                }
                throw new System.ArgumentException(this.cil.bvi.뿼().뿐);
            }
        }

        public bool AddIndent
        {
            get
            {
                return this.뺧().뾎();
            }
            set
            {
                this.뺑();
                // Only cells whose flag differs, or whose format reports false from 뼕(), are
                // rewritten. The Format notification is sent once after the loop, and only if
                // something changed.
                this.븹(false, false, false, true, sg_윿.비);
                bool changed = false;
                sg_썀.js.ka cells = new sg_썀.js.ka(this, false);
                while (cells.빻() != null)
                {
                    if (cells.빻().뿐() != value || !cells.빻().뼕())
                    {
                        sg_졝 format = cells.빚();
                        format.뻿(value);
                        format.뺲(true);
                        changed = true;
                    }
                    cells.비();
                }
                if (changed)
                {
                    this.븹(sg_왘.Format);
                }
            }
        }

        public bool AddIndentDefined
        {
            get
            {
                return this.뺧().뾃();
            }
        }

        public string Address
        {
            get
            {
                return this.GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, false, null);
            }
        }

        public bool AllowEdit
        {
            get
            {
                // On a worksheet where 솈() is false, every range is editable. Otherwise the format
                // must report 뻴() false and 뻩() true.
                if (!this.cil.솈())
                {
                    return true;
                }
                sg_썀.js.kf format = this.뺧();
                return !format.뻴() && format.뻩();
            }
        }

        public int AreaCount
        {
            get
            {
                return this.샹();
            }
        }

        public SpreadsheetGear.IAreas Areas
        {
            get
            {
                // A new jv wrapper is created on every access.
                return new sg_썀.js.jv(this);
            }
        }

        public SpreadsheetGear.IBorders Borders
        {
            get
            {
                return this.뺧().뽸();
            }
        }
    }
}
