internal partial class FormulaCore
{
	/// <summary>
	/// The built-in function an add-in call (function code 255) names, when it names one: a
	/// function newer than the file format is stored as a call of the name "_xlfn." and its name
	/// (CalcEngine.CreateFunction's 255 path asks this first). The built-in's node, made as
	/// CalcEngine.CreateFunction makes it (in the normal context, 矰.뽔: guess); an add-in function
	/// (a FunctionEntry of CalcEngine.NumberStyle) that the engine calculates gets its
	/// AddInFunctionCall. Null when the name node gives no name (a defined-name node, DefinedNameNode, or an
	/// add-in name, ExternalNameNode over its 䭥 entry, gives one), names no such function, or the argument count
	/// does not fit it. No build declares it; written from its caller.
	/// </summary>
	internal static Formula2 ResolveNamedFunction(Workbook book, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 nameNode)
	{
		ExternalNameNode external = nameNode as ExternalNameNode;
		string name = external != null && external.GetExternalName() != null ? external.GetExternalName().GetNameText(true) : CustomFunctionCall.NameOf(nameNode);
		if (name == null || book == null)
		{
			return null;
		}
		if (name.StartsWith("_xlfn.", System.StringComparison.OrdinalIgnoreCase))
		{
			name = name.Substring(6);
		}
		FunctionInfo function = CalcEngine.FormatKind.Lookup(new TextCursor(WorkbookCulture.Invariant, name));
		if (function == null)
		{
			function = CalcEngine.NumberStyle.Create(new TextCursor(WorkbookCulture.Invariant, name));
		}
		if (function == null || function.Index > 379 || arguments.Length < function.MinArgs || arguments.Length > function.MaxArgs)
		{
			return null;
		}
		if (function.Index == 255)
		{
			return AddInFunctionCall.Create(book, kind, arguments, nameNode, (CalcEngine.ATFuncNum)((FunctionEntry)function).FunctionIndex);
		}
		return book.ḥ().CreateFunction(kind, function.Index, arguments, global::FormulaScope.Cell, book);
	}

	/// <summary>
	/// Calculates a call of a registered custom function (SpreadsheetGear.CustomFunctions.Function):
	/// each argument is evaluated into a new slot on the state's stack (CalcArray where it wants an
	/// array; references stay references, as IArguments reads them), an argument's error stays in
	/// its slot as its value and the state's error is cleared; the function then gets those slots
	/// through the context's ArgumentBuffer (CalcContext.GetArguments) and writes its value into
	/// result (emptied first). The name entry (㬢) or the name (customFunctionName) tells
	/// IArguments.CurrentFunctionName which function runs. Guesses: an error left in the state
	/// after Evaluate (reading an argument as a number that is none, not cleared with ClearError)
	/// becomes the value; an error value the function writes is also reported to the state, as
	/// 匬.SetError does for the built-ins; an exception of the function is not caught (the slots
	/// and the name are restored on the way out).
	/// </summary>
	internal static void EvaluateCustomFunction(ref CalcEngine.CalcContext state, SpreadsheetGear.CustomFunctions.Function function, ExternalName entry, string name, Formula2[] arguments, FormulaResult result)
	{
		int first = state.SegmentIndex + 1;
		int count = arguments.Length;
		for (int i = 0; i < count; i++)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Formula2 argument = arguments[i];
			if (argument.NeedsArrayCalc())
			{
				argument.CalcArray(ref state, value);
			}
			else
			{
				argument.Calc(ref state, value);
			}
			if (state.HasError)
			{
				if (!value.IsError())
				{
					value.SetErrorFrom(ref state);
				}
				state.ResetStatus();
			}
		}
		ExternalName previousEntry = state.FunctionEntry;
		string previousName = state.customFunctionName;
		state.FunctionEntry = entry;
		state.customFunctionName = name;
		SpreadsheetGear.CustomFunctions.IArguments values = state.GetArguments(first, count);
		try
		{
			result.SetEmpty();
			function.Evaluate(values, result);
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
			}
			else if (result.IsError())
			{
				state.ReportError(result.GetErrorCode());
			}
		}
		finally
		{
			state.ReleaseArguments(values);
			state.FunctionEntry = previousEntry;
			state.customFunctionName = previousName;
			state.PopSlots(count);
		}
	}

	/// <summary>
	/// A call of a function by name (function code 255) that names no built-in function: an
	/// add-in or custom function, or an unknown name. The name node comes before the arguments in
	/// the token stream (Emit). No build declares the class; written from its caller
	/// (CalcEngine.CreateFunction). It calculates through the registered custom function of its
	/// name (EvaluateCustomFunction): a name of another workbook (ExternalNameNode over a 䭥 name entry, the
	/// add-in form) asks the entry (䭥.욇(): CalcEngine.FindFunction of its full name), a defined
	/// name's text (DefinedNameNode) asks CalcEngine.FindFunction; FindFunction falls back to the function
	/// registered as "*". #NAME? when none is registered (or the name node gives no name).
	/// </summary>
	internal class CustomFunctionCall : VariableArgumentFunction
	{
		private readonly CalcEngine engine;

		private Formula2 nameNode;

		internal CustomFunctionCall(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 nameNode)
			: base(kind, (NodeFlags)16512, arguments, 255)
		{
			this.engine = engine;
			this.nameNode = nameNode;
		}

		/// <summary>
		/// The array form of an add-in function through its item form (CalcFromStack), as
		/// CalcFromArguments: each argument in a slot of its own, an error kept there, the function
		/// spread over an array argument. The add-in kernel's arguments are of the reference class
		/// (FunctionEntry.ResultFactory.Add), which an array context leaves a reference, so a range
		/// of more than one cell is spread over as an array is. An argument taken whole
		/// (SupportsOperator) stays as it is.
		/// </summary>
		internal void CalcFromItems(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int first = state.SegmentIndex + 1;
			bool spread = false;
			for (int i = 0; i < dji.Length; i++)
			{
				state.PushSlot();
				FormulaResult value = state.ActiveSegment;
				if (dji[i].NeedsArrayCalc())
				{
					dji[i].CalcArray(ref state, value);
				}
				else
				{
					dji[i].Calc(ref state, value);
				}
				if (state.HasError)
				{
					value.SetErrorFrom(ref state);
					state.ResetStatus();
				}
				else if (!SupportsOperator(i))
				{
					int rows = 1;
					int columns = 1;
					value.GetSize(ref rows, ref columns);
					spread |= value.GetKind() == FormulaValueKind.Array || (value.IsReference() && rows * columns > 1);
				}
			}
			CalcFromSlots(ref state, first, dji.Length, spread, target);
		}

		/// <summary>The name a name node gives (a defined name's text), or null.</summary>
		internal static string NameOf(Formula2 nameNode)
		{
			DefinedNameNode name = nameNode as DefinedNameNode;
			if (name == null || name.GetDefinedName() == null)
			{
				return null;
			}
			return name.GetDefinedName().GetNameText().ToString();
		}

		/// <summary>The function's name node.</summary>
		internal Formula2 GetNameNode()
		{
			return nameNode;
		}

		/// <summary>The name node is no child (the arguments are): the call's first use holds it too (its name entry, which the parse lets go at EndParse), and the last use lets it go.</summary>
		internal override void AddUse()
		{
			if (VisitCount() == 0)
			{
				nameNode.AddUse();
			}
			base.AddUse();
		}

		internal override void ReleaseUse(CalcEngine owner)
		{
			base.ReleaseUse(owner);
			if (VisitCount() == 0)
			{
				nameNode.ReleaseUse(owner);
			}
		}

		/// <summary>The name entry (䭥) the call goes through, when its name node is a name of another workbook (the add-in form), else null.</summary>
		internal ExternalName GetNameEntry()
		{
			ExternalNameNode external = nameNode as ExternalNameNode;
			return external != null ? external.GetExternalName() : null;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			ExternalName entry = GetNameEntry();
			string name;
			SpreadsheetGear.CustomFunctions.Function function;
			if (entry != null)
			{
				name = entry.GetNameText(true);
				function = entry.GetFunction();
			}
			else
			{
				name = NameOf(nameNode);
				function = name != null ? state.Owner.FindFunction(name) : null;
			}
			if (function == null)
			{
				((CalcValue)result).SetError(ref state, SpreadsheetGear.ValueError.Name);
				return;
			}
			EvaluateCustomFunction(ref state, function, entry, name, dji, result);
		}

		/// <summary>
		/// The call's formula text: the function's name (the name entry's full text, "_xlfn." kept
		/// so the text reads back the same: guess; or the defined name's text; else the name node's
		/// own text), then the arguments in parentheses, separated by the context's list separator
		/// (the VariableArgumentFunction form, AppendFunctionText, has no built-in name for code 255).
		/// </summary>
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			ExternalName entry = GetNameEntry();
			string name = entry != null ? entry.GetNameText(true) : NameOf(nameNode);
			if (name != null)
			{
				text.식(name);
			}
			else
			{
				nameNode.AppendText(ref state, null, ref text);
			}
			text.삾('(');
			char separator = state.DefaultContext.ListSeparator();
			for (int i = 0; i < dji.Length; i++)
			{
				if (i > 0)
				{
					text.삾(separator);
				}
				if (dji[i] != null)
				{
					dji[i].AppendText(ref state, null, ref text);
				}
			}
			text.삾(')');
		}

		public override bool BaseEquals(Formula2 other)
		{
			return base.BaseEquals(other) && ((CustomFunctionCall)other).nameNode == nameNode;
		}

		/// <summary>The name node and the arguments are mapped; unchanged ones keep this node.</summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2[] arguments = context.CloneArray(dji);
			Formula2 name = nameNode.Clone(context);
			if (arguments == dji && name == nameNode)
			{
				return this;
			}
			return context.Intern(ResolveNamedFunction(context.GetTargetWorkbook(), GetCode(), arguments, name) ?? new CustomFunctionCall(engine, GetCode(), arguments, name));
		}

		internal override void Rebind(CalcEngine owner)
		{
			nameNode.Rebind(owner);
			base.Rebind(owner);
		}

		/// <summary>The name node, the arguments, the tail, then FuncVar with the argument count (the name counts) and code 255.</summary>
		internal override void EmitTokens(ref CalcEngine.CalcContext state, ITokenTail tail)
		{
			nameNode.Emit(ref state);
			for (int i = 0; i < dji.Length; i++)
			{
				dji[i].Emit(ref state);
			}
			if (tail != null)
			{
				tail.EmitTail(ref state);
			}
			state.emitter.WriteToken(GetFuncVarCode());
			state.emitter.WriteByte(dji.Length + 1);
			state.emitter.WriteUInt16(255);
		}
	}
}
