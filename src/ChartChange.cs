using System;

/// <summary>
/// What part of a chart a change touched; passed with each change notice up to the worksheet and
/// workbook. Members other than the axis ones are named at their callers by number only
/// (4 title, 7 data table, 8 format, 12 display, 13 chart, 14 3-D view).
/// </summary>
internal enum 跛
{
	Axis = 0,
	AxisPosition = 1,
	AxisScale = 2,
	AxisTitle = 3,
	CategoryType = 13
}

/// <summary>
/// What a chart must redo after a change (readable copy: ModifyTypeInternal). 뽔 (appearance)
/// asks for nothing but the notice; 쀉 layout, 삾 chart type (drops the type info), 셳 series
/// (drops the series cache), 숨 render; 식 all of them.
/// </summary>
[Flags]
internal enum 着
{
	뽔 = 0,
	쀉 = 1,
	삾 = 2,
	셳 = 4,
	숨 = 8,
	식 = 15
}
