using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Generic.LinearAlgebra.Decompositions;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// Represents a banded matrix (i.e. a matrix with a limited number of non-zero diagonals).
    /// </summary>
    /// <typeparam name="T">The type of the matrix elements, e.g. <see cref="System.Double"/> or <see cref="Complex"/>.</typeparam>
    [Serializable]
    [System.Diagnostics.DebuggerTypeProxy(typeof(BandMatrix<>.DebugView))]
    public sealed class BandMatrix<T> : Matrix<T>, System.Runtime.Serialization.ISerializable
    {
        #region Private fields

        /// <summary>
        /// The compact band array together with its upper offset. Every constructor sets it and
        /// only CloneData replaces it afterwards, so it is the one field that changes after
        /// construction.
        /// </summary>
        private BandStorage<T> storage;
        /// <summary>
        /// Number of subdiagonals kept in the band. GetValue, GetDiagonal and GetColumn treat
        /// anything further below the main diagonal as zero.
        /// </summary>
        private readonly int lowerBandwidth;
        /// <summary>
        /// Number of superdiagonals reported by UpperBandwidth. Element access mostly uses
        /// storage.UOffset instead, which is the storage row that holds the main diagonal.
        /// </summary>
        private readonly int upperBandwidth;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new general banded matrix with the specified dimensions and bandwidths.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="lowerBandwidth">The lower bandwidth.</param>
        /// <param name="upperBandwidth">The upper bandwidth.</param>
        [Obsolete("Use the corresponding Matrix<T>.CreateBanded() method instead.")]
        public BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth)
            : this(rowCount, columnCount, lowerBandwidth, upperBandwidth, false)
        {
        }

        /// <summary>
        /// Creates a new general banded matrix with the specified dimensions and bandwidths. The matrix memory is allocated
        /// for LU decomposition to ensure no array copying occurs during decomposition.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="lowerBandwidth">The lower bandwidth.</param>
        /// <param name="upperBandwidth">The upper bandwidth.</param>
        /// <param name="allocateForLUDecomposition">If <c>true</c>, the matrix will be allocated in a way that avoids
        /// array copying when computing LU decompositions; otherwise, the value is ignored.</param>
        [Obsolete("Use the corresponding Matrix<T>.CreateBanded() method instead.")]
        public BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, bool allocateForLUDecomposition)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
        {
            // Bandwidths are clamped to what the dimensions allow. For example, a 3 by 4 matrix
            // asked for a lower bandwidth of 5 keeps only 2 subdiagonals, because no element can
            // sit more than RowCount - 1 rows below the diagonal.
            this.lowerBandwidth = Math.Min(rowCount - 1, lowerBandwidth);
            this.upperBandwidth = Math.Min(columnCount - 1, upperBandwidth);
            // Storage is sized from the clamped values, not the requested ones, so both bandwidth
            // fields and the storage agree.
            this.storage = new BandStorage<T>(columnCount, this.lowerBandwidth, this.upperBandwidth, allocateForLUDecomposition);

            // The base constructor was given Full. The real triangle is only known once the
            // bandwidths are clamped, so the attributes are replaced here.
            this.ArrayAttributes = ArrayAttributes.Default | this.GetAttributesFromBandWidths();
        }

        /// <summary>
        /// Creates a new triangular banded matrix of the specified dimensions and bandwidths.
        /// </summary>
        /// <param name="triangleMode">The triangular mode of the matrix.</param>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="bandwidth">The bandwidth.</param>
        /// <param name="diagonalMode">The diagonal mode.</param>
        [Obsolete("Use the corresponding Matrix<T>.CreateUpper/LowerBanded() method instead.")]
        public BandMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount, int bandwidth, MatrixDiagonal diagonalMode)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
        {
            // An upper triangular band keeps superdiagonals only and a lower one keeps
            // subdiagonals only. Any other triangle mode is rejected before storage is allocated.
            if (triangleMode == MatrixTriangle.Upper)
            {
                this.lowerBandwidth = 0;
                this.upperBandwidth = bandwidth;
            }
            else if (triangleMode == MatrixTriangle.Lower)
            {
                this.lowerBandwidth = bandwidth;
                this.upperBandwidth = 0;
            }
            else
            {
                throw new ArgumentOutOfRangeException("triangleMode");
            }

            this.storage = new BandStorage<T>(columnCount, lowerBandwidth, upperBandwidth, false);
            // The attributes carry the diagonal mode. With MatrixDiagonal.Unit, the main diagonal
            // then reads as one through GetValue and GetDiagonal and cannot be written through
            // SetValue.
            this.ArrayAttributes = ArrayAttributes.Create(triangleMode, diagonalMode, MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Builds a triangular band on the given Array2D instead of allocating storage. Both
        /// bandwidth fields receive the same value, and only the upper offset handed to the storage
        /// tells the triangles apart: the full bandwidth for Upper and zero for Lower.
        /// </summary>
        internal BandMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount, int bandwidth, MatrixDiagonal diagonalMode, Array2D<T> data)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Create(triangleMode, diagonalMode))
        {
            this.lowerBandwidth = bandwidth;
            this.upperBandwidth = bandwidth;

            if (triangleMode == MatrixTriangle.Upper)
            {
                this.storage = new BandStorage<T>(bandwidth, data);
            }
            else
            {
                this.storage = new BandStorage<T>(0, data);
            }
        }

        /// <summary>
        /// Creates a new triangular banded matrix of the specified dimensions and bandwidths.
        /// </summary>
        /// <param name="triangleMode">The triangular mode of the matrix.</param>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="bandwidth">The bandwidth.</param>
        /// <param name="diagonalMode">The diagonal mode.</param>
        [Obsolete("Use the corresponding Matrix<T>.CreateUpper/LowerBanded() method instead.")]
        public BandMatrix(MatrixTriangle triangleMode, int rowCount, int bandwidth, MatrixDiagonal diagonalMode)
            : this(triangleMode, rowCount, rowCount, bandwidth, diagonalMode)
        {

        }

        /// <summary>
        /// Creates a new symmetric banded matrix of the specified dimensions and bandwidths.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="bandwidth">The bandwidth.</param>
        [Obsolete("Use the corresponding Matrix<T>.CreateSymmetricBanded() method instead.")]
        public BandMatrix(int rowCount, int bandwidth)
            : base(rowCount, rowCount, ArrayAttributes.Default | ArrayAttributes.Symmetric | ArrayAttributes.StoredInUpperTriangle)
        {
            // Only the upper half of the band is stored, as the StoredInUpperTriangle attribute
            // states. Elements below the diagonal are reached through the row and column swap in
            // GetValue and SetValue. Both bandwidth fields are still set, so the matrix reports a
            // two-sided band.
            this.storage = new BandStorage<T>(this.ColumnCount, 0, bandwidth, false);
            this.lowerBandwidth = bandwidth;
            this.upperBandwidth = bandwidth;
        }

        /// <summary>
        /// Views a caller's flat array as band storage. Here leadingDimension is the distance
        /// between consecutive stored columns, which the deserialization constructor computes as
        /// lowerBandwidth + upperBandwidth + 1 for a general band.
        /// </summary>
        internal BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, T[] data, int offset, int leadingDimension)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
        {
            this.lowerBandwidth = lowerBandwidth;
            this.upperBandwidth = upperBandwidth;
            this.storage = new BandStorage<T>(upperBandwidth, data, offset, leadingDimension);

            this.ArrayAttributes = ArrayAttributes.Default | this.GetAttributesFromBandWidths();
        }

        /// <summary>
        /// Builds on another matrix's Array2D, as Extract does for dense and triangular sources,
        /// with upperBandwidth used as the storage's upper offset.
        /// </summary>
        internal BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, Array2D<T> storage)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
        {
            this.lowerBandwidth = lowerBandwidth;
            this.upperBandwidth = upperBandwidth;
            this.storage = new BandStorage<T>(upperBandwidth, storage);

            this.ArrayAttributes = ArrayAttributes.Default | this.GetAttributesFromBandWidths();
        }

        private BandMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back the three integers that GetObjectData writes: the lower bandwidth, the
            // upper offset, and the starting offset of the band within the value array.
            int lowerBandwidth = info.GetInt32("kl");
            int upperBandwidth = info.GetInt32("ku");
            int offset = info.GetInt32("offset");
            int leadingDimension;
            // The stored column height depends on the structure, which the base constructor has
            // already restored. A symmetric band keeps only its upper half, so with ku = 2 each
            // column holds 3 values, while a general band with kl = 1 and ku = 2 holds 4.
            if (this.Structure == MatrixStructure.Symmetric)
                leadingDimension = upperBandwidth + 1;
            else
                leadingDimension = upperBandwidth + lowerBandwidth + 1;
            T[] data = (T[])info.GetValue("values", typeof(T[]));
            this.storage = new BandStorage<T>(upperBandwidth, data, offset, leadingDimension);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Derives the triangle from the bandwidths. The lower check comes first, so a pure
        /// diagonal band, with both bandwidths zero, is classed as upper triangular. The structure
        /// is general only when both sides are nonzero.
        /// </summary>
        private ArrayAttributes GetAttributesFromBandWidths()
        {
            if (this.LowerBandwidth == 0)
            {
                return ArrayAttributes.Create(MatrixTriangle.Upper);
            }
            else if (this.UpperBandwidth == 0)
            {
                return ArrayAttributes.Create(MatrixTriangle.Lower);
            }
            else
            {
                return ArrayAttributes.Create(MatrixStructure.General);
            }
        }

        /// <summary>
        /// Gives the first row of column columnIndex that lies inside the band. With an upper
        /// bandwidth of 1, column 3 starts at row 2, and column 0 starts at row 0 because of the
        /// clamp.
        /// </summary>
        private int GetFirstRow(int columnIndex)
        {
            return Math.Max(0, columnIndex - this.upperBandwidth);
        }

        /// <summary>
        /// Gives one past the last in-band row, capped at RowCount. With a lower bandwidth of 2 and
        /// 5 rows, column 3 ends before row min(6, 5) = 5.
        /// </summary>
        private int GetLastRow(int columnIndex)
        {
            return Math.Min(columnIndex + 1 + this.lowerBandwidth, this.RowCount);
        }

        /// <summary>
        /// Counts the in-band elements of a column; with the two examples above, column 3 has 5 - 2
        /// = 3. The count reaches zero only when columnIndex - upperBandwidth equals RowCount,
        /// which can happen only when ColumnCount exceeds RowCount + upperBandwidth. Both bounds
        /// never decrease as the column grows, and the first row rises by one per column, so zero
        /// is hit exactly before the count would go negative.
        /// </summary>
        private int GetBandLength(int columnIndex)
        {
            return GetLastRow(columnIndex) - GetFirstRow(columnIndex);
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Creates a copy of the given matrix with a banded structure.
        /// </summary>
        /// <param name="matrix">The matrix from which a banded matrix is extracted.</param>
        /// <param name="lowerBandwidth">The lower bandwidth.</param>
        /// <param name="upperBandwidth">The upper bandwidth.</param>
        /// <returns>A banded matrix containing the extracted band of the given matrix.</returns>
        public static BandMatrix<T> Extract(Matrix<T> matrix, int lowerBandwidth, int upperBandwidth)
        {
            // Forwards with Intent.Writable, which is not Copy, so a dense source takes the
            // sharing path below.
            return BandMatrix<T>.Extract(matrix, lowerBandwidth, upperBandwidth, Extreme.Mathematics.Intent.Writable);
        }

        /// <summary>
        /// Creates a banded matrix containing the band of the given matrix.
        /// </summary>
        /// <param name="matrix">The matrix from which a banded matrix is extracted.</param>
        /// <param name="lowerBandwidth">The lower bandwidth.</param>
        /// <param name="upperBandwidth">The upper bandwidth.</param>
        /// <param name="intent">The intent with which the result is used.</param>
        /// <returns>A banded matrix containing the extracted band of the given matrix.</returns>
        public static BandMatrix<T> Extract(Matrix<T> matrix, int lowerBandwidth, int upperBandwidth, Intent intent)
        {
            if (Object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            // Negative bandwidths are rejected. Zero is allowed and gives a one-sided or purely
            // diagonal band.
            if (lowerBandwidth < 0)
            {
                throw new ArgumentOutOfRangeException("lowerBandwidth");
            }

            if (upperBandwidth < 0)
            {
                throw new ArgumentOutOfRangeException("upperBandwidth");
            }

            // If the provided matrix is dense and no copy is requested, its low-level
            // representation is used to create this one:
            DenseMatrix<T> denseMatrix = matrix as DenseMatrix<T>;
            // Any intent other than Copy takes this path. In that case denseMatrix.Storage is
            // handed to the new matrix instead of being copied element by element.
            if (!Object.ReferenceEquals(denseMatrix, null) && intent != Intent.Copy)
            {
                return new BandMatrix<T>(matrix.RowCount, matrix.ColumnCount, lowerBandwidth, upperBandwidth, denseMatrix.Storage);
            }
            else
            {
                // Copy path, taken for Intent.Copy and for sources that are not dense. A fresh
                // band of the same shape is filled one diagonal at a time, so only elements inside
                // the band are read from the source.
                BandMatrix<T> result = Matrix<T>.CreateBanded(matrix.RowCount, matrix.ColumnCount, lowerBandwidth, upperBandwidth);

                // Copy over data from the diagonals within our band structure:
                for (int i = 0; i <= upperBandwidth; i++)
                {
                    // Copies diagonal 0 and the superdiagonals; an upperBandwidth of 2 copies
                    // diagonals 0, 1 and 2. The returned diagonal of the result is written into,
                    // so it must be a view on the new matrix's storage.
                    matrix.GetDiagonal(i).CopyTo(result.GetDiagonal(i));
                }

                // Subdiagonals start at 1 because diagonal 0 was already copied by the first loop.
                for (int i = 1; i <= lowerBandwidth; i++)
                {
                    matrix.GetDiagonal(-i).CopyTo(result.GetDiagonal(-i));
                }

                return result;
            }
        }

        /// <summary>
        /// Creates a copy of the given matrix with storage adapted for a banded matrix.
        /// </summary>
        /// <param name="matrix">The matrix from which a banded matrix is extracted.</param>
        /// <param name="triangleMode">The matrix triangle.</param>
        /// <param name="bandwidth">The bandwidth.</param>
        /// <param name="unitDiagonal">The matrix diagonal.</param>
        /// <returns>A banded matrix containing the extracted band of the given matrix.</returns>
        public static BandMatrix<T> Extract(TriangularMatrix<T> matrix, MatrixTriangle triangleMode,
            int bandwidth, MatrixDiagonal unitDiagonal)
        {
            // Forwards with Intent.Writable, so a TriangularMatrix source in the same triangle
            // takes the shortcut below.
            return BandMatrix<T>.Extract(matrix, triangleMode, bandwidth, unitDiagonal, Intent.Writable);
        }

        /// <summary>
        /// Creates a banded matrix containing the band of the given matrix.
        /// </summary>
        /// <param name="matrix">The matrix from which a banded matrix is extracted.</param>
        /// <param name="triangleMode">The matrix triangle.</param>
        /// <param name="bandwidth">The bandwidth.</param>
        /// <param name="unitDiagonal">The matrix diagonal.</param>
        /// <param name="intent">The intent with which the result is used.</param>
        /// <returns>A banded matrix containing the extracted band of the given matrix.</returns>
        public static BandMatrix<T> Extract(Matrix<T> matrix, MatrixTriangle triangleMode,
            int bandwidth, MatrixDiagonal unitDiagonal, Intent intent)
        {
            if (Object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            if (bandwidth < 0)
            {
                throw new ArgumentOutOfRangeException("bandwidth");
            }

            // If the provided matrix is triangular in the same triangle and no copy is requested,
            // its low-level representation is used to create this one:
            TriangularMatrix<T> triangularMatrix = matrix as TriangularMatrix<T>;
            // The shortcut requires a triangular source in the requested triangle and an intent
            // other than Copy. Both bandwidths are then passed as bandwidth to the Array2D
            // constructor. Every other case copies the band diagonal by diagonal.
            if (!Object.ReferenceEquals(triangularMatrix, null) && intent != Intent.Copy && 
                triangularMatrix.TriangleMode == triangleMode)
            {
                return new BandMatrix<T>(matrix.RowCount, matrix.ColumnCount, bandwidth, bandwidth, triangularMatrix.Storage);
            }
            else
            {
                BandMatrix<T> result;

                if (triangleMode == MatrixTriangle.Upper)
                {
                    result = Matrix<T>.CreateUpperBanded(matrix.RowCount, matrix.ColumnCount, bandwidth, unitDiagonal);
                }
                else
                {
                    result = Matrix<T>.CreateLowerBanded(matrix.RowCount, matrix.ColumnCount, bandwidth, unitDiagonal);
                }

                // For a unit diagonal, the main diagonal is implicit and is not copied. Every
                // other source diagonal i goes to the same diagonal i of the result.
                int unitStride = unitDiagonal == MatrixDiagonal.Unit ? 1 : 0;

                // Copy over data from the diagonals within our band structure:
                if (triangleMode == MatrixTriangle.Lower)
                {
                    // Lower band: copies diagonals -unitStride down to -bandwidth. With a unit
                    // diagonal and a bandwidth of 2, this copies only -1 and -2, because the
                    // implicit ones of the result cannot be written.
                    for (int i = unitStride; i <= bandwidth; i++)
                    {
                        matrix.GetDiagonal(-i).CopyTo(result.GetDiagonal(-i));
                    }
                }
                else
                {
                    // Upper band: copies the same range on the other side. For example, a
                    // bandwidth of 1 without a unit diagonal copies diagonals 0 and 1.
                    for (int i = unitStride; i <= bandwidth; i++)
                    {
                        matrix.GetDiagonal(i).CopyTo(result.GetDiagonal(i));
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Extracts the upper or lower band of the given matrix and creates a symmetric matrix with this band.
        /// </summary>
        /// <param name="matrix">The matrix from which a banded symmetric matrix is extracted.</param>
        /// <param name="bandwidth">The bandwidth.</param>
        /// <param name="triangleMode">The triangle of the matrix (<see cref="Extreme.Mathematics.MatrixTriangle.Lower"/> or <see cref="Extreme.Mathematics.MatrixTriangle.Upper"/>).</param>
        /// <returns>A matrix containing the upper or lower, depending on <paramref name="triangleMode"/>, band of the source matrix.</returns>
        /// <remarks>The returned matrix shares storage with the argument <paramref name="matrix"/>.</remarks>
        public static BandMatrix<T> ExtractSymmetric(Matrix<T> matrix,
            int bandwidth, MatrixTriangle triangleMode)
        {
            // Forwards with Intent.Writable, so a triangular source takes the shortcut below.
            return BandMatrix<T>.ExtractSymmetric(matrix, bandwidth, triangleMode, Extreme.Mathematics.Intent.Writable);
        }

        /// <summary>
        /// Extracts the upper or lower band of the given matrix and creates a symmetric matrix with this band.
        /// </summary>
        /// <param name="matrix">The matrix from which a banded symmetric matrix is extracted.</param>
        /// <param name="bandwidth">The bandwidth.</param>
        /// <param name="triangleMode">The triangle of the matrix (<see cref="Extreme.Mathematics.MatrixTriangle.Lower"/> or <see cref="Extreme.Mathematics.MatrixTriangle.Upper"/>).</param>
        /// <param name="intent">The intended use of the result. If <see cref="Extreme.Mathematics.Intent.Copy"/>, the new matrix will be an independent copy
        /// of the data in this one. Otherwise, it may share storage with this matrix.</param>
        /// <returns>A matrix containing the upper or lower, depending on <paramref name="triangleMode"/>, band of the source matrix.</returns>
        public static BandMatrix<T> ExtractSymmetric(Matrix<T> matrix,
            int bandwidth, MatrixTriangle triangleMode, Intent intent)
        {
            if (Object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            if (bandwidth < 0)
            {
                throw new ArgumentOutOfRangeException("bandwidth");
            }

            // If the provided matrix is triangular and no copy is requested,
            // its low-level representation is used to create this one:
            TriangularMatrix<T> triangularMatrix = matrix as TriangularMatrix<T>;
            // On this shortcut, triangleMode plays no part. The triangular source's storage is
            // used with both bandwidths set to bandwidth.
            if (!Object.ReferenceEquals(triangularMatrix, null) &&
                intent != Intent.Copy)
            {
                return new BandMatrix<T>(matrix.RowCount, matrix.ColumnCount, bandwidth, bandwidth, triangularMatrix.Storage);
            }
            else
            {
                // The copy path builds a square symmetric band of RowCount rows, which stores only
                // upper diagonals. For a lower source, diagonal -i is therefore written into
                // stored diagonal i, its mirror.
                BandMatrix<T> result = Matrix<T>.CreateSymmetricBanded(matrix.RowCount, bandwidth);

                // Copy over data from the diagonals within our band structure:
                if (triangleMode == MatrixTriangle.Lower)
                {
                    for (int i = 0; i <= bandwidth; i++)
                    {
                        Vector<T> resultDiagonal = result.GetDiagonal(i);
                        // The source diagonal is first restricted by GetSubvector to match the
                        // stored diagonal of the result, then copied into it.
                        matrix.GetDiagonal(-i).GetSubvector(0, resultDiagonal.Length - 1)
                            .CopyTo(resultDiagonal);
                    }
                }
                else
                {
                    for (int i = 0; i <= bandwidth; i++)
                    {
                        Vector<T> resultDiagonal = result.GetDiagonal(i);
                        matrix.GetDiagonal(i).GetSubvector(0, resultDiagonal.Length - 1)
                            .CopyTo(resultDiagonal);
                    }
                }

                return result;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the upper bandwidth of a matrix, the number of non-zero diagonals above the main diagonal.
        /// </summary>
        /// <value>The upper bandwidth.</value>
        public int UpperBandwidth
        {
            get
            {
                return this.upperBandwidth;
            }
        }

        /// <summary>
        /// Gets the lower bandwidth of a matrix, the number of non-zero diagonals below the main diagonal.
        /// </summary>
        /// <value>The lower bandwidth.</value>
        public int LowerBandwidth
        {
            get
            {
                return this.lowerBandwidth;
            }
        }

        /// <summary>
        /// Gets the total bandwidth, the number of diagonals in the band including the main diagonal.
        /// </summary>
        /// <value>The total bandwidth.</value>
        public int TotalBandwidth
        {
            get
            {
                // Counts the main diagonal once, so a lower bandwidth of 2 and an upper bandwidth
                // of 1 give 4. GetValue and SetValue use it as the number of storage rows that
                // hold band data.
                return this.LowerBandwidth + 1 + this.UpperBandwidth;
            }
        }

        /// <summary>
        /// Returns the larger of the two bandwidths. The triangular solves pass it as the kernel
        /// bandwidth; for a band with one side zero, that is the other side's width.
        /// </summary>
        private int Bandwidth
        {
            get
            {
                return Math.Max(this.lowerBandwidth, this.upperBandwidth);
            }
        }

        /// <inheritdoc />
        public override bool IsSymmetrical
        {
            get
            {
                // A declared symmetric structure returns true at once. Only the other structures
                // are examined below.
                if (this.Structure == MatrixStructure.Symmetric)
                {
                    return true;
                }
                else if (this.LowerBandwidth != this.UpperBandwidth)
                {
                    return false;
                }
                else if (this.RowCount != this.ColumnCount)
                {
                    return false;
                }
                else
                {
                    // Band matrices are not declared explicitly symmetric since they can contain 0 offsets.
                    // We therefore hereby check whether or not the matrix is actually symmetric:
                    // This check compares each pair of mirrored diagonals, offset o, element by
                    // element. Any mismatch makes the matrix nonsymmetric.
                    for (int o = 1; o <= LowerBandwidth; o++)
                    {
                        // Diagonal o has RowCount - o elements. With 4 rows and o = 1, the loop
                        // compares (0,1) with (1,0), (1,2) with (2,1), and (2,3) with (3,2), and
                        // stops at the first mismatch.
                        int count = RowCount - o;
                        for (int i = 0; i < count; i++)
                        {
                            if (!Operations<T>.EqualTo(
                                GetValue(i, i + o),
                                GetValue(i + o, i)))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }
        }

        /// <inheritdoc />
        public override bool IsSparse 
        {
            // Reported as sparse whatever the bandwidths are, even when the band covers the whole
            // matrix.
            get { return true; }
        }

        /// <inheritdoc />
        public override bool IsUpperTriangular
        {
            get
            {
                // With no subdiagonals there is nothing below the diagonal to inspect, so no
                // element is read.
                if (LowerBandwidth == 0)
                {
                    return true;
                }
                else
                {
                    // Otherwise every stored subdiagonal element must be zero. Column j is scanned
                    // from row j + 1 through min(j + LowerBandwidth, RowCount - 1), which skips
                    // positions that are zero by construction.
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        for (int i = j + 1; i < Math.Min(j + LowerBandwidth + 1, RowCount); i++)
                        {
                            if (!Operations<T>.IsZero(GetValue(i, j)))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }
        }

        /// <inheritdoc />
        public override bool IsLowerTriangular
        {
            get
            {
                // Works like IsUpperTriangular on the other side, but measures the upper width by
                // storage.UOffset rather than the UpperBandwidth property.
                if (this.storage.UOffset == 0)
                {
                    return true;
                }
                else
                {
                    for (int i = 0; i < this.RowCount; i++)
                    {
                        // Row i is scanned from column i + 1 through min(i + UOffset, ColumnCount
                        // - 1), so only stored superdiagonal positions are tested.
                        for (int j = i + 1; j < Math.Min(i + this.storage.UOffset + 1, this.ColumnCount); j++)
                        {
                            if (!Operations<T>.IsZero(GetValue(i, j)))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a copy of this band matrix stored in a general matrix structure.
        /// </summary>
        /// <returns>A band matrix of general structure.</returns>
        public BandMatrix<T> ToGeneralBandMatrix()
        {
            // Forwards with allocateForLUDecomposition set to false.
            return this.ToGeneralBandMatrix(false);
        }

        /// <summary>
        /// Creates a copy of this band matrix stored in a general matrix structure.
        /// </summary>
        /// <param name="allocateForLUDecomposition">If <c>true</c>, allocates extra memory
        /// that makes LU decomposition faster.</param>
        /// <returns>A band matrix of a general structure.</returns>
        public BandMatrix<T> ToGeneralBandMatrix(bool allocateForLUDecomposition)
        {
            int upperBandwidth = this.UpperBandwidth;
            // The result keeps both bandwidths and comes from the general constructor, so its
            // attributes are derived by GetAttributesFromBandWidths rather than taken from this
            // matrix.
            BandMatrix<T> result = new BandMatrix<T>
	            (this.RowCount, this.ColumnCount, this.LowerBandwidth, upperBandwidth,
	             allocateForLUDecomposition: allocateForLUDecomposition);

            var source = this.storage.AtLOffset;
            var target = result.storage.AtLOffset;
            // Rows are copied one storage row, that is one diagonal, at a time through the linear
            // algebra kernels.
            var cop = CoreImplementations<T>.LinearAlgebra;

            for (int i = 0; i < this.TotalBandwidth; i++)
            {
                // inc is the offset of the diagonal held in storage row i, measured above the main
                // diagonal. A superdiagonal at offset inc begins in column inc and has
                // min(RowCount, ColumnCount - inc) elements; on a 4 by 5 matrix with inc = 2, that
                // gives (0,2), (1,3) and (2,4), which is 3 elements.
                int inc = this.storage.UOffset - i;
                int l;
                if (inc > 0)
                {
                    l = Math.Min(this.RowCount, this.ColumnCount - inc);
                    cop.Copy(l, source.RowFrom(i, inc), target.RowFrom(i, inc));
                }
                else
                {
                    // The main diagonal and the subdiagonals start in column 0. For inc = -1 on a
                    // 4 by 5 matrix, the length is min(3, 5) = 3, which covers (1,0), (2,1) and
                    // (3,2).
                    l = Math.Min(this.RowCount + inc, this.ColumnCount);
                    cop.Copy(l, source.Row(i), target.Row(i));
                }
            }

            // Copying over lower non-zeros from lower part of the band:
            if (Structure == MatrixStructure.Symmetric)
            {
                // A symmetric source stores only its upper half, so each subdiagonal i of the
                // general result is filled from stored superdiagonal i. That superdiagonal is read
                // from source row LowerBandwidth - i starting at column i, with ColumnCount - i
                // elements.
                for (int i = 1; i <= this.LowerBandwidth; i++)
                {
                    cop.Copy(
                        this.ColumnCount - i,
                        source.RowFrom(this.LowerBandwidth - i, i),
                        target.Row(upperBandwidth + i));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the requested index range of one stored line of the band as a vector of the
        /// given length. Positions outside the band are marked so that they read as zero instead of
        /// touching storage.
        /// </summary>
        private Vector<T> GetColumnInBand(int length, int column, int startRow, int endRow, Intent intent)
        {
            int firstBandRow = Math.Max(0, column - this.LowerBandwidth);
            int lastBandRow = Math.Min(this.ColumnCount - 1, column + this.storage.UOffset);

            // Does the requested range contain any non-zero elements? If not, return a zero vector:
            if (endRow < firstBandRow || startRow > lastBandRow)
            {
                return new ConstantVector<T>(length, Operations<T>.Zero);
            }

            // leadingZeros counts the requested positions before the band and trailingZeros those
            // after it. Either may be negative when the request starts or ends inside the band.
            // With the band at 3..6 and a request for 1..8 (length 8), there are 2 of each, and
            // the BandVector holds values at positions 2 through 8 - 2 - 1 = 5.
            int leadingZeros = firstBandRow - startRow;
            int trailingZeros = endRow - lastBandRow;
            if (leadingZeros > 0)
            {
                // The slice starts at the first band index, because the positions before it are
                // zeros that have no storage.
                var slice = this.storage.ForColumn(column, firstBandRow);
                trailingZeros = Math.Max(trailingZeros, 0);
                return new BandVector<T>(length, leadingZeros, length - trailingZeros - 1, slice.Values, slice.Offset,
                    slice.Stride, true);
            }
            else
            {
                // The request starts inside the band, so the slice starts at startRow and the band
                // part begins at position 0.
                var slice = this.storage.ForColumn(column, startRow);
                if (trailingZeros > 0)
                {
                    return new BandVector<T>(length, 0, length - trailingZeros - 1, slice.Values, slice.Offset,
                        slice.Stride, true);
                }
                else
                {
                    // There is no padding on either side, so the slice is wrapped directly as a
                    // dense vector.
                    return Vector<T>.Create(length - startRow, slice);
                }
            }
        }

        /// <summary>
        /// Serves as the counterpart of GetColumnInBand for the other storage direction. Its
        /// in-band range comes from GetFirstRow and GetLastRow, so it runs from index -
        /// upperBandwidth to index + lowerBandwidth, clamped to 0 and RowCount - 1.
        /// </summary>
        private Vector<T> GetRowInBand(int length, int row, int startColumn, int endColumn, Intent intent)
        {
            int firstBandColumn = this.GetFirstRow(row);
            int lastBandColumn = this.GetLastRow(row) - 1;

            // Does the requested range contain any non-zero elements? If not, return a zero vector:
            if (endColumn < firstBandColumn || startColumn > lastBandColumn)
            {
                return new ConstantVector<T>(length, Operations<T>.Zero);
            }

            int leadingZeros = firstBandColumn - startColumn;
            int trailingZeros = endColumn - lastBandColumn;
            // Negative trailing counts are clamped to zero once, before either branch uses them.
            trailingZeros = Math.Max(trailingZeros, 0);

            if (leadingZeros > 0)
            {
                var slice = this.storage.ForRow(firstBandColumn, row);
                return new BandVector<T>(length, leadingZeros, length - trailingZeros - 1, slice.Values, slice.Offset,
                    slice.Stride, true);
            }
            else
            {
                var slice = this.storage.ForRow(startColumn, row);
                if (trailingZeros > 0)
                {
                    return new BandVector<T>(length, 0, length - startColumn - trailingZeros - 1,
                        slice.Values, slice.Offset, slice.Stride, true);
                }
                else
                {
                    return Vector<T>.Create(length - startColumn, slice);
                }
            }
        }

        /// <inheritdoc />
        public override Vector<T> GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            // All three indices must lie inside the matrix. endColumn may be smaller than
            // startColumn, because the length below uses the absolute difference.
            if (row < 0 || row >= this.RowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (startColumn < 0 || startColumn >= this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("startColumn");
            }
            if (endColumn < 0 || endColumn >= this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("endColumn");
            }

            int length;
            // For stride 1, the length counts both ends. Otherwise endColumn is moved back to the
            // last column the stride reaches: start 1, end 8 and stride 3 give 7 / 3 = 2, then
            // endColumn = 1 + 2 * 3 = 7 and a length of 3, for columns 1, 4 and 7.
            if (columnStride == 1)
            {
                length = 1 + Math.Abs(endColumn - startColumn);
            }
            else
            {
                length = Math.Abs(endColumn - startColumn) / columnStride;
                endColumn = startColumn + (length++) * columnStride;
            }

            // The whole request lies right of the band, so every element is zero. For row 2 with
            // an upper offset of 1, a request starting at column 4 returns zeros at once.
            if (startColumn > row + this.storage.UOffset)
            {
                return new ConstantVector<T>(length, Operations<T>.Zero);
            }

            // The whole request lies left of the band, for example row 5 with a lower bandwidth of
            // 1 and endColumn 3.
            if (endColumn < row - this.LowerBandwidth)
            {
                return new ConstantVector<T>(length, Operations<T>.Zero);
            }

            // Symmetric and unit-diagonal matrices, and strided requests, fall back to the base
            // implementation. The storage views below read stored values directly, without the
            // mirroring or implicit ones that GetValue supplies.
            if (this.IsSymmetrical || this.IsUnitDiagonal || columnStride != 1)
                return base.GetRow(row, startColumn, endColumn, columnStride, intent);

            // The element order decides which helper walks the storage. For column-major storage,
            // a row is read through GetColumnInBand.
            if (this.ElementOrder == MatrixElementOrder.RowMajor)
            {
                return GetRowInBand(length, row, startColumn, endColumn, intent);
            }
            else
            {
                return GetColumnInBand(length, row, startColumn, endColumn, intent);
            }
        }

        /// <inheritdoc />
        public override Vector<T> GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
        {
            if (column < 0 || column >= this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (startRow < 0 || startRow >= this.RowCount)
            {
                throw new ArgumentOutOfRangeException("startRow");
            }
            if (endRow < 0 || endRow >= this.RowCount)
            {
                throw new ArgumentOutOfRangeException("endRow");
            }

            int length;
            if (rowStride == 1)
            {
                length = 1 + Math.Abs(endRow - startRow);
            }
            else
            {
                length = Math.Abs(endRow - startRow) / rowStride;
                endRow = startRow + (length++) * rowStride;
            }

            // The whole requested range lies below the band of this column.
            if (startRow > column + this.LowerBandwidth)
            {
                return new ConstantVector<T>(length, Operations<T>.Zero);
            }

            // The whole requested range lies above the band, measured by the storage's upper
            // offset.
            if (endRow < column - this.storage.UOffset)
            {
                return new ConstantVector<T>(length, Operations<T>.Zero);
            }

            // The same fallback as in GetRow, used for mirrored, unit-diagonal or strided reads.
            if (this.IsSymmetrical || this.IsUnitDiagonal || rowStride != 1)
                return base.GetColumn(column, startRow, endRow, rowStride, intent);

            if (this.ElementOrder == MatrixElementOrder.RowMajor)
            {
                return GetColumnInBand(length, column, startRow, endRow, intent);
            }
            else
            {
                return GetRowInBand(length, column, startRow, endRow, intent);
            }
        }

        /// <inheritdoc />
        public override T GetValue(int row, int column)
        {
            // A symmetric band stores only the upper triangle, so a lower element is read from its
            // mirror at (column, row).
            if (Structure == MatrixStructure.Symmetric && row > column)
            {
                int x = row;
                row = column;
                column = x;
            }

            // Converts row into a storage row: storage row UOffset + row - column holds element
            // (row, column). With UOffset 2, element (1, 3) is in storage row 0 and (3, 1) in row
            // 4. Any result below 0, or at TotalBandwidth or beyond, is outside the band and reads
            // as zero.
            row -= column - this.storage.UOffset;
            if (row < 0 || row >= this.TotalBandwidth)
            {
                return Operations<T>.Zero;
            }

            // The implicit unit diagonal sits at storage row UOffset and reads as one, whatever is
            // stored there.
            if (this.ArrayAttributes.IsUnitDiagonal)
            {
                if (row == this.storage.UOffset)
                {
                    return Operations<T>.One;
                }
            }
            return storage.AtLOffset[row, column];
        }

        /// <inheritdoc />
        public override void SetValue(T value, int row, int column)
        {
            // Uses the same mirror as GetValue, so writing (3, 1) of a symmetric band also changes
            // what (1, 3) reads.
            if (this.Structure == MatrixStructure.Symmetric && row > column)
            {
                int x = row;
                row = column;
                column = x;
            }

            row -= column - this.storage.UOffset;
            // Elements outside the band have no storage and raise ComponentReadOnlyException
            // rather than being ignored silently.
            if (row < 0 || row >= this.TotalBandwidth)
            {
                throw new Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException();
            }

            if (this.ArrayAttributes.IsUnitDiagonal)
            {
                // The unit diagonal is implicit, so writing to it is refused as well.
                // IsElementWritable returns false for the same positions.
                if (row == this.storage.UOffset)
                {
                    throw new Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException();
                }
            }

            // Writes through the raw value array, at the index Array2D computes for the storage
            // position.
            storage.AtLOffset.Values[this.storage.AtLOffset.GetIndex(row, column)] = value;
        }

        #endregion

        /// <inheritdoc />
        public override void CloneData()
        {
            // Only the storage field changes here; the bandwidths and attributes stay as they
            // were.
            this.storage = this.storage.Clone();
        }

        #region Matrix multiplication

        /// <inheritdoc />
        protected override Vector<T> MultiplyAsLeftCore(
            TransposeOperation transpose,
            Vector<T> right, Vector<T> result)
        {
            // Checks the shapes of right and result against the matrix, or its transpose, before
            // any work is done.
            this.VerifyDimensionCompatibilityForTransposedMultiply(transpose, right, result);

            // Keeps only the transpose bits that Operations<T>.TransposeOperationMask allows for
            // T.
            transpose &= Operations<T>.TransposeOperationMask;

            if (Structure == MatrixStructure.UpperTriangular ||
                Structure == MatrixStructure.LowerTriangular)
            {
                // Square triangular bands use an in-place kernel. result first receives a writable
                // copy of right, and the kernel then replaces that copy with the product.
                if (RowCount == ColumnCount)
                {
                    // This is the fast BLAS2 version for triangular band matrices.
                    result = right.CopyToOrClone(result, Extreme.Mathematics.LinearAlgebra.CloningMethod.AllElementsWritable);
                    DenseVector<T> denseResult = result.AsDenseVector();

                    // TotalBandwidth - 1 is the width of the one nonzero side when the other side
                    // is zero; for example, upper 2 and lower 0 give 2.
                    CoreImplementations<T>.LinearAlgebra.BandTriangularMultiplyInPlace(
	                    this.ArrayAttributes.StorageTriangle, transpose,
	                    this.MatrixDiagonal, RowCount, this.TotalBandwidth - 1,
	                    this.storage.AtLOffset, denseResult.Storage);
	                
                    return denseResult.CopyTo(result);
                }
            }

            // The product has RowCount elements, or ColumnCount when the matrix is transposed.
            int resultLength = (transpose & TransposeOperation.Transpose) == 0 ? RowCount : ColumnCount;
            DenseVector<T> denseRight = right.AsDenseVector();
            DenseVector<T> denseOldResult = (result as DenseVector<T>);
            // A result that is missing or not dense is replaced by a new dense vector, and the
            // answer is copied back into result at the end.
            if (!(result is DenseVector<T>))
            {
                denseOldResult = Vector<T>.Create(resultLength);
            }
			DenseVector<T> denseNewResult = denseOldResult;

            // If right and the output are the same vector, right is copied first, because the
            // kernel writes the output while it is still reading the input.
            if (Object.ReferenceEquals(denseRight, denseNewResult))
			{
				denseRight = denseRight.ToDenseVector();
			}

			// Triangular bands reach this branch only when they are not square. The general band
			// kernel runs with a scale of one and no added term.
			if (this.Structure == MatrixStructure.General || this.Structure == MatrixStructure.UpperTriangular || 
                this.Structure == MatrixStructure.LowerTriangular)
	        {
	            CoreImplementations<T>.LinearAlgebra.BandMultiplyAndAddInPlace(
	                transpose, RowCount, ColumnCount, LowerBandwidth,
	                storage.AtLOffset, Operations<T>.One, storage.AtLOffset, denseRight.Storage,
	                Operations<T>.Zero, denseNewResult.Storage);
	        }
	        else if (this.Structure == MatrixStructure.Symmetric)
	        {
	            // The symmetric kernel receives the stored triangle and LowerBandwidth as its
	            // width. The two bandwidth fields are equal for bands built by the symmetric
	            // constructor.
	            CoreImplementations<T>.LinearAlgebra.BandSymmetricMultiplyAndAddInPlace(
	                this.ArrayAttributes.StorageTriangle,
	                RowCount, this.LowerBandwidth,
	                Operations<T>.One,
	                this.storage.AtLOffset,
	                denseRight.Storage,
	                Operations<T>.Zero,
	                denseNewResult.Storage);
	        }

            // Copies the dense product into the caller's vector, which may be the same object.
            return denseNewResult.CopyTo(result);
        }

        /// <inheritdoc />
        protected internal override Vector<T> MultiplyAndAddAsLeftFactorCore(
            T leftFactor, Vector<T> left,
            T productFactor, TransposeOperation transpose, Vector<T> rightFactor,
            Vector<T> result)
        {
            // Computes leftFactor * left + productFactor * op(this) * rightFactor into result,
            // where op applies the requested transposition.
            this.VerifyDimensionCompatibilityForTransposedMultiply(transpose, rightFactor, result);

            #region Take care of some simple special cases

            // With productFactor zero, only the scaled left operand remains. If leftFactor is also
            // zero, the answer is a zero vector, and a new constant one is created when result is
            // null.
            if (Operations<T>.IsZero(productFactor))
            {
                if (!Operations<T>.IsZero(leftFactor))
                {
                    return Vector<T>.MultiplyInto(leftFactor, left, result);
                }
                else if (Object.ReferenceEquals(result, null))
                {
                    return Vector<T>.CreateConstant(left.Length, Operations<T>.Zero);
                }
                else
                {
                    return result.SetToZero();
                }
            }
            #endregion

            DenseVector<T> denseRightFactor = rightFactor.AsDenseVector();

            // The left operand is placed in the output first, because each kernel below scales and
            // adds to whatever the output already holds.
            DenseVector<T> denseResult = result as DenseVector<T>;
            if (Object.ReferenceEquals(denseResult, null))
            {
                // When result is not dense, the product is accumulated into a dense copy of
                // left.
                denseResult = left.ToDenseVector();
            }
            else
            {
                left.CopyTo(denseResult); // Copy left operand to result if they reside in different locations.
            }

            // General bands and non-square triangular bands use the general multiply-add kernel.
            // productFactor scales the product, and leftFactor scales the existing contents.
            if (this.Structure == MatrixStructure.General ||
                (this.Structure == MatrixStructure.UpperTriangular || this.Structure == MatrixStructure.LowerTriangular) && this.RowCount != this.ColumnCount)
	        {
	            CoreImplementations<T>.LinearAlgebra.BandMultiplyAndAddInPlace(transpose, RowCount, ColumnCount,
	                LowerBandwidth,
	                storage.AtLOffset, productFactor, storage.AtLOffset, denseRightFactor.Storage,
	                leftFactor, denseResult.Storage);
	        }
	        else if (this.Structure == MatrixStructure.UpperTriangular || this.Structure == MatrixStructure.LowerTriangular)
	        {
	            // The triangular kernel only overwrites a vector with its product, so the sum is
	            // built in steps. With leftFactor zero, result takes rightFactor, is multiplied in
	            // place, and is finally scaled by productFactor; for 2 * A * x that gives x, then
	            // A x, then 2 A x.
	            if (Operations<T>.IsZero(leftFactor))
	            {
                    rightFactor.CopyTo(denseResult);
                    denseRightFactor = denseResult;
	            }
	            else
	            {
	                // Otherwise result holds leftFactor * left, and the product is formed in a
	                // separate vector.
	                denseResult.MultiplyInPlace(leftFactor);
	            }
	            // When rightFactor is already dense, AsDenseVector gave back the caller's own
	            // vector, so a copy is taken before the in-place kernel overwrites it.
	            if (Object.ReferenceEquals(denseRightFactor, rightFactor))
	            {
	                denseRightFactor = rightFactor.ToDenseVector();
	            }
                CoreImplementations<T>.LinearAlgebra.BandTriangularMultiplyInPlace(
                    this.ArrayAttributes.StorageTriangle,
                    transpose,
                    this.MatrixDiagonal, RowCount, this.TotalBandwidth - 1,
                    this.storage.AtLOffset, denseRightFactor.Storage);
	            // When left contributed, productFactor times the product is added to it. Otherwise
	            // the product already sits in result and is only scaled.
	            if (!Operations<T>.IsZero(leftFactor))
	            {
	                denseResult.AddScaledInPlace(productFactor, denseRightFactor);
	            }
	            else
	            {
	                denseResult.MultiplyInPlace(productFactor);
	            }
	        }
	        else if (Structure == MatrixStructure.Symmetric)
	        {
	            // The symmetric path also works on a separate dense copy of rightFactor when the
	            // caller's vector is already dense.
	            if (Object.ReferenceEquals(denseRightFactor, rightFactor))
	            {
	                denseRightFactor = rightFactor.ToDenseVector();
	            }
	            CoreImplementations<T>.LinearAlgebra.BandSymmetricMultiplyAndAddInPlace(
                    this.ArrayAttributes.StorageTriangle, RowCount, this.LowerBandwidth,
	                productFactor, this.storage.AtLOffset, denseRightFactor.Storage,
	                leftFactor, denseResult.Storage);
	        }

	        // With no result supplied, the dense working vector itself is returned.
	        return Object.ReferenceEquals(result, null) ? denseResult : denseResult.CopyTo(result);
        }

        #endregion

        /// <inheritdoc />
        public override T[] ToArray(MatrixElementOrder elementOrder)
        {
            // Builds a RowCount by ColumnCount Array2D and returns its value array. Band positions
            // are copied in, and every other position stays as the new Array2D created it.
            var op = CoreImplementations<T>.LinearAlgebra;
            Array2D<T> result = new Array2D<T>(RowCount, ColumnCount);
            // Symmetric bands ignore elementOrder, because a symmetric array equals its transpose
            // and both layouts coincide. Each stored superdiagonal i is read from storage row
            // UOffset - i starting at column i and written to both diagonal i and diagonal -i.
            if (this.Structure == MatrixStructure.Symmetric)
            {
                op.Copy(RowCount, this.storage.AtLOffset.Row(storage.UOffset), result.Diagonal(0));
                for (int i = 1; i <= this.storage.UOffset; i++)
                {
                    op.Copy(RowCount - i,
                        this.storage.AtLOffset.RowFrom(this.storage.UOffset - i, i),
                        result.Diagonal(i));

                    op.Copy(RowCount - i,
                        this.storage.AtLOffset.RowFrom(this.storage.UOffset - i, i),
                        result.Diagonal(-i));
                }
            }
            else if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // In column-major order, a unit diagonal is written as ones directly, and the band
                // copy is narrowed so that stored diagonal values do not replace them. When
                // UOffset is 0 the diagonal is the first in-band row of each column, and when
                // LowerBandwidth is 0 it is the last.
                int addZeroAtHead = 0;
                int addZeroToTail = 0;

                ArrayAttributes attributes = this.ArrayAttributes;
                if (attributes.IsUnitDiagonal)
                {
                    if (this.storage.UOffset == 0)
                    {
                        addZeroAtHead = 1;
                    }
                    if (this.LowerBandwidth == 0)
                    {
                        addZeroToTail = 1;
                    }
                    for (int i = 0; i < Math.Min(this.RowCount, this.ColumnCount); i++)
                    {
                        // Index i * (RowCount + 1) is element (i, i) in column-major order, that
                        // is i + i * RowCount.
                        result.Values[i * (this.RowCount + 1)] = Operations<T>.One;
                    }
                }

                for (int j = 0; j < this.ColumnCount; j++)
                {
                    int firstRow = GetFirstRow(j) + addZeroAtHead;
                    int lastRow = GetLastRow(j) - addZeroToTail;

                    int bandLength = lastRow - firstRow;
                    if (bandLength == 0)
                    {
                        break;
                    }

                    // Copies the column's stored band, starting at firstRow, into the same rows of
                    // column j of the result.
                    op.Copy(bandLength, this.storage.ForRow(firstRow, j), result.ColumnFrom(firstRow, j));
                }
            }
            else
            {
                // Row-major order: stored column j is written into row j of the result, starting
                // at column max(0, j - UOffset). beginRow skips storage rows above row 0, and the
                // subtracted term drops rows past the last one. With upper 1, lower 2 and 5 rows,
                // j = 0 copies 4 - 1 = 3 values and j = 4 copies 4 - 0 - 2 = 2.
                for (int j = 0; j < this.ColumnCount; j++)
                {
                    int beginRow = Math.Max(this.storage.UOffset - j, 0);
                    op.Copy(this.TotalBandwidth - beginRow -
                        Math.Max(j - (this.RowCount - 1 - this.LowerBandwidth), 0),
                        this.storage.AtLOffset.ColumnFrom(beginRow, j),
                        result.RowFrom(j, Math.Max(0, j - this.storage.UOffset)));
                }
                if (this.ArrayAttributes.IsUnitDiagonal)
                {
                    for (int i = 0; i < Math.Min(this.RowCount, this.ColumnCount); i++)
                    {
                        // Index i * (ColumnCount + 1) is element (i, i) in row-major order.
                        result.Values[i * (this.ColumnCount + 1)] = Operations<T>.One;
                    }
                }
            }

            return result.Values;
        }

        /// <inheritdoc />
        public override Vector<T> GetDiagonal(int index, Intent intent)
        {
            // Valid indices run from -(RowCount - 1) through ColumnCount - 1.
            if (index <= -this.RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (index >= this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // The implicit unit diagonal is returned as a constant vector of ones, never as a view
            // of storage.
            if (this.ArrayAttributes.IsUnitDiagonal && index == 0)
            {
                return new ConstantVector<T>(Math.Min(RowCount, ColumnCount), Operations<T>.One);
            }

            if (this.Structure == MatrixStructure.Symmetric)
            {
                // A symmetric band keeps only superdiagonals, so diagonal -k is returned as
                // diagonal k.
                index = Math.Abs(index);
            }

            DenseVector<T> result;
            if (index >= 0)
            {
                // Superdiagonal index starts at column index, in storage row UOffset - index.
                // Indices beyond UOffset lie outside the band and give zeros of the proper length;
                // for example, a 4 by 4 matrix with index 3 gives one zero.
                int length = Math.Min(this.RowCount, this.ColumnCount - index);
                if (index > this.storage.UOffset)
                {
                    return new ConstantVector<T>(length, Operations<T>.Zero);
                }
                result = Vector<T>.Create(length, storage.AtLOffset.RowFrom(storage.UOffset - index, index));
            }
            else
            {
                // Subdiagonal -k lives in storage row UOffset + k starting at column 0, with
                // min(RowCount - k, ColumnCount) elements. For a 5 by 5 matrix with UOffset 2 and
                // index -1, that is row 3 with length 4.
                int length = Math.Min(this.RowCount + index, this.ColumnCount);
		        if (-index > this.LowerBandwidth)
                {
                    return new ConstantVector<T>(length, Operations<T>.Zero);
                }
                result = Vector<T>.Create(length, storage.AtLOffset.Row(storage.UOffset - index));
            }

            // Extract and CopyTo fill matrices by copying into the vectors returned here, so the
            // default result is built over the storage row. Intent.Copy clones it instead.
            if (intent == Intent.Copy)
            {
                result = (DenseVector<T>)result.Clone();
            }

            return result;
        }

        /// <inheritdoc />
        public override bool IsElementWritable(int row, int column)
        {
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            
            // offset is column - row, positive above the diagonal. A position is writable only if
            // offset does not exceed the stored superdiagonals and -offset does not exceed the
            // lower bandwidth. The implicit unit diagonal is also excluded, matching what SetValue
            // rejects.
            int offset = column - row;
            if (offset > this.storage.UOffset || -offset > this.LowerBandwidth)
            {
                return false;
            }
            if (this.ArrayAttributes.IsUnitDiagonal && offset == 0)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override Matrix<T> CopyTo(Matrix<T> destination, TransposeOperation operation)
        {
            if (Object.ReferenceEquals(destination, null))
            {
                throw new ArgumentNullException("destination");
            }

            // Only the transpose bit is kept. When it is set, each diagonal is copied to the
            // mirrored diagonal of the destination.
            operation &= TransposeOperation.Transpose;
            int sign = (operation & TransposeOperation.Transpose) == 0 ? 1 : -1;

            // The destination must have at least as many rows and columns as this matrix, or as
            // its transpose. Larger destinations are accepted.
            if ((sign > 0 ? RowCount : ColumnCount) > destination.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "destination",
                    Properties.Resources.dimensionMismatchNotEnoughRows);
            }

            if ((sign > 0 ? ColumnCount : RowCount) > destination.ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "destination",
                    Properties.Resources.dimensionMismatchNotEnoughColumns);
            }

            // Only band diagonals are written, so destination elements outside the band keep their
            // previous values. Under transposition diagonal i lands on diagonal -i, so for example
            // superdiagonal 2 becomes subdiagonal 2.
            for (int i = -LowerBandwidth; i <= this.storage.UOffset; i++)
            {
                this.GetDiagonal(i).CopyTo(destination.GetDiagonal(sign * i));
            }

            return destination;
        }

        /// <inheritdoc />
        public override Matrix<T> MultiplyInPlace(T factor)
        {
            #region Optimize for special cases
            // Scaling by one changes nothing and returns at once, even for a unit diagonal.
            if (Operations<T>.IsOne(factor))
            {
                return this;
            }

            // A unit diagonal cannot be scaled, because its ones are implicit. The exception is
            // raised before any element is changed.
            if (this.ArrayAttributes.IsUnitDiagonal)
            {
                throw new Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException();
            }

            #endregion

            var op = CoreImplementations<T>.LinearAlgebra;
            if (Structure == MatrixStructure.Symmetric)
            {
                // Symmetric bands hold only upper-half diagonals, and stored diagonal i has
                // RowCount - i elements.
                for (int i = 0; i <= LowerBandwidth; i++)
                {
                    op.MultiplyInPlace(RowCount - i, factor, 
                        storage.ForColumn(UpperBandwidth - i, i));
                }
            }
            else
            {
                // Other structures are scaled column by column over each column's in-band rows.
                // The early stop relies on the band length never rising again once it reaches
                // zero, as noted at GetBandLength.
                for (int j = 0; j < this.ColumnCount; j++)
                {
                    int firstRow = GetFirstRow(j);
                    int bandLength = GetBandLength(j);
                    if (bandLength == 0)
                    {
                        break; // We are done multiplying non-zeros.
                    }
                    op.MultiplyInPlace(bandLength, factor,
                        storage.ForRow(firstRow, j));
                }
            }
            return this;
        }

        /// <summary>
        /// Chooses a factorization for the non-triangular structures; SolveInto, GetDeterminant,
        /// GetInverse, IsSingular and EstimateConditionNumber all defer to it. General bands use LU
        /// directly, without overwriting this matrix.
        /// </summary>
        private LinearOperator<T> GetOrdinaryDecomposition()
        {
            switch (Structure)
            {
                case MatrixStructure.General:
                    return this.GetLUDecomposition(false);
                case MatrixStructure.Symmetric:
                    // For real symmetric bands, Cholesky is tried first. If TryDecompose fails, as
                    // it does for a matrix that is not positive definite, the band is converted to
                    // a general band with LU space and factored in place, which overwrites only
                    // that new copy.
                    if (Operations<T>.IsReal)
                    {
                        var cholesky = this.GetCholeskyDecomposition(false);
                        if (cholesky.TryDecompose())
                        {
                            return cholesky;
                        }
                    }
                    return this.ToGeneralBandMatrix(allocateForLUDecomposition: true).GetLUDecomposition(overwriteMatrix: true);
                case MatrixStructure.Hermitian:
                    // Hermitian bands try Cholesky for any element type and fall back to LU in the
                    // same way.
                    var cholesky2 = this.GetCholeskyDecomposition(false);
                    if (cholesky2.TryDecompose())
                    {
                        return cholesky2;
                    }
                    return this.ToGeneralBandMatrix(allocateForLUDecomposition: true).GetLUDecomposition(overwriteMatrix: true);
                default:
                    // Other structures yield null.
                    return null;
            }
        }

        /// <inheritdoc />
        public override LUDecomposition<T> GetLUDecomposition(bool overwriteMatrix)
        {
            return DecompositionFactory<T>.Instance.CreateBandLU(this, overwriteMatrix);
        }

        /// <inheritdoc />
        public override CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix)
        {
            // Cholesky needs a symmetric matrix. Reading IsSymmetrical may scan the whole band
            // when the structure is not declared symmetric.
            if (!IsSymmetrical)
            {
                throw new InvalidOperationException();
            }

            // A band that is symmetric only by its values is first turned into a declared
            // symmetric band of its upper diagonals, with storage.UOffset as the width.
            BandMatrix<T> source = IsSymmetrical && Structure == MatrixStructure.Symmetric ?
                this : BandMatrix<T>.ExtractSymmetric(this, storage.UOffset, MatrixTriangle.Upper);

            return DecompositionFactory<T>.Instance.CreateBandCholesky(
                source, overwriteMatrix);
        }

        /// <inheritdoc />
        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            // The matrix must be square, and the right-hand side must be as long as ColumnCount.
            this.VerifySquare();
            LinearOperator<T>.VerifyRightHandSide(rightHandSide, "rightHandSide");

            if (this.ColumnCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
            }

            // Keeps only the transpose bits that Operations<T>.TransposeOperationMask allows for
            // T.
            operation &= Operations<T>.TransposeOperationMask;

            #region Special solvers for banded matrices

            switch (this.Structure)
            {
                case MatrixStructure.General:
                    break; // Defer execution below.
                // Triangular bands are solved directly by the banded triangular kernel. General
                // and symmetric bands go to GetOrdinaryDecomposition at the end, and any other
                // structure is not supported.
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    {
                        #region General triangular solver

                        // Set the result to the shape of the right hand side if result is null:
                        if (Object.ReferenceEquals(result, null))
                        {
                            result = Vector<T>.Create(rightHandSide.Length);
                        }
                        else if (result.Length != rightHandSide.Length)
                        {
                            throw new DimensionMismatchException("rightHandSide", "result");
                        }
                        if (this.RowCount < this.ColumnCount)
                        {
                            throw new DimensionMismatchException(Properties.Resources.matrixNotSquareInstance);
                        }

                        // Check for singularity:
                        if (Operations<T>.IsZero(this.GetDiagonal().AbsoluteMin()))
                        {
                            throw new Extreme.Mathematics.LinearAlgebra.MatrixSingularException();
                        }

                        DenseVector<T> denseResult = result.AsDenseVector();

                        rightHandSide.CopyTo(denseResult);
                        // The right-hand side is copied into result before this call, and the
                        // kernel overwrites it with the solution.
                        CoreImplementations<T>.LinearAlgebra.BandTriangularSolveInPlace(
                            this.ArrayAttributes.StorageTriangle, operation, 
                            this.MatrixDiagonal, ColumnCount, Bandwidth, storage.AtLOffset, denseResult.Storage);

                        // The dense working vector is copied back into result, which may be the
                        // same object.
                        return denseResult.CopyTo(result);
                        #endregion
                    }
                case MatrixStructure.Symmetric:
                    break;
                default:
                    ThrowHelper.ThrowNotSupported();
                    return null;
            }
            #endregion

            return this.GetOrdinaryDecomposition().SolveInto(operation, rightHandSide, result);
        }

        /// <inheritdoc />
        public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
        {
            this.VerifySquare();
            LinearOperator<T>.VerifyRightHandSide(rightHandSide, "rightHandSide");
            this.VerifyDimensionCompatibilityForSolve(rightHandSide, "rightHandSide");

            #region Special solvers for banded matrices

            switch (this.Structure)
            {
                case MatrixStructure.General:
                    break; // Defer execution below.
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    {
                        #region General triangular solver

                        // Set the result to the shape of the right hand side if result is null:
                        if (Object.ReferenceEquals(result, null))
                        {
                            // A null result becomes a new matrix shaped like the right-hand side,
                            // and a supplied one is checked against that shape.
                            result = Matrix<T>.Create(rightHandSide.RowCount, rightHandSide.ColumnCount);
                        }
                        else
                        {
                            rightHandSide.VerifyDestinationArray("rightHandSide", result, "result");
                        }
                        // Check for singularity:
                        if (Operations<T>.IsZero(this.GetDiagonal().AbsoluteMin()))
                        {
                            throw new Extreme.Mathematics.LinearAlgebra.MatrixSingularException();
                        }

                        DenseMatrix<T> denseResult = result.AsDenseMatrix();
                        // The right-hand side is copied into the working matrix, which the kernel
                        // then solves in place, one column per right-hand side.
                        rightHandSide.CopyTo(denseResult, TransposeOperation.None);

                        int info;
                        CoreImplementations<T>.Decompositions.BandTriangularSolve(
                            this.ArrayAttributes.StorageTriangle, operation, 
                            this.MatrixDiagonal, 
                            RowCount, Bandwidth, 
                            result.ColumnCount, 
                            storage.AtLOffset, denseResult.Storage, out info);

                        return denseResult.CopyTo(result);
                        #endregion
                    }
                case MatrixStructure.Symmetric:
                    break;
                default:
                    ThrowHelper.ThrowNotSupported();
                    return null;
            }
            #endregion

            return this.GetOrdinaryDecomposition().SolveInto(operation, rightHandSide, result);
        }

        /// <summary>
        /// Computes the determinant of the current matrix by computing the LU decomposition.
        /// </summary>
        /// <returns>The determinant of the matrix.</returns>
        public override T GetDeterminant()
        {
            this.VerifySquare();

            switch (this.Structure)
            {
                case MatrixStructure.General:
                    break;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    {
                        // A unit triangular band has determinant one.
                        if (this.ArrayAttributes.IsUnitDiagonal)
                        {
                            return Operations<T>.One;
                        }
                        // Otherwise the determinant is the product of the main diagonal stored in
                        // row UOffset; a diagonal of 2, 3 and 4 gives 24.
                        var storage = this.storage.AtLOffset;
                        T result = storage[this.storage.UOffset, 0];
                        for (int i = 1; i < RowCount; i++)
                        {
                            result = Operations<T>.Multiply(result, storage[this.storage.UOffset, i]);
                        }
                        return result;
                    }
                case MatrixStructure.Symmetric:
                    break;
                default:
                    ThrowHelper.ThrowNotSupported();
                    return default(T);
            }

            // General and symmetric bands take the determinant from their factorization.
            return this.GetOrdinaryDecomposition().GetDeterminant();
        }

        /// <inheritdoc />
        public override Matrix<T> GetInverse( bool overwrite )
        {
            this.VerifySquare();

            // General and symmetric bands are inverted through GetOrdinaryDecomposition, and
            // structures other than these and the triangular ones are not supported.
            switch (this.Structure)
            {
                case MatrixStructure.General:
                    break;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    return null;
                case MatrixStructure.Symmetric:
                    break;
                default:
                    ThrowHelper.ThrowNotSupported();
                    return null;
            }

            return this.GetOrdinaryDecomposition().GetInverse();
        }

        /// <inheritdoc />
        public override bool IsSingular()
        {
            // Triangular bands are judged from their diagonal alone, and general and symmetric
            // ones through their factorization.
            switch (this.Structure)
            {
                case MatrixStructure.General:
                    break;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    {
                        // A triangular band is singular when its diagonal contains a zero.
                        return Operations<T>.IsZero(this.GetDiagonal().AbsoluteMin());
                    }
                case MatrixStructure.Symmetric:
                    break;
                default:
                    ThrowHelper.ThrowNotSupported();
                    return false;
            }

            return this.GetOrdinaryDecomposition().IsSingular();
        }

        /// <inheritdoc />
        public override T EstimateConditionNumber()
        {
            // General and symmetric bands estimate the condition number through their
            // factorization, and other non-triangular structures are not supported.
            switch (this.Structure)
            {
                case MatrixStructure.General:
                    break;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    return default(T);
                case MatrixStructure.Symmetric:
                    break;
                default:
                    ThrowHelper.ThrowNotSupported();
                    return default(T);
            }

            return this.GetOrdinaryDecomposition().EstimateConditionNumber();
        }

        #region ISerializable Members

        /// <inheritdoc />
        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Base data is written first. The private deserialization constructor reads it back
            // through the base constructor before it reads the band fields.
            base.GetObjectData(info, context);

            // The whole value array is written together with the band's starting offset in it, so
            // the view can be rebuilt. ku is recorded from storage.UOffset, not from the
            // UpperBandwidth property.
            info.AddValue("values", storage.AtLOffset.Values, storage.AtLOffset.Values.GetType());
            info.AddValue("offset", storage.AtLOffset.Offset);
            info.AddValue("kl", this.LowerBandwidth);
            info.AddValue("ku", storage.UOffset);
        }

        #endregion

        /// <summary>
        /// Exposes storage.AtLOffset, the same Array2D that GetValue, SetValue and the kernels
        /// index.
        /// </summary>
        internal Array2D<T> Storage
        {
            get
            {
                return storage.AtLOffset;
            }
        }

        /// <summary>
        /// The debugger shows this view in place of the raw fields, as named by the
        /// DebuggerTypeProxy attribute on the class. It lists rows, columns, bandwidths and the
        /// structural tests.
        /// </summary>
        private class DebugView
        {
            private BandMatrix<T> matrix;

            public DebugView(BandMatrix<T> matrix)
            {
                this.matrix = matrix;
            }

            public RowCollection<T> Rows
            {
                get { return this.matrix.Rows; }
            }

            public ColumnCollection<T> Columns
            {
                get { return this.matrix.Columns; }
            }

            public int LowerBandwidth
            {
                get { return this.matrix.LowerBandwidth; }
            }

            public int UpperBandwidth
            {
                get { return this.matrix.UpperBandwidth; }
            }

            /// <summary>
            /// Reading this in the debugger may scan the whole band, as may the two triangularity
            /// checks below.
            /// </summary>
            public bool IsSymmetrical
            {
                get { return this.matrix.IsSymmetrical; }
            }

            public bool IsUnitDiagonal
            {
                get { return this.matrix.IsUnitDiagonal; }
            }

            public bool IsUpperTriangular
            {
                get { return this.matrix.IsUpperTriangular; }
            }

            public bool IsLowerTriangular
            {
                get { return this.matrix.IsLowerTriangular; }
            }
        }
    }
}
