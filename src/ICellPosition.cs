/// <summary>
/// Exposes a row index and a column index for a cell.
/// </summary>
internal interface ICellPosition {
   [System.Runtime.CompilerServices.SpecialName]
   int GetRow();

   [System.Runtime.CompilerServices.SpecialName]
   int GetColumn();
}
