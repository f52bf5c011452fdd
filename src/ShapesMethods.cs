/*
 * Loads one worksheet's contents from a record stream. A loop advances the reader one record at a
 * time and dispatches on the low byte of the record type. Each case re-checks the full type before
 * it parses fields and writes cells, row and column settings, window, selection, filter and
 * drawing data into this sheet's fields. Some records depend on state left by earlier ones: the
 * previous non-continuation type, the running nextColumn, hasFilterData and bud. After the loop,
 * deferred fix-ups run on the collected areas, the calc settings, the window flags and the column
 * flags, and bvq, set at entry, is cleared.
 */
using System.Collections.Generic;

internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
  internal void 査(sg_烲 reader)
  {
    // previousArea and areasOutOfOrder persist across every record handled in case 229, so
    // ordering is checked over the whole run of areas, not only within one record.
    sg_瘱 previousArea = default(sg_瘱);
    bool areasOutOfOrder = false;
    // bvq stays true for the whole load and is cleared only as the last step of the method.
    bvq = true;
    // 16383 is the same last-column value that the column and selection cases below widen a 255 or
    // 256 bound to.
    bus.査(coj.櫅(), coj.沐(), 16383);
    棩().栮();
    // calcSettings stays null unless one of the two branches below sets it. When it is null, the
    // calculation-related cases still consume their fields but store nothing.
    sg_督.aaz calcSettings = null;
    // When coh.欉() is true, a fresh settings object is created and passed to coh.査 before any
    // record fills it. Otherwise the existing one from coh.殀() is used, but only when coh.欼()
    // returns 0.
    if (coh.欉())
    {
      coh.査(calcSettings = new sg_督.aaz());
    }
    else if (coh.欼() == 0)
    {
      calcSettings = coh.殀();
    }
    // hasFilterData is set only by case 184 and read in case 0, so that record type must come
    // before the records that case 0 routes to bwg.栌.
    bool hasFilterData = false;
    coj.櫅();
    sg_犛 formulaParser = 浭();
    // formulaParser.査(reader) runs only when the reader, viewed as sg_烡, reports 栮 as true.
    if (((sg_烡)reader).栮)
    {
      formulaParser.査(reader);
    }
    // One cellValue instance is reused for every formula-type and case 7 record, so each use
    // overwrites the previous contents before it is stored.
    sg_炝.瀕 cellValue = new sg_炝.瀕(false);
    reader.査(this);
    // previousRecord starts as the type the reader is positioned on before the loop's first
    // advance.
    sg_烲.uw previousRecord = reader.査();
    List<sg_湬.dl> objects = null;
    int nextColumn = 0;
    bool finished = false;
    while (!finished)
    {
      // previousRecord is not updated for 概 records, so a chain of them is always routed in case
      // 60 by the last record of any other type.
      if (reader.査() != sg_烲.uw.概)
      {
        previousRecord = reader.査();
      }
      reader.桡();
      // Only the low 8 bits select the case. Types that share a low byte are told apart inside
      // each case (for example case 0, 126 and 190 each handle two types), and unmatched types
      // fall through to default and are ignored.
      switch ((int)reader.査() & 255)
      {
        case 0:
          if (reader.査() == sg_烲.uw.汌)
          {
            if (hasFilterData)
            {
              bwg.栌(reader);
            }
          }
          else if (reader.査() == sg_烲.uw.機)
          {
            // Only the values at offsets 4 and 10 are kept in con and coo. The read at offset 8 is
            // discarded.
            int firstValue = reader.棩(4);
            reader.棘(8);
            int secondValue = reader.棘(10);
            con = firstValue;
            coo = secondValue;
          }
          break;
        case 1:
          if (reader.査() == sg_烲.uw.梔)
          {
            reader.桲(6);
            reader.栝(0);
          }
          break;
        case 3:
          if (reader.査() == sg_烲.uw.淂)
          {
            reader.桲(14);
            reader.栝(0);
            // reader.梥(6) decides between a numeric value taken from reader.dbg and a #NUM! error
            // for the cell at reader.検()/reader.椋().
            if (reader.梥(6))
            {
              base.査(reader.検(), reader.椋(), reader.dbg, false);
            }
            else
            {
              base.栌(reader.検(), reader.椋(), SpreadsheetGear.ValueError.Num);
            }
          }
          break;
        case 4:
          if (reader.査() == sg_烲.uw.泃)
          {
            reader.桲(8);
            reader.栝(0);
            reader.楏(6);
            reader.査(ref reader.dbh);
            // The string read into reader.dbh is passed to coj.橰().査, and the resulting index is
            // what the cell stores.
            梃(reader.検(), reader.椋(), coj.橰().査(ref reader.dbh));
            // The extra reader.樊() call runs only when reader.棘() equals 2.
            if (reader.棘() == 2)
            {
              reader.樊();
            }
          }
          break;
        case 5:
          if (reader.査() == sg_烲.uw.棇)
          {
            reader.桲(8);
            reader.栝(0);
            // Byte 6 holds the payload and byte 7 selects its meaning. With byte 7 = 0 the payload
            // is a boolean (any nonzero value is true). Otherwise it is cast to sg_犽 and converted
            // to an error value.
            byte boolOrError = reader.梔(6);
            if (reader.梔(7) == 0)
            {
              桲(reader.検(), reader.椋(), boolOrError != 0);
            }
            else
            {
              base.栌(reader.検(), reader.椋(), 査((sg_犽)boolOrError));
            }
          }
          break;
        case 6:
          if (reader.査() == sg_烲.uw.殳 || reader.査() == sg_烲.uw.毄)
          {
            reader.桲(22);
            reader.栝(0);
            // Bytes 12 and 13 both equal to 0xFF mark a non-numeric cached result whose kind is in
            // byte 6. Any other pair means the 8 bytes from offset 6 are read as the value.
            if (reader.桐(12) != byte.MaxValue || reader.桐(13) != byte.MaxValue)
            {
              cellValue.査(reader, 6);
            }
            else
            {
              // Kinds 0 and 3 clear the cached value, 1 is a boolean from byte 8, 2 is an error
              // from byte 8, and any other kind calls reader.痾().
              switch (reader.桐(6))
              {
                case 0:
                case 3:
                  cellValue.櫸();
                  break;
                case 1:
                  cellValue.栮(reader.桐(8) != 0);
                  break;
                case 2:
                  cellValue.栮(査((sg_犽)reader.桐(8)));
                  break;
                default:
                  reader.痾();
                  break;
              }
            }
            reader.椭(14);
            int formulaLength = reader.椭(20);
            reader.楠(22);
            // A formula is parsed in place unless it is exactly 5 bytes long and its first byte is
            // 1 or 2. Only that 5-byte form carries a host row and column at offsets 1 and 3.
            if (formulaLength != 5 || reader.桐(0) != 1 && reader.桐(0) != 2)
            {
              this.査(reader.検(), reader.椋(), formulaParser.査(formulaLength, reader));
            }
            else
            {
              reader.桲(5);
              int hostRow = reader.椭(1);
              int hostColumn = reader.椭(3);
              // If the host cell is some other cell, this cell gets the result of 槗(hostRow,
              // hostColumn). Only the host cell itself reads the following record to get the
              // shared or table definition.
              if (hostRow != reader.検() || hostColumn != reader.椋())
              {
                this.査(reader.検(), reader.椋(), 槗(hostRow, hostColumn));
              }
              else
              {
                reader.桡();
                bool isShared = reader.査() == sg_烲.uw.栮;
                bool isTable = reader.査() == sg_烲.uw.犬;
                // The next record must be one of the three accepted types. Any other type calls
                // reader.痾() before the range is read.
                if (!isShared && !isTable && reader.査() != sg_烲.uw.瀕)
                {
                  reader.痾();
                }
                sg_瘱 range = default(sg_瘱);
                if (!isTable)
                {
                  // Non-table records begin with a range of 16-bit rows at offsets 0 and 2 and
                  // 8-bit columns at offsets 4 and 5, validated by range.椭().
                  reader.桲(6);
                  range.栝(reader.椭(0));
                  range.栮(reader.椭(2));
                  range.査((int)reader.梔(4));
                  range.栌((int)reader.梔(5));
                  reader.楠(6);
                }
                if (!range.椭())
                {
                  reader.痾();
                }
                if (isShared)
                {
                  // For a shared definition, the 16-bit value at offset 0 is read and discarded
                  // before reader.楠(6). The other non-table record instead skips 2 bytes.
                  reader.桲(6);
                  reader.椭(0);
                  reader.楠(6);
                }
                else if (!isTable)
                {
                  reader.楏(2);
                }
                if (isTable)
                {
                  reader.桲(16);
                  int firstRow = reader.椭(0);
                  int lastRow = reader.椭(2);
                  int firstColumn = reader.梔(4);
                  int lastColumn = reader.梔(5);
                  range.桐(firstRow, firstColumn, lastRow, lastColumn);
                  // range.cov is set to (-1, -1) after the table bounds are copied in.
                  range.cov.栌(-1, -1);
                  if (!sg_略.査(firstRow, firstColumn, lastRow, lastColumn))
                  {
                    reader.痾();
                  }
                  int tableFlags = reader.椭(6);
                  // Bits 2 and 3 of tableFlags drive two options. Flags 0 give option1 false and
                  // option2 true, 4 gives true and false, and 8 or 12 give true for both.
                  bool tableOption1 = (tableFlags & 12) != 0;
                  bool tableOption2 = (tableFlags & 12) != 4;
                  bool rowInputDeleted = (tableFlags & 16) != 0;
                  bool columnInputDeleted = (tableFlags & 32) != 0;
                  int rowInputRow = reader.椭(8);
                  int rowInputColumn = reader.椭(10);
                  int columnInputRow = reader.椭(12);
                  int columnInputColumn = reader.椭(14);
                  sg_瘠 rowInput;
                  // A column of 65535 means the input reference is absent. rowInput is then left
                  // default and is marked deleted even if bit 16 of the flags was clear.
                  if (rowInputColumn != 65535)
                  {
                    rowInput = new sg_瘠(rowInputRow, rowInputColumn);
                  }
                  else
                  {
                    rowInput = default(sg_瘠);
                    rowInputDeleted = true;
                  }
                  sg_瘠 columnInput;
                  if (columnInputColumn != 65535)
                  {
                    columnInput = new sg_瘠(columnInputRow, columnInputColumn);
                  }
                  else
                  {
                    columnInput = default(sg_瘠);
                    columnInputDeleted = true;
                  }
                  this.査(reader.検(), reader.椋(), formulaParser.査(this, reader.検(), reader.椋(), firstRow, firstColumn, lastRow, lastColumn, rowInput, columnInput, tableOption1, tableOption2, rowInputDeleted, columnInputDeleted));
                }
                else
                {
                  // For shared and array definitions, the formula length is read fresh from the
                  // new record and replaces the 5-byte length of the original cell.
                  formulaLength = reader.樊();
                }
                if (!isTable)
                {
                  sg_炝.sw formula;
                  if (isShared)
                  {
                    // Only shared definitions pass the range to the parser. The other non-table
                    // definition is parsed like an ordinary formula.
                    formula = formulaParser.査(formulaLength, reader, range);
                  }
                  else
                  {
                    formula = formulaParser.査(formulaLength, reader);
                  }
                  this.査(reader.検(), reader.椋(), formula);
                }
              }
            }
            // The cached value is stored after the formula in every branch, including the case
            // where the formula comes from another host cell.
            this.査(reader.検(), reader.椋(), cellValue);
          }
          break;
        case 7:
          if (reader.査() == sg_烲.uw.灪)
          {
            // This record's value replaces cellValue.ctx, and cellValue.欚() runs before the value
            // is written to the cell that the preceding formula record left in
            // reader.検()/reader.椋().
            reader.査(ref cellValue.ctx);
            cellValue.欚();
            this.査(reader.検(), reader.椋(), cellValue);
          }
          break;
        case 8:
          if (reader.査() == sg_烲.uw.潫)
          {
            reader.桲(16);
            int row = reader.椭(0);
            int lastColumnPlusOne = reader.椭(4);
            // The row and the field at offset 4 must pass the sg_略 checks, or reader.痾() is
            // called.
            if (!sg_略.栝(row) || !sg_略.栮(lastColumnPlusOne))
            {
              reader.痾();
            }
            // Masking with 32767 drops bit 15. For example, a stored 0x8118 gives a height of
            // 0x0118, which is 280.
            int height = reader.椭(6) & 32767;
            int options = reader.椭(12);
            int styleOptions = reader.椭(14);
            // The low three bits of options become the starting flags. Any nonzero value there
            // also sets bvf.栌(true).
            sg_炌.qm rowFlags = (sg_炌.qm)(options & 7);
            if (rowFlags != 0)
            {
              bvf.栌(true);
            }
            if ((options & 16) != 0)
            {
              rowFlags |= sg_炌.qm.栝;
            }
            if ((options & 32) != 0)
            {
              rowFlags |= sg_炌.qm.栌;
            }
            if ((options & 64) != 0)
            {
              rowFlags |= sg_炌.qm.栮;
            }
            if ((styleOptions & 4096) != 0)
            {
              rowFlags |= sg_炌.qm.栿;
            }
            if ((styleOptions & 8192) != 0)
            {
              rowFlags |= sg_炌.qm.桐;
            }
            // A zero height is replaced by bvl.桐() and flagged with qm.栌, the same flag that
            // options bit 32 sets.
            if (height == 0)
            {
              height = bvl.桐();
              rowFlags |= sg_炌.qm.栌;
            }
            bvk.棇(row, (int)(ushort)rowFlags);
            bvl.棇(row, height);
            // Bit 128 of options enables a per-row style whose index is the low 12 bits of
            // styleOptions (0 to 4095). A style for which 桲() is true is not applied.
            if ((options & 128) != 0)
            {
              int styleIndex = styleOptions & 4095;
              sg_瞅 style = reader.dbd.梃.査(styleIndex);
              if (!style.桲())
              {
                bvn.栌(row, style);
              }
            }
          }
          break;
        case 9:
          {
            if (reader.査() != sg_烲.uw.梥)
            {
              break;
            }
            // The first field must equal 1536, or reader.痾() is called before the substream type
            // is read.
            if (reader.樊() != 1536)
            {
              reader.痾();
            }
            sg_烡.ut substreamType = (sg_烡.ut)reader.樊();
            if (substreamType == sg_烡.ut.栮)
            {
              // An embedded substream of type 栮 is passed to 汌().栌 when objects are read. If that
              // returns false, or objects are off, its records are skipped until a 櫅 or 梥 type.
              if (coh.ReadObjects)
              {
                if (汌().栌(reader))
                {
                  break;
                }
              }
              sg_烲.uw skippedRecord;
              do
              {
                reader.桡();
                skippedRecord = reader.査();
              } while (skippedRecord != sg_烲.uw.櫅 && skippedRecord != sg_烲.uw.梥);
              // Reaching another 梥 while skipping means a nested substream, which calls
              // reader.痾().
              if (skippedRecord == sg_烲.uw.梥)
              {
                reader.痾();
              }
              break;
            }
            // Any other substream type calls reader.痾() and stops the loop.
            reader.痾();
            finished = true;
          }
          break;
        case 10:
          if (reader.査() == sg_烲.uw.櫅)
          {
            // objects stays null when no case 237 record found a drawing, so bwf.査 may receive
            // null.
            bwf.査(objects);
            洩();
            finished = true;
          }
          break;
        case 12:
          if (reader.査() == sg_烲.uw.棺)
          {
            ushort iterationCount = reader.樊();
            if (calcSettings != null)
            {
              calcSettings.査((int)iterationCount);
            }
          }
          break;
        case 13:
          if (reader.査() == sg_烲.uw.椋)
          {
            // The 16-bit value is read as signed before the cast, so 0xFFFF becomes -1 and not
            // 65535.
            var calculation = (SpreadsheetGear.Calculation)(short)reader.樊();
            if (!sg_略.査(calculation))
              reader.痾();
            if (calcSettings != null)
            {
              calcSettings.栌 = calculation;
              // coh.槨() runs after every accepted calculation mode, but only when calcSettings
              // exists.
              coh.槨();
            }
          }
          break;
        case 15:
          if (reader.査() == sg_烲.uw.漧)
          {
            var referenceStyle = (SpreadsheetGear.ReferenceStyle)reader.槗();
            if (!sg_略.査(referenceStyle))
              reader.痾();
            if (calcSettings != null)
            {
              calcSettings.桐 = referenceStyle;
            }
          }
          break;
        case 16:
          if (reader.査() == sg_烲.uw.橎)
          {
            if (calcSettings != null)
            {
              // MaxChange is set from reader.dbg only when reader.槆() returns true.
              if (reader.槆())
              {
                coh.MaxChange = reader.dbg;
              }
            }
          }
          break;
        case 17:
          if (reader.査() == sg_烲.uw.沲)
          {
            bool iteration = reader.樬();
            if (calcSettings != null)
            {
              calcSettings.栝 = iteration;
            }
          }
          break;
        case 18:
          if (reader.査() == sg_烲.uw.滁)
          {
            bwi = reader.樬();
          }
          break;
        case 19:
          if (reader.査() == sg_烲.uw.湛)
          {
            ushort passwordHash = reader.樊();
            // A zero hash is ignored, so 橎().査 is called only with a nonzero value.
            if (passwordHash != 0)
            {
              橎().査(passwordHash);
            }
          }
          break;
        case 20:
          if (reader.査() == sg_烲.uw.氙)
          {
            棩().栝(reader);
          }
          break;
        case 21:
          if (reader.査() == sg_烲.uw.殑)
          {
            棩().栌(reader);
          }
          break;
        case 26:
          if (reader.査() == sg_烲.uw.獧)
          {
            bwe.査(reader);
          }
          break;
        case 27:
          if (reader.査() == sg_烲.uw.汝)
          {
            buy.査(reader);
          }
          break;
        case 28:
          if (reader.査() == sg_烲.uw.涱)
          {
            if (coh.ReadObjects)
            {
              汌().栝(reader);
            }
          }
          break;
        case 29:
          if (reader.査() == sg_烲.uw.濢)
          {
            sg_炌.qd window = bwf;
            sg_炌.qd.qf pane = (sg_炌.qd.qf)reader.榤();
            int activeRow = reader.樊();
            int activeColumn = reader.樊();
            ushort activeIndex = reader.樊();
            ushort areaCount = reader.樊();
            if (!sg_炌.qd.査(pane) || !sg_略.栮(activeRow, activeColumn) || activeIndex >= areaCount)
            {
              reader.痾();
            }
            int firstRow = reader.樊();
            int lastRow = reader.樊();
            int firstColumn = reader.榤();
            int lastColumn = reader.榤();
            sg_炌.om activeCell;
            sg_炌.om selection;
            if (areaCount == 1 && firstRow == lastRow && firstColumn == lastColumn)
            {
              selection = activeCell = new sg_炌.om(this, firstRow, firstColumn);
            }
            else
            {
              sg_瘱[] areas = new sg_瘱[(int)areaCount];
              int areaIndex = 0;
              while (true)
              {
                if (firstRow == 0)
                {
                  if (lastRow == 16383 || lastRow == 65535)
                  {
                    lastRow = 1048575;
                  }
                }
                if (firstColumn == 0 && lastColumn == 255)
                {
                  lastColumn = 16383;
                }
                if (!sg_略.査(firstRow, firstColumn, lastRow, lastColumn))
                {
                  reader.痾();
                }
                areas[areaIndex].桐(firstRow, firstColumn, lastRow, lastColumn);
                if (++areaIndex == areaCount)
                {
                  break;
                }
                firstRow = reader.樊();
                lastRow = reader.樊();
                firstColumn = reader.榤();
                lastColumn = reader.榤();
              }
              if (areaCount == 1)
                selection = new sg_炌.om(this, areas[0]);
              else
                selection = new sg_炌.om.oo(this, areas);
              if (!selection.査(activeRow, activeColumn))
              {
                activeRow = selection.Areas[0].Row;
                activeColumn = selection.Areas[0].Column;
              }
              activeCell = new sg_炌.om(this, activeRow, activeColumn);
            }
            window.栝(pane).査(activeCell, (int)activeIndex, selection, false);
          }
          break;
        case 33:
          if (reader.査() == sg_烲.uw.栮)
          {
            reader.痾();
          }
          break;
        case 37:
          if (reader.査() == sg_烲.uw.樛)
          {
            ushort defaultRowOptions = reader.樊();
            int defaultRowHeight = reader.樊();
            sg_炌.qm defaultRowFlags = (sg_炌.qm)0;
            if ((defaultRowOptions & 1) != 0)
            {
              defaultRowFlags = sg_炌.qm.栮;
            }
            if ((defaultRowOptions & 2) != 0)
            {
              defaultRowFlags |= sg_炌.qm.栌;
            }
            if ((defaultRowOptions & 4) != 0)
            {
              defaultRowFlags |= sg_炌.qm.栿;
            }
            if ((defaultRowOptions & 8) != 0)
            {
              defaultRowFlags |= sg_炌.qm.桐;
            }
            if (defaultRowHeight == 0)
            {
              defaultRowHeight = 255;
              defaultRowFlags |= sg_炌.qm.栌;
            }
            bvk.桲((int)(ushort)defaultRowFlags);
            bvl.桲(defaultRowHeight);
          }
          break;
        case 38:
          if (reader.査() == sg_烲.uw.泥)
          {
            ((sg_烡)reader).査(ref 棩().棺);
          }
          break;
        case 39:
          if (reader.査() == sg_烲.uw.潉)
          {
            ((sg_烡)reader).査(ref 棩().楱);
          }
          break;
        case 40:
          if (reader.査() == sg_烲.uw.狎)
          {
            ((sg_烡)reader).査(ref 棩().概);
          }
          break;
        case 41:
          if (reader.査() == sg_烲.uw.棘)
          {
            ((sg_烡)reader).査(ref 棩().cgh);
          }
          break;
        case 42:
          if (reader.査() == sg_烲.uw.溰)
          {
            棩().椾 = reader.樬();
          }
          break;
        case 43:
          if (reader.査() == sg_烲.uw.溟)
          {
            棩().椭 = reader.樬();
          }
          break;
        case 60:
          if (reader.査() == sg_烲.uw.概)
          {
            // A continuation following a 测, 淓, 狟 or 櫅 type goes to the drawing collection when
            // objects are read. One following 湽 goes to 棩().栿. After any other type it is ignored.
            if (previousRecord == sg_烲.uw.测 || previousRecord == sg_烲.uw.淓 || previousRecord == sg_烲.uw.狟 || previousRecord == sg_烲.uw.櫅)
            {
              if (coh.ReadObjects)
              {
                sg_湬.dl.dn.dp.栌(汌(), reader.栌());
              }
            }
            else if (previousRecord == sg_烲.uw.湽)
            {
              棩().栿(reader);
            }
          }
          break;
        case 62:
          if (reader.査() == sg_烲.uw.玉)
          {
            sg_炌.qd window = bwf;
            sg_炌.qd.qe windowOptions = (sg_炌.qd.qe)reader.樊();
            // 63999 is 0xF9FF, so bits 512 and 1024 of the stored options are cleared. Case 129
            // sets its own window state from those two bits.
            window.cme = windowOptions & (sg_炌.qd.qe)63999;
            window.棩((int)reader.樊());
            window.棘((int)reader.樊());
            window.棺((int)reader.槗());
            // Two bytes between the first four fields and the last two are skipped.
            reader.楏(2);
            window.cmg = reader.樊();
            window.cmm = reader.樊();
          }
          break;
        case 65:
          if (reader.査() == sg_烲.uw.渹)
          {
            bwf.cmh.栝 = reader.樊();
            bwf.cmh.栮 = reader.樊();
            bwf.cmh.栌((int)reader.樊());
            bwf.cmh.査((int)reader.榤());
            reader.楏(1);
            sg_炌.qd.qf activePane = (sg_炌.qd.qf)reader.樊();
            // The active pane must pass sg_炌.qd.査, or reader.痾() is called before bwf.栮 stores it.
            if (!sg_炌.qd.査(activePane))
            {
              reader.痾();
            }
            bwf.栮(activePane);
          }
          break;
        case 77:
          if (reader.査() == sg_烲.uw.湽)
          {
            棩().栮(reader);
          }
          break;
        case 85:
          if (reader.査() == sg_烲.uw.樬)
          {
            int defaultColumnWidth = reader.樊();
            if (defaultColumnWidth != 0)
            {
              // The width is scaled by 256 and offset by 365. For example, 8 becomes 8 * 256 + 365
              // = 2413. A zero width leaves bur unchanged and bux unset.
              bur.桲(defaultColumnWidth * 256 + 365);
              bux = true;
            }
          }
          break;
        case 93:
          if (reader.査() == sg_烲.uw.淓)
          {
            // bva is set only for a record longer than 6 bytes whose first three 16-bit values are
            // 21, 18 and 15.
            if (reader.棘() > 6 && reader.椭(0) == 21 && reader.椭(2) == 18 && reader.椭(4) == 15)
            {
              bva = true;
            }
            if (coh.ReadObjects)
            {
              汌().栮(reader);
            }
          }
          break;
        case 95:
          if (reader.査() == sg_烲.uw.澍)
          {
            bool saveRecalc = reader.樬();
            if (calcSettings != null)
            {
              calcSettings.ecg = saveRecalc;
            }
          }
          break;
        case 98:
          if (reader.査() == sg_烲.uw.瀄)
          {
            this.栌(reader);
          }
          break;
        case 125:
          if (reader.査() == sg_烲.uw.楱)
          {
            reader.桲(10);
            int firstColumn = reader.椭(0);
            int lastColumn = reader.椭(2);
            int columnWidth = reader.椭(4);
            reader.栮(6);
            int columnOptions = reader.椭(8);
            // Columns skipped between the previous record and this one get bus.桐(). For example,
            // if the last record ended at column 3 (nextColumn 4) and this one starts at 7,
            // columns 4 to 6 are filled.
            if (firstColumn > nextColumn)
            {
              bus.栌(nextColumn, firstColumn - 1, bus.桐());
            }
            // A last column of 256 also sets bus's default from this record's value and widens the
            // range to 16383, before the range is validated.
            if (lastColumn == 256)
            {
              bus.栌(reader.楠());
              lastColumn = 16383;
            }
            if (!sg_略.栿(firstColumn, lastColumn))
              reader.痾();
            // Bits 8 to 10 of the options become the starting flags. For example, 0x0200 gives 2,
            // and any nonzero value sets bvf.査(true).
            sg_炌.ql columnFlags = (sg_炌.ql)(columnOptions >> 8 & 7);
            if (columnFlags != 0)
            {
              bvf.査(true);
            }
            if ((columnOptions & 1) != 0)
            {
              columnFlags |= sg_炌.ql.栌;
            }
            if ((columnOptions & 2) != 0)
            {
              columnFlags |= sg_炌.ql.栮;
            }
            if ((columnOptions & 4) != 0)
            {
              columnFlags |= sg_炌.ql.栿;
            }
            if ((columnOptions & 8) != 0)
            {
              columnFlags |= sg_炌.ql.桐;
            }
            if ((columnOptions & 4096) != 0)
            {
              columnFlags |= sg_炌.ql.栝;
            }
            // A last column of 255 is widened to 16383 after validation, the same widening applied
            // to 256 above.
            if (lastColumn == 255)
            {
              lastColumn = 16383;
            }
            bus.栌(firstColumn, lastColumn, reader.楠());
            // A zero width is not stored in bur. The column range is instead flagged with ql.栌, as
            // options bit 1 does.
            if (columnWidth != 0)
            {
              bur.栝(firstColumn, lastColumn, columnWidth);
            }
            else
            {
              columnFlags |= sg_炌.ql.栌;
            }
            buq.栝(firstColumn, lastColumn, (int)(ushort)columnFlags);
            // nextColumn records where the next gap check starts. For example, a record covering 0
            // to 16383 makes it 16384, so no later gap is filled.
            nextColumn = lastColumn + 1;
          }
          break;
        case 126:
          if (reader.査() == sg_烲.uw.潚)
          {
            reader.桲(10);
            reader.栝(0);
            // A zero value at offset 6 means the number from reader.dbg is stored. Anything else
            // stores #NUM!.
            if ((int)reader.棺(6) == 0)
            {
              base.査(reader.検(), reader.椋(), reader.dbg, false);
            }
            else
            {
              base.栌(reader.検(), reader.椋(), SpreadsheetGear.ValueError.Num);
            }
          }
          else if (reader.査() == sg_烲.uw.桡)
          {
            // These records are applied only when an earlier case 157 record created bud.
            if (bud != null)
            {
              bud.栝(reader);
            }
          }
          break;
        case 128:
          if (reader.査() == sg_烲.uw.毷)
          {
            bvf.査(reader);
          }
          break;
        case 129:
          if (reader.査() == sg_烲.uw.珍)
          {
            ushort sheetOptions = reader.樊();
            buv = ((sheetOptions & 1) != 0);
            bvs = ((sheetOptions & 16384) != 0);
            bvt = ((sheetOptions & 32768) != 0);
            bvf.cfo = ((sheetOptions & 32) != 0);
            bvf.cfp = ((sheetOptions & 64) != 0);
            bvf.cfq = ((sheetOptions & 128) != 0);
            棩().cgo = ((sheetOptions & 256) != 0);
            // (sheetOptions & 1536) == 1024 requires bit 1024 set and bit 512 clear. For example,
            // 0x0400 gives true and 0x0600 gives false.
            bwf.栿((sheetOptions & 1536) == 1024);
          }
          break;
        case 130:
          if (reader.査() == sg_烲.uw.毦)
          {
            棩().cgm = reader.樬();
          }
          break;
        case 131:
          if (reader.査() == sg_烲.uw.氈)
          {
            棩().cgi = reader.樬();
          }
          break;
        case 132:
          if (reader.査() == sg_烲.uw.獖)
          {
            棩().cgj = reader.樬();
          }
          break;
        case 153:
          if (reader.査() == sg_烲.uw.灙)
          {
            ushort standardWidth = reader.樊();
            if (standardWidth != 0)
            {
              bur.桲((int)standardWidth);
              bux = true;
            }
            else
            {
              // A zero standard width leaves bur as it is and sets bit 8 in buq's default value
              // instead.
              buq.桲(buq.桐() | 8);
            }
          }
          break;
        case 155:
          if (reader.査() == sg_烲.uw.歍)
          {
            bue = true;
          }
          break;
        case 157:
          if (reader.査() == sg_烲.uw.桐)
          {
            int filterId = reader.樊();
            sg_瘱 filterRange;
            sg_炝.舥 filterName;
            // bud is built only when 査 finds a filter name and range and the range's 桐() matches
            // the record's id. Otherwise bue is cleared and any found name gets 棘().
            if (this.査(out filterName, out filterRange) && filterRange.桐() == filterId)
            {
              bud = new sg_炌.kc(this, filterRange);
            }
            else
            {
              bue = false;
              if (filterName != null)
              {
                filterName.棘();
              }
            }
          }
          break;
        case 158:
          if (reader.査() == sg_烲.uw.栿)
          {
            if (bud != null)
            {
              bud.栌(reader);
            }
          }
          break;
        case 160:
          if (reader.査() == sg_烲.uw.濑)
          {
            int zoomNumerator = reader.樊();
            int zoomDenominator = reader.樊();
            // A zero denominator calls reader.痾() before the division.
            if (zoomDenominator == 0)
            {
              reader.痾();
            }
            // The fraction is turned into a percentage with integer division. For example, 3/4
            // gives 300 / 4 = 75, and 2/3 gives 66.
            bwf.cmm = (ushort)(zoomNumerator * 100 / zoomDenominator);
          }
          break;
        case 161:
          if (reader.査() == sg_烲.uw.濳)
          {
            棩().桐(reader);
          }
          break;
        case 170:
          if (reader.査() == sg_烲.uw.猣)
          {
            // Every record from here up to the next 猴 type is skipped without being read.
            do
            {
              reader.桡();
            } while (reader.査() != sg_烲.uw.猴);
          }
          break;
        case 176:
          if (reader.査() == sg_烲.uw.椾)
          {
            but.査(reader);
          }
          break;
        case 178:
          if (reader.査() == sg_烲.uw.檣)
          {
            buu.査(reader);
          }
          break;
        case 182:
          if (reader.査() == sg_烲.uw.狟)
          {
            if (coh.ReadObjects)
            {
              汌().栿(reader);
            }
          }
          break;
        case 184:
          if (reader.査() == sg_烲.uw.氻)
          {
            hasFilterData = bwg.査(reader);
          }
          break;
        case 186:
          if (reader.査() == sg_烲.uw.瑄)
          {
            // bwh is filled only when coh.ReadVBA is set.
            if (coh.ReadVBA)
            {
              reader.査(ref bwh);
            }
          }
          break;
        case 189:
          if (reader.査() == sg_烲.uw.涏)
          {
            reader.桲(4);
            int row = reader.椭(0);
            int column = reader.椭(2);
            // Each entry takes 6 bytes after a 4-byte header. For example, a length of 22 gives
            // (22 - 4) / 6 = 3 entries, covering column to column + 2.
            int lastColumn = column + (reader.棘() - 4) / 6 - 1;
            if (!sg_略.栝(row) || !sg_略.栿(column, lastColumn))
              reader.痾();
            int offset = 4;
            while (column <= lastColumn)
            {
              // Each entry holds a 2-byte value read through reader.楠 at offset, then a value
              // whose test at offset + 2 chooses between a number from reader.dbg and #NUM!.
              reader.栮(offset);
              this.査(row, column, reader.楠());
              if ((int)reader.棺(offset + 2) == 0)
              {
                base.査(row, column, reader.dbg, false);
              }
              else
              {
                base.栌(row, column, SpreadsheetGear.ValueError.Num);
              }
              column++;
              offset += 6;
            }
          }
          break;
        case 190:
          if (reader.査() == sg_烲.uw.浾)
          {
            reader.桲(4);
            int row = reader.椭(0);
            int column = reader.桐(2);
            // Two-byte entries follow the 4-byte header, and the last 2 bytes are not treated as a
            // cell. For example, a length of 12 gives column + (8 >> 1) - 2 = column + 2, with
            // offsets 4, 6 and 8.
            int lastColumn = column + (reader.棘() - 4 >> 1) - 2;
            int offset = 4;
            while (column <= lastColumn)
            {
              reader.栮(offset);
              this.査(row, column, reader.楠());
              column++;
              offset += 2;
            }
          }
          else if (reader.査() == sg_烲.uw.檒)
          {
            buu.栌(reader);
          }
          break;
        case 214:
          if (reader.査() == sg_烲.uw.潼)
          {
            reader.桲(8);
            reader.栝(0);
            reader.楏(6);
            reader.査(ref reader.dbh);
            sg_皆 text = new sg_皆(ref reader.dbh);
            int runCount = reader.樊();
            // runCount is passed by ref, so the number of runs returned in runs can differ from
            // the count stored in the record.
            sg_皆.yk[] runs = reader.査(ref runCount, text.桲());
            int stringIndex = coj.橰().査(ref text, runs);
            梃(reader.検(), reader.椋(), stringIndex);
          }
          break;
        case 229:
          if (reader.査() == sg_烲.uw.洩)
          {
            // Numbering continues from bvb.栌(), so areaIndex != 0 only exempts the very first area
            // overall from the order check, not the first area of each record.
            int areaIndex = bvb.栌();
            int areaEnd = areaIndex + reader.樊();
            // bvb.栝 receives the new total before the areas are read.
            bvb.栝(areaEnd);
            sg_瘱 area = default(sg_瘱);
            for (; areaIndex < areaEnd; areaIndex++)
            {
              area.栝((int)reader.樊());
              area.栮((int)reader.樊());
              area.査((int)reader.樊());
              area.栌((int)reader.樊());
              if (!area.椭())
              {
                reader.痾();
              }
              // Any area where previousArea.査(area) is positive marks the whole list as out of
              // order. bvb.栝() then runs once after the loop instead of after every record.
              if (areaIndex != 0 && previousArea.査(area) > 0)
              {
                areasOutOfOrder = true;
              }
              bvb.査(area);
              previousArea = area;
            }
          }
          break;
        case 236:
          if (reader.査() == sg_烲.uw.测)
          {
            if (coh.ReadObjects)
            {
              sg_湬.dl.dn.dp.栌(汌(), reader.栌());
            }
          }
          break;
        case 237:
          if (reader.査() == sg_烲.uw.浭)
          {
            if (!coh.ReadObjects)
            {
              break;
            }
            reader.楏(8);
            // The count and object ids are 32-bit values after 8 skipped bytes. Ids with no
            // matching drawing are dropped, and the list is created only when the first match is
            // found.
            int objectCount = reader.槨();
            reader.楏(8);
            sg_湬.dl.dn drawings = 汌();
            for (int objectIndex = 0; objectIndex < objectCount; objectIndex++)
            {
              int objectId = reader.槨();
              sg_湬.dl drawingObject = drawings.栌(objectId);
              if (drawingObject != null)
              {
                if (objects == null)
                {
                  objects = new List<sg_湬.dl>();
                }
                objects.Add(drawingObject);
              }
            }
          }
          break;
        case 253:
          if (reader.査() == sg_烲.uw.泔)
          {
            reader.桲(10);
            reader.栝(0);
            uint sharedStringIndex = reader.椾(6);
            // The shared-string index is read as unsigned and cast to int before reader.桡 resolves
            // it.
            榓(reader.椋())[reader.椋()].栌(reader.検(), reader.桡((int)sharedStringIndex), true);
          }
          break;
        default:
          break;
      }
    }
    // The areas gathered across all case 229 records are processed only when an out-of-order pair
    // was seen.
    if (areasOutOfOrder)
    {
      bvb.栝();
    }
    椭();
    // Settings filled during the loop are passed to coh only when calcSettings was created or
    // fetched at the start.
    if (calcSettings != null)
    {
      coh.査(calcSettings);
    }
    // bvg.検 is set to null only when it is non-null and its length is exactly 8224.
    if (bvg != null && bvg.検 != null && bvg.検.Length == 8224)
    {
      bvg.検 = null;
    }
    // When both cmh.栝 and cmh.栮 are zero, bit 8 of cme is cleared (65527 is 0xFFF7).
    if ((bwf.cmh.栝 | bwf.cmh.栮) == 0)
    {
      bwf.cme &= (sg_炌.qd.qe)65527;
    }
    // Each width run in bur whose value differs from bur.桐() passes mask 65503 (every bit but 32)
    // and the value 32 to buq for that column range.
    for (int widthIndex = 0; widthIndex < bur.栿(); widthIndex++)
    {
      sg_欚.az widthRun = bur.棇()[widthIndex];
      if (widthRun.栮() != bur.桐())
      {
        buq.栌(widthRun.栌(), widthRun.栝(), 65503, 32);
      }
    }
    // Cleared only after all post-loop adjustments, so bvq is true for every step above.
    bvq = false;
  }
}
