/*
 * Regression holds fit statistics for least-squares regressions. FitStatistics compares actual
 * values with already computed predictions to get sums of squares, R², F and the standard error.
 * For coefficient standard errors it builds XᵀX in workspace scratch space, LU-decomposes and
 * inverts it, and scales the inverse's diagonal by the residual variance. The scratch space is
 * bracketed by Save and Restore. ResidualVarianceRatio gives the degrees-of-freedom-adjusted ratio
 * of residual variance to total variance. CountSkipped maps an index among kept entries back past
 * removed ones.
 */
using System;

namespace SpreadsheetGear.Advanced.Cells
{
	internal partial class DoubleMatrix
	{
		internal class Regression
		{
			internal struct FitStatistics
			{
				internal double RSquared;

				internal double StandardError;

				internal double FStatistic;

				internal int DegreesOfFreedom;

				internal double RegressionSumOfSquares;

				internal double ResidualSumOfSquares;

				internal FitStatistics(int observations, int parameters, DoubleMatrix x, Vector actual, ref Vector coefficients, ref Vector predicted, ref Vector standardErrors, Workspace workspace, bool hasConstant)
				{
					standardErrors.Clear();
					// Degrees of freedom are clamped at 0 when there are more parameters than
					// observations.
					DegreesOfFreedom = Math.Max(observations - parameters, 0);
					ResidualSumOfSquares = 0.0;
					RegressionSumOfSquares = 0.0;
					// With a constant, the sums of squares are centred on the means; without one
					// they are taken about zero.
					if (hasConstant)
					{
						double sumActual = 0.0;
						double sumPredicted = 0.0;
						for (int i = 0; i < observations; i++)
						{
							sumActual += actual[i];
							sumPredicted += predicted[i];
						}
						double meanActual = sumActual / (double)observations;
						double meanPredicted = sumPredicted / (double)observations;
						double totalSumOfSquares = 0.0;
						for (int j = 0; j < observations; j++)
						{
							double actualValue = actual[j];
							totalSumOfSquares += (actualValue - meanActual) * (actualValue - meanActual);
							double predictedValue = predicted[j];
							RegressionSumOfSquares += (predictedValue - meanPredicted) * (predictedValue - meanPredicted);
							ResidualSumOfSquares += (actualValue - predictedValue) * (actualValue - predictedValue);
						}
						// A perfect fit gives R² 1 and an F that is NaN rather than a division by
						// zero.
						if (ResidualSumOfSquares != 0.0)
						{
							double ratio = ResidualSumOfSquares / totalSumOfSquares;
							RSquared = 1.0 - ratio;
							if (RSquared < 0.0)
							{
								RSquared = 0.0;
							}
							else if (RSquared > 1.0)
							{
								RSquared = 1.0;
							}
							// F = R²·df / (ratio·(observations - df - 1)); e.g. 10 observations
							// and 3 parameters give df 7 and a divisor term of 2, so R² 0.8 and
							// ratio 0.2 give 0.8·7/(0.2·2) = 14.
							FStatistic = RSquared * (double)DegreesOfFreedom / (ratio * (double)(observations - (DegreesOfFreedom + 1)));
						}
						else
						{
							RSquared = 1.0;
							FStatistic = double.NaN;
						}
					}
					else
					{
						double sumSquaresActual = 0.0;
						for (int i = 0; i < observations; i++)
						{
							double actualValue = actual[i];
							sumSquaresActual += actualValue * actualValue;
							double predictedValue = predicted[i];
							RegressionSumOfSquares += predictedValue * predictedValue;
							ResidualSumOfSquares += (actualValue - predictedValue) * (actualValue - predictedValue);
						}
						if (ResidualSumOfSquares != 0.0)
						{
							RSquared = RegressionSumOfSquares / sumSquaresActual;
							if (RSquared < 0.0)
							{
								RSquared = 0.0;
							}
							else if (RSquared > 1.0)
							{
								RSquared = 1.0;
							}
							// F = df·SSreg/SSres/parameters; e.g. df 8, SSreg 90, SSres 10 and 2
							// parameters give 36.
							FStatistic = ((double)DegreesOfFreedom * RegressionSumOfSquares / ResidualSumOfSquares / (double)parameters);
						}
						else
						{
							RSquared = 1.0;
							FStatistic = double.NaN;
						}
					}
					if (ResidualSumOfSquares != 0.0)
					{
						// StandardError holds the residual variance here and becomes its square
						// root only after the coefficient errors use it.
						double variance = (DegreesOfFreedom != 0) ? (ResidualSumOfSquares / (double)DegreesOfFreedom) : 0.0;
						StandardError = variance;
						// Without a workspace the coefficient errors stay cleared and only the
						// overall standard error is set.
						if (workspace != null)
						{
							// The finally block gives the scratch matrices and permutation back
							// even if the decomposition or inversion throws.
							workspace.Save();
							try
							{
								DoubleMatrix product = workspace.AllocateMatrix(parameters, parameters);
								for (int i = 0; i < parameters; i++)
								{
									// Entry (i, j) combines columns i and j of x over the first
									// observations rows. The product is symmetric, so only the
									// upper part is computed and then mirrored.
									product[i, i] = xn.親(observations, x.Data, x.ColumnStart(i), x.ElementStep, x.Data, x.ColumnStart(i), x.ElementStep);
									for (int j = i + 1; j < parameters; j++)
									{
										double value = xn.親(observations, x.Data, x.ColumnStart(i), x.ElementStep, x.Data, x.ColumnStart(j), x.ElementStep);
										product[i, j] = value;
										product[j, i] = value;
									}
								}
								Permutation permutation = workspace.AllocatePermutation(parameters);
								product.LuDecompose(permutation, out int sign);
								DoubleMatrix inverse = workspace.AllocateMatrix(parameters, parameters);
								product.Invert(permutation, inverse);
								for (int k = 0; k < parameters; k++)
								{
									// Abs keeps Sqrt from returning NaN when rounding makes a
									// diagonal entry of the inverse negative.
									standardErrors[k] = Math.Sqrt(Math.Abs(inverse[k, k] * StandardError));
								}
							}
							finally
							{
								workspace.Restore();
							}
						}
						StandardError = Math.Sqrt(StandardError);
					}
					else
					{
						standardErrors.Clear();
						StandardError = 0.0;
					}
				}
			}

			private static readonly double Tolerance = Math.Sqrt(20.0) * 1.4901161193847656E-08;

			private static readonly double SafeMinimum = 2.2250738585072014E-308 / 贩.親(-51);

			private static readonly double SafeMaximum = 1.0 / (2.2250738585072014E-308 / 贩.親(-51));

			/// <summary>
			/// Returns (SSres/(n - p - 1)) / (SStot/(n - 1)), which is one minus adjusted R², while
			/// rSquared gets the unadjusted 1 - SSres/SStot. Each row's prediction combines that
			/// row of x, walked by Stride across parameters columns, with the coefficients, plus
			/// the constant stored just after them.
			/// </summary>
			internal static double ResidualVarianceRatio(int originalParameters, int parameters, DoubleMatrix x, Vector actual, Vector coefficients, bool hasConstant, out double rSquared)
			{
				int rowCount = x.Rows;
				double constant = hasConstant ? coefficients[parameters] : 0.0;
				double mean = actual.Mean();
				double totalSumOfSquares = 0.0;
				double residualSumOfSquares = 0.0;
				for (int i = 0; i < rowCount; i++)
				{
					double predicted = xn.親(parameters, x.Data, x.IndexOf(i, 0), x.Stride, coefficients.Values, coefficients.Offset, 1) + constant;
					double value = actual[i];
					double residual = predicted - value;
					totalSumOfSquares += (value - mean) * (value - mean);
					residualSumOfSquares += residual * residual;
				}
				rSquared = 1.0 - residualSumOfSquares / totalSumOfSquares;
				int correction = 1;
				// When rows are fewer than originalParameters + 1, the correction raises both
				// denominators; e.g. 3 rows and 4 original parameters give 3 - 4 - 1 = -2 and a
				// correction of 3, so the total-variance divisor is 5.
				if (rowCount - originalParameters - 1 < 0)
				{
					correction -= rowCount - originalParameters - 1;
				}
				double totalVariance = totalSumOfSquares / (double)(rowCount - 1 + correction);
				return residualSumOfSquares / (double)(rowCount - parameters - 1 + correction) / totalVariance;
			}

			/// <summary>
			/// Counts removed flags up to the index-th kept entry, extending the scan by one for
			/// each removed flag it meets; e.g. {F,T,F,T,F} with index 2 gives 2, since kept entry
			/// 2 is original entry 4. A null array gives 0.
			/// </summary>
			private static int CountSkipped(bool[] removed, int index)
			{
				int count = 0;
				if (removed != null)
				{
					for (int i = 0; i <= index + count; i++)
					{
						if (removed[i])
						{
							count++;
						}
					}
				}
				return count;
			}
		}
	}
}
