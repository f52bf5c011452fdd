/*
 * Keeps an axis's tick labels in three nested levels. A collection of label lines belongs to one
 * AxisLayout, each line holds a row of label items, and each item paints its text as a
 * DataLabelDrawObject. The scale's LayoutLabels phase sizes the collection and each line with
 * Resize and records per-line metrics with SetMetrics. PlaceLabels then positions every item, and
 * ComputeBounds asks the owning layout for each line's strip and merges the strips. Draw walks
 * lines and items in order. Each level keeps a back reference, so a line reaches the AxisLayout
 * through its collection.
 */
using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    internal class AxisLabelItem : DataLabelDrawObject
    {
        internal class AxisLabelLine
        {
            internal class AxisLabelLineCollection
            {
                /// <summary>
                /// Layout that owns these lines; lines go through GetOwner to have the layout
                /// subclass compute their strips.
                /// </summary>
                private readonly AxisLayout owner;

                private readonly FastList<AxisLabelLine> lines;

                /// <summary>
                /// Merged box of all line strips, rebuilt from the start on every ComputeBounds
                /// call.
                /// </summary>
                private IntRect bounds;

                internal AxisLabelLineCollection(AxisLayout layout)
                {
                    owner = layout;
                    lines = new FastList<AxisLabelLine>();
                }

                internal AxisLabelLine GetItem(int index)
                {
                    return lines.GetItem(index);
                }

                internal AxisLayout GetOwner()
                {
                    return owner;
                }

                internal int GetCount()
                {
                    return lines.GetCount();
                }

                /// <summary>
                /// Unlike AxisLabelLine.GetFirst, this has no empty check and always reads index 0,
                /// so callers such as AdjustForLabels test HasLines first.
                /// </summary>
                internal AxisLabelLine GetFirst()
                {
                    return lines.GetItem(0);
                }

                internal bool HasLines()
                {
                    return GetCount() > 0;
                }

                /// <summary>
                /// Sum of the line thicknesses, which is the depth all label lines take from the
                /// axis outward; StandardAxisLayout reserves it as margin. Example: lines of
                /// thickness 22 and 30 give 52, and no lines give 0.
                /// </summary>
                internal int GetTotalThickness()
                {
                    int total = 0;
                    int count = lines.GetCount();
                    for (int i = 0; i < count; i++)
                    {
                        total += lines.GetItem(i).GetThickness();
                    }
                    return total;
                }

                internal void Clear()
                {
                    lines.RemoveAll();
                }

                /// <summary>
                /// Refreshes the bounds of each line and merges them into one box. The box stays
                /// IntRect.fvz when there are no lines.
                /// </summary>
                internal void ComputeBounds(ChartRenderState args)
                {
                    bounds = IntRect.fvz;
                    int count = lines.GetCount();
                    for (int i = 0; i < count; i++)
                    {
                        AxisLabelLine line = lines.GetItem(i);
                        line.ComputeBounds(args);
                        // The first strip seeds the box, so the empty starting value is never
                        // merged into it.
                        if (i == 0)
                        {
                            bounds = line.bounds;
                        }
                        else
                        {
                            bounds = IntRect.Union(bounds, line.bounds);
                        }
                    }
                }

                internal void Draw(ChartRenderState args)
                {
                    int count = lines.GetCount();
                    for (int i = 0; i < count; i++)
                    {
                        lines.GetItem(i).Draw(args);
                    }
                }

                /// <summary>
                /// Shrinking drops trailing lines and trims spare capacity, and growing appends
                /// fresh lines. Lines already present are kept, so their label items carry over
                /// between layout passes. Example: 3 lines resized to 1 removes 2 lines starting at
                /// index 1. A count equal to the current one changes nothing.
                /// </summary>
                internal void Resize(int count)
                {
                    if (count < GetCount())
                    {
                        lines.RemoveRange(count, GetCount() - count);
                        lines.TrimExcess();
                        return;
                    }
                    if (GetCount() < count)
                    {
                        lines.EnsureCapacity(count);
                        while (GetCount() < count)
                        {
                            lines.Add(new AxisLabelLine(this));
                        }
                    }
                }
            }

            /// <summary>
            /// Collection this line belongs to; GetOwner goes through it to reach the AxisLayout.
            /// </summary>
            private readonly AxisLabelLineCollection owner;

            private readonly FastList<AxisLabelItem> items;

            /// <summary>
            /// Largest label width and height on this line, stored by SetMetrics. AdjustForLabels
            /// reads them to test whether the labels fit along the band.
            /// </summary>
            private int maxWidth;

            private int maxHeight;

            /// <summary>
            /// Pixel gap between the line's start and its labels, taken from the font size.
            /// </summary>
            private int gap;

            private int offset;

            private int thickness;

            private IntRect bounds;

            internal AxisLabelLine(AxisLabelLineCollection collection)
            {
                owner = collection;
                items = new FastList<AxisLabelItem>();
            }

            internal AxisLabelItem GetItem(int index)
            {
                return items.GetItem(index);
            }

            internal AxisLayout GetOwner()
            {
                return owner.GetOwner();
            }

            internal int GetCount()
            {
                return items.GetCount();
            }

            internal AxisLabelItem GetFirst()
            {
                if (GetCount() <= 0)
                {
                    return null;
                }
                return items.GetItem(0);
            }

            /// <summary>
            /// The first and last label sizes feed the end-overhang margins in OnLayoutPart; an
            /// empty line reports 0.
            /// </summary>
            internal int GetFirstHeight()
            {
                AxisLabelItem item = GetFirst();
                if (item == null)
                {
                    return 0;
                }
                return item.GetHeight();
            }

            internal int GetFirstWidth()
            {
                AxisLabelItem item = GetFirst();
                if (item == null)
                {
                    return 0;
                }
                return item.GetWidth();
            }

            internal AxisLabelItem GetLast()
            {
                if (GetCount() <= 0)
                {
                    return null;
                }
                return items.GetItem(GetCount() - 1);
            }

            internal int GetLastHeight()
            {
                AxisLabelItem item = GetLast();
                if (item == null)
                {
                    return 0;
                }
                return item.GetHeight();
            }

            internal int GetLastWidth()
            {
                AxisLabelItem item = GetLast();
                if (item == null)
                {
                    return 0;
                }
                return item.GetWidth();
            }

            internal int GetMaxHeight()
            {
                return maxHeight;
            }

            internal int GetMaxWidth()
            {
                return maxWidth;
            }

            internal int GetThickness()
            {
                return thickness;
            }

            internal int GetLabelOffset()
            {
                return offset + gap;
            }

            /// <summary>
            /// lineOffset is the line's offset from the axis and lineThickness its thickness (gap plus the largest
            /// label depth). lineGap is the gap, and labelWidth and labelHeight are the largest label width and
            /// height.
            /// </summary>
            internal void SetMetrics(int lineOffset, int lineThickness, int lineGap, int labelWidth, int labelHeight)
            {
                offset = lineOffset;
                thickness = lineThickness;
                gap = lineGap;
                maxWidth = labelWidth;
                maxHeight = labelHeight;
            }

            /// <summary>
            /// The strip's geometry comes from the AxisLayout subclass. The same offset and
            /// thickness therefore give a strip beside the band on a standard axis, a strip left of
            /// the unrotated band on a radar axis, and the fixed IntRect.fvz box on a hidden axis.
            /// </summary>
            internal void ComputeBounds(ChartRenderState args)
            {
                bounds = GetOwner().GetLabelLineBounds(offset, thickness);
            }

            internal void Draw(ChartRenderState args)
            {
                int count = items.GetCount();
                for (int i = 0; i < count; i++)
                {
                    items.GetItem(i).Paint(args);
                }
            }

            /// <summary>
            /// Same reuse rule as the collection's Resize, except that shrinking keeps the spare
            /// capacity.
            /// </summary>
            internal void Resize(int count)
            {
                if (count < GetCount())
                {
                    items.RemoveRange(count, GetCount() - count);
                    return;
                }
                if (GetCount() < count)
                {
                    items.EnsureCapacity(count);
                    while (GetCount() < count)
                    {
                        items.Add(new AxisLabelItem(this));
                    }
                }
            }
        }

        /// <summary>
        /// Line this label belongs to.
        /// </summary>
        private readonly AxisLabelLine line;

        internal AxisLabelItem(AxisLabelLine labelLine)
        {
            line = labelLine;
        }

        internal override UIElementKind GetElementKind()
        {
            return UIElementKind.LegendAndAxisLabels;
        }

        /// <summary>
        /// Painting happens only in the Rendering phase; other phases return without drawing.
        /// </summary>
        internal override void Paint(ChartRenderState args)
        {
            if (args.Phase != RenderPhase.Rendering)
            {
                return;
            }
            RenderContext renderer = args.Renderer;
            ScanContext style = args.Target;
            base.Draw(renderer, style);
        }

        protected override ChartElementKind SelectionKind
        {
            get
            {
                return ChartElementKind.Axis;
            }
        }
    }
}
