/// <summary>
/// Base type for shape fill brushes; the owner must call Dispose.
/// </summary>
internal abstract class 더
{
    internal abstract SpreadsheetGear.Color 龍();

    internal abstract void Dispose();

    protected 더()
    {
    }

    internal class BrushList
    {
        private System.Collections.Generic.List<더> items;

        internal BrushList()
        {
            this.items = new System.Collections.Generic.List<더>();
        }

        internal 더 this[int index]
        {
            get
            {
                return this.items[index];
            }
        }
    }
}
