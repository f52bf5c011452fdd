/// <summary>
/// Image output formats stored in a single byte and numbered 0 to 2.
/// </summary>
internal enum ImageFormat : byte {
   Png,
   Jpeg,
   Bitmap
}
