/*
 * Stores pie or doughnut wedges as value records and draws them. Each record holds bounds, a start
 * angle, a sweep angle and a data point index. The nested zt keeps a list of these records:
 * callers append wedges through its seven-argument 븹. Its 븹(sg_촁) then walks the list in insertion
 * order, takes each wedge's fill and line from the data point's format or else the chart's, and
 * paints the wedge as a pie path.
 */
using System.Diagnostics.CodeAnalysis;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

#pragma warning disable 1591

/// <summary>
/// Storage area for pie or doughnut wedges.
/// </summary>
[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
internal struct sg_촌
{
	/// <summary>
	/// Never assigned, so it keeps the default value with every field zero; zt copies it as a blank
	/// starting record.
	/// </summary>
	internal static readonly sg_촌 Empty;

	private sg_쪃 bounds;
	private float startAngle;
	private float sweepAngle;
	private int pointIndex;

	[System.Runtime.CompilerServices.SpecialName]
	internal int 빻() { return this.bounds.뺑(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal int 빰() { return this.bounds.뺆(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal int 빥() { return this.bounds.빻(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal int 빚() { return this.bounds.빰(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal int 빏() { return this.pointIndex; }
	[System.Runtime.CompilerServices.SpecialName]
	internal float 비() { return this.startAngle; }
	[System.Runtime.CompilerServices.SpecialName]
	internal float 븹() { return this.sweepAngle; }

	/// <summary>
	/// The argument order matches the getters: 빻, 빰, 빥 and 빚 return left, top, width and height, in
	/// the order zt's drawing code reads them.
	/// </summary>
	internal void 븹(int left, int top, int width, int height, float angleStart, 
	                  float angleSweep, int index)
	{
		this.bounds.빰(left);
		this.bounds.빥(top);
		this.bounds.빚(width);
		this.bounds.빏(height);
		this.startAngle = angleStart;
		this.sweepAngle = angleSweep;
		this.pointIndex = index;
	}

	/// <summary>
	/// segment storage managing insert and append functions
	/// </summary>
	internal class zt
	{
		private readonly sg_촸.aag owner;
		private readonly sg_쌉<sg_촌> wedges;

		internal sg_촌 this[int index]
		{
			get { return this.wedges[index]; }
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int 비() {return this.wedges.빰();}
		internal void 븹() {this.wedges.빚();}
		internal void 븹(int capacity)
		{
			this.븹();
			this.wedges.비(capacity);
		}
		internal void 븹(sg_촁 draw)
		{
			int cnt = this.비();
			// With no wedges, the chart and its format are never looked up.
			if (cnt > 0)
			{
				sg_짞 helpObject = draw.뿛();
				sg_틙.agf.agg.agh chart = this.owner.뻓().빻();
				sg_쿁 chartFormat = chart.뺆();
				IFillFormat fillchart = ((IChartFormat)chartFormat).Fill;
				ILineFormat linechart = ((IChartFormat)chartFormat).Line;

				for (int i = 0; i < cnt; i++)
				{
					sg_촌 pie = this.wedges[i];
					IFillFormat fillSeries;
					ILineFormat lineSeries;
					// When the point has no format of its own, the chart-wide fill and line
					// fetched above are used instead.
					IChartFormat dataPoint = chart.븹(pie.빏(), true, false, false);
					if (dataPoint == null)
					{
						fillSeries = fillchart;
						lineSeries = linechart;
					}
					else
					{
						fillSeries = dataPoint.Fill;
						lineSeries = dataPoint.Line;
					}

					int left = pie.빻();
					int top = pie.빰();
					int width = pie.빥();
					int height = pie.빚();
					float angleStart = pie.비();
					float angleSweep = pie.븹();
					sg_짓 graphicsPath = helpObject.GetPath();
					// The finally disposes the path even when adding the pie or creating the brush
					// or pen throws, and each wedge gets a fresh path.
					try
					{
						graphicsPath.AddPie(left, top, width, height, angleStart, angleSweep);
						sg_졾 brush = draw.븹(fillSeries, graphicsPath, true);
						sg_쩗 pen = draw.븹(lineSeries);
						helpObject.Path(brush, pen, graphicsPath);
					}
					finally
					{
						graphicsPath.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Add another wedge to the list of wedges
		/// </summary>
		internal void 븹(int left, int top, int width, int height, float angleStart, float angleSweep, int index)
		{
			// Because sg_촌 is a struct, w is a copy, and filling it leaves Empty unchanged.
			sg_촌 w = sg_촌.Empty;
			w.븹(left, top, width, height, angleStart, angleSweep, index);
			this.wedges.빚(w);
		}

		internal zt(sg_촸.aag owner)
		{
			this.owner = owner;
			this.wedges = new sg_쌉<sg_촌>();
		}
	}
}
