/*
 * Exposes line formatting for a group of shapes held in an sg_폖, reading values from the first
 * shape's line object and writing them to every shape's line. Most getters call CheckRead and
 * every setter calls CheckWrite, each of which forwards to the shared collection before any line
 * is touched. The arrowhead getters compare all shapes through AllSame and report Mixed when they
 * differ, while dash style, transparency, weight and visibility return only the first shape's
 * value. Setters check an enum or numeric range first, then pass a per-line delegate to
 * ApplyToAll.
 */
using System;
using SpreadsheetGear.Shapes;

internal class sg_퐘 : ILineFormat {
    /// <summary>
    /// Shape collection that every getter, setter and helper reads from or writes through; set once
    /// by the constructor.
    /// </summary>
    private sg_폖 shapes;

    /// <summary>
    /// A new color wrapper is built on each access, sharing this collection; it differs from
    /// ForeColor only in the last flag passed to sg_푄, and no read check runs here.
    /// </summary>
    public IColorFormat BackColor {
        get {
            return new sg_퍒(shapes, new sg_푄(shapes, true, true));
        }
    }

    public LineDashStyle DashStyle {
        get {
            CheckRead();
            return FirstLine().뺲();
        }
        set {
            CheckWrite();
            // Casting to int makes this check the raw value, so 0 or 13 throws before any line is
            // changed.
            if ((int)value < 1 || (int)value > 12) {
                throw new ArgumentOutOfRangeException("Invalid line dash style.");
            }

            ApplyToAll(delegate(sg_퐣 line) {
                line.빚(value);
            });
        }
    }

    public ArrowheadStyle BeginArrowheadStyle {
        get {
            CheckRead();
            // With two shapes whose begin styles differ, AllSame returns false and the getter
            // returns Mixed instead of the first shape's style.
            if (AllSame((sg_퐣 line) => line.뺜())) {
                return FirstLine().뺜();
            }

            return ArrowheadStyle.Mixed;
        }
        set {
            CheckWrite();
            // Arrowhead styles accept raw values 1 through 6; lengths and widths below accept 1
            // through 3.
            if ((int)value < 1 || (int)value > 6) {
                throw new ArgumentOutOfRangeException("Invalid line BeginArrowheadStyle.");
            }

            ApplyToAll(delegate(sg_퐣 line) {
                line.빚(value);
            });
        }
    }

    public ArrowheadStyle EndArrowheadStyle {
        get {
            CheckRead();
            if (AllSame((sg_퐣 line) => line.뺑())) {
                return FirstLine().뺑();
            }

            return ArrowheadStyle.Mixed;
        }
        set {
            CheckWrite();
            if ((int)value < 1 || (int)value > 6) {
                throw new ArgumentOutOfRangeException("Invalid line EndArrowheadStyle.");
            }

            ApplyToAll(delegate(sg_퐣 line) {
                line.빏(value);
            });
        }
    }

    public ArrowheadLength BeginArrowheadLength {
        get {
            CheckRead();
            if (AllSame((sg_퐣 line) => line.빰())) {
                return FirstLine().빰();
            }

            return ArrowheadLength.Mixed;
        }
        set {
            CheckWrite();
            if ((int)value < 1 || (int)value > 3) {
                throw new ArgumentOutOfRangeException("Invalid line BeginArrowheadLength.");
            }

            ApplyToAll(delegate(sg_퐣 line) {
                line.빚(value);
            });
        }
    }

    public ArrowheadLength EndArrowheadLength {
        get {
            CheckRead();
            if (AllSame((sg_퐣 line) => line.빥())) {
                return FirstLine().빥();
            }

            return ArrowheadLength.Mixed;
        }
        set {
            CheckWrite();
            if ((int)value < 1 || (int)value > 3) {
                throw new ArgumentOutOfRangeException("Invalid line EndArrowheadLength.");
            }

            ApplyToAll(delegate(sg_퐣 line) {
                line.빏(value);
            });
        }
    }

    public ArrowheadWidth BeginArrowheadWidth {
        get {
            CheckRead();
            if (AllSame((sg_퐣 line) => line.뺆())) {
                return FirstLine().뺆();
            }

            return ArrowheadWidth.Mixed;
        }
        set {
            CheckWrite();
            if ((int)value < 1 || (int)value > 3) {
                throw new ArgumentOutOfRangeException("Invalid line BeginArrowheadWidth.");
            }

            ApplyToAll(delegate(sg_퐣 line) {
                line.빚(value);
            });
        }
    }

    public ArrowheadWidth EndArrowheadWidth {
        get {
            CheckRead();
            if (AllSame((sg_퐣 line) => line.빻())) {
                return FirstLine().빻();
            }

            return ArrowheadWidth.Mixed;
        }
        set {
            CheckWrite();
            if ((int)value < 1 || (int)value > 3) {
                throw new ArgumentOutOfRangeException("Invalid line EndArrowheadWidth.");
            }

            ApplyToAll(delegate(sg_퐣 line) {
                line.빏(value);
            });
        }
    }

    public IColorFormat ForeColor {
        get {
            return new sg_퍒(shapes, new sg_푄(shapes, true, false));
        }
    }

    /// <summary>
    /// Only the first shape's line is read, so differing transparencies across shapes are not
    /// reported.
    /// </summary>
    public double Transparency {
        get {
            CheckRead();
            return FirstLine().빚().뻴();
        }
        set {
            CheckWrite();
            // Written as a negated range test so NaN is rejected too, since every comparison with
            // NaN is false.
            if (!(value >= 0.0 && value <= 1.0)) {
                throw new ArgumentOutOfRangeException("Transparency must be from 0.0 to 1.0.");
            }

            ApplyToAll(delegate(sg_퐣 line) {
                line.빚().븹(value);
            });
        }
    }

    public bool TransparencyDefined {
        get {
            CheckRead();
            // Asks the collection-level helper whether this property id is set, rather than
            // reading a line value.
            return sg_푏.븹(shapes, (sg_팼.뻴)449);
        }
    }

    public double Weight {
        get {
            CheckRead();
            return FirstLine().빏();
        }
        set {
            CheckWrite();
            // Upper bound is 1584.0 inclusive; a value such as -0.5 or 1584.1 throws.
            if (!(value >= 0.0 && value <= 1584.0)) {
                throw new ArgumentOutOfRangeException("Line weight must be from 0.0 to 1584.0.");
            }

            ApplyToAll(delegate(sg_퐣 line) {
                line.븹(value);
            });
        }
    }

    public bool WeightDefined {
        get {
            CheckRead();
            return sg_푏.븹(shapes, (sg_팼.뻴)459);
        }
    }

    public bool Visible {
        get {
            CheckRead();
            return FirstLine().빚().뻞();
        }
        set {
            CheckWrite();
            ApplyToAll(delegate(sg_퐣 line) {
                line.빚().븹(value);
            });
        }
    }

    public bool VisibleDefined {
        get {
            CheckRead();
            // Same presence query as the other Defined properties, with two extra unsigned
            // arguments.
            return sg_푏.븹(shapes, (sg_팼.뻴)511, 8u, 46u);
        }
    }

    internal sg_퐘(sg_폖 A_0) {
        shapes = A_0;
    }

    private void CheckRead() {
        shapes.빻();
    }

    private void CheckWrite() {
        shapes.뺆();
    }

    private sg_퐣 FirstLine() {
        // Requires at least one shape; index 0 supplies the value for single-valued getters.
        return shapes[0].빚();
    }

    /// <summary>
    /// Applies the selector to each shape's line and reports whether every result equals the first.
    /// </summary>
    private bool AllSame<T>(Func<sg_퐣, T> selector) {
        // A single shape is trivially uniform, so the selector is never called.
        if (shapes.Count == 1) {
            return true;
        }

        int num = shapes.Count;
        T val = selector(shapes[0].빚());
        for (int i = 1; i < num; i++) {
            // object.Equals compares the boxed enum values by value; for styles A, A, B the loop
            // returns false at i = 2.
            if (!object.Equals(val, selector(shapes[i].빚()))) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Iteration over the shapes and the write itself are left to the static helper, which receives
    /// the collection and the delegate.
    /// </summary>
    private void ApplyToAll(Action<sg_퐣> action) {
        sg_팼.aea.븹(shapes, action);
    }
}
