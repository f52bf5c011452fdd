/*
 * Holds two integer values with accessors and exposes them, its bounds and its hit test through
 * sg_쵯, mostly by forwarding to its own members. The nested aaw is a typed list of these elements
 * that fills itself with new sg_춅 instances and exposes them through sg_쵺.
 */
using SpreadsheetGear;

internal class sg_춅 : sg_춼, sg_쵯, sg_쵙
{
	internal int 빏()
	{
		return this.firstValue;
	}

	internal void 비(int value)
	{
		this.firstValue = value;
	}

	internal int 비()
	{
		return this.secondValue;
	}

	internal void 븹(int value)
	{
		this.secondValue = value;
	}

	internal sg_쪃 븹()
	{
		return ((sg_쪤)this).빰();
	}

	internal override bool 죖()
	{
		return true;
	}

	int sg_쵯.뻴()
	{
		return base.뺲();
	}

	int sg_쵯.뻿()
	{
		return this.빏();
	}

	int sg_쵯.뼊()
	{
		return this.비();
	}

	sg_춅 sg_쵯.뼕()
	{
		return this;
	}

	sg_쪃 sg_쵯.뼠()
	{
		return this.븹();
	}

	bool sg_쵯.뺧(sg_칀 point)
	{
		return this.빏(point);
	}

	void sg_쵯.비(sg_짞 graphics, sg_켑 recorder)
	{
		this.비(graphics, recorder);
	}

	/// <summary>
	/// Plain storage; sg_쵯's 뻿 and 뼊 read these back through 빏() and 비().
	/// </summary>
	private int firstValue;

	private int secondValue;

	internal class aaw : sg_쬨.w<sg_춅>, sg_쵺
	{
		sg_쵯 sg_쵺.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				// Stores the concrete element that 뼕() returns, which for sg_춅 is the element
				// itself; a null value stays null.
				base[index] = ((value != null) ? value.뼕() : null);
			}
		}

		sg_춐.aax sg_쵺.빻()
		{
			return null;
		}

		sg_춅.aaw sg_쵺.뺆()
		{
			return this;
		}

		int sg_쵺.뺑()
		{
			return this.뺲();
		}

		/// <summary>
		/// The base list calls this when it needs a new item, so every element this list creates is
		/// an sg_춅.
		/// </summary>
		internal override sg_쬨 CreateUIElement()
		{
			return new sg_춅();
		}

		internal sg_춅 븹(sg_칀 point)
		{
			return this.빻();
		}

		sg_춅 sg_쵺.빻(sg_칀 point)
		{
			return this.븹(point);
		}

		void sg_쵺.빻(int first, int second)
		{
			base.븹(first, second);
		}

		void sg_쵺.빏(int count)
		{
			this.빏(count);
		}
	}
}
