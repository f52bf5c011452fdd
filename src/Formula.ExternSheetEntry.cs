internal partial class FormulaCore
{
    internal sealed partial class ExternalName : SharedItem<FormulaCore.ExternalName, FormulaCore.ExternalName.NameTable2>, IBaseEquatable<FormulaCore.ExternalName>
    {
        internal sealed partial class NameTable2 : SharedItem<FormulaCore.ExternalName, FormulaCore.ExternalName.NameTable2>.Pool
        {
            private sealed class ue
            {
                /// <summary>
                /// Captured state for a per-item callback.
                /// </summary>
                public XmlPartWriter dik;

                public ue()
                {
                }

                internal void WriteDefinedName(FormulaCore.ExternalName definedName)
                {
                    definedName.WriteDefinedName(dik);
                }
            }
        }

        private sealed class ug
        {
            public StyleElementReader dil;

            public FormulaCore.ExternalName dim;

            public ug()
            {
            }

            internal void ReadAttribute()
            {
                switch (dil.CurrentLocalName())
                {
                    case "name":
                    {
                        dil.CopyValue(ref dim.dht);
                        break;
                    }
                    case "ole":
                    {
                        if (!dil.ReadBoolean())
                        {
                            break;
                        }
                        dim.dhp = dim.dhp | FormulaCore.ExternalName.NameFlags.Ole;
                        break;
                    }
                    case "advise":
                    {
                        if (!dil.ReadBoolean())
                        {
                            break;
                        }
                        dim.dhp = dim.dhp | FormulaCore.ExternalName.NameFlags.Advise;
                        break;
                    }
                    case "preferPic":
                    {
                        if (!dil.ReadBoolean())
                        {
                            break;
                        }
                        dim.dhp = dim.dhp | FormulaCore.ExternalName.NameFlags.PreferPicture;
                        break;
                    }
                    default:
                    {
                        dil.CheckAttribute();
                        break;
                    }
                }
            }

            internal void ReadChild()
            {
                if (dil.LocalName() == "values")
                {
                    dil.SkipElement();
                    return;
                }
                ((XmlPartReader)dil).SkipIgnorable();
            }
        }

        private sealed class uh
        {
            public StyleElementReader din;

            public FormulaCore.ExternalName Item;

            public uh()
            {
            }

            internal void ReadAttribute()
            {
                switch (din.CurrentLocalName())
                {
                    case "name":
                    {
                        din.CopyValue(ref Item.dht);
                        break;
                    }
                    case "icon":
                    {
                        Item.dhq = din.ReadBoolean();
                        break;
                    }
                    case "advise":
                    {
                        if (!din.ReadBoolean())
                        {
                            break;
                        }
                        Item.dhp = Item.dhp | FormulaCore.ExternalName.NameFlags.Advise;
                        break;
                    }
                    case "preferPic":
                    {
                        if (!din.ReadBoolean())
                        {
                            break;
                        }
                        Item.dhp = Item.dhp | FormulaCore.ExternalName.NameFlags.PreferPicture;
                        break;
                    }
                    default:
                    {
                        din.CheckAttribute();
                        break;
                    }
                }
            }
        }

        private sealed class ui
        {
            public StyleElementReader dio;

            public FormulaCore.ExternalName Item;

            public int SheetId;

            public 꼖 욇;

            public ui()
            {
            }

            internal void ReadAttribute()
            {
                switch (dio.CurrentLocalName())
                {
                    case "name":
                    {
                        dio.CopyValue(ref Item.dht);
                        break;
                    }
                    case "sheetId":
                    {
                        SheetId = dio.ReadInt(0, Item.GetLink().GetSheetCount() - 1);
                        break;
                    }
                    case "refersTo":
                    {
                        욇.formulaBuffer.SetText(dio.GetValue());
                        break;
                    }
                    default:
                    {
                        dio.CheckAttribute();
                        break;
                    }
                }
            }
        }

        [System.Flags]
        internal enum NameFlags : ushort
        {
            None = 0,
            BuiltIn = 1,
            Advise = 2,
            PreferPicture = 4,
            Ole = 8,
            OleLink = 16,
            ClipboardFormat = 32736,
            즣 = 32738
        }
    }

    internal sealed class ExternSheetEntry : SharedItem<FormulaCore.ExternSheetEntry, FormulaCore.ExternSheetEntry.QuoteEntry>, IBaseEquatable<FormulaCore.ExternSheetEntry>
    {
        private bool dip;

        private FormulaCore.AreaReferencePtg diq;

        private FormulaCore.AreaReferencePtg.AreaEndPtg dir;

        private FormulaCore.AreaReferencePtg.AreaEndPtg dis;

        /// <summary>
        /// The prime fallbacks 7 and 11 keep a missing first sheet and a missing last sheet from
        /// hashing the same. The flag maps to 3 or 5, never 0.
        /// </summary>
        public override int GetHashCode()
        {
            int num = (this.GetInvalidFlag() ? 3 : 5);
            int num1 = this.diq.GetSlotIndex();
            FormulaCore.AreaReferencePtg.AreaEndPtg xqVar = this.GetFirstSheetEntry();
            int num2 = (xqVar != null ? xqVar.GetIdentityHash() : 7);
            FormulaCore.AreaReferencePtg.AreaEndPtg xqVar1 = this.GetLastSheetEntry();
            return HashHelper.Combine(num, num1, num2, (xqVar1 != null ? xqVar1.GetIdentityHash() : 11));
        }

        [System.Runtime.CompilerServices.SpecialName]
        private bool GetInvalidFlag()
        {
            return this.dip;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetInvalidFlag(bool value)
        {
            this.dip = value;
        }

        private ExternSheetEntry(FormulaCore.ExternSheetEntry.QuoteEntry pool) : base(pool)
        {
        }

        /// <summary>
        /// True only for a reference with no sheets and no invalid flag, which is a bare book
        /// reference. Only these are cached as dit/diu on the owner.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsBookOnly()
        {
            if (this.GetFirstSheetEntry() != null || this.GetLastSheetEntry() != null)
            {
                return false;
            }
            return !this.dip;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override FormulaCore.ExternSheetEntry GetSelf()
        {
            return this;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsInvalid()
        {
            return this.GetInvalidFlag();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal FormulaCore.AreaReferencePtg GetBook()
        {
            return this.diq;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal FormulaCore.AreaReferencePtg.AreaEndPtg GetFirstSheet()
        {
            return this.GetFirstSheetEntry();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal FormulaCore.AreaReferencePtg.AreaEndPtg GetLastSheet()
        {
            return this.GetLastSheetEntry();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet GetFirstWorksheet()
        {
            FormulaCore.AreaReferencePtg.AreaEndPtg xqVar = this.GetFirstSheetEntry();
            if (xqVar == null)
            {
                return null;
            }
            return xqVar.GetWorksheet();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet GetLastWorksheet()
        {
            FormulaCore.AreaReferencePtg.AreaEndPtg xqVar = this.GetLastSheetEntry();
            if (xqVar == null)
            {
                return null;
            }
            return xqVar.GetWorksheet();
        }

        /// <summary>
        /// Attach and detach (檕/歜) must stay symmetric. The cached bare reference for the current
        /// or other book is set here and cleared in 歜. The book's count is adjusted by 哑 here and
        /// undone by 圦 there.
        /// </summary>
        internal override void OnFirstReference()
        {
            if (this.diq != null)
            {
                if (this.diq.IsInternal() && this.IsBookOnly())
                {
                    if (this.diq.IsAddIn())
                    {
                        this.GetPool().dit = this;
                    }
                    else
                    {
                        this.GetPool().diu = this;
                    }
                }
                this.diq.AddReference();
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        private FormulaCore.AreaReferencePtg.AreaEndPtg GetFirstSheetEntry()
        {
            return this.dir;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetFirstSheetEntry(FormulaCore.AreaReferencePtg.AreaEndPtg value)
        {
            this.dir = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private FormulaCore.AreaReferencePtg.AreaEndPtg GetLastSheetEntry()
        {
            return this.dis;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetLastSheetEntry(FormulaCore.AreaReferencePtg.AreaEndPtg value)
        {
            this.dis = value;
        }

        internal override void Reset()
        {
            base.Reset();
            this.diq = null;
            this.SetFirstSheetEntry((FormulaCore.AreaReferencePtg.AreaEndPtg)null);
            this.SetLastSheetEntry((FormulaCore.AreaReferencePtg.AreaEndPtg)null);
        }

        internal override void CopyFrom(FormulaCore.ExternSheetEntry source)
        {
            this.Initialize(source.diq, source.GetFirstSheetEntry(), source.GetLastSheetEntry(), source.GetInvalidFlag());
        }

        /// <summary>
        /// The shared pattern here: no sheet gives #REF!, one sheet is handled by that sheet, and a
        /// span is handled by the book using the two sheet indices.
        /// </summary>
        internal void CollectValues(ref CalcEngine.CalcContext state)
        {
            if (this.GetFirstSheetEntry() != null)
            {
                if (this.GetFirstSheetEntry() != this.GetLastSheetEntry())
                {
                    this.diq.CollectSpanValues(ref state, this.GetFirstSheetEntry().GetIndex(), this.GetLastSheetEntry().GetIndex());
                    return;
                }
                this.GetFirstSheetEntry().CollectValues(ref state);
                return;
            }
            state.ReportError(SpreadsheetGear.ValueError.Ref);
        }

        internal void 쓹(ref CalcEngine.CalcContext state)
        {
            if (this.GetFirstSheetEntry() != null)
            {
                if (this.GetFirstSheetEntry() != this.GetLastSheetEntry())
                {
                    this.diq.쓹(ref state, this.GetFirstSheetEntry().GetIndex(), this.GetLastSheetEntry().GetIndex());
                    return;
                }
                this.GetFirstSheetEntry().쓹(ref state);
                return;
            }
            state.ReportError(SpreadsheetGear.ValueError.Ref);
        }

        /// <summary>
        /// Equality must use the same four fields as GetHashCode, or lookups in the owning table
        /// break.
        /// </summary>
        bool IBaseEquatable<FormulaCore.ExternSheetEntry>.BaseEquals(FormulaCore.ExternSheetEntry other)
        {
            if (this.diq != other.diq)
            {
                return false;
            }
            if (this.GetFirstSheetEntry() != other.GetFirstSheetEntry())
            {
                return false;
            }
            if (this.GetLastSheetEntry() != other.GetLastSheetEntry())
            {
                return false;
            }
            return this.GetInvalidFlag() == other.GetInvalidFlag();
        }

        internal void KeepLinkValueAt(ref CalcEngine.CalcContext state, int row, int column)
        {
            state.StartRow = state.EndRow = row;
            state.StartCol = state.EndCol = column;
            this.KeepLinkValues(ref state);
        }

        /// <summary>
        /// Only local books that are not the special book are handled. If the formula's workbook
        /// differs from this book, the call does nothing.
        /// </summary>
        internal void KeepLinkValues(ref CalcEngine.CalcContext state)
        {
            if (this.diq.GetOpenBook() != null && !this.diq.IsInternal())
            {
                Workbook 暲 = state.WorkbookOptions;
                if (暲 == null || this.diq.GetOpenBook() == 暲)
                {
                    if (this.GetFirstSheetEntry() != null)
                    {
                        if (this.GetFirstSheetEntry() != this.GetLastSheetEntry())
                        {
                            this.diq.KeepSpanLinkValues(ref state, this.GetFirstSheetEntry().GetIndex(), this.GetLastSheetEntry().GetIndex());
                            return;
                        }
                        this.GetFirstSheetEntry().KeepLinkValues(ref state);
                        return;
                    }
                }
            }
        }

#if V4_UNCALLED
        // Left out: V4's form over its sg_ꇆ value type, which no build
        // declares; no file calls it (宨.Calc uses the 凇 form below).
        /// <summary>
        /// Handles only a single sheet. A span yields #VALUE! and no sheet yields #REF!.
        /// </summary>
        internal void 쐲(ref CalcEngine.CalcContext A_0, sg_ꇆ A_1)
        {
            if (this.읎() != null)
            {
                if (this.읎() != this.욇())
                {
                    A_0.삾(SpreadsheetGear.ValueError.Value);
                    return;
                }
                this.읎().쐲(ref A_0, A_1);
                return;
            }
            A_0.삾(SpreadsheetGear.ValueError.Ref);
        }
#endif

        /// <summary>
        /// Reports the sheet index range (first, last) only for local books, or when no book is
        /// set. An external book always returns false. A missing last sheet copies the first, so a
        /// one-sheet reference gives equal indices.
        /// </summary>
        internal bool TryGetSheetIndexes(ref CalcEngine.CalcContext state, ref int firstIndex, ref int lastIndex)
        {
            if (this.GetBook() != null)
            {
                if (!this.GetBook().IsInternal())
                {
                    return false;
                }
                if (this.GetFirstSheet() != null)
                {
                    firstIndex = this.GetFirstSheet().GetIndex();
                    lastIndex = (this.GetLastSheet() != null ? this.GetLastSheet().GetIndex() : firstIndex);
                    return true;
                }
            }
            else if (this.GetFirstSheet() != null)
            {
                firstIndex = this.GetFirstSheet().GetIndex();
                lastIndex = (this.GetLastSheet() != null ? this.GetLastSheet().GetIndex() : firstIndex);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the first and last sheet index as 16-bit values for a binary record. 65535/65535
        /// marks an invalid reference and 65534/65534 marks a book-only reference. Otherwise the
        /// index is cast directly, so values over 65535 are truncated.
        /// </summary>
        internal void GetRecordSheetIndexes(out ushort firstIndex, out ushort lastIndex)
        {
            if (this.GetInvalidFlag())
            {
                int num = 65535;
                ushort num1 = (ushort)num;
                lastIndex = (ushort)num;
                firstIndex = num1;
                return;
            }
            if (this.GetFirstSheet() == null)
            {
                int num2 = 65534;
                ushort num3 = (ushort)num2;
                lastIndex = (ushort)num2;
                firstIndex = num3;
                return;
            }
            firstIndex = (ushort)this.GetFirstSheet().GetIndex();
            lastIndex = (ushort)this.GetLastSheet().GetIndex();
        }

        /// <summary>
        /// The #REF! case writes the error twice: once to the value and once through 戈 on result.
        /// </summary>
        internal void MakeReference(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult result)
        {
            if (this.GetFirstSheetEntry() != null)
            {
                if (this.GetFirstSheetEntry() != this.GetLastSheetEntry())
                {
                    ((FormulaCore.CalcValue)result).SetError(ref state, SpreadsheetGear.ValueError.Value);
                    return;
                }
                this.GetFirstSheetEntry().MakeReference(ref state, result);
                return;
            }
            state.ReportError(SpreadsheetGear.ValueError.Ref);
            ((FormulaCore.CalcValue)result).SetError(ref state, SpreadsheetGear.ValueError.Ref);
        }

        internal void Initialize(FormulaCore.AreaReferencePtg book, FormulaCore.AreaReferencePtg.AreaEndPtg firstSheet, FormulaCore.AreaReferencePtg.AreaEndPtg lastSheet, bool invalid)
        {
            this.diq = book;
            this.SetFirstSheetEntry(firstSheet);
            this.SetLastSheetEntry(lastSheet);
            this.SetInvalidFlag(invalid);
            // V4 埭(): the item's check after its fields are set; V1's SharedItem.Verify() (empty),
            // the references being taken in OnFirstReference (guess).
            this.Verify();
        }

        /// <summary>
        /// No sheet counts as success here (true), unlike the error results of its sibling methods.
        /// </summary>
        internal bool IsCalculated(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult result)
        {
            if (this.GetFirstSheetEntry() == null)
            {
                return true;
            }
            if (this.GetFirstSheetEntry() == this.GetLastSheetEntry())
            {
                return this.GetFirstSheetEntry().IsCalculated(ref state, result);
            }
            return this.diq.IsSpanCalculated(ref state, this.GetFirstSheetEntry().GetIndex(), this.GetLastSheetEntry().GetIndex(), result);
        }

        internal override void OnLastRelease()
        {
            if (this.diq != null)
            {
                if (this.diq.IsInternal() && this.IsBookOnly())
                {
                    if (this.diq.IsAddIn())
                    {
                        this.GetPool().dit = null;
                    }
                    else
                    {
                        this.GetPool().diu = null;
                    }
                }
                this.diq.Release();
            }
            this.diq = null;
            this.SetFirstSheetEntry((FormulaCore.AreaReferencePtg.AreaEndPtg)null);
            this.SetLastSheetEntry((FormulaCore.AreaReferencePtg.AreaEndPtg)null);
        }

        /// <summary>
        /// The hash (噟) is captured before the fields change and passed to base.쐲. The owning table
        /// presumably needs the old hash to re-file the entry under its new value.
        /// </summary>
        internal void SetSheets(bool invalid, FormulaCore.AreaReferencePtg.AreaEndPtg firstSheet, FormulaCore.AreaReferencePtg.AreaEndPtg lastSheet)
        {
            uint num = this.DetachReferences();
            this.SetInvalidFlag(invalid);
            this.SetFirstSheetEntry(firstSheet);
            this.SetLastSheetEntry(lastSheet);
            base.RestoreReferences(num);
        }

        /// <summary>
        /// The dependency check of a formula over the entry's sheets (宨.枭): each sheet's chains are
        /// asked (Worksheet.AdvanceChains). A single sheet that has no backing sheet object gives
        /// false and is never treated as an error value.
        /// </summary>
        internal bool AdvanceChains(ref CalcEngine.CalcContext state, FormulaCore.Formula2 formula, FormulaCore.PrepareMode mode)
        {
            if (this.GetFirstSheetEntry() != null)
            {
                if (this.GetFirstSheetEntry() != this.GetLastSheetEntry())
                {
                    return this.diq.AdvanceSpanChains(ref state, this.GetFirstSheetEntry().GetIndex(), this.GetLastSheetEntry().GetIndex(), formula, mode);
                }
                return (this.GetFirstSheetEntry().GetWorksheet() == null ? false : this.GetFirstSheetEntry().GetWorksheet().AdvanceChains(ref state, formula, mode));
            }
            return false;
        }

        internal void 욇(ref CalcEngine.CalcContext state)
        {
            if (this.GetFirstSheetEntry() != null)
            {
                if (this.GetFirstSheetEntry() != this.GetLastSheetEntry())
                {
                    this.diq.욇(ref state, this.GetFirstSheetEntry().GetIndex(), this.GetLastSheetEntry().GetIndex());
                    return;
                }
                this.GetFirstSheetEntry().욇(ref state);
                return;
            }
            state.ReportError(SpreadsheetGear.ValueError.Ref);
        }

        internal bool AppendReferenceText(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text)
        {
            return this.AppendReferenceText(ref state, -1, ref text, false);
        }

        /// <summary>
        /// Whether a closed link's stored path is relative (V4 !diq.첿() &amp;&amp; diq.정(), path tests
        /// no build declares; guess): not empty, not starting at a root ('\\' or '/'), and no URL
        /// (no "://"). The caller still checks for a drive before the first separator.
        /// </summary>
        private static bool IsRelativeLinkPath(EscapedNameBuffer path)
        {
            string text = path.ToString();
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            return text[0] != '\\' && text[0] != '/' && text.IndexOf("://", System.StringComparison.Ordinal) < 0;
        }

        /// <summary>
        /// The folder of the workbook's full name with a closing separator, put before a relative
        /// link path (V4 ctx.툰().ckd.Ἦ(): the active sheet's workbook; no build declares Ἦ, so
        /// written here: guess), or "" for a workbook not saved to a folder.
        /// </summary>
        private static string WorkbookDirectory(Workbook workbook)
        {
            string fullName = workbook != null ? workbook.FullName : null;
            if (string.IsNullOrEmpty(fullName))
            {
                return "";
            }
            int end = fullName.LastIndexOfAny(new char[] { '\\', '/' });
            return end < 0 ? "" : fullName.Substring(0, end + 1);
        }

        /// <summary>
        /// The book part of a name in another workbook, with its separator: [n]! in a package (the
        /// link's number), else the book as 쐲(ref ctx, ..) writes it with no sheet: an open book by
        /// its name, a closed one by its stored path, quoted when needed (V4 diq.욇().쐲(僮(), ref
        /// text): a formatter no build declares; guess).
        /// </summary>
        internal bool AppendBookPrefix(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text)
        {
            if (state.Engine.GetOpenXmlPackage() == null)
            {
                WorkbookCulture culture = state.ReferenceContext;
                EscapedNameBuffer book = this.diq.GetOpenBook() != null ? new EscapedNameBuffer(this.diq.GetOpenBook().Name) : this.diq.GetPath();
                int start = text.CharCount();
                text.AppendText(ref book);
                if (FormulaCore.NeedsQuoting(culture, ref book, true))
                {
                    text.QuoteRange(start, text.CharCount() - start, '\u0027');
                }
                text.삾(culture.eyz);
                return true;
            }
            text.삾('\u005B');
            text.AppendInteger(this.diq.GetLinkIndex());
            text.식("]!");
            return true;
        }

        /// <summary>
        /// Writes this external reference as formula text into text and always returns true, except
        /// on the error path at 608. sheetIndex &gt;= 0 forces a single sheet from the book by index
        /// instead of the stored range. includeInvalid = true writes the reference even when it is flagged
        /// invalid. The start position i is kept so that every later step can insert, bracket or
        /// quote the whole reference afterwards.
        /// </summary>
        internal bool AppendReferenceText(ref CalcEngine.CalcContext state, int sheetIndex, ref EscapedNameBuffer text, bool includeInvalid)
        {
            int num;
            int num1;
            bool flag1 = (this.diq.GetOpenBook() == null ? false : true);
            WorkbookCulture sgꃿ = state.ReferenceContext;
            // An invalid reference prints only the #REF! text. The result is true only when no
            // package is being read or written (꼖.GetOpenXmlPackage() is null; V4 eiy.혓()), so callers in that context are told
            // the text is not a proper reference.
            if (this.GetInvalidFlag() && !includeInvalid)
            {
                text.식(sgꃿ.ErrorText(SpreadsheetGear.ValueError.Ref));
                return state.Engine.GetOpenXmlPackage() == null;
            }
            int i = text.CharCount();
            int num2 = i;
            bool flag2 = false;
            FormulaCore.AreaReferencePtg.AreaEndPtg xq = this.GetFirstSheetEntry();
            FormulaCore.AreaReferencePtg.AreaEndPtg xq1 = this.GetLastSheetEntry();
            if (sheetIndex >= 0)
            {
                xq = (xq1 = this.diq.GetSheet(sheetIndex));
            }
            bool flag3 = false;
            EscapedNameBuffer sgꡏ;
            // With no sheet, only the book name or path is written. flag2 records that brackets
            // must be added around it later.
            if (xq == null)
            {
                if (state.Engine.GetOpenXmlPackage() != null)
                {
                    flag2 = true;
                    text.AppendInteger(this.diq.GetLinkIndex());
                }
                else
                {
                    // V4 diq.칍().엀()/읎(): an open book by its name, a closed one by its stored path.
                    sgꡏ = (flag1 ? new EscapedNameBuffer(this.diq.GetOpenBook().Name) : this.diq.GetPath());
                    text.AppendText(ref sgꡏ);
                    flag3 |= FormulaCore.NeedsQuoting(sgꃿ, ref sgꡏ, false);
                }
                num1 = text.CharCount();
            }
            else
            {
                // The book part is written only for a non-local book that differs from the one
                // being formatted. References into the current book print just the sheet.
                if (!this.diq.IsInternal() && this.diq != state.Engine.GetAreaReference())
                {
                    flag2 = true;
                    if (state.Engine.GetOpenXmlPackage() == null)
                    {
                        sgꡏ = (flag1 ? new EscapedNameBuffer(this.diq.GetOpenBook().Name) : this.diq.GetPath());
                        text.AppendText(ref sgꡏ);
                        flag3 |= FormulaCore.NeedsQuoting(sgꃿ, ref sgꡏ, true);
                    }
                    else
                    {
                        text.AppendInteger(this.diq.GetLinkIndex());
                    }
                }
                num1 = text.CharCount();
                sgꡏ = xq.GetName();
                text.AppendText(ref sgꡏ);
                // The quote check only covers the sheet text written here, from num1 to the end of
                // the buffer.
                // V4 ctx.쐲(culture, ref text, start, length): the sheet-name quote test, as the book
                // name's below but with no leading digit allowed (guess).
                flag3 |= FormulaCore.NeedsQuoting(sgꃿ, ref text, num1, sgꡏ.CharCount(), false);
                // A sheet span prints as First:Last. The separator char comes from the formatting
                // context, so it may not be ':'.
                if (xq1 != xq)
                {
                    text.삾(sgꃿ.RangeSeparator);
                    sgꡏ = xq1.GetName();
                    text.AppendText(ref sgꡏ);
                    flag3 |= FormulaCore.NeedsQuoting(sgꃿ, ref sgꡏ, false);
                }
            }
            // For external books written as a path, the code scans back from num1 for the last
            // '\\', ':' or '/'. num2 becomes the start of the file name, so the '[' goes there and
            // not before the directory. Any path separator also forces quoting.
            if (!this.diq.IsInternal() && state.Engine.GetOpenXmlPackage() == null)
            {
                bool flag4 = false;
                int i1 = num1;
                while (true)
                {
                    num = i1 - 1;
                    i1 = num;
                    if (num < i)
                    {
                        flag4 = true;
                        break;
                    }
                    else if (text.GetChar(i1) == '\\' || text.GetChar(i1) == ':' || text.GetChar(i1) == '/')
                    {
                        flag3 = true;
                        num2 = i1 + 1;
                        break;
                    }
                }
                // A relative path (no separator, or no drive ':' before the first slash) gets the
                // current workbook's path inserted at i. Both num1 and num2 then move right by the
                // inserted length so that the bracket positions stay correct.
                if (!flag1 && IsRelativeLinkPath(this.diq.GetPath()))
                {
                    if (!flag4)
                    {
                        int i2 = i;
                        while (i2 < num2)
                        {
                            char chr = text.GetChar(i2);
                            if (chr != ':')
                            {
                                if (chr == '\\' || chr == '/')
                                {
                                    break;
                                }
                                flag4 = true;
                                i2++;
                            }
                            else
                            {
                                flag4 = false;
                                break;
                            }
                        }
                    }
                    if (flag4)
                    {
                        string str = WorkbookDirectory(state.ActiveReferences.ckd);
                        text.Insert(i, str);
                        int length1 = str.Length;
                        flag3 = flag3 | FormulaCore.NeedsQuoting(sgꃿ, ref text, i, length1, true);
                        num2 = num2 + length1;
                        num1 = num1 + length1;
                    }
                }
            }
            // The brackets are inserted after any path insertion. The ']' goes at num1 + 1 because
            // the '[' inserted at num2 has already shifted the text by one.
            if (flag2)
            {
                text.Insert(num2, '\u005B');
                text.Insert(num1 + 1, '\u005D');
            }
            else if (!flag3)
            {
                TextCursor sg굯 = new TextCursor(sgꃿ, text, i, text.CharCount());
                GridRect sgꣅ = default;
                flag3 = sg굯.TryParseRange(0, 0, out sgꣅ, state.referenceMode, false, false);
            }
            // The whole reference from i to the end is wrapped in single quotes as one unit. Then
            // the sheet/cell separator char (WorkbookCulture.eyz) is appended.
            if (flag3)
            {
                text.QuoteRange(i, text.CharCount() - i, '\u0027');
            }
            text.삾(sgꃿ.eyz);
            return true;
        }

        internal sealed class QuoteEntry : SharedItem<FormulaCore.ExternSheetEntry, FormulaCore.ExternSheetEntry.QuoteEntry>.Pool
        {
            internal FormulaCore.ExternSheetEntry dit;

            internal FormulaCore.ExternSheetEntry diu;

            internal QuoteEntry(Workbook workbook) : base(workbook, 1)
            {
                // V4 쓹(true): the pool's duplicate switch, as NameTable2's constructor sets it.
                this.AllowDuplicates = true;
            }

            /// <summary>
            /// Makes sure the first index is not greater than the last, for references into
            /// workbook workbook (for example after sheets were moved). The firstIndex and lastIndex arguments are
            /// not used.
            /// </summary>
            internal void FixSheetOrder(Workbook workbook, int firstIndex, int lastIndex)
            {
                FormulaCore.ExternSheetEntry.QuoteEntry.uk _uk = new FormulaCore.ExternSheetEntry.QuoteEntry.uk();
                _uk.div = workbook;
                if (this.Count != 0)
                {
                    this.ForEachUnordered(_uk.FixOrder);
                }
            }

            /// <summary>
            /// Runs after sheets firstRemoved..lastRemoved (inclusive) are removed from workbook. An end that falls in
            /// the removed range is pulled inward: the first moves to lastRemoved + 1 and the last to firstRemoved -
            /// 1. For example, range 2..6 with 3..6 removed becomes 2..2. An empty or out-of-range
            /// result marks the reference invalid.
            /// </summary>
            internal void OnSheetsRemoved(Workbook workbook, int firstRemoved, int lastRemoved)
            {
                FormulaCore.ExternSheetEntry.QuoteEntry.ul _ul = new FormulaCore.ExternSheetEntry.QuoteEntry.ul();
                _ul.diw = workbook;
                _ul.FirstRemoved = firstRemoved;
                _ul.LastRemoved = lastRemoved;
                this.ForEachUnordered(_ul.AdjustForRemovedSheets);
            }

            internal FormulaCore.ExternSheetEntry GetEntry(FormulaCore.AreaReferencePtg book, FormulaCore.AreaReferencePtg.AreaEndPtg firstSheet, FormulaCore.AreaReferencePtg.AreaEndPtg lastSheet, bool invalid)
            {
                FormulaCore.ExternSheetEntry 墴 = this.TakeSpare();
                墴.Initialize(book, firstSheet, lastSheet, invalid);
                return this.Intern(墴);
            }

            internal FormulaCore.ExternSheetEntry GetEntryForSheet(Worksheet sheet)
            {
                return this.GetEntryForSheets(sheet.ckd, sheet, sheet, false, false);
            }

            internal FormulaCore.ExternSheetEntry GetEntryForSheets(Workbook workbook, Worksheet firstSheet, Worksheet lastSheet, bool addIn, bool invalid)
            {
                FormulaCore.AreaReferencePtg a0 = this.GetWorkbook().GetExternalReferencesInternal().GetLink(workbook, workbook == this.GetWorkbook(), addIn, false, true);
                if (firstSheet == null)
                {
                    return this.GetEntry(a0, null, null, invalid);
                }
                return this.GetEntry(a0, a0.FindBoundSheet(firstSheet), a0.FindBoundSheet(lastSheet), invalid);
            }

            /// <summary>
            /// Returns the cached bare book reference, creating it the first time. Creating it
            /// attaches it, and attaching fills the cache.
            /// </summary>
            internal FormulaCore.ExternSheetEntry GetBookOnlyEntry(bool addIn)
            {
                FormulaCore.ExternSheetEntry 墴 = (addIn ? this.dit : this.diu);
                if (墴 == null)
                {
                    // V4 坪.욇(addIn): the workbook's add-in link (true) or own-book link (false), from the
                    // link pool as 쐲(坪, ..) above takes a book's link (guess).
                    return this.GetEntry(this.GetWorkbook().GetExternalReferencesInternal().GetLink(this.GetWorkbook(), true, addIn, false, !addIn), null, null, false);
                }
                return 墴;
            }

            internal override FormulaCore.ExternSheetEntry CreateItem()
            {
                return new FormulaCore.ExternSheetEntry(this);
            }

            /// <summary>
            /// Reads count, then per entry: book index, first sheet and last sheet. A -1 in either
            /// sheet field marks the entry invalid and leaves both sheets null. A book index past
            /// the list is passed to ꜷ before the lookup.
            /// </summary>
            internal void ReadExternSheet(BiffRecordStream reader, FormulaCore.AreaReferencePtg.xa A_1)
            {
                int num = reader.ReadUInt16();
                reader.Cache.QuoteList.Capacity = num;
                for (int i = 0; i < num; i++)
                {
                    int num1 = reader.ReadUInt16();
                    if (num1 >= reader.Cache.AreaReferenceList.Count)
                    {
                        reader.OnCorruptData();
                    }
                    FormulaCore.AreaReferencePtg a0 = reader.Cache.AreaReferenceList[num1];
                    FormulaCore.AreaReferencePtg.AreaEndPtg xq = null;
                    FormulaCore.AreaReferencePtg.AreaEndPtg xq1 = null;
                    int i1 = reader.ReadInt16();
                    int i2 = reader.ReadInt16();
                    bool flag = (i1 == -1 ? true : i2 == -1);
                    if (i1 >= 0 && i2 >= 0)
                    {
                        xq = a0.GetSheet(i1);
                        xq1 = a0.GetSheet(i2);
                    }
                    FormulaCore.ExternSheetEntry 墴 = this.GetEntry(a0, xq, xq1, flag);
                    reader.Cache.QuoteList.AddAndReference(墴);
                }
            }

            internal void InvalidateRemovedSheets()
            {
                this.ForEachUnordered(FormulaCore.ExternSheetEntry.QuoteEntry.um.diy ?? (FormulaCore.ExternSheetEntry.QuoteEntry.um.diy = new System.Action<FormulaCore.ExternSheetEntry>(FormulaCore.ExternSheetEntry.QuoteEntry.um.dix.InvalidateIfSheetGone)));
            }

            /// <summary>
            /// Writes record type 23 with the count, then each entry's book index and sheet pair.
            /// Each entry's position becomes its index in the same order, so formula records can
            /// refer to it by that index (the tokens write GetIndex()).
            /// </summary>
            internal void WriteExternSheet(BiffRecordStream writer)
            {
                FormulaCore.ExternSheetEntry.QuoteEntry.un _un = new FormulaCore.ExternSheetEntry.QuoteEntry.un();
                _un.Stream = writer;
                if (this.Count != 0)
                {
                    FormulaCore.ExternSheetEntry.QuoteEntry.uo _uo = new FormulaCore.ExternSheetEntry.QuoteEntry.uo();
                    _uo.Outer = _un;
                    _uo.Outer.Stream.BeginRecord((BiffRecordStream.RecordType)23);
                    _uo.Outer.Stream.WriteInt16(this.Count);
                    _uo.diz = 0;
                    this.ForEachOrdered(new System.Action<FormulaCore.ExternSheetEntry>(_uo.WriteEntry));
                    _uo.Outer.Stream.EndRecord();
                }
            }

            private sealed class uk
            {
                public Workbook div;

                public uk()
                {
                }

                internal void FixOrder(FormulaCore.ExternSheetEntry entry)
                {
                    FormulaCore.AreaReferencePtg.AreaEndPtg xq = entry.GetFirstSheetEntry();
                    if (xq != null && xq.GetOwner().GetOpenBook() == this.div)
                    {
                        FormulaCore.AreaReferencePtg.AreaEndPtg xq1 = entry.GetLastSheetEntry();
                        if (xq.GetIndex() > xq1.GetIndex())
                        {
                            entry.SetSheets(false, xq1, xq);
                        }
                    }
                }
            }

            private sealed class ul
            {
                public Workbook diw;

                public int FirstRemoved;

                public int LastRemoved;

                public ul()
                {
                }

                internal void AdjustForRemovedSheets(FormulaCore.ExternSheetEntry entry)
                {
                    FormulaCore.AreaReferencePtg.AreaEndPtg xq = entry.GetFirstSheetEntry();
                    if (xq != null && xq.GetOwner().GetOpenBook() == this.diw)
                    {
                        FormulaCore.AreaReferencePtg.AreaEndPtg xq1 = entry.GetLastSheetEntry();
                        int i = xq.GetIndex();
                        if (i >= this.FirstRemoved && i <= this.LastRemoved)
                        {
                            i = this.LastRemoved + 1;
                        }
                        int i1 = xq1.GetIndex();
                        if (i1 >= this.FirstRemoved && i1 <= this.LastRemoved)
                        {
                            i1 = this.FirstRemoved - 1;
                        }
                        if (i >= 0 && i <= i1 && i1 < entry.diq.GetSheetCount())
                        {
                            FormulaCore.AreaReferencePtg.AreaEndPtg xq2 = entry.diq.GetSheet(i);
                            FormulaCore.AreaReferencePtg.AreaEndPtg xq3 = entry.diq.GetSheet(i1);
                            if (xq != xq2 || xq1 != xq3)
                            {
                                entry.SetSheets(false, xq2, xq3);
                                return;
                            }
                        }
                        else
                        {
                            entry.SetSheets(true, null, null);
                        }
                    }
                }
            }

            [System.Serializable]
            internal sealed class um
            {
                public static readonly FormulaCore.ExternSheetEntry.QuoteEntry.um dix;

                public static System.Action<FormulaCore.ExternSheetEntry> diy;

                static um()
                {
                    FormulaCore.ExternSheetEntry.QuoteEntry.um.dix = new FormulaCore.ExternSheetEntry.QuoteEntry.um();
                }

                public um()
                {
                }

                /// <summary>
                /// A negative sheet index means the sheet is gone, so the reference becomes
                /// invalid.
                /// </summary>
                internal void InvalidateIfSheetGone(FormulaCore.ExternSheetEntry entry)
                {
                    if (entry.GetFirstSheet() != null && (entry.GetFirstSheet().GetIndex() < 0 || entry.GetLastSheet().GetIndex() < 0))
                    {
                        entry.SetSheets(true, null, null);
                    }
                }
            }

            private sealed class un
            {
                public BiffRecordStream Stream;

                public un()
                {
                }
            }

            private sealed class uo
            {
                public int diz;

                public FormulaCore.ExternSheetEntry.QuoteEntry.un Outer;

                public uo()
                {
                }

                internal void WriteEntry(FormulaCore.ExternSheetEntry entry)
                {
                    FormulaCore.ExternSheetEntry 墴 = entry;
                    int num = this.diz;
                    this.diz = num + 1;
                    ((IndexedItem<FormulaCore.ExternSheetEntry>)墴).SetSlotIndex(num);
                    this.Outer.Stream.WriteInt16(entry.GetBook().GetLinkIndex());
                    ushort num1 = 0;
                    ushort num2 = 0;
                    entry.GetRecordSheetIndexes(out num1, out num2);
                    this.Outer.Stream.WriteInt16((int)num1);
                    this.Outer.Stream.WriteInt16((int)num2);
                }
            }
        }
    }

    internal abstract class FormulaAdjuster
    {
        internal int dld;

        protected FormulaScope djb;

        protected bool djc;

        private readonly CalcEngine djd;

        private readonly Workbook dje;

        private readonly CalcEngine djf;

        private bool djg;

        protected byte djh;

        protected bool dji;

        protected bool djj;

        protected System.Collections.Generic.List<CellColumn.Navigator> djk;

        [System.Runtime.CompilerServices.SpecialName]
        internal CalcEngine GetTargetEngine()
        {
            return this.djd;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Workbook GetTargetWorkbook()
        {
            return this.dje;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsCrossWorkbook()
        {
            return this.djg;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal FormulaScope 정()
        {
            return this.djb;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal CalcEngine GetSourceEngine()
        {
            return this.djf;
        }

        // V4's abstract 涱(壔.漿) (the array-formula block node) is left out: 漿 is no V1 type and no
        // V1 node's Clone calls 涱 (V1 keeps array formulas in the cell store, CellColumn/ArrayGuard).

        /// <summary>
        /// djg is true when the target book differs from the source. It later forces array copies
        /// and rebuilt references even when nothing changed.
        /// </summary>
        internal FormulaAdjuster(CalcEngine sourceEngine, Workbook targetWorkbook)
        {
            this.djf = sourceEngine;
            this.dje = targetWorkbook;
            this.djd = targetWorkbook.ḥ();
            this.djg = !(sourceEngine == this.djd);
            // djh: V4's pass stamp (Host.fcp()) for array-formula blocks, read only by the V4 涱 kept under
            // #if V4_ARRAY_BLOCK; V1 has no such node, so it stays 0.
            this.dld = 1;
        }

        internal virtual void VisitCell(ref CellColumn.Navigator cursor)
        {
        }

        internal virtual FormulaCore.Formula2 AdjustFormulaAt(Worksheet target, int row, int column, int count, bool relative, FormulaScope scope, FormulaCore.Formula2 formula)
        {
            return null;
        }

        internal bool CloneBoth(ref FormulaCore.Formula2 first, ref FormulaCore.Formula2 second)
        {
            bool flag = false;
            FormulaCore.Formula2 ur = first.Clone(this);
            if (ur != first)
            {
                first = ur;
                flag = true;
            }
            ur = second.Clone(this);
            if (ur != second)
            {
                second = ur;
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Copy-on-write: the array is cloned only at the first changed element, so an unchanged
        /// array is returned as the same object. An empty input still gets a fresh array when the
        /// target book differs.
        /// </summary>
        internal FormulaCore.Formula2[] CloneArray(FormulaCore.Formula2[] formulas)
        {
            FormulaCore.Formula2[] array = formulas;
            if (formulas.Length != 0)
            {
                int num = 0;
                while (true)
                {
                    FormulaCore.Formula2 ur = formulas[num];
                    FormulaCore.Formula2 ur1 = ur.Clone(this);
                    if (ur1 != ur)
                    {
                        if (array == formulas)
                        {
                            int length = formulas.Length;
                            array = new FormulaCore.Formula2[length];
                            global::ArrayUtil.Copy(formulas, array, length);
                        }
                        array[num] = ur1;
                    }
                    num++;
                    if (num >= formulas.Length)
                    {
                        break;
                    }
                }
            }
            else if (this.IsCrossWorkbook())
            {
                array = new FormulaCore.Formula2[0];
            }
            return array;
        }

        internal virtual FormulaCore.Formula2 AdjustArea(FormulaCore.SheetAreaReference reference)
        {
            return reference;
        }

        internal virtual FormulaCore.Formula2 AdjustExternalArea(FormulaCore.ExternalAreaReferenceNode reference)
        {
            return reference;
        }

        internal virtual FormulaCore.Formula2 AdjustDefinedName(FormulaCore.DefinedNameNode node)
        {
            return node;
        }

        internal virtual FormulaCore.Formula2 AdjustExternalName(FormulaCore.ExternalNameNode node)
        {
            return node;
        }

#if V4_REFERENCE_NODES // V4 reference nodes 抗/杁/湀 have no V1 type; no V1 node Clone calls these
        internal virtual 壔.Formula2 瀆(壔.抗 A_0)
        {
            return A_0;
        }
#endif

#if V4_REFERENCE_NODES // V4 reference nodes 抗/杁/湀 have no V1 type; no V1 node Clone calls these
        internal virtual 壔.Formula2 烍(壔.杁 A_0)
        {
            return A_0;
        }
#endif

#if V4_REFERENCE_NODES // V4 reference nodes 抗/杁/湀 have no V1 type; no V1 node Clone calls these
        internal virtual 壔.Formula2 熔(壔.湀 A_0)
        {
            return A_0;
        }
#endif

        internal virtual FormulaCore.ExternSheetEntry AdjustSheetEntry(FormulaCore.ExternSheetEntry entry)
        {
            return entry;
        }

        internal FormulaCore.Formula2 Intern(FormulaCore.Formula2 formula)
        {
            return this.djd.Intern(formula);
        }

        internal void 즣()
        {
            this.dji = true;
        }

        internal void 쩪()
        {
            this.dji = false;
        }

        internal void 쬱()
        {
            this.djj = true;
        }

        internal void 쯸()
        {
            this.djj = false;
        }

        /// <summary>
        /// Runs the queued 䧻 callbacks once, then drops the list. Queuing again later starts a new
        /// list.
        /// </summary>
        internal void RunQueuedCells()
        {
            if (this.djk != null)
            {
                int count = this.djk.Count;
                for (int i = 0; i < count; i++)
                {
                    CellColumn.Navigator item = this.djk[i];
                    this.VisitCell(ref item);
                }
                this.djk = null;
            }
        }

        protected void QueueCell(CellColumn.Navigator cursor)
        {
            if (this.djk == null)
            {
                this.djk = new System.Collections.Generic.List<CellColumn.Navigator>();
            }
            this.djk.Add(cursor);
        }
    }

    internal partial class CopyContext : FormulaCore.FormulaAdjuster
    {
        private int djl;

        private int targetColumn;

        private bool firstOption;

        private Worksheet sourceSheet;

        private Worksheet targetSheet;

        private bool extraOption;

        private bool secondOption;

        private int sourceRow;

        private int sourceColumn;

        private bool thirdOption;

        private GridRect secondRange;

        private GridRect firstRange;

        private Worksheet 춆;

        internal int RowLimit;

        internal CopyContext(Worksheet sourceSheet, Worksheet targetSheet, bool thirdOption, GridRect firstRange, GridRect secondRange, bool firstOption, bool secondOption) : base(sourceSheet.ckd.ḥ(), targetSheet.ckd)
        {
            this.sourceSheet = sourceSheet;
            this.targetSheet = targetSheet;
            this.thirdOption = thirdOption;
            this.firstRange = firstRange;
            this.secondRange = secondRange;
            this.firstOption = firstOption;
            this.secondOption = secondOption;
            this.RowLimit = 1048576;
        }

        /// <summary>
        /// Resets 종 to 1048576 before the walk, so 涱 can lower it. It is clamped to at least 1
        /// afterwards.
        /// </summary>
        internal FormulaCore.Formula2 CopyFormula(FormulaCore.Formula2 formula, int sourceRow, int sourceColumn, int targetRow, int targetColumn, FormulaScope scope, Worksheet sheet, bool A_7)
        {
            this.sourceRow = sourceRow;
            this.sourceColumn = sourceColumn;
            this.djl = targetRow;
            this.targetColumn = targetColumn;
            this.djb = scope;
            this.djc = A_7;
            this.춆 = sheet;
            this.RowLimit = 1048576;
            formula = formula.Clone(this);
            if (this.RowLimit < 1)
            {
                this.RowLimit = 1;
            }
            return formula;
        }

        internal override FormulaCore.Formula2 AdjustArea(FormulaCore.SheetAreaReference reference)
        {
            int num = reference.GetFirstRow();
            int num1 = reference.GetFirstColumn();
            int num2 = reference.GetLastRow();
            int num3 = reference.GetLastColumn();
            bool flag = reference.IsFirstRowRelative();
            bool flag1 = reference.IsFirstColumnRelative();
            bool flag2 = reference.IsLastRowRelative();
            bool flag3 = reference.IsLastColumnRelative();
            // A reference that cannot be shifted becomes a #REF!-style token with the same token
            // class (GetCategory), not a failure.
            if (!this.MoveArea(ref num, ref num1, ref num2, ref num3, ref flag, ref flag1, ref flag2, ref flag3))
            {
                return this.Intern(new FormulaCore.DeletedAreaReferenceNode(FormulaCore.Formula2.GetBaseHashCode((FormulaCore.FormulaTokens.FormulaTokenCode)43, reference.GetCategory())));
            }
            // A new reference is built whenever anything changed, including a book or sheet
            // change. Otherwise the original is reused.
            if (this.IsCrossWorkbook() || this.targetSheet != this.sourceSheet || num != reference.GetFirstRow() || num2 != reference.GetLastRow() || num1 != reference.GetFirstColumn() || num3 != reference.GetLastColumn() || flag != reference.IsFirstRowRelative() || flag2 != reference.IsLastRowRelative() || flag1 != reference.IsFirstColumnRelative() || flag3 != reference.IsLastColumnRelative())
            {
                return this.Intern(this.GetTargetEngine().CreateAreaReference(reference.GetCode(), this.targetSheet, num, flag, num1, flag1, num2, flag2, num3, flag3, this.djb));
            }
            return reference;
        }

        internal override FormulaCore.Formula2 AdjustExternalArea(FormulaCore.ExternalAreaReferenceNode reference)
        {
            FormulaCore.ExternSheetEntry nullable = this.AdjustSheetEntry(reference.GetExternalSheet());
            int num = reference.GetFirstRow();
            int num1 = reference.GetFirstColumn();
            int num2 = reference.GetLastRow();
            int num3 = reference.GetLastColumn();
            bool flag = reference.IsFirstRowRelative();
            bool flag1 = reference.IsFirstColumnRelative();
            bool flag2 = reference.IsLastRowRelative();
            bool flag3 = reference.IsLastColumnRelative();
            if (!this.MoveArea(ref num, ref num1, ref num2, ref num3, ref flag, ref flag1, ref flag2, ref flag3))
            {
                return this.Intern(new FormulaCore.NumericLiteralNode(FormulaCore.Formula2.GetBaseHashCode((FormulaCore.FormulaTokens.FormulaTokenCode)61, reference.GetCategory()), nullable));
            }
            if (this.IsCrossWorkbook() || nullable != reference.GetExternalSheet() || num != reference.GetFirstRow() || num2 != reference.GetLastRow() || num1 != reference.GetFirstColumn() || num3 != reference.GetLastColumn() || flag != reference.IsFirstRowRelative() || flag2 != reference.IsLastRowRelative() || flag1 != reference.IsFirstColumnRelative() || flag3 != reference.IsLastColumnRelative())
            {
                return this.Intern(this.GetTargetEngine().CreateExternalAreaReference(reference.GetCode(), nullable, num, flag, num1, flag1, num2, flag2, num3, flag3, this.djb));
            }
            return reference;
        }

#if V4_ARRAY_BLOCK // V4 only: 壔.漿 (array-formula block node) has no V1 type; kept for reference
        /// <summary>
        /// Shifts the block by the move offset, clipped to firstRange before and secondRange after.
        /// 종 takes the rows left below the target row, for example 1 when the end row equals djl.
        /// If the source cell was not the block's anchor, the block is looked up at its new place
        /// on the target sheet and not rebuilt.
        /// </summary>
        internal override 壔.Formula2 涱(壔.漿 A_0)
        {
            A_0.dof = this.djh;
            GridRect sgꣅ = A_0.蔃();
            sgꣅ.Intersect(this.firstRange);
            bool flag = sgꣅ.Min.삾(this.sourceRow, this.sourceColumn);
            sgꣅ.Offset(this.djl - this.sourceRow, this.targetColumn - this.sourceColumn);
            sgꣅ.Intersect(this.secondRange);
            this.종 = sgꣅ.MaxRow - this.djl + 1;
            if (flag)
            {
                壔.Formula2 ur = A_0.荵(0).Clone(this);
                return new 壔.漿(this.targetSheet, sgꣅ, ur);
            }
            return this.targetSheet.쎒(sgꣅ.MinRow, sgꣅ.MinColumn) as 壔.漿;
        }
#endif

        internal override FormulaCore.Formula2 AdjustDefinedName(FormulaCore.DefinedNameNode node)
        {
            FormulaCore.DefinedName nullable = this.MapName(node.GetDefinedName(), false);
            // An unchanged name on the same sheet is reused. A name that cannot be mapped becomes
            // #N/A.
            if ((object)nullable == (object)node.GetDefinedName() && this.targetSheet == node.GetSheet())
            {
                return node;
            }
            if (nullable != null)
            {
                return this.Intern(new FormulaCore.DefinedNameNode(node.GetCode(), nullable, this.춆));
            }
            return this.GetTargetEngine().GetErrorValue(SpreadsheetGear.ValueError.NA);
        }
    }
}
