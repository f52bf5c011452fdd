/*
 * Builds, positions and formats the data labels of one plot series. DataLabelList.CreateLabelAt
 * turns a point's label settings into a DataLabel with its text or text frame applied, AddLabel or
 * AddLabelOffset positions and stores it, and ApplyFormat later gives each stored label its fill
 * and line. LabelShape is a separate data-label element that keeps only its label data and owning
 * group.
 */
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal abstract partial class PlotLayoutBase
{
    internal class DataLabel : ChartElement
    {
        private readonly DataLabelList owner;
        private SeriesModel.DataLabelData label;
        /// <summary>
        /// Index of the point this label belongs to; ApplyFormat uses it to look up a per-point
        /// format.
        /// </summary>
        private int pointIndex;

        internal DataLabel(DataLabelList owner)
        {
            this.owner = owner;
        }

        [SpecialName]
        internal SeriesModel.DataLabelData Label() => label;

        [SpecialName]
        internal DataLabelPosition Position() => Label().Position(false);

        [SpecialName]
        internal override ElementKindId Kind() => ElementKindId.DataLabel;

        /// <summary>
        /// A manual offset is a fraction of the host layout size, negated per axis when flipped and
        /// truncated toward zero. Example: X of 0.1 with LayoutWidth() 400 adds 40 to left, or
        /// subtracts 40 with flipX. The host clamps the final bounds afterwards.
        /// </summary>
        internal void Offset(int left, int top, bool flipX, bool flipY)
        {
            ChartLayoutHost fpb = Host();
            ManualLayoutRect dlManualLayout = Label().ManualLayout();
            if (!dlManualLayout.IsEmpty())
            {
                double offsetX = dlManualLayout.X();
                double offsetY = dlManualLayout.Y();
                if (flipX)
                    offsetX = -offsetX;
                if (flipY)
                    offsetY = -offsetY;
                left += (int)(offsetX * fpb.LayoutWidth());
                top += (int)(offsetY * fpb.LayoutHeight());
            }
            SetLeft(left);
            SetTop(top);
            fpb.ClampElementBounds(this);
        }

        internal void Initialize(SeriesModel.DataLabelData value, int index)
        {
            label = value;
            pointIndex = index;
        }

        [SpecialName]
        protected override HitCategory Category() => HitCategory.DataLabel;

        [SpecialName]
        private ChartLayoutHost Host() => owner.OwnerGroup();

        [SpecialName]
        private int PointIndex() => pointIndex;

        internal class DataLabelList
        {
            private readonly PlotLayoutBase owner;
            private readonly ItemList<DataLabel> labels;

            internal DataLabelList(PlotLayoutBase owner)
            {
                this.owner = owner;
                labels = new ItemList<DataLabel>();
            }

            [SpecialName]
            internal ChartLayoutHost OwnerGroup() => Owner().Host();

            [SpecialName]
            internal int Count() => labels.Count();

            /// <summary>
            /// Drops the existing labels before reserving room for the new count.
            /// </summary>
            internal void SetCount(int capacity)
            {
                Clear();
                labels.SetCapacity(capacity);
            }

            internal DataLabel CreateLabel(ChartPainter painter, PointRef point)
            {
                // The point index is cast to int before the label settings are looked up.
                return CreateLabelAt(painter, (int)point.Index());
            }

            /// <summary>
            /// Returns null when the point has no label settings, they are not visible, or they
            /// yield neither text nor a text frame.
            /// </summary>
            internal DataLabel CreateLabelAt(ChartPainter painter, int index)
            {
                DataLabel result = null;
                SeriesModel.SeriesEntry.PointSet.LabelSet fpsl = Owner().SeriesLabels();
                SeriesModel.DataLabelData serDataLabelsData = fpsl.LabelAt(index);
                if (serDataLabelsData != null && serDataLabelsData.IsVisible())
                {
                    serDataLabelsData.ManualLayout().Refresh();
                    ValueFormatData valueData = serDataLabelsData.ValueFormat();
                    ITextFrame textFrame = null;
                    string text = null;
                    Color color = Colors.Empty;
                    // Text source priority: formatted value text, which may also supply a colour,
                    // then the text frame, then the settings' own text.
                    if (serDataLabelsData.ShowsValueText())
                    {
                        text = fpsl.FormatValue(valueData, index, out color);
                    }
                    else if (serDataLabelsData.HasTextFrame())
                    {
                        textFrame = serDataLabelsData.TextFrame();
                    }
                    else
                    {
                        text = serDataLabelsData.Text(false);
                    }
                    if (!string.IsNullOrEmpty(text) || textFrame != null)
                    {
                        result = new DataLabel(this);
                        result.Initialize(serDataLabelsData, index);
                        RenderContext context = painter.Context();
                        TextMeasurer stringSource = painter.Measurer();
                        int labelFlags = serDataLabelsData.Flags();
                        int width = painter.LabelWidth();
                        int height = painter.LabelHeight();
                        if (textFrame != null)
                        {
                            result.ApplyTextFrameAt(context, stringSource, textFrame, labelFlags, width, height, TextOptions.LabelText);
                        }
                        else
                        {
                            IFont font = valueData.Font();
                            result.ApplyFontAt(context, stringSource, font, text, labelFlags, width, height, TextOptions.LabelText);
                            // The colour returned by FormatValue is applied only when it is not
                            // empty.
                            if (!color.IsEmpty)
                                result.SetTextColor(color);
                        }
                    }
                }
                return result;
            }

            internal void AddLabel(DataLabel label, int left, int top)
            {
                AddLabelOffset(label, left, top, false, false);
            }

            /// <summary>
            /// Positions the label and only then stores it; a label built by CreateLabelAt but
            /// never added here is not reached by ApplyFormat.
            /// </summary>
            internal void AddLabelOffset(DataLabel label, int left, int top, bool flipX, bool flipY)
            {
                label.Offset(left, top, flipX, flipY);
                labels.Add(label);
            }

            /// <summary>
            /// A per-point format replaces the series format for that label; when the series has no
            /// format and the point has none either, null fill and line are passed on.
            /// </summary>
            internal void ApplyFormat(ChartPainter painter)
            {
                int count = Count();
                if (count > 0)
                {
                    SeriesModel.SeriesEntry.PointSet.LabelSet fpsl = owner.SeriesLabels();
                    IChartFormat serLines = fpsl.Format();
                    IFillFormat serFill = serLines?.Fill;
                    ILineFormat serLines2 = serLines?.Line;
                    for (int i = 0; i < count; i++)
                    {
                        DataLabel label = labels.ItemAt(i);
                        IFillFormat fill;
                        ILineFormat line;
                        IChartFormat dataLabelsChartFormat = fpsl.PointFormat(label.PointIndex());
                        if (dataLabelsChartFormat != null)
                        {
                            fill = dataLabelsChartFormat.Fill;
                            line = dataLabelsChartFormat.Line;
                        }
                        else
                        {
                            fill = serFill;
                            line = serLines2;
                        }
                        label.ApplyFillAndLine(painter, fill, line);
                    }
                }
            }

            [SpecialName]
            private PlotLayoutBase Owner() => owner;

            private void Clear() => labels.RemoveAll();
        }
    }

    internal partial class LabelGroup
    {
        /// <summary>
        /// Data-label element of a LabelGroup, holding the label data set through SetLabel.
        /// </summary>
        internal class LabelShape : ChartElement
        {
            private readonly LabelGroup owner;
            private SeriesModel.DataLabelData label;

            internal LabelShape(LabelGroup owner)
            {
                this.owner = owner;
            }

            [SpecialName]
            internal override ElementKindId Kind() => ElementKindId.DataLabel;

            internal void SetLabel(SeriesModel.DataLabelData value)
            {
                label = value;
            }

            [SpecialName]
            protected override HitCategory Category() => HitCategory.LabelText;

            [SpecialName]
            private ChartLayoutHost Host() => owner.Host();

            [SpecialName]
            private SeriesModel.DataLabelData Label() => label;
        }
    }
}
