internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌> {
    internal void 栌(ref sg_皆 name) {
      name.桐(ref bvd);
    }
    internal void 栿(ref sg_瘱 range) {
      // Uses | rather than || so both range.梔() and range.梥() are always evaluated; only when
      // either is true does 汝 refresh the cached bwc range that the clamps below compare against.
      if(range.梔() | range.梥()) {
        汝();
        // range.栮 receives the larger of range.梶() and bwc.棇(), so the new value is never below
        // range.梶(); the check on the next pair uses range.栮() as the floor in the same way.
        if(range.梔() && this.bwc.棇() < range.棇())
          range.栮(System.Math.Max(range.梶(), this.bwc.棇()));
        if(range.梥() && this.bwc.栿() < range.栿())
          range.栌(System.Math.Max(range.栮(), this.bwc.栿()));
      }
    }
    private void 査(ref sg_欫 columnData, int column) {
      // Looks only at the last entry in columnData's order, found by mapping position 栿()-1
      // through 梥.
      int lastIndex = columnData.梥(columnData.栿()-1);
      // Acts only when that last entry's 栝() is 1048575, the final row index used throughout this
      // class, and its 栌() is below 524288, half of the 1048576 rows.
      if(columnData.棇()[lastIndex].栝()==1048575 && columnData.棇()[lastIndex].栌()<524288) {
        sg_瞅 style = columnData.棇()[lastIndex].栮();
        // The style is passed to both columnData.査 and bus.査 between the paired 滴 and 漧 calls, so
        // both see the same object.
        style.滴();
        columnData.査(this, column, style);
        this.bus.査(column, style);
        style.漧();
      }
    }
    // Ensure that the used range is correctly cached.
    //
    internal bool 汝() {
      // When bwa is false the cached bwb is returned as is; the methods near the end of the class
      // set bwa=true so the next call rebuilds every cached range.
      if(this.bwa) {
        this.bvv = null;
        this.bwa = false;
        // Minimums start above any valid index and maximums at -1, so if nothing is found the test
        // col0<=col1 fails and an empty sg_瘱 is stored.
        int col0 = 1048576;
        int row0 = 16384;
        int col1 = -1;
        int row1 = -1;
        sg_煘[] coms = this.com;
        {
          int i=0;
          while(i<coms.Length) {
            // Finds the first com entry for which 栌 reports content; its index is recorded in row0
            // and row1, while 栌 adjusts col0 and col1.
            if(栌(coms[i], ref col0, ref col1)) {
              row0 = row1 = i;
              int col = 0;
              int row = 0;
              // After the first hit, scans backward from the end, stopping before row0; if no
              // later hit exists, row1 stays equal to row0.
              i=coms.Length-1;
              while(i>row0) {
                if(栌(coms[i], ref col, ref row)) {
                  row1=i;

                  // Here col and row hold the lower and upper bounds reported for the last hit,
                  // and they are merged into col0 and col1.
                  if(col<col0)
                    col0 = col;
                  if(row>col1)
                    col1 = row;

                  // Entries strictly between the first and last hits only adjust the bounds
                  // through the static 査 below instead of the full 栌 test.
                  for(i=row0+1; i<row1; i++)
                    sg_炌.査(coms[i], ref col0, ref col1); // fast count for interior rows
                  break;
                }
                i--;
              }
              break;
            }
            i++;
          }
        }
        // bvy reflects the com entries alone, before any other structure has touched the bounds.
        if(col0<=col1)
          this.bvy = new sg_瘱(col0, row0, col1, row1);
        else
          this.bvy = new sg_瘱();
        // All four bounds go by reference to bvb.査, which can adjust them before the per-index
        // style data in bup is merged.
        this.bvb.査(ref col0, ref row0, ref col1, ref row1);
        // The real* copies are widened only when bup[i].栌 reports true, while col0 and col1 are
        // widened by every non-empty bup entry through 査; this makes bvx and bvz differ.
        int realrow0 = row0, realcol0 = col0, realcol1 = col1, realrow1 = row1;
        {
          int col=0;
          while(col < this.bup.Length) {
            if(this.bup[col].栿() != 0) {
              if(col<row0) row0=col;
              if(col>row1) row1=col;

              // The helper 査 runs on each non-empty entry before its bounds are read, so any
              // change it makes is reflected in bvz and bvx.
              this.査(ref this.bup[col], col);

              this.bup[col].査(ref col0, ref col1);
              if(this.bup[col].栌(ref realcol0, ref realcol1)) {
                if(col<realrow0) realrow0=col;
                if(col>realrow1) realrow1=col;
              }
            }
            col++;
          }
        }

        if(col0<=col1)
          this.bvz = new sg_瘱(col0, row0, col1, row1);
        else
          this.bvz = new sg_瘱();
        if(realcol0<=realcol1)
          this.bvx = new sg_瘱(realcol0, realrow0, realcol1, realrow1);
        else
          this.bvx = new sg_瘱();

        // The bounds given to bus, buq, bvn and bvk here feed only bwc, not the bvz and bvx values
        // already built.
        this.bus.栝(ref row0, ref row1);
        this.buq.査(ref row0, ref row1, 23);
        this.bvn.査(ref col0, ref col1);
        this.bvk.査(ref col0, ref col1, 23);

        if(this.bvo != null) {
          // Drawing bounds start from the same sentinels, so bvo.査 reporting nothing leaves
          // col0..row1 unchanged.
          int drawCol0 = 1048576;
          int drawRow0 = 16384;
          int drawCol1 = -1;
          int drawRow1 = -1;
          this.bvo.査(ref drawCol0, ref drawRow0, ref drawCol1, ref drawRow1);
          if(drawCol0<col0) col0=drawCol0;
          if(drawRow0<row0) row0=drawRow0;
          if(drawCol1>col1) col1=drawCol1;
          if(drawRow1>row1) row1=drawRow1;

          // bvx is adjusted by the drawing bounds through 桲 only when the sheet's PrintComments
          // value casts to 0.
          if((int)this.槆().PrintComments==0)
            this.bvx.桲(drawCol0, drawRow0, drawCol1, drawRow1);

          // Unless DisplayDrawingObjects is Hide, bvo.査 can further change bvx by reference.
          if(this.coj.DisplayDrawingObjects != SpreadsheetGear.DisplayDrawingObjects.Hide)
            this.bvo.査(ref this.bvx);
        }

        // If either maximum was set, an axis still at -1 collapses to index 0; for example col
        // bounds (1048576, -1) with rows 5..9 yield columns 0..0, rows 5..9.
        if(col1!=-1 || row1!=-1) {
          if(col1==-1) col0=col1=0;
          if(row1==-1) row0=row1=0;
          this.bwc = new sg_瘱(col0, row0, col1, row1);
          return this.bwb = true;
        }

        this.bwc = new sg_瘱(); // Empty
        return this.bwb = false;
      }
      return this.bwb;
    }
    internal sg_瞅 楏(int row, int col) {
      // Unlike 楠, this skips bup entirely: the bvn lookup by row wins, then bus by column.
      var rtn = this.bvn.桐(row);
      return rtn != null ? rtn : this.bus.桐(col);
    }
    internal sg_瞅 査(int row, int col, out int rightMergeCell, ref sg_櫸 merges) {
      int col0, col1;
      bool constant;
      // merges.査 reports the span col0..col1 around col and whether it is constant; a non-constant
      // span returns null at once with rightMergeCell at its end.
      merges.査(col, out col0, out col1, out constant);
      if(constant) {
        sg_瞅 rtn=null;
        rightMergeCell=col;
        // col0 and col1 are reset to the full column range 0..16383 and then narrowed by bus.査
        // only when bvn has no entry for the row.
        col0=0;
        col1=16383;
        sg_瞅 rowStyle=null;
        var s = this.bvn.桐(row);
        if(s==null) this.bus.査(col, out col0, out col1, out rowStyle);
        if(col<this.bup.Length) {
          if(col1>this.bup.Length-1) col1=this.bup.Length-1;
          var cStyle = this.bup[col].桐(row);
          rtn = cStyle;
          // A bup style that is the same object as the row default, or as the column default when
          // there is no row default, is reported as null.
          if(rtn!=null && (object)rtn==(object)(s != null ? s : rowStyle)) rtn=null;
          if(col<this.com.Length) {
            if(col1>this.com.Length-1) col1=this.com.Length-1;
            // Widening stops at col1, at the first next column where com[..].梃(row) is true, or
            // where bup holds a different style object; e.g. col=3 with columns 4 and 5 sharing
            // its style and column 6 differing gives rightMergeCell=5.
            while(rightMergeCell<col1
                  && !this.com[rightMergeCell+1].梃(row)   // Active cell
                  && (object)cStyle==(object)this.bup[rightMergeCell+1].桐(row)) // Same style as the next one
              rightMergeCell++;
          } else {
            while(rightMergeCell<col1 && (object)cStyle==(object)this.bup[rightMergeCell+1].桐(row))
              rightMergeCell++;
          }
        } else if(col<this.com.Length) {
          // Past the end of bup only the com entries are tested, and since rtn stays null the
          // result is null.
          if(col1>this.com.Length-1) col1=this.com.Length-1;
          sg_煘.vg vars = default(sg_煘.vg);
          while(rightMergeCell<col1 && !this.com[rightMergeCell+1].査(ref vars, row)) rightMergeCell++;
        } 
        return rtn;
      } else {
        rightMergeCell = col1;
        return null;
      }
    }
    internal sg_瞅 栌(int row, int col, out int rightCell) {
      if(col<this.bup.Length) {
        sg_瞅 columnStyle;
        int col0, col1;
        // rightCell starts one past the end of col's run in bup; for columns past bup.Length it is
        // 1048576 and null is returned.
        this.bup[col].査(row, out col0, out col1, out columnStyle);
        rightCell = col1+1;
        if(columnStyle!=null) {
          sg_瞅 rowStyle;
          // When bup has a style, rightCell is also capped by the end of bvn's run, and the style
          // is returned only if it is a different object from the row default, or the bus column
          // default when bvn has none.
          this.bvn.査(row, out col0, out col1, out rowStyle);
          if(col1+1<rightCell) rightCell = col1+1;
          if(rowStyle==null) rowStyle=this.bus.桐(col);
          if((object)columnStyle!=(object)rowStyle) return columnStyle;
        }
      } else rightCell = 1048576;
      return null;
    }
    private void 査(ref sg_欫 rows, sg_盽 transform) {
      int count = rows.栿();
      sg_欫.ba[] rowA = rows.棇();
      sg_瞅 lastStyle = null;
      for(int i=0; i<count; i++) {
        int index = rows.梥(i);
        var style = rowA[index].栮();
        // Each entry's style is passed through the transform by reference and written back.
        transform(ref style);
        rowA[index].査(style);
        // When consecutive entries end up with the same style object and the previous entry's
        // 栝()+1 equals the current entry's 栌(), the previous entry absorbs the current one and the
        // current one is removed; i and count step back so the shifted index is visited again.
        if((object)lastStyle==(object)style) {
          int prevIndex = rows.梥(i-1);
          if(rowA[prevIndex].栝()+1==rowA[index].栌()) {
            rowA[prevIndex].栌(rowA[index].栝());
            rows.査(i, 1, false);
            count--;
            i--;
          }
        }
        lastStyle = style;
      }
      // rows.梶() runs once after all merges.
      rows.梶();
    }
    internal void 査(sg_盽 transform) {
      // The same transform and merge pass runs over bus, bvn and every bup entry, in that order.
      this.査(ref this.bus, transform);
      this.査(ref this.bvn, transform);
      for(int i=0; i<this.bup.Length; i++)
        this.査(ref this.bup[i], transform);
    }
    // Return the most important style at the specified index.  Usually the actual style, but if not 
    // set then the default row and column styles in that order.
    //
    internal sg_瞅 楠(int row, int col) {
      sg_瞅 style;
      // Indexes at or past bup.Length skip the bup lookup and go straight to bvn and then bus.
      if(col<this.bup.Length) {
        var s = this.bup[col].桐(row);
        if(s!=null) return s;
      }
      style = this.bvn.桐(row);
      if(style != null) return style;
      return this.bus.桐(col);
    }
    internal bool 査(int row, out int endRow, out sg_瞅 style) {
      int col;
      return this.bvn.査(row, out col, out endRow, out style);
    }
    internal sg_瞅 椋(int col) {
      return this.bus.桐(col);
    }
    /// <summary>
    /// Same lookup order as 楠, but each structure is queried through 栿 rather than 桐.
    /// </summary>
    internal sg_瞅 楱(int row, int col) {
      sg_瞅 style;
      if(col<this.bup.Length) {
        style = this.bup[col].栿(row);
        if(style != null) return style;
      }
      style = this.bvn.栿(row);
      if(style != null) return style;
      return this.bus.栿(col);
    }
    internal sg_瞅 査(int row, int col, int maxCol, out int edgeCol) {
      int col0, col1;
      sg_瞅 style;
      // When bup's 査 returns true, edgeCol is the end of that run capped by col. Otherwise the run
      // end still caps col, and edgeCol comes from the bvn run, with bus.桐(maxCol) as the style if
      // bvn has none.
      if(maxCol<this.bup.Length) {
        if(this.bup[maxCol].査(row, out col0, out col1, out style)) {
          edgeCol = System.Math.Min(col, col1);
          return style;
        } else
          if(col1<col) col=col1;
      }
      this.bvn.査(row, out col0, out col1, out style);
      if(style==null) style=this.bus.桐(maxCol);
      edgeCol=System.Math.Min(col, col1);
      return style;
    }
    internal void 査(ref int endDataColumn, int row) {
      int edge = 1048576;
      if(row<this.bup.Length) {
        edge = this.bup[row].桲(endDataColumn);
        // If bup's answer is exactly one past the input, it is taken without consulting bvn.
        // Otherwise the result is the smaller of the bup and bvn answers, using 1048576 for bup
        // when row is past bup.Length.
        if(edge==endDataColumn+1) {
          endDataColumn=edge;
          return;
        }
      }
      endDataColumn = System.Math.Min(edge, this.bvn.桲(endDataColumn));
    }
    private static void 査(sg_煘 cells, ref int minColumnStyle, ref int maxColumnStyle) {
      // Only entries with 梃()>0 count; 梃()-1 can raise the maximum and 梔() can lower the minimum.
      int icell = cells.梃()-1;
      if(icell>=0) {
        if(icell>maxColumnStyle) maxColumnStyle=icell;
        int icol = cells.梔();
        if(icol<minColumnStyle) minColumnStyle=icol;
      }
    }
    internal bool 査(ref sg_欚 values, int start, int end, int alignment) {
      bool changed = false;
      int index = start;
      // do/while means the first run is processed even if start>end. Each run is clipped to end,
      // and the next run starts one past it.
      do {
        int col0, col1, style;
        values.査(index, out col0, out col1, out style);
        if(col1>end) col1=end;
        // The low three bits hold a value 0..7 that is shifted by alignment and clamped; e.g. 6+3
        // gives 7 and 1-2 gives 0. The other bits are kept through the 0xfffffff8 mask.
        int oldAlignment = style&(int)7;
        int newAlignment = oldAlignment+alignment;
        if(newAlignment<0) newAlignment=0;
        else if(newAlignment>7) newAlignment=7;
        if(oldAlignment!=newAlignment) {
          changed = true;
          values.栝(index, col1, (style&unchecked((int)0xfffffff8))|newAlignment);
        }
        index = col1+1;
      } while(index<=end);
      return changed;
    }
    private bool 栮(int row, int col) {
      return col<this.com.Length && this.com[col].梃(row);
    }
    private bool 栝(int row, int col) {
      return col<this.com.Length && this.com[col].梔(row);
    }
    // Returns true if row,col1..col2 contains style
    //
    private bool 査(int row, int col1, int style, int col2) {
      // col2 is clamped to the last com index; if col1 is then past col2 the loop does not run and
      // the result is false.
      if(col2>=this.com.Length) col2=this.com.Length-1;
      for(int col=col1; col<=col2; col++) if(this.com[col].栝(row, style)) return true;
      return false;
    }
    private bool 査(int row, int col1, ref int col2) {
      int col2b;
      if(col1<this.com.Length) {
        // col2 is lowered to whichever end each check reports. If the com check succeeds it
        // returns before the style check, so col2 reflects only that first end.
        bool rtn = this.com[col1].査(row, out col2b);
        if(col2b<col2) col2=col2b;
        if(rtn) return true;
      }
      bool rtn2 = this.栌(row, col1, out col2b)!=null;
      if(col2b<col2) col2=col2b;
      return rtn2;
    }
    private bool 栌(int row, int col) {
      // True when row lies before com[col].梃() or at or before bup[col].桡(); indexes past either
      // array count as false for that part.
      return (col<this.com.Length && row<this.com[col].梃()) || (col<this.bup.Length && row<=this.bup[col].桡());
    }
    internal void 査(sg_皆 name, SpreadsheetGear.SheetType type, SpreadsheetGear.SheetVisibility visibility, bool end) {
      this.bvd=new sg_皆(ref name);
      this.bvu=type;
      this.bwd=visibility;
      // bvh is later read by 栿(bool), which runs 汿 only when loading and bvh is set.
      this.bvh=end;
    }
    internal void 査(string name, SpreadsheetGear.SheetVisibility visibility) {
      this.bvd=new sg_皆(name);
      this.bwd=visibility;
    }
    internal void 査(SpreadsheetGear.SheetType type) {
      this.bvu=type;
    }
    internal void 査(int col, int row, int width, int height, bool colMove, bool rowMove, bool shapeMove) {
      if(this.bvo!=null) {
        // bvq is true only while bvo.査 runs; 桡() runs afterwards unless bwm is set, even when bvo
        // is null.
        bvq = true;
        this.bvo.査(col, row, width, height, colMove, rowMove, shapeMove);
        bvq = false;
      }
      if(!this.bwm) this.桡();
    }
    internal int 概(int row, int col) {
      // rtn starts at col+1, and each of buq, bus and bur that returns true with a smaller value
      // lowers it; e.g. row=5, col=100 and buq reporting 20 gives rtn=20 before the com scan.
      int rtn=col+1;
      int col2=row;
      if(this.buq.査(ref col2) && col2<rtn) rtn=col2;
      col2=row;
      if(this.bus.査(ref col2) && col2<rtn) rtn = col2;
      col2=row;
      if(this.bur.査(ref col2) && col2<rtn) rtn = col2;
      if(rtn>row+1) { // Only force slower cells check if there is a real empty range
        sg_煘[] coms=this.com;
        while(++row<coms.Length) {
          if(coms[row].梃()==0) continue;
          // The first com index after row with any entries caps rtn; in the example above a
          // non-empty coms[6] yields 6.
          return System.Math.Min(row, rtn);
        }
      }
      return rtn;
    }
    internal int 桐(int column, int row, int maxRow) {
      // Works like 概 with rows and columns swapped, capped at maxRow+1, using bup[column], bvk,
      // bvn and bvl.
      int rtn=maxRow+1;
      int row2=row;
      if(column<this.bup.Length && this.bup[column].査(ref row2) && row2<rtn) rtn = row2;
      row2=row;
      if(this.bvk.査(ref row2) && row2<rtn) rtn = row2;
      row2=row;
      if(this.bvn.査(ref row2) && row2<rtn) rtn = row2;
      row2=row;
      if(this.bvl.査(ref row2) && row2<rtn) rtn = row2;
      if(rtn>row+1) { // Only force slower cells check if there is a real empty range
        var cells = this.概(column);
        // The 桲 lookup is made only if the column's cells extend past row.
        if(cells.梃()>row) {
          row2 = cells.桲(row+1);
          if(row2<rtn) rtn = row2;
        }
      }
      return rtn;
    }
    internal void 査(int row0, int col0, int row1, int col1, SpreadsheetGear.InsertShiftDirection direction) {
      int colCount = col1-col0+1;
      int rowCount = row1-row0+1;
      int axisShift = 0;
      int shiftAlongAxis = 0;
      // Direction value 0 moves content along columns by colCount; the else branch moves it along
      // rows.
      if((int)direction==0)
      {
        this.査(row0, col0, row1, 32767, false, true, true);
        shiftAlongAxis = colCount;

        // rowCount 1048576 means whole columns are inserted, so the per-column structures bur,
        // buq, bvf, bus, the bvw items and bwe are shifted too.
        if(rowCount==1048576) {
          this.bur.桲(col0, colCount);
          this.buq.桲(col0, colCount);
          this.buq.査(col0, col1, 8, false);
          this.bvf.査(false);

          this.bus.査(col0, colCount, this.coj.櫅(), this.bus.桐(col0));

          {
            int i;
            for(i=0; i<this.bvw.査(); i++)
              this.bvw.栌(i).栝(col0, colCount);
          }

          this.bwe.栌(col0, colCount);
          {
            int col;
            // From the last com column down to col0, finds the highest non-empty column, grows the
            // array with 榤 if needed, then moves it and every lower column to col+colCount, fixing
            // ddn and leaving new sg_煘 objects behind; e.g. col0=3, colCount=2, last used 7 moves
            // 3..7 to 5..9.
            for(col = this.com.Length-1; col>=col0; col--) {
              if(this.com[col].梃()==0) continue;
              if(col+colCount>=this.com.Length)
                this.榤(col+colCount);
              do {
                this.com[col+colCount] = this.com[col];
                this.com[col+colCount].ddn=col+colCount;
                this.com[col]=new sg_煘(this, col);
              } while(--col>=col0);
              break;
            }
          }
          bool insertedNewEmptyColumns = false;
          // The inserted columns copy the column left of col0 only when it exists in bup and its
          // 棘() is false.
          if(col0!=0 && col0<=this.bup.Length && !this.bup[col0-1].棘()) {
            this.栌(col1);
            insertedNewEmptyColumns=true;
          }
          int maxStyle = this.bup.Length-1;
          // Entries that would move past column 16383 are dropped; e.g. bup.Length 16000 and
          // colCount 500 give maxStyle 15883, and entries above it get 梃() instead of being
          // copied.
          if(maxStyle+colCount>16383) maxStyle = 16383-colCount;
          {
            int i=maxStyle;
            while(++i<this.bup.Length) this.bup[i].梃();
          }
          if(maxStyle>=col0) {
            this.栌(col1+1+(maxStyle-col0));
            sg_沐.査(this.bup, col0, this.bup, col1+1, maxStyle-col0+1);
          }
          {
            int last=System.Math.Min(this.bup.Length-1, col1);
            for(int i=col0; i<=last; i++) {
              this.bup[i]=new sg_欫();

              if(insertedNewEmptyColumns) {
                this.bup[i].査(ref this.bup[i-1]);

                // For the first inserted column, row spans are walked from 0 to 1048575; each span
                // ends where either this column's or column col1+1's style changes, and 栮 of the
                // two styles is stored only when it differs from the copied one.
                if(i==col0) {
                  int endRow;
                  int row = 0;
                  while(row<=1048575) {
                    var style = this.査(row, 1048575, i, out endRow);
                    int endRow2;
                    var style2 = this.査(row, 1048575, col1+1, out endRow2);
                    endRow = System.Math.Min(endRow, endRow2);
                    var style3 = style.栮(style2);
                    if((object)style3!=(object)style)
                      this.bup[i].栌(row, endRow, style3);
                    row=endRow+1;
                  }
                }
              } else this.bup[i].査(this.coj.櫅(), (sg_瞅)null, 1048575);
            }
          }
        } else {
          {
            int col;
            // Partial-row insert: columns are processed from the highest target down, so each
            // source column col-colCount is read before it is overwritten.
            for(col = System.Math.Min(this.com.Length+colCount-1, 16383); col>col1; col--) {
              int cellCount=0;
              var cells = this.com[col-colCount];
              int endOfActiveBlock = System.Math.Min(row1, cells.梃()-1);
              if(endOfActiveBlock>=row0 && cells.栝(row0, endOfActiveBlock)) {
                cellCount=endOfActiveBlock-row0+1;
                var cells2=this.榓(col)[col];
                cells2.査(cells, row0, row0, cellCount, cellCount, false, true, (sg_炝.潼)null, false, false, true);
                cells2.梃(row0, endOfActiveBlock);
              }
              // Rows of the inserted band that received no copied cells are cleared.
              if(cellCount<rowCount && col<this.com.Length)
                this.com[col].栝(row0+cellCount, rowCount-cellCount, false);
            }
          }
          {
            int col;
            // Styles in rows row0..row1 are shifted the same way, in spans bounded by 査(ref,int)
            // on both the target and source column, writing bup only where the effective style 楠
            // would change.
            for(col = System.Math.Min(System.Math.Max(this.bup.Length-1, this.bus.桡())+colCount, 16383); col>col1; col--) {
              if(col<this.bup.Length) this.bup[col].栝(row0, row1);
              int startRow = row0;
              while(startRow<=row1) {
                int sourceRow = startRow;
                this.査(ref sourceRow, col);
                int sourceRow2 = startRow;
                this.査(ref sourceRow2, col-colCount);
                int endRow = System.Math.Min(sourceRow, sourceRow2);
                var sourceStyle2 = this.楠(startRow, col-colCount);
                if((object)this.楠(startRow, col)!=(object)sourceStyle2) {
                  this.栌(col);
                  this.bup[col].栌(startRow, System.Math.Min(endRow-1, row1), sourceStyle2);
                }
                startRow=endRow;
              }
            }
          }
          for(int col=col0; col<=col1; col++) {
            if(col<this.com.Length) this.com[col].栝(row0, rowCount, false);
            if(col<this.bup.Length) this.bup[col].栝(row0, row1);
            for(int row=row0; row<=row1; row++) {
              sg_瞅 sourceStyle;
              // New cells take the style of the column to the left, and the first inserted column
              // combines it with column col1+1 through 栮; at column 0 the row default from bvn, or
              // else bus.桐(), is used.
              if(col0!=0) {
                sourceStyle = this.楠(row, col-1);
                if(col==col0) sourceStyle = sourceStyle.栮(this.楠(row, col1+1));
              } else {
                sourceStyle=this.bvn.桐(row);
                if(sourceStyle==null)
                  sourceStyle=this.bus.桐();
              }
              if((object)this.楠(row, col)!=(object)sourceStyle) {
                this.栌(col);
                this.bup[col].査(row, sourceStyle);
              }
            }
          }
        }
        // but, buu and the sg_炝.澍 pass adjust the area from row0,col0 to the last column, and then
        // but and buu apply column col0-1 to the inserted block.
        but.栌(row0, col0, row1, 16383, axisShift, shiftAlongAxis);
        buu.栌(row0, col0, row1, 16383, axisShift, shiftAlongAxis);
        new sg_炝.澍(this, row0, col0, row1, 16383, axisShift, shiftAlongAxis).査();
        {
          if(col0>0) {
            but.査(row0, col0, row1, col1);
            but.査((sg_炝.潼)null, but, row0, col0-1, row1, col0-1, row0, col0, row1, col1);
            buu.査(row0, col0, row1, col1);
            buu.査((sg_炝.潼)null, buu, row0, col0-1, row1, col0-1, row0, col0, row1, col1);
          }
        }
        // col1 is widened to the last column so the updates after the branch cover everything that
        // moved.
        col1=16383;
      } else
      { // Up/Down
        this.査(row0, col0, 1048575, col1, true, false, true);
        axisShift=rowCount;
        // 16384 columns means whole rows are inserted, so the row-wise structures bvl, bvk, bvf,
        // bvn, the bvw items and buy are shifted too.
        if(colCount==16384) {
          this.bvl.桲(row0, rowCount);
          this.bvk.桲(row0, rowCount);
          this.bvk.査(row0, row1, 8, false);
          this.bvf.栌(false);

          var defaultRowStyle = this.bvn.桐(row0);
          if(defaultRowStyle==null) defaultRowStyle=this.機();
          this.bvn.査(row0, rowCount, this.coj.櫅(), defaultRowStyle);
          {
            int i;
            for(i=0; i<this.bvw.査(); i++)
              this.bvw.栌(i).査(row0, rowCount);
          }
          this.buy.査(row0, rowCount);
        }
        {
          var maxDataRow = this.bvn.桡();
          // Insertion is left to bup[col].査 when whole rows are inserted, when bvn has no data, or
          // when its data ends before row0-1; otherwise each row's style is moved by hand.
          bool haveActiveRows = colCount==16384 || maxDataRow<0 || maxDataRow<row0-1;
          sg_瞅 style;
          for(int col=col0; col<=col1; col++) {
            if(haveActiveRows) {
              if(col<this.bup.Length) 
                this.bup[col].査(row0, rowCount, this.coj.櫅(), this.楠(row0, col));
            } else {
              // The manual move starts no higher than the last row that stays on the sheet after
              // the shift, 1048575-rowCount, or lower at the last used row. It walks down to row0
              // so no source row is overwritten before it is read.
              int startRow = 1048575-rowCount;
              int colX=System.Math.Max(col<this.bup.Length ? this.bup[col].桡() : -1, maxDataRow);
              if(colX<startRow) 
                startRow=colX;
              if(startRow>=row0) {
                this.栌(col);
                do {
                  var sourceStyle = this.楠(startRow, col);
                  this.bup[col].査(startRow+rowCount, (sg_瞅)null);
                  if((object)this.楠(startRow+rowCount, col)!=(object)sourceStyle) {
                    this.bup[col].査(startRow+rowCount, sourceStyle);
                  }
                } while(--startRow>=row0);
              }
              // The inserted rows take 栮 of the style above (or the bus column default at row 0)
              // and the style below, written only where 楠 differs.
              style = row0!=0 ? this.楠(row0-1, col) : this.bus.桐(col);
              style = style.栮(this.楠(row1+1, col));
              if(col<this.bup.Length)
                this.bup[col].栝(row0, row1);
              int startRow2 = row0;
              while(startRow2<=row1) {
                if((object)this.楠(startRow2, col)!=(object)style) {
                  this.栌(col);
                  this.bup[col].査(startRow2, style);
                }
                startRow2++;
              }
            }
            // Cells are shifted only in columns that have entries at or after row0.
            if(col<this.com.Length && row0<this.com[col].梃())
              this.com[col].梥(row0, axisShift);
          }
        }
        but.栌(row0, col0, 1048575, col1, axisShift, shiftAlongAxis);
        buu.栌(row0, col0, 1048575, col1, axisShift, shiftAlongAxis);
        new sg_炝.澍(this, row0, col0, 1048575, col1, axisShift, shiftAlongAxis).査();
        {
          if(row0>0) {
            but.査(row0, col0, row1, col1);
            but.査((sg_炝.潼)null, but, row0-1, col0, row0-1, col1, row0, col0, row1, col1);
            buu.査(row0, col0, row1, col1);
            buu.査((sg_炝.潼)null, buu, row0-1, col0, row0-1, col1, row0, col0, row1, col1);
          }
        }
        row1 = 1048575;
      }
      // bvb and bwg are adjusted over the whole affected area, bud only over the inserted block
      // itself, and then 梶 and 桐 run on the affected row and column spans.
      this.bvb.栌(row0, col0, row1, col1, axisShift, shiftAlongAxis);
      this.bwg.栌(row0, col0, row1, col1, axisShift, shiftAlongAxis);
      if(this.bud!=null)
        this.bud.栌(row0, col0, row0+rowCount-1, col0+colCount-1, axisShift, shiftAlongAxis);
      this.梶(row0, row1);
      this.桐(col0, col1, true);
    }
    internal bool 梥(int row0, int col0, int row1, int col1) {
      // True only when no com column in the span, clamped to the array, reports 栝 for the rows and
      // bvb.栝 is false.
      var max = System.Math.Min(col1, this.com.Length-1);
      for(int col=col0; col<=max; col++)
        if(this.com[col].栝(row0, row1)) return false;
      if(this.bvb.栝(row0, col0, row1, col1)) return false;
      return true;
    }
    internal bool 検(int row) {
      // Tests the bit with value 8 in buq.桡(row); 椭 and 椾 make the same test, and its negation, on
      // bvk by column.
      return (((int)this.buq.桡(row))&8)!=0;
    }
    internal bool 榓(int row, int col) {
      return this.bvb.査(row, col);
    }
    internal bool 榤(int row, int col) {
      return this.bvb.栌(row, col);
    }
    internal bool 梶(int row0, int col0, int row1, int col1) {
      return this.bvb.栌(row0, col0, row1, col1);
    }
    internal bool 榵(int row, int col) {
      return this.bvb.栝(row, col);
    }
    internal bool 椭(int col) {
      return (((int)this.bvk.桡(col))&8)!=0;
    }
    internal bool 椾(int col) {
      return (((int)this.bvk.桡(col))&8)==0;
    }
    internal void 査(SpreadsheetGear.Charts.IChart chart, sg_璙 props) {
      // Resets bvc to 0 before forwarding the chart change to coj; unlike the calls below, it does
      // not set bwa.
      this.bvc=0L;
      this.coj.査(chart, props);
    }
    internal void 査(sg_澍 source, sg_璻 change) {
      // bvc is reset and bwa set only when source.概() is false, so in that case the next 汝 call
      // rebuilds the cached ranges; the change is forwarded to coj either way.
      if(!source.概()) {
        this.bvc=0L;
        this.bwa=true;
      }
      this.coj.査(source, change);
    }
    internal void 栿(bool loading) {
      this.bvc=0L;
      // 汿 runs only during loading and only if the end flag stored by the four-argument setter is
      // set.
      if(loading && this.bvh) 汿();
    }
    internal void 査(sg_澍 source, bool flag, sg_濑.hs kind) {
      switch(kind) {
        // The kind chooses whether this.査 or buu.査 gets the source; every bvw item is notified in
        // all cases.
        case sg_濑.hs.栝: this.査((sg_湬.dl)(object)source); break;
        case sg_濑.hs.栿: this.buu.査((sg_湬.dl)(object)source); break;
      }
      for(int i=0; i<this.bvw.査(); i++) this.bvw.栌(i).査(source, flag);
    }
    internal void 査(SpreadsheetGear.IRange range, sg_璪 change) {
      // This and the methods below reset bvc to 0 and set bwa, so the next 汝 call recomputes the
      // cached ranges, and then forward the change to coj.
      this.bvc=0L;
      this.bwa=true;
      this.coj.査(range, change);
    }
    internal void 査(SpreadsheetGear.IRange range) {
      // 桲() runs before the range is forwarded with change code 7.
      this.桲();
      this.査(range, (sg_璪)7);
    }
    internal void 査(sg_瓌 format) {
      this.bvc=0L;
      this.bwa=true;
      this.coj.査(this, format);
    }
    internal void 栝(int row, int col, bool colMode) {
      this.bvc=0L;
      this.bwa=true;
      this.coj.査(this, row, col, colMode);
    }
    internal void 栌(int row, int col, int rowCount, int colCount, bool colMode) {
      this.bvc=0L;
      this.bwa=true;
      this.coj.査(this, row, col, rowCount, colCount, colMode);
    }
    internal void 査(ref sg_瘱 range, bool colMode) {
      this.bvc=0L;
      this.bwa=true;
      // The range is passed to coj as its 梶, 栮, 棇 and 栿 values, in that order.
      this.coj.査(this, range.梶(), range.栮(), range.棇(), range.栿(), colMode);
    }
    internal void 査(sg_炌.qd item, sg_甡 change) {
      this.bvc=0L;
      this.bwa=true;
      this.coj.査(item, change);
    }
}
