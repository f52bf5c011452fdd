/*
 * Per-channel helpers for the color accumulator: the sRGB transfer curve in both directions, lazy
 * switching between its RGB and HSL forms, and clamped multiply and add used by the transform
 * methods.
 */
using System;

internal partial class ThemeColor
{
    internal partial struct ColorAccumulator
    {
        // Linear to sRGB.
        internal static double UnGamma(double c)
        {
            // Values at or below 0.0031308 take the linear segment. Above it the power curve
            // applies, so 0.5 encodes to 1.055 * 0.5^(1/2.4) - 0.055, about 0.735.
            return c > .0031308 ? (1.055 * Math.Pow(c, 1.0 / 2.4) - .055) : c * 12.92;
        }
        internal static double OneMinus(double value)
        {
            return 1d - value;
        }
        // sRGB to linear.
        internal static double Gamma(double c)
        {
            return c > .04045 ? Math.Pow((c + .055) * (1 / 1.055), 2.4) : c * (1 / 12.92);
        }

        internal void EnsureRgb()
        {
            if (!_isRgb)
            {
                _rgb = _hsl.ToRgb();
                _isRgb = true;
            }
        }
        internal void EnsureHsl()
        {
            // Converts only when RGB is current, so a run of HSL transforms converts once.
            // Converting back happens only when an RGB transform follows.
            if (_isRgb)
            {
                _hsl = _rgb.ToHsl();
                _isRgb = false;
            }
        }
        private static double MultiplyClamped(double value, double factor)
        {
            value *= factor;
            // Only the upper bound is enforced: 0.5 times 3 gives 1.
            return value <= 1d ? value : 1d;
        }
        private static double AddClamped(double value, double offset)
        {
            value += offset;
            // Keeps the sum in 0..1: 0.8 plus 0.3 gives 1, and 0.2 minus 0.5 gives 0.
            if (value >= 0d)
                return value <= 1d ? value : 1d;
            return 0d;
        }
    }
}
