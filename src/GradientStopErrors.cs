/// <summary>
/// Throws an InvalidOperationException when gradient stops are used on a shape whose fill is not a
/// gradient.
/// </summary>
internal static class GradientStopErrors {
    internal static System.Exception NotGradientFill() {
      throw new System.InvalidOperationException("Gradient stops can only be accessed on shapes with gradient fill.");
    }
  }
