/// <summary>
/// Implements IFillFormat for the shapes of an IShapePropertySource, acting on their shape fill or
/// their line fill as isLine selects. Single-value getters read the first shape's ShapeFill. The
/// Defined properties and the Mixed results compare every fill, or every property list, through
/// AllFillsMatch or AllPropertiesMatch. Each setter or gradient method captures its arguments in a
/// small nested object and hands that object's Apply method to ApplyToFills, which runs it on every
/// fill. GradientStyle values are decoded by DecodeGradientStyle into a path kind, alignment, angle
/// and reverse or mirror flags, which are then turned into two stops, three stops or preset stops.
/// Colors are exposed through ShapeColorFormat over a FillColorTarget.
/// </summary>
internal class ShapeFillFormat : IFillFormatInternal, SpreadsheetGear.Shapes.IFillFormat {
    private readonly IShapePropertySource context;
    /// <summary>
    /// Chooses the line fill (true) or the shape fill (false); it is passed to every GetFill,
    /// AllFills and ForEachFill call.
    /// </summary>
    private readonly bool isLine;
    internal ShapeFillFormat(IShapePropertySource context, bool isLine) {
      this.context = context;
      this.isLine = isLine;
    }
    private void CheckRead() {
      this.context.CheckRead();
    }
    private void CheckWrite() {
      this.context.CheckWrite();
    }

    public SpreadsheetGear.Shapes.IColorFormat BackColor {
      get {
        this.CheckRead();
        // A new format is built on each access and holds no copy of the color, so reads and writes
        // through it always reach the fills as they are at that moment.
        return new ShapeColorFormat(this.context, new FillColorTarget(this.context, this.isLine, true));
      }
    }

    public SpreadsheetGear.Shapes.IColorFormat ForeColor {
      get {
        this.CheckRead();
        return new ShapeColorFormat(this.context, new FillColorTarget(this.context, this.isLine, false));
      }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double GetGradientAngle() {
      this.CheckRead();
      // Returns the first shape's fill angle.
      return this.GetFill().GetAngle();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetGradientAngle(double angle) {
      ShapeFillFormat.GradientDegreeSetter local = new ShapeFillFormat.GradientDegreeSetter();
      local.angle = angle;
      this.CheckWrite();
      // The angle is narrowed to float by GradientDegreeSetter before it is stored in each fill.
      this.ApplyToFills(new System.Action<ShapeFill>(local.Apply));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsGradient() {
      // True only when HasCommonGradient finds a gradient shared by all fills. This method does
      // not call CheckRead.
      return ShapeGradientStops.HasCommonGradient(this.context, this.isLine);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetRotateWithShape() {
      this.CheckRead();
      return this.GetFill().RotatesWithShape();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal RelativeInsets GetTileInfo() {
      this.CheckRead();
      return this.GetFill().GetTileRect();
    }

    private void EnsureGradient() {
      // Makes the fills share a gradient before the stops are exposed.
      ShapeGradientStops.EnsureCommonGradient(this.context, this.isLine);
    }

    public SpreadsheetGear.Shapes.GradientColorType GradientColorType {
      get {
        this.CheckRead();
        ShapeFill local = this.GetFill();
        // Returns Mixed when the first fill reports Mixed itself, or when any fill is not equal to
        // the first according to ShapeFill.Equals.
        if ((local.GetColorType() == SpreadsheetGear.Shapes.GradientColorType.Mixed) || !this.AllFillsMatch(new System.Predicate<ShapeFill>(local.Equals))) {
          return SpreadsheetGear.Shapes.GradientColorType.Mixed;
        }
        return local.GetColorType();
      }
    }

    public double GradientDegree {
      get {
        this.CheckRead();
        ShapeFill local = this.GetFill();
        if (local.GetColorType() != SpreadsheetGear.Shapes.GradientColorType.OneColor) {
          throw new System.InvalidOperationException();
        }
        // Maps the back color's tint from the range -1 to 1 onto 0 to 1: a tint of -1 gives 0, 0
        // gives 0.5, and 1 gives 1. This reverses DegreeColorSelector's degree * 2 - 1. Any type
        // other than OneColor throws.
        return (local.GetBackColor().Tint + 1.0) * 0.5;
      }
    }

    public bool GradientDegreeDefined {
      get {
        this.CheckRead();
        // Requires a common OneColor type across the fills and an equal back color in every fill.
        return (this.GradientColorType == SpreadsheetGear.Shapes.GradientColorType.OneColor) && this.BackColor.RGBDefined;
      }
    }

    public SpreadsheetGear.Shapes.IGradientStops GradientStops {
      get {
        this.CheckRead();
        // The gradient is ensured before the stops view is built, so the stop indexes refer to a
        // gradient in every fill.
        this.EnsureGradient();
        return new ShapeGradientStops(this.context, this.isLine);
      }
    }

    public SpreadsheetGear.Shapes.GradientStyle GradientStyle {
      get {
        this.CheckRead();
        ShapeFill local = this.GetFill();
        // A single style is returned only when the first fill's style is not Mixed and every fill
        // equals the first.
        if ((local.GetGradientStyle() != GradientStyleFlags.Mixed) && this.AllFillsMatch(new System.Predicate<ShapeFill>(local.Equals))) {
          GradientStyleFlags local2 = local.GetGradientStyle();
          if ((local2 & GradientStyleFlags.Extended) != ((GradientStyleFlags)0)) {
            // When the Extended flag is set, bit 28 is cleared before the value is cast to
            // GradientStyle.
            return (SpreadsheetGear.Shapes.GradientStyle)((int)local2 & ~(1 << 28));
          }
          return (SpreadsheetGear.Shapes.GradientStyle)local2;
        }
        return SpreadsheetGear.Shapes.GradientStyle.Mixed;
      }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeFill.FlipMode GetFlipMode() {
      this.CheckRead();
      return this.GetFill().GetFlip();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ShapeFill.GradientPathKind GetGradientPath() {
      this.CheckRead();
      return this.GetFill().GetPathKind();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetGradientPath(ShapeFill.GradientPathKind pathKind) {
      ShapeFillFormat.GradientStyleSetter local = new ShapeFillFormat.GradientStyleSetter();
      local.pathKind = pathKind;
      this.CheckWrite();
      this.ApplyToFills(new System.Action<ShapeFill>(local.Apply));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetGradientLayoutDefined() {
      ShapeFillFormat.SameStopMatcher local = new ShapeFillFormat.SameStopMatcher();
      this.CheckRead();
      local.reference = this.GetFill();
      // Defined only when the fills share a common gradient and the first fill is a gradient.
      // Every fill must then match its path kind, alignment and angle; stop colors are not
      // compared.
      if (this.GetIsGradient() && (local.reference.GetKind() == ShapeFill.FillKind.Gradient)) {
        return this.AllFillsMatch(new System.Predicate<ShapeFill>(local.Matches));
      }
      return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ShapeFill.RectAlignment GetGradientAlignment() {
      this.CheckRead();
      return this.GetFill().GetRectAlignment();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetGradientAlignment(ShapeFill.RectAlignment alignment) {
      ShapeFillFormat.GradientVariantSetter local = new ShapeFillFormat.GradientVariantSetter();
      local.alignment = alignment;
      this.CheckWrite();
      this.ApplyToFills(new System.Action<ShapeFill>(local.Apply));
    }

    public double Transparency {
      get {
        this.CheckRead();
        return this.GetFill().GetTransparency();
      }
      set {
        ShapeFillFormat.TransparencySetter local = new ShapeFillFormat.TransparencySetter();
        local.transparency = value;
        this.CheckWrite();
        // Inclusive range from 0.0 to 1.0, checked after CheckWrite but before any fill is
        // changed, so an out-of-range value leaves all fills as they were.
        if (local.transparency >= 0.0 && local.transparency <= 1.0) {
          this.ApplyToFills(new System.Action<ShapeFill>(local.Apply));
          return;
        }
        else {
          throw new System.ArgumentOutOfRangeException("Transparency must be from 0.0 to 1.0.");
        }
      }
    }

    public bool TransparencyDefined {
      get {
        ShapeFillFormat.TransparencyMatcher local = new ShapeFillFormat.TransparencyMatcher();
        this.CheckRead();
        local.transparency = this.GetFill().GetTransparency();
        // Uses exact double equality against the first fill's transparency.
        return this.AllFillsMatch(new System.Predicate<ShapeFill>(local.Matches));
      }
    }

    private SpreadsheetGear.Shapes.FillType GetFillType(ShapeProperty.ShapePropertyList properties) {
      // Legacy fill properties take priority. The FillType property's integer is read as a
      // ShapeFactory.ErrorCode; the five Shade codes map to Gradient, and codes not listed report
      // Solid.
      if (properties.HasLegacyFill()) {
        switch ((ShapeFactory.ErrorCode)properties[ShapeProperty.PropertyId.FillType].IntValue) {
          case ShapeFactory.ErrorCode.Solid: {
            return SpreadsheetGear.Shapes.FillType.Solid;
          }
          case ShapeFactory.ErrorCode.Pattern: {
            return SpreadsheetGear.Shapes.FillType.Patterned;
          }
          case ShapeFactory.ErrorCode.Shade:
          case ShapeFactory.ErrorCode.ShadeCenter:
          case ShapeFactory.ErrorCode.ShadeShape:
          case ShapeFactory.ErrorCode.ShadeScale:
          case ShapeFactory.ErrorCode.ShadeTitle: {
            return SpreadsheetGear.Shapes.FillType.Gradient;
          }
          case ShapeFactory.ErrorCode.Picture: {
            return SpreadsheetGear.Shapes.FillType.Picture;
          }
          case ShapeFactory.ErrorCode.Texture: {
            return SpreadsheetGear.Shapes.FillType.Textured;
          }
          default: {
            return SpreadsheetGear.Shapes.FillType.Solid;
          }
        }
      }
      // Without a legacy fill, the type comes from the kind of the selected fill; Group and any
      // kind not listed report Solid.
      switch (properties.GetFill(this.isLine).GetKind()) {
        case ShapeFill.FillKind.Solid: {
          return SpreadsheetGear.Shapes.FillType.Solid;
        }
        case ShapeFill.FillKind.Picture: {
          return SpreadsheetGear.Shapes.FillType.Picture;
        }
        case ShapeFill.FillKind.Gradient: {
          return SpreadsheetGear.Shapes.FillType.Gradient;
        }
        case ShapeFill.FillKind.Pattern: {
          return SpreadsheetGear.Shapes.FillType.Patterned;
        }
        case ShapeFill.FillKind.Group: {
          return SpreadsheetGear.Shapes.FillType.Solid;
        }
        default: {
          return SpreadsheetGear.Shapes.FillType.Solid;
        }
      }
    }

    public SpreadsheetGear.Shapes.FillType Type {
      get {
        this.CheckRead();
        return this.GetFillType(this.context[0]);
      }
    }
    public bool TypeDefined {
      get {
        ShapeFillFormat.FillTypeMatcher local = new ShapeFillFormat.FillTypeMatcher();
        local.owner = this;
        this.CheckRead();
        // Compares whole property lists rather than fills, because the legacy fill data lives in
        // the properties. The matcher keeps the owner so that GetFillType still sees isLine.
        local.fillType = this.GetFillType(this.context[0]);
        return this.AllPropertiesMatch(new System.Predicate<ShapeProperty.ShapePropertyList>(local.Matches));
      }
    }
    /// <summary>
    /// Splits a GradientStyle into the parts that SetGradient needs; the mirrored flag is returned
    /// so the caller can choose between two and three stops.
    /// </summary>
    private static void DecodeGradientStyle(SpreadsheetGear.Shapes.GradientStyle gradientStyle, out ShapeFill.GradientPathKind pathKind, out ShapeFill.RectAlignment alignment, out float angle, out bool reversed, out bool mirrored) {
      GradientStyleFlags local = (GradientStyleFlags)gradientStyle;
      bool flag = false;
      // FromCenter and FromCorner give a rectangular path; every other direction is linear and
      // marks that an angle must be worked out.
      switch (local & GradientStyleFlags.DirectionMask) {
        case GradientStyleFlags.FromCenter:
        case GradientStyleFlags.FromCorner: {
          pathKind = ShapeFill.GradientPathKind.RECT;
          break;
        }
        default: {
          pathKind = ShapeFill.GradientPathKind.LINEAR;
          flag = true;
          break;
        }
      }
      // A negative value, meaning the sign bit is set, takes defaults: centered, angle 0, neither
      // reversed nor mirrored. pathKind has already been set by this point.
      if ((int)local < 0) {
        alignment = ShapeFill.RectAlignment.CTR;
        angle = 0;
        mirrored = reversed = false;
        return;
      }
      // The alignment is read from the bits in mask 224 (bits 5 to 7) of the style.
      alignment = (ShapeFill.RectAlignment)((int)local & 224);
      mirrored = (local & GradientStyleFlags.Mirrored) != ((GradientStyleFlags)0);
      reversed = (local & GradientStyleFlags.Reversed) != ((GradientStyleFlags)0);
      if (flag) {
        switch (local & GradientStyleFlags.DirectionMask) {
          // Linear directions map to angles: DiagonalDown 135, DiagonalUp 45, Horizontal 90, and
          // any other direction 0.
          case GradientStyleFlags.DiagonalDown: {
            angle = 135;
            break;
          }
          case GradientStyleFlags.DiagonalUp: {
            angle = 45;
            break;
          }
          case GradientStyleFlags.Horizontal: {
            angle = 90;
            break;
          }
          default: {
            angle = 0;
            break;
          }
        }
        if (reversed && (!mirrored)) {
          // Reversing without mirroring turns the direction by 180 degrees; for example,
          // Horizontal reversed gives 270. When the style is mirrored, the reversal is applied
          // through the stop order in ApplyThreeStops instead.
          angle = angle + 180;
        }
        return;
      }
      // Rectangular paths always use angle 0.
      angle = 0;
    }
    private void ApplyGradient(SpreadsheetGear.Shapes.GradientStyle gradientStyle, ValueSelector<ShapeFill, ThemeColor> firstColorSelector, ValueSelector<ShapeFill, ThemeColor> secondColorSelector) {
      ShapeFillFormat.GradientApplier local = new ShapeFillFormat.GradientApplier();
      local.firstColorSelector = firstColorSelector;
      local.secondColorSelector = secondColorSelector;
      bool flag;
      // The reversed flag goes into the applier, but only ApplyThreeStops reads it.
      ShapeFillFormat.DecodeGradientStyle(gradientStyle, out local.pathKind, out local.alignment, out local.angle, out local.reversed, out flag);
      if (flag) {
        // Mirrored styles get three stops, with the first color at both ends; all other styles get
        // two stops.
        this.ApplyToFills(new System.Action<ShapeFill>(local.ApplyThreeStops));
        return;
      }
      this.ApplyToFills(new System.Action<ShapeFill>(local.ApplyTwoStops));
    }

    public void TwoColorGradient(SpreadsheetGear.Shapes.GradientStyle gradientStyle) {
      this.CheckWrite();
      // The delegates are created on first use and cached in static fields. The first stop takes
      // each fill's fore color and the second its back color, because of what the GradientFactory
      // selectors return.
      this.ApplyGradient(gradientStyle, ShapeFillFormat.GradientFactory.backColorSelector ?? (ShapeFillFormat.GradientFactory.backColorSelector = new ValueSelector<ShapeFill, ThemeColor>(ShapeFillFormat.GradientFactory.instance.SelectBackColor)), ShapeFillFormat.GradientFactory.foreColorSelector ?? (ShapeFillFormat.GradientFactory.foreColorSelector = new ValueSelector<ShapeFill, ThemeColor>(ShapeFillFormat.GradientFactory.instance.SelectForeColor)));
    }

    public bool Visible {
      get {
        this.CheckRead();
        return this.GetFill().GetVisible();
      }
      set {
        ShapeFillFormat.VisibleSetter local = new ShapeFillFormat.VisibleSetter();
        local.visible = value;
        this.CheckWrite();
        this.ApplyToFills(new System.Action<ShapeFill>(local.Apply));
      }
    }

    public bool VisibleDefined {
      get {
        ShapeFillFormat.VisibleMatcher local = new ShapeFillFormat.VisibleMatcher();
        this.CheckRead();
        local.visible = this.GetFill().GetVisible();
        // Compares every fill's visibility with the first fill's visibility.
        return this.AllFillsMatch(new System.Predicate<ShapeFill>(local.Matches));
      }
    }
    private ShapeFill GetFill() {
      // Always the first shape's fill in the context.
      return this.context[0].GetFill(this.isLine);
    }
    private bool AllPropertiesMatch(System.Predicate<ShapeProperty.ShapePropertyList> predicate) {
      // Tests the predicate against each shape's whole property list.
      return ShapeProperty.ShapePropertyList.All(this.context, predicate);
    }
    private bool AllFillsMatch(System.Predicate<ShapeFill> predicate) {
      return ShapeProperty.ShapePropertyList.AllFills(this.context, this.isLine, predicate);
    }
    private void ApplyToFills(System.Action<ShapeFill> action) {
      ShapeProperty.ShapePropertyList.ForEachFill(this.context, this.isLine, action);
    }

    public void OneColorGradient(SpreadsheetGear.Shapes.GradientStyle gradientStyle, double degree) {
      ShapeFillFormat.DegreeColorSelector local = new ShapeFillFormat.DegreeColorSelector();
      local.degree = degree;
      this.CheckWrite();
      // The first color is each fill's fore color, and the second is that fore color with its tint
      // set to degree * 2 - 1; for example, a degree of 0.75 gives a tint of 0.5.
      this.ApplyGradient(gradientStyle, ShapeFillFormat.GradientFactory.oneColorSelector ?? (ShapeFillFormat.GradientFactory.oneColorSelector = new ValueSelector<ShapeFill, ThemeColor>(ShapeFillFormat.GradientFactory.instance.SelectOneColor)), new ValueSelector<ShapeFill, ThemeColor>(local.Select));
    }

    public void PresetGradient(SpreadsheetGear.Shapes.GradientStyle gradientStyle, SpreadsheetGear.Shapes.PresetGradientType presetGradientType) {
      ShapeFillFormat.PresetGradientSetter local = new ShapeFillFormat.PresetGradientSetter();
      this.CheckWrite();
      bool flag;
      bool flag2;
      // Here the reversed and mirrored flags are handed to PresetGradients.GetStops rather than
      // being applied as angle or stop order.
      ShapeFillFormat.DecodeGradientStyle(gradientStyle, out local.pathKind, out local.alignment, out local.angle, out flag2, out flag);
      local.stops = PresetGradients.GetStops(presetGradientType, flag2, flag);
      // The stops are computed once, and the same array instance is handed to each fill.
      this.ApplyToFills(new System.Action<ShapeFill>(local.Apply));
    }

    public SpreadsheetGear.Shapes.PresetGradientType PresetGradientType {
      get {
        ShapeFillFormat.PresetTypeMatcher local = new ShapeFillFormat.PresetTypeMatcher();
        this.CheckRead();
        local.presetType = this.GetFill().GetPresetType();
        // Returns Mixed when the first fill reports Mixed or when any fill's preset type differs
        // from it.
        if ((local.presetType != SpreadsheetGear.Shapes.PresetGradientType.Mixed) && this.AllFillsMatch(new System.Predicate<ShapeFill>(local.Matches))) {
          return local.presetType;
        }
        return SpreadsheetGear.Shapes.PresetGradientType.Mixed;
      }
    }

    public void Solid() {
      this.CheckWrite();
      // Converts every fill to a solid fill.
      this.ApplyToFills(ShapeFillFormat.GradientFactory.solidAction ?? (ShapeFillFormat.GradientFactory.solidAction = new System.Action<ShapeFill>(ShapeFillFormat.GradientFactory.instance.ApplySolid)));
    }
    public void SetCustomGradient(ShapeFill.GradientPathKind pathKind, ShapeFill.RectAlignment alignment, double angle, System.Collections.Generic.IEnumerable<ShapeFill.GradientStop> stops) {
      ShapeFillFormat.CustomGradientSetter local = new ShapeFillFormat.CustomGradientSetter();
      local.pathKind = pathKind;
      local.alignment = alignment;
      local.angle = angle;
      local.stops = stops;
      this.CheckWrite();
      // Each fill receives its own List built from stops, so the enumerable is walked once per
      // fill.
      this.ApplyToFills(new System.Action<ShapeFill>(local.Apply));
    }
    public void ClearFill() {
      this.CheckWrite();
      // Turns every fill into no fill.
      this.ApplyToFills(ShapeFillFormat.GradientFactory.clearAction ?? (ShapeFillFormat.GradientFactory.clearAction = new System.Action<ShapeFill>(ShapeFillFormat.GradientFactory.instance.ApplyClear)));
    }
    public void SetPresetStops(SpreadsheetGear.Shapes.PresetGradientType presetGradientType) {
      ShapeFillFormat.PresetStopsSetter local = new ShapeFillFormat.PresetStopsSetter();
      this.CheckWrite();
      // Replaces only the stops and keeps each fill's path, alignment and angle; every fill is
      // given the same array.
      local.stops = PresetGradients.GetStops(presetGradientType);
      this.ApplyToFills(new System.Action<ShapeFill>(local.Apply));
    }

    [System.Serializable]
    private sealed class GradientFactory {
      public static readonly ShapeFillFormat.GradientFactory instance;
      public static ValueSelector<ShapeFill, ThemeColor> backColorSelector;
      public static ValueSelector<ShapeFill, ThemeColor> foreColorSelector;
      public static ValueSelector<ShapeFill, ThemeColor> oneColorSelector;
      public static System.Action<ShapeFill> solidAction;
      public static System.Action<ShapeFill> clearAction;

      static GradientFactory() {
        ShapeFillFormat.GradientFactory.instance = new ShapeFillFormat.GradientFactory();
      }

      public GradientFactory() {
      }

      internal ThemeColor SelectBackColor(ShapeFill fill) {
        // Returns the fore color; TwoColorGradient uses it for the first stop.
        return fill.GetForeColor();
      }

      internal ThemeColor SelectForeColor(ShapeFill fill) {
        // Returns the back color; TwoColorGradient uses it for the second stop.
        return fill.GetBackColor();
      }

      internal ThemeColor SelectOneColor(ShapeFill fill) {
        // Base color for OneColorGradient; the tinted second color is derived from the same fore
        // color.
        return fill.GetForeColor();
      }

      internal void ApplySolid(ShapeFill fill) {
        fill.ConvertToSolid();
      }

      internal void ApplyClear(ShapeFill fill) {
        fill.ConvertToNoFill();
      }
    }
    private sealed class GradientDegreeSetter {
      public double angle;

      public GradientDegreeSetter() {
      }

      internal void Apply(ShapeFill fill) {
        // The double angle is narrowed to float for storage.
        fill.SetAngle((float)(this.angle));
      }
    }
    private sealed class GradientStyleSetter {
      public ShapeFill.GradientPathKind pathKind;

      public GradientStyleSetter() {
      }

      internal void Apply(ShapeFill fill) {
        fill.SetPathKind(this.pathKind);
      }
    }
    private sealed class SameStopMatcher {
      public ShapeFill reference;

      public SameStopMatcher() {
      }

      internal bool Matches(ShapeFill fill) {
        // Matches gradient fills with the same path kind and alignment and exactly the same float
        // angle; stops are ignored.
        return ((fill.GetKind() == ShapeFill.FillKind.Gradient) && (fill.GetPathKind() == this.reference.GetPathKind())) && ((fill.GetRectAlignment() == this.reference.GetRectAlignment()) && (fill.GetAngle() == this.reference.GetAngle()));
      }
    }
    private sealed class GradientVariantSetter {
      public ShapeFill.RectAlignment alignment;

      public GradientVariantSetter() {
      }

      internal void Apply(ShapeFill fill) {
        fill.SetRectAlignment(this.alignment);
      }
    }
    private sealed class TransparencySetter {
      public double transparency;

      public TransparencySetter() {
      }

      internal void Apply(ShapeFill fill) {
        fill.SetTransparency(this.transparency);
      }
    }
    private sealed class TransparencyMatcher {
      public double transparency;

      public TransparencyMatcher() {
      }

      internal bool Matches(ShapeFill fill) {
        return fill.GetTransparency() == this.transparency;
      }
    }
    private sealed class FillTypeMatcher {
      public ShapeFillFormat owner;
      public SpreadsheetGear.Shapes.FillType fillType;

      public FillTypeMatcher() {
      }

      internal bool Matches(ShapeProperty.ShapePropertyList properties) {
        // Goes through the owner so that the legacy property check and isLine are applied exactly
        // as for the first shape.
        return this.owner.GetFillType(properties) == this.fillType;
      }
    }
    private sealed class GradientApplier {
      public ValueSelector<ShapeFill, ThemeColor> firstColorSelector;
      public ValueSelector<ShapeFill, ThemeColor> secondColorSelector;
      public ShapeFill.GradientPathKind pathKind;
      public ShapeFill.RectAlignment alignment;
      public float angle;
      public bool reversed;

      public GradientApplier() {
      }

      internal void ApplyThreeStops(ShapeFill fill) {
        // The selectors run per fill, so each shape builds its gradient from its own colors rather
        // than from the first shape's colors.
        ThemeColor local = this.firstColorSelector(fill);
        ThemeColor local2 = this.secondColorSelector(fill);
        // Stops sit at 0, 0.5 and 1. Colors A and B give A, B, A, or B, A, B when reversed.
        fill.SetGradient(this.pathKind, this.alignment, this.angle, new ShapeFill.GradientStop[] {
            new ShapeFill.GradientStop(0, this.reversed ? local2 : local),
            new ShapeFill.GradientStop(0.5f, this.reversed ? local : local2),
            new ShapeFill.GradientStop(1, this.reversed ? local2 : local)});
      }

      internal void ApplyTwoStops(ShapeFill fill) {
        // Stops sit at 0 and 1, with the first selector's color at the start.
        fill.SetGradient(this.pathKind, this.alignment, this.angle, new ShapeFill.GradientStop[] {
            new ShapeFill.GradientStop(0, this.firstColorSelector(fill)),
            new ShapeFill.GradientStop(1, this.secondColorSelector(fill))});
      }
    }
    private sealed class VisibleSetter {
      public bool visible;

      public VisibleSetter() {
      }

      internal void Apply(ShapeFill fill) {
        fill.SetVisible(this.visible);
      }
    }
    private sealed class VisibleMatcher {
      public bool visible;

      public VisibleMatcher() {
      }

      internal bool Matches(ShapeFill fill) {
        return fill.GetVisible() == this.visible;
      }
    }
    private sealed class DegreeColorSelector {
      public double degree;

      public DegreeColorSelector() {
      }

      internal ThemeColor Select(ShapeFill fill) {
        ThemeColor.ColorBuilder local = ThemeColor.ColorBuilder.From(fill.GetForeColor());
        // Maps a degree from 0 to 1 onto a tint from -1 to 1; for example, 0 gives -1 and 0.5
        // gives 0.
        local.Tint = this.degree * 2 - 1;
        return local.Build();
      }
    }
    private sealed class PresetGradientSetter {
      public ShapeFill.GradientPathKind pathKind;
      public ShapeFill.RectAlignment alignment;
      public float angle;
      public ShapeFill.GradientStop[] stops;

      public PresetGradientSetter() {
      }

      internal void Apply(ShapeFill fill) {
        // Every fill receives the same stops array computed in PresetGradient.
        fill.SetGradient(this.pathKind, this.alignment, this.angle, this.stops);
      }
    }
    private sealed class PresetTypeMatcher {
      public SpreadsheetGear.Shapes.PresetGradientType presetType;

      public PresetTypeMatcher() {
      }

      internal bool Matches(ShapeFill fill) {
        return fill.GetPresetType() == this.presetType;
      }
    }
    private sealed class CustomGradientSetter {
      public ShapeFill.GradientPathKind pathKind;
      public ShapeFill.RectAlignment alignment;
      public double angle;
      public System.Collections.Generic.IEnumerable<ShapeFill.GradientStop> stops;

      public CustomGradientSetter() {
      }

      internal void Apply(ShapeFill fill) {
        // The angle is narrowed to float, and a fresh list is built for each fill so no two fills
        // share one.
        fill.SetGradient(this.pathKind, this.alignment, (float)(this.angle), new System.Collections.Generic.List<ShapeFill.GradientStop>(this.stops));
      }
    }
    private sealed class PresetStopsSetter {
      public ShapeFill.GradientStop[] stops;

      public PresetStopsSetter() {
      }

      internal void Apply(ShapeFill fill) {
        // Replaces the stops while leaving the gradient layout as it is.
        fill.SetGradientStops(this.stops);
      }
    }
  }

/// <summary>The gradient layout and fills that a fill format offers beyond IFillFormat.</summary>
internal interface IFillFormatInternal {
    double GetGradientAngle();
    void SetGradientAngle(double angle);
    bool GetIsGradient();
    ShapeFill.GradientPathKind GetGradientPath();
    void SetGradientPath(ShapeFill.GradientPathKind pathKind);
    bool GetGradientLayoutDefined();
    ShapeFill.RectAlignment GetGradientAlignment();
    void SetGradientAlignment(ShapeFill.RectAlignment alignment);
    void SetCustomGradient(ShapeFill.GradientPathKind pathKind, ShapeFill.RectAlignment alignment, double angle, System.Collections.Generic.IEnumerable<ShapeFill.GradientStop> stops);
    void ClearFill();
    void SetPresetStops(SpreadsheetGear.Shapes.PresetGradientType presetGradientType);
  }
