/// <summary>
/// The messages of the errors that shapes, shape ranges and the worksheet's object protection
/// raise.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>The sheet is protected and does not allow the operation (Worksheet.CheckProtection).</summary>
	internal string ezc => "The operation is not allowed because the worksheet is protected.";

	/// <summary>A locked shape, or locked text, on a sheet whose objects are protected.</summary>
	internal string ezd => "A locked shape cannot be changed while the worksheet is protected.";

	/// <summary>The sheet's objects are protected (Worksheet.CheckObjectsEditable).</summary>
	internal string eze => "Objects cannot be changed while the worksheet is protected.";

	/// <summary>The sheet's objects are protected (Worksheet.CheckShapeClient).</summary>
	internal string ezf => "The shape cannot be changed while the worksheet is protected.";

	/// <summary>The shape belongs to a chart (client kind 0) (Worksheet.CheckShapeClient).</summary>
	internal string ShapeInChartNotSupported => "The operation is not supported for shapes in a chart.";

	/// <summary>The range holds locked cells of a protected sheet (Worksheet.CheckRangeEditable).</summary>
	internal string RangeLockedOnProtectedSheet => "The cell or range is locked on a protected worksheet.";

	internal string ShapeSelectionProtected => "The shape cannot be selected because selection is protected.";

	internal string ShapeFormattingProtected => "The shape cannot be changed because formatting is protected.";

	internal string ChartFormattingProtected => "The shape cannot be changed because the chart's formatting is protected.";

	internal string CannotEditEmbeddedChart => "This embedded chart cannot be changed.";

	internal string CannotHideEmbeddedChart => "This embedded chart cannot be hidden.";

	internal string CannotModifyControl => "This property cannot be changed for a control.";

	internal string ShapeNotAutoShape => "The shape is not an AutoShape.";

	internal string NotAGroup => "The shape is not a group.";

	internal string CannotUngroupChild => "A group inside another group cannot be ungrouped.";

	internal string ShapeRangeInvalidShapes => "The shape range holds shapes that cannot be combined.";

	internal string ShapeRangeNoLongerValid => "The shape range is no longer valid.";

	internal string ShapeRangeCannotGroupWithOneShape => "A group needs at least two shapes.";

	internal string ShapeRangeCannotGroupInvalidShape => "The shape range holds shapes that cannot be grouped.";

	internal string ShapeRangeCannotUngroupNoGroups => "The shape range holds no groups to ungroup.";

	internal string ShapeRangeCannotUngroupWithChildren => "The shape range holds shapes of a group, which cannot be ungrouped.";
}
