namespace SpreadsheetGear.Commands
{
	/// <summary>
	/// The different types of range state information that can be captured
	/// as part of an undo/redo command.
	/// </summary>
	[System.Flags]
	public enum CommandRangeUndoFlags
	{
		/// <summary>
		/// The undo command does not need to capture any state for the associated range.
		/// </summary>
		None = 0,

		/// <summary>
		/// The undo command needs to capture cell/shape formatting, name and outline.
		/// </summary>
		Formats = 1,

		/// <summary>
		/// The undo command needs to capture cell values and AutoFilters state.
		/// </summary>
		Values = 2,

		/// <summary>
		/// The undo command needs to capture cell hyperlink and shape hyperlink state.
		/// </summary>
		Hyperlinks = 4,

		/// <summary>
		/// The undo command needs to capture merged cell information.
		/// </summary>
		MergeState = 8,

		/// <summary>
		/// The undo command needs to capture row format and size information.
		/// </summary>
		RowInfo = 0x10,

		/// <summary>
		/// The undo command needs to capture column format and size information.
		/// </summary>
		ColumnInfo = 0x20,

		/// <summary>
		/// The undo command needs to capture border formatting.
		/// </summary>
		FormatBorders = 0x40,

		/// <summary>
		/// The undo command needs to capture formula details.
		/// </summary>
		FormulaFixups = 0x80,

		/// <summary>
		/// The undo command needs to capture cell validation state.
		/// </summary>
		Validation = 0x100,
		
		/// <summary>
		/// The undo command needs to capture comment state.
		/// </summary>
		Comments = 0x200,
		
		/// <summary>
		/// The undo command needs to capture conditional formatting state.
		/// </summary>
		FormatConditions = 0x400,

		/// <summary>
		/// The undo command needs to capture autofilter state.
		/// </summary>
		AutoFilters = 0x800
	}
}
