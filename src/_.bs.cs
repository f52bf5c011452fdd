/*
 * Represents one chart group: its series, the axis ids it refers to, an optional bar shape and
 * optional default format flags. Axis ids are stored as given and become AxisEntry references only
 * in ResolveAxes, which the collector calls during its Apply. Apply then runs each series in
 * order.
 */
using System;

internal partial class ChartGroupCollector
{
	internal partial class GroupEntry
	{
		[Flags]
		private enum GroupFields
		{
			None = 0,
			BarShape = 1
		}

		private readonly ChartGroupCollector owner;

		private readonly sg_쿌 chartGroup;

		private readonly 咖<SeriesEntry> series;

		private readonly 咖<int> axisIds;

		private readonly 咖<AxisEntry> axes;

		private SeriesEntry.FormatLink.FormatFlags defaultFormat;

		private GroupFields fields;

		private SpreadsheetGear.Charts.BarShape barShape;

		internal void SetBarShape(SpreadsheetGear.Charts.BarShape value)
		{
			barShape = value;
			fields |= GroupFields.BarShape;
		}

		internal sg_쿌 GetChartGroup()
		{
			return chartGroup;
		}

		internal AxisEntry GetFirstAxis()
		{
			// Requires HasAxes to be true after ResolveAxes; the collector checks this before
			// calling.
			return axes[0];
		}

		internal int GetFirstAxisId()
		{
			if (!HasAxisIds())
				return -1;
			return axisIds[0];
		}

		internal bool HasAxisIds()
		{
			return axisIds.빰() > 0;
		}

		internal bool HasAxes()
		{
			return axes.빰() > 0;
		}

		internal void AddAxisId(int id)
		{
			axisIds.빚(id);
		}

		internal void ResolveAxes()
		{
			axes.빚();
			// Each id is looked up with FindAxis; a match gets this group's chart-group flag and
			// is passed to axes.빚, while unmatched ids are skipped. As a result, HasAxisIds can be
			// true while HasAxes is false.
			int count = axisIds.빰();
			for (int i = 0; i < count; i++)
			{
				int axisId = axisIds[i];
				ChartGroupCollector.AxisEntry axis = owner.FindAxis(axisId);
				if (axis != null)
				{
					axis.SetChartGroupFlag(GetChartGroup().뼫());
					axes.빚(axis);
				}
			}
		}

		internal SeriesEntry.FormatLink.FormatFlags GetDefaultFormat()
		{
			// Created on first request; until then, SeriesEntry.Apply skips the default line
			// format.
			if (defaultFormat == null)
				defaultFormat = new SeriesEntry.FormatLink.FormatFlags();
			return defaultFormat;
		}

		internal SeriesEntry AddSeries(sg_틙 value)
		{
			SeriesEntry entry = new SeriesEntry(this, value);
			series.빚(entry);
			return entry;
		}

		internal void Apply()
		{
			int count = series.빰();
			for (int i = 0; i < count; i++)
				series[i].Apply();
		}

		internal bool ContainsAxisId(int id)
		{
			for (int i = 0; i < axisIds.빰(); i++)
			{
				if (axisIds[i] == id)
					return true;
			}
			return false;
		}

		internal GroupEntry(ChartGroupCollector owner, sg_쿌 chartGroup)
		{
			this.owner = owner;
			this.chartGroup = chartGroup;
			axisIds = new 咖<int>();
			axes = new 咖<ChartGroupCollector.AxisEntry>();
			series = new 咖<SeriesEntry>();
			fields = GroupFields.None;
		}
	}
}
