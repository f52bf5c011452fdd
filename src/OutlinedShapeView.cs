/// <summary>
/// A shape view that paints no content of its own. 욏 sets the placeholder flag after the base step,
/// so 올, 옷 and 욄 follow the last 욏 call. When the flag is set, 올 returns ye.빏, 옷 returns false, and
/// 욄 adds a 븹 call after the base paint. Otherwise 옷 calls 비(A_1, A_1) on the 뾙() result, and on a
/// 빏 hit it tests the outline of a transformed Rectangle path at width A_1 * 2, disposing the path
/// afterwards.
/// </summary>
internal class OutlinedShapeView : sg_쮷
{
	private bool drawPlaceholder;

	internal OutlinedShapeView(yl A_0)
		: base(A_0)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override sg_쫐.ye 올()
	{
		if (drawPlaceholder)
		{
			return sg_쫐.ye.빏;
		}
		return base.올();
	}

	internal override bool 옷(sg_즽 A_0, int A_1, int A_2, int A_3)
	{
		if (올() == sg_쫐.ye.빏)
		{
			return false;
		}
		sg_쪃 bounds = 뾙();
		bounds.비(A_1, A_1);
		bool flag = bounds.빏(A_2, A_3);
		if (flag)
		{
			sg_짓 path = A_0.GetPath(SpreadsheetGear.Shapes.AutoShapeType.Rectangle);
			try
			{
				A_0.TransformPath(path, 뾙(), 뻿(), 뽁(), 빏());
				return path.IsOutlineVisible(A_2, A_3, A_1 * 2);
			}
			finally
			{
				path.Dispose();
			}
		}
		return flag;
	}

	internal override void PaintContent(sg_짞 g)
	{
	}

	internal override void 욄(sg_짞 A_0, sg_쮡 A_1)
	{
		base.욄(A_0, A_1);
		if (drawPlaceholder)
		{
			A_1.비().빚().븹(A_0, this);
		}
	}

	internal override void 욏()
	{
		base.욏();
		drawPlaceholder = !((sg_쬨)this).비() && !뼫() && 뻴().비(뻩(), true);
	}
}
