/// <summary>
/// Chart sheet that keeps the chart object passed to its constructor and returns it from Chart.
/// </summary>
internal class sg_稡 : yq, SpreadsheetGear.IChartSheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable
{
	private sg_㵇 chart;

	public SpreadsheetGear.Charts.IChart Chart
	{
		get
		{
			return chart;
		}
	}

	internal sg_稡(sg_杹 A_0, sg_㵇 A_1)
		: base(A_0)
	{
		chart = A_1;
	}
}
