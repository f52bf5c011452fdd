/// <summary>
/// Abstract brush exposing a color and Dispose. The nested BrushList wraps a List behind a get-only
/// indexer, which throws ArgumentOutOfRangeException for an index outside the list.
/// </summary>
internal abstract class RenderBrush
{
    internal abstract SpreadsheetGear.Color GetColor();

    internal abstract void Dispose();

    protected RenderBrush()
    {
    }

    internal class BrushList
    {
        private System.Collections.Generic.List<RenderBrush> items;

        internal BrushList()
        {
            this.items = new System.Collections.Generic.List<RenderBrush>();
        }

        internal RenderBrush this[int index]
        {
            get
            {
                return this.items[index];
            }
        }
    }
}
