/// <summary>
/// Sheet visibility states numbered 0 to 3, with Visible as the zero default.
/// </summary>
internal enum SheetVisibility : int {
   Visible,
   Hidden,
   VeryHidden,
   Inherited
}
