partial class Worksheet
{
    partial class AutoFilterImpl
    {
        partial class AutoFilterColumn
        {
            internal partial class CellInterior : CriteriaBase, IStoredInterior, SpreadsheetGear.IInterior
            {
                /// <summary>
                /// The filter's operator. Every constructor except the bare one sets it, the
                /// readers derive it from the stored fill, and bmc, IsFontColorFilter, ᾏ and
                /// MatchesCell branch on it.
                /// </summary>
                private SpreadsheetGear.AutoFilterOperator colorOperator;
                /// <summary>
                /// The interned differential format whose fill holds what the filter compares. For
                /// cell-colour filters that is the whole fill; for font-colour filters it is the
                /// chosen colour, kept as the fill's pattern colour. cmz adds one reference to this
                /// shared item and bda releases one.
                /// </summary>
                private DifferentialFormat cellFormat;

                /// <summary>
                /// Takes a single colour; Initialize chooses the fill layout from the operator.
                /// </summary>
                internal CellInterior(AutoFilterColumn column, SpreadsheetGear.AutoFilterOperator filterOperator, SpreadsheetGear.Color color) : base(column)
                {
                    Initialize(filterOperator, color);
                }

                /// <summary>
                /// Takes a cell's interior and keeps its whole fill, so that pattern, both colours
                /// and gradient can be compared later. A FontColor request needs only the colour
                /// and goes through Initialize instead, so its fill has the same layout as one
                /// built from a colour.
                /// </summary>
                internal CellInterior(AutoFilterColumn column, SpreadsheetGear.AutoFilterOperator filterOperator, IInteriorEx source) : base(column)
                {
                    if (filterOperator == SpreadsheetGear.AutoFilterOperator.FontColor)
                    { Initialize(filterOperator, source.Color); return; }
                    colorOperator = filterOperator;
                    // The fill is built on a spare format from the workbook's differential
                    // formats, and only the interned result is kept; Initialize and CopyFor follow
                    // the same steps.
                    var formats = column.owner.owner.ckd.GetDifferentialFormats();
                    var format = formats.TakeSpare();
                    format.쓼();
                    var fill = format.GetOrCreateFill();
                    fill.AddFlags(Fill.FillFlags.All);
                    fill.ApplyPattern(source.Pattern);
                    switch (source.Pattern)
                    {
                        case SpreadsheetGear.Pattern.None:
                            // No fill: the same layout Initialize writes for the NoFill operator
                            // (the decompiled helper call is declared by no build; guess).
                            fill.SetPattern(SpreadsheetGear.Pattern.None);
                            fill.SetColor(ColorSpec.eeh);
                            fill.SetPatternColor(ColorSpec.eei);
                            break;
                        // A solid interior is stored the way Initialize stores CellColor: a white
                        // back colour (255, 255, 255) with the interior's colour as pattern
                        // colour. That pattern colour is the one colour MatchesCell compares for a
                        // solid pattern.
                        case SpreadsheetGear.Pattern.Solid:
                            fill.SetColor(ColorSpec.FromRgb(255, 255, 255));
                            fill.SetPatternColor(ColorSpec.FromColor(source.Color));
                            break;

                        // Gradients keep the whole gradient, because MatchesCell compares gradient
                        // fills with IsEquivalent and not by colour.
                        case SpreadsheetGear.Pattern.LinearGradient:
                        case SpreadsheetGear.Pattern.RectangularGradient:
                            fill.Gradient().CopyFrom(source.GetGradient());
                            break;

                        // Other patterns keep both colours, and MatchesCell then needs both the
                        // back colour and the pattern colour to match.
                        default:
                            fill.SetColor(ColorSpec.FromColor(source.Color));
                            fill.SetPatternColor(ColorSpec.FromColor(source.PatternColor));
                            break;
                    }

                    // cellFormat takes the value Intern returns, not the spare that was filled in.
                    cellFormat = formats.Intern(format);
                }

                /// <summary>
                /// Sets the operator and interns a fill laid out for it. CellColor and FontColor
                /// write the same layout: a solid pattern on a white back, with the colour as
                /// pattern colour. GetFilterColor and MatchesCell read the colour back from that
                /// pattern colour. An operator outside the four cases gets a fill with only
                /// AddFlags applied.
                /// </summary>
                private void Initialize(SpreadsheetGear.AutoFilterOperator filterOperator, SpreadsheetGear.Color color)
                {
                    colorOperator = filterOperator;
                    var formats = cmy.owner.owner.ckd.GetDifferentialFormats();
                    var format = formats.TakeSpare();
                    format.쓼();
                    var fill = format.GetOrCreateFill();
                    fill.AddFlags(Fill.FillFlags.All);
                    switch (colorOperator)
                    {
                        case SpreadsheetGear.AutoFilterOperator.CellColor:
                            fill.SetPattern(SpreadsheetGear.Pattern.Solid);
                            fill.SetColor(ColorSpec.FromRgb(255, 255, 255));
                            fill.SetPatternColor(ColorSpec.FromColor(color));
                            break;
                        case SpreadsheetGear.AutoFilterOperator.FontColor:
                            fill.SetPattern(SpreadsheetGear.Pattern.Solid);
                            fill.SetColor(ColorSpec.FromRgb(255, 255, 255));
                            fill.SetPatternColor(ColorSpec.FromColor(color));
                            break;
                        case SpreadsheetGear.AutoFilterOperator.AutomaticFontColor:
                            fill.SetPattern(SpreadsheetGear.Pattern.Solid);
                            fill.SetColor(ColorSpec.eeh);
                            fill.SetPatternColor(ColorSpec.eef);
                            break;
                        case SpreadsheetGear.AutoFilterOperator.NoFill:
                            fill.SetPattern(SpreadsheetGear.Pattern.None);
                            fill.SetColor(ColorSpec.eeh);
                            fill.SetPatternColor(ColorSpec.eei);
                            break;
                    }
                    cellFormat = formats.Intern(format);
                }

                /// <summary>
                /// Leaves the operator and format unset for CopyFor, which sets both straight away,
                /// and for the readers, which set them while loading.
                /// </summary>
                internal CellInterior(AutoFilterColumn column) : base(column) { }

                /// <summary>
                /// Returns RuleComparer.AreaOperation.쎒 for FontColor and AutomaticFontColor, and 왦
                /// for every other operator.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal override Worksheet.RuleComparer.AreaOperation ᾏ()
                {
                    var filterOperator = this.bmc();
                    if (filterOperator == SpreadsheetGear.AutoFilterOperator.AutomaticFontColor ||
                        filterOperator == SpreadsheetGear.AutoFilterOperator.FontColor)
                        return Worksheet.RuleComparer.AreaOperation.쎒;
                    return Worksheet.RuleComparer.AreaOperation.왦;
                }

                /// <summary>
                /// Adds a reference to the shared format in cellFormat; bda is the matching
                /// release.
                /// </summary>
                internal override void cmz()
                {
                    ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>)cellFormat).AddReference();
                }

                /// <summary>
                /// The operator is copied as is. The format is recreated with CreateCopy in the
                /// target column's workbook and interned there, so the copy's format belongs to
                /// that workbook even when it differs from this filter's.
                /// </summary>
                internal override CriteriaBase CopyFor(AutoFilterColumn column)
                {
                    var copy = new CellInterior(column);
                    copy.colorOperator = colorOperator;
                    var formats = column.owner.owner.ckd.GetDifferentialFormats();
                    var format = formats.CreateCopy(cellFormat);
                    copy.cellFormat = formats.Intern(format);
                    return copy;
                }

                /// <summary>
                /// Releases one reference on cellFormat, the counterpart of cmz.
                /// </summary>
                internal override void bda()
                {
                    ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>)cellFormat).Release();
                }

                /// <summary>
                /// The colour operator is inferred from the stored fill (V3's copy, Filters.cs
                /// LoadBinary). A font-colour record (the AutoFilter12 type 2) with a solid fill whose
                /// pattern colour is automatic becomes AutomaticFontColor, else FontColor. A cell-colour
                /// record with no fill, no pattern, or a back colour for which 쓼 is true becomes
                /// NoFill, else CellColor.
                /// </summary>
                internal void ReadBinary(BiffRecordStream reader, bool fontColor)
                {
                    // The record's format is read into a spare through 삾 and interned as the
                    // constructors do. The operator is then derived from the interned format's
                    // fill.
                    var formats = reader.Workbook.GetDifferentialFormats();
                    var format = formats.TakeSpare();
                    format.삾(reader);
                    cellFormat = formats.Intern(format);
                    var fill = cellFormat.GetFill();
                    // Example: a font-colour record with no fill at all gives FontColor, as does
                    // one with a solid fill whose pattern colour is explicit.
                    if (fontColor)
                        colorOperator = (fill != null && fill.GetPattern() == SpreadsheetGear.Pattern.Solid &&
                            fill.GetPatternColor().IsAutomatic()) ? SpreadsheetGear.AutoFilterOperator.AutomaticFontColor :
                            SpreadsheetGear.AutoFilterOperator.FontColor;
                    else
                        colorOperator = (fill == null || fill.GetPattern() == SpreadsheetGear.Pattern.None || fill.GetColor().IsEmpty()) ?
                            SpreadsheetGear.AutoFilterOperator.NoFill :
                            SpreadsheetGear.AutoFilterOperator.CellColor;
                }

                internal void Read(StyleElementReader reader)
                {
                    // ColorReadState carries the reader and this filter into the attribute
                    // callback. CellColor is the default, so any other operator present after the
                    // loop came from the attributes.
                    var state = new ColorReadState();
                    state.reader = reader;
                    state.Filter = this;
                    colorOperator = SpreadsheetGear.AutoFilterOperator.CellColor;
                    state.reader.ForEachAttribute(new SimpleCallback(state.OnAttribute));
                    // Without a format from the attributes there is no fill to refine the operator
                    // from, so the element is reported corrupt.
                    if (cellFormat == null)
                        state.reader.ThrowCorrupt();

                    var fill = cellFormat.GetOrCreateFill();
                    // A font filter whose pattern colour has GetKind() 0 becomes
                    // AutomaticFontColor. A cell filter with pattern None becomes NoFill, matching
                    // the pattern Initialize writes for that operator.
                    if (colorOperator == SpreadsheetGear.AutoFilterOperator.FontColor)
                    {
                        if (fill.GetPatternColor().GetKind() == 0)
                            colorOperator = SpreadsheetGear.AutoFilterOperator.AutomaticFontColor;
                    }
                    else
                    {
                        if (fill.GetPattern() == SpreadsheetGear.Pattern.None)
                            colorOperator = SpreadsheetGear.AutoFilterOperator.NoFill;
                    }
                    ((XmlPartReader)state.reader).ReadEmptyContent();
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override SpreadsheetGear.AutoFilterOperator bmc() { return colorOperator; }

                /// <summary>Colour filters live in the AutoFilter12 record only (bmi writes its body).</summary>
                internal override bool NeedsAutoFilter12Record() { return true; }

                /// <summary>
                /// FontColor and AutomaticFontColor compare the cell's font colour; every other
                /// operator compares its fill.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                private bool IsFontColorFilter()
                {
                    return colorOperator == SpreadsheetGear.AutoFilterOperator.FontColor ||
                        colorOperator == SpreadsheetGear.AutoFilterOperator.AutomaticFontColor;
                }

                /// <summary>
                /// Reads the colour back from the stored fill's pattern colour, passing
                /// IsFontColorFilter as GetDisplayColor's flag.
                /// </summary>
                private SpreadsheetGear.Color GetFilterColor()
                {
                    return GetFill().GetPatternColor().GetDisplayColor(GetWorkbook(), IsFontColorFilter());
                }

                /// <summary>
                /// Font filters report a colour; fill filters report this object, which implements
                /// SpreadsheetGear.IInterior.
                /// </summary>
                internal override object bmd()
                {
                    if (IsFontColorFilter())
                        return GetFilterColor();
                    return this;
                }

                /// <summary>
                /// Matching depends on the cell's format alone, so this override and the four below
                /// ignore the value and all call MatchesCell. Blank cells are judged by their
                /// format too.
                /// </summary>
                internal override bool bmj(int row, int column)
                {
                    return MatchesCell(row, column);
                }

                internal override bool ᵰ(int row, int column, EscapedNameBuffer text)
                {
                    return MatchesCell(row, column);
                }

                internal override bool bme(int row, int column, double number)
                {
                    return MatchesCell(row, column);
                }

                internal override bool ḥ(int row, int column, bool logical)
                {
                    return MatchesCell(row, column);
                }

                internal override bool Ớ(int row, int column, SpreadsheetGear.ValueError error)
                {
                    return MatchesCell(row, column);
                }

                /// <summary>
                /// Returns true only on a colour match. A font filter compares the resolved font
                /// colour. FontColor compares it by ARGB against the stored pattern colour;
                /// AutomaticFontColor needs a non-explicit font colour that resolves to
                /// SystemColors.WindowText. A fill filter first needs the resolved pattern to equal
                /// its own.
                /// </summary>
                private bool MatchesCell(int row, int column)
                {
                    var worksheet = cmy.owner.owner;
                    var workbook = worksheet.ckd;
                    // The cell's format supplies the starting font or fill values.
                    // worksheet.borderResolver then receives those values by reference and may
                    // replace them, and only the values after that step are compared.
                    var cellFormatInfo = worksheet.GetFormat(row, column);
                    if (this.IsFontColorFilter())
                    {
                        var font = cellFormatInfo.Font();

                        var fontFlags = FontRecord.FontFlags.None;
                        var underline = SpreadsheetGear.UnderlineStyle.None;
                        var fontColor = font.GetColor();
                        var color = fontColor.GetDisplayColor(workbook, true);
                        bool strike = false;
                        bool outline = false;
                        worksheet.borderResolver.ResolveFont(row, column, ref fontFlags, ref underline, ref color, ref strike, ref outline);
                        if (this.colorOperator == SpreadsheetGear.AutoFilterOperator.FontColor)
                            return GetFill().GetPatternColor().GetDisplayArgb(workbook, true) == color.ToArgb();
                        return fontColor.IsExplicit() == false && color == SpreadsheetGear.SystemColors.WindowText;
                    }
                    else
                    {
                        var fill = cellFormatInfo.Fill();
                        var pattern = fill.GetPattern();
                        var backColor = fill.GetColor();
                        var foreColor = fill.GetPatternColor();
                        // Automatic colours become system colours before ResolveFill: an automatic
                        // back colour becomes SystemColors.Window, and an automatic pattern colour
                        // becomes SystemColors.WindowText.
                        var cellColor = backColor.IsAutomatic() ? SpreadsheetGear.SystemColors.Window : backColor.GetDisplayColor(workbook, false);
                        var patternColor = foreColor.IsAutomatic() ? SpreadsheetGear.SystemColors.WindowText : foreColor.GetDisplayColor(workbook, true);
                        var gradient = fill.Gradient();
                        // conditional only fills ResolveFill's by-reference argument and is not
                        // read afterwards.
                        var conditional = false;

                        worksheet.borderResolver.ResolveFill(row, column, ref pattern, ref cellColor, ref patternColor, ref gradient, ref conditional);
                        var filterFill = this.GetFill();
                        // A different pattern fails whatever the colours; this is also how NoFill
                        // rejects a patterned cell.
                        if (pattern == filterFill.GetPattern())
                        {
                            if (this.colorOperator == SpreadsheetGear.AutoFilterOperator.CellColor)
                            {
                                switch (pattern)
                                {
                                    // For a solid pattern only the filter's pattern colour is
                                    // compared, against the resolved cell colour; both
                                    // constructors put the chosen colour there.
                                    case SpreadsheetGear.Pattern.Solid:
                                        return filterFill.GetPatternColor().GetDisplayArgb(workbook, false) == cellColor.ToArgb();
                                    case SpreadsheetGear.Pattern.LinearGradient:
                                    case SpreadsheetGear.Pattern.RectangularGradient:
                                        return filterFill.Gradient().IsEquivalent(gradient);
                                    default:
                                        // Other patterns pass only when back matches back and
                                        // pattern matches pattern.
                                        return (filterFill.GetColor().GetDisplayArgb(workbook, false) == cellColor.ToArgb()) && (filterFill.GetPatternColor().GetDisplayArgb(workbook, true) == patternColor.ToArgb());
                                }
                            }
                            else
                                return pattern == SpreadsheetGear.Pattern.None;
                        }
                    }
                    // Reached when the patterns differ.
                    return false;
                }
            }
        }
    }
}
