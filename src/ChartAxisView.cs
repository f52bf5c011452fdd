internal abstract class ChartAxisView {
	/// <summary>
	/// Owning view; Initialize asks it for the crossing axis by type, SyncScale asks it for a view
	/// in another group, and ChartView reaches the chart through it.
	/// </summary>
	private readonly sg_쯘 owner;
	/// <summary>
	/// Label font, rotation and slant data, filled by Measure in layout stage 빏 and cleared in
	/// stage 빚, so font-based sizes are only valid between those two stages.
	/// </summary>
	private readonly ChartAxisView.TickLabelMetrics labelMetrics;
	/// <summary>
	/// Axis line, tick marks and gridlines in chart coordinates; FractionToPosition reads the
	/// line's endpoints, so the line must be set before values are mapped.
	/// </summary>
	private readonly ChartAxisView.AxisLines lines;
	/// <summary>
	/// One row per label level; the scale's Run fills them, and the Cartesian and radar views read
	/// their sizes to reserve margins.
	/// </summary>
	private readonly ChartAxisView.TickLabel.Row.Collection labelRows;
	/// <summary>
	/// Axis model set by SetAxis; Initialize and most helpers read it, so SetAxis has to be called
	/// first.
	/// </summary>
	private sg_쾫 axis;
	/// <summary>
	/// View of the axis that crosses this one, looked up by axis type in every Initialize; it may
	/// be null, and CrossingPosition expects it to be set.
	/// </summary>
	private ChartAxisView crossingAxis;
	/// <summary>
	/// Scale built by Initialize for this view; layout, label fitting and line building run on it.
	/// </summary>
	private ChartAxisView.AxisScale scale;
	/// <summary>
	/// Scale used to map values for callers such as ValueToPosition, GetUnitLength and the range
	/// checks; it starts as scale and SyncScale can point it at another view's scale.
	/// </summary>
	private ChartAxisView.AxisScale activeScale;
	/// <summary>
	/// Title element, or null when the axis has no title or the chart is simplified; HasTitle tests
	/// exactly this.
	/// </summary>
	private ChartAxisView.AxisTitleElement title;
	/// <summary>
	/// Tick mark styles copied from the axis and set to None in simplified mode where gridlines of
	/// the same kind exist, so they can differ from the model.
	/// </summary>
	private SpreadsheetGear.Charts.TickMark majorTickMark;
	private SpreadsheetGear.Charts.TickMark minorTickMark;
	/// <summary>
	/// Label placement copied from the axis; Initialize may force NextToAxis or swap Low and High,
	/// so later code must read this field rather than the axis.
	/// </summary>
	private SpreadsheetGear.Charts.TickLabelPosition tickLabelPosition;
	/// <summary>
	/// Bounds copied from the context by CaptureBounds at the start of each Arrange and Layout
	/// call, so they hold the values of the latest call.
	/// </summary>
	private sg_쪃 chartBounds;
	private sg_쪃 plotBounds;
	private sg_쪃 innerBounds;
	/// <summary>
	/// Taken from the chart group in Initialize; when true, labels, tick marks and title use the
	/// reduced settings chosen there.
	/// </summary>
	private bool simplified;
	/// <summary>
	/// Axis direction from the axis settings; it flips FractionToPosition and swaps leading and
	/// trailing label margins.
	/// </summary>
	private bool reversed;
	/// <summary>
	/// True when labels sit on the far side: right of a vertical axis or above a horizontal one, as
	/// GetLabelRowBounds and Run place them.
	/// </summary>
	private bool labelsFlipped;
	/// <summary>
	/// True when the crossing axis meets this one at its far end; it picks the plot edge for the
	/// line, the title's side and the direction tick marks extend.
	/// </summary>
	private bool crossesAtFar;
	/// <summary>
	/// Whether the axis runs up and down; set from the axis type and whether the group uses bar
	/// layout.
	/// </summary>
	private bool vertical;
	/// <summary>
	/// Visibility from the axis; it gates the axis line, tick marks and tick labels, but not
	/// gridlines.
	/// </summary>
	private bool visible;
	/// <summary>
	/// Returns the rectangle of one label row from its offset past the label base and its
	/// thickness; Row.UpdateBounds calls it.
	/// </summary>
	protected abstract sg_쪃 GetLabelRowBounds(int offset, int size);
	/// <summary>
	/// Returns the gridline segment for a fraction along the axis; AddLines calls it for each tick
	/// position.
	/// </summary>
	protected abstract void GetGridlinePoints(double fraction, out int x1, out int y1, out int x2, out int y2);
	/// <summary>
	/// Returns the point that labels at a fraction are placed against; Run offsets each label from
	/// it.
	/// </summary>
	protected abstract void GetLabelAnchor(double fraction, out int x, out int y);
	/// <summary>
	/// Returns the point on the axis where a tick at a fraction is centred; AddLines extends it by
	/// the tick lengths.
	/// </summary>
	protected abstract void GetTickPoint(double fraction, out int x, out int y);
	internal ChartAxisView(sg_쯘 owner)
	{
		this.owner = owner;
		labelMetrics = new ChartAxisView.TickLabelMetrics();
		lines = new ChartAxisView.AxisLines();
		// The rows collection keeps this view so each row can call back into GetLabelRowBounds.
		labelRows = new ChartAxisView.TickLabel.Row.Collection(this);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쾫 Axis()
	{
		return axis;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsTimeScale()
	{
		// Reads the active scale, so after SyncScale this reports the shared scale's kind rather
		// than this view's own.
		return ActiveScale().Kind() == sg_퇧.빏;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsValueScale()
	{
		return ActiveScale().Kind() == sg_퇧.비;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ChartAxisView.AxisLines Lines()
	{
		return lines;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int LineY1()
	{
		return Lines().Y1();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLineY1(int value)
	{
		Lines().SetY1(value);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsReversed()
	{
		return reversed;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsVisible()
	{
		return visible;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ChartAxisView.TickLabel.Row.Collection LabelRows()
	{
		return labelRows;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ChartAxisView.AxisTitleElement Title()
	{
		return title;
	}
	/// <summary>
	/// Length of one unit at value: the positions of value and value + 1 come from the active scale
	/// and their difference is passed through sg_쇠.븹. On a category scale of 4 intervals over a
	/// horizontal line from 0 to 400, value 1 maps to 100 and value 2 to 200, a difference of -100.
	/// </summary>
	internal int GetUnitLength(double value)
	{
		ChartAxisView.AxisScale current = ActiveScale();
		double next = current.TickFraction(value + 1d);
		double start = current.TickFraction(value);
		int nextPosition = FractionToPosition(next);
		return sg_쇠.븹(FractionToPosition(start) - nextPosition);
	}
	internal double GetBaseValue(bool atMinimum)
	{
		return ActiveScale().GetBaseValue(atMinimum);
	}
	internal int LimitIndex(int index)
	{
		return ActiveScale().LimitIndex(index);
	}
	internal void ClampRange(ref double minimum, ref double maximum)
	{
		ActiveScale().ClampRange(ref minimum, ref maximum);
	}
	/// <summary>
	/// Maps a data value to a coordinate: the active scale gives the fraction and
	/// FractionToPosition turns it into a position on this view's line. On a linear scale from 0 to
	/// 100, value 25 gives fraction 0.25.
	/// </summary>
	internal int ValueToPosition(double value)
	{
		double fraction = ActiveScale().ValueFraction(value);
		return FractionToPosition(fraction);
	}
	internal bool IsValidValue(double value)
	{
		return ActiveScale().IsValidValue(value);
	}
	internal bool IsInRange(double value, bool checkMinimum, bool checkMaximum)
	{
		return ActiveScale().IsInRange(value, checkMinimum, checkMaximum);
	}
	/// <summary>
	/// Stores the axis model only; Initialize must follow to read its settings and build a scale.
	/// </summary>
	internal void SetAxis(sg_쾫 value)
	{
		axis = value;
	}
	/// <summary>
	/// Reads axis and group settings into fields, resolves label side and crossing against the
	/// crossing axis, picks orientation and builds a fresh scale. It must run after SetAxis and
	/// before Arrange, Layout or Draw, since they all use what is set here.
	/// </summary>
	internal void Initialize(sg_쾶.ade.adf group)
	{
		SpreadsheetGear.Charts.AxisType type = axis.get_Type();
		sg_쾫.act settings = axis.짓();
		sg_퇧 kind = axis.뺽();
		bool barLayout = group.뺆();
		simplified = group.뺑();
		reversed = settings.빥();
		visible = axis.뺧();
		majorTickMark = axis.get_MajorTickMark();
		minorTickMark = axis.get_MinorTickMark();
		tickLabelPosition = axis.뺲().뺆();
		crossingAxis = owner.븹(type);
		// Both flags start false and are only set in the non-simplified branch, so a simplified
		// axis keeps its line at the near edge and its labels on the near side.
		crossesAtFar = false;
		labelsFlipped = false;
		// Simplified charts keep labels only next to the axis, drop tick marks where gridlines of
		// the same kind are drawn, and show no title.
		if (simplified) {
			if (tickLabelPosition != SpreadsheetGear.Charts.TickLabelPosition.None) {
				tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.NextToAxis;
			}
			if (HasMajorGridlines()) {
				majorTickMark = SpreadsheetGear.Charts.TickMark.None;
			}
			if (HasMinorGridlines()) {
				minorTickMark = SpreadsheetGear.Charts.TickMark.None;
			}

			title = null;
		}
		else {
			// The crossing axis decides where this axis sits. When it crosses at Maximum the axis
			// is at the far end and labels go far unless set to Low; otherwise labels go far only
			// when set to High.
			if (crossingAxis != null) {
				sg_쾫.act crossingSettings = crossingAxis.Axis().짓();
				bool crossesAtMaximum = crossingSettings.쬇() == SpreadsheetGear.Charts.AxisCrosses.Maximum;
				bool crossingReversed = crossingSettings.빥();
				bool low = tickLabelPosition == SpreadsheetGear.Charts.TickLabelPosition.Low;
				bool high = tickLabelPosition == SpreadsheetGear.Charts.TickLabelPosition.High;
				crossesAtFar = crossesAtMaximum;
				// For example, crossing at Maximum with NextToAxis labels gives labelsFlipped
				// true; crossing elsewhere with Low labels gives false.
				labelsFlipped = crossesAtMaximum ? !low : high;
				// A reversed crossing axis inverts both flags, and Low and High are swapped to
				// match.
				if (crossingReversed) {
					crossesAtFar = !crossesAtFar;
					labelsFlipped = !labelsFlipped;
					if (low) {
						tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.High;
					}
					else if (high) {
						tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.Low;
					}
				}
			}

			// An existing title element is kept across calls; a new one is only created when none
			// exists.
			if (axis.get_HasTitle()) {
				if (title == null) {
					title = new ChartAxisView.AxisTitleElement(this);
				}
			}
			else {
				title = null;
			}
		}

		// Category axes are vertical only in bar layout and value axes only outside it, so the two
		// always lie across each other; series axes are always horizontal.
		switch (type) {
			case SpreadsheetGear.Charts.AxisType.Category: {
					vertical = barLayout;
					break;
				}
			case SpreadsheetGear.Charts.AxisType.Series: {
					vertical = false;
					break;
				}
			case SpreadsheetGear.Charts.AxisType.Value: {
					vertical = !barLayout;
					break;
				}
		}

		// The scale class follows the axis kind: 븹 gives a series or category scale by axis type,
		// 빏 a date scale, and 비 a linear or logarithmic scale by the scale type setting.
		switch (kind) {
			case sg_퇧.븹: {
					if (type == SpreadsheetGear.Charts.AxisType.Series) {
						scale = new ChartAxisView.AxisScale.CategoryScaleBase.SeriesScale(this);
					}
					else {
						scale = new ChartAxisView.AxisScale.CategoryScaleBase.CategoryScale(this);
					}

					break;
				}
			case sg_퇧.빏: {
					scale = new ChartAxisView.AxisScale.CategoryScaleBase.DateScale(this);
					break;
				}
			case sg_퇧.비: {
					switch (settings.챜()) {
						case SpreadsheetGear.Charts.ScaleType.Linear: {
								scale = new ChartAxisView.AxisScale.ValueScaleBase.LinearScale(this);
								break;
							}
						case SpreadsheetGear.Charts.ScaleType.Logarithmic: {
								scale = new ChartAxisView.AxisScale.ValueScaleBase.LogarithmicScale(this);
								break;
							}
					}

					break;
				}
		}

		// Resetting activeScale to the new scale undoes any earlier SyncScale, so SyncScale must
		// be called again after each Initialize.
		scale.Attach(settings, kind);
		activeScale = scale;
	}
	/// <summary>
	/// If the category data reports a group index for this axis type and the owner has a view for
	/// that group and type, that view's own scale becomes the active scale; otherwise the active
	/// scale stays this view's.
	/// </summary>
	internal void SyncScale()
	{
		int groupIndex;
		if (CategoryData().븹(GetAxisType(), out groupIndex)) {
			ChartAxisView shared = Owner().븹(groupIndex, GetAxisType());
			if (shared != null) {
				activeScale = shared.Scale();
			}
		}
	}
	/// <summary>
	/// Refreshes the bounds so each arrange stage works from the context's current chart and plot
	/// rectangles, then dispatches on the context's arrange stage.
	/// </summary>
	internal void Arrange(sg_촁 context)
	{
		CaptureBounds(context);
		OnArrange(context, context.쀝());
	}
	/// <summary>
	/// The base only reserves title space in arrange stage 빏; the Cartesian and radar views add
	/// label margins in stages 븹 and 비.
	/// </summary>
	protected virtual void OnArrange(sg_촁 context, sg_찚 stage)
	{
		if (stage == sg_찚.빏 && HasTitle()) {
			Title().ReserveSpace(context);
		}
	}
	/// <summary>
	/// Refreshes the bounds, then runs the layout stage the context reports.
	/// </summary>
	internal void Layout(sg_촁 context)
	{
		CaptureBounds(context);
		OnLayout(context, context.쀒());
	}
	/// <summary>
	/// Layout by stage: 빏 measures the label font and prepares the scale, 빻 measures the title, 빥
	/// or 빰 fits labels, and 빚 positions lines, labels and title. The Cartesian and radar views
	/// call this first and then add their own work for the same stage.
	/// </summary>
	protected virtual void OnLayout(sg_촁 context, sg_찏 stage)
	{
		switch (stage) {
			case sg_찏.빏: {
					// Measuring comes before the scale is prepared, since the label gap and tick
					// lengths use the measured font size.
					labelMetrics.Measure(context, Axis(), IsVertical(), LabelsFlipped());
					scale.Run(context, sg_첓.비);
					break;
				}
			// The title is measured here and positioned in stage 빚.
			case sg_찏.빻: {
					if (HasTitle()) {
						Title().Run(context, sg_찰.비);
					}

					break;
				}
			case sg_찏.빥:
			case sg_찏.빰: {
					// Fitting: phase 븹 resets the scale's spacing, labels are built, then phase 비
					// checks them; each false return means the scale changed rotation or spacing,
					// so labels are rebuilt and checked again until a check passes.
					if (ShouldFitLabels(stage)) {
						scale.FitLabels(context, sg_첞.븹);
						scale.Run(context, sg_첓.빏);
						while (!scale.FitLabels(context, sg_첞.비)) {
							scale.Run(context, sg_첓.빏);
						}
					}

					break;
				}
			// Final placement: the scale places tick marks, gridlines and labels and commits its
			// limits, then row rectangles and the title position are computed.
			case sg_찏.빚: {
					scale.Run(context, sg_첓.븹);
					labelRows.UpdateBounds(context);
					if (HasTitle()) {
						Title().Run(context, sg_찰.븹);
					}

					// The font is released here, so FontSize and ScaleByFont are unusable until
					// the next Measure.
					labelMetrics.Clear();
					break;
				}
		}
	}
	/// <summary>
	/// Draws only during context pass 비; any other pass returns without drawing.
	/// </summary>
	internal void Draw(sg_촁 context)
	{
		sg_첈 pass = context.뻴();
		if (pass != sg_첈.비) {
			return;
		}

		OnDraw(context, context.쀇());
	}
	protected virtual void OnDraw(sg_촁 context, sg_찥 stage)
	{
		switch (stage) {
			// Axis line with its tick marks, skipped when the axis is hidden.
			case sg_찥.븹: {
					if (IsVisible()) {
						sg_짞 graphics = context.뿛();
						sg_쩗 pen = context.븹(axis.get_Format());
						Lines().DrawAxis(graphics, pen);
					}

					break;
				}
			// Minor gridlines are drawn before major ones, so major lines lie on top where they
			// overlap.
			case sg_찥.비: {
					if (HasMinorGridlines()) {
						sg_짞 graphics = context.뿛();
						sg_쩗 pen = context.븹(axis.get_MinorGridlines().Format);
						Lines().DrawMinorGridlines(graphics, pen);
					}

					if (HasMajorGridlines()) {
						sg_짞 graphics = context.뿛();
						sg_쩗 pen = context.븹(axis.get_MajorGridlines().Format);
						Lines().DrawMajorGridlines(graphics, pen);
					}

					break;
				}
			// Tick labels and the title are drawn in their own stage, separate from lines.
			case sg_찥.빏: {
					labelRows.Draw(context);
					if (HasTitle()) {
						Title().웲(context);
					}

					break;
				}
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	private sg_쯘 Owner()
	{
		return owner;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private SpreadsheetGear.Charts.AxisType GetAxisType()
	{
		return axis.get_Type();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int LineY2()
	{
		return Lines().Y2();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private void SetLineY2(int value)
	{
		Lines().SetY2(value);
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int LineHeight()
	{
		return Lines().Height();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int LineX1()
	{
		return Lines().X1();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private void SetLineX1(int value)
	{
		Lines().SetX1(value);
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int LineX2()
	{
		return Lines().X2();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private void SetLineX2(int value)
	{
		Lines().SetX2(value);
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int LineWidth()
	{
		return Lines().Width();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private sg_쾶 Chart()
	{
		return ChartView().빰();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private sg_쯹 ChartLayout()
	{
		return ChartView().빥();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int ChartBottom()
	{
		return chartBounds.비();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int ChartHeight()
	{
		return chartBounds.빰();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int ChartLeft()
	{
		return chartBounds.빥();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int ChartRight()
	{
		return chartBounds.빚();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int ChartTop()
	{
		return chartBounds.빏();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int ChartWidth()
	{
		return chartBounds.빻();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private sg_퉫.aev CategoryData()
	{
		return Axis().빚(true);
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool HasTickLabels()
	{
		// Labels need a visible axis and a position other than None; this uses the adjusted
		// tickLabelPosition from Initialize.
		return IsVisible() && tickLabelPosition != SpreadsheetGear.Charts.TickLabelPosition.None;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool HasMajorGridlines()
	{
		return Axis().get_HasMajorGridlines();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool HasMajorTickMarks()
	{
		// Tick marks need a visible axis; gridlines do not, so a hidden axis can still draw
		// gridlines.
		return IsVisible() && majorTickMark != SpreadsheetGear.Charts.TickMark.None;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool HasMinorGridlines()
	{
		return Axis().get_HasMinorGridlines();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool HasMinorTickMarks()
	{
		return IsVisible() && minorTickMark != SpreadsheetGear.Charts.TickMark.None;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool HasTitle()
	{
		return title != null;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool IsSimplified()
	{
		return simplified;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool LabelsFlipped()
	{
		return labelsFlipped;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool CrossesAtFar()
	{
		return crossesAtFar;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool LabelsNextToAxis()
	{
		return tickLabelPosition == SpreadsheetGear.Charts.TickLabelPosition.NextToAxis;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool IsVertical()
	{
		return vertical;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private SpreadsheetGear.Charts.TickMark MajorTickMark()
	{
		return majorTickMark;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private SpreadsheetGear.Charts.TickMark MinorTickMark()
	{
		return minorTickMark;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int PlotBottom()
	{
		return plotBounds.비();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int PlotHeight()
	{
		return plotBounds.빰();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int PlotLeft()
	{
		return plotBounds.빥();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int PlotRight()
	{
		return plotBounds.빚();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int PlotTop()
	{
		return plotBounds.빏();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int PlotWidth()
	{
		return plotBounds.빻();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private sg_촗 ChartView()
	{
		return Owner().비();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private ChartAxisView.TickLabelMetrics LabelMetrics()
	{
		return labelMetrics;
	}
	/// <summary>
	/// Position where the crossing axis meets this one: the crossing view's own scale gives its
	/// cross value, which becomes a fraction and then a coordinate on the crossing view's line.
	/// Requires crossingAxis to be set.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	private int CrossingPosition()
	{
		ChartAxisView.AxisScale crossingScale = crossingAxis.Scale();
		double position = crossingScale.GetCrossPosition();
		double fraction = crossingScale.TickFraction(position);
		return crossingAxis.FractionToPosition(fraction);
	}
	[System.Runtime.CompilerServices.SpecialName]
	private ChartAxisView.AxisScale Scale()
	{
		return scale;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private ChartAxisView.AxisScale ActiveScale()
	{
		return activeScale;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private sg_쾫.acx TickLabelSettings()
	{
		return Axis().뺲();
	}
	/// <summary>
	/// Where labels line up across a vertical axis: Low uses the plot's left edge, High its right
	/// edge, any other position the axis line's x.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	private int LabelBaseX()
	{
		switch (tickLabelPosition) {
			case SpreadsheetGear.Charts.TickLabelPosition.Low: {
					return PlotLeft();
				}
			case SpreadsheetGear.Charts.TickLabelPosition.High: {
					return PlotRight();
				}
			default: {
					return LineX1();
				}
		}
	}
	/// <summary>
	/// For a horizontal axis: Low is the plot bottom, High the plot top, any other position the
	/// axis line's y.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	private int LabelBaseY()
	{
		switch (tickLabelPosition) {
			case SpreadsheetGear.Charts.TickLabelPosition.Low: {
					return PlotBottom();
				}
			case SpreadsheetGear.Charts.TickLabelPosition.High: {
					return PlotTop();
				}
			default: {
					return LineY1();
				}
		}
	}
	/// <summary>
	/// Each scale fits labels in one stage only: non-value scales in 빥 and value scales in 빰; any
	/// other stage returns false.
	/// </summary>
	private bool ShouldFitLabels(sg_찏 stage)
	{
		switch (stage) {
			case sg_찏.빥: {
					return !IsValueScale();
				}
			case sg_찏.빰: {
					return IsValueScale();
				}
		}

		return false;
	}
	/// <summary>
	/// Stage 븹 always arranges labels and 비 only for value scales; any other stage returns true,
	/// though the callers only pass 븹 and 비.
	/// </summary>
	private bool ShouldArrangeLabels(sg_찚 stage)
	{
		switch (stage) {
			case sg_찚.븹: {
					return true;
				}
			case sg_찚.비: {
					return IsValueScale();
				}
		}

		return true;
	}
	/// <summary>
	/// Turns a fraction from 0 to 1 into a coordinate on the axis line. Vertical axes count up from
	/// the bottom unless reversed: with y1 100, y2 500 and fraction 0.25 the offset is 100, giving
	/// 400, or 200 when reversed. Horizontal axes count from the left: x1 50 and x2 450 give 150,
	/// or 350 when reversed.
	/// </summary>
	private int FractionToPosition(double fraction)
	{
		if (IsVertical()) {
			int top = LineY1();
			int bottom = LineY2();
			int height = bottom - top;
			int verticalOffset = ScaleLength((double)height, fraction);
			if (IsReversed()) {
				return top + verticalOffset;
			}

			return bottom - verticalOffset;
		}

		int left = LineX1();
		int right = LineX2();
		int width = right - left;
		int horizontalOffset = ScaleLength((double)width, fraction);
		if (IsReversed()) {
			return right - horizontalOffset;
		}

		return left + horizontalOffset;
	}
	/// <summary>
	/// Rounds fraction times length and clamps it to plus or minus 1,000,000 before the cast, so
	/// the int stays in range even for large fractions. Fraction 0.3 of 250 gives 75.
	/// </summary>
	private int ScaleLength(double length, double fraction)
	{
		double scaled = System.Math.Round(fraction * length);
		double lowest = -1e+06;
		double highest = 1e+06;
		return (int)System.Math.Min(System.Math.Max(scaled, lowest), highest);
	}
	/// <summary>
	/// Chart bounds come from the context's 뿱 object, plot bounds straight from the context, and
	/// inner bounds from the context given the plot bounds.
	/// </summary>
	private void CaptureBounds(sg_촁 context)
	{
		chartBounds = context.뿱().뺽();
		plotBounds = context.뻩();
		innerBounds = context.빏(plotBounds);
	}
	/// <summary>
	/// Axis for rectangular charts: the line lies along a plot edge or at the crossing position,
	/// and label rows sit beside it.
	/// </summary>
	internal class CartesianAxisView : ChartAxisView
	{
		internal CartesianAxisView(sg_쯘 owner) : base(owner)
		{
		}
		/// <summary>
		/// Vertical rows stack outward from the label base, to the right when flipped and to the
		/// left otherwise, spanning the line's height. With base 100, offset 10 and size 30, a row
		/// covers x 60 to 90, or 110 to 140 when flipped. Horizontal rows stack downward, or upward
		/// when flipped.
		/// </summary>
		protected override sg_쪃 GetLabelRowBounds(int offset, int size)
		{
			int left;
			int top;
			int width;
			int height;
			if (IsVertical()) {
				left = LabelBaseX();
				if (LabelsFlipped()) {
					left += offset;
				}
				else {
					left -= offset + size;
				}

				width = size;
				top = LineY1();
				height = LineHeight();
			}
			else {
				top = LabelBaseY();
				if (LabelsFlipped()) {
					top -= offset + size;
				}
				else {
					top += offset;
				}

				height = size;
				left = LineX1();
				width = LineWidth();
			}

			return new sg_쪃(left, top, width, height);
		}
		/// <summary>
		/// Reserves room for tick labels: the total row thickness on the label side, less any part
		/// already inside the plot when labels follow a crossing within it, plus end margins for
		/// the parts of the first and last labels that reach past the ends of the axis.
		/// </summary>
		protected override void OnArrange(sg_촁 context, sg_찚 stage)
		{
			base.OnArrange(context, stage);
			if (stage != sg_찚.븹 && stage != sg_찚.비) {
				return;
			}

			if (!HasTickLabels() || !ShouldArrangeLabels(stage)) {
				return;
			}

			ChartAxisView.TickLabel.Row firstRow = labelRows[0];
			int size = labelRows.TotalSize();
			int inset = GetLabelInset();
			bool nextToAxis = LabelsNextToAxis();
			// The crossing position only matters for NextToAxis labels; Low or High labels sit at
			// a plot edge.
			int crossing = nextToAxis ? CrossingPosition() : 0;
			if (IsVertical()) {
				if (LabelsFlipped()) {
					if (nextToAxis) {
						int right = PlotRight();
						// Overlap is the distance from the crossing to the plot edge on the label
						// side. With plot right at 500 and the crossing at 450, 50 of a 60-thick
						// label block lies inside the plot, leaving 10 to pass to the context.
						int overlap = System.Math.Max(0, right - crossing);
						size -= overlap;
					}

					context.빏(size);
				}
				else {
					if (nextToAxis) {
						int left = PlotLeft();
						int overlap = System.Math.Max(0, crossing - left);
						size -= overlap;
					}

					context.빚(size);
				}

				// On a vertical axis that is not reversed, higher fractions sit higher, so the
				// last label is at the top end and the first at the bottom; reversing swaps them.
				int leading = firstRow.LastHeight();
				int trailing = firstRow.FirstHeight();
				if (IsReversed()) {
					int swap = leading;
					leading = trailing;
					trailing = swap;
				}

				int before;
				int after;
				// Each end margin is the part of the end label past its anchor, less the inset
				// between the first tick and its label, and never below 0. A 20-high unslanted
				// label splits into 10 and 10; with inset 4 the margin is 6.
				LabelMetrics().Split(leading, out before, out after);
				int topMargin = System.Math.Max(0, before - inset);
				LabelMetrics().Split(trailing, out before, out after);
				int bottomMargin = System.Math.Max(0, after - inset);
				context.비(topMargin);
				context.빥(bottomMargin);
			}
			else {
				if (LabelsFlipped()) {
					if (nextToAxis) {
						int top = PlotTop();
						int overlap = System.Math.Max(0, crossing - top);
						size -= overlap;
					}

					context.비(size);
				}
				else {
					if (nextToAxis) {
						int bottom = PlotBottom();
						int overlap = System.Math.Max(0, bottom - crossing);
						size -= overlap;
					}

					context.빥(size);
				}

				// On a horizontal axis the first label is at the left end unless reversed.
				int leading = firstRow.FirstWidth();
				int trailing = firstRow.LastWidth();
				if (IsReversed()) {
					int swap = leading;
					leading = trailing;
					trailing = swap;
				}

				int before;
				int after;
				LabelMetrics().Split(leading, out before, out after);
				int leftMargin = System.Math.Max(0, before - inset);
				LabelMetrics().Split(trailing, out before, out after);
				int rightMargin = System.Math.Max(0, after - inset);
				context.빚(leftMargin);
				context.빏(rightMargin);
			}
		}
		/// <summary>
		/// Gridlines span the plot across the axis at the tick's position: horizontal lines for a
		/// vertical axis and vertical lines for a horizontal one.
		/// </summary>
		protected override void GetGridlinePoints(double fraction, out int x1, out int y1, out int x2, out int y2)
		{
			if (IsVertical()) {
				x1 = PlotLeft();
				x2 = PlotRight();
				y1 = y2 = FractionToPosition(fraction);
			}
			else {
				x1 = x2 = FractionToPosition(fraction);
				y1 = PlotTop();
				y2 = PlotBottom();
			}
		}
		/// <summary>
		/// Label anchors take the tick position along the axis and LabelBaseX or LabelBaseY across
		/// it.
		/// </summary>
		protected override void GetLabelAnchor(double fraction, out int x, out int y)
		{
			if (IsVertical()) {
				x = LabelBaseX();
				y = FractionToPosition(fraction);
			}
			else {
				x = FractionToPosition(fraction);
				y = LabelBaseY();
			}
		}
		/// <summary>
		/// Tick points lie on the axis line itself.
		/// </summary>
		protected override void GetTickPoint(double fraction, out int x, out int y)
		{
			if (IsVertical()) {
				x = LineX1();
				y = FractionToPosition(fraction);
			}
			else {
				x = FractionToPosition(fraction);
				y = LineY1();
			}
		}
		/// <summary>
		/// After the base work, places the axis line: stage 븹 moves it onto the crossing position
		/// and stage 비 lays it along the near or far plot edge chosen by CrossesAtFar.
		/// </summary>
		protected override void OnLayout(sg_촁 context, sg_찏 stage)
		{
			base.OnLayout(context, stage);
			switch (stage) {
				// Only x of a vertical line or y of a horizontal one changes here; the extent
				// along the axis is kept.
				case sg_찏.븹: {
						int crossing = CrossingPosition();
						if (IsVertical()) {
							SetLineX2(crossing);
							SetLineX1(crossing);
						}
						else {
							SetLineY2(crossing);
							SetLineY1(crossing);
						}

						break;
					}
				// A vertical line runs from plot top to bottom at the left edge, or the right edge
				// when crossing at far; a horizontal line runs left to right at the bottom, or the
				// top when crossing at far.
				case sg_찏.비: {
						int x1;
						int y1;
						int x2;
						int y2;
						if (IsVertical()) {
							if (CrossesAtFar()) {
								x1 = x2 = PlotRight();
							}
							else {
								x1 = x2 = PlotLeft();
							}

							y1 = PlotTop();
							y2 = PlotBottom();
						}
						else {
							if (CrossesAtFar()) {
								y1 = y2 = PlotTop();
							}
							else {
								y1 = y2 = PlotBottom();
							}

							x1 = PlotLeft();
							x2 = PlotRight();
						}

						SetLineX1(x1);
						SetLineY1(y1);
						SetLineX2(x2);
						SetLineY2(y2);
						break;
					}
			}
		}
		/// <summary>
		/// Distance between the first major tick and its label, passed through sg_쇠.븹. Category
		/// scales shift labels half an interval when labels sit between categories, giving a
		/// nonzero inset; value scales give equal fractions, so the inset is 0.
		/// </summary>
		private int GetLabelInset()
		{
			double first = scale.GetMajorValue(0);
			double tick = scale.TickFraction(first);
			double label = scale.LabelFraction(first);
			int tickPosition = FractionToPosition(tick);
			int labelPosition = FractionToPosition(label);
			return sg_쇠.븹(tickPosition - labelPosition);
		}
	}
	/// <summary>
	/// Axis placed at fixed distances in from the plot edges: it reserves no space, does no layout
	/// and draws nothing itself, and its point methods ignore the fraction.
	/// </summary>
	internal class FixedAxisView : ChartAxisView
	{
		internal FixedAxisView(sg_쯘 owner) : base(owner)
		{
		}
		protected override sg_쪃 GetLabelRowBounds(int offset, int size)
		{
			// Returns sg_쪃.emz for every row.
			return sg_쪃.emz;
		}
		protected override void OnArrange(sg_촁 context, sg_찚 stage)
		{
		}
		/// <summary>
		/// Every fraction maps to the same segment, at fixed distances in from the plot edges.
		/// </summary>
		protected override void GetGridlinePoints(double fraction, out int x1, out int y1, out int x2, out int y2)
		{
			if (IsVertical()) {
				x1 = PlotLeft() + 50;
				x2 = PlotRight() - 50;
				y1 = y2 = PlotTop() + 50;
			}
			else {
				x1 = x2 = PlotLeft() + 60;
				y1 = PlotTop();
				y2 = PlotBottom() - 60;
			}
		}
		protected override void GetLabelAnchor(double fraction, out int x, out int y)
		{
			if (IsVertical()) {
				x = PlotLeft() + 50;
				y = PlotTop() + 50;
			}
			else {
				x = PlotLeft() + 60;
				y = PlotBottom() - 60;
			}
		}
		protected override void GetTickPoint(double fraction, out int x, out int y)
		{
			if (IsVertical()) {
				x = PlotLeft() + 50;
				y = PlotTop() + 50;
			}
			else {
				x = PlotLeft() + 60;
				y = PlotBottom() - 60;
			}
		}
		/// <summary>
		/// No layout work and the base is not called, so labels are never measured and the scale is
		/// never prepared for this view.
		/// </summary>
		protected override void OnLayout(sg_촁 context, sg_찏 stage)
		{
		}
		protected override void OnDraw(sg_촁 context, sg_찥 stage)
		{
		}
	}
	/// <summary>
	/// Radar axis: one value axis drawn as a spoke from the top of the plot down to its centre,
	/// repeated for each category by rotating its line, tick marks and gridlines, with optional
	/// category labels at the spoke ends.
	/// </summary>
	internal class RadarAxisView : ChartAxisView
	{
		/// <summary>
		/// One AxisLines per spoke, rebuilt in layout stage 빚.
		/// </summary>
		private readonly ChartAxisView.AxisLines.Collection spokes;
		private readonly ChartAxisView.RadarAxisView.RadarLabel.Collection labels;
		/// <summary>
		/// Scratch point arrays shared by every transform; values are read back right after each
		/// TransformPoints call and are overwritten by the next.
		/// </summary>
		private readonly sg_쩭[] labelPoints;
		private readonly sg_쩭[] linePoints;
		private ChartAxisView.TickLabelMetrics radarLabelMetrics;
		private ChartAxisView.CategoryLabelSource labelSource;
		/// <summary>
		/// Angle between spokes in degrees: 360 divided by the spoke count, or 0 with no spokes.
		/// </summary>
		private float angleStep;
		private int spokeCount;
		internal RadarAxisView(sg_쯘 owner) : base(owner)
		{
			spokes = new ChartAxisView.AxisLines.Collection();
			labels = new ChartAxisView.RadarAxisView.RadarLabel.Collection(this);
			labelPoints = new sg_쩭[1];
			linePoints = new sg_쩭[2];
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int SpokeCount()
		{
			return spokeCount;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal ChartAxisView.RadarAxisView.RadarLabel.Collection Labels()
		{
			return labels;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal ChartAxisView.AxisLines.Collection Spokes()
		{
			return spokes;
		}
		/// <summary>
		/// Segment along one spoke from value to 0.2 of the axis further toward the outer end, then
		/// rotated onto that spoke. The reversed case subtracts 0.2 but FractionToPosition also
		/// flips, so the segment still points outward. The points pass through the shared
		/// LinePoints array.
		/// </summary>
		internal void GetSpokeSegment(sg_짞 graphics, int spoke, double value, out int x1, out int y1, out int x2, out int y2)
		{
			double start = ActiveScale().ValueFraction(value);
			double end = IsReversed() ? start - 0.2 : start + 0.2;
			int x;
			SetEndX(x = LineX1());
			SetStartX(x);
			SetStartY(FractionToPosition(start));
			SetEndY(FractionToPosition(end));
			GetSpokeTransform(graphics, spoke).TransformPoints(LinePoints());
			x1 = StartX();
			y1 = StartY();
			x2 = EndX();
			y2 = EndY();
		}
		/// <summary>
		/// Radar tick label rows stack to the left of the spoke line and span its height.
		/// </summary>
		protected override sg_쪃 GetLabelRowBounds(int offset, int size)
		{
			int left = LineX1() - (offset + size);
			int top = LineY1();
			int width = size;
			int height = LineHeight();
			return new sg_쪃(left, top, width, height);
		}
		/// <summary>
		/// Reserves room for the end labels on the unrotated spoke; when category labels exist,
		/// passes the widest label plus padding to context.빚 and context.빏, and the tallest plus
		/// padding to 비 and 빥.
		/// </summary>
		protected override void OnArrange(sg_촁 context, sg_찚 stage)
		{
			base.OnArrange(context, stage);
			if (stage != sg_찚.븹 && stage != sg_찚.비) {
				return;
			}

			if (!ShouldArrangeLabels(stage)) {
				return;
			}

			if (HasTickLabels()) {
				ChartAxisView.TickLabel.Row firstRow = labelRows[0];
				int leading = firstRow.LastHeight();
				int trailing = firstRow.FirstHeight();
				if (IsReversed()) {
					int swap = leading;
					leading = trailing;
					trailing = swap;
				}

				int before;
				int after;
				LabelMetrics().Split(leading, out before, out after);
				context.비(before);
				LabelMetrics().Split(trailing, out before, out after);
				context.빥(after);
			}

			if (HasAxisLabels()) {
				int padding = labels.Padding();
				int maxWidth = labels.MaxWidth();
				int maxHeight = labels.MaxHeight();
				context.빚(maxWidth + padding);
				context.빏(maxWidth + padding);
				context.비(maxHeight + padding);
				context.빥(maxHeight + padding);
			}
		}
		/// <summary>
		/// Gridlines collapse to a point on the unrotated spoke; AddSpokeGridlines later in stage 빚
		/// rotates these points onto each spoke.
		/// </summary>
		protected override void GetGridlinePoints(double fraction, out int x1, out int y1, out int x2, out int y2)
		{
			int x;
			int y;
			GetTickPoint(fraction, out x, out y);
			x1 = x2 = x;
			y1 = y2 = y;
		}
		protected override void GetLabelAnchor(double fraction, out int x, out int y)
		{
			GetTickPoint(fraction, out x, out y);
		}
		protected override void GetTickPoint(double fraction, out int x, out int y)
		{
			x = LineX1();
			y = FractionToPosition(fraction);
		}
		/// <summary>
		/// Base stage work runs first, then radar steps: 빏 counts spokes and loads category labels,
		/// 비 sets the unrotated spoke, 빰 measures labels, and 빚 builds per-spoke lines.
		/// </summary>
		protected override void OnLayout(sg_촁 context, sg_찏 stage)
		{
			base.OnLayout(context, stage);
			switch (stage) {
				case sg_찏.빏: {
						sg_퉫.aev data = CategoryData();
						// Five categories give five spokes, 72 degrees apart.
						spokeCount = data.뺽();
						if (spokeCount > 0) {
							angleStep = (float)(360d / spokeCount);
						}
						else {
							angleStep = 0f;
						}

						sg_쿌 group = Axis().뻩();
						// Radar labels come from the group's category axis and are measured as
						// vertical and not flipped; without them both fields are null and
						// HasAxisLabels is false.
						if (group != null && group.get_HasRadarAxisLabels()) {
							sg_쾫 categoryAxis = group.뺽();
							radarLabelMetrics = new ChartAxisView.TickLabelMetrics();
							labelSource = new ChartAxisView.CategoryLabelSource();
							labelSource.Load(categoryAxis);
							radarLabelMetrics.Measure(context, categoryAxis, true, false);
						}
						else {
							radarLabelMetrics = null;
							labelSource = null;
						}

						break;
					}
				case sg_찏.비: {
						int centerX;
						// The unrotated spoke runs from the top of the plot to its centre at the
						// plot's horizontal centre; a plot from 100 to 500 across and 50 to 450
						// down gives x 300 and y from 50 to 250.
						SetLineX2(centerX = (PlotLeft() + PlotRight()) / 2);
						SetLineX1(centerX);
						SetLineY2((PlotTop() + PlotBottom()) / 2);
						SetLineY1(PlotTop());
						break;
					}
				case sg_찏.빰: {
						// Runs only when the value scale fits labels in this stage.
						if (!ShouldFitLabels(stage)) {
							break;
						}

						if (HasAxisLabels()) {
							sg_짞 graphics = context.뿛();
							sg_켑 device = context.뺲();
							context.뿦();
							sg_쌵 formatContext = Chart().뼶();
							SpreadsheetGear.IFont font = radarLabelMetrics.Font();
							int rotation = radarLabelMetrics.Rotation();
							int maxWidth = 0;
							int maxHeight = 0;
							sg_챑 alignment;
							float layoutWidth;
							float layoutHeight;
							// One layout box, sized from the plot and spoke count, is shared by
							// all labels.
							GetLabelLayout(graphics, radarLabelMetrics, out alignment, out layoutWidth, out layoutHeight);
							labels.Reset(SpokeCount());
							for (int index = 0; index < SpokeCount(); index++) {
								ChartAxisView.RadarAxisView.RadarLabel label = labels.Add();
								sg_썋.썷 value;
								sg_씃 format;
								// Labels always come from level 0 of the category data, one per
								// spoke index.
								labelSource.GetLabel(0, index, out value, out format);
								format.븹(formatContext, value, ref label.뻈, 11, true);
								sg_잗 formatted = label.뻈.빏();
								string text = formatted.ToString();
								label.븹(graphics, device, font, text, rotation, layoutWidth, layoutHeight, alignment);
								if (label.뻈.빰()) {
									((sg_쬒)label).븹(label.뻈.뺑());
								}

								int width = ((sg_쪤)label).빏();
								int height = ((sg_쪤)label).뺽();
								maxWidth = System.Math.Max(width, maxWidth);
								maxHeight = System.Math.Max(height, maxHeight);
							}

							// Padding is 3.5 percent of the spoke length: a spoke 200 long gives
							// 7.
							int padding = (int)(LineHeight() * 0.035);
							labels.SetMetrics(padding, maxWidth, maxHeight);
						}
						else {
							labels.Clear();
						}

						break;
					}
				case sg_찏.빚: {
						sg_짞 graphics = context.뿛();
						// Rebuilt each layout: each spoke gets its rotated line, then major and
						// minor tick marks and gridlines copied from the unrotated lines the scale
						// just built.
						spokes.Reset(SpokeCount());
						for (int index = 0; index < SpokeCount(); index++) {
							sg_쩁 transform = GetSpokeTransform(graphics, index);
							spokes.Add();
							AddSpoke(transform);
							AddSpokeTickMarks(transform, true);
							AddSpokeTickMarks(transform, false);
							AddSpokeGridlines(transform, true);
							AddSpokeGridlines(transform, false);
						}

						if (HasAxisLabels()) {
							// Radar label font is released after use.
							radarLabelMetrics.Clear();
						}

						break;
					}
			}
		}
		/// <summary>
		/// Radar drawing uses the per-spoke collections instead of the single axis lines,
		/// bracketing each with graphics.비 and graphics.븹.
		/// </summary>
		protected override void OnDraw(sg_촁 context, sg_찥 stage)
		{
			switch (stage) {
				case sg_찥.븹: {
						if (!IsVisible()) {
							break;
						}

						sg_짞 graphics = context.뿛();
						sg_쩗 pen = context.븹(axis.get_Format());
						graphics.비();
						spokes.DrawAxes(graphics, pen);
						graphics.븹();
						break;
					}
				case sg_찥.비: {
						if (HasMinorGridlines()) {
							sg_짞 graphics = context.뿛();
							sg_쩗 pen = context.븹(axis.get_MinorGridlines().Format);
							graphics.비();
							spokes.DrawMinorGridlines(graphics, pen);
							graphics.븹();
						}

						if (HasMajorGridlines()) {
							sg_짞 graphics = context.뿛();
							sg_쩗 pen = context.븹(axis.get_MajorGridlines().Format);
							graphics.비();
							spokes.DrawMajorGridlines(graphics, pen);
							graphics.븹();
						}

						break;
					}
				case sg_찥.빏: {
						// Tick labels and title are drawn only when there is at least one spoke;
						// category labels are always drawn.
						if (HasSpokes()) {
							base.OnDraw(context, stage);
						}

						labels.Draw(context);
						break;
					}
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasSpokes()
		{
			return SpokeCount() > 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasAxisLabels()
		{
			return labelSource != null;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private sg_쩭[] LabelPoints()
		{
			return labelPoints;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private sg_쩭[] LinePoints()
		{
			return linePoints;
		}
		/// <summary>
		/// Point coordinates are rounded to two decimals and then truncated to int, so 12.996 gives
		/// 13 but 12.7 gives 12.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private int LabelX()
		{
			return (int)System.Math.Round(LabelPoints()[0].빏(), 2);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private void SetLabelX(int value)
		{
			LabelPoints()[0].비(value);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private int StartX()
		{
			return (int)System.Math.Round(LinePoints()[0].빏(), 2);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private void SetStartX(int value)
		{
			LinePoints()[0].비(value);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private int EndX()
		{
			return (int)System.Math.Round(LinePoints()[1].빏(), 2);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private void SetEndX(int value)
		{
			LinePoints()[1].비(value);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private int LabelY()
		{
			return (int)System.Math.Round(LabelPoints()[0].비(), 2);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private void SetLabelY(int value)
		{
			LabelPoints()[0].븹(value);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private int StartY()
		{
			return (int)System.Math.Round(LinePoints()[0].비(), 2);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private void SetStartY(int value)
		{
			LinePoints()[0].븹(value);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private int EndY()
		{
			return (int)System.Math.Round(LinePoints()[1].비(), 2);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private void SetEndY(int value)
		{
			LinePoints()[1].븹(value);
		}
		/// <summary>
		/// Layout box for radar labels: a quarter of the plot width, and the plot height divided by
		/// half the spoke count plus one. A 400 by 300 plot with 6 spokes gives 100 by 75. Rotation
		/// and stacking then change the alignment and box, and the width is kept at least 1.
		/// </summary>
		private void GetLabelLayout(sg_짞 graphics, ChartAxisView.TickLabelMetrics metrics, out sg_챑 alignment, out float width, out float height)
		{
			alignment = sg_챑.비 | sg_챑.빚;
			width = PlotWidth() / 4;
			height = PlotHeight() / (SpokeCount() / 2 + 1);
			if (metrics.IsRotated()) {
				int rotation = metrics.Rotation();
				if (metrics.IsSlanted()) {
					width = sg_쥚.븹(sg_쥚.븹((double)rotation, (double)width, (double)height));
					width = width - metrics.SlantIndent();
					height = 0f;
				}
				else {
					alignment = alignment | sg_챑.빻;
					sg_쥚.븹((double)rotation, ref width, ref height);
				}
			}
			else {
				if (metrics.IsStacked()) {
					alignment = sg_챑.비;
				}
				else {
					alignment = alignment | sg_챑.빻;
				}
			}

			width = System.Math.Max(width, 1f);
		}
		/// <summary>
		/// Builds the transform for one spoke: the angle is the spoke index times angleStep, and
		/// the rectangle given to graphics.븹 is centred on the spoke's centre point, twice its
		/// distance from the plot's left and top. The result is then shifted by the chart's left
		/// and top.
		/// </summary>
		private sg_쩁 GetSpokeTransform(sg_짞 graphics, int spoke)
		{
			float angle = spoke * angleStep;
			int left = PlotLeft();
			int top = PlotTop();
			sg_쪎 bounds = new sg_쪎((float)left, (float)top, (float)((LineX1() - left) * 2), (float)((LineY2() - top) * 2));
			sg_쩁 transform = graphics.븹((double)angle, bounds);
			transform.Translate(ChartLeft(), ChartTop());
			return transform;
		}
		/// <summary>
		/// Fills the spoke just added: its line is the unrotated spoke transformed, and its
		/// category label is placed just past the outer end.
		/// </summary>
		private void AddSpoke(sg_쩁 transform)
		{
			int index = spokes.Count() - 1;
			ChartAxisView.AxisLines spoke = spokes[index];
			SetStartX(LineX1());
			SetStartY(LineY1());
			SetEndX(LineX1());
			SetEndY(LineY2());
			transform.TransformPoints(LinePoints());
			int x1 = StartX();
			int y1 = StartY();
			int x2 = EndX();
			int y2 = EndY();
			spoke.SetX1(x1);
			spoke.SetY1(y1);
			spoke.SetX2(x2);
			spoke.SetY2(y2);
			if (HasAxisLabels()) {
				SetStartX(LineX1());
				// The outer point is moved out by the label padding before rotation.
				SetStartY(LineY1() - labels.Padding());
				SetEndX(LineX1());
				SetEndY(LineY2());
				transform.TransformPoints(LinePoints());
				x1 = StartX();
				y1 = StartY();
				x2 = EndX();
				y2 = EndY();
				sg_쪤 label = (sg_쪤)labels[index];
				int width = label.빏();
				int height = label.뺽();
				int left = x1 - width / 2;
				int top = y1 - height / 2;
				// Labels start centred on the outer point; a spoke pointing right puts the label's
				// left edge there and one pointing left its right edge, while a spoke straight up
				// or down changes only the vertical position, below for downward and above for
				// upward.
				if (x1 > x2) {
					left = x1;
				}
				else if (x2 > x1) {
					left = x1 - width;
				}
				else if (y1 > y2) {
					top = y1;
				}
				else {
					top = y1 - height;
				}

				label.비(left);
				label.븹(top);
			}
		}
		/// <summary>
		/// Carries the scale's gridlines onto the current spoke: each gridline point of the
		/// unrotated axis is rotated to a point on this spoke and also passed to the previous
		/// spoke's list at the same index, and the last spoke also takes entries from the first
		/// spoke's list.
		/// </summary>
		private void AddSpokeGridlines(sg_쩁 transform, bool major)
		{
			sg_쪯.yc source = major ? Lines().MajorGridlines() : Lines().MinorGridlines();
			int count = source.비();
			if (count > 1 && SpokeCount() > 1) {
				int index = 0;
				int current = spokes.Count() - 1;
				// Without reversal the first point is skipped and with reversal the last, so count
				// minus 1 points remain.
				bool skipFirst = !IsReversed();
				int last = IsReversed() ? count - 2 : count - 1;
				bool isLastSpoke = current == SpokeCount() - 1;
				bool hasPrevious = current > 0;
				ChartAxisView.AxisLines spoke = spokes[current];
				sg_쪯.yc target;
				sg_쪯.yc firstSpoke = null;
				sg_쪯.yc previousSpoke = null;
				if (major) {
					target = spoke.MajorGridlines();
					if (isLastSpoke) {
						firstSpoke = spokes[0].MajorGridlines();
					}

					if (hasPrevious) {
						previousSpoke = spokes[current - 1].MajorGridlines();
					}
				}
				else {
					target = spoke.MinorGridlines();
					if (isLastSpoke) {
						firstSpoke = spokes[0].MinorGridlines();
					}

					if (hasPrevious) {
						previousSpoke = spokes[current - 1].MinorGridlines();
					}
				}

				// Sized for count minus 1 entries, matching the points the loop adds.
				target.븹(count - 1);
				for (int lineIndex = skipFirst ? 1 : 0; lineIndex <= last; lineIndex++) {
					sg_쪯 line = source[lineIndex];
					SetLabelX(line.빚());
					SetLabelY(line.비());
					transform.TransformPoints(LabelPoints());
					int x = LabelX();
					int y = LabelY();
					target.븹(x, y, x, y);
					// index counts points added, so entries on neighbouring spokes line up even
					// though lineIndex may start at 1.
					if (previousSpoke != null) {
						previousSpoke.븹(index, x, y);
					}

					if (firstSpoke != null) {
						line = firstSpoke[index];
						target.븹(index, line.빚(), line.비());
					}

					index++;
				}
			}
		}
		/// <summary>
		/// Tick marks keep their full length: both ends are rotated, with the same skip rule as the
		/// gridlines.
		/// </summary>
		private void AddSpokeTickMarks(sg_쩁 transform, bool major)
		{
			sg_쪯.yc source = major ? Lines().MajorTickMarks() : Lines().MinorTickMarks();
			int count = source.비();
			if (count > 1) {
				int current = spokes.Count() - 1;
				bool skipFirst = !IsReversed();
				int last = IsReversed() ? count - 2 : count - 1;
				ChartAxisView.AxisLines spoke = spokes[current];
				sg_쪯.yc target = major ? spoke.MajorTickMarks() : spoke.MinorTickMarks();
				target.븹(count - 1);
				for (int lineIndex = skipFirst ? 1 : 0; lineIndex <= last; lineIndex++) {
					sg_쪯 line = source[lineIndex];
					SetStartX(line.빚());
					SetStartY(line.비());
					SetEndX(line.빏());
					SetEndY(line.븹());
					transform.TransformPoints(LinePoints());
					target.븹(StartX(), StartY(), EndX(), EndY());
				}
			}
		}
		/// <summary>
		/// Category label drawn at the end of a radar spoke.
		/// </summary>
		internal class RadarLabel : sg_쳕
		{
			private readonly ChartAxisView.RadarAxisView.RadarLabel.Collection owner;
			internal RadarLabel(ChartAxisView.RadarAxisView.RadarLabel.Collection owner)
			{
				this.owner = owner;
			}
			internal override sg_쥏 UIElementType {
				get {
					return sg_쥏.뽌;
				}
			}
			/// <summary>
			/// Draws only in context pass 비.
			/// </summary>
			internal override void 웲(sg_촁 context)
			{
				sg_짞 graphics;
				sg_켑 device;
				sg_첈 pass = context.뻴();
				if (pass != sg_첈.비) {
					return;
				}

				graphics = context.뿛();
				device = context.뺲();
				base.비(graphics, device);
			}
			[System.Runtime.CompilerServices.SpecialName]
			protected override sg_퇲 웽()
			{
				return sg_퇲.뼠;
			}
			/// <summary>
			/// Labels for all spokes, plus the padding and largest sizes used by arrange and
			/// placement.
			/// </summary>
			internal class Collection
			{
				private readonly ChartAxisView.RadarAxisView view;
				private readonly sg_쌉<ChartAxisView.RadarAxisView.RadarLabel> items;
				private int maxWidth;
				private int maxHeight;
				private int padding;
				internal Collection(ChartAxisView.RadarAxisView view)
				{
					this.view = view;
					items = new sg_쌉<ChartAxisView.RadarAxisView.RadarLabel>();
				}
				[System.Runtime.CompilerServices.SpecialName]
				internal int Count()
				{
					return items.빰();
				}
				internal ChartAxisView.RadarAxisView.RadarLabel this[int index] {
					get {
						return items[index];
					}
				}
				[System.Runtime.CompilerServices.SpecialName]
				internal int Padding()
				{
					return padding;
				}
				[System.Runtime.CompilerServices.SpecialName]
				internal int MaxHeight()
				{
					return maxHeight;
				}
				[System.Runtime.CompilerServices.SpecialName]
				internal int MaxWidth()
				{
					return maxWidth;
				}
				internal ChartAxisView.RadarAxisView.RadarLabel Add()
				{
					ChartAxisView.RadarAxisView.RadarLabel label = new ChartAxisView.RadarAxisView.RadarLabel(this);
					items.빚(label);
					return label;
				}
				/// <summary>
				/// Clear also zeroes padding and sizes, so a chart without labels reserves no
				/// space.
				/// </summary>
				internal void Clear()
				{
					items.빚();
					padding = 0;
					maxHeight = 0;
					maxWidth = 0;
				}
				internal void SetMetrics(int padding, int maxWidth, int maxHeight)
				{
					this.padding = padding;
					this.maxWidth = maxWidth;
					this.maxHeight = maxHeight;
				}
				internal void Draw(sg_촁 context)
				{
					for (int count = items.빰(), index = 0; index < count; index++) {
						items[index].웲(context);
					}
				}
				/// <summary>
				/// Empties the list and sets its capacity before labels are added one per spoke.
				/// </summary>
				internal void Reset(int capacity)
				{
					Clear();
					items.비(capacity);
				}
			}
		}
	}
	/// <summary>
	/// Supplies the value and format of each category label from category values, their source, or
	/// a running number starting at 1.
	/// </summary>
	internal class CategoryLabelSource
	{
		private sg_썋.썷 defaultValue;
		private sg_썋.썷 indexValue;
		private sg_웑.tq labels;
		private sg_씃 format;
		private bool useSourceFormat;
		private bool multiLevel;
		internal CategoryLabelSource()
		{
			// Fallback value for missing labels, built once and shared by every missing label.
			defaultValue = new sg_썋.썷(false);
			defaultValue.빻();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsMultiLevel()
		{
			return multiLevel;
		}
		/// <summary>
		/// Chooses where labels come from: category values if present, otherwise the source's
		/// values. Formats default to the source's, except that a source of kind 비 uses them only
		/// when the tick label settings' 뿦 flag is off. A source of kind 븹 switches to numbered
		/// labels.
		/// </summary>
		internal void Load(sg_쾫 axis)
		{
			sg_쾫.acx tickLabels = axis.뺲();
			sg_퉫.aev data = axis.빚(true);
			sg_트 source = data.뻩();
			sg_웑.tq categories = data.뻞();
			labels = null;
			indexValue = null;
			useSourceFormat = true;
			if (categories != null) {
				labels = categories;
			}
			else {
				if (source != null) {
					labels = source.뽌();
					if (source.뿼() == sg_텹.비) {
						useSourceFormat = !tickLabels.뺲().뿦();
					}

					if (source.뽸() == sg_텘.븹) {
						indexValue = new sg_썋.썷(false);
					}
				}
			}

			format = tickLabels.뻓();
			multiLevel = data.빥();
		}
		/// <summary>
		/// Returns the fallback value and the tick label format unless a real label exists. A
		/// multi-level source is read at level and index, a single-level one at index only, and
		/// null or blank entries keep the fallback.
		/// </summary>
		internal void GetLabel(int level, int index, out sg_썋.썷 value, out sg_씃 valueFormat)
		{
			value = defaultValue;
			valueFormat = format;
			if (labels != null) {
				if (indexValue != null) {
					value = indexValue;
					// In numbered mode the value is index + 1, so index 0 reads 1; indexValue is
					// one shared object rewritten each call, so a caller must use the value before
					// asking for the next.
					indexValue.비((double)(index + 1));
				}
				else {
					sg_썋.썷 label = multiLevel ? labels.븹(level, index) : labels.븹(index);
					if (label != null && !label.뼠()) {
						value = label;
						if (useSourceFormat) {
							valueFormat = labels.비(index);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// One tick label; drawn only in context pass 비.
	/// </summary>
	internal class TickLabel : sg_쳕
	{
		private readonly ChartAxisView.TickLabel.Row row;
		internal TickLabel(ChartAxisView.TickLabel.Row row)
		{
			this.row = row;
		}
		internal override sg_쥏 UIElementType {
			get {
				return sg_쥏.뽌;
			}
		}
		internal override void 웲(sg_촁 context)
		{
			sg_짞 graphics;
			sg_켑 device;
			sg_첈 pass = context.뻴();
			if (pass != sg_첈.비) {
				return;
			}

			graphics = context.뿛();
			device = context.뺲();
			base.비(graphics, device);
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected override sg_퇲 웽()
		{
			return sg_퇲.비;
		}
		/// <summary>
		/// One level of tick labels with its measured extent and its place in the stack of rows.
		/// </summary>
		internal class Row
		{
			private readonly ChartAxisView.TickLabel.Row.Collection rows;
			private readonly sg_쌉<ChartAxisView.TickLabel> labels;
			private int maxWidth;
			private int maxHeight;
			/// <summary>
			/// gap is the spacing before labels, offset the row's distance from the label base, and
			/// size its thickness including the gap.
			/// </summary>
			private int gap;
			private int offset;
			private int size;
			private sg_쪃 bounds;
			internal Row(ChartAxisView.TickLabel.Row.Collection rows)
			{
				this.rows = rows;
				labels = new sg_쌉<ChartAxisView.TickLabel>();
			}
			internal ChartAxisView.TickLabel this[int index] {
				get {
					return labels[index];
				}
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal ChartAxisView View()
			{
				return rows.View();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int Count()
			{
				return labels.빰();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal ChartAxisView.TickLabel First()
			{
				// An empty row gives null here, and the size helpers below give 0 for it.
				if (Count() <= 0) {
					return null;
				}

				return labels[0];
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int FirstHeight()
			{
				ChartAxisView.TickLabel label = First();
				if (label == null) {
					return 0;
				}

				return ((sg_쪤)label).뺽();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int FirstWidth()
			{
				ChartAxisView.TickLabel label = First();
				if (label == null) {
					return 0;
				}

				return ((sg_쪤)label).빏();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal ChartAxisView.TickLabel Last()
			{
				if (Count() <= 0) {
					return null;
				}

				return labels[Count() - 1];
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int LastHeight()
			{
				ChartAxisView.TickLabel label = Last();
				if (label == null) {
					return 0;
				}

				return ((sg_쪤)label).뺽();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int LastWidth()
			{
				ChartAxisView.TickLabel label = Last();
				if (label == null) {
					return 0;
				}

				return ((sg_쪤)label).빏();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int MaxHeight()
			{
				return maxHeight;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int MaxWidth()
			{
				return maxWidth;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int Size()
			{
				return size;
			}
			/// <summary>
			/// Where labels start: past all earlier rows plus this row's own gap. Offset 34 with
			/// gap 4 gives 38.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal int LabelOffset()
			{
				return offset + gap;
			}
			internal void SetMetrics(int offset, int size, int gap, int maxWidth, int maxHeight)
			{
				this.offset = offset;
				this.size = size;
				this.gap = gap;
				this.maxWidth = maxWidth;
				this.maxHeight = maxHeight;
			}
			/// <summary>
			/// Stores the rectangle the owning view computes from offset and size.
			/// </summary>
			internal void UpdateBounds(sg_촁 context)
			{
				bounds = View().GetLabelRowBounds(offset, size);
			}
			internal void Draw(sg_촁 context)
			{
				for (int count = labels.빰(), index = 0; index < count; index++) {
					labels[index].웲(context);
				}
			}
			/// <summary>
			/// Shrinks by removing the tail, or grows by raising capacity and appending new labels;
			/// existing labels are kept.
			/// </summary>
			internal void Resize(int count)
			{
				if (count < Count()) {
					labels.븹(count, Count() - count);
					return;
				}

				if (Count() < count) {
					labels.비(count);
				}

				while (Count() < count) {
					labels.빚(new ChartAxisView.TickLabel(this));
				}
			}
			internal class Collection
			{
				private readonly ChartAxisView view;
				private readonly sg_쌉<ChartAxisView.TickLabel.Row> rows;
				private sg_쪃 bounds;
				internal Collection(ChartAxisView view)
				{
					this.view = view;
					rows = new sg_쌉<ChartAxisView.TickLabel.Row>();
				}
				internal ChartAxisView.TickLabel.Row this[int index] {
					get {
						return rows[index];
					}
				}
				[System.Runtime.CompilerServices.SpecialName]
				internal ChartAxisView View()
				{
					return view;
				}
				[System.Runtime.CompilerServices.SpecialName]
				internal int Count()
				{
					return rows.빰();
				}
				/// <summary>
				/// No empty check, unlike Row.First; FitLabels tests Any before calling.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				internal ChartAxisView.TickLabel.Row First()
				{
					return rows[0];
				}
				[System.Runtime.CompilerServices.SpecialName]
				internal bool Any()
				{
					return Count() > 0;
				}
				/// <summary>
				/// Sum of all row sizes: rows of 34 and 24 give 58.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				internal int TotalSize()
				{
					int total = 0;
					for (int count = rows.빰(), index = 0; index < count; index++) {
						total += rows[index].Size();
					}

					return total;
				}
				internal void Clear()
				{
					rows.빚();
				}
				/// <summary>
				/// Recomputes each row's rectangle and keeps their union, starting from the first
				/// row; an empty collection leaves sg_쪃.emz.
				/// </summary>
				internal void UpdateBounds(sg_촁 context)
				{
					bounds = sg_쪃.emz;
					for (int count = rows.빰(), index = 0; index < count; index++) {
						ChartAxisView.TickLabel.Row row = rows[index];
						row.UpdateBounds(context);
						if (index == 0) {
							bounds = row.bounds;
						}
						else {
							bounds = sg_쪃.븹(bounds, row.bounds);
						}
					}
				}
				internal void Draw(sg_촁 context)
				{
					for (int count = rows.빰(), index = 0; index < count; index++) {
						rows[index].Draw(context);
					}
				}
				/// <summary>
				/// Same as Row.Resize but for rows; shrinking also calls rows.븹() after removing
				/// the tail.
				/// </summary>
				internal void Resize(int count)
				{
					if (count < Count()) {
						rows.븹(count, Count() - count);
						rows.븹();
						return;
					}

					if (Count() < count) {
						rows.비(count);
					}

					while (Count() < count) {
						rows.빚(new ChartAxisView.TickLabel.Row(this));
					}
				}
			}
		}
	}
	/// <summary>
	/// Label font and rotation data measured from a sample string; also splits label sizes around
	/// their anchor.
	/// </summary>
	internal class TickLabelMetrics
	{
		private SpreadsheetGear.IFont font;
		private float sampleHeight;
		private float sampleWidth;
		private int rotation;
		private bool autoRotation;
		private bool rotated;
		private bool stacked;
		private bool slanted;
		private bool anchorFar;
		private int anchorOffset;
		private float slantIndent;
		private int slantedSpacing;
		private bool textCategory;
		[System.Runtime.CompilerServices.SpecialName]
		internal SpreadsheetGear.IFont Font()
		{
			return font;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal float SampleWidth()
		{
			return sampleWidth;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal double FontSize()
		{
			return Font().Size;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsTextCategory()
		{
			return textCategory;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsAutoRotation()
		{
			return autoRotation;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsSlanted()
		{
			return slanted;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsRotated()
		{
			return rotated;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsStacked()
		{
			return stacked;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int SlantedSpacing()
		{
			return slantedSpacing;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal float SlantIndent()
		{
			return slantIndent;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int Rotation()
		{
			return rotation;
		}
		internal void Clear()
		{
			font = null;
		}
		/// <summary>
		/// Splits a label's extent into the part before and after its anchor. Unslanted labels
		/// split by integer halving: 20 gives 10 and 10, and 21 also gives 10 and 10. Slanted
		/// labels put anchorOffset on the anchored side and the rest on the other.
		/// </summary>
		internal void Split(int size, out int before, out int after)
		{
			if (IsSlanted()) {
				if (anchorFar) {
					before = size - anchorOffset;
					after = anchorOffset;
				}
				else {
					before = anchorOffset;
					after = size - anchorOffset;
				}
			}
			else {
				before = after = size / 2;
			}
		}
		/// <summary>
		/// Reads the tick label font, measures a fixed six-digit sample with it for typical label
		/// width and height, then reads the rotation and sets derived flags. Must run before
		/// FontSize, ScaleByFont or SetRotation are used.
		/// </summary>
		internal void Measure(sg_촁 context, sg_쾫 axis, bool vertical, bool flipped)
		{
			sg_짞 graphics = context.뿛();
			sg_켑 device = context.뺲();
			sg_쾫.acx tickLabels = axis.뺲();
			ChartAxisView.TickLabel sample = context.뺧();
			font = tickLabels.get_Font();
			sample.줍();
			((sg_쬒)sample).비(font);
			((sg_쬒)sample).븹("000000");
			sample.비(false);
			sample.빏(graphics, device);
			sampleWidth = sample.뺲();
			sampleHeight = sample.뺽();
			int angle = tickLabels.뻩();
			// A rotation of int.MinValue marks automatic rotation; it starts at 0 and category
			// fitting may raise it.
			autoRotation = angle == int.MinValue;
			if (autoRotation) {
				angle = 0;
			}

			textCategory = !axis.뻴().뿅();
			SetRotation(angle, vertical, flipped);
		}
		/// <summary>
		/// Derives flags from an angle in degrees: 30 is rotated and slanted, 90 or -90 rotated but
		/// not slanted, 0 neither, and 255 stacked. Slanted angles also set the anchor side, offset
		/// and spacing used by Split and by fitting.
		/// </summary>
		internal void SetRotation(int angle, bool vertical, bool flipped)
		{
			rotation = angle;
			rotated = rotation != 0 && rotation >= -90 && rotation <= 90;
			slanted = rotated && rotation != -90 && rotation != 90;
			stacked = rotation == 255;
			if (slanted) {
				double radians = sg_뻈.빥(rotation) * 3.141592653589793 / 180d;
				double sin = System.Math.Sin(radians);
				double cos = System.Math.Cos(radians);
				double tan = System.Math.Tan(radians);
				// Indent is 40 percent of the sample height: a height of 20 gives 8.
				slantIndent = System.Math.Abs(sampleHeight * 40f / 100f);
				if (vertical) {
					bool negative = rotation < 0;
					// The anchor side follows from the sign of the angle together with whether
					// labels are flipped.
					anchorFar = !(flipped == negative);
					anchorOffset = (int)System.Math.Ceiling(System.Math.Abs(sampleHeight * cos * 50d / 100d));
					slantedSpacing = (int)System.Math.Abs(sampleHeight * tan);
				}
				else {
					bool positive = rotation > 0;
					anchorFar = !(flipped == positive);
					anchorOffset = (int)System.Math.Ceiling(System.Math.Abs(sampleHeight * sin * 50d / 100d));
					slantedSpacing = (int)System.Math.Abs(sampleHeight / sin);
				}
			}
		}
		/// <summary>
		/// 100 times the size divided by 100 is just the font size, which the given units object
		/// converts.
		/// </summary>
		internal int ScaleByFont(sg_즽 units)
		{
			double length = 100 * FontSize() / 100d;
			return units.비(length);
		}
	}
	/// <summary>
	/// Base for axis scales: maps values to fractions of the axis and, through Run, builds label
	/// rows, tick marks and gridlines on the owning view, then commits its results to the axis
	/// settings.
	/// </summary>
	internal abstract class AxisScale
	{
		private readonly ChartAxisView view;
		private sg_쾫.act settings;
		private sg_퇧 kind;
		/// <summary>
		/// Set by GetCrossPosition and read later by Commit and GetBaseValue, so it reflects the
		/// last crossing query.
		/// </summary>
		private double crossValue;
		/// <summary>
		/// Target lists for the current AddLines batch, null when that kind is not drawn; reset by
		/// PrepareLines.
		/// </summary>
		private sg_쪯.yc tickMarks;
		private sg_쪯.yc gridlines;
		/// <summary>
		/// Tick extents on each side of the tick point, set by PrepareLines.
		/// </summary>
		private int tickLeft;
		private int tickUp;
		private int tickRight;
		private int tickDown;
		/// <summary>
		/// Last segment added to each list; AddLines skips repeats of it.
		/// </summary>
		private int gridX1;
		private int gridY1;
		private int gridX2;
		private int gridY2;
		private int tickX1;
		private int tickY1;
		private int tickX2;
		private int tickY2;
		[System.Runtime.CompilerServices.SpecialName]
		protected abstract int MajorCount();
		/// <summary>
		/// Checks labels after a build: returns false if it changed rotation or spacing and labels
		/// must be rebuilt, true when done.
		/// </summary>
		internal abstract bool FitLabels(sg_촁 context, sg_첞 phase);
		internal abstract double GetCrossPosition();
		internal abstract double GetMinorValue(int index);
		internal abstract double LabelFraction(double value);
		internal abstract double TickFraction(double value);
		internal abstract double ValueFraction(double value);
		internal abstract double GetMajorValue(int index);
		/// <summary>
		/// Gives the value and format of the label at a level and data index.
		/// </summary>
		protected abstract void GetLabelValue(int level, int index, out sg_썋.썷 value, out sg_씃 valueFormat);
		/// <summary>
		/// Reads group and data settings at the start of layout; Run step 비 calls it.
		/// </summary>
		protected abstract void Prepare(sg_쾶.ade.adf group, sg_퉫.aev data);
		/// <summary>
		/// Writes the resolved scale back to the axis settings at the end of Run step 븹.
		/// </summary>
		protected abstract void Commit();
		internal AxisScale(ChartAxisView view)
		{
			this.view = view;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal sg_퇧 Kind()
		{
			return kind;
		}
		internal virtual double GetBaseValue(bool atMinimum)
		{
			return 0d;
		}
		internal virtual int LimitIndex(int index)
		{
			return index;
		}
		internal virtual void ClampRange(ref double minimum, ref double maximum)
		{
		}
		internal virtual bool IsValidValue(double value)
		{
			return true;
		}
		internal virtual bool IsInRange(double value, bool checkMinimum, bool checkMaximum)
		{
			return true;
		}
		/// <summary>
		/// Stores settings and kind; must come before Run, since Prepare and the cross queries read
		/// the settings.
		/// </summary>
		internal void Attach(sg_쾫.act settings, sg_퇧 kind)
		{
			this.settings = settings;
			this.kind = kind;
		}
		/// <summary>
		/// Three steps: 비 prepares from settings and data, 빏 builds and measures the label rows,
		/// and 븹 places lines and labels and then commits.
		/// </summary>
		internal void Run(sg_촁 context, sg_첓 step)
		{
			switch (step) {
				case sg_첓.비: {
						Prepare(PlotGroup(), CategoryData());
						break;
					}
				case sg_첓.빏: {
						ChartAxisView.TickLabel.Row.Collection rows = View().LabelRows();
						if (View().HasTickLabels()) {
							sg_쌵 formatContext = Chart().뼶();
							sg_짞 graphics = context.뿛();
							sg_켑 device = context.뺲();
							sg_즽 units = context.뿦();
							SpreadsheetGear.IFont font = LabelMetrics().Font();
							bool vertical = IsVertical();
							// The row gap equals the font size converted through the context's
							// units.
							int gap = LabelMetrics().ScaleByFont(units);
							int rotation = LabelMetrics().Rotation();
							int rowCount = RowCount();
							int offset = 0;
							rows.Resize(rowCount);
							for (int level = 0; level < rowCount; level++) {
								ChartAxisView.TickLabel.Row row = rows[level];
								int labelCount = LabelCount(level);
								int labelStep = LabelStep(level);
								sg_챑 alignment;
								float width;
								float height;
								GetLabelLayout(graphics, level, out alignment, out width, out height);
								row.Resize(labelCount);
								int maxWidth = 0;
								int maxHeight = 0;
								for (int index = 0; index < labelCount; index++) {
									// Label index times label step gives the data index, so with
									// step 3 label 2 shows data index 6.
									int valueIndex = index * labelStep;
									ChartAxisView.TickLabel label = row[index];
									sg_썋.썷 value;
									sg_씃 format;
									GetLabelValue(level, valueIndex, out value, out format);
									// Formats into the label's own buffer, then sets the text and
									// measures it in the shared layout box.
									format.븹(formatContext, value, ref label.뻈, 11, true);
									string text = label.뻈.빏().ToString();
									label.븹(graphics, device, font, text, rotation, width, height, alignment);
									if (label.뻈.빰()) {
										((sg_쬒)label).븹(label.뻈.뺑());
									}

									int labelWidth = ((sg_쪤)label).빏();
									int labelHeight = ((sg_쪤)label).뺽();
									maxWidth = System.Math.Max(labelWidth, maxWidth);
									maxHeight = System.Math.Max(labelHeight, maxHeight);
								}

								// Row thickness is the gap plus the widest label on a vertical
								// axis or the tallest on a horizontal one. Gap 4 and widest 30
								// give 34, and the next row then starts at offset 34.
								int size = gap;
								if (vertical) {
									size += maxWidth;
								}
								else {
									size += maxHeight;
								}

								row.SetMetrics(offset, size, gap, maxWidth, maxHeight);
								offset += size;
							}
						}
						else {
							rows.Clear();
						}

						break;
					}
				// Lines and labels are placed in one pass over major indexes for each label row;
				// lines are added only while handling row 0, and only when tick marks or gridlines
				// exist.
				case sg_첓.븹: {
						ChartAxisView.TickLabel.Row.Collection rows = View().LabelRows();
						bool vertical = IsVertical();
						bool hasLabels = View().HasTickLabels();
						bool hasTickMarks = View().HasMajorTickMarks();
						bool hasGridlines = View().HasMajorGridlines();
						int majorCount = MajorTickCount();
						int majorStep = MajorTickStep();
						// Called even when nothing is drawn, so stale major lists are cleared.
						PrepareLines(context, majorCount, true);
						if (hasLabels | hasTickMarks | hasGridlines) {
							bool flipped = View().LabelsFlipped();
							// Without labels a single pass still runs so lines get built.
							for (int rowCount = hasLabels ? rows.Count() : 1, level = 0; level < rowCount; level++) {
								bool addLines = level == 0 && (hasTickMarks | hasGridlines);
								int lineIndex = 0;
								ChartAxisView.TickLabel.Row row;
								int labelCount;
								int labelStep;
								int labelOffset;
								int labelIndex = 0;
								if (hasLabels) {
									row = rows[level];
									labelCount = LabelCount(level);
									labelStep = LabelStep(level);
									labelOffset = row.LabelOffset();
								}
								else {
									row = null;
									labelCount = 0;
									labelStep = 1;
									labelOffset = 0;
								}

								for (int index = 0; index < majorCount; index++) {
									double value = GetMajorValue(index);
									// Lines go at every majorStep-th index: with step 2, indexes
									// 0, 2 and 4 get tick marks and gridlines.
									if (addLines && lineIndex * majorStep == index) {
										double fraction = TickFraction(value);
										AddLines(fraction);
										lineIndex++;
									}

									// Labels go at every labelStep-th index until labelCount
									// labels are placed.
									if (hasLabels && labelIndex < labelCount && labelIndex * labelStep == index) {
										int anchorX;
										int anchorY;
										double labelFraction = LabelFraction(value);
										View().GetLabelAnchor(labelFraction, out anchorX, out anchorY);
										sg_쪤 label = (sg_쪤)row[labelIndex];
										int left;
										int top;
										int width = label.빏();
										int height = label.뺽();
										// On a vertical axis the label sits beside the anchor,
										// pushed past earlier rows by labelOffset, and is split
										// around the anchor along the axis. With anchor x 100,
										// width 30 and offset 38, an unflipped label starts at x
										// 32.
										if (vertical) {
											if (flipped) {
												left = anchorX + labelOffset;
											}
											else {
												left = anchorX - (width + labelOffset);
											}

											int before;
											int after;
											LabelMetrics().Split(height, out before, out after);
											top = anchorY - before;
										}
										else {
											if (flipped) {
												top = anchorY - (height + labelOffset);
											}
											else {
												top = anchorY + labelOffset;
											}

											int before;
											int after;
											LabelMetrics().Split(width, out before, out after);
											left = anchorX - before;
										}

										label.비(left);
										label.븹(top);
										labelIndex++;
									}
								}
							}
						}

						// Minor lines reuse the majorStep spacing over minor indexes.
						bool hasMinorTickMarks = View().HasMinorTickMarks();
						bool hasMinorGridlines = View().HasMinorGridlines();
						int minorCount = MinorTickCount();
						PrepareLines(context, minorCount, false);
						if (hasMinorTickMarks | hasMinorGridlines) {
							int minorIndex = 0;
							for (int index = 0; index < minorCount; index++) {
								if (minorIndex * majorStep == index) {
									double value = GetMinorValue(index);
									double fraction = TickFraction(value);
									AddLines(fraction);
									minorIndex++;
								}
							}
						}

						// Commit runs after all placement, so it sees the rotation and steps
						// chosen by fitting.
						Commit();
						break;
					}
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected ChartAxisView View()
		{
			return view;
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected sg_쾫 Axis()
		{
			return View().Axis();
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected sg_쾫.act Settings()
		{
			return settings;
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected sg_쾶 Chart()
		{
			return ChartView().빰();
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected sg_쾶.ade.adf PlotGroup()
		{
			return Settings().비();
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected sg_퉫.aev CategoryData()
		{
			return Settings().븹(true);
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected bool LabelsFlipped()
		{
			return View().LabelsFlipped();
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected bool IsVertical()
		{
			return View().IsVertical();
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected virtual int RowCount()
		{
			return 1;
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected virtual int MajorTickCount()
		{
			return MajorCount();
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected virtual int MinorTickCount()
		{
			return 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected sg_촗 ChartView()
		{
			return View().ChartView();
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected ChartAxisView.TickLabelMetrics LabelMetrics()
		{
			return View().LabelMetrics();
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected virtual int MajorTickStep()
		{
			return 1;
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected sg_쾫.acx TickLabelSettings()
		{
			return View().TickLabelSettings();
		}
		/// <summary>
		/// Default: a 0 by 0 layout box and fixed alignment; category scales override this.
		/// </summary>
		protected virtual void GetLabelLayout(sg_짞 graphics, int level, out sg_챑 alignment, out float width, out float height)
		{
			alignment = sg_챑.비 | sg_챑.빥;
			width = height = 0f;
		}
		protected virtual int LabelCount(int level)
		{
			return MajorTickCount();
		}
		protected virtual int LabelStep(int level)
		{
			return 1;
		}
		/// <summary>
		/// Adds a tick mark and a gridline for one fraction to whichever lists PrepareLines
		/// enabled, skipping a segment identical to the previous one in that list, as when two
		/// values map to the same coordinate.
		/// </summary>
		private void AddLines(double fraction)
		{
			if (tickMarks != null) {
				int x;
				int y;
				View().GetTickPoint(fraction, out x, out y);
				int x1 = x - tickLeft;
				int y1 = y - tickUp;
				int x2 = x + tickRight;
				int y2 = y + tickDown;
				if (tickX1 != x1 || tickY1 != y1 || tickX2 != x2 || tickY2 != y2) {
					tickMarks.븹(x1, y1, x2, y2);
					tickX1 = x1;
					tickY1 = y1;
					tickX2 = x2;
					tickY2 = y2;
				}
			}

			if (gridlines != null) {
				int x1;
				int y1;
				int x2;
				int y2;
				View().GetGridlinePoints(fraction, out x1, out y1, out x2, out y2);
				if (gridX1 != x1 || gridY1 != y1 || gridX2 != x2 || gridY2 != y2) {
					gridlines.븹(x1, y1, x2, y2);
					gridX1 = x1;
					gridY1 = y1;
					gridX2 = x2;
					gridY2 = y2;
				}
			}
		}
		/// <summary>
		/// Readies one batch of major or minor lines: enabled lists reserve count entries, disabled
		/// ones are cleared, the last-segment trackers reset, and tick extents come from the mark
		/// style.
		/// </summary>
		private void PrepareLines(sg_촁 context, int count, bool major)
		{
			ChartAxisView.AxisLines axisLines = View().Lines();
			tickMarks = null;
			gridlines = null;
			tickDown = 0;
			tickLeft = 0;
			tickRight = 0;
			tickUp = 0;
			// int.MinValue keeps the first segment from ever matching the tracker.
			gridX1 = int.MinValue;
			gridY1 = int.MinValue;
			gridX2 = int.MinValue;
			gridY2 = int.MinValue;
			tickX1 = int.MinValue;
			tickY1 = int.MinValue;
			tickX2 = int.MinValue;
			tickY2 = int.MinValue;
			SpreadsheetGear.Charts.TickMark mark;
			double percent;
			if (major) {
				if (View().HasMajorTickMarks()) {
					tickMarks = axisLines.MajorTickMarks();
					tickMarks.븹(count);
				}
				else {
					axisLines.MajorTickMarks().븹();
				}

				if (View().HasMajorGridlines()) {
					gridlines = axisLines.MajorGridlines();
					gridlines.븹(count);
				}
				else {
					axisLines.MajorGridlines().븹();
				}

				mark = View().MajorTickMark();
				// Major ticks are 30 percent of the font size and minor ones 20 percent.
				percent = 30d;
			}
			else {
				if (View().HasMinorTickMarks()) {
					tickMarks = axisLines.MinorTickMarks();
					tickMarks.븹(count);
				}
				else {
					axisLines.MinorTickMarks().븹();
				}

				if (View().HasMinorGridlines()) {
					gridlines = axisLines.MinorGridlines();
					gridlines.븹(count);
				}
				else {
					axisLines.MinorGridlines().븹();
				}

				mark = View().MinorTickMark();
				percent = 20d;
			}

			double fontSize = LabelMetrics().FontSize();
			// A 10-point font gives major ticks 3 long and minor ticks 2 before the units
			// conversion.
			double length = percent * fontSize / 100d;
			int tickLength = context.뿦().비(length);
			// Outside ticks extend only outward, Inside only inward, and any other style both
			// ways.
			bool extendsInward = !(mark == SpreadsheetGear.Charts.TickMark.Outside);
			bool extendsOutward = !(mark == SpreadsheetGear.Charts.TickMark.Inside);
			// When the axis sits at the far edge, inward and outward swap sides.
			if (View().CrossesAtFar()) {
				bool swap = extendsInward;
				extendsInward = extendsOutward;
				extendsOutward = swap;
			}

			// Vertical: inward is to the right and outward to the left. Horizontal: inward is up
			// and outward down.
			if (IsVertical()) {
				if (extendsInward) {
					tickRight = tickLength;
				}

				if (extendsOutward) {
					tickLeft = tickLength;
				}
			}
			else {
				if (extendsInward) {
					tickUp = tickLength;
				}

				if (extendsOutward) {
					tickDown = tickLength;
				}
			}
		}
		/// <summary>
		/// Shared logic for category-like scales: integer positions per category, a half-interval
		/// label shift when labels sit between categories, and label fitting by auto-rotation or
		/// label step.
		/// </summary>
		internal abstract class CategoryScaleBase : ChartAxisView.AxisScale
		{
			private int majorStep;
			private int labelStep;
			private bool autoLabelStep;
			private bool betweenCategories;
			[System.Runtime.CompilerServices.SpecialName]
			protected abstract int CategoryCount();
			internal CategoryScaleBase(ChartAxisView view) : base(view)
			{
			}
			/// <summary>
			/// Tick count is categories plus one when labels sit between categories, never below 2.
			/// Five categories between give 6 ticks and 5 intervals; one category not between gives
			/// 2 ticks.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			protected override int MajorCount()
			{
				int count = CategoryCount();
				if (betweenCategories) {
					count++;
				}

				return System.Math.Max(count, 2);
			}
			protected virtual void AdjustLabelStep(int maxLabels)
			{
			}
			/// <summary>
			/// Phase 븹 starts with a step allowing up to 100 labels. Phase 비, when rotation or step
			/// may change, compares the first row's total label size with the axis length.
			/// </summary>
			internal override bool FitLabels(sg_촁 context, sg_첞 phase)
			{
				switch (phase) {
					case sg_첞.븹: {
							AdjustLabelStep(100);
							break;
						}
					case sg_첞.비: {
							if (CanRotate() || IsAutoLabelStep()) {
								if (View().LabelRows().Any()) {
									ChartAxisView.TickLabel.Row row = View().LabelRows().First();
									int count = row.Count();
									if (count > 1) {
										int labelSize;
										int available;
										if (IsVertical()) {
											available = View().LineHeight();
											if (LabelMetrics().IsSlanted()) {
												labelSize = LabelMetrics().SlantedSpacing();
											}
											else {
												labelSize = row.MaxHeight();
											}
										}
										else {
											available = View().LineWidth();
											if (LabelMetrics().IsSlanted()) {
												labelSize = LabelMetrics().SlantedSpacing();
											}
											else {
												labelSize = row.MaxWidth();
											}
										}

										if (available > 0 && labelSize * count > available) {
											if (CanRotate()) {
												int rotation = LabelMetrics().Rotation();
												// Auto-rotation rises 45 degrees per pass, from 0 to
												// 45 to 90, each rise returning false to rebuild.
												if (rotation < 90) {
													rotation += 45;
													LabelMetrics().SetRotation(rotation, IsVertical(), LabelsFlipped());
													return false;
												}
											}

											// Once rotation cannot help, rotation resets to 0 and
											// the step is set from how many labels of the size
											// just measured fit: 300 / 40 allows 7.
											if (IsAutoLabelStep()) {
												if (CanRotate()) {
													LabelMetrics().SetRotation(0, IsVertical(), LabelsFlipped());
												}

												int fitting = available / labelSize;
												AdjustLabelStep(fitting);
												return false;
											}
										}
									}
								}
							}

							break;
						}
				}

				return true;
			}
			/// <summary>
			/// Layout box for level-0 category labels: along the axis, an equal share of the line
			/// per label; across it, half the plot, or when the chart's 뼫 flag is set, the space
			/// from the label edge to the chart edge less one tick length, capped at half the
			/// chart.
			/// </summary>
			protected override void GetLabelLayout(sg_짞 graphics, int level, out sg_챑 alignment, out float width, out float height)
			{
				alignment = sg_챑.비 | sg_챑.빚;
				width = height = 0f;
				if (level == 0) {
					View().LabelRows().First();
					int count = LabelCount(level);
					if (count > 0) {
						bool vertical = IsVertical();
						bool fitToChart = ChartView().빏().빚().뼫();
						if (vertical) {
							height = View().LineHeight() / count;
							if (fitToChart) {
								sg_쪃 area = View().ChartLayout().뻴().뻩();
								int tickLength = LabelMetrics().ScaleByFont(graphics.뺧());
								if (LabelsFlipped()) {
									int edge = View().LabelsNextToAxis() ? View().CrossingPosition() : area.빚();
									width = System.Math.Max(0, View().ChartRight() - edge - tickLength);
								}
								else {
									int edge = View().LabelsNextToAxis() ? View().CrossingPosition() : area.빥();
									width = System.Math.Max(0, edge - View().ChartLeft() - tickLength);
								}

								width = System.Math.Min((float)(View().ChartWidth() / 2), width);
							}
							else {
								width = View().PlotWidth() / 2;
							}
						}
						else {
							width = View().LineWidth() / count;
							if (fitToChart) {
								sg_쪃 area = View().ChartLayout().뻴().뻩();
								int tickLength = LabelMetrics().ScaleByFont(graphics.뺧());
								if (LabelsFlipped()) {
									int edge = View().LabelsNextToAxis() ? View().CrossingPosition() : area.빏();
									height = System.Math.Max(0, edge - View().ChartTop() - tickLength);
								}
								else {
									int edge = View().LabelsNextToAxis() ? View().CrossingPosition() : area.비();
									height = System.Math.Max(0, View().ChartBottom() - edge - tickLength);
								}

								height = System.Math.Min((float)(View().ChartHeight() / 2), height);
							}
							else {
								height = View().PlotHeight() / 2;
							}
						}

						// Slanted labels get a box derived from the rotation and the chart's full
						// extent, less the slant indent; other rotations have the box turned by
						// sg_쥚.븹.
						if (LabelMetrics().IsRotated()) {
							int rotation = LabelMetrics().Rotation();
							if (LabelMetrics().IsSlanted()) {
								if (vertical) {
									height = View().ChartHeight();
								}
								else {
									width = View().ChartWidth();
								}

								width = sg_쥚.븹(sg_쥚.븹((double)rotation, (double)width, (double)height));
								width = width - LabelMetrics().SlantIndent();
								height = 0f;
							}
							else {
								if (LabelMetrics().IsTextCategory()) {
									if (vertical) {
										alignment = alignment | (sg_챑.빰 | sg_챑.뺆);
									}
									else {
										alignment = alignment | sg_챑.빻;
									}
								}

								sg_쥚.븹((double)rotation, ref width, ref height);
							}
						}
						else if (LabelMetrics().IsStacked()) {
							alignment = sg_챑.비;
							if (vertical) {
								alignment = alignment | sg_챑.빥;
							}
						}
						else if (LabelMetrics().IsTextCategory()) {
							if (vertical) {
								alignment = alignment | sg_챑.빻;
							}
							else {
								alignment = alignment | sg_챑.뺆;
							}
						}

						// Width is kept at least 1 so label measurement always gets a positive
						// box.
						width = System.Math.Max(width, 1f);
					}
				}
			}
			/// <summary>
			/// Returns a position counted from 0: Custom is clamped to 1 through intervals + 1,
			/// Maximum uses intervals + 1, anything else 1, and then 1 is subtracted. With 5
			/// intervals a custom value of 10 becomes 6, so position 5.
			/// </summary>
			internal override double GetCrossPosition()
			{
				switch (settings.쬇()) {
					case SpreadsheetGear.Charts.AxisCrosses.Custom: {
							crossValue = settings.쬝();
							crossValue = System.Math.Max(crossValue, 1d);
							crossValue = System.Math.Min(crossValue, (double)(IntervalCount() + 1));
							break;
						}
					case SpreadsheetGear.Charts.AxisCrosses.Maximum: {
							crossValue = IntervalCount() + 1;
							break;
						}
					default: {
							crossValue = 1d;
							break;
						}
				}

				return crossValue - 1d;
			}
			/// <summary>
			/// Positions are fractions of the interval count, and labels between categories move
			/// half a step. With 5 intervals, value 2 labels at 0.5 and ticks at 0.4.
			/// </summary>
			internal override double LabelFraction(double value)
			{
				if (betweenCategories) {
					value += 0.5;
				}

				return value / IntervalCount();
			}
			internal override double TickFraction(double value)
			{
				return value / IntervalCount();
			}
			/// <summary>
			/// Data points use label positions, so they sit between ticks whenever labels do.
			/// </summary>
			internal override double ValueFraction(double value)
			{
				return LabelFraction(value);
			}
			/// <summary>
			/// Reads tick and label spacing; an automatic label step starts at 1. Labels between
			/// categories is the default, which subclasses may change.
			/// </summary>
			protected override void Prepare(sg_쾶.ade.adf group, sg_퉫.aev data)
			{
				majorStep = settings.쨶();
				autoLabelStep = settings.쨠();
				labelStep = autoLabelStep ? 1 : settings.쨊();
				betweenCategories = true;
			}
			[System.Runtime.CompilerServices.SpecialName]
			private int IntervalCount()
			{
				return MajorCount() - 1;
			}
			[System.Runtime.CompilerServices.SpecialName]
			private bool IsAutoLabelStep()
			{
				return autoLabelStep;
			}
			/// <summary>
			/// Auto-rotation is only tried on horizontal axes.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			private bool CanRotate()
			{
				return LabelMetrics().IsAutoRotation() && !IsVertical();
			}
			/// <summary>
			/// Series axis with two fixed category slots and labels numbered from 1 in the tick
			/// label format; it never refits.
			/// </summary>
			internal class SeriesScale : ChartAxisView.AxisScale.CategoryScaleBase
			{
				private sg_씃 format;
				internal SeriesScale(ChartAxisView view) : base(view)
				{
				}
				[System.Runtime.CompilerServices.SpecialName]
				protected override int CategoryCount()
				{
					return 2;
				}
				internal override bool FitLabels(sg_촁 context, sg_첞 phase)
				{
					return true;
				}
				internal override double GetMinorValue(int index)
				{
					return 0d;
				}
				internal override double GetMajorValue(int index)
				{
					return index;
				}
				protected override void GetLabelValue(int level, int index, out sg_썋.썷 value, out sg_씃 valueFormat)
				{
					value = new sg_썋.썷(false);
					value.비((double)(index + 1));
					valueFormat = format;
				}
				protected override void Prepare(sg_쾶.ade.adf group, sg_퉫.aev data)
				{
					base.Prepare(group, data);
					format = TickLabelSettings().뻓();
				}
				protected override void Commit()
				{
				}
			}
			/// <summary>
			/// Category axis over the category data, with labels supplied by CategoryLabelSource.
			/// </summary>
			internal class CategoryScale : ChartAxisView.AxisScale.CategoryScaleBase
			{
				private readonly ChartAxisView.CategoryLabelSource labelSource;
				private int rowCount;
				private int categoryCount;
				internal CategoryScale(ChartAxisView view) : base(view)
				{
					labelSource = new ChartAxisView.CategoryLabelSource();
				}
				[System.Runtime.CompilerServices.SpecialName]
				protected override int CategoryCount()
				{
					return categoryCount;
				}
				[System.Runtime.CompilerServices.SpecialName]
				protected override int RowCount()
				{
					return rowCount;
				}
				/// <summary>
				/// Minor ticks fall at every half interval: 5 intervals give 11.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				protected override int MinorTickCount()
				{
					return IntervalCount() * 2 + 1;
				}
				[System.Runtime.CompilerServices.SpecialName]
				protected override int MajorTickStep()
				{
					return majorStep;
				}
				/// <summary>
				/// Raises labelStep until the level-0 label count is at most maxLabels. For 20
				/// slots and 6 labels the step becomes 20 / 6 = 3, leaving 7 labels, then 4,
				/// leaving 5.
				/// </summary>
				protected override void AdjustLabelStep(int maxLabels)
				{
					maxLabels = System.Math.Max(maxLabels, 1);
					while (LabelCount(0) > maxLabels) {
						int step = SlotCount() / maxLabels;
						if (labelStep >= step) {
							labelStep++;
						}
						else {
							labelStep = step;
						}
					}
				}
				/// <summary>
				/// Caps an index at the category count.
				/// </summary>
				internal override int LimitIndex(int index)
				{
					return System.Math.Min(index, categoryCount);
				}
				/// <summary>
				/// Level 0 shows one label per labelStep slots, counting a partial last group: 10
				/// slots with step 3 give 4 labels at 0, 3, 6 and 9, while 9 slots give 3. Other
				/// levels show every slot.
				/// </summary>
				protected override int LabelCount(int level)
				{
					int count = SlotCount();
					if (level == 0 && labelStep > 1) {
						int steps = count / labelStep;
						if ((steps - 1) * labelStep + labelStep < count) {
							steps++;
						}

						count = steps;
					}

					return count;
				}
				protected override int LabelStep(int level)
				{
					if (level == 0) {
						return labelStep;
					}

					return 1;
				}
				/// <summary>
				/// Half-interval positions: index 3 is 3 / 2 = 1 plus 0.5, so 1.5.
				/// </summary>
				internal override double GetMinorValue(int index)
				{
					return index / 2 + index % 2 * 0.5;
				}
				internal override double GetMajorValue(int index)
				{
					return index;
				}
				protected override void GetLabelValue(int level, int index, out sg_썋.썷 value, out sg_씃 valueFormat)
				{
					labelSource.GetLabel(level, index, out value, out valueFormat);
				}
				/// <summary>
				/// Loads labels from the axis; multi-level labels force steps of 1, and the
				/// category count comes from the data.
				/// </summary>
				protected override void Prepare(sg_쾶.ade.adf group, sg_퉫.aev data)
				{
					base.Prepare(group, data);
					labelSource.Load(Axis());
					rowCount = 1;
					if (labelSource.IsMultiLevel()) {
						majorStep = 1;
						labelStep = 1;
					}

					// Between-categories is read from settings only when the group's 빥 and the
					// data's 비 flags are both set; otherwise it stays true.
					if (group.빥() && data.비()) {
						betweenCategories = settings.쫱();
					}

					categoryCount = data.뺽();
				}
				/// <summary>
				/// Stores the label step, rotation and cross value in the settings.
				/// </summary>
				protected override void Commit()
				{
					((sg_쾫.act.acu.acv)settings).븹(labelStep, LabelMetrics().Rotation(), crossValue);
				}
				/// <summary>
				/// Label slots: one per category when between categories, else one per tick; both
				/// equal the category count when there are at least 2 categories.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				private int SlotCount()
				{
					int count = MajorCount();
					if (betweenCategories) {
						count--;
					}

					return count;
				}
			}
			/// <summary>
			/// Date axis: labels are dates generated from the date data at a unit and count chosen
			/// to fit, and positions are date indexes.
			/// </summary>
			internal class DateScale : ChartAxisView.AxisScale.CategoryScaleBase
			{
				private readonly sg_쌉<sg_썋.썷> labelValues;
				private sg_퉶 dates;
				private sg_씃 format;
				private SpreadsheetGear.Charts.TimeUnit unit;
				private SpreadsheetGear.Charts.TimeUnit configuredUnit;
				private int unitCount;
				private int configuredUnitCount;
				private bool autoMajor;
				internal DateScale(ChartAxisView view) : base(view)
				{
					labelValues = new sg_쌉<sg_썋.썷>();
				}
				[System.Runtime.CompilerServices.SpecialName]
				protected override int CategoryCount()
				{
					return dates.빻();
				}
				/// <summary>
				/// Tick count is the number of generated label dates, not the category count.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				protected override int MajorTickCount()
				{
					return labelValues.빰();
				}
				/// <summary>
				/// Regenerates label dates until there is at least one and, in automatic mode, no
				/// more than maxLabels, coarsening the unit each time. With a fixed unit the
				/// configured unit and count are used.
				/// </summary>
				protected override void AdjustLabelStep(int maxLabels)
				{
					maxLabels = System.Math.Max(maxLabels, 1);
					while (MajorTickCount() == 0 || autoMajor && MajorTickCount() > maxLabels) {
						if (autoMajor) {
							if (MajorTickCount() > maxLabels) {
								switch (unit) {
									// Days go 1, 2, 7, 14, 21, then move to the next unit value
									// with count 1.
									case SpreadsheetGear.Charts.TimeUnit.Days: {
											switch (unitCount) {
												case 1: {
														unitCount++;
														break;
													}
												case 2: {
														unitCount = 7;
														break;
													}
												case 7:
												case 14: {
														unitCount += 7;
														break;
													}
												default: {
														unitCount = 1;
														unit = unit + 1;
														break;
													}
											}

											break;
										}
									// Months go 1 through 11, then move to the next unit value.
									case SpreadsheetGear.Charts.TimeUnit.Months: {
											if (unitCount < 11) {
												unitCount++;
											}
											else {
												unitCount = 1;
												unit = unit + 1;
											}

											break;
										}
									// Years grow by one each time.
									case SpreadsheetGear.Charts.TimeUnit.Years: {
											unitCount++;
											break;
										}
								}
							}
						}
						else {
							unitCount = configuredUnitCount;
							unit = configuredUnit;
						}

						dates.븹(labelValues, unit, unitCount);
					}
				}
				/// <summary>
				/// Phase 븹 starts from the base unit with count 1 and no labels, so AdjustLabelStep
				/// generates dates at least once.
				/// </summary>
				internal override bool FitLabels(sg_촁 context, sg_첞 phase)
				{
					if (phase == sg_첞.븹) {
						unitCount = 1;
						unit = BaseUnit();
						labelValues.빚();
					}

					return base.FitLabels(context, phase);
				}
				/// <summary>
				/// Custom uses the setting, Maximum the last date and anything else the first,
				/// converted to an index; Maximum moves one further, and the result is clamped to
				/// the interval range.
				/// </summary>
				internal override double GetCrossPosition()
				{
					SpreadsheetGear.Charts.AxisCrosses crosses = settings.쬇();
					switch (crosses) {
						case SpreadsheetGear.Charts.AxisCrosses.Custom: {
								crossValue = settings.쬝();
								break;
							}
						case SpreadsheetGear.Charts.AxisCrosses.Maximum: {
								crossValue = MaxDate();
								break;
							}
						default: {
								crossValue = MinDate();
								break;
							}
					}

					double position = ToIndex(crossValue);
					if (crosses == SpreadsheetGear.Charts.AxisCrosses.Maximum) {
						position++;
					}

					position = System.Math.Max(position, 0d);
					position = System.Math.Min(position, (double)IntervalCount());
					return position;
				}
				internal override double GetMinorValue(int index)
				{
					return 0d;
				}
				/// <summary>
				/// Position of a label is its date converted to an index.
				/// </summary>
				internal override double GetMajorValue(int index)
				{
					double date = labelValues[index].뻈();
					return ToIndex(date);
				}
				protected override void GetLabelValue(int level, int index, out sg_썋.썷 value, out sg_씃 valueFormat)
				{
					value = labelValues[index];
					valueFormat = format;
				}
				protected override void Prepare(sg_쾶.ade.adf group, sg_퉫.aev data)
				{
					base.Prepare(group, data);
					format = TickLabelSettings().뻓();
					dates = data.뺑();
					autoMajor = settings.쬳();
					configuredUnitCount = (int)settings.쬨();
					configuredUnit = settings.쭉();
					labelStep = 1;
					majorStep = 1;
					// The label step is automatic only when the major unit is automatic.
					autoLabelStep = autoMajor;
					if (group.빥() && data.비()) {
						betweenCategories = settings.쫱();
					}
				}
				/// <summary>
				/// Stores the date range, chosen unit count, cross value and the chosen and base
				/// units.
				/// </summary>
				protected override void Commit()
				{
					((sg_쾫.act.acu.acv)settings).븹(MinDate(), MaxDate(), (double)unitCount, crossValue, unit, BaseUnit());
				}
				[System.Runtime.CompilerServices.SpecialName]
				private SpreadsheetGear.Charts.TimeUnit BaseUnit()
				{
					return dates.뺆();
				}
				[System.Runtime.CompilerServices.SpecialName]
				private double MaxDate()
				{
					return dates.빏();
				}
				[System.Runtime.CompilerServices.SpecialName]
				private double MinDate()
				{
					return dates.비();
				}
				private double ToIndex(double date)
				{
					return dates.비(date);
				}
			}
		}
		/// <summary>
		/// Numeric value axis: computes minimum, maximum and units, lists major and minor values,
		/// and maps values by linear fraction of the range in scale space.
		/// </summary>
		internal abstract class ValueScaleBase : ChartAxisView.AxisScale
		{
			private readonly sg_쌉<sg_썋.썷> majorValues;
			private readonly sg_쌉<double> minorValues;
			private sg_퉊 chartStyle;
			private sg_씃 format;
			private double dataMinimum;
			private double dataMaximum;
			private double fixedMinimum;
			private double fixedMaximum;
			private double fixedMajorUnit;
			private double fixedMinorUnit;
			private double minimum;
			private double maximum;
			private double majorUnit;
			private double minorUnit;
			private bool autoMinimum;
			private bool autoMaximum;
			private bool autoMajorUnit;
			private bool autoMinorUnit;
			/// <summary>
			/// Multiplier on the base major unit; NextUnitScale raises it when labels overflow, up
			/// to MaxUnitScale.
			/// </summary>
			private int unitScale;
			/// <summary>
			/// Fraction from the data's 뼊 value times 0.165 percent, used to pad range ends for one
			/// chart style.
			/// </summary>
			private double padding;
			protected abstract int MaxUnitScale();
			protected abstract int NextUnitScale(int current);
			protected abstract void ComputeScale();
			internal ValueScaleBase(ChartAxisView view) : base(view)
			{
				majorValues = new sg_쌉<sg_썋.썷>();
				minorValues = new sg_쌉<double>();
			}
			[System.Runtime.CompilerServices.SpecialName]
			protected override int MinorTickCount()
			{
				return minorValues.빰();
			}
			[System.Runtime.CompilerServices.SpecialName]
			protected override int MajorCount()
			{
				return majorValues.빰();
			}
			/// <summary>
			/// Phase 븹 resets unitScale to 1 and recomputes. Phase 비, for automatic major units,
			/// compares total label size with the axis length and raises unitScale on overflow.
			/// </summary>
			internal override bool FitLabels(sg_촁 context, sg_첞 phase)
			{
				switch (phase) {
					case sg_첞.븹: {
							unitScale = 1;
							ComputeScale();
							break;
						}
					case sg_첞.비: {
							if (autoMajorUnit && View().LabelRows().Any()) {
								ChartAxisView.TickLabel.Row row = View().LabelRows().First();
								int count = row.Count();
								if (unitScale < MaxUnitScale()) {
									int labelSize;
									int available;
									int sampleWidth = (int)LabelMetrics().SampleWidth();
									if (IsVertical()) {
										available = View().LineHeight();
										int rowHeight = row.MaxHeight();
										if (LabelMetrics().IsRotated()) {
											if (LabelMetrics().IsSlanted()) {
												labelSize = LabelMetrics().SlantedSpacing();
											}
											else {
												labelSize = System.Math.Max(rowHeight, sampleWidth);
											}
										}
										else {
											// Unrotated labels on a vertical axis take one row
											// height off the available length unless the chart is
											// simplified.
											if (!View().IsSimplified()) {
												available -= rowHeight;
											}

											labelSize = rowHeight;
										}
									}
									else {
										available = View().LineWidth();
										int rowWidth = row.MaxWidth();
										if (LabelMetrics().IsRotated()) {
											if (LabelMetrics().IsSlanted()) {
												labelSize = LabelMetrics().SlantedSpacing();
											}
											else {
												available -= rowWidth;
												labelSize = rowWidth;
											}
										}
										else {
											labelSize = System.Math.Max(rowWidth, sampleWidth);
										}
									}

									if (available > 0 && labelSize * count > available) {
										unitScale = NextUnitScale(unitScale);
										ComputeScale();
										return false;
									}
								}
							}

							break;
						}
				}

				return true;
			}
			/// <summary>
			/// Custom crossing is converted to scale space, Maximum and Minimum use those limits,
			/// and any other mode crosses at 0. The result is clamped into range: on 10 to 50, 0
			/// becomes 10.
			/// </summary>
			internal override double GetCrossPosition()
			{
				switch (settings.쬇()) {
					case SpreadsheetGear.Charts.AxisCrosses.Custom: {
							crossValue = ToScale(settings.쬝());
							break;
						}
					case SpreadsheetGear.Charts.AxisCrosses.Maximum: {
							crossValue = maximum;
							break;
						}
					case SpreadsheetGear.Charts.AxisCrosses.Minimum: {
							crossValue = minimum;
							break;
						}
					default: {
							crossValue = 0d;
							break;
						}
				}

				if (crossValue < minimum) {
					crossValue = minimum;
				}
				else if (crossValue > maximum) {
					crossValue = maximum;
				}

				return crossValue;
			}
			internal override double GetMinorValue(int index)
			{
				return minorValues[index];
			}
			internal override double LabelFraction(double value)
			{
				return Fraction(value);
			}
			internal override double TickFraction(double value)
			{
				return Fraction(value);
			}
			internal override double ValueFraction(double value)
			{
				return Fraction(value);
			}
			internal override double GetMajorValue(int index)
			{
				return majorValues[index].뻈();
			}
			/// <summary>
			/// Narrows a caller's range to the axis limits, converted back from scale space.
			/// </summary>
			internal override void ClampRange(ref double minimum, ref double maximum)
			{
				minimum = System.Math.Max(minimum, FromScale(this.minimum));
				maximum = System.Math.Min(maximum, FromScale(this.maximum));
			}
			/// <summary>
			/// With atMinimum: the minimum if positive, otherwise 0 or the maximum if that is
			/// lower. A range of -20 to 80 gives 0, -50 to -10 gives -10, and 10 to 50 gives 10.
			/// Without atMinimum the cross value is used.
			/// </summary>
			internal override double GetBaseValue(bool atMinimum)
			{
				if (atMinimum) {
					if (!(minimum > 0d)) {
						return System.Math.Min(0d, maximum);
					}

					return minimum;
				}

				return crossValue;
			}
			internal override bool IsInRange(double value, bool checkMinimum, bool checkMaximum)
			{
				return IsWithinBounds(value, checkMinimum, checkMaximum);
			}
			protected override void GetLabelValue(int level, int index, out sg_썋.썷 value, out sg_씃 valueFormat)
			{
				value = majorValues[index];
				valueFormat = format;
			}
			/// <summary>
			/// The data extent depends on the axis type; limits and units come from settings, each
			/// with an automatic flag.
			/// </summary>
			protected override void Prepare(sg_쾶.ade.adf group, sg_퉫.aev data)
			{
				SpreadsheetGear.Charts.AxisType type = settings.빚();
				switch (type) {
					case SpreadsheetGear.Charts.AxisType.Category: {
							dataMinimum = data.뺲();
							dataMaximum = data.뻈();
							break;
						}
					case SpreadsheetGear.Charts.AxisType.Value: {
							dataMinimum = data.뺜();
							dataMaximum = data.뺧();
							break;
						}
					default: {
							dataMinimum = dataMaximum = 0d;
							break;
						}
				}

				format = TickLabelSettings().뻓();
				autoMinimum = settings.쮋();
				autoMaximum = settings.쭪();
				autoMajorUnit = settings.쬳();
				autoMinorUnit = settings.쮬();
				fixedMinimum = settings.쮀();
				fixedMaximum = settings.쭟();
				fixedMajorUnit = settings.쬨();
				fixedMinorUnit = settings.쮡();
				padding = data.뼊() * 0.165 / 100d;
				chartStyle = group.븹();
			}
			protected virtual double ToScale(double value)
			{
				return value;
			}
			protected virtual double FromScale(double value)
			{
				return value;
			}
			/// <summary>
			/// Stores limits, units and cross value converted back from scale space.
			/// </summary>
			protected override void Commit()
			{
				((sg_쾫.act.acw)settings).븹(FromScale(minimum), FromScale(maximum), FromScale(majorUnit), FromScale(minorUnit), FromScale(crossValue));
			}
			[System.Runtime.CompilerServices.SpecialName]
			private double Range()
			{
				return maximum - minimum;
			}
			private void AddMajorValue(double value)
			{
				sg_썋.썷 item = new sg_썋.썷(false);
				item.비(value);
				majorValues.빚(item);
			}
			private void AddMinorValue(double value)
			{
				minorValues.빚(value);
			}
			/// <summary>
			/// Lists values from minimum up to maximum in major steps: 0 to 100 by 20 gives 6
			/// values. It stops early if a step fails to increase the value.
			/// </summary>
			private void BuildMajorValues()
			{
				ClearMajorValues();
				double value = minimum;
				double next;
				for (; value <= maximum; value = next) {
					AddMajorValue(value);
					next = NextMajor(value);
					if (!(next > value)) {
						break;
					}
				}
			}
			/// <summary>
			/// Replaces all four values with 0 to 1 and a unit of 0.2, or 1 on a log scale, when
			/// any of them or the span fails sg_뻈.뺑.
			/// </summary>
			private void Sanitize(ref double low, ref double high, ref double major, ref double minor, bool logarithmic)
			{
				if (!sg_뻈.뺑(low) || !sg_뻈.뺑(high) || !sg_뻈.뺑(high - low) || !sg_뻈.뺑(major) || !sg_뻈.뺑(minor)) {
					low = 0d;
					high = 1d;
					major = logarithmic ? 1d : 0.2;
					minor = major;
				}
			}
			private void ClearMajorValues()
			{
				majorValues.빚();
			}
			private void ClearMinorValues()
			{
				minorValues.빚();
			}
			/// <summary>
			/// The next value passes through sg_뻈.븹; if the sum fails sg_뻈.뺑 the value comes back
			/// unchanged, which ends loops that need progress.
			/// </summary>
			private double NextMajor(double value)
			{
				double next = value + majorUnit;
				if (sg_뻈.뺑(next)) {
					return sg_뻈.븹(next);
				}

				return value;
			}
			private double NextMinor(double value)
			{
				double next = value + minorUnit;
				if (sg_뻈.뺑(next)) {
					return sg_뻈.븹(next);
				}

				return value;
			}
			private bool IsWithinBounds(double value, bool checkMinimum, bool checkMaximum)
			{
				value = sg_뻈.븹(value);
				return (!checkMinimum || value >= minimum) && (!checkMaximum || value <= maximum);
			}
			/// <summary>
			/// Linear position in scale space: on 10 to 50, value 20 sits at 0.25.
			/// </summary>
			private double Fraction(double value)
			{
				return (value - minimum) / Range();
			}
			/// <summary>
			/// Linear value scale.
			/// </summary>
			internal class LinearScale : ChartAxisView.AxisScale.ValueScaleBase
			{
				internal LinearScale(ChartAxisView view) : base(view)
				{
				}
				protected override int MaxUnitScale()
				{
					return 10;
				}
				/// <summary>
				/// Steps the unit scale through 1, 2, 3, 5, 10 with integer division: from 2, 10 /
				/// (10 / 3) = 10 / 3 = 3.
				/// </summary>
				protected override int NextUnitScale(int current)
				{
					return 10 / (10 / (current + 1));
				}
				/// <summary>
				/// Builds the linear scale: limits from data or settings, automatic limits padded
				/// by chart style, a rounded major unit, automatic limits snapped to it, degenerate
				/// ranges widened, then value lists built.
				/// </summary>
				protected override void ComputeScale()
				{
					double low = autoMinimum ? dataMinimum : fixedMinimum;
					double high = autoMaximum ? dataMaximum : fixedMaximum;
					// Limits given in reverse order are swapped and remembered, which rules out
					// the narrow-range path.
					bool swapped = high < low;
					if (swapped) {
						double swap = high;
						high = low;
						low = swap;
					}

					double major;
					double minor;
					if (autoMinimum || autoMaximum) {
						bool allNegative = low < 0d && high < 0d;
						bool allPositive = low > 0d && high > 0d;
						bool allZero = low == 0d && high == 0d;
						double span = System.Math.Abs(high - low);
						double magnitude = System.Math.Max(System.Math.Abs(low), System.Math.Abs(high));
						double extent = System.Math.Max(span, magnitude);
						bool padded = chartStyle == sg_퉊.븹;
						double newLow = low;
						double newHigh = high;
						// All-zero data: an automatic maximum becomes 1; an automatic minimum
						// becomes -padding in the padded style or stays 0 when both are automatic,
						// and becomes -1 when the maximum is fixed.
						if (allZero) {
							if (autoMaximum) {
								newHigh = 1d;
							}

							if (autoMinimum) {
								if (autoMaximum) {
									if (padded) {
										newLow = -padding;
									}
								}
								else {
									newLow = -1d;
								}
							}
						}
						else if ((allPositive | allNegative) && !swapped && span > 0d && span <= magnitude / 6d) {
							// Negative data is mirrored to positive, padded, then mirrored back.
							if (allNegative) {
								newLow = System.Math.Abs(high);
								newHigh = System.Math.Abs(low);
							}

							if (padded) {
								newLow -= span * padding;
							}

							newLow = Pad(newLow, newHigh, false);
							if (padded) {
								newHigh += span * padding;
							}

							newHigh = Pad(newLow, newHigh, true);
							if (allNegative) {
								double swap = newHigh;
								newHigh = -newLow;
								newLow = -swap;
							}
						}
						else {
							if (padded) {
								newLow -= extent * padding;
							}

							if (newLow < 0d) {
								newLow = -Pad(newLow - extent, newLow, true);
							}
							else {
								newLow = 0d;
							}

							if (padded) {
								newHigh += extent * padding;
							}

							if (newHigh > 0d) {
								newHigh = Pad(newHigh - extent, newHigh, true);
							}
							else {
								newHigh = 0d;
							}
						}

						if (autoMinimum) {
							low = newLow;
						}

						if (autoMaximum) {
							high = newHigh;
						}
					}

					// Major unit from the span: the 빻 ratio is split into whole and fractional
					// parts; sg_뻈.븹 of 10 and the fraction, times unitScale, is snapped below,
					// then multiplied by sg_뻈.븹 of 10 and the whole part.
					if (autoMajorUnit) {
						double exponent = sg_뻈.빻(System.Math.Abs(high - low)) / sg_뻈.빻(10d);
						major = sg_뻈.븹(10d, exponent - (int)exponent);
						major *= unitScale;
						// Snapping table: a result of 3 falls in the band up to 5 and becomes 0.5,
						// and 12 becomes 2.
						if (major <= 0.1) {
							major = 0.01;
						}
						else if (major <= 0.2) {
							major = 0.02;
						}
						else if (major <= 0.5) {
							major = 0.05;
						}
						else if (major <= 1d) {
							major = 0.1;
						}
						else if (major <= 2d) {
							major = 0.2;
						}
						else if (major <= 5d) {
							major = 0.5;
						}
						else if (major <= 10d) {
							major = 1d;
						}
						else if (major <= 20d) {
							major = 2d;
						}
						else if (major <= 50d) {
							major = 5d;
						}
						else {
							major = 10d;
						}

						major *= sg_뻈.븹(10d, (double)(int)exponent);
					}
					else {
						major = fixedMajorUnit;
					}

					// An automatic minor unit is a fifth of the major.
					if (autoMinorUnit) {
						minor = major * 20d / 100d;
					}
					else {
						minor = fixedMinorUnit;
					}

					// An automatic major below a fixed minor is raised to match it.
					if (autoMajorUnit && !autoMinorUnit && major < minor) {
						major = minor;
					}

					Sanitize(ref low, ref high, ref major, ref minor, false);
					// Automatic limits snap outward to whole multiples of the major unit: 94.5
					// with unit 10 becomes 100, and -3 becomes -10.
					if (autoMinimum) {
						low = major * (long)System.Math.Floor(low / major);
					}
					else {
						low = fixedMinimum;
					}

					if (autoMaximum) {
						high = major * (long)System.Math.Ceiling(high / major);
					}
					else {
						high = fixedMaximum;
					}

					minimum = sg_뻈.븹(low);
					maximum = sg_뻈.븹(high);
					majorUnit = sg_뻈.븹(major);
					minorUnit = sg_뻈.븹(minor);
					// With one limit fixed, the automatic limit is set a whole number of major
					// steps from the fixed one, adding a step if the data would fall outside.
					// Fixed maximum 100, unit 20 and a computed minimum of 0 give 5 steps and keep
					// 0 when data starts at 12.
					if (autoMinimum && !autoMaximum) {
						int steps = (int)((maximum - minimum) / majorUnit + 0.5);
						steps = System.Math.Max(steps, 1);
						double start = sg_뻈.븹(maximum - steps * majorUnit);
						if (start > dataMinimum) {
							start = sg_뻈.븹(maximum - (steps = steps + 1) * majorUnit);
						}

						minimum = start;
					}
					else if (autoMaximum && !autoMinimum) {
						int steps = (int)((maximum - minimum) / majorUnit + 0.5);
						steps = System.Math.Max(steps, 1);
						double end = sg_뻈.븹(minimum + steps * majorUnit);
						if (end < dataMaximum) {
							end = sg_뻈.븹(minimum + (steps = steps + 1) * majorUnit);
						}

						maximum = end;
					}

					// Units are limited to about 500 steps over the range.
					LimitUnit(ref majorUnit);
					LimitUnit(ref minorUnit);
					// Degenerate ranges or units too small to advance are replaced by one major
					// step around the minimum, widened by 0.17 percent of the maximum on each
					// side. For 5 to 5 the margin is 0.0085, the unit 0.017, and the range about
					// 4.9915 to 5.0085.
					if (minimum >= maximum || (autoMajorUnit && minimum >= NextMajor(minimum) || autoMinorUnit && minimum >= NextMinor(minimum))) {
						double margin = System.Math.Abs(maximum * 0.0017);
						double lower = minimum - margin;
						double upper = maximum + margin;
						majorUnit = sg_뻈.븹(System.Math.Abs(upper - lower));
						minorUnit = majorUnit;
						minimum = sg_뻈.븹(minimum - majorUnit / 2d);
						maximum = NextMajor(minimum);
					}

					Sanitize(ref minimum, ref maximum, ref majorUnit, ref minorUnit, false);
					BuildMajorValues();
					BuildMinorValues();
				}
				/// <summary>
				/// Minor values from the minimum up in minor steps, built only when minor ticks or
				/// gridlines are shown.
				/// </summary>
				private void BuildMinorValues()
				{
					ClearMinorValues();
					if (View().HasMinorTickMarks() || View().HasMinorGridlines()) {
						double value = minimum;
						double next;
						for (; value <= maximum; value = next) {
							AddMinorValue(value);
							next = NextMinor(value);
							if (!(next > value)) {
								break;
							}
						}
					}
				}
				/// <summary>
				/// Pads one end by a style factor of the span: style 븹 adds nothing, 비 and 빏 pad
				/// only the lower end by half the span, 빚 uses 0.05 at both ends, and others 0.05
				/// above and 0.5 below. Returns the absolute upper end plus padding, or the
				/// absolute lower end minus it.
				/// </summary>
				private double Pad(double low, double high, bool upper)
				{
					double smallPadding = 0.05;
					double largePadding = 0.5;
					double factor;
					switch (chartStyle) {
						case sg_퉊.븹: {
								factor = 0d;
								break;
							}
						case sg_퉊.비:
						case sg_퉊.빏: {
								factor = upper ? 0d : largePadding;
								break;
							}
						case sg_퉊.빚: {
								factor = smallPadding;
								break;
							}
						default: {
								factor = upper ? smallPadding : largePadding;
								break;
							}
					}

					double amount = System.Math.Abs(high - low) * factor;
					if (!upper) {
						return System.Math.Abs(low) - amount;
					}

					return System.Math.Abs(high) + amount;
				}
				/// <summary>
				/// If the range holds more than 500 units, the unit becomes range / 500 passed
				/// through sg_뻈.븹: a range of 1000 with unit 1 becomes 2.
				/// </summary>
				private void LimitUnit(ref double unit)
				{
					double span = maximum - minimum;
					if (span / unit + 0.5 > 500d) {
						unit = sg_뻈.븹(span / 500d);
					}
				}
			}
			/// <summary>
			/// Logarithmic value scale: limits, units and positions are kept in scale space through
			/// ToScale and FromScale with logBase.
			/// </summary>
			internal class LogarithmicScale : ChartAxisView.AxisScale.ValueScaleBase
			{
				private readonly sg_썋.썷 displayValue;
				private double logBase;
				internal LogarithmicScale(ChartAxisView view) : base(view)
				{
					displayValue = new sg_썋.썷(false);
				}
				/// <summary>
				/// Converts the minimum or the cross value back from scale space.
				/// </summary>
				internal override double GetBaseValue(bool atMinimum)
				{
					double value = atMinimum ? minimum : crossValue;
					return FromScale(value);
				}
				protected override int MaxUnitScale()
				{
					return 100;
				}
				protected override int NextUnitScale(int current)
				{
					return current + 1;
				}
				/// <summary>
				/// Data values are converted to scale space before taking the fraction; tick and
				/// label fractions are already in scale space.
				/// </summary>
				internal override double ValueFraction(double value)
				{
					return Fraction(ToScale(value));
				}
				/// <summary>
				/// Only positive values can be plotted.
				/// </summary>
				internal override bool IsValidValue(double value)
				{
					return value > 0d;
				}
				internal override bool IsInRange(double value, bool checkMinimum, bool checkMaximum)
				{
					return IsWithinBounds(ToScale(value), checkMinimum, checkMaximum);
				}
				/// <summary>
				/// Replaces the scale-space value with its data-space form in one shared object, so
				/// each label must be formatted before the next is requested.
				/// </summary>
				protected override void GetLabelValue(int level, int index, out sg_썋.썷 value, out sg_씃 valueFormat)
				{
					base.GetLabelValue(level, index, out value, out valueFormat);
					displayValue.비(FromScale(value.뻈()));
					value = displayValue;
				}
				protected override void Prepare(sg_쾶.ade.adf group, sg_퉫.aev data)
				{
					base.Prepare(group, data);
					logBase = settings.챆();
				}
				/// <summary>
				/// Automatic limits snap to whole scale steps, with the low end at most 0 and the
				/// high end at least 0; the major unit is unitScale steps, shrunk to the range when
				/// it would overshoot it.
				/// </summary>
				protected override void ComputeScale()
				{
					double low = ToScale(autoMinimum ? dataMinimum : fixedMinimum);
					double high = ToScale(autoMaximum ? dataMaximum : fixedMaximum);
					if (high < low) {
						double swap = high;
						high = low;
						low = swap;
					}

					if (autoMinimum) {
						low = (int)System.Math.Floor(low);
						low = System.Math.Min(0d, low);
					}

					if (autoMaximum) {
						high = (int)System.Math.Ceiling(high);
						high = System.Math.Max(0d, high);
					}

					double major;
					// Range 0 to 3 with unitScale 5: 0 + 5 exceeds 3, so the unit becomes 3.
					if (autoMajorUnit) {
						major = unitScale;
						if (low + major > high) {
							major = System.Math.Max((int)(high - low), 1);
						}
					}
					else {
						major = System.Math.Max(fixedMajorUnit, logBase);
						major = ToScale(major);
					}

					double minor;
					if (autoMaximum && chartStyle == sg_퉊.븹) {
						double span = System.Math.Abs(high - low);
						span = System.Math.Max(span, 1d);
						double top = FromScale(high);
						double padded = (dataMaximum - high + span * padding) * top;
						high = ToScale(padded);
					}

					minimum = sg_뻈.븹(low);
					maximum = sg_뻈.븹(high);
					majorUnit = sg_뻈.븹(major);
					// An empty range falls back to 0 to 1 with unit 1.
					if (minimum >= maximum) {
						minimum = 0d;
						maximum = 1d;
						majorUnit = 1d;
					}

					if (autoMinorUnit) {
						minor = majorUnit;
					}
					else {
						minor = System.Math.Max(fixedMinorUnit, logBase);
						minor = ToScale(minor);
					}

					minorUnit = sg_뻈.븹(minor);
					Sanitize(ref minimum, ref maximum, ref majorUnit, ref minorUnit, true);
					BuildMajorValues();
					BuildMinorValues();
				}
				/// <summary>
				/// Values of 0 or below map to 0.
				/// </summary>
				protected override double ToScale(double value)
				{
					if (value > 0d) {
						return sg_퉕.비(value, logBase);
					}

					return 0d;
				}
				protected override double FromScale(double value)
				{
					return sg_퉕.븹(logBase, value);
				}
				/// <summary>
				/// Between each pair of majors, adds up to logBase minor values stepping from the
				/// last minor, or from the major when none exist yet, keeping those at or past the
				/// major and not beyond the maximum.
				/// </summary>
				private void BuildMinorValues()
				{
					ClearMinorValues();
					if (View().HasMinorTickMarks() || View().HasMinorGridlines()) {
						int lastMajor = majorValues.빰() - 1;
						double minorStep = FromScale(minorUnit);
						double majorStep = FromScale(majorUnit);
						double ratio = sg_뻈.븹(minorStep / majorStep);
						for (int index = 0; index < lastMajor; index++) {
							double start = majorValues[index].뻈();
							double origin;
							int minorCount = minorValues.빰();
							if (minorCount > 0) {
								origin = minorValues[minorCount - 1];
							}
							else {
								origin = start;
							}

							for (int limit = (int)logBase, step = 1; step <= limit; step++) {
								double value = origin + ToScale(ratio * step);
								value = sg_뻈.븹(value);
								if (value >= start && value <= maximum) {
									AddMinorValue(value);
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// One axis line with its tick mark and gridline lists.
	/// </summary>
	internal class AxisLines
	{
		private readonly sg_쪯.yc majorTickMarks;
		private readonly sg_쪯.yc minorTickMarks;
		private readonly sg_쪯.yc majorGridlines;
		private readonly sg_쪯.yc minorGridlines;
		private sg_쪯 axisLine;
		internal AxisLines()
		{
			majorTickMarks = new sg_쪯.yc();
			minorTickMarks = new sg_쪯.yc();
			majorGridlines = new sg_쪯.yc();
			minorGridlines = new sg_쪯.yc();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int Y2()
		{
			return axisLine.븹();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetY2(int value)
		{
			axisLine.븹(value);
		}
		/// <summary>
		/// Height and Width pass the endpoint difference through sg_쇠.븹.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int Height()
		{
			return sg_쇠.븹(Y2() - Y1());
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int X1()
		{
			return axisLine.빚();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetX1(int value)
		{
			axisLine.빚(value);
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int X2()
		{
			return axisLine.빏();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetX2(int value)
		{
			axisLine.빏(value);
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int Y1()
		{
			return axisLine.비();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetY1(int value)
		{
			axisLine.비(value);
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int Width()
		{
			return sg_쇠.븹(X2() - X1());
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal sg_쪯.yc MajorGridlines()
		{
			return majorGridlines;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal sg_쪯.yc MajorTickMarks()
		{
			return majorTickMarks;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal sg_쪯.yc MinorGridlines()
		{
			return minorGridlines;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal sg_쪯.yc MinorTickMarks()
		{
			return minorTickMarks;
		}
		/// <summary>
		/// Tick marks are drawn before the line, so the line is on top.
		/// </summary>
		internal void DrawAxis(sg_짞 graphics, sg_쩗 pen)
		{
			minorTickMarks.븹(graphics, pen);
			majorTickMarks.븹(graphics, pen);
			graphics.Line(pen, axisLine);
		}
		internal void DrawMajorGridlines(sg_짞 graphics, sg_쩗 pen)
		{
			majorGridlines.븹(graphics, pen);
		}
		internal void DrawMinorGridlines(sg_짞 graphics, sg_쩗 pen)
		{
			minorGridlines.븹(graphics, pen);
		}
		internal class Collection
		{
			private sg_쌉<ChartAxisView.AxisLines> items;
			internal Collection()
			{
				items = new sg_쌉<ChartAxisView.AxisLines>();
			}
			internal ChartAxisView.AxisLines this[int index] {
				get {
					return items[index];
				}
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int Count()
			{
				return items.빰();
			}
			internal ChartAxisView.AxisLines Add()
			{
				ChartAxisView.AxisLines lines = new ChartAxisView.AxisLines();
				items.빚(lines);
				return lines;
			}
			internal void Clear()
			{
				items.빚();
			}
			internal void DrawAxes(sg_짞 graphics, sg_쩗 pen)
			{
				// A null pen skips drawing for every spoke.
				if (pen != null) {
					for (int count = items.빰(), index = 0; index < count; index++) {
						items[index].DrawAxis(graphics, pen);
					}
				}
			}
			internal void DrawMajorGridlines(sg_짞 graphics, sg_쩗 pen)
			{
				if (pen != null) {
					for (int count = items.빰(), index = 0; index < count; index++) {
						items[index].DrawMajorGridlines(graphics, pen);
					}
				}
			}
			internal void DrawMinorGridlines(sg_짞 graphics, sg_쩗 pen)
			{
				if (pen != null) {
					for (int count = items.빰(), index = 0; index < count; index++) {
						items[index].DrawMinorGridlines(graphics, pen);
					}
				}
			}
			/// <summary>
			/// Clears and sets capacity before spokes are added.
			/// </summary>
			internal void Reset(int capacity)
			{
				Clear();
				items.비(capacity);
			}
		}
	}
	/// <summary>
	/// Axis title element: reserves space beside the labels, is positioned against the label area,
	/// and is measured from the title's text frame.
	/// </summary>
	internal class AxisTitleElement : sg_쳕
	{
		private readonly ChartAxisView view;
		internal AxisTitleElement(ChartAxisView view)
		{
			this.view = view;
		}
		internal override sg_쥏 UIElementType {
			get {
				return sg_쥏.뽁;
			}
		}
		/// <summary>
		/// When the title counts in layout, reserves its width on vertical axes or its height on
		/// horizontal ones, plus the label offset, on the side picked by CrossesAtFar.
		/// </summary>
		internal void ReserveSpace(sg_촁 context)
		{
			sg_쾫.acz title = TitleImpl();
			title.뺧().뺲();
			if (title.get_IncludeInLayout()) {
				int offset = LabelOffset(context);
				if (IsVertical()) {
					int width = offset + ((sg_쪤)this).빏();
					if (CrossesAtFar()) {
						context.빏(width);
					}
					else {
						context.빚(width);
					}
				}
				else {
					int height = offset + ((sg_쪤)this).뺽();
					if (CrossesAtFar()) {
						context.비(height);
					}
					else {
						context.빥(height);
					}
				}
			}
		}
		/// <summary>
		/// Phase 븹 sets the bounds and phase 비 measures the text.
		/// </summary>
		internal void Run(sg_촁 context, sg_찰 phase)
		{
			switch (phase) {
				case sg_찰.븹: {
						sg_쯹 layout = ChartLayout();
						sg_촗 chartView = ChartView();
						sg_쪃 labelArea = context.뻞();
						sg_쪃 plotArea = context.뻩();
						sg_쾫.acz title = TitleImpl();
						sg_튗 position = title.뺧();
						position.뺲();
						float width = ((sg_쪤)this).빏();
						float height = ((sg_쪤)this).뺽();
						sg_쪎 bounds;
						if (position.뽭()) {
							// A title outside layout is still treated as inside when the chart's 뽭
							// flag is off.
							bool inLayout = title.get_IncludeInLayout() || !chartView.빏().빚().뽭();
							float offset = inLayout ? LabelOffset(context) : 0;
							float left;
							float top;
							float right;
							float bottom;
							// Vertical: placed beside one edge of the label area chosen by
							// CrossesAtFar, on one side or the other of it by inLayout, and
							// centred on the plot height.
							if (IsVertical()) {
								bool afterEdge;
								float edge;
								if (CrossesAtFar()) {
									afterEdge = inLayout;
									edge = labelArea.빚();
								}
								else {
									afterEdge = !inLayout;
									edge = labelArea.빥();
								}

								if (afterEdge) {
									left = edge + offset;
								}
								else {
									left = edge - width - offset;
								}

								// Plot top 50, height 300 and a title 100 high give top 150.
								top = plotArea.빏() + (plotArea.빰() - height) / 2f;
							}
							else {
								bool afterEdge;
								float edge;
								if (CrossesAtFar()) {
									afterEdge = !inLayout;
									edge = labelArea.빏();
								}
								else {
									afterEdge = inLayout;
									edge = labelArea.비();
								}

								if (afterEdge) {
									top = edge + offset;
								}
								else {
									top = edge - height - offset;
								}

								left = plotArea.빥() + (plotArea.빻() - width) / 2f;
							}

							right = left + width;
							bottom = top + height;
							bounds = sg_쪎.븹(left, top, right, bottom);
							layout.븹(position, bounds);
						}
						else {
							bounds = layout.븹(position);
							bounds.비(width);
							bounds.븹(height);
						}

						// The layout adjusts the bounds before they are stored on the element.
						layout.븹(ref bounds);
						((sg_쪤)this).븹(bounds);
						break;
					}
				case sg_찰.비: {
						sg_짞 graphics = context.뿛();
						sg_켑 device = context.뺲();
						sg_쾫.acz title = TitleImpl();
						// Measured with the title's orientation in a box the context gives for
						// this direction.
						int orientation = title.get_Orientation();
						bool vertical = IsVertical();
						int width = context.븹(vertical);
						int height = context.비(vertical);
						SpreadsheetGear.Shapes.ITextFrame textFrame = ((sg_튌)title).븹();
						븹(graphics, device, textFrame, orientation, (float)width, (float)height, sg_챑.빻);
						break;
					}
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected override SpreadsheetGear.Charts.IChartFormat 졒()
		{
			return AxisTitle().Format;
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected override sg_퇲 웽()
		{
			return sg_퇲.빏;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private sg_쾫 Axis()
		{
			return View().Axis();
		}
		[System.Runtime.CompilerServices.SpecialName]
		private ChartAxisView View()
		{
			return view;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private SpreadsheetGear.Charts.IAxisTitle AxisTitle()
		{
			return Axis().get_AxisTitle();
		}
		[System.Runtime.CompilerServices.SpecialName]
		private sg_쾫.acz TitleImpl()
		{
			return (sg_쾫.acz)AxisTitle();
		}
		[System.Runtime.CompilerServices.SpecialName]
		private sg_쯹 ChartLayout()
		{
			return View().ChartLayout();
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool LabelsFlipped()
		{
			return View().LabelsFlipped();
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool CrossesAtFar()
		{
			return View().CrossesAtFar();
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool IsVertical()
		{
			return View().IsVertical();
		}
		[System.Runtime.CompilerServices.SpecialName]
		private sg_촗 ChartView()
		{
			return View().ChartView();
		}
		/// <summary>
		/// Label space counts only when tick labels exist and lie on the title's side, which holds
		/// when CrossesAtFar equals LabelsFlipped.
		/// </summary>
		private int LabelOffset(sg_촁 context)
		{
			if (View().HasTickLabels() && CrossesAtFar() == LabelsFlipped()) {
				return context.뽢();
			}

			return 0;
		}
	}
}
