/*
 * Lays out, draws and hit-tests outline groups for rows and for columns, using one band per axis,
 * each with a list of numbered levels whose entries are buttons with connector lines. The owner
 * sets the outer edges with SetBounds. Render calls Paint, which lays out each band from the
 * worksheet's outline levels, or clears it when the matching dimension is zero. Render then draws
 * levels, entries and labels with brushes and pens held on the view only for that call. Layout
 * walks the axis items in summary order and feeds each index to every level; a level opens a
 * pending entry when the outline goes deeper and closes it and lays it out when the outline comes
 * back. FindEntryAt and FindLevelAt map a point to an entry or a level label using the geometry
 * left by the last layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal partial class OutlineView : 阷.ObjectBase.ChartElementBase
{
  /// <summary>
  /// The row band (true) and the column band (false) are created once here and reused across
  /// paints; each layout rebuilds their levels.
  /// </summary>
  internal OutlineView(낣 owner)
  {
    this.qqi = owner;
    this.qqj = new OutlineView.OutlineBand(this, true);
    this.qqk = new OutlineView.OutlineBand(this, false);
  }

  /// <summary>
  /// The edge is exclusive: IsInBounds and the header tests accept y only strictly below
  /// Top()+Height().
  /// </summary>
  internal int Bottom()
  {
    return this.qqn + this.qqo;
  }

  /// <summary>
  /// Starts at the right edge, with the view's top and height and a width of ColumnHeaderHeight().
  /// The column band uses it as its label area and centres each level label across its width.
  /// </summary>
  internal 헹 GetEndBounds()
  {
    return new 헹(this.Right(), this.Top(), this.GetViewLayout().ColumnHeaderHeight(), this.Height());
  }

  internal int Height()
  {
    return this.qqo;
  }

  internal OutlineView.OutlineBand GetColumnGroups()
  {
    return this.qqk;
  }

  internal 헹 GetColumnBounds()
  {
    // The main area for column groups starts at ColumnHeaderRight() and spans SheetRowCount()
    // minus that start, over the view's vertical span. Column level cells are stacked vertically
    // inside it.
    return new 헹(this.GetViewLayout().ColumnHeaderRight(), this.Top(), this.GetViewLayout().SheetRowCount() - this.GetViewLayout().ColumnHeaderRight(), this.Height());
  }

  internal int GetLeftEdge() => this.GetOwner().qxq() + this.Left();

  internal int GetTopEdge() => this.GetOwner().qxr() + this.Top();

  internal bool HasHeight() => this.qqo > 0;

  internal int Top()
  {
    return this.qqn;
  }

  internal 헹 GetTrailingBounds()
  {
    // Sits directly below the view, Width() wide and RowHeaderWidth() tall. The row band centres
    // its level labels vertically inside it.
    return new 헹(this.Left(), this.Bottom(), this.Width(), this.GetViewLayout().RowHeaderWidth());
  }

  internal OutlineView.OutlineBand GetRowGroups()
  {
    return this.qqj;
  }

  internal 헹 GetStartBounds()
  {
    // The main area for row groups spans Width() from Left(), and runs from ず() down to
    // SheetHeight().
    return new 헹(this.Left(), this.GetViewLayout().ず(), this.Width(), this.GetViewLayout().SheetHeight() - this.GetViewLayout().ず());
  }

  internal int Right()
  {
    return this.qql + this.qqm;
  }

  internal bool HasWidth()
  {
    return this.qqm > 0;
  }

  internal int Width()
  {
    return this.qqm;
  }

  internal int Left()
  {
    return this.qql;
  }

  internal 헹 GetBounds()
  {
    return new 헹(this.qql, this.qqn, this.qqm, this.qqo);
  }

  /// <summary>
  /// Both dimensions must be positive. Render draws the outer border only then, while each band can
  /// still draw on its own.
  /// </summary>
  internal bool IsVisible() => this.HasWidth() && this.HasHeight();

  internal void Paint(另 paintArgs)
  {
    낣 owner = this.qqi;
    // Returns before the rendering flag is set, so Render's IsRendering check then skips all
    // drawing.
    if (!owner.コ().qpk())
      return;
    RenderContext context = paintArgs.㐭();
    // Render calls Paint first and uses this flag to learn whether layout ran; Render clears it at
    // its end.
    this.SetRendering(true);
    this.bwl(context, false);
    // Row groups are laid out only when the view has width, and column groups only when it has
    // height. Otherwise ResetGeometry empties the band, so it neither draws nor hit-tests.
    if (this.HasWidth())
      this.qqj.LayoutAndDraw(context);
    else
      this.qqj.ResetGeometry(context);
    if (this.HasHeight())
      this.qqk.LayoutAndDraw(context);
    else
      this.qqk.ResetGeometry(context);
    this.bwm(context, false);
    owner.コ().qpq((곐) 8);
  }

  internal bool IsHit(int x, int y) => this.IsInBand(x, y) || this.IsInHeader(x, y);

  /// <summary>
  /// Needs positive height. x must lie in [ColumnHeaderRight(), SheetRowCount()) and y within
  /// [Top(), Bottom()), which is the same x span that GetColumnBounds uses.
  /// </summary>
  internal bool IsInRowHeader(int x, int y) => this.HasHeight() && x >= this.GetViewLayout().ColumnHeaderRight() && x < this.GetViewLayout().SheetRowCount() && y >= this.Top() && y < this.Bottom();

  /// <summary>
  /// Same vertical span as IsInRowHeader, but x runs from ColumnHeaderLeft() up to, not including,
  /// ColumnHeaderRight().
  /// </summary>
  internal bool IsInColumnHeader(int x, int y) => this.HasHeight() && x >= this.GetViewLayout().ColumnHeaderLeft() && x < this.GetViewLayout().ColumnHeaderRight() && y >= this.Top() && y < this.Bottom();

  internal bool IsInHeader(int x, int y) => this.IsInRowHeader(x, y) || this.IsInColumnHeader(x, y);

  internal OutlineView.OutlineLevel.OutlineEntry FindEntryAt(int x, int y)
  {
    // The row-band test is tried first and queries the row groups. A point passing IsInRowHeader
    // is looked up among the column groups. The result is null when neither test holds or no entry
    // contains the point.
    if (this.IsInRowBand(x, y))
      return this.qqj.FindEntryAt(x, y);
    return this.IsInRowHeader(x, y) ? this.qqk.FindEntryAt(x, y) : null;
  }

  internal OutlineView.OutlineLevel FindLevelAt(int x, int y)
  {
    // Same split as FindEntryAt, but over level labels: IsInColumnBand selects the row groups and
    // IsInColumnHeader the column groups.
    if (this.IsInColumnBand(x, y))
      return this.qqj.FindLevelAt(x, y);
    return this.IsInColumnHeader(x, y) ? this.qqk.FindLevelAt(x, y) : null;
  }

  /// <summary>
  /// Needs positive width. x must lie in [Left(), Right()) and y in [ず(), SheetHeight()), the row
  /// band's main area from GetStartBounds.
  /// </summary>
  internal bool IsInRowBand(int x, int y) => this.HasWidth() && x >= this.Left() && x < this.Right() && y >= this.GetViewLayout().ず() && y < this.GetViewLayout().SheetHeight();

  /// <summary>
  /// Same x span as IsInRowBand, but y runs from RowHeaderLeft() up to ず().
  /// </summary>
  internal bool IsInColumnBand(int x, int y) => this.HasWidth() && x >= this.Left() && x < this.Right() && y >= this.GetViewLayout().RowHeaderLeft() && y < this.GetViewLayout().ず();

  internal bool IsInBand(int x, int y) => this.IsInRowBand(x, y) || this.IsInColumnBand(x, y);

  internal bool IsInBounds(int x, int y) => this.IsVisible() && x >= this.Left() && x < this.Right() && y >= this.Top() && y < this.Bottom();

  internal void SetBounds(int left, int top, int width, int height)
  {
    // Only the edges are stored; nothing is laid out again until the next Paint or Render.
    this.qql = left;
    this.qqn = top;
    this.qqm = width;
    this.qqo = height;
  }

  internal void Render(另 paintArgs)
  {
    this.Paint(paintArgs);
    // True only when Paint got past its owner.コ().qpk() guard.
    if (!this.IsRendering())
      return;
    RenderContext context = paintArgs.㐭();
    this.bwl(context, true);
    context.颦();
    if (this.HasWidth() || this.HasHeight())
    {
      뚌 cell = paintArgs.ⲇ();
      // The brushes and pens live on the view only for this call. Each band's RenderLevels reads
      // them back through GetLayout(), and they are set to null below so none is kept between
      // renders.
      this.SetBackgroundBrush(context.ῶ((薇) 7));
      this.SetButtonBrush(context.ῶ((薇) 3));
      this.SetButtonPen(context.ojy((蔮) 0));
      this.SetBorderPen(context.ojy((蔮) 1));
      this.SetLinePen(context.ojy((蔮) 4));
      this.SetSymbolPen(context.퉰(셸.oco, 2.0));
      // Row groups draw before column groups, and the outer fill and border come last, only when
      // both dimensions are positive.
      this.qqj.RenderLevels(context, cell);
      this.qqk.RenderLevels(context, cell);
      if (this.IsVisible())
        context.雩(this.GetBackgroundBrush(), this.GetBorderPen(), this.GetBounds());
      this.SetBackgroundBrush(null);
      this.SetButtonBrush(null);
      this.SetButtonPen(null);
      this.SetBorderPen(null);
      this.SetLinePen(null);
      this.SetSymbolPen(null);
    }
    this.bwm(context, true);
    this.SetRendering(false);
  }

  private 퉰 GetBorderPen() => this.qqp;

  private void SetBorderPen(퉰 pen) => this.qqp = pen;

  private 翷 GetBackgroundBrush() => this.qqq;

  private void SetBackgroundBrush(翷 brush) => this.qqq = brush;

  private 翷 GetButtonBrush() => this.qqr;

  private void SetButtonBrush(翷 brush) => this.qqr = brush;

  private 퉰 GetButtonPen() => this.qqs;

  private void SetButtonPen(퉰 pen) => this.qqs = pen;

  private 냼 GetOutlineInfo() => this.qqi.qye();

  private 귛 GetViewLayout() => this.qqi.ㄌ();

  private bool IsRendering() => this.qqt;

  private void SetRendering(bool value) => this.qqt = value;

  private 낣 GetOwner() => this.qqi;

  private 퉰 GetSymbolPen() => this.qqu;

  private void SetSymbolPen(퉰 pen) => this.qqu = pen;

  private 퉰 GetLinePen() => this.qqv;

  private void SetLinePen(퉰 pen) => this.qqv = pen;

  internal partial class OutlineLevel
  {
    internal OutlineLevel(OutlineView.OutlineBand band, int levelNumber)
    {
      this.qrv = band;
      this.qry = levelNumber;
      // Each level owns its finished entries (qrt), its separator segments (qru), a number label
      // (qrw) and at most one pending entry (qrz).
      this.qrt = new OutlineView.OutlineLevel.OutlineEntry.EntryList();
      this.qru = new 鉤.acg();
      this.qrw = new 딨();
      this.qrw.osc(8.5);
    }

    internal int EntryCount() => this.qrt.Count;

    internal 딨 GetLabel() => this.qrw;

    internal bool IsBandVisible() => this.qrv.HasArea();

    internal bool IsRowLevel() => this.qrv.IsRowBand();

    internal OutlineView.OutlineLevel.OutlineEntry.EntryList GetEntries() => this.qrt;

    internal int GetLevelNumber() => this.qry;

    internal 헹 GetCellBounds() => this.qrx;

    internal void SetCellBounds(헹 bounds) => this.qrx = bounds;

    internal int GetLineCount() => this.qru.opk();

    /// <summary>
    /// Starts 40% into the level cell: with ono() 100 and ons() 20 the result is 108. Row
    /// separators start here.
    /// </summary>
    internal int GetSummaryLeft() => this.qrx.ono() + this.qrx.ons() * 40 / 100;

    /// <summary>
    /// Same 40% rule on the other axis: with onq() 50 and onp() 25 the result is 60. Column
    /// separators start here.
    /// </summary>
    internal int GetSummaryTop() => this.qrx.onq() + this.qrx.onp() * 40 / 100;

    internal bool HasVisibleBand() => this.qrv.HasMainArea();

    [Conditional("DEBUG")]
    internal void DebugDumpLevel()
    {
      냼 outlineInfo = this.qrv.GetLayout().GetOwner().qye();
      if (this.IsRowLevel())
        outlineInfo.ㆾ();
      else
        outlineInfo.rab();
    }

    internal bool UpdateEntry(
      匞 worksheet,
      int level,
      int previousLevel,
      int position,
      int previousPosition,
      int index,
      int tickLength,
      bool isRow,
      bool summaryBefore,
      bool collapsed,
      bool isBoundary)
    {
      // A deeper index opens this level's entry only when it is a boundary, nothing is pending,
      // and the previous index sat exactly at this level. For example, if index 10 is at level 2
      // and index 11 is at level 3, level 2 opens an entry.
      if (level > this.qry)
      {
        if (isBoundary && this.qrz == null && previousLevel == this.qry)
        {
          this.qrz = this.qrt.Make();
          // The entry takes its geometry from this level's cell. Here the collapsed flag fills
          // SetGeometry's hasBoundary and summaryBefore fills isReversed.
          this.qrz.SetGeometry(ref this.qrx, position, previousPosition, index, isRow, collapsed, summaryBefore);
        }
      }
      else if (this.qrz != null)
      {
        if (this.qrz.Layout(worksheet, position, index, tickLength))
          this.qrt.Add(this.qrz);
        this.qrz = null;
      }
      // The band ORs these results across levels to learn whether any entry is still open.
      return this.qrz != null;
    }

    internal void AddSeparatorLine(int level, int start, int end, int length, bool isRow)
    {
      // Only levels above 1 draw separators, and only for items whose level equals this level.
      if (this.qry <= 1 || level != this.qry)
        return;
      // With start 100 and end 120, middle is 111. Rows get a horizontal segment of the given
      // length from GetSummaryLeft(); columns get a vertical one from GetSummaryTop().
      int middle = (start + end) / 2 + 1;
      int x1;
      int x2;
      int y1;
      int y2;
      if (isRow)
      {
        x1 = this.GetSummaryLeft();
        x2 = x1 + length;
        y1 = middle;
        y2 = middle;
      }
      else
      {
        x1 = middle;
        x2 = middle;
        y1 = this.GetSummaryTop();
        y2 = y1 + length;
      }
      this.qru.opl(x1, y1, x2, y2);
    }

    internal OutlineView.OutlineLevel.OutlineEntry FindEntry(OutlineView view, int x, int y)
    {
      int entryCount = this.EntryCount();
      // Linear scan in insertion order; the first entry whose button or connector hit area holds
      // the point wins.
      for (int index = 0; index < entryCount; ++index)
      {
        if (this.qrt[index].ContainsCell(view, x, y))
          return this.qrt[index];
      }
      return null;
    }

    internal void RenderEntries(RenderContext context, 翷 fillBrush, 퉰 borderPen, 퉰 linePen, 퉰 symbolPen)
    {
      // Separators are drawn before the entries, so entries are drawn over them.
      this.qru.opl(context, linePen);
      int entryCount = this.EntryCount();
      for (int index = 0; index < entryCount; ++index)
        this.qrt[index].Render(context, fillBrush, borderPen, linePen, symbolPen);
    }

    internal void RenderLabel(RenderContext context, 뚌 cell, 翷 brush, 퉰 pen)
    {
      this.GetLabel().bwe(false);
      this.GetLabel().Render(context, cell);
      this.GetLabel().淣(context, cell, brush, pen);
    }

    internal void Reset2()
    {
      // SetLevelCount calls this on every kept level each layout. It clears the entries, empties
      // the separators, sets the label text to the level number (level 3 shows "3") and drops any
      // half-open entry.
      this.qrt.Reset(0);
      this.qru.opl();
      this.qrw.osd(this.GetLevelNumber().ToString());
      this.qrz = null;
    }

    internal partial class OutlineEntry : 阷
    {
      internal 헹 GetRect() => this.qsp;

      /// <summary>
      /// Row entries test onp() and column entries test ons() of qsp. Without extent an entry has
      /// no button, no symbol and no button hit area.
      /// </summary>
      internal bool HasExtent() => !this.qsq ? this.qsp.ons() > 0 : this.qsp.onp() > 0;

      internal int GetStart() => this.qsp.ono() + this.qsp.ons() * 40 / 100;

      internal int GetEnd() => this.qsp.onq() + this.qsp.onp() * 40 / 100;

      internal bool HasBoundary() => this.qsr;

      internal bool IsReversed() => this.qss;

      internal bool IsRowEntry() => this.qsq;

      internal int GetSegmentCount() => this.qsn.opk();

      internal int GetEndCoordinate() => this.qsw;

      internal int GetMidpoint() => this.qsv;

      internal int GetOffset() => this.qsu;

      internal int GetLevel() => this.qst;

      /// <summary>
      /// One deeper than qst, or one shallower when qss is set.
      /// </summary>
      internal int GetNextLevel() => !this.qss ? this.qst + 1 : this.qst - 1;

      internal int GetOutlineSegmentCount() => this.qso.opk();

      internal override 蚒 bdy() => (蚒) 5;

      [Conditional("DEBUG")]
      internal void DebugDumpEntry()
      {
      }

      internal bool Layout(匞 worksheet, int position, int index, int tickLength)
      {
        // Closing at a position equal to the midpoint qsv stored by SetGeometry yields false, and
        // UpdateEntry drops the entry.
        if (position != this.qsv)
        {
          // The end coordinate and neighbouring index fall on the side that qss selects. For
          // example, position 200 and index 7 give 198 and 6 when qss is set, and 203 and 8
          // otherwise.
          if (this.qss)
          {
            this.qsw = position - 2;
            this.qsu = index - 1;
          }
          else
          {
            this.qsw = position + 3;
            this.qsu = index + 1;
          }
          // The worksheet is queried from one below the smaller of qst and qsu up to the larger.
          // Column entries use ⴹ and row entries use eue. A result at or below high sets qsr,
          // which decides the connector and the symbol's vertical stroke.
          int low = Math.Min(this.qst, this.qsu) - 1;
          int high = Math.Max(this.qst, this.qsu);
          int found = !this.qsq ? worksheet.ⴹ(low, high) : worksheet.eue(low, high);
          this.qsr = found <= high;
          if (this.qsr || this.HasExtent())
          {
            // With qsr the entry gets exactly two segments: a connector from the midpoint to qsw,
            // then a tick of tickLength at that end. GetLineHitBounds depends on this count and
            // reads the second segment.
            if (this.qsr)
            {
              if (this.qsq)
              {
                int x = this.GetStart();
                int y = this.GetStart();
                int middle = this.GetMidpoint();
                int end = this.GetEndCoordinate();
                this.qsn.opl(x, middle, y, end);
                int tickX = x - 1;
                this.qsn.opl(tickX, end, tickX + tickLength, end);
              }
              else
              {
                int x = this.GetMidpoint();
                int y = this.GetEndCoordinate();
                int edge = this.GetEnd();
                int edgeEnd = edge;
                this.qsn.opl(x, edge, y, edgeEnd);
                int tickY = edge - 1;
                this.qsn.opl(y, tickY, y, tickY + tickLength);
              }
            }
            if (this.HasExtent())
            {
              // With ons() 16, symbolSize is 8 and inset is 4. The symbol spans ono()+5 to ont()-4
              // and onq()+5 to onv()-4. The horizontal stroke is always added; the vertical one
              // only when qsr is false. An ons() of 1 gives size 0 and no symbol.
              int symbolSize = this.qsp.ons() * 50 / 100;
              if (symbolSize > 0)
              {
                int inset = (this.qsp.ons() - symbolSize) / 2;
                int symbolLeft = this.qsp.ono() + inset + 1;
                int symbolTop = this.qsp.onq() + inset + 1;
                int symbolRight = this.qsp.ont() - inset;
                int symbolBottom = this.qsp.onv() - inset;
                int middleY = (symbolTop + symbolBottom) / 2;
                this.qso.opl(symbolLeft, middleY, symbolRight, middleY);
                if (!this.qsr)
                {
                  int middleX = (symbolLeft + symbolRight) / 2;
                  this.qso.opl(middleX, symbolTop, middleX, symbolBottom);
                }
              }
            }
            // True keeps the entry even without extent, as long as qsr holds.
            return true;
          }
        }
        // Also reached when neither qsr nor extent holds, so such entries are discarded.
        return false;
      }

      internal bool ContainsCell(OutlineView view, int x, int y) => this.GetButtonHitBounds(view).onu(x, y) || this.GetLineHitBounds(view).onu(x, y);

      internal override void 萣() => this.qsp = 헹.onn;

      internal void SetGeometry(ref 헹 cell, int start, int end, int index, bool isRow, bool hasBoundary, bool isReversed)
      {
        this.qsr = hasBoundary;
        this.qss = isReversed;
        this.qst = index;
        // The midpoint of start and end becomes the button centre and the reference that Layout
        // compares positions against.
        this.qsv = (start + end) / 2;
        int low = Math.Min(start, end);
        int high = Math.Max(start, end);
        // The assignment also stores qsq, which HasExtent, GetLineHitBounds and Layout later
        // branch on.
        if (this.qsq = isRow)
        {
          int size = cell.ons();
          int left = cell.ono();
          // The button is a square with the cell's side, centred on qsv and clamped between start
          // and end. For example, start 100, end 120, ons() 16 and ono() 5 give top 102, bottom
          // min(118,120)=118, left 5 and right 21.
          int top = Math.Max(this.qsv - size / 2, low);
          int right = left + size;
          int bottom = Math.Min(top + size, high);
          this.qsp = 헹.onw(left, top, right, bottom);
        }
        else
        {
          int size = cell.onp();
          // Columns apply the same clamp along x, using onp() for the side and onq() for the top.
          int left = Math.Max(this.qsv - size / 2, low);
          int top = cell.onq();
          int right = Math.Min(left + size, high);
          int bottom = top + size;
          this.qsp = 헹.onw(left, top, right, bottom);
        }
      }

      internal void Render(RenderContext context, 翷 fillBrush, 퉰 borderPen, 퉰 linePen, 퉰 symbolPen)
      {
        // Connectors are drawn first, then the button when it has extent, then the symbol strokes
        // over it.
        this.qsn.opl(context, linePen);
        if (this.HasExtent())
          context.雩(fillBrush, borderPen, this.qsp);
        this.qso.opl(context, symbolPen);
      }

      internal override void 茘()
      {
        // Empties both segment lists and resets qsp. EntryList.Reset calls this on every element.
        this.qsn.opk(0);
        this.qso.opk(0);
        this.qsp = 헹.onn;
      }

      private 헹 GetButtonHitBounds(OutlineView view)
      {
        if (!this.HasExtent())
          return 헹.onn;
        헹 bounds = this.qsp;
        // Grows the button by 20% of ons() through onv: ons() 10 grows it by 2. An entry without
        // extent returns 헹.onn.
        int inflate = bounds.ons() * 20 / 100;
        bounds.onv(inflate, inflate);
        return bounds;
      }

      private 헹 GetLineHitBounds(OutlineView view)
      {
        // Only entries with qsr and exactly two segments have a connector hit area.
        if (!this.qsr || this.GetSegmentCount() != 2)
          return 헹.onn;
        鉤 line = this.qsn.opj(1);
        int low = Math.Min(this.qsv, this.qsw);
        int high = Math.Max(this.qsv, this.qsw);
        // Spans from qsv to qsw along the axis. The cross-axis extent comes from the second
        // segment: opg/oph for columns, ope/opf for rows.
        return !this.qsq ? 헹.onw(low, line.opg(), high, line.oph()) : 헹.onw(line.ope(), low, line.opf(), high);
      }

      public OutlineEntry()
      {
        // These lists are created once and reused; 茘 only empties them.
        this.qsn = new 鉤.acg();
        this.qso = new 鉤.acg();
      }

      internal class EntryList : 阷.UIList<OutlineView.OutlineLevel.OutlineEntry>
      {
        internal override 阷 CreateUIElement() => new OutlineView.OutlineLevel.OutlineEntry();

        internal override void Reset(int capacity)
        {
          // Each element's geometry and segments are cleared before the base reset, so entries
          // made again later start empty.
          for (int index = 0; index < this.Count; ++index)
            this[index].茘();
          base.Reset(capacity);
        }
      }
    }
  }

  internal partial class OutlineBand : 뗚
  {
    internal OutlineBand(OutlineView view, bool isRowBand)
    {
      this.qth = view;
      this.qti = new List<OutlineView.OutlineLevel>();
      // qtj is prepared with ece() here; ResetGeometry and SetLevelCount call ebu() on it later.
      this.qtj.ece();
      this.qtm = isRowBand;
    }

    /// <summary>
    /// Checks the label area qtl. Labels are placed and drawn only when it is non-empty.
    /// </summary>
    internal bool HasArea() => this.qtl.ons() > 0 && this.qtl.onp() > 0;

    internal bool IsRowBand() => this.qtm;

    internal List<OutlineView.OutlineLevel> GetLevels() => this.qti;

    internal int LevelCount() => this.qti.Count;

    internal OutlineView GetLayout() => this.qth;

    /// <summary>
    /// Checks the main area qtk, where entries are drawn.
    /// </summary>
    internal bool HasMainArea() => this.qtk.ons() > 0 && this.qtk.onp() > 0;

    [Conditional("DEBUG")]
    internal void DebugDump()
    {
      if (this.IsRowBand())
        this.GetLayout().HasWidth();
      else
        this.GetLayout().HasHeight();
    }

    internal void ResetGeometry(RenderContext context)
    {
      // Both areas become empty and every level is dropped. RenderLevels then draws nothing and
      // the lookups return null until the next layout.
      this.qtk = 헹.onn;
      this.qtl = 헹.onn;
      this.qti.Clear();
      this.qti.TrimExcess();
      this.qtj.ebu();
    }

    internal OutlineView.OutlineLevel.OutlineEntry FindEntryAt(int x, int y)
    {
      int levelCount = this.LevelCount();
      for (int index = 0; index < levelCount; ++index)
      {
        OutlineView.OutlineLevel.OutlineEntry entry = this.qti[index].FindEntry(this.GetLayout(), x, y);
        if (entry != null)
          return entry;
      }
      return null;
    }

    internal OutlineView.OutlineLevel FindLevelAt(int x, int y)
    {
      int levelCount = this.LevelCount();
      for (int index = 0; index < levelCount; ++index)
      {
        OutlineView.OutlineLevel level = this.qti[index];
        // The label bounds from byp() are grown by 20% of ons() (ons() 16 grows them by 3). The
        // first level whose grown label holds the point wins.
        헹 bounds = level.GetLabel().byp();
        int inflate = bounds.ons() * 20 / 100;
        bounds.onv(inflate, inflate);
        if (bounds.onu(x, y))
          return level;
      }
      return null;
    }

    internal void LayoutAndDraw(RenderContext context)
    {
      // Works in three phases: pick the axis sources; size the levels and place their cells and
      // labels; then, unless axisInfo.rbl(), walk the items to build entries and separators.
      낣 owner = this.GetLayout().GetOwner();
      냼 outlineInfo = owner.qye();
      匞 worksheet = owner.qyj();
      녕.AxisInfo axisInfo;
      bool summaryBefore;
      int levelCount;
      // The row band reads etm(), the Above summary setting and ㆾ(). The column band reads ず(),
      // the Left summary setting and rab().
      if (this.qtm)
      {
        levelCount = worksheet.etm();
        summaryBefore = worksheet.Outline.SummaryRow == SpreadsheetGear.SummaryRow.Above;
        axisInfo = outlineInfo.ㆾ();
      }
      else
      {
        levelCount = worksheet.ず();
        summaryBefore = worksheet.Outline.SummaryColumn == SpreadsheetGear.SummaryColumn.Left;
        axisInfo = outlineInfo.rab();
      }
      // Must come before the placement loops, which index qti up to levelCount.
      this.SetLevelCount(context, levelCount);
      int size;
      int offset;
      int tickLength;
      int separatorLength;
      셸.odf(context.ojn(), out size, out offset, out tickLength, out separatorLength);
      if (this.qtm)
      {
        this.qtk = this.GetLayout().GetStartBounds();
        this.qtl = this.GetLayout().GetTrailingBounds();
        for (int levelIndex = 0; levelIndex < levelCount; ++levelIndex)
        {
          OutlineView.OutlineLevel level = this.qti[levelIndex];
          헹 cellBounds = 헹.onn;
          // Level n is shifted by size*(n-1). With qtk.ono() 0, offset 2 and size 16, level 3
          // starts at 34. Its label is a size-by-size square at that left edge, centred vertically
          // in qtl.
          int left = this.qtk.ono() + offset + size * (level.GetLevelNumber() - 1);
          cellBounds.onp(left);
          cellBounds.onr(this.qtk.onq());
          cellBounds.ont(size);
          cellBounds.onu(this.qtk.onp());
          level.SetCellBounds(cellBounds);
          if (this.HasArea())
          {
            딨 label = level.GetLabel();
            int top = this.qtl.onq() + (this.qtl.onp() - size) / 2;
            label.bys(left, top, size, size);
            label.osd(셸.oco);
          }
        }
      }
      else
      {
        this.qtk = this.GetLayout().GetColumnBounds();
        this.qtl = this.GetLayout().GetEndBounds();
        for (int levelIndex = 0; levelIndex < levelCount; ++levelIndex)
        {
          OutlineView.OutlineLevel level = this.qti[levelIndex];
          헹 cellBounds = 헹.onn;
          // Column levels are stacked the same way along y; each label is centred horizontally in
          // qtl.
          int top = this.qtk.onq() + offset + size * (level.GetLevelNumber() - 1);
          cellBounds.onp(this.qtk.ono());
          cellBounds.onr(top);
          cellBounds.ont(this.qtk.ons());
          cellBounds.onu(size);
          level.SetCellBounds(cellBounds);
          if (this.HasArea())
          {
            딨 label = level.GetLabel();
            int left = this.qtl.ono() + (this.qtl.ons() - size) / 2;
            label.bys(left, top, size, size);
            label.osd(셸.oco);
          }
        }
      }
      // Levels keep their cells and labels but get no entries.
      if (axisInfo.rbl())
        return;
      // previousIndex -1 means no item has been seen yet. position starts at one of four
      // outlineInfo values chosen by axis and summary side, and moves by each item's rbb().
      int previousIndex = -1;
      int previousLevel = 1;
      int position;
      if (summaryBefore)
        position = this.qtm ? outlineInfo.㦽() : outlineInfo.㨖();
      else
        position = this.qtm ? outlineInfo.㝎() : outlineInfo.㛵();
      int previousPosition = position;
      int itemCount = axisInfo.rbo();
      for (int itemCounter = 0; itemCounter < itemCount; ++itemCounter)
      {
        // With summaryBefore, items are visited first to last; otherwise last to first.
        int itemIndex = summaryBefore ? itemCounter : itemCount - itemCounter - 1;
        녕 item = axisInfo.rbn(itemIndex);
        int itemStart = item.rba();
        int itemLevel = OutlineView.OutlineBand.GetOutlineLevel(worksheet, itemStart, this.qtm);
        int current = itemStart;
        if (previousIndex == -1)
        {
          // For a first item above level 1, the scan start is searched toward limit with etj or
          // etp. If none is found, the scan starts at limit and previousLevel takes the item's
          // level.
          if (itemLevel > 1)
          {
            int limit;
            if (summaryBefore)
            {
              limit = 0;
              current = worksheet.etj(itemStart, limit, 1, true, this.qtm);
            }
            else
            {
              limit = this.qtm ? 1048575 : 16383;
              current = worksheet.etp(itemStart, limit, 1, true, this.qtm);
            }
            if (current == -1)
            {
              current = limit;
              previousLevel = itemLevel;
            }
          }
        }
        else
          current = summaryBefore ? previousIndex + 1 : previousIndex - 1;
        // Covers the indices between the previous item and this one, each fed as a boundary with
        // its own collapsed flag. The next index comes from etp or etj, bounded by the item and
        // the current level. position stays fixed in this loop.
        while (summaryBefore ? current >= 0 && current < itemStart : current > itemStart)
        {
          int level = OutlineView.OutlineBand.GetOutlineLevel(worksheet, current, this.qtm);
          bool collapsed = OutlineView.OutlineBand.IsCollapsed(worksheet, current, this.qtm);
          this.UpdateEntries(level, previousLevel, position, previousPosition, current, tickLength, this.qtm, summaryBefore, collapsed, true);
          previousLevel = level;
          if (summaryBefore)
            current = worksheet.etp(current, itemStart - 1, level, false, this.qtm);
          else
            current = worksheet.etj(current, itemStart + 1, level, false, this.qtm);
          previousPosition = position;
        }
        // The item itself is fed with collapsed forced to true.
        this.UpdateEntries(itemLevel, previousLevel, position, previousPosition, itemStart, tickLength, this.qtm, summaryBefore, true, true);
        previousIndex = itemStart;
        previousLevel = itemLevel;
        previousPosition = position;
        if (summaryBefore)
          position += item.rbb();
        else
          position -= item.rbb();
        // Separators go between the item's old and new position, for the levels matching
        // itemLevel.
        this.AddSeparatorLines(itemLevel, position, previousPosition, separatorLength, this.qtm);
      }
      int first;
      int end;
      // After the last item the scan continues up to a sentinel: one past the upper limit when
      // summaryBefore, otherwise -1.
      if (summaryBefore)
      {
        first = previousIndex + 1;
        end = this.qtm ? 1048576 : 16384;
      }
      else
      {
        first = previousIndex - 1;
        end = -1;
      }
      int index;
      if (summaryBefore)
      {
        // Nothing is left to scan, for example when the previous item already sat at the last
        // index.
        if (first > end)
          return;
        index = first;
      }
      else
      {
        if (first < end)
          return;
        index = first;
      }
      while (summaryBefore ? index <= end : index >= end)
      {
        int level;
        bool collapsed;
        bool isFirst;
        // At the sentinel the level is forced to 1 with no boundary. Since level numbers start at
        // 1, this closes every pending entry and opens none.
        if (index == end)
        {
          level = 1;
          collapsed = false;
          isFirst = false;
        }
        else
        {
          level = OutlineView.OutlineBand.GetOutlineLevel(worksheet, index, this.qtm);
          collapsed = OutlineView.OutlineBand.IsCollapsed(worksheet, index, this.qtm);
          isFirst = index == first;
        }
        // position moves by 10 after a collapsed index and stays put otherwise; only the first
        // index counts as a boundary.
        int step = collapsed ? 10 : 0;
        // Stops once no level has a pending entry, so trailing indices are read only while some
        // group is still open.
        if (!this.UpdateEntries(level, previousLevel, position, previousPosition, index, tickLength, this.qtm, summaryBefore, collapsed, isFirst))
          break;
        previousLevel = level;
        previousPosition = position;
        if (summaryBefore)
        {
          int limit = this.qtm ? 1048575 : 16383;
          index = worksheet.etp(index, limit, level, false, this.qtm);
          position += step;
        }
        else
        {
          int limit = 0;
          index = worksheet.etj(index, limit, level, false, this.qtm);
          position -= step;
        }
        // A -1 from etp or etj jumps to the sentinel, so the final close still runs.
        if (index == -1)
          index = end;
      }
    }

    private static int GetOutlineLevel(匞 worksheet, int index, bool isRow) => !isRow ? worksheet.eud(index) : worksheet.ⴹ(index);

    private static bool IsCollapsed(匞 worksheet, int index, bool isRow) => !isRow ? worksheet.etk(index) : worksheet.etq(index);

    internal void RenderLevels(RenderContext context, 뚌 cell)
    {
      // The main area is filled and bordered first. Entries are drawn between the 醲 and 飿 calls,
      // using the button brush and pen for buttons, the line pen for connectors and the symbol pen
      // for symbols.
      if (this.HasMainArea())
      {
        翷 backgroundBrush = this.GetLayout().GetBackgroundBrush();
        翷 buttonBrush = this.GetLayout().GetButtonBrush();
        퉰 buttonPen = this.GetLayout().GetButtonPen();
        퉰 borderPen = this.GetLayout().GetBorderPen();
        퉰 linePen = this.GetLayout().GetLinePen();
        퉰 symbolPen = this.GetLayout().GetSymbolPen();
        context.雩(backgroundBrush, borderPen, this.qtk);
        context.醲(this.qtk);
        int levelCount = this.LevelCount();
        for (int index = 0; index < levelCount; ++index)
          this.qti[index].RenderEntries(context, buttonBrush, buttonPen, linePen, symbolPen);
        context.飿();
      }
      // Labels follow the same pattern in qtl. In compact contexts cell.rkl and cell.rkm wrap the
      // label drawing.
      if (this.HasArea())
      {
        翷 headerBrush = this.GetLayout().GetBackgroundBrush();
        翷 labelBrush = this.GetLayout().GetButtonBrush();
        퉰 labelPen = this.GetLayout().GetButtonPen();
        퉰 headerPen = this.GetLayout().GetBorderPen();
        context.雩(headerBrush, headerPen, this.qtl);
        context.醲(this.qtl);
        if (context.IsCompact())
          cell.rkl(this);
        int levelCount = this.LevelCount();
        for (int index = 0; index < levelCount; ++index)
          this.qti[index].RenderLabel(context, cell, labelBrush, labelPen);
        context.飿();
        if (context.IsCompact())
          cell.rkm();
      }
    }

    private bool UpdateEntries(
      int level,
      int previousLevel,
      int position,
      int previousPosition,
      int index,
      int tickLength,
      bool isRow,
      bool summaryBefore,
      bool collapsed,
      bool isBoundary)
    {
      匞 worksheet = this.GetLayout().GetOwner().qyj();
      bool pending = false;
      int levelCount = this.LevelCount();
      // Every level sees the same index. The result is true while any level still has a pending
      // entry, which ends the trailing scan in LayoutAndDraw.
      for (int levelIndex = 0; levelIndex < levelCount; ++levelIndex)
        pending |= this.qti[levelIndex].UpdateEntry(worksheet, level, previousLevel, position, previousPosition, index, tickLength, isRow, summaryBefore, collapsed, isBoundary);
      return pending;
    }

    private void AddSeparatorLines(int level, int position, int previousPosition, int length, bool isRow)
    {
      int levelCount = this.LevelCount();
      // Broadcast to all levels; each one adds a line only when its number matches level.
      for (int index = 0; index < levelCount; ++index)
        this.qti[index].AddSeparatorLine(level, position, previousPosition, length, isRow);
    }

    private void SetLevelCount(RenderContext context, int count)
    {
      // Growing from 3 to 5 adds levels numbered 4 and 5; shrinking from 5 to 2 removes the last
      // three.
      int levelCount = this.LevelCount();
      if (count > levelCount)
      {
        for (int index = levelCount; index < count; ++index)
          this.qti.Add(new OutlineView.OutlineLevel(this, index + 1));
      }
      else if (count < levelCount)
      {
        this.qti.RemoveRange(count, levelCount - count);
        this.qti.TrimExcess();
      }
      // Every kept level is reset, so entries never carry over between layouts.
      for (int index = 0; index < count; ++index)
        this.qti[index].Reset2();
      this.qtj.ebu();
    }

    bool 뗚.bxf() => false;

    int 뗚.bxf(ref 둶 ending, int index, int mode)
    {
      // Stores ending in qtj. Mode 0 returns the last index, ebz()-1; any other mode returns index
      // unchanged.
      this.qtj.ebu(ending);
      return mode == 0 ? this.qtj.ebz() - 1 : index;
    }

    void 뗚.bxf(int index, out 둶 ending) => ending = this.qtj.ebu(index);

    void 뗚.bxf(int index, out int position, out double size)
    {
      // Reads the entry at index from qtj.ecb(); an index outside the array throws.
      둶[] endings = this.qtj.ecb();
      position = endings[index].rfv;
      size = endings[index].rfw;
    }

    void 뗚.bxf(int index, out ushort style, out double size)
    {
      둶[] endings = this.qtj.ecb();
      style = endings[index].rfx;
      size = endings[index].rfw;
    }

    void 뗚.bxf(int index, out double size, out bool flag)
    {
      둶[] endings = this.qtj.ecb();
      size = endings[index].rfw;
      flag = endings[index].rgc();
    }

    void 뗚.bxf(int index, int value)
    {
    }

    int 뗚.bxf(
      ref int first,
      ref int second,
      둶[] endings,
      int start,
      int count,
      ref int next,
      int extra1,
      int extra2)
    {
      // Always returns -1 and leaves the ref arguments unchanged.
      return -1;
    }
  }
}
