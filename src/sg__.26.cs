using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// A class representing our drawing selection.
/// </summary>
internal class sg_쮖
{
    /// <summary>
    /// Shapes in the order they were added: First is the earliest and Last the latest. Add keeps
    /// every entry on the same 뿛() value and ParentGroup as First. Duplicates are not filtered.
    /// </summary>
    private List<IShape> m_shapes;
    private bool m_allowLocalChartSelection;

    /// <summary>
    /// Creates an empty selection.
    /// </summary>
    internal sg_쮖()
    {
        m_shapes = new List<IShape>();
        m_allowLocalChartSelection = true;
    }

    /// <summary>
    /// Returns the number of shapes in the selection.
    /// </summary>
    internal int Count()
    {
        return m_shapes.Count;
    }

    /// <summary>
    /// Returns the first selected shape.
    /// </summary>
    internal IShape First()
    {
        // Throws ArgumentOutOfRangeException on an empty selection, so callers check HasShapes or
        // IsSingle first.
        return m_shapes[0];
    }

    /// <summary>
    /// Returns true if there are shapes in the selection.
    /// </summary>
    internal bool HasShapes()
    {
        return (Count() > 0);
    }

    /// <summary>
    /// Returns true if exactly one shape is selected.
    /// </summary>
    internal bool IsSingle()
    {
        return (this.Count() == 1);
    }

    /// <summary>
    /// Returns true if the one shape selected is a chart.
    /// </summary>
    internal bool IsChartSelected()
    {
        // A chart counts as selected only when local chart selection is allowed and exactly one
        // shape is selected.
        return (m_allowLocalChartSelection && IsSingle() && First().HasChart);
    }

    /// <summary>
    /// Returns true if the chart is selected.
    /// </summary>
    internal bool IsChartSelected(IChart chart)
    {
        if (!IsChartSelected())
            return false;

        if (Chart() == chart)
            return true;

        return false;
    }

    /// <summary>
    /// Returns the last selected shape.
    /// </summary>
    internal IShape Last()
    {
        // Throws on an empty selection, like First.
        return m_shapes[Count() - 1];
    }

    /// <summary>
    /// Gets the caption of the selection, which is always empty.
    /// </summary>
    internal string Caption()
    {
        return "";
    }

    /// <summary>
    /// Gets the name of the single selected shape or chart.
    /// </summary>
    internal string SelectedName()
    {
        if (IsSingle())
            return (IsChartSelected() ? sg_퉕.븹(Chart().뽢().빚())
                : First().Name);
        return "";
    }

    /// <summary>
    /// Gets the current shapes collection.
    /// </summary>
    internal List<IShape> Shapes()
    {
        return m_shapes;
    }

    /// <summary>
    /// Gets the chart of the first selected shape.
    /// </summary>
    internal sg_쾶 Chart()
    {
        // In the shown code this is reached only after IsChartSelected is true.
        return (sg_쾶)First().Chart;
    }

    internal void SetAllowLocalChartSelection(bool allow)
    {
        m_allowLocalChartSelection = allow;
    }

    /// <summary>
    /// This method adds a specific shape to the selection.
    /// </summary>
    internal void Add(IShape shape)
    {
        // Every shape is cast to sg_팦.eu, so a shape of any other type fails here with a null
        // reference.
        if (Count() > 0)
        {
            sg_팦.eu adding = shape as sg_팦.eu;
            sg_팦.eu existing = First() as sg_팦.eu;

            // A differing 뿛() value or parent group clears the selection before the new shape is
            // added. So does a chart on either side when 뿅() is akm.븹. Existing shapes are
            // unselected only when 뿅() is not akm.븹.
            bool noGroup = (adding.뿅() == sg_팦.akm.븹);
            if (adding.뿛() != existing.뿛() ||
                adding.ParentGroup != existing.ParentGroup ||
                (noGroup && (adding.HasChart || existing.HasChart)))
            {
                Clear(!noGroup);
            }
        }

        m_shapes.Add(shape);
    }

    /// <summary>
    /// This method adds a specific set of shapes to the selection.
    /// </summary>
    internal void AddRange(IShapeRange shapes)
    {
        for (int i = 0; i < shapes.Count; i++)
            Add(shapes[i]);
    }

    /// <summary>
    /// This method clears selection of any shapes.
    /// </summary>
    internal bool Clear(bool unselect)
    {
        // This must run before the list is emptied, because IsChartSelected reads First().
        ExitChartSelection();

        if (unselect)
        {
            for (int i = 0; i < m_shapes.Count; i++)
                sg_쭟.븹(m_shapes[i], sg_팦.eu.akb.븹);
        }
        // Returns false when the selection was already empty.
        bool clear = Count() > 0;
        m_shapes.Clear();
        return clear;
    }

    /// <summary>
    /// This method clears selection of a specific shape.
    /// </summary>
    internal bool Remove(IShape shape, bool unselectShape)
    {
        // Chart selection is exited even when the shape is not in the selection, and Remove then
        // returns false.
        ExitChartSelection();

        if (unselectShape)
            sg_쭟.븹(shape, sg_팦.eu.akb.븹);

        return m_shapes.Remove(shape);
    }

    /// <summary>
    /// This function determines if a specified shape is selected.
    /// </summary>
    internal bool Contains(IShape shape)
    {
        return m_shapes.Contains(shape);
    }

    /// <summary>
    /// This function determines if a specified shape is a parent group of a selected shape.
    /// </summary>
    internal bool ContainsParent(IShape shape, bool checkGroup)
    {
        for (int i = 0; i < m_shapes.Count; i++)
        {
            // Walks up the ancestors. With checkGroup false, only the direct parent is compared.
            for (IShape parent = m_shapes[i].ParentGroup;
                  parent != null;
                  parent = parent.ParentGroup)
            {
                if (parent == shape)
                    return true;
                if (!checkGroup)
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// This function determines if the single selected shape is a snapshot shape.
    /// </summary>
    internal bool IsSnapshot()
    {
        return Count() == 1 &&
          ((sg_팦.eu)First()).쀝() ==
            sg_팦.eu.akb.빏;
    }

    internal bool IsOnly(IShape shape)
    {
        return IsSingle() && First() == shape;
    }

    /// <summary>
    /// Checks if the specified range contains any part of the selection.
    /// </summary>
    internal bool Intersects(sg_뽁 range)
    {
        return range.븹(m_shapes);
    }

    internal bool Select(IShape shape, bool unselect)
    {
        // Returns false and leaves the selection untouched when the shape is already the only one
        // selected.
        bool changed = this.Count() != 1 || this.m_shapes[0] != shape;
        if (changed)
        {
            this.Clear(unselect);
            this.Add(shape);
        }
        return changed;
    }

    private void ExitChartSelection()
    {
        if (IsChartSelected())
            Chart().뽢().빏();
    }
}
