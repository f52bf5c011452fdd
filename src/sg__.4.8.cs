/*
 * Converts conditional-format rules between three forms. The first is SpreadsheetML cfRule and
 * x14:cfRule elements, whose attribute strings are mapped to and from FormatConditionType,
 * FormatConditionOperator, ContainsOperator and TimePeriods values. The second is a binary record
 * holding a type, an operator, two token lengths, a formatting-flag mask, optional font, border
 * and interior blocks, and then the formula tokens. The third is parsed formulas kept in Formula12
 * and Formula22 through the worksheet's calc engine. Readers and writers mirror each other, so the
 * binary writer emits bits and blocks in the order and positions ReadBinary consumes them.
 * Per-edge border accessors share one defined-edge mask, with edge indexes 0, 1 and 2 used for
 * left, right and top.
 */
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class sg_呝 : sg_悀, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, sg_誃, ITab, sg_粂<sg_呝>
{
  /// <summary>
  /// Helper class to sort sg_呝.CellFlags.ConditionalFormat objects.
  /// </summary>
  internal partial class CellFlags : IComparer<sg_呝.CellFlags.ConditionalFormat>
  {
    internal partial class ConditionalFormat
    {
      /// <summary>
      /// Drives an ExtendedRuleReader over the current element through a callback handed to
      /// reader.鳮, then decides the result from the reader's flags. 鷝 starts true and is returned
      /// as left unless 龻 is still false after the walk. In that case a non-null ItemText keeps the
      /// result and sets pending to true, while a null ItemText forces the result to false.
      /// Example: 龻 false and ItemText null returns false with pending false.
      /// </summary>
      internal bool ReadRule(sg_턶 reader, out bool pending)
      {
        ExtendedRuleReader ruleReader = new ExtendedRuleReader();
        ruleReader.reader = reader;
        ruleReader.黌 = this;
        // pending stays false on every path except the ItemText branch below.
        pending = false;
        ruleReader.鷝 = true;
        ruleReader.龻 = false;
        ruleReader.reader.鳮(new sg_ャ(ruleReader.鳮));
        if (!ruleReader.龻)
        {
          if (this.ItemText != null)
          {
            pending = true;
          }
          else
          {
            ruleReader.鷝 = false;
          }
        }
        return ruleReader.鷝;
      }

      /// <summary>
      /// Walks the child elements named by the three sg_콘 constants with a FormulaRuleReader
      /// callback and returns its two captured strings through the out parameters. Either one is
      /// null if the callback never set it. The return value is the reader's inFormulaBlock flag,
      /// which starts true.
      /// </summary>
      internal bool ReadExtensionRule(sg_턶 reader, out string firstValue, out string secondValue)
      {
        FormulaRuleReader ruleReader = new FormulaRuleReader();
        ruleReader.鷝 = reader;
        ruleReader.rule = this;
        ruleReader.inFormulaBlock = true;
        ruleReader.黌 = 0;
        ruleReader.龻 = null;
        ruleReader.secondFormula = null;
        // sg_콘.덖 is the same constant WriteXml declares as the x14 namespace.
        ruleReader.鷝.鳮(new string[] { sg_콘.뺊, sg_콘.덖, sg_콘.둅 }, new sg_ャ(ruleReader.鳮));
        firstValue = ruleReader.龻;
        secondValue = ruleReader.secondFormula;
        return ruleReader.inFormulaBlock;
      }

      /// <summary>
      /// Maps the type attribute text to a FormatConditionType passed to 鳮, the reverse of
      /// WriteType. result is never changed, so the method returns true even for unrecognised text,
      /// which is handed to reader.ꂪ() instead.
      /// </summary>
      private bool ReadRuleType(sg_턶 reader)
      {
        bool result = true;
        switch (reader.칩())
        {
          case "expression":
            this.鳮(SpreadsheetGear.FormatConditionType.Expression);
            break;

          case "cellIs":
            this.鳮(SpreadsheetGear.FormatConditionType.CellValue);
            break;

          case "colorScale":
            this.鳮(SpreadsheetGear.FormatConditionType.ColorScale);
            break;

          case "dataBar":
            this.鳮(SpreadsheetGear.FormatConditionType.Databar);
            break;

          case "iconSet":
            this.鳮(SpreadsheetGear.FormatConditionType.IconSets);
            break;

          case "top10":
            this.鳮(SpreadsheetGear.FormatConditionType.Top10);
            break;

          // Unique and duplicate rules share the UniqueValues type. The distinction is stored on
          // the object from 꾚(), and WriteType reads it back from there to choose the type name.
          case "uniqueValues":
            this.鳮(SpreadsheetGear.FormatConditionType.UniqueValues);
            this.꾚().鷝(SpreadsheetGear.DupeUnique.Unique);
            break;

          case "duplicateValues":
            this.鳮(SpreadsheetGear.FormatConditionType.UniqueValues);
            this.꾚().鷝(SpreadsheetGear.DupeUnique.Duplicate);
            break;

          // All four text tests map to TextString. The specific test comes from the operator
          // attribute through ReadOperator into TextOperator2, not from this type name.
          case "containsText":
          case "notContainsText":
          case "beginsWith":
          case "endsWith":
            this.鳮(SpreadsheetGear.FormatConditionType.TextString);
            break;

          case "containsBlanks":
            this.鳮(SpreadsheetGear.FormatConditionType.BlanksCondition);
            break;

          case "notContainsBlanks":
            this.鳮(SpreadsheetGear.FormatConditionType.NoBlanksCondition);
            break;

          case "containsErrors":
            this.鳮(SpreadsheetGear.FormatConditionType.ErrorsCondition);
            break;

          case "notContainsErrors":
            this.鳮(SpreadsheetGear.FormatConditionType.NoErrorsCondition);
            break;

          case "timePeriod":
            this.鳮(SpreadsheetGear.FormatConditionType.TimePeriod);
            break;

          case "aboveAverage":
            this.鳮(SpreadsheetGear.FormatConditionType.AboveAverageCondition);
            break;

          default:
            reader.ꂪ();
            break;
        }
        return result;
      }

      /// <summary>
      /// Sets Operator3 for the comparison names and TextOperator2 for the text names, so one
      /// operator attribute fills whichever field the rule type uses. Unknown text goes to
      /// reader.ꂪ() and leaves both fields as they were.
      /// </summary>
      private void ReadOperator(sg_턶 reader)
      {
        switch (reader.칩())
        {
          case "lessThan":
            this.Operator3 = SpreadsheetGear.FormatConditionOperator.Less;
            break;

          case "lessThanOrEqual":
            this.Operator3 = SpreadsheetGear.FormatConditionOperator.LessEqual;
            break;

          case "equal":
            this.Operator3 = SpreadsheetGear.FormatConditionOperator.Equal;
            break;

          case "notEqual":
            this.Operator3 = SpreadsheetGear.FormatConditionOperator.NotEqual;
            break;

          case "greaterThanOrEqual":
            this.Operator3 = SpreadsheetGear.FormatConditionOperator.GreaterEqual;
            break;

          case "greaterThan":
            this.Operator3 = SpreadsheetGear.FormatConditionOperator.Greater;
            break;

          case "between":
            this.Operator3 = SpreadsheetGear.FormatConditionOperator.Between;
            break;

          case "notBetween":
            this.Operator3 = SpreadsheetGear.FormatConditionOperator.NotBetween;
            break;

          case "containsText":
            this.TextOperator2 = SpreadsheetGear.ContainsOperator.Contains;
            break;

          // The operator name read here is notContains, matching what WriteOperator emits, while
          // the type attribute for the same test is notContainsText.
          case "notContains":
            this.TextOperator2 = SpreadsheetGear.ContainsOperator.DoesNotContain;
            break;

          case "beginsWith":
            this.TextOperator2 = SpreadsheetGear.ContainsOperator.BeginsWith;
            break;

          case "endsWith":
            this.TextOperator2 = SpreadsheetGear.ContainsOperator.EndsWith;
            break;

          default:
            reader.ꂪ();
            break;
        }
      }

      /// <summary>
      /// Maps the timePeriod attribute to TimePeriods. WriteTimePeriod reverses this, but it writes
      /// yesterday for any value outside the nine other cases.
      /// </summary>
      private void ReadTimePeriod(sg_턶 reader)
      {
        switch (reader.칩())
        {
          case "last7Days":
            this.TimePeriod = SpreadsheetGear.TimePeriods.Last7Days;
            break;

          case "lastMonth":
            this.TimePeriod = SpreadsheetGear.TimePeriods.LastMonth;
            break;

          case "lastWeek":
            this.TimePeriod = SpreadsheetGear.TimePeriods.LastWeek;
            break;

          case "nextMonth":
            this.TimePeriod = SpreadsheetGear.TimePeriods.NextMonth;
            break;

          case "nextWeek":
            this.TimePeriod = SpreadsheetGear.TimePeriods.NextWeek;
            break;

          case "thisMonth":
            this.TimePeriod = SpreadsheetGear.TimePeriods.ThisMonth;
            break;

          case "thisWeek":
            this.TimePeriod = SpreadsheetGear.TimePeriods.ThisWeek;
            break;

          case "today":
            this.TimePeriod = SpreadsheetGear.TimePeriods.Today;
            break;

          case "tomorrow":
            this.TimePeriod = SpreadsheetGear.TimePeriods.Tomorrow;
            break;

          case "yesterday":
            this.TimePeriod = SpreadsheetGear.TimePeriods.Yesterday;
            break;

          default:
            reader.ꂪ();
            break;
        }
      }

      /// <summary>
      /// Takes the formula text from reader.꺫() and parses it for the given slot and cell position
      /// through ParseFormula.
      /// </summary>
      private void ReadFormula(sg_턶 reader, int index, int row, int column)
      {
        this.ParseFormula(reader, index, row, column, reader.꺫());
      }

      /// <summary>
      /// Parses text for one of two formula slots relative to row and column, and stores the tokens
      /// with the worksheet's calc engine. index 1 picks Formula12, and every other value, such as
      /// 2, picks Formula22. The rule's conditionType and Operator3 are passed to the parse call,
      /// so the parse sees whatever values they hold when this runs.
      /// </summary>
      internal void ParseFormula(sg_턶 reader, int index, int row, int column, string text)
      {
        sg_呝 worksheet = this.Owner.똣();
        sg_煎 engine = worksheet.GetCalcEngine();
        sg_啌.䯶 formula = index == 1 ? this.Formula12 : this.Formula22;
        formula.鳮(engine, worksheet.mergeCells.鳮(this.conditionType, this.Operator3, text, index, row, column, true, false, reader.ꍷ()));
        formula.鳮().琛(engine);
      }

      /// <summary>
      /// Parses the element text as the second formula through the book's shared esb buffer, which
      /// is overwritten here, and stores the tokens in Formula22. Unlike ParseFormula, no row or
      /// column is passed, and the rule's type and operator take no part.
      /// </summary>
      private void SetSecondFormulaText(sg_턶 reader)
      {
        string text = reader.칩();

        sg_呝 worksheet = this.Owner.똣();
        sg_뎗 book = worksheet.Book;
        sg_煎 engine = worksheet.GetCalcEngine();

        book.esb.ꆙ(text);

        sg_啌.ArgumentInfo tokens = engine.鷝(engine.鳮(ref book.esb, worksheet.Owner));
        this.Formula22.鳮(engine, tokens);
      }

      /// <summary>
      /// Walks the extension list with an ExtensionListReader bound to this reader and this rule,
      /// through the callback given to reader.黌.
      /// </summary>
      private void ReadExtensionList(sg_턶 reader)
      {
        ExtensionListReader listReader = new ExtensionListReader();
        listReader.reader = reader;
        listReader.rule = this;
        listReader.reader.黌(new sg_ャ(listReader.鳮));
      }

      /// <summary>
      /// Writes one cfRule element for this rule; row and column are used only to render formula
      /// text. Attributes go out first: type, dxfId when a Format exists, priority, stopIfTrue only
      /// when true, then operator, timePeriod and text where the type uses them. Formula children,
      /// the data bar extension's output and, when state has the 黌 bit, an extLst linking to the
      /// x14 rule follow.
      /// </summary>
      internal void WriteXml(sg_툥 writer, sg_呝.CellFlags.ConditionalFormat.ElementState state, int row, int column)
      {
        writer.鷝("cfRule");
        this.WriteType(writer);

        if (this.Format != null)
        {
          writer.鳮("dxfId", this.Format.㝬());
        }

        writer.鳮("priority", this.Priority);

        if (this.StopIfTrue2)
        {
          writer.鳮("stopIfTrue", this.StopIfTrue2);
        }

        this.WriteOperator(writer);
        this.WriteTimePeriod(writer);
        this.WriteText(writer);

        // CellValue writes the first formula and adds the second only for Between and NotBetween.
        // The listed types write only the first, and Top10, UniqueValues and AboveAverageCondition
        // write none. WriteFormula also skips any slot whose tokens are null.
        switch (this.conditionType)
        {
          case SpreadsheetGear.FormatConditionType.CellValue:
            this.WriteFormula(writer, this.Formula12, (string)null, "formula", row, column);
            switch (this.Operator3)
            {
              case SpreadsheetGear.FormatConditionOperator.Between:
              case SpreadsheetGear.FormatConditionOperator.NotBetween:
                this.WriteFormula(writer, this.Formula22, (string)null, "formula", row, column);
                break;
            }
            break;

          case SpreadsheetGear.FormatConditionType.Expression:
          case SpreadsheetGear.FormatConditionType.ColorScale:
          case SpreadsheetGear.FormatConditionType.Databar:
          case SpreadsheetGear.FormatConditionType.IconSets:
          case SpreadsheetGear.FormatConditionType.TextString:
          case SpreadsheetGear.FormatConditionType.BlanksCondition:
          case SpreadsheetGear.FormatConditionType.TimePeriod:
          case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
          case SpreadsheetGear.FormatConditionType.ErrorsCondition:
          case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
            this.WriteFormula(writer, this.Formula12, (string)null, "formula", row, column);
            break;
        }
        // When a data bar extension exists, it writes its own content inside cfRule after the
        // formulas.
        if (this.DataBarExtension != null)
        {
          this.DataBarExtension.㨹(writer);
        }

        // The id written here is the same 뉧() value WriteExtensionXml writes as its id, which ties
        // this rule to its x14 counterpart.
        if ((state & sg_呝.CellFlags.ConditionalFormat.ElementState.黌) != 0)
        {
          // Write an x14 extension ...
          writer.鷝("extLst");
          writer.鷝("ext");

          // The x14 prefix is declared on ext so that the x14:id written below resolves to the
          // sg_콘.덖 namespace.
          writer.ꆙ().WriteAttributeString("xmlns", "x14", null, sg_콘.덖);

          writer.鷝("uri", "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}");
          writer.黌("x14", "id", this.뉧());
          writer.ꍷ(); // ext
          writer.ꍷ(); // extLst
        }

        writer.ꍷ();
      }

      /// <summary>
      /// Writes the x14:cfRule counterpart of this rule. When state is exactly 黌 with no other bit,
      /// priority, stopIfTrue, operator and timePeriod are written here; otherwise they are left to
      /// the cfRule that WriteXml emits. The type and id are written in every case, followed by
      /// formula and format content chosen by type.
      /// </summary>
      internal void WriteExtensionXml(sg_툥 writer, sg_呝.CellFlags.ConditionalFormat.ElementState state, int row, int column)
      {
        writer.ꂪ("x14", "cfRule");
        this.WriteType(writer);

        bool isExtensionOnly = state == sg_呝.CellFlags.ConditionalFormat.ElementState.黌;

        if (isExtensionOnly)
        {
          writer.鳮("priority", this.Priority);

          if (this.StopIfTrue2)
          {
            writer.鳮("stopIfTrue", this.StopIfTrue2);
          }

          this.WriteOperator(writer);
          this.WriteTimePeriod(writer);
        }

        writer.鷝("id", this.뉧());
        switch (this.conditionType)
        {
          // Text rules write both formula slots as xm:f, then the format under the x14 prefix;
          // WriteFormula drops any slot whose tokens are null.
          case SpreadsheetGear.FormatConditionType.TextString:
            this.WriteFormula(writer, this.Formula12, "xm", "f", row, column);
            this.WriteFormula(writer, this.Formula22, "xm", "f", row, column);
            if (this.Format != null)
            {
              this.Format.鳮(writer, "x14");
            }
            break;

          case SpreadsheetGear.FormatConditionType.ColorScale:
          case SpreadsheetGear.FormatConditionType.Databar:
          case SpreadsheetGear.FormatConditionType.IconSets:
            // For scale, bar and icon rules, activePresent and the first formula are written only
            // in the extension-only case. activePresent is written when the first slot holds
            // tokens.
            if (isExtensionOnly)
            {
              if (this.Formula12.鳮() != null)
              {
                writer.鳮("activePresent", true);
              }

              this.WriteFormula(writer, this.Formula12, "xm", "f", row, column);
            }

            // For these three types, the extension writes its own x14 content after any formula.
            this.DataBarExtension.㬨(writer);
            break;
        }

        writer.ꍷ(); // x14:cfRule element
      }

      /// <summary>
      /// Chooses the type attribute text from conditionType, the reverse of ReadRuleType. Text
      /// rules take their name from TextOperator2, with Contains and any unlisted value giving
      /// containsText. UniqueValues splits by the value from 꾚().鷝(), and CellValue or any unlisted
      /// type falls to the default cellIs.
      /// </summary>
      private void WriteType(sg_툥 writer)
      {
        string typeName;

        switch (this.conditionType)
        {
          case SpreadsheetGear.FormatConditionType.Expression:
            typeName = "expression";
            break;

          case SpreadsheetGear.FormatConditionType.TextString:
            switch (this.TextOperator2)
            {
              case SpreadsheetGear.ContainsOperator.BeginsWith:
                typeName = "beginsWith";
                break;
              case SpreadsheetGear.ContainsOperator.EndsWith:
                typeName = "endsWith";
                break;
              case SpreadsheetGear.ContainsOperator.DoesNotContain:
                typeName = "notContainsText";
                break;
              default:
                typeName = "containsText";
                break;
            }
            break;

          case SpreadsheetGear.FormatConditionType.ErrorsCondition:
            typeName = "containsErrors";
            break;

          case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
            typeName = "notContainsErrors";
            break;

          case SpreadsheetGear.FormatConditionType.BlanksCondition:
            typeName = "containsBlanks";
            break;

          case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
            typeName = "notContainsBlanks";
            break;

          case SpreadsheetGear.FormatConditionType.TimePeriod:
            typeName = "timePeriod";
            break;

          case SpreadsheetGear.FormatConditionType.AboveAverageCondition:
            typeName = "aboveAverage";
            break;

          case SpreadsheetGear.FormatConditionType.ColorScale:
            typeName = "colorScale";
            break;

          case SpreadsheetGear.FormatConditionType.Databar:
            typeName = "dataBar";
            break;

          case SpreadsheetGear.FormatConditionType.IconSets:
            typeName = "iconSet";
            break;

          case SpreadsheetGear.FormatConditionType.Top10:
            typeName = "top10";
            break;

          case SpreadsheetGear.FormatConditionType.UniqueValues:
            SpreadsheetGear.DupeUnique dupeUnique = this.꾚().鷝();

            if (dupeUnique == SpreadsheetGear.DupeUnique.Duplicate)
              typeName = "duplicateValues";
            else
              typeName = "uniqueValues";
            break;

          default:
            typeName = "cellIs";
            break;
        }

        writer.鷝("type", typeName);
      }

      /// <summary>
      /// Writes the operator attribute only for CellValue and TextString rules; every other type
      /// leaves operatorName null and writes nothing. For CellValue, NotBetween and any unlisted
      /// operator become notBetween. For TextString, Contains and any unlisted value become
      /// containsText.
      /// </summary>
      private void WriteOperator(sg_툥 writer)
      {
        string operatorName = null;

        switch (this.conditionType)
        {
          case SpreadsheetGear.FormatConditionType.CellValue:
            switch (this.Operator3)
            {
              case SpreadsheetGear.FormatConditionOperator.Less:
                operatorName = "lessThan";
                break;
              case SpreadsheetGear.FormatConditionOperator.LessEqual:
                operatorName = "lessThanOrEqual";
                break;
              case SpreadsheetGear.FormatConditionOperator.Equal:
                operatorName = "equal";
                break;
              case SpreadsheetGear.FormatConditionOperator.NotEqual:
                operatorName = "notEqual";
                break;
              case SpreadsheetGear.FormatConditionOperator.GreaterEqual:
                operatorName = "greaterThanOrEqual";
                break;
              case SpreadsheetGear.FormatConditionOperator.Greater:
                operatorName = "greaterThan";
                break;
              case SpreadsheetGear.FormatConditionOperator.Between:
                operatorName = "between";
                break;
              default:
                operatorName = "notBetween";
                break;
            }
            break;

          case SpreadsheetGear.FormatConditionType.TextString:
            switch (this.TextOperator2)
            {
              case SpreadsheetGear.ContainsOperator.BeginsWith:
                operatorName = "beginsWith";
                break;
              case SpreadsheetGear.ContainsOperator.EndsWith:
                operatorName = "endsWith";
                break;
              case SpreadsheetGear.ContainsOperator.DoesNotContain:
                operatorName = "notContains";
                break;
              default:
                operatorName = "containsText";
                break;
            }
            break;
        }

        if (operatorName != null)
        {
          writer.鷝("operator", operatorName);
        }
      }

      /// <summary>
      /// Writes the timePeriod attribute only for TimePeriod rules; Yesterday and any value not
      /// listed become yesterday.
      /// </summary>
      private void WriteTimePeriod(sg_툥 writer)
      {
        string timePeriod = null;

        if (this.conditionType == SpreadsheetGear.FormatConditionType.TimePeriod)
        {
          switch (this.TimePeriod)
          {
            case SpreadsheetGear.TimePeriods.Last7Days:
              timePeriod = "last7Days";
              break;
            case SpreadsheetGear.TimePeriods.LastMonth:
              timePeriod = "lastMonth";
              break;
            case SpreadsheetGear.TimePeriods.LastWeek:
              timePeriod = "lastWeek";
              break;
            case SpreadsheetGear.TimePeriods.NextMonth:
              timePeriod = "nextMonth";
              break;
            case SpreadsheetGear.TimePeriods.NextWeek:
              timePeriod = "nextWeek";
              break;
            case SpreadsheetGear.TimePeriods.ThisMonth:
              timePeriod = "thisMonth";
              break;
            case SpreadsheetGear.TimePeriods.ThisWeek:
              timePeriod = "thisWeek";
              break;
            case SpreadsheetGear.TimePeriods.Today:
              timePeriod = "today";
              break;
            case SpreadsheetGear.TimePeriods.Tomorrow:
              timePeriod = "tomorrow";
              break;
            default:
              timePeriod = "yesterday";
              break;
          }
        }

        if (timePeriod != null)
        {
          writer.鷝("timePeriod", timePeriod);
        }
      }

      /// <summary>
      /// Renders a formula slot as text relative to row and column through this.鳮 and writes it
      /// under prefix and name. The prefix is null for the plain cfRule and xm in the extension. A
      /// slot whose tokens are null writes nothing.
      /// </summary>
      private void WriteFormula(sg_툥 writer, sg_啌.䯶 formula, string prefix, string name, int row, int column)
      {
        sg_啌.ArgumentInfo tokens = formula.鳮();
        if (tokens != null)
        {
          sg_ꝴ text = this.鳮(tokens, row, column, true);
          writer.鳮(prefix, name, ref text);
        }
      }

      /// <summary>
      /// Only TextString rules write the text attribute, taken from 낉().
      /// </summary>
      private void WriteText(sg_툥 writer)
      {
        switch (this.conditionType)
        {
          case SpreadsheetGear.FormatConditionType.TextString:
            sg_ꝴ text = this.낉();
            writer.鳮("text", ref text);
            break;
        }
      }

      /// <summary>
      /// Rebuilds one border edge from packed fields: a 7-bit color index at colorShift and a 4-bit
      /// style at styleShift. Color indexes below 8 or from 64 up become 64. Example: colors 0x0C80
      /// with colorShift 7 gives 25, which is kept, and styles 0x0021 with styleShift 4 gives style
      /// 2.
      /// </summary>
      private static sg_嶳 DecodeBorder(int colors, int colorShift, int styles, int styleShift)
      {
        int colorIndex = (colors >> colorShift) & 0x7F;
        if (colorIndex < 8 || colorIndex >= 64)
        {
          colorIndex = 64;
        }

        return new sg_嶳((sg_峄)((styles >> styleShift) & 0x0F), sg_涒.黌(colorIndex));
      }

      /// <summary>
      /// Compiles tokens through the worksheet's calc engine into compiled and discards the call's
      /// second output. Null tokens give the default value of the compiled type.
      /// </summary>
      private void CompileTokens(out sg_啌.䬇.龻 compiled, sg_啌.ArgumentInfo tokens)
      {
        if (tokens != null)
        {
          sg_啌.䬇.龻 unused;
          this.Owner.똣().GetCalcEngine().鳮(tokens, false, true, out compiled, out unused);
        }
        else
        {
          compiled = default(sg_啌.䬇.龻);
        }
      }

      /// <summary>
      /// Reads a binary conditional-format record in the order WriteBinary writes it: type,
      /// operator, the two token lengths, the flag mask and a two-unit unused gap. A font, border
      /// or interior block follows only when its presence bit is set. Last come the tokens for each
      /// formula whose length is not zero. StopIfTrue2 is set to true for every rule read this way.
      /// </summary>
      private void ReadBinary(sg_姷 reader)
      {
        this.鳮((SpreadsheetGear.FormatConditionType)reader.둅());
        this.Operator3 = (SpreadsheetGear.FormatConditionOperator)reader.둅();
        this.둅();
        this.StopIfTrue2 = true;
        int formula0TokensLength = reader.맟();
        int formula1TokensLength = reader.맟();
        uint formattingFlags = reader.뫎();
        reader.꾚(2);

        // Bit 0x04000000 marks a font block. A cleared modified bit means the value is defined:
        // bit 2 clear applies bold and italic, and bit 128 clear applies strikethrough. Underline
        // counts as defined when its later field reads 0. Bold means a weight of 700 or more, so
        // 400 reads as not bold.
        if ((formattingFlags & 0x04000000) != 0)
        {
          reader.꾚(64);
          reader.렁();
          int fontFlags = reader.렁();
          bool italic = (fontFlags & 0x02) != 0;
          bool strikethrough = (fontFlags & 0x80) != 0;
          bool bold = (reader.뜒() >= 700);

          reader.맟();
          SpreadsheetGear.UnderlineStyle underline = (SpreadsheetGear.UnderlineStyle)(reader.렁() & 3);
          int colorIndex = reader.렁();
          reader.꾚(4);
          int modifiedFlags = reader.렁();
          bool styleDefined = ((modifiedFlags & 2) == 0);
          bool strikethroughDefined = ((modifiedFlags & 128) == 0);
          reader.꾚(4);
          bool underlineDefined = (reader.렁() == 0);
          reader.꾚(16);
          reader.맟();

          sg_琛 font = this.큇();
          if (styleDefined)
          {
            font.ꕕ(bold);
            font.Ꙅ(italic);
            font.ꯞ(true);
            font.곍(true);
          }
          if (strikethroughDefined)
          {
            font.ꤑ(strikethrough);
            font.낉(true);
          }
          if (underlineDefined)
          {
            font.鷝(underline);
            font.노(true);
          }
          // A color of -1 means no font color. Any other index below 8 or above 63 becomes 64,
          // including the 32767 that WriteBinary writes for out-of-range colors.
          if (colorIndex != -1)
          {
            if (colorIndex < 8 || colorIndex > 63)
              colorIndex = 64;

            font.鳮(sg_涒.黌(colorIndex));
            font.궼(true);
          }
        }

        // Bit 0x10000000 marks a border block. An edge is defined when its flag bit is clear:
        // 0x0400 for edge 0, 0x0800 for 1, 0x1000 for 2 and 0x2000 for 3. The first value read
        // holds 4-bit styles at shifts 0, 4, 8 and 12, and the second holds 7-bit colors at shifts
        // 0, 7, 16 and 23, the layout WriteBorder packs.
        if ((formattingFlags & 0x10000000) != 0)
        {
          int rightLeft = reader.맟();
          int topBottom = reader.렁();
          reader.꾚(2);

          sg_庢 border = this.칩();

          if ((formattingFlags & 0x0400) == 0)
          {
            border.鳮(0, DecodeBorder(topBottom, 0, rightLeft, 0));
            border.龻(true);
          }

          if ((formattingFlags & 0x0800) == 0)
          {
            border.鳮(1, DecodeBorder(topBottom, 0x07, rightLeft, 0x04));
            border.ꆙ(true);
          }

          if ((formattingFlags & 0x1000) == 0)
          {
            border.鳮(2, DecodeBorder(topBottom, 0x10, rightLeft, 0x08));
            border.黌(true);
          }

          if ((formattingFlags & 0x2000) == 0)
          {
            border.鳮(3, DecodeBorder(topBottom, 0x17, rightLeft, 0x0C));
            border.ꂪ(true);
          }
        }

        // Bit 0x20000000 marks an interior block. The pattern is the 6 bits at shift 10 of the
        // first value. In the second value, bits 7 to 13 hold the fill color and bits 0 to 6 the
        // pattern color. Each is applied only when its bit is clear: 0x00010000 for pattern,
        // 0x00040000 for color, 0x00020000 for pattern color.
        if ((formattingFlags & 0x20000000) != 0)
        {
          int flags = reader.맟();
          int colors = reader.뜒();

          sg_猬 interior = this.콘();

          if ((formattingFlags & 0x00010000) == 0)
          {
            interior.黌((SpreadsheetGear.Pattern)((flags >> 10) & 63));
            interior.鳮(true);
          }

          if ((formattingFlags & 0x00040000) == 0)
          {
            // Example: colors 0x0540 gives (0x0540 & 0x3F80) >> 7 = 10 for the fill color and 0x40
            // = 64 for the pattern color below. A fill index above 63 becomes 65, while a pattern
            // index above 63 becomes 64.
            int colorIndex = (colors & 0x3F80) >> 7;
            if (colorIndex > 63)
              colorIndex = 65;
            interior.鳮(sg_涒.黌(colorIndex));
            interior.鷝(true);
          }

          if ((formattingFlags & 0x00020000) == 0)
          {
            int patternColorIndex = colors & 0x7F;
            if (patternColorIndex > 63)
              patternColorIndex = 64;
            interior.鷝(sg_涒.黌(patternColorIndex));
            interior.黌(true);
          }
        }

        if (this.Format != null)
        {
          this.첋();
        }

        // Token bytes follow the formatting blocks, so formulas are parsed last, in slot order,
        // each taking its stored length; a length of 0 leaves that slot untouched.
        sg_煎 engine = reader.꾚().erv;
        if (formula0TokensLength != 0)
        {
          this.Formula12.鳮(engine, engine.鳮(formula0TokensLength, reader, (sg_啌.䊠)null, false, false, sg_痹.鷝, reader.궼(), false, true, false, false));
        }
        if (formula1TokensLength != 0)
        {
          this.Formula22.鳮(engine, engine.鳮(formula1TokensLength, reader, (sg_啌.䊠)null, false, false, sg_痹.鷝, reader.궼(), false, true, false, false));
        }
      }

      /// <summary>
      /// Writes this rule as a binary record in the layout ReadBinary reads. Text, blank, error and
      /// time-period rules are recorded as Expression with only their first formula. Top10,
      /// UniqueValues and AboveAverageCondition are also recorded as Expression, using a token list
      /// from DataBarExtension.뉧() that is released with 琛 once compiled. Formatting is then
      /// encoded as a flag mask plus optional font, border and interior blocks, and the compiled
      /// tokens end the record.
      /// </summary>
      private void WriteBinary(sg_姷 writer)
      {
        sg_呝 worksheet = this.Owner.똣();
        sg_卮 context = worksheet.Owner;

        writer.鳮(sg_姷.RecordType.곍);

        SpreadsheetGear.FormatConditionType fct = this.conditionType;
        sg_啌.ArgumentInfo exp1Token = this.Formula12.鳮();
        sg_啌.ArgumentInfo exp2Tokens = this.Formula22.鳮();
        bool releaseExp1Token = false;

        // fct and both token lists start as the rule's own and are replaced only for the types
        // listed here.
        switch (this.conditionType)
        {
          case SpreadsheetGear.FormatConditionType.TextString:
          case SpreadsheetGear.FormatConditionType.BlanksCondition:
          case SpreadsheetGear.FormatConditionType.TimePeriod:
          case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
          case SpreadsheetGear.FormatConditionType.ErrorsCondition:
          case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
            fct = SpreadsheetGear.FormatConditionType.Expression;
            exp2Tokens = null;
            break;

          case SpreadsheetGear.FormatConditionType.Top10:
          case SpreadsheetGear.FormatConditionType.UniqueValues:
          case SpreadsheetGear.FormatConditionType.AboveAverageCondition:
            fct = SpreadsheetGear.FormatConditionType.Expression;
            exp1Token = this.DataBarExtension.뉧();
            releaseExp1Token = true;
            break;
        }

        writer.노((int)fct);
        writer.노((int)this.Operator3);

        sg_啌.䬇.龻 compiledTokens;
        // The first formula is compiled and copied into exp1TokensBytes before the second
        // CompileTokens call reassigns compiledTokens. Both lengths must be written before either
        // set of bytes.
        this.CompileTokens(out compiledTokens, exp1Token);

        if (releaseExp1Token)
        {
          exp1Token.琛(worksheet.GetCalcEngine());
        }

        byte[] exp1TokensBytes = new byte[compiledTokens.鷝()];
        if (exp1TokensBytes.Length != 0)
        {
          ArrayUtil.鳮(compiledTokens.鳮(), exp1TokensBytes, compiledTokens.鷝());
        }

        this.CompileTokens(out compiledTokens, exp2Tokens);

        // Both token lengths precede the flags and formatting blocks, and the bytes themselves go
        // at the end of the record, where ReadBinary reads them.
        writer.딴(exp1TokensBytes.Length);
        writer.딴(compiledTokens.鷝());

        // Start by assuming all flags are set, and turn off bits which don't apply.
        uint formattingFlags = 0x803FFFFF;

        sg_琛 font = this.웱();
        // A font block is written only when the font exists and its 뫎() value is nonzero; the
        // interior and border blocks below follow the same test with their own counts.
        bool hasFont = (font != null && font.뫎() != 0);
        if (hasFont)
        {
          formattingFlags |= 0x04000000;
        }

        sg_猬 interior = this.옂();
        bool hasInterior = (interior != null && interior.ꑦ() != 0);
        bool isGradient = false;
        if (hasInterior)
        {
          formattingFlags |= 0x20000000;

          bool patternDefined;
          bool colorDefined;
          bool patternColorDefined;
          SpreadsheetGear.Pattern pattern = interior.ꆙ();
          // Gradient patterns are not written as such. All three interior items count as defined,
          // and the block below writes Solid with the color from interior.ꂪ().Ꙅ().
          if (pattern == SpreadsheetGear.Pattern.LinearGradient || pattern == SpreadsheetGear.Pattern.RectangularGradient)
          {
            patternDefined = colorDefined = patternColorDefined = isGradient = true;
          }
          else
          {
            patternDefined = interior.ꤑ();
            colorDefined = interior.ꨀ();
            patternColorDefined = interior.eey();
          }

          // Clearing a bit marks the item as defined, the opposite sense of the presence bits:
          // 0x00010000 for pattern, 0x00040000 for color, 0x00020000 for pattern color, as
          // ReadBinary tests them.
          if (patternDefined)
            formattingFlags &= 0xFFFEFFFF;
          if (colorDefined)
            formattingFlags &= 0xFFFBFFFF;
          if (patternColorDefined)
            formattingFlags &= 0xFFFDFFFF;
        }

        sg_庢 border = this.즾();
        bool hasBorder = (border != null && border.ꠢ() != 0);
        // Example: with only edge 0 defined, 0x803FFFFF | 0x10000000 = 0x903FFFFF, then &
        // 0xFFFFFBFF gives 0x903FFBFF.
        if (hasBorder)
        {
          formattingFlags |= 0x10000000;

          if (border.ꨀ()) formattingFlags &= 0xFFFFFBFF; // 0x0400
          if (border.궼()) formattingFlags &= 0xFFFFF7FF; // 0x0800
          if (border.ꤑ()) formattingFlags &= 0xFFFFEFFF; // 0x1000
          if (border.dsu()) formattingFlags &= 0xFFFFDFFF; // 0x2000
        }

        // A mask with no presence bit added and nothing cleared is written as 0 rather than the
        // starting value.
        if (formattingFlags == 0x803FFFFF)
        {
          formattingFlags = 0;
        }

        ((sg_夈)writer).鷝(formattingFlags);

        writer.똣(2); // Unused buffer.

        if (hasFont)
        {
          // Font
          writer.똣(64);
          // The first field is the value from 꾚() when 뽹() is true, otherwise -1. Flags use 0x02
          // and 0x80, the bits ReadBinary reads as italic and strikethrough. The weight is 700 or
          // 400 by ega(), or -1 when 뮽() is false.
          writer.덖(font.뽹() ? font.꾚() : -1);
          int fontFlags = 0;
          if (font.낉()) fontFlags = 0x02;
          if (font.딴()) fontFlags |= 0x80;
          writer.덖(fontFlags);

          writer.뉧(font.뮽() ? (font.ega() ? 700 : 400) : -1);

          writer.딴(0xFFFF);

          if (font.쉆())
          {
            fontFlags = (int)font.렁();
          }
          else
          {
            fontFlags = 0xFF;
          }
          writer.덖(fontFlags);

          int colorIndex = -1;
          if (font.뺊())
          {
            colorIndex = font.덖().ꂪ(context, true);
            // A font color index outside 8 to 63 is written as 32767, which ReadBinary maps back
            // to 64. -1 stays when 뺊() is false, and ReadBinary reads it as no color.
            if (colorIndex < 8 || colorIndex > 63)
            {
              colorIndex = 32767;
            }
          }
          writer.덖(colorIndex);

          writer.똣(4);

          // The mask starts as all ones and clears bits for each defined part. ReadBinary treats
          // bit 2 clear as style defined and bit 128 clear as strikethrough defined. Example: with
          // only 셗() true, the mask is 0xFFFFFF7F.
          uint modifiedFlags = uint.MaxValue;
          if (font.벬()) modifiedFlags &= 0xFFFFFFFC;
          if (font.쉆()) modifiedFlags &= 0xFFFFFFFB;
          if (font.셗()) modifiedFlags &= 0xFFFFFF7F;
          ((sg_夈)writer).鷝(modifiedFlags);

          writer.덖(1);

          writer.덖(font.쉆() ? 0 : 1);
          writer.덖(font.벬() ? 0 : 1);
          writer.덖(1);

          writer.똣(8);

          writer.뉧(1);
        }

        if (hasBorder)
        {
          // Border
          int styles = 0;
          int colors = 0;
          // Edges 0 to 3 pack styles at shifts 0, 4, 8 and 12 and colors at 0, 7, 16 and 23;
          // undefined edges leave their bits zero.
          this.WriteBorder(border, ref styles, 0, ref colors, 0, 0, border.ꨀ());
          this.WriteBorder(border, ref styles, 4, ref colors, 7, 1, border.궼());
          this.WriteBorder(border, ref styles, 8, ref colors, 16, 2, border.ꤑ());
          this.WriteBorder(border, ref styles, 12, ref colors, 23, 3, border.dsu());
          writer.딴(styles);
          writer.덖(colors);
          writer.똣(2); // Unused buffer.
        }

        if (hasInterior)
        {
          SpreadsheetGear.Pattern pattern = interior.ꆙ();
          // The defaults are 65 for the fill color and 64 for the pattern color. Each is replaced
          // only by a defined color whose index passes the sg_鱀.龻 test.
          int colorIndex = 65;
          int patternColorIndex = 64;

          // Fill Pattern
          if (isGradient)
          {
            pattern = SpreadsheetGear.Pattern.Solid;
            colorIndex = interior.ꂪ().Ꙅ();
          }
          else
          {
            if (interior.ꨀ())
            {
              int index = interior.ꊈ().ꂪ(context, false);
              if (sg_鱀.龻(index))
                colorIndex = index;
            }
            if (interior.eey())
            {
              int index = interior.ꍷ().ꂪ(context, true);
              if (sg_鱀.龻(index))
                patternColorIndex = index;
            }
          }

          // The pattern goes at shift 10 only when interior.ꤑ() is true. The colors pack as
          // patternColor | color << 7. Example: color 10 and pattern color 64 give 64 | 1280 =
          // 1344 (0x540), which ReadBinary splits back into 10 and 64.
          writer.딴(interior.ꤑ() ? ((int)pattern << 10) : 0);
          writer.딴(patternColorIndex | (colorIndex << 7));
        }

        // The first formula's saved bytes are written first, then the second formula's bytes
        // directly from compiledTokens, which still holds the second compile.
        writer.鳮(exp1TokensBytes);
        if (compiledTokens.鷝() != 0)
        {
          writer.鷝(compiledTokens.鳮(), 0, compiledTokens.鷝());
        }

        writer.Ꙅ();
      }

      /// <summary>
      /// Adds one edge's style into styles at styleShift and its color index into colors at
      /// colorShift, and does nothing when the edge is not defined. Example: edge 1 with style 2
      /// and color 12 adds 2 &lt;&lt; 4 = 0x20 to styles and 12 &lt;&lt; 7 = 0x600 to colors.
      /// </summary>
      private void WriteBorder(sg_庢 border, ref int styles, int styleShift, ref int colors, int colorShift, int index, bool defined)
      {
        if (defined)
        {
          sg_嶳 edge = border.鳮(index);
          styles = styles | (((int)edge.鳮()) << styleShift);
          int colorIndex = edge.鷝().ꂪ(this.Owner.똣().Owner, true);
          colors = colors | (colorIndex << colorShift);
        }
      }

      /// <summary>
      /// Sets both formula slots to null through the calc engine. It then lets Format and
      /// DataBarExtension run their release calls before dropping the references, so WriteXml
      /// afterwards writes no dxfId and no extension output.
      /// </summary>
      internal void Clear()
      {
        sg_煎 engine = this.Owner.똣().GetCalcEngine();
        this.Formula12.鳮(engine, (sg_啌.ArgumentInfo)null);
        this.Formula22.鳮(engine, (sg_啌.ArgumentInfo)null);
        if (this.Format != null)
        {
          this.Format.䃂();
          this.Format = null;
        }
        if (this.DataBarExtension != null)
        {
          this.DataBarExtension.㥊();
          this.DataBarExtension = null;
        }
      }

      /// <summary>
      /// Returns the object from Owner.똣(), typed as the worksheet class. The helpers in this class
      /// reach the worksheet and its calc engine through the same Owner.똣() call.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal sg_呝 GetWorksheet()
      {
        return this.Owner.똣();
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal sg_卮 GetOwner()
      {
        return this.GetWorksheet().Owner;
      }

      /// <summary>
      /// Returns the edge's color when a border object exists and its defined mask from ꜳ()
      /// includes mask; otherwise returns sg_涒.dwh. The getters read through 즾() and check it for
      /// null, while the setters use 칩().
      /// </summary>
      private sg_涒 GetBorderColor(sg_庢.yq mask, int index)
      {
        sg_庢 border = this.즾();
        if (border != null && (border.ꜳ() & mask) != 0)
        {
          return border.鳮(index).鷝();
        }
        return sg_涒.dwh;
      }

      /// <summary>
      /// Replaces an edge's color and keeps its style when the edge is already defined; a missing
      /// or zero style becomes sg_峄.鷝. The mask is then added to the defined set, so GetBorderColor
      /// returns the new color. Example: on an undefined edge, the result is style sg_峄.鷝 with the
      /// given color.
      /// </summary>
      private void SetBorderColor(sg_庢.yq mask, int index, sg_涒 color)
      {
        sg_庢 border = this.칩();
        sg_峄 style = sg_峄.鷝;
        sg_庢.yq defined = border.ꜳ();
        if ((defined & mask) != 0)
        {
          style = border.鳮(index).鳮();
          if (style == 0)
            style = sg_峄.鷝;
        }
        border.鳮(index, new sg_嶳(style, color));
        border.鳮(defined | mask);
      }

      /// <summary>
      /// Returns the edge's style when the edge is defined, otherwise sg_峄.鳮.
      /// </summary>
      private sg_峄 GetBorderStyle(sg_庢.yq mask, int index)
      {
        sg_庢 border = this.즾();
        if (border != null && (border.ꜳ() & mask) != 0)
        {
          return border.鳮(index).鳮();
        }
        return sg_峄.鳮;
      }

      /// <summary>
      /// Sets an edge's style and keeps its color when the edge is already defined, otherwise
      /// pairing the style with sg_涒.dwj, then marks the edge defined.
      /// </summary>
      private void SetBorderStyle(sg_庢.yq mask, int index, sg_峄 style)
      {
        sg_庢 border = this.칩();
        sg_涒 color = sg_涒.dwj;

        sg_庢.yq defined = border.ꜳ();
        if ((defined & mask) != 0)
        {
          color = border.鳮(index).鷝();
        }
        border.鳮(index, new sg_嶳(style, color));
        border.鳮(defined | mask);
      }

      /// <summary>
      /// Left is edge 0, tested through ꨀ(), the same test WriteBinary uses for edge 0; right and
      /// top below use edges 1 and 2.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal bool HasLeftBorder()
      {
        sg_庢 border = this.즾();
        return border != null && border.ꨀ();
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal sg_涒 GetLeftBorderColor()
      {
        return this.GetBorderColor(sg_庢.yq.虩, 0);
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal void SetLeftBorderColor(sg_涒 color)
      {
        this.SetBorderColor(sg_庢.yq.虩, 0, color);
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal sg_峄 GetLeftBorderStyle()
      {
        return this.GetBorderStyle(sg_庢.yq.虩, 0);
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal void SetLeftBorderStyle(sg_峄 style)
      {
        this.SetBorderStyle(sg_庢.yq.虩, 0, style);
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal bool HasRightBorder()
      {
        sg_庢 border = this.즾();
        return border != null && border.궼();
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal sg_涒 GetRightBorderColor()
      {
        return this.GetBorderColor(sg_庢.yq.鷗緁疕蠦儊泌賧軟, 1);
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal void SetRightBorderColor(sg_涒 color)
      {
        this.SetBorderColor(sg_庢.yq.鷗緁疕蠦儊泌賧軟, 1, color);
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal sg_峄 GetRightBorderStyle()
      {
        return this.GetBorderStyle(sg_庢.yq.鷗緁疕蠦儊泌賧軟, 1);
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal void SetRightBorderStyle(sg_峄 style)
      {
        this.SetBorderStyle(sg_庢.yq.鷗緁疕蠦儊泌賧軟, 1, style);
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal bool HasTopBorder()
      {
        sg_庢 border = this.즾();
        return border != null && border.ꤑ();
      }

      /// <summary>
      /// Top uses edge 2 and mask 鱀赁, the edge whose binary defined bit is 0x1000.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal sg_涒 GetTopBorderColor()
      {
        return this.GetBorderColor(sg_庢.yq.鱀赁, 2);
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal void SetTopBorderColor(sg_涒 color)
      {
        this.SetBorderColor(sg_庢.yq.鱀赁, 2, color);
      }
    }
  }
}
