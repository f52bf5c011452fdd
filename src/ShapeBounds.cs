/*
 * Captures a snapshot of a shape's position, size and flip flags together with four
 * caller-supplied anchor integers. The struct offers read-only accessors, including the derived
 * Bottom and Right. The static GetAnchorRanges computes the minimum and maximum of each anchor
 * across a list of snapshots.
 */
using System;
using System.Collections.Generic;

internal struct ShapeBounds {
    private double top;

    private double left;

    private double width;

    private double height;

    private bool horizontalFlip;

    private bool verticalFlip;

    private int anchor1;

    private int anchor2;

    private int anchor3;

    private int anchor4;

    /// <summary>
    /// The double and bool values are copied from the shape now, so later moves of the shape do not
    /// change this snapshot.
    /// </summary>
    internal ShapeBounds(ShapeFactory.ShapeImpl shape, int anchor1, int anchor2, int anchor3, int anchor4) {
        left = shape.Left;
        top = shape.Top;
        width = shape.Width;
        height = shape.Height;
        horizontalFlip = shape.HorizontalFlip;
        verticalFlip = shape.VerticalFlip;
        this.anchor1 = anchor1;
        this.anchor2 = anchor2;
        this.anchor3 = anchor3;
        this.anchor4 = anchor4;
    }

    internal double Bottom() {
        // The bottom edge is derived from the stored values: top 10 and height 5 give 15.
        return top + height;
    }

    internal double Height() {
        return height;
    }

    internal double Left() {
        return left;
    }

    internal double Right() {
        // The right edge is left plus width: left 3 and width 4 give 7.
        return left + width;
    }

    internal double Top() {
        return top;
    }

    internal double Width() {
        return width;
    }

    internal int Anchor1() {
        return anchor1;
    }

    internal int Anchor3() {
        return anchor3;
    }

    internal int Anchor2() {
        return anchor2;
    }

    internal int Anchor4() {
        return anchor4;
    }

    internal bool HorizontalFlip() {
        return horizontalFlip;
    }

    internal bool VerticalFlip() {
        return verticalFlip;
    }

    /// <summary>
    /// The list must hold at least one entry: bounds[0] throws on an empty list. The ranges are
    /// seeded from the first entry.
    /// </summary>
    internal static void GetAnchorRanges(List<ShapeBounds> bounds, out int minAnchor1, out int maxAnchor1, out int minAnchor2, out int maxAnchor2, out int minAnchor3, out int maxAnchor3, out int minAnchor4, out int maxAnchor4) {
        ShapeBounds item = bounds[0];
        minAnchor1 = item.Anchor1();
        maxAnchor1 = minAnchor1;
        minAnchor2 = item.Anchor2();
        maxAnchor2 = minAnchor2;
        minAnchor3 = item.Anchor3();
        maxAnchor3 = minAnchor3;
        minAnchor4 = item.Anchor4();
        maxAnchor4 = minAnchor4;
        // Starts at 1 because entry 0 already seeded every range. For Anchor1 values 4, 2, 7 the
        // result is min 2 and max 7.
        for (int i = 1; i < bounds.Count; i++) {
            item = bounds[i];
            int value1 = item.Anchor1();
            int value2 = item.Anchor2();
            int value3 = item.Anchor3();
            int value4 = item.Anchor4();
            minAnchor1 = Math.Min(value1, minAnchor1);
            maxAnchor1 = Math.Max(value1, maxAnchor1);
            minAnchor2 = Math.Min(value2, minAnchor2);
            maxAnchor2 = Math.Max(value2, maxAnchor2);
            minAnchor3 = Math.Min(value3, minAnchor3);
            maxAnchor3 = Math.Max(value3, maxAnchor3);
            minAnchor4 = Math.Min(value4, minAnchor4);
            maxAnchor4 = Math.Max(value4, maxAnchor4);
        }
    }
}
