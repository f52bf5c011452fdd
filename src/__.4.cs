/*
 * Builds one object per chart group that turns the group's data points into pixel geometry.
 * agu.裷(IChartGroups) reads the groups, picks a subclass of sg_驮 from each group's kind, binds the
 * group, format and kind to it, and keeps the item in a list. agu.裷(context) then calls 臵 on each
 * item in list order. Subclasses of agm build vertical line segments and open/close bars from two
 * point lists. Subclasses of agq produce nothing in 臵 and differ only in which sg_鬡 object 芨
 * returns. Each item creates one sg_鬡.agz when it is constructed and keeps it for its lifetime.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SpreadsheetGear.Charts;

/// <summary>
/// Base for the per-group items. 裷(group, format, kind) must run before 臵 or 詝, because both read
/// the group it stores; agu.裷 calls it right after constructing each item.
/// </summary>
internal abstract class sg_驮
{
    /// <summary>
    /// The collection that created this item; 謐 forwards to its 裷 to reach the sg_餈 the collection
    /// was built for.
    /// </summary>
    private readonly sg_驮.agu owner;
    /// <summary>
    /// Created in the constructor with this item and never replaced, so every object that a
    /// subclass's 芨 returns wraps this same instance.
    /// </summary>
    private readonly sg_鬡.agz tester;
    private sg_ꯩ group;
    private sg_뙦 format;
    private sg_뜙 kind;
    /// <summary>
    /// Kept between calls to 臵 and reused while the matching option stays on; set back to null as
    /// soon as that option is off.
    /// </summary>
    private sg_翜.afe valueLines, categoryLines;
    /// <summary>
    /// Created together on first need and cleared together, so both are null or both are set.
    /// </summary>
    private sg_驮.agt upBars, downBars;

    internal abstract sg_鬡 芨();

    internal sg_驮(sg_驮.agu owner)
    {
        this.owner = owner;
        tester = new sg_鬡.agz(this);
    }

    internal void 裷(sg_ꯩ chartGroup, sg_뙦 chartFormat, sg_뜙 chartKind)
    {
        group = chartGroup;
        format = chartFormat;
        kind = chartKind;
    }

    internal sg_ꯩ 裷() => group;
    internal sg_뜙 親() => kind;
    /// <summary>
    /// Options read by 臵: which line kinds and bars are on, and the two point lists.
    /// </summary>
    internal sg_ឩ.akf 詝() => 裷().謐(true);
    internal sg_餈 謐() => owner.裷();
    internal sg_鬡.agz 诃() => tester;

    internal abstract void 臵(sg_鞢 context);

    /// <summary>
    /// Only agm.ago and agm.agp return true; agu.親 uses this value so that sg_餈 squares the plot
    /// area.
    /// </summary>
    internal virtual bool 荛()
    {
        return false;
    }

    /// <summary>
    /// Base for the kinds that produce geometry in 臵. Its subclasses differ only in 芨 and, for ago
    /// and agp, in 荛.
    /// </summary>
    internal abstract class agm : sg_驮
    {
        internal agm(sg_驮.agu owner) : base(owner)
        {
        }

        /// <summary>
        /// Recomputes all geometry for this group on every call and keeps the results in the two
        /// line collections and the two bar collections.
        /// </summary>
        internal override void 臵(sg_鞢 context)
        {
            var chartGroup = 裷();
            var style = chartGroup.轂();
            // The group's style is given to the context, and the context to the tester, before any
            // option is checked, so this happens even when everything is off.
            context.诃(style);
            tester.裷(context);
            var options = 詝();
            bool categoryLinesOn = options.鈎(), valueLinesOn = options.鋁(), barsOn = options.鍴();
            // A collection that is off is dropped so that segments from an earlier call cannot
            // remain; one that is on keeps its object and is refilled below.
            if (valueLinesOn)
            {
                if (valueLines == null)
                {
                    valueLines = new sg_翜.afe();
                }
            }
            else
            {
                valueLines = null;
            }
            if (categoryLinesOn)
            {
                if (categoryLines == null)
                {
                    categoryLines = new sg_翜.afe();
                }
            }
            else
            {
                categoryLines = null;
            }
            if (valueLinesOn || categoryLinesOn)
            {
                // Each segment takes its x from the category axis and its y range from the value
                // axis.
                sg_血 categoryAxis = context.裷(AxisType.Category), valueAxis = context.裷(AxisType.Value);
                sg_ᵁ.alk points = options.迵();
                // count comes from the category axis and bounds the loop; each enabled collection
                // receives it before any segment is added.
                int count = categoryAxis.跜(points.裷());
                if (valueLinesOn)
                {
                    valueLines.親(count);
                }
                if (categoryLinesOn)
                {
                    categoryLines.親(count);
                }
                // Pixel coordinate that the category lines are stretched to reach.
                int origin = categoryAxis.ꞻ();
                // int.MinValue marks that nothing has been added yet, so the first valid point
                // always emits unless its mapped coordinates equal that value.
                int lastX = int.MinValue, lastValueTop = int.MinValue, lastValueBottom = int.MinValue, lastCategoryTop = int.MinValue, lastCategoryBottom = int.MinValue;
                for (var i = 0; i < count; ++i)
                {
                    var point = points.裷(i);
                    // Points for which 謐 is false are skipped and leave the last-seen values
                    // unchanged.
                    if (point.謐())
                    {
                        var position = point.躏();
                        var high = point.鋁();
                        var low = point.酛();
                        int x = categoryAxis.詝(position);
                        // Low maps to top and high to bottom; the swap below puts the smaller
                        // pixel value in top whatever the axis direction, e.g. top 180 and bottom
                        // 40 become top 40 and bottom 180.
                        int top = valueAxis.詝(low);
                        int bottom = valueAxis.詝(high);
                        if (top > bottom)
                        {
                            int swap = top;
                            top = bottom;
                            bottom = swap;
                        }
                        if (valueLinesOn)
                        {
                            // A segment identical to the previous one at the same x is not added
                            // again; lastValueTop and lastValueBottom change only while value
                            // lines are on.
                            if (lastX != x || lastValueTop != top || lastValueBottom != bottom)
                            {
                                valueLines.裷(x, top, x, bottom);
                            }
                            lastValueTop = top;
                            lastValueBottom = bottom;
                        }
                        // This step must follow the value-line step because it widens top and
                        // bottom in place: with top 40, bottom 180 and origin 300, the value
                        // segment spans 40 to 180 but the category segment spans 40 to 300.
                        if (categoryLinesOn)
                        {
                            if (origin < top)
                            {
                                top = origin;
                            }
                            if (origin > bottom)
                            {
                                bottom = origin;
                            }
                            if (lastX != x || lastCategoryTop != top || lastCategoryBottom != bottom)
                            {
                                categoryLines.裷(x, top, x, bottom);
                            }
                            lastCategoryTop = top;
                            lastCategoryBottom = bottom;
                        }
                        // Updated for every valid point, so both duplicate checks compare against
                        // the previous valid point even while one line kind is off.
                        lastX = x;
                    }
                }
            }
            // Bars read their own point list from 邨, separate from the list used for lines.
            if (barsOn)
            {
                if (upBars == null)
                {
                    upBars = new sg_驮.agt(this);
                    downBars = new sg_驮.agt(this);
                }
                sg_血 categoryAxis = context.裷(AxisType.Category), valueAxis = context.裷(AxisType.Value);
                sg_ᵁ.alk points = options.邨();
                int count = categoryAxis.跜(points.裷());
                upBars.裷(count);
                downBars.裷(count);
                // Bar width is the category width divided by 1 + GapWidth/100. GapWidth 150 gives
                // 2.5, so a 100-pixel category yields width 40 and left at the centre minus 20.
                double gapFactor = chartGroup.GapWidth * 0.01 + 1.0;
                for (var i = 0; i < count; ++i)
                {
                    var point = points.裷(i);
                    if (point.謐())
                    {
                        var position = point.躏();
                        var open = point.酛();
                        var close = point.鋁();
                        // The cast truncates and width / 2 is integer division, so an odd width
                        // such as 41 spans centre-20 to centre+21.
                        int width = (int)(categoryAxis.親(position) / gapFactor);
                        int left = categoryAxis.詝(position) - width / 2;
                        int openY = valueAxis.詝(open);
                        int closeY = valueAxis.詝(close);
                        // Height is the absolute pixel distance between open and close, and top is
                        // the smaller of the two pixel values.
                        int top = Math.Min(openY, closeY);
                        int height = openY < closeY ? closeY - openY : openY - closeY;
                        // The choice compares the raw open and close values, not pixels; equal
                        // values go to upBars with height 0.
                        if (open > close)
                        {
                            downBars.裷(left, top, width, height);
                        }
                        else
                        {
                            upBars.裷(left, top, width, height);
                        }
                    }
                }
            }
            else
            {
                // Turning bars off drops both collections together.
                upBars = null;
                downBars = null;
            }
        }

        /// <summary>
        /// Each agm subclass returns a new sg_鬡.agv object of its own kind on every call to 芨,
        /// wrapping the shared tester.
        /// </summary>
        internal class 裷 : sg_驮.agm
        {
            internal 裷(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agv.裷(tester);
            }
        }

        internal class 親 : sg_驮.agm
        {
            internal 親(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agv.親(tester);
            }
        }

        internal class 詝 : sg_驮.agm
        {
            internal 詝(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agv.詝(tester);
            }
        }

        internal class 謐 : sg_驮.agm
        {
            internal 謐(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agv.謐(tester);
            }
        }

        internal class agn : sg_驮.agm
        {
            internal agn(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agv.诃(tester);
            }
        }

        internal class ago : sg_驮.agm
        {
            internal ago(sg_驮.agu owner) : base(owner)
            {
            }

            /// <summary>
            /// Makes agu.親 return true, so sg_餈 squares the plot area when a group uses this class.
            /// </summary>
            internal override bool 荛()
            {
                return true;
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agv.豶(tester);
            }
        }

        internal class agp : sg_驮.agm
        {
            internal agp(sg_驮.agu owner) : base(owner)
            {
            }

            internal override bool 荛()
            {
                return true;
            }

            internal override sg_鬡 芨()
            {
                // Picks one of two agv.agw types on every call, according to the group's 驲() flag.
                return this.裷().驲() ? new sg_鬡.agv.agw.agx(tester) : ((sg_鬡)new sg_鬡.agv.agw.親(tester));
            }
        }
    }

    /// <summary>
    /// Kinds whose 臵 produces no geometry; only the sg_鬡 type returned by 芨 varies between them.
    /// </summary>
    internal abstract class agq : sg_驮
    {
        internal agq(sg_驮.agu owner) : base(owner)
        {
        }

        internal override void 臵(sg_鞢 context)
        {
        }

        internal class 裷 : sg_驮.agq
        {
            internal 裷(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agy.裷(tester);
            }
        }

        internal class 親 : sg_驮.agq
        {
            internal 親(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agy.親(tester);
            }
        }

        internal class 詝 : sg_驮.agq
        {
            internal 詝(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agy.詝(tester);
            }
        }

        internal class 謐 : sg_驮.agq
        {
            internal 謐(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agy.謐(tester);
            }
        }

        internal class agr : sg_驮.agq
        {
            internal agr(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agy.诃(tester);
            }
        }

        internal class ags : sg_驮.agq
        {
            internal ags(sg_驮.agu owner) : base(owner)
            {
            }

            internal override sg_鬡 芨()
            {
                return new sg_鬡.agy.豶(tester);
            }
        }
    }

    /// <summary>
    /// Holds the rectangles for one bar direction. 裷(int) runs before each fill, so rectangles from
    /// an earlier pass are removed.
    /// </summary>
    internal class agt
    {
        private readonly sg_驮 owner;
        private readonly List<sg_緃> rects;

        internal void 裷()
        {
            rects.Clear();
        }

        internal void 裷(int capacity)
        {
            裷();
            // Clear comes first because List<T>.Capacity throws when it is set below the current
            // Count.
            rects.Capacity = capacity;
        }

        /// <summary>
        /// Appends in call order; adding more than the reserved capacity lets the list grow.
        /// </summary>
        internal void 裷(int x, int y, int width, int height)
        {
            rects.Add(new sg_緃(x, y, width, height));
        }

        internal agt(sg_驮 owner)
        {
            this.owner = owner;
            rects = new List<sg_緃>();
        }
    }

    /// <summary>
    /// Creates and owns the items for one sg_餈 and forwards calls to all of them in list order.
    /// </summary>
    [DefaultMember("Item")]
    internal class agu
    {
        private readonly sg_餈 axis;
        private readonly List<sg_驮> items;

        internal agu(sg_餈 axis)
        {
            this.axis = axis;
            items = new List<sg_驮>();
        }

        internal sg_餈 裷()
        {
            return axis;
        }

        /// <summary>
        /// True if any item asks for a square plot area; false for an empty list.
        /// </summary>
        internal bool 親()
        {
            for (int count = items.Count, i = 0; i < count; ++i)
            {
                if (items[i].荛())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the list from scratch; old items are discarded, so the new items start with no
        /// line or bar collections.
        /// </summary>
        internal void 裷(IChartGroups chartGroups)
        {
            items.Clear();
            for (int count = chartGroups.Count, i = 0; i < count; ++i)
            {
                // The cast requires every element of IChartGroups to be an sg_ꯩ; any other type
                // throws InvalidCastException.
                sg_ꯩ chartGroup = (sg_ꯩ)chartGroups[i];
                sg_뙦 chartFormat = chartGroup.邨();
                sg_뜙 chartKind = chartGroup.鈎();
                sg_驮 item;
                switch (chartKind)
                {
                    // Unlisted kinds fall back to agm.agn, the same class used for 跜 and 酛.
                    default:
                        item = new sg_驮.agm.agn(this);
                        break;
                    case sg_뜙.裷:
                        item = new sg_驮.agm.裷(this);
                        break;
                    case sg_뜙.豶:
                        item = new sg_驮.agq.詝(this);
                        break;
                    case sg_뜙.贩:
                        item = new sg_驮.agm.謐(this);
                        break;
                    case sg_뜙.親:
                        item = new sg_驮.agq.裷(this);
                        break;
                    case sg_뜙.詝:
                    case sg_뜙.诃:
                        item = new sg_驮.agm.親(this);
                        break;
                    case sg_뜙.謐:
                        item = new sg_驮.agq.親(this);
                        break;
                    case sg_뜙.跜:
                    case sg_뜙.酛:
                        item = new sg_驮.agm.agn(this);
                        break;
                    case sg_뜙.躏:
                        item = new sg_驮.agq.謐(this);
                        break;
                    case sg_뜙.轂:
                        // This kind splits on the group's 雳() flag: agm.詝 when it is true, and
                        // agm.ago, which asks for a square area, when it is false.
                        if (chartGroup.雳())
                        {
                            item = new sg_驮.agm.詝(this);
                        }
                        else
                        {
                            item = new sg_驮.agm.ago(this);
                        }
                        break;
                    case sg_뜙.迵:
                        item = new sg_驮.agq.agr(this);
                        break;
                    case sg_뜙.邨:
                        item = new sg_驮.agm.agp(this);
                        break;
                    case sg_뜙.鈎:
                        item = new sg_驮.agq.ags(this);
                        break;
                }
                // Binding happens before the item is added, so every item in the list has its
                // group.
                item.裷(chartGroup, chartFormat, chartKind);
                items.Add(item);
            }
        }

        /// <summary>
        /// Calls 贩 on each item's shared tester.
        /// </summary>
        internal void 詝()
        {
            for (int count = items.Count, i = 0; i < count; ++i)
            {
                items[i].诃().贩();
            }
        }

        /// <summary>
        /// Items run in the order in which the last 裷(IChartGroups) read them; before that call the
        /// list is empty and nothing runs.
        /// </summary>
        internal void 裷(sg_鞢 context)
        {
            for (int count = items.Count, i = 0; i < count; ++i)
            {
                items[i].臵(context);
            }
        }
    }
}
