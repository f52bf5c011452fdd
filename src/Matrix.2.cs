using System;
using System.Threading.Tasks;
using SpreadsheetGear;
using SG = SpreadsheetGear;

/// <summary>
/// A matrix class with algorithms to act on its internal data
/// </summary>
internal class Matrix
{
  /// <summary>
  /// The matrix data
  /// </summary>
  double[] values;

  /// <summary>
  /// Index of element [0, 0]
  /// </summary>
  int origin;

  /// <summary>
  /// The number of rows
  /// </summary>
  int rowCount;

  /// <summary>
  /// The number of columns
  /// </summary>
  int columnCount;

  /// <summary>
  /// The distance between adjacent columns, and the first index
  /// available to this matrix
  /// </summary>
  int stride, baseIndex;

  /// <summary>
  /// The allocated size
  /// </summary>
  int capacity;

  /// <summary>
  /// The operator for accessing individual elements
  /// </summary>
  /// <param name="row">Row index</param>
  /// <param name="col">Column index</param>
  /// <returns>The element for the given row and column indices</returns>
  internal double this[int row, int col]
  {
    get
    {
      return values[col * Stride + row + origin];
    }
    set
    {
      values[col * Stride + row + origin] = value;
    }
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="Matrix"/> class
  /// </summary>
  internal Matrix()
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="Matrix"/> class by copying
  /// from an existing matrix.
  /// </summary>
  /// <param name="matrix">Matrix to copy</param>
  internal Matrix(Matrix matrix)
  {
    Allocate(matrix.RowCount, matrix.ColumnCount);
    CopyFrom(matrix);
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="Matrix"/> class with the
  /// specified size.
  /// </summary>
  /// <param name="rows">The number of rows</param>
  /// <param name="columns">The number of columns</param>
  internal Matrix(int rows, int columns)
  {
    Allocate(rows, columns);
  }

  /// <summary>
  /// Gets the number of columns
  /// </summary>
  internal int ColumnCount
  {
    get { return columnCount; }
  }

  /// <summary>
  /// Gets the distance in the linear array between the starts
  /// of adjacent columns.
  /// </summary>
  internal int Stride
  {
    get { return stride; }
  }

  /// <summary>
  /// Gets the number of elements
  /// </summary>
  internal int Size
  {
    get { return RowCount * ColumnCount; }
  }

  /// <summary>
  /// Gets the offset to the next diagonal element
  /// </summary>
  internal int DiagonalStep
  {
    get { return Stride + RowStep; }
  }

  /// <summary>
  /// Gets the last index
  /// </summary>
  internal int DiagonalEnd
  {
    get { return Origin + ColumnCount * Stride; }
  }

  /// <summary>
  /// Gets a value indicating whether this matrix is a vector (either
  /// a column vector or a row vector) or square.
  /// </summary>
  internal bool IsVectorOrSquare
  {
    get { return RowCount == 1 || ColumnCount == 1 || RowCount == ColumnCount; }
  }

  /// <summary>
  /// Gets the array containing the matrix elements.
  /// </summary>
  internal double[] Values
  {
    get { return values; }
  }

  /// <summary>
  /// Gets the index of the (0, 0) element in the array returned by
  /// <see cref="Values"/>.
  /// </summary>
  internal int Origin
  {
    get { return origin; }
  }

  /// <summary>
  /// Gets the number of rows
  /// </summary>
  internal int RowCount
  {
    get { return rowCount; }
  }

  /// <summary>
  /// Gets the distance in the linear array between an element
  /// and an element in the next row, in the same column.
  /// </summary>
  internal int RowStep
  {
    get { return 1; }
  }

  /// <summary>
  /// Defines a new column that is initially filled with 'value'
  /// </summary>
  internal void AppendColumn(double value)
  {
    Resize(RowCount, ColumnCount + 1);
    this.FillColumn(ColumnCount - 1, 0, RowCount - 1, value);
  }

  /// <summary>
  /// Defines new rows that are initially filled with 'value'
  /// </summary>
  internal void AppendRows(int delta, double value)
  {
    Resize(RowCount + delta, ColumnCount);
    this.Fill(RowCount - delta, 0, delta, ColumnCount, value);
  }

  /// <summary>
  /// Clears the matrix
  /// </summary>
  internal void Clear()
  {
    rowCount = stride = baseIndex = origin = columnCount = capacity = 0;
    values = null;
  }

  /// <summary>
  /// Copies the matrix into this one.
  /// </summary>
  /// <param name="matrix">The matrix to copy</param>
  internal void CopyFrom(Matrix matrix)
  {
    int rows = RowCount, cols = ColumnCount;
    // When both strides equal the row count, the columns are contiguous and one copy moves the
    // whole matrix. Otherwise each column is copied separately. The source must be at least as
    // large as this matrix.
    if (Stride == rows && matrix.Stride == rows)
    {
      sg_쇠.븹(matrix.Values, matrix.Origin, Values, Origin, rows * cols);
    }
    else
    {
      for (int j = 0; j < cols; j++)
        sg_쇠.븹(matrix.Values, matrix.ColumnIndex(j), Values, ColumnIndex(j), rows);
    }
  }

  /// <summary>
  /// Copies the specified portion of a matrix into this one.
  /// </summary>
  /// <param name="matrix">The matrix to copy</param>
  /// <param name="top">The top row index of the block to copy</param>
  /// <param name="left">The left column index of the block to copy</param>
  /// <param name="bottom">The bottom row index of the block to copy</param>
  /// <param name="right">The right column index of the block to copy</param>
  internal void CopyFrom(Matrix matrix, int top, int left, int bottom, int right)
  {
    int rows = bottom - top + 1;
    for (int j = left; j <= right; j++)
      sg_쇠.븹(matrix.Values, matrix.Index(top, j), Values, ColumnIndex(j - left), rows);
  }

  /// <summary>
  /// Deletes the column at the specified location
  /// </summary>
  /// <param name="col">The column index</param>
  internal void RemoveColumn(int col)
  {
    // This shifts whole strides of the later columns down by one column. The array and stride do
    // not change, so it only works because column data is packed by stride.
    if (col + 1 < ColumnCount)
      sg_쇠.븹(values, ColumnIndex(col + 1), values, ColumnIndex(col), (ColumnCount - (col + 1)) * Stride);
    columnCount--;
  }

  /// <summary>
  /// Calculates element-by-element natural exponentiation
  /// </summary>
  internal void Exp()
  {
    for (int j = 0; j != ColumnCount; j++)
    {
      int i = ColumnIndex(j);
      int limit;
      for (limit = i + RowCount; i != limit; i++)
        values[i] = Math.Exp(values[i]);
    }
  }

  /// <summary>
  /// Returns true if all elements within the specified region
  /// are identically equal to zero.
  /// </summary>
  internal bool IsZero(int x, int y, int width, int height)
  {
    for (int j = 0; j < height; j++)
    {
      int v = Index(x, y + j);
      for (int i = 0; i < width; i++)
        if (values[v + i] != 0)
          return false;
    }
    return true;
  }

  /// <summary>
  /// Sets elements within a given rectangular region
  /// to the ascending values 1, 2, 3, ...
  /// </summary>
  internal void FillSequence(int x, int y, int width, int height)
  {
    double value = 1;
    for (int j = 0; j < height; j++)
    {
      int vy = Index(x, y + j);
      for (int i = 0; i < width; i++)
      {
        values[vy + i] = value;
        value++;
      }
    }
  }

  /// <summary>
  /// Gets the column view
  /// </summary>
  internal VectorView GetColumn(int col)
  {
    return new VectorView(Values, ColumnIndex(col), RowStep, RowCount);
  }

  /// <summary>
  /// Gets the column view
  /// </summary>
  internal void GetColumn(out VectorView view, int col)
  {
    view = new VectorView(values, ColumnIndex(col), 1, rowCount);
  }

  /// <summary>
  /// Gets the index of v[0, j]
  /// </summary>
  internal int ColumnIndex(int j)
  {
    return j * Stride + origin;
  }

  /// <summary>
  /// Gets the index of v[i, j]
  /// </summary>
  internal int Index(int i, int j)
  {
    return j * Stride + i + origin;
  }

  /// <summary>
  /// Gets a row view
  /// </summary>
  internal void GetRow(out VectorView view, int row)
  {
    view = new VectorView(values, RowIndex(row), Stride, ColumnCount);
  }

  /// <summary>
  /// Gets the index of v[i, 0]
  /// </summary>
  internal int RowIndex(int i)
  {
    return i + origin;
  }

  /// <summary>
  /// Sets the underlying data array
  /// </summary>
  internal void Attach(double[] v, int a, int n, int m)
  {
    values = v;
    origin = baseIndex = a;
    capacity = n * m;
    rowCount = stride = n;
    columnCount = m;
  }

  /// <summary>
  /// Calculates element-by-element natural logarithms
  /// </summary>
  internal void Log()
  {
    for (int j = 0; j != ColumnCount; j++)
    {
      for (int i = ColumnIndex(j), limit = i + RowCount; i != limit; i++)
        values[i] = Math.Log(values[i]);
    }
  }

  /// <summary>
  /// Performs an LU decompositions on this matrix
  /// </summary>
  internal void Decompose(Pivots pivotsOpt, out int sign)
  {
    int n = RowCount;
    sign = 1;
    // This is Doolittle elimination with partial pivoting, done in place. Afterwards the strict
    // lower triangle holds the multipliers of L, whose unit diagonal is implied, and the upper
    // triangle holds U.
    for (int k = 0; k != n; k++)
    {
      double max = Math.Abs(this[k, k]);
      int maxIndex = k;
      for (int i = k + 1; i < n; i++)
      {
        double abs = Math.Abs(this[i, k]);
        if (abs > max)
        {
          max = abs;
          maxIndex = i;
        }
      }
      // Each row swap is recorded in the pivots, when they are given, and flips 'sign'. A caller
      // can then recover the determinant's sign from the product of U's diagonal.
      if (maxIndex != k)
      {
        this.SwapRows(k, maxIndex);
        if (pivotsOpt != null)
          pivotsOpt.Swap(k, maxIndex);
        sign = -sign;
      }
      double diag = this[k, k];
      // A zero pivot column is left as it is, with no division. The factoring still completes, but
      // U has a zero on its diagonal.
      if (diag != 0)
        for (int i = k + 1; i < n; i++)
        {
          // The multiplier is stored in place of the eliminated element, which becomes part of L.
          double f = this[i, k] /= diag;
          for (int j = k + 1; j < n; j++)
            values[Index(i, j)] -= f * values[Index(k, j)];
        }
    }
  }

  /// <summary>
  /// Returns the product of the diagonal elements
  /// </summary>
  internal double DiagonalProduct(int n)
  {
    // The product starts at 'n' instead of 1, so the result is n times the product of the
    // diagonal.
    double r = n;
    int limit = DiagonalEnd, i = Origin;
    // The loop walks the diagonal in steps of stride + 1 up to origin + columns * stride
    // inclusive. For a 2x2 matrix with stride 2 and origin 0 it visits 0 and 3, then stops at 6 >
    // 4.
    while (i <= limit)
    {
      r *= values[i];
      i += DiagonalStep;
    }
    return r;
  }

  /// <summary>
  /// Computes the inverse of the LU-factored matrix represented
  /// by 'this', by solving for each column of the identity matrix.
  /// 'outX' is set to the solution.
  /// </summary>
  internal void Invert(Pivots pivotsOpt, Matrix outX)
  {
    // Each identity column is solved in place, so after the loop outX holds the inverse. 'this'
    // must already be LU-factored by Decompose with the same pivots.
    outX.SetIdentity();
    VectorView outCol;
    int j;
    for (j = 0; j != RowCount; j++)
    {
      outX.GetColumn(out outCol, j);
      this.Solve(pivotsOpt, ref outCol);
    }
  }

  /// <summary>
  /// Solves lu * x = col, and sets col = x
  /// </summary>
  internal void Solve(Pivots pivotsOpt, ref VectorView col)
  {
    // forward substitution for the lu
    pivotsOpt.Apply(ref col);
    // do 'x = l^-1 col'
    TriangularSolve(sg_쎘.빚.븹, sg_쎘.qj.비, sg_쎘.qh.비, this, ref col);
    // do back substitution for the upper triangle
    // do 'x = u^-1 x'
    TriangularSolve(sg_쎘.빚.비, sg_쎘.qj.비, sg_쎘.qh.븹, this, ref col);
  }

  /// <summary>
  /// Sets this matrix to the product of the transpose of 'a' and 'b'.
  /// </summary>
  internal void MultiplyTransposed(Matrix a, Matrix b)
  {
    // Parallel work is only used when the output has more than one column and the work, rows times
    // the common dimension, reaches 2500. Each task writes only its own column j, so the tasks
    // never write the same element.
    if (sg_샣.븹 && ColumnCount > 1 && RowCount * a.RowCount >= 2500)
    {
      Parallel.For(0, ColumnCount,
        (int j) =>
        {
          // Rows of the result are dot products of contiguous columns of 'a' with column j of 'b'.
          // aStart moves by a.Stride from one column of 'a' to the next.
          MultiplyColumn(values, ColumnIndex(j), RowCount, a.Values, a.Origin, a.Stride, b.Values, b.ColumnIndex(j), a.RowCount);
        });
    }
    else
    {
      for (int j = 0; j != ColumnCount; j++)
      {
        MultiplyColumn(values, ColumnIndex(j), RowCount, a.Values, a.Origin, a.Stride, b.Values, b.ColumnIndex(j), a.RowCount);
      }
    }
  }

  /// <summary>
  /// Sets each destination element to the dot product of a column of 'a'
  /// with the specified column.
  /// </summary>
  private static void MultiplyColumn(double[] destArray, int destStart, int destCount, double[] aArray, int aStart, int aDelta, double[] colArray, int colStart, int commonDim)
  {
    for (int i = 0; i != destCount; i++)
    {
      destArray[destStart + i] = Dot(aArray, aStart, colArray, colStart, commonDim);
      aStart += aDelta;
    }
  }

  /// <summary>
  /// Returns the dot product of two contiguous ranges.
  /// </summary>
  private static double Dot(double[] a, int i, double[] b, int j, int count)
  {
    double r = 0;
    int limit = i + count;
    while (i != limit)
    {
      r += a[i] * b[j];
      i++;
      j++;
    }
    return r;
  }

  /// <summary>
  /// Scales element (i, j) by 's'.
  /// </summary>
  internal void Scale(int i, int j, double s)
  {
    values[Index(i, j)] *= s;
  }

  /// <summary>
  /// Preprares this matrix to be filled to the specified size
  /// </summary>
  internal void Resize(int rows, int cols)
  {
    // Resizing never shrinks the stride. The data fits in place when origin + cols * max(stride,
    // rows) elements are available. For example, origin 0, stride 2, 3 rows and 4 columns need 12
    // elements.
    int minNewM = origin + cols * Math.Max(Stride, rows);
    if (minNewM <= values.Length)
    {
      // Growing the row count in place widens the stride, so each column has to move to its new
      // start, origin + j * rows.
      if (rows > Stride)
      {
        int colCount = ColumnCount;

        // Columns are moved from the last one down to column 1. Each column moves to a higher
        // index, so going backwards never overwrites a column that has not been read yet. With
        // stride 2 going to 3 rows, column 2 moves from 4 to 6 before column 1 moves from 2 to 3.
        // Column 0 stays where it is.
        while (--colCount > 0)
          sg_쇠.븹(values, ColumnIndex(colCount), values, origin + colCount * rows, RowCount);

        stride = rows;
      }
    }
    else
    {
      // Reallocate.
      double[] newV = new double[minNewM];
      for (int j = 0; j < ColumnCount; j++)
        sg_쇠.븹(values, ColumnIndex(j), newV, j * rows, RowCount);
      values = newV;
      stride = rows;
      baseIndex = origin = 0;
      capacity = minNewM;
    }
    // Elements added by growth are not initialized here. AppendColumn and AppendRows fill them
    // afterwards.
    rowCount = rows;
    columnCount = cols;
  }

  /// <summary>
  /// Sets all elements to 0
  /// </summary>
  internal void Zero()
  {
    double[] v = Values;
    int index, limit;
    for (int j = 0; j < ColumnCount; j++)
      for (index = ColumnIndex(j), limit = index + RowCount; index < limit; index++)
        v[index] = 0;
  }

  /// <summary>
  /// Sets the specified region to 'value'
  /// </summary>
  internal void Fill(int x, int y, int width, int height, double value)
  {
    double[] v = Values;
    for (int j = 0; j < height; j++)
    {
      int i = Index(x, y + j);
      for (int k = 0; k < width; k++)
        v[i + k] = value;
    }
  }

  /// <summary>
  /// Sets rows y..end of column x to 'value'
  /// </summary>
  internal void FillColumn(int x, int y, int end, double value)
  {
    int i = Index(y, x);
    int limit = i + (end - y);
    // Unlike Fill, this range is inclusive of 'end', so at least one element is always written. It
    // needs end >= y.
    while (true)
    {
      values[i] = value;
      if (i == limit)
        break;
      i++;
    }
  }

  /// <summary>
  /// Sets this matrix to the identity matrix.
  /// </summary>
  internal void SetIdentity()
  {
    for (int j = 0; j < ColumnCount; j++)
    {
      double[] v = values;
      int i, limit;
      // Each column is zeroed, then the diagonal is set when it exists, so non-square matrices get
      // ones only on the leading diagonal.
      for (i = ColumnIndex(j), limit = i + RowCount; i != limit; v[i++] = 0) ;
      if (j < RowCount)
        this[j, j] = 1;
    }
  }

  /// <summary>
  /// Prepares this matrix for fast filling up to the specified extents
  /// </summary>
  internal void Allocate(int rows, int cols)
  {
    int minSize = rows * cols;
    if (minSize > capacity)
    {
      // No reason to start shifting stuff around; just allocate.
      values = new double[minSize];
      baseIndex = 0;
      capacity = values.Length;
    }
    rowCount = rows;
    stride = rows;
    columnCount = cols;

    origin = baseIndex;
  }

  /// <summary>
  /// Use sub-matrix starting at (firstRow, firstCol),
  /// with extents (numRows x numCols) to share
  /// the data array of the source matrix
  /// </summary>
  internal void SetView(int firstRow, int firstCol, int numRows, int numCols)
  {
    // Index uses the current origin, so a second SetView is relative to the first. The stride and
    // the array stay unchanged.
    origin = Index(firstRow, firstCol);
    rowCount = numRows;
    columnCount = numCols;
  }

  /// <summary>
  /// Use sub-matrix starting at (firstRow, firstCol),
  /// with extents (numRows x numCols) to share the
  /// data array of the source matrix
  /// </summary>
  internal void CreateView(Matrix view, int firstRow, int firstCol, int numRows, int numCols)
  {
    view.values = values;
    // The view shares this matrix's array and stride. Its capacity is stride * numCols, so
    // Allocate can only reuse it up to that size.
    view.baseIndex = view.origin = Index(firstRow, firstCol);
    view.rowCount = numRows;
    view.columnCount = numCols;
    view.stride = stride;
    view.capacity = stride * numCols;
  }

  /// <summary>
  /// Determines the slope and intercept for the linear model 'YHat = intercept + slope * X'
  /// solving the least squares problem.  If the sum of squared deviations of X is not
  /// a finite number, the function returns false and both are set to NaN.
  /// </summary>
  internal static bool FitLinear(Matrix xIn, Matrix y, out double slope, out double intercept)
  {
    return FitLinear(xIn.GetColumn(0), y.GetColumn(0), out slope, out intercept);
  }

  /// <summary>
  /// Determines the slope and intercept for the linear model 'YHat = intercept + slope * X'
  /// solving the least squares problem.  If the sum of squared deviations of X is not
  /// a finite number, the function returns false and both are set to NaN.
  /// </summary>
  internal static bool FitLinear(VectorView xIn, VectorView y, out double slope, out double intercept)
  {
    double xs = 0, ys = 0;
    int count = xIn.Count;
    for (int i = 0; i < count; ++i)
    {
      xs += xIn[i];
      ys += y[i];
    }
    double xMean = xs / count;
    double yMean = ys / count;

    double s2x = 0, sxy = 0;
    for (int i = 0; i < count; ++i)
    {
      double xd = xIn[i] - xMean;
      double yd = y[i] - yMean;
      sxy += xd * yd;
      s2x += xd * xd;
    }

    // A NaN or infinite sum fails this comparison, so non-finite input and an empty input (where
    // the mean is 0/0) both end up in the NaN branch.
    if (s2x <= double.MaxValue)
    {
      // don't assume that if the variance of x is 0 then there
      // is no relationship between x and y to compute the slope
      slope = (sxy != 0) ? (sxy / s2x) : 0;
      intercept = yMean - slope * xMean;
      return true;
    }
    else
    {
      slope = intercept = double.NaN;
      return false;
    }
  }

  /// <summary>
  /// Determines the coefficient 'b' for the linear model 'YHat = b * X',
  /// solving the least squares problem.  If the sum of squares of X is not
  /// a finite number, the function returns false and 'b' is set to NaN.
  /// </summary>
  internal static bool FitProportional(Matrix xIn, Matrix yIn, out double b)
  {
    return FitProportional(xIn.GetColumn(0), yIn.GetColumn(0), out b);
  }

  /// <summary>
  /// Determines the coefficient 'b' for the linear model 'YHat = b * X',
  /// solving the least squares problem.  If the sum of squares of X is not
  /// a finite number, the function returns false and 'b' is set to NaN.
  /// </summary>
  internal static bool FitProportional(VectorView xIn, VectorView yIn, out double b)
  {
    double xys = 0, xs = 0;
    int count = xIn.Count;
    for (int i = 0; i < count; ++i)
    {
      double x = xIn[i];
      xs += x * x;
      xys += x * yIn[i];
    }
    // A NaN or infinite sum of squares fails this comparison. When xys is 0, b is set to 0, which
    // covers the case where x is all zeros.
    if (xs <= double.MaxValue)
    {
      b = (xys != 0) ? xys / xs : 0;
      return true;
    }
    else
    {
      b = double.NaN;
      return false;
    }
  }

  /// <summary>
  /// Returns the sum of all elements
  /// </summary>
  internal double Sum()
  {
    double sum = 0;
    for (int j = 0; j != ColumnCount; j++)
    {
      int f = Origin + j * Stride;
      int limit;
      for (limit = f + RowCount; f != limit; f++)
        sum += values[f];
    }
    return sum;
  }

  /// <summary>
  /// Swaps rows 'i' and 'j'
  /// </summary>
  internal void SwapRows(int i, int j)
  {
    sg_쎘.븹(ColumnCount, Values, RowIndex(i), Stride, Values, RowIndex(j), Stride);
  }

  /// <summary>
  /// Copies the transpose of 'a' to this matrix.  This function
  /// does not change the shape of 'this', and requires that its extents
  /// match those of the transpose of 'a'.
  /// </summary>
  internal void CopyTransposedFrom(Matrix a)
  {
    int aCols = a.ColumnCount;
    for (int aj = a.RowCount, j = 0; j != aj; j++)
      sg_쎘.빏(aCols, a.Values, a.RowIndex(j), a.Stride, Values, ColumnIndex(j), RowStep);
  }

  /// <summary>
  /// Transposes this matrix in place.  Vectors are reshaped; any
  /// other matrix is transposed as a square matrix.
  /// </summary>
  internal void Transpose()
  {
    int columns = ColumnCount, rows = RowCount;
    if (rows == 1)
    {
      // A row vector with stride other than 1 has its elements spread one stride apart. They are
      // packed into contiguous slots so the vector can become a column with stride equal to its
      // length.
      if (stride != 1)
        for (int j = 1; j != columns; j++)
          values[origin + j] = values[Index(0, j)];

      columnCount = 1;
      rowCount = stride = columns;
    }
    else if (columns == 1)
    {
      rowCount = stride = 1;
      columnCount = rows;
    }
    else
    {
      // Any shape that is not a vector is treated as square. The caller must make sure rows equal
      // columns.
      this.TransposeSquare();
    }
  }

  /// <summary>
  /// Transposes a square matrix
  /// </summary>
  internal void TransposeSquare()
  {
    int dim = RowCount;
    double[] data = values;
    // For each j, the loop swaps the part of row j-1 to the right of the diagonal with the part of
    // column j-1 below it. After all j, every pair above and below the diagonal has been exchanged
    // exactly once.
    for (int j = 1; j != dim; j++)
    {
      int i1 = Index(j - 1, j);
      int i2 = Index(j, j - 1);
      int ck = j;
      do
      {
        sg_뻈.비(ref data[i1], ref data[i2]);
        i1 += Stride;
        i2 += RowStep;
      } while (++ck != dim);
    }
  }

  /// <summary>
  /// Solves a triangular system defined by the matrix in place on 'col'
  /// </summary>
  internal static void TriangularSolve(sg_쎘.빚 sample, sg_쎘.qj transA, sg_쎘.qh transB, Matrix matrix, ref VectorView col)
  {
    sg_쎘.븹(sample, transA, transB, matrix.RowCount, matrix.Values, matrix.Origin, matrix.Stride, col.Values, col.Start, col.Step);
  }

  /// <summary>
  /// Provides indicies associated with the pivots applied to
  /// this matrix while performing LU factorization.
  /// </summary>
  internal class Pivots
  {
    /// <summary>
    /// The empty array
    /// </summary>
    static readonly int[] Empty = new int[0];

    /// <summary>
    /// The pivot indicies
    /// </summary>
    int[] indices;

    /// <summary>
    /// The start index of the pivot indicies
    /// </summary>
    int start;

    /// <summary>
    /// The number of indicies
    /// </summary>
    int count;

    /// <summary>
    /// Gets the pivot index for the specified context
    /// </summary>
    internal int this[int i]
    {
      get { return indices[i + start]; }
    }

    /// <summary>
    /// Gets the array containing the pivot indicies
    /// </summary>
    internal int[] Indices
    {
      get { return indices; }
    }

    /// <summary>
    /// Gets the first index of the pivot indicies.
    /// </summary>
    internal int Start
    {
      get { return start; }
    }

    /// <summary>
    /// Gets the number of pivot indicies.
    /// </summary>
    internal int Count
    {
      get { return count; }
    }

    /// <summary>
    /// Initializes a new instance of the pivots structure
    /// </summary>
    internal Pivots()
    {
      indices = Empty;
    }

    /// <summary>
    /// Clears the pivots
    /// </summary>
    internal void Clear()
    {
      indices = Empty;
      count = 0;
      start = 0;
    }

    /// <summary>
    /// Initializes or updates the pivot indicies
    /// </summary>
    internal void Initialize(int[] a, int s, int n)
    {
      indices = a;
      start = s;
      count = n;
      for (int i = 0; i < n; ++i)
      {
        // Pivots start as the identity permutation, and Swap then records the row exchanges.
        a[i + s] = i;
      }
    }

    /// <summary>
    /// Applies the pivots to the specified column
    /// </summary>
    internal void Apply(ref VectorView column)
    {
      Permute(indices, start, column.Values, column.Start, column.Step, Count);
    }

    /// <summary>
    /// Swaps pivot indicies i and j
    /// </summary>
    internal void Swap(int i, int j)
    {
      if (i != j)
      {
        int temp = indices[start + i];
        indices[start + i] = indices[start + j];
        indices[start + j] = temp;
      }
    }

    /// <summary>
    /// Permutes the vector elements according to the pivot indicies
    /// </summary>
    static private void Permute(int[] pivots, int pivotStart, double[] vect, int first, int incX, int pivotCount)
    {
      // For each position i, the pivot chain is followed until it reaches an index no greater than
      // i. Only a chain that reaches i or beyond is rotated, so each cycle of the permutation is
      // moved exactly once.
      for (int i = 0; i < pivotCount; ++i)
      {
        int piv = pivots[i + pivotStart];
        for (;
          piv > i;
          piv = pivots[piv + pivotStart]) ;

        if (piv >= i)
        {
          int rowj1 = pivots[pivotStart + piv];
          if (rowj1 != i)
          {
            double temp = vect[first + i * incX];
            // The cycle is rotated using a single saved value: each slot takes the value from the
            // next index in the chain, and the saved first value closes the cycle.
            while (rowj1 != i)
            {
              vect[first + piv * incX] = vect[first + rowj1 * incX];
              piv = rowj1;
              rowj1 = pivots[pivotStart + piv];
            }
            vect[first + piv * incX] = temp;
          }
        }
      }
    }
  }

  /// <summary>
  /// Provides least squares regression algorithms
  /// </summary>
  internal class Regression
  {
    static readonly double SqrtTwentyEpsilon = Math.Sqrt(20) * 1.4901161193847656e-08;

    static readonly double SafeMinimum = 2.2250738585072014e-308 / sg_뻈.비(-51);

    static readonly double SafeMaximum = 1 / (2.2250738585072014e-308 / sg_뻈.비(-51));

    /// <summary>
    /// Returns the ratio of the residual sum of squares to the sum of the
    /// total and residual sums of squares for the specified fit.
    /// </summary>
    /// <param name="count">Not used</param>
    /// <param name="column">The number of coefficients multiplied with the design matrix</param>
    /// <param name="design">The design matrix</param>
    /// <param name="y">The observed values</param>
    /// <param name="b">The estimated coefficients</param>
    /// <param name="subtractMean">Determines whether b[column] is added as
    /// an intercept.</param>
    /// <returns>The residual ratio</returns>
    static internal double ResidualRatio(
      int count, int column, Matrix design, VectorView y, VectorView b, bool subtractMean)
    {
      int rows = design.RowCount;
      // When there are fewer observations than coefficients the fit is underdetermined, and an
      // infinite ratio marks it as never the best fit.
      if (rows < design.ColumnCount)
        return double.PositiveInfinity;
      // With an intercept, b[column] is the intercept. It is added to every fitted value instead
      // of being a column of the design.
      double fittedValue = subtractMean ? b[column] : 0;
      double yMean = y.Mean();
      double ssError = 0, sst = 0;
      for (int i = 0; i < rows; ++i)
      {
        double dy = sg_쎘.비(column, design.Values,
          design.Index(i, 0),
          design.Stride,
          b.Values, b.Start, 1) + fittedValue;
        double yValue = y[i];
        double delta = yValue - yMean;
        double epsilon = yValue - dy;
        sst += delta * delta;
        ssError += epsilon * epsilon;
      }
      // The result lies in [0, 1) when sst + ssError > 0. A smaller value means a better fit. For
      // example, ssError 1 and sst 3 give 0.25.
      return ssError / (sst + ssError);
    }

    /// <summary>
    /// Solves the least squares problem for 'y' using a QR decomposition with
    /// column pivoting of 'work'.  Columns that make the problem ill-conditioned
    /// are removed from 'design' one at a time, as long as the fit does not get
    /// worse; 'removed' flags the removed columns.  Returns true.
    /// </summary>
    static internal bool FitLeastSquares(Matrix design, Matrix work, Matrix y, ref VectorView coefficients, out bool[] removed, bool hasIntercept, Workspace workspace)
    {
      // variables to hold the best fit so far
      double minRatio = double.PositiveInfinity;
      int lastRemoved = -1;
      VectorView minCoefficients = new VectorView();
      Matrix minDesign = null;

      // cache values from the working matrix and the right-hand side
      double[] wArray = work.Values;
      int wFirst = work.Origin;
      int wDelta = work.Stride;
      double[] yArray = y.Values;
      int yFirst = y.Origin;
      int yDelta = y.Stride;

      // compute extents
      int count = work.RowCount;
      int columns = work.ColumnCount;
      // With an intercept, the last column of 'work' is the intercept column, and the variable
      // columns come before it.
      int varCount = hasIntercept ? columns - 1 : columns;
      int maxEnd = Math.Min(count, columns);
      // The buffer holds, in this order, the QR scalar factors (maxEnd), the two condition
      // estimator vectors of maxEnd each, and further scratch. For example, 10 rows and 3 columns
      // give max(3 + 9 + 1, 7) = 13.
      int workLength = Math.Max(maxEnd + 3 * columns + 1, 2 * maxEnd + 1);
      // Column means are only used for centering when there is an intercept and at least as many
      // rows as columns.
      int meanCount = hasIntercept && count >= columns ? columns - 1 : 0;

      removed = null;

      VectorView yColumn = y.GetColumn(0);
      bool yIsZero = yColumn.IsZero();
      bool designIsZero = work.IsZero(0, 0, count, varCount);
      // An all-zero y has all-zero coefficients. Without an intercept and with an all-zero design,
      // every variable is marked removed and the design is emptied.
      if (yIsZero)
      {
        coefficients.Zero();
        if (designIsZero && !hasIntercept)
        {
          design.Allocate(0, 0);
          removed = new bool[columns];
          for (int i = 0; i < varCount; ++i)
          {
            removed[i] = true;
          }
        }
        return true;
      }
      // With an all-zero design, only the intercept can explain y, and it is the mean of y.
      if (designIsZero)
      {
        coefficients.Zero();
        if (hasIntercept)
          coefficients[varCount] = yColumn.Mean();
        return true;
      }

      // Capacity for every later double allocation is reserved up front. This is needed because
      // EnsureDoubleCapacity replaces the array without copying it, and views handed out earlier
      // keep referring to the old array.
      workspace.EnsureDoubleCapacity(workLength + meanCount + y.RowCount);
      workspace.BeginScope();
      try
      {
        VectorView means;
        if (meanCount == 0)
        {
          means = new VectorView();
        }
        else
        {
          means = workspace.AllocateVector(meanCount);
        }
        double yMean = 0;
        workspace.AllocateDoubles(workLength, out double[] buffer, out int bufStart);
        double interceptScale = 1;

        // keep a copy of y to restore it between decompositions
        VectorView ySaved = workspace.AllocateVector(yColumn.Count);
        ySaved.CopyFrom(ref yColumn);
        if (means.Count != 0)
        {
          // y and the variable columns are centered, so the intercept can be recovered later as
          // yMean minus the means dotted with the slopes. A mean that the 뺑 test rejects is
          // replaced with 0.
          yMean = yColumn.Sum() / count;
          yColumn.Add(-yMean);
          for (int j = 0; j < means.Count; ++j)
          {
            VectorView column = work.GetColumn(j);
            double mean = column.Sum() / count;
            means[j] = sg_뻈.뺑(mean) ? mean : 0;
          }
        }

        Pivots pivots = workspace.AllocatePivots(columns);

        // scale y into a safe range
        double yNorm = sg_우.븹('M', count, 1, yArray, yFirst, yDelta, buffer, bufStart);
        int yScaled = 0;
        // y is scaled into a range given by fixed bounds before factoring. The coefficients are
        // scaled back with the inverse factors after the solve.
        if (yNorm > 0 && yNorm < 1.0020841800044864e-292)
        {
          sg_우.븹('G', 0, 0, yNorm, 1.0020841800044864e-292, count, 1, yArray, yFirst, yDelta);
          yScaled = 1;
        }
        else if (yNorm > 9.9792015476736e+291)
        {
          sg_우.븹('G', 0, 0, yNorm, 9.9792015476736e+291, count, 1, yArray, yFirst, yDelta);
          yScaled = 2;
        }

        int interceptColumn = -1;
        double smallest = 0, largest = 0;

        // main loop
        while (true)
        {
          int k = 1;
          int removeIndex = -1;
          if (hasIntercept)
          {
            interceptColumn = columns - 1;
            interceptScale = 1;
            // The centered columns are recentered in 'work' on every pass because 'work' is
            // rebuilt from the uncentered design after each removal.
            if (means.Count != 0)
            {
              double maxNorm = 0;
              for (int j = 0; j < means.Count; ++j)
              {
                VectorView column = work.GetColumn(j);
                column.Add(-means[j]);
                double norm = sg_쎘.비(count, column.Values, column.Start, 1);
                if (norm > maxNorm)
                  maxNorm = norm;
              }
              // The intercept column is filled with a constant close to the RMS of the largest
              // centered column, so it is neither much larger nor much smaller than the other
              // columns. It stays 1 when the largest norm is 1 or less.
              if (maxNorm > 1)
                interceptScale = Math.Sqrt(maxNorm * maxNorm * 1.00000000000001 / count);
            }
            work.FillColumn(interceptColumn, 0, count - 1, interceptScale);
          }

          // reset the column pivots
          int[] pivotArray = pivots.Indices;
          int pivotStart = pivots.Start;
          // A pivot entry of 0 leaves the column free to move. The intercept column's entry is set
          // to its own index, which keeps it fixed in place. Later the code reads the entries back
          // as 1-based original column numbers (pivot - 1).
          for (int j = 0; j < columns; ++j)
            pivotArray[pivotStart + j] = 0;
          if (hasIntercept)
            pivotArray[pivotStart + interceptColumn] = interceptColumn;

          // scale the working matrix into a safe range
          int wScaled = 0;
          double wNorm = sg_우.븹('M', count, columns, wArray, wFirst, wDelta, buffer, bufStart);
          if (wNorm > 0 && wNorm < 1.0020841800044864e-292)
          {
            sg_우.븹('G', 0, 0, wNorm, 1.0020841800044864e-292, count, columns, wArray, wFirst, wDelta);
            wScaled = 1;
          }
          else if (wNorm > 9.9792015476736e+291)
          {
            sg_우.븹('G', 0, 0, wNorm, 9.9792015476736e+291, count, columns, wArray, wFirst, wDelta);
            wScaled = 2;
          }

          // QR decomposition with column pivoting
          sg_우.븹(count, columns, wArray, wFirst, wDelta, pivotArray, pivotStart,
            buffer, bufStart, buffer, bufStart + maxEnd);

          // estimate the smallest and largest singular values of R
          int minStart = bufStart + maxEnd;
          int maxStart = minStart + maxEnd;
          buffer[minStart] = buffer[maxStart] = 1;
          smallest = Math.Abs(wArray[wFirst]);
          largest = smallest;
          // The loop updates estimates of R's smallest and largest singular values incrementally,
          // column by column. It stops early only if the estimator leaves k below maxEnd, and in
          // that case the coefficients are not solved.
          for (; k < maxEnd; ++k)
          {
            sg_우.븹(2, k, buffer, minStart, smallest, wArray, wFirst + k * wDelta,
              wArray[wFirst + k + k * wDelta], out double newSmallest, out double sMin, out double cMin);
            sg_우.븹(1, k, buffer, maxStart, largest, wArray, wFirst + k * wDelta,
              wArray[wFirst + k + k * wDelta], out double newLargest, out double sMax, out double cMax);
            for (int j = 0; j < k; ++j)
            {
              buffer[minStart + j] *= sMin;
              buffer[maxStart + j] *= sMax;
            }
            buffer[minStart + k] = cMin;
            buffer[maxStart + k] = cMax;
            smallest = newSmallest;
            largest = newLargest;
          }

          // solve for the coefficients
          if (k == maxEnd)
          {
            if (k < columns)
            {
              sg_우.븹(k, columns, wArray, wFirst, wDelta,
                buffer, bufStart + maxEnd, buffer, bufStart + maxEnd * 2);
            }
            sg_우.븹(sg_쎘.qi.븹, sg_쎘.qj.비, count, 1, maxEnd,
              wArray, wFirst, wDelta,
              buffer, bufStart,
              yArray, yFirst, yDelta,
              buffer, bufStart + maxEnd * 2);
            sg_쎘.븹(sg_쎘.qi.븹, sg_쎘.빚.븹, sg_쎘.qj.븹, sg_쎘.qh.븹,
              k, 1, 1.0,
              wArray, wFirst, wDelta,
              yArray, yFirst, yDelta);
            // Columns beyond the rank k get zero in the triangular solution and are then folded
            // back in through the complete orthogonal factorization.
            if (k < columns)
            {
              for (int i = k; i < columns; ++i)
              {
                yArray[yFirst + i] = 0;
              }
              sg_우.븹(sg_쎘.qi.븹, sg_쎘.qj.비, columns, 1, k, columns - k,
                wArray, wFirst, wDelta,
                buffer, bufStart + maxEnd,
                yArray, yFirst, yDelta,
                buffer, bufStart + maxEnd * 2);
            }

            // undo the column permutation
            for (int j = 0; j < columns; ++j)
            {
              // Pivot entries are 1-based, so the solution at pivoted position j belongs to
              // original coefficient pivot - 1.
              coefficients[pivotArray[pivotStart + j] - 1] = yArray[yFirst + j];
            }

            // undo the scaling
            if (wScaled == 1)
            {
              sg_우.븹('G', 0, 0, wNorm, 1.0020841800044864e-292, columns, 1,
                coefficients.Values, coefficients.Start, coefficients.Step);
              sg_우.븹('U', 0, 0, 1.0020841800044864e-292, wNorm, k, k,
                wArray, wFirst, wDelta);
            }
            else if (wScaled == 2)
            {
              sg_우.븹('G', 0, 0, wNorm, 9.9792015476736e+291, columns, 1,
                coefficients.Values, coefficients.Start, coefficients.Step);
              sg_우.븹('U', 0, 0, 9.9792015476736e+291, wNorm, k, k,
                wArray, wFirst, wDelta);
            }
            if (yScaled == 1)
            {
              sg_우.븹('G', 0, 0, 1.0020841800044864e-292, yNorm, columns, 1,
                coefficients.Values, coefficients.Start, coefficients.Step);
            }
            else if (yScaled == 2)
            {
              sg_우.븹('G', 0, 0, 9.9792015476736e+291, yNorm, columns, 1,
                coefficients.Values, coefficients.Start, coefficients.Step);
            }
            // The intercept coefficient is divided by the fill scale, then replaced by yMean minus
            // the means dotted with the slopes, because the slopes were fitted on centered data.
            if (hasIntercept && means.Count != 0)
            {
              coefficients[k - 1] /= interceptScale;
              if (hasIntercept)
                coefficients[k - 1] = yMean - sg_쎘.비(means.Count,
                  means.Values, means.Start, means.Step,
                  coefficients.Values, coefficients.Start, coefficients.Step);
            }
          }

          // check the condition of R
          if (largest * 7.45058059692384e-09 > smallest)
          {
            if (columns > (hasIntercept ? 2 : 1))
              removeIndex = pivotArray[pivotStart + columns - 1] - 1;
            if (largest * 1.0020841800044864e-292 > smallest)
              minRatio = double.PositiveInfinity;
          }
          // The loop ends when nothing needs removing and no earlier finite fit exists to compare
          // against.
          if (removeIndex < 0 && !(minRatio < double.PositiveInfinity))
            break;

          // removeIndex refers to the current reduced design. The offset maps it back to the
          // original column number for 'removed'.
          int offset = CountRemoved(removed, removeIndex);
          if (k == maxEnd)
          {
            double ratio = ResidualRatio(varCount,
              hasIntercept ? columns - 1 : columns,
              design,
              ySaved,
              coefficients, hasIntercept);
            SG.NumberState state = sg_뻈.뺜(ratio);
            // A NaN or indeterminate ratio counts as a perfect fit (0). Any other value outside
            // the finite range counts as the worst fit.
            if (state < SG.NumberState.Negative || state > SG.NumberState.Positive)
            {
              if (state == SG.NumberState.NaN || state == SG.NumberState.Indeterminate)
                ratio = 0;
              else
                ratio = double.PositiveInfinity;
            }
            // A fit no worse than the best so far is kept. If nothing needs removing, this fit is
            // final.
            if (ratio <= minRatio)
            {
              if (removeIndex < 0)
                return true;
              if (minCoefficients.Count == 0)
                minCoefficients = workspace.AllocateVector(coefficients.Count);

              // best fit so far, keep the coefficients and the design
              minCoefficients.CopyFrom(ref coefficients);
              if (minDesign == null)
                minDesign = workspace.AllocateMatrix(design.RowCount, design.ColumnCount);
              else
                minDesign.Allocate(design.RowCount, design.ColumnCount);
              minDesign.CopyFrom(design);
              minRatio = ratio;
            }
            else
            {
              // the fit got worse, restore the best fit
              design.Allocate(minDesign.RowCount, minDesign.ColumnCount);
              design.CopyFrom(minDesign);
              coefficients.CopyFrom(ref minCoefficients);
              removed[lastRemoved] = false;
              return true;
            }
          }
          else
          {
            // This pass could not be solved, so any later fit counts as an improvement.
            minRatio = double.PositiveInfinity;
          }

          if (removed == null)
            removed = new bool[columns];

          // restore y
          yColumn.CopyFrom(ref ySaved);
          lastRemoved = removeIndex + offset;

          // delete the column from the design
          design.RemoveColumn(removeIndex);
          removed[removeIndex + offset] = true;
          columns = design.ColumnCount;

          // rebuild the working matrix from the design
          work.SetView(0, 0, count, columns);
          if (hasIntercept)
          {
            if (columns > 1)
              work.CopyFrom(design, 0, 0, count - 1, columns - 1);
          }
          else
          {
            work.CopyFrom(design);
          }
          // The restored y is recentered, and the removed variable's mean is dropped so that means
          // stays aligned with the variable columns.
          yColumn.Add(-yMean);
          maxEnd = Math.Min(count, columns);
          if (removeIndex < means.Count)
            VectorView.RemoveAt(ref means, removeIndex);
        }
        return true;
      }
      finally
      {
        // The scope releases every vector, matrix and pivots object allocated above, including
        // minDesign. Nothing allocated from the workspace here may be used after this method
        // returns.
        workspace.EndScope();
      }
    }

    /// <summary>
    /// Returns the number of removed columns up to the specified column,
    /// counting the removed columns themselves.
    /// </summary>
    static private int CountRemoved(bool[] removed, int reducedDim)
    {
      int delta = 0;
      if (removed != null)
      {
        // The bound grows as removed columns are passed, so the loop finds the original index of
        // the reducedDim-th kept column. For removed [F, T, F] and reducedDim 1, it returns 1,
        // which maps to original column 2.
        for (int i = 0; i <= reducedDim + delta; ++i)
        {
          if (removed[i])
            ++delta;
        }
      }
      return delta;
    }

    /// <summary>
    /// Holds the statistics of a regression fit
    /// </summary>
    internal struct Statistics
    {
      /// <summary>
      /// The coefficient of determination
      /// </summary>
      internal double RSquared;

      /// <summary>
      /// The standard error of the estimate
      /// </summary>
      internal double StandardError;

      /// <summary>
      /// The F statistic
      /// </summary>
      internal double FStatistic;

      /// <summary>
      /// The degrees of freedom
      /// </summary>
      internal int DegreesOfFreedom;

      /// <summary>
      /// The regression sum of squares
      /// </summary>
      internal double RegressionSumOfSquares;

      /// <summary>
      /// The residual sum of squares
      /// </summary>
      internal double ResidualSumOfSquares;

      /// <summary>
      /// Computes the statistics from the observed and predicted values,
      /// and sets 'standardErrors' to the standard errors of the coefficients.
      /// </summary>
      internal Statistics(int count, int coefficientCount, Matrix design, VectorView observed, ref VectorView estimates, ref VectorView predicted, ref VectorView standardErrors, Workspace workspace, bool hasIntercept)
      {
        standardErrors.Zero();
        // The degrees of freedom are never negative. With no predictions and an intercept they are
        // set to 0.
        DegreesOfFreedom = Math.Max(count - coefficientCount, 0);
        RegressionSumOfSquares = ResidualSumOfSquares = 0;
        if (hasIntercept)
        {
          double observedSum = 0, predictedSum = 0;
          if (predicted.Count != 0)
          {
            for (int i = 0; i < count; ++i)
            {
              observedSum += observed[i];
              predictedSum += predicted[i];
            }
          }
          else
          {
            DegreesOfFreedom = 0;
          }
          double observedMean = observedSum / count;
          double predictedMean = predictedSum / count;
          double totalSumOfSquares = 0;
          if (predicted.Count != 0)
          {
            for (int i = 0; i < count; ++i)
            {
              double o = observed[i];
              totalSumOfSquares += (o - observedMean) * (o - observedMean);
              double p = predicted[i];
              RegressionSumOfSquares += (p - predictedMean) * (p - predictedMean);
              ResidualSumOfSquares += (o - p) * (o - p);
            }
          }
          // A residual of exactly zero means a perfect fit: R squared is 1 and F is undefined.
          if (ResidualSumOfSquares != 0)
          {
            double ratio = ResidualSumOfSquares / totalSumOfSquares;
            RSquared = 1 - ratio;
            if (RSquared < 0)
              RSquared = 0;
            else if (RSquared > 1)
              RSquared = 1;
            // F is (R² / dof-part) over ((1 - R²) / residual-part). Here DegreesOfFreedom + 1 is
            // subtracted from count, so the numerator's degrees are count - dof - 1.
            FStatistic = RSquared * DegreesOfFreedom / (ratio * (count - (DegreesOfFreedom + 1)));
          }
          else
          {
            RSquared = 1;
            FStatistic = double.NaN;
          }
        }
        else
        {
          double totalSumOfSquares = 0;
          if (predicted.Count != 0)
          {
            for (int i = 0; i < count; ++i)
            {
              double o = observed[i];
              totalSumOfSquares += o * o;
              double p = predicted[i];
              RegressionSumOfSquares += p * p;
              ResidualSumOfSquares += (o - p) * (o - p);
            }
          }
          if (ResidualSumOfSquares != 0)
          {
            // Without an intercept, R squared is measured against the uncentered total sum of
            // squares, and it is clamped to [0, 1].
            RSquared = RegressionSumOfSquares / totalSumOfSquares;
            if (RSquared < 0)
              RSquared = 0;
            else if (RSquared > 1)
              RSquared = 1;
            FStatistic = DegreesOfFreedom > 0
              ? DegreesOfFreedom * RegressionSumOfSquares / ResidualSumOfSquares / coefficientCount
              : double.NaN;
          }
          else
          {
            RSquared = 1;
            FStatistic = double.NaN;
          }
        }
        // StandardError holds the residual variance until the end, so the coefficient errors can
        // use it before its square root is taken.
        if (ResidualSumOfSquares != 0 && DegreesOfFreedom > 0)
        {
          StandardError = DegreesOfFreedom != 0 ? ResidualSumOfSquares / DegreesOfFreedom : 0;
          if (workspace != null)
          {
            workspace.BeginScope();
            try
            {
              // build the cross product of the design
              Matrix product = workspace.AllocateMatrix(coefficientCount, coefficientCount);
              for (int i = 0; i < coefficientCount; ++i)
              {
                product[i, i] = sg_쎘.비(count, design.Values, design.ColumnIndex(i), design.RowStep,
                  design.Values, design.ColumnIndex(i), design.RowStep);
                int j = i;
                while (++j < coefficientCount)
                {
                  double value = sg_쎘.비(count, design.Values, design.ColumnIndex(i), design.RowStep,
                    design.Values, design.ColumnIndex(j), design.RowStep);
                  product[i, j] = value;
                  product[j, i] = value;
                }
              }
              Pivots pivots = workspace.AllocatePivots(coefficientCount);
              product.Decompose(pivots, out int sign);
              Matrix inverse = workspace.AllocateMatrix(coefficientCount, coefficientCount);
              product.Invert(pivots, inverse);
              for (int i = 0; i < coefficientCount; ++i)
              {
                // Abs keeps the square root real when rounding leaves a tiny negative variance.
                standardErrors[i] = Math.Sqrt(Math.Abs(inverse[i, i] * StandardError));
              }
            }
            finally
            {
              workspace.EndScope();
            }
          }
          StandardError = Math.Sqrt(StandardError);
          return;
        }
        standardErrors.Zero();
        StandardError = 0;
      }
    }
  }

  /// <summary>
  /// Represents a vector view into a matrix.
  /// </summary>
  internal struct VectorView
  {
    internal readonly double[] Values;

    internal readonly int Start;

    internal readonly int Count;

    internal readonly int Step;

    /// <summary>
    /// Gets the indexer for this view
    /// </summary>
    /// <param name="i">The index in the view</param>
    /// <returns>The element at index 'i'</returns>
    internal double this[int i]
    {
      get
      {
        return Values[Start + i * Step];
      }
      set
      {
        Values[Start + i * Step] = value;
      }
    }

    /// <summary>
    /// Initializes a new instance of the view struct
    /// </summary>
    internal VectorView(int rows)
    {
      Values = new double[Count = rows];
      Start = 0;
      Step = 1;
    }

    internal VectorView(double[] values, int first, int delta, int count)
    {
      Values = values;
      Start = first;
      Step = delta;
      Count = count;
    }

    internal VectorView(ref VectorView view)
    {
      Values = new double[Count = view.Count];
      Start = 0;
      Step = 1;
      for (int i = 0; i < Count; ++i)
        Values[i] = view[i];
    }

    /// <summary>
    /// Removes the element at the specified index, closing the gap
    /// </summary>
    internal static void RemoveAt(ref VectorView vect, int index)
    {
      if (index + 1 < vect.Count)
      {
        sg_쇠.븹(vect.Values, vect.Start + index + 1, vect.Values,
          vect.Start + index, vect.Count - (index + 1));
      }

      // The elements are shifted by one array slot, not by Step, so this only keeps the order for
      // views with Step 1.
      vect = new VectorView(vect.Values, vect.Start, vect.Step,
        vect.Count - 1);
    }

    /// <summary>
    /// Calculates the 1-norm of this view
    /// </summary>
    /// <returns>The 1-norm</returns>
    internal double AbsoluteSum()
    {
      double[] a = Values;
      int limit = Start + Count * Step;
      double m = 0f;
      for (int i = Start; i < limit; i += Step)
        m += Math.Abs(a[i]);
      return m;
    }

    /// <summary>
    /// Gets the sum of the elements in this view
    /// </summary>
    internal double Sum()
    {
      double[] a = Values;
      int limit = Start + Count * Step;
      double m = 0f;
      for (int i = Start; i < limit; i += Step)
        m += a[i];
      return m;
    }

    /// <summary>
    /// Returns the average element of this view.
    /// </summary>
    internal double Mean()
    {
      return Sum() / Count;
    }

    /// <summary>
    /// Adds ('coeff' * source) to result
    /// </summary>
    internal static void AddScaled(double coeff, ref VectorView source, ref VectorView result)
    {
      sg_쎘.븹(coeff, source.Values, source.Start, source.Step,
        result.Values, result.Start, result.Step, result.Count);
    }

    /// <summary>
    /// Copies the elements of the specified view into this view
    /// </summary>
    /// <param name="source">The view to copy from</param>
    internal void CopyFrom(VectorView source)
    {
      sg_쎘.빏(Count,
        source.Values, source.Start, source.Step,
        Values, Start, Step);
    }

    /// <summary>
    /// Copies the elements of the specified view into this view
    /// </summary>
    /// <param name="source">The view to copy from</param>
    internal void CopyFrom(ref VectorView source)
    {
      sg_쎘.빏(Count,
        source.Values, source.Start, source.Step,
        Values, Start, Step);
    }

    /// <summary>
    /// Copies the elements of the specified view into this view
    /// </summary>
    /// <param name="source">The view to copy from</param>
    /// <param name="count">The number of elements to copy</param>
    internal void CopyFrom(ref VectorView source, int count)
    {
      sg_쎘.빏(count,
        source.Values, source.Start, source.Step,
        Values, Start, Step);
    }

    /// <summary>
    /// Computes the dot-product of the specified views.
    /// </summary>
    internal static double Dot(ref VectorView a, ref VectorView b)
    {
      return sg_쎘.비(a.Count, a.Values, a.Start, a.Step, b.Values, b.Start, b.Step);
    }

    /// <summary>
    /// Adds the specified value to each element in this view
    /// </summary>
    internal void Add(double value)
    {
      double[] a = Values;
      int limit = Start + Count * Step;
      for (int i = Start; i < limit; i += Step)
        a[i] += value;
    }

    /// <summary>
    /// Assigns each element in this view the natural exponent of their current value.
    /// </summary>
    internal void Exp()
    {
      double[] a = Values;
      int index, limit;
      for (index = Start, limit = index + Count * Step; index < limit; index += Step)
        a[index] = Math.Exp(a[index]);
    }

    /// <summary>
    /// Returns the array index of element 'index' of this view
    /// </summary>
    internal int ArrayIndex(int index)
    {
      return Start + index * Step;
    }

    /// <summary>
    /// Returns a view of this view
    /// </summary>
    internal VectorView Slice(int index, int count)
    {
      return new VectorView(Values, Start + index * Step, Step, count);
    }

    /// <summary>
    /// Gets a view of this view.
    /// </summary>
    internal void Slice(out VectorView view, int index, int count)
    {
      view = new VectorView(Values, Start + index * Step, Step, count);
    }

    /// <summary>
    /// Returns the maximum absolute value.
    /// </summary>
    internal double MaxAbs()
    {
      double[] a = Values;
      int limit = Start + Count * Step;
      double m = 0f;
      for (int i = Start; i < limit; i += Step)
        if (Math.Abs(a[i]) > m)
          m = Math.Abs(a[i]);
      return m;
    }

    /// <summary>
    /// Returns the norm of this view.
    /// </summary>
    internal double Norm()
    {
      return sg_쎘.비(Count, Values, Start, Step);
    }

    /// <summary>
    /// Multiplies each element in this view by the specified value
    /// </summary>
    internal void Multiply(double value)
    {
      double[] a = Values;
      int limit = Start + Count * Step;
      for (int i = Start; i < limit; i += Step)
        a[i] *= value;
    }

    /// <summary>
    /// Bluntly assigns the specifed value to all elements in this view
    /// </summary>
    internal void Fill(double value)
    {
      double[] a = Values;
      int limit = Start + Count * Step;
      for (int i = Start; i < limit; i += Step)
        a[i] = value;
    }

    /// <summary>
    /// Returns true if the elements are all zero, false otherwise
    /// </summary>
    internal bool IsZero()
    {
      double[] a = Values;
      int limit = Start + Count * Step;
      for (int i = Start; i < limit; i += Step)
        if (a[i] != 0)
          return false;
      return true;
    }

    /// <summary>
    /// Sets all elements to 0
    /// </summary>
    internal void Zero()
    {
      double[] a = Values;
      int limit = Start + Count * Step;
      for (int i = Start; i < limit; i += Step)
        a[i] = 0;
    }

    /// <summary>
    /// Swaps elements i and j
    /// </summary>
    internal void Swap(int i, int j)
    {
      sg_뻈.비(ref Values[i * Step + Start], ref Values[j * Step + Start]);
    }
  }

  /// <summary>
  /// Provides workspaces for matrices
  /// </summary>
  internal class Workspace
  {
    /// <summary>
    /// The workspace integer array
    /// </summary>
    int[] ints;

    /// <summary>
    /// The used length of the integer array
    /// </summary>
    int intsUsed;

    /// <summary>
    /// A list of matrix objects
    /// </summary>
    Matrix[] matrices;

    /// <summary>
    /// The number of used matrix objects
    /// </summary>
    int matricesUsed;

    /// <summary>
    /// The workspace double array
    /// </summary>
    double[] doubles;

    /// <summary>
    /// The used length of the array
    /// </summary>
    int doublesUsed;

    /// <summary>
    /// The pivot objects
    /// </summary>
    Matrix.Pivots[] pivots;

    /// <summary>
    /// The number of used pivot objects
    /// </summary>
    int pivotsUsed;

    /// <summary>
    /// The scope objects
    /// </summary>
    Scope[] scopes;

    /// <summary>
    /// The number of used scopes
    /// </summary>
    int scopeCount;

    /// <summary>
    /// Grows the index array by the specified number of elements
    /// </summary>
    internal void EnsureIntCapacity(int a)
    {
      // The array grows to at least 1.5 times its old length. A new array replaces the old one
      // without copying, so ranges handed out before keep the old array.
      if (ints == null || intsUsed + a > ints.Length)
        ints = new int[Math.Max(intsUsed + a,
          ints != null ? ints.Length * 3 / 2 : 0)];
    }

    /// <summary>
    /// Grows the double array by the specified number of elements
    /// </summary>
    internal void EnsureDoubleCapacity(int a)
    {
      // A new array replaces the old one without copying. Matrices and views attached earlier keep
      // the old array and are not affected by later writes here.
      if (doubles == null || doublesUsed + a > doubles.Length)
        doubles = new double[Math.Max(doublesUsed + a, doublesUsed * 3 / 2)];
    }

    /// <summary>
    /// Returns an integer range of the specified size
    /// </summary>
    internal void AllocateInts(int a, out int[] p, out int index)
    {
      EnsureIntCapacity(a);
      p = ints;
      index = intsUsed;
      intsUsed += a;
    }

    /// <summary>
    /// Returns a new matrix of the specified size.
    /// The matrix values are not initialized; they could
    /// contain random stuff.
    /// </summary>
    internal Matrix AllocateMatrix(int rows, int cols)
    {
      EnsureDoubleCapacity(rows * cols);

      // grow matrices
      if (matrices == null)
      {
        matrices = new Matrix[2];
        matrices[0] = new Matrix();
        matrices[1] = new Matrix();
      }
      else if (matricesUsed == matrices.Length)
      {
        Matrix[] mats = new Matrix[matricesUsed * 2];
        sg_쇠.븹(matrices, mats, matricesUsed);
        for (int i = matricesUsed; i < mats.Length; ++i)
          mats[i] = new Matrix();
        matrices = mats;
      }

      int newEnd = rows * cols;
      // Matrix objects are reused in order. The returned object is cleared again when its scope
      // ends, so it must not be held past that point.
      Matrix matrix = matrices[matricesUsed++];
      matrix.Attach(doubles, doublesUsed, rows, cols);
      doublesUsed += newEnd;
      return matrix;
    }

    /// <summary>
    /// Returns a double array out the specified size
    /// </summary>
    internal void AllocateDoubles(int a, out double[] values, out int index)
    {
      EnsureDoubleCapacity(a);
      values = doubles;
      index = doublesUsed;
      doublesUsed += a;
    }

    /// <summary>
    /// Returns a new pivots structure of the specified size.  The
    /// specified size must be for the diagonal of an (m x n)
    /// matrix.
    /// </summary>
    internal Matrix.Pivots AllocatePivots(int size)
    {
      // grow pivots
      EnsureIntCapacity(size);
      if (pivots == null)
      {
        pivots = new Matrix.Pivots[2];
        pivots[0] = new Matrix.Pivots();
        pivots[1] = new Matrix.Pivots();
      }
      else if (pivotsUsed == pivots.Length)
      {
        Matrix.Pivots[] grown = new Matrix.Pivots[pivotsUsed * 2];
        sg_쇠.븹(pivots, grown, pivotsUsed);
        for (int i = pivotsUsed; i < grown.Length; ++i)
          grown[i] = new Matrix.Pivots();
        pivots = grown;
      }

      Matrix.Pivots piv = pivots[pivotsUsed++];
      // The pivots share the workspace integer array starting at intsUsed and are reset to the
      // identity permutation.
      piv.Initialize(ints, intsUsed, size);
      intsUsed += size;
      return piv;
    }

    /// <summary>
    /// Returns a new vector view of the specified size.
    /// </summary>
    internal VectorView AllocateVector(int size)
    {
      EnsureDoubleCapacity(size);
      doublesUsed += size;
      return new VectorView(doubles, doublesUsed - size, 1, size);
    }

    /// <summary>
    /// Discards the last workspace scope.
    /// </summary>
    internal void EndScope()
    {
      // Scopes form a stack. Each EndScope must pair with the most recent BeginScope, and
      // restoring the saved marks releases everything allocated after it.
      scopes[--scopeCount].Restore(this);
    }

    /// <summary>
    /// Begins a new workspace scope
    /// </summary>
    internal void BeginScope()
    {
      // grow scopes
      if (scopes == null || scopeCount == scopes.Length)
      {
        // Scope is a struct, so Save is called on the array element itself. Copying the element to
        // a local first would record the marks in the copy.
        Scope[] grown = new Scope[Math.Max(4, scopeCount * 3 / 2)];
        if (scopeCount != 0)
          sg_쇠.븹(scopes, grown, scopeCount);
        scopes = grown;
      }

      // start a new scope here
      scopes[scopeCount++].Save(this);
    }

    /// <summary>
    /// Sets the used length of the integer array
    /// </summary>
    internal void SetIntsUsed(int a)
    {
      intsUsed = a;
    }

    /// <summary>
    /// Releases the specified matrix and the space after its start
    /// </summary>
    internal void Release(Matrix matrix)
    {
      // The used length goes back to the matrix's start, which releases everything allocated after
      // it too. That is only correct for the most recent allocation.
      doublesUsed = matrix.Origin;
      matrix.Clear();
    }

    /// <summary>
    /// Releases the specified pivots and the space after their start
    /// </summary>
    internal void Release(Matrix.Pivots piv)
    {
      intsUsed = piv.Start;
      piv.Clear();
    }

    /// <summary>
    /// This holds the workspace usage counters at BeginScope. Restore clears the matrix and pivots
    /// objects handed out since then, from last to first.
    /// </summary>
    internal struct Scope
    {
      /// <summary>
      /// The current integer index
      /// </summary>
      int intMark;

      /// <summary>
      /// The index of the first un-used matrix
      /// </summary>
      int matrixMark;

      /// <summary>
      /// The current double index
      /// </summary>
      int doubleMark;

      /// <summary>
      /// The index of the first un-used pivots object
      /// </summary>
      int pivotMark;

      /// <summary>
      /// Discards matrices, pivots and ints used during the current scope.
      /// </summary>
      internal void Restore(Workspace ws)
      {
        while (ws.matricesUsed > matrixMark) ws.matrices[--ws.matricesUsed].Clear();
        while (ws.pivotsUsed > pivotMark) ws.pivots[--ws.pivotsUsed].Clear();
        ws.intsUsed = intMark;
        ws.doublesUsed = doubleMark;
      }

      /// <summary>
      /// Records the current usage of the workspace
      /// </summary>
      internal void Save(Workspace ws)
      {
        intMark = ws.intsUsed;
        matrixMark = ws.matricesUsed;
        doubleMark = ws.doublesUsed;
        pivotMark = ws.pivotsUsed;
      }
    }
  }
}
