/*
 * Holds two nested parts of the worksheet's conditional-formatting model: per-rule formatting
 * accessors on ConditionalFormat, and FormatEntry, which groups an ordered array of rules with the
 * set of cell areas they cover. Rule getters read the rule's Format object and return null, false
 * or a default colour when nothing is set, while setters first create the Format through
 * EnsureFormat. FormatEntry keeps a lazily built region cache that every area change clears, and a
 * cached "has enabled rule" flag that is recomputed only after the entry is marked dirty. It also
 * splits itself per cell when formulas are adjusted, and reads and writes its areas and rules in
 * binary and XML form, with each rule serialising itself.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class sg_呝 : sg_悀, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, sg_誃, ITab, sg_粂<sg_呝> {
    internal partial class CellFlags : IComparer<CellFlags.ConditionalFormat> {
        internal partial class ConditionalFormat {
            [System.Runtime.CompilerServices.SpecialName]
            internal sg_峄 GetPrimaryBorderStyle() {
                // Primary border access uses mask 16 with slot 2 and secondary border access uses
                // mask 64 with slot 3; style and colour for one border must use the same pair.
                return this.鳮((sg_庢.yq)(ushort)16, 2);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetPrimaryBorderStyle(sg_峄 A_0) {
                this.鳮((sg_庢.yq)(ushort)16, 2, A_0);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasBorder() {
                // GetBorders returns null when the rule has no Format, so a rule without
                // formatting reports no border without creating anything.
                sg_庢 a = this.GetBorders();
                return a != null && a.dsu();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_涒 GetSecondaryBorderColor() {
                return this.鷝((sg_庢.yq)(ushort)64, 3);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetSecondaryBorderColor(sg_涒 A_0) {
                this.鳮((sg_庢.yq)(ushort)64, 3, A_0);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_峄 GetSecondaryBorderStyle() {
                return this.鳮((sg_庢.yq)(ushort)64, 3);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetSecondaryBorderStyle(sg_峄 A_0) {
                this.鳮((sg_庢.yq)(ushort)64, 3, A_0);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_涒 GetFontColor() {
                sg_琛 a = this.GetFont();
                // Returns sg_涒.dwh as the "no colour" value both when there is no font and when
                // the font's 뺊 test fails, the same test HasFontColor uses.
                if (a == null || !a.뺊()) {
                    return sg_涒.dwh;
                }
                return a.덖();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void FontColor(sg_涒 A_0) {
                // Goes through EnsureFont, so setting a colour on a rule without a Format first
                // creates the Format and its font.
                sg_琛 a = this.EnsureFont();
                // After storing the colour, 궼(true) is also called on the font; a setter that
                // skips that second call leaves the font in a different state from this one.
                a.鳮(A_0);
                a.궼(true);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasFontColor() {
                sg_琛 a = this.GetFont();
                return a != null && a.뺊();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_猬 GetFill() {
                // Like the other Get accessors here, this never allocates: a rule without a Format
                // yields null, and callers must handle it.
                if (this.Format == null) {
                    return null;
                }
                return this.Format.ꍷ();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_琛 GetFont() {
                if (this.Format == null) {
                    return null;
                }
                return this.Format.ꑦ();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_甊 GetNumberFormat() {
                if (this.Format == null) {
                    return null;
                }
                return this.Format.ꕕ();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetNumberFormat(sg_甊 A_0) {
                // Creates the Format on demand, unlike GetNumberFormat, which returns null when
                // none exists.
                this.EnsureFormat().鳮(A_0);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_猬.GradientData GetGradient() {
                sg_猬 a = this.GetFill();
                // A gradient is returned only when the fill passes ꤑ, the same test PatternType
                // and HasPattern use; otherwise null.
                if (a == null || !a.ꤑ()) {
                    return null;
                }
                return a.ꂪ();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_庢 GetBorders() {
                if (this.Format == null) {
                    return null;
                }
                return this.Format.ꊈ();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool SupportsFormat() {
                // Colour scales, data bars and icon sets carry no cell format; RefreshFormat
                // relies on this to drop their Format.
                FormatConditionType a = this.conditionType;
                if (a == FormatConditionType.ColorScale || a == FormatConditionType.DataBar || a == FormatConditionType.IconSets) {
                    return false;
                }
                return true;
            }

            internal void MakeFormatUnique() {
                if (this.Format != null) {
                    // The copy is built from the current Format before 䃂 is called on that Format,
                    // so the copy never reads a Format that has already been through 䃂.
                    sg_灟 copy = this.Owner.GetWorksheet().Owner.쌵().黌(this.Format);
                    this.Format.䃂();
                    this.Format = copy;
                }
            }

            private void UpdateFlags() {
                // Starts from CellFlag.鳮 and adds one bit per kind of formatting present: Bit4
                // number format, Bit5 and Bit6 from font flag bits, Bit7 a non-zero fill value,
                // Bit8 a non-zero border value.
                CellFlag ov = CellFlag.鳮;
                if (this.Format != null) {
                    if (this.Format.ꕕ() != null) {
                        ov |= CellFlag.Bit4;
                    }
                    if (this.Format.ꑦ() != null) {
                        sg_琛.FontFlags b = this.Format.ꑦ().뫎();
                        // A font whose flag word is zero contributes neither Bit5 nor Bit6, so the
                        // two mask tests below are skipped.
                        if ((uint)b != 0u) {
                            if ((b & sg_琛.FontFlags.뉧) != 0) {
                                ov |= CellFlag.Bit5;
                            }
                            if ((b & sg_琛.FontFlags.렁) != 0) {
                                ov |= CellFlag.Bit6;
                            }
                        }
                    }
                    if (this.Format.ꍷ() != null && (byte)this.Format.ꍷ().ꑦ() != 0) {
                        ov |= CellFlag.Bit7;
                    }
                    if (this.Format.ꊈ() != null && (ushort)this.Format.ꊈ().ꠢ() != 0) {
                        ov |= CellFlag.Bit8;
                    }
                }
                // Only the Bits4To8 range is replaced, so flag bits outside it are kept across a
                // refresh.
                this.SetFlags(ov, CellFlag.Bits4To8);
            }

            private void SetFlags(CellFlag A_0, CellFlag A_1) {
                // Clears the masked bits and then ORs in the new ones; for example, flags 0b1010
                // with mask 0b0110 and value 0b0100 gives 0b1000 | 0b0100 = 0b1100.
                this.flags = (this.flags & ~A_1) | A_0;
                // Only the new bits, not the mask, are passed on to the worksheet-level CellFlags
                // object that 뜒 leads to.
                this.뜒().mergeCells.鳮(A_0);
            }

            internal bool HasFlag(CellFlag A_0) {
                // True when any bit of the argument is set, not only when all are.
                return (this.flags & A_0) != 0;
            }

            internal void RefreshFormat() {
                if (this.Format != null) {
                    // A rule type that supports formatting gets its Format replaced by the result
                    // of 㬨().ꂪ and then 㷵 is called; other types lose their Format entirely.
                    if (this.SupportsFormat()) {
                        this.Format = this.Format.㬨().ꂪ(this.Format);
                        this.Format.㷵();
                    } else {
                        this.Format = null;
                    }
                }
                // Runs whether or not a Format exists, so a rule whose Format was just dropped has
                // its Bits4To8 flags cleared.
                this.UpdateFlags();
            }

            internal sg_灟 EnsureFormat() {
                if (this.Format == null) {
                    // The new Format comes from the workbook object reached through the owner's
                    // worksheet and has 黌 called once; later calls return the same instance.
                    this.Format = this.Owner.GetWorksheet().Owner.쌵().bob();
                    this.Format.黌();
                }
                return this.Format;
            }

            internal sg_庢 EnsureBorders() {
                // The three Ensure helpers all go through EnsureFormat, so any of them may create
                // the rule's Format as a side effect.
                return this.EnsureFormat().ꆙ();
            }

            internal sg_猬 EnsureFill() {
                return this.EnsureFormat().ꂪ();
            }

            internal sg_琛 EnsureFont() {
                return this.EnsureFormat().龻();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool GetBold() {
                sg_琛 a = this.GetFont();
                // A rule with no font reads as not bold; HasBold tells that apart from an explicit
                // false.
                if (a == null) {
                    return false;
                }
                return a.ega();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetBold(bool A_0) {
                sg_琛 a = this.EnsureFont();
                // Stores the value and then sets two further font markers with ꯞ and 곍; SetItalic
                // follows the same three-step pattern.
                a.ꕕ(A_0);
                a.ꯞ(true);
                a.곍(true);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasBold() {
                sg_琛 a = this.GetFont();
                return a != null && a.뮽();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool GetItalic() {
                sg_琛 a = this.GetFont();
                if (a == null) {
                    return false;
                }
                return a.낉();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetItalic(bool A_0) {
                sg_琛 a = this.EnsureFont();
                a.Ꙅ(A_0);
                a.ꯞ(true);
                a.곍(true);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasItalic() {
                sg_琛 a = this.GetFont();
                return a != null && a.붛();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool GetStrikethrough() {
                sg_琛 a = this.GetFont();
                // Unlike GetBold and GetItalic, this folds the null check into a single
                // expression, with the same result of false when there is no font.
                return a != null && a.딴();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetStrikethrough(bool A_0) {
                sg_琛 a = this.EnsureFont();
                // Strikethrough uses only one extra marker call (낉) after storing the value, not
                // the two used for bold and italic.
                a.ꤑ(A_0);
                a.낉(true);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasStrikethrough() {
                sg_琛 a = this.GetFont();
                return a != null && a.셗();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal UnderlineStyle GetUnderline() {
                sg_琛 a = this.GetFont();
                // No font means UnderlineStyle.None, which is also what an explicit "no underline"
                // would read as; HasUnderline distinguishes the two.
                if (a == null) {
                    return UnderlineStyle.None;
                }
                return a.렁();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetUnderline(UnderlineStyle A_0) {
                sg_琛 a = this.EnsureFont();
                a.鷝(A_0);
                a.노(true);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasUnderline() {
                sg_琛 a = this.GetFont();
                return a != null && a.쉆();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal Pattern PatternType() {
                sg_猬 a = this.GetFill();
                // A fill that fails ꤑ reads as Pattern.None even if it exists.
                if (a == null || !a.ꤑ()) {
                    return Pattern.None;
                }
                return a.ꆙ();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetPattern(Pattern A_0) {
                sg_猬 a = this.EnsureFill();
                // The pattern is stored with a true flag and then 鳮(true) is called on the fill;
                // colour setters follow the same store-then-mark shape.
                a.鷝(A_0, true);
                a.鳮(true);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasPattern() {
                sg_猬 a = this.GetFill();
                return a != null && a.ꤑ();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_涒 PatternColor2() {
                sg_猬 a = this.GetFill();
                // Each colour getter gates on the same fill test as its Has counterpart: eey for
                // the pattern colour and ꨀ for the background.
                if (a == null || !a.eey()) {
                    return sg_涒.dwh;
                }
                return a.ꍷ();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetPatternColor(sg_涒 A_0) {
                sg_猬 a = this.EnsureFill();
                a.鷝(A_0, true);
                a.黌(true);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasPatternColor() {
                sg_猬 a = this.GetFill();
                return a != null && a.eey();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_涒 BackgroundColor() {
                sg_猬 a = this.GetFill();
                if (a == null || !a.ꨀ()) {
                    return sg_涒.dwh;
                }
                return a.ꊈ();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void SetBackgroundColor(sg_涒 A_0) {
                sg_猬 a = this.EnsureFill();
                a.鳮(A_0, true);
                a.鷝(true);
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasBackgroundColor() {
                sg_猬 a = this.GetFill();
                return a != null && a.ꨀ();
            }
            [System.Reflection.DefaultMember("Item")]
            internal partial class FormatEntry : sg_統<FormatEntry>, sg_粂<FormatEntry> {
                /// <summary>
                /// One shared zero-length array serves every new entry, so a fresh entry has Count
                /// zero without allocating.
                /// </summary>
                private static ConditionalFormat[] emptyRules = new ConditionalFormat[0];

                /// <summary>
                /// Cached region built on demand by EnsureRegion; null means it must be rebuilt
                /// from areas.
                /// </summary>
                private CellRange region;

                /// <summary>
                /// Value-type companion to region, filled from the area set alongside it and reset
                /// to default by ResetRegion.
                /// </summary>
                private global::CellRange regionValue;

                /// <summary>
                /// Cached result of ComputeHasEnabledRule, valid only while isDirty is false.
                /// </summary>
                private bool hasEnabledRule;

                private bool isDirty;

                private ConditionalFormat[] rules;

                /// <summary>
                /// Refreshed from the worksheet and the current areas only when UpdateCellSet is
                /// called, not on each area change.
                /// </summary>
                internal readonly sg_槖 cellSet = new sg_槖();

                private sg_쟠 areas;

                private sg_呝 worksheet;

                internal FormatEntry(sg_呝 A_0) {
                    this.worksheet = A_0;
                    // The area set is created with the same two limits that UpdateFormulas and
                    // CopyAreasFrom pass.
                    this.areas = new sg_쟠(16383, 1048575);
                    this.rules = FormatEntry.emptyRules;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal ConditionalFormat GetRule(int A_0) {
                    // No bounds check here; ValidateIndex is the method that throws for a bad
                    // index.
                    return this.rules[A_0];
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal CellRange Region() {
                    // Both region accessors call EnsureRegion first, so the first read after an
                    // area change rebuilds the cache.
                    this.EnsureRegion();
                    return this.region;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal global::CellRange RangeValue() {
                    this.EnsureRegion();
                    return this.regionValue;
                }

                internal void UpdateCellSet() {
                    this.cellSet.鳮(this.GetWorksheet(), this.Areas());
                }

                private void EnsureRegion() {
                    // region doubles as the cache marker: once it is set, regionValue is assumed
                    // to match the current areas.
                    if (this.region == null) {
                        this.region = CellRange.鳮(this.GetWorksheet(), this.areas);
                        this.areas.鳮(ref this.regionValue);
                    }
                }

                private void ResetRegion() {
                    this.region = null;
                    this.regionValue = default(global::CellRange);
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal int Count() {
                    // Callers must not cache this across AppendRule or RemoveRuleAt, because both
                    // replace the array.
                    return this.rules.Length;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal sg_쟠 Areas() {
                    return this.areas;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal bool HasRuleWithStyle() {
                    int i = 0;
                    int num = this.Count();
                    while (i < num) {
                        if (this.rules[i].HasMissingFormula()) {
                            return true;
                        }
                        i++;
                    }
                    return false;
                }

                internal void ApplyRules() {
                    int i = 0;
                    int num = this.Count();
                    while (i < num) {
                        this.rules[i].ClearFormulas();
                        i++;
                    }
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal bool IsEmpty() {
                    // An entry counts as empty when its area set fails 鳮, whatever its rule count.
                    return !this.areas.鳮();
                }

                internal ConditionalFormat AddRule(FormatConditionType A_0, FormatConditionOperator A_1, ContainsOperator A_2, TimePeriods A_3, string A_4, string A_5, string A_6, CellRange A_7) {
                    sg_呝 a = this.GetWorksheet();
                    sg_啌.ArgumentInfo ur = null;
                    sg_啌.ArgumentInfo ur2 = null;
                    ConditionalFormat result;
                    try {
                        // The worksheet's CellFlags turns the rule arguments into up to two
                        // argument objects, which the new rule is built from.
                        a.mergeCells.鳮(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, out ur, out ur2);
                        ConditionalFormat rule = new ConditionalFormat(this, A_0, A_1, A_2, A_3, ur, ur2);
                        // Marks the enabled-state cache stale so HasEnabledRule recomputes it with
                        // the new rule included.
                        this.MarkDirty();
                        this.AppendRule(rule);
                        result = rule;
                    } finally {
                        if (ur != null) {
                            ur.琛(a.GetCalcEngine());
                        }
                        if (ur2 != null) {
                            ur2.琛(a.GetCalcEngine());
                        }
                    }
                    return result;
                }

                internal void AddArea(int A_0, int A_1, int A_2, int A_3) {
                    // Pairs are swapped before reaching the area set (A_1,A_0 then A_3,A_2);
                    // RemoveArea, ContainsCell, Intersects and CopyAreasFrom apply the same swap.
                    this.areas.鳮(A_1, A_0, A_3, A_2);
                    this.OnAreasChanged();
                    // Each area mutation must be followed by ResetRegion, or Region and RangeValue
                    // would keep returning the old shape.
                    this.ResetRegion();
                }

                internal void AddArea(CellRange A_0) {
                    this.areas.鳮(A_0);
                    this.OnAreasChanged();
                    this.ResetRegion();
                }

                internal void AddAreas(FormatEntry A_0) {
                    this.areas.鳮(A_0.areas);
                    this.OnAreasChanged();
                    this.ResetRegion();
                }

                internal void AppendRule(ConditionalFormat A_0) {
                    int num = this.rules.Length;
                    // Grows by exactly one slot per call, copying all existing rules, so adding n
                    // rules one by one copies O(n²) elements.
                    ConditionalFormat[] array = new ConditionalFormat[num + 1];
                    ArrayUtil.鳮(this.rules, array, num);
                    array[num] = A_0;
                    this.rules = array;
                }

                internal void ThrowIfEmpty() {
                    if (!this.IsEmpty()) {
                        throw new InvalidOperationException("Invalid conditional format.");
                    }
                }

                internal void ValidateIndex(int A_0) {
                    // Accepts 0 to Count-1; for an entry with three rules, index 3 or -1 throws.
                    if (A_0 < 0 || A_0 >= this.rules.Length) {
                        throw new IndexOutOfRangeException("Invalid conditional format index.");
                    }
                }

                /// <summary>
                /// Has an empty body; the area-changing methods call it after mutating, except
                /// RemoveArea and RemoveAreas.
                /// </summary>
                internal void OnAreasChanged() {
                }

                internal void RemoveArea(int A_0, int A_1, int A_2, int A_3) {
                    // Removal swaps coordinate pairs the same way AddArea does, then clears the
                    // region cache.
                    this.areas.龻(A_1, A_0, A_3, A_2);
                    this.ResetRegion();
                }

                internal void RemoveAreas(sg_쟠 A_0) {
                    this.areas.ꊈ(A_0);
                    this.ResetRegion();
                }

                internal bool ContainsRange(CellRange A_0) {
                    return this.areas.黌(A_0);
                }

                internal bool ContainsCell(int A_0, int A_1) {
                    return this.areas.鳮(A_1, A_0);
                }

                internal void CopyFrom(sg_啌.䕭 A_0, FormatEntry A_1, bool A_2) {
                    // Copies the cached enabled state and dirty flag as they are, so a copy made
                    // while dirty recomputes later just as the source would.
                    this.hasEnabledRule = A_1.hasEnabledRule;
                    this.isDirty = A_1.isDirty;
                    int num = A_1.rules.Length;
                    this.rules = new ConditionalFormat[num];
                    for (int i = 0; i < num; i++) {
                        // Each rule is copied with this entry as its new owner and the supplied 䕭
                        // passed through.
                        this.rules[i] = A_1.rules[i].鳮(this, A_0, true);
                    }
                    // Areas are copied only when A_2 is true; otherwise this entry keeps its own
                    // areas but takes the source's rules.
                    if (A_2) {
                        this.areas.鷝(A_1.areas);
                    }
                    this.ResetRegion();
                }

                internal FormatEntry Clone(bool A_0) {
                    // The clone starts with an empty area set; callers such as RecordUndo and
                    // CollectIntersection add areas themselves.
                    FormatEntry entry = new FormatEntry(this.worksheet);
                    int num = this.Count();
                    entry.rules = new ConditionalFormat[num];
                    for (int i = 0; i < num; i++) {
                        entry.rules[i] = this.rules[i].鳮(entry, (sg_啌.䕭)null, A_0);
                    }
                    entry.hasEnabledRule = this.hasEnabledRule;
                    entry.isDirty = this.isDirty;
                    return entry;
                }

                internal void CopyAreasFrom(FormatEntry A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6, int A_7, int A_8) {
                    // Coordinates go in swapped pairs, followed by the same two limits the
                    // constructor uses.
                    this.areas.鳮(A_0.areas, A_2, A_1, A_4, A_3, A_6, A_5, A_8, A_7, 16383, 1048575);
                    this.OnAreasChanged();
                    this.ResetRegion();
                }

                internal void RefreshRules() {
                    int i = 0;
                    int num = this.Count();
                    while (i < num) {
                        this.rules[i].RefreshFormat();
                        i++;
                    }
                }

                internal void RemoveRuleAt(int A_0) {
                    int num = this.Count();
                    // Removing the last remaining rule hands the whole entry to the worksheet's
                    // CellFlags through 鷝 instead of leaving an entry with no rules.
                    if (num == 1) {
                        this.worksheet.mergeCells.鷝(this);
                        return;
                    }
                    this.rules[A_0].똣();
                    // For example, removing index 1 of 4 copies rule 0, then copies rules 2 and 3
                    // into slots 1 and 2; removing index 3 skips the second copy.
                    ConditionalFormat[] destinationArray = new ConditionalFormat[num - 1];
                    ArrayUtil.鳮(this.rules, destinationArray, A_0);
                    if (A_0 + 1 < num) {
                        ArrayUtil.鳮(this.rules, A_0 + 1, destinationArray, A_0, num - (A_0 + 1));
                    }
                    this.rules = destinationArray;
                }

                internal void MoveAreas(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5) {
                    // The field is replaced by the returned set, so a set obtained earlier through
                    // Areas() may no longer be the one this entry uses.
                    this.areas = this.areas.鳮(A_0, A_1, A_2, A_3, A_4, A_5);
                    this.OnAreasChanged();
                    this.ResetRegion();
                }

                internal bool IsSameAs(FormatEntry A_0, bool A_1) {
                    int num = this.Count();
                    // Comparison is by position, so entries holding the same rules in a different
                    // order are not the same.
                    if (num == A_0.Count()) {
                        int i = 0;
                        while (i < num) {
                            if (this.rules[i].鳮(A_0.rules[i], A_1)) {
                                i++;
                                continue;
                            }
                            return false;
                        }
                        return true;
                    }
                    return false;
                }

                public override int GetHashCode() {
                    // Seeds with the rule count and folds in each rule's hash in order, matching
                    // IsSameAs, which also compares count and then rules by position.
                    int num = sg_繠.鳮(this.Count());
                    for (int i = 0; i < this.Count(); i++) {
                        num = sg_繠.鳮(num, this.rules[i].GetHashCode());
                    }
                    return num;
                }

                internal bool HasNoDataBarExtensions() {
                    for (int i = 0; i < this.Count(); i++) {
                        // Returns false as soon as any rule carries a data bar extension; an entry
                        // with no rules returns true.
                        if (this.rules[i].DataBarExtension != null) {
                            return false;
                        }
                    }
                    return true;
                }

                internal void UpdateFormulas(sg_啌.䑾 A_0, ref sg_쟠 A_1) {
                    int num = this.Count();
                    bool flag = false;
                    sg_煎 u = this.worksheet.GetCalcEngine();
                    for (int i = 0; i < num; i++) {
                        // If any rule has a volatile formula, every cell has to be adjusted
                        // separately below; otherwise one adjustment per rule serves the whole
                        // entry.
                        if (this.rules[i].HasVolatileFormula()) {
                            flag = true;
                            break;
                        }
                    }
                    if (!flag) {
                        for (int i = 0; i < num; i++) {
                            ConditionalFormat rule = this.rules[i];
                            sg_啌.ArgumentInfo ur = rule.Formula12.鳮();
                            sg_啌.ArgumentInfo ur1 = rule.Formula22.鳮();
                            sg_啌.ArgumentInfo ur2 = this.AdjustFormula(ur, A_0);
                            sg_啌.ArgumentInfo ur3 = this.AdjustFormula(ur1, A_0);
                            // Reference comparison: the adjuster returning the same object means
                            // nothing changed, so undo is recorded and formulas replaced only for
                            // rules that did change.
                            if (ur2 != ur || ur3 != ur1) {
                                this.RecordUndo();
                                rule.Formula12.鳮(u, ur2);
                                rule.Formula22.鳮(u, ur3);
                            }
                        }
                        return;
                    }
                    // Works on a copy of this entry's areas combined with A_1 through ꂪ; when A_1
                    // is null it is created with an area spanning 0,0 to the two limits.
                    sg_쟠 remaining = new sg_쟠(16383, 1048575);
                    remaining.鷝(this.areas);
                    bool flag2 = false;
                    if (A_1 == null) {
                        A_1 = new sg_쟠(16383, 1048575);
                        A_1.鳮(0, 0, 16383, 1048575);
                    } else {
                        remaining.ꂪ(A_1);
                    }
                    sg_쟠.RangeCursor cursor = new sg_쟠.RangeCursor(remaining);
                    CellFlags collection = this.worksheet.mergeCells;
                    while (cursor.鳮()) {
                        global::CellRange range;
                        cursor.鳮(out range);
                        // The outer loop walks one coordinate of the range and the inner loop
                        // walks runs along the other, stepping by dfd rather than by one.
                        for (int num2 = range.龻(); num2 <= range.ꂪ(); num2++) {
                            int num3 = range.ꜳ();
                            while (num3 <= range.ꠢ()) {
                                FormatEntry entry = null;
                                // dfd starts as the number of cells left in this run; with a run
                                // from 2 to 9 it is 8, and the loop advances by whatever dfd holds
                                // after adjustment.
                                A_0.dfd = range.ꠢ() - num3 + 1;
                                for (int j = 0; j < num; j++) {
                                    ConditionalFormat rule = this.rules[j];
                                    sg_啌.ArgumentInfo ur = rule.Formula12.鳮();
                                    sg_啌.ArgumentInfo ur1 = rule.Formula22.鳮();
                                    sg_啌.ArgumentInfo ur2 = this.AdjustFormula(ur, num3, num2, A_0);
                                    sg_啌.ArgumentInfo ur3 = this.AdjustFormula(ur1, num3, num2, A_0);
                                    if (ur2 != ur || ur3 != ur1) {
                                        // Undo is recorded at most once per call, before the first
                                        // change, so the snapshot shows the entry as it was before
                                        // any split.
                                        if (!flag2) {
                                            this.RecordUndo();
                                            flag2 = true;
                                        }
                                        if (entry == null) {
                                            // One clone per run collects every changed rule for
                                            // that run; rules that did not change keep their
                                            // copied formulas.
                                            entry = this.Clone(true);
                                        }
                                        ConditionalFormat rule2 = entry.GetRule(j);
                                        rule2.Formula12.鳮(u, ur2);
                                        rule2.Formula22.鳮(u, ur3);
                                    }
                                }
                                if (entry != null) {
                                    // The adjusted run is cut out of this entry and given to the
                                    // worksheet's CellFlags as a separate entry covering dfd cells
                                    // from num3.
                                    this.RemoveArea(num3, num2, num3 + A_0.dfd - 1, num2);
                                    collection.鳮(entry, num3, num2, A_0.dfd);
                                }
                                num3 += A_0.dfd;
                            }
                        }
                        A_1.ꊈ(remaining);
                    }
                }

                internal void CollectRules(int A_0, int A_1, int A_2, int A_3, ref List2<ConditionalFormat> A_4, CellFlag A_5, ref CellFlag A_6) {
                    // Nothing is collected unless this entry's areas intersect the given bounds.
                    if (this.Intersects(A_0, A_1, A_2, A_3)) {
                        int num = this.Count();
                        int num2 = int.MinValue;
                        int i = 0;
                        int num3 = num;
                        while (i < num3) {
                            ConditionalFormat rule = this.rules[i];
                            // Records which requested flag bits any rule has in A_6 and finds the
                            // highest priority among the rules that matched.
                            CellFlag matched = A_5 & rule.flags;
                            if (matched != 0) {
                                A_6 |= matched;
                                if (rule.Priority > num2) {
                                    num2 = rule.Priority;
                                }
                            }
                            i++;
                        }
                        if (num2 > int.MinValue) {
                            int j = 0;
                            int num4 = num;
                            while (j < num4) {
                                ConditionalFormat rule2 = this.rules[j];
                                // Takes rules that match the mask, plus rules passing ꜳ with a
                                // lower priority than the highest match; with matches at priority
                                // 3, a ꜳ rule at 1 is added but one at 5 is not.
                                if (rule2.HasFlag(A_5) || (rule2.ꜳ() && rule2.Priority < num2)) {
                                    // The output list is allocated only when there is something to
                                    // add, so callers must accept it staying null.
                                    if (A_4 == null) {
                                        A_4 = new List2<ConditionalFormat>();
                                    }
                                    A_4.鳮(rule2);
                                }
                                j++;
                            }
                        }
                    }
                }

                internal void CollectAll(CellRange A_0, List2<ConditionalFormat> A_1, bool A_2, ref int A_3) {
                    int num = this.Count();
                    int i = 0;
                    while (i < num) {
                        ConditionalFormat rule = this.rules[i];
                        // Rules are added to the list only when A_2 is true, but A_3 is raised to
                        // the largest 鳮 result across every rule either way.
                        if (A_2) {
                            A_1.鳮(rule);
                        }
                        int num2 = rule.Ꙅ();
                        if (num2 > A_3) {
                            A_3 = num2;
                        }
                        i++;
                    }
                }

                internal int IndexOf(ConditionalFormat A_0) {
                    int num = this.Count();
                    for (int i = 0; i < num; i++) {
                        // Matches by reference, not by IsSameAs, and returns -1 when the rule is
                        // not in this entry.
                        if (this.rules[i] == A_0) {
                            return i;
                        }
                    }
                    return -1;
                }

                internal void ReleasePriority(int A_0) {
                    this.worksheet.mergeCells.鷝(A_0);
                }

                internal int NextPriority() {
                    return this.worksheet.mergeCells.NextPriority();
                }

                internal void SortRules(bool A_0 = false) {
                    int num = this.Count();
                    // Sorting by the worksheet's CellFlags comparer happens only when asked; 둅 is
                    // called on every rule either way.
                    if (A_0) {
                        sg_ꚅ.鳮(this.rules, 0, num, (IComparer<ConditionalFormat>)this.worksheet.mergeCells, true);
                    }
                    for (int i = 0; i < num; i++) {
                        this.rules[i].둅();
                    }
                }

                private void RecordUndo() {
                    // Undo is recorded only when the book supplies a walker; the snapshot is a
                    // rule clone plus a copy of the current areas.
                    CellRange.CellRangeWalker walker = this.worksheet.Book.웱();
                    if (walker != null) {
                        FormatEntry entry = this.Clone(true);
                        entry.AddAreas(this);
                        walker.鳮(entry);
                    }
                }

                internal sg_啌.ArgumentInfo AdjustFormula(sg_啌.ArgumentInfo A_0, sg_啌.䑾 A_1) {
                    if (A_0 != null) {
                        // The whole-entry variant adjusts with zero offsets and a count of 1; the
                        // per-cell overload below passes the cell position and dfd.
                        A_0 = A_1.捍(this.worksheet, 0, 0, 1, false, sg_痹.鷝, A_0);
                    }
                    return A_0;
                }

                internal sg_啌.ArgumentInfo AdjustFormula(sg_啌.ArgumentInfo A_0, int A_1, int A_2, sg_啌.䑾 A_3) {
                    if (A_0 != null) {
                        A_0 = A_3.捍(this.worksheet, A_1, A_2, A_3.dfd, true, sg_痹.鷝, A_0);
                    }
                    return A_0;
                }

                internal void ShiftAreas(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5) {
                    // Like MoveAreas, this replaces the area set with the object returned by the
                    // call.
                    this.areas = this.areas.鷝(A_0, A_1, A_2, A_3, A_4, A_5);
                    this.OnAreasChanged();
                    this.ResetRegion();
                }

                internal bool Intersects(int A_0, int A_1, int A_2, int A_3) {
                    return this.areas.黌(A_1, A_0, A_3, A_2);
                }

                internal bool IntersectsRange(CellRange A_0) {
                    return this.areas.ꂪ(A_0);
                }

                internal void MarkDirty() {
                    // Forces the next HasEnabledRule call to recompute its cached value.
                    this.isDirty = true;
                }

                internal bool CoversRange(CellRange A_0) {
                    return this.areas.龻(A_0);
                }

                internal void SetAreas(CellRange A_0) {
                    this.areas.黌();
                    this.areas.鳮(A_0);
                    // Clears the region cache but, unlike AddArea, does not call OnAreasChanged.
                    this.ResetRegion();
                }

                internal void ReadBinary(sg_姷 A_0) {
                    // The layout matches WriteBinaryBlock: rule count, enabled flag, four bounding
                    // values, area count, then four values per area.
                    int num = A_0.맟();
                    // The stored enabled flag is discarded; setting isDirty makes HasEnabledRule
                    // recompute it from the rules that are read.
                    A_0.맟();
                    this.isDirty = true;
                    int left = A_0.맟();
                    int right = A_0.맟();
                    int top = A_0.맟();
                    int bottom = A_0.맟();
                    int num3 = A_0.맟();
                    // The bounding values read above are only consumed from the stream; each loop
                    // pass overwrites the variables with one area's values.
                    for (int i = 0; i < num3; i++) {
                        left = A_0.맟();
                        right = A_0.맟();
                        top = A_0.맟();
                        bottom = A_0.맟();
                        this.areas.鳮(top, left, bottom, right);
                        if (i == 0) {
                            ((sg_夈)A_0).鳮(left, top);
                        }
                    }
                    // Replaces any existing rules with a new array sized to the stored count, then
                    // fills it in order.
                    this.rules = new ConditionalFormat[num];
                    int num4 = 0;
                    while (num4 < num) {
                        A_0.ꊈ();
                        // Each rule begins with its own record; when that record's type is not 곍,
                        // ꃫ is called before the rule reads its fields.
                        if (A_0.鳮() != sg_姷.RecordType.곍) {
                            A_0.ꃫ();
                        }
                        (this.rules[num4] = new ConditionalFormat(this)).鷝(A_0);
                        num4++;
                    }
                    A_0.벬();
                }

                internal bool ReadXml(sg_턶 A_0, bool A_1) {
                    // Parsing state lives in a loader object so the callbacks passed to the reader
                    // can update it.
                    CfRuleLoader loader = new CfRuleLoader();
                    loader.Reader = A_0;
                    loader.Entry = this;
                    loader.Option = A_1;
                    this.isDirty = true;
                    loader.Success = true;
                    loader.Row2 = 0;
                    loader.Column2 = 0;
                    loader.Reader.鳮(new sg_ャ(loader.ReadAttribute));
                    loader.Reader.黌(new sg_ャ(loader.鷝));
                    // Fails when the loader met a pivot attribute or when no rule was read.
                    return loader.Success && this.Count() > 0;
                }

                internal bool ReadColorScaleXml(sg_턶 A_0) {
                    ColorScaleLoader loader = new ColorScaleLoader();
                    loader.Reader = A_0;
                    loader.黌 = this;
                    loader.Reader.龻();
                    this.isDirty = true;
                    loader.Changed = true;
                    loader.龻 = 0;
                    loader.Column3 = 0;
                    loader.Reader.鳮(new sg_ャ(loader.鳮));
                    loader.Reader.鳮(new string[2] { sg_콘.덖, sg_콘.둅 }, new sg_ャ(loader.鷝));
                    // The extra step using the loader's coordinate pair runs only if parsing still
                    // reports success.
                    if (loader.Changed) {
                        loader.Reader.ꆙ().鳮(loader.Reader, loader.龻, loader.Column3);
                    }
                    return loader.Changed && this.Count() > 0;
                }

                internal void WriteXml(sg_툥 A_0) {
                    if (this.Count() > 0) {
                        sg_쵺.FormatWriter writer = null;
                        // The conditionalFormatting element is opened lazily with its sqref
                        // attribute, only when some rule has the 鷝 bit in its state.
                        bool flag = true;
                        int num = 0;
                        int num2 = 0;
                        for (int i = 0; i < this.Count(); i++) {
                            ConditionalFormat rule = this.GetRule(i);
                            ElementState state = rule.GetTextStyle();
                            // Rules whose state has the 黌 bit go to a writer created on first
                            // need; a rule can also have the 鷝 bit and be written in both places.
                            if ((state & ElementState.黌) != 0) {
                                if (writer == null) {
                                    writer = A_0.黌().鳮(this);
                                }
                                writer.鳮(rule, state);
                            }
                            if ((state & ElementState.鷝) != 0) {
                                if (flag) {
                                    A_0.鷝("conditionalFormatting");
                                    A_0.ꆙ().WriteStartAttribute("sqref");
                                    // Writing sqref yields two numbers that are then passed to
                                    // every rule written inside this element.
                                    this.areas.鳮(A_0, out num, out num2);
                                    A_0.ꆙ().WriteEndAttribute();
                                    flag = false;
                                }
                                rule.鳮(A_0, state, num, num2);
                            }
                        }
                        // The element is closed only if it was opened, keeping the start and end
                        // calls paired.
                        if (!flag) {
                            A_0.ꍷ();
                        }
                    }
                }

                internal void CollectIntersection(CellRange A_0, ref List<FormatEntry> A_1) {
                    if (this.IntersectsRange(A_0)) {
                        FormatEntry entry = this.Clone(true);
                        // The result clones this entry's rules and gets the requested range
                        // combined with this entry's areas through ꂪ.
                        entry.areas.鳮(A_0);
                        entry.areas.ꂪ(this.areas);
                        // The list is created on first use, so it remains null when nothing
                        // intersects.
                        if (A_1 == null) {
                            A_1 = new List<FormatEntry>();
                        }
                        A_1.Add(entry);
                    }
                }

                internal void Release() {
                    this.ReleaseRules();
                }

                internal void ReleaseRules() {
                    for (int i = 0; i < this.rules.Length; i++) {
                        // Calls 똣 on every rule; RemoveRuleAt does the same for the single rule it
                        // drops.
                        this.rules[i].똣();
                    }
                }

                internal void WriteBinary(sg_姷 A_0) {
                    global::CellRange bounds = default(global::CellRange);
                    List<global::CellRange> ranges = new List<global::CellRange>();
                    sg_쟠.RangeCursor cursor = new sg_쟠.RangeCursor(this.areas);
                    while (cursor.鳮()) {
                        global::CellRange range;
                        cursor.鳮(out range);
                        // Only ranges passing 곍 are written; the bounds start from the first kept
                        // range and are widened with ꆙ for each later one.
                        if (range.곍()) {
                            if (ranges.Count != 0) {
                                bounds.ꆙ(range);
                            } else {
                                bounds = range;
                            }
                            ranges.Add(range);
                            // Areas are written in blocks of at most 1026 ranges, each block as
                            // its own record.
                            if (ranges.Count == 1026) {
                                this.WriteBinaryBlock(A_0, ranges, bounds);
                                ranges.Clear();
                            }
                        }
                    }
                    if (ranges.Count != 0) {
                        this.WriteBinaryBlock(A_0, ranges, bounds);
                    }
                }

                internal void WriteBinaryBlock(sg_姷 A_0, List<global::CellRange> A_1, global::CellRange A_2) {
                    int num = A_1.Count;
                    int count = 0;
                    for (int i = 0; i < this.rules.Length; i++) {
                        // A rule is written only when 鳮 accepts the block's range count; the
                        // header counts only those rules.
                        if (this.rules[i].鳮(num)) {
                            count++;
                        }
                    }
                    // If no rule qualifies, no header or ranges are written, but 벬 is still called
                    // at the end.
                    if (count != 0) {
                        A_0.鳮(sg_姷.RecordType.꺫);
                        A_0.딴(count);
                        // Writes 1 or 0 using HasEnabledRule, which may recompute the cached flag
                        // first.
                        A_0.딴(this.HasEnabledRule() ? 1 : 0);
                        A_0.딴(A_2.ꜳ());
                        A_0.딴(A_2.ꠢ());
                        A_0.딴(A_2.龻());
                        A_0.딴(A_2.ꂪ());
                        A_0.딴(num);
                        for (int j = 0; j < num; j++) {
                            global::CellRange range = A_1[j];
                            A_0.딴(range.ꜳ());
                            A_0.딴(range.ꠢ());
                            A_0.딴(range.龻());
                            A_0.딴(range.ꂪ());
                            // The first range's corner is also passed to the stream through its
                            // sg_夈 view, as ReadBinary does with the first area it reads.
                            if (j == 0) {
                                ((sg_夈)A_0).鳮(range.ꜳ(), range.龻());
                            }
                        }
                        A_0.Ꙅ();
                        for (int k = 0; k < this.rules.Length; k++) {
                            ConditionalFormat rule = this.rules[k];
                            if (rule.鳮(num)) {
                                rule.鳮(A_0);
                            }
                        }
                    }
                    A_0.벬();
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal bool HasEnabledRule() {
                    // The flag is recomputed only after MarkDirty, a copy or a read has left the
                    // cache stale.
                    if (this.isDirty) {
                        this.UpdateEnabledState();
                    }
                    return this.hasEnabledRule;
                }

                private void UpdateEnabledState() {
                    this.hasEnabledRule = this.ComputeHasEnabledRule();
                    this.isDirty = false;
                }

                private bool ComputeHasEnabledRule() {
                    for (int i = 0; i < this.rules.Length; i++) {
                        // True as soon as one rule has any formula value; an entry with no rules
                        // reports false.
                        if (this.rules[i].HasAnyFormulaValue()) {
                            return true;
                        }
                    }
                    return false;
                }

                int sg_粂<FormatEntry>.鳮() {
                    return this.鳮();
                }

                bool sg_粂<FormatEntry>.甊(FormatEntry A_0) {
                    // Equality for the interface uses IsSameAs with its second argument true.
                    return this.IsSameAs(A_0, true);
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal sg_呝 GetWorksheet() {
                    return this.worksheet;
                }

                private sealed partial class CfRuleLoader {
                    public sg_턶 Reader;

                    public bool Success;

                    public FormatEntry Entry;

                    public int Row2;

                    public int Column2;

                    public bool Option;

                    public CfRuleLoader() {
                    }

                    internal void ReadAttribute() {
                        // A pivot attribute marks the whole load as failed, sqref fills the
                        // entry's areas, and any other attribute is skipped with 셗.
                        switch (this.Reader.똣()) {
                        case "pivot":
                            this.Success = false;
                            return;
                        case "sqref":
                            // Row2 and Column2 are passed by reference so the area parser can hand
                            // values back to the loader.
                            this.Entry.areas.鳮(this.Entry.GetWorksheet().뮽(), this.Reader.ꍷ(), this.Reader.칩(), ref this.Row2, ref this.Column2, this.Option);
                            return;
                        default:
                            this.Reader.셗();
                            return;
                        }
                    }
                }
            }
        }
    }
}
