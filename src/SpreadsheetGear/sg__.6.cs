/*
 * Copies cell data from a source sheet into a destination rectangle on this IWorksheet class. A
 * smaller source block is repeated across a larger destination, and a PasteOperation can combine
 * numbers or value lists with what is already there. The same code also outlines a range's
 * borders, deletes a range with a left or upward shift, and holds small mapping and width helpers.
 * The main copier 쓹 reads sg_杹.nd flags, copies per-range stores first, handles spans of whole
 * rows or columns, and then either calls bulk copiers such as the format copier above it or walks
 * each destination cell. Both copy paths hold one current format in new_fmt and write a format as
 * null when it equals by reference the value cil gives for the row or chq gives for the column;
 * the per-column arrays chn and ckn are shared by several methods here.
 */
using System;

namespace SpreadsheetGear
{
  partial class sg_杹 : sg_熔, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_钏,
    SpreadsheetGear.ITab, sg_裦<sg_杹>
  {
    /// <summary>
    /// Copies formats from rows A_1..A_3, columns A_2..A_4 of A_0 into rows A_5..A_7, columns
    /// A_6..A_8 here, repeating the source block when the destination is larger, and writes runs of
    /// rows in one call rather than one cell at a time.
    /// </summary>
    internal void 쐲(sg_杹 A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6, int A_7, int A_8)
    {
      sg_롑 tmp_cell_format = null;
      sg_롑 new_fmt = null;
      sg_롑 default_cell_format = null;

      sg_롑.aeo cf = ckl.ces();

      // All four sizes are inclusive counts, so rows 4 to 6 give 3.
      int num_dest_cols = A_8 - A_6 + 1;
      int num_dest_rows = A_7 - A_5 + 1;
      int num_src_rows = A_3 - A_1 + 1;
      int num_src_cols = A_4 - A_2 + 1;
      int num_rows_to_copy = 0;

      for (int i = 0; i < num_dest_cols; i++)
      {
        int dest_col = A_6 + i;
        // Destination columns cycle through the source columns: with source columns 2..3 and five
        // destination columns the sources are 2, 3, 2, 3, 2.
        int src_col = A_2 + i % num_src_cols;
        // Starts one above A_1 because the row loop increments src_row before each use.
        int src_row = A_1 - 1;
        // run_start and run_end bound the current stretch of this column as reported by 쐲(ref
        // run_end, dest_col); a new stretch is fetched when dest_row reaches run_end, and run_end
        // is clamped to A_7 + 1 so no write passes the last destination row.
        int run_start = 0;
        int run_end = A_5;

        for (int j = 0; j < num_dest_rows; j++)
        {
          int dest_row = A_5 + j;
          if (run_end == dest_row)
          {
            run_start = run_end;
            쐲(ref run_end, dest_col);
            if (run_end > A_7 + 1)
              run_end = A_7 + 1;
          }
          // A write never covers more than the rows left in the destination or in the current
          // stretch.
          num_rows_to_copy = System.Math.Min(num_dest_rows - j, run_end - dest_row);
          // Wrapping past A_3 restarts the source at A_1; the shortcut below is taken only when
          // the previous destination block, starting at dest_row - num_src_rows, begins at or
          // after run_start.
          if (++src_row > A_3)
          {
            src_row = A_1;
            // The source block repeats: copy the formats already written one block above.
            if (run_start <= dest_row - num_src_rows)
            {
              if (dest_col < chn.Length)
                chn[dest_col].쐲(ref chn[dest_col], dest_row - num_src_rows, dest_row - 1,
                  dest_row, dest_row + num_rows_to_copy - 1);
              j += num_rows_to_copy - 1;
              // Sets src_row so the next increment lands on the matching source row: with 3 source
              // rows and 5 rows copied, src_row becomes A_1 + 4 % 3 = A_1 + 1 and the next row
              // reads A_1 + 2.
              src_row = A_1 + (num_rows_to_copy - 1) % num_src_rows;
              // When the shortcut covered every row after the first block, num_rows_to_copy is
              // raised to num_dest_rows so the column-skip test after the row loop counts this
              // column as one run.
              if (num_dest_rows - num_src_rows == num_rows_to_copy)
                num_rows_to_copy = num_dest_rows;
              continue;
            }
          }
          sg_롑 src_format = A_0.풅(src_row, src_col);

          // The converted format is cached by the source object's reference, so consecutive cells
          // sharing a source format are converted once.
          if (!ReferenceEquals(tmp_cell_format, src_format))
          {
            tmp_cell_format = src_format;
            sg_롑 ncf;
            // With cjg set and src_format.쬱() true the format goes through ckl.ces().쐲; otherwise
            // through cf.정 when cf is not null, or as it stands.
            if (cjg && src_format.쬱())
              ncf = ckl.ces().쐲(src_format);
            else
              ncf = (cf != null ? cf.정(src_format) : src_format);
            // 哑 on the new value comes before 圦 on the old one, and the 圦 after the loop balances
            // the last 哑.
            ncf.哑();
            if (new_fmt != null)
              new_fmt.圦();
            new_fmt = ncf;
          }
          default_cell_format = new_fmt;
          // cil is consulted first, and chq only when cil has nothing for dest_row.
          sg_롑 ndf = cil.정(dest_row);
          if (ndf == null)
            ndf = chq.정(dest_col);
          if (ReferenceEquals(default_cell_format, ndf))
            default_cell_format = null;
          // For a multi-row source the run is also cut at the end of the source block and at the
          // end of the matching stretch in A_0, taken from A_0.쐲(ref last_row_to_copy, src_col).
          if (num_src_rows != 1)
          {
            if (A_3 - src_row + 1 < num_rows_to_copy)
              num_rows_to_copy = A_3 - src_row + 1;

            if (num_rows_to_copy != 1)
            {
              int last_row_to_copy = src_row;
              A_0.쐲(ref last_row_to_copy, src_col);
              if (last_row_to_copy - src_row < num_rows_to_copy)
                num_rows_to_copy = last_row_to_copy - src_row;
              // If one source stretch covers the whole block, every repeat of it is alike, so the
              // run goes back to the destination limit: with 3 uniform source rows and 9
              // destination rows in one stretch, a single write covers all 9.
              if (num_rows_to_copy == num_src_rows)
                num_rows_to_copy = System.Math.Min(num_dest_rows - j, run_end - dest_row);
            }
          }
          쐲(dest_row, dest_col, dest_row + num_rows_to_copy - 1, default_cell_format);

          // The loop's own j++ adds the last row, so j and src_row advance by num_rows_to_copy in
          // total.
          j += num_rows_to_copy - 1;
          src_row += num_rows_to_copy - 1;
        }
        // Whole empty columns beyond the allocated ones: skip the columns that share the same format.
        if (num_rows_to_copy == num_dest_rows && src_col >= A_0.chn.Length && dest_col >= chn.Length)
        {
          // The skip never passes the end of the current source cycle: with source columns 2..5,
          // src_col 3 and room for 10 columns, i grows by min(10, 4 - 1) - 1 = 2, columns 4 and 5
          // are skipped and the next column reads source column 2.
          int src_last_col = A_0.chq.즣(src_col);
          int dest_last_col = chq.즣(dest_col);
          int max_cols = System.Math.Min(src_last_col - src_col, dest_last_col - dest_col);
          i += System.Math.Min(max_cols, num_src_cols - (src_col - A_2)) - 1;
        }
      }

      if (new_fmt != null)
        new_fmt.圦();
    }

    /// <summary>
    /// Copies rows A_1..A_3, columns A_2..A_4 of A_0 into rows A_5..A_7, columns A_6..A_8 here; the
    /// sg_杹.nd flags in A_9 choose what is copied, A_10 chooses the arithmetic for a paste, and
    /// A_11 becomes sg_雤.쬱 when a whole-row or whole-column source is copied with nd.쐲.
    /// </summary>
    internal void 쓹(sg_杹 A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6, int A_7, int A_8, sg_杹.nd A_9, SpreadsheetGear.PasteOperation A_10, ref sg_雤 A_11)
    {
      int num_src_rows = A_3 - A_1 + 1;
      sg_桀.嬉 cbc;
      // When A_0.chd is set and nd.즣 is not, any result of A_0.쐲(ref A_0.cii, A_1, A_3) other than
      // 0 or the full source height hands the whole copy to another 쐲 overload, so the code below
      // meets only those two results.
      if (A_0.chd && 0 == (A_9 & sg_杹.nd.즣))
      {
        int bre = A_0.쐲(ref A_0.cii, A_1, A_3);
        if (bre != 0 && bre != num_src_rows)
        {
          쐲(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9, A_10, ref A_11);
          return;
        }
      }
      // Add references to conditional formatting and validation lists
      // to the target sheet
      cbc = 0 != (A_9 & sg_杹.nd.욇)
        ? new sg_桀.嬉(A_0, this, 0 != (A_9 & sg_杹.nd.죜),
        new sg_ꣅ(A_1, A_2, A_3, A_4), new sg_ꣅ(A_5, A_6, A_7, A_8),
        0 != (A_9 & sg_杹.nd.즣),
        0 != (A_9 & sg_杹.nd.쩪))
        : null;
      // cbc is non-null only when nd.욇 is set; with nd.즣 it is passed, possibly null, to ckl.ᠯ().쐲
      // together with both sheets.
      if (0 != (A_9 & sg_杹.nd.즣))
        ckl.ᠯ().쐲(A_0, this, cbc);
      int num_src_cols = A_4 - A_2 + 1;
      int num_dest_cols = A_8 - A_6 + 1;
      int num_dest_rows = A_7 - A_5 + 1;

      int src_row = 0;
      int src_col = 0;

      sg_烍.yi src_cell = default(sg_烍.yi);
      sg_烍.yo src_value = default(sg_烍.yo);
      sg_烍.yi dest_cell = default(sg_烍.yi);
      sg_烍.yo dest_value = default(sg_烍.yo);
      sg_烍.yo result_value = default(sg_烍.yo);

      bool has_src_value = false;

      sg_롑 tmp_cell_format = null;
      sg_롑 new_fmt = null;
      sg_롑 default_cell_format = null;

      sg_롑.aeo cf = null;

      // A paste operation takes over the value step: nd.읎 is removed from A_9, so the nd.읎 blocks
      // below are skipped and the cell loop uses the arithmetic branch; the final 정 call tests
      // paste_op for that reason.
      bool paste_op = (A_9 & sg_杹.nd.읎) != 0 &&
        A_10 != SpreadsheetGear.PasteOperation.None;

      if (paste_op)
        A_9 &= ~sg_杹.nd.읎;

      // Each block below first calls a method on the destination rectangle and then copies the
      // matching store from A_0 with the same coordinates; nd.춆 and nd.첿 each turn off one of the
      // two copies made under nd.쐲.
      if (0 != (A_9 & sg_杹.nd.쐲))
      {
        if (0 == (A_9 & sg_杹.nd.춆))
        {
          읎(A_5, A_6, A_7, A_8);
          쐲(cbc, A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8);
        }

        if (0 == (A_9 & sg_杹.nd.첿))
        {
          죜(A_5, A_6, A_7, A_8);
          chz.쐲(A_0.chz, A_1, A_2, A_3, A_4,
                 A_5, A_6, A_7, A_8);
        }
      }
      // Under nd.읎 the 9-argument 쓹 copies the entries of A_0.cje, repeated like the cells.
      if (0 != (A_9 & sg_杹.nd.읎))
      {
        즣(A_5, A_6, A_7, A_8);
        쓹(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8);
      }
      if (0 != (A_9 & sg_杹.nd.쬱))
      {
        정(A_5, A_6, A_7, A_8);
        쓹(cbc, A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8);
      }

      // nd.쯸 forwards A_0.cim through 㖹(), passing whether nd.죜 is set.
      if (0 != (A_9 & sg_杹.nd.쯸))
      {
        욇(A_5, A_6, A_7, A_8);
        쐲(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8,
         0 != (A_9 & sg_杹.nd.죜));
      }

      // all_cols holds when the source spans 16384 columns and all_rows when it spans 1048576
      // rows; such spans also copy stores that take row or column bounds.
      bool all_cols = A_4 - A_2 == 16383;
      bool all_rows = A_3 - A_1 == 1048575;

      if (all_cols)
      {
        if (0 != (A_9 & sg_杹.nd.쐲))
        {
          // With all columns covered, cij, cii and cil are copied from A_0 for rows A_1..A_3 onto
          // A_5..A_7.
          cij.쐲(ref A_0.cij, A_1, A_3, A_5, A_7);
          cii.쐲(ref A_0.cii, A_1, A_3, A_5, A_7);
          cid.쓹(A_0.cid.cvg);
          A_11 = sg_雤.쬱;
        }
        if (0 != (A_9 & (sg_杹.nd.쐲 | sg_杹.nd.쓹)))
        {
          if (all_rows)
          {
            // When all_cols and all_rows both hold, chq here takes A_0.chq.정() converted through
            // ckl.ces().정.
            sg_롑 scf = ckl.ces().정(A_0.chq.정());
            chq.엀(scf);
          }
          cil.쐲(ref A_0.cil, A_1, A_3, A_5, A_7);
          // Without all_rows, if cil.죜(A_5, A_7) holds, the destination rows get A_0's chq.정()
          // value converted the same way.
          if (!all_rows && cil.죜(A_5, A_7))
          {
            sg_롑 rcc = ckl.ces().정(A_0.chq.정());
            cil.쐲(A_5, A_7, rcc);
          }
        }
      }
      if (all_rows)
      {
        if (0 != (A_9 & sg_杹.nd.쐲))
        {
          // Mirrors the all_cols case with column bounds, copying chp, cho and chq.
          chp.쐲(ref A_0.chp, A_2, A_4, A_6, A_8);
          cho.쐲(ref A_0.cho, A_2, A_4, A_6, A_8);
          cid.쐲(A_0.cid.cvh);
          A_11 = sg_雤.쬱;
        }
        if (0 != (A_9 & (sg_杹.nd.쐲 | sg_杹.nd.쓹)))
        {
          chq.쐲(ref A_0.chq, A_2, A_4, A_6, A_8);
        }
      }
      // copy_formats records whether nd.쐲 was asked for; nd.쓹 then turns on the format branch too,
      // but with copy_formats false each format is built from the destination cell's 풅 value and
      // src_format.정() instead of being taken from src_format.
      bool copy_formats = false;
      if (0 != (A_9 & sg_杹.nd.쐲))
      {
        copy_formats = true;
        첿(A_5, A_7);
      }
      if (0 != (A_9 & sg_杹.nd.쓹))
      {
        A_9 |= sg_杹.nd.쐲;
      }

      // Formats from another workbook have to be translated into this one.
      if (0 != (A_9 & sg_杹.nd.쐲) && !ReferenceEquals(A_0.ckl, ckl))
      {
        // cf stays null when both sheets share ckl, so source formats are then used as they stand.
        cf = ckl.ces();
      }

      bool called_column_value_set = false;
      // Without nd.쓹, nd.엀, nd.정, nd.죜 or a paste operation no per-cell work is needed, so values
      // go to a bulk 쐲 overload and formats to the format copier above.
      if (0 == (A_9 & (sg_杹.nd.쓹 | sg_杹.nd.엀 | sg_杹.nd.정 | sg_杹.nd.죜)) && !paste_op)
      {
        if (0 != (A_9 & sg_杹.nd.읎))
          called_column_value_set = 쐲(A_0, A_1, A_2, A_3,
            A_4, A_5, A_6, A_7, A_8, 0 != (A_9 & sg_杹.nd.욇), cbc);

        if (0 != (A_9 & sg_杹.nd.쐲))
          쐲(A_0, A_1, A_2, A_3,
          A_4, A_5, A_6, A_7, A_8);
      }
      else
      {
        for (int i = 0; i < num_dest_cols; i++)
        {
          int dest_col = A_6 + i;
          // With nd.죜 the roles swap: the destination column picks the source row and the
          // destination row picks the source column, so for source rows 1..2, columns 5..7 the
          // offsets i = 1, j = 2 read row 1 + 1 % 2 = 2, column 5 + 2 % 3 = 7.
          if (0 == (A_9 & sg_杹.nd.죜))
            src_col = A_2 + i % num_src_cols;
          else
            src_row = A_1 + i % num_src_rows;
          for (int j = 0; j < num_dest_rows; j++)
          {
            int dest_row = A_5 + j;
            bool do_cell = false;

            if (0 == (A_9 & sg_杹.nd.죜))
              src_row = A_1 + j % num_src_rows;
            else
              src_col = A_2 + j % num_src_cols;

            sg_烍 src_column = A_0.텩(src_col);
            // src_cell and src_value are read later only when has_src_value is true.
            has_src_value = src_column.쐲(src_row, ref src_cell, ref src_value);

            // With nd.정 a source cell without a value leaves the destination untouched: do_cell
            // makes both later format writes skip it and only limits the empty run below.
            if (!has_src_value && 0 != (A_9 & sg_杹.nd.정))
              do_cell = true;
            else
            {
              if (0 != (A_9 & sg_杹.nd.쐲))
              {
                sg_롑 src_format = A_0.풅(src_row, src_col);
                if (!ReferenceEquals(tmp_cell_format, src_format))
                {
                  tmp_cell_format = src_format;
                  sg_롑 odf;
                  // The result depends only on src_format except where tmp_cell_format is reset to
                  // null; there it also depends on the destination cell, so it must not be reused
                  // for the next cell with the same source format.
                  if (cjg && src_format.쬱() && copy_formats)
                    odf = ckl.ces().쐲(src_format);
                  else if (cf == null)
                  {
                    if (copy_formats)
                      odf = src_format;
                    else
                    {
                      tmp_cell_format = null;
                      odf = ckl.ces().쐲(풅(dest_row, dest_col), src_format.정());
                    }
                  }
                  else if (copy_formats)
                    odf = cf.정(src_format);
                  else
                  {
                    tmp_cell_format = null;
                    // Across workbooks, src_format.정() first goes through ckl.ᭋ().쐲 before cf
                    // combines it with the destination's 풅 value.
                    odf = cf.쐲(풅(dest_row, dest_col), ckl.ᭋ().쐲(src_format.정()));
                  }
                  odf.哑();
                  if (new_fmt != null)
                    new_fmt.圦();
                  new_fmt = odf;
                  // nd.엀 checks the result against the destination cell's 풅 value; when
                  // new_style.쓹(new_fmt) is false, a format built from new_fmt with new_style
                  // applied through 엀 replaces new_fmt with the same 哑 and 圦 pairing.
                  if (0 != (A_9 & sg_杹.nd.엀))
                  {
                    tmp_cell_format = null;
                    sg_롑 new_style = 풅(dest_row, dest_col);
                    if (!new_style.쓹(new_fmt))
                    {
                      sg_롑 rel = ckl.ces().엀(new_fmt);
                      rel.엀(new_style);
                      odf = ckl.ces().읎(rel);
                      odf.哑();
                      new_fmt.圦();
                      new_fmt = odf;
                    }
                  }
                }
                default_cell_format = new_fmt;
                sg_롑 dest_default_format = cil.정(dest_row);
                if (dest_default_format == null)
                  dest_default_format = chq.정(dest_col);
                if (ReferenceEquals(default_cell_format, dest_default_format))
                  default_cell_format = null;
              }

              // With a source value the write goes through src_value into the column 툰 gives for
              // dest_col; without one, base.쐲 is called for the single destination cell.
              if (0 != (A_9 & sg_杹.nd.읎))
              {
                if (has_src_value)
                {
                  sg_烍 dest_column = 툰(dest_col)[dest_col];
                  // Any true result is kept and passed to the final 정 call.
                  called_column_value_set |= src_value.쐲(
                    src_column, src_row, dest_column,
                    dest_row, 0 != (A_9 & sg_杹.nd.욇), cbc, true, copy_formats);
                }
                else
                  base.쐲(dest_row, dest_col, 1, true);
              }
              else if (paste_op)
              {
                sg_烍 dest_column = 텩(dest_col);
                bool has_dest_value = dest_column.쐲(dest_row, ref dest_cell, ref dest_value);

                sg_桀.ur src_values = null,
                     dest_values = null;
                // Only with nd.욇 are cells whose value passes 쓹() turned into value lists;
                // otherwise both sides are treated as plain values.
                if (0 != (A_9 & sg_杹.nd.욇))
                {
                  if (has_src_value && src_value.쓹())
                    src_values = src_value.쐲(A_0.䈩()).dnl();

                  if (has_dest_value && dest_value.쓹())
                    dest_values = dest_value.쐲(䈩()).dnl();
                }

                if (src_values == null && dest_values == null)
                {
                  // Only numbers and empty cells take part in the operation.
                  bool can_operate = has_src_value || has_dest_value;
                  // An empty side counts as 0; the operation runs only if at least one side has a
                  // value and each present value has type nm.쓹 or the default type, and any other
                  // type leaves the destination as it is. With an empty source and 5 in the
                  // destination, Subtract writes 5 - 0 = 5.
                  double src_number = 0;
                  if (has_src_value)
                  {
                    sg_杹.nm src_type = src_value.읎();
                    if (src_type == sg_杹.nm.쓹)
                      src_number = src_value.정();
                    else if (src_type != default(sg_杹.nm))
                      can_operate = false;
                  }

                  double dest_number = 0;
                  if (can_operate && has_dest_value)
                  {
                    sg_杹.nm dest_type = dest_value.읎();
                    if (dest_type == sg_杹.nm.쓹)
                      dest_number = dest_value.정();
                    else if (dest_type != default(sg_杹.nm))
                      can_operate = false;
                  }

                  if (can_operate)
                  {
                    bool val_error_set = false;
                    // Add, Multiply and Subtract are named; every other operation, Divide
                    // included, takes the default branch, where a zero divisor gives Div0 instead
                    // of a number.
                    switch (A_10)
                    {
                      case SpreadsheetGear.PasteOperation.Add:
                        dest_number += src_number;
                        break;
                      case SpreadsheetGear.PasteOperation.Multiply:
                        dest_number *= src_number;
                        break;
                      case SpreadsheetGear.PasteOperation.Subtract:
                        dest_number -= src_number;
                        break;
                      default:
                        if (src_number != 0)
                          dest_number /= src_number;
                        else
                        {
                          result_value.쐲(SpreadsheetGear.ValueError.Div0);
                          val_error_set = true;
                        }
                        break;
                    }
                    if (val_error_set == false)
                    {
                      // A size above double.MaxValue, which includes infinity and NaN, gives the
                      // Num error, and sizes below 2.2250738585072014e-308, the smallest normal
                      // double, are stored as 0.0; 1e308 * 10 overflows to infinity and is stored
                      // as Num.
                      double abs_dest_number = System.Math.Abs(dest_number);
                      if (abs_dest_number <= double.MaxValue)
                      {
                        if (abs_dest_number >= 2.2250738585072014e-308)
                          result_value.쐲(dest_number);
                        else
                          result_value.쐲(0.0);
                      }
                      else
                        result_value.쐲(SpreadsheetGear.ValueError.Num);
                    }
                    // Row -1 is passed as the source row when the computed value is written into
                    // the destination column.
                    result_value.쐲(src_column, -1, 툰(dest_col)[dest_col],
                      dest_row, true, cbc, true, copy_formats);
                  }
                }
                else
                {
                  if (src_values != null)
                  {
                    bool as_enqueued;
                    // src_values can be non-null only under nd.욇, the flag that also creates cbc,
                    // so cbc is not null here; cbc.쐲 rebuilds the source list for the destination
                    // position.
                    sg_荵 rds = src_column.dyj.bcv[src_cell.dyq].쐲(cjl(), out as_enqueued);
                    src_values = new sg_桀.屟(cbc.쐲(src_values, src_row, src_col, dest_row,
                      dest_col, rds, this, as_enqueued));
                  }
                  else if (has_src_value)
                    src_values = src_value.쐲(src_column, ckl);
                  else
                    src_values = 䋰().ees;

                  // Both operands pass through 䋰().쓹 before the operation, and the result passes
                  // through it again afterwards.
                  src_values = 䋰().쓹(src_values);

                  if (dest_values != null)
                    dest_values = new sg_桀.屟(dest_values);
                  else if (has_dest_value)
                    dest_values = dest_value.쐲(dest_column, ckl);
                  else
                    dest_values = 䋰().ees;
                  dest_values = 䋰().쓹(dest_values);

                  // The two slots of 䋰().킢 hold the destination and source lists only while the
                  // operation runs and are set back to null afterwards.
                  sg_桀.ur[] ba = 䋰().킢;
                  ba[0] = dest_values;
                  ba[1] = src_values;
                  switch (A_10)
                  {
                    case SpreadsheetGear.PasteOperation.Add:
                      dest_values = 䋰().쐲(dest_values, src_values, 0);
                      break;
                    case SpreadsheetGear.PasteOperation.Multiply:
                      dest_values = 䋰().엀(dest_values, src_values, 0);
                      break;
                    case SpreadsheetGear.PasteOperation.Subtract:
                      dest_values = 䋰().읎(dest_values, src_values, 0);
                      break;
                    default:
                      dest_values = 䋰().쓹(dest_values, src_values, 0);
                      break;
                  }
                  dest_values = 䋰().쓹(dest_values);

                  ba[0] = ba[1] = null;

                  dest_values = 䋰().쐲(dest_values, sg_荵.쐲, true);

                  쐲(dest_row, dest_col, dest_values);

                  // This branch always calls 쐲 for the cell, so the flag is set without checking a
                  // result.
                  called_column_value_set = true;
                }
              }
            }

            // Runs are taken only in the untransposed layout and while j is inside the first copy
            // of the source block, since run_length starts at num_src_rows - j.
            if (!has_src_value && 0 == (A_9 & sg_杹.nd.죜) && num_src_rows - j > 1)
            {
              // Handle a run of rows with the same format and no values at once.
              int run_length = num_src_rows - j;
              // When formats are copied, the run is cut to the stretch that both sheets report
              // through 쐲(ref end, column); when values or a paste are involved, it is also cut to
              // the shorter 텩(row) distance of both columns.
              if (0 != (A_9 & sg_杹.nd.쐲) && !do_cell)
              {
                int src_run_end = src_row;
                A_0.쐲(ref src_run_end, src_col);
                int dest_run_end = dest_row;
                쐲(ref dest_run_end, dest_col);
                int max_run = System.Math.Min(src_run_end - src_row, dest_run_end - dest_row);
                if (max_run < run_length)
                  run_length = max_run;
              }

              if (0 != (A_9 & sg_杹.nd.읎) | paste_op | do_cell)
              {
                int max_empty_run =
                  System.Math.Min(텩(dest_col).텩(dest_row) - dest_row,
                  A_0.텩(src_col).텩(src_row) - src_row);
                if (max_empty_run < run_length)
                  run_length = max_empty_run;
              }

              // One format write covers the whole run, and j skips the rest of it.
              if (0 != (A_9 & sg_杹.nd.쐲) && !do_cell)
                쐲(dest_row, dest_col, dest_row + run_length - 1, default_cell_format);

              j += run_length - 1;
              // Whole empty columns beyond the allocated ones: skip the columns that share the same format.
              if (run_length == num_dest_rows
                && default_cell_format == null
                && src_col >= A_0.ckn.Length
                && src_col >= A_0.chn.Length
                && dest_col >= ckn.Length
                && dest_col >= chn.Length)
              {
                int src_last_col = A_0.chq.즣(src_col);
                int dest_last_col = chq.즣(dest_col);
                int max_cols = System.Math.Min(src_last_col - src_col,
                  dest_last_col - dest_col);
                // Same bound as in the format copier: the skip never passes the end of the current
                // source cycle.
                i += System.Math.Min(max_cols,
                  num_src_cols - (src_col - A_2)) - 1;
              }
            }
            else if (0 != (A_9 & sg_杹.nd.쐲) && !do_cell)
              쐲(dest_row, dest_col, default_cell_format);
          }
        }
        if (new_fmt != null)
          new_fmt.圦();
      }

      // 정 gets the destination column span and whether any value setter returned true.
      if (0 != (A_9 & sg_杹.nd.읎) | paste_op)
        정(A_6, A_8, called_column_value_set);
    }

    /// <summary>
    /// Copies chp and cho from A_0 with the same four bounds; only cho takes the extra 104.
    /// </summary>
    internal void 쐲(sg_杹 A_0, int A_1, int A_2, int A_3, int A_4)
    {
      chp.쐲(ref A_0.chp, A_1, A_2, A_3, A_4);
      cho.쐲(ref A_0.cho, A_1, A_2, A_3, A_4, 104);
    }

    /// <summary>
    /// Does nothing when A_0.cim is null; otherwise it goes through 㖹() with both rectangles and
    /// the flag.
    /// </summary>
    internal void 쐲(sg_杹 A_0, int A_1, int A_2,
      int A_3, int A_4, int A_5, int A_6, int A_7, int A_8,
      bool A_9)
    {
      sg_亙.ek.en v5 = A_0.cim;
      if (v5 != null)
        㖹().쐲(v5, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9);
    }

    /// <summary>
    /// Hands chr the source sheet's chr, the context in A_0 and both rectangles; 쓹 below does the
    /// same for chs.
    /// </summary>
    internal void 쐲(sg_桀.嬉 A_0,
      sg_杹 A_1, int A_2, int A_3, int A_4, int A_5,
      int A_6, int A_7, int A_8, int A_9)
    {
      chr.쐲(A_0, A_1.chr, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9);
    }
    internal void 쓹(sg_桀.嬉 A_0,
      sg_杹 A_1, int A_2, int A_3, int A_4, int A_5,
      int A_6, int A_7, int A_8, int A_9)
    {
      chs.쐲(A_0, A_1.chs, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9);
    }

    /// <summary>
    /// Copies each entry of A_0.cje whose range meets the source rectangle, tested with 죜, into
    /// every repeat of the destination; repeat origins step from (A_5, A_6) by the source height
    /// and width while they stay within A_7 and A_8.
    /// </summary>
    internal void 쓹(sg_杹 A_0,
      int A_1, int A_2, int A_3, int A_4, int A_5, int A_6, int A_7, int A_8)
    {
      for (int i = 0; i < A_0.cje.읎(); i++)
      {
        sg_謻 lt = A_0.cje.쓹(i);
        if (lt.엀().죜(A_1, A_2, A_3, A_4))
        {
          for (int j = A_5; j <= A_7; j += A_3 - A_1 + 1)
          {
            for (int k = A_6; k <= A_8; k += A_4 - A_2 + 1)
            {
              // lt.엀() is read again for each repeat, and each bound is clamped to the source
              // rectangle before the shift, so only the overlapping part is placed.
              sg_ꣅ bb = lt.엀();
              if (bb.첿() < A_1)
                bb.엀(A_1);
              if (bb.욇() < A_2)
                bb.쐲(A_2);
              if (bb.춆() > A_3)
                bb.욇(A_3);
              if (bb.읎() > A_4)
                bb.쓹(A_4);
              // The shift is the repeat origin minus the source origin: a source at row 10 placed
              // at row 30 moves the range 20 rows.
              bb.엀(j - A_1, k - A_2);
              cje.쐲(lt, bb);
            }
          }
        }
      }
    }

    /// <summary>
    /// Folds one more border value into a running one: when A_0.쐲(ref A_1) is false, A_1 replaces
    /// A_0 if A_0.엀() holds or A_3 marks the first cell; otherwise, or when A_1.엀() holds, A_2 is
    /// set. A_2 is never cleared here.
    /// </summary>
    private void 쐲(ref sg_漿 A_0, sg_漿 A_1,
      ref bool A_2, bool A_3)
    {
      if (!A_0.쐲(ref A_1))
      {
        if (A_1.엀())
          A_2 = true;
        else
        {
          if (A_0.엀() || A_3)
            A_0 = A_1;
          else
            A_2 = true;
        }
      }
    }

    /// <summary>
    /// Outlines rows A_0..A_2, columns A_1..A_3: it gathers one value per edge from slots 0 to 3 of
    /// 춆() along that edge, then rewrites the range so each outer-edge slot gets the gathered value
    /// unless its flag is set, and every other slot gets sg_漿.dxv.
    /// </summary>
    internal void 쩪(int A_0, int A_1, int A_2, int A_3)
    {
      sg_漿[] new_borders = null;

      sg_롑 gcell = 풅(A_0, A_1);
      sg_漿
        largest_left = gcell.춆().쐲(0),
        largest_right = gcell.춆().쐲(1),
        largest_top = gcell.춆().쐲(2),
        largest_bottom = gcell.춆().쐲(3);

      // The left and top flags start from the first cell's own value passing 엀(); right and bottom
      // start false and are decided by the loops.
      bool ubiquitous_left = largest_left.엀(),
        ubiquitous_top = largest_top.엀(),
        ubiquitous_right = false, ubiquitous_bottom = false;
      sg_漿 tmp_innard = default(sg_漿);

      // Top and bottom borders along the first and last row.
      for (int i = A_1; i <= A_3; i++)
      {
        sg_롑 cell = 풅(A_0, i);
        쐲(ref largest_top, cell.춆().쐲(2),
          ref ubiquitous_top, i == A_1);
        // In a single-row range the bottom edge reads the same cells as the top.
        if (A_0 != A_2)
          cell = 풅(A_2, i);
        쐲(ref largest_bottom, cell.춆().쐲(3),
          ref ubiquitous_bottom, i == A_1);
      }

      // Left and right borders along the first and last column.
      int j = A_0;
      while (j <= A_2)
      {
        int col;
        // The left edge is read at column A_1 and the right at A_3 through the 4-argument 쐲, which
        // also gives a row bound in its out value; the smaller bound decides how far j jumps, and
        // the first row is always read alone.
        sg_롑 s = 쐲(j, A_2, A_1, out col);
        쐲(ref largest_left, s.춆().쐲(0), ref ubiquitous_left,
          j == A_0);

        if (A_1 != A_3)
        {
          int run_end;
          s = 쐲(j, A_2, A_3, out run_end);
          if (run_end < col)
            col = run_end;
        }
        쐲(ref largest_right, s.춆().쐲(1), ref ubiquitous_right,
             j == A_0);
        if (j == A_0 || (col == A_2 && j < A_2))
          j++;
        else
          j = col + 1;
      }

      // A set flag replaces the edge value with dxv; an unflagged value that passes 엀() sets the
      // flag, so that edge also writes dxv below.
      if (ubiquitous_left)
        largest_left = sg_漿.dxv;
      else if (largest_left.엀())
        ubiquitous_left = true;
      if (ubiquitous_right)
        largest_right = sg_漿.dxv;
      else if (largest_right.엀())
        ubiquitous_right = true;
      if (ubiquitous_top)
        largest_top = sg_漿.dxv;
      else if (largest_top.엀())
        ubiquitous_top = true;
      if (ubiquitous_bottom)
        largest_bottom = sg_漿.dxv;
      else if (largest_bottom.엀())
        ubiquitous_bottom = true;

      // With all four flags set every slot gets dxv, so only cells whose 춆().쬱() is nonzero are
      // given a new value.
      bool all_ubiquitous = ubiquitous_left & ubiquitous_right & ubiquitous_top & ubiquitous_bottom;

      for (int column = A_1; column <= A_3; column++)
      {
        int row = A_0;
        do
        {
          gcell = 풅(A_0, A_1);
          gcell.춆().쬱();
          int run_end_row;
          sg_롑 current = 쐲(row, A_2, column, out run_end_row);
          // The first row, and the last row when reached, form runs of their own, because the top
          // slot applies only on row A_0 and the bottom slot only on row A_2.
          if (row == A_0)
            run_end_row = A_0;
          else if (run_end_row == A_2 && row < A_2)
            run_end_row--;
          sg_롑 next_gcell = gcell;
          if (!all_ubiquitous || current.춆().쬱() != 0)
          {
            if (new_borders == null)
              new_borders = new sg_漿[4];
            for (int m = 0; m < 4; m++)
            {
              bool use_default = true;
              switch (m)
              {
                case 0:
                  if (column == A_1)
                  {
                    use_default = ubiquitous_left;
                    tmp_innard = largest_left;
                  }
                  break;
                case 1:
                  if (column == A_3)
                  {
                    use_default = ubiquitous_right;
                    tmp_innard = largest_right;
                  }
                  break;
                case 2:
                  if (row == A_0)
                  {
                    use_default = ubiquitous_top;
                    tmp_innard = largest_top;
                  }
                  break;
                case 3:
                  if (row == A_2)
                  {
                    use_default = ubiquitous_bottom;
                    tmp_innard = largest_bottom;
                  }
                  break;
              }
              // Outside its edge a slot keeps use_default true and gets dxv.
              new_borders[m] = use_default ? sg_漿.dxv : tmp_innard;
            }
            next_gcell = gcell.쐲(new_borders);
          }
          // Only runs whose value differs by reference from the new one are rewritten.
          if (!ReferenceEquals(current, next_gcell))
            쐲(row, column, run_end_row, column, next_gcell);
          row = run_end_row + 1;
        } while (row <= A_2);
      }
    }

    /// <summary>
    /// Deletes rows A_0..A_2, columns A_1..A_3 and closes the gap by moving the cells to the right
    /// leftwards or the cells below upwards, then moves chz, cje, chr, chs and chc by the same
    /// offset.
    /// </summary>
    internal void 쐲(
      int A_0,
      int A_1,
      int A_2,
      int A_3,
      SpreadsheetGear.DeleteShiftDirection A_4)
    {
      int num_cols = A_3 - A_1 + 1;
      int num_rows = A_2 - A_0 + 1;

      int row_shift = 0;
      int col_shift = 0;

      // The deleted rectangle is cleared in four stores before anything moves.
      쐲(A_0, A_1, A_2, A_3, false);
      읎(A_0, A_1, A_2, A_3);
      정(A_0, A_1, A_2, A_3);
      욇(A_0, A_1, A_2, A_3);

      if (A_4 == SpreadsheetGear.DeleteShiftDirection.Left)
      {
        쐲(A_0, A_1, A_2, 16383, false, true, true);

        col_shift = -num_cols;

        // A full-height delete removes whole columns, so each column-keyed store is shifted at A_1
        // by num_cols.
        if (num_rows == 1048576)
        {
          chp.읎(A_1, num_cols);
          cho.읎(A_1, num_cols);
          cid.쐲(false);
          chq.욇(A_1, num_cols);
          for (int k = 0; k < ciu.쐲(); k++)
            ciu.쓹(k).욇(A_1, num_cols);
          cjc.욇(A_1, num_cols);

          int i;

          // ckn slides left in place, and each moved column gets its new index in dyn: with 10
          // entries and columns 2..3 deleted, entries 4..9 move to 2..7 and slots 8 and 9 get new
          // sg_烍 objects.
          int actual_cols_to_move = ckn.Length - 1 - A_3;
          if (actual_cols_to_move > 0)
          {
            for (i = A_1; i < A_1 + actual_cols_to_move; i++)
            {
              sg_烍 temp_column = ckn[i + num_cols];
              temp_column.dyn = i;
              ckn[i] = temp_column;
            }
            for (; i < ckn.Length; i++)
              ckn[i] = new sg_烍(this, i);
          }
          // chn entries of the deleted columns get 쩪() before later entries are moved down over
          // them, and freed tail slots become new bl objects filled through 쐲 with ckl.ces().
          for (i = A_1; i <= A_3 && i < chn.Length; i++)
            chn[i].쩪();

          int count = chn.Length - (A_3 + 1);
          if (count > 0)
            sg_㣕.쐲(chn, A_3 + 1, chn, A_1, count);
          for (i = System.Math.Max(chn.Length - num_cols, A_1);
            i <= A_3 && i < chn.Length; i++)
            chn[i].쩪();
          for (; i < chn.Length; i++)
          {
            chn[i] = new bl();
            chn[i].쐲(ckl.ces(), default(sg_롑), 1048575);
          }
        }
        else
        {
          // In a partial-height delete each column takes rows A_0..A_2 from the column num_cols to
          // its right, as far as that column has cells, and any rows left over are passed to
          // ckn[i].엀.
          for (int i = A_1; i < ckn.Length; i++)
          {
            int rows_moved = 0;
            if (i + num_cols < ckn.Length)
            {
              sg_烍 old_to_new_column = ckn[i + num_cols];
              // The row bound is capped by the source column's 쩪() - 1; if it falls below A_0 or
              // 엀(A_0, bound) is false, nothing is moved for this column.
              int last_row_on_deleted_rows = System.Math.Min(A_2, old_to_new_column.쩪() - 1);
              if (last_row_on_deleted_rows >= A_0
                && old_to_new_column.엀(A_0, last_row_on_deleted_rows))
              {
                rows_moved = last_row_on_deleted_rows - A_0 + 1;
                sg_烍 new_column = ckn[i];
                new_column.쐲(old_to_new_column, A_0, A_0, rows_moved, rows_moved,
                  false, true, default(sg_桀.嬉), false, false, true);
                new_column.쩪(A_0, last_row_on_deleted_rows);
              }
            }
            if (rows_moved < num_rows)
              ckn[i].엀(A_0 + rows_moved, num_rows - rows_moved, false);
          }

          // Formats are moved cell by cell for each column up to the larger of chn's end and
          // chq.죜(), writing only where the incoming value differs by reference.
          int last_col = System.Math.Max(chn.Length - 1, chq.죜());
          for (int i = A_1; i <= last_col; i++)
          {
            if (i < chn.Length)
              chn[i].엀(A_0, A_2);
            for (int k = A_0; k <= A_2; k++)
            {
              sg_롑 cell_to_move_into_A_1 =
                i <= 16383 ? 풅(k, i + num_cols) : ṧ();
              if (!ReferenceEquals(풅(k, i), cell_to_move_into_A_1))
              {
                쓹(i);
                chn[i].쐲(k, cell_to_move_into_A_1);
              }
            }
          }
        }

        // The rectangle now extends to column 16383, so the shifts at the end move everything
        // right of the deleted block.
        A_3 = 16383;
      }
      else
      {
        쐲(A_0, A_1, 1048575, A_3, true, false, true);

        row_shift = -num_rows;

        // Stores keyed by row are shifted only for a full-width delete, or when chd is set and
        // chc.쐲 accepts the rectangle.
        if (num_cols == 16384
          || chd
          && chc.쐲(A_0, A_1, A_2, A_3))
        {
          cij.읎(A_0, num_rows);
          cii.읎(A_0, num_rows);
          cid.쓹(false);
          cil.욇(A_0, num_rows);
        }

        if (num_cols == 16384)
        {
          for (int k = 0; k < ciu.쐲(); k++)
            ciu.쓹(k).쓹(A_0, num_rows);
          chw.엀(A_0, num_rows);
        }

        // Columns are processed up to the last one that ckn, chn or chq reaches, but never past
        // A_3.
        int right_column = System.Math.Max(ckn.Length, chn.Length) - 1;
        right_column = System.Math.Max(right_column, chq.죜());
        if (right_column > A_3)
          right_column = A_3;
        for (int i = A_1; i <= right_column; i++)
        {
          // For a full-width delete, or when cil.쩪(A_0, 1048575) holds, chn[i] shifts its rows in
          // one call; otherwise formats are rebuilt run by run.
          if (num_cols == 16384 || cil.쩪(A_0, 1048575))
          {
            if (i < chn.Length)
              chn[i].욇(A_0, num_rows);
          }
          else
          {
            쓹(i);
            int row = A_0;
            while (true)
            {
              // moved_cell comes from num_rows below, or from chq's column value once that row
              // would pass 1048575; it is written as null when it equals the row or column value
              // by reference.
              sg_롑 moved_cell = row + num_rows <= 1048575
                                 ? 풅(row + num_rows, i)
                                 : chq.정(i);
              sg_롑 default_cell = cil.정(row);
              if (default_cell == null)
                default_cell = chq.정(i);
              int run_end = row;
              쐲(ref run_end, i);
              // Each step covers the shorter of the stretch here and the stretch at the source
              // row, so one value fits the whole run; the loop ends when this sheet's stretch
              // reaches 1048576.
              int run_length = run_end - row;
              int source_row = row + num_rows;
              if (source_row < 1048576)
              {
                쐲(ref source_row, i);
                if (run_length > source_row - (row + num_rows))
                  run_length = source_row - (row + num_rows);
              }
              chn[i].쓹(row,
                row + run_length - 1,
                ReferenceEquals(default_cell, moved_cell) ? null : moved_cell);

              if (run_end == 1048576)
                break;
              row += run_length;
            }
          }
          if (i < ckn.Length)
          {
            // Only rows that ckn[i] holds are deleted: with A_0 = 5, A_2 = 9 and 쩪() = 8, min(10,
            // 8) - 5 = 3 rows are passed to 쬱.
            int rows_to_delete = System.Math.Min(A_2 + 1,
              ckn[i].쩪()) - A_0;
            if (rows_to_delete > 0)
              ckn[i].쬱(A_0, rows_to_delete);
          }
        }

        // Extended to row 1048575 for the same reason as in the left case.
        A_2 = 1048575;
      }

      chz.쐲(A_0, A_1, A_2, A_3,
        row_shift, col_shift);
      cje.쐲(A_0, A_1, A_2, A_3, row_shift, col_shift);
      chr.쐲(A_0, A_1, A_2, A_3, row_shift, col_shift);
      chs.쐲(A_0, A_1, A_2, A_3, row_shift, col_shift);

      // chc gets the original rectangle size, rebuilt from num_rows and num_cols, because A_2 or
      // A_3 was widened above.
      if (chc != null)
        chc.쐲(A_0, A_1, A_0 + num_rows - 1, A_1 + num_cols - 1,
          row_shift, col_shift);

      // The sg_桀.寐 pass runs after every store has moved, followed by 첿 and 정 over the widened
      // bounds.
      new sg_桀.寐(this, A_0, A_1, A_2, A_3,
        row_shift, col_shift).쐲();

      첿(A_0, A_2);

      정(A_1, A_3, true);
    }

    internal bool 쓹(sg_겨 A_0)
    {
      // Passes the cib field and A_0 by reference to ckj.ⱥ().욇 and returns its result.
      return ckj.ⱥ().욇(ref cib, ref A_0);
    }

    /// <summary>
    /// Maps each listed sg_聙 value to a ValueError; unlisted values fall back to NA, the same
    /// result as sg_聙.죜.
    /// </summary>
    internal static SpreadsheetGear.ValueError 쐲(sg_聙 A_0)
    {
      switch (A_0)
      {
        case sg_聙.쓹:
          return SpreadsheetGear.ValueError.Div0;
        case sg_聙.죜:
          return SpreadsheetGear.ValueError.NA;
        case sg_聙.읎:
          return SpreadsheetGear.ValueError.Name;
        case sg_聙.쐲:
          return SpreadsheetGear.ValueError.Null;
        case sg_聙.정:
          return SpreadsheetGear.ValueError.Num;
        case sg_聙.욇:
          return SpreadsheetGear.ValueError.Ref;
        case sg_聙.엀:
          return SpreadsheetGear.ValueError.Value;
        default:
          return SpreadsheetGear.ValueError.NA;
      }
    }

    internal void 쐲(sg_桀.婂 A_0)
    {
      // A_0 goes to cim only when it exists, and to chr and chs in every case.
      if (cim != null)
        cim.쐲(A_0);
      chr.쐲(A_0);
      chs.쐲(A_0);
    }

    internal void 쐲(out int A_0, out int A_1)
    {
      cjd.쬱().쐲(out A_0, out A_1);
    }

    internal int 쐲(sg_왏 A_0, int A_1, int A_2, bool A_3)
    {
      int max_width = 읎(A_0, A_1);
      // The result is min(min_width, num_drops) floored at 0, where min_width never exceeds
      // max_width and equals it when A_3 is true: with max_width 10, 쓹(A_0, A_2) = 4 and 7 from 쩪,
      // the result is 4.
      int min_width = System.Math.Min(A_3 ? max_width : 쓹(A_0, A_2),
        max_width);
      sg_臧 needed_initial_value = chq.정().읎();
      // The column passed to 쩪 is found from A_0 using sg_샞.혓 and the value 읎() gives for chq.정().
      int reader_column = A_0.__n9e5648ed033015db25713a1a(sg_샞.혓,
        needed_initial_value);
      int num_drops = A_0.쩪(reader_column);

      return System.Math.Max(
        System.Math.Min(min_width, num_drops),
        0);
    }

    internal int 쐲(sg_왏 A_0, int A_1)
    {
      return A_0.쩪(A_1 + 24);
    }

    internal int 쓹(sg_왏 A_0, int A_1)
    {
      // Returns 0 when A_1 is 16384 or 첿(A_1) holds; otherwise A_0.쓹 is applied to chp.죜(A_1).
      return (A_1 != 16384 && !첿(A_1))
        ? A_0.쓹(chp.죜(A_1))
        : 0;
    }
  }
}
