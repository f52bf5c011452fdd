/*
 * Holds three nested helpers of a worksheet class: outline settings, lists of manual page breaks,
 * and page setup properties. jj keeps the summary-row and summary-column flags plus four cached
 * outline values; it recomputes them lazily from the worksheet's level sets and reads or writes
 * them as four integers on a record stream. jk keeps a sorted array of jl break entries, each a
 * position with a first and last extent. It merges breaks added at the same position, shifts or
 * drops them when rows or columns move, and loads and saves them both as binary records and as
 * rowBreaks or colBreaks XML elements. jo exposes page setup values, most of whose setters call 빻
 * first and call 빚 only when the stored value actually changes.
 */
using System;
using System.Text;

internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, 豱, SpreadsheetGear.ITab, 糣<sg_썀>, sg_팦.eu.ev.ew {
      internal sealed partial class jj : SpreadsheetGear.IOutline {
            /// <summary>
            /// Reads cgv after calling 빚: true maps to Below and false to Above, so a new instance,
            /// whose constructor sets cgv, reports Below.
            /// </summary>
            public SpreadsheetGear.SummaryRow SummaryRow {
                  get {
                        빚();
                        return cgv ? SpreadsheetGear.SummaryRow.Below : SpreadsheetGear.SummaryRow.Above;
                  }
                  set {
                        빚();
                        // This worksheet call runs on every assignment, even when the flag then
                        // turns out to be unchanged.
                        뺽.븹(鸞.븹);
                        // Any value other than Above counts as Below. The flag is flipped, and the
                        // worksheet told with sg_왮.뿴, only when the requested side differs from
                        // the current one.
                        if (cgv != (value != SpreadsheetGear.SummaryRow.Above)) {
                              cgv = !cgv;
                              뺽.븹(sg_왮.뿴);
                        }
                  }
            }
            public void ShowLevels(int rowLevels, int columnLevels) {
                  빚();
                  // The first two booleans tell the worksheet whether any row levels and any
                  // column levels are requested, for example ShowLevels(2, 0) passes true and
                  // false.
                  뺽.븹(rowLevels > 0, columnLevels > 0, false, false);
                  // The non-short-circuit | makes both the row call and the column call run even
                  // when the first already reports a change. The worksheet is notified once if
                  // either one changed.
                  if (뺽.븹(ref 뺽.buc, rowLevels, 뺽.btx.cgv) | 뺽.븹(ref 뺽.bti, columnLevels, 뺽.btx.cgw))
                        뺽.븹(sg_왮.뿴);
            }
            /// <summary>
            /// Brings the column-side values up to date through 븹() before returning 뺜, so callers
            /// never see a value left stale by a pending change.
            /// </summary>
            internal int 빰() {
                  빚(); 븹(); return 뺜;
            }
            /// <summary>
            /// Counterpart of 빰 for the row side: 비() recomputes from buc if 뺧 is set, then 뺑 is
            /// returned.
            /// </summary>
            internal int 빥() {
                  비(); return 뺑;
            }
            /// <summary>
            /// Both summary flags start true, so rows and columns both read as summarised below or
            /// to the right until changed.
            /// </summary>
            internal jj(sg_썀 worksheet) {
                  뺽 = worksheet;
                  cgv = cgw = true;
            }
            internal void 빚() {
                  뺽.삡();
            }
            /// <summary>
            /// Copies all eleven state fields, including the pending and dirty flags, but not 뺽.
            /// The copy therefore stays tied to its own worksheet while taking over the source's
            /// cached sizes and pending recomputation.
            /// </summary>
            internal void 븹(sg_썀.jj source) {
                  cgu = source.cgu;
                  cgv = source.cgv;
                  cgw = source.cgw;
                  빻 = source.빻;
                  뺆 = source.뺆;
                  뺑 = source.뺑;
                  뺜 = source.뺜;
                  뺧 = source.뺧;
                  뺲 = source.뺲;
                  cgx = source.cgx;
                  cgy = source.cgy;
            }
            /// <summary>
            /// Marks the column side for recomputation. The value is ORed into cgy, so once true it
            /// stays true until UpdateLevels clears it after finding no levels.
            /// </summary>
            internal void 비(bool value) {
                  뺲 = true; cgy |= value;
            }
            /// <summary>
            /// Same as the bool overload of 비, for the row side: sets 뺧 and accumulates into cgx.
            /// </summary>
            internal void 븹(bool value) {
                  뺧 = true; cgx |= value;
            }
            /// <summary>
            /// Reads the four values in the same order that 븹(BiffRecordStream) writes them. Both
            /// pending flags are then cleared, so the loaded numbers are used as they are until the
            /// next call that marks a side.
            /// </summary>
            internal void 비(BiffRecordStream stream) {
                  빻 = ((sg_썷)stream).빰();
                  뺆 = ((sg_썷)stream).빰();
                  뺑 = ((sg_썷)stream).빰();
                  뺜 = ((sg_썷)stream).빰();
                  뺧 = 뺲 = false;
            }
            /// <summary>
            /// Brings both sides up to date, row side first and then column side.
            /// </summary>
            internal void 빏() {
                  비(); 븹();
            }
            /// <summary>
            /// Row side: walks buc in the direction given by cgv, storing the record size in 빻 and
            /// the level count in 뺑.
            /// </summary>
            internal void 비() {
                  if (뺧) {
                        UpdateLevels(ref 뺽.buc, out 빻, out 뺑, ref cgx, cgv);
                        뺧 = false;
                  }
            }
            /// <summary>
            /// Column side: walks bti in the direction given by cgw, storing into 뺆 and 뺜.
            /// </summary>
            internal void 븹() {
                  if (뺲) {
                        UpdateLevels(ref 뺽.bti, out 뺆, out 뺜, ref cgy, cgw);
                        뺲 = false;
                  }
            }
            /// <summary>
            /// Recomputes before writing, so the record always carries values consistent with the
            /// current level sets.
            /// </summary>
            internal void 븹(BiffRecordStream stream) {
                  빏();
                  ((sg_썷)stream).빚((int)빻);
                  ((sg_썷)stream).빚((int)뺆);
                  ((sg_썷)stream).빚((int)뺑);
                  ((sg_썷)stream).빚((int)뺜);
            }
            /// <summary>
            /// Scans runs of a level set, either forward from 0 or backward from levels.뺽(). It
            /// returns the highest level seen plus one together with a derived size, and on the way
            /// it updates bit 16 of runs where the level drops. Both outputs are zero when dirty is
            /// false, and also when no run has a level above 0.
            /// </summary>
            private void UpdateLevels(ref BlockSet levels, out ushort size, out ushort maxLevel, ref bool dirty, bool forward) {
                  maxLevel = 0;
                  size = 0;
                  if (!dirty)
                        return;
                  // levels.뺽() serves as the last valid position: it is the backward starting
                  // point and the forward stop test.
                  int position = forward ? 0 : levels.뺽();
                  int previousLevel = 0;
                  int openMask = 0;
                  while (true) {
                        int first;
                        int last;
                        int flags;
                        // Fetches the run [first, last] that contains position, together with its
                        // flags. The low three bits are the level (0 to 7), and bit 8 and bit 16
                        // are tested separately below.
                        levels.븹(position, out first, out last, out flags);
                        // -17 clears only bit 16, so newFlags starts as the flags with that bit
                        // off. It is set again below only when the level-drop test asks for it.
                        int newFlags = flags & -17;
                        int level = flags & 7;
                        byte mask = LevelMasks[level];
                        // A run without bit 8 marks its level, and every level below it, as open.
                        // LevelMasks[level] has bits 0..level set, so level 2 ORs in 7.
                        if ((flags & 8) == 0)
                              openMask |= mask;
                        // On a drop, closedMask holds the bits above the new level; level 1 gives
                        // 3 ^ 255 = 252. If none of those higher levels was opened since they were
                        // last closed, bit 16 is set, unless this run has bit 8, which keeps its
                        // flags as they are. Those higher bits are then cleared from openMask.
                        if (level < previousLevel) {
                              int closedMask = mask ^ byte.MaxValue;
                              if ((openMask & closedMask) == 0)
                                    newFlags = (flags & 8) != 0 ? flags : flags | 16;
                              openMask &= ~closedMask;
                              // Narrowing the run to the single position means any flag write
                              // below touches only this one entry, not the whole run.
                              first = last = position;
                        } else if (level > maxLevel)
                              maxLevel = (ushort)level;
                        // When bit 16 changed, the write covers only the part of the run from
                        // position onward when walking forward, or up to position when walking
                        // backward. Already visited entries keep their flags.
                        if (newFlags != flags) {
                              if (forward)
                                    first = position;
                              else
                                    last = position;
                              levels.븹(first, last, newFlags);
                        }
                        // Forward the walk jumps past the run and stops once it passes levels.뺽();
                        // backward it jumps before the run and stops below 0.
                        if (forward) {
                              position = last + 1;
                              if (position > levels.뺽())
                                    break;
                        } else {
                              position = first - 1;
                              if (position < 0)
                                    break;
                        }
                        previousLevel = level;
                  }
                  // With no level above 0, dirty is cleared so the next call returns zeros at
                  // once. Otherwise dirty stays set. Highest level 2 gives maxLevel 3 and size 5 +
                  // 3 * 12 = 41.
                  if (maxLevel == 0) {
                        dirty = false;
                  } else {
                        maxLevel = (ushort)(maxLevel + 1);
                        size = (ushort)(5 + maxLevel * 12);
                  }
            }
            /// <summary>
            /// Entry i has its lowest i + 1 bits set: index 0 is 1, index 3 is 15, and index 7 is
            /// 255.
            /// </summary>
            private static readonly byte[] LevelMasks = new byte[8] { (byte)1, (byte)3, (byte)7, (byte)15, (byte)31, (byte)63, (byte)127, byte.MaxValue };
      }
      /// <summary>
      /// One list type serves both orientations. isVertical chooses the row limits (positions up to
      /// 1048575, extent up to 16383) or the column limits (positions up to 16383, extent up to
      /// 1048575).
      /// </summary>
      internal sealed class jk : SpreadsheetGear.IHPageBreaks, SpreadsheetGear.IVPageBreaks {
            /// <summary>
            /// Only the first count slots are live. They are kept in ascending position order with
            /// no two breaks at the same position, and slots past count may be null.
            /// </summary>
            private jl[] breaks;
            private int count;
            private bool isVertical;
            private sg_썀 worksheet;
            /// <summary>
            /// Shared empty array: an empty list allocates nothing, and the first add grows it
            /// because count then equals Length (0).
            /// </summary>
            private static jl[] EmptyBreaks = new jl[0];
            SpreadsheetGear.IHPageBreak SpreadsheetGear.IHPageBreaks.this[int index] {
                  get {
                        빏();
                        return (SpreadsheetGear.IHPageBreak)this[index];
                  }
            }
            /// <summary>
            /// Adds a break at the range's row with the full extent 0..16383. Adding at a row that
            /// already has a break widens that break instead of creating a second one.
            /// </summary>
            SpreadsheetGear.IHPageBreak SpreadsheetGear.IHPageBreaks.Add(
                SpreadsheetGear.IRange range) {
                  빏();
                  jl pageBreak = 븹(range.Row, 0, 16383);
                  MarkChanged();
                  return (SpreadsheetGear.IHPageBreak)pageBreak;
            }
            SpreadsheetGear.IVPageBreak SpreadsheetGear.IVPageBreaks.this[int index] {
                  get {
                        빏();
                        return (SpreadsheetGear.IVPageBreak)this[index];
                  }
            }
            /// <summary>
            /// Vertical counterpart: a break at the range's column with the full extent 0..1048575.
            /// </summary>
            SpreadsheetGear.IVPageBreak SpreadsheetGear.IVPageBreaks.Add(
                SpreadsheetGear.IRange range) {
                  빏();
                  jl pageBreak = 븹(range.Column, 0, 1048575);
                  MarkChanged();
                  return (SpreadsheetGear.IVPageBreak)pageBreak;
            }
            public int Count {
                  get {
                        return count;
                  }
            }
            internal jk(sg_썀 owner, bool vertical) {
                  worksheet = owner;
                  isVertical = vertical;
                  breaks = jk.EmptyBreaks;
            }
            /// <summary>
            /// Checks against count rather than the array length, so spare capacity slots are never
            /// returned.
            /// </summary>
            internal jl this[int index] {
                  get {
                        if (index >= 0 && index < count)
                              return breaks[index];
                        throw new System.IndexOutOfRangeException();
                  }
            }
            /// <summary>
            /// Picks row or column from the range by orientation and always uses the full extent.
            /// Unlike the interface Add methods, it does not notify the worksheet.
            /// </summary>
            internal jl 븹(SpreadsheetGear.IRange range) {
                  return !isVertical ? 븹(range.Row, 0, 16383) : 븹(range.Column, 0, 1048575);
            }
            /// <summary>
            /// The four wrappers pass +amount (빥, 빚) or -amount (빏, 비) to Shift, with a clamp of
            /// 1048575 or 16383.
            /// </summary>
            internal void 빥(int start, int amount) {
                  Shift(start, amount, 1048575);
            }
            internal void 빚(int start, int amount) {
                  Shift(start, amount, 16383);
            }
            internal void 빏(int start, int amount) {
                  Shift(start, -amount, 1048575);
            }
            internal void 비(int start, int amount) {
                  Shift(start, -amount, 16383);
            }
            /// <summary>
            /// Moves every break at or after start by delta, clamped at limit. A moved break is
            /// removed if it lands before start, reaches 0, or now equals the previous entry in
            /// position and extent. For example, with start 10 and delta -5, a break at 12 moves to
            /// 7, which is below 10, so it is removed; a break at 16 moves to 11 and is kept.
            /// </summary>
            private void Shift(int start, int delta, int limit) {
                  for (int i = 0; i < count; ++i) {
                        jl pageBreak = breaks[i];
                        if (pageBreak.빏() >= start) {
                              int position = pageBreak.빏() + delta;
                              if (position > limit)
                                    position = limit;
                              pageBreak.븹(position);
                              if (position < start || position == 0 || (i > 0 && pageBreak.븹(breaks[i - 1]))) {
                                    RemoveAt(i);
                                    // Decrementing i makes the loop look again at the slot that
                                    // now holds the next entry.
                                    --i;
                              }
                        }
                  }
            }
            /// <summary>
            /// Closes the gap at index, lowers count and nulls the freed last slot, so the removed
            /// entry is no longer referenced from the array.
            /// </summary>
            private void RemoveAt(int index) {
                  sg_쇠.븹((System.Array)breaks, index + 1, (System.Array)breaks, index, count - (index + 1));
                  --count;
                  breaks[count] = (jl)null;
            }
            /// <summary>
            /// Adds a break or merges it into an existing one, keeping the array sorted. Position 0
            /// always throws.
            /// </summary>
            internal jl 븹(int position, int min, int max) {
                  if (position == 0)
                        throw new System.ArgumentOutOfRangeException("Page break cannot be before first row/column.");
                  if (count == breaks.Length) {
                        // Growth factor of about 5/3: capacity 0 becomes 1, 1 becomes 3, 3 becomes
                        // 6 and 6 becomes 11.
                        jl[] grown = new jl[(count + 1) * 5 / 3];
                        sg_쇠.븹((System.Array)breaks, (System.Array)grown, count);
                        breaks = grown;
                  }
                  int previous = -1;
                  int index = 0;
                  while (true) {
                        if (index == count) {
                              jl added = new jl(this, position, min, max);
                              breaks[index] = added;
                              ++count;
                              return added;
                        }
                        jl current = breaks[index];
                        // Because entries are sorted, previous is always below position when
                        // reached here. The new break is therefore inserted in front of the first
                        // entry with a larger position, after the tail is moved up by one.
                        if (position > previous && position < current.빏()) {
                              jl inserted = new jl(this, position, min, max);
                              sg_쇠.븹((System.Array)breaks, index, (System.Array)breaks, index + 1, count - index);
                              breaks[index] = inserted;
                              ++count;
                              return inserted;
                        }
                        // Same position: the existing break's extent widens to cover both. For
                        // example, 0..10 merged with 5..20 becomes 0..20, and the existing object
                        // is returned.
                        if (position == current.빏()) {
                              if (min < current.빥())
                                    current.빏(min);
                              if (max > current.빚())
                                    current.비(max);
                              return current;
                        }
                        previous = current.빏();
                        ++index;
                  }
            }
            internal void 빏() {
                  worksheet.삡();
            }
            /// <summary>
            /// Deep copy: each entry becomes a new jl owned by this list, and the array is sized
            /// exactly to count. The worksheet reference is not copied, so the copy stays bound to
            /// its own sheet.
            /// </summary>
            internal void 븹(jk source) {
                  breaks = new jl[source.count];
                  for (int i = 0; i < breaks.Length; ++i) {
                        jl pageBreak = source.breaks[i];
                        breaks[i] = new jl(this, pageBreak.빏(), pageBreak.빥(), pageBreak.빚());
                  }
                  count = source.count;
                  isVertical = source.isVertical;
            }
            /// <summary>
            /// Binary search for the smallest break position strictly greater than position, or
            /// defaultValue if none exists. With breaks at 5, 10 and 20, position 10 gives 20 and
            /// position 25 gives the default.
            /// </summary>
            internal int 븹(int position, int defaultValue) {
                  int low = 0;
                  int high = count - 1;
                  int result = defaultValue;
                  while (low <= high) {
                        int middle = (low + high) / 2;
                        int candidate = breaks[middle].빏();
                        if (candidate > position) {
                              result = candidate;
                              high = middle - 1;
                        } else
                              low = middle + 1;
                  }
                  return result;
            }
            /// <summary>
            /// Removes every break at exactly position in one compacting pass. Each slot is nulled
            /// before being refilled, so slots past the new count end up null. No change is
            /// signalled.
            /// </summary>
            internal void 븹(int position) {
                  int kept = 0;
                  for (int i = 0; i < count; ++i) {
                        jl pageBreak = breaks[i];
                        breaks[i] = (jl)null;
                        if (pageBreak.빏() != position) {
                              breaks[kept] = pageBreak;
                              ++kept;
                        }
                  }
                  count = kept;
            }
            /// <summary>
            /// Drops every break by going back to the shared empty array.
            /// </summary>
            internal void 비() {
                  breaks = jk.EmptyBreaks;
                  count = 0;
            }
            /// <summary>
            /// Reads a total, then triples of position, first and last. Entries with position 0 or
            /// first greater than last are skipped, as are entries beyond the range limits below.
            /// Skipped entries leave unused null capacity at the end of the array.
            /// </summary>
            internal void 비(BiffRecordStream stream) {
                  int total = ((sg_썷)stream).빰();
                  jl[] loaded = new jl[total];
                  for (int index = 0; index < total; ++index) {
                        int position = ((sg_썷)stream).빰();
                        int first = ((sg_썷)stream).빰();
                        int last = ((sg_썷)stream).빰();
                        if (position != 0 && first <= last) {
                              // Row breaks: position must fit in 16 bits. An extent starting at 0
                              // that reaches 255 or more is widened to the full 16383; any other
                              // extent past 255 is dropped.
                              if (!isVertical) {
                                    if (position > (int)ushort.MaxValue)
                                          continue;
                                    if (first == 0 && last >= 255)
                                          last = 16383;
                                    else if (last > 255)
                                          continue;
                              } else if (position > (int)byte.MaxValue)
                                    continue;
                              else if (first == 0 && last >= (int)ushort.MaxValue)
                                    last = 1048575;
                              else if (last > (int)ushort.MaxValue)
                                    continue;
                              loaded[count++] = new jl(this, position, first, last);
                        }
                  }
                  breaks = loaded;
            }
            /// <summary>
            /// Writes the breaks that fit the binary limits: rows need position 65535 or less and
            /// first 255 or less; columns need position 255 or less and first 65535 or less. The
            /// first pass counts them so the total can be written ahead of the entries, and nothing
            /// is written when none qualify.
            /// </summary>
            internal void 븹(BiffRecordStream stream) {
                  int written = 0;
                  int maxPosition = (int)ushort.MaxValue;
                  int maxExtent = 255;
                  if (isVertical) {
                        maxPosition = 255;
                        maxExtent = (int)ushort.MaxValue;
                  }
                  for (int index = 0; index < count; ++index) {
                        if (breaks[index].븹(maxPosition, maxExtent))
                              ++written;
                  }
                  if (written == 0)
                        return;
                  // The record kind depends on orientation. Each entry's last is clamped, so a
                  // full row break 0..16383 is written as 0..255, which the reader widens back to
                  // full.
                  stream.비(isVertical ? BiffRecordStream.qg.chb : BiffRecordStream.qg.cha);
                  ((sg_썷)stream).빚(written);
                  for (int index = 0; index < count; ++index) {
                        jl pageBreak = breaks[index];
                        if (pageBreak.븹(maxPosition, maxExtent)) {
                              int position;
                              int first;
                              int last;
                              pageBreak.븹(maxPosition, maxExtent, out position, out first, out last);
                              ((sg_썷)stream).빚(position);
                              ((sg_썷)stream).빚(first);
                              ((sg_썷)stream).빚(last);
                        }
                  }
                  stream.빏();
            }
            /// <summary>
            /// Row lists accept ids up to 1048575 and extents up to 16383; column lists the
            /// reverse. The list element's attributes are read first, then each child element
            /// through ReadBreakElement.
            /// </summary>
            internal void 븹(sg_셆 reader, bool isRows) {
                  BreakListReader state = new BreakListReader();
                  state.reader = reader;
                  state.owner = this;
                  state.maxId = isRows ? 1048575 : 16383;
                  state.maxExtent = isRows ? 16383 : 1048575;
                  state.reader.빏(new SimpleCallback(state.ReadListAttribute));
                  state.reader.븹(new SimpleCallback(state.ReadBreakElement));
            }
            /// <summary>
            /// Writes nothing for an empty list. count and manualBreakCount are both written as
            /// count because every break is written as manual. min and max are omitted when they
            /// are 0.
            /// </summary>
            internal void 븹(XmlPartWriter writer, bool isRows) {
                  if (count == 0)
                        return;
                  writer.WriteStartElement(isRows ? "rowBreaks" : "colBreaks");
                  writer.WriteIntAttribute("count", count);
                  writer.WriteIntAttribute("manualBreakCount", count);
                  for (int index = 0; index < count; ++index) {
                        jl pageBreak = breaks[index];
                        int position = pageBreak.빏();
                        int min = pageBreak.빥();
                        int max = pageBreak.빚();
                        writer.WriteStartElement("brk");
                        writer.WriteIntAttribute("id", position);
                        if (min != 0)
                              writer.WriteIntAttribute("min", min);
                        if (max != 0)
                              writer.WriteIntAttribute("max", max);
                        writer.WriteBoolAttribute("man", true);
                        writer.WriteEndElement();
                  }
                  writer.WriteEndElement();
            }
            /// <summary>
            /// Uses the same worksheet notification as the outline code.
            /// </summary>
            private void MarkChanged() {
                  worksheet.븹(sg_왮.뿴);
            }
            internal class jl : SpreadsheetGear.IHPageBreak, SpreadsheetGear.IVPageBreak {
                  private int min;
                  private int max;
                  private jk owner;
                  private int position;
                  public SpreadsheetGear.PageBreakExtent Extent {
                        get {
                              // Full only when the extent starts at 0 and ends at the
                              // orientation's limit. A row break read as 0..255 from the binary
                              // form has already been widened to 0..16383, so it reports Full.
                              return min != 0 || max != (owner.isVertical ? 1048575 : 16383) ? SpreadsheetGear.PageBreakExtent.Partial : SpreadsheetGear.PageBreakExtent.Full;
                        }
                  }
                  public SpreadsheetGear.IRange Location {
                        get {
                              비();
                              // The range runs along the break at its position; CreateRange swaps
                              // the two grid coordinates according to orientation.
                              return CreateRange(owner);
                        }
                        set {
                              // The list is kept in a local because Delete sets owner to null.
                              jk breakList = owner;
                              this.Delete();
                              try {
                                    // Any failure, such as a target at row or column 0, re-adds a
                                    // break at the old position and then rethrows. The re-added
                                    // break has the full extent, because 븹(IRange) takes only the
                                    // row or column, not this break's min and max.
                                    breakList.븹(value);
                              } catch (System.Exception) {
                                    breakList.븹(CreateRange(breakList));
                                    throw;
                              }
                              NotifyOwner();
                        }
                  }
                  /// <summary>
                  /// Finds this object by reference, removes it, notifies the worksheet, and then
                  /// detaches it by clearing owner.
                  /// </summary>
                  public void Delete() {
                        비();
                        for (int i = 0; i < owner.count; ++i) {
                              if (owner.breaks[i] == this) {
                                    owner.RemoveAt(i);
                                    NotifyOwner();
                                    owner = (jk)null;
                                    break;
                              }
                        }
                  }
                  internal jl(jk breakList, int breakPosition, int first, int last) {
                        owner = breakList;
                        position = breakPosition;
                        min = first;
                        max = last;
                  }
                  internal int 빥() {
                        return min;
                  }
                  internal void 빏(int value) {
                        min = value;
                  }
                  internal int 빚() {
                        return max;
                  }
                  internal void 비(int value) {
                        max = value;
                  }
                  internal int 빏() {
                        return position;
                  }
                  internal void 븹(int value) {
                        position = value;
                  }
                  internal void 비() {
                        owner.worksheet.삡();
                  }
                  /// <summary>
                  /// Returns position and min unchanged, with last clamped to maxExtent, for the
                  /// binary writer.
                  /// </summary>
                  internal void 븹(int maxPosition, int maxExtent, out int breakPosition, out int first, out int last) {
                        breakPosition = position;
                        first = min;
                        last = System.Math.Min(max, maxExtent);
                  }
                  private SpreadsheetGear.IRange CreateRange(jk breakList) {
                        return breakList.isVertical ? (SpreadsheetGear.IRange)new js(breakList.worksheet, new GridRect(min, position, max, position)) : (SpreadsheetGear.IRange)new js(breakList.worksheet, new GridRect(position, min, position, max));
                  }
                  /// <summary>
                  /// The test the binary writer uses to decide whether this break fits the record
                  /// format.
                  /// </summary>
                  internal bool 븹(int maxPosition, int maxExtent) {
                        return position <= maxPosition && min <= maxExtent;
                  }
                  /// <summary>
                  /// A detached break, one whose owner is null, sends no notification.
                  /// </summary>
                  private void NotifyOwner() {
                        if (owner == null)
                              return;
                        owner.MarkChanged();
                  }
                  /// <summary>
                  /// Equality of position and both extent ends; Shift uses it to drop a break that
                  /// lands on top of its predecessor.
                  /// </summary>
                  internal bool 븹(jl other) {
                        return position == other.position && min == other.min && max == other.max;
                  }
            }
            /// <summary>
            /// Shared state for the XML callbacks: the reader, the list being filled, and the id
            /// and extent limits for the orientation.
            /// </summary>
            private sealed class BreakListReader {
                  public sg_셆 reader;
                  public jk owner;
                  public int maxExtent;
                  public int maxId;

                  internal void ReadListAttribute() {
                        switch (reader.CurrentLocalName()) {
                              case "manualBreakCount":
                                    int capacity = ((XmlPartReader)reader).ReadInt();
                                    // manualBreakCount only presizes the array, capped at maxId; a
                                    // value of 0 or less keeps the shared empty array. count is
                                    // ignored, and entries are still added one by one through 븹.
                                    owner.breaks = capacity > 0 ? new jl[System.Math.Min(capacity, maxId)] : jk.EmptyBreaks;
                                    return;
                              case "count":
                                    return;
                              default:
                                    ((XmlPartReader)reader).CheckAttribute();
                                    return;
                        }
                  }
                  internal void ReadBreakElement() {
                        BreakReader item = new BreakReader();
                        item.parent = this;
                        // Only brk children are read. Each one starts from id, min and max of 0
                        // and both flags false, so missing attributes take those values.
                        if (reader.LocalName() == "brk") {
                              item.id = 0;
                              item.min = 0;
                              item.max = 0;
                              item.manual = false;
                              item.printerBreak = false;
                              reader.빏(new SimpleCallback(item.ReadBreakAttribute));
                              // An extent starting at 0 that goes past the limit is cut to the
                              // limit. For a row list, min 0 and max 16384 becomes 0..16383 and is
                              // accepted.
                              if (item.min == 0 && item.max > maxExtent)
                                    item.max = maxExtent;
                              // Skips breaks that are not manual, that are marked pt, whose id is
                              // outside 0..maxId, whose min is negative or above max, or whose max
                              // is above the limit. Duplicate ids merge through 븹.
                              if (!item.manual || item.printerBreak || (item.id < 0 || item.id > maxId || item.min < 0) || item.min > item.max || item.max > maxExtent)
                                    return;
                              owner.븹(item.id, item.min, item.max);
                        } else
                              ((XmlPartReader)reader).SkipIgnorable();
                  }
            }
            /// <summary>
            /// Values of one brk element, filled by ReadBreakAttribute; anything else goes through
            /// CheckAttribute.
            /// </summary>
            private sealed class BreakReader {
                  public int id;
                  public int min;
                  public int max;
                  public bool manual;
                  public bool printerBreak;
                  public BreakListReader parent;

                  internal void ReadBreakAttribute() {
                        switch (parent.reader.CurrentLocalName()) {
                              case "id":
                                    id = ((XmlPartReader)parent.reader).ReadInt();
                                    return;
                              case "min":
                                    min = ((XmlPartReader)parent.reader).ReadInt();
                                    return;
                              case "max":
                                    max = ((XmlPartReader)parent.reader).ReadInt();
                                    return;
                              case "man":
                                    manual = ((XmlPartReader)parent.reader).ReadBoolean();
                                    return;
                              case "pt":
                                    printerBreak = ((XmlPartReader)parent.reader).ReadBoolean();
                                    return;
                              default:
                                    ((XmlPartReader)parent.reader).CheckAttribute();
                                    return;
                        }
                  }
            }
      }
      internal sealed partial class jo : SpreadsheetGear.IPageSetup, sg_팦.eu.ev.ew {
            internal ushort chm;
            /// <summary>
            /// Bottom margin, stored as the set value divided by 72; the getter multiplies by 72
            /// again.
            /// </summary>
            internal double chn;
            internal bool cho;
            internal bool chp;
            internal ushort chq;
            internal ushort chr;
            internal bool chs;
            /// <summary>
            /// First page number, used only while 뺽() is true; it keeps its value after being
            /// turned off.
            /// </summary>
            internal int cht;
            /// <summary>
            /// Fit-to-pages flag: the FitToPagesTall and FitToPagesWide setters switch it, and a
            /// Zoom setter clears it.
            /// </summary>
            internal bool chu;
            internal ushort chv;
            internal ushort chw;
            /// <summary>
            /// Footer texts indexed 0 left, 1 center, 2 right; chz holds the headers in the same
            /// order.
            /// </summary>
            internal string[] chx;
            internal double chy;
            internal string[] chz;
            internal double cia;
            internal double cib;
            internal SpreadsheetGear.PaperSize cic;
            internal byte[] cid;
            internal bool cie;
            internal bool cif;
            internal ushort cig;
            /// <summary>
            /// Vertical print quality, reset to 0 whenever PrintQuality is set to 0.
            /// </summary>
            internal ushort 뼠;
            internal double 뼫;
            internal double 뼶;
            internal int 뽁;
            private 沥 뽌;
            /// <summary>
            /// Owning worksheet, used to resolve the print area and print title defined names.
            /// </summary>
            private readonly sg_썀 뽢;

            public bool BlackAndWhite {
                  get {
                        return 뻓();
                  }
                  set {
                        // Same pattern as most setters here: 빻 first, then the comparison, and 빚
                        // only after an actual change.
                        빻();
                        if (뻓() == value)
                              return;
                        빥(value);
                        빚();
                  }
            }
            public double BottomMargin {
                  get {
                        return chn * 72.0;
                  }
                  set {
                        빻();
                        // The comparison uses the converted value, so setting 72 stores 1.0 and
                        // setting 72 again changes nothing.
                        double num = value / 72.0;
                        value = num;
                        if (chn == num)
                              return;
                        chn = value;
                        빚();
                  }
            }
            public string CenterFooter {
                  get {
                        빻();
                        return chx[1];
                  }
                  set {
                        빻();
                        // 븹(ref, value) receives the array slot itself, so it can replace the
                        // string in place; index 1 is the center footer.
                        븹(ref chx[1], value);
                  }
            }
            public SpreadsheetGear.Printing.IGraphic CenterFooterPicture {
                  get {
                        // Each picture property passes its own two-letter key: L, C or R for the
                        // side, then H or F for header or footer.
                        return 븹("CF");
                  }
            }
            public string CenterHeader {
                  get {
                        빻();
                        return chz[1];
                  }
                  set {
                        빻();
                        븹(ref chz[1], value);
                  }
            }
            public SpreadsheetGear.Printing.IGraphic CenterHeaderPicture {
                  get {
                        return 븹("CH");
                  }
            }
            public bool CenterHorizontally {
                  get {
                        return cho;
                  }
                  set {
                        빻();
                        if (cho == value)
                              return;
                        cho = value;
                        빚();
                  }
            }
            public bool CenterVertically {
                  get {
                        return chp;
                  }
                  set {
                        빻();
                        if (chp == value)
                              return;
                        chp = value;
                        빚();
                  }
            }
            public bool Draft {
                  get {
                        return 뻈();
                  }
                  set {
                        빻();
                        if (뻈() == value)
                              return;
                        빚(value);
                        빚();
                  }
            }
            public int FirstPageNumber {
                  get {
                        // 0 stands for "not set": the getter reports 0 whenever 뺽() is false,
                        // whatever cht holds.
                        return !뺽() ? 0 : cht;
                  }
                  set {
                        빻();
                        // Negative values throw. 0 switches the number off through 빏(false), and
                        // any positive value switches it on and stores it; a repeat of the current
                        // state returns early.
                        if (value < 0)
                              throw new System.ArgumentOutOfRangeException(string.Format("IPageSetup.FirstPageNumber must be between 0 and {0}.", (object)int.MaxValue));
                        if (value == 0) {
                              if (!뺽())
                                    return;
                              빏(false);
                              빚();
                        } else {
                              if (뺽() && cht == value)
                                    return;
                              빏(true);
                              cht = value;
                              빚();
                        }
                  }
            }
            public bool FitToPages {
                  get {
                        return chu;
                  }
                  set {
                        빻();
                        if (chu == value)
                              return;
                        chu = value;
                        빚();
                  }
            }
            public int FitToPagesTall {
                  get {
                        return (int)chv;
                  }
                  set {
                        빻();
                        // 븹(value) runs before anything is stored. A nonzero count turns
                        // fit-to-pages on, while 0 turns it off only if the width count is also 0.
                        // For example, with width 0, setting height 0 clears chu.
                        븹(value);
                        bool flag = chu;
                        if (value != 0)
                              flag = true;
                        else if (chw == (ushort)0)
                              flag = false;
                        if ((int)chv != value || flag != chu) {
                              chu = flag;
                              chv = (ushort)value;
                              빚();
                        }
                  }
            }
            public int FitToPagesWide {
                  get {
                        return (int)chw;
                  }
                  set {
                        빻();
                        // Mirror of FitToPagesTall: a nonzero width turns fit-to-pages on, and 0
                        // turns it off only when the height count is also 0.
                        븹(value);
                        bool flag = chu;
                        if (value != 0)
                              flag = true;
                        else if (chv == (ushort)0)
                              flag = false;
                        if ((int)chw != value || flag != chu) {
                              chu = flag;
                              chw = (ushort)value;
                              빚();
                        }
                  }
            }
            public double FooterMargin {
                  get {
                        return chy * 72.0;
                  }
                  set {
                        빻();
                        double num = value / 72.0;
                        value = num;
                        if (chy == num)
                              return;
                        chy = value;
                        빚();
                  }
            }
            public double HeaderMargin {
                  get {
                        return cia * 72.0;
                  }
                  set {
                        빻();
                        double num = value / 72.0;
                        value = num;
                        if (cia == num)
                              return;
                        cia = value;
                        빚();
                  }
            }
            public string LeftFooter {
                  get {
                        빻();
                        return chx[0];
                  }
                  set {
                        빻();
                        븹(ref chx[0], value);
                  }
            }
            public SpreadsheetGear.Printing.IGraphic LeftFooterPicture {
                  get {
                        return 븹("LF");
                  }
            }
            public string LeftHeader {
                  get {
                        빻();
                        return chz[0];
                  }
                  set {
                        빻();
                        븹(ref chz[0], value);
                  }
            }
            public SpreadsheetGear.Printing.IGraphic LeftHeaderPicture {
                  get {
                        return 븹("LH");
                  }
            }
            public double LeftMargin {
                  get {
                        return cib * 72.0;
                  }
                  set {
                        빻();
                        double num = value / 72.0;
                        value = num;
                        if (cib == num)
                              return;
                        cib = value;
                        빚();
                  }
            }
            public SpreadsheetGear.Order Order {
                  get {
                        return 뺧();
                  }
                  set {
                        빻();
                        if (뺧() == value)
                              return;
                        븹(value);
                        빚();
                  }
            }
            public SpreadsheetGear.PageOrientation Orientation {
                  get {
                        // Orientation, PrintQuality, PaperSize and Zoom also call 빰 after 빻,
                        // before reading or writing their values.
                        빻(); 빰();
                        return 뺜();
                  }
                  set {
                        빻(); 빰();
                        if (뺜() == value)
                              return;
                        븹(value);
                        빚();
                  }
            }
            public int PrintQuality {
                  get {
                        빻(); 빰();
                        return (int)cig;
                  }
                  set {
                        빻();
                        // The round trip through ushort rejects anything outside 0..65535: 70000
                        // becomes 4464 and -1 becomes 65535, neither equal to the input.
                        if ((int)(ushort)value != value)
                              throw new System.ArgumentOutOfRangeException("PrintQuality must be between 0 and 65535.");
                        빰();
                        // An unchanged 0 still goes through when the vertical quality is nonzero,
                        // so that 0 also resets the vertical value.
                        if ((int)cig == value && (value != 0 || (int)뼠 == 0))
                              return;
                        cig = (ushort)value;
                        if (value == 0)
                              뼠 = 0;
                        빚();
                  }
            }
            public int PrintQualityVertical {
                  get {
                        빻(); 빰();
                        return (int)뼠;
                  }
                  set {
                        빻();
                        if ((int)(ushort)value != value)
                              throw new System.ArgumentOutOfRangeException("PrintQualityVertical must be between 0 and 65535.");
                        빰();
                        if ((int)뼠 == value)
                              return;
                        뼠 = (ushort)value;
                        빚();
                  }
            }
            public SpreadsheetGear.PaperSize PaperSize {
                  get {
                        빻(); 빰();
                        return cic;
                  }
                  set {
                        빻(); 빰();
                        if (cic == value)
                              return;
                        cic = value;
                        빚();
                  }
            }
            public SpreadsheetGear.PrintLocation PrintComments {
                  get {
                        return 뺑();
                  }
                  set {
                        빻();
                        if (뺑() == value)
                              return;
                        븹(value);
                        빚();
                  }
            }
            public SpreadsheetGear.PrintErrors PrintErrors {
                  get {
                        return 뺆();
                  }
                  set {
                        빻();
                        if (뺆() == value)
                              return;
                        븹(value);
                        빚();
                  }
            }
            public bool PrintGridlines {
                  get {
                        return cie;
                  }
                  set {
                        빻();
                        // chs records that gridlines were set explicitly. The first assignment
                        // therefore always stores and notifies, even when the value is already the
                        // same.
                        if (cie == value && chs)
                              return;
                        cie = value;
                        chs = true;
                        빚();
                  }
            }
            public bool PrintHeadings {
                  get {
                        return cif;
                  }
                  set {
                        빻();
                        if (cif == value)
                              return;
                        cif = value;
                        빚();
                  }
            }
            public bool PrintNotes {
                  get {
                        // Any location other than NoComments counts as printing notes; setting
                        // true selects InPlace.
                        return 뺑() != SpreadsheetGear.PrintLocation.NoComments;
                  }
                  set {
                        PrintComments = value ? SpreadsheetGear.PrintLocation.InPlace : SpreadsheetGear.PrintLocation.NoComments;
                  }
            }
            public string PrintArea {
                  get {
                        빻();
                        try {
                              // The print area is a defined name on the worksheet, keyed by
                              // 뽢.삋().뿛. Any exception, or a name that does not evaluate to a
                              // range, yields an empty string.
                              SpreadsheetGear.IRange range = 뽢.EvaluateRange(뽢.삋().뿛);
                              if (range != null)
                                    return range.Address;
                        } catch {
                        }
                        return "";
                  }
                  set {
                        빻();
                        // A non-empty value is parsed as an R1C1 reference, and the name is
                        // defined as "=" plus the range's address. A null or empty value deletes
                        // the name if it exists.
                        if (value != null && value.Length != 0) {
                              SpreadsheetGear.IRange range = 뽢.븹(value, SpreadsheetGear.ReferenceStyle.R1C1);
                              if (range == null)
                                    throw new System.ArgumentException("Invalid print area: '" + value + "'.");
                              뽢.Names.Add(뽢.삋().뿛, string.Format("={0}", (object)range.Address), SpreadsheetGear.ReferenceStyle.R1C1);
                        } else {
                              SpreadsheetGear.IName name = 뽢.Names[뽢.삋().뿛];
                              if (name == null)
                                    return;
                              name.Delete();
                        }
                  }
            }
            public string PrintTitleColumns {
                  get {
                        빻();
                        try {
                              // Row and column titles share one defined name. This getter keeps
                              // only the areas that span entire columns and joins them with the
                              // separator from 뽢.삋().뺽().
                              SpreadsheetGear.IRange range1 = 뽢.븹(뽢.삋().뿦, SpreadsheetGear.ReferenceStyle.R1C1);
                              if (range1 != null) {
                                    StringBuilder stringBuilder = new StringBuilder();
                                    for (int index = 0; index < range1.AreaCount; ++index) {
                                          SpreadsheetGear.IRange range2 = range1.GetArea(index);
                                          if (range2.IsEntireColumns) {
                                                if (stringBuilder.Length != 0)
                                                      stringBuilder.Append(뽢.삋().뺽());
                                                stringBuilder.Append(range2.Address);
                                          }
                                    }
                                    return stringBuilder.ToString();
                              }
                        } catch {
                        }
                        return "";
                  }
                  set {
                        빻();
                        SpreadsheetGear.IRange range = (SpreadsheetGear.IRange)null;
                        if (value != null && value.Length != 0) {
                              // Must be a single area that does not span entire rows; a partial
                              // range is widened to entire columns.
                              range = 뽢.븹(value, SpreadsheetGear.ReferenceStyle.R1C1);
                              if (range == null || range.AreaCount != 1 || range.IsEntireRows)
                                    throw new System.ArgumentException("Invalid print title columns: '" + value + "'.");
                        }
                        꼖 workbook = 뽢.bvg;
                        StringBuilder stringBuilder = new StringBuilder();
                        stringBuilder.Append('=');
                        if (range != null) {
                              if (!range.IsEntireColumns)
                                    range = (SpreadsheetGear.IRange)range.EntireColumn;
                              stringBuilder.Append(range.Address);
                        }
                        // The current title rows are read before the name is rebuilt, so setting
                        // columns keeps any rows. The formula becomes "=" then the columns, the
                        // separator and the rows.
                        string printTitleRows = PrintTitleRows;
                        if (printTitleRows.Length != 0) {
                              if (stringBuilder.Length > 1)
                                    stringBuilder.Append(workbook.뼕().뺽());
                              stringBuilder.Append(printTitleRows);
                        }
                        // A formula of only "=" means neither columns nor rows remain, so the
                        // shared name is deleted instead.
                        if (stringBuilder.Length > 1) {
                              뽢.Names.Add(뽢.삋().뿦, stringBuilder.ToString(), SpreadsheetGear.ReferenceStyle.R1C1);
                        } else {
                              SpreadsheetGear.IName name = 뽢.Names[뽢.삋().뿦];
                              if (name == null)
                                    return;
                              name.Delete();
                        }
                  }
            }
            public string PrintTitleRows {
                  get {
                        빻();
                        try {
                              // Mirror of PrintTitleColumns: keeps only the areas that span entire
                              // rows from the shared title name.
                              SpreadsheetGear.IRange range1 = 뽢.븹(뽢.삋().뿦, SpreadsheetGear.ReferenceStyle.R1C1);
                              if (range1 != null) {
                                    StringBuilder stringBuilder = new StringBuilder();
                                    for (int index = 0; index < range1.AreaCount; ++index) {
                                          SpreadsheetGear.IRange range2 = range1.GetArea(index);
                                          if (range2.IsEntireRows) {
                                                if (stringBuilder.Length != 0)
                                                      stringBuilder.Append(뽢.삋().뺽());
                                                stringBuilder.Append(range2.Address);
                                          }
                                    }
                                    return stringBuilder.ToString();
                              }
                        } catch {
                        }
                        return "";
                  }
                  set {
                        빻();
                        SpreadsheetGear.IRange range = (SpreadsheetGear.IRange)null;
                        if (value != null && value.Length != 0) {
                              range = 뽢.븹(value, SpreadsheetGear.ReferenceStyle.R1C1);
                              if (range == null || range.AreaCount != 1 || range.IsEntireColumns)
                                    throw new System.ArgumentException("Invalid print title rows: '" + value + "'.");
                        }
                        꼖 workbook = 뽢.bvg;
                        StringBuilder stringBuilder = new StringBuilder();
                        stringBuilder.Append('=');
                        // Columns always come first in the shared formula, matching the column
                        // setter, so existing column titles are kept ahead of the new rows.
                        stringBuilder.Append(PrintTitleColumns);
                        if (range != null) {
                              if (!range.IsEntireRows)
                                    range = (SpreadsheetGear.IRange)range.EntireRow;
                              if (stringBuilder.Length > 1)
                                    stringBuilder.Append(workbook.뼕().뺽());
                              stringBuilder.Append(range.Address);
                        }
                        if (stringBuilder.Length > 1) {
                              뽢.Names.Add(뽢.삋().뿦, stringBuilder.ToString(), SpreadsheetGear.ReferenceStyle.R1C1);
                        } else {
                              SpreadsheetGear.IName name = 뽢.Names[뽢.삋().뿦];
                              if (name == null)
                                    return;
                              name.Delete();
                        }
                  }
            }
            public string RightFooter {
                  get {
                        빻();
                        return chx[2];
                  }
                  set {
                        빻();
                        븹(ref chx[2], value);
                  }
            }
            public SpreadsheetGear.Printing.IGraphic RightFooterPicture {
                  get {
                        return 븹("RF");
                  }
            }
            public string RightHeader {
                  get {
                        빻();
                        return chz[2];
                  }
                  set {
                        빻();
                        븹(ref chz[2], value);
                  }
            }
            public SpreadsheetGear.Printing.IGraphic RightHeaderPicture {
                  get {
                        return 븹("RH");
                  }
            }
            public double RightMargin {
                  get {
                        return 뼫 * 72.0;
                  }
                  set {
                        빻();
                        double num;
                        // Stored divided by 72 like the other margins; the comparison uses the
                        // converted value.
                        value = num = value / 72.0;
                        if (뼫 == num)
                              return;
                        뼫 = value;
                        빚();
                  }
            }
            public double TopMargin {
                  get {
                        return 뼶 * 72.0;
                  }
                  set {
                        빻();
                        double num;
                        value = num = value / 72.0;
                        if (뼶 == num)
                              return;
                        뼶 = value;
                        빚();
                  }
            }
            public int Zoom {
                  get {
                        빻(); 빰();
                        // While fit-to-pages is on, the getter reports 100 whatever 뽁 holds.
                        return !chu ? 뽁 : 100;
                  }
                  set {
                        빻();
                        // Only 10..400 is accepted. Assigning a zoom always turns fit-to-pages
                        // off, so setting 100 while fitting still changes state and notifies.
                        if (value < 10 || value > 400)
                              throw new System.ArgumentOutOfRangeException("Page setup zoom must be between 10 and 400.");
                        빰();
                        if (뽁 == value && !chu)
                              return;
                        chu = false;
                        뽁 = value;
                        빚();
                  }
            }
      }
}
