using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security;
using Extreme.Mathematics;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a sparse matrix which stores elements on diagonal bands.
    /// </summary>
    /// <typeparam name="T">The type of the matrix elements.</typeparam>
    /// <remarks>
    /// <para>The band matrix is optimized for performance and memory efficiency
    /// with sparse matrices that have elements on diagonals near the main diagonal.
    /// </para>
    /// <para>Every element in the band matrix is potentially nonzero. Therefore, the
    /// zero values are stored explicitly. For matrices that contain many zero
    /// elements or even large areas of the same nonzero value, other storage
    /// schemes may be more efficient.</para>
    /// <para>A band matrix can be upper band, lower band, or full band.
    /// All than can be stored efficiently as band matrices using the 
    /// <see cref="Extreme.Mathematics.LinearAlgebra.BandMatrix{T}"/>
    /// class.</para>
    /// <para>
    /// All real values are stored in column-major order, as this is
    /// the order preferred by LAPACK.</para>
    /// </remarks>
    [Serializable]
    [DebuggerTypeProxy(typeof(BandMatrix<>.DebugView))]
    public sealed class BandMatrix<T> : Matrix<T>, ISerializable
    {
        #region Private constructors
        // The underlying storage
        FullBandStorage<T> storage;
        // The lower bandwidth extracted part
        readonly int lowerBandwidth;
        // the upper bandwidth extracted part
        readonly int upperBandwidth;

        #region Factory methods

        /// <summary>
        /// Bandwidths are clipped to the matrix: a 5 x 4 matrix asked for kl = 10 gets kl = 4.
        /// Attributes are set after the fields because GetStorageAttributes reads the bandwidths.
        /// </summary>
        [Obsolete("Use the corresponding Matrix<T>.CreateBanded() method instead.")]
        internal BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, bool allocateForLUDecomposition)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
        {
            // Store the argument
            this.lowerBandwidth = Math.Min(rowCount - 1, lowerBandwidth);
            // The upper bandwidth cannot exceed ColumnCount - 1.
            this.upperBandwidth = Math.Min(columnCount - 1, upperBandwidth);

            // Allocate the storage
            this.storage = new FullBandStorage<T>(columnCount, this.lowerBandwidth, this.upperBandwidth, allocateForLUDecomposition);

            // Store the matrix attributes
            this.ArrayAttributes = ArrayAttributes.Default | GetStorageAttributes();
        }

        /// <summary>
        /// Triangular band: only the stored triangle has bands, and the other bandwidth is zero.
        /// </summary>
        [Obsolete("Use the corresponding Matrix<T>.CreateUpper/LowerBanded() method instead.")]
        internal BandMatrix(MatrixTriangle storedTriangle, int rowCount, int columnCount, int bandwidth, MatrixDiagonal unitDiagonal)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
        {
            // Store the arguments
            if (storedTriangle == MatrixTriangle.Upper)
            {
                this.lowerBandwidth = 0;
                this.upperBandwidth = bandwidth;
            }
            else if (storedTriangle == MatrixTriangle.Lower)
            {
                this.lowerBandwidth = bandwidth;
                this.upperBandwidth = 0;
            }
            else
                throw new ArgumentOutOfRangeException("storedTriangle");


            // Allocate the storage
            this.storage = new FullBandStorage<T>(columnCount, this.lowerBandwidth, this.upperBandwidth, false);

            // Store the matrix attributes
            this.ArrayAttributes = ArrayAttributes.GetStorageAttribute(storedTriangle, unitDiagonal, MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Wraps existing triangular storage. Both fields report the bandwidth, and the storage
        /// offset follows the stored triangle.
        /// </summary>
        internal BandMatrix(MatrixTriangle storedTriangle, int rowCount, int columnCount, int bandwidth, MatrixDiagonal unitDiagonal, Array2D<T> values)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.GetStorageAttribute(storedTriangle, unitDiagonal))
        {
            this.lowerBandwidth = bandwidth;
            this.upperBandwidth = bandwidth;

            if (storedTriangle == MatrixTriangle.Upper)
                this.storage = new FullBandStorage<T>(bandwidth, values);
            else
                this.storage = new FullBandStorage<T>(0, values);
        }

        /// <summary>
        /// Symmetric band matrix: the storage holds only the upper band (lower bandwidth 0), yet
        /// both fields report the full bandwidth. Code that indexes storage rows must therefore use
        /// storage.UpperBandwidth and not assume kl + ku + 1 stored rows.
        /// </summary>
        internal BandMatrix(int rowCount, int bandwidth)
            : base(rowCount, rowCount, ArrayAttributes.Default | ArrayAttributes.Symmetric | ArrayAttributes.StoredInUpperTriangle)
        {
            this.storage = new FullBandStorage<T>(this.ColumnCount, 0, bandwidth, false);
            this.lowerBandwidth = bandwidth;
            this.upperBandwidth = bandwidth;
        }

        /// <summary>
        /// Wraps an existing array without copying; the array must already hold the band layout
        /// with the given width.
        /// </summary>
        internal BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, T[] values, int offset, int width)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
        {
            this.lowerBandwidth = lowerBandwidth;
            this.upperBandwidth = upperBandwidth;
            this.storage = new FullBandStorage<T>(upperBandwidth, values, offset, width);
            this.ArrayAttributes = ArrayAttributes.Default | GetStorageAttributes();
        }

        /// <summary>
        /// Shares the given Array2D. The caller's attributes are combined with those implied by the
        /// bandwidths.
        /// </summary>
        internal BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, Array2D<T> values, ArrayAttributes attributes)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
        {
            this.lowerBandwidth = lowerBandwidth;
            this.upperBandwidth = upperBandwidth;
            this.storage = new FullBandStorage<T>(upperBandwidth, values);
            this.ArrayAttributes = ArrayAttributes.Default | attributes | GetStorageAttributes();
        }

        #endregion
        #region Serialization

        /// <summary>
        /// Deserialization constructor; it must read the same keys that GetObjectData writes ("kl",
        /// "ku", "offset", "values"). The width rebuilds the storage leading dimension. Symmetric
        /// storage keeps only the upper band, so its width is ku + 1; a general band has kl + ku +
        /// 1 rows, e.g. kl = 1, ku = 2 gives 4.
        /// </summary>
        private BandMatrix(
          SerializationInfo info,
          StreamingContext context)
          : base(info, context)
        {
            // Determine the bandwidths
            int bandLowerBandwidth = info.GetInt32("kl");
            int bandUpperBandwidth = info.GetInt32("ku");
            this.lowerBandwidth = bandLowerBandwidth;
            this.upperBandwidth = bandUpperBandwidth;
            int offset = info.GetInt32("offset");
            int witdh;
            if (Structure == Mathematics.MatrixStructure.Symmetric)
                witdh = bandUpperBandwidth + 1;
            else
                witdh = bandUpperBandwidth + bandLowerBandwidth + 1;
            T[] values = (T[])info.GetValue("values", typeof(T[]));
            // Storage allocated for an LU decomposition keeps offset extra rows above the band.
            this.storage = new FullBandStorage<T>(bandUpperBandwidth, values, offset, offset + witdh);
        }

        #endregion
        #region Helper methods

        /// <summary>
        /// A lower bandwidth of zero is checked first, so a purely diagonal band is treated as
        /// upper triangular.
        /// </summary>
        private ArrayAttributes GetStorageAttributes()
        {
            if (this.LowerBandwidth == 0)
                return ArrayAttributes.GetStructureAttribute(MatrixTriangle.Upper)
                    | ArrayAttributes.GetStorageAttribute(MatrixTriangle.Upper);
            else if (this.UpperBandwidth == 0)
                return ArrayAttributes.GetStructureAttribute(MatrixTriangle.Lower)
                    | ArrayAttributes.GetStorageAttribute(MatrixTriangle.Lower);
            else
                return ArrayAttributes.GetStructureAttribute(Mathematics.MatrixStructure.General);
        }

        /// <summary>
        /// First in-band row of a column: column - ku, at least 0. With ku = 2, column 5 starts at
        /// row 3.
        /// </summary>
        private int GetFirstRowInColumn(int column)
        {
            return Math.Max(0, column - this.upperBandwidth);
        }

        /// <summary>
        /// Exclusive end row: column + kl + 1, at most RowCount. With kl = 1 and 10 rows, column 5
        /// ends before row 7.
        /// </summary>
        private int GetLastRowInColumn(int column)
        {
            return Math.Min(column + 1 + this.lowerBandwidth, this.RowCount);
        }

        /// <summary>
        /// Number of in-band rows; for column 5 above, 7 - 3 = 4. It is zero for columns entirely
        /// below the band.
        /// </summary>
        private int GetColumnLength(int column)
        {
            return GetLastRowInColumn(column) - GetFirstRowInColumn(column);
        }

        #endregion
        #endregion
        #region Public static members
        /// <summary>
        /// Extracts a band matrix from a matrix.
        /// </summary>
        /// <param name="matrix">The source matrix containing the band data.</param>
        /// <param name="lowerBandwidth">The lower bandwidth, i.e. the number of diagonals 
        /// below the main diagonal.</param>
        /// <param name="upperBandwidth">The upper bandwidth, i.e. the number of diagonals 
        /// above the main diagonal.</param>
        /// <returns>A <see cref="BandMatrix&lt;T&gt;"/> instance that contains copies
        /// of the given diagonals.</returns>
        /// <remarks>This method will always return a general band matrix, even if the
        /// extracted band matrix is symmetric or triangular.</remarks>
        public static BandMatrix<T> Extract(
            Matrix<T> matrix,
            int lowerBandwidth,
            int upperBandwidth)
        {
            // Defaults to a writable view, so the result may share storage with the source.
            return Extract(matrix, lowerBandwidth, upperBandwidth,
                Intent.WritableView);
        }

        /// <summary>
        /// Extracts a band matrix from a matrix.
        /// </summary>
        /// <param name="matrix">The source matrix containing the band data.</param>
        /// <param name="lowerBandwidth">The lower bandwidth, i.e. the number of diagonals 
        /// below the main diagonal.</param>
        /// <param name="upperBandwidth">The upper bandwidth, i.e. the number of diagonals 
        /// above the main diagonal.</param>
        /// <param name="intent">Determines whether the returned band matrix represents
        /// a copy of the original data, or shares data with the original.</param>
        /// <returns>A <see cref="BandMatrix&lt;T&gt;"/>instance that contains copies
        /// of the given diagonals.</returns>
        /// <remarks>This method will always return a general band matrix, even if the
        /// extracted band matrix is symmetric or triangular.</remarks>
        public static BandMatrix<T> Extract(
            Matrix<T> matrix,
            int lowerBandwidth,
            int upperBandwidth,
            Intent intent)
        {
            DebugChecks.CheckMatrix(matrix, "matrix");

            // Argument checks
            if (lowerBandwidth < 0)
                throw new ArgumentOutOfRangeException("lowerBandwidth");
            if (upperBandwidth < 0)
                throw new ArgumentOutOfRangeException("upperBandwidth");

            // A column-major dense array can serve directly as band storage. Shifting the start
            // back by upperBandwidth and using a leading dimension one larger than the dense one
            // maps band slot (r, c) to dense index r - upperBandwidth + c * (ld + 1), which is
            // dense element (r - upperBandwidth + c, c). The result shares the dense array, so
            // writes through the band matrix change the source. This path is skipped when a
            // writable copy is requested.
            DenseMatrix<T> denseMatrix = matrix as DenseMatrix<T>;
            if (denseMatrix != null && denseMatrix.ElementOrder == MatrixElementOrder.ColumnMajor
                    && intent != Intent.WritableCopy)
            {
                // Create faster version for storage without band overhead
                Array2D<T> storageWithOverhead =
                    denseMatrix.Storage.From(-upperBandwidth, 0, denseMatrix.Storage.LeadingDimension + 1);

                return new BandMatrix<T>(matrix.RowCount, matrix.ColumnCount,
                    lowerBandwidth, upperBandwidth,
                    storageWithOverhead, ArrayAttributes.GetMutabilityAttribute(ArrayMutability.MutableValues) | denseMatrix.Attributes);
            }

            // Create a new band matrix
            BandMatrix<T> bm = Matrix.CreateBanded<T>(matrix.RowCount, matrix.ColumnCount,
                lowerBandwidth, upperBandwidth);

            // Loop through the diagonals
            for (int i = 0; i <= bm.UpperBandwidth; i++)
                matrix.GetDiagonal(i).CopyTo(bm.GetDiagonal(i));
            // Starts at 1 because the main diagonal was copied with the upper diagonals.
            for (int i = 1; i <= bm.LowerBandwidth; i++)
                matrix.GetDiagonal(-i).CopyTo(bm.GetDiagonal(-i));

            return bm;
        }

        /// <summary>
        /// Extracts a band matrix from a triangular matrix.
        /// </summary>
        /// <param name="matrix">The source matrix containing the band data.</param>
        /// <param name="storedTriangle">The triangle to extract.</param>
        /// <param name="bandwidth">The number of bands, including the main diagonal.</param>
        /// <param name="unitDiagonal">Determines whether the matrix is assumed to be of
        /// unit diagonal, in which case the main diagonal values will not be copied.</param>
        /// <returns>A <see cref="BandMatrix&lt;T&gt;"/> instance that contains copies
        /// of the given diagonals.</returns>
        public static BandMatrix<T> Extract(
            TriangularMatrix<T> matrix,
            MatrixTriangle storedTriangle,
            int bandwidth,
            MatrixDiagonal unitDiagonal)
        {
            return Extract(matrix, storedTriangle, bandwidth, unitDiagonal, Intent.WritableView);
        }

        /// <summary>
        /// Extracts a band matrix from a triangular matrix.
        /// </summary>
        /// <param name="matrix">The source matrix containing the band data.</param>
        /// <param name="storedTriangle">The triangle to extract.</param>
        /// <param name="bandwidth">The number of bands, including the main diagonal.</param>
        /// <param name="unitDiagonal">Determines whether the matrix is assumed to be of
        /// unit diagonal, in which case the main diagonal values will not be copied.</param>
        /// <param name="intent">Determines whether the returned band matrix represents
        /// a copy of the original data, or shares data with the original.</param>
        /// <returns>A <see cref="BandMatrix&lt;T&gt;"/> instance that contains copies
        /// of the given diagonals.</returns>
        public static BandMatrix<T> Extract(
            Matrix<T> matrix,
            MatrixTriangle storedTriangle,
            int bandwidth,
            MatrixDiagonal unitDiagonal,
            Intent intent)
        {
            DebugChecks.CheckMatrix(matrix, "matrix");

            // Argument checks
            if (bandwidth < 0)
                throw new ArgumentOutOfRangeException("bandwidth");

            // Create a new band matrix
            BandMatrix<T> bm;
            if (storedTriangle == MatrixTriangle.Upper)
                bm = Matrix.CreateUpperBanded<T>(matrix.RowCount, matrix.ColumnCount,
                        bandwidth, unitDiagonal);
            else
                bm = Matrix.CreateLowerBanded<T>(matrix.RowCount, matrix.ColumnCount,
                        bandwidth, unitDiagonal);

            // With a unit diagonal the main diagonal is not copied; each source diagonal is
            // written to the same diagonal of the result.
            int unitDiagonalOffset = unitDiagonal == MatrixDiagonal.Unit ? 1 : 0;
            if (storedTriangle == MatrixTriangle.Lower)
            {
                for (int i = unitDiagonalOffset; i <= bandwidth; i++)
                    matrix.GetDiagonal(-i).CopyTo(bm.GetDiagonal(-i));
            }
            else
            {
                for (int i = unitDiagonalOffset; i <= bandwidth; i++)
                    matrix.GetDiagonal(i).CopyTo(bm.GetDiagonal(i));
            }

            return bm;
        }

        #region ExtractSymmetric

        /// <summary>
        /// Extracts a symmetric band matrix from a matrix.
        /// </summary>
        /// <param name="matrix">The source matrix containing the band data.</param>
        /// <param name="bandwidth">The number of bands on either side of the main
        /// diagonal.</param>
        /// <param name="storedTriangle">The triangle of the matrix that is 
        /// considered to contain the valid values for the band.</param>
        /// <returns>A <see cref="BandMatrix&lt;T&gt;"/> instance that contains copies
        /// of the given diagonals.</returns>
        public static BandMatrix<T> ExtractSymmetric(Matrix<T> matrix, int bandwidth, MatrixTriangle storedTriangle)
        {
            return ExtractSymmetric(matrix, bandwidth, storedTriangle, Intent.WritableView);
        }

        /// <summary>
        /// Extracts a symmetric band matrix from a matrix.
        /// </summary>
        /// <param name="matrix">The source matrix containing the band data.</param>
        /// <param name="bandwidth">The number of bands on either side of the main
        /// diagonal.</param>
        /// <param name="storedTriangle">The triangle of the matrix that is 
        /// considered to contain the valid values for the band.</param>
        /// <param name="intent">Determines whether the returned matrix
        /// copies the source matrix or contains a copy of the source matrix.</param>
        /// <returns>A <see cref="BandMatrix&lt;T&gt;"/> instance that contains copies
        /// of the given diagonals.</returns>
        public static BandMatrix<T> ExtractSymmetric(Matrix<T> matrix, int bandwidth, MatrixTriangle storedTriangle, Intent intent)
        {
            DebugChecks.CheckMatrix(matrix, "matrix");

            // Argument checks
            if (bandwidth < 0)
                throw new ArgumentOutOfRangeException("bandwidth");

            // Create a new band matrix
            BandMatrix<T> bm = Matrix.CreateSymmetricBanded<T>(matrix.RowCount, bandwidth);
            // For the lower triangle, subdiagonal -i supplies the values for superdiagonal i of
            // the symmetric result.
            if (storedTriangle == MatrixTriangle.Lower)
            {
                for (int i = 0; i <= bandwidth; i++)
                {
                    Vector<T> v1 = bm.GetDiagonal(i);
                    Vector<T> v2 = matrix.GetDiagonal(-i).GetSlice(0, v1.Length - 1).CopyTo(v1);
                }
            }
            else
            {
                for (int i = 0; i <= bandwidth; i++)
                {
                    Vector<T> v1 = bm.GetDiagonal(i);
                    Vector<T> v2 = matrix.GetDiagonal(i).GetSlice(0, v1.Length - 1).CopyTo(v1);
                }
            }
            return bm;
        }

        #endregion

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the upper bandwidth.
        /// </summary>
        /// <value>The number of diagonals above the main diagonal.</value>
        public int UpperBandwidth
        {
            get { return this.upperBandwidth; }
        }

        /// <summary>
        /// Gets the lower bandwidth.
        /// </summary>
        /// <value>The number of diagonals below the main diagonal.</value>
        public int LowerBandwidth
        {
            get { return this.lowerBandwidth; }
        }

        /// <summary>
        /// Gets the full bandwidth of the matrix.
        /// </summary>
        /// <value>
        /// The total of upper and lower bandwidth plus 1.
        /// </value>
        public int TotalBandwidth
        {
            get { return this.LowerBandwidth + 1 + this.UpperBandwidth; }
        }

        /// <summary>
        /// The larger of the two bandwidths; for a triangular band this is its only nonzero
        /// bandwidth, as the triangular solvers expect.
        /// </summary>
        private int Bandwidth
        {
            get { return Math.Max(this.lowerBandwidth, this.upperBandwidth); }
        }

        #endregion
        #region Matrix overrides

        /// <summary>
        /// Gets a value indicating whether the matrix is symmetric.
        /// </summary>
        public override bool IsSymmetrical
        {
            get
            {
                // Symmetric storage is symmetric by construction, so the values are not inspected.
                if (this.Structure == Mathematics.MatrixStructure.Symmetric)
                    return true;

                // Different bandwidths or a non-square shape rule out symmetry without comparing
                // values.
                if (this.LowerBandwidth != this.UpperBandwidth)
                    return false;

                if (RowCount != ColumnCount)
                    return false;

                // Check if lower diagonals are equal to upper diagonals: A(i + k, i) is in storage row
                // ku + k of column i, A(i, i + k) in storage row ku - k of column i + k.
                Array2D<T> values = storage.Values;
                for (int k = 1; k <= this.LowerBandwidth; k++)
                {
                    int rowCount = this.RowCount - k;
                    for (int i = 0; i < rowCount; i++)
                        if (!Operations<T>.EqualTo(values[storage.UpperBandwidth + k, i], values[storage.UpperBandwidth - k, i + k]))
                            return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is sparse.
        /// </summary>
        /// <value>
        /// A value which is always <c>true</c>, as the <see cref="FullBandStorage&lt;T&gt;"/>
        /// storage is designed for sparse matrices.
        /// </value>
        public sealed override bool IsSparse
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is upper triangular.
        /// </summary>
        public sealed override bool IsUpperTriangular
        {
            get
            {
                // With no lower band, nothing below the diagonal is stored.
                if (this.LowerBandwidth == 0)
                    return true;

                for (int column = 0; column < ColumnCount; column++)
                {
                    // Only in-band elements below the diagonal can be nonzero.
                    for (int row = column + 1; row < Math.Min(column + this.LowerBandwidth + 1, this.RowCount); row++)
                        if (!Operations<T>.IsZero(GetValue(row, column)))
                            return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is lower triangular.
        /// </summary>
        public sealed override bool IsLowerTriangular
        {
            get
            {
                // With no stored upper band, nothing above the diagonal is stored.
                if (this.storage.UpperBandwidth == 0)
                    return true;

                for (int row = 0; row < this.RowCount; row++)
                {
                    for (int column = row + 1; column < Math.Min(row + this.storage.UpperBandwidth + 1, this.ColumnCount); column++)
                        if (!Operations<T>.IsZero(GetValue(row, column)))
                            return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Produces a copy of the matrix as a general band matrix.
        /// </summary>
        /// <returns>A <see cref="BandMatrix&lt;T&gt;"/> instance with copies
        /// of the data in the matrix.</returns>
        /// <remarks>
        /// If the matrix is symmetric, the values above the diagonal
        /// are mirrored by the values below it (this is in contrast to the
        /// <see cref="Extract(Matrix&lt;T&gt;, int, int)"/> method which, by design,
        /// does not mirror values, i.e. unextracted values are filled with zeros).
        /// </remarks>
        public BandMatrix<T> ToGeneralBandMatrix()
        {
            return this.ToGeneralBandMatrix(false);
        }

        /// <summary>
        /// Produces a copy of the matrix as a general band matrix.
        /// </summary>
        /// <param name="allocateForLUDecomposition">Determines whether the matrix should have
        /// additional space to contain the upper bands which will result from
        /// processing the matrix.</param>
        /// <returns>A <see cref="BandMatrix&lt;T&gt;"/> instance with copies
        /// of the data in the matrix.</returns>
        /// <remarks>
        /// If the matrix is symmetric, the values above the diagonal
        /// are mirrored by the values below it (this is in contrast to the
        /// <see cref="Extract(Matrix&lt;T&gt;, int, int)"/> method which, by design,
        /// does not mirror values, i.e. unextracted values are filled with zeros).
        /// </remarks>
        public BandMatrix<T> ToGeneralBandMatrix(bool allocateForLUDecomposition)
        {
            int resultUpperBandwidth = this.UpperBandwidth;
            BandMatrix<T> general = Matrix.CreateBanded<T>(
                this.RowCount, this.ColumnCount,
                this.LowerBandwidth, resultUpperBandwidth, allocateForLUDecomposition);

            Array2D<T> source = this.Storage;
            Array2D<T> destination = general.storage.Values;

            ILinearAlgebraOperations<T> linearAlgebraCore = CoreImplementations<T>.FullLinearAlgebra;
            // Walks the storage rows. N = upperBandwidth - row is the diagonal index held by that
            // row; for N > 0 the first N slots are unused padding. Example: 4 x 4 with ku = 2, row
            // 0 holds diagonal 2, starting at column 2 with length min(4, 4 - 2) = 2.
            for (int row = 0; row < this.TotalBandwidth; row++)
            {
                int N = storage.UpperBandwidth - row;
                int length;
                if (N > 0)
                {
                    length = Math.Min(this.RowCount, ColumnCount - N);
                    linearAlgebraCore.Copy(length, source.RowFrom(row, N), destination.RowFrom(row, N));
                }
                else
                {
                    length = Math.Min(this.RowCount + N, ColumnCount);
                    linearAlgebraCore.Copy(length, source.Row(row), destination.Row(row));
                }
            }

            // The implicit ones of a unit diagonal are not stored, so they are written explicitly.
            if (this.IsUnitDiagonal)
                this.GetDiagonal(0).CopyTo(general.GetDiagonal(0));

            // A symmetric source stores only superdiagonals. Each superdiagonal i is mirrored into
            // subdiagonal i of the result, whose storage row is resultUpperBandwidth + i, because
            // the result has the same upper bandwidth as this matrix.
            if (this.Structure == Mathematics.MatrixStructure.Symmetric)
            {
                // Mirror the diagonals
                for (int i = 1; i <= this.LowerBandwidth; i++)
                {
                    var upperDiagonalValues = source.RowFrom(this.LowerBandwidth - i, i);
                    var lowerDiagonalValues = destination.Row(resultUpperBandwidth + i);
                    linearAlgebraCore.Copy(this.ColumnCount - i, upperDiagonalValues, lowerDiagonalValues);
                }
            }
            return general;
        }

        /// <summary>
        /// Returns part of one matrix line when that line runs diagonally through the storage.
        /// Parts outside the band become read-only zero blocks, and the in-band part is a view that
        /// shares storage. initSkip is the first in-band index along the line (subOffset - kl, at
        /// least 0) and endTruncation is the last (subOffset + ku, at most ColumnCount - 1).
        /// </summary>
        private Vector<T> SubBandloop(int newSubLength1, int subOffset, int subStart, int subEnd, Intent intent)
        {
            int initSkip = Math.Max(0, subOffset - this.LowerBandwidth);
            int endTruncation = Math.Min(ColumnCount - 1, subOffset + this.storage.UpperBandwidth);

            // A slice lying wholly outside the band is all zeros, so no storage view is needed.
            if ((subEnd < initSkip) || (subStart > endTruncation))
                return ConstantVector<T>.Create(newSubLength1, Intent.ReadOnlyCopy);

            int initialSkip = initSkip - subStart;
            int finalSkip = subEnd - endTruncation;
            // Leading positions before the band are padded with zeros so the returned vector still
            // has newSubLength1 elements.
            if (initialSkip > 0)
            {
                Vector<T> blockHead = ConstantVector<T>.Create(initialSkip, Intent.ReadOnlyCopy);

                ArraySlice<T> currentSeg = this.storage.GetRowSlice(subOffset, initSkip);

                if (finalSkip > 0)
                {
                    Vector<T> blockTail = ConstantVector<T>.Create(finalSkip, Intent.ReadOnlyCopy);
                    return new BlockVector<T>(
                        blockHead,
                        Vector.Create<T>(
                                newSubLength1 - initialSkip - finalSkip,
                                currentSeg,
                                ArrayMutability.MutableStructure),
                        blockTail);
                }
                else
                    return new BlockVector<T>(
                        blockHead,
                        Vector.Create<T>(
                                newSubLength1 - initialSkip,
                                currentSeg,
                                ArrayMutability.MutableStructure));
            }
            else
            {
                ArraySlice<T> currentSeg = this.storage.GetRowSlice(subOffset, subStart);

                if (finalSkip > 0)
                {
                    Vector<T> blockTail = ConstantVector<T>.Create(finalSkip, Intent.ReadOnlyCopy);
                    return new BlockVector<T>(
                        Vector.Create<T>(
                                newSubLength1 - finalSkip,
                                currentSeg,
                                ArrayMutability.MutableStructure),
                        blockTail);
                }
                else
                    return Vector.Create<T>(
                            newSubLength1,
                            currentSeg,
                            ArrayMutability.MutableStructure);
            }
        }

        /// <summary>
        /// Counterpart of SubBandloop for a line that runs straight down a storage column. The band
        /// limits come from GetFirstRowInColumn/GetLastRowInColumn, with the exclusive end turned
        /// inclusive.
        /// </summary>
        private Vector<T> SubBandnop(int newSubLength1, int subOffset, int subStart, int subEnd, Intent intent)
        {
            int initSkip = this.GetFirstRowInColumn(subOffset);
            int endTruncation = this.GetLastRowInColumn(subOffset) - 1;

            // Same rule: a slice entirely outside the band yields a zero vector of the requested
            // length.
            if ((subEnd < initSkip) || (subStart > endTruncation))
                return ConstantVector<T>.Create(newSubLength1, Intent.ReadOnlyCopy);

            int initialSkip = initSkip - subStart;
            int finalSkip = subEnd - endTruncation;
            // Zeros pad the head of the slice before the first in-band row.
            if (initialSkip > 0)
            {
                Vector<T> blockHead = ConstantVector<T>.Create(initialSkip, Intent.ReadOnlyCopy);

                ArraySlice<T> currentSeg = this.storage.GetColumnSlice(initSkip, subOffset);

                if (finalSkip > 0)
                {
                    Vector<T> blockTail = ConstantVector<T>.Create(finalSkip, Intent.ReadOnlyCopy);
                    return new BlockVector<T>(
                        blockHead,
                        Vector.Create<T>(
                                newSubLength1 - initialSkip - finalSkip,
                                currentSeg,
                                ArrayMutability.MutableStructure),
                        blockTail);
                }
                else
                    return new BlockVector<T>(
                        blockHead,
                        Vector.Create<T>(
                                newSubLength1 - initialSkip,
                                currentSeg,
                                ArrayMutability.MutableStructure));
            }
            else
            {
                ArraySlice<T> currentSeg = this.storage.GetColumnSlice(subStart, subOffset);

                if (finalSkip > 0)
                {
                    Vector<T> blockTail = ConstantVector<T>.Create(finalSkip, Intent.ReadOnlyCopy);
                    return new BlockVector<T>(
                        Vector.Create<T>(
                                newSubLength1 - finalSkip,
                                currentSeg,
                                ArrayMutability.MutableStructure),
                        blockTail);
                }
                else
                    return Vector.Create<T>(
                            newSubLength1,
                            currentSeg,
                            ArrayMutability.MutableStructure);
            }
        }

        /// <summary>
        /// Gets the specified row as a slice in this instance.
        /// </summary>
        protected override Vector<T> GetRowCore(
            int row, Slice columnSlice, Intent intent)
        {
            // Handle special cases
            if (columnSlice.IsDescending)
                return base.GetRowCore(row, columnSlice, intent);

            // A row slice lying wholly right of the upper band or left of the lower band is all
            // zeros.
            int subEnd = columnSlice.End;
            if (columnSlice.Start > row + this.storage.UpperBandwidth)
                return ConstantVector<T>.Create(columnSlice.Length, intent);
            else if (subEnd < row - this.LowerBandwidth)
                return ConstantVector<T>.Create(columnSlice.Length, intent);
            // Symmetric or unit-diagonal matrices have values that are not stored, mirrored or
            // implicit, and strided slices cannot be a contiguous view, so the base
            // element-by-element path is used.
            if (this.IsSymmetrical || this.IsUnitDiagonal || columnSlice.Stride != 1)
                return base.GetRowCore(row, columnSlice, intent);

            // The storage orientation decides which helper walks the line straight and which walks
            // it diagonally.
            if (this.ElementOrder == MatrixElementOrder.RowMajor)
                return SubBandnop(columnSlice.Length, row, columnSlice.Start, subEnd, intent);
            else
                return SubBandloop(columnSlice.Length, row, columnSlice.Start, subEnd, intent);
        }

        /// <summary>
        /// Gets the specified column as a slice in this instance.
        /// </summary>
        protected override Vector<T> GetColumnCore(
            int column, Slice rowSlice, Intent intent)
        {
            // Handle special cases
            if (rowSlice.IsDescending)
                return base.GetColumnCore(column, rowSlice, intent);

            // Rows past column + kl are below the band, so the slice is zero.
            if (rowSlice.Start > column + this.LowerBandwidth)
                return ConstantVector<T>.Create(rowSlice.Length, intent);

            int subEnd = rowSlice.End;
            // Rows before column - ku are above the band, so the slice is zero.
            if (subEnd < column - this.storage.UpperBandwidth)
                return ConstantVector<T>.Create(rowSlice.Length, intent);
            // Same fallback as in GetRowCore: mirrored, implicit or strided elements cannot come
            // from a storage view.
            if (this.IsSymmetrical || this.IsUnitDiagonal || rowSlice.Stride != 1)
                return base.GetColumnCore(column, rowSlice, intent);

            // Row-major storage swaps the roles of rows and columns relative to GetRowCore.
            if (this.ElementOrder == MatrixElementOrder.RowMajor)
                return SubBandloop(rowSlice.Length, column, rowSlice.Start, subEnd, intent);
            else
                return SubBandnop(rowSlice.Length, column, rowSlice.Start, subEnd, intent);
        }

        /// <summary>
        /// Gets the specified element in the matrix.
        /// </summary>
        public override T GetValue(int row, int column)
        {
            // Always store the coordinates for symmetric matrices
            // in sorted order
            if (this.Structure == Mathematics.MatrixStructure.Symmetric)
            {
                // Symmetric storage holds only the upper triangle, so coordinates are swapped to
                // make row <= column before the band row is computed.
                if (row > column)
                {
                    int tmp = row;
                    row = column;
                    column = tmp;
                }
            }

            // Calculate the row within the storage
            row -= column - this.storage.UpperBandwidth;

            // Return zero for out-of-bounds coordinates
            if (row < 0 || row >= this.TotalBandwidth)
                return Operations<T>.Zero;

            // If the matrix has unit diagonal, continue
            if (this.ArrayAttributes.IsUnitDiagonal)
            {
                // The diagonal of a unit-diagonal matrix is implicit: one is returned without
                // reading storage, and the stored slot is ignored.
                if (row == storage.UpperBandwidth)
                    return Operations<T>.One;
            }

            // Access the storage and return the value
            return storage.Values[row, column];
        }

        /// <summary>
        /// Sets the specified element in the matrix
        /// </summary>
        public override void SetValue(T value, int row, int column)
        {
            // Always store the coordinates for symmetric matrices
            // in sorted order
            if (this.Structure == Mathematics.MatrixStructure.Symmetric)
            {
                if (row > column)
                {
                    int tmp = row;
                    row = column;
                    column = tmp;
                }
            }

            // Calculate the row within the storage
            row -= column - this.storage.UpperBandwidth;

            // Check for out of bounds coordinates: an element outside the band is zero, and may
            // only be set to zero.
            if (row < 0 || row >= this.TotalBandwidth)
            {
                if (Operations<T>.IsZero(value))
                    return;
                throw new ComponentReadOnlyException();
            }

            // If the matrix has unit diagonal, continue
            if (this.ArrayAttributes.IsUnitDiagonal)
            {
                // The implicit unit diagonal cannot be assigned, just like elements outside the
                // band.
                if (row == storage.UpperBandwidth)
                    throw new ComponentReadOnlyException();
            }

            // Access the storage and set the value
            this.storage.Values.Values[storage.Values.GetIndex(row, column)] = value;
        }

        /// <summary>
        /// Clones the data of the current instance.
        /// </summary>
        public override void CloneData()
        {
            // Gives this matrix its own copy of the storage, so views that share the old storage
            // are no longer linked to it.
            this.storage = this.storage.Clone();
        }

        #region Multiplication

        /// <summary>
        /// Multiplies the matrix as the left factor with the specified right
        /// factor.
        /// </summary>
        protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
        {
            RequireMultiplicationPossible(transpose, right, result);

            // Mask off non-essential flags
            transpose &= Operations<T>.TransposeOperationMask;

            // Square triangular bands are multiplied in place: right is copied into result and
            // then overwritten by the product.
            if (this.Structure == Mathematics.MatrixStructure.UpperTriangular || this.Structure == Mathematics.MatrixStructure.LowerTriangular)
            {
                if (RowCount == ColumnCount)
                {
                    result = right.CopyToOrClone(result, CloningMethod.AllElementsWritable);
                    DenseVector<T> resultStorageWrapper = result.AsDenseVector();

                    // The stored triangle may be marked as transposed in the attributes, so the
                    // requested operation is combined with it by XOR before calling the kernel.
                    LinearAlgebraOperations.BandTriangularMultiplyInPlace<T>(
                        this.ArrayAttributes.StoredTriangle,
                        transpose ^ this.ArrayAttributes.TransposeOperation,
                        this.MatrixDiagonal,
                        RowCount,
                        this.TotalBandwidth - 1,
                        this.storage.Values,
                        resultStorageWrapper.Storage);

                    return resultStorageWrapper.CopyTo(result);
                }
            }

            // The product has ColumnCount elements when transposed and RowCount otherwise.
            int rows = IsTransposed(transpose) ? ColumnCount : RowCount;

            DenseVector<T> rightStorageWrapper = right.AsDenseVector();

            DenseVector<T> resultStorageWrapper2 = result as DenseVector<T>;

            if (resultStorageWrapper2 == null)
                resultStorageWrapper2 = Vector.Create<T>(rows);

            // The kernel reads right while it writes result; when the two share storage, right is
            // copied first so its values are not overwritten mid-computation.
            if (object.ReferenceEquals(rightStorageWrapper, resultStorageWrapper2))
                rightStorageWrapper = rightStorageWrapper.ToDenseVector();

            if (this.Structure == Mathematics.MatrixStructure.General
                || this.Structure == Mathematics.MatrixStructure.UpperTriangular
                || this.Structure == Mathematics.MatrixStructure.LowerTriangular)
            {

                // With beta zero the result is overwritten, not accumulated, so its previous
                // contents do not matter.
                LinearAlgebraOperations.BandMultiplyAndAddInPlace<T>(
                    transpose,
                    this.RowCount, this.ColumnCount, this.LowerBandwidth,
                    this.storage.UpperBandwidth,
                    Operations<T>.One,
                    this.storage.Values,
                    rightStorageWrapper.Storage,
                    Operations<T>.Zero,
                    resultStorageWrapper2.Storage);
            }
            else if (this.Structure == Mathematics.MatrixStructure.Symmetric)
            {
                // Symmetric storage has one stored triangle, so the symmetric kernel receives the
                // lower bandwidth as the single bandwidth.
                LinearAlgebraOperations.BandSymmetricMultiplyAndAddInPlace<T>(
                    this.ArrayAttributes.StoredTriangle, transpose,
                    this.RowCount, this.LowerBandwidth,
                    Operations<T>.One,
                    this.storage.Values,
                    rightStorageWrapper.Storage,
                    Operations<T>.Zero,
                    resultStorageWrapper2.Storage);
            }
            return resultStorageWrapper2.CopyTo(result);
        }

        /// <summary>
        /// Adds to the result of multiplying the matrix as the left factor with the specified right factor.
        /// </summary>
        /// <param name="leftFactor">The left factor.</param>
        /// <param name="left">The existing sum.</param>
        /// <param name="productFactor">The product factor.</param>
        /// <param name="rightFactor">The right factor.</param>
        protected override Vector<T> MultiplyAndAddAsLeftFactorCore(
            T leftFactor,
            Vector<T> left,
            T productFactor,
            TransposeOperation transpose,
            Vector<T> rightFactor,
            Vector<T> result)
        {
            RequireMultiplicationPossible(transpose, rightFactor, result);

            // If the product vanishes, only the scaled left vector remains
            if (Operations<T>.IsZero(productFactor))
            {
                // When productFactor is zero, only leftFactor * left remains. If both factors are
                // zero, the result is zeros.
                if (!Operations<T>.IsZero(leftFactor))
                    return Vector.MultiplyInto(leftFactor, left, result);
                else if (result == null)
                    return Vector.CreateConstant<T>(left.Length, Operations<T>.Zero);
                else
                    return result.SetToZero();
            }

            DenseVector<T> rightStorageWrapper = rightFactor.AsDenseVector();

            DenseVector<T> resultStorageWrapper = result as DenseVector<T>;
            if (resultStorageWrapper == null)
                resultStorageWrapper = left.ToDenseVector();
            else
                left.CopyTo(resultStorageWrapper);

            // Non-square triangular bands cannot use the square in-place triangular kernel, so
            // they go through the general band kernel.
            if (this.Structure == Mathematics.MatrixStructure.General
                || ((this.Structure == Mathematics.MatrixStructure.UpperTriangular || this.Structure == Mathematics.MatrixStructure.LowerTriangular)
                    && this.RowCount != this.ColumnCount))
            {
                // Use generic band multiplication
                LinearAlgebraOperations.BandMultiplyAndAddInPlace<T>(
                    transpose,
                    this.RowCount, this.ColumnCount, this.LowerBandwidth,
                    this.storage.UpperBandwidth,
                    productFactor,
                    this.storage.Values,
                    rightStorageWrapper.Storage,
                    leftFactor,
                    resultStorageWrapper.Storage);
            }
            else if (this.Structure == Mathematics.MatrixStructure.UpperTriangular || this.Structure == Mathematics.MatrixStructure.LowerTriangular)
            {
                // When leftFactor is zero, the product is formed in place in the result from a
                // copy of right.
                if (Operations<T>.IsZero(leftFactor))
                {
                    rightFactor.CopyTo(resultStorageWrapper);
                    rightStorageWrapper = resultStorageWrapper;
                }
                else
                    resultStorageWrapper.MultiplyInPlace(leftFactor);

                // Avoid overwriting the right vector
                if (object.ReferenceEquals(rightStorageWrapper, rightFactor))
                    rightStorageWrapper = rightFactor.ToDenseVector();

                LinearAlgebraOperations.BandTriangularMultiplyInPlace<T>(
                    this.ArrayAttributes.StoredTriangle,
                    transpose,
                    this.MatrixDiagonal,
                    RowCount,
                    this.TotalBandwidth - 1,
                    this.storage.Values,
                    rightStorageWrapper.Storage);
                if (!Operations<T>.IsZero(leftFactor))
                    resultStorageWrapper.AddScaledInPlace(productFactor, rightStorageWrapper);
                else
                    resultStorageWrapper.MultiplyInPlace(productFactor);
            }
            else if (this.Structure == Mathematics.MatrixStructure.Symmetric)
            {
                // Avoid overwriting the right vector
                if (object.ReferenceEquals(rightStorageWrapper, rightFactor))
                    rightStorageWrapper = rightFactor.ToDenseVector();

                // We have no in-place multiplication for symmetric storage
                LinearAlgebraOperations.BandSymmetricMultiplyAndAddInPlace<T>(
                    this.ArrayAttributes.StoredTriangle, transpose,
                    this.RowCount, this.LowerBandwidth,
                    productFactor,
                    this.storage.Values,
                    rightStorageWrapper.Storage,
                    leftFactor,
                    resultStorageWrapper.Storage);
            }

            // A null or non-dense result receives the product from its dense copy.
            return result == null || object.ReferenceEquals(result, resultStorageWrapper) ? resultStorageWrapper : resultStorageWrapper.CopyTo(result);
        }

        #endregion

        /// <summary>
        /// Copies the values of the matrix to a one-dimensional array.
        /// </summary>
        public override T[] ToArray(MatrixElementOrder elementOrder)
        {
            ILinearAlgebraOperations<T> linearAlgebraImplementation = CoreImplementations<T>.FullLinearAlgebra;
            Array2D<T> values = new Array2D<T>(this.RowCount, this.ColumnCount);

            // Symmetric storage has only the upper band, so each stored diagonal is written to
            // both diagonal i and diagonal -i.
            if (this.Structure == Mathematics.MatrixStructure.Symmetric)
            {
                linearAlgebraImplementation.Copy(RowCount, this.Storage.Row(storage.UpperBandwidth), values.Diagonal(0));
                for (int i = 1; i <= this.storage.UpperBandwidth; i++)
                {
                    linearAlgebraImplementation.Copy(
                        RowCount - i,
                        this.Storage.RowFrom(this.storage.UpperBandwidth - i, i),
                        values.Diagonal(i));
                    linearAlgebraImplementation.Copy(
                        RowCount - i,
                        this.Storage.RowFrom(this.storage.UpperBandwidth - i, i),
                        values.Diagonal(-i));
                }
            }
            else
            {
                if (elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    // For a unit-diagonal triangular band, the stored diagonal slot is the first
                    // (upper bandwidth 0) or last (lower bandwidth 0) slot in each column. The
                    // offsets skip it, and the ones are written separately.
                    int unitDiagonalInitialOffset = 0;
                    int unitDiagonalEndOffset = 0;
                    ArrayAttributes attributes = this.ArrayAttributes;
                    if (attributes.IsUnitDiagonal)
                    {
                        if (storage.UpperBandwidth == 0)
                            unitDiagonalInitialOffset = 1;
                        if (this.LowerBandwidth == 0)
                            unitDiagonalEndOffset = 1;

                        // In column-major order, diagonal element i sits at i * (RowCount + 1);
                        // for 3 x 3 that is 0, 4, 8.
                        for (int i = 0; i < Math.Min(RowCount, ColumnCount); i++)
                            values.Values[i * (RowCount + 1)] = Operations<T>.One;
                    }

                    for (int column = 0; column < ColumnCount; column++)
                    {
                        int start = GetFirstRowInColumn(column) + unitDiagonalInitialOffset;
                        int end = GetLastRowInColumn(column) - unitDiagonalEndOffset;
                        int length = end - start;

                        // A column may have no stored rows: column 0 of a unit-diagonal upper band,
                        // or a column past the band; later columns may still have some.
                        if (length <= 0)
                            continue;

                        linearAlgebraImplementation.Copy(length, this.storage.GetColumnSlice(start, column), values.ColumnFrom(start, column));
                    }
                }
                else
                {
                    for (int column = 0; column < this.ColumnCount; column++)
                    {
                        // overhead is the number of unused padding slots at the top of the storage
                        // column, i.e. ku - column when positive. The copy length also drops rows
                        // past the bottom of the matrix.
                        int overhead = Math.Max(this.storage.UpperBandwidth - column, 0);
                        linearAlgebraImplementation.Copy(this.TotalBandwidth - overhead - Math.Max(column - (RowCount - 1 - this.LowerBandwidth), 0),
                            this.Storage.ColumnFrom(overhead, column),
                            new Array2D<T>(values.Values, 0, ColumnCount).RowFrom(column, Math.Max(0, column - this.storage.UpperBandwidth)));
                    }

                    // Add unit diagonals, if any
                    ArrayAttributes attributes = this.ArrayAttributes;
                    if (attributes.IsUnitDiagonal)
                    {
                        // In row-major order, diagonal element i sits at i * (ColumnCount + 1).
                        for (int i = 0; i < Math.Min(RowCount, ColumnCount); i++)
                            values.Values[i * (ColumnCount + 1)] = Operations<T>.One;
                    }
                }
            }

            return values.Values;
        }

        /// <summary>
        /// Gets a sequence of values representing a diagonal of the matrix.
        /// </summary>
        /// <param name="index">The position of the diagonal in the matrix
        /// relative to the main diagonal.</param>
        /// <param name="intent">Specifies whether the vector represents the
        /// actual corresponding matrix elements, or is a read-only copy of
        /// the values at the time the vector was created.</param>
        /// <returns>A vector representing the corresponding matrix diagonal.</returns>
        public override Vector<T> GetDiagonal(int index, Intent intent)
        {
            // Check whether the diagonal is outside of the matrix
            if (index <= -RowCount)
                throw new ArgumentOutOfRangeException("index");
            if (index >= ColumnCount)
                throw new ArgumentOutOfRangeException("index");

            DenseVector<T> diagonalVector;
            ArrayAttributes attributes = this.ArrayAttributes;
            // The unit diagonal is not stored, so a constant vector of ones is returned regardless
            // of intent.
            if (attributes.IsUnitDiagonal && index == 0)
                return Vector.CreateConstant<T>(Math.Min(RowCount, ColumnCount), Operations<T>.One);

            // Symmetric matrices store only superdiagonals; subdiagonal -i is served by
            // superdiagonal i.
            if (Structure == Mathematics.MatrixStructure.Symmetric)
                index = Math.Abs(index);

            if (index >= 0)
            {
                // For super-diagonals, make sure the diagonal is within the
                // matrix dimensions
                int length = Math.Min(RowCount, ColumnCount - index);

                // Diagonal comes after storage - use constant vector
                if (index > storage.UpperBandwidth)
                    return Vector.CreateConstant<T>(length, Operations<T>.Zero);

                // Check for band storage from which to extract the diagonal
                diagonalVector = Vector.Create<T>(length,
                    storage.Values.RowFrom(storage.UpperBandwidth - index, index),
                    ArrayMutability.MutableStructure);
            }
            else
            {
                // For sub-diagonals, make sure the diagonal is within the
                // matrix dimensions
                int length = Math.Min(RowCount + index, ColumnCount);

                // Subdiagonals beyond the lower bandwidth are all zero and have no storage.
                if (-index > this.LowerBandwidth)
                    return Vector.CreateConstant<T>(length, Operations<T>.Zero);

                // Check for band storage from which to extract the diagonal
                diagonalVector = Vector.Create<T>(length,
                    storage.Values.Row(storage.UpperBandwidth - index), ArrayMutability.MutableStructure);
            }

            // A read-only copy is detached from storage; otherwise the vector shares the matrix's
            // values.
            if (intent == Intent.ReadOnlyCopy)
                diagonalVector = (DenseVector<T>)diagonalVector.Clone();

            return diagonalVector;
        }

        /// <summary>
        /// Checks whether an element is writable.
        /// </summary>
        /// <remarks>An element is not writable if it is outside of the band
        /// storage, if the matrix is triangular and the element is outside of
        /// the triangle, or if the matrix has unit value diagonal.</remarks>
        public override bool IsElementWritable(int row, int column)
        {
            if (row < 0 || row >= this.RowCount)
                throw new ArgumentOutOfRangeException("row");
            if (column < 0 || column >= this.ColumnCount)
                throw new ArgumentOutOfRangeException("column");

            int diff = column - row;
            // diff > 0 lies above the diagonal. Elements beyond either bandwidth have no storage
            // and cannot be written.
            if (diff > this.storage.UpperBandwidth || -diff > this.LowerBandwidth)
                return false;

            if (this.ArrayAttributes.IsUnitDiagonal && diff == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Copies all elements in the matrix to a different matrix.
        /// </summary>
        /// <remarks>For band matrices, the destination must be large enough to
        /// store the data in the band.</remarks>
        public override Matrix<T> CopyTo(Matrix<T> destination, TransposeOperation operation)
        {
            DebugChecks.CheckMatrix(destination, "destination");

            operation &= Operations<T>.TransposeOperationMask;
            if (operation != TransposeOperation.None)
                return base.CopyTo(destination, operation);

            if (RowCount > destination.RowCount)
                throw new DimensionMismatchException(DimensionType.Row, "destination", Resources.GetString("dimensionMismatchNotEnoughRows"));
            if (ColumnCount > destination.ColumnCount)
                throw new DimensionMismatchException(DimensionType.Column, "destination", Resources.GetString("dimensionMismatchNotEnoughColumns"));

            // Only the band diagonals are copied; destination elements outside the band keep their
            // previous values.
            for (int i = -this.LowerBandwidth; i <= storage.UpperBandwidth; i++)
                GetDiagonal(i).CopyTo(destination.GetDiagonal(i));

            return destination;
        }

        /// <summary>
        /// Multiplies all elements in the matrix by a scalar. The multiplication
        /// occurs in place, i.e. it replaces the current values in the matrix
        /// instance.
        /// </summary>
        public override Matrix<T> MultiplyInPlace(T factor)
        {
            // Multiplying by one is a no-op and is allowed even for unit-diagonal matrices.
            if (Operations<T>.IsOne(factor))
                return this;

            // Scaling would change the implicit unit diagonal, which cannot be stored, so factors
            // other than one are rejected.
            if (this.ArrayAttributes.IsUnitDiagonal)
                throw new ComponentReadOnlyException();

            ILinearAlgebraOperations<T> linearAlgebraImplementation = CoreImplementations<T>.FullLinearAlgebra;
            if (this.Structure == Mathematics.MatrixStructure.Symmetric)
            {
                // Symmetric storage is scaled by diagonal: diagonal i has RowCount - i elements in
                // storage row ku - i.
                for (int i = 0; i <= this.LowerBandwidth; i++)
                    linearAlgebraImplementation.MultiplyInPlace(RowCount - i, factor, storage.Values.RowFrom(this.storage.UpperBandwidth - i, i));
            }
            else
            {
                for (int column = 0; column < ColumnCount; column++)
                {
                    int start = GetFirstRowInColumn(column);
                    int length = GetColumnLength(column);

                    // Once a column has no band rows, all following columns are empty too.
                    if (length == 0)
                        break;

                    linearAlgebraImplementation.MultiplyInPlace(length, factor, storage.GetColumnSlice(start, column));
                }
            }
            return this;
        }

        #endregion
        /// <summary>
        /// Picks the factorization used for solving, determinants, inverses and singularity.
        /// General bands use LU. Real symmetric and Hermitian bands try Cholesky first and fall
        /// back to LU on a general copy when Cholesky fails. Any other structure returns null.
        /// </summary>
        LinearOperator<T> GetDecompositionOperator()
        {
            switch (this.Structure)
            {
                case Mathematics.MatrixStructure.General:
                    return this.GetLUDecomposition(false);
                case Mathematics.MatrixStructure.Symmetric:
                    if (Operations<T>.IsReal)
                    {
                        var cholesky = this.GetCholeskyDecomposition(false);
                        if (cholesky.TryDecompose())
                            return cholesky;
                    }
                    // The general copy is allocated with room for LU fill-in, and because it is a
                    // private copy it may be overwritten by the decomposition.
                    return this.ToGeneralBandMatrix(true)
                        .GetLUDecomposition(true);
                case Mathematics.MatrixStructure.Hermitian:
                    var cholesky2 = this.GetCholeskyDecomposition(false);
                    if (cholesky2.TryDecompose())
                        return cholesky2;
                    return this.ToGeneralBandMatrix(true)
                        .GetLUDecomposition(true);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the LU decomposition of the matrix.
        /// </summary>
        /// <param name="overwriteMatrix">
        /// If <c>true</c>, the input matrix will be overwritten, otherwise the result will 
        /// preserve the matrix and use additional memory for a copy of the input data.</param>
        /// <returns>An <see cref="LUDecomposition&lt;T&gt;"/> instance representing the
        /// LU decomposition of the matrix. 
        /// If the matrix is no longer needed, in-place modification improve
        /// performance by avoiding the
        /// allocation of additional memory.
        /// </returns>
        public override LUDecomposition<T> GetLUDecomposition(bool overwriteMatrix)
        {
            return ImplementationHelper<T>.Instance.GetLUDecomposition(this, overwriteMatrix);
        }

        /// <summary>
        /// Gets the Cholesky decomposition of the matrix.
        /// </summary>
        /// <param name="overwriteMatrix">
        /// If <c>true</c>, the input matrix will be overwritten, otherwise the result will 
        /// preserve the matrix and use additional memory for a copy of the input data.</param>
        /// <returns>An <see cref="CholeskyDecomposition&lt;T&gt;"/> instance representing the
        /// Cholesky decomposition of the matrix. If the matrix is no longer needed, 
        /// in-place modification improve
        /// performance by avoiding the
        /// allocation of additional memory.
        /// </returns>
        public override CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix)
        {
            // Cholesky needs a Hermitian matrix (symmetric for real elements): each element is the
            // conjugate of its mirror. A general real band with such values is first converted to
            // symmetric storage, using its upper band.
            if (Operations<T>.IsReal ? !this.IsSymmetrical : !this.IsHermitian)
                throw new InvalidOperationException();

            // Symmetric-structured matrices are used as they are, and so are complex ones, whose
            // symmetric storage would mirror the upper band unconjugated; real ones are extracted
            // from their upper band, which holds the same values because symmetry was checked above.
            BandMatrix<T> symmetric =
                (this.Structure == Mathematics.MatrixStructure.Symmetric || !Operations<T>.IsReal)
                ? this
                : BandMatrix<T>.ExtractSymmetric(this, this.storage.UpperBandwidth, MatrixTriangle.Upper);

            return ImplementationHelper<T>.Instance.GetCholeskyDecomposition(symmetric, overwriteMatrix);
        }

        #region Solving equations

        /// <summary>
        /// Solves the (non-singular) system of linear equations represented by the matrix 
        /// and the specified right-hand side to compute a left-divide.
        /// </summary>
        /// <param name="operation">Whether the coefficient matrix is transposed or not.</param>
        /// <param name="rightHandSide">The right-hand side vector or matrix.</param>
        /// <param name="result">The vector or matrix containing the solution.</param>
        /// <returns>The vector or matrix containing the solution.</returns>
        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            // Arguments and dimension checks
            RequireNonNull();
            if (rightHandSide == null)
                throw new ArgumentNullException("rightHandSide");
            if (ColumnCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);

            // Mask off non-essential operation flags
            operation &= Operations<T>.TransposeOperationMask;

            switch (this.Structure)
            {
                case Mathematics.MatrixStructure.UpperTriangular:
                case Mathematics.MatrixStructure.LowerTriangular:
                    if (result == null)
                        result = Vector.Create<T>(rightHandSide.Length);
                    else if (result.Length != rightHandSide.Length)
                        throw ExceptionHelper.UnequalLengths("rightHandSide", "result");

                    // The triangular band solver needs at least as many rows as columns.
                    if (RowCount < ColumnCount)
                        throw new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"));
                    // A zero on the diagonal makes the triangular system singular; the check
                    // happens before the result is modified.
                    if (Operations<T>.IsZero(Vector.AbsoluteMin(GetDiagonal())))
                        throw new MatrixSingularException();

                    // The triangular solver works in place, so the right-hand side is copied into
                    // the result first.
                    rightHandSide.CopyTo(result);

                    // Use the triangular band solver
                    DenseVector<T> shiftedSlice = result.AsDenseVector();
                    LinearAlgebraOperations.BandTriangularSolveInPlace<T>(
                        this.ArrayAttributes.StoredTriangle,
                        operation,
                        this.MatrixDiagonal,
                        this.ColumnCount,
                        this.Bandwidth,
                        this.storage.Values,
                        shiftedSlice.Storage);

                    return shiftedSlice.CopyTo(result);
                case Mathematics.MatrixStructure.General:
                case Mathematics.MatrixStructure.Symmetric:
                    return this.GetDecompositionOperator()
                        .SolveInto(operation, rightHandSide, result);
                default:
                    {
                        throw new InvalidOperationException();
                    }
            }
        }

        /// <summary>
        /// Solves the (non-singular) system of linear equations represented by the matrix 
        /// and the specified matrix to compute a left-divide.
        /// </summary>
        /// <param name="operation">Whether the coefficient matrix is transposed or not.</param>
        /// <param name="rightHandSide">The right-hand side vector or matrix.</param>
        /// <param name="result">The vector or matrix containing the solution.</param>
        /// <returns>The vector or matrix containing the solution.</returns>
        public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
        {
            // Arguments and dimension checks
            RequireNonNull();
            if (rightHandSide == null)
                throw new ArgumentNullException("rightHandSide");
            RequireRowCount(rightHandSide, "rightHandSide");

            switch (this.Structure)
            {
                case Mathematics.MatrixStructure.UpperTriangular:
                case Mathematics.MatrixStructure.LowerTriangular:
                    // Check arguments
                    if (result == null)
                        result = Matrix.Create<T>(rightHandSide.RowCount, rightHandSide.ColumnCount);
                    else
                        RequireSameDimensions(rightHandSide, result, "rightHandSide", "result");

                    // A zero diagonal entry makes the triangular system singular, and the solve is
                    // refused before the result is touched.
                    if (Operations<T>.IsZero(Vector.AbsoluteMin(GetDiagonal())))
                        throw new MatrixSingularException();

                    rightHandSide.CopyTo(result);

                    // Use the triangular band solver
                    DenseMatrix<T> shiftedSlice = result.AsDenseMatrix();
                    int firstZeroIndex;
                    CoreImplementations<T>.Decompositions.BandTriangularSolve(
                        ArrayAttributes.StoredTriangle,
                        operation,
                        MatrixDiagonal,
                        this.RowCount,
                        this.Bandwidth,
                        result.ColumnCount,
                        this.storage.Values,
                        shiftedSlice.Storage,
                        out firstZeroIndex);

                    return shiftedSlice.CopyTo(result);
                case Mathematics.MatrixStructure.General:
                case Mathematics.MatrixStructure.Symmetric:
                    return this.GetDecompositionOperator()
                        .SolveInto(operation, rightHandSide, result);
                default:
                    {
                        throw new InvalidOperationException();
                    }
            }
        }

        #endregion

        #region LinearOperator members

        /// <summary>
        /// Gets the determinant of the matrix.
        /// </summary>
        public override T GetDeterminant()
        {
            RequireNonNull();
            switch (this.Structure)
            {
                case Mathematics.MatrixStructure.UpperTriangular:
                case Mathematics.MatrixStructure.LowerTriangular:
                    {
                        // A unit diagonal makes the determinant exactly one.
                        if (this.ArrayAttributes.IsUnitDiagonal)
                            return Operations<T>.One;

                        // The determinant of a triangular matrix is the product of its diagonal,
                        // which sits in storage row ku. Example: diagonal 2, 3, 4 gives 24.
                        T product = this.storage.Values[this.storage.UpperBandwidth, 0];
                        for (int j = 1; j < RowCount; j++)
                            product = Operations<T>.Multiply(product, this.storage.Values[this.storage.UpperBandwidth, j]);
                        return product;
                    }
                case Mathematics.MatrixStructure.General:
                case Mathematics.MatrixStructure.Symmetric:
                    {
                        return this.GetDecompositionOperator()
                            .GetDeterminant();
                    }
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gets the inverse of the current matrix.
        /// </summary>
        /// <param name="overwrite">If <c>true</c>, overwrites the input matrix to conserve
        /// storage space.</param>
        public override Matrix<T> GetInverse(bool overwrite)
        {
            RequireNonNull();
            switch (this.Structure)
            {
                case Mathematics.MatrixStructure.UpperTriangular:
                case Mathematics.MatrixStructure.LowerTriangular:
                    return SolveInto(TransposeOperation.None, Matrix.CreateIdentity<T>(RowCount), null);
                case Mathematics.MatrixStructure.General:
                case Mathematics.MatrixStructure.Symmetric:
                    return this.GetDecompositionOperator()
                        .GetInverse();
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is singular.
        /// </summary>
        public override bool IsSingular()
        {
            switch (this.Structure)
            {
                case Mathematics.MatrixStructure.UpperTriangular:
                case Mathematics.MatrixStructure.LowerTriangular:
                    return Operations<T>.IsZero(Vector.AbsoluteMin(GetDiagonal()));
                case Mathematics.MatrixStructure.General:
                case Mathematics.MatrixStructure.Symmetric:
                    return this.GetDecompositionOperator()
                        .IsSingular();
                default:
                    throw new InvalidOperationException();
            }
        }

        public override T EstimateConditionNumber()
        {
            switch (this.Structure)
            {
                case Mathematics.MatrixStructure.UpperTriangular:
                case Mathematics.MatrixStructure.LowerTriangular:
                    return default(T);
                case Mathematics.MatrixStructure.General:
                case Mathematics.MatrixStructure.Symmetric:
                    return this.GetDecompositionOperator()
                        .EstimateConditionNumber();
                default:
                    throw new InvalidOperationException();
            }
        }

        #endregion

        /// <summary>
        /// Implements the <see cref="System.Runtime.Serialization.ISerializable"/> interface
        /// and returns the data needed to serialize the instance.
        /// </summary>
        /// <param name="info">A <see cref="System.Runtime.Serialization.SerializationInfo"/>
        /// object that contains the information required to serialize the current instance.</param>
        /// <param name="context">A <see cref="System.Runtime.Serialization.StreamingContext"/>
        /// object that describes the destination of this serialized stream.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Let base method add objects first
            base.GetObjectData(info, context);

            // Add the band matrix fields
            info.AddValue("values", this.storage.Values.Values, this.storage.Values.Values.GetType());
            // These keys and their meaning are read back by the private deserialization
            // constructor. ku is taken from the storage, which for symmetric matrices is the only
            // stored band.
            info.AddValue("offset", this.storage.Values.Offset);
            info.AddValue("kl", this.LowerBandwidth);
            info.AddValue("ku", this.storage.UpperBandwidth);
        }

        #region Package visibility

        internal Array2D<T> Storage
        {
            get { return storage.Values; }
        }

        #endregion

        #region DebugView

        /// <summary>
        /// Debugger display: shows rows, columns, bandwidths and structure flags instead of the raw
        /// band storage.
        /// </summary>
        private class DebugView
        {
            BandMatrix<T> object_;
            public DebugView(BandMatrix<T> object_)
            {
                this.object_ = object_;
            }
            public RowCollection<T> Rows
            {
                get { return this.object_.Rows; }
            }
            public ColumnCollection<T> Columns
            {
                get { return this.object_.Columns; }
            }
            public int LowerBandwidth
            {
                get { return this.object_.LowerBandwidth; }
            }
            public int UpperBandwidth
            {
                get { return this.object_.UpperBandwidth; }
            }
            public bool IsSymmetrical
            {
                get { return this.object_.IsSymmetrical; }
            }
            public bool IsUnitDiagonal
            {
                get { return this.object_.IsUnitDiagonal; }
            }
            public bool IsUpperTriangular
            {
                get { return this.object_.IsUpperTriangular; }
            }
            public bool IsLowerTriangular
            {
                get { return this.object_.IsLowerTriangular; }
            }
        }

        #endregion
    }
}
