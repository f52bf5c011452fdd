/// <summary>
/// Reports whether the shape belongs to a name group that is valid.
/// </summary>
class ShapeGroupUtil : ShapeUtil
{
	internal static bool IsInGroup(SpreadsheetGear.Shapes.IShape shape)
	{
		NameGroup aNameGroup = ((Shape)shape).GetNameGroup();
		return aNameGroup != null && aNameGroup.IsValid();
	}
}
