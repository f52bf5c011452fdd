/// <summary>
/// Messages of the culture that range addressing and sheet protection throw.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>
	/// Message of the error thrown when a reference text names no range and no defined name.
	/// </summary>
	internal string ezj
	{
		get { return "The reference is not a valid range or defined name."; }
	}

	/// <summary>
	/// Message of the error thrown when a row or column offset from a range leaves the worksheet.
	/// </summary>
	internal string ezk
	{
		get { return "The row or column offset is outside of the worksheet."; }
	}

	/// <summary>
	/// Message of the error thrown when a cell is given a value of no supported type (the readable
	/// build's InvalidValueMessage).
	/// </summary>
	internal string ezi
	{
		get { return "The value is not of a supported type."; }
	}

	/// <summary>
	/// Message of the error thrown when a protected sheet is protected again with another password.
	/// </summary>
	internal string PasswordMismatch
	{
		get { return "The password does not match the password of the protected worksheet."; }
	}

	/// <summary>
	/// Message of the error thrown when a protected sheet is unprotected without its password.
	/// </summary>
	internal string PasswordRequired
	{
		get { return "The correct password is required to unprotect the worksheet."; }
	}
}
