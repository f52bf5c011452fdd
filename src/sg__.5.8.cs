internal partial class sg_桀
{
	internal partial class 䛓 : sg_桀.sk
	{
		/// <summary>
		/// Binary search of 쓹 for key, assuming 쓹 is sorted by 읎, returning the matching index or
		/// -1.
		/// </summary>
		private int 쐲(sg_겨 key)
		{
			int low = 0;
			int high = 쓹.Length;
			int mid = high / 2;
			while (true)
			{
				switch (key.읎(ref 쓹[mid]))
				{
				// Key sorts before 쓹[mid], so the lower half is searched next.
				case -1:
					if (mid == low)
					{
						return -1;
					}
					high = mid;
					break;
				case 0:
					return mid;
				case 1:
					if (mid == high)
					{
						return -1;
					}
					low = mid + 1;
					if (low >= high)
					{
						return -1;
					}
					break;
				default:
					continue;
				}
				mid = (low + high) / 2;
			}
		}
	}
}
