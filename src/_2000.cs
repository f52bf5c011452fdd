internal partial class SeriesEntry : ChartElement {
  internal SeriesEntry(SeriesEntryList owner) {
    pff = owner;
  }

  internal override 蚒 ElementKindValue() {
    return 蚒.biy;
  }

  /// <summary>
  /// Only the DrawCommand.bbz pass places the entry, using the painter's canvas and matrix; every
  /// other pass returns without drawing.
  /// </summary>
  internal override void 牨(ChartPainter painter) {
    RenderContext graphicsCanvas;
    뚌 matrix2D;
    DrawCommand relativeTo = painter.ⴹ();
    if (relativeTo != DrawCommand.bbz)
      return;

    graphicsCanvas = painter.㓟();
    matrix2D = painter.pwr();
    base.ApplyPlacement(graphicsCanvas, matrix2D);
  }

  protected override 쿭 狁() {
    return 쿭.pwz;
  }
}

internal partial class SeriesEntryList {
  internal SeriesEntryList(SeriesGroup group) {
    pfh = group;
    pfi = new 兡<SeriesEntry>();
  }

  internal int EntryCount() {
    return pfi.ecn();
  }

  internal SeriesEntry this[int index] {
    get { return pfi.eci(index); }
  }

  internal int PrimaryOffset() {
    return pfl;
  }

  internal int SecondaryOffset() {
    return pfk;
  }

  internal int TertiaryOffset() {
    return pfj;
  }

  internal SeriesEntry AddEntry() {
    SeriesEntry pointValueInfo = new SeriesEntry(this);
    pfi.ecr(pointValueInfo);
    return pointValueInfo;
  }

  /// <summary>
  /// Empties the entries with ecr() and sets all three offsets back to zero.
  /// </summary>
  internal void ResetEntries() {
    pfi.ecr();
    pfl = 0;
    pfk = 0;
    pfj = 0;
  }

  /// <summary>
  /// The arguments are stored in the order primary, tertiary, secondary, which differs from the
  /// order of the getters above.
  /// </summary>
  internal void SetOffsets(int primary, int tertiary, int secondary) {
    pfl = primary;
    pfj = tertiary;
    pfk = secondary;
  }

  internal void PaintEntries(ChartPainter painter) {
    int h = pfi.ecn();
    int i = 0;
    while (i < h) {
      pfi.eci(i).牨(painter);
      i++;
    }
  }

  /// <summary>
  /// Resets first, so entries and offsets are cleared before the capacity is set through ecj.
  /// </summary>
  internal void ResizeEntries(int capacity) {
    ResetEntries();
    pfi.ecj(capacity);
  }
}

internal partial class TickLabelLevel : ChartElement {
  internal TickLabelLevel(TickLabelBand band) {
    pfz = band;
  }

  internal override 蚒 ElementKindValue() {
    return 蚒.biy;
  }

  /// <summary>
  /// Draws in the same way as SeriesEntry: only the DrawCommand.bbz pass applies placement.
  /// </summary>
  internal override void 牨(ChartPainter painter) {
    RenderContext graphicsCanvas;
    뚌 matrix2D;
    DrawCommand relativeTo = painter.ⴹ();
    if (relativeTo != DrawCommand.bbz)
      return;

    graphicsCanvas = painter.㓟();
    matrix2D = painter.pwr();
    base.ApplyPlacement(graphicsCanvas, matrix2D);
  }

  protected override 쿭 狁() {
    return 쿭.bef;
  }
}

internal partial class TickLabelBand {
  internal TickLabelBand(TickLabelSet owner) {
    pga = owner;
    pgb = new 兡<TickLabelLevel>();
  }

  internal TickLabelLevel this[int index] {
    get { return pgb.eci(index); }
  }

  internal 鰠 OwnerChart() {
    return pga.ParentChart();
  }

  internal int BandCount() {
    return pgb.ecn();
  }

  internal TickLabelLevel FirstLevel() {
    // Returns null for an empty band, and the size and extent helpers below then return 0.
    if (BandCount() <= 0)
      return null;
    return pgb.eci(0);
  }

  internal int FirstLevelSize() {
    TickLabelLevel level = FirstLevel();
    if (level == null)
      return 0;
    return ((鈋)level).Ⱞ();
  }

  internal int FirstLevelExtent() {
    TickLabelLevel level = FirstLevel();
    if (level == null)
      return 0;
    return level.byr();
  }

  internal TickLabelLevel LastLevel() {
    if (BandCount() <= 0)
      return null;
    // The last level sits at index BandCount() - 1; a band with one level returns the same level
    // as FirstLevel.
    return pgb.eci(BandCount() - 1);
  }

  internal int LastLevelSize() {
    TickLabelLevel level = LastLevel();
    if (level == null)
      return 0;
    return ((鈋)level).Ⱞ();
  }

  internal int LastLevelExtent() {
    TickLabelLevel level = LastLevel();
    if (level == null)
      return 0;
    return level.byr();
  }

  internal int PaddingAfter() {
    return pgd;
  }

  internal int PaddingBefore() {
    return pgc;
  }

  internal int StartOffset() {
    return pgg;
  }

  internal int TotalExtent() {
    // Sum of the stored position and size; for example, position 10 and size 25 give 35.
    return pgf + pge;
  }

  internal void SetLayout(int position, int startOffset, int size, int paddingBefore, int paddingAfter) {
    pgf = position;
    pgg = startOffset;
    pge = size;
    pgc = paddingBefore;
    pgd = paddingAfter;
  }

  internal void MeasureBand(ChartPainter painter) {
    // The measured value goes into pgh, which MeasureGroups reads after calling this.
    pgh = OwnerChart().濹(pgf, pgg);
  }

  internal void PaintBands(ChartPainter painter) {
    int h = pgb.ecn();
    int i = 0;
    while (i < h) {
      pgb.eci(i).牨(painter);
      i++;
    }
  }

  /// <summary>
  /// Shrinking removes the tail, for example 5 levels down to 2 calls ecs(2, 3); growing sets the
  /// capacity, then appends new levels that each belong to this band.
  /// </summary>
  internal void SetBandCount(int count) {
    if (count < BandCount()) {
      pgb.ecs(count, BandCount() - count);
      return;
    }
    if (BandCount() < count) {
      pgb.ecj(count);
      while (BandCount() < count) {
        pgb.ecr(new TickLabelLevel(this));
      }
    }
  }
}

internal partial class TickLabelSet {
  internal TickLabelSet(鰠 chart) {
    pgu = chart;
    pgv = new 兡<TickLabelBand>();
  }

  internal TickLabelBand this[int index] {
    get { return pgv.eci(index); }
  }

  internal 鰠 ParentChart() {
    return pgu;
  }

  internal int GroupCount() {
    return pgv.ecn();
  }

  internal TickLabelBand FirstGroup() {
    return pgv.eci(0);
  }

  internal bool HasGroups() {
    return (GroupCount() > 0);
  }

  /// <summary>
  /// Adds the StartOffset of each band; with offsets 4 and 6 the result is 10, and with no bands it
  /// is 0.
  /// </summary>
  internal int TotalLabelExtent() {
    int num = 0;
    int h = pgv.ecn();
    int i = 0;
    while (i < h) {
      num += pgv.eci(i).StartOffset();
      i++;
    }
    return num;
  }

  internal void ClearGroups() {
    pgv.ecr();
  }

  internal void MeasureGroups(ChartPainter painter) {
    // pgw starts as 헹.onn, takes the first band's pgh, then is combined through 헹.onw with each
    // later band's pgh; with no bands it stays 헹.onn.
    pgw = 헹.onn;
    int h = pgv.ecn();
    int i = 0;
    while (i < h) {
      TickLabelBand band = pgv.eci(i);
      band.MeasureBand(painter);
      if (i == 0)
        pgw = band.pgh;
      else
        pgw = 헹.onw(pgw, band.pgh);

      i++;
    }
  }

  internal void PaintGroups(ChartPainter painter) {
    int h = pgv.ecn();
    int i = 0;
    while (i < h) {
      pgv.eci(i).PaintBands(painter);
      i++;
    }
  }

  internal void SetGroupCount(int count) {
    if (count < GroupCount()) {
      pgv.ecs(count, GroupCount() - count);
      // When shrinking, a second ecs() call follows the removal; growing works as in
      // TickLabelBand.
      pgv.ecs();
      return;
    }
    if (GroupCount() < count) {
      pgv.ecj(count);
      while (GroupCount() < count) {
        pgv.ecr(new TickLabelBand(this));
      }
    }
  }
}

internal partial class AxisTitleNode : ChartElement {
  internal AxisTitleNode(鰠 axis) {
    plt = axis;
  }

  internal override 蚒 ElementKindValue() {
    return 蚒.biw;
  }

  /// <summary>
  /// Moves the painter past the title only when it is included in layout: vertical axes use the
  /// extent byr plus the offset, horizontal ones use the size Ⱞ.
  /// </summary>
  internal void PaintTitle(ChartPainter painter) {
    TextShapeAdapter title = TitleAdapter();
    title.sbe().sim();
    if (title.IncludeInLayout) {
      int positionOffset = GetLabelOffset(painter);
      if (IsVertical()) {
        int x = positionOffset + byr();
        if (IsOppositeSide())
          painter.pwd(x);
        else
          painter.pwu(x);

      } else {
        int y = positionOffset + ((鈋)this).Ⱞ();
        if (IsOppositeSide())
          painter.pwg(y);
        else
          painter.pwt(y);

      }
    }
  }

  internal void LayoutTitle(ChartPainter painter, 麏 phase) {
    switch (phase) {
      // First phase: works out the title rectangle, clamps it and stores it through byt.
      case 麏.bee: {
        鳒 layout = Layout();
        TextStyle style = Style();
        헹 outer = painter.Ⱞ();
        헹 inner = painter.ⲇ();
        TextShapeAdapter title = TitleAdapter();
        핽 frame = title.sbe();
        frame.sim();
        float width = byr();
        float height = ((鈋)this).Ⱞ();
        酙 bounds;
        // Auto placement: the title is set beside the outer rectangle and centred along the inner
        // one. When the flag is false, the offset is 0.
        if (frame.ㆾ()) {
          bool flag = (title.IncludeInLayout || !style.pyb().sgx().ㆾ());
          float positionOffset = (flag ? GetLabelOffset(painter) : 0);
          float top;
          float left;
          if (IsVertical()) {
            bool outward;
            float edge;
            if (IsOppositeSide()) {
              outward = flag;
              edge = outer.ont();
            } else {
              outward = !flag;
              edge = outer.onr();
            }
            // With edge 500, width 60 and offset 12, outward placement gives left 512, and inward
            // gives 500 - 60 - 12 = 428.
            if (outward)
              left = edge + positionOffset;
            else
              left = edge - width - positionOffset;

            // Centres vertically in the inner rectangle: with onu 100, onp 300 and height 40, top
            // is 100 + (300 - 40) / 2 = 230.
            top = inner.onu() + (inner.onp() - height) / 2f;
          } else {
            bool outward;
            float edge;
            if (IsOppositeSide()) {
              outward = !flag;
              edge = outer.onu();
            } else {
              outward = flag;
              edge = outer.onv();
            }
            if (outward)
              top = edge + positionOffset;
            else
              top = edge - height - positionOffset;

            left = inner.onr() + (inner.ons() - width) / 2f;
          }
          float right = left + width;
          float bottom = top + height;
          bounds = 酙.ooj(left, top, right, bottom);
          layout.FromPixelRect(frame, bounds);
        } else {
          // Otherwise the stored layout position is kept, and only its width and height are
          // replaced by the measured ones.
          bounds = layout.ToPixelRect(frame);
          bounds.ooh(width);
          bounds.ooj(height);
        }
        layout.ClampRect(ref bounds);
        byt(bounds);
        break;
      }
      // Second phase: draws the text frame at the painter's offsets for this orientation, with
      // option 32.
      case 麏.bef: {
        RenderContext graphicsCanvas = painter.㓟();
        뚌 matrix = painter.pwr();
        TextShapeAdapter title = TitleAdapter();
        int orientation = title.Orientation;
        bool vertical = IsVertical();
        int xOffset = painter.pvy(vertical);
        int yOffset = painter.pwg(vertical);
        SpreadsheetGear.Shapes.ITextFrame textFrame = title.sbo();
        ApplyTextFrameAt(graphicsCanvas, matrix, textFrame, orientation, (float)xOffset, (float)yOffset, (龚)32);
        break;
      }
    }
  }

  protected override SpreadsheetGear.Charts.IChartFormat 綈() {
    return AxisTitle().Format;
  }

  protected override 쿭 狁() {
    return 쿭.beg;
  }

  private 뭪 AxisModel() {
    return Axis().㥤();
  }

  private 鰠 Axis() {
    return plt;
  }

  private SpreadsheetGear.Charts.IAxisTitle AxisTitle() {
    return this.AxisModel().AxisTitle;
  }

  private TextShapeAdapter TitleAdapter() {
    return (TextShapeAdapter)AxisTitle();
  }

  private 鳒 Layout() {
    return Axis().pdn();
  }

  private bool IsAlternateSide() {
    return Axis().pdx();
  }

  private bool IsOppositeSide() {
    return Axis().ⶒ();
  }

  private bool IsVertical() {
    return Axis().Ⳡ();
  }

  private TextStyle Style() {
    return Axis().pef();
  }

  private int GetLabelOffset(ChartPainter painter) {
    // An offset is used only when ず() is true and the opposite-side and alternate-side flags
    // agree; in any other case it is 0.
    if (Axis().ず() && IsOppositeSide() == IsAlternateSide())
      return painter.ㄌ();
    return 0;
  }
}
