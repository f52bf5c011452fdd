/*
 * Represents one chart group: a set of series plotted with one plot kind on one axis group,
 * together with group-wide options such as stacking, direction, gap and overlap, pie angle and
 * hole, bubble options, the of-pie split, drop, high-low, series and leader lines, and up-down
 * bars. Public properties check that the chart is writable, validate ranges, store the value and
 * call OnChanged, which drops cached flags or series lists and notifies the chart model. The chart
 * type is not stored. ChartGroupFlags derives a family from plotKind and the 3D view, GetChartType
 * maps that family to a ChartType, and SetChartType performs the reverse mapping. The same fields
 * are read and written both as chart XML and as BIFF records.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

internal partial class ChartGroup : IChartGroup, DataSeriesFormat.ISeriesHost, DataLabelFormat.IDataLabelOptions
{
	/// <summary>
	/// Owning collection; the chart model is reached through it.
	/// </summary>
	private ChartGroupCollection groups;

	private SeriesCollection2 seriesCollection;

	/// <summary>
	/// Group-level series format. Its bar shape, smoothing, explosion and marker settings are the
	/// group defaults used by GetChartType and the writers.
	/// </summary>
	private DataSeriesFormat seriesFormat;

	/// <summary>
	/// Series-scope and group-scope label formats, selected by GetLabels.
	/// </summary>
	private DataLabelFormat seriesLabels;

	private DataLabelFormat groupLabels;

	/// <summary>
	/// Drives the flags, sort order, label rules, blanks handling and which BIFF record is written.
	/// </summary>
	private ChartGroupType plotKind;

	/// <summary>
	/// Lazy cache built by GetFlags; null means it must be recomputed.
	/// </summary>
	private ChartGroupFlags flags;

	/// <summary>
	/// 0 for primary and 1 for secondary, cast directly to the public AxisGroup.
	/// </summary>
	private int axisGroup;

	/// <summary>
	/// Each line format and the up-down pair is null when that element is absent, and the Has*
	/// properties test for null.
	/// </summary>
	private LinesFormat dropLines;

	private LinesFormat hiLoLines;

	private LinesFormat seriesLines;

	private LinesFormat leaderLines;

	private UpDownBarSet.UpDownBarPair upDownBars;

	/// <summary>
	/// Non-null only for groups built or read as of-pie.
	/// </summary>
	private SplitSettings split;

	/// <summary>
	/// Position in the owning collection; series store it as their group index, and Reorder keeps
	/// the two in step.
	/// </summary>
	private int index;

	private bool varyByCategories;

	private bool stacked;

	private bool stacked100;

	private bool hasShadow;

	private bool horizontal;

	private bool filled;

	private bool shading;

	/// <summary>
	/// Kept in -100..100 in the model; the BIFF bar record stores it negated.
	/// </summary>
	private short overlap;

	/// <summary>
	/// 0..500 with a default of 150; written to XML only when it differs from 150, except for
	/// of-pie groups, which always write it.
	/// </summary>
	private ushort gapWidth;

	private ushort firstSliceAngle;

	/// <summary>
	/// 0 means no hole; a 2D pie group with a hole counts as a doughnut.
	/// </summary>
	private ushort holeSize;

	/// <summary>
	/// Read from the radar BIFF record and written back unchanged.
	/// </summary>
	private ushort radarReserved;

	private ushort bubbleScale;

	private SizeRepresents sizeRepresents;

	private bool isBubble;

	private bool showNegativeBubbles;

	public AxisGroup AxisGroup => (AxisGroup)axisGroup;

	/// <summary>
	/// The setter validates 0..300 and truncates through the cast, so 150.9 stores 150.
	/// </summary>
	public double BubbleScale
	{
		get
		{
			return GetBubbleScale();
		}
		set
		{
			CheckWrite();
			ChartHelper.CheckRange(value, 0.0, 300.0, "BubbleScale");
			bubbleScale = (ushort)value;
			OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Layout | ModifyTypeInternal.Series, InvalidateScope.None);
		}
	}

	public IChart Chart => GetModel();

	/// <summary>
	/// The setter accepts 10..90 and invalidates the flags, because a hole turns the Pie family
	/// into Doughnut.
	/// </summary>
	public double DoughnutHoleSize
	{
		get
		{
			return holeSize;
		}
		set
		{
			CheckWrite();
			ChartHelper.CheckRange(value, 10.0, 90.0, "DoughnutHoleSize");
			holeSize = (ushort)value;
			OnChanged(ChartChangeKind.Format, ModifyTypeInternal.ChartType, InvalidateScope.Flags);
		}
	}

	public IDownBars DownBars
	{
		get
		{
			if (!HasUpDownBars)
			{
				return null;
			}
			return upDownBars.GetDownBars();
		}
	}

	public IDropLines DropLines => dropLines;

	/// <summary>
	/// The setter rounds instead of truncating, so 45.6 stores 46.
	/// </summary>
	public double FirstSliceAngle
	{
		get
		{
			return GetFirstSliceAngle();
		}
		set
		{
			CheckWrite();
			ChartHelper.CheckRange(value, 0.0, 360.0, "FirstSliceAngle");
			int a = (int)Math.Round(value);
			SetFirstSliceAngle(a);
			OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
		}
	}

	/// <summary>
	/// Both get and set fail for groups whose flags do not support gap width.
	/// </summary>
	public double GapWidth
	{
		get
		{
			CheckGapWidth();
			return gapWidth;
		}
		set
		{
			CheckGapWidth();
			CheckWrite();
			ChartHelper.CheckRange(value, 0.0, 500.0, "GapWidth");
			gapWidth = (ushort)value;
			OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
		}
	}

	public bool Has3DShading
	{
		get
		{
			return shading;
		}
		set
		{
			CheckWrite();
			if (shading != value)
			{
				shading = value;
				OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
			}
		}
	}

	/// <summary>
	/// Turning the lines on creates a reset line format, and turning them off disposes it; only a
	/// real change notifies the model.
	/// </summary>
	public bool HasDropLines
	{
		get
		{
			return dropLines != null;
		}
		set
		{
			CheckWrite();
			if (HasDropLines != value)
			{
				if (value)
				{
					EnsureDropLines(true);
				}
				else
				{
					RemoveDropLines();
				}
				OnChanged(ChartChangeKind.Elements, ModifyTypeInternal.Series, InvalidateScope.None);
			}
		}
	}

	/// <summary>
	/// Also invalidates the flags, because high-low lines are part of how GetChartType detects
	/// StockHLC and StockOHLC.
	/// </summary>
	public bool HasHiLoLines
	{
		get
		{
			return hiLoLines != null;
		}
		set
		{
			CheckWrite();
			if (HasHiLoLines != value)
			{
				if (value)
				{
					EnsureHiLoLines(true);
				}
				else
				{
					RemoveHiLoLines();
				}
				OnChanged(ChartChangeKind.Elements, ModifyTypeInternal.ChartType | ModifyTypeInternal.Series, InvalidateScope.Flags);
			}
		}
	}

	/// <summary>
	/// Radar axis labels are stored as the visibility of the group's category axis, and they read
	/// as false whenever the flags do not support them.
	/// </summary>
	public bool HasRadarAxisLabels
	{
		get
		{
			CheckRead();
			if (SupportsRadarAxisLabels())
			{
				return GetRadarLabels();
			}
			return false;
		}
		set
		{
			CheckWrite();
			SetRadarLabels(value);
			OnChanged(ChartChangeKind.Elements, ModifyTypeInternal.Layout, InvalidateScope.None);
		}
	}

	public bool HasSeriesLines
	{
		get
		{
			return seriesLines != null;
		}
		set
		{
			CheckWrite();
			if (HasSeriesLines != value)
			{
				if (value)
				{
					EnsureSeriesLines(true);
				}
				else
				{
					RemoveSeriesLines();
				}
				OnChanged(ChartChangeKind.Elements, ModifyTypeInternal.Appearance, InvalidateScope.None);
			}
		}
	}

	/// <summary>
	/// Also invalidates the flags, because up-down bars are part of how GetChartType detects
	/// StockOHLC.
	/// </summary>
	public bool HasUpDownBars
	{
		get
		{
			return upDownBars != null;
		}
		set
		{
			CheckWrite();
			if (HasUpDownBars != value)
			{
				if (value)
				{
					EnsureUpDownBars(true);
				}
				else
				{
					RemoveUpDownBars();
				}
				OnChanged(ChartChangeKind.Elements, ModifyTypeInternal.ChartType | ModifyTypeInternal.Series, InvalidateScope.Flags);
			}
		}
	}

	public IHiLoLines HiLoLines => hiLoLines;

	public int Index => index;

	/// <summary>
	/// The setter validates -100..100 and truncates through the cast.
	/// </summary>
	public double Overlap
	{
		get
		{
			return GetOverlapValue();
		}
		set
		{
			CheckWrite();
			ChartHelper.CheckRange(value, -100.0, 100.0, "Overlap");
			overlap = (short)value;
			OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
		}
	}

	public ITickLabels RadarAxisLabels
	{
		get
		{
			if (HasRadarAxisLabels)
			{
				return GetCategoryAxis().TickLabels;
			}
			return null;
		}
	}

	/// <summary>
	/// Without split settings, the getter reports 75 and the setter only validates.
	/// </summary>
	public double SecondPlotSize
	{
		get
		{
			if (HasSplitSettings())
			{
				return split.GetSecondPlotSize();
			}
			return 75.0;
		}
		set
		{
			CheckWrite();
			ChartHelper.CheckRange(value, 5.0, 200.0, "SecondPlotSize");
			if (HasSplitSettings())
			{
				int a = (int)Math.Round(value);
				split.SetSecondPlotSize(a);
				OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
			}
		}
	}

	public ISeriesCollection SeriesCollection => GetSeries();

	public ISeriesLines SeriesLines => seriesLines;

	public bool ShowNegativeBubbles
	{
		get
		{
			return GetShowNegativeBubbles();
		}
		set
		{
			CheckWrite();
			showNegativeBubbles = value;
			OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
		}
	}

	public SizeRepresents SizeRepresents
	{
		get
		{
			return GetSizeRepresents();
		}
		set
		{
			CheckWrite();
			ChartHelper.Validate(value);
			sizeRepresents = value;
			OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
		}
	}

	/// <summary>
	/// Without split settings, this reads as Position and writes are dropped after validation; a
	/// stored write also clears automatic.
	/// </summary>
	public ChartSplitType SplitType
	{
		get
		{
			if (HasSplitSettings())
			{
				return split.GetSplitType();
			}
			return ChartSplitType.Position;
		}
		set
		{
			CheckWrite();
			ChartHelper.Validate(value);
			if (HasSplitSettings())
			{
				split.SetSplitType(value);
				OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
			}
		}
	}

	/// <summary>
	/// Reads as 2 without split settings. With them, the value goes to the field that belongs to
	/// the current split type.
	/// </summary>
	public double SplitValue
	{
		get
		{
			if (HasSplitSettings())
			{
				return split.GetSplitValue();
			}
			return 2.0;
		}
		set
		{
			CheckWrite();
			if (HasSplitSettings())
			{
				split.SetSplitValue(value);
				OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
			}
		}
	}

	public IUpBars UpBars
	{
		get
		{
			if (!HasUpDownBars)
			{
				return null;
			}
			return upDownBars.GetUpBars();
		}
	}

	/// <summary>
	/// Stored as requested even when the group cannot vary colours; VariesColors combines it with
	/// the flag.
	/// </summary>
	public bool VaryByCategories
	{
		get
		{
			return varyByCategories;
		}
		set
		{
			CheckWrite();
			if (varyByCategories != value)
			{
				varyByCategories = value;
				OnChanged(ChartChangeKind.Colors, ModifyTypeInternal.Layout | ModifyTypeInternal.Series | ModifyTypeInternal.Render, InvalidateScope.Flags);
			}
		}
	}

	public bool HasLeaderLines()
	{
		return leaderLines != null;
	}

	/// <summary>
	/// Turning leader lines on creates reset defaults, and turning them off disposes them; only a
	/// real change notifies the model.
	/// </summary>
	public void SetHasLeaderLines(bool value)
	{
		CheckWrite();
		if (HasLeaderLines() != value)
		{
			if (value)
			{
				EnsureLeaderLines(true);
			}
			else
			{
				RemoveLeaderLines();
			}
			OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
		}
	}

	public ILeaderLines GetLeaderLines()
	{
		return leaderLines;
	}

	internal double GetOverlapValue()
	{
		return overlap;
	}

	/// <summary>
	/// Ranks by plot kind first: surface and other kinds (-1), pie and of-pie (0), area (10),
	/// filled radar (20), columns (30), horizontal bars (40), lines (50), other radar (60), scatter
	/// (70). Ties are broken by axis group and then by current index, so, for example, a line group
	/// sorts after a column group whatever their indexes.
	/// </summary>
	internal int CompareTo(ChartGroup other)
	{
		int num = GetSortOrder();
		int num2 = other.GetSortOrder();
		if (num < num2)
		{
			return -1;
		}
		if (num > num2)
		{
			return 1;
		}
		num = axisGroup;
		num2 = other.GetAxisGroup();
		if (num < num2)
		{
			return -1;
		}
		if (num > num2)
		{
			return 1;
		}
		num = index;
		num2 = other.index;
		if (num < num2)
		{
			return -1;
		}
		if (num > num2)
		{
			return 1;
		}
		return 0;
	}

	internal SeriesFormatKind GetChartFormat()
	{
		return GetFlags().GetFormatKind();
	}

	/// <summary>
	/// Default label position for each plot kind; bars switch to Center when stacked, and pies
	/// switch to Center once they have a hole.
	/// </summary>
	internal DataLabelPosition GetDataLabelPosition()
	{
		switch (plotKind)
		{
		case ChartGroupType.Area:
		case ChartGroupType.Surface:
			return DataLabelPosition.Center;
		case ChartGroupType.Bar:
			if (IsAnyStacked())
			{
				return DataLabelPosition.Center;
			}
			return DataLabelPosition.OutsideEnd;
		case ChartGroupType.BopPop:
			return DataLabelPosition.BestFit;
		case ChartGroupType.Pie:
			if (HasHole())
			{
				return DataLabelPosition.Center;
			}
			return DataLabelPosition.BestFit;
		case ChartGroupType.Line:
		case ChartGroupType.Scatter:
			return DataLabelPosition.Right;
		case ChartGroupType.Radar:
			return DataLabelPosition.OutsideEnd;
		default:
			return DataLabelPosition.Center;
		}
	}

	internal bool SupportsLabels()
	{
		return !IsExtended();
	}

	internal bool SupportsTrendlineLabels()
	{
		return !IsExtended();
	}

	/// <summary>
	/// Position value 0 is always accepted. Area, radar and surface reject every other position, 3D
	/// bars and 3D line or scatter groups accept none beyond 0, 2D bars allow OutsideEnd only when
	/// unstacked, and pies lose every other position once they have a hole.
	/// </summary>
	internal bool IsLabelPositionValid(DataLabelPosition position)
	{
		if ((int)position == 0)
		{
			return true;
		}
		switch (plotKind)
		{
		case ChartGroupType.Area:
		case ChartGroupType.Radar:
		case ChartGroupType.Surface:
			return false;
		case ChartGroupType.Bar:
			if (!IsThreeD())
			{
				if (position == DataLabelPosition.OutsideEnd)
				{
					return !IsAnyStacked();
				}
				if ((int)position >= 2 && (int)position <= 4)
				{
					return true;
				}
			}
			return false;
		case ChartGroupType.BopPop:
		case ChartGroupType.Pie:
			return (((int)position >= 1 && (int)position <= 3) || position == DataLabelPosition.BestFit) && !HasHole();
		case ChartGroupType.Line:
		case ChartGroupType.Scatter:
			if (!IsThreeD() && (position == DataLabelPosition.Center || ((int)position >= 5 && (int)position <= 8)))
			{
				return true;
			}
			return false;
		default:
			return false;
		}
	}

	/// <summary>
	/// Bubble size is valid only for bubble groups, and percentage only for pie and of-pie groups.
	/// </summary>
	internal bool IsLabelContentValid(LabelContent content)
	{
		switch (content)
		{
		case LabelContent.BubbleSize:
			return IsBubble();
		case LabelContent.Percentage:
			if (plotKind != ChartGroupType.Pie)
			{
				return plotKind == ChartGroupType.BopPop;
			}
			return true;
		case LabelContent.Value:
		case LabelContent.CategoryName:
		case LabelContent.SeriesName:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Bubble sizes are valid only for bubble groups; every other data kind is accepted for this
	/// group.
	/// </summary>
	internal bool IsDataKindValid(SeriesDataKind kind)
	{
		switch (kind)
		{
		case SeriesDataKind.Name:
		case SeriesDataKind.Values:
		case SeriesDataKind.Categories:
			return !IsExtended();
		case SeriesDataKind.BubbleSizes:
			return IsBubble();
		default:
			return true;
		}
	}

	internal ChartAxisGroup.AxisGroups GetAxisGroups()
	{
		return GetModel().GetAxes();
	}

	internal int GetAxisGroup()
	{
		return axisGroup;
	}

	internal ushort GetBubbleScale()
	{
		return bubbleScale;
	}

	internal bool GetShowNegativeBubbles()
	{
		return showNegativeBubbles;
	}

	internal SizeRepresents GetSizeRepresents()
	{
		return sizeRepresents;
	}

	internal ChartImpl GetModel()
	{
		return groups.GetModel();
	}

	internal ChartGroupType GetPlotKind()
	{
		return plotKind;
	}

	internal ChartType GetChartType()
	{
		return GetFlags().GetChartType();
	}

	internal ChartTypeInternal GetChartFamily()
	{
		return GetFlags().GetFamily();
	}

	/// <summary>
	/// Recomputed after any Invalidate(Flags), so its answers follow the current plot kind, 3D view
	/// and series count.
	/// </summary>
	internal ChartGroupFlags GetFlags()
	{
		if (flags == null)
		{
			flags = new ChartGroupFlags(this);
		}
		return flags;
	}

	internal ChartLayout.SeriesLayout GetSeriesLayout(bool create)
	{
		return GetModel().Ớ().GetSeriesLayout(index, create);
	}

	/// <summary>
	/// Adapts the chart-wide blanks mode to what each plot kind can show. Bars and pies turn
	/// Interpolated into NotPlotted, and unstacked area does the same. Stacked area, line and
	/// scatter treat blanks as zero, and filled radar maps the mode's zero value to Zero. Extended
	/// charts use the setting unchanged.
	/// </summary>
	internal DisplayBlanksAs GetEffectiveDisplayBlanksAs()
	{
		DisplayBlanksAs displayBlanksAs = GetModel().GetDisplayBlanksAs();
		if (GetModel().IsChartEx())
		{
			return displayBlanksAs;
		}
		switch (plotKind)
		{
		case ChartGroupType.Bar:
		case ChartGroupType.Pie:
			if (displayBlanksAs == DisplayBlanksAs.Interpolated)
			{
				displayBlanksAs = DisplayBlanksAs.NotPlotted;
			}
			break;
		case ChartGroupType.Area:
			if (IsAnyStacked())
			{
				displayBlanksAs = DisplayBlanksAs.Zero;
			}
			else if (displayBlanksAs == DisplayBlanksAs.Interpolated)
			{
				displayBlanksAs = DisplayBlanksAs.NotPlotted;
			}
			break;
		case ChartGroupType.Line:
		case ChartGroupType.Scatter:
			if (IsAnyStacked())
			{
				displayBlanksAs = DisplayBlanksAs.Zero;
			}
			break;
		case ChartGroupType.Radar:
			if (IsFilled() && (int)displayBlanksAs == 0)
			{
				displayBlanksAs = DisplayBlanksAs.Zero;
			}
			break;
		case ChartGroupType.Surface:
			break;
		}
		return displayBlanksAs;
	}

	internal DataSeriesFormat GetSeriesFormat()
	{
		return seriesFormat;
	}

	internal int GetFirstSliceAngle()
	{
		return firstSliceAngle;
	}

	internal void SetFirstSliceAngle(int angle)
	{
		firstSliceAngle = (ushort)angle;
	}

	internal bool IsThreeD()
	{
		return GetModel().IsView3DRightAngle();
	}

	/// <summary>
	/// True when the 3D view is not clustered and the group is not stacked.
	/// </summary>
	internal bool IsDepthLayout()
	{
		if (!GetModel().GetView3D().IsClustered())
		{
			return !IsStacked();
		}
		return false;
	}

	internal bool HasSplitSettings()
	{
		return split != null;
	}

	internal bool IsBarOfPie()
	{
		if (HasSplitSettings())
		{
			return split.GetKind() == OfPieKind.Bar;
		}
		return false;
	}

	internal bool IsBubble()
	{
		return isBubble;
	}

	internal bool HasValueCategoryAxis()
	{
		return GetCategoryAxis().GetOptions().IsValueScale();
	}

	internal bool AreBlanksZero()
	{
		return GetEffectiveDisplayBlanksAs() == DisplayBlanksAs.Zero;
	}

	internal bool HasHole()
	{
		return holeSize > 0;
	}

	internal bool IsFilled()
	{
		return filled;
	}

	internal bool IsExtended()
	{
		return false;
	}

	/// <summary>
	/// Effects are supported only in 2D charts that are not extended: always for area, bar, line,
	/// radar and scatter, for pies only without a hole, and never for other kinds.
	/// </summary>
	internal bool SupportsEffects()
	{
		if (!IsThreeD())
		{
			if (GetModel().IsChartEx())
			{
				return false;
			}
			switch (GetPlotKind())
			{
			case ChartGroupType.Pie:
				return !HasHole();
			default:
				return false;
			case ChartGroupType.Area:
			case ChartGroupType.Bar:
			case ChartGroupType.Line:
			case ChartGroupType.Radar:
			case ChartGroupType.Scatter:
				break;
			}
			return true;
		}
		return false;
	}

	internal bool IsScatter()
	{
		return plotKind == ChartGroupType.Scatter;
	}

	internal bool IsStacked()
	{
		return stacked;
	}

	internal bool IsStacked100()
	{
		return stacked100;
	}

	internal bool IsAnyStacked()
	{
		if (!IsStacked())
		{
			return IsStacked100();
		}
		return true;
	}

	/// <summary>
	/// Stock charts are recognised from the group's shape: an unstacked line group with high-low
	/// lines and exactly three series is HLC, and one with up-down bars and four series is OHLC.
	/// For example, an HLC group that gains a fourth series maps to a line type unless it also has
	/// up-down bars.
	/// </summary>
	internal bool IsStockHlc()
	{
		if (plotKind == ChartGroupType.Line && HasHiLoLines && !IsAnyStacked())
		{
			return GetSeries().Count == 3;
		}
		return false;
	}

	internal bool IsStockOhlc()
	{
		if (plotKind == ChartGroupType.Line && HasUpDownBars && !IsAnyStacked())
		{
			return GetSeries().Count == 4;
		}
		return false;
	}

	internal bool IsHorizontal()
	{
		return horizontal;
	}

	internal CategoryKind GetCategoryKind()
	{
		if (!IsScatter())
		{
			return CategoryKind.Auto;
		}
		return CategoryKind.Value;
	}

	internal SeriesCollection2 GetSeries()
	{
		return seriesCollection;
	}

	/// <summary>
	/// Requires both the stored request and the flags' permission.
	/// </summary>
	internal bool VariesColors()
	{
		if (varyByCategories && CanVaryColors())
		{
			return true;
		}
		return false;
	}

	internal bool SupportsRadarAxisLabels()
	{
		return GetFlags().SupportsRadarLabels();
	}

	internal bool CanVaryColors()
	{
		return GetFlags().CanVaryColors();
	}

	/// <summary>
	/// The group hosts its own series format with no group type and no point count; the chart model
	/// supplies the palette.
	/// </summary>
	SeriesFormatKind DataSeriesFormat.ISeriesHost.GetGroupType()
	{
		return SeriesFormatKind.None;
	}

	ChartImpl DataSeriesFormat.ISeriesHost.GetPalette()
	{
		return GetModel();
	}

	bool DataSeriesFormat.ISeriesHost.TryGetPointCount(out int pointIndex)
	{
		pointIndex = 0;
		return false;
	}

	void DataSeriesFormat.ISeriesHost.ApplyFillFormat(PropertyCategory theme)
	{
	}

	/// <summary>
	/// The group's label formats use fixed options: horizontal text, no rotation, no manual layout
	/// and no automatic text.
	/// </summary>
	bool DataLabelFormat.IDataLabelOptions.VerticalText
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	int DataLabelFormat.IDataLabelOptions.DefaultRotation
	{
		get
		{
			return 0;
		}
	}

	FontRecord DataLabelFormat.IDataLabelOptions.GetDefaultRunFormat(bool create)
	{
		return GetModel().ḥ();
	}

	string DataLabelFormat.IDataLabelOptions.GetAutoText()
	{
		return null;
	}

	bool DataLabelFormat.IDataLabelOptions.ShouldSerialize(bool value)
	{
		return false;
	}

	bool DataLabelFormat.IDataLabelOptions.HasManualLayout
	{
		get
		{
			return false;
		}
	}

	bool DataLabelFormat.IDataLabelOptions.AlwaysWriteRotation
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Label text edits notify the model as appearance changes.
	/// </summary>
	void DataLabelFormat.IDataLabelOptions.OnTextChanged()
	{
		OnChanged(ChartChangeKind.Format, ModifyTypeInternal.Appearance, InvalidateScope.None);
	}

	void DataLabelFormat.IDataLabelOptions.SetDefaultRunFormat(FontRecord font)
	{
	}

	/// <summary>
	/// Releases the owned parts before clearing the references; the group must not be used
	/// afterwards.
	/// </summary>
	internal void Dispose(Worksheet context)
	{
		seriesCollection.Dispose();
		seriesLabels.Dispose(context);
		groupLabels.Dispose(context);
		RemoveSplit();
		RemoveDropLines();
		RemoveHiLoLines();
		RemoveLeaderLines();
		RemoveSeriesLines();
		RemoveUpDownBars();
		groups = null;
		flags = null;
		seriesCollection = null;
		seriesFormat = null;
		seriesLabels = null;
		groupLabels = null;
	}

	internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
	{
		seriesLabels.UpdateReferences(update);
		groupLabels.UpdateReferences(update);
	}

	internal void RefreshLabels()
	{
		seriesLabels.ActivateSeries();
		groupLabels.ActivateSeries();
	}

	internal void InvalidateLabels()
	{
		seriesLabels.DeactivateSeries();
		groupLabels.DeactivateSeries();
	}

	internal void CheckDataKind(SeriesDataKind kind)
	{
		if (!IsDataKindValid(kind))
		{
			ChartHelper.ThrowInvalidForChartType();
		}
	}

	internal void CheckErrorBars(ErrorBarDirection direction)
	{
		if (!GetFlags().SupportsErrorBars(direction))
		{
			ChartHelper.ThrowInvalidForChartType();
		}
	}

	internal void CheckGapWidth()
	{
		CheckRead();
		if (!GetFlags().SupportsGapWidth())
		{
			ChartHelper.ThrowInvalidForChartType();
		}
	}

	internal void CheckTrendlines()
	{
		if (!GetFlags().SupportsTrendlines())
		{
			ChartHelper.ThrowInvalidForChartType();
		}
	}

	internal void ApplyFormat(DataSeriesFormat format)
	{
		GetSeries().ApplyFormat(format);
	}

	internal ChartAxis GetAxis(AxisType axisType)
	{
		return GetAxisGroups().GetAxis(axisType, GetAxisGroup());
	}

	internal ChartAxis GetCategoryAxis()
	{
		return GetAxis(AxisType.Category);
	}

	internal ChartAxis GetValueAxis()
	{
		return GetAxis(AxisType.Value);
	}

	/// <summary>
	/// Takes bar shape, smoothing and explosion from the group format. When a first series exists,
	/// its style overrides lines, markers, explosion and 3D bubble; with no series, lines and
	/// markers default to true, so an unstacked Line family with no series maps to LineMarkers.
	/// </summary>
	internal ChartType GetChartType(ChartTypeInternal family)
	{
		ChartSeries2 firstSeries = (GetSeries().HasAny() ? GetSeries().GetFirst() : null);
		DataSeriesFormat format = ((firstSeries != null) ? firstSeries.GetStyle() : null);
		BarShape shape = seriesFormat.GetBarShape().GetShape();
		bool smooth = seriesFormat.GetSmooth().IsSmooth();
		bool exploded = seriesFormat.GetExplosion().IsExploded();
		bool hasLines = true;
		bool hasMarkers = true;
		bool bubble3D = false;
		if (format != null)
		{
			hasLines = format.GetFormat().IsLineVisible();
			hasMarkers = format.GetMarker().HasMarker();
			exploded = format.GetExplosion().IsExploded();
			bubble3D = format.GetSmooth().IsBubble3D();
		}
		return GetChartType(family, shape, hasLines, hasMarkers, exploded, bubble3D, smooth);
	}

	/// <summary>
	/// The same mapping for one series, using that series' shape, smoothing, lines and markers, but
	/// the explosion of the group's first series; the group must have a series.
	/// </summary>
	internal ChartType GetChartType(ChartSeries2 series)
	{
		DataSeriesFormat format = series.GetStyle();
		BarShape shape = format.GetBarShape().GetShape();
		bool smooth = format.GetSmooth().IsSmooth();
		bool exploded = GetSeries().GetFirst().GetStyle()
			.GetExplosion()
			.IsExploded();
		bool hasLines = format.GetFormat().IsLineVisible();
		bool hasMarkers = format.GetMarker().HasMarker();
		bool bubble3D = format.GetSmooth().IsBubble3D();
		return GetChartType(GetChartFamily(), shape, hasLines, hasMarkers, exploded, bubble3D, smooth);
	}

	/// <summary>
	/// stacked100 is tested before stacked, so a percent-stacked group never maps to a plain
	/// stacked type. 3D columns also consult the view's clustered flag, and 3D bars and columns
	/// pick cone, pyramid or cylinder types from the shape.
	/// </summary>
	internal ChartType GetChartType(ChartTypeInternal family, BarShape shape, bool hasLines, bool hasMarkers, bool exploded, bool bubble3D, bool smooth)
	{
		switch (family)
		{
		case ChartTypeInternal.Area:
			if (stacked100)
			{
				return ChartType.AreaStacked100;
			}
			if (stacked)
			{
				return ChartType.AreaStacked;
			}
			return ChartType.Area;
		case ChartTypeInternal.Area3D:
			if (stacked100)
			{
				return ChartType.AreaStacked1003D;
			}
			if (stacked)
			{
				return ChartType.AreaStacked3D;
			}
			return ChartType.Area3D;
		case ChartTypeInternal.Bar:
			if (stacked100)
			{
				return ChartType.BarStacked100;
			}
			if (stacked)
			{
				return ChartType.BarStacked;
			}
			return ChartType.BarClustered;
		case ChartTypeInternal.Bar3D:
			switch (shape)
			{
			case BarShape.ConeToMax:
			case BarShape.ConeToPoint:
				if (stacked100)
				{
					return ChartType.ConeBarStacked100;
				}
				if (stacked)
				{
					return ChartType.ConeBarStacked;
				}
				return ChartType.ConeBarClustered;
			case BarShape.PyramidToMax:
			case BarShape.PyramidToPoint:
				if (stacked100)
				{
					return ChartType.PyramidBarStacked100;
				}
				if (stacked)
				{
					return ChartType.PyramidBarStacked;
				}
				return ChartType.PyramidBarClustered;
			case BarShape.Cylinder:
				if (stacked100)
				{
					return ChartType.CylinderBarStacked100;
				}
				if (stacked)
				{
					return ChartType.CylinderBarStacked;
				}
				return ChartType.CylinderBarClustered;
			default:
				if (stacked100)
				{
					return ChartType.BarStacked1003D;
				}
				if (stacked)
				{
					return ChartType.BarStacked3D;
				}
				return ChartType.BarClustered3D;
			}
		case ChartTypeInternal.Column:
			if (stacked100)
			{
				return ChartType.ColumnStacked100;
			}
			if (stacked)
			{
				return ChartType.ColumnStacked;
			}
			return ChartType.ColumnClustered;
		case ChartTypeInternal.Column3D:
		{
			bool clustered = GetModel().GetView3D().IsClustered();
			switch (shape)
			{
			case BarShape.ConeToMax:
			case BarShape.ConeToPoint:
				if (stacked100)
				{
					return ChartType.ConeColStacked100;
				}
				if (stacked)
				{
					return ChartType.ConeColStacked;
				}
				if (clustered)
				{
					return ChartType.ConeColClustered;
				}
				return ChartType.ConeCol;
			case BarShape.PyramidToMax:
			case BarShape.PyramidToPoint:
				if (stacked100)
				{
					return ChartType.PyramidColStacked100;
				}
				if (stacked)
				{
					return ChartType.PyramidColStacked;
				}
				if (clustered)
				{
					return ChartType.PyramidColClustered;
				}
				return ChartType.PyramidCol;
			case BarShape.Cylinder:
				if (stacked100)
				{
					return ChartType.CylinderColStacked100;
				}
				if (stacked)
				{
					return ChartType.CylinderColStacked;
				}
				if (clustered)
				{
					return ChartType.CylinderColClustered;
				}
				return ChartType.CylinderCol;
			default:
				if (stacked100)
				{
					return ChartType.ColumnStacked1003D;
				}
				if (stacked)
				{
					return ChartType.ColumnStacked3D;
				}
				if (clustered)
				{
					return ChartType.ColumnClustered3D;
				}
				return ChartType.Column3D;
			}
		}
		case ChartTypeInternal.Doughnut:
			if (exploded)
			{
				return ChartType.DoughnutExploded;
			}
			return ChartType.Doughnut;
		// Stock detection takes priority over markers and stacking.
		case ChartTypeInternal.Line:
			if (IsStockHlc())
			{
				return ChartType.StockHLC;
			}
			if (IsStockOhlc())
			{
				return ChartType.StockOHLC;
			}
			if (hasMarkers)
			{
				if (stacked100)
				{
					return ChartType.LineMarkersStacked100;
				}
				if (stacked)
				{
					return ChartType.LineMarkersStacked;
				}
				return ChartType.LineMarkers;
			}
			if (stacked100)
			{
				return ChartType.LineStacked100;
			}
			if (stacked)
			{
				return ChartType.LineStacked;
			}
			return ChartType.Line;
		case ChartTypeInternal.Line3D:
			return ChartType.Line3D;
		case ChartTypeInternal.Pie:
			if (HasSplitSettings())
			{
				if (split.GetKind() == OfPieKind.Bar)
				{
					return ChartType.BarOfPie;
				}
				return ChartType.PieOfPie;
			}
			if (exploded)
			{
				return ChartType.PieExploded;
			}
			return ChartType.Pie;
		case ChartTypeInternal.Pie3D:
			if (exploded)
			{
				return ChartType.PieExploded3D;
			}
			return ChartType.Pie3D;
		case ChartTypeInternal.Radar:
			if (IsFilled())
			{
				return ChartType.RadarFilled;
			}
			if (hasMarkers)
			{
				return ChartType.RadarMarkers;
			}
			return ChartType.Radar;
		// Bubble groups choose only between 3D and plain bubbles. Otherwise markers decide first
		// and then smoothing, and hasLines matters only when markers are on and smoothing is off.
		case ChartTypeInternal.Scatter:
			if (IsBubble())
			{
				if (bubble3D)
				{
					return ChartType.Bubble3DEffect;
				}
				return ChartType.Bubble;
			}
			if (hasMarkers)
			{
				if (smooth)
				{
					return ChartType.XYScatterSmooth;
				}
				if (hasLines)
				{
					return ChartType.XYScatterLines;
				}
				return ChartType.XYScatter;
			}
			if (smooth)
			{
				return ChartType.XYScatterSmoothNoMarkers;
			}
			return ChartType.XYScatterLinesNoMarkers;
		// Surface types come from the filled flag combined with the view's top-view state.
		case ChartTypeInternal.Surface:
		{
			bool topView = GetModel().GetView3D().IsTopView();
			if (IsFilled())
			{
				if (topView)
				{
					return ChartType.SurfaceTopView;
				}
				return ChartType.Surface;
			}
			if (topView)
			{
				return ChartType.SurfaceTopViewWireframe;
			}
			return ChartType.SurfaceWireframe;
		}
		default:
			return ChartType.Area;
		}
	}

	internal DataLabelFormat GetLabels(DataLabelScope scope)
	{
		switch (scope)
		{
		case DataLabelScope.Series:
			return seriesLabels;
		case DataLabelScope.Group:
			return groupLabels;
		default:
			return null;
		}
	}

	/// <summary>
	/// Builds cache flags for reading series data. Values get BlanksAsZero from the effective
	/// blanks mode, ExtraValue for of-pie groups, and Logarithmic for a log value axis. Categories
	/// get Logarithmic only when the category axis is a log value scale, and scatter groups read
	/// categories as values.
	/// </summary>
	internal void GetDataReadOptions(SeriesDataKind kind, out CacheOptions readFlags, out CategoryKind categoryKind)
	{
		readFlags = CacheOptions.None;
		categoryKind = CategoryKind.Auto;
		switch (kind)
		{
		case SeriesDataKind.Values:
			if (AreBlanksZero())
			{
				readFlags |= CacheOptions.BlanksAsZero;
			}
			if (HasSplitSettings())
			{
				readFlags |= CacheOptions.ExtraValue;
			}
			if (GetValueAxis().GetOptions().GetScaleType() == ScaleType.Logarithmic)
			{
				readFlags |= CacheOptions.Logarithmic;
			}
			break;
		case SeriesDataKind.Categories:
		{
			if (AreBlanksZero())
			{
				readFlags |= CacheOptions.BlanksAsZero;
			}
			ChartAxis.AxisOptions options = GetCategoryAxis().GetOptions();
			if (options.IsValueScale() && options.GetScaleType() == ScaleType.Logarithmic)
			{
				readFlags |= CacheOptions.Logarithmic;
			}
			categoryKind = GetCategoryKind();
			break;
		}
		}
	}

	internal void SetAxisGroup(int group)
	{
		AssignAxisGroup(group);
		Invalidate(InvalidateScope.Flags);
	}

	/// <summary>
	/// Sets the group fields, the chart's 3D view and the optional parts to match chartType, then
	/// pushes the type to the group format, every series in the group and the axes of the axis
	/// group.
	/// </summary>
	internal void SetChartType(ChartType chartType, int group)
	{
		bool threeD = false;
		bool clustered = false;
		bool topView = false;
		bool withHiLoLines = false;
		bool withSeriesLines = false;
		bool withUpDownBars = false;
		OfPieKind ofPieKind = OfPieKind.None;
		// Every call starts from these defaults, so a type that does not set a field clears it.
		// For example, switching from ColumnStacked to Line clears stacked and resets overlap from
		// 100 to 0.
		isBubble = false;
		filled = false;
		horizontal = false;
		stacked = false;
		stacked100 = false;
		varyByCategories = false;
		holeSize = 0;
		gapWidth = 150;
		overlap = 0;
		switch (chartType)
		{
		case ChartType.Area:
			plotKind = ChartGroupType.Area;
			break;
		case ChartType.Area3D:
			plotKind = ChartGroupType.Area;
			threeD = true;
			break;
		case ChartType.AreaStacked:
			plotKind = ChartGroupType.Area;
			stacked = true;
			break;
		case ChartType.AreaStacked3D:
			plotKind = ChartGroupType.Area;
			stacked = (threeD = true);
			break;
		case ChartType.AreaStacked100:
			plotKind = ChartGroupType.Area;
			stacked = (stacked100 = true);
			break;
		case ChartType.AreaStacked1003D:
			plotKind = ChartGroupType.Area;
			stacked = (stacked100 = (threeD = true));
			break;
		case ChartType.BarClustered:
			plotKind = ChartGroupType.Bar;
			horizontal = true;
			break;
		case ChartType.ConeBarClustered:
		case ChartType.CylinderBarClustered:
		case ChartType.PyramidBarClustered:
		case ChartType.BarClustered3D:
			plotKind = ChartGroupType.Bar;
			// Each Bar-named type sets horizontal; the clustered 3D variants also mark the view
			// clustered.
			horizontal = (threeD = (clustered = true));
			break;
		case ChartType.BarStacked:
			plotKind = ChartGroupType.Bar;
			horizontal = (stacked = true);
			overlap = 100;
			break;
		case ChartType.ConeBarStacked:
		case ChartType.CylinderBarStacked:
		case ChartType.PyramidBarStacked:
		case ChartType.BarStacked3D:
			plotKind = ChartGroupType.Bar;
			horizontal = (stacked = (threeD = true));
			overlap = 100;
			break;
		case ChartType.BarStacked100:
			plotKind = ChartGroupType.Bar;
			horizontal = (stacked = (stacked100 = true));
			overlap = 100;
			break;
		case ChartType.ConeBarStacked100:
		case ChartType.CylinderBarStacked100:
		case ChartType.PyramidBarStacked100:
		case ChartType.BarStacked1003D:
			plotKind = ChartGroupType.Bar;
			horizontal = (stacked = (stacked100 = (threeD = true)));
			overlap = 100;
			break;
		case ChartType.Bubble:
		case ChartType.Bubble3DEffect:
			plotKind = ChartGroupType.Scatter;
			isBubble = true;
			break;
		case ChartType.ColumnClustered:
			plotKind = ChartGroupType.Bar;
			break;
		case ChartType.ConeCol:
		case ChartType.CylinderCol:
		case ChartType.PyramidCol:
		case ChartType.Column3D:
			plotKind = ChartGroupType.Bar;
			threeD = true;
			break;
		case ChartType.ConeColClustered:
		case ChartType.CylinderColClustered:
		case ChartType.PyramidColClustered:
		case ChartType.ColumnClustered3D:
			plotKind = ChartGroupType.Bar;
			threeD = (clustered = true);
			break;
		case ChartType.ColumnStacked:
			plotKind = ChartGroupType.Bar;
			stacked = true;
			overlap = 100;
			break;
		case ChartType.ConeColStacked:
		case ChartType.CylinderColStacked:
		case ChartType.PyramidColStacked:
		case ChartType.ColumnStacked3D:
			plotKind = ChartGroupType.Bar;
			stacked = (threeD = true);
			overlap = 100;
			break;
		case ChartType.ColumnStacked100:
			plotKind = ChartGroupType.Bar;
			stacked = (stacked100 = true);
			overlap = 100;
			break;
		case ChartType.ConeColStacked100:
		case ChartType.CylinderColStacked100:
		case ChartType.PyramidColStacked100:
		case ChartType.ColumnStacked1003D:
			plotKind = ChartGroupType.Bar;
			stacked = (stacked100 = (threeD = true));
			overlap = 100;
			break;
		case ChartType.Doughnut:
		case ChartType.DoughnutExploded:
			plotKind = ChartGroupType.Pie;
			holeSize = 50;
			varyByCategories = true;
			break;
		case ChartType.Line:
		case ChartType.LineMarkers:
			plotKind = ChartGroupType.Line;
			break;
		case ChartType.Line3D:
			plotKind = ChartGroupType.Line;
			threeD = true;
			break;
		case ChartType.LineMarkersStacked:
		case ChartType.LineStacked:
			plotKind = ChartGroupType.Line;
			stacked = true;
			break;
		case ChartType.LineMarkersStacked100:
		case ChartType.LineStacked100:
			plotKind = ChartGroupType.Line;
			stacked = (stacked100 = true);
			break;
		case ChartType.StockHLC:
			plotKind = ChartGroupType.Line;
			withHiLoLines = true;
			break;
		case ChartType.StockOHLC:
			plotKind = ChartGroupType.Line;
			withHiLoLines = true;
			withUpDownBars = true;
			break;
		case ChartType.Pie:
		case ChartType.PieExploded:
			plotKind = ChartGroupType.Pie;
			varyByCategories = true;
			break;
		case ChartType.Pie3D:
		case ChartType.PieExploded3D:
			plotKind = ChartGroupType.Pie;
			threeD = (varyByCategories = true);
			break;
		case ChartType.BarOfPie:
			plotKind = ChartGroupType.BopPop;
			ofPieKind = OfPieKind.Bar;
			withSeriesLines = (varyByCategories = true);
			break;
		case ChartType.PieOfPie:
			plotKind = ChartGroupType.BopPop;
			ofPieKind = OfPieKind.Pie;
			withSeriesLines = (varyByCategories = true);
			break;
		case ChartType.Radar:
		case ChartType.RadarMarkers:
			plotKind = ChartGroupType.Radar;
			break;
		case ChartType.RadarFilled:
			plotKind = ChartGroupType.Radar;
			filled = true;
			break;
		case ChartType.Surface:
			plotKind = ChartGroupType.Surface;
			filled = (threeD = true);
			break;
		case ChartType.SurfaceTopView:
			plotKind = ChartGroupType.Surface;
			topView = (threeD = (filled = true));
			break;
		case ChartType.SurfaceWireframe:
			plotKind = ChartGroupType.Surface;
			threeD = true;
			break;
		case ChartType.SurfaceTopViewWireframe:
			plotKind = ChartGroupType.Surface;
			threeD = (topView = true);
			break;
		case ChartType.XYScatter:
		case ChartType.XYScatterLines:
		case ChartType.XYScatterLinesNoMarkers:
		case ChartType.XYScatterSmooth:
		case ChartType.XYScatterSmoothNoMarkers:
			plotKind = ChartGroupType.Scatter;
			break;
		}
		// Setting a chart type always makes the chart non-extended.
		GetModel().SetChartEx(false);
		ChartImpl.View3DImpl view3D = GetModel().GetView3D();
		view3D.Set3D(threeD);
		view3D.SetClustered(clustered);
		view3D.SetDefaultAngles(topView);
		// Only BarOfPie and PieOfPie keep split settings; EnsureSplit(true) resets them only when
		// it creates them.
		if (ofPieKind != OfPieKind.None)
		{
			EnsureSplit(true).SetKind(ofPieKind);
		}
		else
		{
			RemoveSplit();
		}
		if (withHiLoLines)
		{
			EnsureHiLoLines(true);
		}
		if (withSeriesLines)
		{
			EnsureSeriesLines(true);
		}
		if (withUpDownBars)
		{
			EnsureUpDownBars(true);
		}
		// The axis group is assigned and the flags dropped before the type is pushed down, so the
		// later steps see fresh flags.
		AssignAxisGroup(group);
		Invalidate(InvalidateScope.Flags);
		seriesFormat.ApplyChartType(chartType, group);
		GetSeries().ApplyChartType(chartType, group);
		GetAxisGroups().ApplyChartType(chartType, group);
	}

	/// <summary>
	/// Also makes sure the axis group exists in the chart's axes.
	/// </summary>
	internal void AssignAxisGroup(int group)
	{
		axisGroup = group;
		GetAxisGroups().GetOrCreate(group);
	}

	internal void SetBarShape(BarShape shape)
	{
		seriesFormat.GetBarShape().SetShape(shape);
		GetSeries().SetBarShape(shape);
	}

	internal void SetPlotKind(ChartGroupType kind)
	{
		plotKind = kind;
		Invalidate(InvalidateScope.Flags);
	}

	/// <summary>
	/// Flags drops the cached ChartGroupFlags, and Series drops the lazily built series list; both
	/// are rebuilt on next use.
	/// </summary>
	internal void Invalidate(InvalidateScope invalidate)
	{
		if ((invalidate & InvalidateScope.Flags) != 0)
		{
			flags = null;
		}
		if ((invalidate & InvalidateScope.Series) != 0)
		{
			seriesCollection.Invalidate();
		}
	}

	/// <summary>
	/// Created on first request, and reset to defaults only then; CopyFrom passes false because it
	/// copies over the whole format.
	/// </summary>
	internal LinesFormat EnsureDropLines(bool reset)
	{
		if (dropLines == null)
		{
			dropLines = new LinesFormat(GetModel());
			if (reset)
			{
				dropLines.Reset();
			}
		}
		return dropLines;
	}

	internal void RemoveDropLines()
	{
		if (dropLines != null)
		{
			dropLines.Dispose();
			dropLines = null;
		}
	}

	internal LinesFormat EnsureHiLoLines(bool reset)
	{
		if (hiLoLines == null)
		{
			hiLoLines = new LinesFormat(GetModel());
			if (reset)
			{
				hiLoLines.Reset();
			}
		}
		return hiLoLines;
	}

	internal void RemoveHiLoLines()
	{
		if (hiLoLines != null)
		{
			hiLoLines.Dispose();
			hiLoLines = null;
		}
	}

	internal LinesFormat EnsureLeaderLines(bool reset)
	{
		if (leaderLines == null)
		{
			leaderLines = new LinesFormat(GetModel());
			if (reset)
			{
				leaderLines.Reset();
			}
		}
		return leaderLines;
	}

	internal void RemoveLeaderLines()
	{
		if (leaderLines != null)
		{
			leaderLines.Dispose();
			leaderLines = null;
		}
	}

	internal LinesFormat EnsureSeriesLines(bool reset)
	{
		if (seriesLines == null)
		{
			seriesLines = new LinesFormat(GetModel());
			if (reset)
			{
				seriesLines.Reset();
			}
		}
		return seriesLines;
	}

	internal void RemoveSeriesLines()
	{
		if (seriesLines != null)
		{
			seriesLines.Dispose();
			seriesLines = null;
		}
	}

	internal UpDownBarSet.UpDownBarPair EnsureUpDownBars(bool reset)
	{
		if (upDownBars == null)
		{
			upDownBars = new UpDownBarSet.UpDownBarPair(this);
			if (reset)
			{
				upDownBars.Reset();
			}
		}
		return upDownBars;
	}

	internal void RemoveUpDownBars()
	{
		if (upDownBars != null)
		{
			upDownBars.Dispose();
			upDownBars = null;
		}
	}

	/// <summary>
	/// Invalidates first, so that listeners notified by the model see recomputed flags and series.
	/// </summary>
	internal void OnChanged(ChartChangeKind kind, ModifyTypeInternal changeFlags, InvalidateScope invalidate)
	{
		Invalidate(invalidate);
		GetModel().NotifyChanged(kind, changeFlags);
	}

	/// <summary>
	/// Sets the plot kind, allowed parts and series kind from the element name before any child is
	/// read, so the child handlers see them. Bubble, of-pie, 3D pie and surface state is also set
	/// first. An unrecognised element name is read as a bar chart.
	/// </summary>
	internal void ReadXml(StyleElementReader reader)
	{
		ChartElementReader elementReader = new ChartElementReader();
		elementReader.node = reader;
		elementReader.group = this;
		elementReader.model = GetModel();
		ChartXmlKind kind = ParseXmlKind(elementReader.node.LocalName());
		elementReader.parts = GetXmlParts(kind);
		elementReader.seriesKind = GetSeriesXmlKind(kind);
		ChartGroupType kindOfPlot = ToPlotKind(kind);
		SetPlotKind(kindOfPlot);
		ChartConverter converter = elementReader.node.GetChartConverter();
		elementReader.adapter = converter.AddSeries(this);
		switch (kind)
		{
		case ChartXmlKind.Bubble:
			isBubble = true;
			break;
		case ChartXmlKind.OfPie:
			EnsureSplit(true);
			break;
		case ChartXmlKind.Pie3D:
			if (converter.HasChartIndex())
			{
				firstSliceAngle = (ushort)converter.GetChartIndex();
			}
			break;
		case ChartXmlKind.Surface:
		case ChartXmlKind.Surface3D:
			// Surface groups start filled, and a wireframe child element clears that.
			filled = true;
			break;
		}
		elementReader.hasBubbleProps = ((elementReader.parts & ChartXmlParts.BubbleProps) != 0);
		elementReader.hasOfPie = ((elementReader.parts & ChartXmlParts.OfPie) != 0);
		elementReader.node.ReadChildren(new SimpleCallback(elementReader.Handle));
	}

	/// <summary>
	/// Writes the child elements in a fixed order, driven by the same parts mask that reading uses.
	/// Optional elements are omitted when they hold defaults: gap width 150 (except for of-pie),
	/// gap depth 150, overlap 0, and area size representation.
	/// </summary>
	private void WriteXml(XmlPartWriter writer)
	{
		ChartImpl model = GetModel();
		ChartXmlKind kind = GetXmlKind();
		ChartXmlParts parts = GetXmlParts(kind);
		SeriesXmlKind seriesKind = GetSeriesXmlKind(kind);
		string root_name = GetXmlName(kind);
		bool threeD = model.IsView3DRightAngle();
		bool ofPie = (parts & ChartXmlParts.OfPie) != 0;
		writer.WriteStartElement("c", root_name);
		if ((parts & ChartXmlParts.BarDirection) != 0)
		{
			writer.WriteValElement("c", "barDir", horizontal ? "bar" : "col");
		}
		if ((parts & ChartXmlParts.Grouping) != 0)
		{
			string value;
			if (stacked)
			{
				value = ((!stacked100) ? "stacked" : "percentStacked");
			}
			else
			{
				value = "standard";
			}
			writer.WriteValElement("c", "grouping", value);
		}
		// 2D bars always write "clustered", and 3D bars write it only when the view is clustered,
		// otherwise "standard"; ReadGrouping maps these back.
		if ((parts & ChartXmlParts.BarGrouping) != 0)
		{
			string value2;
			if (stacked)
			{
				value2 = ((!stacked100) ? "stacked" : "percentStacked");
			}
			else if (!threeD || model.GetView3D().IsClustered())
			{
				value2 = "clustered";
			}
			else
			{
				value2 = "standard";
			}
			writer.WriteValElement("c", "grouping", value2);
		}
		if ((parts & ChartXmlParts.RadarStyle) != 0)
		{
			string value3 = GetChartType() switch
			{
				ChartType.Radar => "standard", 
				ChartType.RadarFilled => "filled", 
				ChartType.RadarMarkers => "marker", 
				_ => "standard", 
			};
			writer.WriteValElement("c", "radarStyle", value3);
		}
		if ((parts & ChartXmlParts.ScatterStyle) != 0)
		{
			string value4 = GetChartType() switch
			{
				ChartType.XYScatter => "marker", 
				ChartType.XYScatterLines => "lineMarker", 
				ChartType.XYScatterLinesNoMarkers => "line", 
				ChartType.XYScatterSmooth => "smoothMarker", 
				ChartType.XYScatterSmoothNoMarkers => "smooth", 
				_ => "none", 
			};
			writer.WriteValElement("c", "scatterStyle", value4);
		}
		if (ofPie)
		{
			split.WriteOfPieType(writer);
		}
		// The wireframe element is written only for unfilled surfaces, matching the reader's
		// inversion.
		if ((parts & ChartXmlParts.Wireframe) != 0 && !filled)
		{
			writer.WriteExplicitBoolElement("c", "wireframe", true);
		}
		if ((parts & ChartXmlParts.VaryColors) != 0)
		{
			writer.WriteExplicitBoolElement("c", "varyColors", varyByCategories);
		}
		GetSeries().WriteXml(writer, this, seriesKind);
		if ((parts & ChartXmlParts.DropLines) != 0 && dropLines != null)
		{
			dropLines.Write(writer, "dropLines");
		}
		if ((parts & ChartXmlParts.HiLowLines) != 0 && hiLoLines != null)
		{
			hiLoLines.Write(writer, "hiLowLines");
		}
		if ((parts & ChartXmlParts.UpDownBars) != 0 && upDownBars != null)
		{
			upDownBars.Write(writer);
		}
		// Band formats are written as an empty element.
		if ((parts & ChartXmlParts.BandFormats) != 0)
		{
			writer.WriteStartElement("c", "bandFmts");
			writer.WriteEndElement();
		}
		if ((parts & ChartXmlParts.GapWidth) != 0 && (ofPie || gapWidth != 150))
		{
			writer.WriteIntValElement("c", "gapWidth", gapWidth);
		}
		if ((parts & ChartXmlParts.GapDepth) != 0)
		{
			int num = model.GetView3D().GetGapDepth();
			if (num != 150)
			{
				writer.WriteIntValElement("c", "gapDepth", num);
			}
		}
		if ((parts & ChartXmlParts.Overlap) != 0 && overlap != 0)
		{
			writer.WriteIntValElement("c", "overlap", overlap);
		}
		if ((parts & ChartXmlParts.Shape) != 0)
		{
			seriesFormat.GetBarShape().Write(writer);
		}
		if ((parts & ChartXmlParts.Marker) != 0 && seriesFormat.GetMarker().HasMarker())
		{
			writer.WriteExplicitBoolElement("c", "marker", true);
		}
		if ((parts & ChartXmlParts.Smooth) != 0)
		{
			seriesFormat.GetSmooth().WriteSmooth(writer);
		}
		if ((parts & ChartXmlParts.BubbleProps) != 0)
		{
			writer.WriteIntValElement("c", "bubbleScale", bubbleScale);
			writer.WriteExplicitBoolElement("c", "showNegBubbles", showNegativeBubbles);
			if (sizeRepresents != SizeRepresents.Area)
			{
				writer.WriteValElement("c", "sizeRepresents", "w");
			}
		}
		if (ofPie)
		{
			split.WriteSplit(writer);
			split.WriteSecondPieSize(writer);
		}
		if ((parts & ChartXmlParts.FirstSliceAngle) != 0)
		{
			writer.WriteIntValElement("c", "firstSliceAng", firstSliceAngle);
		}
		if ((parts & ChartXmlParts.HoleSize) != 0)
		{
			writer.WriteIntValElement("c", "holeSize", holeSize);
		}
		if ((parts & ChartXmlParts.SeriesLines) != 0 && seriesLines != null)
		{
			seriesLines.Write(writer, "serLines");
		}
		if ((parts & ChartXmlParts.AxisIds) != 0)
		{
			GetCategoryAxis().WriteAxisId(writer);
			GetValueAxis().WriteAxisId(writer);
			// The series axis id is written only for 3D views.
			if (threeD)
			{
				GetAxis(AxisType.Series).WriteAxisId(writer);
			}
		}
		writer.WriteEndElement();
	}

	private void ReadDataLabels(StyleElementReader reader, ChartConverter.SeriesAdapter adapter)
	{
		DataLabelsReader labelsReader = new DataLabelsReader();
		labelsReader.node = reader;
		labelsReader.group = this;
		labelsReader.adapter = adapter;
		labelsReader.node.ReadChildren(new SimpleCallback(labelsReader.Handle));
	}

	/// <summary>
	/// showLeaderLines false leaves the current leader lines unchanged, true creates default ones,
	/// and leaderLines reads a full format.
	/// </summary>
	internal void ReadLeaderLines(StyleElementReader reader)
	{
		if (!(reader.LocalName() == "showLeaderLines"))
		{
			if (reader.LocalName() == "leaderLines")
			{
				EnsureLeaderLines(true).Read(reader);
			}
			else
			{
				reader.ThrowCorrupt();
			}
		}
		else if (reader.ReadBool())
		{
			EnsureLeaderLines(true);
		}
	}

	/// <summary>
	/// Leader lines are written only for the Pie and Pie3D families, and every other case writes
	/// showLeaderLines false. The format element follows only when its format is explicit.
	/// </summary>
	internal void WriteLeaderLines(XmlPartWriter writer)
	{
		bool flag = false;
		if (leaderLines != null)
		{
			switch (GetChartFamily())
			{
			case ChartTypeInternal.Pie:
			case ChartTypeInternal.Pie3D:
				flag = true;
				writer.WriteExplicitBoolElement("c", "showLeaderLines", flag);
				if (leaderLines.GetFormat().HasExplicitFormat(true, false, true))
				{
					leaderLines.Write(writer, "leaderLines");
				}
				break;
			}
		}
		if (!flag)
		{
			writer.WriteExplicitBoolElement("c", "showLeaderLines", false);
		}
	}

	/// <summary>
	/// Range 0..500, with 150 when the value is missing.
	/// </summary>
	private void ReadGapWidth(StyleElementReader reader)
	{
		gapWidth = (ushort)reader.ReadOptionalIntVal(0, 500, 150);
	}

	/// <summary>
	/// Table of the child elements allowed for each XML kind: reading rejects others and writing
	/// emits only these. For example, pieChart allows only data labels, first slice angle and vary
	/// colours, so a gapWidth child in a pieChart is corrupt, and pie3DChart drops the first slice
	/// angle as well.
	/// </summary>
	internal ChartXmlParts GetXmlParts(ChartXmlKind kind)
	{
		ChartXmlParts result = ChartXmlParts.None;
		switch (kind)
		{
		case ChartXmlKind.Area:
			result = ChartXmlParts.AxisIds | ChartXmlParts.DataLabels | ChartXmlParts.DropLines | ChartXmlParts.Grouping | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Area3D:
			result = ChartXmlParts.AxisIds | ChartXmlParts.DataLabels | ChartXmlParts.DropLines | ChartXmlParts.GapDepth | ChartXmlParts.Grouping | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Bar:
			result = ChartXmlParts.AxisIds | ChartXmlParts.BarDirection | ChartXmlParts.BarGrouping | ChartXmlParts.DataLabels | ChartXmlParts.GapWidth | ChartXmlParts.Overlap | ChartXmlParts.SeriesLines | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Bar3D:
			result = ChartXmlParts.AxisIds | ChartXmlParts.BarDirection | ChartXmlParts.BarGrouping | ChartXmlParts.DataLabels | ChartXmlParts.GapDepth | ChartXmlParts.GapWidth | ChartXmlParts.Shape | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Bubble:
			result = ChartXmlParts.AxisIds | ChartXmlParts.BubbleProps | ChartXmlParts.DataLabels | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Doughnut:
			result = ChartXmlParts.DataLabels | ChartXmlParts.FirstSliceAngle | ChartXmlParts.HoleSize | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Line:
			result = ChartXmlParts.AxisIds | ChartXmlParts.DataLabels | ChartXmlParts.DropLines | ChartXmlParts.Grouping | ChartXmlParts.HiLowLines | ChartXmlParts.Marker | ChartXmlParts.Smooth | ChartXmlParts.UpDownBars | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Line3D:
			result = ChartXmlParts.AxisIds | ChartXmlParts.DataLabels | ChartXmlParts.DropLines | ChartXmlParts.GapDepth | ChartXmlParts.Grouping | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.OfPie:
			result = ChartXmlParts.DataLabels | ChartXmlParts.GapWidth | ChartXmlParts.OfPie | ChartXmlParts.SeriesLines | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Pie:
			result = ChartXmlParts.DataLabels | ChartXmlParts.FirstSliceAngle | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Pie3D:
			result = ChartXmlParts.DataLabels | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Radar:
			result = ChartXmlParts.AxisIds | ChartXmlParts.DataLabels | ChartXmlParts.RadarStyle | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Scatter:
			result = ChartXmlParts.AxisIds | ChartXmlParts.DataLabels | ChartXmlParts.ScatterStyle | ChartXmlParts.VaryColors;
			break;
		case ChartXmlKind.Stock:
			result = ChartXmlParts.AxisIds | ChartXmlParts.DataLabels | ChartXmlParts.DropLines | ChartXmlParts.HiLowLines | ChartXmlParts.UpDownBars;
			break;
		case ChartXmlKind.Surface:
			result = ChartXmlParts.AxisIds | ChartXmlParts.BandFormats | ChartXmlParts.Wireframe;
			break;
		case ChartXmlKind.Surface3D:
			result = ChartXmlParts.AxisIds | ChartXmlParts.BandFormats | ChartXmlParts.Wireframe;
			break;
		}
		return result;
	}

	/// <summary>
	/// Chooses the element from model state: 3D comes from the view, stock from the HLC or OHLC
	/// shape of a line group, doughnut from a hole, bubble from the flag, and surfaceChart from a
	/// top view.
	/// </summary>
	internal ChartXmlKind GetXmlKind()
	{
		ChartImpl model = GetModel();
		bool threeD = model.IsView3DRightAngle();
		return plotKind switch
		{
			ChartGroupType.Area => threeD ? ChartXmlKind.Area3D : ChartXmlKind.Area, 
			ChartGroupType.Bar => threeD ? ChartXmlKind.Bar3D : ChartXmlKind.Bar, 
			ChartGroupType.BopPop => ChartXmlKind.OfPie, 
			ChartGroupType.Line => threeD ? ChartXmlKind.Line3D : ((IsStockHlc() || IsStockOhlc()) ? ChartXmlKind.Stock : ChartXmlKind.Line), 
			ChartGroupType.Pie => threeD ? ChartXmlKind.Pie3D : (HasHole() ? ChartXmlKind.Doughnut : ChartXmlKind.Pie), 
			ChartGroupType.Radar => ChartXmlKind.Radar, 
			ChartGroupType.Scatter => IsBubble() ? ChartXmlKind.Bubble : ChartXmlKind.Scatter, 
			ChartGroupType.Surface => model.GetView3D().IsTopView() ? ChartXmlKind.Surface : ChartXmlKind.Surface3D, 
			_ => ChartXmlKind.Bar, 
		};
	}

	/// <summary>
	/// An unknown element name falls back to Bar.
	/// </summary>
	private ChartXmlKind ParseXmlKind(string name)
	{
		return name switch
		{
			"areaChart" => ChartXmlKind.Area, 
			"area3DChart" => ChartXmlKind.Area3D, 
			"barChart" => ChartXmlKind.Bar, 
			"bar3DChart" => ChartXmlKind.Bar3D, 
			"bubbleChart" => ChartXmlKind.Bubble, 
			"doughnutChart" => ChartXmlKind.Doughnut, 
			"lineChart" => ChartXmlKind.Line, 
			"line3DChart" => ChartXmlKind.Line3D, 
			"ofPieChart" => ChartXmlKind.OfPie, 
			"pieChart" => ChartXmlKind.Pie, 
			"pie3DChart" => ChartXmlKind.Pie3D, 
			"radarChart" => ChartXmlKind.Radar, 
			"scatterChart" => ChartXmlKind.Scatter, 
			"stockChart" => ChartXmlKind.Stock, 
			"surfaceChart" => ChartXmlKind.Surface, 
			"surface3DChart" => ChartXmlKind.Surface3D, 
			_ => ChartXmlKind.Bar, 
		};
	}

	private string GetXmlName(ChartXmlKind kind)
	{
		return kind switch
		{
			ChartXmlKind.Area => "areaChart", 
			ChartXmlKind.Area3D => "area3DChart", 
			ChartXmlKind.Bar => "barChart", 
			ChartXmlKind.Bar3D => "bar3DChart", 
			ChartXmlKind.Bubble => "bubbleChart", 
			ChartXmlKind.Doughnut => "doughnutChart", 
			ChartXmlKind.Line => "lineChart", 
			ChartXmlKind.Line3D => "line3DChart", 
			ChartXmlKind.OfPie => "ofPieChart", 
			ChartXmlKind.Pie => "pieChart", 
			ChartXmlKind.Pie3D => "pie3DChart", 
			ChartXmlKind.Radar => "radarChart", 
			ChartXmlKind.Scatter => "scatterChart", 
			ChartXmlKind.Stock => "stockChart", 
			ChartXmlKind.Surface => "surfaceChart", 
			ChartXmlKind.Surface3D => "surface3DChart", 
			_ => "barChart", 
		};
	}

	internal SeriesXmlKind GetSeriesXmlKind(ChartXmlKind kind)
	{
		return kind switch
		{
			ChartXmlKind.Area => SeriesXmlKind.Area, 
			ChartXmlKind.Area3D => SeriesXmlKind.Area, 
			ChartXmlKind.Bar => SeriesXmlKind.Bar, 
			ChartXmlKind.Bar3D => SeriesXmlKind.Bar, 
			ChartXmlKind.Bubble => SeriesXmlKind.Bubble, 
			ChartXmlKind.Doughnut => SeriesXmlKind.Pie, 
			ChartXmlKind.OfPie => SeriesXmlKind.Pie, 
			ChartXmlKind.Pie => SeriesXmlKind.Pie, 
			ChartXmlKind.Pie3D => SeriesXmlKind.Pie, 
			ChartXmlKind.Line => SeriesXmlKind.Line, 
			ChartXmlKind.Line3D => SeriesXmlKind.Line, 
			ChartXmlKind.Stock => SeriesXmlKind.Line, 
			ChartXmlKind.Radar => SeriesXmlKind.Radar, 
			ChartXmlKind.Scatter => SeriesXmlKind.Scatter, 
			ChartXmlKind.Surface => SeriesXmlKind.Surface, 
			ChartXmlKind.Surface3D => SeriesXmlKind.Surface, 
			_ => SeriesXmlKind.Bar, 
		};
	}

	private ChartGroupType ToPlotKind(ChartXmlKind kind)
	{
		return kind switch
		{
			ChartXmlKind.Area => ChartGroupType.Area, 
			ChartXmlKind.Area3D => ChartGroupType.Area, 
			ChartXmlKind.Bar => ChartGroupType.Bar, 
			ChartXmlKind.Bar3D => ChartGroupType.Bar, 
			ChartXmlKind.Bubble => ChartGroupType.Scatter, 
			ChartXmlKind.Doughnut => ChartGroupType.Pie, 
			ChartXmlKind.Line => ChartGroupType.Line, 
			ChartXmlKind.Line3D => ChartGroupType.Line, 
			ChartXmlKind.Stock => ChartGroupType.Line, 
			ChartXmlKind.Surface => ChartGroupType.Surface, 
			ChartXmlKind.Surface3D => ChartGroupType.Surface, 
			ChartXmlKind.Radar => ChartGroupType.Radar, 
			ChartXmlKind.Scatter => ChartGroupType.Scatter, 
			ChartXmlKind.OfPie => ChartGroupType.BopPop, 
			ChartXmlKind.Pie => ChartGroupType.Pie, 
			ChartXmlKind.Pie3D => ChartGroupType.Pie, 
			_ => ChartGroupType.Bar, 
		};
	}

	/// <summary>
	/// Flag bits: 1 stacked, 2 percent stacked, 4 shadow. WriteBiff uses the same layout.
	/// </summary>
	internal void ReadAreaRecord(BiffRecordStream stream)
	{
		SetPlotKind(ChartGroupType.Area);
		int num = ((BiffStreamBase)stream).ReadUInt16();
		stacked = ((num & 1) != 0);
		stacked100 = ((num & 2) != 0);
		hasShadow = ((num & 4) != 0);
	}

	internal void ReadBarRecord(BiffRecordStream stream)
	{
		SetPlotKind(ChartGroupType.Bar);
		// BIFF stores overlap with the opposite sign, and WriteBiff negates it back.
		overlap = (short)(0 - ((BiffStreamBase)stream).ReadInt16());
		gapWidth = ((BiffStreamBase)stream).ReadUInt16();
		int num = ((BiffStreamBase)stream).ReadUInt16();
		horizontal = ((num & 1) != 0);
		stacked = ((num & 2) != 0);
		stacked100 = ((num & 4) != 0);
		hasShadow = ((num & 8) != 0);
	}

	internal void ReadBopPopRecord(BiffRecordStream stream)
	{
		SetPlotKind(ChartGroupType.BopPop);
		EnsureSplit(false).ReadBiff(stream);
	}

	internal void ReadBopPopCustomRecord(BiffRecordStream stream)
	{
		split.ReadCustomBiff(stream);
	}

	/// <summary>
	/// Bit 0 is vary colours. The axis group is assigned directly, without creating the axes the
	/// way AssignAxisGroup does.
	/// </summary>
	internal void ReadChartFormat(ushort formatFlags, int group)
	{
		varyByCategories = ((formatFlags & 1) != 0);
		axisGroup = group;
	}

	internal void ReadLineRecord(BiffRecordStream stream)
	{
		SetPlotKind(ChartGroupType.Line);
		int num = ((BiffStreamBase)stream).ReadUInt16();
		stacked = ((num & 1) != 0);
		stacked100 = ((num & 2) != 0);
		hasShadow = ((num & 4) != 0);
	}

	/// <summary>
	/// Flag bit 1 means leader lines are present, so they are created with defaults.
	/// </summary>
	internal void ReadPieRecord(BiffRecordStream stream)
	{
		SetPlotKind(ChartGroupType.Pie);
		firstSliceAngle = ((BiffStreamBase)stream).ReadUInt16();
		holeSize = ((BiffStreamBase)stream).ReadUInt16();
		int num = ((BiffStreamBase)stream).ReadUInt16();
		hasShadow = ((num & 1) != 0);
		if ((num & 2) != 0)
		{
			EnsureLeaderLines(true);
		}
	}

	/// <summary>
	/// Bit 0 of the flags sets radar labels through the category axis of the current axis group,
	/// and bit 1 is shadow.
	/// </summary>
	internal void ReadRadarRecord(BiffRecordStream stream)
	{
		SetPlotKind(ChartGroupType.Radar);
		filled = false;
		int num = ((BiffStreamBase)stream).ReadUInt16();
		SetRadarLabels((num & 1) != 0);
		hasShadow = ((num & 2) != 0);
		radarReserved = ((BiffStreamBase)stream).ReadUInt16();
	}

	/// <summary>
	/// Reuses the radar layout and then marks the group filled.
	/// </summary>
	internal void ReadRadarAreaRecord(BiffRecordStream stream)
	{
		ReadRadarRecord(stream);
		filled = true;
	}

	internal void ReadScatterRecord(BiffRecordStream stream)
	{
		SetPlotKind(ChartGroupType.Scatter);
		bubbleScale = ((BiffStreamBase)stream).ReadUInt16();
		sizeRepresents = (SizeRepresents)((BiffStreamBase)stream).ReadUInt16();
		int num = ((BiffStreamBase)stream).ReadUInt16();
		isBubble = ((num & 1) != 0);
		showNegativeBubbles = ((num & 2) != 0);
		hasShadow = ((num & 4) != 0);
	}

	internal void ReadSurfaceRecord(BiffRecordStream stream)
	{
		SetPlotKind(ChartGroupType.Surface);
		int num = ((BiffStreamBase)stream).ReadUInt16();
		filled = ((num & 1) != 0);
		shading = ((num & 2) != 0);
	}

	internal void ReadUnusedRecord(BiffRecordStream stream)
	{
	}

	/// <summary>
	/// Writes a ChartFormat record (16 zero bytes, the vary-colour flag and the index), then a
	/// begin/end block holding the plot-kind record, the 3D view, the legend (from group 0 only),
	/// up-down bars, line formats and, when needed, the group series format.
	/// </summary>
	internal void WriteBiff(BiffRecordStream stream)
	{
		stream.BeginRecord(BiffRecordStream.RecordType.ChartFormat);
		((BiffStreamBase)stream).WriteZeros(16);
		ushort num = 0;
		if (varyByCategories)
		{
			num = (ushort)(num | 1u);
		}
		((BiffStreamBase)stream).WriteUInt16(num);
		((BiffStreamBase)stream).WriteUInt16(index);
		stream.EndRecord();
		stream.WriteBegin();
		bool threeD = GetModel().IsView3DRightAngle();
		bool writeShape = false;
		bool writeExplosion = false;
		bool writeSmooth = false;
		switch (plotKind)
		{
		case ChartGroupType.Area:
		{
			stream.BeginRecord(BiffRecordStream.RecordType.Area);
			ushort num6 = 0;
			if (stacked)
			{
				num6 = (ushort)(num6 | 1u);
			}
			if (stacked100)
			{
				num6 = (ushort)(num6 | 2u);
			}
			if (hasShadow)
			{
				num6 = (ushort)(num6 | 4u);
			}
			((BiffStreamBase)stream).WriteUInt16(num6);
			stream.EndRecord();
			break;
		}
		case ChartGroupType.Bar:
		{
			stream.BeginRecord(BiffRecordStream.RecordType.Bar);
			stream.WriteInt16(0 - overlap);
			((BiffStreamBase)stream).WriteUInt16(gapWidth);
			ushort num2 = 0;
			if (horizontal)
			{
				num2 = (ushort)(num2 | 1u);
			}
			if (stacked)
			{
				num2 = (ushort)(num2 | 2u);
			}
			if (stacked100)
			{
				num2 = (ushort)(num2 | 4u);
			}
			if (hasShadow)
			{
				num2 = (ushort)(num2 | 8u);
			}
			((BiffStreamBase)stream).WriteUInt16(num2);
			stream.EndRecord();
			// A shape record is needed only for 3D bars whose shape value is not 0.
			writeShape = (threeD && (int)seriesFormat.GetBarShape().GetShape() != 0);
			break;
		}
		case ChartGroupType.BopPop:
			split.WriteBiff(stream);
			break;
		case ChartGroupType.Line:
		{
			stream.BeginRecord(BiffRecordStream.RecordType.Line);
			ushort num3 = 0;
			if (stacked)
			{
				num3 = (ushort)(num3 | 1u);
			}
			if (stacked100)
			{
				num3 = (ushort)(num3 | 2u);
			}
			if (hasShadow)
			{
				num3 = (ushort)(num3 | 4u);
			}
			((BiffStreamBase)stream).WriteUInt16(num3);
			stream.EndRecord();
			writeSmooth = (!threeD && seriesFormat.GetSmooth().IsSmooth());
			break;
		}
		case ChartGroupType.Pie:
		{
			stream.BeginRecord(BiffRecordStream.RecordType.Pie);
			((BiffStreamBase)stream).WriteUInt16(firstSliceAngle);
			((BiffStreamBase)stream).WriteUInt16(holeSize);
			ushort num7 = 0;
			if (hasShadow)
			{
				num7 = (ushort)(num7 | 1u);
			}
			if (leaderLines != null)
			{
				num7 = (ushort)(num7 | 2u);
			}
			((BiffStreamBase)stream).WriteUInt16(num7);
			stream.EndRecord();
			writeExplosion = seriesFormat.GetExplosion().IsExploded();
			break;
		}
		case ChartGroupType.Radar:
		{
			stream.BeginRecord(filled ? BiffRecordStream.RecordType.RadarArea : BiffRecordStream.RecordType.Radar);
			ushort num4 = 0;
			if (GetRadarLabels())
			{
				num4 = (ushort)(num4 | 1u);
			}
			if (hasShadow)
			{
				num4 = (ushort)(num4 | 2u);
			}
			((BiffStreamBase)stream).WriteUInt16(num4);
			((BiffStreamBase)stream).WriteUInt16(radarReserved);
			stream.EndRecord();
			break;
		}
		case ChartGroupType.Scatter:
		{
			stream.BeginRecord(BiffRecordStream.RecordType.Scatter);
			((BiffStreamBase)stream).WriteUInt16(bubbleScale);
			((BiffStreamBase)stream).WriteUInt16((int)sizeRepresents);
			ushort num5 = 0;
			if (isBubble)
			{
				num5 = (ushort)(num5 | 1u);
			}
			if (showNegativeBubbles)
			{
				num5 = (ushort)(num5 | 2u);
			}
			if (hasShadow)
			{
				num5 = (ushort)(num5 | 4u);
			}
			((BiffStreamBase)stream).WriteUInt16(num5);
			stream.EndRecord();
			writeSmooth = (!threeD && seriesFormat.GetSmooth().IsSmooth());
			break;
		}
		case ChartGroupType.Surface:
		{
			stream.BeginRecord(BiffRecordStream.RecordType.Surface);
			ushort num8 = 0;
			if (filled)
			{
				num8 = (ushort)(num8 | 1u);
			}
			if (shading)
			{
				num8 = (ushort)(num8 | 2u);
			}
			((BiffStreamBase)stream).WriteUInt16(num8);
			stream.EndRecord();
			break;
		}
		}
		GetModel().GetView3D().WriteBiff(stream, this);
		if (index == 0 && GetModel().HasLegend)
		{
			GetModel().GetLegend().WriteBiff(stream);
		}
		if (upDownBars != null)
		{
			upDownBars.WriteBiff(stream);
		}
		WriteChartLine(stream, ChartLineKind.Drop, dropLines);
		WriteChartLine(stream, ChartLineKind.HiLo, hiLoLines);
		WriteChartLine(stream, ChartLineKind.Series, seriesLines);
		WriteChartLine(stream, ChartLineKind.Leader, leaderLines);
		if (writeShape || writeExplosion || writeSmooth)
		{
			seriesFormat.Write(stream, 0, !writeShape);
		}
		stream.WriteEnd();
	}

	/// <summary>
	/// Each present line format is preceded by a ChartLine record that names its kind; an absent
	/// one writes nothing.
	/// </summary>
	private void WriteChartLine(BiffRecordStream stream, ChartLineKind kind, LinesFormat lines)
	{
		if (lines != null)
		{
			stream.BeginRecord(BiffRecordStream.RecordType.ChartLine);
			((BiffStreamBase)stream).WriteUInt16((ushort)kind);
			stream.EndRecord();
			lines.WriteBiff(stream);
		}
	}

	/// <summary>
	/// Copies every stored field, including the index, and creates or removes optional parts to
	/// mirror the source. It then drops cached flags and series so that they are rebuilt for the
	/// copy.
	/// </summary>
	private void CopyFrom(ChartGroup source, FormulaCore.CopyContext context)
	{
		shading = source.shading;
		axisGroup = source.axisGroup;
		if (source.split != null)
		{
			EnsureSplit(false).CopyFrom(source.split);
		}
		else
		{
			RemoveSplit();
		}
		bubbleScale = source.bubbleScale;
		isBubble = source.isBubble;
		showNegativeBubbles = source.showNegativeBubbles;
		sizeRepresents = source.sizeRepresents;
		plotKind = source.plotKind;
		seriesFormat.CopyFrom(source.seriesFormat);
		seriesLabels.CopyFrom(source.seriesLabels, context);
		groupLabels.CopyFrom(source.groupLabels, context);
		holeSize = source.holeSize;
		if (source.dropLines != null)
		{
			EnsureDropLines(false).CopyFrom(source.dropLines);
		}
		else
		{
			RemoveDropLines();
		}
		filled = source.filled;
		gapWidth = source.gapWidth;
		if (source.hiLoLines != null)
		{
			EnsureHiLoLines(false).CopyFrom(source.hiLoLines);
		}
		else
		{
			RemoveHiLoLines();
		}
		index = source.index;
		if (source.leaderLines != null)
		{
			EnsureLeaderLines(false).CopyFrom(source.leaderLines);
		}
		else
		{
			RemoveLeaderLines();
		}
		overlap = source.overlap;
		radarReserved = source.radarReserved;
		if (source.seriesLines != null)
		{
			EnsureSeriesLines(false).CopyFrom(source.seriesLines);
		}
		else
		{
			RemoveSeriesLines();
		}
		hasShadow = source.hasShadow;
		stacked = source.stacked;
		stacked100 = source.stacked100;
		firstSliceAngle = source.firstSliceAngle;
		horizontal = source.horizontal;
		if (source.upDownBars != null)
		{
			EnsureUpDownBars(false).CopyFrom(source.upDownBars);
		}
		else
		{
			RemoveUpDownBars();
		}
		varyByCategories = source.varyByCategories;
		Invalidate(InvalidateScope.All);
	}

	/// <summary>
	/// Sets the defaults for a new group at groupIndex: a primary-axis bar with no optional parts,
	/// gap width 150, bubble scale 100 and no hole.
	/// </summary>
	private void Initialize(int groupIndex)
	{
		index = groupIndex;
		plotKind = ChartGroupType.Bar;
		axisGroup = 0;
		dropLines = null;
		hiLoLines = null;
		seriesLines = null;
		leaderLines = null;
		upDownBars = null;
		split = null;
		varyByCategories = false;
		stacked = false;
		stacked100 = false;
		hasShadow = false;
		horizontal = false;
		filled = false;
		shading = false;
		radarReserved = 18;
		isBubble = false;
		showNegativeBubbles = false;
		bubbleScale = 100;
		sizeRepresents = SizeRepresents.Area;
		holeSize = 0;
		overlap = 0;
		gapWidth = 150;
		firstSliceAngle = 0;
		seriesFormat.Reset();
		seriesLabels.SetDefaults(true);
		groupLabels.SetDefaults(true);
		Invalidate(InvalidateScope.All);
	}

	private void CheckRead()
	{
		GetModel().CheckReadable();
	}

	private void CheckWrite()
	{
		GetModel().CheckWritable();
	}

	/// <summary>
	/// Creates the split settings on first request, resetting them only when asked; an existing
	/// instance is returned as it is.
	/// </summary>
	private SplitSettings EnsureSplit(bool reset)
	{
		if (split == null)
		{
			split = new SplitSettings(this);
			if (reset)
			{
				split.Reset();
			}
		}
		return split;
	}

	private void RemoveSplit()
	{
		if (split != null)
		{
			split.Dispose();
			split = null;
		}
	}

	/// <summary>
	/// Rank used by CompareTo; horizontal bars sort after columns, and filled radar sorts before
	/// area-like kinds.
	/// </summary>
	private int GetSortOrder()
	{
		return plotKind switch
		{
			ChartGroupType.BopPop => 0, 
			ChartGroupType.Pie => 0, 
			ChartGroupType.Area => 10, 
			ChartGroupType.Bar => (!horizontal) ? 30 : 40, 
			ChartGroupType.Line => 50, 
			ChartGroupType.Radar => filled ? 20 : 60, 
			ChartGroupType.Scatter => 70, 
			_ => -1, 
		};
	}

	/// <summary>
	/// Radar labels have no field of their own; they are the visibility of the category axis.
	/// </summary>
	private bool GetRadarLabels()
	{
		return GetCategoryAxis().IsVisible();
	}

	private void SetRadarLabels(bool value)
	{
		GetCategoryAxis().SetVisible(value);
	}

	/// <summary>
	/// Creates the owned sub-objects but leaves the fields at zero values. GetOrCreate follows with
	/// Initialize, and ChartGroupCollection.CopyFrom follows with CopyFrom.
	/// </summary>
	internal ChartGroup(ChartGroupCollection owner)
	{
		groups = owner;
		seriesCollection = new SeriesCollection2(this);
		seriesFormat = new DataSeriesFormat(this, 65533, 0);
		seriesLabels = new DataLabelFormat(groups.GetModel(), (DataLabelFormat.IDataLabelOptions)this);
		groupLabels = new DataLabelFormat(groups.GetModel(), (DataLabelFormat.IDataLabelOptions)this);
	}
}
