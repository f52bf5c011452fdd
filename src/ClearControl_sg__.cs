/*
 * Holds the painting state for one sheet cell: its row and column, a set of CellPainterFlags bits,
 * and an adornment object that is created only when needed. One method works out the alignment,
 * orientation, wrapping and overflow bits from the cell's value and range formatting. Another
 * applies styles and font, sets the display text and measures it, then grows repeat padding or
 * shrinks the text until it fits the cell. The nested collection stores these elements, paints
 * them, asks each one whether it needs a refresh, and moves or drops them when columns shift. The
 * copy, reset, offset, paint and removal overrides also pass through to the adornment when there
 * is one, so it stays in step with its cell.
 */
using SG.Drawing.SS;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using System;

internal class sg_춼 : sg_컥, sg_춦.abb, sg_쵙, sg_췾.aat
{
	internal class abm : sg_쬨.w<sg_춼>, sg_췾.aav, sg_쵤
	{
		/// <summary>
		/// Returns -1 when the collection is empty; otherwise returns the column of the element
		/// that 뺧 gives.
		/// </summary>
		internal int 빏()
		{
			if (뺲() <= 0)
			{
				return -1;
			}
			return 뺧().뽸();
		}

		internal int 비()
		{
			if (뺲() <= 0)
			{
				return -1;
			}
			return 뺑().뽸();
		}

		/// <summary>
		/// Position is used only to pick a branch. Below the context's bound it calls 빚 with an
		/// index taken from the context; otherwise it falls back to 빻.
		/// </summary>
		internal sg_춼 븹(sg_칀 context, int position)
		{
			if (position < context.뼕())
			{
				int index = context.뼊();
				return 빚(index);
			}
			return 빻();
		}

		/// <summary>
		/// Returns at the first element whose own formula check in 빏(context) asks for a refresh;
		/// that check works from the element's own row and column.
		/// </summary>
		internal bool 븹(sg_칀 context, int row, int startColumn, int endColumn)
		{
			for (int i = 0; i < 뺲(); i++)
			{
				if (this[i].빏(context))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Elements with either overflow bit set skip the visibility test and also go to the
		/// overflow painter with their bounds. Other elements are painted only when painting is
		/// enabled and either the mode is 뻷 or 빢, or the visible-cell set contains their row and
		/// column.
		/// </summary>
		internal void 븹(sg_칀 context, int first, int last)
		{
			sg_짞 graphics = context.뿐();
			sg_켑 clip = context.뻩();
			sg_춛 overflowPainter = context.뼶().뽢();
			sg_칷 visibleCells = context.뽭();
			bool paint = context.뽸();
			sg_죖 mode = context.뿅();
			bool paintAll = false;
			if (mode == sg_죖.뻷 || mode == sg_죖.빢)
			{
				paintAll = true;
			}
			for (int i = 0; i < 뺲(); i++)
			{
				sg_춼 element = this[i];
				if (element.뻞())
				{
					if (paint)
					{
						element.비(graphics, clip);
					}
					overflowPainter.븹(context, ((sg_쪤)element).빰());
				}
				else if (paint && (paintAll || visibleCells.븹(element.뺲(), element.뽸())))
				{
					element.비(graphics, clip);
				}
			}
		}

		/// <summary>
		/// Returns at once when the context reports no shift. A negative offset keeps only elements
		/// at or right of firstColumn; a zero or positive offset keeps only elements at or left of
		/// lastColumn.
		/// </summary>
		internal void 븹(sg_칀 context)
		{
			sg_캍.aby shift = context.뼠().빚().뺽();
			if (!shift.뺲())
			{
				return;
			}
			int firstColumn = shift.빰();
			int lastColumn = shift.빥();
			int offset = shift.뺆();
			if (offset < 0)
			{
				// Compacts in place: kept elements slide down into slots 0..kept-1 and the rest
				// are released, then the count is cut to kept. Example: columns 3,4,5 with
				// firstColumn 4: 3 is released, 4 moves to slot 0, 5 to slot 1, count 2.
				int kept = 0;
				for (int i = 0; i < base.뺲(); i++)
				{
					sg_춼 element = this[i];
					if (element.뽸() >= firstColumn)
					{
						int target = kept++;
						// When target equals i the element is already in place, and nulling
						// base[i] here would erase the element just kept.
						if ((object)this[target] != element)
						{
							base[target] = element;
							base[i] = null;
						}
						element.죡(offset, 0);
					}
					else
					{
						비(element);
						base[i] = null;
					}
				}
				base.비(kept);
				return;
			}
			// Walking from the end lets each dropped element be removed by shrinking the count by
			// one. This only holds while the out-of-range elements sit at the tail.
			for (int i = base.뺲() - 1; i >= 0; i--)
			{
				sg_춼 element = this[i];
				if (element.뽸() <= lastColumn)
				{
					element.죡(offset, 0);
				}
				else
				{
					비(element);
					base[i] = null;
					base.비(base.뺲() - 1);
				}
			}
		}

		internal void 븹()
		{
		}

		/// <summary>
		/// Factory the base collection uses to make new elements.
		/// </summary>
		internal override sg_쬨 CreateUIElement()
		{
			return new sg_춼();
		}

		/// <summary>
		/// The explicit interface members below only forward to the collection's own methods, or
		/// return this or null.
		/// </summary>
		void sg_쵤.빏(int index)
		{
			빏(index);
		}

		void sg_쵤.뻓(sg_칀 context)
		{
			븹(context);
		}

		void sg_쵤.뻿()
		{
			븹();
		}

		sg_춼 sg_쵤.뻓(sg_칀 context, int position)
		{
			return 븹(context, position);
		}

		sg_춼.abm sg_쵤.뼊()
		{
			return this;
		}

		sg_쵃.aas sg_쵤.뼕()
		{
			return null;
		}

		void sg_쵤.뻓(int first, int second)
		{
			비(first, second);
		}

		bool sg_쵤.뻓(sg_칀 context, int row, int startColumn, int endColumn)
		{
			return 븹(context, row, startColumn, endColumn);
		}

		void sg_쵤.뻓(sg_칀 context, int first, int last)
		{
			븹(context, first, last);
		}

		void sg_췾.aav.빏(int index)
		{
			빏(index);
		}

		int sg_췾.aav.뻈()
		{
			return 뺲();
		}

		sg_췾.aat sg_췾.aav.this[int index]
		{
			get
			{
				return this[index];
			}
		}

		sg_쵎.aau sg_췾.aav.뻓()
		{
			return null;
		}

		sg_춼.abm sg_췾.aav.뻞()
		{
			return this;
		}

		int sg_쵤.뻓()
		{
			return 빏();
		}

		int sg_쵤.뻞()
		{
			return 비();
		}

		sg_쵙 sg_쵤.뻩()
		{
			return 뺑();
		}

		int sg_쵤.뻴()
		{
			return 뺲();
		}

		sg_쵙 sg_쵤.this[int index]
		{
			get
			{
				return this[index];
			}
		}
	}

	/// <summary>
	/// Set together by 븹(int, int), copied by 옋 and reset to zero by 줍.
	/// </summary>
	private int rowIndex;

	private int columnIndex;

	/// <summary>
	/// Each bool getter and setter pair below reads or writes one bit here; 줍 clears all of them.
	/// </summary>
	private CellPainterFlags flags;

	/// <summary>
	/// Null means no adornment. 비() creates it on first use, and the copy, reset, offset, paint and
	/// removal overrides act on it only when it exists.
	/// </summary>
	private sg_춦 adornment;

	/// <summary>
	/// The 븹 bit is always present. The 비 bit is added only when 죖 returns true, which it never
	/// does in this class.
	/// </summary>
	sg_춦.aba sg_춦.abb.븹()
	{
		sg_춦.aba style = sg_춦.aba.븹;
		if (죖())
		{
			style |= sg_춦.aba.비;
		}
		return style;
	}

	sg_쪃 sg_춦.abb.비()
	{
		return ((sg_쪤)this).빰();
	}

	/// <summary>
	/// Reports Left whenever base.뾯() is true, whatever the stored alignment.
	/// </summary>
	HAlign sg_춦.abb.빏()
	{
		if (!base.뾯())
		{
			return base.뿛();
		}
		return HAlign.Left;
	}

	VAlign sg_춦.abb.빻()
	{
		return ((sg_쬒)this).빏();
	}

	int sg_쵙.뺧()
	{
		return 뽸();
	}

	bool sg_쵙.뻞()
	{
		return 뽭();
	}

	bool sg_쵙.뻩()
	{
		return 뻞();
	}

	sg_쪃 sg_쵙.뺧(int first, int second)
	{
		return 비(first, second);
	}

	bool sg_쵙.뺧(sg_칀 context, int row, int startColumn, int endColumn)
	{
		return 빏(context);
	}

	void sg_쵙.죡(int columnOffset, int rowOffset)
	{
		죡(columnOffset, rowOffset);
	}

	void sg_쵙.뺧(sg_짞 graphics, sg_켑 clip, int row, int column)
	{
		비(graphics, clip);
	}

	void sg_쵙.뺧(sg_컻 layout)
	{
		base.븹(layout);
	}

	int sg_쵙.뺧(sg_컻 layout, sg_컏[] items, int first, int last, ref int index, int x, int y)
	{
		return base.븹(layout, items, first, last, ref index, x, y);
	}

	internal int 뽸()
	{
		return columnIndex;
	}

	/// <summary>
	/// Each setter sets or clears only its own bit and leaves the other flags untouched.
	/// </summary>
	internal void 뺲(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.ExtendsLeft;
		}
		else
		{
			flags &= ~CellPainterFlags.ExtendsLeft;
		}
	}

	internal bool 뽭()
	{
		return (flags & CellPainterFlags.ExtendsRight) != 0;
	}

	internal void 뺧(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.ExtendsRight;
		}
		else
		{
			flags &= ~CellPainterFlags.ExtendsRight;
		}
	}

	internal CellPainterFlags 뽢()
	{
		return flags;
	}

	internal sg_춦 뽗()
	{
		return adornment;
	}

	internal bool 뽌()
	{
		return adornment != null;
	}

	internal bool 뽁()
	{
		return (flags & CellPainterFlags.Formula) != 0;
	}

	internal void 뺜(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.Formula;
		}
		else
		{
			flags &= ~CellPainterFlags.Formula;
		}
	}

	internal bool 뼶()
	{
		return (flags & CellPainterFlags.AllowRichText) != 0;
	}

	internal void 뺑(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.AllowRichText;
		}
		else
		{
			flags &= ~CellPainterFlags.AllowRichText;
		}
	}

	internal bool 뼫()
	{
		return (flags & CellPainterFlags.ExtraCell) != 0;
	}

	internal void 뺆(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.ExtraCell;
		}
		else
		{
			flags &= ~CellPainterFlags.ExtraCell;
		}
	}

	internal virtual bool 죖()
	{
		return false;
	}

	internal bool 뼠()
	{
		return (flags & CellPainterFlags.NextCell) != 0;
	}

	internal void 빻(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.NextCell;
		}
		else
		{
			flags &= ~CellPainterFlags.NextCell;
		}
	}

	/// <summary>
	/// True when either overflow bit is set: the alignment one or the value one.
	/// </summary>
	internal bool 뼕()
	{
		if (!뼊())
		{
			return 뻿();
		}
		return true;
	}

	internal bool 뼊()
	{
		return (flags & CellPainterFlags.OverflowAlignType) != 0;
	}

	internal void 빰(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.OverflowAlignType;
		}
		else
		{
			flags &= ~CellPainterFlags.OverflowAlignType;
		}
	}

	internal bool 뻿()
	{
		return (flags & CellPainterFlags.OverflowValueType) != 0;
	}

	internal void 빥(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.OverflowValueType;
		}
		else
		{
			flags &= ~CellPainterFlags.OverflowValueType;
		}
	}

	internal bool 뻴()
	{
		return (flags & CellPainterFlags.PreviousCell) != 0;
	}

	internal void 빚(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.PreviousCell;
		}
		else
		{
			flags &= ~CellPainterFlags.PreviousCell;
		}
	}

	internal bool 뻩()
	{
		return (flags & CellPainterFlags.ValueTypeText) != 0;
	}

	internal void 빏(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.ValueTypeText;
		}
		else
		{
			flags &= ~CellPainterFlags.ValueTypeText;
		}
	}

	/// <summary>
	/// True when the text overflows to either side. The collection's paint method uses this to
	/// bypass its visibility test.
	/// </summary>
	internal bool 뻞()
	{
		if (!뻓())
		{
			return 뺽();
		}
		return true;
	}

	internal bool 뻓()
	{
		return (flags & CellPainterFlags.OverflowsLeft) != 0;
	}

	internal void 비(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.OverflowsLeft;
		}
		else
		{
			flags &= ~CellPainterFlags.OverflowsLeft;
		}
	}

	internal bool 뺽()
	{
		return (flags & CellPainterFlags.OverflowsRight) != 0;
	}

	internal void 븹(bool value)
	{
		if (value)
		{
			flags |= CellPainterFlags.OverflowsRight;
		}
		else
		{
			flags &= ~CellPainterFlags.OverflowsRight;
		}
	}

	internal int 뺲()
	{
		return rowIndex;
	}

	internal override sg_쥏 UIElementType
	{
		get
		{
			return elementType;
		}
	}

	/// <summary>
	/// True if any of the listed base conditions holds, an adornment exists, or either alignment is
	/// Justify.
	/// </summary>
	internal bool 빰()
	{
		if (base.뼊() <= 1 && base.빏() <= 1 && !base.뿐() && !뽌() && base.뿛() != HAlign.Justify)
		{
			return ((sg_쬒)this).빏() == VAlign.Justify;
		}
		return true;
	}

	int sg_췾.aat.빏()
	{
		return 뽸();
	}

	int sg_췾.aat.빻()
	{
		return 뺲();
	}

	int sg_췾.aat.뺆()
	{
		return ((sg_쪤)this).비();
	}

	int sg_췾.aat.뺑()
	{
		return ((sg_쪤)this).빥();
	}

	int sg_췾.aat.뺜()
	{
		return ((sg_쪤)this).븹();
	}

	int sg_췾.aat.뺧()
	{
		return ((sg_쪤)this).뻓();
	}

	/// <summary>
	/// Copies this element's own state after the base state. The adornment is copied into this
	/// element's own instance, created if needed, so the two elements never share one.
	/// </summary>
	internal override void 옋(sg_쬨 source)
	{
		base.옋(source);
		sg_춼 other = source as sg_춼;
		rowIndex = other.rowIndex;
		columnIndex = other.columnIndex;
		flags = other.flags;
		if (other.뽌())
		{
			비().옋(other.adornment);
		}
		else
		{
			adornment = null;
		}
	}

	internal override void ClearUIElements()
	{
		base.ClearUIElements();
		if (뽌())
		{
			adornment.ClearUIElements();
		}
	}

	/// <summary>
	/// Moves the left edge right by the adornment indent and clamps width at zero. Example: left
	/// 10, width 5, indent 8 gives left 18, width 0.
	/// </summary>
	internal override void 줂(sg_죖 mode, out int left, out int top, out int width, out int height)
	{
		base.줂(mode, out left, out top, out width, out height);
		if (뽌())
		{
			int indent = 뽗().뻓();
			left += indent;
			width = Math.Max(0, width - indent);
		}
		// For the default element type in modes 뻷 and 빢, the top is pinned to 0.
		if (UIElementType == sg_쥏.뼶 && (mode == sg_죖.뻷 || mode == sg_죖.빢) && !죖())
		{
			top = 0;
		}
	}

	internal sg_쪃 비(int first, int second)
	{
		return ((sg_쪤)this).빰();
	}

	/// <summary>
	/// For a formula cell it rebuilds a fresh element at the same cell and bounds and runs the same
	/// format and text layout on it. It returns true when the result differs from this element.
	/// Otherwise it defers to the context's per-row check.
	/// </summary>
	internal bool 빏(sg_칀 context)
	{
		if (뽁())
		{
			IValue value = context.뻈()[뺲(), 뽸()];
			if (value != null && value.HasFormula)
			{
				IRange range = context.뿦()[뺲(), 뽸()];
				sg_춼 fresh = context.뺆();
				fresh.븹(뺲(), 뽸());
				fresh.빚(((sg_쪤)this).비(), ((sg_쪤)this).븹(), ((sg_쪤)this).빏(), ((sg_쪤)this).뺽());
				fresh.븹(context, range, value);
				fresh.븹(context, range);
				if (뻈.빏().뼕() && fresh.뻈.빏().뼕())
				{
					if (!string.Equals(base.뻓(), ((sg_쬒)fresh).뻓()))
					{
						return true;
					}
				}
				else if (!뻈.븹(ref fresh.뻈))
				{
					return true;
				}
			}
		}
		return context.뼫().븹(뺲());
	}

	internal override void 줍()
	{
		base.줍();
		rowIndex = (columnIndex = 0);
		flags = CellPainterFlags.None;
		if (뽌())
		{
			adornment.줍();
		}
	}

	/// <summary>
	/// Derives display settings from the value and the range. The PreviousCell and NextCell bits
	/// must already be set, since they are read below to cancel overflow.
	/// </summary>
	internal void 븹(sg_칀 context, IRange range, IValue value)
	{
		SpreadsheetGear.Advanced.Cells.ValueType type = value.Type;
		bool isText = type == SpreadsheetGear.Advanced.Cells.ValueType.Text;
		bool hasFormula = value.HasFormula;
		bool showFormulas = context.뾙();
		bool richText;
		bool wrapText;
		bool multiLine;
		int orientation;
		HAlign horizontalAlignment;
		VAlign verticalAlignment;
		// In formula view, anything other than a plain text constant gets fixed settings: Left,
		// Bottom, no wrap, orientation 0.
		if (showFormulas && (!isText || hasFormula))
		{
			richText = false;
			wrapText = (multiLine = false);
			orientation = 0;
			horizontalAlignment = HAlign.Left;
			verticalAlignment = VAlign.Bottom;
		}
		else
		{
			richText = isText && !hasFormula;
			wrapText = isText && range.WrapText;
			multiLine = true;
			orientation = range.Orientation;
			horizontalAlignment = range.HorizontalAlignment;
			verticalAlignment = range.VerticalAlignment;
			switch (horizontalAlignment)
			{
			// General alignment resolves by value and orientation. Logical and error values become
			// Center. Orientation 90 becomes Right, 255 becomes Center, and other positive angles
			// become Left. Orientation -90 becomes Left and other negative angles become Right. At
			// 0 it is Left for text or when the format lookup gives 49, and Right otherwise.
			case HAlign.General:
				if (type == SpreadsheetGear.Advanced.Cells.ValueType.Logical || type == SpreadsheetGear.Advanced.Cells.ValueType.Error)
				{
					horizontalAlignment = HAlign.Center;
				}
				else if (orientation > 0)
				{
					switch (orientation)
					{
					case 90:
						horizontalAlignment = HAlign.Right;
						break;
					default:
						horizontalAlignment = ((orientation > 0) ? HAlign.Left : HAlign.Right);
						break;
					case 255:
						horizontalAlignment = HAlign.Center;
						break;
					}
				}
				else if (orientation == -90)
				{
					horizontalAlignment = HAlign.Left;
				}
				else if (orientation == 0)
				{
					horizontalAlignment = ((isText || sg_웆.븹(range).뾯().뺲() == 49) ? HAlign.Left : HAlign.Right);
				}
				else
				{
					horizontalAlignment = ((orientation > 0) ? HAlign.Left : HAlign.Right);
				}
				break;
			case HAlign.Fill:
				richText = false;
				wrapText = (multiLine = false);
				orientation = 0;
				break;
			case HAlign.CenterAcrossSelection:
				orientation = 0;
				break;
			case HAlign.Justify:
			case HAlign.Distributed:
				wrapText = true;
				break;
			}
			// Orientation 255 turns off both wrapping and multi-line, including when Justify or
			// Distributed forced wrap on above.
			if (orientation == 255)
			{
				wrapText = (multiLine = false);
			}
		}
		bool overflowAlign = false;
		bool overflowValue = false;
		if (!showFormulas)
		{
			// Unwrapped text may overflow at any angle strictly between -90 and 90, including 0.
			// Non-text values overflow only at a nonzero angle in that range, so a number at 0
			// never sets the value bit.
			if (!wrapText)
			{
				if (isText)
				{
					overflowValue = orientation == 0 || (orientation > -90 && orientation < 90);
				}
				else
				{
					overflowValue = orientation != 0 && orientation > -90 && orientation < 90;
				}
			}
			bool hasPreviousCell = 뻴();
			bool hasNextCell = 뼠();
			switch (horizontalAlignment)
			{
			case HAlign.Left:
				if (hasNextCell)
				{
					overflowValue = false;
				}
				break;
			case HAlign.Right:
				if (hasPreviousCell)
				{
					overflowValue = false;
				}
				break;
			case HAlign.CenterAcrossSelection:
				overflowAlign = true;
				break;
			case HAlign.Fill:
				if (hasNextCell)
				{
					overflowValue = false;
				}
				else
				{
					overflowAlign = true;
				}
				break;
			}
			// A neighbour bit together with either overflow cancels both overflows. This happens
			// when the ExtraCell bit is set at orientation 0, or when the context reports this
			// cell.
			if ((hasPreviousCell || hasNextCell) && (overflowAlign || overflowValue) && ((뼫() && orientation == 0) || context.븹(뺲(), 뽸())))
			{
				overflowAlign = (overflowValue = false);
			}
		}
		((sg_쬒)this).븹(horizontalAlignment);
		((sg_쬒)this).븹(verticalAlignment);
		base.비(orientation);
		뺜(hasFormula);
		base.빥(false);
		빰(overflowAlign);
		빥(overflowValue);
		뺑(richText);
		빏(isText);
		븹(wrapText, multiLine);
	}

	/// <summary>
	/// The wrap value sets three base settings at once; multi-line is set on its own.
	/// </summary>
	internal void 븹(bool wrapText, bool multiLine)
	{
		base.비(wrapText);
		base.뺧(wrapText);
		base.빚(wrapText);
		((sg_쬒)this).븹(multiLine);
	}

	/// <summary>
	/// Sets the font, styles and text, then measures. In formula view it shows the formula text,
	/// unless the range hides formulas and the source's 솈 check is true.
	/// </summary>
	internal void 븹(sg_칀 context, IRange range)
	{
		context.뿐().뺧();
		sg_썀 source = context.뺲();
		((sg_쬒)this).븹(range.Font);
		bool render;
		if (context.뾙())
		{
			븹(context, false, out render);
			븹(context, false);
			if (!range.FormulaHidden || !source.솈())
			{
				븹(range.Formula, false);
			}
			븹(context);
			return;
		}
		bool rotated = base.뿐();
		bool stacked = base.뾤();
		// byHeight makes every fit test below compare height with 빚() instead of width with 빥().
		bool byHeight = rotated | stacked;
		븹(context, byHeight, out render);
		// The style callback can turn rendering off, and then no text is laid out.
		if (!render)
		{
			return;
		}
		bool isText = 뻩();
		bool invalidate = false;
		bool displayable = 뻈.븹(source, 뺲(), 뽸(), context.뾎(), stacked, ref invalidate);
		if (invalidate)
		{
			비(context);
		}
		if (displayable)
		{
			if (뼶())
			{
				sg_잗.ug[] runs;
				sg_쥚.븹(source, 뺲(), 뽸(), out runs);
				if (runs != null && runs.Length != 0)
				{
					븹(ref 뻈.뺲, runs, false);
					// Rich-text runs combined with base.쀒() above 1 end the layout after one
					// measure, before any padding or shrinking.
					if (base.쀒() > 1)
					{
						븹(context);
						return;
					}
				}
			}
			븹(context, true);
			string text = 뻈.빏().ToString();
			// For non-text values, newlines are stripped unless base.뼠() is set. The unstripped
			// text is restored further down if wrapping applies.
			bool stripNewLines = !isText && !base.뼠() && text.Contains("\n");
			븹(text, stripNewLines);
			if (뻈.빥() > 0)
			{
				((sg_쬒)this).븹(false);
			}
			븹(context);
			int repeatCount = 0;
			bool fill = base.뿛() == HAlign.Fill;
			if (뻈.빥() > 0)
			{
				// When even the unpadded text is too wide, it is replaced by a single "#" before
				// padding.
				if (쁔() > 빥())
				{
					base.빥(0f);
					뻈.비();
					text = "#";
					뻈.븹(new sg_잗(text));
					뻈.븹(1, 뻈.빏()[0]);
					븹(text, stripNewLines);
					븹(context);
				}
				int padCount = 뻈.빥();
				int padIndex = 0;
				int available = 빥();
				// With ExtendsRight on a Fill cell, the space is also capped by the context's
				// limit for this column.
				if (뽭() & fill)
				{
					available = Math.Min(available, context.븹(뽸()));
				}
				double lastWidth = base.뺲();
				double lastHeight = base.뺽();
				double[] steps = null;
				int stepCount = 0;
				// Each pass adds one repeat and measures again. The loop stops when the text no
				// longer fits, or when the measured size stops growing.
				while (byHeight ? 쁟() <= 빚() : 쁔() <= available)
				{
					뻈.븹(ref padIndex, 1);
					if (repeatCount == 0 && !byHeight)
					{
						steps = new double[padCount];
					}
					repeatCount++;
					text = 뻈.빏().ToString();
					븹(text, stripNewLines);
					븹(context);
					if (stacked ? base.뺽() <= lastHeight : base.뺲() <= lastWidth)
					{
						break;
					}
					if (steps != null)
					{
						// After padCount measured steps, later repeats are predicted by cycling
						// the recorded step widths, without measuring. The predicted extra is
						// split evenly across the pads, with the remainder going to the first
						// ones. Example: padCount 2, applied 4, predicted 9 gives 5 extra: counts
						// 3, then 2.
						steps[stepCount] = base.뺲() - lastWidth;
						if (++stepCount == steps.Length)
						{
							double width = 쁔();
							int stepIndex = 0;
							int applied = repeatCount;
							while (width + steps[stepIndex] < available)
							{
								repeatCount++;
								width += steps[stepIndex];
								if (++stepIndex == stepCount)
								{
									stepIndex = 0;
								}
							}
							int perPad = (repeatCount - applied) / padCount;
							int remainder = (repeatCount - applied) % padCount;
							while (applied < repeatCount)
							{
								int count = perPad;
								if (remainder != 0)
								{
									count++;
									remainder--;
								}
								뻈.븹(ref padIndex, count);
								applied += count;
							}
							steps = null;
						}
					}
					lastWidth = base.뺲();
					lastHeight = base.뺽();
				}
				// Removes repeats one at a time until the text fits again, undoing any overshoot
				// from the prediction.
				while (repeatCount != 0 && (byHeight ? 쁟() >= 빚() : 쁔() > available))
				{
					뻈.븹(ref padIndex);
					repeatCount--;
					text = 뻈.빏().ToString();
					븹(text, stripNewLines);
					븹(context);
				}
			}
			if (repeatCount == 0)
			{
				// Without padding, the value is shortened step by step until it fits, or until the
				// source reports it can't be shown.
				while (byHeight ? 쁟() > 빚() : 쁔() > 빥())
				{
					displayable = 뻈.븹(source, stacked);
					if (!displayable)
					{
						break;
					}
					text = 뻈.빏().ToString();
					븹(text, stripNewLines);
					븹(context);
				}
			}
			if (displayable && base.뾯())
			{
				// A Fill cell replaces its text with repeated copies of the base text.
				if (fill)
				{
					if (base.뻞() != 0)
					{
						뻈.븹();
						text = 뻈.빏().ToString();
						븹(text, stripNewLines);
					}
					븹(context, base.뻓(), byHeight, stacked);
				}
				else if (stripNewLines && base.뼕() && range.WrapText)
				{
					븹(true, true);
					븹(text, false);
				}
			}
		}
		// A non-text value that can't be shown is centered and filled with "#" repeated to the
		// cell size.
		if (!displayable && !isText)
		{
			((sg_쬒)this).븹(HAlign.Center);
			if (stacked)
			{
				((sg_쬒)this).븹(VAlign.Center);
			}
			븹(context, "#", byHeight, stacked);
		}
	}

	/// <summary>
	/// Starts from default styles and lets the source override them, turn rendering off, or request
	/// an invalidate. When either style is set and the context allows it, the styles are applied
	/// through the adornment; otherwise any existing adornment is cleared.
	/// </summary>
	private void 븹(sg_칀 context, bool suppressSecondary, out bool render)
	{
		sg_좔 primaryStyle = sg_좔.ejj;
		sg_좟 secondaryStyle = sg_좟.ejm;
		bool invalidate = false;
		sg_짞 graphics = context.뿐();
		sg_즽 resources = graphics.뺧();
		sg_썀 source = context.뺲();
		render = true;
		source.븹(뺲(), 뽸(), ref primaryStyle, ref secondaryStyle, ref render, ref invalidate);
		if (render & suppressSecondary)
		{
			secondaryStyle = sg_좟.ejm;
		}
		if ((primaryStyle.비() || secondaryStyle.비()) && context.뾃())
		{
			if (secondaryStyle.비())
			{
				secondaryStyle.빏 = source.빥(resources, resources.빚(base.뿱()));
			}
			비().븹(graphics, ref primaryStyle, ref secondaryStyle);
		}
		else
		{
			븹();
		}
		if (invalidate)
		{
			비(context);
		}
	}

	/// <summary>
	/// Invalidates this row in the context's row set, and for an sg_춅 also the value its 빏()
	/// returns.
	/// </summary>
	private void 비(sg_칀 context)
	{
		context.뼫().비(뺲());
		sg_춅 derived = this as sg_춅;
		if (derived != null)
		{
			context.뼫().비(derived.빏());
		}
	}

	private void 븹(sg_칀 context, bool useTextColor)
	{
		SpreadsheetGear.Color color = 쀨();
		if (useTextColor && 뻈.빰())
		{
			color = 뻈.뺑();
		}
		sg_썀 source = context.뺲();
		sg_죀 style = base.뿦();
		// Mask 11 keeps bits 0, 1 and 3 of the style for the source to adjust; the merge below
		// puts them back and leaves the other bits alone. Example: style 22 gives 22 & 11 = 2; if
		// the source returns 9, the result is (22 & ~11) | 9 = 29.
		sg_쓸.sr fontStyle = (sg_쓸.sr)((int)style & 11);
		SpreadsheetGear.UnderlineStyle underline = ((style & sg_죀.빚) == 0) ? SpreadsheetGear.UnderlineStyle.None : SpreadsheetGear.UnderlineStyle.Single;
		bool changed = false;
		bool invalidate = false;
		source.븹(뺲(), 뽸(), ref fontStyle, ref underline, ref color, ref changed, ref invalidate);
		if (invalidate)
		{
			비(context);
		}
		style = (style & ~(sg_죀)11) | (sg_죀)((int)fontStyle & 11);
		if (underline == SpreadsheetGear.UnderlineStyle.Single)
		{
			style |= sg_죀.빚;
		}
		else
		{
			style &= ~sg_죀.빚;
		}
		((sg_쬒)this).븹(style);
		((sg_쬒)this).븹(color);
	}

	internal void 븹(sg_칀 context)
	{
		// Sets the base extents used for measuring. The 뼠 branch uses width and height, swapping
		// or taking their minimum when base.뿐() is set. Otherwise rotated text uses height divided
		// by the sine of the angle, and unrotated text uses the context's value.
		if (base.뽢())
		{
			if (base.뼠())
			{
				double extent;
				double crossExtent;
				if (base.뿐())
				{
					if (base.뿅())
					{
						extent = 빚();
						crossExtent = 빥();
					}
					else
					{
						crossExtent = (extent = Math.Min(빥(), 빚()));
					}
				}
				else
				{
					extent = 빥();
					crossExtent = 빚();
				}
				base.빥(sg_쥚.븹(extent));
				base.빰(sg_쥚.븹(crossExtent));
			}
			else
			{
				double extent;
				if (base.뿐())
				{
					if (뻩())
					{
						double angle = sg_쬝.빏(sg_뻈.빥(base.뻴()));
						extent = 빚() / Math.Sin(angle);
					}
					else
					{
						extent = 0.0;
					}
				}
				else
				{
					extent = context.뽌();
				}
				base.빥(sg_쥚.븹(extent));
			}
			빏(context.뿐(), context.뻩());
		}
	}

	internal override void 죡(int columnOffset, int rowOffset)
	{
		base.죡(columnOffset, rowOffset);
		if (뽌())
		{
			adornment.죡(columnOffset, rowOffset);
		}
	}

	internal override void 비(sg_짞 graphics, sg_켑 clip)
	{
		if (뽌())
		{
			adornment.Paint(graphics);
		}
		base.비(graphics, clip);
	}

	internal override void RemoveUIElements(sg_짞 g, sg_쥄 mode)
	{
		base.RemoveUIElements(g, mode);
		if (뽌())
		{
			adornment.RemoveUIElements(g, mode);
		}
	}

	internal void 븹(int row, int column)
	{
		rowIndex = row;
		columnIndex = column;
	}

	internal void 븹(sg_쥏 type)
	{
		elementType = type;
	}

	/// <summary>
	/// Cell width less the adornment indent, never below zero.
	/// </summary>
	private int 빥()
	{
		return Math.Max(0, ((sg_쪤)this).빏() - 빏());
	}

	private int 빚()
	{
		return ((sg_쪤)this).뺽();
	}

	private int 빏()
	{
		if (!뽌())
		{
			return 0;
		}
		return adornment.뻓();
	}

	private sg_춦 비()
	{
		if (adornment == null)
		{
			adornment = new sg_춦(this);
		}
		return adornment;
	}

	private void 븹()
	{
		if (adornment != null)
		{
			adornment.빏();
		}
	}

	/// <summary>
	/// Refills the text with repeated copies of the pattern while the total stays within 65535
	/// characters. When a copy makes the text too big, that copy is removed and the method returns.
	/// The loop also stops if the measured size stops growing.
	/// </summary>
	private void 븹(sg_칀 context, string pattern, bool byHeight, bool stacked)
	{
		뻈.비();
		double lastWidth = 0.0;
		double lastHeight = 0.0;
		int passes = 0;
		while (뻈.뺲.뻿() + pattern.Length <= 65535)
		{
			passes++;
			뻈.뺲.빰(pattern);
			븹(뻈.뺲.ToString(), false);
			븹(context);
			if (byHeight ? (쁟() > 빚()) : (쁔() > 빥()))
			{
				ref sg_잗 reference = ref 뻈.뺲;
				reference.뺲(reference.뻿() - pattern.Length);
				븹(뻈.뺲.ToString(), false);
				return;
			}
			if (stacked ? (base.뺽() <= lastHeight) : (base.뺲() <= lastWidth))
			{
				break;
			}
			// After the second pass, the growth per copy gives how many more copies fit, and they
			// are appended in bulk. Example: width 100, current 20, growth 10 per copy adds 8
			// copies.
			if (passes == 2)
			{
				for (int remaining = (int)(stacked ? ((빚() - 쁟()) / (base.뺽() - lastHeight)) : ((빥() - 쁔()) / (base.뺲() - lastWidth))); remaining > 0 && 뻈.뺲.뻿() + pattern.Length <= 65535; remaining--)
				{
					뻈.뺲.빰(pattern);
				}
			}
			lastWidth = base.뺲();
			lastHeight = base.뺽();
		}
	}

	private void 븹(string text, bool removeNewLines)
	{
		if (removeNewLines)
		{
			text = text.Replace("\n", "");
		}
		((sg_쬒)this).븹(text);
	}

	void sg_췾.aat.빏(sg_쪃 value)
	{
		((sg_쪤)this).븹(value);
	}

	sg_쵎 sg_췾.aat.뼊()
	{
		return null;
	}

	sg_춼 sg_췾.aat.뼕()
	{
		return this;
	}

	/// <summary>
	/// Default type checked by 줂; 븹(sg_쥏) replaces it.
	/// </summary>
	private sg_쥏 elementType = sg_쥏.뼶;
}
