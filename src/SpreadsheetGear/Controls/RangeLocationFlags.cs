using System;

namespace SpreadsheetGear.Controls
{
	/// <summary>
	/// Specifies which part of the view a location refers to.
	/// </summary>
	[Flags]
	public enum RangeLocationFlags
	{
		/// <summary>
		/// No flags.
		/// </summary>
		None = 0,

		/// <summary>
		/// Uses Pane1.
		/// </summary>
		Pane1 = 0,

		/// <summary>
		/// Uses Pane2.
		/// </summary>
		Pane2 = 1,

		/// <summary>
		/// Uses Pane3.
		/// </summary>
		Pane3 = 2,

		/// <summary>
		/// Uses Pane4.
		/// </summary>
		Pane4 = 3,

		/// <summary>
		/// Includes headers.
		/// </summary>
		Headers = 4,

		/// <summary>
		/// Includes outlines.
		/// </summary>
		Outlines = 8,
	}
}
