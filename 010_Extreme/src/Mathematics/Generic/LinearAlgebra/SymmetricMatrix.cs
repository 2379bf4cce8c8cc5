using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
  /// <summary>
  /// Represents a symmetric matrix.
  /// </summary>
  /// <typeparam name="T">The type of the elements of the matrix.</typeparam>
  /// <remarks>
  /// A symmetric matrix <i>A</i> is a square matrix with elements that
  /// satisfy the rule <i>a</i><sub>ij</sub> = <i>a</i><sub>ji</sub>.
  /// The definition of the class <see cref="SymmetricMatrix{T}" />
  /// requires only one half of the matrix, either the upper triangular matrix
  /// or the lower triangular matrix.
  /// For example, for the lower triangular matrix version of the matrix above
  /// the representation would be
  /// <code>
  ///  ⎛a00        ⎞
  ///  ⎜a01  a11   ⎟
  ///  ⎝a02  a12  a22⎠
  ///  </code>
  /// </remarks>
  [Serializable]
  [DebuggerTypeProxy(typeof(SymmetricMatrix<>.DebugView))]
  [DebuggerDisplay("{RowCount}x{ColumnCount} {GetType().Name}")]
  public sealed class SymmetricMatrix<T> : Matrix<T>, ISerializable
  {
    private Extreme.Collections.Array2D<T> storage;

    /// <summary>
    /// Initializes a new instance of the <see cref="SymmetricMatrix{T}" />
    /// class.
    /// </summary>
    /// <param name="dimension">The dimension of the matrix.</param>
    /// <remarks>
    /// <para>
    /// The element values are undefined.
    /// </para>
    /// </remarks>
    [Obsolete("Use the corresponding Matrix<T>.CreateSymmetric() method instead.")]
    public SymmetricMatrix(int dimension)
      : base(dimension, dimension, ArrayAttributes.Default | ArrayAttributes.Symmetric)
    {
      storage = new Collections.Array2D<T>(dimension, dimension);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SymmetricMatrix{T}" />
    /// class.
    /// </summary>
    /// <param name="dimension">The dimension of the matrix.</param>
    /// <param name="values">The elements of the matrix.</param>
    /// <param name="triangleMode">Specifies whether the elements
    /// are in the upper or the lower triangular part of the matrix.</param>
    [Obsolete("Use the corresponding Matrix<T>.CreateSymmetric() method instead.")]
    public SymmetricMatrix(int dimension, T[] values, MatrixTriangle triangleMode)
      : this(dimension, values, triangleMode, true) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SymmetricMatrix{T}" />
    /// class.
    /// </summary>
    /// <param name="dimension">The dimension of the matrix.</param>
    /// <param name="values">The elements of the matrix.</param>
    /// <param name="triangleMode">Specifies whether the elements
    /// are in the upper or the lower triangular part of the matrix.</param>
    /// <param name="reuseComponentArray">Specifies whether the
    /// array specified in <paramref name="values"/> should be used
    /// as the component array of the matrix (<c>true</c>) or whether a
    /// copy should be made (<c>false</c>).</param>
    [Obsolete("Use the corresponding Matrix<T>.CreateSymmetric() method instead.")]
    public SymmetricMatrix(
      int dimension, T[] values, MatrixTriangle triangleMode,
      bool reuseComponentArray)
      : base(dimension, dimension, ArrayAttributes.Default | ArrayAttributes.Symmetric | ArrayAttributes.V(triangleMode))
    {
      storage = new Collections.Array2D<T>(values, 0, RowCount);
      if (!reuseComponentArray)
      {
        CloneData();
      }
    }

    internal SymmetricMatrix(
      int dimension, T[] values, MatrixTriangle triangleMode, int offset, int leadingDimension,
      bool reuseComponentArray)
      : base(dimension, dimension, ArrayAttributes.Default | ArrayAttributes.Symmetric | ArrayAttributes.V(triangleMode))
    {
      storage = new Collections.Array2D<T>(values, offset, leadingDimension);
      if (!reuseComponentArray)
      {
        CloneData();
      }
    }

    private SymmetricMatrix(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      var values = (T[])info.GetValue("values", typeof(T[]));
      storage = new Collections.Array2D<T>(values, 0, RowCount);
    }

    /// <summary>
    /// Extracts coefficients from an existing matrix.
    /// </summary>
    /// <param name="matrix">The source matrix.</param>
    /// <param name="triangleMode">Specifies whether the elements from the
    /// triangular subpart of the equally sized matrix are extracted from the
    /// upper part or from the lower part of the source matrix.</param>
    /// <param name="reuseComponentArray">Specifies whether the component
    /// array of the source matrix is reused (value <c>true</c>) or whether
    /// a new array is created (value <c>false</c>).</param>
    /// <returns>The symmetric matrix whose elements are taken from the
    /// coefficients of the source matrix.</returns>
    /// <remarks>
    /// The dimension of the triangular matrix being created is determined by the
    /// number of rows in <paramref name="matrix"/>. All elements of the triangular half that is not
    /// extracted from the source matrix are set to zero.
    /// </remarks>
    public static SymmetricMatrix<T> Extract(DenseMatrix<T> matrix, MatrixTriangle triangleMode, bool reuseComponentArray)
    {
      return Extract(matrix, matrix.RowCount, 0, 0, triangleMode, reuseComponentArray);
    }

    /// <summary>
    /// Extracts coefficients from an existing matrix.
    /// </summary>
    /// <param name="matrix">The source matrix.</param>
    /// <param name="dimension">The size of the square matrix to be extracted from <paramref name="matrix"/>.</param>
    /// <param name="startRow">The index of the first row that contains a coefficient to be extracted.</param>
    /// <param name="startColumn">The index of the first column that contains a coefficient to be extracted.</param>
    /// <param name="triangleMode">The triangular half of the source matrix.</param>
    /// <param name="reuseComponentArray">Specifies whether the component
    /// array of the source matrix is reused (value <c>true</c>) or whether
    /// a new array is created (value <c>false</c>).</param>
    /// <returns>The symmetric matrix whose elements are taken from the
    /// coefficients of the source matrix.</returns>
    /// <remarks>
    /// The dimension of the triangular matrix being created is determined by the
    /// number of rows in <paramref name="matrix"/>. All elements of the triangular half that is not
    /// extracted from the source matrix are set to zero.
    /// </remarks>
    public static SymmetricMatrix<T> Extract(
      DenseMatrix<T> matrix, int dimension, int startRow, int startColumn, MatrixTriangle triangleMode, bool reuseComponentArray)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");
      if (dimension < 0)
        throw new ArgumentOutOfRangeException("dimension");
      if (startRow < 0 || startRow >= matrix.RowCount)
        throw new ArgumentOutOfRangeException("startRow");
      if (startColumn < 0 || startColumn >= matrix.ColumnCount)
        throw new ArgumentOutOfRangeException("startColumn");

      if (startRow + dimension > matrix.RowCount)
        throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughRows"));

      if (startColumn + dimension > matrix.ColumnCount)
        throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughColumns"));

      SymmetricMatrix<T> result;
      if (matrix.ElementOrder == MatrixElementOrder.ColumnMajor)
      {
        result = new SymmetricMatrix<T>(
          dimension, matrix.Storage.Values, triangleMode,
          matrix.Storage.Offset + startRow + matrix.Storage.LeadingDimension * startColumn,
          matrix.Storage.LeadingDimension, true);
      }
      else
      {
        triangleMode = triangleMode == MatrixTriangle.Upper ? MatrixTriangle.Lower : MatrixTriangle.Upper;
        result = new SymmetricMatrix<T>(
          dimension, matrix.Storage.Values, triangleMode,
          matrix.Storage.Offset + startRow * matrix.Storage.LeadingDimension + startColumn, matrix.Storage.LeadingDimension, true);
      }

      if (!reuseComponentArray)
      {
        result.CloneData();
      }
      return result;
    }

    /// <summary>
    /// Extracts coefficients from an existing matrix.
    /// </summary>
    /// <param name="matrix">The source matrix.</param>
    /// <param name="dimension">The size of the square matrix to be extracted from <paramref name="matrix"/>.</param>
    /// <param name="startRow">The index of the first row that contains a coefficient to be extracted.</param>
    /// <param name="startColumn">The index of the first column that contains a coefficient to be extracted.</param>
    /// <param name="triangleMode">The triangular half of the source matrix.</param>
    /// <returns>The symmetric matrix whose elements are taken from the
    /// coefficients of the source matrix.</returns>
    /// <remarks>
    /// The dimension of the triangular matrix being created is determined by the
    /// number of rows in <paramref name="matrix"/>. All elements of the triangular half that is not
    /// extracted from the source matrix are set to zero.
    /// </remarks>
    public static SymmetricMatrix<T> Extract(
      Matrix<T> matrix, int dimension, int startRow, int startColumn, MatrixTriangle triangleMode)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");
      if (dimension < 0)
        throw new ArgumentOutOfRangeException("dimension");
      if (startRow < 0 || startRow >= matrix.RowCount)
        throw new ArgumentOutOfRangeException("startRow");
      if (startColumn < 0 || startColumn >= matrix.ColumnCount)
        throw new ArgumentOutOfRangeException("startColumn");

      if (startRow + dimension > matrix.RowCount)
        throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughRows"));

      if (startColumn + dimension > matrix.ColumnCount)
        throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughColumns"));

      SymmetricMatrix<T> result = Matrix<T>.CreateSymmetric(dimension);
      if (triangleMode == MatrixTriangle.Upper)
      {
        for (int i = 0; i < dimension; i++)
        {
          matrix.GetRow(startRow + i, startColumn + i, startColumn + dimension - 1).CopyTo(result.GetColumn(i, i, dimension - 1));
        }
      }
      else
      {
        for (int i = 0; i < dimension; i++)
        {
          matrix.GetColumn(startColumn + i, startRow + i, startRow + dimension - 1).CopyTo(result.GetColumn(i, i, dimension - 1));
        }
      }
      return result;
    }

    /// <summary>
    /// Returns the resulting matrix from the multiplication of a matrix by its transpose.
    /// </summary>
    /// <param name="matrix">The matrix to multiply by its transpose.</param>
    /// <returns>The result of the matrix multiplication.</returns>
    /// <remarks>
    /// <para>
    /// The method multiples the matrix <paramref name="matrix" /> from the left with its transpose.
    /// </para>
    /// </remarks>
    public static SymmetricMatrix<T> FromOuterProduct(Matrix<T> matrix)
    {
      return FromOuterProduct(matrix, MatrixOperationSide.Left);
    }

    /// <summary>
    /// Returns the resulting matrix from the multiplication of a matrix by its transpose.
    /// </summary>
    /// <param name="matrix">The matrix to multiply by its transpose.</param>
    /// <param name="side">Specifies whether the transpose is used as left or right factor.</param>
    /// <returns>The result of the matrix multiplication.</returns>
    /// <remarks>
    /// <para>
    /// The method multiples the matrix <paramref name="matrix" /> from the left or right (depending on the
    /// <paramref name="side" /> parameter) with its transpose.
    /// </para>
    /// </remarks>
    public static SymmetricMatrix<T> FromOuterProduct(Matrix<T> matrix, MatrixOperationSide side)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");

      int size = side == MatrixOperationSide.Left ? matrix.ColumnCount : matrix.RowCount;
      int dimension = side == MatrixOperationSide.Left ? matrix.RowCount : matrix.ColumnCount;

      SymmetricMatrix<T> result = Matrix<T>.CreateSymmetric(size);
      var denseMatrix = matrix as DenseMatrix<T>;
      if (!object.ReferenceEquals(denseMatrix, null))
      {
        if (denseMatrix.ElementOrder == MatrixElementOrder.RowMajor)
        {
          side = side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left;
        }
        if (side == MatrixOperationSide.Left)
        {
          CoreImplementations<T>.LinearAlgebra.SymmetricRankUpdate(
            result.get_WH().StorageTriangle, TransposeOperation.Transpose, size, dimension, Operations<T>.One,
            denseMatrix.Storage, Operations<T>.Zero, result.Storage);
        }
        else
        {
          CoreImplementations<T>.LinearAlgebra.SymmetricRankUpdate(
            result.get_WH().StorageTriangle, TransposeOperation.None, size, dimension, Operations<T>.One,
            denseMatrix.Storage, Operations<T>.Zero, result.Storage);
        }
      }
      else
      {
        int i = 0;
        if (side == MatrixOperationSide.Left)
        {
          foreach (Vector<T> column in matrix.Columns)
          {
            result[i, i] = column.NormSquared();
            for (int j = i + 1; j < size; j++)
            {
              result[i, j] = column.DotProduct(matrix.GetColumn(j));
            }
            i++;
          }
        }
        else
        {
          foreach (Vector<T> row in matrix.Rows)
          {
            result[i, i] = row.NormSquared();
            for (int j = i + 1; j < size; j++)
            {
              result[i, j] = row.DotProduct(matrix.GetRow(j));
            }
            i++;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Returns the resulting matrix from the inner product multiplication of a matrix, a symmetric
    /// middle matrix by its transpose.
    /// </summary>
    /// <param name="matrix">The matrix to multiply by its transpose.</param>
    /// <param name="middleMatrix">The symmetric matrix to use as the middle factor.</param>
    /// <param name="side">Specifies whether the transpose is used as left or right factor.</param>
    /// <returns>The result of the matrix multiplication.</returns>
    /// <remarks>
    /// <para>
    /// The method multiples the matrix <paramref name="matrix" /> from the left or right (depending on the
    /// <paramref name="side" /> parameter) with the matrix <paramref name="middleMatrix" /> and with its transpose.
    /// </para>
    /// </remarks>
    public static SymmetricMatrix<T> FromOuterProduct(Matrix<T> matrix, Matrix<T> middleMatrix, MatrixOperationSide side)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");

      int size = side == MatrixOperationSide.Left ? matrix.ColumnCount : matrix.RowCount;
      int dimension = side == MatrixOperationSide.Left ? matrix.RowCount : matrix.ColumnCount;

      SymmetricMatrix<T> result = Matrix<T>.CreateSymmetric(size);
      var denseMatrix = matrix as DenseMatrix<T>;
      if (!object.ReferenceEquals(denseMatrix, null) && object.ReferenceEquals(middleMatrix, null))
      {
        if (denseMatrix.ElementOrder == MatrixElementOrder.RowMajor)
        {
          side = side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left;
        }
        if (side == MatrixOperationSide.Left)
        {
          CoreImplementations<T>.LinearAlgebra.SymmetricRankUpdate(
            result.get_WH().StorageTriangle, TransposeOperation.Transpose, size, dimension, Operations<T>.One,
            denseMatrix.Storage, Operations<T>.Zero, result.Storage);
        }
        else
        {
          CoreImplementations<T>.LinearAlgebra.SymmetricRankUpdate(
            result.get_WH().StorageTriangle, TransposeOperation.None, size, dimension, Operations<T>.One,
            denseMatrix.Storage, Operations<T>.Zero, result.Storage);
        }
      }
      else
      {
        int i = 0;
        var intermediateResult = Vector<T>.Create(dimension);
        var intermediateColumn = Vector<T>.Create(size);
        if (side == MatrixOperationSide.Left)
        {
          foreach (Vector<T> column in matrix.Columns)
          {
            LinearOperator<T>.MultiplyInto(middleMatrix, column, intermediateResult);
            LinearOperator<T>.MultiplyInto(matrix, TransposeOperation.Transpose, intermediateResult, intermediateColumn);
            for (int k = i; k < size; k++)
            {
              result[i, k] = intermediateColumn[k];
            }
            i++;
          }
        }
        else
        {
          foreach (Vector<T> row in matrix.Rows)
          {
            LinearOperator<T>.MultiplyInto(middleMatrix, row, intermediateResult);
            LinearOperator<T>.MultiplyInto(matrix, TransposeOperation.None, intermediateResult, intermediateColumn);
            for (int k = i; k < size; k++)
            {
              result[i, k] = intermediateColumn[k];
            }
            i++;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Overrides <see cref="LinearOperator{T}.ElementOrder" />.
    /// </summary>
    /// <value>
    /// Always <see cref="MatrixElementOrder.ColumnMajor" />.
    /// </value>
    public override MatrixElementOrder ElementOrder
    {
      get
      {
        return MatrixElementOrder.ColumnMajor;
      }
    }

    /// <summary>
    /// Overrides <see cref="ISetElement{T}.IsElementWritable" />.
    /// </summary>
    /// <param name="row">The row index of the element.</param>
    /// <param name="column">The column index of the element.</param>
    /// <returns><c>true</c> if the element is writable; otherwise, <c>false</c>.</returns>
    /// <remarks>
    /// <para>Only elements in the uppoer or lower triangular part or on the diagonal can be set.</para>
    /// </remarks>
    public override bool IsElementWritable(int row, int column)
    {
      return true;
    }

    /// <summary>
    /// Overrides <see cref="LinearOperator{T}.IsSymmetrical"/>.
    /// </summary>
    public override bool IsSymmetrical
    {
      get { return true; }
    }

    /// <summary>
    /// Overrides <see cref="LinearOperator{T}.IsSparse"/>.
    /// </summary>
    public override bool IsSparse
    {
      get { return false; }
    }

    /// <summary>
    /// Gets the value of the element at the specified row and column.
    /// </summary>
    /// <param name="row">The row index.</param>
    /// <param name="column">The column index.</param>
    /// <returns>The value of the element at <paramref name="row"/>,
    /// <paramref name="column"/>.</returns>
    public override T GetValue(int row, int column)
    {
      if (row > column)
      {
        var h = get_WH();
        if (h.IsStoredInUpperTriangle)
        {
          return storage[column, row];
        }
        return storage[row, column];
      }

      if (get_WH().IsStoredInUpperTriangle)
      {
        return storage[row, column];
      }
      return storage[column, row];
    }

    /// <summary>
    /// Sets the value of the element at the specified row and column.
    /// </summary>
    /// <param name="value">The value to set.</param>
    /// <param name="row">The row index.</param>
    /// <param name="column">The column index.</param>
    public override void SetValue(T value, int row, int column)
    {
      if (get_WH().IsStoredInUpperTriangle)
      {
        if (row < column)
        {
          storage[row, column] = value;
        }
        else
        {
          storage[column, row] = value;
        }
      }
      else
      {
        if (row < column)
        {
          storage[column, row] = value;
        }
        else
        {
          storage[row, column] = value;
        }
      }
    }

    /// <summary>
    /// Swaps the coefficients in the specified rows and columns.
    /// </summary>
    /// <param name="index1">The index of the first row and column.</param>
    /// <param name="index2">The index of the second row and column.</param>
    /// <remarks>
    /// This method exchanges the coefficients at the specified indices of the
    /// rows and columns of the matrix.
    /// Used in pivoting algorithms such as the Cholesky decomposition.
    /// <para>
    /// The method copies the elements of the lower triangle below the first index
    /// to the elements of the upper triangle below the first index, and vice versa.
    /// Then it swaps the elements in the lower triangle below the second index with
    /// the corresponding elements in the upper triangle below the second index, and
    /// does the same for the left uper triangles as well as for the right below-diagonal
    /// triangles.
    /// </para>
    /// </remarks>
    public void SwapRowsAndColumns(int index1, int index2)
    {
      if (index1 < 0 || index1 >= RowCount)
        throw new ArgumentOutOfRangeException("index1");
      if (index2 < 0 || index2 >= RowCount)
        throw new ArgumentOutOfRangeException("index2");
      if (index1 == index2)
        return;

      if (index2 < index1)
      {
        int t = index1;
        index1 = index2;
        index2 = t;
      }

      int p1 = storage.GetIndex(index1, index1);
      int p2 = storage.GetIndex(index2, index2);
      T tmp = storage.Values[p1];
      storage.Values[p1] = storage.Values[p2];
      storage.Values[p2] = tmp;

      if (get_WH().StorageTriangle == MatrixTriangle.Upper)
      {
        // Upper triangle
        CoreImplementations<T>.LinearAlgebra.Swap(index1, storage.Column(index1), storage.Column(index2));

        CoreImplementations<T>.LinearAlgebra.Swap(index2 - index1 - 1, storage.RowFrom(index1, index1 + 1), storage.ColumnFrom(index1 + 1, index2));

        CoreImplementations<T>.LinearAlgebra.Swap(ColumnCount - (index2 + 1), storage.RowFrom(index1, index2 + 1), storage.RowFrom(index2, index2 + 1));
      }
      else
      {
        CoreImplementations<T>.LinearAlgebra.Swap(index1, storage.Row(index1), storage.Row(index2));

        CoreImplementations<T>.LinearAlgebra.Swap(index2 - index1 - 1, storage.ColumnFrom(index1 + 1, index1), storage.RowFrom(index2, index1 + 1));

        CoreImplementations<T>.LinearAlgebra.Swap(ColumnCount - (index2 + 1), storage.ColumnFrom(index2 + 1, index1), storage.ColumnFrom(index2 + 1, index2));
      }
    }

    /// <summary>
    /// Overrides the <see cref="LinearOperator{T}.GetSubmatrix" /> method.
    /// </summary>
    /// <param name="startRow">The index of the first row.</param>
    /// <param name="endRow">The row index where the retrieval ends, inclusively.</param>
    /// <param name="rowStride">The number of rows to advance each step.</param>
    /// <param name="startColumn">The index of the first column.</param>
    /// <param name="endColumn">The column index where the retrieval ends, inclusively.</param>
    /// <param name="columnStride">The number of columns to advance each step.</param>
    /// <param name="transposeOperation">Specifies whether to transpose the submatrix or not.
    /// Since the matrix is symmetric, the transpose operation has no effect.</param>
    /// <returns>The submatrix.</returns>
    /// <remarks>
    /// <para>
    /// If the specified range and strides describe a symmetric matrix, a new symmetric matrix
    /// is returned that is backed by the original matrix.
    /// Otherwise, the implementation of the base class <see cref="LinearOperator{T}" /> is used.
    /// </para>
    /// </remarks>
    public override Matrix<T> GetSubmatrix(
      int startRow, int endRow, int rowStride,
      int startColumn, int endColumn, int columnStride,
      TransposeOperation transposeOperation)
    {
      if (startRow == startColumn && endRow == endColumn
          && rowStride == 1 && columnStride == 1
          && startRow <= endRow)
      {
        if (startRow < 0 || startRow >= RowCount)
          throw new ArgumentOutOfRangeException("startRow");
        if (endRow < 0 || endRow >= RowCount)
          throw new ArgumentOutOfRangeException("endRow");

        return new SymmetricMatrix<T>(1 + endRow - startRow, storage.Values,
          get_WH().StorageTriangle, storage.Offset + startRow * (1 + storage.LeadingDimension), storage.LeadingDimension,
          true);
      }

      return base.GetSubmatrix(
        startRow, endRow, rowStride,
        startColumn, endColumn, columnStride,
        transposeOperation);
    }

    /// <summary>
    /// Overrides the <see cref="LinearOperator{T}.GetRow" /> method.
    /// </summary>
    /// <param name="row">The index of the row to get.</param>
    /// <param name="startColumn">The index of the first column to retrieve.</param>
    /// <param name="endColumn">The column index where the retrieval ends, inclusively.</param>
    /// <param name="columnStride">The number of columns to advance each step.</param>
    /// <param name="intent">See <see cref="Intent" />.</param>
    /// <returns>The requested row.</returns>
    /// <remarks>
    /// <para>
    /// If the range is along the upper diagonal or along the diagonal, the returned vector
    /// is a corresponding column vector that is backed by this matrix and that reflects any
    /// changes made to those coeeficients of the matrix. Otherwise, the method in the
    /// base class <see cref="LinearOperator{T}" /> is used.
    /// </para>
    /// </remarks>
    public override Vector<T> GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent)
    {
      if (columnStride != 1
          || ((row < startColumn ^ row < endColumn)
              && row != startColumn && row != endColumn))
      {
        return base.GetRow(row, startColumn, endColumn, columnStride, intent);
      }

      if (row < 0 || row >= RowCount)
        throw new ArgumentOutOfRangeException("row");
      if (startColumn < 0 || startColumn >= ColumnCount)
        throw new ArgumentOutOfRangeException("startColumn");
      if (endColumn < 0 || endColumn >= ColumnCount)
        throw new ArgumentOutOfRangeException("endColumn");


      int length = endColumn + 1 - startColumn;
      if (row > startColumn)
      {
        var h = get_WH();
        if (h.IsStoredInUpperTriangle)
        {
          return new DenseVector<T>(length, storage.Values, storage.Offset + row * storage.LeadingDimension + startColumn, 1);
        }
        return new DenseVector<T>(length, storage.Values, storage.Offset + startColumn * storage.LeadingDimension + row, storage.LeadingDimension);
      }

      if (get_WH().IsStoredInLowerTriangle)
      {
        return new DenseVector<T>(length, storage.Values, storage.Offset + row * storage.LeadingDimension + startColumn, 1);
      }
      return new DenseVector<T>(length, storage.Values, storage.Offset + startColumn * storage.LeadingDimension + row, storage.LeadingDimension);
    }

    /// <summary>
    /// Overrides the <see cref="LinearOperator{T}.GetColumn" /> method.
    /// </summary>
    /// <param name="column">The index of the column to get.</param>
    /// <param name="startRow">The index of the first row to retrieve.</param>
    /// <param name="endRow">The row index where the retrieval ends, inclusively.</param>
    /// <param name="rowStride">The number of rows to advance each step.</param>
    /// <param name="intent">See <see cref="Intent" />.</param>
    /// <returns>The requested row.</returns>
    /// <remarks>
    /// <para>
    /// If the range is along the upper diagonal or along the diagonal, the returned vector
    /// is a corresponding column vector that is backed by this matrix and that reflects any
    /// changes made to those coeeficients of the matrix. Otherwise, the method in the
    /// base class <see cref="LinearOperator{T}" /> is used.
    /// </para>
    /// </remarks>
    public override Vector<T> GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
    {
      if (rowStride != 1
          || ((column < startRow ^ column < endRow)
              && column != startRow && column != endRow))
      {
        return base.GetColumn(column, startRow, endRow, rowStride, intent);
      }

      if (column < 0 || column >= ColumnCount)
        throw new ArgumentOutOfRangeException("column");
      if (startRow < 0 || startRow >= RowCount)
        throw new ArgumentOutOfRangeException("startRow");
      if (endRow < 0 || endRow >= RowCount)
        throw new ArgumentOutOfRangeException("endRow");


      int length = endRow + 1 - startRow;
      if (column > startRow)
      {
        var h = get_WH();
        if (h.IsStoredInUpperTriangle)
        {
          return new DenseVector<T>(length, storage.Values, storage.Offset + column * storage.LeadingDimension + startRow, 1);
        }
        return new DenseVector<T>(length, storage.Values, storage.Offset + startRow * storage.LeadingDimension + column, storage.LeadingDimension);
      }

      if (get_WH().IsStoredInLowerTriangle)
      {
        return new DenseVector<T>(length, storage.Values, storage.Offset + column * storage.LeadingDimension + startRow, 1);
      }
      return new DenseVector<T>(length, storage.Values, storage.Offset + startRow * storage.LeadingDimension + column, storage.LeadingDimension);
    }

    /// <summary>
    /// Overrides the <see cref="LinearOperator{T}.GetDiagonal" /> method.
    /// </summary>
    /// <param name="index">The number of the diagonal to return.</param>
    /// <param name="intent">Specifies how the vector is to used.</param>
    /// <returns>The requested diagonal.</returns>
    public override Vector<T> GetDiagonal(int index, Intent intent)
    {
      if (index <= -RowCount)
        throw new ArgumentOutOfRangeException("index");
      if (index >= ColumnCount)
        throw new ArgumentOutOfRangeException("index");

      // Absolute value of index determines the diagonal
      index = Math.Abs(index);

      if (get_WH().IsStoredInLowerTriangle)
      {
        index = -index; // We need the subdiagonals, they are to the left
      }

      DenseVector<T> result;
      if (index > 0) // superdiagonal
      {
        result = Vector<T>.Create(
          Math.Min(RowCount, ColumnCount - index), storage.Values,
          storage.Offset + index * storage.LeadingDimension, 1 + storage.LeadingDimension);
      }
      else
      {
        result = Vector<T>.Create(
          Math.Min(RowCount + index, ColumnCount), storage.Values,
          storage.Offset - index, 1 + storage.LeadingDimension);
      }

      if (intent == Intent.Copy)
      {
        result = (DenseVector<T>)result.Clone();
      }
      return result;
    }

    /// <summary>
    /// Applies the provided function to the eigenvalues of the matrix.
    /// </summary>
    /// <param name="function">The function to be applied to the eigenvalues.</param>
    /// <returns>
    /// The matrix resulting from the transformation of the eigenvalues of <c>this</c>
    /// by applying <paramref name="function"/>.
    /// </returns>
    /// <example>
    /// <para>
    /// Calculating the matrix exponential:
    /// </para>
    /// <code lang="C#">
    /// public SymmetricMatrix&lt;double&gt; Exp(SymmetricMatrix&lt;double&gt; matrix)
    /// {
    ///   return matrix.ApplyMatrixFunction(Math.Exp);
    /// }
    /// </code>
    /// <code lang="Visual Basic">
    /// Public Shared Function Exp(ByVal matrix As SymmetricMatrix(Of Double)) As SymmetricMatrix(Of Double)
    ///   Return matrix.ApplyMatrixFunction(AddressOf Math.Exp)
    /// End Function
    /// </code>
    /// </example>
    public SymmetricMatrix<T> ApplyMatrixFunction(Func<T, T> function)
    {
      if (function == null)
        throw new ArgumentNullException("function");

      var decomp = GetEigenvalueDecomposition();
      var eigenVectors = decomp.Eigenvectors;
      var eigenValues = decomp.Eigenvalues;

      var result = Matrix<T>.CreateSymmetric(RowCount);
      for (int k = 0; k < RowCount; k++)
      {
        result.AddOuterProduct(function(eigenValues[k]), eigenVectors.GetColumn(k));
      }

      return result;
    }

    /// <summary>
    /// Makes a copy of the data of the matrix such that its storage is not
    /// shared with other matrices.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Changes in the elements of copy of the matrix are not reflected in
    /// other matrices afterwards and vice versa.
    /// </para>
    /// </remarks>
    public override void CloneData()
    {
      var newStorage = new Collections.Array2D<T>(RowCount, ColumnCount);
      CoreImplementations<T>.LinearAlgebra.Copy(get_WH().StorageTriangle, RowCount, RowCount, storage, newStorage);
      storage = newStorage;
    }

    /// <summary>
    /// Subtracts an outer product from the matrix.
    /// </summary>
    /// <param name="vector">A factor in the outer product.
    /// The second factor is resulting from transposing this vector.</param>
    /// <remarks>
    /// <para>
    /// The method stores the resulting matrix in <c>this</c> and returns a reference to the
    /// matrix.
    /// </para>
    /// </remarks>
    public SymmetricMatrix<T> SubtractOuterProduct(Vector<T> vector)
    {
      return AddOuterProduct(Operations<T>.MinusOne, vector);
    }

    /// <summary>
    /// Adds an outer product to the matrix.
    /// </summary>
    /// <param name="vector">A factor in the outer product.
    /// The second factor is resulting from transposing this vector.</param>
    /// <remarks>
    /// <para>
    /// The method stores the resulting matrix in <c>this</c> and returns a reference to the
    /// matrix.
    /// </para>
    /// </remarks>
    public SymmetricMatrix<T> AddOuterProduct(Vector<T> vector)
    {
      return AddOuterProduct(Operations<T>.One, vector);
    }

    /// <summary>
    /// Adds a scaled outer product to the matrix.
    /// </summary>
    /// <param name="factor">The factor to multiply the resulting outer product with before
    /// adding it.</param>
    /// <param name="vector">A factor in the outer product.
    /// The second factor is resulting from transposing this vector.</param>
    /// <remarks>
    /// <para>
    /// The method stores the resulting matrix in <c>this</c> and returns a reference to the
    /// matrix.
    /// </para>
    /// </remarks>
    public SymmetricMatrix<T> AddOuterProduct(T factor, Vector<T> vector)
    {
      if (vector == null)
        throw new ArgumentNullException("vector");

      if (vector.Length != RowCount)
        throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);

      if (Operations<T>.IsZero(factor))
        return this;

      var denseVector = vector as DenseVector<T>;
      if (!object.ReferenceEquals(denseVector, null))
      {
        CoreImplementations<T>.LinearAlgebra.SymmetricRankUpdate(get_WH().StorageTriangle, RowCount,
          factor, denseVector.Storage, storage);
      }
      else
      {
        var bandVector = vector as BandVector<T>;
        if (!object.ReferenceEquals(bandVector, null))
        {
          CoreImplementations<T>.LinearAlgebra.SymmetricRankUpdate(get_WH().StorageTriangle,
            bandVector.endIndex - bandVector.startIndex,
            factor, bandVector.Storage,
            storage.From(bandVector.startIndex, bandVector.startIndex));
        }
        else
        {
          denseVector = vector.ToDenseVector();

          if (get_WH().IsStoredInUpperTriangle)
          {
            var currentSubdiagonal = Vector<T>.Create(RowCount,
              storage.Values, storage.Offset, storage.LeadingDimension);
            for (int row = 0; row < vector.Length; row++)
            {
              currentSubdiagonal.AddScaledInPlace(Operations<T>.Multiply(factor, vector[row]), denseVector);
              currentSubdiagonal.Storage = new Collections.ArraySlice<T>(currentSubdiagonal.Storage.Values,
                currentSubdiagonal.Storage.Offset + 1 + currentSubdiagonal.Storage.Stride,
                currentSubdiagonal.Storage.Stride);
              currentSubdiagonal.Length--;
              denseVector.Storage = denseVector.Storage.Increment();
              denseVector.Length--;
            }
          }
          else
          {
            var currentSubdiagonal = Vector<T>.Create(RowCount,
              storage.Values, storage.Offset, 1);
            for (int row = 0; row < vector.Length; row++)
            {
              currentSubdiagonal.AddScaledInPlace(Operations<T>.Multiply(factor, vector[row]), denseVector);
              currentSubdiagonal.Storage = new Collections.ArraySlice<T>(currentSubdiagonal.Storage.Values,
                currentSubdiagonal.Storage.Offset + 1 + storage.LeadingDimension,
                currentSubdiagonal.Storage.Stride);
              currentSubdiagonal.Length--;
              denseVector.Storage = denseVector.Storage.Increment();
              denseVector.Length--;
            }
          }
        }
      }
      return this;
    }

    /// <summary>
    /// Adds an outer product to the matrix.
    /// </summary>
    /// <param name="factor">A scalar factor to be multiplied with the outer
    /// product, before it is added to the matrix.</param>
    /// <param name="left">The first factor in the product.</param>
    /// <param name="right">The transposed second factor in the product.</param>
    public SymmetricMatrix<T> AddSymmetricOuterProduct(T factor, Vector<T> left, Vector<T> right)
    {
      if (left == null)
        throw new ArgumentNullException("left");
      if (right == null)
        throw new ArgumentNullException("right");

      if (left.Length != RowCount)
        throw new DimensionMismatchException(DimensionType.Length, "left", DimensionType.Row);
      if (right.Length != RowCount)
        throw new DimensionMismatchException(DimensionType.Length, "right", DimensionType.Row);

      if (Operations<T>.IsZero(factor))
        return this;

      var denseLeft = left as DenseVector<T>;
      if (object.ReferenceEquals(denseLeft, null))
      {
        denseLeft = left.ToDenseVector();
      }
      var denseRight = right as DenseVector<T>;
      if (object.ReferenceEquals(denseRight, null))
      {
        denseRight = right.ToDenseVector();
      }
      CoreImplementations<T>.LinearAlgebra.SymmetricRankUpdate(
        get_WH().StorageTriangle, RowCount,
        factor, denseLeft.Storage, denseRight.Storage, storage);

      return this;
    }

    /// <summary>
    /// Adds the product of the factor and a matrix to another matrix.
    /// </summary>
    /// <param name="factor">The scalar coefficient to multiply the symmetric outer matrix product
    /// of <paramref name="matrix1"/> with <paramref name="matrix2"/> with</param>
    /// <param name="matrix1">The first matrix to pair for multiplication; only the
    /// coeffients in the riangle of <paramref name="matrix1"/> that correspond in relative
    /// position to the half to be updated are paired.</param>
    /// <param name="matrix2">The second matrix to pair for multiplication; only the
    /// coeffients in the specified triangle of <paramref name="matrix2"/> that correspond
    /// in relative position to the half to be updated are paired.</param>
    /// <returns>A reference to the modified matrix.</returns>
    /// <remarks>
    /// The matrix <paramref name="matrix1"/> is paired with the transpose of matrix
    /// <paramref name="matrix2"/>. Only those elements are taken from <paramref name="matrix1"/> and
    /// <paramref name="matrix2"/> that contribute to the elements in the updated half of
    /// the matrix <c>this</c>.
    /// </remarks>
    /// <exception cref="DimensionMismatchException">The dimensions of <paramref name="matrix1"/>
    /// or <paramref name="matrix2"/> do not correspond to the dimensions of this
    /// or otherwise do not match those of the other matrix.</exception>
    public SymmetricMatrix<T> AddSymmetricOuterProduct(T factor, Matrix<T> matrix1, Matrix<T> matrix2)
    {
      if (matrix1 == null)
        throw new ArgumentNullException("matrix1");
      if (matrix2 == null)
        throw new ArgumentNullException("matrix2");

      if (matrix1.ColumnCount != matrix2.ColumnCount)
        throw new DimensionMismatchException(DimensionType.Column, "matrix1", DimensionType.Column, "matrix2");
      if (matrix1.RowCount != RowCount)
        throw new DimensionMismatchException(DimensionType.Row, "matrix1", DimensionType.Row);
      if (matrix2.RowCount != RowCount)
        throw new DimensionMismatchException(DimensionType.Row, "matrix2", DimensionType.Row);

      if (Operations<T>.IsZero(factor))
        return this;

      var denseMatrix1 = matrix1 as DenseMatrix<T>;
      if (object.ReferenceEquals(denseMatrix1, null))
      {
        denseMatrix1 = matrix1.ToDenseMatrix();
      }
      var denseMatrix2 = matrix2 as DenseMatrix<T>;
      if (object.ReferenceEquals(denseMatrix2, null))
      {
        denseMatrix2 = matrix2.ToDenseMatrix();
      }
      var transposeOperation = TransposeOperation.None;
      if (denseMatrix1.ElementOrder == MatrixElementOrder.RowMajor)
      {
        if (denseMatrix2.ElementOrder == MatrixElementOrder.RowMajor)
        {
          transposeOperation = TransposeOperation.Transpose;
        }
        else
        {
          denseMatrix1 = denseMatrix1.ToDenseMatrix();
        }
      }
      else
      {
        if (denseMatrix2.ElementOrder == MatrixElementOrder.RowMajor)
        {
          denseMatrix2 = denseMatrix2.ToDenseMatrix();
        }
        else
        {
          // Nothing special to do here, everything is column-major.
        }
      }

      CoreImplementations<T>.LinearAlgebra.SymmetricRankUpdate(
        get_WH().StorageTriangle, transposeOperation, RowCount, matrix1.ColumnCount,
        factor, denseMatrix1.Storage, denseMatrix2.Storage, Operations<T>.One, storage);

      return this;
    }

    /// <summary>
    /// Subtracts an outer product from the matrix.
    /// </summary>
    /// <param name="matrix">A factor in the outer product.
    /// The second factor is resulting from transposing this matrix.</param>
    /// <remarks>
    /// <para>
    /// The method stores the resulting matrix in <c>this</c> and returns a reference to the
    /// matrix.
    /// </para>
    /// </remarks>
    public SymmetricMatrix<T> SubtractOuterProduct(Matrix<T> matrix)
    {
      return AddOuterProduct(Operations<T>.MinusOne, matrix);
    }

    /// <summary>
    /// Adds an outer product to the matrix.
    /// </summary>
    /// <param name="matrix">A factor in the outer product.
    /// The second factor is resulting from transposing this matrix.</param>
    /// <remarks>
    /// <para>
    /// The method stores the resulting matrix in <c>this</c> and returns a reference to the
    /// matrix.
    /// </para>
    /// </remarks>
    public SymmetricMatrix<T> AddOuterProduct(Matrix<T> matrix)
    {
      return AddOuterProduct(Operations<T>.One, matrix);
    }

    /// <summary>
    /// Adds an outer product to the matrix.
    /// </summary>
    /// <param name="factor">The factor to multiply the resulting outer product with before
    /// adding it.</param>
    /// <param name="matrix">A factor in the outer product.
    /// The second factor is resulting from transposing this matrix.</param>
    /// <remarks>
    /// <para>
    /// The method stores the resulting matrix in <c>this</c> and returns a reference to the
    /// matrix.
    /// </para>
    /// </remarks>
    public SymmetricMatrix<T> AddOuterProduct(T factor, Matrix<T> matrix)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");

      if (matrix.RowCount != RowCount)
        throw IV.O("matrix");

      if (Operations<T>.IsZero(factor))
        return this;

      var denseMatrix = matrix as DenseMatrix<T>;
      if (object.ReferenceEquals(denseMatrix, null))
      {
        denseMatrix = matrix.ToDenseMatrix();
      }

      var transposeOperation = denseMatrix.ElementOrder == MatrixElementOrder.ColumnMajor
        ? TransposeOperation.None
        : TransposeOperation.Transpose;

      CoreImplementations<T>.LinearAlgebra.SymmetricRankUpdate(get_WH().StorageTriangle, transposeOperation, RowCount, denseMatrix.ColumnCount,
        factor, denseMatrix.Storage, Operations<T>.One, storage);

      return this;
    }

    /// <summary>
    /// Overrides the <see cref="LinearOperator{T}.MultiplySymmetric" /> method.
    /// </summary>
    /// <param name="vector">The vector to be multiplied from the right.</param>
    /// <returns>
    /// The scalar acquired from multiplying the vector with the matrix and the vector.
    /// </returns>
    /// <exception cref="DimensionMismatchException"><paramref name="vector" /> has a different
    /// dimension than the matrix has rows and columns.</exception>
    /// <remarks>
    /// <para>
    /// The matrix must be square.
    /// </para>
    /// </remarks>
    public T MultiplySymmetric(Vector<T> vector)
    {
      if (vector.Length != RowCount)
        throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);

      var intermediateResult = Vector<T>.Create(vector.Length);
      LinearOperator<T>.MultiplyInto(this, vector, intermediateResult);

      return intermediateResult.DotProduct(vector);
    }

    /// <summary>
    /// Multiplies each row and each column of the matrix by the corresponding factor.
    /// </summary>
    /// <param name="factors">The scale factors.</param>
    /// <returns>A reference to the modified matrix.</returns>
    public SymmetricMatrix<T> ScaleRowsAndColumns(Vector<T> factors)
    {
      if (get_WH().IsStoredInLowerTriangle)
      {
        for (int cm = 0; cm < ColumnCount; cm++)
        {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(ColumnCount - cm, factors[cm], storage.ColumnFrom(cm, cm));
        }
        for (int rm = 0; rm < RowCount; rm++)
        {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(rm + 1, factors[rm], storage.Row(rm));
        }
      }
      else
      {
        for (int cm = 0; cm < ColumnCount; cm++)
        {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(cm + 1, factors[cm], storage.Column(cm));
        }
        for (int rm = 0; rm < RowCount; rm++)
        {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(RowCount - rm, factors[rm], storage.RowFrom(rm, rm));
        }
      }
      return this;
    }

    /// <summary>
    /// Divides each row and each column of the matrix by the corresponding factor.
    /// </summary>
    /// <param name="factors">The scale factors.</param>
    /// <returns>A reference to the modified matrix.</returns>
    public SymmetricMatrix<T> UnscaleRowsAndColumns(Vector<T> factors)
    {
      if (get_WH().IsStoredInLowerTriangle)
      {
        for (int cm = 0; cm < ColumnCount; cm++)
        {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(ColumnCount - cm, Operations<T>.Reciprocal(factors[cm]), storage.ColumnFrom(cm, cm));
        }
        for (int rm = 0; rm < RowCount; rm++)
        {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(rm + 1, Operations<T>.Reciprocal(factors[rm]), storage.Row(rm));
        }
      }
      else
      {
        for (int cm = 0; cm < ColumnCount; cm++)
        {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(cm + 1, Operations<T>.Reciprocal(factors[cm]), storage.Column(cm));
        }
        for (int rm = 0; rm < RowCount; rm++)
        {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(RowCount - rm, Operations<T>.Reciprocal(factors[rm]), storage.RowFrom(rm, rm));
        }
      }
      return this;
    }

    /// <summary>
    /// Overrides <see cref="LinearOperator{T}.MultiplyInPlace(T)" />.
    /// </summary>
    /// <param name="factor">The value to multiply the operator with.</param>
    /// <returns>A reference to the modified operator.</returns>
    public override Matrix<T> MultiplyInPlace(T factor)
    {
      if (Operations<T>.IsOne(factor))
        return this;

      if (get_WH().IsStoredInLowerTriangle)
      {
        for (int cm = 0; cm < ColumnCount; cm++)
        {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(ColumnCount - cm, factor, storage.ColumnFrom(cm, cm));
        }
      }
      else
      {
        for (int cm = 0; cm < ColumnCount; cm++)
        {
          CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(cm + 1, factor, storage.Column(cm));
        }
      }
      return this;
    }

    /// <summary>
    /// Overrides <see cref="LinearOperator{T}.ElementwiseMultiplyInPlace" />.
    /// </summary>
    /// <param name="matrix">The matrix to multiply elementwise with.</param>
    /// <returns>
    /// A reference to the modified linear operator (<c>this</c>in C# or <c>Me</c> in Visual Basic).
    /// </returns>
    public override Matrix<T> ElementwiseMultiplyInPlace(Matrix<T> matrix)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");
      if (!matrix.IsSymmetrical)
        SAB.V("'matrix' must be a symmetrical matrix.");
      if (RowCount != matrix.RowCount)
        throw IV.O("matrix");
      if (ColumnCount != matrix.ColumnCount)
        throw IV.V("matrix");

      for (int i = 0; i < RowCount; i++)
      {
        for (int j = 0; j <= i; j++)
        {
          SetValue(Operations<T>.Multiply(GetValue(i, j), matrix.GetValue(i, j)), i, j);
        }
      }

      return this;
    }

    /// <summary>
    /// Overrides <see cref="LinearOperator{T}.MultiplyCore(MatrixOperationSide, TransposeOperation, Matrix{T}, TransposeOperation, Matrix{T})" />.
    /// </summary>
    /// <param name="side">Specifies whether the transpose is used as left or right factor.</param>
    /// <param name="leftOperation">The transpose operation applied to the matrix.</param>
    /// <param name="matrix">The matrix to multiply with the operator.</param>
    /// <param name="rightOperation">The transpose operation applied to the resulting product.</param>
    /// <param name="result">The matrix into which to store the resulting product.</param>
    /// <returns>The product of the matrix and the linear operator.</returns>
    protected internal override Matrix<T> MultiplyCore(MatrixOperationSide side,
      TransposeOperation leftOperation, Matrix<T> matrix, TransposeOperation rightOperation, Matrix<T> result)
    {
      if (matrix == null)
        throw new ArgumentNullException("matrix");

      if (matrix is TriangularMatrix<T>)
      {
        return matrix.MultiplyCore(
          side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left,
          rightOperation, this, leftOperation, result);
      }

      int rows, columns;

      var elementOrder = (rightOperation & TransposeOperation.Transpose) == 0
        ? MatrixElementOrder.ColumnMajor
        : MatrixElementOrder.RowMajor;

      if (side == MatrixOperationSide.Right)
      {
        rows = RowCount;
        if (rightOperation == TransposeOperation.None || rightOperation == TransposeOperation.Conjugate)
        {
          if (ColumnCount != matrix.RowCount)
            throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
          columns = matrix.ColumnCount;
        }
        else
        {
          if (ColumnCount != matrix.ColumnCount)
            throw IV.V("matrix");
          columns = matrix.RowCount;
        }
      }
      else
      {
        columns = RowCount;
        if (rightOperation == TransposeOperation.None || rightOperation == TransposeOperation.Conjugate)
        {
          if (matrix.ColumnCount != RowCount)
            throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
          rows = matrix.RowCount;
        }
        else
        {
          if (matrix.RowCount != RowCount)
            throw IV.O("matrix");
          rows = matrix.ColumnCount;
        }
      }

      DenseMatrix<T> denseMatrix = matrix as DenseMatrix<T>;
      if (!object.ReferenceEquals(denseMatrix, null))
      {
        if (denseMatrix.ElementOrder == MatrixElementOrder.RowMajor)
        {
          if (rightOperation == TransposeOperation.None || rightOperation == TransposeOperation.Conjugate)
            rightOperation = TransposeOperation.Transpose;
          else
            rightOperation = TransposeOperation.None;
          elementOrder = elementOrder == MatrixElementOrder.ColumnMajor
            ? MatrixElementOrder.RowMajor
            : MatrixElementOrder.ColumnMajor;
        }
      }
      else
      {
        if (rightOperation == TransposeOperation.None || rightOperation == TransposeOperation.Conjugate)
        {
          denseMatrix = matrix.ToDenseMatrix();
        }
        else
        {
          denseMatrix = matrix.Transpose().ToDenseMatrix();
          rightOperation = TransposeOperation.None;
        }
      }

      DenseMatrix<T> denseResult = result as DenseMatrix<T>;
      if (object.ReferenceEquals(denseResult, null))
      {
        denseResult = new DenseMatrix<T>(rows, columns, elementOrder);
      }
      else if (denseResult.ElementOrder != elementOrder)
      {
        denseResult.CloneData(elementOrder);
      }

      if (denseMatrix.ElementOrder == MatrixElementOrder.ColumnMajor)
      {
        side = side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left;
        CoreImplementations<T>.LinearAlgebra.SymmetricMultiplyAndAddInPlace(side,
          get_WH().StorageTriangle, rows, columns,
          Operations<T>.One, storage, denseMatrix.Storage, Operations<T>.Zero, denseResult.Storage);
      }
      else
      {
        CoreImplementations<T>.LinearAlgebra.SymmetricMultiplyAndAddInPlace(side,
          get_WH().StorageTriangle, columns, rows,
          Operations<T>.One, storage, denseMatrix.Storage, Operations<T>.Zero, denseResult.Storage);
      }

      return denseResult.CopyTo(result);
    }

    /// <summary>
    /// Overrides the <see cref="LinearOperator{T}.MultiplyAsLeftCore" /> method.
    /// </summary>
    /// <param name="transpose">The transpose operation applied to this linear operator.</param>
    /// <param name="right">The vector is to be transformed by the product
    /// or transposed product of this operator.</param>
    /// <param name="result">The vector in which to store the result of the product.</param>
    /// <returns>A vector representing the result (<paramref name="result"/> if not null).</returns>
    protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
    {
      IV.O(this, right, transpose, result);
      var denseVector = right.AsDenseVector();

      var denseResult = result as DenseVector<T>;
      if (object.ReferenceEquals(denseResult, null))
      {
        denseResult = Vector<T>.Create(RowCount);
      }

      CoreImplementations<T>.LinearAlgebra.SymmetricMultiplyAndAddInPlace(get_WH().StorageTriangle, RowCount,
        Operations<T>.One, storage, denseVector.Storage, Operations<T>.Zero, denseResult.Storage);

      return denseResult.CopyTo(result);
    }

    /// <summary>
    /// Overrides the <see cref="LinearOperator{T}.MultiplyAndAddAsLeftFactorCore" /> method.
    /// </summary>
    /// <param name="leftFactor">The value to scale the result vector with beforehand.</param>
    /// <param name="left">The vector in whose values to add the product, premultiplied by <paramref name="productFactor"/>.</param>
    /// <param name="productFactor">The value to multiply the matrix-vector product with.</param>
    /// <param name="transpose">The transpose operation applied to the linear operator.</param>
    /// <param name="rightFactor">The vector to multiply with the matrix.</param>
    /// <param name="result">The vector in which to store the result.</param>
    /// <returns>The result as given by the parameter <c>result</c>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="right"/> or <paramref name="result"/> are
    /// <c>null</c> references.</exception>
    /// <exception cref="DimensionMismatchException"><paramref name="rightFactor" /> or
    /// <paramref name="result" /> do not correspond to the dimensions of this operator.</exception>
    /// <remarks>
    /// <para>Performs the following operation:
    /// <c><paramref name="result"/> = <paramref name="leftFactor"/><paramref name="left"/>
    /// + <paramref name="productFactor"/>T(<c><paramref name="transpose"/></c>)
    /// * <c><paramref name="this"/></c> * <c><paramref name="rightFactor"/></c></para>
    /// </remarks>
    protected internal override Vector<T> MultiplyAndAddAsLeftFactorCore(
      T leftFactor,
      Vector<T> left,
      T productFactor,
      TransposeOperation transpose,
      Vector<T> rightFactor,
      Vector<T> result)
    {
      IV.O(this, rightFactor, transpose, result);
      var denseVector = rightFactor.AsDenseVector();

      var denseResult = result as DenseVector<T>;
      if (object.ReferenceEquals(denseResult, null))
      {
        denseResult = left.AsDenseVector();
      }
      else
      {
        left.CopyTo(denseResult);
      }

      CoreImplementations<T>.LinearAlgebra.SymmetricMultiplyAndAddInPlace(get_WH().StorageTriangle, RowCount,
        productFactor, storage, denseVector.Storage, leftFactor, denseResult.Storage);

      return denseResult.CopyTo(result);
    }

    /// <summary>
    /// Returns the transpose of the matrix.
    /// </summary>
    /// <returns>The transpose of the matrix.</returns>
    /// <remarks>
    /// Since the matrix is symmetric, a shallow copy of <c>this</c> is returned.
    /// </remarks>
    public override Matrix<T> Transpose()
    {
      return ShallowCopy();
    }

    /// <summary>
    /// Overrides the corresponding overload of the <see cref="LinearOperator{T}.GetCholeskyDecomposition" />
    /// method.
    /// </summary>
    /// <returns>The Cholesky decomposition of the symmetric matrix.</returns>
    public override CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix)
    {
      return HK<T>.O.AB(this, overwriteMatrix);
    }

    /// <summary>
    /// Returns the symmetric indefinite decomposition of the matrix.
    /// </summary>
    /// <returns>The symmetric indefinite decomposition of the matrix.</returns>
    public override IndefiniteDecomposition<T> GetSymmetricIndefiniteDecomposition(bool overwriteMatrix)
    {
      return HK<T>.O.BB(this, overwriteMatrix);
    }

    /// <summary>
    /// Returns the eigenvalue decomposition of the matrix.
    /// </summary>
    /// <returns>The eigenvalue decomposition of the matrix.</returns>
    public override EigenvalueDecomposition<T> GetEigenvalueDecomposition(bool overwriteMatrix)
    {
      return HK<T>.O.EB(this, overwriteMatrix);
    }

    /// <summary>
    /// Overrides <see cref="LinearOperator{T}.SolveInto(TransposeOperation, Vector{T}, Vector{T})" />.
    /// </summary>
    /// <param name="operation">The operation to apply to the matrix before solving.</param>
    /// <param name="rightHandSide">The right hand side of the linear equation to solve.</param>
    /// <param name="result">The result vector.</param>
    /// <returns>A reference to the object (<c>this</c> in C#).</returns>
    public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
    {
      LinearOperator<T>.WH(rightHandSide, "rightHandSide");

      var cholesky = GetCholeskyDecomposition();
      if (cholesky.TryDecompose())
      {
        return cholesky.SolveInto(operation, rightHandSide, result);
      }
      return GetSymmetricIndefiniteDecomposition().SolveInto(operation, rightHandSide, result);
    }

    /// <summary>
    /// Overrides <see cref="LinearOperator{T}.SolveInto(TransposeOperation, Matrix{T}, Matrix{T})" />.
    /// </summary>
    /// <param name="operation">The operation to apply to the matrix before solving.</param>
    /// <param name="rightHandSide">The right hand side of the linear equation to solve.</param>
    /// <param name="result">The result vector.</param>
    /// <returns>A reference to the object (<c>this</c> in C#).</returns>
    public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
    {
      LinearOperator<T>.WH(rightHandSide, "rightHandSide");

      var cholesky = GetCholeskyDecomposition();
      if (cholesky.TryDecompose())
      {
        return cholesky.SolveInto(operation, rightHandSide, result);
      }
      return GetSymmetricIndefiniteDecomposition().SolveInto(operation, rightHandSide, result);
    }

    /// <summary>
    /// Overrides <see cref="Matrix{T}.GetDeterminant" />.
    /// </summary>
    /// <returns>The determinant of the matrix.</returns>
    /// <exception cref="ArgumentException">The matrix is not invertible or otherwise invalid.</exception>
    public override T GetDeterminant()
    {
      var cholesky = GetCholeskyDecomposition();
      if (cholesky.TryDecompose())
      {
        return cholesky.GetDeterminant();
      }
      return GetSymmetricIndefiniteDecomposition().GetDeterminant();
    }

    /// <summary>
    /// Overrides the corresponding overload of the <see cref="LinearOperator{T}.GetInverse" />
    /// method.
    /// </summary>
    /// <returns>The inverse of the matrix.</returns>
    /// <exception cref="ArgumentException">The matrix is singular.</exception>
    public override Matrix<T> GetInverse(bool overwrite)
    {
      var cholesky = GetCholeskyDecomposition(overwrite);
      if (cholesky.TryDecompose())
      {
        return cholesky.GetInverse(true);
      }
      var symmetricDecomposition = GetSymmetricIndefiniteDecomposition(overwrite);
      return symmetricDecomposition.GetInverse(true);
    }

    /// <summary>
    /// Overrides <see cref="LinearOperator{T}.IsSingular" />.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the operator is (algebraically) singular; otherwise, <c>false</c>.
    /// </returns>
    public override bool IsSingular()
    {
      var cholesky = GetCholeskyDecomposition();
      if (cholesky.TryDecompose())
      {
        return cholesky.IsSingular();
      }
      return GetSymmetricIndefiniteDecomposition().IsSingular();
    }

    /// <summary>
    /// Overrides <see cref="LinearOperator{T}.EstimateConditionNumber" />.
    /// </summary>
    /// <returns>An estimate of the condition of the matrix.</returns>
    public override T EstimateConditionNumber()
    {
      var cholesky = GetCholeskyDecomposition();
      if (cholesky.TryDecompose())
      {
        return cholesky.EstimateConditionNumber();
      }
      return GetSymmetricIndefiniteDecomposition().EstimateConditionNumber();
    }

    /// <summary>
    /// Returns the eigenvalues of the matrix.
    /// </summary>
    /// <returns>The eigenvalues of the matrix.</returns>
    /// <remarks>
    /// The eigenvalues are automatically sorted in ascending order.
    /// </remarks>
    public DenseVector<T> GetEigenvalues()
    {
      return GetEigenvalueDecomposition().Eigenvalues.AsDenseVector();
    }

    /// <summary>
    /// Gets the storage specification of the matrix.
    /// </summary>
    /// <value>The two-dimensional array that specifies the storage characteristics.</value>
    internal Collections.Array2D<T> Storage
    {
      get { return storage; }
    }

    /// <summary>
    /// Gets an object data for serialization.
    /// </summary>
    /// <param name="info">A serialization info object where the object data is to be stored.</param>
    /// <param name="context">A serialization stream context object.</param>
    /// <exception cref="ArgumentNullException"><paramref name="info" /> is <c>null</c>.</exception>
    [SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new ArgumentNullException("info");

      base.GetObjectData(info, context);

      var serializedValues = ToArray();
      info.AddValue("uplo", (int)get_WH().StorageTriangle);
      info.AddValue("values", serializedValues, serializedValues.GetType());
    }

    private class DebugView
    {
      private SymmetricMatrix<T> matrix;

      public DebugView(SymmetricMatrix<T> matrix)
      {
        this.matrix = matrix;
      }

      public RowCollection<T> Rows => matrix.Rows;
      public ColumnCollection<T> Columns => matrix.Columns;
      public MatrixTriangle StorageTriangle => matrix.get_WH().StorageTriangle;
    }
  }
}
