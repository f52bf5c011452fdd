/// <summary>
/// Border weights numbered 0 to 3 in declaration order, with None as the zero default.
/// </summary>
internal enum BorderKind : int {
   None,
   Thin,
   Medium,
   Thick
}
