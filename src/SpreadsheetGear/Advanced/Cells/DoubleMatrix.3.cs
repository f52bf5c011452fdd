/*
 * Vector is a strided window over a double array: element k sits at Values[Offset + k*Step]. A
 * vector built over an existing array, such as a matrix column, row or workspace range, shares
 * that storage, so every write reaches the owner. The counting and copy constructors instead give
 * contiguous storage of its own with Offset 0 and Step 1. The loop-based methods walk from Offset
 * to Offset + Count*Step. The copy, dot and norm methods pass the same four fields on to the xn
 * helpers.
 */
using System;

namespace SpreadsheetGear.Advanced.Cells
{
	internal partial class DoubleMatrix
	{
		/// <summary>
		/// The fields are readonly, so a method that changes the window, such as RemoveAt, replaces
		/// the whole struct through ref instead of editing it.
		/// </summary>
		internal struct Vector
		{
			internal readonly double[] Values;

			internal readonly int Offset;

			internal readonly int Count;

			internal readonly int Step;

			internal Vector(int count)
			{
				Offset = 0;
				Step = 1;
				Values = new double[Count = count];
			}

			internal Vector(double[] values, int offset, int step, int count)
			{
				Values = values;
				Offset = offset;
				Step = step;
				Count = count;
			}

			/// <summary>
			/// Reads through the indexer, so a strided source becomes a packed copy that no longer
			/// shares storage with it.
			/// </summary>
			internal Vector(ref Vector source)
			{
				Values = new double[Count = source.Count];
				Offset = 0;
				Step = 1;
				for (int i = 0; i < Count; i++)
				{
					Values[i] = source[i];
				}
			}

			internal double this[int index]
			{
				get
				{
					return Values[Offset + index * Step];
				}
				set
				{
					Values[Offset + index * Step] = value;
				}
			}

			internal static void RemoveAt(ref Vector vector, int index)
			{
				// Only when elements follow index is there anything to move.
				if (index + 1 < vector.Count)
				{
					뤶.裷(vector.Values, vector.Offset + index + 1, vector.Values, vector.Offset + index, vector.Count - (index + 1));
				}
				// The vector is rebuilt over the same array with Count one less; copies made
				// earlier keep the old length.
				vector = new Vector(vector.Values, vector.Offset, vector.Step, vector.Count - 1);
			}

			internal double SumAbs()
			{
				double[] array = Values;
				// The end is one step past the last element; e.g. Offset 2, Step 3 and Count 4
				// give end 14, and the loop visits 2, 5, 8 and 11.
				int end = Offset + Count * Step;
				double sum = 0.0;
				for (int i = Offset; i < end; i += Step)
				{
					sum += Math.Abs(array[i]);
				}
				return sum;
			}

			internal double Sum()
			{
				double[] array = Values;
				int end = Offset + Count * Step;
				double sum = 0.0;
				for (int i = Offset; i < end; i += Step)
				{
					sum += array[i];
				}
				return sum;
			}

			/// <summary>
			/// With Count 0 the sum is 0.0, so the result is 0/0 = NaN rather than an exception.
			/// </summary>
			internal double Mean()
			{
				return Sum() / (double)Count;
			}

			internal static void AddScaled(double factor, ref Vector source, ref Vector target)
			{
				xn.裷(factor, source.Values, source.Offset, source.Step, target.Values, target.Offset, target.Step, target.Count);
			}

			/// <summary>
			/// The length comes from this vector's Count, not from the source's.
			/// </summary>
			internal void CopyFrom(Vector source)
			{
				xn.詝(Count, source.Values, source.Offset, source.Step, Values, Offset, Step);
			}

			internal void CopyFrom(ref Vector source)
			{
				xn.詝(Count, source.Values, source.Offset, source.Step, Values, Offset, Step);
			}

			/// <summary>
			/// Copies the given count instead of this vector's Count, for filling only a prefix.
			/// </summary>
			internal void CopyFrom(ref Vector source, int count)
			{
				xn.詝(count, source.Values, source.Offset, source.Step, Values, Offset, Step);
			}

			internal static double Dot(ref Vector first, ref Vector second)
			{
				return xn.親(first.Count, first.Values, first.Offset, first.Step, second.Values, second.Offset, second.Step);
			}

			internal void Add(double value)
			{
				double[] array = Values;
				int end = Offset + Count * Step;
				for (int i = Offset; i < end; i += Step)
				{
					array[i] += value;
				}
			}

			internal void Exp()
			{
				double[] array = Values;
				int num = Offset;
				int end = num + Count * Step;
				while (num < end)
				{
					array[num] = Math.Exp(array[num]);
					num += Step;
				}
			}

			/// <summary>
			/// Returns the array position of the element, not the element's value.
			/// </summary>
			internal int IndexOf(int index)
			{
				return Offset + index * Step;
			}

			/// <summary>
			/// Shares Values, and start counts elements, so it is scaled by Step; e.g. Offset 1,
			/// Step 4 and Slice(2, 3) give Offset 9.
			/// </summary>
			internal Vector Slice(int start, int count)
			{
				return new Vector(Values, Offset + start * Step, Step, count);
			}

			internal void Slice(out Vector slice, int start, int count)
			{
				slice = new Vector(Values, Offset + start * Step, Step, count);
			}

			/// <summary>
			/// max starts at 0, so an empty vector gives 0, and a NaN entry never replaces max
			/// because the comparison is false.
			/// </summary>
			internal double MaxAbs()
			{
				double[] array = Values;
				int end = Offset + Count * Step;
				double max = 0.0;
				for (int i = Offset; i < end; i += Step)
				{
					if (Math.Abs(array[i]) > max)
					{
						max = Math.Abs(array[i]);
					}
				}
				return max;
			}

			internal double Norm()
			{
				return xn.親(Count, Values, Offset, Step);
			}

			internal void Scale(double factor)
			{
				double[] array = Values;
				int end = Offset + Count * Step;
				int num = Offset;
				while (num < end)
				{
					array[num] *= factor;
					num += Step;
				}
			}

			/// <summary>
			/// Only slots on the stride are written; the slots between them keep their values.
			/// </summary>
			internal void Fill(double value)
			{
				double[] array = Values;
				int end = Offset + Count * Step;
				int num = Offset;
				while (num < end)
				{
					array[num] = value;
					num += Step;
				}
			}

			internal void Clear()
			{
				double[] array = Values;
				int end = Offset + Count * Step;
				int num = Offset;
				while (num < end)
				{
					array[num] = 0.0;
					num += Step;
				}
			}

			/// <summary>
			/// first and second are element positions, scaled by Step in the same way as the
			/// indexer.
			/// </summary>
			internal void Swap(int first, int second)
			{
				贩.詝(ref Values[first * Step + Offset], ref Values[second * Step + Offset]);
			}
		}
	}
}
