/*
 * Holds the category, value and series axes of one chart axis group and drives them through
 * loading, completion, measuring and rendering. The nested Collection owns all the groups of a
 * chart. Collection.Load rebuilds every group from the axes model, picks the primary category and
 * value axes, and only then completes each group. Measure and Render begin the graphics state
 * once, then visit the groups in list order, and within a group always category, then value, then
 * series. Groups reach the shared chart context and the primary axes through their owning
 * collection.
 */
using System.Collections.Generic;
using SpreadsheetGear.Charts;

class AxisGroup
{
	private readonly Collection owner;

	private ChartAxis categoryAxis;

	private ChartAxis valueAxis;

	private ChartAxis seriesAxis;

	internal AxisGroup(Collection owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Returns the axis of the given type, or null when that axis was not created or the type is
	/// none of the three.
	/// </summary>
	internal ChartAxis this[AxisType axisType]
	{
		get
		{
			switch (axisType)
			{
			case AxisType.Category:
				return categoryAxis;
			case AxisType.Value:
				return valueAxis;
			case AxisType.Series:
				return seriesAxis;
			default:
				return null;
			}
		}
	}

	internal bool HasCategoryAxis()
	{
		return categoryAxis != null;
	}

	internal bool HasValueAxis()
	{
		return valueAxis != null;
	}

	internal bool HasSeriesAxis()
	{
		return seriesAxis != null;
	}

	internal ChartContext GetContext()
	{
		return owner.GetContext();
	}

	internal ChartAxis GetPrimaryAxis(AxisType axisType)
	{
		return owner.GetPrimaryAxis(axisType);
	}

	/// <summary>
	/// Category and value axes cross each other; any other type, series included, has no crossing
	/// axis and yields null.
	/// </summary>
	internal ChartAxis GetCrossingAxis(AxisType axisType)
	{
		switch (axisType)
		{
		case AxisType.Category:
			return this[AxisType.Value];
		case AxisType.Value:
			return this[AxisType.Category];
		default:
			return null;
		}
	}

	/// <summary>
	/// 3D takes precedence over horizontal, so a 3D chart gets a ThreeD axis even when its layout
	/// is horizontal.
	/// </summary>
	private ChartAxis CreateAxis(bool is3D, bool isHorizontal)
	{
		if (is3D)
		{
			return new ChartAxis.ThreeD(this);
		}
		if (isHorizontal)
		{
			return new ChartAxis.Horizontal(this);
		}
		return new ChartAxis.Standard(this);
	}

	private void Measure(ChartGraphics graphics)
	{
		if (HasCategoryAxis())
		{
			categoryAxis.Measure(graphics);
		}
		if (HasValueAxis())
		{
			valueAxis.Measure(graphics);
		}
		if (HasSeriesAxis())
		{
			seriesAxis.Measure(graphics);
		}
	}

	/// <summary>
	/// Creates the axes the layout asks for, then sets every axis model, then applies the layout;
	/// each pass finishes for all axes before the next starts. A series axis is created only on a
	/// 3D chart whose layout does not hide it, so on a 2D chart seriesAxis stays null even when the
	/// layout lists a series axis.
	/// </summary>
	private void Load(AxesGroupModel model)
	{
		沥.TypeInfo.AxisLayout layout = model.GetAxisLayout();
		bool is3D = GetContext().Is3D();
		bool isHorizontal = layout.IsHorizontal();
		bool hidesSeriesAxis = layout.HidesSeriesAxis();
		if (layout.HasAxis(AxisType.Category))
		{
			categoryAxis = CreateAxis(is3D, isHorizontal);
		}
		if (layout.HasAxis(AxisType.Value))
		{
			valueAxis = CreateAxis(is3D, isHorizontal);
		}
		if (layout.HasAxis(AxisType.Series))
		{
			if (is3D && !hidesSeriesAxis)
			{
				seriesAxis = CreateAxis(is3D, isHorizontal);
			}
		}
		if (HasCategoryAxis())
		{
			categoryAxis.SetModel(model.GetAxis(AxisType.Category));
		}
		if (HasValueAxis())
		{
			valueAxis.SetModel(model.GetAxis(AxisType.Value));
		}
		if (HasSeriesAxis())
		{
			seriesAxis.SetModel(model.GetAxis(AxisType.Series));
		}
		if (HasCategoryAxis())
		{
			categoryAxis.ApplyLayout(layout);
		}
		if (HasValueAxis())
		{
			valueAxis.ApplyLayout(layout);
		}
		if (HasSeriesAxis())
		{
			seriesAxis.ApplyLayout(layout);
		}
	}

	private void Complete()
	{
		if (HasCategoryAxis())
		{
			categoryAxis.Complete();
		}
		if (HasValueAxis())
		{
			valueAxis.Complete();
		}
		if (HasSeriesAxis())
		{
			seriesAxis.Complete();
		}
	}

	private void Render(ChartGraphics graphics)
	{
		if (HasCategoryAxis())
		{
			categoryAxis.Render(graphics);
		}
		if (HasValueAxis())
		{
			valueAxis.Render(graphics);
		}
		if (HasSeriesAxis())
		{
			seriesAxis.Render(graphics);
		}
	}

	internal class Collection
	{
		private readonly ChartContext context;

		private readonly List<AxisGroup> groups;

		/// <summary>
		/// The first visible axis of its type across the groups, or group 0's axis when none is
		/// visible; it can be null.
		/// </summary>
		private ChartAxis primaryCategoryAxis;

		private ChartAxis primaryValueAxis;

		internal Collection(ChartContext context)
		{
			this.context = context;
			groups = new List<AxisGroup>();
		}

		/// <summary>
		/// Indices at or beyond the group count yield null instead of throwing.
		/// </summary>
		internal AxisGroup this[int index]
		{
			get
			{
				if (index < groups.Count)
				{
					return groups[index];
				}
				return null;
			}
		}

		internal 沥 GetChartModel()
		{
			return context.GetChartModel();
		}

		internal ChartContext GetContext()
		{
			return context;
		}

		internal ChartAxis GetPrimaryAxis(AxisType axisType)
		{
			switch (axisType)
			{
			case AxisType.Category:
				return primaryCategoryAxis;
			case AxisType.Value:
				return primaryValueAxis;
			default:
				return null;
			}
		}

		/// <summary>
		/// Begins the measure state once, then measures every group in list order.
		/// </summary>
		internal void Measure(ChartGraphics graphics, MeasureState state)
		{
			graphics.Begin(state);
			for (int count = groups.Count, i = 0; i < count; i++)
			{
				groups[i].Measure(graphics);
			}
		}

		/// <summary>
		/// Clears the previous groups and primaries first, so a reload never mixes old and new
		/// axes; when the plot area has no axes, the collection stays empty.
		/// </summary>
		internal void Load(IAxes axes)
		{
			primaryCategoryAxis = null;
			primaryValueAxis = null;
			groups.Clear();
			if (GetChartModel().GetPlotArea().HasAxes())
			{
				List<AxesGroupModel> models = ((AxesGroupModel.Axes)axes).GetGroups();
				int count = models.Count;
				for (int i = 0; i < count; i++)
				{
					AxesGroupModel model = models[i];
					AxisGroup group = new AxisGroup(this);
					group.Load(model);
					groups.Add(group);
					// Primaries are picked inside the loop, so the earliest group with a visible
					// axis wins; for example, if group 0's value axis is hidden and group 1's is
					// visible, group 1's value axis becomes primary.
					if (primaryCategoryAxis == null)
					{
						ChartAxis categoryAxis = group[AxisType.Category];
						if (categoryAxis != null && categoryAxis.IsVisible())
						{
							primaryCategoryAxis = categoryAxis;
						}
					}
					if (primaryValueAxis == null)
					{
						ChartAxis valueAxis = group[AxisType.Value];
						if (valueAxis != null && valueAxis.IsVisible())
						{
							primaryValueAxis = valueAxis;
						}
					}
				}
				// With no visible axis of a type, this falls back to group 0's axis, which may
				// itself be null.
				if (primaryCategoryAxis == null)
				{
					primaryCategoryAxis = groups[0][AxisType.Category];
				}
				if (primaryValueAxis == null)
				{
					primaryValueAxis = groups[0][AxisType.Value];
				}
				// Completion runs as a separate pass after every group is loaded and both
				// primaries are fixed, so the final primary axes are set before any group
				// completes.
				for (int i = 0; i < count; i++)
				{
					groups[i].Complete();
				}
			}
		}

		internal void Render(ChartGraphics graphics, RenderState state)
		{
			graphics.Begin(state);
			for (int count = groups.Count, i = 0; i < count; i++)
			{
				groups[i].Render(graphics);
			}
		}
	}
}
