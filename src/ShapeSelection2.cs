/*
 * Keeps the ordered list of selected shapes and a flag that allows the selection to count as a
 * chart selection. A chart counts as selected only when the flag is on and exactly one shape,
 * which has a chart, is selected. Add clears the existing selection when the new shape does not
 * belong with it. Clear, Remove and any reselection through Select first clear the selected
 * chart's format state, while the shapes that decide it are still present.
 */
using System.Collections.Generic;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Charts;

internal class ShapeSelection2 {
    private List<IShape> shapes;

    private bool chartSelectionEnabled;

    internal ShapeSelection2() {
        shapes = new List<IShape>();
        chartSelectionEnabled = true;
    }

    internal int Count() {
        return shapes.Count;
    }

    internal IShape First() {
        // Assumes a non-empty list. First and Last both index directly and throw on an empty
        // selection.
        return shapes[0];
    }

    internal bool HasShapes() {
        return Count() > 0;
    }

    internal bool IsSingle() {
        return Count() == 1;
    }

    internal bool IsChartSelected() {
        // The count check runs before First, so an empty selection returns false without throwing.
        return chartSelectionEnabled && IsSingle() && First().HasChart;
    }

    internal bool IsSelectedChart(IChart chart) {
        // The cast to object makes this a reference comparison with the given chart.
        if (IsChartSelected() && (object)Chart() == chart) {
            return true;
        }
        return false;
    }

    internal IShape Last() {
        return shapes[Count() - 1];
    }

    internal string Description() {
        if (IsSingle()) {
            IsChartSelected();
            return "";
        }
        return "";
    }

    internal string SelectionName() {
        if (IsSingle()) {
            // A selected chart is named after its style's element. Any other single shape uses its
            // Name, and zero or several shapes give an empty string.
            if (IsChartSelected()) {
                return ChartHelper.GetElementName(Chart().GetFormatState().GetStyle());
            }
            return First().Name;
        }
        return "";
    }

    internal List<IShape> Shapes() {
        return shapes;
    }

    internal ChartImpl Chart() {
        return (ChartImpl)First().Chart;
    }

    internal bool ChartSelectionEnabled() {
        return chartSelectionEnabled;
    }

    internal void SetChartSelectionEnabled(bool enabled) {
        chartSelectionEnabled = enabled;
    }

    internal void Add(IShape shape) {
        // When shapes are already selected, the existing ones are cleared if the new shape has a
        // different client or parent group. They are also cleared when the new shape's client is a
        // chart and either shape has a chart. Group state is reset only when the new shape's
        // client is not a chart. For example, adding a shape from another group leaves only the
        // new shape selected.
        if (Count() > 0) {
            ShapeFactory.ShapeImpl added = shape as ShapeFactory.ShapeImpl;
            ShapeFactory.ShapeImpl first = First() as ShapeFactory.ShapeImpl;
            bool defaultClient = added.ClientType == ShapeFactory.ShapeClientKind.Chart;
            if (added.Client != first.Client || added.ParentGroup != first.ParentGroup || (defaultClient && (added.HasChart || first.HasChart))) {
                Clear(!defaultClient);
            }
        }
        shapes.Add(shape);
    }

    internal void AddRange(IShapeRange range) {
        for (int i = 0; i < range.Count; i++) {
            Add(range[i]);
        }
    }

    internal bool Clear(bool resetGroupState) {
        // Runs before the list changes, because IsChartSelected needs the current shapes. The
        // return value reports whether anything was selected before.
        ReleaseChart();
        if (resetGroupState) {
            for (int i = 0; i < shapes.Count; i++) {
                ShapeUtilities.SetPoppedUp(shapes[i], ShapeFactory.ShapeImpl.GroupState.None);
            }
        }
        bool hadShapes = Count() > 0;
        shapes.Clear();
        return hadShapes;
    }

    internal bool Remove(IShape shape, bool resetGroupState) {
        // The chart is released even when the shape is not in the list. The result is
        // List.Remove's answer.
        ReleaseChart();
        if (resetGroupState) {
            ShapeUtilities.SetPoppedUp(shape, ShapeFactory.ShapeImpl.GroupState.None);
        }
        return shapes.Remove(shape);
    }

    internal bool Contains(IShape shape) {
        return shapes.Contains(shape);
    }

    internal bool HasAncestor(IShape group, bool recursive) {
        for (int i = 0; i < shapes.Count; i++) {
            // When not recursive, only each shape's immediate parent group is compared.
            for (IShape parent = shapes[i].ParentGroup; parent != null; parent = parent.ParentGroup) {
                if (parent == group) {
                    return true;
                }
                if (!recursive) {
                    break;
                }
            }
        }
        return false;
    }

    internal bool IsSinglePoppedUp() {
        return Count() == 1 && ((ShapeFactory.ShapeImpl)First()).PoppedUp == ShapeFactory.ShapeImpl.GroupState.Shown;
    }

    internal bool IsOnly(IShape shape) {
        return IsSingle() && First() == shape;
    }

    internal bool IsMatchedBy(IShapeSelectionHandler matcher) {
        return matcher.Select(shapes);
    }

    internal bool Select(IShape shape, bool resetGroupState) {
        // Nothing changes when the shape is already the only selection. Otherwise the selection is
        // cleared and the shape added, and the return value says whether that happened.
        bool changed = Count() != 1 || shapes[0] != shape;
        if (changed) {
            Clear(resetGroupState);
            Add(shape);
        }
        return changed;
    }

    private void ReleaseChart() {
        if (IsChartSelected()) {
            Chart().GetFormatState().Clear();
        }
    }
}

/// <summary>
/// Answers for a list of selected shapes (declared in the Out SpreadsheetGear/SpreadsheetGear.cs).
/// </summary>
internal interface IShapeSelectionHandler {
    bool Select(List<IShape> shapes);
}
