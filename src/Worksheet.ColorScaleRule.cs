/*
 * Implements two conditional-format rules, a color scale and a data bar, along with the color slot
 * both of them use. A color slot holds a color, or follows another slot's color while it has a
 * parent. A color scale keeps two or three criteria, each pairing a threshold with a color. When a
 * cell holds a number, AppliesTo2 resolves the thresholds, finds the segment the number falls in
 * and blends that segment's end colors into the context; ApplyFill later copies that color into
 * the fill. Criteria are built lazily with defaults based on their position and are discarded
 * whenever the color count changes. Both rules read and write their XML form, copy from and
 * compare with another rule of the same type, and raise a change on the owning format after each
 * real edit; the data bar links its negative colors to the positive ones while the matching "same
 * as positive" flag is set.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class Worksheet : CellTable, IWorksheet, ISheet, IPrintable, IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, ITabColorOwner, ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
    internal partial class RuleComparer : IComparer<RuleComparer.ConditionalFormat>
    {
        internal partial class ConditionalFormat
        {
            internal abstract partial class ConditionRule2
            {
                /// <summary>Wraps a Color value and possibly inheriting a different value.</summary>
                internal partial class ColorSlot : IColorSlot, IFormatColor
                {
                    /// <summary>
                    /// The getter reads the scheme index of the effective color, which for a shared
                    /// slot is the parent's. The setter keeps the current scaled tint and changes
                    /// only the theme entry, and it goes through SetColor, so it throws while the
                    /// slot is shared.
                    /// </summary>
                    SpreadsheetGear.Themes.ColorSchemeIndex IFormatColor.ThemeColor
                    {
                        get
                        {
                            CheckWorksheet();
                            return EffectiveColor().GetSchemeIndex();
                        }
                        set
                        {
                            CheckWorksheet();
                            SetColor(ColorSpec.FromTheme(value, EffectiveColor().GetScaledTint()));
                        }
                    }

                    /// <summary>
                    /// The getter reports the tint of the effective color. The setter acts only
                    /// when the effective color is a theme color; for any other kind the assigned
                    /// value is dropped without an error. The value is passed through
                    /// ColorSpec.ScaleTint and truncated to int before the new theme color is
                    /// built.
                    /// </summary>
                    double IFormatColor.TintAndShade
                    {
                        get
                        {
                            CheckWorksheet();
                            return EffectiveColor().GetTint();
                        }
                        set
                        {
                            CheckWorksheet();
                            if (EffectiveColor().GetKind() == ColorSpec.ColorKind.Theme)
                                SetColor(ColorSpec.FromTheme(EffectiveColor().GetSchemeIndex(), (int)ColorSpec.ScaleTint(value)));
                        }
                    }

                    /// <summary>
                    /// Returns the effective color, so for a shared slot callers see the parent's
                    /// color rather than this slot's own stored field.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    ColorSpec IColorSlot.GetStoredColor() { return EffectiveColor(); }
                    /// <summary>
                    /// Routes through SetColor, so it throws while the slot is shared and raises no
                    /// change when the value is equal to the stored one.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    void IColorSlot.SetStoredColor(ColorSpec value)
                    {
                        CheckWorksheet();
                        SetColor(value);
                    }

                    /// <summary>Gets the internal value.</summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    internal ColorSlot GetParentColor() { return parentRule; }
                    /// <summary>Sets the internal value.</summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    internal void SetParentColor(ColorSlot value)
                    {
                        // Only a real change of parent does anything. When a shared slot is
                        // unlinked (value null), the parent's effective color is copied into this
                        // slot first, so the shown color stays the same instead of falling back to
                        // whatever was stored before sharing. Moving straight from one parent to
                        // another leaves the stored field untouched.
                        if (parentRule != value)
                        {
                            if (IsShared() && value == null)
                                color = parentRule.EffectiveColor();
                            parentRule = value;
                        }
                    }

                    /// <summary>Internal use.</summary>
                    internal void CopyFrom(ColorSlot other)
                    {
                        // Copies only the raw stored field; the parent link is left as it is, so a
                        // shared slot keeps showing its parent's color after the copy.
                        color = other.color;
                    }

                    /// <summary>Internal use.</summary>
                    internal bool IsSameAs(ColorSlot other)
                    {
                        // Compares the raw stored fields and ignores parent links, so two shared
                        // slots that show the same parent color but hold different stored colors
                        // compare unequal.
                        return ColorSpec.AreEqual(color, other.color);
                    }

                    /// <summary>Overrides GetHashCode()</summary>
                    public override int GetHashCode()
                    {
                        // Hashes the same raw field that IsSameAs compares, so slots that compare
                        // equal always hash equal.
                        return HashHelper.Combine(color.GetHashCode());
                    }

                    /// <summary>Returns the Color.</summary>
                    internal Color GetColor()
                    {
                        // Resolves the effective color to a display color using the workbook
                        // returned by GetSettings.
                        return EffectiveColor().GetDisplayColor(GetSettings(), false);
                    }

                    /// <summary>Internal use.</summary>
                    internal void Read(StyleElementReader reader)
                    {
                        // Loading replaces the stored color and drops any parent link, so after a
                        // read the slot is independent and shows exactly the color that was read.
                        color = reader.ReadColor(false, false);
                        parentRule = null;
                    }

                    internal void Write(XmlPartWriter writer, string ns, string name)
                    {
                        // Writes the raw stored field, not the effective color, so a shared slot
                        // writes its own stored value.
                        writer.WriteColorElement(ns, name, color, false);
                    }

                    /// <summary>
                    /// Follows parent links until it reaches an unshared slot; for example, a
                    /// linked negative bar color returns the bar color slot's own stored color.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    private ColorSpec EffectiveColor()
                    {
                        if (!IsShared())
                            return color;
                        return parentRule.EffectiveColor();
                    }

                    [System.Runtime.CompilerServices.SpecialName]
                    private ConditionalFormat GetFormat()
                    {
                        // The owner rule leads to its conditional format, and the settings,
                        // worksheet and change notification below are all reached through that
                        // format.
                        return owner.GetOwner();
                    }

                    /// <summary>
                    /// A slot is shared exactly when it has a parent; SetColor and EffectiveColor
                    /// both branch on this.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    private bool IsShared() { return parentRule != null; }

                    [System.Runtime.CompilerServices.SpecialName]
                    private Workbook GetSettings() { return GetFormat().GetSettings(); }

                    [System.Runtime.CompilerServices.SpecialName]
                    private Worksheet GetWorksheet() { return GetFormat().GetWorksheet(); }

                    /// <summary>
                    /// Called first by each public getter and setter above, which hands the check
                    /// to the owning worksheet before any color is read or changed.
                    /// </summary>
                    private void CheckWorksheet() { GetWorksheet().cjl(); }
                    private void NotifyChanged() { GetFormat().RaiseChange(); }

                    private void SetColor(ColorSpec value)
                    {
                        // Writes are refused while shared; a caller must unlink first, as
                        // DataBarRule does through UpdateSharedColors when a negative color type
                        // becomes Color.
                        if (IsShared())
                            throw new InvalidOperationException("Cannot set color that is shared.");
                        // An equal color changes nothing and raises no event; only a differing
                        // value is stored and then reported through NotifyChanged.
                        if (ColorSpec.AreDifferent(color, value))
                        {
                            color = value;
                            NotifyChanged();
                        }
                    }
                }

                /// <summary>Color scales.</summary>
                [System.Reflection.DefaultMember("Item")]
                internal class ColorScaleRule : ConditionRule2, IColorScale, IColorScaleCriteria
                {
                    /// <summary>
                    /// Number of color stops. It is 2 for a new rule, and Read accepts only 2 or 3.
                    /// It sets how many default criteria are built and which index counts as the
                    /// maximum.
                    /// </summary>
                    private int colorCount;
                    /// <summary>
                    /// Built lazily: null on a new rule and after ResetColorCount, and filled by
                    /// EnsureCriteria with colorCount default criteria on first use.
                    /// </summary>
                    private FastList<ColorScaleCriterion> criteria;
                    /// <summary>
                    /// Starts true and is only copied, compared and hashed in the code here.
                    /// </summary>
                    private bool hasDefaultOrder;

                    /// <summary>
                    /// A new rule has two colors and no criteria; the default criteria appear on
                    /// first access.
                    /// </summary>
                    internal ColorScaleRule(ConditionalFormat format) : base(format)
                    {
                        hasDefaultOrder = true;
                        colorCount = 2;
                    }
                    /// <summary>
                    /// The rule itself serves as its own criteria collection.
                    /// </summary>
                    IColorScaleCriteria IColorScale.ColorScaleCriteria { get { return this; } }
                    /// <summary>
                    /// The getter returns the formula text relative to the top-left cell of the
                    /// format's range. The setter applies the text over the whole range and then
                    /// raises a change.
                    /// </summary>
                    string IColorScale.Formula
                    {
                        get
                        {
                            base.CheckAccess();
                            GridRect range = base.GetOwner().Range2();
                            return base.GetOwner().GetScaleFormulaText(range.MinRow, range.MinColumn);
                        }
                        set
                        {
                            base.CheckAccess();
                            CellRange target = base.GetOwner().Range();
                            base.GetOwner().SetFormulas(value, (string)null, target);
                            base.RaiseChange();
                        }
                    }

                    IColorScaleCriterion IColorScaleCriteria.this[int index]
                    {
                        get
                        {
                            base.CheckAccess();
                            // The bound comes from CriteriaCount, which builds the defaults first,
                            // so indexes 0 to colorCount-1 are valid even on a fresh rule; on a
                            // new two-color rule, index 2 throws IndexOutOfRangeException.
                            if (index < 0 || index >= CriteriaCount())
                                throw new IndexOutOfRangeException("Invalid criterion index.");
                            return GetCriterion(index);
                        }
                    }

                    /// <summary>
                    /// Reading Count also forces the default criteria into existence.
                    /// </summary>
                    int IColorScaleCriteria.Count { get { base.CheckAccess(); return CriteriaCount(); } }

                    /// <summary>Internal use.</summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    internal int GetColorCount() { return colorCount; }
                    /// <summary>Internal use.</summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    internal void SetColorCount(int value)
                    {
                        base.CheckAccess();
                        // Setting the same count does nothing. A new count discards the criteria
                        // so they are rebuilt with defaults for the new layout, and one change is
                        // raised. The value is not range-checked here.
                        if (colorCount != value)
                        {
                            ResetColorCount(value);
                            base.RaiseChange();
                        }
                    }

                    [System.Runtime.CompilerServices.SpecialName]
                    internal override ConditionFlags GetFormatType() { return ConditionFlags.Standard; }

                    [System.Runtime.CompilerServices.SpecialName]
                    internal override bool IsActive()
                    {
                        // Reports true as soon as any criterion's DependsOnCells does; it returns
                        // false only when none do.
                        for (int i = 0; i < CriteriaCount(); i++)
                            if (criteria.GetItem(i).DependsOnCells())
                                return true;
                        return false;
                    }

                    internal override void CopyFrom(ConditionRule2 rule, FormulaCore.CopyContext context)
                    {
                        // The cast expects another ColorScaleRule; any other rule type throws
                        // InvalidCastException. The same holds for the other overrides that take a
                        // ConditionRule2.
                        var other = (ColorScaleRule)rule;
                        // The count is set before the new criteria are built, so each criterion is
                        // constructed with the copied count's min, middle or max role; its
                        // defaults are then overwritten by CopyFrom.
                        ResetColorCount(other.colorCount);
                        hasDefaultOrder = other.hasDefaultOrder;
                        var size = other.CriteriaCount();
                        criteria = new FastList<ColorScaleCriterion>(size);
                        for (int i = 0; i < size; i++)
                        {
                            var criterion = new ColorScaleCriterion(this, i, false);
                            criterion.CopyFrom(other.GetCriterion(i), context);
                            criteria.Add(criterion);
                        }
                    }

                    internal override bool IsSameAs(ConditionRule2 rule)
                    {
                        var other = (ColorScaleRule)rule;
                        // Equality needs the same order flag and color count, then the same number
                        // of criteria, then each criterion matching its counterpart at the same
                        // index; the first mismatch returns false.
                        if (hasDefaultOrder == other.hasDefaultOrder && colorCount == other.colorCount)
                        {
                            int size = CriteriaCount();
                            int otherSize = other.CriteriaCount();
                            if (size == otherSize)
                            {
                                for (int i = 0; i < size; i++)
                                {
                                    if (!criteria.GetItem(i).IsSameAs(other.criteria.GetItem(i)))
                                        return false;
                                }
                                return true;
                            }
                        }
                        return false;
                    }

                    /// <summary>Overrides GetHashCode()</summary>
                    public override int GetHashCode()
                    {
                        // The order flag maps to 3 or 2. Criterion hashes are folded in index
                        // order, so the same criteria in a different order hash differently.
                        int result = HashHelper.Combine(CriteriaCount(), colorCount, hasDefaultOrder ? 3 : 2);
                        int size = CriteriaCount();
                        for (int i = 0; i < size; i++)
                            result = HashHelper.Combine(result, criteria.GetItem(i).GetHashCode());
                        return result;
                    }

                    /// <summary>
                    /// Only cells holding a number can match; TryGetNumber failing, or any
                    /// threshold that cannot be resolved, makes the rule not apply. On success the
                    /// chosen color is left in context.color for ApplyFill.
                    /// </summary>
                    internal override bool AppliesTo2(CellContext context)
                    {
                        int row = context.GetRow();
                        int column = context.GetColumn();
                        double value = 0.0;
                        if (TryGetNumber(row, column, ref value))
                        {
                            EnsureCriteria();
                            double minValue, maxValue;
                            Color minColor;
                            // Points 0 and 1 are read first as the lower and upper bounds; with
                            // three colors, point 1 is turned into the middle point further down.
                            if (!GetPoint(0, row, column, value, out minValue, out minColor))
                                return false;
                            Color maxColor;
                            if (!GetPoint(1, row, column, value, out maxValue, out maxColor))
                                return false;
                            // Only the bound values are put in order here; minColor and maxColor
                            // stay with criteria 0 and 1.
                            if (minValue > maxValue)
                            {
                                double swap = minValue;
                                minValue = maxValue;
                                maxValue = swap;
                            }
                            // With three colors, point 1 becomes the middle and point 2 the new
                            // upper bound, and two swaps order them. For example, resolved values
                            // 0, 80 and 50 give mid 80 and max 50, which swap to mid 50 and max
                            // 80.
                            if (colorCount == 3)
                            {
                                double midValue = maxValue;
                                Color midColor = maxColor;
                                if (!GetPoint(2, row, column, value, out maxValue, out maxColor))
                                    return false;
                                if (midValue > maxValue)
                                {
                                    double swap = midValue;
                                    midValue = maxValue;
                                    maxValue = swap;
                                }
                                if (midValue < minValue)
                                {
                                    double swap = midValue;
                                    midValue = minValue;
                                    minValue = swap;
                                }
                                // Picks the segment holding the value. With min 0, mid 50, max 100
                                // and value 75, the last branch gives the segment 50 to 100,
                                // starting at the middle color. Value -5 collapses both bounds to
                                // 0 with the minimum color. When all bounds are equal, the middle
                                // point is ignored.
                                if (minValue < maxValue)
                                {
                                    if (value <= minValue)
                                    {
                                        maxValue = minValue;
                                        maxColor = minColor;
                                    }
                                    else if (value < midValue)
                                    {
                                        maxValue = midValue;
                                        maxColor = midColor;
                                    }
                                    else
                                    {
                                        minValue = midValue;
                                        minColor = midColor;
                                    }
                                }
                            }
                            // The upper bound is tested first, so when both bounds are equal a
                            // matching value takes the upper color. A value at or below the lower
                            // bound takes the lower color, and anything strictly between is
                            // blended.
                            if (value >= maxValue)
                                context.color = maxColor;
                            else if (value <= minValue)
                                context.color = minColor;
                            else
                            {
                                // The weight is the fraction of the way from the lower to the
                                // upper bound. Value 25 between 0 and 100 gives 0.25, so a red
                                // channel running from 0 to 200 becomes 50. The divisor cannot be
                                // zero here, because the value lies strictly between the bounds.
                                double weight = (value - minValue) / (maxValue - minValue);
                                int r = Interpolate((int)minColor.R, (int)maxColor.R, weight);
                                int g = Interpolate((int)minColor.G, (int)maxColor.G, weight);
                                int b = Interpolate((int)minColor.B, (int)maxColor.B, weight);
                                context.color = Color.FromArgb(r, g, b);
                            }
                            return true;
                        }
                        return false;
                    }

                    /// <summary>
                    /// Linear blend, truncated toward zero by the int cast: from 255 to 0 at weight
                    /// 0.5 gives 127.5, which becomes 127.
                    /// </summary>
                    private int Interpolate(int from, int to, double weight)
                    {
                        return (int)(from + (to - from) * weight);
                    }

                    /// <summary>
                    /// The color is read before the threshold is resolved, so it is assigned even
                    /// when TryResolve fails; the caller then returns false and drops it.
                    /// </summary>
                    private bool GetPoint(int index, int row, int column, double value, out double pointValue, out Color pointColor)
                    {
                        ColorScaleCriterion criterion = criteria.GetItem(index);
                        pointColor = criterion.GetColor();
                        return criterion.TryResolve(this, row, column, value, out pointValue);
                    }

                    /// <summary>
                    /// Uses the color that a successful AppliesTo2 left in the context, so
                    /// AppliesTo2 must run first. A set Pattern bit forces a solid pattern and
                    /// stays set; a set Color bit is filled from the context and then cleared.
                    /// </summary>
                    internal void ApplyFill(CellContext context, ref Fill.FillFlags flags, ref Pattern pattern, ref Color color)
                    {
                        if ((flags & Fill.FillFlags.Pattern) != 0)
                            pattern = Pattern.Solid;
                        if ((flags & Fill.FillFlags.Color) != 0)
                        {
                            color = context.color;
                            flags &= ~Fill.FillFlags.Color;
                        }
                    }

                    internal override void Detach()
                    {
                        // Criterion formulas are cleared before the base rule detaches.
                        DetachCriteria();
                        base.Detach();
                    }

                    private void DetachCriteria()
                    {
                        // A null list means there are no formulas to clear; otherwise each
                        // criterion's formula is cleared.
                        if (criteria != null)
                            for (int size = criteria.GetCount(), i = 0; i < size; i++)
                                criteria.GetItem(i).ClearFormula();
                    }

                    /// <summary>
                    /// Raises no change itself; SetColorCount and CopyFrom call it. Passing the
                    /// current count keeps the existing criteria and any edits made to them.
                    /// </summary>
                    internal void ResetColorCount(int count)
                    {
                        if (count != colorCount)
                        {
                            DetachCriteria();
                            criteria = null;
                            colorCount = count;
                        }
                    }

                    internal void Read(StyleElementReader reader)
                    {
                        // The element may carry no attributes; the first attribute found throws a
                        // corrupt-file error.
                        reader.ForEachAttribute(new SimpleCallback(delegate
                        {
                            reader.CurrentLocalName();
                            reader.ThrowCorrupt();
                        }));
                        // Criteria are filled from an empty list in document order.
                        criteria = new FastList<ColorScaleCriterion>();
                        int minCriteriaCount = 2;
                        int maxCriteriaCount = 3;
                        int cfvoIndex = 0;
                        int colorIndex = 0;
                        reader.ReadChildren(new SimpleCallback(delegate
                        {
                            string name = reader.LocalName();
                            switch (name)
                            {
                                case "cfvo":
                                    // At most three cfvo elements are accepted, and a fourth
                                    // throws. Criteria made with fromXml true get a black
                                    // placeholder and no default type, so they do not depend on
                                    // colorCount, which is set only after reading.
                                    if (cfvoIndex < maxCriteriaCount)
                                    {
                                        ColorScaleCriterion item = new ColorScaleCriterion(this, cfvoIndex, true);
                                        criteria.Add(item);
                                        item.ReadValue(reader);
                                        cfvoIndex++;
                                    }
                                    else
                                        reader.ThrowCorrupt();
                                    break;
                                case "color":
                                    // Each color must pair with a cfvo already read. The orders
                                    // cfvo, cfvo, color, color and cfvo, color, cfvo, color both
                                    // pass; a color that comes first throws.
                                    if (colorIndex < cfvoIndex)
                                    {
                                        criteria.GetItem(colorIndex++).ReadColor(reader);
                                    }
                                    else
                                        reader.ThrowCorrupt();
                                    break;
                                default:
                                    reader.ThrowCorrupt();
                                    break;
                            }
                        }));
                        // The result must have 2 or 3 cfvo elements and exactly as many colors;
                        // for example, three cfvo with two colors is corrupt.
                        if (cfvoIndex < minCriteriaCount || cfvoIndex > maxCriteriaCount || cfvoIndex != colorIndex)
                            reader.ThrowCorrupt();
                        // The count is assigned directly, not through ResetColorCount, so the
                        // criteria just read are kept.
                        colorCount = cfvoIndex;
                    }

                    internal void ReadExtension(StyleElementReader reader)
                    {
                        // Extension content for a color scale is skipped whole.
                        reader.SkipElement();
                    }

                    internal override void OnBeforeSave(XmlPartWriter writer)
                    {
                        // Building the criteria first means a rule that was never touched writes
                        // its defaults. All cfvo elements are written before all color elements.
                        EnsureCriteria();
                        writer.WriteStartElement("colorScale");
                        int size = criteria.GetCount();
                        for (int i = 0; i < size; i++)
                            criteria.GetItem(i).WriteCfvo(writer);
                        for (int j = 0; j < size; j++)
                            criteria.GetItem(j).WriteColor(writer);
                        writer.WriteEndElement();
                    }

                    /// <summary>
                    /// Nothing follows the colorScale element, which is already closed in
                    /// OnBeforeSave.
                    /// </summary>
                    internal override void OnAfterSave(XmlPartWriter writer) { }

                    /// <summary>
                    /// Both accessors leave criteria non-null; IsActive and IsSameAs read the list
                    /// directly after calling CriteriaCount and rely on this.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    private int CriteriaCount() { EnsureCriteria(); return criteria.GetCount(); }
                    [System.Runtime.CompilerServices.SpecialName]
                    private ColorScaleCriterion GetCriterion(int index)
                    {
                        EnsureCriteria();
                        return criteria.GetItem(index);
                    }

                    private void EnsureCriteria()
                    {
                        if (criteria == null)
                        {
                            // Creates colorCount default criteria indexed 0 upward, so each one
                            // gets the type, threshold and color for its position.
                            int size = colorCount;
                            criteria = new FastList<ColorScaleCriterion>(size);
                            for (int i = 0; i < size; i++)
                                criteria.Add(new ColorScaleCriterion(this, i, false));
                            // Building defaults marks the owner's owner dirty, even when the build
                            // was triggered only by a getter such as Count.
                            base.GetOwner().Owner().MarkDirty();
                        }
                    }

                    /// <summary>Internal class implementing IColorScaleCriterion.</summary>
                    internal class ColorScaleCriterion : ConditionRule2.ConditionValue, IColorScaleCriterion
                    {
                        /// <summary>
                        /// The parent scale; its current colorCount decides this criterion's min,
                        /// middle or max role.
                        /// </summary>
                        private ColorScaleRule scale;
                        /// <summary>
                        /// This criterion's own color slot. It is created without a parent here, so
                        /// it can be set directly.
                        /// </summary>
                        private ColorSlot formatColor;
                        /// <summary>
                        /// Position within the scale: 0 is the minimum, the last index (1 or 2 by
                        /// count) is the maximum, and any other index is the middle.
                        /// </summary>
                        private int index;

                        internal ColorScaleCriterion(ColorScaleRule scale, int index, bool fromXml)
                        {
                            this.scale = scale;
                            this.index = index;
                            // From XML, only a placeholder color is set, and the type and value
                            // are left for the reader. Otherwise the value type is set before the
                            // threshold, because GetDefaultThreshold reads the current type; for
                            // example, the middle of a three-color scale gets Percentile with
                            // threshold 50.
                            if (fromXml)
                                formatColor = new ColorSlot(scale, ColorSpec.FromRgb(0, 0, 0));
                            else
                            {
                                SetValueTypeRaw(GetDefaultValueType());
                                base.SetThreshold(GetDefaultThreshold());
                                formatColor = new ColorSlot(scale, DefaultColor());
                            }
                        }

                        IFormatColor IColorScaleCriterion.FormatColor { get { return formatColor; } }
                        int IColorScaleCriterion.Index { get { return index; } }
                        SpreadsheetGear.ConditionValueTypes IColorScaleCriterion.Type
                        {
                            get { return base.GetConditionValueType(); }
                            set { base.SetConditionValueType(value); }
                        }

                        object IColorScaleCriterion.Value
                        {
                            get { return base.GetValue(); }
                            set { base.SetValue(value); }
                        }

                        /// <summary>
                        /// Display color of the slot; GetPoint uses it as the color for this point.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        internal Color GetColor() { return formatColor.GetColor(); }
                        /// <summary>Internal use.</summary>
                        internal void CopyFrom(ColorScaleCriterion other, FormulaCore.CopyContext context)
                        {
                            // The index is copied too; CopyFrom on the scale builds each copy at
                            // the same index it came from.
                            index = other.index;
                            formatColor.CopyFrom(other.formatColor);
                            base.CopyValueFrom((ConditionRule2.ConditionValue)other, context);
                        }

                        /// <summary>Internal use.</summary>
                        internal bool IsSameAs(ColorScaleCriterion other)
                        {
                            // Two criteria match only with the same position, the same raw stored
                            // color and the same value settings.
                            return index == other.index && formatColor.IsSameAs(other.formatColor) && base.IsSameValueAs((ConditionRule2.ConditionValue)other);
                        }

                        /// <summary>Overrides GetHashCode()</summary>
                        public override int GetHashCode()
                        {
                            return HashHelper.Combine(base.GetHashCode(), index, formatColor.GetHashCode());
                        }

                        /// <summary>Internal use.</summary>
                        internal void ReadColor(StyleElementReader reader)
                        {
                            formatColor.Read(reader);
                        }

                        internal void WriteColor(XmlPartWriter writer)
                        {
                            formatColor.Write(writer, null, "color");
                        }

                        [System.Runtime.CompilerServices.SpecialName]
                        protected override ConditionalFormat GetRuleOwner()
                        {
                            // The owning conditional format is reached through the parent scale
                            // rule.
                            return ((ConditionRule2)scale).GetOwner();
                        }

                        [System.Runtime.CompilerServices.SpecialName]
                        protected override double GetDefaultThreshold()
                        {
                            // Defaults depend on both the type and the position: Percentile gives
                            // 10 at the minimum, 90 at the maximum and 50 in the middle; Percent
                            // gives 0, 100 and 50; Number gives 0. Any other type keeps the
                            // current threshold.
                            switch (base.GetValueType())
                            {
                                case SpreadsheetGear.ConditionValueTypes.Number:
                                    return 0.0;
                                case SpreadsheetGear.ConditionValueTypes.Percent:
                                    if (IsMaximum())
                                        return 100.0;
                                    if (IsMinimum())
                                        return 0.0;
                                    return 50.0;
                                case SpreadsheetGear.ConditionValueTypes.Percentile:
                                    if (IsMaximum())
                                        return 90.0;
                                    if (IsMinimum())
                                        return 10.0;
                                    return 50.0;
                                default:
                                    return base.GetThreshold();
                            }
                        }

                        [System.Runtime.CompilerServices.SpecialName]
                        protected override SpreadsheetGear.ConditionValueTypes GetDefaultValueType()
                        {
                            // The minimum defaults to LowestValue, the maximum to HighestValue,
                            // and the middle to Percentile.
                            if (IsMaximum())
                                return SpreadsheetGear.ConditionValueTypes.HighestValue;
                            if (IsMinimum())
                                return SpreadsheetGear.ConditionValueTypes.LowestValue;
                            return SpreadsheetGear.ConditionValueTypes.Percentile;
                        }

                        protected override bool IsValidValueType(SpreadsheetGear.ConditionValueTypes type)
                        {
                            // LowestValue is valid only at index 0 and HighestValue only at the
                            // maximum position, so in a three-color scale HighestValue is valid at
                            // index 2 but not at index 1. Types not listed are rejected.
                            switch (type)
                            {
                                case SpreadsheetGear.ConditionValueTypes.LowestValue:
                                    return IsMinimum();
                                case SpreadsheetGear.ConditionValueTypes.HighestValue:
                                    return IsMaximum();
                                case SpreadsheetGear.ConditionValueTypes.Number:
                                case SpreadsheetGear.ConditionValueTypes.Percent:
                                case SpreadsheetGear.ConditionValueTypes.Formula:
                                case SpreadsheetGear.ConditionValueTypes.Percentile:
                                    return true;
                                default:
                                    return false;
                            }
                        }

                        [System.Runtime.CompilerServices.SpecialName]
                        private ColorSpec DefaultColor()
                        {
                            // Three-color scales have distinct defaults for the minimum, middle
                            // and maximum. Two-color scales have no middle, so every index other
                            // than the maximum gets the minimum default.
                            if (IsThreeColor())
                            {
                                if (IsMaximum())
                                    return ColorSpec.FromRgb(0x63, 190, 0x7b);
                                if (IsMinimum())
                                    return ColorSpec.FromRgb(0xf8, 0x69, 0x6b);
                                return ColorSpec.FromRgb(0xff, 0xeb, 0x84);
                            }
                            if (IsMaximum())
                                return ColorSpec.FromRgb(0xff, 0xef, 0x9c);
                            return ColorSpec.FromRgb(0xff, 0x71, 40);
                        }

                        /// <summary>
                        /// The count is read from the scale at each call, so roles shift as soon as
                        /// the count changes; ResetColorCount discards the criteria for that
                        /// reason.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        private bool IsThreeColor() { return scale.colorCount == 3; }
                        [System.Runtime.CompilerServices.SpecialName]
                        private bool IsMinimum() { return index == 0; }
                        /// <summary>
                        /// The maximum is index 2 in a three-color scale and index 1 in a two-color
                        /// scale.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        private bool IsMaximum() { return IsThreeColor() ? index == 2 : index == 1; }
                    }
                }

                /// <summary>DataBar class.</summary>
                internal partial class DataBarRule : ConditionRule2, IDatabar, IDataBarBorder, INegativeBarFormat
                {
                    /// <summary>
                    /// The lower end point of the bar; the second constructor argument is false
                    /// here and true for maxPoint.
                    /// </summary>
                    private BarConditionValue minPoint;
                    private BarConditionValue maxPoint;
                    /// <summary>
                    /// Axis color slot, created black and never shared.
                    /// </summary>
                    private ColorSlot axisColor;
                    private ColorSlot barColor;
                    private ColorSlot borderColor;
                    /// <summary>
                    /// While negativeBarColorSameAsPositive is true, this slot has barColor as its
                    /// parent and cannot be set directly.
                    /// </summary>
                    private ColorSlot negativeColor;
                    /// <summary>
                    /// While negativeBorderColorSameAsPositive is true, this slot has borderColor
                    /// as its parent and cannot be set directly.
                    /// </summary>
                    private ColorSlot negativeBorderColor;
                    private DataBarAxisPosition axisPosition = DataBarAxisPosition.None;
                    /// <summary>
                    /// True means negativeColor follows barColor; UpdateSharedColors keeps the link
                    /// in step with this flag.
                    /// </summary>
                    private bool negativeBarColorSameAsPositive = true;
                    /// <summary>
                    /// True means negativeBorderColor follows borderColor.
                    /// </summary>
                    private bool negativeBorderColorSameAsPositive = true;
                    private bool showValue = true;
                    private bool border;
                    private bool gradient = true;
                    /// <summary>
                    /// Minimum bar length as a percentage. The setters keep it within 0 to 100 and
                    /// not above maxLength.
                    /// </summary>
                    private ushort minLength;
                    /// <summary>
                    /// Maximum bar length as a percentage. The setters keep it within 0 to 100 and
                    /// not below minLength.
                    /// </summary>
                    private ushort maxLength = 100;

                    internal DataBarRule(ConditionalFormat format) : base(format)
                    {
                        minPoint = new BarConditionValue(this, false);
                        maxPoint = new BarConditionValue(this, true);
                        axisColor = new ColorSlot(this, ColorSpec.FromRgb(0, 0, 0));
                        barColor = new ColorSlot(this, ColorSpec.FromRgb(99, 142, 198));
                        borderColor = new ColorSlot(this, ColorSpec.FromRgb(0, 0, 0));
                        // The negative slots start linked to the bar and border colors, which
                        // matches both "same as positive" flags starting true.
                        negativeColor = new ColorSlot(this, barColor);
                        negativeBorderColor = new ColorSlot(this, borderColor);
                    }

                    IFormatColor IDatabar.AxisColor { get { return axisColor; } }
                    DataBarAxisPosition IDatabar.AxisPosition
                    {
                        get { return axisPosition; }
                        set
                        {
                            base.CheckAccess();
                            // The setter raises a change only when the position actually differs.
                            if (axisPosition != value)
                            {
                                axisPosition = value;
                                base.RaiseChange();
                            }
                        }
                    }

                    IDataBarBorder IDatabar.BarBorder { get { return this; } }
                    IFormatColor IDatabar.BarColor { get { return barColor; } }
                    DataBarFillType IDatabar.BarFillType
                    {
                        // The getter reports Gradient or Solid from the flag; any assigned value
                        // other than Gradient is stored as solid.
                        get { return gradient ? DataBarFillType.Gradient : DataBarFillType.Solid; }
                        set
                        {
                            base.CheckAccess();
                            bool isGradient = value == DataBarFillType.Gradient;
                            if (gradient != isGradient)
                            {
                                gradient = isGradient;
                                base.RaiseChange();
                            }
                        }
                    }

                    string IDatabar.Formula
                    {
                        get
                        {
                            base.CheckAccess();
                            GridRect range = base.GetOwner().Range2();
                            // Same as the color scale: the getter returns text relative to the
                            // range's top-left cell, and the setter applies the text over the
                            // whole range.
                            return base.GetOwner().GetScaleFormulaText(range.MinRow, range.MinColumn);
                        }
                        set
                        {
                            base.CheckAccess();
                            CellRange target = base.GetOwner().Range();
                            base.GetOwner().SetFormulas(value, (string)null, target);
                            base.RaiseChange();
                        }
                    }

                    IConditionValue IDatabar.MaxPoint { get { return maxPoint; } }
                    IConditionValue IDatabar.MinPoint { get { return minPoint; } }
                    INegativeBarFormat IDatabar.NegativeBarFormat { get { return this; } }
                    int IDatabar.PercentMax
                    {
                        get { return maxLength; }
                        set
                        {
                            base.CheckAccess();
                            // Checks run only when the value differs. The value must be within 0
                            // to 100 and not below minLength; with minLength 20, assigning 10
                            // throws ArgumentException.
                            if (maxLength != value)
                            {
                                if (value < 0 || value > 100 || value < minLength)
                                    throw new ArgumentException("Percent max must be between 0 and 100.");
                                maxLength = (ushort)value;
                                base.RaiseChange();
                            }
                        }
                    }

                    int IDatabar.PercentMin
                    {
                        get { return minLength; }
                        set
                        {
                            base.CheckAccess();
                            // The mirror of PercentMax: the value must be within 0 to 100 and not
                            // above maxLength.
                            if (minLength != value)
                            {
                                if (value < 0 || value > 100 || value > maxLength)
                                    throw new ArgumentException("Percent min must be between 0 and 100.");
                                minLength = (ushort)value;
                                base.RaiseChange();
                            }
                        }
                    }

                    bool IDatabar.ShowValue
                    {
                        get { return showValue; }
                        set
                        {
                            base.CheckAccess();
                            if (showValue != value)
                            {
                                showValue = value;
                                base.RaiseChange();
                            }
                        }
                    }

                    IFormatColor IDataBarBorder.Color { get { return borderColor; } }
                    DataBarBorderType IDataBarBorder.Type
                    {
                        // The getter reports Solid or None from the flag; only an assigned Solid
                        // turns the border on, and anything else turns it off.
                        get { return border ? DataBarBorderType.Solid : DataBarBorderType.None; }
                        set
                        {
                            base.CheckAccess();
                            bool isSolid = value == DataBarBorderType.Solid;
                            if (border != isSolid)
                            {
                                border = isSolid;
                                base.RaiseChange();
                            }
                        }
                    }

                    IFormatColor INegativeBarFormat.BorderColor { get { return negativeBorderColor; } }
                    DataBarNegativeColorType INegativeBarFormat.BorderColorType
                    {
                        // Switching to Color unlinks negativeBorderColor, and switching back
                        // relinks it. The link is updated before the change is raised.
                        get { return negativeBorderColorSameAsPositive ? DataBarNegativeColorType.SameAsPositive : DataBarNegativeColorType.Color; }
                        set
                        {
                            base.CheckAccess();
                            bool sameAsPositive = value == DataBarNegativeColorType.SameAsPositive;
                            if (negativeBorderColorSameAsPositive != sameAsPositive)
                            {
                                negativeBorderColorSameAsPositive = sameAsPositive;
                                UpdateSharedColors();
                                base.RaiseChange();
                            }
                        }
                    }

                    IFormatColor INegativeBarFormat.Color { get { return negativeColor; } }
                    DataBarNegativeColorType INegativeBarFormat.ColorType
                    {
                        // Same pattern for the negative bar fill, linked to barColor.
                        get { return negativeBarColorSameAsPositive ? DataBarNegativeColorType.SameAsPositive : DataBarNegativeColorType.Color; }
                        set
                        {
                            base.CheckAccess();
                            bool sameAsPositive = value == DataBarNegativeColorType.SameAsPositive;
                            if (negativeBarColorSameAsPositive != sameAsPositive)
                            {
                                negativeBarColorSameAsPositive = sameAsPositive;
                                UpdateSharedColors();
                                base.RaiseChange();
                            }
                        }
                    }

                    /// <summary>
                    /// When a flag turns off, SetParentColor copies the current positive color into
                    /// the negative slot, so it starts equal and becomes editable. When a flag
                    /// turns on, the slot follows again and its stored color is kept but not shown.
                    /// </summary>
                    private void UpdateSharedColors()
                    {
                        negativeColor.SetParentColor(negativeBarColorSameAsPositive ? barColor : null);
                        negativeBorderColor.SetParentColor(negativeBorderColorSameAsPositive ? borderColor : null);
                    }

                    [System.Runtime.CompilerServices.SpecialName]
                    internal override ConditionFlags GetFormatType()
                    {
                        ConditionFlags result = ConditionFlags.Standard;
                        // The Extension flag is added when any listed setting is present: border
                        // on, solid fill, own negative bar color, an axis position, minLength 0,
                        // maxLength 100, or an automatic min or max point type.
                        if (border || !gradient || !negativeBarColorSameAsPositive || axisPosition != DataBarAxisPosition.None || minLength == 0 || maxLength == 100 || minPoint.GetValueType() == ConditionValueTypes.AutomaticMin || maxPoint.GetValueType() == ConditionValueTypes.AutomaticMax)
                            result |= ConditionFlags.Extension;
                        return result;
                    }

                    [System.Runtime.CompilerServices.SpecialName]
                    internal override bool IsActive() { return minPoint.DependsOnCells() || maxPoint.DependsOnCells(); }

                    internal override void CopyFrom(ConditionRule2 rule, FormulaCore.CopyContext context)
                    {
                        var other = (DataBarRule)rule;
                        axisPosition = other.axisPosition;
                        negativeBarColorSameAsPositive = other.negativeBarColorSameAsPositive;
                        negativeBorderColorSameAsPositive = other.negativeBorderColorSameAsPositive;
                        showValue = other.showValue;
                        border = other.border;
                        gradient = other.gradient;
                        minLength = other.minLength;
                        maxLength = other.maxLength;
                        minPoint.CopyValueFrom(other.minPoint, context);
                        maxPoint.CopyValueFrom(other.maxPoint, context);
                        // Sharing is set from the copied flags before the colors are copied, so an
                        // unshared negative color keeps the copied value.
                        UpdateSharedColors();
                        // Raw colors are copied after the links are set, including the stored,
                        // unshown color of a linked negative slot.
                        axisColor.CopyFrom(other.axisColor);
                        barColor.CopyFrom(other.barColor);
                        borderColor.CopyFrom(other.borderColor);
                        negativeColor.CopyFrom(other.negativeColor);
                        negativeBorderColor.CopyFrom(other.negativeBorderColor);
                        UpdateSharedColors();
                    }

                    internal override bool IsSameAs(ConditionRule2 rule)
                    {
                        var other = (DataBarRule)rule;
                        // Every setting and every raw stored color must match; two bars whose
                        // linked negative slots hold different stored colors compare unequal.
                        return axisPosition == other.axisPosition && negativeBarColorSameAsPositive == other.negativeBarColorSameAsPositive && negativeBorderColorSameAsPositive == other.negativeBorderColorSameAsPositive && showValue == other.showValue && border == other.border && gradient == other.gradient && minLength == other.minLength && maxLength == other.maxLength && minPoint.IsSameValueAs(other.minPoint) && maxPoint.IsSameValueAs(other.maxPoint) && axisColor.IsSameAs(other.axisColor) && barColor.IsSameAs(other.barColor) && borderColor.IsSameAs(other.borderColor) && negativeColor.IsSameAs(other.negativeColor) && negativeBorderColor.IsSameAs(other.negativeBorderColor);
                    }

                    /// <summary>Overrides GetHashCode()</summary>
                    public override int GetHashCode()
                    {
                        // Each flag maps to its own pair of odd constants, so swapping two flags
                        // changes the inputs to Combine. Colors hash by their raw stored field, in
                        // line with IsSameAs.
                        return HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(negativeBarColorSameAsPositive ? 3 : 2, negativeBorderColorSameAsPositive ? 7 : 5, showValue ? 13 : 11, border ? 19 : 17, gradient ? 29 : 23), (int)axisPosition, minLength, maxLength), minPoint.GetHashCode(), maxPoint.GetHashCode(), axisColor.GetHashCode(), barColor.GetHashCode()), borderColor.GetHashCode(), negativeColor.GetHashCode(), negativeBorderColor.GetHashCode());
                    }
                }
            }
        }
    }
}
