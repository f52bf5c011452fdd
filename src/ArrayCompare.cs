/// <summary>
/// Small helpers: swapping two values and comparing the first items of two arrays.
/// </summary>
internal static class 铭
{
	internal static void 뽔(ref int first, ref int second)
	{
		int value = first;
		first = second;
		second = value;
	}

	/// <summary>Whether the first count items of two arrays are equal.</summary>
	internal static bool 뽔(char[] first, char[] second, int count)
	{
		for (int i = 0; i < count; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>Whether the first count items of two arrays are equal.</summary>
	internal static bool 뽔(int[] first, int[] second, int count)
	{
		for (int i = 0; i < count; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}
}
