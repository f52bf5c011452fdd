/*
 * Records which series format parts should be copied, and copies them from a source series format
 * to one target. FormatFlags is a bit set over FormatParts whose setters only add bits.
 * FormatLinkSet passes its own flags in as the requested parts, while each link's own flags name
 * the parts that link keeps.
 */
using System;

internal partial class ChartGroupCollector
{
	internal partial class GroupEntry
	{
		internal partial class SeriesEntry
		{
			internal partial class FormatLink
			{
				internal class FormatFlags
				{
					private FormatParts parts;

					/// <summary>
					/// Returns true for Disabled alone as well, so callers pair it with IsDisabled.
					/// </summary>
					internal bool AnySet()
					{
						return parts != FormatParts.None;
					}

					internal bool IsDisabled()
					{
						return (parts & FormatParts.Disabled) != 0;
					}

					internal void SetDisabled(bool value)
					{
						parts |= FormatParts.Disabled;
					}

					internal bool HasLineFormat()
					{
						return (parts & FormatParts.LineFormat) != 0;
					}

					internal void SetLineFormat(bool value)
					{
						parts |= FormatParts.LineFormat;
					}

					internal bool HasFillFormat()
					{
						return (parts & FormatParts.FillFormat) != 0;
					}

					internal void SetFillFormat(bool value)
					{
						parts |= FormatParts.FillFormat;
					}

					internal bool HasElementFormat()
					{
						return (parts & FormatParts.ElementFormat) != 0;
					}

					internal void SetElementFormat(bool value)
					{
						parts |= FormatParts.ElementFormat;
					}

					internal bool HasExtraFormat()
					{
						return (parts & FormatParts.ExtraFormat) != 0;
					}

					internal void SetExtraFormat(bool value)
					{
						parts |= FormatParts.ExtraFormat;
					}

					internal FormatFlags()
					{
						parts = FormatParts.None;
					}
				}

				[Flags]
				internal enum FormatParts
				{
					None = 0,
					Disabled = 1,
					LineFormat = 2,
					FillFormat = 4,
					ExtraFormat = 8,
					ElementFormat = 0x10
				}

				private readonly FormatLinkSet owner;

				private readonly sg_틙.agf.agg seriesFormat;
				/// <summary>
				/// Starts empty, so a new link accepts every part that is requested.
				/// </summary>
				private FormatFlags flags = new FormatFlags();

				internal FormatFlags GetFlags()
				{
					return flags;
				}

				private void Apply(sg_틙.agj source, FormatFlags requested)
				{
					// A disabled link copies nothing, whatever parts were requested.
					if (flags.IsDisabled())
						return;
					sg_틯 sourceFormat = source.뺑();
					sg_틯 targetFormat = seriesFormat.뺜().뺑();
					// A part is copied only when it is requested and the link does not hold it:
					// with Line and Fill requested and link flags of Line, only the fill is
					// copied. The line part copies six properties from source to target.
					if (!flags.HasLineFormat() && requested.HasLineFormat())
					{
						targetFormat.븹(sourceFormat.뽭());
						targetFormat.빻(sourceFormat.뻴());
						targetFormat.빰(sourceFormat.뻩());
						targetFormat.빥(sourceFormat.뻞());
						targetFormat.빚(sourceFormat.뻓());
						targetFormat.빏(sourceFormat.뻈());
					}
					if (!flags.HasFillFormat() && requested.HasFillFormat())
						targetFormat.뽢().븹(sourceFormat.뽢().뾎());
					if (!flags.HasElementFormat() && requested.HasElementFormat())
						seriesFormat.뺜().븹(source.뺜(), false);
					if (!flags.HasExtraFormat() && requested.HasExtraFormat())
						targetFormat.뾎().빚(sourceFormat.뾎());
				}

				internal FormatLink(FormatLinkSet owner, sg_틙.agf.agg seriesFormat)
				{
					this.owner = owner;
					this.seriesFormat = seriesFormat;
				}
			}
		}
	}
}
