namespace Extreme.Mathematics.LinearAlgebra {
    using System;
    using System.Runtime.Serialization;
    using System.Diagnostics;
    using System.Security.Permissions;

    /// <summary>
    /// A band matrix is a matrix whose non-zero entries are confined to a diagonal
    /// band, comprising the main diagonal and zero or more diagonals on either side.
    /// </summary>
    /// <seealso href="IntroductionToMatrices.htm">Introduction to Matrices</seealso>
    [Serializable]
    [DebuggerDisplay("{GetType().Name}, rows={this.rowCount}, columns={this.columnCount} ")]
    [DebuggerTypeProxy(typeof(BandMatrixProxy))]
    public sealed class BandMatrix : Matrix, ISerializable {

        #region Private fields

        internal int upperBandwidth;
        internal int lowerBandwidth;

        /// <summary>
        /// Defines the fundamental matrix storage, i.e. storage of a general band
        /// matrix.
        /// </summary>
        /// <remarks>
        /// Matrices other than the fundamental band matrix refer to the data in
        /// a GeneralMatrix with an offset relative to the first matrix element,
        /// and a stride giving the distance between diagonal elements of the
        /// general matrix.
        /// </remarks>
        internal double[] data;

        /// <summary>
        /// Contains bandwidth + 1 + lower bandwidth.
        /// </summary>
        internal int storedBandwidth;

        internal MatrixTriangleMode triangleMode;
        internal MatrixDiagonalMode diagonalMode;
        internal MatrixStructure structure;
        internal int stride;
        internal int offset;
        #endregion

        #region Private methods

        /// <summary>
        /// Clamps each bandwidth to the larger matrix dimension and sizes the storage: one column
        /// of stride doubles per matrix column, with each diagonal on one row of that layout.
        /// </summary>
        private void AllocateBandStorage(int lowerBandwidth, int upperBandwidth,
            bool allocateForLUDecomposition) {
            // The bandwidth is restricted to the size of the matrix or less
            int bound = Math.Max(rowCount, columnCount);
            this.upperBandwidth = Math.Min(upperBandwidth, bound);
            this.lowerBandwidth = Math.Min(lowerBandwidth, bound);
            storedBandwidth = upperBandwidth + 1 + lowerBandwidth;
            // The LAPACK band LU routine (GBTRF) needs lowerBandwidth extra rows above the band
            // for fill-in. So the band starts at offset = lowerBandwidth and stride = 2*kl + ku +
            // 1. Example: kl=1, ku=2 gives storedBandwidth 4, offset 1, stride 5, and data holds
            // 5*columnCount doubles.
            if (allocateForLUDecomposition) {
                // Allocate a bit extra which will be used by GBTRF
                offset = lowerBandwidth;
                stride = storedBandwidth + lowerBandwidth;
            }
            else {
                // Without LU space the band rows are packed with no gap: stride equals
                // storedBandwidth and the band starts at index 0.
                offset = 0;
                stride = storedBandwidth;
            }
            // Element (r, c) of the band lives at data[offset + (r - c + upperBandwidth) + c *
            // stride]. Positions in a column above row 0 or below the last row are kept but never
            // read as elements.
            data = new double[stride * columnCount];
        }

        /// <summary>
        /// Derives structure from the bandwidths alone. The test order matters: a matrix with both
        /// bandwidths zero (diagonal only) is classified as upper triangular.
        /// </summary>
        private void SetStructure() {
            if (lowerBandwidth == 0) {
                triangleMode = MatrixTriangleMode.Upper;
                structure = MatrixStructure.Triangular;
            }
            else if (upperBandwidth == 0) {
                triangleMode = MatrixTriangleMode.Lower;
                structure = MatrixStructure.Triangular;
            }
            else {
                triangleMode = MatrixTriangleMode.Both;
                structure = MatrixStructure.General;
            }

            // Matrices built from bandwidths never have an implicit unit diagonal.
            diagonalMode = MatrixDiagonalMode.NonUnitDiagonal;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a general band matrix with a specified size and bandwidth.
        /// </summary>
        /// <param name="rowCount">The number of rows in the band matrix.</param>
        /// <param name="columnCount">The number of columns in the band matrix.</param>
        /// <param name="lowerBandwidth">The number of diagonals below the main diagonal.</param>
        /// <param name="upperBandwidth">The number of diagonals above the main diagonal.</param>
        public BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth)
            : this(rowCount, columnCount, lowerBandwidth, upperBandwidth, false) {
        }

        /// <summary>
        /// Creates a general band matrix with the size and bandwidth, optionally
        /// allocating storage for an LU decomposition of the matrix.
        /// </summary>
        /// <param name="rowCount">The number of rows in the band matrix.</param>
        /// <param name="columnCount">The number of columns in the band matrix.</param>
        /// <param name="lowerBandwidth">The number of diagonals below the main diagonal.</param>
        /// <param name="upperBandwidth">The number of diagonals above the main diagonal.</param>
        /// <param name="allocateForLUDecomposition">True if extra storage is to be
        /// allocated to store the LU decomposition.</param>
        /// <remarks>
        /// <para>Passing true, which causes the extra storage to be allocated,
        /// is equivalent to calling ToGeneralBandMatrix with true.</para>
        /// </remarks>
        public BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth,
            bool allocateForLUDecomposition)
            : base(rowCount, columnCount) {
            AllocateBandStorage(lowerBandwidth, upperBandwidth, allocateForLUDecomposition);
            SetStructure();
        }

        /// <summary>
        /// Creates a band matrix with the specified triangle mode, diagonal mode, size
        /// and bandwidth.
        /// </summary>
        /// <param name="triangleMode">An enumeration value defining whether the matrix
        /// is lower or upper triangular.</param>
        /// <param name="diagonalMode">An enumeration value defining whether the matrix
        /// has unit diagonal.</param>
        /// <param name="rowCount">The number of rows in the banded triangular
        /// matrix.</param>
        /// <param name="columnCount">The number of columns in the band matrix.</param>
        /// <param name="bandwidth">The number of super-diagonals if trinagleMode
        /// is Upper or the number of sub-diagonals if triangleMode is Lower.</param>
        public BandMatrix(MatrixTriangleMode triangleMode, int rowCount, int columnCount,
            int bandwidth, MatrixDiagonalMode diagonalMode)
            : base(rowCount, columnCount) {

            // A triangular band stores only one side. An upper matrix keeps ku = bandwidth, kl =
            // 0. A lower matrix keeps kl = bandwidth, ku = 0.
            if (triangleMode == MatrixTriangleMode.Upper) {
                AllocateBandStorage(0, bandwidth, false);
            }
            else if (triangleMode == MatrixTriangleMode.Lower) {
                AllocateBandStorage(bandwidth, 0, false);
            }
            else {
                // Any other mode (such as Both) is rejected, so the code below only sees Upper or
                // Lower.
                ThrowException.ArgumentOutOfRange("triangleMode");
            }

            // Store the input for later reference, if necessary
            this.triangleMode = triangleMode;
            // Unlike SetStructure, this keeps the caller's diagonal mode. With UnitDiagonal, the
            // stored main diagonal is ignored by GetValue and refused by SetValue.
            this.diagonalMode = diagonalMode;

            // Create the matrix as triangular (this is the only vaild combination
            // left)
            structure = MatrixStructure.Triangular;
        }

        /// <summary>
        /// Creates a triangular band matrix of a specified triangle mode, size and bandwidth.
        /// </summary>
        /// <param name="triangleMode">An enumeration value defining whether the matrix
        /// is lower or upper triangular.</param>
        /// <param name="diagonalMode">An enumeration value defining whether the matrix
        /// has unit diagonal.</param>
        /// <param name="rowCount">The number of rows and columns in the banded 
        /// triangular matrix.</param>
        /// <param name="bandwidth">The number of super-diagonals if trinagleMode
        /// is Upper or the number of sub-diagonals if triangleMode is Lower.</param>
        public BandMatrix(MatrixTriangleMode triangleMode, int rowCount, int bandwidth,
            MatrixDiagonalMode diagonalMode)
            : this(triangleMode, rowCount, rowCount, bandwidth, diagonalMode) {
        }

        /// <summary>
        /// Creates a symmetric band matrix with the specified number of
        /// rows and rowCount and bandwidth.
        /// </summary>
        /// <param name="rowCount">The number of rows and columns in the 
        /// symmetric band matrix.</param>
        /// <param name="bandwidth">The number of sub-diagonals and super-diagonals.</param>
        public BandMatrix(int rowCount, int bandwidth) : base(rowCount, rowCount) {
            // A symmetric matrix stores only the main diagonal and the superdiagonals, as an upper
            // band.
            AllocateBandStorage(0, bandwidth, false);
            // lowerBandwidth is set equal to the stored upper bandwidth so that code iterating
            // over the logical sub-diagonals, such as Multiply and ToGeneralBandMatrix, sees the
            // mirrored half. It does not change the storage, which still has storedBandwidth = ku
            // + 1.
            lowerBandwidth = upperBandwidth;
            triangleMode = MatrixTriangleMode.Upper;
            diagonalMode = MatrixDiagonalMode.NonUnitDiagonal;
            structure = MatrixStructure.Symmetric;
        }

        /// <summary>
        /// Wraps an existing array without copying it, so writes through this matrix change the
        /// owner's data, and the reverse. The caller must make offset, stride and bandwidths match
        /// the array's layout.
        /// </summary>
        internal BandMatrix(int rowCount, int columnCount, int lowerBandwidth,
             int upperBandwidth, double[] components, int offset, int stride)
            : base(rowCount, columnCount) {
            this.upperBandwidth = upperBandwidth;
            this.lowerBandwidth = lowerBandwidth;
            storedBandwidth = upperBandwidth + 1 + lowerBandwidth;
            this.data = components;
            this.offset = offset;
            this.stride = stride;
            SetStructure();
        }

        /// <summary>
        /// Rebuilds the layout from the serialized fields. The stored offset is added to
        /// storedBandwidth to give stride, because LU-allocated matrices keep offset extra rows
        /// above the band.
        /// </summary>
        BandMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            triangleMode = (MatrixTriangleMode)info.GetInt32("uplo");
            diagonalMode = (MatrixDiagonalMode)info.GetInt32("diag");
            offset = info.GetInt32("offset");
            lowerBandwidth = info.GetInt32("kl");
            upperBandwidth = info.GetInt32("ku");
            structure = (MatrixStructure)info.GetInt32("structure");
            // The symmetric form stores only ku + 1 rows, so kl is left out of its stored height.
            if (structure == MatrixStructure.Symmetric) {
                storedBandwidth = upperBandwidth + 1;
            }
            else {
                storedBandwidth = upperBandwidth + 1 + lowerBandwidth;
            }
            // The data array is restored whole, including any LU workspace rows, so offset still
            // points at the first band row.
            data = (double[])info.GetValue("data", typeof(double[]));
            stride = offset + storedBandwidth;
        }

        /// <summary>
        /// Extracts the band of a general matrix.
        /// </summary>
        /// <param name="matrix">An input matrix from which the band is to be
        /// extracted.</param>
        /// <param name="lowerBandwidth">The number of diagonals below the main diagonal
        /// to be included in the band.</param>
        /// <param name="upperBandwidth">The number of diagonals above the main diagonal
        /// to be included in the band.</param>
        /// <returns>A band matrix containing the entries within the band of
        /// the input matrix.</returns>
        public static BandMatrix Extract(Matrix matrix, int lowerBandwidth, int upperBandwidth) {
            return Extract(matrix, lowerBandwidth, upperBandwidth, Intent.Writable);
        }

        /// <summary>
        /// Extracts the band of a general matrix.
        /// </summary>
        /// <param name="matrix">An input matrix from which the band is to be
        /// extracted.</param>
        /// <param name="lowerBandwidth">The number of diagonals below the main diagonal
        /// to be included in the band.</param>
        /// <param name="upperBandwidth">The number of diagonals above the main diagonal
        /// to be included in the band.</param>
        /// <param name="intent">One of the enumeration values that specifies how the
        /// matrix will be used after it is created. If Intent.ReadOnly is
        /// specified, the operation can be performed with greater efficiency, but any
        /// attempt by the caller to modify the matrix will cause an exception to be
        /// thrown.</param>
        /// <returns>A band matrix containing the entries within the band of the
        /// input matrix.</returns>
        public static BandMatrix Extract(Matrix matrix, int lowerBandwidth, int upperBandwidth,
            Intent intent) {
            if (matrix == null) {
                ThrowException.ArgumentNull("matrix");
            }

            if (lowerBandwidth < 0) {
                ThrowException.ArgumentOutOfRange("lowerBandwidth");
            }

            if (upperBandwidth < 0) {
                ThrowException.ArgumentOutOfRange("upperBandwidth");
            }

            // A general matrix passed in is handled through the copy path
            GeneralMatrix generalMatrix = matrix as GeneralMatrix;
            // A GeneralMatrix uses dense storage, which cannot be shared with band layout, so
            // its band is always copied.
            if (generalMatrix != null && intent != Intent.Copy) {
                // Take the copy path
                return Extract(matrix, lowerBandwidth, upperBandwidth, Intent.Copy);
            }
            else {
                // Copy path: a fresh band matrix receives diagonals 0..ku and -1..-kl of the
                // input. Entries outside the band are dropped.
                BandMatrix band = new BandMatrix(matrix.rowCount, matrix.columnCount,
                    lowerBandwidth, upperBandwidth);

                // Extract the diagonals
                for (int index = 0; index <= upperBandwidth; index++) {
                    matrix.GetDiagonal(index).CopyTo(band.GetDiagonal(index));
                }

                for (int index = 1; index <= lowerBandwidth; index++) {
                    matrix.GetDiagonal(-index).CopyTo(band.GetDiagonal(-index));
                }

                return band;
            }
        }

        /// <summary>
        /// Re-extracts the band from a triangular matrix.
        /// </summary>
        /// <param name="matrix">An input matrix from which the band is to be
        /// extracted.</param>
        /// <param name="triangleMode">An enumeration value defining whether the result
        /// is to be lower or upper triangular.</param>
        /// <param name="bandwidth">The number of diagonals above or below the main diagonal
        /// to be included in the band.</param>
        /// <param name="unitDiagonal">Indicates whether the extracted band is to have a unit
        /// diagonal.</param>
        /// <returns>A triangular band matrix containing the entries within the band of the
        /// input matrix.</returns>
        /// <returns>
        /// <para>Unit diagonal is a mode defining whether the diagonal of a matrix should be
        /// taken to contain only ones, in which case it does not have to be stored, or
        /// whether the diagonal is to be stored and has to be set by the user.</para>

        /// <para>The band is copied from the input matrix, so changes to the
        /// extracted matrix are not reflected in the original matrix.</para>
        /// </returns>
        public static BandMatrix Extract(TriangularMatrix matrix, MatrixTriangleMode triangleMode,
            int bandwidth, MatrixDiagonalMode unitDiagonal) {
            return Extract(matrix, triangleMode, bandwidth, unitDiagonal, Intent.Writable);
        }

        /// <summary>
        /// Re-extracts the band from a triangular matrix.
        /// </summary>
        /// <param name="matrix">An input matrix from which the band is to be
        /// extracted.</param>
        /// <param name="triangleMode">An enumeration value defining whether the result
        /// is to be lower or upper triangular.</param>
        /// <param name="bandwidth">The number of diagonals above or below the main diagonal
        /// to be included in the band.</param>
        /// <param name="unitDiagonal">Indicates whether the extracted band is to have a unit
        /// diagonal.</param>
        /// <param name="intent">One of the enumeration values that specifies how the
        /// matrix will be used after it is created. If Intent.ReadOnly is
        /// specified, the operation can be performed with greater efficiency, but any
        /// attempt by the caller to modify the matrix will cause an exception to be
        /// thrown. The value Intent.ReadOnly results in elements which are not copied
        /// being set to zero.</param>
        /// <returns>A triangular band matrix containing the entries within the band of the
        /// input matrix.</returns>
        /// <returns>
        /// <para>Unit diagonal is a mode defining whether the diagonal of a matrix should be
        /// taken to contain only ones, in which case it does not have to be stored, or
        /// whether the diagonal is to be stored and has to be set by the user.</para>
        /// </returns>
        public static BandMatrix Extract(TriangularMatrix matrix,
            MatrixTriangleMode triangleMode, int bandwidth, MatrixDiagonalMode unitDiagonal,
            Intent intent) {
            if (matrix == null) {
                ThrowException.ArgumentNull("matrix");
            }

            if (bandwidth < 0) {
                ThrowException.ArgumentOutOfRange("bandwidth");
            }

            // A triangular matrix uses dense storage, so its band is always copied
            TriangularMatrix triangularMatrix = matrix;
            // When the triangle modes match and no copy is requested, the band is still copied,
            // since dense storage cannot be shared with band layout.
            if (triangularMatrix != null && intent != Intent.Copy
                && triangularMatrix.TriangleMode == triangleMode) {
                // Take the copy path
                return Extract(matrix, triangleMode, bandwidth, unitDiagonal, Intent.Copy);
            }
            else {
                BandMatrix band = new BandMatrix(triangleMode, matrix.rowCount,
                    matrix.columnCount, bandwidth, unitDiagonal);

                // With a unit diagonal the copy starts at source diagonal 1. Each source diagonal
                // is written to the same diagonal of the band.
                int startDiag = unitDiagonal == MatrixDiagonalMode.UnitDiagonal ? 1 : 0;
                if (triangleMode == MatrixTriangleMode.Lower) {
                    for (int index = startDiag; index <= bandwidth; index++) {
                        matrix.GetDiagonal(-index).CopyTo(band.GetDiagonal(-index));
                    }
                }
                else {
                    for (int index = startDiag; index <= bandwidth; index++) {
                        matrix.GetDiagonal(index).CopyTo(band.GetDiagonal(index));
                    }
                }
                return band;
            }
        }

        /// <summary>
        /// Extracts a symmetric band matrix from a triangular or a general matrix.
        /// </summary>
        /// <param name="matrix">An input matrix from which the band is to be
        /// extracted.</param>
        /// <param name="bandwidth">The number of diagonals above and/or below the
        /// main diagonal.</param>
        /// <param name="triangleMode">An enumeration value indicating whether the band to be
        /// extracted lies above or below the diagonal.</param>
        /// <returns>A symmetric band matrix containing the entries within the band of
        /// the input matrix.</returns>
        public static BandMatrix ExtractSymmetric(Matrix matrix, int bandwidth,
            MatrixTriangleMode triangleMode) {
            return ExtractSymmetric(matrix, bandwidth, triangleMode, Intent.Writable);
        }

        /// <summary>
        /// Extracts a symmetric band matrix from a triangular or a general matrix.
        /// </summary>
        /// <param name="matrix">An input matrix from which the band is to be
        /// extracted.</param>
        /// <param name="bandwidth">The number of diagonals above and/or below the
        /// main diagonal.</param>
        /// <param name="triangleMode">An enumeration value indicating whether the band to be
        /// extracted lies above or below the diagonal.</param>
        /// <param name="intent">One of the enumeration values that specifies how the
        /// matrix will be used after it is created. If Intent.ReadOnly is
        /// specified, the operation can be performed with greater efficiency, but any
        /// attempt by the caller to modify the matrix will cause an exception to be
        /// thrown.</param>
        /// <returns>A symmetric band matrix containing the entries within the band of
        /// the input matrix.</returns>   
        public static BandMatrix ExtractSymmetric(Matrix matrix, int bandwidth,
            MatrixTriangleMode triangleMode, Intent intent) {
            if (matrix == null) {
                ThrowException.ArgumentNull("matrix");
            }

            if (bandwidth < 0) {
                ThrowException.ArgumentOutOfRange("bandwidth");
            }

            // A triangular matrix uses dense storage, so its band is always copied
            {
                // The symmetric constructor stores only the upper band. Both branches below
                // therefore write into superdiagonals 0..bandwidth, taking sub-diagonals of the
                // input when Lower is requested.
                BandMatrix band = new BandMatrix(matrix.rowCount,
                    bandwidth);

                if (triangleMode == MatrixTriangleMode.Lower) {
                    for (int index = 0; index <= bandwidth; index++) {
                        Vector diag = band.GetDiagonal(index);
                        matrix.GetDiagonal(-index).GetSubvector(0, diag.Length - 1).CopyTo(diag);
                    }
                }
                else {
                    for (int index = 0; index <= bandwidth; index++) {
                        Vector diag = band.GetDiagonal(index);
                        matrix.GetDiagonal(index).GetSubvector(0, diag.Length - 1).CopyTo(diag);
                    }
                }
                return band;
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the number of super-diagonals.
        /// </summary>
        /// <value>A nonnegative integer value.</value>
        public int UpperBandwidth {
            get { return upperBandwidth; }
        }

        /// <summary>
        /// Gets the number of sub-diagonals.
        /// </summary>
        /// <value>A nonnegative integer value.</value>
        public int LowerBandwidth {
            get { return lowerBandwidth; }
        }

        /// <summary>
        /// Gets the bandwidth including the diagonal.
        /// </summary>
        /// <value>The sum of the number of upper and lower diagonals
        /// and one additional diagonal for the main diagonal.</value>
        public int TotalBandwidth {
            // Example: kl=1, ku=2 gives a total bandwidth of 4 diagonals.
            get { return lowerBandwidth + 1 + upperBandwidth; }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is symmetric.
        /// </summary>
        /// <value>True if the matrix is symmetric; otherwise, false.</value>
        /// <seealso cref="IsSymmetrical"/>
        public bool IsSymmetric {
            get { return structure == MatrixStructure.Symmetric; }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is sparse.
        /// </summary>
        /// <value>True if the matrix is sparse; otherwise, false.</value>
        public override bool IsSparse {
            // Always reported as sparse, whatever the stored values.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix has unit diagonal.
        /// </summary>
        /// <value>True if the matrix has unit diagonal; otherwise, false.</value>
        public override bool IsUnitDiagonal {
            get { return diagonalMode == MatrixDiagonalMode.UnitDiagonal; }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is upper triangular.
        /// </summary>
        /// <value>True if the matrix is upper triangular; otherwise, false.</value>
        public override bool IsUpperTriangular {
            get {
                // With no stored sub-diagonals the matrix is upper triangular by construction.
                // Otherwise every stored sub-diagonal entry must be exactly 0.0.
                if (lowerBandwidth == 0) {
                    // Explicit trinagular matrix so we don't have to check
                    // values to find out whether the matrix is triangular
                    return true;
                }
                else {
                    // The diagonals below the main diagonal are stored
                    // but we must determine whether they are explicitly
                    // set to zero
                    for (int col = 0; col < columnCount; col++) {
                        // Scans only rows col+1 .. col+kl, clipped to the last row, because
                        // entries below the band are implicitly zero.
                        for (int row = col + 1;
                            row <= Math.Min(col + lowerBandwidth, rowCount - 1); row++) {
                            if (GetValue(row, col) != 0.0) {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is lower triangular.
        /// </summary>
        /// <value>True if the matrix is lower triangular; otherwise, false.</value>
        public override bool IsLowerTriangular {
            get {
                // With no stored superdiagonals the matrix is lower triangular by construction.
                // Otherwise every stored superdiagonal entry must be exactly 0.0.
                if (upperBandwidth == 0) {
                    // Explicit trinagular matrix so we don't have to check
                    // values to find out whether the matrix is triangular
                    return true;
                }
                else {
                    // The diagonals above the main diagonal are stored
                    // but we must determine whether they are explicitly
                    // set to zero
                    for (int row = 0; row < rowCount; row++) {
                        // Scans only columns row+1 .. row+ku, clipped to the last column.
                        for (int col = row + 1;
                            col <= Math.Min(row + upperBandwidth, columnCount - 1); col++) {
                            if (GetValue(row, col) != 0.0) {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is symmetric.
        /// </summary>
        /// <value>True if the matrix is symmetric; otherwise, false.</value>
        /// <seealso cref="IsSymmetric"/>
        public override bool IsSymmetrical {
            get {
                // The symmetric form is symmetric by construction. Any other form must be square
                // and have exactly equal mirrored entries.
                if (structure == MatrixStructure.Symmetric) {
                    return true;
                }
                else {
                    if (rowCount != columnCount) {
                        return false;
                    }
                    // The wider of the two bandwidths is used so that an entry present on only one
                    // side is compared against the implicit zero on the other.
                    int maxBandwidth = Math.Max(lowerBandwidth, upperBandwidth);
                    // Check the diagonals below the main diagonal against
                    // the correponding diagonals above the main diagonal
                    for (int row = 0; row < rowCount; row++) {
                        for (int col = row + 1;
                            col <= Math.Min(row + maxBandwidth, columnCount - 1); col++) {
                            if (GetValue(row, col) != GetValue(col, row)) {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Converts an upper triangular band matrix or a symmetric band matrix to a general
        /// band matrix.
        /// </summary>
        /// <returns>A new band matrix copied from the original matrix, but
        /// having a structure that allows LU decomposition without restructuring
        /// the matrix.</returns>
        public BandMatrix ToGeneralBandMatrix() {
            return ToGeneralBandMatrix(false);
        }

        /// <summary>
        /// Converts an upper triangular band matrix or a symmetric band matrix to a general
        /// band matrix.
        /// </summary>
        /// <param name="allocateForLUDecomposition">True if the return matrix is to be allocated
        /// with space for LU decomposition.</param>
        /// <returns>A new band matrix copied from the original matrix.</returns>
        public BandMatrix ToGeneralBandMatrix(bool allocateForLUDecomposition) {
            // The result has no unit-diagonal flag, and LU space is optional. The copy below moves
            // whole band rows, so layout offsets differ but diagonal positions stay the same.
            BandMatrix generalMatrix = new BandMatrix(
                rowCount, columnCount, lowerBandwidth, upperBandwidth,
                allocateForLUDecomposition);
            // Perform constant time copy of the data in this bandwidth structure,
            // but shifted to where the diagonals would be in the general matrix
            for (int i = 0; i < storedBandwidth; i++) {
                // Copies band row i across all columns. Band row i holds the same diagonal in both
                // layouts, so only offset and stride change.
                Kernel.Level1.Dcopy(columnCount, data, offset + i, stride,
                    generalMatrix.data, generalMatrix.offset + i, generalMatrix.stride);
            }

            if (diagonalMode == MatrixDiagonalMode.UnitDiagonal) {
                GetDiagonal(0).CopyTo(generalMatrix.GetDiagonal(0));
            }

            // A symmetric source stores only its superdiagonals, so each one is also written as
            // the matching sub-diagonal of the general result.
            if (structure == MatrixStructure.Symmetric) {
                for (int i = 1; i <= lowerBandwidth; i++) {
                    // Superdiagonal i begins in column i of the source; this relies on kl equal to
                    // ku for symmetric matrices. Sub-diagonal i begins in column 0 at band row ku
                    // + i of the result. Each holds columnCount - i elements.
                    Kernel.Level1.Dcopy(columnCount - i, data,
                        offset + lowerBandwidth - i + i * stride, stride,
                        generalMatrix.data, generalMatrix.offset + upperBandwidth + i,
                        generalMatrix.stride);
                }
            }
            return generalMatrix;
        }

        #endregion

        #region Matrix member implementations

        /// <summary>
        /// Gets an interval vector which is constant over a specified range of matrix
        /// elements.
        /// </summary>
        /// <param name="row">The row component index of the row vector to be returned.</param>
        /// <param name="startColumn">The index of the column component that defines the
        /// beginning of the range.</param>
        /// <param name="endColumn">The index of the column component that defines the end of
        /// the range.</param>
        /// <param name="columnStride">The stride from one result element to the next.</param>
        /// <returns>
        /// An interval vector, providing fast and efficient operation for the case
        /// where only a few of the band vector's components are within the band.
        /// </returns>
        public override Vector GetRow(int row, int startColumn, int endColumn, int columnStride) {
            if (row < 0 || row >= rowCount) {
                ThrowException.ArgumentOutOfRange("row");
            }
            if (startColumn < 0 || startColumn >= columnCount) {
                ThrowException.ArgumentOutOfRange("startColumn");
            }
            if (endColumn < 0 || endColumn >= columnCount) {
                ThrowException.ArgumentOutOfRange("endColumn");
            }

            // Number of components
            int n;
            // Element count of the requested range.
            if (columnStride == 1) {
                n = 1 + Math.Abs(endColumn - startColumn);
            }
            else {
                // Restrict the range to something which can be divided by 
                // the row stride
                n = Math.Abs(endColumn - startColumn) / columnStride;
                // For strides above 1, the end is pulled back to the last column reached from
                // startColumn, and n counts that final element through the post-increment.
                // Example: start 1, end 8, stride 3 gives n = 7/3 = 2, end = 7, n = 3.
                endColumn = startColumn + n++ * columnStride;
            }

            // If the row starts at the right of the band, return a constant
            // zero vector
            if (startColumn > row + upperBandwidth) {
                return new ConstantVector(n, 0.0);
            }

            // If the row ends at the left of the band, return a constant
            // zero vector
            if (endColumn < row - lowerBandwidth) {
                return new ConstantVector(n, 0.0);
            }

            // The symmetric form needs mirrored reads, so it uses the element-by-element base
            // implementation.
            if (structure == MatrixStructure.Symmetric) {
                return base.GetRow(row, startColumn, endColumn, columnStride);
            }
            else {
                if (columnStride == 1) {
                    // Range clipped to bandwidth
                    int clippedStart = Math.Max(0, row - lowerBandwidth);
                    int clippedEnd = Math.Min(columnCount - 1, row + upperBandwidth);

                    int zerosAtStart = Math.Max(0, clippedStart - startColumn);

                    // Moving one column right in a fixed row lands one band row higher in the next
                    // column, so consecutive row elements are stride - 1 apart. Example: ku=2,
                    // stride=4, row 3, first column 2 gives offset + 5 + 2*3 = offset + 11, which
                    // matches offset + (3 - 2 + 2) + 2*4.
                    int firstOffset = offset + (row + upperBandwidth) +
                        Math.Max(clippedStart, startColumn) * (stride - 1);
                    int length = 1 + Math.Min(clippedEnd, endColumn)
                        - Math.Max(clippedStart, startColumn);

                    // If the whole range lies inside the band, the row is a plain strided view
                    // over the data.
                    if (length == n && diagonalMode != MatrixDiagonalMode.UnitDiagonal) {
                        // It is just a general vector
                        return new GeneralVector(n, data, firstOffset, stride - 1);
                    }
                    else {
                        UnitElementPosition unitElementPosition =
                            UnitElementPosition.None;
                        // For an upper unit-diagonal matrix the first in-band entry of a row is
                        // the implicit 1, so the view starts one element further along. For a
                        // lower one the last in-band entry is the implicit 1.
                        if (diagonalMode == MatrixDiagonalMode.UnitDiagonal) {
                            if (triangleMode == MatrixTriangleMode.Upper) {
                                if (startColumn <= clippedStart) {
                                    unitElementPosition = UnitElementPosition.First;
                                    firstOffset += stride - 1;
                                }
                            }
                            else {
                                if (clippedEnd <= endColumn) {
                                    unitElementPosition = UnitElementPosition.Last;
                                }
                            }
                        }
                        if (unitElementPosition == UnitElementPosition.None) {
                            // The view returns zeros outside [zerosAtStart, last in-band index],
                            // measured from startColumn.
                            return new BandVector(n, zerosAtStart,
                                Math.Min(clippedEnd, endColumn) - startColumn, data,
                                firstOffset, stride - 1, true);
                        }
                        else {
                            return new UnitBandVector(n, zerosAtStart,
                                Math.Min(clippedEnd, endColumn) - startColumn,
                                unitElementPosition, data, firstOffset,
                                stride - 1, true);
                        }
                    }
                }
                else {
                    return base.GetRow(row, startColumn, endColumn, columnStride);
                }
            }
        }

        /// <summary>
        /// Gets an interval vector which is constant over a specified range of matrix
        /// elements.
        /// </summary>
        /// <param name="column">The column component index of the column vector to be returned.</param>
        /// <param name="startRow">The index of the row component that defines the
        /// beginning of the range.</param>
        /// <param name="endRow">The index of the row component that defines the end of
        /// the range.</param>
        /// <param name="rowStride">The stride from one result element to the next.</param>
        /// <returns>
        /// An interval vector, providing fast and efficient operation for the case
        /// where only a few of the band vector's components are within the band.
        /// </returns>
        public override Vector GetColumn(int column, int startRow, int endRow, int rowStride) {
            if (column < 0 || column >= columnCount) {
                ThrowException.ArgumentOutOfRange("column");
            }
            if (startRow < 0 || startRow >= rowCount) {
                ThrowException.ArgumentOutOfRange("startRow");
            }
            if (endRow < 0 || endRow >= rowCount) {
                ThrowException.ArgumentOutOfRange("endRow");
            }

            // Number of components
            int n;
            if (rowStride == 1) {
                n = 1 + Math.Abs(endRow - startRow);
            }
            else {
                // Restrict the range to something which can be divided by 
                // the row stride
                n = Math.Abs(endRow - startRow) / rowStride;
                // Same range adjustment as GetRow. Example: start 0, end 5, stride 2 gives n = 2,
                // end = 4, n = 3.
                endRow = startRow + n++ * rowStride;
            }

            // If the column starts below the band, return a constant
            // zero vector
            if (startRow > column + lowerBandwidth) {
                return new ConstantVector(n, 0.0);
            }

            // If the column ends above the band, return a constant
            // zero vector
            if (endRow < column - upperBandwidth) {
                return new ConstantVector(n, 0.0);
            }

            // Symmetric and unit-diagonal forms are read element by element. For the unit-diagonal
            // form this keeps the implicit 1 out of the stored data.
            if (structure == MatrixStructure.Symmetric || diagonalMode == MatrixDiagonalMode.UnitDiagonal) {
                return base.GetColumn(column, startRow, endRow, rowStride);
            }
            else {
                if (rowStride == 1) {
                    // Range clipped to bandwidth
                    int clippedStart = Math.Max(0, column - upperBandwidth);
                    int clippedEnd = Math.Min(rowCount - 1, column + lowerBandwidth);

                    int zerosAtstart = Math.Max(0, clippedStart - startRow);

                    // Within one column, consecutive rows are adjacent in data, so the view's
                    // stride is 1. The first in-band row sits at band row (row - column + ku),
                    // where column * (stride - 1) + column * 1 covers column * stride.
                    int firstOffset = offset + (Math.Max(clippedStart, startRow) + upperBandwidth) +
                        column * (stride - 1);
                    int Length = 1 + Math.Min(clippedEnd, endRow)
                        - Math.Max(clippedStart, startRow);

                    if (Length == n) {
                        // It is just a general vector
                        return new GeneralVector(n, data, firstOffset, 1);
                    }
                    else {
                        UnitElementPosition unitElementPosition =
                            UnitElementPosition.None;
                        if (diagonalMode == MatrixDiagonalMode.UnitDiagonal) {
                            if (triangleMode == MatrixTriangleMode.Lower) {
                                if (startRow <= clippedStart) {
                                    unitElementPosition = UnitElementPosition.First;
                                }
                            }
                            else if (clippedEnd <= endRow) {
                                unitElementPosition = UnitElementPosition.Last;
                            }
                        }
                        if (unitElementPosition == UnitElementPosition.None) {
                            return new BandVector(n, zerosAtstart,
                                Math.Min(clippedEnd, endRow) - startRow, data,
                                firstOffset, 1, true);
                        }
                        else {
                            return new UnitBandVector(n, zerosAtstart,
                                Math.Min(clippedEnd, endRow) - startRow,
                                unitElementPosition, data, firstOffset,
                                1, true);
                        }
                    }
                }
                else {
                    return base.GetColumn(column, startRow, endRow, rowStride);
                }
            }
        }

        /// <summary>
        /// Gets the value of a matrix component.
        /// </summary>
        /// <param name="row">Row component index.</param>
        /// <param name="column">Column component index.</param>
        /// <returns>The component of the matrix in the specified row and column.</returns>
        /// <exception cref="System.IndexOutOfRangeException">The row or column index is
        /// out of range.</exception>
        public override double GetValue(int row, int column) {
            // Mirroring keeps row <= column, so the lookup below only touches stored
            // superdiagonals.
            if (structure == MatrixStructure.Symmetric && row > column) {
                // A symmetric matrix stores only the upper triangle,
                // so indexes in the lower triangle are mirrored
                int temp = row;
                row = column;
                column = temp;
            }

            // Turns the row into its band row (row - column + ku). Example: ku=2, (r=1, c=3) maps
            // to band row 0, the top superdiagonal.
            row -= column - upperBandwidth;

            // Return zero if the index refers to a position outside the band.
            if (row < 0 || row >= storedBandwidth) {
                return 0.0;
            }

            // Return one if the diagonal is defined as stored separately as one
            if (diagonalMode == MatrixDiagonalMode.UnitDiagonal && row == upperBandwidth) {
                return 1.0;
            }

            return data[offset + row + column * stride];
        }

        /// <summary>
        /// Sets the value of a matrix component.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <param name="row">Row component index.</param>
        /// <param name="column">Column component index.</param>
        /// <exception cref="ComponentReadOnlyException">The component lies outside the
        /// band or on a unit diagonal.</exception>
        public override void SetValue(double value, int row, int column) {
            if (structure == MatrixStructure.Symmetric && row > column) {
                // A symmetric matrix stores only the upper triangle,
                // so indexes in the lower triangle are mirrored
                int temp = row;
                row = column;
                column = temp;
            }

            // Same band-row mapping as GetValue. Writes outside the band or onto an implicit unit
            // diagonal throw rather than being dropped.
            row -= column - upperBandwidth;

            // Positions outside the band cannot be set.
            if (row < 0 || row >= storedBandwidth) {
                throw new ComponentReadOnlyException();
            }

            // A unit diagonal cannot be set.
            if (diagonalMode == MatrixDiagonalMode.UnitDiagonal && row == upperBandwidth) {
                throw new ComponentReadOnlyException();
            }

            data[offset + row + column * stride] = value;
        }

        /// <summary>
        /// Copies the matrix components to new locations in memory.
        /// </summary>
        /// <remarks>
        /// <para>This method allocates a new data structure at a separate
        /// location in memory, and copies all of the matrix data to these new
        /// locations.</para>
        /// 
        /// <para>This method only has to be called when a matrix has been
        /// created by a method that creates an alias of another matrix,
        /// e.g. a method that creates a transposed view of a matrix.</para>
        /// </remarks>
        public override void CloneData() {
            // Detaches this matrix from any array it shares with another matrix. The clone
            // includes the LU workspace rows.
            data = (double[])data.Clone();
        }

        /// <summary>
        /// When this method is overridden in a derived class, calculates the product of
        /// the matrix and a vector and adds it to a third vector, all of which are scaled by
        /// specified factors.
        /// </summary>
        /// <param name="alpha">A scalar factor by which the product of the coefficient matrix
        /// and the vector is multiplied prior to adding to the other vector.</param>
        /// <param name="vector">The vector that is to postmultiply the matrix.</param>
        /// <param name="trans">If set to Transpose, the vector is scaled by the transpose of 
        /// the matrix; otherwise, the unmodified operand is used.</param>
        /// <param name="beta">A scalar factor by which the other vector to the added is scaled.</param>
        /// <param name="resultVector">The vector to which the result is to be added and into which 
        /// the result is to be stored.</param>
        /// <returns>The result vector containing the solution of the system of equations.</returns>
        public override GeneralVector AddProductToVector(double alpha, Vector vector,
            TransposeOperation trans, double beta, GeneralVector resultVector) {
            ValidateAddProductToVector(vector, trans, resultVector);

            // With alpha zero the product is skipped, and y becomes 0 or beta*y. This also handles
            // a zero beta without reading y.
            if (alpha == 0.0) {
                if (beta == 0.0) {
                    resultVector.SetToZero();
                }
                else {
                    resultVector.Multiply(beta);
                }

                return resultVector;
            }

            // Convert vector to general vector if necessary
            GeneralVector generalVector = vector as GeneralVector;
            if (generalVector == null) {
                generalVector = vector.ToGeneralVector();
            }

            // Number of off-diagonals for the triangular BLAS routine: ku for upper and kl for
            // lower, because the other side is zero.
            int bandwidth = storedBandwidth - 1;
            // General matrices, and non-square triangular ones, use the general band product y =
            // alpha*op(A)*x + beta*y.
            if (structure == MatrixStructure.General ||
                (structure == MatrixStructure.Triangular && rowCount != columnCount)) {
                // Call BLAS
                Kernel.Level2.Dgbmv(trans, rowCount, columnCount, lowerBandwidth, upperBandwidth,
                    alpha, this.data, offset, stride, generalVector.data, generalVector.offset,
                    generalVector.stride, beta, resultVector.data, resultVector.offset, resultVector.stride);
            }
            else if (structure == MatrixStructure.Triangular) {
                // Call BLAS
                if (beta == 0.0) {
                    // The triangular BLAS product overwrites x with A*x. When beta is zero, x is
                    // copied into the result and the product is formed there in place.
                    vector.CopyTo(resultVector);
                    generalVector = resultVector;
                }
                else {
                    resultVector.Multiply(beta);
                }
                // Never overwrite the caller's input vector: a working copy is made when x is
                // still the caller's object.
                if (ReferenceEquals(generalVector, vector)) {
                    generalVector = vector.ToGeneralVector();
                }
                Kernel.Level2.Dtbmv(triangleMode, trans, diagonalMode, rowCount, bandwidth, data, offset,
                    stride, generalVector.data, generalVector.offset, generalVector.stride);
                // With beta nonzero the product was formed in the copy, and alpha times it is
                // added to beta*y. Otherwise the result holds A*x and only needs scaling by alpha.
                if (beta != 0.0) {
                    resultVector.Add(alpha, generalVector);
                }
                else if (alpha != 1.0) {
                    resultVector.Multiply(alpha);
                }
            }
            else if (structure == MatrixStructure.Symmetric) {
                // Call BLAS
                if (ReferenceEquals(generalVector, vector)) {
                    generalVector = vector.ToGeneralVector();
                }
                Kernel.Level2.Dsbmv(triangleMode, rowCount, lowerBandwidth, alpha, data, offset, stride,
                    generalVector.data, generalVector.offset, generalVector.stride, beta,
                    resultVector.data, resultVector.offset, resultVector.stride);
            }
            return resultVector;
        }

        /// <summary>
        /// Gets a copy of the matrix components.
        /// </summary>
        /// <returns>A one-dimensional array containing the components of the
        /// matrix ordered by matrix columns.</returns>
        /// <param name="elementOrder">The order in which the components are to be
        /// returned.</param>
        /// <remarks>The order of components from first to last is given by
        /// A11, A21, ..., Am1, A12, A22, ..., Am2, ..., A1n, A2n, ..., Amn,
        /// where Aij is the component in the i'th row and the j'th column
        /// of the matrix.</remarks>
        public override double[] GetComponents(MatrixElementOrder elementOrder) {
            // The result is dense, rowCount * columnCount, and starts as zeros outside the band.
            double[] components = new double[rowCount * columnCount];

            if (structure == MatrixStructure.Symmetric) {
                // Main diagonal goes to positions 0, rowCount+1, ... of the dense array.
                Kernel.Level1.Dcopy(rowCount, data, upperBandwidth, stride,
                    components, 0, rowCount + 1);
                // Each stored superdiagonal i is written to two dense positions per element, once
                // for each triangle, so the result holds the full symmetric matrix.
                for (int i = 1; i <= upperBandwidth; i++) {
                    Kernel.Level1.Dcopy(rowCount - i, data, offset + upperBandwidth + i * (stride - 1),
                        stride, components, i, rowCount + 1);
                    Kernel.Level1.Dcopy(rowCount - i, data, offset + upperBandwidth + i * (stride - 1),
                        stride, components, i * rowCount, rowCount + 1);
                }
            }
            else {
                if (elementOrder == MatrixElementOrder.ColumnMajor) {
                    // Copy the matrix one band at a time
                    for (int col = 0; col < columnCount; col++) {
                        // firstZeroes counts band rows of column col that fall above row 0.
                        // lastZeroes counts those below the last row. Example: ku=2, kl=1, rows=5,
                        // col 0: first 2, last 0, so 2 elements starting at row 0 are copied.
                        int firstZeroes = Math.Max(upperBandwidth - col, 0);
                        int lastZeroes = Math.Max(col - (rowCount - 1 - lowerBandwidth), 0);
                        Kernel.Level1.Dcopy(storedBandwidth - firstZeroes - lastZeroes, data,
                            offset + firstZeroes + stride * col, 1, components,
                            Math.Max(0, col - upperBandwidth) + col * rowCount, 1);
                    }

                    // A unit diagonal is not read from storage, so ones overwrite whatever was
                    // copied onto the diagonal.
                    if (diagonalMode == MatrixDiagonalMode.UnitDiagonal) {
                        for (int index = 0; index < Math.Min(rowCount, columnCount); index++) {
                            components[index * (rowCount + 1)] = 1.0;
                        }
                    }
                }
                else {
                    // Copy the matrix one band at a time
                    for (int col = 0; col < columnCount; col++) {
                        int firstZeroes = Math.Max(upperBandwidth - col, 0);
                        int lastZeroes = Math.Max(col - (rowCount - 1 - lowerBandwidth), 0);
                        Kernel.Level1.Dcopy(storedBandwidth - firstZeroes - lastZeroes,
                            data, offset + firstZeroes + stride * col, 1, components,
                            Math.Max(0, col - upperBandwidth) * columnCount + col, columnCount);
                    }

                    if (diagonalMode == MatrixDiagonalMode.UnitDiagonal) {
                        for (int index = 0; index < Math.Min(rowCount, columnCount); index++) {
                            // In row-major order the diagonal element (i, i) sits at
                            // i*(columnCount+1).
                            components[index * (columnCount + 1)] = 1.0;
                        }
                    }
                }
            }

            return components;
        }

        /// <summary>
        /// Gets a diagonal of the matrix either above or below the main diagonal.
        /// </summary>
        /// <param name="index">The number of the diagonal, where 0 refers to the
        /// main diagonal, a negative number to a diagonal below the main diagonal and
        /// a positive number to a diagonal above the main diagonal.</param>
        /// <returns>The specified matrix diagonal.</returns>
        public override Vector GetDiagonal(int index) {
            if (index <= -rowCount) {
                ThrowException.ArgumentOutOfRange("index");
            }
            if (index >= columnCount) {
                ThrowException.ArgumentOutOfRange("index");
            }

            // An implicit unit diagonal is returned as a constant vector of ones, not a view of
            // the data.
            if (diagonalMode == MatrixDiagonalMode.UnitDiagonal && index == 0) {
                return new ConstantVector(Math.Min(rowCount, columnCount), 1.0);
            }

            // Sub-diagonals of a symmetric matrix are read from the matching stored superdiagonal.
            if (structure == MatrixStructure.Symmetric) {
                index = Math.Abs(index);
            }

            if (index >= 0) {
                // The length of the vector is the number of rows if the diagonal
                // is long enough, otherwise the length is the length of the diagonal
                int length = Math.Min(rowCount, columnCount - index);

                // Diagonals outside the band are zero vectors of the proper length.
                if (index > upperBandwidth) {
                    return new ConstantVector(length, 0.0);
                }
                else {
                    // Superdiagonal d starts in column d at band row ku - d. Stepping one row and
                    // one column advances by stride. Example: ku=2, stride=4, d=1 starts at offset
                    // + 1 + 4.
                    return new GeneralVector(length, data,
                   offset + upperBandwidth - index + index * stride, stride);
                }
            }
            else {
                // The length of the vector is the number of columns if the diagonal
                // is long enough, otherwise the length is the length of the diagonal
                int length = Math.Min(rowCount + index, columnCount);

                if (-index > lowerBandwidth) {
                    return new ConstantVector(length, 0.0);
                }
                else {
                    // Sub-diagonal -d starts in column 0 at band row ku + d. The returned vector
                    // shares storage with the matrix, so writes go into the band.
                    return new GeneralVector(length, data,
                   offset + upperBandwidth - index, stride);
                }
            }
        }

        /// <summary>
        /// When implemented in a derived class, indicates whether a matrix
        /// element may be changed.
        /// </summary>
        /// <param name="row">The index of the row of the element.</param>
        /// <param name="column">The index of the column of the element.</param>
        /// <returns>True if the value of the element may be changed; otherwise,
        /// false.</returns>
        public override bool IsComponentWritable(int row, int column) {
            if (row < 0 || row >= rowCount) {
                ThrowException.ArgumentOutOfRange("row");
            }

            if (column < 0 || column >= columnCount) {
                ThrowException.ArgumentOutOfRange("column");
            }

            // The diagonal number (column - row) decides writability: it must lie in -kl..ku and
            // must not be an implicit unit diagonal.
            int columnIndex = column - row;
            if (columnIndex > upperBandwidth || -columnIndex > lowerBandwidth) {
                return false;
            }

            if (diagonalMode == MatrixDiagonalMode.UnitDiagonal && columnIndex == 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the matrix to a target matrix.
        /// </summary>
        /// <param name="matrix">The matrix to which the values of this matrix
        /// are to be copied.</param>
        /// <returns>The target matrix.</returns>
        /// <exception cref="System.ArgumentException">The target matrix has fewer rows
        /// or fewer columns than the source matrix.</exception>
        public override Matrix CopyTo(Matrix matrix) {
            if (matrix == null) {
                ThrowException.ArgumentNull("matrix");
            }

            if (rowCount > matrix.rowCount) {
                throw new DimensionMismatchException(DimensionType.Row, "matrix",
                    Resources.GetString("dimensionMismatchNotEnoughRows"));
            }

            if (columnCount > matrix.columnCount) {
                throw new DimensionMismatchException(DimensionType.Column, "matrix",
                    Resources.GetString("dimensionMismatchNotEnoughColumns"));
            }

            // Copy the non-sparse matrix one band at a time
            for (int bandIndex = -lowerBandwidth; bandIndex <= upperBandwidth; bandIndex++) {
                GetDiagonal(bandIndex).CopyTo(matrix.GetDiagonal(bandIndex));
            }

            return matrix;
        }

        /// <summary>
        /// Multiplies all of the matrix components by a value.
        /// </summary>
        /// <param name="factor">The value by which matrix components are multiplied.</param>
        /// <returns>The matrix which was multiplied.</returns>
        public override Matrix Multiply(double factor) {
            if (structure == MatrixStructure.Symmetric) {
                // For efficiency, the symmetric matrix is multiplied only in the stored diagonals
                for (int diagonalIndex = 0; diagonalIndex <= lowerBandwidth; diagonalIndex++) {
                    Kernel.Level1.Dscal(rowCount - diagonalIndex, factor,
                        data, offset + upperBandwidth + diagonalIndex * (stride - 1), stride);
                }

            }
            else {
                // Scaling would change an implicit unit diagonal, which cannot be stored. Only a
                // factor of 1 is allowed.
                if (diagonalMode == MatrixDiagonalMode.UnitDiagonal && factor != 1.0) {
                    throw new ComponentReadOnlyException();
                }

                // Multiply the matrix one band at a time
                for (int col = 0; col < columnCount; col++) {
                    // Scales only the band rows of each column that map to real matrix elements,
                    // using the same clipping as GetComponents.
                    int firstZeroes = Math.Max(upperBandwidth - col, 0);
                    int lastZeroes = Math.Max(col - (rowCount - 1 - lowerBandwidth), 0);
                    Kernel.Level1.Dscal(storedBandwidth - firstZeroes - lastZeroes, factor,
                        data, offset + firstZeroes + stride * col, 1);
                }
            }

            return this;
        }

        /// <summary>
        /// Solves the vactor equation Ax=b, where A is this matrix.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector b.</param>
        /// <param name="overwrite">Determines whether contents of the right-hand side vector
        /// should be preserved or destroyed.</param>
        /// <returns>The solution vector x.</returns>
        public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite) {
            if (rightHandSide == null) {
                ThrowException.ArgumentNull("rightHandSide");
            }

            if (columnCount != rightHandSide.Length) {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide",
                    DimensionType.Column);
            }

            switch (structure) {
                case MatrixStructure.General: {
                        // If this matrix has both an upper and lower set of bands
                        // it must first be decomposed into L and U
                        BandLUDecomposition luDecomp = new BandLUDecomposition(this, false);
                        return luDecomp.Solve(rightHandSide, overwrite);
                    }
                case MatrixStructure.Triangular:
                    // The triangular band solve handles square systems only. A matrix with fewer
                    // rows than columns is rejected.
                    if (rowCount < columnCount) {
                        throw new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"));
                    } else {
                        // A zero diagonal entry makes the triangular matrix singular, and the BLAS
                        // triangular solve does not check for this.
                        if (GetDiagonal().AbsoluteMin() == 0.0) {
                            throw new MatrixSingularException();
                        }

                        GeneralVector resultVector = rightHandSide;
                        // The triangular solve works in place, so the right-hand side is cloned
                        // unless overwriting is allowed.
                        if (!overwrite) {
                            resultVector = (GeneralVector)rightHandSide.Clone();
                        }
                        TransposeOperation trans = TransposeOperation.None;
                        Kernel.Level2.Dtbsv(triangleMode, trans, diagonalMode, columnCount, 
                            storedBandwidth - 1, data, 0, stride, resultVector.data, 
                            resultVector.offset, resultVector.stride);
                        return resultVector;
                    }
                case MatrixStructure.Symmetric:
                    // Try a Cholesky decomposition first, and fall back on
                    // LU decomposition if the matrix is not positive definite
                    BandCholeskyDecomposition cholDecomp = new BandCholeskyDecomposition(this, false);

                    GeneralVector result;

                    try {
                        result = cholDecomp.Solve(rightHandSide, overwrite);
                    } catch (MatrixNotPositiveDefiniteException) {
                        BandLUDecomposition luDecomp = new BandLUDecomposition(
                            ToGeneralBandMatrix(true));
                        return luDecomp.Solve(rightHandSide, overwrite);
                    }

                    return result;
                default:
                    ThrowException.InvalidOperation();
                    return null;
            }
        }

        /// <summary>
        /// Solves a system of matrix equations AX = B, where A is the
        /// value of this matrix and B is a column vector.
        /// </summary>
        /// <param name="rightHandSide">The matrix B in the matrix system that is to be solved.</param>
        /// <param name="overwrite">Determines whether contents of the right-hand side matrix
        /// should be preserved or destroyed.</param>
        /// <returns>The solution matrix X, a new matrix if the overwrite argument
        /// was false; otherwise the return vector is the same as rightHandSide.</returns>
        /// <remarks>If this matrix is not square, it may be non-singular and the
        /// system of matrix equations still has a solution. If the matrix has
        /// more rows than columns, the equations are not consistent, and the
        /// method returns a least-squares solution.</remarks>
        public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite) {
            if (rightHandSide == null) {
                ThrowException.ArgumentNull("rightHandSide");
            }

            if (rowCount != columnCount) {
                throw Matrix.NotSquareException();
            }

            if (rowCount != rightHandSide.rowCount) {
                throw RowMismatchException("rightHandSide");
            }

            int info = 0;

            // Only square systems reach this point, so every branch solves an n-by-n system for
            // all right-hand-side columns.
            switch (structure) {
                case MatrixStructure.General: {
                        BandLUDecomposition luDecomp = new BandLUDecomposition(this, false);
                        return luDecomp.Solve(rightHandSide, overwrite);
                    }
                case MatrixStructure.Triangular:
                    if (GetDiagonal().AbsoluteMin() == 0.0) {
                        throw new MatrixSingularException();
                    }

                    GeneralMatrix resultMatrix = rightHandSide;
                    if (!overwrite) {
                        resultMatrix = rightHandSide.ToGeneralMatrix();
                    }

                    // The LAPACK triangular band solve overwrites B with X. info is not inspected
                    // here, because a zero diagonal was already rejected above.
                    Kernel.Lapack.Dtbtrs(triangleMode, TransposeOperation.None, diagonalMode,
                        rowCount, storedBandwidth - 1, resultMatrix.columnCount, data,
                        0, stride, resultMatrix.data, resultMatrix.offset, resultMatrix.stride,
                        out info);

                    return resultMatrix;
                case MatrixStructure.Symmetric: {
                        // Try a Cholesky decomposition first, and fall back on
                        // LU decomposition if the matrix is not positive definite
                        BandCholeskyDecomposition cholDecomp = new BandCholeskyDecomposition(this, false);

                        GeneralMatrix result;

                        try {
                            result = cholDecomp.Solve(rightHandSide, overwrite);
                        }
                        catch (MatrixNotPositiveDefiniteException) {
                            // The general band copy carries the LU workspace rows that the LU
                            // factorization needs.
                            BandLUDecomposition luDecomp = new BandLUDecomposition(ToGeneralBandMatrix(true));
                            return luDecomp.Solve(rightHandSide, overwrite);
                        }
                        return result;
                    }
                default:
                    ThrowException.InvalidOperation();
                    return null;
            }
        }

        /// <summary>
        /// Solves a system of matrix equations AX = B, where A is the
        /// transpose of the value of this matrix and B is a column vector.
        /// </summary>
        /// <param name="rightHandSide">The matrix B in the matrix system that is to be solved.</param>
        /// <param name="overwrite">Determines whether contents of the right-hand side matrix
        /// should be preserved or destroyed.</param>
        /// <returns>The solution matrix X. It may be a new matrix, or it may be the same
        /// as rightHandSide if the overwrite argument was specified as true; otherwise the return
        /// vector is the same as rightHandSide.</returns>
        /// <remarks>If this matrix is not square, it may be non-singular and the
        /// system of matrix equations still has a solution. If the matrix has
        /// more rows than columns, the equations are not consistent, and the
        /// method returns a least-squares solution.</remarks>
        public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite) {
            if (rightHandSide == null) {
                ThrowException.ArgumentNull("rightHandSide");
            }

            if (rowCount != columnCount) {
                throw Matrix.NotSquareException();
            }

            if (rowCount != rightHandSide.rowCount) {
                throw RowMismatchException("rightHandSide");
            }

            int info = 0;

            switch (structure) {
                case MatrixStructure.General: {
                        // If this matrix has both an upper and lower set of bands
                        // must be decomposed into an L and U (which is necessary
                        // for triangular solve as well)
                        BandLUDecomposition luDecomp = new BandLUDecomposition(this, false);
                        return luDecomp.SolveTranspose(rightHandSide, overwrite);
                    }
                case MatrixStructure.Triangular:
                    if (GetDiagonal().AbsoluteMin() == 0.0) {
                        throw new MatrixSingularException();
                    }

                    GeneralMatrix resultMatrix = rightHandSide;
                    if (!overwrite) {
                        resultMatrix = rightHandSide.ToGeneralMatrix();
                    }

                    // The same band solve with the transpose of A.
                    Kernel.Lapack.Dtbtrs(triangleMode, TransposeOperation.Transpose,
                        diagonalMode, rowCount, storedBandwidth - 1, resultMatrix.columnCount, data, 0,
                        stride, resultMatrix.data, resultMatrix.offset, resultMatrix.stride, out info);

                    return resultMatrix;
                case MatrixStructure.Symmetric: {
                        // Try a Cholesky decomposition first, and fall back on
                        // LU decomposition if the matrix is not positive definite
                        BandCholeskyDecomposition cholDecomp = new BandCholeskyDecomposition(this, false);

                        GeneralMatrix result;

                        try {
                            // A symmetric matrix equals its transpose, so the plain solve gives
                            // the transpose solution.
                            result = cholDecomp.Solve(rightHandSide, overwrite);
                        }
                        catch (MatrixNotPositiveDefiniteException) {
                            BandLUDecomposition luDecomp = new BandLUDecomposition(ToGeneralBandMatrix(true));
                            return luDecomp.Solve(rightHandSide, overwrite);
                        }
                        return result;
                    }
                default:
                    ThrowException.InvalidOperation();
                    return null;
            }
        }

        /// <summary>
        /// Solves the system of linear equations A^T x = y, where A^T is
        /// the transpose of the value of this matrix and y
        /// is a specified right-hand side vector.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector.</param>
        /// <param name="overwrite">Determines whether contents of the right-hand side vector
        /// should be preserved or destroyed.</param>
        /// <returns>The solution vector x. It may be a new vector, or it may be the same
        /// as rightHandSide if the overwrite argument was specified as true.</returns>
        public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite) {
            if (rightHandSide == null) {
                ThrowException.ArgumentNull("rightHandSide");
            }

            if (columnCount != rightHandSide.Length) {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide",
                    DimensionType.Column);
            }

            switch (structure) {
                case MatrixStructure.General: {
                        // If this matrix has both an upper and lower set of bands
                        // it must first be decomposed into L and U
                        BandLUDecomposition luDecomp = new BandLUDecomposition(this, false);
                        return luDecomp.SolveTranspose(rightHandSide, overwrite);
                    }
                case MatrixStructure.Triangular: {
                        // The triangular solve needs rowCount >= columnCount, as in Solve.
                        if (rowCount < columnCount) {
                            throw new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"));
                        }

                            if (GetDiagonal().AbsoluteMin() == 0.0) {
                                throw new MatrixSingularException();
                            }

                            GeneralVector resultVector = rightHandSide;
                            if (!overwrite) {
                                resultVector = (GeneralVector)rightHandSide.Clone();
                            }
                            TransposeOperation trans = TransposeOperation.Transpose;
                            Kernel.Level2.Dtbsv(triangleMode, trans, diagonalMode, columnCount,
                                storedBandwidth - 1, data, 0, stride, resultVector.data,
                                resultVector.offset, resultVector.stride);
                            return resultVector;
                        }
                case MatrixStructure.Symmetric:
                    // Try a Cholesky decomposition first, and fall back on
                    // LU decomposition if the matrix is not positive definite
                    BandCholeskyDecomposition cholDecomp = new BandCholeskyDecomposition(this, false);

                    GeneralVector result;

                    try {
                        // The transpose of a symmetric matrix is itself, so the non-transposed
                        // Cholesky and LU solves are used.
                        result = cholDecomp.Solve(rightHandSide, overwrite);
                    } catch (MatrixNotPositiveDefiniteException) {
                        BandLUDecomposition luDecomp = new BandLUDecomposition(ToGeneralBandMatrix(true));
                        return luDecomp.Solve(rightHandSide, overwrite);
                    }

                    return result;
                default:
                    ThrowException.InvalidOperation();
                    return null;
            }
        }
        /// <summary>
        /// Calculates the determinant of this matrix.
        /// </summary>
        /// <returns>The determinant of this matrix.</returns>
        public override double GetDeterminant() {
            if (rowCount != columnCount) {
                throw Matrix.NotSquareException();
            }
            switch (structure) {
                case MatrixStructure.General:
                    BandLUDecomposition luDecomp = new BandLUDecomposition(this);
                    return luDecomp.GetDeterminant();
                case MatrixStructure.Triangular: {
                        if (diagonalMode == MatrixDiagonalMode.UnitDiagonal) {
                            return 1.0;
                        }
                        else {
                            // A triangular determinant is the product of its main diagonal, at
                            // band row ku of each column, stride apart.
                            double result = data[offset + upperBandwidth];
                            for (int index = 1; index < rowCount; index++) {
                                result *= data[offset + upperBandwidth + index * stride];
                            }
                            return result;
                        }
                    }
                case MatrixStructure.Symmetric:
                    // Try a Cholesky decomposition first, and fall back on
                    // LU decomposition if the matrix is not positive definite
                    BandCholeskyDecomposition cholDecomp = new BandCholeskyDecomposition(this, false);

                    double cholResult;

                    try {
                        cholResult = cholDecomp.GetDeterminant();
                    }
                    catch (MatrixNotPositiveDefiniteException) {
                        luDecomp = new BandLUDecomposition(this);
                        return luDecomp.GetDeterminant();
                    }
                    return cholResult;
                default:
                    ThrowException.InvalidOperation();
                    return Double.NaN;
            }
        }
        /// <summary>
        /// Calculates the inverse of a matrix.
        /// </summary>
        /// <returns>The inverse of this matrix if the inverse exists; otherwise, null.</returns>
        /// <remarks>
        /// GetInverse throws an exception if the matrix is not square.
        /// </remarks>
        public override Matrix GetInverse() {
            if (rowCount != columnCount) {
                throw Matrix.NotSquareException();
            }
            switch (structure) {
                case MatrixStructure.General:
                    BandLUDecomposition luDecomp = new BandLUDecomposition(this);
                    return luDecomp.GetInverse();
                case MatrixStructure.Triangular:
                    return null;
                case MatrixStructure.Symmetric: {
                        // Try a Cholesky decomposition first, and fall back on
                        // LU decomposition if the matrix is not positive definite
                        BandCholeskyDecomposition cholDecomp = new BandCholeskyDecomposition(this, false);

                        Matrix result;

                        try {
                            result = cholDecomp.GetInverse();
                        }
                        catch (MatrixNotPositiveDefiniteException) {
                            // Since a symmetric matrix has no band-limited inverse,
                            // we must use general dense storage
                            luDecomp = new BandLUDecomposition(this);
                            // The LU inverse is dense, so it is wrapped as a dense symmetric
                            // matrix over the same array, using the lower triangle.
                            GeneralMatrix inv = (GeneralMatrix)luDecomp.GetInverse();
                            result = new SymmetricMatrix(inv.rowCount, inv.data,
                                MatrixTriangleMode.Lower);
                        }

                        return result;
                    }
                default:
                    ThrowException.InvalidOperation();
                    return null;
            }
        }

        /// <summary>
        /// Determines whether the matrix is singular.
        /// </summary>
        /// <returns>True is the matrix is singular; otherwise, false.</returns>
        public override bool IsSingular() {
            switch (structure) {
                case MatrixStructure.General:
                    return false;
                case MatrixStructure.Triangular:
                    return false;
                case MatrixStructure.Symmetric: {
                        // Try a Cholesky decomposition first; a matrix that is
                        // not positive definite is reported as not singular
                        BandCholeskyDecomposition cholDecomp = new BandCholeskyDecomposition(this, false);
                        bool cholResult;
                        try {
                            cholResult = cholDecomp.IsSingular();
                        }
                        catch (MatrixNotPositiveDefiniteException) {
                            return false;
                        }
                        return cholResult;
                    }
                default:
                    ThrowException.InvalidOperation();
                    return false;
            }
        }

        /// <summary>
        /// Estimates the condition number of the matrix.
        /// </summary>
        /// <returns>An estimate of the condition number of the matrix.</returns>
        public override double EstimateConditionNumber() {
            switch (structure) {
                case MatrixStructure.General:
                    LUDecomposition luDecomp = new LUDecomposition(this);
                    return luDecomp.EstimateConditionNumber();
                case MatrixStructure.Triangular:
                    return Double.NaN;
                case MatrixStructure.Symmetric: {
                        // Try a Cholesky decomposition first, and fall back on
                        // LU decomposition if the matrix is not positive definite
                        BandCholeskyDecomposition cholDecomp = new BandCholeskyDecomposition(this, false);

                        double result;

                        try {
                            result = cholDecomp.EstimateConditionNumber();
                        }
                        catch (MatrixNotPositiveDefiniteException) {
                            // The fallback goes through a dense copy of the matrix rather than
                            // band storage.
                            luDecomp = new LUDecomposition(ToGeneralMatrix());
                            result = luDecomp.EstimateConditionNumber();
                        }
                        return result;
                    }
                default:
                    ThrowException.InvalidOperation();
                    return Double.NaN;
            }
        }

        #endregion

        #region ISerializable implementation
        /// <summary>
        /// Fills the specified SerializationInfo object with the data needed to serialize the band matrix.
        /// </summary>
        /// <param name="info">The object where the serialization data is to be stored.</param>
        /// <param name="context">The destination of the serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                ThrowException.ArgumentNull("info");
            }
            // The base fields are written first, then the band layout fields that the
            // serialization constructor reads back by the same names.
            base.GetObjectData(info, context);
            info.AddValue("uplo", (int)triangleMode);
            info.AddValue("diag", (int)diagonalMode);
            // The whole array is saved, including LU workspace rows, together with offset, so the
            // layout can be rebuilt.
            info.AddValue("data", data, data.GetType());
            info.AddValue("offset", offset);
            info.AddValue("kl", lowerBandwidth);
            info.AddValue("ku", upperBandwidth);
            info.AddValue("structure", (int)structure);
        }
        #endregion

        /// <summary>
        /// Debugger view showing the rows, columns, bandwidths and shape flags instead of the raw
        /// band array.
        /// </summary>
        private class BandMatrixProxy {
            private BandMatrix matrix;
            public BandMatrixProxy(BandMatrix matrix) {
                this.matrix = matrix;
            }

            public RowCollection Rows {
                get { return matrix.Rows; }
            }

            public ColumnCollection Columns {
                get { return matrix.Columns; }
            }

            public int LowerBandwidth {
                get { return matrix.LowerBandwidth; }
            }

            public int UpperBandwidth {
                get { return matrix.UpperBandwidth; }
            }

            public bool IsSymmetric {
                get { return matrix.IsSymmetric; }
            }

            public bool IsUnitDiagonal {
                get { return matrix.IsUnitDiagonal; }
            }
            public bool IsUpperTriangular {
                get { return matrix.IsUpperTriangular; }
            }

            public bool IsLowerTriangular {
                get { return matrix.IsLowerTriangular; }
            }
        }
    }
}
