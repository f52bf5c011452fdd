/// <summary>
/// Draws arrowheads for lines and connectors. An ArrowheadRenderer holds one head's style and size
/// enums plus a tip and tail point. The constructor or Reset sets the style and sizes, and
/// SetPoints stores the points and derives the rotation angle. Only after that can Draw size the
/// head from the pen width, lay out its outline facing along the tail-to-tip direction, rotate it
/// about the tip and fill or stroke it, optionally stroking the line first. The nested
/// LineArrowheads keeps begin and end renderers for one line shape, assigns them diagonal corners
/// of the shape's bounds according to its flip flags, and computes the shortened line bounds and
/// the margin the heads need.
/// </summary>
internal class ArrowheadRenderer {
    /// <summary>
    /// Chooses both the outline built in GetPoints and how Draw paints it. None draws no head, and
    /// None, Diamond and Oval also let the line run all the way to the tip instead of shortening
    /// it.
    /// </summary>
    private SpreadsheetGear.Shapes.ArrowheadStyle style;

    /// <summary>
    /// Scales headWidth in CalculateSize: Narrow gives 2, Wide gives 5, and any other value gives 3
    /// times the line width.
    /// </summary>
    private SpreadsheetGear.Shapes.ArrowheadWidth width;

    /// <summary>
    /// Scales headLength the same way (Short 2, Long 5, otherwise 3), and in ShortenLine it decides
    /// how far the line is pulled back.
    /// </summary>
    private SpreadsheetGear.Shapes.ArrowheadLength length;

    /// <summary>
    /// Start of the drawn line and the reference for the head's direction. It is set together with
    /// tip through SetPoints so that angle stays in step with both points.
    /// </summary>
    private sg_쩢 tail;

    /// <summary>
    /// Point the head is anchored on. Polygon outlines are laid out relative to it, the oval and
    /// diamond are centered on it, and all rotation is about it.
    /// </summary>
    private sg_쩢 tip;

    /// <summary>
    /// Rotation in degrees from CalculateAngle, applied by RotatePoints to polygon heads and by
    /// RotateTransform to the oval.
    /// </summary>
    private double angle;

    /// <summary>
    /// When true, Draw also strokes the line from tail toward tip before painting the head.
    /// </summary>
    private bool drawLine;

    /// <summary>
    /// Together with offsetX, a translation applied to the line and to polygon heads in Draw, and
    /// only when nonzero. In this class it is set only by CreateConnectorArrow.
    /// </summary>
    private int offsetY;

    private int offsetX;

    /// <summary>
    /// When true, CalculateSize raises the line width to at least the value returned by
    /// device.비(2d) before applying the size factors.
    /// </summary>
    private bool useMinimumSize;

    [System.Runtime.CompilerServices.SpecialName]
    private SpreadsheetGear.Shapes.ArrowheadStyle GetStyle()
    {
        return this.style;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetStyle(SpreadsheetGear.Shapes.ArrowheadStyle value)
    {
        this.style = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private SpreadsheetGear.Shapes.ArrowheadWidth GetWidth()
    {
        return this.width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetWidth(SpreadsheetGear.Shapes.ArrowheadWidth value)
    {
        this.width = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private SpreadsheetGear.Shapes.ArrowheadLength GetLength()
    {
        return this.length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetLength(SpreadsheetGear.Shapes.ArrowheadLength value)
    {
        this.length = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private sg_쩢 GetTail()
    {
        return this.tail;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetTail(sg_쩢 value)
    {
        this.tail = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private sg_쩢 GetTip()
    {
        return this.tip;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetTip(sg_쩢 value)
    {
        this.tip = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private double GetAngle()
    {
        return this.angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetAngle(double value)
    {
        this.angle = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool GetDrawLine()
    {
        return this.drawLine;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetDrawLine(bool value)
    {
        this.drawLine = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private int GetOffsetY()
    {
        return this.offsetY;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetOffsetY(int value)
    {
        this.offsetY = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private int GetOffsetX()
    {
        return this.offsetX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetOffsetX(int value)
    {
        this.offsetX = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool GetUseMinimumSize()
    {
        return this.useMinimumSize;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetUseMinimumSize(bool value)
    {
        this.useMinimumSize = value;
    }

    internal ArrowheadRenderer(SpreadsheetGear.Shapes.ArrowheadStyle arrowStyle, SpreadsheetGear.Shapes.ArrowheadWidth arrowWidth, SpreadsheetGear.Shapes.ArrowheadLength arrowLength, bool withLine, bool withMinimumSize)
    {
        this.Reset(arrowStyle, arrowWidth, arrowLength, withLine, withMinimumSize);
    }

    /// <summary>
    /// Replaces style, sizes and the two flags but keeps the current points, angle and offsets.
    /// SetPoints must follow before Draw whenever the geometry has changed.
    /// </summary>
    internal void Reset(SpreadsheetGear.Shapes.ArrowheadStyle arrowStyle, SpreadsheetGear.Shapes.ArrowheadWidth arrowWidth, SpreadsheetGear.Shapes.ArrowheadLength arrowLength, bool withLine, bool withMinimumSize)
    {
        this.SetStyle(arrowStyle);
        this.SetWidth(arrowWidth);
        this.SetLength(arrowLength);
        SetDrawLine(withLine);
        this.SetUseMinimumSize(withMinimumSize);
    }

    internal void SetPoints(sg_쩢 tipPoint, sg_쩢 tailPoint)
    {
        this.SetTip(tipPoint);
        SetTail(tailPoint);
        // The angle is recomputed here so tip, tail and angle are always replaced as one set; Draw
        // reads all three.
        this.SetAngle(this.CalculateAngle(GetTip(), GetTail()));
    }

    /// <summary>
    /// Paints the optional line and then the head from the state left by the last SetPoints. The
    /// polygon styles get their outline from GetPoints, Oval builds an ellipse here, and every
    /// other style draws no head.
    /// </summary>
    internal void Draw(sg_짞 graphics, ShapeBrush brush, sg_쩗 pen)
    {
        if (GetDrawLine())
        {
            sg_짓 linePath = graphics.GetPath();

            try
            {
                // Paired with 븹 in the finally block, so that call runs and the path is disposed
                // even when drawing throws.
                graphics.비();
                sg_쩢 lineEnd;
                // Pointed styles stop the line short of the tip by ShortenLine, using the pen
                // width truncated to int. None, Diamond and Oval let the line reach the tip.
                switch (GetStyle())
                {
                    case SpreadsheetGear.Shapes.ArrowheadStyle.None:
                    case SpreadsheetGear.Shapes.ArrowheadStyle.Diamond:
                    case SpreadsheetGear.Shapes.ArrowheadStyle.Oval:
                        lineEnd = GetTip();
                        break;
                    default:
                        lineEnd = ArrowheadRenderer.LineArrowheads.ShortenLine(GetTip(), GetTail(), (int)pen.get_Width(), this);
                        break;
                }
                linePath.AddLine(GetTail(), lineEnd);
                // Translation is applied only when an offset is set, as CreateConnectorArrow does.
                if (GetOffsetX() != 0 || GetOffsetY() != 0)
                {
                    linePath.TranslateTransform(GetOffsetX(), GetOffsetY());
                }
                graphics.Path(brush, pen, linePath);
            }
            finally
            {
                graphics.븹();
                linePath.Dispose();
            }
        }

        sg_짓 headPath = graphics.GetPath();

        try
        {
            // Same pairing with 븹 in finally as for the line path above.
            graphics.비();

            int headWidth;
            // GetPoints returns headWidth and headLength even for Oval, whose points array is
            // null; the ellipse below uses those sizes.
            sg_쩢[] points = this.GetPoints(graphics, pen, out headWidth, out int headLength);
            switch (GetStyle())
            {
                case SpreadsheetGear.Shapes.ArrowheadStyle.Triangle:
                case SpreadsheetGear.Shapes.ArrowheadStyle.Open:
                case SpreadsheetGear.Shapes.ArrowheadStyle.Stealth:
                case SpreadsheetGear.Shapes.ArrowheadStyle.Diamond:
                    bool closed;
                    // Open is the only one of these four styles left unclosed. It is stroked with
                    // the pen and no brush, while the closed outlines are filled with the brush
                    // and drawn without the pen.
                    closed = !(GetStyle() == SpreadsheetGear.Shapes.ArrowheadStyle.Open);
                    headPath.AddLines(points, closed);
                    if (GetOffsetX() != 0 || GetOffsetY() != 0)
                    {
                        headPath.TranslateTransform(GetOffsetX(), GetOffsetY());
                    }
                    if (closed)
                    {
                        graphics.Path(brush, null, headPath);
                    }
                    else
                    {
                        graphics.Path(null, pen, headPath);
                    }
                    // Returning inside try still runs the finally block.
                    return;
                case SpreadsheetGear.Shapes.ArrowheadStyle.Oval:
                    break;
                // None and any other unlisted style draw no head.
                default:
                    return;
            }

            // The ellipse is centered on the tip, with headWidth on one axis and headLength on the
            // other. It is then turned by angle about that same center.
            int centerX = GetTip().빏();
            int centerY = GetTip().비();
            int halfWidth = headWidth / 2;
            int halfLength = headLength / 2;
            headPath.AddEllipse(new sg_쪃(centerX - halfWidth, centerY - halfLength, headWidth, headLength));
            headPath.RotateTransform(this.GetAngle(), centerX, centerY);
            graphics.Path(brush, null, headPath);
        }
        finally
        {
            graphics.븹();
            headPath.Dispose();
        }
    }

    /// <summary>
    /// Forwards the pen width and graphics.뺧() to CalculateSize. LineArrowheads.InflateBounds also
    /// calls this, without any points having been set.
    /// </summary>
    private void GetSize(sg_짞 graphics, sg_쩗 pen, out int headWidth, out int headLength)
    {
        this.CalculateSize(graphics.뺧(), this.GetWidth(), this.GetLength(), (double)pen.get_Width(), out headWidth, out headLength);
    }

    /// <summary>
    /// Example with useMinimumSize false, Medium width, Long length and a 1.5 pen: 3 × 1.5 = 4.5
    /// rounds to 4, and 5 × 1.5 = 7.5 rounds to 8, because Math.Round sends midpoints to the even
    /// integer.
    /// </summary>
    private void CalculateSize(sg_즽 device, SpreadsheetGear.Shapes.ArrowheadWidth arrowWidth, SpreadsheetGear.Shapes.ArrowheadLength arrowLength, double lineWidth, out int headWidth, out int headLength)
    {
        double widthFactor;
        switch (arrowWidth)
        {
            case SpreadsheetGear.Shapes.ArrowheadWidth.Narrow:
                widthFactor = 2d;
                break;
            case SpreadsheetGear.Shapes.ArrowheadWidth.Wide:
                widthFactor = 5d;
                break;
            default:
                widthFactor = 3d;
                break;
        }

        double lengthFactor;
        switch (arrowLength)
        {
            case SpreadsheetGear.Shapes.ArrowheadLength.Short:
                lengthFactor = 2d;
                break;
            case SpreadsheetGear.Shapes.ArrowheadLength.Long:
                lengthFactor = 5d;
                break;
            default:
                lengthFactor = 3d;
                break;
        }

        // The floor comes from device.비(2d); if the pen's own width is larger, that width is used
        // instead.
        if (this.GetUseMinimumSize())
        {
            lineWidth = System.Math.Max(lineWidth, (double)device.비(2d));
        }

        headWidth = (int)System.Math.Round(widthFactor * lineWidth);
        headLength = (int)System.Math.Round(lengthFactor * lineWidth);
    }

    /// <summary>
    /// Lays out the head unrotated, with the tip at tipX, tipY and the base headLength away in the
    /// +tipY direction, then rotates every point about the tip by angle. It returns null for Oval,
    /// None and other styles, which Draw handles without points.
    /// </summary>
    private sg_쩢[] GetPoints(sg_짞 graphics, sg_쩗 pen, out int headWidth, out int headLength)
    {
        this.GetSize(graphics, pen, out headWidth, out headLength);

        int tipX = this.GetTip().빏();
        int tipY = this.GetTip().비();
        sg_쩢[] points;
        switch (this.GetStyle())
        {
            case SpreadsheetGear.Shapes.ArrowheadStyle.Triangle:
                {
                    // The base corners sit halfWidth to each side of the tip. Integer division
                    // drops the odd unit, so a headWidth of 7 gives corners 3 to the left and 3 to
                    // the right.
                    int halfWidth = headWidth / 2;
                    points = new sg_쩢[]
                    {
                        new sg_쩢(tipX - halfWidth, tipY + headLength),
                        this.GetTip(),
                        new sg_쩢(tipX + halfWidth, tipY + headLength)
                    };
                    break;
                }
            case SpreadsheetGear.Shapes.ArrowheadStyle.Open:
                {
                    // Open uses headWidth / 1.75, truncated, as its spread. This is slightly wider
                    // than Triangle's halfWidth: a headWidth of 9 gives 5 instead of 4.
                    int spread = (int)(headWidth / 1.75);
                    points = new sg_쩢[]
                    {
                        new sg_쩢(tipX - spread, tipY + headLength),
                        this.GetTip(),
                        new sg_쩢(tipX + spread, tipY + headLength)
                    };
                    // For pens wider than 2, each of the three points is passed through 븹 with its
                    // 비 value plus penWidth - 1 before rotation; a penWidth of 4 adds 3. Pens of 2
                    // or less leave the points as built.
                    int penWidth = (int)pen.get_Width();
                    if (penWidth > 2)
                    {
                        for (int i = 0; i < points.Length; i++)
                        {
                            points[i].븹(points[i].비() + penWidth - 1);
                        }
                    }
                    break;
                }
            case SpreadsheetGear.Shapes.ArrowheadStyle.Stealth:
                {
                    int halfWidth = headWidth / 2;
                    // A fourth point on the center line, at 67% of headLength truncated, cuts a
                    // notch into the base; a headLength of 10 puts it 6 from the tip.
                    points = new sg_쩢[]
                    {
                        new sg_쩢(tipX - halfWidth, tipY + headLength),
                        this.GetTip(),
                        new sg_쩢(tipX + halfWidth, tipY + headLength),
                        new sg_쩢(tipX, tipY + (int)(headLength * 0.67))
                    };
                    break;
                }
            case SpreadsheetGear.Shapes.ArrowheadStyle.Diamond:
                {
                    // Unlike the other polygons, the diamond is centered on the tip. Its four
                    // vertices lie halfLength before and behind the tip and halfWidth to each
                    // side.
                    int halfWidth = headWidth / 2;
                    int halfLength = headLength / 2;
                    points = new sg_쩢[]
                    {
                        new sg_쩢(tipX, tipY + halfLength),
                        new sg_쩢(tipX - halfWidth, tipY),
                        new sg_쩢(tipX, tipY - halfLength),
                        new sg_쩢(tipX + halfWidth, tipY)
                    };
                    break;
                }
            default:
                points = null;
                break;
        }

        if (points != null)
        {
            // Rotating about the tip keeps the tip fixed while the base turns to face the tail.
            ArrowheadRenderer.RotatePoints(points, this.GetTip(), this.GetAngle());
        }

        return points;
    }

    /// <summary>
    /// Rotates each point about center by degrees with the standard 2D rotation formulas,
    /// truncating the results to int. An angle of 0 or 360 returns early, and a point equal to
    /// center is left unchanged.
    /// </summary>
    private static void RotatePoints(sg_쩢[] points, sg_쩢 center, double degrees)
    {
        if (degrees == 0d || degrees == 360d)
        {
            return;
        }

        // 0.017453292519943295 is π/180, the degrees-to-radians factor.
        double radians = degrees * 0.017453292519943295d;
        double cos = System.Math.Cos(radians);
        double sin = System.Math.Sin(radians);
        for (int i = 0; i < points.Length; i++)
        {
            sg_쩢 point = points[i];
            if (!center.Equals(point))
            {
                int pointX = point.빏();
                int pointY = point.비();
                int centerX = center.빏();
                int centerY = center.비();
                // Example at 90 degrees: cos is about 6e-17 and sin is 1. A point whose offsets
                // from center are 0 and 10 yields centerX - 10 as the first value and centerY as
                // the second, because the tiny cos term truncates away. The first value goes to 비
                // and the second to 븹.
                point.비((int)(cos * (pointX - centerX) - sin * (pointY - centerY) + centerX));
                point.븹((int)(sin * (pointX - centerX) + cos * (pointY - centerY) + centerY));
                points[i] = point;
            }
        }
    }

    /// <summary>
    /// Derives the head's rotation in degrees from the tip and tail. The axis cases return 0, 90,
    /// 180 or 270 directly. Otherwise the Atan2 angle is combined with 90 or 270 according to which
    /// side of the tail the tip lies on in each coordinate.
    /// </summary>
    private double CalculateAngle(sg_쩢 tipPoint, sg_쩢 tailPoint)
    {
        float dx = sg_뻈.빥(tipPoint.빏() - tailPoint.빏());
        float dy = sg_뻈.빥(tipPoint.비() - tailPoint.비());
        double result;
        // When dx is zero, the result is 180 if the tip's 비 value exceeds the tail's, and 0
        // otherwise.
        if (dx == 0f)
        {
            if (tipPoint.비() > tailPoint.비())
            {
                result = 180d;
            }
            else
            {
                result = 0d;
            }
        }
        else if (dy == 0f)
        {
            // When dy is zero, a tip lying beyond the tail in 빏 gives 90, and anything else gives
            // 270.
            if (tipPoint.빏() > tailPoint.빏())
            {
                result = 90d;
            }
            else
            {
                result = 270d;
            }
        }
        else
        {
            // Math.Atan2 returns radians between -π and π; multiplying by 180 / π turns that into
            // degrees before the offsets below.
            result = System.Math.Atan2(dy, dx) * 180d / 3.141592653589793;
            // The four branches cover the strict combinations of the tip lying before or beyond
            // the tail in 빏 and 비, giving 270 + result, 90 + result, 270 - result and 90 - result.
            // If none of them matches, the raw Atan2 degrees are returned.
            if (tipPoint.빏() < tailPoint.빏() && tipPoint.비() < tailPoint.비())
            {
                result = 270d + result;
            }
            else if (tipPoint.빏() > tailPoint.빏() && tipPoint.비() > tailPoint.비())
            {
                result = 90d + result;
            }
            else if (tipPoint.빏() < tailPoint.빏() && tipPoint.비() > tailPoint.비())
            {
                result = 270d - result;
            }
            else if (tipPoint.빏() > tailPoint.빏() && tipPoint.비() < tailPoint.비())
            {
                result = 90d - result;
            }
        }

        return result;
    }

    /// <summary>
    /// Manages both heads of one line shape, whose line runs corner to corner across a rectangle
    /// built in shape-local values that start at 0, 0.
    /// </summary>
    internal class LineArrowheads
    {
        /// <summary>
        /// Null when the format's style is None; every method here that uses a head checks for null
        /// first.
        /// </summary>
        private ArrowheadRenderer beginArrowhead;

        private ArrowheadRenderer endArrowhead;

        /// <summary>
        /// Together with flipVertical, chooses which pair of opposite corners are the begin and end
        /// points. GetLineBounds and GetEndPoint repeat the same four-way mapping, and the two
        /// copies must stay identical.
        /// </summary>
        private bool flipHorizontal;

        private bool flipVertical;

        /// <summary>
        /// The four corners are built in Reset from 0 and the bounds' 빻 and 빰 values, and are
        /// compared by identity of value in GetOppositeCorner.
        /// </summary>
        private sg_쩢 topLeft;

        private sg_쩢 topRight;

        private sg_쩢 bottomLeft;

        private sg_쩢 bottomRight;

        /// <summary>
        /// Value of shape.뾙() read in Reset; later changes to the shape are seen only after Reset
        /// runs again.
        /// </summary>
        private sg_쪃 bounds;

        [System.Runtime.CompilerServices.SpecialName]
        private bool GetFlipHorizontal()
        {
            return this.flipHorizontal;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetFlipHorizontal(bool value)
        {
            this.flipHorizontal = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private bool GetFlipVertical()
        {
            return this.flipVertical;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetFlipVertical(bool value)
        {
            this.flipVertical = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private sg_쩢 GetTopLeft()
        {
            return this.topLeft;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetTopLeft(sg_쩢 value)
        {
            this.topLeft = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private sg_쩢 GetTopRight()
        {
            return this.topRight;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetTopRight(sg_쩢 value)
        {
            this.topRight = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private sg_쩢 GetBottomLeft()
        {
            return this.bottomLeft;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetBottomLeft(sg_쩢 value)
        {
            this.bottomLeft = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private sg_쩢 GetBottomRight()
        {
            return this.bottomRight;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetBottomRight(sg_쩢 value)
        {
            this.bottomRight = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private sg_쪃 GetBounds()
        {
            return this.bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetBounds(sg_쪃 value)
        {
            this.bounds = value;
        }

        internal LineArrowheads(sg_쬳 shape, SpreadsheetGear.Shapes.ILineFormat lineFormat)
        {
            this.Reset(shape, lineFormat);
        }

        /// <summary>
        /// Rebuilds both renderers from the line format with drawLine false, since only heads are
        /// drawn here, and useMinimumSize true. It then rereads the flips and bounds. New renderers
        /// are allocated on every call.
        /// </summary>
        internal void Reset(sg_쬳 shape, SpreadsheetGear.Shapes.ILineFormat lineFormat)
        {
            if (lineFormat.BeginArrowheadStyle != SpreadsheetGear.Shapes.ArrowheadStyle.None)
            {
                this.beginArrowhead = new ArrowheadRenderer(lineFormat.BeginArrowheadStyle, lineFormat.BeginArrowheadWidth, lineFormat.BeginArrowheadLength, false, true);
            }
            else
            {
                this.beginArrowhead = null;
            }
            if (lineFormat.EndArrowheadStyle != SpreadsheetGear.Shapes.ArrowheadStyle.None)
            {
                this.endArrowhead = new ArrowheadRenderer(lineFormat.EndArrowheadStyle, lineFormat.EndArrowheadWidth, lineFormat.EndArrowheadLength, false, true);
            }
            else
            {
                this.endArrowhead = null;
            }
            this.SetFlipHorizontal(shape.뽁());
            this.SetFlipVertical(shape.빏());
            this.SetBounds(shape.뾙());
            this.SetTopLeft(new sg_쩢(0, 0));
            this.SetTopRight(new sg_쩢(this.GetBounds().빻(), 0));
            this.SetBottomLeft(new sg_쩢(0, this.GetBounds().빰()));
            this.SetBottomRight(new sg_쩢(this.GetBounds().빻(), this.GetBounds().빰()));
        }

        /// <summary>
        /// Reuses existing when one is given, avoiding an allocation, and otherwise creates a new
        /// instance. In both cases the result reflects the current shape and format.
        /// </summary>
        internal static ArrowheadRenderer.LineArrowheads Create(sg_쬳 shape, SpreadsheetGear.Shapes.ILineFormat lineFormat, ArrowheadRenderer.LineArrowheads existing)
        {
            if (existing != null)
            {
                existing.Reset(shape, lineFormat);
            }
            else
            {
                existing = new ArrowheadRenderer.LineArrowheads(shape, lineFormat);
            }
            return existing;
        }

        /// <summary>
        /// Builds a fixed Triangle head (Medium width, Short length) that also draws its line and
        /// uses the minimum size. It points from the nearest bounds corner toward the target point
        /// and stores the offsets that Draw translates by. shape.왘() must be non-null, because
        /// GetTargetPoint dereferences it.
        /// </summary>
        internal static ArrowheadRenderer CreateConnectorArrow(sg_쬳 shape, ArrowheadRenderer existing, int offsetX, int offsetY)
        {
            if (existing != null)
            {
                existing.Reset(SpreadsheetGear.Shapes.ArrowheadStyle.Triangle, SpreadsheetGear.Shapes.ArrowheadWidth.Medium, SpreadsheetGear.Shapes.ArrowheadLength.Short, true, true);
            }
            else
            {
                existing = new ArrowheadRenderer(SpreadsheetGear.Shapes.ArrowheadStyle.Triangle, SpreadsheetGear.Shapes.ArrowheadWidth.Medium, SpreadsheetGear.Shapes.ArrowheadLength.Short, true, true);
            }
            sg_쩢 target = ArrowheadRenderer.LineArrowheads.GetTargetPoint(shape);
            sg_쩢 corner = ArrowheadRenderer.LineArrowheads.GetNearestCorner(shape, target);
            // SetPoints must run after Reset so the angle is recomputed for the new target and
            // corner.
            existing.SetPoints(target, corner);
            existing.SetOffsetX(offsetX);
            existing.SetOffsetY(offsetY);
            return existing;
        }

        /// <summary>
        /// Returns one of three points built from the shape's bound values. It gives 빚, 비 when
        /// targetX exceeds 뺑 and targetY exceeds 비; 빚, 뺆 when only targetX exceeds 뺑; and 뺑, 뺆
        /// otherwise, whatever targetY is.
        /// </summary>
        private static sg_쩢 GetNearestCorner(sg_쬳 shape, sg_쩢 target)
        {
            sg_쪃 shapeBounds = shape.뾙();
            int x;
            int y;
            int targetX = target.빏();
            int targetY = target.비();
            if (shapeBounds.뺑() < targetX)
            {
                if (shapeBounds.비() < targetY)
                {
                    x = shapeBounds.빚();
                    y = shapeBounds.비();
                }
                else
                {
                    x = shapeBounds.빚();
                    y = shapeBounds.뺆();
                }
            }
            else
            {
                x = shapeBounds.뺑();
                y = shapeBounds.뺆();
            }
            return new sg_쩢(x, y);
        }

        /// <summary>
        /// Computes the rectangle the line occupies after pulling back ends that carry a pointed
        /// head. Oval, Diamond and missing heads leave their corner in place; other styles move the
        /// begin or end corner toward its opposite corner by ShortenLine with lineWidth.
        /// </summary>
        internal sg_쪃 GetLineBounds(double lineWidth)
        {
            sg_쩢 topLeftPoint = this.GetTopLeft();
            sg_쩢 topRightPoint = this.GetTopRight();
            sg_쩢 bottomRightPoint = this.GetBottomRight();
            sg_쩢 bottomLeftPoint = this.GetBottomLeft();
            bool shortenBegin = this.beginArrowhead != null && this.beginArrowhead.GetStyle() != SpreadsheetGear.Shapes.ArrowheadStyle.Oval && this.beginArrowhead.GetStyle() != SpreadsheetGear.Shapes.ArrowheadStyle.Diamond;
            bool shortenEnd = this.endArrowhead != null && this.endArrowhead.GetStyle() != SpreadsheetGear.Shapes.ArrowheadStyle.Oval && this.endArrowhead.GetStyle() != SpreadsheetGear.Shapes.ArrowheadStyle.Diamond;
            // No flip puts begin at topLeft and end at bottomRight. A horizontal flip uses
            // topRight and bottomLeft, a vertical flip bottomLeft and topRight, and both flips
            // bottomRight and topLeft.
            if (this.GetFlipHorizontal() && this.GetFlipVertical())
            {
                if (shortenBegin)
                {
                    bottomRightPoint = ArrowheadRenderer.LineArrowheads.ShortenLine(this.GetBottomRight(), this.GetTopLeft(), lineWidth, this.beginArrowhead);
                }
                if (shortenEnd)
                {
                    topLeftPoint = ArrowheadRenderer.LineArrowheads.ShortenLine(this.GetTopLeft(), this.GetBottomRight(), lineWidth, this.endArrowhead);
                }
            }
            else if (this.GetFlipHorizontal())
            {
                if (shortenBegin)
                {
                    topRightPoint = ArrowheadRenderer.LineArrowheads.ShortenLine(this.GetTopRight(), this.GetBottomLeft(), lineWidth, this.beginArrowhead);
                }
                if (shortenEnd)
                {
                    bottomLeftPoint = ArrowheadRenderer.LineArrowheads.ShortenLine(this.GetBottomLeft(), this.GetTopRight(), lineWidth, this.endArrowhead);
                }
            }
            else if (this.GetFlipVertical())
            {
                if (shortenBegin)
                {
                    bottomLeftPoint = ArrowheadRenderer.LineArrowheads.ShortenLine(this.GetBottomLeft(), this.GetTopRight(), lineWidth, this.beginArrowhead);
                }
                if (shortenEnd)
                {
                    topRightPoint = ArrowheadRenderer.LineArrowheads.ShortenLine(this.GetTopRight(), this.GetBottomLeft(), lineWidth, this.endArrowhead);
                }
            }
            else
            {
                if (shortenBegin)
                {
                    topLeftPoint = ArrowheadRenderer.LineArrowheads.ShortenLine(this.GetTopLeft(), this.GetBottomRight(), lineWidth, this.beginArrowhead);
                }
                if (shortenEnd)
                {
                    bottomRightPoint = ArrowheadRenderer.LineArrowheads.ShortenLine(this.GetBottomRight(), this.GetTopLeft(), lineWidth, this.endArrowhead);
                }
            }
            // The adjusted corners are merged pairwise, with Max on the topLeft side and Min on
            // the bottomRight side. A shortened corner, which ShortenLine moves toward its
            // opposite corner, therefore pulls its edges in rather than being overruled by its
            // untouched neighbor.
            int value = System.Math.Max(topLeftPoint.빏(), bottomLeftPoint.빏());
            bottomLeftPoint.비(value);
            topLeftPoint.비(value);
            value = System.Math.Max(topLeftPoint.비(), topRightPoint.비());
            topLeftPoint.븹(value);
            topRightPoint.븹(value);
            value = System.Math.Min(topRightPoint.빏(), bottomRightPoint.빏());
            topRightPoint.비(value);
            bottomRightPoint.비(value);
            value = System.Math.Min(bottomLeftPoint.비(), bottomRightPoint.비());
            bottomLeftPoint.븹(value);
            bottomRightPoint.븹(value);
            // The rectangle is built from topLeftPoint's two values and their differences to
            // topRightPoint and bottomLeftPoint.
            return new sg_쪃(topLeftPoint.빏(), topLeftPoint.비(), topRightPoint.빏() - topLeftPoint.빏(), bottomLeftPoint.비() - topLeftPoint.비());
        }

        /// <summary>
        /// Returns start moved toward toward by distance. Unless the style is Open, the distance is
        /// scaled by head length: Medium doubles it, Long triples it, and Short or other values
        /// keep it. Both moves are truncated to int.
        /// </summary>
        internal static sg_쩢 ShortenLine(sg_쩢 start, sg_쩢 toward, double distance, ArrowheadRenderer arrowhead)
        {
            SpreadsheetGear.Shapes.ArrowheadLength arrowLength = arrowhead.GetLength();
            SpreadsheetGear.Shapes.ArrowheadStyle arrowStyle = arrowhead.GetStyle();
            double moveX = 0d;
            double moveY = 0d;
            // The threshold is checked before scaling, so a distance of 0.8 with a Long head still
            // returns start unmoved.
            if (distance >= 1d)
            {
                if (arrowStyle != SpreadsheetGear.Shapes.ArrowheadStyle.Open)
                {
                    switch (arrowLength)
                    {
                        case SpreadsheetGear.Shapes.ArrowheadLength.Medium:
                            distance *= 2d;
                            break;
                        case SpreadsheetGear.Shapes.ArrowheadLength.Long:
                            distance *= 3d;
                            break;
                    }
                }

                // Example: start values 0 and 0, toward values 30 and 40, distance 2 with a Long
                // non-Open head. The distance becomes 6, lineLength is 50, ratio is 0.12, and the
                // moves 3.6 and 4.8 truncate to 3 and 4.
                double dx = (double)(toward.빏() - start.빏());
                double dy = (double)(toward.비() - start.비());
                double lineLength = System.Math.Sqrt(dx * dx + dy * dy);
                // If start and toward coincide, the moves stay 0 and the result equals start, so
                // there is no division by zero.
                if (lineLength > 0d)
                {
                    double ratio = distance / lineLength;
                    moveX = dx * ratio;
                    moveY = dy * ratio;
                }
            }

            return new sg_쩢(start.빏() + (int)moveX, start.비() + (int)moveY);
        }

        /// <summary>
        /// False whenever shape.왘() is null. Otherwise it is true when the bounds test 뾙().빏 fails
        /// for the point from GetTargetPoint.
        /// </summary>
        internal static bool IsTargetOutside(sg_쬳 shape)
        {
            if (shape.왘() != null)
            {
                sg_쩢 target = ArrowheadRenderer.LineArrowheads.GetTargetPoint(shape);
                return !shape.뾙().빏(target.빏(), target.비());
            }

            return false;
        }

        /// <summary>
        /// Takes the point from shape.왘().븹() and adds 2 to its 비 value. Callers must ensure 왘() is
        /// non-null.
        /// </summary>
        private static sg_쩢 GetTargetPoint(sg_쬳 shape)
        {
            sg_쩢 anchor = shape.왘().븹();
            return new sg_쩢(anchor.빏(), anchor.비() + 2);
        }

        /// <summary>
        /// Passes a margin to area.비 as both arguments: half the larger of the biggest headWidth
        /// and headLength across both heads, plus 1. For example, a begin head of 6 by 9 and an end
        /// head of 10 by 6 give a maximum of 10 and a margin of 6. With no heads the margin is 1,
        /// and with a null pen area is left untouched.
        /// </summary>
        internal void InflateBounds(sg_짞 graphics, sg_쩗 pen, ref sg_쪃 area)
        {
            if (pen != null)
            {
                int maxWidth = 0;
                int maxLength = 0;
                if (this.beginArrowhead != null)
                {
                    this.beginArrowhead.GetSize(graphics, pen, out int headWidth, out int headLength);
                    maxWidth = headWidth;
                    maxLength = headLength;
                }

                if (this.endArrowhead != null)
                {
                    this.endArrowhead.GetSize(graphics, pen, out int headWidth, out int headLength);
                    maxWidth = System.Math.Max(maxWidth, headWidth);
                    maxLength = System.Math.Max(maxLength, headLength);
                }

                int margin = System.Math.Max(maxWidth, maxLength) / 2 + 1;
                area.비(margin, margin);
            }
        }

        /// <summary>
        /// Draws each present head with its tip at its end corner and its tail at the opposite
        /// corner, so the head points outward along the diagonal. The line is not drawn here,
        /// because both renderers have drawLine false, and nothing is drawn when pen is null.
        /// </summary>
        internal void Draw(sg_짞 graphics, ShapeBrush brush, sg_쩗 pen)
        {
            if (pen != null)
            {
                if (this.beginArrowhead != null)
                {
                    sg_쩢 beginPoint = this.GetEndPoint(true);
                    sg_쩢 beginOpposite = this.GetOppositeCorner(beginPoint);
                    this.beginArrowhead.SetPoints(beginPoint, beginOpposite);
                    this.beginArrowhead.Draw(graphics, brush, pen);
                }

                if (this.endArrowhead != null)
                {
                    sg_쩢 endPoint = this.GetEndPoint(false);
                    sg_쩢 endOpposite = this.GetOppositeCorner(endPoint);
                    this.endArrowhead.SetPoints(endPoint, endOpposite);
                    this.endArrowhead.Draw(graphics, brush, pen);
                }
            }
        }

        /// <summary>
        /// isBegin true picks the begin corner and false the end corner, using the same flip
        /// mapping as GetLineBounds.
        /// </summary>
        private sg_쩢 GetEndPoint(bool isBegin)
        {
            if (this.GetFlipHorizontal() && this.GetFlipVertical())
            {
                if (isBegin)
                {
                    return this.GetBottomRight();
                }

                return this.GetTopLeft();
            }
            else if (this.GetFlipHorizontal())
            {
                if (isBegin)
                {
                    return this.GetTopRight();
                }

                return this.GetBottomLeft();
            }
            else if (this.GetFlipVertical())
            {
                if (isBegin)
                {
                    return this.GetBottomLeft();
                }

                return this.GetTopRight();
            }
            else
            {
                if (isBegin)
                {
                    return this.GetTopLeft();
                }
                return this.GetBottomRight();
            }
        }

        /// <summary>
        /// Maps topRight, bottomLeft and bottomRight, compared with the static sg_쩢.비, to their
        /// diagonal opposites. Any other point, topLeft included, yields bottomRight.
        /// </summary>
        private sg_쩢 GetOppositeCorner(sg_쩢 corner)
        {
            if (sg_쩢.비(corner, this.GetTopRight()))
            {
                return this.GetBottomLeft();
            }
            else if (sg_쩢.비(corner, this.GetBottomLeft()))
            {
                return this.GetTopRight();
            }
            else if (sg_쩢.비(corner, this.GetBottomRight()))
            {
                return this.GetTopLeft();
            }
            else
            {
                return this.GetBottomRight();
            }
        }
    }
}
