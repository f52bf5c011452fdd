/*
 * Mark snapshots the workspace's four counters. Restore resets each matrix and permutation handed
 * out after the snapshot, newest first, so that their pooled objects drop their buffers. It then
 * moves the int and double used counts back.
 */
namespace SpreadsheetGear.Advanced.Cells
{
	internal partial class DoubleMatrix
	{
		internal partial class Workspace
		{
			internal struct Mark
			{
				private int intsUsed;

				private int matrixCount;

				private int doublesUsed;

				private int permutationCount;

				internal void Restore(Workspace workspace)
				{
					// The counters are moved down one at a time so that each pooled object past
					// the mark gets its Reset.
					while (workspace.matrixCount > matrixCount)
					{
						DoubleMatrix[] array = workspace.matrices;
						array[--workspace.matrixCount].Reset();
					}
					while (workspace.permutationCount > permutationCount)
					{
						Permutation[] array2 = workspace.permutations;
						array2[--workspace.permutationCount].Reset();
					}
					workspace.intsUsed = intsUsed;
					workspace.doublesUsed = doublesUsed;
				}

				internal void Save(Workspace workspace)
				{
					intsUsed = workspace.intsUsed;
					matrixCount = workspace.matrixCount;
					doublesUsed = workspace.doublesUsed;
					permutationCount = workspace.permutationCount;
				}
			}
		}
	}
}
