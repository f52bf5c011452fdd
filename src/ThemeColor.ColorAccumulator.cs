internal partial class ThemeColor
{
    internal partial struct ColorAccumulator
    {
        #region private
        private bool _isRgb; // true : RGB components are current; false : HSL components are current
        /// <summary>
        /// Alpha stays outside both color forms, so switching between RGB and HSL never touches it.
        /// </summary>
        private double _alpha;
        private HslColor _hsl;
        private RgbColor _rgb;
        #endregion
        #region Internal
        /// <summary>
        /// Every Set* entry point resets alpha to 1, so it must be called before any alpha
        /// transform is applied.
        /// </summary>
        internal void SetRgb(double red, double green, double blue)
        {
            _isRgb = true;
            _rgb.Red = red;
            _rgb.Green = green;
            _rgb.Blue = blue;
            _alpha = 1d;
        }
        internal void SetHsl(double hue, double saturation, double luminance)
        {
            _isRgb = false;
            _hsl.Hue = hue;
            _hsl.Saturation = saturation;
            _hsl.Luminance = luminance;
            _alpha = 1d;
        }
        internal void SetArgb(int argb)
        {
            _isRgb = true;
            _rgb.SetArgb(argb);
            _alpha = 1d;
        }

        /// <summary>
        /// Builds the result from whichever form is current, so no final conversion is needed.
        /// </summary>
        internal SpreadsheetGear.Color ToColor()
        {
            if (_isRgb)
                return _rgb.ToColor(_alpha);
            return _hsl.ToColor(_alpha);
        }

        internal void SetAlpha(double alpha)
        {
            _alpha = alpha;
        }
        /// <summary>
        /// Alpha transforms share the clamping rules of the color channels: an AlphaMod of 2 on
        /// alpha 0.7 yields 1.
        /// </summary>
        internal void MultiplyAlpha(double factor)
        {
            _alpha = MultiplyClamped(_alpha, factor);
        }
        internal void OffsetAlpha(double offset)
        {
            _alpha = AddClamped(_alpha, offset);
        }

        /// <summary>
        /// Every RGB channel edit first makes RGB current, because a preceding HSL transform may
        /// have left only HSL valid.
        /// </summary>
        internal void SetBlue(double blue)
        {
            EnsureRgb();
            _rgb.Blue = blue;
        }
        internal void MultiplyBlue(double factor)
        {
            EnsureRgb();
            _rgb.Blue = MultiplyClamped(_rgb.Blue, factor);
        }
        internal void OffsetBlue(double offset)
        {
            EnsureRgb();
            _rgb.Blue = AddClamped(_rgb.Blue, offset);
        }

        /// <summary>
        /// Replaces each channel with (min + max) minus itself, which keeps lightness and swaps the
        /// hue to its opposite. For example (0.2, 0.5, 0.9) gives min + max = 1.1 and becomes (0.9,
        /// 0.6, 0.2).
        /// </summary>
        internal void Complement()
        {
            EnsureRgb();
            double min = _rgb.Red;
            double max = min;
            double tmp = _rgb.Green;
            // A value below the current minimum cannot also exceed the maximum, so the else branch
            // is enough.
            if (tmp < min)
                min = tmp;
            else if (tmp > max)
                max = tmp;
            tmp = _rgb.Blue;
            if (tmp < min)
                min = tmp;
            else if (tmp > max)
                max = tmp;
            tmp = min + max;
            _rgb.Red = tmp - _rgb.Red;
            _rgb.Green = tmp - _rgb.Green;
            _rgb.Blue = tmp - _rgb.Blue;
        }
        /// <summary>
        /// Despite its name, this encodes each channel from linear to sRGB through UnGamma, so 0.5
        /// becomes about 0.735.
        /// </summary>
        internal void ApplyGamma()
        {
            EnsureRgb();
            _rgb.Red = UnGamma(_rgb.Red);
            _rgb.Green = UnGamma(_rgb.Green);
            _rgb.Blue = UnGamma(_rgb.Blue);
        }
        internal void ToGray()
        {
            EnsureRgb();
            // Weighted sum of the channels with weights 0.3, 0.59 and 0.11, which add to 1. Pure
            // white therefore stays at 1, and pure red becomes 0.3.
            double gray = _rgb.Red * .3 + _rgb.Green * .59 + _rgb.Blue * .11;
            _rgb.Red = gray;
            _rgb.Green = gray;
            _rgb.Blue = gray;
        }

        internal void SetGreen(double green)
        {
            EnsureRgb();
            _rgb.Green = green;
        }
        internal void MultiplyGreen(double factor)
        {
            EnsureRgb();
            _rgb.Green = MultiplyClamped(_rgb.Green, factor);
        }
        internal void OffsetGreen(double offset)
        {
            EnsureRgb();
            _rgb.Green = AddClamped(_rgb.Green, offset);
        }

        /// <summary>
        /// Hue, saturation and luminance edits switch to HSL first. An RGB transform that follows
        /// will convert back.
        /// </summary>
        internal void SetHue(double hue)
        {
            EnsureHsl();
            _hsl.Hue = hue;
        }
        internal void MultiplyHue(double factor)
        {
            EnsureHsl();
            _hsl.Hue = MultiplyClamped(_hsl.Hue, factor);
        }
        internal void OffsetHue(double offset)
        {
            EnsureHsl();
            _hsl.Hue = AddClamped(_hsl.Hue, offset);
        }

        /// <summary>
        /// Mirrors each channel within 0..1, so 0.2 becomes 0.8.
        /// </summary>
        internal void Invert()
        {
            EnsureRgb();
            _rgb.Red = OneMinus(_rgb.Red);
            _rgb.Green = OneMinus(_rgb.Green);
            _rgb.Blue = OneMinus(_rgb.Blue);
        }
        /// <summary>
        /// Decodes each channel from sRGB to linear through Gamma, the reverse of ApplyGamma.
        /// </summary>
        internal void ApplyInverseGamma()
        {
            EnsureRgb();
            _rgb.Red = Gamma(_rgb.Red);
            _rgb.Green = Gamma(_rgb.Green);
            _rgb.Blue = Gamma(_rgb.Blue);
        }

        internal void SetLuminance(double luminance)
        {
            EnsureHsl();
            _hsl.Luminance = luminance;
        }
        internal void MultiplyLuminance(double factor)
        {
            EnsureHsl();
            _hsl.Luminance = MultiplyClamped(_hsl.Luminance, factor);
        }
        internal void OffsetLuminance(double offset)
        {
            EnsureHsl();
            _hsl.Luminance = AddClamped(_hsl.Luminance, offset);
        }

        internal void SetRed(double red)
        {
            EnsureRgb();
            _rgb.Red = red;
        }
        internal void MultiplyRed(double factor)
        {
            EnsureRgb();
            _rgb.Red = MultiplyClamped(_rgb.Red, factor);
        }
        internal void OffsetRed(double offset)
        {
            EnsureRgb();
            _rgb.Red = AddClamped(_rgb.Red, offset);
        }

        internal void SetSaturation(double saturation)
        {
            EnsureHsl();
            _hsl.Saturation = saturation;
        }
        internal void MultiplySaturation(double factor)
        {
            EnsureHsl();
            _hsl.Saturation = MultiplyClamped(_hsl.Saturation, factor);
        }
        internal void OffsetSaturation(double offset)
        {
            EnsureHsl();
            _hsl.Saturation = AddClamped(_hsl.Saturation, offset);
        }

        /// <summary>
        /// Scales in linear light rather than on the encoded values: each channel is decoded,
        /// multiplied, then re-encoded. A factor of 1 leaves the color as it was, and a factor of 0
        /// gives black.
        /// </summary>
        internal void Shade(double factor)
        {
            EnsureRgb();
            _rgb.Red = UnGamma(Gamma(_rgb.Red) * factor);
            _rgb.Green = UnGamma(Gamma(_rgb.Green) * factor);
            _rgb.Blue = UnGamma(Gamma(_rgb.Blue) * factor);
        }
        /// <summary>
        /// Blends toward white in linear light: linear * factor + (1 - factor). Black with factor
        /// 0.5 becomes 0.5 linear, which re-encodes to about 0.735; factor 1 leaves the color
        /// unchanged.
        /// </summary>
        internal void Tint(double factor)
        {
            EnsureRgb();
            double offset = 1d - factor;
            _rgb.Red = UnGamma(Gamma(_rgb.Red) * factor + offset);
            _rgb.Green = UnGamma(Gamma(_rgb.Green) * factor + offset);
            _rgb.Blue = UnGamma(Gamma(_rgb.Blue) * factor + offset);
        }
        #endregion
    }
}
