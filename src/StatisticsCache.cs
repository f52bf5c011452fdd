/// <summary>
/// Computes statistics over a sheet area on demand, recomputing each one only after Invalidate
/// marks it dirty. Initialize sets the sheet and area and invalidates everything, so it must run
/// before any query. Each computation feeds an accumulator through Accumulate. Accumulate walks the
/// area while the value buffer is dirty, and replays the buffered numbers once the buffer has been
/// filled. Count, min/max/sum, deviation, buffered values, sort order and the last largest and
/// smallest k-th results each have their own dirty flag or cached rank.
/// </summary>
internal class StatisticsCache
{
	private Worksheet sheet;

	private AreaGrid area;

	private ValueBuffer values = new ValueBuffer();

	private readonly MinMaxSumAccumulator minMaxSum = new MinMaxSumAccumulator();

	private readonly SquaredDeviationAccumulator squaredDeviation = new SquaredDeviationAccumulator();

	private readonly CountAccumulator counter = new CountAccumulator();

	private readonly LargestValuesAccumulator largest = new LargestValuesAccumulator();

	private readonly SmallestValuesAccumulator smallest = new SmallestValuesAccumulator();

	private long count;

	private bool minMaxSumDirty;

	private bool valuesDirty;

	private bool unsorted;

	private bool countDirty;

	private bool deviationDirty;

	private int largestRank;

	private double largestValue;

	private int smallestRank;

	private double smallestValue;

	private void EnsureMinMaxSum()
	{
		bool flag = this.minMaxSumDirty;
		if (flag)
		{
			this.minMaxSum.Reset();
			this.Accumulate(this.minMaxSum);
			// The min/max/sum pass also counts, so it clears countDirty and spares a separate
			// counting pass.
			this.count = this.minMaxSum.GetCount();
			this.minMaxSumDirty = false;
			this.countDirty = false;
		}
	}

	private void EnsureDeviation()
	{
		bool flag = this.deviationDirty;
		if (flag)
		{
			// The mean comes from GetAverage, which brings min/max/sum up to date first.
			this.squaredDeviation.Reset(this.GetAverage());
			this.Accumulate(this.squaredDeviation);
			this.deviationDirty = false;
		}
	}

	private FastList<double> GetValuesCore(bool sorted)
	{
		// The count is gathered first so that Prepare can reserve exactly that many slots before
		// the buffer fills.
		long total = this.GetCount();
		bool flag = this.valuesDirty;
		if (flag)
		{
			this.values.Prepare(total);
			this.Accumulate(this.values);
			this.valuesDirty = false;
		}
		ValueBuffer result = this.values;
		// Sorting happens only on request and only once per invalidation. After that, unsorted
		// requests also receive the sorted buffer.
		bool flag2 = sorted & this.unsorted;
		if (flag2)
		{
			SortHelper.Sort(result);
			this.unsorted = false;
		}
		return result;
	}

	internal double GetAverage()
	{
		this.EnsureMinMaxSum();
		// With no numbers the sum is 0 and count is 0, so the average is NaN.
		return this.minMaxSum.GetSum() / (double)this.count;
	}

	internal double GetMinimum()
	{
		this.EnsureMinMaxSum();
		return this.minMaxSum.GetMinimum();
	}

	internal double GetMaximum()
	{
		this.EnsureMinMaxSum();
		return this.minMaxSum.GetMaximum();
	}

	internal double GetSum()
	{
		this.EnsureMinMaxSum();
		return this.minMaxSum.GetSum();
	}

	internal double GetCountAsDouble()
	{
		bool flag = this.countDirty;
		if (flag)
		{
			this.EnsureMinMaxSum();
		}
		return (double)this.count;
	}

	internal long GetCount()
	{
		bool flag = this.countDirty;
		if (flag)
		{
			this.counter.Reset();
			this.Accumulate(this.counter);
			this.count = this.counter.GetCount();
			this.countDirty = false;
		}
		return this.count;
	}

	internal double GetSumOfSquaredDeviations()
	{
		this.EnsureDeviation();
		return this.squaredDeviation.GetSumOfSquares();
	}

	internal FastList<double> GetValues(bool sorted)
	{
		return this.GetValuesCore(sorted);
	}

	internal void Initialize(Worksheet sheet, AreaGrid area)
	{
		this.sheet = sheet;
		this.area = area;
		this.Invalidate();
	}

	internal void Accumulate(INumberSink accumulator)
	{
		bool flag = this.valuesDirty;
		if (flag)
		{
			this.sheet.VisitAreas(this.area, accumulator);
		}
		else
		{
			ValueBuffer buffer = this.values;
			accumulator.AddNumbers(buffer.GetItems(), 0, buffer.GetCount());
		}
	}

	internal double GetKth(int rank, bool isPercent, bool fromLargest)
	{
		long total = this.GetCount();
		bool flag = total == 0L;
		double result;
		if (flag)
		{
			result = double.NegativeInfinity;
		}
		else
		{
			bool flag2 = isPercent;
			if (flag2)
			{
				// A percent rank is truncated toward zero: rank 25 over 10 numbers gives 2.5,
				// which becomes 2. The result is then clamped to the range 1..total.
				rank = (int)((double)rank / 100.0 * (double)total);
			}
			bool flag3 = rank < 1;
			if (flag3)
			{
				rank = 1;
			}
			else
			{
				bool flag4 = (long)rank > total;
				if (flag4)
				{
					rank = (int)total;
				}
			}
			bool flag5 = fromLargest;
			if (flag5)
			{
				bool flag6 = this.largestRank == rank;
				if (flag6)
				{
					result = this.largestValue;
					return result;
				}
				this.largestRank = rank;
			}
			else
			{
				bool flag7 = this.smallestRank == rank;
				if (flag7)
				{
					result = this.smallestValue;
					return result;
				}
				this.smallestRank = rank;
			}
			// Small ranks (10 or less, or rank² no more than total) on an unsorted buffer use a
			// bounded pass that keeps only rank values. For example, total 400 and rank 20 qualify
			// because 400 ≤ 400. Otherwise, or once the buffer is sorted, the code falls through
			// to the full buffer.
			bool flag8 = rank <= 10 || (long)rank * (long)rank <= total;
			if (flag8)
			{
				bool flag9 = this.unsorted;
				if (flag9)
				{
					bool flag10 = fromLargest;
					if (flag10)
					{
						this.largest.Reset(rank);
						this.Accumulate(this.largest);
						result = (this.largestValue = this.largest.GetThreshold());
						return result;
					}
					this.smallest.Reset(rank);
					this.Accumulate(this.smallest);
					result = (this.smallestValue = this.smallest.GetThreshold());
					return result;
				}
			}
			{
				FastList<double> sortedValues = this.GetValues(false);
				// Values are in ascending order, so with 10 numbers, largest rank 1 maps to index
				// 9 and smallest rank 1 maps to index 0.
				int index = fromLargest ? (int)(total - (long)rank) : rank - 1;
				double value;
				bool flag11 = this.unsorted;
				if (flag11)
				{
					value = MathUtil.SelectNth(sortedValues.GetItems(), 0, index, sortedValues.GetCount() - 1);
				}
				else
				{
					value = sortedValues.GetItem(index);
				}
				if (fromLargest)
				{
					this.largestValue = value;
				}
				else
				{
					this.smallestValue = value;
				}
				result = value;
			}
		}
		return result;
	}

	internal void Invalidate()
	{
		this.minMaxSumDirty = (this.valuesDirty = (this.countDirty = (this.deviationDirty = (this.unsorted = true))));
		// int.MinValue never equals a clamped rank, which is always at least 1, so the first
		// GetKth after Invalidate always recomputes.
		this.largestRank = (this.smallestRank = int.MinValue);
	}
}
