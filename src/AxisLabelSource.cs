using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    /// <summary>
    /// Gets category label values and formats for one axis from the group cache or the first
    /// series.
    /// </summary>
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
            defaultValue = new FormulaCore.CalcValue(false);
            // The default value is returned for missing or empty cells.
            defaultValue.SetEmpty();
        }

        internal bool IsMultiLevel()
        {
            return multiLevel;
        }

        internal void Load(ChartAxis A_0)
        {
            ChartAxis.TickLabelSet tickLabels = A_0.GetTickLabels();
            ChartLayout.AxisGroup2 group = A_0.GetAxisGroup(true);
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
                // In one data mode, the source number format is used only when the tick labels do
                // not set their own.
                if (series.GetDataMode() == ChartSeries.SeriesValueType.Number)
                {
                    useSourceFormat = !tickLabels.GetSeries().HasCachedValue();
                }
                if (series.GetSourceMode() == ChartSeries.SourceMode.Auto)
                {
                    // Series of this kind label categories by index, giving 1, 2, 3 and so on, in
                    // place of cached values.
                    indexValue = new FormulaCore.CalcValue(false);
                }
            }
            format = tickLabels.GetNumberFormat();
            multiLevel = group.AreCategoriesDirty();
        }

        /// <summary>
        /// A_0 is the label level and is used only for multi-level data. A_1 is the category index.
        /// When there is no cache, the default value and the tick label format are returned.
        /// </summary>
        internal void GetLabel(int A_0, int A_1, out FormulaCore.CalcValue A_2, out NumberFormat A_3)
        {
            A_2 = defaultValue;
            A_3 = format;
            if (cache == null)
            {
                return;
            }
            if (indexValue != null)
            {
                A_2 = indexValue;
                // The shared index value is reused and changed in place. Callers must consume it
                // before the next call.
                indexValue.SetValue((double)(A_1 + 1));
                return;
            }
            FormulaCore.CalcValue value = (multiLevel ? cache.GetValue(A_0, A_1) : cache.GetValue(A_1));
            if (value != null && !value.IsEmpty())
            {
                A_2 = value;
                if (useSourceFormat)
                {
                    A_3 = cache.GetNumberFormat(A_1);
                }
            }
        }
    }
}
