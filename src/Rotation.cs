/// <summary>
/// Rotates points about a stored center and measures the axis-aligned size of a rectangle after
/// rotation. Rotate and GetRotatedSize read the cached sin and cos, so Set or SetAngle must run
/// first; SetAngle recomputes them only when the new angle in degrees differs from the stored one.
/// </summary>
internal struct Rotation {
    private double angle;
    private double centerX;
    private double centerY;
    private double sin;
    private double cos;
    internal void Set(double angle, double centerX, double centerY) {
        this.centerX = centerX;
        this.centerY = centerY;
        SetAngle(angle);
    }
    internal void SetAngle(double degrees) {
        if (degrees != angle) {
            double a = degrees * (System.Math.PI / 180.0);
            angle = degrees;
            this.sin = System.Math.Sin(a);
            this.cos = System.Math.Cos(a);
        }
    }
    /// <summary>
    /// Subtracts the center and rotates the offset; the result stays relative to the center, which
    /// is not added back.
    /// </summary>
    internal void Rotate(ref double x, ref double y) {
        double a = x - centerX;
        double a2 = y - this.centerY;
        x = this.cos * a - this.sin * a2;
        y = this.sin * a + this.cos * a2;
    }
    /// <summary>
    /// Returns the largest minus the smallest of four values; for example, 1, 3, -2, 2 gives a
    /// minimum of -2 and a maximum of 3, so the result is 5.
    /// </summary>
    private static double Range(double first, double second, double third, double fourth) {
        double a = ((first < second) ? first : second);
        double num = ((first < second) ? second : first);
        if (third < a) {
            a = third;
        } else if (third > num) {
            num = third;
        }
        if (fourth < a) {
            a = fourth;
        } else if (fourth > num) {
            num = fourth;
        }
        return num - a;
    }
    /// <summary>
    /// Widens to double, delegates, then narrows the results back to float.
    /// </summary>
    internal void GetRotatedSize(ref float width, ref float height) {
        double num = width;
        double num2 = height;
        GetRotatedSize(ref num, ref num2);
        width = (float)num;
        height = (float)num2;
    }
    /// <summary>
    /// Each Range argument is one corner of the half-size rectangle after rotation. For example, at
    /// 90 degrees a 4 by 2 box gives x values 1, 1, -1, -1 and y values -2, 2, -2, 2, so the size
    /// becomes 2 by 4.
    /// </summary>
    internal void GetRotatedSize(ref double width, ref double height) {
        double num = width * 0.5;
        double num2 = height * 0.5;
        double num3 = this.sin * num2;
        double num4 = this.cos * num;
        double num5 = this.cos * num2;
        double num6 = this.sin * num;
        width = Range(num3 - num4, num4 + num3, 0.0 - num4 - num3, num4 - num3);
        height = Range(num5 - num6, num6 + num5, 0.0 - num6 - num5, num6 - num5);
    }
}
