/*
 * Lays out and draws a chart legend as a set of entries, each an ItemTextBox beside an
 * ItemMarkerPainter symbol. ChartLayoutRenderer receives layout passes through ApplyLayoutMode.
 * Measure has LayoutItemCollection.Layout size every entry and store the widest entry, the shared
 * row height and the summed width. Resize uses those sizes and the available space to choose the
 * legend extent and an arrangement, and Arrange places each entry at an offset inside the legend.
 * Draw then paints the optional frame and renders the placed entries with the painter shifted to
 * the legend's position. Measure must run before Resize and Arrange, because both read the sizes
 * it stores.
 */
using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

internal class ChartLayoutRenderer : ChartObjects.ObjectBase.ChartElementBase, IChartPainter
{
    private readonly ChartLayoutHost host;
    private readonly LayoutItem.LayoutItemCollection items;
    /// <summary>
    /// Set to Row, Column or Grid by the Resize pass and forced to Spread in Arrange when the
    /// legend has a manual layout; Arrange reads it to place the entries.
    /// </summary>
    private LegendArrangement arrangement;
    /// <summary>
    /// Legend rectangle, reset by Resize, replaced by SetBounds and read by Draw, DrawSelection and
    /// HitTest; entry offsets from Arrange are relative to its Left()/Top().
    /// </summary>
    private 헹 bounds;

    internal ChartLayoutRenderer(ChartLayoutHost workbookView)
    {
        host = workbookView;
        items = new LayoutItem.LayoutItemCollection(this);
    }

    [SpecialName]
    internal IChart Chart() => host.Chart();

    [SpecialName]
    internal ChartViewData ChartGroup() => host.ChartView();

    [SpecialName]
    internal ChartLayoutHost Series() => host;

    [SpecialName]
    internal LayoutItem.LayoutItemCollection ItemCollection() => items;

    [SpecialName]
    internal int BoundsWidth() => bounds.식();

    [SpecialName]
    internal ILegend Legend() => host.LegendObject();

    [SpecialName]
    internal LegendViewData LegendOptions() => host.LegendView();

    [SpecialName]
    internal 헹 Bounds() => bounds;

    [SpecialName]
    internal override ElementKindId Kind() => ElementKindId.Legend;

    [SpecialName]
    internal int Width() => bounds.쎒();

    [SpecialName]
    internal int Left() => bounds.숨();

    [SpecialName]
    internal int Top() => bounds.삾();

    /// <summary>
    /// Rebuilds the entry list from the chart group's current legend entries; LoadSeries drops
    /// deleted entries.
    /// </summary>
    internal void RefreshLegend(ILegend legend) => items.LoadSeries(ChartGroup().GetLegendEntries(true));

    internal void ApplyLayoutMode(ChartPainter renderer, LayoutAction properties)
    {
        RenderContext graphics = renderer.Context();
        // Every layout pass runs between BeginDraw and EndDraw on the renderer's context with
        // false as the second argument, while Draw passes true.
        BeginDraw(graphics, false);
        switch (properties)
        {
            case LayoutAction.Measure:
                ChartGroup().GetLegendEntries(true);
                items.Layout(renderer);
                break;
            case LayoutAction.Arrange:
                // A manual legend layout overrides the arrangement Resize chose, so entries are
                // spread evenly over the fixed bounds.
                if (!LegendOptions().ManualLayout().IsAuto())
                    arrangement = LegendArrangement.Spread;
                items.Arrange(arrangement);
                break;
            case LayoutAction.Resize:
                // Bounds and arrangement are reset first, so when the available area has no width
                // or no height the legend keeps the empty rectangle and Row.
                bounds = IntRect.Empty;
                arrangement = LegendArrangement.Row;
                // rows is the entry count, cols the widest entry width and spacing the shared row
                // height, all stored by the last Measure pass.
                int rows = items.ItemCount();
                int cols = items.StackWidth();
                int spacing = items.StackHeight();
                int selectionWidth = renderer.AvailableWidth();
                int selectionHeight = renderer.AvailableHeight();
                if (selectionWidth > 0 && selectionHeight > 0)
                {
                    if (LegendOptions().IsVertical())
                    {
                        // Vertical legend: one entry per row, with as many rows as fit in the
                        // available height. Example: 5 entries, row height 20, available height 70
                        // gives 3 rows, so bounds.셳 gets the widest entry width and bounds.삾 gets
                        // 60.
                        int maxColsFitted = selectionHeight / spacing;
                        int effectiveCols = Math.Min(rows, maxColsFitted);
                        bounds.셳(cols);
                        bounds.삾(spacing * effectiveCols);
                        arrangement = LegendArrangement.Column;
                    }
                    else
                    {
                        // MaxHeight() returns the summed width of all entries, which decides
                        // whether everything fits on a single row.
                        int oneColumnWidth = items.MaxHeight();
                        if (oneColumnWidth > selectionWidth)
                        {
                            // Too wide for one row: entries per row = available width / widest
                            // entry, capped at the count; rows needed = count / per-row rounded
                            // up, capped by the rows that fit. Example: 7 entries, widest 50,
                            // available 160 by 100, row height 20: 3 per row, 3 rows needed, 5
                            // fit, so bounds.셳 gets 150 and bounds.삾 gets 60.
                            int oneColRowsPerColSelected = selectionWidth / cols;
                            int effectiveRows = Math.Min(rows, oneColRowsPerColSelected);
                            int effectiveCols;
                            // If a single entry is wider than the available width, no entries per
                            // row fit and both values passed to bounds become zero.
                            if (effectiveRows > 0)
                            {
                                int effectiveRowsPerCol = rows / effectiveRows;
                                if (rows % effectiveRows > 0)
                                    effectiveRowsPerCol++;
                                int colsFitted = selectionHeight / spacing;
                                effectiveCols = Math.Min(effectiveRowsPerCol, colsFitted);
                            }
                            else
                                effectiveCols = 0;
                            bounds.셳(cols * effectiveRows);
                            bounds.삾(spacing * effectiveCols);
                            arrangement = LegendArrangement.Grid;
                        }
                        else
                        {
                            // Everything fits on one row: the summed width and a single row
                            // height, keeping the Row arrangement.
                            bounds.셳(oneColumnWidth);
                            bounds.삾(spacing);
                        }
                    }
                }
                break;
        }
        EndDraw(graphics, false);
    }

    internal void Draw(ChartPainter painter)
    {
        // Nothing is drawn while Width() or BoundsWidth() is zero or negative.
        if (Width() > 0 && BoundsWidth() > 0)
        {
            RenderContext context = null;
            IChartFormat format = null;
            bool stopWatch = painter.DrawsFrame();
            // With a frame the background fill goes down first, the entries are drawn inside a
            // pushed painter state, and the outline is drawn last so it lies on top of them.
            if (stopWatch)
            {
                context = painter.Context();
                format = Legend().Format;
                더 fill = painter.CreateFill(format, bounds, false);
                context.FillRect(fill, bounds);
                BeginDraw(context, true);
                context.Flush();
                painter.PushState();
            }
            // Arrange places entries from origin (0,0), so the painter is shifted to the legend's
            // Left()/Top() while they render and shifted back afterwards.
            painter.Translate(Left(), Top());
            items.ApplyBounds(painter);
            painter.Translate(-Left(), -Top());
            if (stopWatch)
            {
                painter.PopState();
                EndDraw(context, true);
                퉰 ln = painter.CreatePen(format);
                context.DrawRect(ln, bounds);
            }
        }
    }

    internal void SetBounds(FloatRect boundingBox) => bounds = IntRect.FromRect(boundingBox);

    [SpecialName]
    HitCategory IChartPainter.Category() => HitCategory.Group2;

    void IChartPainter.DrawSelection(RenderContext graphics, HandlePainter options)
    {
        // Selection always requests every handle, adding the locked flag when the chart protects
        // its formatting.
        HandleFlags flags = HandleFlags.All;
        if (Chart().ProtectFormatting)
            flags |= HandleFlags.Locked;
        options.DrawHandles(graphics, bounds, flags);
    }

    bool IChartPainter.HitTest(int x, int y) => bounds.삾(x, y);

    /// <summary>
    /// One legend entry: its source entry data, the series kind cached from that entry's format, an
    /// area sized by Layout and offset by Arrange, and the text box and marker drawn inside it.
    /// </summary>
    internal class LayoutItem
    {
        private readonly LayoutItemCollection owner;
        internal readonly ItemTextBox TextBox;
        internal readonly ItemMarkerPainter Marker;
        private LegendModel.LegendData.EntryData series;
        private SeriesKind seriesType;
        private 헹 area;

        internal LayoutItem(LayoutItemCollection owner)
        {
            this.owner = owner;
            TextBox = new ItemTextBox();
            Marker = new ItemMarkerPainter(this);
        }

        [SpecialName]
        internal LegendModel.LegendData.EntryData SeriesRef() => series;

        [SpecialName]
        internal SeriesKind SeriesType() => seriesType;

        [SpecialName]
        internal int Height() => area.식();

        [SpecialName]
        internal 헹 Area() => area;

        [SpecialName]
        internal int Span() => area.쎒();

        [SpecialName]
        internal int X() => area.숨();

        [SpecialName]
        internal int Y() => area.삾();

        internal void SetSeries(LegendModel.LegendData.EntryData entry)
        {
            series = entry;
            // The kind is read once here; Layout and DrawMarker use the cached value to choose
            // between a line symbol and a filled box.
            seriesType = series.SeriesFormat().SeriesKind();
        }

        internal void Render(ChartPainter painter)
        {
            // Text box and marker keep positions relative to the entry, so they are shifted by the
            // entry offset for this call and shifted back afterwards; without the reverse shift
            // each render would move them further.
            TextBox.Offset(X(), Y());
            Marker.Offset(X(), Y());
            // Only the Render command draws; for other commands the paired shifts still run and
            // cancel out.
            if (painter.Command() == DrawCommand.Render)
            {
                RenderContext context = painter.Context();
                TextMeasurer measurer = painter.Measurer();
                TextBox.Draw(context, measurer);
                Marker.DrawMarker(painter);
            }
            TextBox.Offset(-X(), -Y());
            Marker.Offset(-X(), -Y());
        }

        /// <summary>
        /// Called by Arrange for each entry, after Layout has given the area its size through
        /// SetArea.
        /// </summary>
        internal void SetOffset(int x, int y)
        {
            area.SetLeft(x);
            area.SetTop(y);
        }

        internal void SetArea(헹 value) => area = value;

        /// <summary>
        /// Draws the symbol beside an entry's text from the rectangles Layout passes to every
        /// entry, reading the series format through the owning LayoutItem.
        /// </summary>
        internal class ItemMarkerPainter
        {
            private readonly LayoutItem owner;
            private 헹 symbolArea;
            private 헹 symbolRect;

            internal ItemMarkerPainter(LayoutItem owner)
            {
                this.owner = owner;
            }

            [SpecialName]
            internal LegendModel.LegendData.EntryData GetSeries() => owner.SeriesRef();

            /// <summary>
            /// LayoutItem.Render shifts both rectangles forward before drawing and back afterwards.
            /// </summary>
            internal void Offset(int x, int y)
            {
                symbolArea.뽔(x, y);
                symbolRect.뽔(x, y);
            }

            internal void DrawMarker(ChartPainter painter)
            {
                if (painter.Command() != DrawCommand.Render)
                    return;
                RenderContext context = painter.Context();
                SeriesFormatData seriesFormat = GetSeries().SeriesFormat();
                IChartFormat format = seriesFormat.Format();
                SeriesKind kind = owner.SeriesType();
                // Line series get a short horizontal stroke; every other kind gets a filled and
                // outlined rectangle.
                if (kind == SeriesKind.LineWithMarkers || kind == SeriesKind.LineOnly)
                {
                    퉰 linePen = painter.CreatePen(format.Line, 1.5f, PenCap.Round, PenJoin.Miter);
                    int left = symbolRect.숨();
                    int right = symbolRect.셳();
                    // The stroke runs at the rounded-down average of symbolRect.삾() and
                    // symbolRect.쀉(); for 10 and 17 that is 13.
                    int middle = (symbolRect.삾() + symbolRect.쀉()) / 2;
                    context.DrawLine(linePen, left, middle, right, middle);
                    if (kind == SeriesKind.LineWithMarkers)
                    {
                        SeriesFormatData.MarkerData marker = seriesFormat.Marker();
                        MarkerStyle style = marker.Style();
                        // A style value of 0 skips the marker and leaves only the stroke.
                        if ((int)style != 0)
                        {
                            // The marker is centred on the stroke, and its size is symbolRect.식()
                            // limited by the painter's MaxMarkerSize().
                            int center = (left + right) / 2;
                            int size = Math.Min(symbolRect.식(), painter.MaxMarkerSize());
                            MarkerGeometry geometry = MarkerGeometry.Default;
                            geometry.Setup(center, middle, size, style, 0, MarkerOptions.None);
                            IChartFormat markerFormat = marker.Format();
                            더 markerFill = painter.CreateFill(markerFormat.Fill, geometry.Bounds(), false, false, false, true);
                            퉰 markerPen = painter.CreatePen(markerFormat.Line, 2f, PenCap.Round, PenJoin.Miter);
                            geometry.Draw(context, markerFill, markerPen);
                        }
                    }
                }
                else
                {
                    // Non-line kinds: the series format fills the symbol rectangle and its line
                    // format outlines it with a pen of width 2.
                    더 fill = painter.CreateFill(format, symbolRect, true);
                    퉰 pen = painter.CreatePen(format.Line, 2f, PenCap.Round, PenJoin.Miter);
                    context.FillAndDrawRect(fill, pen, symbolRect);
                }
            }

            internal void Initialize(헹 area, 헹 rect)
            {
                symbolArea = area;
                symbolRect = rect;
            }
        }

        internal class ItemTextBox : ChartElement
        {
            [SpecialName]
            internal override ElementKindId Kind() => ElementKindId.Text;

            [SpecialName]
            protected override HitCategory Category() => HitCategory.Text2;
        }

        /// <summary>
        /// Owns the entries in legend order and the sizes Layout derives for them: stackWidth is
        /// the widest entry, stackHeight the shared row height, and totalWidth, returned by
        /// MaxHeight(), the sum of all entry widths.
        /// </summary>
        internal class LayoutItemCollection
        {
            private readonly ChartLayoutRenderer owner;
            private readonly ItemList<LayoutItem> items;
            /// <summary>
            /// True when any line-type series draws a line, which switches every entry to the wider
            /// line symbol.
            /// </summary>
            private bool isWide;
            private int stackWidth;
            private int stackHeight;
            private int totalWidth;

            internal LayoutItemCollection(ChartLayoutRenderer owner)
            {
                this.owner = owner;
                items = new ItemList<LayoutItem>();
            }

            [SpecialName]
            internal int ItemCount() => items.Count();

            [SpecialName]
            internal int StackHeight() => stackHeight;

            [SpecialName]
            internal int StackWidth() => stackWidth;

            [SpecialName]
            internal int MaxHeight() => totalWidth;

            [SpecialName]
            internal bool IsWide() => isWide;

            internal void LoadSeries(LegendModel.LegendData.EntryData.EntryDataList entries)
            {
                // Replaces the whole list with one entry per non-deleted legend entry, in source
                // order.
                items.RemoveAll();
                ItemList<LegendModel.LegendData.EntryData> list = entries.Entries();
                for (int count = list.Count(), i = 0; i < count; i++)
                {
                    LegendModel.LegendData.EntryData con = list.ItemAt(i);
                    if (!con.IsDeleted())
                    {
                        LayoutItem newItem = new LayoutItem(this);
                        newItem.SetSeries(con);
                        items.Add(newItem);
                    }
                }
            }

            /// <summary>
            /// Sizes every entry in three passes: set fonts and find the tallest line, wrap the
            /// texts within limits taken from the legend's space, then size each entry and place
            /// its symbol and text. Each pass covers all entries before the next starts, because
            /// the limits and the shared symbol geometry depend on all of them.
            /// </summary>
            internal void Layout(ChartPainter painter)
            {
                LegendViewData legendView = owner.LegendOptions();
                ManualLayoutRect manualLayout = legendView.ManualLayout();
                ChartLayoutHost host = owner.Series();
                RenderContext context = painter.Context();
                TextMeasurer measurer = painter.Measurer();
                UnitScaler scaler = painter.Scaler();
                // Reset here because the first loop only ORs into it.
                isWide = false;
                int padding = painter.Padding();
                int doublePadding = padding * 2;
                int lineHeight = 0;
                int count = ItemCount();
                for (int i = 0; i < count; i++)
                {
                    LayoutItem item = items.ItemAt(i);
                    LegendModel.LegendData.EntryData entry = item.SeriesRef();
                    ItemTextBox textBox = item.TextBox;
                    textBox.ApplyFont(entry.TextFormat().Font(), entry.Text(), 0, TextOptions.LegendText);
                    textBox.SetAlignment(HAlign.Left);
                    // lineHeight ends as the tallest measured line of any entry; it drives the
                    // symbol size and the gap.
                    lineHeight = Math.Max(lineHeight, (int)context.MeasureLineHeight(textBox));
                    SeriesKind kind = item.SeriesType();
                    if (kind == SeriesKind.LineWithMarkers || kind == SeriesKind.LineOnly)
                        isWide |= !entry.SeriesFormat().Format().HasNoLine();
                }

                // Wide symbols are 20 points converted to pixels; otherwise 75% of lineHeight, so
                // 16 gives 12.
                int symbolWidth = isWide ? scaler.PointsToPixels(20d) : lineHeight * 75 / 100;

                int textWidthLimit;
                int textHeightLimit;
                // Auto layout: a vertical legend may use 36% of the available width and all of its
                // height, a horizontal one all of the width and half the height, each less the
                // symbol width and padding on both sides. Example: width 500, symbol 12, padding 3
                // gives a text width limit of 180 − 12 − 6 = 162.
                if (manualLayout.IsAuto())
                {
                    int width = painter.AvailableWidth();
                    int height = painter.AvailableHeight();
                    if (legendView.IsVertical())
                    {
                        textWidthLimit = width * 36 / 100 - symbolWidth - doublePadding;
                        textHeightLimit = height - doublePadding;
                    }
                    else
                    {
                        textWidthLimit = width - symbolWidth - doublePadding;
                        textHeightLimit = height * 50 / 100 - doublePadding;
                    }
                }
                else
                {
                    // A manual layout is converted to pixels and clamped before the limits are
                    // taken from it.
                    FloatRect rect = host.ToPixelRect(manualLayout);
                    host.ClampRect(ref rect);
                    textWidthLimit = (int)rect.Width() - symbolWidth - doublePadding;
                    textHeightLimit = (int)rect.Height() - doublePadding;
                }
                // The limits never drop below 1, so a tiny or negative space still yields a
                // positive wrap size.
                textWidthLimit = Math.Max(textWidthLimit, 1);
                textHeightLimit = Math.Max(textHeightLimit, 1);

                int maxTextHeight = 0;
                int singleLineHeight = 0;
                for (int i = 0; i < count; i++)
                {
                    ItemTextBox textBox = items.ItemAt(i).TextBox;
                    textBox.ApplyBounds(context, measurer, textWidthLimit, textHeightLimit);
                    // The ITextLayout Top() value is used as the wrapped text height; dividing by
                    // the line count gives a per-line height, left at 0 for a box with no lines.
                    int textHeight = ((ITextLayout)textBox).Top();
                    int lines = textBox.LineCount();
                    int heightPerLine = lines > 0 ? textHeight / lines : 0;
                    maxTextHeight = Math.Max(maxTextHeight, textHeight);
                    singleLineHeight = Math.Max(singleLineHeight, heightPerLine);
                }
                // With no entries or only empty texts, both heights fall back to the measured line
                // height so rows keep a usable size.
                if (maxTextHeight == 0)
                {
                    maxTextHeight = lineHeight;
                    singleLineHeight = lineHeight;
                }

                // rowHeight is shared by every entry; gap is 10% of lineHeight and sets both the
                // symbol's left inset and how far the text column starts back inside the symbol
                // width.
                int rowHeight = maxTextHeight + doublePadding;
                int gap = lineHeight * 10 / 100;
                int symbolLeft = padding + gap;
                int symbolTop = padding;
                헹 symbolArea = IntRect.FromLTRB(symbolLeft, symbolTop, symbolLeft + symbolWidth, symbolTop + singleLineHeight);

                int markerLeft;
                int markerWidth;
                int markerHeight;
                // Wide symbols span the full symbol width at 45% of one text line's height;
                // otherwise the marker is a square of 60% of the symbol width, centred plus 1.
                // Example: symbol width 12 gives a square of 7 starting 3 into the symbol column.
                if (isWide)
                {
                    markerHeight = singleLineHeight * 45 / 100;
                    markerLeft = symbolLeft;
                    markerWidth = symbolWidth;
                }
                else
                {
                    markerWidth = markerHeight = symbolWidth * 60 / 100;
                    markerLeft = symbolLeft + (symbolWidth - markerWidth) / 2 + 1;
                }
                // Centred vertically on the first text line, again plus 1.
                int markerTop = symbolTop + (singleLineHeight - markerHeight) / 2 + 1;
                헹 markerRect = new 헹(markerLeft, markerTop, markerWidth, markerHeight);
                int textLeft = symbolLeft + symbolWidth - gap;

                stackWidth = 0;
                stackHeight = rowHeight;
                totalWidth = 0;
                for (int i = 0; i < count; i++)
                {
                    LayoutItem item = items.ItemAt(i);
                    ItemTextBox textBox = item.TextBox;
                    // Entry width is symbol plus text plus padding on both sides; every entry gets
                    // the same rowHeight and the same symbol and marker rectangles.
                    int itemWidth = symbolWidth + textBox.TextWidth() + doublePadding;
                    int textHeight = ((ITextLayout)textBox).Top();
                    item.SetArea(IntRect.FromLTRB(0, 0, itemWidth, rowHeight));
                    item.Marker.Initialize(symbolArea, markerRect);
                    // Text shorter than one line is centred on the symbol's line; taller text
                    // starts at the top padding.
                    int textTop = textHeight < singleLineHeight ? symbolTop + (singleLineHeight - textHeight) / 2 : padding;
                    textBox.SetLeft(textLeft);
                    textBox.SetTop(textTop);
                    stackWidth = Math.Max(stackWidth, itemWidth);
                    totalWidth += itemWidth;
                }
            }

            /// <summary>
            /// Renders only the entries for which visible.뽔(item.Area()) is true, with visible
            /// built from the legend's Width() and BoundsWidth(); entry areas are in the
            /// legend-relative space Draw shifted to.
            /// </summary>
            internal void ApplyBounds(ChartPainter painter)
            {
                헹 visible = IntRect.Empty;
                visible.셳(owner.Width());
                visible.삾(owner.BoundsWidth());
                for (int count = ItemCount(), i = 0; i < count; i++)
                {
                    LayoutItem item = items.ItemAt(i);
                    if (visible.뽔(item.Area()))
                        item.Render(painter);
                }
            }

            /// <summary>
            /// Sets each entry's offset from origin (0,0) according to mode; an empty list is left
            /// as it is.
            /// </summary>
            internal void Arrange(LegendArrangement mode)
            {
                int count = ItemCount();
                if (count == 0)
                    return;
                int originX = 0;
                int originY = 0;
                int left = originX;
                int top = originY;
                switch (mode)
                {
                    // Row places entries side by side, advancing by each entry's own Span();
                    // Column stacks them, advancing by each entry's own Height().
                    case LegendArrangement.Row:
                        for (int chartObjectIndex = 0; chartObjectIndex < count; chartObjectIndex++)
                        {
                            LayoutItem chartObject = items.ItemAt(chartObjectIndex);
                            chartObject.SetOffset(left, top);
                            left += chartObject.Span();
                        }
                        break;
                    case LegendArrangement.Column:
                        for (int chartObjectIndex2 = 0; chartObjectIndex2 < count; chartObjectIndex2++)
                        {
                            LayoutItem chartObject2 = items.ItemAt(chartObjectIndex2);
                            chartObject2.SetOffset(left, top);
                            top += chartObject2.Height();
                        }
                        break;
                    // Grid uses fixed cells of the widest entry width and wraps to a new row of
                    // stackHeight once the next left reaches Width(). Example: Width() 150 and
                    // stackWidth 50 place entries at 0, 50 and 100, then wrap.
                    case LegendArrangement.Grid:
                        {
                            int widthLimit = originX + owner.Width();
                            for (int chartObjectIndex3 = 0; chartObjectIndex3 < count; chartObjectIndex3++)
                            {
                                LayoutItem chartObject3 = items.ItemAt(chartObjectIndex3);
                                chartObject3.SetOffset(left, top);
                                left += stackWidth;
                                if (left >= widthLimit)
                                {
                                    left = originX;
                                    top += stackHeight;
                                }
                            }
                            break;
                        }
                    // Spread: the column count is Width() / stackWidth, at least 1 and at most the
                    // count, and the row count rounds up; each entry is centred in an even cell,
                    // with its top clamped to stay inside BoundsWidth(). Example: Width() 300,
                    // BoundsWidth() 100, stackWidth 80, stackHeight 20, 5 entries: 3 columns, 2
                    // rows, cells 100 by 50, entries at (10,15), (110,15), (210,15), (10,65),
                    // (110,65).
                    case LegendArrangement.Spread:
                        {
                            int spaceWidth = owner.Width();
                            int spaceHeight = owner.BoundsWidth();
                            int perColumnMaxHeightFitted = spaceWidth / stackWidth;
                            perColumnMaxHeightFitted = Math.Max(perColumnMaxHeightFitted, 1);
                            perColumnMaxHeightFitted = Math.Min(count, perColumnMaxHeightFitted);
                            int effectiveRows = count / perColumnMaxHeightFitted;
                            if (count % perColumnMaxHeightFitted > 0)
                                effectiveRows++;
                            int widthPerColumn = spaceWidth / perColumnMaxHeightFitted;
                            int heightPerRow = spaceHeight / effectiveRows;
                            int halfWidthToGrow = (widthPerColumn - stackWidth) / 2;
                            int halfHeightToGrow = (heightPerRow - stackHeight) / 2;
                            int minTop = 0;
                            int maxTop = spaceHeight - stackHeight;
                            int perColumnChartObjectIndex = 0;
                            for (int i = 0; i < count; i++)
                            {
                                LayoutItem chartObject4 = items.ItemAt(i);
                                int itemLeft = left + halfWidthToGrow;
                                int itemTop = top + halfHeightToGrow;
                                itemTop = Math.Min(itemTop, maxTop);
                                itemTop = Math.Max(itemTop, minTop);
                                chartObject4.SetOffset(itemLeft, itemTop);
                                left += widthPerColumn;
                                if (++perColumnChartObjectIndex == perColumnMaxHeightFitted)
                                {
                                    left = originX;
                                    top += heightPerRow;
                                    perColumnChartObjectIndex = 0;
                                }
                            }
                            break;
                        }
                }
            }
        }
    }
}
