/*
 * Stores the formatting of one chart data series or data point (fill and line, 3D bar shape, pie
 * explosion, smoothing and 3D-bubble flags, and marker) and reads and writes it as BIFF records
 * and XML chart elements. DataSeriesFormat is the format source for its own ChartFormat, so
 * automatic defaults depend on the host's group type and on a colour index: the point index when
 * the host reports a point count, otherwise the series index. MarkerState, a second format source,
 * resolves its automatic style and size lazily in Update from the parent's line format. Edits
 * reported by either format reach the host's ApplyFillFormat.
 */
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Themes;

/// <summary>
/// CopyFrom copies _recordFlags and _kind but neither index. IsIdentical compares _recordFlags but
/// not _kind or either index. Write puts both indices and the flags into the DataFormat record.
/// </summary>
internal class DataSeriesFormat : ChartFormat.IFormatSource
{
    private readonly ISeriesHost _host;
    private readonly ChartFormat _format;
    private readonly BarShapeState _barShape;
    private readonly MarkerState _marker;
    private readonly ExplosionState _explosion;
    private readonly SmoothState _smooth;
    /// <summary>
    /// Series and point indices are held as ushort, so the constructor and SetPointIndex narrow
    /// their int arguments by a cast, and the getters widen them back to int.
    /// </summary>
    private readonly ushort _seriesIndex;
    private ushort _pointIndex;
    /// <summary>
    /// Raw 16-bit value filled by ReadFlags and written back unchanged as the last field of the
    /// DataFormat record. Nothing in this class interprets its bits.
    /// </summary>
    private ushort _recordFlags;
    private AttachedLabelFlags _kind;

    /// <summary>
    /// Supplies what the format needs from its owner: the group type that picks automatic defaults,
    /// the chart, a sink for change notices and an optional point count. TryGetPointCount
    /// succeeding is what switches colour indexing from series to point in GetColorIndex and
    /// GetAutomaticFill.
    /// </summary>
    internal interface ISeriesHost
    {
        [System.Runtime.CompilerServices.SpecialName]
        SeriesFormatKind GetGroupType();
        [System.Runtime.CompilerServices.SpecialName]
        ChartImpl GetPalette();
        void ApplyFillFormat(PropertyCategory fillFormat);
        bool TryGetPointCount(out int count);
    }

    /// <summary>
    /// _host must be set before the ChartFormat and MarkerState are built, because both take this
    /// object as their format source and their defaults call back into the host.
    /// </summary>
    internal DataSeriesFormat(ISeriesHost host, int seriesIndex, int pointIndex)
    {
        _host = host;
        _seriesIndex = (ushort)seriesIndex;
        _pointIndex = (ushort)pointIndex;

        _format = new ChartFormat(this);
        _marker = new MarkerState(this);
        _barShape = new BarShapeState();
        _explosion = new ExplosionState();
        _smooth = new SmoothState();
    }

    [System.Runtime.CompilerServices.SpecialName]
    ChartImpl ChartFormat.IFormatSource.GetChart()
    {
        return this.GetPalette();
    }

    [System.Runtime.CompilerServices.SpecialName]
    ChartFormatParts ChartFormat.IFormatSource.GetParts()
    {
        return ChartFormatParts.Fill | ChartFormatParts.Line;
    }

    /// <summary>
    /// The requested parts are ignored: preparing always runs Refresh on the chart.
    /// </summary>
    void ChartFormat.IFormatSource.Prepare(ChartFormatParts options)
    {
        this.Refresh();
    }

    /// <summary>
    /// Only the Fill group type gets a solid automatic fill colour, taken from the legend branch of
    /// GetAutomaticColor. Every other group type defaults to the window colour with no fill.
    /// </summary>
    void ChartFormat.IFormatSource.GetFillColorDefaults(out Color color, out ChartFillKind availability)
    {
        if (this.GetGroupType() == SeriesFormatKind.Fill)
        {
            color = this.GetAutomaticColor(true);
            availability = ChartFillKind.Solid;
        }
        else
        {
            color = SystemColors.Window;
            availability = ChartFillKind.None;
        }
    }

    /// <summary>
    /// Defaults start at black, solid and narrow. Line group types replace the colour with the
    /// non-legend automatic colour, Wireframe only widens the weight to Medium, and others keep the
    /// starting values.
    /// </summary>
    void ChartFormat.IFormatSource.GetLineColorDefaults(out Color color, out ChartLinePattern pattern, out ChartLineWeight compound)
    {
        color = Colors.Black;
        pattern = ChartLinePattern.Solid;
        compound = ChartLineWeight.Narrow;

        switch (this.GetGroupType())
        {
            case SeriesFormatKind.Line:
                color = this.GetAutomaticColor(false);
                break;
            case SeriesFormatKind.Wireframe:
                compound = ChartLineWeight.Medium;
                break;
        }
    }

    /// <summary>
    /// Theme-based counterpart of GetFillColorDefaults. Fill group types get the banded accent from
    /// GetAutomaticFill as a solid fill, and all others get the window system colour with no fill.
    /// </summary>
    void ChartFormat.IFormatSource.GetFillDefaults(out ThemeColor fillMode, out ChartFillKind availability)
    {
        if (this.GetGroupType() == SeriesFormatKind.Fill)
        {
            fillMode = this.GetAutomaticFill();
            availability = ChartFillKind.Solid;
        }
        else
        {
            fillMode = new ThemeColor(ThemeColor.SystemColorKind.Window);
            availability = ChartFillKind.None;
        }
    }

    /// <summary>
    /// Starts from the window-text colour, a solid pattern and 0.75. Fill removes the line, Line
    /// takes the automatic theme fill and 2.25, Trendline takes 1.0, and any other group type keeps
    /// the starting values.
    /// </summary>
    void ChartFormat.IFormatSource.GetLineDefaults(out ThemeColor fillMode, out ChartLinePattern pattern, out float transparency)
    {
        fillMode = new ThemeColor(ThemeColor.SystemColorKind.WindowText);
        pattern = ChartLinePattern.Solid;
        transparency = .75f;
        switch (this.GetGroupType())
        {
            default:
                return;
            case SeriesFormatKind.Fill:
                pattern = ChartLinePattern.None;
                return;
            case SeriesFormatKind.Line:
                fillMode = this.GetAutomaticFill();
                transparency = 2.25f;
                return;
            case SeriesFormatKind.Trendline:
                transparency = 1.0f;
                return;
        }
    }

    /// <summary>
    /// Value PropertyCategory.Line re-arms the automatic marker before the host applies the format, so the marker
    /// picks up new colours on its next read.
    /// </summary>
    void ChartFormat.IFormatSource.OnChanged(PropertyCategory fillFormat)
    {
        if (fillFormat == PropertyCategory.Line)
            _marker.InvalidateAutomatic();

        this.ApplyFillFormat(fillFormat);
    }

    [System.Runtime.CompilerServices.SpecialName] internal AttachedLabelFlags GetKind() { return _kind; }
    [System.Runtime.CompilerServices.SpecialName] internal void SetKind(AttachedLabelFlags value) { _kind = value; }

    [System.Runtime.CompilerServices.SpecialName]
    internal SeriesFormatKind GetGroupType()
    {
        return _host.GetGroupType();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal BarShapeState GetBarShape()
    {
        return _barShape;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ChartFormat GetFormat()
    {
        return _format;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal MarkerState GetMarker()
    {
        return _marker;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ExplosionState GetExplosion()
    {
        return _explosion;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetPointIndex()
    {
        return _pointIndex;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPointIndex(int value)
    {
        _pointIndex = (ushort)value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetSeriesIndex()
    {
        return _seriesIndex;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SmoothState GetSmooth()
    {
        return _smooth;
    }

    /// <summary>
    /// Only the automatic fill and line parts of the two ChartFormat objects and the marker are
    /// re-armed. Bar shape, explosion, smoothing, _kind and _recordFlags are left as they are.
    /// </summary>
    internal void ResetAutomatic()
    {
        _format.InvalidateAutomatic(ChartFormatParts.Fill | ChartFormatParts.Line);
        _marker.ResetAutomatic();
    }

    /// <summary>
    /// Copies all format state except _pointIndex and _seriesIndex, so the target keeps its own
    /// position and therefore its own automatic colour index.
    /// </summary>
    internal void CopyFrom(DataSeriesFormat other)
    {
        _format.CopyFrom(other._format);
        _barShape.CopyFrom(other._barShape);
        _explosion.CopyFrom(other._explosion);
        _smooth.CopyFrom(other._smooth);
        _marker.CopyFrom(other._marker);
        _kind = other._kind;
        _recordFlags = other._recordFlags;
    }

    /// <summary>
    /// Full comparison of the record flags and all five sub-states. _kind and both indices take no
    /// part, and the marker comparison resolves pending automatic values on both sides first.
    /// </summary>
    internal bool IsIdentical(DataSeriesFormat other)
    {
        return (_recordFlags == other._recordFlags) && _barShape.IsSameAs(other._barShape) && _explosion.IsSameAs(other._explosion) && _smooth.IsSameAs(other._smooth) &&
            _marker.IsSameAs(other._marker) && _format.FormatEquals(other._format);
    }

    /// <summary>
    /// Weaker check covering only the marker and the fill and line format. It ignores bar shape,
    /// explosion, smoothing and record flags, so two formats can pass here while IsIdentical is
    /// false.
    /// </summary>
    internal bool LooksSame(DataSeriesFormat other)
    {
        return _marker.IsSameAs(other._marker) && _format.FormatEquals(other._format);
    }

    /// <summary>
    /// Returns every sub-state to its default: an automatic format, a box bar shape, no explosion,
    /// no smoothing or 3D bubbles, an automatic marker, and zeroed _kind and _recordFlags.
    /// </summary>
    internal void Reset()
    {
        _format.ResetToAutomatic();
        _barShape.Reset();
        _explosion.Reset();
        _smooth.Reset();
        _marker.Reset();
        _kind = AttachedLabelFlags.None;
        _recordFlags = 0;
    }

    /// <summary>
    /// Unlike Reset, this touches only the series format and the marker. The marker goes through
    /// SetLoadedAutomatic, so its next Update resolves it once and then fixes it as explicit.
    /// </summary>
    internal void MakeAutomatic()
    {
        _format.SetAutomaticDefaults();
        _marker.MakeAutomatic();
    }

    /// <summary>
    /// Derives bar shape, explosion, line, smoothing, marker and 3D-bubble settings from a chart
    /// type. Each setting starts at a neutral value, so a chart type not listed clears the previous
    /// shape, explosion, smoothing and bubble state. Example: ConeBarStacked ends with ConeToPoint,
    /// explosion 0, an automatic line, no smoothing and a fixed marker of style None.
    /// </summary>
    internal void ApplyChartType(ChartType chartType, int seriesIndex)
    {
        BarShape bar_shape = BarShape.Box;
        MarkerStyle marker_style = MarkerStyle.None;
        bool pie_explosion = false;
        bool line_line = false;
        bool smooth = false;
        bool bubble_3D = false;

        switch (chartType)
        {
            default:
                break;

            case ChartType.PyramidCol:
            case ChartType.PyramidBarClustered:
            case ChartType.PyramidColClustered:
            case ChartType.PyramidBarStacked:
            case ChartType.PyramidColStacked:
            case ChartType.PyramidBarStacked100:
            case ChartType.PyramidColStacked100:
                bar_shape = BarShape.PyramidToPoint;
                break;

            case ChartType.CylinderCol:
            case ChartType.CylinderBarClustered:
            case ChartType.CylinderColClustered:
            case ChartType.CylinderBarStacked:
            case ChartType.CylinderColStacked:
            case ChartType.CylinderBarStacked100:
            case ChartType.CylinderColStacked100:
                bar_shape = BarShape.Cylinder;
                break;

            case ChartType.ConeCol:
            case ChartType.ConeBarClustered:
            case ChartType.ConeColClustered:
            case ChartType.ConeBarStacked:
            case ChartType.ConeColStacked:
            case ChartType.ConeBarStacked100:
            case ChartType.ConeColStacked100:
                bar_shape = BarShape.ConeToPoint;
                break;

            case ChartType.PieExploded:
            case ChartType.PieExploded3D:
            case ChartType.DoughnutExploded:
                pie_explosion = true;
                break;

            case ChartType.LineMarkers:
            case ChartType.LineMarkersStacked:
            case ChartType.LineMarkersStacked100:
            case ChartType.RadarMarkers:
            case ChartType.XYScatterLines:
                marker_style = MarkerStyle.Automatic;
                break;

            // Plain scatter keeps automatic markers but sets line_line, which hides the series
            // line. XYScatterLines above keeps its automatic line.
            case ChartType.XYScatter:
                marker_style = MarkerStyle.Automatic;
                line_line = true;
                break;

            case ChartType.XYScatterSmooth:
                marker_style = MarkerStyle.Automatic;
                smooth = true;
                break;

            case ChartType.XYScatterSmoothNoMarkers:
                smooth = true;
                break;

            // The high-low-close stock type hides the line of every series. A Dot marker is set
            // only for two pairs of the seriesIndex argument and this object's own _seriesIndex:
            // argument 0 with own index 2, or argument 1 with own index 3. Any other pairing keeps
            // style None.
            case ChartType.StockHLC:
                line_line = true;
                switch (seriesIndex)
                {
                    case 0: if (_seriesIndex == 2) marker_style = MarkerStyle.Dot; break;
                    case 1: if (_seriesIndex == 3) marker_style = MarkerStyle.Dot; break;
                }
                break;

            case ChartType.StockOHLC:
                line_line = true;
                break;

            case ChartType.Bubble3DEffect:
                bubble_3D = true;
                break;
        }

        _barShape.SetShape(bar_shape);
        // Exploded pie and doughnut types get an explosion of 25. Every other type writes 0, so
        // switching away from an exploded type clears it.
        _explosion.SetValue(pie_explosion ? (short)25 : (short)0);
        // The first argument is true unless line_line was set. True keeps an automatic line, and
        // false hides it.
        this.ApplyLineAndMarkers(!line_line, smooth, marker_style);
        _smooth.SetBubble3D(bubble_3D);
    }

    /// <summary>
    /// When markers is true the series line becomes automatic. Otherwise its weight is set to 2.25
    /// before the line is switched off. The marker then gets ApplyDefault, which also sets its
    /// size: 60 for Dot and 140 for any other style, read back by GetSizePoints as 3 or 7.
    /// </summary>
    internal void ApplyLineAndMarkers(bool markers, bool smooth, MarkerStyle markerStyle)
    {
        if (markers)
            _format.SetLineAutomatic(true);
        else
        {
            _format.SetLineWeight(2.25);
            _format.SetNoLine();
        }
        _smooth.SetSmooth(smooth);
        _marker.ApplyDefault(markerStyle);
    }

    internal void ReadFlags(BiffRecordStream reader)
    {
        _recordFlags = ((BiffStreamBase)reader).ReadUInt16();
    }

    /// <summary>
    /// The 16-bit value is cast straight to AttachedLabelFlags with no range check.
    /// </summary>
    internal void ReadKind(BiffRecordStream reader)
    {
        _kind = (AttachedLabelFlags)((BiffStreamBase)reader).ReadUInt16();
    }

    /// <summary>
    /// Writes a DataFormat record holding the point index, the caller's seriesNumber, this object's
    /// series index and the raw record flags. A block of sub-records follows it. alwaysWriteShape
    /// makes the bar shape record carry Box with no taper, whatever shape is stored.
    /// </summary>
    internal void Write(BiffRecordStream writer, int seriesNumber, bool alwaysWriteShape)
    {
        writer.BeginRecord(BiffRecordStream.RecordType.DataFormat);
        ((BiffStreamBase)writer).WriteUInt16((int)_pointIndex);
        ((BiffStreamBase)writer).WriteUInt16(seriesNumber);
        ((BiffStreamBase)writer).WriteUInt16((int)_seriesIndex);
        ((BiffStreamBase)writer).WriteUInt16((int)_recordFlags);
        writer.EndRecord();
        // Everything from here to WriteEnd is nested under the DataFormat record, and the order of
        // the calls below is the order of the records in the stream.
        writer.WriteBegin();
        _barShape.WriteRecord(writer, alwaysWriteShape);
        _format.WriteLineFormat(writer);

        bool used_pattern = _format.WriteAreaFormat(writer);
        _explosion.WriteRecord(writer);
        // SmoothState writes its record only when a flag is set, so this step may add nothing.
        _smooth.WriteRecord(writer);

        // The extra format record is written only when the pattern step wrote nothing and the
        // group type is SeriesFormatKind.Fill. Any other group type never gets it.
        if (!used_pattern && this.GetGroupType() == SeriesFormatKind.Fill)
            _format.WriteShapePropertiesRecord(writer);

        // The marker record comes last in the block. Its WriteRecord first resolves any pending
        // automatic marker values.
        _marker.WriteRecord(writer);

        writer.WriteEnd();
    }
    
    /// <summary>
    /// Colour index used by automatic colours and marker styles. It is the point index when the
    /// host reports a point count (the count itself is not used), otherwise the series index.
    /// Example: point 4 of series 1 gives 4 when TryGetPointCount succeeds and 1 when it fails.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private ushort GetColorIndex()
    {
        int value;
        if (_host.TryGetPointCount(out value))
        {
            return _pointIndex;
        }
        else
            return _seriesIndex;
    }
    /// <summary>
    /// Builds a banded theme colour. The index cycles through six accent colours, and each further
    /// group of six shifts luminance along a scale spread over the count. Example: index 7 of 10
    /// points gives Accent1 + 1, osieIndex 2, osieCount 3, and an adjustment of (-70 + 140 × 2/3) /
    /// 100 ≈ 0.23.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private ThemeColor GetAutomaticFill()
    {
        int index;
        int count;
        if (_host.TryGetPointCount(out count))
        {
            index = _pointIndex;
        }
        else
        {
            index = _seriesIndex;
            // Without a point count, the denominator is the number of series in the chart rather
            // than a value from the host.
            count = this.GetPalette().GetSeriesCollection().Count;
        }

        int support = index % 6;
        ColorSchemeIndex schemeIndex = ColorSchemeIndex.Accent1 + support;
        ThemeColor.ColorBuilder bandedColors = new ThemeColor.ColorBuilder(schemeIndex);
        // index / 6 and count / 6 are integer divisions done before widening to double, so indices
        // 0 to 5 share band 1. With index 0 and count 4 the ratio is 1/2 and the adjustment is
        // exactly 0, which leaves the accent unchanged.
        double osieIndex = (index / 6) + 1;
        double osieCount = (count / 6) + 2;
        double adjust = (-70 + 140 * (osieIndex / osieCount)) / 100;
        bandedColors.AddLuminanceTint((float)adjust);
        return bandedColors.Build();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private ChartImpl GetPalette()
    {
        return _host.GetPalette();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private Workbook GetColorScheme()
    {
        return this.GetPalette().GetWorkbook();
    }

    /// <summary>
    /// Every Prepare of this format, and every MarkerState.Prepare and Update, runs this chart call
    /// first.
    /// </summary>
    private void Refresh()
    {
        this.GetPalette().ᾏ();
    }

    /// <summary>
    /// Maps the colour index into the workbook palette, using a different offset and modulus for
    /// the legend and non-legend cases. Because the index is never negative, the argument stays
    /// within 8..63 or 8..62. Example: colour index 3 gives (3 + 16) % 56 + 8 = 27 for the legend
    /// colour and (3 + 24) % 55 + 8 = 35 otherwise.
    /// </summary>
    private Color GetAutomaticColor(bool isLegendColor)
    {
        int themeColor = this.GetColorIndex();
        int argb;
        if (isLegendColor)
            argb = (themeColor + 16) % 56;
        else
            argb = (themeColor + 24) % 55;
        argb += 8;
        return this.GetColorScheme().GetPaletteColor(argb);
    }

    /// <summary>
    /// Change notices from both the series format and the marker's own format pass through here to
    /// the host.
    /// </summary>
    private void ApplyFillFormat(PropertyCategory pattern)
    {
        _host.ApplyFillFormat(pattern);
    }

    /// <summary>
    /// Keeps a 3D bar shape in two parts, a base shape and a taper, matching the two bytes of the
    /// Chart3dBarShape record. GetShape and SetShape convert to and from the six combined BarShape
    /// values.
    /// </summary>
    internal class BarShapeState
    {
        private BarBaseShape _shape;
        private BarTaper _direction;

        [System.Runtime.CompilerServices.SpecialName]
        internal BarShape GetShape()
        {
            // Any base other than Cylinder decodes as the box family, so any byte loaded by
            // ReadRecord yields some BarShape. Cylinder with a taper becomes a cone.
            switch (_shape)
            {
                case BarBaseShape.Cylinder:
                    switch (_direction) {
                        case BarTaper.ToPoint: return BarShape.ConeToPoint;
                        case BarTaper.ToMaximum: return BarShape.ConeToMax;
                        default: return BarShape.Cylinder;
                    }
                default:
                    switch (_direction) {
                        case BarTaper.ToPoint: return BarShape.PyramidToPoint;
                        case BarTaper.ToMaximum: return BarShape.PyramidToMax;
                        default: return BarShape.Box;
                    }
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetShape(BarShape value)
        {
            // Values outside the six listed shapes fall to default and leave the stored parts
            // unchanged.
            switch (value)
            {
                default: break;
                case BarShape.Box: _shape = BarBaseShape.Box; _direction = BarTaper.None; break;
                case BarShape.PyramidToPoint: _shape = BarBaseShape.Box; _direction = BarTaper.ToPoint; break;
                case BarShape.PyramidToMax: _shape = BarBaseShape.Box; _direction = BarTaper.ToMaximum; break;
                case BarShape.Cylinder: _shape = BarBaseShape.Cylinder; _direction = BarTaper.None; break;
                case BarShape.ConeToPoint: _shape = BarBaseShape.Cylinder; _direction = BarTaper.ToPoint; break;
                case BarShape.ConeToMax: _shape = BarBaseShape.Cylinder; _direction = BarTaper.ToMaximum; break;
            }
        }
        internal void CopyFrom(DataSeriesFormat.BarShapeState other)
        {
            _shape = other._shape;
            _direction = other._direction;
        }
        internal bool IsSameAs(DataSeriesFormat.BarShapeState other)
        {
            return (_shape == other._shape) && (_direction == other._direction);
        }
        internal void Reset() { _shape = BarBaseShape.Box; _direction = BarTaper.None; }

        /// <summary>
        /// Reads the c:shape value, treating a missing value as box. It maps the text to a
        /// BarShape, stores it through SetShape and returns it. Unrecognised text goes to
        /// ThrowCorrupt.
        /// </summary>
        internal BarShape Read(StyleElementReader element)
        {
            BarShape result = BarShape.Box;
            switch (((XmlPartReader)element).ReadOptionalStringVal("box"))
            {
                case "box": result = BarShape.Box; break;
                case "cone": result = BarShape.ConeToPoint; break;
                case "coneToMax": result = BarShape.ConeToMax; break;
                case "cylinder": result = BarShape.Cylinder; break;
                case "pyramid": result = BarShape.PyramidToPoint; break;
                case "pyramidToMax": result = BarShape.PyramidToMax; break;
                default: element.ThrowCorrupt(); break;
            }
            SetShape(result);
            return result;
        }
        /// <summary>
        /// Inverse of Read. The combined shape is turned back into the same text values, and Box or
        /// anything unmatched is written as box.
        /// </summary>
        internal void Write(XmlPartWriter writer)
        {
            string shape;
            switch (GetShape())
            {
                case BarShape.ConeToPoint: shape = "cone"; break;
                case BarShape.ConeToMax: shape = "coneToMax"; break;
                case BarShape.Cylinder: shape = "cylinder"; break;
                case BarShape.PyramidToPoint: shape = "pyramid"; break;
                case BarShape.PyramidToMax: shape = "pyramidToMax"; break;
                default: shape = "box"; break;
            }
            writer.WriteValElement("c", "shape", shape);
        }

        /// <summary>
        /// The two bytes are stored as read. GetShape's default branches give any stored value a
        /// BarShape.
        /// </summary>
        internal void ReadRecord(BiffRecordStream reader)
        {
            _shape = (BarBaseShape)((BiffStreamBase)reader).ReadByte();
            _direction = (BarTaper)((BiffStreamBase)reader).ReadByte();
        }
        /// <summary>
        /// When alwaysWriteLongPart is true the record is still written, but it carries Box and no
        /// taper in place of the stored shape.
        /// </summary>
        internal void WriteRecord(BiffRecordStream writer, bool alwaysWriteLongPart)
        {
            BarBaseShape shape;
            BarTaper direction;
            if (alwaysWriteLongPart)
            {
                shape = BarBaseShape.Box;
                direction = BarTaper.None;
            }
            else
            {
                shape = _shape;
                direction = _direction;
            }

            writer.BeginRecord(BiffRecordStream.RecordType.Chart3dBarShape);
            writer.WriteByte((int)shape);
            writer.WriteByte((int)direction);
            writer.EndRecord();
        }
    }

    /// <summary>
    /// Holds the marker of a series or point: its style, its size, an automatic flag and a
    /// pending-work state, plus its own ChartFormat for marker fill and edge. It is that format's
    /// source, so coloured marker defaults exist only for the Line group type. Every getter that
    /// reads style or size goes through Update first.
    /// </summary>
    internal class MarkerState : ChartFormat.IFormatSource
    {
        private readonly DataSeriesFormat _dataSeries;
        private readonly ChartFormat _shapeProperties;
        /// <summary>
        /// Pending work read by Update. DeriveAgain recomputes automatic values, MadeExplicit
        /// resolves a loaded automatic marker once and then fixes it, and None means style and size
        /// are current.
        /// </summary>
        private PendingMarkerWork _automatic;
        private MarkerStyle _markerStyle;
        /// <summary>
        /// Size is stored multiplied by 20: SetSize multiplies and GetSizePoints divides. A stored
        /// 140 reads back as 7 and 60 as 3, and integer division drops remainders, so 150 also
        /// reads as 7.
        /// </summary>
        private short _size;
        private bool _isAutoMarker;

        [System.Runtime.CompilerServices.SpecialName]
        internal Color GetBackColor()
        {
            return _shapeProperties.GetFillColor();
        }
        /// <summary>
        /// Setting either colour on a marker that is neither automatic nor styled switches it to
        /// automatic, so the next Update derives a style and size for it.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetBackColor(Color value)
        {
            _shapeProperties.SetFillColor(value);
            if (!this.HasMarker())
                this.SetAutomatic(true);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Color GetForeColor()
        {
            return _shapeProperties.GetLineColor();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetForeColor(Color value)
        {
            _shapeProperties.SetLineColor(value);
            if (!this.HasMarker())
                this.SetAutomatic(true);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal ChartFormat GetFormat()
        {
            return _shapeProperties;
        }

        /// <summary>
        /// No Update runs here, so a pending DeriveAgain or MadeExplicit is not resolved first. The
        /// answer uses the stored flag and style as they stand.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasMarker()
        {
            return _isAutoMarker || (_markerStyle != MarkerStyle.None);
        }

        /// <summary>
        /// Because Update runs first, a marker loaded as automatic reports false once resolved,
        /// since the MadeExplicit path clears the flag.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsAutomatic()
        {
            this.Update();
            return _isAutoMarker;
        }
        /// <summary>
        /// Returns the resolved size divided by 20, while GetRawSize below returns the stored value
        /// itself.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetSize()
        {
            this.Update();
            return this.GetSizePoints();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetSize(int value)
        {
            this.SetSize(value, true);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetRawSize()
        {
            this.Update();
            return _size;
        }
        /// <summary>
        /// Reports Automatic while the marker is automatic. GetActualStyle returns the resolved
        /// concrete style instead, for example the entry picked from ChartHelper.AutoMarkerStyles
        /// for a Line group type.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal MarkerStyle GetStyle()
        {
            this.Update();
            return _isAutoMarker ? MarkerStyle.Automatic : _markerStyle;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetStyle(MarkerStyle value)
        {
            this.SetStyle(value, true);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal MarkerStyle GetActualStyle()
        {
            this.Update();
            return _markerStyle;
        }

        [System.Runtime.CompilerServices.SpecialName]
        ChartImpl ChartFormat.IFormatSource.GetChart()
        {
            return this.GetPalette();
        }

        [System.Runtime.CompilerServices.SpecialName]
        ChartFormatParts ChartFormat.IFormatSource.GetParts()
        {
            return ChartFormatParts.Fill | ChartFormatParts.Line;
        }

        void ChartFormat.IFormatSource.Prepare(ChartFormatParts options)
        {
            _dataSeries.Refresh();
        }

        /// <summary>
        /// Only the Line group type gets a solid marker fill, in the series' non-legend automatic
        /// colour, matching the edge default below. Other group types get the window colour and no
        /// fill.
        /// </summary>
        void ChartFormat.IFormatSource.GetFillColorDefaults(out Color color, out ChartFillKind availability)
        {
            if (this.GetGroupType() == SeriesFormatKind.Line)
            {
                color = _dataSeries.GetAutomaticColor(false);
                availability = ChartFillKind.Solid;
            }
            else
            {
                color = SystemColors.Window;
                availability = ChartFillKind.None;
            }
        }

        /// <summary>
        /// Marker edges are always hairline. Line group types get a solid edge in the non-legend
        /// automatic colour, and others get no edge.
        /// </summary>
        void ChartFormat.IFormatSource.GetLineColorDefaults(out Color foreground, out ChartLinePattern pattern, out ChartLineWeight compound)
        {
            compound = ChartLineWeight.Hairline;
            if (this.GetGroupType() == SeriesFormatKind.Line)
            {
                foreground = _dataSeries.GetAutomaticColor(false);
                pattern = ChartLinePattern.Solid;
            }
            else
            {
                foreground = SystemColors.WindowText;
                pattern = ChartLinePattern.None;
            }
        }

        /// <summary>
        /// For Line group types the fill is the series' banded theme colour, but it is made
        /// available only for the six closed shapes listed. Plus, Star, X, None and any other style
        /// get no fill. Reading the style calls GetActualStyle, which runs Update first.
        /// </summary>
        void ChartFormat.IFormatSource.GetFillDefaults(out ThemeColor fillMode, out ChartFillKind availability)
        {
            availability = ChartFillKind.None;
            if (this.GetGroupType() == SeriesFormatKind.Line)
            {
                fillMode = _dataSeries.GetAutomaticFill();
                switch (this.GetActualStyle())
                {
                    case MarkerStyle.Square:
                    case MarkerStyle.Diamond:
                    case MarkerStyle.Triangle:
                    case MarkerStyle.Dot:
                    case MarkerStyle.Dash:
                    case MarkerStyle.Circle:
                        availability = ChartFillKind.Solid;
                        return;
                }
            }
            else
            {
                fillMode = new ThemeColor(ThemeColor.SystemColorKind.Window);
            }
        }

        /// <summary>
        /// Theme counterpart for the marker edge. Line group types get the banded automatic colour
        /// with a solid pattern, others get window text with no pattern, and the 0.75 value applies
        /// to both.
        /// </summary>
        void ChartFormat.IFormatSource.GetLineDefaults(out ThemeColor fillMode, out ChartLinePattern pattern, out float transparency)
        {
            transparency = 0.75f;
            if (this.GetGroupType() == SeriesFormatKind.Line)
            {
                fillMode = _dataSeries.GetAutomaticFill();
                pattern = ChartLinePattern.Solid;
            }
            else
            {
                fillMode = new ThemeColor(ThemeColor.SystemColorKind.WindowText);
                pattern = ChartLinePattern.None;
            }
        }

        /// <summary>
        /// Marker edits reach the host the same way series edits do, but without re-arming the
        /// marker.
        /// </summary>
        void ChartFormat.IFormatSource.OnChanged(PropertyCategory value)
        {
            _dataSeries.ApplyFillFormat(value);
        }

        /// <summary>
        /// A marker loaded as automatic (MadeExplicit) is copied in that same state, so it is still
        /// fixed on its first Update. Any other automatic marker is re-armed to DeriveAgain.
        /// Explicit markers copy style and size, and the marker format is copied in every case.
        /// </summary>
        internal void CopyFrom(DataSeriesFormat.MarkerState other)
        {
            if (other._isAutoMarker)
            {
                if (other._automatic == PendingMarkerWork.MadeExplicit)
                    SetLoadedAutomatic();
                else
                    SetAutomatic(true);
            }
            else
            {
                this.SetAutomatic(false);
                _markerStyle = other._markerStyle;
                _size = other._size;
            }
            _shapeProperties.CopyFrom(other._shapeProperties);
        }

        /// <summary>
        /// Both sides are updated first so pending automatic values are resolved before comparing.
        /// A loaded automatic marker therefore compares as explicit. Style and size count only when
        /// both markers are explicit, and the marker formats must always match.
        /// </summary>
        internal bool IsSameAs(DataSeriesFormat.MarkerState other)
        {
            this.Update();
            other.Update();
            bool result = (_isAutoMarker == other._isAutoMarker);
            if (result && !_isAutoMarker)
                result = (_markerStyle == other._markerStyle) && (_size == other._size);

            if (result)
                result = _shapeProperties.FormatEquals(other._shapeProperties);
            return result;
        }

        /// <summary>
        /// SetAutomatic(true) leaves DeriveAgain pending, so the Diamond style and size 140
        /// assigned here are replaced by derived values at the next Update.
        /// </summary>
        internal void Reset()
        {
            _shapeProperties.ResetToAutomatic();
            this.SetAutomatic(true);
            _markerStyle = MarkerStyle.Diamond;
            _size = 140;
        }

        internal void MakeAutomatic()
        {
            _shapeProperties.SetAutomaticDefaults();
            SetLoadedAutomatic();
        }

        /// <summary>
        /// Both marker colours become automatic. SetStyle with saveExisting false makes Automatic
        /// an automatic marker and any other value a fixed one, without first capturing an
        /// automatic size.
        /// </summary>
        internal void ApplyDefault(MarkerStyle value)
        {
            _shapeProperties.SetFillAutomatic(true);
            _shapeProperties.SetLineAutomatic(true);
            this.SetStyle(value, false);
            _size = (value == MarkerStyle.Dot) ? (short)60 : (short)140;
        }

        /// <summary>
        /// The assignment inside the condition sets _isAutoMarker and then tests it. Turning
        /// automatic on always re-arms DeriveAgain, and turning it off clears any pending work,
        /// including a MadeExplicit from loading.
        /// </summary>
        internal void SetAutomatic(bool automatic)
        {
            if (_isAutoMarker = automatic)
                _automatic = PendingMarkerWork.DeriveAgain;
            else
                _automatic = PendingMarkerWork.None;
        }

        /// <summary>
        /// Reads the children of the marker element. Symbol text maps to a style: auto makes the
        /// marker automatic, picture keeps Diamond, and unrecognised text goes to ThrowCorrupt.
        /// Size goes through SetSize, which fixes the marker. spPr fills the marker format, and
        /// extLst and other ignorable elements are skipped.
        /// </summary>
        internal void Read(StyleElementReader element)
        {
            element.ReadElement(
                delegate()
                {
                    MarkerStyle markerStyle;
                    switch (element.LocalName())
                    {
                        case "symbol":
                            markerStyle = MarkerStyle.Diamond;
                            switch (((XmlPartReader)element).ReadStringVal())
                            {
                                case "auto": markerStyle = MarkerStyle.Automatic; break;
                                case "circle": markerStyle = MarkerStyle.Circle; break;
                                case "dash": markerStyle = MarkerStyle.Dash; break;
                                case "diamond": markerStyle = MarkerStyle.Diamond; break;
                                case "dot": markerStyle = MarkerStyle.Dot; break;
                                case "none": markerStyle = MarkerStyle.None; break;
                                case "plus": markerStyle = MarkerStyle.Plus; break;
                                case "square": markerStyle = MarkerStyle.Square; break;
                                case "star": markerStyle = MarkerStyle.Star; break;
                                case "triangle": markerStyle = MarkerStyle.Triangle; break;
                                case "x": markerStyle = MarkerStyle.X; break;
                                case "picture": 
                                    break;
                                default: element.ThrowCorrupt(); break;
                            }

                            this.SetStyle(markerStyle, false); break;
                        case "size":
                            this.SetSize(element.ReadOptionalIntVal(2, 72, 5), false); break;
                        case "spPr":
                            _shapeProperties.ReadShapeProperties(element); break;
                        case "extLst":
                            element.SkipElement();
                            break;
                        default: ((XmlPartReader)element).SkipIgnorable(); break;
                    }
                });
        }
        
        /// <summary>
        /// Prepare first resolves pending automatic values, so a loaded automatic marker is written
        /// as explicit. The element appears only when a symbol must be written (writeSize is true
        /// or the marker is not automatic) or the marker format has explicit settings. Size and
        /// spPr need a style other than None, and size also needs an explicit marker.
        /// </summary>
        internal void Write(XmlPartWriter writer, bool writeSize)
        {
            this.Prepare();

            bool writeSymbol = (writeSize || !_isAutoMarker);
            bool writeSpPr = _shapeProperties.HasExplicitFormat(false);

            if (writeSymbol || writeSpPr)
            {
                writer.WriteStartElement("c", "marker");

                bool hasMarker = (_markerStyle != MarkerStyle.None);
                if (writeSymbol)
                {
                    string symbol;
                    if (_isAutoMarker)
                        symbol = "auto";
                    else
                    {
                        switch (_markerStyle)
                        {
                            // Circle and any style value without its own case are written as
                            // circle.
                            default: // MarkerStyle.Circle:
                                symbol = "circle"; break;
                            case MarkerStyle.Dash:
                                symbol = "dash"; break;
                            case MarkerStyle.Diamond:
                                symbol = "diamond"; break;
                            case MarkerStyle.Dot:
                                symbol = "dot"; break;
                            case MarkerStyle.None:
                                symbol = "none"; break;
                            case MarkerStyle.Plus:
                                symbol = "plus"; break;
                            case MarkerStyle.Square:
                                symbol = "square"; break;
                            case MarkerStyle.Star:
                                symbol = "star"; break;
                            case MarkerStyle.Triangle:
                                symbol = "triangle"; break;
                            case MarkerStyle.X:
                                symbol = "x"; break;
                        }
                    }

                    writer.WriteValElement("c", "symbol", symbol);

                    if (!_isAutoMarker && hasMarker)
                        writer.WriteIntValElement("c", "size", this.GetSizePoints());
                }

                if (writeSpPr && hasMarker)
                    _shapeProperties.WriteShapeProperties(writer, false);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads 8 skipped bytes, the style and a flags word, then either 4 skipped bytes for an
        /// automatic marker or two colours for an explicit one, and finally a 32-bit size cast to
        /// short. Bit 0x01 marks an automatic marker, which is loaded as MadeExplicit so the first
        /// Update fixes it.
        /// </summary>
        internal void ReadRecord(BiffRecordStream reader)
        {
            reader.Skip(8);
            _markerStyle = (MarkerStyle)((BiffStreamBase)reader).ReadUInt16();
            ushort flags = ((BiffStreamBase)reader).ReadUInt16();
            _isAutoMarker = (flags & 0x01) != 0;
            bool invertIfNegative = ((flags & 0x10) != 0);
            bool autoData = ((flags & 0x20) != 0);
            if (_isAutoMarker)
            {
                _automatic = PendingMarkerWork.MadeExplicit;
                _shapeProperties.SetAutomaticDefaults();

                reader.Skip(4);
            }
            else
            {
                _automatic = PendingMarkerWork.None;
                _shapeProperties.SetFillAutomatic(false);
                _shapeProperties.SetLineAutomatic(false);

                Color foreground = ((BiffStreamBase)reader).ReadColor();
                Color background = ((BiffStreamBase)reader).ReadColor();

                // For an explicit marker, bit 0x20 turns the edge off and bit 0x10 turns the fill
                // off. The edge weight is always Hairline.
                ChartLinePattern pattern = autoData ? ChartLinePattern.None : ChartLinePattern.Solid;
                ChartFillKind availability = invertIfNegative ? ChartFillKind.None : ChartFillKind.Solid;

                ((ShapeProperty.ShapePropertyList)_shapeProperties).SetLegacyLine(foreground, pattern, ChartLineWeight.Hairline);
                _shapeProperties.SetLegacyFill(background, availability);
            }
            _size = (short)((BiffStreamBase)reader).ReadUInt32();
        }
        /// <summary>
        /// After Prepare, writes both colours as 32-bit ARGB, then the style, a flags word, the two
        /// colour indexes and the stored size. The colours and indexes start from window text and
        /// 77, and GetLegacyLine and GetLegacyFill may overwrite them through ref. The flags word
        /// is built from invertIfNegative and a None edge pattern.
        /// </summary>
        internal void WriteRecord(BiffRecordStream writer)
        {
            this.Prepare();

            Color foreground = SystemColors.WindowText;
            Color background = SystemColors.WindowText;
            int foreIndex = 77;
            int backIndex = 77;
            ChartLinePattern pattern = ChartLinePattern.Solid;
            ChartLineWeight compound = ChartLineWeight.Hairline;
            _shapeProperties.GetLegacyLine(ref foreground, ref foreIndex, ref pattern, ref compound);
            bool invertIfNegative, autoData;
            _shapeProperties.GetLegacyFill(ref background, ref backIndex, out invertIfNegative);
            autoData = (pattern == ChartLinePattern.None);

            int foreColor = foreground.ToArgb();
            int backColor = background.ToArgb();

            writer.BeginRecord(BiffRecordStream.RecordType.MarkerFormat);
            writer.WriteInt32(foreColor);
            writer.WriteInt32(backColor);
            ((BiffStreamBase)writer).WriteUInt16((int)_markerStyle);
            ushort flags = 0;
            if (invertIfNegative)
                flags |= 0x10;
            if (autoData)
                flags |= 0x20;
            ((BiffStreamBase)writer).WriteUInt16((int)flags);
            ((BiffStreamBase)writer).WriteUInt16(foreIndex);
            ((BiffStreamBase)writer).WriteUInt16(backIndex);
            writer.WriteInt32((int)_size);
            writer.EndRecord();
        }

        [System.Runtime.CompilerServices.SpecialName]
        private SeriesFormatKind GetGroupType()
        {
            return _dataSeries.GetGroupType();
        }
        [System.Runtime.CompilerServices.SpecialName]
        private ushort GetColorIndex()
        {
            return _dataSeries.GetColorIndex();
        }
        /// <summary>
        /// The automatic size follows the series line. It is 140 (7 when read back) while the line
        /// is automatic, and otherwise the weight times 2, truncated, plus 3, all times 20.
        /// Example: weight 2.25 gives 4 + 3 = 7, so 140, and weight 1 gives 5, so 100.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private short GetAutomaticSize()
        {
            short result;
            ChartFormat proposedMarkerSize = this.GetSeriesFormat();
            if (proposedMarkerSize.IsLineAutomatic())
                result = 140;
            else
            {
                int points = (int)(proposedMarkerSize.GetLineWeight() * 2D) + 3;
                result = (short)(points * 20);
            }
            return result;
        }
        /// <summary>
        /// Only group type SeriesFormatKind.Line cycles the styles by colour index modulo the array length, so
        /// neighbouring series get different symbols. All other group types get Diamond.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private MarkerStyle GetAutomaticStyle()
        {
            if (this.GetGroupType() == SeriesFormatKind.Line)
            {
                int index = GetColorIndex();
                MarkerStyle[] styles = ChartHelper.AutoMarkerStyles;
                index %= styles.Length;
                return styles[index];
            }
            else
            {
                return MarkerStyle.Diamond;
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        private ChartImpl GetPalette()
        {
            return _dataSeries.GetPalette();
        }
        [System.Runtime.CompilerServices.SpecialName]
        private ChartFormat GetSeriesFormat()
        {
            return _dataSeries.GetFormat();
        }
        [System.Runtime.CompilerServices.SpecialName]
        private int GetSizePoints()
        {
            return _size / 20;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private Workbook GetColorScheme()
        {
            return _dataSeries.GetColorScheme();
        }

        /// <summary>
        /// Marks the marker automatic with a one-time resolution pending. It is used by
        /// MakeAutomatic and by CopyFrom for markers loaded as automatic.
        /// </summary>
        private void SetLoadedAutomatic()
        {
            _isAutoMarker = true;
            _automatic = PendingMarkerWork.MadeExplicit;
        }
        /// <summary>
        /// If the marker was automatic, its automatic style is captured first so a concrete symbol
        /// remains after automatic is turned off. The size is then stored times 20, so SetSize(5)
        /// stores 100.
        /// </summary>
        private void SetSize(int size, bool saveExisting)
        {
            if (_isAutoMarker)
            {
                _markerStyle = this.GetAutomaticStyle();
            }
            this.SetAutomatic(false);
            _size = (short)(size * 20);
        }
        /// <summary>
        /// Automatic only sets the flag and leaves style and size for Update to derive. Any other
        /// value fixes the marker. With saveExisting true, an automatic marker's derived size is
        /// captured first, while the XML reading and ApplyDefault paths pass false.
        /// </summary>
        private void SetStyle(MarkerStyle value, bool saveExisting)
        {
            if (value == MarkerStyle.Automatic)
                this.SetAutomatic(true);
            else
            {
                if (_isAutoMarker && saveExisting)
                    _size = GetAutomaticSize();
                this.SetAutomatic(false);
                _markerStyle = value;
            }
        }

        /// <summary>
        /// Re-arms the automatic fill and edge of the marker format and the marker itself. The
        /// parent's ResetAutomatic calls this.
        /// </summary>
        internal void ResetAutomatic()
        {
            _shapeProperties.InvalidateAutomatic(ChartFormatParts.Fill | ChartFormatParts.Line);
            this.InvalidateAutomatic();
        }
        /// <summary>
        /// Only an automatic marker with nothing pending is re-armed. A MadeExplicit marker keeps
        /// its pending one-time resolution, and an explicit marker is untouched.
        /// </summary>
        internal void InvalidateAutomatic()
        {
            if (_isAutoMarker && (_automatic == PendingMarkerWork.None))
                _automatic = PendingMarkerWork.DeriveAgain;
        }

        /// <summary>
        /// This resolves automatic marker values lazily, and every getter calls it before reading
        /// style or size. PendingMarkerWork.DeriveAgain means the values are automatic and need recomputing, so the style and
        /// size are derived again and the marker stays automatic. PendingMarkerWork.MadeExplicit marks an automatic marker
        /// loaded from a file: it is resolved once and then turned into a fixed marker, which is
        /// why _isAutoMarker is cleared. Both paths end in PendingMarkerWork.None, so nothing is recomputed until
        /// InvalidateAutomatic or SetAutomatic(true) re-arms it.
        /// </summary>
        private void Update()
        {
            _dataSeries.Refresh();
            if (_automatic != PendingMarkerWork.None)
            {
                switch (_automatic)
                {
                    case PendingMarkerWork.DeriveAgain:
                        _markerStyle = this.GetAutomaticStyle();
                        _size = this.GetAutomaticSize();
                        break;
                    case PendingMarkerWork.MadeExplicit:
                        _markerStyle = this.GetAutomaticStyle();
                        // When the series line is hidden, the loaded marker gets size 100, read
                        // back as 5. Otherwise the same line-weight rule as GetAutomaticSize
                        // applies.
                        if (this.GetSeriesFormat().IsNoLine())
                            _size = 100;
                        else
                            _size = this.GetAutomaticSize();
                        _isAutoMarker = false;
                        break;
                }
                _automatic = PendingMarkerWork.None;
            }
        }
        /// <summary>
        /// Runs Update and then EnsureFormats on the marker format, before either writer reads
        /// stored values.
        /// </summary>
        private void Prepare()
        {
            this.Update();
            _shapeProperties.EnsureFormats();
        }

        /// <summary>
        /// _dataSeries is set before the ChartFormat is built, because this object is that format's
        /// source and its defaults call back into the series.
        /// </summary>
        internal MarkerState(DataSeriesFormat dataSeries)
        {
            _dataSeries = dataSeries;
            _shapeProperties = new ChartFormat(this);
        }

    }

    /// <summary>
    /// Pie explosion amount, also written as the PieFormat record. ApplyChartType sets 25 for
    /// exploded pie and doughnut types and 0 otherwise, and IsExploded is true for any value above
    /// 0.
    /// </summary>
    internal class ExplosionState
    {
        // This class saves and loads the following chart element:
        //      c:explosion

        private ushort _explode;

        [System.Runtime.CompilerServices.SpecialName] internal int GetValue() { return _explode; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetValue(int value)
        {
            _explode = (ushort)value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsExploded() { return _explode > 0; }
        internal void CopyFrom(DataSeriesFormat.ExplosionState other)
        {
            _explode = other._explode;
        }
        internal bool IsSameAs(DataSeriesFormat.ExplosionState other)
        {
            return _explode == other._explode;
        }
        internal void Reset() { _explode = 0; }

        internal void Read(StyleElementReader element)
        {
            this.SetValue(element.ReadSingleValInt());
        }
        /// <summary>
        /// Zero is skipped unless alwaysWrite is true, so a default explosion normally produces no
        /// element.
        /// </summary>
        internal void Write(XmlPartWriter writer, bool alwaysWrite)
        {
            if (alwaysWrite || (this.GetValue() != 0))
                writer.WriteCountValElement("c", "explosion", this.GetValue());
        }

        internal void ReadRecord(BiffRecordStream reader)
        {
            _explode = ((BiffStreamBase)reader).ReadUInt16();
        }
        internal void WriteRecord(BiffRecordStream writer)
        {
            writer.BeginRecord(BiffRecordStream.RecordType.PieFormat);
            ((BiffStreamBase)writer).WriteUInt16((int)_explode);
            writer.EndRecord();
        }
    }

    /// <summary>
    /// Packs two independent flags, smoothing and 3D bubbles, into one SeriesFormatFlags value that
    /// the SerFmt record stores whole. Each setter touches only its own bit, so other bits kept by
    /// ReadRecord survive, and CopyFrom and IsSameAs treat the value as a unit.
    /// </summary>
    internal class SmoothState
    {
        private SeriesFormatFlags _flags;

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsBubble3D() { return (_flags & SeriesFormatFlags.Bubbles3D) != 0; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetBubble3D(bool set)
        {
            if (set)
                _flags |= SeriesFormatFlags.Bubbles3D;
            else
                _flags &= ~SeriesFormatFlags.Bubbles3D;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsSmooth() { return (_flags & SeriesFormatFlags.Smoothed) != 0; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetSmooth(bool set)
        {
            if (set)
                _flags |= SeriesFormatFlags.Smoothed;
            else
                _flags &= ~SeriesFormatFlags.Smoothed;
        }

        internal void CopyFrom(DataSeriesFormat.SmoothState other)
        {
            _flags = other._flags;
        }

        internal bool IsSameAs(DataSeriesFormat.SmoothState other)
        {
            return _flags == other._flags;
        }

        internal void Reset()
        {
            _flags = SeriesFormatFlags.None;
        }

        internal void ReadBubble3D(StyleElementReader element)
        {
            this.SetBubble3D(element.ReadFlag());
        }
        /// <summary>
        /// bubble3D is written only when set, while smooth below is always written with its current
        /// value, including false.
        /// </summary>
        internal void WriteBubble3D(XmlPartWriter writer)
        {
            if (this.IsBubble3D())
            {
                writer.WriteExplicitBoolElement("c", "bubble3D", true);
            }
        }

        internal void ReadSmooth(StyleElementReader element)
        {
            this.SetSmooth(element.ReadFlag());
        }
        internal void WriteSmooth(XmlPartWriter writer)
        {
            writer.WriteExplicitBoolElement("c", "smooth", this.IsSmooth());
        }

        internal void ReadRecord(BiffRecordStream reader)
        {
            _flags = (SeriesFormatFlags)((BiffStreamBase)reader).ReadUInt16();
        }

        /// <summary>
        /// Any nonzero value, including bits kept from ReadRecord, causes the record to be written.
        /// An all-clear value writes nothing.
        /// </summary>
        internal void WriteRecord(BiffRecordStream writer)
        {
            if (_flags != SeriesFormatFlags.None)
            {
                writer.BeginRecord(BiffRecordStream.RecordType.SerFmt);
                ((BiffStreamBase)writer).WriteUInt16((int)_flags);
                writer.EndRecord();
            }
        }
    }
}
