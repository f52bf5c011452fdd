/*
 * Records rendered chart pieces as rectangles paired with an index, kept in a list owned by a
 * render state. Entries are value types: Add starts from Empty, fills all five values through Set
 * and stores a copy in the list.
 */
using System.Collections.Generic;

namespace SpreadsheetGear.Drawing.Layout
{
    internal struct LayoutEntry
    {
        internal static readonly LayoutEntry Empty;
        private LayoutRect bounds;
        private int index;

        internal LayoutRect Bounds => bounds;

        internal int Index => index;

        internal void Set(int x, int y, int width, int height, int index)
        {
            bounds.X = x;
            bounds.Y = y;
            bounds.Width = width;
            bounds.Height = height;
            this.index = index;
        }

        internal class Collection
        {
            private readonly ChartRenderer.RenderState owner;
            private readonly List<LayoutEntry> entries;

            internal void Clear()
            {
                entries.Clear();
            }

            /// <summary>
            /// Clearing first brings Count to zero, so any non-negative capacity is accepted; a
            /// negative one makes List throw ArgumentOutOfRangeException.
            /// </summary>
            internal void Clear(int capacity)
            {
                Clear();
                entries.Capacity = capacity;
            }

            internal void Add(int x, int y, int width, int height, int index)
            {
                LayoutEntry entry = LayoutEntry.Empty;
                entry.Set(x, y, width, height, index);
                entries.Add(entry);
            }

            internal Collection(ChartRenderer.RenderState owner)
            {
                this.owner = owner;
                entries = new List<LayoutEntry>();
            }
        }
    }
}
