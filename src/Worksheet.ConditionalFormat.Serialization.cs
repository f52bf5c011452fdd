/*
 * Applies a conditional-format rule to one cell's fill and borders, compares and hashes rules,
 * changes a rule's condition, and reads and writes rules as spreadsheet XML and as binary records.
 * The Apply methods take a set of flag bits for the parts the caller still wants. Each part this
 * rule supplies is written to a ref output and its bit is cleared, so later calls see it as
 * already set. The condition type, operators, two formula slots, rule handler, style and priority
 * are kept on the rule and shared by every method here. SetConditionType must run before formulas
 * are parsed, because parsing reads the type and operators.
 */
using System.Collections.Generic;
using SpreadsheetGear;

#nullable disable
internal partial class Worksheet
{
    internal partial class RuleComparer : IComparer<Worksheet.RuleComparer.ConditionalFormat>
    {
        internal partial class ConditionalFormat
        {
            /// <summary>
            /// A color-scale rule fills the interior alone and returns; otherwise the fill's
            /// pattern, color and pattern color are applied in that order. Each step runs only
            /// while its flag bit is still set, and clears that bit once it supplies the part. With
            /// no fill, nothing changes.
            /// </summary>
            internal void ApplyInterior(CellContext context, ref Fill.FillFlags flags, ref Pattern pattern, ref SpreadsheetGear.Color color, ref SpreadsheetGear.Color patternColor, ref Fill.GradientFill gradient)
            {
                // A color-scale rule works out its fill from the cell through context, and the
                // rule's own fill is never read.
                ConditionRule2.ColorScaleRule colorScale = this.ColorScaleSettings();
                if (null != colorScale)
                {
                    colorScale.ApplyFill(context, ref flags, ref pattern, ref color);
                    return;
                }
                Fill fill = this.GetFill();
                if (null == fill)
                    return;
                // This is captured before the pattern bit may be cleared below. The color step
                // still needs to know the caller asked for a pattern.
                bool patternWanted = (flags & Fill.FillFlags.Pattern) != 0;
                if (patternWanted && fill.IsPatternSet())
                {
                    Pattern fillPattern = this.GetPattern();
                    // A pattern value of zero leaves both pattern and flags unchanged, so a later
                    // step or a later rule can still supply the pattern.
                    if (fillPattern != 0)
                    {
                        pattern = fillPattern;
                        if (null != fill.Gradient())
                        {
                            gradient = fill.Gradient();
                            // A gradient replaces the whole flag set with None instead of clearing
                            // one bit.
                            flags = Fill.FillFlags.None;
                        }
                        else
                            flags = flags & ~Fill.FillFlags.Pattern;
                    }
                }
                // The color step runs even when the pattern step has just cleared its own bit,
                // because it tests only the Color bit.
                if ((flags & Fill.FillFlags.Color) != 0)
                {
                    if (fill.IsColorSet())
                    {
                        ColorSpec fillColor = fill.GetColor();
                        if (!fillColor.IsEmpty())
                        {
                            // A color with no pattern would not show. When a pattern was asked for
                            // and none is chosen yet, Solid is used. Example: flags hold Pattern
                            // and Color, the fill sets only a color, and pattern is 0 on entry, so
                            // pattern becomes Solid and the color is stored.
                            if (patternWanted && pattern == 0)
                                pattern = Pattern.Solid;
                            color = fillColor.GetDisplayColor(this.GetSettings(), false);
                        }
                        else if (patternWanted)
                            pattern = Pattern.None;
                        flags = flags & ~Fill.FillFlags.Color;
                    }
                    else if (fill.IsPatternSet() && color.IsEmptyOrTransparent)
                    {
                        if (fill.GetColor().IsAutomatic())
                            color = SpreadsheetGear.SystemColors.Window;
                    }
                }
                // The pattern color follows the same rules as the color step, with WindowText as
                // the automatic fallback. It clears its bit only when the fill sets a pattern
                // color explicitly.
                if ((flags & Fill.FillFlags.PatternColor) != 0)
                {
                    if (fill.IsPatternColorSet())
                    {
                        patternColor = fill.GetPatternColor().GetDisplayColor(this.GetSettings(), true);
                        flags = flags & ~Fill.FillFlags.PatternColor;
                        return;
                    }
                    if (fill.IsPatternSet() && patternColor.IsEmptyOrTransparent)
                    {
                        if (fill.GetPatternColor().IsAutomatic())
                            patternColor = SpreadsheetGear.SystemColors.WindowText;
                    }
                }
            }

            /// <summary>
            /// The pattern is resolved first, then the top border and the left border, each into
            /// its own output. A side is taken only when its flag bit is still set. Its bit is then
            /// cleared and its "set" output becomes true. Outputs for sides not taken are left
            /// exactly as passed in. The left side is gated on GetShowValue() rather than on a
            /// left-border test.
            /// </summary>
            internal void ApplyEdgeBorders(ref CellBorderSet.BorderFlags flags, ref BorderLine firstBorder, ref bool firstSet, ref BorderLine secondBorder, ref bool secondSet, ref Pattern pattern)
            {
                this.ResolvePattern(ref pattern);
                if (this.HasTopBorder() && (flags & CellBorderSet.BorderFlags.Top) != 0)
                {
                    firstBorder = new BorderLine(this.GetTopBorderStyle(), this.GetTopBorderColor());
                    flags = flags & ~CellBorderSet.BorderFlags.Top;
                    firstSet = true;
                }
                if (this.GetShowValue() && (flags & CellBorderSet.BorderFlags.Left) != 0)
                {
                    secondBorder = new BorderLine(this.GetLeftBorderStyle(), this.GetLeftBorderColor());
                    flags = flags & ~CellBorderSet.BorderFlags.Left;
                    secondSet = true;
                }
            }

            /// <summary>
            /// Same scheme for the bottom edge alone: the pattern is resolved, and the bottom
            /// border is written only while the Bottom bit is still set.
            /// </summary>
            internal void ApplyHorizontalBorder(ref CellBorderSet.BorderFlags flags, ref BorderLine border, ref bool borderSet, ref Pattern pattern)
            {
                this.ResolvePattern(ref pattern);
                if (this.HasBottomBorder() && (flags & CellBorderSet.BorderFlags.Bottom) != 0)
                {
                    border = new BorderLine(this.GetBottomBorderStyle(), this.GetBottomBorderColor());
                    flags = flags & ~CellBorderSet.BorderFlags.Bottom;
                    borderSet = true;
                }
            }

            /// <summary>
            /// Same scheme for the right edge alone, gated on HasRightBorder() and the Right flag
            /// bit.
            /// </summary>
            internal void ApplyVerticalBorder(ref CellBorderSet.BorderFlags flags, ref BorderLine border, ref bool borderSet, ref Pattern pattern)
            {
                this.ResolvePattern(ref pattern);
                if (this.HasRightBorder() && (flags & CellBorderSet.BorderFlags.Right) != 0)
                {
                    border = new BorderLine(this.GetRightBorderStyle(), this.GetRightBorderColor());
                    flags = flags & ~CellBorderSet.BorderFlags.Right;
                    borderSet = true;
                }
            }

            /// <summary>
            /// Picks the pattern in order of precedence. A color scale always gives Solid. Next
            /// comes an explicit pattern. Next, a background color: a non-empty color gives Solid
            /// only when pattern is still zero, and an empty one gives None. With none of these,
            /// pattern is left as passed in.
            /// </summary>
            private void ResolvePattern(ref Pattern pattern)
            {
                if (null != this.ColorScaleSettings())
                {
                    pattern = Pattern.Solid;
                    return;
                }
                if (this.HasPattern())
                {
                    pattern = this.GetPattern();
                    return;
                }
                if (this.HasBackgroundColor())
                {
                    if (!this.GetBackgroundColor().IsEmpty())
                    {
                        if (pattern == 0)
                            pattern = Pattern.Solid;
                    }
                    else
                        pattern = Pattern.None;
                }
            }

            /// <summary>
            /// Priority is left out of the hash, so two rules that match with ignorePriority set
            /// hash alike. stopIfTrue adds 3 or 2 so that both values add a distinct non-zero term.
            /// The style, the formulas and the handler are mixed in only when present.
            /// </summary>
            public override int GetHashCode()
            {
                int code = HashHelper.Combine((int)conditionType, (int)formatOperator, (int)containsOperator, (int)timePeriod, (stopIfTrue ? 3 : 2));
                if (null != dxfStyle)
                    code = HashHelper.Combine(code, dxfStyle.GetHashCode());
                if (null != formula1.GetFormula())
                    code = HashHelper.Combine(code, formula1.GetFormula().GetHashCode());
                if (null != formula2.GetFormula())
                    code = HashHelper.Combine(code, formula2.GetFormula().GetHashCode());
                if (null != ruleHandler)
                    code = HashHelper.Combine(code, ruleHandler.GetHashCode());
                return code;
            }

            /// <summary>
            /// Style and formulas are compared by reference, not by value, so two rules match only
            /// when they share the same style and formula instances. The handler test runs only
            /// when other has a handler; when other's is null that term passes whatever this rule
            /// holds. Priority is skipped when ignorePriority is true.
            /// </summary>
            internal bool Matches(ConditionalFormat other, bool ignorePriority)
            {
                return
                    object.ReferenceEquals(other.dxfStyle, dxfStyle) &&
                    object.ReferenceEquals(other.formula1.GetFormula(), formula1.GetFormula()) &&
                    object.ReferenceEquals(other.formula2.GetFormula(), formula2.GetFormula()) &&
                    (ignorePriority || other.priority == priority) &&
                    other.stopIfTrue == stopIfTrue &&
                    other.formatOperator == formatOperator &&
                    other.containsOperator == containsOperator &&
                    other.timePeriod == timePeriod &&
                    other.conditionType == conditionType &&
                    (null == other.ruleHandler || other.ruleHandler.IsSameAs(this.ruleHandler));
            }

            /// <summary>
            /// Tests only the condition: type, both operators, time period and the two formula
            /// instances by reference. Style, priority, stopIfTrue and handler are not checked.
            /// </summary>
            internal bool Matches(FormatConditionType type, FormatConditionOperator formatOp, ContainsOperator containsOp, TimePeriods period, FormulaCore.Formula2 first, FormulaCore.Formula2 second)
            {
                return
                    this.conditionType == type &&
                    this.formatOperator == formatOp &&
                    this.containsOperator == containsOp &&
                    this.timePeriod == period &&
                    object.ReferenceEquals(this.formula1.GetFormula(), first) &&
                    object.ReferenceEquals(this.formula2.GetFormula(), second);
            }

            /// <summary>
            /// The handler is kept, and only its OnChanged is called; with no handler this does
            /// nothing.
            /// </summary>
            internal void ClearHandler()
            {
                if (null != this.ruleHandler)
                    this.ruleHandler.OnChanged();
            }

            /// <summary>
            /// The type is set first so that the handler for the new type exists before the
            /// formulas change. SetFormulas marks the owner dirty only when a formula instance
            /// actually differs.
            /// </summary>
            internal void SetCondition(FormatConditionType type, FormatConditionOperator formatOp, ContainsOperator containsOp, TimePeriods period, FormulaCore.Formula2 first, FormulaCore.Formula2 second)
            {
                this.SetConditionType(type);
                this.formatOperator = formatOp;
                this.containsOperator = containsOp;
                this.timePeriod = period;
                this.SetFormulas(first, second);
            }

            /// <summary>
            /// Setting the same type again returns at once and keeps the existing handler and its
            /// settings. Any other change detaches the old handler and installs a new one, or null
            /// for types with no case below. The chosen area operation is passed to SetFlags.
            /// Example: switching from Databar to Expression detaches the DataBarRule, leaves
            /// ruleHandler null, and passes the default operation.
            /// </summary>
            private void SetConditionType(FormatConditionType type)
            {
                if (this.conditionType == type)
                    return;
                AreaOperation operation = AreaOperation.숨;
                ConditionRule2 handler = null;
                this.conditionType = type;
                // Only above-average, color-scale, data-bar, icon-set, top-10 and unique-value
                // rules get a handler. Color scale, data bar and icon set also pick their own area
                // operation.
                switch (type)
                {
                    case FormatConditionType.AboveAverageCondition:
                        handler = new ConditionRule2.AboveAverageRule(this);
                        break;
                    case FormatConditionType.ColorScale:
                        handler = new ConditionRule2.ColorScaleRule(this);
                        operation = AreaOperation.쀉;
                        break;
                    case FormatConditionType.Databar:
                        handler = new ConditionRule2.DataBarRule(this);
                        operation = AreaOperation.셳;
                        break;
                    case FormatConditionType.IconSets:
                        handler = new ConditionRule2.IconSetRule(this);
                        operation = AreaOperation.삾;
                        break;
                    case FormatConditionType.Top10:
                        handler = new ConditionRule2.Top10Rule(this);
                        break;
                    case FormatConditionType.UniqueValues:
                        handler = new ConditionRule2.UniqueSettings(this);
                        break;
                }
                if (null != this.ruleHandler)
                    this.ruleHandler.Detach();
                this.ruleHandler = handler;
                this.SetFlags(operation, (AreaOperation)15);
            }

            /// <summary>
            /// The text is parsed against the current condition type and operators, so SetCondition
            /// must run first when both change. The range is passed to the parser along with both
            /// texts.
            /// </summary>
            internal void SetFormulas(string firstText, string secondText, CellRange range)
            {
                Worksheet sheet = this.GetWorksheet();
                FormulaCore.Formula2 first = null;
                FormulaCore.Formula2 second = null;
                try
                {
                    sheet.borderResolver.ParseFormulas(this.conditionType, this.formatOperator, this.containsOperator, this.timePeriod, firstText, secondText, (string)null, range, out first, out second);
                    this.SetFormulas(first, second);
                }
                finally
                {
                    if (null != first)
                        first.ReleaseUse(((CellTable)sheet).GetCalcEngine());
                    if (null != second)
                        second.ReleaseUse(((CellTable)sheet).GetCalcEngine());
                }
            }

            /// <summary>
            /// When both slots already hold these exact instances, nothing is stored and the owner
            /// is not marked dirty. Otherwise the owner is marked dirty before either slot changes.
            /// </summary>
            internal void SetFormulas(FormulaCore.Formula2 first, FormulaCore.Formula2 second)
            {
                if (object.ReferenceEquals(this.formula1.GetFormula(), first) && object.ReferenceEquals(this.formula2.GetFormula(), second))
                    return;
                this.owner.MarkDirty();
                CalcEngine book = ((CellTable)this.owner.GetWorksheet()).GetCalcEngine();
                this.formula1.SetFormula(book, first);
                this.formula2.SetFormula(book, second);
            }

            /// <summary>
            /// The priority is whatever the owner's NextVersion() hands out at the time of the
            /// call. ReadBinary uses this, since it reads no priority of its own.
            /// </summary>
            internal void AssignPriority()
            {
                this.priority = this.owner.NextVersion();
            }

            internal void RaiseChange()
            {
                this.Range().OnChanged((RangeChangeKind)2);
            }

            /// <summary>
            /// A per-call reader state holds this rule and the anchor cell that relative formulas
            /// are parsed against. Attributes are read before children, so the type and operators
            /// are known when formula elements are parsed. formulaIndex is reset just before the
            /// children are read. Any callback can clear isRuleValid to reject the rule.
            /// </summary>
            internal bool ReadBody(StyleElementReader reader, int row, int column)
            {
                CfRuleBodyReader body = new CfRuleBodyReader();
                body.element = reader;
                body.rule = this;
                body.anchorRow = row;
                body.anchorColumn = column;
                body.isRuleValid = true;
                body.element.ForEachAttribute(new SimpleCallback(body.ReadAttribute));
                body.formulaIndex = 0;
                body.element.ReadChildren(new SimpleCallback(body.ReadElement));
                return body.isRuleValid;
            }

            /// <summary>
            /// A rule with no priority attribute is still accepted when reading gave it an
            /// identifier, and hasIdentifier reports that case. Without either one the rule is
            /// rejected. Example: an element with a type and an id but no priority returns true
            /// with hasIdentifier true.
            /// </summary>
            internal bool ReadAttributes(StyleElementReader reader, out bool hasIdentifier)
            {
                CfRuleAttributesReader attributes = new CfRuleAttributesReader();
                attributes.element = reader;
                attributes.rule = this;
                hasIdentifier = false;
                attributes.isTypeValid = true;
                attributes.hasPriority = false;
                attributes.element.ForEachAttribute(new SimpleCallback(attributes.ReadAttribute));
                if (!attributes.hasPriority)
                {
                    if (null != this.identifier)
                        hasIdentifier = true;
                    else
                        attributes.isTypeValid = false;
                }
                return attributes.isTypeValid;
            }

            /// <summary>
            /// Only children in the extension namespaces are visited. The name and value collected
            /// by the callbacks come back as first and second, and both stay null when no child
            /// sets them. isExtended starts true and is returned as left by the callbacks.
            /// </summary>
            internal bool ReadExtension(StyleElementReader reader, out string first, out string second)
            {
                CfRuleState state = new CfRuleState();
                state.element = reader;
                state.rule = this;
                state.isExtended = true;
                state.position = 0;
                state.name = null;
                state.value = null;
                state.element.ReadChildren(OpenXmlPackage.ExtensionNamespaces, new SimpleCallback(state.OnElement));
                first = state.name;
                second = state.value;
                return state.isExtended;
            }

            /// <summary>
            /// Maps the type attribute back to a condition type, the inverse of WriteType. The four
            /// text forms all become TextString, since ReadOperator records which form it is. An
            /// unrecognized name is passed to ThrowCorrupt.
            /// </summary>
            private bool ReadType(StyleElementReader reader)
            {
                bool valid = true;
                switch (((XmlPartReader)reader).GetValue())
                {
                    case "expression":
                        this.SetConditionType(FormatConditionType.Expression);
                        break;
                    case "cellIs":
                        this.SetConditionType(FormatConditionType.CellValue);
                        break;
                    case "colorScale":
                        this.SetConditionType(FormatConditionType.ColorScale);
                        break;
                    case "dataBar":
                        this.SetConditionType(FormatConditionType.Databar);
                        break;
                    case "iconSet":
                        this.SetConditionType(FormatConditionType.IconSets);
                        break;
                    case "top10":
                        this.SetConditionType(FormatConditionType.Top10);
                        break;
                    case "uniqueValues":
                        this.SetConditionType(FormatConditionType.UniqueValues);
                        // uniqueValues and duplicateValues share one condition type. Which one it
                        // is lives in the handler that SetConditionType has just created or kept,
                        // so the type must be set first.
                        this.UniqueSettings().SetDupeUnique(DupeUnique.Unique);
                        break;
                    case "duplicateValues":
                        this.SetConditionType(FormatConditionType.UniqueValues);
                        this.UniqueSettings().SetDupeUnique(DupeUnique.Duplicate);
                        break;
                    case "beginsWith":
                    case "containsText":
                    case "notContainsText":
                    case "endsWith":
                        this.SetConditionType(FormatConditionType.TextString);
                        break;
                    case "containsBlanks":
                        this.SetConditionType(FormatConditionType.BlanksCondition);
                        break;
                    case "notContainsBlanks":
                        this.SetConditionType(FormatConditionType.NoBlanksCondition);
                        break;
                    case "containsErrors":
                        this.SetConditionType(FormatConditionType.ErrorsCondition);
                        break;
                    case "notContainsErrors":
                        this.SetConditionType(FormatConditionType.NoErrorsCondition);
                        break;
                    case "timePeriod":
                        this.SetConditionType(FormatConditionType.TimePeriod);
                        break;
                    case "aboveAverage":
                        this.SetConditionType(FormatConditionType.AboveAverageCondition);
                        break;
                    default:
                        reader.ThrowCorrupt();
                        break;
                }
                return valid;
            }

            /// <summary>
            /// One operator attribute feeds two fields. Comparison names set formatOperator, and
            /// text names set containsOperator. Anything else goes to ThrowCorrupt. The names match
            /// those WriteOperator emits.
            /// </summary>
            private void ReadOperator(StyleElementReader reader)
            {
                switch (((XmlPartReader)reader).GetValue())
                {
                    case "lessThan":
                        this.formatOperator = FormatConditionOperator.Less;
                        return;
                    case "lessThanOrEqual":
                        this.formatOperator = FormatConditionOperator.LessEqual;
                        return;
                    case "equal":
                        this.formatOperator = FormatConditionOperator.Equal;
                        return;
                    case "notEqual":
                        this.formatOperator = FormatConditionOperator.NotEqual;
                        return;
                    case "greaterThanOrEqual":
                        this.formatOperator = FormatConditionOperator.GreaterEqual;
                        return;
                    case "greaterThan":
                        this.formatOperator = FormatConditionOperator.Greater;
                        return;
                    case "between":
                        this.formatOperator = FormatConditionOperator.Between;
                        return;
                    case "notBetween":
                        this.formatOperator = FormatConditionOperator.NotBetween;
                        return;
                    case "containsText":
                        this.containsOperator = ContainsOperator.Contains;
                        return;
                    case "notContains":
                        this.containsOperator = ContainsOperator.DoesNotContain;
                        return;
                    case "beginsWith":
                        this.containsOperator = ContainsOperator.BeginsWith;
                        return;
                    case "endsWith":
                        this.containsOperator = ContainsOperator.EndsWith;
                        return;
                    default:
                        reader.ThrowCorrupt();
                        return;
                }
            }

            /// <summary>
            /// Maps the timePeriod attribute, the inverse of WriteTimePeriod, and passes an
            /// unrecognized name to ThrowCorrupt.
            /// </summary>
            private void ReadTimePeriod(StyleElementReader reader)
            {
                switch (((XmlPartReader)reader).GetValue())
                {
                    case "last7Days":
                        this.timePeriod = TimePeriods.Last7Days;
                        return;
                    case "lastMonth":
                        this.timePeriod = TimePeriods.LastMonth;
                        return;
                    case "lastWeek":
                        this.timePeriod = TimePeriods.LastWeek;
                        return;
                    case "nextMonth":
                        this.timePeriod = TimePeriods.NextMonth;
                        return;
                    case "nextWeek":
                        this.timePeriod = TimePeriods.NextWeek;
                        return;
                    case "thisMonth":
                        this.timePeriod = TimePeriods.ThisMonth;
                        return;
                    case "thisWeek":
                        this.timePeriod = TimePeriods.ThisWeek;
                        return;
                    case "today":
                        this.timePeriod = TimePeriods.Today;
                        return;
                    case "tomorrow":
                        this.timePeriod = TimePeriods.Tomorrow;
                        return;
                    case "yesterday":
                        this.timePeriod = TimePeriods.Yesterday;
                        return;
                    default:
                        reader.ThrowCorrupt();
                        return;
                }
            }

            /// <summary>
            /// Reads the element's text content and parses it through the overload below.
            /// </summary>
            private void ReadFormula(StyleElementReader reader, int index, int row, int column)
            {
                this.ReadFormula(reader, index, row, column, reader.ReadElementText());
            }

            /// <summary>
            /// Index 1 fills formula1 and any other index fills formula2. The text is parsed
            /// relative to row and column, using the condition type and operator already read from
            /// the attributes. After the slot takes the formula, the parser's use of it is
            /// released.
            /// </summary>
            internal void ReadFormula(StyleElementReader reader, int index, int row, int column, string text)
            {
                Worksheet sheet = this.owner.GetWorksheet();
                CalcEngine book = ((CellTable)sheet).GetCalcEngine();
                FormulaCore.FormulaSlot target = index == 1 ? this.formula1 : this.formula2;
                target.SetFormula(book, sheet.borderResolver.ParseFormula(this.conditionType, this.formatOperator, text, index, row, column, true, false, reader.GetDefaultMode()));
                target.GetFormula().ReleaseUse(book);
            }

            /// <summary>
            /// The text attribute is stored as a text formula in formula2, and WriteText writes it
            /// back through TextFormula(). It replaces formula2 directly, without marking the owner
            /// dirty.
            /// </summary>
            private void ReadText(StyleElementReader reader)
            {
                string text = ((XmlPartReader)reader).GetValue();
                Worksheet sheet = this.owner.GetWorksheet();
                꼖 engine = sheet.ckb;
                CalcEngine book = ((CellTable)sheet).GetCalcEngine();
                engine.addressBuffer.SetText(text);
                FormulaCore.Formula2 formula = book.InternAlways(book.CreateText(ref engine.addressBuffer, sheet.ckd));
                this.formula2.SetFormula(book, formula);
            }

            /// <summary>
            /// Each child of the extension list is handed to a reader state that holds this rule.
            /// </summary>
            private void ReadExtensionList(StyleElementReader reader)
            {
                ExtensionReader extension = new ExtensionReader();
                extension.reader = reader;
                extension.rule = this;
                extension.reader.ReadChildren(new SimpleCallback(extension.OnExtElement));
            }

            /// <summary>
            /// Writes one cfRule element. type always comes first. dxfId appears only with a style,
            /// and priority always follows. stopIfTrue appears only when true. operator, timePeriod
            /// and text are written only for the types that use them.
            /// </summary>
            internal void WriteRule(XmlPartWriter writer, ConditionFlags flags, int row, int column)
            {
                writer.WriteStartElement("cfRule");
                this.WriteType(writer);
                if (null != this.dxfStyle)
                    writer.WriteIntAttribute("dxfId", this.dxfStyle.GetIndex());
                writer.WriteIntAttribute("priority", this.priority);
                if (this.stopIfTrue)
                    writer.WriteBoolAttribute("stopIfTrue", this.stopIfTrue);
                this.WriteOperator(writer);
                this.WriteTimePeriod(writer);
                this.WriteText(writer);
                // CellValue writes formula1, plus formula2 only for Between and NotBetween. The
                // listed types write formula1 alone, and any other type, such as Top10, writes no
                // formula. Example: a CellValue rule with operator Greater writes one formula
                // element even if formula2 holds a formula.
                switch (this.conditionType)
                {
                    case FormatConditionType.CellValue:
                        this.WriteFormula(writer, this.formula1, null, "formula", row, column);
                        switch (this.formatOperator)
                        {
                            case FormatConditionOperator.Between:
                            case FormatConditionOperator.NotBetween:
                                this.WriteFormula(writer, this.formula2, null, "formula", row, column);
                                break;
                        }
                        break;
                    case FormatConditionType.Expression:
                    case FormatConditionType.ColorScale:
                    case FormatConditionType.Databar:
                    case FormatConditionType.IconSets:
                    case FormatConditionType.TextString:
                    case FormatConditionType.BlanksCondition:
                    case FormatConditionType.TimePeriod:
                    case FormatConditionType.NoBlanksCondition:
                    case FormatConditionType.ErrorsCondition:
                    case FormatConditionType.NoErrorsCondition:
                        this.WriteFormula(writer, this.formula1, null, "formula", row, column);
                        break;
                }
                // The handler writes its own child content here, after the formulas and before any
                // extLst.
                if (null != this.ruleHandler)
                    this.ruleHandler.OnBeforeSave(writer);
                // With the Extension flag, the rule carries an ext entry whose x14 id comes from
                // GetOrCreateId(). WriteExtensionRule writes the value from that call as its id
                // attribute.
                if ((flags & ConditionFlags.Extension) != 0)
                {
                    writer.WriteStartElement("extLst");
                    writer.WriteStartElement("ext");
                    writer.GetXmlWriter().WriteAttributeString("xmlns", "x14", (string)null, OpenXmlPackage.X14Namespace);
                    writer.WriteAttribute("uri", "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}");
                    writer.WriteTextElement("x14", "id", this.GetOrCreateId());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            /// <summary>
            /// Writes the x14 form of the rule. The full attribute set is written only when flags
            /// equals Extension exactly; any other value writes just type and id. Text rules write
            /// both formulas as xm:f followed by their style inline. Color scales, data bars and
            /// icon sets add activePresent and formula1 only in the full form, then always let the
            /// handler write its part.
            /// </summary>
            internal void WriteExtensionRule(XmlPartWriter writer, ConditionFlags flags, int row, int column)
            {
                writer.WriteStartElement("x14", "cfRule");
                this.WriteType(writer);
                bool flag = flags == ConditionFlags.Extension;
                if (flag)
                {
                    writer.WriteIntAttribute("priority", this.priority);
                    if (this.stopIfTrue)
                        writer.WriteBoolAttribute("stopIfTrue", this.stopIfTrue);
                    this.WriteOperator(writer);
                    this.WriteTimePeriod(writer);
                }
                writer.WriteAttribute("id", this.GetOrCreateId());
                switch (this.conditionType)
                {
                    case FormatConditionType.TextString:
                        this.WriteFormula(writer, this.formula1, "xm", "f", row, column);
                        this.WriteFormula(writer, this.formula2, "xm", "f", row, column);
                        if (this.dxfStyle != null)
                        {
                            this.dxfStyle.WriteXml(writer, "x14");
                            break;
                        }
                        break;
                    case FormatConditionType.ColorScale:
                    case FormatConditionType.Databar:
                    case FormatConditionType.IconSets:
                        if (flag)
                        {
                            if (this.formula1.GetFormula() != null)
                                writer.WriteBoolAttribute("activePresent", true);
                            this.WriteFormula(writer, this.formula1, "xm", "f", row, column);
                        }
                        // SetConditionType gives these three types a handler, so ruleHandler is
                        // set here whenever the type was assigned through it.
                        this.ruleHandler.OnAfterSave(writer);
                        break;
                }
                writer.WriteEndElement();
            }

            /// <summary>
            /// The inverse of ReadType. A text rule takes its name from containsOperator, with
            /// containsText as the default. A unique-value rule takes its name from the handler's
            /// setting. CellValue and any type not listed fall to cellIs.
            /// </summary>
            private void WriteType(XmlPartWriter writer)
            {
                string str;
                switch (this.conditionType)
                {
                    case FormatConditionType.Expression:
                        str = "expression";
                        break;
                    case FormatConditionType.TextString:
                        switch (this.containsOperator)
                        {
                            case ContainsOperator.BeginsWith:
                                str = "beginsWith";
                                break;
                            case ContainsOperator.EndsWith:
                                str = "endsWith";
                                break;
                            case ContainsOperator.DoesNotContain:
                                str = "notContainsText";
                                break;
                            default:
                                str = "containsText";
                                break;
                        }
                        break;
                    case FormatConditionType.ErrorsCondition:
                        str = "containsErrors";
                        break;
                    case FormatConditionType.NoErrorsCondition:
                        str = "notContainsErrors";
                        break;
                    case FormatConditionType.BlanksCondition:
                        str = "containsBlanks";
                        break;
                    case FormatConditionType.NoBlanksCondition:
                        str = "notContainsBlanks";
                        break;
                    case FormatConditionType.TimePeriod:
                        str = "timePeriod";
                        break;
                    case FormatConditionType.AboveAverageCondition:
                        str = "aboveAverage";
                        break;
                    case FormatConditionType.ColorScale:
                        str = "colorScale";
                        break;
                    case FormatConditionType.Databar:
                        str = "dataBar";
                        break;
                    case FormatConditionType.IconSets:
                        str = "iconSet";
                        break;
                    case FormatConditionType.Top10:
                        str = "top10";
                        break;
                    case FormatConditionType.UniqueValues:
                        str = this.UniqueSettings().GetDupeUnique() != DupeUnique.Duplicate ? "uniqueValues" : "duplicateValues";
                        break;
                    default:
                        str = "cellIs";
                        break;
                }
                writer.WriteAttribute("type", str);
            }

            /// <summary>
            /// Only CellValue and TextString rules get an operator attribute; for any other type
            /// Str stays null and nothing is written. NotBetween, and any comparison not listed,
            /// writes notBetween.
            /// </summary>
            private void WriteOperator(XmlPartWriter writer)
            {
                string Str = null;
                switch (this.conditionType)
                {
                    case FormatConditionType.CellValue:
                        switch (this.formatOperator)
                        {
                            case FormatConditionOperator.Less:
                                Str = "lessThan";
                                break;
                            case FormatConditionOperator.LessEqual:
                                Str = "lessThanOrEqual";
                                break;
                            case FormatConditionOperator.Equal:
                                Str = "equal";
                                break;
                            case FormatConditionOperator.NotEqual:
                                Str = "notEqual";
                                break;
                            case FormatConditionOperator.GreaterEqual:
                                Str = "greaterThanOrEqual";
                                break;
                            case FormatConditionOperator.Greater:
                                Str = "greaterThan";
                                break;
                            case FormatConditionOperator.Between:
                                Str = "between";
                                break;
                            default:
                                Str = "notBetween";
                                break;
                        }
                        break;
                    // The text operator names differ from the type names WriteType uses.
                    // DoesNotContain writes notContains here but notContainsText as the type.
                    // ReadOperator and ReadType accept each form in its own place.
                    case FormatConditionType.TextString:
                        switch (this.containsOperator)
                        {
                            default:
                                Str = "containsText";
                                break;
                            case ContainsOperator.BeginsWith:
                                Str = "beginsWith";
                                break;
                            case ContainsOperator.EndsWith:
                                Str = "endsWith";
                                break;
                            case ContainsOperator.DoesNotContain:
                                Str = "notContains";
                                break;
                        }
                        break;
                }
                if (Str == null)
                    return;
                writer.WriteAttribute("operator", Str);
            }

            /// <summary>
            /// Written only for TimePeriod rules. Yesterday, and any value not listed, writes
            /// yesterday.
            /// </summary>
            private void WriteTimePeriod(XmlPartWriter writer)
            {
                string Str = null;
                if (this.conditionType == FormatConditionType.TimePeriod)
                {
                    switch (this.timePeriod)
                    {
                        case TimePeriods.Last7Days:
                            Str = "last7Days";
                            break;
                        case TimePeriods.LastMonth:
                            Str = "lastMonth";
                            break;
                        case TimePeriods.LastWeek:
                            Str = "lastWeek";
                            break;
                        case TimePeriods.NextMonth:
                            Str = "nextMonth";
                            break;
                        case TimePeriods.NextWeek:
                            Str = "nextWeek";
                            break;
                        case TimePeriods.ThisMonth:
                            Str = "thisMonth";
                            break;
                        case TimePeriods.ThisWeek:
                            Str = "thisWeek";
                            break;
                        case TimePeriods.Today:
                            Str = "today";
                            break;
                        case TimePeriods.Tomorrow:
                            Str = "tomorrow";
                            break;
                        default:
                            Str = "yesterday";
                            break;
                    }
                }
                if (Str == null)
                    return;
                writer.WriteAttribute("timePeriod", Str);
            }

            /// <summary>
            /// An empty slot writes no element. Otherwise the formula is formatted relative to the
            /// given anchor cell and written under the given prefix and name.
            /// </summary>
            private void WriteFormula(XmlPartWriter writer, FormulaCore.FormulaSlot holder, string prefix, string localName, int row, int column)
            {
                FormulaCore.Formula2 formula = holder.GetFormula();
                if (null == formula)
                    return;
                EscapedNameBuffer Str = this.FormatFormula(formula, row, column, true);
                writer.WriteBufferElement(prefix, localName, ref Str);
            }

            /// <summary>
            /// Only text rules carry a text attribute, taken from TextFormula().
            /// </summary>
            private void WriteText(XmlPartWriter writer)
            {
                if (this.conditionType != FormatConditionType.TextString)
                    return;
                EscapedNameBuffer Str = this.TextFormula();
                writer.WriteBufferAttribute("text", ref Str);
            }

            /// <summary>
            /// Reads a 7-bit color index and a 4-bit line style from packed words at the given
            /// shifts. Color indices below 8 or at 64 and above become 64. Example: colors = 404
            /// gives index 20 at shift 0 and index 3 at shift 7, and 3 is below 8 so it becomes 64.
            /// </summary>
            private static BorderLine CreateBorder(int colors, int colorShift, int styles, int styleShift)
            {
                int index = colors >> colorShift & 127;
                if (index < 8 || index >= 64)
                    index = 64;
                return new BorderLine((BorderLineStyle)(styles >> styleShift & 15), ColorSpec.FromPaletteIndex(index));
            }

            /// <summary>
            /// Produces the token stream for one formula when a rule is written as a binary record.
            /// </summary>
            private void GetFormulaTokens(out FormulaCore.FormulaTokens.TokenWriter tokens, FormulaCore.Formula2 formula, BiffRecordStream writer)
            {
                // A null formula gives an empty token list. A formula is compiled at the record's
                // mark, the first area's top left cell, where the reader parses it again.
                if (null != formula)
                {
                    FormulaCore.FormulaTokens.TokenWriter unused;
                    ((CellTable)this.owner.GetWorksheet()).GetCalcEngine().Compile(writer.Mark, writer.Limit, formula, false, true, out tokens, out unused);
                }
                else
                    tokens = new FormulaCore.FormulaTokens.TokenWriter();
            }

            /// <summary>
            /// Reads the fields in stream order: type byte, operator byte, the two formula token
            /// sizes, a 32-bit option word and two skipped bytes. Then come optional font, border
            /// and pattern blocks, each present only when its option bit is set, and finally the
            /// formula tokens. No priority is read, so AssignPriority supplies one, and stopIfTrue
            /// is always set.
            /// </summary>
            private void ReadBinary(BiffRecordStream record)
            {
                this.SetConditionType((FormatConditionType)((BiffStreamBase)record).ReadByte());
                this.formatOperator = (FormatConditionOperator)((BiffStreamBase)record).ReadByte();
                this.AssignPriority();
                this.stopIfTrue = true;
                int firstSize = ((BiffStreamBase)record).ReadUInt16();
                int secondSize = ((BiffStreamBase)record).ReadUInt16();
                uint options = ((BiffStreamBase)record).ReadUInt32();
                record.Skip(2);
                // Font block. Inside it, a cleared "modified" bit means the matching value is
                // used, so each test is inverted. Bold is taken as a weight of 700 or more.
                if ((options & 67108864u) != 0)
                {
                    record.Skip(64);
                    ((BiffStreamBase)record).ReadInt32();
                    int fontOptions = ((BiffStreamBase)record).ReadInt32();
                    bool italic = (fontOptions & 2) != 0;
                    bool strikethrough = (fontOptions & 128) != 0;
                    bool bold = ((BiffStreamBase)record).ReadInt16() >= 700;
                    ((BiffStreamBase)record).ReadUInt16();
                    UnderlineStyle underlineStyle = (UnderlineStyle)(((BiffStreamBase)record).ReadInt32() & 3);
                    int colorIndex = ((BiffStreamBase)record).ReadInt32();
                    record.Skip(4);
                    int modifiedOptions = ((BiffStreamBase)record).ReadInt32();
                    bool styleSet = (modifiedOptions & 2) == 0;
                    bool strikethroughSet = (modifiedOptions & 128) == 0;
                    record.Skip(4);
                    bool underlineSet = ((BiffStreamBase)record).ReadInt32() == 0;
                    record.Skip(16);
                    ((BiffStreamBase)record).ReadUInt16();
                    FontRecord font = this.GetOrCreateFont();
                    if (styleSet)
                    {
                        font.SetBold(bold);
                        font.SetItalic(italic);
                        font.SetBoldSet(true);
                        font.SetItalicSet(true);
                    }
                    if (strikethroughSet)
                    {
                        font.SetStrikethrough(strikethrough);
                        font.SetStrikethroughSet(true);
                    }
                    if (underlineSet)
                    {
                        font.SetUnderline(underlineStyle);
                        font.SetUnderlineSet(true);
                    }
                    // A color index of -1 leaves the font color unset. Indices outside 8 to 63
                    // become 64, the same rule CreateBorder uses.
                    if (colorIndex != -1)
                    {
                        if (colorIndex < 8 || colorIndex > 63)
                            colorIndex = 64;
                        font.SetColor(ColorSpec.FromPaletteIndex(colorIndex));
                        font.SetColorSet(true);
                    }
                }
                // Border block: four 4-bit line styles in a 16-bit word and four 7-bit colors in a
                // 32-bit word. A side is applied only when its option bit is clear. The shifts are
                // left 0/0, right 7/4, top 16/8 and bottom 23/12 for color and style.
                if ((options & 268435456u) != 0)
                {
                    int lineStyles = ((BiffStreamBase)record).ReadUInt16();
                    int lineColors = ((BiffStreamBase)record).ReadInt32();
                    record.Skip(2);
                    CellBorderSet borders = this.GetOrCreateBorders();
                    if ((options & 1024u) == 0)
                    {
                        borders[0] = CreateBorder(lineColors, 0, lineStyles, 0);
                        borders.SetHasLeft(true);
                    }
                    if ((options & 2048u) == 0)
                    {
                        borders[1] = CreateBorder(lineColors, 7, lineStyles, 4);
                        borders.SetHasRight(true);
                    }
                    if ((options & 4096u) == 0)
                    {
                        borders[2] = CreateBorder(lineColors, 16, lineStyles, 8);
                        borders.SetHasTop(true);
                    }
                    if ((options & 8192u) == 0)
                    {
                        borders[3] = CreateBorder(lineColors, 23, lineStyles, 12);
                        borders.SetHasBottom(true);
                    }
                }
                // Pattern block. The pattern comes from bits 10 to 15 of the first word.
                // Background and foreground color indices come from bits 7 to 13 and 0 to 6 of the
                // second. Each part is applied only when its option bit is clear. Example:
                // colorBits = 1162 gives background 9 and foreground 10.
                if ((options & 536870912u) != 0)
                {
                    int patternBits = ((BiffStreamBase)record).ReadUInt16();
                    int colorBits = ((BiffStreamBase)record).ReadInt16();
                    Fill fill = this.GetOrCreateFill();
                    if ((options & 65536u) == 0)
                    {
                        fill.SetPattern((Pattern)(patternBits >> 10 & 63));
                        fill.SetPatternSet(true);
                    }
                    if ((options & 262144u) == 0)
                    {
                        int backColor = (colorBits & 16256) >> 7;
                        // Background indices above 63 become 65, while foreground indices above 63
                        // become 64 below.
                        if (backColor > 63)
                            backColor = 65;
                        fill.SetColor(ColorSpec.FromPaletteIndex(backColor));
                        fill.SetColorSet(true);
                    }
                    if ((options & 131072u) == 0)
                    {
                        int foreColor = colorBits & 127;
                        if (foreColor > 63)
                            foreColor = 64;
                        fill.SetPatternColor(ColorSpec.FromPaletteIndex(foreColor));
                        fill.SetPatternColorSet(true);
                    }
                }
                // Interning runs only after the font, border and fill blocks have all been
                // applied, so it sees the finished style.
                if (null != this.dxfStyle)
                    this.InternStyle();
                // Formula tokens follow the blocks, with formula1 first. A size of zero means the
                // slot is left as it was. Both are parsed in the record's current context.
                CalcEngine engine = record.Workbook.ḥ();
                if (firstSize != 0)
                    this.formula1.SetFormula(engine, engine.ParseFormula(firstSize, record, (FormulaCore.ExternalName)null, false, false, FormulaScope.Default, record.CurrentContext, false, true, false, false));
                if (secondSize == 0)
                    return;
                this.formula2.SetFormula(engine, engine.ParseFormula(secondSize, record, (FormulaCore.ExternalName)null, false, false, FormulaScope.Default, record.CurrentContext, false, true, false, false));
            }
        }
    }
}
