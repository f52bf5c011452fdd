/*
 * Defines the statistics-based conditional-format rules (icon-set thresholds, above or below
 * average, top or bottom N, unique or duplicate) and the XML callback readers that fill rules from
 * cfRule elements. The average, top/bottom and unique rules test a cell in AppliesTo2 against the
 * rule's statistics or value list. Their ComputeValue builds the text of an equivalent worksheet
 * formula. Rule-level public setters call CheckAccess and raise a change only when the value
 * differs. The readers keep counters in fields across repeated ReadAttribute and ReadElement
 * callbacks, so children fill criteria in order and extras are rejected.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
    internal partial class RuleComparer : System.Collections.Generic.IComparer<Worksheet.RuleComparer.ConditionalFormat>
    {
        internal partial class ConditionalFormat
        {
            internal abstract partial class ConditionRule2
            {
                internal partial class IconSetRule
                : Worksheet.RuleComparer.ConditionalFormat.ConditionRule2, 
                    SpreadsheetGear.IIconSetCondition, 
                    SpreadsheetGear.IIconCriteria, 
                    SpreadsheetGear.IIconSet
                {
                    /// <summary>
                    /// One threshold of an icon set, bound to its owning rule by position. The icon
                    /// is kept in the owner's icon list at that position, while the value type,
                    /// threshold and operator sit in the inherited ConditionValue state. Position 0
                    /// is the lowest band: its Type and Value setters throw and its cfvo content is
                    /// skipped on read, so it keeps the defaults set at construction.
                    /// </summary>
                    internal class IconCriterion : Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.ConditionValue, SpreadsheetGear.IIconCriterion, SpreadsheetGear.IIcon
                    {
                        /// <summary>
                        /// Rule whose icon list, access check and change notice this criterion
                        /// uses.
                        /// </summary>
                        private Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule owner;
                        /// <summary>
                        /// Position in the owner's criteria. It picks the icon slot and scales the
                        /// default threshold, and 0 marks the fixed first band.
                        /// </summary>
                        private int criterionIndex;
                        /// <summary>
                        /// The value type must be set before the threshold because
                        /// GetDefaultThreshold reads the current type. With Percent already in
                        /// place, criterion 2 of a three-icon set gets round(2 * 100 / 3) = 67.
                        /// </summary>
                        internal IconCriterion(Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule iconSet, int index)
                        {
                            owner = iconSet;
                            criterionIndex = index;
                            base.SetValueTypeRaw(GetDefaultValueType());
                            base.SetThreshold(GetDefaultThreshold());
                        }
                        /// <summary>
                        /// Reads resolve through the owner's icon reference at this position.
                        /// Writes check access, and only a different icon is stored and reported,
                        /// so assigning the current icon raises no change.
                        /// </summary>
                        SpreadsheetGear.Icon SpreadsheetGear.IIconCriterion.Icon
                        {
                            get
                            {
                                CheckOwner();
                                return GetIcon();
                            }
                            set
                            {
                                CheckOwner();
                                if (GetIcon() != value)
                                {
                                    owner.SetIcon(criterionIndex, value);
                                    NotifyOwner();
                                }
                            }
                        }

                        int SpreadsheetGear.IIconCriterion.Index => criterionIndex;

                        /// <summary>
                        /// Passes straight through to the inherited operator state.
                        /// </summary>
                        SpreadsheetGear.FormatConditionOperator SpreadsheetGear.IIconCriterion.Operator
                        {
                            get
                            {
                                return base.GetOperator();
                            }
                            set
                            {
                                base.SetOperator(value);
                            }
                        }

                        /// <summary>
                        /// Only criteria past the first accept a new type. On position 0 the setter
                        /// throws, so the first band's type stays at its default.
                        /// </summary>
                        SpreadsheetGear.ConditionValueTypes SpreadsheetGear.IIconCriterion.Type
                        {
                            get
                            {
                                return base.GetConditionValueType();
                            }
                            set
                            {
                                if (criterionIndex > 0)
                                {
                                    base.SetConditionValueType(value);
                                    return;
                                }
                                throw new System.InvalidOperationException("Value cannot be set on first criterion.");
                            }
                        }

                        /// <summary>
                        /// As with Type, the first criterion's value cannot be changed, and the
                        /// same exception text is used.
                        /// </summary>
                        object SpreadsheetGear.IIconCriterion.Value
                        {
                            get
                            {
                                return base.GetValue();
                            }
                            set
                            {
                                if (criterionIndex > 0)
                                {
                                    base.SetValue(value);
                                    return;
                                }
                                throw new System.InvalidOperationException("Value cannot be set on first criterion.");
                            }
                        }

                        int SpreadsheetGear.IIcon.Index => criterionIndex;

                        /// <summary>
                        /// Goes through GetIconInfo to the owner's icon reference for this position
                        /// and returns its icon.
                        /// </summary>
                        [SpecialName]
                        internal SpreadsheetGear.Icon GetIcon()
                        {
                            return GetIconInfo().GetIcon();
                        }

                        private IconReference GetIconInfo()
                        {
                            return owner.GetIcon(criterionIndex);
                        }

                        /// <summary>
                        /// Copies the position as well as the inherited value, so the copy occupies
                        /// the same slot. The owner reference is not copied, so the copy stays
                        /// bound to the rule it was created for.
                        /// </summary>
                        internal void CopyFrom(Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule.IconCriterion source, FormulaCore.CopyContext context)
                        {
                            criterionIndex = source.criterionIndex;
                            base.CopyValueFrom((Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.ConditionValue)source, context);
                        }

                        /// <summary>
                        /// Two criteria match only at the same position with equal inherited
                        /// values. GetHashCode below combines the same position with the base hash.
                        /// </summary>
                        internal bool IsSameAs(Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule.IconCriterion other)
                        {
                            return criterionIndex == other.criterionIndex && base.IsSameValueAs((Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.ConditionValue)other);
                        }

                        public override int GetHashCode()
                        {
                            return HashHelper.Combine(base.GetHashCode(), criterionIndex);
                        }

                        /// <summary>
                        /// For the first criterion the whole cfvo element is skipped, so any stored
                        /// value is ignored and the constructor defaults remain. Later criteria
                        /// parse through the base reader.
                        /// </summary>
                        internal override void ReadValue(StyleElementReader reader)
                        {
                            if (criterionIndex > 0)
                            {
                                base.ReadValue(reader);
                                return;
                            }
                            reader.SkipElement();
                        }

                        /// <summary>
                        /// Extension-form counterpart of ReadValue with the same first-criterion
                        /// skip.
                        /// </summary>
                        internal override void ReadExtValue(StyleElementReader reader)
                        {
                            if (criterionIndex > 0)
                            {
                                base.ReadExtValue(reader);
                                return;
                            }
                            reader.SkipElement();
                        }

                        /// <summary>
                        /// The criterion has no format of its own, so it reports the format that
                        /// owns its icon-set rule.
                        /// </summary>
                        [SpecialName]
                        protected override Worksheet.RuleComparer.ConditionalFormat GetRuleOwner()
                        {
                            return ((Worksheet.RuleComparer.ConditionalFormat.ConditionRule2)owner).GetOwner();
                        }

                        /// <summary>
                        /// Percent and Percentile spread thresholds evenly over the set's icon
                        /// count and round to whole numbers: with five icons, positions 0 to 4 get
                        /// 0, 20, 40, 60 and 80. Number defaults to 0, and any other type keeps the
                        /// threshold already stored.
                        /// </summary>
                        [SpecialName]
                        protected override double GetDefaultThreshold()
                        {
                            SpreadsheetGear.ConditionValueTypes conditionValueTypes = base.GetValueType();
                            switch (conditionValueTypes)
                            {
                                case SpreadsheetGear.ConditionValueTypes.Percent:
                                case SpreadsheetGear.ConditionValueTypes.Percentile:
                                    return System.Math.Round((double)criterionIndex * (100.0 / (double)owner.iconSetSource.Count));
                                case SpreadsheetGear.ConditionValueTypes.Number:
                                    return 0.0;
                            }
                            return base.GetThreshold();
                        }

                        /// <summary>
                        /// New criteria start as Percent, which is why their first threshold comes
                        /// from the even split.
                        /// </summary>
                        [SpecialName]
                        protected override SpreadsheetGear.ConditionValueTypes GetDefaultValueType()
                        {
                            return SpreadsheetGear.ConditionValueTypes.Percent;
                        }

                        /// <summary>
                        /// Accepts Number, plus every type whose enum value lies from Percent
                        /// through Percentile inclusive.
                        /// </summary>
                        protected override bool IsValidValueType(SpreadsheetGear.ConditionValueTypes type)
                        {
                            return type == SpreadsheetGear.ConditionValueTypes.Number
                                || (type >= SpreadsheetGear.ConditionValueTypes.Percent && type <= SpreadsheetGear.ConditionValueTypes.Percentile);
                        }

                        /// <summary>
                        /// Runs the owning rule's access check. Both the Icon getter and setter
                        /// call it before touching the icon.
                        /// </summary>
                        private void CheckOwner()
                        {
                            ((Worksheet.RuleComparer.ConditionalFormat.ConditionRule2)owner).CheckAccess();
                        }

                        /// <summary>
                        /// Raises the change on the owning rule, because the icon was stored there
                        /// rather than in this criterion.
                        /// </summary>
                        private void NotifyOwner()
                        {
                            ((Worksheet.RuleComparer.ConditionalFormat.ConditionRule2)owner).RaiseChange();
                        }
                    }

                    /// <summary>
                    /// Callback state for the main iconSet element. ReadAttribute and ReadElement
                    /// are invoked once per attribute and child, and the counters persist between
                    /// calls so that cfvo children fill criteria 0, 1, 2 and so on in document
                    /// order.
                    /// </summary>
                    private sealed class IconSetAttributeReader
                    {
                        public StyleElementReader element;

                        public Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule owner;

                        /// <summary>
                        /// Number of cfvo children consumed so far, which is also the next
                        /// criterion position to fill.
                        /// </summary>
                        public int criterionReadCount;

                        /// <summary>
                        /// Upper bound on cfvo children. A cfvo beyond it is treated as corrupt.
                        /// </summary>
                        public int criterionCount;

                        /// <summary>
                        /// iconSet, showValue and reverse go to the owner, percent is accepted and
                        /// ignored, and any other attribute marks the part corrupt.
                        /// </summary>
                        internal void ReadAttribute()
                        {
                            switch (element.CurrentLocalName())
                            {
                                case "iconSet":
                                    owner.ReadIconSetAttribute(element);
                                    return;
                                case "showValue":
                                    owner.showValue = ((XmlPartReader)element).ReadBoolean();
                                    return;
                                case "reverse":
                                    owner.isReversed = ((XmlPartReader)element).ReadBoolean();
                                    return;
                                case "percent":
                                    return;
                            }
                            element.ThrowCorrupt();
                        }

                        internal void ReadElement()
                        {
                            // Only cfvo children fill criteria, through ReadValue, so the first
                            // criterion's content is skipped. Any other child, or a cfvo past
                            // criterionCount, throws.
                            if (element.LocalName() == "cfvo" && criterionReadCount < criterionCount)
                            {
                                owner.criteria.GetItem(criterionReadCount++).ReadValue(element);
                                return;
                            }
                            element.ThrowCorrupt();
                        }
                    }

                    /// <summary>
                    /// Callback state for the extension form of the icon set. It adds a custom flag
                    /// and cfIcon children that each name one icon per criterion. cfvo and cfIcon
                    /// children use separate counters, both capped by criterionCount.
                    /// </summary>
                    private sealed class IconSetElementReader
                    {
                        public StyleElementReader element;

                        public Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule owner;

                        /// <summary>
                        /// Filled from the custom attribute. This reader records it.
                        /// </summary>
                        public bool isCustom;

                        public int criterionReadCount;

                        public int criterionCount;

                        /// <summary>
                        /// Number of cfIcon children applied so far. The next one sets the icon at
                        /// this position.
                        /// </summary>
                        public int iconReadCount;

                        /// <summary>
                        /// Same attributes as the plain reader plus custom. Unknown attributes
                        /// throw.
                        /// </summary>
                        internal void ReadAttribute()
                        {
                            switch (element.CurrentLocalName())
                            {
                                case "iconSet":
                                    owner.ReadIconSetAttribute(element);
                                    return;
                                case "showValue":
                                    owner.showValue = ((XmlPartReader)element).ReadBoolean();
                                    return;
                                case "reverse":
                                    owner.isReversed = ((XmlPartReader)element).ReadBoolean();
                                    return;
                                case "custom":
                                    isCustom = ((XmlPartReader)element).ReadBoolean();
                                    return;
                                case "percent":
                                    return;
                                default:
                                    element.ThrowCorrupt();
                                    return;
                            }
                        }

                        internal void ReadElement()
                        {
                            switch (element.LocalName())
                            {
                                // cfvo children here go through ReadExtValue, which skips the
                                // first criterion's content in the same way.
                                case "cfvo":
                                    if (criterionReadCount < criterionCount)
                                    {
                                        owner.criteria.GetItem(criterionReadCount++).ReadExtValue(element);
                                        return;
                                    }
                                    break;
                                case "cfIcon":
                                    if (iconReadCount < criterionCount)
                                    {
                                        // Each cfIcon gets a fresh reader with defaults. An
                                        // element lacking iconSet or iconId therefore falls back
                                        // to ThreeTrafficLights1 or icon 0 before the result is
                                        // stored.
                                        Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule.IconCfIconReader iconReader = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule.IconCfIconReader();
                                        iconReader.parent = this;
                                        iconReader.iconSet = SpreadsheetGear.IconSet.ThreeTrafficLights1;
                                        iconReader.iconId = 0;
                                        iconReader.noIcons = false;
                                        element.ForEachAttribute(new SimpleCallback(iconReader.ReadAttribute));
                                        // SetIcon stores at the next icon position and creates the
                                        // custom icon list on first use, which also clears the
                                        // reverse flag.
                                        owner.SetIcon(iconReadCount++, iconReader.iconSet, iconReader.iconId, iconReader.noIcons);
                                        return;
                                    }
                                    break;
                            }
                            // Reached for unknown children and for any cfvo or cfIcon beyond
                            // criterionCount.
                            element.ThrowCorrupt();
                        }
                    }

                    /// <summary>
                    /// Holds one cfIcon element's attributes until the parent applies them. It
                    /// reads through the parent's element, so it only works inside the parent's
                    /// ForEachAttribute pass.
                    /// </summary>
                    private sealed class IconCfIconReader
                    {
                        /// <summary>
                        /// When set, the parent stores NoCellIcon and ignores iconSet and iconId.
                        /// </summary>
                        public bool noIcons;

                        public SpreadsheetGear.IconSet iconSet;

                        public int iconId;

                        public Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule.IconSetElementReader parent;

                        internal void ReadAttribute()
                        {
                            switch (parent.element.CurrentLocalName())
                            {
                                case "iconSet":
                                    string iconSetName = ((XmlPartReader)parent.element).GetValue();
                                    // NoIcons is checked before the name lookup and only sets the
                                    // flag, leaving iconSet at its default.
                                    if (iconSetName == "NoIcons")
                                    {
                                        noIcons = true;
                                        return;
                                    }
                                    iconSet = IconReference.IconSetNames.FromName(iconSetName);
                                    return;
                                case "iconId":
                                    iconId = ((XmlPartReader)parent.element).ReadInt();
                                    return;
                                default:
                                    parent.element.ThrowCorrupt();
                                    return;
                            }
                        }
                    }

                    /// <summary>Reads the iconSet attribute (the set's name) and takes that set.</summary>
                    internal void ReadIconSetAttribute(StyleElementReader element)
                    {
                        SetIconSet(IconReference.IconSetNames.FromName(((XmlPartReader)element).GetValue()));
                    }

                    /// <summary>
                    /// Creates the per-rule icon list lazily by copying the current set's icon for
                    /// each criterion. A later SetIcon then changes one slot and leaves the others
                    /// as the set had them; for a four-criterion rule the list starts as the set's
                    /// icons 0 to 3. Every call clears isReversed, including calls made after the
                    /// list already exists.
                    /// </summary>
                    private void EnsureCustomIcons()
                    {
                        isReversed = false;
                        if (customIcons == null)
                        {
                            int count = this.GetCriteriaCount();
                            customIcons = new FastList<IconReference>(count);
                            for (int i = 0; i < count; i++)
                            {
                                // The as cast leaves a null slot for any entry that is not an
                                // IconReference.
                                customIcons.Add(iconSetSource[i] as IconReference);
                            }
                        }
                    }

                    /// <summary>
                    /// Ensures the custom list exists, then stores the table entry matching the
                    /// icon at the given position.
                    /// </summary>
                    private void SetIcon(int index, SpreadsheetGear.Icon icon)
                    {
                        EnsureCustomIcons();
                        // V1 坪.ょ() is the workbook's icon-set table (IconSets).
                        customIcons.SetItem(index, ((IconReference.IconSetEntry.IconSetCollection)this.GetSettings().IconSets).Find(icon));
                    }

                    /// <summary>
                    /// Stores an icon chosen by set and position within that set. The noIcon case
                    /// is routed to the other overload with NoCellIcon, so both paths store through
                    /// the icon-set table.
                    /// </summary>
                    private void SetIcon(int index, SpreadsheetGear.IconSet iconSet, int iconIndex, bool noIcon)
                    {
                        EnsureCustomIcons();
                        if (noIcon)
                        {
                            SetIcon(index, SpreadsheetGear.Icon.NoCellIcon);
                            return;
                        }
                        // Indexes the chosen set by iconIndex. For example, a cfIcon with iconId 2
                        // stores the third icon of its set at this criterion.
                        customIcons.SetItem(index, this.GetSettings().IconSets[iconSet][iconIndex] as IconReference);
                    }
                }

                /// <summary>
                /// Marks cells relative to the mean of the rule's numbers using three fields:
                /// direction, whether equality counts, and a deviation count in which 0 means the
                /// plain mean. GetAboveBelow derives the public AboveBelow value from these fields,
                /// and SetAboveBelow writes them back.
                /// </summary>
                internal class AboveAverageRule
                : Worksheet.RuleComparer.ConditionalFormat.ConditionRule2, 
                    SpreadsheetGear.IAboveAverage
                {
                    private bool isAbove;

                    private bool includeEqual;

                    /// <summary>
                    /// Number of standard deviations that shift the threshold. 0 means the plain
                    /// average is used, and the public setter allows 1 to 3.
                    /// </summary>
                    private int stdDevCount;

                    /// <summary>
                    /// Starts as a strict above-average rule: isAbove true, no equality and no
                    /// deviations.
                    /// </summary>
                    internal AboveAverageRule(Worksheet.RuleComparer.ConditionalFormat format)
                    : base(format)
                    {
                        SetAboveBelow(SpreadsheetGear.AboveBelow.AboveAverage);
                    }

                    /// <summary>
                    /// The setter checks access, then raises a change only when the derived kind
                    /// differs, so setting the current kind is silent.
                    /// </summary>
                    SpreadsheetGear.AboveBelow SpreadsheetGear.IAboveAverage.AboveBelow
                    {
                        get
                        {
                            return GetAboveBelow();
                        }
                        set
                        {
                            base.CheckAccess();
                            if (GetAboveBelow() != value)
                            {
                                SetAboveBelow(value);
                                base.RaiseChange();
                            }
                        }
                    }

                    /// <summary>
                    /// Outside the deviation kinds the getter reports 1 rather than the stored 0.
                    /// </summary>
                    int SpreadsheetGear.IAboveAverage.NumStdDev
                    {
                        get
                        {
                            if (!UsesStdDev())
                            {
                                return 1;
                            }
                            return GetStdDevCount();
                        }
                        // Only the deviation kinds accept a count, and only 1, 2 or 3. The kind is
                        // checked first, so an out-of-range value on a plain rule reports the kind
                        // error.
                        set
                        {
                            base.CheckAccess();
                            if (!UsesStdDev())
                            {
                                throw new System.InvalidOperationException("Invalid AboveBelow type.");
                            }
                            if (value < 1 || value > 3)
                            {
                                throw new System.ArgumentException("Value must be between 1 and 3.");
                            }
                            if (GetStdDevCount() != value)
                            {
                                SetStdDevCount(value);
                                base.RaiseChange();
                            }
                        }
                    }

                    /// <summary>
                    /// Deviations take precedence over the equality flag: isAbove true with
                    /// stdDevCount 2 yields AboveStdDev whatever includeEqual holds. Without
                    /// deviations, the equality flag chooses between the Equal kinds and the strict
                    /// ones.
                    /// </summary>
                    [SpecialName]
                    internal SpreadsheetGear.AboveBelow GetAboveBelow()
                    {
                        if (isAbove)
                        {
                            if (UsesStdDev())
                            {
                                return SpreadsheetGear.AboveBelow.AboveStdDev;
                            }
                            if (includeEqual)
                            {
                                return SpreadsheetGear.AboveBelow.EqualAboveAverage;
                            }
                            return SpreadsheetGear.AboveBelow.AboveAverage;
                        }
                        if (UsesStdDev())
                        {
                            return SpreadsheetGear.AboveBelow.BelowStdDev;
                        }
                        if (includeEqual)
                        {
                            return SpreadsheetGear.AboveBelow.EqualBelowAverage;
                        }
                        return SpreadsheetGear.AboveBelow.BelowAverage;
                    }

                    /// <summary>
                    /// Resets all three fields to the above-average defaults before applying the
                    /// requested kind, so AboveAverage and any unlisted value keep those defaults.
                    /// The deviation kinds set includeEqual and a count of 1, so an earlier count
                    /// of 3 is lost.
                    /// </summary>
                    [SpecialName]
                    internal void SetAboveBelow(SpreadsheetGear.AboveBelow value)
                    {
                        isAbove = true;
                        includeEqual = false;
                        stdDevCount = 0;
                        switch (value)
                        {
                            case SpreadsheetGear.AboveBelow.BelowAverage:
                                isAbove = false;
                                return;
                            case SpreadsheetGear.AboveBelow.EqualAboveAverage:
                                includeEqual = true;
                                return;
                            case SpreadsheetGear.AboveBelow.EqualBelowAverage:
                                isAbove = false;
                                includeEqual = true;
                                return;
                            case SpreadsheetGear.AboveBelow.AboveStdDev:
                                includeEqual = true;
                                stdDevCount = 1;
                                return;
                            case SpreadsheetGear.AboveBelow.BelowStdDev:
                                isAbove = false;
                                includeEqual = true;
                                stdDevCount = 1;
                                return;
                        }
                    }

                    [SpecialName]
                    internal bool IsAbove()
                    {
                        return isAbove;
                    }

                    /// <summary>
                    /// These raw field setters are what the XML readers call. Each changes one
                    /// field and raises no change.
                    /// </summary>
                    [SpecialName]
                    internal void SetIsAbove(bool value)
                    {
                        isAbove = value;
                    }

                    [SpecialName]
                    internal bool IncludesEqual()
                    {
                        return includeEqual;
                    }

                    [SpecialName]
                    internal void SetIncludeEqual(bool value)
                    {
                        includeEqual = value;
                    }

                    /// <summary>
                    /// A count above 0 is the only marker of a deviation rule.
                    /// </summary>
                    [SpecialName]
                    internal bool UsesStdDev()
                    {
                        return GetStdDevCount() > 0;
                    }

                    [SpecialName]
                    internal int GetStdDevCount()
                    {
                        return stdDevCount;
                    }

                    [SpecialName]
                    internal void SetStdDevCount(int value)
                    {
                        stdDevCount = value;
                    }

                    /// <summary>
                    /// Each of the three rules in this file reports itself active unconditionally.
                    /// </summary>
                    [SpecialName]
                    internal override bool IsActive()
                    {
                        return true;
                    }

                    /// <summary>
                    /// Copies the three fields from a rule of the same kind. The copy context plays
                    /// no part.
                    /// </summary>
                    internal override void CopyFrom(Worksheet.RuleComparer.ConditionalFormat.ConditionRule2 source, FormulaCore.CopyContext context)
                    {
                        Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.AboveAverageRule rule = source as Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.AboveAverageRule;
                        isAbove = rule.isAbove;
                        includeEqual = rule.includeEqual;
                        stdDevCount = rule.stdDevCount;
                    }

                    /// <summary>
                    /// Compares the same three fields that CopyFrom copies and GetHashCode mixes.
                    /// </summary>
                    internal override bool IsSameAs(Worksheet.RuleComparer.ConditionalFormat.ConditionRule2 other)
                    {
                        Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.AboveAverageRule jy = other as Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.AboveAverageRule;
                        return isAbove == jy.isAbove && includeEqual == jy.includeEqual && stdDevCount == jy.stdDevCount;
                    }

                    /// <summary>
                    /// Distinct constants encode the two flags so the hash varies with each of
                    /// them. stdDevCount is mixed in as it stands.
                    /// </summary>
                    public override int GetHashCode()
                    {
                        return HashHelper.Combine(isAbove ? 3 : 2, includeEqual ? 7 : 5, stdDevCount);
                    }

                    /// <summary>
                    /// Builds the text of an equivalent worksheet formula and hands it in pieces to
                    /// 식. The cell tested is addressed from the range's Row and Column.
                    /// </summary>
                    internal override void ComputeValue(Worksheet.CellRange cellRange, ref EscapedNameBuffer buffer)
                    {
                        string cellAddress = owner.GetWorksheet().ckb.GetAddress(cellRange.Row, cellRange.Column);
                        // The deviation form compares the cell's distance from the mean with
                        // STDEVP times the signed count. For a below rule with 2 deviations the
                        // pieces read =(cell-AVERAGE(range))<=STDEVP(range)*(-2).
                        if (UsesStdDev())
                        {
                            string text = cellRange.GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, false, null);
                            string text2 = isAbove ? ">=" : "<=";
                            int num = isAbove ? stdDevCount : (-stdDevCount);
                            buffer.식("=(" + cellAddress + "-AVERAGE(" + text + "))" + text2 + "STDEVP(" + text + ")*(" + num + ")");
                            return;
                        }
                        // The plain form adds > or <, and with equality an extra = turns it into
                        // >= or <=.
                        string text3 = isAbove ? ">" : "<";
                        buffer.식("=" + cellAddress + text3);
                        if (includeEqual)
                        {
                            buffer.식("=");
                        }
                        buffer.식("AVERAGE( ");
                        int areaCount = cellRange.AreaCount;
                        // Each area is wrapped so that error and blank cells are replaced by empty
                        // text. Areas are joined with commas, so two areas give AVERAGE(
                        // IF(...first...), IF(...second...)).
                        for (int i = 0; i < areaCount; i++)
                        {
                            if (i > 0)
                            {
                                buffer.식(", ");
                            }
                            string text4 = cellRange.GetArea(i).GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, false, null);
                            buffer.식(string.Concat("IF(ISERROR(", text4, "), \"\", IF(ISBLANK(", text4, "), \"\", ", text4, "))"));
                        }
                        buffer.식(")");
                    }

                    /// <summary>
                    /// Writes only non-default attributes: aboveAverage only when false, stdDev
                    /// whenever deviations are used, and equalAverage only for plain rules. A
                    /// deviation rule therefore never writes equalAverage.
                    /// </summary>
                    internal override void OnBeforeSave(XmlPartWriter writer)
                    {
                        if (!isAbove)
                        {
                            writer.WriteBoolAttribute("aboveAverage", false);
                        }
                        if (UsesStdDev())
                        {
                            writer.WriteIntAttribute("stdDev", stdDevCount);
                        }
                        else if (includeEqual)
                        {
                            writer.WriteBoolAttribute("equalAverage", true);
                        }
                    }

                    /// <summary>
                    /// Non-numeric cells never match, and no cell matches when the statistics hold
                    /// fewer than one value.
                    /// </summary>
                    internal override bool AppliesTo2(Worksheet.RuleComparer.CellContext context)
                    {
                        double A_2 = 0.0;
                        if (base.TryGetNumber(context.GetRow(), context.GetColumn(), ref A_2))
                        {
                            StatisticsCache val = this.GetStatistics();
                            double num = val.GetCountAsDouble();
                            if (num < 1.0)
                            {
                                return false;
                            }
                            double num2 = val.GetAverage();
                            double num3;
                            // Worked case: a mean of 10 and a sum of squared deviations of 40 over
                            // 10 values gives sqrt(4) = 2. An above rule with 1 deviation then has
                            // a threshold of 12, so 12 matches when equality counts and 11.9 does
                            // not.
                            if (UsesStdDev())
                            {
                                int num4 = (isAbove ? stdDevCount : (-stdDevCount));
                                // The threshold is the mean moved by the signed deviation count
                                // times the square root of the sum of squared deviations divided by the count.
                                // For below rules the sign makes it move downward.
                                num3 = num2 + System.Math.Sqrt(val.GetSumOfSquaredDeviations() / num) * (double)num4;
                            }
                            else
                            {
                                num3 = num2;
                            }
                            // Plain rules compare with the mean itself. includeEqual chooses a
                            // strict or inclusive comparison in either direction.
                            if (isAbove)
                            {
                                if (!includeEqual)
                                {
                                    return A_2 > num3;
                                }
                                return A_2 >= num3;
                            }
                            if (!includeEqual)
                            {
                                return A_2 < num3;
                            }
                            return A_2 <= num3;
                        }
                        return false;
                    }
                }

                /// <summary>
                /// Marks the top or bottom N values, or N percent, of the rule's numbers. The
                /// constructor's defaults are top 10 by count.
                /// </summary>
                internal class Top10Rule
                : Worksheet.RuleComparer.ConditionalFormat.ConditionRule2, 
                    SpreadsheetGear.ITop10
                {
                    private bool isPercent;

                    /// <summary>
                    /// N as a count (1 to 1000 through the public setter) or as a percent (1 to
                    /// 100).
                    /// </summary>
                    private int rank;

                    private SpreadsheetGear.TopBottom topBottom;

                    internal Top10Rule(Worksheet.RuleComparer.ConditionalFormat format)
                    : base(format)
                    {
                        topBottom = SpreadsheetGear.TopBottom.Top;
                        isPercent = false;
                        rank = 10;
                    }

                    /// <summary>
                    /// Turning Percent on may lower the rank; see SetPercent.
                    /// </summary>
                    bool SpreadsheetGear.ITop10.Percent
                    {
                        get
                        {
                            return IsPercent();
                        }
                        set
                        {
                            base.CheckAccess();
                            if (IsPercent() != value)
                            {
                                SetPercent(value);
                                base.RaiseChange();
                            }
                        }
                    }

                    /// <summary>
                    /// The allowed range depends on the current Percent flag, so the order of
                    /// assignments matters. With Percent false, 500 is accepted; switching Percent
                    /// on afterwards clamps it to 100.
                    /// </summary>
                    int SpreadsheetGear.ITop10.Rank
                    {
                        get
                        {
                            return GetRank();
                        }
                        set
                        {
                            base.CheckAccess();
                            if (IsPercent())
                            {
                                if (value < 1 || value > 100)
                                {
                                    throw new System.ArgumentException("Rank must be between 1 and 100.");
                                }
                            }
                            else if (value < 1 || value > 1000)
                            {
                                throw new System.ArgumentException("Rank must be between 1 and 1000.");
                            }
                            if (GetRank() != value)
                            {
                                SetRank(value);
                                base.RaiseChange();
                            }
                        }
                    }

                    SpreadsheetGear.TopBottom SpreadsheetGear.ITop10.TopBottom
                    {
                        get
                        {
                            return GetTopBottom();
                        }
                        set
                        {
                            base.CheckAccess();
                            if (GetTopBottom() != value)
                            {
                                SetTopBottom(value);
                                base.RaiseChange();
                            }
                        }
                    }

                    [SpecialName]
                    internal bool IsPercent()
                    {
                        return isPercent;
                    }

                    /// <summary>
                    /// The flag is stored first, and the rank is clamped only when percent is
                    /// turned on: rank 250 becomes 100. Turning percent off leaves the rank
                    /// unchanged.
                    /// </summary>
                    [SpecialName]
                    internal void SetPercent(bool value)
                    {
                        if ((isPercent = value) && rank > 100)
                        {
                            rank = 100;
                        }
                    }

                    [SpecialName]
                    internal int GetRank()
                    {
                        return rank;
                    }

                    /// <summary>
                    /// Raw setter with no range check. The XML readers pass the parsed rank
                    /// straight through it.
                    /// </summary>
                    [SpecialName]
                    internal void SetRank(int value)
                    {
                        rank = value;
                    }

                    [SpecialName]
                    internal SpreadsheetGear.TopBottom GetTopBottom()
                    {
                        return topBottom;
                    }

                    [SpecialName]
                    internal void SetTopBottom(SpreadsheetGear.TopBottom value)
                    {
                        topBottom = value;
                    }

                    [SpecialName]
                    internal override bool IsActive()
                    {
                        return true;
                    }

                    /// <summary>
                    /// Copies all three fields from a rule of the same kind.
                    /// </summary>
                    internal override void CopyFrom(Worksheet.RuleComparer.ConditionalFormat.ConditionRule2 source, FormulaCore.CopyContext context)
                    {
                        Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.Top10Rule rule = source as Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.Top10Rule;
                        isPercent = rule.isPercent;
                        rank = rule.rank;
                        topBottom = rule.topBottom;
                    }

                    /// <summary>
                    /// Compares the same three fields that CopyFrom copies and GetHashCode mixes.
                    /// </summary>
                    internal override bool IsSameAs(Worksheet.RuleComparer.ConditionalFormat.ConditionRule2 other)
                    {
                        Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.Top10Rule jz = other as Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.Top10Rule;
                        return isPercent == jz.isPercent && rank == jz.rank && topBottom == jz.topBottom;
                    }

                    public override int GetHashCode()
                    {
                        return HashHelper.Combine((int)topBottom, rank, isPercent ? 3 : 2);
                    }

                    /// <summary>
                    /// The pieces handed to 식 find a boundary value with LARGE or SMALL and compare
                    /// the cell with it. Percent case: 25 numbers at rank 10 gives INT(25*10%) = 2,
                    /// so the second largest is the boundary. With 5 numbers INT(0.5) = 0, so MAX
                    /// (or MIN for bottom) is used and only the extreme qualifies.
                    /// </summary>
                    internal override void ComputeValue(Worksheet.CellRange cellRange, ref EscapedNameBuffer buffer)
                    {
                        string cellAddress = owner.GetWorksheet().ckb.GetAddress(cellRange.Row, cellRange.Column);
                        string text = cellRange.GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, false, null);
                        if (topBottom == SpreadsheetGear.TopBottom.Bottom)
                        {
                            if (isPercent)
                            {
                                buffer.식(string.Concat("=IF(INT(COUNT(", text, ")*", rank, "%)>0,SMALL(", text, ",INT(COUNT(", text, ")*", rank, "%)),MIN( ", text, "))>=", cellAddress));
                            }
                            else
                            {
                                // MIN(rank, COUNT) caps the position at the count of numbers. Rank
                                // 10 over 4 numbers therefore uses the 4th smallest, and every
                                // number matches.
                                buffer.식(string.Concat("=SMALL((", text, "),MIN( ", rank, ",COUNT(", text, ")))>=", cellAddress));
                            }
                        }
                        else if (isPercent)
                        {
                            buffer.식(string.Concat("=IF(INT(COUNT(", text, ")*", rank, "%)>0,LARGE(", text, ",INT(COUNT(", text, ")*", rank, "%)),MAX( ", text, "))<=", cellAddress));
                        }
                        else
                        {
                            buffer.식(string.Concat("=LARGE((", text, "),MIN( ", rank, ",COUNT(", text, ")))<=", cellAddress));
                        }
                    }

                    /// <summary>
                    /// rank is always written, while bottom and percent are written only when set.
                    /// </summary>
                    internal override void OnBeforeSave(XmlPartWriter writer)
                    {
                        if (topBottom == SpreadsheetGear.TopBottom.Bottom)
                        {
                            writer.WriteBoolAttribute("bottom", true);
                        }
                        writer.WriteIntAttribute("rank", rank);
                        if (isPercent)
                        {
                            writer.WriteBoolAttribute("percent", true);
                        }
                    }

                    /// <summary>
                    /// GetKth returns the boundary value for the rank, percent flag and direction.
                    /// Top matches values at or above it and bottom matches values at or below it,
                    /// so values tied with the boundary all match and more cells than the rank can
                    /// be marked.
                    /// </summary>
                    internal override bool AppliesTo2(Worksheet.RuleComparer.CellContext context)
                    {
                        double A_2 = 0.0;
                        if (base.TryGetNumber(context.GetRow(), context.GetColumn(), ref A_2))
                        {
                            double num = this.GetStatistics().GetKth(GetRank(), isPercent, topBottom == SpreadsheetGear.TopBottom.Top);
                            if (topBottom == SpreadsheetGear.TopBottom.Top)
                            {
                                return A_2 >= num;
                            }
                            return A_2 <= num;
                        }
                        return false;
                    }
                }

                /// <summary>
                /// Marks cells whose value appears once (Unique) or more than once (Duplicate)
                /// among the format's cells. Numbers are checked against the rule's number list by
                /// binary search. Other values are tallied by a MatchCounter that is walked over
                /// the format's areas.
                /// </summary>
                internal class UniqueSettings
                : Worksheet.RuleComparer.ConditionalFormat.ConditionRule2, 
                    SpreadsheetGear.IUniqueValues
                {
                    private SpreadsheetGear.DupeUnique dupeUnique;

                    // V1 搤 = MatchCounter (counts the cells equal to one reference cell).
                    private readonly MatchCounter uniqueSet = new MatchCounter();

                    /// <summary>
                    /// New rules mark unique values.
                    /// </summary>
                    internal UniqueSettings(Worksheet.RuleComparer.ConditionalFormat format)
                    : base(format)
                    {
                        dupeUnique = SpreadsheetGear.DupeUnique.Unique;
                    }

                    SpreadsheetGear.DupeUnique SpreadsheetGear.IUniqueValues.DupeUnique
                    {
                        get
                        {
                            return GetDupeUnique();
                        }
                        set
                        {
                            base.CheckAccess();
                            if (GetDupeUnique() != value)
                            {
                                SetDupeUnique(value);
                                base.RaiseChange();
                            }
                        }
                    }

                    [SpecialName]
                    internal SpreadsheetGear.DupeUnique GetDupeUnique()
                    {
                        return dupeUnique;
                    }

                    [SpecialName]
                    internal void SetDupeUnique(SpreadsheetGear.DupeUnique value)
                    {
                        dupeUnique = value;
                    }

                    [SpecialName]
                    internal override bool IsActive()
                    {
                        return true;
                    }

                    internal override void CopyFrom(Worksheet.RuleComparer.ConditionalFormat.ConditionRule2 source, FormulaCore.CopyContext context)
                    {
                        Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.UniqueSettings rule = source as Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.UniqueSettings;
                        dupeUnique = rule.dupeUnique;
                    }

                    internal override bool IsSameAs(Worksheet.RuleComparer.ConditionalFormat.ConditionRule2 other)
                    {
                        Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.UniqueSettings ka = other as Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.UniqueSettings;
                        return dupeUnique == ka.dupeUnique;
                    }

                    public override int GetHashCode()
                    {
                        return HashHelper.Combine((int)dupeUnique);
                    }

                    /// <summary>
                    /// Sums a COUNTIF over each area for the cell's value, requires &gt;1 for
                    /// Duplicate or =1 otherwise, and excludes blank cells. For two areas with
                    /// Duplicate the pieces read =AND(COUNTIF(a1, cell)+COUNTIF(a2,
                    /// cell)&gt;1,NOT(ISBLANK(cell))).
                    /// </summary>
                    internal override void ComputeValue(Worksheet.CellRange cellRange, ref EscapedNameBuffer buffer)
                    {
                        string cellAddress = owner.GetWorksheet().ckb.GetAddress(cellRange.Row, cellRange.Column);
                        buffer.식("=AND(");
                        int areaCount = cellRange.AreaCount;
                        for (int i = 0; i < areaCount; i++)
                        {
                            if (i > 0)
                            {
                                buffer.식("+");
                            }
                            string text = cellRange.GetArea(i).GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, false, null);
                            buffer.식("COUNTIF(" + text + ", " + cellAddress + ")");
                        }
                        // Any mode other than Duplicate gets the =1 test here.
                        buffer.식(((dupeUnique == SpreadsheetGear.DupeUnique.Duplicate) ? ">" : "=") + "1,NOT(ISBLANK(" + cellAddress + ")))");
                    }

                    /// <summary>
                    /// Numbers take the sorted-list path, and everything else takes the counter
                    /// path.
                    /// </summary>
                    internal override bool AppliesTo2(Worksheet.RuleComparer.CellContext context)
                    {
                        double A_2 = 0.0;
                        int num = context.GetRow();
                        int num2 = context.GetColumn();
                        if (base.TryGetNumber(num, num2, ref A_2))
                        {
                            FastList<double> A_3 = base.GetValues(true);
                            // LowerBound finds the first entry at or above the cell's number. The
                            // value is unique when it is the last entry or the next entry differs.
                            // For the ascending list 3, 5, 5, 8, the number 5 lands at index 1 and
                            // index 2 is also 5, so it is a duplicate; 8 lands at the last index
                            // and is unique.
                            int num3 = ArrayUtil.LowerBound(A_3, A_2);
                            bool flag = num3 + 1 == A_3.GetCount() || !(A_3.GetItem(num3 + 1) == A_2);
                            // Any mode other than Unique is treated as Duplicate on this path.
                            if (dupeUnique != SpreadsheetGear.DupeUnique.Unique)
                            {
                                return !flag;
                            }
                            return flag;
                        }
                        // The counter is prepared for this cell's own value on the owning format's
                        // worksheet.
                        Worksheet.RuleComparer.ConditionalFormat.ConditionRule je = owner.Owner();
                        uniqueSet.Initialize(je.GetWorksheet(), num, num2);
                        if (!uniqueSet.WantsCodes() && !uniqueSet.WantsTexts()) // guess: no logical/error code and no text to match
                        {
                            return false;
                        }
                        // Walks every area of the owning format through the counter's non-numeric
                        // visitor callbacks.
                        this.GetWorksheet().VisitAreas(je.GetAreas(), (INonNumericValueVisitor)uniqueSet);
                        // The XOR turns the tally into the answer: Unique matches when the count
                        // is exactly one, and Duplicate matches for any other count.
                        return (dupeUnique == SpreadsheetGear.DupeUnique.Duplicate) ^ (uniqueSet.GetMatchCount() == 1);
                    }
                }
            }

            /// <summary>
            /// Callback state for a cfRule element's attributes and children. Attributes may switch
            /// the rule's condition type and fill that type's settings. Children add formulas and
            /// colour-scale, data-bar, icon-set or extension data. Once isRuleValid is false, every
            /// later child is skipped whole.
            /// </summary>
            private sealed class CfRuleBodyReader
            {
                public StyleElementReader element;

                /// <summary>
                /// Only ever turns false here: through an unreadable type or a third formula.
                /// </summary>
                public bool isRuleValid;

                public Worksheet.RuleComparer.ConditionalFormat rule;

                /// <summary>
                /// Counts formula children. The first two become formulas 1 and 2, read against
                /// anchorRow and anchorColumn.
                /// </summary>
                public int formulaIndex;

                public int anchorRow;

                public int anchorColumn;

                public CfRuleBodyReader()
                {
                }

                internal void ReadAttribute()
                {
                    switch (element.CurrentLocalName())
                    {
                        case "type":
                            // The &= makes a failed type read stick across later attributes.
                            isRuleValid &= rule.ReadType(element);
                            return;
                        case "dxfId":
                            // Looks the index up in the package's differential format list, takes
                            // a reference on that shared entry, then refreshes the rule's flags.
                            rule.dxfStyle = element.GetPackage().StyleTables.DifferentialFormatList[((XmlPartReader)element).ReadInt()];
                            ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>)rule.dxfStyle).AddReference();
                            rule.UpdateFlags();
                            return;
                        case "priority":
                            // Stores the priority and passes the same value to the owner's
                            // RaiseVersion.
                            rule.owner.RaiseVersion(rule.priority = ((XmlPartReader)element).ReadInt());
                            return;
                        case "stopIfTrue":
                            rule.stopIfTrue = ((XmlPartReader)element).ReadBoolean();
                            return;
                        // The aboveAverage, percent, bottom, rank, stdDev and equalAverage
                        // attributes each first set the condition type they belong to, then fill
                        // that type's settings.
                        case "aboveAverage":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.AboveAverageCondition);
                            rule.AboveAverageSettings().SetIsAbove(((XmlPartReader)element).ReadBoolean());
                            return;
                        case "percent":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.Top10);
                            rule.Top10Settings().SetPercent(((XmlPartReader)element).ReadBoolean());
                            return;
                        case "bottom":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.Top10);
                            rule.Top10Settings().SetTopBottom(SpreadsheetGear.TopBottom.Bottom);
                            return;
                        case "operator":
                            rule.ReadOperator(element);
                            return;
                        case "text":
                            rule.ReadText(element);
                            return;
                        case "timePeriod":
                            rule.ReadTimePeriod(element);
                            return;
                        case "rank":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.Top10);
                            rule.Top10Settings().SetRank((int)((XmlPartReader)element).ReadUInt());
                            return;
                        // Here stdDev also turns includeEqual on, matching the inclusive
                        // comparison that SetAboveBelow gives the deviation kinds.
                        case "stdDev":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.AboveAverageCondition);
                            rule.AboveAverageSettings().SetIncludeEqual(true);
                            rule.AboveAverageSettings().SetStdDevCount((int)((XmlPartReader)element).ReadUInt());
                            return;
                        case "equalAverage":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.AboveAverageCondition);
                            rule.AboveAverageSettings().SetIncludeEqual(((XmlPartReader)element).ReadBoolean());
                            return;
                        // Unrecognised attributes are handed to CheckAttribute.
                        default:
                            ((XmlPartReader)element).CheckAttribute();
                            return;
                    }
                }

                internal void ReadElement()
                {
                    // After the rule has been marked invalid, its remaining children are consumed
                    // without being read.
                    if (!isRuleValid)
                    {
                        element.SkipElement();
                        return;
                    }
                    switch (element.LocalName())
                    {
                        case "formula":
                            // A third formula marks the rule invalid, so the check above skips it
                            // and every later child.
                            switch (formulaIndex++)
                            {
                                case 0:
                                    rule.ReadFormula(element, 1, anchorRow, anchorColumn);
                                    return;
                                case 1:
                                    rule.ReadFormula(element, 2, anchorRow, anchorColumn);
                                    return;
                                case 2:
                                    isRuleValid = false;
                                    element.SkipElement();
                                    return;
                                default:
                                    element.ThrowCorrupt();
                                    return;
                            }
                        case "colorScale":
                            rule.ColorScaleSettings().Read(element);
                            return;
                        case "dataBar":
                            rule.DataBarSettings().ReadXml(element);
                            return;
                        case "iconSet":
                            rule.IconSetSettings().ReadXml(element);
                            return;
                        case "extLst":
                            rule.ReadExtensionList(element);
                            return;
                        // Unrecognised children are handed to SkipIgnorable.
                        default:
                            ((XmlPartReader)element).SkipIgnorable();
                            return;
                    }
                }
            }

            /// <summary>
            /// Callback state for the cfRule attributes only, with no child handling. Besides the
            /// body reader's attributes it takes id and activePresent and records whether a
            /// priority was seen. It has no dxfId case.
            /// </summary>
            private sealed class CfRuleAttributesReader
            {
                public StyleElementReader element;

                public bool isTypeValid;

                public Worksheet.RuleComparer.ConditionalFormat rule;

                /// <summary>
                /// True once a priority attribute has been read.
                /// </summary>
                public bool hasPriority;

                public CfRuleAttributesReader()
                {
                }

                internal void ReadAttribute()
                {
                    switch (element.CurrentLocalName())
                    {
                        case "type":
                            isTypeValid &= rule.ReadType(element);
                            return;
                        case "priority":
                            hasPriority = true;
                            rule.owner.RaiseVersion(rule.priority = ((XmlPartReader)element).ReadInt());
                            return;
                        case "stopIfTrue":
                            rule.stopIfTrue = ((XmlPartReader)element).ReadBoolean();
                            return;
                        case "aboveAverage":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.AboveAverageCondition);
                            rule.AboveAverageSettings().SetIsAbove(((XmlPartReader)element).ReadBoolean());
                            return;
                        case "percent":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.Top10);
                            rule.Top10Settings().SetPercent(((XmlPartReader)element).ReadBoolean());
                            return;
                        case "bottom":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.Top10);
                            rule.Top10Settings().SetTopBottom(SpreadsheetGear.TopBottom.Bottom);
                            return;
                        case "operator":
                            rule.ReadOperator(element);
                            return;
                        case "text":
                            rule.ReadText(element);
                            return;
                        case "timePeriod":
                            rule.ReadTimePeriod(element);
                            return;
                        case "rank":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.Top10);
                            rule.Top10Settings().SetRank((int)((XmlPartReader)element).ReadUInt());
                            return;
                        // Here stdDev sets only the deviation count. includeEqual comes from
                        // equalAverage or keeps its earlier value.
                        case "stdDev":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.AboveAverageCondition);
                            rule.AboveAverageSettings().SetStdDevCount((int)((XmlPartReader)element).ReadUInt());
                            return;
                        case "equalAverage":
                            rule.SetConditionType(SpreadsheetGear.FormatConditionType.AboveAverageCondition);
                            rule.AboveAverageSettings().SetIncludeEqual(((XmlPartReader)element).ReadBoolean());
                            return;
                        // The identifier text is stored as read.
                        case "id":
                            rule.identifier = ((XmlPartReader)element).GetValue();
                            return;
                        // activePresent is accepted and ignored.
                        case "activePresent":
                            return;
                        default:
                            ((XmlPartReader)element).CheckAttribute();
                            return;
                    }
                }
            }

            private sealed partial class CfRuleState
            {
                public bool isExtended;

                public StyleElementReader element;

                public int position;

                public string name;

                public string value;

                public Worksheet.RuleComparer.ConditionalFormat rule;
            }
        }
    }
}
