using System;

internal partial class Worksheet
{
	internal partial struct ArrayGuard
	{
		/// <summary>
		/// Makes sure this cell's formula link is not shared with other cells; if it is, the single
		/// row at position is split off into a new link and this guard is relinked to it. Returns
		/// the link index after the split.
		/// </summary>
		internal int EnsureOwnLink(꼖 book, int position)
		{
			int current = this.CellIndex;
			CellColumn.ChainLink[] links = book.GetChains();
			if (!links[current].IsSingleRow())
			{
				// Allocating a link can grow the link array, so the array must be fetched again
				// before any index is used; holding the old reference would write into a stale
				// copy.
				int created = book.sheetRegistry.Allocate();
				links = book.GetChains();
				links[created].InitializeFrom(ref links[current], created, position, position);
				// The old link gives up the row now owned by the new one, so the two links never
				// cover the same row.
				links[current].RemoveRow(current, position);
				links = book.GetChains();
				this.NotifyMoved(links, created, current, false, false);
			}
			return this.CellIndex;
		}

		/// <summary>
		/// Splits the current link so that a part starts at position. The larger half keeps the
		/// existing link index and the smaller half moves to a new link, so fewer cells have to be
		/// relinked. Returns the index of the link that starts at position.
		/// </summary>
		internal int SplitLinkAt(꼖 book, int position)
		{
			int current = this.CellIndex;
			CellColumn.ChainLink[] links = book.GetChains();
			// When the link already starts at position, nothing is split.
			if (links[current].Start == position)
			{
				return this.CellIndex;
			}
			int created = book.sheetRegistry.Allocate();
			links = book.GetChains();
			// Example: Start 10, End 20, position 16 gives 6 >= 4, so the tail 16..20 goes to the
			// new link and the current link keeps 10..15.
			if (position - links[current].Start >= links[current].End - position)
			{
				links[created].InitializeFrom(ref links[current], created, position, links[current].End);
				links[current].SetEnd(position - 1);
				if (links[current].GetSource() != null)
				{
					links[current].GetSource().InsertAfter(created, current, false, false);
				}
				return created;
			}
			// In the other branch the head Start..position-1 goes to the new link and the current
			// link is narrowed to begin at position, so the current link is the one returned.
			links[created].InitializeFrom(ref links[current], created, links[current].Start, position - 1);
			links[current].SetStart(position);
			if (links[current].GetSource() != null)
			{
				links[current].GetSource().InsertBefore(created, current, false, false);
			}
			return current;
		}

		/// <summary>
		/// Mirror of the split above, at the end side: makes position the last row of a link.
		/// Returns the link that ends at position; a link that already ends there is returned
		/// unchanged.
		/// </summary>
		internal int SplitLinkAfter(꼖 book, int position)
		{
			int current = this.CellIndex;
			CellColumn.ChainLink[] links = book.GetChains();
			if (links[current].End == position)
			{
				return this.CellIndex;
			}
			// Example: Start 10, End 20, position 12 gives 3 >= 8, which is false, so the head
			// 10..12 moves to a new link and the current link keeps 13..20.
			if (position + 1 - links[current].Start >= links[current].End - (position + 1))
			{
				int created = book.sheetRegistry.Allocate();
				links = book.GetChains();
				links[created].InitializeFrom(ref links[current], created, position + 1, links[current].End);
				links[current].SetEnd(position);
				if (links[current].GetSource() != null)
				{
					links[current].GetSource().InsertAfter(created, current, false, false);
				}
				return current;
			}
			int split = book.sheetRegistry.Allocate();
			links = book.GetChains();
			links[split].InitializeFrom(ref links[current], split, links[current].Start, position);
			links[current].SetStart(position + 1);
			if (links[current].GetSource() != null)
			{
				links[current].GetSource().InsertBefore(split, current, false, false);
			}
			return split;
		}

		internal bool 쎒(꼖 book)
		{
			return book.GetChains()[this.CellIndex].IsSingleRow();
		}

		internal bool 종()
		{
			return (this.GetFlagBits() & CellFlags.셳) != 0;
		}

		/// <summary>
		/// True when the owning link is a volatile or a circular chain, or when the formula itself
		/// is volatile.
		/// </summary>
		internal bool IsVolatile(꼖 book)
		{
			CalcChain link = this.GetCalcChain(book);
			return link.HasBitZero() || link.HasBitEight() || this.GetFormula(book).IsVolatile();
		}

		/// <summary>
		/// Logical values are stored as doubles: any non-zero value reads as true, and only 0.0
		/// reads as false.
		/// </summary>
		internal bool ToLogical(ref double value)
		{
			return value != 0.0;
		}

		internal void SetLogicalValue(ref double value, bool flag)
		{
			value = (flag ? 1.0 : 0.0);
		}

		/// <summary>
		/// The kind must be set to logical before the payload is written, so that readers decode
		/// the double as a flag and not as a number.
		/// </summary>
		internal void SetLogical(꼖 book, ref double value, bool flag)
		{
			this.SetValueKind(book, Worksheet.CellAlignmentKind.Logical, ref value);
			this.SetLogicalValue(ref value, flag);
		}

		internal bool 숨(꼖 book, int position)
		{
			return book.GetChains()[this.CellIndex].IsCursorBefore(position);
		}

		internal bool 셳(꼖 book, int position)
		{
			return book.GetChains()[this.CellIndex].IsCursorBefore(position) || this.셳();
		}

		/// <summary>
		/// Writes a computed result into the cell only when the row is covered by this link. The
		/// result is released at the end whether or not it was stored.
		/// </summary>
		internal void StoreResult(꼖 book, FormulaCore.CalcValue result, int position, ref double value)
		{
			if (this.숨(book, position))
			{
				switch (result.GetKind())
				{
				case FormulaCore.FormulaValueKind.Number:
					// A zero numeric result is stored as the empty kind, which reads as the number 0.
					if (result.dno != 0.0)
					{
						value = result.dno;
						this.complexFlag = 1;
					}
					else
					{
						this.SetNoneKind(book, ref value);
						value = 0.0;
					}
					break;
				case FormulaCore.FormulaValueKind.Logical:
					this.SetLogical(book, ref value, result.GetBool());
					break;
				case FormulaCore.FormulaValueKind.Text:
					this.SetText(this.GetWorksheet(book), ref result.dnp, ref value);
					break;
				case FormulaCore.FormulaValueKind.Error:
					this.SetError(book, ref value, result.GetErrorCode());
					break;
				}
				CalcChain link = this.GetCalcChain(book);
				// The root link is never marked by this step; only non-root links are flagged
				// after a store.
				if (!link.IsRoot())
				{
					link.Invalidate(true);
				}
			}
			result.SetEmpty();
		}

		internal double 쀉(ref double value)
		{
			return value;
		}

		internal bool IsPrecisionAsDisplayed()
		{
			return (this.GetFlagBits() & CellFlags.PrecisionAsDisplayed) != 0;
		}

		internal void SetPrecisionAsDisplayed(bool enabled)
		{
			if (enabled)
			{
				this.SetFlags(this.GetFlagBits() | CellFlags.PrecisionAsDisplayed);
				return;
			}
			// -3 clears only bit 1, the same bit that is set in the branch above, and keeps every
			// other flag.
			this.SetFlags(this.GetFlagBits() & (CellFlags)(-3));
		}

		internal CalcChain GetCalcChain(꼖 book)
		{
			return book.GetChains()[this.cellIndex].GetSource();
		}

		internal Worksheet.CellAlignmentKind 윛()
		{
			return this.GetValueKind();
		}

		/// <summary>
		/// Builds the formula text as "=..." in the buffer. Braces are added only when asArray is
		/// requested and the formula is an array formula; otherwise asArray is cleared so that no
		/// closing brace is written.
		/// </summary>
		internal void WriteFormulaText(꼖 book, ref CalcEngine.CalcContext context, int row, ref EscapedNameBuffer buffer, SpreadsheetGear.ReferenceStyle referenceStyle, bool asArray)
		{
			buffer.Resize(0);
			if (asArray)
			{
				if (this.GetFormula(book).IsArrayOrDataTable())
				{
					buffer.SetText('{');
				}
				else
				{
					asArray = false;
				}
			}
			buffer.삾('=');
			book.calcEngine.WriteFormula(ref context, new CellColumn.Navigator(this.GetColumn(book), row), this.GetFormula(book), referenceStyle, ref buffer);
			if (asArray)
			{
				buffer.삾('}');
			}
		}

		/// <summary>
		/// Each kind is mapped to a type code through 壔.凇. Errors are also recorded on the context
		/// before the code is returned.
		/// </summary>
		internal int GetTypeCode(ref CalcEngine.CalcContext context, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return FormulaCore.FormulaResult.HashNumber(ref value);
			case Worksheet.CellAlignmentKind.None:
				return 0;
			case Worksheet.CellAlignmentKind.Text:
				return FormulaCore.FormulaResult.HashText(ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
			case Worksheet.CellAlignmentKind.EmptyText:
				return 0;
			case Worksheet.CellAlignmentKind.Logical:
				return FormulaCore.FormulaResult.HashLogical(this.ToLogical(ref value));
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				return FormulaCore.FormulaResult.HashError(valueError);
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Index-style reads: number and blank give -2, text gives -1, and an error gives 1. A
		/// logical converts to an int and is reduced by 1 when offset is set, so true with offset
		/// becomes 0.
		/// </summary>
		internal int 뽔(ref CalcEngine.CalcContext context, bool offset, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.None:
			case Worksheet.CellAlignmentKind.Number:
				return -2;
			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.EmptyText:
				return -1;
			case Worksheet.CellAlignmentKind.Logical:
				return (int)value - (offset ? 1 : 0);
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				return 1;
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Three-way comparison against other. Kinds are ranked as number or blank, then text, then
		/// logical (2), then error (3). A blank is compared as zero, so other = 5 returns -1.
		/// </summary>
		internal int CompareWith(ref CalcEngine.CalcContext context, ref double value, ref double other)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return global::MathUtil.CompareApprox(value, other);
			case Worksheet.CellAlignmentKind.None:
				if (0.0 < other)
				{
					return -1;
				}
				if (0.0 > other)
				{
					return 1;
				}
				return 0;
			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.EmptyText:
				return 1;
			case Worksheet.CellAlignmentKind.Logical:
				return 2;
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				return 3;
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Same ranking as the comparison above, but this one neither refreshes the cell nor uses
		/// the same numeric comparer.
		/// </summary>
		internal int CompareWithoutRefresh(ref CalcEngine.CalcContext context, ref double value, ref double other)
		{
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return global::MathUtil.Compare(ref value, ref other);

			case Worksheet.CellAlignmentKind.None:
				if (0.0 < other)
				{
					return -1;
				}
				if (0.0 > other)
				{
					return 1;
				}
				return 0;

			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.EmptyText:
				return 1;

			case Worksheet.CellAlignmentKind.Logical:
				return 2;

			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				return 3;
			}

			default:
				return 0;
			}
		}

		/// <summary>
		/// Compares the cell with text. Number and blank rank below text (-1), and logical and
		/// error rank above it (1 and 2).
		/// </summary>
		internal int CompareWithText(ref CalcEngine.CalcContext context, ref EscapedNameBuffer text, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.None:
			case Worksheet.CellAlignmentKind.Number:
				return -1;
			case Worksheet.CellAlignmentKind.Text:
				return context.DefaultContext.CompareIgnoreCase(ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)], ref text);
			case Worksheet.CellAlignmentKind.EmptyText:
				// Empty text against text: equal to empty text, below any other.
				return (text.CharCount() != 0) ? -1 : 0;
			case Worksheet.CellAlignmentKind.Logical:
				return 1;
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				return 2;
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Each result is negated, because the formula compares itself against the cell and the
		/// caller needs the cell-first order.
		/// </summary>
		internal int CompareWithFormula(ref CalcEngine.CalcContext context, FormulaCore.Formula2 formula, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return -formula.CompareValueWithNumber(ref context, ref value);
			case Worksheet.CellAlignmentKind.None:
				return -formula.CompareValueWithBlank(ref context);
			case Worksheet.CellAlignmentKind.Text:
				return -formula.CompareValueWithText(ref context, ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
			case Worksheet.CellAlignmentKind.EmptyText:
				return -formula.CompareValueWithEmptyText(ref context, EscapedNameBuffer.SharedScratch);
			case Worksheet.CellAlignmentKind.Logical:
				return -formula.CompareValueWithLogical(ref context, this.ToLogical(ref value));
			case Worksheet.CellAlignmentKind.Error:
				context.ReportError(this.GetErrorValue(ref value));
				return -1;
			default:
				return 0;
			}
		}

		internal int 셳(ref CalcEngine.CalcContext context, FormulaCore.FormulaResult operand, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return -operand.CompareWithNumber(ref context, ref value);
			case Worksheet.CellAlignmentKind.None:
				return -operand.CompareWithEmpty(ref context);
			case Worksheet.CellAlignmentKind.Text:
				return -operand.CompareWithText(ref context, ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
			case Worksheet.CellAlignmentKind.EmptyText:
				return -operand.CompareWithEmptyText(ref context, EscapedNameBuffer.SharedScratch);
			case Worksheet.CellAlignmentKind.Logical:
				return -operand.CompareWithLogical(ref context, this.ToLogical(ref value));
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				return -operand.CompareWithError(ref context, valueError);
			}
			default:
				return 0;
			}
		}

		internal int 삾(ref CalcEngine.CalcContext context, FormulaCore.FormulaResult operand, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return -operand.CompareWithNumberForMatch(ref context, ref value);
			case Worksheet.CellAlignmentKind.None:
				return -operand.CompareWithEmpty(ref context);
			case Worksheet.CellAlignmentKind.Text:
				return -operand.CompareWithText(ref context, ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
			case Worksheet.CellAlignmentKind.EmptyText:
				return -operand.CompareWithEmptyText(ref context, EscapedNameBuffer.SharedScratch);
			case Worksheet.CellAlignmentKind.Logical:
				return -operand.CompareWithLogical(ref context, this.ToLogical(ref value));
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				return -operand.CompareWithError(ref context, valueError);
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// These two variants skip this.식(ref context), so the caller must have refreshed the cell
		/// first.
		/// </summary>
		internal int 쀉(ref CalcEngine.CalcContext context, FormulaCore.FormulaResult operand, ref double value)
		{
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return -operand.CompareWithNumber(ref context, ref value);
			case Worksheet.CellAlignmentKind.None:
				return -operand.CompareWithEmpty(ref context);
			case Worksheet.CellAlignmentKind.Text:
				return -operand.CompareWithText(ref context, ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
			case Worksheet.CellAlignmentKind.EmptyText:
				return -operand.CompareWithEmptyText(ref context, EscapedNameBuffer.SharedScratch);
			case Worksheet.CellAlignmentKind.Logical:
				return -operand.CompareWithLogical(ref context, this.ToLogical(ref value));
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				return -operand.CompareWithError(ref context, valueError);
			}
			default:
				return 0;
			}
		}

		internal int 뽔(ref CalcEngine.CalcContext context, FormulaCore.FormulaResult operand, ref double value)
		{
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return -operand.CompareWithNumberForMatch(ref context, ref value);
			case Worksheet.CellAlignmentKind.None:
				return -operand.CompareWithEmpty(ref context);
			case Worksheet.CellAlignmentKind.Text:
				return -operand.CompareWithText(ref context, ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
			case Worksheet.CellAlignmentKind.EmptyText:
				return -operand.CompareWithEmptyText(ref context, EscapedNameBuffer.SharedScratch);
			case Worksheet.CellAlignmentKind.Logical:
				return -operand.CompareWithLogical(ref context, this.ToLogical(ref value));
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				return -operand.CompareWithError(ref context, valueError);
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Sign-style ranking: a number gives its sign, a blank gives 0, text gives 1, a logical
		/// gives 2 and an error gives 3.
		/// </summary>
		internal int GetSignRank(ref CalcEngine.CalcContext context, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				if (value > 0.0)
				{
					return 1;
				}
				if (value < 0.0)
				{
					return -1;
				}
				return 0;
			case Worksheet.CellAlignmentKind.None:
				return 0;
			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.EmptyText:
				return 1;
			case Worksheet.CellAlignmentKind.Logical:
				return 2;
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				return 3;
			}
			default:
				return 0;
			}
		}

		internal int 얱(ref CalcEngine.CalcContext context)
		{
			this.RefreshValue(ref context);
			return (this.GetValueKind() == Worksheet.CellAlignmentKind.EmptyText) ? 1 : 0;
		}

		internal int CountEmptyText()
		{
			return (this.GetValueKind() == Worksheet.CellAlignmentKind.EmptyText) ? 1 : 0;
		}

		/// <summary>
		/// Feeds the value into an aggregation. Text and errors flush the pending state only when
		/// context.Values.쭙() is true. A logical counts as 1.0 or flushes in that mode, and
		/// otherwise is passed on as a flag.
		/// </summary>
		internal void AddToAggregation(ref CalcEngine.CalcContext context, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				context.AddNumber(value);
				return;
			case Worksheet.CellAlignmentKind.None:
				context.FlushState();
				return;
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				if (context.Values.IsNumericMode())
				{
					context.FlushState();
				}
				return;
			}
			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.EmptyText:
				if (context.Values.IsNumericMode())
				{
					context.FlushState();
				}
				return;
			case Worksheet.CellAlignmentKind.Logical:
			{
				bool flag = this.ToLogical(ref value);
				if (context.Values.IsNumericMode())
				{
					if (flag)
					{
						context.AddNumber(1.0);
						return;
					}
					context.FlushState();
					return;
				}
				else
				{
					context.AddBool(flag);
				}
				break;
			}
			default:
				return;
			}
		}

		internal void 뽔(ref CalcEngine.CalcContext context, FormulaCore.FormulaResult operand, FormulaCore.Formula2 writer, ref double value)
		{
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				writer.PostProcess(ref context, value);
				return;
			case Worksheet.CellAlignmentKind.None:
				writer.PostProcess(ref context, 0.0);
				return;
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				if (context.Values.IsNumericMode())
				{
					context.FlushState();
				}
				return;
			}
			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.EmptyText:
				this.쀉(ref context, (FormulaCore.CalcValue)operand, ref value);
				writer.PostProcess(ref context, ((FormulaCore.CalcValue)operand).ToNumber(ref context));
				return;
			case Worksheet.CellAlignmentKind.Logical:
				writer.AddBool(ref context, this.ToLogical(ref value));
				return;
			default:
				return;
			}
		}

#if V0_NO_V1_CALLER // only caller: CellColumn.Calculation.cs WriteArray(ref 壔.ArrayWriter2), whose one caller is V0's (SpreadsheetGear/Advanced/Cells/CellTable.cs:433, itself under this guard); no build declares ArrayWriter2 (V0 struct 삋)
		/// <summary>
		/// An error kind writes the context error after recording the operand's error. A logical is
		/// written as ValueError.Value here and is not converted.
		/// </summary>
		internal void 뽔(ref CalcEngine.CalcContext context, 壔.凇 operand, ref 壔.ArrayWriter2 writer, ref double value)
		{
			switch (this.식())
			{
			case Worksheet.CellAlignmentKind.Number:
				writer.뽔(value);
				return;
			case Worksheet.CellAlignmentKind.None:
				writer.뽔(0.0);
				return;
			case Worksheet.CellAlignmentKind.Error:
				context.삾(((壔.匬)operand).큌());
				writer.뽔(context.Error);
				break;
			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.EmptyText:
				this.쀉(ref context, (壔.匬)operand, ref value);
				writer.뽔(ref context, ((壔.匬)operand).GetText());
				return;
			case Worksheet.CellAlignmentKind.Logical:
				writer.뽔(SpreadsheetGear.ValueError.Value);
				return;
			default:
				break;
			}
		}
#endif

		internal void 왦(ref CalcEngine.CalcContext context, ref double value)
		{
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				context.AddNumber(value);
				return;
			case Worksheet.CellAlignmentKind.None:
				context.FlushState();
				return;
			case Worksheet.CellAlignmentKind.Error:
			{
				SpreadsheetGear.ValueError valueError = this.GetErrorValue(ref value);
				context.ReportError(valueError);
				if (context.Values.IsNumericMode())
				{
					context.FlushState();
				}
				return;
			}
			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.EmptyText:
				if (context.Values.IsNumericMode())
				{
					context.FlushState();
				}
				return;
			case Worksheet.CellAlignmentKind.Logical:
			{
				bool flag = this.ToLogical(ref value);
				if (context.Values.IsNumericMode())
				{
					if (flag)
					{
						context.AddNumber(1.0);
						return;
					}
					context.FlushState();
					return;
				}
				else
				{
					context.AddBool(flag);
				}
				break;
			}
			default:
				return;
			}
		}

		/// <summary>
		/// Only numbers are pushed; kind 0 adds a placeholder, and every other kind adds nothing.
		/// </summary>
		internal void PushNumber(ref CalcEngine.CalcContext context, ref double value)
		{
			if (this.GetValueKind() == Worksheet.CellAlignmentKind.Number)
			{
				context.Values.삾(value);
				return;
			}
			if (0 == this.GetValueKind())
			{
				context.Values.CountBlank();
			}
		}

		internal SpreadsheetGear.ValueError GetErrorOrNone(ref double value)
		{
			if (this.GetValueKind() != Worksheet.CellAlignmentKind.Error)
			{
				return SpreadsheetGear.ValueError.None;
			}
			return this.GetErrorValue(ref value);
		}

		internal void WriteFormulaToBuffer(꼖 book, int row, bool asArray, out EscapedNameBuffer text)
		{
			book.addressBuffer.Resize(0);
			this.WriteFormulaText(book, ref book.calcEngine.GetFrame().state, row, ref book.addressBuffer, book.GetReferenceStyle(), asArray);
			text = book.addressBuffer;
		}

		internal bool MatchesCriteria(꼖 book, int row, Worksheet.AutoFilterImpl.AutoFilterColumn.CriteriaBase criteria, ref double value)
		{
			this.RecalculateIfNeeded(book, row);
			int detail = this.GetSpan(book);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return criteria.bme(row, detail, value);
			case Worksheet.CellAlignmentKind.None:
				return criteria.bme(row, detail, 0.0);
			case Worksheet.CellAlignmentKind.Text:
				return criteria.ᵰ(row, detail, this.GetEngineFormulas(book)[this.GetStringIndex(ref value)]);
			case Worksheet.CellAlignmentKind.EmptyText:
				return criteria.ᵰ(row, detail, EscapedNameBuffer.SharedScratch);
			case Worksheet.CellAlignmentKind.Logical:
				return criteria.ḥ(row, detail, this.ToLogical(ref value));
			case Worksheet.CellAlignmentKind.Error:
				return criteria.Ớ(row, detail, this.GetErrorValue(ref value));
			default:
				return false;
			}
		}

		/// <summary>
		/// Truthiness: a number is true when it is non-zero and a blank is false. Text is parsed by
		/// the context, and an empty string sets #VALUE!.
		/// </summary>
		internal bool ToBoolean(ref CalcEngine.CalcContext context, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Logical:
				return this.ToLogical(ref value);
			case Worksheet.CellAlignmentKind.Number:
				return value != 0.0;
			case Worksheet.CellAlignmentKind.None:
				return false;
			case Worksheet.CellAlignmentKind.Text:
				return context.ParseLogical(ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
			case Worksheet.CellAlignmentKind.EmptyText:
				context.ReportError(SpreadsheetGear.ValueError.Value);
				return false;
			case Worksheet.CellAlignmentKind.Error:
				context.ReportError(this.GetErrorValue(ref value));
				return false;
			default:
				return false;
			}
		}

		internal double ToNumber(ref CalcEngine.CalcContext context, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return value;
			case Worksheet.CellAlignmentKind.None:
				return 0.0;
			case Worksheet.CellAlignmentKind.Text:
				return context.ParseNumber(ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
			case Worksheet.CellAlignmentKind.EmptyText:
				context.ReportError(SpreadsheetGear.ValueError.Value);
				return 0.0;
			case Worksheet.CellAlignmentKind.Logical:
				return value;
			case Worksheet.CellAlignmentKind.Error:
				context.ReportError(this.GetErrorValue(ref value));
				return 0.0;
			default:
				return 0.0;
			}
		}

		internal void 뽔(ref CalcEngine.CalcContext context, ref EscapedNameBuffer text, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				text.Resize(0);
				text.AppendRoundTripNumber(value, context.DefaultContext);
				return;
			case Worksheet.CellAlignmentKind.None:
				text.SetText('0');
				return;
			case Worksheet.CellAlignmentKind.Logical:
				text.SetText(context.DefaultContext.LogicalText(this.ToLogical(ref value)));
				return;
			case Worksheet.CellAlignmentKind.Text:
				text.SetText(ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
				return;
			case Worksheet.CellAlignmentKind.EmptyText:
				text.Resize(0);
				return;
			case Worksheet.CellAlignmentKind.Error:
				text.Resize(0);
				context.ReportError(this.GetErrorValue(ref value));
				return;
			default:
				return;
			}
		}

		internal void 셳(ref CalcEngine.CalcContext context, FormulaCore.CalcValue result, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				result.SetValue(value);
				return;
			case Worksheet.CellAlignmentKind.None:
				result.SetZero();
				return;
			case Worksheet.CellAlignmentKind.Text:
				result.SetValue(ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
				return;
			case Worksheet.CellAlignmentKind.EmptyText:
				result.SetEmptyText();
				return;
			case Worksheet.CellAlignmentKind.Logical:
				result.SetValue(this.ToLogical(ref value));
				return;
			case Worksheet.CellAlignmentKind.Error:
				result.SetError(ref context, this.GetErrorValue(ref value));
				return;
			default:
				return;
			}
		}

		internal void 삾(ref CalcEngine.CalcContext context, FormulaCore.CalcValue result, ref double value)
		{
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				result.SetValue(value);
				return;
			case Worksheet.CellAlignmentKind.None:
				result.SetZero();
				return;
			case Worksheet.CellAlignmentKind.Text:
				result.SetValue(ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
				return;
			case Worksheet.CellAlignmentKind.EmptyText:
				result.SetEmptyText();
				return;
			case Worksheet.CellAlignmentKind.Logical:
				result.SetValue(this.ToLogical(ref value));
				return;
			case Worksheet.CellAlignmentKind.Error:
				result.SetError(ref context, this.GetErrorValue(ref value));
				return;
			default:
				return;
			}
		}

		internal void 쀉(ref CalcEngine.CalcContext context, FormulaCore.CalcValue result, ref double value)
		{
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				result.SetValue(value);
				return;
			case Worksheet.CellAlignmentKind.None:
				result.SetZero();
				return;
			case Worksheet.CellAlignmentKind.Text:
				result.SetValue(ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
				return;
			case Worksheet.CellAlignmentKind.EmptyText:
				result.SetEmptyText();
				return;
			case Worksheet.CellAlignmentKind.Logical:
				result.SetValue(this.ToLogical(ref value));
				return;
			case Worksheet.CellAlignmentKind.Error:
				result.SetError(ref context, this.GetErrorValue(ref value));
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// When recalculation grows the node count, the value is not settled yet, so false is
		/// returned and result is left untouched.
		/// </summary>
		internal bool 뽔(ref CalcEngine.CalcContext context, FormulaCore.CalcValue result, ref double value)
		{
			if (this.뽔(ref context))
			{
				int nodeCount = context.NodeCount();
				this.쀉(ref context);
				if (nodeCount < context.NodeCount())
				{
					return false;
				}
			}
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				result.SetValue(value);
				return true;
			case Worksheet.CellAlignmentKind.None:
				result.SetZero();
				return true;
			case Worksheet.CellAlignmentKind.Text:
				result.SetValue(ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
				return true;
			case Worksheet.CellAlignmentKind.EmptyText:
				result.SetEmptyText();
				return true;
			case Worksheet.CellAlignmentKind.Logical:
				result.SetValue(this.ToLogical(ref value));
				return true;
			case Worksheet.CellAlignmentKind.Error:
				result.SetError(ref context, this.GetErrorValue(ref value));
				return true;
			default:
				return true;
			}
		}

		internal FormulaCore.FormulaValueKind 쓼(ref CalcEngine.CalcContext context)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
			case Worksheet.CellAlignmentKind.None:
				return FormulaCore.FormulaValueKind.Number;
			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.EmptyText:
				return FormulaCore.FormulaValueKind.Text;
			case Worksheet.CellAlignmentKind.Logical:
				return FormulaCore.FormulaValueKind.Logical;
			case Worksheet.CellAlignmentKind.Error:
				return FormulaCore.FormulaValueKind.Error;
			default:
				return FormulaCore.FormulaValueKind.Error;
			}
		}

		/// <summary>
		/// Numeric coercion in which text and logicals become 0. They raise #VALUE! only when
		/// context.IsReadOnly is set.
		/// </summary>
		internal double ToNumberOrZero(ref CalcEngine.CalcContext context, ref double value)
		{
			this.RefreshValue(ref context);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return value;
			case Worksheet.CellAlignmentKind.None:
				return 0.0;
			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.Logical:
			case Worksheet.CellAlignmentKind.EmptyText:
				if (context.IsReadOnly)
				{
					context.ReportError(SpreadsheetGear.ValueError.Value);
				}
				return 0.0;
			case Worksheet.CellAlignmentKind.Error:
				context.ReportError(this.GetErrorValue(ref value));
				return 0.0;
			default:
				return 0.0;
			}
		}

		internal double ToNumberOrZeroWithoutRefresh(ref CalcEngine.CalcContext context, ref double value)
		{
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return value;
			case Worksheet.CellAlignmentKind.None:
				return 0.0;
			case Worksheet.CellAlignmentKind.Text:
			case Worksheet.CellAlignmentKind.Logical:
			case Worksheet.CellAlignmentKind.EmptyText:
				if (context.IsReadOnly)
				{
					context.ReportError(SpreadsheetGear.ValueError.Value);
				}
				return 0.0;
			case Worksheet.CellAlignmentKind.Error:
				context.ReportError(this.GetErrorValue(ref value));
				return 0.0;
			default:
				return 0.0;
			}
		}

		internal bool 뽔(ref CalcEngine.CalcContext context, ref EscapedNameBuffer text, WorkbookCulture.ArgFlags flags, ref double value)
		{
			if (this.GetValueKind() == Worksheet.CellAlignmentKind.Text)
			{
				return context.DefaultContext.MatchesCriterion(ref text, ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)], flags);
			}
			EscapedNameBuffer empty = EscapedNameBuffer.SharedScratch;
			return this.GetValueKind() == Worksheet.CellAlignmentKind.EmptyText && context.DefaultContext.MatchesCriterion(ref text, ref empty, flags);
		}

		internal EscapedNameBuffer GetTextOrEmpty(꼖 book, ref double value)
		{
			if (this.GetValueKind() == Worksheet.CellAlignmentKind.Text)
			{
				return this.GetEngineFormulas(book)[this.GetStringIndex(ref value)];
			}
			return EscapedNameBuffer.SharedScratch;
		}

		internal void GetTextBuffer(꼖 book, ref double value, out EscapedNameBuffer text)
		{
			text = this.GetEngineFormulas(book)[this.GetStringIndex(ref value)];
		}

		/// <summary>
		/// Shifts the link by offset rows and hands it to cells. Start and End move together, so
		/// the span length is kept.
		/// </summary>
		internal void MoveLink(CellColumn cells, int offset)
		{
			꼖 book = cells.Dependencies();
			CellColumn.ChainLink[] links = book.GetChains();
			links[this.CellIndex].Start += offset;
			links[this.CellIndex].End += offset;
			links[this.CellIndex].Owner = cells;
			this.셳(book);
		}

		internal void 뽔(CellColumn cells, int offset)
		{
			cells.Dependencies().GetChains()[this.CellIndex].CollapseTo(offset);
		}

		/// <summary>
		/// Makes sure the rows first..last belong to cells. When the link spans beyond that range,
		/// the overlap is split into a new link and every guard in it is repointed. Returns end + 1
		/// so the caller can go on after this link.
		/// </summary>
		internal int 뽔(CellColumn cells, int first, int last, Worksheet.ArrayGuard[] guards, int guardIndex)
		{
			int current = this.CellIndex;
			꼖 book = cells.Dependencies();
			CellColumn.ChainLink[] links = book.GetChains();
			int start = links[current].Start;
			int end = links[current].End;
			if (links[current].Owner != cells)
			{
				if (start >= first && end <= last)
				{
					links[this.CellIndex].Owner = cells;
				}
				else
				{
					// The range is clamped to the link: Start 5, End 9, first 3, last 12 gives the
					// rows 5..9.
					if (first < start)
					{
						first = start;
					}
					if (last > end)
					{
						last = end;
					}
					int created = book.sheetRegistry.Allocate();
					links = book.GetChains();
					links[created].Initialize(cells, first, last, first - 1, links[current].GetFormula());
					// guardIndex must move forward once for each row so that the guards stay
					// aligned with the rows first..last.
					for (int i = first; i <= last; i++)
					{
						guards[guardIndex].cellIndex = created;
						if (guards[guardIndex].HasPayload)
						{
							links[created].MarkDirty();
						}
						guardIndex++;
					}
					links[created].GetFormula().AddUse();
					links[current].RemoveRows(current, first, last);
					links = book.GetChains();
					this.NotifyMoved(links, created, current, false, true);
				}
			}
			return end + 1;
		}

		internal int 뽔(CellColumn source, int sourceRow, ref double value, CellColumn target, int targetRow, FormulaCore.CopyContext copier, ref Worksheet.ArrayGuard destination, int slot, bool keepLinks)
		{
			꼖 targetBook = target.Dependencies();
			// A destination that already holds a link detaches it before the new formula is
			// written.
			if (destination.CellIndex != 0)
			{
				destination.RemoveCell(targetBook, targetRow, ref target.CellSlots.Items[slot]);
			}
			FormulaCore.Formula2 formula = this.GetFormula(source.Dependencies());
			if (copier != null)
			{
				Worksheet sheet = target.Context;
				bool shared;
				FormulaScope table = this.GetDependencyKind(source.Dependencies(), out shared);
				FormulaCore.Formula2 adjusted = copier.CopyFormula(formula, sourceRow, source.Epoch, targetRow, target.Epoch, table, sheet, shared);
				if (adjusted == null)
				{
					// A copy that cannot be adjusted, which the message ties to TABLE(...), is
					// rejected here rather than storing a null formula.
					throw new NotImplementedException("Cannot copy cells with TABLE(...)");
				}
				formula = adjusted;
			}
			destination.CopyFrom(target.Context, target.LinkFormula(targetRow, formula), ref target.CellSlots.Items[slot], source.Context, ref this, ref value);
			if (copier != null)
			{
				copier.GetTargetEngine().EndParse();
			}
			if (keepLinks)
			{
				int linkIndex = destination.CellIndex;
				if (targetBook.GetChains()[linkIndex].GetSource() == null)
				{
					target.Calculator().QueueNewFormulaLink(linkIndex);
				}
			}
			else
			{
				// Without keepLinks the destination link's Generation is set to 255.
				targetBook.GetChains()[destination.CellIndex].Generation = 255;
			}
			return destination.CellIndex;
		}

		internal void 뽔(CellColumn source, int sourceRow, ref double value, CellColumn target, int targetRow, ref Worksheet.ArrayGuard destination, ref double slotValue, int slot)
		{
			if (destination.CellIndex != 0)
			{
				destination.RemoveCell(target.Dependencies(), targetRow, ref slotValue);
			}
			destination.CopyFrom(target.Context, slot, ref slotValue, source.Context, ref this, ref value);
		}

		/// <summary>
		/// Adds the value to a running sum and count. A number adds to both, kind 0 adds only to
		/// the count, and other kinds are skipped.
		/// </summary>
		internal void 뽔(꼖 book, int row, ref double value, ref double sum, ref int count)
		{
			this.RecalculateIfNeeded(book, row);
			Worksheet.CellAlignmentKind kind = this.윛();
			if (kind != 0)
			{
				if (kind == Worksheet.CellAlignmentKind.Number)
				{
					sum += value;
					count++;
					return;
				}
			}
			else
			{
				count++;
			}
		}

		internal void AddNumberTo(INumberSink sink, ref double value)
		{
			Worksheet.CellAlignmentKind kind = this.윛();
			if (kind != 0)
			{
				if (kind == Worksheet.CellAlignmentKind.Number)
				{
					sink.AddNumber(value);
					return;
				}
			}
			else
			{
				sink.AddNumber(0.0);
			}
		}

		internal void 뽔(꼖 book, INonNumericValueVisitor sink, ref double value)
		{
			switch (this.윛())
			{
			case Worksheet.CellAlignmentKind.Text:
				sink.VisitFormulaText(ref this.GetEngineFormulas(book)[this.GetStringIndex(ref value)]);
				return;
			case Worksheet.CellAlignmentKind.Logical:
				sink.VisitCode(CellColumn.EncodeBoolean(this.ToLogical(ref value)));
				return;
			case Worksheet.CellAlignmentKind.Error:
				sink.VisitCode(CellColumn.EncodeError(this.GetErrorValue(ref value)));
				return;
			default:
				return;
			}
		}

		internal Worksheet.CellAlignmentKind GetValueKindAt(꼖 book, int row)
		{
			this.RecalculateIfNeeded(book, row);
			return this.윛();
		}

		/// <summary>
		/// Boxes the value for outside callers. The final default case treats every remaining kind
		/// as an error.
		/// </summary>
		internal object GetBoxedValue(꼖 book, int row, ref double value)
		{
			this.RecalculateIfNeeded(book, row);
			switch (this.GetValueKind())
			{
			case Worksheet.CellAlignmentKind.Number:
				return BoxedValues.Box(value);
			case Worksheet.CellAlignmentKind.None:
				return BoxedValues.Zero;
			case Worksheet.CellAlignmentKind.Text:
				return this.GetEngineFormulas(book)[this.GetStringIndex(ref value)].ToString();
			case Worksheet.CellAlignmentKind.EmptyText:
				return string.Empty;
			case Worksheet.CellAlignmentKind.Logical:
				return BoxedValues.Box(this.ToLogical(ref value));
			default:
				return BoxedValues.Box(this.GetErrorValue(ref value));
			}
		}
	}
}
