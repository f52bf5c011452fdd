/*
 * Caches what a chart group's current settings allow: its chart family, its public chart type, its
 * series format kind, and which elements (drop lines, error bars, markers, trendlines and so on)
 * it supports. Every value is computed once in the constructor from the owner's plot kind, 3D
 * view, stacking, fill, hole, bubble flag and series count. ChartGroup.GetFlags creates the cache
 * lazily and Invalidate(Flags) discards it, so any change to those inputs must invalidate the
 * group for the flags to follow.
 */
using SpreadsheetGear.Charts;

internal partial class ChartGroup
{
	internal class ChartGroupFlags
	{
		private ChartGroup owner;

		private ChartType chartType;

		/// <summary>
		/// Internal family, used to test axis compatibility and to derive chartType.
		/// </summary>
		private ChartTypeInternal family;

		/// <summary>
		/// Fill, unless the plot kind switches it to Line or Wireframe.
		/// </summary>
		private SeriesFormatKind formatKind;

		private bool surface;

		private bool dropLines;

		private bool errorBarsX;

		private bool errorBarsY;

		private bool gapWidth;

		private bool hiLoLines;

		private bool radarLabels;

		private bool markers;

		private bool barShape;

		private bool trendlines;

		private bool upDownBars;

		private bool varyColors;

		internal ChartType GetChartType()
		{
			return chartType;
		}

		internal ChartTypeInternal GetFamily()
		{
			return family;
		}

		internal SeriesFormatKind GetFormatKind()
		{
			return formatKind;
		}

		internal bool IsSurface()
		{
			return surface;
		}

		internal bool SupportsDropLines()
		{
			return dropLines;
		}

		internal bool SupportsGapWidth()
		{
			return gapWidth;
		}

		internal bool SupportsHiLoLines()
		{
			return hiLoLines;
		}

		internal bool SupportsRadarLabels()
		{
			return radarLabels;
		}

		internal bool SupportsMarkers()
		{
			return markers;
		}

		internal bool SupportsBarShape()
		{
			return barShape;
		}

		internal bool SupportsTrendlines()
		{
			return trendlines;
		}

		internal bool SupportsUpDownBars()
		{
			return upDownBars;
		}

		internal bool CanVaryColors()
		{
			return varyColors;
		}

		internal bool SupportsErrorBars(ErrorBarDirection direction)
		{
			switch (direction)
			{
			default:
				return false;
			case ErrorBarDirection.X:
				return errorBarsX;
			case ErrorBarDirection.Y:
				return errorBarsY;
			}
		}

		/// <summary>
		/// By default only gap width is supported and the format kind is Fill; each plot kind then
		/// enables its own capabilities.
		/// </summary>
		internal ChartGroupFlags(ChartGroup owner)
		{
			this.owner = owner;
			surface = false;
			errorBarsX = (errorBarsY = false);
			dropLines = false;
			gapWidth = true;
			hiLoLines = false;
			radarLabels = false;
			markers = false;
			barShape = false;
			trendlines = false;
			upDownBars = false;
			varyColors = false;
			formatKind = SeriesFormatKind.Fill;
			SeriesCollection2 series = this.owner.GetSeries();
			// Loading the series list here also re-evaluates each series' references; the count
			// then decides colour variation for several kinds.
			series.RefreshAll();
			int count = series.Count;
			bool threeD = this.owner.IsThreeD();
			switch (this.owner.plotKind)
			{
			case ChartGroupType.Area:
				if (threeD)
				{
					family = ChartTypeInternal.Area3D;
				}
				else
				{
					family = ChartTypeInternal.Area;
					dropLines = true;
					errorBarsY = true;
					// Trendlines are allowed only for unstacked 2D areas.
					trendlines = !this.owner.IsAnyStacked();
				}
				break;
			case ChartGroupType.Bar:
				barShape = true;
				// Colours can vary by category only with exactly one series: 1 series gives true,
				// 2 give false.
				varyColors = count == 1;
				if (threeD)
				{
					if (this.owner.IsHorizontal())
					{
						family = ChartTypeInternal.Bar3D;
					}
					else
					{
						family = ChartTypeInternal.Column3D;
					}
				}
				else
				{
					errorBarsY = true;
					trendlines = !this.owner.IsAnyStacked();
					if (this.owner.IsHorizontal())
					{
						family = ChartTypeInternal.Bar;
					}
					else
					{
						family = ChartTypeInternal.Column;
					}
				}
				break;
			case ChartGroupType.BopPop:
				// BopPop groups report the Pie family; GetChartType then picks BarOfPie or
				// PieOfPie from the split settings.
				varyColors = true;
				family = ChartTypeInternal.Pie;
				break;
			case ChartGroupType.Line:
				varyColors = count == 1;
				if (threeD)
				{
					family = ChartTypeInternal.Line3D;
				}
				else
				{
					family = ChartTypeInternal.Line;
					formatKind = SeriesFormatKind.Line;
					errorBarsY = true;
					dropLines = true;
					hiLoLines = true;
					markers = true;
					upDownBars = true;
					trendlines = !this.owner.IsAnyStacked();
				}
				break;
			case ChartGroupType.Pie:
				varyColors = true;
				// 3D is checked first, so a 3D pie with a hole is still Pie3D; otherwise a
				// non-zero hole size selects Doughnut.
				if (threeD)
				{
					family = ChartTypeInternal.Pie3D;
				}
				else if (this.owner.HasHole())
				{
					family = ChartTypeInternal.Doughnut;
				}
				else
				{
					family = ChartTypeInternal.Pie;
				}
				break;
			case ChartGroupType.Radar:
				family = ChartTypeInternal.Radar;
				radarLabels = true;
				// Filled radar keeps the Fill format kind and gets neither markers nor colour
				// variation.
				if (!this.owner.IsFilled())
				{
					markers = true;
					varyColors = count == 1;
					formatKind = SeriesFormatKind.Line;
				}
				break;
			case ChartGroupType.Scatter:
				family = ChartTypeInternal.Scatter;
				errorBarsX = (errorBarsY = true);
				trendlines = true;
				markers = true;
				varyColors = count == 1;
				// Bubble groups keep the Fill format kind; other scatter groups use Line.
				if (!this.owner.IsBubble())
				{
					formatKind = SeriesFormatKind.Line;
				}
				break;
			case ChartGroupType.Surface:
			{
				this.owner.GetModel().GetView3D().IsTopView();
				family = ChartTypeInternal.Surface;
				surface = true;
				if (!this.owner.IsFilled())
				{
					formatKind = SeriesFormatKind.Wireframe;
				}
				break;
			}
			// Unknown plot kinds fall back to the Area family.
			default:
				family = ChartTypeInternal.Area;
				break;
			}
			// chartType is derived last, because it depends on the family chosen above.
			chartType = this.owner.GetChartType(family);
		}
	}
}
