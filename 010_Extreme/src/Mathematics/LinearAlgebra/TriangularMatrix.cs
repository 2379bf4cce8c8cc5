using System;
using System.Diagnostics;
using System.Security;
using System.Runtime.Serialization;
using Extreme.Collections;


namespace Extreme.Mathematics.LinearAlgebra
{
  /// <summary>
  /// Represents an <i>m</i> x <i>n</i> upper or lower triangular matrix.
  /// </summary>
  /// <remarks>
  /// <para>An upper or lower triangular matrix is a square matrix <i>A</i> (i.e., with equal number of rows and 
  /// columns) for which all entries below (or above) the diagonal are zero. This means that 
  /// A<sub>ij</sub> = 0 for <i>i</i> &lt; <i>j</i> or A<sub>ij</sub> = 0 for <i>i</i> &gt; <i>j</i>.</para>
  ///   
  /// <para>Triangular matrices have many special properties. For example, the diagonal values always give the
  /// eigenvalues of the matrix. Triangular matrices may arise as special cases of other decompositions, or as a 
  /// result from certain operations with other matrices.</para>
  /// </remarks>
  /// <seealso cref="Matrix"/>
  [DebuggerTypeProxy(typeof(DebugView))]
  [Serializable()]
  public sealed class TriangularMatrix : Matrix, ITriangleMatrix, IDoubleStorage, ISerializable
  {
    /// <summary>
    /// Elements live in a two-dimensional array that may belong to another matrix. Positions
    /// outside the triangle are never read, so they may hold anything.
    /// </summary>
    private Array2D<double> storage;
    /// <summary>
    /// For RowMajor, the storage holds the transpose column by column. Many methods below flip the
    /// triangle and the transpose flag for that reason.
    /// </summary>
    internal MatrixElementOrder elementOrder;
    /// <summary>
    /// This is the logical triangle as callers see it. The triangle as stored is the opposite one
    /// when the order is RowMajor; see ITriangleMatrix.Triangle.
    /// </summary>
    internal MatrixTriangle triangleMode;
    /// <summary>
    /// With UnitDiagonal, the stored diagonal values are ignored, reads return 1.0 and writes to
    /// the diagonal throw.
    /// </summary>
    internal MatrixDiagonal unitDiagonal;

    /// <exclude/>
    [Obsolete("Use the corresponding Matrix.CreateUpper/LowerTriangular() method instead.")]
    public TriangularMatrix(MatrixTriangle triangleMode, int rowCount) : 
        this(triangleMode, rowCount, rowCount, MatrixDiagonal.NonUnitDiagonal)
    {}

    /// <exclude/>
    [Obsolete("Use the corresponding Matrix.CreateUpper/LowerTriangular() method instead.")]
    public TriangularMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount) : 
        this(triangleMode, rowCount, columnCount, MatrixDiagonal.NonUnitDiagonal)
    {}

    /// <exclude/>
    [Obsolete("Use the corresponding Matrix.CreateUpper/LowerTriangular() method instead.")]
    public TriangularMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount, MatrixDiagonal diagonal) : base(rowCount, columnCount) 
    {
      // A new matrix always starts column-major, with a freshly zeroed array of rowCount x
      // columnCount.
      elementOrder = MatrixElementOrder.ColumnMajor;
      storage = new Array2D<double>(rowCount, columnCount);
      this.triangleMode = triangleMode;
      unitDiagonal = diagonal;
    }

    /// <exclude/>
    [Obsolete("Use the corresponding Matrix.CreateUpper/LowerTriangular() method instead.")]
    public TriangularMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount, double[] values, MatrixElementOrder order) : 
      this(triangleMode, rowCount, columnCount, values, MatrixDiagonal.NonUnitDiagonal, order, false)
    {}
    
    /// <exclude/>
    [Obsolete("Use the corresponding Matrix.CreateUpper/LowerTriangular() method instead.")]
    public TriangularMatrix(MatrixTriangle triangleMode, int rowCount, double[] values ) : 
      this(triangleMode, rowCount, rowCount, values, MatrixDiagonal.NonUnitDiagonal, MatrixElementOrder.ColumnMajor, false)
    {}

    /// <exclude/>
    [Obsolete("Use the corresponding Matrix.CreateUpper/LowerTriangular() method instead.")]
    public TriangularMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount, double[] values, MatrixDiagonal diagonal, MatrixElementOrder order, bool reuseComponentArray) : 
      this(triangleMode, rowCount, columnCount, values, 0, order == MatrixElementOrder.ColumnMajor ? rowCount : columnCount, diagonal, order, reuseComponentArray)
    {}

    /// <exclude/>
    internal TriangularMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount, double[] values, int offset, int leadingDimension, 
      MatrixDiagonal diagonal, MatrixElementOrder order, bool reuseComponentArray) : base(rowCount, columnCount) 
    {
      if (values == null)
        throw new ArgumentNullException("values");
      // The leading dimension is the distance between consecutive stored columns, not the column
      // count of this matrix. That lets this matrix be a view into a larger array.
      storage = new Array2D<double>(values, offset, leadingDimension);
      this.elementOrder = order;
      this.triangleMode = triangleMode;
      this.unitDiagonal = diagonal;

      // Without reuse, the data is copied into a private column-major array, so later writes to
      // values are not seen here.
      if (!reuseComponentArray)
        this.CloneData();
    }

    private TriangularMatrix(SerializationInfo info, StreamingContext context) : 
      base(info, context)
    {
      // These keys must match the names written by GetObjectData.
      triangleMode = (MatrixTriangle)info.GetInt32("uplo");
      unitDiagonal = (MatrixDiagonal)info.GetInt32("diag");
      // The serialized values are always read back as column-major with leading dimension
      // RowCount. The stored array must be laid out that way.
      elementOrder = MatrixElementOrder.ColumnMajor;

      double[] values = (double[])info.GetValue("values", typeof(double[]));
      this.storage = new Array2D<double>(values, 0, this.RowCount);
    }

    /// <summary>
    /// Extracts the upper triangular part of a dense matrix.
    /// </summary>
    /// <param name="matrix">The matrix from which the triangular matrix is to be extracted.</param>
    /// <returns>The upper triangular part of a matrix.</returns>
    public static TriangularMatrix ExtractUpperTriangle(DenseMatrix matrix)
    {
      return TriangularMatrix.ExtractUpperTriangle(matrix, MatrixDiagonal.NonUnitDiagonal);
    }

    /// <summary>
    /// Extracts the upper triangular part of a dense matrix.
    /// </summary>
    /// <param name="matrix">The matrix from which the triangular matrix is to be extracted.</param>
    /// <param name="unitDiagonal">A value indicating whether the triangular matrix that is
    /// being extracted has a unit diagonal.</param>
    /// <returns>The upper triangular part of a matrix.</returns>
    public static TriangularMatrix ExtractUpperTriangle(DenseMatrix matrix, MatrixDiagonal unitDiagonal)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");

      // The result shares the dense matrix's array, with no copy. Writes through either matrix are
      // seen by the other, and the lower part of the source is ignored.
      TriangularMatrix result = new TriangularMatrix(MatrixTriangle.Upper, matrix.RowCount, matrix.ColumnCount, matrix.StorageArray, matrix.StorageOffset, matrix.StorageIncrement, unitDiagonal, matrix.elementOrder, true);
      return result;
    }

    /// <summary>
    /// Extracts the upper triangular part of a dense matrix.
    /// </summary>
    /// <param name="matrix"></param>
    /// <param name="rowCount"></param>
    /// <param name="columnCount"></param>
    /// <param name="unitDiagonal"></param>
    /// <returns>The upper triangular part of a matrix.</returns>
    public static TriangularMatrix ExtractUpperTriangle(DenseMatrix matrix, int rowCount, int columnCount, MatrixDiagonal unitDiagonal)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");
      // A count may be smaller than the source size, giving a view of the leading rowCount x
      // columnCount block of the same array.
      if (rowCount < 0 || rowCount > matrix.RowCount)
        throw new ArgumentOutOfRangeException("rowCount");
      if (columnCount < 0 || columnCount > matrix.ColumnCount)
        throw new ArgumentOutOfRangeException("columnCount");

      // The result is a shared view. The leading dimension stays that of the source, so only the
      // top-left block is addressed.
      TriangularMatrix result = new TriangularMatrix(MatrixTriangle.Upper, rowCount, columnCount, matrix.StorageArray, matrix.StorageOffset, matrix.StorageIncrement, unitDiagonal, matrix.elementOrder, true);
      return result;
    }

    /// <summary>
    /// Extracts the upper triangular part of a symmetric matrix.
    /// </summary>
    /// <param name="matrix">The matrix from which the triangular matrix is to be extracted.</param>
    /// <returns>The upper triangular part of a matrix.</returns>
    public static TriangularMatrix ExtractUpperTriangle(SymmetricMatrix matrix)
    {
      return TriangularMatrix.ExtractUpperTriangle(matrix, MatrixDiagonal.NonUnitDiagonal);
    }

    /// <summary>
    /// Extracts the upper triangular part of a symmetric matrix.
    /// </summary>
    /// <param name="matrix">The matrix from which the triangular matrix is to be extracted.</param>
    /// <param name="unitDiagonal">A value indicating whether the triangular matrix that is
    /// being extracted has a unit diagonal.</param>
    /// <returns>The upper triangular part of a matrix.</returns>
    public static TriangularMatrix ExtractUpperTriangle(SymmetricMatrix matrix, MatrixDiagonal unitDiagonal)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");

      // A symmetric matrix stores just one triangle. If it stores the lower one, reading that
      // array row-major gives its transpose, which is the upper triangle wanted here. The array is
      // shared, not copied.
      TriangularMatrix result = new TriangularMatrix(MatrixTriangle.Upper, matrix.RowCount, matrix.ColumnCount, matrix.Storage.Values, matrix.Storage.Offset, matrix.Storage.LeadingDimension, unitDiagonal, 
        (matrix.triangleMode == MatrixTriangle.Upper ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor), true);
      return result;
    }

    /// <summary>
    /// Extracts the lower triangular part of a dense matrix.
    /// </summary>
    /// <param name="matrix">The matrix from which the triangular matrix is to be extracted.</param>
    /// <param name="rowCount"></param>
    /// <param name="columnCount"></param>
    /// <param name="unitDiagonal"></param>
    /// <returns>The lower triangular part of a matrix.</returns>
    public static TriangularMatrix ExtractLowerTriangle(DenseMatrix matrix, int rowCount, int columnCount, MatrixDiagonal unitDiagonal)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");
      if (rowCount < 0 || rowCount > matrix.RowCount)
        throw new ArgumentOutOfRangeException("rowCount");
      if (columnCount < 0 || columnCount > matrix.ColumnCount)
        throw new ArgumentOutOfRangeException("columnCount");

      // The result is a shared view of the source array, with the same layout as the source.
      TriangularMatrix result = new TriangularMatrix(MatrixTriangle.Lower, rowCount, columnCount, matrix.StorageArray, matrix.StorageOffset, matrix.StorageIncrement, unitDiagonal, matrix.elementOrder, true);
      return result;
    }

    /// <summary>
    /// Extracts the lower triangular part of a dense matrix.
    /// </summary>
    /// <param name="matrix">The matrix from which the triangular matrix is to be extracted.</param>
    /// <param name="unitDiagonal">A value indicating whether the triangular matrix that is
    /// being extracted has a unit diagonal.</param>
    /// <returns>The lower triangular part of a matrix.</returns>
    public static TriangularMatrix ExtractLowerTriangle(DenseMatrix matrix, MatrixDiagonal unitDiagonal)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");

      // The full dimensions of the source are used, so the view covers the whole matrix.
      return TriangularMatrix.ExtractLowerTriangle(matrix, matrix.RowCount, matrix.ColumnCount, unitDiagonal);
    }

    /// <summary>
    /// Extracts the lower triangular part of a dense matrix.
    /// </summary>
    /// <param name="matrix">The matrix from which the triangular matrix is to be extracted.</param>
    /// <returns>The lower triangular part of a matrix.</returns>
    public static TriangularMatrix ExtractLowerTriangle(DenseMatrix matrix)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");

      return TriangularMatrix.ExtractLowerTriangle(matrix, matrix.RowCount, matrix.ColumnCount, MatrixDiagonal.NonUnitDiagonal);
    }

    /// <summary>
    /// Extracts the lower triangular part of a symmetric matrix.
    /// </summary>
    /// <param name="matrix">The matrix from which the triangular matrix is to be extracted.</param>
    /// <returns>The lower triangular part of a matrix.</returns>
    public static TriangularMatrix ExtractLowerTriangle(SymmetricMatrix matrix)
    {
      return TriangularMatrix.ExtractLowerTriangle(matrix, MatrixDiagonal.NonUnitDiagonal);
    }

    /// <summary>
    /// Extracts the lower triangular part of a symmetric matrix.
    /// </summary>
    /// <param name="matrix">The matrix from which the triangular matrix is to be extracted.</param>
    /// <param name="unitDiagonal">A value indicating whether the triangular matrix that is
    /// being extracted has a unit diagonal.</param>
    /// <returns>The lower triangular part of a matrix.</returns>
    public static TriangularMatrix ExtractLowerTriangle(SymmetricMatrix matrix, MatrixDiagonal unitDiagonal)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");

      // This mirrors the upper case: a symmetric matrix that stores the upper triangle gives its
      // lower triangle when read row-major.
      TriangularMatrix result = new TriangularMatrix(MatrixTriangle.Lower, matrix.RowCount, matrix.ColumnCount, matrix.Storage.Values, matrix.Storage.Offset, matrix.Storage.LeadingDimension, unitDiagonal, 
        (matrix.triangleMode == MatrixTriangle.Lower ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor), true);
      return result;
    }

    #region Accessing elements
    /// <summary>
    /// Gets a <see cref="MatrixElementOrder"/> value indicating whether the data of this matrix
    /// is stored in row-wise (MatrixElementOrder.RowMajor) or column-wise (MatrixElementOrder.ColumnMajor) order.
    /// </summary>
    public override MatrixElementOrder ElementOrder
    {
      get { return elementOrder; }
    }

    #region Indexers
    /// <summary>
    /// Indicates whether the specified element of the matrix can be modified.
    /// </summary>
    /// <param name="row">The index of the matrix row that contains the requested element.</param>
    /// <param name="column">The index of the matrix column that contains the requested element.</param>
    /// <returns>True if the specified element can be modified, false otherwise.</returns>
    public override bool IsElementWritable(int row, int column)
    {
      // Out-of-range indexes throw here, while GetValue relies on the storage access for its
      // checks.
      if (row < 0 || row >= this.RowCount)
        throw new ArgumentOutOfRangeException("row");
      if (column < 0 || column >= this.ColumnCount)
        throw new ArgumentOutOfRangeException("column");
          
      if (this.triangleMode == MatrixTriangle.Upper)
      {
        if (column < row)
          return false;
      }
      else if (row < column)
        return false;

      // On a unit diagonal the 1.0 values are implied, not stored, so they cannot be set.
      if (row == column && this.unitDiagonal == MatrixDiagonal.UnitDiagonal)
        return false;

      return true;
    }

    /// <summary>
    /// Gets the value of an element of the matrix.
    /// </summary>
    /// <param name="row">The index of the matrix row that contains the requested element.</param>
    /// <param name="column">The index of the matrix column that contains the requested element.</param>
    /// <returns>The value of the requested element.</returns>
    public override double GetValue(int row, int column)
    {
      // Positions outside the triangle read as 0.0 without touching storage, so whatever is stored
      // there is never seen.
      if (this.triangleMode == MatrixTriangle.Upper)
      {
        if (column < row)
          return 0.0;
      }
      else if (row < column)
        return 0.0;

      if (row == column && this.unitDiagonal == MatrixDiagonal.UnitDiagonal)
        return 1.0;

      // Row-major storage holds the transpose, so the two indexes are swapped for the array
      // lookup.
      return (elementOrder == MatrixElementOrder.ColumnMajor) ? 
        storage[row, column] : storage[column, row];
    }

    /// <summary>
    /// Sets the value of a matrix element.
    /// </summary>
    /// <param name="value">The value to be assigned to the matrix element.</param>
    /// <param name="row">The index of the matrix row that contains the requested element.</param>
    /// <param name="column">The index of the matrix column that contains the requested element.</param>
    public override void SetValue(double value, int row, int column)
    {
      // Writes outside the triangle throw instead of being ignored, keeping the implied zeros.
      if (this.triangleMode == MatrixTriangle.Upper)
      {
        if (column < row)
          throw new ComponentReadOnlyException();
      }
      else if (row < column)
        throw new ComponentReadOnlyException();

      if (row == column && this.unitDiagonal == MatrixDiagonal.UnitDiagonal)
        throw new ComponentReadOnlyException();

      // The swap matches the one in GetValue, so a row-major matrix stores (row, column) at array
      // position (column, row).
      if (elementOrder == MatrixElementOrder.ColumnMajor)
        storage[row, column] = value;
      else
        storage[column, row] = value;
    }
    #endregion
    #endregion

    #region Features
    /// <summary>
    /// Gets a <see cref="MatrixTriangle"/> enumeration value indicating whether 
    /// the matrix is an upper or lower triangle.
    /// </summary>
    public MatrixTriangle TriangleMode
    {
      get { return triangleMode; }
    }

    /// <summary>
    /// Gets a <see cref="MatrixDiagonal"/> value indicating whether 
    /// the diagonal of the matrix is unit.
    /// </summary>
    public MatrixDiagonal DiagonalMode
    {
      get { return unitDiagonal; }
    }
    #endregion

    #region Basic properties
    /// <summary>
    /// Gets a value indicating whether this matrix has unit diagonal.
    /// </summary>
    public override bool IsUnitDiagonal
    {
      get { return this.unitDiagonal == MatrixDiagonal.UnitDiagonal; }
    }

    /// <summary>
    /// Gets a Boolean value indicating whether this matrix is an upper triangle matrix.
    /// </summary>
    /// <value>True if the matrix is an upper triangle matrix, false otherwise.</value>
    public override bool IsUpperTriangular
    {
      get { return this.triangleMode == MatrixTriangle.Upper; }
    }

    /// <summary>
    /// Gets a Boolean value indicating whether this matrix is an lower triangle matrix.
    /// </summary>
    /// <value>True if the matrix is an lower triangle matrix, false otherwise.</value>
    public override bool IsLowerTriangular
    {
      get { return this.triangleMode == MatrixTriangle.Lower; }
    }

    /// <summary>
    /// Gets a value indicating whether this matrix or array is sparse (famous last words).
    /// </summary>
    /// <value>False.</value>
    public override bool IsSparse
    {
      // Storage is dense, even though half of it is unused.
      get { return false; }
    }
    #endregion

    #region Operations with vectors
    /// <summary>
    /// Retrieves the specified diagonal vector.
    /// </summary>
    /// <param name="index">The index of the diagonal vector to retrieve. A value of 0 returns the 
    /// main diagonal, a negative value returns a sub-diagonal, and a positive value returns a 
    /// super-diagonal.</param>
    /// <param name="intent">Specifies how the requested vector will be used.</param>
    /// <returns>The diagonal vector with the specified index.</returns>
    /// <remarks>The <i>main diagonal</i> of a matrix are the elements stored in the 
    /// positions (0,0), (1,1), etc. The <i>subdiagonal</i> with index -<i>k</i> of a rectangular matrix
    /// are those elements stored in positions (<i>k</i>,0), (<i>k</i>+1,1), etc.
    /// The <i>super-diagonal</i> of a matrix with index <i>k</i> are the elements stored in 
    ///  positions (0,<i>k</i>), (1,<i>k</i>+1), etc.</remarks>
    public override Vector GetDiagonal(int index, Intent intent)
    {
      // Optimize retrieving the main or sub-diagonals.
      if (index <= -this.RowCount)
      {
        // An empty matrix accepts any sub-diagonal index and gives an empty vector; otherwise the
        // index must lie within the matrix.
        if (this.RowCount == 0)
          return Vector.Create(0);
        else
          throw new ArgumentOutOfRangeException("index");
      }
      if (index >= this.ColumnCount)
      {
        // The same rule applies to super-diagonals when there are no columns.
        if (this.ColumnCount == 0)
          return Vector.Create(0);
        else
          throw new ArgumentOutOfRangeException("index");
      }

      // A unit diagonal is not stored, so a constant vector of ones is returned instead of a view.
      if (index == 0 && (this.unitDiagonal == MatrixDiagonal.UnitDiagonal))
        return new ConstantVector(Math.Min(this.RowCount, this.ColumnCount), 1);

      // Diagonals on the zero side of the triangle are constant zero vectors. Their lengths follow
      // the rectangular shape; for example, index -1 of a 4 x 3 upper matrix gives min(3, 3) = 3
      // zeros.
      if (this.triangleMode == MatrixTriangle.Upper &&
        index < 0)
        return new ConstantVector(Math.Min(this.RowCount + index, this.ColumnCount), 0);
      else if (this.triangleMode == MatrixTriangle.Lower &&
        index > 0)
        return new ConstantVector(Math.Min(this.ColumnCount - index, this.RowCount), 0);

      int length = (index > 0) ? Math.Min(this.RowCount, this.ColumnCount - index) : Math.Min(this.RowCount + index, this.ColumnCount);
      // Row-major storage holds the transpose, whose diagonal k is this matrix's diagonal -k.
      if (this.elementOrder == MatrixElementOrder.RowMajor)
        index = -index;
      // In column-major storage, diagonal k starts at column k (offset + k*ld) and steps ld+1 to
      // the next diagonal element. For example, with ld = 4 and k = 2 it starts at 8, then 13, 18.
      // The returned vector is a live view of the storage.
      if (index > 0)
        return Vector.Create(length, storage.Values, storage.Offset + index * storage.LeadingDimension,
          1 + this.storage.LeadingDimension);
      else
        return Vector.Create(length, storage.Values, storage.Offset - index,
          1 + this.storage.LeadingDimension);
    }

    #region Multiplication

    /// <summary>
    /// Multiplies this matrix with a column vector and adds another vector, and stores the result in another vector.
    /// </summary>
    /// <param name="alpha">A factor to scale the matrix product by.</param>
    /// <param name="vector">The vector to be multiplied.</param>
    /// <param name="trans">A value indicating whether the matrix should be transposed or conjugate transposed before it is multiplied.</param>
    /// <param name="beta">A factor to scale the added vector by.</param>
    /// <param name="resultVector">The vector to store the result of the operation.</param>
    /// <returns>The vector <c>resultVector</c>.</returns>
    /// <remarks>
    /// <para>Given a matrix <c>A</c>, a two vectors <c>x</c> and <c>y</c>, and two scalars <c>alpha</c> and <c>beta</c>,
    /// this method computes the following operation and stores the result in <c>y</c>:
    /// <code>
    /// y = beta * y + alpha * A * x
    /// </code></para>
    /// </remarks>
    public override DenseVector AddProductToVector(double alpha, Vector vector,
      TransposeOperation trans, double beta, DenseVector resultVector)
    {
      // Argument checks are left to Guard. Only DenseVector inputs take the fast path below;
      // everything else goes to the general base implementation.
      Guard.Validate(this, vector, trans, resultVector);

      DenseVector dv = vector as DenseVector;
      if (!object.ReferenceEquals(dv, null))
      {
        // Check matrix and array dimensions
        if (this.ColumnCount != vector.Length)
          throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);

        // When beta is zero, the result is zeroed instead of scaled, so NaN or infinity already in
        // it does not leak into the output.
        if (beta == 0.0)
          resultVector.SetToZero();
        else
          resultVector.MultiplyInPlace(beta);

        if (alpha != 0.0)
        {
          int n, m;
          // n is the length of the product and m the length of the input, for the effective
          // (possibly transposed) operation.
          if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
          {
            n = this.RowCount;
            m = this.ColumnCount;
          }
          else
          {
            n = this.ColumnCount;
            m = this.RowCount;
          }

          // In case of row-wise order, we can simplify transpose modes.
          MatrixTriangle uplo = this.triangleMode;
          if (this.elementOrder == MatrixElementOrder.RowMajor)
          {
            // A row-major upper matrix is a column-major lower one that is transposed, so the
            // kernel gets the flipped triangle and the opposite transpose flag.
            uplo = ((this.triangleMode == MatrixTriangle.Lower) ? MatrixTriangle.Upper : MatrixTriangle.Lower);
            switch (trans)
            {
              case TransposeOperation.None:
              case TransposeOperation.Conjugate:
                trans = TransposeOperation.Transpose;
                break;
              default:
                trans = TransposeOperation.None;
                break;
            }
          }

          // Only the leading k x k block is truly triangular; any extra rows or columns form a
          // dense rectangle handled separately.
          int k = Math.Min(n, m);

          // The work happens in a scratch vector, so resultVector keeps its beta-scaled value
          // until the final AddScaledInPlace.
          DenseVector temp = Vector.Create(n);
          vector.GetSubvector(0, k - 1).CopyTo(temp);

          // The rows below the square block of a tall lower matrix are dense. Their product must
          // be formed before the triangular multiply, because it reads temp[0..m) while the
          // triangular step overwrites those entries.
          if (this.triangleMode == MatrixTriangle.Lower && n > m)
          {
            Array2D<double> aw = (this.elementOrder == MatrixElementOrder.ColumnMajor ? this.storage.From(m, 0) :
              this.storage.From(0, m));

            if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
            {
              CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(trans,
                n - m, m, 1, aw, temp.Storage, 0, temp.Storage.From(m));
            }
            else
            {
              CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(trans,
                m, n - m, 1, aw, temp.Storage, 0, temp.Storage.From(m));
            }
          }

          // This overwrites temp[0..k) with the triangular block times the first k inputs.
          CoreImplementations.LinearAlgebra.TriangularMultiplyInPlace(uplo, trans, this.unitDiagonal,
            k, this.storage, temp.Storage);

          if (this.triangleMode == MatrixTriangle.Upper)
          {
            // A wide upper matrix has dense columns to the right of the square block. They
            // multiply the tail of the original input, read from dv rather than temp, so this may
            // run after the triangular step.
            if (m > n)
            {
              Array2D<double> az = (this.elementOrder == MatrixElementOrder.ColumnMajor) ? this.storage.From(0, n) :
                this.storage.From(n, 0);
              if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
              {
                CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(trans,
                  n, m - n, 1, az, dv.Storage.From(n), 1, temp.Storage);
              }
              else
              {
                CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(trans,
                  m - n, n, 1, az, dv.Storage.From(n), 1, temp.Storage);
              }
            }
            else if (m < n)
              temp.GetSubvector(m, n - 1).SetValue(0);
          }

          // The product is added only once it is complete, scaled by alpha.
          resultVector.AddScaledInPlace(alpha, temp);
        }
      
        return resultVector;
      }

      // Non-dense input vectors go through the general element-wise path.
      return base.AddProductToVector(alpha, vector, trans, beta, resultVector);
    }

    #endregion
    #endregion

    #region Operations with matrices
    /// <summary>
    /// Computes the transpose of the matrix and returns it as a new matrix.
    /// </summary>
    /// <returns>The transpose of the matrix.</returns>
    public override Matrix Transpose()
    {
      // Flipping both the triangle and the storage order describes the transpose over the same
      // array, so no data moves.
      int triangleMode = (this.triangleMode == MatrixTriangle.Upper) ? (int)MatrixTriangle.Lower : (int)MatrixTriangle.Upper;

      // The transpose shares storage with this matrix (reuse is true), so writes to one are seen
      // in the other.
      return new TriangularMatrix((MatrixTriangle)triangleMode, this.ColumnCount, this.RowCount,
        storage.Values, storage.Offset, storage.LeadingDimension, this.unitDiagonal,
        this.elementOrder == MatrixElementOrder.ColumnMajor ? 
        MatrixElementOrder.RowMajor : MatrixElementOrder.ColumnMajor, true);
    }

    #region Norms
    /// <summary>
    /// Evaluates the specified norm of the matrix.
    /// </summary>
    /// <param name="norm">The matrix norm to evaluate.</param>
    /// <returns>The norm value.</returns>
    protected override double NormInternal(MatrixNorm norm)
    {
      int rowCount = this.RowCount, columnCount = this.ColumnCount;
      // For row-major data the kernel sees the transpose, whose one-norm is this matrix's
      // infinity-norm and the other way round. Other norms are unchanged by transposition.
      if (this.elementOrder == MatrixElementOrder.RowMajor)
      {
        rowCount = this.ColumnCount; columnCount = this.RowCount;
        if (norm == MatrixNorm.OneNorm)
          norm = MatrixNorm.InfinityNorm;
        else if (norm == MatrixNorm.InfinityNorm)
          norm = MatrixNorm.OneNorm;
      }
      return CoreImplementations.LinearAlgebra.TriangularMatrixNorm(norm, ((ITriangleMatrix)this).Triangle, unitDiagonal,
        rowCount, columnCount, storage);
    }
    #endregion

    #region Linear equation solving
    /// <summary>
    /// Solves this matrix for a given right-hand side.
    /// </summary>
    /// <param name="rightHandSide">A <see cref="DenseVector"/> containing the right-hand side.</param>
    /// <param name="overwrite">A Boolean value indicating whether the specified right-hand side array
    /// may be overwritten or reused as the result array.</param>
    /// <returns>If the right-hand side vector is of type <see cref="DenseVector"/>, the solution of the equation is returned 
    /// in it. Else, a <see cref="DenseVector"/> instance containing the solution is returned.</returns>
    /// <exception cref="DimensionMismatchException">
    /// The number of rows in this matrix and <c>rightHandSide</c> are not equal, and 
    /// the matrix does not either have more rows or columns.
    /// </exception>
    /// <exception cref="MatrixSingularException">The matrix contains more columns 
    /// than rows, or the matrix has zero elements on its diagonal.</exception>
    public override DenseVector Solve(DenseVector rightHandSide, bool overwrite)
    {
      if (object.ReferenceEquals(rightHandSide, null))
        throw new ArgumentNullException("rightHandSide");
      // A non-square matrix is accepted as long as the extra part lies in the zero region of the
      // triangle.
      if (this.ColumnCount != rightHandSide.Length)
        throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
      if (this.RowCount < this.ColumnCount && this.triangleMode == MatrixTriangle.Upper)
        throw new DimensionMismatchException(ExceptionMessages.GetString("matrixNotSquareInstance"));
      if (this.ColumnCount < this.RowCount && this.triangleMode == MatrixTriangle.Lower)
        throw new DimensionMismatchException(ExceptionMessages.GetString("matrixNotSquareInstance"));

      // A zero on the diagonal is caught before any copy is made. With a unit diagonal,
      // GetDiagonal returns ones, so this check never fires.
      if (this.GetDiagonal().AbsoluteMin() == 0.0)
        throw new MatrixSingularException();

      DenseVector result = rightHandSide;
      // If overwrite is false, the caller's vector stays untouched and a clone receives the
      // solution.
      if (!overwrite)
        result = (DenseVector)rightHandSide.Clone();

      MatrixTriangle uplo = this.triangleMode;
      TransposeOperation transa = TransposeOperation.None;
      // For row-major storage the kernel solves with the transpose of the stored (opposite)
      // triangle, which gives the same system.
      if (this.elementOrder == MatrixElementOrder.RowMajor)
      {
        uplo = ((this.triangleMode == MatrixTriangle.Lower) ? MatrixTriangle.Upper : MatrixTriangle.Lower);
        transa = TransposeOperation.Transpose;
      }

      int info;
      CoreImplementations.Decompositions.TriangularSolve(uplo, transa, unitDiagonal, result.Length, 1, this.storage,
        result.Storage.AsArray2D(rightHandSide.Length), out info);

      // A positive info reports a zero pivot found by the kernel.
      if (info > 0)
        throw new MatrixSingularException();

      return result;
    }

    /// <summary>
    /// Solves this matrix for a given right-hand side.
    /// </summary>
    /// <param name="rightHandSide">A <see cref="DenseMatrix"/> containing the right-hand sides.</param>
    /// <param name="overwrite">A Boolean value indicating whether the specified right-hand side array
    /// may be overwritten or reused as the result array.</param>
    /// <returns>If the right-hand side array is of type <see cref="DenseMatrix"/>, the solutions are returned 
    /// in it. Else, a <see cref="DenseMatrix"/> instance containing the solution is returned.</returns>
    /// <exception cref="DimensionMismatchException">
    /// The number of rows in this matrix and <c>rightHandSide</c> are not equal, and 
    /// the matrix does not either have more rows or columns.
    /// </exception>
    /// <exception cref="MatrixSingularException">The matrix contains more columns 
    /// than rows, or the matrix has zero elements on its diagonal.</exception>
    public override DenseMatrix Solve(DenseMatrix rightHandSide, bool overwrite)
    {
      if (object.ReferenceEquals(rightHandSide, null))
        throw new ArgumentNullException("rightHandSide");
      if (this.ColumnCount != rightHandSide.RowCount)
        throw new DimensionMismatchException(DimensionType.Row, "rightHandSide", DimensionType.Column);
      if (this.RowCount < this.ColumnCount && this.triangleMode == MatrixTriangle.Upper)
        throw new DimensionMismatchException(ExceptionMessages.GetString("matrixNotSquareInstance"));
      if (this.ColumnCount < this.RowCount && this.triangleMode == MatrixTriangle.Lower)
        throw new DimensionMismatchException(ExceptionMessages.GetString("matrixNotSquareInstance"));

      // This is the same zero-diagonal check as in the vector overload; all right-hand sides are
      // solved in one kernel call.
      if (this.GetDiagonal().AbsoluteMin() == 0.0)
        throw new MatrixSingularException();

      DenseMatrix result = rightHandSide;
      if (!overwrite)
        result = rightHandSide.ToDenseMatrix();

      MatrixTriangle uplo = this.triangleMode;
      TransposeOperation transa = TransposeOperation.None;
      if (this.elementOrder == MatrixElementOrder.RowMajor)
      {
        uplo = ((this.triangleMode == MatrixTriangle.Lower) ? MatrixTriangle.Upper : MatrixTriangle.Lower);
        transa = TransposeOperation.Transpose;
      }

      int info;
      // The solve writes into a writable copy of the storage. SetStorage puts it back before any
      // singular exception, so the result holds the kernel's output either way.
      Array2D<double> resultStorage = result.GetWritableStorage();
      CoreImplementations.Decompositions.TriangularSolve(uplo, transa, unitDiagonal, result.RowCount, result.ColumnCount, this.storage,
        resultStorage, out info);
      result.SetStorage(resultStorage);
      if (info > 0)
        throw new MatrixSingularException();

      return result;
    }

    /// <summary>
    /// Solves the transpose of this matrix for a given right-hand side.
    /// </summary>
    /// <param name="rightHandSide">A <see cref="DenseMatrix"/> containing the right-hand sides.</param>
    /// <param name="overwrite">A Boolean value indicating whether the specified right-hand array
    /// may be overwritten or reused as the result array.</param>
    /// <returns>The matrix rightHandSide containing the solutions upon return.</returns>
    /// <exception cref="MatrixSingularException">The matrix contains more columns 
    /// than rows, or the matrix has zero elements on its diagonal.</exception>
    public override DenseMatrix SolveTranspose(DenseMatrix rightHandSide, bool overwrite)
    {
      if (object.ReferenceEquals(rightHandSide, null))
        throw new ArgumentNullException("rightHandSide");
      // Unlike Solve, the transpose solve requires a square matrix outright.
      if (this.RowCount != this.ColumnCount)
        throw new DimensionMismatchException(ExceptionMessages.GetString("matrixNotSquare"));
      if (this.GetDiagonal().AbsoluteMin() == 0.0)
        throw new MatrixSingularException();

      DenseMatrix result = rightHandSide;
      if (!overwrite)
        result = rightHandSide.ToDenseMatrix();

      MatrixTriangle uplo = this.triangleMode;
      // This is the reverse of Solve: the column-major case uses Transpose and the row-major case
      // needs none, because the storage already holds the transpose.
      TransposeOperation transa = TransposeOperation.Transpose;
      if (this.elementOrder == MatrixElementOrder.RowMajor)
      {
        uplo = ((this.triangleMode == MatrixTriangle.Lower) ? MatrixTriangle.Upper : MatrixTriangle.Lower);
        transa = TransposeOperation.None;
      }

      int info;
      Array2D<double> resultStorage = result.GetWritableStorage();
      CoreImplementations.Decompositions.TriangularSolve(uplo, transa, unitDiagonal, result.RowCount, result.ColumnCount, this.storage,
        resultStorage, out info);
      result.SetStorage(resultStorage);
      if (info > 0)
        throw new MatrixSingularException();

      return result;
    }

    /// <summary>
    /// Solves the transpose of this matrix for a given right-hand side vector.
    /// </summary>
    /// <param name="rightHandSide">A vectors containing the right-hand side.</param>
    /// <param name="overwrite">A Boolean value indicating whether the specified right-hand side array
    /// may be overwritten or reused as the result array.</param>
    /// <returns>The solution vector.</returns>
    public override DenseVector SolveTranspose(DenseVector rightHandSide, bool overwrite)
    {
      if (object.ReferenceEquals(rightHandSide, null))
        throw new ArgumentNullException("rightHandSide");
      if (this.ColumnCount != rightHandSide.Length)
        throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
      // Only RowCount < ColumnCount is rejected here, whatever the triangle.
      if (this.RowCount < this.ColumnCount)
        throw new DimensionMismatchException(ExceptionMessages.GetString("matrixNotSquareInstance"));
      if (this.GetDiagonal().AbsoluteMin() == 0.0)
        throw new MatrixSingularException();

      DenseVector result = rightHandSide;
      if (!overwrite)
        result = (DenseVector)rightHandSide.Clone();

      MatrixTriangle uplo = this.triangleMode;
      TransposeOperation transa = TransposeOperation.Transpose;
      if (this.elementOrder == MatrixElementOrder.RowMajor)
      {
        uplo = ((this.triangleMode == MatrixTriangle.Lower) ? MatrixTriangle.Upper : MatrixTriangle.Lower);
        transa = TransposeOperation.None;
      }

      int info;
      CoreImplementations.Decompositions.TriangularSolve(uplo, transa, unitDiagonal, result.Length, 1, this.storage,
        result.Storage.AsArray2D(rightHandSide.Length), out info);

      if (info > 0)
        throw new MatrixSingularException();

      return result;
    }
    #endregion

    #region Getting rows and columns
    /// <summary>
    /// This returns a strided view of one stored row between startColumn and endColumn, with n
    /// elements. The parts that lie outside the triangle read as zero through band or constant
    /// vectors, and no data is copied.
    /// </summary>
    private Vector GetUpperRowSlice(int row, int startColumn, int endColumn,
      int columnStride, int n)
    {
      // If the whole span lies left of the diagonal, every element is zero.
      if (row > endColumn)
        return new ConstantVector(n, 0);

      if (row <= startColumn)
      {
        // When the span starts on an implied unit diagonal, the first element is a fixed 1 and the
        // stored part begins one column further on.
        if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal && row == startColumn)
        {
          if (n == 1)
            return new ConstantVector(1, 1.0);
          return new UnitBandVector(n, 0, n - 1, UnitBandPosition.Upper, this.storage.Values, this.storage.Offset + row + this.storage.LeadingDimension * (1 + startColumn), this.storage.LeadingDimension * columnStride, true);
        }
        else
          return Vector.Create(n, this.storage.Values, this.storage.Offset + row + this.storage.LeadingDimension * startColumn, this.storage.LeadingDimension * columnStride);
      }
      else
      {
        // When the diagonal falls inside the span, elements before index row-startColumn are zero.
        // The band offset points at the diagonal element so that the indexes line up.
        int lower = row - startColumn;
        int upper = n - 1;
        int offset = this.storage.Offset + row * (1 + this.storage.LeadingDimension);
        int increment = this.storage.LeadingDimension * columnStride;
        if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal)
        {
          // For a unit diagonal the stored data starts one column past the diagonal, because the
          // diagonal itself is implied.
          offset += this.storage.LeadingDimension;
          return new UnitBandVector(n, lower, upper, UnitBandPosition.Upper, this.storage.Values, offset, increment, true);
        }
        else
          return new BandVector(n, lower, upper, this.storage.Values, offset, increment, true);
      }
    }

    /// <summary>
    /// This mirrors GetUpperRowSlice: here the nonzeros run up to the diagonal, and the elements
    /// after it are zero.
    /// </summary>
    private Vector GetLowerRowSlice(int row, int startColumn, int endColumn,
      int columnStride, int n)
    {
      if (row < startColumn)
        return new ConstantVector(n, 0);

      if (row >= endColumn)
      {
        // When the span ends on an implied unit diagonal, the last element is a fixed 1.
        if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal && row == endColumn)
        {
          if (n == 1)
            return new ConstantVector(1, 1.0);
          return new UnitBandVector(n, 0, n - 1, UnitBandPosition.Lower, this.storage.Values, this.storage.Offset + row + startColumn * this.storage.LeadingDimension, this.storage.LeadingDimension * columnStride, true);
        }
        else
          return Vector.Create(n, this.storage.Values, this.storage.Offset + row + this.storage.LeadingDimension * startColumn, this.storage.LeadingDimension * columnStride);
      }
      else
      {
        // The band covers indexes 0 to row-startColumn, up to and including the diagonal; the rest
        // of the view is zero.
        int lower = 0;
        int upper = row - startColumn;
        int offset = this.storage.Offset + row + this.storage.LeadingDimension * startColumn;
        int increment = this.storage.LeadingDimension * columnStride;
        if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal)
          return new UnitBandVector(n, lower, upper, UnitBandPosition.Lower, this.storage.Values, offset, increment, true);
        else
          return new BandVector(n, lower, upper, this.storage.Values, offset, increment, true);
      }
    }

    /// <summary>
    /// This is the column counterpart of GetUpperRowSlice. Consecutive elements are adjacent in
    /// storage, so the step is rowStride instead of a multiple of the leading dimension.
    /// </summary>
    private Vector GetUpperColumnSlice(int column, int startRow, int endRow,
      int rowStride, int m)
    {
      if (column > endRow)
        return new ConstantVector(m, 0);
      if (column <= startRow)
      {
        if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal && column == startRow)
        {
          if (m == 1)
            return new ConstantVector(1, 1.0);
          // A leading implied 1 means the stored data starts one row below startRow.
          return new UnitBandVector(m, 0, m - 1, UnitBandPosition.Upper, this.storage.Values, this.storage.Offset + (1 + startRow) + column * this.storage.LeadingDimension, rowStride, true);
        }
        return Vector.Create(m, this.storage.Values, this.storage.Offset + startRow + column * this.storage.LeadingDimension, rowStride);
      }
      else
      {
        int lower = column - startRow;
        int upper = m - 1;
        int offset = this.storage.Offset + column * (1 + this.storage.LeadingDimension);
        int increment = rowStride;
        if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal)
        {
          // The stored part starts one step past the implied diagonal.
          offset += increment;
          return new UnitBandVector(m, lower, upper, UnitBandPosition.Upper, this.storage.Values, offset, increment, true);
        }
        else
          return new BandVector(m, lower, upper, this.storage.Values, offset, increment, true);
      }
    }

    /// <summary>
    /// This mirrors GetUpperColumnSlice, with the nonzeros ending at the diagonal.
    /// </summary>
    private Vector GetLowerColumnSlice(int column, int startRow, int endRow,
      int rowStride, int m)
    {
      if (column < startRow)
        return new ConstantVector(m, 0);
      if (column >= endRow)
      {
        if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal && column == endRow)
        {
          if (m == 1)
            return new ConstantVector(1, 1.0);
          return new UnitBandVector(m, 0, m - 1, UnitBandPosition.Lower, this.storage.Values, this.storage.Offset + startRow + column * this.storage.LeadingDimension, rowStride, true);
        }
        return Vector.Create(m, this.storage.Values, this.storage.Offset + startRow + column * this.storage.LeadingDimension, rowStride);
      }
      else
      {
        int lower = 0;
        int upper = column - startRow;
        int offset = this.storage.Offset + startRow + column * this.storage.LeadingDimension;
        int increment = rowStride;
        if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal)
          return new UnitBandVector(m, lower, upper, UnitBandPosition.Lower, this.storage.Values, offset, increment, true);
        else
          return new BandVector(m, lower, upper, this.storage.Values, offset, increment, true);
      }
    }
    #endregion

    /// <summary>
    /// This returns a view into storage, not a copy. The layout determines which slice helper
    /// applies, because a row of a row-major matrix is a stored column of its transpose.
    /// </summary>
    public override Vector GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent)
    {
      if (row < 0 || row >= this.RowCount)
        throw new ArgumentOutOfRangeException("row");
      if (startColumn < 0 || startColumn >= this.ColumnCount)
        throw new ArgumentOutOfRangeException("startColumn");
      if (endColumn < 0 || endColumn >= this.ColumnCount)
        throw new ArgumentOutOfRangeException("endColumn");

      int n;
      // A stride of 1 takes the fast path; it also allows endColumn < startColumn, which gives a
      // non-positive count.
      if (columnStride == 1)
      {
        n = 1 + (endColumn - startColumn);
      }
      else
      {
        // The end is snapped to the last column actually reached. For example, start 1, end 8 and
        // stride 3 give n = 3 and endColumn = 7.
        n = Math.Abs(endColumn - startColumn) / columnStride;
        endColumn = startColumn + columnStride * n++;
      }


      // In column-major storage, a row of an upper matrix runs across stored columns; in row-major
      // storage, it is a stored column of the lower transpose.
      if (this.triangleMode == MatrixTriangle.Upper)
      {
        if (this.elementOrder == MatrixElementOrder.ColumnMajor)
          return GetUpperRowSlice(row, startColumn, endColumn, columnStride, n);
        else
          return GetUpperColumnSlice(row, startColumn, endColumn, columnStride, n);
      }
      else
      {
        if (this.elementOrder == MatrixElementOrder.ColumnMajor)
          return GetLowerRowSlice(row, startColumn, endColumn, columnStride, n);
        else
          return GetLowerColumnSlice(row, startColumn, endColumn, columnStride, n);
      }
    }

    /// <summary>
    /// Column views mirror GetRow. A column of an upper matrix has nonzeros only down to the
    /// diagonal, which is the pattern the lower slice helpers produce.
    /// </summary>
    public override Vector GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
    {
      if (column < 0 || column >= this.ColumnCount)
        throw new ArgumentOutOfRangeException("column");
      if (startRow < 0 || startRow >= this.RowCount)
        throw new ArgumentOutOfRangeException("startRow");
      if (endRow < 0 || endRow >= this.RowCount)
        throw new ArgumentOutOfRangeException("endRow");

      int m;
      if (rowStride == 1)
      {
        m = 1 + (endRow - startRow);
      }
      else
      {
        // The same snapping as in GetRow: endRow becomes the last row the stride reaches.
        m = Math.Abs(endRow - startRow) / rowStride;
        endRow = startRow + rowStride * m++;
      }

      if (this.triangleMode == MatrixTriangle.Upper)
      {
        if (this.elementOrder == MatrixElementOrder.ColumnMajor)
          return GetLowerColumnSlice(column, startRow, endRow, rowStride, m);
        else
          return GetLowerRowSlice(column, startRow, endRow, rowStride, m);
      }
      else
      {
        if (this.elementOrder == MatrixElementOrder.ColumnMajor)
          return GetUpperColumnSlice(column, startRow, endRow, rowStride, m);
        else
          return GetUpperRowSlice(column, startRow, endRow, rowStride, m);
      }
    }
    #endregion

    #region Operations with other matrices
    #region Multiplication
    /// <summary>
    /// Multiplies this matrix by a scalar factor and returns the result as a new matrix.
    /// </summary>
    /// <param name="factor">The factor the matrix is to be multiplied by.</param>
    /// <returns>The multiplied matrix.</returns>
    public override Matrix Multiply(double factor)
    {
      // The factor is applied in place and this same instance is returned, so callers holding a
      // reference see the change.
      if (factor == 1.0)
        return this;
      // An implied unit diagonal cannot be scaled, so scaling is refused.
      if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal)
        throw new ComponentReadOnlyException();

      // This is true when stored columns run from the diagonal down, as in column-major lower or
      // row-major upper storage. Each column j is then scaled from its diagonal element onward.
      if ((this.elementOrder == MatrixElementOrder.ColumnMajor) ^ (this.triangleMode == MatrixTriangle.Upper))
      {
        int rows = (this.elementOrder == MatrixElementOrder.ColumnMajor) ? this.RowCount : this.ColumnCount;
        for (int j = 0; j < Math.Min(this.RowCount, this.ColumnCount); j++)
          CoreImplementations.LinearAlgebra.MultiplyInPlace(rows - j, factor, this.storage.ColumnFrom(j, j));
      }
      else
      {
        // Otherwise stored columns run from the top down to the diagonal, and the columns past the
        // square block are scaled in full up to n rows.
        int n = Math.Min(this.RowCount, this.ColumnCount);
        for (int j = 0; j < n; j++)
          CoreImplementations.LinearAlgebra.MultiplyInPlace(j + 1, factor, this.storage.Column(j));
        for (int j = n; j < this.ColumnCount; j++)
          CoreImplementations.LinearAlgebra.MultiplyInPlace(n, factor, this.storage.Column(j));
      }

      return this;
    }

    /// <summary>
    /// Multiplies this matrix with another matrix and returns the result as a new matrix.
    /// </summary>
    /// <param name="side">A value indicating on which side of this matrix the other matrix is multiplied.</param>
    /// <param name="transposeA">A value indicating whether this matrix should be transposed.</param>
    /// <param name="transposeB">A value indicating whether the other matrix should be transposed.</param>
    /// <param name="matrix">The other matrix.</param>
    /// <returns>The product of the two matrices.</returns>
    public override Matrix Multiply(MatrixOperationSide side, TransposeOperation transposeA,
      TransposeOperation transposeB, Matrix matrix)
    {
      if (object.ReferenceEquals(matrix, null))
        throw new ArgumentNullException("matrix");

      // Products of two triangular matrices use the general algorithm.
      if (matrix is TriangularMatrix)
        return base.Multiply(side, transposeA, transposeB, matrix);

      // The product is handed to the other operand with the sides and transpose flags swapped, so
      // that operand's own routine does the work.
      if (side == MatrixOperationSide.Left && !(matrix is SymmetricMatrix))
      {
        // It pays off to swap the multiplications if the triangular matrix is on the right.
        return matrix.Multiply(MatrixOperationSide.Right, transposeB, transposeA, this);
      }

      // Get dimensions of resulting matrix first to validate.
      int n = (transposeA == TransposeOperation.None || transposeA == TransposeOperation.Conjugate) ? this.RowCount : this.ColumnCount;
      int m = (transposeA == TransposeOperation.None || transposeA == TransposeOperation.Conjugate) ? this.ColumnCount : this.RowCount;
      int k;

      if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
      {
        if (m != matrix.RowCount)
          throw new DimensionMismatchException();
        k = matrix.ColumnCount;
      }
      else
      {
        if (m != matrix.ColumnCount)
          throw new DimensionMismatchException();
        k = matrix.RowCount;
      }

      MatrixTriangle uplo = this.triangleMode;
      // As elsewhere, row-major storage is handed to the kernel as the transpose of the opposite
      // triangle.
      if (this.elementOrder == MatrixElementOrder.RowMajor)
      {
        uplo = ((this.triangleMode == MatrixTriangle.Lower) ? MatrixTriangle.Upper : MatrixTriangle.Lower);
        switch (transposeA)
        {
          case TransposeOperation.None:
          case TransposeOperation.Conjugate:
            transposeA = TransposeOperation.Transpose;
            break;
          default:
            transposeA = TransposeOperation.None;
            break;
        }
      }

      DenseMatrix resultMatrix = Matrix.Create(n, k);
      DenseMatrix matrixA = null;

      if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
      {
        // The result starts as a copy of the rows that multiply the triangular block, because the
        // triangular kernel works in place.
        matrix.GetSubmatrix(0, Math.Min(n, m) - 1, 0, k - 1).CopyTo(resultMatrix);
        // For a wide upper factor, the extra rows of the other matrix are kept in dense form for
        // the rectangular product added later.
        if (this.triangleMode == MatrixTriangle.Upper && m > n)
        {
          Matrix temp = matrix.GetSubmatrix(n, m - 1, 0, k - 1);
          matrixA = temp as DenseMatrix;
          if (object.ReferenceEquals(matrixA, null))
            matrixA = temp.ToDenseMatrix();
        }
      }
      else
      {
        matrix.GetSubmatrix(0, Math.Min(n, m) - 1, 1, 0, k - 1, 1, TransposeOperation.Transpose).CopyTo(resultMatrix);
        if (this.triangleMode == MatrixTriangle.Upper && m > n)
        {
          Matrix temp = matrix.GetSubmatrix(n, m - 1, 1, 0, k - 1, 1, TransposeOperation.Transpose);
          matrixA = temp as DenseMatrix;
          if (object.ReferenceEquals(matrixA, null))
            matrixA = temp.ToDenseMatrix();
        }
      }
      int minNM = Math.Min(n, m);

      Array2D<double> astore;
      // For a tall lower factor, the dense rows below the square block must be applied before the
      // in-place triangular multiply overwrites the rows they read.
      if (this.triangleMode == MatrixTriangle.Lower && n > m)
      {
        astore = this.elementOrder == MatrixElementOrder.ColumnMajor ? storage.From(m, 0) :
          storage.From(0, m);
        CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(transposeA, transposeB,
          n - m, k, m, 1, astore, resultMatrix.Storage, 0, resultMatrix.Storage.From(m, 0));
      }

      DenseMatrix rightMatrix = matrix as DenseMatrix;
      // From here transposeB describes the raw layout of the other matrix's storage; a row-major
      // dense matrix is read as its transpose.
      if (!object.ReferenceEquals(rightMatrix, null) && rightMatrix.elementOrder == MatrixElementOrder.RowMajor)
      {
        switch (transposeB)
        {
          case TransposeOperation.None:
          case TransposeOperation.Conjugate:
            transposeB = TransposeOperation.Transpose;
            break;
          default:
            transposeB = TransposeOperation.None;
            break;
        }
      }

      // Compute upper part with triangular matrix multiplication
      CoreImplementations.LinearAlgebra.TriangularMultiplyInPlace(side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left,
        uplo,
        transposeA, this.unitDiagonal, minNM, resultMatrix.ColumnCount, 1, this.storage, resultMatrix.Storage);

      // Only the upper case needs a correction after the triangular step; the lower tall case was
      // already handled above.
      if (this.triangleMode == MatrixTriangle.Upper)
      {
        // Add or substract bottom part
        if (m > n)
        {
          Array2D<double> a01 = this.elementOrder == MatrixElementOrder.ColumnMajor ? this.storage.From(0, minNM) :
            this.storage.From(minNM, 0);
          CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(transposeA, transposeB,
            n, k, m - n, 1, a01, matrixA.Storage, 1.0, resultMatrix.Storage);
      
        }
        else if (m < n)
        {
          // Zero out lower part of result
          for (int i = m; i < n; i++)
            resultMatrix.GetRow(i).SetValue(0);
        }
      }

      return resultMatrix;
    }

    /// <summary>
    /// Multiplies a dense matrix with a triangular matrix.
    /// </summary>
    /// <param name="denseMatrix">The left side dense matrix.</param>
    /// <param name="triangularMatrix">The right side triangular matrix.</param>
    /// <returns>The resulting matrix.</returns>
    public static DenseMatrix Multiply(DenseMatrix denseMatrix, TriangularMatrix triangularMatrix)
    {
      if (object.ReferenceEquals(denseMatrix, null))
        throw new ArgumentNullException("DenseMatrix");
      if (object.ReferenceEquals(triangularMatrix, null))
        throw new ArgumentNullException("triangularMatrix");

      // Only as many columns of the dense matrix are copied as the triangular matrix has columns,
      // and the product is formed in place on that copy.
      DenseMatrix result = denseMatrix.GetSubmatrix(0, denseMatrix.RowCount - 1, 0, triangularMatrix.ColumnCount - 1).ToDenseMatrix();

      MatrixTriangle uplo = triangularMatrix.triangleMode;
      TransposeOperation tb = TransposeOperation.None;

      // This uses the same transposed view of row-major storage, now with the triangular matrix on
      // the right.
      if (triangularMatrix.elementOrder == MatrixElementOrder.RowMajor)
      {
        uplo = ((triangularMatrix.triangleMode == MatrixTriangle.Lower) ? MatrixTriangle.Upper : MatrixTriangle.Lower);
        tb = TransposeOperation.Transpose;
      }

      CoreImplementations.LinearAlgebra.TriangularMultiplyInPlace(MatrixOperationSide.Right, uplo, tb, triangularMatrix.unitDiagonal, result.RowCount, result.ColumnCount,
        1, triangularMatrix.storage, result.Storage);

      return result;
    }
    #endregion

    #region Decompositions
    /// <summary>
    /// Computes the LU factorization of the matrix.
    /// </summary>
    /// <param name="overwriteMatrix">A value indicating whether the decomposition may overwrite
    /// the data stored in this instance.</param>
    /// <returns>The LU decomposition of the matrix.</returns>
    public override LUDecomposition GetLUDecomposition(bool overwriteMatrix)
    {
      int rowCount = this.RowCount, columnCount = this.ColumnCount;
      // No pivoting is needed, so both permutations are the identity of the matching size.
      Permutation P = new Permutation(rowCount);
      Permutation Q = new Permutation(columnCount);

      Vector d;
      Matrix L, U;
      // An upper triangular matrix is already its own U, with an identity L.
      if (this.IsUpperTriangular)
      {
        d = Vector.CreateConstant(Math.Min(rowCount, columnCount), 1.0);
        if (rowCount <= columnCount)
        {
          L = Matrix.CreateDiagonal(d);
          U = (overwriteMatrix ? this : this.Clone());
        }
        else
        {
          // For a tall upper matrix, L is a rectangular identity and U is the leading square
          // block.
          L = new DiagonalMatrix(rowCount, columnCount, d);
          U = this.GetSubmatrix(0, columnCount - 1, 0, columnCount - 1);
          if (!overwriteMatrix)
            U = U.Clone();
        }
      }
      else if (IsUnitDiagonal)
      {
        d = Vector.CreateConstant(Math.Min(rowCount, columnCount), 1.0);
        if (rowCount >= columnCount)
        {
          L = (overwriteMatrix ? this : this.Clone());
          U = Matrix.CreateDiagonal(d);
        }
        else
        {
          U = new DiagonalMatrix(rowCount, columnCount, d);
          L = this.GetSubmatrix(0, rowCount - 1, 0, rowCount - 1);
          if (!overwriteMatrix)
            L = L.Clone();
        }
      }
      else
      {
        // For a general lower matrix, L gets a unit diagonal by dividing each column by its
        // diagonal value, and U keeps the diagonal. For example, the column (2, 4, 6) becomes (1,
        // 2, 3), with 2 moved into U.
        TriangularMatrix luMatrix = this;
        if (!overwriteMatrix)
          luMatrix = (TriangularMatrix)this.Clone();

        // The diagonal is read before the unit flag is set; after that, GetDiagonal would return
        // ones.
        d = luMatrix.GetDiagonal();
        if (rowCount >= columnCount)
        {
          // This flag now hides the stored diagonal, which keeps its original values.
          luMatrix.unitDiagonal = MatrixDiagonal.UnitDiagonal;
          U = Matrix.CreateDiagonal(d);
        }
        else
        {
          U = new DiagonalMatrix(rowCount, columnCount, d);
          luMatrix = (TriangularMatrix)this.GetSubmatrix(0, columnCount - 1, 0, columnCount - 1);
        }

        int i = 0;
        for (; i < d.Length; i++)
        {
          double factor = d[i];
          // Division stops at the first zero pivot; a zero pivot then forces the pivoting dense
          // path below.
          if (factor == 0.0)
          {
            break;
          }
          if (i + 1 < rowCount)
            luMatrix.GetColumn(i, i + 1, rowCount - 1).MultiplyInPlace(1 / factor);
        }
        L = luMatrix;

        // A zero found only in the last position is accepted, because that column has nothing
        // below it to divide.
        if (i < d.Length - 1)
          return this.ToDenseMatrix().GetLUDecomposition(true);
      }

      return LUDecomposition.Create(this, overwriteMatrix, P, L, U, Q);
    }

    /// <summary>
    /// Computes the QR decomposition of the matrix.
    /// </summary>
    /// <param name="overwriteMatrix">A value indicating whether the decomposition may overwrite
    /// the data stored in this instance.</param>
    /// <returns>The QR decomposition of the matrix.</returns>
    public override QRDecomposition GetQRDecomposition(bool overwriteMatrix)
    {
      int rowCount = this.RowCount, columnCount = this.ColumnCount;
      // An upper matrix is its own R, with Q the identity; any other triangle falls back to a
      // dense QR.
      Matrix LU = this;
      Permutation P = new Permutation(columnCount);

      if (IsUpperTriangular)
      {
        if (!overwriteMatrix)
          LU = LU.Clone();

        return QRDecomposition.Create(this, overwriteMatrix, DiagonalMatrix.CreateIdentity(rowCount), LU, P);
      }
      else
        return this.ToDenseMatrix().GetQRDecomposition();
    }
    #endregion

    #region Linear equations
    /// <summary>
    /// Returns a value indicating whether this matrix is singular.
    /// </summary>
    /// <returns>True if the matrix is singular, false otherwise.</returns>
    public override bool IsSingular()
    {
      // Only square matrices are checked.
      if (this.RowCount != this.ColumnCount)
        throw Guard.MatrixMustBeSquare();

      if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal)
        return false;

      int offset = this.storage.Offset;
      for (int i = 0; i < this.RowCount; i++)
      {
        // Diagonal elements sit ld+1 apart in storage. For example, with ld = 5 they are at
        // offsets 0, 6, 12 from the start.
        if (this.storage.Values[offset] == 0.0)
          return true;
        offset += this.storage.LeadingDimension + 1;
      }
      return false;
    }

    /// <summary>
    /// Computes the determinant of the matrix, using its LU factorization.
    /// </summary>
    /// <returns>The determinant of the matrix.</returns>
    /// <remarks>If the matrix is singular, the function returns 0.0. (This includes 
    /// the situation of the matrix having more columns than rows.)</remarks>
    public override double GetDeterminant()
    {
      // The determinant of a triangular matrix is the product of its diagonal; for example,
      // diagonal (2, 3, 4) gives 24. Only square matrices are accepted.
      if (this.RowCount != this.ColumnCount)
        throw Guard.MatrixMustBeSquare();
      // An implied unit diagonal gives 1.0 without reading storage.
      if (this.unitDiagonal == MatrixDiagonal.UnitDiagonal)
        return 1.0;

      int offset = this.storage.Offset;
      double result = this.storage.Values[this.storage.Offset];
      for (int i = 1; i < this.RowCount; i++)
      {
        offset += this.storage.LeadingDimension + 1;
        result *= this.storage.Values[offset];
      }
      return result;
    }

    /// <summary>
    /// Computes the inverse of the matrix.
    /// </summary>
    /// <param name="overwrite">A value indicating whether the operation is performed
    /// in place.</param>
    /// <returns>The inverse of the matrix.</returns>
    public override Matrix GetInverse(bool overwrite)
    {
      if (this.RowCount != this.ColumnCount)
        throw Guard.MatrixMustBeSquare();

      int info;
      // The copy carries the triangle, order and diagonal flags; overwrite decides whether the
      // storage is shared or copied.
      TriangularMatrix result = (TriangularMatrix)this.ShallowCopy();
      if (overwrite)
        result.storage = this.storage;
      else
        result.CloneData();
      // The kernel needs the triangle as stored, which is opposite to the logical one for
      // row-major data.
      MatrixTriangle uplo = ((ITriangleMatrix)result).Triangle;
      CoreImplementations.Decompositions.TriangularInvert(uplo, this.unitDiagonal, this.RowCount,
        result.storage, out info);
      if (info > 0)
        throw new MatrixSingularException();
      return result;
    }

    /// <summary>
    /// Estimates the condition number of the matrix.
    /// </summary>
    /// <returns>An estimate of the conditions number of the matrix.</returns>
    /// <remarks>A singular matrix will have a condition number of Infinity.</remarks>
    public override double EstimateConditionNumber()
    {
      if (this.RowCount != this.ColumnCount)
        throw Guard.MatrixMustBeSquare();

      int info;
      double rcond;
      // Condition number is determined with 1-norm.
      CoreImplementations.Decompositions.TriangularEstimateCondition(MatrixNorm.OneNorm,
        ((ITriangleMatrix)this).Triangle, this.unitDiagonal,
        this.RowCount, this.storage, out rcond, out info);
      // A singular matrix gives rcond = 0, so the result is positive infinity, as the remarks
      // promise.
      return 1 / rcond;
    }

    #endregion
    #endregion

    #region Miscellaneous
    /// <summary>
    /// Clones the matrix data array.
    /// </summary>
    public override void CloneData()
    {
      // Cloning without an order always leaves the data column-major.
      this.CloneData(MatrixElementOrder.ColumnMajor);
    }

    /// <summary>
    /// Clones the matrix data array.
    /// </summary>
    /// <param name="elementOrder">The element order of the new data array to be created.</param>
    public void CloneData(MatrixElementOrder elementOrder)
    {
      // Row-major data is stored as the transpose, so its array is ColumnCount x RowCount.
      Array2D<double> newValues = (elementOrder == MatrixElementOrder.ColumnMajor) ?
        new Array2D<double>(RowCount, ColumnCount) : new Array2D<double>(ColumnCount, RowCount);

      // With the same order, only the triangle is copied; positions outside it stay zero in the
      // new array.
      if (this.elementOrder == elementOrder)
        CoreImplementations.LinearAlgebra.Copy(((ITriangleMatrix)this).Triangle,
          (elementOrder == MatrixElementOrder.ColumnMajor) ? this.RowCount : this.ColumnCount,
          (elementOrder == MatrixElementOrder.ColumnMajor) ? this.ColumnCount : this.RowCount, this.storage, newValues);
      else
      {
        // When the order changes, each stored column is written as a row of the new array (or each
        // row as a column), limited to its triangular length.
        if (this.elementOrder == MatrixElementOrder.ColumnMajor)
        {
          if (this.triangleMode == MatrixTriangle.Upper)
          {
            for (int j = 0; j < this.ColumnCount; j++)
              CoreImplementations.LinearAlgebra.Copy(j + 1, this.storage.Column(j),
                newValues.Row(j));
          }
          else
          {
            for (int j = 0; j < this.ColumnCount; j++)
              CoreImplementations.LinearAlgebra.Copy(this.RowCount - j, this.storage.ColumnFrom(j, j),
                newValues.RowFrom(j, j));
          }
        }
        else
        {
          if (this.triangleMode == MatrixTriangle.Upper)
          {
            for (int i = 0; i < this.RowCount; i++)
              CoreImplementations.LinearAlgebra.Copy(i + 1, this.storage.Row(i),
                newValues.Column(i));
          }
          else
          {
            for (int i = 0; i < this.RowCount; i++)
              CoreImplementations.LinearAlgebra.Copy(this.RowCount - i, this.storage.RowFrom(i, i),
                newValues.ColumnFrom(i, i));
          }
        }
      }
      // Storage and order are swapped together, so GetValue's index swap stays consistent with the
      // array.
      this.storage = newValues;
      this.elementOrder = elementOrder;
    }

    /// <summary>
    /// Sets the serialization info with information about the array.
    /// </summary>
    /// <exception cref="ArgumentNullException"><paramref>info</paramref> is null.</exception>
    [SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (object.ReferenceEquals(info, null))
        throw new ArgumentNullException("info");

      base.GetObjectData(info, context);

      // ToArray supplies the values; the reading constructor expects them column-major with
      // leading dimension RowCount.
      double[] values = this.ToArray();

      info.AddValue("uplo", (int)triangleMode);
      info.AddValue("diag", (int)unitDiagonal);
      info.AddValue("values", values, values.GetType());
    }
    #endregion

    #region Hidden members
    internal Array2D<double> Storage
    {
      get { return this.storage; }
    }

    double[] IDoubleStorage.StorageArray
    {
      get { return this.storage.Values; }
    }

    int IDoubleStorage.StorageOffset
    {
      get { return this.storage.Offset; }
    }

    int IDoubleStorage.StorageIncrement
    {
      get { return this.storage.LeadingDimension; }
    }

    /// <summary>
    /// This reports the triangle as laid out in storage, which is what the storage-level kernels
    /// need.
    /// </summary>
    MatrixTriangle ITriangleMatrix.Triangle
    {
      get
      {
        if (this.elementOrder == MatrixElementOrder.ColumnMajor)
          return this.triangleMode;
        else
          return (this.triangleMode == MatrixTriangle.Lower ? MatrixTriangle.Upper : MatrixTriangle.Lower);
      }
    }

    /// <summary>
    /// The debugger shows this view instead of raw fields, exposing logical rows and columns rather
    /// than the possibly transposed storage.
    /// </summary>
    private class DebugView
    {
      private TriangularMatrix matrix;

      public DebugView(TriangularMatrix matrix)
      {
        this.matrix = matrix;
      }

      public RowCollection Rows
      {
        get { return this.matrix.Rows; }
      }

      public ColumnCollection Columns
      {
        get { return this.matrix.Columns; }
      }

      public bool IsUnitDiagonal
      {
        get { return this.matrix.IsUnitDiagonal; }
      }

      public bool IsUpper
      {
        get { return this.matrix.IsUpperTriangular; }
      }

      public bool IsLower
      {
        get { return this.matrix.IsLowerTriangular; }
      }

      public MatrixTriangle UpLo
      {
        get { return this.matrix.TriangleMode; }
      }
    }
    #endregion
  }
}
