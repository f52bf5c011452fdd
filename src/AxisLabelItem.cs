using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    /// <summary>
    /// One tick label text element on an axis.
    /// </summary>
    internal class AxisLabelItem : DataLabelDrawObject
    {
        internal class AxisLabelLine
        {
            internal class AxisLabelLineCollection
            {
                private readonly AxisLayout owner;

                private readonly FastList<AxisLabelLine> lines;

                private IntRect bounds;

                internal AxisLabelLineCollection(AxisLayout A_0)
                {
                    owner = A_0;
                    lines = new FastList<AxisLabelLine>();
                }

                internal AxisLabelLine GetItem(int A_0)
                {
                    return lines.GetItem(A_0);
                }

                internal AxisLayout GetOwner()
                {
                    return owner;
                }

                internal int GetCount()
                {
                    return lines.GetCount();
                }

                internal AxisLabelLine GetFirst()
                {
                    return lines.GetItem(0);
                }

                internal bool HasLines()
                {
                    return GetCount() > 0;
                }

                /// <summary>
                /// Total depth of every label line stacked outward from the axis.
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
                internal void ComputeBounds(ChartRenderState A_0)
                {
                    bounds = IntRect.fvz;
                    int count = lines.GetCount();
                    for (int i = 0; i < count; i++)
                    {
                        AxisLabelLine line = lines.GetItem(i);
                        line.ComputeBounds(A_0);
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

                internal void Draw(ChartRenderState A_0)
                {
                    int count = lines.GetCount();
                    for (int i = 0; i < count; i++)
                    {
                        lines.GetItem(i).Draw(A_0);
                    }
                }

                /// <summary>
                /// Shrinks by removing the tail, or grows by reserving room and appending new
                /// lines. Existing lines are kept so their items can be reused.
                /// </summary>
                internal void Resize(int A_0)
                {
                    if (A_0 < GetCount())
                    {
                        lines.RemoveRange(A_0, GetCount() - A_0);
                        lines.TrimExcess();
                        return;
                    }
                    if (GetCount() < A_0)
                    {
                        lines.EnsureCapacity(A_0);
                        while (GetCount() < A_0)
                        {
                            lines.Add(new AxisLabelLine(this));
                        }
                    }
                }
            }

            private readonly AxisLabelLineCollection owner;

            private readonly FastList<AxisLabelItem> items;

            private int maxWidth;

            private int maxHeight;

            private int gap;

            private int offset;

            private int thickness;

            private IntRect bounds;

            internal AxisLabelLine(AxisLabelLineCollection A_0)
            {
                owner = A_0;
                items = new FastList<AxisLabelItem>();
            }

            internal AxisLabelItem GetItem(int A_0)
            {
                return items.GetItem(A_0);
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

            /// <summary>
            /// Distance from the axis to this line's labels: the offset of earlier lines plus the
            /// font-size gap.
            /// </summary>
            internal int GetLabelOffset()
            {
                return offset + gap;
            }

            /// <summary>
            /// A_0 is the line's offset from the axis and A_1 its thickness (gap plus the largest
            /// label depth). A_2 is the gap, and A_3 and A_4 are the largest label width and
            /// height.
            /// </summary>
            internal void SetMetrics(int A_0, int A_1, int A_2, int A_3, int A_4)
            {
                offset = A_0;
                thickness = A_1;
                gap = A_2;
                maxWidth = A_3;
                maxHeight = A_4;
            }

            internal void ComputeBounds(ChartRenderState A_0)
            {
                bounds = GetOwner().GetLabelLineBounds(offset, thickness);
            }

            internal void Draw(ChartRenderState A_0)
            {
                int count = items.GetCount();
                for (int i = 0; i < count; i++)
                {
                    items.GetItem(i).Paint(A_0);
                }
            }

            internal void Resize(int A_0)
            {
                if (A_0 < GetCount())
                {
                    items.RemoveRange(A_0, GetCount() - A_0);
                    return;
                }
                if (GetCount() < A_0)
                {
                    items.EnsureCapacity(A_0);
                    while (GetCount() < A_0)
                    {
                        items.Add(new AxisLabelItem(this));
                    }
                }
            }
        }

        private readonly AxisLabelLine line;

        internal AxisLabelItem(AxisLabelLine A_0)
        {
            line = A_0;
        }

        internal override UIElementKind GetElementKind()
        {
            return UIElementKind.LegendAndAxisLabels;
        }

        internal override void Paint(ChartRenderState A_0)
        {
            if (A_0.Phase != RenderPhase.Rendering)
            {
                return;
            }
            RenderContext renderer = A_0.Renderer;
            ScanContext style = A_0.Target;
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
