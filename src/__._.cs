/*
 * Builds a fixed catalogue of shape codes and a table of id blocks. A static constructor fills
 * parallel tables indexed by a numeric shape code (0 to 202) with the public ShapeType,
 * AutoShapeType, preset name and display name. It also fills reverse maps from preset name and
 * from AutoShapeType back to the code, and the private static lookups convert between these forms,
 * falling back to a default for out-of-range input. Each instance keeps an array of slots, each
 * covering a block of ids whose base is (slot index + 1) << 10. 비(int,int) and 빏(int,int) reserve
 * slots, 븹(int,int) routes an id to its slot, and 뺆 derives the next value from the slots'
 * contents. The counters bvz, bwa and 뻞 change only through small increment methods, and calls
 * through bvw are skipped when it is null.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear.Shapes;
using System.Runtime.CompilerServices;

internal partial class sg_팦 : sg_포
{
    /// <summary>
    /// One of these two byte arrays is passed to the sg_쌪.빏 built in the constructor; the sg_퍝
    /// value given to the constructor chooses which.
    /// </summary>
    private static readonly byte[] bvn;
    private static readonly byte[] bvo;

    /// <summary>
    /// These tables run parallel, are indexed by shape code 0..202 and are written by the
    /// six-argument 븹. Codes never registered, such as 14 or 18, keep default values: the enums'
    /// zero value and null strings.
    /// </summary>
    private static readonly SpreadsheetGear.Shapes.ShapeType[] bvp;
    private static readonly SpreadsheetGear.Shapes.AutoShapeType[] bvq;
    private static readonly string[] bvr;
    private static readonly string[] bvs;
    /// <summary>
    /// The default string comparer is used, so lookups are exact and case-sensitive; the capacity
    /// of 203 is only a sizing hint.
    /// </summary>
    private static readonly Dictionary<string, byte> bvt;  // for text Name -> shape type Id

    /// <summary>
    /// Sized 138, so AutoShapeType values of 138 or more are never stored, and lookups for them
    /// fall back to 뻈.비.
    /// </summary>
    private static readonly sg_팦.뻈[] bvu;  // for AutoShapeType -> shape type Id

    /// <summary>
    /// Maps sg_퐮.anp values, used directly as indexes 0..30, to the public ShapeType; read only by
    /// 븹(sg_퐮.anp).
    /// </summary>
    private static readonly SpreadsheetGear.Shapes.ShapeType[] bvv;

    private readonly sg_팦.aha.ahb bvw;
    private sg_쌪.빏 bvx;

    /// <summary>
    /// Slot i covers the id block that starts at (i + 1) &lt;&lt; 10, so slot 0 starts at 1024 and
    /// slot 2 at 3072. Null entries are free slots that 빏(int,int) can reuse.
    /// </summary>
    private sg_팦.akf[] bvy;
    /// <summary>
    /// Counter raised by 빥 and lowered by 빏(int).
    /// </summary>
    private int bvz;
    /// <summary>
    /// Holds one past the largest id passed to 븹(int,int).
    /// </summary>
    private int bwa;

    private readonly sg_팼.aea 뻓;

    /// <summary>
    /// Running total that 븹(int) adds to and 뺑 reads.
    /// </summary>
    private int 뻞;

    /// <summary>
    /// Built only when the constructor's flag is true; otherwise it stays null.
    /// </summary>
    private sg_쌪.빏 뻩;

    private readonly sg_팦.akg 뻴;
    private sg_퍝 뻿;

    static sg_팦()
    {
        bvn = new byte[] { 13, 0, 0, 8, 12, 0, 0, 8, 23, 0, 0, 8, 247, 0, 0, 16 };
        bvo = new byte[] { 255, 255, 0, 0, 0, 0, 255, 0, 128, 128, 128, 0, 247, 0, 0, 16 };
        bvp = new ShapeType[203];
        bvq = new AutoShapeType[203];
        bvr = new string[203];
        bvs = new string[203];
        bvt = new Dictionary<string, byte>(203);
        bvu = new sg_팦.뻈[138];
        bvv = new ShapeType[]
        {
            ShapeType.Group, ShapeType.Line, ShapeType.AutoShape, ShapeType.AutoShape, ShapeType.AutoShape,
            ShapeType.Chart, ShapeType.TextBox, ShapeType.FormControl, ShapeType.Picture, ShapeType.AutoShape,
            ShapeType.AutoShape, ShapeType.FormControl, ShapeType.FormControl, ShapeType.FormControl, ShapeType.FormControl,
            ShapeType.FormControl, ShapeType.FormControl, ShapeType.FormControl, ShapeType.FormControl, ShapeType.FormControl,
            ShapeType.FormControl, ShapeType.AutoShape, ShapeType.AutoShape, ShapeType.AutoShape, ShapeType.AutoShape,
            ShapeType.Comment, ShapeType.AutoShape, ShapeType.AutoShape, ShapeType.AutoShape, ShapeType.AutoShape,
            ShapeType.AutoShape
        };

        // Registration order matters for bvu: rows 75 and 202 register Rectangle before row 1
        // does, so bvu ends with Rectangle -> 1. Adding a preset name twice to bvt would throw and
        // fail the type initializer.
        븹(0, ShapeType.Group);
        븹(75, ShapeType.Picture, AutoShapeType.Rectangle, "rect", null, false);
        븹(202, ShapeType.TextBox, AutoShapeType.Rectangle, "rect", null, false);
        븹(1, AutoShapeType.Rectangle, "rect");
        븹(2, AutoShapeType.RoundedRectangle, "roundRect", "Rectangle: Rounded Corners");
        븹(3, AutoShapeType.Oval, "ellipse");
        븹(4, AutoShapeType.Diamond, "diamond");
        븹(5, AutoShapeType.IsoscelesTriangle, "triangle");
        븹(6, AutoShapeType.RightTriangle, "rtTriangle");
        븹(7, AutoShapeType.Parallelogram, "parallelogram");
        븹(8, AutoShapeType.Trapezoid, "trapezoid");
        븹(9, AutoShapeType.Hexagon, "hexagon");
        븹(10, AutoShapeType.Octagon, "octagon");
        븹(11, AutoShapeType.Cross, "plus");
        븹(12, AutoShapeType.Star5Point, "star5", "Star: 5 Points");
        븹(13, AutoShapeType.RightArrow, "rightArrow", "Arrow: Right");
        븹(15, AutoShapeType.Pentagon, "homePlate", "Arrow: Pentagon");
        븹(16, AutoShapeType.Cube, "cube");
        // This row has no preset name, so code 17 cannot be found by name and 비(뻈) returns null
        // for it.
        븹(17, AutoShapeType.Balloon);
        븹(19, AutoShapeType.Arc, "arc");
        븹(20, ShapeType.Line, "line");
        븹(21, AutoShapeType.Plaque, "plaque");
        븹(22, AutoShapeType.Can, "can", "Cylinder");
        븹(23, AutoShapeType.Donut, "donut", "Circle: Hollow");
        븹(32, ShapeType.Line, "straightConnector1");
        // Rows 34 and 38 carry no name and record Mixed as their AutoShapeType.
        븹(34, AutoShapeType.Mixed);
        븹(38, AutoShapeType.Mixed);
        // The line-callout rows pass no preset name, so they are reachable by code or
        // AutoShapeType but not through bvt.
        븹(41, ShapeType.Callout, AutoShapeType.LineCallout2NoBorder);
        븹(42, ShapeType.Callout, AutoShapeType.LineCallout3NoBorder);
        븹(43, ShapeType.Callout, AutoShapeType.LineCallout4NoBorder);
        븹(44, ShapeType.Callout, AutoShapeType.LineCallout2AccentBar);
        븹(45, ShapeType.Callout, AutoShapeType.LineCallout3AccentBar);
        븹(46, ShapeType.Callout, AutoShapeType.LineCallout4AccentBar);
        븹(47, ShapeType.Callout, AutoShapeType.LineCallout2);
        븹(48, ShapeType.Callout, AutoShapeType.LineCallout3);
        븹(49, ShapeType.Callout, AutoShapeType.LineCallout4);
        븹(50, ShapeType.Callout, AutoShapeType.LineCallout2BorderandAccentBar);
        븹(51, ShapeType.Callout, AutoShapeType.LineCallout3BorderandAccentBar);
        븹(52, ShapeType.Callout, AutoShapeType.LineCallout4BorderandAccentBar);
        븹(53, AutoShapeType.DownRibbon, "ribbon", "Ribbon: Tilted Down");
        븹(54, AutoShapeType.UpRibbon, "ribbon2", "Ribbon: Tilted Up");
        븹(55, AutoShapeType.Chevron, "chevron", "Arrow: Chevron");
        븹(56, AutoShapeType.RegularPentagon, "pentagon", "Pentagon");
        븹(57, AutoShapeType.NoSymbol, "noSmoking", "\"Not Allowed\" Symbol");
        븹(58, AutoShapeType.Star8Point, "star8", "Star: 8 Points");
        븹(59, AutoShapeType.Star16Point, "star16", "Star: 16 Points");
        븹(60, AutoShapeType.Star32Point, "star32", "Star: 32 Points");
        븹(61, ShapeType.Callout, AutoShapeType.RectangularCallout, "wedgeRectCallout", "Speech Bubble: Rectangle");
        븹(62, ShapeType.Callout, AutoShapeType.RoundedRectangularCallout, "wedgeRoundRectCallout", "Speech Bubble: Rectangle with Corners Rounded");
        븹(63, ShapeType.Callout, AutoShapeType.OvalCallout, "wedgeEllipseCallout", "Speech Bubble: Oval");
        븹(64, AutoShapeType.Wave, "wave");
        븹(65, AutoShapeType.FoldedCorner, "foldedCorner", "Rectangle: Folded Corner");
        븹(66, AutoShapeType.LeftArrow, "leftArrow", "Arrow: Left");
        븹(67, AutoShapeType.DownArrow, "downArrow", "Arrow: Down");
        븹(68, AutoShapeType.UpArrow, "upArrow", "Arrow: Up");
        븹(69, AutoShapeType.LeftRightArrow, "leftRightArrow", "Arrow: Left-Right");
        븹(70, AutoShapeType.UpDownArrow, "upDownArrow", "Arrow: Up-Down");
        븹(71, AutoShapeType.Explosion1, "irregularSeal1", "Explosion: 8 Points");
        븹(72, AutoShapeType.Explosion2, "irregularSeal2", "Explosion: 14 Points");
        븹(73, AutoShapeType.LightningBolt, "lightningBolt");
        븹(74, AutoShapeType.Heart, "heart");
        븹(76, AutoShapeType.QuadArrow, "quadArrow", "Arrow: Quad");
        븹(77, ShapeType.Callout, AutoShapeType.LeftArrowCallout, "leftArrowCallout", "Callout: Left Arrow");
        븹(78, ShapeType.Callout, AutoShapeType.RightArrowCallout, "rightArrowCallout", "Callout: Right Arrow");
        븹(79, ShapeType.Callout, AutoShapeType.UpArrowCallout, "upArrowCallout", "Callout: Up Arrow");
        븹(80, ShapeType.Callout, AutoShapeType.DownArrowCallout, "downArrowCallout", "Callout: Down Arrow");
        븹(81, ShapeType.Callout, AutoShapeType.LeftRightArrowCallout, "leftRightArrowCallout", "Callout: Left-Right Arrow");
        븹(82, ShapeType.Callout, AutoShapeType.UpDownArrowCallout, "upDownArrowCallout", "Callout: Up-Down Arrow");
        븹(83, ShapeType.Callout, AutoShapeType.QuadArrowCallout, "quadArrowCallout", "Callout: Quad Arrow");
        븹(84, AutoShapeType.Bevel, "bevel", "Rectangle: Beveled");
        븹(85, AutoShapeType.LeftBracket, "leftBracket");
        븹(86, AutoShapeType.RightBracket, "rightBracket");
        븹(87, AutoShapeType.LeftBrace, "leftBrace");
        븹(88, AutoShapeType.RightBrace, "rightBrace");
        븹(89, AutoShapeType.LeftUpArrow, "leftUpArrow", "Arrow: Left-Up");
        븹(90, AutoShapeType.BentUpArrow, "bentUpArrow", "Arrow: Bent-Up");
        븹(91, AutoShapeType.BentArrow, "bentArrow", "Arrow: Bent");
        븹(92, AutoShapeType.Star24Point, "star24", "Star: 24 Points");
        븹(93, AutoShapeType.StripedRightArrow, "stripedRightArrow", "Arrow: Striped Right");
        븹(94, AutoShapeType.NotchedRightArrow, "notchedRightArrow", "Arrow: Notched Right");
        븹(95, AutoShapeType.BlockArc, "blockArc");
        븹(96, AutoShapeType.SmileyFace, "smileyFace");
        븹(97, AutoShapeType.VerticalScroll, "verticalScroll", "Scroll: Vertical");
        븹(98, AutoShapeType.HorizontalScroll, "horizontalScroll", "Scroll: Horizontal");
        븹(99, AutoShapeType.CircularArrow, "circularArrow", "Arrow: Circular");
        븹(101, AutoShapeType.UTurnArrow, "uturnArrow", "Arrow: U-Turn");
        븹(102, AutoShapeType.CurvedRightArrow, "curvedRightArrow", "Arrow: Curved Right");
        븹(103, AutoShapeType.CurvedLeftArrow, "curvedLeftArrow", "Arrow: Curved Left");
        븹(104, AutoShapeType.CurvedUpArrow, "curvedUpArrow", "Arrow: Curved Up");
        븹(105, AutoShapeType.CurvedDownArrow, "curvedDownArrow", "Arrow: Curved Down");
        븹(106, ShapeType.Callout, AutoShapeType.CloudCallout, "cloudCallout", "Thought Bubble: Cloud");
        븹(107, AutoShapeType.CurvedDownRibbon, "ellipseRibbon", "Ribbon: Curved and Tilted Down");
        븹(108, AutoShapeType.CurvedUpRibbon, "ellipseRibbon2", "Ribbon: Curved and Tilted Up");
        븹(109, AutoShapeType.FlowchartProcess, "flowChartProcess");
        븹(110, AutoShapeType.FlowchartDecision, "flowChartDecision");
        븹(111, AutoShapeType.FlowchartData, "flowChartInputOutput");
        븹(112, AutoShapeType.FlowchartPredefinedProcess, "flowChartPredefinedProcess");
        븹(113, AutoShapeType.FlowchartInternalStorage, "flowChartInternalStorage");
        븹(114, AutoShapeType.FlowchartDocument, "flowChartDocument");
        븹(115, AutoShapeType.FlowchartMultidocument, "flowChartMultidocument");
        븹(116, AutoShapeType.FlowchartTerminator, "flowChartTerminator");
        븹(117, AutoShapeType.FlowchartPreparation, "flowChartPreparation");
        븹(118, AutoShapeType.FlowchartManualInput, "flowChartManualInput");
        븹(119, AutoShapeType.FlowchartManualOperation, "flowChartManualOperation");
        븹(120, AutoShapeType.FlowchartConnector, "flowChartConnector");
        븹(121, AutoShapeType.FlowchartCard, "flowChartPunchedCard");
        븹(122, AutoShapeType.FlowchartPunchedTape, "flowChartPunchedTape");
        븹(123, AutoShapeType.FlowchartSummingJunction, "flowChartSummingJunction");
        븹(124, AutoShapeType.FlowchartOr, "flowChartOr");
        븹(125, AutoShapeType.FlowchartCollate, "flowChartCollate");
        븹(126, AutoShapeType.FlowchartSort, "flowChartSort");
        븹(127, AutoShapeType.FlowchartExtract, "flowChartExtract");
        븹(128, AutoShapeType.FlowchartMerge, "flowChartMerge");
        븹(130, AutoShapeType.FlowchartStoredData, "flowChartOnlineStorage");
        븹(131, AutoShapeType.FlowchartSequentialAccessStorage, "flowChartMagneticTape");
        븹(132, AutoShapeType.FlowchartMagneticDisk, "flowChartMagneticDisk");
        븹(133, AutoShapeType.FlowchartDirectAccessStorage, "flowChartMagneticDrum");
        븹(134, AutoShapeType.FlowchartDisplay, "flowChartDisplay");
        븹(135, AutoShapeType.FlowchartDelay, "flowChartDelay");
        븹(176, AutoShapeType.FlowchartAlternateProcess, "flowChartAlternateProcess");
        븹(177, AutoShapeType.FlowchartOffpageConnector, "flowChartOffpageConnector");
        븹(178, ShapeType.Callout, AutoShapeType.LineCallout1NoBorder);
        븹(179, ShapeType.Callout, AutoShapeType.LineCallout1AccentBar);
        븹(180, ShapeType.Callout, AutoShapeType.LineCallout1);
        븹(181, ShapeType.Callout, AutoShapeType.LineCallout1BorderandAccentBar);
        븹(182, AutoShapeType.LeftRightUpArrow, "leftRightUpArrow", "Arrow: Left-Right-Up");
        븹(183, AutoShapeType.Sun, "sun");
        븹(184, AutoShapeType.Moon, "moon");
        븹(185, AutoShapeType.DoubleBracket, "bracketPair");
        븹(186, AutoShapeType.DoubleBrace, "bracePair");
        븹(187, AutoShapeType.Star4Point, "star4", "Star: 4 Points");
        븹(188, AutoShapeType.DoubleWave, "doubleWave");
        븹(189, AutoShapeType.ActionButtonCustom, "actionButtonBlank", "Action Button: Blank");
        븹(190, AutoShapeType.ActionButtonHome, "actionButtonHome", "Action Button: Go Home");
        븹(191, AutoShapeType.ActionButtonHelp, "actionButtonHelp");
        븹(192, AutoShapeType.ActionButtonInformation, "actionButtonInformation", "Action Button: Get Information");
        븹(193, AutoShapeType.ActionButtonForwardorNext, "actionButtonForwardNext", "Action Button: Go Forward or Next");
        븹(194, AutoShapeType.ActionButtonBackorPrevious, "actionButtonBackPrevious", "Action Button: Go Back or Previous");
        븹(195, AutoShapeType.ActionButtonEnd, "actionButtonEnd", "Action Button: Go to End");
        븹(196, AutoShapeType.ActionButtonBeginning, "actionButtonBeginning", "Action Button: Go to Beginning");
        븹(197, AutoShapeType.ActionButtonReturn, "actionButtonReturn");
        븹(198, AutoShapeType.ActionButtonDocument, "actionButtonDocument");
        븹(199, AutoShapeType.ActionButtonSound, "actionButtonSound");
        븹(200, AutoShapeType.ActionButtonMovie, "actionButtonMovie", "Action Button: Video");
        븹(201, ShapeType.FormControl, AutoShapeType.Mixed, "rect", null, false);
    }

    /// <summary>
    /// 뻴 and 뻿 are assigned first because building bvw reads both of them. bvw and 뻓 are created in
    /// every case, while A_2 decides whether 뻩 is built.
    /// </summary>
    internal sg_팦(sg_팦.akg A_0, sg_퍝 A_1, bool A_2)
    {
        뻴 = A_0;
        뻿 = A_1;

        bvw = new sg_팦.aha.ahb(뻴.빥(), 0, 뻿);

        뻓 = new sg_팼.aea(this);
        // Variant 비 uses bvo and nothing more; any other variant first puts three entries into 뻓
        // and then uses bvn.
        if (A_2)
        {
            byte[] a;
            if (뻿 == sg_퍝.비)
                a = bvo;
            else
            {
                뻓.븹((sg_팼.뻴)191, 524296u);
                뻓.븹((sg_팼.뻴)385, 134217793u);
                뻓.븹((sg_팼.뻴)448, 134217792u);
                a = bvn;
            }

            // 뻩 wraps whichever array was chosen, with the same fixed remaining arguments in both
            // cases.
            뻩 = new sg_쌪.빏(4, sg_쌪.빚.뾎, a, 0);
        }
    }

    /// <summary>
    /// Returns the slot count, which is zero while bvy is unallocated, so the loops below run zero
    /// times on a fresh instance.
    /// </summary>
    [SpecialName]
    internal int 뺜() => bvy?.Length ?? 0;

    [SpecialName]
    internal int 뺑() => 뻞;

    /// <summary>
    /// Lowers bvz by one; A_0 is not read.
    /// </summary>
    internal void 빏(int A_0) => bvz--;

    /// <summary>
    /// Returns null for an index at or beyond the slot count instead of throwing.
    /// </summary>
    internal sg_팦.akf 비(int A_0) => 뺜() <= A_0 ? (sg_팦.akf)null : bvy[A_0];

    /// <summary>
    /// Picks where to place a new block for A_1: the first free slot whose base id is above A_0, or
    /// otherwise a new slot at the end. `index + 1 &lt;&lt; 10` parses as (index + 1) &lt;&lt; 10.
    /// Example: with slots [x, null, y] and A_0 = 1500, slot 1's base 2048 &gt; 1500, so slot 1 is
    /// reused and 2048 is returned. With A_0 = 2048 no slot qualifies, so a fourth slot is added
    /// and 4096 is returned.
    /// </summary>
    internal int 빏(int A_0, int A_1)
    {
        int num = 뺜();
        for (int index = 0; index < num; ++index)
        {
            if (bvy[index] == null && index + 1 << 10 > A_0)
            {
                num = index;
                break;
            }
        }
        return this.비(A_1, num);
    }

    /// <summary>
    /// Makes sure slot A_1 exists by growing bvy to exactly A_1 + 1 entries; the old array, the new
    /// array and the old count are passed to sg_쇠.븹. The slot is then replaced by a fresh akf built
    /// from A_0, discarding any earlier entry there. Returns the slot's base id, for example slot 0
    /// -&gt; 1024 and slot 3 -&gt; 4096.
    /// </summary>
    internal int 비(int A_0, int A_1)
    {
        int num1 = 뺜();
        int num2 = A_1 + 1;
        if (num1 < num2)
        {
            sg_팦.akf[] akfArray = new sg_팦.akf[num2];
            if (bvy != null)
                sg_쇠.븹((Array)bvy, (Array)akfArray, num1);
            bvy = akfArray;
        }
        bvy[A_1] = new sg_팦.akf(A_0, 0);
        return A_1 + 1 << 10;
    }

    /// <summary>
    /// Returns the id to use for the next object.
    /// </summary>
    internal int 뺆()
    {
        // Starts at 1, so a table with no occupied slots yields 1. Each occupied slot whose 비()
        // value is at least the running result pushes the result to that value plus one. Example:
        // slots returning 5 and 9 give 10.
        int num1 = 1;
        int objValuesCount = 뺜();
        for (int index = 0; index < objValuesCount; ++index)
        {
            sg_팦.akf akfVar = bvy[index];
            if (akfVar != null)
            {
                int num2 = akfVar.비();
                if (num1 <= num2)
                    num1 = num2 + 1;
            }
        }
        return num1;
    }

    /// <summary>
    /// Calls 빻 on bvw through its sg_앦&lt;sg_팦.aha&gt;.gy view.
    /// </summary>
    internal void 빻() => ((sg_앦<sg_팦.aha>.gy)bvw).빻();

    /// <summary>
    /// Sends A_1 to the slot that owns id A_0, reversing the base computed in 비(int,int). For
    /// example, 2050 &gt;&gt; 10 = 2, which gives slot 1 (base 2048). A_0 must be at least 1024 and
    /// its slot must already be allocated and non-null, because a smaller id gives index -1. A new
    /// maximum A_0 raises bwa to A_0 + 1.
    /// </summary>
    internal void 븹(int A_0, int A_1)
    {
        if (A_0 >= bwa)
            bwa = A_0 + 1;
        bvy[(A_0 >> 10) - 1].븹(A_1);
    }

    internal void 빥() => bvz++;

    internal void 븹(int A_0) => 뻞 += A_0;

    internal void 빚()
    {
    }

    /// <summary>
    /// Passes A_1 through bvw, which may replace it; when bvw is absent A_1 is returned unchanged.
    /// </summary>
    internal int 븹(sg_섄 A_0, int A_1)
    {
        if (bvw != null)
            A_1 = bvw.븹(A_0, A_1);
        return A_1;
    }

    /// <summary>
    /// Forwards to bvw's parameterless 븹 only when bvw is present.
    /// </summary>
    internal void 빏()
    {
        if (bvw == null)
            return;
        bvw.븹();
    }

    /// <summary>
    /// Indexes bvv directly by the enum value, so values outside 0..30 throw
    /// IndexOutOfRangeException.
    /// </summary>
    private static SpreadsheetGear.Shapes.ShapeType 븹(sg_퐮.anp A_0) => bvv[(int)A_0];

    /// <summary>
    /// The twelve listed members return true under every variant, 뺑 returns true only under variant
    /// 비, and all other members return false.
    /// </summary>
    private static bool 븹(sg_퐮.anp A_0, sg_퍝 A_1)
    {
        switch (A_0)
        {
            case sg_퐮.anp.뺆:
            case sg_퐮.anp.뺧:
            case sg_퐮.anp.뺲:
            case sg_퐮.anp.뺽:
            case sg_퐮.anp.뻈:
            case sg_퐮.anp.뻓:
            case sg_퐮.anp.뻞:
            case sg_퐮.anp.뻩:
            case sg_퐮.anp.뻴:
            case sg_퐮.anp.뻿:
            case sg_퐮.anp.뼊:
            case sg_퐮.anp.뼕:
                return true;
            case sg_퐮.anp.뺑:
                return A_1 == sg_퍝.비;
            default:
                return false;
        }
    }

    /// <summary>
    /// A null input yields 4 for both outputs; otherwise the kind returned by A_0.빏() decides
    /// through the anp overload.
    /// </summary>
    private static void 븹(sg_퐮 A_0, out float A_1, out float A_2)
    {
        if (A_0 != null)
        {
            sg_팦.븹(A_0.빏(), out A_1, out A_2);
        }
        else
        {
            A_1 = 4f;
            A_2 = 4f;
        }
    }

    /// <summary>
    /// Tests with variant (sg_퍝)0, so 뺑 yields zeros only when that value equals 비. Members that
    /// pass the test get 0 and 0, and the rest get 4 and 4.
    /// </summary>
    private static void 븹(sg_퐮.anp A_0, out float A_1, out float A_2)
    {
        if (sg_팦.븹(A_0, (sg_퍝)0))
        {
            A_1 = 0.0f;
            A_2 = 0.0f;
        }
        else
        {
            A_1 = 4f;
            A_2 = 4f;
        }
    }

    /// <summary>
    /// Only Rectangle, Oval and Arc have their own anp member; every other AutoShapeType maps to 뼠.
    /// </summary>
    private static sg_퐮.anp 비(SpreadsheetGear.Shapes.AutoShapeType A_0)
    {
        switch (A_0)
        {
            case SpreadsheetGear.Shapes.AutoShapeType.Rectangle:
                return sg_퐮.anp.빏;
            case SpreadsheetGear.Shapes.AutoShapeType.Oval:
                return sg_퐮.anp.빚;
            case SpreadsheetGear.Shapes.AutoShapeType.Arc:
                return sg_퐮.anp.빥;
            default:
                return sg_퐮.anp.뼠;
        }
    }

    /// <summary>
    /// The short overloads fill in defaults. A row given only a ShapeType gets AutoShapeType.Mixed,
    /// a row given only an AutoShapeType gets ShapeType.AutoShape, missing names become null, and
    /// the bvt flag defaults to true.
    /// </summary>
    private static void 븹(int A_0, SpreadsheetGear.Shapes.ShapeType A_1) => sg_팦.븹(A_0, A_1, (string)null);

    private static void 븹(int A_0, SpreadsheetGear.Shapes.ShapeType A_1, string A_2) => sg_팦.븹(A_0, A_1, SpreadsheetGear.Shapes.AutoShapeType.Mixed, A_2, (string)null, true);

    private static void 븹(int A_0, SpreadsheetGear.Shapes.AutoShapeType A_1) => sg_팦.븹(A_0, A_1, (string)null);

    private static void 븹(int A_0, SpreadsheetGear.Shapes.AutoShapeType A_1, string A_2) => sg_팦.븹(A_0, A_1, A_2, (string)null);

    private static void 븹(int A_0, SpreadsheetGear.Shapes.AutoShapeType A_1, string A_2, string A_3) => sg_팦.븹(A_0, SpreadsheetGear.Shapes.ShapeType.AutoShape, A_1, A_2, A_3, true);

    private static void 븹(int A_0, SpreadsheetGear.Shapes.ShapeType A_1, SpreadsheetGear.Shapes.AutoShapeType A_2) => 븹(A_0, A_1, A_2, null);

    private static void 븹(int A_0, SpreadsheetGear.Shapes.ShapeType A_1, SpreadsheetGear.Shapes.AutoShapeType A_2, string A_3) => sg_팦.븹(A_0, A_1, A_2, A_3, (string)null);

    private static void 븹(int A_0, SpreadsheetGear.Shapes.ShapeType A_1, SpreadsheetGear.Shapes.AutoShapeType A_2, string A_3, string A_4) => sg_팦.븹(A_0, A_1, A_2, A_3, A_4, true);

    /// <summary>
    /// Writes one row of the parallel tables at code A_0; a later call for the same code overwrites
    /// the row.
    /// </summary>
    private static void 븹(int A_0, SpreadsheetGear.Shapes.ShapeType A_1, SpreadsheetGear.Shapes.AutoShapeType A_2, string A_3, string A_4, bool A_5)
    {
        sg_팦.bvp[A_0] = A_1;
        sg_팦.bvq[A_0] = A_2;
        sg_팦.bvr[A_0] = A_3;
        sg_팦.bvs[A_0] = A_4;
        // Only rows with a preset name and A_5 true are reachable by name. Rows 75, 202 and
        // 201 pass false, so "rect" keeps mapping to code 1. Because Add throws on a duplicate
        // key, every other preset name used must be unique.
        if (A_3 != null && A_5)
            sg_팦.bvt.Add(A_3, (byte)A_0);
        // Also records the reverse AutoShapeType -> code entry. AutoShapeType values outside
        // 0..137 are left out, and when several codes share an AutoShapeType the last one
        // registered wins.
        int index = (int)A_2;
        if (index >= 0 && index < sg_팦.bvu.Length)
            sg_팦.bvu[index] = (sg_팦.뻈)A_0;
    }

    /// <summary>
    /// Values of 138 or more fall back to 뻈.비, while AutoShapeType values below 138 that no row
    /// registered read as (뻈)0 from the default-filled array.
    /// </summary>
    private static sg_팦.뻈 븹(SpreadsheetGear.Shapes.AutoShapeType A_0) => (int)A_0 < sg_팦.bvu.Length ? sg_팦.bvu[(int)A_0] : sg_팦.뻈.비;

    /// <summary>
    /// Codes above 202 give NotPrimitive; unregistered codes up to 202 return the enum's zero
    /// value.
    /// </summary>
    private static SpreadsheetGear.Shapes.AutoShapeType 빏(sg_팦.뻈 A_0) => (int)(byte)A_0 < sg_팦.bvq.Length ? sg_팦.bvq[(int)(byte)A_0] : SpreadsheetGear.Shapes.AutoShapeType.NotPrimitive;

    /// <summary>
    /// Returns the preset name, or null for codes above 202 and for rows registered without a name,
    /// such as 17.
    /// </summary>
    private static string 비(sg_팦.뻈 A_0) => (int)(byte)A_0 < sg_팦.bvr.Length ? sg_팦.bvr[(int)(byte)A_0] : (string)null;

    /// <summary>
    /// Looks up a preset name exactly and case-sensitively; a null name makes TryGetValue throw
    /// ArgumentNullException. On a miss, A_0.촢() is called before the method falls back to 뻈.비.
    /// </summary>
    private static sg_팦.뻈 븹(sg_팦.eu A_0, string A_1)
    {
        byte result;
        if (sg_팦.bvt.TryGetValue(A_1, out result))
            return (sg_팦.뻈)result;
        A_0.촢();
        return sg_팦.뻈.비;
    }

    /// <summary>
    /// Codes above 202 default to ShapeType.AutoShape; unregistered codes up to 202 return
    /// ShapeType's zero value.
    /// </summary>
    private static SpreadsheetGear.Shapes.ShapeType 븹(sg_팦.뻈 A_0) => (int)(byte)A_0 < sg_팦.bvp.Length ? sg_팦.bvp[(int)(byte)A_0] : SpreadsheetGear.Shapes.ShapeType.AutoShape;
}
