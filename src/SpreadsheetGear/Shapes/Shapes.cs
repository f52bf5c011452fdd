/*
 * Declares the drawing object model: enums for arrowheads, fills, gradients, dash styles,
 * placement, text orientation and shape kinds, and interfaces for shapes, groups, shape ranges,
 * text frames, pictures, controls, and fill, line and colour formats. IShapes, the collection of a
 * sheet, creates each kind of shape and builds an IShapeRange from an IShape array. A range groups
 * into a single IShape, and a shape or a range ungroups into a range. Charts use these same fill
 * and line format interfaces through IChartFormat. Mixed is -2 in most enums, but it is 1 in
 * FillType, 3 in PictureColorType, -1 in TextOrientation and 18 in ShapeType.
 */
using System.Collections;
using System.Collections.Generic;

namespace SpreadsheetGear.Shapes
{
    /// <summary>
    /// Mixed (-2) sits apart from the real values, which start at 1, so default(ArrowheadLength),
    /// which is 0, names no member.
    /// </summary>
    public enum ArrowheadLength
    {
        Mixed = -2,
        Short = 1,
        Medium = 2,
        Long = 3,
    }

    /// <summary>
    /// None is 1, not 0, so default(ArrowheadStyle) is an unnamed 0 rather than None.
    /// </summary>
    public enum ArrowheadStyle
    {
        Mixed = -2,
        None = 1,
        Triangle = 2,
        Open = 3,
        Stealth = 4,
        Diamond = 5,
        Oval = 6,
    }

    /// <summary>
    /// Numbered like ArrowheadLength: Mixed is -2, and Narrow, Medium and Wide run from 1.
    /// </summary>
    public enum ArrowheadWidth
    {
        Mixed = -2,
        Narrow = 1,
        Medium = 2,
        Wide = 3,
    }

    /// <summary>
    /// The real shapes run from 1 to 137; Mixed (-2) marks shapes that differ, and NotPrimitive
    /// (138) a shape with no preset geometry.
    /// </summary>
    public enum AutoShapeType
    {
        Mixed = -2,
        /// <summary>
        /// Rectangle starts the run at 1, so default(AutoShapeType), which is 0, names no member.
        /// </summary>
        Rectangle = 1,
        Parallelogram = 2,
        Trapezoid = 3,
        Diamond = 4,
        RoundedRectangle = 5,
        Octagon = 6,
        IsoscelesTriangle = 7,
        RightTriangle = 8,
        Oval = 9,
        Hexagon = 10,
        Cross = 11,
        RegularPentagon = 12,
        Can = 13,
        Cube = 14,
        Bevel = 15,
        FoldedCorner = 16,
        SmileyFace = 17,
        Donut = 18,
        NoSymbol = 19,
        BlockArc = 20,
        Heart = 21,
        LightningBolt = 22,
        Sun = 23,
        Moon = 24,
        Arc = 25,
        DoubleBracket = 26,
        DoubleBrace = 27,
        Plaque = 28,
        LeftBracket = 29,
        RightBracket = 30,
        LeftBrace = 31,
        RightBrace = 32,
        RightArrow = 33,
        LeftArrow = 34,
        UpArrow = 35,
        DownArrow = 36,
        LeftRightArrow = 37,
        UpDownArrow = 38,
        QuadArrow = 39,
        LeftRightUpArrow = 40,
        BentArrow = 41,
        UTurnArrow = 42,
        LeftUpArrow = 43,
        BentUpArrow = 44,
        CurvedRightArrow = 45,
        CurvedLeftArrow = 46,
        CurvedUpArrow = 47,
        CurvedDownArrow = 48,
        StripedRightArrow = 49,
        NotchedRightArrow = 50,
        Pentagon = 51,
        Chevron = 52,
        RightArrowCallout = 53,
        LeftArrowCallout = 54,
        UpArrowCallout = 55,
        DownArrowCallout = 56,
        LeftRightArrowCallout = 57,
        UpDownArrowCallout = 58,
        QuadArrowCallout = 59,
        CircularArrow = 60,
        FlowchartProcess = 61,
        FlowchartAlternateProcess = 62,
        FlowchartDecision = 63,
        FlowchartData = 64,
        FlowchartPredefinedProcess = 65,
        FlowchartInternalStorage = 66,
        FlowchartDocument = 67,
        FlowchartMultidocument = 68,
        FlowchartTerminator = 69,
        FlowchartPreparation = 70,
        FlowchartManualInput = 71,
        FlowchartManualOperation = 72,
        FlowchartConnector = 73,
        FlowchartOffpageConnector = 74,
        FlowchartCard = 75,
        FlowchartPunchedTape = 76,
        FlowchartSummingJunction = 77,
        FlowchartOr = 78,
        FlowchartCollate = 79,
        FlowchartSort = 80,
        FlowchartExtract = 81,
        FlowchartMerge = 82,
        FlowchartStoredData = 83,
        FlowchartDelay = 84,
        FlowchartSequentialAccessStorage = 85,
        FlowchartMagneticDisk = 86,
        FlowchartDirectAccessStorage = 87,
        FlowchartDisplay = 88,
        Explosion1 = 89,
        Explosion2 = 90,
        Star4Point = 91,
        Star5Point = 92,
        Star8Point = 93,
        Star16Point = 94,
        Star24Point = 95,
        Star32Point = 96,
        UpRibbon = 97,
        DownRibbon = 98,
        CurvedUpRibbon = 99,
        CurvedDownRibbon = 100,
        VerticalScroll = 101,
        HorizontalScroll = 102,
        Wave = 103,
        DoubleWave = 104,
        RectangularCallout = 105,
        RoundedRectangularCallout = 106,
        OvalCallout = 107,
        CloudCallout = 108,
        LineCallout1 = 109,
        LineCallout2 = 110,
        LineCallout3 = 111,
        LineCallout4 = 112,
        LineCallout1AccentBar = 113,
        LineCallout2AccentBar = 114,
        LineCallout3AccentBar = 115,
        LineCallout4AccentBar = 116,
        LineCallout1NoBorder = 117,
        LineCallout2NoBorder = 118,
        LineCallout3NoBorder = 119,
        LineCallout4NoBorder = 120,
        LineCallout1BorderandAccentBar = 121,
        LineCallout2BorderandAccentBar = 122,
        LineCallout3BorderandAccentBar = 123,
        LineCallout4BorderandAccentBar = 124,
        ActionButtonCustom = 125,
        ActionButtonHome = 126,
        ActionButtonHelp = 127,
        ActionButtonInformation = 128,
        ActionButtonBackorPrevious = 129,
        ActionButtonForwardorNext = 130,
        ActionButtonBeginning = 131,
        ActionButtonEnd = 132,
        ActionButtonReturn = 133,
        ActionButtonDocument = 134,
        ActionButtonSound = 135,
        ActionButtonMovie = 136,
        Balloon = 137,
        NotPrimitive = 138,
    }

    /// <summary>
    /// The values run alphabetically from Gradient (0), which puts Mixed at 1 rather than at the -2
    /// that most other format enums use.
    /// </summary>
    public enum FillType
    {
        Gradient = 0,
        Mixed = 1,
        Patterned = 2,
        Picture = 3,
        Solid = 4,
        Textured = 5,
    }

    /// <summary>
    /// IShapes.AddFormControl takes one of these values. None (0) is the default and sits below the
    /// ten kinds numbered 1 to 10.
    /// </summary>
    public enum FormControlType
    {
        None = 0,
        ButtonControl = 1,
        CheckBox = 2,
        DropDown = 3,
        EditBox = 4,
        GroupBox = 5,
        Label = 6,
        ListBox = 7,
        OptionButton = 8,
        ScrollBar = 9,
        Spinner = 10,
    }

    /// <summary>
    /// The values from OneColor to MultiColor run from 1 and are read through
    /// IFillFormat.GradientColorType, which has no setter.
    /// </summary>
    public enum GradientColorType
    {
        Mixed = -2,
        OneColor = 1,
        TwoColors = 2,
        PresetColors = 3,
        MultiColor = 4,
    }

    /// <summary>
    /// Each direction keeps one low value and its variants add 256 each; for example,
    /// DiagonalDownFromUpperRight is 1, followed by 257, 513 and 769. The FromCorner values instead
    /// step by 32, from 36 to 132. The members are not listed in numeric order, and 0 names no
    /// member.
    /// </summary>
    public enum GradientStyle
    {
        DiagonalDownFromUpperRight = 1,
        DiagonalDownFromLowerLeft = 257,
        DiagonalDownFromCorners = 513,
        DiagonalDownFromMiddle = 769,
        DiagonalUpFromUpperLeft = 2,
        DiagonalUpFromLowerRight = 258,
        DiagonalUpFromCorners = 514,
        DiagonalUpFromMiddle = 770,
        FromCenter = 3,
        FromCenterInverted = 259,
        FromCornerUpperLeft = 36,
        FromCornerUpperRight = 68,
        FromCornerLowerLeft = 100,
        FromCornerLowerRight = 132,
        HorizontalFromTop = 5,
        HorizontalFromBottom = 261,
        HorizontalFromEdges = 517,
        HorizontalFromMiddle = 773,
        VerticalFromLeft = 6,
        VerticalFromRight = 262,
        VerticalFromEdges = 518,
        VerticalFromMiddle = 774,
        Mixed = -2,
    }

    /// <summary>
    /// RGB, SchemeColor and ThemeColor are three settable forms of the colour. Only RGB and
    /// SchemeColor have read-only Defined flags; ThemeColor and TintAndShade have none.
    /// </summary>
    public interface IColorFormat
    {
        Color RGB { get; set; }
        bool RGBDefined { get; }
        int SchemeColor { get; set; }
        bool SchemeColorDefined { get; }
        double TintAndShade { get; set; }
        SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor { get; set; }
    }

    public interface IControlFormat
    {
        int DropDownLines { get; set; }
        double LargeChange { get; set; }
        string LinkedCell { get; set; }
        /// <summary>
        /// List has no setter, so its entries change only through AddItem, RemoveItem and
        /// RemoveAllItems.
        /// </summary>
        string[] List { get; }
        int ListIndex { get; set; }
        int ListCount { get; }
        string ListFillRange { get; set; }
        double Max { get; set; }
        double Min { get; set; }
        double SmallChange { get; set; }
        double Value { get; set; }
        void AddItem(string text);
        void AddItem(string text, int index);
        void RemoveAllItems();
        void RemoveItem(int index, int count);
    }

    /// <summary>
    /// Type and every gradient property are read-only here, so within this interface a fill's kind
    /// changes only through Solid, OneColorGradient, TwoColorGradient and PresetGradient.
    /// </summary>
    public interface IFillFormat
    {
        IColorFormat BackColor { get; }
        IColorFormat ForeColor { get; }
        GradientColorType GradientColorType { get; }
        double GradientDegree { get; }
        bool GradientDegreeDefined { get; }
        IGradientStops GradientStops { get; }
        GradientStyle GradientStyle { get; }
        void OneColorGradient(GradientStyle gradientStyle, double degree);
        void PresetGradient(GradientStyle gradientStyle, PresetGradientType presetGradientType);
        PresetGradientType PresetGradientType { get; }
        void Solid();
        FillType Type { get; }
        bool TypeDefined { get; }
        double Transparency { get; set; }
        bool TransparencyDefined { get; }
        void TwoColorGradient(GradientStyle gradientStyle);
        bool Visible { get; set; }
        bool VisibleDefined { get; }
    }

    public interface IGradientStop
    {
        IColorFormat Color { get; }
        /// <summary>
        /// Position and Transparency are float here, while the insert methods of IGradientStops
        /// take double.
        /// </summary>
        float Position { get; set; }
        float Transparency { get; set; }
    }

    /// <summary>
    /// Implements both IEnumerable&lt;IGradientStop&gt; and the non-generic IEnumerable, unlike
    /// IShapes and IShapeRange, which implement only the non-generic one.
    /// </summary>
    public interface IGradientStops : IEnumerable<IGradientStop>, IEnumerable
    {
        IGradientStop this[int index] { get; }
        int Count { get; }
        void Delete(int index);
        void Insert(Color rgb, double position);
        void Insert(Color rgb, double position, double transparency);
        void InsertAt(int index, Color rgb, double position);
        void InsertAt(int index, Color rgb, double position, double transparency);
    }

    /// <summary>
    /// Shapes are indexed by position or by name, and Range returns them as an IShapeRange.
    /// </summary>
    public interface IGroupShapes
    {
        IShape this[int index] { get; }
        IShape this[string name] { get; }
        int Count { get; }
        IShapeRange Range { get; }
    }

    /// <summary>
    /// LineDashStyle has no Mixed member and DashStyle has no Defined flag, while the arrowhead
    /// enums carry Mixed (-2). Transparency, Visible and Weight each have a Defined flag.
    /// </summary>
    public interface ILineFormat
    {
        IColorFormat BackColor { get; }
        LineDashStyle DashStyle { get; set; }
        ArrowheadStyle BeginArrowheadStyle { get; set; }
        ArrowheadStyle EndArrowheadStyle { get; set; }
        ArrowheadLength BeginArrowheadLength { get; set; }
        ArrowheadLength EndArrowheadLength { get; set; }
        ArrowheadWidth BeginArrowheadWidth { get; set; }
        ArrowheadWidth EndArrowheadWidth { get; set; }
        IColorFormat ForeColor { get; }
        double Transparency { get; set; }
        bool TransparencyDefined { get; }
        bool Visible { get; set; }
        bool VisibleDefined { get; }
        double Weight { get; set; }
        bool WeightDefined { get; }
    }

    public interface IPictureFormat
    {
        double Brightness { get; set; }
        PictureColorType ColorType { get; set; }
        double Contrast { get; set; }
        double CropBottom { get; set; }
        double CropLeft { get; set; }
        double CropRight { get; set; }
        double CropTop { get; set; }
        Color TransparencyColor { get; set; }
    }

    /// <summary>
    /// Derives from IFactoryChild. Chart returns the IChart of the Charts namespace, which links a
    /// sheet's shapes to the chart model.
    /// </summary>
    public interface IShape : IFactoryChild
    {
        AutoShapeType AutoShapeType { get; set; }
        IRange BottomRightCell { get; }
        SpreadsheetGear.Charts.IChart Chart { get; }
        bool IsChild { get; }
        IControlFormat ControlFormat { get; }
        IFillFormat Fill { get; }
        FormControlType FormControlType { get; }
        IGroupShapes GroupItems { get; }
        bool HasChart { get; }
        double Height { get; set; }
        bool HorizontalFlip { get; set; }
        int ID { get; }
        bool IsDisposed { get; }
        double Left { get; set; }
        ILineFormat Line { get; }
        bool LockAspectRatio { get; set; }
        bool Locked { get; set; }
        string Name { get; set; }
        IShape ParentGroup { get; }
        IPictureFormat PictureFormat { get; }
        Placement Placement { get; set; }
        bool PrintObject { get; set; }
        ISheet Sheet { get; }
        ITextFrame TextFrame { get; }
        double Top { get; set; }
        IRange TopLeftCell { get; }
        ShapeType Type { get; }
        bool VerticalFlip { get; set; }
        bool Visible { get; set; }
        double Width { get; set; }
        int ZOrderPosition { get; }
        void BringForward();
        void BringToFront();
        void Delete();
        void IncrementLeft(double increment);
        void IncrementTop(double increment);
        void ScaleHeight(double factor, bool useOriginalSize, ScaleFrom position);
        void ScaleWidth(double factor, bool useOriginalSize, ScaleFrom position);
        void Select(bool replace);
        void SendBackward();
        void SendToBack();
        /// <summary>
        /// Returns an IShapeRange, the type whose Group method joins shapes back into a single
        /// IShape.
        /// </summary>
        IShapeRange Ungroup();
    }

    /// <summary>
    /// Every settable property here has a read-only Defined partner: AutoShapeType, Height, Left,
    /// LockAspectRatio, Locked, Placement, PrintObject, Top and Width. Group exists only on the
    /// range, not on IShape.
    /// </summary>
    public interface IShapeRange : IEnumerable, IFactoryChild
    {
        IShape this[int index] { get; }
        AutoShapeType AutoShapeType { get; set; }
        ShapeType ShapeType { get; }
        bool AutoShapeTypeDefined { get; }
        int Count { get; }
        IFillFormat Fill { get; }
        double Height { get; set; }
        bool HeightDefined { get; }
        bool IsDisposed { get; }
        double Left { get; set; }
        bool LeftDefined { get; }
        ILineFormat Line { get; }
        bool LockAspectRatio { get; set; }
        bool LockAspectRatioDefined { get; }
        bool Locked { get; set; }
        bool LockedDefined { get; }
        Placement Placement { get; set; }
        bool PlacementDefined { get; }
        bool PrintObject { get; set; }
        bool PrintObjectDefined { get; }
        ISheet Sheet { get; }
        ITextFrame TextFrame { get; }
        double Top { get; set; }
        bool TopDefined { get; }
        double Width { get; set; }
        bool WidthDefined { get; }
        void BringForward();
        void BringToFront();
        void Delete();
        IShape Group();
        void IncrementLeft(double increment);
        void IncrementTop(double increment);
        void ScaleHeight(double factor, bool useOriginalSize, ScaleFrom position);
        void ScaleWidth(double factor, bool useOriginalSize, ScaleFrom position);
        void Select(bool replace);
        void SendBackward();
        void SendToBack();
        IShapeRange Ungroup();
    }

    public interface IShapes : IEnumerable
    {
        IShape this[int index] { get; }
        IShape this[string index] { get; }
        int Count { get; }
        ISheet Sheet { get; }
        IShape AddChart(double left, double top, double width, double height);
        IShape AddFormControl(FormControlType type, double left, double top, double width, double height);
        IShape AddLine(double beginX, double beginY, double endX, double endY);
        /// <summary>
        /// AddPicture has three overloads: a file with a size, a file without a size, and bytes
        /// with a size. There is no bytes overload without a size.
        /// </summary>
        IShape AddPicture(string filename, double left, double top, double width, double height);
        IShape AddPicture(string filename, double left, double top);
        IShape AddPicture(byte[] pictureData, double left, double top, double width, double height);
        IShape AddShape(AutoShapeType type, double left, double top, double width, double height);
        IShape AddTextBox(double left, double top, double width, double height);
        /// <summary>
        /// Builds an IShapeRange from an array of shapes, which gives access to the range-wide
        /// setters and to IShapeRange.Group.
        /// </summary>
        IShapeRange GetShapeRange(IShape[] shapes);
    }

    public interface ITextFrame
    {
        /// <summary>
        /// Marked Obsolete, so any use of AutoMargins raises a compiler warning; AutoMarginsDefined
        /// carries no such mark.
        /// </summary>
        [System.Obsolete]
        bool AutoMargins { get; set; }
        bool AutoMarginsDefined { get; }
        bool AutoSize { get; set; }
        bool AutoSizeDefined { get; }
        ICharacters Characters { get; }
        double MarginTop { get; set; }
        bool MarginTopDefined { get; }
        double MarginLeft { get; set; }
        bool MarginLeftDefined { get; }
        double MarginBottom { get; set; }
        bool MarginBottomDefined { get; }
        double MarginRight { get; set; }
        bool MarginRightDefined { get; }
        HAlign HorizontalAlignment { get; set; }
        bool HorizontalAlignmentDefined { get; }
        bool LockText { get; set; }
        bool LockTextDefined { get; }
        TextOrientation Orientation { get; set; }
        bool OrientationDefined { get; }
        VAlign VerticalAlignment { get; set; }
        bool VerticalAlignmentDefined { get; }
        ICharacters GetCharacters(int start, int length);
    }

    public enum LineDashStyle
    {
        /// <summary>
        /// Solid is 1, so default(LineDashStyle), which is 0, names no member, and this enum has no
        /// Mixed value.
        /// </summary>
        Solid = 1,
        SquareDot = 2,
        RoundDot = 3,
        Dash = 4,
        DashDot = 5,
        DashDotDot = 6,
        LongDash = 7,
        LongDashDot = 8,
        LongDashDotDot = 9,
        SysDash = 10,
        SysDot = 11,
        SysDashDot = 12,
    }

    public enum PictureColorType
    {
        Automatic = 0,
        BlackAndWhite = 1,
        Grayscale = 2,
        /// <summary>
        /// Mixed is 3 here, placed between Grayscale and Watermark, rather than -2.
        /// </summary>
        Mixed = 3,
        Watermark = 4,
    }

    public enum Placement
    {
        /// <summary>
        /// FreeFloating is 0, so it is the value of default(Placement).
        /// </summary>
        FreeFloating = 0,
        Move = 1,
        MoveAndSize = 2,
    }

    public enum PresetGradientType
    {
        Brass = 0,
        CalmWater = 1,
        Chrome = 2,
        ChromeII = 3,
        Daybreak = 4,
        Desert = 5,
        EarlySunset = 6,
        Fire = 7,
        Fog = 8,
        Gold = 9,
        GoldII = 10,
        Horizon = 11,
        LateSunset = 12,
        Mahogany = 13,
        Moss = 14,
        Nightfall = 15,
        Ocean = 16,
        Parchment = 17,
        Peacock = 18,
        Rainbow = 19,
        RainbowII = 20,
        Sapphire = 21,
        Silver = 22,
        Wheat = 23,
        /// <summary>
        /// Mixed (-2) is listed last, but the presets run alphabetically from Brass (0) to Wheat
        /// (23), so default(PresetGradientType) is Brass.
        /// </summary>
        Mixed = -2,
    }

    public enum ScaleFrom
    {
        TopLeft = 0,
        Middle = 1,
        BottomRight = 2,
    }

    public enum ShapeType
    {
        /// <summary>
        /// The values run alphabetically from 0 to 21, so the mixed marker, ShapeTypeMixed, falls
        /// at 18, and AutoShape (0) is the default.
        /// </summary>
        AutoShape = 0,
        Callout = 1,
        Canvas = 2,
        Chart = 3,
        Comment = 4,
        Diagram = 5,
        EmbeddedOLEObject = 6,
        FormControl = 7,
        FreeForm = 8,
        Group = 9,
        Line = 10,
        LinkedOLEObject = 11,
        LinkedPicture = 12,
        Media = 13,
        OLEControlObject = 14,
        Picture = 15,
        Placeholder = 16,
        ScriptAnchor = 17,
        ShapeTypeMixed = 18,
        Table = 19,
        TextBox = 20,
        TextEffect = 21,
    }

    public enum TextOrientation
    {
        /// <summary>
        /// Mixed is -1 here, so default(TextOrientation) is Horizontal (0).
        /// </summary>
        Mixed = -1,
        Horizontal = 0,
        VerticalFarEast = 1,
        Upward = 2,
        Downward = 3,
        HorizontalRotatedFarEast = 4,
        Vertical = 5,
    }
}
