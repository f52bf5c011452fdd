/*
 * Models a chart group's up and down bars. UpDownBarPair belongs to a ChartGroup and owns one
 * UpDownBarSet for each direction, and the gap width it reads and writes is the group's own field.
 * Each set wraps a ChartFormat and acts as that format's source, supplying fill and line defaults:
 * a window-text fill for down bars and a window fill for up bars. Reading walks the upDownBars
 * element with UpDownBarsReader and each upBars or downBars element with UpDownBarsPropsReader;
 * writing emits a set only when its format is explicit.
 */
using SpreadsheetGear;
using SpreadsheetGear.Charts;

internal partial class ChartGroup
{
	internal class UpDownBarSet : IDownBars, IUpBars, ChartFormat.IFormatSource
	{
		internal class UpDownBarPair
		{
			private sealed class UpDownBarsReader
			{
				public StyleElementReader node;

				public UpDownBarPair pair;

				internal void Handle()
				{
					switch (node.LocalName())
					{
					// gapWidth inside upDownBars sets the same group field as the group-level
					// gapWidth element, so whichever is read later wins.
					case "gapWidth":
						pair.group.ReadGapWidth(node);
						break;
					case "upBars":
						pair.upBars.Read(node);
						break;
					case "downBars":
						pair.downBars.Read(node);
						break;
					case "extLst":
						node.SkipElement();
						break;
					default:
						node.SkipIgnorable();
						break;
					}
				}
			}

			private ChartGroup group;

			private UpDownBarSet downBars;

			private UpDownBarSet upBars;

			internal ChartGroup GetGroup()
			{
				return group;
			}

			internal UpDownBarSet GetDownBars()
			{
				return downBars;
			}

			internal UpDownBarSet GetUpBars()
			{
				return upBars;
			}

			internal void Dispose()
			{
				downBars.Dispose();
				upBars.Dispose();
				downBars = null;
				upBars = null;
				group = null;
			}

			/// <summary>
			/// Copies only the two formats; the group reference stays this pair's own.
			/// </summary>
			internal void CopyFrom(UpDownBarPair source)
			{
				downBars.CopyFrom(source.downBars);
				upBars.CopyFrom(source.upBars);
			}

			internal void Reset()
			{
				downBars.Reset();
				upBars.Reset();
			}

			internal void Read(StyleElementReader reader)
			{
				UpDownBarsReader barsReader = new UpDownBarsReader();
				barsReader.node = reader;
				barsReader.pair = this;
				barsReader.node.ReadChildren(new SimpleCallback(barsReader.Handle));
			}

			/// <summary>
			/// gapWidth is left out when it equals 150; each set writes its element only when its
			/// format is explicit.
			/// </summary>
			internal void Write(XmlPartWriter writer)
			{
				writer.WriteStartElement("c", "upDownBars");
				if (group.gapWidth != 150)
				{
					writer.WriteIntValElement("c", "gapWidth", group.gapWidth);
				}
				upBars.Write(writer, "upBars");
				downBars.Write(writer, "downBars");
				writer.WriteEndElement();
			}

			/// <summary>
			/// BIFF reading here takes only the gap width, and it writes into the owning group.
			/// </summary>
			internal void ReadBiff(BiffRecordStream stream)
			{
				group.gapWidth = ((BiffStreamBase)stream).ReadUInt16();
			}

			/// <summary>
			/// Up bars are written before down bars, each as its own record followed by its format.
			/// </summary>
			internal void WriteBiff(BiffRecordStream stream)
			{
				upBars.WriteBiff(stream);
				downBars.WriteBiff(stream);
			}

			/// <summary>
			/// Both sets keep a back reference to this pair, which GetGroup and GetModel follow.
			/// </summary>
			internal UpDownBarPair(ChartGroup group)
			{
				this.group = group;
				downBars = new UpDownBarSet(this, UpDownBarKind.Down);
				upBars = new UpDownBarSet(this, UpDownBarKind.Up);
			}
		}

		private sealed class UpDownBarsPropsReader
		{
			public StyleElementReader node;

			public UpDownBarSet owner;

			/// <summary>
			/// Only shape properties are read into the format; other children go to SkipIgnorable.
			/// </summary>
			internal void Handle()
			{
				if (node.LocalName() == "spPr")
				{
					owner.format.ReadShapeProperties(node);
				}
				else
				{
					node.SkipIgnorable();
				}
			}
		}

		private UpDownBarPair pair;

		private ChartFormat format;

		private UpDownBarKind kind;

		public IChartFormat Format => format;

		ChartImpl ChartFormat.IFormatSource.GetChart()
		{
			return GetModel();
		}

		/// <summary>
		/// Fill and line are the only format parts that these bars expose.
		/// </summary>
		ChartFormatParts ChartFormat.IFormatSource.GetParts()
		{
			return ChartFormatParts.Fill | ChartFormatParts.Line;
		}

		void ChartFormat.IFormatSource.Prepare(ChartFormatParts features)
		{
		}

		/// <summary>
		/// Down bars default to a solid window-text fill and up bars to a solid window fill; the
		/// theme variant below mirrors this with theme system colours.
		/// </summary>
		void ChartFormat.IFormatSource.GetFillColorDefaults(out Color color, out ChartFillKind fill)
		{
			if (GetKind() == UpDownBarKind.Down)
			{
				color = SystemColors.WindowText;
			}
			else
			{
				color = SystemColors.Window;
			}
			fill = ChartFillKind.Solid;
		}

		/// <summary>
		/// Lines default to solid window-text hairlines here, and to solid 0.75 width in the theme
		/// variant below.
		/// </summary>
		void ChartFormat.IFormatSource.GetLineColorDefaults(out Color color, out ChartLinePattern dash, out ChartLineWeight weight)
		{
			color = SystemColors.WindowText;
			dash = ChartLinePattern.Solid;
			weight = ChartLineWeight.Hairline;
		}

		void ChartFormat.IFormatSource.GetFillDefaults(out ThemeColor color, out ChartFillKind fill)
		{
			if (GetKind() == UpDownBarKind.Down)
			{
				color = new ThemeColor(ThemeColor.SystemColorKind.WindowText);
			}
			else
			{
				color = new ThemeColor(ThemeColor.SystemColorKind.Window);
			}
			fill = ChartFillKind.Solid;
		}

		void ChartFormat.IFormatSource.GetLineDefaults(out ThemeColor color, out ChartLinePattern dash, out float width)
		{
			color = new ThemeColor(ThemeColor.SystemColorKind.WindowText);
			dash = ChartLinePattern.Solid;
			width = 0.75f;
		}

		void ChartFormat.IFormatSource.OnChanged(PropertyCategory theme)
		{
		}

		internal ChartFormat GetFormat()
		{
			return format;
		}

		private ChartImpl GetModel()
		{
			return GetGroup().GetModel();
		}

		private ChartGroup GetGroup()
		{
			return pair.GetGroup();
		}

		private UpDownBarKind GetKind()
		{
			return kind;
		}

		private void CopyFrom(UpDownBarSet source)
		{
			format.CopyFrom(source.format);
		}

		private void Dispose()
		{
			pair = null;
			format = null;
		}

		private void Reset()
		{
			format.ResetToAutomatic();
		}

		private void Read(StyleElementReader reader)
		{
			UpDownBarsPropsReader propsReader = new UpDownBarsPropsReader();
			propsReader.node = reader;
			propsReader.owner = this;
			propsReader.node.ReadChildren(new SimpleCallback(propsReader.Handle));
		}

		/// <summary>
		/// HasExplicitFormat(true) decides whether the element appears at all, so a default format
		/// round-trips as an absent element.
		/// </summary>
		private void Write(XmlPartWriter writer, string elementName)
		{
			if (format.HasExplicitFormat(true))
			{
				writer.WriteStartElement("c", elementName);
				format.WriteShapeProperties(writer, false);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// The DropBar record repeats the group's gap width for each set, followed by the format
		/// inside a begin/end block.
		/// </summary>
		private void WriteBiff(BiffRecordStream stream)
		{
			stream.BeginRecord(BiffRecordStream.RecordType.DropBar);
			((BiffStreamBase)stream).WriteUInt16(GetGroup().gapWidth);
			stream.EndRecord();
			stream.WriteBegin();
			format.Write(stream);
			stream.WriteEnd();
		}

		internal UpDownBarSet(UpDownBarPair pair, UpDownBarKind kind)
		{
			this.pair = pair;
			this.kind = kind;
			format = new ChartFormat(this);
		}
	}
}
