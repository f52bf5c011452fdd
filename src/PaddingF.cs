/// <summary>
/// Float counterpart of the integer padding: four insets set together by the constructor or one at
/// a time through setters. IsEmpty is true only when every inset compares equal to 0f; since -0f
/// equals 0f, negative zeros also count as empty, while a NaN on any side makes it non-empty.
/// </summary>
internal struct PaddingF
{
	internal static readonly PaddingF Empty;

	float left;

	float top;

	float right;

	float bottom;

	internal PaddingF(float left, float top, float right, float bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	internal bool IsEmpty()
	{
		bool flag;
		if (left != 0f || top != 0f || right != 0f)
		{
			flag = false;
		}
		else
		{
			flag = (bottom != 0f ? false : true);
		}
		return flag;
	}

	internal float Left()
	{
		return left;
	}

	internal void SetLeft(float value)
	{
		left = value;
	}

	internal float Bottom()
	{
		return bottom;
	}

	internal void SetBottom(float value)
	{
		bottom = value;
	}

	internal float Right()
	{
		return right;
	}

	internal void SetRight(float value)
	{
		right = value;
	}

	internal float Top()
	{
		return top;
	}

	internal void SetTop(float value)
	{
		top = value;
	}
}
