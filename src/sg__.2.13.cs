/*
 * Models one data-validation rule for the worksheet held in cuw: its type, alert style and
 * operator, two formulas held in cut and cuu, four message strings, and the cell ranges in cuv.
 * Most methods that change ranges or settings end by calling 쿛, which matters only for list rules.
 * Rules are loaded from a binary record or through an XML reader, and saved as a dataValidation
 * XML element using paired enum/string maps. Checking a cell value (611) dispatches on the type,
 * builds and caches list entries (704), tests list membership (874) and evaluates bound formulas
 * (935). Formula adjustment (140) can split the rule into per-block copies that are handed to the
 * ox in cuw.chs, after a pre-change copy is saved through 텩.
 */
using System;
using System.Collections.Generic;

internal partial class sg_杹 : sg_熔, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_钏, SpreadsheetGear.ITab, sg_裦<sg_杹>
{
  internal partial class ox
  {
    internal partial class oy
    {
      internal void 쐲(sg_杹.pm A_0)
      {
        // Adds the given area to the covered ranges, then lets 쿛 react if this is a list rule.
        this.cuv.쐲(A_0);
        this.쿛();
      }

      internal void 쐲(sg_杹.ox.oy A_0)
      {
        // Merges another rule's ranges into this one. Its settings and formulas are left
        // untouched.
        this.cuv.쐲(A_0.cuv);
        this.쿛();
      }

      internal void 켔()
      {
        // Passes true only when the rule is a list whose formula1 is a literal list (sg_桀.橝). A
        // list that refers to cells or is computed by a formula gives false.
        this.읎(this.첿() == SpreadsheetGear.ValidationType.List && this.cut.쐲() is sg_桀.橝);
      }

      internal void 쿛()
      {
        // Every range or formula change funnels through here, so list rules always trigger cuw.즣()
        // and other types never do.
        if (this.첿() != SpreadsheetGear.ValidationType.List)
          return;
        this.cuw.즣();
      }

      internal void 쓹(int A_0, int A_1, int A_2, int A_3)
      {
        // The cuv methods take column before row, so each row/column pair is swapped. Callers such
        // as 191 pass (row, column, lastRow, lastColumn).
        this.cuv.욇(A_1, A_0, A_3, A_2);
        this.쿛();
      }

      internal void 쐲(bh A_0)
      {
        this.cuv.죜(A_0);
        this.쿛();
      }

      internal bool 쓹(sg_杹.pm A_0)
      {
        return this.cuv.엀(A_0);
      }

      internal bool 쐲(sg_ꣅ A_0)
      {
        return this.cuv.엀(A_0);
      }

      internal bool 엀(int A_0, int A_1)
      {
        // Same swap as above: the caller's (row, column) reaches cuv as (column, row).
        return this.cuv.쐲(A_1, A_0);
      }

      /// <summary>
      /// Copies all settings and both formulas from A_1. When A_0 is given, each formula is first
      /// rewritten through A_0 and A_0.엀().핌() runs after each rewrite. Ranges are merged only when
      /// A_2 is true.
      /// </summary>
      internal void 쐲(sg_桀.嬉 A_0, sg_杹.ox.oy A_1, bool A_2)
      {
        this.cuo = A_1.cuo;
        this.cup = A_1.cup;
        this.cuq = A_1.cuq;
        this.cur = A_1.cur;
        this.cus = A_1.cus;
        sg_羒 sgFormats = this.cuw.䋰();
        sg_桀.ur formulaExpr1 = A_1.cut.쐲();
        if (formulaExpr1 != null)
        {
          if (A_0 != null)
          {
            this.cut.쐲(sgFormats, A_0.쐲(formulaExpr1, 0, 0, 0, 0, sg_荵.쓹, this.cuw, false));
            A_0.엀().핌();
          }
          else
            this.cut.쐲(sgFormats, formulaExpr1);
        }
        sg_桀.ur formulaExpr2 = A_1.cuu.쐲();
        if (formulaExpr2 != null)
        {
          if (A_0 != null)
          {
            this.cuu.쐲(sgFormats, A_0.쐲(formulaExpr2, 0, 0, 0, 0, sg_荵.쓹, this.cuw, false));
            A_0.엀().핌();
          }
          else
            this.cuu.쐲(sgFormats, formulaExpr2);
        }
        // Without A_2 the ranges are kept as they were, which lets a caller copy settings onto a
        // rule that already has its own area.
        if (A_2)
          this.cuv.쓹(A_1.cuv);
        this.쿛();
      }

      internal sg_杹.ox.oy 킢()
      {
        // Copies everything except cuv, so the clone starts with whatever ranges the constructor
        // gives it. Callers add ranges afterwards, as 206 and 604 do.
        sg_杹.ox.oy oyVar = new sg_杹.ox.oy(this.cuw)
        {
          cuo = this.cuo,
          cup = this.cup,
          cuq = this.cuq,
          cur = this.cur,
          cus = this.cus
        };
        sg_羒 sgFormats = this.cuw.䋰();
        oyVar.cut.쐲(sgFormats, this.cut.쐲());
        oyVar.cuu.쐲(sgFormats, this.cuu.쐲());
        oyVar.쿛();
        return oyVar;
      }

      internal void 쐲(sg_杹.ox.oy A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6, int A_7, int A_8)
      {
        // Coordinates are swapped pairwise into column-first order. The two constants are the same
        // bounds used for the working range sets in 140.
        this.cuv.쐲(A_0.cuv, A_2, A_1, A_4, A_3, A_6, A_5, A_8, A_7, 16383, 1048575);
        this.쿛();
      }

      internal void 쐲(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
      {
        this.cuv = this.cuv.쐲(A_0, A_1, A_2, A_3, A_4, A_5);
        this.쿛();
      }

      internal bool 쓹(sg_杹.ox.oy A_0)
      {
        // Formulas are compared by reference, not by content, so two equal-looking formula objects
        // count as different. The ranges are not compared.
        if (this.cuo == A_0.cuo && (object) this.cut.쐲() == (object) A_0.cut.쐲() && (object) this.cuu.쐲() == (object) A_0.cuu.쐲() && (this.cur.Equals(A_0.cur) && this.cup.Equals(A_0.cup) && this.cus.Equals(A_0.cus)))
          return this.cuq.Equals(A_0.cuq);
        return false;
      }

      internal bool 쐲(SpreadsheetGear.ValidationType A_0, SpreadsheetGear.ValidationAlertStyle A_1, SpreadsheetGear.ValidationOperator A_2, sg_桀.ur A_3, sg_桀.ur A_4)
      {
        // Formulas again match only by reference identity.
        if (this.첿() == A_0 && this.쐲() == A_1 && this.즣() == A_2 && (object) this.cut.쐲() == (object) A_3)
          return (object) this.cuu.쐲() == (object) A_4;
        return false;
      }

      /// <summary>
      /// Rewrites both formulas through A_0. If neither formula reports ᝨ(), the whole rule is
      /// adjusted once. Otherwise each block of A_0.dja rows in each column of each range is
      /// adjusted separately. A block whose formulas change is split off into a clone that is
      /// registered with cuw.chs. Finally, the ranges that were visited are passed to A_1.죜.
      /// </summary>
      internal void 쐲(sg_桀.婂 A_0, ref bh A_1)
      {
        sg_桀.ur formulaExpr1 = this.cut.쐲();
        sg_桀.ur formulaExpr2 = this.cuu.쐲();
        sg_羒 sgFormats = this.cuw.䋰();
        // This is the fast path, taken when neither formula needs position-dependent rewriting.
        if (formulaExpr1 == null || !formulaExpr1.ᝨ())
        {
          if (formulaExpr2 == null || !formulaExpr2.ᝨ())
          {
            sg_桀.ur obj1 = this.쐲(formulaExpr1, A_0);
            sg_桀.ur obj2 = this.쐲(formulaExpr2, A_0);
            // If both rewrites returned the same objects, nothing changes and no copy is saved.
            if ((object) formulaExpr1 == (object) obj1 && (object) formulaExpr2 == (object) obj2)
              return;
            // The pre-change copy must be taken before cut and cuu are overwritten.
            this.텩();
            this.cut.쐲(sgFormats, obj1);
            this.cuu.쐲(sgFormats, obj2);
            return;
          }
        }
        // Works on a copy of the ranges, so the splitting below can change cuv without disturbing
        // the iteration.
        bh bhVar = new bh(16383, 1048575);
        bhVar.쓹(this.cuv);
        bool flag = false;
        // With no A_1, a new set spanning 0,0 to 16383,1048575 is created and returned through the
        // ref parameter. Otherwise the working copy is combined with A_1 by 읎 before iterating.
        if (A_1 == null)
        {
          A_1 = new bh(16383, 1048575);
          A_1.쐲(0, 0, 16383, 1048575);
        }
        else
          bhVar.읎(A_1);
        bh.bi biVar = new bh.bi(bhVar);
        sg_杹.ox oxVar = this.cuw.chs;
        while (biVar.쐲())
        {
          sg_ꣅ obj;
          biVar.쐲(out obj);
          for (int column = obj.욇(); column <= obj.읎(); ++column)
          {
            // Rows advance in steps of A_0.dja. For example, a range over rows 10..19 with dja 5
            // visits row 10 and row 15.
            for (int row = obj.첿(); row <= obj.춆(); row += A_0.dja)
            {
              // Formula1 gets the count of rows left in the range (10 and then 5 in the example
              // above), while formula2 always gets dja.
              sg_桀.ur formulaExpr3 = this.쐲(formulaExpr1, row, column, obj.춆() - row + 1, A_0);
              sg_桀.ur formulaExpr4 = this.쐲(formulaExpr2, row, column, A_0.dja, A_0);
              if ((object) formulaExpr3 != (object) formulaExpr1 || (object) formulaExpr4 != (object) formulaExpr2)
              {
                // The flag ensures the original rule is saved at most once, however many blocks
                // split off.
                if (!flag)
                {
                  this.텩();
                  flag = true;
                }
                sg_杹.ox.oy oyVar = this.킢();
                oyVar.cut.쐲(sgFormats, formulaExpr3);
                oyVar.cuu.쐲(sgFormats, formulaExpr4);
                // The block's area goes to cuv.욇 through 쓹, and the clone carrying the rewritten
                // formulas is given to the ox for the same block.
                this.쓹(row, column, row + A_0.dja - 1, column);
                oxVar.쐲(oyVar, row, column, A_0.dja);
              }
            }
          }
        }
        // Runs on both paths through the loop, so A_1 always receives the visited ranges.
        A_1.죜(bhVar);
      }

      internal void 텩()
      {
        // Nothing is saved when ckj.fcg() returns null.
        sg_杹.pm.qg fcgBackup = this.cuw.ckj.fcg();
        if (fcgBackup == null)
          return;
        // 킢 copies only settings and formulas. 쐲(this) then adds this rule's ranges, so the saved
        // copy is complete.
        sg_杹.ox.oy oyVar = this.킢();
        oyVar.쐲(this);
        fcgBackup.쐲(oyVar);
      }

      internal sg_桀.ur 쐲(sg_桀.ur A_0, sg_桀.婂 A_1)
      {
        // A null formula stays null. Otherwise it is rewritten with position 0,0, height 1 and the
        // false flag, as a whole-rule rewrite.
        if (A_0 != null)
          A_0 = A_1.珩(this.cuw, 0, 0, 1, false, sg_荵.쓹, A_0);
        return A_0;
      }

      internal sg_桀.ur 쐲(
        sg_桀.ur A_0,
        int A_1,
        int A_2,
        int A_3,
        sg_桀.婂 A_4)
      {
        // Position-specific rewrite: A_1/A_2 give the block's row and column, A_3 its height, and
        // the true flag marks a per-block rewrite.
        if (A_0 != null)
          A_0 = A_4.珩(this.cuw, A_1, A_2, A_3, true, sg_荵.쓹, A_0);
        return A_0;
      }

      /// <summary>
      /// Renders a formula as text. A_4 true gives the XML form (A1 style, comma separators, no
      /// leading '='). A_4 false gives the display form, using A_0's separator and the context's
      /// reference style. Literal lists and numbers are written directly, and anything else is
      /// rendered as a formula relative to row A_2 and column A_3.
      /// </summary>
      internal string 쐲(sg_ꃿ A_0, sg_桀.ur A_1, int A_2, int A_3, bool A_4)
      {
        sg_뛃 cukContext = this.cuw.ckj;
        // The shared buffer ckj.fag is cleared first. The result is copied out as a string at the
        // end, so the buffer can be reused by the next call.
        cukContext.fag.정(0);
        if (A_1 != null)
        {
          SpreadsheetGear.ValidationType validationType = this.첿();
          switch (A_1.ᠯ())
          {
            case sg_桀.徳.쓹.혓:
              // In XML form, literal list and custom text is wrapped in quotes.
              bool flag1 = (validationType == SpreadsheetGear.ValidationType.List || validationType == SpreadsheetGear.ValidationType.Custom) & A_4;
              if (flag1)
                cukContext.fag.욇('"');
              sg_겨 sgStrRefList = ((sg_桀.橝) A_1).엀();
              cukContext.fag.쓹(ref sgStrRefList);
              if (validationType == SpreadsheetGear.ValidationType.List)
              {
                // Entries in a literal list are separated by '\0'. The loop starts at index 1, so
                // the first character is never rewritten.
                for (int index = 1; index < cukContext.fag.즣(); ++index)
                {
                  switch (cukContext.fag.읎(index))
                  {
                    case char.MinValue:
                      // The separator becomes ',' in XML form, or A_0.욇() for display.
                      cukContext.fag.쐲(index, A_4 ? ',' : A_0.욇());
                      continue;
                    case '"':
                      // After a quote, the next position and '"' go to fag.쓹, and the extra step
                      // keeps the loop from examining that position again.
                      ++index;
                      cukContext.fag.쓹(index, '"');
                      continue;
                    default:
                      continue;
                  }
                }
              }
              if (flag1)
                cukContext.fag.욇('"');
              // Clearing A_1 stops the generic formula rendering at 292 from running on top of the
              // text already written.
              A_1 = (sg_桀.ur) null;
              break;
            case sg_桀.徳.쓹.붨:
            case sg_桀.徳.쓹.붩:
              double num = A_1.謻(ref cukContext.fab.efx().ehj);
              // For display only, Date and Time rules return a formatted value at once, using the
              // built-in format numbers 14 and 19 from ckl.ᭋ().
              if (!A_4)
              {
                switch (validationType)
                {
                  case SpreadsheetGear.ValidationType.Date:
                    sg_겨 sgStr1;
                    this.cuw.쐲(this.cuw.ckl.ᭋ().쓹(14), num, out sgStr1);
                    return sgStr1.ToString();
                  case SpreadsheetGear.ValidationType.Time:
                    sg_겨 sgStr2;
                    this.cuw.쐲(this.cuw.ckl.ᭋ().쓹(19), num, out sgStr2);
                    return sgStr2.ToString();
                }
              }
              // Other numeric types, and all numbers in XML form, are written as plain numbers
              // using A_0.
              cukContext.fag.쐲(num, A_0);
              A_1 = (sg_桀.ur) null;
              break;
            default:
              // Display form prefixes real formulas with '='. XML form omits it.
              if (!A_4)
                cukContext.fag.욇('=');
              break;
          }
        }
        if (A_1 != null)
        {
          SpreadsheetGear.ReferenceStyle referenceStyle;
          if (A_4)
            referenceStyle = SpreadsheetGear.ReferenceStyle.A1;
          else
            referenceStyle = cukContext.훚();
          cukContext.fab.쐲(ref cukContext.fab.efx().ehj, this.cuw, A_2, A_3, A_1, referenceStyle, ref cukContext.fag);
        }
        // An empty buffer gives the empty string.
        if (cukContext.fag.즣() != 0)
          return cukContext.fag.ToString();
        return "";
      }

      internal void 쓹(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
      {
        // Replaces cuv with the result of cuv.쓹 applied to the six values, then refreshes as
        // usual.
        this.cuv = this.cuv.쓹(A_0, A_1, A_2, A_3, A_4, A_5);
        this.쿛();
      }

      /// <summary>
      /// Returns false as soon as a range overlapping A_0 fails cuw.쐲(range, this). It returns true
      /// when all overlapping ranges pass, and also when none overlap.
      /// </summary>
      internal bool 쓹(sg_ꣅ A_0)
      {
        bh.bi biVar = new bh.bi(this.cuv);
        while (biVar.쐲())
        {
          sg_ꣅ obj;
          biVar.쐲(out obj);
          if (obj.욇(A_0) && !this.cuw.쐲(obj, this))
            return false;
        }
        return true;
      }

      internal bool 엀(int A_0, int A_1, int A_2, int A_3)
      {
        // Row/column pairs are swapped into cuv's column-first order.
        return this.cuv.엀(A_1, A_0, A_3, A_2);
      }

      internal bool 엀(sg_杹.pm A_0)
      {
        return this.cuv.읎(A_0);
      }

      internal bool 엀(sg_ꣅ A_0)
      {
        return this.cuv.욇(A_0);
      }

      internal bool 욇(sg_杹.pm A_0)
      {
        return this.cuv.욇(A_0);
      }

      /// <summary>
      /// Replaces type, style, operator and both formulas. 쿛 runs both before and after, so it
      /// fires if either the old or the new type is List.
      /// </summary>
      internal void 쓹(
        SpreadsheetGear.ValidationType A_0,
        SpreadsheetGear.ValidationAlertStyle A_1,
        SpreadsheetGear.ValidationOperator A_2,
        sg_桀.ur A_3,
        sg_桀.ur A_4)
      {
        this.쿛();
        this.쓹(A_0);
        this.쓹(A_1);
        this.쓹(A_2);
        sg_羒 sgFormats = this.cuw.䋰();
        this.cut.쐲(sgFormats, A_3);
        this.cuu.쐲(sgFormats, A_4);
        // The flag from 켔 must be recomputed because formula1 may have changed between literal and
        // non-literal.
        this.켔();
        this.쿛();
      }

      /// <summary>
      /// Loads the rule from a binary record. After cuo and the four strings, it reads formula
      /// lengths at offsets worked out from the lengths before them, then parses formula1 and
      /// formula2, then reads the range list.
      /// </summary>
      internal void 쐲(sg_氣 A_0)
      {
        this.cuo = A_0.ᰒ();
        this.쐲(A_0, ref this.cup);
        this.쐲(A_0, ref this.cuq);
        this.쐲(A_0, ref this.cur);
        this.쐲(A_0, ref this.cus);
        sg_歜 sgBuf = (sg_歜) A_0;
        int num1 = A_0.툰(0);
        // Each offset builds on the earlier lengths. For example, num1=10 and num2=6 put num2's
        // field at 14, num3 at 26 and num4 at 32.
        int num2 = A_0.툰(2 + num1 + 2);
        int num3 = A_0.툰(4 + num1 + 4 + num2 + 2);
        int num4 = A_0.툰(4 + num1 + 4 + num2 + 2 + 2 + 2);
        // The two later values go to the record buffer before either formula is parsed.
        sgBuf.쐲(num3, num4);
        A_0.펾(4);
        sg_羒 fab = A_0.펾().fab;
        // A zero length means the formula is absent and that holder is left unchanged.
        if (num1 != 0)
          this.cut.쐲(fab, fab.쐲(num1, A_0, (sg_桀.墴) null, false, false, sg_荵.쓹, A_0.툰(), false, true, false, false));
        A_0.펾(4);
        if (num2 != 0)
          this.cuu.쐲(fab, fab.쐲(num2, A_0, (sg_桀.墴) null, false, false, sg_荵.쓹, A_0.툰(), false, true, false, false));
        int num5 = A_0.ᭋ();
        for (int index = 0; index < num5; ++index)
        {
          int firstRow = A_0.ᭋ();
          int lastRow = A_0.ᭋ();
          int firstCol = A_0.ᭋ();
          int lastCol = A_0.ᭋ();
          // Ranges are stored as first row, last row, first column, last column. Ranges with start
          // after end are dropped silently.
          if (firstCol <= lastCol && firstRow <= lastRow)
            this.cuv.쐲(firstCol, firstRow, lastCol, lastRow);
        }
        this.쿛();
        // A_0.ᶠ() is called only after all fields, formulas and ranges have been consumed.
        A_0.ᶠ();
      }

      internal void 쐲(cl A_0, bool A_1)
      {
        // The delegates 쐲 and 쓹 on ozVar are given to the reader through A_0.쐲 and A_0.엀. Between
        // the two, ozVar's 죜 and 정 fields are cleared.
        sg_杹.ox.oy.oz ozVar = new sg_杹.ox.oy.oz()
        {
          cuy = A_0,
          cuz = this,
          읎 = A_1,
          엀 = 0,
          욇 = 0
        };
        ozVar.cuy.쐲(new sg_䧯(ozVar.쐲));
        ozVar.죜 = (sg_桀.戈) null;
        ozVar.정 = 0;
        ozVar.cuy.엀(new sg_䧯(ozVar.쓹));
        // Recomputes the literal-list flag once the reader callbacks have set the formulas.
        this.켔();
      }

      /// <summary>
      /// Writes a dataValidation element. Attributes equal to their defaults are left out: type for
      /// InputOnly, errorStyle for Stop, operator for Default.
      /// </summary>
      internal void 쐲(cs A_0)
      {
        A_0.쓹("dataValidation");
        SpreadsheetGear.ValidationType validationType = this.첿();
        if (validationType != SpreadsheetGear.ValidationType.InputOnly)
          A_0.쓹("type", sg_杹.ox.oy.쐲(validationType));
        SpreadsheetGear.ValidationAlertStyle alertStyle = this.쐲();
        if (alertStyle != SpreadsheetGear.ValidationAlertStyle.Stop)
          A_0.쓹("errorStyle", sg_杹.ox.oy.쐲(alertStyle));
        SpreadsheetGear.ValidationOperator validationOperator = this.즣();
        if (validationOperator != SpreadsheetGear.ValidationOperator.Default)
          A_0.쓹("operator", sg_杹.ox.oy.쐲(validationOperator));
        if (this.읎())
          A_0.쐲("allowBlank", true);
        // showDropDown is written as true when 쓹() is false, so the attribute is the inverse of
        // that getter.
        if (!this.쓹())
          A_0.쐲("showDropDown", true);
        if (this.쯸())
          A_0.쐲("showInputMessage", true);
        if (this.쬱())
          A_0.쐲("showErrorMessage", true);
        // The message strings are written only when they are non-empty.
        if (this.cuq.Length != 0)
          A_0.엀("errorTitle", this.cuq);
        if (this.cus.Length != 0)
          A_0.엀("error", this.cus);
        if (this.cup.Length != 0)
          A_0.엀("promptTitle", this.cup);
        if (this.cur.Length != 0)
          A_0.엀("prompt", this.cur);
        A_0.정().WriteStartAttribute("sqref");
        int baseRow;
        int baseColumn;
        // Writing sqref also yields the base row and column that both formulas are rendered
        // against.
        this.cuv.쐲(A_0, out baseRow, out baseColumn);
        A_0.정().WriteEndAttribute();
        this.쐲(A_0, "formula1", this.cut, baseRow, baseColumn);
        this.쐲(A_0, "formula2", this.cuu, baseRow, baseColumn);
        A_0.즣();
      }

      private void 쐲(cs A_0, string A_1, sg_桀.恺 A_2, int A_3, int A_4)
      {
        sg_桀.ur formula = A_2.쐲();
        // An absent formula writes no child element at all.
        if (formula == null)
          return;
        A_0.쓹(A_1);
        // Uses the XML form of the renderer: A1 style and comma-separated lists.
        A_0.정().WriteString(this.쐲(A_0.욇(), formula, A_3, A_4, true));
        A_0.즣();
      }

      internal static SpreadsheetGear.ValidationAlertStyle 엀(cl A_0, string A_1)
      {
        switch (A_1)
        {
          case "information":
            return SpreadsheetGear.ValidationAlertStyle.Information;
          case "stop":
            return SpreadsheetGear.ValidationAlertStyle.Stop;
          case "warning":
            return SpreadsheetGear.ValidationAlertStyle.Warning;
          default:
            // An unknown value is reported through A_0.읎() and read as Information.
            A_0.읎();
            return SpreadsheetGear.ValidationAlertStyle.Information;
        }
      }

      internal static string 쐲(SpreadsheetGear.ValidationAlertStyle A_0)
      {
        switch (A_0)
        {
          case SpreadsheetGear.ValidationAlertStyle.Stop:
            return "stop";
          case SpreadsheetGear.ValidationAlertStyle.Information:
            return "information";
          // Every style except Stop and Information maps to "warning".
          default:
            return "warning";
        }
      }

      internal static SpreadsheetGear.ValidationOperator 쓹(cl A_0, string A_1)
      {
        switch (A_1)
        {
          case "between":
            return SpreadsheetGear.ValidationOperator.Default;
          case "equal":
            return SpreadsheetGear.ValidationOperator.Equal;
          case "greaterThan":
            return SpreadsheetGear.ValidationOperator.Greater;
          case "greaterThanOrEqual":
            return SpreadsheetGear.ValidationOperator.GreaterEqual;
          case "lessThan":
            return SpreadsheetGear.ValidationOperator.Less;
          case "lessThanOrEqual":
            return SpreadsheetGear.ValidationOperator.LessEqual;
          case "notBetween":
            return SpreadsheetGear.ValidationOperator.NotBetween;
          case "notEqual":
            return SpreadsheetGear.ValidationOperator.NotEqual;
          default:
            // An unknown operator is reported and falls back to Default, which is the "between"
            // form.
            A_0.읎();
            return SpreadsheetGear.ValidationOperator.Default;
        }
      }

      internal static string 쐲(SpreadsheetGear.ValidationOperator A_0)
      {
        switch (A_0)
        {
          case SpreadsheetGear.ValidationOperator.Default:
            return "between";
          case SpreadsheetGear.ValidationOperator.Equal:
            return "equal";
          case SpreadsheetGear.ValidationOperator.Greater:
            return "greaterThan";
          case SpreadsheetGear.ValidationOperator.GreaterEqual:
            return "greaterThanOrEqual";
          case SpreadsheetGear.ValidationOperator.Less:
            return "lessThan";
          case SpreadsheetGear.ValidationOperator.LessEqual:
            return "lessThanOrEqual";
          case SpreadsheetGear.ValidationOperator.NotBetween:
            return "notBetween";
          default:
            return "notEqual";
        }
      }

      internal static SpreadsheetGear.ValidationType 쐲(cl A_0, string A_1)
      {
        switch (A_1)
        {
          case "custom":
            return SpreadsheetGear.ValidationType.Custom;
          case "date":
            return SpreadsheetGear.ValidationType.Date;
          case "decimal":
            return SpreadsheetGear.ValidationType.Decimal;
          case "list":
            return SpreadsheetGear.ValidationType.List;
          case "none":
            return SpreadsheetGear.ValidationType.InputOnly;
          case "textLength":
            return SpreadsheetGear.ValidationType.TextLength;
          case "time":
            return SpreadsheetGear.ValidationType.Time;
          case "whole":
            return SpreadsheetGear.ValidationType.WholeNumber;
          default:
            // An unknown type is reported and falls back to Custom.
            A_0.읎();
            return SpreadsheetGear.ValidationType.Custom;
        }
      }

      internal static string 쐲(SpreadsheetGear.ValidationType A_0)
      {
        switch (A_0)
        {
          case SpreadsheetGear.ValidationType.Custom:
            return "custom";
          case SpreadsheetGear.ValidationType.Date:
            return "date";
          case SpreadsheetGear.ValidationType.Decimal:
            return "decimal";
          case SpreadsheetGear.ValidationType.List:
            return "list";
          case SpreadsheetGear.ValidationType.InputOnly:
            return "none";
          case SpreadsheetGear.ValidationType.TextLength:
            return "textLength";
          case SpreadsheetGear.ValidationType.Time:
            return "time";
          default:
            return "whole";
        }
      }

      /// <summary>
      /// Reads a string into the stream's dva buffer. Both an empty buffer and a single '\0'
      /// character give "".
      /// </summary>
      internal void 쐲(sg_氣 A_0, ref string A_1)
      {
        A_1 = "";
        A_0.쐲(ref A_0.dva);
        if (A_0.dva.즣() == 0 || A_0.dva.즣() == 1 && (int) A_0.dva.읎(0) == 0)
          A_1 = "";
        else
          A_1 = A_0.dva.ToString();
      }

      /// <summary>
      /// Only rules whose ranges meet A_0 contribute. The list is created on first use, so it stays
      /// null if no rule matched.
      /// </summary>
      internal void 쐲(sg_杹.pm A_0, ref List<sg_杹.ox.oy> A_1)
      {
        if (!this.엀(A_0))
          return;
        // The clone's ranges start as A_0 and are then combined with this rule's ranges by cuv.읎,
        // so the copy covers only the area handed in.
        sg_杹.ox.oy oyVar = this.킢();
        oyVar.cuv.쐲(A_0);
        oyVar.cuv.읎(this.cuv);
        if (A_1 == null)
          A_1 = new List<sg_杹.ox.oy>();
        A_1.Add(oyVar);
      }

      /// <summary>
      /// Returns whether the value at A_1 passes the rule. Lists delegate to 욇. Other numeric kinds
      /// turn the value into a number and compare it with formula1 and, for between/notBetween,
      /// formula2.
      /// </summary>
      internal bool 쐲(sg_烍 A_0, int A_1)
      {
        // An empty cell passes at once when the 읎() setting is on.
        if (this.읎() && !A_0.쩪(A_1))
          return true;
        SpreadsheetGear.ValidationType validationType = this.첿();
        sg_桀.戈 gxStrRef = this.cux;
        // Custom and InputOnly never read the cell value. The others load it into cux, which is
        // created once and reused.
        if (validationType != SpreadsheetGear.ValidationType.Custom && validationType != SpreadsheetGear.ValidationType.InputOnly)
        {
          if (gxStrRef == null)
            this.cux = gxStrRef = new sg_桀.戈(false);
          A_0.쐲(A_1, gxStrRef, true);
        }
        sg_羒 sgFormats = this.cuw.䋰();
        sg_羒.ze ze = sgFormats.efx();
        int dyn = A_0.dyn;
        double value;
        switch (this.첿())
        {
          case SpreadsheetGear.ValidationType.Custom:
            if (this.cut.쐲() != null)
            {
              gxStrRef = sgFormats.쐲(this.cuw, this.cut.쐲(), A_1, dyn, true);
              return gxStrRef.읎(ref ze.ehj, false) & !gxStrRef.ᰒ();
            }
            return false;
          case SpreadsheetGear.ValidationType.WholeNumber:
            if (!gxStrRef.dmo())
              return false;
            value = gxStrRef.dmj;
            // Whole numbers must have no fractional part. For example, 3.5 fails here before any
            // bound is checked.
            if (Math.Floor(value) != value)
              return false;
            break;
          case SpreadsheetGear.ValidationType.Decimal:
            if (!gxStrRef.dmo())
              return false;
            value = gxStrRef.dmj;
            break;
          case SpreadsheetGear.ValidationType.Date:
          case SpreadsheetGear.ValidationType.Time:
            if (!gxStrRef.dmo())
              return false;
            value = gxStrRef.dmj;
            // Dates and times must also pass sg_紽.쓹, which takes the workbook's 1904-date setting.
            if (!sg_紽.쓹(value, this.cuw.ckl.get_Date1904()))
              return false;
            break;
          case SpreadsheetGear.ValidationType.InputOnly:
            return true;
          case SpreadsheetGear.ValidationType.TextLength:
            ze.ehj.ekt();
            gxStrRef.엀(ref ze.ehj, ref this.cuw.ckj.fah);
            if (ze.ehj.ekh())
              return false;
            // Text length compares the character count of the value's text form, not its numeric
            // value.
            value = this.cuw.ckj.fah.즣();
            break;
          case SpreadsheetGear.ValidationType.List:
            return this.욇(A_1, dyn);
          default:
            return true;
        }
        bool flag1 = false;
        // A missing formula1 uses double.MaxValue as the bound. An evaluation error in the bound
        // makes the value fail.
        double num1 = this.쐲(this.cut.쐲(), A_1, dyn, double.MaxValue, ref flag1);
        if (flag1)
          return false;
        // The result is used only by its sign: negative, zero or positive as value is below, equal
        // to or above the bound.
        int num2 = sg_죜.쐲(ref value, ref num1);
        switch (this.즣())
        {
          case SpreadsheetGear.ValidationOperator.Default:
          case SpreadsheetGear.ValidationOperator.NotBetween:
            bool flag2 = false;
            // A missing formula2 uses double.MinValue.
            double num3 = this.쐲(this.cuu.쐲(), A_1, dyn, double.MinValue, ref flag2);
            if (flag2)
              return false;
            int num4 = sg_죜.쐲(ref value, ref num3);
            if (this.즣() != SpreadsheetGear.ValidationOperator.Default)
              return num2 < 0 || num4 > 0;
            // Between means formula1 <= value <= formula2. For example, bounds 1 and 10 with value
            // 5 give signs + and -, which passes. NotBetween passes only outside the bounds.
            return num2 >= 0 && num4 <= 0;
          case SpreadsheetGear.ValidationOperator.Equal:
            return num2 == 0;
          case SpreadsheetGear.ValidationOperator.Greater:
            return num2 > 0;
          case SpreadsheetGear.ValidationOperator.GreaterEqual:
            return num2 >= 0;
          case SpreadsheetGear.ValidationOperator.Less:
            return num2 < 0;
          case SpreadsheetGear.ValidationOperator.LessEqual:
            return num2 <= 0;
          case SpreadsheetGear.ValidationOperator.NotEqual:
            return num2 != 0;
          default:
            return true;
        }
      }

      /// <summary>
      /// Returns the list rule's entries, cached in cum. A_2 is true only for a literal list. For a
      /// formula list, the result is rebuilt only when cuk, cui or cuj no longer match, and cul
      /// records whether any entry is blank.
      /// </summary>
      internal string[] 쐲(int A_0, int A_1, out bool A_2)
      {
        sg_羒 sgFormats = this.cuw.䋰();
        sg_羒.ze ze = sgFormats.efx();
        A_2 = false;
        sg_桀.ur formulaExpr = this.cut.쐲();
        if (formulaExpr == null)
        {
          this.cul = false;
          this.cun = (sg_桀.戈[]) null;
          // With no formula, the result is an empty array and the old cached array is reused if it
          // is already empty.
          if (this.cum == null || this.cum.Length != 0)
            this.cum = new string[0];
        }
        else if (formulaExpr is sg_桀.橝)
        {
          this.cul = false;
          this.cun = (sg_桀.戈[]) null;
          A_2 = true;
          // A literal list is split only once, and the result stays cached until cum is cleared.
          if (this.cum == null)
          {
            sg_뛃 cukContext = this.cuw.ckj;
            sg_겨 sgStrRefList = ((sg_桀.橝) formulaExpr).엀();
            // The entry count is one more than the number of '\0' separators, so "a\0b\0c" gives
            // three entries.
            int length = 1;
            int startIndex1 = sgStrRefList.즣();
            for (int index = 0; index < startIndex1; ++index)
            {
              if ((int) sgStrRefList.읎(index) == 0)
                ++length;
            }
            this.cum = new string[length];
            int startIndex2 = 0;
            for (int index1 = 0; index1 < length; ++index1)
            {
              cukContext.fah.정(0);
              while (startIndex2 < startIndex1)
              {
                char ch = sgStrRefList.읎(startIndex2++);
                if (ch != char.MinValue)
                {
                  // Spaces are dropped only while the entry is still empty, which trims leading
                  // spaces but keeps inner ones.
                  if ((int) ch != 32 || cukContext.fah.즣() != 0)
                    cukContext.fah.욇(ch);
                }
                else
                  break;
              }
              this.cum[index1] = cukContext.fah.ToString();
            }
          }
        }
        else if (this.cuk != sgFormats.ᶠ() || this.cui != A_0 || this.cuj != A_1)
        {
          // The formula is evaluated at row A_0, column A_1. The ze.ehj calls bracket that work,
          // and the closing call sits in finally so it always runs.
          sg_桀.爣 before1 = sgFormats.쐲(this.cuw, formulaExpr, A_0, A_1, false);
          ze.ehj.㐫();
          try
          {
            this.cuk = sgFormats.Ἦ();
            this.cui = A_0;
            this.cuj = A_1;
            this.cul = false;
            this.cun = (sg_桀.戈[]) null;
            int num1 = 0;
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            sg_熔 previousWorksheet = (sg_熔) null;
            sg_杹 sgWorksheet = (sg_杹) null;
            if (!ze.ehj.ekh())
            {
              sg_桀.玱 type = before1.켔();
              // A result of kind 죜 or 정 counts as a single cell. Kinds 즣 and 첿 supply their own
              // row and column counts.
              if (type == sg_桀.玱.죜 || type == sg_桀.玱.정)
              {
                num1 = num2 = 1;
                num3 = before1.dqt;
                num4 = before1.dqp;
                previousWorksheet = before1.쐲();
              }
              else if (type == sg_桀.玱.즣 || type == sg_桀.玱.첿)
              {
                num1 = before1.칍();
                num2 = before1.쓹();
                num3 = before1.dqu;
                num4 = before1.dqq;
                previousWorksheet = before1.쐲();
              }
            }
            // Only a single row or a single column is used. Any other shape gives an empty list.
            if (num1 != 1 && num2 != 1)
            {
              if (this.cum == null || this.cum.Length != 0)
                this.cum = new string[0];
            }
            else
            {
              if (previousWorksheet != null)
              {
                sgWorksheet = previousWorksheet.ckm;
                // When the source is a sheet, the longer side is clamped to at least 1 and to a
                // limit taken from that sheet, counted from the start position.
                if (num1 > num2)
                  num1 = before1.dqq < previousWorksheet.䂛() ? Math.Max(1, Math.Min(num1, previousWorksheet.텩(num4).쩪() - num3)) : 1;
                else
                  num2 = Math.Max(1, Math.Min(num2, previousWorksheet.䂛() - num4));
              }
              this.cum = new string[Math.Max(num1, num2)];
              sg_桀.爣 before2 = ze.ehj.ejw;
              int position = 0;
              int filled = 0;
              for (int index2 = 0; index2 < num1; ++index2)
              {
                for (int index3 = 0; index3 < num2; ++index3)
                {
                  // Cells for which the sheet's ᭋ reports false are skipped. position still counts
                  // them, so gaps can be filled later.
                  if (previousWorksheet == null || previousWorksheet.ᭋ(index2 + num3, index3 + num4))
                  {
                    ze.ehj.ekt();
                    before1.쓹(ref ze.ehj, index2, index3, before2);
                    if (sgWorksheet != null)
                    {
                      // Skipped cells that come before a written one become "" and set cul. For
                      // example, cells x, skipped, y, skipped give x, "", y.
                      while (filled < position)
                      {
                        this.cul = true;
                        this.cum[filled++] = "";
                      }
                      if (this.cun == null)
                        this.cun = new sg_桀.戈[this.cum.Length];
                      sg_桀.戈 gx;
                      // For sheet sources, each entry's evaluated value is also kept in cun, so
                      // 874 can compare numbers directly.
                      this.cun[filled] = gx = new sg_桀.戈(false);
                      before2.엀(ref ze.ehj, gx);
                      // A text value supplies the entry, and blank text marks cul. Other values
                      // take their text from the sheet's 틷 for that cell.
                      if (gx.Ἦ())
                      {
                        if (gx.dmk.정())
                          this.cul = true;
                        this.cum[filled] = gx.dmk.ToString();
                      }
                      else
                        this.cum[filled] = sgWorksheet.틷(index2 + num3, index3 + num4);
                      ++filled;
                    }
                    else
                    {
                      // For sources without a sheet, results with an error are skipped.
                      if (!ze.ehj.ekh())
                      {
                        while (filled < position)
                        {
                          this.cul = true;
                          this.cum[filled++] = "";
                        }
                        if (!before2.Ἦ())
                          before2.엀(ref ze.ehj, ref before2.dmk);
                        if (before2.dmk.즣() == 0)
                          this.cul = true;
                        this.cum[filled++] = before2.dmk.ToString();
                      }
                    }
                  }
                  ++position;
                }
              }
              // Trailing skipped cells leave unused slots, so the array is trimmed to the written
              // count. The example above shrinks from 4 to 3.
              if (filled != this.cum.Length)
              {
                string[] strArray = new string[filled];
                sg_㣕.쐲(this.cum, strArray, filled);
                this.cum = strArray;
              }
            }
          }
          finally
          {
            ze.ehj.ㄏ();
          }
        }
        return this.cum;
      }

      /// <summary>
      /// Tests whether the cell value in cux is one of the list entries. cux must already be
      /// filled, as 611 does before calling here.
      /// </summary>
      internal bool 욇(int A_0, int A_1)
      {
        sg_羒 sgFormats = this.cuw.䋰();
        sg_羒.ze ze = sgFormats.efx();
        bool isLiteral;
        string[] values = this.쐲(A_0, A_1, out isLiteral);
        // A blank entry in the list lets any value pass when the 읎() setting is on.
        if (this.읎() & this.cul)
          return true;
        switch (this.cux.dmr())
        {
          case sg_桀.玱.엀:
            for (int index = 0; index < values.Length; ++index)
            {
              string item = values[index];
              // Literal entries are matched by cux.dmk.쬱. Entries read from cells are matched
              // through cuw.cjt().쐲.
              if (isLiteral)
              {
                if (this.cux.dmk.쬱(item))
                  return true;
              }
              else if (this.cuw.cjt().쐲(ref this.cux.dmk, item))
                return true;
            }
            return false;
          case sg_桀.玱.욇:
            // The non-text value is first converted to text through the number formatting, then
            // matched as text.
            this.cux.dmk.정(sgFormats.eec.ⱥ().쐲(this.cux.dmp()));
            goto case sg_桀.玱.엀;
          case sg_桀.玱.쓹:
            sg_桀.爣 parser = ze.ehj.ejw;
            ze.ehj.쐲(this.cuw);
            try
            {
              // When cun holds evaluated cell values, only those are compared, and failing all of
              // them returns false without parsing the strings.
              sg_桀.戈[] gxArray = this.cun;
              if (gxArray != null)
              {
                for (int index = 0; index < gxArray.Length; ++index)
                {
                  sg_桀.戈 a = gxArray[index];
                  if (a != null && a.dmo() && sg_죜.쐲(ref a.dmj, ref this.cux.dmj) == 0)
                    return true;
                }
                break;
              }
              for (int index = 0; index < values.Length; ++index)
              {
                ze.ehj.ekt();
                string text = values[index];
                // Otherwise each entry string is parsed as a number. Entries that fail to parse
                // are skipped.
                parser.쓹(text);
                double number = parser.쿛(ref ze.ehj);
                if (!ze.ehj.ekh() && sg_죜.쐲(ref number, ref this.cux.dmj) == 0)
                  return true;
              }
              break;
            }
            finally
            {
              // The context set at 902 is reset even if parsing throws.
              ze.ehj.쐲((sg_杹) null);
            }
        }
        return false;
      }

      /// <summary>
      /// Evaluates a bound formula as a number, returning A_3 when the formula is absent. On an
      /// evaluation error A_4 is set to true, but it is never set back to false, so the caller must
      /// start it at false.
      /// </summary>
      internal double 쐲(
        sg_桀.ur A_0,
        int A_1,
        int A_2,
        double A_3,
        ref bool A_4)
      {
        if (A_0 == null)
          return A_3;
        sg_羒 sgFormats = this.cuw.䋰();
        sg_羒.ze ze = sgFormats.efx();
        sg_桀.戈 gxOperand = sgFormats.쐲(this.cuw, A_0, A_1, A_2, true);
        double result = gxOperand.쿛(ref ze.ehj);
        if (ze.ehj.ekh())
          A_4 = true;
        return result;
      }

      internal void 쐲(sg_氣 A_0, string A_1)
      {
        // A non-empty string is written through dva. An empty string writes the single unit from
        // 훚(1) instead.
        if (A_1.Length != 0)
        {
          A_0.dva.정(A_1);
          A_0.쓹(ref A_0.dva);
        }
        else
          A_0.훚(1);
      }

      internal void 툰()
      {
        this.틷();
      }

      internal void 틷()
      {
        // Clears both formulas after 쿛 has run for the current type. The ranges and settings are
        // kept.
        this.쿛();
        sg_羒 sgFormats = this.cuw.䋰();
        this.cut.쐲(sgFormats, (sg_桀.ur) null);
        this.cuu.쐲(sgFormats, (sg_桀.ur) null);
      }

      internal int 펾()
      {
        // Returns whatever cuv.쐲(true) computes over the covered ranges.
        return this.cuv.쐲(true);
      }

      /// <summary>
      /// Moves the caller's iterator forward to the next range whose 텩() is true, leaving that
      /// range in A_1. It returns false once the ranges run out, and because the iterator is passed
      /// by ref the caller can resume from there.
      /// </summary>
      internal bool 쐲(ref bh.bi A_0, ref sg_ꣅ A_1)
      {
        while (A_0.쐲())
        {
          A_0.쐲(out A_1);
          if (A_1.텩())
            return true;
        }
        return false;
      }
    }
  }
}
