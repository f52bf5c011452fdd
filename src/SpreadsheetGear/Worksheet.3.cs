/*
 * Part of sg_杹 holding two nested helpers and the start of a third. The na struct is a per-cell
 * value slot: cop records the kind, com holds the number, error code, 0/1 boolean or string-store
 * slot for that kind, coo keeps nb flags, and con indexes workbook.fcm(), whose entry supplies the
 * sg_烍 that 핌 evaluates. Its methods normalise writes, so zero and subnormal numbers become kind
 * 0, and release string slots when the kind changes. They also refresh the cell through 풅 before
 * most reads and push values to evaluation contexts or visitors. The nf class keeps sg_ꣅ ranges
 * sorted by first row and answers overlap, containment and expansion queries, and it inserts,
 * shifts, removes, copies and writes them. nn keeps a growable array of items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using SpreadsheetGear.Advanced.Cells;

namespace SpreadsheetGear {
  internal partial class sg_杹 : sg_熔, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, sg_钏, ITab, sg_裦<sg_杹> {
    internal partial struct na {
      /// <summary>
      /// Bit flags kept in coo and read through 읎(). 쓹 is set by coq, cleared by 힡 and tested by
      /// 쐲(). 엀 makes numeric writes call 춆(workbook, cellIndex). 욇 is toggled by ᝨ and ᠯ. 읎 is
      /// read by cor() and makes 쯸 and 칍(workbook, cellIndex) hand the cell to workbook.fab.
      /// </summary>
      [Flags]
      internal enum nb {
        쐲 = 0,
        쓹 = 1,
        엀 = 2,
        욇 = 4,
        읎 = 8,
        정 = 0xFFE0,
      };

      /// <summary>
      /// entryIndex is captured before con is reset to 0, and the final entries[entryIndex].쐲 call
      /// uses that captured index. When 정() yields a nonzero slot, it goes to cih of the sheet from
      /// the entry's 힡() and the kind becomes nm.쓹, with com left unchanged.
      /// </summary>
      internal void 쯸(sg_뛃 workbook, int cellIndex) {
        int entryIndex = 쬱();
        sg_烍.yl[] entries = workbook.fcm();
        if (cor()) {
          workbook.fab.쓹(new sg_烍.yk(entries[entryIndex].dzz, cellIndex));
        }
        int slot = 정();
        if (slot != 0) {
          entries[entryIndex].힡().cih.쓹(slot);
          cop = (byte)nm.쓹;
        }
        con = 0;
        entries[entryIndex].쐲(entryIndex, cellIndex);
      }
      internal void 힡() {
        this.쐲(this.읎() & ~(sg_杹.na.nb.쓹));
      }
      internal void 첿(sg_뛃 workbook) {
        workbook.fcm()[쬱()].쯸();
      }
      internal void ᝨ() {
        this.쐲(this.읎() | sg_杹.na.nb.욇);
      }
      internal void ᠯ() {
        this.쐲(this.읎() & ~sg_杹.na.nb.욇);
      }
      internal void 춆(sg_뛃 workbook) {
        this.쐲(workbook, nm.정);
      }
      internal void coq() {
        this.쐲(this.읎() | sg_杹.na.nb.쓹);
      }
      /// <summary>
      /// Copies this cell's value into target by kind after 풅 has refreshed it. Numbers go through
      /// target.욇, so target's string slot is released and its 엀 flag honoured. Text is copied from
      /// this cell's slot into a slot in target's own store. A kind outside the listed cases leaves
      /// target untouched.
      /// </summary>
      internal void 쐲(ref sg_羒.zf context, ref na target) {
        풅(ref context);
        switch (ᦽ()) {
        case nm.쓹: target.욇(ref context, this.com); break;
        case nm.쐲: target.쿛(context.eiy); break;
        case nm.엀: target.쐲(target.텩(context.eiy), ref 쓹(context.eiy)[쓹()]); break;
        case nm.정: target.춆(context.eiy); break;
        case nm.욇: target.쐲(context.eiy, 킢()); break;
        case nm.읎: target.쐲(context.eiy, 죜()); break;
        default: return;
        }
      }
      /// <summary>
      /// Passes cellIndex to the fcm() entry's 춆, then clears flag 쓹.
      /// </summary>
      internal void 첿(sg_뛃 workbook, int cellIndex) {
        workbook.fcm()[쬱()].춆(cellIndex);
        this.힡();
      }
      internal void 쿛(ref sg_羒.zf context) {
        this.쐲(ref context, context.ejp);
      }
      /// <summary>
      /// A nonzero value switches the kind to nm.쓹, releasing any string slot first, and with flag
      /// 엀 lets 춆 adjust it. Zero is stored as kind 0 with com 0 rather than as a number, so 텩 and
      /// 툰 still read it as 0. When context.ᦽ() is false, the kind becomes nm.읎 through 쐲(workbook,
      /// nm), which also calls eaq on the entry; com then takes context.풅(), and context.ekt() runs
      /// last.
      /// </summary>
      internal void 쐲(ref sg_羒.zf context, double value) {
        if (context.ᦽ()) {
          if (value != 0) {
            if (ᦽ() != nm.쓹) {
              칍(context.eiy);
            }
            com = value;
            if ((읎() & nb.엀) != 0) {
              this.춆(context.eiy, context.칍());
            }
          } else if (ᦽ() != 0) {
            this.켔(context.eiy);
            this.com = 0;
          }
        } else {
          this.쐲(context.eiy, nm.읎);
          this.쐲(context.풅());
          context.ekt();
        }
      }
      /// <summary>
      /// Same write as the success branch of the overload above, without checking context.ᦽ().
      /// </summary>
      internal void 쓹(ref sg_羒.zf context, double value) {
        if (value != 0) {
          if (ᦽ() != nm.쓹) {
            칍(context.eiy);
          }
          com = value;
          if ((읎() & nb.엀) != 0) {
            this.춆(context.eiy, context.칍());
          }
        } else if (ᦽ() != 0) {
          this.켔(context.eiy);
          this.com = 0;
        }
      }
      /// <summary>
      /// NaN fails the first test because Math.Abs(NaN) is NaN, and infinities exceed
      /// double.MaxValue; both store ValueError.Num under kind nm.읎. Magnitudes below
      /// 2.2250738585072014e-308, the smallest normal double, count as zero: 1e-310 ends as kind 0
      /// with com 0, while 1e-300 is stored as a number.
      /// </summary>
      internal void 엀(ref sg_羒.zf context, double value) {
        double magnitude = System.Math.Abs(value);
        if (context.ᦽ()) {
          if (magnitude <= double.MaxValue) {
            if (magnitude >= 2.2250738585072014e-308) {
              if (ᦽ() != nm.쓹) {
                칍(context.eiy);
              }
              com = value;
              if ((읎() & nb.엀) != 0) {
                this.춆(context.eiy, context.칍());
              }
            } else if (ᦽ() != 0) {
              this.켔(context.eiy);
              this.com = 0;
            }
          } else {
            this.쐲(context.eiy, nm.읎);
            this.쐲(ValueError.Num);
          }
        } else {
          this.쐲(context.eiy, nm.읎);
          this.쐲(context.풅());
          context.ekt();
        }
      }
      /// <summary>
      /// Unlike the overloads above, this keeps kind nm.쓹 even when the value is zero.
      /// </summary>
      internal void 욇(ref sg_羒.zf context, double value) {
        if (ᦽ() != nm.쓹) {
          this.칍(context.eiy);
        }
        this.com = value;
        if ((읎() & sg_杹.na.nb.엀) != 0) {
          this.춆(context.eiy, context.칍());
        }
      }
      /// <summary>
      /// Passes com by reference to the result of the sheet's 켔 so it can be rewritten. If it comes
      /// back exactly 0, the kind drops to 0, matching how zero is stored elsewhere.
      /// </summary>
      internal void 춆(sg_뛃 workbook, int cellIndex) {
        this.텩(workbook).켔(cellIndex, this.욇(workbook)).쐲(ref this.com);
        if (this.com == 0) {
          cop = 0;
        }
      }
      /// <summary>
      /// Setting the current kind again does nothing, eaq included. Otherwise the entry's eaq runs,
      /// and the string slot is freed when leaving nm.엀. com is not touched, so callers set it
      /// afterwards.
      /// </summary>
      internal void 쐲(sg_뛃 workbook, nm kind) {
        if (ᦽ() == kind) {
          return;
        }
        sg_烍.yl[] entries = workbook.fcm();
        entries[쬱()].eaq();
        if (ᦽ() == nm.엀) {
          this.쐲(entries[쬱()].힡());
        }
        cop = ((byte)kind);
      }
      /// <summary>
      /// Returns string slot 쓹() to the sheet's cih.
      /// </summary>
      private void 쐲(sg_杹 sheet) {
        sheet.cih.엀(this.쓹());
      }
      /// <summary>
      /// Like 쐲(workbook, nm.쓹), but without the entry's eaq call; it also runs when the kind is
      /// already nm.쓹.
      /// </summary>
      internal void 칍(sg_뛃 workbook) {
        if (ᦽ() == nm.엀) {
          this.쐲(this.텩(workbook));
        }
        cop = ((byte)nm.쓹);
      }
      /// <summary>
      /// Like 칍, but leaves kind 0; callers reset com themselves.
      /// </summary>
      internal void 켔(sg_뛃 workbook) {
        if (ᦽ() == nm.엀) {
          this.쐲(this.텩(workbook));
        }
        cop = 0;
      }
      /// <summary>
      /// Empty text is kept as kind nm.정 with no string slot. Other text gets a slot sized for its
      /// length from 쓹(sheet, length).
      /// </summary>
      internal void 쐲(sg_뛃 workbook, string text) {
        int length = text.Length;
        if (length == 0) {
          this.쐲(workbook, nm.정);
        } else {
          sg_杹 sheet = this.텩(workbook);
          int slot = this.쓹(sheet, length);
          this.엀(sheet)[slot].정(text);
        }
      }
      /// <summary>
      /// An existing nm.엀 slot is reused and regrown only when its 첿() is smaller than length, and
      /// the changed value is stored back with strings.쐲(slot, existing). Otherwise a new entry is
      /// added, the kind becomes nm.엀, com records the slot, and the sheet's 䈩() entry gets eaq.
      /// </summary>
      internal int 쓹(sg_杹 sheet, int length) {
        sg_㖹<sg_겨> strings = this.쓹(sheet);
        int slot;
        if (ᦽ() == nm.엀) {
          slot = this.쓹();
          sg_겨 existing = strings.쐲(slot);
          if (existing.첿() < length) {
            existing.쐲(sg_겨.욇(length));
            strings.쐲(slot, existing);
          }
        } else {
          sg_겨 created;  created = new sg_겨();
          created.쐲(sg_겨.욇(length));
          slot = strings.쐲(created);
          cop = ((byte)nm.엀);
          this.쐲(slot);
          sheet.䈩()[쬱()].eaq();
        }
        return slot;
      }
      internal void 쓹(sg_뛃 workbook, ref sg_겨 text) {
        this.쐲(this.텩(workbook), ref text);
      }
      /// <summary>
      /// Same as the string overload, but takes the text by reference and its length from 즣(); the
      /// workbook for the empty case comes from sheet.cjl().
      /// </summary>
      internal void 쐲(sg_杹 sheet, ref sg_겨 text) {
        int length = text.즣();
        if (length == 0) {
          this.쐲(sheet.cjl(), nm.정);
        } else {
          int slot = this.쓹(sheet, length);
          this.엀(sheet)[slot].정(ref text);
        }
      }
      /// <summary>
      /// Resets the cell to kind 0 with com 0, releasing any string slot; a cell already of kind 0
      /// is left as is.
      /// </summary>
      internal void 쿛(sg_뛃 workbook) {
        if (ᦽ() != 0) {
          this.켔(workbook);
          this.com = 0;
        }
      }
      /// <summary>
      /// When context.ejg.풅 is set, only the 풅() test on 읎(context.eiy) decides. Otherwise both
      /// ejg.핌 and 핌() must hold.
      /// </summary>
      internal bool 킢(ref sg_羒.zf context) {
        if (context.ejg.풅) {
          return this.읎(context.eiy).풅();
        }
        return context.ejg.핌 && this.읎(context.eiy).핌();
      }
      /// <summary>
      /// Pushes onto context.ejg after 풅 refreshes the cell: the stored number, 0 for nm.쐲, 죜(1)
      /// for both text kinds, and 죜() through ejg.쐲 for kinds not listed.
      /// </summary>
      internal void 텩(ref sg_羒.zf context) {
        풅(ref context);
        switch (ᦽ()) {
        case nm.쓹: context.ejg.욇(this.com); break;
        case nm.쐲: context.ejg.욇(0); break;
        case nm.욇: context.ejg.쯸(); break;
        case nm.엀:
        case nm.정: context.ejg.죜(1); break;
        default: context.ejg.쐲(ref context, 죜()); break;
        }
      }
      /// <summary>
      /// Runs 칍(workbook, cellIndex) first. action is then called only for a number, with com, or
      /// for kind 0, with 0; other kinds never reach it.
      /// </summary>
      internal void 쐲(sg_뛃 workbook, int cellIndex, Action<double> action) {
        this.칍(workbook, cellIndex);
        nm kind = ᦽ();
        if (kind == nm.쓹) {
          action(this.com);
        } else if (kind == 0) {
          action(0);
        }
      }
      /// <summary>
      /// Hands the value to the visitor by kind and returns its answer. nm.정 passes sg_겨.eux
      /// through a local because the visitor takes text by ref.
      /// </summary>
      internal bool 쐲(ref sg_羒.zf context, ref sg_羒.za visitor) {
        풅(ref context);
        switch (ᦽ()) {
        case nm.쓹: return visitor.쐲(ref context, com);
        case nm.쐲: return visitor.쐲(ref context);
        case nm.엀: return visitor.쐲(ref context, ref 쓹(context.eiy)[쓹()]);
        case nm.정: {
            sg_겨 empty = sg_겨.eux;
            return visitor.쐲(ref context, ref empty);
          }
        case nm.욇: return visitor.쐲(ref context, 킢());
        default: return visitor.쐲(ref context, 죜());
        }
      }
      /// <summary>
      /// Variant with no 풅 refresh that reads the string slot from the given sheet's store.
      /// </summary>
      internal bool 쐲(ref sg_羒.zf context, sg_杹 sheet, ref sg_羒.za visitor) {
        switch (ᦽ()) {
        case nm.쓹: return visitor.쐲(ref context, com);
        case nm.쐲: return visitor.쐲(ref context);
        case nm.엀: return visitor.쐲(ref context, ref 엀(sheet)[쓹()]);
        case nm.정: {
            sg_겨 empty = sg_겨.eux;
            return visitor.쐲(ref context, ref empty);
          }
        case nm.욇: return visitor.쐲(ref context, 킢());
        default: return visitor.쐲(ref context, 죜());
        }
      }
      /// <summary>
      /// After 풅, numbers go to context.ehs with com and kind 0 goes through ehs.쓹(). Kind nm.읎
      /// reports 죜() to context; other kinds add nothing.
      /// </summary>
      internal void 툰(ref sg_羒.zf context) {
        this.풅(ref context);
        nm kind = ᦽ();
        if (kind == nm.쓹) {
          context.ehs.쐲(com);
          return;
        }
        if (kind == 0) {
          context.ehs.쓹();
          return;
        }
        if (kind == nm.읎)
          context.쐲(this.죜());
      }
      /// <summary>
      /// Same as 툰, but returns true only when something was pushed, so an error or text cell gives
      /// false.
      /// </summary>
      internal bool 틷(ref sg_羒.zf context) {
        풅(ref context);
        if (ᦽ() == nm.쓹) {
          context.ehs.쐲(this.com);
          return true;
        }
        if (ᦽ() == 0) {
          context.ehs.쓹();
          return true;
        }
        if (ᦽ() == nm.읎)
          context.쐲(this.죜());
        return false;
      }
      /// <summary>
      /// Same as 툰, without the 풅 refresh.
      /// </summary>
      internal void 펾(ref sg_羒.zf context) {
        nm kind = ᦽ();
        if (kind == nm.쓹) {
          context.ehs.쐲(this.com);
          return;
        }
        if (kind == 0) {
          context.ehs.쓹();
          return;
        }
        if (kind == nm.읎)
          context.쐲(this.죜());
      }
      /// <summary>
      /// Acts only when the (short) cast of workbook.쿛() is nonzero, NeverRecalc is off and
      /// fab.efx().ehj.ehk.ᭋ() holds. The cast keeps the low 16 bits, so 0x10000 counts as zero. If
      /// fab.ᰒ() is false, fab.툰() runs first, and that flag is passed on. The cell goes to fab.쐲
      /// when its entry's 쐲(cellIndex) or cor() is true.
      /// </summary>
      internal void 칍(sg_뛃 workbook, int cellIndex) {
        if ((short)workbook.쿛() != 0) {
          if (!workbook.get_NeverRecalc()) {
            sg_羒 fab = workbook.fab;
            if (fab.efx().ehj.ehk.ᭋ()) {
              bool flag = fab.ᰒ();
              if (!flag) {
                fab.툰();
              }

              sg_烍.yl[] entries = workbook.fcm();
              if ((entries[쬱()].쐲(cellIndex)) || cor()) {
                fab.쐲(new sg_烍.yk(entries[쬱()].dzz, cellIndex), flag);
              }
            }
          }
        }
      }
      /// <summary>
      /// Compares all four fields; com uses ==, so a NaN com never matches.
      /// </summary>
      internal bool 쐲(ref na other) {
        return this.con == other.con
          && this.coo == other.coo
          && this.com == other.com
          && this.cop == other.cop;
      }
      /// <summary>
      /// Does nothing when context.㩣() is true. Otherwise it evaluates through 핌, but only when the
      /// context's entry at 쬱() reports it via 쐲(ref context).
      /// </summary>
      internal void 풅(ref sg_羒.zf context) {
        if (context.㩣()) {
          return;
        }
        if (context.쬱()[쬱()].쐲(ref context)) {
          핌(ref context);
        }
      }
      internal sg_烍 킢(sg_뛃 workbook) {
        return workbook.fcm()[this.con].dzz;
      }
      private void 쓹(ref sg_羒.zf context) {
        context.eiz.쐲(킢(context.eiy), ref context.ehl);
      }
      /// <summary>
      /// Because of Conditional("DEBUG"), calls to this are removed from builds that do not define
      /// DEBUG.
      /// </summary>
      [Conditional("DEBUG")]
      private void 쐲(ref sg_羒.zf context) {
      }
      /// <summary>
      /// Evaluates the sg_烍 into context.ehl, then passes this cell by reference to context.쓹 so
      /// the result can be written back into it.
      /// </summary>
      internal void 핌(ref sg_羒.zf context) {
        sg_烍 formula = A_0Formula(ref context);
        context.eiz.쐲(formula, ref context.ehl);
        context.쓹(ref this);
      }
      /// <summary>
      /// Same steps as 핌.
      /// </summary>
      internal void 혓(ref sg_羒.zf context) {
        sg_烍 formula = A_0Formula(ref context);
        context.eiz.쐲(formula, ref context.ehl);
        context.쓹(ref this);
      }
      private sg_烍 A_0Formula(ref sg_羒.zf context) {
        return 킢(context.eiy);
      }
      /// <summary>
      /// Reports the same check 풅 uses, without evaluating.
      /// </summary>
      internal bool 훚(ref sg_羒.zf context) {
        return context.쬱()[쬱()].쐲(ref context);
      }
      /// <summary>
      /// cop holds the kind and coo the nb flags. com is reused as the number, error code, 0/1
      /// boolean or string slot, depending on the kind.
      /// </summary>
      internal nm ᦽ() { return (nm)this.cop; }
      private nb 읎() { return (nb)this.coo; }
      private void 쐲(nb flags) { this.coo = ((byte)flags); }
      internal bool cor() { return ((this.읎() & nb.읎) != 0); }
      internal void ᭋ() { this.쐲(this.읎() | nb.읎); }
      internal void ᰒ() { this.쐲(this.읎() & ~nb.읎); }
      internal sg_杹 텩(sg_뛃 workbook) { return workbook.fcm()[this.con].힡(); }
      private sg_暲 쐲(sg_뛃 workbook) { return workbook.fcm()[this.con].핌(); }
      private ValueError 욇() { return ((ValueError)((int)this.com)); }
      private void 쐲(ValueError error) { this.com = ((int)error); }
      private bool 엀() { return (this.com != 0); }
      private void 쐲(bool value) { this.com = ((value) ? 1 : 0); }
      /// <summary>
      /// Counts numbers and kind-0 cells in totals.엀 but pushes only numbers onto context.ehs;
      /// errors go to context.쐲 uncounted.
      /// </summary>
      internal void 쐲(ref sg_羒.zf context, ref sg_羒.yz totals) {
        if (ᦽ() == nm.쓹) {
          context.ehs.쐲(com);
          totals.엀 += 1;
        } else if (ᦽ() == 0) {
          totals.엀 += 1;
        } else if (ᦽ() == nm.읎)
          context.쐲(this.죜());
      }
      private int 쓹() { return ((int)this.com); }
      private void 쐲(int slot) { this.com = slot; }
      private bool 쐲() { return ((this.읎() & nb.쓹) != 0); }
    }

    /// <summary>
    /// 첿, 욇, 춆 and 읎 are a range's first row, first column, last row and last column. cot keeps the
    /// ranges ordered by first row in bdj as two runs split by a gap: bdh items before it, then bdi
    /// empty slots. cot.엀(index) is the step to the following range. Ranges appended with 쐲(range)
    /// must be sorted by 엀() before any lookup; 엀(range) inserts in order.
    /// </summary>
    internal class nf : IComparer<sg_ꣅ> {
      private sg_杹 cos;
      private sg_㚀<sg_ꣅ> cot;
      /// <summary>
      /// Largest 칍() among added ranges, never lowered. Every scan starts at the first range whose
      /// first row is at least row - cou + 1; for example, cou 3 and row 10 start at first row 8.
      /// </summary>
      private int cou;
      /// <summary>
      /// Counter raised by each add, shift or removal, and read by 쐲().
      /// </summary>
      private int cov;

      internal nf(sg_杹 sheet) {
        this.cos = sheet;
        this.cot.욇();
      }
      [SpecialName]
      internal sg_ꣅ 쓹(int index) { return this.cot.죜(index); }
      [SpecialName]
      internal int 쐲() { return this.cov; }
      [SpecialName]
      internal int 쓹() { return this.cot.엀(); }
      internal void 엀(int capacity) { this.cot.즣(capacity); }
      internal void 쐲(sg_ꣅ range) {
        this.cov++;
        if (range.칍() > this.cou) {
          this.cou = range.칍();
        }
        this.cot.쐲(range);
      }
      /// <summary>
      /// Returns nc.쐲 when no range passes 죜 for the rectangle, nc.정 as soon as one passes 읎, and
      /// nc.엀 otherwise. A range that passes 죜 but not 쓹 raises InvalidOperationException.
      /// </summary>
      internal nc 쐲(int row1, int column1, int row2, int column2) {
        nc result = nc.쐲;
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          for (int index = this.쐲(row1 - this.cou + 1); index < items.Length && items[index].첿() <= row2; index = this.cot.엀(index)) {
            if (items[index].죜(row1, column1, row2, column2)) {
              if (!items[index].쓹(row1, column1, row2, column2))
                throw new System.InvalidOperationException("Operation is not valid for a partial merged cell.");
              if (items[index].읎(row1, column1, row2, column2)) {
                return nc.정;
              }
              result = nc.엀;
            }
          }
        }
        return result;
      }
      /// <summary>
      /// Lets every range, in stored order, adjust the rectangle through 쓹(ref ...), stepping over
      /// the bdi gap slots.
      /// </summary>
      internal void 쐲(ref int row1, ref int column1, ref int row2, ref int column2) {
        sg_ꣅ[] items = this.cot.bdj;
        int i = 0;
        while (i < this.cot.bdh) {
          items[i].쓹(ref row1, ref column1, ref row2, ref column2);
          i++;
        }
        i += this.cot.bdi;
        while (i < items.Length) {
          items[i].쓹(ref row1, ref column1, ref row2, ref column2);
          i++;
        }
      }
      /// <summary>
      /// Gathers ranges passing 죜 into target, creating target on the first match. With
      /// checkExisting, a range already matched by target.엀 is not inserted again.
      /// </summary>
      internal void 쐲(ref sg_杹.nf target, sg_ꣅ range, bool checkExisting) {
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          for (int index = this.쐲(range.첿() - this.cou + 1); index < items.Length && items[index].첿() <= range.춆(); index = this.cot.엀(index)) {
            if (items[index].죜(range.첿(), range.욇(), range.춆(), range.읎())) {
              if (target == null)
                target = new sg_杹.nf(this.cos);
              if (!checkExisting || !target.엀(items[index].첿(), items[index].욇(), items[index].춆(), items[index].읎())) {
                target.엀(items[index]);
              }
            }
          }
        }
      }
      /// <summary>
      /// Grows the bounds by every range passing 읎(range), and row2 rises as they grow, which
      /// lengthens the scan. range is rewritten and true returned only if the bounds changed.
      /// </summary>
      internal bool 쐲(ref sg_ꣅ range) {
        bool flag = false;
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          int index = this.쐲(range.첿() - this.cou + 1);
          int row1 = range.첿(), column1 = range.욇(), row2 = range.춆(), column2 = range.읎();
          while (index < items.Length && items[index].첿() <= row2) {
            if (items[index].읎(range)) {
              items[index].쓹(ref row1, ref column1, ref row2, ref column2);
            }
            index = this.cot.엀(index);
          }
          if (!range.읎(row1, column1, row2, column2)) {
            range.정(row1, column1, row2, column2);
            flag = true;
          }
        }
        return flag;
      }
      /// <summary>
      /// Also takes in ranges that touch the rectangle by one row or column, but only those for
      /// which cos.욇 holds at their top-left cell; row2 can grow while scanning.
      /// </summary>
      internal void 쓹(ref int row1, ref int column1, ref int row2, ref int column2) {
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          for (int index = this.쐲(row1 - this.cou + 1); index < items.Length && items[index].첿() - 1 <= row2; index = this.cot.엀(index)) {
            if (items[index].춆() + 1 >= row1 && items[index].욇() - 1 <= column2 && items[index].읎() + 1 >= column1 && this.cos.욇(items[index].첿(), items[index].욇()))
              items[index].쓹(ref row1, ref column1, ref row2, ref column2);
          }
        }
      }
      /// <summary>
      /// The first range passing 읎(range) decides the answer through 쓹(range); with none, the
      /// result is true.
      /// </summary>
      internal bool 쓹(sg_ꣅ range) {
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          for (int index = this.쐲(range.첿() - this.cou + 1); index < items.Length && items[index].첿() <= range.춆(); index = this.cot.엀(index)) {
            if (items[index].읎(range))
              return items[index].쓹(range);
          }
        }
        return true;
      }
      internal bool 쐲(int row, int column) {
        return this.욇(row, column) >= 0;
      }
      /// <summary>
      /// True when the covering range's 정() is not 1.
      /// </summary>
      internal bool 쓹(int row, int column) {
        int index = this.욇(row, column);
        return index >= 0 && this.cot.bdj[index].정() != 1;
      }
      internal bool 쓹(int row1, int column1, int row2, int column2) {
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          for (int index = this.쐲(row1 - this.cou + 1); index < items.Length && items[index].첿() <= row2; index = this.cot.엀(index)) {
            if (items[index].죜(row1, column1, row2, column2) && items[index].정() != 1) {
              return true;
            }
          }
        }
        return false;
      }
      /// <summary>
      /// True for a covered cell that is not its range's top-left cell.
      /// </summary>
      internal bool 엀(int row, int column) {
        int index = this.욇(row, column);
        return index >= 0 && (this.cot.bdj[index].첿() != row || this.cot.bdj[index].욇() != column);
      }
      internal bool 엀(int row1, int column1, int row2, int column2) {
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          for (int index = this.쐲(row1 - this.cou + 1); index < items.Length && items[index].첿() <= row2; index = this.cot.엀(index)) {
            if (items[index].죜(row1, column1, row2, column2)) {
              return true;
            }
          }
        }
        return false;
      }
      /// <summary>
      /// Returns range itself when its top-left cell is not covered, otherwise a sg_杹.pm over the
      /// covering range.
      /// </summary>
      internal IRange 쐲(IRange range) {
        int index = this.욇(range.Row, range.Column);
        if (index < 0)
          return range;
        IRange merged = new sg_杹.pm(this.cos, this.cot.bdj[index]);
        return merged;
      }
      internal bool 쐲(int row, int column, ref sg_ꣅ range) {
        int index = this.욇(row, column);
        if (index >= 0) {
          range = this.cot.bdj[index];
          return true;
        }
        return false;
      }
      /// <summary>
      /// Returns the bdj index of a range covering the cell, or -1. Ranges ending above row or
      /// whose columns miss column are stepped over, and the scan stops at the first range starting
      /// below row.
      /// </summary>
      internal int 욇(int row, int column) {
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          int index = this.쐲(row - this.cou + 1);
          while (index < items.Length && items[index].첿() <= row) {
            if (items[index].춆() < row || items[index].읎() < column || items[index].욇() > column) {
              index = this.cot.엀(index);
            } else {
              return index;
            }
          }
        }
        return -1;
      }
      /// <summary>
      /// Finds the first index whose first row is at least row. The run before the gap is searched
      /// unless it is empty or its last first row is below row; then the later run is searched,
      /// giving items.Length if it is empty. Equal hits move left to the earliest. Example: first
      /// rows 2, 5, 5, 9 with no gap give index 1 for row 5 and index 3 for row 6.
      /// </summary>
      private int 쐲(int row) {
        sg_ꣅ[] items = this.cot.bdj;
        int low = 0, high = this.cot.bdh - 1;
        if (high < 0 || items[high].첿() < row) {
          low = this.cot.bdh + this.cot.bdi;
          high = items.Length - 1;
          if (low > high) return items.Length;
        }
        while (true) {
          int middle = (low + high) >> 1;
          if (items[middle].첿() > row) {
            high = middle - 1;
            if (high < low) return middle;
          } else if (items[middle].첿() < row) {
            low = middle + 1;
            if (low > high) return this.cot.엀(middle);
          } else if (middle <= low || items[middle - 1].첿() != row) {
            return middle;
          } else {
            high = middle - 1;
          }
        }
      }
      /// <summary>
      /// low moves right on a nonnegative compare, so the range lands after any that compare equal;
      /// cot.죜 reads the probe and cot.쐲(low, ref range) inserts.
      /// </summary>
      internal void 엀(sg_ꣅ range) {
        this.cov++;
        if (range.칍() > this.cou)
          this.cou = range.칍();
        int low = 0, high = this.쓹() - 1, middle;
        while (low <= high) {
          middle = (low + high) >> 1;
          if (range.쐲(this.cot.죜(middle)) < 0)
            high = middle - 1;
          else
            low = middle + 1;
        }
        this.cot.쐲(low, ref range);
      }
      /// <summary>
      /// Removes each range passing 죜. cot.정 turns the index into a position, one item is removed
      /// there, and the scan resumes at cot.쓹(position).
      /// </summary>
      internal void 욇(int row1, int column1, int row2, int column2) {
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          int index = this.쐲(row1 - this.cou + 1);
          while (index < items.Length && items[index].첿() <= row2) {
            if (items[index].죜(row1, column1, row2, column2)) {
              int position = this.cot.정(index);
              this.cot.쓹(position, 1);
              this.cov++;
              index = this.cot.쓹(position);
            } else {
              index = this.cot.엀(index);
            }
          }
        }
      }
      /// <summary>
      /// Copies the ranges of source lying inside the source rectangle into this list, once per
      /// tile of the target area, stepping by the source height and width. Example: source rows 1–2
      /// with target rows 1–6 give row offsets 0, 2 and 4. The scan of source finishes before any
      /// insertion.
      /// </summary>
      internal void 쐲(sg_杹.nf source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2) {
        if (source.쓹() != 0) {
          sg_ꣅ[] items = source.cot.bdj;
          int index = source.쐲(sourceRow1 - source.cou + 1);
          if (index < items.Length) {
            sg_䪶<sg_ꣅ> found;  found = new sg_䪶<sg_ꣅ>();
            found.엀();
            while (items[index].첿() <= sourceRow2) {
              if (items[index].쓹(sourceRow1, sourceColumn1, sourceRow2, sourceColumn2)) {
                found.쐲(items[index]);
              }
              if ((index = source.cot.엀(index)) >= items.Length) {
                break;
              }
            }
            if (found.쐲() != 0) {
              items = found.쓹();
              for (int row = targetRow1; row <= targetRow2; row += sourceRow2 - sourceRow1 + 1) {
                for (int column = targetColumn1; column <= targetColumn2; column += sourceColumn2 - sourceColumn1 + 1) {
                  for (int i = 0; i < found.쐲(); i++) {
                    sg_ꣅ range = items[i];
                    range.엀(row - sourceRow1, column - sourceColumn1);
                    this.엀(range);
                  }
                }
              }
            }
          }
        }
      }
      /// <summary>
      /// Shifts each range passing 죜 by the offsets and scans to the end of the list rather than
      /// stopping at row2. A range whose shifted last row or column falls before row1 or column1 is
      /// removed; for example, rows 10–11 with rowOffset -3 and row1 10 end at row 8 and are
      /// dropped.
      /// </summary>
      internal void 쐲(int row1, int column1, int row2, int column2, int rowOffset, int columnOffset) {
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          int index = this.쐲(row1 - this.cou + 1);
          while (index < items.Length) {
            sg_ꣅ range = items[index];
            if (range.죜(row1, column1, row2, column2)) {
              this.cov++;
              int lastRow = range.춆() + rowOffset,
                  lastColumn = range.읎() + columnOffset;
              if (lastRow >= row1 && lastColumn >= column1)
                items[index].정(range.첿() + rowOffset, range.욇() + columnOffset, lastRow, lastColumn);
              else {
                int position = this.cot.정(index);
                this.cot.쓹(position, 1);
                index = this.cot.쓹(position);
                continue;
              }
            }
            index = this.cot.엀(index);
          }
        }
      }
      /// <summary>
      /// Shifts, in place, the ranges passing 죜 that start by row2.
      /// </summary>
      internal void 쓹(int row1, int column1, int row2, int column2, int rowOffset, int columnOffset) {
        if (this.쓹() != 0) {
          sg_ꣅ[] items = this.cot.bdj;
          for (int index = this.쐲(row1 - this.cou + 1); index < items.Length && items[index].첿() <= row2; index = this.cot.엀(index)) {
            if (items[index].죜(row1, column1, row2, column2)) {
              this.cov++;
              items[index].엀(rowOffset, columnOffset);
            }
          }
        }
      }
      /// <summary>
      /// Sorts with the Compare below; this is needed after appends made by 쐲(range).
      /// </summary>
      internal void 엀() {
        this.cot.쐲((IComparer<sg_ꣅ>)this);
      }
      /// <summary>
      /// Counts ranges passing 틷() while first rows stay at most 65535. It then writes them in
      /// records of at most 1027 entries, each opened with sg_氣.xy.㿔 and its count and closed by
      /// writer.쯸(). Each entry holds first row, last row, first column and last column. Example:
      /// 2500 counted ranges give records of 1027, 1027 and 446.
      /// </summary>
      internal void 쐲(sg_氣 writer) {
        int count = 0, index = this.cot.쓹(0);
        sg_ꣅ[] items = this.cot.bdj;
        while (index < items.Length
          && items[index].첿() <= 65535) {
          if (items[index].틷())
            count++;
          index = this.cot.엀(index);
        }
        index = this.cot.쓹(0);
        int written = 0;
        while (true) {
          int chunk = System.Math.Min(count - written, 1027);
          if (chunk == 0)
            break;
          writer.쐲(sg_氣.xy.㿔);
          writer.ᝨ(chunk);
          do {
            sg_ꣅ range = items[index];
            index = this.cot.엀(index);
            if (range.틷()) {
              writer.ᝨ(range.첿());
              writer.ᝨ(range.춆());
              writer.ᝨ(range.욇());
              writer.ᝨ(range.읎());
              written++;
              chunk--;
            }
          } while (chunk != 0);
          writer.쯸();
        }
      }
      /// <summary>
      /// Writes nothing when the list is empty. Otherwise it writes a mergeCells element with count
      /// 쓹() and one mergeCell per range carrying its ref, each closed with writer.즣().
      /// </summary>
      internal void 쐲(cs writer) {
        int index = this.cot.쓹(0);
        sg_ꣅ[] items = this.cot.bdj;
        if (index < items.Length) {
          writer.쓹("mergeCells");
          writer.쐲("count", this.쓹());
          int next;
          do {
            writer.쓹("mergeCell");
            writer.쐲("ref", ref items[index]);
            writer.즣();
            next = this.cot.엀(index);
            index = next;
          } while (next < items.Length);
          writer.즣();
        }
      }
      int IComparer<sg_ꣅ>.Compare(sg_ꣅ x, sg_ꣅ y) {
        return x.쐲(y);
      }
      /// <summary>
      /// Cursor for walking rows in order. coy is the first row of the range at 엀, or int.MaxValue
      /// when none remains.
      /// </summary>
      internal struct ng {
        internal int coy;
        private sg_杹.nf 쓹;
        private int 엀;
        internal void 쐲(sg_杹.nf ranges, int row) {
          this.coy = int.MaxValue;
          if (ranges.쓹() != 0) {
            this.쓹 = ranges;
            sg_ꣅ[] items = ranges.cot.bdj;
            int index = ranges.쐲(row - ranges.cou + 1);
            if (index < items.Length) {
              this.coy = items[this.엀 = index].첿();
            }
          }
        }
        /// <summary>
        /// Walks from the cursor to the range passing 욇(row, column) and returns its columns. There
        /// is no end check, so a covering range must exist, as after 쐲(row, column, ref found) has
        /// set found.
        /// </summary>
        internal void 쐲(int row, int column, out int firstColumn, out int lastColumn) {
          sg_ꣅ[] items = this.쓹.cot.bdj;
          int index = this.엀;
          while (!items[index].욇(row, column)) {
            index = this.쓹.cot.엀(index);
          }
          firstColumn = items[index].욇();
          lastColumn = items[index].읎();
        }
        /// <summary>
        /// Moves the cursor past ranges ending above row, then looks onward for one covering
        /// column; the cursor advances only in the first loop. On a hit it sets found and returns
        /// true when the range spans more than one row. False comes back when the list ends or a
        /// range starts below row.
        /// </summary>
        internal bool 쐲(int row, int column, ref bool found) {
          sg_ꣅ[] items = this.쓹.cot.bdj;
          int index = this.엀, firstRow = this.coy;
          int lastRow = items[index].춆(), firstColumn = items[index].욇(), lastColumn = items[index].읎();
          while (lastRow < row) {
            int next = this.엀 = index = this.쓹.cot.엀(index);
            if (next >= items.Length) {
              this.coy = int.MaxValue;
              return false;
            }
            firstRow = this.coy = items[index].첿();
            lastRow = items[index].춆();
            firstColumn = items[index].욇();
            lastColumn = items[index].읎();
            if (firstRow > row)
              return false;
          }
          while (!(lastRow >= row && lastColumn >= column && firstColumn <= column)) {
            if ((index = this.쓹.cot.엀(index)) >= items.Length) {
              return false;
            }
            firstRow = items[index].첿();
            lastRow = items[index].춆();
            firstColumn = items[index].욇();
            lastColumn = items[index].읎();
            if (firstRow > row)
              return false;
          }
          found = true;
          return firstRow < lastRow;
        }
      }
    }

    internal partial class nn : IComparer<nn.no> {
      private sg_杹.nn.nr coz;
      private int cpa;
      private long cpb;
      private int cpc;
      private int cpd;
      private int cpe;
      private sg_杹.nn.no.nv[] cpf;
      private sg_杹 cpg;
      private sg_杹.nn.ov cph;

      internal nn(sg_杹 sheet) {
        this.cpg = sheet;
      }

      /// <summary>
      /// Grows cpf to 17/10 of cpd with a floor of 3, so capacities run 3, 5, 8, 13, and hands the
      /// existing items to sg_㣕.쐲 with the new array. cpc counts every add.
      /// </summary>
      internal void 쐲(sg_杹.nn.no.nv item) {
        this.cpc++;
        if (this.cpf == null || this.cpd == this.cpf.Length) {
          sg_杹.nn.no.nv[] grown = new sg_杹.nn.no.nv[Math.Max(3, this.cpd * 17 / 10)];
          if (this.cpf != null) {
            sg_㣕.쐲(this.cpf, grown, this.cpd);
          }
          this.cpf = grown;
        }
        this.cpf[this.cpd++] = item;
      }
      /// <summary>
      /// Calls 칍() on each of the cpd stored items.
      /// </summary>
      internal void 엀() {
        for (int i = 0; i < this.cpd; i++) {
          this.cpf[i].칍();
        }
      }
    }
  }
}
