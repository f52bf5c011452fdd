internal partial class FormulaCore
{
	internal abstract partial class Formula2
	{
		/// <summary>
		/// The node's value as a number (V3 罏): the node is evaluated into a scratch slot of the
		/// state, which is popped again.
		/// </summary>
		internal virtual double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			double number = value.ToNumber(ref state);
			state.PopSlot();
			return number;
		}

		/// <summary>The node's value as a whole number (V3 脭).</summary>
		internal virtual int EvaluateAsInt(ref CalcEngine.CalcContext state)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			int number = value.ToInt(ref state);
			state.PopSlot();
			return number;
		}

		/// <summary>The node's value as a logical (V3 敛).</summary>
		internal virtual bool EvaluateAsBool(ref CalcEngine.CalcContext state)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			bool flag = value.ToBool(ref state);
			state.PopSlot();
			return flag;
		}

		/// <summary>
		/// The node's value as a logical, where an empty value (an omitted argument) gives the
		/// default (V3 铈, as 匬.ToBoolOr).
		/// </summary>
		internal bool EvaluateBoolOr(ref CalcEngine.CalcContext state, bool defaultValue)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			bool flag = value.ToBoolOr(ref state, defaultValue);
			state.PopSlot();
			return flag;
		}

		/// <summary>The node's value as text, into the buffer (V3 冐).</summary>
		internal virtual void EvaluateText(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			value.ToText(ref state, ref text);
			state.PopSlot();
		}

		/// <summary>
		/// The node's value as a whole number from minimum to maximum; outside them #VALUE! (V3
		/// 舜, as 匬.ToIntInRange).
		/// </summary>
		internal int EvaluateIntInRange(ref CalcEngine.CalcContext state, int minimum, int maximum)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			int number = value.ToIntInRange(ref state, minimum, maximum);
			state.PopSlot();
			return number;
		}

		/// <summary>
		/// Whether the node is evaluated for an array result (V3 뜒): its token is of the array
		/// class (NodeFlags.종, set from the code in the constructor); parentheses and spaces answer
		/// for the operand that takes their class (Formula2.뽔), as IsLowerCase looks through them.
		/// </summary>
		internal bool NeedsArrayCalc()
		{
			if (this is ParenNode || this is SpacingNode)
			{
				return GetChild(0).NeedsArrayCalc();
			}
			return (options & NodeFlags.종) != 0;
		}

		/// <summary>
		/// The node's value as a number, where an empty value (an omitted argument) gives the
		/// default (V3 菺).
		/// </summary>
		internal virtual double EvaluateNumberOr(ref CalcEngine.CalcContext state, ref double defaultValue)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			double number = value.IsEmpty() ? defaultValue : value.ToNumber(ref state);
			state.PopSlot();
			return number;
		}

		/// <summary>
		/// Evaluates the node from its operands already on the state's slot stack, the first at
		/// index (V3 䳥; EvaluateInto calls it). A node with no such form evaluates itself.
		/// </summary>
		internal virtual void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			value.CopyTo(ref state, result);
			state.PopSlot();
		}

		/// <summary>
		/// Evaluates the node where an array result is wanted (V3 譲; the callers ask
		/// NeedsArrayCalc first); a node with no array form evaluates itself.
		/// </summary>
		internal virtual void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			Calc(ref state, result);
		}

		/// <summary>
		/// Evaluates the node straight into a cell's value (V3 鱀): the guard and, as V1 keeps a
		/// formula cell's number beside its guard, the cell's value slot (匬.StoreTo takes both);
		/// the default evaluates it into a scratch slot and stores that.
		/// </summary>
		internal virtual void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			value.ResolveToSingleValue(ref state);
			value.StoreTo(ref state, ref cell, ref slot);
			state.PopSlot();
		}

		/// <summary>
		/// Hands the node's value to the function that collects values (state.Stats.CurrentFunction):
		/// a number, or a logical as 1 or 0, to PostProcess (a logical of a reference goes to AddBool,
		/// as the cell walks hand it), a text read as a number to PostProcess (a
		/// text given as the argument itself, as SUM("3",1); a cell's text comes through the
		/// reference's own CollectValues and is not read); an error becomes the state's error. A
		/// reference gives its cells' values instead.
		/// </summary>
		internal virtual void CollectValues(ref CalcEngine.CalcContext state)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			if (NeedsArrayCalc())
			{
				CalcArray(ref state, value);
			}
			else
			{
				Calc(ref state, value);
			}
			CollectValue(ref state, value);
			state.PopSlot();
		}

		/// <summary>
		/// Hands an evaluated value to the function that collects values, as CollectValues hands
		/// the node's (a function's item form collects an argument's slot so).
		/// </summary>
		internal static void CollectValue(ref CalcEngine.CalcContext state, FormulaResult value)
		{
			Formula2 function = state.Stats.CurrentFunction;
			switch (value.GetKind())
			{
			case FormulaValueKind.Number:
				function.PostProcess(ref state, value.GetNumber());
				break;
			case FormulaValueKind.Logical:
				function.PostProcess(ref state, value.GetBool() ? 1.0 : 0.0);
				break;
			case FormulaValueKind.Error:
				state.Error = value.GetErrorCode();
				break;
			case FormulaValueKind.Empty:
				break;
			case FormulaValueKind.Text:
				double number = value.ToNumber(ref state);
				if (!state.HasError)
				{
					function.PostProcess(ref state, number);
				}
				break;
			case FormulaValueKind.CellReference:
			case FormulaValueKind.AreaReference:
			case FormulaValueKind.Array:
				// A reference (a name, OFFSET, INDEX, CHOOSE) hands its cells' values, an array its items.
				value.CalcArrayValue(ref state);
				break;
			default:
				function.PostProcess(ref state);
				break;
			}
		}

		/// <summary>
		/// The areas of the node's reference one by one (AREAS, INDEX's area number): area counts
		/// down past each area, and the area that brings it to 0 is evaluated into target. A union
		/// holds its operands' areas, parentheses and a name their formula's; any other node is one
		/// area, its value (asArray: CalcArray's).
		/// </summary>
		internal virtual void CalcArea(ref CalcEngine.CalcContext state, FormulaResult target, ref int area, bool asArray)
		{
			if (--area == 0)
			{
				if (asArray)
				{
					CalcArray(ref state, target);
				}
				else
				{
					Calc(ref state, target);
				}
			}
		}

		/// <summary>
		/// Keeps, in the links to other open books, the cells that the node names there (the links'
		/// snapshots, 坪's link writers): a reference through a sheet entry keeps its cells (䰚.엀),
		/// any other node asks its children.
		/// </summary>
		internal virtual void KeepLinkValues(ref CalcEngine.CalcContext state)
		{
			for (int i = 0; i < ChildCount(); i++)
			{
				GetChild(i)?.KeepLinkValues(ref state);
			}
		}

		/// <summary>
		/// Evaluates the node into the cell being calculated (the chain's current cell, as
		/// CalcContext.Write* address it; V3 象): the value goes to the writer of its kind.
		/// </summary>
		internal virtual void EvaluateIntoCell(ref CalcEngine.CalcContext state)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			// A reference (=A1, =A1:A3) writes its value: the cell, or the one in the calculated cell's row or column; an empty cell gives 0.
			value.ResolveToSingleValue(ref state);
			switch (value.GetKind())
			{
			case FormulaValueKind.Number:
				state.WriteNumber(value.GetNumber());
				break;
			case FormulaValueKind.Logical:
				state.WriteBoolean(value.GetBool());
				break;
			case FormulaValueKind.Text:
				state.WriteText(ref value.dnp);
				break;
			case FormulaValueKind.Error:
				state.WriteErrorValue(value.GetErrorCode());
				break;
			default:
				// An empty value (an empty cell, an omitted argument) is the number 0, as StoreTo keeps it.
				state.WriteNumber(0.0);
				break;
			}
			state.PopSlot();
		}

		/// <summary>
		/// Schedules the node on the state's evaluation stack (V0 Evaluate, V3 逝, V4 餹; the
		/// context's EvaluateNested calls it): a node that evaluates from its arguments' slots
		/// (OnJump) pushes itself and then its arguments; the default evaluates the node at once
		/// into a new slot.
		/// </summary>
		internal virtual void ScheduleEvaluation(ref CalcEngine.CalcContext state)
		{
			state.PushSlot();
			Calc(ref state, state.ActiveSegment);
		}

		/// <summary>
		/// Evaluates the node from its arguments' values already on the state's slot stack, the
		/// result into the first argument's slot (V3 剿; the readable copy Functions.2 names it).
		/// </summary>
		internal virtual void OnJump(ref CalcEngine.CalcContext state)
		{
		}

		/// <summary>
		/// Whether argument index takes its value as it is, an array or a range not being spread
		/// over the function (V3 赐; readable SupportsOperator).
		/// </summary>
		internal virtual bool SupportsOperator(int index)
		{
			return false;
		}

		/// <summary>
		/// OnJump's check of the one slot a node evaluates from (CHOOSE's selector; V3 ꜳ): an error
		/// stays in the slot as the result, the node's token is popped, and false.
		/// </summary>
		internal bool IsSlotJumpAble(ref CalcEngine.CalcContext state, FormulaResult slot)
		{
			if (slot.IsError())
			{
				state.PopToken();
				return false;
			}
			return true;
		}

		/// <summary>
		/// OnJump's check of argument index's slot (V3 鷝): an error in an argument the function
		/// spreads over becomes the result in the first argument's slot; the node's token and the
		/// other arguments' slots are popped, and false.
		/// </summary>
		internal bool IsArgumentJumpAble(ref CalcEngine.CalcContext state, FormulaResult slot, int index)
		{
			if (SupportsOperator(index) || !slot.IsError())
			{
				return true;
			}
			int count = ChildCount();
			state.SegmentArray[state.SegmentIndex - (count - 1)].CopyFrom(slot);
			state.PopToken();
			state.PopSlots(count - 1);
			return false;
		}

		/// <summary>
		/// Called by OnJump when the arguments' values stand in the slots (the last on top): an
		/// error in an argument that the function spreads over becomes the result in the first
		/// argument's slot, and false. The node's token is popped; with toFirst the slot index also
		/// goes back to the first argument (the arguments' values stay above it).
		/// </summary>
		internal bool IsJumpAble(ref CalcEngine.CalcContext state, bool toFirst)
		{
			int count = ChildCount();
			int first = state.SegmentIndex - (count - 1);
			state.PopToken();
			for (int i = 0; i < count; i++)
			{
				FormulaResult value = state.SegmentArray[first + i];
				if (!SupportsOperator(i) && value.IsError())
				{
					if (i > 0)
					{
						state.SegmentArray[first].CopyFrom(value);
					}
					state.PopSlots(count - 1);
					return false;
				}
			}
			if (toFirst)
			{
				state.PopSlots(count - 1);
			}
			return true;
		}

		/// <summary>True for a number constant, which the compiler folds into the node it builds.</summary>
		internal bool IsConstant()
		{
			return this is NumberLiteral;
		}

		/// <summary>
		/// Spreads the function over its array arguments: the arguments' values stand in the slots
		/// from first on; for each place of the largest array the function is evaluated
		/// (CalcFromStack) on that place's items (an argument it does not spread over, or of one
		/// row or column, is taken whole or along that row or column; a place past an argument's
		/// size gives #N/A), in jump mode; the results, an array, replace the first argument's
		/// value. The callers pass flag false; what true would change no caller shows.
		/// </summary>
		internal void UpdateJumpOperators(ref CalcEngine.CalcContext state, int first, bool flag)
		{
			int count = ChildCount();
			int rows = 1;
			int columns = 1;
			for (int i = 0; i < count; i++)
			{
				if (!SupportsOperator(i))
				{
					int r = 1;
					int c = 1;
					state.SegmentArray[first + i].GetSize(ref r, ref c);
					rows = System.Math.Max(rows, r);
					columns = System.Math.Max(columns, c);
				}
			}
			ValueTable results = new ValueTable(rows, columns);
			bool wasJumping = state.IsJumping();
			state.RestoreIsJumping(true);
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					CalcValue item = results.GetItem(results.GetIndex(row, column));
					int stackBase = state.SegmentIndex + 1;
					bool outside = false;
					for (int i = 0; i < count; i++)
					{
						FormulaResult argument = state.SegmentArray[first + i];
						state.PushSlot();
						FormulaResult slot = state.ActiveSegment;
						if (SupportsOperator(i))
						{
							slot.SetOperator(ref state, argument, false);
							continue;
						}
						int r = 1;
						int c = 1;
						argument.GetSize(ref r, ref c);
						if ((r > 1 && row >= r) || (c > 1 && column >= c))
						{
							outside = true;
							continue;
						}
						argument.GetItem(ref state, r == 1 ? 0 : row, c == 1 ? 0 : column, slot);
					}
					if (outside)
					{
						item.SetValue(SpreadsheetGear.ValueError.NA);
					}
					else
					{
						CalcFromStack(ref state, stackBase, item);
						if (state.HasError)
						{
							item.SetErrorFrom(ref state);
							state.ResetStatus();
						}
					}
					state.PopSlots(count);
				}
			}
			state.RestoreIsJumping(wasJumping);
			state.SegmentArray[first].SetTable(results);
		}

		/// <summary>
		/// The end of an operator's Calc whose count operands stand in the slots from first on
		/// (壔.EvaluateIntoSlot): the state's error, the operator spread over an array operand
		/// (UpdateJumpOperators), or CalcFromStack on the slots; then the slots are popped.
		/// </summary>
		internal void CalcFromSlots(ref CalcEngine.CalcContext state, int first, int count, bool spread, FormulaResult target)
		{
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
			}
			else if (spread)
			{
				UpdateJumpOperators(ref state, first, false);
				target.SetOperator(ref state, state.SegmentArray[first], false);
			}
			else
			{
				CalcFromStack(ref state, first, target);
			}
			state.PopSlots(count);
		}

		/// <summary>
		/// A function through its item form (CalcFromStack; uw's 柸, BinaryFunction's 搼): each argument in a slot
		/// of its own, taken as one value (Calc); as the array form (asArray) through EvaluateIntoSlot,
		/// an error of one kept there as its value as an array's items are (IFERROR takes them), and
		/// spread over an array argument; then CalcFromSlots (the array forms of INT, CEILING and others).
		/// An argument the function takes whole (SupportsOperator: LARGE's numbers, COUNTIF's range,
		/// MATCH's array) is evaluated for an array (CalcArray, as those functions read it), never
		/// spread over (UpdateJumpOperators hands it whole to each place), and its error is the result.
		/// </summary>
		internal void CalcFromArguments(ref CalcEngine.CalcContext state, bool asArray, FormulaResult target)
		{
			int first = state.SegmentIndex + 1;
			bool spread = false;
			for (int i = 0; i < ChildCount(); i++)
			{
				bool whole = SupportsOperator(i);
				bool keepError = asArray && !whole && !state.HasError;
				if (asArray && !whole)
				{
					spread |= EvaluateIntoSlot(ref state, GetChild(i));
				}
				else if (whole)
				{
					state.PushSlot();
					CalcWhole(ref state, i, state.ActiveSegment);
				}
				else
				{
					state.PushSlot();
					GetChild(i).Calc(ref state, state.ActiveSegment);
				}
				if (keepError && state.HasError)
				{
					state.ActiveSegment.SetErrorFrom(ref state);
					state.ResetStatus();
				}
			}
			CalcFromSlots(ref state, first, ChildCount(), spread, target);
		}

		/// <summary>An argument the function takes whole, evaluated for an array (SUBTOTAL: a union's first area).</summary>
		internal virtual void CalcWhole(ref CalcEngine.CalcContext state, int index, FormulaResult target)
		{
			GetChild(index).CalcArray(ref state, target);
		}
	}

	/// <summary>
	/// A function over an argument array (INDEX, CHOOSE, CELL...): dji the arguments, djj the
	/// function's code.
	/// </summary>
	internal abstract partial class VariableArgumentFunction : Formula2
	{
		protected readonly Formula2[] dji;

		protected readonly int djj;

		internal VariableArgumentFunction(FormulaTokens.FormulaTokenCode kind, NodeFlags flags, Formula2[] arguments, int functionId)
			: base(kind, flags, ArgumentFlags(arguments), arguments.Length)
		{
			dji = arguments;
			djj = functionId;
		}

		/// <summary>
		/// The arguments' options together, of which the node takes what a node takes from its
		/// children (NodeFlags.쳃), as the fixed-operand functions take their operands': =SUM(RAND(),1)
		/// is volatile as =RAND()+1 is.
		/// </summary>
		private static NodeFlags ArgumentFlags(Formula2[] arguments)
		{
			NodeFlags flags = 0;
			for (int i = 0; i < arguments.Length; i++)
			{
				flags |= arguments[i].GetFlags();
			}
			return flags;
		}

		/// <summary>The function's code (its BIFF function number).</summary>
		internal virtual int GetFunctionNumber()
		{
			return djj;
		}

		internal override Formula2 GetChild(int index)
		{
			return dji[index];
		}

		internal override void SetChild(int index, Formula2 child)
		{
			dji[index] = child;
		}

		public override bool BaseEquals(Formula2 other)
		{
			VariableArgumentFunction function = other as VariableArgumentFunction;
			if (function == null || function.GetType() != GetType() || function.GetCode() != GetCode() || function.GetFunctionNumber() != GetFunctionNumber() || function.dji.Length != dji.Length)
			{
				return false;
			}
			for (int i = 0; i < dji.Length; i++)
			{
				if (function.dji[i] != dji[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>The arguments are mapped; unchanged arguments keep this node, others make a new call of the function.</summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2[] arguments = context.CloneArray(dji);
			if (arguments == dji)
			{
				return this;
			}
			return context.Intern(context.GetTargetEngine().CreateFunction(GetCode(), GetFunctionNumber(), arguments, global::FormulaScope.Cell, context.GetTargetWorkbook()));
		}

		internal override void Rebind(CalcEngine owner)
		{
			for (int i = 0; i < dji.Length; i++)
			{
				dji[i].Rebind(owner);
			}
		}

		/// <summary>
		/// Clone for a function the factory makes from its operands one by one (a fixed number of
		/// them): changed arguments go through the engine's operand slots, as its CreateFunction
		/// overloads do.
		/// </summary>
		protected Formula2 CloneFixedArity(FormulaAdjuster context)
		{
			Formula2[] arguments = context.CloneArray(dji);
			if (arguments == dji)
			{
				return this;
			}
			CalcEngine engine = context.GetTargetEngine();
			ArrayHelper<Formula2>.Copy(arguments, 0, engine.cells, 0, arguments.Length);
			Formula2 node = engine.CreateFunction(GetCode(), GetFunctionNumber(), 0, arguments.Length, context.GetTargetWorkbook());
			ArrayHelper<Formula2>.Clear(engine.cells, 0, arguments.Length);
			return context.Intern(node);
		}

		/// <summary>
		/// Whether an argument that the function spreads over (not SupportsOperator) can give an array:
		/// it, or an operand under it, is evaluated for an array (an operator has no class of its own,
		/// so B1:B3+0 gives an array where B1:B3 is of the array class).
		/// </summary>
		internal bool HasArrayArguments()
		{
			for (int i = 0; i < dji.Length; i++)
			{
				if (!SupportsOperator(i) && CanGiveArray(dji[i]))
				{
					return true;
				}
			}
			return false;
		}

		private static bool CanGiveArray(Formula2 node)
		{
			if (node.NeedsArrayCalc())
			{
				return true;
			}
			for (int i = 0; i < node.ChildCount(); i++)
			{
				if (node.GetChild(i) != null && CanGiveArray(node.GetChild(i)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether an argument's value is an array the function must be spread over: an array, or
		/// a reference to more than one cell of an argument evaluated for an array; any other
		/// reference gives its one value (凇.쟐).
		/// </summary>
		internal static bool IsArrayResult(ref CalcEngine.CalcContext state, Formula2 argument, FormulaResult value)
		{
			if (value.GetKind() == FormulaValueKind.Array)
			{
				return true;
			}
			if (!value.IsReference())
			{
				return false;
			}
			int rows = 1;
			int columns = 1;
			value.GetSize(ref rows, ref columns);
			if (argument.NeedsArrayCalc() && rows * columns > 1)
			{
				return true;
			}
			value.ResolveToSingleValue(ref state);
			return false;
		}

		/// <summary>
		/// The array path of a collecting function: every stride-th argument (the callers pass 1) is
		/// evaluated (CalcArray when asArray, else Calc) into a new slot, and its values go to the
		/// collecting function (凇.CalcArrayValue). The callers pass flag false; no caller shows true.
		/// </summary>
		internal void EvaluateArguments(ref CalcEngine.CalcContext state, bool asArray, int stride, bool flag)
		{
			for (int i = 0; i < dji.Length; i += stride)
			{
				state.PushSlot();
				FormulaResult value = state.ActiveSegment;
				if (asArray)
				{
					dji[i].CalcArray(ref state, value);
				}
				else
				{
					dji[i].Calc(ref state, value);
				}
				value.CalcArrayValue(ref state);
				state.PopSlot();
			}
		}

		/// <summary>
		/// After IsJumpAble(ref state, true): hands the values of the argument slots (from the
		/// first, every stride-th; the callers pass 1) to the collecting function (凇.CalcArrayValue).
		/// </summary>
		internal void EvaluateJumpArguments(ref CalcEngine.CalcContext state, int stride)
		{
			int first = state.SegmentIndex;
			for (int i = 0; i < ChildCount(); i += stride)
			{
				state.SegmentArray[first + i].CalcArrayValue(ref state);
			}
		}
	}

	/// <summary>A function over an argument array whose values it collects as numbers (IRR).</summary>
	internal abstract partial class NumberArrayFunction : VariableArgumentFunction
	{
		internal NumberArrayFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
		}
	}

	/// <summary>
	/// A function of a fixed number of operands; the node's options take in the operands'
	/// options (as FourOperandFunction passes them).
	/// </summary>
	internal abstract partial class FixedArgumentFunction : Formula2
	{
		internal FixedArgumentFunction(FormulaTokens.FormulaTokenCode kind, NodeFlags flags, NodeFlags operandFlags, int count)
			: base(kind, flags, operandFlags, count)
		{
		}

		/// <summary>The function's code (its BIFF function number).</summary>
		internal abstract int GetFunctionNumber();

		public override bool BaseEquals(Formula2 other)
		{
			FixedArgumentFunction function = other as FixedArgumentFunction;
			if (function == null || function.GetType() != GetType() || function.GetCode() != GetCode() || function.GetFunctionNumber() != GetFunctionNumber())
			{
				return false;
			}
			for (int i = 0; i < ChildCount(); i++)
			{
				if (function.GetChild(i) != GetChild(i))
				{
					return false;
				}
			}
			return true;
		}

		internal override void Rebind(CalcEngine owner)
		{
			for (int i = 0; i < ChildCount(); i++)
			{
				GetChild(i).Rebind(owner);
			}
		}
	}

	/// <summary>A function of one operand, djk.</summary>
	internal abstract partial class uw : FixedArgumentFunction
	{
		protected Formula2 djk;

		internal uw(FormulaTokens.FormulaTokenCode kind, NodeFlags flags, Formula2 operand)
			: base(kind, flags, operand.GetFlags(), 1)
		{
			djk = operand;
		}

		internal override Formula2 GetChild(int index)
		{
			return djk;
		}

		internal override void SetChild(int index, Formula2 child)
		{
			djk = child;
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2 operand = djk.Clone(context);
			if (operand == djk)
			{
				return this;
			}
			return context.Intern(context.GetTargetEngine().CreateFunction(GetCode(), GetFunctionNumber(), operand, context.GetTargetWorkbook()));
		}

		/// <summary>Evaluates the function from its operand's slot (index) on the state's stack, through 柸.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			CalcFromValue(ref state, state.SegmentArray[index], result);
		}

		/// <summary>
		/// The function of an operand value already evaluated (V3 柸); a function with no such form
		/// evaluates itself.
		/// </summary>
		internal virtual void CalcFromValue(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue result)
		{
			base.CalcFromStack(ref state, 0, result);
		}
	}

	/// <summary>A function of two operands, djn and djo.</summary>
	/// <summary>
	/// An operator of two operands (arithmetic, comparison, &amp;): holds them and hands them out as
	/// children 0 and 1.
	/// </summary>
	internal abstract class BinaryNode : Formula2
	{
		protected Formula2 left;

		protected Formula2 right;

		internal BinaryNode(FormulaTokens.FormulaTokenCode code, NodeFlags flags, Formula2 left, Formula2 right)
			: base(code, flags, left.GetFlags() | right.GetFlags(), 2)
		{
			this.left = left;
			this.right = right;
		}

		internal override Formula2 GetChild(int index)
		{
			return index == 0 ? left : right;
		}

		internal override void SetChild(int index, Formula2 child)
		{
			if (index == 0)
			{
				left = child;
			}
			else
			{
				right = child;
			}
		}
	}

	internal abstract partial class BinaryFunction : FixedArgumentFunction
	{
		protected Formula2 djn;

		protected Formula2 djo;

		internal BinaryFunction(FormulaTokens.FormulaTokenCode kind, NodeFlags flags, Formula2 left, Formula2 right)
			: base(kind, flags, left.GetFlags() | right.GetFlags(), 2)
		{
			djn = left;
			djo = right;
		}

		internal override Formula2 GetChild(int index)
		{
			return index == 0 ? djn : djo;
		}

		internal override void SetChild(int index, Formula2 child)
		{
			if (index == 0)
			{
				djn = child;
			}
			else
			{
				djo = child;
			}
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2 left = djn;
			Formula2 right = djo;
			if (!context.CloneBoth(ref left, ref right))
			{
				return this;
			}
			return context.Intern(context.GetTargetEngine().CreateFunction(GetCode(), GetFunctionNumber(), left, right, context.GetTargetWorkbook()));
		}

		/// <summary>Evaluates the function from its operands' slots (index, index + 1) on the state's stack, through 搼.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			CalcFromValues(ref state, state.SegmentArray[index], state.SegmentArray[index + 1], result);
		}

		/// <summary>
		/// The function of two operand values already evaluated (V3 搼); a function with no such
		/// form evaluates itself.
		/// </summary>
		internal virtual void CalcFromValues(ref CalcEngine.CalcContext state, FormulaResult left, FormulaResult right, CalcValue result)
		{
			base.CalcFromStack(ref state, 0, result);
		}
	}

	/// <summary>
	/// IF: the condition djr, the value when true djs and, when given, the value when false djt.
	/// </summary>
	internal abstract partial class IfNode : Formula2
	{
		protected Formula2 djr;

		protected Formula2 djs;

		protected Formula2 djt;

		internal IfNode(FormulaTokens.FormulaTokenCode kind, NodeFlags flags, Formula2 condition, Formula2 whenTrue, Formula2 whenFalse)
			: base(kind, flags, condition.GetFlags() | whenTrue.GetFlags() | (whenFalse != null ? whenFalse.GetFlags() : 0), whenFalse == null ? 2 : 3)
		{
			djr = condition;
			djs = whenTrue;
			djt = whenFalse;
		}

		/// <summary>The function's code: IF.</summary>
		internal int 蓩()
		{
			return 1;
		}

		internal override Formula2 GetChild(int index)
		{
			switch (index)
			{
			case 0:
				return djr;
			case 1:
				return djs;
			default:
				return djt;
			}
		}

		internal override void SetChild(int index, Formula2 child)
		{
			switch (index)
			{
			case 0:
				djr = child;
				break;
			case 1:
				djs = child;
				break;
			default:
				djt = child;
				break;
			}
		}

		/// <summary>
		/// The condition as a logical picks the branch that is evaluated; with no value for false a
		/// false condition gives FALSE; an error of the condition is the result. A condition that
		/// gives an array (壔.EvaluateIntoSlot) spreads IF over its items as CHOOSE's array form
		/// does: each branch in a slot of its own, an error of one kept there, CalcFromStack on each
		/// place's items (CalcFromSlots).
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int first = state.SegmentIndex + 1;
			if (EvaluateIntoSlot(ref state, djr) && state.IsSuccess())
			{
				for (int i = 1; i < ChildCount(); i++)
				{
					state.PushSlot();
					GetChild(i).CalcArray(ref state, state.ActiveSegment);
					if (state.HasError)
					{
						state.ActiveSegment.SetErrorFrom(ref state);
						state.ResetStatus();
					}
				}
				CalcFromSlots(ref state, first, ChildCount(), true, target);
				return;
			}
			bool condition = state.SegmentArray[first].ToBool(ref state);
			state.PopSlot();
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
			}
			else if (condition)
			{
				djs.Calc(ref state, target);
			}
			else if (djt != null)
			{
				djt.Calc(ref state, target);
			}
			else
			{
				target.SetValue(false);
			}
		}

		/// <summary>IF on one place's items in the slots from index on: the condition's, the value when true and, when given, when false.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			bool condition = state.SegmentArray[index].ToBool(ref state);
			if (!state.HasError && (condition || djt != null))
			{
				state.SegmentArray[index + (condition ? 1 : 2)].CopyTo(ref state, result);
			}
			else if (!state.HasError)
			{
				result.SetValue(false);
			}
		}

		public override bool BaseEquals(Formula2 other)
		{
			IfNode function = other as IfNode;
			return function != null && function.GetCode() == GetCode() && function.djr == djr && function.djs == djs && function.djt == djt;
		}

		internal override void Rebind(CalcEngine owner)
		{
			djr.Rebind(owner);
			djs.Rebind(owner);
			if (djt != null)
			{
				djt.Rebind(owner);
			}
		}
	}
}
