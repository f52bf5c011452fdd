/*
 * Provides a column-major dense matrix that can act as a view into a shared array, along with a
 * strided vector view, an index permutation, a stack-style allocation pool and a least-squares
 * solver. MatrixPool hands out Matrix, Vector and Permutation objects that all point into its two
 * growable arrays, and Push and Pop bracket a region so everything allocated inside it is released
 * together. LeastAngleSolver.Solve takes its working memory from such a pool. It factors a working
 * copy of the design matrix with pivoted QR, estimates its conditioning, and drops the
 * worst-placed column while the error ratio keeps improving. FitStatistics then derives R squared,
 * F and per-coefficient standard errors, inverting the cross-product matrix through Lu and
 * LuInverse.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using static System.Math;

/// <summary>
/// Element (r, c) lives at _offset + c * _stride + r, so each column is contiguous and a row steps
/// by the stride. Several matrices and vectors may point into one array, and a write through any of
/// them is seen by all the others.
/// </summary>
internal class Matrix
{
    /// <summary>
    /// Backing array, which may be shared with other matrices, vectors or a MatrixPool.
    /// </summary>
    private double[] _values;
    /// <summary>
    /// Index of element (0, 0) inside _values.
    /// </summary>
    private int _offset;
    private int _rows;
    private int _cols;
    /// <summary>
    /// Distance between the starts of adjacent columns. Views made by SetView keep the parent's
    /// stride, so it can exceed _rows.
    /// </summary>
    private int _stride;
    /// <summary>
    /// Start index that SetSize returns _offset to. It is set by AdoptReference, AdoptColView and
    /// Resize.
    /// </summary>
    private int _origin;
    /// <summary>
    /// Number of elements from _origin that SetSize may reuse before it allocates a new array.
    /// </summary>
    private int _capacity;

    internal bool Equals(Matrix B)
    {
        return Equals(B.Rows, B.Cols, B.Values, B.Offset, B.Stride);
    }

    /// <summary>
    /// Compares this matrix with a column-major region of inValues at offset2 with column step
    /// stride2. When both strides equal the row count, a flat pass over TotalLength entries returns
    /// false on the first difference. If that pass finds none, the column-by-column loop below
    /// still runs and decides the result.
    /// </summary>
    internal bool Equals(int inRows, int inCols, double[] inValues, int offset2, int stride2)
    {
        if (_rows != inRows || _cols != inCols) return false;
        if (Stride == inRows && stride2 == inRows)
        {
            int len = TotalLength;
            for (int c = 0; c < len; c++)
                if ((_values[Offset + c] != inValues[offset2 + c])) return false;
        }
        // Walks by logical position, so padding between columns is ignored; for example, with
        // stride2 = 5, element (1, 2) is read from offset2 + 2 * 5 + 1 = offset2 + 11.
        for (int c = 0; c < inCols; c++)
            for (int r = 0; r < inRows; r++)
                if (this[r, c] != inValues[offset2 + c * stride2 + r]) return false;
        return true;
    }

    /// <summary>
    /// Leaves every field zero and _values null until SetSize or AdoptReference gives the matrix
    /// storage; MatrixPool creates its matrices this way.
    /// </summary>
    internal Matrix()
    {
    }

    /// <summary>
    /// SetSize gives this matrix its own compact storage with stride equal to the row count, and
    /// Copy then reads other column by column whenever other's stride differs.
    /// </summary>
    internal Matrix(Matrix other)
    {
        SetSize(other.Rows, other.Cols);
        Copy(other);
    }

    /// <summary>
    /// Wraps the caller's array without copying. _origin and _capacity stay zero, so any later
    /// SetSize to a non-empty shape allocates a fresh array instead of reusing this one.
    /// </summary>
    internal Matrix(double[] values, int rows, int cols, int offset, int stride)
    {
        _values = values;
        _rows = rows;
        _cols = cols;
        _offset = offset;
        _stride = stride;
    }

    internal Matrix(int rows, int cols)
    {
        SetSize(rows, cols);
    }

    /// <summary>
    /// No range check is made beyond the array's own; for example, with offset 4 and stride 3,
    /// element (2, 1) is at 1 * 3 + 2 + 4 = 9.
    /// </summary>
    internal double this[int row, int col]
    {
        get { return Values[col * Stride + row + _offset]; }
        set { Values[col * Stride + row + _offset] = value; }
    }

    internal int Cols => _cols;

    internal int Stride => _stride;

    /// <summary>
    /// Counts logical elements only, not the padding rows between columns when Stride exceeds Rows.
    /// </summary>
    internal int TotalLength => Rows * Cols;

    /// <summary>
    /// Step from (i, i) to (i + 1, i + 1): one column across plus one row down, so stride 4 gives
    /// 5.
    /// </summary>
    internal int DiagonalStride => Stride + RowStride;

    /// <summary>
    /// Index one column past the start of the last column, Offset + Cols * Stride; DiagonalProduct
    /// uses it as its loop bound.
    /// </summary>
    internal int EndOffset => Offset + Cols * Stride;

    internal bool IsVectorOrSquare => Rows == 1 || Cols == 1 || Rows == Cols;

    internal double[] Values => _values;

    internal int Offset => _offset;

    internal int Rows => _rows;

    /// <summary>
    /// Rows within a column are adjacent, so the step between them is always 1.
    /// </summary>
    internal int RowStride => 1;

    /// <summary>
    /// Resize keeps existing entries in place. FillCol's range is inclusive, hence Rows - 1 as its
    /// end.
    /// </summary>
    internal void AppendConstantColumn(double constantValue)
    {
        Resize(Rows, Cols + 1);
        FillCol(Cols - 1, 0, Rows - 1, constantValue);
    }

    /// <summary>
    /// The added rows are not cleared here; they hold whatever Resize leaves in that storage. Use
    /// the overload below when they need a value.
    /// </summary>
    internal void AugmentDown(int numRows)
    {
        Resize(Rows + numRows, Cols);
    }

    internal void AugmentDown(int numRows, double val)
    {
        Resize(Rows + numRows, Cols);
        // After Resize, Rows already includes the new rows, so Rows - numRows is the first added
        // row.
        Fill(Rows - numRows, 0, numRows, Cols, val);
    }

    /// <summary>
    /// Drops the array reference and zeroes every field, matching a freshly constructed matrix;
    /// MatrixPool's PoolMark.Restore relies on this.
    /// </summary>
    internal void Reset()
    {
        _rows = _stride = _origin = _offset = _cols = _capacity = 0;
        _values = null;
    }

    /// <summary>
    /// Treats src as a single column whose stride equals its length.
    /// </summary>
    internal static bool AssertSize(string key, ref Matrix srcAndDest, int rows, double[] src, int srcOffset)
    {
        return AssertSize(key, ref srcAndDest, rows, 1, src, srcOffset, rows);
    }

    /// <summary>
    /// Any non-null key returns true at once and leaves srcAndDest untouched. With a null key,
    /// srcAndDest ends up holding a rows x cols copy of src. True is returned only when it already
    /// held exactly those values. Otherwise it is filled in place, created, or resized first, and
    /// false is returned.
    /// </summary>
    internal static bool AssertSize(string key, ref Matrix srcAndDest, int rows, int cols, double[] src, int srcOffset, int srcStride)
    {
        if (key != null) return true;
        if (srcAndDest != null && srcAndDest.Rows == rows && srcAndDest.Cols == cols)
        {
            if (srcAndDest.Equals(rows, cols, src, srcOffset, srcStride))
            {
                Trace.WriteLine(key + ": Matched");
                return true;
            }
            // Same shape but different contents: values are copied into the existing storage with
            // no reallocation.
            srcAndDest.CopyArrayFull(rows, cols, src, srcOffset, srcStride);
            Trace.WriteLine(string.Format("{0}: Copied {1}", key, srcAndDest));
        }
        else if (srcAndDest == null)
        {
            srcAndDest = Matrix.Create(rows, cols, src, srcOffset, srcStride);
            Trace.WriteLine(string.Format("{0}: Created {1}", key, srcAndDest));
        }
        else
        {
            // The shape differs. SetSize reuses the array when its capacity is enough, and
            // CopyArrayFull then overwrites every logical element.
            srcAndDest.SetSize(rows, cols);
            srcAndDest.CopyArrayFull(rows, cols, src, srcOffset, srcStride);
            Trace.WriteLine(string.Format("{0}: Resized {1}", key, srcAndDest));
        }
        return false;
    }

    /// <summary>
    /// Builds a compact rows x cols matrix and fills it from a column-major region of srcVals.
    /// </summary>
    internal static Matrix Create(int rows, int cols, double[] srcVals, int offset, int stride)
    {
        Matrix ret = new Matrix(rows, cols);
        ret.CopyArrayFull(rows, cols, srcVals, offset, stride);
        return ret;
    }

    /// <summary>
    /// Does not resize. This matrix must already have at least inRows rows and inCols columns. The
    /// single bulk copy applies only when this matrix's stride and stride2 both equal inRows, so
    /// both regions are gap-free; otherwise each column is copied separately.
    /// </summary>
    internal void CopyArrayFull(int inRows, int inCols, double[] inValues, int offset2, int stride2)
    {
        if (Stride == inRows && stride2 == inRows)
        {
            Array.Copy(inValues, offset2, Values, Offset, inRows * inCols);
            return;
        }

        for (int c = 0; c < inCols; c++)
            Array.Copy(inValues, c * stride2 + offset2, Values, ColOffset(c), inRows);
    }

    /// <summary>
    /// Copies this matrix's own Rows x Cols block out of B, so B must be at least that large. The
    /// flat copy needs both strides equal to Rows.
    /// </summary>
    internal void Copy(Matrix B)
    {
        int rows = Rows;
        int cols = Cols;
        if (Stride == rows && B.Stride == rows)
        {
            Array.Copy(B.Values, B.Offset, Values, Offset, rows * cols);
            return;
        }

        for (int c = 0; c < cols; c++)
            Array.Copy(B.Values, B.ColOffset(c), Values, ColOffset(c), rows);
    }

    /// <summary>
    /// The row and column bounds are inclusive and the block lands at (0, 0) of this matrix; for
    /// example, fromRow 0 and toRow 2 copy 3 rows of each column.
    /// </summary>
    internal void CopyBlock(Matrix A, int fromRow, int fromCol, int toRow, int toCol)
    {
        int rows = toRow - fromRow + 1;
        for (int j = fromCol; j <= toCol; j++)
            Array.Copy(A.Values, A.UnsafeRefAt(fromRow, j), Values, ColOffset(j - fromCol), rows);
    }

    /// <summary>
    /// Same inclusive bounds as CopyBlock, but the block is written starting at (atRow, atCol) of
    /// this matrix.
    /// </summary>
    internal void CopyArray(Matrix A, int atRow, int atCol, int fromRow, int fromCol, int toRow, int toCol)
    {
        int rows = toRow - fromRow + 1;
        int cols = toCol - fromCol + 1;
        for (int j = 0; j < cols; j++)
            Array.Copy(A.Values, A.UnsafeRefAt(fromRow, fromCol + j), Values, UnsafeRefAt(atRow, atCol + j), rows);
    }

    /// <summary>
    /// Moves every later column one column left with a single copy of whole strides, padding
    /// included. Array.Copy handles the overlap, for example copying 2 * 5 = 10 entries when Cols
    /// is 4, pos is 1 and Stride is 5. Deleting the last column only lowers the count.
    /// </summary>
    internal void DeleteCol(int pos)
    {
        if (pos + 1 < Cols)
            Array.Copy(_values, ColOffset(pos + 1), _values, ColOffset(pos), (Cols - (pos + 1)) * Stride);
        _cols--;
    }

    /// <summary>
    /// Applies Math.Exp in place to logical elements only, skipping padding between columns.
    /// </summary>
    internal void Exp()
    {
        for (int c = 0; c < Cols; c++)
        {
            int index = ColOffset(c);
            int end = index + Rows;
            while (index < end)
            {
                _values[index] = Math.Exp(_values[index]);
                index++;
            }
        }
    }

    /// <summary>
    /// Uses an exact comparison, so -0.0 counts as zero and NaN counts as non-zero.
    /// </summary>
    internal bool IsZero(int atRow, int atCol, int numRows, int numCols)
    {
        for (int c = 0; c < numCols; c++)
        {
            int index = UnsafeRefAt(atRow, atCol + c);
            for (int r = 0; r < numRows; r++)
                if (_values[index + r] != 0.0) return false;
        }
        return true;
    }

    /// <summary>
    /// Writes 1, 2, 3, … in column-major order, so a 2 x 2 block at (0, 0) becomes (0,0)=1,
    /// (1,0)=2, (0,1)=3, (1,1)=4.
    /// </summary>
    internal void SetRange(int atRow, int atCol, int numRows, int numCols)
    {
        double val = 1;
        for (int c = 0; c < numCols; c++)
        {
            int index = UnsafeRefAt(atRow, atCol + c);
            for (int r = 0; r < numRows; r++)
            {
                _values[index + r] = val;
                val++;
            }
        }
    }

    /// <summary>
    /// The returned vector shares Values, so writing to it changes this matrix.
    /// </summary>
    internal Vector Col(int inCol)
    {
        return new Vector(Values, ColOffset(inCol), RowStride, Rows);
    }

    /// <summary>
    /// Starts offset rows down the column and covers count entries, still sharing storage.
    /// </summary>
    internal Vector Col(int inCol, int offset, int count)
    {
        return new Vector(Values, ColOffset(inCol) + offset, RowStride, count);
    }

    internal void Col(out Vector outCol, int inCol)
    {
        outCol = new Vector(Values, ColOffset(inCol), RowStride, Rows);
    }

    internal int ColOffset(int col)
    {
        return col * Stride + _offset;
    }

    /// <summary>
    /// Covers min(Rows, Cols) entries stepping by DiagonalStride from element (0, 0).
    /// </summary>
    internal void Diag(out Vector diag)
    {
        diag = new Vector(Values, _offset, DiagonalStride, Math.Min(Rows, Cols));
    }

    /// <summary>
    /// Computes the same index as the indexer, without any bounds check.
    /// </summary>
    internal int UnsafeRefAt(int row, int col)
    {
        return col * Stride + row + _offset;
    }

    /// <summary>
    /// The row view steps by Stride across Cols entries and shares storage with this matrix.
    /// </summary>
    internal void UnsafeRow(out Vector outRow, int inRow)
    {
        outRow = new Vector(Values, RowOffset(inRow), Stride, Cols);
    }

    internal void UnsafeRow(out Vector outRow, int atRow, int atCol, int numCols)
    {
        outRow = new Vector(Values, UnsafeRefAt(atRow, atCol), Stride, numCols);
    }

    internal int RowOffset(int row)
    {
        return row + _offset;
    }

    /// <summary>
    /// Turns this matrix into a compact rows x cols view of src starting at offset. Both the offset
    /// and _origin are set, so a later SetSize returns there. _capacity is rows * cols, so SetSize
    /// stays inside this slice only while it needs no more.
    /// </summary>
    internal void AdoptReference(double[] src, int offset, int rows, int cols)
    {
        _values = src;
        _origin = _offset = offset;
        _capacity = rows * cols;
        _rows = _stride = rows;
        _cols = cols;
    }

    /// <summary>
    /// Applies Math.Log in place; a zero entry becomes negative infinity and a negative entry
    /// becomes NaN.
    /// </summary>
    internal void Log()
    {
        for (int c = 0; c < Cols; c++)
        {
            int index = ColOffset(c);
            int end = index + Rows;
            while (index < end)
            {
                _values[index] = Math.Log(_values[index]);
                index++;
            }
        }
    }

    /// <summary>
    /// Factors the leading Rows x Rows block in place with partial pivoting. Afterwards the strict
    /// lower triangle holds the unit-lower L multipliers and the upper triangle holds U. P, when
    /// not null, records the same row swaps. Parity flips with each swap, which gives the sign
    /// DiagonalProduct needs for a determinant.
    /// </summary>
    internal void Lu(Permutation P, out int parity)
    {
        int n = Rows;

        parity = 1;
        for (int j = 0; j < n; j++)
        {
            // Picks the largest magnitude in column j at or below the diagonal. Only a strictly
            // larger value replaces the current one, so on ties the earlier row wins.
            double max = Abs(this[j, j]);
            int i_pivot = j;
            for (int i = j + 1; i < n; i++)
            {
                double tmp = Abs(this[i, j]);
                if (tmp > max)
                {
                    max = tmp;
                    i_pivot = i;
                }
            }

            if (i_pivot != j)
            {
                // Swaps whole rows, including multipliers already stored left of column j, so the
                // stored L matches the final row order.
                SwapRows(j, i_pivot);
                if (P != null)
                    P.Swap(j, i_pivot);
                parity = -parity;
            }

            double jj = this[j, j];
            // A zero pivot means every entry below it is zero too, because it was the largest
            // magnitude. Elimination is skipped and U keeps a zero on its diagonal.
            if (jj != 0.0)
            {
                for (int i = j + 1; i < n; i++)
                {
                    // The multiplier replaces the eliminated entry; for example, a pivot of 2 and
                    // an entry of 6 store 3, and row i then loses 3 times row j in columns after
                    // j.
                    double ij = this[i, j] / jj;
                    this[i, j] = ij;
                    for (int k = j + 1; k < n; k++)
                        Values[UnsafeRefAt(i, k)] -= ij * Values[UnsafeRefAt(j, k)];
                }
            }
        }
    }

    /// <summary>
    /// Multiplies parity by every diagonal entry, visiting Offset + k * DiagonalStride until
    /// EndOffset; called on Lu's output with its parity, this gives the determinant of the original
    /// matrix. For example, a 2 x 2 with stride 2 visits indices 0 and 3, stops before 6, and with
    /// diagonal 2 and 5 and parity -1 returns -10.
    /// </summary>
    internal double DiagonalProduct(int parity)
    {
        double diagProduct = parity;
        int last = EndOffset;
        for (int n = Offset; n <= last; n += DiagonalStride)
            diagProduct = diagProduct * Values[n];
        return diagProduct;
    }

    /// <summary>
    /// Expects this matrix to hold Lu's factors and P its pivots. X must be at least Rows x Rows.
    /// Each identity column is solved in place, so X ends up holding the inverse.
    /// </summary>
    internal void LuInverse(Permutation P, Matrix X)
    {
        X.SetIdentity();

        for (int c = 0; c < Rows; c++)
        {
            X.Col(out var col, c);
            LuSolveVecInPlace(P, ref col);
        }
    }

    /// <summary>
    /// Reorders B as the factorization reordered rows. It then runs forward substitution with the
    /// unit lower triangle and back substitution with the upper one. Both solves read the same
    /// combined storage, each using only its own triangle.
    /// </summary>
    internal void LuSolveVecInPlace(Permutation P, ref Vector B)
    {
        P.ApplyTo(ref B);
        TriangularSolve(Blas.TriangleKind.Lower, Blas.DiagonalType.Unit, Blas.TransposeMode.NoTranspose, this, ref B);
        TriangularSolve(Blas.TriangleKind.Upper, Blas.DiagonalType.NonUnit, Blas.TransposeMode.NoTranspose, this, ref B);
    }

    /// <summary>
    /// The running maximum starts at 0.0, so an empty or all-negative matrix returns 0.
    /// </summary>
    internal double Max()
    {
        double max = 0.0;
        for (int c = 0; c < Cols; c++)
            for (int r = 0; r < Rows; r++)
                if (this[r, c] > max) max = this[r, c];
        return max;
    }

    /// <summary>
    /// Starts at 0.0; NaN never compares greater, so NaN entries do not affect the result.
    /// </summary>
    internal double MaxAbs()
    {
        double max = 0.0;
        for (int c = 0; c < Cols; c++)
            for (int r = 0; r < Rows; r++)
                if (Abs((this[r, c])) > max) max = Abs(this[r, c]);
        return max;
    }

    /// <summary>
    /// MultiplyTransposedLeft takes each output entry as a dot product of two contiguous columns,
    /// so A is turned into its transpose first. A square A is transposed in place and restored
    /// afterwards, so A is briefly altered during the call. A non-square A, or one that shares its
    /// storage with B (as when A is B), is copied, and a row vector needs no change.
    /// </summary>
    internal void Multiply(Matrix A, Matrix B)
    {
        bool transposeA = false;
        if (A.Rows != 1)
        {
            if (A.Cols == A.Rows && A.Values != B.Values)
            {
                A.Transpose();
                transposeA = true;
            }
            else
            {
                Matrix A2 = new Matrix(A._cols, A._rows);
                A2.CopyTransposed(A);
                A = A2;
            }
        }

        // After the branch above, A holds the transpose of the left operand, so the product of A's
        // columns with B's columns yields the ordinary product.
        MultiplyTransposedLeft(A, B);

        if (transposeA)
            A.Transpose();
    }

    /// <summary>
    /// Computes this = inA transposed times inB. Output element (n, c) is the dot product of inA's
    /// column n with inB's column c, both contiguous, over inA.Rows entries. The parallel branch
    /// needs more than one column and Rows * inA.Rows of at least 2500, as in 50 x 50. Each
    /// iteration writes only its own column.
    /// </summary>
    internal void MultiplyTransposedLeft(Matrix inA, Matrix inB)
    {
        if (RuntimeConfig.ParallelEnabled && Cols > 1 && Rows * inA.Rows >= 2500)
        {
            Parallel.For(0, Cols, c => MultiplyColumn(_values, ColOffset(c), Rows, inA.Values, inA.Offset, inA.Stride, inB.Values, inB.ColOffset(c), inA.Rows));
            return;
        }
        for (int c = 0; c < Cols; c++)
            MultiplyColumn(_values, ColOffset(c), Rows, inA.Values, inA.Offset, inA.Stride, inB.Values, inB.ColOffset(c), inA.Rows);
    }

    /// <summary>
    /// Writes i_2 consecutive results into d_1 from i_1. The n-th result is the dot product of i_6
    /// entries of d_2 starting at i_3 + n * i_4 with i_6 entries of d_3 starting at i_5.
    /// </summary>
    private static void MultiplyColumn(double[] d_1, int i_1, int i_2, double[] d_2, int i_3, int i_4, double[] d_3, int i_5, int i_6)
    {
        for (int n = 0; n < i_2; n++)
        {
            d_1[i_1 + n] = Dot(d_2, i_3, d_3, i_5, i_6);
            i_3 += i_4;
        }
    }

    /// <summary>
    /// Sums products in index order with unit step on both arrays.
    /// </summary>
    private static double Dot(double[] d_1, int i_1, double[] d_2, int i_2, int len)
    {
        double d_3 = 0.0;
        for (int n = 0; n < len; n++)
            d_3 = d_3 + d_1[i_1 + n] * d_2[i_2 + n];
        return d_3;
    }

    /// <summary>
    /// Accumulates A * B onto the current contents over A.Cols inner terms, so clear this matrix
    /// first to get a plain product.
    /// </summary>
    internal void MultiplyAdd(Matrix A, Matrix B)
    {
        for (int outRow = 0; outRow < Rows; outRow++)
        {
            for (int outCol = 0; outCol < Cols; outCol++)
            {
                for (int iter = 0; iter < A.Cols; iter++)
                {
                    this[outRow, outCol] = A[outRow, iter] * B[iter, outCol] + this[outRow, outCol];
                }
            }
        }
    }

    /// <summary>
    /// Treats all three matrices as square, with n taken from Rows. This matrix is cleared first,
    /// so it must not share storage with A or B. Tiles are min(n, 32) wide and Min trims the last
    /// tile; for example, n = 70 gives tiles starting at 0, 32 and 64, the last covering 64 to 69.
    /// </summary>
    internal void Multiply2(Matrix A, Matrix B)
    {
        int TS = Min(Rows, 32); // tile size

        int n = Rows;
        Clear();

        for (int i0 = 0; i0 < n; i0 += TS)
            for (int j0 = 0; j0 < n; j0 += TS)
                for (int k0 = 0; k0 < n; k0 += TS)
                    for (int i = i0; i < Min(i0 + TS, n); ++i)
                        for (int j = j0; j < Min(j0 + TS, n); ++j)
                            for (int k = k0; k < Min(k0 + TS, n); ++k)
                                this[i, j] = this[i, j] + A[i, k] * B[k, j];
    }

    internal void Multiply(int atRow, int atCol, double factor)
    {
        Values[UnsafeRefAt(atRow, atCol)] *= factor;
    }

    /// <summary>
    /// Changes the logical shape while keeping each existing (row, col) entry. The storage needed
    /// is _offset + cols * max(Stride, rows).
    /// </summary>
    internal void Resize(int rows, int cols)
    {
        int strideRows = _offset + cols * Math.Max(Stride, rows);
        // Growing rows beyond the stride in place spreads the columns to the new stride. The last
        // column moves first so no unmoved data is overwritten, and column 0 stays put, which is
        // why the loop stops at 1. For example, 2 x 2 with stride 2 resized to 3 rows moves column
        // 1 from index 2 to 3.
        if (strideRows <= _values.Length)
        {
            if (rows > Stride)
            {
                int c = Cols;
                while (--c > 0)
                    Array.Copy(_values, ColOffset(c), _values, _offset + c * rows, Rows);
                _stride = rows;
            }
        }
        else
        {
            // Without room, a new compact array is allocated, the old columns are copied to its
            // start, and offset and origin return to 0. The new entries start at zero.
            double[] newData = new double[strideRows];
            for (int c = 0; c < Cols; c++)
                Array.Copy(_values, ColOffset(c), newData, c * rows, Rows);
            _values = newData;
            _stride = rows;
            _origin = _offset = 0;
            _capacity = strideRows;
        }
        _rows = rows;
        _cols = cols;
    }

    internal void Multiply(double c)
    {
        for (int j = 0; j < Cols; j++)
            for (int i = 0; i < Rows; i++)
                this[i, j] = this[i, j] * c;
    }

    /// <summary>
    /// Zeroes logical elements only; padding rows between columns keep their values.
    /// </summary>
    internal void Clear()
    {
        Clear(0, 0, Rows, Cols);
    }

    /// <summary>
    /// Each pass clears one column segment, consuming numCols and advancing atCol.
    /// </summary>
    internal void Clear(int atRow, int atCol, int numRows, int numCols)
    {
        double[] data = Values;
        int cn;
        for (; numCols > 0; numCols--, atCol++)
        {
            cn = UnsafeRefAt(atRow, atCol);
            int last = cn + numRows;
            for (int n = cn; n < last; n++)
                data[n] = 0.0;
        }
    }

    internal void Fill(int atRow, int atCol, int numRows, int numCols, double value)
    {
        double[] data = Values;
        for (int j = 0; j < numCols; j++)
        {
            int cn = UnsafeRefAt(atRow, atCol + j);
            for (int i = 0; i < numRows; i++)
                data[cn + i] = value;
        }
    }

    /// <summary>
    /// The range inFrom to inTo is inclusive and inTo must not be below inFrom. The first entry is
    /// written before the end test, so for example 0 to 2 writes 3 entries.
    /// </summary>
    internal void FillCol(int inCol, int inFrom, int inTo, double inValue)
    {
        int from = UnsafeRefAt(inFrom, inCol);
        int to = from + (inTo - inFrom);
        while (true)
        {
            _values[from] = inValue;
            if (from != to)
                from++;
            else
                break;
        }
    }

    /// <summary>
    /// Every column is zeroed first. Columns with c &lt; Rows then get a 1 on the diagonal, so a
    /// non-square matrix gets ones only on its leading diagonal.
    /// </summary>
    internal void SetIdentity()
    {
        for (int c = 0; c < Cols; c++)
        {
            double[] data = _values;
            int index = ColOffset(c);
            int end = index + Rows;
            while (index < end)
            {
                data[index] = 0.0;
                index++;
            }
            if (c < Rows)
                this[c, c] = 1.0;
        }
    }

    /// <summary>
    /// Reuses the array when rows * cols fits in _capacity and otherwise allocates a new zeroed
    /// array. Stride is reset to rows and the offset to _origin, which discards any SetView.
    /// Contents are not moved, so entries change position when the shape changes; for example, a 3
    /// x 4 reshaped to 4 x 3 reuses 12 slots with stride 4.
    /// </summary>
    internal void SetSize(int rows, int cols)
    {
        int requiredCapacity = rows * cols;
        if (requiredCapacity > _capacity)
        {
            _values = new double[requiredCapacity];
            _origin = 0;
            _capacity = _values.Length;
        }
        _rows = _stride = rows;
        _cols = cols;
        _offset = _origin;
    }

    /// <summary>
    /// A must have at least this matrix's rows and columns.
    /// </summary>
    internal void Subtract(Matrix A)
    {
        for (int c = 0; c < Cols; c++)
            for (int r = 0; r < Rows; r++)
                _values[UnsafeRefAt(r, c)] -= A[r, c];
    }

    /// <summary>
    /// Moves the view's start to (srcAtRow, srcAtCol) of the current layout and changes the shape,
    /// keeping array and stride. The solver uses it to narrow qr to the remaining columns, and a
    /// later SetSize returns to _origin.
    /// </summary>
    internal void SetView(int srcAtRow, int srcAtCol, int numRows, int numCols)
    {
        _offset = UnsafeRefAt(srcAtRow, srcAtCol);
        _rows = numRows;
        _cols = numCols;
    }

    /// <summary>
    /// Points child into this matrix's array at the given position with the same stride. Child's
    /// origin is that start and its capacity is stride * numCols, so child's own SetSize reuses
    /// that region when it fits.
    /// </summary>
    internal void AdoptColView(Matrix child, int srcAtRow, int srcAtCol, int numRows, int numCols)
    {
        child._values = _values;
        child._origin = child._offset = UnsafeRefAt(srcAtRow, srcAtCol);
        child._rows = numRows;
        child._cols = numCols;
        child._stride = _stride;
        child._capacity = _stride * numCols;
    }

    internal static bool LinearFit(Matrix inA, Matrix inB, out double outM, out double outB)
    {
        return LinearFit(inA.Col(0), inB.Col(0), out outM, out outB);
    }

    /// <summary>
    /// Fits B ≈ M * A + b by least squares using centered sums: slope y2 / y1 and intercept meanB -
    /// M * meanA. For example, A = 1, 2, 3 and B = 2, 4, 6 give y2 = 4, y1 = 2, M = 2 and b = 0. A
    /// constant A gives y2 = 0, so the slope is 0 and the line is flat at meanB.
    /// </summary>
    internal static bool LinearFit(Vector inA, Vector inB, out double outM, out double outB)
    {
        double lastValA = 0;
        double lastValB = 0;
        int length = inA.length;

        for (int i = 0; i < length; i++)
        {
            lastValA += inA[i];
            lastValB += inB[i];
        }

        double meanA = lastValA / length;
        double meanB = lastValB / length;

        double y1 = 0;
        double y2 = 0;

        for (int i = 0; i < length; i++)
        {
            double a1 = inA[i] - meanA;
            double a2 = inB[i] - meanB;
            y2 += a1 * a2;
            y1 += a1 * a1;
        }

        // Only a NaN or positive-infinity variance sum fails this test; both outputs are then NaN
        // and false is returned.
        if (y1 <= double.MaxValue)
        {
            outM = y2 != 0.0 ? y2 / y1 : 0.0;
            outB = meanB - outM * meanA;
            return true;
        }
        outM = outB = double.NaN;
        return false;
    }

    internal static bool ProportionalFit(Matrix A, Matrix B, out double M)
    {
        return ProportionalFit(A.Col(0), B.Col(0), out M);
    }

    /// <summary>
    /// Fits B ≈ M * A through the origin with M = ΣAB / ΣA²; for example, A = 1, 2 and B = 2, 4
    /// give 10 / 5 = 2. A zero numerator yields 0 even when ΣA² is 0, and a NaN or infinite ΣA²
    /// returns false with NaN.
    /// </summary>
    internal static bool ProportionalFit(Vector A, Vector B, out double M)
    {
        double num1 = 0;
        double num2 = 0;
        int length = A.length;
        for (int index = 0; index < length; ++index)
        {
            double num3 = A[index];
            num2 += num3 * num3;
            num1 += num3 * B[index];
        }
        if (num2 <= double.MaxValue)
        {
            M = num1 == 0.0 ? 0.0 : num1 / num2;
            return true;
        }
        M = double.NaN;
        return false;
    }

    /// <summary>
    /// index0 jumps one Stride per column, and only Rows entries of each column are added.
    /// </summary>
    internal double Sum()
    {
        double sum = 0.0;
        for (int c = 0, index0 = Offset; c < Cols; c++, index0 += Stride)
        {
            int index = index0;
            int end = index + Rows;
            while (index < end)
            {
                sum += _values[index];
                index++;
            }
        }
        return sum;
    }

    internal void SwapCols(int A, int B)
    {
        Blas.Swap(Rows, Values, ColOffset(A), RowStride, Values, ColOffset(B), RowStride);
    }

    /// <summary>
    /// Steps by Stride across all Cols entries, so Lu's swaps also move multipliers already stored.
    /// </summary>
    internal void SwapRows(int A, int B)
    {
        Blas.Swap(Cols, Values, RowOffset(A), Stride, Values, RowOffset(B), Stride);
    }

    /// <summary>
    /// Row i of A becomes column i of this matrix, so this matrix needs at least A.Cols rows and
    /// A.Rows columns.
    /// </summary>
    internal void CopyTransposed(Matrix A)
    {
        int cols = A.Cols;
        int rows = A.Rows;
        for (int i = 0; i < rows; i++)
            Blas.Copy(cols, A.Values, A.RowOffset(i), A.Stride, Values, ColOffset(i), RowStride);
    }

    /// <summary>
    /// A row vector is packed so its entries become adjacent and is then relabelled as a column
    /// with stride cols. Moving forward is fine because each target index is at or before its
    /// source. A column vector is already contiguous and is only relabelled. Anything else is
    /// handled as a square matrix.
    /// </summary>
    internal void Transpose()
    {
        int cols = Cols;
        int rows = Rows;

        if (rows == 1)
        {
            if (_stride != 1)
            {
                for (int i = 1; i < cols; i++)
                    _values[_offset + i] = _values[UnsafeRefAt(0, i)];
            }
            _cols = 1;
            _rows = _stride = cols;
        }
        else if (cols == 1)
        {
            _rows = _stride = 1;
            _cols = rows;
        }
        else
            TransposeSquare();
    }

    /// <summary>
    /// Swaps each pair across the diagonal. index0 walks right along row j1 - 1 by Stride while
    /// index1 walks down column j1 - 1 by 1. For 3 x 3 this swaps (0,1)↔(1,0), (0,2)↔(2,0), then
    /// (1,2)↔(2,1).
    /// </summary>
    internal void TransposeSquare()
    {
        int rows = Rows;
        double[] d = _values;

        for (int j1 = 1; j1 != rows; j1++)
        {
            int index0 = UnsafeRefAt(j1 - 1, j1);
            int index1 = UnsafeRefAt(j1, j1 - 1);
            for (int j = j1; j != rows; ++j)
            {
                MathUtil.Swap(ref d[index0], ref d[index1]);
                index0 += Stride;
                index1 += RowStride;
            }
        }
    }

    /// <summary>
    /// Solves in place in B using the leading A.Rows x A.Rows block of A.
    /// </summary>
    internal static void TriangularSolve(Blas.TriangleKind triangle, Blas.DiagonalType diagonal, Blas.TransposeMode transpose, Matrix A, ref Vector B)
    {
        Blas.Trsv(triangle, diagonal, transpose, A.Rows, A.Values, A.Offset, A.Stride, B.data, B.offset, B.stride);
    }

    /// <summary>
    /// A slice of an int array, _length entries from _offset. It often sits in a MatrixPool's
    /// shared int storage.
    /// </summary>
    internal class Permutation
    {
        private int[] _indices;
        private int _offset;
        private int _length;

        internal Permutation()
        {
            _indices = Empty;
        }

        internal Permutation(int[] indices, int offset, int length)
        {
            _indices = indices;
            _offset = offset;
            _length = length;
        }

        internal int this[int index] => _indices[index + _offset];

        internal int[] Indices => _indices;

        /// <summary>
        /// A zero-length permutation counts as the identity.
        /// </summary>
        internal bool IsIdentity
        {
            get
            {
                for (int i = 0; i < _length; i++)
                    if (_indices[i + _offset] != i) return false;
                return true;
            }
        }

        internal int Offset => _offset;

        internal int Length => _length;

        internal void Reset()
        {
            _indices = Empty;
            _length = 0;
            _offset = 0;
        }

        /// <summary>
        /// Copies this permutation's _length entries, so other must have at least that many.
        /// </summary>
        internal void CopyFrom(ref Permutation other)
        {
            Array.Copy(other._indices, other._offset, _indices, _offset, _length);
        }

        /// <summary>
        /// Points at the caller's storage and writes the identity 0, 1, … into it.
        /// </summary>
        internal void Init(int[] storage, int offset, int length)
        {
            _indices = storage;
            _offset = offset;
            _length = length;
            for (int i = 0; i < length; i++)
                storage[i + offset] = i;
        }

        /// <summary>
        /// Reuses the array when it is long enough and otherwise allocates one. The identity is
        /// written from index 0 with the offset set to 0.
        /// </summary>
        internal void SetIdentity(int length)
        {
            if (_indices == null || _indices.Length < length)
                _indices = new int[length];
            _length = length;
            _offset = 0;
            for (int i = 0; i < length; i++)
                _indices[i] = i;
        }

        /// <summary>
        /// Sets this[other[i]] = i, so this undoes other; for example, other = [2, 0, 1] gives [1,
        /// 2, 0].
        /// </summary>
        internal void SetInverse(ref Permutation other)
        {
            int n = _length;
            for (int i = 0; i < n; i++)
                _indices[other[i] + _offset] = i;
        }

        /// <summary>
        /// Sets this[i] = second[first[i]]; for example, first = [1, 2, 0] and second = [2, 0, 1]
        /// give [0, 1, 2].
        /// </summary>
        internal void Compose(ref Permutation first, ref Permutation second)
        {
            int n = _length;
            for (int i = 0; i < n; i++)
                _indices[i + _offset] = second[first[i]];
        }

        /// <summary>
        /// Advances to the next lexicographic ordering in place and returns false at the last one.
        /// A length below 2 never advances.
        /// </summary>
        internal bool NextPermutation()
        {
            int i = _length - 2;
            if (i < 0)
                return false;
            // Moves left to the rightmost position whose entry is smaller than its right
            // neighbour; if even position 0 is larger, this is the final ordering.
            while (_indices[i + _offset] > _indices[i + _offset + 1] && i != 0)
                i--;
            if (i == 0 && _indices[_offset] > _indices[_offset + 1])
                return false;
            // Among the entries right of i, picks the smallest one still larger than entry i. It
            // starts from i + 1, which qualifies because entry i is smaller than it.
            int j = i + 1;
            for (int k = i + 2; k < _length; k++)
            {
                if (_indices[_offset + k] > _indices[_offset + i] && _indices[_offset + k] < _indices[_offset + j])
                    j = k;
            }
            Swap(i, j);
            // Reverses the suffix after i by pairing k with _length + i - k; for example, [1, 3,
            // 2] gives i = 0 and j = 2, becomes [2, 3, 1] after the swap, and [2, 1, 3] after the
            // reversal.
            for (int k = i + 1; k <= (_length + i) / 2; k++)
                Swap(k, _length + i - k);
            return true;
        }

        /// <summary>
        /// Reorders v so that entry k takes the old value at index this[k], covering Length
        /// entries.
        /// </summary>
        internal void ApplyTo(ref Vector v)
        {
            Apply(_indices, _offset, v.data, v.offset, v.stride, Length);
        }

        /// <summary>
        /// Mirrors NextPermutation with the comparisons reversed; for example, [2, 1, 3] becomes
        /// [1, 3, 2], and an ascending order returns false.
        /// </summary>
        internal bool PreviousPermutation()
        {
            int i = _length - 2;
            if (i < 0)
                return false;
            while (_indices[_offset + i] < _indices[_offset + i + 1] && i != 0)
                i--;
            if (i == 0 && _indices[_offset] < _indices[_offset + 1])
                return false;
            int j = i + 1;
            for (int k = i + 2; k < _length; k++)
            {
                if (_indices[_offset + k] < _indices[_offset + i] && _indices[_offset + k] > _indices[_offset + j])
                    j = k;
            }
            Swap(i, j);
            for (int k = i + 1; k <= (_length + i) / 2; k++)
                Swap(k, _length + i - k);
            return true;
        }

        internal void Reverse()
        {
            int half = _length / 2;
            for (int i = 0; i < half; i++)
            {
                int j = _length - i - 1;
                int tmp = _indices[_offset + i];
                _indices[_offset + i] = _indices[_offset + j];
                _indices[_offset + j] = tmp;
            }
        }

        internal void Swap(int i, int j)
        {
            if (i != j)
            {
                int tmp = _indices[_offset + i];
                _indices[_offset + i] = _indices[_offset + j];
                _indices[_offset + j] = tmp;
            }
        }

        /// <summary>
        /// Performs the gather x[k] = old x[perm[k]] in place, one cycle at a time. A cycle is
        /// handled only from its smallest index, found when following perm from i never drops below
        /// i. For example, perm [1, 2, 0] turns [a, b, c] into [b, c, a].
        /// </summary>
        private static void Apply(int[] perm, int permOffset, double[] x, int xOffset, int xStride, int n)
        {
            for (int i = 0; i < n; i++)
            {
                int current = perm[permOffset + i];
                while (current > i)
                    current = perm[permOffset + current];
                if (current >= i)
                {
                    int next = perm[permOffset + current];
                    if (next != i)
                    {
                        double first = x[xOffset + i * xStride];
                        while (next != i)
                        {
                            x[xOffset + current * xStride] = x[xOffset + next * xStride];
                            current = next;
                            next = perm[permOffset + current];
                        }
                        x[xOffset + current * xStride] = first;
                    }
                }
            }
        }

        /// <summary>
        /// Shared zero-length array, so an unset permutation never holds null.
        /// </summary>
        private static readonly int[] Empty = new int[0];
    }

    internal class LeastAngleSolver
    {
        /// <summary>
        /// Bounds on the largest absolute entry: data outside this range is rescaled before the
        /// factorization and the coefficients are scaled back afterwards.
        /// </summary>
        private const double SmallNumber = 1.0020841800044864e-292;
        private const double BigNumber = 9.9792015476736e+291;

        /// <summary>
        /// Returns residual sum of squares over total plus residual sum: 0 for a perfect fit,
        /// approaching 1 as residuals dominate. For example, residuals 1 and total 9 give 0.1.
        /// Predictions dot row r with the first numCoefficients coefficients and add the entry at
        /// numCoefficients as the constant. Fewer rows than columns gives positive infinity.
        /// </summary>
        internal static double ErrorRatio(int count, int numCoefficients, Matrix x, Vector y, Vector coefficients, bool hasConstant)
        {
            int rows = x.Rows;
            if (rows < x.Cols)
                return double.PositiveInfinity;
            double constant = hasConstant ? coefficients[numCoefficients] : 0d;
            double mean = y.Mean();
            double residualSum = 0d;
            double totalSum = 0d;
            for (int r = 0; r < rows; r++)
            {
                double predicted = Blas.Dot(numCoefficients, x.Values, x.UnsafeRefAt(r, 0), x.Stride, coefficients.data, coefficients.offset, 1) + constant;
                double actual = y[r];
                double deviation = actual - mean;
                double residual = predicted - actual;
                totalSum += deviation * deviation;
                residualSum += residual * residual;
            }
            return residualSum / (totalSum + residualSum);
        }

        /// <summary>
        /// Solves x * coefficients ≈ y with qr as a working copy of x, using pivoted QR and
        /// incremental condition estimates. While the estimates show poor conditioning, the
        /// last-pivoted column is dropped and the fit repeated. The result with the lowest
        /// ErrorRatio is kept, and removed flags dropped columns by original index. qr and y are
        /// overwritten and x loses columns. Every return statement returns true.
        /// </summary>
        internal static bool Solve(Matrix x, Matrix qr, Matrix y, ref Vector coefficients, out bool[] removed, bool hasConstant, MatrixPool pool)
        {
            double bestScore = double.PositiveInfinity;
            int lastRemoved = -1;
            Vector savedCoefficients = default(Vector);
            Matrix savedX = null;
            double[] qrValues = qr.Values;
            int qrOffset = qr.Offset;
            int qrStride = qr.Stride;
            double[] yValues = y.Values;
            int yOffset = y.Offset;
            int yStride = y.Stride;
            int rows = qr.Rows;
            int cols = qr.Cols;
            // With a constant, the last column of qr is the constant column, not a variable.
            int numVariables = hasConstant ? cols - 1 : cols;
            int minDim = Math.Min(rows, cols);
            // The start of work receives Geqp3's tau. The following blocks hold the two Laic1
            // vectors, which are later reused for the tau and workspace of Tzrzf, Ormqr and Ormrz.
            int workSize = Math.Max(minDim + 3 * cols + 1, 2 * minDim + 1);
            // Centering is used only with a constant and at least as many rows as columns, giving
            // one mean per non-constant column.
            int numMeans = hasConstant && rows >= cols ? cols - 1 : 0;
            removed = null;
            Vector yCol = y.Col(0);
            bool yIsZero = yCol.IsZero();
            bool xIsZero = qr.IsZero(0, 0, rows, numVariables);
            // A zero y gives zero coefficients. When x is zero too and there is no constant, every
            // variable is flagged removed and x is emptied.
            if (yIsZero)
            {
                coefficients.Clear();
                if (xIsZero && !hasConstant)
                {
                    x.SetSize(0, 0);
                    removed = new bool[cols];
                    for (int i = 0; i < numVariables; i++)
                        removed[i] = true;
                }
                return true;
            }
            // With all variable columns zero, only the constant can explain y, so it takes y's
            // mean.
            if (xIsZero)
            {
                coefficients.Clear();
                if (hasConstant)
                    coefficients[numVariables] = yCol.Mean();
                return true;
            }
            // Reserves space before Push so the allocations below fit. Push marks the pool so that
            // the Pop in the finally block releases all of them.
            pool.EnsureDoubles(workSize + numMeans + y.Rows);
            pool.Push();
            try
            {
                Vector means = numMeans == 0 ? default(Vector) : pool.AllocVector(numMeans);
                double yMean = 0d;
                pool.AllocDoubles(workSize, out double[] work, out int workOffset);
                double scale = 1d;
                // Keeps the original y, because the solve overwrites yValues on every pass and
                // each later pass starts again from this copy.
                Vector ySaved = pool.AllocVector(yCol.length);
                ySaved.CopyFrom(ref yCol);
                // Centers y and records the column means; a mean that is not a number is stored as
                // 0. The columns themselves are centered at the start of each pass.
                if (means.length != 0)
                {
                    yMean = yCol.Sum() / rows;
                    yCol.Add(-yMean);
                    for (int j = 0; j < means.length; j++)
                    {
                        Vector column = qr.Col(j);
                        double mean = column.Sum() / rows;
                        means[j] = MathUtil.IsNumber(mean) ? mean : 0d;
                    }
                }
                Permutation pivots = pool.AllocPermutation(cols);
                // Lange with 'M' gives y's largest absolute entry. Lascl multiplies by the ratio
                // cto / cfrom, bringing that entry to the bound, and yScaling records which bound
                // was used so it can be undone.
                double yNorm = Lapack.Lange('M', rows, 1, yValues, yOffset, yStride, work, workOffset);
                int yScaling = 0;
                if (yNorm > 0d && yNorm < SmallNumber)
                {
                    Lapack.Lascl('G', 0, 0, yNorm, SmallNumber, rows, 1, yValues, yOffset, yStride);
                    yScaling = 1;
                }
                else if (yNorm > BigNumber)
                {
                    Lapack.Lascl('G', 0, 0, yNorm, BigNumber, rows, 1, yValues, yOffset, yStride);
                    yScaling = 2;
                }
                int constantCol = -1;
                double smallest = 0d;
                double largest = 0d;
                // Each pass factors the current qr, solves, scores the fit and either stops or
                // drops one column.
                while (true)
                {
                    int rank = 1;
                    int dropCol = -1;
                    if (hasConstant)
                    {
                        constantCol = cols - 1;
                        scale = 1d;
                        // Centers each variable column and measures its norm. When the largest
                        // norm exceeds 1, the constant column is set to about that norm divided by
                        // √rows, so it is comparable to the variables; for example, rows 4 and
                        // norm 4 give about 2.
                        if (means.length != 0)
                        {
                            double maxNorm = 0d;
                            for (int j = 0; j < means.length; j++)
                            {
                                Vector column = qr.Col(j);
                                column.Add(-means[j]);
                                double norm = Blas.Nrm2(rows, column.data, column.offset, 1);
                                if (norm > maxNorm)
                                    maxNorm = norm;
                            }
                            if (maxNorm > 1d)
                                scale = Math.Sqrt(maxNorm * maxNorm * 1.00000000000001 / rows);
                        }
                        qr.FillCol(constantCol, 0, rows - 1, scale);
                    }
                    int[] pivotIndices = pivots.Indices;
                    int pivotOffset = pivots.Offset;
                    // As in LAPACK's ?geqp3, a zero entry leaves the column free to pivot. The
                    // constant column's non-zero entry fixes it ahead of the free columns.
                    for (int j = 0; j < cols; j++)
                        pivotIndices[pivotOffset + j] = 0;
                    if (hasConstant)
                        pivotIndices[pivotOffset + constantCol] = constantCol;
                    int xScaling = 0;
                    double xNorm = Lapack.Lange('M', rows, cols, qrValues, qrOffset, qrStride, work, workOffset);
                    if (xNorm > 0d && xNorm < SmallNumber)
                    {
                        Lapack.Lascl('G', 0, 0, xNorm, SmallNumber, rows, cols, qrValues, qrOffset, qrStride);
                        xScaling = 1;
                    }
                    else if (xNorm > BigNumber)
                    {
                        Lapack.Lascl('G', 0, 0, xNorm, BigNumber, rows, cols, qrValues, qrOffset, qrStride);
                        xScaling = 2;
                    }
                    // Leaves R in the upper triangle and the Householder vectors below it, with
                    // tau at the start of work. pivotIndices comes back as one-based original
                    // column numbers.
                    Lapack.Geqp3(rows, cols, qrValues, qrOffset, qrStride, pivotIndices, pivotOffset, work, workOffset, work, workOffset + minDim);
                    int minVector = workOffset + minDim;
                    int maxVector = minVector + minDim;
                    // Starts from the 1 x 1 leading block, whose singular value is |R[0,0]|. Each
                    // Laic1 step adds one column of R and updates estimates of the smallest and
                    // largest singular values with their vectors, scaling the old entries by the
                    // sine and appending the cosine.
                    work[minVector] = work[maxVector] = 1d;
                    smallest = Math.Abs(qrValues[qrOffset]);
                    largest = smallest;
                    for (; rank < minDim; rank++)
                    {
                        double diagonal = qrValues[qrOffset + rank + rank * qrStride];
                        Lapack.Laic1(2, rank, work, minVector, smallest, qrValues, qrOffset + rank * qrStride, diagonal, out double newSmallest, out double sinSmall, out double cosSmall);
                        Lapack.Laic1(1, rank, work, maxVector, largest, qrValues, qrOffset + rank * qrStride, diagonal, out double newLargest, out double sinLarge, out double cosLarge);
                        for (int j = 0; j < rank; j++)
                        {
                            work[minVector + j] *= sinSmall;
                            work[maxVector + j] *= sinLarge;
                        }
                        work[minVector + rank] = cosSmall;
                        work[maxVector + rank] = cosLarge;
                        smallest = newSmallest;
                        largest = newLargest;
                    }
                    if (rank == minDim)
                    {
                        // With more columns than rank, Tzrzf reduces the trapezoid to triangular
                        // form. Ormqr then applies Q transposed to y and Trsm solves with R. The
                        // extra entries are zeroed and Ormrz maps the result back, giving the
                        // minimum-norm solution.
                        if (rank < cols)
                            Lapack.Tzrzf(rank, cols, qrValues, qrOffset, qrStride, work, workOffset + minDim, work, workOffset + minDim * 2);
                        Lapack.Ormqr(Blas.SideMode.Left, Blas.TransposeMode.Transpose, rows, 1, minDim, qrValues, qrOffset, qrStride, work, workOffset, yValues, yOffset, yStride, work, workOffset + minDim * 2);
                        Blas.Trsm(Blas.SideMode.Left, Blas.TriangleKind.Upper, Blas.DiagonalType.NonUnit, Blas.TransposeMode.NoTranspose, rank, 1, 1d, qrValues, qrOffset, qrStride, yValues, yOffset, yStride);
                        if (rank < cols)
                        {
                            for (int j = rank; j < cols; j++)
                                yValues[yOffset + j] = 0d;
                            Lapack.Ormrz(Blas.SideMode.Left, Blas.TransposeMode.Transpose, cols, 1, rank, cols - rank, qrValues, qrOffset, qrStride, work, workOffset + minDim, yValues, yOffset, yStride, work, workOffset + minDim * 2);
                        }
                        // Scatters the solution back to original column order using the one-based
                        // pivots.
                        for (int j = 0; j < cols; j++)
                            coefficients[pivotIndices[pivotOffset + j] - 1] = yValues[yOffset + j];
                        // Lascl multiplies by cto / cfrom. This undoes the scaling of x on the
                        // coefficients and restores R's triangle, and the y scaling is undone the
                        // same way.
                        if (xScaling == 1)
                        {
                            Lapack.Lascl('G', 0, 0, xNorm, SmallNumber, cols, 1, coefficients.data, coefficients.offset, coefficients.stride);
                            Lapack.Lascl('U', 0, 0, SmallNumber, xNorm, rank, rank, qrValues, qrOffset, qrStride);
                        }
                        else if (xScaling == 2)
                        {
                            Lapack.Lascl('G', 0, 0, xNorm, BigNumber, cols, 1, coefficients.data, coefficients.offset, coefficients.stride);
                            Lapack.Lascl('U', 0, 0, BigNumber, xNorm, rank, rank, qrValues, qrOffset, qrStride);
                        }
                        if (yScaling == 1)
                            Lapack.Lascl('G', 0, 0, SmallNumber, yNorm, cols, 1, coefficients.data, coefficients.offset, coefficients.stride);
                        else if (yScaling == 2)
                            Lapack.Lascl('G', 0, 0, BigNumber, yNorm, cols, 1, coefficients.data, coefficients.offset, coefficients.stride);
                        // Divides the constant's coefficient by scale to undo the constant
                        // column's value. It then replaces it with yMean minus the sum of each
                        // column mean times its coefficient, because the variables were solved
                        // centered.
                        if (hasConstant && means.length != 0)
                        {
                            coefficients[rank - 1] /= scale;
                            if (hasConstant)
                                coefficients[rank - 1] = yMean - Blas.Dot(means.length, means.data, means.offset, means.stride, coefficients.data, coefficients.offset, coefficients.stride);
                        }
                    }
                    // Fires when the smallest singular-value estimate is below a fixed fraction of
                    // the largest. The last-pivoted column is then chosen for removal if more than
                    // one variable remains. A far smaller ratio resets bestScore, so this pass's
                    // score is accepted over earlier ones.
                    if (largest * 7.45058059692384e-09 > smallest)
                    {
                        if (cols > (hasConstant ? 2 : 1))
                            dropCol = pivotIndices[pivotOffset + cols - 1] - 1;
                        if (largest * SmallNumber > smallest)
                            bestScore = double.PositiveInfinity;
                    }
                    // Stops when there is nothing to drop and no earlier score to compare against.
                    if (dropCol < 0 && !(bestScore < double.PositiveInfinity))
                        break;

                    // Converts dropCol from current numbering to original numbering by counting
                    // flagged columns at or before it.
                    int shift = CountRemoved(removed, dropCol);
                    if (rank == minDim)
                    {
                        double score = ErrorRatio(numVariables, hasConstant ? cols - 1 : cols, x, ySaved, coefficients, hasConstant);
                        // Normal and zero scores stand as they are, a subnormal score becomes 0,
                        // and NaN or infinity becomes positive infinity.
                        switch (MathUtil.ClassifyDetailed(score))
                        {
                            case FloatClass.NegativeNormal:
                            case FloatClass.Zero:
                            case FloatClass.Normal:
                            case FloatClass.NegativeZero:
                                break;
                            case FloatClass.Subnormal:
                                score = 0d;
                                break;
                            default:
                                score = double.PositiveInfinity;
                                break;
                        }
                        // When the score is no worse, the fit ends here if no column is to be
                        // dropped. Otherwise the coefficients and x are saved before the drop. A
                        // worse score restores the saved fit, unflags the column removed last, and
                        // returns.
                        if (score <= bestScore)
                        {
                            if (dropCol < 0)
                                return true;
                            if (savedCoefficients.length == 0)
                                savedCoefficients = pool.AllocVector(coefficients.length);
                            savedCoefficients.CopyFrom(ref coefficients);
                            if (savedX == null)
                                savedX = pool.AllocMatrix(x.Rows, x.Cols);
                            else
                                savedX.SetSize(x.Rows, x.Cols);
                            savedX.Copy(x);
                            bestScore = score;
                        }
                        else
                        {
                            x.SetSize(savedX.Rows, savedX.Cols);
                            x.Copy(savedX);
                            coefficients.CopyFrom(ref savedCoefficients);
                            removed[lastRemoved] = false;
                            return true;
                        }
                    }
                    else
                    {
                        // Without a full-rank solve there is no score, so the comparison baseline
                        // is reset.
                        bestScore = double.PositiveInfinity;
                    }
                    if (removed == null)
                        removed = new bool[cols];
                    // Restores y and deletes the column from x. qr is narrowed and refilled from
                    // x; with a constant, the copy is skipped when one column remains, and the
                    // constant column is refilled at the next pass.
                    yCol.CopyFrom(ref ySaved);
                    lastRemoved = dropCol + shift;
                    x.DeleteCol(dropCol);
                    removed[dropCol + shift] = true;
                    cols = x.Cols;
                    qr.SetView(0, 0, rows, cols);
                    if (hasConstant)
                    {
                        if (cols > 1)
                            qr.CopyBlock(x, 0, 0, rows - 1, cols - 1);
                    }
                    else
                    {
                        qr.Copy(x);
                    }
                    // Centers the restored y again, because ySaved holds the uncentered values.
                    yCol.Add(-yMean);
                    minDim = Math.Min(rows, cols);
                    // Removes the dropped column's mean so means stays aligned with qr's columns.
                    if (dropCol < means.length)
                        Vector.RemoveAt(ref means, dropCol);
                }
                return true;
            }
            finally
            {
                pool.Pop();
            }
        }

        /// <summary>
        /// Counts flagged entries among the first index + count + 1 positions, extending the range
        /// as flags are found; for example, removed = [F, T, F, F] with index 1 gives 1, meaning
        /// original column 2.
        /// </summary>
        private static int CountRemoved(bool[] removed, int index)
        {
            int count = 0;
            if (removed != null)
            {
                for (int i = 0; i <= index + count; i++)
                {
                    if (removed[i])
                        count++;
                }
            }
            return count;
        }

        internal struct FitStatistics
        {
            internal double RSquared;
            internal double StandardError;
            internal double FStatistic;
            internal int DegreesOfFreedom;
            internal double RegressionSumOfSquares;
            internal double ResidualSumOfSquares;

            /// <summary>
            /// Computes the fit statistics from y and predicted over count rows, and fills
            /// standardErrors when a pool is given and both the residual and the degrees of freedom
            /// are non-zero.
            /// </summary>
            internal FitStatistics(int count, int numCoefficients, Matrix x, Vector y, ref Vector coefficients, ref Vector predicted, ref Vector standardErrors, MatrixPool pool, bool hasConstant)
            {
                standardErrors.Clear();
                // Degrees of freedom are count - numCoefficients, never below zero.
                DegreesOfFreedom = Math.Max(count - numCoefficients, 0);
                ResidualSumOfSquares = 0d;
                RegressionSumOfSquares = 0d;
                // With a constant, sums are taken around the means. RSquared = 1 - RSS/TSS,
                // clamped to [0, 1], and F = RSquared * df / (ratio * (count - df - 1)). For
                // example, count 10, df 8, RSS 2 and TSS 10 give ratio 0.2, RSquared 0.8 and F 32.
                if (hasConstant)
                {
                    double sumY = 0d;
                    double sumPredicted = 0d;
                    if (predicted.length != 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            sumY += y[i];
                            sumPredicted += predicted[i];
                        }
                    }
                    else
                    {
                        // Without predictions the sums stay zero and the degrees of freedom are
                        // forced to 0.
                        DegreesOfFreedom = 0;
                    }
                    double meanY = sumY / count;
                    double meanPredicted = sumPredicted / count;
                    double totalSum = 0d;
                    if (predicted.length != 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            double actual = y[i];
                            totalSum += (actual - meanY) * (actual - meanY);
                            double fitted = predicted[i];
                            RegressionSumOfSquares += (fitted - meanPredicted) * (fitted - meanPredicted);
                            ResidualSumOfSquares += (actual - fitted) * (actual - fitted);
                        }
                    }
                    // A zero residual gives RSquared 1 and an undefined F.
                    if (ResidualSumOfSquares != 0d)
                    {
                        double ratio = ResidualSumOfSquares / totalSum;
                        RSquared = 1d - ratio;
                        if (RSquared < 0d)
                            RSquared = 0d;
                        else if (RSquared > 1d)
                            RSquared = 1d;
                        FStatistic = RSquared * DegreesOfFreedom / (ratio * (count - (DegreesOfFreedom + 1)));
                    }
                    else
                    {
                        RSquared = 1d;
                        FStatistic = double.NaN;
                    }
                }
                else
                {
                    double totalSum = 0d;
                    if (predicted.length != 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            double actual = y[i];
                            totalSum += actual * actual;
                            double fitted = predicted[i];
                            RegressionSumOfSquares += fitted * fitted;
                            ResidualSumOfSquares += (actual - fitted) * (actual - fitted);
                        }
                    }
                    if (ResidualSumOfSquares != 0d)
                    {
                        RSquared = RegressionSumOfSquares / totalSum;
                        if (RSquared < 0d)
                            RSquared = 0d;
                        else if (RSquared > 1d)
                            RSquared = 1d;
                        FStatistic = DegreesOfFreedom > 0d ? DegreesOfFreedom * RegressionSumOfSquares / ResidualSumOfSquares / numCoefficients : double.NaN;
                    }
                    else
                    {
                        RSquared = 1d;
                        FStatistic = double.NaN;
                    }
                }
                if (ResidualSumOfSquares != 0d && DegreesOfFreedom > 0)
                {
                    // StandardError first holds the residual variance RSS / df and becomes its
                    // square root only after the per-coefficient errors are computed.
                    StandardError = DegreesOfFreedom != 0 ? ResidualSumOfSquares / DegreesOfFreedom : 0d;
                    if (pool != null)
                    {
                        pool.Push();
                        try
                        {
                            // Builds the symmetric matrix of column dot products over count rows,
                            // filling both halves, then inverts it through Lu and LuInverse. Each
                            // error is √|inverse[i,i] * variance|.
                            Matrix product = pool.AllocMatrix(numCoefficients, numCoefficients);
                            for (int i = 0; i < numCoefficients; i++)
                            {
                                product[i, i] = Blas.Dot(count, x.Values, x.ColOffset(i), x.RowStride, x.Values, x.ColOffset(i), x.RowStride);
                                int j = i;
                                while (++j < numCoefficients)
                                {
                                    double value = Blas.Dot(count, x.Values, x.ColOffset(i), x.RowStride, x.Values, x.ColOffset(j), x.RowStride);
                                    product[i, j] = value;
                                    product[j, i] = value;
                                }
                            }
                            Permutation permutation = pool.AllocPermutation(numCoefficients);
                            product.Lu(permutation, out int parity);
                            Matrix inverse = pool.AllocMatrix(numCoefficients, numCoefficients);
                            product.LuInverse(permutation, inverse);
                            for (int i = 0; i < numCoefficients; i++)
                                standardErrors[i] = Math.Sqrt(Math.Abs(inverse[i, i] * StandardError));
                        }
                        finally
                        {
                            pool.Pop();
                        }
                    }
                    StandardError = Math.Sqrt(StandardError);
                    return;
                }
                // With a zero residual or no degrees of freedom, every error and StandardError are
                // zero.
                standardErrors.Clear();
                StandardError = 0d;
            }
        }
    }

    /// <summary>
    /// A strided view into a double array. Copying the struct copies the view, not the data, so
    /// writes through any copy reach the same array.
    /// </summary>
    internal struct Vector
    {
        internal readonly double[] data;
        internal readonly int offset;
        internal readonly int length;
        internal readonly int stride;

        internal Vector(int count)
        {
            offset = 0;
            stride = 1;
            data = new double[length = count];
        }

        internal Vector(double[] data, int offset, int stride, int length)
        {
            this.data = data;
            this.offset = offset;
            this.stride = stride;
            this.length = length;
        }

        /// <summary>
        /// Compacts other into a new array with stride 1.
        /// </summary>
        internal Vector(ref Vector other)
        {
            data = new double[length = other.length];
            offset = 0;
            stride = 1;
            for (int i = 0; i < length; i++)
                data[i] = other[i];
        }

        internal double this[int index]
        {
            get { return data[offset + index * stride]; }
            set { data[offset + index * stride] = value; }
        }

        /// <summary>
        /// The shift uses consecutive indices, so the vector must have stride 1. The view is then
        /// rebuilt one entry shorter over the same array.
        /// </summary>
        internal static void RemoveAt(ref Vector v, int index)
        {
            if (index + 1 < v.length)
                Array.Copy(v.data, v.offset + index + 1, v.data, v.offset + index, v.length - (index + 1));
            v = new Vector(v.data, v.offset, v.stride, v.length - 1);
        }

        internal double SumAbs()
        {
            double[] values = data;
            // end is one step past the last element, so each loop visits exactly length entries,
            // stepping by stride.
            int end = offset + length * stride;
            double sum = 0d;
            for (int i = offset; i < end; i += stride)
                sum += Math.Abs(values[i]);
            return sum;
        }

        internal double Sum()
        {
            double[] values = data;
            int end = offset + length * stride;
            double sum = 0d;
            for (int i = offset; i < end; i += stride)
                sum += values[i];
            return sum;
        }

        /// <summary>
        /// A zero-length vector gives 0 / 0, which is NaN.
        /// </summary>
        internal double Mean()
        {
            return Sum() / length;
        }

        /// <summary>
        /// Adds alpha * x to y over y.length entries.
        /// </summary>
        internal static void Axpy(double alpha, ref Vector x, ref Vector y)
        {
            Blas.Axpy(alpha, x.data, x.offset, x.stride, y.data, y.offset, y.stride, y.length);
        }

        /// <summary>
        /// Copies this vector's length entries from source.
        /// </summary>
        internal void CopyFrom(Vector source)
        {
            Blas.Copy(length, source.data, source.offset, source.stride, data, offset, stride);
        }

        internal void CopyFrom(ref Vector source)
        {
            Blas.Copy(length, source.data, source.offset, source.stride, data, offset, stride);
        }

        internal void CopyFrom(ref Vector source, int count)
        {
            Blas.Copy(count, source.data, source.offset, source.stride, data, offset, stride);
        }

        internal static double Dot(ref Vector a, ref Vector b)
        {
            return Blas.Dot(a.length, a.data, a.offset, a.stride, b.data, b.offset, b.stride);
        }

        internal void Add(double value)
        {
            double[] values = data;
            int end = offset + length * stride;
            for (int i = offset; i < end; i += stride)
                values[i] += value;
        }

        internal void Exp()
        {
            double[] values = data;
            int end = offset + length * stride;
            for (int i = offset; i < end; i += stride)
                values[i] = Math.Exp(values[i]);
        }

        internal int RefAt(int index)
        {
            return offset + index * stride;
        }

        /// <summary>
        /// The slice shares data; start and count are in elements, not array indices.
        /// </summary>
        internal Vector Slice(int start, int count)
        {
            return new Vector(data, offset + start * stride, stride, count);
        }

        internal void Slice(out Vector result, int start, int count)
        {
            result = new Vector(data, offset + start * stride, stride, count);
        }

        internal double MaxAbs()
        {
            double[] values = data;
            int end = offset + length * stride;
            double max = 0d;
            for (int i = offset; i < end; i += stride)
            {
                if (Math.Abs(values[i]) > max)
                    max = Math.Abs(values[i]);
            }
            return max;
        }

        internal double Norm()
        {
            return Blas.Nrm2(length, data, offset, stride);
        }

        internal void Scale(double factor)
        {
            double[] values = data;
            int end = offset + length * stride;
            for (int i = offset; i < end; i += stride)
                values[i] *= factor;
        }

        internal void Fill(double value)
        {
            double[] values = data;
            int end = offset + length * stride;
            for (int i = offset; i < end; i += stride)
                values[i] = value;
        }

        /// <summary>
        /// Uses an exact comparison, so -0.0 counts as zero.
        /// </summary>
        internal bool IsZero()
        {
            double[] values = data;
            int end = offset + length * stride;
            for (int i = offset; i < end; i += stride)
            {
                if (values[i] != 0d)
                    return false;
            }
            return true;
        }

        internal void Clear()
        {
            double[] values = data;
            int end = offset + length * stride;
            for (int i = offset; i < end; i += stride)
                values[i] = 0d;
        }

        internal void Swap(int i, int j)
        {
            MathUtil.Swap(ref data[i * stride + offset], ref data[j * stride + offset]);
        }
    }

    /// <summary>
    /// A stack-style allocator. It hands out slices of two growable arrays, _doubles and _ints, and
    /// reuses Matrix and Permutation objects. Push saves the counters and Pop restores them,
    /// resetting any object handed out since. Growth replaces an array without copying, so earlier
    /// allocations keep pointing at the old array.
    /// </summary>
    internal class MatrixPool
    {
        private int[] _ints;
        private int _intUsed;
        private Matrix[] _matrices;
        private int _matrixCount;
        private double[] _doubles;
        private int _doubleUsed;
        private Permutation[] _permutations;
        private int _permutationCount;
        private PoolMark[] _marks;
        private int _markCount;

        /// <summary>
        /// Grows to at least the needed size and at least 1.5 times the current length; old
        /// contents are not carried over.
        /// </summary>
        internal void EnsureInts(int count)
        {
            if (_ints == null || _intUsed + count > _ints.Length)
                _ints = new int[Math.Max(_intUsed + count, _ints != null ? _ints.Length * 3 / 2 : 0)];
        }

        /// <summary>
        /// Grows to the larger of the needed size and 1.5 times the amount in use; for example, 100
        /// used and 50 more needed gives 150.
        /// </summary>
        internal void EnsureDoubles(int count)
        {
            if (_doubles == null || _doubleUsed + count > _doubles.Length)
                _doubles = new double[Math.Max(_doubleUsed + count, _doubleUsed * 3 / 2)];
        }

        internal void AllocInts(int count, out int[] storage, out int offset)
        {
            EnsureInts(count);
            storage = _ints;
            offset = _intUsed;
            _intUsed += count;
        }

        /// <summary>
        /// Takes the next pooled Matrix, creating objects two at a time and doubling the list as
        /// needed, and makes it a compact view at the current position. Its contents are whatever
        /// the storage already holds.
        /// </summary>
        internal Matrix AllocMatrix(int rows, int cols)
        {
            EnsureDoubles(rows * cols);
            if (_matrices == null)
            {
                _matrices = new Matrix[2];
                _matrices[0] = new Matrix();
                _matrices[1] = new Matrix();
            }
            else if (_matrixCount == _matrices.Length)
            {
                Matrix[] grown = new Matrix[_matrixCount * 2];
                Array.Copy(_matrices, grown, _matrixCount);
                for (int i = _matrixCount; i < grown.Length; i++)
                    grown[i] = new Matrix();
                _matrices = grown;
            }
            int size = rows * cols;
            Matrix matrix = _matrices[_matrixCount++];
            matrix.AdoptReference(_doubles, _doubleUsed, rows, cols);
            _doubleUsed += size;
            return matrix;
        }

        internal void AllocDoubles(int count, out double[] storage, out int offset)
        {
            EnsureDoubles(count);
            storage = _doubles;
            offset = _doubleUsed;
            _doubleUsed += count;
        }

        /// <summary>
        /// Init writes the identity into the new slice.
        /// </summary>
        internal Permutation AllocPermutation(int length)
        {
            EnsureInts(length);
            if (_permutations == null)
            {
                _permutations = new Permutation[2];
                _permutations[0] = new Permutation();
                _permutations[1] = new Permutation();
            }
            else if (_permutationCount == _permutations.Length)
            {
                Permutation[] grown = new Permutation[_permutationCount * 2];
                Array.Copy(_permutations, grown, _permutationCount);
                for (int i = _permutationCount; i < grown.Length; i++)
                    grown[i] = new Permutation();
                _permutations = grown;
            }
            Permutation permutation = _permutations[_permutationCount++];
            permutation.Init(_ints, _intUsed, length);
            _intUsed += length;
            return permutation;
        }

        internal Vector AllocVector(int length)
        {
            EnsureDoubles(length);
            _doubleUsed += length;
            return new Vector(_doubles, _doubleUsed - length, 1, length);
        }

        /// <summary>
        /// Must pair with an earlier Push; restores the counters saved there.
        /// </summary>
        internal void Pop()
        {
            _marks[--_markCount].Restore(this);
        }

        /// <summary>
        /// The mark array grows to the larger of 4 and 1.5 times its count.
        /// </summary>
        internal void Push()
        {
            if (_marks == null || _markCount == _marks.Length)
            {
                PoolMark[] grown = new PoolMark[Math.Max(4, _markCount * 3 / 2)];
                if (_markCount != 0)
                    Array.Copy(_marks, grown, _markCount);
                _marks = grown;
            }
            _marks[_markCount++].Save(this);
        }

        internal void RewindInts(int used)
        {
            _intUsed = used;
        }

        /// <summary>
        /// Rewinds doubles to the matrix's start, which also releases anything allocated after it;
        /// the object itself stays counted until Pop.
        /// </summary>
        internal void Release(Matrix matrix)
        {
            _doubleUsed = matrix.Offset;
            matrix.Reset();
        }

        internal void RewindDoubles(int used)
        {
            _doubleUsed = used;
        }

        internal void Release(Permutation permutation)
        {
            _intUsed = permutation.Offset;
            permutation.Reset();
        }

        /// <summary>
        /// Rewinds doubles to the vector's start, so anything allocated after it is released too.
        /// </summary>
        internal void Release(ref Vector vector)
        {
            _doubleUsed = vector.offset;
        }

        internal struct PoolMark
        {
            private int _intUsed;
            private int _matrixCount;
            private int _doubleUsed;
            private int _permutationCount;

            /// <summary>
            /// Resets every object handed out after the mark so it no longer points into pool
            /// storage, then rewinds the counters.
            /// </summary>
            internal void Restore(MatrixPool pool)
            {
                while (pool._matrixCount > _matrixCount)
                    pool._matrices[--pool._matrixCount].Reset();
                while (pool._permutationCount > _permutationCount)
                    pool._permutations[--pool._permutationCount].Reset();
                pool._intUsed = _intUsed;
                pool._doubleUsed = _doubleUsed;
            }

            internal void Save(MatrixPool pool)
            {
                _intUsed = pool._intUsed;
                _matrixCount = pool._matrixCount;
                _doubleUsed = pool._doubleUsed;
                _permutationCount = pool._permutationCount;
            }
        }
    }
}
