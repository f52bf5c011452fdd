internal partial class Worksheet : sg_悀, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_誃, SpreadsheetGear.ITab, sg_粂<Worksheet>
{
  internal partial class CellRange : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IHyperlinks
  {
    internal sealed partial class Cell
    {
      internal sealed partial class CellCharacters : SpreadsheetGear.ICharacters
      {
        /// <summary>
        /// Text covers the span from startIndex for length characters of the cell's string. Reading
        /// clips that span to the string. Writing replaces the span and shifts the rich-text runs
        /// that come after it.
        /// </summary>
        public string Text
        {
          get {
            EnsureUpdated();
            // The getter skips the lookup and returns an empty string when the sheet protects
            // contents and the range is FormulaHidden.
            if (!IsTextHidden())
            {
              int stringIndex = GetStringIndex();
              // GetStringIndex gives -1 when the cell's record is not of kind CellKind.黌 or its
              // row lies outside that record, so only such cells can be read.
              if (stringIndex == -1)
              {
                throw new System.InvalidOperationException("Cell must be a text cell.");
              }
              // The string is loaded into the buffer at range.궼().esb, and both the length and the
              // slice are taken from that buffer.
              range.worksheet.ValueWriter.鳮(stringIndex, ref range.궼().esb);
              int textLength = range.궼().esb.ꍷ();
              // The slice is clipped to the string. With a 10-character string, startIndex 7 and
              // length 5 give Min(5, 3) = 3 characters, and a startIndex of 10 or more falls
              // through to the empty string.
              if (startIndex < textLength)
              {
                return range.궼().esb.ꊈ(startIndex, System.Math.Min(length, textLength - startIndex));
              }
            }
            return "";
          }
          set {
            EnsureUpdated();
            range.鳮(false, false, false, true);
            // A null value is treated like an empty string, so assigning null removes the span
            // just as Delete does.
            if (value == null)
            {
              value = "";
            }
            int stringIndex = GetStringIndex();
            if (stringIndex == -1)
            {
              throw new System.InvalidOperationException();
            }
            sg_ꝴ oldText = sg_ꝴ.emq;
            sg_ꥒ strings = range.worksheet.ValueWriter;
            sg_ꥒ.acb block = strings.ꂪ(stringIndex);
            int offset = sg_ꥒ.黌(stringIndex);
            // The stored string is read into oldText and its run array is fetched from the same
            // slot. The edit therefore works from the full stored text, not from the getter's
            // clipped slice.
            block.黌()[offset].鷝(block, ref oldText);
            FormatRun[] runs = block.黌()[offset].鳮(strings, stringIndex);
            // start and removed clip the span to the old string. For "abcdef" with startIndex 2
            // and length 3, start is 2 and removed is 3. With startIndex 9, start becomes 6 and
            // removed becomes 0, so value lands at the end.
            int start = System.Math.Min(startIndex, oldText.ꍷ());
            int removed = System.Math.Min(length, oldText.ꍷ() - start);
            int inserted = value.Length;
            // The new length is the old length minus removed plus inserted; for the example above
            // with value "XY" it is 6 - 3 + 2 = 5. It is handed to sg_鞕.ꜳ before the buffer is
            // built.
            sg_鞕.ꜳ(oldText.ꍷ() - removed + inserted);
            sg_뎗 book = range.worksheet.Book;
            // The new text is built in book.esb as the prefix before start, then value, then the
            // suffix from start + removed. The running example gives "abXYf".
            book.esb.鷝(ref oldText, 0, start);
            book.esb.ꂪ(value);
            book.esb.鳮(ref oldText, start + removed, oldText.ꍷ() - (start + removed));
            int runCount = 0;
            if (runs != null)
            {
              runCount = runs.Length;
              // Runs are rewritten only when the length changes. When inserted equals removed,
              // every run keeps its place and the array is passed on unchanged.
              if (inserted != removed)
              {
                for (int i = 0; i < runs.Length; i++)
                {
                  // Runs before the first one whose 鷝() is at or past start are copied unchanged.
                  // Every remaining run is handled once in the do loop, and the break then leaves
                  // the for loop.
                  if (runs[i].鷝() >= start)
                  {
                    FormatRun[] newRuns = new FormatRun[runs.Length];
                    ArrayUtil.鳮((System.Array) runs, (System.Array) newRuns, i);
                    int newCount = i;
                    int next;
                    do
                    {
                      FormatRun run = runs[i];
                      // A run inside the replaced span is kept, unshifted, only if its 鷝() still
                      // lies inside the inserted text. With start 2, removed 3 and inserted 2, a
                      // run at 3 stays and a run at 4 is dropped.
                      if (run.鷝() < (start + removed))
                      {
                        if (run.鷝() < (start + inserted))
                        {
                          newRuns[newCount++] = new FormatRun(run.鷝(), run.鳮());
                        }
                      }
                      else
                      {
                        // Runs after the replaced span move by inserted - removed, so in the
                        // example a run at 5 moves to 4.
                        int shifted = run.鷝() - (removed - inserted);
                        // A run whose shifted position would be 0 is not stored as a run. Its
                        // format is written onto the cell through a CellRangeCursor instead,
                        // unless cursor.Ꙅ().ꂪ() already returns that same object. Deleting the
                        // first 3 characters moves a run at 3 to 0 and takes this branch.
                        if (shifted != 0)
                        {
                          newRuns[newCount++] = new FormatRun(shifted, run.鳮());
                        }
                        else
                        {
                          Worksheet.CellRange.CellRangeCursor cursor = new Worksheet.CellRange.CellRangeCursor(GetRange(), false);
                          if (!object.ReferenceEquals(cursor.Ꙅ().ꂪ(), run.鳮()))
                          {
                            cursor.GetCellFormat().鳮(run.鳮());
                            cursor.ꍷ().ꊈ(true);
                            cursor.WriteCurrentCell();
                          }
                        }
                      }
                      next = i + 1;
                      i = next;
                    }
                    while (next < runs.Length);
                    // newRuns keeps the old length but holds only newCount filled entries, which
                    // is why the count is passed separately to ApplyText.
                    runs = newRuns;
                    runCount = newCount;
                    break;
                  }
                }
              }
            }
            ApplyText(ref book.esb, runs, runCount);
            range.鳮(sg_赐.Value);
          }
        }

        /// <summary>
        /// Delete assigns an empty string through the Text setter, so it shares that setter's
        /// clipping and run shifting.
        /// </summary>
        public void Delete()
        {
          Text = "";
        }

        /// <summary>
        /// Insert assigns through the Text setter, so text takes the place of the span's current
        /// characters. On "abcdef" with span (2, 3), Insert("XY") gives "abXYf".
        /// </summary>
        public void Insert(string text)
        {
          Text = text;
        }


        /// <summary>
        /// The font built here gets this object as its owner. Its getters therefore refresh through
        /// RefreshRuns, and its notifications go to this range.
        /// </summary>
        internal CellCharacters(Worksheet.CellRange range, int startIndex, int length)
        {
          this.range = range;
          this.startIndex = startIndex;
          this.length = length;
          font = new Worksheet.CellRange.Cell.CellFont(range.worksheet.Owner, this);
        }

        /// <summary>
        /// Looks up the cell's record in its column. Only a record of kind CellKind.黌 maps rows to
        /// entries of column.dtc.bbm: row record.dus maps to entry record.duu, and the mapping
        /// covers record.dut rows.
        /// </summary>
        internal int GetStringIndex()
        {
          sg_徑 column = range.worksheet.궼(range.Column);
          int recordIndex = column.ꤑ(range.Row);
          sg_徑.CellRecord record = column.dsz.bca[recordIndex];
          if (record.duv == sg_徑.CellKind.黌)
          {
            // With dus 10, dut 5, duu 100 and Row 12, the offset is 2 and the result is bbm[102].
            // With Row 15 the offset is 5, which is not below dut, so the result is -1.
            int rowOffset = range.Row - record.dus;
            if (rowOffset < record.dut)
            {
              return column.dtc.bbm[record.duu + rowOffset];
            }
          }
          return -1;
        }

        internal Worksheet.CellRange GetRange()
        {
          return range;
        }

        internal int GetStartIndex()
        {
          return startIndex;
        }

        internal void RefreshRuns()
        {
          Worksheet sheet = range.worksheet;
          // The font is rebuilt only when sheet.쟠() differs from the value saved at the last
          // refresh. Repeated reads against unchanged sheet state cost one comparison.
          if (lastVersion == sheet.쟠())
          {
            return;
          }
          // Hidden text is treated as having no runs, so the font then reflects only the
          // cell-level format.
          FormatRun[] runs = IsTextHidden() ? null : sheet.鳮(range.Row, range.Column);
          bool initialized = false;
          // The format from sheet.궼(Row, Column) seeds the font when there are no runs or the span
          // begins before the first run's 鷝(). Those leading characters have no run of their own.
          if ((runs == null) || (startIndex < runs[0].鷝()))
          {
            font.Initialize(sheet.궼(range.Row, range.Column));
            initialized = true;
          }
          if (runs != null)
          {
            // A run contributes when its 鷝() is below the span's end and it is either the last run
            // or the next run's 鷝() exceeds startIndex. With runs at 0, 4 and 8 and a span of 4
            // characters from 2, runs 0 and 4 contribute and the loop stops at 8.
            for (int i = 0; i < runs.Length; i++)
            {
              if (startIndex + length <= runs[i].鷝())
              {
                break;
              }
              if ((i + 1 == runs.Length) || (startIndex < runs[i + 1].鷝()))
              {
                sg_琛 format = runs[i].鳮();
                // The first contributing format initializes the font and each later one is merged,
                // so a Defined flag stays true only where all contributing formats agree.
                if (initialized)
                {
                  font.Merge(format);
                }
                else
                {
                  font.Initialize(format);
                  initialized = true;
                }
              }
            }
          }
          // The version is saved only after the rebuild finishes, so an exception above leaves the
          // next read to try again.
          lastVersion = sheet.쟠();
        }

        internal void EnsureUpdated()
        {
          range.ꊈ();
        }

        internal void ApplyText(ref sg_ꝴ text, FormatRun[] runs, int runCount)
        {
          // Only the first runCount entries of runs are stored with the text. Callers may
          // therefore pass arrays that have unused trailing slots.
          range.worksheet.鳮(range.Row, range.Column, ref text, runs, runCount);
        }

        private bool IsTextHidden()
        {
          // Text counts as hidden only when the worksheet protects contents and the range is
          // FormulaHidden; either one alone leaves it visible.
          if (!range.worksheet.ProtectContents)
          {
            return false;
          }
          return range.FormulaHidden;
        }

        /// <summary>
        /// RunCursor walks the runs that overlap a CellCharacters span, tracks the format at the
        /// current position, and collects edited runs in pendingRuns until Commit stores them.
        /// ApplyPendingFormat does nothing until ResolveFormat has set pendingFormat. Advance calls
        /// Commit once it moves past the span and leaves GetCurrentFormat returning null.
        /// </summary>
        internal struct RunCursor
        {
          /// <summary>
          /// Holds the value of GetStringIndex, -1 for a cell that is not a text cell.
          /// </summary>
          private int runIndex;
          private Worksheet.CellRange.Cell.CellCharacters cursorCell;
          private int position;
          /// <summary>
          /// Index of the run at or before position; it equals runCount when position is past the
          /// 鷝() of every run.
          /// </summary>
          private int runCursor;
          /// <summary>
          /// Exclusive end of the span, clipped to the text length in the constructor.
          /// </summary>
          private int endPosition;
          private sg_琛 currentFormat;
          private sg_琛 pendingFormat;
          /// <summary>
          /// Non-null once runs has been replaced by an array built inside this cursor; Commit
          /// stores it and resets it to null.
          /// </summary>
          private FormatRun[] pendingRuns;
          private readonly Worksheet.CellRange range;
          private int runCount;
          private FormatRun[] runs;
          private sg_ꝴ text;

          internal RunCursor(Worksheet.CellRange.Cell.CellCharacters characters)
          {
            cursorCell = characters;
            range = characters.range;
            position = characters.startIndex;
            endPosition = characters.startIndex + characters.length;
            runCount = 0;
            pendingFormat = currentFormat = null;
            pendingRuns = runs = null;
            // For a cell that is not a text cell, text stays sg_ꝴ.emq and runs stays null. The
            // span is then clipped against that text's length below.
            text = sg_ꝴ.emq;
            runIndex = characters.GetStringIndex();
            if (runIndex != -1)
            {
              sg_ꥒ strings = range.worksheet.ValueWriter;
              sg_ꥒ.acb block = strings.ꂪ(runIndex);
              int offset = sg_ꥒ.黌(runIndex);
              block.黌()[offset].鷝(block, ref text);
              runs = block.黌()[offset].鳮(strings, runIndex);
              if (runs != null)
              {
                runCount = runs.Length;
              }
              // Before any run is consulted, the current format comes from the cell through 낉(Row,
              // Column).ꂪ(). It stays that way when the first run starts after position.
              currentFormat = range.worksheet.낉(range.Row, range.Column).ꂪ();
            }
            if (endPosition > text.ꍷ())
            {
              endPosition = text.ꍷ();
            }
            runCursor = 0;
            // Places runCursor on the last run whose 鷝() is at or before position. With runs at 0,
            // 4 and 8, position 4 stops at index 1 on an exact match, and position 5 overshoots to
            // 8 and steps back to 1. Position 10 ends with runCursor equal to runCount and the
            // format of run 2.
            while (runCursor < runCount)
            {
              if (runs[runCursor].鷝() <= position)
              {
                currentFormat = runs[runCursor].鳮();
                if (runs[runCursor].鷝() == position)
                {
                  return;
                }
              }
              else
              {
                // When even the first run starts after position, the loop stops at index 0 and the
                // cell format stays current.
                if (runCursor == 0)
                {
                  break;
                }
                runCursor--;
                return;
              }
              runCursor++;
            }
          }

          internal Worksheet GetWorksheet()
          {
            return range.worksheet;
          }

          internal sg_琛 GetCurrentFormat()
          {
            return currentFormat;
          }

          internal void Commit()
          {
            if (pendingRuns != null)
            {
              int last = 0;
              int count;
              // Neighboring entries that share a format object collapse into the earlier one, and
              // 䃂 is called on each dropped entry's format. Formats A, A, B, B, A become A, B, A
              // with count 3.
              for (int i = 1; i < pendingRuns.Length; i++)
              {
                sg_琛 format = pendingRuns[last].鳮();
                if (!object.ReferenceEquals(format, pendingRuns[i].鳮()))
                {
                  pendingRuns[++last] = pendingRuns[i];
                }
                else
                {
                  format.䃂();
                }
              }
              count = last + 1;
              cursorCell.ApplyText(ref text, pendingRuns, count);
              // After ApplyText, 䃂 is also called on each kept entry's format. Clearing
              // pendingRuns makes a second Commit do nothing.
              for (int i = 0; i < count; i++)
              {
                pendingRuns[i].鳮().䃂();
              }
              pendingRuns = null;
            }
          }

          /// <summary>
          /// Adds a run at endPosition that carries format. With no runs, this happens only if the
          /// span ends before the text does. Otherwise it happens only if the first run starts past
          /// endPosition; the new run is then prepended, and 㷵 is called on the format of every run
          /// in the new array.
          /// </summary>
          internal void ApplyLeadingFormat(sg_琛 format)
          {
            if (runCount == 0)
            {
              if (endPosition < text.ꍷ())
              {
                runs = pendingRuns = new FormatRun[runCount = 1];
                runs[0].鳮(endPosition, format);
                format.㷵();
              }
            }
            else
            {
              if (runs[0].鷝() > endPosition)
              {
                pendingRuns = new FormatRun[runCount + 1];
                ArrayUtil.鳮((System.Array) runs, 0, (System.Array) pendingRuns, 1, runCount);
                runs = pendingRuns;
                runs[0].鳮(endPosition, format);
                runCount++;
                for (int i = 0; i < runCount; i++)
                {
                  runs[i].鳮().㷵();
                }
              }
            }
          }

          internal void ApplyPendingFormat()
          {
            // runEnd starts at endPosition and may move to the next run boundary. Every path
            // through the loop body ends in break, so the body runs at most once, and only when
            // pendingFormat is set.
            int runEnd = endPosition;
            while (pendingFormat != null)
            {
              pendingFormat = range.worksheet.Owner.룰().ꂪ(pendingFormat);
              if (runCursor < runCount)
              {
                // The cursor's run starts before position, so the change begins in a new run. If
                // the next run already carries pendingFormat, its start moves back to position;
                // otherwise a run for pendingFormat is inserted at the advanced runCursor.
                if (runs[runCursor].鷝() < position)
                {
                  runCursor++;
                  if (runCursor < runCount && object.ReferenceEquals(runs[runCursor].鳮(), pendingFormat))
                  {
                    runs[runCursor].鳮(position);
                    runEnd = runCount > runCursor + 1 ? runs[runCursor + 1].鷝() : text.ꍷ();
                  }
                  else
                  {
                    pendingRuns = new FormatRun[runCount + 1];
                    ArrayUtil.鳮((System.Array) runs, (System.Array) pendingRuns, runCursor);
                    pendingRuns[runCursor].鳮(position, pendingFormat);
                    pendingFormat.㷵();
                    if (runCursor < runCount)
                    {
                      ArrayUtil.鳮((System.Array) runs, runCursor, (System.Array) pendingRuns, runCursor + 1, runCount - runCursor);
                    }
                    runCount++;
                    runs = pendingRuns;
                  }
                }
                else
                {
                  if (runs[runCursor].鷝() > position)
                  {
                    // A first run starting after position means the span begins in text covered
                    // only by the cell format. split is 1 when the span also ends before that run,
                    // and a run at runEnd then restores currentFormat after the new leading run.
                    int split = (runEnd < runs[runCursor].鷝()) ? 1 : 0;
                    // If the first run already carries pendingFormat and no split is needed, its
                    // start just moves back to position instead of adding a run.
                    if (object.ReferenceEquals(runs[0].鳮(), pendingFormat) && split == 0)
                    {
                      runs[0].鳮(position);
                      runEnd = runCount > 1 ? runs[1].鷝() : text.ꍷ();
                    }
                    else
                    {
                      pendingRuns = new FormatRun[runCount + 1 + split];
                      pendingRuns[0].鳮(position, pendingFormat);
                      pendingFormat.㷵();
                      if (split != 0)
                      {
                        pendingRuns[1].鳮(runEnd, currentFormat);
                        currentFormat.㷵();
                      }
                      ArrayUtil.鳮((System.Array) runs, 0, (System.Array) pendingRuns, 1 + split, runCount);
                      runCount += 1 + split;
                      runs = pendingRuns;
                    }
                  }
                }
              }
              // Past the last run, pendingFormat is appended at position. A run restoring
              // currentFormat follows at runEnd when text continues past it. For 10 characters, no
              // runs and a span from 2 to 5, the runs become [2: pending, 5: current].
              if (runCursor == runCount)
              {
                int tail = (runEnd < text.ꍷ()) ? 1 : 0;
                pendingRuns = new FormatRun[runCount + 1 + tail];
                if (runs != null)
                {
                  ArrayUtil.鳮((System.Array) runs, (System.Array) pendingRuns, runCount);
                }
                runs = pendingRuns;
                runs[runCount].鳮(position, pendingFormat);
                pendingFormat.㷵();
                if (tail != 0)
                {
                  runs[runCount + 1].鳮(runEnd, currentFormat);
                  currentFormat.㷵();
                }
                runCount += 1 + tail;
                runCursor = runCount;
                break;
              }
              // The text after runEnd may still belong to the current run, either because the next
              // run starts later or because this is the last run and text remains. In that case a
              // run at runEnd with currentFormat is inserted after runCursor, so the change stops
              // at the span's end.
              if ((runCursor + 1 < runCount && runs[runCursor + 1].鷝() > runEnd) || (runCursor + 1 == runCount && runEnd < text.ꍷ()))
              {
                pendingRuns = new FormatRun[runCount + 1];
                ArrayUtil.鳮((System.Array) runs, (System.Array) pendingRuns, runCursor + 1);
                ArrayUtil.鳮((System.Array) runs, runCursor + 1, (System.Array) pendingRuns, runCursor + 2, runCount - runCursor - 1);
                runs = pendingRuns;
                runs[runCursor + 1].鳮(runEnd);
                runs[runCursor + 1].鳮(currentFormat);
                currentFormat.㷵();
                runCount++;
              }
              // The run at runCursor takes pendingFormat, with 㷵 called on the new format and 䃂 on
              // the format it replaces.
              pendingFormat.㷵();
              runs[runCursor].鳮().䃂();
              runs[runCursor].鳮(pendingFormat);
              break;
            }
            pendingFormat = null;
          }

          internal sg_琛 ResolveFormat()
          {
            // The first call copies runs into a new pendingRuns array and calls 㷵 on each format,
            // so later edits change this cursor's own array rather than the one read in the
            // constructor.
            if (runCount != 0 && pendingRuns == null)
            {
              pendingRuns = new FormatRun[runCount];
              for (int i = 0; i < runCount; i++)
              {
                pendingRuns[i] = runs[i];
                pendingRuns[i].鳮().㷵();
              }
              runs = pendingRuns;
            }
            // The format built by Owner.룰().黌 from currentFormat is kept as pendingFormat, which
            // is what ApplyPendingFormat consumes.
            return pendingFormat = range.worksheet.Owner.룰().黌(currentFormat);
          }

          internal void Advance()
          {
            // At position 0 with a first run that starts later, the first step moves to that run
            // without incrementing runCursor. The constructor left runCursor at 0 with the cell
            // format current in this case.
            if (position == 0 && runCount != 0 && runs[0].鷝() != 0)
            {
              position = runs[0].鷝();
              if (position < endPosition)
              {
                currentFormat = runs[0].鳮();
                return;
              }
            }
            // Otherwise the cursor moves to the next run while its 鷝() lies inside the span.
            // Reaching the span's end or the last run commits pending edits and sets currentFormat
            // to null, which marks the end for GetCurrentFormat.
            if (++runCursor < runCount)
            {
              position = runs[runCursor].鷝();
              if (position < endPosition)
              {
                currentFormat = runs[runCursor].鳮();
                return;
              }
            }
            Commit();
            currentFormat = null;
          }
        }
      }

      /// <summary>
      /// CellFont presents the font of a whole cell or of a character span through IFont. Getters
      /// refresh the cached fields through LoadFormat. Setters write through FontIterator and then
      /// report a format or layout change to the owning range.
      /// </summary>
      internal sealed class CellFont : sg_舜, SpreadsheetGear.IFont
      {
        /// <summary>
        /// Each value is paired with a Defined flag. The values come from the first format seen,
        /// and each flag records whether every later format matched.
        /// </summary>
        internal bool isBold;
        internal bool boldDefined;
        internal sg_涒 colorValue;
        internal bool colorDefined;
        internal int sizeTwips;
        internal bool sizeDefined;
        internal bool italic;
        internal bool italicDefined;
        internal string fontName;
        internal bool nameDefined;
        internal bool outlineFont;
        internal bool outlineFontDefined;
        internal bool shadow;
        internal bool shadowDefined;
        internal bool strikethrough;
        internal bool strikethroughDefined;
        internal bool subscript;
        internal bool subscriptDefined;
        internal bool superscript;
        internal bool superscriptDefined;
        internal SpreadsheetGear.UnderlineStyle underline;
        internal bool underlineDefined;
        /// <summary>
        /// owner is either a Cell or a CellCharacters. LoadFormat and both notify methods cast it
        /// to CellCharacters whenever it is not a Cell.
        /// </summary>
        internal readonly object owner;
        private readonly sg_卮 workbook;

        internal bool HasSameValues(Worksheet.CellRange.Cell.CellFont other)
        {
          // Both fonts are refreshed before the field-by-field comparison so that their cached
          // values are current.
          LoadFormat();
          other.LoadFormat();
          return (isBold == other.isBold) && (boldDefined == other.boldDefined) && sg_涒.鷝(colorValue, other.colorValue) && (colorDefined == other.colorDefined) && (sizeTwips == other.sizeTwips) && (sizeDefined == other.sizeDefined) && (italic == other.italic) && (italicDefined == other.italicDefined) && (fontName == other.fontName) && (nameDefined == other.nameDefined) && (outlineFont == other.outlineFont) && (shadow == other.shadow) && (shadowDefined == other.shadowDefined) && (strikethrough == other.strikethrough) && (strikethroughDefined == other.strikethroughDefined) && (subscript == other.subscript) && (subscriptDefined == other.subscriptDefined) && (superscript == other.superscript) && (superscriptDefined == other.superscriptDefined) && (underline == other.underline) && (underlineDefined == other.underlineDefined);
        }

        public SpreadsheetGear.IWorkbookSet WorkbookSet
        {
          get {
            return workbook.WorkbookSet;
          }
        }

        public bool Bold
        {
          get {
            LoadFormat();
            return isBold;
          }
          set {
            // Every font setter follows this pattern. Entries are visited while fonts.鳮() is
            // non-null, and an entry is written when its value differs or fonts.鷝() is false. One
            // notification follows only if something was written: Bold, Italic, Name, Size,
            // Strikethrough, Subscript, Superscript and Underline use NotifyLayoutChanged, while
            // the color properties, OutlineFont and Shadow use NotifyChanged.
            BeginEdit();
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              if (fonts.鳮().ega() != value || (!fonts.鷝()))
              {
                fonts.黌().ꕕ(value);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyLayoutChanged();
            }
          }
        }

        public bool BoldDefined
        {
          get {
            LoadFormat();
            return boldDefined;
          }
        }

        public sg_涒 GetColorValue()
        {
          LoadFormat();
          return colorValue;
        }

        public void SetColorValue(sg_涒 color)
        {
          BeginEdit();
          Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
          bool changed = false;
          while (fonts.鳮() != null)
          {
            // Whether an entry is written depends on sg_涒.鳮 applied to its color and the new one,
            // the same test Merge uses to clear colorDefined.
            if (sg_涒.鳮(fonts.鳮().덖(), color) || (!fonts.鷝()))
            {
              fonts.黌().鳮(color);
              fonts.龻();
              changed = true;
            }
            fonts.ꂪ();
          }
          if (changed)
          {
            NotifyChanged();
          }
        }

        public SpreadsheetGear.Color Color
        {
          get {
            // Reads through GetColorValue, so LoadFormat runs before the cached color is converted
            // with the workbook.
            return GetColorValue().鳮(workbook, true);
          }
          set {
            BeginEdit();
            // The value is converted with sg_涒.鳮 and passed to SetColorValue, which runs BeginEdit
            // again and does the per-entry loop.
            SetColorValue(sg_涒.鳮(value, true));
          }
        }

        public bool ColorDefined
        {
          get {
            LoadFormat();
            return colorDefined;
          }
        }

        public int ColorIndex
        {
          get {
            LoadFormat();
            // Reads the same cached colorValue as Color, converted with the workbook.
            return colorValue.鷝(workbook, true);
          }
          set {
            BeginEdit();
            // The index is converted once, so every entry receives the same color value.
            sg_涒 color = sg_涒.鷝(value);
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              if (sg_涒.鳮(fonts.鳮().덖(), color) || !fonts.鷝())
              {
                fonts.黌().鳮(color);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyChanged();
            }
          }
        }

        public bool Italic
        {
          get {
            LoadFormat();
            return italic;
          }
          set {
            BeginEdit();
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              if (fonts.鳮().낉() != value || (!fonts.鷝()))
              {
                fonts.黌().Ꙅ(value);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyLayoutChanged();
            }
          }
        }

        public bool ItalicDefined
        {
          get {
            LoadFormat();
            return italicDefined;
          }
        }

        public string Name
        {
          get {
            LoadFormat();
            return fontName;
          }
          set {
            BeginEdit();
            sg_鞕.鷝(value);
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              // Names are compared with workbook.bzn.칩().黌, not ==, so an entry is left alone when
              // that comparer calls the names equal and fonts.鷝() is true.
              if ((!workbook.bzn.칩().黌(fonts.鳮().노(), value)) || (!fonts.鷝()))
              {
                fonts.黌().鳮(value);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyLayoutChanged();
            }
          }
        }

        public bool NameDefined
        {
          get {
            LoadFormat();
            return nameDefined;
          }
        }

        public bool OutlineFont
        {
          get {
            LoadFormat();
            return outlineFont;
          }
          set {
            BeginEdit();
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              if (fonts.鳮().뉧() != value || (!fonts.鷝()))
              {
                fonts.黌().ꜳ(value);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyChanged();
            }
          }
        }

        public bool OutlineFontDefined
        {
          get {
            LoadFormat();
            return outlineFontDefined;
          }
        }

        public bool Shadow
        {
          get {
            LoadFormat();
            return shadow;
          }
          set {
            BeginEdit();
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              if (fonts.鳮().둅() != value || (!fonts.鷝()))
              {
                fonts.黌().ꠢ(value);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyChanged();
            }
          }
        }

        public bool ShadowDefined
        {
          get {
            LoadFormat();
            return shadowDefined;
          }
        }

        public double Size
        {
          get {
            LoadFormat();
            return sizeTwips / 20d;
          }
          set {
            BeginEdit();
            // Sizes are kept in twentieths of a point, so 10.5 becomes 210 and 11 becomes 220.
            // Math.Round with its default mode sends an exact midpoint to the even neighbor. The
            // getter divides back, so 210 reads as 10.5.
            double twips = System.Math.Round(value * 20d);
            sg_鞕.鳮(twips);
            int size = (int) twips;
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              if (fonts.鳮().꾚() != size || (!fonts.鷝()))
              {
                fonts.黌().鳮(size);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyLayoutChanged();
            }
          }
        }

        public bool SizeDefined
        {
          get {
            LoadFormat();
            return sizeDefined;
          }
        }

        public bool Strikethrough
        {
          get {
            LoadFormat();
            return strikethrough;
          }
          set {
            BeginEdit();
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              if (fonts.鳮().딴() != value || (!fonts.鷝()))
              {
                fonts.黌().ꤑ(value);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyLayoutChanged();
            }
          }
        }

        public bool StrikethroughDefined
        {
          get {
            LoadFormat();
            return strikethroughDefined;
          }
        }

        public bool Subscript
        {
          get {
            LoadFormat();
            return subscript;
          }
          set {
            BeginEdit();
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              if (fonts.鳮().똣() != value || (!fonts.鷝()))
              {
                fonts.黌().ꨀ(value);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyLayoutChanged();
            }
          }
        }

        public bool SubscriptDefined
        {
          get {
            LoadFormat();
            return subscriptDefined;
          }
        }

        public bool Superscript
        {
          get {
            LoadFormat();
            return superscript;
          }
          set {
            BeginEdit();
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              if (fonts.鳮().뜒() != value || (!fonts.鷝()))
              {
                fonts.黌().ega(value);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyLayoutChanged();
            }
          }
        }

        public bool SuperscriptDefined
        {
          get {
            LoadFormat();
            return superscriptDefined;
          }
        }

        public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
        {
          get {
            LoadFormat();
            return colorValue.ꠢ();
          }
          set {
            BeginEdit();
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              // The new color is built for each entry from the chosen scheme index and that
              // entry's own 龻() value, so entries keep their differing 龻() parts.
              sg_涒 color = sg_涒.鳮(value, fonts.鳮().덖().龻());
              if (sg_涒.鳮(fonts.鳮().덖(), color) || (!fonts.鷝()))
              {
                fonts.黌().鳮(color);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyChanged();
            }
          }
        }

        public double TintAndShade
        {
          get {
            LoadFormat();
            return colorValue.黌();
          }
          set {
            BeginEdit();
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              // Only entries whose color type is ColorType.龻 change; others are skipped and cannot
              // set changed. The new color keeps the entry's ꠢ() value, the one ThemeColor reads,
              // and takes the converted tint as an int.
              if (fonts.鳮().덖().Ꙅ() == sg_涒.ColorType.龻)
              {
                sg_涒 color = sg_涒.鳮(fonts.鳮().덖().ꠢ(), (int) sg_涒.鳮(value));
                if (sg_涒.鳮(fonts.鳮().덖(), color) || (!fonts.鷝()))
                {
                  fonts.黌().鳮(color);
                  fonts.龻();
                  changed = true;
                }
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyChanged();
            }
          }
        }

        public SpreadsheetGear.UnderlineStyle Underline
        {
          get {
            LoadFormat();
            return underline;
          }
          set {
            BeginEdit();
            Worksheet.CellRange.FontIterator fonts = new Worksheet.CellRange.FontIterator(this);
            bool changed = false;
            while (fonts.鳮() != null)
            {
              if (fonts.鳮().렁() != value || (!fonts.鷝()))
              {
                fonts.黌().鷝(value);
                fonts.龻();
                changed = true;
              }
              fonts.ꂪ();
            }
            if (changed)
            {
              NotifyLayoutChanged();
            }
          }
        }

        public bool UnderlineDefined
        {
          get {
            LoadFormat();
            return underlineDefined;
          }
        }

        internal CellFont(sg_卮 workbook, object owner)
        {
          this.workbook = workbook;
          this.owner = owner;
        }

        internal void Merge(sg_琛 format)
        {
          // Merge keeps the existing values and clears a Defined flag wherever format disagrees.
          // Only Initialize sets a cleared flag again. Merging an italic run into a non-italic
          // font leaves italic false with italicDefined false.
          if (isBold != format.ega())
          {
            boldDefined = false;
          }
          if (sg_涒.鳮(colorValue, format.덖()))
          {
            colorDefined = false;
          }
          if (sizeTwips != format.꾚())
          {
            sizeDefined = false;
          }
          if (italic != format.낉())
          {
            italicDefined = false;
          }
          // Names are compared with sg_饳.툥.鷝, and any nonzero result counts as different.
          if (sg_饳.툥.鷝(fontName, format.노()) != 0)
          {
            nameDefined = false;
          }
          if (outlineFont != format.뉧())
          {
            outlineFontDefined = false;
          }
          if (shadow != format.둅())
          {
            shadowDefined = false;
          }
          if (strikethrough != format.딴())
          {
            strikethroughDefined = false;
          }
          if (subscript != format.똣())
          {
            subscriptDefined = false;
          }
          if (superscript != format.뜒())
          {
            superscriptDefined = false;
          }
          if (underline != format.렁())
          {
            underlineDefined = false;
          }
        }

        internal void Initialize(sg_琛 format)
        {
          // Initialize replaces every cached value with the one from format and marks all of them
          // defined; RefreshRuns calls it for the first contributing format.
          isBold = format.ega();
          boldDefined = true;
          colorValue = format.덖();
          colorDefined = true;
          sizeTwips = format.꾚();
          sizeDefined = true;
          italic = format.낉();
          italicDefined = true;
          fontName = format.노();
          nameDefined = true;
          outlineFont = format.뉧();
          outlineFontDefined = true;
          shadow = format.둅();
          shadowDefined = true;
          strikethrough = format.딴();
          strikethroughDefined = true;
          subscript = format.똣();
          subscriptDefined = true;
          superscript = format.뜒();
          superscriptDefined = true;
          underline = format.렁();
          underlineDefined = true;
        }

        private void LoadFormat()
        {
          // The refresh depends on the owner: a Cell goes through its own 뫎(), and a character
          // span goes through RefreshRuns with its version check.
          Worksheet.CellRange.Cell cell = owner as Worksheet.CellRange.Cell;
          if (cell != null)
          {
            cell.뫎();
            return;
          }
          ((Worksheet.CellRange.Cell.CellCharacters) owner).RefreshRuns();
        }

        private void BeginEdit()
        {
          // Every setter calls this before writing. Color calls it again through SetColorValue.
          workbook.노();
        }

        private void NotifyChanged()
        {
          Worksheet.CellRange.Cell cell = owner as Worksheet.CellRange.Cell;
          if (cell != null)
          {
            cell.cub.鳮(sg_赐.Format);
            return;
          }
          ((Worksheet.CellRange.Cell.CellCharacters) owner).GetRange().鳮(sg_赐.Format);
        }

        private void NotifyLayoutChanged()
        {
          Worksheet.CellRange.Cell cell = owner as Worksheet.CellRange.Cell;
          Worksheet.CellRange range;
          if (cell != null)
          {
            range = cell.cub;
          }
          else
          {
            range = ((Worksheet.CellRange.Cell.CellCharacters) owner).GetRange();
          }
          // Unlike NotifyChanged, this calls range.렁() before passing sg_赐.Format to range.鳮.
          range.렁();
          range.鳮(sg_赐.Format);
        }
      }

      internal sealed partial class CellInterior : sg_蓩, SpreadsheetGear.IInterior
      {
        /// <summary>
        /// CellInterior caches a cell's fill in the same value-plus-Defined layout as the font:
        /// base color, pattern, pattern color and gradient data, plus a loaded flag.
        /// </summary>
        internal sg_涒 baseColor;
        internal bool baseColorDefined;
        internal SpreadsheetGear.Pattern pattern;
        internal bool patternDefined;
        internal sg_涒 patternColor;
        internal bool patternColorDefined;
        internal sg_猬.GradientData patternEntry;
        internal bool loaded;
        internal readonly Worksheet.CellRange.Cell cell;
        private readonly sg_卮 workbook;

        public SpreadsheetGear.Color Color
        {
          get {
            鷝();
            // The base color is converted with a flag that is true for any pattern other than
            // Solid.
            return baseColor.鳮(workbook, (pattern != SpreadsheetGear.Pattern.Solid));
          }
          set {
            鳮();
            cell.cub.鳮(false, false, false, true);
            bool changed = false;
            // Each cell in cell.cub is visited. Its color is derived from value and that cell's
            // own pattern through sg_猬.鷝, so cells with different patterns can receive different
            // colors.
            Worksheet.CellRange.CellRangeCursor cursor = new Worksheet.CellRange.CellRangeCursor(cell.cub, false);
            while (cursor.Ꙅ() != null)
            {
              SpreadsheetGear.Pattern cellPattern = cursor.Ꙅ().ꤑ().ꆙ();
              sg_涒 color = sg_涒.鳮(value, sg_猬.鷝(cellPattern));
              if (sg_涒.鳮(cursor.Ꙅ().ꤑ().ꊈ(), color) || !cursor.Ꙅ().덖())
              {
                // For a cell that is written, its interior is copied through workbook.옂().黌, given
                // the color, stored back through workbook.옂().ꂪ, and format.ꕕ(true) is then set.
                sg_땵 format = cursor.GetCellFormat();
                sg_猬 interior = workbook.옂().黌(format.ꤑ());
                interior.龻(color);
                format.鳮(workbook.옂().ꂪ(interior));
                format.ꕕ(true);
                changed = true;
              }
              // WriteCurrentCell runs for every visited cell, whether or not that cell was
              // written.
              cursor.WriteCurrentCell();
            }
            if (changed)
            {
              黌();
            }
          }
        }

        public sg_涒 GetColorValue()
        {
          鷝();
          return baseColor;
        }

        public void SetColorValue(sg_涒 color)
        {
          鳮();
          // When color.ꕕ() is true, the call only sets Pattern to None and no color is written.
          if (!color.ꕕ())
          {
            cell.cub.鳮(false, false, false, true);
            bool changed = false;
            Worksheet.CellRange.CellRangeCursor cursor = new Worksheet.CellRange.CellRangeCursor(cell.cub, false);
            while (cursor.Ꙅ() != null)
            {
              SpreadsheetGear.Pattern cellPattern = cursor.Ꙅ().ꤑ().ꆙ();
              // Unlike the Color setter, the color is used as given rather than converted per
              // pattern. A cell whose pattern is the zero value of Pattern is rewritten even when
              // its color already matches.
              if (sg_涒.鳮(cursor.Ꙅ().ꤑ().ꊈ(), color) || !cursor.Ꙅ().덖() || cellPattern == 0)
              {
                sg_땵 format = cursor.GetCellFormat();
                sg_猬 interior = workbook.옂().黌(format.ꤑ());
                interior.龻(color);
                format.鳮(workbook.옂().ꂪ(interior));
                format.ꕕ(true);
                changed = true;
              }
              cursor.WriteCurrentCell();
            }
            if (changed)
            {
              黌();
              return;
            }
          }
          else
          {
            Pattern = SpreadsheetGear.Pattern.None;
          }
        }

        public bool ColorDefined
        {
          get {
            鷝();
            return baseColorDefined;
          }
        }
      }
    }

  }

}
