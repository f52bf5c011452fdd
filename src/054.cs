/*
 * Turns chart series into drawable geometry. agz keeps one sg_鬡 renderer per series, or only the
 * first series when the chart type's value is 9 or 10. A renderer may own error-bar and trendline
 * sets, and rendering runs through the renderers in list order, calling the subclass's 萎 and then
 * its trendlines. Subclasses map point values through the context's axes to build areas, bars,
 * markers and bubbles, pie slices, or shapes placed through an indexed axis set; some subclasses
 * only ready label formats. agz.贩 must run before agz.裷, because Attach is what creates the
 * error-bar and trendline sets.
 */
using System;
using System.Collections.Generic;
using ChartTypeInternal = SpreadsheetGear.Charts.ChartTypeInternal;

/// <summary>
/// Base renderer bound to one series through the agz collection that created it. Most getters walk
/// through that collection or the attached series data. Nested subclasses supply 萎, and being
/// nested lets agz and them reach private members such as Attach, Render and PrepareLabelFormats.
/// </summary>
internal abstract class sg_鬡
{
	private readonly agz collection;

	/// <summary>
	/// Created in the constructor, so every renderer has a label list even when it places no
	/// labels.
	/// </summary>
	private readonly aha.ahb dataLabels;

	/// <summary>
	/// Stays null unless Attach finds the series needs error bars, so callers test 鋁() before use.
	/// </summary>
	private ahc.ahd errorBars;

	/// <summary>
	/// Stays null unless Attach finds the series needs trendlines, and 鍴() reports that.
	/// </summary>
	private ahe.ahf trendlines;

	private sg_ឩ.謐 seriesData;

	/// <summary>
	/// Subclass hook that builds this series' geometry; Render calls it before drawing trendlines.
	/// </summary>
	internal abstract void 萎(㺰 context);

	internal sg_鬡(agz collection)
	{
		this.collection = collection;
		dataLabels = new aha.ahb(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_ꯩ 親()
	{
		return collection.裷();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_覦 詝()
	{
		return 躏().謐();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_ឩ.akf 謐()
	{
		return collection.謐();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_ầ.aln 诃()
	{
		return 酛().轂();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 豶()
	{
		// True when the chart group's DisplayBlanksAs setting is NotPlotted; the marker renderers
		// use this to pick the style cast for blank gaps.
		return 親().鍴() == SpreadsheetGear.Charts.DisplayBlanksAs.NotPlotted;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 贩()
	{
		return 親().鍴() == SpreadsheetGear.Charts.DisplayBlanksAs.Zero;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ahc.ahd 跜()
	{
		return errorBars;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_餈 躏()
	{
		return collection.豶();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_ᵁ.alk 轂()
	{
		return 鈎().酛();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_ầ.aln.alo.alp 迵()
	{
		return 诃().鍴();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 邨()
	{
		return collection.诃();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_ầ 酛()
	{
		return 鈎().鈎();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_ឩ.謐 鈎()
	{
		return seriesData;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 鋁()
	{
		// Presence test for the optional error-bar set; agz also reads it to gather its horizontal
		// and vertical flags.
		return errorBars != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 鍴()
	{
		return trendlines != null;
	}

	/// <summary>
	/// Maps an x value before trendline sampling; the base keeps it unchanged, and the bar renderer
	/// moves it to the centre of its own bar.
	/// </summary>
	internal virtual double 蓁(double value)
	{
		return value;
	}

	/// <summary>
	/// Must run before Render: it stores the series and builds the error-bar and trendline sets
	/// only when the series asks for them, so a renderer attached to a plain series keeps both
	/// null.
	/// </summary>
	private void Attach(sg_ឩ.謐 series)
	{
		seriesData = series;
		if (series.鐧())
		{
			errorBars = new ahc.ahd(this);
			errorBars.豶();
		}
		if (series.铚())
		{
			trendlines = new ahe.ahf(this);
			trendlines.诃();
		}
	}

	/// <summary>
	/// The series geometry is built first and the trendlines afterwards, so trendline output comes
	/// after the series' own shapes.
	/// </summary>
	private void Render(㺰 context)
	{
		萎(context);
		if (鍴())
		{
			trendlines.裷(context);
		}
	}

	/// <summary>
	/// No null check here; callers only reach it after testing 鋁().
	/// </summary>
	private void AddErrorBars(㺰 context, int index, int x, int y)
	{
		errorBars.裷(context, index, x, y);
	}

	/// <summary>
	/// For each non-null point format whose label format passes its 親() test, calls ꐼ on that
	/// label's 酛() object without placing any label; the renderers that draw nothing else use this
	/// as their whole 萎.
	/// </summary>
	private void PrepareLabelFormats()
	{
		List<sg_ầ.aln.alo> points = 迵().鯘();
		for (int count = points.Count, i = 0; i < count; i++)
		{
			if (points[i] != null)
			{
				sg_ầ.alr labelFormat = points[i].鞦();
				if (labelFormat != null && labelFormat.親())
				{
					labelFormat.酛().ꐼ();
				}
			}
		}
	}

	/// <summary>
	/// Group of renderers that map points through category and value axes or through an indexed
	/// axis set; each concrete class creates its own drawing list in the constructor.
	/// </summary>
	internal abstract class agv : sg_鬡
	{
		internal agv(agz collection)
			: base(collection)
		{
		}

		/// <summary>
		/// Area renderer: builds runs of top and base coordinates and hands each finished run to
		/// the area list as one polygon pair.
		/// </summary>
		internal class 裷 : agv
		{
			private sg_蛚.裷 area;

			internal 裷(agz collection)
				: base(collection)
			{
				area = new sg_蛚.裷(this);
			}

			internal override void 萎(㺰 context)
			{
				sg_ꯩ chartGroup = ((sg_鬡)this).親();
				sg_血 categoryAxis = context.裷(SpreadsheetGear.Charts.AxisType.Category);
				sg_血 valueAxis = context.裷(SpreadsheetGear.Charts.AxisType.Value);
				sg_ᵁ.alk points = 轂();
				bool blanksAsZero = 贩();
				bool groupFlag = chartGroup.鷱();
				bool hasErrorBars = 鋁();
				bool checkPointKind = categoryAxis.ꖢ();
				double baseValue = valueAxis.裷(groupFlag);
				// The point count is passed through the category axis' 跜, so the loop can cover
				// fewer points than the series holds.
				int count = points.裷();
				count = categoryAxis.跜(count);
				List<sg_籝> topPoints = context.裷(0, count);
				List<sg_籝> basePoints = context.裷(1, count);
				// Resets the area list before new runs are added, just as the label and error-bar
				// lists are reset to the point count.
				area.eup(1);
				dataLabels.裷(count);
				if (hasErrorBars)
				{
					errorBars.裷(count);
				}
				// int.MinValue sentinels ensure the first plotted point never matches the
				// duplicate check.
				int lastX = int.MinValue;
				int lastTop = int.MinValue;
				int lastBase = int.MinValue;
				for (int i = 0; i < count; i++)
				{
					sg_ᵁ point = points.裷(i);
					// A point joins the run only when it passes the category-axis kind check (when
					// that check applies) and is either a value point or a blank drawn as zero;
					// any other point breaks the run below.
					if ((!checkPointKind || point.贩() == 0) && (point.謐() || blanksAsZero))
					{
						double category = point.躏();
						double value = point.酛();
						// Stacked points can carry their own bottom value; otherwise the value
						// axis' base value is the floor.
						double bottom = point.诃() ? point.鋁() : baseValue;
						int x = categoryAxis.詝(category);
						int top = valueAxis.詝(value);
						int baseY = valueAxis.詝(bottom);
						// A point that maps to the same x, top and base as the last one adds
						// nothing: it also skips its error bar and label.
						if (lastX == x && lastTop == top && lastBase == baseY)
						{
							continue;
						}
						topPoints.Add(new sg_籝(x, top));
						basePoints.Add(new sg_籝(x, baseY));
						lastX = x;
						lastTop = top;
						lastBase = baseY;
						if (hasErrorBars)
						{
							AddErrorBars(context, i, x, top);
						}
						// Blanks drawn as zero get a label only if their 裷() flag is set.
						if (!point.謐() && !point.裷())
						{
							continue;
						}
						sg_鬡.aha label = dataLabels.裷(context, point);
						if (label == null)
						{
							continue;
						}
						int labelWidth = label.eth();
						int labelHeight = label.ꙕ();
						int centerX = x;
						// The label is centred midway between top and base; for example top 40 and
						// base 100 give centerY 70.
						int centerY = (top + baseY) / 2;
						int labelX = centerX - labelWidth / 2;
						int labelY = centerY - labelHeight / 2;
						dataLabels.裷(label, labelX, labelY);
						continue;
					}
					// A point that fails the test above closes the current run, so gaps split the
					// area into separate polygons.
					area.eup(topPoints, basePoints);
					topPoints.Clear();
					basePoints.Clear();
				}
				// Flushes the last run, which may be empty when the series ended on a gap.
				area.eup(topPoints, basePoints);
			}
		}

		/// <summary>
		/// Bar/column renderer: splits each category cell among the series, draws one rectangle per
		/// point and places labels by DataLabelPosition.
		/// </summary>
		internal class 親 : agv
		{
			private readonly sg_裳.agc columns;

			/// <summary>
			/// seriesCount, seriesIndex and the widths below are set at the start of 萎 and read by
			/// GetBarExtent, so 蓁 depends on 萎 having run first.
			/// </summary>
			private int seriesCount;

			private int seriesIndex;

			private double gapWidth;

			private double overlap;

			private double barWidth;

			private double gapOffset;

			private double overlapOffset;

			internal 親(agz collection)
				: base(collection)
			{
				columns = new sg_裳.agc(this);
			}

			/// <summary>
			/// With more than one series, returns the centre of this series' bar at that category;
			/// with one series the bar is centred on the category already.
			/// </summary>
			internal override double 蓁(double value)
			{
				if (seriesCount > 1)
				{
					GetBarExtent(value, out var left, out var right);
					value = (left + right) / 2.0;
				}
				return value;
			}

			internal override void 萎(㺰 context)
			{
				sg_ꯩ chartGroup = ((sg_鬡)this).親();
				sg_血 categoryAxis = context.裷(SpreadsheetGear.Charts.AxisType.Category);
				sg_血 valueAxis = context.裷(SpreadsheetGear.Charts.AxisType.Value);
				sg_ᵁ.alk points = 轂();
				bool blanksAsZero = 贩();
				bool groupFlag = chartGroup.鷱();
				bool horizontal = chartGroup.ꀊ();
				bool categoryIncreasing = categoryAxis.ꡮ();
				bool valueIncreasing = valueAxis.ꡮ();
				bool hasErrorBars = 鋁();
				double baseValue = valueAxis.裷(groupFlag);
				seriesCount = 邨();
				seriesIndex = 鈎().鋁();
				// GapWidth and Overlap arrive as percentages; overlap is negated, so a positive
				// Overlap makes the per-series step shorter than a bar.
				gapWidth = chartGroup.GapWidth / 100.0;
				overlap = -((sg_鬡)this).親().Overlap / 100.0;
				double seriesTotal = seriesCount;
				double gapTotal = gapWidth;
				double overlapTotal = overlap * (seriesCount - 1);
				// Width of the category cell in bar units: one per series, plus the gap, plus
				// overlap between neighbouring bars.
				double units = seriesTotal + gapTotal + overlapTotal;
				// For example 3 series, GapWidth 150 and Overlap 0 give units 4.5, barWidth 0.2222
				// and gapOffset 0.1667 of a category.
				barWidth = 1.0 / units;
				gapOffset = gapWidth * barWidth / 2.0;
				overlapOffset = overlap * barWidth;
				int count = points.裷();
				count = categoryAxis.跜(count);
				columns.裷(count);
				dataLabels.裷(count);
				if (hasErrorBars)
				{
					errorBars.裷(count);
				}
				int gap = context.躏();
				for (int i = 0; i < count; i++)
				{
					sg_ᵁ point = points.裷(i);
					// Skips points that are neither values nor blanks drawn as zero; the
					// non-short-circuit & evaluates both flags.
					if (!point.謐() && !(point.裷() & blanksAsZero))
					{
						continue;
					}
					double category = point.躏();
					double value = point.酛();
					double baseline = point.诃() ? point.鋁() : baseValue;
					GetBarExtent(category, out var left, out var right);
					int categoryStart = categoryAxis.詝(left);
					int categoryEnd = categoryAxis.詝(right);
					int valueEnd = valueAxis.詝(value);
					int valueStart = valueAxis.詝(baseline);
					// Forces at least one unit of thickness, so a very narrow bar still produces a
					// rectangle.
					if (categoryStart == categoryEnd)
					{
						categoryEnd++;
					}
					int x1;
					int x2;
					int y1;
					int y2;
					// Horizontal bars swap roles, with the value axis along x and the category
					// axis along y.
					if (horizontal)
					{
						x1 = valueEnd;
						x2 = valueStart;
						y1 = categoryStart;
						y2 = categoryEnd;
					}
					else
					{
						x1 = categoryStart;
						x2 = categoryEnd;
						y1 = valueEnd;
						y2 = valueStart;
					}
					// The rectangle is built from the smaller corner, so negative bars and
					// reversed axes produce the same rectangle shape.
					int rectX = Math.Min(x1, x2);
					int rectY = Math.Min(y1, y2);
					int rectWidth = sg_뤶.裷(x2 - x1);
					int rectHeight = sg_뤶.裷(y2 - y1);
					columns.裷(rectX, rectY, rectWidth, rectHeight, i);
					if (hasErrorBars)
					{
						// Error bars are anchored at the bar's centre along the category axis and
						// at its value end.
						AddErrorBars(context, i, (categoryStart + categoryEnd) / 2, valueEnd);
					}
					sg_鬡.aha label = dataLabels.裷(context, point);
					if (label == null)
					{
						continue;
					}
					SpreadsheetGear.Charts.DataLabelPosition position = label.詝();
					int labelWidth = label.eth();
					int labelHeight = label.ꙕ();
					int centerX = rectX + rectWidth / 2;
					int centerY = rectY + rectHeight / 2;
					int labelX = centerX - labelWidth / 2;
					int labelY = centerY - labelHeight / 2;
					// Value the label is tied to for the later axis check; Center uses the bar's
					// midpoint, for example baseline 0 and value 10 give 5.
					double anchorValue = baseline + (value - baseline) / 2.0;
					if (position != SpreadsheetGear.Charts.DataLabelPosition.Center)
					{
						int edge = 0;
						// Picks which side of the edge the label goes on, based on the bar's
						// direction and whether the value axis increases.
						bool before = valueIncreasing ? value >= baseline : value < baseline;
						switch (position)
						{
						case SpreadsheetGear.Charts.DataLabelPosition.InsideBase:
							edge = valueStart;
							anchorValue = Math.Min(value, baseline);
							break;
						case SpreadsheetGear.Charts.DataLabelPosition.InsideEnd:
							edge = valueEnd;
							anchorValue = value;
							// InsideEnd uses the same edge as OutsideEnd but inverts the side.
							before = !before;
							break;
						case SpreadsheetGear.Charts.DataLabelPosition.OutsideEnd:
							edge = valueEnd;
							anchorValue = value;
							break;
						}
						// The side choice moves labelX for horizontal bars and labelY for vertical
						// ones; the gap comes from the context.
						if (horizontal)
						{
							if (before)
							{
								labelX = edge - gap - labelWidth;
							}
							else
							{
								labelX = edge + gap;
							}
						}
						else if (before)
						{
							labelY = edge + gap;
						}
						else
						{
							labelY = edge - gap - labelHeight;
						}
					}
					// Axis directions are passed on so the label's manual offset can be negated to
					// match.
					bool xIncreasesRight = horizontal ? valueIncreasing : categoryIncreasing;
					bool yIncreasesUp = horizontal ? categoryIncreasing : valueIncreasing;
					// The label is kept only when the value-axis check on the anchor value passes;
					// otherwise the label built above is dropped.
					if (valueAxis.裷(anchorValue, true, true))
					{
						dataLabels.裷(label, labelX, labelY, xIncreasesRight, yIncreasesUp);
					}
				}
			}

			/// <summary>
			/// Computes this series' span inside a category cell. The cell starts half a unit
			/// before the category plus half the gap, and each earlier series shifts it by barWidth
			/// plus overlapOffset. With the example above, series 1 of 3 at category 2 gives left
			/// 1.8889 and right 2.1111, which is centred on 2.
			/// </summary>
			private void GetBarExtent(double category, out double left, out double right)
			{
				double start = category - 0.5 + gapOffset;
				double offset = (barWidth + overlapOffset) * seriesIndex;
				left = start + offset;
				right = left + barWidth;
				// The last series is cut off at the cell end, or stretched to it when there is no
				// gap.
				if (seriesIndex == seriesCount - 1)
				{
					double end = start + 1.0;
					if (gapWidth == 0.0)
					{
						right = end;
					}
					else
					{
						right = Math.Min(end, right);
					}
					return;
				}
				// Other series end where the next series' bar starts when there is no overlap;
				// otherwise the nearer or farther of the two ends is used, depending on overlap's
				// sign.
				double nextOffset = (barWidth + overlapOffset) * (seriesIndex + 1);
				double next = start + nextOffset;
				if (overlap == 0.0)
				{
					right = next;
				}
				else if (overlap < 0.0)
				{
					right = Math.Max(next, right);
				}
				else
				{
					right = Math.Min(next, right);
				}
			}
		}

		internal class 詝 : agv
		{
			internal 詝(agz collection)
				: base(collection)
			{
			}

			/// <summary>
			/// Draws no geometry and only readies label formats.
			/// </summary>
			internal override void 萎(㺰 context)
			{
				PrepareLabelFormats();
			}
		}

		internal class 謐 : agv
		{
			internal 謐(agz collection)
				: base(collection)
			{
			}

			internal override void 萎(㺰 context)
			{
				PrepareLabelFormats();
			}
		}

		/// <summary>
		/// Marker renderer. When the group's 鞦() flag is set it draws bubbles sized from each
		/// point's 鋁() value; otherwise it draws markers joined as one line, with styles that
		/// record breaks at blanks and start points.
		/// </summary>
		internal class 诃 : agv
		{
			private readonly sg_雯.agi markers;

			internal 诃(agz collection)
				: base(collection)
			{
				markers = new sg_雯.agi(this);
			}

			internal override void 萎(㺰 context)
			{
				sg_ꯩ chartGroup = ((sg_鬡)this).親();
				sg_砫 units = context.謐();
				sg_ឩ.akf groupData = ((sg_鬡)this).謐();
				sg_血 categoryAxis = context.裷(SpreadsheetGear.Charts.AxisType.Category);
				sg_血 valueAxis = context.裷(SpreadsheetGear.Charts.AxisType.Value);
				sg_ầ format = 酛();
				sg_ᵁ.alk points = 轂();
				sg_ầ.aln.alo.alp pointFormats = 迵();
				bool blanksAsZero = 贩();
				bool useAllPoints = chartGroup.鯘();
				bool bubbles = chartGroup.鞦();
				bool smooth = format.Smooth;
				bool hasErrorBars = 鋁();
				int count = points.裷();
				// When the group's 鯘() flag is set, every point is used and the category axis' 跜
				// limit is skipped.
				if (!useAllPoints)
				{
					count = categoryAxis.跜(count);
				}
				bool sizeIsArea = chartGroup.SizeRepresents == SpreadsheetGear.Charts.SizeRepresents.Area;
				bool showNegativeBubbles = chartGroup.ShowNegativeBubbles;
				double bubbleScale = chartGroup.BubbleScale;
				// The largest size value used for bubble scaling comes from two different group
				// figures, depending on whether negative bubbles are shown.
				double maxSize = (showNegativeBubbles ? groupData.豶() : groupData.诃());
				double maxDiameter = context.邨();
				int lastX = int.MinValue;
				int lastY = int.MinValue;
				int gap = context.躏();
				sg_ퟶ lastMarker = null;
				sg_ퟶ.ajz defaultMarker = pointFormats.ꡮ().邨();
				sg_輾 normalStyle;
				sg_輾 blankStyle;
				sg_輾 startStyle;
				// Bubbles use one style for everything. Lines use the blank style for the point
				// after a gap, and that style is cast from 0 or 1 depending on whether blanks are
				// NotPlotted.
				if (bubbles)
				{
					normalStyle = sg_輾.裷;
					blankStyle = sg_輾.裷;
					startStyle = sg_輾.裷;
				}
				else
				{
					normalStyle = sg_輾.親;
					blankStyle = (sg_輾)(((sg_鬡)this).豶() ? 0 : 1);
					startStyle = sg_輾.親;
				}
				sg_輾 style = normalStyle;
				markers.裷(count, bubbles, smooth);
				dataLabels.裷(count);
				if (hasErrorBars)
				{
					errorBars.裷(count);
				}
				for (int i = 0; i < count; i++)
				{
					sg_ᵁ point = points.裷(i);
					if (point.親())
					{
						style = startStyle;
						continue;
					}
					if (point.詝())
					{
						style = blankStyle;
						continue;
					}
					if (point.裷() && !blanksAsZero)
					{
						style = blankStyle;
						continue;
					}
					bool draw = false;
					bool visible = false;
					double xValue = point.躏();
					double yValue = point.酛();
					int x = categoryAxis.詝(xValue);
					int y = valueAxis.詝(yValue);
					int size = 0;
					SpreadsheetGear.Charts.MarkerStyle markerStyle = SpreadsheetGear.Charts.MarkerStyle.None;
					if (bubbles)
					{
						markerStyle = SpreadsheetGear.Charts.MarkerStyle.Circle;
						if (maxSize > 0.0)
						{
							double bubbleSize = point.鋁();
							if (bubbleSize < 0.0 & showNegativeBubbles)
							{
								bubbleSize = Math.Abs(bubbleSize);
								// A negative bubble is drawn at its absolute size with the 詝 flag
								// ORed into the style; without ShowNegativeBubbles it fails the
								// size > 0 test and is not drawn.
								style |= sg_輾.詝;
							}
							if (bubbleSize > 0.0)
							{
								draw = (visible = true);
								// For example size 5 with maxSize 20 gives 25 percent; with
								// maxDiameter 40, area sizing gives 20 and width sizing gives 10.
								double percent = bubbleSize * 100.0 / maxSize;
								double diameter = maxDiameter;
								if (sizeIsArea)
								{
									diameter = ScaleBubble(diameter, percent);
								}
								else
								{
									diameter = diameter * percent / 100.0;
								}
								// BubbleScale is a second percentage applied as an area scale; 100
								// leaves the diameter unchanged.
								diameter = ScaleBubble(diameter, bubbleScale);
								size = (int)diameter;
							}
						}
					}
					else
					{
						sg_ퟶ marker = pointFormats.裷(i, false, true, true);
						// A marker is added only when its position or marker-format object changes
						// from the last drawn one, so stacked duplicates collapse into a single
						// marker.
						if (lastX != x || lastY != y || !ReferenceEquals(lastMarker, marker))
						{
							draw = true;
							sg_ퟶ.ajz markerFormat = ((marker != null) ? marker.邨() : defaultMarker);
							int markerSize = markerFormat.鐧();
							size = units.跜(markerSize);
							markerStyle = markerFormat.閍();
							// Out-of-range points are still added, with marker style None, so the
							// line keeps its path but shows no marker or label.
							visible = categoryAxis.裷(xValue, true, true) && valueAxis.裷(yValue, true, true);
							lastX = x;
							lastY = y;
							lastMarker = marker;
						}
					}
					if (draw)
					{
						if (!visible)
						{
							markerStyle = SpreadsheetGear.Charts.MarkerStyle.None;
						}
						markers.裷(x, y, size, markerStyle, i, style);
						if (visible)
						{
							sg_鬡.aha label = dataLabels.裷(context, point);
							if (label != null)
							{
								SpreadsheetGear.Charts.DataLabelPosition position = label.詝();
								int labelWidth = label.eth();
								int labelHeight = label.ꙕ();
								int labelX = x - labelWidth / 2;
								int labelY = y - labelHeight / 2;
								// Side labels sit half the marker size plus the gap away from the
								// point; other positions stay centred.
								int distance = size / 2 + gap;
								switch (position)
								{
								case SpreadsheetGear.Charts.DataLabelPosition.Left:
									labelX = x - distance - labelWidth;
									break;
								case SpreadsheetGear.Charts.DataLabelPosition.Right:
									labelX = x + distance;
									break;
								case SpreadsheetGear.Charts.DataLabelPosition.Above:
									labelY = y - distance - labelHeight;
									break;
								case SpreadsheetGear.Charts.DataLabelPosition.Below:
									labelY = y + distance;
									break;
								}
								dataLabels.裷(label, labelX, labelY);
							}
						}
					}
					// Error bars are added for every non-skipped point, even when the marker was a
					// duplicate.
					if (hasErrorBars)
					{
						AddErrorBars(context, i, x, y);
					}
					style = normalStyle;
				}
			}

			/// <summary>
			/// Scales a diameter so that the circle's area becomes the given percent; for example
			/// diameter 40 at 25 percent gives 2·sqrt(20²·0.25) = 20. The diameter is truncated to
			/// an integer first, and exactly 100 returns the input unchanged.
			/// </summary>
			private double ScaleBubble(double diameter, double percent)
			{
				if (percent != 100.0)
				{
					diameter = (int)diameter;
					double radius = diameter / 2.0;
					diameter = Math.Sqrt(3.141592653589793 * sg_贩.裷(radius, 2.0) * percent / 100.0 / 3.141592653589793) * 2.0;
				}
				return diameter;
			}
		}

		/// <summary>
		/// Pie renderer: slices run clockwise from the first slice angle, each sweeping a share of
		/// 360 degrees, and each slice can be pushed out by its own explosion.
		/// </summary>
		internal class 豶 : agv
		{
			private readonly sg_顕.agj slices;

			internal 豶(agz collection)
				: base(collection)
			{
				slices = new sg_顕.agj(this);
			}

			internal override void 萎(㺰 context)
			{
				sg_ꯩ chartGroup = ((sg_鬡)this).親();
				sg_ầ format = 酛();
				sg_ᵁ.alk points = 轂();
				sg_ầ.aln.alo.alp pointFormats = 迵();
				bool blanksAsZero = 贩();
				헹 bounds = 躏().豶();
				int centerX = (bounds.裷() + bounds.豶()) / 2;
				int centerY = (bounds.親() + bounds.跜()) / 2;
				// Radius is half the bounds' width, taken from the centre to the left edge.
				int radius = sg_뤶.裷(centerX - bounds.裷());
				double explosion = format.Explosion;
				double whole = 1.0;
				double explosionFraction = explosion * 0.01;
				double total = whole + explosionFraction;
				double scale = 1.0 / total;
				// The pie shrinks so that the whole pie plus the exploded slices fits; for example
				// radius 100 with Explosion 25 gives scale 0.8 and pieRadius 80.
				int pieRadius = (int)(radius * scale);
				int diameter = pieRadius * 2;
				int count = points.裷();
				double sum = 0.0;
				// A total of zero or less sets count to zero, so nothing is drawn and the division
				// below never uses a zero sum.
				if (count > 0)
				{
					sum = 鈎().邨().酛();
					if (sum <= 0.0)
					{
						count = 0;
					}
				}
				// Subtracting 90 makes a FirstSliceAngle of 0 start at the top.
				float angle = (float)(chartGroup.FirstSliceAngle - 90.0);
				slices.裷(count);
				dataLabels.裷(count);
				for (int i = 0; i < count; i++)
				{
					sg_ᵁ point = points.裷(i);
					if (!point.謐() && !(point.裷() & blanksAsZero))
					{
						continue;
					}
					// Each slice takes |value| / sum of the circle; for example 25 out of a sum of
					// 100 sweeps 90 degrees.
					float sweep = (float)(Math.Abs(point.酛()) / sum * 360.0);
					int sliceX;
					int sliceY;
					// A per-point explosion moves the slice centre outward along the slice's
					// middle angle, by that percentage of the radius times scale.
					int pointExplosion = pointFormats.邨(i).酛().裷();
					if (pointExplosion > 0)
					{
						double offset = pointExplosion / 100.0 * scale;
						GetSlicePoint(offset, radius, angle, sweep, centerX, centerY, out sliceX, out sliceY);
					}
					else
					{
						sliceX = centerX;
						sliceY = centerY;
					}
					int left = sliceX - pieRadius;
					int top = sliceY - pieRadius;
					// A zero diameter skips the slice shape but still places its label.
					if (diameter > 0)
					{
						slices.裷(left, top, diameter, diameter, angle, sweep, i);
					}
					sg_鬡.aha label = dataLabels.裷(context, point);
					if (label != null)
					{
						label.詝();
						int labelWidth = label.eth();
						int labelHeight = label.ꙕ();
						// Labels sit halfway out along the slice's middle angle, measured from the
						// possibly moved slice centre.
						double labelOffset = 0.5 * scale;
						GetSlicePoint(labelOffset, radius, angle, sweep, sliceX, sliceY, out var labelCenterX, out var labelCenterY);
						int labelX = labelCenterX - labelWidth / 2;
						int labelY = labelCenterY - labelHeight / 2;
						dataLabels.裷(label, labelX, labelY);
					}
					// Skipped points leave the angle unchanged, so the next slice starts where the
					// last drawn one ended.
					angle += sweep;
				}
			}

			/// <summary>
			/// Returns the point at fraction·radius along the slice's middle angle. Degrees are
			/// mirrored so angles grow clockwise on screen; for example start −90 and sweep 90 give
			/// 405°, so the point lands up and to the right of the centre.
			/// </summary>
			private void GetSlicePoint(double fraction, double radius, double startAngle, double sweep, int centerX, int centerY, out int x, out int y)
			{
				double distance = fraction * radius;
				double degrees = 360.0 - (startAngle + sweep / 2.0);
				double radians = 3.141592653589793 * degrees / 180.0;
				double sin = Math.Sin(radians);
				double cos = Math.Cos(radians);
				x = centerX + (int)(distance * cos);
				y = centerY - (int)(distance * sin);
			}
		}

		internal abstract class agw : agv
		{
			internal agw(agz collection)
				: base(collection)
			{
			}

			/// <summary>
			/// Centres a label on the position supplied by the axis set, ignoring the label's
			/// position setting.
			/// </summary>
			private void PlaceLabel(㺰 context, sg_ᵁ point, int x, int y)
			{
				sg_鬡.aha label = dataLabels.裷(context, point);
				if (label != null)
				{
					label.詝();
					int labelWidth = label.eth();
					int labelHeight = label.ꙕ();
					int labelX = x - labelWidth / 2;
					int labelY = y - labelHeight / 2;
					dataLabels.裷(label, labelX, labelY);
				}
			}

			/// <summary>
			/// Filled shape renderer: each plotted point's position comes from the indexed axis set
			/// and is added to one outline. Skipped points do not break the outline.
			/// </summary>
			internal class agx : agw
			{
				private sg_蛚.裷 area;

				internal agx(agz collection)
					: base(collection)
				{
					area = new sg_蛚.裷(this);
				}

				internal override void 萎(㺰 context)
				{
					((sg_鬡)this).親();
					sg_磞 graphics = context.诃();
					sg_血.afk axes = context.驲();
					sg_ᵁ.alk points = 轂();
					bool blanksAsZero = 贩();
					int count = points.裷();
					List<sg_籝> outline = context.裷(0, count);
					area.eup(1);
					dataLabels.裷(count);
					for (int i = 0; i < count; i++)
					{
						sg_ᵁ point = points.裷(i);
						if (point.謐() || blanksAsZero)
						{
							double value = point.酛();
							// The axis set returns both the shape position and the label anchor
							// for point i.
							axes.裷(graphics, i, value, out var x, out var y, out var labelX, out var labelY);
							outline.Add(new sg_籝(x, y));
							PlaceLabel(context, point, labelX, labelY);
						}
					}
					area.eup(outline);
				}
			}

			/// <summary>
			/// Line and marker renderer over the indexed axis set, with the same start/gap style
			/// rules as the marker renderer.
			/// </summary>
			internal class 親 : agw
			{
				private readonly sg_雯.agi lines;

				internal 親(agz collection)
					: base(collection)
				{
					lines = new sg_雯.agi(this);
				}

				internal override void 萎(㺰 context)
				{
					((sg_鬡)this).親();
					sg_磞 graphics = context.诃();
					sg_砫 units = context.謐();
					sg_血.afk axes = context.驲();
					sg_ầ format = 酛();
					sg_ᵁ.alk points = 轂();
					sg_ầ.aln.alo.alp pointFormats = 迵();
					bool blanksAsZero = 贩();
					bool smooth = format.Smooth;
					int count = points.裷();
					// When the point count equals the axis set's 轂(), one extra step revisits
					// point 0 to close the shape; for example 5 points on 5 axes give 6 steps, and
					// step 5 uses index 0.
					bool wrapAround = count == axes.轂();
					if (wrapAround)
					{
						count++;
					}
					sg_ퟶ.ajz defaultMarker = pointFormats.ꡮ().邨();
					sg_輾 normalStyle = sg_輾.親;
					sg_輾 blankStyle = (sg_輾)(((sg_鬡)this).豶() ? 0 : 1);
					sg_輾 startStyle = sg_輾.親;
					sg_輾 style = normalStyle;
					lines.裷(count, false, smooth);
					dataLabels.裷(count);
					for (int i = 0; i < count; i++)
					{
						bool closingPoint = wrapAround && i == count - 1;
						int index = closingPoint ? 0 : i;
						sg_ᵁ point = points.裷(index);
						if (point.親())
						{
							style = startStyle;
							continue;
						}
						if (point.詝())
						{
							style = blankStyle;
							continue;
						}
						if (point.裷() && !blanksAsZero)
						{
							style = blankStyle;
							continue;
						}
						double value = point.酛();
						axes.裷(graphics, index, value, out var x, out var y, out var labelX, out var labelY);
						int size;
						SpreadsheetGear.Charts.MarkerStyle markerStyle;
						// The closing step repeats point 0's position with no marker and no label,
						// so point 0 is not shown twice.
						if (closingPoint)
						{
							size = 0;
							markerStyle = SpreadsheetGear.Charts.MarkerStyle.None;
						}
						else
						{
							sg_ퟶ marker = pointFormats.裷(index, false, true, true);
							sg_ퟶ.ajz markerFormat = ((marker != null) ? marker.邨() : defaultMarker);
							int markerSize = markerFormat.鐧();
							size = units.跜(markerSize);
							markerStyle = markerFormat.閍();
							// A value that fails the axis set's range check keeps its line
							// position but loses its marker and label.
							if (axes.裷(value, false, true))
							{
								PlaceLabel(context, point, labelX, labelY);
							}
							else
							{
								markerStyle = SpreadsheetGear.Charts.MarkerStyle.None;
							}
						}
						lines.裷(x, y, size, markerStyle, index, style);
						style = normalStyle;
					}
				}
			}
		}
	}

	/// <summary>
	/// Renderers whose 萎 only readies label formats and builds no geometry.
	/// </summary>
	internal abstract class agy : sg_鬡
	{
		internal agy(agz collection)
			: base(collection)
		{
		}

		internal class 裷 : agy
		{
			internal 裷(agz collection)
				: base(collection)
			{
			}

			internal override void 萎(㺰 context)
			{
				PrepareLabelFormats();
			}
		}

		internal class 親 : agy
		{
			internal 親(agz collection)
				: base(collection)
			{
			}

			internal override void 萎(㺰 context)
			{
				PrepareLabelFormats();
			}
		}

		internal class 詝 : agy
		{
			internal 詝(agz collection)
				: base(collection)
			{
			}

			internal override void 萎(㺰 context)
			{
				PrepareLabelFormats();
			}
		}

		internal class 謐 : agy
		{
			internal 謐(agz collection)
				: base(collection)
			{
			}

			internal override void 萎(㺰 context)
			{
				PrepareLabelFormats();
			}
		}

		internal class 诃 : agy
		{
			internal 诃(agz collection)
				: base(collection)
			{
			}

			internal override void 萎(㺰 context)
			{
				PrepareLabelFormats();
			}
		}

		internal class 豶 : agy
		{
			internal 豶(agz collection)
				: base(collection)
			{
			}

			internal override void 萎(㺰 context)
			{
				PrepareLabelFormats();
			}
		}
	}

	/// <summary>
	/// Series-to-renderer collection for one chart; its Count is the series count that the bar
	/// layout uses.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	internal class agz
	{
		private readonly sg_驮 chart;

		private readonly List<sg_鬡> renderers;

		private bool hasHorizontalErrorBars;

		private bool hasVerticalErrorBars;

		private bool hasTrendlines;

		internal agz(sg_驮 chart)
		{
			this.chart = chart;
			renderers = new List<sg_鬡>();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_ꯩ 裷()
		{
			return 親().裷();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_驮 親()
		{
			return chart;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ChartTypeInternal 詝()
		{
			return 親().親();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_ឩ.akf 謐()
		{
			return 親().詝();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int 诃()
		{
			return renderers.Count;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_餈 豶()
		{
			return 親().謐();
		}

		/// <summary>
		/// Rebuilds the renderer list from the chart's series list and recomputes the aggregate
		/// error-bar and trendline flags. Each renderer is obtained from the chart's 芨() and
		/// attached before its flags are read.
		/// </summary>
		internal void 贩()
		{
			renderers.Clear();
			hasHorizontalErrorBars = (hasVerticalErrorBars = false);
			hasTrendlines = false;
			bool singleSeries = false;
			ChartTypeInternal chartType = 詝();
			// Chart type values 9 and 10 keep only the first series, through the break at the
			// bottom of the loop.
			if ((uint)(chartType - 9) <= 1u)
			{
				singleSeries = true;
			}
			sg_ឩ.謐.akj seriesList = 謐().酛();
			int count = seriesList.謐();
			for (int i = 0; i < count; i++)
			{
				sg_ឩ.謐 series = seriesList.裷(i);
				sg_鬡 renderer = 親().芨();
				renderer.Attach(series);
				if (renderer.鋁())
				{
					if (renderer.跜().謐())
					{
						hasHorizontalErrorBars = true;
					}
					if (renderer.跜().诃())
					{
						hasVerticalErrorBars = true;
					}
				}
				if (renderer.鍴())
				{
					hasTrendlines = true;
				}
				renderers.Add(renderer);
				if (singleSeries)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Renders series in list order, so later series come after earlier ones.
		/// </summary>
		internal void 裷(㺰 context)
		{
			for (int count = renderers.Count, i = 0; i < count; i++)
			{
				renderers[i].Render(context);
			}
		}
	}

	/// <summary>
	/// One placed data label, tied to its label format and point index.
	/// </summary>
	internal class aha : sg_铖
	{
		private readonly ahb labels;

		private sg_ầ.alr format;

		private int pointIndex;

		internal aha(ahb labels)
		{
			this.labels = labels;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SpreadsheetGear.Charts.DataLabelPosition 詝()
		{
			return Format().詝(false);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override sg_獆 旽()
		{
			return sg_獆.馿;
		}

		/// <summary>
		/// Applies the label format's manual offset, scaled by the layout's 馿/邨 factors, then
		/// stores the position and registers the label with the layout. The offset's sign is
		/// flipped on each axis flagged as increasing.
		/// </summary>
		internal void 裷(int x, int y, bool xIncreasesRight, bool yIncreasesUp)
		{
			sg_覦 layout = Layout();
			sg_᩵ offset = Format().酛();
			if (!offset.餌())
			{
				double dx = offset.麤();
				double dy = offset.齗();
				if (xIncreasesRight)
				{
					dx = 0.0 - dx;
				}
				if (yIncreasesUp)
				{
					dy = 0.0 - dy;
				}
				x += (int)(dx * layout.馿());
				y += (int)(dy * layout.邨());
			}
			base.豶(x);
			base.贩(y);
			layout.裷(this);
		}

		internal void 裷(sg_ầ.alr labelFormat, int index)
		{
			format = labelFormat;
			pointIndex = index;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sg_覦 Layout()
		{
			return labels.詝();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sg_ầ.alr Format()
		{
			return format;
		}

		/// <summary>
		/// Per-renderer list of placed labels; it is cleared by the capacity reset at the start of
		/// each 萎.
		/// </summary>
		internal class ahb
		{
			private readonly sg_鬡 owner;

			private readonly List<aha> items;

			internal ahb(sg_鬡 owner)
			{
				this.owner = owner;
				items = new List<aha>();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_覦 詝()
			{
				return Owner().詝();
			}

			internal void 裷(int capacity)
			{
				Clear();
				items.Capacity = capacity;
			}

			/// <summary>
			/// Builds a label for a point, or returns null when the point's label format is missing
			/// or fails its 親() test, or when no text and no text frame result. The text comes from
			/// formatted point values, a text frame or the format's own text, in that order of
			/// checks.
			/// </summary>
			internal aha 裷(㺰 context, sg_ᵁ point)
			{
				int index = (int)point.迵();
				aha label = null;
				sg_ầ.aln.alo.alp pointFormats = Owner().迵();
				sg_ầ.alr labelFormat = pointFormats.鈎(index);
				if (labelFormat != null && labelFormat.親())
				{
					labelFormat.酛().ꐼ();
					aik textFormat = labelFormat.鋁();
					SpreadsheetGear.Shapes.ITextFrame textFrame = null;
					string text = null;
					SpreadsheetGear.Color fontColor = SpreadsheetGear.Colors.gfl;
					if (labelFormat.躏())
					{
						text = pointFormats.裷(textFormat, index, out fontColor);
					}
					else if (labelFormat.轂())
					{
						textFrame = labelFormat.顙();
					}
					else
					{
						text = labelFormat.贩(false);
					}
					if (!string.IsNullOrEmpty(text) || textFrame != null)
					{
						label = new aha(this);
						label.裷(labelFormat, index);
						sg_磞 graphics = context.诃();
						sg_ꀆ fonts = context.顙();
						int rotation = labelFormat.鈎();
						int maxWidth = context.鈎();
						int maxHeight = context.酛();
						if (textFrame != null)
						{
							label.裷(graphics, fonts, textFrame, rotation, (float)maxWidth, (float)maxHeight, sg_败.贩);
						}
						else
						{
							SpreadsheetGear.IFont font = textFormat.餌();
							label.裷(graphics, fonts, font, text, rotation, (float)maxWidth, (float)maxHeight, sg_败.贩);
							// An empty colour from the point-value text leaves the font's own
							// colour in place.
							if (!fontColor.IsEmpty)
							{
								label.裷(fontColor);
							}
						}
					}
				}
				return label;
			}

			/// <summary>
			/// Used by renderers that pass no axis directions, so the manual offset is never
			/// negated.
			/// </summary>
			internal void 裷(aha label, int x, int y)
			{
				裷(label, x, y, false, false);
			}

			internal void 裷(aha label, int x, int y, bool xIncreasesRight, bool yIncreasesUp)
			{
				label.裷(x, y, xIncreasesRight, yIncreasesUp);
				items.Add(label);
			}

			[System.Runtime.CompilerServices.SpecialName]
			private sg_鬡 Owner()
			{
				return owner;
			}

			private void Clear()
			{
				items.Clear();
			}
		}
	}

	/// <summary>
	/// One error-bar source of a series: turns low/high values into line segments beside the
	/// positions the renderer passes in.
	/// </summary>
	internal class ahc
	{
		private readonly ahd owner;

		private readonly sg_翜.afe lines;

		private sg_ឩ.謐.akk errorBar;

		private sg_銽 kind;

		private bool isVertical;

		private bool swapAxes;

		private int lastX1;

		private int lastY1;

		private int lastX2;

		private int lastY2;

		internal ahc(ahd owner)
		{
			this.owner = owner;
			lines = new sg_翜.afe();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_銽 親()
		{
			return kind;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sg_鬡 Owner()
		{
			return owner.詝();
		}

		/// <summary>
		/// Direction values 1–2 mark the bar as not vertical and 3–4 as vertical; other values
		/// leave isVertical unchanged. kind is 詝 only for vertical bars on charts whose group ꀊ()
		/// flag is false.
		/// </summary>
		private void Attach(sg_ឩ.謐.akk source)
		{
			errorBar = source;
			sg_싼 direction = errorBar.裷().豶();
			if ((uint)(direction - 1) > 1u)
			{
				if ((uint)(direction - 3) <= 1u)
				{
					isVertical = true;
				}
			}
			else
			{
				isVertical = false;
			}
			swapAxes = Owner().親().ꀊ();
			if (isVertical && !swapAxes)
			{
				kind = sg_銽.詝;
			}
			else
			{
				kind = sg_銽.親;
			}
		}

		/// <summary>
		/// Replaces the coordinate along the error direction with the mapped low and high values,
		/// then swaps x and y when the group's ꀊ() flag is set. A nonzero status skips the point
		/// and leaves the last-segment record unchanged.
		/// </summary>
		private void AddPoint(㺰 context, int index, int x, int y)
		{
			errorBar.裷(index, out var low, out var high, out var status);
			if (status != 0)
			{
				return;
			}
			int x2 = x;
			int y2 = y;
			if (isVertical)
			{
				y = context.親(low);
				y2 = context.親(high);
			}
			else
			{
				x = context.裷(low);
				x2 = context.裷(high);
			}
			if (swapAxes)
			{
				int swapped = x;
				x = y;
				y = swapped;
				int swapped2 = x2;
				x2 = y2;
				y2 = swapped2;
			}
			// A segment identical to the previous one is not added again.
			if (lastX1 != x || lastY1 != y || lastX2 != x2 || lastY2 != y2)
			{
				lines.裷(x, y, x2, y2);
			}
			lastX1 = x;
			lastY1 = y;
			lastX2 = x2;
			lastY2 = y2;
		}

		/// <summary>
		/// Resets the line list and the sentinels, so the first segment after a reset is always
		/// added.
		/// </summary>
		private void Reset(int capacity)
		{
			lines.親(capacity);
			lastX1 = int.MinValue;
			lastY1 = int.MinValue;
			lastX2 = int.MinValue;
			lastY2 = int.MinValue;
		}

		/// <summary>
		/// All error-bar sources of one series, with flags counting kind 親 as horizontal and 詝 as
		/// vertical.
		/// </summary>
		internal class ahd
		{
			private readonly sg_鬡 owner;

			private readonly List<ahc> items;

			private bool hasHorizontal;

			private bool hasVertical;

			internal ahd(sg_鬡 owner)
			{
				this.owner = owner;
				items = new List<ahc>();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int 裷()
			{
				return items.Count;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_ឩ.謐 親()
			{
				return owner.鈎();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_鬡 詝()
			{
				return owner;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 謐()
			{
				return hasHorizontal;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 诃()
			{
				return hasVertical;
			}

			/// <summary>
			/// Appends a new ahc per source after clearing the flags; the item list itself is not
			/// cleared here.
			/// </summary>
			internal void 豶()
			{
				hasHorizontal = (hasVertical = false);
				sg_ឩ.謐.akk.akl sources = 親().贩();
				int count = sources.裷();
				for (int i = 0; i < count; i++)
				{
					sg_ឩ.謐.akk source = sources.裷(i);
					ahc item = new ahc(this);
					item.Attach(source);
					switch (item.親())
					{
					case sg_銽.親:
						hasHorizontal = true;
						break;
					case sg_銽.詝:
						hasVertical = true;
						break;
					}
					items.Add(item);
				}
			}

			internal void 裷(㺰 context, int index, int x, int y)
			{
				for (int count = 裷(), i = 0; i < count; i++)
				{
					items[i].AddPoint(context, index, x, y);
				}
			}

			internal void 裷(int capacity)
			{
				for (int count = 裷(), i = 0; i < count; i++)
				{
					items[i].Reset(capacity);
				}
			}
		}
	}

	/// <summary>
	/// One trendline of a series: samples its curve into integer points and optionally places a
	/// label near its right end.
	/// </summary>
	internal class ahe
	{
		private readonly ahf owner;

		private sg_ឩ.謐.akm trendline;

		private ahg label;

		private sg_血 categoryAxis;

		private sg_血 valueAxis;

		private sg_坎 curve;

		/// <summary>
		/// Kept after Render: an array of at least two points, or null when fewer survived.
		/// </summary>
		private sg_籝[] points;

		/// <summary>
		/// Last x value accepted by TryGetPoint; the label placement falls back to it when the
		/// curve's end is out of range.
		/// </summary>
		private double lastX;

		private bool swapAxes;

		private bool adjustX;

		internal ahe(ahf owner)
		{
			this.owner = owner;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_覦 謐()
		{
			return owner.裷();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sg_鬡 Owner()
		{
			return owner.謐();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sg_ầ.ama Format()
		{
			return Trendline().酛();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sg_ឩ.謐.akm Trendline()
		{
			return trendline;
		}

		/// <summary>
		/// Reads sample index from the curve and maps it, returning false with zeros for NaN or for
		/// values outside either axis. x may first pass through the renderer's 蓁, so bar trendlines
		/// follow bar centres.
		/// </summary>
		private bool TryGetPoint(int index, out int x, out int y)
		{
			double xValue = curve.裷(index, 0);
			double yValue = curve.裷(index, 1);
			if (!double.IsNaN(xValue) && !double.IsNaN(yValue))
			{
				if (adjustX)
				{
					xValue = Owner().蓁(xValue);
				}
				if (categoryAxis.謐(xValue) && valueAxis.謐(yValue))
				{
					x = categoryAxis.詝(lastX = xValue);
					y = valueAxis.詝(yValue);
					if (swapAxes)
					{
						int swapped = x;
						x = y;
						y = swapped;
					}
					return true;
				}
			}
			x = (y = 0);
			return false;
		}

		private void Attach(sg_ឩ.謐.akm source)
		{
			trendline = source;
		}

		private void Render(㺰 context)
		{
			// Paired with the call in the finally block, so the context's 閍() state is restored
			// even if sampling throws.
			context.閍().親();
			try
			{
				sg_ầ.ama format = Format();
				sg_覦 layout = 謐();
				sg_餈 plotArea = layout.陀();
				sg_鬡 renderer = Owner();
				sg_磞 graphics = context.诃();
				sg_砫 units = context.謐();
				sg_ꀆ fonts = context.顙();
				categoryAxis = context.裷(SpreadsheetGear.Charts.AxisType.Category);
				valueAxis = context.裷(SpreadsheetGear.Charts.AxisType.Value);
				adjustX = trendline.迵();
				swapAxes = Owner().親().ꀊ();
				// Two samples by default; when the trendline's 鍴() flag is set, the count follows
				// the integer width between start and end, converted through the units when
				// graphics.親() exceeds 144, and is at least 2.
				int segments = 2;
				double minX = Trendline().詝();
				double maxX = Trendline().親();
				double from = minX;
				double to = maxX;
				if (Trendline().鍴())
				{
					double start = Trendline().诃();
					double end = Trendline().謐();
					if (categoryAxis.ꙕ())
					{
						categoryAxis.裷(ref from, ref to);
						start = from;
						end = to;
					}
					int startPixel = categoryAxis.詝(start);
					int span = Math.Abs(categoryAxis.詝(end) - startPixel);
					int width = Math.Max(0, span);
					segments = ((!(graphics.親() <= 144f)) ? ((int)units.邨(width)) : width);
					segments = Math.Max(segments, 2);
				}
				// Samples across from..to, which the category axis may have adjusted in the block
				// above.
				curve = Trendline().裷(context.閍(), segments, from, to);
				int count = curve.躏();
				List<sg_籝> list = context.裷(0, count);
				int lastPixelX = int.MinValue;
				int lastPixelY = int.MinValue;
				for (int i = 0; i < count; i++)
				{
					if (TryGetPoint(i, out var pixelX, out var pixelY))
					{
						// Consecutive samples that map to the same point are dropped.
						if (lastPixelX != pixelX || lastPixelY != pixelY)
						{
							list.Add(new sg_籝(pixelX, pixelY));
						}
						lastPixelX = pixelX;
						lastPixelY = pixelY;
					}
				}
				if (list.Count > 1)
				{
					points = list.ToArray();
					bool hasLabel = false;
					if (Trendline().轂())
					{
						sg_ầ.alr labelFormat = format.顙();
						if (labelFormat != null && labelFormat.親())
						{
							labelFormat.酛().ꐼ();
							aik textFormat = labelFormat.鋁();
							string text;
							SpreadsheetGear.Color fontColor;
							if (textFormat.鋁())
							{
								text = Trendline().裷(textFormat, out fontColor);
							}
							else
							{
								text = labelFormat.贩(false);
								fontColor = SpreadsheetGear.Colors.gfl;
							}
							if (!string.IsNullOrEmpty(text))
							{
								hasLabel = true;
								if (label == null)
								{
									label = new ahg(this);
								}
								label.裷(labelFormat);
								SpreadsheetGear.IFont font = textFormat.餌();
								헹 bounds = plotArea.豶();
								bounds.裷();
								int top = bounds.親();
								int maxWidth = bounds.詝();
								int maxHeight = bounds.謐();
								bounds.豶();
								int bottom = bounds.跜();
								int rotation = labelFormat.鈎();
								label.裷(graphics, fonts, font, text, rotation, (float)maxWidth, (float)maxHeight, sg_败.贩);
								if (!fontColor.IsEmpty)
								{
									label.裷(fontColor);
								}
								// Re-samples only the segment's two ends to find where the curve
								// ends; if that end is out of range it retries with the last
								// accepted x.
								double startX = minX;
								double endX = renderer.蓁(maxX);
								curve = Trendline().裷(context.閍(), 2, startX, endX);
								if (!TryGetPoint(1, out var endPixelX, out var endPixelY))
								{
									endX = renderer.蓁(lastX);
									curve = Trendline().裷(context.閍(), 2, startX, endX);
									TryGetPoint(1, out endPixelX, out endPixelY);
								}
								int margin = context.轂();
								int labelWidth = label.eth();
								int labelHeight = label.ꙕ();
								// The label sits left of the end point by the margin and is
								// centred vertically on it, then clamped between top plus margin
								// and bottom.
								int labelX = endPixelX - margin - labelWidth;
								int labelY = endPixelY - labelHeight / 2;
								labelY = Math.Max(labelY, top + margin);
								if (labelY + labelHeight > bottom)
								{
									labelY = bottom - labelHeight;
								}
								label.豶(labelX);
								label.贩(labelY);
								layout.裷(label);
								// The manual offset is added after the first registration without
								// any sign flip, and the label is registered again.
								sg_᩵ offset = labelFormat.酛();
								if (!offset.餌())
								{
									double dx = offset.麤();
									double dy = offset.齗();
									label.豶(label.ꪇ() + (int)(dx * layout.馿()));
									label.贩(label.ꬺ() + (int)(dy * layout.邨()));
									layout.裷(label);
								}
							}
						}
					}
					// A cached label is dropped when no text was produced this time.
					if (!hasLabel)
					{
						label = null;
					}
				}
				else
				{
					points = null;
				}
			}
			finally
			{
				// Axis and curve references only live for one Render call.
				categoryAxis = null;
				valueAxis = null;
				curve = null;
				context.閍().裷();
			}
		}

		/// <summary>
		/// All trendlines of a series; only sources whose 躏() flag is set get an ahe.
		/// </summary>
		internal class ahf
		{
			private readonly sg_鬡 owner;

			private readonly List<ahe> items;

			internal ahf(sg_鬡 owner)
			{
				this.owner = owner;
				items = new List<ahe>();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_覦 裷()
			{
				return 謐().詝();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int 親()
			{
				return items.Count;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_ឩ.謐 詝()
			{
				return owner.鈎();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_鬡 謐()
			{
				return owner;
			}

			internal void 诃()
			{
				sg_ឩ.謐.akm.akn sources = 詝().鍴();
				for (int count = sources.裷(), i = 0; i < count; i++)
				{
					sg_ឩ.謐.akm source = sources.裷(i);
					if (source.躏())
					{
						ahe item = new ahe(this);
						item.Attach(source);
						items.Add(item);
					}
				}
			}

			internal void 裷(㺰 context)
			{
				for (int count = 親(), i = 0; i < count; i++)
				{
					items[i].Render(context);
				}
			}
		}

		/// <summary>
		/// Trendline label element that only keeps its label format.
		/// </summary>
		private class ahg : sg_铖
		{
			private readonly ahe owner;

			private sg_ầ.alr format;

			internal ahg(ahe owner)
			{
				this.owner = owner;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override sg_獆 旽()
			{
				return sg_獆.馿;
			}

			internal void 裷(sg_ầ.alr labelFormat)
			{
				format = labelFormat;
			}
		}
	}
}
