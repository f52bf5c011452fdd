/*
 * Builds and draws chart axis layouts, one AxisSet per qualifying axis group.
 * AxisCollection.Rebuild clears its list, then, only when the chart type has axes, creates a set
 * for each group whose chart group is non-null and SupportsEffects. After all sets exist, it runs
 * a second pass that resolves shared scales. Each AxisSet holds up to three AxisLayout objects
 * (category, value, series), and a null field means that axis is absent. The three Draw overloads
 * store a part or style option on the shared ChartRenderState, then forward to every set, which
 * forwards to each of its layouts.
 */
using System.Reflection;

[DefaultMember("Item")]
internal class AxisSet {
	[DefaultMember("Item")]
	internal class AxisCollection {
		private readonly ChartFrame owner;

		private readonly FastList<AxisSet> sets;

		internal AxisCollection(ChartFrame owner) {
			this.owner = owner;
			sets = new FastList<AxisSet>();
		}

		/// <summary>
		/// An index at or beyond Count yields null instead of reaching the list.
		/// </summary>
		internal AxisSet Item(int index) {
			if (index < sets.GetCount()) {
				return sets.GetItem(index);
			}
			return null;
		}

		internal SpreadsheetGear.Charts.IChart Chart() {
			return owner.GetChart();
		}

		internal ChartImpl ChartImpl() {
			return owner.GetHost();
		}

		internal int Count() {
			return sets.GetCount();
		}

		internal ChartFrame Owner() {
			return owner;
		}

		internal void Draw(ChartRenderState painter, ChartPart part) {
			// The part is stored on the painter before the loop, so every layout's LayoutPart
			// reads the same value.
			painter.Part = part;
			int count = sets.GetCount();
			int index = 0;
			while (index < count) {
				sets.GetItem(index).RenderForPart(painter);
				index++;
			}
		}

		internal void Rebuild(SpreadsheetGear.Charts.IAxes axes) {
			// The list is emptied first, so a chart type without axes leaves the collection with
			// zero sets.
			sets.RemoveAll();
			if (ChartImpl().GetTypeState().HasAxes()) {
				FastList<ChartAxisGroup> groups = ((ChartAxisGroup.AxisGroups)axes).GetGroups();
				int count = groups.GetCount();
				int index = 0;
				while (index < count) {
					ChartAxisGroup group = groups.GetItem(index);
					ChartGroup info = group.GetChartGroup();
					// Skipped groups leave no gap, so a set's index here need not equal its
					// group's index in groups.
					if (info != null && info.SupportsEffects()) {
						AxisSet set = new AxisSet(this);
						set.Initialize(group);
						sets.Add(set);
					}
					index++;
				}
				// This runs as a separate pass, so FinishLayout starts only after every set in the
				// collection has been created and initialized.
				int i = 0;
				while (i < sets.GetCount()) {
					sets.GetItem(i).FinishLayout();
					i++;
				}
			}
		}

		internal void Draw(ChartRenderState painter, AxisStyleOptions options) {
			painter.AxisStyle = options;
			int count = sets.GetCount();
			int index = 0;
			while (index < count) {
				sets.GetItem(index).RenderForAxisStyle(painter);
				index++;
			}
		}

		internal void Draw(ChartRenderState painter, LegendStyleOptions options) {
			painter.LegendStyle = options;
			int count = sets.GetCount();
			int index = 0;
			while (index < count) {
				sets.GetItem(index).RenderForLegendStyle(painter);
				index++;
			}
		}
	}

	private readonly AxisCollection owner;

	private AxisLayout categoryAxis;

	private AxisLayout valueAxis;

	private AxisLayout seriesAxis;

	internal AxisSet(AxisCollection collection) {
		owner = collection;
	}

	/// <summary>
	/// Returns null for an AxisType other than these three, and for an axis this set never created.
	/// </summary>
	internal AxisLayout Item(SpreadsheetGear.Charts.AxisType type) {
		AxisLayout result;
		switch (type) {
			case SpreadsheetGear.Charts.AxisType.Category:
				result = categoryAxis;
				break;
			case SpreadsheetGear.Charts.AxisType.Value:
				result = valueAxis;
				break;
			case SpreadsheetGear.Charts.AxisType.Series:
				result = seriesAxis;
				break;
			default:
				result = null;
				break;
		}
		return result;
	}

	internal bool HasCategoryAxis() {
		return categoryAxis != null;
	}

	internal bool HasValueAxis() {
		return valueAxis != null;
	}

	internal bool HasSeriesAxis() {
		return seriesAxis != null;
	}

	internal ChartFrame Owner() {
		return owner.Owner();
	}

	internal AxisLayout GetAxis(int index, SpreadsheetGear.Charts.AxisType type) {
		// Expects an index below the collection's Count: beyond it, owner.Item returns null before
		// the chained Item call.
		return owner.Item(index).Item(type);
	}

	/// <summary>
	/// Category and Value map to each other. Series and any other type have no counterpart and give
	/// null.
	/// </summary>
	internal AxisLayout OtherAxis(SpreadsheetGear.Charts.AxisType type) {
		AxisLayout result;
		switch (type) {
			case SpreadsheetGear.Charts.AxisType.Category:
				result = Item(SpreadsheetGear.Charts.AxisType.Value);
				break;
			case SpreadsheetGear.Charts.AxisType.Value:
				result = Item(SpreadsheetGear.Charts.AxisType.Category);
				break;
			default:
				result = null;
				break;
		}
		return result;
	}

	/// <summary>
	/// Hidden takes precedence over radar: with both flags true the result is a HiddenAxisLayout.
	/// </summary>
	private AxisLayout CreateLayout(bool useHidden, bool useRadar) {
		if (useHidden) {
			return new AxisLayout.HiddenAxisLayout(this);
		}
		if (useRadar) {
			return new AxisLayout.RadarAxisLayout(this);
		}
		return new AxisLayout.StandardAxisLayout(this);
	}

	private void RenderForPart(ChartRenderState painter) {
		if (HasCategoryAxis()) {
			categoryAxis.LayoutPart(painter);
		}
		if (HasValueAxis()) {
			valueAxis.LayoutPart(painter);
		}
		if (HasSeriesAxis()) {
			seriesAxis.LayoutPart(painter);
		}
	}

	private void Initialize(ChartAxisGroup group) {
		ChartImpl.ChartTypeState.AxisUsage usage = group.GetAxisUsage();
		// All layouts in this set share the same two flags, so they are built as the same kind.
		bool hiddenLayout = Owner().IsChartArea();
		bool radarLayout = usage.HasRadarLabels();
		bool noSeries = usage.IsHorizontal();
		if (usage.HasAxis(SpreadsheetGear.Charts.AxisType.Category, true)) {
			categoryAxis = CreateLayout(hiddenLayout, radarLayout);
		}
		if (usage.HasAxis(SpreadsheetGear.Charts.AxisType.Value, true)) {
			valueAxis = CreateLayout(hiddenLayout, radarLayout);
		}
		// A series layout also needs the frame to be the chart area, and the usage must not be
		// horizontal.
		if (usage.HasAxis(SpreadsheetGear.Charts.AxisType.Series, true) && hiddenLayout && !noSeries) {
			seriesAxis = CreateLayout(hiddenLayout, radarLayout);
		}
		// Every layout is given its axis before any layout is initialized with the usage.
		if (HasCategoryAxis()) {
			categoryAxis.SetAxis(group.GetAxis(SpreadsheetGear.Charts.AxisType.Category));
		}
		if (HasValueAxis()) {
			valueAxis.SetAxis(group.GetAxis(SpreadsheetGear.Charts.AxisType.Value));
		}
		if (HasSeriesAxis()) {
			seriesAxis.SetAxis(group.GetAxis(SpreadsheetGear.Charts.AxisType.Series));
		}
		if (HasCategoryAxis()) {
			categoryAxis.Initialize(usage);
		}
		if (HasValueAxis()) {
			valueAxis.Initialize(usage);
		}
		if (HasSeriesAxis()) {
			seriesAxis.Initialize(usage);
		}
	}

	private void FinishLayout() {
		if (HasCategoryAxis()) {
			categoryAxis.ResolveSharedScale();
		}
		if (HasValueAxis()) {
			valueAxis.ResolveSharedScale();
		}
		if (HasSeriesAxis()) {
			seriesAxis.ResolveSharedScale();
		}
	}

	private void RenderForAxisStyle(ChartRenderState painter) {
		if (HasCategoryAxis()) {
			categoryAxis.ProcessStage(painter);
		}
		if (HasValueAxis()) {
			valueAxis.ProcessStage(painter);
		}
		if (HasSeriesAxis()) {
			seriesAxis.ProcessStage(painter);
		}
	}

	private void RenderForLegendStyle(ChartRenderState painter) {
		// This pass visits the value axis before the category axis, unlike the other passes.
		if (HasValueAxis()) {
			valueAxis.Draw(painter);
		}
		if (HasCategoryAxis()) {
			categoryAxis.Draw(painter);
		}
		if (HasSeriesAxis()) {
			seriesAxis.Draw(painter);
		}
	}
}
