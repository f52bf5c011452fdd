/*
 * Presents the line formatting of one or more shapes as a single object. Each getter runs the
 * source's read check and each setter its write check. Setters then validate the value and push it
 * to every shape's line through ForEachLine. The arrowhead getters compare all shapes and return
 * Mixed when they differ, while dash style, transparency, weight and visibility report the first
 * shape's value. Fill and color access goes to format objects that target the line fill.
 */
using System;
using SpreadsheetGear.Shapes;

internal class ShapeLineFormat : ILineFormat
{
    /// <summary>
    /// Shapes whose lines are read and written; index 0 supplies the single-valued reads.
    /// </summary>
    private IShapePropertySource shapes;

    [System.Runtime.CompilerServices.SpecialName]
    internal IFillFormat GetFillFormat()
    {
        // The true flag makes the fill format act on line fills, the same switch
        // ShapeGradientStops takes as forLine.
        return new ShapeFillFormat(this.shapes, true);
    }

    public IColorFormat BackColor
    {
        get
        {
            // BackColor and ForeColor differ only in the last FillColorTarget argument; both pass
            // true as the second argument.
            return new ShapeColorFormat(this.shapes, new FillColorTarget(this.shapes, true, true));
        }
    }

    public LineDashStyle DashStyle
    {
        get
        {
            this.CheckRead();
            // Reads the first shape alone, so differing dash styles across several shapes are not
            // reported as mixed.
            return this.FirstLine().GetDashStyle();
        }
        set
        {
            LineDashStyle dashStyle = value;
            this.CheckWrite();
            // Accepts only enum values whose underlying number is 1 through 12 inclusive; anything
            // else, including 0, throws, and the write check has already run by then.
            if ((int)dashStyle >= 1 && (int)dashStyle <= 12)
            {
                this.UpdateLines(line => line.SetDashStyle(dashStyle));
                return;
            }
            throw new ArgumentOutOfRangeException("Invalid line dash style.");
        }
    }

    public ArrowheadStyle BeginArrowheadStyle
    {
        get
        {
            this.CheckRead();
            // Mixed is returned as soon as any shape's begin arrowhead style differs from the
            // first shape's.
            if (this.AllEqual(line => line.GetBeginArrowheadStyle()))
            {
                return this.FirstLine().GetBeginArrowheadStyle();
            }
            return ArrowheadStyle.Mixed;
        }
        set
        {
            ArrowheadStyle style = value;
            this.CheckWrite();
            // Range is checked on the enum's underlying numbers from None to Oval inclusive, so
            // any value outside that span throws.
            if (style >= ArrowheadStyle.None && style <= ArrowheadStyle.Oval)
            {
                this.UpdateLines(line => line.SetBeginArrowheadStyle(style));
                return;
            }
            throw new ArgumentOutOfRangeException("Invalid line BeginArrowheadStyle.");
        }
    }

    public ArrowheadStyle EndArrowheadStyle
    {
        get
        {
            this.CheckRead();
            if (this.AllEqual(line => line.GetEndArrowheadStyle()))
            {
                return this.FirstLine().GetEndArrowheadStyle();
            }
            return ArrowheadStyle.Mixed;
        }
        set
        {
            ArrowheadStyle style = value;
            this.CheckWrite();
            if (style >= ArrowheadStyle.None && style <= ArrowheadStyle.Oval)
            {
                this.UpdateLines(line => line.SetEndArrowheadStyle(style));
                return;
            }
            throw new ArgumentOutOfRangeException("Invalid line EndArrowheadStyle.");
        }
    }

    public ArrowheadLength BeginArrowheadLength
    {
        get
        {
            this.CheckRead();
            if (this.AllEqual(line => line.GetBeginArrowheadLength()))
            {
                return this.FirstLine().GetBeginArrowheadLength();
            }
            return ArrowheadLength.Mixed;
        }
        set
        {
            ArrowheadLength length = value;
            this.CheckWrite();
            // Same inclusive-range check as the arrowhead styles, here from Short to Long.
            if (length >= ArrowheadLength.Short && length <= ArrowheadLength.Long)
            {
                this.UpdateLines(line => line.SetBeginArrowheadLength(length));
                return;
            }
            throw new ArgumentOutOfRangeException("Invalid line BeginArrowheadLength.");
        }
    }

    public ArrowheadLength EndArrowheadLength
    {
        get
        {
            this.CheckRead();
            if (this.AllEqual(line => line.GetEndArrowheadLength()))
            {
                return this.FirstLine().GetEndArrowheadLength();
            }
            return ArrowheadLength.Mixed;
        }
        set
        {
            ArrowheadLength length = value;
            this.CheckWrite();
            if (length >= ArrowheadLength.Short && length <= ArrowheadLength.Long)
            {
                this.UpdateLines(line => line.SetEndArrowheadLength(length));
                return;
            }
            throw new ArgumentOutOfRangeException("Invalid line EndArrowheadLength.");
        }
    }

    public ArrowheadWidth BeginArrowheadWidth
    {
        get
        {
            this.CheckRead();
            if (this.AllEqual(line => line.GetBeginArrowheadWidth()))
            {
                return this.FirstLine().GetBeginArrowheadWidth();
            }
            return ArrowheadWidth.Mixed;
        }
        set
        {
            ArrowheadWidth width = value;
            this.CheckWrite();
            // Same inclusive-range check, from Narrow to Wide.
            if (width >= ArrowheadWidth.Narrow && width <= ArrowheadWidth.Wide)
            {
                this.UpdateLines(line => line.SetBeginArrowheadWidth(width));
                return;
            }
            throw new ArgumentOutOfRangeException("Invalid line BeginArrowheadWidth.");
        }
    }

    public ArrowheadWidth EndArrowheadWidth
    {
        get
        {
            this.CheckRead();
            if (this.AllEqual(line => line.GetEndArrowheadWidth()))
            {
                return this.FirstLine().GetEndArrowheadWidth();
            }
            return ArrowheadWidth.Mixed;
        }
        set
        {
            ArrowheadWidth width = value;
            this.CheckWrite();
            if (width >= ArrowheadWidth.Narrow && width <= ArrowheadWidth.Wide)
            {
                this.UpdateLines(line => line.SetEndArrowheadWidth(width));
                return;
            }
            throw new ArgumentOutOfRangeException("Invalid line EndArrowheadWidth.");
        }
    }

    public IColorFormat ForeColor
    {
        get
        {
            return new ShapeColorFormat(this.shapes, new FillColorTarget(this.shapes, true, false));
        }
    }

    public double Transparency
    {
        get
        {
            this.CheckRead();
            // Transparency is stored on the line's fill object, not on the line itself, and only
            // the first shape is read.
            return this.FirstLine().GetFill().GetTransparency();
        }
        set
        {
            double transparency = value;
            this.CheckWrite();
            // Both bounds are inclusive, so 0.0 and 1.0 are accepted; NaN fails both comparisons
            // and throws.
            if (transparency >= 0.0 && transparency <= 1.0)
            {
                this.UpdateLines(line => line.GetFill().SetTransparency(transparency));
                return;
            }
            throw new ArgumentOutOfRangeException("Transparency must be from 0.0 to 1.0.");
        }
    }

    public bool TransparencyDefined
    {
        get
        {
            this.CheckRead();
            // Whether LineTransparency counts as defined is left to ShapePropertyHelper.IsDefined
            // over the whole source.
            return ShapePropertyHelper.IsDefined(this.shapes, ShapeProperty.PropertyId.LineTransparency);
        }
    }

    public double Weight
    {
        get
        {
            this.CheckRead();
            return this.FirstLine().GetWeight();
        }
        set
        {
            double weight = value;
            this.CheckWrite();
            // Weights from 0.0 through 1584.0 inclusive are accepted; 1584.5, a negative weight or
            // NaN throws.
            if (weight >= 0.0 && weight <= 1584.0)
            {
                this.UpdateLines(line => line.SetWeight(weight));
                return;
            }
            throw new ArgumentOutOfRangeException("Line weight must be from 0.0 to 1584.0.");
        }
    }

    public bool WeightDefined
    {
        get
        {
            this.CheckRead();
            return ShapePropertyHelper.IsDefined(this.shapes, ShapeProperty.PropertyId.LineWeight);
        }
    }

    public bool Visible
    {
        get
        {
            this.CheckRead();
            return this.FirstLine().GetFill().GetVisible();
        }
        set
        {
            bool visible = value;
            this.CheckWrite();
            // No range check applies; the visibility flag is set on each shape's line fill.
            this.UpdateLines(line => line.GetFill().SetVisible(visible));
        }
    }

    public bool VisibleDefined
    {
        get
        {
            this.CheckRead();
            // Passes LineFlags together with two fixed numeric arguments to IsDefined.
            return ShapePropertyHelper.IsDefined(this.shapes, ShapeProperty.PropertyId.LineFlags, 8u, 46u);
        }
    }

    internal ShapeLineFormat(IShapePropertySource shapes)
    {
        this.shapes = shapes;
    }

    private void CheckRead()
    {
        this.shapes.CheckRead();
    }

    private void CheckWrite()
    {
        this.shapes.CheckWrite();
    }

    /// <summary>
    /// Single-valued getters read through here, so the first shape stands for the whole selection.
    /// </summary>
    private LineFormatImpl FirstLine()
    {
        return this.shapes[0].GetLine();
    }

    /// <summary>
    /// Returns true for a single shape without calling the selector. Otherwise it takes the first
    /// shape's value and compares it with Equals to each later shape, stopping at the first
    /// mismatch: for begin styles A, A, B it finds shape 1 equal, then shape 2 different, and
    /// returns false.
    /// </summary>
    private bool AllEqual<T>(Func<LineFormatImpl, T> selector)
    {
        if (this.shapes.Count == 1)
        {
            return true;
        }
        int a = this.shapes.Count;
        T b = selector(this.shapes[0].GetLine());
        for (int d = 1; d < a; d++)
        {
            if (!b.Equals(selector(this.shapes[d].GetLine())))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Every setter writes through this one call, which hands the whole source and the change to
    /// ForEachLine.
    /// </summary>
    private void UpdateLines(Action<LineFormatImpl> update)
    {
        ShapeProperty.ShapePropertyList.ForEachLine(this.shapes, update);
    }
}
