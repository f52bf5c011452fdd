namespace SpreadsheetGear.Commands
{
	/// <summary>
	/// The level of support that can be provided
	/// for undo/redo of a given command.
	/// </summary>
	public enum CommandUndoSupport
	{
		/// <summary>
		/// The command can not be undone or redone.
		/// </summary>
		None,

		/// <summary>
		/// The command can be fully undone or redone.
		/// </summary>
		Full,

		/// <summary>
		/// The command can be ignored for undo/redo purposes.
		/// </summary>
		Ignore
	}
}
