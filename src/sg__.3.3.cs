/*
 * Keeps markers for an sg_쪃 area in one of three ye modes. eob holds four border strips rebuilt by
 * 븹(sg_짞, sg_쪃), and eoa holds one marker for each sg_죷 bit requested. In mode 비 the strips are
 * filled with a brush chosen from A_0.빰(). In mode 빏 one dashed rectangle spans their union and no
 * markers are added. Mode 븹 draws no border. Both hit tests return the first strip or marker that
 * 빏 accepts, falling back to sg_쪃.emz or sg_쫅.enz. 븹(ye) clears the markers when the mode is
 * switched.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class sg_쫐
{
	internal enum ye
	{
		븹,
		비,
		빏
	}

	private List<sg_쫅> eoa;

	private List<sg_쪃> eob;

	private ye 빏;

	internal sg_쫐()
	{
		eoa = new List<sg_쫅>();
		// Four placeholder entries are needed because 븹(sg_짞, sg_쪃) assigns eob[0] to eob[3]
		// through the List indexer, which throws for an index at or past Count.
		eob = new List<sg_쪃>(4);
		for (int i = 0; i < 4; i++)
		{
			eob.Add(sg_쪃.emz);
		}
	}

	[SpecialName]
	internal bool 비()
	{
		return eoa.Count > 0;
	}

	[SpecialName]
	internal ye 븹()
	{
		return 빏;
	}

	internal void 븹(sg_짞 A_0, sg_쪃 A_1, sg_죷 A_2, bool A_3)
	{
		if (this.븹() == ye.빏)
		{
			return;
		}
		if (this.븹() == ye.비)
		{
			// In mode 비, A_1 goes through 비(num, num) before any marker is placed, with num half
			// of 빻(150).
			int num = A_0.뺧().빻(150) / 2;
			A_1.비(num, num);
		}
		if ((A_2 & sg_죷.비) != 0)
		{
			eoa.Add(this.븹(A_0, A_1, sg_죬.비, A_3));
		}
		if ((A_2 & sg_죷.빏) != 0)
		{
			eoa.Add(this.븹(A_0, A_1, sg_죬.빏, A_3));
		}
		if ((A_2 & sg_죷.빚) != 0)
		{
			eoa.Add(this.븹(A_0, A_1, sg_죬.빚, A_3));
		}
		if ((A_2 & sg_죷.빥) != 0)
		{
			eoa.Add(this.븹(A_0, A_1, sg_죬.빥, A_3));
		}
		if ((A_2 & sg_죷.빰) != 0)
		{
			eoa.Add(this.븹(A_0, A_1, sg_죬.빰, A_3));
		}
		if ((A_2 & sg_죷.빻) != 0)
		{
			eoa.Add(this.븹(A_0, A_1, sg_죬.빻, A_3));
		}
		if ((A_2 & sg_죷.뺆) != 0)
		{
			eoa.Add(this.븹(A_0, A_1, sg_죬.뺆, A_3));
		}
		if ((A_2 & sg_죷.뺑) != 0)
		{
			eoa.Add(this.븹(A_0, A_1, sg_죬.뺑, A_3));
		}
	}

	internal void 븹(sg_짞 A_0, sg_쪃 A_1, sg_죷 A_2)
	{
		// The final flag is true when the 뺧 bit of A_2 is clear.
		this.븹(A_0, A_1, A_2, (A_2 & sg_죷.뺧) == 0);
	}

	internal sg_쪃 븹(int A_0, int A_1)
	{
		for (int i = 0; i < eob.Count; i++)
		{
			sg_쪃 sg_쪃 = eob[i];
			if (sg_쪃.빏(A_0, A_1))
			{
				return sg_쪃;
			}
		}
		return sg_쪃.emz;
	}

	internal sg_쫅 븹(int A_0, int A_1, bool A_2)
	{
		for (int i = 0; i < eoa.Count; i++)
		{
			sg_쫅 sg_쫅 = eoa[i];
			if (sg_쫅.빏())
			{
				sg_쪃 sg_쪃 = sg_쫅.비();
				// Only markers whose flag is set are tested, after 비(n, n) with n equal to 빻()
				// scaled to 100% or 25%: 빻() = 8 with A_2 false gives 8 * 25 / 100 = 2.
				int num = (A_2 ? 100 : 25);
				int num2 = sg_쪃.빻() * num / 100;
				sg_쪃.비(num2, num2);
				if (sg_쪃.빏(A_0, A_1))
				{
					return sg_쫅;
				}
			}
		}
		return sg_쫅.enz;
	}

	internal void 븹(ye A_0)
	{
		eoa.Clear();
		빏 = A_0;
	}

	internal void 비(sg_짞 A_0)
	{
		if (this.비())
		{
			sg_졾 brush = A_0.GetBrush(SpreadsheetGear.SystemColors.Window, false);
			sg_쩗 pen = A_0.GetPen(SpreadsheetGear.SystemColors.WindowText, A_0.빰());
			for (int i = 0; i < eoa.Count; i++)
			{
				sg_쪃 a_ = eoa[i].비();
				A_0.Ellipse(brush, pen, a_);
			}
		}
	}

	internal void 븹(sg_짞 A_0)
	{
		switch (this.븹())
		{
		case ye.비:
		{
			sg_퍨 a_;
			switch (A_0.빰())
			{
			case 1:
				a_ = sg_퍨.빻;
				break;
			case 2:
				a_ = sg_퍨.뺑;
				break;
			case 3:
				a_ = sg_퍨.뺜;
				break;
			case 4:
				a_ = sg_퍨.뺧;
				break;
			default:
				a_ = sg_퍨.뺲;
				break;
			}
			sg_졾 brush = A_0.GetBrush(a_, SpreadsheetGear.SystemColors.Window, SpreadsheetGear.SystemColors.WindowText);
			for (int i = 0; i < eob.Count; i++)
			{
				A_0.Rectangle(brush, eob[i]);
			}
			break;
		}
		case ye.빏:
		{
			sg_쩗 pen = A_0.GetPen(SpreadsheetGear.SystemColors.WindowText, A_0.빰(), (sg_퍳)2, (sg_퍾)1, SpreadsheetGear.Shapes.LineDashStyle.Dash);
			sg_쪃 a_ = sg_쪃.emz;
			for (int i = 0; i < eob.Count; i++)
			{
				sg_쪃 obj = eob[i];
				// The first strip seeds the result, and each later strip is merged in with
				// sg_쪃.븹(a_, obj).
				a_ = ((i != 0) ? sg_쪃.븹(a_, obj) : obj);
			}
			A_0.Rectangle(pen, a_);
			break;
		}
		}
	}

	internal void 븹(sg_짞 A_0, sg_쪃 A_1)
	{
		// num, taken from 빻(120), is applied to A_1 through 비(num, num) and then used as a size:
		// eob[0] and eob[1] take it as third argument at 뺑 and at 빚 + 1 - num, while eob[2] and
		// eob[3] take it as fourth argument at 뺆 and at 비 + 1 - num.
		int num = A_0.뺧().빻(120);
		A_1.비(num, num);
		int num2 = A_1.뺑();
		int num3 = A_1.뺆();
		int num4 = A_1.빚();
		int num5 = A_1.비();
		int num6 = A_1.빻();
		int num7 = A_1.빰();
		eob[0] = new sg_쪃(num2, num3, num, num7);
		eob[1] = new sg_쪃(num4 + 1 - num, num3, num, num7);
		eob[2] = new sg_쪃(num2, num3, num6, num);
		eob[3] = new sg_쪃(num2, num5 + 1 - num, num6, num);
	}

	private sg_쫅 븹(sg_짞 A_0, sg_쪃 A_1, sg_죬 A_2, bool A_3)
	{
		int num = A_1.뺑();
		int num2 = A_1.뺆();
		int num3 = A_1.빚();
		int num4 = A_1.비();
		int num5 = (num + num3) / 2;
		int num6 = (num2 + num4) / 2;
		// Each position picks corner or edge-midpoint values, and sg_죬.비 or any unlisted value
		// keeps (뺑, 뺆). With 뺑 = 0, 뺆 = 0, 빚 = 100, 비 = 50 and half-size 4, sg_죬.빰 centres at
		// (100, 25) and yields 96, 21, 104, 29.
		switch (A_2)
		{
		case sg_죬.빏:
			num = num5;
			break;
		case sg_죬.빚:
			num = num3;
			break;
		case sg_죬.빥:
			num2 = num6;
			break;
		case sg_죬.빰:
			num = num3;
			num2 = num6;
			break;
		case sg_죬.빻:
			num2 = num4;
			break;
		case sg_죬.뺆:
			num = num5;
			num2 = num4;
			break;
		case sg_죬.뺑:
			num = num3;
			num2 = num4;
			break;
		}
		int num7 = A_0.뺧().빻(150) / 2;
		return new sg_쫅(sg_쪃.븹(num - num7, num2 - num7, num + num7, num2 + num7), A_2, A_3);
	}
}
