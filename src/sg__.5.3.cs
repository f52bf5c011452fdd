using System.Runtime.CompilerServices;
using SpreadsheetGear.Charts;

/// <summary>
/// Drawing axes for one axis group of a chart snapshot. Each axis field stays null when the group
/// does not get that axis.
/// </summary>
internal class sg_쯘
{
    private readonly sg_쯘.yp m_selectedAreas;
    private sg_쯣 m_catDrawAxis;
    private sg_쯣 m_valDrawAxis;
    private sg_쯣 m_serDrawAxis;

    internal sg_쯘(sg_쯘.yp selectedAreas)
    {
        this.m_selectedAreas = selectedAreas;
    }

    /// <summary>
    /// Gets a snapshot axis class based on the specified axis type.
    /// </summary>
    internal sg_쯣 this[AxisType axisType]
    {
        get
        {
            switch (axisType)
            {
                case AxisType.Category: return this.m_catDrawAxis;
                case AxisType.Value: return this.m_valDrawAxis;
                case AxisType.Series: return this.m_serDrawAxis;
            }
            // Any other axis type gives null.
            return null;
        }
    }

    internal bool HasCategoryAxis() => this.m_catDrawAxis != null;

    internal bool HasValueAxis() => this.m_valDrawAxis != null;

    internal bool HasSeriesAxis() => this.m_serDrawAxis != null;

    /// <summary>
    /// Gets the grid that owns the snapshots.
    /// </summary>
    internal sg_촗 Owner() => this.m_selectedAreas.Grid();

    /// <summary>
    /// Gets the snapshot axis of the specified type from the snapshot at the specified index.
    /// </summary>
    internal sg_쯣 Axis(int index, AxisType axisType)
    {
        // The container returns null for an index at or past its count, so such an index ends in a
        // NullReferenceException here.
        return this.m_selectedAreas[index][axisType];
    }

    /// <summary>
    /// Gets the axis opposite to the specified axis type.
    /// </summary>
    internal sg_쯣 OppositeAxis(AxisType axType)
    {
        switch (axType)
        {
            case AxisType.Category: return this[AxisType.Value];
            case AxisType.Value: return this[AxisType.Category];
        }
        // The series axis has no opposite and gives null.
        return null;
    }

    /// <summary>
    /// Creates a new drawing axis for the snapshot.
    /// </summary>
    private sg_쯣 CreateAxis(bool allCombined, bool noEars)
    {
        // allCombined takes precedence over noEars.
        if (allCombined)
            return new sg_쯣.yr(this);
        if (noEars)
            return new sg_쯣.ys(this);
        return new sg_쯣.yq(this);
    }

    /// <summary>
    /// This routine prepares all of the shapes for changes that need to be applied
    /// to the shapes for this snapshot.
    /// </summary>
    private void Prepare(sg_촁 options)
    {
        if (this.HasCategoryAxis())
            this.m_catDrawAxis.빚(options);
        if (this.HasValueAxis())
            this.m_valDrawAxis.빚(options);
        if (this.HasSeriesAxis())
            this.m_serDrawAxis.빚(options);
    }

    /// <summary>
    /// Creates the drawing axes for the specified axis group.
    /// </summary>
    private void Initialize(sg_쾠 axisGroup)
    {
        沥.ade.adf axes = axisGroup.빰();
        bool allCombined = this.Owner().졝();
        bool noEars = axes.뺑();
        bool skipSeries = axes.뺆();
        if (axes.븹(AxisType.Category, true))
            this.m_catDrawAxis = this.CreateAxis(allCombined, noEars);
        if (axes.븹(AxisType.Value, true))
            this.m_valDrawAxis = this.CreateAxis(allCombined, noEars);
        // A series axis is made only when all are combined and the axes do not skip series, so it
        // is always built by the allCombined branch.
        if (axes.븹(AxisType.Series, true))
        {
            if (allCombined && !skipSeries)
                this.m_serDrawAxis = this.CreateAxis(allCombined, noEars);
        }

        // Each pass runs over all created axes before the next pass starts: first creation, then
        // the group's axes, then the shared axes.
        if (this.HasCategoryAxis())
            this.m_catDrawAxis.븹(axisGroup[AxisType.Category]);
        if (this.HasValueAxis())
            this.m_valDrawAxis.븹(axisGroup[AxisType.Value]);
        if (this.HasSeriesAxis())
            this.m_serDrawAxis.븹(axisGroup[AxisType.Series]);

        if (this.HasCategoryAxis())
            this.m_catDrawAxis.븹(axes);
        if (this.HasValueAxis())
            this.m_valDrawAxis.븹(axes);
        if (this.HasSeriesAxis())
            this.m_serDrawAxis.븹(axes);
    }

    /// <summary>
    /// Invalidates the axis so they are recalculated.
    /// </summary>
    private void Invalidate()
    {
        if (this.HasCategoryAxis())
            this.m_catDrawAxis.쀒();
        if (this.HasValueAxis())
            this.m_valDrawAxis.쀒();
        if (this.HasSeriesAxis())
            this.m_serDrawAxis.쀒();
    }

    /// <summary>
    /// Disables the chart shapes.
    /// </summary>
    private void Disable(sg_촁 options)
    {
        if (this.HasCategoryAxis())
            this.m_catDrawAxis.빏(options);
        if (this.HasValueAxis())
            this.m_valDrawAxis.빏(options);
        if (this.HasSeriesAxis())
            this.m_serDrawAxis.빏(options);
    }

    /// <summary>
    /// Enables the chart shapes.
    /// </summary>
    private void Enable(sg_촁 options)
    {
        // Unlike Prepare and Disable, this pass runs the value axis before the category axis.
        if (this.HasValueAxis())
            this.m_valDrawAxis.비(options);
        if (this.HasCategoryAxis())
            this.m_catDrawAxis.비(options);
        if (this.HasSeriesAxis())
            this.m_serDrawAxis.비(options);
    }

    internal class yp
    {
        private readonly sg_촗 m_grid;
        private readonly 咖<sg_쯘> m_axes;

        internal yp(sg_촗 grid)
        {
            this.m_grid = grid;
            this.m_axes = new 咖<sg_쯘>();
        }

        /// <summary>
        /// Gets the matching snapshot axis from this container.
        /// </summary>
        internal sg_쯘 this[int index]
        {
            get
            {
                // Returns null for an index past the end instead of throwing.
                if (index < this.m_axes.빰())
                    return this.m_axes[index];
                return null;
            }
        }

        /// <summary>
        /// Gets the drawing canvas.
        /// </summary>
        internal 沥 Canvas() => this.m_grid.빰();

        /// <summary>
        /// Gets the number of snapshots in the collection.
        /// </summary>
        internal int Count() => this.m_axes.빰();

        /// <summary>
        /// Gets the grid.
        /// </summary>
        internal sg_촗 Grid() => this.m_grid;

        /// <summary>
        /// This routine prepares all of the shapes for changes that need to be applied
        /// to the shapes for this snapshot.
        /// </summary>
        internal void Prepare(sg_촁 options, ChartPart args)
        {
            // Options take the arguments before any snapshot is prepared. Disable and Enable
            // follow the same order.
            options.븹(args);
            int count = this.m_axes.빰();
            for (int itr = 0; itr < count; itr++)
                this.m_axes[itr].Prepare(options);
        }

        /// <summary>
        /// Creates the snapshots for the specified axes.
        /// </summary>
        internal void Create(IAxes axes)
        {
            // Old snapshots are dropped first, so the collection stays empty when the canvas check
            // fails.
            this.m_axes.빚();
            if (this.Canvas().쀳().빏())
            {
                咖<sg_쾠> groups = ((sg_쾠.acp)axes).빻();
                for (int itr = 0, count = groups.빰(); itr < count; itr++)
                {
                    sg_쾠 group = groups[itr];
                    sg_쿌 format = group.뺆();
                    // Groups with no format, or whose format fails 뽸, get no snapshot, so snapshot
                    // indices need not match group indices.
                    if (format != null && format.뽸())
                    {
                        sg_쯘 snapshot = new sg_쯘(this);
                        snapshot.Initialize(group);
                        this.m_axes.빚(snapshot);
                    }
                }
                // Invalidation runs only after every snapshot has been built.
                for (int itr = 0; itr < this.m_axes.빰(); itr++)
                    this.m_axes[itr].Invalidate();
            }
        }

        /// <summary>
        /// Disables enabled shapes in the canvas for this snapshot.
        /// </summary>
        internal void Disable(sg_촁 options, AxisStyleOptions args)
        {
            options.븹(args);
            int count = this.m_axes.빰();
            for (int itr = 0; itr < count; itr++)
                this.m_axes[itr].Disable(options);
        }

        /// <summary>
        /// Enables the shapes in the canvas for this snapshot.
        /// </summary>
        internal void Enable(sg_촁 options, sg_찥 args)
        {
            options.븹(args);
            int count = this.m_axes.빰();
            for (int itr = 0; itr < count; itr++)
                this.m_axes[itr].Enable(options);
        }
    }
}
