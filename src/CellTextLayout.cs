/*
 * Lays out one worksheet cell's text and keeps a row of such cells in sync with scrolling and
 * redraws. ApplyAlignment turns the cell's value and range formatting into alignment, rotation,
 * wrap options and state bits. LayoutText then formats the text and measures it against the space
 * left after any decoration indent, and it widens fill characters, drops digits or repeats text
 * until the result fits. The flags field holds the per-cell bits, and an optional CellDecoration
 * is moved, drawn, reset and copied along with the text. ApplyAlignment must run before
 * LayoutText, because LayoutText reads the wrap options, the rotation and the bits that
 * ApplyAlignment sets.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SpreadsheetGear;

/// <summary>
/// Serves four callers at once: it is the measured text block itself, the alignment source for its
/// own decoration, an item of a row's cell list, and a header layout item.
/// </summary>
internal class CellTextLayout : TextBlock, CellDecoration.ICellAlignment, ICellLayoutItem, HeaderLayout.HeaderItem
{
	/// <summary>
	/// Cell coordinates, set by SetCell and zeroed by Reset; they key every worksheet, value and
	/// invalidation-band lookup below.
	/// </summary>
	private int row;

	private int column;

	/// <summary>
	/// Bit set of 䭪 values; each bool getter/setter pair below tests or flips exactly one bit,
	/// Reset clears the whole set and CopyFrom copies it wholesale.
	/// </summary>
	private 䭪 flags;

	/// <summary>
	/// Null until EnsureAlignment creates it. ClearAlignment and Reset keep the object, so once
	/// created HasAlignment stays true and the icon indent still applies.
	/// </summary>
	private CellDecoration alignment;

	/// <summary>
	/// Only the Cell kind gets GetMargins' zero-top rule; SetKind changes it.
	/// </summary>
	private UIElementKind kind = UIElementKind.Cell;

	[SpecialName]
	private int AvailableWidth()
	{
		// Clamped at zero: a width of 40 with a 16-pixel icon leaves 24, and a width of 10 leaves
		// 0 rather than -6.
		return Math.Max(0, ((LayoutElement)this).GetWidth() - IndentWidth());
	}

	[SpecialName]
	private int AvailableHeight()
	{
		return ((LayoutElement)this).GetHeight();
	}

	[SpecialName]
	private int IndentWidth()
	{
		if (!HasAlignment())
		{
			return 0;
		}
		return GetAlignment().IconSize();
	}

	[SpecialName]
	CellDecoration.AlignmentFlags CellDecoration.ICellAlignment.GetFlags()
	{
		CellDecoration.AlignmentFlags result = CellDecoration.AlignmentFlags.None;
		// 뛝 returns false here, so only an override can make the decoration use the vertical
		// offset.
		if (뛝())
		{
			result |= CellDecoration.AlignmentFlags.VerticalOffset;
		}
		return result;
	}

	[SpecialName]
	IntRect CellDecoration.ICellAlignment.GetBounds()
	{
		return ((LayoutElement)this).GetPixelBox();
	}

	[SpecialName]
	HAlign CellDecoration.ICellAlignment.GetHorizontalAlign()
	{
		// The decoration sees Left whenever IsEditable is true, and the block's own horizontal
		// alignment otherwise.
		if (!IsEditable())
		{
			return base.HorizontalAlignment();
		}
		return HAlign.Left;
	}

	[SpecialName]
	VAlign CellDecoration.ICellAlignment.GetVerticalAlign()
	{
		return ((TextElement)this).VerticalAlignment();
	}

	[SpecialName]
	int HeaderLayout.HeaderItem.GetItemOffsetY()
	{
		return GetCellColumn();
	}

	[SpecialName]
	int HeaderLayout.HeaderItem.GetItemOffsetX()
	{
		return GetCellRow();
	}

	[SpecialName]
	int HeaderLayout.HeaderItem.GetItemLeft()
	{
		return ((LayoutElement)this).GetX();
	}

	[SpecialName]
	int HeaderLayout.HeaderItem.GetItemRight()
	{
		return ((LayoutElement)this).GetRight();
	}

	[SpecialName]
	int HeaderLayout.HeaderItem.GetItemTop()
	{
		return ((LayoutElement)this).GetY();
	}

	[SpecialName]
	int HeaderLayout.HeaderItem.GetItemBottom()
	{
		return ((LayoutElement)this).GetBottom();
	}

	[SpecialName]
	IntRect HeaderLayout.HeaderItem.GetItemRect()
	{
		return ((LayoutElement)this).GetPixelBox();
	}

	[SpecialName]
	LayoutShape HeaderLayout.HeaderItem.AsLayoutShape()
	{
		// Header code tells item kinds apart by which of AsLayoutShape and AsCellLayout returns
		// non-null.
		return null;
	}

	[SpecialName]
	CellTextLayout HeaderLayout.HeaderItem.AsCellLayout()
	{
		return this;
	}

	private CellDecoration EnsureAlignment()
	{
		if (alignment == null)
		{
			// The decoration receives this layout as its ICellAlignment, so it reads its bounds,
			// flags and alignments back from here.
			alignment = new CellDecoration(this);
		}
		return alignment;
	}

	private void ClearAlignment()
	{
		// Clears the styles but keeps the object, which leaves HasAlignment true.
		if (alignment != null)
		{
			alignment.ClearStyles();
		}
	}

	/// <summary>
	/// Appends copies of text to the line buffer until the measured size would exceed the available
	/// space, then removes the copy that overflowed. The buffer never grows past 65535 characters,
	/// and the loop stops early once a copy adds no measured size.
	/// </summary>
	private void FillWithText(RenderPass context, string text, bool vertical, bool rotated)
	{
		lineLayout.Reset();
		double lastWidth = 0.0;
		double lastHeight = 0.0;
		int repeats = 0;
		while (lineLayout.text.CharCount() + text.Length <= 65535)
		{
			repeats++;
			lineLayout.text.식(text);
			SetText(lineLayout.text.ToString(), false);
			Measure(context);
			// The vertical flag picks which dimension is checked for overflow; after an overflow
			// only the copy just appended is removed before returning.
			if (vertical ? (TopValue() > AvailableHeight()) : (TopSpread() > AvailableWidth()))
			{
				lineLayout.text.Resize(lineLayout.text.CharCount() - text.Length);
				SetText(lineLayout.text.ToString(), false);
				return;
			}
			// This stops the loop when a copy adds nothing, for example when text is empty, so the
			// estimate below always divides by a positive growth.
			if (rotated ? (base.TextHeight() <= lastHeight) : (base.TextWidth() <= lastWidth))
			{
				break;
			}
			if (repeats == 2)
			{
				// Worked case: after two copies the width is 16, after one it was 8, and the
				// available width is 100 with TopSpread 16. That gives (100-16)/8 = 10.5, so 10
				// more copies are appended unmeasured and the next pass measures them.
				double estimate = (rotated ? (AvailableHeight() - TopValue()) / (base.TextHeight() - lastHeight) : (AvailableWidth() - TopSpread()) / (base.TextWidth() - lastWidth));
				int remaining = (int)estimate;
				while (remaining > 0 && lineLayout.text.CharCount() + text.Length <= 65535)
				{
					lineLayout.text.식(text);
					remaining--;
				}
			}
			lastWidth = base.TextWidth();
			lastHeight = base.TextHeight();
		}
	}

	private void SetText(string text, bool removeLineBreaks)
	{
		if (removeLineBreaks)
		{
			// Only "\n" is removed; other characters pass through unchanged.
			text = text.Replace("\n", "");
		}
		((TextElement)this).SetText(text);
	}

	[SpecialName]
	internal int GetCellColumn()
	{
		return column;
	}

	[SpecialName]
	internal bool 풊()
	{
		return (flags & 䭪.삾) != 0;
	}

	[SpecialName]
	internal void 윛(bool value)
	{
		if (value)
		{
			flags |= 䭪.삾;
		}
		else
		{
			flags &= ~䭪.삾;
		}
	}

	/// <summary>
	/// Read by HasItemOverflow and, in LayoutText, to cap a Fill-aligned cell at its own column
	/// width.
	/// </summary>
	[SpecialName]
	internal bool HasOverflow()
	{
		return (flags & 䭪.쀉) != 0;
	}

	[SpecialName]
	internal void SetHasOverflow(bool value)
	{
		if (value)
		{
			flags |= 䭪.쀉;
		}
		else
		{
			flags &= ~䭪.쀉;
		}
	}

	[SpecialName]
	internal 䭪 GetStateFlags()
	{
		return flags;
	}

	[SpecialName]
	internal CellDecoration GetAlignment()
	{
		return alignment;
	}

	[SpecialName]
	internal bool HasAlignment()
	{
		return alignment != null;
	}

	[SpecialName]
	internal bool IsFormula()
	{
		return (flags & 䭪.윛) != 0;
	}

	[SpecialName]
	internal void SetIsFormula(bool value)
	{
		if (value)
		{
			flags |= 䭪.윛;
		}
		else
		{
			flags &= ~䭪.윛;
		}
	}

	[SpecialName]
	internal bool 큌()
	{
		return (flags & 䭪.쟐) != 0;
	}

	[SpecialName]
	internal void 쓼(bool value)
	{
		if (value)
		{
			flags |= 䭪.쟐;
		}
		else
		{
			flags &= ~䭪.쟐;
		}
	}

	[SpecialName]
	internal bool 쾗()
	{
		return (flags & 䭪.얱) != 0;
	}

	[SpecialName]
	internal void 쑇(bool value)
	{
		if (value)
		{
			flags |= 䭪.얱;
		}
		else
		{
			flags &= ~䭪.얱;
		}
	}

	[SpecialName]
	internal virtual bool 뛝()
	{
		return false;
	}

	[SpecialName]
	internal bool 컢()
	{
		return (flags & 䭪.쓼) != 0;
	}

	[SpecialName]
	internal void 쎒(bool value)
	{
		if (value)
		{
			flags |= 䭪.쓼;
		}
		else
		{
			flags &= ~䭪.쓼;
		}
	}

	[SpecialName]
	internal bool 츭()
	{
		// True if either of the two bits set from ApplyAlignment's flag7 (via 식) or flag8 (via 숨)
		// is on.
		return 쵸() || 쳃();
	}

	[SpecialName]
	internal bool 쵸()
	{
		return (flags & 䭪.식) != 0;
	}

	[SpecialName]
	internal void 식(bool value)
	{
		if (value)
		{
			flags |= 䭪.식;
		}
		else
		{
			flags &= ~䭪.식;
		}
	}

	[SpecialName]
	internal bool 쳃()
	{
		return (flags & 䭪.쎒) != 0;
	}

	[SpecialName]
	internal void 숨(bool value)
	{
		if (value)
		{
			flags |= 䭪.쎒;
		}
		else
		{
			flags &= ~䭪.쎒;
		}
	}

	[SpecialName]
	internal bool 찎()
	{
		return (flags & 䭪.쑇) != 0;
	}

	[SpecialName]
	internal void 셳(bool value)
	{
		if (value)
		{
			flags |= 䭪.쑇;
		}
		else
		{
			flags &= ~䭪.쑇;
		}
	}

	[SpecialName]
	internal bool 쭙()
	{
		return (flags & 䭪.왦) != 0;
	}

	[SpecialName]
	internal void 삾(bool value)
	{
		if (value)
		{
			flags |= 䭪.왦;
		}
		else
		{
			flags &= ~䭪.왦;
		}
	}

	[SpecialName]
	internal bool Spills()
	{
		// DrawItems hands the box of any spilling item to the gridline painter even when it does
		// not draw the text.
		return SpillsLeft() || SpillsRight();
	}

	[SpecialName]
	internal bool SpillsLeft()
	{
		return (flags & 䭪.숨) != 0;
	}

	[SpecialName]
	internal void SetSpillsLeft(bool value)
	{
		if (value)
		{
			flags |= 䭪.숨;
		}
		else
		{
			flags &= ~䭪.숨;
		}
	}

	[SpecialName]
	internal bool SpillsRight()
	{
		return (flags & 䭪.셳) != 0;
	}

	[SpecialName]
	internal void SetSpillsRight(bool value)
	{
		if (value)
		{
			flags |= 䭪.셳;
		}
		else
		{
			flags &= ~䭪.셳;
		}
	}

	[SpecialName]
	internal int GetCellRow()
	{
		return row;
	}

	[SpecialName]
	internal override UIElementKind GetElementKind()
	{
		return kind;
	}

	[SpecialName]
	internal bool NeedsFullLayout()
	{
		// Any rotation, decoration, justified axis or Order/width above 1 requires full layout; a
		// cell with none of these returns false.
		return base.Order() > 1 || base.GetWidth() > 1 || HasSmallRotation() || HasAlignment() || base.HorizontalAlignment() == HAlign.Justify || ((TextElement)this).VerticalAlignment() == VAlign.Justify;
	}

	[SpecialName]
	bool ICellLayoutItem.HasItemOverflow()
	{
		return HasOverflow();
	}

	[SpecialName]
	bool ICellLayoutItem.ItemSpills()
	{
		return Spills();
	}

	[SpecialName]
	int ICellLayoutItem.GetItemColumn()
	{
		return GetCellColumn();
	}

	IntRect ICellLayoutItem.GetItemBounds(int rowIndex, int columnIndex)
	{
		return GetCellBounds(rowIndex, columnIndex);
	}

	/// <summary>
	/// The row and column arguments are ignored; the result is always this element's pixel box.
	/// </summary>
	internal IntRect GetCellBounds(int rowIndex, int columnIndex)
	{
		return ((LayoutElement)this).GetPixelBox();
	}

	bool ICellLayoutItem.RefreshItem(RenderPass context, int first, int last, int count)
	{
		return HasChanged(context);
	}

	/// <summary>
	/// For a cell that still holds a formula, this lays the cell out again into the pass's shared
	/// primary element and compares the output with this item's; any difference returns true.
	/// Otherwise, or when they match, the answer is whether the row falls in the invalidation band.
	/// This overwrites the primary element's previous state.
	/// </summary>
	internal bool HasChanged(RenderPass context)
	{
		if (IsFormula())
		{
			SpreadsheetGear.Advanced.Cells.IValue value = context.GetValues()[GetCellRow(), GetCellColumn()];
			// A null value or a value without a formula skips the re-layout and goes straight to
			// the band check.
			if (value != null && value.HasFormula)
			{
				IRange range = context.GetCellRange()[GetCellRow(), GetCellColumn()];
				CellTextLayout other = context.GetPrimaryElement();
				other.SetCell(GetCellRow(), GetCellColumn());
				// The same pixel box gives the copy the same available width and height, so its
				// measured output is comparable.
				other.SetPixelBox(((LayoutElement)this).GetPixelBox());
				other.ApplyAlignment(context, range, value);
				other.LayoutText(context, range);
				// When neither format output holds text of its own (V0 buffer slot 0 = length 0,
				// V1 EscapedNameBuffer.쵸() = IsEmpty()), a compare of the shown strings is enough.
				// Otherwise the full line layouts are compared.
				if (lineLayout.GetText().IsEmpty() && other.lineLayout.GetText().IsEmpty())
				{
					if (!string.Equals(base.Text(), ((TextElement)other).Text()))
					{
						return true;
					}
				}
				else if (!lineLayout.ContentEquals(ref other.lineLayout))
				{
					return true;
				}
			}
		}
		// Non-formula cells reach only this check.
		return context.GetInvalidationTracker().InBand(GetCellRow());
	}

	void ICellLayoutItem.MoveItem(int rowOffset, int columnOffset)
	{
		Offset(rowOffset, columnOffset);
	}

	internal override void Offset(int rowOffset, int columnOffset)
	{
		base.Offset(rowOffset, columnOffset);
		if (HasAlignment())
		{
			// Moves the decoration by the same amounts so its icon stays with the text.
			alignment.Offset(rowOffset, columnOffset);
		}
	}

	void ICellLayoutItem.DrawItem(RenderContext renderContext, ScanContext target, int first, int last)
	{
		Draw(renderContext, target);
	}

	internal override void Draw(RenderContext renderContext, ScanContext target)
	{
		if (HasAlignment())
		{
			// Paints the decoration first, then the text.
			alignment.Paint(renderContext);
		}
		base.Draw(renderContext, target);
	}

	void ICellLayoutItem.ReleaseItemGlyphs(IGlyphStore writer)
	{
		base.ReleaseGlyphs(writer);
	}

	int ICellLayoutItem.CopyItemGlyphs(IGlyphStore writer, CharacterInfo[] items, int first, int last, ref int position, int start, int count)
	{
		return base.CopyGlyphs(writer, items, first, last, ref position, start, count);
	}

	internal override void Initialize()
	{
		base.Initialize();
		if (HasAlignment())
		{
			alignment.Initialize();
		}
	}

	internal override void Reset()
	{
		base.Reset();
		row = (column = 0);
		// Clears every state bit, so ApplyAlignment must run again before LayoutText relies on
		// them.
		flags = 䭪.뽔;
		if (HasAlignment())
		{
			alignment.Reset();
		}
	}

	internal override void RemoveUIElements(RenderContext renderContext, UIElementsMode state)
	{
		base.RemoveUIElements(renderContext, state);
		if (HasAlignment())
		{
			alignment.RemoveUIElements(renderContext, state);
		}
	}

	/// <summary>
	/// With a decoration, the left edge moves right by the icon size and the width shrinks, clamped
	/// at zero. For example, left 2, width 50 and icon 16 give left 18 and width 34.
	/// </summary>
	internal override void GetMargins(RenderPassState area, out int left, out int top, out int width, out int height)
	{
		base.GetMargins(area, out left, out top, out width, out height);
		if (HasAlignment())
		{
			int indent = GetAlignment().IconSize();
			left += indent;
			width = Math.Max(0, width - indent);
		}
		// The top margin is dropped only for Cell-kind items in graphics states 2 or 3 when 뛝 is
		// false.
		if (GetElementKind() == UIElementKind.Cell && ((int)area == 2 || (int)area == 3) && !뛝())
		{
			top = 0;
		}
	}

	internal override void CopyFrom(UIElement source)
	{
		base.CopyFrom(source);
		// The source must be a CellTextLayout; any other element makes other null and the next
		// line throws NullReferenceException.
		CellTextLayout other = source as CellTextLayout;
		row = other.row;
		column = other.column;
		flags = other.flags;
		if (other.HasAlignment())
		{
			// Copies into this item's own decoration, creating one if needed; when the source has
			// none, this item's is dropped.
			EnsureAlignment().CopyFrom(other.alignment);
		}
		else
		{
			alignment = null;
		}
	}

	internal void SetCell(int rowIndex, int columnIndex)
	{
		row = rowIndex;
		column = columnIndex;
	}

	internal void SetKind(UIElementKind value)
	{
		kind = value;
	}

	/// <summary>
	/// Resolves alignment, rotation (num), wrap (flag5), the wrap-enable option (flag6) and four
	/// state bits from the cell value and range. flag is "value is text", and flag2 is "formulas
	/// are shown".
	/// </summary>
	internal void ApplyAlignment(RenderPass context, IRange range, SpreadsheetGear.Advanced.Cells.IValue value)
	{
		SpreadsheetGear.Advanced.Cells.ValueType type = value.Type;
		bool flag = type == SpreadsheetGear.Advanced.Cells.ValueType.Text;
		bool hasFormula = value.HasFormula;
		bool flag2 = context.ShowFormulas();
		bool flag4;
		bool flag5;
		bool flag6;
		int num;
		HAlign hAlign;
		VAlign vAlign;
		// When formulas are shown, a non-text or formula cell gets plain Left/Bottom, no rotation
		// and no wrap; plain text cells still use their formatting.
		if (flag2 && (!flag || hasFormula))
		{
			flag4 = false;
			flag5 = (flag6 = false);
			num = 0;
			hAlign = HAlign.Left;
			vAlign = VAlign.Bottom;
		}
		else
		{
			// flag4 marks text without a formula and is stored through 쓼, whose bit 큌 later reads
			// to load rich-text runs.
			flag4 = flag && !hasFormula;
			flag5 = flag && range.WrapText;
			flag6 = true;
			num = range.Orientation;
			hAlign = range.HorizontalAlignment;
			vAlign = range.VerticalAlignment;
			switch (hAlign)
			{
			case HAlign.General:
				// General alignment depends on value type and rotation. Logical or error values
				// are centred; -90 gives Left, 90 gives Right, 255 gives Center, and other angles
				// follow their sign, so 45 gives Left and -30 gives Right.
				if (type == SpreadsheetGear.Advanced.Cells.ValueType.Logical || type == SpreadsheetGear.Advanced.Cells.ValueType.Error)
				{
					hAlign = HAlign.Center;
				}
				else if (num == 0)
				{
					// Unformatted general alignment: text goes left, other values go right unless
					// the cell's number format id is 49 (text "@"; V0 range.뾯().뺲(), V1 the sheet's
					// CellFormat.NumberFormat().GetFormatId()).
					hAlign = ((!flag && context.GetWorksheet().GetFormat(GetCellRow(), GetCellColumn()).NumberFormat().GetFormatId() != 49) ? HAlign.Right : HAlign.Left);
				}
				else if (num == -90)
				{
					hAlign = HAlign.Left;
				}
				else if (num == 90)
				{
					hAlign = HAlign.Right;
				}
				else if (num == 255)
				{
					hAlign = HAlign.Center;
				}
				else
				{
					hAlign = ((num > 0) ? HAlign.Left : HAlign.Right);
				}
				break;
			case HAlign.CenterAcrossSelection:
				// Centre-across-selection ignores the range's rotation.
				num = 0;
				break;
			case HAlign.Fill:
				// Fill turns off the rich-text bit, wrapping and the wrap-enable option, and
				// forces rotation 0.
				flag4 = (flag5 = (flag6 = false));
				num = 0;
				break;
			case HAlign.Justify:
			case HAlign.Distributed:
				// Justify and Distributed always wrap, even for non-text values.
				flag5 = true;
				break;
			}
			if (num == 255)
			{
				// Rotation 255 turns wrapping and the wrap-enable option off, overriding the
				// Justify/Distributed rule above.
				flag5 = (flag6 = false);
			}
		}
		bool flag7 = false;
		bool flag8 = false;
		if (!flag2)
		{
			// flag8 is decided only for unwrapped cells. Text qualifies when unrotated or strictly
			// inside ±90 degrees, non-text only when rotated strictly inside ±90. So a number at 0
			// is false, a number at 30 true, and anything at 90 or 255 false.
			if (!flag5)
			{
				if (flag)
				{
					flag8 = num == 0 || (num > -90 && num < 90);
				}
				else
				{
					flag8 = num != 0 && num > -90 && num < 90;
				}
			}
			// The 찎 and 컢 bits already on this item veto flag8 for Right and Left alignment
			// respectively.
			bool flag9 = 찎();
			bool flag10 = 컢();
			switch (hAlign)
			{
			case HAlign.Left:
				if (flag10)
				{
					flag8 = false;
				}
				break;
			case HAlign.Right:
				if (flag9)
				{
					flag8 = false;
				}
				break;
			case HAlign.Fill:
				if (flag10)
				{
					flag8 = false;
				}
				else
				{
					flag7 = true;
				}
				break;
			case HAlign.CenterAcrossSelection:
				flag7 = true;
				break;
			}
			// When either veto bit is set, both flags are cleared for an unrotated cell with 쾗 set
			// or any cell inside a merged area.
			if ((flag9 || flag10) && (flag7 || flag8) && ((쾗() && num == 0) || context.IsInMergedArea(GetCellRow(), GetCellColumn())))
			{
				flag7 = (flag8 = false);
			}
		}
		((TextElement)this).SetHorizontalAlignment(hAlign);
		((TextElement)this).SetVerticalAlignment(vAlign);
		base.SetRotation(num);
		SetIsFormula(hasFormula);
		base.SetOptionI(false);
		식(flag7);
		this.숨(flag8);
		쓼(flag4);
		// Stores "value is text" in the bit that 쭙 reads; LayoutText and Measure branch on it.
		삾(flag);
		SetWrapOptions(flag5, flag6);
	}

	/// <summary>
	/// A single wrap value drives options M, B and J together; Measure treats option M as "lay out
	/// inside the box".
	/// </summary>
	internal void SetWrapOptions(bool wrap, bool enabled)
	{
		base.SetOptionM(wrap);
		base.SetOptionB(wrap);
		base.SetOptionJ(wrap);
		((TextElement)this).SetOptionN(enabled);
	}

	/// <summary>
	/// The order is fixed: font, then the formula-view shortcut, then decoration and visibility,
	/// then number formatting, then rich runs, fill widening, digit reduction, text repetition and
	/// finally the '#' fallback. Each step measures again after changing the text.
	/// </summary>
	internal void LayoutText(RenderPass context, IRange range)
	{
		context.GetSurface().GetDevice();
		Worksheet styles = context.GetWorksheet();
		this.ApplyFont(range.Font);
		if (context.ShowFormulas())
		{
			ApplyCellStyle(context, false, out _);
			ApplyFont(context, false);
			// Hidden formulas on a sheet with protected contents get no text set here.
			if (!range.FormulaHidden || !styles.GetProtectContents())
			{
				SetText(range.Formula, false);
			}
			Measure(context);
			return;
		}
		bool smallRotation = HasSmallRotation();
		bool autoRotation = IsAutoRotation();
		// Small or automatic rotation switches all fit checks below from widths to heights.
		bool vertical = smallRotation || autoRotation;
		ApplyCellStyle(context, vertical, out bool visible);
		if (!visible)
		{
			// An invisible cell returns before any text is set.
			return;
		}
		bool numeric = 쭙();
		bool rowDirty = false;
		// Writes the formatted text into the line buffer; false means the value could not be
		// formatted, which leads to the '#' fallback when the 쭙 bit is clear.
		bool formatted = lineLayout.FormatCell(styles, GetCellRow(), GetCellColumn(), context.ShowZeros(), autoRotation, ref rowDirty);
		if (rowDirty)
		{
			MarkRowDirty(context);
		}
		if (formatted)
		{
			// Cells marked by the 큌 bit load per-run formatting; with more than one character they
			// are measured and returned, skipping fill and digit handling.
			if (큌())
			{
				EscapedNameBuffer.NameEntry[] entries;
				ChartUtil.GetCellTextRuns(styles, GetCellRow(), GetCellColumn(), out entries);
				if (entries != null && entries.Length != 0)
				{
					LoadRuns(ref lineLayout.text, entries, false);
					if (TextLength() > 1)
					{
						Measure(context);
						return;
					}
				}
			}
			ApplyFont(context, true);
			string text = lineLayout.GetText().ToString();
			// Line breaks are stripped only when the 쭙 bit is clear, option M is off and the text
			// contains "\n".
			bool removeLineBreaks = !numeric && !base.IsOptionM() && text.Contains("\n");
			SetText(text, removeLineBreaks);
			if (lineLayout.GetFillCount() > 0)
			{
				((TextElement)this).SetOptionN(false);
			}
			Measure(context);
			int steps = 0;
			bool fill = base.HorizontalAlignment() == HAlign.Fill;
			if (lineLayout.GetFillCount() > 0)
			{
				// If the text overflows even before any fill is widened, it becomes a single "#"
				// with one fill position.
				if (TopSpread() > AvailableWidth())
				{
					base.SetTopSpread(0f);
					lineLayout.Reset();
					text = "#";
					lineLayout.SetText(new EscapedNameBuffer(text));
					lineLayout.AddFill(1, lineLayout.GetText().GetChar(0));
					SetText(text, removeLineBreaks);
					Measure(context);
				}
				int stepCount = lineLayout.GetFillCount();
				int position = 0;
				int maxWidth = AvailableWidth();
				if (HasOverflow() && fill)
				{
					maxWidth = Math.Min(maxWidth, context.GetColumnWidthPixels(GetCellColumn()));
				}
				double lastWidth = base.TextWidth();
				double lastHeight = base.TextHeight();
				double[] growth = null;
				int growthCount = 0;
				// Widens fill positions one step at a time until the text no longer fits. While
				// horizontal, it records each step's width gain for the first stepCount steps and
				// then predicts the rest in one batch.
				while (vertical ? (TopValue() <= AvailableHeight()) : (TopSpread() <= maxWidth))
				{
					lineLayout.ExpandFill(ref position, 1);
					if (steps == 0 && !vertical)
					{
						growth = new double[stepCount];
					}
					steps++;
					text = lineLayout.GetText().ToString();
					SetText(text, removeLineBreaks);
					Measure(context);
					// A step that adds no measured size ends the loop, so a fill character that
					// measures as zero cannot spin forever.
					if (autoRotation ? (base.TextHeight() <= lastHeight) : (base.TextWidth() <= lastWidth))
					{
						break;
					}
					if (growth != null)
					{
						growth[growthCount] = base.TextWidth() - lastWidth;
						if (++growthCount == growth.Length)
						{
							double width = TopSpread();
							int index = 0;
							int applied = steps;
							while (true)
							{
								double delta = growth[index];
								if (width + delta >= maxWidth)
								{
									break;
								}
								steps++;
								width += delta;
								if (++index == growthCount)
								{
									index = 0;
								}
							}
							// The predicted steps are spread evenly, with the remainder going to
							// the first calls. For 3 steps over 2 fill positions the calls take 2
							// and then 1.
							int perStep = (steps - applied) / stepCount;
							int remainder = (steps - applied) % stepCount;
							while (applied < steps)
							{
								int count = perStep;
								if (remainder != 0)
								{
									count++;
									remainder--;
								}
								lineLayout.ExpandFill(ref position, count);
								applied += count;
							}
							growth = null;
							if (applied != steps)
							{
								text = lineLayout.GetText().ToString();
								SetText(text, removeLineBreaks);
								Measure(context);
							}
						}
					}
					lastWidth = base.TextWidth();
					lastHeight = base.TextHeight();
				}
				// Shrinks back one step at a time until the text fits, never below the starting
				// text because steps counts how many were added.
				while (steps != 0 && (vertical ? (TopValue() >= AvailableHeight()) : (TopSpread() > maxWidth)))
				{
					lineLayout.ShrinkFill(ref position);
					steps--;
					text = lineLayout.GetText().ToString();
					SetText(text, removeLineBreaks);
					Measure(context);
				}
			}
			if (steps == 0)
			{
				// Without fill widening, digits are dropped until the text fits. A false result
				// ends the loop and leaves formatted false, which triggers the '#' fallback below
				// when the 쭙 bit is clear.
				while (vertical ? (TopValue() > AvailableHeight()) : (TopSpread() > AvailableWidth()))
				{
					formatted = lineLayout.ReduceGeneralDigits(styles, autoRotation);
					if (!formatted)
					{
						break;
					}
					text = lineLayout.GetText().ToString();
					SetText(text, removeLineBreaks);
					Measure(context);
				}
			}
			if (formatted && IsEditable())
			{
				// Fill alignment repeats the whole formatted text across the cell, after padding
				// is applied when lines exist.
				if (fill)
				{
					if (base.LineCount() != 0)
					{
						lineLayout.ApplyPadding();
						text = lineLayout.GetText().ToString();
						SetText(text, removeLineBreaks);
					}
					FillWithText(context, base.Text(), vertical, autoRotation);
				}
				else if (removeLineBreaks && base.IsOptionN() && range.WrapText)
				{
					SetWrapOptions(true, true);
					SetText(text, false);
				}
			}
		}
		// Unformattable values become centred '#' characters repeated to the available space;
		// auto-rotated ones are centred vertically as well.
		if (!formatted && !numeric)
		{
			((TextElement)this).SetHorizontalAlignment(HAlign.Center);
			if (autoRotation)
			{
				((TextElement)this).SetVerticalAlignment(VAlign.Center);
			}
			FillWithText(context, "#", vertical, autoRotation);
		}
	}

	/// <summary>
	/// Asks the worksheet for the cell's data bar, icon, visibility and row-dirty state. The
	/// decoration is drawn only when a bar or icon is present and the pass is restricted; otherwise
	/// its styles are cleared.
	/// </summary>
	private void ApplyCellStyle(RenderPass context, bool rotated, out bool visible)
	{
		CellDataBar style = CellDataBar.Default;
		CellIconState overlay = CellIconState.Default;
		bool rowDirty = false;
		RenderContext selection = context.GetSurface();
		RenderDevice palette = selection.GetDevice();
		Worksheet styles = context.GetWorksheet();
		visible = true;
		styles.뽔(GetCellRow(), GetCellColumn(), ref style, ref overlay, ref visible, ref rowDirty);
		if (visible && rotated)
		{
			// Rotated layouts drop the icon and keep only the bar.
			overlay = CellIconState.Default;
		}
		if ((style.IsShown() || overlay.HasIcon()) && context.IsRestricted())
		{
			if (overlay.HasIcon())
			{
				// The icon width is derived from the font size converted from points to twips.
				overlay.width = styles.식(palette, palette.PointsToTwipsY(base.FontSize()));
			}
			EnsureAlignment().DrawStyle(selection, ref style, ref overlay);
		}
		else
		{
			ClearAlignment();
		}
		if (rowDirty)
		{
			MarkRowDirty(context);
		}
	}

	private void MarkRowDirty(RenderPass context)
	{
		context.GetInvalidationTracker().ExtendBand(GetCellRow());
		// A CellEntry also extends the band with its FirstColumn value.
		if ((object)this is CellEntry derived)
		{
			context.GetInvalidationTracker().ExtendBand(derived.FirstColumn);
		}
	}

	/// <summary>
	/// Starts from the block's fill colour and uses the number format's colour only when asked and
	/// when one exists. Only the style bits under mask 11 and the underline bit are exchanged with
	/// the worksheet; all other style bits are kept.
	/// </summary>
	private void ApplyFont(RenderPass context, bool useFormatColor)
	{
		SpreadsheetGear.Color color = FillColor();
		if (useFormatColor && lineLayout.HasColor())
		{
			color = lineLayout.GetColor();
		}
		Worksheet styles = context.GetWorksheet();
		FontStyleFlags style = base.FontStyle();
		FontRecord.FontFlags fontFlags = (FontRecord.FontFlags)(style & (FontStyleFlags)11);
		UnderlineStyle underlineStyle = (((style & global::FontStyleFlags.Underline) == 0) ? UnderlineStyle.None : UnderlineStyle.Single);
		bool overridden = false;
		bool rowDirty = false;
		styles.뽔(GetCellRow(), GetCellColumn(), ref fontFlags, ref underlineStyle, ref color, ref overridden, ref rowDirty);
		if (rowDirty)
		{
			MarkRowDirty(context);
		}
		style = (style & ~(FontStyleFlags)11) | ((FontStyleFlags)fontFlags & (FontStyleFlags)11);
		if (underlineStyle == UnderlineStyle.Single)
		{
			style |= global::FontStyleFlags.Underline;
		}
		else
		{
			style &= ~global::FontStyleFlags.Underline;
		}
		((TextElement)this).SetFontStyle(style);
		((TextElement)this).SetFillColor(color);
	}

	internal void Measure(RenderPass context)
	{
		// Measurement is skipped entirely unless the block reports a pending edit.
		if (!base.IsEditablePending())
		{
			return;
		}
		if (base.IsOptionM())
		{
			double a;
			double a2;
			if (HasSmallRotation())
			{
				// Wrapped text fills the box. A quarter turn swaps width and height, and other
				// small rotations use the smaller side for both, so a 60x20 box at 45 degrees
				// gives 20 and 20.
				if (base.IsQuarterTurn())
				{
					a = AvailableHeight();
					a2 = AvailableWidth();
				}
				else
				{
					a = (a2 = Math.Min(AvailableWidth(), AvailableHeight()));
				}
			}
			else
			{
				a = AvailableWidth();
				a2 = AvailableHeight();
			}
			base.SetTopSpread(ChartUtil.ToFloat(a));
			base.SetTopValue(ChartUtil.ToFloat(a2));
		}
		else
		{
			double num;
			if (HasSmallRotation())
			{
				// Unwrapped rotated text with the 쭙 bit may run along the slant: height 20 at 30
				// degrees gives 20 / sin 30° = 40.
				if (쭙())
				{
					double num2 = AngleMath.ToRadians(Math.Abs((double)base.Rotation()));
					num = AvailableHeight() / Math.Sin(num2);
				}
				else
				{
					num = 0.0;
				}
			}
			else
			{
				// Unrotated unwrapped text may extend up to the pass's overflow limit.
				num = context.OverflowLimit();
			}
			base.SetTopSpread(ChartUtil.ToFloat(num));
		}
		EnsureLayout(context.GetSurface(), context.GetScan());
	}

	void HeaderLayout.HeaderItem.SetItemRect(IntRect value)
	{
		((LayoutElement)this).SetPixelBox(value);
	}

	/// <summary>
	/// A row's cell items. The first and last items give its column span, which is -1 for both when
	/// the list is empty.
	/// </summary>
	internal class CellLayoutList : UIElement.UIList<CellTextLayout>, HeaderLayout.HeaderCollection, ICellBlock
	{
		[SpecialName]
		internal int GetFirstColumn()
		{
			if (Count() <= 0)
			{
				return -1;
			}
			return First().GetCellColumn();
		}

		[SpecialName]
		internal int GetLastColumn()
		{
			if (Count() <= 0)
			{
				return -1;
			}
			return Last().GetCellColumn();
		}

		[SpecialName]
		int HeaderLayout.HeaderCollection.GetItemCount()
		{
			return Count();
		}

		[SpecialName]
		HeaderLayout.HeaderItem HeaderLayout.HeaderCollection.GetHeaderItem(int index)
		{
			return this[index];
		}

		[SpecialName]
		int ICellBlock.GetFirstColumn()
		{
			return GetFirstColumn();
		}

		[SpecialName]
		int ICellBlock.GetLastColumn()
		{
			return GetLastColumn();
		}

		[SpecialName]
		ICellLayoutItem ICellBlock.GetLastElement()
		{
			return Last();
		}

		[SpecialName]
		int ICellBlock.GetCount()
		{
			return Count();
		}

		[SpecialName]
		ICellLayoutItem ICellBlock.GetItem(int index)
		{
			return this[index];
		}

		/// <summary>
		/// Follows a column scroll. A negative offset keeps items at or after the new first column,
		/// moving them down to the front, and recycles the rest. Otherwise it walks from the end,
		/// recycling items past the new last column. For example, columns [3,4,5,6] with a new
		/// first column of 5 leave [5,6].
		/// </summary>
		internal void UpdateForScroll(RenderPass context)
		{
			ViewTracker.AxisTracker tracker = context.GetLayout().Tracker().GetColumnTracker();
			if (!tracker.HasMoved())
			{
				return;
			}
			int first = tracker.GetCurrentStart();
			int last = tracker.GetCurrentEnd();
			int offset = tracker.GetOffset();
			if (offset < 0)
			{
				int kept = 0;
				for (int i = 0; i < Count(); i++)
				{
					CellTextLayout item = this[i];
					if (item.GetCellColumn() >= first)
					{
						int target = kept++;
						if (!ReferenceEquals(this[target], item))
						{
							this[target] = item;
							this[i] = null;
						}
						item.Offset(offset, 0);
					}
					else
					{
						// Recycled items keep their state; Reset is not called on them here.
						RecycleWithoutReset(item);
						this[i] = null;
					}
				}
				Truncate(kept);
				return;
			}
			for (int i = Count() - 1; i >= 0; i--)
			{
				CellTextLayout item = this[i];
				if (item.GetCellColumn() <= last)
				{
					item.Offset(offset, 0);
				}
				else
				{
					RecycleWithoutReset(item);
					this[i] = null;
					Truncate(Count() - 1);
				}
			}
		}

		internal void 뽔()
		{
		}

		internal override UIElement CreateUIElement()
		{
			return new CellTextLayout();
		}

		internal CellTextLayout AcquireForColumn(RenderPass context, int columnIndex)
		{
			// A column before the pass's current column is inserted at the index the pass hands
			// out; other columns use Acquire.
			if (columnIndex < context.CurrentColumn())
			{
				int index = context.NextSequence();
				return Insert(index);
			}
			return Acquire();
		}

		/// <summary>
		/// The range arguments are ignored. Items are checked in index order and the first change
		/// returns true, and each check may overwrite the pass's primary element.
		/// </summary>
		internal bool HasChangedItem(RenderPass context, int first, int last, int count)
		{
			for (int i = 0; i < Count(); i++)
			{
				if (this[i].HasChanged(context))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Nothing is drawn unless this is a full redraw. Spilling items are drawn in full and
		/// their boxes go to the gridline painter, which happens even when they are not drawn.
		/// Other items are drawn only in graphics states 2 or 3 or when their cell is in an invalid
		/// range.
		/// </summary>
		internal void DrawItems(RenderPass context, int first, int last)
		{
			RenderContext selection = context.GetSurface();
			ScanContext target = context.GetScan();
			GridlinesAppearance overflow = context.GetOwner().GetGridlines();
			AreaList region = context.InvalidRanges();
			bool render = context.IsFullRedraw();
			RenderPassState kind = context.GetGraphicsState();
			bool renderAll = false;
			if ((int)kind == 2 || (int)kind == 3)
			{
				renderAll = true;
			}
			for (int i = 0; i < Count(); i++)
			{
				CellTextLayout item = this[i];
				if (item.Spills())
				{
					if (render)
					{
						item.Draw(selection, target);
					}
					overflow.뽔(context, ((LayoutElement)item).GetPixelBox());
				}
				else if (render)
				{
					if (renderAll || region.Contains(item.GetCellRow(), item.GetCellColumn()))
					{
						item.Draw(selection, target);
					}
				}
			}
		}

		void HeaderLayout.HeaderCollection.Reset(int count)
		{
			Trim(count);
		}

		[SpecialName]
		LayoutShape.LayoutShapeList HeaderLayout.HeaderCollection.AsShapeList()
		{
			return null;
		}

		[SpecialName]
		CellLayoutList HeaderLayout.HeaderCollection.AsCellLayoutList()
		{
			return this;
		}

		void ICellBlock.Reset(int count)
		{
			Trim(count);
		}

		void ICellBlock.UpdateItems(RenderPass context)
		{
			UpdateForScroll(context);
		}

		void ICellBlock.EndItems()
		{
			뽔();
		}

		CellTextLayout ICellBlock.CreateItemLayout(RenderPass context, int columnIndex)
		{
			return AcquireForColumn(context, columnIndex);
		}

		[SpecialName]
		CellLayoutList ICellBlock.AsLayoutList()
		{
			return this;
		}

		[SpecialName]
		CellTextElement.CellBlockList ICellBlock.AsBlockList()
		{
			return null;
		}

		void ICellBlock.MoveItems(int rowOffset, int columnOffset)
		{
			// UIList.Remove(a, b) offsets every live element by (a, b).
			Remove(rowOffset, columnOffset);
		}

		bool ICellBlock.RefreshItems(RenderPass context, int first, int last, int count)
		{
			return HasChangedItem(context, first, last, count);
		}

		void ICellBlock.RenderItems(RenderPass context, int first, int last)
		{
			DrawItems(context, first, last);
		}
	}
}

/// <summary>
/// The cell layout's state bits (its flags field); 뽔 is none, set when the layout is cleared.
/// </summary>
[Flags]
internal enum 䭪
{
	뽔 = 0,
	/// <summary>
	/// Accessor pairs for each bit: 쀉 HasOverflow, 삾 풊/윛, 셳 SpillsRight, 숨 SpillsLeft, 식 쵸/식, 쎒
	/// 쳃/숨, 쑇 찎/셳, 쓼 컢/쎒, 얱 쾗/쑇, 왦 쭙/삾, 윛 IsFormula, 쟐 큌/쓼.
	/// </summary>
	쀉 = 1,
	삾 = 2,
	셳 = 4,
	숨 = 8,
	식 = 0x10,
	쎒 = 0x20,
	쑇 = 0x40,
	쓼 = 0x80,
	얱 = 0x100,
	왦 = 0x200,
	윛 = 0x400,
	쟐 = 0x800,
	/// <summary>
	/// The clip bit of a cell's text segment (CellText.cs, V1 CellTextElement, which copies these flags): V0's
	/// flag set has a 13th member that V0's cell layout never reads.
	/// </summary>
	Clip = 0x1000
}

/// <summary>
/// An item of a row's cell list as the list, the scan and the glyph writers reach it: its column
/// (쪤()), its box, the check that its text is still current, moving, drawing and its glyphs.
/// </summary>
internal interface ICellLayoutItem
{
	bool HasItemOverflow();

	bool ItemSpills();

	int GetItemColumn();

	/// <summary>
	/// CellTextLayout returns its own pixel box whatever coordinates are passed.
	/// </summary>
	IntRect GetItemBounds(int rowIndex, int columnIndex);

	/// <summary>
	/// True means the item's output or its row needs redrawing.
	/// </summary>
	bool RefreshItem(RenderPass context, int first, int last, int count);

	void MoveItem(int rowOffset, int columnOffset);

	void DrawItem(RenderContext renderContext, ScanContext target, int first, int last);

	void ReleaseItemGlyphs(IGlyphStore writer);

	int CopyItemGlyphs(IGlyphStore writer, CharacterInfo[] items, int first, int last, ref int position, int start, int count);
}

/// <summary>
/// A row's list of cell items as the sheet's cell blocks reach it: its columns and count, its
/// items, resetting, moving, refreshing and drawing (CellTextLayout.CellLayoutList's explicit members).
/// </summary>
internal interface ICellBlock
{
	int GetFirstColumn();

	int GetLastColumn();

	ICellLayoutItem GetLastElement();

	int GetCount();

	ICellLayoutItem GetItem(int index);

	void Reset(int count);

	void UpdateItems(RenderPass context);

	void EndItems();

	CellTextLayout CreateItemLayout(RenderPass context, int columnIndex);

	CellTextLayout.CellLayoutList AsLayoutList();

	/// <summary>
	/// CellLayoutList returns null here and itself from AsLayoutList, so callers reach the concrete
	/// list through whichever is non-null.
	/// </summary>
	CellTextElement.CellBlockList AsBlockList();

	void MoveItems(int rowOffset, int columnOffset);

	bool RefreshItems(RenderPass context, int first, int last, int count);

	void RenderItems(RenderPass context, int first, int last);
}
