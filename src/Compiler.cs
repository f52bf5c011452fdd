/*
 * Compiles formula text into a tree of FormulaCore.Formula2 nodes by recursive descent over a
 * lexer. Parse stores its arguments in the struct's fields. ParseOperand reads one token into
 * currentOp, with side values in numberValue, boolValue, error or cursor. EmitOperand turns that
 * token into a node pushed on the formulas stack at kernelIndex, and ParseOperator reads the
 * following operator and its level into depth for ParseLevel. Function calls, parentheses and
 * array literals recurse through the same routines, saving and restoring the flags that
 * AdjustValueClass reads, and spaces counted in operandCount become spacing nodes wrapped around
 * the nodes they touch.
 */
#nullable enable annotations
#nullable disable warnings

internal sealed partial class CalcEngine : ChainGroup
{
  internal partial struct FormulaParser
  {
    /// <summary>
    /// Only the owner is stored here; Parse sets the rest of the parse state for each formula and
    /// sets compiler back to null when it finishes, so Compiler and Host can only be used between
    /// those points.
    /// </summary>
    internal FormulaParser(CalcEngine owner) : this()
    {
      this.compiler = owner;
    }

    internal 꼖 Host => this.Compiler.Host;

    internal OperandClass OperatorState => this.operatorState;

    internal bool AllowsExternal => this.allowsExternal;

    internal FormulaScope ContextKind => this.contextKind;

    internal CalcEngine Compiler => this.compiler;

    /// <summary>
    /// Reads currentFunction, which ParseOperand sets only when a name is followed by '(', so this
    /// is meaningful only while a call is being compiled.
    /// </summary>
    internal int FunctionId => this.currentFunction.Index;

    internal FormulaCore.FormulaTokens.FormulaTokenCode CurrentOp => this.currentOp;

    internal Worksheet Sheet => this.sheet;

    /// <summary>
    /// True when the host exposes an Open XML package; ParseOperand uses it to turn bracketed text
    /// into #REF!, and ParseName makes the same test to choose its external-name lookups.
    /// </summary>
    internal bool HasExternalHost => this.Host.GetOpenXmlPackage() != null;

    /// <summary>
    /// Uses the count from the most recent SkipSpaces, which ParseOperand and ParseOperator store
    /// in operandCount.
    /// </summary>
    internal void AddTrailingSpace() => this.AddTrailingSpace(this.operandCount);

    internal void AddTrailingSpace(int count)
    {
      // Zero spaces add no node, so formulas written without spaces get no spacing nodes at all.
      if (count == 0)
        return;
      // Wraps the node on top of the stack. The ushort packs the count into the high byte and kind
      // 4 into the low byte, so 2 trailing spaces give 2 << 8 | 4 = 516; counts above 255 lose
      // their high bits in the cast.
      this.formulas[this.kernelIndex] = (FormulaCore.Formula2) new FormulaCore.SpacingNode((ushort) (count << 8 | 4), this.formulas[this.kernelIndex]);
    }

    internal void AddLeadingSpace() => this.AddLeadingSpace(this.operandCount);

    internal void AddLeadingSpace(int count)
    {
      if (count == 0)
        return;
      // Leading spaces use low byte 0, so 3 spaces give 3 << 8 = 768.
      this.formulas[this.kernelIndex] = (FormulaCore.Formula2) new FormulaCore.SpacingNode((ushort) (count << 8), this.formulas[this.kernelIndex]);
    }

    internal void AddOpeningSpace() => this.AddLeadingSpace(this.operandCount);

    internal void AddOpeningSpace(int count)
    {
      if (count == 0)
        return;
      // Builds the same count << 8 spacing node as AddLeadingSpace; EmitOperand calls this form
      // for the spaces before an opening parenthesis.
      this.formulas[this.kernelIndex] = (FormulaCore.Formula2) new FormulaCore.SpacingNode((ushort) (count << 8), this.formulas[this.kernelIndex]);
    }

    /// <summary>
    /// Reads one operand token and returns false when the text at the lexer can't start an operand.
    /// A unary plus becomes its own token only when it can't be folded: '+5' yields Num 5 with the
    /// plus dropped, while '+A1', '+ 5' or '+-5' yield Uplus with the lexer moved back to just
    /// after the plus, so the operand is read again later. depth stays -1 except for the prefix
    /// operators.
    /// </summary>
    internal bool ParseOperand()
    {
      this.operandCount = this.lexer.SkipSpaces();
      this.depth = -1;
      bool hasPlus = this.lexer.Skip('+');
      int plusPosition = this.lexer.Position;
      // Only text directly after any plus, and not starting with '-', is tried as a reference or
      // number; everything else falls through to the single-character cases below.
      if (this.lexer.SkipSpaces() == 0 && this.lexer.Current != '-')
      {
        int nameStart = this.lexer.Position;
        // On success the code below decides what the text was from the currentOp and cursor that
        // ReadReference leaves.
        if (this.ReadReference())
        {
          int nameEnd = this.lexer.Position;
          if (!hasPlus)
          {
            // Code 60 skips the function and literal checks and is returned as it stands.
            if (this.currentOp != (FormulaCore.FormulaTokens.FormulaTokenCode) 60)
            {
              // A name or reference followed directly by '(' is a function call; the '(' is
              // consumed here, so ParseFunctionCall starts at the first argument.
              if (this.lexer.Skip('('))
              {
                switch (this.currentOp)
                {
                  case FormulaCore.FormulaTokens.FormulaTokenCode.Name:
                    // A plain name first tries TryFunction; failing that, an unqualified name is
                    // parsed by ParseName, which pushes a name node, and the call built below then
                    // follows it on the stack.
                    if (this.TryFunction())
                      return true;
                    if (!this.cursor.IsResolved() && this.ParseName(true))
                      break;
                    return false;
                  case FormulaCore.FormulaTokens.FormulaTokenCode.Ref:
                    // Text read as a reference but followed by '(' is given the span from
                    // nameStart to nameEnd as its name and tried only as a function; if that
                    // fails, the operand fails.
                    this.cursor.Name = new TextCursor(ref this.lexer, nameStart, nameEnd);
                    if (this.TryFunction())
                      return true;
                    return false;
                  case FormulaCore.FormulaTokens.FormulaTokenCode.Ớ:
                    // An Ớ token followed by '(' becomes a call only when ParseName succeeds for
                    // it.
                    if (this.ParseName(true))
                      break;
                    return false;
                  default:
                    return false;
                }
                // When the lookup returns null, CalcEngine.DefaultFormat is used as the function
                // entry, which ParseFunctionCall handles the same way as indexes 1 and 100.
                this.currentFunction = this.Compiler.ParseResult(ref this.cursor.Name, CalcEngine.IsLoading);
                if (this.currentFunction == null)
                  this.currentFunction = CalcEngine.DefaultFormat;
                this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.FuncVar;
              }
              else if (this.cursor.HasName())
              {
                // A bare name not followed by '(' may still be a boolean literal or, with an
                // external host, a name followed by bracketed text, which compiles to #REF!.
                if (this.cursor.Name.TryParseBoolean(out this.boolValue))
                {
                  this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Bool;
                  return true;
                }
                if (this.HasExternalHost && this.lexer.SkipBracketed())
                {
                  this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Err;
                  this.error = SpreadsheetGear.ValueError.Ref;
                  return true;
                }
              }
            }
            // References, and names that are neither booleans nor bracketed, return with the token
            // ReadReference set.
            return true;
          }
        }
        else if (this.lexer.TryParseNumber(ref this.numberValue))
        {
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Num;
          // A whole value that survives a ushort round trip becomes Int: 42 stays 42 and gives
          // Int, while 2.5 casts to 2 and stays Num. Negative values can't reach here, because a
          // leading '-' skips this branch.
          if ((double) (ushort) this.numberValue == this.numberValue)
            this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Int;
          return true;
        }
      }
      // Reached for '+' followed by a space, a '-', a reference or anything that isn't a number.
      // Rewinding to just after the plus lets the next ParseOperand read that operand, with the
      // plus kept as a prefix operator at level 3.
      if (hasPlus)
      {
        this.lexer.Position = plusPosition;
        this.depth = 3;
        this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Uplus;
        return true;
      }
      char ch = this.lexer.Current;
      switch (ch)
      {
        case '"':
          // EmitOperand and ParseArrayLiteral later read the string's text from savedLexer rather
          // than from the lexer.
          return this.ReadString();
        case '#':
          if (this.lexer.TryParseError(out this.error))
          {
            this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Err;
            return true;
          }
          return false;
        case '(':
          this.lexer.Advance();
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.OpenParen;
          return true;
        // ')' is returned as a token here so that callers can see an empty argument list or an
        // empty last argument, as in F() or F(a,).
        case ')':
          this.lexer.Advance();
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.CloseParen;
          return true;
        case '-':
          this.lexer.Advance();
          // Unary minus gets level 3, the same as unary plus and percent.
          this.depth = 3;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Uminus;
          return true;
        case '[':
          // With an external host, bracketed text with no name before it also compiles to #REF!;
          // otherwise '[' can't start an operand.
          if (this.HasExternalHost && this.lexer.SkipBracketed())
          {
            this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Err;
            this.error = SpreadsheetGear.ValueError.Ref;
            return true;
          }
          return false;
        case '{':
          this.lexer.Advance();
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.OpenBrace;
          return true;
        case '}':
          this.lexer.Advance();
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.CloseBrace;
          return true;
        default:
          // The list and row separators depend on the workbook culture, so they are compared
          // against the lexer's locale rather than against fixed characters.
          WorkbookCulture separators = this.lexer.Locale;
          if (ch == separators.ListSeparator())
          {
            this.lexer.Advance();
            this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.ListSeparator;
            return true;
          }
          if (ch == separators.쎒())
          {
            this.lexer.Advance();
            this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.RowSeparator;
            return true;
          }
          return false;
      }
    }

    /// <summary>
    /// Reads the binary or postfix operator after an operand, storing it in currentOp and its level
    /// in depth: 0 range, 1 intersection, 2 union, 3 percent, 5 power, 6 multiply and divide, 7 add
    /// and subtract, 8 concatenation, 9 comparisons. It returns true with currentOp left as 뽔 at
    /// the end of the text or when the list separator ends the expression, and false for a
    /// character that starts no operator.
    /// </summary>
    internal bool ParseOperator()
    {
      this.operandCount = this.lexer.SkipSpaces();
      this.depth = -1;
      this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.뽔;
      // A NUL character from the lexer is taken as the end of the text.
      char ch = this.lexer.Current;
      if (ch == char.MinValue)
        return true;
      switch (ch)
      {
        case '%':
          this.lexer.Advance();
          this.depth = 3;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Percent;
          return true;
        case '&':
          this.lexer.Advance();
          this.depth = 8;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Concat;
          return true;
        case ')':
          // ')' carries no level; the routine that opened the parenthesis or the argument list
          // checks for it in currentOp.
          this.lexer.Advance();
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.CloseParen;
          return true;
        case '*':
          this.lexer.Advance();
          this.depth = 6;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Mul;
          return true;
        case '+':
          this.lexer.Advance();
          this.depth = 7;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Add;
          return true;
        case '-':
          this.lexer.Advance();
          this.depth = 7;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Sub;
          return true;
        case '/':
          this.lexer.Advance();
          this.depth = 6;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Div;
          return true;
        case ':':
          this.lexer.Advance();
          this.depth = 0;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Range;
          return true;
        case '<':
          // Two-character comparisons are matched greedily after '<': '<=' gives LE, '<>' gives
          // NE, and a lone '<' stays LT without consuming the next character.
          this.lexer.Advance();
          this.depth = 9;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.LT;
          char next = this.lexer.Current;
          if (next == '=')
          {
            this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.LE;
            this.lexer.Advance();
            return true;
          }
          if (next != '>')
            return true;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.NE;
          this.lexer.Advance();
          return true;
        case '=':
          this.lexer.Advance();
          this.depth = 9;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.EQ;
          return true;
        case '>':
          this.lexer.Advance();
          this.depth = 9;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.GT;
          if (this.lexer.Current == '=')
          {
            this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.GE;
            this.lexer.Advance();
          }
          return true;
        case '^':
          this.lexer.Advance();
          this.depth = 5;
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Power;
          return true;
        default:
          // The list separator's meaning depends on execState: Running leaves it unread and ends
          // the expression, Ready rejects it, Finished (set by ParseFunctionCall) consumes it as
          // an argument separator, and any other state, such as Suspended inside parentheses,
          // makes it the union operator at level 2.
          if (ch == this.lexer.Locale.ListSeparator())
          {
            switch (this.execState)
            {
              case ExecState.Running:
                return true;
              case ExecState.Ready:
                return false;
              case ExecState.Finished:
                this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.ListSeparator;
                this.lexer.Advance();
                return true;
              default:
                this.depth = 2;
                this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Union;
                this.lexer.Advance();
                return true;
            }
          }
          // Spaces before a character that starts no operator act as the intersection operator. In
          // 'A1 B1' the one space after A1 is taken from operandCount as the operator itself, and
          // the lexer stays on 'B' for the next operand.
          if (this.operandCount != 0)
          {
            --this.operandCount;
            this.depth = 1;
            this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Isect;
            return true;
          }
          return false;
      }
    }

    /// <summary>
    /// Chooses how an operand is evaluated, from the class it would produce alone (valueClass) and
    /// the class its position expects (operatorState), refined by the flags set in Parse and
    /// ParseFunctionCall: hasError for array evaluation, plus hasRangeContext and isBusy. Under
    /// OperandClass.Value in a cell with no flags set, every class becomes Value; with only isBusy
    /// set, an Array is kept and anything else becomes Value.
    /// </summary>
    internal OperandValueClass AdjustValueClass(OperandValueClass valueClass, FormulaCore.Formula2 operand)
    {
      switch (this.operatorState)
      {
        case OperandClass.Value:
        case OperandClass.얱:
        case OperandClass.ReferenceValue:
          if (this.hasError || this.hasRangeContext)
          {
            valueClass = OperandValueClass.Array;
            break;
          }
          if (this.isBusy)
          {
            if (valueClass != OperandValueClass.Array)
            {
              valueClass = OperandValueClass.Value;
              break;
            }
            break;
          }
          valueClass = OperandValueClass.Value;
          break;
        case OperandClass.Reference:
          // A reference operand stays a reference here; only a plain value turns into an array
          // under either array flag.
          if (valueClass == OperandValueClass.Value && (this.hasError || this.hasRangeContext))
          {
            valueClass = OperandValueClass.Array;
            break;
          }
          break;
        case OperandClass.RepeatedReference:
          if (valueClass == OperandValueClass.Value && (this.hasError || this.hasRangeContext))
          {
            valueClass = OperandValueClass.Array;
            break;
          }
          break;
        case OperandClass.Array:
          valueClass = OperandValueClass.Array;
          break;
        case OperandClass.Range:
          // A range position keeps a reference as it is and evaluates any other operand as an
          // array.
          if (valueClass != OperandValueClass.Reference)
          {
            valueClass = OperandValueClass.Array;
            break;
          }
          break;
        case OperandClass.ArrayValue:
          // Here an array narrows to a single value, while references and values pass through.
          if (valueClass == OperandValueClass.Array)
          {
            valueClass = OperandValueClass.Value;
            break;
          }
          break;
        case OperandClass.뽔:
        case OperandClass.삾:
          // The whole formula; in an array formula (hasError, see Parse) it keeps its items.
          valueClass = this.hasError ? OperandValueClass.Array : OperandValueClass.Value;
          break;
        case OperandClass.Condition:
          if (this.hasError || this.hasRangeContext)
          {
            valueClass = OperandValueClass.Array;
            break;
          }
          // Without flags, a reference, or an operand whose HasLowerCaseFlag is false, is
          // evaluated as a value; other operands keep their class.
          if (valueClass == OperandValueClass.Reference || !operand.HasLowerCaseFlag())
          {
            valueClass = OperandValueClass.Value;
            break;
          }
          break;
        case OperandClass.Any:
          // Unlike the value-like cases, this one also turns operands into arrays whenever the
          // whole formula is scoped as an array.
          if (this.hasError || this.hasRangeContext || this.contextKind == FormulaScope.Array)
          {
            valueClass = OperandValueClass.Array;
            break;
          }
          if (valueClass != OperandValueClass.Array)
          {
            valueClass = OperandValueClass.Value;
            break;
          }
          break;
        case OperandClass.ArrayInput:
          if (valueClass != OperandValueClass.Array)
          {
            // Non-array operands become values when contextKind is zero and arrays in any other
            // scope.
            valueClass = this.contextKind == 0 ? OperandValueClass.Value : OperandValueClass.Array;
            break;
          }
          break;
        case OperandClass.LookupValue:
          // References pass through; other operands become arrays under either flag, values when
          // isBusy is clear, and keep their class when isBusy is set.
          if (valueClass != OperandValueClass.Reference)
          {
            if (this.hasError || this.hasRangeContext)
            {
              valueClass = OperandValueClass.Array;
              break;
            }
            if (!this.isBusy)
            {
              valueClass = OperandValueClass.Value;
              break;
            }
            break;
          }
          break;
      }
      return valueClass;
    }

    /// <summary>
    /// Returns the code unchanged, so operator nodes use the codes ParseOperator set.
    /// </summary>
    internal FormulaCore.FormulaTokens.FormulaTokenCode TranslateOperator(FormulaCore.FormulaTokens.FormulaTokenCode op) => op;

    internal FormulaCore.FormulaTokens.FormulaTokenCode TranslatePrefixOperator(FormulaCore.FormulaTokens.FormulaTokenCode op) => op;

    /// <summary>
    /// Resolves the book and sheet qualifier in cursor into an extern-sheet entry for
    /// ParseReference. When cursor.IsResolved() is false it returns true with range left null; it
    /// returns false only when the book can't be resolved.
    /// </summary>
    internal bool TryResolveRange(out FormulaCore.ExternSheetEntry range)
    {
      range = (FormulaCore.ExternSheetEntry) null;
      if (!this.cursor.IsResolved())
        return true;
      if (!this.cursor.TryResolveBook(this.workbook))
        return false;
      // A book qualifier without a sheet refers to the book's first sheet, used as both ends of
      // the sheet span.
      if (this.cursor.FirstSheetRef == null)
        this.cursor.FirstSheetRef = this.cursor.LastSheetRef = this.cursor.Book.GetSheet(0);
      range = this.workbook.GetSheetReferences().GetEntry(this.cursor.Book, this.cursor.FirstSheetRef, this.cursor.LastSheetRef, false);
      // The entry is kept on the compiler's Position list, like the names ParseName creates.
      this.compiler.Position.Add((IReferenceCounted) range);
      return true;
    }

    /// <summary>
    /// Compiles one formula and returns its root node, or null when the text doesn't parse as a
    /// whole. On success the caller's text is advanced to where the lexer stopped; on failure it is
    /// left as it was and owner.EndParse runs. The compiler state's sheet is set only for the
    /// duration of the call.
    /// </summary>
    internal FormulaCore.Formula2 Parse(
      CalcEngine owner,
      ref TextCursor text,
      Worksheet sheet,
      int rowOffset,
      int columnOffset,
      FormulaScope contextKind,
      SpreadsheetGear.ReferenceStyle referenceStyle,
      Worksheet filter,
      ExecState execState,
      bool extraOption,
      bool allowsFullReference,
      bool allowsExternal)
    {
      CalcEngine.CompilerState owningState = owner.GetFrame();
      this.compiler = owner;
      this.compilerState = owningState;
      this.lexer = text;
      this.sheet = sheet;
      this.workbook = sheet.ckd;
      this.rowOffset = rowOffset;
      this.columnOffset = columnOffset;
      this.contextKind = contextKind;
      this.allowsExternal = allowsExternal;
      this.referenceStyle = referenceStyle;
      this.filter = filter;
      this.allowsFullReference = allowsFullReference;
      this.execState = execState;
      this.isComplete = extraOption;
      owningState.state.SetSheet(sheet);
      this.inArgumentList = false;
      // The scope value is cast straight to OperandClass, so the top-level position expects the
      // class whose number equals contextKind.
      this.operatorState = (OperandClass) contextKind;
      // An array formula (矰.삾, in one cell or several) takes its operands as arrays.
      this.hasError = contextKind == FormulaScope.Array;
      this.hasRangeContext = this.isBusy = false;
      // -1 marks an empty stack; each push pre-increments, so the first node lands in slot 0.
      this.kernelIndex = -1;
      // The node stack is the owner's cells array, shared across parses, which is why its slots
      // are cleared below.
      this.formulas = owner.cells;
      FormulaCore.Formula2 formula = (FormulaCore.Formula2) null;
      // Success needs the first operand, everything ParseLevel(9) accepts at the comparison level,
      // and a final currentOp of 0.
      if (this.ParseOperand() && this.ParseLevel(9) && this.currentOp == 0)
      {
        formula = this.formulas[0];
        // A top-level Add or Sub is rebuilt as FinalSumNode or FinalSubtractionNode over the same
        // two children; any other root gets its operand class applied against the top-level class.
        switch (formula.GetCode())
        {
          case FormulaCore.FormulaTokens.FormulaTokenCode.Add:
            this.formulas[0] = (FormulaCore.Formula2) new FormulaCore.FinalSumNode(formula.GetChild(0), formula.GetChild(1));
            break;
          case FormulaCore.FormulaTokens.FormulaTokenCode.Sub:
            this.formulas[0] = (FormulaCore.Formula2) new FormulaCore.FinalSubtractionNode(formula.GetChild(0), formula.GetChild(1));
            break;
          default:
            FormulaCore.Formula2.ApplyOperandClass(ref this, ref this.formulas[0]);
            break;
        }
        // Only the root slot is optimised, and the root is read back afterwards because optimising
        // may replace it.
        owner.OptimizeCells(0, 1);
        formula = this.formulas[0];
      }
      // Clearing stops at the first null slot, which relies on nodes filling the array
      // contiguously from slot 0; it drops this parse's nodes from the shared array.
      this.compiler = (CalcEngine) null;
      for (int index = 0; index < this.formulas.Length && this.formulas[index] != null; ++index)
        this.formulas[index] = (FormulaCore.Formula2) null;
      this.formulas = (FormulaCore.Formula2[]) null;
      if (formula == null)
        owner.EndParse();
      else
        text = this.lexer;
      owningState.state.SetSheet(null);
      this.compilerState = (CalcEngine.CompilerState) null;
      return formula;
    }

    /// <summary>
    /// Parses the items of a '{...}' constant after ParseOperand has consumed the '{', growing a
    /// scratch table as items arrive and copying it into a fixed ValueTable pushed as an ArrayA
    /// node. Items must be numbers, optionally signed, strings, booleans or errors, and every row
    /// must have as many items as the first. With ',' and ';' as the locale's column and row
    /// separators, {1,2;3,4} sets 2 columns in row 0, adds row 1 at ';', and gives a 2 by 2 array.
    /// </summary>
    internal bool ParseArrayLiteral()
    {
      this.compilerState.state.PushSlot();
      FormulaCore.ValueTable table = this.compilerState.state.ActiveSegment.CreateArray(1, 1);
      this.compilerState.state.PopSlot();
      // Saved now because each ParseOperand in the loop overwrites operandCount; these are the
      // spaces before the '{'.
      int leadingSpaces = this.operandCount;
      int columns = 1;
      int row = 0;
      int column = 0;
      char next;
      while (true)
      {
        FormulaCore.CalcValue element = table.GetItemAt(column, row);
        if (!this.ParseOperand())
          return false;
        switch (this.currentOp)
        {
          case FormulaCore.FormulaTokens.FormulaTokenCode.Int:
          case FormulaCore.FormulaTokens.FormulaTokenCode.Num:
            element.SetValue(this.numberValue);
            break;
          case FormulaCore.FormulaTokens.FormulaTokenCode.Str:
            this.savedLexer.CopyTo(ref element.dnp);
            element.MarkText();
            break;
          case FormulaCore.FormulaTokens.FormulaTokenCode.Bool:
            element.SetValue(this.boolValue);
            break;
          case FormulaCore.FormulaTokens.FormulaTokenCode.Err:
            element.SetValue(this.error);
            break;
          // A sign before a number comes back as Uplus or Uminus with the lexer past the sign, so
          // the number is read directly here and negated for minus; anything else after a sign
          // fails the literal.
          case FormulaCore.FormulaTokens.FormulaTokenCode.Uplus:
            if (!this.lexer.TryParseNumber(ref element.dno))
              return false;
            element.MarkNumber();
            break;
          case FormulaCore.FormulaTokens.FormulaTokenCode.Uminus:
            if (!this.lexer.TryParseNumber(ref element.dno))
              return false;
            element.dno = -element.dno;
            element.MarkNumber();
            break;
          default:
            return false;
        }
        ++column;
        this.lexer.SkipWhitespace();
        next = this.lexer.Current;
        // A column separator in the first row widens the table by one column; in later rows the
        // item count must stay below the first row's width, so a row longer than the first fails.
        if (next == this.lexer.Locale.ArrayColumnSeparator())
        {
          this.lexer.Advance();
          if (row == 0)
          {
            table.Resize(columns = column + 1, 1);
            continue;
          }
          if (column != columns)
            continue;
          return false;
        }
        // Any other character ends the items; a row separator continues only if the finished row
        // matches the width, then adds a row.
        if (next != this.lexer.Locale.ArrayRowSeparator())
          break;
        this.lexer.Advance();
        if (column != columns)
          return false;
        table.Resize(columns, ++row + 1);
        column = 0;
      }
      // The literal must close with '}' after a complete row, so {1,2;3} fails with column 1
      // against 2 columns.
      if (next != '}' || column != columns)
        return false;
      this.lexer.Advance();
      // Rows come first in this constructor, while Resize above takes columns first.
      FormulaCore.ValueTable array = new FormulaCore.ValueTable(row + 1, columns);
      array.CopyFrom(table);
      array.drv = true;
      this.formulas[++this.kernelIndex] = (FormulaCore.Formula2) new FormulaCore.ArrayLiteral(FormulaCore.FormulaTokens.FormulaTokenCode.ArrayA, array);
      this.AddLeadingSpace(leadingSpaces);
      return true;
    }

    /// <summary>
    /// Turns the name in cursor into a name node on the stack, returning false when the text can't
    /// be a name or its qualifier can't be resolved. An unqualified name is searched in the filter
    /// sheet's scope and then the workbook's; an unknown one is created as an extern name for a
    /// non-future function or a prefixed name, and as a defined name otherwise. A qualified name is
    /// searched in its book when that book is open, and otherwise recorded as an extern name.
    /// </summary>
    internal bool ParseName(bool allowFunctions)
    {
      FormulaCore.ExternSheetEntry range = (FormulaCore.ExternSheetEntry) null;
      FormulaCore.DefinedName definedName = (FormulaCore.DefinedName) null;
      FormulaCore.ExternalName addedName = (FormulaCore.ExternalName) null;
      bool isExternal = this.Host.GetOpenXmlPackage() != null;
      if (this.currentOp == FormulaCore.FormulaTokens.FormulaTokenCode.Name)
      {
        Worksheet sheet = this.sheet;
        FormulaCore.DefinedName.CellReferenceState names = sheet.ckd.GetDefinedNamesInternal();
        // A filter sheet's own names win over workbook-level names with the same text.
        if (this.filter != null)
          definedName = names.Find(ref this.cursor.Name, this.filter, true);
        if (definedName == null)
        {
          definedName = names.Find(ref this.cursor.Name, (Worksheet) null, false);
          if (definedName == null)
          {
            // Unknown text that doesn't look like a name fails here, before anything is created.
            if (!this.cursor.Name.LooksLikeName(this.Host))
              return false;
            FormulaCore.FunctionEntry result = (FormulaCore.FunctionEntry) null;
            // Only unqualified names may be taken as functions, and only when allowFunctions is
            // set.
            if (allowFunctions && !this.cursor.IsResolved() && (result = this.Compiler.ParseResult(ref this.cursor.Name, false)) != null)
            {
              if (!result.IsFutureFunction)
              {
                this.CreateUnresolvedName(ref range, ref addedName, new TextCursor(), ((FormulaCore.FunctionInfo) result).GetName());
              }
              else
              {
                // A future function is kept as a workbook defined name built from the function's
                // name; when none exists yet, one is taken from the pool with an interned #NAME?
                // error as its formula.
                string text = ((FormulaCore.FunctionInfo) result).GetName();
                EscapedNameBuffer escaped = new EscapedNameBuffer(6 + text.Length);
                escaped.SetText("");
                escaped.식(text);
                this.cursor.Name = new TextCursor(this.Host.GetLocale(), escaped);
                definedName = names.Find(ref this.cursor.Name, (Worksheet) null, false);
                if (definedName == null)
                {
                  definedName = ((SharedItem<FormulaCore.DefinedName, FormulaCore.DefinedName.CellReferenceState>.Pool) names).TakeSpare();
                  FormulaCore.Formula2 errorValue = this.compiler.Intern((FormulaCore.Formula2) this.Compiler.GetErrorValue(SpreadsheetGear.ValueError.Name));
                  definedName.Initialize(escaped, (Worksheet) null, errorValue, false, false, (string) null, 0);
                  definedName.SetFunctionAndProcedure();
                  this.compiler.Position.Add((IReferenceCounted) definedName);
                }
              }
            }
            else if (this.cursor.Name.SkipFutureFunctionPrefix())
            {
              // When SkipFutureFunctionPrefix returns true, cursor.Name is recorded as an extern
              // name of this book.
              this.CreateUnresolvedName(ref range, ref addedName, this.cursor.Name, (string) null);
            }
            else
            {
              // Any other unknown name becomes a new defined name, scoped to the sheet when the
              // cursor is resolved and to the workbook otherwise.
              definedName = ((SharedItem<FormulaCore.DefinedName, FormulaCore.DefinedName.CellReferenceState>.Pool) names).TakeSpare();
              definedName.Initialize(ref this.cursor.Name, this.cursor.IsResolved() ? sheet : (Worksheet) null, true, true, (string) null, 0);
              this.compiler.Position.Add((IReferenceCounted) definedName);
            }
          }
        }
        else if (this.allowsFullReference && !isExternal)
        {
          // A found name gets an extern-sheet entry for the current sheet when full references are
          // allowed and there is no external host; currentOp Ớ and the non-null range make the
          // node an ExternalNameNode.
          range = sheet.ckd.GetSheetReferences().GetEntryForSheet(sheet);
          this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Ớ;
        }
      }
      else
      {
        // A qualified name must resolve its book, and a span of more than one sheet is rejected.
        if (!this.cursor.TryResolveBook(this.workbook))
          return false;
        FormulaCore.AreaReferencePtg area = this.cursor.Book;
        FormulaCore.AreaReferencePtg.AreaEndPtg areaEnd = this.cursor.FirstSheetRef;
        if ((object) areaEnd != (object) this.cursor.LastSheetRef)
          return false;
        Workbook book = area.GetOpenBook();
        if (book != null)
        {
          // The qualifier's worksheet is the first scope searched; without one, and with no
          // external host, the filter sheet is used if it belongs to the same book.
          Worksheet targetSheet = areaEnd != null ? areaEnd.GetWorksheet() : (Worksheet) null;
          if (targetSheet == null && !isExternal)
          {
            targetSheet = this.filter;
            if (targetSheet != null && (object) targetSheet.ckd != (object) book)
              targetSheet = (Worksheet) null;
          }
          FormulaCore.DefinedName.CellReferenceState names = book.GetDefinedNamesInternal();
          if (targetSheet != null)
          {
            definedName = names.Find(ref this.cursor.Name, targetSheet, false);
            // A sheet-scoped match without a formula is discarded unless there is an external host
            // or the book is internal, so the search moves on to workbook scope.
            if (definedName != null && definedName.GetFormula() == null && !isExternal && !area.IsInternal())
              definedName = (FormulaCore.DefinedName) null;
          }
          if (definedName == null)
          {
            // With an external host, a sheet-qualified name isn't searched at workbook level.
            if (areaEnd == null || !isExternal)
              definedName = names.Find(ref this.cursor.Name, (Worksheet) null, false);
            if (definedName == null)
            {
              if (area.IsInternal())
              {
                // An internal book creates the missing name in the qualifier sheet's scope or,
                // without a sheet, at workbook level.
                definedName = names.CreateName(this.cursor.Name, areaEnd?.GetWorksheet(), true);
                this.compiler.Position.Add((IReferenceCounted) definedName);
              }
              else if (areaEnd == null)
              {
                // Without a qualifier sheet, the book's first sheet is also searched when it has a
                // worksheet, and that sheet is dropped again if the name isn't found there.
                areaEnd = area.GetSheet(0);
                if (areaEnd.GetWorksheet() != null)
                {
                  definedName = names.Find(ref this.cursor.Name, areaEnd.GetWorksheet(), false);
                  if (definedName == null)
                    areaEnd = (FormulaCore.AreaReferencePtg.AreaEndPtg) null;
                }
              }
            }
          }
        }
        if (definedName != null)
        {
          Worksheet nameSheet = definedName.GetSheet();
          // A found name's own sheet, not the qualifier, decides the sheet of the entry.
          areaEnd = nameSheet != null ? area.GetSheet(nameSheet.Index) : (FormulaCore.AreaReferencePtg.AreaEndPtg) null;
          // A name in this workbook needs only an extern-sheet entry; a name in another open book
          // is mirrored as an extern name in the entry's book, and definedName is cleared so the
          // node refers to that extern name.
          if ((object) ((SharedItem<FormulaCore.DefinedName, FormulaCore.DefinedName.CellReferenceState>) definedName).GetWorkbook() == (object) this.workbook)
          {
            range = this.workbook.GetSheetReferences().GetEntry(area, areaEnd, areaEnd, false);
            this.compiler.Position.Add((IReferenceCounted) range);
          }
          else
          {
            range = this.workbook.GetSheetReferences().GetEntry(area, (FormulaCore.AreaReferencePtg.AreaEndPtg) null, (FormulaCore.AreaReferencePtg.AreaEndPtg) null, false);
            this.compiler.Position.Add((IReferenceCounted) range);
            TextCursor localName = new TextCursor(this.lexer.Locale, definedName.GetNameText());
            addedName = range.GetBook().EnsureNames().GetOrAdd(nameSheet != null ? nameSheet.Index : -1, localName, (string) null, (FormulaCore.Formula2) null, definedName, default(FormulaCore.ExternalName.NameFlags));
            this.compiler.Position.Add((IReferenceCounted) addedName);
            definedName = (FormulaCore.DefinedName) null;
          }
        }
        else
        {
          // When GetOpenBook returns null or no name was found, the name is recorded as an extern
          // name at the qualifier sheet's index, or at -1 without one.
          if (!this.cursor.Name.LooksLikeName(this.Host))
            return false;
          range = this.workbook.GetSheetReferences().GetEntry(area, (FormulaCore.AreaReferencePtg.AreaEndPtg) null, (FormulaCore.AreaReferencePtg.AreaEndPtg) null, false);
          addedName = area.EnsureNames().GetOrAdd(areaEnd != null ? areaEnd.GetIndex() : -1, this.cursor.Name, (string) null, (FormulaCore.Formula2) null, (FormulaCore.DefinedName) null, default(FormulaCore.ExternalName.NameFlags));
          this.compiler.Position.Add((IReferenceCounted) addedName);
        }
      }
      if (range == null)
        this.formulas[++this.kernelIndex] = (FormulaCore.Formula2) new FormulaCore.DefinedNameNode(this.currentOp, definedName, this.filter);
      else
        this.formulas[++this.kernelIndex] = (FormulaCore.Formula2) new FormulaCore.ExternalNameNode(this.currentOp, range, addedName, definedName);
      return true;
    }

    /// <summary>
    /// Records a name this workbook can't resolve as an extern name at sheet index -1 on the
    /// book-only extern-sheet entry. The lookup uses cursor.Name, while a new entry takes text and
    /// formula, so for a non-future function it gets a default TextCursor and the function's name
    /// as its formula; new entries carry an interned #REF! error. Both entry and name go on
    /// Position, and currentOp becomes Ớ so ParseName emits an ExternalNameNode.
    /// </summary>
    private void CreateUnresolvedName(
      ref FormulaCore.ExternSheetEntry range,
      ref FormulaCore.ExternalName name,
      TextCursor text,
      string formula)
    {
      CalcEngine owner = this.Compiler;
      range = this.workbook.GetSheetReferences().GetBookOnlyEntry(true);
      owner.Position.Add((IReferenceCounted) range);
      FormulaCore.ExternalName.NameTable2 names = range.GetBook().EnsureNames();
      name = names.Find(-1, this.cursor.Name);
      if (name == null)
      {
        FormulaCore.Formula2 errorValue = owner.Intern((FormulaCore.Formula2) this.Compiler.GetErrorValue(SpreadsheetGear.ValueError.Ref));
        name = names.GetOrAdd(-1, text, formula, errorValue, (FormulaCore.DefinedName) null, default(FormulaCore.ExternalName.NameFlags));
      }
      owner.Position.Add((IReferenceCounted) name);
      this.currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Ớ;
    }

    /// <summary>
    /// Parses the arguments of the call in currentFunction, after the '(' has been consumed, and
    /// leaves one call node in the slot of its first argument. Each argument is parsed with
    /// operatorState set to the class the function expects at that position and the flags adjusted
    /// for scope; both are restored after the argument. The enclosing list state is saved first and
    /// put back once the call is built, and the operator after the call is read last.
    /// </summary>
    internal bool ParseFunctionCall()
    {
      FormulaCore.FunctionInfo function = this.currentFunction;
      bool savedHasError = this.hasError;
      bool savedHasRangeContext = this.hasRangeContext;
      bool savedIsBusy = this.isBusy;
      FormulaCore.FormulaTokens.FormulaTokenCode op = this.currentOp;
      bool savedInArgumentList = this.inArgumentList;
      ExecState savedExecState = this.execState;
      int leadingSpaces = this.operandCount;
      // Finished makes ParseOperator consume the list separator as an argument separator, and
      // inArgumentList lets EmitOperand accept an empty argument.
      this.inArgumentList = true;
      this.execState = ExecState.Finished;
      // The token code is raised by 32 for a function with a value result or by 64 for one with an
      // array result.
      if (function.ResultClass == OperandClass.Value)
        op += 32;
      else if (function.ResultClass == OperandClass.Array)
        op += 64;
      FormulaCore.Formula2 call;
      // A function that takes no arguments must be followed directly by ')', and its node takes a
      // fresh slot.
      if (function.MaxArgs == 0)
      {
        if (!this.ParseOperator() || this.currentOp != FormulaCore.FormulaTokens.FormulaTokenCode.CloseParen)
        {
          this.inArgumentList = savedInArgumentList;
          this.execState = savedExecState;
          return false;
        }
        int slot = ++this.kernelIndex;
        call = this.compiler.CreateFunction(op, function.Index, slot, 0, this.workbook);
      }
      else
      {
        if (!this.ParseOperand())
        {
          this.inArgumentList = savedInArgumentList;
          this.execState = savedExecState;
          return false;
        }
        int argumentCount = 0;
        while (true)
        {
          // On ')' the argument nodes occupy the top argumentCount slots, and kernelIndex moves
          // back to the first of them, where the call node is stored: with three arguments in
          // slots 4, 5 and 6 it goes from 6 to 6 - 2 = 4, and with none it goes up by one to a
          // fresh slot.
          if (this.currentOp == FormulaCore.FormulaTokens.FormulaTokenCode.CloseParen)
          {
            if (argumentCount < function.MinArgs)
              return false;
            this.kernelIndex -= argumentCount - 1;
            if ((op & FormulaCore.FormulaTokens.FormulaTokenCode.Exp) != 0)
            {
              call = this.compiler.CreateFunction(op, function.Index, this.kernelIndex, argumentCount, this.workbook);
            }
            else
            {
              // Indexes 1 and 100 and the DefaultFormat entry always compile as FuncVar.
              if (function.Index == 1 || function.Index == 100 || (object) function == (object) CalcEngine.DefaultFormat)
                op = FormulaCore.FormulaTokens.FormulaTokenCode.FuncVar;
              call = this.compiler.CreateFunction(op, function.Index, this.kernelIndex, argumentCount, this.contextKind, this.workbook);
              // For index 255, kernelIndex is lowered once more, so the call node is stored in the
              // slot below the first argument.
              if (function.Index == 255)
                --this.kernelIndex;
            }
            break;
          }
          // The enclosing class is kept so it can be restored after this argument; a
          // ReferenceValue position keeps that class for arguments the function expects as values.
          OperandClass outerState = this.operatorState;
          this.operatorState = function.GetArgumentClass(argumentCount);
          if (outerState == OperandClass.ReferenceValue && this.operatorState == OperandClass.Value)
            this.operatorState = OperandClass.ReferenceValue;
          short id = function.Index;
          // Some function indexes clear the array flags for their arguments, set isBusy, or keep
          // flags only under certain enclosing classes; these cases run before the scope rules
          // below.
          if (id == 101 || id == 102 || id == 8 || id == 9 || id == 29 || id == 125)
          {
            this.hasError = this.hasRangeContext = false;
            this.isBusy = false;
          }
          else if (id == 1 || id == 100 || (object) function == (object) CalcEngine.DefaultFormat)
          {
            this.hasError = this.hasRangeContext = false;
            this.isBusy = true;
          }
          else if (id == 78)
          {
            if (outerState != OperandClass.Condition && outerState != OperandClass.Any)
              this.hasRangeContext = false;
            if (outerState != OperandClass.Range)
              this.isBusy = false;
          }
          else if (id == 83)
          {
            if (this.contextKind == FormulaScope.Array)
              this.operatorState = OperandClass.Array;
          }
          else if (id == 148)
          {
            if (outerState != OperandClass.Condition && outerState != OperandClass.Any)
              this.hasRangeContext = false;
            else if (this.hasRangeContext)
              this.hasError = true;
            if (outerState != OperandClass.Any && outerState != OperandClass.ArrayInput && outerState != OperandClass.Condition)
              this.isBusy = false;
          }
          // In a cell formula, an array argument sets hasError, a range argument sets
          // hasRangeContext and the other array-taking classes set isBusy. An array formula counts
          // reference-like classes as range context. Any other scope sets hasError for every
          // array-taking class, for any argument of an array-result function, and, unless the
          // argument is ReferenceValue, for arguments of a value-result function.
          switch (this.contextKind)
          {
            case FormulaScope.Cell:
              if (this.operatorState == OperandClass.Array)
                this.hasError = true;
              else if (this.operatorState == OperandClass.Range)
                this.hasRangeContext = true;
              else if (this.operatorState == OperandClass.ArrayInput || this.operatorState == OperandClass.RepeatedReference || this.operatorState == OperandClass.Condition || this.operatorState == OperandClass.Any)
                this.isBusy = true;
              break;
            case FormulaScope.Array:
              if (this.operatorState == OperandClass.Array)
                this.hasError = true;
              else if (this.operatorState == OperandClass.Reference || this.operatorState == OperandClass.Range || this.operatorState == OperandClass.RepeatedReference || this.operatorState == OperandClass.Condition || this.operatorState == OperandClass.Any)
                this.hasRangeContext = true;
              else if (this.operatorState == OperandClass.ArrayInput)
                this.isBusy = true;
              break;
            default:
              if (this.operatorState == OperandClass.Reference || this.operatorState == OperandClass.Array || this.operatorState == OperandClass.RepeatedReference || this.operatorState == OperandClass.Range || this.operatorState == OperandClass.Condition || this.operatorState == OperandClass.Any || this.operatorState == OperandClass.ArrayInput || (function.ResultClass == OperandClass.Value && this.operatorState != OperandClass.ReferenceValue || function.ResultClass == OperandClass.Array))
                this.hasError = true;
              break;
          }
          // ParseLevel(9) parses one whole argument, whose node then gets the argument's class
          // before the flags are put back.
          if (!this.ParseLevel(9))
            return false;
          FormulaCore.Formula2.ApplyOperandClass(ref this, ref this.formulas[this.kernelIndex]);
          this.operatorState = outerState;
          this.hasError = savedHasError;
          this.hasRangeContext = savedHasRangeContext;
          this.isBusy = savedIsBusy;
          ++argumentCount;
          if (this.currentOp == FormulaCore.FormulaTokens.FormulaTokenCode.ListSeparator)
          {
            // A separator after the last allowed argument fails. A ')' right after a separator is
            // an empty last argument and is pushed as the shared blank value; EmitOperand pushes
            // empty middle arguments instead.
            if (argumentCount == function.MaxArgs || !this.ParseOperand())
              return false;
            if (this.currentOp == FormulaCore.FormulaTokens.FormulaTokenCode.CloseParen)
            {
              this.formulas[++this.kernelIndex] = (FormulaCore.Formula2) this.compiler.blankValue;
              ++argumentCount;
            }
          }
          else if (this.currentOp != FormulaCore.FormulaTokens.FormulaTokenCode.CloseParen)
            return false;
        }
      }
      // The call node replaces the first argument's slot. Its leading spaces are those before the
      // function name, and its trailing spaces are those before ')'.
      this.formulas[this.kernelIndex] = call;
      this.inArgumentList = savedInArgumentList;
      this.execState = savedExecState;
      this.AddLeadingSpace(leadingSpaces);
      this.AddTrailingSpace();
      return this.ParseOperator();
    }

    /// <summary>
    /// Turns the token ParseOperand left in currentOp into a node on the stack, attaches the spaces
    /// read before it, and reads the next operator. It returns false for tokens that can't start an
    /// operand, or when a nested part fails.
    /// </summary>
    internal bool EmitOperand()
    {
      switch (this.currentOp)
      {
        case FormulaCore.FormulaTokens.FormulaTokenCode.OpenBrace:
          return this.ParseArrayLiteral() && this.ParseOperator();
        case FormulaCore.FormulaTokens.FormulaTokenCode.Bool:
          this.formulas[++this.kernelIndex] = (FormulaCore.Formula2) this.compiler.GetBoolValue(this.boolValue);
          this.AddLeadingSpace();
          return this.ParseOperator();
        case FormulaCore.FormulaTokens.FormulaTokenCode.Err:
          ++this.kernelIndex;
          // #REF! becomes a deleted-cell node with code 42 rather than one of the compiler's error
          // values, which every other error uses.
          if (this.error != SpreadsheetGear.ValueError.Ref)
            this.formulas[this.kernelIndex] = (FormulaCore.Formula2) this.compiler.GetErrorValue(this.error);
          else
            this.formulas[this.kernelIndex] = (FormulaCore.Formula2) new FormulaCore.DeletedCellNode((FormulaCore.FormulaTokens.FormulaTokenCode) 42);
          this.AddLeadingSpace();
          return this.ParseOperator();
        case FormulaCore.FormulaTokens.FormulaTokenCode.Func:
        case FormulaCore.FormulaTokens.FormulaTokenCode.FuncVar:
          bool parsed = false;
          // Function nesting is capped by mode at 65 levels; a deeper call fails instead of
          // recursing further.
          if (this.mode < (byte) 65)
          {
            ++this.mode;
            parsed = this.ParseFunctionCall();
            --this.mode;
          }
          return parsed;
        case FormulaCore.FormulaTokens.FormulaTokenCode.Int:
          this.formulas[++this.kernelIndex] = this.compiler.GetIntValue((int) this.numberValue);
          this.AddLeadingSpace();
          return this.ParseOperator();
        case FormulaCore.FormulaTokens.FormulaTokenCode.Num:
          this.formulas[++this.kernelIndex] = (FormulaCore.Formula2) new FormulaCore.NumberLiteral(this.numberValue);
          this.AddLeadingSpace();
          return this.ParseOperator();
        case FormulaCore.FormulaTokens.FormulaTokenCode.Ref:
        case (FormulaCore.FormulaTokens.FormulaTokenCode) 37:
        case FormulaCore.FormulaTokens.FormulaTokenCode.ᾏ:
        case (FormulaCore.FormulaTokens.FormulaTokenCode) 59:
        case (FormulaCore.FormulaTokens.FormulaTokenCode) 60:
          if (!this.ParseReference())
            return false;
          this.AddLeadingSpace();
          return this.ParseOperator();
        case FormulaCore.FormulaTokens.FormulaTokenCode.Name:
        case FormulaCore.FormulaTokens.FormulaTokenCode.Ớ:
          if (!this.ParseName(false))
            return false;
          this.AddLeadingSpace();
          return this.ParseOperator();
        case FormulaCore.FormulaTokens.FormulaTokenCode.Str:
          this.formulas[++this.kernelIndex] = this.compiler.CreateText(ref this.savedLexer, this.workbook);
          this.AddLeadingSpace();
          return this.ParseOperator();
        case FormulaCore.FormulaTokens.FormulaTokenCode.OpenParen:
          bool outerInArgumentList = this.inArgumentList;
          ExecState outerExecState = this.execState;
          int leadingSpaces = this.operandCount;
          // Inside parentheses the list separator is the union operator: Suspended reaches
          // ParseOperator's default case, so (A1,B1) joins two ranges, and clearing inArgumentList
          // makes an empty operand fail.
          this.inArgumentList = false;
          this.execState = ExecState.Suspended;
          // Parentheses may nest at most 256 deep; deeper text fails.
          if (this.parenDepth < (ushort) 256)
          {
            ++this.parenDepth;
            bool closed = this.ParseOperand() && this.ParseLevel(9) && this.currentOp == FormulaCore.FormulaTokens.FormulaTokenCode.CloseParen;
            --this.parenDepth;
            this.inArgumentList = outerInArgumentList;
            this.execState = outerExecState;
            if (closed)
            {
              // The inner expression is wrapped in a ParenNode; spaces before '(' become opening
              // spaces and those before ')' trailing spaces.
              this.formulas[this.kernelIndex] = (FormulaCore.Formula2) new FormulaCore.ParenNode(this.formulas[this.kernelIndex]);
              this.AddOpeningSpace(leadingSpaces);
              this.AddTrailingSpace();
              return this.ParseOperator();
            }
          }
          return false;
        case FormulaCore.FormulaTokens.FormulaTokenCode.CloseParen:
        case FormulaCore.FormulaTokens.FormulaTokenCode.ListSeparator:
          // An empty argument, as in F(a,,b), becomes the shared blank value; the separator or ')'
          // stays in currentOp for ParseFunctionCall's loop, so no operator is read.
          if (!this.inArgumentList)
            return false;
          this.formulas[++this.kernelIndex] = (FormulaCore.Formula2) this.compiler.blankValue;
          this.AddLeadingSpace();
          return true;
        case FormulaCore.FormulaTokens.FormulaTokenCode.䑓:
          this.PushExternalName();
          this.AddLeadingSpace();
          return this.ParseOperator();
        default:
          return false;
      }
    }

    /// <summary>
    /// Pushes a node for the reference in cursor. Relative rows and columns are stored as offsets
    /// from rowOffset and columnOffset, wrapped into 0..1048575 and 0..16383 by the masks: row 2
    /// with rowOffset 5 is stored as (2 - 5) &amp; 1048575 = 1048573. Ref and code 37 use the
    /// current sheet, other codes use the resolved extern-sheet entry, and code 60 becomes a
    /// deleted external reference.
    /// </summary>
    internal bool ParseReference()
    {
      FormulaCore.ExternSheetEntry range;
      if (!this.TryResolveRange(out range))
        return false;
      if (this.currentOp != (FormulaCore.FormulaTokens.FormulaTokenCode) 60)
      {
        int row = this.cursor.Range.MinRow;
        int column = this.cursor.Range.MinColumn;
        if (this.cursor.Range.Min.IsRowRelative())
          row = (row - this.rowOffset) & 1048575;
        if (this.cursor.Range.Min.IsColumnRelative())
          column = (column - this.columnOffset) & 16383;
        if (this.currentOp == FormulaCore.FormulaTokens.FormulaTokenCode.Ref)
        {
          this.formulas[++this.kernelIndex] = this.compiler.CreateReference(FormulaCore.FormulaTokens.FormulaTokenCode.Ref, this.sheet, row, this.cursor.Range.Min.IsRowRelative(), column, this.cursor.Range.Min.IsColumnRelative(), this.allowsExternal);
        }
        else if (this.currentOp == FormulaCore.FormulaTokens.FormulaTokenCode.ᾏ)
        {
          this.formulas[++this.kernelIndex] = this.compiler.CreateReference(this.currentOp, range, row, this.cursor.Range.Min.IsRowRelative(), column, this.cursor.Range.Min.IsColumnRelative(), this.allowsExternal);
        }
        else
        {
          int lastRow = this.cursor.Range.MaxRow;
          int lastColumn = this.cursor.Range.MaxColumn;
          if (this.cursor.Range.Max.IsRowRelative())
            lastRow = (lastRow - this.rowOffset) & 1048575;
          if (this.cursor.Range.Max.IsColumnRelative())
            lastColumn = (lastColumn - this.columnOffset) & 16383;
          ++this.kernelIndex;
          if (this.currentOp == (FormulaCore.FormulaTokens.FormulaTokenCode) 37)
            this.formulas[this.kernelIndex] = this.compiler.CreateAreaReference(this.currentOp, this.sheet, row, this.cursor.Range.Min.IsRowRelative(), column, this.cursor.Range.Min.IsColumnRelative(), lastRow, this.cursor.Range.Max.IsRowRelative(), lastColumn, this.cursor.Range.Max.IsColumnRelative(), this.contextKind);
          else
            this.formulas[this.kernelIndex] = this.compiler.CreateExternalAreaReference(this.currentOp, range, row, this.cursor.Range.Min.IsRowRelative(), column, this.cursor.Range.Min.IsColumnRelative(), lastRow, this.cursor.Range.Max.IsRowRelative(), lastColumn, this.cursor.Range.Max.IsColumnRelative(), this.contextKind);
        }
        return true;
      }
      this.formulas[++this.kernelIndex] = (FormulaCore.Formula2) new FormulaCore.DeletedExternalCellReference(this.currentOp, range);
      return true;
    }

    /// <summary>
    /// Tests the node at kernelIndex and the one above it; the non-short-circuit &amp; calls
    /// IsConstant on both.
    /// </summary>
    internal bool AreTopOperandsConstant() => this.formulas[this.kernelIndex].IsConstant() & this.formulas[this.kernelIndex + 1].IsConstant();
  }
}
