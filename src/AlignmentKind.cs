/// <summary>
/// Horizontal alignment values; Left and Start both equal 1, so they compare equal and cannot be
/// told apart at run time.
/// </summary>
internal enum AlignmentKind : int {
   None = 0,
   Left = 1,
   Start = 1,
   Center = 2,
   Right = 3
}
