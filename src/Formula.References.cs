internal partial class FormulaCore
{
	/// <summary>
	/// An area reference on a sheet of this workbook (CalcEngine.CreateAreaReference): relative
	/// rows and columns are held as offsets from the cell that holds the formula.
	/// </summary>
	internal partial class SheetAreaReference : Formula2
	{
		private readonly Worksheet sheet;

		private readonly int firstRow;

		private readonly int firstColumn;

		private readonly int lastRow;

		private readonly int lastColumn;

		private readonly bool firstRowRelative;

		private readonly bool firstColumnRelative;

		private readonly bool lastRowRelative;

		private readonly bool lastColumnRelative;

		private readonly FormulaScope referenceMode;

		internal SheetAreaReference(FormulaTokens.FormulaTokenCode token, Worksheet sheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, FormulaScope referenceMode)
			: base(token, 0, 0)
		{
			this.sheet = sheet;
			this.firstRow = firstRow;
			this.firstRowRelative = firstRowRelative;
			this.firstColumn = firstColumn;
			this.firstColumnRelative = firstColumnRelative;
			this.lastRow = lastRow;
			this.lastRowRelative = lastRowRelative;
			this.lastColumn = lastColumn;
			this.lastColumnRelative = lastColumnRelative;
			this.referenceMode = referenceMode;
		}

		internal int GetFirstRow() => firstRow;

		internal int GetFirstColumn() => firstColumn;

		internal int GetLastRow() => lastRow;

		internal int GetLastColumn() => lastColumn;

		internal bool IsFirstRowRelative() => firstRowRelative;

		internal bool IsFirstColumnRelative() => firstColumnRelative;

		internal bool IsLastRowRelative() => lastRowRelative;

		internal bool IsLastColumnRelative() => lastColumnRelative;

		internal override bool HasRelativeReferences() => firstRowRelative || firstColumnRelative || lastRowRelative || lastColumnRelative;

		public override bool BaseEquals(Formula2 other)
		{
			SheetAreaReference area = other as SheetAreaReference;
			return area != null && area.GetType() == GetType() && area.GetCode() == GetCode() && area.sheet == sheet && area.firstRow == firstRow && area.firstColumn == firstColumn && area.lastRow == lastRow && area.lastColumn == lastColumn && area.firstRowRelative == firstRowRelative && area.firstColumnRelative == firstColumnRelative && area.lastRowRelative == lastRowRelative && area.lastColumnRelative == lastColumnRelative && area.referenceMode == referenceMode;
		}

		/// <summary>
		/// The area, placed from the cell being calculated, becomes a reference in the target (as
		/// V1's readers expect: ROW/COLUMN/CELL/OFFSET, MATCH's column cache, Worksheet.DataValidation.cs kinds 5/7);
		/// 凇 reads its cells on demand (size, items, 쟐). V0's copy of the values into an array
		/// (戅.쀉(ref ctx, 凇)) is no longer used here.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			state.StartRow = firstRowRelative ? (firstRow + state.currentRow) & 1048575 : firstRow;
			state.StartCol = firstColumnRelative ? (firstColumn + state.currentCol) & 16383 : firstColumn;
			state.EndRow = lastRowRelative ? (lastRow + state.currentRow) & 1048575 : lastRow;
			state.EndCol = lastColumnRelative ? (lastColumn + state.currentCol) & 16383 : lastColumn;
			GridRect area = new GridRect(System.Math.Min(state.StartRow, state.EndRow), System.Math.Min(state.StartCol, state.EndCol), System.Math.Max(state.StartRow, state.EndRow), System.Math.Max(state.StartCol, state.EndCol));
			target.SetReference(sheet, ref area);
		}

		/// <summary>
		/// The area, placed as in Calc from A1 (as a name's formula holds it), when it is on the
		/// sheet: the range a name refers to (IRange.Name; a name goes with its sheet's copy).
		/// </summary>
		internal override bool TryGetRange(Worksheet sheet, ref GridRect range)
		{
			if (this.sheet != sheet)
			{
				return false;
			}
			range = GridRect.CreateOrdered(firstRow & 1048575, firstColumn & 16383, lastRow & 1048575, lastColumn & 16383);
			return true;
		}

		/// <summary>The area, placed as in Calc, hands its cells' values to the collecting function.</summary>
		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			state.StartRow = firstRowRelative ? (firstRow + state.currentRow) & 1048575 : firstRow;
			state.StartCol = firstColumnRelative ? (firstColumn + state.currentCol) & 16383 : firstColumn;
			state.EndRow = lastRowRelative ? (lastRow + state.currentRow) & 1048575 : lastRow;
			state.EndCol = lastColumnRelative ? (lastColumn + state.currentCol) & 16383 : lastColumn;
			sheet.CollectValues(ref state);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return context.AdjustArea(this);
		}

		/// <summary>A reference holds its sheet, cells or name itself: there is nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}
	}

	/// <summary>
	/// An area reference through an external sheet entry (䰚): a 3-D reference, or one into
	/// another workbook (CalcEngine.CreateExternalAreaReference).
	/// </summary>
	internal partial class ExternalAreaReferenceNode : Formula2
	{
		private readonly ExternSheetEntry externalSheet;

		private readonly int firstRow;

		private readonly int firstColumn;

		private readonly int lastRow;

		private readonly int lastColumn;

		private readonly bool firstRowRelative;

		private readonly bool firstColumnRelative;

		private readonly bool lastRowRelative;

		private readonly bool lastColumnRelative;

		private readonly FormulaScope referenceMode;

		internal ExternalAreaReferenceNode(FormulaTokens.FormulaTokenCode token, ExternSheetEntry externalSheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, FormulaScope referenceMode)
			: base(token, 0, 0)
		{
			this.externalSheet = externalSheet;
			this.firstRow = firstRow;
			this.firstRowRelative = firstRowRelative;
			this.firstColumn = firstColumn;
			this.firstColumnRelative = firstColumnRelative;
			this.lastRow = lastRow;
			this.lastRowRelative = lastRowRelative;
			this.lastColumn = lastColumn;
			this.lastColumnRelative = lastColumnRelative;
			this.referenceMode = referenceMode;
		}

		internal ExternSheetEntry GetExternalSheet() => externalSheet;

		internal override bool HasRelativeReferences() => firstRowRelative || firstColumnRelative || lastRowRelative || lastColumnRelative;

		internal int GetFirstRow() => firstRow;

		internal int GetFirstColumn() => firstColumn;

		internal int GetLastRow() => lastRow;

		internal int GetLastColumn() => lastColumn;

		internal bool IsFirstRowRelative() => firstRowRelative;

		internal bool IsFirstColumnRelative() => firstColumnRelative;

		internal bool IsLastRowRelative() => lastRowRelative;

		internal bool IsLastColumnRelative() => lastColumnRelative;

		/// <summary>
		/// The area as seen from the cell at row, column: each relative part is an offset from
		/// that cell, wrapped into the grid (1048576 rows, 16384 columns).
		/// </summary>
		internal void GetAreaAt(int row, int column, out GridRect area)
		{
			int top = firstRowRelative ? (firstRow + row) & 1048575 : firstRow;
			int left = firstColumnRelative ? (firstColumn + column) & 16383 : firstColumn;
			int bottom = lastRowRelative ? (lastRow + row) & 1048575 : lastRow;
			int right = lastColumnRelative ? (lastColumn + column) & 16383 : lastColumn;
			area = new GridRect(top, left, bottom, right);
		}

		public override bool BaseEquals(Formula2 other)
		{
			ExternalAreaReferenceNode area = other as ExternalAreaReferenceNode;
			return area != null && area.GetType() == GetType() && area.GetCode() == GetCode() && area.externalSheet == externalSheet && area.firstRow == firstRow && area.firstColumn == firstColumn && area.lastRow == lastRow && area.lastColumn == lastColumn && area.firstRowRelative == firstRowRelative && area.firstColumnRelative == firstColumnRelative && area.lastRowRelative == lastRowRelative && area.lastColumnRelative == lastColumnRelative && area.referenceMode == referenceMode;
		}

		/// <summary>
		/// The area, placed from the cell being calculated, is put in the context and evaluated
		/// through the sheet entry: one sheet gives its cells, a span #VALUE!, no sheet #REF!.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			GetAreaAt(state.currentRow, state.currentCol, out GridRect area);
			state.StartRow = area.MinRow;
			state.StartCol = area.MinColumn;
			state.EndRow = area.MaxRow;
			state.EndCol = area.MaxColumn;
			externalSheet.MakeReference(ref state, target);
		}

		/// <summary>The area, placed as in Calc, is kept in its link's snapshot (䰚.엀(ref ctx)).</summary>
		internal override void KeepLinkValues(ref CalcEngine.CalcContext state)
		{
			GetAreaAt(state.currentRow, state.currentCol, out GridRect area);
			state.StartRow = area.MinRow;
			state.StartCol = area.MinColumn;
			state.EndRow = area.MaxRow;
			state.EndCol = area.MaxColumn;
			externalSheet.KeepLinkValues(ref state);
		}

		/// <summary>As 娾: the area placed from A1, when the sheet entry is that one sheet.</summary>
		internal override bool TryGetRange(Worksheet sheet, ref GridRect range)
		{
			if (externalSheet.GetFirstWorksheet() != sheet || externalSheet.GetLastWorksheet() != sheet)
			{
				return false;
			}
			GetAreaAt(0, 0, out range);
			return true;
		}

		/// <summary>
		/// The area, placed as in Calc, hands its cells' values to the collecting function through
		/// the sheet entry (䰚.쐲(ref ctx)): one sheet's or, for a span, each sheet's in turn.
		/// </summary>
		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			GetAreaAt(state.currentRow, state.currentCol, out GridRect area);
			state.StartRow = area.MinRow;
			state.StartCol = area.MinColumn;
			state.EndRow = area.MaxRow;
			state.EndCol = area.MaxColumn;
			externalSheet.CollectValues(ref state);
		}

		/// <summary>As ExternalReference: the node's first use holds its sheet entry (the parse lets its own hold go at EndParse); the last use lets it go.</summary>
		internal override void AddUse()
		{
			if (VisitCount() == 0)
				externalSheet.AddReference();
			base.AddUse();
		}

		internal override void ReleaseUse(CalcEngine owner)
		{
			base.ReleaseUse(owner);
			if (VisitCount() == 0)
				externalSheet.Release();
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return context.AdjustExternalArea(this);
		}

		/// <summary>A reference holds its sheet, cells or name itself: there is nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}
	}

	/// <summary>A deleted area (AreaErr token): it evaluates to #REF!.</summary>
	internal partial class DeletedAreaReferenceNode : Formula2
	{
		internal DeletedAreaReferenceNode(FormulaTokens.FormulaTokenCode token)
			: base(token, 0, 0)
		{
		}

		public override bool BaseEquals(Formula2 other)
		{
			return other is DeletedAreaReferenceNode && other.GetCode() == GetCode();
		}

		/// <summary>A deleted reference evaluates to #REF!.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetError(ref state, SpreadsheetGear.ValueError.Ref);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		/// <summary>A reference holds its sheet, cells or name itself: there is nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}
	}

	/// <summary>A defined name of this workbook, used on a sheet (Name token).</summary>
	internal partial class DefinedNameNode : Formula2
	{
		private readonly DefinedName definedName;

		private readonly Worksheet sheet;

		internal DefinedNameNode(FormulaTokens.FormulaTokenCode token, DefinedName definedName, Worksheet sheet)
			: base(token, 0, 0)
		{
			this.definedName = definedName;
			this.sheet = sheet;
		}

		internal DefinedName GetDefinedName() => definedName;

		internal Worksheet GetSheet() => sheet;

		/// <summary>
		/// The name evaluated: the parse's entry or, while that is only used (no formula, the
		/// workbook entry ParseName makes for an unknown name), the sheet's own name of that text
		/// defined after the formula, which ParseName would now take first.
		/// </summary>
		private DefinedName Name()
		{
			return (definedName.GetFormula() == null && sheet != null ? definedName.GetPool().Find(definedName.GetNameText(), sheet, true) : null) ?? definedName;
		}

		public override bool BaseEquals(Formula2 other)
		{
			DefinedNameNode name = other as DefinedNameNode;
			return name != null && name.GetCode() == GetCode() && (object)name.definedName == definedName && name.sheet == sheet;
		}

		/// <summary>The name's formula is evaluated into the target; a name without one gives #NAME?.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			Name().Calc(ref state, target);
		}

		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			Name().CollectValues(ref state);
		}

		internal override void CalcArea(ref CalcEngine.CalcContext state, FormulaResult target, ref int area, bool asArray)
		{
			Name().CalcArea(ref state, target, ref area, asArray);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return context.AdjustDefinedName(this);
		}

		/// <summary>A reference holds its sheet, cells or name itself: there is nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}

		/// <summary>As ExternalNameNode: the node's first use holds its name entry (the parse lets its own hold go at EndParse); the last use lets it go.</summary>
		internal override void AddUse()
		{
			if (VisitCount() == 0)
				definedName.AddReference();
			base.AddUse();
		}

		internal override void ReleaseUse(CalcEngine owner)
		{
			base.ReleaseUse(owner);
			if (VisitCount() == 0)
				definedName.Release();
		}
	}

	/// <summary>
	/// A name reached through an external sheet entry (NameX token): a name of another workbook
	/// (䭥), or a defined name of this workbook that belongs to another sheet.
	/// </summary>
	internal partial class ExternalNameNode : Formula2
	{
		private readonly ExternSheetEntry externalSheet;

		private readonly ExternalName externalName;

		private readonly DefinedName definedName;

		internal ExternalNameNode(FormulaTokens.FormulaTokenCode token, ExternSheetEntry externalSheet, ExternalName externalName, DefinedName definedName)
			: base(token, 0, 0)
		{
			this.externalSheet = externalSheet;
			this.externalName = externalName;
			this.definedName = definedName;
		}

		public override bool BaseEquals(Formula2 other)
		{
			ExternalNameNode name = other as ExternalNameNode;
			return name != null && name.GetCode() == GetCode() && name.externalSheet == externalSheet && (object)name.externalName == externalName && (object)name.definedName == definedName;
		}

		/// <summary>The other workbook's name, or else this workbook's name of the other sheet, is evaluated into the target.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			if (externalName != null)
			{
				externalName.Evaluate(ref state, target);
				return;
			}
			definedName.Calc(ref state, target);
		}

		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			if (externalName != null)
			{
				if (!externalName.CollectValues(ref state))
				{
					base.CollectValues(ref state);
				}
				return;
			}
			definedName.CollectValues(ref state);
		}

		internal override void CalcArea(ref CalcEngine.CalcContext state, FormulaResult target, ref int area, bool asArray)
		{
			if (externalName != null)
			{
				base.CalcArea(ref state, target, ref area, asArray);
				return;
			}
			definedName.CalcArea(ref state, target, ref area, asArray);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return context.AdjustExternalName(this);
		}

		/// <summary>A reference holds its sheet, cells or name itself: there is nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}

		/// <summary>As ExternalReference: the node's first use holds its sheet entry and its name entry, the other workbook's or this one's (the parse lets its own holds go at EndParse); the last use lets them go.</summary>
		internal override void AddUse()
		{
			if (VisitCount() == 0)
			{
				externalSheet.AddReference();
				externalName?.AddReference();
				definedName?.AddReference();
			}
			base.AddUse();
		}

		internal override void ReleaseUse(CalcEngine owner)
		{
			base.ReleaseUse(owner);
			if (VisitCount() == 0)
			{
				externalSheet.Release();
				externalName?.Release();
				definedName?.Release();
			}
		}
	}

	/// <summary>A deleted cell (RefErr token): it evaluates to #REF!.</summary>
	internal partial class DeletedCellNode : Formula2
	{
		internal DeletedCellNode(FormulaTokens.FormulaTokenCode token)
			: base(token, 0, 0)
		{
		}

		public override bool BaseEquals(Formula2 other)
		{
			return other is DeletedCellNode && other.GetCode() == GetCode();
		}

		/// <summary>A deleted reference evaluates to #REF!.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetError(ref state, SpreadsheetGear.ValueError.Ref);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		/// <summary>A reference holds its sheet, cells or name itself: there is nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}
	}

	/// <summary>
	/// A deleted cell through an external sheet entry (RefErr3d token): it evaluates to #REF!.
	/// </summary>
	internal partial class DeletedExternalCellReference : Formula2
	{
		private readonly ExternSheetEntry externalSheet;

		internal DeletedExternalCellReference(FormulaTokens.FormulaTokenCode token, ExternSheetEntry externalSheet)
			: base(token, 0, 0)
		{
			this.externalSheet = externalSheet;
		}

		public override bool BaseEquals(Formula2 other)
		{
			DeletedExternalCellReference reference = other as DeletedExternalCellReference;
			return reference != null && reference.GetCode() == GetCode() && reference.externalSheet == externalSheet;
		}

		/// <summary>A deleted reference evaluates to #REF!.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetError(ref state, SpreadsheetGear.ValueError.Ref);
		}

		/// <summary>The sheet entry is mapped as the adjuster maps it for 宨.</summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			ExternSheetEntry sheet = context.AdjustSheetEntry(externalSheet);
			return sheet == externalSheet ? this : context.Intern(new DeletedExternalCellReference(GetCode(), sheet));
		}

		/// <summary>As 宨: the node's first use holds its sheet entry (the parse lets its own hold go at EndParse); the last use lets it go.</summary>
		internal override void AddUse()
		{
			if (VisitCount() == 0)
				externalSheet.AddReference();
			base.AddUse();
		}

		internal override void ReleaseUse(CalcEngine owner)
		{
			base.ReleaseUse(owner);
			if (VisitCount() == 0)
				externalSheet.Release();
		}

		/// <summary>A reference holds its sheet, cells or name itself: there is nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}
	}

	/// <summary>
	/// A deleted area through an external sheet entry (AreaErr3d token; 䳏 makes one when a 宨
	/// cannot be shifted): it evaluates to #REF!.
	/// </summary>
	internal partial class NumericLiteralNode : Formula2
	{
		private readonly ExternSheetEntry externalSheet;

		internal NumericLiteralNode(FormulaTokens.FormulaTokenCode token, ExternSheetEntry externalSheet)
			: base(token, 0, 0)
		{
			this.externalSheet = externalSheet;
		}

		public override bool BaseEquals(Formula2 other)
		{
			NumericLiteralNode reference = other as NumericLiteralNode;
			return reference != null && reference.GetCode() == GetCode() && reference.externalSheet == externalSheet;
		}

		/// <summary>A deleted reference evaluates to #REF!.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetError(ref state, SpreadsheetGear.ValueError.Ref);
		}

		/// <summary>The sheet entry is mapped as the adjuster maps it for 宨.</summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			ExternSheetEntry sheet = context.AdjustSheetEntry(externalSheet);
			return sheet == externalSheet ? this : context.Intern(new NumericLiteralNode(GetCode(), sheet));
		}

		/// <summary>As 宨: the node's first use holds its sheet entry (the parse lets its own hold go at EndParse); the last use lets it go.</summary>
		internal override void AddUse()
		{
			if (VisitCount() == 0)
				externalSheet.AddReference();
			base.AddUse();
		}

		internal override void ReleaseUse(CalcEngine owner)
		{
			base.ReleaseUse(owner);
			if (VisitCount() == 0)
				externalSheet.Release();
		}

		/// <summary>A reference holds its sheet, cells or name itself: there is nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}
	}

	/// <summary>
	/// A number constant (Num token); the parser may negate it in place while it is still its own
	/// (CalcEngine.FormulaParser.cs folds -5 into the literal -5).
	/// </summary>
	internal partial class NumberLiteral : Formula2
	{
		private double value;

		internal NumberLiteral(double value)
			: base(FormulaTokens.FormulaTokenCode.Num, 0, 0)
		{
			this.value = value;
		}

		internal double Value() => value;

		internal void Value(double value)
		{
			this.value = value;
		}

		public override bool BaseEquals(Formula2 other)
		{
			NumberLiteral number = other as NumberLiteral;
			return number != null && number.GetCode() == GetCode() && number.value == value;
		}

		/// <summary>The constant is the result.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetNumber(ref state, value);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		/// <summary>A constant has nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}
	}

	/// <summary>An error constant (Err token); the engine shares one node per error (GetErrorValue).</summary>
	internal partial class ErrorValue : Formula2
	{
		private readonly SpreadsheetGear.ValueError error;

		internal ErrorValue(SpreadsheetGear.ValueError error)
			: base(FormulaTokens.FormulaTokenCode.Err, 0, 0)
		{
			this.error = error;
		}

		public override bool BaseEquals(Formula2 other)
		{
			ErrorValue value = other as ErrorValue;
			return value != null && value.error == error;
		}

		/// <summary>The constant is the result.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetError(ref state, error);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		/// <summary>A constant has nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}
	}

	/// <summary>A logical constant (Bool token); the engine shares the two nodes (GetBoolValue).</summary>
	internal partial class BoolValue : Formula2
	{
		private readonly bool value;

		internal BoolValue(bool value)
			: base(FormulaTokens.FormulaTokenCode.Bool, 0, 0)
		{
			this.value = value;
		}

		public override bool BaseEquals(Formula2 other)
		{
			BoolValue logical = other as BoolValue;
			return logical != null && logical.value == value;
		}

		/// <summary>The constant is the result.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetValue(value);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		/// <summary>A constant has nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}
	}

	/// <summary>An integer constant 0..65535 (Int token); Zero is the engine's shared 0 (GetIntValue).</summary>
	internal partial class IntegerLiteral : Formula2
	{
		private readonly int value;

		internal IntegerLiteral(int value)
			: base(FormulaTokens.FormulaTokenCode.Int, 0, 0)
		{
			this.value = value;
		}

		internal int Value() => value;

		public override bool BaseEquals(Formula2 other)
		{
			IntegerLiteral integer = other as IntegerLiteral;
			return integer != null && integer.value == value;
		}

		/// <summary>The constant is the result.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetNumber(ref state, value);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		/// <summary>A constant has nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}

		internal sealed class Zero : IntegerLiteral
		{
			internal Zero()
				: base(0)
			{
			}
		}
	}

	/// <summary>
	/// Spaces written around an operand (space attribute token): the count in the high byte, the
	/// kind in the low byte. It evaluates to its operand.
	/// </summary>
	internal partial class SpacingNode : Formula2
	{
		private readonly ushort spacing;

		private Formula2 operand;

		internal SpacingNode(ushort spacing, Formula2 operand)
			: base(FormulaTokens.FormulaTokenCode.Attr, 0, operand.GetFlags(), 1)
		{
			this.spacing = spacing;
			this.operand = operand;
		}

		internal override Formula2 GetChild(int index)
		{
			return operand;
		}

		internal override void SetChild(int index, Formula2 child)
		{
			operand = child;
		}

		public override bool BaseEquals(Formula2 other)
		{
			SpacingNode space = other as SpacingNode;
			return space != null && space.spacing == spacing && space.operand == operand;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			operand.Calc(ref state, target);
		}

		/// <summary>The operand is mapped; an unchanged operand keeps this node.</summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2 mapped = operand.Clone(context);
			return mapped == operand ? this : context.Intern(new SpacingNode(spacing, mapped));
		}

		internal override void Rebind(CalcEngine owner)
		{
			operand.Rebind(owner);
		}
	}
}
