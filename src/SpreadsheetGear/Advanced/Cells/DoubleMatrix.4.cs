/*
 * Workspace is a stack-style scratch allocator. It carves matrices, permutations, vectors and raw
 * ranges out of one int array and one double array, and tracks the used prefix of each with a
 * counter. Matrix and permutation objects come from pools that grow by doubling and are reused
 * after a Restore. Save pushes a Mark holding all counters. Restore pops the latest Mark and
 * resets everything handed out after it, so the calls must nest like a stack. When an array is too
 * small it is replaced by a larger one without copying: ranges handed out earlier keep pointing at
 * the old array, and new ranges start at the same used count in the new one.
 */
using System;

namespace SpreadsheetGear.Advanced.Cells
{
	internal partial class DoubleMatrix
	{
		internal partial class Workspace
		{
			private int[] ints;

			private int intsUsed;

			private DoubleMatrix[] matrices;

			private int matrixCount;

			private double[] doubles;

			private int doublesUsed;

			private Permutation[] permutations;

			private int permutationCount;

			private Mark[] marks;

			private int markCount;

			internal void EnsureIntCapacity(int count)
			{
				if (ints == null || intsUsed + count > ints.Length)
				{
					// Growth is at least 1.5 times the current length; e.g. length 10, 8 used and
					// 4 requested give max(12, 15) = 15, and a null array gives exactly the
					// requested count.
					int grown = ints?.Length * 3 / 2 ?? 0;
					ints = new int[Math.Max(intsUsed + count, grown)];
				}
			}

			internal void EnsureDoubleCapacity(int count)
			{
				if (doubles == null || doublesUsed + count > doubles.Length)
				{
					// This growth is based on the used count rather than the length; e.g. 8 used
					// and 4 requested give max(12, 12) = 12.
					doubles = new double[Math.Max(doublesUsed + count, doublesUsed * 3 / 2)];
				}
			}

			internal void AllocateInts(int count, out int[] buffer, out int start)
			{
				EnsureIntCapacity(count);
				buffer = ints;
				start = intsUsed;
				intsUsed += count;
			}

			internal DoubleMatrix AllocateMatrix(int rowCount, int columnCount)
			{
				// Capacity is ensured first, so doubles already refers to the array the matrix
				// will be attached to.
				EnsureDoubleCapacity(rowCount * columnCount);
				if (matrices == null)
				{
					matrices = new DoubleMatrix[2]
					{
						new DoubleMatrix(),
						new DoubleMatrix()
					};
				}
				else if (matrixCount == matrices.Length)
				{
					DoubleMatrix[] array = new DoubleMatrix[matrixCount * 2];
					뤶.裷(matrices, array, matrixCount);
					for (int i = matrixCount; i < array.Length; i++)
					{
						array[i] = new DoubleMatrix();
					}
					matrices = array;
				}
				int size = rowCount * columnCount;
				DoubleMatrix matrix = matrices[matrixCount];
				matrixCount++;
				// The matrix is attached packed, with its stride equal to rowCount, at the current
				// end of the used doubles.
				matrix.Attach(doubles, doublesUsed, rowCount, columnCount);
				doublesUsed += size;
				return matrix;
			}

			internal void AllocateDoubles(int count, out double[] buffer, out int start)
			{
				EnsureDoubleCapacity(count);
				buffer = doubles;
				start = doublesUsed;
				doublesUsed += count;
			}

			internal Permutation AllocatePermutation(int count)
			{
				EnsureIntCapacity(count);
				if (permutations == null)
				{
					permutations = new Permutation[2]
					{
						new Permutation(),
						new Permutation()
					};
				}
				else if (permutationCount == permutations.Length)
				{
					Permutation[] array = new Permutation[permutationCount * 2];
					뤶.裷(permutations, array, permutationCount);
					for (int i = permutationCount; i < array.Length; i++)
					{
						array[i] = new Permutation();
					}
					permutations = array;
				}
				Permutation permutation = permutations[permutationCount];
				permutationCount++;
				permutation.Attach(ints, intsUsed, count);
				intsUsed += count;
				return permutation;
			}

			internal Vector AllocateVector(int count)
			{
				// The counter advances before the vector is built, so its start is doublesUsed -
				// count.
				EnsureDoubleCapacity(count);
				doublesUsed += count;
				return new Vector(doubles, doublesUsed - count, 1, count);
			}

			internal void Restore()
			{
				// Pops the newest Mark; calls pair with Save in last-in, first-out order.
				marks[--markCount].Restore(this);
			}

			internal void Save()
			{
				if (marks == null || markCount == marks.Length)
				{
					// The Mark array starts at 4 slots and grows by half when full.
					Mark[] array = new Mark[Math.Max(4, markCount * 3 / 2)];
					if (markCount != 0)
					{
						뤶.裷(marks, array, markCount);
					}
					marks = array;
				}
				marks[markCount++].Save(this);
			}

			internal void SetIntsUsed(int count)
			{
				intsUsed = count;
			}

			internal void Release(DoubleMatrix matrix)
			{
				// Moving the used count back to the matrix's start also frees every double range
				// handed out after it. The matrix object stays counted in matrixCount until a
				// Restore.
				doublesUsed = matrix.Offset;
				matrix.Reset();
			}

			internal void Release(Permutation permutation)
			{
				intsUsed = permutation.Offset;
				permutation.Reset();
			}

			public Workspace()
			{
			}
		}
	}
}
