internal partial class FormulaCore
{
	/// <summary>
	/// The statistics accumulator of a calculation (CalcEngine.CalcContext.Stats): the function
	/// that collects, running count and sums, and two shared stacks (the collected values and, for
	/// MODE, their frequencies). A function saves the counters, collects into the stacks above them
	/// and restores the counters when done, so nested statistical functions share the stacks.
	/// </summary>
	internal sealed class StatsContext
	{
		/// <summary>What the collected values are for.</summary>
		internal enum EvalMode
		{
			None,
			Statistics,
			鳮
		}

		internal Formula2 CurrentFunction;

		internal EvalMode Mode;

		internal double EvaluateSum;

		internal double EvaluateSum2;

		internal int EvaluateCount;

		internal int Flags;

		/// <summary>Weekend pattern of WORKDAY/NETWORKDAYS: seven '0'/'1' characters from Monday.</summary>
		internal EscapedNameBuffer WeekendMask;

		/// <summary>Holidays are collected only between WindowStart and WindowEnd.</summary>
		internal bool HasDateWindow;

		internal int WindowStart;

		internal int WindowEnd;

		private double[] evaluationStack = new double[16];

		private int evaluations;

		private int[] frequencies = new int[16];

		private int frequencyCount;

		private int scopeDepth;

		internal double[] EvaluationStack()
		{
			return evaluationStack;
		}

		internal int Evaluations()
		{
			return evaluations;
		}

		internal void SetEvaluations(int count)
		{
			evaluations = count;
		}

		internal int[] Frequencies()
		{
			return frequencies;
		}

		internal int FrequencyCount()
		{
			return frequencyCount;
		}

		internal void SetFrequencyCount(int count)
		{
			frequencyCount = count;
		}

		internal void BeginScope()
		{
			scopeDepth++;
		}

		/// <summary>
		/// Scopes only nest: each function restores the counters it saved itself, so an enclosing
		/// function's values stay on the stacks. PERCENTRANK, PERCENTILE and RANK end one they did
		/// not begin.
		/// </summary>
		internal void EndScope()
		{
			scopeDepth--;
		}

		/// <summary>Pushes one collected number.</summary>
		internal void NextStatistical(double value)
		{
			if (evaluations == evaluationStack.Length)
			{
				System.Array.Resize(ref evaluationStack, evaluations * 2);
			}
			evaluationStack[evaluations++] = value;
		}

		/// <summary>
		/// A number of a two-pass sample statistic (Z.TEST, TTEST's two samples): with Flags=0 it is
		/// counted and summed, with Flags=1 its squared deviation from EvaluateSum, which by then
		/// holds the mean, is summed.
		/// </summary>
		internal void NextTwoPass(double value)
		{
			if (Flags == 0)
			{
				EvaluateCount++;
				EvaluateSum += value;
				return;
			}
			double deviation = value - EvaluateSum;
			EvaluateSum2 += deviation * deviation;
		}

		/// <summary>A value that is not a number is not collected.</summary>
		internal void NextStatistical()
		{
		}

		internal void AddValues(double[] values, int start, int count)
		{
			for (int i = 0; i < count; i++)
			{
				NextStatistical(values[start + i]);
			}
		}

		/// <summary>
		/// V3's run of formula cells: V1 hands a column's numbers as double[] (CellColumn.CellSlots),
		/// never an ArrayGuard[] (an ArrayGuard holds no number of its own), so no V1
		/// caller reaches this.
		/// </summary>
		internal void AddValues(Worksheet.ArrayGuard[] values, int start, int count)
		{
			if (count > 0)
			{
				throw new System.NotSupportedException("ArrayGuard[] values carry no numbers in V1; pass the column's double[] slots.");
			}
		}

		/// <summary>
		/// Counts a value for MODE: among the EvaluateCount values this call pushed, an equal one
		/// gets its frequency raised; a new one is pushed with frequency 1 and counted.
		/// </summary>
		internal void IncrementCount(double value)
		{
			for (int i = 0; i < EvaluateCount; i++)
			{
				if (evaluationStack[evaluations - EvaluateCount + i] == value)
				{
					frequencies[frequencyCount - EvaluateCount + i]++;
					return;
				}
			}
			NextStatistical(value);
			if (frequencyCount == frequencies.Length)
			{
				System.Array.Resize(ref frequencies, frequencyCount * 2);
			}
			frequencies[frequencyCount++] = 1;
			EvaluateCount++;
		}
	}
}
