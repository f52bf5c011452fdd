/*
 * Keeps a list of row and column cell references as a UI element that callers can append to, read
 * directly, clear on reset, or overwrite with another element's list, while a nested factory
 * creates empty instances.
 */
using SpreadsheetGear;
using SpreadsheetGear.Drawing;

internal class CellListElement : UIElement
{
    private ElementList<CellReference> cells;

    /// <summary>
    /// Returns the field itself rather than a copy, so caller changes alter this element.
    /// </summary>
    internal ElementList<CellReference> GetBuffer()
    {
        return cells;
    }

    internal override ElementKind GetKind()
    {
        return ElementKind.CellList;
    }

    internal void AddCell(int row, int column)
    {
        cells.Add(new CellReference(row, column));
    }

    internal override void CopyFrom(UIElement source)
    {
        base.CopyFrom(source);
        CellListElement other = source as CellListElement;
        // The self check keeps Clear from emptying the list that the loop would then read from.
        if (other != null && other != this)
        {
            cells.Clear();
            foreach (CellReference cell in other.cells)
            {
                cells.Add(cell);
            }
        }
    }

    internal override void Reset()
    {
        base.Reset();
        cells.Clear();
    }

    public CellListElement()
    {
        cells = new ElementList<CellReference>();
    }

    internal class ElementFactory : UIElement.UIList<CellListElement>
    {
        internal override UIElement CreateUIElement()
        {
            return new CellListElement();
        }

        public ElementFactory()
        {
        }
    }
}
