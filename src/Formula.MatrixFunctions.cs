internal partial class FormulaCore
{
	/// <summary>
	/// MDETERM(array) (163): the determinant of a square array of numbers (#VALUE! for another
	/// shape or an item that is no number), from its LU factors.
	/// </summary>
	internal sealed class MDetermFunction : VariableArgumentFunction
	{
		internal MDetermFunction(FormulaTokens.FormulaTokenCode kind, Formula2 array)
			: base(kind, (NodeFlags)16384, new Formula2[] { array }, 163)
		{
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return CloneFixedArity(context);
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			Matrix.Permutation permutation;
			int parity;
			Matrix matrix = MatrixFunctions.ReadFactored(ref state, dji[0], result, out permutation, out parity);
			if (matrix == null)
			{
				return;
			}
			result.SetValue(matrix.DiagonalProduct(parity));
		}
	}

	/// <summary>
	/// MINVERSE(array) (164): the inverse of a square array of numbers: #VALUE! for another shape
	/// or an item that is no number, #NUM! when the array is singular.
	/// </summary>
	internal sealed class MInverseFunction : VariableArgumentFunction
	{
		internal MInverseFunction(FormulaTokens.FormulaTokenCode kind, Formula2 array)
			: base(kind, (NodeFlags)16384, new Formula2[] { array }, 164)
		{
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return CloneFixedArity(context);
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			Matrix.Permutation permutation;
			int parity;
			Matrix matrix = MatrixFunctions.ReadFactored(ref state, dji[0], result, out permutation, out parity);
			if (matrix == null)
			{
				return;
			}
			int n = matrix.Rows;
			if (matrix.DiagonalProduct(parity) == 0.0)
			{
				state.Error = SpreadsheetGear.ValueError.Num;
				result.SetErrorFrom(ref state);
				return;
			}
			Matrix inverse = new Matrix(n, n);
			matrix.LuInverse(permutation, inverse);
			ValueTable values = result.CreateArray(n, n);
			for (int row = 0; row < n; row++)
			{
				for (int column = 0; column < n; column++)
				{
					values.GetItem(values.GetIndex(row, column)).SetValue(inverse[row, column]);
				}
			}
		}
	}

	internal static class MatrixFunctions
	{
		/// <summary>The argument as a square matrix of numbers, or null with the error in the state.</summary>
		internal static Matrix ReadSquare(ref CalcEngine.CalcContext state, Formula2 argument)
		{
			double[,] numbers = MMultFunction.ReadNumbers(ref state, argument);
			if (state.IsSuccess() && numbers.GetLength(0) != numbers.GetLength(1))
			{
				state.Error = SpreadsheetGear.ValueError.Value;
			}
			if (!state.IsSuccess())
			{
				return null;
			}
			Matrix matrix = new Matrix(numbers.GetLength(0), numbers.GetLength(1));
			for (int row = 0; row < numbers.GetLength(0); row++)
			{
				for (int column = 0; column < numbers.GetLength(1); column++)
				{
					matrix[row, column] = numbers[row, column];
				}
			}
			return matrix;
		}

		/// <summary>
		/// The argument as a square matrix in its LU factors (row permutation and parity out), or
		/// null with the error set on the result.
		/// </summary>
		internal static Matrix ReadFactored(ref CalcEngine.CalcContext state, Formula2 argument, FormulaResult result, out Matrix.Permutation permutation, out int parity)
		{
			Matrix matrix = ReadSquare(ref state, argument);
			if (matrix == null)
			{
				result.SetErrorFrom(ref state);
				permutation = null;
				parity = 0;
				return null;
			}
			permutation = new Matrix.Permutation();
			permutation.SetIdentity(matrix.Rows);
			matrix.Lu(permutation, out parity);
			return matrix;
		}
	}
}
