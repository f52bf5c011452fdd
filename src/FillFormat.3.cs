/*
 * Models a spreadsheet fill in one of two forms. A patterned fill has a pattern, a color and a
 * pattern color. A gradient fill is linear or rectangular and carries color stops sorted by
 * position. The pattern byte is the single switch: SetPatternCore sets the kind and creates or
 * drops the GradientFill, and the gradient reads its own type back through its owner. Reading and
 * writing swap the color and pattern color between the fgColor and bgColor elements, depending on
 * the pattern and on differential mode. Part flags record which of the pattern type, color and
 * pattern color were specified, and they count in comparisons only when the Explicit bit is set.
 */
using SpreadsheetGear;
using SpreadsheetGear.Themes;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// The fill record itself. The sg_裦 equality contract is met by ContentEquals. The hash uses the
/// same effective flags as ContentEquals, so two fills that compare equal also hash alike.
/// </summary>
internal class FillFormat : sg_錁<FillFormat, FillFormat.FillTable>, sg_裦<FillFormat> {
    internal class FillTable : sg_錁<FillFormat, FillFormat.FillTable>.ef {
        internal FillTable(sg_暲 workbook)
            : base(workbook, 1) {
        }

        /// <summary>
        /// Reset leaves the instance with no pattern and both colors at sg_籶.ecn before it is
        /// handed to 읎. The flags are left as they are.
        /// </summary>
        internal FillFormat CreateEmpty() {
            FillFormat item = 쿛();
            item.Reset();
            return 읎(item);
        }

        /// <summary>
        /// SetPatternCore is passed true, so a gradient pattern starts with the two default stops.
        /// The colors are assigned afterwards, and SetPatternCore never touches them.
        /// </summary>
        internal FillFormat Create(Pattern pattern, sg_籶 color, sg_籶 patternColor) {
            var item = 쿛();
            item.SetPatternCore(pattern, true);
            item.color = color;
            item.patternColor = patternColor;
            item.埭();
            return 읎(item);
        }

        /// <summary>
        /// New instances made here start with no part flags, so GetEffectiveFlags returns None
        /// until flags are added.
        /// </summary>
        internal override FillFormat 틷() {
            return new FillFormat(this, FillFlags.None);
        }

        /// <summary>
        /// The optional "count" attribute is handled before any child element. Each "fill" child is
        /// read as a non-differential fill and replaced by the result of 읎 before being handed on.
        /// Any other child element is skipped with apv.
        /// </summary>
        internal void Read(cl reader) {
            int count;
            if (reader.쓹("count", out count)) {
                욇(count);
            }
            reader.엀(delegate {
                string text = reader.apn();
                if (text == "fill") {
                    FillFormat item = 쿛();
                    item.Read(reader, false);
                    item = 읎(item);
                    reader.쩪().bbh.엀.쐲(item);
                } else {
                    reader.apv();
                }
            });
        }

        /// <summary>
        /// Every fill is written with FillFlags.All and as non-differential. The pattern type and
        /// both colors are therefore eligible whatever flags the fill carries. The count attribute
        /// equals the list length, matching the one element written per fill.
        /// </summary>
        internal void Write(cs writer, List<FillFormat> fills) {
            writer.쓹("fills");
            int count = fills.Count;
            writer.쐲("count", count);
            int i = 0;
            while (i < count) {
                fills[i].Write(writer, FillFlags.All, false);
                i++;
            }
            writer.즣();
        }
    }

    /// <summary>
    /// Holds the gradient geometry and its stops, and acts as its own comparer for sorting stops by
    /// position. Degree matters for linear gradients and the four edge values for rectangular ones.
    /// The gradient has no type field of its own: the type is the owner's pattern byte, which is
    /// why the owner reference is kept.
    /// </summary>
    internal class GradientFill : sg_䭽<FillFormat.GradientFill.GradientStop>, IComparer<GradientFill.GradientStop> {
        /// <summary>
        /// One stop: a color at a position. CheckPosition expects the position to lie in 0..1, but
        /// the setter here does not enforce that.
        /// </summary>
        internal class GradientStop {
            private sg_籶 color;

            private double position;

            internal void ResolveColor(sg_暲 workbook) {
                sg_籶.쐲(workbook, false, ref color);
            }

            internal void CopyFrom(GradientStop source) {
                color = source.color;
                position = source.position;
            }

            /// <summary>
            /// Compares the stored color values directly. Two stops whose colors are stored
            /// differently are unequal here even when they would display alike.
            /// </summary>
            internal bool ContentEquals(GradientStop other) {
                return sg_籶.쓹(color, other.color) && position == other.position;
            }

            /// <summary>
            /// Compares the values each color yields for the given workbook, not the stored colors.
            /// Two stops at the same position with differently stored colors that yield the same
            /// value count as equal.
            /// </summary>
            internal bool VisuallyEquals(GradientStop other, sg_暲 workbook) {
                if (position == other.position) {
                    var rgb = color.엀(workbook, false);
                    var otherRgb = other.color.엀(workbook, false);
                    if (rgb == otherRgb) {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Combines the color hash with the position. Stops that are equal under ContentEquals
            /// therefore hash alike.
            /// </summary>
            public override int GetHashCode() {
                double num = position;
                return sg_詴.쐲(color.GetHashCode(), ref num);
            }

            [SpecialName]
            internal sg_籶 GetColor() {
                return color;
            }

            [SpecialName]
            internal void SetColor(sg_籶 value) {
                color = value;
            }

            [SpecialName]
            internal double GetPosition() {
                return position;
            }

            [SpecialName]
            internal void SetPosition(double value) {
                position = value;
            }

            /// <summary>
            /// Record layout: kind, an int value, position, then tint. The tint is read for every
            /// kind, so the stream stays aligned even when it goes unused.
            /// </summary>
            internal void ReadBinary(sg_氣 reader) {
                sg_籶.yr kind = (sg_籶.yr)reader.ᭋ();
                int num = reader.ᦽ();
                ((sg_歜)reader).쐲(ref position);
                double tint = 0.0;
                ((sg_歜)reader).쐲(ref tint);
                switch (kind) {
                default:
                    // Kinds other than the two handled leave the color as it was after this reader
                    // call.
                    reader.ꜷ();
                    break;
                case sg_籶.yr.엀:
                    // The int packs red in the low byte, then green, then blue. For example,
                    // 0x00336699 gives R 0x99, G 0x66 and B 0x33. This is the same packing
                    // WriteBinary produces.
                    color = sg_籶.쐲(num & 0xFF, (num >> 8) & 0xFF, (num >> 16) & 0xFF);
                    break;
                case sg_籶.yr.욇:
                    // For this kind the int holds a scheme index, which ao.쐲 may adjust before the
                    // color is built with the converted tint.
                    ColorSchemeIndex schemeIndex = (ColorSchemeIndex)num;
                    ao.쐲(ref schemeIndex);
                    color = sg_籶.쐲(schemeIndex, (int)sg_籶.쐲(tint));
                    break;
                }
            }

            /// <summary>
            /// Writes fields in the order ReadBinary reads them: kind, packed value, position, then
            /// color.엀(). Any kind other than 엀 is written with a scheme index in the value slot.
            /// </summary>
            internal void WriteBinary(sg_氣 writer) {
                writer.ᝨ((int)color.쯸());
                int num = 0;
                sg_籶.yr kind = color.쯸();
                if (kind == sg_籶.yr.엀) {
                    Color rgb = color.칍();
                    num = rgb.R | (rgb.G << 8) | (rgb.B << 16);
                } else {
                    ColorSchemeIndex schemeIndex = color.첿();
                    ao.쐲(ref schemeIndex);
                    num = (int)schemeIndex;
                }
                writer.훚(num);
                ((sg_歜)writer).쐲(position);
                ((sg_歜)writer).쐲(color.엀());
            }

            /// <summary>
            /// Attributes are handled first and only "position" is taken. Among the child elements
            /// only "color" is read; any other child is skipped with apv.
            /// </summary>
            internal void Read(cl reader) {
                reader.쐲(delegate {
                    string text = reader.ᠯ();
                    if (text == "position") {
                        position = reader.aqa();
                    }
                });
                reader.엀(delegate {
                    string text = reader.apn();
                    if (text == "color") {
                        color = reader.쐲(false, false);
                    } else {
                        reader.apv();
                    }
                });
            }

            /// <summary>
            /// Writes one "stop" element with a position attribute and a color child, the shape
            /// that Read accepts.
            /// </summary>
            internal void Write(cs writer) {
                writer.쓹("stop");
                writer.엀("position", position);
                writer.쐲("color", color, false);
                writer.즣();
            }

            internal GradientStop() {
            }

            internal GradientStop(sg_籶 color, double position) {
                this.color = color;
                this.position = position;
            }
        }

        private readonly FillFormat owner;

        private double degree;

        private double bottom;

        private double left;

        private double right;

        private double top;

        [SpecialName]
        internal int GetStopCount() {
            return 첿();
        }

        [SpecialName]
        internal double GetDegree() {
            return degree;
        }

        [SpecialName]
        internal void SetDegree(double value) {
            degree = value;
        }

        [SpecialName]
        internal double GetBottom() {
            return bottom;
        }

        [SpecialName]
        internal void SetBottom(double value) {
            bottom = value;
        }

        [SpecialName]
        internal double GetLeft() {
            return left;
        }

        [SpecialName]
        internal void SetLeft(double value) {
            left = value;
        }

        [SpecialName]
        internal double GetRight() {
            return right;
        }

        [SpecialName]
        internal void SetRight(double value) {
            right = value;
        }

        [SpecialName]
        internal double GetTop() {
            return top;
        }

        [SpecialName]
        internal void SetTop(double value) {
            top = value;
        }

        /// <summary>
        /// The gradient type is taken from the owner's pattern byte, so changing the owner's
        /// pattern changes how this gradient is written and compared.
        /// </summary>
        [SpecialName]
        internal Pattern GetPattern() {
            return owner.RawPattern();
        }

        /// <summary>
        /// Both bounds are inclusive, so 0.0 and 1.0 pass and 1.01 throws.
        /// </summary>
        internal static void CheckPosition(double value) {
            if (value < 0.0 || value > 1.0) {
                throw new ArgumentException("Value must be between 0 and 1.");
            }
        }

        internal static void CheckFraction(double value) {
            if (value < 0.0 || value > 1.0) {
                throw new ArgumentException("Value must be between 0 and 1.");
            }
        }

        internal int AddStop(double position) {
            return AddStop(ColorSchemeIndex.Background1, position);
        }

        /// <summary>
        /// New stops get the given scheme color with tint 0. They are appended, and a sort is done
        /// only when needed to keep positions ascending.
        /// </summary>
        private int AddStop(ColorSchemeIndex schemeIndex, double position) {
            int num = 첿();
            // A sort is needed only when the new position is lower than that of the stop currently
            // last. Equal positions append without a sort. For example, with stops at 0, 0.5 and
            // 1: adding 1.0 returns index 3 without sorting, while adding 0.3 triggers a sort and
            // FindStop then returns 1.
            bool needsSort = num > 0 && base.정(num - 1).GetPosition() > position;
            GradientStop stop = new GradientStop(sg_籶.쐲(schemeIndex, 0), position);
            base.쐲(stop);
            if (needsSort) {
                base.쐲((IComparer<GradientStop>)this);
                return FindStop(stop);
            }
            return 첿() - 1;
        }

        /// <summary>
        /// Gives a fresh gradient two stops: Background1 at 0 and Accent1 at 1. Only SetPatternCore
        /// calls this, and only when asked to add default stops.
        /// </summary>
        internal void AddDefaultStops() {
            AddStop(ColorSchemeIndex.Background1, 0.0);
            AddStop(ColorSchemeIndex.Accent1, 1.0);
        }

        internal void ClearStops() {
            칍();
        }

        internal void ResolveStopColor(int index) {
            base.정(index).ResolveColor(owner.千());
        }

        /// <summary>
        /// Applies ResolveColor with the owner's workbook to each stop in index order. Do this
        /// after the owner has moved to another workbook.
        /// </summary>
        internal void ResolveStopColors() {
            int num = 첿();
            for (int i = 0; i < num; i++) {
                base.정(i).ResolveColor(owner.千());
            }
        }

        internal void RemoveStop(int index) {
            base.즣(index);
        }

        /// <summary>
        /// GradientStop does not overload ==, so this search matches by reference, not by content.
        /// It returns -1 when the given instance is not in the list.
        /// </summary>
        internal int FindStop(GradientStop stop) {
            int num = 첿();
            for (int i = 0; i < num; i++) {
                if (base.정(i) == stop) {
                    return i;
                }
            }
            return -1;
        }

        internal sg_籶 GetStopColor(int index) {
            return base.정(index).GetColor();
        }

        internal Color GetStopRgb(int index) {
            return GetStopColor(index).쐲(owner.千(), false);
        }

        internal double GetStopPosition(int index) {
            return base.정(index).GetPosition();
        }

        internal void SetStopColor(int index, sg_籶 color) {
            base.정(index).SetColor(color);
        }

        /// <summary>
        /// Setting a position always re-sorts the stops, so the stop can move. Callers must use the
        /// returned index, not the one they passed in.
        /// </summary>
        internal int SetStopPosition(int index, double position) {
            GradientStop item = base.정(index);
            item.SetPosition(position);
            base.쐲((IComparer<GradientStop>)this);
            return FindStop(item);
        }

        /// <summary>
        /// The parts are summed, so reordering the stops gives the same hash. That stays consistent
        /// with the order-sensitive ContentEquals, because equal content always yields equal sums.
        /// </summary>
        public override int GetHashCode() {
            double num = degree;
            int hash = 0 + sg_詴.쐲(ref num);
            num = left;
            hash += sg_詴.쐲(ref num);
            num = right;
            hash += sg_詴.쐲(ref num);
            num = top;
            hash += sg_詴.쐲(ref num);
            num = bottom;
            hash += sg_詴.쐲(ref num);
            int count = 첿();
            for (int i = 0; i < count; i++) {
                hash += base.정(i).GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// Each source stop is copied into a new GradientStop, so the two gradients never share
        /// stop instances. A later edit to one does not reach the other.
        /// </summary>
        internal void CopyFrom(GradientFill source) {
            degree = source.degree;
            bottom = source.bottom;
            left = source.left;
            right = source.right;
            top = source.top;
            int num = source.첿();
            base.쓹(num);
            for (int i = 0; i < num; i++) {
                GradientStop item = new GradientStop();
                item.CopyFrom(source.정(i));
                base.쐲(item);
            }
        }

        /// <summary>
        /// All five geometry values are compared whatever the pattern. The stops must match one by
        /// one in index order and be equal in number.
        /// </summary>
        internal bool ContentEquals(GradientFill other) {
            if (degree == other.degree && bottom == other.bottom && left == other.left && right == other.right && top == other.top) {
                int count = 첿();
                if (count == other.첿()) {
                    for (int i = 0; i < count; i++) {
                        if (!other.정(i).ContentEquals(base.정(i))) {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the geometry that the owner's pattern uses is compared: degree for linear, the four
        /// edges for rectangular. The other fill's pattern is not checked here. Stops are compared
        /// through their values for the owner's workbook.
        /// </summary>
        internal bool VisuallyEquals(GradientFill other) {
            switch (GetPattern()) {
            case Pattern.LinearGradient:
                if (degree != other.degree) {
                    return false;
                }
                break;
            case Pattern.RectangularGradient:
                if (bottom != other.bottom || left != other.left || right != other.right || top != other.top) {
                    return false;
                }
                break;
            }
            int num = 첿();
            if (num != other.첿()) {
                return false;
            }
            for (int i = 0; i < num; i++) {
                if (!base.정(i).VisuallyEquals(other.정(i), owner.千())) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps the value of the first stop through the owner's workbook. A gradient with no stops
        /// returns 8.
        /// </summary>
        internal int GetFirstColorIndex() {
            if (첿() > 0) {
                Color color = GetStopRgb(0);
                return owner.千().쐲(color);
            }
            return 8;
        }

        internal void RegisterColors(sg_롑.aer.aes colors) {
            colors.쐲(new sg_롑.aer(sg_롑.aeq.죜, this));
        }

        internal void RegisterColors(sg_롑 palette, ref sg_롑.aet entries, int index) {
            entries.쐲(palette, index, new sg_롑.aer(sg_롑.aeq.죜, this));
        }

        /// <summary>
        /// The leading int mirrors WriteBinary, which writes 0 for LinearGradient and 1 otherwise.
        /// The owner's pattern byte is set directly, so its kind and gradient reference are not
        /// rebuilt here. Stops are appended in stream order without sorting.
        /// </summary>
        internal void ReadBinary(sg_氣 reader) {
            owner.pattern = (byte)((reader.ᦽ() == 0) ? 19 : 20);
            ((sg_歜)reader).쐲(ref degree);
            ((sg_歜)reader).쐲(ref left);
            ((sg_歜)reader).쐲(ref right);
            ((sg_歜)reader).쐲(ref top);
            ((sg_歜)reader).쐲(ref bottom);
            int num = reader.ᦽ();
            for (int i = 0; i < num; i++) {
                GradientStop item = new GradientStop();
                item.ReadBinary(reader);
                base.쐲(item);
            }
        }

        internal void WriteBinary(sg_氣 writer) {
            // The stop count is capped at 256. The declared length and the written count both use
            // the capped value, so they always agree with the number of stops actually written.
            // For example, 3 stops give a length of 52 + 3 × 22 = 118.
            int num = Math.Min(첿(), 256);
            int length = 52 + (num * 22);
            writer.ᝨ(length);
            writer.훚((owner.RawPattern() == Pattern.LinearGradient) ? 
                0 : 
                1);
            ((sg_歜)writer).쐲(degree);
            ((sg_歜)writer).쐲(left);
            ((sg_歜)writer).쐲(right);
            ((sg_歜)writer).쐲(top);
            ((sg_歜)writer).쐲(bottom);
            writer.훚(num);
            for (int i = 0; i < num; i++) {
                base.정(i).WriteBinary(writer);
            }
        }

        /// <summary>
        /// "type" sets the owner's pattern byte directly. "path" means rectangular and any other
        /// value means linear. Unknown attributes go to Ↄ, and stops are appended in document order
        /// without sorting.
        /// </summary>
        internal void Read(cl reader) {
            reader.쐲(delegate {
                switch (reader.ᠯ()) {
                case "type":
                    owner.pattern = (byte)ParseType(reader.ⱥ());
                    break;
                case "degree":
                    degree = reader.aqa();
                    break;
                case "left":
                    left = reader.aqa();
                    break;
                case "right":
                    right = reader.aqa();
                    break;
                case "top":
                    top = reader.aqa();
                    break;
                case "bottom":
                    bottom = reader.aqa();
                    break;
                default:
                    reader.Ↄ();
                    break;
                }
            });
            reader.엀(delegate {
                if (reader.apn() == "stop") {
                    GradientStop item = new GradientStop();
                    item.Read(reader);
                    base.쐲(item);
                } else {
                    reader.apv();
                }
            });
        }

        /// <summary>
        /// A rectangular gradient writes type "path" and only its non-zero edges. A linear gradient
        /// writes no type and only a non-zero degree. Omitted values read back as 0, because
        /// InitGradient gives Read a fresh GradientFill.
        /// </summary>
        internal void Write(cs writer) {
            writer.쓹("gradientFill");
            Pattern pattern = owner.RawPattern();
            if (pattern == Pattern.RectangularGradient) {
                writer.쓹("type", "path");
                if (left != 0.0) {
                    writer.엀("left", left);
                }
                if (right != 0.0) {
                    writer.엀("right", right);
                }
                if (top != 0.0) {
                    writer.엀("top", top);
                }
                if (bottom != 0.0) {
                    writer.엀("bottom", bottom);
                }
            } else if (degree != 0.0) {
                writer.엀("degree", degree);
            }
            int num = 첿();
            for (int i = 0; i < num; i++) {
                base.정(i).Write(writer);
            }
            writer.즣();
        }

        private Pattern ParseType(string value) {
            if (value == "path") {
                return Pattern.RectangularGradient;
            }
            return Pattern.LinearGradient;
        }

        /// <summary>
        /// Orders stops by ascending position and returns 0 for equal positions.
        /// </summary>
        int IComparer<GradientStop>.Compare(GradientStop x, GradientStop y) {
            double num = x.GetPosition();
            double num2 = y.GetPosition();
            if (num < num2) {
                return -1;
            }
            if (num > num2) {
                return 1;
            }
            return 0;
        }

        internal GradientFill(FillFormat owner) {
            this.owner = owner;
        }
    }

    internal enum FillKind : byte {
        Patterned = 0,
        Gradient = 1
    }

    /// <summary>
    /// The low three bits are part flags, and All is their union. Explicit is a separate bit that
    /// decides whether those parts count in comparisons. Default has the same value as None.
    /// </summary>
    internal enum FillFlags : byte {
        None = 0x0,
        PatternType = 0x1,
        Color = 0x2,
        PatternColor = 0x4,
        Explicit = 0x8,
        Default = 0x0,
        All = 0x7
    }

    private FillKind kind;

    /// <summary>
    /// Stored as a byte of Pattern. Code that writes this field directly bypasses SetPatternCore,
    /// which is what keeps kind and gradient in step with the pattern.
    /// </summary>
    private byte pattern;

    private FillFlags flags;

    private sg_籶 color;

    private sg_籶 patternColor;

    private GradientFill gradient;

    public override int GetHashCode() {
        int hash = sg_詴.쐲((int)kind, (int)GetEffectiveFlags(), (int)pattern, color.GetHashCode(), patternColor.GetHashCode());
        if (gradient != null) {
            hash += sg_詴.쐲(gradient.GetHashCode());
        }
        return hash;
    }

    /// <summary>
    /// Any pattern other than None counts as a fill, gradients included.
    /// </summary>
    internal bool HasFill() {
        return RawPattern() != Pattern.None;
    }

    [SpecialName]
    internal GradientFill GetGradient() {
        return gradient;
    }

    [SpecialName]
    internal Pattern GetPattern() {
        return RawPattern();
    }

    [SpecialName]
    internal void SetPattern(Pattern value) {
        SetPatternCore(value, true);
    }

    [SpecialName]
    internal sg_籶 GetColor() {
        return color;
    }

    [SpecialName]
    internal void SetColor(sg_籶 value) {
        color = value;
    }

    [SpecialName]
    internal sg_籶 GetPatternColor() {
        return patternColor;
    }

    [SpecialName]
    internal void SetPatternColor(sg_籶 value) {
        patternColor = value;
    }

    /// <summary>
    /// None and Solid return false. Every other value returns true, gradients included.
    /// </summary>
    internal static bool IsPatterned(Pattern value) {
        switch (value) {
        default:
            return true;
        case Pattern.None:
        case Pattern.Solid:
            return false;
        }
    }

    [SpecialName]
    internal override FillFormat 킢() {
        return this;
    }

    /// <summary>
    /// Colors are registered only if their flag is set. Solid and the other non-gradient patterns
    /// register pattern color under 읎 and color under 정. Gradients delegate to the gradient, and
    /// None registers nothing.
    /// </summary>
    internal void RegisterColors(sg_롑.aer.aes colors) {
        switch (RawPattern()) {
        case Pattern.Solid:
            if (IsPatternColorSet()) {
                patternColor.쐲(colors, sg_롑.aeq.읎);
            }
            if (IsColorSet()) {
                color.쐲(colors, sg_롑.aeq.정);
            }
            break;
        case Pattern.LinearGradient:
        case Pattern.RectangularGradient:
            gradient.RegisterColors(colors);
            break;
        default:
            if (IsPatternColorSet()) {
                patternColor.쐲(colors, sg_롑.aeq.읎);
            }
            if (IsColorSet()) {
                color.쐲(colors, sg_롑.aeq.정);
            }
            break;
        case Pattern.None:
            break;
        }
    }

    /// <summary>
    /// Both colors are registered without checking flags. For Solid, color takes the 읎 role and
    /// pattern color the 정 role; the other non-gradient patterns use the reverse.
    /// </summary>
    internal void RegisterColors(sg_롑 palette, ref sg_롑.aet entries, int index) {
        switch (RawPattern()) {
        case Pattern.Solid:
            color.쐲(palette, ref entries, index, sg_롑.aeq.읎);
            patternColor.쐲(palette, ref entries, index, sg_롑.aeq.정);
            break;
        case Pattern.LinearGradient:
        case Pattern.RectangularGradient:
            gradient.RegisterColors(palette, ref entries, index);
            break;
        default:
            patternColor.쐲(palette, ref entries, index, sg_롑.aeq.읎);
            color.쐲(palette, ref entries, index, sg_롑.aeq.정);
            break;
        case Pattern.None:
            break;
        }
    }

    /// <summary>
    /// After the base step, every part bit is cleared and only Explicit is kept.
    /// </summary>
    internal override void 텩() {
        base.텩();
        flags &= FillFlags.Explicit;
    }

    /// <summary>
    /// The gradient is deep-copied into a GradientFill owned by this fill, so its type comes from
    /// this fill's pattern byte. Colors are converted from the source workbook to this one rather
    /// than copied raw, and the flags are copied as they stand.
    /// </summary>
    internal override void 툰(FillFormat source) {
        kind = source.kind;
        pattern = source.pattern;
        if (source.gradient != null) {
            if (gradient == null) {
                gradient = new GradientFill(this);
            }
            gradient.CopyFrom(source.gradient);
        } else {
            gradient = null;
        }
        sg_暲 targetBook = 千();
        sg_暲 sourceBook = source.千();
        color = sg_籶.쐲(source.color, targetBook, sourceBook);
        patternColor = sg_籶.쐲(source.patternColor, targetBook, sourceBook);
        flags = source.flags;
        埭();
    }

    /// <summary>
    /// Strips Explicit and returns just the three part bits.
    /// </summary>
    [SpecialName]
    internal FillFlags GetSpecifiedFlags() {
        return flags & FillFlags.All;
    }

    /// <summary>
    /// Flags are compared in effective form, so part bits without Explicit are ignored. The
    /// gradient is compared only when this fill has one.
    /// </summary>
    internal bool ContentEquals(FillFormat other) {
        if (kind == other.kind && pattern == other.pattern && sg_籶.쓹(color, other.color) && sg_籶.쓹(patternColor, other.patternColor) && GetEffectiveFlags() == other.GetEffectiveFlags() && (gradient == null || gradient.ContentEquals(other.gradient))) {
            return true;
        }
        return false;
    }

    bool sg_裦<FillFormat>.芮(FillFormat other) {
        return ContentEquals(other);
    }

    /// <summary>
    /// Maps attribute names to patterns. "automatic", "none" and every unknown name give None.
    /// </summary>
    private static Pattern ParsePattern(string value) {
        string text = value;
        switch (text) {
        case "none":
            return Pattern.None;
        case "darkDown":
            return Pattern.Down;
        case "darkGrid":
            return Pattern.Checker;
        case "darkHorizontal":
            return Pattern.Horizontal;
        case "lightDown":
            return Pattern.LightDown;
        case "lightHorizontal":
            return Pattern.LightHorizontal;
        case "lightVertical":
            return Pattern.LightVertical;
        case "lightUp":
            return Pattern.LightUp;
        case "solid":
            return Pattern.Solid;
        case "darkUp":
            return Pattern.Up;
        case "darkVertical":
            return Pattern.Vertical;
        case "automatic":
            return Pattern.None;
        case "darkTrellis":
            return Pattern.SemiGray75;
        case "lightTrellis":
            return Pattern.CrissCross;
        case "gray0625":
            return Pattern.Gray8;
        case "gray125":
            return Pattern.Gray16;
        case "lightGray":
            return Pattern.Gray25;
        case "mediumGray":
            return Pattern.Gray50;
        case "darkGray":
            return Pattern.Gray75;
        case "lightGrid":
            return Pattern.Grid;
        default:
            return Pattern.None;
        }
    }

    /// <summary>
    /// The inverse of ParsePattern. "automatic" is never produced, and gradient or unknown patterns
    /// write "none".
    /// </summary>
    private static string PatternToString(Pattern value) {
        switch (value) {
        case Pattern.None:
            return "none";
        case Pattern.Down:
            return "darkDown";
        case Pattern.Grid:
            return "lightGrid";
        case Pattern.Horizontal:
            return "darkHorizontal";
        case Pattern.LightDown:
            return "lightDown";
        case Pattern.LightHorizontal:
            return "lightHorizontal";
        case Pattern.LightVertical:
            return "lightVertical";
        case Pattern.LightUp:
            return "lightUp";
        case Pattern.Solid:
            return "solid";
        case Pattern.Up:
            return "darkUp";
        case Pattern.Vertical:
            return "darkVertical";
        case Pattern.Checker:
            return "darkGrid";
        case Pattern.CrissCross:
            return "lightTrellis";
        case Pattern.Gray8:
            return "gray0625";
        case Pattern.Gray16:
            return "gray125";
        case Pattern.Gray25:
            return "lightGray";
        case Pattern.Gray50:
            return "mediumGray";
        case Pattern.Gray75:
            return "darkGray";
        case Pattern.SemiGray75:
            return "darkTrellis";
        default:
            return "none";
        }
    }

    /// <summary>
    /// Reset runs first, so a fill element with no recognized child reads as no pattern. Its flags
    /// are not cleared by Reset. The "patternFill" branch falls through to color handling. The
    /// gradient branch and unknown elements return early, so the color defaults and color swapping
    /// below never run for them.
    /// </summary>
    internal void Read(cl reader, bool differential) {
        Reset();
        reader.쓹(delegate {
            switch (reader.apn()) {
            case "patternFill":
                reader.쐲(delegate {
                    string text = reader.ᠯ();
                    if (text == "patternType") {
                        flags |= FillFlags.PatternType;
                        // SetPatternCore is passed false, so a pattern type read here never adds
                        // default gradient stops.
                        SetPatternCore(ParsePattern(reader.ⱥ()), false);
                    } else {
                        reader.Ↄ();
                    }
                });
                break;
            case "gradientFill":
                InitGradient();
                gradient.Read(reader);
                return;
            default:
                reader.apv();
                return;
            }
            sg_籶 foreground;
            sg_籶 background;
            // With no pattern, both colors default to sg_籶.ecn when the element has no color
            // children.
            if (RawPattern() == Pattern.None) {
                foreground = sg_籶.ecn;
                background = sg_籶.ecn;
            } else {
                int foregroundIndex;
                int backgroundIndex;
                // Differential and patterned fills use 65 for fgColor and 64 for bgColor, matching
                // the assignment they take below. A non-differential solid fill uses the reverse.
                if (differential || IsPatterned(RawPattern())) {
                    foregroundIndex = 65;
                    backgroundIndex = 64;
                } else {
                    foregroundIndex = 64;
                    backgroundIndex = 65;
                }
                foreground = sg_籶.엀(foregroundIndex);
                background = sg_籶.엀(backgroundIndex);
            }
            // These record only whether a color child was present. They drive which part flag is
            // set, whatever the color's value.
            bool foregroundRead = false;
            bool backgroundRead = false;
            reader.엀(delegate {
                switch (reader.apn()) {
                case "fgColor":
                    foreground = reader.쐲(false, !differential);
                    foregroundRead = true;
                    break;
                case "bgColor":
                    background = reader.쐲(true, !differential);
                    backgroundRead = true;
                    break;
                default:
                    reader.apv();
                    break;
                }
            });
            // Differential fills and non-solid patterns store bgColor as color and fgColor as
            // pattern color. A non-differential solid fill stores fgColor as color. The flag set
            // always names the field that received the value. For example, a solid fill with only
            // fgColor sets color and Color.
            if (differential || (RawPattern() != Pattern.None && RawPattern() != Pattern.Solid)) {
                color = background;
                patternColor = foreground;
                if (foregroundRead) {
                    flags |= FillFlags.PatternColor;
                }
                if (backgroundRead) {
                    flags |= FillFlags.Color;
                }
            } else {
                color = foreground;
                patternColor = background;
                if (foregroundRead) {
                    flags |= FillFlags.Color;
                }
                if (backgroundRead) {
                    flags |= FillFlags.PatternColor;
                }
            }
            if (!differential) {
                NormalizeColors();
            }
        });
        埭();
    }

    /// <summary>
    /// Solid fills apply a different call to color than other patterns do. Pattern color gets the
    /// same call in every case.
    /// </summary>
    internal void NormalizeColors() {
        if (RawPattern() == Pattern.Solid) {
            color.쩪();
        } else {
            color.즣();
        }
        patternColor.쩪();
    }

    /// <summary>
    /// A gradient writes only its gradientFill and ignores parts. In the patterned form each color
    /// is written only when its part bit is in parts. A non-differential fill with no pattern
    /// writes no colors.
    /// </summary>
    internal void Write(cs writer, FillFlags parts, bool differential) {
        writer.쓹("fill");
        switch (kind) {
        case FillKind.Gradient:
            gradient.Write(writer);
            break;
        default:
            writer.쓹("patternFill");
            if ((parts & FillFlags.PatternType) != FillFlags.None) {
                writer.쓹("patternType", PatternToString(GetPattern()));
            }
            if (GetPattern() != Pattern.None || differential) {
                // A non-differential solid fill writes color as fgColor. Pattern color is written
                // as bgColor only when its kind is non-zero.
                if (!differential && GetPattern() == Pattern.Solid) {
                    if ((parts & FillFlags.Color) != FillFlags.None) {
                        writer.쐲("fgColor", color, false);
                    }
                    if ((differential || patternColor.쯸() != 0) && (parts & FillFlags.PatternColor) != FillFlags.None) {
                        writer.쐲("bgColor", patternColor, true);
                    }
                } else {
                    // A color is skipped when its kind is zero, or when it holds exactly the index
                    // Read assigns as a default: 65 for pattern color, 64 for color. Those
                    // defaults therefore round-trip without being written. Differential fills
                    // write both whenever parts allow.
                    if (differential || (patternColor.쯸() != 0 && (patternColor.쯸() != sg_籶.yr.쓹 || patternColor.켔() != 65))) {
                        if ((parts & FillFlags.PatternColor) != FillFlags.None) {
                            writer.쐲("fgColor", patternColor, !differential);
                        }
                    }
                    if (differential || (color.쯸() != 0 && (color.쯸() != sg_籶.yr.쓹 || color.켔() != 64))) {
                        if ((parts & FillFlags.Color) != FillFlags.None) {
                            writer.쐲("bgColor", color, !differential);
                        }
                    }
                }
            }
            writer.즣();
            break;
        }
        writer.즣();
    }

    /// <summary>
    /// Resets pattern and colors but leaves the flags unchanged.
    /// </summary>
    internal void Reset() {
        SetPatternCore(Pattern.None, false);
        color = (patternColor = sg_籶.ecn);
        埭();
    }

    /// <summary>
    /// Starts a linear gradient with no stops, so the stops come only from what Read appends. The
    /// colors are set to the gradient defaults and PatternType is marked.
    /// </summary>
    internal void InitGradient() {
        SetPatternCore(Pattern.LinearGradient, false);
        color = sg_籶.엀(64);
        patternColor = sg_籶.엀(65);
        flags |= FillFlags.PatternType;
    }

    internal void AddFlags(FillFlags value) {
        flags |= value;
    }

    internal void ApplyPattern(Pattern value) {
        ApplyPattern(value, false);
    }

    /// <summary>
    /// SetPattern adds default stops, and a gradient pattern always replaces any existing gradient,
    /// even when the pattern is unchanged. For other patterns: a differential fill uses color 65
    /// and pattern color 64. Otherwise a patterned fill gets color 64 and Solid gets 65, with
    /// pattern color 65 in both. A color is replaced only when its 읎 check against that index
    /// fails.
    /// </summary>
    internal void ApplyPattern(Pattern value, bool differential) {
        SetPattern(value);
        switch (value) {
        case Pattern.None:
            SetColor(sg_籶.ecn);
            SetPatternColor(sg_籶.ecn);
            break;
        case Pattern.RectangularGradient:
        case Pattern.LinearGradient:
            SetColor(sg_籶.엀(64));
            SetPatternColor(sg_籶.엀(65));
            break;
        default: {
                int colorIndex;
                int patternColorIndex;
                if (differential) {
                    colorIndex = 65;
                    patternColorIndex = 64;
                } else {
                    colorIndex = (IsPatterned(value) ? 64 : 65);
                    patternColorIndex = 65;
                }
                if (!GetColor().읎(colorIndex)) {
                    SetColor(sg_籶.엀(colorIndex));
                }
                if (!GetPatternColor().읎(patternColorIndex)) {
                    SetPatternColor(sg_籶.엀(patternColorIndex));
                }
                break;
            }
        }
    }

    internal void ApplyColor(sg_籶 value) {
        ApplyColor(value, false);
    }

    /// <summary>
    /// Flags are not changed here. When value's 쬱 check is true, the fill is cleared to None unless
    /// it is already None. Otherwise an empty or gradient fill first becomes Solid, and a value
    /// passing its 정 check is replaced by index 65 before being stored.
    /// </summary>
    internal void ApplyColor(sg_籶 value, bool differential) {
        if (!value.쬱()) {
            Pattern current = GetPattern();
            if (current == Pattern.None || current == Pattern.LinearGradient || current == Pattern.RectangularGradient) {
                ApplyPattern(Pattern.Solid, differential);
                if (value.정()) {
                    value = sg_籶.엀(65);
                }
            }
            SetColor(value);
        } else if (GetPattern() != Pattern.None) {
            ApplyPattern(Pattern.None, differential);
        }
    }

    internal void ApplyPatternColor(sg_籶 value) {
        ApplyPatternColor(value, false);
    }

    /// <summary>
    /// Follows ApplyColor, except the value is stored as given with no index substitution.
    /// </summary>
    internal void ApplyPatternColor(sg_籶 value, bool differential) {
        if (!value.쬱()) {
            Pattern current = GetPattern();
            if (current == Pattern.None || current == Pattern.LinearGradient || current == Pattern.RectangularGradient) {
                ApplyPattern(Pattern.Solid, differential);
            }
            SetPatternColor(value);
        } else if (GetPattern() != Pattern.None) {
            ApplyPattern(Pattern.None, differential);
        }
    }

    /// <summary>
    /// A gradient pattern always gets a new GradientFill, discarding any existing stops. Any other
    /// pattern drops the gradient. Colors and flags are left untouched.
    /// </summary>
    private void SetPatternCore(Pattern value, bool addDefaultStops) {
        pattern = (byte)value;
        if (value == Pattern.RectangularGradient || value == Pattern.LinearGradient) {
            kind = FillKind.Gradient;
            gradient = new GradientFill(this);
            if (addDefaultStops) {
                gradient.AddDefaultStops();
            }
        } else {
            kind = FillKind.Patterned;
            gradient = null;
        }
    }

    /// <summary>
    /// Only the flags are set here. The kind starts as Patterned, the pattern byte as 0, and the
    /// gradient as null.
    /// </summary>
    internal FillFormat(FillTable table, FillFlags flags) : base(table) {
        this.flags = flags;
    }

    [SpecialName]
    private Pattern RawPattern() {
        return (Pattern)pattern;
    }

    [SpecialName]
    internal FillFlags GetFlags() {
        return flags;
    }

    [SpecialName]
    internal bool IsPatternTypeSet() {
        return (flags & FillFlags.PatternType) != 0;
    }

    [SpecialName]
    internal void SetPatternTypeSet(bool value) {
        if (value) {
            flags |= FillFlags.PatternType;
        } else {
            flags &= ~FillFlags.PatternType;
        }
    }

    [SpecialName]
    internal bool IsColorSet() {
        return (flags & FillFlags.Color) != 0;
    }

    [SpecialName]
    internal void SetColorSet(bool value) {
        if (value) {
            flags |= FillFlags.Color;
        } else {
            flags &= ~FillFlags.Color;
        }
    }

    [SpecialName]
    internal bool IsPatternColorSet() {
        return (flags & FillFlags.PatternColor) != 0;
    }

    [SpecialName]
    internal void SetPatternColorSet(bool value) {
        if (value) {
            flags |= FillFlags.PatternColor;
        } else {
            flags &= ~FillFlags.PatternColor;
        }
    }

    /// <summary>
    /// A null fill counts as having no part flags. Explicit is ignored, so only the three part bits
    /// are compared.
    /// </summary>
    internal static bool SpecifiedFlagsEqual(FillFormat first, FillFormat second) {
        FillFlags firstFlags = ((first == null) ? FillFlags.None : first.GetSpecifiedFlags());
        FillFlags secondFlags = ((second == null) ? FillFlags.None : second.GetSpecifiedFlags());
        return firstFlags == secondFlags;
    }

    /// <summary>
    /// Without Explicit, the three part bits are masked off. For example, 0x3 gives 0x3 &amp; ~0x7
    /// = 0. With Explicit set, all flags are returned as stored, so 0xB stays 0xB.
    /// </summary>
    [SpecialName]
    internal FillFlags GetEffectiveFlags() {
        if ((flags & FillFlags.Explicit) == 0) {
            return flags & ~FillFlags.All;
        }
        return flags;
    }
}
