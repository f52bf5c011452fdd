/// <summary>
/// Holds the chart area rectangle under the ChartArea element type. It has no logic of its own.
/// </summary>
internal class ChartAreaBounds : ChartElement.Appearance
{
    private IntRect _bounds;

    internal IntRect Bounds
    {
        get => _bounds;
        set => _bounds = value;
    }

    internal override ElementType Type => ElementType.ChartArea;
}
