/// <summary>
/// Tests over the property lists of the selected shapes, for the formats' "Defined" properties.
/// </summary>
internal static class ShapePropertyHelper {
    /// <summary>
    /// A single shape returns true without reading the property. Otherwise every shape's value is
    /// compared with the first one's.
    /// </summary>
    internal static bool IsDefined(IShapePropertySource shapes, ShapeProperty.PropertyId property) {
      int count = shapes.Count;
      if (count == 1) {
        return true;
      }
      int first = shapes[0][property].IntValue;
      for (int i = 1; i < count; i++) {
        if (shapes[i][property].IntValue != first) {
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// The flag test is reduced to a bool per shape before comparing, so shapes whose other bits
    /// differ still count as having the same flag.
    /// </summary>
    internal static bool IsDefined(IShapePropertySource shapes, ShapeProperty.PropertyId property, uint mask, uint expected) {
      int count = shapes.Count;
      if (count == 1) {
        return true;
      }
      bool first = shapes[0].HasFlag(property, mask, expected);
      for (int i = 1; i < count; i++) {
        if (shapes[i].HasFlag(property, mask, expected) != first) {
          return false;
        }
      }
      return true;
    }
  }
