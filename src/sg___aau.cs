/// <summary>
/// Holds a painted item placed by a rectangle instead of a column, with two indexes, a pixel offset
/// and a payload, plus a nested list of such items. The list takes payload records by appending to
/// a growing buffer and returns their positions, while its reservation and merge operations do
/// nothing. Drawing frames the rectangle before and after the payload.
/// </summary>
internal class sg_쵎 : sg_쨕, sg_췾.aat
{
	internal class aau : sg_쌉<sg_쵎>, sg_컻, sg_췾.aav
	{
		private sg_싾<sg_컏> entries;

		internal aau()
		{
			entries.빻();
		}

		internal void 븹()
		{
			빚();
			entries.빰();
		}

		internal void 븹(int A_0)
		{
			븹();
		}

		bool sg_컻.뻓()
		{
			return false;
		}

		int sg_컻.뻓(ref sg_컏 A_0, int A_1, int A_2)
		{
			// Each record is appended; with A_2 nonzero the caller's A_1 is returned, otherwise
			// the index of the new last entry.
			entries.빰(A_0);
			if (A_2 != 0)
			{
				return A_1;
			}
			return entries.뺜() - 1;
		}

		void sg_컻.뻓(int A_0, out int A_1, out double A_2)
		{
			sg_컏[] array = entries.뺑();
			A_1 = array[A_0].fih;
			A_2 = array[A_0].fii;
		}

		void sg_컻.뻓(int A_0, out ushort A_1, out double A_2)
		{
			sg_컏[] array = entries.뺑();
			A_1 = array[A_0].fij;
			A_2 = array[A_0].fii;
		}

		void sg_컻.뻓(int A_0, out double A_1, out bool A_2)
		{
			sg_컏[] array = entries.뺑();
			A_1 = array[A_0].fii;
			A_2 = array[A_0].븹();
		}

		void sg_컻.뻓(int A_0, int A_1)
		{
		}

		int sg_컻.뻓(ref int A_0, ref int A_1, sg_컏[] A_2, int A_3, int A_4, ref int A_5, int A_6, int A_7)
		{
			return -1;
		}

		void sg_췾.aav.빏(int A_0)
		{
			븹(A_0);
		}

		int sg_췾.aav.뻈()
		{
			return 빰();
		}

		sg_췾.aat sg_췾.aav.this[int A_0] => this[A_0];

		sg_쵎.aau sg_췾.aav.뻓()
		{
			return this;
		}

		sg_춼.abm sg_췾.aav.뻞()
		{
			return null;
		}
	}

	private sg_쪃 bounds;

	private int firstIndex;

	private int secondIndex;

	private double offsetX;

	private double offsetY;

	internal sg_컥.acc fag;

	internal int 뺧()
	{
		return bounds.뺑();
	}

	internal int 뺜()
	{
		return bounds.뺆();
	}

	internal int 뺑()
	{
		return bounds.빻();
	}

	internal int 뺆()
	{
		return bounds.빰();
	}

	internal int 빻()
	{
		return bounds.비();
	}

	internal int 빰()
	{
		return bounds.빚();
	}

	internal sg_쪃 빥()
	{
		return bounds;
	}

	internal int 빚()
	{
		return firstIndex;
	}

	internal void 비(int A_0)
	{
		firstIndex = A_0;
	}

	internal int 빏()
	{
		return secondIndex;
	}

	internal void 븹(int A_0)
	{
		secondIndex = A_0;
	}

	internal double 비()
	{
		return offsetX;
	}

	internal void 비(double A_0)
	{
		offsetX = A_0;
	}

	internal double 븹()
	{
		return offsetY;
	}

	internal void 븹(double A_0)
	{
		offsetY = A_0;
	}

	int sg_췾.aat.빏()
	{
		return 빏();
	}

	int sg_췾.aat.빻()
	{
		return 빚();
	}

	int sg_췾.aat.뺆()
	{
		return 뺧();
	}

	int sg_췾.aat.뺑()
	{
		return 빰();
	}

	int sg_췾.aat.뺜()
	{
		return 뺜();
	}

	int sg_췾.aat.뺧()
	{
		return 빻();
	}

	/// <summary>
	/// The rectangle is drawn with A_2, then the payload unless it reports 뺽() true, then again
	/// with A_3 so the second rectangle lies on top.
	/// </summary>
	internal void 븹(sg_짞 A_0, sg_켑 A_1, sg_졾 A_2, sg_쩗 A_3)
	{
		int left = 뺧();
		int top = 뺜();
		int right = 뺑();
		int bottom = 뺆();
		A_0.Rectangle(A_2, left, top, right, bottom);
		if (!fag.뺽())
		{
			// The payload is drawn at the rectangle's left and top plus the stored offsets.
			fag.븹(A_0, A_1.뻩(), left + 비(), top + 븹());
		}
		A_0.Rectangle(A_3, left, top, right, bottom);
	}

	/// <summary>
	/// Sets both indexes together, first then second.
	/// </summary>
	internal void 븹(int A_0, int A_1)
	{
		비(A_0);
		븹(A_1);
	}

	internal void 븹(sg_쪃 A_0)
	{
		bounds = A_0;
	}

	/// <summary>
	/// Installs the payload and its offsets; this element has no clip flag to set.
	/// </summary>
	void sg_쨕.비(sg_컥.acc A_0, double A_1, double A_2, bool A_3)
	{
		fag = A_0;
		비(A_1);
		븹(A_2);
	}

	void sg_췾.aat.빏(sg_쪃 A_0)
	{
		븹(A_0);
	}

	sg_쵎 sg_췾.aat.뼊()
	{
		return this;
	}

	sg_춼 sg_췾.aat.뼕()
	{
		return null;
	}
}
