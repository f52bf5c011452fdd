internal partial class ChartGroupCollector
{
	internal partial class GroupEntry
	{
		internal partial class SeriesEntry
		{
			private readonly GroupEntry owner;

			private readonly sg_틙 series;

			private FormatLink.FormatLinkSet formatSet;

			private GroupFields fields;

			private SpreadsheetGear.Charts.BarShape barShape;

			internal void SetBarShape(SpreadsheetGear.Charts.BarShape value)
			{
				barShape = value;
				fields |= GroupFields.BarShape;
			}

			internal FormatLink.FormatLinkSet CreateFormatSet()
			{
				// Replaces any earlier format set.
				formatSet = new FormatLink.FormatLinkSet(this);
				return formatSet;
			}

			/// <summary>
			/// The group's bar shape is written only when the group set one and this series did
			/// not. When a format set exists, its Apply runs and the group's default format is not
			/// consulted. Otherwise, a group default with LineFormat triggers series.뺲().븹(sg_턋.비).
			/// </summary>
			internal void Apply()
			{
				GroupFields groupFields = owner.fields;
				if (groupFields != 0 && (fields & GroupFields.BarShape) == 0 && (groupFields & GroupFields.BarShape) != 0)
					series.뻞().뻓().븹(owner.barShape);
				if (formatSet != null)
				{
					formatSet.Apply();
					return;
				}
				FormatLink.FormatFlags defaults = owner.defaultFormat;
				if (defaults != null && defaults.HasLineFormat())
					series.뺲().븹(sg_턋.비);
			}

			internal SeriesEntry(GroupEntry owner, sg_틙 series)
			{
				this.owner = owner;
				this.series = series;
				fields = GroupFields.None;
			}
		}
	}
}
