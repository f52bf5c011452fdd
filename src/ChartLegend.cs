/*
 * Builds a chart legend in three steps driven by Layout. Entries are loaded from the legend data,
 * one for each item that is not skipped. Each entry's text, symbol and marker are measured into a
 * row geometry that all entries share. The legend box is then sized, and the entries are placed in
 * one of four arrangements. ChartLegend keeps the box and the chosen arrangement, while
 * EntryCollection keeps the measured row height, widest entry and total width. Layout reads those
 * measured values when sizing, and Arrange reads them again together with the legend's Width and
 * Height, so the 裷 phase must run before 詝, and 詝 before 親, for the numbers to be current.
 */
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

/// <summary>
/// Measures and arranges the entries of a chart legend.
/// </summary>
internal class ChartLegend : sg_蕴.aff.afg, sg_鐣
{
	private readonly sg_覦 _chart;
	private readonly ChartLegend.LegendEntry.EntryCollection _entries;
	/// <summary>
	/// Chosen in the 詝 phase of Layout and used in the 親 phase; the 親 phase replaces it with 謐 when
	/// the layout's 馿 check is false.
	/// </summary>
	private sg_跘 _arrangement;
	/// <summary>
	/// Legend box: Width reads 詝 and Height reads 謐. It is replaced by Layout's 詝 phase or by
	/// SetBounds, and Arrange reads it for wrapping and for grid cells.
	/// </summary>
	private sg_緃 _bounds;

	#region Internal Constructor

	internal ChartLegend(sg_覦 chart)
	{
		_chart = chart;
		_entries = new ChartLegend.LegendEntry.EntryCollection(this);
	}

	#endregion

	internal sg_ꪃ LegendData
	{
		get
		{
			return _chart.豶();
		}
	}

	internal sg_覦 Chart
	{
		get
		{
			return _chart;
		}
	}

	internal int Height
	{
		get
		{
			return _bounds.謐();
		}
	}

	internal sg_ᬨ LegendFormat
	{
		get
		{
			return _chart.鍴();
		}
	}

	internal override sg_獆 旽()
	{
		return sg_獆.躏;
	}

	internal int Width
	{
		get
		{
			return _bounds.詝();
		}
	}

	internal void Initialize(ILegend legend)
	{
		// Load clears earlier entries first, so calling this again rebuilds the list instead of
		// appending to it.
		_entries.Load(LegendData.詝(true));
	}

	internal void Layout(sg_鞢 context, sg_躋 phase)
	{
		sg_磞 graphics = context.诃();
		親(graphics, false);
		switch (phase)
		{
			case sg_躋.裷:
				LegendData.詝(true);
				_entries.Measure(context);
				break;

			case sg_躋.親:
				// When 馿 is false, entries go into a grid centred in the legend's current Width
				// and Height instead of the arrangement picked during sizing.
				if (!LegendFormat.鋁().馿())
					_arrangement = sg_跘.謐;
				_entries.Arrange(_arrangement);
				break;

			case sg_躋.詝:
				// Start from an empty box laid out as a single row; the box stays empty when the
				// available area has no positive width or height.
				_bounds = sg_緃.esz;
				_arrangement = sg_跘.裷;
				int count = _entries.Count;
				int entryWidth = _entries.MaxEntryWidth;
				int rowHeight = _entries.RowHeight;
				int availableWidth = context.鍴();
				int availableHeight = context.鋁();
				if (availableWidth > 0 && availableHeight > 0)
				{
					// Vertical stack, one widest entry wide and as many rows as fit, e.g. 8
					// entries with 18-high rows and 100 available height give 100 / 18 = 5 rows,
					// 90 high.
					if (LegendFormat.鈎())
					{
						int fittingRows = availableHeight / rowHeight;
						int rows = System.Math.Min(count, fittingRows);
						_bounds.詝(entryWidth);
						_bounds.謐(rowHeight * rows);
						_arrangement = sg_跘.親;
					}
					else
					{
						int totalWidth = _entries.TotalWidth;
						// Too wide for one row, so wrap into as many columns of the widest entry
						// as fit. E.g. 7 entries 60 wide, 200 by 50 available and 20-high rows
						// give 3 columns; 3 rows are needed but only 2 fit, so the box is 180 by
						// 40.
						if (totalWidth > availableWidth)
						{
							int fittingColumns = availableWidth / entryWidth;
							int columns = System.Math.Min(count, fittingColumns);
							int rows;
							if (columns > 0)
							{
								int neededRows = count / columns;
								if (count % columns > 0)
									neededRows++;
								int fittingRows = availableHeight / rowHeight;
								rows = System.Math.Min(neededRows, fittingRows);
							}
							else
							{
								// An entry wider than the available width fits no column, which
								// leaves a box of zero size.
								rows = 0;
							}
							_bounds.詝(entryWidth * columns);
							_bounds.謐(rowHeight * rows);
							_arrangement = sg_跘.詝;
						}
						else
						{
							// Everything fits, so the box is one row as wide as all entries
							// together and the arrangement stays 裷.
							_bounds.詝(totalWidth);
							_bounds.謐(rowHeight);
						}
					}
				}
				break;
		}
		裷(graphics, false);
	}

	internal void SetBounds(sg_繶 bounds)
	{
		// Lets the caller impose the box that the 謐 grid fills; a later 詝 phase overwrites it.
		_bounds = sg_緃.裷(bounds);
	}

	/// <summary>
	/// A single legend entry with its symbol and text.
	/// </summary>
	internal class LegendEntry
	{
		private readonly ChartLegend.LegendEntry.EntryCollection _owner;
		private readonly ChartLegend.LegendEntry.LegendText _text;
		private readonly ChartLegend.LegendEntry.LegendSymbol _symbol;
		/// <summary>
		/// Source of the entry's text, font and symbol; SetItem derives SymbolKind from it, so the
		/// two always change together.
		/// </summary>
		private sg_ឩ.詝.裷 _item;
		private sg_굏 _symbolKind;
		/// <summary>
		/// Measure sets this from a (0, 0) origin; SetLocation later moves only the position and
		/// keeps the measured size.
		/// </summary>
		private sg_緃 _bounds;

		internal LegendEntry(ChartLegend.LegendEntry.EntryCollection owner)
		{
			_owner = owner;
			_text = new ChartLegend.LegendEntry.LegendText();
			_symbol = new ChartLegend.LegendEntry.LegendSymbol(this);
		}

		internal sg_ឩ.詝.裷 Item
		{
			get
			{
				return _item;
			}
		}

		internal sg_굏 SymbolKind
		{
			get
			{
				return _symbolKind;
			}
		}

		internal int Height
		{
			get
			{
				return _bounds.謐();
			}
		}

		internal int Width
		{
			get
			{
				return _bounds.詝();
			}
		}

		internal void SetItem(sg_ឩ.詝.裷 item)
		{
			_item = item;
			_symbolKind = _item.fqy().躏();
		}

		internal void SetLocation(int x, int y)
		{
			_bounds.裷(x);
			_bounds.親(y);
		}

		internal void SetBounds(sg_緃 bounds)
		{
			_bounds = bounds;
		}

		internal class LegendSymbol
		{
			private readonly ChartLegend.LegendEntry _entry;
			private sg_緃 _area;
			private sg_緃 _markerBounds;

			internal LegendSymbol(ChartLegend.LegendEntry entry)
			{
				_entry = entry;
			}

			/// <summary>
			/// Every entry receives the same symbol area and marker rectangle from Measure, both
			/// computed from the same (0, 0) origin as the entry's own bounds.
			/// </summary>
			internal void SetBounds(sg_緃 area, sg_緃 markerBounds)
			{
				_area = area;
				_markerBounds = markerBounds;
			}
		}

		internal class LegendText : sg_铖
		{
			internal override sg_獆 旽()
			{
				return sg_獆.驲;
			}

			public LegendText()
			{
			}
		}

		internal class EntryCollection
		{
			private readonly ChartLegend _legend;
			private readonly List<ChartLegend.LegendEntry> _entries;
			private bool _hasLineSymbols;
			private int _maxEntryWidth;
			private int _rowHeight;
			private int _totalWidth;

			internal EntryCollection(ChartLegend legend)
			{
				_legend = legend;
				_entries = new List<ChartLegend.LegendEntry>();
			}

			internal int Count
			{
				get
				{
					return _entries.Count;
				}
			}

			internal int RowHeight
			{
				get
				{
					return _rowHeight;
				}
			}

			internal int MaxEntryWidth
			{
				get
				{
					return _maxEntryWidth;
				}
			}

			internal int TotalWidth
			{
				get
				{
					return _totalWidth;
				}
			}

			internal void Load(sg_ឩ.詝.裷.aki items)
			{
				_entries.Clear();
				List<sg_ឩ.詝.裷> list = items.親();
				for (int count = list.Count, i = 0; i < count; i++)
				{
					sg_ឩ.詝.裷 item = list[i];
					// Items whose 親 check is true get no entry, so entry indices need not match
					// item indices.
					if (!item.親())
					{
						ChartLegend.LegendEntry entry = new ChartLegend.LegendEntry(this);
						entry.SetItem(item);
						_entries.Add(entry);
					}
				}
			}

			internal void Measure(sg_鞢 context)
			{
				sg_ᬨ format = _legend.LegendFormat;
				sg_᩵ layout = format.鋁();
				sg_覦 chart = _legend.Chart;
				sg_磞 graphics = context.诃();
				sg_ꀆ textLayout = context.顙();
				sg_砫 converter = context.謐();
				// Reset before the scan so that a value from an earlier measure cannot carry over.
				_hasLineSymbols = false;
				int gap = context.跜();
				int doubleGap = gap * 2;
				int lineHeight = 0;
				int count = Count;

				// First pass: lineHeight becomes the tallest single measured text across all
				// entries. It is used below for the symbol width, the indent and the fallback
				// heights.
				for (int i = 0; i < count; i++)
				{
					ChartLegend.LegendEntry entry = _entries[i];
					sg_ឩ.詝.裷 item = entry.Item;
					IFont font = item.诃().餌();
					string text = item.謐();
					ChartLegend.LegendEntry.LegendText entryText = entry._text;
					entryText.裷(font, text, 0, sg_败.詝 | sg_败.贩);
					entryText.裷(HAlign.Left);
					int measured = (int)graphics.访(entryText);
					lineHeight = System.Math.Max(lineHeight, measured);
					sg_굏 symbolKind = entry.SymbolKind;
					// Only symbol kinds 謐 and 豶 can switch the whole legend to the wider
					// line-style symbol, and one such entry is enough.
					if (symbolKind == sg_굏.謐 || symbolKind == sg_굏.豶)
						_hasLineSymbols |= !item.fqy().迵().閍();
				}

				int symbolWidth;
				// Line-style symbols get a fixed width converted by 豶 from 20. Otherwise the
				// symbol is 75% of the line height, e.g. 16 gives 12.
				if (_hasLineSymbols)
					symbolWidth = converter.豶(20d);
				else
					symbolWidth = lineHeight * 75 / 100;

				int maxTextWidth;
				int maxTextHeight;
				if (layout.馿())
				{
					int availableWidth = context.鍴();
					int availableHeight = context.鋁();
					// The text limit leaves room for the symbol and a gap on each side. With 鈎
					// true an entry may take 36% of the available width, e.g. 400 wide with symbol
					// 12 and gap 4 gives 144 - 12 - 8 = 124. Otherwise it may take the full width
					// but only half the height.
					if (format.鈎())
					{
						maxTextWidth = availableWidth * 36 / 100 - symbolWidth - doubleGap;
						maxTextHeight = availableHeight - doubleGap;
					}
					else
					{
						maxTextWidth = availableWidth - symbolWidth - doubleGap;
						maxTextHeight = availableHeight * 50 / 100 - doubleGap;
					}
				}
				else
				{
					// Without 馿, the limits come from chart bounds for this layout instead of from
					// the available area.
					sg_繶 bounds = chart.裷(layout);
					chart.裷(ref bounds);
					maxTextWidth = (int)bounds.詝() - symbolWidth - doubleGap;
					maxTextHeight = (int)bounds.謐() - doubleGap;
				}
				// Clamped to 1 so that a tiny area still gives text layout positive limits.
				maxTextWidth = System.Math.Max(maxTextWidth, 1);
				maxTextHeight = System.Math.Max(maxTextHeight, 1);

				int textHeight = 0;
				int textLineHeight = 0;
				// Second pass lays out each text inside the limits. textHeight tracks the tallest
				// wrapped text and textLineHeight the tallest average line, e.g. 30 high over 2
				// lines gives 15.
				for (int i = 0; i < count; i++)
				{
					ChartLegend.LegendEntry.LegendText entryText = _entries[i]._text;
					entryText.裷(graphics, textLayout, (float)maxTextWidth, (float)maxTextHeight);
					int height = entryText.ꙕ();
					int lines = entryText.齗();
					int heightPerLine;
					if (lines > 0)
						heightPerLine = height / lines;
					else
						heightPerLine = 0;
					textHeight = System.Math.Max(textHeight, height);
					textLineHeight = System.Math.Max(textLineHeight, heightPerLine);
				}
				// No text produced any height, so fall back to the single-line measure from the
				// first pass.
				if (textHeight == 0)
				{
					textHeight = lineHeight;
					textLineHeight = lineHeight;
				}

				int left = 0;
				int top = 0;
				// Every row gets this height: the tallest text plus one gap above and one below.
				int rowHeight = textHeight + doubleGap;
				int bottom = top + rowHeight;
				int symbolAreaHeight = textLineHeight;
				// The indent is 10% of lineHeight. It shifts the symbol right and is subtracted
				// again for textLeft, so text starts at gap plus symbol width.
				int indent = lineHeight * 10 / 100;
				int symbolLeft = left + gap + indent;
				int symbolTop = top + gap;
				int symbolRight = symbolLeft + symbolWidth;
				int symbolBottom = symbolTop + symbolAreaHeight;
				sg_緃 symbolArea = sg_緃.裷(symbolLeft, symbolTop, symbolRight, symbolBottom);

				int markerX, markerY, markerWidth, markerHeight;
				// Line symbols get a strip the full symbol width and 45% of the area high, centred
				// vertically. Other symbols get a square 60% of the symbol width, e.g. width 12
				// gives 7 placed at offset (12 - 7) / 2 + 1 = 3. The +1 shifts the marker down,
				// and also right for squares.
				if (_hasLineSymbols)
				{
					markerHeight = symbolAreaHeight * 45 / 100;
					markerY = symbolTop + (symbolAreaHeight - markerHeight) / 2 + 1;
					markerX = symbolLeft;
					markerWidth = symbolWidth;
				}
				else
				{
					markerWidth = markerHeight = symbolWidth * 60 / 100;
					markerX = symbolLeft + (symbolWidth - markerWidth) / 2 + 1;
					markerY = symbolTop + (symbolAreaHeight - markerHeight) / 2 + 1;
				}
				sg_緃 markerBounds = new sg_緃(markerX, markerY, markerWidth, markerHeight);
				int textLeft = symbolRight - indent;

				_maxEntryWidth = 0;
				_rowHeight = rowHeight;
				_totalWidth = 0;
				for (int i = 0; i < count; i++)
				{
					ChartLegend.LegendEntry entry = _entries[i];
					ChartLegend.LegendEntry.LegendText entryText = entry._text;
					ChartLegend.LegendEntry.LegendSymbol symbol = entry._symbol;
					int textWidth = entryText.eth();
					int height = entryText.ꙕ();
					// Entry width is symbol width plus the entry's own text width plus two gaps;
					// MaxEntryWidth and TotalWidth feed Layout's sizing.
					int entryWidth = symbolWidth + textWidth + doubleGap;
					int right = left + entryWidth;
					entry.SetBounds(sg_緃.裷(left, top, right, bottom));
					symbol.SetBounds(symbolArea, markerBounds);
					int textTop = top + gap;
					// Text shorter than the symbol area is centred against it; taller text starts
					// one gap below the row top.
					if (height < symbolAreaHeight)
						textTop = symbolTop + (symbolAreaHeight - height) / 2;
					((sg_缩)entryText).豶(textLeft);
					((sg_缩)entryText).贩(textTop);
					_maxEntryWidth = System.Math.Max(_maxEntryWidth, entryWidth);
					_totalWidth += entryWidth;
				}
			}

			internal void Arrange(sg_跘 arrangement)
			{
				int count = Count;
				// With no entries there is nothing to place, and this also keeps the grid case
				// from dividing by a column count of zero.
				if (count == 0)
					return;

				int originX = 0;
				int originY = 0;
				int x = originX;
				int y = originY;
				switch (arrangement)
				{
					// 裷 places one row, with each entry starting right after the previous entry's
					// own width.
					case sg_跘.裷:
						for (int i = 0; i < count; i++)
						{
							ChartLegend.LegendEntry entry = _entries[i];
							entry.SetLocation(x, y);
							x += entry.Width;
						}
						return;

					// 親 places one column, stacking entries by each entry's own height.
					case sg_跘.親:
						for (int i = 0; i < count; i++)
						{
							ChartLegend.LegendEntry entry = _entries[i];
							entry.SetLocation(x, y);
							y += entry.Height;
						}
						return;

					// 詝 uses uniform columns as wide as the widest entry and wraps once x reaches
					// the legend width, e.g. a width of 180 with widest entry 60 wraps after every
					// third entry.
					case sg_跘.詝:
					{
						int limit = originX + _legend.Width;
						for (int i = 0; i < count; i++)
						{
							_entries[i].SetLocation(x, y);
							x += _maxEntryWidth;
							if (x >= limit)
							{
								x = originX;
								y += _rowHeight;
							}
						}
						return;
					}

					// 謐 fills the legend box with a grid and centres each entry in its cell. E.g.
					// 300 by 100 with widest entry 80, row 20 and 5 entries gives 3 columns, 2
					// rows, 100 by 50 cells and offsets of 10 and 15. The column count is at least
					// 1 and at most count.
					case sg_跘.謐:
					{
						int width = _legend.Width;
						int height = _legend.Height;
						int columns = width / _maxEntryWidth;
						columns = System.Math.Max(columns, 1);
						columns = System.Math.Min(count, columns);
						int rows = count / columns;
						if (count % columns > 0)
							rows++;
						int cellWidth = width / columns;
						int cellHeight = height / rows;
						int offsetX = (cellWidth - _maxEntryWidth) / 2;
						int offsetY = (cellHeight - _rowHeight) / 2;
						int minY = 0;
						int maxY = height - _rowHeight;
						int column = 0;
						for (int i = 0; i < count; i++)
						{
							ChartLegend.LegendEntry entry = _entries[i];
							int entryX = x + offsetX;
							int entryY = y + offsetY;
							// Keep each entry vertically inside the box, between 0 and height
							// minus one row.
							entryY = System.Math.Min(entryY, maxY);
							entryY = System.Math.Max(entryY, minY);
							entry.SetLocation(entryX, entryY);
							x += cellWidth;
							if (++column == columns)
							{
								x = originX;
								y += cellHeight;
								column = 0;
							}
						}
						return;
					}

					default:
						return;
				}
			}
		}
	}
}
