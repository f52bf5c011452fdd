/// <summary>
/// None, Cell and Row take 0 to 2 implicitly while Sheet is set to 4, leaving 3 unused.
/// </summary>
internal enum UpdateScope : int {
   None,
   Cell,
   Row,
   Sheet = 4
}
