/*
 * Supplies the value and number format for each category label. Load takes the category data from
 * the axis group's cache or, failing that, from the category series. It also decides whether
 * labels are plain category numbers and whether per-point source formats apply. GetLabel then
 * answers per category index.
 */
using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    internal class AxisLabelSource
    {
        private FormulaCore.CalcValue defaultValue;

        private FormulaCore.CalcValue indexValue;

        private ChartSeries.ChartCache cache;

        private NumberFormat format;

        private bool useSourceFormat;

        private bool multiLevel;

        internal AxisLabelSource()
        {
            // Empty value returned when a label has no data.
            defaultValue = new FormulaCore.CalcValue(false);
            defaultValue.SetEmpty();
        }

        internal bool IsMultiLevel()
        {
            return multiLevel;
        }

        internal void Load(ChartAxis axis)
        {
            ChartAxis.TickLabelSet tickLabels = axis.GetTickLabels();
            ChartLayout.AxisGroup2 group = axis.GetAxisGroup(true);
            ChartSeries series = group.GetCategoryData();
            ChartSeries.ChartCache groupCache = group.GetCategoryCache();
            cache = null;
            indexValue = null;
            useSourceFormat = true;
            if (groupCache != null)
            {
                cache = groupCache;
            }
            else if (series != null)
            {
                cache = series.GetCache();
                if (series.GetDataMode() == ChartSeries.SeriesValueType.Number)
                {
                    // For numeric category data, source formats apply only when the tick label
                    // series has no cached value.
                    useSourceFormat = !tickLabels.GetSeries().HasCachedValue();
                }
                if (series.GetSourceMode() == ChartSeries.SourceMode.Auto)
                {
                    // Auto source mode numbers the categories instead of reading their values.
                    indexValue = new FormulaCore.CalcValue(false);
                }
            }
            format = tickLabels.GetNumberFormat();
            multiLevel = group.AreCategoriesDirty();
        }

        /// <summary>
        /// level is the label level and is used only for multi-level data. index is the category index.
        /// When there is no cache, the default value and the tick label format are returned.
        /// </summary>
        internal void GetLabel(int level, int index, out FormulaCore.CalcValue label, out NumberFormat numberFormat)
        {
            label = defaultValue;
            numberFormat = format;
            if (cache == null)
            {
                return;
            }
            if (indexValue != null)
            {
                // indexValue is one shared object rewritten on every call, so each label must be
                // formatted before the next GetLabel. Index 0 becomes 1.
                label = indexValue;
                indexValue.SetValue((double)(index + 1));
                return;
            }
            // A missing or empty cell keeps the empty default and the tick label format.
            FormulaCore.CalcValue value = (multiLevel ? cache.GetValue(level, index) : cache.GetValue(index));
            if (value != null && !value.IsEmpty())
            {
                label = value;
                if (useSourceFormat)
                {
                    numberFormat = cache.GetNumberFormat(index);
                }
            }
        }
    }
}
