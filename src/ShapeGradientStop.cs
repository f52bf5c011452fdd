/// <summary>
/// Exposes the gradient stop at one fixed index across the fills (shape or line, per isLine) of the
/// shapes in a context. Reads take the stop from the first shape's fill; writes build a new stop
/// and store it at that index in every fill. Each accessor calls EnsureGradient after its read or
/// write check, so that all fills share a gradient before the stop list is indexed. The class is
/// also the IColorTarget behind its own Color format. Color reads strip transparency and color
/// writes keep the stop's existing transparency, which keeps Color and Transparency independent of
/// each other.
/// </summary>
internal class ShapeGradientStop : SpreadsheetGear.Shapes.IGradientStop, IColorTarget {
    private readonly IShapePropertySource context;
    private readonly bool isLine;
    /// <summary>
    /// Position in each fill's stop list, used directly as the list index in every fill.
    /// </summary>
    private readonly int index;
    internal ShapeGradientStop(IShapePropertySource context, bool isLine, int index) {
      this.context = context;
      this.isLine = isLine;
      this.index = index;
    }
    private bool AllFillsMatch(System.Predicate<ShapeFill> predicate) {
      return ShapeProperty.ShapePropertyList.AllFills(this.context, this.isLine, predicate);
    }
    private void ApplyToFills(System.Action<ShapeFill> action) {
      ShapeProperty.ShapePropertyList.ForEachFill(this.context, this.isLine, action);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private bool IsGradient() {
      return ShapeGradientStops.HasCommonGradient(this.context, this.isLine);
    }
    private void EnsureGradient() {
      ShapeGradientStops.EnsureCommonGradient(this.context, this.isLine);
    }
    private void CheckRead() {
      this.context.CheckRead();
    }
    private void CheckWrite() {
      this.context.CheckWrite();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private ShapeFill.GradientStop GetStop() {
      // Reads the stop from the first shape only.
      return this.context[0].GetFill(this.isLine).GetStops()[this.index];
    }
    [System.Runtime.CompilerServices.SpecialName]
    private void SetStop(ShapeFill.GradientStop stop) {
      ShapeGradientStop.StopWriter local = new ShapeGradientStop.StopWriter();
      local.owner = this;
      local.stop = stop;
      // The same stop value is written at this index in every fill.
      this.ApplyToFills(new System.Action<ShapeFill>(local.Apply));
    }

    public SpreadsheetGear.Shapes.IColorFormat Color {
      get {
        this.CheckRead();
        this.EnsureGradient();
        return new ShapeColorFormat(this.context, this);
      }
    }

    public float Position {
      get {
        this.CheckRead();
        this.EnsureGradient();
        return this.GetStop().GetPosition();
      }
      set {
        this.CheckWrite();
        this.EnsureGradient();
        // Keeps the color and replaces only the position; the stop keeps its index and the other
        // stops are not reordered.
        this.SetStop(new ShapeFill.GradientStop(value, this.GetStop().GetColor()));
      }
    }

    public float Transparency {
      get {
        this.CheckRead();
        this.EnsureGradient();
        return (float)(this.GetStop().GetColor().Transparency);
      }
      set {
        this.CheckWrite();
        this.EnsureGradient();
        ShapeFill.GradientStop local = this.GetStop();
        // Keeps the position and changes only the color's transparency.
        this.SetStop(new ShapeFill.GradientStop(this.GetStop().GetPosition(), local.GetColor().WithTransparency(value)));
      }
    }
    [System.Runtime.CompilerServices.SpecialName]
    ThemeColor IColorTarget.GetColor() {
      this.CheckRead();
      this.EnsureGradient();
      // Transparency is removed so the color format sees only the color itself.
      return this.GetStop().GetColor().WithoutTransparency();
    }
    [System.Runtime.CompilerServices.SpecialName]
    void IColorTarget.SetColor(ThemeColor color) {
      this.CheckWrite();
      this.EnsureGradient();
      ShapeFill.GradientStop local = this.GetStop();
      // The new color is passed through the old color's ApplyTransparency, so the stop's
      // transparency carries over to it; the position is kept.
      this.SetStop(new ShapeFill.GradientStop(this.GetStop().GetPosition(), local.GetColor().ApplyTransparency(color)));
    }
    [System.Runtime.CompilerServices.SpecialName]
    bool IColorTarget.IsColorDefined() {
      ShapeGradientStop.StopColorMatcher local = new ShapeGradientStop.StopColorMatcher();
      local.owner = this;
      // Returns false when there is no common gradient. It does not call EnsureGradient, so asking
      // this question never converts the fills.
      if (!this.IsGradient()) {
        return false;
      }
      // The comparison uses the full stop color including transparency, unlike GetColor, which
      // strips it.
      local.color = this.GetStop().GetColor();
      return this.AllFillsMatch(new System.Predicate<ShapeFill>(local.Matches));
    }

    private sealed class StopWriter {
      public ShapeGradientStop owner;
      public ShapeFill.GradientStop stop;

      public StopWriter() {
      }

      internal void Apply(ShapeFill fill) {
        // Assigns into the list returned by GetStops, changing the fill's stops in place.
        fill.GetStops()[this.owner.index] = this.stop;
      }
    }
    private sealed class StopColorMatcher {
      public ThemeColor color;
      public ShapeGradientStop owner;

      public StopColorMatcher() {
      }

      internal bool Matches(ShapeFill fill) {
        // Compares each fill's stop at this index with the first fill's stop color.
        return this.color.Equals(fill.GetStops()[this.owner.index].GetColor());
      }
    }
  }
