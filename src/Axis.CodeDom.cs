/// <summary>
/// Implements SpreadsheetGear's IAxis for one chart axis, keeping its tick labels, format,
/// gridlines, optional title and a scale object from the nested act hierarchy that stores bounds,
/// units, crossing and plot order. Public setters follow one pattern: BeforeWrite, route the change
/// through the abstract 짓() to whichever scale is active, then RaiseChanged on the object returned
/// by 뻴(). The same state travels in two file forms: BIFF records through BiffRecordStream, read by
/// each scale's 쪎, 쯘 or 챲 and written by 비(BiffRecordStream), and chart XML through 븹(sg_셆, sg_킇)
/// and 빏(XmlPartWriter). After a BIFF load, 쪃 on the scale turns stored units back into in-memory
/// values, so it must run before those values are read. The subclasses acq, acr and acs choose the
/// scale kind, and 짞 releases every child and nulls the back-links.
/// </summary>
internal abstract class sg_쾫 : SpreadsheetGear.Charts.IAxis
{
    #region Nested Types

    /// <summary>
    /// Category axis. The acv category scale is created in the constructor and kept for the axis's
    /// whole life; a value scale can be attached beside it, and while that exists 짓() returns it,
    /// so every scale property and the BIFF writer work on the value scale instead.
    /// </summary>
    internal class acq : sg_쾫
    {
        /// <summary>
        /// Always present after construction; only 짞 releases it.
        /// </summary>
        private sg_쾫.act.acu.acv categoryScale;
        /// <summary>
        /// Null unless a chart type or a copy has asked for a value scale through 짿.
        /// </summary>
        private sg_쾫.act.acw valueScale;

        public override SpreadsheetGear.Charts.AxisType Type
        {
            get { return SpreadsheetGear.Charts.AxisType.Category; }
        }

        /// <summary>
        /// The base releases tick labels, gridlines and title first; both scales are then detached
        /// through 쩢 and nulled, and the null checks inside the release helpers make a second call
        /// harmless.
        /// </summary>
        internal override void 짞(sg_썀 A_0)
        {
            base.짞(A_0);
            ReleaseCategoryScale();
            ReleaseValueScale();
        }

        /// <summary>
        /// Copies another category axis. When the source carries a value scale, ours is obtained
        /// through 짿(false), which skips the 쩭 defaults because 븹 overwrites every field straight
        /// after; when the source has none, ours is released so 짓() falls back to the category
        /// scale.
        /// </summary>
        internal void 븹(sg_쾫.acq A_0, 壔.쌔 A_1)
        {
            base.븹(A_0, A_1);
            if (A_0.valueScale != null)
            {
                짿(false);
                valueScale.븹(A_0.valueScale);
            }
            else
            {
                ReleaseValueScale();
            }
            // The category scale is copied in both branches, so the fallback scale also matches
            // the source.
            categoryScale.븹(A_0.categoryScale);
        }

        /// <summary>
        /// Resets to defaults: the value-scale reference is dropped so 짓() returns the category
        /// scale, which is then reset through 쩭.
        /// </summary>
        internal override void 짩()
        {
            base.짩();
            valueScale = null;
            categoryScale.쩭();
        }

        /// <summary>
        /// The scale is chosen before base.짴 runs, because base.짴 calls 짓().쩸 and must reach the
        /// scale that is active after this switch. The seven listed chart type values attach a
        /// value scale, any other value releases it.
        /// </summary>
        internal override void 짴(SpreadsheetGear.Charts.ChartType A_0)
        {
            switch (A_0)
            {
                case (SpreadsheetGear.Charts.ChartType)13:
                case (SpreadsheetGear.Charts.ChartType)14:
                case (SpreadsheetGear.Charts.ChartType)69:
                case (SpreadsheetGear.Charts.ChartType)70:
                case (SpreadsheetGear.Charts.ChartType)71:
                case (SpreadsheetGear.Charts.ChartType)72:
                case (SpreadsheetGear.Charts.ChartType)73:
                    // Passing true means a newly created value scale starts from its 쩭 defaults;
                    // an existing one is kept with its current settings.
                    짿(true);
                    break;
                default:
                    ReleaseValueScale();
                    break;
            }
            // Runs the shared chart-type defaults on whichever scale the switch left active.
            base.짴(A_0);
        }

        /// <summary>
        /// Creates the value scale lazily and returns it. The argument only matters on creation:
        /// true applies 쩭 defaults, false leaves the fresh fields at their zero values for a caller
        /// that will copy into them.
        /// </summary>
        internal override sg_쾫.act 짿(bool A_0)
        {
            if (valueScale == null)
            {
                valueScale = new sg_쾫.act.acw(this);
                if (A_0)
                    valueScale.쩭();
            }
            return valueScale;
        }

        /// <summary>
        /// Active scale for all scale properties: the value scale when one is attached, otherwise
        /// the category scale.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal override sg_쾫.act 짓()
        {
            if (valueScale != null)
                return valueScale;
            return categoryScale;
        }

        /// <summary>
        /// Both release helpers check for null first, so 짞 and the copy path can call them whether
        /// or not the scale exists.
        /// </summary>
        private void ReleaseCategoryScale()
        {
            if (categoryScale != null)
            {
                categoryScale.쩢();
                categoryScale = null;
            }
        }

        private void ReleaseValueScale()
        {
            if (valueScale != null)
            {
                valueScale.쩢();
                valueScale = null;
            }
        }

        /// <summary>
        /// The base constructor creates tick labels and format before the category scale is
        /// attached here.
        /// </summary>
        internal acq(sg_쾠 A_0)
            : base(A_0)
        {
            categoryScale = new sg_쾫.act.acu.acv(this);
        }
    }

    /// <summary>
    /// Value axis with one acw scale created in the constructor; 짿 and 짓() both return that same
    /// scale and never create a second one.
    /// </summary>
    internal class acr : sg_쾫
    {
        /// <summary>
        /// Replaced only by 짞, which detaches and nulls it.
        /// </summary>
        private sg_쾫.act.acw scale;

        public override SpreadsheetGear.Charts.AxisType Type
        {
            get { return SpreadsheetGear.Charts.AxisType.Value; }
        }

        internal override void 짞(sg_썀 A_0)
        {
            base.짞(A_0);
            ReleaseScale();
        }

        /// <summary>
        /// Copies the shared axis parts through the base, then every field of the source's value
        /// scale into this axis's own scale object.
        /// </summary>
        internal void 븹(sg_쾫.acr A_0, 壔.쌔 A_1)
        {
            base.븹(A_0, A_1);
            scale.븹(A_0.scale);
        }

        /// <summary>
        /// After the base defaults, the scale resets to linear with all bounds and units automatic.
        /// </summary>
        internal override void 짩()
        {
            base.짩();
            scale.쩭();
        }

        /// <summary>
        /// The argument is ignored here because a value axis already owns exactly one value scale.
        /// </summary>
        internal override sg_쾫.act 짿(bool A_0)
        {
            return scale;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override sg_쾫.act 짓()
        {
            return scale;
        }

        private void ReleaseScale()
        {
            if (scale != null)
            {
                scale.쩢();
                scale = null;
            }
        }

        /// <summary>
        /// The scale holds a back-link to this axis, so it is created after the base constructor
        /// has set up the axes collection.
        /// </summary>
        internal acr(sg_쾠 A_0)
            : base(A_0)
        {
            scale = new sg_쾫.act.acw(this);
        }
    }

    /// <summary>
    /// Series axis backed by a plain acu scale. It does not override 짿, so the base version returns
    /// null, and scale members that acu does not override reach the base act members.
    /// </summary>
    internal class acs : sg_쾫
    {
        /// <summary>
        /// A plain acu, so tick spacing, crossing and plot order are stored but no bounds or time
        /// units.
        /// </summary>
        private sg_쾫.act.acu scale;

        public override SpreadsheetGear.Charts.AxisType Type
        {
            get { return SpreadsheetGear.Charts.AxisType.Series; }
        }

        internal override void 짞(sg_썀 A_0)
        {
            base.짞(A_0);
            ReleaseScale();
        }

        /// <summary>
        /// Copies shared parts through the base, then the source's spacing, crossing and
        /// reverse-order fields into this scale.
        /// </summary>
        internal void 븹(sg_쾫.acs A_0, 壔.쌔 A_1)
        {
            base.븹(A_0, A_1);
            scale.븹(A_0.scale);
        }

        internal override void 짩()
        {
            base.짩();
            scale.쩭();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override sg_쾫.act 짓()
        {
            return scale;
        }

        private void ReleaseScale()
        {
            if (scale != null)
            {
                scale.쩢();
                scale = null;
            }
        }

        /// <summary>
        /// The scale keeps a back-link to this axis until 짞 releases it.
        /// </summary>
        internal acs(sg_쾠 A_0)
            : base(A_0)
        {
            scale = new sg_쾫.act.acu(this);
        }
    }

    /// <summary>
    /// Holds the scale settings of one axis. Members a scale kind does not support fall through to
    /// the base, which raises through 鰄.빰().
    /// </summary>
    internal abstract class act
    {
        #region Nested Types

        /// <summary>
        /// Category-style scale: label and mark spacing, the between-categories switch and the
        /// crossing fields of the BIFF record written by 쪙. Series axes use it as is; acv extends
        /// it for category and date axes.
        /// </summary>
        internal class acu : sg_쾫.act
        {
            /// <summary>
            /// Draw every n-th label; kept between 1 and 2147483646 when set through 쨕.
            /// </summary>
            private int tickLabelSpacing;
            private int tickMarkSpacing;
            /// <summary>
            /// While true, the automatic layout in acv.븹(int, int, double) may replace
            /// tickLabelSpacing.
            /// </summary>
            private bool tickLabelSpacingIsAuto;
            /// <summary>
            /// Read through 쩌 as a 0.5 or 0 offset and through 찚 and 쫱 by acv.
            /// </summary>
            private bool axisBetweenCategories;

            [System.Runtime.CompilerServices.SpecialName]
            internal override int 쨊()
            {
                return tickLabelSpacing;
            }

            /// <summary>
            /// Passes the value with the bounds 1 and 2147483646 and the property name to 鰄.븹
            /// before storing it.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal override void 쨕(int A_0)
            {
                鰄.븹(A_0, 1, 2147483646, "TickLabelSpacing");
                tickLabelSpacing = A_0;
                // An explicit spacing turns automatic spacing off, so later layout passes leave it
                // alone.
                tickLabelSpacingIsAuto = false;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override bool 쨠()
            {
                return tickLabelSpacingIsAuto;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override void 쨫(bool A_0)
            {
                tickLabelSpacingIsAuto = A_0;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override int 쨶()
            {
                return tickMarkSpacing;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override void 쩁(int A_0)
            {
                鰄.븹(A_0, 1, 2147483646, "TickMarkSpacing");
                tickMarkSpacing = A_0;
            }

            /// <summary>
            /// Returns 0.5 when the axis sits between categories and 0 otherwise; acw returns
            /// double.MaxValue instead.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal override double 쩌()
            {
                return (axisBetweenCategories ? 0.5 : 0.0);
            }

            /// <summary>
            /// Scale kind used by 빥() to pick the XML element: sg_퇧.븹 maps to catAx, sg_퇧.빏 to
            /// dateAx and sg_퇧.비 to valAx.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal override sg_퇧 쩗()
            {
                return sg_퇧.븹;
            }

            internal override void 쩢()
            {
                base.쩢();
            }

            /// <summary>
            /// The base part copies crossesAt, crosses and reversePlotOrder before the four spacing
            /// fields.
            /// </summary>
            internal void 븹(sg_쾫.act.acu A_0)
            {
                base.븹(A_0);
                tickLabelSpacingIsAuto = A_0.tickLabelSpacingIsAuto;
                axisBetweenCategories = A_0.axisBetweenCategories;
                tickLabelSpacing = A_0.tickLabelSpacing;
                tickMarkSpacing = A_0.tickMarkSpacing;
            }

            /// <summary>
            /// Defaults: crossing at 1, spacing 1 for labels and marks, automatic label spacing and
            /// between-categories on. acv calls this first and then sets crossesAt back to 0, so
            /// only series scales keep 1.
            /// </summary>
            internal override void 쩭()
            {
                base.쩭();
                crossesAt = 1;
                tickLabelSpacing = tickMarkSpacing = 1;
                tickLabelSpacingIsAuto = axisBetweenCategories = true;
            }

            internal override void 쩸(SpreadsheetGear.Charts.ChartType A_0)
            {
            }

            /// <summary>
            /// Post-load step: when 븹() reports true, the crossing is put back to automatic at
            /// position 1, whatever the loaded record held.
            /// </summary>
            internal override void 쪃(sg_쿌 A_0)
            {
                if (((sg_쾫.act)this).븹())
                {
                    crossesAt = 1;
                    crosses = SpreadsheetGear.Charts.AxisCrosses.Automatic;
                }
            }

            /// <summary>
            /// Reads four 16-bit fields in record order: crossing position, label spacing, mark
            /// spacing, then flags.
            /// </summary>
            internal override void 쪎(BiffRecordStream A_0)
            {
                crossesAt = ((sg_썷)A_0).빰();
                tickLabelSpacing = ((sg_썷)A_0).빰();
                // The record carries no automatic flag for label spacing, so a spacing of exactly
                // 1 is taken as automatic; a stored 2 reads as fixed spacing 2.
                tickLabelSpacingIsAuto = tickLabelSpacing == 1;
                tickMarkSpacing = ((sg_썷)A_0).빰();
                ushort num = ((sg_썷)A_0).빰();
                // Flag bits: 1 between categories, 2 crossing at maximum, 4 reverse plot order. A
                // clear bit 2 leaves crosses as it was.
                axisBetweenCategories = (num & 1) != 0;
                if ((num & 2) != 0)
                    crosses = SpreadsheetGear.Charts.AxisCrosses.Maximum;
                reversePlotOrder = (num & 4) != 0;
            }

            /// <summary>
            /// Writes the qg.윿 record in the same field order 쪎 reads, each numeric value passed
            /// through 鰄.븹 first, and closes it with 빏().
            /// </summary>
            internal override void 쪙(BiffRecordStream A_0)
            {
                A_0.비(BiffRecordStream.qg.윿);
                bool flag1 = ((sg_쾫.act)this).븹();
                bool flag2 = false;
                // The maximum-crossing bit is written only when crosses is Maximum and 븹() is
                // false; with 븹() true it stays clear.
                if (crosses == SpreadsheetGear.Charts.AxisCrosses.Maximum && !flag1)
                    flag2 = true;
                ((sg_썷)A_0).빚(鰄.븹(crossesAt));
                ((sg_썷)A_0).빚(鰄.븹((double)tickLabelSpacing));
                ((sg_썷)A_0).빚(鰄.븹((double)tickMarkSpacing));
                // Example: between categories on and reversed order gives flags 1 | 4 = 5.
                ushort a_2 = 0;
                if (axisBetweenCategories)
                    a_2 |= 1;
                if (flag2)
                    a_2 |= 2;
                if (reversePlotOrder)
                    a_2 |= 4;
                ((sg_썷)A_0).빚((int)a_2);
                A_0.빏();
            }

            internal override void 쪤(SpreadsheetGear.Charts.CategoryType A_0)
            {
            }

            internal acu(sg_쾫 A_0)
                : base(A_0)
            {
            }

            #region Nested Types

            /// <summary>
            /// Category scale that can act as a time scale: adds minimum, maximum, major and minor
            /// units with their time units, a base unit, and an automatic flag for each, plus the
            /// category type.
            /// </summary>
            internal class acv : sg_쾫.act.acu
            {
                private double minimumScale;
                private double maximumScale;
                private double majorUnit;
                private double minorUnit;
                private SpreadsheetGear.Charts.TimeUnit majorUnitScale;
                private SpreadsheetGear.Charts.TimeUnit minorUnitScale;
                private SpreadsheetGear.Charts.TimeUnit baseUnit;
                private bool minimumScaleIsAuto;
                private bool maximumScaleIsAuto;
                private bool majorUnitIsAuto;
                private bool minorUnitIsAuto;
                private bool baseUnitIsAuto;
                /// <summary>
                /// While true, the category type reads as AutomaticScale and UsesTimeScale decides
                /// time or category from the data on each call.
                /// </summary>
                private bool categoryTypeIsAuto;
                /// <summary>
                /// Meaningful on its own only when categoryTypeIsAuto is false; otherwise
                /// UsesTimeScale overwrites it.
                /// </summary>
                private bool isTimeScale;

                [System.Runtime.CompilerServices.SpecialName]
                internal override SpreadsheetGear.Charts.TimeUnit 쪯()
                {
                    return baseUnit;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쪺(SpreadsheetGear.Charts.TimeUnit A_0)
                {
                    baseUnit = A_0;
                    baseUnitIsAuto = false;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override bool 쫅()
                {
                    return baseUnitIsAuto;
                }

                /// <summary>
                /// The assignment inside the condition stores the flag first; turning automatic on
                /// also resets the base unit to Days, turning it off keeps the current unit.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쫐(bool A_0)
                {
                    if (baseUnitIsAuto = A_0)
                        baseUnit = SpreadsheetGear.Charts.TimeUnit.Days;
                }

                /// <summary>
                /// Automatic wins over isTimeScale, so a stored time flag is hidden while the type
                /// is automatic.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal override SpreadsheetGear.Charts.CategoryType 쫛()
                {
                    if (categoryTypeIsAuto)
                        return SpreadsheetGear.Charts.CategoryType.AutomaticScale;
                    if (isTimeScale)
                        return SpreadsheetGear.Charts.CategoryType.TimeScale;
                    return SpreadsheetGear.Charts.CategoryType.CategoryScale;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쫦(SpreadsheetGear.Charts.CategoryType A_0)
                {
                    쪤(A_0);
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override bool 쫱()
                {
                    return base.axisBetweenCategories;
                }

                /// <summary>
                /// The change is applied only when 븹(false).비() returns true; otherwise the call
                /// does nothing and raises nothing here.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쫼(bool A_0)
                {
                    if (((sg_쾫.act)this).븹(false).비())
                        찥(A_0);
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override SpreadsheetGear.Charts.AxisCrosses 쬇()
                {
                    return crosses;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쬒(SpreadsheetGear.Charts.AxisCrosses A_0)
                {
                    crosses = A_0;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override double 쬝()
                {
                    return crossesAt;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override double 쬨()
                {
                    return majorUnit;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override bool 쬳()
                {
                    return majorUnitIsAuto;
                }

                /// <summary>
                /// Turning automatic on resets the major unit to 1 Days; turning it off keeps the
                /// last values as the fixed ones.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쬾(bool A_0)
                {
                    if (majorUnitIsAuto = A_0)
                    {
                        majorUnitScale = SpreadsheetGear.Charts.TimeUnit.Days;
                        majorUnit = 1;
                    }
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override SpreadsheetGear.Charts.TimeUnit 쭉()
                {
                    return majorUnitScale;
                }

                /// <summary>
                /// Setting the unit scale makes the major unit fixed but leaves the unit count
                /// untouched; 쯍 does the same for the minor unit.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쭔(SpreadsheetGear.Charts.TimeUnit A_0)
                {
                    majorUnitScale = A_0;
                    majorUnitIsAuto = false;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override double 쭟()
                {
                    return maximumScale;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override bool 쭪()
                {
                    return maximumScaleIsAuto;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쭵(bool A_0)
                {
                    maximumScaleIsAuto = A_0;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override double 쮀()
                {
                    return minimumScale;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override bool 쮋()
                {
                    return minimumScaleIsAuto;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쮖(bool A_0)
                {
                    minimumScaleIsAuto = A_0;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override double 쮡()
                {
                    return minorUnit;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override bool 쮬()
                {
                    return minorUnitIsAuto;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쮷(bool A_0)
                {
                    if (minorUnitIsAuto = A_0)
                    {
                        minorUnitScale = SpreadsheetGear.Charts.TimeUnit.Days;
                        minorUnit = 1;
                    }
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override SpreadsheetGear.Charts.TimeUnit 쯂()
                {
                    return minorUnitScale;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override void 쯍(SpreadsheetGear.Charts.TimeUnit A_0)
                {
                    minorUnitScale = A_0;
                    minorUnitIsAuto = false;
                }

                /// <summary>
                /// A time scale reports sg_퇧.빏, which 빥() writes as a dateAx element; otherwise the
                /// category kind from acu.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal override sg_퇧 쩗()
                {
                    if (UsesTimeScale())
                        return sg_퇧.빏;
                    return base.쩗();
                }

                internal override void 쩢()
                {
                    base.쩢();
                }

                /// <summary>
                /// The base copy runs first for crossing, plot order and spacing; then every
                /// time-scale field is copied, including the auto flags.
                /// </summary>
                internal void 븹(sg_쾫.act.acu.acv A_0)
                {
                    base.븹(A_0);
                    baseUnitIsAuto = A_0.baseUnitIsAuto;
                    baseUnit = A_0.baseUnit;
                    categoryTypeIsAuto = A_0.categoryTypeIsAuto;
                    majorUnitIsAuto = A_0.majorUnitIsAuto;
                    maximumScaleIsAuto = A_0.maximumScaleIsAuto;
                    minimumScaleIsAuto = A_0.minimumScaleIsAuto;
                    minorUnitIsAuto = A_0.minorUnitIsAuto;
                    isTimeScale = A_0.isTimeScale;
                    majorUnit = A_0.majorUnit;
                    majorUnitScale = A_0.majorUnitScale;
                    maximumScale = A_0.maximumScale;
                    minimumScale = A_0.minimumScale;
                    minorUnit = A_0.minorUnit;
                    minorUnitScale = A_0.minorUnitScale;
                }

                /// <summary>
                /// Defaults: automatic everything, bounds 0, units 1 Days and not a time scale.
                /// </summary>
                internal override void 쩭()
                {
                    base.쩭();
                    minimumScale = maximumScale = 0;
                    majorUnit = 1;
                    majorUnitScale = minorUnitScale = baseUnit = SpreadsheetGear.Charts.TimeUnit.Days;
                    minorUnit = 1;
                    // Overrides the crossing of 1 set by acu.쩭, so a category axis starts crossing
                    // at 0.
                    crossesAt = 0;
                    minimumScaleIsAuto = maximumScaleIsAuto = majorUnitIsAuto = minorUnitIsAuto = baseUnitIsAuto = categoryTypeIsAuto = true;
                    isTimeScale = false;
                }

                /// <summary>
                /// After the acu step, the four listed chart type values force the category type
                /// back to automatic and clear the time flag.
                /// </summary>
                internal override void 쩸(SpreadsheetGear.Charts.ChartType A_0)
                {
                    base.쩸(A_0);
                    switch (A_0)
                    {
                        case (SpreadsheetGear.Charts.ChartType)65:
                        case (SpreadsheetGear.Charts.ChartType)66:
                        case (SpreadsheetGear.Charts.ChartType)67:
                        case (SpreadsheetGear.Charts.ChartType)68:
                            categoryTypeIsAuto = true;
                            isTimeScale = false;
                            break;
                    }
                }

                /// <summary>
                /// Post-load conversion: with a Months or Years base unit the record held unit
                /// counts, which UnitCountToDate turns into date serials. Automatic bounds are left
                /// as they are, and crossesAt is converted only when crosses is Custom.
                /// </summary>
                internal override void 쪃(sg_쿌 A_0)
                {
                    base.쪃(A_0);
                    minimumScale = UnitCountToDate(baseUnit, minimumScale, minimumScaleIsAuto);
                    maximumScale = UnitCountToDate(baseUnit, maximumScale, maximumScaleIsAuto);
                    crossesAt = UnitCountToDate(baseUnit, crossesAt, crosses != SpreadsheetGear.Charts.AxisCrosses.Custom);
                }

                /// <summary>
                /// Reads nine 16-bit fields in order: minimum, maximum, major unit, major unit
                /// scale, minor unit, minor unit scale, base unit, crossing position and flags.
                /// </summary>
                internal override void 쯘(BiffRecordStream A_0)
                {
                    minimumScale = ((sg_썷)A_0).빰();
                    maximumScale = ((sg_썷)A_0).빰();
                    majorUnit = ((sg_썷)A_0).빰();
                    majorUnitScale = (SpreadsheetGear.Charts.TimeUnit)((sg_썷)A_0).빰();
                    minorUnit = ((sg_썷)A_0).빰();
                    minorUnitScale = (SpreadsheetGear.Charts.TimeUnit)((sg_썷)A_0).빰();
                    baseUnit = (SpreadsheetGear.Charts.TimeUnit)((sg_썷)A_0).빰();
                    crossesAt = ((sg_썷)A_0).빰();
                    // Flag bits: 1 auto minimum, 2 auto maximum, 4 auto major unit, 8 auto minor
                    // unit, 16 time scale, 32 auto base unit, 64 automatic crossing, 128 automatic
                    // category type.
                    ushort num = ((sg_썷)A_0).빰();
                    minimumScaleIsAuto = (num & 1) != 0;
                    maximumScaleIsAuto = (num & 2) != 0;
                    majorUnitIsAuto = (num & 4) != 0;
                    minorUnitIsAuto = (num & 8) != 0;
                    isTimeScale = (num & 16) != 0;
                    baseUnitIsAuto = (num & 32) != 0;
                    // Bit 64 is applied only while crosses still has the numeric value 0; a
                    // crossing already set by an earlier record, such as Maximum from 쪎, is kept.
                    if ((int)crosses == 0)
                    {
                        if ((num & 64) != 0)
                            crosses = SpreadsheetGear.Charts.AxisCrosses.Automatic;
                        else
                            crosses = SpreadsheetGear.Charts.AxisCrosses.Custom;
                    }
                    categoryTypeIsAuto = (num & 128) != 0;
                }

                /// <summary>
                /// Writes the acu record first through base.쪙, then the qg.웑 record whose nine
                /// fields mirror 쯘, with bounds and crossing turned back into unit counts by
                /// DateToUnitCount.
                /// </summary>
                internal override void 쪙(BiffRecordStream A_0)
                {
                    base.쪙(A_0);
                    A_0.비(BiffRecordStream.qg.웑);
                    bool flag1 = ((sg_쾫.act)this).븹();
                    // Bit 64 is written in every case except a Custom crossing while 븹() is false.
                    bool flag2 = true;
                    if (crosses == SpreadsheetGear.Charts.AxisCrosses.Custom && !flag1)
                        flag2 = false;
                    ((sg_썷)A_0).빚((int)(ushort)DateToUnitCount(baseUnit, minimumScale));
                    ((sg_썷)A_0).빚((int)(ushort)DateToUnitCount(baseUnit, maximumScale));
                    ((sg_썷)A_0).빚((int)(ushort)majorUnit);
                    ((sg_썷)A_0).빚((int)majorUnitScale);
                    ((sg_썷)A_0).빚((int)(ushort)minorUnit);
                    ((sg_썷)A_0).빚((int)minorUnitScale);
                    ((sg_썷)A_0).빚((int)baseUnit);
                    ((sg_썷)A_0).빚((int)(ushort)DateToUnitCount(baseUnit, crossesAt));
                    // Example: all automatic, not a time scale, automatic crossing and automatic
                    // type give 1|2|4|8|32|64|128 = 239.
                    ushort a_2 = 0;
                    if (minimumScaleIsAuto)
                        a_2 |= 1;
                    if (maximumScaleIsAuto)
                        a_2 |= 2;
                    if (majorUnitIsAuto)
                        a_2 |= 4;
                    if (minorUnitIsAuto)
                        a_2 |= 8;
                    if (isTimeScale)
                        a_2 |= 16;
                    if (baseUnitIsAuto)
                        a_2 |= 32;
                    if (flag2)
                        a_2 |= 64;
                    if (categoryTypeIsAuto)
                        a_2 |= 128;
                    ((sg_썷)A_0).빚((int)a_2);
                    A_0.빏();
                }

                /// <summary>
                /// Takes computed layout for a category scale: A_0 replaces label spacing only
                /// while it is automatic, A_1 goes to the tick label text when its orientation is
                /// automatic, and A_2 becomes the crossing unless it is Custom.
                /// </summary>
                internal void 븹(int A_0, int A_1, double A_2)
                {
                    if (tickLabelSpacingIsAuto)
                        tickLabelSpacing = A_0;
                    // axis.뺲() is the tick labels object; its 뻈() flag marks automatic
                    // orientation, so a fixed orientation set by the user is kept.
                    if (axis.뺲().뻈())
                        axis.뺲().빻().븹(A_1);
                    // The computed crossing is truncated through ushort, so 3.7 is stored as 3.
                    if (crosses != SpreadsheetGear.Charts.AxisCrosses.Custom)
                        crossesAt = (ushort)A_2;
                }

                /// <summary>
                /// Time-scale version of the layout step: each computed value replaces the stored
                /// one only while its automatic flag is set; the minor unit is not touched here.
                /// </summary>
                internal void 븹(double A_0, double A_1, double A_2, double A_3, SpreadsheetGear.Charts.TimeUnit A_4, SpreadsheetGear.Charts.TimeUnit A_5)
                {
                    if (minimumScaleIsAuto)
                        minimumScale = A_0;
                    if (maximumScaleIsAuto)
                        maximumScale = A_1;
                    if (majorUnitIsAuto)
                    {
                        majorUnit = A_2;
                        majorUnitScale = A_4;
                    }
                    if (baseUnitIsAuto)
                        baseUnit = A_5;
                    if (crosses != SpreadsheetGear.Charts.AxisCrosses.Custom)
                        crossesAt = A_3;
                }

                /// <summary>
                /// Unknown values change nothing. AutomaticScale keeps isTimeScale as it is, so
                /// switching back to a fixed type can restore the earlier choice only through its
                /// own case.
                /// </summary>
                internal override void 쪤(SpreadsheetGear.Charts.CategoryType A_0)
                {
                    switch (A_0)
                    {
                        case SpreadsheetGear.Charts.CategoryType.AutomaticScale:
                            categoryTypeIsAuto = true;
                            break;
                        case SpreadsheetGear.Charts.CategoryType.CategoryScale:
                            categoryTypeIsAuto = false;
                            isTimeScale = false;
                            break;
                        case SpreadsheetGear.Charts.CategoryType.TimeScale:
                            categoryTypeIsAuto = false;
                            isTimeScale = true;
                            break;
                    }
                }

                /// <summary>
                /// A_1 true is the public-property path: on a time scale only a lower bound of 1 is
                /// given to 鰄.븹, on a category scale the range 1 to 2147483646. Loading passes
                /// false and skips both checks.
                /// </summary>
                internal override void 쯣(double A_0, bool A_1)
                {
                    if (A_1)
                    {
                        if (UsesTimeScale())
                            鰄.븹(A_0, 1d, "CrossesAt");
                        else
                            鰄.븹(A_0, 1d, 2147483646d, "CrossesAt");
                    }
                    // Whether validated or not, storing a position always makes the crossing
                    // Custom.
                    crossesAt = A_0;
                    crosses = SpreadsheetGear.Charts.AxisCrosses.Custom;
                }

                /// <summary>
                /// The value is checked against 1 to 999999999 only on the validated path, then
                /// truncated to int, so 2.9 is stored as 2 and the unit becomes fixed.
                /// </summary>
                internal override void 쯮(double A_0, bool A_1)
                {
                    if (A_1)
                        鰄.븹(A_0, 1d, 999999999d, "MajorUnit");
                    majorUnit = (int)A_0;
                    majorUnitIsAuto = false;
                }

                /// <summary>
                /// On the validated path a maximum below the current minimum turns the minimum
                /// automatic, so the two fixed bounds never cross; loading skips this adjustment.
                /// </summary>
                internal override void 쯹(double A_0, bool A_1)
                {
                    if (A_1)
                    {
                        鰄.븹(A_0, 1d, "MaximumScale");
                        if (A_0 < minimumScale)
                            minimumScaleIsAuto = true;
                    }
                    maximumScale = A_0;
                    maximumScaleIsAuto = false;
                }

                /// <summary>
                /// Mirror of 쯹: a validated minimum above the current maximum turns the maximum
                /// automatic.
                /// </summary>
                internal override void 찄(double A_0, bool A_1)
                {
                    if (A_1)
                    {
                        鰄.븹(A_0, 1d, "MinimumScale");
                        if (A_0 > maximumScale)
                            maximumScaleIsAuto = true;
                    }
                    minimumScale = A_0;
                    minimumScaleIsAuto = false;
                }

                internal override void 찏(double A_0, bool A_1)
                {
                    if (A_1)
                        鰄.븹(A_0, 1d, 999999999d, "MinorUnit");
                    minorUnit = (int)A_0;
                    minorUnitIsAuto = false;
                }

                internal override bool 찚()
                {
                    return base.axisBetweenCategories;
                }

                internal override void 찥(bool A_0)
                {
                    base.axisBetweenCategories = A_0;
                }

                /// <summary>
                /// Decides time versus category scale. With an automatic type, the answer comes
                /// from 븹(false).빻() and is cached in isTimeScale, so this getter also writes a
                /// field.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                private bool UsesTimeScale()
                {
                    // The cache keeps the last data-based answer available after the category type
                    // is fixed later.
                    if (categoryTypeIsAuto)
                        isTimeScale = ((sg_쾫.act)this).븹(false).빻();
                    return isTimeScale;
                }

                /// <summary>
                /// Turns a month or year count since 1900 into the serial of the first day of that
                /// month or year. Days base units and automatic values (A_2 true) pass through
                /// unchanged.
                /// </summary>
                private double UnitCountToDate(SpreadsheetGear.Charts.TimeUnit A_0, double A_1, bool A_2)
                {
                    // Only fixed values on a Months or Years base unit need converting; Days
                    // values are already date serials.
                    if (!A_2 && (A_0 == SpreadsheetGear.Charts.TimeUnit.Months || A_0 == SpreadsheetGear.Charts.TimeUnit.Years))
                    {
                        int year;
                        int num;
                        if (A_0 == SpreadsheetGear.Charts.TimeUnit.Months)
                        {
                            // Example for Months with 1490: year = (int)(1490 / 12) + 1900 = 124 +
                            // 1900 = 2024, month index = 1490 % 12 = 2, so the date asked for is
                            // 2024-03-01. Negative counts are clamped to 0 and give January 1900.
                            year = (int)System.Math.Max(0d, A_1 / 12.0) + 1900;
                            num = (int)System.Math.Max(0d, A_1 % 12.0);
                        }
                        else
                        {
                            // Years count whole years, so 124 gives 2024 and the month index is 0,
                            // asking for January 1.
                            year = (int)A_1 + 1900;
                            num = 0;
                        }
                        // The Date1904 setting reached through 빏().뼶() is passed along, so the
                        // serial matches the workbook's date system.
                        int num1 = 浕.븹(year, num + 1, 1, 빏().뼶().Date1904, true);
                        // If 浕.븹 returns -1 the date could not be formed and the unit count is
                        // kept as is.
                        if (num1 != -1)
                            A_1 = (double)num1;
                    }
                    return A_1;
                }

                /// <summary>
                /// Inverse of UnitCountToDate used when writing: a valid date serial becomes months
                /// or years since 1900, e.g. 15 March 2024 as Months gives 124 * 12 + 2 = 1490.
                /// Years before 1900 give a year count of 0; serials that fail 浕.빏 are written
                /// unchanged.
                /// </summary>
                private double DateToUnitCount(SpreadsheetGear.Charts.TimeUnit A_0, double A_1)
                {
                    if (A_0 == SpreadsheetGear.Charts.TimeUnit.Months || A_0 == SpreadsheetGear.Charts.TimeUnit.Years)
                    {
                        // The same Date1904 setting as UnitCountToDate, so the two conversions
                        // agree on one workbook.
                        bool is1904 = 빏().뼶().Date1904;
                        if (浕.빏(A_1, is1904))
                        {
                            浕 date = default(浕);
                            date.빥(A_1, is1904);
                            // Clamped at zero, so a year before 1900 gives a count of 0 rather
                            // than a negative value.
                            int num = System.Math.Max(0, date.빰() - 1900);
                            if (A_0 == SpreadsheetGear.Charts.TimeUnit.Months)
                            {
                                int month = date.뺽();
                                A_1 = (double)(num * 12 + (month - 1));
                            }
                            else
                                A_1 = (double)num;
                        }
                    }
                    return A_1;
                }

                internal acv(sg_쾫 A_0)
                    : base(A_0)
                {
                }
            }

            #endregion
        }

        /// <summary>
        /// Value scale: linear or logarithmic, with minimum, maximum, major and minor units, each
        /// with its own automatic flag, and a crossing stored in the base.
        /// </summary>
        internal class acw : sg_쾫.act
        {
            private double minimumScale;
            private double maximumScale;
            private double majorUnit;
            private double minorUnit;
            /// <summary>
            /// 0 means linear; any positive value means logarithmic, since 챜 reads the scale type
            /// from this field alone.
            /// </summary>
            private double logBase;
            private bool minimumScaleIsAuto;
            private bool maximumScaleIsAuto;
            private bool majorUnitIsAuto;
            private bool minorUnitIsAuto;

            [System.Runtime.CompilerServices.SpecialName]
            internal override SpreadsheetGear.Charts.AxisCrosses 쬇()
            {
                return crosses;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override void 쬒(SpreadsheetGear.Charts.AxisCrosses A_0)
            {
                crosses = A_0;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override double 쬝()
            {
                return crossesAt;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override bool 찰()
            {
                return true;
            }

            /// <summary>
            /// When the value kind from GetValueKind is sg_퉊.비, the default number format comes
            /// from 빏().뺑() instead of the axis-type default of the base.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal override NumberFormat 찻()
            {
                if (GetValueKind() == sg_퉊.비)
                    return ((sg_쾫.act)this).빏().뺑();
                return base.찻();
            }

            /// <summary>
            /// On a linear scale 鰄.븹 is called with the message before logBase is returned.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal override double 챆()
            {
                if (((sg_쾫.act)this).챜() != SpreadsheetGear.Charts.ScaleType.Logarithmic)
                    鰄.븹("This operation is only valid on logarithmic scales.");
                return logBase;
            }

            /// <summary>
            /// Passes the value with bounds 2 and 1000 to 鰄.븹. Because 챜 reads the type from
            /// logBase, storing a positive base on a linear scale also switches it to logarithmic.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal override void 챑(double A_0)
            {
                鰄.븹(A_0, 2d, 1000d, "LogBase");
                logBase = A_0;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override double 쬨()
            {
                return majorUnit;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override bool 쬳()
            {
                return majorUnitIsAuto;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override void 쬾(bool A_0)
            {
                majorUnitIsAuto = A_0;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override double 쭟()
            {
                return maximumScale;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override bool 쭪()
            {
                return maximumScaleIsAuto;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override void 쭵(bool A_0)
            {
                maximumScaleIsAuto = A_0;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override double 쮀()
            {
                return minimumScale;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override bool 쮋()
            {
                return minimumScaleIsAuto;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override void 쮖(bool A_0)
            {
                minimumScaleIsAuto = A_0;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override double 쮡()
            {
                return minorUnit;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override bool 쮬()
            {
                return minorUnitIsAuto;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override void 쮷(bool A_0)
            {
                minorUnitIsAuto = A_0;
            }

            /// <summary>
            /// Example: logBase 10 gives Logarithmic, logBase 0 gives Linear.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal override SpreadsheetGear.Charts.ScaleType 챜()
            {
                if (logBase > 0)
                    return SpreadsheetGear.Charts.ScaleType.Logarithmic;
                return SpreadsheetGear.Charts.ScaleType.Linear;
            }

            /// <summary>
            /// Acts only when the type really changes: Linear clears logBase, Logarithmic sets base
            /// 10; other values change nothing.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal override void 챧(SpreadsheetGear.Charts.ScaleType A_0)
            {
                if (((sg_쾫.act)this).챜() != A_0)
                {
                    switch (A_0)
                    {
                        case SpreadsheetGear.Charts.ScaleType.Linear:
                            logBase = 0;
                            break;
                        case SpreadsheetGear.Charts.ScaleType.Logarithmic:
                            logBase = 10;
                            // Fixed bounds at or below 0 cannot be shown on a log axis, so they
                            // are raised to 1; automatic bounds are left for layout.
                            if (!minimumScaleIsAuto && minimumScale <= 0)
                                minimumScale = 1;
                            if (!maximumScaleIsAuto && maximumScale <= 0)
                                maximumScale = 1;
                            break;
                    }
                }
            }

            /// <summary>
            /// Returns double.MaxValue where acu returns a 0.5 or 0 offset.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal override double 쩌()
            {
                return double.MaxValue;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override sg_퇧 쩗()
            {
                return sg_퇧.비;
            }

            internal override void 쩢()
            {
                base.쩢();
            }

            internal void 븹(sg_쾫.act.acw A_0)
            {
                base.븹(A_0);
                majorUnitIsAuto = A_0.majorUnitIsAuto;
                maximumScaleIsAuto = A_0.maximumScaleIsAuto;
                minimumScaleIsAuto = A_0.minimumScaleIsAuto;
                minorUnitIsAuto = A_0.minorUnitIsAuto;
                logBase = A_0.logBase;
                majorUnit = A_0.majorUnit;
                maximumScale = A_0.maximumScale;
                minimumScale = A_0.minimumScale;
                minorUnit = A_0.minorUnit;
            }

            /// <summary>
            /// Defaults: linear, all bounds and units 0 and automatic.
            /// </summary>
            internal override void 쩭()
            {
                base.쩭();
                minimumScale = maximumScale = majorUnit = minorUnit = 0;
                minimumScaleIsAuto = maximumScaleIsAuto = majorUnitIsAuto = minorUnitIsAuto = true;
                logBase = 0;
            }

            internal override void 쩸(SpreadsheetGear.Charts.ChartType A_0)
            {
            }

            /// <summary>
            /// Post-load conversion of the values read by 챲 from their stored form. A_0.뽗() decides
            /// whether values are divided by 100 in FromStoredValue, and the log flag decides
            /// whether the exponent step is undone.
            /// </summary>
            internal override void 쪃(sg_쿌 A_0)
            {
                bool isLogScale = ((sg_쾫.act)this).챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic;
                bool is1904 = A_0.뽗();
                // Only fixed values are converted; automatic ones were written as 0 and are filled
                // later by layout.
                if (!minimumScaleIsAuto)
                    minimumScale = FromStoredValue(isLogScale, is1904, minimumScale);
                if (!maximumScaleIsAuto)
                    maximumScale = FromStoredValue(isLogScale, is1904, maximumScale);
                if (!majorUnitIsAuto)
                    majorUnit = FromStoredValue(isLogScale, is1904, majorUnit);
                if (!minorUnitIsAuto)
                    minorUnit = FromStoredValue(isLogScale, is1904, minorUnit);
                // A Custom crossing is converted like the bounds. Maximum and Minimum are
                // normalised by 븹(): when it is true both end up Minimum, when false both end up
                // Maximum.
                switch (crosses)
                {
                    case SpreadsheetGear.Charts.AxisCrosses.Custom:
                        crossesAt = FromStoredValue(isLogScale, is1904, crossesAt);
                        break;
                    case SpreadsheetGear.Charts.AxisCrosses.Maximum:
                        if (((sg_쾫.act)this).븹())
                        {
                            crosses = SpreadsheetGear.Charts.AxisCrosses.Minimum;
                            break;
                        }
                        break;
                    case SpreadsheetGear.Charts.AxisCrosses.Minimum:
                        if (!((sg_쾫.act)this).븹())
                        {
                            crosses = SpreadsheetGear.Charts.AxisCrosses.Maximum;
                            break;
                        }
                        break;
                }
            }

            /// <summary>
            /// Reads five doubles in order minimum, maximum, major unit, minor unit and crossing,
            /// then a 16-bit flags word.
            /// </summary>
            internal override void 챲(BiffRecordStream A_0)
            {
                ((sg_썷)A_0).븹(ref minimumScale);
                ((sg_썷)A_0).븹(ref maximumScale);
                ((sg_썷)A_0).븹(ref majorUnit);
                ((sg_썷)A_0).븹(ref minorUnit);
                ((sg_썷)A_0).븹(ref crossesAt);
                ushort num = ((sg_썷)A_0).빰();
                minimumScaleIsAuto = (num & 1) != 0;
                maximumScaleIsAuto = (num & 2) != 0;
                // A unit of 0 or below is treated as automatic even when its bit is clear, so a
                // fixed unit is always positive after loading.
                majorUnitIsAuto = (num & 4) != 0 || majorUnit <= 0.0;
                minorUnitIsAuto = (num & 8) != 0 || minorUnit <= 0.0;
                if ((num & 16) != 0)
                    crosses = SpreadsheetGear.Charts.AxisCrosses.Automatic;
                else
                    crosses = SpreadsheetGear.Charts.AxisCrosses.Custom;
                // The record holds only a log flag, not the base, so any logarithmic scale reads
                // back with base 10.
                logBase = ((num & 32) != 0 ? 10.0 : 0.0);
                reversePlotOrder = (num & 64) != 0;
                // Bit 128 is checked after bit 16, so it overrides both Automatic and Custom with
                // Maximum.
                if ((num & 128) != 0)
                    crosses = SpreadsheetGear.Charts.AxisCrosses.Maximum;
            }

            /// <summary>
            /// Writes the qg.쥏 record that 챲 reads. Automatic values are written as 0, fixed ones
            /// through ToStoredValue; units pass true for its unit flag so they get the extra log
            /// floor.
            /// </summary>
            internal override void 쪙(BiffRecordStream A_0)
            {
                A_0.비(BiffRecordStream.qg.쥏);
                bool flag1 = ((sg_쾫.act)this).챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic;
                bool flag2 = GetValueKind() == sg_퉊.비;
                bool flag3 = ((sg_쾫.act)this).븹();
                bool flag4 = true;
                bool flag5 = false;
                // flag4 marks a non-custom crossing, written as bit 16. flag5 is the maximum bit:
                // Maximum writes it when 븹() is false, Minimum when 븹() is true, matching the
                // normalisation in 쪃.
                switch (crosses)
                {
                    case SpreadsheetGear.Charts.AxisCrosses.Custom:
                        flag4 = false;
                        break;
                    case SpreadsheetGear.Charts.AxisCrosses.Maximum:
                        flag5 = !flag3;
                        break;
                    case SpreadsheetGear.Charts.AxisCrosses.Minimum:
                        flag5 = flag3;
                        break;
                }
                ((sg_썷)A_0).비(minimumScaleIsAuto ? 0.0 : ToStoredValue(flag1, flag2, false, minimumScale));
                ((sg_썷)A_0).비(maximumScaleIsAuto ? 0.0 : ToStoredValue(flag1, flag2, false, maximumScale));
                ((sg_썷)A_0).비(majorUnitIsAuto ? 0.0 : ToStoredValue(flag1, flag2, true, majorUnit));
                ((sg_썷)A_0).비(minorUnitIsAuto ? 0.0 : ToStoredValue(flag1, flag2, true, minorUnit));
                ((sg_썷)A_0).비(flag4 ? 0.0 : ToStoredValue(flag1, flag2, false, crossesAt));
                // Flag bits: 1, 2, 4 and 8 the automatic flags in field order, 16 non-custom
                // crossing, 32 logarithmic, 64 reverse order, 128 maximum crossing.
                ushort a_2 = 0;
                if (minimumScaleIsAuto)
                    a_2 |= 1;
                if (maximumScaleIsAuto)
                    a_2 |= 2;
                if (majorUnitIsAuto)
                    a_2 |= 4;
                if (minorUnitIsAuto)
                    a_2 |= 8;
                if (flag4)
                    a_2 |= 16;
                if (flag1)
                    a_2 |= 32;
                if (reversePlotOrder)
                    a_2 |= 64;
                if (flag5)
                    a_2 |= 128;
                // Bit 256 is added to every written record. Example: log scale, all automatic,
                // automatic crossing gives 1|2|4|8|16|32 = 63, then 63 | 256 = 319.
                ushort num = (ushort)(a_2 | 256);
                ((sg_썷)A_0).빚((int)num);
                A_0.빏();
            }

            /// <summary>
            /// Takes computed layout for a value scale; each value replaces the stored one only
            /// while its automatic flag is set, and the crossing only when it is not Custom.
            /// </summary>
            internal void 븹(double A_0, double A_1, double A_2, double A_3, double A_4)
            {
                if (minimumScaleIsAuto)
                    minimumScale = A_0;
                if (maximumScaleIsAuto)
                    maximumScale = A_1;
                if (majorUnitIsAuto)
                    majorUnit = A_2;
                if (minorUnitIsAuto)
                    minorUnit = A_3;
                if (crosses != SpreadsheetGear.Charts.AxisCrosses.Custom)
                    crossesAt = A_4;
            }

            /// <summary>
            /// The position is passed to 鰄.븹 only on the validated path of a logarithmic scale; a
            /// linear scale stores any value. The crossing becomes Custom either way.
            /// </summary>
            internal override void 쯣(double A_0, bool A_1)
            {
                if (A_1 && ((sg_쾫.act)this).챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic)
                    鰄.븹(A_0, "CrossesAt");
                crossesAt = A_0;
                crosses = SpreadsheetGear.Charts.AxisCrosses.Custom;
            }

            /// <summary>
            /// Validated path: the value goes to 鰄.븹, on a log scale also with logBase, and a major
            /// unit below the current minor unit turns the minor unit automatic. Unvalidated log
            /// values are raised to at least logBase: 2 on base 10 is stored as 10.
            /// </summary>
            internal override void 쯮(double A_0, bool A_1)
            {
                if (A_1)
                {
                    鰄.븹(A_0, "MajorUnit");
                    if (((sg_쾫.act)this).챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic)
                        鰄.븹(A_0, logBase, "MajorUnit");
                    if (A_0 < minorUnit)
                        minorUnitIsAuto = true;
                }
                else if (((sg_쾫.act)this).챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic)
                    A_0 = System.Math.Max(A_0, logBase);
                majorUnit = A_0;
                majorUnitIsAuto = false;
            }

            /// <summary>
            /// On the validated path a log scale passes the value to 鰄.븹, and a maximum at or below
            /// the minimum turns the minimum automatic; note this uses &lt;= where acv uses &lt;.
            /// </summary>
            internal override void 쯹(double A_0, bool A_1)
            {
                if (A_1)
                {
                    if (((sg_쾫.act)this).챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic)
                        鰄.븹(A_0, "MaximumScale");
                    if (A_0 <= minimumScale)
                        minimumScaleIsAuto = true;
                }
                maximumScale = A_0;
                maximumScaleIsAuto = false;
            }

            /// <summary>
            /// Mirror of 쯹: a validated minimum at or above the maximum turns the maximum
            /// automatic.
            /// </summary>
            internal override void 찄(double A_0, bool A_1)
            {
                if (A_1)
                {
                    if (((sg_쾫.act)this).챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic)
                        鰄.븹(A_0, "MinimumScale");
                    if (A_0 >= maximumScale)
                        maximumScaleIsAuto = true;
                }
                minimumScale = A_0;
                minimumScaleIsAuto = false;
            }

            /// <summary>
            /// Same checks as 쯮 with the roles swapped: a validated minor unit above the major unit
            /// turns the major unit automatic, and unvalidated log values are raised to at least
            /// logBase.
            /// </summary>
            internal override void 찏(double A_0, bool A_1)
            {
                if (A_1)
                {
                    鰄.븹(A_0, "MinorUnit");
                    if (((sg_쾫.act)this).챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic)
                        鰄.븹(A_0, logBase, "MinorUnit");
                    if (A_0 > majorUnit)
                        majorUnitIsAuto = true;
                }
                else if (((sg_쾫.act)this).챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic)
                    A_0 = System.Math.Max(A_0, logBase);
                minorUnit = A_0;
                minorUnitIsAuto = false;
            }

            /// <summary>
            /// Reads the value kind through 비(), which forwards to the axis; 찻, 쪙 and ToStoredValue
            /// decisions depend on it.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            private sg_퉊 GetValueKind()
            {
                return 비().븹();
            }

            /// <summary>
            /// Converts an in-memory scale value to its binary-file form. Percent values are
            /// multiplied by 100 first, and on a log scale the value is turned into a whole
            /// exponent with 鰄.비(value, 10); negative results are floored and positive ones
            /// ceiled, so the stored exponent never shrinks the range.
            /// </summary>
            private double ToStoredValue(bool A_0, bool A_1, bool A_2, double A_3)
            {
                // Example: 0.25 with the percent flag becomes 25 before any log step.
                if (A_1)
                    A_3 *= 100.0;
                if (A_0)
                {
                    // Units are raised to at least 10 before the exponent is taken, so a unit
                    // below 10 is stored like 10.
                    if (A_2)
                        A_3 = System.Math.Max(A_3, 10d);
                    A_3 = 鰄.비(A_3, 10d);
                    if (A_3 < 0)
                        A_3 = System.Math.Floor(A_3);
                    else
                        A_3 = System.Math.Ceiling(A_3);
                }
                return A_3;
            }

            /// <summary>
            /// Inverse of ToStoredValue: on a log scale the stored value is fed back through
            /// 鰄.븹(logBase, value) before any percent division, so the two steps undo each other
            /// in reverse order.
            /// </summary>
            private double FromStoredValue(bool A_0, bool A_1, double A_2)
            {
                // The log step is undone first, then the percent division, reversing the order
                // used by ToStoredValue.
                if (A_0)
                    A_2 = 鰄.븹(logBase, A_2);
                // Example: a stored 25 with the percent flag comes back as 0.25.
                if (A_1)
                    A_2 /= 100.0;
                return A_2;
            }

            internal acw(sg_쾫 A_0)
                : base(A_0)
            {
            }
        }

        #endregion

        /// <summary>
        /// Back-link to the owning axis, set in the constructor and nulled by 쩢; most forwarding
        /// members such as 빏(), 비() and 븹(bool) go through it.
        /// </summary>
        private sg_쾫 axis;
        /// <summary>
        /// Shared by every scale kind; its meaning depends on crossesAt only when it is Custom.
        /// </summary>
        private SpreadsheetGear.Charts.AxisCrosses crosses;
        private double crossesAt;
        /// <summary>
        /// Exposed through 빥() and 비(bool) and written as XML orientation maxMin when true.
        /// </summary>
        private bool reversePlotOrder;

        [System.Runtime.CompilerServices.SpecialName]
        internal abstract double 쩌();

        [System.Runtime.CompilerServices.SpecialName]
        internal abstract sg_퇧 쩗();

        internal abstract void 쩸(SpreadsheetGear.Charts.ChartType A_0);

        internal abstract void 쪙(BiffRecordStream A_0);

        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.Charts.AxisType 빚()
        {
            return axis.Type;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual SpreadsheetGear.Charts.TimeUnit 쪯()
        {
            鰄.빰();
            return SpreadsheetGear.Charts.TimeUnit.Days;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쪺(SpreadsheetGear.Charts.TimeUnit A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 쫅()
        {
            鰄.빰();
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쫐(bool A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual SpreadsheetGear.Charts.CategoryType 쫛()
        {
            鰄.빰();
            return SpreadsheetGear.Charts.CategoryType.AutomaticScale;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쫦(SpreadsheetGear.Charts.CategoryType A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal 沥 빏()
        {
            return axis.뻴();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal 沥.ade.adf 비()
        {
            return axis.뻞();
        }

        internal 鵮.aev 븹(bool A_0)
        {
            return axis.빚(A_0);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 쫱()
        {
            鰄.빰();
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쫼(bool A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual SpreadsheetGear.Charts.AxisCrosses 쬇()
        {
            鰄.빰();
            return SpreadsheetGear.Charts.AxisCrosses.Automatic;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쬒(SpreadsheetGear.Charts.AxisCrosses A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual double 쬝()
        {
            鰄.빰();
            return 0;
        }

        /// <summary>
        /// Forwards to axis.뻓(), which asks the object from 뻴() through 뿐(); crossing reads, writes
        /// and post-load steps all branch on this value.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 븹()
        {
            return axis.뻓();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 찰()
        {
            return false;
        }

        /// <summary>
        /// Default number format comes from 븹(false).븹 with the axis type; acw overrides this for
        /// one value kind.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal virtual NumberFormat 찻()
        {
            return ((sg_쾫.act)this).븹(false).븹(((sg_쾫.act)this).빚());
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual double 챆()
        {
            鰄.빰();
            return 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 챑(double A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual double 쬨()
        {
            鰄.빰();
            return 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 쬳()
        {
            鰄.빰();
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쬾(bool A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual SpreadsheetGear.Charts.TimeUnit 쭉()
        {
            鰄.빰();
            return SpreadsheetGear.Charts.TimeUnit.Days;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쭔(SpreadsheetGear.Charts.TimeUnit A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual double 쭟()
        {
            鰄.빰();
            return 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 쭪()
        {
            鰄.빰();
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쭵(bool A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual double 쮀()
        {
            鰄.빰();
            return 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 쮋()
        {
            鰄.빰();
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쮖(bool A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual double 쮡()
        {
            鰄.빰();
            return 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 쮬()
        {
            鰄.빰();
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쮷(bool A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual SpreadsheetGear.Charts.TimeUnit 쯂()
        {
            鰄.빰();
            return SpreadsheetGear.Charts.TimeUnit.Days;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쯍(SpreadsheetGear.Charts.TimeUnit A_0)
        {
            鰄.빰();
        }

        /// <summary>
        /// Plot order is the one scale setting every kind supports, so these two members need no
        /// override.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 빥()
        {
            return reversePlotOrder;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 비(bool A_0)
        {
            reversePlotOrder = A_0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual SpreadsheetGear.Charts.ScaleType 챜()
        {
            鰄.빰();
            return SpreadsheetGear.Charts.ScaleType.Linear;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 챧(SpreadsheetGear.Charts.ScaleType A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual int 쨊()
        {
            鰄.빰();
            return 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쨕(int A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 쨠()
        {
            鰄.빰();
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쨫(bool A_0)
        {
            鰄.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual int 쨶()
        {
            鰄.빰();
            return 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual void 쩁(int A_0)
        {
            鰄.빰();
        }

        /// <summary>
        /// Copies only the three shared fields; subclass copy methods call this first and then copy
        /// their own.
        /// </summary>
        internal void 븹(sg_쾫.act A_0)
        {
            crossesAt = A_0.crossesAt;
            crosses = A_0.crosses;
            reversePlotOrder = A_0.reversePlotOrder;
        }

        /// <summary>
        /// Detaches from the axis; subclass 쩢 overrides add nothing and call this.
        /// </summary>
        internal virtual void 쩢()
        {
            axis = null;
        }

        /// <summary>
        /// Shared defaults; acu and acv override some of these after calling it.
        /// </summary>
        internal virtual void 쩭()
        {
            crossesAt = 0;
            crosses = SpreadsheetGear.Charts.AxisCrosses.Automatic;
            reversePlotOrder = false;
        }

        /// <summary>
        /// Post-load hook and the three BIFF read hooks below do nothing here; each scale kind
        /// overrides only the ones for its own records.
        /// </summary>
        internal virtual void 쪃(sg_쿌 A_0)
        {
        }

        internal virtual void 쪎(BiffRecordStream A_0)
        {
        }

        internal virtual void 쯘(BiffRecordStream A_0)
        {
        }

        internal virtual void 챲(BiffRecordStream A_0)
        {
        }

        internal virtual void 쪤(SpreadsheetGear.Charts.CategoryType A_0)
        {
            鰄.빰();
        }

        internal virtual void 쯣(double A_0, bool A_1)
        {
            鰄.빰();
        }

        internal virtual void 쯮(double A_0, bool A_1)
        {
            鰄.빰();
        }

        internal virtual void 쯹(double A_0, bool A_1)
        {
            鰄.빰();
        }

        internal virtual void 찄(double A_0, bool A_1)
        {
            鰄.빰();
        }

        internal virtual void 찏(double A_0, bool A_1)
        {
            鰄.빰();
        }

        /// <summary>
        /// A value scale keeps these defaults, so an axis crossed by a value scale is written with
        /// crossBetween midCat.
        /// </summary>
        internal virtual bool 찚()
        {
            return false;
        }

        internal virtual void 찥(bool A_0)
        {
        }

        /// <summary>
        /// The scale is bound to one axis for its lifetime.
        /// </summary>
        internal act(sg_쾫 A_0)
        {
            axis = A_0;
        }
    }

    /// <summary>
    /// Tick labels of one axis: tick marks, label position, number format and text properties. It
    /// also serves as the DataLabelFormat.acy callback for its own DataLabelFormat, which asks it
    /// for orientation, font and change notices.
    /// </summary>
    internal class acx : SpreadsheetGear.Charts.ITickLabels, DataLabelFormat.acy
    {
        private sg_쾫 axis;
        private DataLabelFormat textProperties;
        private SpreadsheetGear.Charts.TickMark majorTickMark;
        private SpreadsheetGear.Charts.TickMark minorTickMark;
        private SpreadsheetGear.Charts.TickLabelPosition tickLabelPosition;
        /// <summary>
        /// Bit 빚 marks automatic orientation. Bits 븹 and 비 are copied into textProperties on BIFF
        /// read and stripped from the flags written back.
        /// </summary>
        private sg_툩 flags;

        public SpreadsheetGear.IFont Font
        {
            get { return textProperties.뽌(); }
        }

        /// <summary>
        /// The getter formats 뻓(), the explicit format or the axis default, through 뺽().븹(format,
        /// false); the setter stores an explicit format in the 뺲() record.
        /// </summary>
        public string NumberFormat
        {
            get
            {
                // Every read first calls 뺽().뻞().
                BeforeRead();
                return 뺽().븹(뻓(), false).ToString();
            }
            set
            {
                BeforeWrite();
                // Any explicit format, even one equal to the default, makes NumberFormatLinked
                // report false.
                뺲().븹(뺽().븹(value));
                RaiseChanged((sg_왍)0, 着.비);
            }
        }

        /// <summary>
        /// Linked means no explicit format is stored, so the getter returns the negation of
        /// 뺲().뿦().
        /// </summary>
        public bool NumberFormatLinked
        {
            get
            {
                BeforeRead();
                return (!뺲().뿦());
            }
            set
            {
                BeforeWrite();
                // Acts only when the state changes: linking clears the stored format, unlinking
                // stores the current default as explicit so the visible format stays the same.
                if (뺲().뿦() == value)
                {
                    if (value)
                        뺲().븹((NumberFormat)null);
                    else
                        뺲().븹(뺽().븹(GetDefaultNumberFormat()));
                    RaiseChanged((sg_왍)0, 着.비);
                }
            }
        }

        /// <summary>
        /// int.MinValue means automatic: the auto flag is set and 0 is stored. Any other value
        /// clears the flag, is passed to 鰄.빏 and stored in the text properties.
        /// </summary>
        public int Orientation
        {
            get { return 뻩(); }
            set
            {
                BeforeWrite();
                int orientation = value;
                // The flag is updated before the numeric check, so a value refused by 鰄.빏 still
                // leaves automatic orientation off.
                bool isAuto = value == int.MinValue;
                븹(isAuto);
                if (isAuto)
                    orientation = 0;
                鰄.빏(orientation);
                textProperties.븹(orientation);
                RaiseChanged((sg_왍)0, 着.비);
            }
        }

        /// <summary>
        /// While automatic, int.MinValue is returned instead of the stored angle, matching what the
        /// setter accepts.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal int 뻩()
        {
            if (뻈())
                return int.MinValue;
            return textProperties.뻿();
        }

        #region DataLabelFormat.acy Members

        /// <summary>
        /// Default format from the active scale's 찻(), so a category axis with a value scale gets
        /// the value default.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private NumberFormat GetDefaultNumberFormat()
        {
            return axis.짓().찻();
        }

        [System.Runtime.CompilerServices.SpecialName]
        bool DataLabelFormat.acy.뽗()
        {
            return 뻈();
        }

        [System.Runtime.CompilerServices.SpecialName]
        void DataLabelFormat.acy.뽗(bool A_0)
        {
            븹(A_0);
        }

        [System.Runtime.CompilerServices.SpecialName]
        int DataLabelFormat.acy.뽢()
        {
            return 0;
        }

        /// <summary>
        /// Fonts come from the object returned by 뺽().뿼() whatever the argument.
        /// </summary>
        FontRecord DataLabelFormat.acy.뽢(bool A_0)
        {
            return 뺽().뿼();
        }

        string DataLabelFormat.acy.뽭()
        {
            return null;
        }

        bool DataLabelFormat.acy.뽭(bool A_0)
        {
            return false;
        }

        /// <summary>
        /// Explicit format when one is stored, otherwise the scale default; the getter of
        /// NumberFormat and the BIFF path use this.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal NumberFormat 뻓()
        {
            NumberFormat result = 뺲().뾎();
            if (result == null)
                result = GetDefaultNumberFormat();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialName]
        bool DataLabelFormat.acy.뽸()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        bool DataLabelFormat.acy.뾃()
        {
            return true;
        }

        /// <summary>
        /// Flag bit 빚, set by default in 빏().
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 뻈()
        {
            return ((flags & sg_툩.빚) != 0);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void 븹(bool A_0)
        {
            if (A_0)
                flags |= sg_툩.빚;
            else
                flags &= ~sg_툩.빚;
        }

        /// <summary>
        /// Changes made through the text properties raise the same change kind as a number format
        /// change.
        /// </summary>
        void DataLabelFormat.acy.뾎()
        {
            RaiseChanged((sg_왍)0, 着.비);
        }

        void DataLabelFormat.acy.뽗(FontRecord A_0)
        {
        }

        #endregion

        [System.Runtime.CompilerServices.SpecialName]
        internal 沥 뺽()
        {
            return axis.뻴();
        }

        /// <summary>
        /// Number format record held by the text properties; its 뿦() tells whether an explicit
        /// format exists.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal sg_트 뺲()
        {
            return textProperties.뽢();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.Charts.AxisType 뺧()
        {
            return axis.Type;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.Charts.TickMark 뺜()
        {
            return majorTickMark;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void 비(SpreadsheetGear.Charts.TickMark A_0)
        {
            majorTickMark = A_0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.Charts.TickMark 뺑()
        {
            return minorTickMark;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void 븹(SpreadsheetGear.Charts.TickMark A_0)
        {
            minorTickMark = A_0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.Charts.TickLabelPosition 뺆()
        {
            return tickLabelPosition;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void 븹(SpreadsheetGear.Charts.TickLabelPosition A_0)
        {
            tickLabelPosition = A_0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal DataLabelFormat 빻()
        {
            return textProperties;
        }

        internal void 븹(FontRecord A_0)
        {
            textProperties.븹(A_0);
        }

        internal void 빰()
        {
            textProperties.빥();
        }

        /// <summary>
        /// The text properties are released before the references are nulled; the object should not
        /// be used afterwards.
        /// </summary>
        internal void 븹(sg_썀 A_0)
        {
            textProperties.븹(A_0);
            axis = null;
            textProperties = null;
        }

        internal void 븹(壔.쌉 A_0)
        {
            textProperties.븹(A_0);
        }

        internal void 빥()
        {
            textProperties.뺧();
        }

        internal void 빚()
        {
            textProperties.뺜();
        }

        /// <summary>
        /// Copies marks, position and flags directly; the text properties copy takes A_1 along.
        /// </summary>
        internal void 븹(sg_쾫.acx A_0, 壔.쌔 A_1)
        {
            flags = A_0.flags;
            majorTickMark = A_0.majorTickMark;
            minorTickMark = A_0.minorTickMark;
            textProperties.븹(A_0.textProperties, A_1);
            tickLabelPosition = A_0.tickLabelPosition;
        }

        /// <summary>
        /// Defaults: crossing major marks, no minor marks, labels next to the axis and automatic
        /// orientation as the only flag.
        /// </summary>
        internal void 빏()
        {
            majorTickMark = SpreadsheetGear.Charts.TickMark.Cross;
            minorTickMark = SpreadsheetGear.Charts.TickMark.None;
            tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.NextToAxis;
            // Replaces all flags, so bits 븹 and 비 start clear.
            flags = sg_툩.빚;
            textProperties.비(false);
        }

        /// <summary>
        /// Chart-type defaults use outside major marks, unlike the crossing marks from 빏().
        /// </summary>
        internal void 븹(SpreadsheetGear.Charts.ChartType A_0)
        {
            majorTickMark = SpreadsheetGear.Charts.TickMark.Outside;
            minorTickMark = SpreadsheetGear.Charts.TickMark.None;
            tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.NextToAxis;
            // For chart type values 66 and 67 a value axis gets no tick labels; other axis types
            // keep NextToAxis.
            if (A_0 == (SpreadsheetGear.Charts.ChartType)66 || A_0 == (SpreadsheetGear.Charts.ChartType)67)
            {
                if (뺧() == SpreadsheetGear.Charts.AxisType.Value)
                    tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.None;
            }
        }

        /// <summary>
        /// Reads the label record: four bytes for major mark, minor mark, label position and a text
        /// property, then the flags word, a colour and a final 16-bit value.
        /// </summary>
        internal void 비(BiffRecordStream A_0)
        {
            majorTickMark = (SpreadsheetGear.Charts.TickMark)((sg_썷)A_0).뺲();
            minorTickMark = (SpreadsheetGear.Charts.TickMark)((sg_썷)A_0).뺲();
            tickLabelPosition = (SpreadsheetGear.Charts.TickLabelPosition)((sg_썷)A_0).뺲();
            textProperties.비((ushort)((sg_썷)A_0).뺲());
            // The two 뺜 calls sit where 븹(BiffRecordStream) writes 빥(a_1) and 빏(16), so the flags
            // word is read at the same position it was written.
            A_0.뺜(4);
            A_0.뺜(16);
            // The full flags are kept; bits 븹 and 비 are also forwarded to the text properties on
            // the next two lines.
            flags = (sg_툩)((sg_썷)A_0).빰();
            textProperties.뺧((flags & sg_툩.븹) != 0);
            textProperties.뺲((flags & sg_툩.비) != 0);
            textProperties.비(((sg_썷)A_0).빻().ToArgb());
            textProperties.븹(((sg_썷)A_0).빰());
            // When textProperties.뾯() reports true, 뺧 is switched off and the colour is set to the
            // system WindowText colour.
            if (textProperties.뾯())
            {
                textProperties.뺧(false);
                textProperties.비(SpreadsheetGear.SystemColors.WindowText.ToArgb());
            }
        }

        /// <summary>
        /// Writes the number format record first, then the qg.줹 label record in the byte order
        /// 비(BiffRecordStream) reads, then the text properties' own records after the label record
        /// is closed.
        /// </summary>
        internal void 븹(BiffRecordStream A_0)
        {
            뺲().븹(A_0);
            A_0.비(BiffRecordStream.qg.줹);
            int a_1;
            int a_2;
            textProperties.븹(A_0, out a_1, out a_2);
            sg_툩 num1 = flags;
            // Bits 븹 and 비 are cleared in a copy only, because their values come from
            // textProperties when reading.
            num1 &= unchecked((sg_툩)(~sg_툩.븹));
            num1 &= unchecked((sg_툩)(~sg_툩.비));
            A_0.뺆((int)(byte)majorTickMark);
            A_0.뺆((int)(byte)minorTickMark);
            A_0.뺆((int)(byte)tickLabelPosition);
            A_0.뺆((int)(byte)textProperties.뾙());
            ((sg_썷)A_0).빥(a_1);
            ((sg_썷)A_0).빏(16);
            ((sg_썷)A_0).빚((int)num1);
            ((sg_썷)A_0).빚(a_2);
            ((sg_썷)A_0).빚((int)textProperties.뼊());
            A_0.빏();
            // Must follow 빏() so these records come after the closed label record.
            textProperties.븹(A_0);
        }

        /// <summary>
        /// Read guard through 뺽().뻞(); unlike the axis version it takes no automatic-value
        /// argument.
        /// </summary>
        private void BeforeRead()
        {
            뺽().뻞();
        }

        private void BeforeWrite()
        {
            뺽().뻓();
        }

        private void RaiseChanged(sg_왍 A_0, 着 A_1)
        {
            뺽().븹(A_0, A_1);
        }

        /// <summary>
        /// The text properties receive this object as their callback, so they can ask it for
        /// orientation and font.
        /// </summary>
        internal acx(sg_쾫 A_0)
        {
            axis = A_0;
            // axis.뻴() is the same object that 뺽() later returns.
            textProperties = new DataLabelFormat(A_0.뻴(), (DataLabelFormat.acy)this);
        }
    }

    /// <summary>
    /// Axis title; extends sg_튌 and adds the axis-specific default text, orientation and font.
    /// </summary>
    internal class acz : sg_튌, SpreadsheetGear.Charts.IAxisTitle
    {
        private sg_쾫 axis;

        public SpreadsheetGear.IFont Font
        {
            get { return 뺑().뽌(); }
        }

        public SpreadsheetGear.Charts.IChartFormat Format
        {
            get { return 뼊(); }
        }

        public bool IncludeInLayout
        {
            get { return 뺧().뿐(); }
            set { 뺧().빥(value); }
        }

        public int Orientation
        {
            get { return 뺜(); }
            set { base.븹(value); }
        }

        public SpreadsheetGear.Charts.ChartElementPosition Position
        {
            get { return 뺧().뿦(); }
            set { 뺧().븹(value); }
        }

        /// <summary>
        /// Reading passes false to 비; an empty or null text removes the title from the axis, which
        /// detaches this object.
        /// </summary>
        public string Text
        {
            get { return base.비(false); }
            set
            {
                // Any non-empty text, including whitespace, is stored as the title.
                if (value != null && value.Length > 0)
                    비(value);
                else
                    axis.HasTitle = false;
            }
        }

        internal override FontRecord 챽(bool A_0)
        {
            return 뻿().뿼();
        }

        /// <summary>
        /// Default orientation is 90 when axis.빰() is true and 0 otherwise, so only one of a
        /// category and value axis pair gets a turned title.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal override int 첈()
        {
            return GetDefaultOrientation(axis.빰());
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override string 첓()
        {
            return "Axis Title";
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override bool 첞()
        {
            return true;
        }

        internal override bool 첩(bool A_0)
        {
            return true;
        }

        /// <summary>
        /// When 뺑().뼶() is false, a new title font is created, its 빻() is called, and it is
        /// assigned; returns true only when it assigned a font.
        /// </summary>
        internal bool 빏()
        {
            if (!뺑().뼶())
            {
                FontRecord font = CreateTitleFont();
                ((SharedItem<FontRecord, FontRecord.sj>)font).빻();
                뺑().빰().븹(font);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the default orientation from 첈 to the text properties.
        /// </summary>
        internal void 비()
        {
            뺑().븹((ushort)첈());
        }

        /// <summary>
        /// Same as 비() but for a hypothetical chart flag A_0, mapped through axis.비(A_0).
        /// </summary>
        internal void 비(bool A_0)
        {
            bool flag = axis.비(A_0);
            뺑().븹((ushort)GetDefaultOrientation(flag));
        }

        internal override void 체(sg_썀 A_0)
        {
            base.체(A_0);
            axis = null;
        }

        /// <summary>
        /// Change kind 3 with 비 | 빥, the same notice HasTitle raises.
        /// </summary>
        internal override void 첿()
        {
            base.븹((sg_왍)3, 着.비 | 着.빥);
        }

        /// <summary>
        /// Only fonts whose 뻩() is false get the two settings.
        /// </summary>
        internal override void 쳊(FontRecord A_0)
        {
            if (!A_0.뻩())
            {
                A_0.뼶(true);
                A_0.뺆(true);
            }
        }

        /// <summary>
        /// Starts a font from the store, copies the font from chart.뿼() into it, adjusts it, and
        /// returns what store.빏 gives back for it.
        /// </summary>
        private FontRecord CreateTitleFont()
        {
            沥 chart = this.뻿();
            SharedItem<FontRecord, FontRecord.sj>.nj store = (SharedItem<FontRecord, FontRecord.sj>.nj)chart.뼶().쀨();
            FontRecord font = store.븹();
            font.숗(chart.뿼());
            font.비();
            font.빏();
            font.뼶(true);
            // The returned value, not the local font, is what 빏() assigns.
            return store.빏(font);
        }

        private int GetDefaultOrientation(bool A_0)
        {
            if (A_0)
                return 90;
            return 0;
        }

        internal acz(sg_쾫 A_0, DataLabelFormat A_1)
            : base(A_1)
        {
            axis = A_0;
        }
    }

    #endregion

    /// <summary>
    /// Owning collection; chart access, axis group and crossing axis lookups all go through it.
    /// </summary>
    private sg_쾠 axes;
    /// <summary>
    /// Created in the constructor; nulled only by 짞.
    /// </summary>
    private sg_쾫.acx tickLabels;
    private sg_튭 format;
    /// <summary>
    /// Null while the axis has no major gridlines; HasMajorGridlines reads this. minorGridlines
    /// works the same way.
    /// </summary>
    private sg_튭 majorGridlines;
    private sg_튭 minorGridlines;
    /// <summary>
    /// Null while there is no title; HasTitle and every title forwarder test it.
    /// </summary>
    private sg_쾫.acz title;

    public abstract SpreadsheetGear.Charts.AxisType Type { get; }

    /// <summary>
    /// Both directions need 뻞().빥() to hold, else 鰄.빚() is called; value scales answer from the
    /// base act members.
    /// </summary>
    public bool AxisBetweenCategories
    {
        get
        {
            if (!뻞().빥())
                鰄.빚();
            return 짓().쫱();
        }
        set
        {
            BeforeWrite();
            if (!뻞().빥())
                鰄.빚();
            짓().쫼(value);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    public SpreadsheetGear.Charts.AxisGroup AxisGroup
    {
        get { return ((SpreadsheetGear.Charts.AxisGroup)this.뻿()); }
    }

    public SpreadsheetGear.Charts.IAxisTitle AxisTitle
    {
        get { return title; }
    }

    /// <summary>
    /// BeforeRead is given the automatic flag, so reading an automatic base unit also calls
    /// 뻴().븹(sg_큼.븹) before the value is taken.
    /// </summary>
    public SpreadsheetGear.Charts.TimeUnit BaseUnit
    {
        get
        {
            BeforeRead(BaseUnitIsAuto);
            return 짓().쪯();
        }
        set
        {
            BeforeWrite();
            鰄.븹(value);
            짓().쪺(value);
            RaiseChanged((sg_왍)2, (着.비 | 着.빚));
        }
    }

    public bool BaseUnitIsAuto
    {
        get { return 짓().쫅(); }
        set
        {
            BeforeWrite();
            짓().쫐(value);
            RaiseChanged((sg_왍)2, (着.비 | 着.빚));
        }
    }

    /// <summary>
    /// Three checks run before any change; the value is applied and the change raised only when it
    /// differs from the current type.
    /// </summary>
    public SpreadsheetGear.Charts.CategoryType CategoryType
    {
        get { return 짓().쫛(); }
        set
        {
            BeforeWrite();
            鰄.븹(value);
            // 뻞().빰() and 빚(false).빏() must both be true, otherwise 鰄.빚() or 鰄.빰() is called.
            if (!뻞().빰())
                鰄.빚();
            if (!this.빚(false).빏())
                鰄.빰();
            if (짓().쫛() != value)
            {
                짓().쫦(value);
                RaiseChanged((sg_왍)13, (着.비 | 着.빚));
            }
        }
    }

    public SpreadsheetGear.Charts.AxisCrosses Crosses
    {
        get { return 짓().쬇(); }
        set
        {
            BeforeWrite();
            鰄.븹(value);
            짓().쬒(value);
            RaiseChanged((sg_왍)1, 着.비);
        }
    }

    /// <summary>
    /// A Custom crossing is read without the extra step; any other crossing is read like an
    /// automatic value.
    /// </summary>
    public double CrossesAt
    {
        get
        {
            // Evaluates Crosses, which reads through 짓(), before the guard.
            BeforeRead(Crosses != SpreadsheetGear.Charts.AxisCrosses.Custom);
            return 짓().쬝();
        }
        set
        {
            BeforeWrite();
            짓().쯣(value, true);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    public SpreadsheetGear.Charts.IChartFormat Format
    {
        get { return format.빏(); }
    }

    /// <summary>
    /// Setting true creates gridlines with defaults, false releases them; no change is raised when
    /// the state already matches.
    /// </summary>
    public bool HasMajorGridlines
    {
        get { return (majorGridlines != null); }
        set
        {
            BeforeWrite();
            if (!뻞().빏())
                鰄.빚();
            if (HasMajorGridlines != value)
            {
                if (value)
                    this.븹((瀮.비), true);
                else
                    this.븹((瀮.비));
                RaiseChanged((sg_왍)0, (着.븹));
            }
        }
    }

    public bool HasMinorGridlines
    {
        get { return (minorGridlines != null); }
        set
        {
            BeforeWrite();
            if (!뻞().빏())
                鰄.빚();
            if (HasMinorGridlines != value)
            {
                if (value)
                    this.븹((瀮.빏), true);
                else
                    this.븹((瀮.빏));
                RaiseChanged((sg_왍)0, (着.븹));
            }
        }
    }

    /// <summary>
    /// Turning the title on uses EnsureTitle(true, true), which also creates the title font and
    /// default orientation.
    /// </summary>
    public bool HasTitle
    {
        get { return (title != null); }
        set
        {
            BeforeWrite();
            if (!뻞().비())
                鰄.빚();
            if (HasTitle != value)
            {
                if (value)
                    EnsureTitle(true, true);
                else
                    RemoveTitle();
                RaiseChanged((sg_왍)3, (着.비 | 着.빥));
            }
        }
    }

    /// <summary>
    /// A valid base on a linear scale also makes it logarithmic, because the scale type follows
    /// logBase.
    /// </summary>
    public double LogBase
    {
        get { return 짓().챆(); }
        set
        {
            BeforeWrite();
            짓().챑(value);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    public SpreadsheetGear.Charts.IGridlines MajorGridlines
    {
        get { return majorGridlines; }
    }

    public SpreadsheetGear.Charts.TickMark MajorTickMark
    {
        get { return tickLabels.뺜(); }
        set
        {
            BeforeWrite();
            鰄.븹(value);
            tickLabels.비(value);
            RaiseChanged((sg_왍)1, 着.븹);
        }
    }

    /// <summary>
    /// Setters such as this one pass true so the scale validates the value; the XML reader passes
    /// false for the same members.
    /// </summary>
    public double MajorUnit
    {
        get
        {
            BeforeRead(MajorUnitIsAuto);
            return 짓().쬨();
        }
        set
        {
            BeforeWrite();
            짓().쯮(value, true);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    /// <summary>
    /// Turning automatic off keeps the last value as a fixed one; acv also resets units when
    /// turning it on.
    /// </summary>
    public bool MajorUnitIsAuto
    {
        get { return 짓().쬳(); }
        set
        {
            BeforeWrite();
            짓().쬾(value);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    public SpreadsheetGear.Charts.TimeUnit MajorUnitScale
    {
        get
        {
            BeforeRead(MajorUnitIsAuto);
            return 짓().쭉();
        }
        set
        {
            BeforeWrite();
            鰄.븹(value);
            짓().쭔(value);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    /// <summary>
    /// A maximum below the minimum turns the minimum automatic inside the scale before the change
    /// is raised.
    /// </summary>
    public double MaximumScale
    {
        get
        {
            BeforeRead(MaximumScaleIsAuto);
            return 짓().쭟();
        }
        set
        {
            BeforeWrite();
            짓().쯹(value, true);
            RaiseChanged((sg_왍)2, (着.비 | 着.빚));
        }
    }

    public bool MaximumScaleIsAuto
    {
        get { return 짓().쭪(); }
        set
        {
            BeforeWrite();
            짓().쭵(value);
            RaiseChanged((sg_왍)2, (着.비 | 着.빚));
        }
    }

    public double MinimumScale
    {
        get
        {
            BeforeRead(MinimumScaleIsAuto);
            return 짓().쮀();
        }
        set
        {
            BeforeWrite();
            짓().찄(value, true);
            RaiseChanged((sg_왍)2, (着.비 | 着.빚));
        }
    }

    public bool MinimumScaleIsAuto
    {
        get { return 짓().쮋(); }
        set
        {
            BeforeWrite();
            짓().쮖(value);
            RaiseChanged((sg_왍)2, (着.비 | 着.빚));
        }
    }

    public SpreadsheetGear.Charts.IGridlines MinorGridlines
    {
        get { return minorGridlines; }
    }

    public SpreadsheetGear.Charts.TickMark MinorTickMark
    {
        get { return tickLabels.뺑(); }
        set
        {
            BeforeWrite();
            鰄.븹(value);
            tickLabels.븹(value);
            RaiseChanged((sg_왍)1, 着.븹);
        }
    }

    public double MinorUnit
    {
        get
        {
            BeforeRead(MinorUnitIsAuto);
            return 짓().쮡();
        }
        set
        {
            BeforeWrite();
            짓().찏(value, true);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    public bool MinorUnitIsAuto
    {
        get { return 짓().쮬(); }
        set
        {
            BeforeWrite();
            짓().쮷(value);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    public SpreadsheetGear.Charts.TimeUnit MinorUnitScale
    {
        get
        {
            BeforeRead(MinorUnitIsAuto);
            return 짓().쯂();
        }
        set
        {
            BeforeWrite();
            鰄.븹(value);
            짓().쯍(value);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    /// <summary>
    /// Stored on the active scale, so on a category axis with a value scale it changes the value
    /// scale's order.
    /// </summary>
    public bool ReversePlotOrder
    {
        get { return 짓().빥(); }
        set
        {
            BeforeWrite();
            짓().비(value);
            RaiseChanged((sg_왍)1, 着.비);
        }
    }

    /// <summary>
    /// On a category axis without a value scale this reaches the base act member.
    /// </summary>
    public SpreadsheetGear.Charts.ScaleType ScaleType
    {
        get { return 짓().챜(); }
        set
        {
            BeforeWrite();
            鰄.븹(value);
            짓().챧(value);
            RaiseChanged((sg_왍)1, 着.비);
        }
    }

    public SpreadsheetGear.Charts.TickLabelPosition TickLabelPosition
    {
        get { return tickLabels.뺆(); }
        set
        {
            BeforeWrite();
            鰄.븹(value);
            tickLabels.븹(value);
            RaiseChanged((sg_왍)1, 着.비);
        }
    }

    public SpreadsheetGear.Charts.ITickLabels TickLabels
    {
        get { return tickLabels; }
    }

    /// <summary>
    /// A value axis has an acw scale without spacing members, so these calls reach the base act
    /// members.
    /// </summary>
    public int TickLabelSpacing
    {
        get
        {
            BeforeRead(TickLabelSpacingIsAuto);
            return 짓().쨊();
        }
        set
        {
            BeforeWrite();
            짓().쨕(value);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    public bool TickLabelSpacingIsAuto
    {
        get { return 짓().쨠(); }
        set
        {
            BeforeWrite();
            짓().쨫(value);
            RaiseChanged((sg_왍)0, 着.비);
        }
    }

    /// <summary>
    /// Reads skip BeforeRead here, unlike TickLabelSpacing.
    /// </summary>
    public int TickMarkSpacing
    {
        get { return 짓().쨶(); }
        set
        {
            BeforeWrite();
            짓().쩁(value);
            RaiseChanged((sg_왍)0, 着.븹);
        }
    }

    /// <summary>
    /// Axis group number; AxisGroup casts it and GetAxisId multiplies it by 3.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int 뻿()
    {
        return axes.뺜();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal 沥 뻴()
    {
        return axes.뺑();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_쿌 뻩()
    {
        return axes.뺆();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal 沥.ade.adf 뻞()
    {
        return axes.빰();
    }

    internal 鵮.aev 빚(bool A_0)
    {
        return axes.븹(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract sg_쾫.act 짓();

    [System.Runtime.CompilerServices.SpecialName]
    internal bool 뻓()
    {
        return 뻴().뿐();
    }

    /// <summary>
    /// Crossing axis: category and series axes are crossed by the value axis of the same
    /// collection, the value axis by the category axis.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal sg_쾫 뻈()
    {
        switch (Type)
        {
            case SpreadsheetGear.Charts.AxisType.Category:
            case SpreadsheetGear.Charts.AxisType.Series:
                return axes[SpreadsheetGear.Charts.AxisType.Value];
            case SpreadsheetGear.Charts.AxisType.Value:
                return axes[SpreadsheetGear.Charts.AxisType.Category];
            default:
                鰄.빰();
                return null;
        }
    }

    /// <summary>
    /// A date scale is reported only when 빚(false).빻() is true; otherwise it is reported as a
    /// category scale.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal sg_퇧 뺽()
    {
        sg_퇧 result = 짓().쩗();
        if (result == sg_퇧.빏 && !this.빚(false).빻())
            result = sg_퇧.븹;
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_쾫.acx 뺲()
    {
        return tickLabels;
    }

    /// <summary>
    /// Visibility flag of the format; the XML writer emits delete as its negation and skips spPr
    /// and txPr when false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool 뺧()
    {
        return format.빏().뼕();
    }

    /// <summary>
    /// Stores the flag and then, when true, calls 븹(true) on the format, otherwise 뺧().
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void 빏(bool A_0)
    {
        sg_쿁 chartFormat = format.빏();
        chartFormat.빥(A_0);
        if (A_0)
            chartFormat.븹(true);
        else
            chartFormat.뺧();
    }

    /// <summary>
    /// Fonts go to tick labels and, when present, the title.
    /// </summary>
    internal void 븹(FontRecord A_0)
    {
        tickLabels.븹(A_0);
        if (title != null)
            title.븹(A_0);
    }

    internal void 뺜()
    {
        if (title != null)
            title.빏();
    }

    /// <summary>
    /// Both the tick labels and title run their steps; the title also checks its font through 빏().
    /// </summary>
    internal void 뺑()
    {
        tickLabels.빰();
        if (title != null)
        {
            title.빚();
            title.빏();
        }
    }

    /// <summary>
    /// Releases tick labels, gridlines and title before nulling the references.
    /// </summary>
    internal virtual void 짞(sg_썀 A_0)
    {
        tickLabels.븹(A_0);
        this.븹((瀮.비));
        this.븹((瀮.빏));
        RemoveTitle();
        axes = null;
        format = null;
        tickLabels = null;
    }

    internal void 븹(壔.쌉 A_0)
    {
        tickLabels.븹(A_0);
        if (title != null)
            title.븹(A_0);
    }

    internal void 뺆()
    {
        tickLabels.빥();
        if (title != null)
            title.뺆();
    }

    internal void 빻()
    {
        tickLabels.빚();
        if (title != null)
            title.빻();
    }

    /// <summary>
    /// Applies 비 to the chart-level flag from 뻞().뺆().
    /// </summary>
    internal bool 빰()
    {
        return this.비(this.뻞().뺆());
    }

    /// <summary>
    /// Category and series axes keep the flag and value axes invert it; example: flag true gives
    /// true for the category axis and false for the value axis.
    /// </summary>
    internal bool 비(bool A_0)
    {
        switch (Type)
        {
            case SpreadsheetGear.Charts.AxisType.Category:
            case SpreadsheetGear.Charts.AxisType.Series:
                return A_0;
            case SpreadsheetGear.Charts.AxisType.Value:
                return !A_0;
            default:
                return A_0;
        }
    }

    /// <summary>
    /// Get-or-create for the format and gridlines. A_1 applies defaults only when the gridlines are
    /// new; existing ones are returned unchanged.
    /// </summary>
    internal sg_튭 븹(瀮 A_0, bool A_1)
    {
        switch (A_0)
        {
            case 瀮.븹:
                return format;
            case 瀮.비:
                if (majorGridlines == null)
                {
                    majorGridlines = new sg_튭(this.뻴());
                    // Copy paths pass false because every field will be overwritten right after.
                    if (A_1)
                        majorGridlines.븹();
                }
                return majorGridlines;
            case 瀮.빏:
                if (minorGridlines == null)
                {
                    minorGridlines = new sg_튭(this.뻴());
                    if (A_1)
                        minorGridlines.븹();
                }
                return minorGridlines;
            default:
                return null;
        }
    }

    /// <summary>
    /// Releases the gridlines through 비() and nulls them; a missing item or other 瀮 value does
    /// nothing.
    /// </summary>
    internal void 븹(瀮 A_0)
    {
        switch (A_0)
        {
            case 瀮.비:
                if (majorGridlines != null)
                {
                    majorGridlines.비();
                    majorGridlines = null;
                }
                break;
            case 瀮.빏:
                if (minorGridlines != null)
                {
                    minorGridlines.비();
                    minorGridlines = null;
                }
                break;
        }
    }

    internal virtual sg_쾫.act 짿(bool A_0)
    {
        return null;
    }

    /// <summary>
    /// Returns the existing title without using A_0 when one already exists.
    /// </summary>
    internal sg_쾫.acz 븹(DataLabelFormat A_0)
    {
        if (title == null)
            title = new sg_쾫.acz(this, A_0);
        return title;
    }

    /// <summary>
    /// Copies format, gridlines, tick labels and title from another axis; items the source lacks
    /// are removed here.
    /// </summary>
    internal void 븹(sg_쾫 A_0, 壔.쌔 A_1)
    {
        format.븹(A_0.format);
        // Gridlines are created without defaults because their settings are copied next.
        if (A_0.majorGridlines != null)
            this.븹((瀮.비), false).븹(A_0.majorGridlines);
        else
            this.븹((瀮.비));
        if (A_0.minorGridlines != null)
            this.븹(瀮.빏, false).븹(A_0.minorGridlines);
        else
            this.븹((瀮.빏));
        tickLabels.븹(A_0.tickLabels, A_1);
        // EnsureTitle(false, false) skips font and orientation setup because the copy supplies
        // them.
        if (A_0.title != null)
            EnsureTitle(false, false).븹((sg_튌)A_0.title, A_1);
        else
            RemoveTitle();
    }

    /// <summary>
    /// The format is reset and made visible; gridlines and title are dropped by nulling only.
    /// </summary>
    internal virtual void 짩()
    {
        format.븹();
        format.빏().빥(true);
        tickLabels.빏();
        majorGridlines = null;
        minorGridlines = null;
        title = null;
    }

    /// <summary>
    /// Chart-type defaults, applied only to the axis type with numeric value 0, then the scale and
    /// tick labels get their own defaults for every type.
    /// </summary>
    internal virtual void 짴(SpreadsheetGear.Charts.ChartType A_0)
    {
        // Chart type values 58 to 60 add major gridlines with defaults.
        if ((int)Type == 0)
        {
            switch (A_0)
            {
                case (SpreadsheetGear.Charts.ChartType)58:
                case (SpreadsheetGear.Charts.ChartType)59:
                case (SpreadsheetGear.Charts.ChartType)60:
                    this.븹(瀮.비, true);
                    break;
                default:
                    // For other chart types, in axis group 1 the axis is hidden and its crossing
                    // set to Maximum.
                    if (뻿() == 1)
                    {
                        빏(false);
                        짓().쬒(SpreadsheetGear.Charts.AxisCrosses.Maximum);
                    }
                    break;
            }
        }
        // Scale first, tick labels second; tick labels depend on the axis type only.
        짓().쩸(A_0);
        tickLabels.븹(A_0);
    }

    /// <summary>
    /// Reads one axis element from chart XML. Each child element is handled in the callback; on any
    /// exception the catch calls A_0.뻴() instead of letting it escape.
    /// </summary>
    internal void 븹(sg_셆 A_0, sg_킇 A_1)
    {
        // axisReader collects the axis id and crossing values, which the writer takes from the
        // crossing axis's scale, instead of storing them on this axis.
        sg_샹.bo axisReader = A_0.뽗().븹(this);
        비(A_1);
        try
        {
            // Elements that the writer always computes are skipped on read: axPos, crossAx,
            // lblAlgn, lblOffset and noMultiLvlLbl.
            A_0.비(new SimpleCallback(delegate
            {
                switch (A_0.LocalName())
                {
                    case "axPos":
                    case "crossAx":
                    case "lblAlgn":
                    case "lblOffset":
                    case "noMultiLvlLbl":
                        ((XmlPartReader)A_0).SkipElement();
                        break;
                    case "dispUnits":
                        ((XmlPartReader)A_0).CheckAttributes();
                        ((XmlPartReader)A_0).SkipElement();
                        break;
                    // The id goes to axisReader rather than being stored, because GetAxisId
                    // recomputes ids from group and type.
                    case "axId":
                        axisReader.븹(A_0.뺧());
                        break;
                    case "scaling":
                        ReadScaling(A_0);
                        break;
                    // Only a true value hides the axis; false keeps the current visibility.
                    case "delete":
                        if (A_0.뺽())
                            빏(false);
                        break;
                    case "majorGridlines":
                        this.븹((瀮.비), true).븹(A_0);
                        break;
                    case "minorGridlines":
                        this.븹((瀮.빏), true).븹(A_0);
                        break;
                    // The title is created without defaults so its element can fill it;
                    // titleReader.븹() runs after the title is read.
                    case "title":
                        {
                            sg_쾫.acz axisTitle = EnsureTitle(true, false);
                            sg_샹.bo.bp titleReader = axisReader.븹(axisTitle);
                            axisTitle.빚(A_0);
                            titleReader.븹();
                        }
                        break;
                    case "numFmt":
                        tickLabels.뺲().뺜(A_0);
                        break;
                    case "majorTickMark":
                        tickLabels.비(ReadTickMark(A_0));
                        break;
                    case "minorTickMark":
                        tickLabels.븹(ReadTickMark(A_0));
                        break;
                    case "tickLblPos":
                        {
                            SpreadsheetGear.Charts.TickLabelPosition tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.NextToAxis;
                            switch (((XmlPartReader)A_0).ReadOptionalStringVal("nextTo"))
                            {
                                case "high":
                                    tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.High;
                                    break;
                                case "low":
                                    tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.Low;
                                    break;
                                case "nextTo":
                                    tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.NextToAxis;
                                    break;
                                case "none":
                                    tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.None;
                                    break;
                                default:
                                    A_0.뻴();
                                    break;
                            }
                            tickLabels.븹(tickLabelPosition);
                        }
                        break;
                    case "spPr":
                        format.빏().븹(A_0);
                        break;
                    case "txPr":
                        tickLabels.빻().븹(A_0);
                        break;
                    // Series axes ignore crosses and crossesAt; other axes hand them to
                    // axisReader.
                    case "crosses":
                        if (Type == SpreadsheetGear.Charts.AxisType.Series)
                            break;
                        switch (((XmlPartReader)A_0).ReadStringVal())
                        {
                            case "autoZero":
                                axisReader.븹(SpreadsheetGear.Charts.AxisCrosses.Automatic);
                                break;
                            case "max":
                                axisReader.븹(SpreadsheetGear.Charts.AxisCrosses.Maximum);
                                break;
                            case "min":
                                axisReader.븹(SpreadsheetGear.Charts.AxisCrosses.Minimum);
                                break;
                            default:
                                A_0.뻴();
                                break;
                        }
                        break;
                    case "crossesAt":
                        if (Type == SpreadsheetGear.Charts.AxisType.Series)
                            break;
                        axisReader.븹(A_0.뺲());
                        break;
                    // crossBetween between maps to true and midCat to false; unknown values call
                    // A_0.뻴().
                    case "crossBetween":
                        switch (((XmlPartReader)A_0).ReadStringVal())
                        {
                            case "between":
                                axisReader.비(true);
                                break;
                            case "midCat":
                                axisReader.비(false);
                                break;
                            default:
                                A_0.뻴();
                                break;
                        }
                        break;
                    // Only a true auto element sets AutomaticScale; false leaves the type as it
                    // was.
                    case "auto":
                        if (A_0.뺽())
                            짓().쫦(SpreadsheetGear.Charts.CategoryType.AutomaticScale);
                        break;
                    case "tickLblSkip":
                        짓().쨕(A_0.뺧());
                        break;
                    case "tickMarkSkip":
                        짓().쩁(A_0.뺧());
                        break;
                    // Units and scaling bounds use the unvalidated path, so values outside the
                    // property ranges are still loaded.
                    case "majorUnit":
                        짓().쯮(A_0.뺲(), false);
                        break;
                    case "minorUnit":
                        짓().찏(A_0.뺲(), false);
                        break;
                    case "baseTimeUnit":
                        짓().쪺(ReadTimeUnit(A_0));
                        break;
                    case "majorTimeUnit":
                        짓().쭔(ReadTimeUnit(A_0));
                        break;
                    case "minorTimeUnit":
                        짓().쯍(ReadTimeUnit(A_0));
                        break;
                    case "extLst":
                        ((XmlPartReader)A_0).SkipElement();
                        break;
                    default:
                        ((XmlPartReader)A_0).SkipIgnorable();
                        break;
                }
            }));
            // Runs after all children, when every value for axisReader has been seen.
            axisReader.븹();
        }
        catch
        {
            // Any failure during the read is passed to A_0.뻴().
            A_0.뻴();
        }
    }

    /// <summary>
    /// Writes one axis element; the element name and which optional children appear come from the
    /// kind returned by 빥() and the parts mask from 비(kind).
    /// </summary>
    internal void 빏(XmlPartWriter A_0)
    {
        sg_킇 kind = this.빥();
        // Parts mask, e.g. a date axis includes units, time units and bounds, while a series axis
        // only includes the skip elements.
        sg_킒 parts = this.비(kind);
        // Crossing values are written from the crossing axis's scale, matching the reader that
        // hands them to axisReader.
        sg_쾫 crossAxis = this.뻈();
        sg_쾫.act crossScale = crossAxis.짓();
        string elementName = GetElementName(kind);
        bool writesTimeUnits = (parts & sg_킒.뻓) != 0;
        bool writesUnits = (parts & sg_킒.뺑) != 0;
        bool isVisible = this.뺧();
        // Children are written in a fixed order: axId, scaling, delete, axPos, gridlines, title,
        // numFmt, tick marks, tickLblPos, spPr, txPr, crossAx, then the optional elements.
        A_0.WriteStartElement("c", elementName);
        this.비(A_0);
        WriteScaling(A_0, parts);
        // Written as delete, so the value is the negation of the axis format's visibility.
        A_0.WriteExplicitBoolElement("c", "delete", !isVisible);
        WriteAxisPosition(A_0);
        if (majorGridlines != null)
            majorGridlines.븹(A_0, "majorGridlines");
        if (minorGridlines != null)
            minorGridlines.븹(A_0, "minorGridlines");
        if (title != null)
            title.빏(A_0);
        this.tickLabels.뺲().븹(A_0, false, false);
        WriteTickMark(A_0, this.tickLabels.뺜(), "majorTickMark");
        WriteTickMark(A_0, this.tickLabels.뺑(), "minorTickMark");
        string str2;
        switch (this.tickLabels.뺆())
        {
            case SpreadsheetGear.Charts.TickLabelPosition.High:
                str2 = "high";
                break;
            case SpreadsheetGear.Charts.TickLabelPosition.Low:
                str2 = "low";
                break;
            case SpreadsheetGear.Charts.TickLabelPosition.NextToAxis:
                str2 = "nextTo";
                break;
            case SpreadsheetGear.Charts.TickLabelPosition.None:
            default:
                str2 = "none";
                break;
        }
        A_0.WriteValElement("c", "tickLblPos", str2);
        // A hidden axis writes no shape or text properties.
        if (isVisible)
            this.format.빏().븹(A_0, false);
        if (isVisible)
            this.tickLabels.빻().븹(A_0, "txPr", false, false);
        // Id of the crossing axis, computed the same way as this axis's own id.
        A_0.WriteCountValElement("c", "crossAx", crossAxis.GetAxisId());
        // A Custom crossing writes crossesAt with its value; Automatic, Maximum and Minimum write
        // crosses; any other value writes crossesAt 0.
        if ((parts & sg_킒.빏) != 0)
        {
            string str3 = (string)null;
            double val3 = 0.0;
            switch (crossScale.쬇())
            {
                case SpreadsheetGear.Charts.AxisCrosses.Automatic:
                    str3 = "autoZero";
                    break;
                case SpreadsheetGear.Charts.AxisCrosses.Custom:
                    val3 = crossScale.쬝();
                    break;
                case SpreadsheetGear.Charts.AxisCrosses.Maximum:
                    str3 = "max";
                    break;
                case SpreadsheetGear.Charts.AxisCrosses.Minimum:
                    str3 = "min";
                    break;
            }
            if (str3 != null)
                A_0.WriteValElement("c", "crosses", str3);
            else
                A_0.WriteDoubleValElement("c", "crossesAt", val3);
        }
        // Between-categories comes from the crossing scale; a value scale keeps the base false and
        // writes midCat.
        if ((parts & sg_킒.빚) != 0)
        {
            bool t = crossScale.찚();
            A_0.WriteValElement("c", "crossBetween", (t ? "between" : "midCat"));
        }
        if ((parts & sg_킒.비) != 0)
            A_0.WriteExplicitBoolElement("c", "auto", this.짓().쫛() == SpreadsheetGear.Charts.CategoryType.AutomaticScale);
        if ((parts & sg_킒.빰) != 0)
            A_0.WriteValElement("c", "lblAlgn", "ctr");
        if ((parts & sg_킒.빻) != 0)
            A_0.WriteNumberValElement("c", "lblOffset", 100);
        // tickLblSkip is written only when label spacing is fixed, tickMarkSkip only when mark
        // spacing is not 1.
        if ((parts & sg_킒.뻈) != 0)
        {
            if (!this.짓().쨠())
                A_0.WriteNumberValElement("c", "tickLblSkip", this.짓().쨊());
            if (this.짓().쨶() != 1)
                A_0.WriteNumberValElement("c", "tickMarkSkip", this.짓().쨶());
        }
        // Time units and units are written only when fixed and only for kinds whose mask allows
        // them.
        if (writesTimeUnits && !this.짓().쫅())
            WriteTimeUnit(A_0, this.짓().쪯(), "baseTimeUnit");
        if (writesUnits && !this.짓().쬳())
            A_0.WriteDoubleValElement("c", "majorUnit", this.짓().쬨());
        if (writesTimeUnits && !this.짓().쬳())
            WriteTimeUnit(A_0, this.짓().쭉(), "majorTimeUnit");
        if (writesUnits && !this.짓().쮬())
            A_0.WriteDoubleValElement("c", "minorUnit", this.짓().쮡());
        if (writesTimeUnits && !this.짓().쮬())
            WriteTimeUnit(A_0, this.짓().쯂(), "minorTimeUnit");
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Reads the scaling children: logBase stores a base, orientation maxMin sets reverse order,
    /// max and min use the unvalidated setters.
    /// </summary>
    private void ReadScaling(sg_셆 A_0)
    {
        A_0.비(new SimpleCallback(delegate
        {
            switch (A_0.LocalName())
            {
                case "logBase":
                    this.짓().챑(A_0.뺲());
                    break;
                // A missing val defaults to minMax; unknown values call A_0.뻴() and leave the
                // order unchanged.
                case "orientation":
                    switch (((XmlPartReader)A_0).ReadOptionalStringVal("minMax"))
                    {
                        case "maxMin":
                            this.짓().비(true);
                            break;
                        case "minMax":
                            this.짓().비(false);
                            break;
                        default:
                            A_0.뻴();
                            break;
                    }
                    break;
                // Loading a maximum below the minimum adjusts neither bound, because validation is
                // off.
                case "max":
                    this.짓().쯹(A_0.뺲(), false);
                    break;
                case "min":
                    this.짓().찄(A_0.뺲(), false);
                    break;
                case "extLst":
                    ((XmlPartReader)A_0).SkipElement();
                    break;
                default:
                    ((XmlPartReader)A_0).SkipIgnorable();
                    break;
            }
        }));
    }

    /// <summary>
    /// Writes logBase only for logarithmic scales on kinds that allow it, orientation always, and
    /// only fixed bounds.
    /// </summary>
    private void WriteScaling(XmlPartWriter A_0, sg_킒 A_1)
    {
        A_0.WriteStartElement("c", "scaling");
        // 챜 on a category scale reaches the base act member, so the mask keeps this check to value
        // axes.
        if ((A_1 & sg_킒.뺆) != 0 && 짓().챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic)
            A_0.WriteDoubleValElement("c", "logBase", 짓().챆());
        A_0.WriteValElement("c", "orientation", (짓().빥() ? "maxMin" : "minMax"));
        if ((A_1 & sg_킒.뺜) != 0)
        {
            if (!짓().쭪())
                A_0.WriteDoubleValElement("c", "max", 짓().쭟());
            if (!짓().쮋())
                A_0.WriteDoubleValElement("c", "min", 짓().쮀());
        }
        A_0.WriteEndElement();
    }

    /// <summary>
    /// A missing val reads as cross; unknown values call A_0.뻴() and keep Cross.
    /// </summary>
    private SpreadsheetGear.Charts.TickMark ReadTickMark(sg_셆 A_0)
    {
        SpreadsheetGear.Charts.TickMark result = SpreadsheetGear.Charts.TickMark.Cross;
        switch (((XmlPartReader)A_0).ReadOptionalStringVal("cross"))
        {
            case "cross":
                result = SpreadsheetGear.Charts.TickMark.Cross;
                break;
            case "in":
                result = SpreadsheetGear.Charts.TickMark.Inside;
                break;
            case "none":
                result = SpreadsheetGear.Charts.TickMark.None;
                break;
            case "out":
                result = SpreadsheetGear.Charts.TickMark.Outside;
                break;
            default:
                A_0.뻴();
                break;
        }
        return result;
    }

    /// <summary>
    /// Any mark other than Cross, Inside or None is written as out.
    /// </summary>
    private void WriteTickMark(XmlPartWriter A_0, SpreadsheetGear.Charts.TickMark A_1, string A_2)
    {
        string str;
        switch (A_1)
        {
            case SpreadsheetGear.Charts.TickMark.Cross:
                str = "cross";
                break;
            case SpreadsheetGear.Charts.TickMark.Inside:
                str = "in";
                break;
            case SpreadsheetGear.Charts.TickMark.None:
                str = "none";
                break;
            default:
                str = "out";
                break;
        }
        A_0.WriteValElement("c", A_2, str);
    }

    /// <summary>
    /// A missing val reads as days; unknown values call A_0.뻴() and keep Days.
    /// </summary>
    private SpreadsheetGear.Charts.TimeUnit ReadTimeUnit(sg_셆 A_0)
    {
        SpreadsheetGear.Charts.TimeUnit result = SpreadsheetGear.Charts.TimeUnit.Days;
        switch (((XmlPartReader)A_0).ReadOptionalStringVal("days"))
        {
            case "days":
                result = SpreadsheetGear.Charts.TimeUnit.Days;
                break;
            case "months":
                result = SpreadsheetGear.Charts.TimeUnit.Months;
                break;
            case "years":
                result = SpreadsheetGear.Charts.TimeUnit.Years;
                break;
            default:
                A_0.뻴();
                break;
        }
        return result;
    }

    /// <summary>
    /// Any unit other than Days or Months is written as years.
    /// </summary>
    private void WriteTimeUnit(XmlPartWriter A_0, SpreadsheetGear.Charts.TimeUnit A_1, string A_2)
    {
        string str;
        switch (A_1)
        {
            case SpreadsheetGear.Charts.TimeUnit.Days:
                str = "days";
                break;
            case SpreadsheetGear.Charts.TimeUnit.Months:
                str = "months";
                break;
            default:
                str = "years";
                break;
        }
        A_0.WriteValElement("c", A_2, str);
    }

    /// <summary>
    /// Writes this axis's id as axId.
    /// </summary>
    internal void 비(XmlPartWriter A_0)
    {
        A_0.WriteCountValElement("c", "axId", GetAxisId());
    }

    /// <summary>
    /// Maps the position from GetAxisPosition to l, t, r or b; an unknown position is written as b.
    /// </summary>
    private void WriteAxisPosition(XmlPartWriter A_0)
    {
        string str;
        switch (GetAxisPosition())
        {
            case sg_쿸.븹:
                str = "l";
                break;
            case sg_쿸.비:
                str = "t";
                break;
            case sg_쿸.빏:
                str = "r";
                break;
            case sg_쿸.빚:
                str = "b";
                break;
            default:
                str = "b";
                break;
        }
        A_0.WriteValElement("c", "axPos", str);
    }

    /// <summary>
    /// Parts mask for each element kind. Every kind gets 뺲, 뺽 and 뻞; catAx adds auto, crosses,
    /// lblAlgn, lblOffset and skips; dateAx adds auto, crosses, lblOffset, units, bounds and time
    /// units; serAx adds skips; valAx adds crosses, crossBetween, logBase, units and bounds.
    /// </summary>
    internal sg_킒 비(sg_킇 A_0)
    {
        sg_킒 result = sg_킒.뺲 | sg_킒.뺽 | sg_킒.뻞;
        switch (A_0)
        {
            case sg_킇.븹:
                result |= sg_킒.비 | sg_킒.빏 | sg_킒.빰 | sg_킒.빻 | sg_킒.뺧 | sg_킒.뻈;
                break;
            case sg_킇.비:
                result |= sg_킒.비 | sg_킒.빏 | sg_킒.빻 | sg_킒.뺑 | sg_킒.뺜 | sg_킒.뻓;
                break;
            case sg_킇.빏:
                result |= sg_킒.뻈;
                break;
            case sg_킇.빚:
                result |= sg_킒.빏 | sg_킒.빚 | sg_킒.빥 | sg_킒.뺆 | sg_킒.뺑 | sg_킒.뺜;
                break;
        }
        return result;
    }

    /// <summary>
    /// A category axis picks its kind from its active scale: category scale catAx, value scale
    /// valAx, time scale dateAx. Series axes write serAx, value axes valAx.
    /// </summary>
    internal sg_킇 빥()
    {
        switch (Type)
        {
            case SpreadsheetGear.Charts.AxisType.Category:
                switch (짓().쩗())
                {
                    case sg_퇧.븹:
                        return sg_킇.븹;
                    case sg_퇧.비:
                        return sg_킇.빚;
                    case sg_퇧.빏:
                        return sg_킇.비;
                }
                break;
            case SpreadsheetGear.Charts.AxisType.Series:
                return sg_킇.빏;
            case SpreadsheetGear.Charts.AxisType.Value:
                return sg_킇.빚;
        }
        return sg_킇.븹;
    }

    /// <summary>
    /// Maps XML element names to kinds; an unknown name is treated as valAx.
    /// </summary>
    internal static sg_킇 븹(string A_0)
    {
        switch (A_0)
        {
            case "catAx":
                return sg_킇.븹;
            case "dateAx":
                return sg_킇.비;
            case "serAx":
                return sg_킇.빏;
            case "valAx":
                return sg_킇.빚;
        }
        return sg_킇.빚;
    }

    /// <summary>
    /// Inverse of the static name mapping; unknown kinds write valAx.
    /// </summary>
    private string GetElementName(sg_킇 A_0)
    {
        string result;
        switch (A_0)
        {
            case sg_킇.븹:
                result = "catAx";
                break;
            case sg_킇.비:
                result = "dateAx";
                break;
            case sg_킇.빏:
                result = "serAx";
                break;
            case sg_킇.빚:
                result = "valAx";
                break;
            default:
                result = "valAx";
                break;
        }
        return result;
    }

    /// <summary>
    /// Axis id from group and type: group 1 with a type value of 2 gives 1 * 3 + 2 = 5.
    /// </summary>
    private int GetAxisId()
    {
        return 뻿() * 3 + (int)Type;
    }

    /// <summary>
    /// Position follows the crossing axis: crossing at Maximum puts this axis on the far side, a
    /// reversed crossing axis flips that, and 빰() picks a vertical or horizontal pair.
    /// </summary>
    private sg_쿸 GetAxisPosition()
    {
        sg_쾫.act crossScale = 뻈().짓();
        // Example: the crossing scale crosses at Maximum and is not reversed, so the flag is true;
        // with 빰() true the axis is written as r.
        bool flag = (crossScale.쬇() == SpreadsheetGear.Charts.AxisCrosses.Maximum);
        if (crossScale.빥())
            flag = (!flag);
        sg_쿸 result;
        // 빰() true gives the l or r positions, false gives t or b.
        if (this.빰())
        {
            if (flag)
                result = sg_쿸.빏;
            else
                result = sg_쿸.븹;
        }
        else if (flag)
            result = sg_쿸.비;
        else
            result = sg_쿸.빚;
        return result;
    }

    /// <summary>
    /// Writes the BIFF block for this axis: the qg.웧 record with the type, then, between A_0.비()
    /// and A_0.븹(), scale, tick labels, format, present gridlines and, when 뻓() holds, a further
    /// item for category and value axes.
    /// </summary>
    internal void 비(BiffRecordStream A_0)
    {
        // The type goes first, then 빏(16) is called before the record is closed.
        A_0.비(BiffRecordStream.qg.웧);
        ((sg_썷)A_0).빚((int)Type);
        ((sg_썷)A_0).빏(16);
        A_0.빏();
        A_0.비();
        // Writes the active scale's records, so a category axis with a value scale writes qg.쥏
        // instead of the category records.
        짓().쪙(A_0);
        tickLabels.븹(A_0);
        WriteChartItem(A_0, 瀮.븹);
        format.븹(A_0);
        if (majorGridlines != null)
        {
            WriteChartItem(A_0, 瀮.비);
            majorGridlines.븹(A_0);
        }
        if (minorGridlines != null)
        {
            WriteChartItem(A_0, 瀮.빏);
            minorGridlines.븹(A_0);
        }
        // Series axes write nothing extra here even when 뻓() is true.
        if (뻓())
        {
            switch (Type)
            {
                case SpreadsheetGear.Charts.AxisType.Category:
                    WriteChartItem(A_0, 瀮.빚);
                    뻴().쁟().빚().븹(A_0);
                    break;
                case SpreadsheetGear.Charts.AxisType.Value:
                    WriteChartItem(A_0, 瀮.빚);
                    뻴().뿦().빚().븹(A_0);
                    break;
            }
        }
        A_0.븹();
    }

    /// <summary>
    /// Writes the title text with a kind chosen by axis type; nothing is written without a title.
    /// </summary>
    internal void 븹(BiffRecordStream A_0)
    {
        if (title != null)
        {
            sg_톰 a_ = sg_톰.빚;
            switch (Type)
            {
                case SpreadsheetGear.Charts.AxisType.Category:
                    a_ = sg_톰.빚;
                    break;
                case SpreadsheetGear.Charts.AxisType.Value:
                    a_ = sg_톰.빏;
                    break;
                case SpreadsheetGear.Charts.AxisType.Series:
                    a_ = sg_톰.빰;
                    break;
            }
            title.뺑().븹(A_0, (a_), 0, 0);
        }
    }

    /// <summary>
    /// Read guard: 뻴().뻞() always, plus 뻴().븹(sg_큼.븹) when the value being read is automatic.
    /// </summary>
    private void BeforeRead(bool A_0)
    {
        this.뻴().뻞();
        if (A_0)
            this.뻴().븹((sg_큼.븹));
    }

    /// <summary>
    /// Called before any change is stored.
    /// </summary>
    private void BeforeWrite()
    {
        this.뻴().뻓();
    }

    /// <summary>
    /// Passes the change kind and flags on to the object from 뻴().
    /// </summary>
    private void RaiseChanged(sg_왍 A_0, 着 A_1)
    {
        this.뻴().븹(A_0, A_1);
    }

    /// <summary>
    /// Creates the title only when missing; an existing title is returned unchanged whatever the
    /// arguments.
    /// </summary>
    private sg_쾫.acz EnsureTitle(bool A_0, bool A_1)
    {
        if (title == null)
        {
            DataLabelFormat font = new DataLabelFormat(this.뻴());
            title = this.븹(font);
            // A_0 sets the two text property flags used for a newly shown title.
            if (A_0)
            {
                font.비(false);
                font.뺜(true);
            }
            // A_1 also creates the title font and applies the default orientation.
            if (A_1)
            {
                title.빏();
                title.비();
            }
        }
        return title;
    }

    /// <summary>
    /// The title is released through 체 with 뻴().뼠() before the reference is cleared.
    /// </summary>
    private void RemoveTitle()
    {
        if (title != null)
        {
            title.체(this.뻴().뼠());
            title = null;
        }
    }

    /// <summary>
    /// Writes one qg.웲 record holding the 瀮 value that tells which item follows.
    /// </summary>
    private void WriteChartItem(BiffRecordStream A_0, 瀮 A_1)
    {
        A_0.비(BiffRecordStream.qg.웲);
        ((sg_썷)A_0).빚((int)A_1);
        A_0.빏();
    }

    /// <summary>
    /// Tick labels are created before the format, and both need axes to be set first because they
    /// reach the chart through it.
    /// </summary>
    internal sg_쾫(sg_쾠 A_0)
    {
        axes = A_0;
        tickLabels = new sg_쾫.acx(this);
        format = new sg_튭(axes.뺑());
    }
}
