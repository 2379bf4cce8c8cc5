namespace Extreme.Mathematics.Generic {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using Extreme.Collections;
    using Extreme.Mathematics.LinearAlgebra;
    using Extreme.Mathematics.Generic.LinearAlgebra;
    using Extreme.Mathematics;
    using Extreme.Statistics;
 
    /// <summary>
    /// Represents the base class for matrices with elements of a generic type.
    /// </summary>
    [DebuggerDisplay("{RowCount}x{ColumnCount} {Structure} {GetType().Name}")]
    [DebuggerTypeProxy(typeof(Matrix<>.MatrixDebugView))]
    public abstract partial class Matrix<T> : LinearOperator<T>, IFormattable, IDisposable,
            ISummarizable, IEquatable<Matrix<T>>, LinearAlgebra.IDenseStorage, IStructuralEquatable {
        #region Private fields

        private ArrayAttributes arrayAttributes;
        #endregion
        #region Abstract element access
        /// <summary>
        /// Gets the value at the specified position.
        /// </summary>
        /// <param name="row">The zero-based index of the row.</param>
        /// <param name="column">The zero-based index of the column.</param>
        /// <returns>The value at the specified position.</returns>
        public abstract T GetValue(int row, int column);

        /// <summary>
        /// Sets the value at the specified position.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <param name="row">The zero-based index of the row.</param>
        /// <param name="column">The zero-based index of the column.</param>
        public abstract void SetValue(T value, int row, int column);
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Matrix{T}" /> class
        /// </summary>
        /// <param name="rowCount">Number of rows in the matrix.</param>
        /// <param name="columnCount">Number of columns in the matrix.</param>
        /// <param name="attributes">
        /// The <see cref="ArrayAttributes" /> of the matrix.
        /// </param>
        protected Matrix(int rowCount, int columnCount, ArrayAttributes attributes)
            : base(rowCount, columnCount) {
                // The license is validated before any state is set, so a failed validation leaves
                // no partly built matrix.
                License.Validate();
                this.arrayAttributes = attributes;
        }

        // This constructor is used by the deserialization process
        /// <summary>
        /// Initializes a new instance of the <see cref="Matrix{T}"/> class during deserialization.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object containing
        /// the information required to deserialize an object.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object containing 
        /// the source and destination of the serialized object.</param>
		protected Matrix( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
			: base(info, context) {
			// Attributes are stored as a 32-bit integer under the key "attributes", and this cast
			// must stay in step with whatever serializes them.
			attributes = (ArrayAttributes)info.GetInt32( "attributes" );
		}
		#endregion
		#region Field accessors

		/// <summary>
		/// Internal so subclasses and helpers in the assembly can change structure flags directly;
		/// the hidden debugger attributes keep stepping from entering these accessors.
		/// </summary>
		internal ArrayAttributes attributes {
			[System.Diagnostics.DebuggerHidden()]
			get { return this.arrayAttributes; }
			[System.Diagnostics.DebuggerHidden()]
			set { this.arrayAttributes = value; }
		}
		#endregion
#region Internal methods
		/// <summary>
		/// When no result matrix is given, a dense one of the requested size is created; a supplied
		/// result is only size-checked and is then overwritten by the caller.
		/// </summary>
		internal Matrix<T> CheckResultSizeOnMultiply( Matrix<T> result, int rowCount, int columnCount ) {
			if (result == null) {
				result = Matrix<T>.Create( rowCount, columnCount );
			} else {
				CheckSizeOnMultiply( result, "matrix" );
			}
			return result;
		}

		/// <summary>
		/// Same contract as the multiply check, except that a missing result is created as a sparse
		/// matrix.
		/// </summary>
		internal Matrix<T> ReplaceOrCreateResultMatrix( Matrix<T> result, int rowCount, int columnCount ) {
            if (result == null) {
                result = Matrix<T>.CreateSparse(rowCount, columnCount);
            } else {
                CheckSizeOnMultiply(result, "matrix");
            }
            return result;
        }
        #endregion
#region Static constructors for dense matrices

        /// <summary>
        /// Creates a <see cref="DenseMatrix{T}">DenseMatrix</see> matrix with the specified
        /// numbers of rows and columns.
        /// </summary>
        /// <param name="rowCount">Number of rows in the matrix.</param>
        /// <param name="columnCount">Number of columns in the matrix.</param>
        /// <returns>The created matrix.</returns>
        /// <remarks>The method returns a <see cref="DenseMatrix{T}">DenseMatrix</see>.</remarks>
		public static DenseMatrix<T> Create( int rowCount, int columnCount ) {
			return new DenseMatrix<T>( rowCount, columnCount );
		}
		/// <summary>
		/// Creates a <see cref="DenseMatrix{T}">DenseMatrix</see> matrix
		/// from an existing array.
		/// </summary>
		/// <param name="values">The array of values for the matrix.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks>The method returns a <see cref="DenseMatrix{T}">DenseMatrix</see>.</remarks>
		/// <exception cref="ArgumentNullException"><paramref name="values" /> is <see langword="null" />.
		///</exception>
		/// <example>
		/// <code language="VB">
		/// Dim x As Matrix
		/// x = Matrix.Create(New System.Double(,) {{1, 0}, {0, 1}})
		/// </code>
		/// </example>
		public static DenseMatrix<T> Create( T[,] values ) {
			return new DenseMatrix<T>( values );
		}
		/// <summary>
		/// Creates a new <see cref="LinearAlgebra.Matrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="values">The values for the new matrix.</param>
		/// <param name="elementOrder">The element order.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks>
		/// <para>When the <paramref name="elementOrder" /> is <see cref="MatrixElementOrder.ColumnMajor" />
		/// the array is used as follows:</para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[i + rowCount * j];</c>
		/// </para>
		/// <para>When the <paramref name="elementOrder" /> is <see cref="MatrixElementOrder.RowMajor" />
		/// the array is used as follows:</para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[i * columnCount + j];</c>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="values" /> is
		///		<see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="values" /> does not
		///		have the correct number of elements for a matrix of size <paramref name="rowCount" />
		///		x <paramref name="columnCount" />.</exception>
		/// <example>
		/// <code language="VB">
		/// Dim x As Matrix
		/// x = Matrix.Create(New System.Double() {1, 0, 0, 1})
		/// </code>
		/// </example>
		/// <seealso cref="MatrixElementOrder" />
		public static DenseMatrix<T> Create( int rowCount, int columnCount, T[] values,
			MatrixElementOrder elementOrder ) {
			// Defaults to copying the caller's array.
			return Create( rowCount, columnCount, values, elementOrder, false );
		}
		/// <summary>
		/// Creates a new <see cref="LinearAlgebra.Matrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="values">The values for the new matrix.</param>
		/// <param name="reuseComponentArray">If <see langword="true" />, <paramref name="values" />
		///		is reused for the matrix.</param>
		/// <param name="elementOrder">The element order.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks>
		/// <para>When the <paramref name="elementOrder" /> is <see cref="MatrixElementOrder.ColumnMajor" />
		/// the array is used as follows:</para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[i + rowCount * j];</c>
		/// </para>
		/// <para>When the <paramref name="elementOrder" /> is <see cref="MatrixElementOrder.RowMajor" />
		/// the array is used as follows:</para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[i * columnCount + j];</c>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="values" /> is
		///		<see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="values" /> does not
		///		have the correct number of elements for a matrix of size <paramref name="rowCount" />
		///		x <paramref name="columnCount" />.</exception>
		/// <seealso cref="MatrixElementOrder" />
		public static DenseMatrix<T> Create( int rowCount, int columnCount, T[] values,
				MatrixElementOrder elementOrder, bool reuseComponentArray ) {
			// Unless the caller opts in to sharing, the array is cloned so later changes to the
			// caller's array do not reach the matrix.
			if (!reuseComponentArray) {
				values = (T[])values.Clone();
			}
			// The stride is the leading dimension: the row count for column-major storage and the
			// column count otherwise. For a 3x4 column-major matrix, X[1,2] is values[1 + 3*2] =
			// values[7].
			if (elementOrder == MatrixElementOrder.ColumnMajor) {
				return new DenseMatrix<T>( rowCount, columnCount, values, 0, rowCount,
					MatrixElementOrder.ColumnMajor );
			} else {
				// Any order other than ColumnMajor is passed through with the column count as
				// stride.
				return new DenseMatrix<T>( rowCount, columnCount, values, 0, columnCount, elementOrder );
			}
		}
		/// <summary>
		/// Creates a new <see cref="LinearAlgebra.Matrix{T} " />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="values">The values for the new matrix.</param>
		/// <param name="offset">The offset into <paramref name="values" />.</param>
		/// <param name="stride">The stride.</param>
		/// <param name="elementOrder">The element order.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks>
		/// <para>When <paramref name="elementOrder" /> is <see cref="MatrixElementOrder.ColumnMajor" />,
		/// the array is used as follows:</para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[offset + i + stride * j];</c>
		/// </para>
		/// <para>When <paramref name="elementOrder" /> is <see cref="MatrixElementOrder.RowMajor" />,
		/// the array is used as follows:</para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[offset + i * stride + j];</c>
		/// </para>
		/// <para>
		/// The elements of <paramref name="values" /> are always reused.
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="values" /> is
		///		<see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="values" /> does not
		///		have the correct number of elements for a matrix of size <paramref name="rowCount" />
		///		x <paramref name="columnCount" />.</exception>
		/// <seealso cref="MatrixElementOrder" />
		public static DenseMatrix<T> Create( int rowCount, int columnCount, T[] values,
			int offset, int stride, MatrixElementOrder elementOrder ) {
			// The array is used as is. Offset and stride let the matrix be a window into a larger
			// buffer, so writes through the matrix change that buffer.
			return new DenseMatrix<T>( rowCount, columnCount, values, offset, stride, elementOrder );
		}
		/// <summary>
		/// Creates a new <see cref="LinearAlgebra.Matrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="values">The values for the new matrix.</param>
		/// <param name="elementOrder">The element order.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks>
		/// <para>When <paramref name="elementOrder" /> is <see cref="MatrixElementOrder.ColumnMajor" />,
		/// the array is used as follows:</para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[values.Offset + i + values.LeadingDimension * j];</c>
		/// </para>
		/// <para>When <paramref name="elementOrder" /> is <see cref="MatrixElementOrder.RowMajor" />,
		/// the array is used as follows:</para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[values.Offset + i * values.LeadingDimension + j];</c>
		/// </para>
		/// <para>
		/// The elements of <paramref name="values" /> are always reused.
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="values" /> is
		///		<see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="values" /> does not
		///		have the correct number of elements for a matrix of size <paramref name="rowCount" />
		///		x <paramref name="columnCount" />.</exception>
		/// <seealso cref="MatrixElementOrder" />
		public static DenseMatrix<T> Create( int rowCount, int columnCount, Extreme.Collections.Array2D<T> values,
			MatrixElementOrder elementOrder ) {
			// The matrix shares the Array2D's underlying array, offset and leading dimension, so
			// the two views see each other's changes.
			return new DenseMatrix<T>( rowCount, columnCount, values.Values, values.Offset,
				values.LeadingDimension, elementOrder );
		}

		/// <summary>
		/// Creates a <see cref="LinearAlgebra.Matrix{T}" /> filled with the given
		/// value.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="value">The value to fill the matrix with.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks>The method returns a <see cref="DenseMatrix{T}">DenseMatrix</see>.</remarks>
		public static DenseMatrix<T> Create( int rowCount, int columnCount, T value ) {
			return new DenseMatrix<T>( rowCount, columnCount, value );
		}

        /// <summary>
        /// Creates a <see cref="LinearAlgebra.Matrix{T}" /> filled with the results
        /// of the given function.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="initializer">The function value to initialize the elements of the
        /// matrix.</param>
        /// <returns>The created matrix.</returns>
        /// <remarks>The method returns a <see cref="DenseMatrix{T}">DenseMatrix</see>.</remarks>
        public static DenseMatrix<T> Create(int rowCount, int columnCount, Func<int, int, T> initializer) {
            return new DenseMatrix<T>(rowCount, columnCount, initializer);
        }

        /// <summary>
        /// Creates a <see cref="LinearAlgebra.Matrix{T}" /> of same value for all
        /// elements.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="value">The fill value.</param>
        /// <returns>The created matrix.</returns>
        /// <remarks>The method returns a <see cref="ConstantMatrix{T}">ConstantMatrix</see>.</remarks>
        public static ConstantMatrix<T> CreateConstant(int rowCount, int columnCount, T value) {
            return new ConstantMatrix<T>(rowCount, columnCount, value);
        }
        #endregion

        #region Static constructors for banded matrices

        /// <summary>
        /// Creates a <see cref="LinearAlgebra.Matrix{T}" /> of given dimensions with bands of nonzero
        /// elements.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="lowerBandwidth">Lower bandwidth, i.e. the number of
        /// sub-diagonals of nonzero elements.</param>
        /// <param name="upperBandwidth">Upper bandwidth, i.e. the number of
        /// super-diagonals of nonzero elements.</param>
        /// <returns>The created matrix.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="lowerBandwidth" /> or
        ///		<paramref name="upperBandwidth" /> are negative.</exception>
        /// <remarks>The method returns a <see cref="BandMatrix{T}" />.</remarks>
        public static BandMatrix<T> CreateBanded(int rowCount, int columnCount,
            int lowerBandwidth, int upperBandwidth) {
            return new BandMatrix<T>(rowCount, columnCount, lowerBandwidth, upperBandwidth, false);
        }

        /// <summary>
		/// Creates a <see cref="BandMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="lowerBandwidth">Lower bandwidth, i.e. the number of
		/// sub-diagonals of nonzero elements.</param>
		/// <param name="upperBandwidth">Upper bandwidth, i.e. the number of
		/// super-diagonals of nonzero elements.</param>
		/// <param name="allocateForLUDecomposition">If <see langword="true" />,
		///		temporary storage is allocated for an LU decomposition of the matrix.</param>
		/// <returns>The created matrix.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="lowerBandwidth" /> or
		///		<paramref name="upperBandwidth" /> are negative.</exception>
		/// <remarks>The method returns a <see cref="BandMatrix{T}" />.</remarks>
		public static BandMatrix<T> CreateBanded( int rowCount, int columnCount,
				int lowerBandwidth, int upperBandwidth, bool allocateForLUDecomposition ) {
			return new BandMatrix<T>( rowCount, columnCount, lowerBandwidth, upperBandwidth,
				allocateForLUDecomposition );
		}
		/// <summary>
		/// Creates an upper <see cref="BandMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="bandwidth">Upper bandwidth, i.e. the number of
		/// super-diagonals of nonzero elements.</param>
		/// <param name="diagonalMode">Indicates whether the diagonal is unit or non-unit.</param>
		/// <returns>The created matrix.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="bandwidth" />
		///		is negative.</exception>
		/// <remarks>The method returns a <see cref="BandMatrix{T}" />.</remarks>
		public static BandMatrix<T> CreateUpperBanded( int rowCount, int columnCount,
				int bandwidth, MatrixDiagonal diagonalMode )
        {
            return new BandMatrix<T>(MatrixTriangle.Upper, rowCount, columnCount, bandwidth, diagonalMode);
        }

        /// <summary>
		/// Creates a lower <see cref="BandMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="bandwidth">Lower bandwidth, i.e. the number of
		/// sub-diagonals of nonzero elements.</param>
		/// <param name="diagonalMode">Indicates whether the diagonal is unit or non-unit.</param>
		/// <returns>The created matrix.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="bandwidth" /> is negative.</exception>
		/// <remarks>The method returns a <see cref="BandMatrix{T}" />.</remarks>
		public static BandMatrix<T> CreateLowerBanded( int rowCount, int columnCount,
				int bandwidth, MatrixDiagonal diagonalMode )
        {
            return new BandMatrix<T>(MatrixTriangle.Lower, rowCount, columnCount, bandwidth, diagonalMode);
        }

		/// <summary>
		/// Creates a symmetric <see cref="BandMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="bandwidth">Upper bandwidth, i.e. the number of
		/// super-diagonals of nonzero elements.</param>
		/// <returns>The created matrix.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="bandwidth" />
		///		is negative.</exception>
		/// <remarks>The method returns a <see cref="BandMatrix{T}" />.</remarks>
		public static BandMatrix<T> CreateSymmetricBanded( int rowCount, int bandwidth )
        {
            return new BandMatrix<T>(rowCount, bandwidth);
        }

        /// <summary>
        /// Creates a diagonal <see cref="LinearAlgebra.Matrix{T}" />.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <returns>An empty diagonal matrix that can be properly initialized
        /// by accessing individual diagonal elements.</returns>
        /// <remarks>The method returns a <see cref="LinearAlgebra.DiagonalMatrix{T}">DiagonalMatrix</see>.</remarks>
        public static DiagonalMatrix<T> CreateDiagonal(int rowCount)
        {
            return new DiagonalMatrix<T>(rowCount);
        }

        /// <summary>
        /// The diagonal has min(rowCount, columnCount) entries taken from the slice; a 3x5 matrix
        /// uses 3 values.
        /// </summary>
        internal static DiagonalMatrix<T> Create(int rowCount, int columnCount, ArraySlice<T> values) {
            return new DiagonalMatrix<T>(rowCount, columnCount, Vector<T>.Create(
                Math.Min(rowCount, columnCount), values));
        }
        /// <summary>
        /// Creates a diagonal <see cref="LinearAlgebra.Matrix{T}" />.
        /// </summary>
        /// <param name="values">The values the diagonal elements.</param>
        /// <returns>The created matrix.</returns>
        /// <remarks>The method returns a <see cref="LinearAlgebra.DiagonalMatrix{T}">DiagonalMatrix</see>.</remarks>
        public static DiagonalMatrix<T> CreateDiagonal(Vector<T> values) {
            // A vector of length n gives an n x n diagonal matrix.
            int len = values.Length;
            return new DiagonalMatrix<T>(len, len, values);
        }

        /// <summary>
        /// Creates a diagonal <see cref="LinearAlgebra.Matrix{T}" />.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="values">The values for the diagonal.</param>
        /// <returns>The created matrix.</returns>
        /// <remarks>The method returns a <see cref="DiagonalMatrix{T}" />.</remarks>
		public static DiagonalMatrix<T> CreateDiagonal( int rowCount, int columnCount,
				DenseVector<T> values ) {
			return new DiagonalMatrix<T>( rowCount, columnCount, values );
		}
		#endregion
		#region Static constructors for symmetric dense matrices
		/// <summary>
		/// Creates a symmetric <see cref="LinearAlgebra.Matrix{T}" />.
		/// </summary>
		/// <param name="dimension">The number of rows or columns.</param>
		/// <returns>An empty symmetric matrix that can be properly initialized
		/// by accessing individual symmetric elements.</returns>
		/// <remarks>The method returns a <see cref="SymmetricMatrix{T}" />.</remarks>
		public static SymmetricMatrix<T> CreateSymmetric( int dimension )
        {
            return new SymmetricMatrix<T>(dimension);
        }

        /// <summary>
		/// Creates a <see cref="SymmetricMatrix{T}" />.
		/// </summary>
		/// <param name="dimension">The number of rows and columns.</param>
		/// <param name="values">The values for the matrix.</param>
		/// <param name="matrixTriangle">A member of the <see cref="MatrixTriangle" />
		///		enumeration indicating whether <paramref name="values" /> represents
		///		the upper or lower triangular part of the matrix.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks><para>The <paramref name="values" /> array is used as follows:</para>
		/// <para>
		/// If <paramref name="matrixTriangle" /> equals 
		/// <see cref="MatrixTriangle.Lower">Lower</see>:
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[i + dimension * j - (j + 1) * j / 2] where i &gt;= j</c>,
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[j + dimension * i - (i + 1) * i / 2] where i &lt;= j</c>
		/// </para>
		/// <para>
		/// If <paramref name="matrixTriangle" /> equals 
		/// <see cref="MatrixTriangle.Upper">Upper</see>:
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[j + dimension * i - (i + 1) * i / 2] where i &lt;= j</c>,
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[i + dimension * j - (j + 1) * j / 2] where i &gt;= j</c>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="values" /> is
		///		<see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="values" /> does not
		///		have the correct number of elements for a symmetric matrix
		///		of size <paramref name="dimension" />x<paramref name="dimension" />.</exception>
		public static SymmetricMatrix<T> CreateSymmetric( int dimension, T[] values,
				MatrixTriangle matrixTriangle ) {
			return CreateSymmetric( dimension, values, matrixTriangle, false );
		}
		/// <summary>
		/// Creates a <see cref="SymmetricMatrix{T}" />.
		/// </summary>
		/// <param name="dimension">The number of rows and columns.</param>
		/// <param name="values">The values for the matrix.</param>
		/// <param name="reuseComponentArray">If <see langword="true" />, <paramref name="values" />
		///		is reused for the matrix.</param>
		/// <param name="matrixTriangle">A member of the <see cref="MatrixTriangle" />
		///		enumeration indicating whether <paramref name="values" /> represents
		///		the upper or lower triangular part of the matrix.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks><para>The <paramref name="values" /> array is used as follows:</para>
		/// <para>
		/// If <paramref name="matrixTriangle" /> equals 
		/// <see cref="MatrixTriangle.Lower">Lower</see>:
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[i + dimension * j - (j + 1) * j / 2] where i &gt;= j</c>,
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[j + dimension * i - (i + 1) * i / 2] where i &lt;= j</c>
		/// </para>
		/// <para>
		/// If <paramref name="matrixTriangle" /> equals 
		/// <see cref="MatrixTriangle.Upper">Upper</see>:
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[j + dimension * i - (i + 1) * i / 2] where i &lt;= j</c>,
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[i + dimension * j - (j + 1) * j / 2] where i &gt;= j</c>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="values" /> is
		///		<see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="values" /> does not
		///		have the correct number of elements for a symmetric matrix
		///		of size <paramref name="dimension" />x<paramref name="dimension" />.</exception>
		public static SymmetricMatrix<T> CreateSymmetric( int dimension, T[] values,
				MatrixTriangle matrixTriangle, bool reuseComponentArray ) {
			// The array is cloned unless sharing was requested. Packed storage for dimension n
			// holds n(n+1)/2 values; for n = 3 that is 6, and in lower packing X[2,1] is values[2
			// + 3*1 - 2*1/2] = values[4].
			if (!reuseComponentArray) {
				values = (T[])values.Clone();
			}
			// Offset 0 and leading dimension equal to dimension describe the packed array from its
			// start.
			return new SymmetricMatrix<T>( dimension, values, matrixTriangle, 0, dimension, true );
		}
		#endregion
		#region Static constructors for Hermitian dense matrices

		/// <summary>
		/// Creates a <see cref="LinearAlgebra.HermitianMatrix{T}" />.
		/// </summary>
		/// <param name="dimension">The number of rows or columns.</param>
		/// <returns>An empty Hermitian matrix that can be properly initialized
		/// by accessing individual symmetric elements.</returns>
		/// <remarks>The method returns a <see cref="LinearAlgebra.HermitianMatrix{T}">HermitianMatrix</see>.</remarks>
		public static HermitianMatrix<T> CreateHermitian( int dimension )
        {
            return new HermitianMatrix<T>(dimension);
        }

        /// <summary>
		/// Creates a Hermitian <see cref="LinearAlgebra.Matrix{T}" />.
		/// </summary>
		/// <param name="dimension">The number of rows and columns.</param>
		/// <param name="values">The values for the matrix.</param>
		/// <param name="matrixTriangle">A member of the <see cref="MatrixTriangle" />
		///		enumeration indicating whether <paramref name="values" /> represents
		///		the upper or lower triangular part of the matrix.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks><para>The <paramref name="values" /> array is used as follows:</para>
		/// <para>
		/// If <paramref name="matrixTriangle" /> equals 
		/// <see cref="MatrixTriangle.Lower">Lower</see>:
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[i + dimension * j - (j + 1) * j / 2] where i &gt;= j</c>,
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = conj(values[j + dimension * i - (i + 1) * i / 2]) where i &lt;= j</c>
		/// </para>
		/// <para>
		/// If <paramref name="matrixTriangle" /> equals 
		/// <see cref="MatrixTriangle.Upper">Upper</see>:
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[j + dimension * i - (i + 1) * i / 2] where i &lt;= j</c>,
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = conj(values[i + dimension * j - (j + 1) * j / 2]) where i &gt;= j</c>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="values" /> is
		///		<see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="values" /> does not
		///		have the correct number of elements for a Hermitian matrix
		///		of size <paramref name="dimension" />x<paramref name="dimension" />.</exception>
		public static HermitianMatrix<T> CreateHermitian( int dimension, T[] values,
				MatrixTriangle matrixTriangle ) {
			return CreateHermitian( dimension, values, matrixTriangle, false );
		}
		/// <summary>
		/// Creates a Hermitian <see cref="LinearAlgebra.Matrix{T}" />.
		/// </summary>
		/// <param name="dimension">The number of rows and columns.</param>
		/// <param name="values">The values for the matrix.</param>
		/// <param name="reuseComponentArray">If <see langword="true" />, <paramref name="values" />
		///		is reused for the matrix.</param>
		/// <param name="matrixTriangle">A member of the <see cref="MatrixTriangle" />
		///		enumeration indicating whether <paramref name="values" /> represents
		///		the upper or lower triangular part of the matrix.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks><para>The <paramref name="values" /> array is used as follows:</para>
		/// <para>
		/// If <paramref name="matrixTriangle" /> equals 
		/// <see cref="MatrixTriangle.Lower">Lower</see>:
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[i + dimension * j - (j + 1) * j / 2] where i &gt;= j</c>,
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = conj(values[j + dimension * i - (i + 1) * i / 2]) where i &lt;= j</c>
		/// </para>
		/// <para>
		/// If <paramref name="matrixTriangle" /> equals 
		/// <see cref="MatrixTriangle.Upper">Upper</see>:
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = values[j + dimension * i - (i + 1) * i / 2] where i &lt;= j</c>,
		/// </para>
		/// <para lang="cs">
		/// <c>X[i, j] = conj(values[i + dimension * j - (j + 1) * j / 2]) where i &gt;= j</c>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="values" /> is
		///		<see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="values" /> does not
		///		have the correct number of elements for a Hermitian matrix
		///		of size <paramref name="dimension" />x<paramref name="dimension" />.</exception>
		public static HermitianMatrix<T> CreateHermitian( int dimension, T[] values,
				MatrixTriangle matrixTriangle, bool reuseComponentArray ) {
			// Same copy rule and packed layout as the symmetric case. The other triangle is read
			// back conjugated.
			if (!reuseComponentArray) {
				values = (T[])values.Clone();
			}
			return new HermitianMatrix<T>( dimension, values, matrixTriangle, 0, dimension, true );
		}
		#endregion
		#region Static constructors for triangular dense matrices
		/// <summary>
		/// Creates a <see cref="TriangularMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <returns>An upper triangular matrix that can be properly initialized
		/// by accessing individual triangular elements.</returns>
		/// <remarks>The method returns a <see cref="TriangularMatrix{T}" />.</remarks>
		public static TriangularMatrix<T> CreateUpperTriangular( int rowCount )
        {
            // A one-argument triangular matrix is square.
            return Matrix<T>.CreateUpperTriangular(rowCount, rowCount);
        }

        /// <summary>
		/// Creates a <see cref="TriangularMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <returns>An upper triangular matrix that can be properly initialized
		/// by accessing individual triangular elements.</returns>
		/// <remarks>The method returns a <see cref="TriangularMatrix{T}" />.</remarks>
		public static TriangularMatrix<T> CreateUpperTriangular( int rowCount, int columnCount )
        {
            return new TriangularMatrix<T>(MatrixTriangle.Upper, rowCount, columnCount);
        }

        /// <summary>
		/// Creates a <see cref="TriangularMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="diagonal">A member of the <see cref="MatrixDiagonal" />
		///		enumeration indicating whether the matrix has a unit diagonal
		///		or not.</param>
		/// <returns>An upper triangular matrix that can be properly initialized
		/// by accessing individual triangular elements.</returns>
		/// <remarks>The method returns a <see cref="TriangularMatrix{T}" />.</remarks>
		public static TriangularMatrix<T> CreateUpperTriangular( int rowCount, int columnCount,
			MatrixDiagonal diagonal ) {
			return new TriangularMatrix<T>(Extreme.Mathematics.MatrixTriangle.Upper, rowCount, columnCount, diagonal); 
		}

		/// <summary>
		/// Creates a <see cref="TriangularMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="values">The values for the triangular matrix.</param>
		/// <param name="order">The element order.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks>The method returns a <see cref="TriangularMatrix{T}" />.</remarks>
		public static TriangularMatrix<T> CreateUpperTriangular( int rowCount, int columnCount,
			T[] values, MatrixElementOrder order ) {
			// Defaults to a non-unit diagonal and a copied array.
			return CreateUpperTriangular( rowCount, columnCount, values, MatrixDiagonal.NonUnitDiagonal,
				order, false );
		}
		/// <summary>
		/// Creates a <see cref="TriangularMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="values">The values for the triangular matrix.</param>
		/// <param name="reuseComponentArray">If <see langword="true" />, <paramref name="values" />
		///		is reused for the matrix.</param>
		/// <param name="diagonal">A member of the <see cref="MatrixDiagonal" />
		///		enumeration indicating whether the matrix has a unit diagonal
		///		or not.</param>
		/// <param name="order">The element order.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks>The method returns a <see cref="TriangularMatrix{T}" />.</remarks>
		public static TriangularMatrix<T> CreateUpperTriangular( int rowCount, int columnCount,
				T[] values, MatrixDiagonal diagonal, MatrixElementOrder order, bool reuseComponentArray ) {
			// The array is cloned unless sharing was requested.
			if (!reuseComponentArray) {
				values = (T[])values.Clone();
			}
			return new TriangularMatrix<T>( MatrixTriangle.Upper, rowCount, columnCount, values,
				diagonal, order, reuseComponentArray );
		}

		/// <summary>
		/// Creates a <see cref="TriangularMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <returns>A lower triangular matrix that can be properly initialized
		/// by accessing individual triangular elements.</returns>
		/// <remarks>The method returns a <see cref="TriangularMatrix{T}" />.</remarks>
		public static TriangularMatrix<T> CreateLowerTriangular( int rowCount )
        {
            return CreateLowerTriangular(rowCount, rowCount);
        }

        /// <summary>
		/// Creates a <see cref="TriangularMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <returns>A lower triangular matrix that can be properly initialized
		/// by accessing individual triangular elements.</returns>
		/// <remarks>The method returns a <see cref="TriangularMatrix{T}" />.</remarks>
		public static TriangularMatrix<T> CreateLowerTriangular( int rowCount, int columnCount )
        {
            return new TriangularMatrix<T>(MatrixTriangle.Lower, rowCount, columnCount);
        }

        /// <summary>
		/// Creates a <see cref="TriangularMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="diagonal">A member of the <see cref="MatrixDiagonal" />
		///		enumeration indicating whether the matrix has a unit diagonal
		///		or not.</param>
		/// <returns>A lower triangular matrix that can be properly initialized
		/// by accessing individual triangular elements.</returns>
		/// <remarks>The method returns a <see cref="TriangularMatrix{T}" />.</remarks>
		public static TriangularMatrix<T> CreateLowerTriangular( int rowCount, int columnCount,
			MatrixDiagonal diagonal ) {
			// A fresh zeroed column-major array of rowCount*columnCount elements is created and
			// handed over for reuse, since nothing else refers to it.
			return CreateLowerTriangular( rowCount, columnCount, new T[rowCount*columnCount], diagonal,
				MatrixElementOrder.ColumnMajor, true ); 
		}

		/// <summary>
		/// Creates a lower <see cref="TriangularMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="values">The values for the triangular matrix.</param>
		/// <param name="order">The element order.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks>The method returns a <see cref="TriangularMatrix{T}" />.</remarks>
		public static TriangularMatrix<T> CreateLowerTriangular( int rowCount, int columnCount,
			T[] values, MatrixElementOrder order ) {
			// Defaults to a non-unit diagonal and a copied array.
			return CreateLowerTriangular( rowCount, columnCount, values, MatrixDiagonal.NonUnitDiagonal,
				order, false );
		}
		/// <summary>
		/// Creates a <see cref="TriangularMatrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <param name="values">The values for the triangular matrix.</param>
		/// <param name="reuseComponentArray">If <see langword="true" />, <paramref name="values" />
		///		is reused for the matrix.</param>
		/// <param name="diagonal">A member of the <see cref="MatrixDiagonal" />
		///		enumeration indicating whether the matrix has a unit diagonal
		///		or not.</param>
		/// <param name="order">The element order.</param>
		/// <returns>The created matrix.</returns>
		/// <remarks>The method returns a <see cref="TriangularMatrix{T}" />.</remarks>
		public static TriangularMatrix<T> CreateLowerTriangular( int rowCount, int columnCount,
				T[] values, MatrixDiagonal diagonal, MatrixElementOrder order, bool reuseComponentArray ) {
			// Whether the array is copied is left to the flag given to the TriangularMatrix
			// constructor.
			return new TriangularMatrix<T>( MatrixTriangle.Lower, rowCount, columnCount, values,
				diagonal, order, reuseComponentArray );
		}
		#endregion
		#region Static constructors for sparse matrices

		/// <summary>
		/// Creates an empty sparse <see cref="LinearAlgebra.Matrix{T}" />.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <returns>An empty sparse matrix.</returns>
		/// <remarks>The method returns a <see cref="LinearAlgebra.SparseCompressedColumnMatrix{T}">SparseCompressedColumnMatrix</see>.</remarks>
		public static SparseCompressedColumnMatrix<T> CreateSparse( int rowCount, int columnCount)
        {
            return new SparseCompressedColumnMatrix<T>(rowCount, columnCount);
        }

        /// <summary>
        /// Creates an empty sparse <see cref="LinearAlgebra.Matrix{T}" />.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="nonzeroCount">The nonzero count.</param>
        /// <returns>An empty sparse matrix.</returns>
        /// <remarks>The method returns a <see cref="LinearAlgebra.SparseCompressedColumnMatrix{T}">SparseCompressedColumnMatrix</see>.</remarks>
        public static SparseCompressedColumnMatrix<T> CreateSparse(int rowCount, int columnCount, int nonzeroCount) {
            return new SparseCompressedColumnMatrix<T>(rowCount, columnCount, nonzeroCount);
        }

        /// <summary>
        /// Creates an empty sparse <see cref="LinearAlgebra.Matrix{T}" />.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="fillFactor">A positive fraction of the total number of elements
        ///		in the matrix that should be reserved for nonzero values.</param>
        /// <returns>An empty sparse matrix.</returns>
        /// <remarks>The method returns a <see cref="LinearAlgebra.SparseCompressedColumnMatrix{T}">SparseCompressedColumnMatrix</see>.</remarks>
        public static SparseCompressedColumnMatrix<T> CreateSparse(int rowCount, int columnCount, double fillFactor) {
            return new SparseCompressedColumnMatrix<T>(rowCount, columnCount, fillFactor);
        }

        /// <summary>
        /// Creates an empty symmetric sparse <see cref="LinearAlgebra.Matrix{T}" />.
        /// </summary>
        /// <param name="dimension">The row and column count.</param>
        /// <returns>An empty symmetric sparse matrix.</returns>
        /// <remarks>The method returns a <see cref="LinearAlgebra.SparseCompressedColumnMatrix{T}">SparseCompressedColumnMatrix</see>.</remarks>
		public static SparseCompressedColumnMatrix<T> CreateSparseSymmetric( int dimension ) {
			// Symmetric sparse matrices always store the upper triangle with a non-unit diagonal.
			return new SparseCompressedColumnMatrix<T>( dimension, dimension,
				MatrixStructure.Symmetric, MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal );
		}

        /// <summary>
        /// Creates an empty symmetric sparse <see cref="LinearAlgebra.Matrix{T}" />.
        /// </summary>
        /// <param name="dimension">The row and column count.</param>
        /// <param name="nonzeroCount">The nonzero count.</param>
        /// <returns>An empty symmetric sparse matrix.</returns>
        /// <remarks>The method returns a <see cref="LinearAlgebra.SparseCompressedColumnMatrix{T}">SparseCompressedColumnMatrix</see>.</remarks>
		public static SparseCompressedColumnMatrix<T> CreateSparseSymmetric( int dimension,
				int nonzeroCount ) {
			SparseCompressedColumnMatrix<T> value = new
				SparseCompressedColumnMatrix<T>( dimension, dimension, MatrixStructure.Symmetric,
				MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal );
			// Capacity for the given number of nonzeros is reserved after construction, because
			// the structured constructor takes no size hint.
			value.AllocateStorage( nonzeroCount );
			return value;
		}

        /// <summary>
        /// Creates an empty symmetric sparse <see cref="LinearAlgebra.Matrix{T}" />.
        /// </summary>
        /// <param name="dimension">The row and column count.</param>
        /// <param name="fillFactor">A positive fraction of the total number of elements
        ///		in the matrix that should be reserved for nonzero values.</param>
        /// <returns>An empty symmetric sparse matrix.</returns>
        /// <remarks>The method returns a <see cref="LinearAlgebra.SparseCompressedColumnMatrix{T}">SparseCompressedColumnMatrix</see>.</remarks>
		public static SparseCompressedColumnMatrix<T> CreateSparseSymmetric( int dimension,
				double fillFactor ) {
			SparseCompressedColumnMatrix<T> value = new
				SparseCompressedColumnMatrix<T>( dimension, dimension, MatrixStructure.Symmetric,
				MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal );
			// Capacity is reserved as a fraction of all elements after construction.
			value.AllocateStorage( fillFactor );
			return value;
		}

        /// <summary>
        /// Creates a sparse <see cref="LinearAlgebra.Matrix{T}" /> from its nonzero entries.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="rowIndexes">The row indexes for the nonzero entries.</param>
        /// <param name="columnIndexes">The column indexes for the nonzero values.</param>
        /// <param name="values">The nonzero values of the matrix.</param>
        /// <returns>The created matrix.</returns>
        /// <remarks>The method returns a <see cref="LinearAlgebra.SparseCompressedColumnMatrix{T}">SparseCompressedColumnMatrix</see>.</remarks>
		public static SparseCompressedColumnMatrix<T> CreateSparse( int rowCount, int columnCount,
				int[] rowIndexes, int[] columnIndexes, T[] values ) {
			return new SparseCompressedColumnMatrix<T>( rowCount, columnCount, rowIndexes,
				columnIndexes, values );
		}
		#endregion
		#region Properties
        /// <summary>
        /// Gets the matrix structure.
        /// </summary>
        /// <value>
        /// A member of the <see cref="MatrixStructure" /> enumeration indicating
        /// the structure of the matrix.
        /// </value>
        public MatrixStructure Structure {
            get { return attributes.Structure; }
		}

        /// <summary>
        /// Gets a member of the <see cref="MatrixDiagonal" /> indicating whether the diagonal
        /// is non-unit or unit.
        /// </summary>
        public MatrixDiagonal MatrixDiagonal {
			get { return attributes.MatrixDiagonal; }
		}

        /// <summary>
        /// Returns a member of the 
        /// <see cref="MatrixTriangle" /> enumeration indicating whether the
        /// non-zero entries are in a triangular part, and if so, whether this
        /// is the upper or lower triangular part of the matrix.
        /// </summary>
        public MatrixTriangle MatrixTriangle {
			get {
				// Only the two triangular structures map to a single triangle; every other
				// structure, including symmetric and banded, reports Both.
				switch (Structure) {
					case MatrixStructure.UpperTriangular:
						return MatrixTriangle.Upper;
					case MatrixStructure.LowerTriangular:
						return MatrixTriangle.Lower;
					default:
						return MatrixTriangle.Both;
				}
			}
		}
		#endregion
        #region Overridable members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public virtual int Precedence {
            // Base precedence is 0; subclasses can return a higher value.
            get { return 0; }
        }

        /// <summary>
        /// Gets a value indicating whether all diagonal elements of the matrix equal one.
        /// </summary>
        public virtual bool IsUnitDiagonal
        {
            get
            {
                // A matrix flagged as unit diagonal is answered from its attributes without
                // reading any element.
                if (MatrixDiagonal == MatrixDiagonal.UnitDiagonal) return true;
                // Only the first min(RowCount, ColumnCount) diagonal positions exist. For a 2x5
                // matrix these are (0,0) and (1,1).
                for (int i = 0; i < Math.Min(RowCount, ColumnCount); i++)
                {
                    if (!Operations<T>.IsOne(GetValue(i, i))) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether all elements above the diagonal are zero.
        /// </summary>
        public virtual bool IsLowerTriangular
        {
            get
            {
                // The structure flag settles the answer first; the scan below is only for matrices
                // whose zero pattern is not recorded.
                if (Structure == MatrixStructure.LowerTriangular) return true;
                // Column 0 has nothing above the diagonal, so the scan starts at column 1. Capping
                // at RowCount keeps wide matrices in range; for 2 rows, column 4 checks only rows
                // 0 and 1.
                for (int j = 1; j < ColumnCount; j++)
                {
                    int min = Math.Min(j, RowCount);
                    for (int i = 0; i < min; i++)
                    {
                        if (!Operations<T>.IsZero(GetValue(i, j))) return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether all elements below the diagonal are zero.
        /// </summary>
        public virtual bool IsUpperTriangular
        {
            get
            {
                // The structure flag settles the answer first; the scan below is only for matrices
                // whose zero pattern is not recorded.
                if (Structure == MatrixStructure.UpperTriangular) return true;
                // Row 0 has nothing below the diagonal. Capping at ColumnCount keeps tall matrices
                // in range; for 2 columns, row 4 checks only columns 0 and 1.
                for (int i = 1; i < RowCount; i++)
                {
                    int min = Math.Min(i, ColumnCount);
                    for (int j = 0; j < min; j++)
                    {
                        if (!Operations<T>.IsZero(GetValue(i, j))) return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is symmetric.
        /// </summary>
        public virtual bool IsSymmetrical
        {
            get
            {
                // Only a square matrix can be symmetric, whatever its structure flag says.
                if (RowCount != ColumnCount) return false;
                if (Structure == MatrixStructure.Symmetric) return true;
                // Only the strict lower triangle is compared with its mirror, so each pair is
                // tested once and the diagonal is skipped.
                for (int j = 1; j < RowCount; j++)
                {
                    for (int i = 0; i < j; i++)
                    {
                        if (!Operations<T>.EqualTo(GetValue(j, i), GetValue(i, j))) return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is Hermitian.
        /// </summary>
        public virtual bool IsHermitian
        {
            get
            {
                // Only a square matrix can be Hermitian.
                if (RowCount != ColumnCount) return false;
                if (Structure == MatrixStructure.Hermitian) return true;
                // For a real element type, conjugation does nothing, so a symmetric structure
                // already proves the matrix is Hermitian.
                if (Operations<T>.IsReal && Structure == MatrixStructure.Symmetric)
                {
                    return true;
                }
                for (int j = 1; j < RowCount; j++)
                {
                    for (int i = 0; i < j; i++)
                    {
                        // Element (j,i) must equal the conjugate of (i,j). The diagonal is not
                        // checked, so diagonal entries with an imaginary part still pass.
                        if (!Operations<T>.EqualTo(GetValue(j, i), Operations<T>.Conjugate(GetValue(i, j)))) return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix uses sparse storage.
        /// </summary>
        public virtual bool IsSparse
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix can be reshaped.
        /// </summary>
        public virtual bool CanReshape
        {
            // Reshaping is off by default, and the two reshape methods below throw unless a
            // subclass enables it.
            get { return false; }
        }

        /// <summary>
        /// Returns the elements of the matrix as a vector.
        /// </summary>
        public virtual Vector<T> ReshapeAsVector()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Returns the elements of the matrix as a matrix with the specified dimensions.
        /// </summary>
        public virtual Matrix<T> Reshape(int rowCount, int columnCount)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Gets the order in which the elements of the matrix are stored.
        /// </summary>
        public virtual MatrixElementOrder ElementOrder
        {
            // The base class has no storage layout, so it reports NotApplicable.
            get { return MatrixElementOrder.NotApplicable; }
        }

        /// <summary>
        /// Returns the components of the <see cref="LinearOperator{T}" />
        /// as an array.
        /// </summary>
        /// <returns>An array of the components of the <see cref="LinearOperator{T}" />.</returns>
        /// <seealso cref="ElementOrder"/>
        public T[] ToArray()
        {
            // The parameterless overload always uses column-major order, not the matrix's own
            // ElementOrder.
            return ToArray(MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Gets an enumeration of all nonzero components in the
        /// <see cref="LinearOperator{T}" />.
        /// </summary>
        /// <value>An enumeration of all nonzero components in the <see cref="LinearOperator{T}" />.</value>
        /// <remarks>
        /// This property allows only enumeration of the components.
        /// To set a component value, use the indexer
        /// or the <see cref="SetValue" />
        /// method instead.
        /// </remarks>
        /// <example>
        /// The following prints out the nonzero elements of a matrix.
        /// <code language="C#">
        /// Matrix X = ...
        /// foreach (RowColumnValueTriplet&lt;double&gt; triplet in X.NonzeroComponents)
        /// {
        ///     Console.WriteLine("({0},{1}) = {2}", triplet.Row,
        ///         triplet.Column, triplet.Value);
        /// }
        /// </code>
        /// <code language="VB">
        /// Dim X as Matrix = ...
        /// For Each triplet As RowColumnValueTriplet(Of Double) In X.NonzeroComponents
        ///     Console.WriteLine("({0},{1}) = {2}",
        ///         triplet.Row, triplet.Column, triplet.Value)
        /// Next
        /// </code>
        /// </example>
        public virtual System.Collections.Generic.IEnumerable<RowColumnValueTriplet<T>> NonzeroComponents
        {
            get
            {
                for (int j = 0; j < ColumnCount; j ++)
                {
                    for (int i = 0; i < RowCount; i ++) 
                    {
                        // The base implementation yields every element, zeros included, in
                        // column-major order. Sparse subclasses can narrow this.
                        yield return new RowColumnValueTriplet<T>(i, j, GetValue(i, j));
                    }
                }
            }
        }

        /// <summary>
        /// Gets an enumeration of all writable components in the
        /// <see cref="LinearOperator{T}" />.
        /// </summary>
        /// <value>An enumeration of all writable components in the <see cref="LinearOperator{T}" />.</value>
        /// <remarks>
        /// To set a component value, use the indexer
        /// or the <see cref="SetValue">SetValue</see>
        /// method.
        /// </remarks>
        /// <example>
        /// The following multiplies all components with a scalar.
        /// <code language="C#">
        /// Matrix X = ...
        /// foreach (RowColumnValueTriplet&lt;double&gt; triplet in X.WritableComponents)
        /// {
        ///     X[triplet.Row, triplet.Column] = triplet.Value * 0.5;
        /// }
        /// </code>
        /// <code language="VB">
        /// Dim X as Matrix = ...
        /// For Each triplet As RowColumnValueTriplet(Of Double) In X.WritableComponents
        ///     X(triplet.Row, triplet.Column) = triplet.Value * 0.5
        /// Next
        /// </code>
        /// </example>
        public virtual IEnumerable<RowColumnValueTriplet<T>> WritableComponents
        {
            get
            {
                for (int j = 0; j < ColumnCount; j ++)
                {
                    for (int i = 0; i < RowCount; i ++)
                    {
                        // The base class treats every position as writable and yields all of them
                        // in column-major order.
                        yield return new RowColumnValueTriplet<T>(i, j, GetValue(i, j));
                    }
                }
            }
        }

        /// <summary>
        /// Gets an enumeration of the <see cref="LinearOperator{T}" />'s components
        /// in columnwise order.
        /// </summary>
        /// <returns>An enumeration of all the <see cref="LinearOperator{T}" />'s components.</returns>
        public virtual IEnumerable<T> ColumnwiseComponents
        {
            get
            {
                for (int j = 0; j < ColumnCount; j ++)
                {
                    for (int i = 0; i < RowCount; i ++) yield return GetValue(i, j);
                }
            }
        }

        /// <summary>
        /// Gets an enumeration of the <see cref="LinearOperator{T}" />'s components
        /// in rowwise order.
        /// </summary>
        /// <returns>An enumeration of all the <see cref="LinearOperator{T}" />'s components.</returns>
        public virtual IEnumerable<T> RowwiseComponents
        {
            get
            {
                for (int i = 0; i < RowCount; i ++)
                {
                    for (int j = 0; j < ColumnCount; j ++) yield return GetValue(i, j);
                }
            }
        }

        /// <summary>
        /// Returns the components of the <see cref="LinearOperator{T}" />
        /// as an array.
        /// </summary>
        /// <param name="elementOrder">Indicates the order in which the 
        /// components are returned in the array.</param>
        /// <returns>An array of the components of the <see cref="LinearOperator{T}" />.</returns>
        public virtual T[] ToArray(MatrixElementOrder elementOrder)
        {
            // The array always holds RowCount*ColumnCount elements, whatever the storage. Any
            // order other than ColumnMajor is filled row by row.
            T[] array = new T[RowCount * ColumnCount];
            int k = 0;
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                for (int j = 0; j < ColumnCount; j ++)
                {
                    for (int i = 0; i < RowCount; i ++) array[k++] = GetValue(i, j);
                }
            }
            else
            {
                for (int i = 0; i < RowCount; i ++)
                {
                    for (int j = 0; j < ColumnCount; j ++) array[k++] = GetValue(i, j);
                }
            }
            return array;
        }

        /// <summary>
        /// Exchanges the columns of the matrix so that the given row occurs in increasing
        /// or decreasing order.
        /// </summary>
        /// <param name="row">The row to sort by.</param>
        /// <param name="sortOrder">The <see cref="Statistics.SortOrder" /> of the sort.</param>
        /// <returns>A reference to the same matrix.</returns>
        /// <example>
        /// <code language="C#">X.SortByRow(1, SortOrder.Ascending);</code>
        /// <code language="VB">X.SortByRow(1, SortOrder.Ascending)</code>
        /// </example>
        public Matrix<T> SortByRow(int row, SortOrder sortOrder) {
            Permutation p;
            // Sorting yields the permutation of the row; applying it to the columns keeps each
            // column intact while moving it as a whole.
            Vector<T>.Sort(this.GetRow(row), sortOrder, out p);
            PermuteColumns(p);
            return this;
        }

        /// <summary>
        /// Exchanges the rows of the matrix so that the given column occurs in increasing
        /// or decreasing order.
        /// </summary>
        /// <param name="column">The column to sort by.</param>
        /// <param name="sortOrder">The <see cref="Statistics.SortOrder" /> of the sort.</param>
        /// <returns>A reference to the same matrix.</returns>
        /// <example>
        /// <code language="C#">X.SortByColumn(1, SortOrder.Ascending);</code>
        /// <code language="VB">X.SortByColumn(1, SortOrder.Ascending)</code>
        /// </example>
        public Matrix<T> SortByColumn(int column, SortOrder sortOrder) {
            Permutation p;
            // The column's sort permutation is applied to whole rows, so each row keeps its
            // values.
            Vector<T>.Sort(GetColumn(column), sortOrder, out p);
            PermuteRows(p);
            return this;
        }

        /// <summary>
        /// Sorts the rows of the matrix in place.
        /// </summary>
        public void SortRows() {
            SortRows(SortOrder.Ascending);
        }

        public void SortRows(SortOrder sortOrder) {
            // Each row is sorted on its own, which breaks the link between elements that shared a
            // column.
            foreach (Vector<T> row in this.Rows) {
                row.SortInPlace(sortOrder);
            }
        }

        /// <summary>
        /// Sorts the columns of the matrix in place.
        /// </summary>
        public void SortColumns() {
            SortColumns(SortOrder.Ascending);
        }

        public void SortColumns(SortOrder sortOrder) {
            // Each column is sorted on its own, which breaks the link between elements that shared
            // a row.
            foreach (Vector<T> col in this.Columns) {
                col.SortInPlace(sortOrder);
            }
        }

        /// <summary>
        /// Gets the vector of diagonal values of the matrix.
        /// </summary>
        public Vector<T> GetDiagonal() {
            return GetDiagonal(0);
        }

        /// <summary>
        /// Gets the vector of diagonal values of the matrix.
        /// </summary>
        public Vector<T> GetDiagonal(int index) {
            return GetDiagonal(index, NumericsConfiguration.Intent);
        }

        /// <summary>
        /// Gets the vector of diagonal values of the matrix.
        /// </summary>
        public virtual Vector<T> GetDiagonal(int index, Intent intent) {
            // Index 0 is the main diagonal, positive values are superdiagonals and negative values
            // are subdiagonals. The accepted range is -RowCount through ColumnCount inclusive; for
            // a 3x4 matrix that is -3 to 4.
            if (index > ColumnCount || index < -RowCount)
                throw new ArgumentOutOfRangeException("index");
            // A view over the matrix is returned rather than a copy, and the intent is passed
            // along to that view.
            return new DiagonalVectorView(this, index, intent);
        }

        /// <summary>
        /// Calculates the trace of the matrix, i.e. the sum of the
        /// diagonal elements.
        /// </summary>
        public virtual T Trace()
        {
            // The main diagonal is read with read-only intent because the trace only sums it. On a
            // non-square matrix it covers min(RowCount, ColumnCount) elements.
            return GetDiagonal(0, Intent.ReadOnly).Sum();
        }

        /// <summary>
        /// Returns a value indicating whether the
        /// value at the given position can be changed using the indexer.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns><see langword="true" /> if a new value can be assigned at the given position,
        /// <see langword="false" /> otherwise.</returns>
        [Obsolete("Use IsElementWritable instead.")]
        public bool IsComponentWritable(int row, int column)
        {
            return IsElementWritable(row, column);
        }

        /// <summary>
        /// Returns a value indicating whether the
        /// value at the given position can be changed.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns><see langword="true" /> if a new value can be assigned at the given position,
        /// <see langword="false" /> otherwise.</returns>
        public virtual bool IsElementWritable(int row, int column)
        {
            // Both indexes are validated even though the base answer is always true, so an
            // out-of-range position throws instead of being reported as writable.
            CheckRowIndex(row);
            CheckColumnIndex(column);
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the value at the given position
        /// is a missing value, either by not being defined, or by being outside the bounds
        /// of the matrix.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns><see langword="true" /> if the value is missing,
        /// <see langword="false" /> otherwise.</returns>
        public virtual bool IsMissing(int row, int column)
        {
            // Non-short-circuit OR is used. Any out-of-range position counts as missing instead of
            // throwing, unlike the indexer.
            if (row < 0 | row >= RowCount) return true;
            if (column < 0 | column >= ColumnCount) return true;
#pragma warning disable 0612, 0618
            // Values are compared with the metadata's missing value only when the attributes ask
            // for that check; otherwise an in-range element is never reported as missing.
            if (attributes.CheckForMissingValues)
            {
                // object.Equals boxes both values, so the comparison works for any T, including a
                // null missing value.
                return object.Equals(GetValue(row, column), metaData.MissingValueValue);
            }
#pragma warning restore 0612, 0618
            return false;
        }


        #endregion
        #region Element access
        /// <summary>
        /// Returns or sets the value at the given position.
        /// </summary>
        /// <param name="row">The zero-based index of the row.</param>
        /// <param name="column">The zero-based index of the column.</param>
        /// <value>The value for the matrix component at the given coordinate index.</value>
        public T this[int row, int column]
        {
            get
            {
                // Both indexes are checked before the abstract accessor is called, so GetValue
                // implementations may assume they are in range.
                CheckRowIndex(row);
                CheckColumnIndex(column);
                return GetValue(row, column);
            }
            set
            {
                // The same bounds checks guard SetValue, so subclasses need not check again.
                CheckRowIndex(row);
                CheckColumnIndex(column);
                SetValue(value, row, column);
            }
        }

        /// <summary>
        /// Returns a value indicating whether the all components in the matrix
        /// can be changed through the indexed property or by using the
        /// <see cref="SetValue">SetValue</see>
        /// method.
        /// </summary>
        /// <returns>
        /// <see langword="true" /> if there is a reasonable expectation (in terms of
        /// performance) that the components can be changed,
        /// <see langword="false" /> otherwise.
        /// </returns>
        public virtual bool TryEnsureWritable()
        {
            // The whole matrix is checked as one rectangle so the read-only attribute check
            // applies once.
            return TryEnsureWritable(0, RowCount, 0, ColumnCount);
        }

        /// <summary>
        /// Returns a value indicating whether the component at the given position
        /// can be changed using the indexed property or by using the
        /// <see cref="SetValue">SetValue</see>
        /// method.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>
        /// <see langword="true" /> if there is a reasonable expectation (in terms of
        /// performance) that the component can be changed,
        /// <see langword="false" /> otherwise.
        /// </returns>
        public virtual bool TryEnsureWritable(int row, int column)
        {
            // The base class treats every single position as writable. Subclasses with restricted
            // storage override this.
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether all elements of the rectangle bounded
        /// by the given row and column boundaries can be changed using the indexed 
        /// property or the <see cref="SetValue">SetValue</see>
        /// method.
        /// </summary>
        /// <param name="startRow">The row of the upper, left element.</param>
        /// <param name="endRow">The row of the bottom, right element.</param>
        /// <param name="startColumn">The column of the upper, left element.</param>
        /// <param name="endColumn">The column of the bottom, right element.</param>
        /// <returns>
        /// <see langword="true" /> if there is a reasonable expectation (in terms of
        /// performance) that the components can be changed,
        /// <see langword="false" /> otherwise.
        /// </returns>
        public virtual bool TryEnsureWritable(int startRow, int endRow,
            int startColumn, int endColumn)
        {
            // A read-only matrix fails at once without visiting any element. Otherwise every
            // position in the half-open rectangle [startRow, endRow) x [startColumn, endColumn) is
            // asked individually.
            if (attributes.IsReadOnly) return false;
            // The end bounds are exclusive, which is why the no-argument overload passes RowCount
            // and ColumnCount. An empty rectangle with no read-only flag returns true.
            for (int i = startRow; i < endRow; i ++)
            {
                for (int j = startColumn; j < endColumn; j++)
                {
                    // The loop stops at the first position that cannot be made writable.
                    if (!TryEnsureWritable(i, j)) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Ensures that all components of the
        /// <see cref="LinearOperator{T}" /> can be changed using the indexed
        /// property or by using the <see cref="SetValue">SetValue</see>
        /// method.
        /// </summary>
        /// <exception cref="Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException">The
        /// matrix contains read-only components.</exception>
        public void EnsureWritable()
        {
            // Turns a false result from the query into a ComponentReadOnlyException so callers can
            // fail before starting a partial update.
            if (!TryEnsureWritable()) throw new ComponentReadOnlyException();
        }

        /// <summary>
        /// Ensures that the matrix component at the given position can be changed
        /// using the indexed property or by using the
        /// <see cref="SetValue">SetValue</see>
        /// method.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <exception cref="Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException">The
        /// <see cref="LinearOperator{T}" /> implementation does not allow
        /// write access to the component.</exception>
        /// <remarks>
        /// See comments regarding the use of <see cref="EnsureWritable()" />.
        /// </remarks>
        public void EnsureWritable(int row, int column)
        {
            if (!TryEnsureWritable(row, column)) throw new ComponentReadOnlyException();
        }

        /// <summary>
        /// Ensures that all elements of the rectangle bounded by the given row and
        /// column boundaries can be changed using the indexed 
        /// property or the <see cref="SetValue">SetValue</see>
        /// method.
        /// </summary>
        /// <param name="startRow">The row of the upper, left element.</param>
        /// <param name="endRow">The row of the bottom, right element.</param>
        /// <param name="startColumn">The column of the upper, left element.</param>
        /// <param name="endColumn">The column of the bottom, right element.</param>
        /// <exception cref="Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException">The
        /// <see cref="LinearOperator{T}" /> implementation does not allow
        /// write access to the component.</exception>
        /// <remarks>
        /// See comments regarding the use of <see cref="EnsureWritable()" />.
        /// </remarks>
        public void EnsureWritable(int startRow, int endRow, int startColumn, int endColumn)
        {
            // The whole rectangle is checked before any write, so a failure leaves the matrix
            // untouched.
            if (!TryEnsureWritable(startRow, endRow, startColumn, endColumn))
                throw new ComponentReadOnlyException();
        }


        #endregion
        #region Submatrix, rows, and columns
        /// <summary>
        /// Returns a range of elements in the row of the given index.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="columnRange">A <see cref="LinearAlgebra.Range" /> indicating the columns to
        /// include. <see cref="LinearAlgebra.Range.Full">Full</see> or <see langword="null" />
        /// indicates the whole row.</param>
        /// <returns>A range of the elements in this matrix.</returns>
        public Vector<T> this[int row, Range columnRange]
        {
            get
            {
                return GetRow(row, columnRange);
            }
            set
            {
                // A null value is rejected before the target row is fetched. The lengths must
                // match exactly, because there is no broadcasting.
                if (ReferenceEquals(value, null)) throw new ArgumentNullException("value");
                Vector<T> thisValues = GetRow(row, columnRange);
                if (thisValues.Length != value.Length)
                    Exceptions.IncompatibleRange("range");
                value.CopyTo(thisValues);
            }
        }

        /// <summary>
        /// Returns a range of elements in the submatrix defined
        /// by the given row and column ranges.
        /// </summary>
        /// <param name="rowRange">A <see cref="LinearAlgebra.Range" /> indicating the rows to
        /// include. The 
        /// <see cref="LinearAlgebra.Range.Full">Full</see> or <see langword="null" />
        /// indicates all rows.</param>
        /// <param name="columnRange">A <see cref="LinearAlgebra.Range" /> indicating the columns to
        /// include. <see cref="LinearAlgebra.Range.Full">Full</see> or <see langword="null" />
        /// indicates all columns.</param>
        /// <returns>A range of the elements in this matrix.</returns>
        public Matrix<T> this[Range rowRange, Range columnRange]
        {
            get
            {
                return GetSubmatrix( rowRange, columnRange );
            }
            set
            {
                // A null value is rejected; the submatrix view must have the same shape as value
                // before anything is copied into it.
                if (ReferenceEquals(value, null)) throw new ArgumentNullException("value");
                Matrix<T> currentValues = GetSubmatrix(rowRange, columnRange);
				// The size check runs on the view, so its message names the range rather than the
				// whole matrix.
				currentValues.CheckOperand( "range", value, "value" );
				value.CopyTo(currentValues);
            }
        }

        /// <summary>
        /// Returns a range of elements in the column of the given index.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <param name="rowRange">A <see cref="LinearAlgebra.Range" /> indicating the rows to
        /// include. <see cref="LinearAlgebra.Range.Full">Full</see> or <see langword="null" />
        /// indicates the whole column.</param>
        /// <returns>A range of the elements in this matrix.</returns>
        public Vector<T> this[Range rowRange, int column]
        { 
            get
            {
                return GetColumn(column, rowRange);
            }
            set
            {
                // A null value is rejected, and the column range must be exactly as long as the
                // vector.
                if (ReferenceEquals(value, null)) throw new ArgumentNullException("value");
                Vector<T> thisValues = GetColumn(column, rowRange);
                if (thisValues.Length != value.Length)
                    Exceptions.IncompatibleRange("range");
                value.CopyTo(thisValues);
            }
        }
		#endregion

        #region Copy and clone methods
        /// <summary>
        /// Copies the data from the current instance into an existing
        /// <see cref="Matrix{T}" />, or returns a clone of the current instance
        /// if <paramref name="destination" /> is <see langword="null" />.
        /// </summary>
        /// <param name="destination">The destination <see cref="Matrix{T}" />.</param>
        /// <param name="method">A member of the 
        ///		<see cref="Extreme.Mathematics.LinearAlgebra.CloningMethod" /> that indicates
        ///		whether to clone exactly, or to create a writable matrix.</param>
        /// <returns>A reference to the destination <see cref="Matrix{T}" />.</returns>
        /// <remarks>
        /// <para>
        /// If the current instance and <paramref name="destination" /> refer to the
        /// same object, <see cref="CopyToOrClone" /> returns the current instance.
        /// </para>
        /// </remarks>
        public Matrix<T> CopyToOrClone(Matrix<T> destination,
            CloningMethod method)
        {
            // Identity comes first, so passing the matrix itself never clones it and never copies
            // it onto itself.
            if (ReferenceEquals(destination, this)) {
                return this;
            } else if (ReferenceEquals(destination, null)) {
                // A null destination means the caller wants a new matrix, and the cloning method
                // decides what kind.
                return Clone(method);
            } else {
                return CopyTo(destination, TransposeOperation.None);
            }
        }

        /// <summary>
        /// Copies the data from the current instance into an existing
        /// <see cref="Matrix{T}" />, or returns a copy of the data in the
        /// current instance if <paramref name="destination" />
        /// is <see langword="null" />.
        /// </summary>
        /// <param name="destination">The destination <see cref="Matrix{T}" />.</param>
        /// <returns>A reference to the destination <see cref="Matrix{T}" />.</returns>
        public Matrix<T> CopyTo(Matrix<T> destination)
        {
            return CopyTo(destination, TransposeOperation.None);
        }

        /// <summary>
        /// Copies the data from the current instance into an existing
        /// <see cref="Matrix{T}" />, or into a new matrix
        /// if <paramref name="destination" /> is <see langword="null" />.
        /// </summary>
        /// <param name="destination">The destination <see cref="Matrix{T}" />.</param>
        /// <param name="operation">A <see cref="TransposeOperation" /> indicating
        ///		whether the data should be copied in transposed form, and whether
        ///		the elements should be conjugated or not.</param>
        /// <returns>A reference to the destination <see cref="Matrix{T}" />.</returns>
        public virtual Matrix<T> CopyTo(Matrix<T> destination,
            TransposeOperation operation)
        {
            // Drop any transpose flags that this element type does not support before anything
            // else, so the "same object, no change" shortcut below also catches a conjugate
            // request on a real type.
            operation &= Operations<T>.SupportedTransposeOperations;

            // Copying a matrix onto itself with no transposition is a no-op, so the same reference
            // is returned without touching any element.
            if (ReferenceEquals(this, destination) && operation == TransposeOperation.None)
                return this;

            // From here on only the transpose bit of the operation is kept, so every later
            // comparison against None decides between a straight copy and a transposed copy.
            operation &= TransposeOperation.Transpose;
            // With no destination, the result is sized to match the operation: a plain copy keeps
            // RowCount x ColumnCount, a transposed copy swaps them, for example 2x3 becomes 3x2.
            if (ReferenceEquals(destination, null)) {
                if (operation == TransposeOperation.None)
                    return Clone();
                else if (operation == TransposeOperation.Conjugate)
                    destination = Matrix<T>.Create(RowCount, ColumnCount);
                else
                    destination = Matrix<T>.Create(ColumnCount, RowCount);
            } else {
				// A caller-supplied destination must already have the shape the operation
				// produces; the check runs before any element is written, so a mismatch leaves the
				// destination unchanged.
				CheckOperandTransposed( this, "this", destination, "destination", 
					operation );
            }

            // The copy goes one column at a time through vector views, so each subclass's own
            // column storage and write rules apply to every element.
            if (operation == TransposeOperation.None)
            {
                for (int j = 0; j < ColumnCount; j ++)
                {
                    GetColumn(j).CopyTo(destination.GetColumn(j));
                }
                // Metadata is copied only when the destination's metadata has been modified, and
                // it is copied without annotations.
                if (destination.metaData.IsModified)
                    destination.metaData = metaData.CloneWithoutAnnotations();
            }
            else
            {
                // For a transposed copy, column i of this matrix becomes row i of the destination.
                // For example, a 2x3 source fills the three rows of a 3x2 destination.
                for(int i = 0; i < ColumnCount; i ++)
                {
                    GetColumn(i).CopyTo(destination.GetRow(i));
                }
                // Same metadata rule as in the plain copy branch: copy it only if the
                // destination's metadata was modified, and leave out annotations.
                if (destination.metaData.IsModified)
                    destination.metaData = metaData.CloneWithoutAnnotations();
            }
            return destination;
        }

        /// <summary>
        /// Clones an instance of <see cref="Matrix{T}" />.
        /// </summary>
        /// <returns>A deep copy of the current object.</returns>
        /// <remarks>
        /// The method attempts exact cloning.
        /// </remarks>
        public Matrix<T> Clone() {
            return Clone(Extreme.Mathematics.LinearAlgebra.CloningMethod.Exact);
        }

        /// <summary>
        /// Clones an instance of <see cref="Matrix{T}" />.
        /// </summary>
        /// <param name="method">A member of the <see cref="CloningMethod" />
        ///		indicating which type of clone to create.</param>
        /// <returns>A deep copy of the current object.</returns>
		public virtual Matrix<T> Clone( CloningMethod method ) {
			// Both writable cloning methods give a dense matrix, so the result can be written at
			// every position whatever the source structure was.
			switch (method) {
				case CloningMethod.NonzeroElementsWritable:
				case CloningMethod.AllElementsWritable:
					return this.ToDenseMatrix();
				case CloningMethod.Exact:
					// An exact clone prefers a subclass's own ICloneable implementation. Otherwise
					// it makes a shallow copy and then duplicates the data, so the clone shares no
					// storage with the original.
					ICloneable inst = this as ICloneable;
					if (!ReferenceEquals( inst, null )) return (Matrix<T>)inst.Clone();
					Matrix<T> value = ShallowCopy();
					value.CloneData();
					return value;
				default:
					// Any method value outside the listed members is rejected rather than falling
					// back to some default kind of clone.
					throw new ArgumentOutOfRangeException( "method" );
			}
		}
		#endregion
	}
}
