using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class CalcEngine : ChainGroup {
  internal partial struct FormulaParser {
    /// <summary>
    /// Reference operators, which fall between Intersect and Range in TokenKind order, force the
    /// Reference class. Every other operator yields Value unless the state is already Array. In
    /// both paths, allowsFullReference is folded into hasError. This relies on the TokenKind
    /// ordering, so reordering the enum changes which operators count as references.
    /// </summary>
    private void SetOperandClass(FormulaCore.FormulaTokens.FormulaTokenCode op) {
      if (op < FormulaCore.FormulaTokens.FormulaTokenCode.Isect || op > FormulaCore.FormulaTokens.FormulaTokenCode.Range) {
        if (operatorState != OperandClass.Array) {
          hasError |= allowsFullReference;
          operatorState = OperandClass.Value;
        }
      } else {
        hasError |= allowsFullReference;
        operatorState = OperandClass.Reference;
      }
    }

    /// <summary>
    /// Parses one precedence level, where level 0 holds the tightest binary operators above
    /// operands. When the pending operator's depth equals this level, it is a prefix operator and
    /// is handled as unary at this level. Returns false as soon as any operand or operator fails to
    /// parse.
    /// </summary>
    internal bool ParseLevel(int level) {
      if (depth == level) {
        return this.ParseUnary(level);
      }
      // The left operand is parsed at the next tighter level, so the operators handled in the loop
      // below combine left to right. For example, 1-2-3 becomes (1-2)-3.
      if (level == 0 ? this.EmitOperand() : this.ParseLevel(level - 1)) {
        while (depth == level) {
          // Function arguments are not in effect inside a nested binary operand. The previous flag
          // is restored after each operator is applied.
          bool savedInArguments = inArgumentList;
          inArgumentList = false;
          // Percent is postfix and has no right operand. It wraps the current node and then reads
          // the next operator in place.
          if (currentOp != FormulaCore.FormulaTokens.FormulaTokenCode.Percent) {
            FormulaCore.FormulaTokens.FormulaTokenCode op = currentOp;
            // The count of spaces read before the operator is kept for AddLeadingSpace, which
            // wraps the finished operation in a space attribute.
            int startCount = operandCount;
            // If the right operand fails, the method returns before the argument flag is restored.
            // Callers treat false as a failed parse of the whole formula.
            if (!this.ParseOperand() || !(level == 0 ? this.EmitOperand() : this.ParseLevel(level - 1))) {
              return false;
            }
            if (!this.ApplyBinary(op)) {
              return false;
            }
            this.AddLeadingSpace(startCount);
          } else {
            this.ApplyPercent();
            if (!this.ParseOperator()) {
              return false;
            }
          }
          inArgumentList = savedInArguments;
        }
      } else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Operand class and error state are only changed while the operand is resolved. Both are
    /// restored afterwards, so the percent does not leak its class to the enclosing expression.
    /// </summary>
    private void ApplyPercent() {
      OperandClass savedClass = operatorState;
      bool savedError = hasError;
      this.SetOperandClass(currentOp);
      // The operand must be resolved under the percent's operand class before it is wrapped. After
      // wrapping, the class can no longer be applied to the inner node.
      FormulaCore.Formula2.ApplyOperandClass(ref this, ref this.formulas[kernelIndex]);
      hasError = savedError;
      operatorState = savedClass;
      this.formulas[kernelIndex] = new FormulaCore.PercentNode(this.formulas[kernelIndex]);
      this.AddLeadingSpace();
    }

    /// <summary>
    /// Whether the top two nodes can be operands of a reference operator: each is of the reference
    /// class (codes 0x20 to 0x3F: references, names, reference functions, reference operators),
    /// looking through parentheses.
    /// </summary>
    private bool CanCombineReferences() {
      return IsReferenceOperand(this.formulas[kernelIndex]) && IsReferenceOperand(this.formulas[kernelIndex + 1]);
    }

    private static bool IsReferenceOperand(FormulaCore.Formula2 node) {
      while (node.GetCode() == FormulaCore.FormulaTokens.FormulaTokenCode.Paren) {
        node = node.GetChild(0);
      }
      return ((int)node.GetCode() & 96) == 32;
    }

    /// <summary>
    /// Combines the top two nodes on the node stack into one and leaves kernelIndex on the result.
    /// Returns false for an unknown operator, or for a reference operator whose operands cannot be
    /// combined.
    /// </summary>
    private bool ApplyBinary(FormulaCore.FormulaTokens.FormulaTokenCode op) {
      OperandClass savedClass = operatorState;
      bool savedError = hasError;
      this.SetOperandClass(op);
      // The right operand sits at the top slot and is resolved first. kernelIndex then drops to
      // the left operand, and kernelIndex + 1 still addresses the right operand in the switch
      // below.
      FormulaCore.Formula2.ApplyOperandClass(ref this, ref this.formulas[kernelIndex]);
      kernelIndex--;
      FormulaCore.Formula2.ApplyOperandClass(ref this, ref this.formulas[kernelIndex]);
      hasError = savedError;
      operatorState = savedClass;
      switch (op) {
        case FormulaCore.FormulaTokens.FormulaTokenCode.Add:
          this.formulas[kernelIndex] = compiler.BuildAddition(this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.Sub:
          this.formulas[kernelIndex] = compiler.CreateOrderedOperation(this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.Mul:
          this.formulas[kernelIndex] = compiler.CreateScaledOperation(this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.Div:
          this.formulas[kernelIndex] = compiler.BuildDivision(this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.Power:
          this.formulas[kernelIndex] = compiler.CreatePower(this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.Concat:
          // Concat builds its node directly instead of going through a compiler helper, so the
          // operand check is done here.
          compiler.OptimizeCells(kernelIndex, 2);
          this.formulas[kernelIndex] = new FormulaCore.ConcatNode(this.formulas[kernelIndex], this.formulas[kernelIndex + 1]);
          break;
        // Each comparison passes its own array node type, which keeps array evaluation distinct
        // per operator.
        case FormulaCore.FormulaTokens.FormulaTokenCode.LT:
          this.formulas[kernelIndex] = compiler.CreateOperation<FormulaCore.ArrayNode>(FormulaCore.FormulaTokens.FormulaTokenCode.LT, this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.LE:
          this.formulas[kernelIndex] = compiler.CreateOperation<FormulaCore.ArrayNode2>(FormulaCore.FormulaTokens.FormulaTokenCode.LE, this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.EQ:
          this.formulas[kernelIndex] = compiler.CreateOperation<FormulaCore.ArrayNode3>(FormulaCore.FormulaTokens.FormulaTokenCode.EQ, this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.GE:
          this.formulas[kernelIndex] = compiler.CreateOperation<FormulaCore.ArrayNode4>(FormulaCore.FormulaTokens.FormulaTokenCode.GE, this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.GT:
          this.formulas[kernelIndex] = compiler.CreateOperation<FormulaCore.ArrayNode5>(FormulaCore.FormulaTokens.FormulaTokenCode.GT, this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.NE:
          this.formulas[kernelIndex] = compiler.CreateOperation<FormulaCore.ArrayNode6>(FormulaCore.FormulaTokens.FormulaTokenCode.NE, this.formulas[kernelIndex], this.formulas[kernelIndex + 1], kernelIndex);
          break;
        // Intersect, union and range accept only operands that can be combined as references. Any
        // other operand fails the parse here instead of producing a node.
        case FormulaCore.FormulaTokens.FormulaTokenCode.Isect:
          if (!this.CanCombineReferences()) {
            return false;
          }
          this.formulas[kernelIndex] = new FormulaCore.OffsetNode(FormulaCore.FormulaTokens.FormulaTokenCode.MemFunc, this.formulas[kernelIndex], this.formulas[kernelIndex + 1]);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.Union:
          if (!this.CanCombineReferences()) {
            return false;
          }
          this.formulas[kernelIndex] = new FormulaCore.UnionNode(FormulaCore.FormulaTokens.FormulaTokenCode.MemFunc, this.formulas[kernelIndex], this.formulas[kernelIndex + 1]);
          break;
        case FormulaCore.FormulaTokens.FormulaTokenCode.Range:
          if (!this.CanCombineReferences()) {
            return false;
          }
          this.formulas[kernelIndex] = new FormulaCore.RangeNode(FormulaCore.FormulaTokens.FormulaTokenCode.MemFunc, this.formulas[kernelIndex], this.formulas[kernelIndex + 1]);
          break;
        default:
          return false;
      }
      return true;
    }

    /// <summary>
    /// Parses a prefix plus or minus and its operand at the same level, so --1 and -+A1 nest. A
    /// Missing operand, such as a skipped argument, makes the whole unary fail.
    /// </summary>
    private bool ParseUnary(int level) {
      FormulaCore.FormulaTokens.FormulaTokenCode op = currentOp;
      int startCount = operandCount;
      if (this.ParseOperand() && this.ParseLevel(level)) {
        OperandClass savedClass = operatorState;
        bool savedError = hasError;
        this.SetOperandClass(op);
        FormulaCore.Formula2.ApplyOperandClass(ref this, ref this.formulas[kernelIndex]);
        hasError = savedError;
        operatorState = savedClass;
        FormulaCore.Formula2 node = this.formulas[kernelIndex];
        if (node.GetCode() != FormulaCore.FormulaTokens.FormulaTokenCode.MissArg) {
          if (op == FormulaCore.FormulaTokens.FormulaTokenCode.Uminus) {
            bool folded = false;
            // A startCount of 0 means the literal is the first operand parsed. Only then is a
            // positive number negated in place. This folds -5 into the literal -5 instead of a
            // negation node.
            if (startCount == 0 && node is FormulaCore.NumberLiteral number) {
              if (number.Value() > 0d) {
                number.Value(-number.Value());
                folded = true;
              }
            } else if (node is FormulaCore.IntegerLiteral integer) {
              if (integer.Value() == 0) {
                folded = true;
              } else if (startCount == 0) {
                node = new FormulaCore.NumberLiteral(-integer.Value());
                folded = true;
              }
            }
            if (!folded) {
              // Negating a negation collapses into one DoubleNegationNode over the inner operand,
              // so -(-x) does not stack two nodes.
              FormulaCore.NegationNode negation = node as FormulaCore.NegationNode;
              if (negation != null) {
                node = new FormulaCore.DoubleNegationNode(negation.GetOperand(0));
              } else {
                node = new FormulaCore.NegationNode(node);
              }
            }
          } else {
            // Unary plus is kept as its own node instead of being dropped.
            node = new FormulaCore.UnaryPlusNode(node);
          }
          this.formulas[kernelIndex] = node;
          this.AddLeadingSpace(startCount);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Pushes a node for a name in an external workbook. If the book does not already hold the
    /// name, the name is added with default external flags, so a later lookup of the same name
    /// finds it. The sheet reference and the name are both tracked on the compiler position.
    /// </summary>
    private void PushExternalName() {
      FormulaCore.AreaReferencePtg book;
      FormulaCore.ExternSheetEntry sheetRef;
      FormulaCore.ExternalName.NameTable2 names;
      FormulaCore.ExternalName name;
      // The readable copy finds the book of an internal name (FindExternalBook) or adds a link keyed by
      // path and book name (ExternalBookKey, GetOrAdd): V1's link pool does both through
      // xa.FindBook(name, create), given the path and book name joined as ParsedReference joins them.
      TextCursor bookName = cursor.ObjectName;
      if (!cursor.Path.AtEnd) {
        EscapedNameBuffer joined = new EscapedNameBuffer(cursor.Path.Remaining + cursor.ObjectName.Remaining);
        cursor.Path.CopyTo(ref joined);
        cursor.ObjectName.CopyTo(ref joined);
        bookName = new TextCursor(cursor.ObjectName.Locale, joined);
      }
      book = this.workbook.GetExternalReferencesInternal().FindBook(bookName, true);
      sheetRef = this.workbook.GetSheetReferences().GetEntry(book, (FormulaCore.AreaReferencePtg.AreaEndPtg)null, (FormulaCore.AreaReferencePtg.AreaEndPtg)null, false);
      compiler.Position.Add((IReferenceCounted)sheetRef);
      names = book.EnsureNames();
      name = names.Find(0, cursor.Name);
      if (name == null) {
        // Added with no flags, as a copied formula's external name is (Formula.CopyContext.cs).
        name = names.GetOrAdd(0, cursor.Name, (string)null, (FormulaCore.Formula2)null, (FormulaCore.DefinedName)null, default(FormulaCore.ExternalName.NameFlags));
      }
      compiler.Position.Add((IReferenceCounted)name);
      kernelIndex++;
      this.formulas[kernelIndex] = new FormulaCore.ExternalNameNode(FormulaCore.FormulaTokens.FormulaTokenCode.Ớ, sheetRef, name, null);
    }

    /// <summary>
    /// Only functions found by name whose Index is at most 379 are accepted. Anything else is left
    /// for the caller to treat as a non-function name.
    /// </summary>
    private bool TryFunction() {
      FormulaCore.FunctionInfo function = CalcEngine.FormatKind.Lookup(cursor.Name);
      if (function != null && function.Index <= 379) {
        currentFunction = function;
        // A function whose minimum and maximum argument counts are equal is a fixed-argument call.
        // All other functions are variable-argument calls.
        currentOp = function.MinArgs == function.MaxArgs ? FormulaCore.FormulaTokens.FormulaTokenCode.Func : FormulaCore.FormulaTokens.FormulaTokenCode.FuncVar;
        return true;
      }
      return false;
    }

    /// <summary>
    /// The cursor is cleared before parsing so that no state from a previous reference leaks into
    /// this one.
    /// </summary>
    /// <summary>
    /// Whether a parsed reference is a sheet-level one that normal parsing binds to the parsed sheet
    /// (ParsedReference.IsSheetLevel). No build shows what makes a
    /// reference sheet-level; until that is known none is, so references keep the form they were
    /// typed in (a plain A1 stays a plain reference, not Sheet1!A1).
    /// </summary>
    private static bool IsSheetLevel(ref ParsedReference reference) {
      return false;
    }

    private bool ReadReference() {
      cursor = default(ParsedReference);
      currentOp = cursor.Parse(this.workbook, ref lexer, rowOffset, columnOffset, referenceStyle, allowsFullReference);
      if (currentOp != FormulaCore.FormulaTokens.FormulaTokenCode.뽔) {
        // In normal parse mode, an unresolved sheet-level reference is bound, and its token is
        // promoted to the sheet-qualified cell or area kind; so is a cell or area of a name's formula
        // (allowsFullReference, where ParseName takes a name as the sheet's 3-D one): the name holds
        // Sheet1!$A$1, as the filter database name (=$A$1:$C$5, read back as a 宨) shows.
        if ((this.contextKind == FormulaScope.Cell && IsSheetLevel(ref cursor) || this.allowsFullReference && (currentOp == FormulaCore.FormulaTokens.FormulaTokenCode.Ref || currentOp == FormulaCore.FormulaTokens.FormulaTokenCode.Area)) && !cursor.Resolved && !this.isComplete) {
          cursor.SetSheet(this.sheet);
          if (currentOp == FormulaCore.FormulaTokens.FormulaTokenCode.Ref) {
            currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.ᾏ;
          } else {
            currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Area3d;
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// The lexer is on the opening quote. Inside a literal, a doubled quote stands for one quote
    /// character. A NUL before the closing quote means the literal is unterminated, and the method
    /// returns false.
    /// </summary>
    private bool ReadString() {
      lexer.Advance();
      int start = lexer.Position;
      bool hasEscapedQuotes = false;
      while (true) {
        char current = lexer.Current;
        if (current == '"') {
          lexer.Advance();
          if (lexer.Current == '"') {
            lexer.Advance();
            hasEscapedQuotes = true;
            continue;
          }
          // The text cursor spans from after the opening quote to before the closing quote. For
          // "a""b", the span is a""b, which holds 4 characters.
          this.savedLexer = new TextCursor(ref lexer, start, lexer.Position - 1);
          if (hasEscapedQuotes) {
            // When a literal contains escaped quotes, each doubled quote is copied once into a
            // shared scratch buffer. In the example above, a""b becomes a"b, which holds 3
            // characters. When there are no escapes, the literal is read straight from the source
            // without copying.
            EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
            while (!this.savedLexer.AtEnd) {
              buffer.Append(this.savedLexer.Current);
              if (this.savedLexer.Current == '"') {
                this.savedLexer.Advance();
              }
              this.savedLexer.Advance();
            }
            this.savedLexer = new TextCursor(lexer.Locale, buffer);
          }
          // The length limit is applied after unescaping. A literal of more than 255 characters
          // fails the parse.
          if (this.savedLexer.Remaining > 255) {
            return false;
          }
          currentOp = FormulaCore.FormulaTokens.FormulaTokenCode.Str;
          return true;
        }
        if (current == '\0') {
          return false;
        }
        lexer.Advance();
      }
    }

    internal sealed class OperatorInfo {
      private FormulaCore.FormulaTokens.FormulaTokenCode opCode;
      private string symbol;
      private OperatorInfo.OperatorCategory category;

      internal OperatorInfo(string symbol, OperatorInfo.OperatorCategory category, FormulaCore.FormulaTokens.FormulaTokenCode opCode) {
        this.symbol = symbol;
        this.category = category;
        this.opCode = opCode;
      }

      internal FormulaCore.FormulaTokens.FormulaTokenCode OpCode {
        get { return opCode; }
      }

      internal string Symbol {
        get { return symbol; }
      }

      internal OperatorInfo.OperatorCategory Category {
        get { return category; }
      }

      /// <summary>
      /// Union has no entry in the table, so it is taken from the engine instead. For every other
      /// operator, the table index must equal (int)TokenKind.
      /// </summary>
      internal static OperatorInfo Get(CalcEngine engine, FormulaCore.FormulaTokens.FormulaTokenCode op) {
        if (op != FormulaCore.FormulaTokens.FormulaTokenCode.Union) {
          return operators[(int)op];
        }
        return engine.Context;
      }

      /// <summary>
      /// The entry order must match TokenKind values exactly. Index 0 and the Union slot are null.
      /// </summary>
      private static readonly OperatorInfo[] operators = new OperatorInfo[] {
        null,
        new OperatorInfo(null, OperatorCategory.Bracket, FormulaCore.FormulaTokens.FormulaTokenCode.OpenParen),
        new OperatorInfo(null, OperatorCategory.Bracket, FormulaCore.FormulaTokens.FormulaTokenCode.CloseParen),
        new OperatorInfo("+", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.Add),
        new OperatorInfo("-", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.Sub),
        new OperatorInfo("*", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.Mul),
        new OperatorInfo("/", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.Div),
        new OperatorInfo("^", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.Power),
        new OperatorInfo("&", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.Concat),
        new OperatorInfo("<", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.LT),
        new OperatorInfo("<=", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.LE),
        new OperatorInfo("=", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.EQ),
        new OperatorInfo(">=", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.GE),
        new OperatorInfo(">", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.GT),
        new OperatorInfo("<>", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.NE),
        new OperatorInfo(" ", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.Isect),
        null,
        new OperatorInfo(":", OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.Range),
        new OperatorInfo("+", OperatorCategory.Prefix, FormulaCore.FormulaTokens.FormulaTokenCode.Uplus),
        new OperatorInfo("-", OperatorCategory.Prefix, FormulaCore.FormulaTokens.FormulaTokenCode.Uminus),
        new OperatorInfo("%", OperatorCategory.Postfix, FormulaCore.FormulaTokens.FormulaTokenCode.Percent)
      };

      internal enum OperatorCategory : int {
        None = 0,
        Prefix = 1,
        Postfix = 2,
        Binary = 3,
        Function = 4,
        Bracket = 5,
        Separator = 6,
      }
    }

    internal enum ExecState : byte {
      Ready = 0,
      Running = 1,
      Suspended = 2,
      Finished = 3,
    }
  }

  internal class CompilerState {
    internal CalcContext state;
    internal CompilerState next;

    internal CompilerState(CalcEngine owner) {
      state = new CalcContext(owner, this);
    }

    /// <summary>
    /// Each thread needs its own compiler state. When the owning thread id differs from the current
    /// one, a state is acquired from the owner instead.
    /// </summary>
    internal CompilerState ForCurrentThread() {
      if (state.ownerId != AsyncBridge.GetCurrentThreadId()) {
        return state.Owner.RentFrame();
      }
      return this;
    }

    /// <summary>
    /// Only a state that was acquired separately is returned to the owner. Releasing this instance
    /// itself does nothing.
    /// </summary>
    internal void Release(CompilerState other) {
      if (!ReferenceEquals(other, this)) {
        state.Owner.ReturnFrame(other);
      }
    }
  }

  internal partial struct CalcContext {
    internal CellColumn.Navigator ChainHead;
    internal CellColumn.CellCursor ParseCursor;
    private int columnIndex;
    private int colBase;
    internal int RowCount;
    internal int ColCount;
    internal int currentRow;
    internal int currentCol;
    internal ResultSlot Results;
    private Worksheet activeRefs;
    private CalcChain cursor;
    private List<object> visitedNodes;
    internal int StartRow;
    internal int StartCol;
    internal int EndRow;
    internal int EndCol;
    internal int rowSpan;
    internal int columnSpan;
    internal bool isConstant;
    private SpreadsheetGear.ValueError lastError;
    private int evaluationCount;
    internal bool HasResult;
    internal bool hasDeferred;
    internal bool isVolatileResult;
    internal int matchIndex;
    internal int depth;
    internal int pendingIndex;
    internal int functionDepth;
#if CALC_UNCALLED_READABLE // unused field of a type only the readable copy names
    internal LocalScope localScope;
#endif
    internal CalcChain activeChain;
    private bool inRange;
    /// <summary>Every cell of a circular chain is evaluated, changed or not (the last pass).</summary>
    internal bool evaluateAll;
    private bool skipEvaluation;
    private bool forceRecalc;
    private bool keepValue;
    private bool dateFlag;
    private object[] argumentValues;
    private int argumentIndex;
    internal const int MaxCellIndex = 32767;
    private ValueStack<ResultSlot> referenceSet;
    internal FrameSlot frame;
    private ValueStack<FrameSlot> framePool;
    internal readonly 꼖 Engine;
    internal CellColumn.Navigator CurrentCell;
#if CALC_UNCALLED_READABLE // unused field of a type only the readable copy names
    internal ValueInfo valueInfo;
#endif
    internal GridRect cellValue;
    internal Worksheet activeSheet;
    internal bool InSingleCell;
    internal readonly CalcEngine Owner;
    internal readonly CompilerState FunctionContext;
    internal FormulaCore.ValueList Values;
    internal FormulaCore.FormulaTokens.TokenWriter opState;
    internal NumberFormat.FormatOutput textBuffer;
    internal int iterationsLeft;
    internal bool hasSpill;
    internal readonly Matrix.MatrixPool auxiliaryData;
    internal bool IsReadOnly;
    internal CellColumn.Navigator SnapshotCell;
    /// <summary>
    /// The name entry of the add-in or custom function being calculated (V0 쇫; IArguments.CurrentFunctionName
    /// gives its full name). Was the readable copy's functionResult, reset to null with the frame.
    /// </summary>
    internal FormulaCore.ExternalName FunctionEntry;
    internal FormulaCore.StatsContext Stats;
    internal double Accumulator;
    internal double lastValue;
    internal double tempValue;
    internal GridRect[] cellValues;
    internal SpreadsheetGear.ReferenceStyle referenceMode;
    internal EscapedNameBuffer formulaText;
    internal bool hasEnded;
    internal FormulaCore.FormulaResult currentSegment;
#if CALC_UNCALLED_READABLE // unused field of a type only the readable copy names
    internal 壔.SegmentLink pendingSegment;
#endif
    internal FormulaCore.FormulaResult spareSegment;
    internal FormulaCore.FormulaTokens.TokenWriter emitter;
    internal bool isSeparated;
    internal bool isMerged;
    internal const int MaxNestingDepth = 509;
    private Action<CompilerState> frameAction;
    private Func<CompilerState> frameFactory;
    internal int ownerId;
    private ParallelChunkRunner cachedWorker;
    internal const double LargeIntegerLimit = 134217728d;
    private NumberFormat formulaResult;
    private StatementNode[] operandStack;
    private int iterationCount;
    private int operatorIndex;
    private Workbook workbook;
    private ArgumentBuffer argumentSpec;
#if CALC_UNCALLED_READABLE // unused field of a type only the readable copy names
    private 壔.FunctionResult pendingResult;
#endif
    private bool hasPendingResult;
    private NumberFormat alternateFormat;
    private Workbook linkedWorkbook;
    internal global::MathUtil.WellRandom random;
    private FormulaCore.Formula2[] nodes;
    private int nodeCount;
    private int nodeStart;
    private NumberFormat spareFormat;
    private FormulaCore.FormulaResult[] segments;
    private int segmentIndex;
    private int segmentCount;

#if CALC_UNCALLED_READABLE
    // Uncalled; 壔.IsValidName(.., bool) and TextCursor.IsIdentifier are declared nowhere.
    /// <summary>
    /// When the strict name check fails, there is a fallback. If a package is present and the name
    /// starts exactly at functionDepth, with a start greater than 0, the name may be a plain
    /// identifier instead.
    /// </summary>
    internal bool IsValidName(霌 context, ref EscapedNameBuffer text, int start, int length) {
      if (壔.IsValidName(context, ref text, start, length, false)) {
        return true;
      }
      if (Engine.GetOpenXmlPackage() != null && start > 0 && start == functionDepth) {
        return new TextCursor(context, text, start, start + length).IsIdentifier();
      }
      return false;
    }
#endif

    internal void FlushChain() {
      this.Chains[ChainHead.GetNodeLink()].Flush();
    }

    internal CalcContext(CalcEngine owner, CompilerState functionContext) {
      Owner = owner;
      FunctionContext = functionContext;
      InSingleCell = false;
      Engine = owner.Host;
      RowCount = ColCount = 0;
      hasDeferred = false;
      isVolatileResult = false;
      // A depth of -1 marks that no nesting has started yet.
      depth = -1;
      cachedWorker = null;
      frameFactory = null;
      frameAction = null;
      // An owner id of int.MinValue means no thread owns this context yet, so the first
      // ForCurrentThread call acquires a state.
      ownerId = int.MinValue;
      argumentIndex = 0;
      argumentValues = EmptyArgs;
      pendingIndex = 0;
      activeChain = null;
      matchIndex = 0;
      ChainHead = default(CellColumn.Navigator);
      ParseCursor = default(CellColumn.CellCursor);
      CurrentCell = CellColumn.Navigator.GetEmpty();
      StartCol = EndCol = 0;
      formulaResult = null;
      HasResult = false;
      colBase = 0;
      operandStack = null;
      iterationCount = 0;
      operatorIndex = 0;
      cursor = null;
      columnIndex = 0;
      workbook = null;
      activeRefs = null;
      argumentSpec = null;
#if CALC_UNCALLED_READABLE
      pendingResult = null;
      valueInfo = default(ValueInfo);
#endif
      cellValue = default(GridRect);
      activeSheet = null;
      hasPendingResult = false;
      Values = default(FormulaCore.ValueList);
      lastError = SpreadsheetGear.ValueError.None;
      evaluationCount = 0;
      opState = default(FormulaCore.FormulaTokens.TokenWriter);
      alternateFormat = null;
      textBuffer = default(NumberFormat.FormatOutput);
      textBuffer.Reset();
      visitedNodes = new List<object>();
      iterationsLeft = 0;
      inRange = forceRecalc = dateFlag = keepValue = evaluateAll = skipEvaluation = false;
      functionDepth = 0;
      hasSpill = false;
      auxiliaryData = new Matrix.MatrixPool();
      IsReadOnly = false;
      SnapshotCell = CellColumn.Navigator.GetEmpty();
      Accumulator = lastValue = tempValue = 0d;
      Results = default(ResultSlot);
      FunctionEntry = null;
      Stats = new FormulaCore.StatsContext();
#if CALC_UNCALLED_READABLE
      localScope = default(LocalScope);
#endif
      random = global::MathUtil.WellRandom.Create();
      cellValues = null;
      referenceMode = SpreadsheetGear.ReferenceStyle.A1;
      currentCol = currentRow = 0;
      StartRow = EndRow = 0;
      columnSpan = rowSpan = 0;
      isConstant = false;
      frame = default(FrameSlot);
      framePool = default(ValueStack<FrameSlot>);
      framePool.Init();
      referenceSet = default(ValueStack<ResultSlot>);
      referenceSet.Init();
      nodes = null;
      nodeCount = 0;
      nodeStart = 0;
      spareFormat = null;
      segments = null;
      // A segment index of -1 means no segment has been pushed. ActiveSegment must not be read
      // until PushSlot has run.
      segmentIndex = -1;
      segmentCount = 0;
      formulaText = EscapedNameBuffer.SharedScratch;
      hasEnded = false;
      currentSegment = new FormulaCore.FormulaResult();
#if CALC_UNCALLED_READABLE
      pendingSegment = null;
#endif
      spareSegment = new FormulaCore.FormulaResult();
      linkedWorkbook = null;
      emitter = default(FormulaCore.FormulaTokens.TokenWriter);
      isSeparated = false;
      isMerged = false;
    }

    /// <summary>
    /// Guards against cycles. An item already on the visit list returns false. A true result must
    /// be paired with ExitVisit.
    /// </summary>
    internal bool EnterVisit(object item) {
      for (int i = 0; i < visitedNodes.Count; i++) {
        if (visitedNodes[i] == item) {
          return false;
        }
      }
      visitedNodes.Add(item);
      return true;
    }

    /// <summary>
    /// Removes the last entry without checking the item. Calls must be nested in strict last-in,
    /// first-out order.
    /// </summary>
    internal void ExitVisit(object item) {
      visitedNodes.RemoveAt(visitedNodes.Count - 1);
    }

    /// <summary>
    /// Parsed once and cached. If the built-in format text contains "_)", that pair is removed
    /// before parsing.
    /// </summary>
    internal NumberFormat CurrencyFormat {
      get {
        if (formulaResult != null) {
          return formulaResult;
        }
        formulaResult = new NumberFormat();
        DefaultContext.GetBuiltInFormat(ref formulaText, 7);
        int index = formulaText.IndexOf('_', 0);
        if (index >= 0 && index + 1 < formulaText.GetLength() && formulaText.CharAt(index + 1) == ')') {
          formulaText.RemoveAt(index); formulaText.RemoveAt(index);
        }
        TextCursor source = new TextCursor(DefaultContext, formulaText);
        // Parsing needs a segment buffer of its own, so a segment is pushed for the duration of
        // the parse and popped afterwards.
        this.PushSlot();
        formulaResult.Parse(Engine, ref source, ref this.ActiveSegment.dnp, false);
        this.PopSlot();
        return formulaResult;
      }
    }

    internal int ColumnBase {
      get { return colBase; }
      set { colBase = value; }
    }

    internal CellColumn.ChainLink[] Chains {
      get { return Engine.GetChains(); }
    }

    [Conditional("CELLFORMULAPROFILER")]
    internal void ProfileCell(in CellColumn.Navigator cell) {
    }

    [Conditional("CELLFORMULAPROFILER")]
    internal void ProfileEnd() {
    }

    /// <summary>
    /// Unlike ResetPosition, this also refreshes the cell cursor from the chain head.
    /// </summary>
    internal void Reset(CellColumn chain, int row) {
      ChainHead.MoveTo(chain, row);
      activeRefs = chain.Context;
      cursor = ChainHead.GetChain();
      currentRow = columnIndex = row;
      currentCol = colBase = chain.Epoch;
    }

    internal void ResetPosition(CellColumn chain, int row) {
      ChainHead.MoveTo(chain, row);
      activeRefs = chain.Context;
      currentRow = columnIndex = row;
      currentCol = colBase = chain.Epoch;
    }

    /// <summary>The sheet whose references are calculated (Reset takes it from the chain's column).</summary>
    internal void SetSheet(Worksheet sheet) {
      activeRefs = sheet;
    }

    /// <summary>The chain being calculated (read back with 㘯()).</summary>
    internal void SetUnit(CalcChain unit) {
      cursor = unit;
    }

    /// <summary>The row being calculated (Reset sets it with its base, columnIndex).</summary>
    internal void SetRow(int row) {
      currentRow = row;
    }

    internal void SetBaseRow(int row) {
      columnIndex = row;
    }

    internal void SetColumn(int column) {
      currentCol = column;
    }

    internal void SetBaseColumn(int column) {
      colBase = column;
    }

    internal void Advance() {
      ChainHead.MoveNext();
      currentRow = columnIndex = ChainHead.GetRow();
      cursor = ChainHead.GetChain();
    }

    /// <summary>Leaves no cell current (SetNavigator makes one current again).</summary>
    internal void ResetCellState() {
      ChainHead = CellColumn.Navigator.GetEmpty();
    }

    /// <summary>
    /// Chain recalculation: a formula cell that a reference reaches is evaluated first when it is
    /// not yet (cleared by EnterRecalc); outside it (ExitRecalc) cells are read as they stand.
    /// </summary>
    internal bool SkipEvaluation() {
      return skipEvaluation;
    }

    internal void EnterRecalc() {
      skipEvaluation = false;
    }

    internal void ExitRecalc() {
      skipEvaluation = true;
    }

    internal void SetNavigator(in CellColumn.Navigator navigator) {
      ChainHead = navigator;
      activeRefs = navigator.GetWorksheet();
      cursor = navigator.GetChain();
      currentRow = columnIndex = navigator.GetRow();
      currentCol = colBase = navigator.GetEpoch();
    }

    /// <summary>The chain being calculated (readable Cursor).</summary>
    internal CalcChain GetCursor() {
      return cursor;
    }

    internal int ColumnIndex {
      get { return columnIndex; }
      set { columnIndex = value; }
    }

    internal FormulaCore.FormulaResult ActiveSegment {
      get { return SegmentArray[SegmentIndex]; }
    }

    /// <summary>
    /// The slot just above the top, a scratch value that leaves every pushed slot (a result still
    /// read among them) as it is; usable before anything is pushed.
    /// </summary>
    internal FormulaCore.FormulaResult NextSegment {
      get {
        if (segmentIndex + 1 >= segmentCount) {
          EnsureValueCapacity(segmentIndex + 2);
        }
        return segments[segmentIndex + 1];
      }
    }

    /// <summary>
    /// The active sheet's workbook takes precedence. Without an active sheet, the workbook options
    /// are used.
    /// </summary>
    internal bool IsDate1904 {
      get {
        if (activeRefs != null) {
          return activeRefs.ckd.Date1904;
        }
        return WorkbookOptions.Date1904;
      }
    }

    internal Workbook WorkbookOptions {
      get { return workbook; }
      set { workbook = value; }
    }

    internal Workbook ActiveOptions {
      get { return this.ActiveReferences.ckd; }
    }

    internal Worksheet ActiveReferences {
      get { return activeRefs; }
      set { activeRefs = value; }
    }

    internal int EvaluationCount {
      get { return evaluationCount; }
    }

    internal void CountEvaluation() {
      evaluationCount++;
    }

    /// <summary>
    /// Only the first error is kept. Later assignments are ignored until the error is None again.
    /// </summary>
    internal SpreadsheetGear.ValueError Error {
      get { return lastError; }
      set {
        if (lastError == SpreadsheetGear.ValueError.None) {
          lastError = value;
        }
      }
    }

    internal bool IsNumeric() {
      return inRange;
    }

    internal bool IsText() {
      return forceRecalc;
    }

    internal bool IsLogical() {
      return keepValue;
    }

    internal NumberFormat AlternateText {
      get {
        if (alternateFormat != null) {
          return alternateFormat;
        }
        alternateFormat = new NumberFormat();
        DefaultContext.GetBuiltInFormat(ref formulaText, 4);
        TextCursor source = new TextCursor(DefaultContext, formulaText);
        this.PushSlot();
        alternateFormat.Parse(Engine, ref source, ref this.ActiveSegment.dnp, false);
        this.PopSlot();
        return alternateFormat;
      }
    }

    internal bool HasExternalLinks() {
      return Engine.IsCancelRequested();
    }

    internal bool IsDate() {
      return dateFlag;
    }

    internal bool HasError {
      get { return lastError != SpreadsheetGear.ValueError.None; }
    }

    internal bool IsSuccess() {
      return lastError == SpreadsheetGear.ValueError.None;
    }

    /// <summary>Clears the error, so that a later evaluation starts with none.</summary>
    internal void ResetStatus() {
      lastError = SpreadsheetGear.ValueError.None;
    }

    /// <summary>
    /// Undoes TryMarkVisited once the item's evaluation is over: in single-cell mode the item
    /// leaves the visit list; keepValue and, outside that mode (where it was set), the depth get
    /// back the values it returned.
    /// </summary>
    internal void UnmarkVisited(object item, ref int depth, bool wasKeeping, int previousDepth) {
      if (InSingleCell && argumentIndex > 0) {
        argumentValues[--argumentIndex] = null;
      }
      keepValue = wasKeeping;
      if (!InSingleCell)
        depth = previousDepth;
    }

    /// <summary>Hands a number of a reference to the function collecting values (Stats.CurrentFunction).</summary>
    internal void AddNumber(double value) {
      Stats.CurrentFunction.PostProcess(ref this, value);
    }

    /// <summary>
    /// Hands an entry that is no number (text, FALSE or an error in the numeric mode of
    /// Values.쭙) to the collecting function.
    /// </summary>
    internal void FlushState() {
      Stats.CurrentFunction.PostProcess(ref this);
    }

    /// <summary>Hands a logical value of a reference to the collecting function.</summary>
    internal void AddBool(bool value) {
      Stats.CurrentFunction.AddBool(ref this, value);
    }

    /// <summary>Hands a run of numbers (values[start..start+count)) to the collecting function.</summary>
    internal void AddNumbers(double[] values, int start, int count) {
      Stats.CurrentFunction.ArrayValue(ref this, values, start, count);
    }

    /// <summary>Hands a run of formula cells' values to the collecting function.</summary>
    internal void AddCellValues(Worksheet.ArrayGuard[] values, int start, int count) {
      Stats.CurrentFunction.ArrayValue(ref this, values, start, count);
    }

    /// <summary>Reports an error (匬.SetError); as with Error, only the first is kept.</summary>
    internal void ReportError(SpreadsheetGear.ValueError error) {
      Error = error;
    }

    internal WorkbookCulture ReferenceContext {
      get {
        OpenXmlPackage package = Engine.GetOpenXmlPackage();
        if (package != null) {
          return WorkbookCulture.Invariant;
        }
        return Engine.GetLocale();
      }
    }

    internal WorkbookCulture DefaultContext {
      get { return Engine.GetLocale(); }
    }

    internal double TodaySerial() {
      return Engine.GetMaxChange();
    }

    /// <summary>
    /// The clock is refreshed before it is read. Under the 1904 date system, the serial is shifted
    /// down by 1462 days.
    /// </summary>
    internal double DateSerial {
      get {
        Owner.EnsureToday();
        if (!this.IsDate1904) {
          return Owner.ticksBase;
        }
        return Owner.ticksBase - 1462d;
      }
    }

    internal int DateDayCount() {
      Owner.EnsureToday();
      return Owner.baseYear;
    }

    internal bool HasFallback {
      get { return false; }
    }

    /// <summary>The column being calculated (IArguments.CurrentColumn).</summary>
    internal int CurrentColumn() {
      return currentCol;
    }

    /// <summary>The row being calculated (IArguments.CurrentRow).</summary>
    internal int CurrentRow() {
      return currentRow;
    }

    internal double TimeSerial {
      get {
        Owner.EnsureToday();
        if (!this.IsDate1904) {
          return Owner.ticksBase;
        }
        return Owner.ticksBase - 1462d;
      }
    }

    internal NumberFormat SpareText {
      get {
        if (spareFormat != null) {
          return spareFormat;
        }
        return spareFormat = new NumberFormat();
      }
    }

    internal FormulaCore.FormulaResult[] SegmentArray {
      get { return segments; }
    }

    internal FormulaCore.Formula2[] NodeArray {
      get { return nodes; }
    }

    internal int NodeCount() {
      return nodeCount;
    }

    internal int SegmentIndex {
      get { return segmentIndex; }
    }

    internal Workbook LinkedWorkbook {
      get { return linkedWorkbook; }
    }

    /// <summary>
    /// Results smaller than the smallest normal double are flushed to 0. A NaN result, for input
    /// outside [-1, 1], fails the comparison and sets a Num error.
    /// </summary>
    internal double SafeAcos(double value) {
      value = Math.Acos(value);
      if (value <= double.MaxValue) {
        if (value >= 2.2250738585072014e-308) {
          return value;
        }
        return 0d;
      }
      this.Error = SpreadsheetGear.ValueError.Num;
      return 0d;
    }

    /// <summary>
    /// Input below 1 sets a Num error. A result above 360 also sets a Num error. Tiny results are
    /// flushed to 0.
    /// </summary>
    internal double SafeAcosh(double value) {
      if (value >= 1d) {
        value = Math.Log(value + Math.Sqrt(value * value - 1d));
        if (value <= 360d) {
          if (value >= 2.2250738585072014e-308) {
            return value;
          }
          return 0d;
        }
      }
      this.Error = SpreadsheetGear.ValueError.Num;
      return 0d;
    }

    /// <summary>
    /// For results below 1, the value is refined by secant iteration on cot, starting from 1/value.
    /// Input above 1e12 uses 1/value directly. Running out of iterations after 100 sets a Num
    /// error.
    /// </summary>
    internal double SafeAcot(double value) {
      if (value <= double.MaxValue) {
        double result = 1.5707963267948966 - this.SafeAtan(value);
        if (result < 1d) {
          if (value > 1e+12) {
            result = 1d / value;
          } else {
            double current = 1d / value;
            double currentCot = Math.Cos(current) / Math.Sin(current);
            double previous = 0.999 * current;
            double previousCot = Math.Cos(previous) / Math.Sin(previous);
            int iteration = 0;
            while (iteration++ < 100) {
              result = current + (previous - current) * ((value - currentCot) / (previousCot - currentCot));
              if (current <= 0d) {
                result = current * 0.5;
              }
              if (Math.Abs(result - current) <= Math.Abs(5e-16 * current)) {
                break;
              }
              previous = current;
              previousCot = currentCot;
              current = result;
              currentCot = Math.Cos(current) / Math.Sin(current);
            }
            if (iteration == 100) {
              this.Error = SpreadsheetGear.ValueError.Num;
              return 0d;
            }
          }
        }
        double magnitude = Math.Abs(result);
        if (magnitude <= double.MaxValue) {
          if (magnitude >= 2.2250738585072014e-308) {
            return result;
          }
          return 0d;
        }
        this.Error = SpreadsheetGear.ValueError.Num;
        return 0d;
      }
      this.Error = SpreadsheetGear.ValueError.Num;
      return 0d;
    }

    /// <summary>
    /// Input must be finite with a magnitude above 1, otherwise a Num error is set. Results with a
    /// magnitude below 1 are refined by secant iteration on coth.
    /// </summary>
    internal double SafeAcoth(double value) {
      if (Math.Abs(value) <= double.MaxValue && Math.Abs(value) > 1d) {
        double result = 0.5 * Math.Log((value + 1d) / (value - 1d));
        if (Math.Abs(result) < 1d) {
          if (Math.Abs(value) > 1e+12) {
            result = 1d / value;
          } else {
            double current = 1d / value;
            double currentCoth = 1d / Math.Tanh(current);
            double previous = 0.999 * current;
            double previousCoth = 1d / Math.Tanh(previous);
            int iteration = 0;
            while (iteration++ < 100) {
              result = current + (previous - current) * ((value - currentCoth) / (previousCoth - currentCoth));
              if (Math.Abs(result - current) <= Math.Abs(5e-16 * current)) {
                break;
              }
              previous = current;
              previousCoth = currentCoth;
              current = result;
              currentCoth = 1d / Math.Tanh(current);
            }
            if (iteration == 100) {
              this.Error = SpreadsheetGear.ValueError.Num;
              return 0d;
            }
          }
        }
        double magnitude = Math.Abs(result);
        if (magnitude <= double.MaxValue) {
          if (magnitude >= 2.2250738585072014e-308) {
            return result;
          }
          return 0d;
        }
        this.Error = SpreadsheetGear.ValueError.Num;
        return 0d;
      }
      this.Error = SpreadsheetGear.ValueError.Num;
      return 0d;
    }

    internal double SafeAsin(double value) {
      value = Math.Asin(value);
      double magnitude = Math.Abs(value);
      if (magnitude <= double.MaxValue) {
        if (magnitude >= 2.2250738585072014e-308) {
          return value;
        }
        return 0d;
      }
      this.Error = SpreadsheetGear.ValueError.Num;
      return 0d;
    }

    /// <summary>
    /// For inputs of -0.1 and above, the closed log form is used. Below -1e10, the value is
    /// approximated as -log(-2x). Values in between are refined by iteration, which starts from one
    /// of those two forms.
    /// </summary>
    internal double SafeAsinh(double value) {
      double result = 0d;
      if (value >= -0.1) {
        result = Math.Log(value + Math.Sqrt(value * value + 1d));
      } else if (value < -1e+10) {
        result = -Math.Log(-2d * value);
      } else {
        double current = value > -1e+06 ? Math.Log(value + Math.Sqrt(value * value + 1d)) : -Math.Log(-2d * value);
        double currentSinh = this.Sinh(current);
        double previous = 1.001 * current;
        double previousSinh = this.Sinh(previous);
        int iteration = 0;
        while (iteration++ < 100) {
          result = current + (previous - current) * ((value - currentSinh) / (previousSinh - currentSinh));
          if (current > 0d) {
            result = current * 0.5;
          }
          if (Math.Abs(result - current) <= Math.Abs(5e-16 * current)) {
            break;
          }
          previous = current;
          previousSinh = currentSinh;
          current = result;
          currentSinh = this.Sinh(current);
        }
        if (iteration >= 100) {
          this.Error = SpreadsheetGear.ValueError.Num;
          return 0d;
        }
      }
      double magnitude = Math.Abs(result);
      if (magnitude <= double.MaxValue) {
        if (magnitude >= 2.2250738585072014e-308) {
          return result;
        }
        return 0d;
      }
      this.Error = SpreadsheetGear.ValueError.Num;
      return 0d;
    }

    /// <summary>
    /// Results are flushed to 0 below the smallest normal double. A NaN input sets a Num error.
    /// </summary>
    internal double SafeAtan(double value) {
      value = Math.Atan(value);
      double magnitude = Math.Abs(value);
      if (magnitude <= double.MaxValue) {
        if (magnitude >= 2.2250738585072014e-308) {
          return value;
        }
        return 0d;
      }
      this.Error = SpreadsheetGear.ValueError.Num;
      return 0d;
    }
  }
}
