/// <summary>
/// Holds four integer insets for the left, top, right and bottom sides, each read and written
/// through its own accessor pair. IsEmpty is true only when all four are zero, as in the default
/// value and Empty.
/// </summary>
internal struct Padding
{
	int left;

	int top;

	int right;

	int bottom;

	internal static readonly Padding Empty;

	internal int Bottom()
	{
		return bottom;
	}

	internal void SetBottom(int value)
	{
		bottom = value;
	}

	internal bool IsEmpty()
	{
		bool flag;
		if (left != 0 || top != 0 || right != 0)
		{
			flag = false;
		}
		else
		{
			flag = (bottom != 0 ? false : true);
		}
		return flag;
	}

	internal int Left()
	{
		return left;
	}

	internal void SetLeft(int value)
	{
		left = value;
	}

	internal int Right()
	{
		return right;
	}

	internal void SetRight(int value)
	{
		right = value;
	}

	internal int Top()
	{
		return top;
	}

	internal void SetTop(int value)
	{
		top = value;
	}
}
