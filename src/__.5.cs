/*
 * Provides the fill object and gradient wrappers behind an auto-filter color criterion, plus a
 * dynamic filter that matches values by average or date period and writes its condition records.
 * Every InteriorImpl write passes a delegate to 鳮 that edits an sg_猬. Pattern and gradient reads
 * call 鳮() and then take the sg_猬 from 黌(). SetColor and SetPattern both end in
 * UpdateFilterOperator, so filterOperator follows the pattern after each write. Gradient and color
 * stop wrappers hold no copy of the data and revalidate through GetGradientData on each access.
 * DynamicFilter keeps a criteria value and two bounds that Matches and the record writer both
 * read.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

internal partial class sg_呝 : sg_悀, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, sg_誃, ITab, sg_粂<sg_呝>
{
    internal partial class AutoFilterImpl : IAutoFilter
    {
        internal partial class ColumnFilter : IFilter
        {
            internal partial class InteriorImpl : ColumnFilterBase, sg_蓩, IInterior
            {
                /// <summary>
                /// Picks which of the two color setters on styles receives the color, then
                /// refreshes the filter operator. With a None, Solid or either gradient pattern the
                /// flag is inverted, so a Color write (patternColor false) on a solid fill goes to
                /// 鷝 and a PatternColor write goes to 鳮; with any other pattern they go the other
                /// way round.
                /// </summary>
                private void SetColor(sg_猬 styles, sg_涒 color, bool patternColor)
                {
                    Pattern pattern = styles.ꆙ();
                    if (pattern == Pattern.None || pattern == Pattern.Solid || pattern == Pattern.LinearGradient || pattern == Pattern.RectangularGradient)
                    {
                        patternColor = !patternColor;
                    }
                    if (patternColor)
                    {
                        styles.鷝(color, true);
                    }
                    else
                    {
                        styles.鳮(color, true);
                    }
                    // Runs last so the operator is derived from the pattern as it stands after the
                    // write; under a None pattern this call replaces both color slots, including
                    // the color just written, with the reset values.
                    UpdateFilterOperator(styles);
                }

                /// <summary>
                /// Stores the new pattern, then adjusts colors for it: for Solid the value from ꊈ
                /// is saved, ꍷ's result is written through 鳮 and the saved value through 鷝; for the
                /// two gradient kinds ꕕ is called on the gradient data. Other patterns only store
                /// the pattern.
                /// </summary>
                private void SetPattern(sg_猬 styles, Pattern pattern)
                {
                    styles.鷝(pattern, true);
                    if (pattern == Pattern.Solid)
                    {
                        // Saved first so the same value can be written back through 鷝 after the 鳮
                        // call.
                        sg_涒 color = styles.ꊈ();
                        styles.鳮(styles.ꍷ());
                        styles.鷝(color);
                    }
                    else if (pattern == Pattern.LinearGradient || pattern == Pattern.RectangularGradient)
                    {
                        styles.ꂪ().ꕕ();
                    }
                    // Same ordering as in SetColor: filterOperator must be derived from the
                    // pattern just written.
                    UpdateFilterOperator(styles);
                }

                /// <summary>
                /// Derives filterOperator from the current pattern: None means NoFill, and any
                /// other pattern, solid, patterned or gradient, means CellColor.
                /// </summary>
                private void UpdateFilterOperator(sg_猬 styles)
                {
                    Pattern pattern = styles.ꆙ();
                    if (pattern == Pattern.None)
                    {
                        filterOperator = AutoFilterOperator.NoFill;
                        // Under NoFill both color slots are reset to sg_涒.dwi and sg_涒.dwj, and
                        // the early return keeps CellColor from being set.
                        styles.鳮(sg_涒.dwi);
                        styles.鷝(sg_涒.dwj);
                        return;
                    }
                    filterOperator = AutoFilterOperator.CellColor;
                }

                Color IInterior.Color
                {
                    get
                    {
                        // The false argument matches the false that the Color setter passes to
                        // SetColor; PatternColor passes true in the same places.
                        return 鳮(false).鳮(鷝(), false);
                    }
                    set
                    {
                        鳮(delegate (sg_猬 styles)
                        {
                            // The setter only converts value to an sg_涒; the choice of slot is
                            // left to SetColor and the current pattern.
                            SetColor(styles, sg_涒.鳮(value), false);
                        });
                    }
                }

                bool IInterior.ColorDefined
                {
                    get
                    {
                        // GradientDefined, PatternDefined and PatternColorDefined likewise return
                        // true without reading styles.
                        return true;
                    }
                }

                int IInterior.ColorIndex
                {
                    get
                    {
                        return 鳮(false).鷝(鷝(), false);
                    }
                    set
                    {
                        鳮(delegate (sg_猬 styles)
                        {
                            // Index conversion here uses sg_鱀.ꆙ, while PatternColorIndex uses
                            // sg_鱀.ꂪ; the index is resolved to a Color through 鷝() first, so
                            // SetColor receives only the resolved color.
                            int index = sg_鱀.ꆙ(value);
                            Color color = 鷝().ꆙ(index);
                            SetColor(styles, sg_涒.鳮(color), false);
                        });
                    }
                }

                IGradient IInterior.Gradient
                {
                    get
                    {
                        // A new wrapper is built on each read, chosen by the current pattern, and
                        // any non-gradient pattern gives null. A wrapper stays usable only while
                        // the pattern keeps its kind, as GetGradientData checks.
                        鳮();
                        switch (黌().ꆙ())
                        {
                            case Pattern.LinearGradient:
                                return new GradientImpl.LinearGradientImpl(this);
                            case Pattern.RectangularGradient:
                                return new GradientImpl.RectangularGradientImpl(this);
                        }
                        return null;
                    }
                }

                bool IInterior.GradientDefined
                {
                    get
                    {
                        return true;
                    }
                }

                Pattern IInterior.Pattern
                {
                    get
                    {
                        // 鳮() is called before 黌() is read, the same order used by Gradient and
                        // GetGradientData.
                        鳮();
                        return 黌().ꆙ();
                    }
                    set
                    {
                        鳮(delegate (sg_猬 styles)
                        {
                            SetPattern(styles, value);
                        });
                    }
                }

                bool IInterior.PatternDefined
                {
                    get
                    {
                        return true;
                    }
                }

                Color IInterior.PatternColor
                {
                    get
                    {
                        // Passing true reads the side that SetColor writes for PatternColor.
                        return 鳮(true).鳮(鷝(), true);
                    }
                    set
                    {
                        鳮(delegate (sg_猬 styles)
                        {
                            SetColor(styles, sg_涒.鳮(value), true);
                        });
                    }
                }

                bool IInterior.PatternColorDefined
                {
                    get
                    {
                        return true;
                    }
                }

                int IInterior.PatternColorIndex
                {
                    get
                    {
                        return 鳮(true).鷝(鷝(), true);
                    }
                    set
                    {
                        鳮(delegate (sg_猬 styles)
                        {
                            // Uses sg_鱀.ꂪ rather than the ꆙ used by ColorIndex, then resolves
                            // through 鷝() as there.
                            int index = sg_鱀.ꂪ(value);
                            Color color = 鷝().ꆙ(index);
                            SetColor(styles, sg_涒.鳮(color), true);
                        });
                    }
                }

                ColorSchemeIndex IInterior.PatternThemeColor
                {
                    get
                    {
                        return 鳮(true).ꠢ();
                    }
                    set
                    {
                        鳮(delegate (sg_猬 styles)
                        {
                            // The scheme index is resolved to the RGB of the entry returned by
                            // 鷝().궼().鳮(value), and SetColor receives only that RGB.
                            Color rGB = 鷝().궼().鳮(value).RGB;
                            SetColor(styles, sg_涒.鳮(rGB), true);
                        });
                    }
                }

                double IInterior.PatternTintAndShade
                {
                    get
                    {
                        return 鳮(true).黌();
                    }
                    set
                    {
                    }
                }

                ColorSchemeIndex IInterior.ThemeColor
                {
                    get
                    {
                        return 鳮(false).ꠢ();
                    }
                    set
                    {
                        鳮(delegate (sg_猬 styles)
                        {
                            // Same resolution as PatternThemeColor, but passed to SetColor with
                            // patternColor false.
                            Color rGB = 鷝().궼().鳮(value).RGB;
                            SetColor(styles, sg_涒.鳮(rGB), false);
                        });
                    }
                }

                double IInterior.TintAndShade
                {
                    get
                    {
                        return 鳮(false).黌();
                    }
                    set
                    {
                    }
                }

                /// <summary>
                /// The four sg_蓩 members are not supported on this interior; each throws
                /// NotSupportedException when called.
                /// </summary>
                sg_涒 sg_蓩.䝋()
                {
                    throw new NotSupportedException();
                }

                void sg_蓩.䠺(sg_涒 value)
                {
                    throw new NotSupportedException();
                }

                sg_涒 sg_蓩.䤩()
                {
                    throw new NotSupportedException();
                }

                void sg_蓩.䨘(sg_涒 value)
                {
                    throw new NotSupportedException();
                }

                /// <summary>
                /// Base for the two gradient wrappers; it keeps only the owning InteriorImpl and
                /// reaches the gradient data through it, so subclasses differ only by the pattern
                /// kind they report and the extra properties they expose.
                /// </summary>
                internal abstract class GradientImpl : IGradient, IColorStops
                {
                    private InteriorImpl interior;

                    protected abstract Pattern GetPatternKind();

                    internal GradientImpl(InteriorImpl interior)
                    {
                        this.interior = interior;
                    }

                    IColorStops IGradient.ColorStops
                    {
                        get
                        {
                            // Called only to validate: it throws InvalidOperationException if the
                            // fill is no longer this gradient kind, before the wrapper itself is
                            // returned as the stop collection.
                            GetGradientData();
                            return this;
                        }
                    }

                    IColorStop IColorStops.this[int index]
                    {
                        get
                        {
                            // Checked against the live stop count, so valid indexes run from 0 to
                            // Count-1; with 2 stops, index 2 throws IndexOutOfRangeException.
                            if (index < 0 || index >= GetGradientData().鳮())
                            {
                                throw new IndexOutOfRangeException("Invalid color stop index.");
                            }
                            return CreateStop(index);
                        }
                    }

                    int IColorStops.Count
                    {
                        get
                        {
                            return GetGradientData().鳮();
                        }
                    }

                    IColorStop IColorStops.Add(double position)
                    {
                        GetGradientData();
                        // index starts at -1 and is set inside the delegate from ꍷ(position), then
                        // passed to 鳮 on the gradient data; the returned wrapper uses whatever
                        // index the delegate left.
                        int index = -1;
                        interior.鳮(delegate (sg_猬 styles)
                        {
                            index = styles.ꂪ().ꍷ(position);
                            styles.ꂪ().鳮(index);
                        });
                        return CreateStop(index);
                    }

                    void IColorStops.Clear()
                    {
                        // Validates first so a wrapper whose gradient kind no longer matches
                        // throws instead of reaching the delegate.
                        GetGradientData();
                        interior.鳮(delegate (sg_猬 styles)
                        {
                            styles.ꂪ().ꑦ();
                        });
                    }

                    private ColorStopImpl CreateStop(int index)
                    {
                        return new ColorStopImpl(this, index);
                    }

                    /// <summary>
                    /// Calls interior.鳮(), reads styles from interior.黌() and returns their
                    /// gradient data. It throws when there is no gradient data or the pattern
                    /// differs from GetPatternKind, e.g. for a LinearGradientImpl after Pattern is
                    /// set to Solid or RectangularGradient.
                    /// </summary>
                    private sg_猬.GradientData GetGradientData()
                    {
                        interior.鳮();
                        sg_猬 styles = interior.黌();
                        if (styles.ꂪ() == null || styles.ꆙ() != GetPatternKind())
                        {
                            throw new InvalidOperationException("Invalid gradient object.");
                        }
                        return styles.ꂪ();
                    }

                    /// <summary>
                    /// Refers to a stop by index only; each property re-reads the gradient data
                    /// through GetData, so values are current, but stopIndex changes only when this
                    /// wrapper's own Position setter reassigns it.
                    /// </summary>
                    internal class ColorStopImpl : IColorStop
                    {
                        private GradientImpl gradient;
                        private int stopIndex;

                        internal ColorStopImpl(GradientImpl gradient, int stopIndex)
                        {
                            this.gradient = gradient;
                            this.stopIndex = stopIndex;
                        }

                        Color IColorStop.Color
                        {
                            get
                            {
                                return GetData().龻(stopIndex);
                            }
                            set
                            {
                                // Setters call GetData only to validate, so a deleted or
                                // out-of-range stop throws before the delegate is passed on.
                                GetData();
                                gradient.interior.鳮(delegate (sg_猬 styles)
                                {
                                    styles.ꂪ().鳮(stopIndex, sg_涒.鳮(value));
                                });
                            }
                        }

                        double IColorStop.Position
                        {
                            get
                            {
                                return GetData().ꂪ(stopIndex);
                            }
                            set
                            {
                                GetData();
                                // The static GradientData.鳮 gets the new position before the
                                // delegate; inside it stopIndex is replaced by the index that 鳮
                                // returns, so later reads through this wrapper use the stop's new
                                // slot.
                                sg_猬.GradientData.鳮(value);
                                gradient.interior.鳮(delegate (sg_猬 styles)
                                {
                                    stopIndex = styles.ꂪ().鳮(stopIndex, value);
                                });
                            }
                        }

                        ColorSchemeIndex IColorStop.ThemeColor
                        {
                            get
                            {
                                return GetData().黌(stopIndex).ꠢ();
                            }
                            set
                            {
                                GetData();
                                gradient.interior.鳮(delegate (sg_猬 styles)
                                {
                                    // Theme colors resolve through the owning interior's 鷝().궼(),
                                    // the same route InteriorImpl.ThemeColor uses, and only the
                                    // RGB is stored in the stop.
                                    Color rGB = GetOwnerStyles().궼().鳮(value).RGB;
                                    styles.ꂪ().鳮(stopIndex, sg_涒.鳮(rGB));
                                });
                            }
                        }

                        double IColorStop.TintAndShade
                        {
                            get
                            {
                                return GetData().黌(stopIndex).黌();
                            }
                            set
                            {
                            }
                        }

                        void IColorStop.Delete()
                        {
                            // The DeleteStop delegate removes the stop at stopIndex; gradient is
                            // then cleared so any later use of this wrapper fails in GetData with
                            // "Invalid color stop.". Other stop wrappers keep their stored
                            // indexes.
                            GetData();
                            gradient.interior.鳮(DeleteStop);
                            gradient = null;
                        }

                        internal sg_卮 GetOwnerStyles()
                        {
                            return gradient.interior.鷝();
                        }

                        /// <summary>
                        /// Applies two checks: a deleted wrapper (null gradient) and an index at or
                        /// past the current count, e.g. stopIndex 3 after the list has shrunk to 3
                        /// stops.
                        /// </summary>
                        private sg_猬.GradientData GetData()
                        {
                            if (gradient == null)
                            {
                                throw new InvalidOperationException("Invalid color stop.");
                            }
                            sg_猬.GradientData data = gradient.GetGradientData();
                            if (stopIndex >= data.鳮())
                            {
                                throw new InvalidOperationException("Invalid color stop index.");
                            }
                            return data;
                        }

                        /// <summary>
                        /// Used as the delegate in Delete; it reads stopIndex when it runs.
                        /// </summary>
                        private void DeleteStop(sg_猬 styles)
                        {
                            styles.ꂪ().鷝(stopIndex);
                        }
                    }

                    /// <summary>
                    /// Adds Degree on top of the stop collection; valid only while the fill pattern
                    /// is LinearGradient.
                    /// </summary>
                    internal class LinearGradientImpl : GradientImpl, ILinearGradient, IGradient
                    {
                        internal LinearGradientImpl(InteriorImpl interior) : base(interior)
                        {
                        }

                        double ILinearGradient.Degree
                        {
                            get
                            {
                                return base.GetGradientData().鷝();
                            }
                            set
                            {
                                // Validated before the delegate sets the degree through 黌 on the
                                // gradient data.
                                base.GetGradientData();
                                interior.鳮(delegate (sg_猬 styles)
                                {
                                    styles.ꂪ().黌(value);
                                });
                            }
                        }

                        protected override Pattern GetPatternKind()
                        {
                            return Pattern.LinearGradient;
                        }
                    }

                    /// <summary>
                    /// Each of the four edge setters validates the wrapper, passes the value to the
                    /// static GradientData.鷝, then writes it inside the delegate.
                    /// </summary>
                    internal class RectangularGradientImpl : GradientImpl, IRectangularGradient, IGradient
                    {
                        internal RectangularGradientImpl(InteriorImpl interior) : base(interior)
                        {
                        }

                        double IRectangularGradient.RectangleBottom
                        {
                            get
                            {
                                return base.GetGradientData().黌();
                            }
                            set
                            {
                                base.GetGradientData();
                                sg_猬.GradientData.鷝(value);
                                interior.鳮(delegate (sg_猬 styles)
                                {
                                    styles.ꂪ().龻(value);
                                });
                            }
                        }

                        double IRectangularGradient.RectangleLeft
                        {
                            get
                            {
                                return base.GetGradientData().龻();
                            }
                            set
                            {
                                base.GetGradientData();
                                sg_猬.GradientData.鷝(value);
                                interior.鳮(delegate (sg_猬 styles)
                                {
                                    styles.ꂪ().ꂪ(value);
                                });
                            }
                        }

                        double IRectangularGradient.RectangleRight
                        {
                            get
                            {
                                return base.GetGradientData().ꂪ();
                            }
                            set
                            {
                                base.GetGradientData();
                                sg_猬.GradientData.鷝(value);
                                interior.鳮(delegate (sg_猬 styles)
                                {
                                    styles.ꂪ().ꆙ(value);
                                });
                            }
                        }

                        double IRectangularGradient.RectangleTop
                        {
                            get
                            {
                                return base.GetGradientData().ꆙ();
                            }
                            set
                            {
                                base.GetGradientData();
                                sg_猬.GradientData.鷝(value);
                                interior.鳮(delegate (sg_猬 styles)
                                {
                                    styles.ꂪ().ꊈ(value);
                                });
                            }
                        }

                        protected override Pattern GetPatternKind()
                        {
                            return Pattern.RectangularGradient;
                        }
                    }
                }
            }

            internal partial class DynamicFilter : ColumnFilterBase
            {
                /// <summary>
                /// criteria picks the rule Matches applies; lowerBound and upperBound hold the
                /// numbers it compares against: the average in lowerBound for above or below
                /// average, and a half-open range for the period criteria.
                /// </summary>
                private DynamicFilterCriteria criteria;
                private double lowerBound;
                private double upperBound;

                /// <summary>
                /// Leaves criteria at its zero value and both bounds at 0.0, not the NaN the other
                /// constructors start from.
                /// </summary>
                internal DynamicFilter(ColumnFilter owner) : base(owner)
                {
                }

                internal DynamicFilter(ColumnFilter owner, DynamicFilterCriteria criteria) : base(owner)
                {
                    this.criteria = criteria;
                    // Any comparison with NaN is false, so until a bound is set AboveAverage,
                    // BelowAverage and the period criteria match nothing.
                    lowerBound = double.NaN;
                    upperBound = double.NaN;
                }

                internal DynamicFilter(ColumnFilter owner, DynamicFilterCriteria criteria, sg_啌.NumberResult lower, sg_啌.NumberResult upper) : this(owner, criteria)
                {
                    // A bound is copied only when its NumberResult is non-null and 뮽() is true;
                    // otherwise it stays NaN from the chained constructor.
                    if (lower != null && lower.뮽())
                    {
                        lowerBound = lower.쁨();
                    }
                    if (upper != null && upper.뮽())
                    {
                        upperBound = upper.쁨();
                    }
                }

                internal override ColumnFilterBase CloneWith(ColumnFilter owner)
                {
                    // The object initializer runs after the constructor, so the copied bounds
                    // overwrite the NaN defaults on the new instance bound to owner.
                    return new DynamicFilter(owner, criteria)
                    {
                        lowerBound = lowerBound,
                        upperBound = upperBound
                    };
                }

                internal void 鳮(sg_턶 reader)
                {
                    // Creates a 鷝 handler holding the reader and this filter, registers the
                    // handler's 鳮 method with the reader as an sg_ャ delegate, then calls 옂() on
                    // the reader.
                    鷝 handler = new 鷝();
                    handler.Reader = reader;
                    handler.Owner = this;
                    handler.Reader.鳮(new sg_ャ(handler.鳮));
                    handler.Reader.옂();
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override bool IsDynamic()
                {
                    return true;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override AutoFilterOperator __nd4a65b84b4adaf4d0c296387()
                {
                    return AutoFilterOperator.Dynamic;
                }

                internal override object GetCriteriaValue()
                {
                    // Returns the criteria enum boxed as object.
                    return criteria;
                }

                internal override void __nffe194203240789245160511(sg_姷 writer)
                {
                    // conditionCount is 1 for above or below average, 2 for the period criteria
                    // listed, and 0 for every other criteria, including the quarter and month
                    // ones, which then get no condition records.
                    int conditionCount = 0;
                    CustomOperator firstOperator = CustomOperator.鷝;
                    CustomOperator secondOperator = CustomOperator.鷝;
                    switch (criteria)
                    {
                        case DynamicFilterCriteria.AboveAverage:
                            firstOperator = CustomOperator.龻;
                            conditionCount = 1;
                            break;
                        case DynamicFilterCriteria.BelowAverage:
                            firstOperator = CustomOperator.鳮;
                            conditionCount = 1;
                            break;
                        case DynamicFilterCriteria.Today:
                        case DynamicFilterCriteria.Yesterday:
                        case DynamicFilterCriteria.Tomorrow:
                        case DynamicFilterCriteria.ThisWeek:
                        case DynamicFilterCriteria.LastWeek:
                        case DynamicFilterCriteria.NextWeek:
                        case DynamicFilterCriteria.ThisMonth:
                        case DynamicFilterCriteria.LastMonth:
                        case DynamicFilterCriteria.NextMonth:
                        case DynamicFilterCriteria.ThisQuarter:
                        case DynamicFilterCriteria.LastQuarter:
                        case DynamicFilterCriteria.NextQuarter:
                        case DynamicFilterCriteria.ThisYear:
                        case DynamicFilterCriteria.LastYear:
                        case DynamicFilterCriteria.NextYear:
                        case DynamicFilterCriteria.YearToDate:
                            firstOperator = CustomOperator.GreaterThan;
                            secondOperator = CustomOperator.黌;
                            conditionCount = 2;
                            break;
                    }
                    // Header order: 0, the code from AutoFilterImpl.鳮(criteria), the condition
                    // count, then fixed fields and uint.MaxValue ahead of the 16 passed to 똣.
                    writer.덖(0);
                    writer.덖(AutoFilterImpl.鳮(criteria));
                    writer.덖(conditionCount);
                    writer.덖(0);
                    writer.뉧(8);
                    writer.덖(0);
                    ((sg_夈)writer).鷝(uint.MaxValue);
                    writer.똣(16);
                    // Condition 0 pairs firstOperator with lowerBound and condition 1 pairs
                    // secondOperator with upperBound; e.g. ThisMonth writes GreaterThan with
                    // lowerBound, then 黌 with upperBound, and the average criteria write only the
                    // first record.
                    for (int i = 0; i < conditionCount; i++)
                    {
                        writer.Ꙅ();
                        writer.鳮(sg_姷.RecordType.ꍷ);
                        writer.딴(2175);
                        writer.딴(1);
                        // The four values from chf.cgy.range are written in the order ꜳ, ꠢ, 龻, ꂪ.
                        writer.딴(chf.cgy.range.ꜳ());
                        writer.딴(chf.cgy.range.ꠢ());
                        writer.딴(chf.cgy.range.龻());
                        writer.딴(chf.cgy.range.ꂪ());
                        double bound = (i == 0) ? lowerBound : upperBound;
                        CustomOperator comparison = (i == 0) ? firstOperator : secondOperator;
                        writer.노(4);
                        writer.노((int)comparison);
                        ((sg_夈)writer).鳮(bound);
                    }
                }

                internal override bool Matches(int row, int column, double value)
                {
                    // The average and zero-value cases return directly; the period, quarter and
                    // month cases set matches and fall through to a final check that also requires
                    // ꑦ() on the cell at row, column. A criteria outside all cases leaves matches
                    // false.
                    bool matches = false;
                    switch (criteria)
                    {
                        case DynamicFilterCriteria.AboveAverage:
                            // lowerBound holds the comparison value for both average cases, so a
                            // value equal to it matches neither.
                            return value > lowerBound;
                        case DynamicFilterCriteria.BelowAverage:
                            return value < lowerBound;
                        // The enum's zero value matches every value and skips the final cell
                        // check.
                        case default(DynamicFilterCriteria):
                            return true;
                        case DynamicFilterCriteria.Today:
                        case DynamicFilterCriteria.Yesterday:
                        case DynamicFilterCriteria.Tomorrow:
                        case DynamicFilterCriteria.ThisWeek:
                        case DynamicFilterCriteria.LastWeek:
                        case DynamicFilterCriteria.NextWeek:
                        case DynamicFilterCriteria.ThisMonth:
                        case DynamicFilterCriteria.LastMonth:
                        case DynamicFilterCriteria.NextMonth:
                        case DynamicFilterCriteria.ThisQuarter:
                        case DynamicFilterCriteria.LastQuarter:
                        case DynamicFilterCriteria.NextQuarter:
                        case DynamicFilterCriteria.ThisYear:
                        case DynamicFilterCriteria.LastYear:
                        case DynamicFilterCriteria.NextYear:
                        case DynamicFilterCriteria.YearToDate:
                            // Half-open range: with lowerBound 100 and upperBound 131, 130.5
                            // matches and 131 does not.
                            matches = (value >= lowerBound && value < upperBound);
                            break;
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter1:
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter2:
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter3:
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter4:
                            {
                                // Only values accepted by sg_溁.鷝 under the workbook's Date1904
                                // setting are converted; the rest stay unmatched. The target is
                                // the offset from AllDatesInPeriodQuarter1 plus one, e.g. Quarter3
                                // gives 3, which needs the four members to be consecutive.
                                bool date1904 = chf.cgy.sheet.Owner.get_Date1904();
                                if (sg_溁.鷝(value, date1904))
                                {
                                    sg_溁 date = default(sg_溁);
                                    date.龻(value, date1904);
                                    matches = (date.dxm() == (int)(criteria - DynamicFilterCriteria.AllDatesInPeriodQuarter1 + 1));
                                }
                                break;
                            }
                        case DynamicFilterCriteria.AllDatesInPeriodJanuary:
                        case DynamicFilterCriteria.AllDatesInPeriodFebruary:
                        case DynamicFilterCriteria.AllDatesInPeriodMarch:
                        case DynamicFilterCriteria.AllDatesInPeriodApril:
                        case DynamicFilterCriteria.AllDatesInPeriodMay:
                        case DynamicFilterCriteria.AllDatesInPeriodJune:
                        case DynamicFilterCriteria.AllDatesInPeriodJuly:
                        case DynamicFilterCriteria.AllDatesInPeriodAugust:
                        case DynamicFilterCriteria.AllDatesInPeriodSeptember:
                        case DynamicFilterCriteria.AllDatesInPeriodOctober:
                        case DynamicFilterCriteria.AllDatesInPeriodNovember:
                        case DynamicFilterCriteria.AllDatesInPeriodDecember:
                            {
                                bool date1904 = chf.cgy.sheet.Owner.get_Date1904();
                                if (sg_溁.鷝(value, date1904))
                                {
                                    sg_溁 date = default(sg_溁);
                                    date.龻(value, date1904);
                                    // Same offset rule for months: AllDatesInPeriodMarch minus
                                    // AllDatesInPeriodJanuary plus one is 3, compared with ꨀ() of
                                    // the converted date.
                                    matches = (date.ꨀ() == (int)(criteria - DynamicFilterCriteria.AllDatesInPeriodJanuary + 1));
                                }
                                break;
                            }
                    }
                    // The && stops early, so the cell is only looked up when the criteria test has
                    // already passed.
                    return matches && chf.cgy.sheet.ꤑ(row, column).ꑦ();
                }

                private double ToSerialDay(DateTime date)
                {
                    // Converts the ticks to a serial number under the workbook's Date1904 setting
                    // and floors it, so any time of day maps to that day's whole number, e.g.
                    // 100.75 becomes 100.
                    bool date1904 = chf.cgy.sheet.Owner.get_Date1904();
                    return Math.Floor(sg_溁.鳮(date.Ticks, date1904));
                }
            }
        }
    }
}
