/// <summary>
/// Stores a settable bounds value and reports its element type as ChartArea.
/// </summary>
internal class ChartAreaBounds : ChartElement.Appearance
{
    private 헹 _bounds;

    internal 헹 Bounds
    {
        get => _bounds;
        set => _bounds = value;
    }

    internal override ElementType Type => ElementType.ChartArea;
}
