/*
 * Wraps one axis together with the scaling values set for it, and writes those values in Apply.
 * Each setter also sets a bit in fields, so Apply writes only the values that were explicitly set
 * and leaves the axis's other settings as they are. The chart-group flag is supplied by
 * GroupEntry.ResolveAxes and forwarded to the optional PartEntry.
 */
using System;
using SpreadsheetGear.Charts;

internal partial class ChartGroupCollector
{
	internal partial class AxisEntry
	{
		[Flags]
		private enum AxisFields
		{
			None = 0,
			Crosses = 1,
			CrossesAt = 2,
			ScaleFlag = 4
		}

		private readonly ChartGroupCollector owner;

		private readonly sg_쾫 axis;

		private PartEntry part;

		private int id;

		private AxisFields fields;

		private AxisCrosses crosses;

		private double crossesAt;

		private bool scaleFlag;

		/// <summary>
		/// When several groups resolve to the same axis, the group resolved last sets this flag.
		/// </summary>
		private bool chartGroupFlag;

		internal int GetAxisGroup()
		{
			return axis.뻿();
		}

		internal int GetId()
		{
			return id;
		}

		internal void SetId(int value)
		{
			id = value;
		}

		internal void SetScaleFlag(bool value)
		{
			scaleFlag = value;
			fields |= AxisFields.ScaleFlag;
		}

		internal void SetCrosses(AxisCrosses value)
		{
			crosses = value;
			fields |= AxisFields.Crosses;
		}

		internal void SetCrossesAt(double value)
		{
			crossesAt = value;
			fields |= AxisFields.CrossesAt;
		}

		internal bool GetChartGroupFlag()
		{
			return chartGroupFlag;
		}

		internal void SetChartGroupFlag(bool value)
		{
			chartGroupFlag = value;
		}

		internal AxisType GetAxisType()
		{
			return axis.get_Type();
		}

		internal PartEntry CreatePart(sg_쾫.acz value)
		{
			// Replaces any earlier part, so only the latest one receives Apply and MarkOverridden.
			return part = new PartEntry(this, value);
		}

		internal void Apply()
		{
			// Axis types other than Category and Value skip the scaling step but still apply the
			// part.
			switch (GetAxisType())
			{
				case AxisType.Category:
				{
					sg_쾫.act scaling = axis.뻈().짓();
					if ((fields & AxisFields.ScaleFlag) != 0)
						scaling.찥(scaleFlag);
					// When both are set, CrossesAt is written before Crosses.
					if ((fields & (AxisFields.CrossesAt | AxisFields.Crosses)) != 0)
					{
						if ((fields & AxisFields.CrossesAt) != 0)
							scaling.쯣(crossesAt, false);
						if ((fields & AxisFields.Crosses) != 0)
							scaling.쬒(crosses);
					}
					break;
				}
				case AxisType.Value:
				{
					sg_쾫.act scaling = axis.뻈().짓();
					if ((fields & AxisFields.ScaleFlag) != 0)
						scaling.찥(scaleFlag);
					if ((fields & (AxisFields.CrossesAt | AxisFields.Crosses)) != 0)
					{
						if ((fields & AxisFields.CrossesAt) != 0)
							scaling.쯣(crossesAt, false);
						if ((fields & AxisFields.Crosses) != 0)
							scaling.쬒(crosses);
					}
					break;
				}
			}
			if (part != null)
				part.Apply();
		}

		internal void MarkOverridden()
		{
			if (part != null)
				part.MarkOverridden();
		}

		internal void ReleaseCurrent()
		{
			// Clears the collector's current axis whether or not this entry is the current one.
			owner.currentAxis = null;
		}

		internal AxisEntry(ChartGroupCollector owner, sg_쾫 axis)
		{
			this.owner = owner;
			this.axis = axis;
			fields = AxisFields.None;
		}
	}
}
