using System;

/// <summary>
/// The members of the culture that text criteria (lookups, filters, counting functions) use.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>
	/// Options of a text criterion match, worked out once for a criterion and passed to each
	/// comparison.
	/// </summary>
	[Flags]
	internal enum ArgFlags
	{
		/// <summary>
		/// The text must equal the criterion whole, character by character, as a strict "=" test asks:
		/// '*' and '?' are plain characters.
		/// </summary>
		ExactMatch = 1,
	}
}
