/*
 * Holds a row permutation as a window into a shared int buffer, so a workspace can hand out index
 * storage without allocating new arrays. Attach writes the identity mapping into the window. Swap
 * records each row exchange that LU decomposition makes. Apply then reorders a vector in place so
 * that its entries follow the same row order. Reset drops the buffer reference so that the object
 * can be attached again.
 */
using System.Reflection;

namespace SpreadsheetGear.Advanced.Cells
{
	internal partial class DoubleMatrix
	{
		[DefaultMember("Item")]
		internal class Permutation
		{
			private static readonly int[] Empty = new int[0];

			private int[] indices;

			private int offset;

			private int length;

			internal Permutation()
			{
				indices = Empty;
			}

			internal int[] Indices
			{
				get
				{
					return indices;
				}
			}

			internal int Offset
			{
				get
				{
					return offset;
				}
			}

			internal int Length
			{
				get
				{
					return length;
				}
			}

			internal void Reset()
			{
				indices = Empty;
				length = 0;
				offset = 0;
			}

			/// <summary>
			/// Writes 0 to count-1 into buffer[start..start+count-1], which is the identity
			/// mapping; e.g. start 5 and count 3 give buffer[5..7] = 0, 1, 2.
			/// </summary>
			internal void Attach(int[] buffer, int start, int count)
			{
				indices = buffer;
				offset = start;
				length = count;
				for (int i = 0; i < count; i++)
				{
					buffer[i + start] = i;
				}
			}

			internal void Apply(ref Vector vector)
			{
				Permute(indices, offset, vector.Values, vector.Offset, vector.Step, Length);
			}

			internal void Swap(int first, int second)
			{
				if (first != second)
				{
					int num = indices[offset + first];
					indices[offset + first] = indices[offset + second];
					indices[offset + second] = num;
				}
			}

			/// <summary>
			/// Reorders values in place so that the new entry k is the old entry order[k], one
			/// cycle at a time and with one saved value per cycle. A cycle is rotated only from its
			/// smallest index, found by walking until num is at most i; e.g. order {1,2,0} turns
			/// v0,v1,v2 into v1,v2,v0.
			/// </summary>
			private static void Permute(int[] order, int start, double[] values, int valueOffset, int valueStep, int count)
			{
				for (int i = 0; i < count; i++)
				{
					int num = order[start + i];
					while (num > i)
					{
						num = order[start + num];
					}
					// The walk reached an index below i, so this cycle was already rotated when
					// that index came up.
					if (num < i)
					{
						continue;
					}
					int next = order[start + num];
					// A fixed point (order[i] == i) needs no move.
					if (next != i)
					{
						double saved = values[valueOffset + i * valueStep];
						while (next != i)
						{
							values[valueOffset + num * valueStep] = values[valueOffset + next * valueStep];
							num = next;
							next = order[start + num];
						}
						values[valueOffset + num * valueStep] = saved;
					}
				}
			}
		}
	}
}
