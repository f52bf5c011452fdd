/// <summary>
/// Caches statistics over one range of an sg_杹 source. 쐲(sg_杹, bh) sets the range and marks every
/// result stale through 쩪. Each query rebuilds only its own result by feeding an accumulator
/// through 쐲(sg_牛). That call reads from the source until the raw values have been collected once,
/// and after that replays the buffer. The results are the mean, min, max, count, sum of squared
/// deviations, the value list, and the kth largest or smallest value.
/// </summary>
internal class sg_祚
{
	private sg_畷 values = new sg_畷();

	private readonly sg_環 stats = new sg_環();

	private readonly sg_瘾 squares = new sg_瘾();

	private readonly sg_眅 counter = new sg_眅();

	private readonly sg_矌 largest = new sg_矌();

	private readonly sg_碓 smallest = new sg_碓();

	private sg_杹 source;

	private bh range;

	private long count;

	private bool statsDirty;

	private bool valuesDirty;

	private bool unsorted;

	private bool countDirty;

	private bool squaresDirty;

	private int largestRank;

	private double largestValue;

	private int smallestRank;

	private double smallestValue;

	private void EnsureStats()
	{
		if (statsDirty)
		{
			stats.읎();
			쐲(stats);
			count = stats.욇();
			// A stats pass also counts, so it clears the count flag as well.
			statsDirty = (countDirty = false);
		}
	}

	private void EnsureSquares()
	{
		if (squaresDirty)
		{
			// 엀() computes the mean first, possibly running a stats pass, so the squares are
			// measured around the current mean.
			squares.쐲(엀());
			쐲(squares);
			squaresDirty = false;
		}
	}

	private sg_䭽<double> GetValues(bool A_0)
	{
		// The count is taken before collecting so that values.쐲 receives it. While the buffer is
		// stale, that count comes from a pass over the source.
		long num = 죜();
		if (valuesDirty)
		{
			values.쐲(num);
			쐲(values);
			valuesDirty = false;
		}
		sg_畷 result = values;
		if (A_0 && unsorted)
		{
			sg_ꯡ.쐲(result);
			unsorted = false;
		}
		return result;
	}

	internal double 엀()
	{
		EnsureStats();
		// With no values, both sum and count are zero, so the result is 0/0, which is NaN.
		return stats.엀() / (double)count;
	}

	internal double 욇()
	{
		EnsureStats();
		return stats.쐲();
	}

	internal double 읎()
	{
		EnsureStats();
		return stats.쓹();
	}

	internal double 정()
	{
		if (countDirty)
		{
			EnsureStats();
		}
		return count;
	}

	internal long 죜()
	{
		if (countDirty)
		{
			counter.쓹();
			쐲(counter);
			count = counter.쐲();
			countDirty = false;
		}
		return count;
	}

	internal double 즣()
	{
		EnsureSquares();
		return squares.쐲();
	}

	internal sg_䭽<double> 쓹(bool A_0)
	{
		return GetValues(A_0);
	}

	internal void 쐲(sg_杹 A_0, bh A_1)
	{
		source = A_0;
		range = A_1;
		쩪();
	}

	/// <summary>
	/// The buffer may already be sorted when it is replayed, but none of the accumulators depend on
	/// order.
	/// </summary>
	internal void 쐲(sg_牛 A_0)
	{
		if (valuesDirty)
		{
			source.쐲(range, A_0);
			return;
		}
		sg_畷 obj = values;
		A_0.긶(obj.춆(), 0, obj.첿());
	}

	/// <summary>
	/// A_0 is a rank, A_1 treats it as a percentage of the count, and A_2 picks largest over
	/// smallest. For example, 25 percent of 8 values gives rank 2. The rank is then clamped to
	/// between 1 and the count, and the last result is cached separately for each direction.
	/// </summary>
	internal double 쐲(int A_0, bool A_1, bool A_2)
	{
		long num = 죜();
		if (num == 0L)
		{
			return double.NegativeInfinity;
		}
		if (A_1)
		{
			A_0 = (int)((double)A_0 / 100.0 * (double)num);
		}
		if (A_0 < 1)
		{
			A_0 = 1;
		}
		else if ((long)A_0 > num)
		{
			A_0 = (int)num;
		}
		if (A_2)
		{
			if (largestRank == A_0)
			{
				return largestValue;
			}
			largestRank = A_0;
		}
		else
		{
			if (smallestRank == A_0)
			{
				return smallestValue;
			}
			smallestRank = A_0;
		}
		// Small ranks, where the rank is at most 10 or its square is at most the count (for
		// example rank 20 with 400 values), use the bounded top-k accumulators. This applies only
		// while the buffer is unsorted.
		if (A_0 <= 10 || (long)A_0 * (long)A_0 <= num)
		{
			if (unsorted)
			{
				if (A_2)
				{
					largest.쐲(A_0);
					쐲(largest);
					return largestValue = largest.쐲();
				}
				smallest.쐲(A_0);
				쐲(smallest);
				return smallestValue = smallest.쐲();
			}
		}
		// Turns the rank into an ascending index: with 8 values and rank 2, the largest uses index
		// 6 and the smallest uses index 1.
		int num5 = ((!A_2) ? (A_0 - 1) : ((int)(num - A_0)));
		double result2;
		if (unsorted)
		{
			sg_䭽<double> sg_䭽2 = 쓹(false);
			result2 = sg_죜.쐲(sg_䭽2.춆(), 0, num5, sg_䭽2.첿() - 1);
		}
		else
		{
			result2 = 쓹(false).정(num5);
		}
		if (A_2)
		{
			largestValue = result2;
		}
		else
		{
			smallestValue = result2;
		}
		return result2;
	}

	internal void 쩪()
	{
		// Marks every cached result stale. Setting both rank caches to int.MinValue means no
		// clamped rank, which is always at least 1, can match them.
		statsDirty = (valuesDirty = (countDirty = (squaresDirty = (unsorted = true))));
		smallestRank = (largestRank = int.MinValue);
	}
}
