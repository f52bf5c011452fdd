/*
 * Models a spreadsheet chart: Chart owns the chart's parts (chart groups, series, axes, chart and
 * plot areas, walls, 3D view, optional title, legend and data table, and user shapes) and exposes
 * them through the public chart interfaces. Public setters check sheet or chart protection,
 * validate their ranges, change state and then call UpToDate, which passes change bits to
 * MarkChanged and notifies the owning sheet. Derived data is built lazily: TypeInfo is rebuilt
 * from the chart groups after a chart-type change clears it, and the series cache is refreshed
 * when the workbook set's calculation iteration or change stamp moves. The class also reads and
 * writes the chart as Open XML chartSpace markup and writes it as BIFF records. Nested classes
 * hold the chart area, type summary, data table, plot area, style, walls, 3D view settings and
 * title.
 */
using System;
using RENNOTIA.Port;
using RENNOTIA.Shapes;

namespace RENNOTIA
{
	namespace Charts
	{
		internal partial class Chart : SpreadsheetGear.Charts.IChart, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, DrawingObjects.ChartObject.UserShapes.IOwner
		{
			/// <summary>
			/// Chart-level protection flags as stored; the Is...Protected methods further below
			/// also consult the parent chart and, for data, a protected chart sheet.
			/// </summary>
			private bool mProtectData;
			private bool mProtectFormatting;
			private bool mProtectSelection;
			/// <summary>
			/// Sheet that hosts the chart; Destroy sets it to null, so no member that reaches the
			/// sheet may be used after Destroy.
			/// </summary>
			private Worksheet mSheet;
			/// <summary>
			/// Shared with the sheet when this is the chart sheet's own chart, otherwise a separate
			/// instance built in the constructor.
			/// </summary>
			private Worksheet.PageSettings mPageSetup;
			private DrawingObjects.ChartObject mChartObject;
			private DrawingObjects.ChartObject.UserShapes mUserShapes;
			private ChartGroup.Collection mChartGroups;
			private Series.Collection mSeriesCollection;
			private ChartAxes.Collection mAxes;
			private ChartAreaImpl mChartArea;
			private PlotAreaImpl mPlotArea;
			private WallImpl mFloor;
			private WallImpl mBackWall;
			private WallImpl mSideWall;
			private StyleSetting mStyle;
			/// <summary>
			/// Built on demand by EnsureTypeInfo and dropped by MarkChanged when a ChartType change
			/// bit is set, so it never outlives a chart-type change.
			/// </summary>
			private TypeInfo mTypeInfo;
			/// <summary>
			/// Created on demand by EnsureSeriesCache and dropped by MarkChanged on a Series
			/// change; a null value also forces RefreshCache to reload series data.
			/// </summary>
			private SeriesCache mSeriesCache;
			private View3DSettings mView3D;
			private TitleImpl mChartTitle;
			private Legend mLegend;
			private DataTableImpl mDataTable;
			private SpreadsheetGear.Charts.DisplayBlanksAs mDisplayBlanksAs;
			/// <summary>
			/// Bit set of change events waiting to be raised; Suspend replaces it with Suspended
			/// alone, and Resume and FireChanged reset it to None.
			/// </summary>
			private PendingEvents mPendingEvents;
			private bool mPlotVisibleOnly;
			private bool mNotSizeWithWindow;
			/// <summary>
			/// Together with mCalcIteration, records the workbook set's state when series data was
			/// last refreshed; RefreshCache compares both against current values, and
			/// ResetCalcStamp sets both to zero.
			/// </summary>
			private long mChangeStamp;
			private int mCalcIteration;
			/// <summary>
			/// Kept only so it can be copied by Clone and written in the BIFF Units record;
			/// Initialize sets it to 0.
			/// </summary>
			private ushort mUnits;
			/// <summary>
			/// Plot growth factors, set to 1 by Initialize and written by WriteBiff as 16.16 fixed
			/// point.
			/// </summary>
			private double mPlotGrowthX;
			private double mPlotGrowthY;
			/// <summary>
			/// When set, TypeInfo reports that no data table is allowed regardless of chart type.
			/// </summary>
			private bool mDataTableSuppressed;

			SpreadsheetGear.IFactory SpreadsheetGear.IFactoryChild.Factory
			{
				get
				{
					// The factory comes from the WorkbookSet type, not from this chart's own
					// workbook set instance.
					return WorkbookSet.GetFactory();
				}
			}

			public bool AutoScaling
			{
				get
				{
					return this.mView3D.IsAutoScaling();
				}
				set
				{
					// Throws unless the sheet is readable and unprotected and the chart is 3D;
					// each 3D property setter below starts with this check.
					this.Check3DWritable();
					this.mView3D.SetAutoScaling(value);
					this.UpToDate(ModifyType.View3D, ModifyTypeInternal.Layout);
				}
			}

			public SpreadsheetGear.Charts.IAxes Axes
			{
				get
				{
					return this.mAxes;
				}
			}

			public SpreadsheetGear.Charts.IWalls BackWall
			{
				get
				{
					return this.mBackWall;
				}
			}

			public SpreadsheetGear.Charts.IChartArea ChartArea
			{
				get
				{
					return this.mChartArea;
				}
			}

			public SpreadsheetGear.Charts.IChartGroups ChartGroups
			{
				get
				{
					return this.mChartGroups;
				}
			}

			public SpreadsheetGear.Charts.IChartTitle ChartTitle
			{
				get
				{
					return this.mChartTitle;
				}
			}

			public SpreadsheetGear.Charts.ChartType ChartType
			{
				get
				{
					// The public type is read from TypeInfo, so a chart with two or more groups
					// can report Combination or one of the volume stock types.
					this.CheckReadable();

					return this.GetTypeInfo().GetChartType();
				}
				set
				{
					this.CheckWritable();

					// Rejects unknown types, then validates the type against the current series
					// count before any groups or axes are touched.
					ChartHelper.CheckChartType(value, false);
					ChartHelper.ChartTypeAllowed(value, this.mSeriesCollection.Count);
					this.PrepareChartGroups();

					// Volume stock types are built as two groups on two axis sets: a clustered
					// column group for volume on the primary axes and a stock group on the
					// secondary axes. For example, StockVOHLC with five series puts series 0 on
					// axes 0 as columns and series 1 to 4 on axes 1 as an OHLC stock group.
					if (value == SpreadsheetGear.Charts.ChartType.StockVHLC || value == SpreadsheetGear.Charts.ChartType.StockVOHLC)
					{
						bool is_vol_ohlc = value == SpreadsheetGear.Charts.ChartType.StockVOHLC;
						SpreadsheetGear.Charts.ChartType category_chart_type = SpreadsheetGear.Charts.ChartType.ColumnClustered;
						SpreadsheetGear.Charts.ChartType value_chart_type = is_vol_ohlc ? SpreadsheetGear.Charts.ChartType.StockOHLC : SpreadsheetGear.Charts.ChartType.StockHLC;

						// The axis-set count and group count are set before the groups are fetched
						// by index, so the indexes 0 and 1 below exist.
						this.mAxes.SetAxesCount(2);
						this.mChartGroups.SetGroupCount(2);

						ChartGroup category_group = this.mChartGroups.GetList()[0];
						ChartGroup value_group = this.mChartGroups.GetList()[1];

						ItemList<Series> series = this.mSeriesCollection.GetList();
						int count = series.GetCount();
						// Only the first series is the volume series; every later one is moved to
						// the secondary axis set.
						series[0].SetAxesIndex(0);
						for (int i = 1; i < count; ++i)
						{
							series[i].SetAxesIndex(1);
						}

						// Groups are told about the new axis assignment of the series before each
						// is given its chart type.
						this.mChartGroups.Update(GroupChange.AxesIndex);
						category_group.SetChartType(category_chart_type, 0);
						value_group.SetChartType(value_chart_type, 1);
					}
					else
					{
						// Every other type uses a single group on the primary axes, so all series
						// are moved to axis set 0 and the requested type is applied to that group.
						this.mAxes.SetAxesCount(1);
						this.mChartGroups.SetGroupCount(1);

						ChartGroup category_group = this.mChartGroups.GetList()[0];
						ItemList<Series> series = this.mSeriesCollection.GetList();
						int count = series.GetCount();
						for (int i = 0; i < count; ++i)
						{
							series[i].SetAxesIndex(0);
						}

						this.mChartGroups.Update(GroupChange.AxesIndex);
						category_group.SetChartType(value, 0);
					}

					// Passing All marks every cached part and pending event that MarkChanged
					// handles.
					this.UpToDate(ModifyType.Chart, ModifyTypeInternal.All);
				}
			}

			public SpreadsheetGear.Charts.IDataTable DataTable
			{
				get
				{
					this.CheckReadable();
					// A data table object may still exist for a type that does not allow one; it
					// is hidden here rather than destroyed.
					if (!this.GetTypeInfo().AllowsDataTable())
					{
						return null;
					}
					return this.mDataTable;
				}
			}

			public double DepthPercent
			{
				get
				{
					return this.mView3D.GetDepthPercent();
				}
				set
				{
					this.Check3DWritable();
					// Range is 1 to 2000; the cast to short drops any fraction, so 150.7 is stored
					// as 150.
					ChartHelper.CheckDouble(value, 1d, 2000d, "DepthPercent");
					this.mView3D.SetDepthPercent((short)value);
					this.UpToDate(ModifyType.View3D, ModifyTypeInternal.Layout);
				}
			}

			public SpreadsheetGear.Charts.DisplayBlanksAs DisplayBlanksAs
			{
				get
				{
					return this.GetDisplayBlanksAs();
				}
				set
				{
					this.CheckWritable();
					ChartHelper.CheckDisplayBlanksAs(value);

					this.mDisplayBlanksAs = value;

					// The Series bit makes MarkChanged drop the series cache, because blank
					// handling changes the plotted values.
					this.UpToDate(ModifyType.Display, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
				}
			}

			internal SpreadsheetGear.Charts.DisplayBlanksAs GetDisplayBlanksAs()
			{
				return this.mDisplayBlanksAs;
			}

			public double Elevation
			{
				get
				{
					return this.mView3D.GetElevation();
				}
				set
				{
					this.Check3DWritable();

					int min_value;
					bool is_surface = false;

					// Pie3D limits elevation to 0 through 90; every other 3D type allows -90
					// through 90.
					switch (this.GetChartTypeInternal())
					{
					case ChartTypeInternal.Pie3D:
						min_value = 0;
						break;
					case ChartTypeInternal.Surface:
						min_value = -90;
						is_surface = true;
						break;
					default:
						min_value = -90;
						break;
					}

					ChartHelper.CheckDouble(value, (double)min_value, 90d, "Elevation");
					this.mView3D.SetElevation((short)value);
					// A surface group depends on the view angles, so it is updated after the
					// elevation changes.
					if (is_surface)
					{
						this.GetFirstChartGroup().Update(GroupChange.View);
					}
					// The ChartType bit clears TypeInfo, so it is rebuilt from the groups on the
					// next read.
					this.UpToDate(ModifyType.View3D, ModifyTypeInternal.Layout | ModifyTypeInternal.ChartType);
				}
			}

			public SpreadsheetGear.Charts.IFloor Floor
			{
				get
				{
					return this.mFloor;
				}
			}

			public double GapDepth
			{
				get
				{
					return this.mView3D.GetGapDepth();
				}
				set
				{
					this.Check3DWritable();
					// Range 0 to 500; only Appearance is marked, so no layout event becomes
					// pending.
					ChartHelper.CheckDouble(value, 0d, 500d, "GapDepth");
					this.mView3D.SetGapDepth((short)value);
					this.UpToDate(ModifyType.View3D, ModifyTypeInternal.Appearance);
				}
			}

			public SpreadsheetGear.Charts.IHasAxis HasAxis
			{
				get
				{
					return this.mAxes;
				}
			}

			public bool HasDataTable
			{
				get
				{
					this.CheckReadable();
					return this.GetTypeInfo().AllowsDataTable() && this.mDataTable != null;
				}
				set
				{
					// Uses the data-protection check, unlike the legend and title setters, which
					// only check sheet protection.
					this.CheckUnprotected(false);

					// Parsed as (mDataTable != null) != value, so the branch runs only when the
					// requested state differs from the current one; when the type disallows data
					// tables the setter changes nothing.
					if (this.GetTypeInfo().AllowsDataTable() && this.mDataTable != null != value)
					{
						if (value)
						{
							this.InitDataTable(true);
						}
						else
						{
							this.ClearDataTable();
						}

						this.UpToDate(ModifyType.Chart, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
					}
				}
			}

			public bool HasLegend
			{
				get
				{
					return this.mLegend != null;
				}
				set
				{
					this.CheckWritable();

					// Adding a legend creates and initializes one; removing it destroys the
					// existing object, so settings made on the old legend are lost.
					if (this.HasLegend != value)
					{
						if (value)
						{
							this.InitLegend(true);
						}
						else
						{
							this.ClearLegend();
						}

						this.UpToDate(ModifyType.Chart, ModifyTypeInternal.Layout | ModifyTypeInternal.Series | ModifyTypeInternal.Render);
					}
				}
			}

			public bool HasTitle
			{
				get
				{
					return this.mChartTitle != null;
				}
				set
				{
					this.CheckWritable();

					if (this.HasTitle != value)
					{
						if (value)
						{
							// A new title gets default text settings and the chart's default title
							// font.
							this.InitTitle(true, true);
						}
						else
						{
							this.ClearTitle();
						}

						this.UpToDate(ModifyType.Chart, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
					}
				}
			}

			public double HeightPercent
			{
				get
				{
					return this.mView3D.GetHeightPercent();
				}
				set
				{
					this.Check3DWritable();
					ChartHelper.CheckDouble(value, 5d, 500d, "HeightPercent");
					this.mView3D.SetHeightPercent((short)value);
					this.UpToDate(ModifyType.View3D, ModifyTypeInternal.Layout);
				}
			}

			public SpreadsheetGear.Charts.ILegend Legend
			{
				get
				{
					return this.mLegend;
				}
			}

			public SpreadsheetGear.IPageSetup PageSetup
			{
				get
				{
					return this.mPageSetup;
				}
			}

			public double Perspective
			{
				get
				{
					return this.mView3D.GetPerspective();
				}
				set
				{
					this.Check3DWritable();

					// When perspective is disabled (right-angle axes), the value is ignored
					// without validation or error.
					if (this.mView3D.HasPerspective())
					{
						ChartHelper.CheckDouble(value, 0d, 200d, "Perspective");
						this.mView3D.SetPerspective((short)value);
						this.UpToDate(ModifyType.View3D, ModifyTypeInternal.Layout);
					}
				}
			}

			public SpreadsheetGear.Charts.IPlotArea PlotArea
			{
				get
				{
					return this.mPlotArea;
				}
			}

			public bool PlotVisibleOnly
			{
				get
				{
					return this.GetPlotVisibleOnly();
				}
				set
				{
					this.CheckWritable();

					this.mPlotVisibleOnly = value;
					this.UpToDate(ModifyType.Display, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
				}
			}

			internal bool GetPlotVisibleOnly()
			{
				return this.mPlotVisibleOnly;
			}

			bool SpreadsheetGear.Charts.IChart.ProtectData
			{
				get
				{
					return this.mProtectData;
				}
				set
				{
					// Only the workbook's writability is checked here, so protection flags can be
					// changed while the sheet itself is protected.
					this.GetSheet().GetWorkbookInternal().CheckWritable();
					if (this.mProtectData != value)
					{
						this.mProtectData = value;
						this.UpToDate(ModifyType.Chart, ModifyTypeInternal.Appearance);
					}
				}
			}

			internal bool IsProtectData()
			{
				return this.mProtectData;
			}

			internal void SetProtectData(bool value)
			{
				this.mProtectData = value;
			}

			internal bool IsDataProtected()
			{
				// Data counts as protected when this chart's flag is set or when it is the chart
				// sheet's own chart on a protected sheet.
				if (this.mProtectData || this.IsChartSheetChart() && this.GetSheet().IsProtected())
				{
					return true;
				}

				// Otherwise the check moves up to the parent chart of the chart object, if there
				// is one, and repeats there.
				return this.GetChartObject().GetParentChart() != null && this.GetChartObject().GetParentChart().IsDataProtected();
			}

			bool SpreadsheetGear.Charts.IChart.ProtectFormatting
			{
				get
				{
					return this.mProtectFormatting;
				}
				set
				{
					this.GetSheet().GetWorkbookInternal().CheckWritable();
					if (this.mProtectFormatting != value)
					{
						this.mProtectFormatting = value;
						this.UpToDate(ModifyType.Chart, ModifyTypeInternal.Appearance);
					}
				}
			}

			internal bool IsProtectFormatting()
			{
				return this.mProtectFormatting;
			}

			internal void SetProtectFormatting(bool value)
			{
				this.mProtectFormatting = value;
			}

			/// <summary>
			/// Same parent-chain rule as data protection, but without the chart-sheet test.
			/// </summary>
			internal bool IsFormattingProtected()
			{
				if (this.mProtectFormatting)
				{
					return true;
				}

				return this.GetChartObject().GetParentChart() != null && this.GetChartObject().GetParentChart().IsFormattingProtected();
			}

			bool SpreadsheetGear.Charts.IChart.ProtectSelection
			{
				get
				{
					return this.mProtectSelection;
				}
				set
				{
					this.GetSheet().GetWorkbookInternal().CheckWritable();
					if (this.mProtectSelection != value)
					{
						this.mProtectSelection = value;
						// Turning selection protection on clears the current selection on the
						// sheet.
						if (value)
						{
							this.mSheet.ClearSelection();
						}
						this.UpToDate(ModifyType.Chart, ModifyTypeInternal.Appearance);
					}
				}
			}

			internal bool IsProtectSelection()
			{
				return this.mProtectSelection;
			}

			internal void SetProtectSelection(bool value)
			{
				this.mProtectSelection = value;
			}

			internal bool IsSelectionProtected()
			{
				if (this.mProtectSelection)
				{
					return true;
				}

				return this.GetChartObject().GetParentChart() != null && this.GetChartObject().GetParentChart().IsSelectionProtected();
			}

			internal bool IsProtect()
			{
				// Returns true for selection or formatting protection on this chart or any parent
				// chart; the data flag is not consulted.
				if (this.mProtectSelection || this.mProtectFormatting)
				{
					return true;
				}

				return this.GetChartObject().GetParentChart() != null && this.GetChartObject().GetParentChart().IsProtect();
			}

			public bool RightAngleAxes
			{
				get
				{
					return !this.mView3D.HasPerspective();
				}
				set
				{
					this.Check3DWritable();

					// RightAngleAxes is the inverse of perspective, so when HasPerspective equals
					// the requested value the two disagree and the flag is flipped; otherwise
					// nothing changes and no update is sent.
					if (this.mView3D.HasPerspective() == value)
					{
						this.mView3D.SetPerspectiveEnabled(!value);
						this.UpToDate(ModifyType.View3D, ModifyTypeInternal.Layout);
					}
				}
			}

			public double Rotation
			{
				get
				{
					this.CheckReadable();

					// For a chart with one group of doughnut, pie or 3D pie type, rotation is the
					// first slice angle rather than the 3D view rotation.
					if (this.HasSingleChartGroup())
					{
						ChartTypeInternal chart_type_internal = this.GetChartTypeInternal();
						if (chart_type_internal == ChartTypeInternal.Doughnut || chart_type_internal == ChartTypeInternal.Pie || chart_type_internal == ChartTypeInternal.Pie3D)
						{
							return this.GetFirstChartGroup().FirstSliceAngle;
						}
					}

					return this.mView3D.GetRotation();
				}
				set
				{
					this.Check3DWritable();

					bool pie_3d = false;
					bool surface = false;

					switch (this.GetChartTypeInternal())
					{
					// For 3D pie, the value goes to the group's first slice angle and the 0 to 360
					// check, the view update and UpToDate below are skipped.
					case ChartTypeInternal.Pie3D:
						this.GetFirstChartGroup().FirstSliceAngle = value;
						pie_3d = true;
						break;
					case ChartTypeInternal.Surface:
						surface = true;
						break;
					}

					if (!pie_3d)
					{
						// Range 0 to 360 inclusive; the cast to short drops any fraction.
						ChartHelper.CheckDouble(value, 0d, 360d, "Rotation");
						this.mView3D.SetRotation((short)value);
						if (surface)
						{
							this.GetFirstChartGroup().Update(GroupChange.View);
						}
						this.UpToDate(ModifyType.View3D, ModifyTypeInternal.Layout | ModifyTypeInternal.ChartType);
					}
				}
			}

			public SpreadsheetGear.Charts.ISeriesCollection SeriesCollection
			{
				get
				{
					return this.mSeriesCollection;
				}
			}

			public SpreadsheetGear.Shapes.IShapes Shapes
			{
				get
				{
					return this.GetUserShapes();
				}
			}

			public SpreadsheetGear.ISheet Sheet
			{
				get
				{
					return this.GetSheet().GetPublicSheet();
				}
			}

			public SpreadsheetGear.Charts.IWalls SideWall
			{
				get
				{
					return this.mSideWall;
				}
			}

			public void SetSourceData(SpreadsheetGear.IRange source, SpreadsheetGear.Charts.RowCol plotBy)
			{
				// Replacing source data counts as a data change, so chart data protection applies
				// as well as sheet protection.
				this.CheckUnprotected(false);

				ChartHelper.CheckRowCol(plotBy);

				// Multi-area ranges are rejected before any series is changed.
				if (source.AreaCount != 1)
				{
					ChartHelper.Throw("Source data range must be a single range.");
				}

				Worksheet worksheet = (Worksheet)source.Worksheet;

				// Check for a special case where the range includes an entire column or row.
				// In this case we need to calculate a real range to use for interrogating
				// the data later.
				if (source.IsEntireColumns || source.IsEntireRows)
				{
					// Entire rows or columns are cut down to the worksheet's used range. For
					// example, with used range B3:E10, source C:D becomes C3:D10, and source 2:4
					// becomes B2:E4.
					SpreadsheetGear.IRange used_range = worksheet.UsedRange;
					int source_top;
					int source_left;
					int source_bottom;
					int source_right;

					if (source.IsEntireColumns)
					{
						source_top = used_range.Row;
						source_bottom = source_top + used_range.RowCount - 1;
					}
					else
					{
						source_top = source.Row;
						source_bottom = source_top + source.RowCount - 1;
					}

					if (source.IsEntireRows)
					{
						source_left = used_range.Column;
						source_right = source_left + used_range.ColumnCount - 1;
					}
					else
					{
						source_left = source.Column;
						source_right = source_left + source.ColumnCount - 1;
					}

					source = worksheet.Cells[source_top, source_left, source_bottom, source_right];
				}

				// top, left, bottom and right are absolute cell indexes of the source range;
				// bottom = top + row_count - 1.
				int top = source.Row;
				int left = source.Column;
				int row_count = source.RowCount;
				int col_count = source.ColumnCount;
				int bottom = top + row_count - 1;
				int right = left + col_count - 1;
				int top_skip = 0;
				int left_skip = 0;
				// These are the last relative row and column indexes of the source, used as the
				// end of the sub-ranges below whatever the skip values are.
				int row_count_less_top_skip = row_count - 1;
				int col_count_less_left_skip = col_count - 1;
				SpreadsheetGear.IRange data_range;
				SpreadsheetGear.IRange categories_range = null;
				SpreadsheetGear.IRange names_range = null;

				// The three corner cells decide whether the first row and column hold labels: an
				// empty top-left corner means both do.
				SpreadsheetGear.Advanced.Cells.IValue corner = ((SpreadsheetGear.Advanced.Cells.IValues)worksheet)[top, left];
				SpreadsheetGear.Advanced.Cells.IValue top_right = ((SpreadsheetGear.Advanced.Cells.IValues)worksheet)[top, right];
				SpreadsheetGear.Advanced.Cells.IValue bottom_left = ((SpreadsheetGear.Advanced.Cells.IValues)worksheet)[bottom, left];
				NumberFormat top_right_nf = worksheet.GetNumberFormat(top, right);
				NumberFormat bottom_left_nf = worksheet.GetNumberFormat(bottom, left);

				// If there isn't a value in the upper left corner, then
				// assume that the top row and the left column hold labels.
				bool corner_null = corner == null;
				// A corner counts as a label when it holds text or has a date number format.
				bool top_right_is_label = top_right != null && (top_right.Type == SpreadsheetGear.Advanced.Cells.ValueType.Text || top_right_nf.IsDate());
				bool bottom_left_is_label = bottom_left != null && (bottom_left.Type == SpreadsheetGear.Advanced.Cells.ValueType.Text || bottom_left_nf.IsDate());
				// Chart groups that use X values take the first column (or row) as categories even
				// when it is numeric.
				bool uses_x_values = this.GetFirstChartGroup().UsesXValues();
				bool is_bubble = this.GetFirstChartGroup().IsBubble();
				// New series are added to the last chart group, or to group 0 when there are no
				// groups.
				int group_index = this.GetChartGroups().IsEmpty() ? 0 : this.GetChartGroups().GetList().GetCount() - 1;

				if (plotBy == SpreadsheetGear.Charts.RowCol.Columns)
				{
					// With series in columns, the first column becomes categories; for bubble
					// charts only when the column count is odd, so the remaining columns pair up
					// as values and sizes.
					if (col_count > 1 && (corner_null || bottom_left_is_label || uses_x_values))
					{
						if (is_bubble)
						{
							if (col_count % 2 == 1)
							{
								++left_skip;
							}
						}
						else
						{
							++left_skip;
						}
					}
					// The first row becomes series names when the corner is empty or the top-right
					// cell is a label.
					if (row_count > 1 && (corner_null || top_right_is_label))
					{
						++top_skip;
					}

					// Example: A1:D5 with A1 empty gives top_skip = 1 and left_skip = 1, so data
					// is B2:D5, categories A2:A5 and names B1:D1, giving three series.
					data_range = source[top_skip, left_skip, row_count_less_top_skip, col_count_less_left_skip];
					if (left_skip > 0)
					{
						categories_range = source[top_skip, 0, row_count_less_top_skip, 0];
					}
					if (top_skip > 0)
					{
						names_range = source[0, left_skip, 0, col_count_less_left_skip];
					}

					int rows = data_range.RowCount;
					int columns = data_range.ColumnCount;
					int series_index = 0;
					for (int column = 0; column < columns; column++)
					{
						SpreadsheetGear.IRange name_range = null;
						if (names_range != null)
						{
							name_range = names_range[0, column, 0, column];
						}
						SpreadsheetGear.IRange category_range = categories_range;
						// Each column of the data range is one series' values, sharing the same
						// category range.
						SpreadsheetGear.IRange values_range = data_range[0, column, rows - 1, column];
						SpreadsheetGear.IRange sizes_range = null;
						if (is_bubble)
						{
							// For bubble charts the loop variable is advanced to the next column,
							// which supplies sizes, so each series consumes two columns; an
							// unpaired last column gets no sizes range.
							if ((column = column + 1) < columns)
							{
								sizes_range = data_range[0, column, rows - 1, column];
							}
						}

						Series series;
						Series extra_series;
						// AddSeries may return an extra series; when it does the index is advanced
						// past it as well.
						this.mSeriesCollection.AddSeries(series_index++, group_index, out series, out extra_series);
						series.SetSourceRanges(name_range, category_range, values_range, sizes_range);
						if (extra_series != null)
						{
							series_index++;
						}
					}

					// The collection's count is set to the number of series assigned in this pass.
					this.mSeriesCollection.SetCount(series_index);
				}
				else
				{
					// With series in rows the roles swap: the first row becomes categories (with
					// the same odd-count rule for bubbles) and the first column becomes series
					// names.
					if (row_count > 1 && (corner_null || top_right_is_label || uses_x_values))
					{
						if (is_bubble)
						{
							if (row_count % 2 == 1)
							{
								++top_skip;
							}
						}
						else
						{
							++top_skip;
						}
					}
					if (col_count > 1 && (corner_null || bottom_left_is_label))
					{
						++left_skip;
					}

					data_range = source[top_skip, left_skip, row_count_less_top_skip, col_count_less_left_skip];
					if (left_skip > 0)
					{
						names_range = source[top_skip, 0, row_count_less_top_skip, 0];
					}
					if (top_skip > 0)
					{
						categories_range = source[0, left_skip, 0, col_count_less_left_skip];
					}

					int rows = data_range.RowCount;
					int columns = data_range.ColumnCount;
					int series_index = 0;
					// Each data row is one series; for bubble charts the following row supplies
					// its sizes.
					for (int row = 0; row < rows; row++)
					{
						SpreadsheetGear.IRange name_range = null;
						if (names_range != null)
						{
							name_range = names_range[row, 0, row, 0];
						}
						SpreadsheetGear.IRange category_range = categories_range;
						SpreadsheetGear.IRange values_range = data_range[row, 0, row, columns - 1];
						SpreadsheetGear.IRange sizes_range = null;
						if (is_bubble)
						{
							if ((row = row + 1) < rows)
							{
								sizes_range = data_range[row, 0, row, columns - 1];
							}
						}

						Series series;
						Series extra_series;
						this.mSeriesCollection.AddSeries(series_index++, group_index, out series, out extra_series);
						series.SetSourceRanges(name_range, category_range, values_range, sizes_range);
						if (extra_series != null)
						{
							series_index++;
						}
					}

					this.mSeriesCollection.SetCount(series_index);
				}

				// Marks layout and render pending and notifies the sheet once, after all series
				// are set.
				this.UpToDate(ModifyType.Chart, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
			}

			internal ChartAxes.Collection GetAxes()
			{
				return this.mAxes;
			}

			internal WallImpl GetBackWall()
			{
				return this.mBackWall;
			}

			internal ChartAreaImpl GetChartArea()
			{
				return this.mChartArea;
			}

			internal ChartGroup.Collection GetChartGroups()
			{
				return this.mChartGroups;
			}

			internal ChartTypeInternal GetChartTypeInternal()
			{
				return this.GetTypeInfo().GetChartTypeInternal();
			}

			internal TypeInfo.AxesInfo GetAxesInfo(int index)
			{
				return this.GetTypeInfo().GetAxesInfo(index);
			}

			internal TypeInfo GetTypeInfo()
			{
				// TypeInfo is rebuilt only when missing, which after MarkChanged means after a
				// chart-type change.
				this.EnsureTypeInfo();
				return this.mTypeInfo;
			}

			internal void InvalidateUserShapes()
			{
				// These user shape helpers do nothing until the user shape collection has been
				// created by GetUserShapes.
				if (this.mUserShapes != null)
				{
					this.mUserShapes.Invalidate();
				}
			}

			internal void RefreshUserShapes(bool value)
			{
				if (this.mUserShapes != null)
				{
					this.mUserShapes.Refresh(value);
				}
			}

			internal void TransformUserShapes(ref ShapeTransform transform)
			{
				if (this.mUserShapes != null)
				{
					this.mUserShapes.Transform(ref transform);
				}
			}

			internal void ResetUserShapes()
			{
				if (this.mUserShapes != null)
				{
					this.mUserShapes.Reset();
					// Only the chart sheet's own chart clears the selection in its drawing objects
					// after a reset.
					if (this.IsChartSheetChart())
					{
						this.mUserShapes.GetDrawingObjects(false).ClearSelection();
					}
				}
			}

			internal void UpdateUserShapes(bool value1, bool value2)
			{
				if (this.mUserShapes != null)
				{
					this.mUserShapes.Update(value1, value2);
				}
			}

			internal void EnsureTypeInfo()
			{
				if (this.mTypeInfo == null)
				{
					this.mTypeInfo = new TypeInfo(this);
				}
			}

			internal SeriesCache.SeriesEntry GetSeriesInfo(int index, bool create)
			{
				return this.GetSeriesCache().GetSeries(index, create);
			}

			internal SeriesCache.PointEntry GetPointInfo(int index, bool create)
			{
				return this.GetSeriesCache().GetPoint(index, create);
			}

			internal SeriesCache.Categories.Level.Labels GetCategoryLabels(bool create)
			{
				return this.GetSeriesCache().GetCategoryLabels(create);
			}

			internal SeriesCache GetSeriesCache()
			{
				// Refreshing first matters: when the cache is null RefreshCache reloads series
				// data, and only then is the new cache created.
				this.RefreshCache();
				this.EnsureSeriesCache();
				return this.mSeriesCache;
			}

			internal FontInfo GetDefaultFont()
			{
				return this.mChartArea.GetDefaultFont();
			}

			internal ChartGroup GetFirstChartGroup()
			{
				return this.mChartGroups.GetFirst();
			}

			internal WallImpl GetFloor()
			{
				return this.mFloor;
			}

			internal Calculation GetCalculation()
			{
				return this.GetWorkbookSet().Calculation;
			}

			internal bool Is3D()
			{
				return this.mView3D.Is3D();
			}

			internal bool IsDataTableSuppressed()
			{
				return this.mDataTableSuppressed;
			}

			internal void SetDataTableSuppressed(bool value)
			{
				this.mDataTableSuppressed = value;
			}

			internal bool IsOnChartSheet()
			{
				return this.mSheet.Type == SpreadsheetGear.SheetType.Chart;
			}

			internal bool IsChartSheetChart()
			{
				// A chart is the chart sheet's own chart when its chart object lives in the
				// sheet's top-level shape collection; it is compared by reference.
				return this.IsOnChartSheet() && (object)this.mSheet.GetShapes() == (object)this.mChartObject.GetParentShapes();
			}

			internal bool IsEmbeddedInChartSheet()
			{
				// A chart on a chart sheet whose object sits in some other shape collection is
				// embedded in that sheet.
				return this.IsOnChartSheet() && !((object)this.mSheet.GetShapes() == (object)this.mChartObject.GetParentShapes());
			}

			internal bool IsSuspended()
			{
				return (this.mPendingEvents & PendingEvents.Suspended) != 0;
			}

			internal bool HasManualLayout()
			{
				// Layout is manual when the plot area's layout is not automatic, or a legend
				// exists whose layout is not automatic.
				return !this.mPlotArea.GetLayout().IsAutomatic() || this.mLegend != null && !this.mLegend.GetLayout().IsAutomatic();
			}

			internal bool HasSingleChartGroup()
			{
				return this.mChartGroups.Count == 1;
			}

			internal bool HasSingleSeries()
			{
				return this.mSeriesCollection.Count == 1;
			}

			internal Legend GetLegend()
			{
				return this.mLegend;
			}

			internal StyleSetting GetStyle()
			{
				return this.mStyle;
			}

			internal Series.Collection GetSeriesCollection()
			{
				return this.mSeriesCollection;
			}

			internal DrawingObjects.ChartObject GetChartObject()
			{
				return this.mChartObject;
			}

			internal View3DSettings GetView3D()
			{
				return this.mView3D;
			}

			internal Workbook GetWorkbook()
			{
				return this.mSheet.OwnerWorkbook;
			}

			internal WorkbookSet GetWorkbookSet()
			{
				return this.mSheet.OwnerWorkbookSet;
			}

			internal Worksheet GetSheet()
			{
				return this.mSheet;
			}

			internal Worksheet.WindowInfo GetWindowInfo()
			{
				return this.GetSheet().GetWindowInfo();
			}

			internal void Recalculate(bool refresh)
			{
				WorkbookSet workbook_set = this.GetWorkbookSet();
				// The workbook set is calculated only when its dirty state is non-zero.
				if (workbook_set.GetDirtyState() != 0)
				{
					workbook_set.Calculate();
				}
				if (refresh)
				{
					this.RefreshCache();
				}
			}

			internal void EnsureSeriesCache()
			{
				if (this.mSeriesCache == null)
				{
					this.mSeriesCache = new SeriesCache(this);
				}
			}

			internal void FireChanged(ChangeEventKind kind)
			{
				// While suspended no event is fired and no state changes.
				if (this.IsSuspended())
				{
					return;
				}
				bool fire = false;
				switch (kind)
				{
				// Layout and Render recalculate and refresh the cache, then fire only if the
				// matching pending bit was set by MarkChanged.
				case ChangeEventKind.Layout:
					this.Recalculate(true);
					if ((this.mPendingEvents & PendingEvents.Layout) != 0)
					{
						fire = true;
					}
					break;
				case ChangeEventKind.Render:
					this.Recalculate(true);
					if ((this.mPendingEvents & PendingEvents.Render) != 0)
					{
						fire = true;
					}
					break;
				case ChangeEventKind.PlotArea:
					{
						// The computed layout is requested before the layout's state is tested.
						PlotAreaLayout layout = this.mPlotArea.GetLayout();
						this.mPlotArea.GetComputedLayout();
						// With a valid layout, charts with user shapes always fire; otherwise only
						// charts with a manual layout fire, and only when the layout reports a
						// change.
						if (!layout.IsInvalid())
						{
							if (this.HasUserShapes())
							{
								fire = true;
							}
							else if (this.HasManualLayout())
							{
								fire = layout.HasChanged();
							}
						}
						break;
					}
				}
				if (fire)
				{
					// Exceptions thrown by the sheet's chart-changed handlers are caught and
					// discarded.
					try
					{
						this.GetSheet().GetEvents().OnChartChanged(this);
					}
					catch
					{
					}
					finally
					{
						// Every pending bit is cleared after a fired event, even if the handler
						// threw, so one event covers all pending changes.
						this.mPendingEvents = PendingEvents.None;
					}
				}
			}

			internal void RefreshCache()
			{
				WorkbookSet workbook_set = this.GetWorkbookSet();
				Calculation calculation = workbook_set.Calculation;
				// Parsed as ((iteration or stamp changed) and not calculating) or cache missing.
				// Example: stored iteration 3, current 4, not calculating, so data is refreshed;
				// while a calculation runs only a missing cache triggers a refresh.
				if ((calculation.GetIteration() != this.mCalcIteration || workbook_set.GetChangeStamp() != this.mChangeStamp) && !calculation.IsCalculating() || this.mSeriesCache == null)
				{
					this.mSeriesCollection.RefreshData();
					// The completed iteration is recorded only outside a calculation; the change
					// stamp is recorded in both cases.
					if (!calculation.IsCalculating())
					{
						this.mCalcIteration = calculation.GetCompletedIteration();
					}
					this.mChangeStamp = workbook_set.GetChangeStamp();
				}
			}

			internal void SetDefaultFont(FontInfo font)
			{
				// The chart-area default font is pushed to every text-bearing part: axes, series,
				// and the data table, legend and title when present.
				this.mAxes.SetDefaultFont(font);
				this.mSeriesCollection.SetDefaultFont(font);
				if (this.mDataTable != null)
				{
					this.mDataTable.SetDefaultFont(font);
				}
				if (this.mLegend != null)
				{
					this.mLegend.SetDefaultFont(font);
				}
				if (this.mChartTitle != null)
				{
					this.mChartTitle.SetDefaultFont(font);
				}
			}

			internal void ApplyDefaultTextFonts()
			{
				this.mAxes.ApplyDefaultFonts();
				this.mSeriesCollection.ApplyDefaultFonts();
				if (this.mDataTable != null)
				{
					this.mDataTable.ApplyDefaultFonts();
				}
				if (this.mLegend != null)
				{
					this.mLegend.ApplyDefaultFonts();
				}
				if (this.mChartTitle != null)
				{
					// The title both applies fonts to its parts and ensures it has its own default
					// title font.
					this.mChartTitle.ApplyDefaultFonts();
					this.mChartTitle.ApplyDefaultFont();
				}
			}

			internal void UpdateSeriesData()
			{
				this.mSeriesCollection.UpdateData();
			}

			internal void CheckReadable()
			{
				this.GetSheet().CheckReadable();
			}

			internal void CheckWritable()
			{
				// Writable means readable and the sheet not protected; chart-level protection
				// flags are not checked here.
				this.GetSheet().CheckReadable();
				if (this.GetSheet().IsProtected())
				{
					throw new InvalidOperationException(this.GetSheet().GetMessages().SheetProtected);
				}
			}

			internal void CheckUnprotected(bool formatting)
			{
				this.GetSheet().CheckReadable();
				// Adds chart-level protection: formatting protection when formatting is true, data
				// protection otherwise, each including the parent-chart chain.
				if (this.GetSheet().IsProtected() || (formatting ? this.IsFormattingProtected() : this.IsDataProtected()))
				{
					throw new InvalidOperationException(this.GetSheet().GetMessages().SheetProtected);
				}
			}

			internal void Check3DWritable()
			{
				this.CheckWritable();
				// Write check comes first, so a protected sheet reports protection before a non-3D
				// chart reports the 3D requirement.
				if (!this.Is3D())
				{
					ChartHelper.Throw3DRequired();
				}
			}

			internal void Destroy(bool disposeShapes)
			{
				// Optional parts and collections are destroyed while mSheet is still set, since
				// several Destroy calls take the sheet as an argument.
				this.ClearTitle();
				this.ClearLegend();
				this.ClearDataTable();
				this.mAxes.Destroy(this.mSheet);
				this.mSeriesCollection.Destroy(this.mSheet);
				this.mChartGroups.Destroy(this.mSheet);
				this.mChartArea.Destroy(this.mSheet);
				this.mPlotArea.Destroy(this.mSheet);
				this.mFloor.Destroy();
				this.mBackWall.Destroy();
				this.mSideWall.Destroy();
				this.mStyle.Destroy();
				if (this.mUserShapes != null)
				{
					this.mUserShapes.Destroy(disposeShapes);
				}
				// References are dropped after destruction; the chart must not be used afterwards.
				this.mAxes = null;
				this.mBackWall = null;
				this.mChartArea = null;
				this.mChartGroups = null;
				this.mTypeInfo = null;
				this.mSeriesCache = null;
				this.mFloor = null;
				this.mPageSetup = null;
				this.mPlotArea = null;
				this.mStyle = null;
				this.mSeriesCollection = null;
				this.mSideWall = null;
				this.mSheet = null;
				this.mUserShapes = null;
			}

			internal void Remap(Core.RemapContext context)
			{
				// Begin and End bracket the remapping of every part that holds references;
				// optional parts are remapped only if present.
				context.Begin();
				this.mAxes.Remap(context);
				this.mSeriesCollection.Remap(context);
				this.mChartGroups.Remap(context);
				this.mChartArea.Remap(context);
				if (this.mChartTitle != null)
				{
					this.mChartTitle.Remap(context);
				}
				if (this.mLegend != null)
				{
					this.mLegend.Remap(context);
				}
				if (this.mDataTable != null)
				{
					this.mDataTable.Remap(context);
				}
				context.End();
			}

			internal void ResetCachedState()
			{
				// Zeroing the iteration makes the next RefreshCache compare against zero.
				this.mCalcIteration = 0;
				this.mAxes.ResetCache();
				this.mSeriesCollection.ResetCache();
				this.mChartGroups.ResetCache();
				this.mChartArea.ResetCache();
				if (this.mChartTitle != null)
				{
					this.mChartTitle.ResetCache();
				}
				if (this.mLegend != null)
				{
					this.mLegend.ResetCache();
				}
				if (this.mDataTable != null)
				{
					this.mDataTable.ResetCache();
				}
			}

			internal void CommitCachedState()
			{
				// Commits the cached state of the same parts that ResetCachedState resets, in the
				// same order.
				this.mAxes.CommitCache();
				this.mSeriesCollection.CommitCache();
				this.mChartGroups.CommitCache();
				this.mChartArea.CommitCache();
				if (this.mChartTitle != null)
				{
					this.mChartTitle.CommitCache();
				}
				if (this.mLegend != null)
				{
					this.mLegend.CommitCache();
				}
				if (this.mDataTable != null)
				{
					this.mDataTable.CommitCache();
				}
			}

			internal Chart Clone(Worksheet sheet, DrawingObjects.ChartObject chartObject)
			{
				// A single clone context is prepared once and shared by every part copy.
				Core.CloneContext context = new Core.CloneContext(this.mSheet, sheet, false, default(ShapeTransform), default(ShapeTransform), true, false);
				context.Prepare();
				// The constructor gives the copy fresh default parts, which are then overwritten
				// from this chart.
				Chart chart = new Chart(sheet, chartObject);
				chart.mSeriesCollection.CopyFrom(this.mSeriesCollection, context);
				chart.mChartGroups.CopyFrom(this.mChartGroups, context);
				chart.mAxes.CopyFrom(this.mAxes, context);
				chart.mBackWall.CopyFrom(this.mBackWall);
				chart.mChartArea.CopyFrom(this.mChartArea, context);
				if (this.mDataTable != null)
				{
					// Optional parts are created without initialization before copying, or cleared
					// when the source has none.
					chart.InitDataTable(false).CopyFrom(this.mDataTable, context);
				}
				else
				{
					chart.ClearDataTable();
				}
				chart.mFloor.CopyFrom(this.mFloor);
				if (this.mLegend != null)
				{
					chart.InitLegend(false).CopyFrom(this.mLegend, context);
				}
				else
				{
					chart.ClearLegend();
				}
				chart.mPageSetup.CopyFrom(this.mPageSetup);
				chart.mPlotArea.CopyFrom(this.mPlotArea, context);
				chart.mSideWall.CopyFrom(this.mSideWall);
				chart.mView3D.CopyFrom(this.mView3D);
				if (this.mChartTitle != null)
				{
					// The cast picks the CopyFrom overload that takes a TextElement and a clone
					// context.
					chart.InitTitle(false, false).CopyFrom((TextElement)this.mChartTitle, context);
				}
				else
				{
					chart.ClearTitle();
				}
				// User shapes are created on the copy only when the source has at least one.
				if (this.mUserShapes != null && this.mUserShapes.GetCount() != 0)
				{
					chart.GetUserShapes().CopyFrom(this.mUserShapes);
				}
				chart.mDisplayBlanksAs = this.mDisplayBlanksAs;
				chart.mPlotGrowthX = this.mPlotGrowthX;
				chart.mPlotGrowthY = this.mPlotGrowthY;
				chart.mPlotVisibleOnly = this.mPlotVisibleOnly;
				chart.mNotSizeWithWindow = this.mNotSizeWithWindow;
				chart.mUnits = this.mUnits;
				// MarkChanged(All) and ResetCalcStamp make the copy rebuild its type info and
				// reload series data on first use.
				chart.MarkChanged(ModifyTypeInternal.All);
				chart.ResetCalcStamp();
				return chart;
			}

			internal void Initialize(InitOptions options)
			{
				// Defaults sets up a standard new chart (group, axis tick marks, gridlines,
				// legend, fonts); Formats adds one group and auto formats; Load leaves parts empty
				// for a file reader to fill.
				bool defaults = (options & InitOptions.Defaults) != 0;
				bool formats = (options & InitOptions.Formats) != 0;
				bool load = (options & InitOptions.Load) != 0;
				// Groups are reset first and one group is added for Defaults or Formats; a Load
				// starts with no groups so each plot-area chart element adds its own.
				this.mChartGroups.Reset();
				if (defaults || formats)
				{
					this.mChartGroups.AddGroup();
				}
				this.mSeriesCollection.Reset();
				this.mAxes.Reset();
				// Default axes get outside major tick marks on both primary axes and major
				// gridlines on the value axis.
				if (defaults)
				{
					Axis category_axis = this.mAxes.GetAxis(SpreadsheetGear.Charts.AxisType.Category, 0);
					Axis value_axis = this.mAxes.GetAxis(SpreadsheetGear.Charts.AxisType.Value, 0);
					category_axis.GetTickMarks().SetMajor(SpreadsheetGear.Charts.TickMark.Outside);
					value_axis.GetTickMarks().SetMajor(SpreadsheetGear.Charts.TickMark.Outside);
					value_axis.SetGridlines(GridlineKind.Major, true);
				}
				this.mView3D.Reset();
				this.mChartArea.Initialize(defaults);
				this.mPlotArea.Reset();
				if (formats)
				{
					this.mChartArea.GetElement().ApplyAutoFormat();
					this.mPlotArea.GetElement().ApplyAutoFormat();
				}
				this.mFloor.Reset();
				this.mBackWall.Reset();
				this.mSideWall.Reset();
				this.mStyle.Reset();
				if (defaults)
				{
					this.InitLegend(true);
				}
				// New charts plot visible cells only; loaded charts start false until a
				// plotVisOnly element sets it.
				this.mPlotVisibleOnly = !load;
				this.mChartTitle = null;
				this.mDataTable = null;
				// Blank cells default to NotPlotted, which is written as "gap".
				this.mDisplayBlanksAs = SpreadsheetGear.Charts.DisplayBlanksAs.NotPlotted;
				this.mUnits = 0;
				this.mPlotGrowthX = this.mPlotGrowthY = 1d;
				this.mDataTableSuppressed = false;
				this.MarkChanged(ModifyTypeInternal.All);
				this.ResetCalcStamp();
			}

			internal void MarkChanged(ModifyTypeInternal change)
			{
				// ChartType drops TypeInfo, Series drops the series cache, and Layout and Render
				// set pending event bits unless suspended.
				if ((change & ModifyTypeInternal.ChartType) != 0)
				{
					this.mTypeInfo = null;
				}
				if ((change & ModifyTypeInternal.Series) != 0)
				{
					this.mSeriesCache = null;
				}
				if ((change & ModifyTypeInternal.Layout) != 0 && !this.IsSuspended())
				{
					this.mPendingEvents |= PendingEvents.Layout;
				}
				if ((change & ModifyTypeInternal.Render) != 0 && !this.IsSuspended())
				{
					this.mPendingEvents |= PendingEvents.Render;
				}
			}

			internal void ResetCalcStamp()
			{
				this.mCalcIteration = 0;
				this.mChangeStamp = 0L;
			}

			internal TextBuffer FormatValue(Core.Value value, NumberFormat format)
			{
				// Null and empty values produce empty text without touching the shared format
				// result.
				if (value != null && !value.IsEmpty())
				{
					WorkbookSet workbook_set = this.GetWorkbookSet();
					format.Format(this.GetWorkbook(), value, ref workbook_set.FormatResult, 11, true);
					// The returned text comes from the workbook set's shared format result, so it
					// may be overwritten by the next format call.
					return workbook_set.FormatResult.GetText();
				}
				return TextBuffer.Empty;
			}

			internal void AppendFormattedValue(Core.Value value, NumberFormat format, ref TextBuffer text)
			{
				if (value != null && !value.IsEmpty())
				{
					WorkbookSet workbook_set = this.GetWorkbookSet();
					format.Format(this.GetWorkbook(), value, ref workbook_set.FormatResult, 11, true);
					text.Append(ref workbook_set.FormatResult.Text);
				}
			}

			internal void AppendFormattedValue(Core.Value value, NumberFormat format, bool includeEmpty, ref TextBuffer text, ref SpreadsheetGear.Color color)
			{
				if (value != null)
				{
					// With includeEmpty, empty values are formatted too; null is always skipped.
					if (includeEmpty || !value.IsEmpty())
					{
						WorkbookSet workbook_set = this.GetWorkbookSet();
						format.Format(this.GetWorkbook(), value, ref workbook_set.FormatResult, 11, true);
						text.Append(ref workbook_set.FormatResult.Text);
						// The caller's color is replaced only when the number format produced a
						// color.
						if (workbook_set.FormatResult.HasColor())
						{
							color = workbook_set.FormatResult.GetColor();
						}
					}
				}
			}

			internal void AppendFormattedNumber(double number, NumberFormat format, int mode, ref TextBuffer text)
			{
				WorkbookSet workbook_set = this.GetWorkbookSet();
				// The number is wrapped in a scratch value pushed onto the calculation's value
				// stack and popped after formatting.
				Calculation.Scratch scratch = workbook_set.Calculation.AcquireScratch();
				scratch.Values.Push();
				Core.Value value = scratch.Values.GetTop();
				value.SetNumber(number);
				format.Format(this.GetWorkbook(), value, ref workbook_set.FormatResult, mode, true);
				scratch.Values.Pop();
				text.Append(ref workbook_set.FormatResult.Text);
			}

			internal NumberFormat GetGeneralFormat()
			{
				// Entry 0 of the workbook's number format table; GetPercentFormat uses entry 9.
				return this.GetWorkbook().GetNumberFormats()[0];
			}

			internal NumberFormat GetPercentFormat()
			{
				return this.GetWorkbook().GetNumberFormats()[9];
			}

			internal NumberFormat InternFormat(NumberFormat format)
			{
				return this.GetWorkbook().GetNumberFormats().Intern(format);
			}

			internal NumberFormat FindFormat(string code, bool create)
			{
				WorkbookSet workbook_set = this.GetWorkbookSet();
				workbook_set.FormatCodeBuffer.SetText(code);
				// An empty code is replaced by the locale's general format code before the lookup.
				if (workbook_set.FormatCodeBuffer.GetLength() == 0)
				{
					workbook_set.GetLocaleInfo().GetGeneralFormatCode(ref workbook_set.FormatCodeBuffer);
				}
				return this.GetWorkbook().GetNumberFormats().Find(workbook_set.FormatCodeBuffer, create);
			}

			internal NumberFormat GetFormat(string code)
			{
				if (code == null)
				{
					ChartHelper.ThrowArgumentNull();
				}
				// Null codes and codes that match no existing format are rejected with argument
				// exceptions; no new format is created.
				NumberFormat format = this.FindFormat(code, false);
				if (format == null)
				{
					ChartHelper.ThrowArgument("Invalid number format.");
				}
				return format;
			}

			internal TextBuffer GetFormatCode(NumberFormat format, bool local)
			{
				WorkbookSet workbook_set = this.GetWorkbookSet();
				// The code is written into a shared buffer, which the next call overwrites.
				workbook_set.FormatTextBuffer.SetLength(0);
				format.GetCode(ref workbook_set.FormatTextBuffer, local);
				return workbook_set.FormatTextBuffer;
			}

			internal void UpToDate(ModifyType type, ModifyTypeInternal change)
			{
				// The change bits are applied before the sheet is notified.
				this.MarkChanged(change);
				this.GetSheet().NotifyChartChanged((SpreadsheetGear.Charts.IChart)this, type);
			}

			internal void InvalidateChartObject()
			{
				if (this.GetChartObject() != null)
				{
					this.GetChartObject().Invalidate();
				}
			}

			internal void OnPivotContent(OpenXmlReader reader)
			{
				// Pivot content inside a placed chart only invalidates the chart object; without a
				// chart object it is flagged as unsupported.
				if (this.GetChartObject() != null)
				{
					this.InvalidateChartObject();
					return;
				}
				reader.FlagUnsupported();
			}

			internal void Suspend()
			{
				// The cache is filled before suspension so reads during suspension have data;
				// setting Suspended alone discards pending layout and render bits.
				this.RefreshCache();
				this.EnsureSeriesCache();
				this.mPendingEvents = PendingEvents.Suspended;
			}

			internal void Resume()
			{
				// Resuming clears every flag without firing events that were suppressed.
				this.mPendingEvents = PendingEvents.None;
			}

			internal void ReadXml(OpenXmlReader reader)
			{
				// Load initialization leaves no groups, title or data table, so only what the
				// markup describes is created.
				this.Initialize(InitOptions.Load);
				reader.GetChartContext().Begin();
				reader.ReadElement("chartSpace", XmlNamespaces.Chart, () =>
				{
					switch (reader.GetElementName())
					{
					case "date1904":
					case "lang":
					case "roundedCorners":
					case "style":
					case "clrMapOvr":
						reader.SkipElement();
						return;
					case "pivotSource":
						reader.SkipElement();
						this.OnPivotContent(reader);
						return;
					case "protection":
						this.ReadProtection(reader);
						return;
					case "chart":
						this.ReadChartElement(reader);
						return;
					case "spPr":
						this.mChartArea.GetFormat().ReadXml(reader);
						return;
					case "txPr":
						this.mChartArea.GetChartText().ReadXml(reader);
						return;
					// External data references are rejected as invalid.
					case "externalData":
						reader.ThrowInvalidValue();
						return;
					case "printSettings":
						this.ReadPrintSettings(reader);
						return;
					case "userShapes":
						this.ReadUserShapes(reader);
						return;
					case "extLst":
						reader.SkipElement();
						return;
					default:
						reader.SkipUnknownElement();
						return;
					}
				});
				// After load the chart-area text font becomes the default for all text parts and
				// is then removed from the chart-area text itself; if none was read, a null
				// default is passed down.
				this.mSeriesCollection.AfterLoad();
				ChartText text = this.mChartArea.GetChartText();
				FontInfo font = text.HasFont() ? text.GetFontInfo() : null;
				this.SetDefaultFont(font);
				if (font != null)
				{
					text.SetFontInfo((FontInfo)null);
				}
				this.mChartArea.ApplyDefaultFont();
				if (this.mChartTitle != null)
				{
					this.mChartTitle.ApplyDefaultFont();
				}
				this.mAxes.AfterLoad();
			}

			internal void WriteXml(OpenXmlWriter writer)
			{
				// Elements are written in a fixed order: namespaces, fixed date1904, lang and
				// roundedCorners values, protection, chart, shape and text properties, print
				// settings, user shapes.
				writer.StartRoot("c", "chartSpace", XmlNamespaces.Chart);
				writer.GetXmlWriter().WriteAttributeString("xmlns", "c", null, XmlNamespaces.Chart);
				writer.GetXmlWriter().WriteAttributeString("xmlns", "a", null, XmlNamespaces.DrawingML);
				writer.GetXmlWriter().WriteAttributeString("xmlns", "r", null, XmlNamespaces.Relationships);
				writer.WriteBoolElement("c", "date1904", false);
				writer.WriteStringElement("c", "lang", "en-US");
				writer.WriteBoolElement("c", "roundedCorners", false);
				this.WriteProtection(writer);
				this.WriteChartElement(writer);
				this.mChartArea.GetFormat().WriteXml(writer, false);
				this.mChartArea.GetChartText().WriteTextProperties(writer, "txPr", false, false);
				this.WritePrintSettings(writer, false);
				this.WriteUserShapes(writer);
				writer.EndElement();
			}

			private void ReadChartElement(OpenXmlReader reader)
			{
				// Children of the chart element are read in any order through a switch on the
				// element name.
				reader.ReadChildren(() =>
				{
					switch (reader.GetElementName())
					{
					case "title":
						this.InitTitle(true, false).ReadXml(reader);
						return;
					// A true autoTitleDeleted removes any title created so far.
					case "autoTitleDeleted":
						if (reader.ReadBool())
						{
							this.ClearTitle();
						}
						return;
					case "pivotFmts":
						reader.SkipElement();
						this.OnPivotContent(reader);
						return;
					case "view3D":
						this.mView3D.ReadXml(reader);
						return;
					case "floor":
						this.mFloor.ReadXml(reader);
						return;
					case "sideWall":
						this.mSideWall.ReadXml(reader);
						return;
					case "backWall":
						this.mBackWall.ReadXml(reader);
						return;
					case "plotArea":
						this.ReadPlotArea(reader);
						return;
					// A legend element creates an initialized legend, then overrides it from the
					// markup.
					case "legend":
						this.InitLegend(true).ReadXml(reader);
						return;
					case "plotVisOnly":
						this.mPlotVisibleOnly = reader.ReadBool();
						return;
					case "dispBlanksAs":
						// The mapping gap to NotPlotted, span to Interpolated and zero to Zero
						// matches WriteChartElement; other values throw.
						switch (reader.ReadValue("zero"))
						{
						case "gap":
							this.mDisplayBlanksAs = SpreadsheetGear.Charts.DisplayBlanksAs.NotPlotted;
							return;
						case "span":
							this.mDisplayBlanksAs = SpreadsheetGear.Charts.DisplayBlanksAs.Interpolated;
							return;
						case "zero":
							this.mDisplayBlanksAs = SpreadsheetGear.Charts.DisplayBlanksAs.Zero;
							return;
						default:
							reader.ThrowInvalidValue();
							return;
						}
					case "showDLblsOverMax":
						reader.SkipElement();
						return;
					case "extLst":
						reader.SkipElement();
						return;
					default:
						reader.SkipUnknownElement();
						return;
					}
				});
			}

			private void WriteChartElement(OpenXmlWriter writer)
			{
				writer.BeginElement("c", "chart");
				// Without a title, autoTitleDeleted is written as true.
				if (this.mChartTitle != null)
				{
					this.mChartTitle.WriteXml(writer);
				}
				else
				{
					writer.WriteBoolElement("c", "autoTitleDeleted", true);
				}
				this.mView3D.WriteXml(writer);
				this.mFloor.WriteXml(writer, "floor");
				this.mSideWall.WriteXml(writer, "sideWall");
				this.mBackWall.WriteXml(writer, "backWall");
				this.WritePlotArea(writer);
				if (this.mLegend != null)
				{
					this.mLegend.WriteXml(writer);
				}
				writer.WriteBoolElement("c", "plotVisOnly", this.GetPlotVisibleOnly());
				string display_blanks_as;
				// Unrecognized values are written as "gap".
				switch (this.mDisplayBlanksAs)
				{
				case SpreadsheetGear.Charts.DisplayBlanksAs.Interpolated:
					display_blanks_as = "span";
					break;
				case SpreadsheetGear.Charts.DisplayBlanksAs.Zero:
					display_blanks_as = "zero";
					break;
				case SpreadsheetGear.Charts.DisplayBlanksAs.NotPlotted:
				default:
					display_blanks_as = "gap";
					break;
				}
				writer.WriteStringElement("c", "dispBlanksAs", display_blanks_as);
				writer.WriteBoolElement("c", "showDLblsOverMax", false);
				writer.EndElement();
			}

			private void ReadPlotArea(OpenXmlReader reader)
			{
				reader.ReadChildren(() =>
				{
					switch (reader.GetElementName())
					{
					case "layout":
						this.mPlotArea.GetLayout().ReadXml(reader);
						return;
					case "areaChart":
					case "lineChart":
					case "area3DChart":
					case "line3DChart":
					case "bubbleChart":
					case "stockChart":
					case "radarChart":
					case "pie3DChart":
					case "bar3DChart":
					case "ofPieChart":
					case "scatterChart":
					case "surfaceChart":
					case "pieChart":
					case "barChart":
					case "doughnutChart":
					case "surface3DChart":
						// Each chart-type element adds a new group in document order, so the first
						// element becomes the first group.
						this.mChartGroups.AddGroup().ReadXml(reader);
						return;
					case "dateAx":
					case "valAx":
					case "catAx":
					case "serAx":
						this.mAxes.ReadXml(reader);
						return;
					case "dTable":
						this.InitDataTable(true).ReadXml(reader);
						return;
					case "spPr":
						this.mPlotArea.GetFormat().ReadXml(reader);
						return;
					case "extLst":
						reader.SkipElement();
						return;
					default:
						reader.SkipUnknownElement();
						return;
					}
				});
				// The chart context is told that the plot area ended after every child has been
				// read.
				reader.GetChartContext().EndPlotArea(reader);
			}

			private void WritePlotArea(OpenXmlWriter writer)
			{
				writer.BeginElement("c", "plotArea");
				this.mPlotArea.GetLayout().WriteXml(writer);
				// Groups are written before axes, then the data table when present, then the
				// plot-area shape properties.
				this.mChartGroups.WriteXml(writer);
				this.mAxes.WriteXml(writer);
				if (this.mDataTable != null)
				{
					this.mDataTable.WriteXml(writer);
				}
				this.mPlotArea.GetFormat().WriteXml(writer, false);
				writer.EndElement();
			}

			private void ReadPrintSettings(OpenXmlReader reader)
			{
				reader.ReadChildren(() =>
				{
					switch (reader.GetElementName())
					{
					case "legacyDrawingHF":
						reader.SkipElement();
						return;
					case "headerFooter":
						this.mPageSetup.ReadHeaderFooter(reader);
						return;
					case "pageMargins":
						this.ReadPageMargins(reader);
						return;
					case "pageSetup":
						this.mPageSetup.ReadPageSetup(reader);
						return;
					default:
						reader.SkipUnknownElement();
						return;
					}
				});
			}

			private void WritePrintSettings(OpenXmlWriter writer, bool extended = false)
			{
				// Charts on chart sheets write no print settings here.
				if (!this.IsOnChartSheet())
				{
					// With extended true the element uses the cx prefix and is written only when
					// the page setup has print settings; with false it is always written with the
					// c prefix.
					if (!extended || this.mPageSetup.HasPrintSettings())
					{
						string prefix = extended ? "cx" : "c";
						writer.BeginElement(prefix, "printSettings");
						this.mPageSetup.WriteHeaderFooter(writer, prefix);
						this.WritePageMargins(writer, prefix);
						this.mPageSetup.WritePageSetup(writer, prefix, true);
						writer.EndElement();
					}
				}
			}

			private void ReadPageMargins(OpenXmlReader reader)
			{
				// Unknown margin attributes are skipped.
				reader.ReadAttributes(() =>
				{
					switch (reader.GetAttributeName())
					{
					case "l":
						this.mPageSetup.LeftMargin = reader.ReadAttributeDouble();
						return;
					case "r":
						this.mPageSetup.RightMargin = reader.ReadAttributeDouble();
						return;
					case "t":
						this.mPageSetup.TopMargin = reader.ReadAttributeDouble();
						return;
					case "b":
						this.mPageSetup.BottomMargin = reader.ReadAttributeDouble();
						return;
					case "header":
						this.mPageSetup.HeaderMargin = reader.ReadAttributeDouble();
						return;
					case "footer":
						this.mPageSetup.FooterMargin = reader.ReadAttributeDouble();
						return;
					default:
						reader.SkipAttribute();
						return;
					}
				});
			}

			private void WritePageMargins(OpenXmlWriter writer, string prefix)
			{
				writer.BeginElement(prefix, "pageMargins");
				writer.WriteAttribute("l", this.mPageSetup.LeftMargin);
				writer.WriteAttribute("r", this.mPageSetup.RightMargin);
				writer.WriteAttribute("t", this.mPageSetup.TopMargin);
				writer.WriteAttribute("b", this.mPageSetup.BottomMargin);
				writer.WriteAttribute("header", this.mPageSetup.HeaderMargin);
				writer.WriteAttribute("footer", this.mPageSetup.FooterMargin);
				writer.EndElement();
			}

			private void ReadProtection(OpenXmlReader reader)
			{
				reader.ReadChildren(() =>
				{
					switch (reader.GetElementName())
					{
					case "chartObject":
						reader.SkipElement();
						return;
					case "data":
						// Each flag is read as an integer limited to 0 or 1 with default 0; any
						// non-zero value enables it.
						this.SetProtectData(reader.ReadInt(0, 1, 0) != 0);
						return;
					case "formatting":
						this.SetProtectFormatting(reader.ReadInt(0, 1, 0) != 0);
						return;
					case "selection":
						this.SetProtectSelection(reader.ReadInt(0, 1, 0) != 0);
						return;
					case "userInterface":
						reader.SkipElement();
						return;
					default:
						reader.SkipUnknownElement();
						return;
					}
				});
			}

			private void WriteProtection(OpenXmlWriter writer)
			{
				bool on_chart_sheet = this.IsOnChartSheet();
				// Protection is written when any chart flag is set, or on a chart sheet whose
				// content or objects are protected.
				if (this.IsProtectData() || this.IsProtectFormatting() || this.IsProtectSelection() || on_chart_sheet && (this.mSheet.IsContentProtected() || this.mSheet.AreObjectsProtected()))
				{
					writer.BeginElement("c", "protection");
					// chartObject and userInterface are written as 0; the other three reflect this
					// chart's own flags.
					writer.WriteSignedElement("c", "chartObject", 0);
					writer.WriteSignedElement("c", "data", this.IsProtectData() ? 1 : 0);
					writer.WriteSignedElement("c", "formatting", this.IsProtectFormatting() ? 1 : 0);
					writer.WriteSignedElement("c", "selection", this.IsProtectSelection() ? 1 : 0);
					writer.WriteSignedElement("c", "userInterface", 0);
					writer.EndElement();
				}
			}

			internal void WriteBiff(BiffRecordStream writer, bool writeBof)
			{
				// Fired first so pending plot-area changes are reported before the chart is
				// serialized.
				this.FireChanged(ChangeEventKind.PlotArea);
				writer.SetChart(this);
				bool on_chart_sheet = this.IsOnChartSheet();
				// BOF and EOF records are written only when writeBof is true.
				if (writeBof)
				{
					writer.WriteBof(BiffBuffer.SubstreamType.Chart);
				}
				if (on_chart_sheet)
				{
					// Chart sheets write their sheet-level records before the chart records.
					this.mSheet.WriteSheetBiff(writer);
				}
				// Header and Footer records are always written, with an empty body when the text
				// is empty.
				this.mPageSetup.GetHeader(ref writer.Scratch);
				writer.BeginRecord(BiffRecordStream.RecordType.Header);
				if (writer.Scratch.GetLength() != 0)
				{
					writer.WriteString(ref writer.Scratch);
				}
				writer.EndRecord();
				this.mPageSetup.GetFooter(ref writer.Scratch);
				writer.BeginRecord(BiffRecordStream.RecordType.Footer);
				if (writer.Scratch.GetLength() != 0)
				{
					writer.WriteString(ref writer.Scratch);
				}
				writer.EndRecord();
				writer.BeginRecord(BiffRecordStream.RecordType.HCenter);
				writer.WriteBool(this.mPageSetup.CenterHorizontally);
				writer.EndRecord();
				writer.BeginRecord(BiffRecordStream.RecordType.VCenter);
				writer.WriteBool(this.mPageSetup.CenterVertically);
				writer.EndRecord();
				writer.BeginRecord(BiffRecordStream.RecordType.LeftMargin);
				writer.WriteDouble(this.mPageSetup.LeftMargin);
				writer.EndRecord();
				writer.BeginRecord(BiffRecordStream.RecordType.RightMargin);
				writer.WriteDouble(this.mPageSetup.RightMargin);
				writer.EndRecord();
				writer.BeginRecord(BiffRecordStream.RecordType.TopMargin);
				writer.WriteDouble(this.mPageSetup.TopMargin);
				writer.EndRecord();
				writer.BeginRecord(BiffRecordStream.RecordType.BottomMargin);
				writer.WriteDouble(this.mPageSetup.BottomMargin);
				writer.EndRecord();
				// Printer settings are written only when present.
				if (this.mPageSetup.PrinterSettings != null)
				{
					writer.BeginRecord(BiffRecordStream.RecordType.PrinterSettings);
					writer.WriteBytes(this.mPageSetup.PrinterSettings);
					writer.EndRecord();
				}
				writer.BeginRecord(BiffRecordStream.RecordType.Setup);
				writer.WriteUInt16((ushort)(int)this.mPageSetup.PaperSize);
				writer.WriteUInt16(this.mPageSetup.Scale);
				// The first page number is capped at 65535 to fit the 16-bit field.
				writer.WriteUInt16(Math.Min(this.mPageSetup.FirstPageNumber, 65535));
				writer.WriteUInt16((int)this.mPageSetup.FitToPagesWide);
				writer.WriteUInt16((int)this.mPageSetup.FitToPagesTall);
				writer.WriteUInt16((int)this.mPageSetup.SetupFlags);
				writer.WriteUInt16((int)this.mPageSetup.Resolution);
				writer.WriteUInt16((int)this.mPageSetup.VerticalResolution);
				writer.WriteDouble(this.mPageSetup.HeaderMargin);
				writer.WriteDouble(this.mPageSetup.FooterMargin);
				writer.WriteUInt16((int)this.mPageSetup.Copies);
				writer.EndRecord();
				writer.BeginRecord(BiffRecordStream.RecordType.PrintSize);
				writer.WriteUInt16((int)this.mPageSetup.PrintSize);
				writer.EndRecord();
				// Chart sheets write Protect, ObjectProtect and Password records only for the
				// protections that are set.
				if (on_chart_sheet)
				{
					if (this.mSheet.IsContentProtected())
					{
						writer.BeginRecord(BiffRecordStream.RecordType.Protect);
						writer.WriteBool(true);
						writer.EndRecord();
					}
					if (this.mSheet.AreObjectsProtected())
					{
						writer.BeginRecord(BiffRecordStream.RecordType.ObjectProtect);
						writer.WriteBool(true);
						writer.EndRecord();
					}
					if (this.mSheet.HasPassword())
					{
						writer.BeginRecord(BiffRecordStream.RecordType.Password);
						writer.WriteBool(true);
						writer.EndRecord();
					}
				}
				// The drawing record for user shapes is written only when at least one user shape
				// exists.
				if (this.HasUserShapes())
				{
					writer.BeginRecord(BiffRecordStream.RecordType.MsoDrawing);
					DrawingObjects.ChartObject.UserShapes.BiffSerializer.Write(this.mUserShapes, writer.GetDrawingWriter());
				}
				writer.BeginRecord(BiffRecordStream.RecordType.Units);
				writer.WriteUInt16((int)this.mUnits);
				writer.EndRecord();
				writer.BeginRecord(BiffRecordStream.RecordType.Chart);
				this.mChartArea.WriteBiff(writer);
				writer.EndRecord();
				writer.BeginBlock();
				this.WriteZoom(writer);
				writer.BeginRecord(BiffRecordStream.RecordType.PlotGrowth);
				// Growth factors are stored as 16.16 fixed point: 1.0 becomes 65536 and 1.5
				// becomes 98304.
				writer.WriteUInt32((uint)(this.mPlotGrowthX * 65536d));
				writer.WriteUInt32((uint)(this.mPlotGrowthY * 65536d));
				writer.EndRecord();
				this.mChartArea.GetElement().WriteFrame(writer);
				this.mSeriesCollection.WriteSeriesBiff(writer);
				writer.BeginRecord(BiffRecordStream.RecordType.SheetProperties);
				// Manual series allocation and always-auto plot area are set on every write; the
				// other flags follow chart state.
				SheetPropertyFlags flags = SheetPropertyFlags.ManualSeriesAllocation | SheetPropertyFlags.AlwaysAutoPlotArea;
				if (this.mPlotVisibleOnly)
				{
					flags |= SheetPropertyFlags.PlotVisibleOnly;
				}
				if (this.mNotSizeWithWindow)
				{
					flags |= SheetPropertyFlags.NotSizeWithWindow;
				}
				if (this.HasManualLayout())
				{
					flags |= SheetPropertyFlags.ManualPlotArea;
				}
				writer.WriteUInt16((int)flags);
				writer.WriteUInt16((int)this.mDisplayBlanksAs);
				writer.EndRecord();
				// Two DefaultText records, with values 2 and 3, each followed by the chart-area
				// text records.
				writer.BeginRecord(BiffRecordStream.RecordType.DefaultText);
				writer.WriteUInt16(2);
				writer.EndRecord();
				this.mChartArea.GetChartText().WriteBiff(writer);
				writer.BeginRecord(BiffRecordStream.RecordType.DefaultText);
				writer.WriteUInt16(3);
				writer.EndRecord();
				this.mChartArea.GetChartText().WriteBiff(writer);
				// Records the number of axis sets, then writes one AxisParent block per set.
				writer.BeginRecord(BiffRecordStream.RecordType.AxesUsed);
				ItemList<ChartAxes> axes_list = this.mAxes.GetAxesList();
				writer.WriteUInt16(axes_list.GetCount());
				writer.EndRecord();
				for (int i = 0; i < axes_list.GetCount(); i++)
				{
					ChartAxes axes = axes_list[i];
					writer.BeginRecord(BiffRecordStream.RecordType.AxisParent);
					// Set 0 is the primary axis set; only it writes the plot-area frame.
					bool primary = i == 0;
					writer.WriteUInt16(i);
					this.mPlotArea.WritePositionBiff(writer);
					writer.EndRecord();
					writer.BeginBlock();
					this.mPlotArea.WriteLayoutBiff(writer, primary);
					axes.WriteBiff(writer);
					if (primary && this.mPlotArea.GetElement().HasFrame())
					{
						writer.BeginRecord(BiffRecordStream.RecordType.PlotArea);
						writer.EndRecord();
						this.mPlotArea.GetElement().WriteFrame(writer);
					}
					this.mChartGroups.WriteBiff(writer, i);
					writer.EndBlock();
				}
				// After the axis blocks come the data table, title text link and series text
				// records.
				if (this.mDataTable != null)
				{
					this.mDataTable.WriteBiff(writer);
				}
				if (this.mChartTitle != null)
				{
					this.mChartTitle.GetChartText().WriteLinkedBiff(writer, TextLink.ChartTitle, 0, 0);
				}
				this.mSeriesCollection.WriteSeriesTextBiff(writer);
				writer.EndBlock();
				// Window2 and Zoom are written after the chart block only for chart sheets.
				this.WriteWindow2(writer);
				this.WriteZoom(writer);
				// Stored extension data for a chart sheet is written back only when non-empty.
				if (on_chart_sheet && this.mSheet.SheetExtData.GetLength() != 0)
				{
					writer.BeginRecord(BiffRecordStream.RecordType.SheetExt);
					writer.WriteString(ref this.mSheet.SheetExtData);
					writer.EndRecord();
				}
				if (writeBof)
				{
					writer.BeginRecord(BiffRecordStream.RecordType.Eof);
					writer.EndRecord();
				}
			}

			internal void WriteBiffString(BiffRecordStream writer, ref TextBuffer text)
			{
				// Text longer than 255 characters is cut to 255, since its length is written as
				// one byte.
				int length = Math.Min(text.GetLength(), 255);
				writer.WriteByte(length);
				int options = 1;
				writer.WriteByte(options);
				writer.WriteChars(ref text, length, options);
			}

			private void WriteWindow2(BiffRecordStream writer)
			{
				if (this.IsOnChartSheet())
				{
					writer.BeginRecord(BiffRecordStream.RecordType.Window2);
					Workbook workbook = this.GetWorkbook();
					Worksheet sheet = this.GetSheet();
					Worksheet.WindowInfo.WindowFlags flags = this.GetWindowInfo().Flags;
					if (workbook.WorkbookWindow.GetActiveSheetIndex() == sheet.Index)
					{
						// The active sheet is marked selected and paged in the written flags; the
						// stored flags are not changed.
						flags |= Worksheet.WindowInfo.WindowFlags.Selected | Worksheet.WindowInfo.WindowFlags.Paged;
					}
					writer.WriteUInt16((ushort)flags);
					writer.WriteZeros(8);
					writer.EndRecord();
				}
			}

			private void WriteZoom(BiffRecordStream writer)
			{
				if (this.IsOnChartSheet())
				{
					Worksheet.WindowInfo window_info = this.GetWindowInfo();
					// Zoom is written only for values other than 0 and 100; for example, 150 is
					// written as 150 over 100.
					if (window_info.Zoom != 0 && window_info.Zoom != 100)
					{
						writer.BeginRecord(BiffRecordStream.RecordType.Zoom);
						writer.WriteUInt16((int)window_info.Zoom);
						writer.WriteUInt16(100);
						writer.EndRecord();
					}
				}
			}

			private DataTableImpl InitDataTable(bool initialize)
			{
				// Creates the data table only when absent, so a second call returns the existing
				// table unchanged.
				if (this.mDataTable == null)
				{
					this.mDataTable = new DataTableImpl(this);
					if (initialize)
					{
						this.mDataTable.Initialize();
					}
				}
				return this.mDataTable;
			}

			private void ClearDataTable()
			{
				// Destroys and drops the data table if one exists; without one it does nothing.
				if (this.mDataTable != null)
				{
					this.mDataTable.Destroy(this.mSheet);
					this.mDataTable = null;
				}
			}

			private Legend InitLegend(bool initialize)
			{
				if (this.mLegend == null)
				{
					this.mLegend = new Legend(this, ElementKind.Legend);
					if (initialize)
					{
						this.mLegend.Initialize();
					}
				}
				return this.mLegend;
			}

			private void ClearLegend()
			{
				if (this.mLegend != null)
				{
					this.mLegend.Destroy(this.mSheet);
					this.mLegend = null;
				}
			}

			private TitleImpl InitTitle(bool withDefaults, bool applyFont)
			{
				// An existing title is returned unchanged, and neither flag has any effect on it.
				if (this.mChartTitle == null)
				{
					ChartText text = new ChartText(this);
					this.mChartTitle = this.CreateTitle(text);
					if (withDefaults)
					{
						// withDefaults turns auto-scaling off and auto text on for the new title
						// text.
						text.SetAutoScale(false);
						text.SetAutoText(true);
					}
					if (applyFont)
					{
						this.mChartTitle.ApplyDefaultFont();
					}
				}
				return this.mChartTitle;
			}

			private TitleImpl CreateTitle(ChartText text)
			{
				// Returns the existing title if one is set, so only the first text passed is used.
				if (this.mChartTitle == null)
				{
					this.mChartTitle = new TitleImpl(text);
				}
				return this.mChartTitle;
			}

			private void ClearTitle()
			{
				if (this.mChartTitle != null)
				{
					this.mChartTitle.Destroy(this.mSheet);
					this.mChartTitle = null;
				}
			}

			private string ReadBiffString(BiffRecordStream reader)
			{
				string result = "";
				int length = reader.ReadCount();
				// The options byte and characters are read only when record data remains; a
				// non-zero length with no data left is treated as corrupt.
				if (reader.CanRead())
				{
					int options = reader.ReadCount();
					reader.ReadChars(length, options, ref reader.Scratch);
				}
				else if (length != 0)
				{
					reader.ThrowCorrupt();
				}
				// An empty read or a single NUL character yields an empty string.
				if (reader.Scratch.GetLength() == 0 || reader.Scratch.GetLength() == 1 && reader.Scratch[0] == 0)
				{
					result = "";
				}
				else
				{
					result = reader.Scratch.ToString();
				}
				return result;
			}

			DrawingObjects.OwnerKind DrawingObjects.ChartObject.UserShapes.IOwner.Kind
			{
				get
				{
					return DrawingObjects.OwnerKind.Chart;
				}
			}

			DrawingContainerType DrawingObjects.ChartObject.UserShapes.IOwner.ContainerType
			{
				get
				{
					return DrawingContainerType.Chart;
				}
			}

			DrawingObjects.ChartObject.UserShapes DrawingObjects.ChartObject.UserShapes.IOwner.UserShapes
			{
				get
				{
					return this.GetUserShapes();
				}
			}

			SpreadsheetGear.Shapes.IShapes DrawingObjects.ChartObject.UserShapes.IOwner.ParentShapes
			{
				get
				{
					return this.GetChartObject().GetParentShapes();
				}
			}

			Worksheet DrawingObjects.ChartObject.UserShapes.IOwner.Sheet
			{
				get
				{
					return this.GetSheet();
				}
			}

			void DrawingObjects.ChartObject.UserShapes.IOwner.SetModified(bool value)
			{
			}

			DrawingObjects DrawingObjects.ChartObject.UserShapes.IOwner.GetDrawingObjects(bool create)
			{
				// Drawing objects come from the workbook's chart container, created when create is
				// true.
				return this.GetWorkbook().GetDrawingObjects(DrawingContainerType.Chart, create);
			}

			void DrawingObjects.ChartObject.UserShapes.IOwner.OnShapeChanged(DrawObject shape, bool value, ShapeEvents.ChangeKind kind)
			{
				this.GetSheet().OnShapeChanged(shape, value, kind);
			}

			void DrawingObjects.ChartObject.UserShapes.IOwner.OnShapeFormatChanged(DrawObject shape, DrawingProps props)
			{
				this.GetSheet().OnShapeFormatChanged(shape, props);
			}

			void DrawingObjects.ChartObject.UserShapes.IOwner.EnsureExtent(double value)
			{
				// Only charts placed on worksheets extend the sheet, to the chart object's bottom
				// edge: top 100 and height 250 give 350.
				if (!this.IsOnChartSheet())
				{
					DrawingObjects.ChartObject.Placement placement = this.GetChartObject().GetPlacement();
					this.GetSheet().EnsureExtent(placement.GetTop() + placement.GetHeight());
				}
			}

			internal void DrawUserShapes(RenderContext context, RenderOptions options)
			{
				if (this.mUserShapes != null)
				{
					// Shapes are still drawn when drawing objects are hidden, but with visible set
					// to false.
					bool visible = !(this.GetWorkbook().DisplayDrawingObjects == SpreadsheetGear.DisplayDrawingObjects.Hide);
					this.mUserShapes.Draw(context, options, visible);
				}
			}

			internal bool HasUserShapes()
			{
				// True only when the user shape collection exists and holds at least one shape.
				return this.mUserShapes != null && this.mUserShapes.GetCount() != 0;
			}

			private DrawingObjects.ChartObject.UserShapes GetUserShapes()
			{
				// Creates the user shape collection on first access, so the Shapes property always
				// returns a collection.
				if (this.mUserShapes != null)
				{
					return this.mUserShapes;
				}
				return this.mUserShapes = new DrawingObjects.ChartObject.UserShapes(this);
			}

			private void ReadUserShapes(OpenXmlReader reader)
			{
				reader.ReadAttributes(() =>
				{
					if (reader.GetAttributeName() == "id")
					{
						string id = reader.ReadAttributeString();
						// The related part is read only when the workbook set reads objects; the
						// id attribute is consumed either way.
						if (this.GetWorkbookSet().ReadObjects)
						{
							using (OpenXmlReader part = reader.OpenRelatedPart(id))
							{
								part.GetDrawingContext().PushOwner(this);
								DrawingObjects.ChartObject.UserShapes.XmlSerializer.Read(this.GetUserShapes(), part);
								part.GetDrawingContext().PopOwner(this);
							}
						}
					}
					else
					{
						reader.SkipAttribute();
					}
				});
				// Remaining content of the userShapes element is skipped.
				reader.SkipToEnd();
			}

			private void WriteUserShapes(OpenXmlWriter writer)
			{
				// A user shapes part is written only when some shapes are not legacy shapes;
				// legacy shapes go to the VML part in WriteLegacyDrawing.
				if (this.HasUserShapes() && this.mUserShapes.ShapeCounts.Total > this.mUserShapes.ShapeCounts.Legacy)
				{
					writer.BeginElement("c", "userShapes");
					// The relationship id is written on the element and reused for the part
					// written below.
					string id = writer.NewRelationshipId();
					writer.GetXmlWriter().WriteAttributeString("r", "id", null, id);
					writer.WritePart(writer.GetPartContext().GetUserShapesPartName(this.mUserShapes.GetPartIndex()), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes", "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml", id, new Action<OpenXmlWriter>(part_writer =>
					{
						writer.GetPartContext().PushOwner(this);
						DrawingObjects.ChartObject.UserShapes.XmlSerializer.Write(this.mUserShapes, part_writer);
						writer.GetPartContext().PopOwner(this);
					}));
					writer.EndElement();
				}
			}

			internal void ReadLegacyDrawing(OpenXmlReader reader)
			{
				reader.ReadAttributes(() =>
				{
					if (reader.GetAttributeName() == "id")
					{
						string id = reader.ReadAttributeString();
						if (this.GetWorkbookSet().ReadObjects)
						{
							using (VmlReader part = reader.OpenVmlPart(id))
							{
								part.GetPartContext().PushOwner(this);
								DrawingObjects.ChartObject.UserShapes.VmlSerializer.Read(this.GetUserShapes(), part);
								part.GetPartContext().PopOwner(this);
							}
						}
					}
					else
					{
						reader.SkipAttribute();
					}
				});
				reader.SkipToEnd();
			}

			internal void WriteLegacyDrawing(OpenXmlWriter writer)
			{
				// The legacy drawing element and VML part are written only when at least one
				// legacy shape exists.
				if (this.HasUserShapes() && this.mUserShapes.ShapeCounts.Legacy > 0)
				{
					writer.BeginElement("legacyDrawing");
					string id = writer.NewRelationshipId();
					writer.WriteAttribute("r", "id", null, id);
					writer.WritePart(writer.GetPartContext().GetVmlPartName(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing", "application/vnd.openxmlformats-officedocument.vmlDrawing", id, new Action<VmlWriter>(this.WriteVml));
					writer.EndElement();
				}
			}

			internal Chart(Worksheet sheet, DrawingObjects.ChartObject chartObject)
			{
				// Sheet and chart object are assigned first because IsChartSheetChart reads both.
				this.mSheet = sheet;
				this.mChartObject = chartObject;
				// The chart sheet's own chart shares the sheet's page setup; other charts get
				// their own settings linked back to this chart.
				this.mPageSetup = this.IsChartSheetChart() ? sheet.GetPageSetup() : new Worksheet.PageSettings(sheet);
				this.mPageSetup.SetChart(this);
				this.mChartGroups = new ChartGroup.Collection(this);
				this.mSeriesCollection = new Series.Collection(this);
				this.mAxes = new ChartAxes.Collection(this);
				this.mChartArea = new ChartAreaImpl(this);
				this.mPlotArea = new PlotAreaImpl(this);
				this.mFloor = new WallImpl(this, WallKind.Floor);
				this.mBackWall = new WallImpl(this, WallKind.BackWall);
				this.mSideWall = new WallImpl(this, WallKind.SideWall);
				this.mStyle = new StyleSetting(this);
				this.mView3D = new View3DSettings(this);
			}

			private void WriteVml(VmlWriter writer)
			{
				((OpenXmlWriter)writer).GetPartContext().PushOwner(this);
				DrawingObjects.ChartObject.UserShapes.VmlSerializer.Write(this.mUserShapes, writer);
				((OpenXmlWriter)writer).GetPartContext().PopOwner(this);
			}

			/// <summary>
			/// Chart area state: its format element, the chart-wide default text, and the bounds
			/// used when no chart object supplies a size.
			/// </summary>
			internal class ChartAreaImpl : SpreadsheetGear.Charts.IChartArea, ChartText.IOwner
			{
				private ChartElement mElement;
				private ChartText mText;
				private double mX;
				private double mY;
				private double mWidth;
				private double mHeight;

				public SpreadsheetGear.IFont Font
				{
					get
					{
						return this.mText.GetFont();
					}
				}

				public SpreadsheetGear.Charts.IChartFormat Format
				{
					get
					{
						return this.GetFormat();
					}
				}

				bool ChartText.IOwner.IsDeleted
				{
					get { return false; }
					set { }
				}

				int ChartText.IOwner.Level
				{
					get { return 0; }
				}

				/// <summary>
				/// The chart area has no auto text, is never deleted or linked, and its default
				/// font comes from CreateDefaultFont.
				/// </summary>
				FontInfo ChartText.IOwner.GetDefaultFont(bool forDisplay)
				{
					return this.CreateDefaultFont();
				}

				string ChartText.IOwner.GetAutoText()
				{
					return null;
				}

				bool ChartText.IOwner.ResolveAutoScale(bool autoScale)
				{
					return autoScale;
				}

				bool ChartText.IOwner.HasAutoText
				{
					get { return false; }
				}

				bool ChartText.IOwner.IsLinked
				{
					get { return false; }
				}

				void ChartText.IOwner.OnFontChanged()
				{
					// A chart-area font change becomes the new default for every text part before
					// layout and render are marked.
					this.GetChart().ApplyDefaultTextFonts();
					this.UpToDate(ModifyType.Chart, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
				}

				void ChartText.IOwner.ApplyFontDefaults(FontInfo font)
				{
				}

				internal ChartFormat GetFormat()
				{
					return this.mElement.GetFormat();
				}

				internal FontInfo GetDefaultFont()
				{
					// The explicit chart-area font wins; otherwise a default interned font is
					// built.
					if (this.mText.HasFont())
					{
						return this.mText.GetFontInfo();
					}
					return this.CreateDefaultFont();
				}

				internal ChartText GetChartText()
				{
					return this.mText;
				}

				internal ChartElement GetElement()
				{
					return this.mElement;
				}

				internal double GetHeight()
				{
					// A chart object's size takes precedence over the stored bounds; GetWidth
					// follows the same rule.
					DrawingObjects.ChartObject chart_object = this.GetChart().GetChartObject();
					if (chart_object != null)
					{
						return chart_object.GetHeight();
					}
					return this.mHeight;
				}

				internal double GetWidth()
				{
					DrawingObjects.ChartObject chart_object = this.GetChart().GetChartObject();
					if (chart_object != null)
					{
						return chart_object.GetWidth();
					}
					return this.mWidth;
				}

				internal double GetHorizontalPadding()
				{
					// Both paddings are fixed at 4.
					return 4d;
				}

				internal double GetVerticalPadding()
				{
					return 4d;
				}

				internal void ApplyDefaultFont()
				{
					// Only when the text has no font, a new default font is created, its reference
					// count raised and assigned to the run properties.
					if (!this.mText.HasFont())
					{
						FontInfo font = this.CreateDefaultFont();
						font.AddReference();
						this.mText.GetRunProperties().SetFont(font);
					}
				}

				internal void Destroy(Worksheet sheet)
				{
					this.mElement.Destroy();
					this.mText.Destroy(sheet);
					this.mElement = null;
					this.mText = null;
				}

				internal void Remap(Core.RemapContext context)
				{
					this.mText.Remap(context);
				}

				internal void ResetCache()
				{
					this.mText.ResetCache();
				}

				internal void CommitCache()
				{
					this.mText.CommitCache();
				}

				internal void CopyFrom(ChartAreaImpl source, Core.CloneContext context)
				{
					this.mElement.CopyFrom(source.mElement);
					this.mText.CopyFrom(source.mText, context);
					this.mHeight = source.mHeight;
					this.mWidth = source.mWidth;
					this.mX = source.mX;
					this.mY = source.mY;
				}

				internal void Initialize(bool applyFont)
				{
					this.mX = this.mY = 0d;
					// New chart areas start at 684 by 468 at the origin.
					this.mWidth = 684d;
					this.mHeight = 468d;
					this.mElement.Reset();
					this.mText.SetAutoScale(true);
					if (applyFont)
					{
						this.ApplyDefaultFont();
					}
				}

				internal void ReadBiff(BiffRecordStream reader)
				{
					// Each value is stored as 16.16 fixed point, so multiplying by 1/65536 turns
					// 65536 into 1.0 and 98304 into 1.5.
					double x = reader.ReadInt32() * 1.52587890625e-05;
					double y = reader.ReadInt32() * 1.52587890625e-05;
					double width = reader.ReadUInt32() * 1.52587890625e-05;
					double height = reader.ReadUInt32() * 1.52587890625e-05;
					// On chart sheets the chart object's placement uses the record's size only
					// when the chart does not size with the window; otherwise the current stored
					// size.
					if (this.IsOnChartSheet())
					{
						double placement_width;
						double placement_height;
						if (this.GetChart().mNotSizeWithWindow)
						{
							placement_width = width;
							placement_height = height;
						}
						else
						{
							placement_width = this.mWidth;
							placement_height = this.mHeight;
						}
						this.GetChart().GetChartObject().GetPlacement().SetBounds(x, y, placement_width, placement_height);
					}
					this.SetBounds(x, y, width, height);
				}

				internal void WriteBiff(BiffRecordStream writer)
				{
					double x = this.mX;
					double y = this.mY;
					double width = this.mWidth;
					double height = this.mHeight;
					// When the plot layout is valid, the live width and height from GetWidth and
					// GetHeight replace the stored size.
					if (!this.GetChart().mPlotArea.GetLayout().IsInvalid())
					{
						width = this.GetWidth();
						height = this.GetHeight();
					}
					// Rounding to the nearest unit avoids truncating values such as 0.99999 times
					// 65536 down by one.
					writer.WriteInt32((int)Math.Round(x * 65536d));
					writer.WriteInt32((int)Math.Round(y * 65536d));
					writer.WriteUInt32((uint)Math.Round(width * 65536d));
					writer.WriteUInt32((uint)Math.Round(height * 65536d));
				}

				internal void SetSize(double width, double height)
				{
					// Charts on chart sheets ignore size requests here.
					if (!this.IsOnChartSheet())
					{
						this.SetBounds(0d, 0d, width, height);
					}
				}

				private void SetBounds(double x, double y, double width, double height)
				{
					this.mX = x;
					this.mY = y;
					this.mWidth = width;
					this.mHeight = height;
				}

				private Chart GetChart()
				{
					return this.mElement.GetChart();
				}

				private bool IsOnChartSheet()
				{
					return this.GetChart().IsOnChartSheet();
				}

				private FontInfo CreateDefaultFont()
				{
					// The default font is built in a temporary, reset to defaults, given size 200
					// and interned in the workbook font table.
					Interned<FontInfo, FontInfo.Key>.Table table = (Interned<FontInfo, FontInfo.Key>.Table)this.GetChart().GetWorkbook().GetFontTable();
					FontInfo font = table.CreateTemporary();
					font.ResetToDefault();
					font.SetSize(200);
					return table.Intern(font);
				}

				private void UpToDate(ModifyType type, ModifyTypeInternal change)
				{
					this.GetChart().UpToDate(type, change);
				}

				internal ChartAreaImpl(Chart chart)
				{
					this.mElement = new ChartElement(chart, ElementKind.ChartArea);
					// The text owner is this chart area, so font changes come back through
					// OnFontChanged.
					this.mText = new ChartText(chart, (ChartText.IOwner)this);
				}
			}

			/// <summary>
			/// Summary of the chart's type derived from its groups: the public type, the first
			/// group's internal type, per-axis-set axis information and whether a data table is
			/// allowed.
			/// </summary>
			internal class TypeInfo
			{
				private readonly Chart mChart;
				private SpreadsheetGear.Charts.ChartType mChartType;
				private ChartTypeInternal mChartTypeInternal;
				private AxesInfo mPrimary;
				private AxesInfo mSecondary;
				private bool mAllowsDataTable;

				internal SpreadsheetGear.Charts.ChartType GetChartType()
				{
					return this.mChartType;
				}

				internal ChartTypeInternal GetChartTypeInternal()
				{
					return this.mChartTypeInternal;
				}

				internal bool HasAxes()
				{
					return this.mPrimary.HasAnyAxis() || this.mSecondary.HasAnyAxis();
				}

				internal bool AllowsDataTable()
				{
					return this.mAllowsDataTable;
				}

				internal bool HasAxesIn2D()
				{
					return !this.mChart.Is3D() && this.HasAxes();
				}

				internal AxesInfo GetAxesInfo(int index)
				{
					// Index 0 returns primary axis information; any other index returns secondary.
					if (index != 0)
					{
						return this.mSecondary;
					}
					return this.mPrimary;
				}

				internal TypeInfo(Chart chart)
				{
					this.mChart = chart;
					ChartGroup.Collection groups = this.mChart.mChartGroups;
					int count = groups.Count;
					// Data tables are allowed until suppression or a group of a disallowed type is
					// found.
					this.mAllowsDataTable = true;
					this.mPrimary = new AxesInfo();
					this.mSecondary = new AxesInfo();
					for (int i = 0; i < count; i++)
					{
						ChartGroup group = groups.GetList()[i];
						SpreadsheetGear.Charts.ChartType chart_type = group.GetChartType();
						ChartTypeInternal chart_type_internal = group.GetChartTypeInternal();
						// Each group is added to the axis information for its axis set.
						this.GetAxesInfo(group.GetAxesIndex()).Add(group);
						// The first group sets the public and internal type.
						if (i == 0)
						{
							this.mChartType = chart_type;
							this.mChartTypeInternal = chart_type_internal;
						}
						else if (i == 1)
						{
							this.mChartType = SpreadsheetGear.Charts.ChartType.Combination;
							// With exactly two groups and a first Column group, a second StockHLC
							// or StockOHLC group reports StockVHLC or StockVOHLC; any other second
							// group reports Combination, and any third keeps it.
							if (count == 2 && this.mChartTypeInternal == ChartTypeInternal.Column)
							{
								if (chart_type == SpreadsheetGear.Charts.ChartType.StockHLC)
								{
									this.mChartType = SpreadsheetGear.Charts.ChartType.StockVHLC;
								}
								else if (chart_type == SpreadsheetGear.Charts.ChartType.StockOHLC)
								{
									this.mChartType = SpreadsheetGear.Charts.ChartType.StockVOHLC;
								}
							}
						}
						// Suppression or any doughnut, pie, 3D pie, radar, scatter or surface
						// group disables the data table.
						if (this.mChart.IsDataTableSuppressed())
						{
							this.mAllowsDataTable = false;
						}
						else if (chart_type_internal == ChartTypeInternal.Doughnut || chart_type_internal == ChartTypeInternal.Pie || chart_type_internal == ChartTypeInternal.Pie3D || chart_type_internal == ChartTypeInternal.Radar || chart_type_internal == ChartTypeInternal.Scatter || chart_type_internal == ChartTypeInternal.Surface)
						{
							this.mAllowsDataTable = false;
						}
					}
					// Building the type info also marks the plot area's area format as automatic.
					this.mChart.mPlotArea.GetFormat().SetAutomaticFlags(FormatAutoFlags.Area);
				}

				/// <summary>
				/// Axis information for one axis set, built by adding each chart group that uses
				/// it.
				/// </summary>
				internal class AxesInfo
				{
					private int mGroupCount;
					private bool mHasCategoryAxis;
					private bool mHasOptionalCategoryAxis;
					private bool mHasValueAxis;
					private bool mHasOptionalValueAxis;
					private bool mHasSeriesAxis;
					private bool mIsRadar;
					private bool mSupportsDropLines;
					private bool mIsCategoryBased;
					private bool mHasCategoryGridlines;
					private bool mHasAxisTitles;
					private bool mHasRadarLabels;
					private bool mIsHorizontal;
					private bool mHasChartGroups;
					private AxisLayout mLayout;

					internal bool HasRadarLabels()
					{
						return this.mHasRadarLabels;
					}

					internal bool IsHorizontal()
					{
						return this.mIsHorizontal;
					}

					internal bool HasAnyAxis()
					{
						return this.mHasCategoryAxis || this.mHasSeriesAxis || this.mHasValueAxis;
					}

					internal bool IsCategoryBased()
					{
						return this.mIsCategoryBased;
					}

					internal bool SupportsDropLines()
					{
						return this.mSupportsDropLines;
					}

					internal bool IsRadar()
					{
						return this.mIsRadar;
					}

					internal bool HasChartGroups()
					{
						return this.mHasChartGroups;
					}

					internal bool HasAxisTitles()
					{
						return this.mHasAxisTitles;
					}

					internal AxisLayout GetLayout()
					{
						return this.mLayout;
					}

					internal bool HasAxis(SpreadsheetGear.Charts.AxisType type, bool includeOptional = false)
					{
						switch (type)
						{
						case SpreadsheetGear.Charts.AxisType.Category:
							// Optional axes count only when includeOptional is set; series axes
							// have no optional form.
							return this.mHasCategoryAxis || includeOptional && this.mHasOptionalCategoryAxis;
						case SpreadsheetGear.Charts.AxisType.Value:
							return this.mHasValueAxis || includeOptional && this.mHasOptionalValueAxis;
						case SpreadsheetGear.Charts.AxisType.Series:
							return this.mHasSeriesAxis;
						default:
							return false;
						}
					}

					internal void Add(ChartGroup group)
					{
						this.mGroupCount++;
						group.GetAxesIndex();
						// Horizontal orientation is taken from the most recently added group.
						this.mIsHorizontal = group.IsHorizontal();
						this.mHasChartGroups = true;
						// The layout comes from the first group added, except that a radar group
						// sets the Radar layout whenever it is added.
						if (this.mGroupCount == 1)
						{
							if (group.IsBubble())
							{
								this.mLayout = AxisLayout.Bubble;
							}
							else if (group.IsBar())
							{
								this.mLayout = AxisLayout.Bar;
							}
							else if (group.IsScatter())
							{
								this.mLayout = AxisLayout.Scatter;
							}
							else
							{
								this.mLayout = AxisLayout.Standard;
							}
						}
						// Flags accumulate across groups and are never cleared, so a set shows an
						// axis if any of its groups needs it.
						switch (group.GetChartTypeInternal())
						{
						case ChartTypeInternal.Area:
						case ChartTypeInternal.Bar:
						case ChartTypeInternal.Column:
						case ChartTypeInternal.Line:
							this.mHasCategoryAxis = true;
							this.mSupportsDropLines = true;
							this.mIsCategoryBased = true;
							this.mHasCategoryGridlines = true;
							this.mHasValueAxis = true;
							this.mHasAxisTitles = true;
							return;
						case ChartTypeInternal.Scatter:
							this.mHasCategoryAxis = true;
							this.mHasCategoryGridlines = true;
							this.mHasValueAxis = true;
							this.mHasAxisTitles = true;
							return;
						// Radar groups have a value axis and radar labels but no category axis.
						case ChartTypeInternal.Radar:
							this.mIsRadar = true;
							this.mHasValueAxis = true;
							this.mHasRadarLabels = true;
							this.mLayout = AxisLayout.Radar;
							return;
						case ChartTypeInternal.Area3D:
						case ChartTypeInternal.Line3D:
							this.mHasCategoryAxis = true;
							this.mSupportsDropLines = true;
							this.mIsCategoryBased = true;
							this.mHasCategoryGridlines = true;
							this.mHasValueAxis = true;
							// 3D area, line, bar and column groups add a series axis only when the
							// group has one; surface groups always do.
							if (group.HasSeriesAxis())
							{
								this.mHasSeriesAxis = true;
							}
							this.mHasAxisTitles = true;
							return;
						case ChartTypeInternal.Bar3D:
						case ChartTypeInternal.Column3D:
							this.mHasCategoryAxis = true;
							this.mIsCategoryBased = true;
							this.mHasCategoryGridlines = true;
							this.mHasValueAxis = true;
							if (group.HasSeriesAxis())
							{
								this.mHasSeriesAxis = true;
							}
							this.mHasAxisTitles = true;
							return;
						case ChartTypeInternal.Surface:
							this.mHasCategoryAxis = true;
							this.mSupportsDropLines = true;
							this.mHasCategoryGridlines = true;
							this.mHasValueAxis = true;
							this.mHasSeriesAxis = true;
							this.mHasAxisTitles = true;
							return;
						default:
							return;
						}
					}
				}
			}

			/// <summary>
			/// Data table settings: a Legend of DataTable kind supplies format and text, and a flag
			/// set holds borders and legend keys.
			/// </summary>
			internal class DataTableImpl : SpreadsheetGear.Charts.IDataTable
			{
				private Legend mLegend;
				private DataTableFlags mFlags;

				public SpreadsheetGear.Charts.IChartFormat Format
				{
					get
					{
						return this.GetFormat();
					}
				}

				public bool HasBorderHorizontal
				{
					get
					{
						return (this.mFlags & DataTableFlags.BorderHorizontal) != 0;
					}
					set
					{
						// Each border and key setter checks writability, changes one flag and
						// marks only Appearance.
						this.CheckWritable();
						this.SetFlag(DataTableFlags.BorderHorizontal, value);
						this.UpToDate(ModifyType.DataTable, ModifyTypeInternal.Appearance);
					}
				}

				public bool HasBorderOutline
				{
					get
					{
						return (this.mFlags & DataTableFlags.BorderOutline) != 0;
					}
					set
					{
						this.CheckWritable();
						this.SetFlag(DataTableFlags.BorderOutline, value);
						this.UpToDate(ModifyType.DataTable, ModifyTypeInternal.Appearance);
					}
				}

				public bool HasBorderVertical
				{
					get
					{
						return (this.mFlags & DataTableFlags.BorderVertical) != 0;
					}
					set
					{
						this.CheckWritable();
						this.SetFlag(DataTableFlags.BorderVertical, value);
						this.UpToDate(ModifyType.DataTable, ModifyTypeInternal.Appearance);
					}
				}

				public bool ShowLegendKey
				{
					get
					{
						return (this.mFlags & DataTableFlags.LegendKeys) != 0;
					}
					set
					{
						this.CheckWritable();
						this.SetFlag(DataTableFlags.LegendKeys, value);
						this.UpToDate(ModifyType.DataTable, ModifyTypeInternal.Appearance);
					}
				}

				internal Legend GetLegend()
				{
					return this.mLegend;
				}

				internal void SetDefaultFont(FontInfo font)
				{
					this.mLegend.SetDefaultFont(font);
				}

				internal void ApplyDefaultFonts()
				{
					this.mLegend.ApplyDefaultFonts();
				}

				internal void Destroy(Worksheet sheet)
				{
					this.mLegend.Destroy(sheet);
					this.mLegend = null;
				}

				internal void Remap(Core.RemapContext context)
				{
					this.mLegend.Remap(context);
				}

				internal void ResetCache()
				{
					this.mLegend.ResetCache();
				}

				internal void CommitCache()
				{
					this.mLegend.CommitCache();
				}

				internal void CopyFrom(DataTableImpl source, Core.CloneContext context)
				{
					this.mLegend.CopyFrom(source.mLegend, context);
					this.mFlags = source.mFlags;
				}

				internal void Initialize()
				{
					// New data tables start with the default flag set.
					this.mFlags = DataTableFlags.Default;
					this.mLegend.Initialize();
				}

				internal void ReadXml(OpenXmlReader reader)
				{
					// Flags start at None, so border and key elements missing from the markup read
					// as false.
					this.mFlags = DataTableFlags.None;
					reader.ReadChildren(() =>
					{
						switch (reader.GetElementName())
						{
						case "showHorzBorder":
							this.SetFlag(DataTableFlags.BorderHorizontal, reader.ReadBool());
							return;
						case "showVertBorder":
							this.SetFlag(DataTableFlags.BorderVertical, reader.ReadBool());
							return;
						case "showOutline":
							this.SetFlag(DataTableFlags.BorderOutline, reader.ReadBool());
							return;
						case "showKeys":
							this.SetFlag(DataTableFlags.LegendKeys, reader.ReadBool());
							return;
						case "spPr":
							this.mLegend.GetFormat().ReadXml(reader);
							return;
						case "txPr":
							this.mLegend.GetChartText().ReadXml(reader);
							return;
						case "extLst":
							reader.SkipElement();
							return;
						default:
							reader.SkipUnknownElement();
							return;
						}
					});
				}

				internal void WriteXml(OpenXmlWriter writer)
				{
					writer.BeginElement("c", "dTable");
					writer.WriteBoolElement("c", "showHorzBorder", this.HasBorderHorizontal);
					writer.WriteBoolElement("c", "showVertBorder", this.HasBorderVertical);
					writer.WriteBoolElement("c", "showOutline", this.HasBorderOutline);
					writer.WriteBoolElement("c", "showKeys", this.ShowLegendKey);
					this.mLegend.GetFormat().WriteXml(writer, false);
					this.mLegend.GetChartText().WriteTextProperties(writer, "txPr", false, false);
					writer.EndElement();
				}

				internal void ReadBiff(BiffRecordStream reader)
				{
					// The BIFF flags are read as a raw 16-bit value.
					this.mFlags = (DataTableFlags)reader.ReadUInt16();
				}

				internal void WriteBiff(BiffRecordStream writer)
				{
					writer.BeginRecord(BiffRecordStream.RecordType.DataTable);
					writer.WriteUInt16((int)this.mFlags);
					writer.EndRecord();
					// The legend records are written inside a block that follows the DataTable
					// record.
					writer.BeginBlock();
					this.mLegend.WriteBiff(writer);
					writer.EndBlock();
				}

				private Chart GetChart()
				{
					return this.mLegend.GetChart();
				}

				private ChartFormat GetFormat()
				{
					return this.mLegend.GetFormat();
				}

				private void CheckWritable()
				{
					this.GetChart().CheckWritable();
				}

				private void UpToDate(ModifyType type, ModifyTypeInternal change)
				{
					this.GetChart().UpToDate(type, change);
				}

				/// <summary>
				/// Sets or clears one flag bit, leaving the others unchanged.
				/// </summary>
				private void SetFlag(DataTableFlags flag, bool value)
				{
					if (value)
					{
						this.mFlags |= flag;
						return;
					}
					this.mFlags &= ~flag;
				}

				internal DataTableImpl(Chart chart)
				{
					this.mLegend = new Legend(chart, ElementKind.DataTable);
				}
			}

			/// <summary>
			/// Plot area: a format element plus a layout that can be automatic or manual.
			/// </summary>
			internal class PlotAreaImpl : SpreadsheetGear.Charts.IPlotArea, PlotAreaLayout.IOwner
			{
				private ChartElement mElement;
				private PlotAreaLayout mLayout;

				public SpreadsheetGear.Charts.IChartFormat Format
				{
					get
					{
						return this.GetFormat();
					}
				}

				public double Height
				{
					get
					{
						return this.mLayout.GetHeight();
					}
					set
					{
						// Setting a size or position switches the layout to manual; Position does
						// not.
						this.mLayout.SetHeight(value);
						this.mLayout.SetAutomatic(false);
					}
				}

				public double Left
				{
					get
					{
						return this.mLayout.GetLeft();
					}
					set
					{
						this.mLayout.SetLeft(value);
						this.mLayout.SetAutomatic(false);
					}
				}

				public SpreadsheetGear.Charts.ChartElementPosition Position
				{
					get
					{
						return this.mLayout.GetPosition();
					}
					set
					{
						this.mLayout.SetPosition(value);
					}
				}

				public double Top
				{
					get
					{
						return this.mLayout.GetTop();
					}
					set
					{
						this.mLayout.SetTop(value);
						this.mLayout.SetAutomatic(false);
					}
				}

				public double Width
				{
					get
					{
						return this.mLayout.GetWidth();
					}
					set
					{
						this.mLayout.SetWidth(value);
						this.mLayout.SetAutomatic(false);
					}
				}

				Chart PlotAreaLayout.IOwner.GetChart()
				{
					return this.GetChart();
				}

				bool PlotAreaLayout.IOwner.AllowsInnerLayout()
				{
					return true;
				}

				bool PlotAreaLayout.IOwner.AllowsOuterLayout()
				{
					return true;
				}

				internal ChartFormat GetFormat()
				{
					return this.mElement.GetFormat();
				}

				internal ChartElement GetElement()
				{
					return this.mElement;
				}

				internal PlotAreaLayout GetLayout()
				{
					return this.mLayout;
				}

				internal PlotAreaLayout GetComputedLayout()
				{
					return this.mLayout.GetComputed();
				}

				internal void CopyFrom(PlotAreaImpl source, Core.CloneContext context)
				{
					this.mElement.CopyFrom(source.mElement);
					this.mLayout.CopyFrom(source.mLayout);
				}

				internal void Destroy(Worksheet sheet)
				{
					this.mElement.Destroy();
					this.mLayout.Destroy();
					this.mElement = null;
					this.mLayout = null;
				}

				internal void Reset()
				{
					this.mElement.Reset();
					this.mLayout.Reset();
					// Reset also resets the layout's inner part.
					this.mLayout.GetInner().Reset();
				}

				internal void ReadPositionBiff(BiffRecordStream reader)
				{
					// Position records are read and written through the computed layout.
					this.GetComputedLayout().ReadPositionBiff(reader);
				}

				internal void WritePositionBiff(BiffRecordStream writer)
				{
					this.GetComputedLayout().WritePositionBiff(writer);
				}

				internal void WriteLayoutBiff(BiffRecordStream writer, bool primary)
				{
					this.mLayout.WriteBiff(writer, primary);
				}

				private Chart GetChart()
				{
					return this.mElement.GetChart();
				}

				internal PlotAreaImpl(Chart chart)
				{
					this.mElement = new ChartElement(chart, ElementKind.PlotArea);
					this.mLayout = new PlotAreaLayout(this);
				}
			}

			/// <summary>
			/// Holds the chart style value; Reset sets Default.
			/// </summary>
			internal class StyleSetting
			{
				private Chart mChart;
				private StyleValue mValue;

				internal bool IsSet()
				{
					return this.mValue.IsSet();
				}

				internal ChartStyleKind GetStyle()
				{
					return this.mValue.Get();
				}

				internal void Clear()
				{
					this.mValue.Clear();
				}

				internal void Destroy()
				{
					this.mChart = null;
				}

				internal void Reset()
				{
					this.Set(ChartStyleKind.Default);
				}

				internal void Set(ChartStyleKind style)
				{
					this.mValue.Set(style);
				}

				internal StyleSetting(Chart chart)
				{
					this.mChart = chart;
					this.mValue = new StyleValue();
				}
			}

			/// <summary>
			/// Floor, back wall or side wall, with a format and a thickness.
			/// </summary>
			internal class WallImpl : SpreadsheetGear.Charts.IFloor, SpreadsheetGear.Charts.IWalls, ChartFormat.IOwner
			{
				private Chart mChart;
				private ChartFormat mFormat;
				private WallKind mKind;
				private ushort mThickness;

				public SpreadsheetGear.Charts.IChartFormat Format
				{
					get
					{
						return this.mFormat;
					}
				}

				Chart ChartFormat.IOwner.GetChart()
				{
					return this.mChart;
				}

				FormatAutoFlags ChartFormat.IOwner.GetAutomaticFlags()
				{
					// Area and border formats are always reported as automatic.
					return FormatAutoFlags.Area | FormatAutoFlags.Border;
				}

				void ChartFormat.IOwner.SetAutomaticFlags(FormatAutoFlags flags)
				{
				}

				void ChartFormat.IOwner.GetDefaultFill(out SpreadsheetGear.Color color, out FillPattern pattern)
				{
					// The floor default fill uses workbook palette entry 23; walls use the system
					// window color.
					if (this.GetKind() == WallKind.Floor)
					{
						color = this.mChart.GetWorkbook().GetPaletteColor(23);
					}
					else
					{
						color = SpreadsheetGear.SystemColors.Window;
					}
					pattern = FillPattern.Solid;
				}

				void ChartFormat.IOwner.GetDefaultLine(out SpreadsheetGear.Color color, out LineStyle style, out LineWeight weight)
				{
					color = SpreadsheetGear.SystemColors.WindowText;
					style = LineStyle.Solid;
					weight = LineWeight.Hairline;
				}

				void ChartFormat.IOwner.GetDefaultThemeFill(out ThemeStyle style, out FillPattern pattern)
				{
					style = new ThemeStyle(ThemeStyle.Source.Fill);
					pattern = FillPattern.None;
				}

				void ChartFormat.IOwner.GetDefaultThemeLine(out ThemeStyle style, out LineStyle lineStyle, out float width)
				{
					style = new ThemeStyle(ThemeStyle.Source.Line);
					// The floor's default theme line is solid and walls have none, both 0.75 wide.
					if (this.GetKind() == WallKind.Floor)
					{
						lineStyle = LineStyle.Solid;
					}
					else
					{
						lineStyle = LineStyle.None;
					}
					width = 0.75f;
				}

				void ChartFormat.IOwner.ApplyShapeStyle(ShapeStyle style)
				{
				}

				internal ChartFormat GetFormat()
				{
					return this.mFormat;
				}

				internal void CopyFrom(WallImpl source)
				{
					this.mFormat.CopyFrom(source.mFormat);
					this.mThickness = source.mThickness;
				}

				internal void Destroy()
				{
					this.mChart = null;
					this.mFormat = null;
				}

				internal void Reset()
				{
					this.mFormat.Reset();
					this.mThickness = 0;
				}

				internal void ReadXml(OpenXmlReader reader)
				{
					reader.ReadChildren(() =>
					{
						switch (reader.GetElementName())
						{
						case "thickness":
							{
								int thickness = reader.ReadInt();
								// Thickness outside 0 to 100 is rejected as invalid.
								if (thickness < 0 || thickness > 100)
								{
									reader.ThrowInvalidValue();
								}
								this.mThickness = (ushort)thickness;
								return;
							}
						case "spPr":
							this.mFormat.ReadXml(reader);
							return;
						case "pictureOptions":
							this.mFormat.ReadPictureOptions(reader);
							return;
						case "extLst":
							reader.SkipElement();
							return;
						default:
							reader.SkipUnknownElement();
							return;
						}
					});
				}

				internal void WriteXml(OpenXmlWriter writer, string name)
				{
					// Walls and floor are written only for 3D charts.
					if (this.mChart.GetView3D().Is3D())
					{
						writer.BeginElement("c", name);
						writer.WriteUIntElement("c", "thickness", 0);
						this.mFormat.WriteXml(writer, false);
						writer.EndElement();
					}
				}

				private WallKind GetKind()
				{
					return this.mKind;
				}

				internal WallImpl(Chart chart, WallKind kind)
				{
					this.mChart = chart;
					this.mKind = kind;
					this.mFormat = new ChartFormat(this);
				}
			}

			/// <summary>
			/// 3D view angles, scaling percentages and flags, with their Open XML and BIFF forms.
			/// </summary>
			internal class View3DSettings
			{
				private Chart mChart;
				private bool mIs3D;
				private short mRotation;
				private short mElevation;
				private short mPerspective;
				private short mHeightPercent;
				private short mDepthPercent;
				private short mGapDepth;
				private Chart3DFlags mFlags;

				internal short GetDepthPercent()
				{
					return this.mDepthPercent;
				}

				internal void SetDepthPercent(short value)
				{
					this.mDepthPercent = value;
				}

				internal short GetElevation()
				{
					return this.mElevation;
				}

				internal void SetElevation(short value)
				{
					this.mElevation = value;
				}

				internal short GetGapDepth()
				{
					return this.mGapDepth;
				}

				internal void SetGapDepth(short value)
				{
					this.mGapDepth = value;
				}

				internal short GetHeightPercent()
				{
					return this.mHeightPercent;
				}

				internal void SetHeightPercent(short value)
				{
					this.mHeightPercent = value;
				}

				internal bool Is3D()
				{
					return this.mIs3D;
				}

				internal void Set3D(bool value)
				{
					this.mIs3D = value;
				}

				internal bool IsAutoScaling()
				{
					return (this.mFlags & Chart3DFlags.AutoScaling) != 0;
				}

				internal void SetAutoScaling(bool value)
				{
					if (value)
					{
						this.mFlags |= Chart3DFlags.AutoScaling;
						return;
					}
					this.mFlags &= ~Chart3DFlags.AutoScaling;
				}

				internal bool IsClustered()
				{
					return (this.mFlags & Chart3DFlags.Clustered) != 0;
				}

				internal void SetClustered(bool value)
				{
					if (value)
					{
						this.mFlags |= Chart3DFlags.Clustered;
						return;
					}
					this.mFlags &= ~Chart3DFlags.Clustered;
				}

				internal bool HasPerspective()
				{
					return (this.mFlags & Chart3DFlags.Perspective) != 0;
				}

				internal void SetPerspectiveEnabled(bool value)
				{
					if (value)
					{
						this.mFlags |= Chart3DFlags.Perspective;
						return;
					}
					this.mFlags &= ~Chart3DFlags.Perspective;
				}

				/// <summary>
				/// A top view is elevation 90 with rotation 0.
				/// </summary>
				internal bool IsTopView()
				{
					return this.mElevation == 90 && this.mRotation == 0;
				}

				internal short GetPerspective()
				{
					return this.mPerspective;
				}

				internal void SetPerspective(short value)
				{
					this.mPerspective = value;
				}

				internal short GetRotation()
				{
					return this.mRotation;
				}

				internal void SetRotation(short value)
				{
					this.mRotation = value;
				}

				internal void CopyFrom(View3DSettings source)
				{
					this.mIs3D = source.mIs3D;
					this.mDepthPercent = source.mDepthPercent;
					this.mElevation = source.mElevation;
					this.mFlags = source.mFlags;
					this.mGapDepth = source.mGapDepth;
					this.mHeightPercent = source.mHeightPercent;
					this.mPerspective = source.mPerspective;
					this.mRotation = source.mRotation;
				}

				internal void Reset()
				{
					this.mIs3D = false;
					// Defaults: rotation 20, elevation 15, perspective 30, height and depth 100,
					// gap depth 150, with perspective, auto scaling and not-pie flags set.
					this.mRotation = 20;
					this.mElevation = 15;
					this.mPerspective = 30;
					this.mHeightPercent = 100;
					this.mDepthPercent = 100;
					this.mGapDepth = 150;
					this.mFlags = Chart3DFlags.Perspective | Chart3DFlags.AutoScaling | Chart3DFlags.NotPie;
				}

				internal void ReadXml(OpenXmlReader reader)
				{
					// Reading a view3D element marks the chart as 3D.
					this.mIs3D = true;
					reader.ReadChildren(() =>
					{
						switch (reader.GetElementName())
						{
						case "rotX":
							this.mElevation = (short)reader.ReadInt(-90, 90, 0);
							return;
						case "hPercent":
							// An explicit height percent turns auto scaling off.
							this.SetAutoScaling(false);
							this.mHeightPercent = (short)reader.ReadInt(5, 500, 100);
							return;
						case "rotY":
							this.mRotation = (short)reader.ReadInt(0, 360, 0);
							// The rotation is also handed to the chart context.
							reader.GetChartContext().SetRotation(this.mRotation);
							return;
						case "depthPercent":
							this.mDepthPercent = (short)reader.ReadInt(1, 2000, 100);
							return;
						case "rAngAx":
							this.SetPerspectiveEnabled(!reader.ReadBool());
							return;
						case "perspective":
							this.mPerspective = (short)reader.ReadInt(0, 200, 30);
							// A perspective element enables perspective.
							this.SetPerspectiveEnabled(true);
							return;
						case "extLst":
							reader.SkipElement();
							return;
						default:
							reader.SkipUnknownElement();
							return;
						}
					});
				}

				internal void WriteXml(OpenXmlWriter writer)
				{
					if (this.mIs3D)
					{
						writer.BeginElement("c", "view3D");
						writer.WriteSignedElement("c", "rotX", (int)this.mElevation);
						// Height percent is written only when auto scaling is off; depth percent
						// only when it differs from 100.
						if (!this.IsAutoScaling())
						{
							writer.WriteIntElement("c", "hPercent", (int)this.mHeightPercent);
						}
						int rotation;
						ChartGroup group = this.mChart.GetFirstChartGroup();
						// For pie groups rotY carries the first slice angle rather than the stored
						// rotation.
						if (group.GetGroupType() == ChartGroupType.Pie)
						{
							rotation = group.GetFirstSliceAngle();
						}
						else
						{
							rotation = this.mRotation;
						}
						writer.WriteIntElement("c", "rotY", rotation);
						if (this.mDepthPercent != 100)
						{
							writer.WriteIntElement("c", "depthPercent", (int)this.mDepthPercent);
						}
						writer.WriteBoolElement("c", "rAngAx", !this.HasPerspective());
						if (this.HasPerspective())
						{
							writer.WriteIntElement("c", "perspective", (int)this.mPerspective);
						}
						writer.EndElement();
					}
				}

				internal void ReadBiff(BiffRecordStream reader, ChartGroup group)
				{
					// Values are read in BIFF record order, then adjusted by group type.
					this.mIs3D = true;
					this.mRotation = reader.ReadInt16();
					this.mElevation = reader.ReadInt16();
					this.mPerspective = reader.ReadInt16();
					this.mHeightPercent = reader.ReadInt16();
					this.mDepthPercent = reader.ReadInt16();
					this.mGapDepth = reader.ReadInt16();
					this.mFlags = (Chart3DFlags)reader.ReadUInt16();
					switch (group.GetGroupType())
					{
					// Horizontal bars turn perspective off with angle 30; every bar group turns
					// auto scaling off.
					case ChartGroupType.Bar:
						if (group.IsHorizontal())
						{
							this.SetPerspectiveEnabled(false);
							this.mPerspective = 30;
						}
						this.SetAutoScaling(false);
						return;
					case ChartGroupType.Pie:
						// Pie groups enable auto scaling at height 100, set perspective to 0, and
						// pass rotation as the first slice angle.
						if (this.mHeightPercent == 100)
						{
							this.SetAutoScaling(true);
						}
						this.SetPerspectiveEnabled(true);
						this.mPerspective = 0;
						group.SetFirstSliceAngle((int)this.mRotation);
						return;
					default:
						this.SetAutoScaling(false);
						return;
					}
				}

				internal void WriteBiff(BiffRecordStream writer, ChartGroup group)
				{
					if (this.mIs3D)
					{
						bool auto_scaling = this.IsAutoScaling();
						bool perspective = this.HasPerspective();
						bool not_pie = true;
						short perspective_angle = this.mPerspective;
						short rotation = this.mRotation;
						short elevation = this.mElevation;
						// Auto scaling is written as set exactly when perspective is on; without
						// perspective the angle is written as 30.
						if (perspective)
						{
							auto_scaling = true;
						}
						else
						{
							perspective_angle = 30;
							auto_scaling = false;
						}
						switch (group.GetGroupType())
						{
						case ChartGroupType.Bar:
							if (group.IsHorizontal())
							{
								perspective = false;
								if (rotation < 0)
								{
									rotation = 0;
								}
								if (rotation > 44)
								{
									rotation = 44;
								}
								if (elevation < 0)
								{
									elevation = 0;
								}
								if (elevation > 44)
								{
									elevation = 44;
								}
							}
							break;
						case ChartGroupType.Pie:
							// Pie groups write the first slice angle and clear the not-pie, auto
							// scaling and perspective flags.
							rotation = (short)group.GetFirstSliceAngle();
							not_pie = auto_scaling = perspective = false;
							break;
						}
						// Only the perspective, auto scaling and not-pie bits are forced; other
						// stored bits are kept.
						Chart3DFlags flags = this.mFlags;
						if (perspective)
						{
							flags |= Chart3DFlags.Perspective;
						}
						else
						{
							flags &= ~Chart3DFlags.Perspective;
						}
						if (auto_scaling)
						{
							flags |= Chart3DFlags.AutoScaling;
						}
						else
						{
							flags &= ~Chart3DFlags.AutoScaling;
						}
						if (not_pie)
						{
							flags |= Chart3DFlags.NotPie;
						}
						else
						{
							flags &= ~Chart3DFlags.NotPie;
						}
						writer.BeginRecord(BiffRecordStream.RecordType.Chart3D);
						writer.WriteInt16(rotation);
						writer.WriteInt16(elevation);
						writer.WriteInt16(perspective_angle);
						writer.WriteInt16(this.mHeightPercent);
						writer.WriteInt16(this.mDepthPercent);
						writer.WriteInt16(this.mGapDepth);
						writer.WriteUInt16((int)flags);
						writer.EndRecord();
					}
				}

				internal void SetDefaultAngles(bool flat)
				{
					// Flat sets elevation 90, rotation 0 and perspective 0; otherwise the reset
					// angles 15, 20 and 30.
					if (flat)
					{
						this.mElevation = 90;
						this.mRotation = 0;
						this.mPerspective = 0;
						return;
					}
					this.mElevation = 15;
					this.mRotation = 20;
					this.mPerspective = 30;
				}

				internal View3DSettings(Chart chart)
				{
					this.mChart = chart;
				}
			}

			/// <summary>
			/// Chart title text element with layout, orientation and text exposed through the
			/// public title interface.
			/// </summary>
			internal class TitleImpl : TextElement, SpreadsheetGear.Charts.IChartTitle
			{
				public SpreadsheetGear.IFont Font
				{
					get
					{
						return this.GetChartText().GetFont();
					}
				}

				public SpreadsheetGear.Charts.IChartFormat Format
				{
					get
					{
						return this.GetFormat();
					}
				}

				public bool IncludeInLayout
				{
					get
					{
						return this.GetLayout().GetIncludeInLayout();
					}
					set
					{
						this.GetLayout().SetIncludeInLayout(value);
					}
				}

				public double Left
				{
					get
					{
						return this.GetLayout().GetLeft();
					}
					set
					{
						this.GetLayout().SetLeft(value);
					}
				}

				public int Orientation
				{
					get
					{
						return this.GetOrientation();
					}
					set
					{
						this.SetOrientation(value);
					}
				}

				public SpreadsheetGear.Charts.ChartElementPosition Position
				{
					get
					{
						return this.GetLayout().GetPosition();
					}
					set
					{
						this.GetLayout().SetPosition(value);
					}
				}

				public string Text
				{
					get
					{
						return this.GetText(false);
					}
					set
					{
						// Setting null or empty text removes the title through HasTitle,
						// destroying this object.
						if (value != null && value.Length > 0)
						{
							this.SetText(value);
							return;
						}
						this.GetChart().HasTitle = false;
					}
				}

				public double Top
				{
					get
					{
						return this.GetLayout().GetTop();
					}
					set
					{
						this.GetLayout().SetTop(value);
					}
				}

				internal override FontInfo GetDefaultFont(bool forDisplay)
				{
					// The title default font is the chart-area default font.
					return this.GetChart().GetDefaultFont();
				}

				internal override string GetDefaultText()
				{
					return "Chart Title";
				}

				internal override bool HasDefaultText()
				{
					return true;
				}

				internal override bool ResolveAutoScale(bool autoScale)
				{
					// The title always resolves auto scale as true.
					return true;
				}

				internal bool ApplyDefaultFont()
				{
					// Returns true when a default title font was assigned, false when the text
					// already had one.
					if (!this.GetChartText().HasFont())
					{
						FontInfo font = this.CreateDefaultFont();
						font.AddReference();
						this.GetChartText().GetRunProperties().SetFont(font);
						return true;
					}
					return false;
				}

				internal override void Destroy(Worksheet sheet)
				{
					base.Destroy(sheet);
				}

				internal override void OnFontChanged()
				{
					this.UpToDate(ModifyType.Title, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
				}

				internal override void ApplyFontDefaults(FontInfo font)
				{
					// Unspecified bold and size become bold and size 360.
					if (!font.IsBoldSpecified())
					{
						font.SetBold(true);
						font.SetBoldSpecified(true);
					}
					if (!font.IsSizeSpecified())
					{
						font.SetSize(360);
						font.SetSizeSpecified(true);
					}
				}

				/// <summary>
				/// The title font copies the chart default, then sets bold and size 360 before
				/// interning.
				/// </summary>
				private FontInfo CreateDefaultFont()
				{
					Chart chart = this.GetChart();
					Interned<FontInfo, FontInfo.Key>.Table table = (Interned<FontInfo, FontInfo.Key>.Table)chart.GetWorkbook().GetFontTable();
					FontInfo font = table.CreateTemporary();
					font.CopyFrom(chart.GetDefaultFont());
					font.SetBold(true);
					font.SetSize(360);
					return table.Intern(font);
				}

				internal TitleImpl(ChartText text) : base(text)
				{
				}
			}
		}
	}
}
