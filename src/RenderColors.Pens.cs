/// <summary>
/// Pen comparison and text-run helpers (V0 DrawingUtil); a separate part of RenderColors because RenderColors.cs
/// is on no start list.
/// </summary>
internal partial class RenderColors
{
	/// <summary>
	/// Whether two pens draw alike: the same object, or both non-null and equal by
	/// RenderPen.EqualsReference. Two nulls are equal. BorderRun joins chart line runs whose pens match.
	/// </summary>
	internal static bool PensEqual(RenderPen first, RenderPen second)
	{
		return ReferenceEquals(first, second) || (first != null && second != null && first.EqualsReference(second));
	}
	/// <summary>
	/// The text and runs of a text frame's first text body (V0 DrawingUtil.GetTextRuns). The frame
	/// must be the shape-range frame ShapeTextFrame; any other frame makes the cast null.
	/// </summary>
	internal static void GetTextRuns(SpreadsheetGear.Shapes.ITextFrame textFrame, out EscapedNameBuffer text, out EscapedNameBuffer.NameEntry[] runs)
	{
		((ShapeTextFrame)textFrame).GetTextBody(0).GetRichText(out text, out runs);
	}

	/// <summary>
	/// If the first run starts after 0, a run in the given format is put in front at 0 so that every
	/// character has a format (V0 DrawingUtil.PrependDefaultRun). Null or empty runs stay as they are.
	/// </summary>
	internal static void PrependDefaultRun(ref EscapedNameBuffer.NameEntry[] runs, FontRecord format)
	{
		if (runs == null)
			return;
		int count = runs.Length;
		if (count <= 0 || runs[0].GetPosition() <= 0)
			return;
		EscapedNameBuffer.NameEntry[] expanded = new EscapedNameBuffer.NameEntry[count + 1];
		System.Array.Copy(runs, 0, expanded, 1, count);
		expanded[0] = new EscapedNameBuffer.NameEntry(0, format);
		runs = expanded;
	}
}
