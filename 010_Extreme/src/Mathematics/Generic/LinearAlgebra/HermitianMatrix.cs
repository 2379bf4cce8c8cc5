using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra {
  /// <summary>
  /// Represents a Hermitian matrix.
  /// </summary>
  /// <typeparam name="T">The type of the matrix values.</typeparam>
  [DebuggerDisplay("{RowCount}x{ColumnCount} {GetType().Name}")]
  [DebuggerTypeProxy(typeof(HermitianMatrix<>.DebugView))]
  [Serializable]
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  public sealed class HermitianMatrix<T> : Matrix<T>, ISerializable {
    #region Private fields

    /// <summary>
    /// Column-major two-dimensional view of the element array. Only the triangle named by
    /// triangleMode is read; the other triangle may hold anything, since GetValue rebuilds it by
    /// conjugation.
    /// </summary>
    Array2D<T> storage;

    /// <summary>
    /// Selects which triangle of storage holds the data. Every accessor, scaling loop and rank
    /// update branches on it, so it must match how the values were written.
    /// </summary>
    internal MatrixTriangle triangleMode;

    #endregion

    #region Constructors

    /// <summary>
    /// Creates an Hermitian matrix with the specified dimension.
    /// </summary>
    /// <param name="dimension">The number of rows and columns of the matrix.</param>
    [Obsolete("Use the corresponding Matrix<T>.CreateHermitian() method instead.")]
    public HermitianMatrix(int dimension)
      : base(dimension, dimension, ArrayAttributes.Default | ArrayAttributes.Hermitian) {
      // The full square array is allocated even though only one triangle is used. That keeps
      // storage column-major with a leading dimension equal to the dimension, as the triangle
      // routines expect.
      storage = new Array2D<T>(dimension, dimension);
    }

    /// <summary>
    /// Creates an Hermitian matrix from the specified components.
    /// </summary>
    /// <param name="dimension">The number of rows and columns of the matrix.</param>
    /// <param name="values">The values of the matrix.</param>
    /// <param name="triangleMode">Value used to signify whether the upper or lower triangle is used to store the data.</param>
    [Obsolete("Use the corresponding Matrix<T>.CreateHermitian() method instead.")]
    public HermitianMatrix(int dimension, T[] values, MatrixTriangle triangleMode)
      : this(dimension, values, triangleMode, true) {
    }

    /// <summary>
    /// Creates an Hermitian matrix from the specified components.
    /// </summary>
    /// <param name="dimension">The number of rows and columns of the matrix.</param>
    /// <param name="values">The values of the matrix.</param>
    /// <param name="triangleMode">Value used to signify whether the upper or lower triangle is used to store the data.</param>
    /// <param name="reuseComponentArray">If true, <paramref name="values"/> is reused as the component array rather than copied.</param>
    [Obsolete("Use the corresponding Matrix<T>.CreateHermitian() method instead.")]
    public HermitianMatrix(int dimension, T[] values, MatrixTriangle triangleMode, bool reuseComponentArray)
      : base(dimension, dimension,
             ArrayAttributes.Default | ArrayAttributes.Hermitian) {
      // The values are viewed column-major from offset 0 with leading dimension RowCount. The
      // array therefore needs at least dimension * dimension elements, or reads run past its end.
      storage = new Array2D<T>(values, 0, RowCount);
      this.triangleMode = triangleMode;
      if (!reuseComponentArray) {
        // CloneData copies only the active triangle into a fresh array. The other triangle of the
        // copy is left at default values rather than taken from the caller's array.
        CloneData();
      }
    }

    /// <summary>
    /// Internal view constructor for a square block inside a larger array. For example, with offset
    /// 7 and leading dimension 10, element (i, j) sits at index 7 + i + 10 * j.
    /// </summary>
    internal HermitianMatrix(
      int dimension, T[] values, MatrixTriangle triangleMode, int offset, int leadingDimension, bool reuseComponentArray)
      : base(dimension, dimension,
             ArrayAttributes.Default | ArrayAttributes.Hermitian) {
      // Unlike the public constructors, the leading dimension here can exceed the dimension, so
      // the matrix can alias a submatrix of another array.
      storage = new Array2D<T>(values, offset, leadingDimension);
      this.triangleMode = triangleMode;
      if (!reuseComponentArray) {
        CloneData();
      }
    }

    // Serialization constructor
    HermitianMatrix(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      // Reads "uplo" before "values". Both keys must match those written in GetObjectData.
      triangleMode = (MatrixTriangle)info.GetInt32("uplo");
      // The serialized values come from ToArray and cover the full square matrix. Either triangle
      // is therefore valid here, whatever the restored mode.
      T[] values = (T[])info.GetValue("values", typeof(T[]));
      // Leading dimension RowCount assumes the deserialized array is dense column-major with no
      // padding.
      storage = new Array2D<T>(values, 0, RowCount);
    }
    #endregion

    /// <summary>
    /// Extracts the lower triangular part of the hermitian matrix and returns it as a 
    /// triangular matrix.
    /// </summary>
    /// <returns>The triangular matrix.</returns>
    /// <remarks>The returned triangular matrix shares its storage with the current matrix, 
    /// so changing values in one matrix affects the other.</remarks>
    public TriangularMatrix<T> ExtractLowerTriangle() {
      // Defaults to a general diagonal, so the stored diagonal values are used as they stand.
      return ExtractLowerTriangle(MatrixDiagonal.NonUnitDiagonal);
    }

    /// <summary>
    /// Extracts the lower triangular part of the hermitian matrix and returns it as a 
    /// triangular matrix.
    /// </summary>
    /// <returns>The triangular matrix.</returns>
    /// <param name="unitDiagonal">Value indicating whether the diagonal is unit or not.</param>
    /// <remarks>The returned triangular matrix shares its storage with the current matrix, 
    /// so changing values in one matrix affects the other.</remarks>
    public TriangularMatrix<T> ExtractLowerTriangle(MatrixDiagonal unitDiagonal) {
      // The element order tells the triangular matrix whether to read the shared array directly or
      // transposed. If the lower triangle is stored, it is read column-major. If the upper
      // triangle is stored, reading it row-major yields the lower triangle, as the transpose of
      // the upper part.
      return new TriangularMatrix<T>(
        MatrixTriangle.Lower, RowCount, ColumnCount, Storage.Values,
        Storage.Offset, Storage.LeadingDimension,
        unitDiagonal, triangleMode == Mathematics.MatrixTriangle.Lower ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor,
        true);
    }

    /// <summary>
    /// Extracts the upper triangular part of the hermitian matrix and returns it as a 
    /// triangular matrix.
    /// </summary>
    /// <returns>The triangular matrix.</returns>
    /// <remarks>The returned triangular matrix shares its storage with the current matrix, 
    /// so changing values in one matrix affects the other.</remarks>
    public TriangularMatrix<T> ExtractUpperTriangle() {
      // Defaults to a general diagonal, mirroring ExtractLowerTriangle.
      return ExtractUpperTriangle(MatrixDiagonal.NonUnitDiagonal);
    }

    /// <summary>
    /// Extracts the upper triangular part of the hermitian matrix and returns it as a 
    /// triangular matrix.
    /// </summary>
    /// <returns>The triangular matrix.</returns>
    /// <param name="unitDiagonal">Value indicating whether the diagonal is unit or not.</param>
    /// <remarks>The returned triangular matrix shares its storage with the current matrix, 
    /// so changing values in one matrix affects the other.</remarks>
    public TriangularMatrix<T> ExtractUpperTriangle(MatrixDiagonal unitDiagonal) {
      // Mirror of ExtractLowerTriangle. Column-major when the stored triangle is the upper one,
      // otherwise row-major so the stored lower triangle is read as an upper triangle.
      return new TriangularMatrix<T>(
        MatrixTriangle.Upper, RowCount, ColumnCount, Storage.Values,
        Storage.Offset, Storage.LeadingDimension,
        unitDiagonal, triangleMode == Mathematics.MatrixTriangle.Upper ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor,
        true);
    }

    /// <summary>
    /// Constructs a new Hermitian matrix with the same dimensions as the specified
    /// matrix. Only the values from the specified triangular part of the matrix are copied.
    /// </summary>
    /// <param name="matrix">The matrix to extract values from.</param>
    /// <param name="triangleMode">Value used to signify whether the upper or lower triangle is used to store the data.</param>
    /// <param name="reuseComponentArray">If true, the matrix is reused as the 
    /// component array when possible.</param>
    /// <returns>The Hermitian matrix.</returns>
    /// <remarks>If <paramref name="matrix"/> is a dense matrix, no actual extraction is
    /// performed &mdash; the actual component array of the matrix is reused as the
    /// component array of the Hermitian matrix. The returned matrix is invalid if not all diagonal elements
    /// are real (to save time, this is only checked when the diagonal elements are not copied).
    /// </remarks>
    public static HermitianMatrix<T> Extract(
      DenseMatrix<T> matrix, MatrixTriangle triangleMode, bool reuseComponentArray
      ) {
      // Uses the row count as the dimension from the top-left corner. The column check inside
      // still rejects matrices with fewer columns than rows.
      return Extract(matrix, matrix.RowCount, 0, 0, triangleMode, reuseComponentArray);
    }

    /// <summary>
    /// Constructs a new Hermitian matrix from the specified column-major matrix, starting at
    /// the specified indices.
    /// </summary>
    /// <param name="matrix">The matrix to extract values from.</param>
    /// <param name="dimension">The number of rows and columns of the matrix.</param>
    /// <param name="startRow">The index of the first row of the matrix.</param>
    /// <param name="startColumn">The index of the first column in the submatrix.</param>
    /// <param name="triangleMode">Value used to signify whether the upper or lower triangle is used to store the data.</param>
    /// <param name="reuseComponentArray">If true, the matrix is reused as the 
    /// component array when possible.</param>
    /// <returns>The Hermitian matrix.</returns>
    /// <remarks>If <paramref name="matrix"/> is a dense matrix, no actual extraction is
    /// performed &mdash; the actual component array of the matrix is reused as the
    /// component array of the Hermitian matrix. The returned matrix is invalid if not all diagonal elements
    /// are real (to save time, this is only checked when the diagonal elements are not copied).
    /// </remarks>
    public static HermitianMatrix<T> Extract(
      DenseMatrix<T> matrix, int dimension, int startRow, int startColumn, MatrixTriangle triangleMode,
      bool reuseComponentArray
      ) {
      // An empty dimension passes the dimension check, but the start checks still need row 0 and
      // column 0 to exist. A 0x0 source therefore throws rather than returning an empty matrix.
      if (matrix is null)
        throw new ArgumentNullException("matrix");
      if (dimension < 0)
        throw new ArgumentOutOfRangeException("dimension");
      if (startRow < 0 || startRow >= matrix.RowCount)
        throw new ArgumentOutOfRangeException("startRow");
      if (startColumn < 0 || startColumn >= matrix.ColumnCount)
        throw new ArgumentOutOfRangeException("startColumn");
      // The block must fit entirely inside the source. For example, a 5x5 source with start 2
      // allows a dimension of at most 3.
      if (startRow + dimension > matrix.RowCount)
        throw new ArgumentException(ExceptionMessages.GetString("dimensionMismatchNotEnoughRows"));
      if (startColumn + dimension > matrix.ColumnCount)
        throw new ArgumentException(ExceptionMessages.GetString("dimensionMismatchNotEnoughColumns"));

      // When the array is shared, the diagonal cannot be forced to be real without changing the
      // caller's matrix, so a non-real diagonal is rejected. The loop reads the diagonal of the
      // block that starts at startRow and startColumn.
      if (reuseComponentArray) {
        for (int i = 0; i < dimension; i++) {
          if (!Operations<T>.EqualTo(matrix[startRow + i, startColumn + i], Operations<T>.Conjugate(matrix[startRow + i, startColumn + i]))) {
            throw new InvalidOperationException("All diagonal elements must be real.");
          }
        }
      }

      HermitianMatrix<T> m;

      // Column-major: element (startRow, startColumn) sits at offset + startRow + ld *
      // startColumn, and the requested triangle is used unchanged.
      if (matrix.ElementOrder == MatrixElementOrder.ColumnMajor) {
        m = new HermitianMatrix<T>(
          dimension, matrix.Storage.Values, triangleMode,
          matrix.Storage.Offset + startRow + matrix.Storage.LeadingDimension * startColumn,
          matrix.Storage.LeadingDimension,
          true);
      }
      else {
        // A row-major array seen as column-major is the transpose. The lower triangle of the
        // source is then the upper triangle of the view, so the mode is flipped.
        var mode = triangleMode == MatrixTriangle.Lower ?
          MatrixTriangle.Upper :
          MatrixTriangle.Lower;
        // Row-major offset of (startRow, startColumn) is offset + startRow * ld + startColumn.
        m = new HermitianMatrix<T>(
          dimension, matrix.Storage.Values, mode,
          matrix.Storage.Offset + startRow * matrix.Storage.LeadingDimension + startColumn,
          matrix.Storage.LeadingDimension, true);
      }

      // Copying first keeps the diagonal fix below from writing into the source matrix.
      if (!reuseComponentArray) {
        m.CloneData();
        for (int i = 0; i < dimension; i++) {
          // Replaces each diagonal element by half of itself plus its conjugate, which keeps its
          // real part. For example, 3 + 2i becomes (3 + 2i + 3 - 2i) / 2 = 3. Scaling by a power
          // of two with exponent -1 halves the value exactly.
          m[i, i] = Operations<T>.ScaleByPowerOfTwo(Operations<T>.Add(m[i, i], Operations<T>.Conjugate(m[i, i])), -1);
        }
      }

      return m;
    }

    /// <summary>
    /// Constructs a new Hermitian matrix from the specified matrix, starting at
    /// the specified indices.
    /// </summary>
    /// <param name="matrix">The matrix to extract values from.</param>
    /// <param name="dimension">The number of rows and columns of the matrix.</param>
    /// <param name="startRow">The index of the first row of the matrix.</param>
    /// <param name="startColumn">The index of the first column in the submatrix.</param>
    /// <param name="triangleMode">Value used to signify whether the upper or lower triangle is used to store the data.</param>
    /// <returns>The Hermitian matrix.</returns>
    public static HermitianMatrix<T> Extract(
      Matrix<T> matrix, int dimension, int startRow, int startColumn,
      MatrixTriangle triangleMode
      ) {
      // Same argument rules as the dense overload. This one always copies, so it works for any
      // matrix type.
      if (matrix is null)
        throw new ArgumentNullException("matrix");
      if (dimension < 0)
        throw new ArgumentOutOfRangeException("dimension");
      if (startRow < 0 || startRow >= matrix.RowCount)
        throw new ArgumentOutOfRangeException("startRow");
      if (startColumn < 0 || startColumn >= matrix.ColumnCount)
        throw new ArgumentOutOfRangeException("startColumn");
      if (startRow + dimension > matrix.RowCount)
        throw new ArgumentException(ExceptionMessages.GetString("dimensionMismatchNotEnoughRows"));
      if (startColumn + dimension > matrix.ColumnCount)
        throw new ArgumentException(ExceptionMessages.GetString("dimensionMismatchNotEnoughColumns"));

      // A fresh dimension * dimension array, so the result never aliases the source.
      HermitianMatrix<T> temp = Matrix<T>.CreateHermitian(dimension, new T[dimension * dimension], triangleMode);
      // Upper mode: source row startRow + i, from the diagonal to the end of the block, becomes
      // storage column i from row i down. That fills the stored triangle of temp through GetColumn
      // on a Hermitian matrix.
      if (triangleMode == MatrixTriangle.Upper) {
        for (int i = 0; i < dimension; i++) {
          matrix.GetRow(startRow + i, startColumn + i, startColumn + dimension - 1)
            .CopyTo(temp.GetColumn(i, i, dimension - 1));
        }
      }
      else {
        // Lower mode: source column startColumn + i, from the diagonal down, goes to temp column i
        // from row i down.
        for (int i = 0; i < dimension; i++) {
          matrix.GetColumn(startColumn + i, startRow + i, startRow + dimension - 1)
            .CopyTo(temp.GetColumn(i, i, dimension - 1));
        }
      }
      for (int i = 0; i < dimension; i++) {
        // Forces a real diagonal by keeping only the real part, as in the dense overload.
        temp[i, i] = Operations<T>.ScaleByPowerOfTwo(Operations<T>.Add(temp[i, i], Operations<T>.Conjugate(temp[i, i])), -1);
      }

      return temp;
    }

    /// <summary>
    /// Constructs the Hermitian matrix that results from the product
    /// <c><em>M</em> * <em>M</em> <sup><em>H</em></sup></c>, where
    /// M is the specified matrix.
    /// </summary>
    /// <param name="matrix">The matrix to multiply.</param>
    /// <returns>The matrix product.</returns>
    public static HermitianMatrix<T> FromOuterProduct(Matrix<T> matrix) {
      // Left side is the default here, although the summary describes M * M^H.
      return FromOuterProduct(matrix, MatrixOperationSide.Left);
    }

    /// <summary>
    /// Constructs the Hermitian matrix that results from the product
    /// <c><em>M</em> * <em>M</em> <sup><em>H</em></sup></c> or
    /// <c><em>M</em><sup><em>H</em></sup> * <em>M</em></c>,
    /// depending on the specified enumeration value.
    /// </summary>
    /// <param name="matrix">The matrix to multiply.</param>
    /// <param name="side">Value indicating whether to multiply <paramref name="matrix"/>
    /// on the left or the right side.</param>
    /// <returns>The matrix product.</returns>
    /// <remarks>Note that "conjugate transpose" is used rather than "transpose".</remarks>
    public static HermitianMatrix<T> FromOuterProduct(Matrix<T> matrix, MatrixOperationSide side) {
      if (matrix is null)
        throw new ArgumentNullException("matrix");

      // With the Left side the result is ColumnCount square, as in M^H * M. With the Right side it
      // is RowCount square, as in M * M^H. innerDimension is the summed-over length.
      int dimension, innerDimension;
      if (side == MatrixOperationSide.Left) {
        dimension = matrix.ColumnCount;
        innerDimension = matrix.RowCount;
      }
      else {
        dimension = matrix.RowCount;
        innerDimension = matrix.ColumnCount;
      }
      // New Hermitian matrices use the default triangle mode. The rank update below writes into
      // whichever mode that is.
      var result = Matrix<T>.CreateHermitian(dimension);

      // We need special code if it's a dense matrix.            
      if (matrix is DenseMatrix<T> denseMatrix) {
        // The kernel needs column-major storage, so a row-major matrix is converted here.
        Array2D<T> columnMajorStorage = denseMatrix.GetColumnMajorStorage();
        if (side == MatrixOperationSide.Left) {
          // Masks conjugate-transpose with the transpose operations allowed for T. For real types
          // this presumably reduces to a plain transpose.
          var operation = TransposeOperation.ConjugateTranspose & Operations<T>.AllowedRightTransposeOperations;
          // Beta is zero, so the freshly created result is overwritten, not accumulated into.
          CoreImplementations<T>.LinearAlgebra.HermitianRankUpdate(
            result.triangleMode, operation, dimension, innerDimension, Operations<T>.One, columnMajorStorage, Operations<T>.Zero, result.Storage);
        }
        else {
          CoreImplementations<T>.LinearAlgebra.HermitianRankUpdate(
            result.triangleMode, TransposeOperation.None, dimension, innerDimension, Operations<T>.One, columnMajorStorage, Operations<T>.Zero, result.Storage);
        }
      }

      // We have to use a more general approach in certain cases.
      else {
        // i follows the column or row index of the enumeration, so it must be incremented once per
        // element of the foreach.
        int i = 0;

        if (side == MatrixOperationSide.Left) {
          foreach (var column in matrix.Columns) {
            // The diagonal of M^H * M is the squared norm of each column, which is real.
            result[i, i] = column.NormSquared();
            for (int j = i + 1; j < dimension; j++) {
              // Only j greater than i is set. The indexer writes through to the stored triangle,
              // so the lower half does not need filling.
              result[i, j] = column.ConjugateDotProduct(matrix.GetColumn(j));
            }
            i++;
          }
        }
        else {
          // Right side: entry (i, j) of M * M^H is the dot product of rows i and j.
          foreach (Vector<T> row in matrix.Rows) {
            result[i, i] = row.NormSquared();
            for (int j = i + 1; j < dimension; j++) {
              // Argument order is reversed from the Left branch, so the conjugation falls on row i
              // instead of row j.
              result[i, j] = matrix.GetRow(j).ConjugateDotProduct(row);
            }
            i++;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Computes a matrix product <c><em>M</em> <em>X</em> <em>M</em><sup>H</sup></c> or
    /// <c><em>M</em><sup>H</sup> <em>X</em> <em>M</em></c>, where <em>X</em> is the 
    /// specified middle matrix and <em>M</em> is the specified matrix.
    /// </summary>
    /// <param name="matrix">The matrix to multiply.</param>
    /// <param name="middleMatrix">The middle factor of the matrix product.</param>
    /// <param name="side">Value indicating whether to multiply <paramref name="matrix"/>
    /// on the left or the right side.</param>
    /// <returns>The matrix product.</returns>
    public static HermitianMatrix<T> FromOuterProduct(Matrix<T> matrix, Matrix<T> middleMatrix, MatrixOperationSide side) {
      // middleMatrix is not checked for null. On the dense path it is never read.
      if (matrix is null)
        throw new ArgumentNullException("matrix");

      int dimension, innerDimension;
      if (side == MatrixOperationSide.Left) {
        dimension = matrix.ColumnCount;
        innerDimension = matrix.RowCount;
      }
      else {
        dimension = matrix.RowCount;
        innerDimension = matrix.ColumnCount;
      }
      var result = Matrix<T>.CreateHermitian(dimension);

      // We need special code if it's a dense matrix.
      if (middleMatrix is null && matrix is DenseMatrix<T> denseMatrix) {
        // A row-major array read column-major is the transpose, so swapping the side gives the
        // same product on the untransposed data.
        if (denseMatrix.ElementOrder == MatrixElementOrder.RowMajor)
          side = side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left;
        if (side == MatrixOperationSide.Left) {
          // On the dense path the middle matrix is not used, so this computes the product without
          // X.
          CoreImplementations<T>.LinearAlgebra.HermitianRankUpdate(
            result.triangleMode, TransposeOperation.Transpose, dimension, innerDimension, Operations<T>.One, denseMatrix.Storage, Operations<T>.Zero, result.Storage);
        }
        else {
          // Beta is zero, so the result is overwritten.
          CoreImplementations<T>.LinearAlgebra.HermitianRankUpdate(
            result.triangleMode, TransposeOperation.None, dimension, innerDimension, Operations<T>.One, denseMatrix.Storage, Operations<T>.Zero, result.Storage);
        }
      }

      // We have to use a more general approach if it isn't a dense matrix or there is a middle matrix
      else {
        int i = 0;
        // Scratch vectors are reused across iterations to avoid repeated allocation. temp has
        // innerDimension elements and temp2 has dimension elements.
        var temp = Vector<T>.Create(innerDimension);
        var temp2 = Vector<T>.Create(dimension);

        if (side == MatrixOperationSide.Left) {
          foreach (var column in matrix.Columns) {
            // temp holds X times the current column.
            LinearOperator<T>.MultiplyInto(middleMatrix, column, temp);
            // temp2 holds column i of M^H X M.
            LinearOperator<T>.MultiplyInto(matrix, TransposeOperation.ConjugateTranspose, temp, temp2);
            for (int k = i; k < dimension; k++) {
              result[k, i] = temp2[k];
            }
            i++;
          }
        }
        else {
          foreach (Vector<T> row in matrix.Rows) {
            // temp2 holds row i of M X M^H, computed as the conjugate of M times X^T times the row.
            LinearOperator<T>.MultiplyInto(middleMatrix, TransposeOperation.Transpose, row, temp);
            LinearOperator<T>.MultiplyInto(matrix, TransposeOperation.Conjugate, temp, temp2);
            for (int k = i; k < dimension; k++) {
              result[i, k] = temp2[k];
            }
            i++;
          }
        }
      }

      return result;
    }

    #region Public properties
    /// <summary>
    /// Gets the value used to signify whether the upper or lower triangle is used to store the data.
    /// </summary>
    public MatrixTriangle TriangleMode {
      // Returns the stored triangle mode. It is fixed at construction, except that Extract flips
      // it for row-major sources.
      get { return triangleMode; }
    }

    /// <summary>
    /// Gets a value indicating the order of elements in the underlying data storage.
    /// </summary>
    /// <value>One of the <see cref="MatrixElementOrder"/> values.</value>
    public override MatrixElementOrder ElementOrder {
      // Always column-major. Row-major sources are handled by flipping triangleMode in Extract, so
      // storage is never treated as row-major.
      get { return MatrixElementOrder.ColumnMajor; }
    }
    #endregion // Public properties

    #region Public methods
    /// <summary>
    /// Determines whether the matrix element can be changed.
    /// </summary>
    /// <param name="row">The row index of the element.</param>
    /// <param name="column">The column index of the element.</param>
    /// <returns>True if the matrix element can be changed; false otherwise.</returns>
    public override bool IsElementWritable(int row, int column) {
      // Every element is writable. Writes to the unstored triangle go to the mirrored stored
      // element, as handled by SetValue.
      return true;
    }

    /// <summary>
    /// Gets a value indicating whether the matrix is sparse.
    /// </summary>
    public override bool IsSparse {
      get { return false; }
    }
    #endregion // Public methods

    /// <summary>
    /// Column-major index: offset + row + column * leadingDimension. For example, with offset 0 and
    /// ld 4, (2, 3) maps to 14.
    /// </summary>
    int GetStorageIndex(int row, int column) {
      return storage.Offset + row + column * storage.LeadingDimension;
    }

    #region Element access

    /// <summary>
    /// Returns the value of the element at the specified row and column.
    /// </summary>
    /// <param name="row">The row index of the matrix element.</param>
    /// <param name="column">The row index of the matrix element.</param>
    /// <returns>The value of the specified element.</returns>
    public override T GetValue(int row, int column) {
      // Elements outside the stored triangle are read from the mirrored position and conjugated,
      // which keeps A[i, j] equal to the conjugate of A[j, i].
      if (row > column) {
        if (triangleMode == MatrixTriangle.Upper) {
          return Operations<T>.Conjugate(storage[column, row]);
        }
        else {
          return storage[row, column];
        }
      }
      else if (row < column) {
        if (triangleMode == MatrixTriangle.Upper) {
          return storage[row, column];
        }
        else {
          return Operations<T>.Conjugate(storage[column, row]);
        }
      }
      else {
        // The diagonal is returned as stored. Realness is not enforced here.
        return storage[row, column];
      }
    }

    /// <summary>
    /// Sets the value of the element at the specified index.
    /// </summary>
    /// <param name="value">The value to be assigned.</param>
    /// <param name="row">The row index of the matrix element.</param>
    /// <param name="column">The row index of the matrix element.</param>
    public override void SetValue(T value, int row, int column) {
      // Writes outside the stored triangle go to the mirrored position without conjugation. For
      // complex T, setting (i, j) off the stored side stores the value as it is, so reading it
      // back through GetValue gives its conjugate.
      if (triangleMode == MatrixTriangle.Upper) {
        if (row < column) {
          storage[row, column] = value;
        }
        else {
          storage[column, row] = value;
        }
      }
      else {
        if (row < column) {
          storage[column, row] = value;
        }
        else {
          storage[row, column] = value;
        }

      }
    }

    /// <summary>
    /// Swaps two rows and the corresponding columns of the Hermitian matrix.
    /// </summary>
    /// <param name="index1">The index of the first row to be swapped.</param>
    /// <param name="index2">The index of the second row to be swapped.</param>
    public void SwapRowsAndColumns(int index1, int index2) {
      // Both indices must lie in the range [0, RowCount).
      if (index1 < 0 || index1 >= RowCount)
        throw new ArgumentOutOfRangeException("index1");
      if (index2 < 0 || index2 >= RowCount)
        throw new ArgumentOutOfRangeException("index2");

      // Swapping an index with itself is a no-op. Returning early also keeps the swap lengths
      // below from going negative.
      if (index1 == index2)
        return;

      // Orders the pair so that index1 < index2, which the three segment swaps depend on.
      if (index2 < index1) {
        int temp = index1;
        index1 = index2;
        index2 = temp;
      }

      // Swap the diagonal elements
      int mi = storage.GetIndex(index1, index1);
      // Diagonal entries swap directly. They have no mirrored copy, so no conjugation is needed.
      int mj = storage.GetIndex(index2, index2);
      T aValue = storage.Values[mi];
      storage.Values[mi] = storage.Values[mj];
      storage.Values[mj] = aValue;

      // For an upper triangle, swap in three parts. First, rows 0 to index1-1 of columns index1
      // and index2.
      if (TriangleMode == MatrixTriangle.Upper) {
        CoreImplementations<T>.LinearAlgebra.Swap(index1, storage.Column(index1), storage.Column(index2));
        // Second, the middle band: row index1 from column index1 + 1 to index2 - 1 swaps with
        // column index2 over the same rows. Those elements move across the diagonal of the swapped
        // pair, so they are conjugated, as is element (index1, index2).
        CoreImplementations<T>.LinearAlgebra.Swap(index2 - index1 - 1, storage.RowFrom(index1, index1 + 1), storage.ColumnFrom(index1 + 1, index2));
        for (int k = index1 + 1; k < index2; k++) {
          storage[index1, k] = Operations<T>.Conjugate(storage[index1, k]);
          storage[k, index2] = Operations<T>.Conjugate(storage[k, index2]);
        }
        storage[index1, index2] = Operations<T>.Conjugate(storage[index1, index2]);
        // Third, the tails of rows index1 and index2 to the right of column index2. For example,
        // with n = 6 and indices 1 and 3, that is 6 - 4 = 2 elements each.
        CoreImplementations<T>.LinearAlgebra.Swap(ColumnCount - (index2 + 1), storage.RowFrom(index1, index2 + 1), storage.RowFrom(index2, index2 + 1));
      }
      else {
        // Lower triangle: the same three segments mirrored, with rows and columns exchanged.
        CoreImplementations<T>.LinearAlgebra.Swap(index1, storage.Row(index1), storage.Row(index2));
        CoreImplementations<T>.LinearAlgebra.Swap(index2 - index1 - 1, storage.ColumnFrom(index1 + 1, index1), storage.RowFrom(index2, index1 + 1));
        for (int k = index1 + 1; k < index2; k++) {
          storage[k, index1] = Operations<T>.Conjugate(storage[k, index1]);
          storage[index2, k] = Operations<T>.Conjugate(storage[index2, k]);
        }
        storage[index2, index1] = Operations<T>.Conjugate(storage[index2, index1]);
        CoreImplementations<T>.LinearAlgebra.Swap(ColumnCount - (index2 + 1), storage.ColumnFrom(index2 + 1, index1), storage.ColumnFrom(index2 + 1, index2));
      }
    }

    /// <summary>
    /// Gets a rectangular portion of the current matrix.
    /// </summary>
    /// <param name="startRow">The row of the first element of the submatrix.</param>
    /// <param name="endRow">The row of the last element of the submatrix.</param>
    /// <param name="startColumn">The column of the first element of the submatrix.</param>
    /// <param name="endColumn">The column of the last element of the submatrix.</param>
    /// <param name="rowStride">The number of rows between rows of the submatrix.</param>
    /// <param name="columnStride">The number of columns between columns of the submatrix.</param>
    /// <param name="transposeOperation">A <see cref="TransposeOperation"/> value indicating which operation to perform.</param>
    /// <returns>A matrix, possibly a different type than the current matrix.</returns>
    public override Matrix<T> GetSubmatrix(
      int startRow, int endRow, int rowStride, int startColumn, int endColumn, int columnStride,
      TransposeOperation transposeOperation
      ) {
      // Only a contiguous square block on the diagonal is itself Hermitian. Any other request
      // falls back to the general base class submatrix.
      if (startRow != startColumn ||
          endRow != endColumn ||
          rowStride != 1 || columnStride != 1 ||
          startRow > endRow) {
        return base.GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn, columnStride, transposeOperation);
      }

      if (startRow < 0 || startRow >= RowCount)
        throw new ArgumentOutOfRangeException("startRow");
      if (endRow < 0 || endRow >= RowCount)
        throw new ArgumentOutOfRangeException("endRow");

      // Inclusive range, so startRow 2 with endRow 4 gives a dimension of 3.
      int dimension = 1 + endRow - startRow;

      // The result shares storage with this matrix. Writes through either matrix affect the other.
      return new HermitianMatrix<T>(
        dimension, storage.Values, triangleMode,
        storage.Offset + startRow * (1 + storage.LeadingDimension), storage.LeadingDimension, true);
    }
    #endregion

    #region Vectors and Matrices
    /// <summary>
    /// Extracts a vector from a matrix row.
    /// </summary>
    /// <param name="row">The row from which to extract the vector.</param>
    /// <param name="startColumn">The column of the first vector element in the matrix.</param>
    /// <param name="endColumn">The column of the last vector element in the matrix.</param>
    /// <param name="columnStride">The number of columns between two vector elements.</param>
    /// <param name="intent">Whether to copy values to a new memory area or not.</param>
    /// <returns>The specified vector.</returns>
    public override Vector<T> GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent) {
      // Simply delegates to the base class. The override leaves behavior unchanged.
      return base.GetRow(row, startColumn, endColumn, columnStride, intent);
    }

    /// <summary>
    /// Extracts a vector from a matrix column.
    /// </summary>
    /// <param name="column">The column from which to extract the vector.</param>
    /// <param name="startRow">The row of the first vector element in the matrix.</param>
    /// <param name="endRow">The row of the last vector element in the matrix.</param>
    /// <param name="rowStride">The number of rows between two vector elements.</param>
    /// <param name="intent">Whether to copy values to a new memory area or not.</param>
    /// <returns>The specified vector.</returns>
    public override Vector<T> GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent) {
      // Simply delegates to the base class. The override leaves behavior unchanged.
      return base.GetColumn(column, startRow, endRow, rowStride, intent);
    }

    /// <summary>
    /// Extracts the specified diagonal of the matrix.
    /// </summary>
    /// <param name="index">The diagonal index.</param>
    /// <param name="intent">Whether to copy values to a new memory area or not.</param>
    /// <returns>A dense vector containing the specified diagonal.</returns>
    public override Vector<T> GetDiagonal(int index, Intent intent) {
      // Valid indices lie strictly between -RowCount and ColumnCount.
      if (index <= -RowCount)
        throw new ArgumentOutOfRangeException("index");
      if (index >= ColumnCount)
        throw new ArgumentOutOfRangeException("index");

      // Diagonal k and diagonal -k are read from the same stored elements. The sign is normalized
      // to point into the stored triangle: positive for upper, negative for lower. A diagonal in
      // the unstored triangle is returned as conjugated values.
      bool conjugate = index != 0 && ((index < 0) == (triangleMode == MatrixTriangle.Upper));
      index = Math.Abs(index);
      if (triangleMode == MatrixTriangle.Lower) {
        index = -index;
      }

      DenseVector<T> dv;
      if (index > 0) {
        // Upper: diagonal k starts at column k, and the stride 1 + ld steps one row down and one
        // column right.
        dv = Vector<T>.Create(
          Math.Min(RowCount, ColumnCount - index), storage.Values,
          storage.Offset + index * storage.LeadingDimension, 1 + storage.LeadingDimension
          );
      }
      else {
        // Lower: diagonal -k starts at row k, which is offset + k in column-major order.
        dv = Vector<T>.Create(
          Math.Min(RowCount + index, ColumnCount), storage.Values,
          storage.Offset - index, 1 + storage.LeadingDimension
          );
      }
      if (conjugate) {
        dv = (DenseVector<T>)dv.Clone();
        for (int i = 0; i < dv.Length; i++) {
          dv[i] = Operations<T>.Conjugate(dv[i]);
        }
      }
      if (intent == Intent.Copy) {
        // Without a copy, the vector may alias the matrix storage.
        dv = (DenseVector<T>)dv.Clone();
      }
      return dv;
    }
    #endregion // Vectors and Matrices

    #region Numerical Properties

    /// <summary>
    /// Applies a function to all matrix elements.
    /// </summary>
    /// <param name="function">The function to apply.</param>
    /// <returns>A new matrix where the function has been applied to every element
    /// of the current matrix.</returns>
    /// <remarks>
    /// <para>Use this method to compute a matrix function such as the matrix exponential.</para>
    /// </remarks>
    public HermitianMatrix<T> ApplyMatrixFunction(Func<T, T> function) {
      if (function is null)
        throw new ArgumentNullException("function");

      // Spectral form: f(A) is the sum over i of f(d_i) v_i v_i^H. Each term is added as a scaled
      // outer product, so the Hermitian result uses only one triangle.
      var decomposition = GetEigenvalueDecomposition();
      Matrix<T> v = decomposition.Eigenvectors;
      Vector<T> d = decomposition.Eigenvalues;
      // Starts from zero. Eigenpairs whose f value is zero are skipped by the IsZero check in
      // AddOuterProduct.
      var temp = CreateHermitian(RowCount);
      for (int i = 0; i < RowCount; i++) {
        temp.AddOuterProduct(function(d[i]), v.GetColumn(i));
      }

      return temp;
    }

    #endregion

    #region Operations
    #region Copying

    /// <summary>
    /// Converts the component array or data source used by this matrix into
    /// a private copy that doesn't refer to other objects.
    /// </summary>
    public override void CloneData() {
      var newStorage = new Array2D<T>(RowCount, ColumnCount);
      // Only the active triangle is copied. This detaches the matrix from a shared or offset array
      // and compacts it so the leading dimension equals RowCount.
      CoreImplementations<T>.LinearAlgebra.Copy(triangleMode, RowCount, RowCount, storage, newStorage);
      storage = newStorage;
    }
    #endregion

    #region Arithmetic operations and functions

    #region Outer products

    /// <summary>
    /// Subtracts the specified vector's outer product from the current matrix.
    /// </summary>
    /// <param name="vector">The vector to compute the outer product.</param>
    /// <returns>The new matrix.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="vector"/> is null.</exception>
    /// <exception cref="DimensionMismatchException">The length of the vector
    /// is different from the row dimension of the matrix.</exception>
    public HermitianMatrix<T> SubtractOuterProduct(Vector<T> vector) {
      return AddOuterProduct(Operations<T>.MinusOne, vector);
    }

    /// <summary>
    /// Adds the specified vector's outer product to the current matrix.
    /// </summary>
    /// <param name="vector">The vector to compute the outer product.</param>
    /// <returns>The<c><em>A</em> <em>x</em> <em>x</em><sup>H</sup></c>, where
    /// <em>x</em> is the specified vector.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="vector"/> is null.</exception>
    /// <exception cref="DimensionMismatchException">The length of the vector
    /// is different from the row dimension of the matrix.</exception>
    public HermitianMatrix<T> AddOuterProduct(Vector<T> vector) {
      return AddOuterProduct(Operations<T>.One, vector);
    }

    /// <summary>
    /// Adds a matrix equal to the outer product of the specified vector multiplied by a factor to the current matrix.
    /// </summary>
    /// <param name="factor">A factor by which to multiply the resulting product matrix.</param>
    /// <param name="vector">The vector to compute the outer product.</param>
    /// <returns>The<c><em>b</em> <em>A</em> <em>x</em> <em>x</em><sup>H</sup></c>, where
    /// <em>b</em> is the <paramref name="factor"/> parameter and
    /// <em>x</em> is the specified vector.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="vector"/> is null.</exception>
    /// <exception cref="DimensionMismatchException">The length of the vector
    /// is different from the row dimension of the matrix.</exception>
    public HermitianMatrix<T> AddOuterProduct(T factor, Vector<T> vector) {
      if (vector is null)
        throw new ArgumentNullException("vector");
      if (vector.Length != RowCount)
        throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);

      // A zero factor leaves the matrix unchanged. The dimension checks above still run first.
      if (Operations<T>.IsZero(factor))
        return this;

      if (vector is DenseVector<T> denseVector) {
        CoreImplementations<T>.LinearAlgebra.HermitianRankUpdate(
          triangleMode, RowCount, factor, denseVector.Storage, storage
          );
      }
      else if (vector is BandVector<T> bandVector) {
        // A band vector is zero outside startIndex to endIndex - 1, so only the square block on
        // that range changes. For example, a band from 2 to 5 updates the 3x3 block at (2, 2).
        CoreImplementations<T>.LinearAlgebra.HermitianRankUpdate(
          triangleMode, bandVector.endIndex - bandVector.startIndex, factor, bandVector.Storage,
          storage.From(bandVector.startIndex, bandVector.startIndex));
      }
      else {
        var v = vector.ToDenseVector();
        if (triangleMode == MatrixTriangle.Upper) {
          // Upper fallback: temp walks row i of storage from the diagonal to the right, with
          // stride equal to the leading dimension.
          var temp = Vector<T>.Create(
            RowCount,
            storage.Values, storage.Offset, storage.LeadingDimension
            );
          for (int k = 0; k < v.Length; k++) {
            v[k] = Operations<T>.Conjugate(v[k]);
          }
          for (int i = 0; i < vector.Length; i++) {
            // Adds factor * x[i] times the conjugates of x[i..], held in v.
            temp.AddScaledInPlace(Operations<T>.Multiply(factor, vector[i]), v);
            // Moves temp to the next diagonal element, one row down and one column right, and
            // drops its last element.
            temp.Storage = new ArraySlice<T>(
              temp.Storage.Values,
              temp.Storage.Offset + 1 + temp.Storage.Stride, temp.Storage.Stride
              );
            --temp.Length;
            // Moves v forward one element so it stays aligned with the shrinking row.
            v.Storage = v.Storage.Increment();
            --v.Length;
          }
        }
        else {
          // Lower fallback: temp walks column i from the diagonal down, with stride 1.
          var temp = Vector<T>.Create(RowCount, storage.Values, storage.Offset, 1);
          for (int i = 0; i < vector.Length; i++) {
            temp.AddScaledInPlace(Operations<T>.Multiply(factor, Operations<T>.Conjugate(vector[i])), v);
            temp.Storage = new ArraySlice<T>(
              temp.Storage.Values,
              temp.Storage.Offset + 1 + storage.LeadingDimension, temp.Storage.Stride
              );
            --temp.Length;
            v.Storage = v.Storage.Increment();
            --v.Length;
          }
        }
      }

      return this;
    }

    /// <summary>
    /// Adds a matrix equal to the Hermitian outer product of the specified vectors
    /// multiplied by a factor to the current matrix.
    /// </summary>
    /// <param name="factor">A factor by which to multiply the resulting product matrix.</param>
    /// <param name="left">The left vector to compute the outer product.</param>
    /// <param name="right">The right factor of the outer product.</param>
    /// <returns>The<c><em>a</em> * (<em>A</em> + * <em>x</em> * <em>y</em><sup>H</sup> + <em>b</em>* <em>y</em> * <em>x</em><sup>H</sup></c>, where
    /// <em>a</em> is the <paramref name="factor"/> parameter, <em>b</em> is
    /// its conjugate, <em>x</em> is the specified left vector and
    /// <em>y</em> is the specified right vector.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="left"/> or <paramref name="right"/> is null.</exception>
    /// <exception cref="DimensionMismatchException">The length of either of the vectors
    /// is different from the row dimension of the matrix.</exception>
    public HermitianMatrix<T> AddHermitianOuterProduct(T factor, Vector<T> left, Vector<T> right) {
      if (left is null)
        throw new ArgumentNullException("left");
      if (right is null)
        throw new ArgumentNullException("right");
      if (left.Length != RowCount)
        throw new DimensionMismatchException(DimensionType.Length, "left", DimensionType.Row);
      if (right.Length != RowCount)
        throw new DimensionMismatchException(DimensionType.Length, "right", DimensionType.Row);

      // A zero factor returns early. No dense copies of the vectors are made.
      if (Operations<T>.IsZero(factor))
        return this;

      // Non-dense vectors are copied to dense form, because the kernel needs contiguous strided
      // storage.
      var temp = left as DenseVector<T>;
      if (temp is null) {
        temp = left.ToDenseVector();
      }
      var temp2 = right as DenseVector<T>;
      if (temp2 is null) {
        temp2 = right.ToDenseVector();
      }
      CoreImplementations<T>.LinearAlgebra.HermitianRankUpdate(
        triangleMode, RowCount, factor, temp.Storage, temp2.Storage, storage);

      return this;
    }

    /// <summary>
    /// Adds a matrix equal to the product of two specified matrices,
    /// each multiplied by its Hermitian transpose, then multiplied by a factor, to the
    /// current matrix.
    /// </summary>
    /// <param name="factor">A factor by which to multiply the result.</param>
    /// <param name="matrix1">The first matrix to compute the outer product.</param>
    /// <param name="matrix2">The second matrix to compute the outer product.</param>
    /// <returns>The<c><em>a</em> * (<em>A</em> + * <em>x</em> * <em>y</em><sup>H</sup> + <em>b</em>* <em>y</em> * <em>x</em><sup>H</sup></c>, where
    /// <em>a</em> is the <paramref name="factor"/> parameter, <em>b</em> is
    /// its conjugate, <em>x</em> is the specified first matrix and
    /// <em>y</em> is the specified second matrix.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="matrix1"/> or <paramref name="matrix2"/> is null.</exception>
    /// <exception cref="DimensionMismatchException">The dimensions of either of the matrices
    /// do not match the current matrix.</exception>
    public HermitianMatrix<T> AddHermitianOuterProduct(T factor, Matrix<T> matrix1, Matrix<T> matrix2) {
      if (matrix1 is null)
        throw new ArgumentNullException("matrix1");
      if (matrix2 is null)
        throw new ArgumentNullException("matrix2");
      // Both factors must have the same number of columns, which is the inner dimension, and must
      // have RowCount rows.
      if (matrix1.ColumnCount != matrix2.ColumnCount) {
        throw new DimensionMismatchException(DimensionType.Column, "matrix1", DimensionType.Column, "matrix2");
      }
      if (matrix1.RowCount != RowCount) {
        throw new DimensionMismatchException(DimensionType.Row, "matrix1", DimensionType.Row);
      }
      if (matrix2.RowCount != RowCount) {
        throw new DimensionMismatchException(DimensionType.Row, "matrix2", DimensionType.Row);
      }

      if (Operations<T>.IsZero(factor))
        return this;

      // AsDenseMatrix may return a view. Row-major views are then copied to column-major for the
      // kernel.
      var temp = matrix1.AsDenseMatrix();
      var temp2 = matrix2.AsDenseMatrix();
      if (temp.ElementOrder == MatrixElementOrder.RowMajor)
        temp = temp.ToDenseMatrix();
      if (temp2.ElementOrder == MatrixElementOrder.RowMajor)
        temp2 = temp2.ToDenseMatrix();
      // Beta is One, so the product accumulates into the existing values instead of replacing
      // them.
      CoreImplementations<T>.LinearAlgebra.HermitianRankUpdate(
        triangleMode, TransposeOperation.None, RowCount, matrix1.ColumnCount,
        factor, temp.Storage, temp2.Storage, Operations<T>.One, storage);

      return this;
    }

    /// <summary>
    /// Subtracts the outer product (from the right) of the specified matrix to the current
    /// matrix.
    /// </summary>
    /// <param name="matrix">The matrix to compute the outer product.</param>
    /// <returns>The<c><em>A</em> <em>X</em> <em>X</em><sup>H</sup></c>, where
    /// <em>X</em> is the specified matrix.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is null.</exception>
    /// <exception cref="DimensionMismatchException">The row dimension of the specified
    /// matrix is different from the row dimension of the current matrix.</exception>
    /// <remarks>This method follows BLAS convention where matrix column vectors
    /// rather than row vectors.</remarks>
    public HermitianMatrix<T> SubtractOuterProduct(Matrix<T> matrix) {
      return AddOuterProduct(Operations<T>.MinusOne, matrix);
    }

    /// <summary>
    /// Adds the outer product (from the right) of the specified matrix to the current
    /// matrix.
    /// </summary>
    /// <param name="matrix">The matrix to compute the outer product.</param>
    /// <returns>The<c><em>A</em> <em>X</em> <em>X</em><sup>H</sup></c>, where
    /// <em>X</em> is the specified matrix.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is null.</exception>
    /// <exception cref="DimensionMismatchException">The row dimension of the specified
    /// matrix is different from the row dimension of the current matrix.</exception>
    /// <remarks>This method follows BLAS convention where matrix column vectors
    /// rather than row vectors.</remarks>
    public HermitianMatrix<T> AddOuterProduct(Matrix<T> matrix) {
      return AddOuterProduct(Operations<T>.One, matrix);
    }

    /// <summary>
    /// Adds a matrix equal to the outer product of the specified matrix multiplied by a factor to the current matrix.
    /// </summary>
    /// <param name="factor">A factor to apply to the outer product.</param>
    /// <param name="matrix">The matrix to compute the outer product.</param>
    /// <returns>The<c><em>b</em> <em>A</em> <em>X</em> <em>X</em><sup>H</sup></c>, where
    /// <em>b</em> is the <paramref name="factor"/> parameter and
    /// <em>X</em> is the specified matrix.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is null.</exception>
    /// <exception cref="DimensionMismatchException">The row dimension of the specified
    /// matrix is different from the row dimension of the current matrix.</exception>
    /// <remarks>This method follows BLAS convention where matrix column vectors
    /// rather than row vectors.</remarks>
    public HermitianMatrix<T> AddOuterProduct(T factor, Matrix<T> matrix) {
      if (matrix is null)
        throw new ArgumentNullException("matrix");
      if (matrix.RowCount != RowCount)
        throw DimensionChecks.RowMismatch("matrix");

      // A zero factor skips the dense conversion and the kernel call entirely.
      if (Operations<T>.IsZero(factor))
        return this;

      var temp = matrix as DenseMatrix<T>;
      if (temp is null) {
        temp = matrix.ToDenseMatrix();
      }
      Array2D<T> columnMajorStorage = temp.GetColumnMajorStorage();
      // Rank-k update with beta One: A += factor * X * X^H, summed over the ColumnCount columns of
      // X.
      CoreImplementations<T>.LinearAlgebra.HermitianRankUpdate(
        triangleMode, TransposeOperation.None, RowCount,
        temp.ColumnCount, factor, columnMajorStorage, Operations<T>.One, storage);

      return this;
    }
    #endregion

    #region Whole matrix operations
    /// <summary>
    /// Multiplies the current Hermitian matrix by a vector and the vector again.
    /// </summary>
    /// <exception cref="DimensionMismatchException"><paramref name="vector"/>
    /// has a different length than the row dimension of the matrix.</exception>
    public T MultiplyHermitian(Vector<T> vector) {
      // vector is not checked for null, so a null argument throws a NullReferenceException here.
      if (vector.Length != RowCount) {
        throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);
      }

      var temp = Vector<T>.Create(vector.Length);
      LinearOperator<T>.MultiplyInto(this, vector, temp);
      // Computes x^H A x. For a Hermitian A this is real up to rounding.
      return vector.ConjugateDotProduct(temp);
    }
    #endregion

    #region Multiplying a row or column by a number or vector
    /// <summary>
    /// Multiplies each element in the row and column with the same index by
    /// successive values of the specified vector.
    /// </summary>
    /// <param name="factors">The vector with the factors.</param>
    /// <returns>The <see cref="HermitianMatrix&lt;T&gt;"/> object, modified in place.</returns>
    public HermitianMatrix<T> ScaleRowsAndColumns(Vector<T> factors) {
      // Scales row j and column j by factors[j], done on the stored triangle as a column pass then
      // a row pass. Element (i, j) gets f[i] * f[j], and the diagonal gets f[j]^2. No conjugation
      // is applied, so complex factors do not keep the matrix Hermitian.
      if (triangleMode == MatrixTriangle.Lower) {
        for (int j = 0; j < ColumnCount; j++) {
          // Lower: the column pass covers rows j to n-1 of column j.
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(
            ColumnCount - j, factors[j], storage.ColumnFrom(j, j));
        }

        for (int i = 0; i < RowCount; i++) {
          // The row pass covers columns 0 to i of row i, including the diagonal.
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(i + 1, factors[i], storage.Row(i));
        }
      }
      else {
        // Upper: column j from rows 0 to j, then row i from column i to the end.
        for (int j = 0; j < ColumnCount; j++) {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(j + 1, factors[j], storage.Column(j));
        }

        for (int i = 0; i < RowCount; i++) {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(RowCount - i, factors[i], storage.RowFrom(i, i));
        }
      }

      return this;
    }

    /// <summary>
    /// Divides (unscales) each element in the row and column with the same index by
    /// successive values of the specified vector.
    /// </summary>
    /// <param name="factors">The vector with the factors.</param>
    /// <returns>The <see cref="HermitianMatrix&lt;T&gt;"/> object, modified in place.</returns>
    public HermitianMatrix<T> UnscaleRowsAndColumns(Vector<T> factors) {
      // Inverse of ScaleRowsAndColumns using reciprocals. A zero factor yields whatever Reciprocal
      // gives for zero.
      if (triangleMode == MatrixTriangle.Lower) {
        for (int j = 0; j < ColumnCount; j++) {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(
            ColumnCount - j, Operations<T>.Reciprocal(factors[j]), storage.ColumnFrom(j, j));
        }

        for (int i = 0; i < RowCount; i++) {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(i + 1, Operations<T>.Reciprocal(factors[i]), storage.Row(i));
        }
      }
      else {
        for (int j = 0; j < ColumnCount; j++) {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(j + 1, Operations<T>.Reciprocal(factors[j]), storage.Column(j));
        }

        for (int i = 0; i < RowCount; i++) {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(RowCount - i, Operations<T>.Reciprocal(factors[i]), storage.RowFrom(i, i));
        }
      }

      return this;
    }
    #endregion

    #region Multiplying by scalar
    /// <summary>
    /// Multiplies the specified number by every element of the current instance.
    /// </summary>
    /// <param name="factor">The multiplication factor.</param>
    /// <returns>The matrix object on which the operation was performed.</returns>
    public override Matrix<T> MultiplyInPlace(T factor) {
      // Only real factors keep the matrix Hermitian. A factor that is not real is rejected, even
      // though the exception type suggests a read-only element.
      if (!Operations<T>.EqualTo(factor, Operations<T>.Conjugate(factor)))
        throw new ComponentReadOnlyException();

      // A factor of one skips the work.
      if (Operations<T>.IsOne(factor))
        return this;

      // Only the stored triangle is scaled. The other triangle is derived, so it follows
      // automatically.
      if (triangleMode == MatrixTriangle.Lower) {
        for (int i = 0; i < ColumnCount; i++) {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(
            ColumnCount - i, factor, storage.ColumnFrom(i, i));
        }
      }
      else {
        for (int i = 0; i < ColumnCount; i++) {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(
            i + 1, factor, storage.Column(i));
        }
      }

      return this;
    }
    #endregion

    #region Elementwise operations

    /// <summary>
    /// Multiplies each component of the current matrix by the corresponding
    /// element of a second matrix.
    /// </summary>
    /// <param name="matrix">The second matrix used in the operation.</param>
    /// <returns>The matrix object on which the operation was performed.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <c>null</c>.</exception>
    /// <exception cref="DimensionMismatchException"><paramref name="matrix"/>
    /// has a different size than the current matrix.</exception>
    public override Matrix<T> ElementwiseMultiplyInPlace(Matrix<T> matrix) {
      if (matrix is null)
        throw new ArgumentNullException("matrix");

      if (RowCount != matrix.RowCount)
        throw DimensionChecks.RowMismatch("matrix");
      if (ColumnCount != matrix.ColumnCount)
        throw DimensionChecks.ColumnMismatch("matrix");

      // Visits only j <= i. SetValue maps each pair to the stored triangle, so each element is
      // written once. Only the lower half of the other matrix is read; its upper half is assumed
      // to mirror the lower.
      for (int i = 0; i < RowCount; i++) {
        for (int j = 0; j <= i; j++) {
          SetValue(
            Operations<T>.Multiply(GetValue(i, j), matrix.GetValue(i, j)), i, j
            );
        }
      }

      return this;
    }
    #endregion

    #region Matrix multiplication

    protected internal override Matrix<T> MultiplyCore(MatrixOperationSide side, TransposeOperation leftOperation, Matrix<T> matrix, TransposeOperation rightOperation, Matrix<T> result) {
      if (matrix is null)
        throw new ArgumentNullException("matrix");

      // Triangular times Hermitian is delegated to the triangular matrix's multiply, with the
      // operand roles swapped.
      if (matrix is TriangularMatrix<T> && side == MatrixOperationSide.Left) {
        return MultiplyInto(matrix, rightOperation, this, leftOperation, result);
      }

      // A transposed right operand gives a row-major result, so the kernel can write it without an
      // explicit transpose.
      var resultOrder = rightOperation == TransposeOperation.None || rightOperation == TransposeOperation.Conjugate ?
        MatrixElementOrder.ColumnMajor :
        MatrixElementOrder.RowMajor;

      int resultRowCount, resultColumnCount;
      // Right side: this * op(matrix), with RowCount result rows.
      if (side == MatrixOperationSide.Right) {
        resultRowCount = RowCount;
        if (rightOperation == TransposeOperation.None || rightOperation == TransposeOperation.Conjugate) {
          if (ColumnCount != matrix.RowCount) {
            throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
          }

          resultColumnCount = matrix.ColumnCount;
        }
        else {
          if (ColumnCount != matrix.ColumnCount)
            throw DimensionChecks.ColumnMismatch("matrix");
          resultColumnCount = matrix.RowCount;
        }
      }
      else {
        resultColumnCount = RowCount;
        // Left side: op(matrix) * this. The transpose bit decides which dimension of the matrix
        // must match.
        if ((rightOperation & TransposeOperation.Transpose) == 0) {
          if (matrix.ColumnCount != RowCount) {
            throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
          }

          resultRowCount = matrix.RowCount;
        }
        else {
          if (matrix.RowCount != RowCount)
            throw DimensionChecks.RowMismatch("matrix");
          resultRowCount = matrix.ColumnCount;
        }
      }

      var denseMatrix = matrix as DenseMatrix<T>;
      // Row-major dense matrices are converted to column-major. The element-order branch below is
      // therefore always column-major here.
      if (denseMatrix is object) {
        if (denseMatrix.ElementOrder == MatrixElementOrder.RowMajor)
          denseMatrix = denseMatrix.ToDenseMatrix();
      }
      // Some operations are not supported directly, so we handle them specially.
      else {
        if ((rightOperation & TransposeOperation.Transpose) == 0) {
          denseMatrix = matrix.ToDenseMatrix();
        }
        else {
          // Non-dense operands that need transposing are transposed explicitly, so the operation
          // is cleared afterwards.
          denseMatrix = matrix.Transpose().ToDenseMatrix();
          rightOperation = TransposeOperation.None;
        }
      }

      var temp = new DenseMatrix<T>(resultRowCount, resultColumnCount, resultOrder);
      if (denseMatrix.ElementOrder == MatrixElementOrder.ColumnMajor) {
        // The side is flipped before the kernel call. The kernel's notion of side is the reverse
        // of this method's parameter.
        side = side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left;

        CoreImplementations<T>.LinearAlgebra.HermitianMultiplyAndAddInPlace(
          side, triangleMode, resultRowCount, resultColumnCount, Operations<T>.One,
          storage, denseMatrix.Storage, Operations<T>.Zero, temp.Storage);
      }
      else {
        CoreImplementations<T>.LinearAlgebra.HermitianMultiplyAndAddInPlace(
           side, triangleMode, resultColumnCount, resultRowCount, Operations<T>.One,
           storage, denseMatrix.Storage, Operations<T>.Zero, temp.Storage);
      }

      return temp;
    }

    #endregion

    #region Matrix-vector multiplication
    // Computes the matrix-vector product with the matrix on the left.
    protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result) {
      // A plain transpose is passed to the base class, which handles it generically.
      if (transpose == TransposeOperation.Transpose) {
        return base.MultiplyAsLeftCore(transpose, right, result);
      }

      DimensionChecks.VerifyDimensionConformanceForMatrixVectorProduct(this, right, transpose, result);

      // AsDenseVector may return the same storage or a copy. It is only read.
      DenseVector<T> dv = right.AsDenseVector();

      // If result is not dense, a scratch dense vector is filled and then copied into result.
      DenseVector<T> resultVector = result as DenseVector<T>;
      if (resultVector is null) {
        resultVector = Vector<T>.Create(RowCount);
      }

      // Transpose has already returned above, so only Conjugate reaches here. The vector is
      // treated as an n-by-1 matrix.
      if (transpose == TransposeOperation.Conjugate || transpose == TransposeOperation.Transpose) {
        CoreImplementations<T>.LinearAlgebra.HermitianMultiplyAndAddInPlace(
          MatrixOperationSide.Right, triangleMode, RowCount, 1, Operations<T>.One,
          storage, dv.Storage.AsArray2D(dv.Length), Operations<T>.Zero, resultVector.Storage.AsArray2D(result.Length));

      }
      else {
        CoreImplementations<T>.LinearAlgebra.HermitianMultiplyAndAddInPlace(
          triangleMode, RowCount, Operations<T>.One, this.storage,
          dv.Storage, Operations<T>.Zero, resultVector.Storage);
      }

      return resultVector.CopyTo(result);
    }

    // Implementation of MultiplyAndAdd with the LinearOperator on the left.
    protected internal override Vector<T> MultiplyAndAddAsLeftFactorCore(
      T leftFactor, Vector<T> left, T productFactor, TransposeOperation transpose,
      Vector<T> rightFactor, Vector<T> result) {
      DimensionChecks.VerifyDimensionConformanceForMatrixVectorProduct(this, rightFactor, transpose, result);

      DenseVector<T> dv = rightFactor.AsDenseVector();

      DenseVector<T> resultVector = result as DenseVector<T>;
      if (resultVector is null) {
        // Without a dense result, the accumulator starts from left's dense form. If that form
        // shares storage with left, left is overwritten.
        resultVector = left.AsDenseVector();
      }
      else {
        left.CopyTo(resultVector);
      }

      // Computes result = leftFactor * left + productFactor * A * x. The kernel's beta holds left,
      // which was copied into resultVector above.
      CoreImplementations<T>.LinearAlgebra.HermitianMultiplyAndAddInPlace(
        triangleMode, RowCount, productFactor, this.storage,
        dv.Storage, leftFactor, resultVector.Storage);

      return resultVector.CopyTo(result);
    }
    #endregion
    #endregion

    #region Methods overriding methods in Matrix
    /// <summary>
    /// Gets the (conjugate) transpose of the matrix.
    /// </summary>
    /// <returns>The transpose of the matrix.</returns>
    public override Matrix<T> ConjugateTranspose() {
      // A Hermitian matrix equals its conjugate transpose, so a shallow copy is enough.
      return ShallowCopy();
    }

    /// <summary>
    /// Returns the Cholesky decomposition of the current matrix.
    /// </summary>
    /// <param name="overwriteMatrix">If true, the factorization overwrites the current matrix.</param>
    /// <returns>The factorization.</returns>
    /// <exception cref="SingularMatrixException">The current instance is singular.</exception>
    /// <exception cref="NonSquareMatrixException">The matrix is rectangular.</exception>
    public override CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix) {
      return DecompositionFactory<T>.Instance.GetHermitianCholeskyDecomposition(this, overwriteMatrix);
    }

    /// <summary>
    /// Returns the pivoted Hermitian indefinite decomposition of the current matrix.
    /// </summary>
    /// <param name="overwriteMatrix">If true, the factorization overwrites the current matrix.</param>
    /// <returns>The factorization.</returns>
    /// <exception cref="SingularMatrixException">The current instance is singular.</exception>
    /// <exception cref="NonSquareMatrixException">The matrix is rectangular.</exception>
    public override IndefiniteDecomposition<T> GetHermitianIndefiniteDecomposition(bool overwriteMatrix) {
      return DecompositionFactory<T>.Instance.GetHermitianIndefiniteDecomposition(this, overwriteMatrix);
    }

    /// <summary>
    /// Returns the eigenvalue decomposition of the current matrix.
    /// </summary>
    /// <param name="overwriteMatrix">
    /// If true, <paramref name="overwriteMatrix"/> overwrites the current matrix.
    /// This may improve performance.
    /// </param>
    /// <returns>The eigenvalue decomposition.</returns>
    public override EigenvalueDecomposition<T> GetEigenvalueDecomposition(bool overwriteMatrix) {
      return DecompositionFactory<T>.Instance.GetHermitianEigenvalueDecomposition(this, overwriteMatrix);
    }

    /// <summary>
    /// Solves a system of linear equations, with this matrix as the coefficient matrix.
    /// </summary>
    /// <param name="operation">Specifies whether <c>A*X = B</c>, or
    /// <c><em>A</em><sup>T</sup>*X = B</c>.</param>
    /// <param name="rightHandSide">The rhs-side vector or matrix <b>B</b>.</param>
    /// <param name="result">The result vector or matrix.</param>
    /// <returns><paramref name="result"/>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is null.</exception>
    /// <exception cref="DimensionMismatchException">
    /// The number of rows of this matrix is not equal to the number of rows
    /// of <paramref name="rightHandSide"/>.</exception>
    /// <exception cref="SingularMatrixException">The current instance is singular.</exception>
    /// <exception cref="NonSquareMatrixException">The current instance is rectangular.</exception>
    public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result) {
      VerifyNonNull(rightHandSide, "rightHandSide");

      // Cholesky is tried first and succeeds only for positive definite matrices. On failure the
      // pivoted indefinite factorization is used instead.
      var factorization = GetCholeskyDecomposition();
      if (factorization.TryDecompose()) {
        return factorization.SolveInto(operation, rightHandSide, result);
      }
      return GetHermitianIndefiniteDecomposition().SolveInto(operation, rightHandSide, result);
    }

    public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result) {
      VerifyNonNull(rightHandSide, "rightHandSide");

      var factorization = GetCholeskyDecomposition();
      if (factorization.TryDecompose()) {
        return factorization.SolveInto(operation, rightHandSide, result);
      }
      return GetHermitianIndefiniteDecomposition().SolveInto(operation, rightHandSide, result);
    }

    /// <summary>
    /// Computes the determinant of the matrix.
    /// </summary>
    /// <returns>The determinant of the matrix.</returns>
    /// <exception cref="NonSquareMatrixException">The matrix is rectangular.</exception>
    public override T GetDeterminant() {
      var factorization = GetCholeskyDecomposition();
      if (factorization.TryDecompose()) {
        return factorization.GetDeterminant();
      }
      return GetHermitianIndefiniteDecomposition().GetDeterminant();
    }

    /// <summary>
    /// Computes the inverse of the matrix.
    /// </summary>
    /// <param name="overwrite">If true, the current instance is modified and reused in
    /// the computation.</param>
    /// <returns>The inverse of the matrix.</returns>
    /// <exception cref="SingularMatrixException">The matrix is singular.</exception>
    /// <exception cref="NonSquareMatrixException">The matrix is rectangular.</exception>
    public override Matrix<T> GetInverse(bool overwrite) {
      // overwrite is passed to both attempts. A failed Cholesky may already have overwritten this
      // matrix before the indefinite factorization reads it.
      var factorization = GetCholeskyDecomposition(overwrite);
      if (factorization.TryDecompose()) {
        return factorization.GetInverse(true);
      }
      var ldecomposition = GetHermitianIndefiniteDecomposition(overwrite);
      return ldecomposition.GetInverse(true);
    }

    /// <summary>
    /// Determines whether the specified matrix is singular.
    /// </summary>
    /// <returns>True if the current instance is singular; otherwise, false.</returns>
    /// <exception cref="NonSquareMatrixException">The matrix is rectangular.</exception>
    public override bool IsSingular() {
      var factorization = GetCholeskyDecomposition();
      if (factorization.TryDecompose()) {
        return factorization.IsSingular();
      }
      return GetHermitianIndefiniteDecomposition().IsSingular();
    }

    /// <summary>
    /// Returns an estimate of the condition number from the norm of the matrix and its inverse.
    /// </summary>
    /// <returns>An approximation of the condition number, or <see cref="Double.PositiveInfinity"/>
    /// if the matrix is singular.</returns>
    /// <exception cref="NonSquareMatrixException">The current instance is rectangular.</exception>
    public override T EstimateConditionNumber() {
      var factorization = GetCholeskyDecomposition();
      if (factorization.TryDecompose()) {
        return factorization.EstimateConditionNumber();
      }
      return GetHermitianIndefiniteDecomposition().EstimateConditionNumber();
    }

    /// <summary>
    /// Calculates all eigenvalues of the matrix.
    /// </summary>
    /// <returns>A <see cref="DenseVector&lt;T&gt;"/> containing all the eigenvalues of the matrix.</returns>
    public DenseVector<T> GetEigenvalues() {
      // Delegates to the Hermitian eigenvalue decomposition, whose eigenvalues are real.
      return GetEigenvalueDecomposition().Eigenvalues.AsDenseVector();
    }

    /// <summary>
    /// Exposes the live storage view. Writes through it bypass the triangle mapping in SetValue.
    /// </summary>
    internal Array2D<T> Storage {
      get { return storage; }
    }
    #endregion
    #endregion

    #region ISerializable Members
    /// <summary>
    /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the object.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
    /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
    [SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info is null)
        throw new ArgumentNullException("info");

      base.GetObjectData(info, context);

      // ToArray writes out the full matrix, so the stored form is independent of offset and
      // leading dimension.
      T[] values = ToArray();
      // These keys must match the ones read by the serialization constructor.
      info.AddValue("uplo", (int)triangleMode);
      info.AddValue("values", values, values.GetType());
    }
    #endregion

    #region DebuggerTypeProxy class
    private class DebugView {
      HermitianMatrix<T> m;

      public DebugView(HermitianMatrix<T> m) {
        this.m = m;
      }

      public RowCollection<T> Rows {
        get { return m.Rows; }
      }

      public ColumnCollection<T> Columns {
        get { return m.Columns; }
      }

      /// <summary>
      /// Shown in the debugger so it is clear which triangle of the raw storage is valid.
      /// </summary>
      public MatrixTriangle UpLo {
        get { return m.TriangleMode; }
      }
    }
    #endregion
  }
}
