/*
 * Static helpers, shared by shapes and views, that answer questions about IShape objects: which
 * editing capabilities a shape or selection allows, whether sheet or chart protection locks it,
 * how fill and line formats become render colors, and which auto shapes and form controls are
 * supported. Capability masks come from a per-type table, are narrowed when a shape sits in a
 * chart, and are intersected across a selection and through groups. Many helpers cast IShape to
 * ShapeFactory.ShapeImpl to read internal state such as Obj, ClientChart and Worksheet. Supported
 * auto shapes get their outlines as unit-square polygons, and text orientation maps to and from a
 * rotation code.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class ShapeUtilities : RenderColors
{
	/// <summary>
	/// Linear scan by reference, since == on interface types compares references; a different
	/// object describing the same shape is not found.
	/// </summary>
	internal static bool Contains(IShapes shapes, IShape shape)
	{
		for (int i = 0; i < shapes.Count; i++)
			if (shapes[i] == shape)
				return true;
		return false;
	}

	/// <summary>
	/// Only comment shapes are affected and any other type is ignored; the shape's Note is cast to
	/// IComment and passed to the overload below.
	/// </summary>
	internal static void SetPoppedUp(IShape shape, ShapeFactory.ShapeImpl.GroupState state)
	{
		if (shape.Type == ShapeType.Comment) SetPoppedUp((IComment)((ShapeFactory.ShapeImpl)shape).Note, state);
	}

	/// <summary>
	/// Writes the state onto the comment's own shape, so both overloads end up setting the same
	/// property.
	/// </summary>
	internal static void SetPoppedUp(IComment comment, ShapeFactory.ShapeImpl.GroupState state)
	{
		((ShapeFactory.ShapeImpl)comment.Shape).PoppedUp = state;
	}

	/// <summary>
	/// A transparency of exactly 1 returns fully transparent without reading RGB; any other value
	/// goes through the alpha computation in GetColor(Color, double).
	/// </summary>
	internal static Color GetColor(IColorFormat colorFormat, double transparency)
	{
		return transparency == 1 ? Colors.Transparent : GetColor(colorFormat.RGB, transparency);
	}

	/// <summary>
	/// The fill color is the BackColor paired with the fill's transparency; GetForeColor below uses
	/// ForeColor with that same transparency.
	/// </summary>
	internal static Color GetColor(IFillFormat fillFormat)
	{
		return GetColor(fillFormat.BackColor, fillFormat.Transparency);
	}

	internal static Color GetForeColor(IFillFormat fillFormat)
	{
		return GetColor(fillFormat.ForeColor, fillFormat.Transparency);
	}

	/// <summary>
	/// A shape without an Obj record reports None instead of failing, so HasValueSource is false
	/// for it.
	/// </summary>
	internal static ObjRecord.ValueSourceKind GetValueSourceKind(IShape shape)
	{
		ObjRecord obj = ((ShapeFactory.ShapeImpl)shape).Obj;
		return obj == null ? ObjRecord.ValueSourceKind.None : obj.GetValueSource();
	}

	/// <summary>
	/// With useStandardOutlineIfNone, transparency is ignored and an empty or transparent line
	/// color falls back to WindowText, so the outline always gets a color; otherwise the line's own
	/// transparency applies.
	/// </summary>
	internal static Color GetColor(ILineFormat lineFormat, bool useStandardOutlineIfNone)
	{
		if (useStandardOutlineIfNone)
		{
			Color rgb = lineFormat.ForeColor.RGB;
			return rgb.IsEmptyOrTransparent ? SystemColors.WindowText : rgb;
		}
		else
			return GetColor(lineFormat.ForeColor, lineFormat.Transparency);
	}

	/// <summary>
	/// Alpha is (1 - transparency) * 255, rounded. For 0.25 that is round(191.25) = 191; for 0.5 it
	/// is 127.5, which Math.Round's round-to-even rule makes 128. A transparency of 0 or below
	/// leaves the color untouched, including its own alpha.
	/// </summary>
	internal static Color GetColor(Color rgb, double transparency)
	{
		if (transparency > 0) rgb = Color.FromArgb((int)(Math.Round((1 - transparency) * 255)), rgb);
		return rgb;
	}

	/// <summary>
	/// Capabilities of one shape are the type-table flags, with Resize removed when the shape has a
	/// ClientChart.
	/// </summary>
	private static ShapeFlags GetShapeCaps(IShape shape)
	{
		ShapeFlags caps = GetShapeCaps(shape.Type, shape.FormControlType);
		if ((shape as ShapeFactory.ShapeImpl).ClientChart != null) caps &= ~ShapeFlags.Resize;
		return caps;
	}

	/// <summary>
	/// The capabilities of a selection are the intersection of every shape's flags. The first
	/// shape's flags replace the None seed so that it does not clear everything, and each group
	/// also intersects with its members recursively. A null or empty range gives None. Example: an
	/// AutoShape plus a Chart leaves Resize | Placement | Shadow.
	/// </summary>
	internal static ShapeFlags GetShapeCaps(IShapeRange shapeRange)
	{
		ShapeFlags caps = ShapeFlags.None;
		if (shapeRange != null)
		{
			int count = shapeRange.Count;
			for (int i = 0; i < count; i++)
			{
				IShape shape = shapeRange[i];
				ShapeFlags thisCaps = GetShapeCaps(shape);
				if (i == 0) caps = thisCaps;
				else caps &= thisCaps;
				// Recursing into a group's items means that a group containing a chart loses the
				// flags the chart lacks, leaving Resize | Placement.
				if (shape.Type == ShapeType.Group)
					caps &= GetShapeCaps(shape.GroupItems.Range);
			}
			// With more than one shape, the three text and caption flags are cleared even when
			// every shape has them, while Font and Fill can survive.
			if (count > 1)
			{
				caps &= ~(ShapeFlags.EditCaption | ShapeFlags.TextAlignment | ShapeFlags.EditText);
			}
		}
		return caps;
	}

	/// <summary>
	/// Per-type capability table, with form controls resolved by FormControlType. Unknown shape or
	/// control types get None, and through the intersection above any selection containing one also
	/// gets None.
	/// </summary>
	private static ShapeFlags GetShapeCaps(ShapeType shapeType, FormControlType formControlType)
	{
		switch (shapeType)
		{
			case ShapeType.AutoShape:
				return ShapeFlags.Fill | ShapeFlags.Rotate | ShapeFlags.Line | ShapeFlags.Resize | ShapeFlags.Placement | ShapeFlags.Shadow | ShapeFlags.Adjustments;
			case ShapeType.Chart:
				return ShapeFlags.Resize | ShapeFlags.Placement | ShapeFlags.Shadow;
			// A group's own flags omit Shadow and Adjustments; GetShapeCaps(IShapeRange) narrows
			// them further by the group's members.
			case ShapeType.Group:
				return ShapeFlags.Fill | ShapeFlags.Rotate | ShapeFlags.Line | ShapeFlags.Resize | ShapeFlags.Placement;
			case ShapeType.Line:
				return ShapeFlags.Rotate | ShapeFlags.Line | ShapeFlags.Resize | ShapeFlags.Placement | ShapeFlags.Shadow;
			case ShapeType.Comment:
				return ShapeFlags.Font | ShapeFlags.Fill | ShapeFlags.TextAlignment | ShapeFlags.Line | ShapeFlags.Resize | ShapeFlags.TextMargins | ShapeFlags.Orientation | ShapeFlags.Placement | ShapeFlags.EditText;
			case ShapeType.TextBox:
				return ShapeFlags.Font | ShapeFlags.Fill | ShapeFlags.TextAlignment | ShapeFlags.Line | ShapeFlags.Resize | ShapeFlags.TextMargins | ShapeFlags.Orientation | ShapeFlags.Placement | ShapeFlags.Shadow | ShapeFlags.EditText;
			case ShapeType.Picture:
				return ShapeFlags.Fill | ShapeFlags.Rotate | ShapeFlags.Line | ShapeFlags.Resize | ShapeFlags.Crop | ShapeFlags.Placement | ShapeFlags.Shadow;
			case ShapeType.FormControl:
				switch (formControlType)
				{
					case FormControlType.ButtonControl:
						return ShapeFlags.Font | ShapeFlags.EditCaption | ShapeFlags.TextAlignment | ShapeFlags.Resize | ShapeFlags.Orientation | ShapeFlags.Placement;
					case FormControlType.CheckBox:
						return ShapeFlags.CheckedValue | ShapeFlags.MixedValue | ShapeFlags.CellLink | ShapeFlags.EditCaption | ShapeFlags.Fill | ShapeFlags.Resize;
					case FormControlType.DropDown:
						return ShapeFlags.DropDownLines | ShapeFlags.CellLink | ShapeFlags.InputRange | ShapeFlags.Resize;
					case FormControlType.ListBox:
						return ShapeFlags.CellLink | ShapeFlags.InputRange | ShapeFlags.Resize;
					case FormControlType.OptionButton:
						return ShapeFlags.CheckedValue | ShapeFlags.CellLink | ShapeFlags.EditCaption | ShapeFlags.Fill | ShapeFlags.Resize;
					case FormControlType.Label:
					case FormControlType.GroupBox:
						return ShapeFlags.EditCaption | ShapeFlags.Resize | ShapeFlags.Placement;
					case FormControlType.ScrollBar:
						return ShapeFlags.CellLink | ShapeFlags.ValueRange | ShapeFlags.PageChange | ShapeFlags.Resize;
					case FormControlType.Spinner:
						return ShapeFlags.CellLink | ShapeFlags.ValueRange | ShapeFlags.Resize | ShapeFlags.Placement;
					default:
						return ShapeFlags.None;
				}
			default:
				return ShapeFlags.None;
		}
	}

	/// <summary>
	/// Same reference scan as Contains, but it returns the first matching position, or -1 when
	/// there is no match.
	/// </summary>
	internal static int IndexOf(IShapes shapes, IShape shape)
	{
		int count = shapes.Count;
		for (int i = 0; i < count; i++)
			if (shapes[i] == shape)
				return i;
		return -1;
	}

	/// <summary>
	/// The checks run in order. First, sheet content protection locks a Locked shape unless it is a
	/// chart part. Next, the shape's own chart locks it when ProtectSelection is set. Last, a shape
	/// inside a chart (ClientChart) defers to that chart's selection protection. A chart part on a
	/// protected sheet therefore falls through to the chart checks.
	/// </summary>
	internal static bool IsLockedShape(IShape shape)
	{
		ShapeFactory.ShapeImpl workShape = shape as ShapeFactory.ShapeImpl;
		if (workShape.Worksheet.GetProtectContents())
		{
			if (shape.Locked && !IsPartOfChart(shape)) return true;//Part of a chart can't be locked by sheet protection.
		}
		if (workShape.HasChart && workShape.Chart.ProtectSelection)
			return true;
		if (workShape.ClientChart is ChartImpl clientChart)
			return clientChart.IsSelectionProtected();

		return false;
	}

	/// <summary>
	/// Text is locked only while sheet contents are protected. Under protection, a shape with no
	/// text counts as locked and a shape with text follows its TextFrame's LockText, while chart
	/// parts are never text-locked.
	/// </summary>
	internal static bool IsLockedText(IShape shape)
	{
		ShapeFactory.ShapeImpl workShape = shape as ShapeFactory.ShapeImpl;
		if (workShape.Worksheet.GetProtectContents())
		{
			if (IsPartOfChart(shape)) return false;//Part of a chart can't have locked text.
			return !workShape.HasText || workShape.TextFrame.LockText;
		}
		return false;
	}

	/// <summary>
	/// Unlike the other lock checks, this ignores sheet protection. Only the shape's chart
	/// selection or formatting protection, or the containing chart's IsAnyProtected, locks
	/// formatting.
	/// </summary>
	internal static bool IsLockedFormatting(IShape shape)
	{
		if (shape.HasChart &&
			(shape.Chart.ProtectSelection || shape.Chart.ProtectFormatting))
			return true;
		if ((shape as ShapeFactory.ShapeImpl).ClientChart is ChartImpl clientChart)
			return clientChart.IsAnyProtected();
		return false;
	}

	/// <summary>
	/// Outline polygons lie in a square from -1 to 1 on each axis, with y growing downward:
	/// UpArrow's tip is at (0, -1) and DownArrow's at (0, 1). Types that share a polygon share a
	/// case. Oval, Arc and FlowchartConnector are supported but have no polygon here, so they
	/// return null, as does every unsupported type; callers must handle null.
	/// </summary>
	internal static UnitPoint[] GetPoints(AutoShapeType autoShapeType)
	{
		switch (autoShapeType)
		{
			case AutoShapeType.Cross:
				return new UnitPoint[] {
					new UnitPoint(-0.5f, -1)
					, new UnitPoint(0.5f, -1)
					, new UnitPoint(0.5f, -0.5f)
					, new UnitPoint(1, -0.5f)
					, new UnitPoint(1, 0.5f)
					, new UnitPoint(0.5f, 0.5f)
					, new UnitPoint(0.5f, 1)
					, new UnitPoint(-0.5f, 1)
					, new UnitPoint(-0.5f, 0.5f)
					, new UnitPoint(-1, 0.5f)
					, new UnitPoint(-1, -0.5f)
					, new UnitPoint(-0.5f, -0.5f)
				};
			case AutoShapeType.Diamond:
			case AutoShapeType.FlowchartDecision:
				return new UnitPoint[] {
					new UnitPoint(0, -1)
					, new UnitPoint(1, 0)
					, new UnitPoint(0, 1)
					, new UnitPoint(-1, 0)
				};
			case AutoShapeType.DownArrow:
				return new UnitPoint[] {
					new UnitPoint(-0.5f, -1)
					, new UnitPoint(0.5f, -1)
					, new UnitPoint(0.5f, 0.5f)
					, new UnitPoint(1, 0.5f)
					, new UnitPoint(0, 1)
					, new UnitPoint(-1, 0.5f)
					, new UnitPoint(-0.5f, 0.5f)
				};
			case AutoShapeType.DownArrowCallout:
				return new UnitPoint[] {
					new UnitPoint(-1, -1)
					, new UnitPoint(-1, 0.3f)
					, new UnitPoint(-0.25f, 0.3f)
					, new UnitPoint(-0.25f, 0.6f)
					, new UnitPoint(-0.5f, 0.6f)
					, new UnitPoint(0, 1)
					, new UnitPoint(0.5f, 0.6f)
					, new UnitPoint(0.25f, 0.6f)
					, new UnitPoint(0.25f, 0.3f)
					, new UnitPoint(1, 0.3f)
					, new UnitPoint(1, -1)
				};
			// The points cross the square's diagonals, forming two triangles that meet at the
			// centre, and the first point is repeated to close the path.
			case AutoShapeType.FlowchartCollate:
				return new UnitPoint[] {
					new UnitPoint(-1, -1)
					, new UnitPoint(1, -1)
					, new UnitPoint(-1, 1)
					, new UnitPoint(1, 1)
					, new UnitPoint(-1, -1)
				};
			case AutoShapeType.FlowchartManualInput:
				return new UnitPoint[] {
					new UnitPoint(-1, -0.6f)
					, new UnitPoint(1, -1)
					, new UnitPoint(1, 1)
					, new UnitPoint(-1, 1)
				};
			case AutoShapeType.FlowchartMerge:
				return new UnitPoint[] {
					new UnitPoint(-1, -1)
					, new UnitPoint(1, -1)
					, new UnitPoint(0, 1)
				};
			case AutoShapeType.FlowchartOffpageConnector:
				return new UnitPoint[] {
					new UnitPoint(-1, -1)
					, new UnitPoint(1, -1)
					, new UnitPoint(1, 0.6f)
					, new UnitPoint(0, 1)
					, new UnitPoint(-1, 0.6f)
				};
			// The path revisits (-1, 0) and (1, 0), so it draws the diamond's horizontal diagonal
			// as well as its outline.
			case AutoShapeType.FlowchartSort:
				return new UnitPoint[] {
					new UnitPoint(-1, 0)
					, new UnitPoint(0, -1)
					, new UnitPoint(1, 0)
					, new UnitPoint(-1, 0)
					, new UnitPoint(0, 1)
					, new UnitPoint(1, 0)
				};
			case AutoShapeType.FlowchartPreparation:
			case AutoShapeType.Hexagon:
				return new UnitPoint[] {
					new UnitPoint(-0.5f, -1)
					, new UnitPoint(0.5f, -1)
					, new UnitPoint(1, 0)
					, new UnitPoint(0.5f, 1)
					, new UnitPoint(-0.5f, 1)
					, new UnitPoint(-1, 0)
				};
			case AutoShapeType.FlowchartExtract:
			case AutoShapeType.IsoscelesTriangle:
				return new UnitPoint[] {
					new UnitPoint(0, -1)
					, new UnitPoint(1, 1)
					, new UnitPoint(-1, 1)
				};
			case AutoShapeType.LeftArrow:
				return new UnitPoint[] {
					new UnitPoint(1, -0.5f)
					, new UnitPoint(-0.5f, -0.5f)
					, new UnitPoint(-0.5f, -1)
					, new UnitPoint(-1, 0)
					, new UnitPoint(-0.5f, 1)
					, new UnitPoint(-0.5f, 0.5f)
					, new UnitPoint(1, 0.5f)
				};
			case AutoShapeType.LeftArrowCallout:
				return new UnitPoint[] {
					new UnitPoint(1, -1)
					, new UnitPoint(-0.3f, -1)
					, new UnitPoint(-0.3f, -0.25f)
					, new UnitPoint(-0.6f, -0.25f)
					, new UnitPoint(-0.6f, -0.5f)
					, new UnitPoint(-1, 0)
					, new UnitPoint(-0.6f, 0.5f)
					, new UnitPoint(-0.6f, 0.25f)
					, new UnitPoint(-0.3f, 0.25f)
					, new UnitPoint(-0.3f, 1)
					, new UnitPoint(1, 1)
				};
			case AutoShapeType.LeftRightArrow:
				return new UnitPoint[] {
					new UnitPoint(-1, 0)
					, new UnitPoint(-0.6f, -1)
					, new UnitPoint(-0.6f, -0.5f)
					, new UnitPoint(0.6f, -0.5f)
					, new UnitPoint(0.6f, -1)
					, new UnitPoint(1, 0)
					, new UnitPoint(0.6f, 1)
					, new UnitPoint(0.6f, 0.5f)
					, new UnitPoint(-0.6f, 0.5f)
					, new UnitPoint(-0.6f, 1)
				};
			case AutoShapeType.LeftRightArrowCallout:
				return new UnitPoint[] {
					new UnitPoint(-0.5f, -1)
					, new UnitPoint(0.5f, -1)
					, new UnitPoint(0.5f, -0.25f)
					, new UnitPoint(0.75f, -0.25f)
					, new UnitPoint(0.75f, -0.5f)
					, new UnitPoint(1, 0)
					, new UnitPoint(0.75f, 0.5f)
					, new UnitPoint(0.75f, 0.25f)
					, new UnitPoint(0.5f, 0.25f)
					, new UnitPoint(0.5f, 1)
					, new UnitPoint(-0.5f, 1)
					, new UnitPoint(-0.5f, 0.25f)
					, new UnitPoint(-0.75f, 0.25f)
					, new UnitPoint(-0.75f, 0.5f)
					, new UnitPoint(-1, 0)
					, new UnitPoint(-0.75f, -0.5f)
					, new UnitPoint(-0.75f, -0.25f)
					, new UnitPoint(-0.5f, -0.25f)
				};
			case AutoShapeType.Octagon:
				return new UnitPoint[] {
					new UnitPoint(-0.4f, -1)
					, new UnitPoint(0.4f, -1)
					, new UnitPoint(1, -0.4f)
					, new UnitPoint(1, 0.4f)
					, new UnitPoint(0.4f, 1)
					, new UnitPoint(-0.4f, 1)
					, new UnitPoint(-1, 0.4f)
					, new UnitPoint(-1, -0.4f)
				};
			case AutoShapeType.Parallelogram:
			case AutoShapeType.FlowchartData:
				return new UnitPoint[] {
					new UnitPoint(-0.5f, -1)
					, new UnitPoint(1, -1)
					, new UnitPoint(0.5f, 1)
					, new UnitPoint(-1, 1)
				};
			case AutoShapeType.Rectangle:
			case AutoShapeType.FlowchartProcess:
				return new UnitPoint[] {
					new UnitPoint(-1, -1)
					, new UnitPoint(1, -1)
					, new UnitPoint(1, 1)
					, new UnitPoint(-1, 1)
				};
			case AutoShapeType.RegularPentagon:
				return new UnitPoint[] {
					new UnitPoint(0, -1)
					, new UnitPoint(1, -0.25f)
					, new UnitPoint(0.6f, 1)
					, new UnitPoint(-0.6f, 1)
					, new UnitPoint(-1, -0.25f)
				};
			case AutoShapeType.RightArrow:
				return new UnitPoint[] {
					new UnitPoint(-1, -0.5f)
					, new UnitPoint(0.5f, -0.5f)
					, new UnitPoint(0.5f, -1)
					, new UnitPoint(1, 0)
					, new UnitPoint(0.5f, 1)
					, new UnitPoint(0.5f, 0.5f)
					, new UnitPoint(-1, 0.5f)
				};
			case AutoShapeType.RightArrowCallout:
				return new UnitPoint[] {
					new UnitPoint(-1, -1)
					, new UnitPoint(0.3f, -1)
					, new UnitPoint(0.3f, -0.25f)
					, new UnitPoint(0.6f, -0.25f)
					, new UnitPoint(0.6f, -0.5f)
					, new UnitPoint(1, 0)
					, new UnitPoint(0.6f, 0.5f)
					, new UnitPoint(0.6f, 0.25f)
					, new UnitPoint(0.3f, 0.25f)
					, new UnitPoint(0.3f, 1)
					, new UnitPoint(-1, 1)
				};
			case AutoShapeType.RightTriangle:
				return new UnitPoint[] {
					new UnitPoint(-1, -1)
					, new UnitPoint(1, 1)
					, new UnitPoint(-1, 1)
				};
			case AutoShapeType.Trapezoid:
			case AutoShapeType.FlowchartManualOperation:
				return new UnitPoint[] {
					new UnitPoint(-1, -1)
					, new UnitPoint(1, -1)
					, new UnitPoint(0.5f, 1)
					, new UnitPoint(-0.5f, 1)
				};
			case AutoShapeType.UpArrow:
				return new UnitPoint[] {
					new UnitPoint(-0.5f, 1)
					, new UnitPoint(0.5f, 1)
					, new UnitPoint(0.5f, -0.5f)
					, new UnitPoint(1, -0.5f)
					, new UnitPoint(0, -1)
					, new UnitPoint(-1, -0.5f)
					, new UnitPoint(-0.5f, -0.5f)
				};
			case AutoShapeType.UpArrowCallout:
				return new UnitPoint[] {
					new UnitPoint(-1, 1)
					, new UnitPoint(-1, -0.3f)
					, new UnitPoint(-0.25f, -0.3f)
					, new UnitPoint(-0.25f, -0.6f)
					, new UnitPoint(-0.5f, -0.6f)
					, new UnitPoint(0, -1)
					, new UnitPoint(0.5f, -0.6f)
					, new UnitPoint(0.25f, -0.6f)
					, new UnitPoint(0.25f, -0.3f)
					, new UnitPoint(1, -0.3f)
					, new UnitPoint(1, 1)
				};
			case AutoShapeType.UpDownArrow:
				return new UnitPoint[] {
					new UnitPoint(0, -1)
					, new UnitPoint(1, -0.6f)
					, new UnitPoint(0.5f, -0.6f)
					, new UnitPoint(0.5f, 0.6f)
					, new UnitPoint(1, 0.6f)
					, new UnitPoint(0, 1)
					, new UnitPoint(-1, 0.6f)
					, new UnitPoint(-0.5f, 0.6f)
					, new UnitPoint(-0.5f, -0.6f)
					, new UnitPoint(-1, -0.6f)
				};
			case AutoShapeType.UpDownArrowCallout:
				return new UnitPoint[] {
					new UnitPoint(-1, -0.5f)
					, new UnitPoint(-0.25f, -0.5f)
					, new UnitPoint(-0.25f, -0.75f)
					, new UnitPoint(-0.5f, -0.75f)
					, new UnitPoint(0, -1)
					, new UnitPoint(0.5f, -0.75f)
					, new UnitPoint(0.25f, -0.75f)
					, new UnitPoint(0.25f, -0.5f)
					, new UnitPoint(1, -0.5f)
					, new UnitPoint(1, 0.5f)
					, new UnitPoint(0.25f, 0.5f)
					, new UnitPoint(0.25f, 0.75f)
					, new UnitPoint(0.5f, 0.75f)
					, new UnitPoint(0, 1)
					, new UnitPoint(-0.5f, 0.75f)
					, new UnitPoint(-0.25f, 0.75f)
					, new UnitPoint(-0.25f, 0.5f)
					, new UnitPoint(-1, 0.5f)
				};
			default:
				return null;
		}
	}

	internal static bool IsArc(AutoShapeType autoShapeType)
	{
		return autoShapeType == AutoShapeType.Arc;
	}

	/// <summary>
	/// These are exactly the types that have a polygon in GetPoints, plus Oval, Arc and
	/// FlowchartConnector; a new polygon type has to be added to both switches.
	/// </summary>
	internal static bool IsSupportedAutoShape(AutoShapeType autoShapeType)
	{
		switch (autoShapeType)
		{
			case AutoShapeType.Rectangle:
			case AutoShapeType.Parallelogram:
			case AutoShapeType.Trapezoid:
			case AutoShapeType.Diamond:
			case AutoShapeType.Octagon:
			case AutoShapeType.IsoscelesTriangle:
			case AutoShapeType.RightTriangle:
			case AutoShapeType.Oval:
			case AutoShapeType.Hexagon:
			case AutoShapeType.Cross:
			case AutoShapeType.RegularPentagon:
			case AutoShapeType.Arc:
			case AutoShapeType.RightArrow:
			case AutoShapeType.LeftArrow:
			case AutoShapeType.UpArrow:
			case AutoShapeType.DownArrow:
			case AutoShapeType.LeftRightArrow:
			case AutoShapeType.UpDownArrow:
			case AutoShapeType.RightArrowCallout:
			case AutoShapeType.LeftArrowCallout:
			case AutoShapeType.UpArrowCallout:
			case AutoShapeType.DownArrowCallout:
			case AutoShapeType.LeftRightArrowCallout:
			case AutoShapeType.UpDownArrowCallout:
			case AutoShapeType.FlowchartProcess:
			case AutoShapeType.FlowchartDecision:
			case AutoShapeType.FlowchartData:
			case AutoShapeType.FlowchartPreparation:
			case AutoShapeType.FlowchartManualInput:
			case AutoShapeType.FlowchartManualOperation:
			case AutoShapeType.FlowchartConnector:
			case AutoShapeType.FlowchartOffpageConnector:
			case AutoShapeType.FlowchartCollate:
			case AutoShapeType.FlowchartSort:
			case AutoShapeType.FlowchartExtract:
			case AutoShapeType.FlowchartMerge:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Checks the enum by number, accepting values 1 to 3 and 5 to 10 and rejecting 0, 4 and
	/// anything above 10, so renumbering FormControlType changes the result.
	/// </summary>
	internal static bool IsSupportedFormControl(FormControlType formControlType)
	{
		int type = (int)formControlType;
		return (type >= 1 && type <= 3) || (type >= 5 && type <= 10);
	}

	/// <summary>
	/// Null-aware comparison: two nulls are equal, exactly one null is unequal, and otherwise the
	/// range's own Equals decides.
	/// </summary>
	internal static bool Equals(IShapeRange sa, IShapeRange sb)
	{
		return (sa == null && sb == null) || (sa != null && sb != null && sa.Equals(sb));
	}

	/// <summary>
	/// A shape is a chart part when it has an Obj record marked internal, and a shape without an
	/// Obj is never one. LockableShapeTool, IsLockedShape and IsLockedText depend on this result.
	/// </summary>
	internal static bool IsPartOfChart(IShape shape)
	{
		ObjRecord obj = ((ShapeFactory.ShapeImpl)shape).Obj;
		return obj != null && obj.IsInternal();
	}

	/// <summary>
	/// Only the AutoFilter and DataValidation drop-downs count (V0 ane 빏, 빥); any other kind returns false.
	/// </summary>
	internal static bool HasValueSource(IShape shape)
	{
		ObjRecord.ValueSourceKind kind = GetValueSourceKind(shape);
		return kind == ObjRecord.ValueSourceKind.AutoFilter || kind == ObjRecord.ValueSourceKind.DataValidation;
	}

	/// <summary>
	/// AutoShapes and form controls are checked against their supported subtypes. The six other
	/// listed types are always supported, and every remaining type is not.
	/// </summary>
	internal static bool IsSupported(IShape shape)
	{
		switch (shape.Type)
		{
			case ShapeType.AutoShape:
				return IsSupportedAutoShape(shape.AutoShapeType);
			case ShapeType.Chart:
			case ShapeType.Comment:
			case ShapeType.Group:
			case ShapeType.Line:
			case ShapeType.Picture:
			case ShapeType.TextBox:
				return true;
			case ShapeType.FormControl:
				return IsSupportedFormControl(shape.FormControlType);
			default:
				return false;
		}
	}

	/// <summary>
	/// Uses single-shape capabilities, so the text flag is not stripped the way it is for a
	/// multi-shape range; CanRotate works the same way.
	/// </summary>
	internal static bool CanEditText(IShape shape)
	{
		return (GetShapeCaps(shape) & ShapeFlags.EditText) != 0;
	}

	internal static bool CanRotate(IShape shape)
	{
		return (GetShapeCaps(shape) & ShapeFlags.Rotate) != 0;
	}

	/// <summary>
	/// Looks up the shape by index and wraps it in a one-element range built by the IShape
	/// overload.
	/// </summary>
	internal static IShapeRange GetShapeRange(IShapes shapes, int index)
	{
		return GetShapeRange(shapes, shapes[index]);
	}

	internal static IShapeRange GetShapeRange(IShapes shapes, IShape shape)
	{
		return shapes.GetShapeRange(new IShape[] { shape });
	}

	/// <summary>
	/// If any shape in the range is a group, builds a new range that holds every leaf shape, with
	/// groups flattened depth-first in order; for example, [A, G(B, C)] becomes [A, B, C]. The new
	/// range takes its Client from the first group found. Without any groups, the same range
	/// instance is returned.
	/// </summary>
	internal static IShapeRange GetDereffedGroups(IShapeRange sr)
	{
		int count = sr.Count;
		for (int i = 0; i < count; i++)
		{
			IShape shape = sr[i];
			if (shape.Type == ShapeType.Group)
			{
				List<IShape> list = new List<IShape>();
				AddIShapes(list, sr);
				return new ShapeRange((shape as ShapeFactory.ShapeImpl).Client, list.ToArray(), true);
			}
		}
		return sr;
	}

	/// <summary>
	/// Requires the concrete Comment type, a non-null Sheet on it and a showing shape, so any other
	/// IComment implementation reports false.
	/// </summary>
	internal static bool IsShowingComment(IComment comment)
	{
		Comment commentImpl = comment as Comment;
		return commentImpl != null && ((TextBody)commentImpl).Sheet != null && IsShowing(comment.Shape);
	}

	/// <summary>
	/// A shape counts as showing exactly when its ShapeImpl has Properties.
	/// </summary>
	internal static bool IsShowing(IShape shape)
	{
		return (shape as ShapeFactory.ShapeImpl).Properties != null;
	}

	/// <summary>
	/// A recursive depth-first walk that appends only non-group shapes, so nested groups at any
	/// depth are flattened.
	/// </summary>
	private static void AddIShapes(List<IShape> shapes, IShapeRange sr)
	{
		int count = sr.Count;
		for (int i = 0; i < count; i++)
		{
			IShape shape = sr[i];
			if (shape.Type == ShapeType.Group)
				AddIShapes(shapes, shape.GroupItems.Range);
			else
				shapes.Add(shape);
		}
	}

	/// <summary>
	/// Downward and Upward map to -90 and 90, both vertical orientations map to 255, and any other
	/// orientation maps to 0.
	/// </summary>
	internal static int ToTextRotation(TextOrientation orientation)
	{
		switch (orientation)
		{
			case TextOrientation.Downward:
				return -90;
			case TextOrientation.Upward:
				return 90;
			case TextOrientation.Vertical:
			case TextOrientation.VerticalFarEast:
				return 255;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Inverse of ToTextRotation for -90, 90 and 255. Because 255 becomes Vertical, VerticalFarEast
	/// does not survive a round trip, and any unlisted angle reads as Horizontal.
	/// </summary>
	internal static TextOrientation ToTextOrientation(int angle)
	{
		switch (angle)
		{
			case -90:
				return TextOrientation.Downward;
			case 90:
				return TextOrientation.Upward;
			case 255:
				return TextOrientation.Vertical;
			default:
				return TextOrientation.Horizontal;
		}
	}
}
