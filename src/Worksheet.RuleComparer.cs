/*
 * Builds, parses, evaluates and stores a sheet's conditional-format rules. RuleComparer turns user
 * settings into formulas: ParseFormulas writes built-in formula text for the text, error, blank
 * and date-period condition types and hands every string to ParseFormula. RuleComparer also reads
 * rules from binary and XML, merges incoming rules with existing ones by area, and writes them
 * out. ConditionalFormat holds one condition, with its operator, priority, differential style, two
 * formula slots and an optional type-specific handler. It decides per cell whether the condition
 * applies and layers its font and number format onto a cell's output. Several steps reuse the
 * workbook's scratch formula and address buffers, so each clears a buffer before filling it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal partial class Worksheet : CellTable, IWorksheet, ISheet, IPrintable, IFactoryChild, IBaseEquatable<Worksheet>, ITab, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, ITabColorOwner
{
  internal partial class RuleComparer : IComparer<RuleComparer.ConditionalFormat>
  {
    /// <summary>
    /// Produces the two parsed formulas for a new condition anchored at the range's top-left cell.
    /// For the text, error, blank and time-period types it builds A1 formula text around that
    /// cell's address and parses it as formula 1. For CellValue and Expression it parses formula2
    /// as formula 2 and the caller's formula1 as formula 1. Every other type parses only formula1.
    /// </summary>
    internal void ParseFormulas(
      FormatConditionType type,
      FormatConditionOperator conditionOperator,
      ContainsOperator containsOperator,
      TimePeriods timePeriod,
      string formula1,
      string formula2,
      string textValue,
      CellRange range,
      out FormulaCore.Formula2 formula1Result,
      out FormulaCore.Formula2 formula2Result)
    {
      // Types that never set a second formula return null here.
      formula2Result = (FormulaCore.Formula2) null;
      int row = range.Row;
      int column = range.Column;
      WorkbookCulture context = this.sheet.cjn();
      string text = (string) null;
      switch (type)
      {
        // Uses textValue, not formula1/formula2, as the search text. It is parsed as formula 2,
        // which ParseFormula allows for TextString, and is kept so GetKind and TextFormula can
        // read it back.
        case FormatConditionType.TextString:
          string address = this.sheet.ckb.GetAddress(row, column);
          formula2Result = this.ParseFormula(type, conditionOperator, textValue, 2, row, column, false, false, context);
          // The workbook's shared formula buffer is cleared so only the written search value is in
          // it when str is read below.
          this.sheet.ckb.formulaBuffer.Resize(0);
          if (formula2Result != null)
            this.sheet.ckb.calcEngine.WriteFormula(ref this.sheet.ckb.calcEngine.GetFrame().state, this.sheet, row, column, formula2Result, this.sheet.ckb.GetReferenceStyle(), ref this.sheet.ckb.formulaBuffer);
          // An empty buffer becomes a literal empty string, so the built formula still parses.
          string str = this.sheet.ckb.formulaBuffer.CharCount() != 0 ? this.sheet.ckb.formulaBuffer.ToString() : "\"\"";
          // With address A1 and a written value X, BeginsWith gives =LEFT(A1,LEN(X))=X and
          // DoesNotContain gives =ISERROR(SEARCH(X,A1)). Any other operator falls to the contains
          // form.
          switch (containsOperator)
          {
            case ContainsOperator.BeginsWith:
              text = "=LEFT(" + address + ",LEN(" + str + "))=" + str;
              break;
            case ContainsOperator.EndsWith:
              text = "=RIGHT(" + address + ",LEN(" + str + "))=" + str;
              break;
            case ContainsOperator.DoesNotContain:
              text = "=ISERROR(SEARCH(" + str + "," + address + "))";
              break;
            default:
              text = "=NOT(ISERROR(SEARCH(" + str + "," + address + ")))";
              break;
          }
          break;
        case FormatConditionType.ErrorsCondition:
          text = "=ISERROR(" + this.sheet.ckb.GetAddress(row, column) + ")";
          break;
        case FormatConditionType.NoErrorsCondition:
          text = "=NOT(ISERROR(" + this.sheet.ckb.GetAddress(row, column) + "))";
          break;
        case FormatConditionType.BlanksCondition:
          // TRIM makes a cell holding only spaces count as blank, as well as an empty one.
          text = "=LEN(TRIM(" + this.sheet.ckb.GetAddress(row, column) + "))=0";
          break;
        case FormatConditionType.NoBlanksCondition:
          text = "=LEN(TRIM(" + this.sheet.ckb.GetAddress(row, column) + "))>0";
          break;
        case FormatConditionType.CellValue:
        case FormatConditionType.Expression:
          // Only formula2 is parsed here. For Expression, or a CellValue operator other than
          // Between/NotBetween, a non-empty formula2 makes ParseFormula throw.
          formula2Result = this.ParseFormula(type, conditionOperator, formula2, 2, row, column, false, false, context);
          break;
        case FormatConditionType.TimePeriod:
          string address1 = this.sheet.ckb.GetAddress(row, column);
          switch (timePeriod)
          {
            case TimePeriods.Last7Days:
              // Keeps whole-day serials from today-6 through today, which is seven days; FLOOR
              // drops the time of day.
              text = "=AND(TODAY()-FLOOR(" + address1 + ",1)<=6,FLOOR(" + address1 + ",1)<=TODAY())";
              break;
            case TimePeriods.LastMonth:
              text = "=AND(MONTH(" + address1 + ")=MONTH(EDATE(TODAY(),0-1)),YEAR(" + address1 + ")=YEAR(EDATE(TODAY(),0-1)))";
              break;
            case TimePeriods.LastWeek:
              // The difference is the number of days back from today. If today is Wednesday,
              // WEEKDAY gives 4, so 4 to 10 days back is accepted: Saturday through Sunday of the
              // previous week.
              text = "=AND(TODAY()-ROUNDDOWN(" + address1 + ",0)>=(WEEKDAY(TODAY())),TODAY()-ROUNDDOWN(" + address1 + ",0)<(WEEKDAY(TODAY())+7))";
              break;
            case TimePeriods.NextMonth:
              text = "=AND(MONTH(" + address1 + ")=MONTH(EDATE(TODAY(),0+1)),YEAR(" + address1 + ")=YEAR(EDATE(TODAY(),0+1)))";
              break;
            case TimePeriods.NextWeek:
              // If today is Wednesday (WEEKDAY 4), the date must be more than 3 and fewer than 11
              // days ahead: the following Sunday through Saturday.
              text = "=AND(ROUNDDOWN(" + address1 + ",0)-TODAY()>(7-WEEKDAY(TODAY())),ROUNDDOWN(" + address1 + ",0)-TODAY()<(15-WEEKDAY(TODAY())))";
              break;
            case TimePeriods.ThisMonth:
              text = "=AND(MONTH(" + address1 + ")=MONTH(TODAY()),YEAR(" + address1 + ")=YEAR(TODAY()))";
              break;
            case TimePeriods.ThisWeek:
              // If today is Wednesday (WEEKDAY 4), the date may be up to 3 days back, which is
              // Sunday, and up to 3 days ahead, which is Saturday.
              text = "=AND(TODAY()-ROUNDDOWN(" + address1 + ",0)<=WEEKDAY(TODAY())-1,ROUNDDOWN(" + address1 + ",0)-TODAY()<=7-WEEKDAY(TODAY()))";
              break;
            case TimePeriods.Today:
              text = "=FLOOR(" + address1 + ",1)=TODAY()";
              break;
            case TimePeriods.Tomorrow:
              text = "=FLOOR(" + address1 + ",1)=TODAY()+1";
              break;
            default:
              // Any period not listed above is treated as yesterday.
              text = "=FLOOR(" + address1 + ",1)=TODAY()-1";
              break;
          }
          break;
      }
      // Generated text is parsed with isInternal true, so its English function names and A1
      // address are read with the invariant culture and A1 style, not the workbook's settings.
      if (text != null)
      {
        formula1Result = this.ParseFormula(type, conditionOperator, text, 1, row, column, false, true, context);
      }
      else
      {
        formula1Result = this.ParseFormula(type, conditionOperator, formula1, 1, row, column, false, false, context);
      }
    }

    /// <summary>
    /// Turns one condition string into an interned formula with one use added, or returns null for
    /// null or empty text. Text starting with '=', or any text when isFormula is set, is parsed as
    /// a formula. Other text becomes a constant: a number, date or boolean for the value-based
    /// types, or text. The caller receives a formula with its use already counted.
    /// </summary>
    internal FormulaCore.Formula2 ParseFormula(
      FormatConditionType type,
      FormatConditionOperator conditionOperator,
      string formulaText,
      int formulaIndex,
      int row,
      int column,
      bool isFormula,
      bool isInternal,
      WorkbookCulture context)
    {
      // flag says whether a second formula is allowed: only for CellValue Between/NotBetween and
      // for TextString.
      bool flag = false;
      switch (type)
      {
        case FormatConditionType.CellValue:
          if (conditionOperator == FormatConditionOperator.Between || conditionOperator == FormatConditionOperator.NotBetween)
          {
            flag = true;
            break;
          }
          break;
        case FormatConditionType.TextString:
          flag = true;
          break;
      }
      if (!string.IsNullOrEmpty(formulaText))
      {
        // Formula 1 is always accepted; a non-empty formula 2 on a one-formula type is rejected.
        if (formulaIndex != 1 && !flag)
          throw new ArgumentException("Conditional format requires only one formula.");
        Worksheet sheet = this.sheet;
        꼖 workbook = sheet.ckb;
        CalcEngine engine = workbook.calcEngine;
        // The non-short-circuit | is harmless here because formulaText is known to be non-empty.
        if (formulaText[0] == '=' | isFormula)
        {
          ReferenceStyle style;
          // isInternal wins over isFormula. An isFormula request is read as A1 unless the workbook
          // setting is R1C1, in which case the workbook's own style applies.
          if (isInternal)
          {
            context = WorkbookCulture.Invariant;
            style = ReferenceStyle.A1;
          }
          else if (isFormula && !sheet.ckd.IsR1C1())
            style = ReferenceStyle.A1;
          else
            style = workbook.GetReferenceStyle();
          FormulaCore.Formula2 formula = engine.Parse(context, formulaText, sheet, row, column, FormulaScope.Cell, style, sheet, default(CalcEngine.FormulaParser.ExecState), true, false, false, false);
          // A null parse result is turned into an exception instead of being stored as an empty
          // condition.
          if (formula == null)
            throw new ArgumentException("Invalid conditional format formula.");
          // The use is added before EndParse closes the engine's parse session.
          formula.AddUse();
          engine.EndParse();
          return formula;
        }
        // The literal goes into the workbook's shared address buffer, which the cursor reads and
        // CreateText later copies from.
        workbook.addressBuffer.SetText(formulaText);
        FormulaCore.Formula2 result = (FormulaCore.Formula2) null;
        TextCursor cursor = new TextCursor(context, workbook.addressBuffer);
        cursor.TrimEnd();
        bool parsed = false;
        // Only these types try number, date and boolean readings. For TextString and the rest, a
        // literal such as "42" stays text.
        if (type == FormatConditionType.CellValue || type == FormatConditionType.Expression || type == FormatConditionType.ColorScale || type == FormatConditionType.Databar || type == FormatConditionType.IconSets)
        {
          double number = 0.0;
          if (cursor.ParseNumber(ref number, false, false) != TextCursor.NumberFlags.Invalid)
          {
            result = engine.InternAlways(engine.GetNumberValue(number));
            parsed = true;
          }
          else
          {
            bool logical;
            int position = 0;
            // Dates are read using the workbook's 1904 date setting, so the same text can give
            // different serials in the two date systems.
            if (cursor.TryParseDateTime(ref number, ref position, sheet.ckd.Date1904, -1, false))
            {
              result = engine.InternAlways(engine.GetNumberValue(number));
              parsed = true;
            }
            else if (cursor.TryParseBoolean(out logical) && cursor.AtEnd)
            {
              result = engine.GetBoolValue(logical);
              parsed = true;
            }
          }
        }
        if (!parsed)
        {
          // Text of up to 255 characters becomes an interned text constant; a 300-character string
          // throws instead.
          if (sheet.ckb.addressBuffer.CharCount() <= 255)
            result = engine.InternAlways(engine.CreateText(ref sheet.ckb.addressBuffer, sheet.ckd));
          else
            throw new InvalidOperationException(string.Format("Conditional format text limited to {0} characters.", (object) byte.MaxValue));
        }
        result.AddUse();
        return result;
      }
      return (FormulaCore.Formula2) null;
    }

    /// <summary>
    /// Appends a new rule for this sheet, then fills it from the binary record stream. The rule is
    /// already in the collection while it reads.
    /// </summary>
    internal void AddRule(BiffRecordStream source)
    {
      ConditionalFormat.ConditionRule rule = new ConditionalFormat.ConditionRule(this.sheet);
      this.Add(rule);
      rule.ReadBinary(source);
    }

    /// <summary>
    /// Appends a rule and reads its XML. If ReadXml reports failure, the last item, the rule just
    /// added, is removed, so a rejected element leaves the count unchanged.
    /// </summary>
    internal void ReadRule(StyleElementReader element, bool extended)
    {
      ConditionalFormat.ConditionRule rule = new ConditionalFormat.ConditionRule(this.sheet);
      this.Add(rule);
      if (rule.ReadXml(element, extended))
        return;
      this.RemoveAt(this.itemCount - 1);
    }

    /// <summary>
    /// Same add-then-undo pattern as ReadRule, but for a rule stored in the extension XML.
    /// </summary>
    internal void ReadExtRule(StyleElementReader element)
    {
      ConditionalFormat.ConditionRule rule = new ConditionalFormat.ConditionRule(this.sheet);
      this.Add(rule);
      if (rule.ReadExtensionXml(element))
        return;
      this.RemoveAt(this.itemCount - 1);
    }

    /// <summary>
    /// Hands the x14 child elements of the current element to a reader whose OnElement callback
    /// uses this collection as its owner.
    /// </summary>
    internal void ReadConditionalFormatting(StyleElementReader element)
    {
      ConditionalFormatReader formatReader = new ConditionalFormatReader();
      formatReader.reader = element;
      formatReader.Owner = this;
      formatReader.reader.ReadChildren(OpenXmlPackage.X14Namespace, new SimpleCallback(formatReader.OnElement));
    }

    /// <summary>
    /// The tracker is advanced once before the rules are written in collection order.
    /// </summary>
    internal void Write(XmlPartWriter writer)
    {
      writer.AdvanceTracker();
      for (int index = 0; index < this.itemCount; ++index)
        this.items[index].WriteXml(writer);
    }

    /// <summary>
    /// Merges a batch of rules into the collection. All incoming areas are first cut out of
    /// existing rules. Each incoming rule is then added, or its areas are joined to an equal rule
    /// already present. The cut runs as a separate first pass so that a later rule's areas cannot
    /// be removed from a rule merged earlier in the same batch.
    /// </summary>
    internal void AddRules(List<ConditionalFormat.ConditionRule> rules)
    {
      int count = rules.Count;
      for (int index = 0; index < count; ++index)
        this.RemoveAreas(rules[index].GetAreas());
      for (int index = 0; index < count; ++index)
      {
        ConditionalFormat.ConditionRule rule = rules[index];
        ConditionalFormat.ConditionRule existing = this.AddOrFindEqual(rule);
        // AddOrFindEqual returning a different object means an equal rule already existed. The
        // incoming rule's areas move onto it and the incoming object itself is not stored.
        if (!object.ReferenceEquals(existing, rule))
          existing.AddAreas(rule);
        // Runs for both the newly added and the merged rule, so either one reacts to its new
        // areas.
        existing.OnAreasChanged();
      }
    }

    /// <summary>
    /// Asks each rule to add the parts that meet range to the caller's list. The list is passed by
    /// reference, so a rule may replace it.
    /// </summary>
    internal void CollectRules(CellRange range, ref List<ConditionalFormat.ConditionRule> rules)
    {
      for (int index = 0; index < this.itemCount; ++index)
        this.items[index].CollectIntersecting(range, ref rules);
    }

    /// <summary>
    /// Writes every rule's binary record in collection order; nothing is written when the
    /// collection is empty.
    /// </summary>
    internal void Apply(BiffRecordStream target)
    {
      if (this.itemCount == 0)
        return;
      for (int index = 0; index < this.itemCount; ++index)
        this.items[index].WriteBinary(target);
    }

    [SpecialName]
    internal int GetVersion() => this.version;

    [SpecialName]
    internal int GetCount() => this.itemCount;

    /// <summary>
    /// Flags accumulate by OR and are never cleared here. HasFlag is true if any bit of the given
    /// value is set.
    /// </summary>
    internal void SetFlag(AreaOperation flag) => this.왦 |= flag;

    internal bool HasFlag(AreaOperation flag) => (this.왦 & flag) != 0;

    /// <summary>
    /// Orders formats by ascending priority; priority 1 against 3 gives -2, so 1 sorts first.
    /// </summary>
    int IComparer<ConditionalFormat>.Compare(ConditionalFormat x, ConditionalFormat y) => x.Priority() - y.Priority();

    internal partial class ConditionalFormat
    {
      private const uint AllowedFlagsMask = 2151677951;
      private const uint ExtendedFlagsMask = 3720191;
      private const uint BorderFlag = 67108864;
      private const uint FillFlag = 268435456;
      private const uint FontFlag = 1024;
      private const uint NumberFormatFlag = 2048;
      private const uint AlignmentFlag = 4096;
      private const uint ProtectionFlag = 8192;
      private const uint ShadowFlag = 536870912;
      private const uint ColorFlag = 65536;
      private const uint IconFlag = 131072;
      private const uint DataBarFlag = 262144;
      /// <summary>
      /// Created on first use by GetOrCreateId and then kept unchanged.
      /// </summary>
      private string identifier;
      private DifferentialFormat dxfStyle;
      private FormatConditionOperator formatOperator;
      private ContainsOperator containsOperator;
      private TimePeriods timePeriod;
      private int priority;
      private bool stopIfTrue;
      private AreaOperation flags;
      private FormatConditionType conditionType;
      /// <summary>
      /// Formula 1 holds the main condition, or the extra gate for the scale types in Evaluate.
      /// Formula 2 holds the upper bound for Between/NotBetween or the search value for TextString.
      /// </summary>
      private FormulaCore.FormulaSlot formula1;
      private FormulaCore.FormulaSlot formula2;
      private ConditionRule owner;
      /// <summary>
      /// Type-specific settings; the *Settings accessors cast it and return null when it is of
      /// another kind.
      /// </summary>
      private ConditionRule2 ruleHandler;

      /// <summary>
      /// Copies this condition for newOwner. The differential style is shared by reference only
      /// when the owner stays the same and shareFormat is set. Otherwise it is copied into the
      /// target sheet's format collection, and then interned if shareFormat is set. Without an
      /// adjuster the same formula objects are placed in the new slots; with one, each formula is
      /// copied through it at zero offsets.
      /// </summary>
      internal ConditionalFormat Clone(ConditionRule newOwner, FormulaCore.CopyContext adjuster, bool shareFormat)
      {
        ConditionalFormat copy = new ConditionalFormat(newOwner);
        copy.SetConditionType(this.conditionType);
        copy.formatOperator = this.formatOperator;
        copy.containsOperator = this.containsOperator;
        copy.timePeriod = this.timePeriod;
        copy.priority = this.priority;
        copy.stopIfTrue = this.stopIfTrue;
        // CopyFrom fills the copy's own handler, so the condition type is set on the copy above
        // before this step.
        if (this.ruleHandler != null)
          copy.ruleHandler.CopyFrom(this.ruleHandler, adjuster);
        if (this.dxfStyle != null)
        {
          if (object.ReferenceEquals((object) newOwner, (object) this.owner) & shareFormat)
          {
            copy.dxfStyle = this.dxfStyle;
            ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>) this.dxfStyle).AddReference();
            copy.UpdateFlags();
          }
          else
          {
            copy.dxfStyle = newOwner.GetWorksheet().ckd.GetDifferentialFormats().CreateCopy(this.dxfStyle);
            if (shareFormat)
              copy.InternStyle();
            else
              copy.UpdateFlags();
          }
        }
        CalcEngine engine = ((CellTable) newOwner.GetWorksheet()).GetCalcEngine();
        if (adjuster == null)
        {
          copy.formula1.SetFormula(engine, this.formula1.GetFormula());
          copy.formula2.SetFormula(engine, this.formula2.GetFormula());
        }
        else
        {
          FormulaCore.Formula2 formula = this.formula1.GetFormula();
          if (formula != null)
          {
            copy.formula1.SetFormula(engine, adjuster.CopyFormula(formula, 0, 0, 0, 0, FormulaScope.Default, copy.GetWorksheet(), false));
            // Each adjusted copy is followed by EndParse on the adjuster's target engine, closing
            // the parse session it used.
            adjuster.GetTargetEngine().EndParse();
          }
          formula = this.formula2.GetFormula();
          if (formula != null)
          {
            copy.formula2.SetFormula(engine, adjuster.CopyFormula(formula, 0, 0, 0, 0, FormulaScope.Default, copy.GetWorksheet(), false));
            adjuster.GetTargetEngine().EndParse();
          }
        }
        return copy;
      }

      /// <summary>
      /// Starts a condition with two empty formula slots; type and settings are set afterwards by
      /// the caller or the other constructor.
      /// </summary>
      internal ConditionalFormat(ConditionRule owner)
      {
        this.owner = owner;
        this.formula1 = new FormulaCore.FormulaSlot();
        this.formula2 = new FormulaCore.FormulaSlot();
      }

      internal ConditionalFormat(
        ConditionRule owner,
        FormatConditionType type,
        FormatConditionOperator conditionOperator,
        ContainsOperator containsOperator,
        TimePeriods timePeriod,
        FormulaCore.Formula2 formula1,
        FormulaCore.Formula2 formula2)
        : this(owner)
      {
        this.SetConditionType(type);
        this.formatOperator = conditionOperator;
        this.containsOperator = containsOperator;
        this.timePeriod = timePeriod;
        // Slots are set through the owner sheet's calc engine, the engine that Refresh later
        // releases them against.
        CalcEngine engine = ((CellTable) owner.GetWorksheet()).GetCalcEngine();
        this.formula1.SetFormula(engine, formula1);
        this.formula2.SetFormula(engine, formula2);
      }

      [SpecialName]
      internal CellRange Range() => this.owner.GetRange();

      [SpecialName]
      internal GridRect Range2() => this.owner.GetBounds();

      [SpecialName]
      internal TimePeriods TimePeriod() => this.timePeriod;

      /// <summary>
      /// Reports whether the condition can be kept at the given version number. Scale, data bar and
      /// icon types are refused at every version. Text conditions in extension form are refused at
      /// every version. Top10, and above-average rules that use a standard deviation, are refused
      /// only above version 1.
      /// </summary>
      internal bool IsSupported(int version)
      {
        switch (this.conditionType)
        {
          case FormatConditionType.TextString:
            if ((this.GetKind() & ConditionFlags.Extension) != 0)
              return false;
            break;
          case FormatConditionType.Top10:
            if (version > 1)
              return false;
            break;
          case FormatConditionType.AboveAverageCondition:
            if (version > 1 && this.AboveAverageSettings().UsesStdDev())
              return false;
            break;
          case FormatConditionType.ColorScale:
          case FormatConditionType.Databar:
          case FormatConditionType.IconSets:
            return false;
        }
        return true;
      }

      /// <summary>
      /// Releases both formula slots against the workbook set.
      /// </summary>
      internal void Refresh()
      {
        꼖 workbook = this.GetSettings().workbookSet;
        this.formula1.Release(workbook);
        this.formula2.Release(workbook);
      }

      [SpecialName]
      internal bool NeedsFormula()
      {
        switch (this.conditionType)
        {
          case FormatConditionType.Expression:
          case FormatConditionType.TextString:
          case FormatConditionType.BlanksCondition:
          case FormatConditionType.TimePeriod:
          case FormatConditionType.NoBlanksCondition:
          case FormatConditionType.ErrorsCondition:
          case FormatConditionType.NoErrorsCondition:
            return this.formula1.GetFormula() == null;
          case FormatConditionType.CellValue:
            if (this.formula1.GetFormula() == null)
              return true;
            return (this.formatOperator == FormatConditionOperator.Between || this.formatOperator == FormatConditionOperator.NotBetween) && this.formula2.GetFormula() == null;
          default:
            return false;
        }
      }

      [SpecialName]
      internal ConditionFlags GetKind()
      {
        switch (this.conditionType)
        {
          case FormatConditionType.TextString:
            FormulaCore.Formula2 formula = this.formula2.GetFormula();
            if (formula != null && formula.GetCode() != FormulaCore.FormulaTokens.FormulaTokenCode.Str)
              return ConditionFlags.Extension;
            break;
          case FormatConditionType.ColorScale:
          case FormatConditionType.Databar:
          case FormatConditionType.IconSets:
            return this.ruleHandler.GetFormatType();
        }
        return ConditionFlags.Standard;
      }

      [SpecialName]
      internal bool HasVolatileFormula() => this.formula1.GetFormula() != null && this.formula1.GetFormula().HasRelativeReferences() || this.formula2.GetFormula() != null && this.formula2.GetFormula().HasRelativeReferences();

      [SpecialName]
      internal FormatConditionOperator FormatOperator() => this.formatOperator;

      [SpecialName]
      internal ConditionRule Owner() => this.owner;

      [SpecialName]
      internal int Priority() => this.priority;

      [SpecialName]
      internal void SetPriority(int value) => this.priority = value;

      [SpecialName]
      internal bool StopIfTrue2() => this.stopIfTrue;

      [SpecialName]
      internal void SetStopIfTrue(bool value)
      {
        // Stop-if-true is never stored for color scale, data bar or icon set conditions, so it
        // stays at its current value for them.
        switch (this.conditionType)
        {
          case FormatConditionType.ColorScale:
          case FormatConditionType.Databar:
          case FormatConditionType.IconSets:
            break;
          default:
            this.stopIfTrue = value;
            break;
        }
      }

      [SpecialName]
      internal ContainsOperator TextContainsOperator() => this.containsOperator;

      /// <summary>
      /// True when either formula depends on its evaluation context, or when the type handler
      /// reports itself active.
      /// </summary>
      [SpecialName]
      // Guess: V1's Formula2.폕() is the reference test (readable twin Worksheet.9.2.cs:422 HasReferences());
      // the member that does it here is DependsOnContext (recursive, reference nodes answer for themselves).
      internal bool HasDependencies() => this.formula1.GetFormula() != null && this.formula1.GetFormula().DependsOnContext() || this.formula2.GetFormula() != null && this.formula2.GetFormula().DependsOnContext() || this.ruleHandler != null && this.ruleHandler.IsActive();

      [SpecialName]
      internal FormatConditionType ConditionType() => this.conditionType;

      [SpecialName]
      internal ConditionRule2.AboveAverageRule AboveAverageSettings() => this.ruleHandler as ConditionRule2.AboveAverageRule;

      [SpecialName]
      internal ConditionRule2.ColorScaleRule ColorScaleSettings() => this.ruleHandler as ConditionRule2.ColorScaleRule;

      [SpecialName]
      internal ConditionRule2.DataBarRule DataBarSettings() => this.ruleHandler as ConditionRule2.DataBarRule;

      [SpecialName]
      internal ConditionRule2.IconSetRule IconSetSettings() => this.ruleHandler as ConditionRule2.IconSetRule;

      [SpecialName]
      internal ConditionRule2.Top10Rule Top10Settings() => this.ruleHandler as ConditionRule2.Top10Rule;

      [SpecialName]
      internal ConditionRule2.UniqueSettings UniqueSettings() => this.ruleHandler as ConditionRule2.UniqueSettings;

      /// <summary>
      /// Decides whether the condition holds for one cell. Formula-based types evaluate formula 1
      /// there and need a non-error true result. Scale types run formula 1 only as an optional gate
      /// before asking the handler. Top10, unique and above-average types ask the handler alone.
      /// All other types, CellValue among them, compare the cell's own value with the formula
      /// results.
      /// </summary>
      internal bool Evaluate(CellContext context)
      {
        // The local named column holds the context's row and row holds its column. They are passed
        // on in that order to Evaluate, EvaluateFormula and the column lookup below.
        int column = context.GetRow();
        int row = context.GetColumn();
        Worksheet worksheet = this.owner.GetWorksheet();
        CalcEngine engine = ((CellTable) worksheet).GetCalcEngine();
        CalcEngine.CompilerState compiler = engine.GetFrame();
        bool flag = false;
        switch (this.ConditionType())
        {
          case FormatConditionType.Expression:
          case FormatConditionType.TextString:
          case FormatConditionType.BlanksCondition:
          case FormatConditionType.TimePeriod:
          case FormatConditionType.NoBlanksCondition:
          case FormatConditionType.ErrorsCondition:
          case FormatConditionType.NoErrorsCondition:
            if (this.formula1.GetFormula() != null)
            {
              FormulaCore.CalcValue condition = (FormulaCore.CalcValue) engine.Evaluate(worksheet, this.formula1.GetFormula(), column, row, true);
              // A result that cannot be read as a boolean counts as false, and an error result
              // never matches.
              bool passed = condition.ToBoolOr(ref compiler.state, false);
              flag = !condition.IsError() & passed;
            }
            break;
          case FormatConditionType.ColorScale:
          case FormatConditionType.Databar:
          case FormatConditionType.IconSets:
            if (this.formula1.GetFormula() != null)
            {
              FormulaCore.CalcValue test = (FormulaCore.CalcValue) engine.Evaluate(worksheet, this.formula1.GetFormula(), column, row, true);
              bool met = test.ToBoolOr(ref compiler.state, false);
              if (test.IsError() || !met)
                break;
            }
            flag = this.ruleHandler.AppliesTo2(context);
            break;
          case FormatConditionType.Top10:
          case FormatConditionType.UniqueValues:
          case FormatConditionType.AboveAverageCondition:
            flag = this.ruleHandler.AppliesTo2(context);
            break;
          default:
            // A scratch slot receives a copy of the cell's value. It is popped at the end of this
            // case on every path, so the engine's slot stack stays balanced.
            compiler.state.PushSlot();
            FormulaCore.FormulaResult cellValue = compiler.state.ActiveSegment;
            ((CellTable) worksheet).GetColumn(row).TryCopyAt(column, (FormulaCore.CalcValue) cellValue, false);
            // A cell that holds an error never matches a value comparison.
            if (!((FormulaCore.CalcValue) cellValue).IsError())
            {
              bool hasError = false;
              FormulaCore.FormulaResult limit = this.EvaluateFormula(this.formula1.GetFormula(), column, row, ref hasError);
              // A positive comparison means the cell is greater than the limit, as the Greater
              // case shows. A missing formula compares against an empty value.
              int comparison = cellValue.CompareWithFirst(ref compiler.state, limit);
              if (!hasError)
              {
                switch (this.FormatOperator())
                {
                  case FormatConditionOperator.Between:
                  case FormatConditionOperator.NotBetween:
                    limit = this.EvaluateFormula(this.formula2.GetFormula(), column, row, ref hasError);
                    if (!hasError)
                    {
                      int comparison2 = cellValue.CompareWithFirst(ref compiler.state, limit);
                      // Limits may come in either order. With limits 10 and 5 and a cell value of
                      // 7, the value is below 10 and above 5, so the second clause matches.
                      bool inRange = comparison >= 0 && comparison2 <= 0 || comparison2 >= 0 && comparison <= 0;
                      flag = this.FormatOperator() == FormatConditionOperator.Between ? inRange : !inRange;
                    }
                    break;
                  case FormatConditionOperator.Equal:
                    flag = comparison == 0;
                    break;
                  case FormatConditionOperator.Greater:
                    flag = comparison > 0;
                    break;
                  case FormatConditionOperator.GreaterEqual:
                    flag = comparison >= 0;
                    break;
                  case FormatConditionOperator.Less:
                    flag = comparison < 0;
                    break;
                  case FormatConditionOperator.LessEqual:
                    flag = comparison <= 0;
                    break;
                  case FormatConditionOperator.NotEqual:
                    flag = comparison != 0;
                    break;
                }
              }
            }
            compiler.state.PopSlot();
            break;
        }
        return flag;
      }

      /// <summary>
      /// Evaluates a formula at the cell and sets hasError if the engine state reports an error. A
      /// null formula yields an empty result. hasError is only ever set to true here, so the caller
      /// starts it at false.
      /// </summary>
      internal FormulaCore.FormulaResult EvaluateFormula(FormulaCore.Formula2 formula, int column, int row, ref bool hasError)
      {
        FormulaCore.FormulaResult value;
        Worksheet sheet = this.owner.GetWorksheet();
        CalcEngine engine = ((CellTable) sheet).GetCalcEngine();
        CalcEngine.CompilerState compiler = engine.GetFrame();
        if (formula != null)
        {
          value = engine.Evaluate(sheet, formula, column, row, true);
          if (compiler.state.HasError)
            hasError = true;
        }
        else
        {
          compiler.state.PushSlot();
          value = compiler.state.ActiveSegment;
          value.SetEmpty();
          compiler.state.PopSlot();
        }
        return value;
      }

      /// <summary>
      /// Formula text is returned only for scale types; other types get an empty string.
      /// </summary>
      internal string GetScaleFormulaText(int row, int column)
      {
        switch (this.conditionType)
        {
          case FormatConditionType.ColorScale:
          case FormatConditionType.Databar:
          case FormatConditionType.IconSets:
            return this.FormatFormula(this.formula1.GetFormula(), row, column, false).ToString();
        }
        return string.Empty;
      }

      /// <summary>
      /// Returns formula 1 as display text for the types whose main condition lives in formula 1,
      /// and an empty string for all others.
      /// </summary>
      internal string GetFormula1Text(int row, int column)
      {
        switch (this.conditionType)
        {
          case FormatConditionType.CellValue:
          case FormatConditionType.Expression:
          case FormatConditionType.TextString:
          case FormatConditionType.BlanksCondition:
          case FormatConditionType.TimePeriod:
          case FormatConditionType.NoBlanksCondition:
          case FormatConditionType.ErrorsCondition:
          case FormatConditionType.NoErrorsCondition:
            return this.FormatFormula(this.formula1.GetFormula(), row, column, false).ToString();
        }
        return string.Empty;
      }

      /// <summary>
      /// Only CellValue has a second formula to show, the upper bound used by Between and
      /// NotBetween.
      /// </summary>
      internal string GetFormula2Text(int row, int column) => this.conditionType != FormatConditionType.CellValue ? string.Empty : this.FormatFormula(this.formula2.GetFormula(), row, column, false).ToString();

      /// <summary>
      /// Writes a formula into the workbook's shared formula buffer and returns that buffer. With
      /// a1Style set it uses A1 references and no leading '='. Otherwise it uses the workbook's
      /// style with '=' added. Since the next call clears the same buffer, callers turn the result
      /// into a string at once. A null formula, or one that writes nothing, returns SharedScratch
      /// instead.
      /// </summary>
      internal EscapedNameBuffer FormatFormula(FormulaCore.Formula2 formula, int row, int column, bool a1Style)
      {
        Worksheet worksheet = this.owner.GetWorksheet();
        꼖 workbook = worksheet.ckb;
        workbook.formulaBuffer.Resize(0);
        if (formula != null)
        {
          formula.GetCode();
          if (!a1Style)
            workbook.formulaBuffer.삾('=');
          if (formula != null)
            workbook.calcEngine.WriteFormula(ref workbook.calcEngine.GetFrame().state, worksheet, row, column, formula, a1Style ? ReferenceStyle.A1 : workbook.GetReferenceStyle(), ref workbook.formulaBuffer);
          if (workbook.formulaBuffer.CharCount() != 0)
            return workbook.formulaBuffer;
        }
        return EscapedNameBuffer.SharedScratch;
      }

      /// <summary>
      /// Returns the buffer of the plain search text for a TextString condition. A search value
      /// given as a formula, or any other type, gives SharedScratch.
      /// </summary>
      internal EscapedNameBuffer TextFormula()
      {
        if (this.conditionType == FormatConditionType.TextString)
        {
          FormulaCore.Formula2 formula = this.formula2.GetFormula();
          if (formula != null && formula.GetCode() == FormulaCore.FormulaTokens.FormulaTokenCode.Str)
            return ((FormulaCore.TextConstant) (object) formula).GetTextBuffer();
        }
        return EscapedNameBuffer.SharedScratch;
      }

      internal string TextFormulaString() => this.TextFormula().ToString();

      /// <summary>
      /// The identifier is a new GUID in upper case wrapped in braces, made once and returned
      /// unchanged on later calls.
      /// </summary>
      internal string GetOrCreateId()
      {
        if (this.identifier == null)
          this.identifier = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
        return this.identifier;
      }

      /// <summary>
      /// Layers this condition's font onto the cell's font settings. A property is applied only
      /// when this font sets it and its bit is still present in mask. That bit is then cleared, so
      /// a later call with the same mask does not override it. Bold, italic and strikethrough set
      /// or clear their style bits; underline and color replace the values they refer to.
      /// </summary>
      internal void ApplyFont(ref FontRecord.FontFlags mask, ref FontRecord.FontFlags style, ref UnderlineStyle underline, ref Color color, ref bool hasColor)
      {
        FontRecord font = this.GetFont();
        if (font == null)
          return;
        if (font.IsBoldSet() && (mask & FontRecord.FontFlags.BoldSet) != 0)
        {
          if (font.IsBold())
            style = style | FontRecord.FontFlags.Bold;
          else
            style = style & ~FontRecord.FontFlags.Bold;
          // Keeps every bit except BoldSet.
          mask = mask & (FontRecord.FontFlags.CoreMask | FontRecord.FontFlags.Frozen | FontRecord.FontFlags.MetricsResolved | FontRecord.FontFlags.NameSet | FontRecord.FontFlags.CharsetSet | FontRecord.FontFlags.FamilySet | FontRecord.FontFlags.ItalicSet | FontRecord.FontFlags.StrikethroughSet | FontRecord.FontFlags.ShadowSet | FontRecord.FontFlags.CondenseSet | FontRecord.FontFlags.ExtendSet | FontRecord.FontFlags.ColorSet | FontRecord.FontFlags.SizeSet | FontRecord.FontFlags.UnderlineSet | FontRecord.FontFlags.VerticalAlignSet | FontRecord.FontFlags.SchemeSet | FontRecord.FontFlags.OutlineSet | FontRecord.FontFlags.Differential);
        }
        if (font.IsItalicSet() && (mask & FontRecord.FontFlags.ItalicSet) != 0)
        {
          if (font.IsItalic())
            style = style | FontRecord.FontFlags.Italic;
          else
            style = style & ~FontRecord.FontFlags.Italic;
          mask = mask & (FontRecord.FontFlags.CoreMask | FontRecord.FontFlags.Frozen | FontRecord.FontFlags.MetricsResolved | FontRecord.FontFlags.NameSet | FontRecord.FontFlags.CharsetSet | FontRecord.FontFlags.FamilySet | FontRecord.FontFlags.BoldSet | FontRecord.FontFlags.StrikethroughSet | FontRecord.FontFlags.ShadowSet | FontRecord.FontFlags.CondenseSet | FontRecord.FontFlags.ExtendSet | FontRecord.FontFlags.ColorSet | FontRecord.FontFlags.SizeSet | FontRecord.FontFlags.UnderlineSet | FontRecord.FontFlags.VerticalAlignSet | FontRecord.FontFlags.SchemeSet | FontRecord.FontFlags.OutlineSet | FontRecord.FontFlags.Differential);
        }
        if (font.IsStrikethroughSet() && (mask & FontRecord.FontFlags.StrikethroughSet) != 0)
        {
          if (font.IsStrikethrough())
            style = style | FontRecord.FontFlags.Strikethrough;
          else
            style = style & ~FontRecord.FontFlags.Strikethrough;
          mask = mask & (FontRecord.FontFlags.CoreMask | FontRecord.FontFlags.Frozen | FontRecord.FontFlags.MetricsResolved | FontRecord.FontFlags.NameSet | FontRecord.FontFlags.CharsetSet | FontRecord.FontFlags.FamilySet | FontRecord.FontFlags.BoldSet | FontRecord.FontFlags.ItalicSet | FontRecord.FontFlags.ShadowSet | FontRecord.FontFlags.CondenseSet | FontRecord.FontFlags.ExtendSet | FontRecord.FontFlags.ColorSet | FontRecord.FontFlags.SizeSet | FontRecord.FontFlags.UnderlineSet | FontRecord.FontFlags.VerticalAlignSet | FontRecord.FontFlags.SchemeSet | FontRecord.FontFlags.OutlineSet | FontRecord.FontFlags.Differential);
        }
        if (font.IsUnderlineSet() && (mask & FontRecord.FontFlags.UnderlineSet) != 0)
        {
          underline = font.GetUnderline();
          // Keeps every bit except UnderlineSet.
          mask = mask & (FontRecord.FontFlags.CoreMask | FontRecord.FontFlags.Frozen | FontRecord.FontFlags.MetricsResolved | FontRecord.FontFlags.NameSet | FontRecord.FontFlags.CharsetSet | FontRecord.FontFlags.FamilySet | FontRecord.FontFlags.BoldSet | FontRecord.FontFlags.ItalicSet | FontRecord.FontFlags.StrikethroughSet | FontRecord.FontFlags.ShadowSet | FontRecord.FontFlags.CondenseSet | FontRecord.FontFlags.ExtendSet | FontRecord.FontFlags.ColorSet | FontRecord.FontFlags.SizeSet | FontRecord.FontFlags.VerticalAlignSet | FontRecord.FontFlags.SchemeSet | FontRecord.FontFlags.OutlineSet | FontRecord.FontFlags.Differential);
        }
        if (!font.IsColorSet() || (mask & FontRecord.FontFlags.ColorSet) == 0)
          return;
        // The display color is resolved from the workbook settings, and hasColor tells the caller
        // a color was supplied.
        color = font.GetColor().GetDisplayColor(this.GetSettings(), true);
        hasColor = true;
        // The color step narrows the mask to a short fixed set of bits, dropping ColorSet among
        // others.
        mask = mask & (FontRecord.FontFlags.CoreMask | FontRecord.FontFlags.Frozen | FontRecord.FontFlags.MetricsResolved | FontRecord.FontFlags.SchemeSet | FontRecord.FontFlags.AppearanceSet | FontRecord.FontFlags.Differential);
      }

      /// <summary>
      /// While pending is true, the first condition that has a number format supplies it and clears
      /// pending. Later calls then keep that number format.
      /// </summary>
      internal void ApplyGradient(ref bool pending, ref NumberFormat gradient)
      {
        if (!pending)
          return;
        NumberFormat value = this.GetNumberFormat();
        if (value == null)
          return;
        gradient = value;
        pending = false;
      }
    }
  }
}
