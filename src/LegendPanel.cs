/*
 * Lays out and draws a chart legend as a box of entries, each a small series symbol followed by
 * wrapped text. LegendPanel owns one SeriesGroup, which holds a SeriesItem for each legend entry
 * not marked removed, and each item owns a text label and a marker painter. Update runs in steps:
 * Measure sizes every label and computes shared item, symbol and marker rectangles in item-local
 * coordinates, Size picks the panel bounds and a layout mode from those sizes, and Arrange
 * positions items inside the panel. Render then fills and outlines the panel and draws each
 * visible item, shifting coordinates so children draw relative to their own origin.
 */
using System;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// Implements ISelectable so the whole legend box is hit-tested and selected as one element through
/// its bounds.
/// </summary>
internal class LegendPanel : UIElement.Appearance.AppearanceVariant, ISelectable
{
	/// <summary>
	/// One legend row: ties a legend entry to its label and marker painter and keeps its bounds,
	/// whose size comes from SeriesGroup.Measure and whose position comes from Arrange.
	/// </summary>
	internal class SeriesItem
	{
		/// <summary>
		/// Draws the series symbol of its owning item; the rectangles it holds are item-local until
		/// SeriesItem.Render shifts them for one draw.
		/// </summary>
		internal class SeriesMarkerPainter
		{
			private readonly SeriesItem item;

			private IntRect area;

			private IntRect symbolBounds;

			internal SeriesMarkerPainter(SeriesItem owner)
			{
				item = owner;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ChartLayout.LegendLayout.LegendEntry GetEntry()
			{
				return item.GetEntry();
			}

			internal void Offset(int dx, int dy)
			{
				area.Offset(dx, dy);
				symbolBounds.Offset(dx, dy);
			}

			/// <summary>
			/// Only the Rendering phase draws; other phases return without touching the renderer.
			/// </summary>
			internal void Paint(ChartRenderState context)
			{
				if (context.Phase != RenderPhase.Rendering)
				{
					return;
				}
				RenderContext renderContext = context.Renderer;
				DataSeriesFormat marker = GetEntry().GetHost();
				SpreadsheetGear.Charts.IChartFormat format = marker.GetFormat();
				SeriesFormatKind kind = item.GetKind();
				// Line and wireframe series get a horizontal stroke through the vertical middle of
				// symbolBounds, so a symbol spanning y 4 to 24 puts the line at y 14.
				if (kind == SeriesFormatKind.Line || kind == SeriesFormatKind.Wireframe)
				{
					RenderPen linePen = context.CreatePen(format.Line, 1.5f);
					int left = symbolBounds.GetX();
					int right = symbolBounds.GetRight();
					int middle = (symbolBounds.GetY() + symbolBounds.GetBottom()) / 2;
					renderContext.DrawLine(linePen, left, middle, right, middle);
					// Only the Line kind adds a marker, and only when the marker's actual style is
					// nonzero.
					if (kind == SeriesFormatKind.Line)
					{
						DataSeriesFormat.MarkerState markerState = marker.GetMarker();
						SpreadsheetGear.Charts.MarkerStyle markerStyle = markerState.GetActualStyle();
						if (markerStyle != 0)
						{
							int center = (symbolBounds.GetX() + symbolBounds.GetRight()) / 2;
							// Marker size is the symbol height capped at ExtraLargeGap, so height
							// 20 with a gap of 9 gives 9.
							int size = Math.Min(symbolBounds.GetHeight(), context.ExtraLargeGap);
							MarkerRenderStateS shape = MarkerRenderStateS.Empty;
							shape.Set(center, middle, size, markerStyle, 0, SegmentFlags.Gap);
							SpreadsheetGear.Charts.IChartFormat markerFormat = markerState.GetFormat();
							RenderBrush markerFill = context.CreateBrush(markerFormat.Fill, shape.Rect, false, false, false, true);
							RenderPen markerPen = context.CreatePen(markerFormat.Line, 2f);
							shape.Draw(renderContext, markerFill, markerPen);
						}
					}
				}
				else
				{
					// Every other kind draws symbolBounds as a filled box outlined with a 2-unit
					// pen in the series format.
					RenderBrush fill = context.CreateBrush(format, symbolBounds, true);
					RenderPen outline = context.CreatePen(format.Line, 2f);
					renderContext.FillShape(fill, outline, symbolBounds);
				}
			}

			/// <summary>
			/// Measure passes the same two rectangles to every item, both measured from the item's
			/// top-left corner.
			/// </summary>
			internal void SetAreas(IntRect itemArea, IntRect markerBounds)
			{
				area = itemArea;
				symbolBounds = markerBounds;
			}
		}

		// V1 㯜 is DataLabelDrawObject (selection kind ModuleSheetImpl = SelectionKind; 뽔 = Init/Draw, as below).
		internal class SeriesLabelLayout : DataLabelDrawObject
		{
			/// <summary>
			/// Legend text reports the legend-and-axis-labels element kind, while selecting it
			/// yields a legend entry.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal override UIElementKind GetElementKind()
			{
				return UIElementKind.LegendAndAxisLabels;
			}

			protected override ChartElementKind SelectionKind
			{
				get { return ChartElementKind.LegendEntry; }
			}
		}

		/// <summary>
		/// Holds the legend rows and computes the measurements that the panel's Size and Arrange
		/// steps consume.
		/// </summary>
		internal class SeriesGroup
		{
			private readonly LegendPanel panel;

			private readonly FastList<SeriesItem> items;

			/// <summary>
			/// True when at least one line or wireframe entry has a visible line; it switches every
			/// row to wide line symbols.
			/// </summary>
			private bool useLineSymbols;

			/// <summary>
			/// itemWidth is the widest row, itemHeight the common row height and totalWidth the sum
			/// of all row widths, each set by Measure.
			/// </summary>
			private int itemWidth;

			private int itemHeight;

			private int totalWidth;

			internal SeriesGroup(LegendPanel owner)
			{
				panel = owner;
				items = new FastList<SeriesItem>();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int GetCount()
			{
				return items.GetCount();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int GetItemHeight()
			{
				return itemHeight;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int GetItemWidth()
			{
				return itemWidth;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int GetTotalWidth()
			{
				return totalWidth;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool UsesLineSymbols()
			{
				return useLineSymbols;
			}

			/// <summary>
			/// Rebuilds items from scratch; entries flagged removed are skipped, so the count here
			/// can be lower than the entry list's.
			/// </summary>
			internal void Load(ChartLayout.LegendLayout.LegendEntry.LegendEntryList entries)
			{
				items.RemoveAll();
				FastList<ChartLayout.LegendLayout.LegendEntry> list = entries.GetEntries();
				int count = list.GetCount();
				for (int i = 0; i < count; i++)
				{
					ChartLayout.LegendLayout.LegendEntry entry = list.GetItem(i);
					if (!entry.IsRemoved())
					{
						SeriesItem item = new SeriesItem(this);
						item.SetEntry(entry);
						items.Add(item);
					}
				}
			}

			/// <summary>
			/// Runs three passes: collect the tallest single text line and whether line symbols are
			/// needed, wrap each label to the space the legend may use, then give every row the
			/// same height and the same symbol and marker rectangles.
			/// </summary>
			internal void Measure(ChartRenderState context)
			{
				ChartLegend legend = panel.GetChartLegend();
				ElementLayout layout = legend.GetLayout();
				ChartRenderer renderer = panel.GetRenderer();
				RenderContext renderContext = context.Renderer;
				ScanContext measure = context.Target;
				RenderDevice shapes = context.DataIsEmpty;
				useLineSymbols = false;
				int padding = context.SmallGap;
				int doublePadding = padding * 2;
				int lineHeight = 0;
				int count = GetCount();
				for (int i = 0; i < count; i++)
				{
					SeriesItem item = items.GetItem(i);
					ChartLayout.LegendLayout.LegendEntry entry = item.GetEntry();
					SpreadsheetGear.IFont font = entry.FontSource().Font;
					string text = entry.GetText();
					SeriesLabelLayout label = item.label;
					// The first Init sets font, text and wrapping flags so the text's line height
					// can be measured before any width limit is known.
					label.Init(font, text, 0, TextFormatFlags.삾 | TextFormatFlags.WordWrap);
					((TextElement)label).SetHorizontalAlignment(SpreadsheetGear.HAlign.Left);
					int textLineHeight = (int)renderContext.MeasureTextFormat(label);
					lineHeight = Math.Max(lineHeight, textLineHeight);
					SeriesFormatKind kind = item.GetKind();
					if (kind == SeriesFormatKind.Line || kind == SeriesFormatKind.Wireframe)
					{
						useLineSymbols |= !entry.GetHost().GetFormat().IsNoLine();
					}
				}
				int symbolWidth;
				if (useLineSymbols)
				{
					// Line symbols get a fixed width of 20 points; box symbols are three quarters
					// of the line height, so 20 gives 15.
					symbolWidth = shapes.PointsToPixelsX(20.0);
				}
				else
				{
					symbolWidth = lineHeight * 75 / 100;
				}
				int availableWidth;
				int availableHeight;
				// With IsSpecialWH the space comes from the chart's inner area: a vertical legend
				// may use 36 percent of its width, a horizontal one half of its height; inner
				// width 500, symbol 15 and padding 3 leave 500*36/100-15-6 = 159 for vertical
				// text.
				if (layout.IsSpecialWH)
				{
					int contextWidth = context.InnerWidth;
					int contextHeight = context.InnerHeight;
					if (legend.IsVertical())
					{
						availableWidth = contextWidth * 36 / 100 - symbolWidth - doublePadding;
						availableHeight = contextHeight - doublePadding;
					}
					else
					{
						availableWidth = contextWidth - symbolWidth - doublePadding;
						availableHeight = contextHeight * 50 / 100 - doublePadding;
					}
				}
				else
				{
					// Otherwise the legend's own layout rectangle, clamped to the chart, bounds
					// the text.
					FloatRect plotArea = renderer.ToRect(layout);
					renderer.ClampToBounds(ref plotArea);
					availableWidth = (int)plotArea.GetWidth() - symbolWidth - doublePadding;
					availableHeight = (int)plotArea.GetHeight() - doublePadding;
				}
				// Clamping to 1 keeps the wrapping area positive even on a tiny chart.
				availableWidth = Math.Max(availableWidth, 1);
				availableHeight = Math.Max(availableHeight, 1);
				int maxTextHeight = 0;
				int maxLineHeight = 0;
				for (int j = 0; j < count; j++)
				{
					SeriesLabelLayout label = items.GetItem(j).label;
					// The second Init wraps the text within the available area, after which height
					// and line count are known.
					label.Init(renderContext, measure, availableWidth, availableHeight);
					int textHeight = ((LayoutElement)label).GetHeight();
					int lineCount = label.LineCount();
					// Labels with no lines get a line height of 0 instead of a division by zero.
					int textLineHeight = ((lineCount <= 0) ? 0 : (textHeight / lineCount));
					maxTextHeight = Math.Max(maxTextHeight, textHeight);
					maxLineHeight = Math.Max(maxLineHeight, textLineHeight);
				}
				// If every label measured zero height, the single-line height from the first pass
				// is used so rows keep a size.
				if (maxTextHeight == 0)
				{
					maxTextHeight = lineHeight;
					maxLineHeight = lineHeight;
				}
				int left = 0;
				int top = 0;
				// All rows share this height: the tallest wrapped label plus padding above and
				// below.
				int rowHeight = maxTextHeight + doublePadding;
				int bottom = top + rowHeight;
				int symbolAreaHeight = maxLineHeight;
				// A gap of ten percent of the line height insets the symbol from the left, and
				// text starts that far left of the symbol's right edge; line height 20 gives 2.
				int gap = lineHeight * 10 / 100;
				int symbolLeft = left + padding + gap;
				int symbolTop = top + padding;
				int symbolRight = symbolLeft + symbolWidth;
				int symbolBottom = symbolTop + symbolAreaHeight;
				IntRect symbolArea = IntRect.FromLTRB(symbolLeft, symbolTop, symbolRight, symbolBottom);
				int markerX;
				int markerY;
				int markerWidth;
				int markerHeight;
				// A line symbol is as wide as the symbol area and 45 percent of its height,
				// centered with a 1-unit downward nudge: area height 20 gives height 9 at
				// symbolTop+6.
				if (useLineSymbols)
				{
					markerHeight = symbolAreaHeight * 45 / 100;
					markerY = symbolTop + (symbolAreaHeight - markerHeight) / 2 + 1;
					markerX = symbolLeft;
					markerWidth = symbolWidth;
				}
				else
				{
					// A box symbol is a square of 60 percent of symbolWidth, centered in the area:
					// width 15 gives 9, placed at symbolLeft+4.
					markerWidth = markerHeight = symbolWidth * 60 / 100;
					markerX = symbolLeft + (symbolWidth - markerWidth) / 2 + 1;
					markerY = symbolTop + (symbolAreaHeight - markerHeight) / 2 + 1;
				}
				IntRect markerBounds = new IntRect(markerX, markerY, markerWidth, markerHeight);
				int textLeft = symbolRight - gap;
				itemWidth = 0;
				itemHeight = rowHeight;
				totalWidth = 0;
				for (int k = 0; k < count; k++)
				{
					SeriesItem item = items.GetItem(k);
					SeriesLabelLayout label = item.label;
					SeriesMarkerPainter painter = item.markerPainter;
					int textWidth = ((LayoutElement)label).GetWidth();
					int textHeight = ((LayoutElement)label).GetHeight();
					int width = symbolWidth + textWidth + doublePadding;
					int right = left + width;
					// Every row is built at origin (0,0); Arrange later moves only its position
					// and keeps this size.
					IntRect itemBounds = IntRect.FromLTRB(left, top, right, bottom);
					item.SetBounds(itemBounds);
					painter.SetAreas(symbolArea, markerBounds);
					int textTop = top + padding;
					// Text shorter than the symbol area is centered against it; taller text starts
					// at the top padding.
					if (textHeight < symbolAreaHeight)
					{
						textTop = symbolTop + (symbolAreaHeight - textHeight) / 2;
					}
					((LayoutElement)label).SetX(textLeft);
					((LayoutElement)label).SetY(textTop);
					itemWidth = Math.Max(itemWidth, width);
					totalWidth += width;
				}
			}

			/// <summary>
			/// Skips rows outside a rectangle of the panel's size at the origin; this works because
			/// LegendPanel.Render has already shifted the context to the panel's corner, so row
			/// bounds are panel-relative.
			/// </summary>
			internal void Render(ChartRenderState context)
			{
				IntRect visible = IntRect.fvz;
				visible.SetWidth(panel.GetWidth());
				visible.SetHeight(panel.GetHeight());
				int count = GetCount();
				for (int i = 0; i < count; i++)
				{
					SeriesItem item = items.GetItem(i);
					if (visible.IntersectsWith(item.GetBounds()))
					{
						item.Render(context);
					}
				}
			}

			/// <summary>
			/// Positions rows inside the panel; an empty group returns before any division.
			/// </summary>
			internal void Arrange(LayoutMode mode)
			{
				int count = GetCount();
				if (count == 0)
				{
					return;
				}
				int originX = 0;
				int originY = 0;
				int x = originX;
				int y = originY;
				switch (mode)
				{
				// Single row, each item advanced by its own width.
				case LayoutMode.Value0:
				{
					for (int k = 0; k < count; k++)
					{
						SeriesItem item = items.GetItem(k);
						item.SetLocation(x, y);
						x += item.GetWidth();
					}
					break;
				}
				// Single column, each item stacked by its own height.
				case LayoutMode.Value1:
				{
					for (int j = 0; j < count; j++)
					{
						SeriesItem item = items.GetItem(j);
						item.SetLocation(x, y);
						y += item.GetHeight();
					}
					break;
				}
				// Flow with uniform cells, wrapping when the next x reaches the panel width: width
				// 300 and itemWidth 100 put items at 0, 100 and 200, then wrap to the next row.
				case LayoutMode.Value2:
				{
					int limit = originX + panel.GetWidth();
					for (int l = 0; l < count; l++)
					{
						items.GetItem(l).SetLocation(x, y);
						x += itemWidth;
						if (x >= limit)
						{
							x = originX;
							y += itemHeight;
						}
					}
					break;
				}
				// Grid centered in equal cells: width 400, height 60, itemWidth 120, itemHeight 28
				// and 5 items give 3 columns and 2 rows, cells of 133 by 30 and offsets 6 and 1; y
				// is then clamped so rows stay inside the panel height.
				case LayoutMode.Value3:
				{
					int width = panel.GetWidth();
					int height = panel.GetHeight();
					int columns = width / itemWidth;
					columns = Math.Max(columns, 1);
					columns = Math.Min(count, columns);
					int rows = count / columns;
					if (count % columns > 0)
					{
						rows++;
					}
					int cellWidth = width / columns;
					int cellHeight = height / rows;
					int offsetX = (cellWidth - itemWidth) / 2;
					int offsetY = (cellHeight - itemHeight) / 2;
					int minY = 0;
					int maxY = height - itemHeight;
					int column = 0;
					for (int i = 0; i < count; i++)
					{
						SeriesItem item = items.GetItem(i);
						int itemX = x + offsetX;
						int itemY = y + offsetY;
						itemY = Math.Min(itemY, maxY);
						itemY = Math.Max(itemY, minY);
						item.SetLocation(itemX, itemY);
						x += cellWidth;
						if (++column == columns)
						{
							x = originX;
							y += cellHeight;
							column = 0;
						}
					}
					break;
				}
				}
			}
		}

		private readonly SeriesGroup group;

		private readonly SeriesLabelLayout label;

		private readonly SeriesMarkerPainter markerPainter;

		private ChartLayout.LegendLayout.LegendEntry entry;

		/// <summary>
		/// Read from the host series when the entry is set and cached for Measure and Paint.
		/// </summary>
		private SeriesFormatKind kind;

		/// <summary>
		/// Holds the row's size from Measure and its position from Arrange, in panel coordinates.
		/// </summary>
		private IntRect bounds;

		internal SeriesItem(SeriesGroup owner)
		{
			group = owner;
			label = new SeriesLabelLayout();
			markerPainter = new SeriesMarkerPainter(this);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ChartLayout.LegendLayout.LegendEntry GetEntry()
		{
			return entry;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SeriesFormatKind GetKind()
		{
			return kind;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetHeight()
		{
			return bounds.GetHeight();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal IntRect GetBounds()
		{
			return bounds;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetWidth()
		{
			return bounds.GetWidth();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetLeft()
		{
			return bounds.GetX();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetTop()
		{
			return bounds.GetY();
		}

		internal void SetEntry(ChartLayout.LegendLayout.LegendEntry legendEntry)
		{
			entry = legendEntry;
			kind = entry.GetHost().GetGroupType();
		}

		/// <summary>
		/// Shifts label and marker to this row's position for one draw and shifts them back
		/// afterwards, so their stored coordinates stay item-local; without the reverse offset they
		/// would drift further on every render.
		/// </summary>
		internal void Render(ChartRenderState context)
		{
			label.Offset(GetLeft(), GetTop());
			markerPainter.Offset(GetLeft(), GetTop());
			// Outside the Rendering phase nothing is drawn, but the offsets are still applied and
			// undone.
			switch (context.Phase)
			{
			case RenderPhase.Rendering:
			{
				RenderContext renderContext = context.Renderer;
				ScanContext measure = context.Target;
				label.Draw(renderContext, measure);
				markerPainter.Paint(context);
				break;
			}
			}
			label.Offset(-GetLeft(), -GetTop());
			markerPainter.Offset(-GetLeft(), -GetTop());
		}

		internal void SetLocation(int x, int y)
		{
			bounds.SetX(x);
			bounds.SetY(y);
		}

		internal void SetBounds(IntRect itemBounds)
		{
			bounds = itemBounds;
		}
	}

	private readonly ChartRenderer renderer;

	private readonly SeriesItem.SeriesGroup group;

	/// <summary>
	/// Chosen by the Size step and read by Arrange.
	/// </summary>
	private LayoutMode layoutMode;

	/// <summary>
	/// Size replaces this and sets its width and height; SetBounds replaces the whole rectangle.
	/// </summary>
	private IntRect bounds;

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Charts.IChart GetChart()
	{
		return renderer.Chart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartImpl GetSource()
	{
		return renderer.ChartInternal;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartRenderer GetRenderer()
	{
		return renderer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SeriesItem.SeriesGroup GetGroup()
	{
		return group;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetHeight()
	{
		return bounds.GetHeight();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Charts.ILegend GetLegend()
	{
		return renderer.Legend;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartLegend GetChartLegend()
	{
		return renderer.LegendInternal;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal IntRect GetBounds()
	{
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override UIElementKind GetElementKind()
	{
		return UIElementKind.쓼;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetWidth()
	{
		return bounds.GetWidth();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetLeft()
	{
		return bounds.GetX();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetTop()
	{
		return bounds.GetY();
	}

	internal LegendPanel(ChartRenderer chartRenderer)
	{
		renderer = chartRenderer;
		group = new SeriesItem.SeriesGroup(this);
	}

	internal void Load(SpreadsheetGear.Charts.ILegend legend)
	{
		group.Load(GetSource().GetLegendEntries(true));
	}

	/// <summary>
	/// Size reads the item sizes Measure computed and Arrange uses the mode Size chose, so Measure
	/// must run before Size and Size before Arrange; each step is bracketed by SetSurface and
	/// ResetSurface.
	/// </summary>
	internal void Update(ChartRenderState context, LegendLayoutStep phase)
	{
		RenderContext renderContext = context.Renderer;
		SetSurface(renderContext, false);
		switch (phase)
		{
		case LegendLayoutStep.Measure:
			GetSource().GetLegendEntries(true);
			group.Measure(context);
			break;
		case LegendLayoutStep.Arrange:
			// When the legend layout is not IsSpecialWH, the centered grid is used whatever mode
			// Size picked.
			if (!GetChartLegend().GetLayout().IsSpecialWH)
			{
				layoutMode = LayoutMode.Value3;
			}
			group.Arrange(layoutMode);
			break;
		case LegendLayoutStep.Size:
		{
			bounds = IntRect.fvz;
			// Defaults to a single row; bounds keep their reset value when the inner area has no
			// positive size.
			layoutMode = LayoutMode.Value0;
			int count = group.GetCount();
			int itemWidth = group.GetItemWidth();
			int itemHeight = group.GetItemHeight();
			int availableWidth = context.InnerWidth;
			int availableHeight = context.InnerHeight;
			if (availableWidth > 0 && availableHeight > 0)
			{
				if (GetChartLegend().IsVertical())
				{
					// A vertical legend is one column of as many rows as fit: inner height 100,
					// row height 24 and 6 entries give 4 rows and height 96, and Render skips the
					// rows Arrange stacks below that.
					int fitRows = availableHeight / itemHeight;
					int rows = Math.Min(count, fitRows);
					bounds.SetWidth(itemWidth);
					bounds.SetHeight(itemHeight * rows);
					layoutMode = LayoutMode.Value1;
				}
				else
				{
					int totalWidth = group.GetTotalWidth();
					// Horizontal entries that do not fit on one line go into a grid: available
					// width 300 and item width 110 give 2 columns, so 5 entries need 3 rows,
					// capped by how many rows fit.
					if (totalWidth > availableWidth)
					{
						int fitColumns = availableWidth / itemWidth;
						int columns = Math.Min(count, fitColumns);
						int rows;
						if (columns > 0)
						{
							int neededRows = count / columns;
							if (count % columns > 0)
							{
								neededRows++;
							}
							int fitRows = availableHeight / itemHeight;
							rows = Math.Min(neededRows, fitRows);
						}
						else
						{
							// No column fits, so the panel gets zero size and Render draws
							// nothing.
							rows = 0;
						}
						bounds.SetWidth(itemWidth * columns);
						bounds.SetHeight(itemHeight * rows);
						layoutMode = LayoutMode.Value2;
					}
					else
					{
						// Everything fits on one line, so the width is the sum of the row widths.
						bounds.SetWidth(totalWidth);
						bounds.SetHeight(itemHeight);
					}
				}
			}
			break;
		}
		}
		ResetSurface(renderContext, false);
	}

	internal void Render(ChartRenderState context)
	{
		// A panel with no area draws nothing.
		if (GetWidth() <= 0 || GetHeight() <= 0)
		{
			return;
		}
		RenderContext renderContext = null;
		SpreadsheetGear.Charts.IChartFormat format = null;
		bool isRendering = context.IsRendererPhase;
		// Only the rendering phase paints the background, sets the surface and clips; other phases
		// still walk the items.
		if (isRendering)
		{
			renderContext = context.Renderer;
			format = GetLegend().Format;
			RenderBrush fill = context.CreateBrush(format, bounds, false);
			renderContext.FillArea(fill, bounds);
			SetSurface(renderContext, true);
			renderContext.BeginGroup();
			context.ClipToPlotArea();
		}
		// The context is shifted to the panel's corner so rows draw in panel-relative coordinates,
		// then shifted back.
		context.Offset(GetLeft(), GetTop());
		group.Render(context);
		context.Offset(-GetLeft(), -GetTop());
		if (isRendering)
		{
			context.ResetClip();
			ResetSurface(renderContext, true);
			// The outline is drawn last, after the clip is reset, so it lies over the items.
			RenderPen outline = context.CreatePen(format);
			renderContext.DrawOutline(outline, bounds);
		}
	}

	internal void SetBounds(FloatRect rectangle)
	{
		bounds = IntRect.FromRect(rectangle);
	}

	[System.Runtime.CompilerServices.SpecialName]
	ChartElementKind ISelectable.GetSelectionKind()
	{
		return ChartElementKind.Legend;
	}

	void ISelectable.AddSelectionHandles(RenderContext renderContext, SelectionHandles handles)
	{
		HandleOptions handleFlags = HandleOptions.All;
		// Protected formatting adds the Locked option to the handles.
		if (GetChart().ProtectFormatting)
		{
			handleFlags |= HandleOptions.Locked;
		}
		handles.Add(renderContext, bounds, handleFlags);
	}

	bool ISelectable.HitTest(int x, int y)
	{
		// Hit-testing uses the panel bounds, so the point must be in the same coordinates as those
		// bounds.
		return bounds.Contains(x, y);
	}
}
