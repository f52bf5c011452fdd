/// <summary>
/// Base type for shape fill brushes; the owner must call Dispose.
/// </summary>
internal abstract class ShapeBrush
{
    internal abstract SpreadsheetGear.Color Color { get; }

    internal abstract void Dispose();

    protected ShapeBrush()
    {
    }

    internal class BrushList
    {
        private System.Collections.Generic.List<ShapeBrush> items;

        internal BrushList()
        {
            this.items = new System.Collections.Generic.List<ShapeBrush>();
        }

        internal ShapeBrush this[int index]
        {
            get
            {
                return this.items[index];
            }
        }
    }
}
