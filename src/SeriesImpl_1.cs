/*
 * Holds one entry's chart formatting: bar shape, explosion percent, bubble-3D and smooth flags, a
 * marker, a label option, raw format flags, and an order and an index. It answers automatic color,
 * fill and line queries through sg_쿁.adm, choosing values by the kind its owner reports and by
 * either the order or the index. The owner, reached through aef, supplies that kind, the drawing,
 * change notifications and the order-versus-index choice. The nested marker defers its automatic
 * style and size until a read calls Refresh. Copy, compare, reset and the XML and binary
 * read/write paths each delegate to every part in a fixed order.
 */
using SpreadsheetGear.Charts;
using SpreadsheetGear.Themes;

internal class sg_퉠 : sg_쿁.adm
{
  //
  // Public Interface
  //

  sg_쾶 sg_쿁.adm.빏() { return GetDrawing(); }

  /// <summary>
  /// Reports both part flags as handled; the marker class returns the same pair.
  /// </summary>
  sg_큅 sg_쿁.adm.뺑() { return sg_큅.비 | sg_큅.빏; }

  /// <summary>
  /// The parts argument is ignored, because the whole drawing is synchronized whatever was
  /// requested.
  /// </summary>
  void sg_쿁.adm.빏(sg_큅 parts) { SyncDrawing(); }

  /// <summary>
  /// Only kind 빏 gets a palette fill color. For example, index 5 gives palette entry (5 + 16) % 56
  /// + 8 = 29. Every other kind gets the window color with fill type 븹.
  /// </summary>
  void sg_쿁.adm.빏(out SpreadsheetGear.Color color, out sg_톻 fillType)
  {
    if (뻞() == sg_쿢.빏)
    {
      color = GetAutomaticColor(true);
      fillType = sg_톻.비;
    }
    else
    {
      color = SpreadsheetGear.SystemColors.Window;
      fillType = sg_톻.븹;
    }
  }

  /// <summary>
  /// Starts from black, type 븹 and style 비. Kind 빚 replaces only the color with the palette line
  /// color, and kind 빰 replaces only the style. Any other kind keeps all three defaults.
  /// </summary>
  void sg_쿁.adm.빏(out SpreadsheetGear.Color color, out sg_텘 lineType, out sg_텣 lineStyle)
  {
    color = SpreadsheetGear.Colors.Black;
    lineType = sg_텘.븹;
    lineStyle = sg_텣.비;

    switch (뻞())
    {
      default:
        break;

      case sg_쿢.빚:
        color = GetAutomaticColor(false);
        break;

      case sg_쿢.빰:
        lineStyle = sg_텣.빏;
        break;
    }
  }

  /// <summary>
  /// Parallels the color version above. Kind 빏 takes the scheme-based GetAutomaticFill, and all
  /// other kinds get a 븹-type fill.
  /// </summary>
  void sg_쿁.adm.빏(out sg_퍇 fill, out sg_톻 fillType)
  {
    if (뻞() == sg_쿢.빏)
    {
      fill = GetAutomaticFill();
      fillType = sg_톻.비;
    }
    else
    {
      fill = new sg_퍇(sg_퍇.ama.븹);
      fillType = sg_톻.븹;
    }
  }

  /// <summary>
  /// The weight defaults to 0.75. Kind 빏 changes only the line type, kind 빚 draws the line with the
  /// automatic fill at weight 2.25, and kind 빥 uses weight 1.
  /// </summary>
  void sg_쿁.adm.빏(out sg_퍇 line, out sg_텘 lineType, out float weight)
  {
    line = new sg_퍇(sg_퍇.ama.비);
    lineType = sg_텘.븹;
    weight = 0.75f;

    switch (뻞())
    {
      default:
        break;

      case sg_쿢.빏:
        lineType = sg_텘.빰;
        break;

      case sg_쿢.빚:
        line = GetAutomaticFill();
        weight = 2.25f;
        break;

      case sg_쿢.빥:
        weight = 1;
        break;
    }
  }

  void sg_쿁.adm.빏(sg_폡 change)
  {
    // Change 비 re-arms the marker's pending recompute, so its next read derives a fresh automatic
    // style and size before the owner hears of the change.
    if (change == sg_폡.비)
      myMarker.빏();

    NotifyOwner(change);
  }

  //
  // Internal Interface
  //

  internal sg_쿗 뻩() { return myLabelOption; }
  internal void 븹(sg_쿗 option) { myLabelOption = option; }

  /// <summary>
  /// Asked of the owner on every call rather than cached, so a later change of kind by the owner is
  /// seen at once.
  /// </summary>
  internal sg_쿢 뻞() { return myOwner.빏(); }

  internal sg_퉠.aeq 뻓() { return myShape; }

  internal sg_쿁 뻈() { return myFormat; }

  internal sg_퉠.aer 뺽() { return myMarker; }

  internal sg_퉠.aet 뺲() { return myExplosion; }

  internal int 뺧() { return myOrder; }
  /// <summary>
  /// The value is truncated to ushort, so 65536 would be stored as 0.
  /// </summary>
  internal void 븹(int order) { myOrder = (ushort)order; }

  internal int 뺜() { return myIndex; }

  internal sg_퉠.aeu 뺑() { return myOptions; }

  internal void 뺆()
  {
    // The marker's 빚 also re-arms its pending automatic recompute.
    myFormat.븹(sg_큅.비 | sg_큅.빏);
    myMarker.빚();
  }

  /// <summary>
  /// The owner, the index and the order are not copied, so the copy keeps its own position; the
  /// index is readonly after construction.
  /// </summary>
  internal void 비(sg_퉠 source)
  {
    myFormat.빚(source.myFormat);
    myShape.비(source.myShape);
    myExplosion.비(source.myExplosion);
    myOptions.비(source.myOptions);
    myMarker.비(source.myMarker);
    myLabelOption = source.myLabelOption;
    myFormatFlags = source.myFormatFlags;
  }

  internal bool 븹(sg_퉠 other)
  {
    // Order, index and label option take no part in the comparison, and evaluation stops at the
    // first part that differs.
    return (myFormatFlags == other.myFormatFlags
      && myShape.븹(other.myShape)
      && myExplosion.븹(other.myExplosion)
      && myOptions.븹(other.myOptions)
      && myMarker.븹(other.myMarker)
      && myFormat.빏(other.myFormat));
  }

  /// <summary>
  /// The marker reset leaves it automatic, with a stored diamond of 140 twentieths that the next
  /// Refresh replaces.
  /// </summary>
  internal void 빻()
  {
    myFormat.뻩();
    myShape.븹();
    myExplosion.븹();
    myOptions.븹();
    myMarker.뻈();
    myLabelOption = sg_쿗.븹;
    myFormatFlags = 0;
  }

  internal void 빰()
  {
    myFormat.뻈();
    myMarker.뺽();
  }

  /// <summary>
  /// Maps a chart type to default shape, explosion, line, smoothing, marker and bubble settings.
  /// Types not listed keep Box, no marker, no explosion and hasLines false. The position argument
  /// matters only for StockHLC.
  /// </summary>
  internal void 븹(ChartType chartType, int position)
  {
    var shape = BarShape.Box;
    var markerStyle = MarkerStyle.None;
    var pieExplosionAuto = false;
    var hasLines = false;
    var isSmoothed = false;
    var bubble3D = false;

    switch (chartType)
    {
      case ChartType.ConeBarClustered:
      case ChartType.ConeBarStacked:
      case ChartType.ConeBarStacked100:
      case ChartType.ConeCol:
      case ChartType.ConeColClustered:
      case ChartType.ConeColStacked:
      case ChartType.ConeColStacked100:
        shape = BarShape.ConeToPoint;
        break;

      case ChartType.CylinderBarClustered:
      case ChartType.CylinderBarStacked:
      case ChartType.CylinderBarStacked100:
      case ChartType.CylinderCol:
      case ChartType.CylinderColClustered:
      case ChartType.CylinderColStacked:
      case ChartType.CylinderColStacked100:
        shape = BarShape.Cylinder;
        break;

      case ChartType.PyramidBarClustered:
      case ChartType.PyramidBarStacked:
      case ChartType.PyramidBarStacked100:
      case ChartType.PyramidCol:
      case ChartType.PyramidColClustered:
      case ChartType.PyramidColStacked:
      case ChartType.PyramidColStacked100:
        shape = BarShape.PyramidToPoint;
        break;

      case ChartType.Bubble3DEffect:
        bubble3D = true;
        break;

      // These types get an explosion of 25; all others get 0.
      case ChartType.DoughnutExploded:
      case ChartType.PieExploded:
      case ChartType.PieExploded3D:
        pieExplosionAuto = true;
        break;

      case ChartType.LineMarkers:
      case ChartType.LineMarkersStacked:
      case ChartType.LineMarkersStacked100:
      case ChartType.RadarMarkers:
      case ChartType.XYScatterLines:
        markerStyle = MarkerStyle.Automatic;
        break;

      // Unlike XYScatterLines, this sets hasLines. That passes noLine false below, which takes the
      // 2.25 branch of the line setup.
      case ChartType.XYScatter:
        markerStyle = MarkerStyle.Automatic;
        hasLines = true;
        break;

      case ChartType.XYScatterSmooth:
        markerStyle = MarkerStyle.Automatic;
        isSmoothed = true;
        break;

      case ChartType.XYScatterSmoothNoMarkers:
        isSmoothed = true;
        break;

      case ChartType.StockHLC:
        hasLines = true;

        // With position 0, only the entry whose index is 2 gets Dot markers; with position 1, only
        // index 3 does.
        if (position == 0)
        {
          if (myIndex == 2)
            markerStyle = MarkerStyle.Dot;
        }
        else if (position == 1)
        {
          if (myIndex == 3)
            markerStyle = MarkerStyle.Dot;
        }
        break;

      case ChartType.StockOHLC:
        hasLines = true;
        break;
    }

    myShape.븹(shape);

    myExplosion.븹(pieExplosionAuto ? 25 : 0);
    // Marker setup happens inside this call, and it also fixes the marker size at 60 for Dot and
    // 140 for anything else.
    븹(!hasLines, isSmoothed, markerStyle);

    myOptions.비(bubble3D);
  }

  /// <summary>
  /// When noLine is false, the format gets 2.25 and its 뺧 step; the smooth flag and the marker
  /// style are applied in both cases.
  /// </summary>
  internal void 븹(
    bool noLine,
    bool smooth,
    MarkerStyle markerStyle)
  {
    if (noLine)
    {
      myFormat.븹(true);
    }
    else
    {
      myFormat.븹(2.25);
      myFormat.뺧();
    }

    myOptions.븹(smooth);
    myMarker.븹(markerStyle);
  }

  internal void 비(sg_쎂 reader)
  {
    // The flags are stored raw; this class only copies, compares and writes them.
    myFormatFlags = ((sg_썷)reader).빰();
  }

  internal void 븹(sg_쎂 reader)
  {
    myLabelOption = (sg_쿗)((sg_썷)reader).빰();
  }

  /// <summary>
  /// Writes the header record with order, the caller's index, the own index and the flags, then the
  /// part records in a fixed order. Reordering these calls changes the layout of the written
  /// stream.
  /// </summary>
  internal void 븹(sg_쎂 writer, int index, bool defaultShape)
  {
    writer.비(sg_쎂.qg.잁);

    ((sg_썷)writer).빚(myOrder);
    ((sg_썷)writer).빚(index);
    ((sg_썷)writer).빚(myIndex);
    ((sg_썷)writer).빚(myFormatFlags);

    writer.빏();

    writer.비();

    myShape.븹(writer, defaultShape);
    myFormat.비(writer);

    // The boolean returned by this write decides, together with kind 빏, whether the format's extra
    // 빏 record is written.
    bool isAreaChart = myFormat.빚(writer);

    myExplosion.븹(writer);
    myOptions.븹(writer);

    if (!isAreaChart && 뻞() == sg_쿢.빏)
      myFormat.빏(writer);

    myMarker.븹(writer);

    writer.븹();
  }

  //
  // Private
  //

  ushort GetColorIndex() { int count; return myOwner.빏(out count) ? myOrder : myIndex; }

  /// <summary>
  /// Picks one of six scheme colors starting at index 4 and shades it by how far this entry sits
  /// within its band. For example, scheme 7 with band 10 gives accent 1 (index 5), num1 2, num2 3,
  /// and lum (-70 + 93.3) / 100 ≈ 0.233.
  /// </summary>
  sg_퍇 GetAutomaticFill()
  {
    int scheme, band, count;
    if (myOwner.빏(out count))
    {
      scheme = myOrder;
      band = count;
    }
    else
    {
      scheme = myIndex;
      band = GetDrawing().뽗().비();
    }

    int accent = scheme % 6;
    ColorSchemeIndex index = (ColorSchemeIndex)(4 + accent);
    sg_퍇.alo solidColor = new sg_퍇.alo(index);

    // The integer divisions happen before the conversion to double. So every scheme from 0 to 5
    // gets num1 1, and with a band below 6 the luminance is (−70 + 70) / 100 = 0.
    double num1 = scheme / 6 + 1;
    double num2 = band / 6 + 2;

    double lum = ((-70 + 140 * (num1 / num2)) / 100);
    solidColor.븹(lum);
    return solidColor.뻩();
  }

  sg_쾶 GetDrawing() { return myOwner.빚(); }
  sg_쌵 GetPalette() { return GetDrawing().뼶(); }
  void SyncDrawing() { GetDrawing().쀒(); }

  /// <summary>
  /// Fill and line use different offsets and moduli. For index 5, the fill gives 21 + 8 = 29 and
  /// the line gives 29 + 8 = 37. For index 40, the fill wraps to 0 + 8 = 8. Line values therefore
  /// stop at 62.
  /// </summary>
  SpreadsheetGear.Color GetAutomaticColor(bool fill)
  {
    int scheme;

    var index = GetColorIndex();
    if (fill)
      scheme = (index + 16) % 56;
    else
      scheme = (index + 24) % 55;

    scheme += 8; // Set to 8 to 63.

    return GetPalette().비(scheme);
  }

  void NotifyOwner(sg_폡 change) { myOwner.빏(change); }

  /// <summary>
  /// Index and order are truncated to ushort. The marker is built with this instance, so its
  /// automatic queries reach GetAutomaticColor and GetAutomaticFill here.
  /// </summary>
  internal sg_퉠(aef owner, int index, int order)
  {
    myOwner = owner;
    myIndex = (ushort)index;
    myOrder = (ushort)order;

    myFormat = new sg_쿁(this);
    myMarker = new aer(this);
    myShape = new aeq();
    myExplosion = new aet();
    myOptions = new aeu();
  }

  readonly aef myOwner;
  readonly sg_쿁 myFormat;
  readonly aeq myShape;
  readonly aer myMarker;
  readonly aet myExplosion;
  readonly aeu myOptions;

  readonly ushort myIndex;
  ushort myOrder;
  ushort myFormatFlags;

  sg_쿗 myLabelOption;

  /// <summary>
  /// The owner contract: 빏() supplies the kind, 빚() the drawing, 빏(change) receives notifications,
  /// and 빏(out count) picks order or index and supplies the band for the automatic fill.
  /// </summary>
  internal interface aef
  {
    sg_쿢 빏();
    sg_쾶 빚();
    void 빏(sg_폡 change);
    bool 빏(out int count);
  }

#region class sg_퉠.aeq
  /// <summary>
  /// Keeps a bar shape as a base part and a top part. Base 비 selects the cone and cylinder family,
  /// and any other base selects the box and pyramid family.
  /// </summary>
  internal class aeq
  {
    internal BarShape 비()
    {
      if (myBase == sg_퀃.비)
      {
        switch (myTop)
        {
          default: return BarShape.Cylinder;
          case sg_퀎.비: return BarShape.ConeToPoint;
          case sg_퀎.빏: return BarShape.ConeToMax;
        }
      }

      switch (myTop)
      {
        default: return BarShape.Box;
        case sg_퀎.비: return BarShape.PyramidToPoint;
        case sg_퀎.빏: return BarShape.PyramidToMax;
      }
    }

    /// <summary>
    /// Shapes outside the six listed return without touching the stored parts.
    /// </summary>
    internal void 븹(BarShape shape)
    {
      switch (shape)
      {
        default:
          return;

        case BarShape.Box:
          myBase = sg_퀃.븹;
          myTop = sg_퀎.븹;
          return;

        case BarShape.PyramidToPoint:
          myBase = sg_퀃.븹;
          myTop = sg_퀎.비;
          return;

        case BarShape.PyramidToMax:
          myBase = sg_퀃.븹;
          myTop = sg_퀎.빏;
          return;

        case BarShape.Cylinder:
          myBase = sg_퀃.비;
          myTop = sg_퀎.븹;
          return;

        case BarShape.ConeToPoint:
          myBase = sg_퀃.비;
          myTop = sg_퀎.비;
          return;

        case BarShape.ConeToMax:
          myBase = sg_퀃.비;
          myTop = sg_퀎.빏;
          return;
      }
    }

    internal void 비(sg_퉠.aeq source)
    {
      myBase = source.myBase;
      myTop = source.myTop;
    }

    internal bool 븹(sg_퉠.aeq other)
    {
      return (myBase == other.myBase && myTop == other.myTop);
    }

    internal void 븹()
    {
      myBase = sg_퀃.븹;
      myTop = sg_퀎.븹;
    }

    /// <summary>
    /// The attribute defaults to "box". An unrecognized value calls reader.뻴() and falls back to
    /// Box, which is still stored.
    /// </summary>
    internal BarShape 븹(sg_셆 reader)
    {
      var result = BarShape.Box;

      switch (((sg_뻴)reader).븹("box"))
      {
        case "box":
          result = BarShape.Box;
          break;

        case "cone":
          result = BarShape.ConeToPoint;
          break;

        case "coneToMax":
          result = BarShape.ConeToMax;
          break;

        case "cylinder":
          result = BarShape.Cylinder;
          break;

        case "pyramid":
          result = BarShape.PyramidToPoint;
          break;

        case "pyramidToMax":
          result = BarShape.PyramidToMax;
          break;

        default:
          reader.뻴();
          break;
      }

      븹(result);

      return result;
    }

    internal void 븹(sg_셑 writer)
    {
      string value;

      // Any shape not listed, including Box, is written as "box".
      switch (비())
      {
        default:
          value = "box";
          break;

        case BarShape.ConeToMax:
          value = "coneToMax";
          break;

        case BarShape.ConeToPoint:
          value = "cone";
          break;

        case BarShape.Cylinder:
          value = "cylinder";
          break;

        case BarShape.PyramidToMax:
          value = "pyramidToMax";
          break;

        case BarShape.PyramidToPoint:
          value = "pyramid";
          break;
      }

      writer.븹("c", "shape", value);
    }

    /// <summary>
    /// Reads the two parts in the same order that the binary writer below emits them.
    /// </summary>
    internal void 븹(sg_쎂 reader)
    {
      myBase = (sg_퀃)((sg_썷)reader).뺲();
      myTop = (sg_퀎)((sg_썷)reader).뺲();
    }

    internal void 븹(
      sg_쎂 writer,
      bool useDefault)
    {
      sg_퀃 shape;
      sg_퀎 type;

      // With useDefault, the Box parts are written whatever is stored; the stored shape itself is
      // not changed.
      if (useDefault)
      {
        shape = sg_퀃.븹;
        type = sg_퀎.븹;
      }
      else
      {
        shape = myBase;
        type = myTop;
      }

      writer.비(sg_쎂.qg.윓);
      writer.뺆((byte)shape);
      writer.뺆((byte)type);
      writer.빏();
    }

    sg_퀃 myBase;
    sg_퀎 myTop;
  }
#endregion

#region class sg_퉠.aer
  /// <summary>
  /// A chart marker with its own format. myPending holds three states: 븹 means nothing is pending,
  /// 비 means the automatic style and size should be recomputed, and 빏 means the values should be
  /// recomputed once and then kept as explicit. Readers call Refresh first so that they see
  /// resolved values.
  /// </summary>
  internal class aer : sg_쿁.adm
  {
    readonly sg_퉠 mySeries;
    readonly sg_쿁 myFormat;
    sg_톥 myPending;
    MarkerStyle myStyle;
    short mySize; // in 20ths of a point
    bool myAuto;

    internal SpreadsheetGear.Color 뼫() { return myFormat.뽭(); }
    /// <summary>
    /// When the marker is neither automatic nor styled, setting a color turns automatic on, so that
    /// the colored marker is visible.
    /// </summary>
    internal void 비(SpreadsheetGear.Color color)
    {
      myFormat.비(color);

      if (!뼊())
        븹(true);
    }

    internal SpreadsheetGear.Color 뼠() { return myFormat.뽢(); }
    internal void 븹(SpreadsheetGear.Color color)
    {
      myFormat.븹(color);

      if (!뼊())
        븹(true);
    }

    internal sg_쿁 뼕() { return myFormat; }
    /// <summary>
    /// A marker counts as visible when it is automatic or has any style other than None.
    /// </summary>
    internal bool 뼊() { return myAuto || myStyle != MarkerStyle.None; }

    internal bool 뻿() { Refresh(); return myAuto; }
    internal int 뻴() { Refresh(); return GetPointSize(); }
    internal void 븹(int size) { SetSize(size, true); }
    internal int 뻩() { Refresh(); return mySize; }

    /// <summary>
    /// Reports Automatic while automatic, whereas 뻓 returns the concrete style that Refresh
    /// resolved.
    /// </summary>
    internal MarkerStyle 뻞() { Refresh(); return myAuto ? MarkerStyle.Automatic : myStyle; }
    internal void 비(MarkerStyle style) { SetStyle(style, true); }
    internal MarkerStyle 뻓() { Refresh(); return myStyle; }

    sg_쾶 sg_쿁.adm.빏() { return GetDrawing(); }

    sg_큅 sg_쿁.adm.뺑() { return sg_큅.비 | sg_큅.빏; }

    void sg_쿁.adm.빏(sg_큅 parts) { mySeries.SyncDrawing(); }

    void sg_쿁.adm.빏(out SpreadsheetGear.Color color, out sg_톻 fillType)
    {
      // Kind 빚 uses the same palette line color as the series line, so the marker matches its
      // line.
      if (GetStyleKind() == sg_쿢.빚)
      {
        color = mySeries.GetAutomaticColor(false);
        fillType = sg_톻.비;
      }
      else
      {
        color = SpreadsheetGear.SystemColors.Window;
        fillType = sg_톻.븹;
      }
    }

    void sg_쿁.adm.빏(out SpreadsheetGear.Color color, out sg_텘 lineType, out sg_텣 lineStyle)
    {
      lineStyle = sg_텣.븹;

      if (GetStyleKind() == sg_쿢.빚)
      {
        color = mySeries.GetAutomaticColor(false);
        lineType = sg_텘.븹;
      }
      else
      {
        color = SpreadsheetGear.SystemColors.WindowText;
        lineType = sg_텘.빰;
      }
    }

    void sg_쿁.adm.빏(out sg_퍇 fill, out sg_톻 fillType)
    {
      fillType = sg_톻.븹;

      if (GetStyleKind() == sg_쿢.빚)
      {
        fill = mySeries.GetAutomaticFill();
        var markerStyle = 뻓();

        // Only these closed shapes get fill type 비; any other style keeps 븹.
        if (markerStyle == MarkerStyle.Square || markerStyle == MarkerStyle.Diamond || markerStyle == MarkerStyle.Triangle
          || markerStyle == MarkerStyle.Dot || markerStyle == MarkerStyle.Dash || markerStyle == MarkerStyle.Circle)
          fillType = sg_톻.비;
      }
      else
        fill = new sg_퍇(sg_퍇.ama.븹);
    }

    void sg_쿁.adm.빏(out sg_퍇 line, out sg_텘 lineType, out float weight)
    {
      weight = 0.75f;

      if (GetStyleKind() == sg_쿢.빚)
      {
        line = mySeries.GetAutomaticFill();
        lineType = sg_텘.븹;
      }
      else
      {
        line = new sg_퍇(sg_퍇.ama.비);
        lineType = sg_텘.빰;
      }
    }

    void sg_쿁.adm.빏(sg_폡 change) { mySeries.NotifyOwner(change); }

    /// <summary>
    /// An automatic source still in pending state 빏 is copied in that state. Any other automatic
    /// source re-arms the recompute, and a manual source copies its style and size. The format is
    /// copied last in every case.
    /// </summary>
    internal void 비(sg_퉠.aer source)
    {
      if (source.myAuto)
      {
        if (source.myPending == sg_톥.빏)
          ResetToAutomatic();
        else
          븹(true);
      }
      else
      {
        븹(false);
        myStyle = source.myStyle;
        mySize = source.mySize;
      }

      myFormat.빚(source.myFormat);
    }

    internal bool 븹(sg_퉠.aer other)
    {
      // Both sides are refreshed first so that any pending automatic values are resolved before
      // they are compared.
      Refresh();
      other.Refresh();

      bool same = myAuto == other.myAuto;
      // Style and size are compared only when both markers are manual.
      if (same && !myAuto)
        same = myStyle == other.myStyle && mySize == other.mySize;

      if (same)
        same = myFormat.빏(other.myFormat);

      return same;
    }

    internal void 뻈()
    {
      myFormat.뻩();
      븹(true);
      myStyle = MarkerStyle.Diamond;
      // 140 twentieths is 7 points.
      mySize = 140;
    }

    internal void 뺽()
    {
      myFormat.뻈();
      ResetToAutomatic();
    }

    /// <summary>
    /// Sets the format's two flags before the style. The size rule applies even when the style is
    /// Automatic, in which case the next Refresh overwrites it.
    /// </summary>
    internal void 븹(MarkerStyle style)
    {
      myFormat.비(true);
      myFormat.븹(true);
      SetStyle(style, false);

      if (style == MarkerStyle.Dot)
        mySize = 60;
      else
        mySize = 140;
    }

    internal void 븹(bool automatic)
    {
      myAuto = automatic;
      // Turning automatic on queues a recompute, and turning it off clears anything pending.
      myPending = automatic ? sg_톥.비 : sg_톥.븹;
    }

    /// <summary>
    /// Dispatches on each child element name. A "symbol" value that is not recognized calls
    /// reader.뻴() and falls back to Diamond, while "picture" keeps Diamond without that call.
    /// </summary>
    internal void 븹(sg_셆 reader)
    {
      reader.비(() =>
      {
        switch (reader.뾤())
        {
          case "symbol":
            var markerStyle = MarkerStyle.Diamond;
            switch (((sg_뻴)reader).빏())
            {
              case "auto": markerStyle = MarkerStyle.Automatic; break;
              case "circle": markerStyle = MarkerStyle.Circle; break;
              case "dash": markerStyle = MarkerStyle.Dash; break;
              case "diamond": markerStyle = MarkerStyle.Diamond; break;
              case "dot": markerStyle = MarkerStyle.Dot; break;
              case "none": markerStyle = MarkerStyle.None; break;
              case "plus": markerStyle = MarkerStyle.Plus; break;
              case "square": markerStyle = MarkerStyle.Square; break;
              case "star": markerStyle = MarkerStyle.Star; break;
              case "triangle": markerStyle = MarkerStyle.Triangle; break;
              case "x": markerStyle = MarkerStyle.X; break;
              case "picture": break;
              default:
                reader.뻴();
                break;
            }
            SetStyle(markerStyle, false);
            break;

          case "size":
            // The value read is in points, and SetSize stores it ×20, so 5 becomes 100.
            SetSize(reader.븹(2, 72, 5), false);
            break;

          case "spPr":
            myFormat.븹(reader);
            break;

          case "extLst":
            ((sg_뻴)reader).뽭();
            break;

          default:
            ((sg_뻴)reader).뻩();
            break;
        }
      });
    }

    internal void 븹(sg_셑 writer, bool always)
    {
      RefreshFormat();

      // An automatic marker is still written when always is set or when its format has something
      // to write.
      bool writeSymbol = always || !myAuto;
      bool writeFormat = myFormat.빏(false);

      if (writeSymbol | writeFormat)
      {
        writer.빚("c", "marker");

        bool visible = myStyle != MarkerStyle.None;

        if (writeSymbol)
        {
          string symbol;
          if (myAuto)
          {
            symbol = "auto";
          }
          else
          {
            switch (myStyle)
            {
              case MarkerStyle.None: symbol = "none"; break;
              case MarkerStyle.Square: symbol = "square"; break;
              case MarkerStyle.Diamond: symbol = "diamond"; break;
              case MarkerStyle.Triangle: symbol = "triangle"; break;
              case MarkerStyle.X: symbol = "x"; break;
              case MarkerStyle.Star: symbol = "star"; break;
              case MarkerStyle.Dot: symbol = "dot"; break;
              case MarkerStyle.Dash: symbol = "dash"; break;
              case MarkerStyle.Plus: symbol = "plus"; break;
              default: symbol = "circle"; break;
            }
          }

          writer.븹("c", "symbol", symbol);

          // Only manual, visible markers get a size. GetPointSize truncates, so 150 twentieths is
          // written as 7.
          if (!myAuto & visible)
            writer.빥("c", "size", GetPointSize());
        }

        if (writeFormat && visible)
          myFormat.븹(writer, false);

        writer.븹();
      }
    }

    /// <summary>
    /// The 8 passed first matches the two int colors the writer puts before the style field. Flag
    /// bit 1 means automatic, 16 means no fill and 32 means no line.
    /// </summary>
    internal void 비(sg_쎂 reader)
    {
      reader.뺜(8);

      myStyle = (MarkerStyle)((sg_썷)reader).빰();

      ushort flags = ((sg_썷)reader).빰();

      myAuto = (flags & 1) != 0;
      bool noFill = (flags & 16) != 0;
      bool noLine = (flags & 32) != 0;

      // An automatic marker reads no colors; it passes 4 to the reader in their place and enters
      // pending state 빏.
      if (myAuto)
      {
        myPending = sg_톥.빏;
        myFormat.뻈();
        reader.뺜(4);
      }
      else
      {
        myPending = sg_톥.븹;
        myFormat.비(false);
        myFormat.븹(false);

        var lineColor = ((sg_썷)reader).빻();
        var fillColor = ((sg_썷)reader).빻();

        var lineType = noLine ? sg_텘.빰 : sg_텘.븹;
        var fillType = noFill ? sg_톻.븹 : sg_톻.비;

        ((sg_팼.aea)myFormat).븹(lineColor, lineType, sg_텣.븹);
        myFormat.븹(fillColor, fillType);
      }

      // Size is read last in both branches, in twentieths.
      mySize = (short)((sg_썷)reader).빥();
    }

    /// <summary>
    /// Starts from WindowText colors and index 77, which the format may replace through the ref
    /// parameters. The no-line state comes from the resulting line type 빰.
    /// </summary>
    internal void 븹(sg_쎂 writer)
    {
      RefreshFormat();

      var lineColor = SpreadsheetGear.SystemColors.WindowText;
      var fillColor = SpreadsheetGear.SystemColors.WindowText;
      int lineIndex = 77;
      int fillIndex = 77;
      sg_텘 lineType = sg_텘.븹;
      sg_텣 lineStyle = sg_텣.븹;
      myFormat.븹(ref lineColor, ref lineIndex, ref lineType, ref lineStyle);
      bool noFill;
      myFormat.븹(ref fillColor, ref fillIndex, out noFill);
      bool noLine = lineType == sg_텘.빰;
      int num1 = lineColor.ToArgb();
      int num2 = fillColor.ToArgb();

      writer.비(sg_쎂.qg.젛);
      writer.빰(num1);
      writer.빰(num2);
      ((sg_썷)writer).빚((int)myStyle);

      ushort flags = 0;

      if (noFill)
        flags = (ushort)(flags | 16);

      if (noLine)
        flags = (ushort)(flags | 32);
      ((sg_썷)writer).빚((int)flags);

      ((sg_썷)writer).빚(lineIndex);
      ((sg_썷)writer).빚(fillIndex);
      writer.빰((int)mySize);
      writer.빏();
    }

    //
    // Private
    //

    sg_쿢 GetStyleKind() { return mySeries.뻞(); }

    ushort GetColorIndex() { return mySeries.GetColorIndex(); }

    /// <summary>
    /// When the series format's 뼫() returns true, the result is 140. Otherwise it is ((int)(value ×
    /// 2) + 3) × 20, so 2.25 gives 7 × 20 = 140 and 0.75 gives 4 × 20 = 80.
    /// </summary>
    short GetAutomaticSize()
    {
      short result;
      sg_쿁 format = GetSeriesFormat();
      if (format.뼫())
        result = 140;
      else
        result = (short)(((int)(format.뻴() * 2) + 3) * 20);
      return result;
    }

    /// <summary>
    /// Kind 빚 cycles through the sg_퉕.fvx table by color index, so index 12 with a table of 9 picks
    /// entry 3. Every other kind gets Diamond.
    /// </summary>
    MarkerStyle GetAutomaticStyle()
    {
      if (GetStyleKind() == sg_쿢.빚)
      {
        int count = sg_퉕.fvx.Length;
        return sg_퉕.fvx[GetColorIndex() % count];
      }
      else
        return MarkerStyle.Diamond;
    }

    sg_쾶 GetDrawing() { return mySeries.GetDrawing(); }

    sg_쿁 GetSeriesFormat() { return mySeries.뻈(); }

    int GetPointSize() { return mySize / 20; }

    void ResetToAutomatic()
    {
      myAuto = true;
      myPending = sg_톥.빏;
    }

    /// <summary>
    /// Resolves the automatic style before clearing automatic, so the marker keeps the shape it
    /// showed. The size is stored ×20 as a short.
    /// </summary>
    void SetSize(int size, bool userSet)
    {
      if (myAuto)
        myStyle = GetAutomaticStyle();

      븹(false);
      mySize = (short)(size * 20);
    }

    void SetStyle(MarkerStyle style, bool resize)
    {
      // Automatic only re-arms the recompute and leaves the stored style and size for Refresh to
      // replace.
      if (style == MarkerStyle.Automatic)
      {
        븹(true);
        return;
      }

      // When an automatic marker is given a style from the public setter, it first takes the
      // derived size so that its apparent size does not jump.
      if (myAuto & resize)
        mySize = GetAutomaticSize();

      븹(false);
      myStyle = style;
    }

    internal void 빚()
    {
      myFormat.븹(sg_큅.비 | sg_큅.빏);
      빏();
    }

    internal void 빏()
    {
      // Only re-arms a marker that is automatic with nothing pending, so a pending 빏 from a binary
      // load survives.
      if (myAuto && myPending == sg_톥.븹)
        myPending = sg_톥.비;
    }

    void Refresh()
    {
      // The drawing is synchronized first so that the kind and series format used below are
      // current.
      mySeries.SyncDrawing();

      if (myPending != sg_톥.븹)
      {
        switch (myPending)
        {
          case sg_톥.비:
            myStyle = GetAutomaticStyle();
            mySize = GetAutomaticSize();
            break;

          // A marker loaded as automatic gets resolved values once, with size 100 (5 points) when
          // the series format's 뼠() is true, and then becomes manual.
          case sg_톥.빏:
            myStyle = GetAutomaticStyle();

            if (GetSeriesFormat().뼠())
              mySize = 100;
            else
              mySize = GetAutomaticSize();

            myAuto = false;
            break;
        }

        myPending = sg_톥.븹;
      }
    }

    void RefreshFormat()
    {
      Refresh();
      myFormat.뺜();
    }

    internal aer(sg_퉠 series)
    {
      mySeries = series;
      // The marker's format is bound to the marker, so its automatic color, fill and line queries
      // use the marker's own answers.
      myFormat = new sg_쿁(this);
    }
  }
#endregion

#region class sg_퉠.aet
  /// <summary>
  /// Explosion percent is stored as ushort, and 비() reports whether it is positive.
  /// </summary>
  internal class aet
  {
    ushort myPercent;

    internal int 빏() { return myPercent; }
    internal void 븹(int percent) { myPercent = (ushort)percent; }

    internal bool 비() { return myPercent > 0; }

    internal void 비(sg_퉠.aet source)
    {
      myPercent = source.myPercent;
    }

    internal bool 븹(sg_퉠.aet other)
    {
      return myPercent == other.myPercent;
    }

    internal void 븹()
    {
      myPercent = 0;
    }

    internal void 븹(sg_셆 reader)
    {
      븹(reader.뺧());
    }

    internal void 븹(sg_셑 writer, bool always)
    {
      // XML output omits a zero explosion unless always is set.
      if (always || 빏() != 0)
        writer.빏("c", "explosion", 빏());
    }

    internal void 비(sg_쎂 reader)
    {
      myPercent = (ushort)((sg_썷)reader).빰();
    }

    internal void 븹(sg_쎂 writer)
    {
      writer.비(sg_쎂.qg.졒);
      ((sg_썷)writer).빚((int)myPercent);
      writer.빏();
    }
  }
#endregion

#region class sg_퉠.aeu
  internal class aeu
  {
    /// <summary>
    /// Bit flags; 빏 holds bubble 3D and 비 holds smoothing.
    /// </summary>
    sg_툈 myFlags;

    // 3D Bubbles

    internal bool 빏() { return (myFlags & sg_툈.빏) != 0; }

    internal void 비(bool value)
    {
      if (value)
        myFlags |= sg_툈.빏;
      else
        myFlags &= ~sg_툈.빏;
    }

    // Smooth

    internal bool 비() { return (myFlags & sg_툈.비) != 0; }

    internal void 븹(bool value)
    {
      if (value)
        myFlags |= sg_툈.비;
      else
        myFlags &= ~sg_툈.비;
    }

    internal void 비(sg_퉠.aeu source)
    {
      myFlags = source.myFlags;
    }

    internal bool 븹(sg_퉠.aeu other)
    {
      return (myFlags == other.myFlags);
    }

    internal void 븹()
    {
      myFlags = sg_툈.븹;
    }

    internal void 비(sg_셆 reader)
    {
      비(reader.뺽());
    }

    internal void 비(sg_셑 writer)
    {
      // bubble3D is written only when set, while smooth is always written with its value.
      if (빏())
        writer.비("c", "bubble3D", true);
    }

    internal void 븹(sg_셆 reader)
    {
      븹(reader.뺽());
    }

    internal void 븹(sg_셑 writer)
    {
      writer.비("c", "smooth", 비());
    }

    internal void 비(sg_쎂 reader)
    {
      myFlags = (sg_툈)((sg_썷)reader).빰();
    }

    internal void 븹(sg_쎂 writer)
    {
      // No binary record is written when every flag is clear.
      if (myFlags != 0)
      {
        writer.비(sg_쎂.qg.죀);
        ((sg_썷)writer).빚((int)myFlags);
        writer.빏();
      }
    }
  }
#endregion
}
