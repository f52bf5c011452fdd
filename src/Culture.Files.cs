/// <summary>
/// The members of the culture that the file readers use.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>
	/// Message of the error thrown when the given password does not open an encrypted workbook.
	/// </summary>
	internal string InvalidPasswordMessage
	{
		get { return "The password is not correct."; }
	}
}
