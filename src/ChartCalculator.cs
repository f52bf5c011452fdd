/// <summary>
/// Computes everything a chart needs to draw its data, and computes it lazily: stacked and percent
/// values, data ranges per chart group and per axis group, drop/hi-lo line and up/down bar helper
/// points, error bars, trendlines, smoothing samples and legend entries. The constructor builds
/// chart groups, which wrap their series, and then the two axis groups, which scan those chart
/// groups. It builds a legend entry list only when the chart has a legend. The first getter called
/// with calculate set to true runs one pass through a shared CalculationContext, in this order:
/// chart-group ranges, axis-group merging and sharing, time scales, legend entries. The context
/// carries the current chart group, axis group and series, running min/max values, log bases and
/// two pools that each step opens and closes.
/// </summary>
internal class ChartCalculator
{
	private readonly sg_쾶 chart;
	private readonly ChartCalculator.ChartGroup.ChartGroupList chartGroups;
	private readonly ChartCalculator.AxisGroup.AxisGroupList axisGroups;
	private readonly ChartCalculator.Legend.Entry.EntryList legendEntries;
	private bool calculated;

	internal ChartCalculator(sg_쾶 chart)
	{
		// The chart is only read here; every nested list reaches it back through its calculator.
		this.chart = chart;
		this.chartGroups = new ChartCalculator.ChartGroup.ChartGroupList(this);
		this.axisGroups = new ChartCalculator.AxisGroup.AxisGroupList(this);
		// Chart groups must be initialized first, because AxisGroup.Initialize reads each chart
		// group's series list and point counts.
		this.chartGroups.Initialize();
		this.axisGroups.Initialize();
		// Without a legend the entry list stays null, so GetLegendEntries returns null and
		// EnsureCalculated skips the legend step.
		if (this.chart.get_HasLegend())
		{
			this.legendEntries = new ChartCalculator.Legend.Entry.EntryList(this);
		}
		else
		{
			this.legendEntries = null;
		}
		// Nothing is calculated here; calculation waits for the first getter call that passes
		// calculate as true.
		this.calculated = false;
	}

	/// <summary>
	/// Only indices 0 and 1 exist, because AxisGroupList.Initialize creates exactly two groups.
	/// Passing calculate as false returns the group without forcing ranges to be computed.
	/// </summary>
	internal ChartCalculator.AxisGroup GetAxisGroup(int index, bool calculate)
	{
		this.EnsureCalculated(calculate);
		return this.axisGroups[index];
	}

	internal ChartCalculator.ChartGroup GetChartGroup(int index, bool calculate)
	{
		this.EnsureCalculated(calculate);
		return this.chartGroups[index];
	}

	internal ChartCalculator.Legend.Entry.EntryList GetLegendEntries(bool calculate)
	{
		this.EnsureCalculated(calculate);
		return this.legendEntries;
	}

	/// <summary>
	/// Runs the whole calculation at most once per instance; later calls return at once, whatever
	/// their flag.
	/// </summary>
	private void EnsureCalculated(bool calculate)
	{
		if (calculate && !this.calculated)
		{
			// The flag is set before any work starts. CalculationContext.BeginChartGroup calls
			// ChartGroup.GetAxisGroup, which calls back into this method with calculate set to
			// true, and the flag ends that re-entry. An exception part way through also leaves the
			// flag set, so the calculation is not retried.
			this.calculated = true;
			// One context is shared by all steps, so its pools and its current chart group, axis
			// group and series persist from one step to the next.
			ChartCalculator.CalculationContext context = new ChartCalculator.CalculationContext();
			this.chartGroups.CalculateRanges(context);
			// Axis-group ranges are the union of the chart-group ranges just computed, so this
			// call must follow the chart-group step.
			this.axisGroups.CalculateRanges(context);
			// The time scales read the merged category range of each axis group, so they run after
			// both range steps.
			this.axisGroups.ApplyTimeScales(context);
			if (this.legendEntries != null)
			{
				this.legendEntries.Build(context);
			}
		}
	}

	private sg_쾶 GetChart()
	{
		return this.chart;
	}

	private ChartCalculator.ChartGroup.ChartGroupList GetChartGroups()
	{
		return this.chartGroups;
	}

	/// <summary>
	/// Describes one of the two axis groups (index 0 or 1): the data sources, number formats,
	/// optional time scale and merged ranges of every chart group whose 쁪() equals its index.
	/// </summary>
	internal class AxisGroup
	{
		private readonly ChartCalculator.AxisGroup.AxisGroupList owner;
		private readonly int index;
		/// <summary>
		/// The first x-value source found among series of groups where 뽭() is true; when it is
		/// non-null, HasXValues is true and it sets the category number format.
		/// </summary>
		private sg_트 xValuesSource;
		private sg_트 valuesSource;
		private sg_트 categoriesSource;
		/// <summary>
		/// Set to null in Initialize when a category source is picked, and not assigned anywhere
		/// else in this class.
		/// </summary>
		private sg_웑.tq categoryData;
		private sg_씃 categoryFormat;
		private sg_씃 valueFormat;
		private sg_씃 seriesFormat;
		private sg_퉶 timeScale;
		private double valueMax;
		private double valueMin;
		private double categoryMax;
		private double categoryMin;
		/// <summary>
		/// Taken from 쁟() of the chart groups in CalculateRanges; when several chart groups share
		/// this axis, the last one wins.
		/// </summary>
		private double groupSetting;
		private bool multiLevelCategories;
		private bool hasRanges;
		private int maxPointCount;
		private int categoryLevelCount;
		/// <summary>
		/// Index of the axis group that this one shares category or value ranges with, or -1 for
		/// none; set by AxisGroupList.LinkSharedAxis.
		/// </summary>
		private int sharedCategoryAxisGroup;
		private int sharedValueAxisGroup;

		internal AxisGroup(ChartCalculator.AxisGroup.AxisGroupList owner, int index)
		{
			this.owner = owner;
			this.index = index;
		}

		internal int GetIndex()
		{
			return this.index;
		}

		internal double GetGroupSetting()
		{
			return this.groupSetting;
		}

		internal ChartCalculator.ChartGroup.ChartGroupList GetChartGroups()
		{
			return this.owner.GetCalculator().GetChartGroups();
		}

		internal sg_쾶 GetChart()
		{
			return this.owner.GetChart();
		}

		internal sg_트 GetCategoriesSource()
		{
			return this.categoriesSource;
		}

		internal sg_웑.tq GetCategoryData()
		{
			return this.categoryData;
		}

		/// <summary>
		/// Returns 0 when there is no category source, for example when every series on this axis
		/// belongs to a group where 뽭() is true.
		/// </summary>
		internal int GetCategoryCount()
		{
			if (this.GetCategoriesSource() == null)
			{
				return 0;
			}
			return this.GetCategoriesSource().뽭();
		}

		internal double GetCategoryMax()
		{
			return this.categoryMax;
		}

		internal int GetCategoryMaxIndex()
		{
			// Clamped before the cast so the rounded value fits in an int. Math.Round rounds
			// halves to even, so a categoryMax of 3.6 gives 4 and 2.5 gives 2.
			return (int)System.Math.Round(System.Math.Min(2147483646.0, this.categoryMax));
		}

		internal double GetCategoryMin()
		{
			return this.categoryMin;
		}

		internal double GetValueMax()
		{
			return this.valueMax;
		}

		internal double GetValueMin()
		{
			return this.valueMin;
		}

		internal sg_퉶 GetTimeScale()
		{
			return this.timeScale;
		}

		internal bool HasRanges()
		{
			return this.hasRanges;
		}

		internal bool HasTimeScale()
		{
			return this.timeScale != null;
		}

		internal bool HasXValues()
		{
			return this.xValuesSource != null;
		}

		internal bool HasMultiLevelCategories()
		{
			return this.multiLevelCategories;
		}

		/// <summary>
		/// A time scale object can exist and still be inactive when its 빚() returns true; only an
		/// active one makes Series.LoadPoints call 븹 on its point collection.
		/// </summary>
		internal bool IsTimeScaleActive()
		{
			return this.HasTimeScale() && !this.timeScale.빚();
		}

		internal bool HasSingleLevelCategories()
		{
			return !this.multiLevelCategories;
		}

		internal bool IsSingleLevelAxis()
		{
			return !this.multiLevelCategories;
		}

		/// <summary>
		/// Used when this group shares the category axis of another group. It copies the category
		/// source, time-scale state, level count, format and multi-level flag. It does not copy
		/// categoryData or the x-value source.
		/// </summary>
		internal void CopyCategoriesFrom(ChartCalculator.AxisGroup other)
		{
			this.categoriesSource = other.categoriesSource;
			if (other.timeScale != null)
			{
				if (this.timeScale == null)
				{
					// A separate time scale object is kept and filled from the other one with 븹,
					// so later ApplyTimeScale calls on the two axis groups work on different
					// instances.
					this.timeScale = new sg_퉶();
				}
				this.timeScale.븹(other.timeScale);
			}
			else
			{
				this.timeScale = null;
			}
			this.categoryLevelCount = other.categoryLevelCount;
			this.categoryFormat = other.categoryFormat;
			this.multiLevelCategories = other.multiLevelCategories;
		}

		/// <summary>
		/// Series and any other axis type give -1, so the method returns false for them.
		/// </summary>
		internal bool TryGetSharedAxisGroup(SpreadsheetGear.Charts.AxisType axisType, out int sharedIndex)
		{
			switch (axisType)
			{
				case SpreadsheetGear.Charts.AxisType.Category:
					sharedIndex = this.sharedCategoryAxisGroup;
					break;
				case SpreadsheetGear.Charts.AxisType.Value:
					sharedIndex = this.sharedValueAxisGroup;
					break;
				default:
					sharedIndex = -1;
					break;
			}
			return sharedIndex != -1;
		}

		/// <summary>
		/// With a time scale, the position and its state come from the scale and are then scaled
		/// through 뺆(). Without one, both outputs equal the point index with state 븹: pointIndex 3
		/// gives 3.0 and 3.0.
		/// </summary>
		internal void GetCategoryPosition(int pointIndex, out double position, out double scaledPosition, out sg_퇆 state)
		{
			if (this.HasTimeScale())
			{
				position = this.timeScale.븹(pointIndex, out state);
				scaledPosition = this.timeScale.븹(this.timeScale.뺆(), position);
				return;
			}
			position = (scaledPosition = (double)pointIndex);
			state = sg_퇆.븹;
		}

		/// <summary>
		/// Without a time scale the range runs from 1 up to the point count, with at least one
		/// category: 5 points give 1..5, and 0 points give 1..1.
		/// </summary>
		internal void GetCategoryRange(int pointCount, out double min, out double max)
		{
			if (this.HasTimeScale())
			{
				this.timeScale.븹(pointCount, out min, out max);
				return;
			}
			min = 1.0;
			max = (double)System.Math.Max(1, pointCount);
		}

		/// <summary>
		/// Each format starts as the chart's default in Initialize and is replaced only when a
		/// matching source exists; unknown axis types give null.
		/// </summary>
		internal sg_씃 GetNumberFormat(SpreadsheetGear.Charts.AxisType axisType)
		{
			switch (axisType)
			{
				case SpreadsheetGear.Charts.AxisType.Category:
					return this.categoryFormat;
				case SpreadsheetGear.Charts.AxisType.Value:
					return this.valueFormat;
				case SpreadsheetGear.Charts.AxisType.Series:
					return this.seriesFormat;
				default:
					return null;
			}
		}

		/// <summary>
		/// Scans every chart group plotted on this axis group, meaning its 쁪() equals this index.
		/// It picks the value, x-value and category sources, decides whether a time scale applies
		/// and derives number formats and category levels.
		/// </summary>
		internal void Initialize()
		{
			ChartCalculator.ChartGroup.ChartGroupList groups = this.GetChartGroups();
			sg_쾫 categoryAxis = null;
			// The chart default covers any axis kind for which no series supplies a source.
			sg_씃 defaultFormat = this.GetChart().뺜();
			this.categoryFormat = defaultFormat;
			this.valueFormat = defaultFormat;
			this.seriesFormat = defaultFormat;
			this.multiLevelCategories = false;
			this.categoryLevelCount = 1;
			// -1 marks "not shared" until AxisGroupList.LinkSharedAxis links the groups.
			this.sharedCategoryAxisGroup = (this.sharedValueAxisGroup = -1);
			int maxPoints = 0;
			bool useTimeScale = false;
			int groupCount = groups.GetCount();
			for (int i = 0; i < groupCount; i++)
			{
				ChartCalculator.ChartGroup chartGroup = groups[i];
				sg_쿌 group = chartGroup.GetGroup();
				if (group.쁪() == this.GetIndex())
				{
					ChartCalculator.Series.SeriesList seriesList = chartGroup.GetSeries();
					// maxPoints is the largest series point count over all chart groups on this
					// axis; it becomes maxPointCount, which the time scale receives.
					maxPoints = System.Math.Max(maxPoints, seriesList.GetMaxPointCount());
					// The same 뽭() test makes Series.Initialize treat the series as not category
					// based, so here its category data feeds x values instead of categories.
					bool xyGroup = group.뽭();
					int seriesCount = seriesList.GetCount();
					for (int j = 0; j < seriesCount; j++)
					{
						sg_틙.agf data = seriesList[j].GetSource().뻓();
						sg_트 values = data.뺜();
						sg_트 categories = data.뻈();
						// The first series encountered supplies the values source; later series do
						// not replace it.
						if (this.valuesSource == null)
						{
							this.valuesSource = values;
						}
						if (xyGroup)
						{
							if (this.xValuesSource == null)
							{
								this.xValuesSource = categories;
							}
						}
						else if (this.categoriesSource == null)
						{
							// The first series of a group where 뽭() is false fixes the category
							// source and decides time-scale use from its group's category axis.
							this.categoryData = null;
							this.categoriesSource = categories;
							categoryAxis = group.뺽();
							sg_쾫.act axisSettings = categoryAxis.짓();
							// A time scale is considered only when every condition holds,
							// including a category type other than CategoryScale. In that case
							// AutomaticScale defers to 뺜() of the source's format, and TimeScale
							// forces it.
							if (!axisSettings.찰() && axisSettings.비().빰() && axisSettings.쫛() != SpreadsheetGear.Charts.CategoryType.CategoryScale && categories.뽸() == sg_톏.빏 && categories.뿼() == sg_텹.비 && (categories.쀒() & sg_턀.비) != 0 && !categories.뾺())
							{
								switch (axisSettings.쫛())
								{
									case SpreadsheetGear.Charts.CategoryType.AutomaticScale:
										useTimeScale = categories.뾃().뺜();
										break;
									case SpreadsheetGear.Charts.CategoryType.TimeScale:
										useTimeScale = true;
										break;
								}
							}
						}
						else if (!useTimeScale && categories.뽸() == sg_톏.빏 && this.categoriesSource.뽸() != sg_톏.빏)
						{
							// While no time scale was chosen, a later series whose categories
							// report 뽸() equal to 빏 replaces a source that does not.
							this.categoriesSource = categories;
						}
					}
				}
			}
			this.maxPointCount = maxPoints;
			if (this.valuesSource != null)
			{
				// Value format comes from the first values source; category format prefers the
				// x-value source over the category source.
				this.valueFormat = this.valuesSource.뾃();
			}
			if (this.xValuesSource != null)
			{
				this.categoryFormat = this.xValuesSource.뾃();
			}
			else if (this.categoriesSource != null)
			{
				this.categoryFormat = this.categoriesSource.뾃();
			}
			if (this.categoriesSource != null)
			{
				// Multi-level categories get their level count from the source. The value data's
				// 뺽() result, or true when there is none, is passed to the category data's 비.
				this.multiLevelCategories = this.categoriesSource.뾺();
				if (this.multiLevelCategories)
				{
					bool flag = true;
					if (this.valuesSource != null)
					{
						sg_웑.tq valueData = this.valuesSource.뽌();
						if (valueData != null)
						{
							flag = valueData.뺽();
						}
					}
					sg_웑.tq categoryValues = this.categoriesSource.뽌();
					if (categoryValues != null)
					{
						categoryValues.비(flag);
					}
					this.categoryLevelCount = this.categoriesSource.뾤();
				}
			}
			if (useTimeScale)
			{
				this.timeScale = new sg_퉶();
				// The time scale is built from the category axis picked above; categoryAxis is
				// non-null whenever useTimeScale is true. If 븹 returns false, the scale is dropped
				// and HasTimeScale reports false.
				if (!this.timeScale.븹(categoryAxis, this.categoriesSource, this.maxPointCount))
				{
					this.timeScale = null;
				}
			}
		}

		/// <summary>
		/// Takes the union of the ranges of the chart groups on this axis. For groups with values
		/// -2..5 and 0..8, the result is -2..8. With no matching group, hasRanges stays false and
		/// every range field is 0.
		/// </summary>
		internal void CalculateRanges(ChartCalculator.CalculationContext context)
		{
			ChartCalculator.ChartGroup.ChartGroupList groups = this.GetChartGroups();
			this.hasRanges = false;
			double minValue = 0.0;
			double maxValue = 0.0;
			double minCategory = 0.0;
			double maxCategory = 0.0;
			int groupCount = groups.GetCount();
			for (int i = 0; i < groupCount; i++)
			{
				ChartCalculator.ChartGroup chartGroup = groups[i];
				sg_쿌 group = chartGroup.GetGroup();
				if (group.쁪() == this.GetIndex())
				{
					double groupValueMin = chartGroup.GetValueMin();
					double groupValueMax = chartGroup.GetValueMax();
					double groupCategoryMin = chartGroup.GetCategoryMin();
					double groupCategoryMax = chartGroup.GetCategoryMax();
					// The first matching group seeds all four bounds; later groups only widen
					// them.
					if (this.hasRanges)
					{
						if (groupValueMin < minValue)
						{
							minValue = groupValueMin;
						}
						if (groupValueMax > maxValue)
						{
							maxValue = groupValueMax;
						}
						if (groupCategoryMin < minCategory)
						{
							minCategory = groupCategoryMin;
						}
						if (groupCategoryMax > maxCategory)
						{
							maxCategory = groupCategoryMax;
						}
					}
					else
					{
						minValue = groupValueMin;
						maxValue = groupValueMax;
						minCategory = groupCategoryMin;
						maxCategory = groupCategoryMax;
						this.hasRanges = true;
					}
					this.groupSetting = group.쁟();
				}
			}
			this.valueMin = minValue;
			this.valueMax = maxValue;
			this.categoryMin = minCategory;
			this.categoryMax = maxCategory;
		}

		/// <summary>
		/// Gives the time scale the merged category range with 빏, then lets each chart group on
		/// this axis map its points. The axis group is set in the context first, because the chart
		/// group and its series read the time scale through context.GetTimeScale.
		/// </summary>
		internal void ApplyTimeScale(ChartCalculator.CalculationContext context)
		{
			if (this.HasTimeScale())
			{
				this.timeScale.빏(this.categoryMin, this.categoryMax);
				ChartCalculator.ChartGroup.ChartGroupList groups = this.GetChartGroups();
				int groupCount = groups.GetCount();
				for (int i = 0; i < groupCount; i++)
				{
					ChartCalculator.ChartGroup chartGroup = groups[i];
					if (chartGroup.GetGroup().쁪() == this.GetIndex())
					{
						context.SetAxisGroup(this);
						chartGroup.ApplyTimeScale(context);
					}
				}
			}
		}

		/// <summary>
		/// Holds the two axis groups of a chart and links them when their axes can share scales.
		/// </summary>
		internal class AxisGroupList
		{
			private readonly ChartCalculator calculator;
			private readonly sg_쌉<ChartCalculator.AxisGroup> axisGroups;

			internal AxisGroupList(ChartCalculator calculator)
			{
				this.calculator = calculator;
				this.axisGroups = new sg_쌉<ChartCalculator.AxisGroup>();
			}

			internal ChartCalculator.AxisGroup this[int index]
			{
				get
				{
					return this.axisGroups[index];
				}
			}

			internal sg_쾶 GetChart()
			{
				return this.calculator.GetChart();
			}

			internal int GetCount()
			{
				return this.axisGroups.빰();
			}

			internal ChartCalculator GetCalculator()
			{
				return this.calculator;
			}

			/// <summary>
			/// Links axis group index to the other group for one axis type. This happens only when
			/// this group's axis exists and its 뺧() is false. For index 0, the other axis must
			/// exist with 뺧() true. For index 1, any existing axis 0 qualifies. Both scales must
			/// pass 븹(axisType, false) and agree on 뺆() and 뺑().
			/// </summary>
			private void LinkSharedAxis(int index, SpreadsheetGear.Charts.AxisType axisType)
			{
				sg_쾫 axis = this.GetChart().쁪().븹(axisType, index);
				if (axis != null && !axis.뺧())
				{
					ChartCalculator.AxisGroup other = null;
					sg_쾫 otherAxis;
					if (index == 0)
					{
						otherAxis = this.GetChart().쁪().븹(axisType, 1);
						if (otherAxis != null && otherAxis.뺧())
						{
							other = this.axisGroups[1];
						}
					}
					else
					{
						otherAxis = this.GetChart().쁪().븹(axisType, 0);
						if (otherAxis != null)
						{
							other = this.axisGroups[0];
						}
					}
					if (other != null)
					{
						sg_쾶.ade.adf scale = axis.뻞();
						sg_쾶.ade.adf otherScale = otherAxis.뻞();
						if (scale.븹(axisType, false) && otherScale.븹(axisType, false) && scale.뺆() == otherScale.뺆() && scale.뺑() == otherScale.뺑())
						{
							ChartCalculator.AxisGroup axisGroup = this.axisGroups[index];
							switch (axisType)
							{
								case SpreadsheetGear.Charts.AxisType.Category:
									// Category sharing needs both groups to have x values, or both
									// to lack them. With x values only the index is linked;
									// otherwise the other group's categories are also copied.
									if (axisGroup.HasXValues() == other.HasXValues())
									{
										if (axisGroup.HasXValues())
										{
											axisGroup.sharedCategoryAxisGroup = other.index;
										}
										else
										{
											// When a time scale is involved and this group has
											// more categories than the other, the method returns
											// and sharing stays at -1, so the larger category set
											// is kept.
											if ((axisGroup.HasTimeScale() || other.HasTimeScale()) && axisGroup.GetCategoryCount() > other.GetCategoryCount())
											{
												return;
											}
											axisGroup.sharedCategoryAxisGroup = other.index;
											axisGroup.CopyCategoriesFrom(other);
										}
									}
									break;
								case SpreadsheetGear.Charts.AxisType.Value:
									// Value axes are only linked here; the ranges are merged later
									// in CalculateRanges.
									axisGroup.sharedValueAxisGroup = other.index;
									break;
							}
						}
					}
				}
			}

			/// <summary>
			/// Both groups are created and initialized before any linking, because LinkSharedAxis
			/// reads, and may copy from, the other group.
			/// </summary>
			internal void Initialize()
			{
				for (int i = 0; i < 2; i++)
				{
					ChartCalculator.AxisGroup axisGroup = new ChartCalculator.AxisGroup(this, i);
					axisGroup.Initialize();
					this.axisGroups.빚(axisGroup);
				}
				// Group 0 is linked first. If it copies categories from group 1, group 1 is then
				// checked against the updated group 0.
				for (int i = 0; i < this.GetCount(); i++)
				{
					this.LinkSharedAxis(i, SpreadsheetGear.Charts.AxisType.Category);
					this.LinkSharedAxis(i, SpreadsheetGear.Charts.AxisType.Value);
				}
			}

			/// <summary>
			/// First computes each group's own ranges, then merges shared ones both ways. With
			/// group 0 values 0..10 and group 1 linked to it with -5..3, both end with -5..10. The
			/// merge runs only when the linking group has ranges; the other group's stored bounds
			/// are used as they stand.
			/// </summary>
			internal void CalculateRanges(ChartCalculator.CalculationContext context)
			{
				for (int i = 0; i < this.GetCount(); i++)
				{
					this.axisGroups[i].CalculateRanges(context);
				}
				for (int i = 0; i < this.GetCount(); i++)
				{
					ChartCalculator.AxisGroup axisGroup = this.axisGroups[i];
					int shared;
					if (axisGroup.TryGetSharedAxisGroup(SpreadsheetGear.Charts.AxisType.Category, out shared) && axisGroup.HasRanges())
					{
						ChartCalculator.AxisGroup other = this.axisGroups[shared];
						axisGroup.categoryMin = (other.categoryMin = System.Math.Min(axisGroup.categoryMin, other.categoryMin));
						axisGroup.categoryMax = (other.categoryMax = System.Math.Max(axisGroup.categoryMax, other.categoryMax));
					}
					if (axisGroup.TryGetSharedAxisGroup(SpreadsheetGear.Charts.AxisType.Value, out shared) && axisGroup.HasRanges())
					{
						ChartCalculator.AxisGroup other2 = this.axisGroups[shared];
						axisGroup.valueMin = (other2.valueMin = System.Math.Min(axisGroup.valueMin, other2.valueMin));
						axisGroup.valueMax = (other2.valueMax = System.Math.Max(axisGroup.valueMax, other2.valueMax));
					}
				}
			}

			internal void ApplyTimeScales(ChartCalculator.CalculationContext context)
			{
				for (int i = 0; i < this.GetCount(); i++)
				{
					this.axisGroups[i].ApplyTimeScale(context);
				}
			}
		}
	}

	/// <summary>
	/// Describes one chart group. It owns its series and computes stacking, percent scaling,
	/// drop/hi-lo line and up/down bar helper points, and value, category and size ranges for that
	/// group.
	/// </summary>
	internal class ChartGroup
	{
		private readonly ChartCalculator.ChartGroup.ChartGroupList owner;
		private readonly sg_쿌 group;
		private readonly ChartCalculator.Series.SeriesList series;
		/// <summary>
		/// One helper point per point index; each records the lowest and highest plotted value
		/// across all series at that index.
		/// </summary>
		private sg_틃.agc linePoints;
		private sg_틃.agc upDownBarPoints;
		/// <summary>
		/// Absolute-value totals per point index for percent stacking; non-null only while
		/// CalculateRanges runs, and ToPercent depends on them.
		/// </summary>
		private sg_웧 stackTotals;
		private bool hasDropLines;
		private bool hasHiLoLines;
		private bool hasUpDownBars;
		private double valueMax;
		private double valueMin;
		private double categoryMax;
		private double categoryMin;
		private double sizeMax;
		private double sizeSecondaryMax;

		internal ChartGroup(ChartCalculator.ChartGroup.ChartGroupList owner, sg_쿌 group)
		{
			this.owner = owner;
			this.group = group;
			this.series = new ChartCalculator.Series.SeriesList(this);
		}

		/// <summary>
		/// Passes calculate as true, so a call made before calculation triggers the whole
		/// calculation pass.
		/// </summary>
		internal ChartCalculator.AxisGroup GetAxisGroup()
		{
			return this.GetCalculator().GetAxisGroup(this.GetGroup().쁪(), true);
		}

		internal sg_쿌 GetGroup()
		{
			return this.group;
		}

		internal sg_쾶 GetChart()
		{
			return this.owner.GetChart();
		}

		internal ChartCalculator GetCalculator()
		{
			return this.owner.GetCalculator();
		}

		internal double GetSizeMax()
		{
			return this.sizeMax;
		}

		internal double GetSizeSecondaryMax()
		{
			return this.sizeSecondaryMax;
		}

		internal double GetCategoryMax()
		{
			return this.categoryMax;
		}

		internal double GetCategoryMin()
		{
			return this.categoryMin;
		}

		internal double GetValueMax()
		{
			return this.valueMax;
		}

		internal double GetValueMin()
		{
			return this.valueMin;
		}

		internal sg_틃.agc GetLinePoints()
		{
			return this.linePoints;
		}

		internal sg_틃.agc GetUpDownBarPoints()
		{
			return this.upDownBarPoints;
		}

		internal ChartCalculator.Series.SeriesList GetSeries()
		{
			return this.series;
		}

		internal bool HasDropLines()
		{
			return this.hasDropLines;
		}

		internal bool HasHiLoLines()
		{
			return this.hasHiLoLines;
		}

		internal bool HasUpDownBars()
		{
			return this.hasUpDownBars;
		}

		/// <summary>
		/// Divides a value by the stack total at that point index. A value of 3 with a total of 12
		/// becomes 0.25. A total of 0 or less returns false and leaves the value alone. Usable only
		/// while stackTotals is set, that is inside CalculateRanges of a percent-stacked group.
		/// </summary>
		internal bool ToPercent(int pointIndex, ref double value)
		{
			double total = this.stackTotals[pointIndex, 0];
			if (total > 0.0)
			{
				value = value / total;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Scales the point's 빚 value, and also its 비 value when 뺲() is true, by the stack total.
		/// Null points, points without 뺽(), and totals of 0 or less return false.
		/// </summary>
		internal bool ToPercent(int pointIndex, sg_틃 point)
		{
			if (point != null && point.뺽())
			{
				double total = this.stackTotals[pointIndex, 0];
				if (total > 0.0)
				{
					point.비(point.빚() / total);
					if (point.뺲())
					{
						point.븹(point.비() / total);
					}
					return true;
				}
			}
			return false;
		}

		internal sg_틃 GetPoint(int seriesIndex, int pointIndex)
		{
			return this.series[seriesIndex].GetPoints().비(pointIndex);
		}

		internal void Initialize()
		{
			this.series.Initialize();
		}

		/// <summary>
		/// Computes this group's ranges. It loads every series, stacks values, fills helper points
		/// and applies percent scaling, then runs series statistics in log space and restores any
		/// widened ranges. BeginChartGroup resets the context's ranges and sets its log bases for
		/// this group's axes.
		/// </summary>
		internal void CalculateRanges(ChartCalculator.CalculationContext context)
		{
			context.BeginChartGroup(this);
			// Pool 븹 here is paired with 비 in the finally block, which also clears the stack
			// totals.
			context.GetPool().븹();
			try
			{
				// Loading seeds the context with each series' raw value, category and size ranges.
				this.series.LoadPoints(context);
				int pointCount = this.series.GetMaxPointCount();
				// A group whose series have no points skips everything, so its range fields keep
				// their earlier values, which are 0 on the first pass.
				if (pointCount > 0)
				{
					int seriesCount = this.series.GetCount();
					// When the chart's 뿅() is true, stacking and helper points are skipped, but
					// the ranges loaded from the series are still stored.
					if (!this.GetChart().뿅())
					{
						bool hasSeries = seriesCount > 0;
						bool hasSeveralSeries = seriesCount > 1;
						bool blanksAsZero = this.group.쀇() == SpreadsheetGear.Charts.DisplayBlanksAs.Zero;
						sg_쿌.aeh features = this.group.쀒();
						// Drop lines need at least one series, while hi-lo lines and up/down bars
						// need at least two. Each also needs the group flag and feature support
						// from 쀒().
						this.hasDropLines = (hasSeries && this.group.get_HasDropLines() && features.뺑());
						this.hasHiLoLines = (hasSeveralSeries && this.group.get_HasHiLoLines() && features.빻());
						this.hasUpDownBars = (hasSeveralSeries && this.group.get_HasUpDownBars() && features.비());
						bool sameSignStacking = features.빚();
						bool valueLogScale = context.IsValueLogScale();
						bool percentStacked = this.group.뽗();
						bool stacked = this.group.뽌();
						bool lines = this.hasHiLoLines || this.hasDropLines;
						bool upDownBars = this.hasUpDownBars;
						if (stacked || lines || upDownBars)
						{
							if (stacked)
							{
								// Stacking replaces the raw per-series value range with a range
								// made from the stacked sums.
								context.ResetValueRange();
								if (percentStacked)
								{
									this.stackTotals = context.GetPool().븹(pointCount, 1);
								}
							}
							if (lines)
							{
								this.linePoints = new sg_틃.agc();
								this.linePoints.븹(pointCount);
							}
							if (upDownBars)
							{
								this.upDownBarPoints = new sg_틃.agc();
								this.upDownBarPoints.븹(pointCount);
							}
							for (int i = 0; i < seriesCount; i++)
							{
								sg_틃.agc points = this.series[i].GetPoints();
								bool firstSeries = i == 0;
								bool lastSeries = i == seriesCount - 1;
								for (int j = 0; j < pointCount; j++)
								{
									// Series shorter than the group's maximum point count yield
									// null points, which are treated as state 비 with value 0.
									sg_틃 point = points.비(j);
									sg_퇆 state;
									double value;
									if (point != null)
									{
										state = point.뺧();
										value = point.빚();
									}
									else
									{
										state = sg_퇆.비;
										value = 0.0;
									}
									bool plotted;
									// States 비 and 빚 count as plotted zeros only when blanks
									// display as zero; otherwise they become NaN and unplotted.
									// State 빏 is never plotted, and every other state is plotted.
									switch (state)
									{
										case sg_퇆.비:
										case sg_퇆.빚:
											if (blanksAsZero)
											{
												plotted = true;
											}
											else
											{
												plotted = false;
												value = double.NaN;
											}
											break;
										case sg_퇆.빏:
											plotted = false;
											value = double.NaN;
											break;
										default:
											plotted = true;
											break;
									}
									if (stacked)
									{
										// A point without 뺽() has 븹() called on it before any
										// stacking.
										if (point != null && !point.뺽())
										{
											point.븹();
										}
										if (plotted)
										{
											if (firstSeries)
											{
												if (percentStacked)
												{
													// The first series sets each point's total and later
													// series add to it, always as absolute values.
													// Values 2, -3 and 5 give a total of 10.
													this.stackTotals[j, 0] = System.Math.Abs(value);
												}
											}
											else
											{
												if (percentStacked)
												{
													this.stackTotals[j, 0] = this.stackTotals[j, 0] + System.Math.Abs(value);
												}
												// Walks down from the previous series towards series
												// 0 to find the point this value stacks on. A point
												// with no value counts only as the zero baseline of
												// series 0, and only without a value log scale. With
												// same-sign stacking, a positive value skips
												// negative tops, and the reverse. For values 4, -2
												// and 3, series 2 lands on 4 and ends at 7.
												for (int previous = i; previous-- > 0; )
												{
													sg_틃 below = this.GetPoint(previous, j);
													if (below != null)
													{
														bool belowHasValue = below.뺽();
														bool baseline = previous == 0 && !belowHasValue && !valueLogScale;
														if (belowHasValue || baseline)
														{
															double belowValue = belowHasValue ? below.빚() : 0.0;
															if (!sameSignStacking || baseline || (value >= 0.0 && belowValue >= 0.0) || (value < 0.0 && belowValue < 0.0))
															{
																value += belowValue;
																// With no point object, the sum still counts towards
																// the range, but there is nothing to store it in.
																if (point == null)
																{
																	break;
																}
																// The point's 비 gets the stacked top and its 븹 gets
																// the value it rests on.
																point.비(value);
																point.븹(belowValue);
																if (!baseline)
																{
																	break;
																}
																// Stacking on the zero baseline also puts 0 into the
																// value range.
																context.IncludeValueRange(belowValue, belowValue);
																break;
															}
														}
													}
												}
											}
											context.IncludeValueRange(value, value);
										}
									}
									if (lines)
									{
										// Across series, each index keeps the lowest value in 븹
										// and the highest in 비. Values 3, 7 and 5 give 3 and 7.
										// The first plotted value sets both and marks the helper
										// point with state 븹. For stacked groups these are the
										// stacked values.
										sg_틃 linePoint = this.linePoints.빏(j);
										if (plotted)
										{
											if (point != null)
											{
												linePoint.비(point);
											}
											if (linePoint.뺑() == sg_퇆.븹)
											{
												if (value < linePoint.비())
												{
													linePoint.븹(value);
												}
												if (value > linePoint.빚())
												{
													linePoint.비(value);
												}
											}
											else
											{
												linePoint.븹(value);
												linePoint.비(value);
												linePoint.븹(sg_퇆.븹);
											}
										}
									}
									if (upDownBars)
									{
										sg_틃 barPoint = this.upDownBarPoints.빏(j);
										// State 빚 is left out of up/down bars even when blanks
										// display as zero.
										if (state == sg_퇆.빚)
										{
											plotted = false;
										}
										// The first series sets one end with 비(value). The last
										// series sets the other end with 븹(value) only if the
										// first one did; an unplotted last value calls 븹()
										// instead.
										if (firstSeries)
										{
											if (plotted)
											{
												if (point != null)
												{
													barPoint.비(point);
												}
												barPoint.비(value);
												barPoint.븹(sg_퇆.븹);
											}
										}
										if (lastSeries && barPoint.뺑() == sg_퇆.븹)
										{
											if (plotted)
											{
												if (point != null)
												{
													barPoint.비(point);
												}
												barPoint.븹(value);
											}
											else
											{
												barPoint.븹();
											}
										}
									}
								}
							}
							// After percent scaling the value range is rebuilt from the scaled
							// tops and bottoms, and the helper points are scaled too.
							if (percentStacked)
							{
								context.ResetValueRange();
								for (int k = 0; k < seriesCount; k++)
								{
									for (int l = 0; l < pointCount; l++)
									{
										sg_틃 point = this.GetPoint(k, l);
										if (this.ToPercent(l, point))
										{
											double top = point.빚();
											context.IncludeValueRange(top, top);
											if (point.뺲())
											{
												double bottom = point.비();
												context.IncludeValueRange(bottom, bottom);
											}
										}
									}
								}
								if (lines)
								{
									this.ToPercent(this.linePoints);
								}
								if (upDownBars)
								{
									this.ToPercent(this.upDownBarPoints);
								}
							}
						}
					}
					// Ranges are stored before conversion to log space. Statistics then widen the
					// context's log-space range, and RestoreRanges overwrites these fields only
					// for ranges that were actually widened.
					this.valueMin = context.GetValueMin();
					this.valueMax = context.GetValueMax();
					this.categoryMin = context.GetCategoryMin();
					this.categoryMax = context.GetCategoryMax();
					this.sizeMax = context.GetSizeMax();
					this.sizeSecondaryMax = context.GetSizeSecondaryMax();
					context.ConvertRangesToLog();
					this.series.CalculateStatistics(context);
					context.RestoreRanges(ref this.valueMin, ref this.valueMax, ref this.categoryMin, ref this.categoryMax);
				}
			}
			finally
			{
				// The totals are dropped even on failure, so ToPercent is valid only inside this
				// method.
				this.stackTotals = null;
				context.GetPool().비();
			}
		}

		/// <summary>
		/// Called only from AxisGroup.ApplyTimeScale when that axis has a time scale, after the
		/// axis group is set in the context; series points and both kinds of helper points are
		/// mapped through it.
		/// </summary>
		internal void ApplyTimeScale(ChartCalculator.CalculationContext context)
		{
			context.SetChartGroup(this);
			this.series.ApplyTimeScale(context);
			if (this.linePoints != null)
			{
				sg_퉶 timeScale = context.GetTimeScale();
				for (int i = 0; i < this.linePoints.비(); i++)
				{
					sg_틃 point = this.linePoints[i];
					timeScale.븹(point);
				}
			}
			if (this.upDownBarPoints != null)
			{
				sg_퉶 timeScale2 = context.GetTimeScale();
				for (int j = 0; j < this.upDownBarPoints.비(); j++)
				{
					sg_틃 point2 = this.upDownBarPoints[j];
					timeScale2.븹(point2);
				}
			}
		}

		/// <summary>
		/// Applies point-level ToPercent to each helper point, using its position as the point
		/// index.
		/// </summary>
		internal void ToPercent(sg_틃.agc points)
		{
			for (int i = 0; i < points.비(); i++)
			{
				sg_틃 point = points[i];
				this.ToPercent(i, point);
			}
		}

		/// <summary>
		/// Holds one ChartGroup per chart group of the chart, in the chart's own order.
		/// </summary>
		internal class ChartGroupList
		{
			private readonly ChartCalculator calculator;
			private readonly sg_쌉<ChartCalculator.ChartGroup> chartGroups;

			internal ChartGroupList(ChartCalculator calculator)
			{
				this.calculator = calculator;
				this.chartGroups = new sg_쌉<ChartCalculator.ChartGroup>();
			}

			internal ChartCalculator.ChartGroup this[int index]
			{
				get
				{
					return this.chartGroups[index];
				}
			}

			internal sg_쾶 GetChart()
			{
				return this.calculator.GetChart();
			}

			internal int GetCount()
			{
				return this.chartGroups.빰();
			}

			internal ChartCalculator GetCalculator()
			{
				return this.calculator;
			}

			internal ChartCalculator.ChartGroup GetFirst()
			{
				return this.chartGroups[0];
			}

			internal void Initialize()
			{
				// The position in this list matches the position in the chart's group collection,
				// which is the index ChartGroup and Legend code iterate over.
				sg_쿌.aei groups = this.GetChart().쁉();
				int count = groups.get_Count();
				for (int i = 0; i < count; i++)
				{
					sg_쿌 group = groups.뺜()[i];
					ChartCalculator.ChartGroup chartGroup = new ChartCalculator.ChartGroup(this, group);
					chartGroup.Initialize();
					this.chartGroups.빚(chartGroup);
				}
			}

			internal void CalculateRanges(ChartCalculator.CalculationContext context)
			{
				for (int i = 0; i < this.GetCount(); i++)
				{
					this.chartGroups[i].CalculateRanges(context);
				}
			}
		}
	}

	/// <summary>
	/// Groups the legend entry types; it has no state of its own.
	/// </summary>
	internal class Legend
	{
		/// <summary>
		/// One legend line: a source plus the index that source uses to give text, appearance and
		/// format for this entry.
		/// </summary>
		internal class Entry
		{
			private readonly ChartCalculator.Legend.Entry.EntryList list;
			private ChartCalculator.Legend.Entry.ISource source;
			private readonly int index;

			internal Entry(ChartCalculator.Legend.Entry.EntryList list, ChartCalculator.Legend.Entry.ISource source, int index)
			{
				this.list = list;
				this.source = source;
				this.index = index;
			}

			internal sg_퉠 GetAppearance()
			{
				return this.source.GetAppearance(this.index);
			}

			/// <summary>
			/// An entry counts as deleted only when its source has a format and that format's 빰()
			/// is true.
			/// </summary>
			internal bool IsDeleted()
			{
				sg_튢.afm format = this.source.GetFormat(this.index);
				return format != null && format.빰();
			}

			internal sg_튢 GetLegend()
			{
				return this.list.GetLegend();
			}

			internal ChartCalculator.Legend.Entry.ISource GetSource()
			{
				return this.source;
			}

			internal string GetText()
			{
				return this.source.GetText(this.index);
			}

			/// <summary>
			/// Uses the entry's own font when its format has one, and otherwise the legend's font
			/// from 빰().
			/// </summary>
			internal sg_틯 GetFont()
			{
				sg_튢.afm format = this.source.GetFormat(this.index);
				if (format != null)
				{
					sg_틯 font = format.빚();
					if (font != null)
					{
						return font;
					}
				}
				return this.GetLegend().빰();
			}

			/// <summary>
			/// Builds the list of legend entries for the chart once, when EnsureCalculated calls
			/// Build.
			/// </summary>
			internal class EntryList
			{
				private readonly ChartCalculator calculator;
				private readonly sg_쌉<ChartCalculator.Legend.Entry> entries;

				internal EntryList(ChartCalculator calculator)
				{
					this.calculator = calculator;
					this.entries = new sg_쌉<ChartCalculator.Legend.Entry>();
				}

				internal sg_쾶 GetChart()
				{
					return this.calculator.GetChart();
				}

				internal int GetCount()
				{
					return this.entries.빰();
				}

				internal sg_쌉<ChartCalculator.Legend.Entry> GetEntries()
				{
					return this.entries;
				}

				internal sg_튢 GetLegend()
				{
					return this.GetChart().뽭();
				}

				/// <summary>
				/// Decides between one entry per point of a single series and one entry per series
				/// followed by trendline entries.
				/// </summary>
				internal void Build(ChartCalculator.CalculationContext context)
				{
					sg_튢 legend = this.GetLegend();
					ChartCalculator.ChartGroup.ChartGroupList groups = this.calculator.GetChartGroups();
					int groupCount = groups.GetCount();
					bool multipleGroups = groupCount > 1;
					bool pointEntries = false;
					// Each visible group whose 뽸() is true overwrites pointEntries, so the last
					// one decides. Pie groups give point entries only when the chart has one
					// group. Bar, Line, Radar and Scatter give them only for a single group
					// without 뾎() and with exactly one series. Other group types leave the value
					// unchanged.
					for (int i = 0; i < groupCount; i++)
					{
						ChartCalculator.ChartGroup chartGroup = groups[i];
						sg_쿌 group = chartGroup.GetGroup();
						if (group.뽸())
						{
							SpreadsheetGear.Charts.ChartGroupType groupType = group.쀳();
							switch (groupType)
							{
								case SpreadsheetGear.Charts.ChartGroupType.Area:
									pointEntries = false;
									break;
								case SpreadsheetGear.Charts.ChartGroupType.Pie:
									pointEntries = !multipleGroups;
									break;
								case SpreadsheetGear.Charts.ChartGroupType.Bar:
								case SpreadsheetGear.Charts.ChartGroupType.Line:
								case SpreadsheetGear.Charts.ChartGroupType.Radar:
								case SpreadsheetGear.Charts.ChartGroupType.Scatter:
									pointEntries = false;
									if (!multipleGroups && !group.뾎())
									{
										ChartCalculator.Series.SeriesList seriesList = chartGroup.GetSeries();
										if (seriesList.GetCount() == 1)
										{
											ChartCalculator.Series series = seriesList.GetFirst();
											if (group.get_VaryByCategories())
											{
												// With colours varied by category, points are listed
												// unless the series has trendlines; otherwise the
												// result depends on 뻓() of the series' 뺲().
												pointEntries = !series.HasTrendlines();
											}
											else
											{
												pointEntries = !series.GetSource().뺲().뻓();
											}
										}
									}
									break;
							}
						}
					}
					if (pointEntries)
					{
						// Point entries come from the first series of the first group. Each entry
						// shares the same source object and differs only by its index, which Add
						// sets to 0..count-1.
						ChartCalculator.ChartGroup firstGroup = groups.GetFirst();
						if (firstGroup.GetGroup().뽸())
						{
							ChartCalculator.Series series2 = firstGroup.GetSeries().GetFirst();
							if (series2 != null)
							{
								sg_틙.agf.agg.agh pointSource = series2.GetSource().뻓().빻();
								for (int count = series2.GetPointCount(), j = 0; j < count; j++)
								{
									this.Add(pointSource);
								}
							}
						}
					}
					else
					{
						for (int i = 0; i < groupCount; i++)
						{
							ChartCalculator.ChartGroup chartGroup2 = groups[i];
							sg_쿌 group2 = chartGroup2.GetGroup();
							ChartCalculator.Series.SeriesList seriesList2 = chartGroup2.GetSeries();
							if (group2.뽸())
							{
								// Area, Bar and Line groups can list series in reverse. When 뼫()
								// is true they reverse if not stacked and the category axis
								// settings' 빥() is false. Otherwise stacked groups reverse unless
								// the legend sits at Top or Bottom, so a stacked bar with a side
								// legend lists its last series first.
								bool reverse = false;
								SpreadsheetGear.Charts.ChartGroupType groupType = group2.쀳();
								switch (groupType)
								{
									case SpreadsheetGear.Charts.ChartGroupType.Area:
									case SpreadsheetGear.Charts.ChartGroupType.Bar:
									case SpreadsheetGear.Charts.ChartGroupType.Line:
										if (group2.뼫())
										{
											reverse = (!group2.뽌() && !group2.뺽().짓().빥());
										}
										else
										{
											switch (legend.빻())
											{
												case SpreadsheetGear.Charts.LegendPosition.Bottom:
												case SpreadsheetGear.Charts.LegendPosition.Top:
													break;
												default:
													reverse = group2.뽌();
													break;
											}
										}
										break;
								}
								int seriesCount = seriesList2.GetCount();
								if (reverse)
								{
									for (int j = seriesCount; j-- > 0; )
									{
										sg_틙 source = seriesList2[j].GetSource();
										this.Add(source.뻓());
									}
								}
								else
								{
									for (int j = 0; j < seriesCount; j++)
									{
										sg_틙 source2 = seriesList2[j].GetSource();
										this.Add(source2.뻓());
									}
								}
							}
						}
						// Trendline entries are added after all series entries, ordered by group,
						// then series, then trendline.
						for (int i = 0; i < groupCount; i++)
						{
							ChartCalculator.ChartGroup chartGroup3 = groups[i];
							if (chartGroup3.GetGroup().뽸())
							{
								ChartCalculator.Series.SeriesList seriesList3 = chartGroup3.GetSeries();
								int seriesCount2 = seriesList3.GetCount();
								for (int j = 0; j < seriesCount2; j++)
								{
									ChartCalculator.Series series3 = seriesList3[j];
									if (series3.HasTrendlines())
									{
										ChartCalculator.Series.Trendline.TrendlineList trendlines = series3.GetTrendlines();
										int trendlineCount = trendlines.GetCount();
										for (int k = 0; k < trendlineCount; k++)
										{
											sg_틙.ags trendline = trendlines[k].GetSource();
											this.Add(trendline.뺆().뽢());
										}
									}
								}
							}
						}
					}
				}

				private void Add(ChartCalculator.Legend.Entry.ISource source)
				{
					// The index is the entry's position in the list, taken before it is added.
					int index = this.entries.빰();
					ChartCalculator.Legend.Entry item = new ChartCalculator.Legend.Entry(this, source, index);
					this.entries.빚(item);
				}
			}

			/// <summary>
			/// Implemented by series, point and trendline sources; each answers for the index
			/// stored in its Entry.
			/// </summary>
			internal interface ISource
			{
				sg_퉠 GetAppearance(int index);
				string GetText(int index);
				sg_튢.afm GetFormat(int index);
			}
		}
	}

	/// <summary>
	/// Describes one series. It loads point objects and ranges from the series data and, during
	/// statistics, builds per-point x, raw and stacked arrays for error bars, trendlines and
	/// smoothing.
	/// </summary>
	internal class Series
	{
		private readonly ChartCalculator.Series.SeriesList owner;
		private readonly sg_틙 source;
		private readonly sg_틃.agc points;
		private readonly ChartCalculator.Series.ErrorBar.ErrorBarList errorBars;
		private readonly ChartCalculator.Series.Trendline.TrendlineList trendlines;
		private readonly int index;
		private sg_웑.tq valueData;
		private sg_웑.tq xData;
		private sg_웑.tq sizeData;
		/// <summary>
		/// xValues, rawValues and stackedValues are non-null only inside CalculateStatistics, which
		/// releases them in its finally block.
		/// </summary>
		private sg_웧 xValues;
		private sg_웧 rawValues;
		private sg_웧 stackedValues;
		private bool stacked;
		private bool bubble;
		/// <summary>
		/// When false, LoadPoints shifts x positions of non-category series down by one.
		/// </summary>
		private bool exactX;
		private bool categoryBased;
		private double categoryMin;
		private double categoryMax;
		private double valueMin;
		private double valueMax;
		private double sizeMax;
		private double sizeSecondaryMax;
		private double meanX;
		private double meanY;
		private int pointCount;
		/// <summary>
		/// Raised in CalculateStatistics only when error bars or trendlines need per-point values.
		/// </summary>
		private int plottedCount;

		internal Series(ChartCalculator.Series.SeriesList owner, sg_틙 source, int index)
		{
			this.owner = owner;
			this.source = source;
			this.index = index;
			this.points = new sg_틃.agc();
			this.errorBars = new ChartCalculator.Series.ErrorBar.ErrorBarList(this);
			this.trendlines = new ChartCalculator.Series.Trendline.TrendlineList(this);
		}

		internal ChartCalculator.ChartGroup GetChartGroup()
		{
			return this.owner.GetChartGroup();
		}

		internal double GetMeanX()
		{
			return this.meanX;
		}

		internal double GetMeanY()
		{
			return this.meanY;
		}

		internal bool IsCategoryBased()
		{
			return this.categoryBased;
		}

		internal double GetCategoryMax()
		{
			return this.categoryMax;
		}

		internal double GetCategoryMin()
		{
			return this.categoryMin;
		}

		internal ChartCalculator.Series.ErrorBar.ErrorBarList GetErrorBars()
		{
			return this.errorBars;
		}

		internal bool HasPlottedPoints()
		{
			return this.GetPlottedCount() > 0;
		}

		internal bool HasSeveralPlottedPoints()
		{
			return this.GetPlottedCount() > 1;
		}

		internal bool HasUnplottedPoints()
		{
			return this.GetPointCount() != this.GetPlottedCount();
		}

		internal bool HasPoints()
		{
			return this.GetPointCount() > 0;
		}

		internal sg_웑.tq GetValueData()
		{
			return this.valueData;
		}

		internal sg_틃.agc GetPoints()
		{
			return this.points;
		}

		internal sg_틙 GetSource()
		{
			return this.source;
		}

		internal int GetIndex()
		{
			return this.index;
		}

		internal ChartCalculator.Series.Trendline.TrendlineList GetTrendlines()
		{
			return this.trendlines;
		}

		internal bool HasErrorBars()
		{
			return this.errorBars.HasErrorBars();
		}

		internal bool HasTrendlines()
		{
			return this.trendlines.HasTrendlines();
		}

		internal int GetPointCount()
		{
			return this.pointCount;
		}

		internal int GetPlottedCount()
		{
			return this.plottedCount;
		}

		internal sg_웧 GetXValues()
		{
			return this.xValues;
		}

		internal sg_웧 GetRawValues()
		{
			return this.rawValues;
		}

		internal sg_웧 GetStackedValues()
		{
			return this.stackedValues;
		}

		/// <summary>
		/// Reads column 0 of the x and raw arrays and reports state 비 when either value is NaN. It
		/// works only while CalculateStatistics holds those arrays.
		/// </summary>
		internal void GetPlottedPoint(int pointIndex, out double x, out double y, out sg_퇆 state)
		{
			x = this.GetXValues()[pointIndex, 0];
			y = this.GetRawValues()[pointIndex, 0];
			if (double.IsNaN(x) || double.IsNaN(y))
			{
				state = sg_퇆.비;
				return;
			}
			state = sg_퇆.븹;
		}

		/// <summary>
		/// stackedY equals y for unstacked series, because CalculateStatistics then points
		/// stackedValues at rawValues.
		/// </summary>
		internal void GetPlottedPoint(int pointIndex, out double x, out double y, out double stackedY, out sg_퇆 state)
		{
			this.GetPlottedPoint(pointIndex, out x, out y, out state);
			stackedY = this.GetStackedValues()[pointIndex, 0];
		}

		/// <summary>
		/// Returns the series arrays directly when no change is needed. Otherwise it builds compact
		/// matrices holding only plotted rows. Column term holds x raised to term+1, with log
		/// applied only to column 0, and a column of ones is appended when requested. It returns
		/// false when a log transform meets a value of 0 or below.
		/// </summary>
		internal bool TryGetRegressionData(ChartCalculator.CalculationContext context, out sg_웧 xMatrix, out sg_웧 yMatrix, double intercept, bool interceptIsAuto, bool addConstantColumn, bool logX, bool logY, int order)
		{
			ChartCalculator.AxisGroup axisGroup = context.GetAxisGroup();
			sg_웧 x = this.GetXValues();
			sg_웧 y = this.GetRawValues();
			xMatrix = x;
			yMatrix = y;
			bool higherOrder = order > 1;
			// An intercept of exactly 0 counts as not fixed, so y is not shifted.
			bool fixedIntercept = !interceptIsAuto && intercept != 0.0;
			// Category positions are 0-based, so they are shifted by one here. Points 0, 1 and 2
			// become x values 1, 2 and 3.
			bool shiftCategories = this.IsCategoryBased() && !axisGroup.HasTimeScale();
			if (shiftCategories || higherOrder || addConstantColumn || fixedIntercept || logX || logY || this.HasUnplottedPoints())
			{
				int count = this.GetPointCount();
				int rows = this.GetPlottedCount();
				int terms = order;
				int columns = addConstantColumn ? (terms + 1) : terms;
				int yColumns = 1;
				if (fixedIntercept)
				{
					if (logY)
					{
						if (intercept > 0.0)
						{
							// With log y, a fixed intercept is transformed with sg_뻈.빻 so it
							// matches the transformed y; a value of 0 or below becomes 0.
							intercept = sg_뻈.빻(intercept);
						}
						else
						{
							intercept = 0.0;
						}
					}
				}
				else
				{
					intercept = 0.0;
				}
				// Both matrices come from the caller's pools and are freed when the caller's pool
				// calls end.
				xMatrix = context.GetSecondaryPool().븹(rows, columns);
				yMatrix = context.GetPool().븹(rows, yColumns);
				// Each pass over the points fills one x column. For order 2 with shifted x values
				// 2, 3 and 4, column 0 holds 2, 3, 4 and column 1 holds the results of sg_뻈.븹 with
				// power 2.
				for (int term = 0; term < terms; term++)
				{
					int row = 0;
					for (int i = 0; i < count; i++)
					{
						double xValue;
						double yValue;
						sg_퇆 state;
						this.GetPlottedPoint(i, out xValue, out yValue, out state);
						if (state == sg_퇆.븹)
						{
							if (shiftCategories)
							{
								xValue += 1.0;
							}
							if (term > 0)
							{
								xValue = sg_뻈.븹(xValue, (double)(term + 1));
							}
							else
							{
								if (logX)
								{
									if (xValue > 0.0)
									{
										xValue = sg_뻈.빻(xValue);
									}
									else
									{
										return false;
									}
								}
								if (logY)
								{
									if (yValue > 0.0)
									{
										yValue = sg_뻈.빻(yValue);
									}
									else
									{
										return false;
									}
								}
								if (fixedIntercept)
								{
									// Subtracting a fixed intercept lets a fit through the origin
									// give the slope of the line through that intercept.
									yValue -= intercept;
								}
								// y is written only on the first pass, into column 0, which is the
								// only y column.
								yMatrix[row, term] = yValue;
							}
							xMatrix[row, term] = xValue;
							row++;
						}
					}
				}
				if (addConstantColumn)
				{
					// Fills column terms, rows 0 to rows-1, with 1.0.
					xMatrix.븹(terms, 0, rows - 1, 1.0);
				}
			}
			return true;
		}

		internal void Initialize()
		{
			sg_쿌 group = this.GetChartGroup().GetGroup();
			sg_틙.agf data = this.source.뻓();
			this.valueData = data.뺜().뽌();
			this.xData = data.뻈().뽌();
			this.sizeData = data.뻓().뽌();
			this.exactX = group.뾯();
			// Category-based means the group's 뽭() is false, the same test AxisGroup.Initialize
			// uses to separate x values from categories.
			this.categoryBased = !group.뽭();
			this.stacked = group.뽌();
			this.bubble = group.뾺();
			// A series without value data has no points, and LoadPoints creates none for it.
			this.pointCount = ((this.valueData != null) ? this.valueData.비() : 0);
		}

		/// <summary>
		/// Stores series ranges from the data's aggregates, feeds them into the context and creates
		/// one point per value. Category-based series take positions from the axis group; the
		/// others use x data, and bubble series also read a size.
		/// </summary>
		internal void LoadPoints(ChartCalculator.CalculationContext context)
		{
			context.SetSeries(this);
			if (this.valueData != null)
			{
				ChartCalculator.AxisGroup axisGroup = context.GetAxisGroup();
				this.valueMin = this.valueData.빻();
				this.valueMax = this.valueData.빥();
				if (this.categoryBased)
				{
					// Category-based ranges come from the axis group, so 5 points give 1..5
					// without a time scale.
					axisGroup.GetCategoryRange(this.pointCount, out this.categoryMin, out this.categoryMax);
				}
				else if (this.xData != null)
				{
					this.categoryMin = this.xData.빻();
					this.categoryMax = this.xData.빥();
				}
				if (this.sizeData != null)
				{
					this.sizeMax = this.sizeData.빥();
					this.sizeSecondaryMax = this.sizeData.빚();
				}
				context.IncludeValueRange(this.valueMin, this.valueMax);
				context.IncludeCategoryRange(this.categoryMin, this.categoryMax);
				context.IncludeSizes(this.sizeMax, this.sizeSecondaryMax);
				this.points.븹(this.pointCount);
				for (int i = 0; i < this.pointCount; i++)
				{
					sg_틃 point = this.points.븹();
					sg_퇆 categoryState;
					sg_퇆 valueState;
					double position;
					double scaledCategory;
					double pointIndex = (double)i;
					double category;
					double value = this.valueData.븹(i, out valueState);
					double rawValue = value;
					double size = double.NaN;
					if (this.categoryBased)
					{
						axisGroup.GetCategoryPosition(i, out category, out scaledCategory, out categoryState);
						// Position is the 0-based index, while category and scaledCategory come
						// from the axis group or its time scale.
						position = (double)i;
					}
					else
					{
						categoryState = sg_퇆.비;
						// Without x data, x is 0 with state 비.
						double x = (this.xData != null) ? this.xData.븹(i, out categoryState) : 0.0;
						category = x;
						scaledCategory = x;
						position = x;
						if (!this.exactX)
						{
							// Not exact x: an x of 3 is placed at position 2.
							position -= 1.0;
						}
						if (this.bubble)
						{
							sg_퇆 sizeState;
							size = this.sizeData.븹(i, out sizeState);
						}
					}
					point.븹(position, scaledCategory, pointIndex, category, rawValue, value, size, categoryState, valueState);
				}
				// Runs after all points exist, and only for an active time scale.
				if (this.categoryBased && axisGroup.IsTimeScaleActive())
				{
					this.points.븹(sg_틃.agb.븹);
				}
			}
			// Error bars and trendlines are loaded even when there is no value data;
			// ErrorBarList.Load checks HasPoints itself.
			this.errorBars.Load(context);
			this.trendlines.Load(context);
		}

		/// <summary>
		/// Only category-based series have time-scale positions; trendlines follow so their display
		/// range is mapped too.
		/// </summary>
		internal void ApplyTimeScale(ChartCalculator.CalculationContext context)
		{
			if (this.categoryBased)
			{
				sg_퉶 timeScale = context.GetTimeScale();
				for (int i = 0; i < this.pointCount; i++)
				{
					sg_틃 point = this.points[i];
					timeScale.븹(point);
				}
				this.trendlines.ApplyTimeScale(context);
			}
		}

		/// <summary>
		/// Runs in log space after ConvertRangesToLog. When error bars or trendlines exist, it
		/// fills per-point arrays, plotted count and means. When smoothing is on, it samples curve
		/// segments into the range. The arrays are pooled and released at the end, so error bars
		/// and trendlines are calculated inside this call.
		/// </summary>
		internal void CalculateStatistics(ChartCalculator.CalculationContext context)
		{
			if (!this.HasPoints())
			{
				return;
			}
			sg_쿌 group = context.GetGroup();
			sg_쿌.aeh features = group.쀒();
			bool hasErrorBars = this.HasErrorBars();
			bool hasTrendlines = this.HasTrendlines();
			// Smoothing needs both the series' Smooth setting and the group's 빥() feature.
			bool smooth = this.source.get_Smooth() && features.빥();
			bool needsValues = hasErrorBars || hasTrendlines;
			if (needsValues || smooth)
			{
				context.GetPool().븹();
				try
				{
					SpreadsheetGear.Charts.DisplayBlanksAs displayBlanksAs = group.쀇();
					int count = this.GetPointCount();
					double sumX = 0.0;
					double sumY = 0.0;
					if (needsValues)
					{
						this.xValues = context.GetPool().븹(count, 1);
						this.rawValues = context.GetPool().븹(count, 1);
						if (this.stacked)
						{
							this.stackedValues = context.GetPool().븹(count, 1);
						}
					}
					double x0 = 0.0;
					double y0 = 0.0;
					double x1 = 0.0;
					double y1 = 0.0;
					double x2 = 0.0;
					double y2 = 0.0;
					double x3 = 0.0;
					double y3 = 0.0;
					int runLength = 0;
					for (int i = 0; i < count; i++)
					{
						sg_틃 point = this.GetPoints()[i];
						double x = point.빻();
						double y = point.빏();
						double stackedY = point.빚();
						bool plotted;
						bool breaksLine;
						switch (point.뺧())
						{
							// Blank state 비 is plotted only when shown as zero and breaks a
							// smoothed line when not plotted. State 빚 neither plots nor breaks.
							// State 빏 is plotted but breaks the line under NotPlotted. Every other
							// state plots.
							case sg_퇆.비:
								plotted = (displayBlanksAs == SpreadsheetGear.Charts.DisplayBlanksAs.Zero);
								breaksLine = (displayBlanksAs == SpreadsheetGear.Charts.DisplayBlanksAs.NotPlotted);
								break;
							case sg_퇆.빚:
								plotted = (breaksLine = false);
								break;
							case sg_퇆.빏:
								plotted = true;
								breaksLine = (displayBlanksAs == SpreadsheetGear.Charts.DisplayBlanksAs.NotPlotted);
								break;
							default:
								plotted = true;
								breaksLine = false;
								break;
						}
						if (needsValues)
						{
							double xValue = x;
							double yValue = y;
							double stackedValue = stackedY;
							if (plotted)
							{
								// The Y mean uses stacked values, so error bars and statistics
								// describe the stacked series.
								sumX += x;
								sumY += stackedY;
								this.plottedCount++;
							}
							else
							{
								// An unplotted point keeps each coordinate whose own state is 븹
								// and marks the others NaN, so GetPlottedPoint reports it with
								// state 비.
								if (point.뺜() != sg_퇆.븹)
								{
									xValue = double.NaN;
								}
								if (point.뺑() != sg_퇆.븹)
								{
									yValue = double.NaN;
									stackedValue = double.NaN;
								}
							}
							this.xValues[i, 0] = xValue;
							this.rawValues[i, 0] = yValue;
							if (this.stacked)
							{
								this.stackedValues[i, 0] = stackedValue;
							}
						}
						if (smooth)
						{
							// Keeps a sliding window of the last four plotted points, already in
							// log space. With plotted A, B, C and D: C draws A to B (A repeated as
							// first control), D draws B to C, and the end draws C to D (D
							// repeated). Two plotted points give no samples.
							if (plotted)
							{
								x0 = x1;
								y0 = y1;
								x1 = x2;
								y1 = y2;
								x2 = x3;
								y2 = y3;
								x3 = x;
								y3 = stackedY;
								context.ToCategoryLog(ref x3);
								context.ToValueLog(ref y3);
								if (runLength > 1)
								{
									if (runLength == 2)
									{
										this.AddCurveSegment(context, x1, y1, x1, y1, x2, y2, x3, y3);
									}
									else
									{
										this.AddCurveSegment(context, x0, y0, x1, y1, x2, y2, x3, y3);
									}
								}
								runLength++;
							}
							// A break closes the curve with its last segment and starts a new run.
							if (breaksLine)
							{
								if (runLength > 2)
								{
									this.AddCurveSegment(context, x1, y1, x2, y2, x3, y3, x3, y3);
								}
								runLength = 0;
							}
						}
					}
					if (runLength > 2)
					{
						this.AddCurveSegment(context, x1, y1, x2, y2, x3, y3, x3, y3);
					}
					if (needsValues)
					{
						// Unstacked series reuse the raw array so GetPlottedPoint's stackedY has
						// data.
						if (this.stackedValues == null)
						{
							this.stackedValues = this.rawValues;
						}
						if (this.HasPlottedPoints())
						{
							this.meanX = sumX / (double)this.plottedCount;
							this.meanY = sumY / (double)this.plottedCount;
						}
					}
					if (hasErrorBars)
					{
						this.errorBars.Calculate(context);
					}
					if (hasTrendlines)
					{
						this.trendlines.Calculate(context);
					}
				}
				finally
				{
					this.stackedValues = null;
					this.xValues = (this.rawValues = null);
					context.GetPool().비();
				}
			}
		}

		/// <summary>
		/// Adds nine interior samples of one segment (t from 0.1 up to about 0.9) to the range,
		/// with significance checks; the endpoints are data points already counted, and values are
		/// already in log space.
		/// </summary>
		private void AddCurveSegment(ChartCalculator.CalculationContext context, double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3)
		{
			double start = 0.1;
			double end = 0.9;
			double step = 0.1;
			double t = start;
			while (t <= end)
			{
				double x;
				double y;
				this.EvaluateCurve(x0, y0, x1, y1, x2, y2, x3, y3, t, out x, out y);
				context.AddPoint(x, y, false, true);
				t += step;
			}
		}

		/// <summary>
		/// Catmull-Rom spline between the second and third points: t = 0 returns (x1, y1) and t = 1
		/// returns (x2, y2).
		/// </summary>
		private void EvaluateCurve(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3, double t, out double x, out double y)
		{
			double t2 = t * t;
			double t3 = t2 * t;
			x = 0.5 * (2.0 * x1 + (-x0 + x2) * t + (2.0 * x0 - 5.0 * x1 + 4.0 * x2 - x3) * t2 + (-x0 + 3.0 * x1 - 3.0 * x2 + x3) * t3);
			y = 0.5 * (2.0 * y1 + (-y0 + y2) * t + (2.0 * y0 - 5.0 * y1 + 4.0 * y2 - y3) * t2 + (-y0 + 3.0 * y1 - 3.0 * y2 + y3) * t3);
		}

		/// <summary>
		/// Holds the series of one chart group and their largest point count.
		/// </summary>
		internal class SeriesList
		{
			private readonly ChartCalculator.ChartGroup chartGroup;
			private readonly sg_쌉<ChartCalculator.Series> items;
			private int maxPointCount;

			internal SeriesList(ChartCalculator.ChartGroup chartGroup)
			{
				this.chartGroup = chartGroup;
				this.items = new sg_쌉<ChartCalculator.Series>();
			}

			internal ChartCalculator.Series this[int index]
			{
				get
				{
					return this.items[index];
				}
			}

			internal sg_쿌 GetGroup()
			{
				return this.GetChartGroup().GetGroup();
			}

			internal ChartCalculator.ChartGroup GetChartGroup()
			{
				return this.chartGroup;
			}

			internal sg_쾶 GetChart()
			{
				return this.GetChartGroup().GetChart();
			}

			internal int GetCount()
			{
				return this.items.빰();
			}

			internal int GetMaxPointCount()
			{
				return this.maxPointCount;
			}

			internal ChartCalculator.Series GetFirst()
			{
				if (this.GetCount() <= 0)
				{
					return null;
				}
				return this.items[0];
			}

			/// <summary>
			/// Matches by reference, so only the same source object is found.
			/// </summary>
			internal ChartCalculator.Series Find(sg_틙 source)
			{
				int count = this.GetCount();
				for (int i = 0; i < count; i++)
				{
					ChartCalculator.Series series = this.items[i];
					if (object.ReferenceEquals(series.GetSource(), source))
					{
						return series;
					}
				}
				return null;
			}

			internal void Initialize()
			{
				// When the chart's 샂() is true, only series whose data passes 뽁() are kept. A
				// series' index is its position in this list, not in the source list.
				sg_쌉<sg_틙> sources = this.GetGroup().뼕().뺆();
				bool onlyVisible = this.GetChart().샂();
				int maxPoints = 0;
				int count = sources.빰();
				for (int i = 0; i < count; i++)
				{
					sg_틙 source = sources[i];
					if (!onlyVisible || source.뻓().뺜().뽁())
					{
						ChartCalculator.Series item = new ChartCalculator.Series(this, source, this.GetCount());
						item.Initialize();
						maxPoints = System.Math.Max(maxPoints, item.GetPointCount());
						this.items.빚(item);
					}
				}
				this.maxPointCount = maxPoints;
			}

			internal void LoadPoints(ChartCalculator.CalculationContext context)
			{
				for (int i = 0; i < this.GetCount(); i++)
				{
					this.items[i].LoadPoints(context);
				}
			}

			internal void CalculateStatistics(ChartCalculator.CalculationContext context)
			{
				for (int i = 0; i < this.GetCount(); i++)
				{
					this.items[i].CalculateStatistics(context);
				}
			}

			internal void ApplyTimeScale(ChartCalculator.CalculationContext context)
			{
				for (int i = 0; i < this.GetCount(); i++)
				{
					this.items[i].ApplyTimeScale(context);
				}
			}
		}

		/// <summary>
		/// Describes one error bar definition of a series. bounds holds a start (column 0) and end
		/// (column 1) per point; NaN means no bar.
		/// </summary>
		internal class ErrorBar
		{
			private readonly ChartCalculator.Series.ErrorBar.ErrorBarList list;
			private sg_틙.agp source;
			private sg_웧 bounds;

			internal ErrorBar(ChartCalculator.Series.ErrorBar.ErrorBarList list)
			{
				this.list = list;
			}

			internal sg_틙.agp GetSource()
			{
				return this.source;
			}

			internal ChartCalculator.Series GetSeries()
			{
				return this.list.GetSeries();
			}

			/// <summary>
			/// A NaN start means no bar at that point; both outputs then become 0 with state 비.
			/// </summary>
			internal void GetBounds(int pointIndex, out double start, out double end, out sg_퇆 state)
			{
				start = this.bounds[pointIndex, 0];
				if (double.IsNaN(start))
				{
					start = (end = 0.0);
					state = sg_퇆.비;
					return;
				}
				end = this.bounds[pointIndex, 1];
				state = sg_퇆.븹;
			}

			internal void SetSource(sg_틙.agp source)
			{
				this.source = source;
			}

			/// <summary>
			/// Computes each point's bar from its type, direction and amount, using the series'
			/// means and the list's statistics. Each end is fed to the context in log space without
			/// a significance check, so the axis range covers it.
			/// </summary>
			internal void Calculate(ChartCalculator.CalculationContext context)
			{
				ChartCalculator.Series series = this.GetSeries();
				sg_쿌 group = context.GetGroup();
				ChartCalculator.ChartGroup chartGroup = context.GetChartGroup();
				sg_웑.tq customData = this.source.뺆().뽌();
				int count = series.GetPointCount();
				bool hasStatistics = series.HasSeveralPlottedPoints();
				double meanX = series.GetMeanX();
				double meanY = series.GetMeanY();
				double stdDevX = this.list.GetStdDevX();
				double stdDevY = this.list.GetStdDevY();
				double stdErrorX = this.list.GetStdErrorX();
				double stdErrorY = this.list.GetStdErrorY();
				this.bounds = new sg_웧(count, 2);
				bool percentStacked = group.뽗();
				sg_턖 direction = this.source.빥();
				SpreadsheetGear.Charts.ErrorBarType type = this.source.빚();
				double amount = this.source.빏();
				bool alongValues = true;
				bool positive = true;
				// Direction 빚 points down along values, 븹 runs along categories, 비 runs along
				// categories and points down, and any other direction points up along values.
				switch (direction)
				{
					case sg_턖.빚:
						positive = false;
						break;
					case sg_턖.븹:
						alongValues = false;
						break;
					case sg_턖.비:
						alongValues = false;
						positive = false;
						break;
				}
				bool scaleToPercent = percentStacked;
				// Percent-stacked groups scale bar sizes to percentages, except for StDev and
				// StError.
				if (type == SpreadsheetGear.Charts.ErrorBarType.StDev || type == SpreadsheetGear.Charts.ErrorBarType.StError)
				{
					scaleToPercent = false;
				}
				for (int i = 0; i < count; i++)
				{
					double start = double.NaN;
					double end = double.NaN;
					double x;
					double y;
					double stackedY;
					sg_퇆 pointState;
					series.GetPlottedPoint(i, out x, out y, out stackedY, out pointState);
					if (pointState == sg_퇆.븹)
					{
						sg_퇆 state = sg_퇆.비;
						double origin = 0.0;
						double size = 0.0;
						switch (type)
						{
							// Percent: a y of 40 with amount 5 gives a size of 2, starting at the
							// stacked top.
							case SpreadsheetGear.Charts.ErrorBarType.Percent:
								if (alongValues)
								{
									origin = stackedY;
									size = y * amount / 100.0;
								}
								else
								{
									origin = x;
									size = x * amount / 100.0;
								}
								state = sg_퇆.븹;
								break;
							case SpreadsheetGear.Charts.ErrorBarType.StDev:
								// StDev bars start at the series mean and have the same size,
								// amount times the standard deviation, at every point; they need
								// at least two plotted points.
								if (hasStatistics)
								{
									if (alongValues)
									{
										origin = meanY;
										size = stdDevY;
									}
									else
									{
										origin = meanX;
										size = stdDevX;
									}
									size *= amount;
									state = sg_퇆.븹;
								}
								break;
							case SpreadsheetGear.Charts.ErrorBarType.StError:
								if (hasStatistics)
								{
									if (alongValues)
									{
										// StError bars start at the point and use the standard
										// error as is; the amount is not applied.
										origin = stackedY;
										size = stdErrorY;
									}
									else
									{
										origin = x;
										size = stdErrorX;
									}
									state = sg_퇆.븹;
								}
								break;
							case SpreadsheetGear.Charts.ErrorBarType.Custom:
								// Custom sizes come per point from the custom data, and its state
								// decides whether the bar exists.
								if (customData != null)
								{
									double customSize = customData.븹(i, out state);
									if (state == sg_퇆.븹)
									{
										origin = (alongValues ? stackedY : x);
										size = customSize;
									}
								}
								break;
							case SpreadsheetGear.Charts.ErrorBarType.FixedValue:
							default:
								origin = (alongValues ? stackedY : x);
								size = amount;
								state = sg_퇆.븹;
								break;
						}
						// A point whose stack total is 0 or less gets no bar.
						if (scaleToPercent && !chartGroup.ToPercent(i, ref size))
						{
							state = sg_퇆.비;
						}
						if (state == sg_퇆.븹)
						{
							if (!positive)
							{
								// The end is start plus size, after size is negated for the down
								// direction.
								size = -size;
							}
							start = origin;
							end = start + size;
							if (alongValues)
							{
								context.AddValue(end, true, false);
							}
							else
							{
								context.AddCategory(end, true, false);
							}
						}
					}
					this.bounds[i, 0] = start;
					this.bounds[i, 1] = end;
				}
			}

			/// <summary>
			/// Holds a series' error bars and the standard deviation and standard error they share.
			/// </summary>
			internal class ErrorBarList
			{
				private readonly ChartCalculator.Series series;
				private readonly sg_쌉<ChartCalculator.Series.ErrorBar> errorBars;
				private double stdDevX;
				private double stdDevY;
				private double stdErrorX;
				private double stdErrorY;
				private bool needsStdDev;
				private bool needsStdError;

				internal ErrorBarList(ChartCalculator.Series series)
				{
					this.series = series;
					this.errorBars = new sg_쌉<ChartCalculator.Series.ErrorBar>();
				}

				internal ChartCalculator.Series.ErrorBar this[int index]
				{
					get
					{
						return this.errorBars[index];
					}
				}

				internal int GetCount()
				{
					return this.errorBars.빰();
				}

				internal double GetStdDevX()
				{
					return this.stdDevX;
				}

				internal double GetStdDevY()
				{
					return this.stdDevY;
				}

				internal double GetStdErrorX()
				{
					return this.stdErrorX;
				}

				internal double GetStdErrorY()
				{
					return this.stdErrorY;
				}

				internal bool HasErrorBars()
				{
					return this.GetCount() > 0;
				}

				internal sg_틙 GetSource()
				{
					return this.GetSeries().GetSource();
				}

				internal ChartCalculator.Series GetSeries()
				{
					return this.series;
				}

				internal bool NeedsStdDev()
				{
					return this.needsStdDev;
				}

				internal bool NeedsStdError()
				{
					return this.needsStdError;
				}

				/// <summary>
				/// Loads bars only when the source's 뼫() is true and the series has points; null
				/// entries are skipped. StDev and StError bars raise flags so Calculate computes
				/// statistics.
				/// </summary>
				internal void Load(ChartCalculator.CalculationContext context)
				{
					sg_틙 source = this.GetSource();
					if (source.뼫() && this.GetSeries().HasPoints())
					{
						sg_쌉<sg_틙.agp> sources = source.뻈().뺑();
						int count = sources.빰();
						for (int i = 0; i < count; i++)
						{
							sg_틙.agp errorBarSource = sources[i];
							if (errorBarSource != null)
							{
								ChartCalculator.Series.ErrorBar item = new ChartCalculator.Series.ErrorBar(this);
								item.SetSource(errorBarSource);
								this.errorBars.빚(item);
								switch (errorBarSource.빚())
								{
									case SpreadsheetGear.Charts.ErrorBarType.StDev:
										this.needsStdDev = true;
										break;
									case SpreadsheetGear.Charts.ErrorBarType.StError:
										this.needsStdError = true;
										break;
								}
							}
						}
					}
				}

				internal void Calculate(ChartCalculator.CalculationContext context)
				{
					if (this.NeedsStdDev() || this.NeedsStdError())
					{
						ChartCalculator.Series series = this.GetSeries();
						// Sample statistics need at least two plotted points; otherwise they stay
						// 0.
						if (series.HasSeveralPlottedPoints())
						{
							int plotted = series.GetPlottedCount();
							int count = series.GetPointCount();
							double meanX = series.GetMeanX();
							double meanY = series.GetMeanY();
							double sumSquaresX = 0.0;
							double sumSquaresY = 0.0;
							for (int i = 0; i < count; i++)
							{
								double x;
								double y;
								double stackedY;
								sg_퇆 state;
								series.GetPlottedPoint(i, out x, out y, out stackedY, out state);
								if (state == sg_퇆.븹)
								{
									double deltaX = x - meanX;
									double deltaY = stackedY - meanY;
									sumSquaresX += deltaX * deltaX;
									sumSquaresY += deltaY * deltaY;
								}
							}
							// Divides by n-1. Stacked y values 2, 4 and 6 have mean 4 and squared
							// deviations summing to 8, so the standard deviation is 2 and the
							// standard error is 2/√3, about 1.155.
							int degrees = plotted - 1;
							this.stdDevX = System.Math.Sqrt(sumSquaresX / degrees);
							this.stdDevY = System.Math.Sqrt(sumSquaresY / degrees);
							this.stdErrorX = this.stdDevX / System.Math.Sqrt((double)plotted);
							this.stdErrorY = this.stdDevY / System.Math.Sqrt((double)plotted);
						}
					}
					int errorBarCount = this.GetCount();
					for (int i = 0; i < errorBarCount; i++)
					{
						this.errorBars[i].Calculate(context);
					}
				}
			}
		}

		/// <summary>
		/// Describes one trendline of a series. It fits the line and samples it into the range
		/// while series statistics run, builds its label text and maps its display range onto a
		/// time scale.
		/// </summary>
		internal class Trendline
		{
			private readonly ChartCalculator.Series.Trendline.TrendlineList list;
			private sg_틙.ags source;
			/// <summary>
			/// For moving averages: one row per window, with x in column 0 and the average in
			/// column 1.
			/// </summary>
			private sg_웧 movingAverage;
			private sg_웧.tv coefficients;
			private double rangeStart;
			private double rangeEnd;
			private double displayStart;
			private double displayEnd;
			/// <summary>
			/// factor and constant are the fitted parameters that CalculateLine uses for each type;
			/// polynomial terms use coefficients instead of factor.
			/// </summary>
			private double factor;
			private double constant;
			private double rSquared;
			private bool hasLine;
			private bool needsCurve;

			internal Trendline(ChartCalculator.Series.Trendline.TrendlineList list)
			{
				this.list = list;
			}

			internal sg_쾶 GetChart()
			{
				return this.GetSource().뻞();
			}

			internal double GetRangeEnd()
			{
				return this.rangeEnd;
			}

			internal double GetRangeStart()
			{
				return this.rangeStart;
			}

			internal double GetDisplayEnd()
			{
				return this.displayEnd;
			}

			internal double GetDisplayStart()
			{
				return this.displayStart;
			}

			internal bool ShowsEquation()
			{
				return this.GetSource().get_DisplayEquation() && this.GetSource().뺧();
			}

			internal bool ShowsRSquared()
			{
				return this.GetSource().get_DisplayRSquared() && this.GetSource().뺧();
			}

			/// <summary>
			/// R² is computed only when it is shown and the series source's 뻈().뺑().뾤() is true.
			/// </summary>
			internal bool NeedsRSquared()
			{
				return this.ShowsRSquared() && this.GetSource().뻈().뺑().뾤();
			}

			internal bool HasLine()
			{
				return this.hasLine;
			}

			internal bool HasLabel()
			{
				return this.GetTrendlineType() != SpreadsheetGear.Charts.TrendlineType.MovingAvg && (this.ShowsEquation() || this.ShowsRSquared());
			}

			internal bool IsMovingAverage()
			{
				return this.GetTrendlineType() == SpreadsheetGear.Charts.TrendlineType.MovingAvg;
			}

			internal ChartCalculator.Series GetSeries()
			{
				return this.list.GetSeries();
			}

			internal sg_틙.ags GetSource()
			{
				return this.source;
			}

			internal SpreadsheetGear.Charts.TrendlineType GetTrendlineType()
			{
				return this.GetSource().get_Type();
			}

			/// <summary>
			/// A polynomial with two or fewer plotted points is treated as linear, here and in
			/// Calculate, CalculateLine and label text.
			/// </summary>
			internal SpreadsheetGear.Charts.TrendlineType GetEffectiveType()
			{
				SpreadsheetGear.Charts.TrendlineType trendlineType = this.GetTrendlineType();
				if (trendlineType == SpreadsheetGear.Charts.TrendlineType.Polynomial && this.GetSeries().GetPlottedCount() <= 2)
				{
					trendlineType = SpreadsheetGear.Charts.TrendlineType.Linear;
				}
				return trendlineType;
			}

			internal bool NeedsCurve()
			{
				return this.needsCurve;
			}

			/// <summary>
			/// Moving averages return their stored matrix and ignore count, start and end. Other
			/// types get a fresh pool matrix of count rows sampled across start..end.
			/// </summary>
			internal sg_웧 GetLinePoints(sg_웧.tw pool, int count, double start, double end)
			{
				if (this.GetTrendlineType() == SpreadsheetGear.Charts.TrendlineType.MovingAvg)
				{
					return this.movingAverage;
				}
				sg_웧 points = pool.븹(count, 2);
				this.CalculateLine(null, points, count, start, end);
				return points;
			}

			/// <summary>
			/// Builds the label in the chart's shared text buffer, which is emptied first. Zero
			/// parts are left out and factors of 1 are not written. A linear fit with factor 2 and
			/// constant -3 gives the pattern "y = 2x - 3". Polynomial terms run from the highest
			/// power down. R² follows on a new line after any equation.
			/// </summary>
			internal string GetLabelText(sg_틯 labelFormat, out SpreadsheetGear.Color color)
			{
				SpreadsheetGear.Charts.TrendlineType trendlineType = this.GetEffectiveType();
				sg_쾶 chart = this.GetChart();
				sg_잗 text = chart.뼫().efc;
				text.뺲(0);
				// Falls back to the chart's default number format when the label has none.
				sg_씃 numberFormat = labelFormat.뽢().뾎();
				if (numberFormat == null)
				{
					numberFormat = chart.뺜();
				}
				color = SpreadsheetGear.Colors.hav;
				bool hasEquation = false;
				if (this.ShowsEquation())
				{
					bool hasFactor = this.factor != 0.0;
					bool hasConstant = this.constant != 0.0;
					bool negativeConstant = this.constant < 0.0;
					text.빰("y = ");
					switch (trendlineType)
					{
						case SpreadsheetGear.Charts.TrendlineType.Linear:
							if (hasFactor)
							{
								if (this.factor != 1.0)
								{
									this.AppendNumber(this.factor, numberFormat, ref text);
								}
								text.빰("x");
							}
							if (hasConstant)
							{
								if (negativeConstant)
								{
									text.빰(" - ");
									this.AppendNumber(System.Math.Abs(this.constant), numberFormat, ref text);
								}
								else
								{
									if (hasFactor)
									{
										text.빰(" + ");
									}
									this.AppendNumber(this.constant, numberFormat, ref text);
								}
							}
							break;
						case SpreadsheetGear.Charts.TrendlineType.Exponential:
							if (hasConstant && (this.constant != 1.0 || !hasFactor))
							{
								this.AppendNumber(this.constant, numberFormat, ref text);
							}
							if (hasFactor)
							{
								text.빰("e^");
								if (this.factor != 1.0)
								{
									this.AppendNumber(this.factor, numberFormat, true, ref text);
								}
								text.빰("x");
							}
							break;
						case SpreadsheetGear.Charts.TrendlineType.Logarithmic:
							if (hasFactor)
							{
								if (this.factor != 1.0)
								{
									this.AppendNumber(this.factor, numberFormat, true, ref text);
								}
								text.빰("");
							}
							if (hasConstant)
							{
								if (negativeConstant)
								{
									text.빰(" - ");
									this.AppendNumber(System.Math.Abs(this.constant), numberFormat, ref text);
								}
								else
								{
									if (hasFactor)
									{
										text.빰(" + ");
									}
									this.AppendNumber(this.constant, numberFormat, ref text);
								}
							}
							break;
						case SpreadsheetGear.Charts.TrendlineType.Polynomial:
						{
							bool hasTerm = false;
							for (int term = this.coefficients.dxy; term-- > 0; )
							{
								double power = (double)(term + 1);
								double coefficient = this.coefficients[term];
								if (coefficient != 0.0)
								{
									if (coefficient != 1.0)
									{
										bool negative = coefficient < 0.0;
										if (hasTerm)
										{
											if (negative)
											{
												text.빰(" - ");
												this.AppendNumber(System.Math.Abs(coefficient), numberFormat, ref text);
											}
											else
											{
												text.빰(" + ");
												this.AppendNumber(coefficient, numberFormat, ref text);
											}
										}
										else
										{
											this.AppendNumber(coefficient, numberFormat, ref text);
										}
									}
									text.빰("x");
									if (power > 1.0)
									{
										text.빰("^" + power.ToString());
									}
									hasTerm = true;
								}
							}
							if (hasConstant)
							{
								if (negativeConstant)
								{
									text.빰(" - ");
									this.AppendNumber(System.Math.Abs(this.constant), numberFormat, ref text);
								}
								else
								{
									if (hasTerm)
									{
										text.빰(" + ");
									}
									this.AppendNumber(this.constant, numberFormat, ref text);
								}
							}
							break;
						}
						case SpreadsheetGear.Charts.TrendlineType.Power:
							if (hasConstant && this.constant != 1.0)
							{
								this.AppendNumber(this.constant, numberFormat, ref text);
							}
							text.빰("x");
							if (hasFactor && this.factor != 1.0)
							{
								text.빰("^");
								this.AppendNumber(this.factor, numberFormat, true, ref text);
							}
							break;
					}
					hasEquation = true;
				}
				if (this.ShowsRSquared())
				{
					if (hasEquation)
					{
						text.빰("\r\n");
					}
					text.빰("R^2 = ");
					// An R² of exactly 0 leaves only "R^2 = ".
					if (this.rSquared != 0.0)
					{
						this.AppendNumber(this.rSquared, numberFormat, true, ref text);
					}
				}
				return text.ToString();
			}

			internal void SetSource(sg_틙.ags source)
			{
				this.source = source;
			}

			/// <summary>
			/// Fits the trendline over the series' plotted points. Moving averages are computed
			/// directly; other types get an extended x range and a regression, then are sampled
			/// into the context range. hasLine and the display range are set only when the fit
			/// completes.
			/// </summary>
			internal void Calculate(ChartCalculator.CalculationContext context)
			{
				ChartCalculator.Series series = this.GetSeries();
				int plotted = series.GetPlottedCount();
				// Fewer than two plotted points leave hasLine false.
				if (plotted < 2)
				{
					return;
				}
				int count = series.GetPointCount();
				SpreadsheetGear.Charts.TrendlineType trendlineType = this.GetEffectiveType();
				if (trendlineType == SpreadsheetGear.Charts.TrendlineType.MovingAvg)
				{
					double sum = 0.0;
					int missing = 0;
					int period = this.GetSource().get_Period();
					int lag = period - 1;
					// With period p, each window ends at point i and is stored at row i-(p-1).
					// Five points with period 2 give four rows.
					int resultCount = count - lag;
					if (resultCount < 2)
					{
						return;
					}
					this.movingAverage = new sg_웧(resultCount, 2);
					this.needsCurve = false;
					int valid = 0;
					for (int i = 0; i < count; i++)
					{
						double x;
						double y;
						sg_퇆 state;
						series.GetPlottedPoint(i, out x, out y, out state);
						// A running sum of non-NaN y values in the window; missing counts the
						// NaNs. For y values 1, 3 and 5 with period 2, the averages are 2 and 4,
						// each at the x of the window's last point.
						if (!double.IsNaN(y))
						{
							sum += y;
						}
						else
						{
							missing++;
						}
						int target = i - lag;
						if (target >= 0)
						{
							int used = period - missing;
							double averageX;
							double averageY;
							if (used > 0)
							{
								averageX = x;
								averageY = sum / used;
								valid++;
							}
							else
							{
								averageX = (averageY = double.NaN);
							}
							this.movingAverage[target, 0] = averageX;
							this.movingAverage[target, 1] = averageY;
							// After writing, the oldest point leaves the window.
							series.GetPlottedPoint(target, out x, out y, out state);
							if (!double.IsNaN(y))
							{
								sum -= y;
							}
							else
							{
								missing--;
							}
						}
					}
					// A line needs at least two valid averages.
					this.hasLine = valid > 1;
					return;
				}
				double minX = series.GetCategoryMin();
				double maxX = series.GetCategoryMax();
				// A single distinct x leaves nothing to fit.
				if (minX >= maxX)
				{
					return;
				}
				// Negative extensions are ignored. With x from 1 to 10, backward 2 and forward 3,
				// the range is -1..13.
				double backward = System.Math.Max(0.0, this.GetSource().get_Backward());
				double forward = System.Math.Max(0.0, this.GetSource().get_Forward());
				this.rangeStart = minX - backward;
				this.rangeEnd = maxX + forward;
				ChartCalculator.AxisGroup axisGroup = context.GetAxisGroup();
				// On a time scale the start is not extended, and the end extends through the
				// scale's 빚.
				if (axisGroup.HasTimeScale())
				{
					this.rangeStart = minX;
					if (forward > 0.0)
					{
						this.rangeEnd = axisGroup.GetTimeScale().빚(maxX, forward);
					}
				}
				double width = System.Math.Abs(this.rangeEnd - this.rangeStart);
				this.needsCurve = true;
				bool logX = false;
				bool logY = false;
				bool exponentialResult = false;
				bool interceptIsAuto = this.GetSource().get_InterceptIsAuto();
				double intercept = this.GetSource().get_Intercept();
				int order = 1;
				switch (trendlineType)
				{
					case SpreadsheetGear.Charts.TrendlineType.Linear:
						// A straight line needs only two samples unless an axis is logarithmic.
						this.needsCurve = context.HasLogScale();
						break;
					case SpreadsheetGear.Charts.TrendlineType.Exponential:
						// Exponential fits are linear fits of log y; the constant is exponentiated
						// afterwards.
						logY = (exponentialResult = true);
						break;
					case SpreadsheetGear.Charts.TrendlineType.Logarithmic:
						// Logarithmic fits force an automatic intercept and need a positive x
						// range. A range of -1..13 (width 14) becomes 0.14..14.14.
						logX = (interceptIsAuto = true);
						if (this.rangeStart <= 0.0)
						{
							this.rangeStart = width / 100.0;
							this.rangeEnd = this.rangeStart + width;
						}
						break;
					case SpreadsheetGear.Charts.TrendlineType.Polynomial:
						// Order is capped at one less than the plotted count, so 3 points with
						// order 6 give order 2.
						order = System.Math.Min(this.GetSource().get_Order(), plotted - 1);
						break;
					case SpreadsheetGear.Charts.TrendlineType.Power:
						exponentialResult = (interceptIsAuto = (logY = (logX = true)));
						break;
				}
				context.GetPool().븹();
				context.GetSecondaryPool().븹();
				try
				{
					bool linearFit = order < 2;
					bool needsRSquared = this.NeedsRSquared();
					// A constant column is needed for polynomial fits, or for R², with an
					// automatic intercept.
					bool addConstant = interceptIsAuto && (!linearFit || needsRSquared);
					sg_웧 xMatrix;
					sg_웧 yMatrix;
					if (!series.TryGetRegressionData(context, out xMatrix, out yMatrix, intercept, interceptIsAuto, addConstant, logX, logY, order))
					{
						return;
					}
					int rows = xMatrix.뺜();
					int columns = xMatrix.뻴();
					int termCount = addConstant ? (columns - 1) : columns;
					sg_웧 design = xMatrix;
					sg_웧 observed = null;
					sg_웧.tv solution;
					double offset = 0.0;
					// design is a copy of xMatrix for polynomial fits or R², leaving xMatrix
					// separate for the solver call and the R² rows.
					if (!linearFit || needsRSquared)
					{
						design = context.GetPool().븹(rows, columns);
						design.비(xMatrix);
					}
					if (needsRSquared)
					{
						observed = context.GetPool().븹(rows, 1);
						observed.비(yMatrix);
					}
					bool[] dropped = null;
					if (linearFit)
					{
						if (interceptIsAuto)
						{
							// With an automatic intercept, the fit gives factor and constant; the
							// raw constant is kept as offset for R² predictions.
							sg_웧.븹(xMatrix, yMatrix, out this.factor, out this.constant);
							solution = context.GetPool().비(2);
							solution[0] = this.factor;
							solution[1] = this.constant;
							offset = this.constant;
							if (exponentialResult)
							{
								this.constant = System.Math.Exp(this.constant);
							}
						}
						else
						{
							// With a fixed intercept, only the slope is fitted from the shifted y
							// values, and the intercept is stored as the constant.
							sg_웧.븹(xMatrix, yMatrix, out this.factor);
							solution = context.GetPool().비(1);
							solution[0] = this.factor;
							this.constant = intercept;
						}
					}
					else
					{
						solution = context.GetPool().비(columns);
						sg_웧.tt.븹(design, xMatrix, yMatrix, ref solution, out dropped, interceptIsAuto, context.GetPool());
						// The constant's index is the design column count read after the solver,
						// minus the constant column; order 2 with no dropped terms gives index 2.
						int constantIndex = design.뻴() - (columns - termCount);
						offset = (interceptIsAuto ? solution[constantIndex] : 0.0);
						this.constant = (interceptIsAuto ? solution[constantIndex] : intercept);
						this.coefficients = new sg_웧.tv(termCount);
						int next = 0;
						for (int term = 0; term < termCount; term++)
						{
							// Dropped terms get 0 and use no solution slot, so next advances only
							// for kept terms.
							if (dropped != null && dropped[term])
							{
								this.coefficients[term] = 0.0;
							}
							else
							{
								double coefficient = solution[next++];
								// Values that fail sg_뻈.빏 are replaced with 0, here and below.
								if (!sg_뻈.빏(ref coefficient))
								{
									coefficient = 0.0;
								}
								this.coefficients[term] = coefficient;
							}
						}
					}
					if (!sg_뻈.빏(ref this.factor))
					{
						this.factor = 0.0;
					}
					if (!sg_뻈.빏(ref this.constant))
					{
						this.constant = 0.0;
					}
					int designColumns = design.뻴();
					int usedColumns = designColumns - (columns - termCount);
					int lineCount = this.needsCurve ? 36 : 2;
					// Sampling with a context feeds points into its range in log space and does
					// not store them.
					this.CalculateLine(context, null, lineCount, this.rangeStart, this.rangeEnd);
					if (needsRSquared)
					{
						sg_웧.tv work = context.GetPool().비(designColumns);
						sg_웧.tv predicted = yMatrix.빚(0);
						for (int row = 0; row < rows; row++)
						{
							// Each prediction combines the kept design columns with the solution
							// and adds the intercept offset back.
							predicted[row] = sg_쎘.비(usedColumns, design.뺲(), design.빚(row, 0), design.뻩(), solution.dxw, solution.dxx, 1) + offset;
						}
						sg_웧.tt.tu fit = new sg_웧.tt.tu(rows, designColumns, design, observed.빚(0), ref solution, ref predicted, ref work, context.GetPool(), interceptIsAuto);
						this.rSquared = fit.븹;
					}
					this.hasLine = true;
				}
				finally
				{
					context.GetPool().비();
					context.GetSecondaryPool().비();
				}
				this.displayStart = this.rangeStart;
				this.displayEnd = this.rangeEnd;
			}

			/// <summary>
			/// Moving-average x values of valid rows and the display range are mapped through the
			/// time scale. rangeStart and rangeEnd stay in the unmapped units that CalculateLine
			/// samples.
			/// </summary>
			internal void ApplyTimeScale(ChartCalculator.CalculationContext context)
			{
				if (this.HasLine())
				{
					sg_퉶 timeScale = context.GetTimeScale();
					if (this.GetTrendlineType() == SpreadsheetGear.Charts.TrendlineType.MovingAvg)
					{
						int count = this.movingAverage.뺜();
						for (int i = 0; i < count; i++)
						{
							double x = this.movingAverage[i, 0];
							double y = this.movingAverage[i, 1];
							if (!double.IsNaN(x) && !double.IsNaN(y))
							{
								this.movingAverage[i, 0] = timeScale.비(x);
							}
						}
						return;
					}
					this.displayStart = timeScale.비(this.displayStart);
					this.displayEnd = timeScale.비(this.displayEnd);
				}
			}

			/// <summary>
			/// Samples count evenly spaced x values from start to end. The last sample is set to
			/// end exactly, so rounding cannot cut it short: count 2 over 0..10 gives 0 and 10.
			/// With a points matrix, category x values are mapped through the time scale or shifted
			/// down by one to match 0-based positions; otherwise each point extends the context
			/// range.
			/// </summary>
			private void CalculateLine(ChartCalculator.CalculationContext context, sg_웧 points, int count, double start, double end)
			{
				ChartCalculator.Series series = this.GetSeries();
				sg_퉶 timeScale = series.GetChartGroup().GetAxisGroup().GetTimeScale();
				SpreadsheetGear.Charts.TrendlineType trendlineType = this.GetEffectiveType();
				double width = System.Math.Abs(end - start);
				int steps = count - 1;
				double step = width / (double)steps;
				bool categoryBased = series.IsCategoryBased();
				for (int i = 0; i < count; i++)
				{
					double x;
					if (i == count - 1)
					{
						x = end;
					}
					else
					{
						x = start + step * (double)i;
					}
					double y;
					switch (trendlineType)
					{
						case SpreadsheetGear.Charts.TrendlineType.Linear:
							y = this.factor * x + this.constant;
							break;
						case SpreadsheetGear.Charts.TrendlineType.Exponential:
							y = this.constant * sg_뻈.븹(2.718281828459045, this.factor * x);
							break;
						case SpreadsheetGear.Charts.TrendlineType.Logarithmic:
							y = this.factor * sg_뻈.빻(x) + this.constant;
							break;
						case SpreadsheetGear.Charts.TrendlineType.Polynomial:
						{
							y = this.constant;
							int termCount = this.coefficients.dxy;
							for (int j = 0; j < termCount; j++)
							{
								double power = (double)(j + 1);
								double coefficient = this.coefficients[j];
								y += coefficient * sg_뻈.븹(x, power);
							}
							break;
						}
						case SpreadsheetGear.Charts.TrendlineType.Power:
							y = this.constant * sg_뻈.븹(x, this.factor);
							break;
						default:
							y = 0.0;
							break;
					}
					if (points != null)
					{
						if (categoryBased)
						{
							if (timeScale != null)
							{
								x = timeScale.븹(x);
							}
							else
							{
								x -= 1.0;
							}
						}
						points[i, 0] = x;
						points[i, 1] = y;
					}
					else
					{
						context.AddPoint(x, y, true, false);
					}
				}
			}

			private void AppendNumber(double value, sg_씃 numberFormat, ref sg_잗 text)
			{
				this.AppendNumber(value, numberFormat, false, ref text);
			}

			/// <summary>
			/// When the format's 뺲() is 0, the value is first rounded to five decimals, or four for
			/// compact negatives. Small magnitudes lose digits (0.0123 keeps 3) and large ones too
			/// (123456 keeps 3), with at least one kept.
			/// </summary>
			private void AppendNumber(double value, sg_씃 numberFormat, bool compact, ref sg_잗 text)
			{
				int digits = 11;
				if (numberFormat.뺲() == 0)
				{
					digits = 6;
					int decimals = (compact && value < 0.0) ? 4 : 5;
					double magnitude = System.Math.Log10(System.Math.Abs(value));
					if (magnitude < 0.0)
					{
						decimals -= (int)System.Math.Ceiling(System.Math.Abs(magnitude));
					}
					else if (magnitude >= 4.0)
					{
						decimals -= (int)System.Math.Floor(magnitude - 3.0);
					}
					decimals = System.Math.Max(decimals, 1);
					sg_뻈.븹(ref value, decimals);
				}
				this.GetChart().븹(value, numberFormat, digits, ref text);
			}

			internal class TrendlineList
			{
				private readonly ChartCalculator.Series series;
				private readonly sg_쌉<ChartCalculator.Series.Trendline> trendlines;

				internal TrendlineList(ChartCalculator.Series series)
				{
					this.series = series;
					this.trendlines = new sg_쌉<ChartCalculator.Series.Trendline>();
				}

				internal ChartCalculator.Series.Trendline this[int index]
				{
					get
					{
						return this.trendlines[index];
					}
				}

				internal int GetCount()
				{
					return this.trendlines.빰();
				}

				internal bool HasTrendlines()
				{
					return this.GetCount() > 0;
				}

				internal sg_틙 GetSource()
				{
					return this.GetSeries().GetSource();
				}

				internal ChartCalculator.Series GetSeries()
				{
					return this.series;
				}

				internal ChartCalculator.Series.Trendline Find(sg_틙.ags source)
				{
					int count = this.GetCount();
					for (int i = 0; i < count; i++)
					{
						ChartCalculator.Series.Trendline trendline = this.trendlines[i];
						if (object.ReferenceEquals(trendline.GetSource(), source))
						{
							return trendline;
						}
					}
					return null;
				}

				/// <summary>
				/// Trendlines are loaded only when the group's 쀒().빏() is true; every source in the
				/// collection is added.
				/// </summary>
				internal void Load(ChartCalculator.CalculationContext context)
				{
					if (context.GetGroup().쀒().빏())
					{
						sg_쌉<sg_틙.ags> sources = this.GetSource().뺧().빻();
						int count = sources.빰();
						if (count > 0)
						{
							for (int i = 0; i < count; i++)
							{
								sg_틙.ags trendlineSource = sources[i];
								ChartCalculator.Series.Trendline item = new ChartCalculator.Series.Trendline(this);
								item.SetSource(trendlineSource);
								this.trendlines.빚(item);
							}
						}
					}
				}

				internal void Calculate(ChartCalculator.CalculationContext context)
				{
					int count = this.GetCount();
					for (int i = 0; i < count; i++)
					{
						this.trendlines[i].Calculate(context);
					}
				}

				internal void ApplyTimeScale(ChartCalculator.CalculationContext context)
				{
					for (int i = 0; i < this.GetCount(); i++)
					{
						this.trendlines[i].ApplyTimeScale(context);
					}
				}
			}
		}
	}

	/// <summary>
	/// Describes the shared state of one calculation pass: the current chart group, axis group and
	/// series, running ranges, log bases, two lazily created pools, and flags telling whether
	/// statistics widened the ranges.
	/// </summary>
	internal class CalculationContext
	{
		private ChartCalculator.ChartGroup chartGroup;
		private ChartCalculator.AxisGroup axisGroup;
		private ChartCalculator.Series series;
		private sg_웧.tw pool;
		private sg_웧.tw secondaryPool;
		private double categoryLogBase;
		private double valueLogBase;
		private double valueMin;
		private double valueMax;
		private double categoryMin;
		private double categoryMax;
		private double sizeMax;
		private double sizeSecondaryMax;
		private bool hasValueRange;
		private bool hasCategoryRange;
		private bool hasSizeRange;
		/// <summary>
		/// Cleared by ConvertRangesToLog and set by the Extend methods; RestoreRanges converts a
		/// range back only when its flag is set.
		/// </summary>
		private bool valueRangeExtended;
		private bool categoryRangeExtended;

		internal ChartCalculator.AxisGroup GetAxisGroup()
		{
			return this.axisGroup;
		}

		internal sg_쿌 GetGroup()
		{
			return this.GetChartGroup().GetGroup();
		}

		internal ChartCalculator.ChartGroup GetChartGroup()
		{
			return this.chartGroup;
		}

		internal sg_퉶 GetTimeScale()
		{
			return this.GetAxisGroup().GetTimeScale();
		}

		internal bool HasLogScale()
		{
			return this.IsCategoryLogScale() || this.IsValueLogScale();
		}

		internal bool IsCategoryLogScale()
		{
			return this.categoryLogBase > 0.0;
		}

		internal bool IsValueLogScale()
		{
			return this.valueLogBase > 0.0;
		}

		/// <summary>
		/// Created on first use and reused for the whole pass; callers bracket their use with 븹 and
		/// 비.
		/// </summary>
		internal sg_웧.tw GetPool()
		{
			if (this.pool == null)
			{
				this.pool = new sg_웧.tw();
			}
			return this.pool;
		}

		internal sg_웧.tw GetSecondaryPool()
		{
			if (this.secondaryPool == null)
			{
				this.secondaryPool = new sg_웧.tw();
			}
			return this.secondaryPool;
		}

		internal double GetSizeMax()
		{
			return this.sizeMax;
		}

		internal double GetSizeSecondaryMax()
		{
			return this.sizeSecondaryMax;
		}

		internal double GetCategoryMin()
		{
			return this.categoryMin;
		}

		internal double GetCategoryMax()
		{
			return this.categoryMax;
		}

		internal double GetValueMin()
		{
			return this.valueMin;
		}

		internal double GetValueMax()
		{
			return this.valueMax;
		}

		/// <summary>
		/// The first call sets both maxima; later calls only raise them.
		/// </summary>
		internal void IncludeSizes(double size, double secondarySize)
		{
			if (this.hasSizeRange)
			{
				if (size > this.sizeMax)
				{
					this.sizeMax = size;
				}
				if (secondarySize > this.sizeSecondaryMax)
				{
					this.sizeSecondaryMax = secondarySize;
					return;
				}
			}
			else
			{
				this.sizeMax = size;
				this.sizeSecondaryMax = secondarySize;
				this.hasSizeRange = true;
			}
		}

		internal void IncludeCategoryRange(double min, double max)
		{
			if (this.hasCategoryRange)
			{
				if (min < this.categoryMin)
				{
					this.categoryMin = min;
				}
				if (max > this.categoryMax)
				{
					this.categoryMax = max;
					return;
				}
			}
			else
			{
				this.categoryMin = min;
				this.categoryMax = max;
				this.hasCategoryRange = true;
			}
		}

		/// <summary>
		/// The first call after a reset seeds the range, and later calls only widen it.
		/// </summary>
		internal void IncludeValueRange(double min, double max)
		{
			if (this.hasValueRange)
			{
				if (min < this.valueMin)
				{
					this.valueMin = min;
				}
				if (max > this.valueMax)
				{
					this.valueMax = max;
					return;
				}
			}
			else
			{
				this.valueMin = min;
				this.valueMax = max;
				this.hasValueRange = true;
			}
		}

		/// <summary>
		/// With log conversion, the point counts only when both coordinates are positive; otherwise
		/// it is skipped.
		/// </summary>
		internal void AddPoint(double x, double y, bool toLogScale, bool checkSignificance)
		{
			if (!toLogScale || (this.ToCategoryLog(ref x) && this.ToValueLog(ref y)))
			{
				this.ExtendCategoryRange(x, checkSignificance);
				this.ExtendValueRange(y, checkSignificance);
			}
		}

		internal void AddCategory(double x, bool toLogScale, bool checkSignificance)
		{
			if (!toLogScale || this.ToCategoryLog(ref x))
			{
				this.ExtendCategoryRange(x, checkSignificance);
			}
		}

		/// <summary>
		/// With a significance check, a widening must grow the span by more than 1%. For 0..100, a
		/// value of 100.5 is ignored and 102 is taken. A span of 0 accepts any widening.
		/// </summary>
		internal void ExtendCategoryRange(double x, bool checkSignificance)
		{
			if (x < this.categoryMin)
			{
				if (!checkSignificance || this.ExtendsSignificantly(this.categoryMax, this.categoryMin, x))
				{
					this.categoryMin = x;
					this.categoryRangeExtended = true;
				}
			}
			if (x > this.categoryMax && (!checkSignificance || this.ExtendsSignificantly(this.categoryMin, this.categoryMax, x)))
			{
				this.categoryMax = x;
				this.categoryRangeExtended = true;
			}
		}

		internal void AddValue(double y, bool toLogScale, bool checkSignificance)
		{
			if (!toLogScale || this.ToValueLog(ref y))
			{
				this.ExtendValueRange(y, checkSignificance);
			}
		}

		internal void ExtendValueRange(double y, bool checkSignificance)
		{
			if (y < this.valueMin)
			{
				if (!checkSignificance || this.ExtendsSignificantly(this.valueMax, this.valueMin, y))
				{
					this.valueMin = y;
					this.valueRangeExtended = true;
				}
			}
			if (y > this.valueMax && (!checkSignificance || this.ExtendsSignificantly(this.valueMin, this.valueMax, y)))
			{
				this.valueMax = y;
				this.valueRangeExtended = true;
			}
		}

		/// <summary>
		/// Overwrites the caller's values only for a range that was widened after
		/// ConvertRangesToLog, converting it back from log space.
		/// </summary>
		internal void RestoreRanges(ref double minValue, ref double maxValue, ref double minCategory, ref double maxCategory)
		{
			if (this.valueRangeExtended)
			{
				minValue = this.FromValueLog(this.valueMin);
				maxValue = this.FromValueLog(this.valueMax);
			}
			if (this.categoryRangeExtended)
			{
				minCategory = this.FromCategoryLog(this.categoryMin);
				maxCategory = this.FromCategoryLog(this.categoryMax);
			}
		}

		/// <summary>
		/// GetAxisGroup here re-enters EnsureCalculated, which returns at once because the flag is
		/// already set. Log bases come from the group's category and value axes, and all ranges
		/// restart empty.
		/// </summary>
		internal void BeginChartGroup(ChartCalculator.ChartGroup chartGroup)
		{
			this.chartGroup = chartGroup;
			this.axisGroup = chartGroup.GetAxisGroup();
			sg_쾫.act categoryAxis = this.GetGroup().뺽().짓();
			sg_쾫.act valueAxis = this.GetGroup().뺲().짓();
			this.categoryLogBase = this.GetLogBase(categoryAxis);
			this.valueLogBase = this.GetLogBase(valueAxis);
			this.ResetValueRange();
			this.ResetCategoryRange();
			this.ResetSizeRange();
		}

		internal void SetSeries(ChartCalculator.Series series)
		{
			this.series = series;
		}

		/// <summary>
		/// A bound of 0 or below becomes 0 on a log axis.
		/// </summary>
		internal void ConvertRangesToLog()
		{
			this.ToValueLog(ref this.valueMin);
			this.ToValueLog(ref this.valueMax);
			this.ToCategoryLog(ref this.categoryMin);
			this.ToCategoryLog(ref this.categoryMax);
			this.categoryRangeExtended = (this.valueRangeExtended = false);
		}

		internal void SetAxisGroup(ChartCalculator.AxisGroup axisGroup)
		{
			this.axisGroup = axisGroup;
		}

		internal void SetChartGroup(ChartCalculator.ChartGroup chartGroup)
		{
			this.chartGroup = chartGroup;
		}

		internal void ResetSizeRange()
		{
			this.sizeMax = (this.sizeSecondaryMax = 0.0);
			this.hasSizeRange = false;
		}

		internal void ResetCategoryRange()
		{
			this.categoryMin = (this.categoryMax = 0.0);
			this.hasCategoryRange = false;
		}

		internal void ResetValueRange()
		{
			this.valueMin = (this.valueMax = 0.0);
			this.hasValueRange = false;
		}

		internal bool ToCategoryLog(ref double value)
		{
			return this.ToLog(ref value, this.categoryLogBase);
		}

		internal bool ToValueLog(ref double value)
		{
			return this.ToLog(ref value, this.valueLogBase);
		}

		internal double FromCategoryLog(double value)
		{
			return this.FromLog(value, this.categoryLogBase);
		}

		internal double FromValueLog(double value)
		{
			return this.FromLog(value, this.valueLogBase);
		}

		private bool ExtendsSignificantly(double opposite, double current, double candidate)
		{
			double span = System.Math.Abs(current - opposite);
			double extension = System.Math.Abs(candidate - current);
			// True only for a non-zero extension that grows the span by more than 1%.
			return extension > 0.0 && span + extension > span * 1.01;
		}

		/// <summary>
		/// A base of 0 means linear; a log base is read only when 찰() is true and the scale type is
		/// Logarithmic.
		/// </summary>
		private double GetLogBase(sg_쾫.act axis)
		{
			if (axis.찰() && axis.챜() == SpreadsheetGear.Charts.ScaleType.Logarithmic)
			{
				return axis.챆();
			}
			return 0.0;
		}

		/// <summary>
		/// A base of 0 or below leaves the value unchanged and succeeds; on a log axis, values of 0
		/// or below become 0 and return false.
		/// </summary>
		private bool ToLog(ref double value, double logBase)
		{
			if (logBase > 0.0)
			{
				if (value <= 0.0)
				{
					value = 0.0;
					return false;
				}
				value = sg_퉕.비(value, logBase);
			}
			return true;
		}

		private double FromLog(double value, double logBase)
		{
			if (logBase > 0.0)
			{
				value = sg_퉕.븹(logBase, value);
			}
			return value;
		}
	}
}
