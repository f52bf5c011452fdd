#nullable enable annotations
#nullable disable warnings

internal sealed partial class CalcEngine : ChainGroup
{
  internal partial struct FormulaParser
  {
    internal FormulaParser(CalcEngine owner) : this()
    {
      this.compiler = owner;
    }

    internal 꼖 Host => this.Compiler.Host;

    internal OperandClass OperatorState => this.operatorState;

    internal bool AllowsExternal => this.allowsExternal;

    internal 矰 ContextKind => this.contextKind;

    internal CalcEngine Compiler => this.compiler;

    internal int FunctionId => this.currentFunction.Index;

    internal 壔.儍.쀉 CurrentOp => this.currentOp;

    internal Worksheet Sheet => this.sheet;

    internal bool HasExternalHost => this.Host.GetOpenXmlPackage() != null;

    internal void AddTrailingSpace() => this.AddTrailingSpace(this.operandCount);

    internal void AddTrailingSpace(int count)
    {
      if (count == 0)
        return;
      this.formulas[this.kernelIndex] = (壔.Formula2) new 壔.悛((ushort) (count << 8 | 4), this.formulas[this.kernelIndex]);
    }

    internal void AddLeadingSpace() => this.AddLeadingSpace(this.operandCount);

    internal void AddLeadingSpace(int count)
    {
      if (count == 0)
        return;
      this.formulas[this.kernelIndex] = (壔.Formula2) new 壔.悛((ushort) (count << 8), this.formulas[this.kernelIndex]);
    }

    internal void AddOpeningSpace() => this.AddLeadingSpace(this.operandCount);

    internal void AddOpeningSpace(int count)
    {
      if (count == 0)
        return;
      this.formulas[this.kernelIndex] = (壔.Formula2) new 壔.悛((ushort) (count << 8), this.formulas[this.kernelIndex]);
    }

    internal bool ParseOperand()
    {
      this.operandCount = this.lexer.SkipSpaces();
      this.depth = -1;
      bool hasPlus = this.lexer.Skip('+');
      int plusPosition = this.lexer.Position;
      if (this.lexer.SkipSpaces() == 0 && this.lexer.Current != '-')
      {
        int nameStart = this.lexer.Position;
        if (this.ReadReference())
        {
          int nameEnd = this.lexer.Position;
          if (!hasPlus)
          {
            if (this.currentOp != (壔.儍.쀉) 60)
            {
              if (this.lexer.Skip('('))
              {
                switch (this.currentOp)
                {
                  case 壔.儍.쀉.횩:
                    if (this.TryFunction())
                      return true;
                    if (!this.cursor.IsResolved() && this.ParseName(true))
                      break;
                    return false;
                  case 壔.儍.쀉.흞:
                    this.cursor.Name = new TextCursor(ref this.lexer, nameStart, nameEnd);
                    if (this.TryFunction())
                      return true;
                    return false;
                  case 壔.儍.쀉.Ớ:
                    if (this.ParseName(true))
                      break;
                    return false;
                  default:
                    return false;
                }
                this.currentFunction = this.Compiler.ParseResult(ref this.cursor.Name, CalcEngine.IsLoading);
                if (this.currentFunction == null)
                  this.currentFunction = CalcEngine.DefaultFormat;
                this.currentOp = 壔.儍.쀉.헴;
              }
              else if (this.cursor.HasName())
              {
                if (this.cursor.Name.TryParseBoolean(out this.boolValue))
                {
                  this.currentOp = 壔.儍.쀉.퉫;
                  return true;
                }
                if (this.HasExternalHost && this.lexer.SkipBracketed())
                {
                  this.currentOp = 壔.儍.쀉.톶;
                  this.error = SpreadsheetGear.ValueError.Ref;
                  return true;
                }
              }
            }
            return true;
          }
        }
        else if (this.lexer.TryParseNumber(ref this.numberValue))
        {
          this.currentOp = 壔.儍.쀉.폕;
          if ((double) (ushort) this.numberValue == this.numberValue)
            this.currentOp = 壔.儍.쀉.팠;
          return true;
        }
      }
      if (hasPlus)
      {
        this.lexer.Position = plusPosition;
        this.depth = 3;
        this.currentOp = 壔.儍.쀉.찎;
        return true;
      }
      char ch = this.lexer.Current;
      switch (ch)
      {
        case '"':
          return this.ReadString();
        case '#':
          if (this.lexer.TryParseError(out this.error))
          {
            this.currentOp = 壔.儍.쀉.톶;
            return true;
          }
          return false;
        case '(':
          this.lexer.Advance();
          this.currentOp = 壔.儍.쀉.䀕;
          return true;
        case ')':
          this.lexer.Advance();
          this.currentOp = 壔.儍.쀉.䃊;
          return true;
        case '-':
          this.lexer.Advance();
          this.depth = 3;
          this.currentOp = 壔.儍.쀉.쳃;
          return true;
        case '[':
          if (this.HasExternalHost && this.lexer.SkipBracketed())
          {
            this.currentOp = 壔.儍.쀉.톶;
            this.error = SpreadsheetGear.ValueError.Ref;
            return true;
          }
          return false;
        case '{':
          this.lexer.Advance();
          this.currentOp = 壔.儍.쀉.䅿;
          return true;
        case '}':
          this.lexer.Advance();
          this.currentOp = 壔.儍.쀉.䈴;
          return true;
        default:
          WorkbookCulture separators = this.lexer.Locale;
          if (ch == separators.ListSeparator())
          {
            this.lexer.Advance();
            this.currentOp = 壔.儍.쀉.䋩;
            return true;
          }
          if (ch == separators.쎒())
          {
            this.lexer.Advance();
            this.currentOp = 壔.儍.쀉.䎞;
            return true;
          }
          return false;
      }
    }

    internal bool ParseOperator()
    {
      this.operandCount = this.lexer.SkipSpaces();
      this.depth = -1;
      this.currentOp = 壔.儍.쀉.뽔;
      char ch = this.lexer.Current;
      if (ch == char.MinValue)
        return true;
      switch (ch)
      {
        case '%':
          this.lexer.Advance();
          this.depth = 3;
          this.currentOp = 壔.儍.쀉.쵸;
          return true;
        case '&':
          this.lexer.Advance();
          this.depth = 8;
          this.currentOp = 壔.儍.쀉.쓼;
          return true;
        case ')':
          this.lexer.Advance();
          this.currentOp = 壔.儍.쀉.䃊;
          return true;
        case '*':
          this.lexer.Advance();
          this.depth = 6;
          this.currentOp = 壔.儍.쀉.식;
          return true;
        case '+':
          this.lexer.Advance();
          this.depth = 7;
          this.currentOp = 壔.儍.쀉.셳;
          return true;
        case '-':
          this.lexer.Advance();
          this.depth = 7;
          this.currentOp = 壔.儍.쀉.숨;
          return true;
        case '/':
          this.lexer.Advance();
          this.depth = 6;
          this.currentOp = 壔.儍.쀉.쎒;
          return true;
        case ':':
          this.lexer.Advance();
          this.depth = 0;
          this.currentOp = 壔.儍.쀉.쭙;
          return true;
        case '<':
          this.lexer.Advance();
          this.depth = 9;
          this.currentOp = 壔.儍.쀉.얱;
          char next = this.lexer.Current;
          if (next == '=')
          {
            this.currentOp = 壔.儍.쀉.왦;
            this.lexer.Advance();
            return true;
          }
          if (next != '>')
            return true;
          this.currentOp = 壔.儍.쀉.줺;
          this.lexer.Advance();
          return true;
        case '=':
          this.lexer.Advance();
          this.depth = 9;
          this.currentOp = 壔.儍.쀉.윛;
          return true;
        case '>':
          this.lexer.Advance();
          this.depth = 9;
          this.currentOp = 壔.儍.쀉.종;
          if (this.lexer.Current == '=')
          {
            this.currentOp = 壔.儍.쀉.쟐;
            this.lexer.Advance();
          }
          return true;
        case '^':
          this.lexer.Advance();
          this.depth = 5;
          this.currentOp = 壔.儍.쀉.쑇;
          return true;
        default:
          if (ch == this.lexer.Locale.ListSeparator())
          {
            switch (this.execState)
            {
              case ExecState.Running:
                return true;
              case ExecState.Ready:
                return false;
              case ExecState.Finished:
                this.currentOp = 壔.儍.쀉.䋩;
                this.lexer.Advance();
                return true;
              default:
                this.depth = 2;
                this.currentOp = 壔.儍.쀉.쪤;
                this.lexer.Advance();
                return true;
            }
          }
          if (this.operandCount != 0)
          {
            --this.operandCount;
            this.depth = 1;
            this.currentOp = 壔.儍.쀉.짯;
            return true;
          }
          return false;
      }
    }

    internal 祚 AdjustValueClass(祚 valueClass, 壔.Formula2 operand)
    {
      switch (this.operatorState)
      {
        case OperandClass.Value:
        case OperandClass.얱:
        case OperandClass.ReferenceValue:
          if (this.hasError || this.hasRangeContext)
          {
            valueClass = 祚.셳;
            break;
          }
          if (this.isBusy)
          {
            if (valueClass != 祚.셳)
            {
              valueClass = 祚.삾;
              break;
            }
            break;
          }
          valueClass = 祚.삾;
          break;
        case OperandClass.Reference:
          if (valueClass == 祚.삾 && (this.hasError || this.hasRangeContext))
          {
            valueClass = 祚.셳;
            break;
          }
          break;
        case OperandClass.RepeatedReference:
          if (valueClass == 祚.삾 && (this.hasError || this.hasRangeContext))
          {
            valueClass = 祚.셳;
            break;
          }
          break;
        case OperandClass.Array:
          valueClass = 祚.셳;
          break;
        case OperandClass.Range:
          if (valueClass != 祚.쀉)
          {
            valueClass = 祚.셳;
            break;
          }
          break;
        case OperandClass.ArrayValue:
          if (valueClass == 祚.셳)
          {
            valueClass = 祚.삾;
            break;
          }
          break;
        case OperandClass.뽔:
        case OperandClass.삾:
          // The whole formula; in an array formula (hasError, see Parse) it keeps its items.
          valueClass = this.hasError ? 祚.셳 : 祚.삾;
          break;
        case OperandClass.Condition:
          if (this.hasError || this.hasRangeContext)
          {
            valueClass = 祚.셳;
            break;
          }
          if (valueClass == 祚.쀉 || !operand.HasLowerCaseFlag())
          {
            valueClass = 祚.삾;
            break;
          }
          break;
        case OperandClass.Any:
          if (this.hasError || this.hasRangeContext || this.contextKind == 矰.삾)
          {
            valueClass = 祚.셳;
            break;
          }
          if (valueClass != 祚.셳)
          {
            valueClass = 祚.삾;
            break;
          }
          break;
        case OperandClass.ArrayInput:
          if (valueClass != 祚.셳)
          {
            valueClass = this.contextKind == 0 ? 祚.삾 : 祚.셳;
            break;
          }
          break;
        case OperandClass.LookupValue:
          if (valueClass != 祚.쀉)
          {
            if (this.hasError || this.hasRangeContext)
            {
              valueClass = 祚.셳;
              break;
            }
            if (!this.isBusy)
            {
              valueClass = 祚.삾;
              break;
            }
            break;
          }
          break;
      }
      return valueClass;
    }

    internal 壔.儍.쀉 TranslateOperator(壔.儍.쀉 op) => op;

    internal 壔.儍.쀉 TranslatePrefixOperator(壔.儍.쀉 op) => op;

    internal bool TryResolveRange(out 壔.䰚 range)
    {
      range = (壔.䰚) null;
      if (!this.cursor.IsResolved())
        return true;
      if (!this.cursor.TryResolveBook(this.workbook))
        return false;
      if (this.cursor.FirstSheetRef == null)
        this.cursor.FirstSheetRef = this.cursor.LastSheetRef = this.cursor.Book.뽔(0);
      range = this.workbook.GetPivotCachesInternal().뽔(this.cursor.Book, this.cursor.FirstSheetRef, this.cursor.LastSheetRef, false);
      this.compiler.Position.뽔((IReferenceCounted) range);
      return true;
    }

    internal 壔.Formula2 Parse(
      CalcEngine owner,
      ref TextCursor text,
      Worksheet sheet,
      int rowOffset,
      int columnOffset,
      矰 contextKind,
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
      this.operatorState = (OperandClass) contextKind;
      // An array formula (矰.삾, in one cell or several) takes its operands as arrays.
      this.hasError = contextKind == 矰.삾;
      this.hasRangeContext = this.isBusy = false;
      this.kernelIndex = -1;
      this.formulas = owner.cells;
      壔.Formula2 formula = (壔.Formula2) null;
      if (this.ParseOperand() && this.ParseLevel(9) && this.currentOp == 0)
      {
        formula = this.formulas[0];
        switch (formula.GetCode())
        {
          case 壔.儍.쀉.셳:
            this.formulas[0] = (壔.Formula2) new 壔.嚵(formula.GetChild(0), formula.GetChild(1));
            break;
          case 壔.儍.쀉.숨:
            this.formulas[0] = (壔.Formula2) new 壔.FinalSubtractionNode(formula.GetChild(0), formula.GetChild(1));
            break;
          default:
            壔.Formula2.ApplyOperandClass(ref this, ref this.formulas[0]);
            break;
        }
        owner.OptimizeCells(0, 1);
        formula = this.formulas[0];
      }
      this.compiler = (CalcEngine) null;
      for (int index = 0; index < this.formulas.Length && this.formulas[index] != null; ++index)
        this.formulas[index] = (壔.Formula2) null;
      this.formulas = (壔.Formula2[]) null;
      if (formula == null)
        owner.EndParse();
      else
        text = this.lexer;
      owningState.state.SetSheet(null);
      this.compilerState = (CalcEngine.CompilerState) null;
      return formula;
    }

    internal bool ParseArrayLiteral()
    {
      this.compilerState.state.PushSlot();
      壔.ValueTable table = this.compilerState.state.ActiveSegment.삾(1, 1);
      this.compilerState.state.PopSlot();
      int leadingSpaces = this.operandCount;
      int columns = 1;
      int row = 0;
      int column = 0;
      char next;
      while (true)
      {
        壔.CalcValue element = table.GetItemAt(column, row);
        if (!this.ParseOperand())
          return false;
        switch (this.currentOp)
        {
          case 壔.儍.쀉.팠:
          case 壔.儍.쀉.폕:
            element.SetValue(this.numberValue);
            break;
          case 壔.儍.쀉.쾗:
            this.savedLexer.CopyTo(ref element.dnp);
            element.MarkText();
            break;
          case 壔.儍.쀉.퉫:
            element.SetValue(this.boolValue);
            break;
          case 壔.儍.쀉.톶:
            element.SetValue(this.error);
            break;
          case 壔.儍.쀉.찎:
            if (!this.lexer.TryParseNumber(ref element.dno))
              return false;
            element.MarkNumber();
            break;
          case 壔.儍.쀉.쳃:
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
        if (next != this.lexer.Locale.ArrayRowSeparator())
          break;
        this.lexer.Advance();
        if (column != columns)
          return false;
        table.Resize(columns, ++row + 1);
        column = 0;
      }
      if (next != '}' || column != columns)
        return false;
      this.lexer.Advance();
      壔.ValueTable array = new 壔.ValueTable(row + 1, columns);
      array.CopyFrom(table);
      array.drv = true;
      this.formulas[++this.kernelIndex] = (壔.Formula2) new 壔.ArrayLiteral(壔.儍.쀉.ㄼ, array);
      this.AddLeadingSpace(leadingSpaces);
      return true;
    }

    internal bool ParseName(bool allowFunctions)
    {
      壔.䰚 range = (壔.䰚) null;
      壔.DefinedName definedName = (壔.DefinedName) null;
      壔.䭥 addedName = (壔.䭥) null;
      bool isExternal = this.Host.GetOpenXmlPackage() != null;
      if (this.currentOp == 壔.儍.쀉.횩)
      {
        Worksheet sheet = this.sheet;
        壔.DefinedName.CellReferenceState names = sheet.ckd.GetDefinedNamesInternal();
        if (this.filter != null)
          definedName = names.Find(ref this.cursor.Name, this.filter, true);
        if (definedName == null)
        {
          definedName = names.Find(ref this.cursor.Name, (Worksheet) null, false);
          if (definedName == null)
          {
            if (!this.cursor.Name.LooksLikeName(this.Host))
              return false;
            壔.FunctionEntry result = (壔.FunctionEntry) null;
            if (allowFunctions && !this.cursor.IsResolved() && (result = this.Compiler.ParseResult(ref this.cursor.Name, false)) != null)
            {
              if (!result.IsFutureFunction)
              {
                this.CreateUnresolvedName(ref range, ref addedName, new TextCursor(), ((壔.FunctionInfo) result).GetName());
              }
              else
              {
                string text = ((壔.FunctionInfo) result).GetName();
                EscapedNameBuffer escaped = new EscapedNameBuffer(6 + text.Length);
                escaped.SetText("");
                escaped.식(text);
                this.cursor.Name = new TextCursor(this.Host.GetLocale(), escaped);
                definedName = names.Find(ref this.cursor.Name, (Worksheet) null, false);
                if (definedName == null)
                {
                  definedName = ((SharedItem<壔.DefinedName, 壔.DefinedName.CellReferenceState>.Pool) names).TakeSpare();
                  壔.Formula2 errorValue = this.compiler.Intern((壔.Formula2) this.Compiler.GetErrorValue(SpreadsheetGear.ValueError.Name));
                  definedName.Initialize(escaped, (Worksheet) null, errorValue, false, false, (string) null, 0);
                  definedName.SetFunctionAndProcedure();
                  this.compiler.Position.뽔((IReferenceCounted) definedName);
                }
              }
            }
            else if (this.cursor.Name.SkipFutureFunctionPrefix())
            {
              this.CreateUnresolvedName(ref range, ref addedName, this.cursor.Name, (string) null);
            }
            else
            {
              definedName = ((SharedItem<壔.DefinedName, 壔.DefinedName.CellReferenceState>.Pool) names).TakeSpare();
              definedName.Initialize(ref this.cursor.Name, this.cursor.IsResolved() ? sheet : (Worksheet) null, true, true, (string) null, 0);
              this.compiler.Position.뽔((IReferenceCounted) definedName);
            }
          }
        }
        else if (this.allowsFullReference && !isExternal)
        {
          range = sheet.ckd.GetPivotCachesInternal().뽔(sheet);
          this.currentOp = 壔.儍.쀉.Ớ;
        }
      }
      else
      {
        if (!this.cursor.TryResolveBook(this.workbook))
          return false;
        壔.AreaReferencePtg area = this.cursor.Book;
        壔.AreaReferencePtg.AreaEndPtg areaEnd = this.cursor.FirstSheetRef;
        if ((object) areaEnd != (object) this.cursor.LastSheetRef)
          return false;
        坪 book = area.쑇();
        if (book != null)
        {
          Worksheet targetSheet = areaEnd != null ? areaEnd.셳() : (Worksheet) null;
          if (targetSheet == null && !isExternal)
          {
            targetSheet = this.filter;
            if (targetSheet != null && (object) targetSheet.ckd != (object) book)
              targetSheet = (Worksheet) null;
          }
          壔.DefinedName.CellReferenceState names = book.GetDefinedNamesInternal();
          if (targetSheet != null)
          {
            definedName = names.Find(ref this.cursor.Name, targetSheet, false);
            if (definedName != null && definedName.GetFormula() == null && !isExternal && !area.왦())
              definedName = (壔.DefinedName) null;
          }
          if (definedName == null)
          {
            if (areaEnd == null || !isExternal)
              definedName = names.Find(ref this.cursor.Name, (Worksheet) null, false);
            if (definedName == null)
            {
              if (area.왦())
              {
                definedName = names.CreateName(this.cursor.Name, areaEnd?.셳(), true);
                this.compiler.Position.뽔((IReferenceCounted) definedName);
              }
              else if (areaEnd == null)
              {
                areaEnd = area.뽔(0);
                if (areaEnd.셳() != null)
                {
                  definedName = names.Find(ref this.cursor.Name, areaEnd.셳(), false);
                  if (definedName == null)
                    areaEnd = (壔.AreaReferencePtg.AreaEndPtg) null;
                }
              }
            }
          }
        }
        if (definedName != null)
        {
          Worksheet nameSheet = definedName.GetSheet();
          areaEnd = nameSheet != null ? area.뽔(nameSheet.Index) : (壔.AreaReferencePtg.AreaEndPtg) null;
          if ((object) ((SharedItem<壔.DefinedName, 壔.DefinedName.CellReferenceState>) definedName).GetWorkbook() == (object) this.workbook)
          {
            range = this.workbook.GetPivotCachesInternal().뽔(area, areaEnd, areaEnd, false);
            this.compiler.Position.뽔((IReferenceCounted) range);
          }
          else
          {
            range = this.workbook.GetPivotCachesInternal().뽔(area, (壔.AreaReferencePtg.AreaEndPtg) null, (壔.AreaReferencePtg.AreaEndPtg) null, false);
            this.compiler.Position.뽔((IReferenceCounted) range);
            TextCursor localName = new TextCursor(this.lexer.Locale, definedName.GetNameText());
            addedName = range.얱().셳().뽔(nameSheet != null ? nameSheet.Index : -1, localName, (string) null, (壔.Formula2) null, definedName, default(壔.䭥.NameFlags));
            this.compiler.Position.뽔((IReferenceCounted) addedName);
            definedName = (壔.DefinedName) null;
          }
        }
        else
        {
          if (!this.cursor.Name.LooksLikeName(this.Host))
            return false;
          range = this.workbook.GetPivotCachesInternal().뽔(area, (壔.AreaReferencePtg.AreaEndPtg) null, (壔.AreaReferencePtg.AreaEndPtg) null, false);
          addedName = area.셳().뽔(areaEnd != null ? areaEnd.쎒() : -1, this.cursor.Name, (string) null, (壔.Formula2) null, (壔.DefinedName) null, default(壔.䭥.NameFlags));
          this.compiler.Position.뽔((IReferenceCounted) addedName);
        }
      }
      if (range == null)
        this.formulas[++this.kernelIndex] = (壔.Formula2) new 壔.㩲(this.currentOp, definedName, this.filter);
      else
        this.formulas[++this.kernelIndex] = (壔.Formula2) new 壔.ExternalNameNode(this.currentOp, range, addedName, definedName);
      return true;
    }

    private void CreateUnresolvedName(
      ref 壔.䰚 range,
      ref 壔.䭥 name,
      TextCursor text,
      string formula)
    {
      CalcEngine owner = this.Compiler;
      range = this.workbook.GetPivotCachesInternal().뽔(true);
      owner.Position.뽔((IReferenceCounted) range);
      壔.䭥.NameTable2 names = range.얱().셳();
      name = names.뽔(-1, this.cursor.Name);
      if (name == null)
      {
        壔.Formula2 errorValue = owner.Intern((壔.Formula2) this.Compiler.GetErrorValue(SpreadsheetGear.ValueError.Ref));
        name = names.뽔(-1, text, formula, errorValue, (壔.DefinedName) null, default(壔.䭥.NameFlags));
      }
      owner.Position.뽔((IReferenceCounted) name);
      this.currentOp = 壔.儍.쀉.Ớ;
    }

    internal bool ParseFunctionCall()
    {
      壔.FunctionInfo function = this.currentFunction;
      bool savedHasError = this.hasError;
      bool savedHasRangeContext = this.hasRangeContext;
      bool savedIsBusy = this.isBusy;
      壔.儍.쀉 op = this.currentOp;
      bool savedInArgumentList = this.inArgumentList;
      ExecState savedExecState = this.execState;
      int leadingSpaces = this.operandCount;
      this.inArgumentList = true;
      this.execState = ExecState.Finished;
      if (function.ResultClass == OperandClass.Value)
        op += 32;
      else if (function.ResultClass == OperandClass.Array)
        op += 64;
      壔.Formula2 call;
      if (function.MaxArgs == 0)
      {
        if (!this.ParseOperator() || this.currentOp != 壔.儍.쀉.䃊)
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
          if (this.currentOp == 壔.儍.쀉.䃊)
          {
            if (argumentCount < function.MinArgs)
              return false;
            this.kernelIndex -= argumentCount - 1;
            if ((op & 壔.儍.쀉.쀉) != 0)
            {
              call = this.compiler.CreateFunction(op, function.Index, this.kernelIndex, argumentCount, this.workbook);
            }
            else
            {
              if (function.Index == 1 || function.Index == 100 || (object) function == (object) CalcEngine.DefaultFormat)
                op = 壔.儍.쀉.헴;
              call = this.compiler.CreateFunction(op, function.Index, this.kernelIndex, argumentCount, this.contextKind, this.workbook);
              if (function.Index == 255)
                --this.kernelIndex;
            }
            break;
          }
          OperandClass outerState = this.operatorState;
          this.operatorState = function.GetArgumentClass(argumentCount);
          if (outerState == OperandClass.ReferenceValue && this.operatorState == OperandClass.Value)
            this.operatorState = OperandClass.ReferenceValue;
          short id = function.Index;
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
            if (this.contextKind == 矰.삾)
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
          switch (this.contextKind)
          {
            case 矰.뽔:
              if (this.operatorState == OperandClass.Array)
                this.hasError = true;
              else if (this.operatorState == OperandClass.Range)
                this.hasRangeContext = true;
              else if (this.operatorState == OperandClass.ArrayInput || this.operatorState == OperandClass.RepeatedReference || this.operatorState == OperandClass.Condition || this.operatorState == OperandClass.Any)
                this.isBusy = true;
              break;
            case 矰.삾:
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
          if (!this.ParseLevel(9))
            return false;
          壔.Formula2.ApplyOperandClass(ref this, ref this.formulas[this.kernelIndex]);
          this.operatorState = outerState;
          this.hasError = savedHasError;
          this.hasRangeContext = savedHasRangeContext;
          this.isBusy = savedIsBusy;
          ++argumentCount;
          if (this.currentOp == 壔.儍.쀉.䋩)
          {
            if (argumentCount == function.MaxArgs || !this.ParseOperand())
              return false;
            if (this.currentOp == 壔.儍.쀉.䃊)
            {
              this.formulas[++this.kernelIndex] = (壔.Formula2) this.compiler.blankValue;
              ++argumentCount;
            }
          }
          else if (this.currentOp != 壔.儍.쀉.䃊)
            return false;
        }
      }
      this.formulas[this.kernelIndex] = call;
      this.inArgumentList = savedInArgumentList;
      this.execState = savedExecState;
      this.AddLeadingSpace(leadingSpaces);
      this.AddTrailingSpace();
      return this.ParseOperator();
    }

    internal bool EmitOperand()
    {
      switch (this.currentOp)
      {
        case 壔.儍.쀉.䅿:
          return this.ParseArrayLiteral() && this.ParseOperator();
        case 壔.儍.쀉.퉫:
          this.formulas[++this.kernelIndex] = (壔.Formula2) this.compiler.GetBoolValue(this.boolValue);
          this.AddLeadingSpace();
          return this.ParseOperator();
        case 壔.儍.쀉.톶:
          ++this.kernelIndex;
          if (this.error != SpreadsheetGear.ValueError.Ref)
            this.formulas[this.kernelIndex] = (壔.Formula2) this.compiler.GetErrorValue(this.error);
          else
            this.formulas[this.kernelIndex] = (壔.Formula2) new 壔.DeletedCellNode((壔.儍.쀉) 42);
          this.AddLeadingSpace();
          return this.ParseOperator();
        case 壔.儍.쀉.픿:
        case 壔.儍.쀉.헴:
          bool parsed = false;
          if (this.mode < (byte) 65)
          {
            ++this.mode;
            parsed = this.ParseFunctionCall();
            --this.mode;
          }
          return parsed;
        case 壔.儍.쀉.팠:
          this.formulas[++this.kernelIndex] = this.compiler.GetIntValue((int) this.numberValue);
          this.AddLeadingSpace();
          return this.ParseOperator();
        case 壔.儍.쀉.폕:
          this.formulas[++this.kernelIndex] = (壔.Formula2) new 壔.NumberLiteral(this.numberValue);
          this.AddLeadingSpace();
          return this.ParseOperator();
        case 壔.儍.쀉.흞:
        case (壔.儍.쀉) 37:
        case 壔.儍.쀉.ᾏ:
        case (壔.儍.쀉) 59:
        case (壔.儍.쀉) 60:
          if (!this.ParseReference())
            return false;
          this.AddLeadingSpace();
          return this.ParseOperator();
        case 壔.儍.쀉.횩:
        case 壔.儍.쀉.Ớ:
          if (!this.ParseName(false))
            return false;
          this.AddLeadingSpace();
          return this.ParseOperator();
        case 壔.儍.쀉.쾗:
          this.formulas[++this.kernelIndex] = this.compiler.CreateText(ref this.savedLexer, this.workbook);
          this.AddLeadingSpace();
          return this.ParseOperator();
        case 壔.儍.쀉.䀕:
          bool outerInArgumentList = this.inArgumentList;
          ExecState outerExecState = this.execState;
          int leadingSpaces = this.operandCount;
          this.inArgumentList = false;
          this.execState = ExecState.Suspended;
          if (this.parenDepth < (ushort) 256)
          {
            ++this.parenDepth;
            bool closed = this.ParseOperand() && this.ParseLevel(9) && this.currentOp == 壔.儍.쀉.䃊;
            --this.parenDepth;
            this.inArgumentList = outerInArgumentList;
            this.execState = outerExecState;
            if (closed)
            {
              this.formulas[this.kernelIndex] = (壔.Formula2) new 壔.㵆(this.formulas[this.kernelIndex]);
              this.AddOpeningSpace(leadingSpaces);
              this.AddTrailingSpace();
              return this.ParseOperator();
            }
          }
          return false;
        case 壔.儍.쀉.䃊:
        case 壔.儍.쀉.䋩:
          if (!this.inArgumentList)
            return false;
          this.formulas[++this.kernelIndex] = (壔.Formula2) this.compiler.blankValue;
          this.AddLeadingSpace();
          return true;
        case 壔.儍.쀉.䑓:
          this.PushExternalName();
          this.AddLeadingSpace();
          return this.ParseOperator();
        default:
          return false;
      }
    }

    internal bool ParseReference()
    {
      壔.䰚 range;
      if (!this.TryResolveRange(out range))
        return false;
      if (this.currentOp != (壔.儍.쀉) 60)
      {
        int row = this.cursor.Range.MinRow;
        int column = this.cursor.Range.MinColumn;
        if (this.cursor.Range.Min.셳())
          row = (row - this.rowOffset) & 1048575;
        if (this.cursor.Range.Min.쎒())
          column = (column - this.columnOffset) & 16383;
        if (this.currentOp == 壔.儍.쀉.흞)
        {
          this.formulas[++this.kernelIndex] = this.compiler.CreateReference(壔.儍.쀉.흞, this.sheet, row, this.cursor.Range.Min.셳(), column, this.cursor.Range.Min.쎒(), this.allowsExternal);
        }
        else if (this.currentOp == 壔.儍.쀉.ᾏ)
        {
          this.formulas[++this.kernelIndex] = this.compiler.CreateReference(this.currentOp, range, row, this.cursor.Range.Min.셳(), column, this.cursor.Range.Min.쎒(), this.allowsExternal);
        }
        else
        {
          int lastRow = this.cursor.Range.MaxRow;
          int lastColumn = this.cursor.Range.MaxColumn;
          if (this.cursor.Range.Max.셳())
            lastRow = (lastRow - this.rowOffset) & 1048575;
          if (this.cursor.Range.Max.쎒())
            lastColumn = (lastColumn - this.columnOffset) & 16383;
          ++this.kernelIndex;
          if (this.currentOp == (壔.儍.쀉) 37)
            this.formulas[this.kernelIndex] = this.compiler.CreateAreaReference(this.currentOp, this.sheet, row, this.cursor.Range.Min.셳(), column, this.cursor.Range.Min.쎒(), lastRow, this.cursor.Range.Max.셳(), lastColumn, this.cursor.Range.Max.쎒(), this.contextKind);
          else
            this.formulas[this.kernelIndex] = this.compiler.CreateExternalAreaReference(this.currentOp, range, row, this.cursor.Range.Min.셳(), column, this.cursor.Range.Min.쎒(), lastRow, this.cursor.Range.Max.셳(), lastColumn, this.cursor.Range.Max.쎒(), this.contextKind);
        }
        return true;
      }
      this.formulas[++this.kernelIndex] = (壔.Formula2) new 壔.DeletedExternalCellReference(this.currentOp, range);
      return true;
    }

    internal bool AreTopOperandsConstant() => this.formulas[this.kernelIndex].IsConstant() & this.formulas[this.kernelIndex + 1].IsConstant();
  }
}
