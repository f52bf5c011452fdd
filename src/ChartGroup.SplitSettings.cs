/*
 * Stores a chart group's of-pie settings (pie-of-pie or bar-of-pie, how points are split off to
 * the second plot, and that plot's size) and reads and writes them as XML elements and as one BIFF
 * record. Only of-pie groups own an instance, created through the group's EnsureSplit.
 * ReadSplitType must run before ReadSplitPos, because the position is stored in the field chosen
 * by the current split type. A custom split keeps its point list on the owner's first series.
 */
using System;
using SpreadsheetGear.Charts;

internal partial class ChartGroup
{
	private class SplitSettings
	{
		private ChartGroup owner;

		private OfPieKind kind;

		private ChartSplitType splitType;

		/// <summary>
		/// True while the split is automatic; WriteSplit then writes nothing, and every explicit
		/// setter clears it.
		/// </summary>
		private bool automatic;

		/// <summary>
		/// Each split type keeps its own value field, so switching types keeps the last values of
		/// the other types.
		/// </summary>
		private ushort position;

		private ushort percent;

		private ushort secondPlotSize;

		private double value;

		internal int GetSecondPlotSize()
		{
			return secondPlotSize;
		}

		internal void SetSecondPlotSize(int size)
		{
			secondPlotSize = (ushort)size;
		}

		internal ChartSplitType GetSplitType()
		{
			return splitType;
		}

		internal void SetSplitType(ChartSplitType type)
		{
			automatic = false;
			splitType = type;
		}

		/// <summary>
		/// Returns the field that belongs to the current type; Custom has no numeric value and
		/// gives 0.
		/// </summary>
		internal double GetSplitValue()
		{
			return splitType switch
			{
				ChartSplitType.Custom => 0.0, 
				ChartSplitType.PercentValue => percent, 
				ChartSplitType.Position => position, 
				ChartSplitType.Value => value, 
				_ => 0.0, 
			};
		}

		/// <summary>
		/// Percent and position values are checked against a minimum of 0 and capped at 100 and
		/// 32000; the cast then truncates them. For example, 150 as a percent stores 100, and 2.7
		/// as a position stores 2. Custom ignores the value.
		/// </summary>
		internal void SetSplitValue(double newValue)
		{
			automatic = false;
			switch (splitType)
			{
			case ChartSplitType.Custom:
				break;
			case ChartSplitType.PercentValue:
				ChartHelper.CheckMinimum(newValue, 0.0, "SplitValue");
				percent = (ushort)Math.Min(newValue, 100.0);
				break;
			case ChartSplitType.Position:
				ChartHelper.CheckMinimum(newValue, 0.0, "SplitValue");
				position = (ushort)Math.Min(newValue, 32000.0);
				break;
			case ChartSplitType.Value:
				value = newValue;
				break;
			}
		}

		internal OfPieKind GetKind()
		{
			return kind;
		}

		internal void SetKind(OfPieKind ofPieKind)
		{
			kind = ofPieKind;
		}

		internal void Dispose()
		{
			owner = null;
		}

		internal void CopyFrom(SplitSettings source)
		{
			automatic = source.automatic;
			secondPlotSize = source.secondPlotSize;
			percent = source.percent;
			position = source.position;
			splitType = source.splitType;
			value = source.value;
			kind = source.kind;
		}

		/// <summary>
		/// Defaults: pie of pie, automatic split by position 2 (value 2), 10 percent, and a second
		/// plot size of 75.
		/// </summary>
		internal void Reset()
		{
			kind = OfPieKind.Pie;
			splitType = ChartSplitType.Position;
			value = 2.0;
			position = 2;
			percent = 10;
			secondPlotSize = 75;
			automatic = true;
		}

		internal void ReadOfPieType(StyleElementReader reader)
		{
			switch (reader.ReadOptionalStringAttribute("val", "pie"))
			{
			case "bar":
				kind = OfPieKind.Bar;
				break;
			case "pie":
				kind = OfPieKind.Pie;
				break;
			default:
				reader.ThrowCorrupt();
				break;
			}
		}

		internal void WriteOfPieType(XmlPartWriter writer)
		{
			string text;
			if (kind == OfPieKind.Bar)
			{
				text = "bar";
			}
			else
			{
				text = "pie";
			}
			writer.WriteValElement("c", "ofPieType", text);
		}

		/// <summary>
		/// The custom split is marked unsupported and is legal only after splitType has selected
		/// Custom; the point data goes to the first series.
		/// </summary>
		internal void ReadCustomSplit(StyleElementReader reader)
		{
			reader.MarkUnsupported();
			if (splitType != ChartSplitType.Custom)
			{
				reader.ThrowCorrupt();
			}
			owner.GetSeries().ReadCustomSplit(reader);
		}

		/// <summary>
		/// Ranges differ by type: 0..100 for percent and 0..32000 for position, both truncated by
		/// the cast, while Value keeps the double. For example, 33.9 read as a percent stores 33.
		/// </summary>
		internal void ReadSplitPos(StyleElementReader reader)
		{
			double num = reader.ReadDoubleVal();
			switch (splitType)
			{
			case ChartSplitType.Custom:
				break;
			case ChartSplitType.PercentValue:
				if (num < 0.0 || num > 100.0)
				{
					reader.ThrowCorrupt();
				}
				percent = (ushort)num;
				break;
			case ChartSplitType.Position:
				if (num < 0.0 || num > 32000.0)
				{
					reader.ThrowCorrupt();
				}
				position = (ushort)num;
				break;
			case ChartSplitType.Value:
				value = num;
				break;
			}
		}

		internal void ReadSplitType(StyleElementReader reader)
		{
			switch (reader.ReadOptionalStringAttribute("val", "auto"))
			{
			// "auto" keeps the Position type but sets automatic, so nothing is written back out.
			case "auto":
				automatic = true;
				splitType = ChartSplitType.Position;
				break;
			case "cust":
				SetSplitType(ChartSplitType.Custom);
				break;
			case "percent":
				SetSplitType(ChartSplitType.PercentValue);
				break;
			case "pos":
				SetSplitType(ChartSplitType.Position);
				break;
			case "val":
				SetSplitType(ChartSplitType.Value);
				break;
			default:
				reader.ThrowCorrupt();
				break;
			}
		}

		/// <summary>
		/// Writes splitType, then either the custom point list or a splitPos element carrying the
		/// value for the type; Value falls to "val" through the default branch.
		/// </summary>
		internal void WriteSplit(XmlPartWriter writer)
		{
			if (automatic)
			{
				return;
			}
			string text;
			bool flag = false;
			double value2 = 0.0;
			switch (splitType)
			{
			case ChartSplitType.Custom:
				text = "cust";
				flag = true;
				break;
			case ChartSplitType.PercentValue:
				text = "percent";
				value2 = percent;
				break;
			case ChartSplitType.Position:
				text = "pos";
				value2 = position;
				break;
			default:
				text = "val";
				value2 = value;
				break;
			}
			writer.WriteValElement("c", "splitType", text);
			if (flag)
			{
				owner.GetSeries().WriteCustomSplit(writer);
			}
			else
			{
				writer.WriteDoubleValElement("c", "splitPos", value2);
			}
		}

		/// <summary>
		/// Range 5..200, with 75 when the value is missing.
		/// </summary>
		internal void ReadSecondPieSize(StyleElementReader reader)
		{
			SetSecondPlotSize(reader.ReadOptionalIntVal(5, 200, 75));
		}

		internal void WriteSecondPieSize(XmlPartWriter writer)
		{
			writer.WriteIntValElement("c", "secondPieSize", secondPlotSize);
		}

		/// <summary>
		/// The field order must match WriteBiff: kind byte, automatic byte, type, position,
		/// percent, second plot size, the owner's gap width, the value as a double, and then flags
		/// whose bit 0 is the owner's shadow.
		/// </summary>
		internal void ReadBiff(BiffRecordStream stream)
		{
			kind = (OfPieKind)((BiffStreamBase)stream).ReadByte();
			automatic = ((BiffStreamBase)stream).ReadByte() > 0;
			splitType = (ChartSplitType)((BiffStreamBase)stream).ReadUInt16();
			position = ((BiffStreamBase)stream).ReadUInt16();
			percent = ((BiffStreamBase)stream).ReadUInt16();
			secondPlotSize = ((BiffStreamBase)stream).ReadUInt16();
			owner.gapWidth = ((BiffStreamBase)stream).ReadUInt16();
			((BiffStreamBase)stream).ReadDouble(ref value);
			int num = ((BiffStreamBase)stream).ReadUInt16();
			owner.hasShadow = ((num & 1) != 0);
		}

		internal void WriteBiff(BiffRecordStream stream)
		{
			stream.BeginRecord(BiffRecordStream.RecordType.BopPop);
			stream.WriteByte((int)kind);
			stream.WriteByte(automatic ? 1 : 0);
			((BiffStreamBase)stream).WriteUInt16((int)splitType);
			((BiffStreamBase)stream).WriteUInt16(position);
			((BiffStreamBase)stream).WriteUInt16(percent);
			((BiffStreamBase)stream).WriteUInt16(secondPlotSize);
			((BiffStreamBase)stream).WriteUInt16(owner.gapWidth);
			((BiffStreamBase)stream).WriteDouble(value);
			ushort num = 0;
			if (owner.hasShadow)
			{
				num = (ushort)(num | 1u);
			}
			((BiffStreamBase)stream).WriteUInt16(num);
			stream.EndRecord();
			// A custom split is followed by a separate record that holds the first series' point
			// list.
			if (splitType == ChartSplitType.Custom)
			{
				owner.GetSeries().WriteCustomSplitBiff(stream);
			}
		}

		internal void ReadCustomBiff(BiffRecordStream stream)
		{
			owner.GetSeries().ReadCustomSplitBiff(stream);
		}

		internal SplitSettings(ChartGroup owner)
		{
			this.owner = owner;
		}
	}
}
