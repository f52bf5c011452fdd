internal partial class FormulaCore
{
	// The formula text of the reference nodes of this workbook (no build
	// holds the nodes' text writers): the cell or area placed from the cell the text is written for
	// (CalcEngine.WriteFormula sets the context's row and column), in the context's reference style,
	// through the workbook set's address writers (꼖.AppendCellReference / AppendRangeAddress:
	// $ for an absolute part in A1, R[offset]C[offset] for a relative one in R1C1). A sheet name
	// (꼖.AppendSheetName, quoted when needed, then !) stands before it when the token is a 3-D one
	// (Ref3d/Area3d, a reference typed with its sheet) or the sheet is not the one written for
	// (guess). The token writers write the token, the sheet entry of a 3-D one (the emitter's
	// 뽔(䰚)), then the placed cell or area as the token reader (CalcEngine.ParseFormula) reads it
	// back: rows in 16 bits, each column in its low byte with the relative flags in the top two bits
	// (0x8000 row, 0x4000 column). A name's token holds the name's place in the order the
	// workbook sorts its names (Name records stand in that order).

	internal abstract partial class SheetCellReference
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			if (!AppendSheetText(ref state, ref text))
			{
				return;
			}
			state.Engine.AppendCellReference(PlacedRow(ref state), PlacedColumn(ref state), state.currentRow, state.currentCol, !rowRelative, !columnRelative, false, false, state.referenceMode, ref text);
		}

		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			EmitSheet(ref state);
			state.emitter.WriteUInt16(PlacedRow(ref state));
			state.emitter.WriteUInt16(SheetAreaReference.ColumnField(PlacedColumn(ref state), rowRelative, columnRelative));
		}

		/// <summary>The sheet entry before the cell: none for a reference of this workbook's sheets.</summary>
		protected virtual void EmitSheet(ref CalcEngine.CalcContext state)
		{
		}

		/// <summary>
		/// The sheet part before the cell: the node's own sheet when it must be named (see above).
		/// False when the part is a deleted sheet's #REF! in a package, which takes no cell after it.
		/// </summary>
		protected virtual bool AppendSheetText(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text)
		{
			if (sheet != null && (IsThreeDToken(GetCode()) || sheet != state.ActiveReferences))
			{
				state.Engine.AppendSheetName(sheet, false, ref text);
			}
			return true;
		}

		/// <summary>Whether a reference token is a 3-D one (Ref3d, Area3d, RefErr3d, AreaErr3d of any class).</summary>
		internal static bool IsThreeDToken(FormulaTokens.FormulaTokenCode token)
		{
			int code = (int)token & 0x1F;
			return code >= 0x1A && code <= 0x1D;
		}
	}

	internal partial class ExternalReference
	{
		/// <summary>
		/// The external sheet entry writes its own book and sheet part with its separator (䰚.쐲(ref ctx, ref text)),
		/// or #REF! alone for a deleted sheet, false in a package (the text is no proper reference there).
		/// </summary>
		protected override bool AppendSheetText(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text)
		{
			return externalSheet.AppendReferenceText(ref state, ref text);
		}

		protected override void EmitSheet(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteSheetEntry(externalSheet);
		}
	}

	internal partial class SheetAreaReference
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			if (sheet != null && (SheetCellReference.IsThreeDToken(GetCode()) || sheet != state.ActiveReferences))
			{
				state.Engine.AppendSheetName(sheet, false, ref text);
			}
			AppendArea(ref state, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, ref text);
		}

		/// <summary>
		/// An area as written in the context's cell (relative ends moved by that cell, wrapped to the
		/// grid); 娾 and 宨 write their area through it.
		/// </summary>
		internal static void AppendArea(ref CalcEngine.CalcContext state, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, ref EscapedNameBuffer text)
		{
			int row1 = firstRowRelative ? (firstRow + state.currentRow) & 1048575 : firstRow;
			int column1 = firstColumnRelative ? (firstColumn + state.currentCol) & 16383 : firstColumn;
			int row2 = lastRowRelative ? (lastRow + state.currentRow) & 1048575 : lastRow;
			int column2 = lastColumnRelative ? (lastColumn + state.currentCol) & 16383 : lastColumn;
			// An area always shows both ends (forceRange), A1:A1 included, as it was entered.
			state.Engine.AppendRangeAddress(row1, column1, row2, column2, state.currentRow, state.currentCol, !firstRowRelative, !firstColumnRelative, !lastRowRelative, !lastColumnRelative, true, false, state.referenceMode, ref text);
		}

		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			EmitArea(ref state, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative);
		}

		/// <summary>An area's token fields, placed as AppendArea places it: both rows, then both columns.</summary>
		internal static void EmitArea(ref CalcEngine.CalcContext state, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative)
		{
			state.emitter.WriteUInt16(firstRowRelative ? (firstRow + state.currentRow) & 1048575 : firstRow);
			state.emitter.WriteUInt16(lastRowRelative ? (lastRow + state.currentRow) & 1048575 : lastRow);
			state.emitter.WriteUInt16(ColumnField(firstColumnRelative ? (firstColumn + state.currentCol) & 16383 : firstColumn, firstRowRelative, firstColumnRelative));
			state.emitter.WriteUInt16(ColumnField(lastColumnRelative ? (lastColumn + state.currentCol) & 16383 : lastColumn, lastRowRelative, lastColumnRelative));
		}

		/// <summary>A column field: the column's low byte (the last column 16383 becomes 255) and the relative flags.</summary>
		internal static int ColumnField(int column, bool rowRelative, bool columnRelative)
		{
			return (column & 255) | (rowRelative ? 0x8000 : 0) | (columnRelative ? 0x4000 : 0);
		}
	}

	internal partial class ExternalAreaReferenceNode
	{
		/// <summary>The external sheet entry's book and sheet part (䰚.쐲(ref ctx, ref text), with its separator), then the area as 娾 writes it.</summary>
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			if (externalSheet.AppendReferenceText(ref state, ref text))
			{
				SheetAreaReference.AppendArea(ref state, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, ref text);
			}
		}

		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteSheetEntry(externalSheet);
			SheetAreaReference.EmitArea(ref state, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative);
		}
	}

	/// <summary>A deleted area: #REF! in the context's culture.</summary>
	internal partial class DeletedAreaReferenceNode
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			text.식(state.DefaultContext.ErrorText(SpreadsheetGear.ValueError.Ref));
		}

		/// <summary>The token and the area's eight bytes, which the token reader skips, as zeros.</summary>
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteUInt16(0);
			state.emitter.WriteUInt16(0);
			state.emitter.WriteUInt16(0);
			state.emitter.WriteUInt16(0);
		}
	}

	/// <summary>A deleted cell: #REF! in the context's culture.</summary>
	internal partial class DeletedCellNode
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			text.식(state.DefaultContext.ErrorText(SpreadsheetGear.ValueError.Ref));
		}

		/// <summary>The token and the cell's four bytes, which the token reader skips, as zeros.</summary>
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteUInt16(0);
			state.emitter.WriteUInt16(0);
		}
	}

	/// <summary>A deleted cell through an external sheet entry: the entry's part, then #REF!.</summary>
	internal partial class DeletedExternalCellReference
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			if (externalSheet.AppendReferenceText(ref state, ref text))
			{
				text.식(state.DefaultContext.ErrorText(SpreadsheetGear.ValueError.Ref));
			}
		}

		/// <summary>The token, the sheet entry and the cell's four bytes, which the token reader skips, as zeros.</summary>
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteSheetEntry(externalSheet);
			state.emitter.WriteUInt16(0);
			state.emitter.WriteUInt16(0);
		}
	}

	/// <summary>A deleted area through an external sheet entry: the entry's part, then #REF!.</summary>
	internal partial class NumericLiteralNode
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			if (externalSheet.AppendReferenceText(ref state, ref text))
			{
				text.식(state.DefaultContext.ErrorText(SpreadsheetGear.ValueError.Ref));
			}
		}

		/// <summary>The token, the sheet entry and the area's eight bytes, which the token reader skips, as zeros.</summary>
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteSheetEntry(externalSheet);
			state.emitter.WriteUInt16(0);
			state.emitter.WriteUInt16(0);
			state.emitter.WriteUInt16(0);
			state.emitter.WriteUInt16(0);
		}
	}

	/// <summary>A defined name of this workbook: its name.</summary>
	internal partial class DefinedNameNode
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			text.식(definedName.GetNameText().ToString());
		}

		/// <summary>The token, the name's place among the workbook's sorted names plus one, 16 reserved bits.</summary>
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteUInt16(System.Array.IndexOf(definedName.GetPool().GetSorted(), definedName) + 1);
			state.emitter.WriteUInt16(0);
		}
	}

	/// <summary>
	/// A name through an external sheet entry: another workbook's name is written after the
	/// book part (䰚.쓹(ref ctx, ref text): [n]! in a package, else the book's own text), this
	/// workbook's name of another sheet after that sheet's part (䰚.쐲(ref ctx, ref text)). An
	/// add-in or own-book name (the link's 왦(): a function name the parser did not know) is
	/// written bare, as it was typed (guess).
	/// </summary>
	internal partial class ExternalNameNode
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			if (externalName != null)
			{
				if (!externalSheet.GetBook().IsInternal())
				{
					externalSheet.AppendBookPrefix(ref state, ref text);
				}
				text.식(externalName.GetNameText(true));
				return;
			}
			if (externalSheet.GetFirstWorksheet() == null && definedName.GetSheet() != null)
			{
				// A copied sheet's node (Formula.CopyContext.cs) holds the name through its book's
				// entry, with no sheet: the sheet written is the name's own.
				if (!externalSheet.AppendReferenceText(ref state, definedName.GetSheet().Index, ref text, false))
				{
					return;
				}
			}
			else if (!externalSheet.AppendReferenceText(ref state, ref text))
			{
				return;
			}
			text.식(definedName.GetNameText().ToString());
		}

		/// <summary>
		/// NameX: the token, the sheet entry, the name's number plus one (another workbook's name:
		/// its place among its link's ExternName records; this workbook's: as DefinedNameNode's), 16 reserved bits.
		/// </summary>
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteSheetEntry(externalSheet);
			state.emitter.WriteUInt16((externalName != null ? ((IndexedItem<ExternalName>)externalName).GetSlotIndex() : System.Array.IndexOf(definedName.GetPool().GetSorted(), definedName)) + 1);
			state.emitter.WriteUInt16(0);
		}
	}

	/// <summary>
	/// Spaces or line breaks around an operand (space attribute: count in the high byte, kind in the
	/// low byte). Text: kinds 4/5 (before a closing parenthesis) after the operand's text, before its
	/// last ")" when it ends with one; kinds 0/1 over a binary operator, which the parser wraps in
	/// the spaces it read before the operator (CalcEngine.ParseLevel), before the operator's symbol;
	/// the other kinds before the operand's text (guesses from the
	/// file format's kinds: 0/2/4/6 spaces, 1/3/5 line breaks). Tokens: the attribute token (Attr,
	/// option 0x40, the 16-bit spacing) stands before the token it belongs to: after the operand's
	/// own operands (as the operand's tail, ITokenTail), or for kinds 4/5 after the whole operand, as the
	/// token reader (DependencyNode.ParseFormula) attaches it.
	/// </summary>
	internal partial class SpacingNode : ITokenTail
	{
		private int Kind => spacing & 0xFF;

		private int Count => spacing >> 8;

		private void AppendSpacing(ref EscapedNameBuffer text)
		{
			char c = (Kind & 1) != 0 ? '\n' : ' ';
			for (int i = 0; i < Count; i++)
			{
				text.삾(c);
			}
		}

		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			if (Kind == 4 || Kind == 5)
			{
				EscapedNameBuffer inner = default(EscapedNameBuffer);
				operand.AppendText(ref state, tail, ref inner);
				string written = inner.ToString();
				if (written.EndsWith(")"))
				{
					text.식(written.Substring(0, written.Length - 1));
					AppendSpacing(ref text);
					text.삾(')');
				}
				else
				{
					text.식(written);
					AppendSpacing(ref text);
				}
				return;
			}
			int code = (int)operand.GetCode();
			if (Kind <= 1 && operand.ChildCount() == 2 && OperatorSymbol(ref state, code) != null)
			{
				operand.GetChild(0).AppendText(ref state, null, ref text);
				AppendSpacing(ref text);
				text.식(OperatorSymbol(ref state, code));
				operand.GetChild(1).AppendText(ref state, null, ref text);
				return;
			}
			AppendSpacing(ref text);
			operand.AppendText(ref state, tail, ref text);
		}

		/// <summary>The attribute token itself (ITokenTail.EmitTail, and EmitToken).</summary>
		void ITokenTail.EmitTail(ref CalcEngine.CalcContext state)
		{
			EmitToken(ref state);
		}

		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteByte(0x40);
			state.emitter.WriteUInt16(spacing);
		}

		internal override void EmitTokens(ref CalcEngine.CalcContext state, ITokenTail tail)
		{
			if (Kind == 4 || Kind == 5 || tail != null)
			{
				operand.EmitTokens(ref state, tail);
				EmitToken(ref state);
				return;
			}
			operand.EmitTokens(ref state, this);
		}
	}
}
