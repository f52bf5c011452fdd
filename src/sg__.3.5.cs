/*
 * Lays out a plot area and its axes, then paints the frame, the axis phases and the series phases
 * in a fixed order. The layout method 비 runs only when the drawing state asks for it. It
 * alternates axis presenter passes with bound updates, and it uses the margins collected in sg_촁
 * to shrink the outer bounds into the inner ones. Both bounds are stored before the series are
 * laid out. Drawing and hit testing then use 졨 as the window, which is the inner bounds for zu and
 * the outer bounds for zv.
 */
using System;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Advanced.Cells;

#pragma warning disable 1591

/// <summary>
/// Lays out and draws a plot area with its axes and series.
/// </summary>
internal abstract class sg_촗 : sg_쳊
{
	private readonly sg_쯹 rec;
	private readonly sg_촭.aaf seriesPresenter;
	private readonly sg_쯘.yp axisPresenter;
	private sg_쪃 outerBounds;
	private sg_쪃 innerBounds;

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract bool 졝();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract sg_쪃 졨();

	internal sg_촗(sg_쯹 rec)
	{
		this.rec = rec;
		this.seriesPresenter = new sg_촭.aaf(this);
		this.axisPresenter = new sg_쯘.yp(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쯘.yp 뺆() {return this.axisPresenter;}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_촭.aaf 빻() {return this.seriesPresenter;}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쾶 빰() {return this.rec.뾎();}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쯹 빥() {return this.rec;}

	[System.Runtime.CompilerServices.SpecialName]
	internal IPlotArea 빚() {return this.rec.뻩();}

	/// <summary>
	/// get axis scaling, formatting, and position information.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쾶.adi 빏() {return this.rec.뻞();}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쪃 비()
	{
		return this.innerBounds;
	}
	
	internal void 비(sg_촁 draw)
	{
		sg_쳠 stateDrawing = draw.뾎();

		if (stateDrawing.빥())
		{
			sg_쾶.adi states = this.빏();
			sg_튗 axisBase = states.빚();
			sg_튗 axisOther = states.빏();
			// ownBounds picks the path: when true, the inner bounds come from rec for the other
			// axis; otherwise margins are collected by the axis pass and subtracted from the outer
			// bounds.
			bool ownBounds = axisBase.뼫();

			sg_쪎 outer = this.rec.븹(axisBase);
			sg_쪎 inner = outer;

			draw.븹(inner, outer);
			this.axisPresenter.븹(draw, sg_찏.빏);
			this.axisPresenter.븹(draw, sg_찏.비);
			this.axisPresenter.븹(draw, sg_찏.빰);
			if (ownBounds)
			{
				inner = this.rec.븹(axisOther);
			}
			else
			{
				// draw.븹() resets the margins, and the margin setters in sg_촁 keep the larger
				// value, so the following pass can only raise them before the shrink.
				draw.븹();
				this.axisPresenter.븹(draw, sg_찚.비);
				draw.븹(ref inner, true);
			}

			draw.븹(inner, outer);
			this.axisPresenter.븹(draw, sg_찏.비);
			this.axisPresenter.븹(draw, sg_찏.빥);
			draw.븹();
			this.axisPresenter.븹(draw, sg_찚.븹);
			if (ownBounds)
			{
				outer = inner;
				draw.븹(ref outer, false);
				this.rec.븹(ref outer);
			}
			inner = outer;
			draw.븹(ref inner, true);
			
			// correct for aspect ratio
			if (this.seriesPresenter.비())
			{
				// Centers a square on the smaller side. For inner bounds of 100 by 60 at (0, 0),
				// the result is (20, 0, 60, 60). The outer bounds are then regrown from it by the
				// margins.
				float width = inner.빰();
				float height = inner.빥();
				float diameter = System.Math.Min(width, height);
				float radius = diameter / 2;
				float left = inner.뺆() + (width / 2) - radius;
				float top = inner.빻() + (height / 2) - radius;
				inner = new sg_쪎(left, top, diameter, diameter);
				outer = inner;
				draw.븹(ref outer, false);
			}

			draw.븹(inner, outer);
			this.axisPresenter.븹(draw, sg_찏.비);
			this.axisPresenter.븹(draw, sg_찏.븹);
			this.axisPresenter.븹(draw, sg_찏.빚);
			this.outerBounds = sg_쪃.븹(outer);
			this.innerBounds = sg_쪃.븹(inner);
			if (ownBounds)
			{
				this.rec.븹(axisBase, outer);
			}
			else
			{
				this.rec.븹(axisOther, inner);
			}
			this.seriesPresenter.븹(draw);

			// rendering complete
			stateDrawing.비(sg_챆.뺑);
		}
	}

	internal void 븹()
	{
		this.빥().뼫().븹(sg_챆.비 | sg_챆.빥 | sg_챆.뺑 | sg_챆.뺧);
	}

	internal void 븹(sg_촁 draw)
	{
		sg_쪃 windowBounds = this.졨();
		// 빻 and 빰 are width and height here, so a window with no area draws nothing.
		if (windowBounds.빻() > 0 && windowBounds.빰() > 0)
		{
			sg_짞 helpObject = null;
			IChartFormat chartFormat = null;
			// The frame is drawn only in the render state that sg_촁's render setup sets, not
			// during hit testing. The fill goes under the first axis pass and the outline over it.
			bool drawFrame = draw.뾤();
			if (drawFrame)
			{
				helpObject = draw.뿛();
				chartFormat = this.빚().Format;
				sg_졾 brush = draw.븹(chartFormat, windowBounds);
				helpObject.Rectangle(brush, windowBounds);
			}

			this.axisPresenter.븹(draw, sg_찥.비);
			if (drawFrame)
			{
				sg_쩗 pen = draw.븹(chartFormat);
				helpObject.Rectangle(pen, windowBounds);
			}

			this.seriesPresenter.븹(draw, sg_찻.빏);
			this.seriesPresenter.븹(draw, sg_찻.빥);

			this.axisPresenter.븹(draw, sg_찥.븹);

			this.seriesPresenter.븹(draw, sg_찻.빚);
			this.seriesPresenter.븹(draw, sg_찻.비);
			this.seriesPresenter.븹(draw, sg_찻.븹);
			this.seriesPresenter.븹(draw, sg_찻.빰);

			this.axisPresenter.븹(draw, sg_찥.빏);
		}
	}

	internal void 븹(sg_쪎 bounds)
	{
		sg_쪃 integerBounds = sg_쪃.븹(bounds);
		// The bounds are stored only when their integer form changes, and only then is the flag
		// set that layout clears when it finishes.
		if (!this.outerBounds.Equals(integerBounds))
		{
			this.outerBounds = integerBounds;

			// invalidate render information.  
			this.빥().뼫().븹(sg_챆.뺑);
		}
	}

	// required by interface
	sg_퇲 sg_쳊.비() {return sg_퇲.뼊;}
	/// <summary>
	/// A hit counts when the point lies within the window bounds from 졨.
	/// </summary>
	bool sg_쳊.비(int index1, int index2)
	{
		return this.졨().빏(index1, index2);
	}

	internal class zu : sg_촗
	{
		internal zu(sg_쯹 rec) : base(rec) {}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool 졝() {return false;}

		[System.Runtime.CompilerServices.SpecialName]
		internal override sg_쪃 졨() {return this.innerBounds;}
	}

	internal class zv : sg_촗
	{
		internal zv(sg_쯹 rec) : base(rec) {}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool 졝() {return true;}

		[System.Runtime.CompilerServices.SpecialName]
		internal override sg_쪃 졨() {return this.outerBounds;}
	}
}
