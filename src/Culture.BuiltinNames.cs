/// <summary>
/// The built-in defined names the page setup and the autofilter look up.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>
	/// Name of the built-in defined name that holds a sheet's print area.
	/// </summary>
	internal string ezl
	{
		get { return "Print_Area"; }
	}

	/// <summary>
	/// Name of the built-in defined name that holds a sheet's print titles.
	/// </summary>
	internal string ezm
	{
		get { return "Print_Titles"; }
	}

	/// <summary>
	/// Name of the built-in hidden defined name that holds a sheet's autofilter range.
	/// </summary>
	internal string ezn
	{
		get { return "_FilterDatabase"; }
	}
}
