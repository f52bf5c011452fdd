/// <summary>
/// Holds one chart element's placement as fractions of the chart area. X and Y run from the area's
/// top-left corner and width and height are shares of the area size. It also holds the automatic
/// flags, the overlay flag and any raw layout records read from binary files. Those records stay
/// raw until CheckLayout turns them into fractions.
/// </summary>
internal class ElementLayout
{
    /// <summary>
    /// Indicates whether the element is positioned automatically or has a custom position.
    /// </summary>
    internal SpreadsheetGear.Charts.ChartElementPosition Position
    { get { this.CheckLayout(); return this.IsSpecialCustom ? SpreadsheetGear.Charts.ChartElementPosition.Automatic : SpreadsheetGear.Charts.ChartElementPosition.Custom; } set
    {
        // The value is validated and the chart notified only when it changes, so setting the
        // current value does nothing.
        if (this.Position != value)
        {
            ChartHelper.Validate(value);
            if (value == SpreadsheetGear.Charts.ChartElementPosition.Automatic)
            {
                // Going automatic also clears the manual layout of the extended record, so stale
                // fractions are not written later.
                this.IsSpecialCustom = true;
                this.ClearManual();
            }
            else
                this.IsSpecialCustom = false;
            this.SetStatus((ChartChangeKind)9, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
        }
    } }

    /// <summary>
    /// Height of element in points expressed as a decimal number.
    /// </summary>
    internal double Height
    {
        // Sizes are read against the raw area height, so a zero-height area gives zero here.
        get
        {
            this.CheckFactorsIfNot();
            return this.HeightFactor * this.RealElementHeight;
        }
        set
        {
            // Setting a size first brings the chart layout up to date, so the fraction is based on
            // the current area size.
            this.CheckFactorsIf();
            // The divisor is at least 1 point, which keeps the fraction finite when the area has
            // zero size.
            double ceHeight = this.ChartElementHeight;
            this.HeightFactor = value / ceHeight;
            this.IsSpecialWH = false;
            this.ClearManual();
            // The new fraction is clamped. A height larger than the area therefore reads back as
            // the full area height, not the value assigned.
            this.CheckFactors();
            this.SetStatus((ChartChangeKind)10, ModifyTypeInternal.Layout);
        }
    }

    /// <summary>
    /// Size the plot area to fit the element (include it in the layout); false overlays the element
    /// on the plot area. The XML overlay flag is the inverse.
    /// </summary>
    internal bool IsOverlay
    {
        get
        {
            return this.OverlayFlag;
        }
        set
        {
            // The chart layout is marked clean before the flag changes, so the status change below
            // does the re-layout.
            this.RealArea.CheckWritable();
            this.OverlayFlag = value;
            this.SetStatus((ChartChangeKind)9, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
        }
    }

    /// <summary>
    /// X position of top-left corner of element in points.
    /// </summary>
    internal double OffsetX
    {
        get
        {
            this.CheckFactorsIfNot();
            // The fraction is measured from the chart's own origin, so the area's left edge is
            // subtracted to give an offset inside the area.
            return this.XFactor * this.RealElementWidth - this.ChartElementReal.GetHorizontalPadding();
        }
        set
        {
            this.CheckFactorsIf();
            double ceWidth = this.ChartElementWidth;
            double delta = this.ChartElementReal.GetHorizontalPadding();
            // Example: area width 400 and left edge 10. Setting 90 gives (90 + 10) / 400 = 0.25,
            // and the getter returns 0.25 * 400 - 10 = 90.
            this.XFactor = value / ceWidth;
            // The left edge is added back so this matches the subtraction in the getter.
            this.XFactor += delta / ceWidth;
            this.IsSpecialXY = false;
            this.ClearManual();
            this.CheckFactors();
            this.SetStatus((ChartChangeKind)10, ModifyTypeInternal.Layout);
        }
    }

    /// <summary>
    /// Y position of top-left corner of element in points.
    /// </summary>
    internal double OffsetY
    {
        get
        {
            this.CheckFactorsIfNot();
            return this.YFactor * this.RealElementHeight - this.ChartElementReal.GetVerticalPadding();
        }
        set
        {
            this.CheckFactorsIf();
            double ceHeight = this.ChartElementHeight;
            double delta = this.ChartElementReal.GetVerticalPadding();
            // Same as OffsetX on the vertical axis. The area's top edge is added so the getter's
            // subtraction returns the value assigned.
            this.YFactor = value / ceHeight;
            this.YFactor += delta / ceHeight;
            this.IsSpecialXY = false;
            this.ClearManual();
            this.CheckFactors();
            this.SetStatus((ChartChangeKind)10, ModifyTypeInternal.Layout);
        }
    }

    /// <summary>
    /// Width of element in points expressed as a decimal number.
    /// </summary>
    internal double Width
    {
        get
        {
            this.CheckFactorsIfNot();
            return this.WidthFactor * this.RealElementWidth;
        }
        set
        {
            this.CheckFactorsIf();
            double ceWidth = this.ChartElementWidth;
            this.WidthFactor = value / ceWidth;
            this.IsSpecialWH = false;
            this.ClearManual();
            this.CheckFactors();
            this.SetStatus((ChartChangeKind)10, ModifyTypeInternal.Layout);
        }
    }

    /// <summary>
    /// Indicates whether the outer layout record has been read for the element.
    /// </summary>
    internal bool HasOuterCache
    {
        get
        {
            return null != this.PosXY;
        }
    }

    /// <summary>
    /// Indicates whether the inner layout record has been read for the element.
    /// </summary>
    internal bool HasInnerCache
    {
        get
        {
            return null != this.PosWH;
        }
    }

    /// <summary>
    /// Indicates whether any layout record has been read for the element.
    /// </summary>
    internal bool IsPositionValid
    {
        get
        {
            return this.HasOuterCache || this.HasInnerCache;
        }
    }

    internal bool IsChartElementExPresent
    {
        get
        {
            return null != this.recEx;
        }
    }

    internal bool OverlayFlag
    {
        get
        {
            return this.eleIsOvr;
        }
        set
        {
            this.eleIsOvr = value;
        }
    }

    /// <summary>
    /// Indicates whether both the X,Y position and the size are automatic.
    /// </summary>
    internal bool IsSpecialCustom
    {
        get
        {
            return this.IsSpecialXY && this.IsSpecialWH;
        }
        set
        {
            this.IsSpecialXY = this.IsSpecialWH = value;
        }
    }

    /// <summary>
    /// Indicates whether the X,Y position is automatic.
    /// </summary>
    internal bool IsSpecialXY
    {
        get
        {
            return this.eleIsSpcXY;
        }
        set
        {
            this.eleIsSpcXY = value;
        }
    }

    /// <summary>
    /// Indicates whether the width and height are automatic.
    /// </summary>
    internal bool IsSpecialWH
    {
        get
        {
            return this.eleIsSpcWH;
        }
         set
        {
            this.eleIsSpcWH = value;
        }
    }

    /// <summary>
    /// Indicates whether the X and Y factors are both zero.
    /// </summary>
    internal bool IsDefaultXY
    {
        get
        {
            return this.XFactor == 0 && this.YFactor == 0;
        }
    }

    /// <summary>
    /// Indicates whether the width and height factors are both zero.
    /// </summary>
    internal bool IsDefaultWH
    {
        get
        {
            return this.WidthFactor == 0 && this.HeightFactor == 0;
        }
    }

    internal bool IsCustom
    {
        get
        {
            bool b = false;
            if (this.IsSpecialXY)
                b |= this.IsDefaultXY || this.recEx.IsDefaultXY;
            else if (!this.IsInnerTarget)
                b |= this.IsDefaultXY;
            else
                b |= this.recEx.IsDefaultXY;
            if (this.IsSpecialWH)
                b |= this.IsDefaultWH || this.recEx.IsDefaultWH;
            else if (!this.IsInnerTarget)
                b |= this.IsDefaultWH;
            else
                b |= this.recEx.IsDefaultWH;
            return b;
        }
    }

    internal bool IsInnerTarget
    {
        get
        {
            return this.layoutTarget == LayoutTargetType.Inner;
        }
    }

    internal ElementLayout ChartElementManualLayout
    {
        get
        {
            return this.recEx;
        }
    }

    internal LayoutTargetType LayoutTarget
    {
        get
        {
            return this.layoutTarget;
        }
        set
        {
            this.layoutTarget = value;
        }
    }

    /// <summary>
    /// Scaled X position of top-left corner of element.  
    /// </summary>
    internal double XFactor
    {
        get
        {
            return this.xFactor;
        }
        set
        {
            this.xFactor = value;
        }
    }

    /// <summary>
    /// Scaled Y position of top-left corner of element.  
    /// </summary>
    internal double YFactor
    {
        get
        {
            return this.yFactor;
        }
        set
        {
            this.yFactor = value;
        }
    }

    /// <summary>
    /// Width of element as a decimal number, scaled by ChartElementWidth.
    /// </summary>
    internal double WidthFactor
    {
        get
        {
            return this.widthFactor;
        }
        set
        {
            this.widthFactor = value;
        }
    }

    /// <summary>
    /// Height of element as a decimal number, scaled by ChartElementHeight.
    /// </summary>
    internal double HeightFactor
    {
        get
        {
            return this.heightFactor;
        }
        set
        {
            this.heightFactor = value;
        }
    }

    /// <summary>
    /// Limit width and height factors to be in the range of 0 to 1 and also limit the x and y factors to be greater than zero and 
    /// the sum of each with the matching size factor to be 1 or less.
    /// </summary>
    internal void CheckFactors()
    {
        // Sizes are clamped before positions because each position limit uses 1 minus the matching
        // size. Example: width 0.7 and X 0.5 give X = 0.3.
        this.WidthFactor = System.Math.Min(this.WidthFactor, 1.0);
        this.WidthFactor = System.Math.Max(this.WidthFactor, 0.0);
        this.HeightFactor = System.Math.Min(this.HeightFactor, 1.0);
        this.HeightFactor = System.Math.Max(this.HeightFactor, 0.0);
        // Positions in factor mode are offsets and are left unclamped. Only edge-mode positions must
        // keep the element inside the area.
        if (this.xMode == ManualLayoutMode.Edge)
        {
            this.XFactor = System.Math.Min(this.XFactor, 1.0 - this.WidthFactor);
            this.XFactor = System.Math.Max(this.XFactor, 0.0);
        }
        if (this.yMode == ManualLayoutMode.Edge)
        {
            this.YFactor = System.Math.Min(this.YFactor, 1.0 - this.HeightFactor);
            this.YFactor = System.Math.Max(this.YFactor, 0.0);
        }
    }

    internal void CopyFrom(ElementLayout src)
    {
        this.OverlayFlag = src.OverlayFlag;
        this.IsSpecialXY = src.IsSpecialXY;
        this.IsSpecialWH = src.IsSpecialWH;
        this.XFactor = src.XFactor;
        this.YFactor = src.YFactor;
        this.HeightFactor = src.HeightFactor;
        this.WidthFactor = src.WidthFactor;
        this.xMode = src.xMode;
        this.yMode = src.yMode;
        this.layoutTarget = src.layoutTarget;
        // Caches the source lacks are set to null so no stale record of this object survives the
        // copy.
        if (src.HasOuterCache)
            this.GetPosXY().CopyFrom(src.PosXY);
        else
            this.PosXY = null;
        if (src.HasInnerCache)
            this.GetPosWH().CopyFrom(src.PosWH);
        else
            this.PosWH = null;
        if (src.IsChartElementExPresent)
            this.CreateChartElementEx().CopyFrom(src.recEx);
        else
            this.recEx = null;
    }

    /// <summary>
    /// Whether two layouts hold the same settings: the fields CopyFrom copies (overlay and special
    /// flags, modes, target, the four factors) and the extended record, if any. The position caches
    /// are render state and are not compared.
    /// </summary>
    internal bool IsSameAs(ElementLayout other)
    {
        if (ReferenceEquals(this, other))
            return true;
        if (other == null)
            return false;
        if (this.OverlayFlag != other.OverlayFlag || this.IsSpecialXY != other.IsSpecialXY
            || this.IsSpecialWH != other.IsSpecialWH || this.xMode != other.xMode
            || this.yMode != other.yMode || this.layoutTarget != other.layoutTarget
            || this.xFactor != other.xFactor || this.yFactor != other.yFactor
            || this.widthFactor != other.widthFactor || this.heightFactor != other.heightFactor)
            return false;
        if (this.recEx == null || other.recEx == null)
            return this.recEx == other.recEx;
        return this.recEx.IsSameAs(other.recEx);
    }

    /// <summary>
    /// Releases all chart data, resetting the object to its default state.
    /// </summary>
    internal void Reset()
    {
        this.ClearResizeInfo();
        this.Parent = null;
        // The extended record is reset as well before it is dropped, so its own caches are
        // released.
        if (this.IsChartElementExPresent)
        {
            this.recEx.Reset();
            this.recEx = null;
        }
    }

    internal void ClearPositionValues()
    {
        this.ClearResizeInfo();
        // These are the defaults: automatic position and size, zero fractions, edge mode and
        // outer target.
        this.OverlayFlag = this.IsSpecialXY = this.IsSpecialWH = true;
        this.HeightFactor = this.WidthFactor = this.XFactor = this.YFactor = 0.0; 
        this.xMode = this.yMode = ManualLayoutMode.Edge; // This is the default mode.
        this.layoutTarget = LayoutTargetType.Outer;
    }

    /// <summary>
    /// Created lazily and shares this object's host, so its area measurements match this object's.
    /// </summary>
    internal ElementLayout CreateChartElementEx()
    {
        if (!this.IsChartElementExPresent)
            this.recEx = new ElementLayout(this.Parent);
        return this.recEx;
    }

    internal void ClearResizeInfo()
    {
        this.PosXY = null;
        this.PosWH = null;
    }

    /// <summary>
    /// Convert any layout record that was read into factors.
    /// </summary>
    internal void CheckLayout()
    {
        // Raw records are turned into fractions only once, and are cleared afterwards.
        if (this.IsPositionValid)
        {
            ElementLayout.LayoutCache rec = this.PosXY ?? this.PosWH;
            if (this.Parent.IsXlsLayoutNeeded)
            {
                double ceWidth = this.ChartElementWidth;
                double ceHeight = this.ChartElementHeight;
                // Binary records use units of 1/4000 of the chart plus a 4-point margin on each
                // side. Example: a width of 400 points gives minWidth 0.01.
                double minWidth = 4.0 / ceWidth;
                double minHeight = 4.0 / ceHeight;

                int xInt = rec.X;
                int yInt = rec.Y;
                int wInt = rec.Width;
                int hInt = rec.Height;
                // Example: X 1000 with minWidth 0.01 gives 1000 / 4000 + 0.01 = 0.26.
                this.XFactor = xInt / 4000.0 + minWidth;
                this.YFactor = yInt / 4000.0 + minHeight;
                if (rec.WHMode != LayoutRecordMode.Points)
                {
                    // Example: W 2000 gives 0.5 - 2 * 0.01 = 0.48, removing the margin on both
                    // sides.
                    this.WidthFactor = wInt / 4000.0 - (2.0 * minWidth);
                    this.HeightFactor = hInt / 4000.0 - (2.0 * minHeight);
                }
                else
                {
                    // In points mode the width and height are absolute points, so they are divided
                    // by the area size.
                    this.WidthFactor = wInt / ceWidth;
                    this.HeightFactor = hInt / ceHeight;
                }
                this.CheckFactors();
            }
            else
                this.IsSpecialCustom = true;

            this.ClearResizeInfo();
        }

        // The extended record gets the same conversion, so both levels stay in step.
        if (this.IsChartElementExPresent)
            this.recEx.CheckLayout();
    }

    internal void ReadLayoutXLS(BiffStreamBase reader)
    {
        this.GetPosXY().ReadXLS(reader);
    }

    internal void ReadAutoLayoutXLS(BiffStreamBase reader)
    {
        this.GetPosXY().ReadAutoXLS(reader);
    }

    internal void WriteLayoutValuesXLS(BiffRecordStream writer)
    {
        if (this.HasOuterCache)
        {
            this.PosXY.WriteXS(writer);
            return;
        }
        this.WriteDefaultValuesXLS(writer);
    }

    internal void ReadInnerAutoXLS(BiffStreamBase reader)
    {
        this.GetPosWH().ReadAutoXLS(reader);
    }

    internal void WriteInnerValuesXLS(BiffRecordStream writer, bool writeEmpty)
    {
        if (this.HasInnerCache)
        {
            this.PosWH.WriteXS(writer);
            return;
        }
        if (writeEmpty)
        {
            // Sixteen zero bytes take the place of the four Int32 values of the record body.
            writer.WriteZeros(16);
            return;
        }
        this.WriteDefaultValuesXLS(writer);
    }

    internal void WriteXLS(BiffRecordStream writer, bool isPlotArea)
    {
        if (this.HasOuterCache)
        {
            this.PosXY.WriteXLS(writer);
            return;
        }
        if (isPlotArea)
        {
            WriteEmptyLayoutXLS(writer, LayoutRecordMode.Inner, LayoutRecordMode.Auto);
            return;
        }
        LayoutRecordMode whMode;
        if (this.IsSpecialWH)
            whMode = LayoutRecordMode.Auto;
        else
            whMode = LayoutRecordMode.Points;
        this.WriteLayoutXLS(writer, LayoutRecordMode.Relative, whMode, LayoutUnits.Relative, LayoutUnits.Points, false, true);
    }
    
    internal void WriteAutomaticXLS(BiffRecordStream writer, bool writeValues)
    {
        if (this.HasOuterCache)
        {
            this.PosXY.WriteXLS(writer);
            return;
        }
        if (writeValues)
        {
            this.WriteLayoutXLS(writer, LayoutRecordMode.Auto, LayoutRecordMode.Auto, LayoutUnits.Relative, LayoutUnits.Relative, false, false);
            return;
        }
        WriteEmptyLayoutXLS(writer, LayoutRecordMode.Auto, LayoutRecordMode.Auto);
    }

    internal void ReadPlotAutoXLS(BiffStreamBase reader)
    {
        this.GetPosWH().ReadAutoXLS(reader);
    }

    internal void WriteInnerXLS(BiffRecordStream writer, bool writeValues)
    {
        if (this.HasInnerCache)
        {
            this.PosWH.WriteXS(writer);
            return;
        }
        if (writeValues)
        {
            this.WriteDefaultValuesXLS(writer);
            return;
        }
        // Fixed values written when there is neither a cached record nor a request for real
        // values. They take the same 16 bytes as the four Int32 fields.
        writer.WriteInt32(-55);
        writer.WriteInt32(-79);
        writer.WriteZeros(8);
    }

    internal void WriteEdgeXLS(BiffRecordStream writer, bool writeValues)
    {
        if (this.HasOuterCache)
        {
            this.PosXY.WriteXLS(writer);
            return;
        }
        if (writeValues)
        {
            this.WriteLayoutXLS(writer, LayoutRecordMode.Auto, LayoutRecordMode.Auto, LayoutUnits.Edge, LayoutUnits.Relative, true, true);
            return;
        }
        WriteEmptyLayoutXLS(writer, LayoutRecordMode.Auto, LayoutRecordMode.Auto);
    }

    private void WriteLayoutXLS(BiffRecordStream writer, LayoutRecordMode xyMode, LayoutRecordMode whMode, LayoutUnits xyUnits, LayoutUnits whUnits, bool keepAutoXY, bool keepAutoWH)
    {
        writer.BeginRecord(BiffRecordStream.RecordType.Pos);
        writer.WriteUInt16((int)xyMode);
        writer.WriteUInt16((int)whMode);
        this.WritePositionPtXLS(writer, xyUnits, whUnits, keepAutoXY, keepAutoWH, true);
        writer.EndRecord();
    }

    private static void WriteEmptyLayoutXLS(BiffRecordStream writer, LayoutRecordMode xyMode, LayoutRecordMode whMode)
    {
        writer.BeginRecord(BiffRecordStream.RecordType.Pos);
        writer.WriteUInt16((int)xyMode);
        writer.WriteUInt16((int)whMode);
        writer.WriteZeros(16);
        writer.EndRecord();
    }

    private void WriteDefaultValuesXLS(BiffRecordStream writer)
    {
        this.WritePositionPtXLS(writer, LayoutUnits.Relative, LayoutUnits.Relative, false, false, false);
    }

    /// <summary>
    /// Write the X, Y, width and height values of a layout record.
    /// </summary>
    private void WritePositionPtXLS(BiffRecordStream writer, LayoutUnits xyUnits, LayoutUnits whUnits, bool keepAutoXY, bool keepAutoWH, bool checkHost)
    {
        int newXPos = 0;
        int newYPos = 0;
        int newWidth = 0;
        int newHeight = 0;

        // An axis marked to keep its automatic state writes zeros while it is automatic. Otherwise
        // it writes its fractions.
        bool writeXY = !keepAutoXY || !this.IsSpecialXY;
        bool writeWH = !keepAutoWH || !this.IsSpecialWH;

        if (writeXY | writeWH)
        {
            // When checkHost is set and the host size is unknown, all four values stay zero.
            if (!checkHost || this.Parent.IsSizeKnown)
            {
                double ceWidth = this.ChartElementWidth;
                double ceHeight = this.ChartElementHeight;
                double minWidth = 4.0 / ceWidth;
                double minHeight = 4.0 / ceHeight;

                if (writeXY)
                {
                    if (xyUnits != LayoutUnits.Edge)
                    {
                        // This undoes the conversion in CheckLayout. Example: X fraction 0.26 with
                        // minWidth 0.01 gives (0.26 - 0.01) * 4000 = 1000. Negative results become
                        // 0.
                        newXPos = System.Math.Max(0, (int)((this.XFactor - minWidth) * 4000.0));
                        newYPos = System.Math.Max(0, (int)((this.YFactor - minHeight) * 4000.0));
                    }
                    else
                    {
                        // In edge units the X and Y fractions are written multiplied by 1000.
                        newXPos = (int)(this.XFactor * 1000.0);
                        newYPos = (int)(this.YFactor * 1000.0);
                    }
                }

                if (writeWH)
                {
                    if (whUnits != LayoutUnits.Points)
                    {
                        // Example: width fraction 0.48 with minWidth 0.01 gives (0.48 + 0.02) *
                        // 4000 = 2000. The result is capped at 4000, the whole chart.
                        newWidth = System.Math.Min(4000, (int)((this.WidthFactor + minWidth * 2.0) * 4000.0));
                        newHeight = System.Math.Min(4000, (int)((this.HeightFactor + minHeight * 2.0) * 4000.0));
                    }
                    else
                    {
                        newWidth = (int)(this.WidthFactor * ceWidth);
                        newHeight = (int)(this.HeightFactor * ceHeight);
                    }
                }
            }
        }
        writer.WriteInt32(newXPos);
        writer.WriteInt32(newYPos);
        writer.WriteInt32(newWidth);
        writer.WriteInt32(newHeight);
    }

    internal void ReadLayoutXML(StyleElementReader src)
    {
        ElementLayout.ManualLayoutReader xySetter = new ElementLayout.ManualLayoutReader();
        xySetter.Reader = src;
        xySetter.element = this;
        var handlerXY = new SimpleCallback(xySetter.Set);
        xySetter.Reader.ReadElement(handlerXY);
    }

    internal void WriteLayoutXML(XmlPartWriter writer)
    {
        this.CheckLayout();
        // Fully automatic elements write no layout element at all.
        if (!this.IsSpecialCustom)
        {
            writer.WriteStartElement("c", "layout");
            this.WriteManualLayoutXML(writer);
            writer.WriteEndElement();
        }
    }

    internal void SaveOverlayXML(XmlPartWriter writer)
    {
        // The value written is the inverse of OverlayFlag.
        writer.WriteExplicitBoolElement("c", "overlay", !this.OverlayFlag);
    }

    private void ReadManualLayoutXML(StyleElementReader src)
    {
        ElementLayout.LayoutTargetReader xySetter = new ElementLayout.LayoutTargetReader();
        xySetter.Reader = src;
        xySetter.element = this;
        xySetter.target = this;
        xySetter.yMode = ManualLayoutMode.Factor;
        xySetter.xMode = ManualLayoutMode.Factor;
        xySetter.x = 0.0;
        xySetter.y = 0.0;
        xySetter.w = 0.0;
        xySetter.h = 0.0;

        var handlerXY = new SimpleCallback(xySetter.Set);
        xySetter.Reader.ReadElement(handlerXY);

        // Fractions are stored only after all children are read, so their order does not matter. A
        // layoutTarget child may have moved the target to the extended record.
        ElementLayout target = xySetter.target;
        target.xMode = xySetter.xMode;
        target.yMode = xySetter.yMode;
        // The backing fields are set directly, so none of the property-setter side effects
        // (re-layout, status changes) run here.
        target.xFactor = xySetter.x;
        target.yFactor = xySetter.y;
        target.widthFactor = xySetter.w;
        target.heightFactor = xySetter.h;
        target.CheckFactors();
    }

    private void WriteManualLayoutXML(XmlPartWriter writer)
    {
        ElementLayout ele;
        // With an inner target, the fractions written come from the extended record. The automatic
        // flags always come from this object.
        if (this.layoutTarget == LayoutTargetType.Inner)
            ele = this.recEx;
        else
            ele = this;

        writer.WriteStartElement("c", "manualLayout");
        this.WriteLayoutTargetXML(writer, this.layoutTarget);

        if (!this.IsSpecialXY)
        {
            this.WriteLayoutModeXML(writer, ele.xMode, "xMode");
            this.WriteLayoutModeXML(writer, ele.yMode, "yMode");
            writer.WriteDoubleValElement("c", "x", ele.XFactor);
            writer.WriteDoubleValElement("c", "y", ele.YFactor);
        }

        if (!this.IsSpecialWH)
        {
            writer.WriteDoubleValElement("c", "w", ele.WidthFactor);
            writer.WriteDoubleValElement("c", "h", ele.HeightFactor);
        }
        writer.WriteEndElement();
    }

    private ManualLayoutMode ReadLayoutModeXML(StyleElementReader src)
    {
        ManualLayoutMode result = ManualLayoutMode.Factor;
        // A missing attribute counts as factor. Unknown text is reported and also falls back to
        // factor.
        switch (((XmlPartReader)src).ReadOptionalStringVal("factor"))
        {
            case "edge": result = ManualLayoutMode.Edge; break;
            case "factor": result = ManualLayoutMode.Factor; break;
            default: src.ThrowCorrupt(); break;
        }

        return result;
    }

    private void WriteLayoutModeXML(XmlPartWriter writer, ManualLayoutMode mode, string xy)
    {
        // Factor is the default, so only edge mode is written.
        if (mode != ManualLayoutMode.Factor)
            writer.WriteValElement("c", xy, "edge");
    }

    private LayoutTargetType ReadLayoutTargetXML(StyleElementReader src)
    {
        LayoutTargetType result = LayoutTargetType.Outer;
        switch (((XmlPartReader)src).ReadOptionalStringVal("outer"))
        {
            case "inner": result = LayoutTargetType.Inner; break;
            case "outer": result = LayoutTargetType.Outer; break;
            default: src.ThrowCorrupt(); break;
        }

        return result;
    }

    private void WriteLayoutTargetXML(XmlPartWriter writer, LayoutTargetType target)
    {
        // Outer is the default, so only an inner target is written.
        if (target != LayoutTargetType.Outer)
            writer.WriteValElement("c", "layoutTarget", "inner");
    }

    private ChartImpl.ChartAreaImpl ChartElementReal
    {
        get
        {
            return this.RealArea.GetChartArea();
        }
    }

    private double RealElementWidth
    {
        get
        {
            return this.ChartElementReal.GetWidth();
        }
    }

    private double ChartElementWidth
    {
        get
        {
            // At least 1 point, so it can be used as a divisor.
            return System.Math.Max(1.0, this.RealElementWidth);
        }
    }
    private double RealElementHeight
    {
        get
        {
            return this.ChartElementReal.GetHeight();
        }
    }

    private double ChartElementHeight
    {
        get
        {
            return System.Math.Max(1.0, this.RealElementHeight);
        }
    }

    private ChartImpl RealArea
    {
        get
        {
            return this.Parent.Chart;
        }
    }

    private void CheckFactorsIfNot()
    {
        // Reads mark the chart dirty and then update, so the getters see a freshly laid-out area.
        this.RealArea.CheckReadable();
        this.RealArea.FireChanged(ChartRefreshReason.쀉);
    }

    private void CheckFactorsIf()
    {
        this.RealArea.CheckWritable();
        this.RealArea.FireChanged(ChartRefreshReason.쀉);
    }

    /// <summary>
    /// Reset all manual layout information
    /// </summary>
    private void ClearManual()
    {
        // Only the extended record is reset, and the target returns to outer so later writes use
        // it.
        if (this.IsChartElementExPresent)
        {
            this.recEx.ClearPositionValues();
            this.layoutTarget = LayoutTargetType.Outer;
        }
    }

    /// <summary>
    /// Get existing geometry record.  Create a new one if it does not exist.
    /// </summary>
    private ElementLayout.LayoutCache GetPosXY()
    {
        if (!this.HasOuterCache)
            this.PosXY = new ElementLayout.LayoutCache(this);

        return this.PosXY;
    }

    /// <summary>
    /// Get existing geometry record.  Create a new one if it does not exist.
    /// </summary>
    private ElementLayout.LayoutCache GetPosWH()
    {
        if (!this.HasInnerCache)
            this.PosWH = new ElementLayout.LayoutCache(this);
        
        return this.PosWH;
    }

    /// <summary>
    /// Set a status flag on the chart.
    /// </summary>
    /// <param name="bit"></param>
    private void SetStatus(ChartChangeKind bit, ModifyTypeInternal grbit)
    {
        this.RealArea.NotifyChanged(bit, grbit);
    }
    
    /// <summary>
    /// Constructor taking the parent.
    /// </summary>
    /// <param name="parent"></param>
    internal ElementLayout(ElementLayout.ILayoutHost parent)
    {
        this.Parent = parent;
    }
    private ElementLayout.ILayoutHost Parent
    {
        get;
        set;
    }

    private sealed class LayoutCache
    {
        internal LayoutRecordMode XYMode
        {
            get
            {
                return this.xyMode;
            }
        }

        internal LayoutRecordMode WHMode
        {
            get
            {
                return this.whMode;
            }
        }

        internal int X
        {
            get
            {
                return this.x;
            }
        }

        internal int Y
        {
            get
            {
                return this.y;
            }
        }

        internal int Width
        {
            get
            {
                return this.width;
            }
        }

        internal int Height
        {
            get
            {
                return this.height;
            }
        }

        internal void CopyFrom(ElementLayout.LayoutCache src)
        {
            this.xyMode = src.xyMode;
            this.whMode = src.whMode;
            this.x = src.x;
            this.y = src.y;
            this.width = src.width;
            this.height = src.height;
        }

        internal void ReadXLS(BiffStreamBase reader)
        {
            this.xyMode = (LayoutRecordMode)reader.ReadUInt16();
            this.whMode = (LayoutRecordMode)reader.ReadUInt16();
            this.x = reader.ReadInt32();
            this.y = reader.ReadInt32();
            this.width = reader.ReadInt32();
            this.height = reader.ReadInt32();
        }

        internal void WriteXLS(BiffRecordStream writer)
        {
            writer.BeginRecord(BiffRecordStream.RecordType.Pos);
            writer.WriteUInt16((int)this.xyMode);
            writer.WriteUInt16((int)this.whMode);
            writer.WriteInt32(this.x);
            writer.WriteInt32(this.y);
            writer.WriteInt32(this.width);
            writer.WriteInt32(this.height);
            writer.EndRecord();
        }

        internal void ReadAutoXLS(BiffStreamBase reader)
        {
            // Auto records carry no mode words, so both modes are taken as automatic.
            this.xyMode = LayoutRecordMode.Auto;
            this.whMode = LayoutRecordMode.Auto;
            this.x = reader.ReadInt32();
            this.y = reader.ReadInt32();
            this.width = reader.ReadInt32();
            this.height = reader.ReadInt32();
        }

        /// <summary>
        /// Writes only the four values, with no record header or modes, for use inside a record
        /// another method is writing.
        /// </summary>
        internal void WriteXS(BiffRecordStream writer)
        {
            writer.WriteInt32(this.x);
            writer.WriteInt32(this.y);
            writer.WriteInt32(this.width);
            writer.WriteInt32(this.height);
        }

        /// <summary>
        /// Constructor taking the parent.
        /// </summary>
        /// <param name="parent"></param>
        internal LayoutCache(ElementLayout parent)
        {
            this.parent = parent;
        }

        private ElementLayout parent;
        private LayoutRecordMode xyMode;
        private LayoutRecordMode whMode;
        private int x;
        private int y;
        private int width;
        private int height;
    }

    private sealed class ManualLayoutReader
    {
        internal void Set()
        {
            switch (this.Reader.LocalName())
            {
                case "manualLayout": this.element.ReadManualLayoutXML(this.Reader); break;
                case "extLst": this.Reader.SkipElement(); break;
                default: ((XmlPartReader)this.Reader).SkipIgnorable(); break;
            }
        }

        public StyleElementReader Reader;
        public ElementLayout element;
    }

    private sealed class LayoutTargetReader
    {
        internal void Set()
        {
            switch (this.Reader.LocalName())
            {
                case "layoutTarget": this.element.layoutTarget = this.element.ReadLayoutTargetXML(this.Reader);
                    if (this.element.layoutTarget != LayoutTargetType.Inner)
                        break;
                    // An inner target sends all later x, y, w and h values to the extended record.
                    // The automatic flags are still cleared on this element.
                    this.target = this.element.CreateChartElementEx();
                    break;
                case "xMode": this.xMode = this.element.ReadLayoutModeXML(this.Reader); break;
                case "yMode": this.yMode = this.element.ReadLayoutModeXML(this.Reader); break;
                case "wMode":case "hMode": this.Reader.SkipElement(); break;
                // Reading any position value makes the position custom.
                case "x": this.x = this.Reader.ReadSingleValDouble(); this.element.IsSpecialXY = false; break;
                case "y": this.y = this.Reader.ReadSingleValDouble(); this.element.IsSpecialXY = false; break;
                case "w": this.w = this.Reader.ReadSingleValDouble(); this.element.IsSpecialWH = false; break;
                case "h": this.h = this.Reader.ReadSingleValDouble(); this.element.IsSpecialWH = false; break;
                case "extLst": this.Reader.SkipElement(); break;
                default: ((XmlPartReader)this.Reader).SkipIgnorable(); break;
            }
        }

        public StyleElementReader Reader;
        public ElementLayout element;
        public ElementLayout target;
        public ManualLayoutMode xMode;
        public ManualLayoutMode yMode;
        public double x;
        public double y;
        public double w;
        public double h;
    }
    
    internal interface ILayoutHost
    {
        ChartImpl Chart { get; }

        bool IsXlsLayoutNeeded { get; }

        bool IsSizeKnown { get; }
    }

    private LayoutCache PosXY;
    private LayoutCache PosWH;
    private ElementLayout recEx;
    private ManualLayoutMode xMode;
    private ManualLayoutMode yMode;
    private LayoutTargetType layoutTarget;
    private double xFactor;
    private double yFactor;
    private double widthFactor;
    private double heightFactor;
    private bool eleIsOvr;
    private bool eleIsSpcXY;
    private bool eleIsSpcWH;
}

/// <summary>
/// Which rectangle of a plot area a manual layout places (c:layoutTarget): the inner plot or the
/// outer one with its axis labels.
/// </summary>
internal enum LayoutTargetType
{
    Inner,
    Outer
}

/// <summary>
/// The units in which a layout record's values are written: fractions of the chart, points, or
/// offsets from the chart's edge.
/// </summary>
internal enum LayoutUnits
{
    Relative,
    Points,
    Edge
}

/// <summary>
/// How x and y of a manual layout are read (c:xMode, c:yMode): edge places the element's edge at
/// the fraction, factor offsets it from its automatic place.
/// </summary>
internal enum ManualLayoutMode
{
    Edge,
    Factor
}

/// <summary>
/// The position mode of a corner of a binary layout record (MS-XLS PositionMode): Points absolute
/// size in points, Auto left to the record's owner, Inner an offset from the automatic place,
/// Relative a position in 1/4000 of the chart.
/// </summary>
internal enum LayoutRecordMode
{
    Points = 1,
    Auto = 2,
    Inner = 3,
    Relative = 5
}
