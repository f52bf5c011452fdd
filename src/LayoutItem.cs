/*
 * Abstract positioned item whose subclasses implement Layout.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal abstract class LayoutItem {
    internal double X;
    internal double Y;

    protected LayoutItem() {
    }

    internal abstract void Layout();
}
