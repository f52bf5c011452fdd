/// <summary>
/// Presents one color, taken from an IColorTarget, as an IColorFormat. Reads call target.GetColor
/// and resolve the result against the context's workbook, so scheme and theme colors come back as
/// concrete values. Writes copy the current color into a ThemeColor.ColorBuilder, let a small
/// setter object change one part of it, then build the result and store it through target.SetColor.
/// Each property first calls the context's CheckRead or CheckWrite. FillColorTarget is the target
/// for fill fore and back colors: it reads from the first shape and writes to every fill.
/// </summary>
internal class ShapeColorFormat : IColorFormatInternal, SpreadsheetGear.Shapes.IColorFormat {
    /// <summary>
    /// Supplies the workbook used to resolve colors, and the read and write checks.
    /// </summary>
    private readonly IShapePropertySource context;
    private readonly IColorTarget target;
    [System.Runtime.CompilerServices.SpecialName]
    private Workbook GetColorContext() {
      return this.context.GetWorkbook();
    }
    SpreadsheetGear.Color SpreadsheetGear.Shapes.IColorFormat.RGB {
      get {
        this.CheckRead();
        // The color is resolved through the workbook, so a scheme color yields its RGB in the
        // current theme rather than the stored reference.
        return this.target.GetColor().GetColor(this.GetColorContext());
      }
      set {
        // The value is captured before CheckWrite, but nothing is written until ModifyColor runs,
        // so a failed check leaves the color unchanged.
        ShapeColorFormat.RgbSetter local = new ShapeColorFormat.RgbSetter();
        local.rgbValue = value;
        this.CheckWrite();
        this.ModifyColor(new RefAction<ThemeColor.ColorBuilder>(local.Apply));
      }
    }
    bool SpreadsheetGear.Shapes.IColorFormat.RGBDefined {
      get {
        this.CheckRead();
        // Reports the same thing as SchemeColorDefined: whether every targeted fill or stop holds
        // an equal color.
        return this.target.IsColorDefined();
      }
    }
    int SpreadsheetGear.Shapes.IColorFormat.SchemeColor {
      get {
        this.CheckRead();
        return this.target.GetColor().GetColorIndex(this.GetColorContext());
      }
      set {
        ShapeColorFormat.SchemeColorSetter local = new ShapeColorFormat.SchemeColorSetter();
        local.schemeColorIndex = value;
        this.CheckWrite();
        this.ModifyColor(new RefAction<ThemeColor.ColorBuilder>(local.Apply));
      }
    }
    bool SpreadsheetGear.Shapes.IColorFormat.SchemeColorDefined {
      get {
        this.CheckRead();
        return this.target.IsColorDefined();
      }
    }
    SpreadsheetGear.Themes.ColorSchemeIndex SpreadsheetGear.Shapes.IColorFormat.ThemeColor {
      get {
        this.CheckRead();
        ThemeColor local = this.target.GetColor();
        // Only scheme-kind colors report a theme index; RGB and other kinds give
        // ColorSchemeIndex.None.
        if (local.Kind == ThemeColor.ColorKind.Scheme) {
          return local.ColorSchemeIndex;
        }
        return SpreadsheetGear.Themes.ColorSchemeIndex.None;
      }
      set {
        ShapeColorFormat.ThemeColorSetter local = new ShapeColorFormat.ThemeColorSetter();
        local.themeColorIndex = value;
        this.CheckWrite();
        this.ModifyColor(new RefAction<ThemeColor.ColorBuilder>(local.Apply));
      }
    }

    public double TintAndShade {
      get {
        this.CheckRead();
        return this.target.GetColor().Tint;
      }
      set {
        ShapeColorFormat.TintAndShadeSetter local = new ShapeColorFormat.TintAndShadeSetter();
        local.tintAndShade = value;
        this.CheckWrite();
        // The range is inclusive, so -1.0 and 1.0 are accepted; a value such as 1.5 throws before
        // ModifyColor runs, and the stored color stays as it was.
        if (local.tintAndShade >= -1.0 && local.tintAndShade <= 1.0) {
          this.ModifyColor(new RefAction<ThemeColor.ColorBuilder>(local.Apply));
          return;
        }
        else {
          throw new System.ArgumentOutOfRangeException("TintAndShade must be between -1.0 and 1.0.");
        }
      }
    }
    internal ShapeColorFormat(IShapePropertySource context, IColorTarget target) {
      this.target = target;
      this.context = context;
    }
    /// <summary>
    /// Starting from the current color keeps every part the setter does not touch; for example,
    /// setting Tint keeps the base RGB or scheme color. The builder is passed by ref so that a
    /// setter such as ColorValueSetter can replace it entirely.
    /// </summary>
    private void ModifyColor(RefAction<ThemeColor.ColorBuilder> action) {
      ThemeColor.ColorBuilder local = ThemeColor.ColorBuilder.From(this.target.GetColor());
      action.Invoke(ref local);
      this.target.SetColor(local.Build());
    }
    private void CheckRead() {
      this.context.CheckRead();
    }
    private void CheckWrite() {
      this.context.CheckWrite();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ThemeColor GetColorValue() {
      return this.target.GetColor();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetColorValue(ThemeColor colorValue) {
      ShapeColorFormat.ColorValueSetter local = new ShapeColorFormat.ColorValueSetter();
      local.colorValue = colorValue;
      this.CheckWrite();
      // Uses the ModifyColor path, but the setter swaps in the whole new color.
      this.ModifyColor(new RefAction<ThemeColor.ColorBuilder>(local.Apply));
    }

    private sealed class SchemeColorSetter {
      public int schemeColorIndex;

      public SchemeColorSetter() {
      }

      internal void Apply(ref ThemeColor.ColorBuilder builder) {
        // Accepts 0 to 65 inclusive. The throw happens inside ModifyColor before SetColor is
        // called, so an invalid index leaves the target untouched.
        if (this.schemeColorIndex < 0 || this.schemeColorIndex > 65) {
          throw new System.IndexOutOfRangeException("Invalid SchemeColor.");
        }
        builder.SetLegacyIndex(this.schemeColorIndex);
      }
    }

    private sealed class ThemeColorSetter {
      public SpreadsheetGear.Themes.ColorSchemeIndex themeColorIndex;

      public ThemeColorSetter() {
      }

      internal void Apply(ref ThemeColor.ColorBuilder builder) {
        // Switches the builder to a scheme reference.
        builder.SetSchemeColor(this.themeColorIndex);
      }
    }

    private sealed class TintAndShadeSetter {
      public double tintAndShade;

      public TintAndShadeSetter() {
      }

      internal void Apply(ref ThemeColor.ColorBuilder builder) {
        // Sets only the tint, which the TintAndShade setter has already checked against the range
        // -1 to 1.
        builder.Tint = this.tintAndShade;
      }
    }

    private sealed class ColorValueSetter {
      public ThemeColor colorValue;

      public ColorValueSetter() {
      }

      internal void Apply(ref ThemeColor.ColorBuilder builder) {
        // Replaces the builder outright, so nothing from the previous color survives.
        builder = ThemeColor.ColorBuilder.From(this.colorValue);
      }
    }

    private sealed class RgbSetter {
      public SpreadsheetGear.Color rgbValue;

      public RgbSetter() {
      }

      internal void Apply(ref ThemeColor.ColorBuilder builder) {
        // Sets an explicit RGB value on the builder.
        builder.SetColor(this.rgbValue);
      }
    }
  }

/// <summary>
/// The color that a ShapeColorFormat reads and writes: a fill's fore or back color or a gradient
/// stop; IsColorDefined tells whether it is the same on every selected shape.
/// </summary>
internal interface IColorTarget {
    ThemeColor GetColor();
    void SetColor(ThemeColor color);
    bool IsColorDefined();
  }

/// <summary>The whole color behind a color format, for copying it from one format to another.</summary>
internal interface IColorFormatInternal {
    ThemeColor GetColorValue();
    void SetColorValue(ThemeColor colorValue);
  }

/// <summary>
/// The fore or back color (isBack) of the fill, or of the line fill (isLine), of the shapes in the
/// context: read from the first shape, written to all.
/// </summary>
internal sealed class FillColorTarget : IColorTarget {
    private readonly IShapePropertySource context;
    private readonly bool isLine;
    private readonly bool isBack;
    internal FillColorTarget(IShapePropertySource context, bool isLine, bool isBack) {
      this.context = context;
      this.isLine = isLine;
      this.isBack = isBack;
    }
    private ThemeColor GetColor(ShapeFill fill) {
      // Selects the back or fore color of one fill, according to isBack.
      return this.isBack ? fill.GetBackColor() : fill.GetForeColor();
    }
    public ThemeColor GetColor() {
      // Reads only the first shape's fill.
      return this.GetColor(this.context[0].GetFill(this.isLine));
    }
    public void SetColor(ThemeColor color) {
      // Writes the same color into every fill in the context, setting each fill's back or fore
      // color according to isBack.
      ShapeProperty.ShapePropertyList.ForEachFill(this.context, this.isLine, fill => {
        if (this.isBack) {
          fill.SetBackColor(color);
        }
        else {
          fill.SetForeColor(color);
        }
      });
    }
    public bool IsColorDefined() {
      ThemeColor color = this.GetColor();
      // Compares the first shape's color with each fill's color using object.Equals; for example,
      // one red shape and one blue shape give false.
      return ShapeProperty.ShapePropertyList.AllFills(this.context, this.isLine, fill => object.Equals(color, this.GetColor(fill)));
    }
  }
