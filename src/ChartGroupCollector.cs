/*
 * Collects the axes and chart groups of one chart and writes derived settings back to them in
 * Apply. Each added object is wrapped in an AxisEntry or GroupEntry that holds a back-reference
 * here, and groups are also sorted by ChartGroupType into category and scatter lists. Groups name
 * axes by integer id, and those ids are resolved through FindAxis only during Apply, so axis ids
 * should be set before Apply runs. Clear resets the collected state so the instance can be reused.
 */
using SpreadsheetGear.Charts;

internal partial class ChartGroupCollector
{
    private sg_팦.eu reservedEntry1, reservedEntry2, reservedEntry3;
    private readonly 咖<GroupEntry> groups;
    private readonly 咖<AxisEntry> axes;
    private 咖<GroupEntry> categoryGroups;
    private 咖<GroupEntry> scatterGroups;
    private System.Collections.Generic.Dictionary<int, sg_틙.agf> seriesFormats;
    /// <summary>
    /// Most recent axis from AddAxis and the target of MarkCurrentAxisOverridden; Clear or any
    /// AxisEntry.ReleaseCurrent sets it to null.
    /// </summary>
    private AxisEntry currentAxis;
    private int categoryAxisCount, valueAxisCount;
    /// <summary>
    /// -1 means no default index; Clear sets it to -1, and HasDefaultIndex tests for that value.
    /// </summary>
    private short defaultIndex;

    internal 咖<AxisEntry> GetAxes()
    {
        return axes;
    }

    internal int GetCategoryAxisCount()
    {
        return categoryAxisCount;
    }

    internal bool HasDefaultIndex()
    {
        return !(defaultIndex == -1);
    }

    internal bool HasScatterGroups()
    {
        return scatterGroups != null && scatterGroups.빰() > 0;
    }

    internal bool HasCategoryGroups()
    {
        return categoryGroups != null && categoryGroups.빰() > 0;
    }

    /// <summary>
    /// Only scatterGroups[0] is checked: the result is true unless some category group lists its
    /// first axis id. A scatter group with no axis ids tests -1.
    /// </summary>
    internal bool ScatterUsesSeparateAxes()
    {
        if (HasScatterGroups())
        {
            if (HasCategoryGroups())
            {
                GroupEntry scatterGroup = scatterGroups[0];
                for (int i = 0; i < categoryGroups.빰(); i++)
                {
                    if (categoryGroups[i].ContainsAxisId(scatterGroup.GetFirstAxisId()))
                        return false;
                }
            }
            return true;
        }
        return false;
    }

    internal short GetDefaultIndex()
    {
        return defaultIndex;
    }

    internal bool IsReservedEntry(sg_팦.eu entry)
    {
        // Casting to object forces a reference comparison, so any == operator defined on the entry
        // type is bypassed.
        return (object)entry == (object)reservedEntry1 || (object)entry == (object)reservedEntry2 || (object)entry == (object)reservedEntry3;
    }

    internal AxisEntry AddAxis(sg_쾫 axis)
    {
        currentAxis = new AxisEntry(this, axis);
        // Only Category and Value axes are counted, but an axis of any other type is still added
        // to axes.
        switch (axis.get_Type())
        {
            case AxisType.Category:
                categoryAxisCount++;
                break;
            case AxisType.Value:
                valueAxisCount++;
                break;
        }
        axes.빚(currentAxis);
        return currentAxis;
    }

    internal GroupEntry AddChartGroup(sg_쿌 chartGroup)
    {
        GroupEntry group = new GroupEntry(this, chartGroup);
        switch (chartGroup.쀳())
        {
            case RENNOTIA.Charts.ChartGroupType.Area:
            case RENNOTIA.Charts.ChartGroupType.Bar:
            case RENNOTIA.Charts.ChartGroupType.Line:
                if (categoryGroups == null)
                    categoryGroups = new 咖<GroupEntry>();
                categoryGroups.빚(group);
                break;
            case RENNOTIA.Charts.ChartGroupType.Scatter:
                if (scatterGroups == null)
                    scatterGroups = new 咖<GroupEntry>();
                scatterGroups.빚(group);
                break;
        }
        groups.빚(group);
        return group;
    }

    internal void SetDefaultIndex(short value)
    {
        defaultIndex = value;
    }

    internal void Apply(sg_셆 chart)
    {
        int groupCount = groups.빰();
        if (groupCount < 1)
            chart.뻴();
        int lastAxisGroup = -1;
        for (int i = 0; i < groupCount; i++)
        {
            GroupEntry group = groups[i];
            // Every group is resolved before any axis is applied, because ResolveAxes sets each
            // axis's chart-group flag, which axes[k].Apply then passes on to its part.
            group.ResolveAxes();
            if (group.HasAxes())
            {
                int axisGroup = group.GetFirstAxis().GetAxisGroup();
                group.GetChartGroup().비(axisGroup);
                lastAxisGroup = axisGroup;
            }
        }
        // Groups with no axis ids take the axis group opposite the last resolved one: a last value
        // of 0 gives 1, and 1 or -1 (nothing resolved) gives 0. Groups whose ids matched no axis
        // get neither assignment.
        int fallbackAxisGroup = ((lastAxisGroup == 0) ? 1 : 0);
        for (int j = 0; j < groupCount; j++)
        {
            GroupEntry otherGroup = groups[j];
            if (!otherGroup.HasAxisIds())
                otherGroup.GetChartGroup().비(fallbackAxisGroup);
        }
        int axisCount = axes.빰();
        for (int k = 0; k < axisCount; k++)
            axes[k].Apply();
        for (int l = 0; l < groupCount; l++)
            groups[l].Apply();
    }

    internal void MarkCurrentAxisOverridden()
    {
        if (currentAxis != null)
            currentAxis.MarkOverridden();
    }

    internal AxisEntry FindAxis(int id)
    {
        int axisCount = axes.빰();
        for (int i = 0; i < axisCount; i++)
        {
            AxisEntry axis = axes[i];
            // The first match wins if ids repeat, and an AxisEntry whose SetId was never called
            // has id 0.
            if (axis.GetId() == id)
                return axis;
        }
        return null;
    }

    internal void Clear()
    {
        axes.빚();
        groups.빚();
        currentAxis = null;
        if (categoryGroups != null)
            categoryGroups.빚();
        if (scatterGroups != null)
            scatterGroups.빚();
        if (seriesFormats != null)
            seriesFormats.Clear();
        categoryAxisCount = 0;
        valueAxisCount = 0;
        defaultIndex = -1;
    }

    internal ChartGroupCollector()
    {
        groups = new 咖<GroupEntry>();
        axes = new 咖<AxisEntry>();
    }
}
