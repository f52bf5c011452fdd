/*
 * Computes pixel geometry for each series of a chart group and draws it: areas, bars, lines with
 * markers or bubbles, pie slices and radar shapes, together with their data labels, error bars and
 * trend lines. SeriesCollection2.Build gets one Element per series model from the group renderer
 * and initializes it, which also builds the element's error bar and trend line collections.
 * Calculate then runs each element's OnRenderValues, which fills its shape, label and error bar
 * lists, and after that computes its trend lines. Render sets a draw layer and each element draws
 * the part that belongs to that layer. Calculate must come before Render, because drawing only
 * replays the lists that calculation filled, and trend lines read bar geometry that OnRenderValues
 * stores. Pie and BopPop groups keep only their first series.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// Lays out and renders one series of a chart group.
/// </summary>
internal abstract class Element
{
	/// <summary>
	/// The owning collection, which supplies the chart group, group renderer and layouts that the
	/// properties below read through.
	/// </summary>
	private readonly SeriesCollection2 collection;
	/// <summary>
	/// Created once in the constructor and reused. Each OnRenderValues resets it and refills it
	/// with positioned labels, which the DataLabels layer then paints.
	/// </summary>
	private readonly DataLabel.DataLabelCollection dataLabels;
	/// <summary>
	/// Stays null unless the series model reports error bars when Initialize runs. HasErrorBars
	/// tests for null before any use.
	/// </summary>
	private ErrorBars.ErrorBarCollection errorBars;
	/// <summary>
	/// Likewise null unless the model has trend lines. Only trend line models that have a fit get a
	/// SeriesLine in it.
	/// </summary>
	private SeriesLine.SeriesLineCollection seriesLines;
	/// <summary>
	/// Set only by Initialize. Series, PointKeys and SeriesData all read through it, so none of
	/// them can be used before SeriesCollection2.Build has initialized the element.
	/// </summary>
	private ChartLayout.DataSeries model;

	/// <summary>
	/// Renders calculated values.
	/// </summary>
	/// <param name="par">params</param>
	internal abstract void OnRenderValues(ChartRenderState par);

	/// <summary>
	/// Renders shapes.
	/// </summary>
	/// <param name="par">param</param>
	internal abstract void OnRenderShapes(ChartRenderState par);

	/// <summary>
	/// Built only by SeriesCollection2, which calls Initialize right after creation; until then
	/// Model is null.
	/// </summary>
	internal Element(SeriesCollection2 collection)
	{
		this.collection = collection;
		this.dataLabels = new DataLabel.DataLabelCollection(this);
	}

	internal ChartGroup ChartGroup { get { return collection.ChartGroup; } }

	internal ChartGroupRenderer GroupData { get { return collection.GroupData; } }

	/// <summary>
	/// Walks from the group renderer to its frame and to that frame's chart renderer on every
	/// access. Labels use it for the chart size and for clamping to bounds.
	/// </summary>
	internal ChartRenderer ChartRenderer { get { return this.GroupData.GetFrame().GetChartRenderer(); } }

	internal ChartLayout.SeriesLayout SeriesLayout { get { return collection.SeriesLayout; } }

	internal ChartSeries2.SeriesData SeriesData { get { return this.Series.GetData(); } }

	internal DataLabel.DataLabelCollection DataLabels { get { return dataLabels; } }

	/// <summary>
	/// This flag and RenderZeros compare the same effective display-blanks setting, so at most one
	/// is true. For any other setting both are false.
	/// </summary>
	internal bool BlanksNotPlotted { get { return this.ChartGroup.GetEffectiveDisplayBlanksAs() == DisplayBlanksAs.NotPlotted; } }

	internal bool RenderZeros { get { return this.ChartGroup.GetEffectiveDisplayBlanksAs() == DisplayBlanksAs.Zero; } }

	internal ErrorBars.ErrorBarCollection ErrorBarGroup { get { return errorBars; } }

	internal ChartLayout Layout { get { return collection.Layout; } }

	/// <summary>
	/// Sort keys of the series' points in plotting order. Renderers take category, value and base
	/// from each key, and DataLabelCollection takes the point index from its primary C value.
	/// </summary>
	internal SortKey2.KeyCollection2 PointKeys { get { return this.Model.GetKeys(); } }

	internal ChartSeries2.SeriesData.DataPoint.DataPointCollection DataPoints { get { return this.SeriesData.GetPoints(); } }

	internal int SeriesCount { get { return collection.Count; } }

	internal ChartSeries2 Series { get { return this.Model.GetChartSeries(); } }

	internal ChartLayout.DataSeries Model { get { return model; } }

	internal SeriesLine.SeriesLineCollection SeriesLines { get { return seriesLines; } }

	internal bool HasErrorBars { get { return errorBars != null; } }

	internal bool HasSeriesLines { get { return seriesLines != null; } }

	/// <summary>
	/// Returns the category unchanged here. BarRenderer overrides it to return the middle of this
	/// series' bar, so trend lines line up with clustered bars.
	/// </summary>
	internal virtual double GetCategoryCenter(double category)
	{
		return category;
	}

	/// <summary>
	/// Stores the model first, because ErrorBarCollection.Build and SeriesLineCollection.Build read
	/// it back through Model. The method is private, but SeriesCollection2 can call it because that
	/// class is nested inside Element.
	/// </summary>
	private void Initialize(ChartLayout.DataSeries model)
	{
		this.model = model;
		if (model.HasErrorBars())
		{
			errorBars = new ErrorBars.ErrorBarCollection(this);
			errorBars.Build();
		}
		if (model.HasTrendlines())
		{
			seriesLines = new SeriesLine.SeriesLineCollection(this);
			seriesLines.Build();
		}
	}

	/// <summary>
	/// Trend lines are calculated after OnRenderValues. SeriesLine asks for GetCategoryCenter, and
	/// in BarRenderer that reads bar widths and offsets that OnRenderValues has just stored.
	/// </summary>
	private void Calculate(ChartRenderState par)
	{
		this.OnRenderValues(par);
		if (this.HasSeriesLines)
		{
			seriesLines.Calculate(par);
		}
	}

	/// <summary>
	/// Forwards the pixel position of one point to every error bar set of the series. Callers check
	/// HasErrorBars first, since errorBars may be null.
	/// </summary>
	private void AddErrorBarPoint(ChartRenderState par, int index, int x, int y)
	{
		errorBars.AddPoint(par, index, x, y);
	}

	/// <summary>
	/// Routes the current draw layer to the matching part. Both error bar layers reach every error
	/// bar set, and each set draws only when the layer is its own. Series and Markers both go to
	/// OnRenderShapes, which filters further.
	/// </summary>
	private void Render(ChartRenderState par)
	{
		switch (par.Layer)
		{
			case SeriesDrawLayer.DataLabels:
				this.DataLabels.Render(par);
				return;
			case SeriesDrawLayer.XErrorBars:
			case SeriesDrawLayer.YErrorBars:
				// Without error bars the break leaves the method with nothing drawn, the same as a
				// return.
				if (this.HasErrorBars)
				{
					errorBars.Render(par);
					return;
				}
				break;
			case SeriesDrawLayer.Series:
			case SeriesDrawLayer.Markers:
				this.OnRenderShapes(par);
				return;
			case SeriesDrawLayer.SeriesLines:
				if (this.HasSeriesLines)
				{
					seriesLines.RenderLines(par);
					return;
				}
				break;
			case SeriesDrawLayer.SeriesLineLabels:
				if (this.HasSeriesLines)
				{
					seriesLines.RenderLabels(par);
				}
				break;
			default:
				return;
		}
	}

	/// <summary>
	/// Used by renderers that place no shapes of their own. For each non-null point whose own label
	/// is visible, it only runs CheckLayout on that label's layout; it creates no DataLabel
	/// objects.
	/// </summary>
	private void ResetDataLabelLayouts()
	{
		FastList<ChartSeries2.SeriesData.DataPoint> items = this.DataPoints.GetItems();
		for (int count = items.GetCount(), i = 0; i < count; i++)
		{
			if (items.GetItem(i) != null)
			{
				ChartSeries2.DataLabelBase label = items.GetItem(i).GetLabel();
				if (label != null && label.IsVisible())
				{
					label.GetLayout().CheckLayout();
				}
			}
		}
	}

	/// <summary>
	/// Represents a category functionality object.
	/// </summary>
	internal abstract class CategoryRenderer : Element
	{
		internal CategoryRenderer(SeriesCollection2 collection) :
			base(collection)
		{
		}

		/// <summary>
		/// Represents an area functionality object.
		/// </summary>
		internal class AreaRenderer : CategoryRenderer
		{
			/// <summary>
			/// The area bands of the series. They are rebuilt on each OnRenderValues and drawn in
			/// the Series layer.
			/// </summary>
			private DataPointSets.PointSetCollection pointSets;

			internal AreaRenderer(SeriesCollection2 collection) :
				base(collection)
			{
				pointSets = new DataPointSets.PointSetCollection(this);
			}

			/// <summary>
			/// Returns the band collection itself, so callers see the bands of the latest
			/// calculation.
			/// </summary>
			internal DataPointSets.PointSetCollection GetLabelsAdapter()
			{
				return pointSets;
			}

			/// <summary>
			/// Renders calculated values.
			/// </summary>
			/// <param name="par">params</param>
			internal override void OnRenderValues(ChartRenderState par)
			{
				// Walks the keys once and projects each usable point to a top pixel (its value)
				// and a base pixel (its own base, or else the value axis bound). Runs of usable
				// points are collected into bands, and an unusable point closes the current band.
				// Example: keys that pass, pass, fail and pass the test below give one band of two
				// points and one band of one point.
				ChartGroup group = this.ChartGroup;
				AxisLayout categoryAxis = par.GetAxis(AxisType.Category);
				AxisLayout valueAxis = par.GetAxis(AxisType.Value);
				SortKey2.KeyCollection2 keys = this.PointKeys;
				bool renderZeros = this.RenderZeros;
				bool stacked = group.IsAnyStacked();
				bool errorBarsOn = this.HasErrorBars;
				bool dateAxis = categoryAxis.IsDateAxis();
				double horizontalIntercept = valueAxis.GetScaleBound(stacked);
				int seriesCount = keys.GetCount();
				// Limits the count through the category axis, so keys beyond what it allows are
				// not visited.
				seriesCount = categoryAxis.ClampScaleIndex(seriesCount);
				// Scratch point lists taken from the render state in slots 0 and 1. Their contents
				// belong to the current run only and are emptied each time a band is closed.
				FastList<PixelPoint> topPoints = par.GetPointList(0, seriesCount);
				FastList<PixelPoint> basePoints = par.GetPointList(1, seriesCount);

				pointSets.Reset(1);
				dataLabels.Reset(seriesCount);
				if (errorBarsOn)
				{
					errorBars.Reset(seriesCount);
				}

				// Pixel coordinates of the last point added. The start value int.MinValue keeps
				// the first point from matching.
				int lastOppositePtX = int.MinValue;
				int lastOppositePtY = int.MinValue;
				int lastOppositePtStartY = int.MinValue;
				for (int index = 0; index < seriesCount; index++)
				{
					SortKey2 key = keys.GetItem(index);

					// A point is used only when, on a date axis, its primary state is Plotted, and
					// when it is kind D or zeros are rendered. Any other point ends the current
					// band in the else branch.
					if ((!dateAxis || key.GetPrimaryKind() == PointValueState.Plotted) && (key.IsKindD() || renderZeros))
					{
						double x = key.GetPrimaryA();
						double value = key.GetSecondaryA();
						// A key with its own base value (secondary C) starts there; otherwise the
						// area falls to the value axis bound for the group's stacking mode.
						double startY = key.HasSecondaryC() ? key.GetSecondaryC() : horizontalIntercept;
						int ptX = categoryAxis.ValueToPosition(x);
						int ptY = valueAxis.ValueToPosition(value);
						int ptStartY = valueAxis.ValueToPosition(startY);

						// Only exact repeats of all three pixels are dropped. Such a point also
						// adds no error bar and no label, which keeps consecutive duplicate pixels
						// out of the band.
						if ((lastOppositePtX == ptX) && (lastOppositePtY == ptY) && (lastOppositePtStartY == ptStartY))
						{
							// Skip this point if it is the same point as last time.
							continue;
						}

						topPoints.Add(new PixelPoint(ptX, ptY));
						basePoints.Add(new PixelPoint(ptX, ptStartY));

						lastOppositePtX = ptX;
						lastOppositePtY = ptY;
						lastOppositePtStartY = ptStartY;

						if (errorBarsOn)
						{
							this.AddErrorBarPoint(par, index, ptX, ptY);
						}

						// Points that are neither kind D nor default kind still shape the band and
						// carry error bars, but they get no label.
						if (!key.IsKindD() && !key.IsDefaultKind())
						{
							// No data point!
							continue;
						}

						DataLabel dataLabel = dataLabels.Create(par, key);
						if (dataLabel == null)
						{
							continue;
						}

						int dataLabelWidth = dataLabel.GetWidth();
						int dataLabelHeight = dataLabel.GetHeight();
						int markX = ptX;
						// The label is centered halfway between top and base. Example: ptY 40 and
						// ptStartY 200 give markY 120, so a label 30 wide and 16 high lands at x
						// ptX-15 and y 112.
						int markY = (ptY + ptStartY) / 2;
						int dataLabelX = markX - dataLabelWidth / 2;
						int dataLabelY = markY - dataLabelHeight / 2;
						dataLabels.Add(dataLabel, dataLabelX, dataLabelY);
					}
					else
					{
						// Hands the current run over as a band and empties the scratch lists for
						// the next run. When two breaks follow each other, an empty run is passed
						// as well.
						pointSets.AddBand(topPoints, basePoints);
						topPoints.RemoveAll();
						basePoints.RemoveAll();
					}
				}
				// Closes the last run, which the loop leaves open.
				pointSets.AddBand(topPoints, basePoints);
			}

			/// <summary>
			/// Renders shapes.
			/// </summary>
			/// <param name="par">param</param>
			internal override void OnRenderShapes(ChartRenderState par)
			{
				// Areas have no markers, and shapes are drawn only in the Rendering phase, so
				// other layers and phases return early.
				if (par.Layer == SeriesDrawLayer.Markers)
					return;

				if (par.Phase != RenderPhase.Rendering)
					return;

				pointSets.Draw(par);
			}
		}

		/// <summary>
		/// Represents a bar functionality object.
		/// </summary>
		internal class BarRenderer : CategoryRenderer
		{
			/// <summary>
			/// Bar rectangles of this series in pixels, one per drawn point. Each keeps its point
			/// index for formatting.
			/// </summary>
			private readonly PointFormatEntry.PointFormatList bars;
			/// <summary>
			/// Bar geometry, in category units where one category is 1 wide. GetBarBounds and
			/// GetCategoryCenter share it, and it is valid only after OnRenderValues has run.
			/// </summary>
			private int seriesCount;
			private int seriesIndex;
			private double gapWidthReal;
			private double overlapReal;
			private double barWidth;
			private double halfGap;
			private double overlapWidth;

			internal BarRenderer(SeriesCollection2 collection) :
				base(collection)
			{
				bars = new PointFormatEntry.PointFormatList(this);
			}

			internal PointFormatEntry.PointFormatList Bars { get { return bars; } }

			/// <summary>
			/// With a single series the bar is already centered on the category, so the category is
			/// returned as is. Otherwise it returns the center of this series' bar. Example: two
			/// series, gap 150, no overlap, category 1 and series 0 give bounds 0.714 to 1.0 and a
			/// center of 0.857.
			/// </summary>
			internal override double GetCategoryCenter(double category)
			{
				if (seriesCount > 1)
				{
					double barStart, barEnd;
					this.GetBarBounds(category, out barStart, out barEnd);
					category = (barStart + barEnd) / 2d;
				}
				return category;
			}

			/// <summary>
			/// Renders calculated values.
			/// </summary>
			/// <param name="par">params</param>
			internal override void OnRenderValues(ChartRenderState par)
			{
				// Lays out one rectangle per usable point, spanning from the value to its base,
				// then places error bars and labels. Category positions come from GetBarBounds and
				// value positions from the value axis. For horizontal groups the two are swapped
				// into x and y.
				ChartGroup group = this.ChartGroup;
				AxisLayout categoryAxis = par.GetAxis(AxisType.Category);
				AxisLayout valueAxis = par.GetAxis(AxisType.Value);
				SortKey2.KeyCollection2 keys = this.PointKeys;
				bool renderZeros = this.RenderZeros;
				bool stacked = group.IsAnyStacked();
				bool horizontal = group.IsHorizontal();
				bool categoryReversed = categoryAxis.GetIsReversed();
				bool valueReversed = valueAxis.GetIsReversed();
				bool errorBarsOn = this.HasErrorBars;
				double horizontalIntercept = valueAxis.GetScaleBound(stacked);

				seriesCount = this.SeriesCount;
				seriesIndex = this.Model.GetIndex();
				// Gap width and overlap are percentages. Overlap is negated, so a positive overlap
				// shrinks the step between neighbouring bars.
				gapWidthReal = group.GapWidth / 100d;
				overlapReal = -this.ChartGroup.GetOverlapValue() / 100d;
				double bars = seriesCount;
				double gaps = gapWidthReal;
				double overlaps = overlapReal * (seriesCount - 1);
				// One category of width 1 holds all bars, one gap and the overlaps between
				// neighbours. Example: 2 series, gap 150 and overlap 0 give total 3.5, barWidth
				// 0.2857 and halfGap 0.2143. The bars then fill 0.5714 and each side gap is
				// 0.2143.
				double total = bars + gaps + overlaps;
				barWidth = 1d / total;
				halfGap = gapWidthReal * barWidth / 2d;
				overlapWidth = overlapReal * barWidth;

				int pointCount = keys.GetCount();
				pointCount = categoryAxis.ClampScaleIndex(pointCount);
				this.bars.Reset(pointCount);
				if (errorBarsOn)
				{
					errorBars.Reset(pointCount);
				}
				dataLabels.Reset(pointCount);

				// Pixel distance between a bar edge and a label placed against it.
				int markerBarOffset = par.MediumGap;
				for (int index = 0; index < pointCount; index++)
				{
					SortKey2 key = keys.GetItem(index);
					// Operator precedence makes this read "kind D, or default kind when zeros are
					// rendered".
					if (key.IsKindD() || key.IsDefaultKind() && renderZeros)
					{
						double x = key.GetPrimaryA();
						double value = key.GetSecondaryA();
						double startValue = key.HasSecondaryC() ? key.GetSecondaryC() : horizontalIntercept;
						double barStart, barEnd;
						this.GetBarBounds(x, out barStart, out barEnd);
						int ptStart = categoryAxis.ValueToPosition(barStart);
						int ptEnd = categoryAxis.ValueToPosition(barEnd);
						int ptY = valueAxis.ValueToPosition(value);
						int ptStartY = valueAxis.ValueToPosition(startValue);
						// A bar narrower than one pixel would map both ends to the same pixel. The
						// end is moved by one so the bar stays visible.
						if (ptStart == ptEnd)
						{
							ptEnd++;
						}

						int x1, x2, y1, y2;
						if (horizontal)
						{
							x1 = ptY;
							x2 = ptStartY;
							y1 = ptStart;
							y2 = ptEnd;
						}
						else
						{
							x1 = ptStart;
							x2 = ptEnd;
							y1 = ptY;
							y2 = ptStartY;
						}

						// Normalizes to a rectangle of positive size, whatever the bar direction
						// or axis reversal.
						int left = Math.Min(x1, x2);
						int top = Math.Min(y1, y2);
						int width = global::MathUtil.Abs(x2 - x1);
						int height = global::MathUtil.Abs(y2 - y1);
						this.bars.Add(left, top, width, height, index);

						if (errorBarsOn)
						{
							// Error bars attach at the middle of the bar in the category direction
							// and at the value end. ErrorBars swaps the axes itself for horizontal
							// groups.
							this.AddErrorBarPoint(par, index, (ptStart + ptEnd) / 2, ptY);
						}

						DataLabel dataLabel = dataLabels.Create(par, key);
						if (dataLabel != null)
						{
							DataLabelPosition position = dataLabel.Position;
							int dataLabelWidth = dataLabel.GetWidth();
							int dataLabelHeight = dataLabel.GetHeight();

							// This is the default Center placement, with the label centered on the
							// rectangle. dataLabelValue, which the range test below uses, is the
							// midpoint between base and value.
							int markX = left + width / 2;
							int markY = top + height / 2;
							int dataLabelX = markX - dataLabelWidth / 2;
							int dataLabelY = markY - dataLabelHeight / 2;

							double dataLabelValue = startValue + (value - startValue) / 2d;
							bool needAngleCorrection, needHideDataLabelCorrection;
							if (position != DataLabelPosition.Center)
							{
								int split = 0;
								// True when the bar runs from its base toward the bottom of a
								// vertical chart or the left of a horizontal one. For an
								// unreversed value axis that means a value below its base, and a
								// reversed axis flips the test. Outside-end labels then go past
								// the bar end in that direction.
								bool positiveDirection = valueReversed ? value >= startValue : value < startValue;
								switch (position)
								{
									// For inside base, the label sits just inside the base on the
									// bar side. The range test uses the lower of value and base.
									case DataLabelPosition.InsideBase:
										split = ptStartY;
										dataLabelValue = Math.Min(value, startValue);
										break;
									// Inside end flips the direction, so the label is drawn back
									// from the bar end into the bar.
									case DataLabelPosition.InsideEnd:
										split = ptY;
										dataLabelValue = value;
										positiveDirection = !positiveDirection;
										break;
									case DataLabelPosition.OutsideEnd:
										split = ptY;
										dataLabelValue = value;
										break;
								}

								// The offset is applied only along the value direction: x for
								// horizontal bars, y for vertical ones. The other coordinate stays
								// centered on the bar.
								if (horizontal)
								{
									if (positiveDirection)
										dataLabelX = split - markerBarOffset - dataLabelWidth;
									else
										dataLabelX = split + markerBarOffset;
								}
								else
								{
									if (positiveDirection)
										dataLabelY = split + markerBarOffset;
									else
										dataLabelY = split - markerBarOffset - dataLabelHeight;
								}
							}

							// These flags tell Place to negate a manual layout offset. Each comes
							// from the axis that runs along that offset's screen direction: the
							// value axis for x on horizontal groups, the category axis otherwise.
							needAngleCorrection = horizontal ? valueReversed : categoryReversed;
							needHideDataLabelCorrection = horizontal ? categoryReversed : valueReversed;

							// Labels whose reference value falls outside the value axis range are
							// not added, so a bar cut off by the axis has no label.
							if (valueAxis.IsInRange(dataLabelValue, true, true))
								dataLabels.Add(dataLabel, dataLabelX, dataLabelY, needAngleCorrection, needHideDataLabelCorrection);
						}
					}
				}
			}

			/// <summary>
			/// Renders shapes.
			/// </summary>
			/// <param name="par">param</param>
			internal override void OnRenderShapes(ChartRenderState par)
			{
				if (par.Layer == SeriesDrawLayer.Markers)
					return;

				if (par.Phase != RenderPhase.Rendering)
					return;

				bars.Draw(par);
			}

			/// <summary>
			/// Returns the span of this series' bar, in category units, within the category
			/// centered on the given value. Bars start after half a gap and step by barWidth plus
			/// overlapWidth per series index. Example: gap 150, no overlap, 2 series and category 1
			/// give start 0.7143; series 0 spans 0.7143 to 1.0 and series 1 spans 1.0 to 1.2857.
			/// </summary>
			private void GetBarBounds(double category, out double barStart, out double barEnd)
			{
				double start = category - 0.5 + halfGap;
				double offset = (barWidth + overlapWidth) * seriesIndex;
				barStart = start + offset;
				barEnd = barStart + barWidth;
				double limit;
				// The last bar is capped at the end of the category. With zero gap it is stretched
				// to exactly that end, so rounding leaves no sliver.
				if (seriesIndex == seriesCount - 1)
				{
					limit = start + 1d;
					if (gapWidthReal == 0d)
					{
						barEnd = limit;
						return;
					}
					barEnd = Math.Min(limit, barEnd);
					return;
				}
				// Other bars are compared with the start of the next series' bar, and with no
				// overlap they end exactly where it starts. When bars overlap, that start lies
				// before barEnd and Max keeps barEnd. When bars are spaced apart it lies after
				// barEnd and Min keeps barEnd.
				double nextOffset = (barWidth + overlapWidth) * (seriesIndex + 1);
				double next = start + nextOffset;
				if (overlapReal == 0d)
				{
					barEnd = next;
					return;
				}
				if (overlapReal < 0d)
				{
					barEnd = Math.Max(next, barEnd);
					return;
				}
				barEnd = Math.Min(next, barEnd);
			}
		}

		/// <summary>
		/// Draws no shapes of its own. Its calculation only refreshes the layouts of visible point
		/// labels.
		/// </summary>
		internal class VariantA : CategoryRenderer
		{
			internal VariantA(SeriesCollection2 collection) :
				base(collection)
			{
			}

			internal override void OnRenderValues(ChartRenderState par)
			{
				this.ResetDataLabelLayouts();
			}

			internal override void OnRenderShapes(ChartRenderState par)
			{
			}
		}

		/// <summary>
		/// Behaves the same as VariantA: no shapes, and only label layouts are refreshed.
		/// </summary>
		internal class VariantB : CategoryRenderer
		{
			internal VariantB(SeriesCollection2 collection) :
				base(collection)
			{
			}

			internal override void OnRenderValues(ChartRenderState par)
			{
				this.ResetDataLabelLayouts();
			}

			internal override void OnRenderShapes(ChartRenderState par)
			{
			}
		}

		/// <summary>
		/// Behaves the same as VariantA: no shapes, and only label layouts are refreshed.
		/// </summary>
		internal class VariantC : CategoryRenderer
		{
			internal VariantC(SeriesCollection2 collection) :
				base(collection)
			{
			}

			internal override void OnRenderValues(ChartRenderState par)
			{
				this.ResetDataLabelLayouts();
			}

			internal override void OnRenderShapes(ChartRenderState par)
			{
			}
		}

		/// <summary>
		/// Represents a line, scatter and bubble functionality object.
		/// </summary>
		internal class LineRenderer : CategoryRenderer
		{
			/// <summary>
			/// Marker and line segment entries for the series. OnRenderValues fills them, and
			/// OnRenderShapes draws them during Rendering in every layer it is called for, the
			/// Markers layer included.
			/// </summary>
			private readonly MarkerRenderStateS.DataPointMarkerCollection markers;

			internal LineRenderer(SeriesCollection2 collection) :
				base(collection)
			{
				markers = new MarkerRenderStateS.DataPointMarkerCollection(this);
			}

			internal MarkerRenderStateS.DataPointMarkerCollection Markers { get { return markers; } }

			/// <summary>
			/// Renders calculated values.
			/// </summary>
			/// <param name="par">params</param>
			internal override void OnRenderValues(ChartRenderState par)
			{
				// Makes one pass over the keys to build marker entries with position, size, style
				// and connection flags, plus labels and error bars. A point that is skipped gets
				// no entry. Instead it changes the flags of the next entry, so a blank either
				// breaks the line there or is bridged.
				ChartGroup group = this.ChartGroup;
				RenderDevice converter = par.DataIsEmpty;
				ChartLayout.SeriesLayout layout = this.SeriesLayout;
				AxisLayout categoryAxis = par.GetAxis(AxisType.Category);
				AxisLayout valueAxis = par.GetAxis(AxisType.Value);
				ChartSeries2 series = this.Series;
				SortKey2.KeyCollection2 keys = this.PointKeys;
				ChartSeries2.SeriesData.DataPoint.DataPointCollection points = this.DataPoints;
				bool renderBlanks = this.RenderZeros;
				bool scatter = group.IsScatter();
				bool bubble = group.IsBubble();
				bool smooth = series.Smooth;
				bool errorBarsOn = this.HasErrorBars;
				int count = keys.GetCount();
				// Scatter groups use every key, while other groups are limited through the
				// category axis.
				if (!scatter)
				{
					count = categoryAxis.ClampScaleIndex(count);
				}
				bool sizeIsArea = group.SizeRepresents == SizeRepresents.Area;
				bool showNegative = group.ShowNegativeBubbles;
				double bubbleScale = group.BubbleScale;
				// Size that is mapped to the full bubble diameter. The high value is taken when
				// negative bubbles are shown.
				double maxSize = showNegative ? layout.GetSizeHigh() : layout.GetSizeLow();
				// A bubble whose size equals maxSize gets this pixel diameter before BubbleScale
				// is applied.
				double maxDiameter = par.QuarterPlotSize;
				int lastX = int.MinValue;
				int lastY = int.MinValue;
				int labelOffset = par.MediumGap;
				DataSeriesFormat lastMarker = null;
				DataSeriesFormat.MarkerState defaultState = points.GetSeriesStyle().GetMarker();
				SegmentFlags normalFlags, gapFlags, hiddenFlags;
				// Bubbles are never joined, so every flag is Gap. For lines only blanks can break
				// the line, and only when blanks are not plotted.
				if (bubble)
				{
					normalFlags = SegmentFlags.Gap;
					gapFlags = SegmentFlags.Gap;
					hiddenFlags = SegmentFlags.Gap;
				}
				else
				{
					normalFlags = SegmentFlags.Connected;
					gapFlags = this.BlanksNotPlotted ? SegmentFlags.Gap : SegmentFlags.Connected;
					hiddenFlags = SegmentFlags.Connected;
				}
				SegmentFlags flags = normalFlags;

				// Prepares the marker list for count points in bubble or smooth mode before any
				// entry is added.
				markers.GetMarkerRenderState(count, bubble, smooth);
				dataLabels.Reset(count);
				if (errorBarsOn)
				{
					errorBars.Reset(count);
				}

				for (int i = 0; i < count; i++)
				{
					SortKey2 key = keys.GetItem(i);
					// KindB keys bridge the line, while KindC keys and unrendered blanks use
					// gapFlags. The chosen flags stay pending until the next drawn point and are
					// reset after it.
					if (key.IsKindB())
					{
						flags = hiddenFlags;
					}
					else if (key.IsKindC())
					{
						flags = gapFlags;
					}
					else if (key.IsDefaultKind() && !renderBlanks)
					{
						flags = gapFlags;
					}
					else
					{
						bool addPoint = false;
						bool visible = false;
						double xval = key.GetPrimaryA();
						double yvalue = key.GetSecondaryA();
						int x = categoryAxis.ValueToPosition(xval);
						int y = valueAxis.ValueToPosition(yvalue);
						int markerWidth = 0;
						MarkerStyle markerType = MarkerStyle.None;

						if (bubble)
						{
							markerType = MarkerStyle.Circle;
							if (maxSize > 0d)
							{
								double size = key.GetSecondaryC();
								// With ShowNegativeBubbles a negative size is drawn by its
								// magnitude and flagged Negative. Otherwise a size that is not
								// positive adds no bubble, though the point still gets an error
								// bar below.
								if (size < 0d && showNegative)
								{
									size = Math.Abs(size);
									flags |= SegmentFlags.Negative;
								}
								if (size > 0d)
								{
									addPoint = visible = true;
									// Example: size 5 with maxSize 20 gives 25 percent. With
									// maxDiameter 200, an area-scaled bubble gets diameter 100 and
									// a width-scaled one gets 50. A BubbleScale of 100 then leaves
									// it unchanged.
									double percent = size * 100d / maxSize;
									double diameter = maxDiameter;
									if (sizeIsArea)
									{
										diameter = this.ScaleBubble(diameter, percent);
									}
									else
									{
										diameter = diameter * percent / 100d;
									}
									diameter = this.ScaleBubble(diameter, bubbleScale);
									markerWidth = (int)diameter;
								}
							}
						}
						else
						{
							DataSeriesFormat marker = points.GetVariedStyle(i, false, true, true);
							// A new entry is made only when the pixel position or the varied style
							// object changes. Repeats of the same pixel with the same style are
							// merged, but each still adds an error bar below.
							if (lastX != x || lastY != y || !ReferenceEquals(lastMarker, marker))
							{
								addPoint = true;
								DataSeriesFormat.MarkerState state;
								if (marker != null)
								{
									state = marker.GetMarker();
								}
								else
								{
									state = defaultState;
								}
								int size = state.GetSize();
								// Marker size is given in points and converted to device pixels.
								markerWidth = converter.PointsToPixelsX(size);
								markerType = state.GetActualStyle();
								// Points outside either axis range keep their entry for the line
								// but lose their marker and label.
								visible = categoryAxis.IsInRange(xval, true, true) && valueAxis.IsInRange(yvalue, true, true);
								lastX = x;
								lastY = y;
								lastMarker = marker;
							}
						}

						if (addPoint)
						{
							if (!visible)
							{
								markerType = MarkerStyle.None;
							}
							markers.Add(x, y, markerWidth, markerType, i, flags);
							if (visible)
							{
								DataLabel dataLabel = dataLabels.Create(par, key);
								if (dataLabel != null)
								{
									DataLabelPosition position = dataLabel.Position;
									int dataLabelWidth = dataLabel.GetWidth();
									int dataLabelHeight = dataLabel.GetHeight();
									int dataLabelX = x - dataLabelWidth / 2;
									int dataLabelY = y - dataLabelHeight / 2;
									// Side placements keep half the marker plus the medium gap
									// between the marker center and the label edge. Example: a 10
									// pixel marker with a 4 pixel gap gives distance 9, so a Left
									// label 40 wide starts at x-49.
									int distance = markerWidth / 2 + labelOffset;
									switch (position)
									{
										case DataLabelPosition.Left:
											dataLabelX = x - distance - dataLabelWidth;
											break;
										case DataLabelPosition.Right:
											dataLabelX = x + distance;
											break;
										case DataLabelPosition.Above:
											dataLabelY = y - distance - dataLabelHeight;
											break;
										case DataLabelPosition.Below:
											dataLabelY = y + distance;
											break;
									}
									dataLabels.Add(dataLabel, dataLabelX, dataLabelY);
								}
							}
						}

						if (errorBarsOn)
						{
							this.AddErrorBarPoint(par, i, x, y);
						}
						// Restores normal connection after a drawn point, so a gap or bridge
						// affects only the segment leading into the next point.
						flags = normalFlags;
					}
				}
			}

			/// <summary>
			/// Renders shapes.
			/// </summary>
			/// <param name="par">param</param>
			internal override void OnRenderShapes(ChartRenderState par)
			{
				if (par.Phase != RenderPhase.Rendering)
					return;

				markers.Draw(par);
			}

			/// <summary>
			/// Scales a diameter so that the circle's area is multiplied by percent/100. The pi
			/// terms cancel, leaving 2 × radius × sqrt(percent/100). Example: diameter 100 and
			/// percent 25 give radius 50 and a result of 50. At exactly 100 percent the input is
			/// returned unchanged, fractional part included; otherwise it is first truncated to an
			/// integer.
			/// </summary>
			private double ScaleBubble(double diameter, double percent)
			{
				if (percent != 100d)
				{
					diameter = (int)diameter;
					double radius = diameter / 2d;
					diameter = Math.Sqrt(Math.PI * global::MathUtil.Power(radius, 2d) * percent / 100d / Math.PI) * 2d;
				}
				return diameter;
			}
		}

		/// <summary>
		/// Represents a pie functionality object.
		/// </summary>
		internal class PieRenderer : CategoryRenderer
		{
			/// <summary>
			/// Slice boxes with their angles, one per drawn point, drawn in the Series layer.
			/// </summary>
			private readonly PointLabelLayout.PointLabelLayoutCollection slices;

			/// <summary>
			/// Initializes a new instance of the PieRenderer class.
			/// </summary>
			/// <param name="collection">collection</param>
			internal PieRenderer(SeriesCollection2 collection) :
				base(collection)
			{
				slices = new PointLabelLayout.PointLabelLayoutCollection(this);
			}

			internal PointLabelLayout.PointLabelLayoutCollection Slices { get { return slices; } }

			/// <summary>
			/// Renders calculated values.
			/// </summary>
			/// <param name="par">params</param>
			internal override void OnRenderValues(ChartRenderState par)
			{
				// Splits the plot into slices sized by each value's magnitude relative to the
				// cached value sum, starting from the group's first slice angle. Series explosion
				// shrinks the pie: an explosion of 25 gives factor 0.8, so the radius is 80
				// percent of half the plot width.
				ChartGroup group = this.ChartGroup;
				ChartSeries2 series = this.Series;
				SortKey2.KeyCollection2 keys = this.PointKeys;
				ChartSeries2.SeriesData.DataPoint.DataPointCollection points = this.DataPoints;
				bool renderBlanks = this.RenderZeros;
				IntRect plotArea = par.PlotBounds;
				int centerX = (plotArea.GetLeft() + plotArea.GetRight()) / 2;
				int centerY = (plotArea.GetTop() + plotArea.GetBottom()) / 2;
				// Half the plot width is the largest radius; the plot height is not considered
				// here.
				int maxRadius = global::MathUtil.Abs(centerX - plotArea.GetLeft());

				double explosion = series.Explosion;
				double scaleFactor = 1d;
				double expFactor = explosion * 0.01;
				double slideFactor = scaleFactor + expFactor;
				double factor = 1d / slideFactor;
				int pieSize = (int)(maxRadius * factor);

				int doublePieSize = pieSize * 2;

				int count = keys.GetCount();
				double totalAbsValues = 0d;

				// With a sum that is not positive no slice can get a sweep, so count becomes 0 and
				// nothing is laid out.
				if (count > 0)
				{
					totalAbsValues = this.Model.GetValuesCache().GetSum();
					if (totalAbsValues <= 0d)
						count = 0;
				}

				// The first slice angle is reduced by 90 degrees before use. Example: values 1 and
				// 3 with sum 4 give sweeps of 90 and 270 degrees.
				float startingAngle = (float)(group.FirstSliceAngle - 90d);

				slices.Reset(count);
				dataLabels.Reset(count);

				for (int index = 0; index < count; index++)
				{
					SortKey2 key = keys.GetItem(index);

					if (key.IsKindD() || key.IsDefaultKind() && renderBlanks)
					{
						float sweep = (float)(Math.Abs(key.GetSecondaryA()) / totalAbsValues * 360d);

						int sliceX, sliceY;
						// Per-point explosion percent. A slice that has one is moved outward along
						// the middle of its sweep by that percent of the shrunk radius.
						int pieSizePercentage = points.GetPointStyle(index).GetExplosion().GetValue();

						if (pieSizePercentage > 0)
						{
							double chartPercentage = pieSizePercentage / 100d * factor;
							GetPoints(chartPercentage, maxRadius, startingAngle, sweep, centerX, centerY, out sliceX, out sliceY);
						}
						else
						{
							sliceX = centerX;
							sliceY = centerY;
						}

						int left = sliceX - pieSize;
						int top = sliceY - pieSize;
						// A zero radius yields no slice shape, but the label is still placed.
						if (doublePieSize > 0)
						{
							slices.Add(left, top, doublePieSize, doublePieSize, startingAngle, sweep, index);
						}

						DataLabel dataLabel = dataLabels.Create(par, key);
						if (dataLabel != null)
						{
							int dataLabelWidth = dataLabel.GetWidth();
							int dataLabelHeight = dataLabel.GetHeight();
							// The label goes halfway out along the middle of the slice, which is
							// half of pieSize from the slice's own center, moved if the slice is
							// exploded.
							double labelDistance = 0.5 * factor;
							int markX, markY;
							GetPoints(labelDistance, maxRadius, startingAngle, sweep, sliceX, sliceY, out markX, out markY);
							int dataLabelX = markX - dataLabelWidth / 2;
							int dataLabelY = markY - dataLabelHeight / 2;
							dataLabels.Add(dataLabel, dataLabelX, dataLabelY);
						}

						// Only drawn slices advance the angle, so skipped points leave no empty
						// wedge.
						startingAngle += sweep;
					}
				}
			}

			/// <summary>
			/// Renders shapes.
			/// </summary>
			/// <param name="par">param</param>
			internal override void OnRenderShapes(ChartRenderState par)
			{
				if (par.Layer == SeriesDrawLayer.Markers)
					return;

				if (par.Phase != RenderPhase.Rendering)
					return;

				slices.Draw(par);
			}

			/// <summary>
			/// Returns the point at fraction × radius from the origin, along the middle angle of a
			/// slice. The angle is mirrored (360 minus) and y is subtracted because screen y grows
			/// downward. Example: start 0, sweep 90, fraction 0.5 and radius 100 give angle 315, so
			/// x is origin + 35 and y is origin + 35.
			/// </summary>
			private void GetPoints(double fraction, double radius, double startAngle, double sweep, int originX, int originY, out int x, out int y)
			{
				double distance = fraction * radius;
				double angle = 360d - (startAngle + sweep / 2d);
				double radians = Math.PI * angle / 180d;
				double sin = Math.Sin(radians);
				double cos = Math.Cos(radians);
				x = originX + (int)(distance * cos);
				y = originY - (int)(distance * sin);
			}
		}

		/// <summary>
		/// Base for the radar renderers below. It adds a helper that centers a label on a given
		/// pixel.
		/// </summary>
		internal abstract class LabelledRenderer : CategoryRenderer
		{
			internal LabelledRenderer(SeriesCollection2 collection) :
				base(collection)
			{
			}

			/// <summary>
			/// Does nothing when no label is created for the key.
			/// </summary>
			private void AddDataLabel(ChartRenderState par, SortKey2 key, int x, int y)
			{
				DataLabel dataLabel = dataLabels.Create(par, key);
				if (dataLabel != null)
				{
					int dataLabelWidth = dataLabel.GetWidth();
					int dataLabelHeight = dataLabel.GetHeight();
					int dataLabelX = x - dataLabelWidth / 2;
					int dataLabelY = y - dataLabelHeight / 2;
					dataLabels.Add(dataLabel, dataLabelX, dataLabelY);
				}
			}

			internal class BubbleRenderer : LabelledRenderer
			{
				private DataPointSets.PointSetCollection pointSets;

				internal BubbleRenderer(SeriesCollection2 collection) :
					base(collection)
				{
					pointSets = new DataPointSets.PointSetCollection(this);
				}

				internal DataPointSets.PointSetCollection PointSets { get { return pointSets; } }

				/// <summary>
				/// Every key that is kind D, or any key when zeros are rendered, adds its spoke
				/// point and a centered label. Other keys are skipped without breaking the shape,
				/// and all points form one set that is added after the loop.
				/// </summary>
				internal override void OnRenderValues(ChartRenderState par)
				{
					RenderContext context = par.Renderer;
					AxisLayout.RadarAxisLayout axis = par.GetRadarAxis();
					SortKey2.KeyCollection2 keys = this.PointKeys;
					bool renderZeros = this.RenderZeros;
					int count = keys.GetCount();
					FastList<PixelPoint> points = par.GetPointList(0, count);
					pointSets.Reset(1);
					dataLabels.Reset(count);
					for (int i = 0; i < count; i++)
					{
						SortKey2 key = keys.GetItem(i);
						if (key.IsKindD() || renderZeros)
						{
							int x, y, labelX, labelY;
							double value = key.GetSecondaryA();
							axis.GetSpokeSegment(context, i, value, out x, out y, out labelX, out labelY);
							points.Add(new PixelPoint(x, y));
							this.AddDataLabel(par, key, labelX, labelY);
						}
					}
					pointSets.Add(points);
				}

				internal override void OnRenderShapes(ChartRenderState par)
				{
					if (par.Layer == SeriesDrawLayer.Markers)
						return;

					if (par.Phase != RenderPhase.Rendering)
						return;

					pointSets.Draw(par);
				}
			}

			/// <summary>
			/// Radar line with markers, closed back to the first spoke when every spoke has a key.
			/// </summary>
			internal class RadarLineRenderer : LabelledRenderer
			{
				private readonly MarkerRenderStateS.DataPointMarkerCollection markers;

				internal RadarLineRenderer(SeriesCollection2 collection) :
					base(collection)
				{
					markers = new MarkerRenderStateS.DataPointMarkerCollection(this);
				}

				internal MarkerRenderStateS.DataPointMarkerCollection Markers { get { return markers; } }

				internal override void OnRenderValues(ChartRenderState par)
				{
					RenderContext context = par.Renderer;
					RenderDevice converter = par.DataIsEmpty;
					AxisLayout.RadarAxisLayout axis = par.GetRadarAxis();
					ChartSeries2 series = this.Series;
					SortKey2.KeyCollection2 keys = this.PointKeys;
					ChartSeries2.SeriesData.DataPoint.DataPointCollection points = this.DataPoints;
					bool renderZeros = this.RenderZeros;
					bool smooth = series.Smooth;
					int count = keys.GetCount();
					// When there are as many keys as spokes, one extra pass repeats key 0 so the
					// last segment returns to the start; that pass adds no marker or label.
					// Example: 5 spokes and 5 keys run 6 passes, and the last pass uses index 0.
					bool closeLoop = count == axis.GetSpokeCount();
					if (closeLoop)
					{
						count++;
					}
					DataSeriesFormat.MarkerState defaultState = points.GetSeriesStyle().GetMarker();
					SegmentFlags normalFlags = SegmentFlags.Connected;
					SegmentFlags gapFlags = this.BlanksNotPlotted ? SegmentFlags.Gap : SegmentFlags.Connected;
					SegmentFlags hiddenFlags = SegmentFlags.Connected;
					SegmentFlags flags = normalFlags;
					markers.GetMarkerRenderState(count, false, smooth);
					dataLabels.Reset(count);
					for (int i = 0; i < count; i++)
					{
						bool closing = closeLoop && i == count - 1;
						int index = closing ? 0 : i;
						SortKey2 key = keys.GetItem(index);
						if (key.IsKindB())
						{
							flags = hiddenFlags;
						}
						else if (key.IsKindC())
						{
							flags = gapFlags;
						}
						else if (key.IsDefaultKind() && !renderZeros)
						{
							flags = gapFlags;
						}
						else
						{
							int x, y, labelX, labelY;
							double value = key.GetSecondaryA();
							axis.GetSpokeSegment(context, index, value, out x, out y, out labelX, out labelY);
							int markerWidth;
							MarkerStyle markerType;
							if (closing)
							{
								markerWidth = 0;
								markerType = MarkerStyle.None;
							}
							else
							{
								DataSeriesFormat marker = points.GetVariedStyle(index, false, true, true);
								DataSeriesFormat.MarkerState state;
								if (marker != null)
								{
									state = marker.GetMarker();
								}
								else
								{
									state = defaultState;
								}
								int size = state.GetSize();
								markerWidth = converter.PointsToPixelsX(size);
								markerType = state.GetActualStyle();
								// Values outside the radial axis range keep their line point but
								// lose their marker and label.
								if (axis.IsInRange(value, false, true))
								{
									this.AddDataLabel(par, key, labelX, labelY);
								}
								else
								{
									markerType = MarkerStyle.None;
								}
							}
							// Entries keep the key index, so the closing entry shares index 0 with
							// the first.
							markers.Add(x, y, markerWidth, markerType, index, flags);
							flags = normalFlags;
						}
					}
				}

				internal override void OnRenderShapes(ChartRenderState par)
				{
					if (par.Layer == SeriesDrawLayer.Markers)
						return;

					if (par.Phase != RenderPhase.Rendering)
						return;

					markers.Draw(par);
				}
			}
		}
	}

	/// <summary>
	/// Base for further renderers. Like the CategoryRenderer variants, each variant below draws
	/// nothing and only refreshes visible point label layouts during calculation.
	/// </summary>
	internal abstract class SimpleRenderer : Element
	{
		internal SimpleRenderer(SeriesCollection2 collection) :
			base(collection)
		{
		}

		internal class VariantA : SimpleRenderer
		{
			internal VariantA(SeriesCollection2 collection) :
				base(collection)
			{
			}

			internal override void OnRenderValues(ChartRenderState par)
			{
				this.ResetDataLabelLayouts();
			}

			internal override void OnRenderShapes(ChartRenderState par)
			{
			}
		}

		internal class VariantB : SimpleRenderer
		{
			internal VariantB(SeriesCollection2 collection) :
				base(collection)
			{
			}

			internal override void OnRenderValues(ChartRenderState par)
			{
				this.ResetDataLabelLayouts();
			}

			internal override void OnRenderShapes(ChartRenderState par)
			{
			}
		}

		internal class VariantC : SimpleRenderer
		{
			internal VariantC(SeriesCollection2 collection) :
				base(collection)
			{
			}

			internal override void OnRenderValues(ChartRenderState par)
			{
				this.ResetDataLabelLayouts();
			}

			internal override void OnRenderShapes(ChartRenderState par)
			{
			}
		}

		internal class VariantD : SimpleRenderer
		{
			internal VariantD(SeriesCollection2 collection) :
				base(collection)
			{
			}

			internal override void OnRenderValues(ChartRenderState par)
			{
				this.ResetDataLabelLayouts();
			}

			internal override void OnRenderShapes(ChartRenderState par)
			{
			}
		}

		internal class VariantE : SimpleRenderer
		{
			internal VariantE(SeriesCollection2 collection) :
				base(collection)
			{
			}

			internal override void OnRenderValues(ChartRenderState par)
			{
				this.ResetDataLabelLayouts();
			}

			internal override void OnRenderShapes(ChartRenderState par)
			{
			}
		}

		internal class VariantF : SimpleRenderer
		{
			internal VariantF(SeriesCollection2 collection) :
				base(collection)
			{
			}

			internal override void OnRenderValues(ChartRenderState par)
			{
				this.ResetDataLabelLayouts();
			}

			internal override void OnRenderShapes(ChartRenderState par)
			{
			}
		}
	}

	/// <summary>
	/// Holds the series renderers of a chart group.
	/// </summary>
	internal class SeriesCollection2
	{
		private readonly ChartGroupRenderer groupData;
		private readonly FastList<Element> items;
		/// <summary>
		/// Summary flags over all elements, recomputed by Build. They tell callers whether any
		/// element has X error bars, Y error bars or trend lines to draw.
		/// </summary>
		private bool hasErrorBars;
		private bool hasVerticalErrorBars;
		private bool hasSeriesLines;

		internal SeriesCollection2(ChartGroupRenderer groupData)
		{
			this.groupData = groupData;
			this.items = new FastList<Element>();
		}

		internal Element this[int index] { get { return items.GetItem(index); } }

		internal ChartGroup ChartGroup { get { return this.GroupData.GetChartGroup(); } }

		internal ChartGroupRenderer GroupData { get { return groupData; } }

		internal ChartGroupType GroupType { get { return this.GroupData.GetPlotType(); } }

		internal ChartLayout.SeriesLayout SeriesLayout { get { return this.GroupData.GetSeriesLayout(); } }

		internal int Count { get { return items.GetCount(); } }

		internal bool HasItems { get { return this.Count > 0; } }

		internal ChartLayout Layout { get { return this.GroupData.GetSeriesLayout().GetLayout(); } }

		internal bool HasErrorBars { get { return hasErrorBars; } }

		internal bool HasVerticalErrorBars { get { return hasVerticalErrorBars; } }

		internal bool HasSeriesLines { get { return hasSeriesLines; } }

		/// <summary>
		/// Rebuilds the element list from the series models. Each model gets an element from the
		/// group renderer's factory, and the element is initialized before its error bar and trend
		/// line flags are read. Pie and BopPop groups stop after the first series.
		/// </summary>
		internal void Build()
		{
			items.RemoveAll();
			hasErrorBars = hasVerticalErrorBars = false;
			hasSeriesLines = false;
			bool firstSeriesOnly = false;
			ChartGroupType groupType = this.GroupType;
			if (groupType == ChartGroupType.Pie || groupType == ChartGroupType.BopPop)
			{
				firstSeriesOnly = true;
			}
			ChartLayout.DataSeries.DataSeriesList seriesList = this.SeriesLayout.GetSeriesList();
			int count = seriesList.GetCount();
			for (int i = 0; i < count; i++)
			{
				ChartLayout.DataSeries seriesModel = seriesList[i];
				Element element = this.GroupData.CreateSeriesRenderer();
				element.Initialize(seriesModel);
				// ErrorBars.Layer decides the flag: sets on the X layer raise hasErrorBars, and
				// sets on the Y layer raise hasVerticalErrorBars.
				if (element.HasErrorBars)
				{
					if (element.ErrorBarGroup.HasErrorBarLayer)
					{
						hasErrorBars = true;
					}
					if (element.ErrorBarGroup.HasVerticalErrorBarLayer)
					{
						hasVerticalErrorBars = true;
					}
				}
				if (element.HasSeriesLines)
				{
					hasSeriesLines = true;
				}
				items.Add(element);
				if (firstSeriesOnly)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Runs each element's calculation in list order.
		/// </summary>
		internal void Calculate(ChartRenderState par)
		{
			for (int count = items.GetCount(), i = 0; i < count; i++)
			{
				items.GetItem(i).Calculate(par);
			}
		}

		internal void Render(ChartRenderState par, SeriesDrawLayer layer)
		{
			// Sets the layer on the shared state first, because element rendering switches on
			// par.Layer to decide what to draw.
			par.SetLayer(layer);
			for (int count = items.GetCount(), i = 0; i < count; i++)
			{
				items.GetItem(i).Render(par);
			}
		}
	}

	/// <summary>
	/// A data label of a single data point.
	/// </summary>
	internal class DataLabel : DataLabelDrawObject
	{
		/// <summary>
		/// The owning collection, through which the label reaches the chart renderer.
		/// </summary>
		private readonly DataLabelCollection owner;
		private ChartSeries2.DataLabelBase source;
		/// <summary>
		/// Point index from Attach. Painting uses it to find the point's own label format.
		/// </summary>
		private int index;

		internal DataLabel(DataLabelCollection owner)
		{
			this.owner = owner;
		}

		internal ChartSeries2.DataLabelBase Source { get { return source; } }

		internal DataLabelPosition Position { get { return this.Source.GetPosition(false); } }

		/// <summary>
		/// Places the label at its computed top-left corner, then adds any manual offset stored as
		/// a fraction of the chart size. Example: XFactor 0.1 on a chart 500 wide moves the label
		/// 50 pixels right, or 50 pixels left when flipX is set. The result is clamped into the
		/// renderer's bounds.
		/// </summary>
		internal void Place(int x, int y, bool flipX, bool flipY)
		{
			ChartRenderer renderer = this.ChartRenderer;
			ElementLayout layout = this.Source.GetLayout();
			if (layout.Position != ChartElementPosition.Automatic)
			{
				double left = layout.XFactor;
				double top = layout.YFactor;
				if (flipX)
				{
					left = -left;
				}
				if (flipY)
				{
					top = -top;
				}
				x += (int)(left * renderer.Width);
				y += (int)(top * renderer.Height);
			}
			this.SetX(x);
			this.SetY(y);
			renderer.ClampToBounds(this);
		}

		/// <summary>
		/// Must be called before Position or Place, because both read the source.
		/// </summary>
		internal void Attach(ChartSeries2.DataLabelBase source, int index)
		{
			this.source = source;
			this.index = index;
		}

		protected override ChartElementKind SelectionKind { get { return (ChartElementKind)5; } }

		private ChartRenderer ChartRenderer { get { return owner.ChartRenderer; } }

		private int Index { get { return index; } }

		internal class DataLabelCollection
		{
			private readonly Element owner;
			private readonly FastList<DataLabel> labels;

			internal DataLabelCollection(Element owner)
			{
				this.owner = owner;
				this.labels = new FastList<DataLabel>();
			}

			internal ChartRenderer ChartRenderer { get { return this.Owner.ChartRenderer; } }

			internal int Count { get { return labels.GetCount(); } }

			/// <summary>
			/// Empties the list and reserves room for the expected number of labels.
			/// </summary>
			internal void Reset(int capacity)
			{
				this.Clear();
				labels.EnsureCapacity(capacity);
			}

			internal DataLabel Create(ChartRenderState par, SortKey2 key)
			{
				// The key's primary C value, truncated to int, is the point index used to look up
				// the label.
				return this.Create(par, (int)key.GetPrimaryC());
			}

			internal DataLabel Create(ChartRenderState par, int index)
			{
				// Returns a sized label ready to place, or null when the point has no visible
				// effective label or the label would have neither text nor a text frame. Deleted
				// labels get text built from the format, with an optional fill color. Labels with
				// custom text use a text frame, and all others use their plain text.
				DataLabel dataLabel = null;
				ChartSeries2.SeriesData.DataPoint.DataPointCollection points = this.Owner.DataPoints;
				ChartSeries2.DataLabelBase source = points.GetEffectiveLabel(index);
				if (source != null && source.IsVisible())
				{
					// Refreshes the source's layout before Place reads its offsets.
					source.GetLayout().CheckLayout();
					DataLabelFormat format = source.GetFormat();
					ITextFrame textFrame = null;
					string text = null;
					Color color = Colors.Empty;
					if (source.IsDeleted)
					{
						text = points.BuildLabelText(format, index, out color);
					}
					else if (source.HasCustomText)
					{
						textFrame = source.CreateTextFrame();
					}
					else
					{
						text = source.GetText(false);
					}
					if (!string.IsNullOrEmpty(text) || textFrame != null)
					{
						dataLabel = new DataLabel(this);
						dataLabel.Attach(source, index);
						RenderContext context = par.Renderer;
						ScanContext fonts = par.Resources;
						int rotation = source.GetTextRotation();
						// As the V0 copy has it: the width limit is 18% of the chart height (MaxTitleHeight)
						// and the height limit half the chart width (MaxTitleWidth).
						int maxWidth = par.MaxTitleHeight;
						int maxHeight = par.MaxTitleWidth;
						if (textFrame != null)
						{
							dataLabel.Init(context, fonts, textFrame, rotation, maxWidth, maxHeight, TextFormatFlags.WordWrap);
						}
						else
						{
							IFont font = format.Font;
							dataLabel.Init(context, fonts, font, text, rotation, maxWidth, maxHeight, TextFormatFlags.WordWrap);
							// An empty color means no fill override.
							if (!color.IsEmpty)
							{
								dataLabel.SetFillColor(color);
							}
						}
					}
				}
				return dataLabel;
			}

			internal void Add(DataLabel dataLabel, int x, int y)
			{
				this.Add(dataLabel, x, y, false, false);
			}

			/// <summary>
			/// Places the label first and stores it only then, so every stored label already has
			/// its final position.
			/// </summary>
			internal void Add(DataLabel dataLabel, int x, int y, bool flipX, bool flipY)
			{
				dataLabel.Place(x, y, flipX, flipY);
				labels.Add(dataLabel);
			}

			/// <summary>
			/// Paints labels in the order they were added. Each uses its point's own label format
			/// when there is one, otherwise the series-wide label format; when neither exists, fill
			/// and line are null.
			/// </summary>
			internal void Render(ChartRenderState par)
			{
				int count = this.Count;
				if (count > 0)
				{
					ChartSeries2.SeriesData.DataPoint.DataPointCollection points = owner.DataPoints;
					IChartFormat defaultFormat = points.GetLabelsChartFormat();
					IFillFormat defaultFill = defaultFormat != null ? defaultFormat.Fill : null;
					ILineFormat defaultLine = defaultFormat != null ? defaultFormat.Line : null;
					for (int i = 0; i < count; i++)
					{
						DataLabel dataLabel = labels.GetItem(i);
						IFillFormat fill;
						ILineFormat line;
						IChartFormat format = points.GetPointLabelFormat(dataLabel.Index);
						if (format != null)
						{
							fill = format.Fill;
							line = format.Line;
						}
						else
						{
							fill = defaultFill;
							line = defaultLine;
						}
						dataLabel.Paint(par, fill, line);
					}
				}
			}

			private Element Owner { get { return owner; } }

			private void Clear()
			{
				labels.RemoveAll();
			}
		}
	}

	/// <summary>
	/// The error bars of one error bar set of a series.
	/// </summary>
	internal class ErrorBars
	{
		private readonly ErrorBarCollection owner;
		/// <summary>
		/// Segments in pixel coordinates, each running from (x1, y1) to (x2, y2).
		/// </summary>
		private readonly IntBounds.BoundsList bounds;
		private ChartLayout.DataSeries.ErrorBarSet errorBarSet;
		private SeriesDrawLayer layer;
		private bool vertical;
		private bool horizontalChart;
		/// <summary>
		/// The last segment seen, used to drop exact repeats. Reset sets these to int.MinValue.
		/// </summary>
		private int lastX1;
		private int lastY1;
		private int lastX2;
		private int lastY2;

		internal ErrorBars(ErrorBarCollection owner)
		{
			this.owner = owner;
			this.bounds = new IntBounds.BoundsList();
		}

		internal int Count { get { return bounds.Count; } }

		internal SeriesDrawLayer Layer { get { return layer; } }

		private ChartSeries2.ErrorBar2 ErrorBar { get { return errorBarSet.GetErrorBar(); } }

		private Element Owner { get { return owner.Owner; } }

		/// <summary>
		/// Derives the direction from the error bar side: Y sides are vertical, X sides are not.
		/// Vertical bars on a chart that is not horizontal go to the YErrorBars layer. All others,
		/// including vertical bars on horizontal charts, use XErrorBars.
		/// </summary>
		private void Initialize(ChartLayout.DataSeries.ErrorBarSet errorBarSet)
		{
			this.errorBarSet = errorBarSet;
			ErrorBarSide kind = errorBarSet.GetErrorBar().GetSide();
			if (kind == ErrorBarSide.XPlus || kind == ErrorBarSide.XMinus)
			{
				this.vertical = false;
			}
			else if (kind == ErrorBarSide.YPlus || kind == ErrorBarSide.YMinus)
			{
				this.vertical = true;
			}
			this.horizontalChart = this.Owner.ChartGroup.IsHorizontal();
			if (this.vertical && !this.horizontalChart)
			{
				layer = SeriesDrawLayer.YErrorBars;
				return;
			}
			layer = SeriesDrawLayer.XErrorBars;
		}

		/// <summary>
		/// Replaces the value-direction coordinates of the point's pixel with the pixels of the low
		/// and high ends, giving a segment through the point. For horizontal charts x and y are
		/// swapped to match the transposed axes. Points whose state is not Plotted add nothing.
		/// </summary>
		private void AddPoint(ChartRenderState par, int index, int x, int y)
		{
			double low, high;
			PointValueState status;
			errorBarSet.GetPoint(index, out low, out high, out status);
			if (status == PointValueState.Plotted)
			{
				int x2 = x;
				int y2 = y;
				if (this.vertical)
				{
					y = par.ValueToPixel(low);
					y2 = par.ValueToPixel(high);
				}
				else
				{
					x = par.CategoryToPixel(low);
					x2 = par.CategoryToPixel(high);
				}
				if (this.horizontalChart)
				{
					int swap = x;
					x = y;
					y = swap;
					swap = x2;
					x2 = y2;
					y2 = swap;
				}
				// Consecutive identical segments are stored once, and the last values are updated
				// either way.
				if (this.lastX1 != x || this.lastY1 != y || this.lastX2 != x2 || this.lastY2 != y2)
				{
					bounds.Add(x, y, x2, y2);
				}
				this.lastX1 = x;
				this.lastY1 = y;
				this.lastX2 = x2;
				this.lastY2 = y2;
			}
		}

		internal void Render(ChartRenderState par)
		{
			// Draws only in its own layer. Cap-ended bars are drawn by DrawExtended with the large
			// gap, and all others are drawn as plain segments.
			if (par.Layer == this.Layer)
			{
				RenderContext context = par.Renderer;
				ChartSeries2.ErrorBar2 errorBar = this.ErrorBar;
				RenderPen pen = par.CreatePen((IChartFormat)errorBar.GetFormat());
				if (errorBar.GetEndStyle() == EndStyleCap.Cap)
				{
					bounds.DrawExtended(context, pen, par.LargeGap);
					return;
				}
				bounds.Draw(context, pen);
			}
		}

		/// <summary>
		/// Called at the start of each calculation. Resetting the last segment also makes sure the
		/// first new segment is always stored.
		/// </summary>
		private void Reset(int capacity)
		{
			bounds.SetCapacity(capacity);
			this.lastX1 = int.MinValue;
			this.lastY1 = int.MinValue;
			this.lastX2 = int.MinValue;
			this.lastY2 = int.MinValue;
		}

		internal class ErrorBarCollection
		{
			private readonly Element owner;
			private readonly FastList<ErrorBars> items;
			private bool hasErrorBarLayer;
			private bool hasVerticalErrorBarLayer;

			internal ErrorBarCollection(Element owner)
			{
				this.owner = owner;
				this.items = new FastList<ErrorBars>();
			}

			internal int Count { get { return items.GetCount(); } }

			internal FastList<ErrorBars> Items { get { return items; } }

			internal ChartLayout.DataSeries Model { get { return owner.Model; } }

			internal Element Owner { get { return owner; } }

			internal bool HasErrorBarLayer { get { return hasErrorBarLayer; } }

			internal bool HasVerticalErrorBarLayer { get { return hasVerticalErrorBarLayer; } }

			/// <summary>
			/// Creates one ErrorBars per set in the model and records which layers the sets use.
			/// </summary>
			internal void Build()
			{
				hasErrorBarLayer = hasVerticalErrorBarLayer = false;
				ChartLayout.DataSeries.ErrorBarSet.ErrorBarList list = this.Model.GetErrorBars();
				int count = list.GetCount();
				for (int i = 0; i < count; i++)
				{
					ChartLayout.DataSeries.ErrorBarSet errorBarSet = list[i];
					ErrorBars errorBars = new ErrorBars(this);
					errorBars.Initialize(errorBarSet);
					switch (errorBars.Layer)
					{
						case SeriesDrawLayer.XErrorBars:
							hasErrorBarLayer = true;
							break;
						case SeriesDrawLayer.YErrorBars:
							hasVerticalErrorBarLayer = true;
							break;
					}
					items.Add(errorBars);
				}
			}

			/// <summary>
			/// Each set receives every point and works out its own segment from it.
			/// </summary>
			internal void AddPoint(ChartRenderState par, int index, int x, int y)
			{
				for (int count = this.Count, i = 0; i < count; i++)
				{
					items.GetItem(i).AddPoint(par, index, x, y);
				}
			}

			internal void Render(ChartRenderState par)
			{
				for (int count = this.Count, i = 0; i < count; i++)
				{
					items.GetItem(i).Render(par);
				}
			}

			internal void Reset(int capacity)
			{
				for (int count = this.Count, i = 0; i < count; i++)
				{
					items.GetItem(i).Reset(capacity);
				}
			}
		}
	}

	/// <summary>
	/// A trend line of a series with its optional label.
	/// </summary>
	internal class SeriesLine
	{
		private readonly SeriesLineCollection owner;
		private ChartLayout.DataSeries.TrendlineModel model;
		private SeriesLineLabel label;
		/// <summary>
		/// The axes and curve exist only during Calculate; the finally block clears them again.
		/// </summary>
		private AxisLayout categoryAxis;
		private AxisLayout valueAxis;
		private Matrix curve;
		/// <summary>
		/// Final pixel polyline. It is null when fewer than two distinct pixels result.
		/// </summary>
		private PixelPoint[] points;
		/// <summary>
		/// Category value of the last valid curve point. Label placement falls back to it for the
		/// line's end.
		/// </summary>
		private double lastX;
		private bool swapAxes;
		private bool useCategoryCenter;

		internal SeriesLine(SeriesLineCollection owner)
		{
			this.owner = owner;
		}

		internal ChartRenderer ChartRenderer { get { return owner.ChartRenderer; } }

		private bool HasLabel { get { return label != null; } }

		private bool HasPoints { get { return this.points != null && this.points.Length != 0; } }

		private Element Owner { get { return owner.Owner; } }

		private ChartSeries2.Trendline Trendline { get { return this.Model.GetTrendline(); } }

		private ChartLayout.DataSeries.TrendlineModel Model { get { return model; } }

		/// <summary>
		/// Converts a curve row to pixels. A row with a NaN coordinate, or with values the axes
		/// reject, returns false with (0, 0). When the model asks for it, x is moved to the series'
		/// category center, and horizontal groups swap x and y.
		/// </summary>
		private bool TryGetPoint(int index, out int x, out int y)
		{
			double xValue = curve[index, 0];
			double yValue = curve[index, 1];
			if (!double.IsNaN(xValue) && !double.IsNaN(yValue))
			{
				if (this.useCategoryCenter)
				{
					xValue = this.Owner.GetCategoryCenter(xValue);
				}
				if (categoryAxis.IsValidValue(xValue) && valueAxis.IsValidValue(yValue))
				{
					this.lastX = xValue;
					x = categoryAxis.ValueToPosition(xValue);
					y = valueAxis.ValueToPosition(yValue);
					if (this.swapAxes)
					{
						int swap = x;
						x = y;
						y = swap;
					}
					return true;
				}
			}
			x = y = 0;
			return false;
		}

		private void Initialize(ChartLayout.DataSeries.TrendlineModel model)
		{
			this.model = model;
		}

		/// <summary>
		/// Samples the trend curve into a pixel polyline and, when the label is shown, builds it
		/// and places it near the end of the curve. The matrix pool is pushed first and popped in
		/// finally, so every curve taken from GetCurve is released even on failure.
		/// </summary>
		private void Calculate(ChartRenderState par)
		{
			par.MatrixPool.Push();
			try
			{
				ChartSeries2.Trendline trendline = this.Trendline;
				ChartRenderer renderer = this.ChartRenderer;
				ChartLayout layout = this.Owner.Layout;
				Element element = this.Owner;
				RenderContext context = par.Renderer;
				RenderDevice converter = par.DataIsEmpty;
				ScanContext fonts = par.Resources;
				categoryAxis = par.GetAxis(AxisType.Category);
				valueAxis = par.GetAxis(AxisType.Value);
				this.useCategoryCenter = model.UsesCategoryCenter;
				this.swapAxes = this.Owner.ChartGroup.IsHorizontal();
				// Two samples are enough for straight lines; smooth curves get one sample per
				// pixel of span.
				int pointCount = 2;
				double minX = this.Model.GetStart();
				double maxX = this.Model.GetEnd();
				double fromX = minX;
				double toX = maxX;
				int count;
				FastList<PixelPoint> list;
				int lastPixelX, lastPixelY;
				if (this.Model.IsSmooth())
				{
					double start = this.Model.GetScaledStart();
					double end = this.Model.GetScaledEnd();
					// On a log category axis the range is clamped first, and the clamped ends
					// replace the scaled start and end.
					if (categoryAxis.IsLogAxis())
					{
						categoryAxis.ClampScaleRange(ref fromX, ref toX);
						start = fromX;
						end = toX;
					}
					int startPixel = categoryAxis.ValueToPosition(start);
					int span = global::MathUtil.Abs(categoryAxis.ValueToPosition(end) - startPixel);
					int pixels = Math.Max(0, span);
					// Up to 144 dpi there is one sample per device pixel; above that the pixel
					// span is converted to points. Example: a 300 pixel span at 96 dpi gives 300
					// samples, and at least 2 are always used.
					if (context.GetDpiX() <= 144d)
					{
						pointCount = pixels;
					}
					else
					{
						pointCount = (int)converter.PixelsToPointsX(pixels);
					}
					pointCount = Math.Max(pointCount, 2);
				}
				// The curve spans fromX to toX, which are the model's start and end unless a log
				// axis clamped them. The scaled start and end only set the sample count.
				curve = this.Model.GetCurve(par.MatrixPool, pointCount, fromX, toX);
				count = curve.Rows;
				list = par.GetPointList(0, count);
				lastPixelX = int.MinValue;
				lastPixelY = int.MinValue;
				// Invalid rows are skipped and consecutive identical pixels merged, so the
				// polyline has no zero-length segments.
				for (int i = 0; i < count; i++)
				{
					int x, y;
					if (this.TryGetPoint(i, out x, out y))
					{
						if (lastPixelX != x || lastPixelY != y)
						{
							list.Add(new PixelPoint(x, y));
						}
						lastPixelX = x;
						lastPixelY = y;
					}
				}
				if (list.GetCount() > 1)
				{
					this.points = list.ToArray();
					bool hasLabel = false;
					if (this.Model.ShowsLabel())
					{
						ChartSeries2.DataLabelBase source = trendline.GetLabel();
						if (source != null && source.IsVisible())
						{
							source.GetLayout().CheckLayout();
							Color color;
							DataLabelFormat format = source.GetFormat();
							string text;
							// Deleted label formats get text built by the model, possibly with a
							// fill color; otherwise the source text is used as is.
							if (format.IsDeleted())
							{
								text = this.Model.GetLabelText(format, out color);
							}
							else
							{
								text = source.GetText(false);
								color = Colors.Empty;
							}
							if (!string.IsNullOrEmpty(text))
							{
								hasLabel = true;
								// The label object is kept between calculations and only attached
								// to the current source again.
								if (label == null)
								{
									label = new SeriesLineLabel(this);
								}
								label.Attach(source);
								IFont font = format.Font;
								IntRect plotArea = par.PlotBounds;
								int top = plotArea.GetTop();
								int width = plotArea.GetWidth();
								int height = plotArea.GetHeight();
								int bottom = plotArea.GetBottom();
								int rotation = source.GetTextRotation();
								// The label size is limited by the plot area's width and height.
								label.Init(context, fonts, font, text, rotation, width, height, TextFormatFlags.WordWrap);
								if (!color.IsEmpty)
								{
									label.SetFillColor(color);
								}
								// Finds the line's end for the label by evaluating a two-point
								// curve from the start to the category center of the end. If that
								// end is invalid, the category center of the last valid x is used
								// instead.
								double fromValue = minX;
								double toValue = element.GetCategoryCenter(maxX);
								curve = this.Model.GetCurve(par.MatrixPool, 2, fromValue, toValue);
								int endX, endY;
								if (!this.TryGetPoint(1, out endX, out endY))
								{
									toValue = element.GetCategoryCenter(this.lastX);
									curve = this.Model.GetCurve(par.MatrixPool, 2, fromValue, toValue);
									this.TryGetPoint(1, out endX, out endY);
								}
								int gap = par.LargeGap;
								int labelWidth = label.GetWidth();
								int labelHeight = label.GetHeight();
								// The label sits left of the end point by the large gap and is
								// vertically centered on it. It is then kept below the plot top
								// plus the gap and above the plot bottom. Example: end (400, 100),
								// gap 6 and a label 80 by 20 give x 314 and y 90.
								int labelX = endX - gap - labelWidth;
								int labelY = endY - labelHeight / 2;
								labelY = Math.Max(labelY, top + gap);
								if (labelY + labelHeight > bottom)
								{
									labelY = bottom - labelHeight;
								}
								label.SetX(labelX);
								label.SetY(labelY);
								renderer.ClampToBounds(label);
								// Manual layout offsets are applied after the automatic placement,
								// as fractions of the chart size, and the label is clamped again.
								ElementLayout manualLayout = source.GetLayout();
								if (manualLayout.Position != ChartElementPosition.Automatic)
								{
									double offsetLeft = manualLayout.XFactor;
									double offsetTop = manualLayout.YFactor;
									label.SetX(label.GetX() + (int)(offsetLeft * renderer.Width));
									label.SetY(label.GetY() + (int)(offsetTop * renderer.Height));
									renderer.ClampToBounds(label);
								}
							}
						}
					}
					// A line with no drawable label drops its label object, so DrawLabel skips it.
					if (!hasLabel)
					{
						label = null;
						return;
					}
				}
				else
				{
					this.points = null;
				}
			}
			finally
			{
				categoryAxis = null;
				valueAxis = null;
				curve = null;
				par.MatrixPool.Pop();
			}
		}

		/// <summary>
		/// Draws the stored polyline with the trend line's line format. Lines with no points draw
		/// nothing.
		/// </summary>
		private void DrawLine(ChartRenderState par)
		{
			if (this.HasPoints)
			{
				RenderContext context = par.Renderer;
				RenderPen pen = par.CreatePen(this.Trendline.Format.Line, 1584f, PenLineCap.Flat, LineJoinStyle.Round);
				context.DrawPointRange(pen, this.points, 0, this.points.Length);
			}
		}

		/// <summary>
		/// Paints the label with the fill and line of the trend line's data label format, only when
		/// a label was built.
		/// </summary>
		private void DrawLabel(ChartRenderState par)
		{
			if (this.HasLabel)
			{
				IChartFormat format = this.Trendline.DataLabel.Format;
				label.Paint(par, format.Fill, format.Line);
			}
		}

		internal class SeriesLineCollection
		{
			private readonly Element owner;
			private readonly FastList<SeriesLine> items;

			internal SeriesLineCollection(Element owner)
			{
				this.owner = owner;
				this.items = new FastList<SeriesLine>();
			}

			internal ChartRenderer ChartRenderer { get { return this.Owner.ChartRenderer; } }

			internal int Count { get { return items.GetCount(); } }

			internal ChartLayout.DataSeries Model { get { return owner.Model; } }

			internal Element Owner { get { return owner; } }

			internal void Build()
			{
				// Only trend line models that have a fit get a SeriesLine.
				ChartLayout.DataSeries.TrendlineModel.TrendlineList list = this.Model.GetTrendlines();
				for (int count = list.GetCount(), i = 0; i < count; i++)
				{
					ChartLayout.DataSeries.TrendlineModel trendlineModel = list[i];
					if (trendlineModel.HasFit())
					{
						SeriesLine line = new SeriesLine(this);
						line.Initialize(trendlineModel);
						items.Add(line);
					}
				}
			}

			internal void Calculate(ChartRenderState par)
			{
				for (int count = this.Count, i = 0; i < count; i++)
				{
					items.GetItem(i).Calculate(par);
				}
			}

			internal void RenderLines(ChartRenderState par)
			{
				for (int count = this.Count, i = 0; i < count; i++)
				{
					items.GetItem(i).DrawLine(par);
				}
			}

			internal void RenderLabels(ChartRenderState par)
			{
				for (int count = this.Count, i = 0; i < count; i++)
				{
					items.GetItem(i).DrawLabel(par);
				}
			}
		}

		/// <summary>
		/// Text object for a trend line's label. SeriesLine.Calculate places it, and it is painted
		/// in the SeriesLineLabels layer.
		/// </summary>
		private class SeriesLineLabel : DataLabelDrawObject
		{
			private readonly SeriesLine owner;
			private ChartSeries2.DataLabelBase source;

			internal SeriesLineLabel(SeriesLine owner)
			{
				this.owner = owner;
			}

			internal void Attach(ChartSeries2.DataLabelBase source)
			{
				this.source = source;
			}

			protected override ChartElementKind SelectionKind { get { return (ChartElementKind)25; } }

			private ChartRenderer ChartRenderer { get { return owner.ChartRenderer; } }

			private ChartSeries2.DataLabelBase Source { get { return source; } }
		}
	}
}
