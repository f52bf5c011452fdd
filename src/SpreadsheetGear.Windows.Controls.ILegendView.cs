/// <summary>
/// Sizes, positions and draws a chart legend for its owner sg_쯹, which supplies the ILegend and its
/// settings. The nested zr list holds one zo entry per shown item, and each entry owns a text label
/// (zq) and a swatch (zp). 븹(ILegend) rebuilds that list, and 븹(context, phase) then works in
/// steps. Phase 븹 measures every entry, phase 빏 fits the legend size to the context area and picks
/// an arrangement, and phase 비 places the entries with that arrangement. Measuring must come first,
/// because sizing and placing read the entry width, entry height and total width it stores.
/// 븹(context) draws the background, the entries and the outline.
/// </summary>
internal class sg_쳫 : sg_쬨.t.yf, sg_쳊
{
	internal override sg_쥏 UIElementType
	{
		get { return sg_쥏.뺑; }
	}

	/// <summary>
	/// The entry list is created here so the accessors below always have one; it stays empty until
	/// 븹(ILegend) fills it.
	/// </summary>
	internal sg_쳫(sg_쯹 owner)
	{
		this.owner = owner;
		this.entryList = new sg_쳫.zo.zr(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쾶 뻞()
	{
		return this.owner.뾎();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쯹 뻓()
	{
		return this.owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쳫.zo.zr 뺽()
	{
		return this.entryList;
	}

	/// <summary>
	/// The getters 뺲, 빏, 비 and 븹 read the legend bounds set by 븹(sg_쪎) or phase 빏. The list uses 빏
	/// and 뺲 as the legend's width and height when placing and drawing entries.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int 뺲()
	{
		return this.bounds.빰();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Charts.ILegend 빰()
	{
		return this.owner.뼕();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_튢 빥()
	{
		return this.owner.뼊();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쪃 빚()
	{
		return this.bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 빏()
	{
		return this.bounds.빻();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 비()
	{
		return this.bounds.뺑();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 븹()
	{
		return this.bounds.뺆();
	}

	/// <summary>
	/// Discards all current entries and rebuilds them from 뻞().빻(true); phase 븹 measures them
	/// afterwards, so this runs first.
	/// </summary>
	internal void 븹(SpreadsheetGear.Charts.ILegend legend)
	{
		this.entryList.븹(this.뻞().빻(true));
	}

	internal void 븹(sg_촁 context, sg_챧 phase)
	{
        sg_짞 graphics;

		graphics = context.뿛();
		// Every phase runs between the base calls 븹(graphics, false) and 비(graphics, false), which
		// stay paired.
		this.븹(graphics, false);

		switch (phase)
		{
            case sg_챧.븹:
                this.뻞().빻(true);
                // Measures labels and swatches, storing the shared entry height, the widest entry
                // width and the summed width that phases 빏 and 비 read.
                this.entryList.비(context);
                break;
            case sg_챧.비:
                // When the test on the legend position returns false, the arrangement chosen in
                // phase 빏 is replaced by the centred grid 빚.
                if (!this.빥().뺆().뽗()) this.arrangement = sg_챜.빚;
                this.entryList.븹(this.arrangement);
                break;
            case sg_챧.빏:
                // Starts from empty bounds and the single-row arrangement 븹; both stay so when the
                // area is not positive in both directions.
                this.bounds = sg_쪃.emz;
                this.arrangement = sg_챜.븹;
                {
                    int entryCount, visibleEntries, entryHeight, entryWidth, area_width, area_height;
                    entryCount = this.entryList.빥();
                    entryWidth = this.entryList.빏();
                    entryHeight = this.entryList.빚();
                    area_width = context.뼠();
                    area_height = context.뼫();
                    if (area_width > 0 && area_height > 0)
                    {
                        // Column layout, one entry wide with as many rows as fit. For example, an
                        // area height of 100, an entry height of 24 and 5 entries give 4 rows and
                        // a height of 96.
                        if (this.빥().뺑()) {
                            int rows = area_height / entryHeight;
                            visibleEntries = System.Math.Min(entryCount, rows);
                            this.bounds.빚(entryWidth);
                            this.bounds.빏(entryHeight * visibleEntries);
                            this.arrangement = sg_챜.비;
                        }
                        else {
                            int columns = this.entryList.비();
                            // columns holds the summed width of all entries in one row; when that
                            // exceeds the area width, entries wrap into fixed cells. For example,
                            // 7 entries of width 50 (350 in all) in a 160 by 60 area with an entry
                            // height of 24 give 3 per row and ceil(7/3) = 3 rows. The rows are
                            // capped at 60/24 = 2, so the bounds are 150 by 48.
                            if(columns > area_width) {
                                int columns_ = area_width / entryWidth;
                                visibleEntries = System.Math.Min(entryCount, columns_);
                                int rows;
                                if(visibleEntries > 0) {
                                    rows = entryCount / visibleEntries;
                                    if(entryCount % visibleEntries > 0) rows += 1;
                                    int rows2 = area_height / entryHeight;
                                    rows = System.Math.Min(rows, rows2);
                                } else rows = 0;
                                // When not even one entry fits across, rows is 0 and so is the
                                // height.
                                this.bounds.빚(entryWidth * visibleEntries);
                                this.bounds.빏(entryHeight * rows);
                                this.arrangement = sg_챜.빏;
                            } else {
                                // Everything fits in one row: the bounds are the total width by
                                // one entry height, and the arrangement stays 븹.
                                this.bounds.빚(columns);
                                this.bounds.빏(entryHeight);
                            }
                        }
                    }
                }
                break;
		}

        this.비(graphics, false);
	}

    internal void 븹(sg_촁 context)
    {
		// Draws nothing unless the legend has a positive width and height.
		if (this.빏() > 0 && this.뺲() > 0)
		{
            sg_짞 graphics = null;
            SpreadsheetGear.Charts.IChartFormat chartFormat = null;

            bool clipping = context.뾤();
            // Background and outline are drawn only when context.뾤() is true. Keep this order:
            // fill, base call, RemoveUIElements, context.뺑(), entries, context.빰(), base call,
            // outline.
            if (clipping)
            {
                graphics = context.뿛();
                chartFormat = this.빰().Format;
				sg_졾 fill;

				fill = context.븹(chartFormat, this.bounds, false);
                graphics.Rectangle(fill, this.bounds);
                this.븹(graphics, true);
                graphics.RemoveUIElements();
                context.뺑();
            }
			// Entry positions are relative to the legend's corner. The context is shifted by the
			// legend offset before the entries are drawn and shifted back by the same amounts
			// after, so the two shifts must stay paired.
			context.븹(this.비(), this.븹());
			this.entryList.븹(context);
			context.븹(-this.비(), -this.븹());

            if (clipping)
            {
                context.빰();
                this.비(graphics, true);
				sg_쩗 line;

				line = context.븹(chartFormat);
                graphics.Rectangle(line, this.bounds);
            }
		}
	}

    internal void 븹(sg_쪎 area)
    {
        this.bounds = sg_쪃.븹(area);
    }

    [System.Runtime.CompilerServices.SpecialName]
    sg_퇲 sg_쳊.비()
    {
        return sg_퇲.뻩;
    }

    /// <summary>
    /// Hit test for the legend, delegated to bounds.
    /// </summary>
    bool sg_쳊.비(int x, int y)
    {
        return this.bounds.빏(x, y);
    }

	private readonly sg_쯹 owner;

	private readonly sg_쳫.zo.zr entryList;

	/// <summary>
	/// Arrangement chosen in phase 빏, possibly replaced in phase 비, and passed to the list when
	/// placing entries.
	/// </summary>
	private sg_챜 arrangement;

	/// <summary>
	/// Legend rectangle; phase 빏 sets its size, and 븹(sg_쪎) replaces it whole.
	/// </summary>
	private sg_쪃 bounds;

    /// <summary>
    /// One legend item: the source item, its cached swatch kind, its bounds inside the legend, and
    /// the label and swatch it positions.
    /// </summary>
    internal class zo
    {
        internal zo(sg_쳫.zo.zr owner)
        {
            this.owner = owner;
            this.label = new sg_쳫.zo.zq();
            this.swatch = new sg_쳫.zo.zp(this);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal sg_퉫.빏.븹 빻()
        {
            return this.entry;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal sg_쿢 빰()
        {
            return this.swatchKind;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int 빥()
        {
            return this.bounds.빰();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal sg_쪃 빚()
        {
            return this.bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int 빏()
        {
            return this.bounds.빻();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int 비()
        {
            return this.bounds.뺑();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int 븹()
        {
            return this.bounds.뺆();
        }

        internal void 븹(sg_퉫.빏.븹 entry)
        {
            this.entry = entry;
            // Caches the swatch kind when the item is attached; measuring and drawing read this
            // cached value.
            this.swatchKind = this.entry.빰().뻞();
        }

        internal void 븹(sg_촁 context)
        {
            // The label and swatch keep layout relative to the entry. Both are shifted by the
            // entry position before drawing and shifted back by the negated amounts afterwards; if
            // the two shifts differ, later draws drift.
            this.label.죡(this.비(), this.븹());
            this.swatch.븹(this.비(), this.븹());

            // Only mode 첈.비 draws; any other value leaves the entry undrawn, though the shifts
            // still happen.
            switch (context.뻴())
            {
	            case sg_첈.비:
					{
						sg_짞 graphics;
						sg_켑 measure;

						graphics = context.뿛();
						measure = context.뺲();
						this.label.비(graphics, measure);
						this.swatch.븹(context);
					}
					break;
	            case sg_첈.빏:
		            break;
            }

            this.label.죡(-this.비(), -this.븹());
            this.swatch.븹(-this.비(), -this.븹());
        }

        /// <summary>
        /// Called by the arrangement pass with the running x and y.
        /// </summary>
        internal void 븹(int x, int y)
        {
            this.bounds.빰(x);
            this.bounds.빥(y);
        }

        internal void 븹(sg_쪃 bounds)
        {
            this.bounds = bounds;
        }

        private readonly sg_쳫.zo.zr owner;

        private readonly sg_쳫.zo.zq label;

        private readonly sg_쳫.zo.zp swatch;

        private sg_퉫.빏.븹 entry;

        private sg_쿢 swatchKind;

        private sg_쪃 bounds;

        /// <summary>
        /// Draws an entry's swatch inside swatchBounds: a line for the line kinds, with a marker
        /// for kind 빚, and otherwise an outlined filled box.
        /// </summary>
        internal class zp
        {
            internal zp(sg_쳫.zo owner)
            {
                this.owner = owner;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_퉫.빏.븹 븹()
            {
                return this.owner.빻();
            }

            /// <summary>
            /// Moves both rectangles together so they stay aligned with the label while the entry
            /// is shifted.
            /// </summary>
            internal void 븹(int dx, int dy)
            {
                this.cellBounds.븹(dx, dy);
                this.swatchBounds.븹(dx, dy);
            }

            internal void 븹(sg_촁 context)
            {
                switch (context.뻴())
                {
	                case sg_첈.비:
	                    sg_짞 graphics;
	                    sg_퉠 seriesFormat;
	                    SpreadsheetGear.Charts.IChartFormat chartFormat;
	                    sg_쿢 kind;
	
						graphics = context.뿛();
						seriesFormat = this.븹().빰();
						chartFormat = seriesFormat.뻈();
						kind = this.owner.빰();
	                    if (kind == sg_쿢.빚 || kind == sg_쿢.빰)
	                    {
						    sg_쩗 line;

						    line = context.븹(chartFormat.Line, 1.5f, sg_퍳.빏, sg_퍾.븹);
	                        int _left = this.swatchBounds.뺑();
	                        int _right = this.swatchBounds.빚();
	                        int _top_bottom = (this.swatchBounds.뺆() + this.swatchBounds.비()) / 2;
	                        graphics.Line(line, _left, _top_bottom, _right, _top_bottom);
	                        if (kind == sg_쿢.빚)
	                        {
								sg_퉠.aer markerFormat;
								SpreadsheetGear.Charts.MarkerStyle markerStyle;

								markerFormat = seriesFormat.뺽();
								markerStyle = markerFormat.뻓();
								// A zero marker style draws no marker. Otherwise a marker is
								// centred on the line, sized by the smaller of swatchBounds.빰()
								// and context.뽗().
								if (markerStyle != 0)
								{
								    int _x;
								    int _size;

								    _x = (this.swatchBounds.뺑() + this.swatchBounds.빚()) / 2;
								    _size = System.Math.Min(this.swatchBounds.빰(), context.뽗());
								    sg_쳶 marker;

								    // evt is copied into a local because sg_쳶 is a struct, so
								    // filling the copy leaves the shared static value unchanged;
								    // point index 0 and flags 븹 are used.
								    marker = sg_쳶.evt;
								    marker.븹(_x, _top_bottom, _size, markerStyle, 0, sg_챲.븹);
								    SpreadsheetGear.Charts.IChartFormat markerChartFormat;
								    sg_졾 markerFill;
								    sg_쩗 markerLine;

								    markerChartFormat = markerFormat.뼕();
								    markerFill = context.븹(markerChartFormat.Fill, marker.뺆(), false, false, false, true);
								    markerLine = context.븹(markerChartFormat.Line, 2, sg_퍳.빏, sg_퍾.븹);
								    marker.븹(graphics, markerFill, markerLine);
								}
	                        }
	                    }
	                    else
	                    {
						    sg_졾 fill;
						    sg_쩗 outline;

						    // Other kinds fill swatchBounds with the series format and outline it
						    // with a line of width 2.
						    fill = context.븹(chartFormat, this.swatchBounds, true);
						    outline = context.븹(chartFormat.Line, 2, sg_퍳.빏, sg_퍾.븹);
						    graphics.Rectangle(fill, outline, this.swatchBounds);
	                    }
	                    break;
	                case sg_첈.빏:
						break;
                }
            }

            /// <summary>
            /// Set during measuring; every entry receives the same two rectangles, since all
            /// entries are laid out at the same local origin.
            /// </summary>
            internal void 븹(sg_쪃 cellBounds, sg_쪃 swatchBounds)
            {
                this.cellBounds = cellBounds;
                this.swatchBounds = swatchBounds;
            }

            private readonly sg_쳫.zo owner;

            private sg_쪃 cellBounds;

            private sg_쪃 swatchBounds;
        }

        /// <summary>
        /// Text label of an entry; it differs from sg_쳕 only in its element type and the value 웽
        /// returns.
        /// </summary>
        internal class zq : sg_쳕
        {
            internal override sg_쥏 UIElementType
            {
                get { return sg_쥏.뽌; }
            }

            [System.Runtime.CompilerServices.SpecialName]
            protected override sg_퇲 웽()
            {
                return sg_퇲.뻴;
            }
        }

        /// <summary>
        /// Owns the entries in item order and the layout figures they share: 비 measures them,
        /// 븹(sg_챜) places them, and 븹(context) draws them.
        /// </summary>
        internal class zr
        {
            internal zr(sg_쳫 view)
            {
                this.view = view;
                this.entries = new sg_쌉<sg_쳫.zo>();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal int 빥()
            {
                return this.entries.빰();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal int 빚()
            {
                return this.entryHeight;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal int 빏()
            {
                return this.entryWidth;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal int 비()
            {
                return this.totalWidth;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool 븹()
            {
                return this.hasLineSwatch;
            }

            internal void 븹(sg_퉫.빏.븹.afa source)
            {
                sg_쌉<sg_퉫.빏.븹> items;

                // Clears before refilling, so repeated calls never pile up entries; items for
                // which 빥() is true get no entry.
                this.entries.빚();
                items = source.비();

                for (int j = 0; j < items.빰(); j++)
                {
                    sg_퉫.빏.븹 item = items[j];
                
                    if (!item.빥())
                    {
                        sg_쳫.zo entry = new sg_쳫.zo(this);

                        entry.븹(item);
                        this.entries.빚(entry);
                    }
                }
            }

            internal void 비(sg_촁 context)
            {
                sg_튢 legendInfo;
                sg_튗 position;
                sg_쯹 chart;
                sg_짞 graphics;
                sg_켑 measure;
                sg_즽 units;

                legendInfo = this.view.빥();
                position = legendInfo.뺆();
                chart = this.view.뻓();
                graphics = context.뿛();
                measure = context.뺲();
                units = context.뿦();
                // hasLineSwatch is worked out afresh on each measure.
                this.hasLineSwatch = false;

                int padding;

                padding = context.뽸();

                int doublePadding;

                doublePadding = padding * 2;

                int lineSpacing;

                lineSpacing = 0;

                int count;

                count = this.빥();

                // First pass: gives each label its font, text and left alignment, and keeps the
                // largest font line spacing.
                for (int j = 0; j < count; j++)
                {
                    sg_쳫.zo entry;
                    sg_퉫.빏.븹 item;

                    entry = this.entries[j];
                    item = entry.빻();

                    SpreadsheetGear.IFont font;

                    font = item.fyf().뽌();

                    string text;

                    text = item.비();

                    sg_쳫.zo.zq label;

                    label = entry.label;
                    label.븹(font, text, 0, sg_챑.빏 | sg_챑.빻);
                    ((sg_쬒)label).븹(SpreadsheetGear.HAlign.Left);

                    int spacing;

                    spacing = (int)graphics.GetFontLineSpacing(label);
                    lineSpacing = System.Math.Max(lineSpacing, spacing);
                    sg_쿢 kind;

                    kind = entry.빰();

                    if (kind == sg_쿢.빚 || kind == sg_쿢.빰)
                    {
                        // Any line-kind entry for which item.빰().뻈().뼠() is false switches the
                        // whole legend to the line swatch layout.
                        this.hasLineSwatch |= !item.빰().뻈().뼠();
                    }
                }

                int swatchWidth;

                // Line swatches are 20 units wide via units.비; otherwise the swatch is 75% of the
                // line spacing, so 16 gives 12.
                if (this.hasLineSwatch)
                {
                    swatchWidth = units.비(20d);
                }
                else
                {
                    swatchWidth = lineSpacing * 75 / 100;
                }

                int w;
                int h;

                // Wrap box for the labels, less the swatch and both paddings. When position.뽗()
                // holds it comes from the context area: 36% of the width by the full height when
                // legendInfo.뺑() is true (width 500, swatch 12, padding 3 give 180 - 12 - 6 =
                // 162), else the full width by half the height. Otherwise it is the chart area for
                // that position, adjusted by chart.븹(ref area).
                if (position.뽗())
                {
                    int areaWidth;

                    areaWidth = context.뼠();

                    int areaHeight;

                    areaHeight = context.뼫();

                    if (legendInfo.뺑())
                    {
                        w = areaWidth * 36 / 100 - swatchWidth - doublePadding;
                        h = areaHeight - doublePadding;
                    }
                    else
                    {
                        w = areaWidth - swatchWidth - doublePadding;
                        h = areaHeight * 50 / 100 - doublePadding;
                    }
                }
                else
                {
                    sg_쪎 area;

                    area = chart.븹(position);
                    chart.븹(ref area);
                    w = (int)area.빰() - swatchWidth - doublePadding;
                    h = (int)area.빥() - doublePadding;
                }

                // Clamped to at least 1, so the label layout below always gets a positive box even
                // in a tiny area.
                w = System.Math.Max(w, 1);
                h = System.Math.Max(h, 1);

                int maxTextHeight;
                int maxLineHeight;

                maxTextHeight = 0;
                maxLineHeight = 0;

                // Second pass: lays out each label in the w by h box and records the tallest text
                // and the tallest single line, which is the text height over the line count, or 0
                // with no lines.
                for (int j = 0; j < count; j++)
                {
                    sg_쳫.zo.zq label;

                    label = this.entries[j].label;
                    label.븹(graphics, measure, (float)w, (float)h);

                    int textHeight;
                    int lines;

                    textHeight = ((sg_쪤)label).뺽();
                    lines = label.뼊();

                    int lineHeight;

                    if (lines > 0)
                    {
                        lineHeight = textHeight / lines;
                    }
                    else
                    {
                        lineHeight = 0;
                    }

                    maxTextHeight = System.Math.Max(maxTextHeight, textHeight);
                    maxLineHeight = System.Math.Max(maxLineHeight, lineHeight);
                }

                // When every label measures zero height, the line spacing stands in for both
                // figures so rows still get a height.
                if (maxTextHeight == 0)
                {
                    maxTextHeight = lineSpacing;
                    maxLineHeight = lineSpacing;
                }

                int left;
                int top;

                left = 0;
                top = 0;

                int rowHeight;

                // All entries share this row height: the tallest text plus padding above and
                // below.
                rowHeight = maxTextHeight + doublePadding;

                int bottom;

                bottom = top + rowHeight;

                int textLineHeight;

                textLineHeight = maxLineHeight;

                int gap;

                // The gap is 10% of the line spacing in integer maths, so 20 gives 2. The swatch
                // starts padding plus gap from the left, and text starts one gap before the
                // swatch's right edge. With padding 3 and swatch width 15, the swatch spans 5 to
                // 20 and text starts at 18.
                gap = lineSpacing * 10 / 100;

                int swatchLeft;

                swatchLeft = left + padding + gap;

                int swatchTop;

                swatchTop = top + padding;

                int swatchRight;

                swatchRight = swatchLeft + swatchWidth;

                int swatchBottom;

                swatchBottom = swatchTop + textLineHeight;

				sg_쪃 swatchCell;
				swatchCell = sg_쪃.븹(swatchLeft, swatchTop, swatchRight, swatchBottom);

                int markX;
                int markY;
                int markWidth;
                int markHeight;
				sg_쪃 swatchBounds;
				// Line swatches get a mark as wide as the swatch and 45% of the text line height
				// tall; otherwise the mark is a square 60% of the swatch width. Both are centred
				// in the cell and moved 1 down, and the square also 1 right: a swatch width of 15
				// gives a 9-wide square at x 5 + 3 + 1 = 9.
				if (this.hasLineSwatch)
                {
                    markHeight = textLineHeight * 45 / 100;
                    markY = swatchTop + (textLineHeight - markHeight) / 2 + 1;
                    markX = swatchLeft;
                    markWidth = swatchWidth;
                }
                else
                {
                    markHeight = markWidth = swatchWidth * 60 / 100;
                    markX = swatchLeft + (swatchWidth - markWidth) / 2 + 1;
                    markY = swatchTop + (textLineHeight - markHeight) / 2 + 1;
                }

                swatchBounds = new sg_쪃(markX, markY, markWidth, markHeight);

                int textLeft;
                textLeft = swatchRight - gap;

                this.entryWidth = 0;
                this.entryHeight = rowHeight;
                this.totalWidth = 0;

                // Third pass: gives each entry bounds at the common origin, as wide as the swatch
                // plus its text plus both paddings, and places its text; arrangement moves the
                // entries later.
                for (int j = 0; j < count; j++)
                {
                    sg_쳫.zo entry;
                    sg_쳫.zo.zq label;
                    sg_쳫.zo.zp swatch;
                    int textWidth;
                    int textHeight;
                    int width;
                    int right;
					sg_쪃 entryBounds;

                    entry = this.entries[j];
                    label = entry.label;
                    swatch = entry.swatch;
                    textWidth = ((sg_쪤)label).빏();
                    textHeight = ((sg_쪤)label).뺽();
                    width = swatchWidth + textWidth + doublePadding;
                    
                    right = left + width;
                    entryBounds = sg_쪃.븹(left, top, right, bottom);

                    entry.븹(entryBounds);
                    swatch.븹(swatchCell, swatchBounds);
                    
                    int textTop;
                    
                    textTop = top + padding;

                    // Text shorter than one line is centred on the swatch line instead of sitting
                    // at the top padding.
                    if (textHeight < textLineHeight)
                    {
                        textTop = swatchTop + (textLineHeight - textHeight) / 2;
                    }

                    ((sg_쪤)label).비(textLeft);
                    ((sg_쪤)label).븹(textTop);
                    // entryWidth ends as the widest entry, and totalWidth as the single-row width
                    // read in phase 빏.
                    this.entryWidth = System.Math.Max(this.entryWidth, width);
                    this.totalWidth += width;
                }
            }

            internal void 븹(sg_촁 context)
            {
                sg_쪃 visible;

                // Visible rectangle at the origin with the legend's width and height; only entries
                // whose bounds visible.븹 accepts are drawn.
                visible = sg_쪃.emz;
                visible.빚(this.view.빏());
                visible.빏(this.view.뺲());

                int count;

                count = this.빥();

                for (int j = 0; j < count; j++)
                {
                    sg_쳫.zo entry;
                    
                    entry = this.entries[j];
                    
                    if (visible.븹(entry.빚()))
                    {
                        entry.븹(context);
                    }
                }
            }

            internal void 븹(sg_챜 arrangement)
            {
                int count;

                count = this.빥();

                // With no entries nothing is placed, which also keeps the grid case from dividing
                // by a zero column count.
                if (count == 0)
                {
                    return;
                }

                int originX;
                int originY;

                originX = 0;
                originY = 0;

                int x;
                int y;

                x = originX;
                y = originY;

                switch (arrangement)
                {
                    // Single row: each entry starts where the previous one ends, using its own
                    // width.
                    case sg_챜.븹:
                        {
                            for (int j = 0; j < count; j++)
                            {
                                sg_쳫.zo entry;

                                entry = this.entries[j];
                                entry.븹(x, y);
                                x += entry.빏();
                            }
                        } break;

                    // Single column: y advances by each entry's own height.
                    case sg_챜.비:
                        {
                            for (int j = 0; j < count; j++)
                            {
                                sg_쳫.zo entry;

                                entry = this.entries[j];
                                entry.븹(x, y);
                                y += entry.빥();
                            }
                        } break;

                    // Fixed cells of entryWidth, wrapping when x reaches the legend width. A width
                    // of 150 and an entry width of 50 place entries at x 0, 50 and 100, then at 0
                    // on the next row.
                    case sg_챜.빏:
                        {
                            int limitX;

                            limitX = originX + this.view.빏();

                            for (int j = 0; j < count; j++)
                            {
                                this.entries[j].븹(x, y);
                                x += this.entryWidth;
                                if (x >= limitX)
                                {
                                    x = originX;
                                    y += this.entryHeight;
                                }
                            }
                        } break;

                    // Centred grid: the legend is split into equal cells and each entry is centred
                    // in its cell. A width of 300, a height of 100, 80 by 20 entries and 5 entries
                    // give 3 columns, 2 rows, 100 by 50 cells and offsets of 10 and 15. The
                    // positions are then (10,15), (110,15), (210,15), (10,65) and (110,65).
                    case sg_챜.빚:
                        {
                            int availableWidth;

                            availableWidth = this.view.빏();

                            int availableHeight;

                            availableHeight = this.view.뺲();

                            int columns;

                            columns = availableWidth / this.entryWidth;
                            columns = System.Math.Max(columns, 1);
                            columns = System.Math.Min(count, columns);

                            int rows;

                            rows = count / columns;

                            if (count % columns > 0)
                            {
                                rows++;
                            }

                            int cellWidth;
                            int cellHeight;

                            cellWidth = availableWidth / columns;
                            cellHeight = availableHeight / rows;

                            int offsetX;
                            int offsetY;

                            offsetX = (cellWidth - this.entryWidth) / 2;
                            offsetY = (cellHeight - this.entryHeight) / 2;

                            int minY;
                            int maxY;
                            int column;

                            minY = 0;
                            maxY = availableHeight - this.entryHeight;
                            column = 0;

                            for (int j = 0; j < count; j++)
                            {
                                sg_쳫.zo entry;
                                int _x;
                                int _y;

                                entry = this.entries[j];

                                _x = x + offsetX;
                                _y = y + offsetY;

                                // Keeps entries vertically inside the legend when cells are
                                // shorter than an entry.
                                _y = System.Math.Min(_y, maxY);
                                _y = System.Math.Max(_y, minY);

                                entry.븹(_x, _y);

                                x += cellWidth;

                                if ((++column) == columns)
                                {
                                    x = originX;
                                    y += cellHeight;
                                    column = 0;
                                }
                            }
                        } break;
                }
            }

            private readonly sg_쳫 view;

            private readonly sg_쌉<sg_쳫.zo> entries;

            /// <summary>
            /// True when at least one line-kind entry needs the line swatch layout; set in 비 and
            /// read through 븹().
            /// </summary>
            private bool hasLineSwatch;

            /// <summary>
            /// Widest entry, used as the cell width by the wrapping and grid arrangements.
            /// </summary>
            private int entryWidth;

            /// <summary>
            /// Row height shared by all entries, from the last measure.
            /// </summary>
            private int entryHeight;

            /// <summary>
            /// Sum of all entry widths, compared with the area width in phase 빏.
            /// </summary>
            private int totalWidth;
        }
    }
}
