using System;

/// <summary>
/// The vector and triangular kernels of the dense matrices (Matrix.cs), as the BLAS routines of
/// the same names: matrices are column-major, element (i, j) at offset + i + j * stride.
/// </summary>
internal static class Blas
{
	internal enum TriangleKind
	{
		Upper,
		Lower
	}

	internal enum DiagonalType
	{
		NonUnit,
		Unit
	}

	internal enum TransposeMode
	{
		NoTranspose,
		Transpose
	}

	internal enum SideMode
	{
		Left
	}

	internal static void Swap(int n, double[] x, int xOffset, int xStride, double[] y, int yOffset, int yStride)
	{
		for (int i = 0; i < n; i++, xOffset += xStride, yOffset += yStride)
		{
			double temp = x[xOffset];
			x[xOffset] = y[yOffset];
			y[yOffset] = temp;
		}
	}

	internal static void Copy(int n, double[] x, int xOffset, int xStride, double[] y, int yOffset, int yStride)
	{
		for (int i = 0; i < n; i++, xOffset += xStride, yOffset += yStride)
		{
			y[yOffset] = x[xOffset];
		}
	}

	internal static double Dot(int n, double[] x, int xOffset, int xStride, double[] y, int yOffset, int yStride)
	{
		double sum = 0.0;
		for (int i = 0; i < n; i++, xOffset += xStride, yOffset += yStride)
		{
			sum += x[xOffset] * y[yOffset];
		}
		return sum;
	}

	/// <summary>y += alpha * x over n elements.</summary>
	internal static void Axpy(double alpha, double[] x, int xOffset, int xStride, double[] y, int yOffset, int yStride, int n)
	{
		if (alpha == 0.0)
		{
			return;
		}
		for (int i = 0; i < n; i++, xOffset += xStride, yOffset += yStride)
		{
			y[yOffset] += alpha * x[xOffset];
		}
	}

	/// <summary>The Euclidean norm, scaled on the way so that no square overflows or underflows.</summary>
	internal static double Nrm2(int n, double[] x, int xOffset, int xStride)
	{
		double scale = 0.0;
		double sum = 1.0;
		for (int i = 0; i < n; i++, xOffset += xStride)
		{
			double value = x[xOffset];
			if (value != 0.0)
			{
				double magnitude = Math.Abs(value);
				if (scale < magnitude)
				{
					sum = 1.0 + sum * (scale / magnitude) * (scale / magnitude);
					scale = magnitude;
				}
				else
				{
					sum += (magnitude / scale) * (magnitude / scale);
				}
			}
		}
		return scale * Math.Sqrt(sum);
	}

	/// <summary>Solves op(A) * x = b in place for the n x n triangle of A that triangle names.</summary>
	internal static void Trsv(TriangleKind triangle, DiagonalType diagonal, TransposeMode transpose, int n, double[] a, int aOffset, int aStride, double[] x, int xOffset, int xStride)
	{
		bool unit = diagonal == DiagonalType.Unit;
		if (transpose == TransposeMode.NoTranspose)
		{
			if (triangle == TriangleKind.Upper)
			{
				for (int j = n - 1; j >= 0; j--)
				{
					SolveColumn(j, 0, j, unit, a, aOffset + j * aStride, x, xOffset, xStride);
				}
			}
			else
			{
				for (int j = 0; j < n; j++)
				{
					SolveColumn(j, j + 1, n, unit, a, aOffset + j * aStride, x, xOffset, xStride);
				}
			}
			return;
		}
		if (triangle == TriangleKind.Upper)
		{
			for (int j = 0; j < n; j++)
			{
				SolveRow(j, 0, j, unit, a, aOffset + j * aStride, x, xOffset, xStride);
			}
		}
		else
		{
			for (int j = n - 1; j >= 0; j--)
			{
				SolveRow(j, j + 1, n, unit, a, aOffset + j * aStride, x, xOffset, xStride);
			}
		}
	}

	/// <summary>x[j] /= A(j, j), then x[first..last) -= x[j] * A(first..last, j).</summary>
	private static void SolveColumn(int j, int first, int last, bool unit, double[] a, int column, double[] x, int xOffset, int xStride)
	{
		int xj = xOffset + j * xStride;
		if (x[xj] == 0.0)
		{
			return;
		}
		if (!unit)
		{
			x[xj] /= a[column + j];
		}
		double temp = x[xj];
		for (int i = first; i < last; i++)
		{
			x[xOffset + i * xStride] -= temp * a[column + i];
		}
	}

	/// <summary>x[j] = (x[j] - A(first..last, j) . x[first..last)) / A(j, j).</summary>
	private static void SolveRow(int j, int first, int last, bool unit, double[] a, int column, double[] x, int xOffset, int xStride)
	{
		int xj = xOffset + j * xStride;
		double temp = x[xj];
		for (int i = first; i < last; i++)
		{
			temp -= a[column + i] * x[xOffset + i * xStride];
		}
		x[xj] = unit ? temp : temp / a[column + j];
	}

	/// <summary>Solves op(A) * X = alpha * B in place for the m x n matrix B (A on the left).</summary>
	internal static void Trsm(SideMode side, TriangleKind triangle, DiagonalType diagonal, TransposeMode transpose, int m, int n, double alpha, double[] a, int aOffset, int aStride, double[] b, int bOffset, int bStride)
	{
		for (int j = 0; j < n; j++)
		{
			int column = bOffset + j * bStride;
			if (alpha != 1.0)
			{
				for (int i = 0; i < m; i++)
				{
					b[column + i] *= alpha;
				}
			}
			Trsv(triangle, diagonal, transpose, m, a, aOffset, aStride, b, column, 1);
		}
	}
}

/// <summary>
/// The least-squares kernels of the dense matrices (Matrix.cs), as the LAPACK routines of the same
/// names (column-major; pivot indices are 1-based, as LAPACK gives them).
/// </summary>
internal static class Lapack
{
	private const double Epsilon = 1.1102230246251565E-16;

	private const double SafeMinimum = 2.2250738585072014E-308;

	/// <summary>A norm of the m x n matrix: 'M' largest magnitude, '1'/'O' column sums, 'I' row sums, 'F'/'E' Frobenius.</summary>
	internal static double Lange(char norm, int m, int n, double[] a, int aOffset, int aStride, double[] work, int workOffset)
	{
		double result = 0.0;
		if (norm == 'M')
		{
			for (int j = 0; j < n; j++)
			{
				for (int i = 0; i < m; i++)
				{
					double value = Math.Abs(a[aOffset + i + j * aStride]);
					if (value > result || double.IsNaN(value))
					{
						result = value;
					}
				}
			}
		}
		else if (norm == '1' || norm == 'O')
		{
			for (int j = 0; j < n; j++)
			{
				double sum = 0.0;
				for (int i = 0; i < m; i++)
				{
					sum += Math.Abs(a[aOffset + i + j * aStride]);
				}
				result = Math.Max(result, sum);
			}
		}
		else if (norm == 'I')
		{
			Array.Clear(work, workOffset, m);
			for (int j = 0; j < n; j++)
			{
				for (int i = 0; i < m; i++)
				{
					work[workOffset + i] += Math.Abs(a[aOffset + i + j * aStride]);
				}
			}
			for (int i = 0; i < m; i++)
			{
				result = Math.Max(result, work[workOffset + i]);
			}
		}
		else
		{
			double sum = 0.0;
			for (int j = 0; j < n; j++)
			{
				double column = Blas.Nrm2(m, a, aOffset + j * aStride, 1);
				sum += column * column;
			}
			result = Math.Sqrt(sum);
		}
		return result;
	}

	/// <summary>
	/// Multiplies the m x n matrix ('G'), or its upper ('U') or lower ('L') triangle, by cto / cfrom
	/// in steps that neither overflow nor underflow.
	/// </summary>
	internal static void Lascl(char type, int lowerBandwidth, int upperBandwidth, double cfrom, double cto, int m, int n, double[] a, int aOffset, int aStride)
	{
		double small = SafeMinimum;
		double big = 1.0 / small;
		bool done;
		do
		{
			double multiplier;
			double from1 = cfrom * small;
			if (from1 == cfrom)
			{
				// cfrom is infinite: the quotient is a signed zero or NaN.
				multiplier = cto / cfrom;
				done = true;
			}
			else
			{
				double to1 = cto / big;
				if (to1 == cto)
				{
					// cto is zero or infinite: multiplying by it gives the right result.
					multiplier = cto;
					done = true;
					cfrom = 1.0;
				}
				else if (Math.Abs(from1) > Math.Abs(cto) && cto != 0.0)
				{
					multiplier = small;
					done = false;
					cfrom = from1;
				}
				else if (Math.Abs(to1) > Math.Abs(cfrom))
				{
					multiplier = big;
					done = false;
					cto = to1;
				}
				else
				{
					multiplier = cto / cfrom;
					done = true;
				}
			}
			for (int j = 0; j < n; j++)
			{
				int first = type == 'L' ? j : 0;
				int last = type == 'U' ? Math.Min(j + 1, m) : m;
				for (int i = first; i < last; i++)
				{
					a[aOffset + i + j * aStride] *= multiplier;
				}
			}
		}
		while (!done);
	}

	/// <summary>
	/// QR factorization with column pivoting of the m x n matrix: R in the upper triangle, the
	/// reflectors below it with their factors in tau. Columns whose pivot entry is nonzero on entry
	/// go to the front and are not pivoted; on return pivot[j] is the 1-based original column now
	/// at j. work holds 3 * n values.
	/// </summary>
	internal static void Geqp3(int m, int n, double[] a, int aOffset, int aStride, int[] pivot, int pivotOffset, double[] tau, int tauOffset, double[] work, int workOffset)
	{
		int fixedCount = 0;
		for (int j = 0; j < n; j++)
		{
			if (pivot[pivotOffset + j] != 0)
			{
				if (j != fixedCount)
				{
					Blas.Swap(m, a, aOffset + j * aStride, 1, a, aOffset + fixedCount * aStride, 1);
					pivot[pivotOffset + j] = pivot[pivotOffset + fixedCount];
					pivot[pivotOffset + fixedCount] = j + 1;
				}
				else
				{
					pivot[pivotOffset + j] = j + 1;
				}
				fixedCount++;
			}
			else
			{
				pivot[pivotOffset + j] = j + 1;
			}
		}
		int norms = workOffset;
		int exactNorms = workOffset + n;
		int scratch = workOffset + 2 * n;
		double tolerance = Math.Sqrt(2.0 * Epsilon);
		int count = Math.Min(m, n);
		for (int i = 0; i < count; i++)
		{
			if (i >= fixedCount)
			{
				if (i == fixedCount)
				{
					for (int j = i; j < n; j++)
					{
						work[norms + j] = work[exactNorms + j] = Blas.Nrm2(m - i, a, aOffset + i + j * aStride, 1);
					}
				}
				int best = i;
				for (int j = i + 1; j < n; j++)
				{
					if (Math.Abs(work[norms + j]) > Math.Abs(work[norms + best]))
					{
						best = j;
					}
				}
				if (best != i)
				{
					Blas.Swap(m, a, aOffset + best * aStride, 1, a, aOffset + i * aStride, 1);
					int index = pivot[pivotOffset + best];
					pivot[pivotOffset + best] = pivot[pivotOffset + i];
					pivot[pivotOffset + i] = index;
					work[norms + best] = work[norms + i];
					work[exactNorms + best] = work[exactNorms + i];
				}
			}
			int diagonal = aOffset + i + i * aStride;
			double beta = a[diagonal];
			tau[tauOffset + i] = Larfg(m - i, ref beta, a, diagonal + 1, 1);
			if (i < n - 1)
			{
				a[diagonal] = 1.0;
				ApplyLeft(m - i, n - i - 1, a, diagonal, 1, tau[tauOffset + i], a, diagonal + aStride, aStride, work, scratch);
			}
			a[diagonal] = beta;
			if (i < fixedCount)
			{
				continue;
			}
			// Downdates the partial column norms; one that lost too much is computed again.
			for (int j = i + 1; j < n; j++)
			{
				if (work[norms + j] != 0.0)
				{
					double ratio = Math.Abs(a[aOffset + i + j * aStride]) / work[norms + j];
					double temp = Math.Max(0.0, 1.0 - ratio * ratio);
					double check = work[norms + j] / work[exactNorms + j];
					if (temp * check * check <= tolerance)
					{
						work[norms + j] = i < m - 1 ? Blas.Nrm2(m - i - 1, a, aOffset + i + 1 + j * aStride, 1) : 0.0;
						work[exactNorms + j] = work[norms + j];
					}
					else
					{
						work[norms + j] *= Math.Sqrt(temp);
					}
				}
			}
		}
	}

	/// <summary>
	/// One step of incremental condition estimation: given the estimate sest of the largest (job 1)
	/// or smallest (job 2) singular value of a triangle with singular vector x (j values), and the
	/// new column w (j values) with diagonal gamma, gives the new estimate and the sine and cosine
	/// that extend x.
	/// </summary>
	internal static void Laic1(int job, int j, double[] x, int xOffset, double sest, double[] w, int wOffset, double gamma, out double estimate, out double s, out double c)
	{
		double alpha = Blas.Dot(j, x, xOffset, 1, w, wOffset, 1);
		double absAlpha = Math.Abs(alpha);
		double absGamma = Math.Abs(gamma);
		double absEst = Math.Abs(sest);
		double s1;
		double s2;
		double temp;
		if (job == 1)
		{
			if (sest == 0.0)
			{
				s1 = Math.Max(absGamma, absAlpha);
				if (s1 == 0.0)
				{
					s = 0.0;
					c = 1.0;
					estimate = 0.0;
					return;
				}
				s = alpha / s1;
				c = gamma / s1;
				temp = Math.Sqrt(s * s + c * c);
				s /= temp;
				c /= temp;
				estimate = s1 * temp;
				return;
			}
			if (absGamma <= Epsilon * absEst)
			{
				s = 1.0;
				c = 0.0;
				temp = Math.Max(absEst, absAlpha);
				s1 = absEst / temp;
				s2 = absAlpha / temp;
				estimate = temp * Math.Sqrt(s1 * s1 + s2 * s2);
				return;
			}
			if (absAlpha <= Epsilon * absEst)
			{
				s = absGamma <= absEst ? 1.0 : 0.0;
				c = absGamma <= absEst ? 0.0 : 1.0;
				estimate = Math.Max(absGamma, absEst);
				return;
			}
			if (absEst <= Epsilon * absAlpha || absEst <= Epsilon * absGamma)
			{
				s1 = absGamma;
				s2 = absAlpha;
				if (s1 <= s2)
				{
					temp = s1 / s2;
					s = Math.Sqrt(1.0 + temp * temp);
					estimate = s2 * s;
					c = gamma / s2 / s;
					s = Math.CopySign(1.0, alpha) / s;
				}
				else
				{
					temp = s2 / s1;
					c = Math.Sqrt(1.0 + temp * temp);
					estimate = s1 * c;
					s = alpha / s1 / c;
					c = Math.CopySign(1.0, gamma) / c;
				}
				return;
			}
			double zeta1 = alpha / absEst;
			double zeta2 = gamma / absEst;
			double b = (1.0 - zeta1 * zeta1 - zeta2 * zeta2) * 0.5;
			c = zeta1 * zeta1;
			double t = b > 0.0 ? c / (b + Math.Sqrt(b * b + c)) : Math.Sqrt(b * b + c) - b;
			double sine = -zeta1 / t;
			double cosine = -zeta2 / (1.0 + t);
			temp = Math.Sqrt(sine * sine + cosine * cosine);
			s = sine / temp;
			c = cosine / temp;
			estimate = Math.Sqrt(t + 1.0) * absEst;
			return;
		}
		if (sest == 0.0)
		{
			estimate = 0.0;
			double sine = 1.0;
			double cosine = 0.0;
			if (Math.Max(absGamma, absAlpha) != 0.0)
			{
				sine = -gamma;
				cosine = alpha;
			}
			s1 = Math.Max(Math.Abs(sine), Math.Abs(cosine));
			s = sine / s1;
			c = cosine / s1;
			temp = Math.Sqrt(s * s + c * c);
			s /= temp;
			c /= temp;
			return;
		}
		if (absGamma <= Epsilon * absEst)
		{
			s = 0.0;
			c = 1.0;
			estimate = absGamma;
			return;
		}
		if (absAlpha <= Epsilon * absEst)
		{
			s = absGamma <= absEst ? 0.0 : 1.0;
			c = absGamma <= absEst ? 1.0 : 0.0;
			estimate = Math.Min(absGamma, absEst);
			return;
		}
		if (absEst <= Epsilon * absAlpha || absEst <= Epsilon * absGamma)
		{
			s1 = absGamma;
			s2 = absAlpha;
			if (s1 <= s2)
			{
				temp = s1 / s2;
				c = Math.Sqrt(1.0 + temp * temp);
				estimate = absEst * (temp / c);
				s = -(gamma / s2) / c;
				c = Math.CopySign(1.0, alpha) / c;
			}
			else
			{
				temp = s2 / s1;
				s = Math.Sqrt(1.0 + temp * temp);
				estimate = absEst / s;
				c = alpha / s1 / s;
				s = -Math.CopySign(1.0, gamma) / s;
			}
			return;
		}
		{
			double zeta1 = alpha / absEst;
			double zeta2 = gamma / absEst;
			double norma = Math.Max(1.0 + zeta1 * zeta1 + Math.Abs(zeta1 * zeta2), Math.Abs(zeta1 * zeta2) + zeta2 * zeta2);
			double test = 1.0 + 2.0 * (zeta1 - zeta2) * (zeta1 + zeta2);
			double sine;
			double cosine;
			if (test >= 0.0)
			{
				double b = (zeta1 * zeta1 + zeta2 * zeta2 + 1.0) * 0.5;
				c = zeta2 * zeta2;
				double t = c / (b + Math.Sqrt(Math.Abs(b * b - c)));
				sine = zeta1 / (1.0 - t);
				cosine = -zeta2 / t;
				estimate = Math.Sqrt(t + 4.0 * Epsilon * Epsilon * norma) * absEst;
			}
			else
			{
				double b = (zeta2 * zeta2 + zeta1 * zeta1 - 1.0) * 0.5;
				c = zeta1 * zeta1;
				double t = b >= 0.0 ? -c / (b + Math.Sqrt(b * b + c)) : b - Math.Sqrt(b * b + c);
				sine = -zeta1 / t;
				cosine = -zeta2 / (1.0 + t);
				estimate = Math.Sqrt(1.0 + t + 4.0 * Epsilon * Epsilon * norma) * absEst;
			}
			temp = Math.Sqrt(sine * sine + cosine * cosine);
			s = sine / temp;
			c = cosine / temp;
		}
	}

	/// <summary>
	/// Reduces the upper trapezoidal m x n matrix (m &lt;= n) to upper triangular form by
	/// orthogonal transformations from the right: A = [R 0] * Z, the reflectors in the last n - m
	/// columns and their factors in tau.
	/// </summary>
	internal static void Tzrzf(int m, int n, double[] a, int aOffset, int aStride, double[] tau, int tauOffset, double[] work, int workOffset)
	{
		int length = n - m;
		for (int i = m - 1; i >= 0; i--)
		{
			if (length == 0)
			{
				tau[tauOffset + i] = 0.0;
				continue;
			}
			int diagonal = aOffset + i + i * aStride;
			int tail = aOffset + i + m * aStride;
			double beta = a[diagonal];
			double factor = Larfg(length + 1, ref beta, a, tail, aStride);
			a[diagonal] = beta;
			tau[tauOffset + i] = factor;
			// Applies the reflector to rows 0..i-1 from the right: columns i and m..n-1 change.
			for (int r = 0; r < i; r++)
			{
				int row = aOffset + r;
				double sum = a[row + i * aStride];
				for (int k = 0; k < length; k++)
				{
					sum += a[row + (m + k) * aStride] * a[tail + k * aStride];
				}
				sum *= factor;
				a[row + i * aStride] -= sum;
				for (int k = 0; k < length; k++)
				{
					a[row + (m + k) * aStride] -= sum * a[tail + k * aStride];
				}
			}
		}
	}

	/// <summary>
	/// Overwrites the m x n matrix C with Q' * C (or Q * C), Q the product of the k reflectors that
	/// a QR factorization left below the diagonal of A.
	/// </summary>
	internal static void Ormqr(Blas.SideMode side, Blas.TransposeMode transpose, int m, int n, int k, double[] a, int aOffset, int aStride, double[] tau, int tauOffset, double[] c, int cOffset, int cStride, double[] work, int workOffset)
	{
		bool forward = transpose == Blas.TransposeMode.Transpose;
		for (int step = 0; step < k; step++)
		{
			int i = forward ? step : k - 1 - step;
			int diagonal = aOffset + i + i * aStride;
			double saved = a[diagonal];
			a[diagonal] = 1.0;
			ApplyLeft(m - i, n, a, diagonal, 1, tau[tauOffset + i], c, cOffset + i, cStride, work, workOffset);
			a[diagonal] = saved;
		}
	}

	/// <summary>
	/// Overwrites the m x n matrix C with Z' * C (or Z * C), Z the product of the k reflectors that
	/// Tzrzf left in the last l columns of A's first k rows.
	/// </summary>
	internal static void Ormrz(Blas.SideMode side, Blas.TransposeMode transpose, int m, int n, int k, int l, double[] a, int aOffset, int aStride, double[] tau, int tauOffset, double[] c, int cOffset, int cStride, double[] work, int workOffset)
	{
		bool forward = transpose == Blas.TransposeMode.Transpose;
		int tailRow = m - l;
		for (int step = 0; step < k; step++)
		{
			int i = forward ? step : k - 1 - step;
			double factor = tau[tauOffset + i];
			if (factor == 0.0)
			{
				continue;
			}
			int v = aOffset + i + tailRow * aStride;
			// H = I - tau * u * u' with u = (1 at row i, v' at rows m-l..m-1), zeros elsewhere.
			for (int j = 0; j < n; j++)
			{
				int column = cOffset + j * cStride;
				double sum = c[column + i];
				for (int r = 0; r < l; r++)
				{
					sum += a[v + r * aStride] * c[column + tailRow + r];
				}
				sum *= factor;
				c[column + i] -= sum;
				for (int r = 0; r < l; r++)
				{
					c[column + tailRow + r] -= sum * a[v + r * aStride];
				}
			}
		}
	}

	/// <summary>
	/// Makes the elementary reflector H = I - tau * (1, v')' * (1, v') with H * (alpha, x')' =
	/// (beta, 0)': alpha becomes beta, x (n - 1 values) becomes v; returns tau (0 when x is zero).
	/// </summary>
	private static double Larfg(int n, ref double alpha, double[] x, int xOffset, int xStride)
	{
		if (n <= 1)
		{
			return 0.0;
		}
		double norm = Blas.Nrm2(n - 1, x, xOffset, xStride);
		if (norm == 0.0)
		{
			return 0.0;
		}
		double beta = -Math.CopySign(Hypot(alpha, norm), alpha);
		double tau = (beta - alpha) / beta;
		double scale = 1.0 / (alpha - beta);
		for (int i = 0; i < n - 1; i++)
		{
			x[xOffset + i * xStride] *= scale;
		}
		alpha = beta;
		return tau;
	}

	private static double Hypot(double x, double y)
	{
		x = Math.Abs(x);
		y = Math.Abs(y);
		double larger = Math.Max(x, y);
		double smaller = Math.Min(x, y);
		if (smaller == 0.0)
		{
			return larger;
		}
		double ratio = smaller / larger;
		return larger * Math.Sqrt(1.0 + ratio * ratio);
	}

	/// <summary>C := (I - tau * v * v') * C for the m x n matrix C, v of m values (its first is 1).</summary>
	private static void ApplyLeft(int m, int n, double[] v, int vOffset, int vStride, double tau, double[] c, int cOffset, int cStride, double[] work, int workOffset)
	{
		if (tau == 0.0)
		{
			return;
		}
		for (int j = 0; j < n; j++)
		{
			work[workOffset + j] = Blas.Dot(m, c, cOffset + j * cStride, 1, v, vOffset, vStride);
		}
		for (int j = 0; j < n; j++)
		{
			Blas.Axpy(-tau * work[workOffset + j], v, vOffset, vStride, c, cOffset + j * cStride, 1, m);
		}
	}
}
