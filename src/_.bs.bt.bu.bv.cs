internal partial class ChartGroupCollector
{
	internal partial class GroupEntry
	{
		internal partial class SeriesEntry
		{
			internal partial class FormatLink
			{
				/// <summary>
				/// Holds a series' format links along with one set of requested parts in flags;
				/// callers fill in flags through GetFlags.
				/// </summary>
				internal class FormatLinkSet
				{
					private readonly SeriesEntry owner;

					private readonly sg_쌉<FormatLink> links;

					private FormatFlags flags;

					internal FormatFlags GetFlags()
					{
						return flags;
					}

					internal FormatLink AddLink(sg_틙.agf.agg seriesFormat)
					{
						FormatLink link = new FormatLink(this, seriesFormat);
						links.빚(link);
						return link;
					}

					internal void Apply()
					{
						// AnySet alone is not enough, because flags holding only Disabled still
						// count as set. If the owner series yields a null source, every link is
						// skipped.
						if (flags.AnySet() && !flags.IsDisabled())
						{
							sg_틙.agj source = owner.series.뺲().뽌();
							if (source != null)
							{
								int count = links.빰();
								for (int i = 0; i < count; i++)
									links[i].Apply(source, flags);
							}
						}
					}

					internal FormatLinkSet(SeriesEntry owner)
					{
						this.owner = owner;
						links = new sg_쌉<FormatLink>();
						flags = new FormatFlags();
					}
				}
			}
		}
	}
}
