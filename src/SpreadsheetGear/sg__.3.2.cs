/*
 * Parses an optional prefix in front of a reference and resolves it against a context. The prefix
 * parser fills text slices: dzh gets a bracketed part or the segment after the last slash, and 빥
 * gets the text before it. 빻 and 뺆 get the names on either side of a colon, and 빚 gets a name
 * after '!' or a plain token. The result-code parser calls the prefix parser, then tries a
 * positional reference, a token or a #REF error. 븹(sg_쌵) later turns the stored slices into 뺑, 뺜
 * and 뺧 and caches them. Once dzi is set, the index form and the '|' form are no longer tried.
 */
namespace SpreadsheetGear;
internal struct sg_읫
{
   internal sg_잢 dzh;
   internal bool dzi;
   internal bool dzj;
   internal sg_잢 빚;
   internal sg_잢 빥;
   internal sg_읠 빰;
   internal sg_잢 빻;
   internal sg_잢 뺆;
   internal sg_썋.퐂 뺑;
   internal sg_썋.퐂.px 뺜;
   internal sg_썋.퐂.px 뺧;
   internal bool 빏()
   {
      return dzi;
   }

   internal bool 비()
   {
      return !빚.뽌();
   }

   internal bool 븹()
   {
      return 빚.뽌();
   }

   internal void 븹(sg_썀 sheet)
   {
      sheet.븹(out 빻);
      뺆.빰();
      dzi = true;
   }

   internal bool 븹(sg_쌵 context, ref sg_잢 text, ReferenceStyle style)
   {
      // Each false return first restores the cursor with text.비(start), so the caller can try
      // another form. The four slices are cleared up front so stale values from an earlier parse
      // are not reused.
      int start = text.뼫();
      빥.빰();
      dzh.빰();
      빻.빰();
      뺆.빰();
      if (text.뽁() == '\'')
      {
         if (!text.비(out var quoted))
         {
            text.비(start);
            return false;
         }

         // After a quoted part, the '|' form is tried only while dzi is false; if it matches, the
         // quoted text becomes 빥.
         if (!dzi && 비(ref text))
         {
            빥 = quoted;
            return true;
         }

         if (!text.뺆('!'))
         {
            text.비(start);
            return false;
         }

         // When the quotes contain '[', the text before it goes to 빥 and the text up to the
         // following ']' goes to dzh. A ']' search result of zero or less fails.
         int bracket = quoted.빚('[');
         if (bracket >= 0)
         {
            if (bracket > 0)
            {
               quoted.븹(out 빥, 0, bracket);
               quoted.븹(bracket);
            }

            quoted.뺆();
            bracket = quoted.빚(']');
            if (bracket <= 0)
            {
               text.비(start);
               return false;
            }

            quoted.븹(out dzh, 0, bracket);
            quoted.븹(bracket + 1);
         }
         else
         {
            // Scans backwards for the last '\\' or '/'. The prefix including that slash goes to 빥
            // and the rest to dzh, so for "a/b/c" 빥 is "a/b/" and dzh is "c".
            for (int i = quoted.뼠(); i != 0; i--)
            {
               char c = quoted[i - 1];
               if (c == '\\' || c == '/')
               {
                  quoted.븹(out 빥, 0, i);
                  quoted.븹(out dzh, i, quoted.뼠() - i);
                  quoted.븹(quoted.뼠());
                  break;
               }
            }
         }

         // Without a colon, the whole remainder is the single name. With a colon, both sides must
         // have content, so "S1:S3" gives 빻 "S1" and 뺆 "S3".
         int colon = quoted.빚(':');
         if (colon < 0)
         {
            quoted.븹(out 빻);
            return true;
         }

         if (colon > 0)
         {
            quoted.븹(out 빻, 0, colon);
            quoted.븹(out 뺆, colon + 1, quoted.뼠() - (colon + 1));
            if (!뺆.뽌())
            {
               return true;
            }
         }

         빻.빰();
         text.비(start);
         return false;
      }

      if (text.뺆('['))
      {
         // Unquoted bracket contents go to dzh. If dzi is false, a workbook exists and the
         // contents read entirely as a number, they are a 1-based index into workbook.bfk.빻, so
         // "[2]" checks entry 1. That entry must pass 뻓(), and '!' plus a token must follow.
         int close = text.븹('[', ']');
         if (close <= 0)
         {
            text.비(start);
            return false;
         }

         text.븹(out dzh, 0, close);
         text.븹(close + 1);
         sg_섄 workbook = context.boi.섏();
         if (!dzi && workbook != null)
         {
            int position = dzh.뼫();
            if (dzh.빏(out var index) && dzh.뽌())
            {
               dzh.비(position);
               if (--index >= 0 && index < workbook.bfk.빻.Count && workbook.bfk.빻[index].뻓() && 븹(ref text))
               {
                  return true;
               }
            }
            else
            {
               // Otherwise dzh is rewound and parsing continues with names.
               dzh.비(position);
            }
         }
      }

      if (text.빏(out var name))
      {
         name.븹(out 빻);
         if (text.뺆(':'))
         {
            // The colon form fails if the first name itself parses under the given reference
            // style, or if no second name follows.
            if (빻.븹(0, 0, out sg_읕 _, style) || !text.빏(out name))
            {
               빻.빰();
               text.비(start);
               return false;
            }

            name.븹(out 뺆);
         }
      }
      else if (dzh.뼶() == 0)
      {
         text.비(start);
         return false;
      }

      // The prefix must end in '!', and any first name must resolve through 븹(context).
      if (!text.뺆('!') || (!빻.뽌() && !븹(context)))
      {
         빻.빰();
         뺆.빰();
         text.비(start);
         return false;
      }

      return true;
   }

   internal bool 비(ref sg_잢 text)
   {
      int start = text.뼫();
      // The '|' form is '|', then a non-empty token into dzh, then '!' and a token read through
      // 븹(ref text).
      if (text.뺆('|') && text.비(out dzh) && dzh.뼠() != 0 && 븹(ref text))
      {
         return true;
      }

      text.비(start);
      return false;
   }

   internal bool 븹(ref sg_잢 text)
   {
      int start = text.뼫();
      if (text.뺆('!') && text.비(out 빚) && 빚.뼠() != 0)
      {
         dzj = true;
         return true;
      }

      text.비(start);
      return false;
   }

   internal sg_썋.썖.비 븹(sg_쌵 context, ref sg_잢 text, int baseRow, int baseColumn, ReferenceStyle style, bool option)
   {
      int start = text.뼫();
      if (븹(context, ref text, style))
      {
         // When the '!'-token form matched, no positional reference is tried. Otherwise dzi
         // records that a prefix was read.
         if (dzj)
         {
            return sg_썋.썖.비.쉺;
         }

         dzi = true;
      }

      빚.빰();
      // Reads a positional reference relative to baseRow and baseColumn into 빰, applying 빰.비()
      // when context.boi.efr is set. The four result codes depend on 빰.뻩() and on whether a prefix
      // was read.
      if (text.븹(baseRow, baseColumn, out 빰, style, false, option))
      {
         if (context.boi.efr)
         {
            빰.비();
         }

         if (빰.뻩())
         {
            if (!dzi)
            {
               return sg_썋.썖.비.뾺;
            }

            return sg_썋.썖.비.쁉;
         }

         if (!dzi)
         {
            return sg_썋.썖.비.뾯;
         }

         return sg_썋.썖.비.쀾;
      }

      // A plain token followed by '|' is moved into 빥 and retried as the '|' form. A token after a
      // two-name prefix is rejected.
      if (text.빚(out 빚))
      {
         if (text.뽁() == '|')
         {
            빥 = 빚;
            if (!비(ref text))
            {
               return sg_썋.썖.비.븹;
            }

            return sg_썋.썖.비.쉺;
         }

         if (!뺆.뽌())
         {
            return sg_썋.썖.비.븹;
         }

         if (!dzi)
         {
            return sg_썋.썖.비.뾤;
         }

         return sg_썋.썖.비.쀳;
      }

      // The #REF error literal is accepted only after a prefix.
      if (dzi && text.븹(out ValueError error) && error == ValueError.Ref)
      {
         return sg_썋.썖.비.쁔;
      }

      text.비(start);
      return sg_썋.썖.비.븹;
   }

   internal void 븹(ref sg_잗 builder)
   {
      빚.븹(ref builder);
   }

   internal bool 븹(sg_쌵 context)
   {
      // Resolution runs once: a non-null 뺑 returns true at once. Each failure sets 뺑 back to null
      // so a later call retries.
      if (뺑 == null)
      {
         if (!dzh.뽌())
         {
            // When text before dzh was stored, the two are joined into a new dzh, using a builder
            // sized to both lengths. 빥 is then cleared so the join happens only once.
            if (!빥.뽌())
            {
               sg_잗 builder = new sg_잗(빥.뼠() + dzh.뼠());
               빥.븹(ref builder);
               빥.빰();
               dzh.빏(ref builder);
               dzh = new sg_잢(dzh.뽗(), builder);
            }

            뺑 = context.븹(dzh, false);
            if (뺑 == null)
            {
               return false;
            }

            context.boi.eew.dkx.븹((sg_옋)뺑);
            // A single name resolves both ends to the same object. A second name that does not
            // resolve fails the whole lookup.
            if (!빻.뽌())
            {
               뺜 = 뺑[빻];
               if (뺜 == null)
               {
                  뺑 = null;
                  return false;
               }

               if (!뺆.뽌())
               {
                  뺧 = 뺑[뺆];
                  if (뺧 == null)
                  {
                     뺑 = null;
                     뺜 = null;
                     return false;
                  }
               }
               else
               {
                  뺧 = 뺜;
               }
            }
         }
         else
         {
            // Without dzh, the lookup uses context.boi.섚(), or else creates one with
            // context.비(false) and registers it. A first name not found there is looked up through
            // context.븹(빻, false), but only when there is no second name.
            뺑 = context.boi.섚();
            if (뺑 == null)
            {
               뺑 = context.비(false);
               context.boi.eew.dkx.븹((sg_옋)뺑);
            }

            뺜 = 뺑[빻];
            if (뺜 != null)
            {
               뺧 = ((뺆.뼶() != 0) ? 뺑[뺆] : 뺜);
               if (뺧 == null)
               {
                  뺑 = null;
                  뺜 = null;
                  return false;
               }
            }
            else
            {
               if (뺆.뼶() != 0)
               {
                  뺑 = null;
                  return false;
               }

               뺑 = context.븹(빻, false);
               if (뺑 == null)
               {
                  return false;
               }

               context.boi.eew.dkx.븹((sg_옋)뺑);
            }
         }
      }

      return true;
   }
}
