using System;

internal partial class FormulaCore
{
	/// <summary>
	/// LINEST (49), TREND (50), LOGEST (51), GROWTH (52): the least-squares fit of known_y's on
	/// known_x's (1, 2, 3, ... when left out) through Matrix.LeastAngleSolver, which drops collinear
	/// columns (their coefficients are 0). LOGEST and GROWTH fit ln(y) (a y &lt;= 0: #NUM!). LINEST
	/// and LOGEST give the coefficients last variable first, then the constant, and with stats four
	/// more rows (standard errors; R² and the standard error of y; F and the degrees of freedom; the
	/// regression and residual sums of squares; #N/A elsewhere). TREND and GROWTH give the fitted
	/// values at new_x's (known_x's when left out). Arguments that are no numbers: #VALUE!; sizes
	/// that do not match: #REF!.
	/// </summary>
	internal sealed class RegressionFunction : VariableArgumentFunction
	{
		internal RegressionFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, (NodeFlags)16384, arguments, functionId)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			int id = GetFunctionNumber();
			bool logarithmic = id == 51 || id == 52;
			bool estimate = id == 49 || id == 51;
			double[,] y = MMultFunction.ReadNumbers(ref state, dji[0]);
			double[,] x = ReadOptional(ref state, 1);
			double[,] newX = estimate ? null : ReadOptional(ref state, 2);
			int constantIndex = estimate ? 2 : 3;
			bool hasConstant = ChildCount() <= constantIndex || dji[constantIndex].EvaluateBoolOr(ref state, true);
			bool stats = estimate && ChildCount() > 3 && dji[3].EvaluateBoolOr(ref state, false);
			if (!state.IsSuccess())
			{
				result.SetErrorFrom(ref state);
				return;
			}
			// Observations down a column (or a 2-D y with one x of its shape), or along a row.
			bool byRow = y.GetLength(0) == 1 && y.GetLength(1) > 1;
			int n = y.Length;
			int k;
			double[,] design;
			if (x == null)
			{
				k = 1;
				x = new double[byRow ? 1 : n, byRow ? n : 1];
				for (int i = 0; i < n; i++)
				{
					x[byRow ? 0 : i, byRow ? i : 0] = i + 1;
				}
			}
			if (x.GetLength(0) == y.GetLength(0) && x.GetLength(1) == y.GetLength(1))
			{
				k = 1;
			}
			else if (!byRow && y.GetLength(1) == 1 && x.GetLength(0) == n)
			{
				k = x.GetLength(1);
			}
			else if (byRow && x.GetLength(1) == n)
			{
				k = x.GetLength(0);
			}
			else
			{
				state.Error = SpreadsheetGear.ValueError.Ref;
				result.SetErrorFrom(ref state);
				return;
			}
			design = Variables(x, k, byRow && k > 1);
			double[] observed = new double[n];
			for (int i = 0; i < n; i++)
			{
				observed[i] = y[i / y.GetLength(1), i % y.GetLength(1)];
				if (logarithmic)
				{
					if (!(observed[i] > 0.0))
					{
						state.Error = SpreadsheetGear.ValueError.Num;
						result.SetErrorFrom(ref state);
						return;
					}
					observed[i] = Math.Log(observed[i]);
				}
			}
			int columns = hasConstant ? k + 1 : k;
			Matrix fit = new Matrix(n, columns);
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < k; j++)
				{
					fit[i, j] = design[i, j];
				}
				if (hasConstant)
				{
					fit[i, k] = 1.0;
				}
			}
			Matrix qr = new Matrix(fit);
			// The solve writes a coefficient's worth of rows when there are fewer rows than coefficients.
			Matrix yMatrix = new Matrix(Math.Max(n, columns), 1);
			yMatrix.SetView(0, 0, n, 1);
			for (int i = 0; i < n; i++)
			{
				yMatrix[i, 0] = observed[i];
			}
			Matrix.Vector solution = new Matrix.Vector(columns);
			bool[] removed;
			Matrix.LeastAngleSolver.Solve(fit, qr, yMatrix, ref solution, out removed, hasConstant, state.auxiliaryData);
			// The coefficients by variable (dropped ones 0), then the constant.
			double[] coefficients = new double[k];
			int[] position = new int[k];
			int source = 0;
			for (int j = 0; j < k; j++)
			{
				position[j] = removed != null && removed[j] ? -1 : source++;
				coefficients[j] = position[j] < 0 ? 0.0 : solution[position[j]];
			}
			double constant = hasConstant ? solution[fit.Cols - 1] : 0.0;
			if (!estimate)
			{
				WriteTrend(ref state, result, coefficients, constant, newX ?? x, k, byRow, logarithmic);
				return;
			}
			int width = k + 1;
			ValueTable values = result.CreateArray(stats ? 5 : 1, width);
			for (int j = 0; j < k; j++)
			{
				SetNumber(values, 0, k - 1 - j, logarithmic ? Math.Exp(coefficients[j]) : coefficients[j]);
			}
			SetNumber(values, 0, k, logarithmic ? Math.Exp(constant) : constant);
			if (!stats)
			{
				return;
			}
			Matrix.Vector predicted = new Matrix.Vector(n);
			for (int i = 0; i < n; i++)
			{
				double sum = constant;
				for (int j = 0; j < k; j++)
				{
					sum += coefficients[j] * design[i, j];
				}
				predicted[i] = sum;
			}
			Matrix.Vector errors = new Matrix.Vector(fit.Cols);
			Matrix.Vector actual = yMatrix.Col(0);
			for (int i = 0; i < n; i++)
			{
				actual[i] = observed[i];
			}
			Matrix.LeastAngleSolver.FitStatistics statistics = new Matrix.LeastAngleSolver.FitStatistics(n, fit.Cols, fit, actual, ref solution, ref predicted, ref errors, state.auxiliaryData, hasConstant);
			for (int row = 1; row < 5; row++)
			{
				for (int column = 0; column < width; column++)
				{
					values.GetItem(values.GetIndex(row, column)).SetValue(SpreadsheetGear.ValueError.NA);
				}
			}
			for (int j = 0; j < k; j++)
			{
				SetNumber(values, 1, k - 1 - j, position[j] < 0 ? 0.0 : errors[position[j]]);
			}
			if (hasConstant)
			{
				SetNumber(values, 1, k, errors[fit.Cols - 1]);
			}
			SetNumber(values, 2, 0, statistics.RSquared);
			SetNumber(values, 2, 1, statistics.StandardError);
			SetNumber(values, 3, 0, statistics.FStatistic);
			SetNumber(values, 3, 1, statistics.DegreesOfFreedom);
			SetNumber(values, 4, 0, statistics.RegressionSumOfSquares);
			SetNumber(values, 4, 1, statistics.ResidualSumOfSquares);
		}

		/// <summary>The argument's numbers, or null when it is left out (or empty).</summary>
		private double[,] ReadOptional(ref CalcEngine.CalcContext state, int index)
		{
			if (ChildCount() <= index)
			{
				return null;
			}
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			dji[index].CalcArray(ref state, value);
			bool empty = value.IsEmpty();
			state.PopSlot();
			return empty ? null : MMultFunction.ReadNumbers(ref state, dji[index]);
		}

		/// <summary>Observations by variable: n rows of k values (a row-wise x is turned).</summary>
		private static double[,] Variables(double[,] x, int k, bool turned)
		{
			int n = x.Length / k;
			double[,] design = new double[n, k];
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < k; j++)
				{
					design[i, j] = k == 1 ? x[i / x.GetLength(1), i % x.GetLength(1)] : turned ? x[j, i] : x[i, j];
				}
			}
			return design;
		}

		/// <summary>TREND and GROWTH: the fitted value at each point of points, in its shape.</summary>
		private static void WriteTrend(ref CalcEngine.CalcContext state, FormulaResult result, double[] coefficients, double constant, double[,] points, int k, bool byRow, bool logarithmic)
		{
			bool turned = byRow && k > 1;
			if (k > 1 && (turned ? points.GetLength(0) : points.GetLength(1)) != k)
			{
				state.Error = SpreadsheetGear.ValueError.Ref;
				result.SetErrorFrom(ref state);
				return;
			}
			double[,] design = Variables(points, k, turned);
			int rows = k == 1 ? points.GetLength(0) : turned ? 1 : design.GetLength(0);
			int columns = k == 1 ? points.GetLength(1) : turned ? design.GetLength(0) : 1;
			ValueTable values = result.CreateArray(rows, columns);
			for (int i = 0; i < design.GetLength(0); i++)
			{
				double sum = constant;
				for (int j = 0; j < k; j++)
				{
					sum += coefficients[j] * design[i, j];
				}
				SetNumber(values, i / columns, i % columns, logarithmic ? Math.Exp(sum) : sum);
			}
		}

		private static void SetNumber(ValueTable values, int row, int column, double number)
		{
			CalcValue item = values.GetItem(values.GetIndex(row, column));
			if (global::MathUtil.IsNumber(number))
			{
				item.SetValue(number);
			}
			else
			{
				item.SetValue(SpreadsheetGear.ValueError.Num);
			}
		}
	}
}
