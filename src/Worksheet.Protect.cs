internal partial class Worksheet
{
	/// <summary>
	/// Protects the sheet's contents, with the password when one is given. A password
	/// that does not match the one already set throws; nothing changes and no notice is raised when the sheet
	/// is already protected with the same password.
	/// </summary>
	public void Protect(string password)
	{
		getProtection().Update(password, SheetProtectionFlags.ProtectContents, SheetProtectionFlags.ProtectContents, true, true);
	}
}
