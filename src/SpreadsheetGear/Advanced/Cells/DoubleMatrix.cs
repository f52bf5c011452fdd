/*
 * DoubleMatrix is a column-major dense matrix over a double array: element (row, column) sits at
 * column*Stride + row + offset. It either owns its array (SetSize, Resize) or sits over another
 * buffer (Attach from a workspace, CreateView or SetView on a parent matrix), in which case writes
 * reach the shared array. Besides elementwise and block operations, it provides LU decomposition
 * with partial pivoting. LuDecompose records its row swaps in a Permutation, Solve applies that
 * permutation and two triangular passes, and Invert solves each column of an identity matrix. It
 * also has a transposed product, in-place transposes and simple least-squares line fits.
 */
using System;
using System.Threading.Tasks;

namespace SpreadsheetGear.Advanced.Cells
{
	internal partial class DoubleMatrix
	{
		private double[] data;
		/// <summary>
		/// Array position of element (0, 0).
		/// </summary>
		private int offset;
		private int rows;
		private int columns;
		/// <summary>
		/// Distance between the starts of adjacent columns; it is at least rows, and any extra
		/// slots are gaps.
		/// </summary>
		private int stride;
		/// <summary>
		/// Start of the region this matrix was sized or attached at; SetSize moves offset back
		/// here.
		/// </summary>
		private int baseOffset;
		/// <summary>
		/// Number of slots owned from baseOffset, checked by SetSize before reusing data.
		/// </summary>
		private int capacity;
		internal DoubleMatrix()
		{
		}

		/// <summary>
		/// Gets packed storage of its own, sized from the source, before copying.
		/// </summary>
		internal DoubleMatrix(DoubleMatrix source)
		{
			SetSize(source.Rows, source.Columns);
			CopyFrom(source);
		}

		internal DoubleMatrix(int rowCount, int columnCount)
		{
			SetSize(rowCount, columnCount);
		}

		/// <summary>
		/// E.g. stride 5 and offset 2 put (1, 3) at 3*5 + 1 + 2 = 18.
		/// </summary>
		internal double this[int row, int column]
		{
			get
			{
				return Data[column * Stride + row + offset];
			}
			set
			{
				Data[column * Stride + row + offset] = value;
			}
		}

		internal int Columns
		{
			get
			{
				return columns;
			}
		}

		internal int Stride
		{
			get
			{
				return stride;
			}
		}

		internal int ElementCount
		{
			get
			{
				return Rows * Columns;
			}
		}

		/// <summary>
		/// Adding Stride + 1 moves from (i, i) to (i + 1, i + 1).
		/// </summary>
		internal int DiagonalStride
		{
			get
			{
				return Stride + ElementStep;
			}
		}

		/// <summary>
		/// One column past the last, so the diagonal walk stops after (n-1, n-1); e.g. a packed 3×3
		/// matrix visits 0, 4 and 8 with an end of 9.
		/// </summary>
		internal int DiagonalEnd
		{
			get
			{
				return Offset + Columns * Stride;
			}
		}

		internal bool IsVectorOrSquare
		{
			get
			{
				return Rows == 1 || Columns == 1 || Rows == Columns;
			}
		}

		internal double[] Data
		{
			get
			{
				return data;
			}
		}

		internal int Offset
		{
			get
			{
				return offset;
			}
		}

		internal int Rows
		{
			get
			{
				return rows;
			}
		}

		internal int ElementStep
		{
			get
			{
				return 1;
			}
		}

		internal void AppendColumn(double value)
		{
			Resize(Rows, Columns + 1);
			// Resize leaves the new column unset, so it is filled with value for every row.
			FillColumn(Columns - 1, 0, Rows - 1, value);
		}

		internal void AddRows(int count)
		{
			Resize(Rows + count, Columns);
		}

		internal void Reset()
		{
			rows = (stride = (baseOffset = (offset = (columns = (capacity = 0)))));
			data = null;
		}

		internal void CopyFrom(DoubleMatrix source)
		{
			int rowCount = Rows;
			int columnCount = Columns;
			// When both strides equal the row count, the columns sit back to back and the whole
			// block goes in one call. The size used is this matrix's, not the source's.
			if (Stride == rowCount && source.Stride == rowCount)
			{
				뤶.裷(source.Data, source.Offset, Data, Offset, rowCount * columnCount);
				return;
			}
			for (int i = 0; i < columnCount; i++)
			{
				뤶.裷(source.Data, source.ColumnStart(i), Data, ColumnStart(i), rowCount);
			}
		}

		/// <summary>
		/// Bounds are inclusive; the block lands at this matrix's top-left corner.
		/// </summary>
		internal void CopyFrom(DoubleMatrix source, int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			int count = lastRow - firstRow + 1;
			for (int i = firstColumn; i <= lastColumn; i++)
			{
				뤶.裷(source.Data, source.IndexOf(firstRow, i), Data, ColumnStart(i - firstColumn), count);
			}
		}

		internal void RemoveColumn(int column)
		{
			if (column + 1 < Columns)
			{
				// Later columns move down by one column slot, gaps included.
				뤶.裷(data, ColumnStart(column + 1), data, ColumnStart(column), (Columns - (column + 1)) * Stride);
			}
			columns--;
		}

		internal void Exp()
		{
			for (int i = 0; i < Columns; i++)
			{
				int num = ColumnStart(i);
				for (int end = num + Rows; num < end; num++)
				{
					data[num] = Math.Exp(data[num]);
				}
			}
		}

		/// <summary>
		/// Numbers the block 1, 2, 3 and so on down each column in turn; e.g. a 2×2 block gets 1, 2
		/// in its first column and 3, 4 in its second.
		/// </summary>
		internal void FillSequence(int row, int column, int rowCount, int columnCount)
		{
			double value = 1.0;
			for (int i = 0; i < columnCount; i++)
			{
				int start = IndexOf(row, column + i);
				for (int j = 0; j < rowCount; j++)
				{
					data[start + j] = value;
					value += 1.0;
				}
			}
		}

		internal Vector GetColumn(int column)
		{
			return new Vector(Data, ColumnStart(column), ElementStep, Rows);
		}

		internal void GetColumn(out Vector vector, int column)
		{
			vector = new Vector(Data, ColumnStart(column), ElementStep, Rows);
		}

		internal int ColumnStart(int column)
		{
			return column * Stride + offset;
		}

		internal int IndexOf(int row, int column)
		{
			return column * Stride + row + offset;
		}

		/// <summary>
		/// The step is Stride, so the vector walks across the columns of one row and shares storage
		/// with the matrix.
		/// </summary>
		internal void GetRow(out Vector vector, int row)
		{
			vector = new Vector(Data, RowStart(row), Stride, Columns);
		}

		internal int RowStart(int row)
		{
			return row + offset;
		}

		/// <summary>
		/// Packs the matrix at start with its stride equal to rowCount.
		/// </summary>
		internal void Attach(double[] buffer, int start, int rowCount, int columnCount)
		{
			data = buffer;
			baseOffset = (offset = start);
			capacity = rowCount * columnCount;
			rows = (stride = rowCount);
			columns = columnCount;
		}

		internal void Log()
		{
			for (int i = 0; i < Columns; i++)
			{
				int num = ColumnStart(i);
				for (int end = num + Rows; num < end; num++)
				{
					data[num] = Math.Log(data[num]);
				}
			}
		}

		/// <summary>
		/// Doolittle LU in place, using Rows as the size. Multipliers of the unit lower factor are
		/// stored below the diagonal and the upper factor is stored on and above it. sign flips on
		/// each row swap, so DiagonalProduct(sign) gives the determinant.
		/// </summary>
		internal void LuDecompose(Permutation permutation, out int sign)
		{
			int size = Rows;
			sign = 1;
			for (int i = 0; i < size; i++)
			{
				double max = Math.Abs(this[i, i]);
				int pivot = i;
				for (int j = i + 1; j < size; j++)
				{
					double value = Math.Abs(this[j, i]);
					if (value > max)
					{
						max = value;
						pivot = j;
					}
				}
				if (pivot != i)
				{
					// Whole rows are swapped, including multipliers already stored, so the lower
					// factor stays consistent with the recorded permutation.
					SwapRows(i, pivot);
					if (permutation != null)
					{
						permutation.Swap(i, pivot);
					}
					sign = -sign;
				}
				double diagonal = this[i, i];
				// A zero pivot means the rest of the column is zero too. The column is left as it
				// is instead of being divided by zero, and the upper factor keeps a zero on its
				// diagonal.
				if (diagonal != 0.0)
				{
					for (int k = i + 1; k < size; k++)
					{
						double factor = this[k, i] / diagonal;
						this[k, i] = factor;
						for (int l = i + 1; l < size; l++)
						{
							Data[IndexOf(k, l)] -= factor * Data[IndexOf(i, l)];
						}
					}
				}
			}
		}

		internal double DiagonalProduct(int factor)
		{
			double product = factor;
			int end = DiagonalEnd;
			for (int i = Offset; i <= end; i += DiagonalStride)
			{
				product *= Data[i];
			}
			return product;
		}

		/// <summary>
		/// Requires this matrix to hold LuDecompose output and permutation to hold its swaps. Each
		/// identity column is solved in place through a column view of result.
		/// </summary>
		internal void Invert(Permutation permutation, DoubleMatrix result)
		{
			result.SetIdentity();
			int column = 0;
			Vector vector = default(Vector);
			while (column < Rows)
			{
				result.GetColumn(out vector, column);
				Solve(permutation, ref vector);
				column++;
			}
		}

		internal void Solve(Permutation permutation, ref Vector vector)
		{
			// The permutation is applied first, so the right-hand side matches the swapped rows.
			// The two triangular passes then work in place on the vector, in this order.
			permutation.Apply(ref vector);
			SolveTriangular(xn.謐.裷, xn.xq.親, xn.xo.親, this, ref vector);
			SolveTriangular(xn.謐.親, xn.xq.親, xn.xo.裷, this, ref vector);
		}

		/// <summary>
		/// Target (i, c) is the sum over k of left[k, i]·right[k, c], which gives leftᵀ·right; each
		/// inner dot runs over left.Rows contiguous elements. In the parallel branch each task
		/// writes only its own column; it is taken only with more than one column and
		/// Rows*left.Rows of at least 2500 (e.g. 50×50).
		/// </summary>
		internal void MultiplyTransposed(DoubleMatrix left, DoubleMatrix right)
		{
			if (겠.裷 && Columns > 1 && Rows * left.Rows >= 2500)
			{
				Parallel.For(0, Columns, column =>
				{
					MultiplyColumn(data, ColumnStart(column), Rows, left.Data, left.Offset, left.Stride, right.Data, right.ColumnStart(column), left.Rows);
				});
				return;
			}
			for (int i = 0; i < Columns; i++)
			{
				MultiplyColumn(data, ColumnStart(i), Rows, left.Data, left.Offset, left.Stride, right.Data, right.ColumnStart(i), left.Rows);
			}
		}

		private static void MultiplyColumn(double[] target, int targetOffset, int count, double[] left, int leftOffset, int leftStride, double[] right, int rightOffset, int length)
		{
			for (int i = 0; i < count; i++)
			{
				target[targetOffset + i] = Dot(left, leftOffset, right, rightOffset, length);
				leftOffset += leftStride;
			}
		}

		private static double Dot(double[] first, int firstOffset, double[] second, int secondOffset, int count)
		{
			double sum = 0.0;
			for (int i = 0; i < count; i++)
			{
				sum += first[firstOffset + i] * second[secondOffset + i];
			}
			return sum;
		}

		internal void Scale(int row, int column, double factor)
		{
			Data[IndexOf(row, column)] *= factor;
		}

		internal void Resize(int rowCount, int columnCount)
		{
			// Three cases: reallocate and repack when the array is too short; widen the stride in
			// place; or only change the dimensions.
			int required = offset + columnCount * Math.Max(Stride, rowCount);
			if (required > data.Length)
			{
				double[] array = new double[required];
				for (int i = 0; i < Columns; i++)
				{
					뤶.裷(data, ColumnStart(i), array, i * rowCount, Rows);
				}
				data = array;
				baseOffset = (offset = 0);
				stride = rowCount;
				capacity = required;
			}
			else if (rowCount > Stride)
			{
				int column = Columns;
				// Columns move from last to first because each destination lies beyond its source,
				// so no column is overwritten before it moves; column 0 stays put. E.g. a packed
				// 2×2 resized to 3 rows moves column 1 from slot 2 to slot 3.
				while (--column > 0)
				{
					뤶.裷(data, ColumnStart(column), data, offset + column * rowCount, Rows);
				}
				stride = rowCount;
			}
			rows = rowCount;
			columns = columnCount;
		}

		internal void Zero()
		{
			// Each column is cleared on its own, so a stride above Rows leaves the gaps alone.
			Fill(0, 0, Rows, Columns, 0.0);
		}

		internal void Fill(int row, int column, int rowCount, int columnCount, double value)
		{
			double[] array = Data;
			for (int i = 0; i < columnCount; i++)
			{
				int start = IndexOf(row, column + i);
				for (int j = 0; j < rowCount; j++)
				{
					array[start + j] = value;
				}
			}
		}

		internal void FillColumn(int column, int firstRow, int lastRow, double value)
		{
			int i = IndexOf(firstRow, column);
			// lastRow is inclusive; the element is written before the end check.
			for (int end = i + (lastRow - firstRow); true; i++)
			{
				data[i] = value;
				if (i == end)
				{
					break;
				}
			}
		}

		internal void SetIdentity()
		{
			for (int i = 0; i < Columns; i++)
			{
				double[] array = data;
				int num = ColumnStart(i);
				for (int end = num + Rows; num < end; num++)
				{
					array[num] = 0.0;
				}
				// For a non-square matrix, ones go only where the diagonal exists.
				if (i < Rows)
				{
					this[i, i] = 1.0;
				}
			}
		}

		internal void SetSize(int rowCount, int columnCount)
		{
			// The existing array is reused when capacity allows; its contents are not cleared.
			if (rowCount * columnCount > capacity)
			{
				data = new double[rowCount * columnCount];
				baseOffset = 0;
				capacity = data.Length;
			}
			rows = (stride = rowCount);
			columns = columnCount;
			offset = baseOffset;
		}

		internal void SetView(int row, int column, int rowCount, int columnCount)
		{
			// Narrows this matrix in place while keeping its stride; only SetSize moves offset
			// back to baseOffset.
			offset = IndexOf(row, column);
			rows = rowCount;
			columns = columnCount;
		}

		/// <summary>
		/// The view shares the parent's array and stride, so writes through it change the parent.
		/// </summary>
		internal void CreateView(DoubleMatrix view, int row, int column, int rowCount, int columnCount)
		{
			view.data = data;
			view.baseOffset = (view.offset = IndexOf(row, column));
			view.rows = rowCount;
			view.columns = columnCount;
			view.stride = stride;
			view.capacity = stride * columnCount;
		}

		internal static bool LinearFit(DoubleMatrix x, DoubleMatrix y, out double slope, out double intercept)
		{
			return LinearFit(x.GetColumn(0), y.GetColumn(0), out slope, out intercept);
		}

		/// <summary>
		/// slope = Σdx·dy / Σdx², intercept = meanY - slope·meanX; e.g. x {1,2,3} and y {2,4,6}
		/// give 4/2 = 2 and 0. A non-finite Σdx² fails the MaxValue test, and the result is false
		/// with NaN outputs. When sumProducts is 0, slope is 0, which avoids 0/0 when all x are
		/// equal.
		/// </summary>
		internal static bool LinearFit(Vector x, Vector y, out double slope, out double intercept)
		{
			double sumX = 0.0;
			double sumY = 0.0;
			int count = x.Count;
			for (int i = 0; i < count; i++)
			{
				sumX += x[i];
				sumY += y[i];
			}
			double meanX = sumX / (double)count;
			double meanY = sumY / (double)count;
			double sumSquaresX = 0.0;
			double sumProducts = 0.0;
			for (int j = 0; j < count; j++)
			{
				double deltaX = x[j] - meanX;
				double deltaY = y[j] - meanY;
				sumProducts += deltaX * deltaY;
				sumSquaresX += deltaX * deltaX;
			}
			if (sumSquaresX <= double.MaxValue)
			{
				slope = ((sumProducts != 0.0) ? (sumProducts / sumSquaresX) : 0.0);
				intercept = meanY - slope * meanX;
				return true;
			}
			slope = (intercept = double.NaN);
			return false;
		}

		internal static bool FitThroughOrigin(DoubleMatrix x, DoubleMatrix y, out double slope)
		{
			return FitThroughOrigin(x.GetColumn(0), y.GetColumn(0), out slope);
		}

		/// <summary>
		/// slope = Σxy / Σx² with no intercept; e.g. x {1,2} and y {3,6} give 15/5 = 3.
		/// </summary>
		internal static bool FitThroughOrigin(Vector x, Vector y, out double slope)
		{
			double sumProducts = 0.0;
			double sumSquaresX = 0.0;
			int count = x.Count;
			for (int i = 0; i < count; i++)
			{
				double value = x[i];
				sumSquaresX += value * value;
				sumProducts += value * y[i];
			}
			if (sumSquaresX <= double.MaxValue)
			{
				slope = ((!(sumProducts == 0.0)) ? (sumProducts / sumSquaresX) : 0.0);
				return true;
			}
			slope = double.NaN;
			return false;
		}

		internal double Sum()
		{
			double total = 0.0;
			for (int i = 0; i < Columns; i++)
			{
				int num = Offset + i * Stride;
				for (int end = num + Rows; num < end; num++)
				{
					total += data[num];
				}
			}
			return total;
		}

		internal void SwapRows(int first, int second)
		{
			xn.裷(Columns, Data, RowStart(first), Stride, Data, RowStart(second), Stride);
		}

		/// <summary>
		/// Row i of the source becomes column i of this matrix, which must already be
		/// source.Columns × source.Rows.
		/// </summary>
		internal void CopyTransposed(DoubleMatrix source)
		{
			int count = source.Columns;
			int rowCount = source.Rows;
			for (int i = 0; i < rowCount; i++)
			{
				xn.詝(count, source.Data, source.RowStart(i), source.Stride, Data, ColumnStart(i), ElementStep);
			}
		}

		internal void Transpose()
		{
			int columnCount = Columns;
			int rowCount = Rows;
			// A single row or column is transposed by relabelling its dimensions. A row whose
			// stride is above 1 is first packed into consecutive slots, reading ahead of each
			// write.
			if (rowCount == 1)
			{
				if (stride != 1)
				{
					for (int i = 1; i < columnCount; i++)
					{
						data[offset + i] = data[IndexOf(0, i)];
					}
				}
				columns = 1;
				rows = (stride = columnCount);
			}
			else if (columnCount == 1)
			{
				// Element (0, c) is then at offset + c, where (c, 0) was.
				rows = (stride = 1);
				columns = rowCount;
			}
			else
			{
				// Any other shape goes to TransposeSquare, which uses Rows as the size for both
				// dimensions.
				TransposeSquare();
			}
		}

		/// <summary>
		/// For each i, swaps row i-1 to the right of the diagonal with column i-1 below it; e.g. a
		/// 3×3 matrix swaps (0,1)↔(1,0) and (0,2)↔(2,0), then (1,2)↔(2,1).
		/// </summary>
		internal void TransposeSquare()
		{
			int size = Rows;
			double[] array = data;
			int i = 1;
			while (i != size)
			{
				int upper = IndexOf(i - 1, i);
				int lower = IndexOf(i, i - 1);
				int j = i;
				while (true)
				{
					贩.詝(ref array[upper], ref array[lower]);
					upper += Stride;
					lower += ElementStep;
					int next = j + 1;
					j = next;
					if (next == size)
					{
						break;
					}
				}
				i++;
			}
		}

		internal static void SolveTriangular(xn.謐 triangle, xn.xq transpose, xn.xo diagonal, DoubleMatrix matrix, ref Vector vector)
		{
			xn.裷(triangle, transpose, diagonal, matrix.Rows, matrix.Data, matrix.Offset, matrix.Stride, vector.Values, vector.Offset, vector.Step);
		}
	}
}
