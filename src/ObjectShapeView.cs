/// <summary>
/// A shape view that records, after the base Init, whether its shape has an active object. While it
/// has one, 옷 returns false, otherwise it defers A_2 and A_3 to 뾙().빏, and 올 returns ye.비.
/// </summary>
internal abstract class ObjectShapeView : sg_쮷
{
	private bool isActiveObject;

	internal ObjectShapeView(yl A_0)
		: base(A_0)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsActiveObject()
	{
		return isActiveObject;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override sg_쫐.ye 올()
	{
		return sg_쫐.ye.비;
	}

	internal override bool 옷(sg_즽 A_0, int A_1, int A_2, int A_3)
	{
		if (!isActiveObject)
		{
			return 뾙().빏(A_2, A_3);
		}
		return false;
	}

	internal override void Init(SpreadsheetGear.Shapes.IShape shape)
	{
		base.Init(shape);
		isActiveObject = ShapeUtility.HasActiveObject(shape);
	}
}
