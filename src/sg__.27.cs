using System;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Advanced.Cells;

#pragma warning disable 1591

/// <summary>
/// Used to Render PlotArea, PlotSeries, and other chart components.
/// </summary>
internal class sg_촁
{
	private readonly sg_쯹 rec;
	private readonly sg_쳠 drawing;
	private readonly sg_촢 textDrawing;
	private readonly 咖<팥> primaryBounds;
	private readonly 咖<팥> secondaryBounds;
	private readonly sg_쪺.yd builder;
	private readonly sg_쯣.yw defaultAxisTransformer;
	private readonly sg_웧.tw chartHelper;
	private readonly sg_켑 cache;
	private sg_쯣 axisTransformerCategory;
	private sg_쯣 axisTransformerValue;
	private sg_쫼 exportState;
	private RenderContext graphicsHelp;
	private 헹 innerBounds;
	private 헹 outerBounds;
	private 횮 plotBounds;
	private 팥 hitPoint;
	private sg_쨫 margins;
	private sg_첩 hitTestMode;
	private sg_퇲 hitTestType;
	private sg_첈 plotAreaRenderState;
	private ChartPart chartPhase;
	private AxisStyleOptions axisPhase;
	private sg_찥 plotAreaPhase;
	private ㅁ seriesPhase;
	private 㤈 currentElement;
	private sg_죖 chartRenderState;
	private int smallGap;
	private int mediumGap;
	private int largeGap;
	private int extraLargeGap;
	private bool renderOption;

	internal sg_촁(sg_쯹 rec)
	{
		this.rec = rec;
		this.plotAreaRenderState = sg_첈.븹;
		this.chartRenderState = sg_죖.븹;

		this.drawing = new sg_쳠();
		this.textDrawing = new sg_촢();
		this.defaultAxisTransformer = new sg_쯣.yw(null);
		this.primaryBounds = new 咖<팥>();
		this.secondaryBounds = new 咖<팥>();
		this.builder = new sg_쪺.yd();
		this.chartHelper = new sg_웧.tw();
		this.cache = new sg_켑();
	}

	internal ChartPart 쀝() {return this.chartPhase;}
	internal void 븹(ChartPart value) {this.chartPhase = value;}

	internal AxisStyleOptions 쀒() {return this.axisPhase;}
	internal void 븹(AxisStyleOptions value) {this.axisPhase = value;}

	internal sg_찥 쀇() {return this.plotAreaPhase;}
	internal void 븹(sg_찥 value) {this.plotAreaPhase = value;}

	internal ㅁ 뿼() {return this.seriesPhase;}
	internal void 븹(ㅁ value) {this.seriesPhase = value;}
	
	internal sg_쯹 뿱() {return this.rec;}

	internal RenderDevice 뿦() {return this.뿛().뺧();}

	internal RenderContext 뿛() {return this.graphicsHelp;}

	internal sg_죖 뿐() {return this.chartRenderState;}

	internal bool 뿅() {return this.뿐() == sg_죖.빏;}

	internal bool 뾺() {return this.뿐() == sg_죖.비;}

	internal bool 뾯() {return this.뿐() == sg_죖.빚;}

	internal bool 뾤() {return this.뻴() == sg_첈.비;}

	internal bool 뾙() {return this.renderOption;}
	internal void 빏(bool value) {this.renderOption = value;}

	/// <summary>
	/// Get chart drawing surface.
	/// </summary>
	internal sg_쳠 뾎() {return this.drawing;}

	internal int 뾃() {return this.뽗();}

	internal int 뽸() {return this.smallGap;}

	internal int 뽭() {return this.mediumGap;}

	internal int 뽢() {return this.largeGap;}

	internal int 뽗() {return this.extraLargeGap;}

	internal int 비(bool large)
	{
		// Percent of the width from the record; for example a width of 500 gives 400 when large
		// and 100 otherwise.
		int percentage = large ? 80 : 20;
		return this.rec.뼶() * percentage / 100;
	}

	internal int 븹(bool large)
	{
		// Note the percentages are reversed from the width helper: large gives the smaller share,
		// 18 percent, and otherwise 80 percent.
		int percentage = large ? 18 : 80;
		return this.rec.비() * percentage / 100;
	}

	internal double 뽌()
	{
		// Uses the narrower side of the plot bounds, clamped so a negative size yields zero; for
		// example 400 by 300 gives 75.
		double w = System.Math.Min(this.plotBounds.빰(), this.plotBounds.빥());
		w = System.Math.Max(0, w);
		return w * 25.0 / 100.0;
	}

	internal int 뽁() {return this.rec.뼶() * 50 / 100;}
	internal int 뼶() {return this.rec.비() * 18 / 100;}
	/// <summary>
	/// Subtracts a large gap on each side, so this can go negative when the width is under twice
	/// the large gap.
	/// </summary>
	internal int 뼫() {return this.rec.뼶() - (this.largeGap * 2);}
	internal int 뼠() {return this.rec.비() - (this.largeGap * 2);}

	internal int 뼕() {return this.rec.뼶() * 50 / 100;}

	internal int 뼊() {return this.rec.비() * 80 / 100;}

	internal sg_웧.tw 뻿() {return this.chartHelper;}

	internal sg_첈 뻴() {return this.plotAreaRenderState;}

	internal void 븹(횮 value) {this.plotBounds = value;}

	internal 헹 뻩() {return this.innerBounds;}

	internal 헹 뻞() {return this.outerBounds;}

	internal sg_촗 뻓() {return this.뿱().뻓();}

	internal sg_촢 뻈() {return this.textDrawing;}

	internal 㤈 뺽() {return this.currentElement;}
	internal void 븹(㤈 value) {this.currentElement = value;}

	internal sg_켑 뺲() {return this.cache;}

	internal sg_쯣.yw 뺧() {return this.defaultAxisTransformer;}

	/// <summary>
	/// Modify the outside bounds to be the new inside bounds
	/// </summary>
	internal void 븹(ref 횮 bounds, bool toInside)
	{
		if (toInside)
		{
			// The left and top margins shift the origin, and left plus right and top plus bottom
			// shrink the size, so the inner box stays inside the outer one.
			bounds.빚(bounds.뺆() + this.margins.빏());
			bounds.빏(bounds.빻() + this.margins.븹());
			
			bounds.비(bounds.빰() - (this.margins.빏() + this.margins.비()));
			bounds.븹(bounds.빥() - (this.margins.븹() + this.margins.빥()));
		}
		else
		{
			bounds.빚(bounds.뺆() - this.margins.빏());
			bounds.빏(bounds.빻() - this.margins.븹());

			bounds.비(bounds.빰() + (this.margins.빏() + this.margins.비()));
			bounds.븹(bounds.빥() + (this.margins.븹() + this.margins.빥()));
		}
	}

	/// <summary>
	/// Margin setters only ever grow a margin, so several contributors can each request space and
	/// the largest request wins.
	/// </summary>
	internal void 빥(int value)
	{
		this.margins.빥(System.Math.Max(this.margins.빥(), value));
	}

	internal void 빚(int value)
	{
		this.margins.빏(System.Math.Max(this.margins.빏(), value));
	}

	internal void 빏(int value)
	{
		this.margins.비(System.Math.Max(this.margins.비(), value));
	}

	internal void 비(int value)
	{
		this.margins.븹(System.Math.Max(this.margins.븹(), value));
	}

	internal bool 븹(sg_쳊 presenter)
	{
		// Hit testing by point or by element type; any other mode never matches.
		switch (this.hitTestMode)
		{
			case sg_첩.비:
				return this.뻈().븹(presenter, this.hitPoint.빏(), this.hitPoint.비());

			case sg_첩.빏:
				return this.뻈().븹(presenter, this.hitTestType);
		}
		return false;
	}

	internal void 뺜()
	{
		// The size is grown by one in each direction so the clip includes the right and bottom
		// edge pixels.
		헹 bounds = this.rec.뺽();
		int value = bounds.빻();
		bounds.빚(value + 1);

		value = bounds.빰();
		bounds.빏(value + 1);
		this.비(bounds);
	}

	internal void 뺑()
	{
		헹 bounds = this.rec.뻿().빚();

		// In this render state the clip is reduced to zero width and height before the one pixel
		// is added.
		if (this.뿅())
		{
			bounds.빥(0);
			bounds.빰(0);
		}
		
		int value = bounds.빻();
		bounds.빚(value + 1);

		value = bounds.빰();
		bounds.빏(value + 1);
		this.비(bounds);
	}

	internal void 빏(int left, int top)
	{
		헹 bounds = this.rec.뻓().졨();

		int value = bounds.빻();
		bounds.빚(value + 1);

		value = bounds.빰();
		bounds.빏(value + 1);
		bounds.비(left, top);

		// Export state is saved here and restored by the matching call that ends clipping, so the
		// two must be paired.
		if (this.뾯())
		{
			this.exportState = new sg_쫼();
			this.exportState.줘(this.뿛());
			this.exportState.븹(this.뿛(), true);
		}

		this.븹(bounds);
	}

	internal void 뺆()
	{
		this.graphicsHelp = null;
		this.cache.빥();
	}

	internal void 빻()
	{
		// The clip is reset before the saved export state is restored.
		this.빰();
		if (this.뾯())
		{
			this.exportState.비(this.뿛(), true);
			this.exportState = null;
		}
	}

	/// <summary>
	/// calculates a square bounds centered in the bounds, based on the narrowest side
	/// </summary>
	internal 헹 빏(헹 bounds)
	{
		int width = bounds.빻();
		int height = bounds.빰();
		// For example bounds of 200 by 100 at 0,0 give a 100 by 100 square at 50,0; an odd
		// difference rounds toward the left and top.
		int axisWidth = System.Math.Min(width, height);
		int halfWidth = axisWidth / 2;
		int left = bounds.뺑() + (width / 2) - halfWidth;
		int top = bounds.뺆() + (height / 2) - halfWidth;
		return new 헹(left, top, axisWidth, axisWidth);
	}

	/// <summary>
	/// clip the graphics to the bounds
	/// </summary>
	internal void 비(헹 bounds)
	{
		// Clipping is only applied while rendering; during hit testing there is no graphics
		// object.
		if (this.뾤())
		{
			this.뿛().IntersectClip(bounds);
		}
	}

	/// <summary>
	/// remove the clipping bounds from the graphics object
	/// </summary>
	internal void 빰()
	{
		if (this.뾤())
		{
			this.뿛().ResetClip();
		}
	}

	/// <summary>
	/// set the clipping bounds to the bounds
	/// </summary>
	internal void 븹(헹 bounds)
	{
		if (this.뾤())
		{
			this.뿛().SetClip(bounds);
		}
	}

	/// <summary>
	/// remove all current rendering information
	/// </summary>
	internal void 빥()
	{
		this.graphicsHelp = null;
		this.plotAreaRenderState = sg_첈.븹;
		this.chartRenderState = sg_죖.븹;
	}

	internal bool 빚()
	{
		// Ends a pass and reports whether the found element changed, then returns all modes and
		// states to their idle values.
		bool result = this.뻈().비();
		this.hitTestMode = sg_첩.븹;
		this.hitTestType = sg_퇲.븹;
		this.plotAreaRenderState = sg_첈.븹;
		this.chartRenderState = sg_죖.븹;
		return result;
	}

	/// <summary>
	/// returns an axis transformer for the passed in axis type
	/// </summary>
	internal sg_쯣 븹(AxisType type)
	{
		switch (type)
		{
			case AxisType.Category: 
				return this.axisTransformerCategory;

			case AxisType.Value:
				return this.axisTransformerValue;
		}
		// Axis types other than category and value have no transformer.
		return null;
	}

	/// <summary>
	/// get axis transformer for the value (Y) axis.
	/// </summary>
	internal sg_쯣.ys 빏() {return (sg_쯣.ys) this.븹(AxisType.Value); }

	/// <summary>
	/// Transform a category axis position from the data coordinate to a graphics coordinate.
	/// </summary>
	internal int 비(double value)
	{
		// Requires a prior call that selects the axis group; otherwise the transformer is null.
		return this.axisTransformerCategory.빏(value);
	}

	/// <summary>
	/// Transform a value axis position from the data coordinate to a graphics coordinate.
	/// </summary>
	internal int 븹(double value)
	{
		return this.axisTransformerValue.빏(value);
	}

	/// <summary>
	/// Given a Fill, create a Brush that can be used to fill the given path.
	/// </summary>
	/// <param name="fill">The source Fill.</param>
	/// <param name="path">The path where the Brush will be used.</param>
	internal 더 븹(IFillFormat fill, sg_짓 path, bool group = false)
	{
		return this.graphicsHelp.GetBrush(fill, path, group);
	}

	/// <summary>
	/// Given a ChartFormat, create a Brush that can be used to fill graphics operations
	/// for the given bounds (from ChartFormat.Fill).
	/// </summary>
	/// <param name="chartFormat">The source ChartFormat.</param>
	/// <param name="bounds">The bounds where the Brush will be used.</param>
	internal 더 븹(IChartFormat chartFormat, 헹 bounds, bool group = false)
	{
		return this.븹(chartFormat.Fill, bounds, group);
	}

	/// <summary>
	/// Given a Fill, create a Brush that can be used to fill graphics operations
	/// for the given bounds.
	/// </summary>
	/// <param name="fill">The source Fill.</param>
	/// <param name="bounds">The bounds where the Brush will be used.</param>
	internal 더 븹(IFillFormat fill, 헹 bounds, bool group = false)
	{
		// In this render state the brush is built without the second option.
		if (this.뿅())
		{
			return this.븹(fill, bounds, true, false, false, group);
		}
		return this.븹(fill, bounds, true, true, false, group);
	}

	/// <summary>
	/// Given a Fill, create a Brush that can be used to fill graphics operations
	/// for the given bounds.
	/// </summary>
	/// <param name="fill">The source Fill.</param>
	/// <param name="bounds">The bounds where the Brush will be used.</param>
	internal 더 븹(IFillFormat fill, 헹 bounds, bool first, bool second, bool third, bool group = false)
	{
		return this.graphicsHelp.GetBrush(fill, bounds, first, second, third, group);
	}

	internal 더 븹(IFillFormat fill, 팥[] points, bool option, bool group = false)
	{
		return this.graphicsHelp.GetBrush(fill, points, option, group);
	}

	/// <summary>
	/// Given a ChartFormat, create a Pen that can be used to draw the given
	/// ChartFormat's Line.
	/// </summary>
	/// <param name="chartFormat">The source ChartFormat.</param>
	internal 퉰 븹(IChartFormat chartFormat)
	{
		return this.븹(chartFormat.Line);
	}

	/// <summary>
	/// Given a LineFormat, create a Pen that can be used to draw the given LineFormat.
	/// </summary>
	/// <param name="lineFormat">The source LineFormat.</param>
	internal 퉰 븹(ILineFormat lineFormat)
	{
		return this.graphicsHelp.GetPen(lineFormat);
	}

	/// <summary>
	/// Given a LineFormat, create a Pen that can be used to draw the given LineFormat.
	/// </summary>
	/// <param name="lineFormat">The source LineFormat.</param>
	internal 퉰 븹(ILineFormat lineFormat, float widthMultiplier, sg_퍳 dashStyleMultiplierColor, sg_퍾 dashStyleMultiplierPen)
	{
		return this.graphicsHelp.GetPen(lineFormat, widthMultiplier, dashStyleMultiplierColor, dashStyleMultiplierPen);
	}

	internal 咖<팥> 비(int scope, int count)
	{
		// Scope 1 selects the secondary point buffer and anything else the primary; the buffer is
		// cleared and reused, so callers must finish with it before requesting the same scope
		// again.
		咖<팥> array = scope == 1 ? this.secondaryBounds : this.primaryBounds;
		array.빚();
		array.비(count);
		return array;
	}

	internal sg_쪺.yd 비()
	{
		// The single builder is reset and shared; a second request discards what the first caller
		// built.
		this.builder.븹();
		return this.builder;
	}

	internal void 븹(int index)
	{
		// Cleared first so a group with no axis information leaves both transformers null instead
		// of keeping the previous group's.
		this.axisTransformerCategory = null;
		this.axisTransformerValue = null;

		sg_쯘 info = this.뻓().뺆()[index];
		if (info != null)
		{
			this.axisTransformerCategory = info[AxisType.Category];
			this.axisTransformerValue = info[AxisType.Value];
		}
	}

	/// <summary>
	/// store rendering information and set the state variable
	/// </summary>
	internal void 븹(RenderContext graphicsHelp, bool option)
	{
		this.graphicsHelp = graphicsHelp;
		this.plotAreaRenderState = sg_첈.비;
		this.chartRenderState = this.graphicsHelp.GetGraphicsMode(this.뿱());
		this.빏(option);

		RenderDevice scaler = this.뿦();
		// Gaps are scaled for the current device, so they must be recomputed whenever a new
		// graphics helper is stored.
		this.smallGap = scaler.비(2.0);
		this.mediumGap = scaler.비(3.0);
		this.largeGap = scaler.비(6.0);
		this.extraLargeGap = scaler.비(8.0);
	}

	/// <summary>
	/// store hit test information and set the state variable
	/// </summary>
	internal void 븹(sg_첩 mode, sg_퇲 type, int x, int y)
	{
		this.hitTestMode = mode;
		this.hitTestType = type;
		this.hitPoint.비(x);
		this.hitPoint.븹(y);

		// Starts a new search, remembering the previous result so a change can be detected later.
		this.textDrawing.븹();
		this.plotAreaRenderState = sg_첈.빏;
		this.chartRenderState = sg_죖.븹;
	}

	internal void 븹()
	{
		this.margins = sg_쨫.emb;
	}

	internal void 븹(횮 inner, 횮 outer)
	{
		this.innerBounds = 헹.븹(inner);
		this.outerBounds = 헹.븹(outer);
	}

	internal void 븹(int left, int top)
	{
		// While rendering the graphics origin is moved; while hit testing the hit point is moved
		// instead, so both passes share one coordinate path.
		switch (this.뻴())
		{
			case sg_첈.비:
				this.뿛().TranslateTransform(left, top);
				break;
			
			case sg_첈.빏:
				this.hitPoint.븹(left, top);
				break;
		}
	}
}
