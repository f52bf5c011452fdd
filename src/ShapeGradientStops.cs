/*
 * Exposes the gradient stops of the body fill, or of the line fill when forLine is set, for one or
 * more shapes as a single indexed, enumerable list. Every read or write first runs the source's
 * read or write check. It then requires that every shape has a gradient fill with identical stop
 * lists. Reads come from the first shape, while inserts and deletes are applied to every shape's
 * fill so the lists stay identical. Stops are handed out by position, and the nested enumerator
 * re-reads the count on each step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class ShapeGradientStops : IGradientStops, IEnumerable<IGradientStop>, System.Collections.IEnumerable
{
    /// <summary>
    /// Source of the shapes being edited; index 0 is the reference shape for all reads.
    /// </summary>
    private readonly IShapePropertySource shapes;
    /// <summary>
    /// Selects the line fill instead of the body fill; passed unchanged to every fill lookup and to
    /// each per-stop object.
    /// </summary>
    private readonly bool forLine;

    internal ShapeGradientStops(IShapePropertySource shapes, bool forLine)
    {
        this.shapes = shapes;
        this.forLine = forLine;
    }

    /// <summary>
    /// Reads only the first shape; the gradient check run beforehand is what lets this value stand
    /// for all shapes.
    /// </summary>
    private ShapeFill CurrentFill()
    {
        return this.shapes[0].GetFill(this.forLine);
    }

    /// <summary>
    /// Applies one change to the fill of each shape through ForEachFill, so the stop lists stay
    /// alike across the selection.
    /// </summary>
    private void UpdateFills(Action<ShapeFill> update)
    {
        ShapeProperty.ShapePropertyList.ForEachFill(this.shapes, this.forLine, update);
    }

    private void CheckRead()
    {
        this.shapes.CheckRead();
    }

    private void CheckWrite()
    {
        this.shapes.CheckWrite();
    }

    public IEnumerator<IGradientStop> GetEnumerator()
    {
        this.CheckRead();
        this.EnsureGradient();
        return new GradientStopEnumerator(this);
    }

    IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>
    /// True only when the first shape's fill is a gradient and every fill checked by AllFills is a
    /// gradient whose stop sequence equals the first shape's, element by element; any difference in
    /// count, order or stop value makes it false.
    /// </summary>
    internal static bool HasCommonGradient(IShapePropertySource shapes, bool forLine)
    {
        ShapeFill referenceFill = shapes[0].GetFill(forLine);
        return referenceFill.GetKind() == ShapeFill.FillKind.Gradient && ShapeProperty.ShapePropertyList.AllFills(shapes, forLine, fill => fill.GetKind() == ShapeFill.FillKind.Gradient && System.Linq.Enumerable.SequenceEqual(referenceFill.GetStops(), fill.GetStops()));
    }

    internal static void EnsureCommonGradient(IShapePropertySource shapes, bool forLine)
    {
        if (!HasCommonGradient(shapes, forLine))
        {
            throw GradientStopErrors.NotGradientFill();
        }
    }

    private void EnsureGradient()
    {
        EnsureCommonGradient(this.shapes, this.forLine);
    }

    public IGradientStop this[int index]
    {
        get
        {
            this.CheckRead();
            this.EnsureGradient();
            List<ShapeFill.GradientStop> stops = this.CurrentFill().GetStops();
            if (index < 0 || index >= stops.Count)
            {
                throw new IndexOutOfRangeException();
            }
            // The returned object is built from the source, the line flag and the index, not from
            // a copy of the stop.
            return new ShapeGradientStop(this.shapes, this.forLine, index);
        }
    }

    public int Count
    {
        get
        {
            this.CheckRead();
            this.EnsureGradient();
            return this.CurrentFill().GetStops().Count;
        }
    }

    public void Delete(int index)
    {
        int stopIndex = index;
        this.CheckWrite();
        this.EnsureGradient();
        // With two or fewer stops the call throws whatever index is given, so a gradient never
        // drops below two stops; on a longer list, an index past the end fails in List.RemoveAt
        // with ArgumentOutOfRangeException.
        if (this.CurrentFill().GetStops().Count <= 2)
        {
            throw new IndexOutOfRangeException();
        }
        this.UpdateFills(fill => fill.GetStops().RemoveAt(stopIndex));
    }

    public void Insert(Color rgb, double position)
    {
        this.InsertAt(-1, rgb, position);
    }

    public void Insert(Color rgb, double position, double transparency)
    {
        this.InsertAt(-1, rgb, position, transparency);
    }

    public void InsertAt(int index, Color rgb, double position)
    {
        this.InsertStop(index, new ThemeColor(rgb), position);
    }

    public void InsertAt(int index, Color rgb, double position, double transparency)
    {
        ThemeColor.ColorBuilder builder = new ThemeColor.ColorBuilder(rgb);
        builder.Transparency = transparency;
        this.InsertStop(index, builder.Build(), position);
    }

    private void InsertStop(int index, ThemeColor color, double position)
    {
        int insertIndex = index;
        this.CheckWrite();
        this.EnsureGradient();
        // A negative index means append: with 4 stops, insertIndex becomes 4.
        if (insertIndex < 0)
        {
            insertIndex = this.CurrentFill().GetStops().Count;
        }
        // Only positions 0 to 9 are inserted; appending to a list that already holds 10 stops
        // computes index 10 and returns without adding or throwing. A position between the count
        // and 9, for example 7 on a 4-stop list, reaches List.Insert and throws
        // ArgumentOutOfRangeException.
        if (insertIndex < 10)
        {
            // One stop instance is shared by the insert on every shape's fill; the position is
            // narrowed to float.
            ShapeFill.GradientStop stop = new ShapeFill.GradientStop((float)position, color);
            this.UpdateFills(fill => fill.GetStops().Insert(insertIndex, stop));
        }
    }

    private class GradientStopEnumerator : IEnumerator<IGradientStop>, System.Collections.IEnumerator, IDisposable
    {
        private readonly ShapeGradientStops owner;
        /// <summary>
        /// -1 sits before the first stop, so Current fails until MoveNext has run.
        /// </summary>
        private int position = -1;

        internal GradientStopEnumerator(ShapeGradientStops owner)
        {
            this.owner = owner;
        }

        public void Dispose()
        {
            this.owner.CheckRead();
        }

        public bool MoveNext()
        {
            this.owner.CheckRead();
            this.owner.EnsureGradient();
            // Count is re-read on each step, so stops added or deleted during enumeration move the
            // end; with 3 stops, position goes 0, 1, 2 and the fourth call returns false.
            if (this.position >= this.owner.Count - 1)
            {
                return false;
            }
            this.position++;
            return true;
        }

        public void Reset()
        {
            this.owner.CheckRead();
            this.owner.EnsureGradient();
            this.position = -1;
        }

        public IGradientStop Current
        {
            get
            {
                this.owner.CheckRead();
                this.owner.EnsureGradient();
                try
                {
                    return this.owner[this.position];
                }
                catch (IndexOutOfRangeException b)
                {
                    throw new InvalidOperationException(b.Message, b);
                }
            }
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return this.Current;
            }
        }
    }
}
