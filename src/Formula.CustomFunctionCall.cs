internal partial class 壔
{
	/// <summary>
	/// The built-in function an add-in call (function code 255) names, when it names one: a
	/// function newer than the file format is stored as a call of the name "_xlfn." and its name
	/// (CalcEngine.CreateFunction's 255 path asks this first). The built-in's node, made as
	/// CalcEngine.CreateFunction makes it (in the normal context, 矰.뽔: guess), or null when the
	/// name node gives no name (only a defined-name node, 㩲, gives one here), names no built-in
	/// function, or the argument count does not fit it. No build declares it; written from its caller.
	/// </summary>
	internal static Formula2 ResolveNamedFunction(坪 book, 儍.쀉 kind, Formula2[] arguments, Formula2 nameNode)
	{
		string name = CustomFunctionCall.NameOf(nameNode);
		if (name == null || book == null)
		{
			return null;
		}
		if (name.StartsWith("_xlfn.", System.StringComparison.OrdinalIgnoreCase))
		{
			name = name.Substring(6);
		}
		侣 function = CalcEngine.FormatKind.Lookup(new TextCursor(霌.屝, name));
		if (function == null || function.Index > 379 || function.Index == 255 || arguments.Length < function.MinArgs || arguments.Length > function.MaxArgs)
		{
			return null;
		}
		return book.ḥ().CreateFunction(kind, function.Index, arguments, global::矰.뽔, book);
	}

	/// <summary>
	/// A call of a function by name (function code 255) that names no built-in function: an
	/// add-in or custom function, or an unknown name. The name node comes before the arguments in
	/// the token stream (Emit). No build declares the class; written from its caller
	/// (CalcEngine.CreateFunction). Its value is #NAME? (guess: the public custom function type,
	/// SpreadsheetGear.CustomFunctions.Function, has no evaluation entry yet to hand the
	/// arguments to, so a call is evaluated as an unknown name).
	/// </summary>
	internal sealed class CustomFunctionCall : 櫅
	{
		private readonly CalcEngine engine;

		private Formula2 nameNode;

		internal CustomFunctionCall(CalcEngine engine, 儍.쀉 kind, Formula2[] arguments, Formula2 nameNode)
			: base(kind, (NodeFlags)16512, arguments, 255)
		{
			this.engine = engine;
			this.nameNode = nameNode;
		}

		/// <summary>The name a name node gives (a defined name's text), or null.</summary>
		internal static string NameOf(Formula2 nameNode)
		{
			㩲 name = nameNode as 㩲;
			if (name == null || name.욇() == null)
			{
				return null;
			}
			return name.욇().찎().ToString();
		}

		/// <summary>The function's name node.</summary>
		internal Formula2 GetNameNode()
		{
			return nameNode;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, 凇 result)
		{
			((匬)result).SetError(ref state, SpreadsheetGear.ValueError.Name);
		}

		public override bool 壔(Formula2 other)
		{
			return base.壔(other) && ((CustomFunctionCall)other).nameNode == nameNode;
		}

		/// <summary>The name node and the arguments are mapped; unchanged ones keep this node.</summary>
		internal override Formula2 Clone(䳏 context)
		{
			Formula2[] arguments = context.쐲(dji);
			Formula2 name = nameNode.Clone(context);
			if (arguments == dji && name == nameNode)
			{
				return this;
			}
			return context.쓹(new CustomFunctionCall(engine, 턁(), arguments, name));
		}

		internal override void 浕(CalcEngine owner)
		{
			nameNode.浕(owner);
			base.浕(owner);
		}

		/// <summary>The name node, the arguments, the tail, then FuncVar with the argument count (the name counts) and code 255.</summary>
		internal override void 蛇(ref CalcEngine.CalcContext state, 庢 tail)
		{
			nameNode.Emit(ref state);
			for (int i = 0; i < dji.Length; i++)
			{
				dji[i].Emit(ref state);
			}
			if (tail != null)
			{
				tail.鳮(ref state);
			}
			state.emitter.WriteToken(똣());
			state.emitter.WriteByte(dji.Length + 1);
			state.emitter.WriteUInt16(255);
		}
	}
}
