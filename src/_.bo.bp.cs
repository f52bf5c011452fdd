/*
 * Tracks one part of an axis and whether its chart-group flag may still be written: Apply copies
 * the owning AxisEntry's flag into the part unless the part was marked overridden.
 */
using System;

internal partial class ChartGroupCollector
{
	internal partial class AxisEntry
	{
		internal class PartEntry
		{
			[Flags]
			private enum PartState
			{
				None = 0,
				Overridden = 1
			}

			private readonly AxisEntry owner;

			private readonly sg_쾫.acz part;

			private PartState state;

			private bool canOverride;

			internal void Apply()
			{
				if ((state & PartState.Overridden) == 0)
					part.비(owner.GetChartGroupFlag());
			}

			internal void MarkOverridden()
			{
				if (canOverride)
					state |= PartState.Overridden;
			}

			/// <summary>
			/// Only stops later MarkOverridden calls; an override that was already recorded stays
			/// in place.
			/// </summary>
			internal void DisableOverride()
			{
				canOverride = false;
			}

			internal PartEntry(AxisEntry owner, sg_쾫.acz part)
			{
				this.owner = owner;
				this.part = part;
				state = PartState.None;
				canOverride = true;
			}
		}
	}
}
