/// <summary>
/// Selection modes numbered 0 to 3, with None as the zero default.
/// </summary>
internal enum SelectionMode : int {
   None,
   Single,
   Multiple,
   Extended
}
