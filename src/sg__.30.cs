/*
 * Lays out and paints the row header band, the column header band and their corner cell for the
 * grid of an sg_칖, using the origin and band sizes set through 븹(int, int, int, int). PaintHeaders
 * first calls 빥(RenderContext), which rebuilds the header elements from the owner's visible rows
 * and columns whenever owner.뽌().뼕() is true. Paint and the selection pass 빚 then draw from those
 * headers. When graphics.뺲() is true, headers are kept as sg_쵎 recordings written through a shared
 * sg_켑 instead of live sg_춼 elements, and 븹(bool) swaps the collections between these two forms.
 */
using SpreadsheetGear;

internal class sg_췾 : sg_쬨.t
{
	internal sg_췾(sg_칖 owner)
	{
		this.owner = owner;
	}

	internal sg_췾.aav 뽌()
	{
		return columnHeaders;
	}

	internal sg_췾.aav 뽁()
	{
		return rowHeaders;
	}

	/// <summary>
	/// Bottom edge of the column header band: top 0 with columnHeaderHeight 20 gives 20.
	/// </summary>
	internal int 뼶()
	{
		return top + columnHeaderHeight;
	}

	internal int 뼫()
	{
		return columnHeaderHeight;
	}

	internal int 뼠()
	{
		return this.븹().쀳();
	}

	internal bool 뼕()
	{
		return columnHeaderHeight > 0;
	}

	internal int 뼊()
	{
		return top;
	}

	/// <summary>
	/// Adds the owner's 비() offset to top; 뺲 does the same horizontally with owner.빏().
	/// </summary>
	internal int 뻿()
	{
		return this.owner.비() + top;
	}

	internal int 뻴()
	{
		return this.븹().쀾();
	}

	internal int 뻩()
	{
		return left + rowHeaderWidth;
	}

	internal bool 뻞()
	{
		return rowHeaderWidth > 0;
	}

	internal int 뻓()
	{
		return rowHeaderWidth;
	}

	internal int 뺽()
	{
		return left;
	}

	internal int 뺲()
	{
		return this.owner.빏() + left;
	}

	internal 헹 빰()
	{
		return new 헹(left, top, rowHeaderWidth, columnHeaderHeight);
	}

	/// <summary>
	/// The corner cell exists only when both bands have a positive size, so hiding either band
	/// removes it.
	/// </summary>
	internal bool 빥()
	{
		return this.뻞() && this.뼕();
	}

	internal override 샃 UIElementType
	{
		get
		{
			return elementType;
		}
	}

	internal override void 줘(RenderContext graphics)
	{
		this.UpdateElementType(graphics);
		base.줘(graphics);
	}

	/// <summary>
	/// Collections are rebuilt only when the mode changes, detected by the current corner header's
	/// type, so repeated calls keep existing headers. Recording allocates the scratch header and
	/// recorder; live mode drops them and tags the new corner element with 샃.뽗.
	/// </summary>
	internal void 븹(bool recording)
	{
		if (recording)
		{
			if (!(cornerHeader is sg_쵎))
			{
				scratchHeader = new sg_춼();
				recorder = new sg_켑();
				rowHeaders = new sg_쵎.aau();
				columnHeaders = new sg_쵎.aau();
				cornerHeader = new sg_쵎();
				return;
			}
		}
		else if (!(cornerHeader is sg_춼))
		{
			scratchHeader = null;
			recorder = null;
			rowHeaders = new sg_춼.abm();
			columnHeaders = new sg_춼.abm();
			cornerHeader = new sg_춼();
			cornerHeader.뼕().븹(샃.뽗);
		}
	}

	/// <summary>
	/// Switches the header form to match graphics.뺲(), places the corner when both bands show (or
	/// removes its UI elements in live mode), rebuilds both bands, then passes sg_췝.빚 to owner.뽌().
	/// </summary>
	internal void 빥(RenderContext graphics)
	{
		if (this.owner.뽌().뼕())
		{
			this.UpdateElementType(graphics);
			this.븹(graphics, false);
			this.븹(graphics.뺲());
			if (this.빥())
			{
				cornerHeader.빏(this.빰());
			}
			else if (!graphics.뺲())
			{
				cornerHeader.뼕().RemoveUIElements(graphics, sg_쥄.빚);
			}
			this.UpdateRowHeaders(graphics);
			this.UpdateColumnHeaders(graphics);
			this.비(graphics, false);
			this.owner.뽌().비(sg_췝.빚);
		}
	}

	internal override void Paint(RenderContext graphics)
	{
		더 columnHeaderBrush = graphics.GetBrush(뺤.빥);
		더 rowHeaderBrush = graphics.GetBrush(뺤.뻈);
		퉰 pen = graphics.GetPen(뷯.빏);
		// Normal pass: the selection comes from the owner and the corner counts as selected; with
		// selectionPass false, PaintHeader clears a selected header's 비 flag and never sets it.
		this.PaintHeaders(graphics, columnHeaderBrush, rowHeaderBrush, pen, this.owner.뼠().뺧(), true, false);
	}

	/// <summary>
	/// Selection pass: uses the state's own selection and corner flag, or neither when 빥() is
	/// false.
	/// </summary>
	internal void 빚(RenderContext graphics)
	{
		sg_캘 selectionState = 빏().뾤();
		더 columnHeaderBrush = graphics.GetBrush(뺤.빰);
		더 rowHeaderBrush = graphics.GetBrush(뺤.뻓);
		퉰 pen = graphics.GetPen(뷯.빚);
		bool hasSelection = selectionState.빥();
		sg_칷 selection = hasSelection ? selectionState.빏() : null;
		bool cornerSelected = hasSelection && selectionState.빚();
		this.PaintHeaders(graphics, columnHeaderBrush, rowHeaderBrush, pen, selection, cornerSelected, true);
	}

	internal void 븹(int left, int top, int rowHeaderWidth, int columnHeaderHeight)
	{
		this.left = left;
		this.top = top;
		this.rowHeaderWidth = rowHeaderWidth;
		this.columnHeaderHeight = columnHeaderHeight;
	}

	/// <summary>
	/// In the selection pass, the owner's scroll offsets move each band along its own axis. For
	/// example, offsetX 3 and offsetY 0 set scrolled, which shifts the row headers 3 units left and
	/// leaves the column headers vertically in place. Each translate and clip is undone before the
	/// next band is drawn.
	/// </summary>
	private void PaintHeaders(RenderContext graphics, 더 columnHeaderBrush, 더 rowHeaderBrush, 퉰 pen, sg_칷 selection, bool cornerSelected, bool selectionPass)
	{
		this.빥(graphics);
		this.븹(graphics, true);
		int offsetX = 0;
		int offsetY = 0;
		bool scrolled = false;
		if (selectionPass)
		{
			offsetX = this.owner.뾃();
			offsetY = this.owner.뽸();
			// Nonzero whenever either offset is, negative ones included.
			scrolled = (offsetX | offsetY) != 0;
		}
		if (this.뻞())
		{
			if (scrolled)
			{
				graphics.TranslateTransform((double)(-(double)offsetX), 0.0);
				graphics.IntersectClip(new 헹(0, this.븹().쁵() - offsetY, this.븹().쀳(), this.븹().쁔() + offsetY));
			}
			if (graphics.뺲())
			{
				this.recorder.비(this.rowHeaders.뻓());
			}
			int rowIndex = this.rowHeaders.뻈();
			// Walks headers from last to first; a count of zero skips the loop.
			while (rowIndex-- > 0)
			{
				sg_췾.aat rowHeader = this.rowHeaders[rowIndex];
				bool rowSelected = selection != null && selection.비(rowHeader.빻());
				// While recording, only selected headers are written, through their sg_쵎 form and
				// the shared recorder.
				if (graphics.뺲())
				{
					if (rowSelected)
					{
						rowHeader.뼊().븹(graphics, this.recorder, rowHeaderBrush, pen);
					}
				}
				else
				{
					this.PaintHeader(graphics, rowHeader, rowHeaderBrush, pen, rowSelected, selectionPass);
				}
			}
			if (scrolled)
			{
				graphics.ResetClip();
				graphics.TranslateTransform((double)offsetX, 0.0);
			}
		}
		if (this.뼕())
		{
			if (scrolled)
			{
				graphics.TranslateTransform(0.0, (double)(-(double)offsetY));
				graphics.IntersectClip(new 헹(this.븹().삀() - offsetX, 0, this.븹().쁪() + offsetX, this.븹().쀾()));
			}
			if (graphics.뺲())
			{
				this.recorder.비(this.columnHeaders.뻓());
			}
			int columnIndex = this.columnHeaders.뻈();
			while (columnIndex-- > 0)
			{
				sg_췾.aat columnHeader = this.columnHeaders[columnIndex];
				bool columnSelected = selection != null && selection.빏(columnHeader.빏());
				if (graphics.뺲())
				{
					if (columnSelected)
					{
						columnHeader.뼊().븹(graphics, this.recorder, columnHeaderBrush, pen);
					}
				}
				else
				{
					this.PaintHeader(graphics, columnHeader, columnHeaderBrush, pen, columnSelected, selectionPass);
				}
			}
			if (scrolled)
			{
				graphics.ResetClip();
				graphics.TranslateTransform(0.0, (double)offsetY);
			}
		}
		if (this.빥())
		{
			if (scrolled)
			{
				graphics.TranslateTransform((double)(-(double)offsetX), (double)(-(double)offsetY));
			}
			if (graphics.뺲())
			{
				if (cornerSelected)
				{
					// The corner is recorded without the recorder and uses the column header
					// brush.
					this.cornerHeader.뼊().븹(graphics, null, columnHeaderBrush, pen);
				}
			}
			else
			{
				this.PaintHeader(graphics, this.cornerHeader, columnHeaderBrush, pen, cornerSelected, selectionPass);
			}
			if (scrolled)
			{
				graphics.TranslateTransform((double)offsetX, (double)offsetY);
			}
		}
		this.비(graphics, true);
	}

	/// <summary>
	/// A selected header is always painted: the selection pass sets its 비 flag, and the normal pass
	/// clears it unless the element's mode is sg_죖.빚. An unselected header is touched only in the
	/// selection pass, where its flag is cleared and it is repainted only if its mode was sg_죖.빚.
	/// </summary>
	private void PaintHeader(RenderContext graphics, sg_췾.aat header, 더 brush, 퉰 pen, bool selected, bool selectionPass)
	{
		sg_춼 element = header.뼕();
		// Read before any flag below is changed.
		bool highlighted = graphics.GetGraphicsMode(element) == sg_죖.빚;
		if (selected)
		{
			if (selectionPass)
			{
				((sg_쬨)element).비(true);
			}
			else if (!highlighted)
			{
				((sg_쬨)element).비(false);
			}
			element.Paint(graphics, brush, pen);
			return;
		}
		if (selectionPass)
		{
			((sg_쬨)element).비(false);
			if (highlighted)
			{
				element.Paint(graphics, brush, pen);
			}
		}
	}

	/// <summary>
	/// Positions start at the layout's 삀() and accumulate column sizes: a start of 40 with sizes 64
	/// and 64 places headers at 40 and 104.
	/// </summary>
	private void UpdateColumnHeaders(RenderContext graphics)
	{
		if (this.뼕())
		{
			IWorkbookSet workbookSet = this.owner.뺆();
			sg_칬.abw columns = this.GetColumns();
			int position = this.븹().삀();
			int count = columns.뺑();
			this.columnHeaders.빏(count);
			string fontName;
			float fontSize;
			SpreadsheetGear.Color color;
			this.GetHeaderFont(graphics, out fontName, out fontSize, out color);
			for (int i = 0; i < count; i++)
			{
				sg_칬 column = columns[i];
				int columnNumber = column.비();
				int size = column.븹();
				sg_춼 header;
				// Recording reuses one scratch header reset with 줍(), since RecordHeader copies
				// its state into a new sg_쵎; live mode takes a new item from the band's live
				// collection.
				if (graphics.뺲())
				{
					header = this.scratchHeader;
					header.줍();
				}
				else
				{
					header = ((sg_쬨.w<sg_춼>)this.columnHeaders.뻞()).빻();
				}
				header.븹(샃.빥);
				header.빚(position, this.top, size, this.columnHeaderHeight);
				// Column headers pass -1 for the row; row headers pass -1 for the column.
				header.븹(-1, columnNumber);
				((sg_쬒)header).븹(셸.븹(workbookSet, columnNumber));
				header.비(fontName);
				((sg_쬒)header).빏((double)fontSize);
				((sg_쬒)header).븹(color);
				((sg_쬒)header).뺧(false);
				((sg_쬒)header).비(false);
				if (graphics.뺲())
				{
					this.RecordHeader(graphics, this.columnHeaders, header);
				}
				position += size;
			}
			if (!graphics.뺲())
			{
				this.columnHeaders.뻞().븹(graphics, sg_쥄.비);
				return;
			}
		}
		else
		{
			// With the band hidden, recording clears the recorded list and live mode passes sg_쥄.빚
			// to the live collection.
			if (graphics.뺲())
			{
				this.columnHeaders.뻓().븹();
				return;
			}
			this.columnHeaders.뻞().비(graphics, sg_쥄.빚);
		}
	}

	/// <summary>
	/// Mirrors UpdateColumnHeaders on the vertical axis, adding 1-based labels and bottom-aligned
	/// text.
	/// </summary>
	private void UpdateRowHeaders(RenderContext graphics)
	{
		if (this.뻞())
		{
			sg_칬.abw rows = this.GetRows();
			int position = this.븹().쁵();
			int count = rows.뺑();
			this.rowHeaders.빏(count);
			string fontName;
			float fontSize;
			SpreadsheetGear.Color color;
			this.GetHeaderFont(graphics, out fontName, out fontSize, out color);
			for (int i = 0; i < count; i++)
			{
				sg_칬 row = rows[i];
				int rowNumber = row.비();
				int size = row.븹();
				sg_춼 header;
				if (graphics.뺲())
				{
					header = this.scratchHeader;
					header.줍();
				}
				else
				{
					header = ((sg_쬨.w<sg_춼>)this.rowHeaders.뻞()).빻();
				}
				header.븹(샃.뻞);
				header.빚(this.left, position, this.rowHeaderWidth, size);
				header.븹(rowNumber, -1);
				((sg_쬒)header).븹(this.GetRowLabel(rowNumber));
				header.비(fontName);
				((sg_쬒)header).빏((double)fontSize);
				((sg_쬒)header).븹(color);
				((sg_쬒)header).뺧(false);
				((sg_쬒)header).비(false);
				((sg_쬒)header).븹(SpreadsheetGear.VAlign.Bottom);
				if (graphics.뺲())
				{
					this.RecordHeader(graphics, this.rowHeaders, header);
				}
				position += size;
			}
			if (!graphics.뺲())
			{
				this.rowHeaders.뻞().븹(graphics, sg_쥄.비);
				return;
			}
		}
		else
		{
			if (graphics.뺲())
			{
				this.rowHeaders.뻓().븹();
				return;
			}
			this.rowHeaders.뻞().비(graphics, sg_쥄.빚);
		}
	}

	/// <summary>
	/// Copies the header's 뺲, 뽸 and layout 빰 values into a new sg_쵎, points the recorder at the
	/// band's recorded list, lets the header record into it, then appends it.
	/// </summary>
	private void RecordHeader(RenderContext graphics, sg_췾.aav headers, sg_춼 header)
	{
		sg_쵎.aau recordedHeaders = headers.뻓();
		sg_쵎 recordedHeader = new sg_쵎();
		this.recorder.비(recordedHeaders);
		recordedHeader.븹(header.뺲(), header.뽸());
		recordedHeader.븹(((LayoutElement)header).빰());
		header.븹(graphics, this.recorder, recordedHeader);
		recordedHeaders.빚(recordedHeader);
	}

	/// <summary>
	/// Called once per band rebuild, not once per header; the color is always the fixed 셸.뺲.
	/// </summary>
	private void GetHeaderFont(RenderContext graphics, out string fontName, out float fontSize, out SpreadsheetGear.Color color)
	{
		IWorkbook workbook = this.owner.빻().Workbook;
		fontName = 셸.비(workbook);
		fontSize = 셸.븹(workbook);
		color = 셸.뺲;
	}

	/// <summary>
	/// Both 줘 and 빥 call this, so UIElementType follows the current render context.
	/// </summary>
	private void UpdateElementType(RenderContext graphics)
	{
		if (graphics.빻() && graphics.뺧().ekt)
		{
			this.elementType = 샃.뽭;
			return;
		}
		this.elementType = 샃.뽢;
	}

	private sg_칬.abw GetColumns()
	{
		return this.븹().뾎();
	}

	internal sg_츔 빏()
	{
		return this.owner.뺲();
	}

	private sg_칬.abw GetRows()
	{
		return this.븹().뾃();
	}

	internal sg_칡 븹()
	{
		return this.owner.뺧();
	}

	/// <summary>
	/// Converts the 0-based row number to its label: 0 gives "1".
	/// </summary>
	private string GetRowLabel(int rowNumber)
	{
		rowNumber++;
		return rowNumber.ToString();
	}

	private readonly sg_칖 owner;

	private sg_췾.aav rowHeaders;

	private sg_췾.aav columnHeaders;

	private sg_췾.aat cornerHeader;

	/// <summary>
	/// Shared by every header while recording; null in live mode.
	/// </summary>
	private sg_춼 scratchHeader;

	private sg_켑 recorder;

	private 샃 elementType;

	private int left;

	private int rowHeaderWidth;

	private int top;

	private int columnHeaderHeight;

	/// <summary>
	/// 뻈 is used as the item count when painting; 뻓 and 뻞 give the recorded and live forms of the
	/// band.
	/// </summary>
	internal interface aav
	{
		int 뻈();

		sg_췾.aat this[int index]
		{
			get;
		}

		void 빏(int count);

		sg_쵎.aau 뻓();

		sg_춼.abm 뻞();
	}

	internal interface aat
	{
		void 빏(헹 bounds);

		int 빏();

		int 빻();

		int 뺆();

		int 뺑();

		int 뺜();

		int 뺧();

		sg_쵎 뼊();

		sg_춼 뼕();
	}
}
