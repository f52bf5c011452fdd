/// <summary>
/// Messages of the culture that a range's row and column members throw.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>
	/// Message of the error thrown when Hidden is read on a range that is neither entire rows nor
	/// entire columns.
	/// </summary>
	internal string RangeNotEntireRowsOrColumns
	{
		get { return "The range must be entire rows or entire columns."; }
	}
}
