/*
 * Lays out, paints and hit-tests the outline strips of a grid view: a bar of group brackets and a
 * row of numbered level buttons, for both rows and columns. OutlineRenderer stores the outline
 * rectangle given to SetBounds and derives the bar and button rectangles from the owner's header
 * metrics. It owns one OutlineAxis per direction. Render first calls Layout, which rebuilds both
 * axes only when the scroller's 쵸() check passes, and then paints with pens it fetches and
 * releases around the axes' Draw calls. Each axis keeps one OutlineLevel per outline depth, and
 * each level gathers OutlineGroup elements and marker lines while the axis walks the visible
 * intervals.
 */
using System;
class OutlineRenderer : UIElement.Appearance.AppearanceVariant {
	readonly GridView owner;
	readonly OutlineAxis rowAxis, columnAxis;
	/// <summary>
	/// Set only by SetBounds. Until it is called they stay zero, so HasWidth and HasHeight are
	/// false and Layout clears both axes instead of laying them out.
	/// </summary>
	int left, width, top, height;
	/// <summary>
	/// These six drawing fields are non-null only inside Render's drawing block. The axes read them
	/// through the private accessors while they draw.
	/// </summary>
	RenderPen backgroundBrush;
	RenderBrush backgroundPen, buttonPen;
	RenderPen buttonBrush;
	/// <summary>
	/// Layout sets this after a rebuild and Render clears it after painting, so a paint happens
	/// only after a fresh layout.
	/// </summary>
	bool paintPending;
	RenderPen symbolBrush, lineBrush;
	internal OutlineRenderer(GridView owner) {
		this.owner = owner;
		// The boolean picks the axis direction: true makes the row axis and false the column axis.
		this.rowAxis = new OutlineRenderer.OutlineAxis(this, true);
		this.columnAxis = new OutlineRenderer.OutlineAxis(this, false);
	}
	internal int Bottom() {
		return this.top + this.height;
	}
	internal IntRect ColumnButtonBounds() {
		// The column button strip starts at the right edge of the corner, is ColumnHeaderHeight
		// wide and is as tall as the outline strip.
		return new IntRect(this.Right(), this.Top(), this.Metrics().ColumnHeaderHeight(), this.Height());
	}
	internal int Height() {
		return this.height;
	}
	internal OutlineRenderer.OutlineAxis ColumnAxis() {
		return this.columnAxis;
	}
	internal IntRect ColumnBarBounds() {
		// Spans horizontally from ColumnHeaderRight to SheetRowCount(), the same x range that
		// IsInColumnBar accepts.
		return new IntRect(this.Metrics().ColumnHeaderRight(), this.Top(), this.Metrics().SheetRowCount() - this.Metrics().ColumnHeaderRight(), this.Height());
	}
	internal int ScreenLeft() {
		// Converts the view-relative left edge to owner coordinates by adding the owner's X
		// origin. ScreenTop does the same with the Y origin.
		return this.Owner().GetOriginX() + this.Left();
	}
	internal int ScreenTop() {
		return this.Owner().GetOriginY() + this.Top();
	}
	internal bool HasHeight() {
		return this.height > 0;
	}
	internal int Top() {
		return this.top;
	}
	internal IntRect RowButtonBounds() {
		// The row button strip sits directly below the corner (y = Bottom()), matches the strip
		// width and is RowHeaderWidth tall.
		return new IntRect(this.Left(), this.Bottom(), this.Width(), this.Metrics().RowHeaderWidth());
	}
	internal OutlineRenderer.OutlineAxis RowAxis() {
		return this.rowAxis;
	}
	internal IntRect RowBarBounds() {
		// Spans vertically from RowHeaderRight to SheetHeight, the same y range that IsInRowBar
		// accepts.
		return new IntRect(this.Left(), this.Metrics().RowHeaderRight(), this.Width(), this.Metrics().SheetHeight() - this.Metrics().RowHeaderRight());
	}
	internal int Right() {
		return this.left + this.width;
	}
	internal bool HasWidth() {
		return this.width > 0;
	}
	internal int Width() {
		return this.width;
	}
	internal int Left() {
		return this.left;
	}
	internal IntRect Bounds() {
		// The corner where the row and column strips meet. Render fills it only when both strips
		// have extent.
		return new IntRect(this.left, this.top, this.width, this.height);
	}
	internal bool HasBoth() {
		return this.HasWidth() && this.HasHeight();
	}
	#region Private - Local Properties
	private RenderPen BackgroundBrush() {
		return this.backgroundBrush;
	}
	private void SetBackgroundBrush(RenderPen value) {
		this.backgroundBrush = value;
	}
	private RenderBrush BackgroundPen() {
		return this.backgroundPen;
	}
	private void SetBackgroundPen(RenderBrush value) {
		this.backgroundPen = value;
	}
	private RenderBrush ButtonPen() {
		return this.buttonPen;
	}
	private void SetButtonPen(RenderBrush value) {
		this.buttonPen = value;
	}
	private RenderPen ButtonBrush() {
		return this.buttonBrush;
	}
	private void SetButtonBrush(RenderPen value) {
		this.buttonBrush = value;
	}
	/// <summary>
	/// Fetched from the owner on every call and never cached, so layout always sees the owner's
	/// current layout and header.
	/// </summary>
	private SheetViewLayout View() {
		return this.owner.GetLayout();
	}
	private HeaderLayout Metrics() {
		return this.owner.GetHeader();
	}
	private bool IsPaintPending() {
		return this.paintPending;
	}
	private void SetPaintPending(bool value) {
		this.paintPending = value;
	}
	private GridView Owner() {
		return this.owner;
	}
	private RenderPen SymbolBrush() {
		return this.symbolBrush;
	}
	private void SetSymbolBrush(RenderPen value) {
		this.symbolBrush = value;
	}
	private RenderPen LineBrush() {
		return this.lineBrush;
	}
	private void SetLineBrush(RenderPen value) {
		this.lineBrush = value;
	}
	#endregion Private - Local Properties
	internal bool IsInRowArea(int x, int y) {
		return this.IsInRowBar(x, y) || this.IsInRowButtons(x, y);
	}
	internal bool IsInColumnArea(int x, int y) {
		return this.IsInColumnBar(x, y) || this.IsInColumnButtons(x, y);
	}
	internal bool IsInOutline(int x, int y) {
		return this.IsInRowArea(x, y) || this.IsInColumnArea(x, y);
	}
	/// <summary>
	/// The row bar is tested first. A point outside both bars returns null without asking either
	/// axis.
	/// </summary>
	internal OutlineLevel.OutlineGroup GroupAt(int x, int y) {
		if (this.IsInRowBar(x, y)) {
			return this.rowAxis.FindGroup(x, y);
		} else {
			if (this.IsInColumnBar(x, y)) {
				return this.columnAxis.FindGroup(x, y);
			}
		}

		return null;
	}
	/// <summary>
	/// Routes the point to the axis whose button strip contains it, and returns null when neither
	/// strip does.
	/// </summary>
	internal OutlineLevel LevelAt(int x, int y) {
		if (this.IsInRowButtons(x, y)) {
			return this.rowAxis.FindLevel(x, y);
		} else {
			if (this.IsInColumnButtons(x, y)) {
				return this.columnAxis.FindLevel(x, y);
			}
		}

		return null;
	}
	internal bool IsInRowBar(int x, int y) {
		// All ranges are half-open: a strip with left 0 and width 20 accepts x from 0 to 19. A
		// zero width rejects every point.
		return this.HasWidth() && x >= this.Left() && x < this.Right() && y >= this.Metrics().RowHeaderRight() && y < this.Metrics().SheetHeight();
	}
	internal bool IsInRowButtons(int x, int y) {
		return this.HasWidth() && x >= this.Left() && x < this.Right() && y >= this.Metrics().RowHeaderLeft() && y < this.Metrics().RowHeaderRight();
	}
	internal bool IsInColumnBar(int x, int y) {
		return this.HasHeight() && x >= this.Metrics().ColumnHeaderRight() && x < this.Metrics().SheetRowCount() && y >= this.Top() && y < this.Bottom();
	}
	internal bool IsInColumnButtons(int x, int y) {
		return this.HasHeight() && x >= this.Metrics().ColumnHeaderLeft() && x < this.Metrics().ColumnHeaderRight() && y >= this.Top() && y < this.Bottom();
	}
	internal bool IsInCorner(int x, int y) {
		// Needs both extents, because the corner exists only when row and column outlines are both
		// shown.
		return this.HasBoth() && x >= this.Left() && x < this.Right() && y >= this.Top() && y < this.Bottom();
	}
	/// <summary>
	/// Rebuilds only when the scroller's 쵸() returns true. Afterwards it clears the Outline
	/// invalidate flag, so later calls do nothing until that part is invalidated again.
	/// </summary>
	internal void Layout(RenderPass view) {
		if (this.owner.GetScroller().쵸()) {
			var context = view.GetSurface();
			this.SetPaintPending(true);
			// Paired with ResetSurface using the same false flag. The paint pass in Render uses
			// true for both calls.
			this.SetSurface(context, false);
			// An axis with no extent is cleared so that it keeps no stale groups for hit-testing
			// or drawing.
			if (this.HasWidth()) {
				this.rowAxis.Layout(context);
			} else {
				this.rowAxis.Clear(context);
			}
			if (this.HasHeight()) {
				this.columnAxis.Layout(context);
			} else {
				this.columnAxis.Clear(context);
			}
			this.ResetSurface(context, false);
			this.owner.GetScroller().ClearInvalidateFlags(InvalidatedViewParts.Outline);
		}
	}
	internal void Render(RenderPass view) {
		// Layout runs first so that a pending invalidation is applied before painting. If nothing
		// was rebuilt, IsPaintPending stays false and nothing is drawn.
		this.Layout(view);
		if (this.IsPaintPending()) {
			var context = view.GetSurface();
			this.SetSurface(context, true);
			context.BeginGroup();
			// When neither strip has extent, only the surface calls run, and the pending flag is
			// still cleared.
			if (this.HasWidth() || this.HasHeight()) {
				var textRenderer = view.GetScan();
				this.SetBackgroundPen(context.GetBackgroundBrush(BackgroundKind.OutlineBackground));
				this.SetButtonPen(context.GetBackgroundBrush(BackgroundKind.OutlineButton));
				this.SetButtonBrush(context.GetBorderPen(BorderPenKind.뽔));
				this.SetBackgroundBrush(context.GetBorderPen(BorderPenKind.쀉));
				this.SetLineBrush(context.GetBorderPen(BorderPenKind.숨));
				// The pen for the plus and minus symbols is created here with width 2, instead of
				// being looked up by kind like the other pens.
				this.SetSymbolBrush(context.CreatePen(ChartUtil.DefaultFontColor, 2D));
				this.rowAxis.Draw(context, textRenderer);
				this.columnAxis.Draw(context, textRenderer);
				// The corner is filled after both axes are drawn, and only when both strips exist.
				if (this.HasBoth()) {
					context.FillShape(this.BackgroundPen(), this.BackgroundBrush(), this.Bounds());
				}
				// Clearing the references here keeps every drawing field null outside this block.
				this.SetBackgroundPen(null);
				this.SetButtonPen(null);
				this.SetButtonBrush(null);
				this.SetBackgroundBrush(null);
				this.SetLineBrush(null);
				this.SetSymbolBrush(null);
			}
			this.ResetSurface(context, true);
			this.SetPaintPending(false);
		}
	}
	/// <summary>
	/// Stores the values as given. A zero or negative width or height makes HasWidth or HasHeight
	/// false, which turns that axis off.
	/// </summary>
	internal void SetBounds(int left, int top, int width, int height) {
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
	}
	#region OutlineAxis
	/// <summary>
	/// Handles one direction. It implements IGlyphStore so that, on compact contexts, text glyphs
	/// for the level buttons are collected in its own glyph list.
	/// </summary>
	internal class OutlineAxis : IGlyphStore {
		#region Private Members
		readonly OutlineRenderer owner;
		/// <summary>
		/// Entry i holds outline level i + 1, as created by EnsureLevels.
		/// </summary>
		readonly System.Collections.Generic.List<OutlineLevel> levels;
		StructList<CharacterInfo> glyphs;
		/// <summary>
		/// Copied from the owner's rectangles during Layout. HasBarArea and HasButtonArea read
		/// these copies, not the owner.
		/// </summary>
		IntRect barBounds, buttonBounds;
		bool isRows;
		#endregion
		#region Construction
		internal OutlineAxis(OutlineRenderer owner, bool isRows) {
			this.owner = owner;
			this.levels = new System.Collections.Generic.List<OutlineLevel>();
			this.glyphs.Initialize();
			this.isRows = isRows;
		}
		#endregion
		#region Private - Local Properties
		internal bool HasButtonArea() {
			return this.buttonBounds.GetWidth() > 0 && this.buttonBounds.GetHeight() > 0;
		}
		internal bool IsRows() {
			return this.isRows;
		}
		internal System.Collections.Generic.List<OutlineLevel> Levels() {
			return this.levels;
		}
		internal int LevelCount() {
			return this.levels.Count;
		}
		internal OutlineRenderer Owner() {
			return this.owner;
		}
		internal bool HasBarArea() {
			return this.barBounds.GetWidth() > 0 && this.barBounds.GetHeight() > 0;
		}
		#endregion
		#region Misc Methods
		[System.Diagnostics.Conditional("DEBUG")]
		internal void Validate() {
			int count = this.LevelCount();
			if (this.IsRows()) {
				if (this.Owner().HasWidth()) {
				}
			} else {
				this.Owner().HasHeight();
			}
			for (int i = 0; i < count; i++) {
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Resets both rectangles to IntRect.fvz and empties the levels. After that, Draw,
		/// FindGroup and FindLevel have no levels to work on.
		/// </summary>
		internal void Clear(RenderContext context) {
			this.barBounds = IntRect.fvz;
			this.buttonBounds = IntRect.fvz;
			this.levels.Clear();
			this.levels.TrimExcess();
			this.glyphs.Clear();
		}
		/// <summary>
		/// Searches level 1 upward, and the first group that reports a hit wins.
		/// </summary>
		internal OutlineLevel.OutlineGroup FindGroup(int x, int y) {
			for (int count = this.LevelCount(), i = 0; i < count; i++) {
				var group = this.levels[i].FindGroup(this.Owner(), x, y);
				if (group != null) {
					return group;
				}
			}

			return null;
		}
		/// <summary>
		/// Each button box is inflated by 20% of its width before the test. For example, a width of
		/// 15 gives an inflate of 3 in both directions.
		/// </summary>
		internal OutlineLevel FindLevel(int x, int y) {
			for (int count = this.LevelCount(), i = 0; i < count; i++) {
				OutlineLevel level = this.levels[i];
				IntRect bounds = ((LayoutElement)level.Button()).GetPixelBox();
				int inflate = bounds.GetWidth() * 20 / 100;
				bounds.Inflate(inflate, inflate);
				if (bounds.Contains(x, y)) {
					return level;
				}
			}

			return null;
		}
		/// <summary>
		/// Reads the level count, the summary direction and the visible intervals. It then sizes
		/// the levels and walks the lines in summary order, feeding each line to every level so
		/// groups open and close, and finally continues past the last visible interval until no
		/// group is left open.
		/// </summary>
		internal void Layout(RenderContext context) {
			var host = this.Owner().Owner();
			var view = host.GetLayout();
			var sheet = host.GetWorksheet();
			bool summaryBefore;
			int levelCount;
			Interval.IntervalList intervals;
			if (this.isRows) {
				levelCount = sheet.GetOutlineRowLevelCount();
				// summaryBefore is true for summary rows above or summary columns left. The walk
				// then runs forward from the first interval, otherwise backward from the last.
				summaryBefore = sheet.Outline.SummaryRow == SpreadsheetGear.SummaryRow.Above;
				intervals = view.RowIntervals();
			} else {
				levelCount = sheet.GetOutlineColumnLevelCount();
				summaryBefore = sheet.Outline.SummaryColumn == SpreadsheetGear.SummaryColumn.Left;
				intervals = view.ColumnIntervals();
			}
			// Must come before the positioning loops, which index levels[0] to levels[levelCount -
			// 1]. It also resets every level's groups and markers.
			this.EnsureLevels(context, levelCount);
			int buttonSize;
			int margin;
			int extent;
			int markerLength;
			ChartUtil.GetDefaultSizes(context.GetDevice(), out buttonSize, out margin, out extent, out markerLength);
			if (this.isRows) {
				this.barBounds = this.Owner().RowBarBounds();
				this.buttonBounds = this.Owner().RowButtonBounds();
				for (int i = 0; i < levelCount; i++) {
					var level = this.levels[i];
					IntRect bounds = IntRect.fvz;
					// Each level gets a buttonSize-wide band. For example, with margin 2 and
					// buttonSize 16, level 3 starts at the bar's x plus 34.
					int x = this.barBounds.GetX() + margin + buttonSize * (level.Level() - 1);
					bounds.SetX(x);
					bounds.SetY(this.barBounds.GetY());
					bounds.SetWidth(buttonSize);
					bounds.SetHeight(this.barBounds.GetHeight());
					level.SetBounds(bounds);
					if (this.HasButtonArea()) {
						TextBlock button = level.Button();
						// Centers the button vertically in the strip. For example, a strip 20 high
						// with 14-pixel buttons gives an offset of 3.
						int y = this.buttonBounds.GetY() + (this.buttonBounds.GetHeight() - buttonSize) / 2;
						button.SetPixelBox(new IntRect(x, y, buttonSize, buttonSize));
						((TextElement)button).SetFillColor(ChartUtil.DefaultFontColor);
					}
				}
			} else {
				this.barBounds = this.Owner().ColumnBarBounds();
				this.buttonBounds = this.Owner().ColumnButtonBounds();
				for (int i = 0; i < levelCount; i++) {
					var level = this.levels[i];
					IntRect bounds = IntRect.fvz;
					// The column case stacks the level bands vertically by the same formula, and
					// centers the buttons horizontally in the button strip.
					int y = this.barBounds.GetY() + margin + buttonSize * (level.Level() - 1);
					bounds.SetX(this.barBounds.GetX());
					bounds.SetY(y);
					bounds.SetWidth(this.barBounds.GetWidth());
					bounds.SetHeight(buttonSize);
					level.SetBounds(bounds);
					if (this.HasButtonArea()) {
						TextBlock button = level.Button();
						int x = this.buttonBounds.GetX() + (this.buttonBounds.GetWidth() - buttonSize) / 2;
						button.SetPixelBox(new IntRect(x, y, buttonSize, buttonSize));
						((TextElement)button).SetFillColor(ChartUtil.DefaultFontColor);
					}
				}
			}
			// With no visible intervals, no groups or markers are built, so the levels keep only
			// the state EnsureLevels left them.
			if (!intervals.IsEmpty()) {
				int previousIndex = -1;
				int previousLevel = 1;
				int position;
				if (summaryBefore) {
					// position starts at the view's leading edge and grows, or at its trailing
					// edge and shrinks, matching the walk direction.
					position = this.isRows ? view.ViewTop() : view.ViewLeft();
				} else {
					position = this.isRows ? view.ViewBottomEdge() : view.ViewRightEdge();
				}
				int previousPosition = position;
				int intervalCount = intervals.GetCount();
				for (int i = 0; i < intervalCount; i++) {
					// Reverses the interval order when the summary comes after the details.
					int intervalIndex = summaryBefore ? i : intervalCount - i - 1;
					Interval interval = intervals.GetAt(intervalIndex);
					int index = interval.GetIndex();
					int level = GetOutlineLevel(sheet, index, this.isRows);
					int line = index;
					// For the first interval at a level above 1, searches from index toward the
					// limit using level 1. A result of -1 starts the walk at the limit itself,
					// with previousLevel set to the interval's level.
					if (previousIndex == -1) {
						if (level > 1) {
							int limit;
							if (summaryBefore) {
								limit = 0;
								line = sheet.FindPreviousOutline(index, limit, 1, true, this.isRows);
							} else {
								limit = this.isRows ? 1048575 : 16383;
								line = sheet.FindNextOutline(index, limit, 1, true, this.isRows);
							}
							if (line == -1) {
								line = limit;
								previousLevel = level;
							}
						}
					} else {
						// After the first interval, the walk resumes at the line next to the
						// previously processed index, so the lines between two visible intervals
						// are handled.
						line = summaryBefore ? previousIndex + 1 : previousIndex - 1;
					}
					// Lines between intervals are processed at an unchanged position, so they take
					// no pixels. Each next line comes from the worksheet's outline search, bounded
					// by the current index.
					while (summaryBefore ? line >= 0 && line < index : line > index) {
						int lineLevel = GetOutlineLevel(sheet, line, this.isRows);
						bool visible = IsVisible(sheet, line, this.isRows);
						this.ProcessLine(lineLevel, previousLevel, position, previousPosition, line, extent, this.isRows, summaryBefore, visible, true);
						previousLevel = lineLevel;
						if (summaryBefore) {
							line = sheet.FindNextOutline(line, index - 1, lineLevel, false, this.isRows);
						} else {
							line = sheet.FindPreviousOutline(line, index + 1, lineLevel, false, this.isRows);
						}
						previousPosition = position;
					}
					// The interval's own line is always passed as visible and allowed to start a
					// group.
					this.ProcessLine(level, previousLevel, position, previousPosition, index, extent, this.isRows, summaryBefore, true, true);
					previousIndex = index;
					previousLevel = level;
					previousPosition = position;
					if (summaryBefore) {
						position += interval.GetSize();
					} else {
						position -= interval.GetSize();
					}
					// Runs after position has moved, so the marker is centered between the
					// interval's start and end.
					this.AddMarkers(level, position, previousPosition, markerLength, this.isRows);
				}
				// Do the remaining lines.
				int endIndex;
				int firstIndex;
				if (summaryBefore) {
					// endIndex lies one step past the last searchable row or column, or at -1 when
					// walking backward. Reaching it acts as a hidden level-1 line.
					endIndex = this.isRows ? 1048576 : 16384;
					firstIndex = previousIndex + 1;
				} else {
					endIndex = -1;
					firstIndex = previousIndex - 1;
				}
				int current = firstIndex;
				// Ends at the latest when the endIndex line is processed. There every level closes
				// its group, and canStart is false, so ProcessLine returns false and the loop
				// breaks.
				while (summaryBefore ? current <= endIndex : current >= endIndex) {
					int lineLevel;
					bool visible;
					bool isFirst;
					if (current == endIndex) {
						lineLevel = 1;
						visible = false;
						isFirst = false;
					} else {
						lineLevel = GetOutlineLevel(sheet, current, this.isRows);
						visible = IsVisible(sheet, current, this.isRows);
						// Only the first line after the last interval may start a new group. Later
						// lines can only close groups.
						isFirst = current == firstIndex;
					}
					// Visible lines past the view advance position by 10, and hidden ones do not
					// move it.
					int step = visible ? 10 : 0;
					if (!this.ProcessLine(lineLevel, previousLevel, position, previousPosition, current, extent, this.isRows, summaryBefore, visible, isFirst)) {
						break;
					}
					previousLevel = lineLevel;
					previousPosition = position;
					if (summaryBefore) {
						int limit = this.isRows ? 1048575 : 16383;
						current = sheet.FindNextOutline(current, limit, lineLevel, false, this.isRows);
						position += step;
					} else {
						int limit = 0;
						current = sheet.FindPreviousOutline(current, limit, lineLevel, false, this.isRows);
						position -= step;
					}
					// A failed search jumps straight to endIndex so that every still-open group
					// gets closed.
					if (current == -1) {
						current = endIndex;
					}
				}
			}
		}
		/// <summary>
		/// Fills and clips the bar before drawing each level's markers and groups, then does the
		/// same for the button strip. It relies on the owner's drawing fields, so it only works
		/// inside Render.
		/// </summary>
		internal void Draw(RenderContext context, ScanContext textRenderer) {
			if (this.HasBarArea()) {
				RenderBrush backgroundPen = this.Owner().BackgroundPen();
				RenderBrush buttonPen = this.Owner().ButtonPen();
				RenderPen buttonBrush = this.Owner().ButtonBrush();
				RenderPen backgroundBrush = this.Owner().BackgroundBrush();
				RenderPen lineBrush = this.Owner().LineBrush();
				RenderPen symbolBrush = this.Owner().SymbolBrush();
				context.FillShape(backgroundPen, backgroundBrush, this.barBounds);
				context.SetClip(this.barBounds);
				for (int count = this.LevelCount(), i = 0; i < count; i++) {
					this.levels[i].DrawGroups(context, buttonPen, buttonBrush, lineBrush, symbolBrush);
				}
				context.ResetClip();
			}

			if (this.HasButtonArea()) {
				RenderBrush backgroundPen = this.Owner().BackgroundPen();
				RenderBrush buttonPen = this.Owner().ButtonPen();
				RenderPen buttonBrush = this.Owner().ButtonBrush();
				RenderPen backgroundBrush = this.Owner().BackgroundBrush();
				context.FillShape(backgroundPen, backgroundBrush, this.buttonBounds);
				context.SetClip(this.buttonBounds);
				// On compact contexts this axis is registered as the primary glyph collector while
				// the buttons draw, and it is unregistered after the clip is reset.
				if (context.IsCompact()) textRenderer.SetPrimaryCollector((IGlyphStore)this);
				for (int count = this.LevelCount(), i = 0; i < count; i++) {
					this.levels[i].DrawButton(context, textRenderer, buttonPen, buttonBrush);
				}
				context.ResetClip();
				if (context.IsCompact()) textRenderer.ClearPrimaryCollector();
			}
		}
		#endregion
		#region Private Methods
		#region ProcessLine
		/// <summary>
		/// Gives the line to every level. The result is true when at least one level still has an
		/// open group afterwards.
		/// </summary>
		bool ProcessLine(int lineLevel, int previousLevel, int position, int previousPosition, int index, int extent, bool isRows, bool summaryBefore, bool visible, bool canStart) {
			Worksheet sheet = this.Owner().Owner().GetWorksheet();
			bool open = false;
			for (int count = this.LevelCount(), i = 0; i < count; i++) {
				open |= this.levels[i].ProcessLine(sheet, lineLevel, previousLevel, position, previousPosition, index, extent, isRows, summaryBefore, visible, canStart);
			}

			return open;
		}
		#endregion
		/// <summary>
		/// Each level decides for itself whether the marker applies to it.
		/// </summary>
		void AddMarkers(int lineLevel, int position, int previousPosition, int length, bool isRows) {
			for (int count = this.LevelCount(), i = 0; i < count; i++) {
				this.levels[i].AddMarker(lineLevel, position, previousPosition, length, isRows);
			}
		}
		/// <summary>
		/// Grows or shrinks the list to count and numbers new levels i + 1. For example, going from
		/// 2 to 4 adds levels 3 and 4. Every kept level is then reset, and the glyph list is
		/// emptied.
		/// </summary>
		void EnsureLevels(RenderContext context, int count) {
			int current = this.LevelCount();
			if (count > current) {
				for (int i = current; i < count; i++) {
					this.levels.Add(new OutlineLevel(this, i + 1));
				}
			} else if (count < current) {
				this.levels.RemoveRange(count, current - count);
				this.levels.TrimExcess();
			}
			for (int i = 0; i < count; i++) {
				this.levels[i].Reset();
			}
			this.glyphs.Clear();
		}
		static int GetOutlineLevel(Worksheet sheet, int index, bool isRows) {
			return isRows == false ? sheet.GetColumnOutlineLevel(index) : sheet.GetRowOutlineLevel(index);
		}
		static bool IsVisible(Worksheet sheet, int index, bool isRows) {
			return isRows == false ? sheet.IsColumnVisible(index) : sheet.IsRowVisible(index);
		}
		#endregion
		#region 快 Members
		bool IGlyphStore.KeepsGlyphs() {
			return false;
		}
		/// <summary>
		/// Always appends the glyph. Mode 0 returns the new glyph's position, and any other mode
		/// returns the index passed in.
		/// </summary>
		int IGlyphStore.AddGlyph(ref CharacterInfo glyph, int index, int mode) {
			this.glyphs.Add(glyph);
			if (mode != 0) {
				return index;
			} else {
				return this.glyphs.GetCount() - 1;
			}
		}
		void IGlyphStore.GetGlyph(int index, out CharacterInfo glyph) {
			glyph = this.glyphs.GetItem(index);
		}
		void IGlyphStore.GetGlyph(int index, out int codePoint, out double value) {
			var items = this.glyphs.GetItems();
			codePoint = items[index].CodePoint;
			value = items[index].NumericValue;
		}
		void IGlyphStore.GetGlyph(int index, out ushort character, out double value) {
			var items = this.glyphs.GetItems();
			character = items[index].CharValue;
			value = items[index].NumericValue;
		}
		void IGlyphStore.GetWidth(int index, out double value, out bool flag) {
			var items = this.glyphs.GetItems();
			value = items[index].NumericValue;
			flag = items[index].IsNumeric();
		}
		void IGlyphStore.ReleaseRun(int first, int second) { }
		/// <summary>
		/// Copies nothing and always reports -1.
		/// </summary>
		int IGlyphStore.CopyRun(ref int first, ref int second, CharacterInfo[] items, int start, int count, ref int position, int offset, int limit) {
			return -1;
		}
		#endregion
	}
	#endregion
	#region OutlineLevel
	/// <summary>
	/// One outline depth on an axis. It holds the depth's band rectangle, its numbered button, the
	/// committed groups and the marker lines, plus the group currently being built during layout.
	/// </summary>
	internal class OutlineLevel {
		#region Private members
		readonly OutlineGroup.OutlineGroupList groups;
		readonly IntBounds.BoundsList markers;
		readonly OutlineAxis axis;
		readonly TextBlock button;
		IntRect bounds;
		int level;
		/// <summary>
		/// Non-null from Begin until the line that ends the group.
		/// </summary>
		OutlineGroup currentGroup;
		#endregion
		#region Construction
		internal OutlineLevel(OutlineAxis axis, int level) {
			this.axis = axis;
			this.level = level;
			this.groups = new OutlineGroup.OutlineGroupList();
			this.markers = new IntBounds.BoundsList();
			this.button = new TextBlock();
			this.button.SetFontSize(8.5D);
		}
		#endregion
		#region Public Properties
		internal int GroupCount() {
			return this.groups.Count();
		}
		internal TextBlock Button() {
			return this.button;
		}
		internal bool HasButtonArea() {
			return this.axis.HasButtonArea();
		}
		internal bool IsRows() {
			return this.axis.IsRows();
		}
		internal OutlineGroup.OutlineGroupList Groups() {
			return this.groups;
		}
		internal int Level() {
			return this.level;
		}
		internal IntRect Bounds() {
			return this.bounds;
		}
		internal void SetBounds(IntRect value) {
			this.bounds = value;
		}
		internal int MarkerCount() {
			return this.markers.Count;
		}
		internal int LineX() {
			// The bracket line sits 40% into the band. For example, x 10 and width 16 give 10 + 6
			// = 16.
			return this.bounds.GetX() + this.bounds.GetWidth() * 40 / 100;
		}
		internal int LineY() {
			return this.bounds.GetY() + this.bounds.GetHeight() * 40 / 100;
		}
		internal bool HasBarArea() {
			return this.axis.HasBarArea();
		}
		#endregion
		#region Methods
		[System.Diagnostics.Conditional("DEBUG")]
		internal void Validate() {
			var view = this.axis.Owner().Owner().GetLayout();
			if (this.IsRows()) {
				view.RowIntervals();
			} else {
				view.ColumnIntervals();
			}
			for (int i = 0; i < this.GroupCount(); i++) {
			}
		}

		/// <summary>
		/// A line deeper than this level starts a group only when canStart is set, no group is open
		/// and the previous line sat exactly at this level. A line at or above this level ends the
		/// open group. For example, for level 1, the line levels 1, 2, 2, 1 open a group at the
		/// first 2 and close it at the last 1.
		/// </summary>
		internal bool ProcessLine(Worksheet sheet, int lineLevel, int previousLevel, int position, int previousPosition, int index, int extent, bool isRows, bool summaryBefore, bool visible, bool canStart) {
			if (lineLevel > this.level) {
				if (canStart && this.currentGroup == null && previousLevel == this.level) {
					this.currentGroup = this.groups.AcquireNext();
					this.currentGroup.Begin(ref this.bounds, position, previousPosition, index, isRows, visible, summaryBefore);
				}
			} else {
				if (this.currentGroup != null) {
					// The group is committed with AcquireWithoutReset only when End accepts it.
					// Either way the current group is dropped.
					if (this.currentGroup.End(sheet, position, index, extent)) {
						this.groups.AcquireWithoutReset(this.currentGroup);
					}
					this.currentGroup = null;
				}
			}

			return this.currentGroup != null;
		}
		internal void AddMarker(int lineLevel, int position, int previousPosition, int length, bool isRows) {
			// Only levels above 1 take markers, and only for lines at exactly their level. The +1
			// shifts the midpoint: positions 20 and 40 give 31.
			if (this.level > 1 && lineLevel == this.level) {
				int center = (position + previousPosition) / 2 + 1;
				int x1, x2, y1, y2;
				if (isRows) {
					x1 = this.LineX();
					x2 = x1 + length;
					y1 = center;
					y2 = center;
				} else {
					x1 = center;
					x2 = center;
					y1 = this.LineY();
					y2 = y1 + length;
				}
				this.markers.Add(x1, y1, x2, y2);
			}
		}
		internal OutlineLevel.OutlineGroup FindGroup(OutlineRenderer owner, int x, int y) {
			for (int count = this.GroupCount(), i = 0; i < count; i++) {
				var group = this.groups[i];
				if (group.HitTest(owner, x, y)) {
					return group;
				}
			}

			return null;
		}
		/// <summary>
		/// Markers are drawn before the groups, so brackets and buttons paint over them.
		/// </summary>
		internal void DrawGroups(RenderContext context, RenderBrush buttonPen, RenderPen buttonBrush, RenderPen lineBrush, RenderPen symbolBrush) {
			this.markers.Draw(context, lineBrush);
			for (int count = this.GroupCount(), i = 0; i < count; i++) {
				this.groups[i].Draw(context, buttonPen, buttonBrush, lineBrush, symbolBrush);
			}
		}
		internal void DrawButton(RenderContext context, ScanContext textRenderer, RenderBrush pen, RenderPen brush) {
			((UIElement)this.Button()).SetHighlighted(false);
			this.Button().EnsureLayout(context, textRenderer);
			this.Button().Draw(context, textRenderer, pen, brush);
		}
		/// <summary>
		/// Trim(0) resets each group before trimming. The button text is set to this level's
		/// number.
		/// </summary>
		internal void Reset() {
			this.groups.Trim(0);
			this.markers.Clear();
			((TextElement)this.button).SetText(this.Level().ToString());
			this.currentGroup = null;
		}
		#endregion
		/// <summary>
		/// One collapsible span on a level. It records the span's index range, its pixel start and
		/// end, and the bracket and symbol line lists that End builds.
		/// </summary>
		internal class OutlineGroup : UIElement {
			#region Private Members
			readonly IntBounds.BoundsList bracket = new IntBounds.BoundsList();
			readonly IntBounds.BoundsList symbol = new IntBounds.BoundsList();
			IntRect buttonBounds;
			bool
				isRows,
				expanded,
				summaryFirst;
			/// <summary>
			/// summaryIndex is the line where Begin was called. startPosition and endPosition are
			/// pixel coordinates along the walk axis.
			/// </summary>
			int summaryIndex, lastIndex, startPosition, endPosition;
			#endregion
			#region Public Properties
			internal IntRect ButtonBounds() {
				return this.buttonBounds;
			}
			/// <summary>
			/// Checks the side that Begin clamps between the two positions: the height for rows and
			/// the width for columns. That side can collapse to zero when the span is short.
			/// </summary>
			internal bool HasButton() {
				if (this.isRows == false) {
					return this.buttonBounds.GetWidth() > 0;
				} else {
					return this.buttonBounds.GetHeight() > 0;
				}
			}
			internal int LineX() {
				return this.buttonBounds.GetX() + this.buttonBounds.GetWidth() * 40 / 100;
			}
			internal int LineY() {
				return this.buttonBounds.GetY() + this.buttonBounds.GetHeight() * 40 / 100;
			}
			internal bool IsExpanded() {
				return this.expanded;
			}
			internal bool IsSummaryFirst() {
				return this.summaryFirst;
			}
			internal bool IsRows() {
				return this.isRows;
			}
			internal int BracketLineCount() {
				return this.bracket.Count;
			}
			internal int EndPosition() {
				return this.endPosition;
			}
			internal int StartPosition() {
				return this.startPosition;
			}
			internal int LastIndex() {
				return this.lastIndex;
			}
			internal int SummaryIndex() {
				return this.summaryIndex;
			}
			/// <summary>
			/// The line next to the summary line. For example, summaryIndex 5 with summaryFirst
			/// false gives 6.
			/// </summary>
			internal int FirstIndex() {
				if (this.summaryFirst == false) {
					return this.summaryIndex + 1;
				} else {
					return this.summaryIndex - 1;
				}
			}
			internal int SymbolLineCount() {
				return this.symbol.Count;
			}
			internal override UIElementKind GetElementKind() {
				return UIElementKind.Outline;
			}
			#endregion
			#region Methods
			[System.Diagnostics.Conditional("DEBUG")]
			internal void Validate() {
			}
			/// <summary>
			/// Rejects a group whose position never moved from its start. Otherwise it records the
			/// end, marks the group expanded if any line in the range is visible, and builds the
			/// bracket (only when expanded) and the symbol (only when a button exists). It returns
			/// true if either applies.
			/// </summary>
			internal bool End(Worksheet sheet, int position, int index, int extent) {
				if (position != this.startPosition) {
					if (this.summaryFirst) {
						this.endPosition = position - 2;
						this.lastIndex = index - 1;
					} else {
						this.endPosition = position + 3;
						this.lastIndex = index + 1;
					}
					// Searches one line before the lower index through the higher one. For
					// example, indexes 10 and 14 search from 9 to 14. A result of at most last
					// counts as expanded.
					int first = System.Math.Min(this.summaryIndex, this.lastIndex) - 1;
					int last = System.Math.Max(this.summaryIndex, this.lastIndex);
					int next = this.isRows ? sheet.NextVisibleRow(first, last) : sheet.NextVisibleColumn(first, last);
					this.expanded = next <= last;
					if (this.expanded || this.HasButton()) {
						if (this.expanded) {
							if (this.isRows) {
								int x1 = this.LineX();
								int x2 = x1;
								int y1 = this.StartPosition();
								int y2 = this.EndPosition();
								this.bracket.Add(x1, y1, x2, y2);
								// The foot line of the bracket starts one pixel earlier so it
								// meets the vertical line, and it runs extent pixels along the
								// other axis.
								x1--;
								this.bracket.Add(x1, y2, x1 + extent, y2);
							} else {
								int x1 = this.StartPosition();
								int x2 = this.EndPosition();
								int y1 = this.LineY();
								int y2 = y1;
								this.bracket.Add(x1, y1, x2, y2);
								y1--;
								this.bracket.Add(x2, y1, x2, y1 + extent);
							}
						}
						if (this.HasButton()) {
							// The symbol covers half the button's width. For example, width 12
							// gives size 6 and inset 3, so the bar runs from x + 4 to right - 3. A
							// vertical stroke is added when the group is collapsed.
							int size = this.buttonBounds.GetWidth() * 50 / 100;
							if (size > 0) {
								int inset = (this.buttonBounds.GetWidth() - size) / 2;
								int left = this.buttonBounds.GetX() + inset + 1;
								int top = this.buttonBounds.GetY() + inset + 1;
								int right = this.buttonBounds.GetRight() - inset;
								int bottom = this.buttonBounds.GetBottom() - inset;
								int middleY = (top + bottom) / 2;
								this.symbol.Add(left, middleY, right, middleY);
								if (this.expanded == false) {
									int middleX = (left + right) / 2;
									this.symbol.Add(middleX, top, middleX, bottom);
								}
							}
						}
						return true;
					}
				}
				return false;
			}
			/// <summary>
			/// Tests the inflated button first and falls back to the bracket rectangle.
			/// </summary>
			internal bool HitTest(OutlineRenderer owner, int x, int y) {
				if (false == this.GetButtonHitBounds(owner).Contains(x, y)) {
					return this.GetBracketHitBounds(owner).Contains(x, y);
				}
				return true;
			}
			internal override void Initialize() {
				this.buttonBounds = IntRect.fvz;
			}
			/// <summary>
			/// Centers the button on the midpoint of the two positions and clamps it between them.
			/// For example, for rows with positions 100 and 120 and size 16: start 110, top
			/// max(102, 100) = 102, bottom min(118, 120) = 118.
			/// </summary>
			internal void Begin(ref IntRect levelBounds, int position, int previousPosition, int index, bool isRows, bool expanded, bool summaryFirst) {
				this.expanded = expanded;
				this.summaryFirst = summaryFirst;
				this.summaryIndex = index;
				this.startPosition = (position + previousPosition) / 2;
				int min = System.Math.Min(position, previousPosition);
				int max = System.Math.Max(position, previousPosition);
				// The assignment stores the direction and the branch uses it at the same time.
				if (this.isRows = isRows) {
					int size = levelBounds.GetWidth();
					int left = levelBounds.GetX();
					int top = System.Math.Max(this.startPosition - size / 2, min);
					int right = left + size;
					int bottom = System.Math.Min(top + size, max);
					this.buttonBounds = IntRect.FromLTRB(left, top, right, bottom);
				} else {
					int size = levelBounds.GetHeight();
					int left = System.Math.Max(this.startPosition - size / 2, min);
					int top = levelBounds.GetY();
					int right = System.Math.Min(left + size, max);
					int bottom = top + size;
					this.buttonBounds = IntRect.FromLTRB(left, top, right, bottom);
				}
			}
			/// <summary>
			/// Brackets are drawn first, then the button fill, then the symbol on top.
			/// </summary>
			internal void Draw(RenderContext context, RenderBrush buttonPen, RenderPen buttonBrush, RenderPen lineBrush, RenderPen symbolBrush) {
				this.bracket.Draw(context, lineBrush);
				if (this.HasButton()) {
					context.FillShape(buttonPen, buttonBrush, this.buttonBounds);
				}
				this.symbol.Draw(context, symbolBrush);
			}
			/// <summary>
			/// Empties both line lists and the button bounds. OutlineGroupList.Trim calls this for
			/// every group before trimming.
			/// </summary>
			internal override void Reset() {
				this.bracket.SetCapacity(0);
				this.symbol.SetCapacity(0);
				this.buttonBounds = IntRect.fvz;
			}
			#endregion
			#region Private Methods
			/// <summary>
			/// The button box is enlarged by 20% of its width. A group without a button returns
			/// IntRect.fvz.
			/// </summary>
			IntRect GetButtonHitBounds(OutlineRenderer owner) {
				if (this.HasButton()) {
					IntRect bounds = this.buttonBounds;
					int inflate = bounds.GetWidth() * 20 / 100;
					bounds.Inflate(inflate, inflate);
					return bounds;
				}
				return IntRect.fvz;
			}
			IntRect GetBracketHitBounds(OutlineRenderer owner) {
				// The bracket can be hit only when it is expanded and holds exactly the two lines
				// End adds. The foot line (index 1) supplies the cross-axis edges.
				if (this.expanded && this.BracketLineCount() == 2) {
					var line = this.bracket[1];
					int first = System.Math.Min(this.startPosition, this.endPosition);
					int last = System.Math.Max(this.startPosition, this.endPosition);
					IntRect bounds;
					if (this.isRows) {
						bounds = IntRect.FromLTRB(line.X, first, line.Width, last);
					} else {
						bounds = IntRect.FromLTRB(first, line.Y, last, line.Height);
					}
					return bounds;
				}
				return IntRect.fvz;
			}
			#endregion
			#region Framework Members
			/// <summary>
			/// Creates OutlineGroup items for the list. Trim resets every group before the base
			/// trim, so a reused group starts empty.
			/// </summary>
			internal class OutlineGroupList : UIElement.UIList<OutlineGroup> {
				#region Creation
				internal override UIElement CreateUIElement() {
					return new OutlineGroup();
				}
				#endregion
				#region Methods
				internal override void Trim(int capacity) {
					for (int i = 0; i < this.Count(); i++) {
						this[i].Reset();
					}

					base.Trim(capacity);
				}
				#endregion
			}
			#endregion
		}
	}
	#endregion
}
