using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.SpecialFunctions;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// A two-dimensional, arbitrary-sized, sparse matrix of banded structure.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof(BandMatrixDebugView))]
    [DebuggerDisplay("{GetType().Name}, rows={this.rowCount}, columns={this.columnCount} ")]
    public sealed class BandMatrix : Matrix, IDoubleStorage, ISerializable
    {
        private BandStorage<double> storage;

        private int lowerBandwidth;
        private int upperBandwidth;
        internal MatrixTriangle triangleMode;
        internal MatrixDiagonal diagonalMode;
        internal MatrixStructure structure;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BandMatrix"/> class with the specified dimensions and bandwidths.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="lowerBandwidth">The number of non-zero bands below the main diagonal.</param>
        /// <param name="upperBandwidth">The number of non-zero bands above the main diagonal.</param>
        [Obsolete("Use the corresponding Matrix.CreateBanded() method instead.")]
        public BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth)
            : this(rowCount, columnCount, lowerBandwidth, upperBandwidth, false)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BandMatrix"/> class with the specified dimensions and bandwidths.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="lowerBandwidth">The number of non-zero bands below the main diagonal.</param>
        /// <param name="upperBandwidth">The number of non-zero bands above the main diagonal.</param>
        /// <param name="allocateForLUDecomposition">Indicates whether extra storage space should be allocated 
        /// for the <strong>LU</strong> decomposition of the matrix.</param>
        [Obsolete("Use the corresponding Matrix.CreateBanded() method instead.")]
        public BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, bool allocateForLUDecomposition)
            : base(rowCount, columnCount)
        {
            // The bandwidths are clamped so that they never exceed the number of diagonals that
            // fit. Example: rowCount 3 with lowerBandwidth 10 is stored as 2.
            this.lowerBandwidth = (int)Math.Min(rowCount - 1, lowerBandwidth);
            this.upperBandwidth = (int)Math.Min(columnCount - 1, upperBandwidth);
            // Storage is sized with the unclamped bandwidth arguments, while the fields hold the
            // clamped values.
            this.storage = new BandStorage<double>(columnCount, lowerBandwidth, upperBandwidth, allocateForLUDecomposition);

            DefineStructureFromTriangles();
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="BandMatrix"/> class with the specified dimensions and characteristics.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="triangleMode">One of the <see cref="MatrixTriangle" /> values indicating whether 
        /// the matrix is lower or upper triangular.</param>
        /// <param name="diagonalMode">One of the <see cref="MatrixDiagonal" /> values indicating whether the 
        /// main diagonal of the matrix has unit diagonal elements.</param>
        /// <param name="bandwidth">The number of non-zero bands above (if upper triangular) or below (if lower triangular) the main 
        /// diagonal.</param>
        [Obsolete("Use the corresponding Matrix.CreateUpper/LowerBanded() method instead.")]
        public BandMatrix(MatrixTriangle triangleMode,
            int rowCount, int columnCount, int bandwidth,
            MatrixDiagonal diagonalMode)
            : base(rowCount, columnCount)
        {
            if (triangleMode == MatrixTriangle.Upper)
            {
                this.lowerBandwidth = 0;
                this.upperBandwidth = (int)Math.Min(columnCount - 1, bandwidth);
            }
            else if (triangleMode == MatrixTriangle.Lower)
            {
                this.lowerBandwidth = (int)Math.Min(rowCount - 1, bandwidth);
                this.upperBandwidth = 0;
            }
            else
                throw new ArgumentOutOfRangeException("triangleMode");

            this.storage = new BandStorage<double>(columnCount, 
                lowerBandwidth, upperBandwidth, false);
            this.triangleMode = triangleMode;
            this.diagonalMode = diagonalMode;

            this.structure = triangleMode == MatrixTriangle.Upper ?
                MatrixStructure.UpperTriangular : MatrixStructure.LowerTriangular;
        }


        internal BandMatrix(MatrixTriangle triangleMode,
            int rowCount, int columnCount, int bandwidth,
            MatrixDiagonal diagonalMode, Array2D<double> storage)
            : base(rowCount, columnCount)
        {
            this.triangleMode = triangleMode;
            this.diagonalMode = diagonalMode;
            if (triangleMode == MatrixTriangle.Upper)
            {
                this.structure = MatrixStructure.UpperTriangular;
                this.upperBandwidth = bandwidth;
                this.storage = new BandStorage<double>(bandwidth,
                    storage);
            }
            else
            {
                this.structure = MatrixStructure.LowerTriangular;
                this.lowerBandwidth = bandwidth;
                this.storage = new BandStorage<double>(0,
                    storage);
            }

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BandMatrix"/> class with the specified dimensions and characteristics.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="triangleMode">One of the <see cref="MatrixTriangle" /> values indicating whether 
        /// the matrix is lower or upper triangular.</param>
        /// <param name="diagonalMode">One of the <see cref="MatrixDiagonal" /> values indicating whether the 
        /// main diagonal of the matrix has unit diagonal elements.</param>
        /// <param name="bandwidth">The number of non-zero bands above (if upper triangular) or below (if lower triangular) the main 
        /// diagonal.</param>
        [Obsolete("Use the corresponding Matrix.CreateUpper/LowerBanded() method instead.")]
        public BandMatrix(MatrixTriangle triangleMode,
            int rowCount, int bandwidth,
            MatrixDiagonal diagonalMode)
            : this(triangleMode, rowCount, rowCount, bandwidth, diagonalMode)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BandMatrix"/> class to be symmetric with the specified dimension and bandwidth.
        /// </summary>
        /// <param name="rowCount">The number of rows and columns.</param>
        /// <param name="bandwidth">The bandwidth, not counting the main diagonal.</param>
        [Obsolete("Use the corresponding Matrix.CreateSymmetricBanded() method instead.")]
        public BandMatrix(int rowCount, int bandwidth)
            : base(rowCount, rowCount)
        {
            // A symmetric matrix stores only the diagonal and the upper band, with a lower
            // bandwidth of zero in storage. The logical lowerBandwidth still mirrors the upper
            // one.
            lowerBandwidth = upperBandwidth = (int)Math.Min(rowCount - 1, bandwidth);
            this.storage = new BandStorage<double>(this.columnCount, upperBandwidth, 0, false);

            // A symmetric matrix is marked Upper because the upper triangle is the half that is
            // stored and read.
            triangleMode = MatrixTriangle.Upper;
            diagonalMode = MatrixDiagonal.NonUnitDiagonal;
            this.structure = MatrixStructure.Symmetric;
        }

        internal BandMatrix(int rowCount, int columnCount,
            int lowerBandwidth, int upperBandwidth,
            double[] values, int offset, int leadingDimension)
            : base(rowCount, columnCount)
        {
            this.lowerBandwidth = (int)Math.Min(rowCount - 1, lowerBandwidth);
            this.upperBandwidth = (int)Math.Min(columnCount - 1, upperBandwidth);
            this.storage = new BandStorage<double>(this.upperBandwidth, 
                values, offset, leadingDimension);

            DefineStructureFromTriangles();
        }


        internal BandMatrix(int rowCount, int columnCount,
            int lowerBandwidth, int upperBandwidth,
            Array2D<double> storage)
            : base(rowCount, columnCount)
        {
            this.lowerBandwidth = (int)Math.Min(rowCount - 1,
                lowerBandwidth);
            this.upperBandwidth = (int)Math.Min(columnCount - 1,
                upperBandwidth);
            this.storage = new BandStorage<double>(upperBandwidth, storage);

            this.DefineStructureFromTriangles();   

        }

        #endregion // Constructors

        #region Serialization

        private BandMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.triangleMode = (MatrixTriangle)info.GetInt32("uplo");
            this.diagonalMode = (MatrixDiagonal)info.GetInt32("diag");
            int kl = info.GetInt32("kl");
            int ku = info.GetInt32("ku");
            this.lowerBandwidth = kl;
            this.upperBandwidth = ku;
            this.structure = (MatrixStructure)info.GetInt32("structure");
            int offset = info.GetInt32("offset");

            // The leading dimension is rebuilt from the bandwidths, because it is not written in
            // GetObjectData. A symmetric matrix stores ku+1 rows and a general matrix stores
            // ku+kl+1 rows.
            int ld;
            if (this.structure == MatrixStructure.Symmetric)
                ld = ku + 1;
            else
                ld = ku + kl + 1;

            double[] values = (double[])info.GetValue("values", typeof(double[]));

            this.storage = new BandStorage<double>(ku, values, offset, ld);
        }

        #endregion // Serialization

        #region Class methods

        /// <summary>
        /// Derives the triangle mode and structure from the bandwidths. When both bandwidths are
        /// zero, the matrix is treated as upper triangular.
        /// </summary>
        void DefineStructureFromTriangles()
        {
            if (this.LowerBandwidth == 0)
            {
                triangleMode = MatrixTriangle.Upper;
                structure = MatrixStructure.UpperTriangular;
            }
            else if (this.UpperBandwidth == 0)
            {
                triangleMode = MatrixTriangle.Lower;
                structure = MatrixStructure.LowerTriangular;
            }
            else
            {
                triangleMode = MatrixTriangle.Both;
                structure = MatrixStructure.General;
            }
            diagonalMode = MatrixDiagonal.NonUnitDiagonal;
        }


        /// <summary>
        /// The first row stored for a column is upperBandwidth above the diagonal, clamped at zero.
        /// Example: upperBandwidth 2, column 1 gives row 0 and column 5 gives row 3.
        /// </summary>
        int StorageStart(int column)
        {
            return Math.Max(0, column - upperBandwidth);
        }


        /// <summary>
        /// This is exclusive: one past the last row stored for the column, clamped to RowCount.
        /// Example: lowerBandwidth 1, RowCount 4, column 3 gives 4.
        /// </summary>
        int StorageEnd(int column)
        {
            return Math.Min(column + 1 + lowerBandwidth, RowCount);
        }

        int StorageLength(int index)
        {
            return StorageEnd(index) - StorageStart(index);
        }

        #endregion // Class methods

        #region Factory methods

        /// <summary>
        /// Creates a new <see cref="BandMatrix"/> that contains the uppermost 
        /// and lowermost triangular part of an existing matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="lowerBandwidth">Bandwidth below the main diagonal.</param>
        /// <param name="upperBandwidth">Bandwidth above the main diagonal.</param>
        /// <remarks>
        /// <para>The resulting <see cref="BandMatrix"/> object has the specified 
        /// dimensions and contains the elements of the given matrix.
        /// If the requested dimensions are larger than the input matrix, 
        /// the extra elements in the result are set to zero.
        /// If the requested dimensions are smaller than the input matrix, 
        /// the rows and columns exceeding the requested dimensions will not be included in the result.</para>
        /// </remarks>
        public static BandMatrix Extract(Matrix matrix,
            int lowerBandwidth, int upperBandwidth)
        {
            return Extract(matrix, lowerBandwidth, upperBandwidth, Intent.Writable);
        }

        /// <summary>
        /// Creates a new <see cref="BandMatrix"/> that contains the uppermost 
        /// and lowermost triangular part of an existing matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="lowerBandwidth">Bandwidth below the main diagonal.</param>
        /// <param name="upperBandwidth">Bandwidth above the main diagonal.</param>
        /// <param name="intent">Indicates whether writes to the result should be reflected 
        /// in the underlying matrix. If it is <see cref="Intent.Copy" />, the copy will have its 
        /// own storage space. Otherwise writes to the result may be reflected 
        /// in the underlying matrix, if that matrix is a 
        /// <see cref="DenseMatrix" />.</param>
        /// <remarks>
        /// <para>The resulting <see cref="BandMatrix"/> object has the specified 
        /// dimensions and contains the elements of the given matrix.
        /// If the requested dimensions are larger than the input matrix, 
        /// the extra elements in the result are set to zero.
        /// If the requested dimensions are smaller than the input matrix, 
        /// the rows and columns exceeding the requested dimensions will not be included in the result.</para>
        /// </remarks>
        public static BandMatrix Extract(Matrix matrix,
            int lowerBandwidth, int upperBandwidth, Intent intent)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            if (lowerBandwidth < 0) throw new ArgumentOutOfRangeException("lowerBandwidth");
            if (upperBandwidth < 0) throw new ArgumentOutOfRangeException("upperBandwidth");

            var denseMatrix = matrix as DenseMatrix;
            // With a non-copy intent, a dense source shares its storage with the result, so writes
            // to the result reach the source.
            if (!object.ReferenceEquals(denseMatrix, null) 
                && intent != Intent.Copy)
            {
                return new BandMatrix(
                    matrix.RowCount, matrix.ColumnCount, lowerBandwidth, upperBandwidth,
                    denseMatrix.Storage);
            }
                        
            var result = Matrix.CreateBanded(
                matrix.RowCount, matrix.ColumnCount,
                lowerBandwidth, upperBandwidth
                );

            // Only diagonals inside the requested band are copied, and every element outside it is
            // left at zero in the result.
            for (int i = 0; i <= upperBandwidth; i++)
                matrix.GetDiagonal(i).CopyTo(result.GetDiagonal(i));
            for (int i = 1; i <= lowerBandwidth; i++)
                matrix.GetDiagonal(-i).CopyTo(result.GetDiagonal(-i));

            return result;
        }

        /// <summary>
        /// Creates a new <see cref="BandMatrix"/> that contains the uppermost 
        /// or lowermost triangular part of an existing <see cref="Matrix"/>.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="triangleMode">One of the <see cref="MatrixTriangle" /> values indicating whether parts of 
        /// matrix below the main diagonal (<see cref="MatrixTriangle.Lower" />) or above the main diagonal 
        /// (<see cref="MatrixTriangle.Upper" />) will be used.</param>
        /// <param name="bandwidth">The bandwidth of the result, above (if Upper) or 
        /// below (if Lower) the main diagonal.</param>
        /// <param name="unitDiagonal">If set to <see cref="MatrixDiagonal.UnitDiagonal" />,
        /// the main diagonal is set to one, overriding the values of <paramref name="matrix" />.</param>
        /// <remarks>
        /// <para>The resulting <see cref="BandMatrix"/> object contains the elements of the given matrix and has the same dimensions. If the input matrix is not square, the result will have the number 
        /// of rows of the lowermost non-zero column (or the number of columns if that is 
        /// smaller), for extraction of the upper triangular part, 
        /// and the number of columns of the uppermost non-zero row (or the number of rows if that is 
        /// smaller), for extraction of the lower triangular part.
        /// </para>
        /// </remarks>


        public static BandMatrix Extract(
            TriangularMatrix matrix,
            MatrixTriangle triangleMode, int bandwidth,
            MatrixDiagonal unitDiagonal)
        {
            return Extract(matrix, triangleMode, bandwidth, unitDiagonal, Intent.Writable);
        }


        /// <summary>
        /// Creates a new <see cref="BandMatrix"/> that contains the uppermost 
        /// or lowermost triangular part of an existing <see cref="Matrix"/>.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="triangleMode">One of the <see cref="MatrixTriangle" /> values indicating whether parts of 
        /// matrix below the main diagonal (<see cref="MatrixTriangle.Lower" />) or above the main diagonal 
        /// (<see cref="MatrixTriangle.Upper" />) will be used.</param>
        /// <param name="bandwidth">The bandwidth of the result, above (if Upper) or 
        /// below (if Lower) the main diagonal.</param>
        /// <param name="unitDiagonal">If set to <see cref="MatrixDiagonal.UnitDiagonal" />,
        /// the main diagonal is set to one, overriding the values of <paramref name="matrix" />.</param>
        /// <param name="intent">Indicates whether writes to the result should be reflected 
        /// in the underlying matrix. If it is <see cref="Intent.Copy" />, the copy will have its 
        /// own storage space. Otherwise writes to the result may be reflected 
        /// in the underlying matrix, if that matrix is a <see cref="TriangularMatrix"/> 
        /// 
        /// 
        /// and has the same <see cref="Matrix.TriangleMode"/>.</param>
        /// <remarks>
        /// <para>The resulting <see cref="BandMatrix"/> object contains the elements of the given matrix and has the same dimensions. If the input matrix is not square, the result will have the number 
        /// of rows of the lowermost non-zero column (or the number of columns if that is 
        /// smaller), for extraction of the upper triangular part, 
        /// and the number of columns of the uppermost non-zero row (or the number of rows if that is 
        /// smaller), for extraction of the lower triangular part.
        /// </para>
        /// <para><paramref name="intent"/> has no effect when <paramref name="matrix"/> is not an instance 
        /// of <see cref="TriangularMatrix"/>.</para>
        /// </remarks>
        public static BandMatrix Extract(
            Matrix matrix,
            MatrixTriangle triangleMode, int bandwidth,
            MatrixDiagonal unitDiagonal, Intent intent)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            if (bandwidth < 0) throw new ArgumentOutOfRangeException("bandwidth");

            var triangularMatrix = matrix as TriangularMatrix;
            if (!object.ReferenceEquals(triangularMatrix, null) && intent != Intent.Copy &&
                triangularMatrix.TriangleMode == triangleMode)
            {
                return new BandMatrix(
                    matrix.RowCount, matrix.ColumnCount, bandwidth, bandwidth,
                    triangularMatrix.Storage);
            }

            BandMatrix result;
            if (triangleMode == MatrixTriangle.Upper)
            {
                result = Matrix.CreateUpperBanded(matrix.RowCount, matrix.ColumnCount,
                    bandwidth, unitDiagonal);
            }
            else
            {
                result = Matrix.CreateLowerBanded(
                    matrix.RowCount, matrix.ColumnCount,
                    bandwidth, unitDiagonal);
            }

            // With a unit diagonal, the source's main diagonal is skipped. Every other source
            // diagonal i is written to the same diagonal i of the result.
            int firstDiagonal = unitDiagonal == MatrixDiagonal.UnitDiagonal ? 1 : 0;

            if (triangleMode == MatrixTriangle.Lower)
            {

                // Copy diagonals from matrix
                for (int i = firstDiagonal; i <= bandwidth; i++)
                    matrix.GetDiagonal(-i).CopyTo(result.GetDiagonal(-i));
            }
            else
            {
                for (int i = firstDiagonal; i <= bandwidth; i++)
                    matrix.GetDiagonal(i).CopyTo(result.GetDiagonal(i));
            }

            return result;
        }

        /// <summary>
        /// Creates a new <see cref="BandMatrix"/> that contains only the uppermost 
        /// or lowermost part of a symmetric matrix, as defined by its bandwidth.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="bandwidth">The total bandwidth below and above the main diagonal.</param>
        /// <param name="triangleMode">One of the <see cref="MatrixTriangle" /> values indicating whether 
        /// the elements below or above the main diagonal are used.</param>
        /// <remarks>
        /// <para>Note that the sequence of bands forming scanning from one local diagonal 
        /// also the main diagonal. See <see cref="BandMatrix"/>
        /// for details on the structure of the matrix.</para>
        /// <para>The resulting <see cref="BandMatrix"/> object contains the elements of the given matrix and has the same dimensions. If the input matrix is not square, the result will have the number 
        /// of rows of the lowermost non-zero column (or the number of columns if that is 
        /// smaller), for extraction of the upper triangular part, 
        /// and the number of columns of the uppermost non-zero row (or the number of rows if that is 
        /// smaller), for extraction of the lower triangular part.
        /// </para>
        /// </remarks>
        public static BandMatrix ExtractSymmetric(Matrix matrix,
            int bandwidth, MatrixTriangle triangleMode)
        {
            return ExtractSymmetric(matrix, bandwidth, triangleMode, Intent.Writable);
        }


        /// <summary>
        /// Creates a new <see cref="BandMatrix"/> that contains only the uppermost 
        /// or lowermost part of a symmetric matrix, as defined by its bandwidth.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="bandwidth">The total bandwidth below and above the main diagonal.</param>
        /// <param name="triangleMode">One of the <see cref="MatrixTriangle" /> values indicating whether 
        /// the elements below or above the main diagonal are used.</param>
        /// <param name="intent">Indicates whether writes to the result will be reflected in the source matrix.</param>
        /// <remarks>
        /// <para>Note that the sequence of bands forming scanning from one local diagonal 
        /// also the main diagonal. See <see cref="BandMatrix"/>
        /// for details on the structure of the matrix.</para>
        /// <para>The resulting <see cref="BandMatrix"/> object contains the elements of the given matrix and has the same dimensions. If the input matrix is not square, the result will have the number 
        /// of rows of the lowermost non-zero column (or the number of columns if that is 
        /// smaller), for extraction of the upper triangular part, 
        /// and the number of columns of the uppermost non-zero row (or the number of rows if that is 
        /// smaller), for extraction of the lower triangular part.
        /// </para>
        /// <para><paramref name="intent"/> indicates whether the resulting matrix will be connected with 
        /// the <paramref name="matrix"/>.
        /// If it is not <see cref="Intent.Copy" />, writes to the result will be reflected in the original matrix 
        /// if <paramref name="matrix"/> is a <see cref="TriangularMatrix" />; 
        /// otherwise, a new copy of the original is returned.</para>
        /// </remarks>

        public static BandMatrix ExtractSymmetric(Matrix matrix,
            int bandwidth, MatrixTriangle triangleMode, Intent intent)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            if (bandwidth < 0) throw new ArgumentOutOfRangeException("bandwidth");

            var triangularMatrix = matrix as TriangularMatrix;
            if (!object.ReferenceEquals(triangularMatrix, null) &&
                intent != Intent.Copy)
            {
                return new BandMatrix(
                    matrix.RowCount, matrix.ColumnCount, bandwidth, bandwidth,
                    triangularMatrix.Storage);
            }

            var result = Matrix.CreateSymmetricBanded(matrix.RowCount, bandwidth);

            if (triangleMode == MatrixTriangle.Lower)
            {
                for (int i = 0; i <= bandwidth; i++)
                {
                    Vector resultDiagonal = result.GetDiagonal(i);
                    // The copy length is one less than the result diagonal's length.
                    Vector matrixDiagonal = matrix.GetDiagonal(-i).GetSubvector(0, resultDiagonal.Length - 1);
                    matrixDiagonal.CopyTo(resultDiagonal);
                }
            }
            else
            {
                for (int i = 0; i <= bandwidth; i++)
                {
                    Vector resultDiagonal = result.GetDiagonal(i);
                    Vector matrixDiagonal = matrix.GetDiagonal(i).GetSubvector(0, resultDiagonal.Length - 1);
                    matrixDiagonal.CopyTo(resultDiagonal);
                }
            }

            return result;
        }

        #endregion // Factory methods

        #region Properties

        private int Bandwidth
        {
            get
            {
                return Math.Max(lowerBandwidth, upperBandwidth);
            }
        }

        /// <summary>
        /// Gets the upper bandwidth.
        /// </summary>
        public int UpperBandwidth
        {
            get { return upperBandwidth; }
        }


        /// <summary>
        /// Gets the lower bandwidth.
        /// </summary>
        public int LowerBandwidth
        {
            get { return lowerBandwidth; }
        }

        /// <summary>
        /// Gets the total bandwidth, including the main diagonal.
        /// </summary>
        public int TotalBandwidth
        {
            get { return this.LowerBandwidth + 1 + this.UpperBandwidth; }
        }


        #endregion // Properties

        #region Matrix Members


        #region Structure properties

        /// <summary>
        /// Determines whether this matrix is structurally symmetrical.
        /// </summary>
        /// <value><see langword="true" />, if the matrix is stored as symmetric or its bands
        /// above and below the main diagonal match; otherwise, <see langword="false" />.</value>
        public override bool IsSymmetrical
        {
            get 
            {
                // The stored symmetric form answers at once. Otherwise the bandwidths must match
                // and the matrix must be square before the elements are compared.
                if (this.structure == MatrixStructure.Symmetric)
                    return true;

                if (lowerBandwidth != upperBandwidth)
                    return false;

                if (rowCount != columnCount) // not square
                    return false;

                return SlowIsSymmetrical;
            }
        }

        bool SlowIsSymmetrical
        {
            get
            {
                // Check that the bandwidth above the main 
                // diagonal is the same as the bandwidth below

                for (int i = 1; i <= this.LowerBandwidth; i++)
                {
                    // Get the i-th diagonal above the main diagonal
                    int len = rowCount - i;

                    // iterate over all elements on this diagonal
                    for (int j = 0; j < len; j++)
                        if (GetValue(j, j + i) != GetValue(j + i, j))
                            return false;
                }
                return true;

            }
        }

        /// <summary>
        /// Determines whether this matrix is structured as a matrix with a sparse storage scheme.
        /// </summary>
        /// <value>Always <see langword="true" />; <see cref="BandMatrix" /> always has a sparse storage.</value>
        public override bool IsSparse
        {
            get { return true; }
        }


        /// <summary>
        /// Determines whether this matrix has a unit diagonal.
        /// </summary>
        public override bool IsUnitDiagonal
        {
            get { return diagonalMode == MatrixDiagonal.UnitDiagonal; }
        }

        /// <summary>
        /// Determines whether this matrix is structured as an upper triangular matrix.
        /// </summary>
        /// <value><see langword="true" />, if the lower bandwidth is zero; <see langword="false" />,
        /// if the matrix has explicit elements in the lower triangle.</value>
        public override bool IsUpperTriangular
        {
            get 
            {
                // Check for trivial case
                if (this.LowerBandwidth == 0)
                    return true;

                // Loop through the storage space and examine whether there 
                // are any values in positions corresponding to the 
                // lower triangle

                for (int j = 0; j < columnCount; j++)
                    for (int i = j + 1; i < StorageEnd(j); i++)
                        if (GetValue(i, j) != 0.0)
                            return false;

                return true;

            }
        }

        /// <summary>
        /// Determines whether this matrix is structured as a lower triangular matrix.
        /// </summary>
        /// <value><see langword="true" />, if the upper bandwidth is zero; <see langword="false" />,
        /// if the matrix has explicit elements in the upper triangle.</value>
        public override bool IsLowerTriangular
        {
            get 
            {
                // Check for trivial case
                if (this.upperBandwidth == 0)
                    return true;

                // Loop through the storage space and examine whether there 
                // are any values in positions corresponding to the 
                // upper triangle

                for (int j = 0; j < columnCount; j++)
                    for (int i = StorageStart(j); i < j; i++)
                        if (GetValue(i, j) != 0.0)
                            return false;

                return true;
            }
        }

        #endregion  // Structure properties


        #region Conversion methods



        /// <summary>
        /// Creates a <see cref="BandMatrix"/> representation of this matrix.
        /// </summary>
        /// <returns>A newly allocated <see cref="BandMatrix"/> object of the same dimensions and bandwidth as
        /// this matrix.</returns>
        public BandMatrix ToGeneralBandMatrix()
        {
            return ToGeneralBandMatrix(false);
        }


        /// <summary>
        /// Creates a <see cref="BandMatrix"/> representation of this matrix.
        /// </summary>
        /// <param name="allocateForLUDecomposition">Indicates whether extra storage space should be allocated 
        /// for the <strong>LU</strong> decomposition of the matrix.</param>
        /// <returns>A newly allocated <see cref="BandMatrix"/> object of the same dimensions and bandwidth as
        /// this matrix.</returns>
        public BandMatrix ToGeneralBandMatrix(bool allocateForLUDecomposition)
        {
            var result = new BandMatrix(this.rowCount,
                this.columnCount, lowerBandwidth, upperBandwidth,
                allocateForLUDecomposition);

            Array2D<double> thisStorage = this.storage.Storage;
            Array2D<double> resultStorage = result.storage.Storage;

            Extreme.Mathematics.Implementation.LinearAlgebraOperations<double, DoubleComplex> opsDouble
                = CoreImplementations.LinearAlgebra;


            // Each storage row i holds diagonal upperBandwidth - i. Upper diagonals start at
            // column band, so the copy length is limited by both the row count and the columns
            // that remain.
            for (int i = 0; i < this.TotalBandwidth; i++)
            {
                int band = upperBandwidth - i;
                int len;
                if (band > 0)
                {
                    len = Math.Min(rowCount, columnCount - band);
                    opsDouble.Copy(len,
                        thisStorage.RowFrom(i, band),
                        resultStorage.RowFrom(i, band));
                }
                else
                {
                    len = Math.Min(rowCount + band, columnCount);
                    opsDouble.Copy(len,
                        thisStorage.Row(i),
                        resultStorage.Row(i));
                }
            }

            // A symmetric source stores only the upper half. Each upper diagonal is copied into
            // the mirrored lower rows so that the general copy is complete.
            if (this.structure == MatrixStructure.Symmetric)
            {
                for (int i = 1; i <= this.LowerBandwidth; i++)
                {
                    Extreme.Collections.ArraySlice<double> source = 
                        thisStorage.RowFrom(this.LowerBandwidth - i, i);
                    Extreme.Collections.ArraySlice<double> destination = 
                        resultStorage.Row(upperBandwidth + i);
                    opsDouble.Copy(this.columnCount - i, source, destination);
                }
            }

            return result;
        }


        #endregion // Conversion methods


        #region Indexers

        Vector CreateUpperVector(int n, int row, int startColumn, int endColumn, Intent intent)
        {
            // returns vector from row
            int s = Math.Max(0, row - LowerBandwidth);
            int e = Math.Min(columnCount - 1, row + UpperBandwidth);

            // The requested column range does not overlap the stored part of the row, so every
            // element is zero.
            if (endColumn < s|| startColumn > e)
                return new ConstantVector(n, 0.0);

            // Example:
            // startColumn = 2, endColumn = 6, s = 3, e = 5, row=4
            // Then, start = 1, end = -1
            // Here, start represents the number of zero elements
            // on the left side of the resulting (actual) vector,
            // while end is the number of additional zero elements
            // on the right side.

            int start = s - startColumn;
            int end = endColumn - e;

            if (start > 0)
            {
                Extreme.Collections.ArraySlice<double> array = storage.GetRow(row, s);

                // Negative padding on the right means the range ends inside the band. It is
                // clamped to zero so the BandVector's last index stays within n.
                end = Math.Max(end, 0);

                return new BandVector(n, start, n - end - 1,
                    array.Values, array.Offset, array.Stride, true);
            }
            else
            {
                // We need to use an offset 
                Extreme.Collections.ArraySlice<double> array = storage.GetRow(row, startColumn);

                if(end > 0)
                {
                    return new BandVector(n, 0, n - end - 1,
                        array.Values, array.Offset, array.Stride, true);
                }
                return Vector.Create(n, array);
            }

            
        }



        Vector CreateLowerVector(int n, int row, int startColumn, int endColumn, Intent intent)
        {
            // returns vector from row
            int s = StorageStart(row);
            int e = StorageEnd(row) - 1;

            if (endColumn < s || startColumn > e)
                return new ConstantVector(n, 0.0);

            // Example:
            // startColumn = 2, endColumn = 6, s = 3, e = 5, row=4
            // Then, start = 1, end = -1
            // Here, start represents the number of zero elements
            // on the left side of the resulting (actual) vector,
            // while end is the number of additional zero elements
            // on the right side.

            int start = s - startColumn;
            int end = endColumn - e;

            // The clamp is applied before both branches here, unlike in CreateUpperVector.
            end = Math.Max(end, 0);

            if (start > 0)
            {
                Extreme.Collections.ArraySlice<double> array = storage.GetColumn(s, row);



                return new BandVector(n, start, n - end - 1,
                    array.Values, array.Offset, array.Stride, true);
            }
            else
            {
                // We need to use an offset 
                Extreme.Collections.ArraySlice<double> array = storage.GetColumn(startColumn, row);
                if(end > 0)
                {
                    return new BandVector(n, 0, n - end - 1,
                        array.Values, array.Offset, array.Stride, true);
                }
                return Vector.Create(n, array);
            }
        }


        /// <summary>
        /// Returns elements in a row, as specified by range.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="startColumn">Index of the first column to include.</param>
        /// <param name="endColumn">Index of the last column to include.</param>
        /// <param name="columnStride">The number of rows to step for each index.</param>
        /// <param name="intent">
        /// <para>Indicates whether the returned object is to be connected to the original matrix or a copy.
        /// If it is a band matrix.</para>.</param>
        /// <returns>The specified range of elements as a <see cref="Vector" />.</returns>
        public override Vector GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            if (row < 0 || row >= this.RowCount)
                throw new ArgumentOutOfRangeException("row");
            if (startColumn < 0 || startColumn >= this.ColumnCount)
                throw new ArgumentOutOfRangeException("startColumn");
            if (endColumn < 0 || endColumn >= this.ColumnCount)
                throw new ArgumentOutOfRangeException("endColumn");

            int n;
            if (columnStride == 1)
            {
                // With stride 1 the count is inclusive. Example: columns 2 to 6 give 5 elements.
                n = 1 + Math.Abs(endColumn - startColumn);
            }
            else
            {
                n = Math.Abs(endColumn - startColumn) / columnStride;
                // For other strides, endColumn is snapped to the last index that is actually
                // reached, and n becomes inclusive. Example: 2 to 7 with stride 2 gives n = 3, and
                // endColumn becomes 6.
                endColumn = startColumn + n++ * columnStride;
            }


            // Handle trivial, constant case
            if (startColumn > row + upperBandwidth)
                return new ConstantVector(n, 0.0);
            if (endColumn < row - LowerBandwidth)
                return new ConstantVector(n, 0.0);
            
            // Symmetric, unit-diagonal and strided requests cannot be served as a view on one
            // storage row, so they go through the element-wise base implementation.
            if (this.IsSymmetrical || this.IsUnitDiagonal || columnStride != 1)
                return base.GetRow(row, startColumn, endColumn, columnStride, intent);

            if (this.ElementOrder == MatrixElementOrder.RowMajor)
                return CreateLowerVector(n, row, startColumn, endColumn, intent);

            // else...
            return CreateUpperVector(n, row, startColumn, endColumn, intent);
        }


        /// <summary>
        /// Returns elements in a column, as specified by range.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <param name="startRow">Index of the first row to include.</param>
        /// <param name="endRow">Index of the last row to include.</param>
        /// <param name="rowStride">The number of rows to step for each index.</param>
        /// <param name="intent">
        /// <para>Indicates whether the returned object is to be connected to the original matrix or a copy.
        /// If it is a band matrix.</para>.</param>
        /// <returns>The specified range of elements as a <see cref="Vector" />.</returns>
        public override Vector GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
        {
            if (column < 0 || column >= this.ColumnCount)
                throw new ArgumentOutOfRangeException("column");
            if (startRow < 0 || startRow >= this.RowCount)
                throw new ArgumentOutOfRangeException("startRow");
            if (endRow < 0 || endRow >= this.RowCount)
                throw new ArgumentOutOfRangeException("endRow");
 
            int n;
            if (rowStride == 1)
            {
                n = 1 + Math.Abs(endRow - startRow);
            }
            else
            {
                n = Math.Abs(endRow - startRow) / rowStride;
                endRow = startRow + n++ * rowStride;
            }

            // Handle trivial, constant case
            if (startRow > column + this.LowerBandwidth)
                return new ConstantVector(n, 0.0);
            if (endRow < column - this.upperBandwidth)
                return new ConstantVector(n, 0.0);


            if (this.IsSymmetrical || this.IsUnitDiagonal || rowStride != 1)
                return base.GetColumn(column, startRow, endRow, rowStride, intent);

            if (this.ElementOrder == MatrixElementOrder.RowMajor)
                return CreateUpperVector(n, column, startRow, endRow, intent);

            // else...
            return CreateLowerVector(n, column, startRow, endRow, intent);
        }


        /// <summary>
        /// Returns the element at the specified row and column of this matrix.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns></returns>
        public override double GetValue(int row, int column)
        {

            if (this.structure == MatrixStructure.Symmetric)
            {
                // Symmetric matrices keep only the upper band, so an element below the diagonal is
                // read from its mirror position above it.
                if (row > column)
                {
                    int t = row;
                    row = column;
                    column = t;
                }
            }


            // Maps (row, column) to the band-storage row: storage row = row - column +
            // upperBandwidth, so the main diagonal sits at storage row upperBandwidth. Example:
            // upperBandwidth 2, element (1, 3) maps to storage row 0 and element (4, 3) to storage
            // row 3.
            row = row - (column - upperBandwidth);


            // A storage row outside 0..TotalBandwidth-1 lies outside the band, so the element is a
            // structural zero and nothing is read from storage.
            if (row < 0 || row >= TotalBandwidth)
                return 0.0;


            // Unit-diagonal elements are never read from storage; whatever is stored at that
            // position is ignored and the result is always one.
            if (diagonalMode == MatrixDiagonal.UnitDiagonal && row == upperBandwidth)
                return 1.0;

            return storage.Storage[row, column];

        }


        /// <summary>
        /// Sets the element at the specified row and column.
        /// </summary>
        /// <param name="value">The new value of the element.</param>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        public override void SetValue(double value, int row, int column)
        {

            if (this.structure == MatrixStructure.Symmetric)
            {
                // The swap mirrors GetValue, so that writing to (i, j) or to (j, i) of a symmetric
                // matrix updates the same stored element.
                if (row > column)
                {
                    int t = row;
                    row = column;
                    column = t;
                }
            }

            // Get the row and column difference (both signed)
            int rowColDiff = column - row;

            // Is the element outside the band?
            if (rowColDiff > upperBandwidth || -rowColDiff > this.LowerBandwidth)
                throw new ComponentReadOnlyException();

            // No writable main unit diagonal?
            if (diagonalMode == MatrixDiagonal.UnitDiagonal && rowColDiff == 0)
                throw new ComponentReadOnlyException();

            Array2D<double> st = storage.Storage;
            // The storage row is upperBandwidth - (column - row), which is the same mapping
            // GetValue uses.
            st.Values[storage.Storage.GetIndex(
                upperBandwidth - rowColDiff, column)] = value;
        }
        #endregion // Indexers


        #region Clearing


        /// <summary>
        /// Sets all the values in the matrix to zero.
        /// </summary>
        public override void SetToZero()
        {

            // Cannot write to unit diagonal of lower triangular or
            // symmetric matrix
            if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                throw new ComponentReadOnlyException();

            var ops = CoreImplementations.LinearAlgebra;

            if (this.structure == MatrixStructure.Symmetric)
            {

                for (int j = 0; j < this.ColumnCount; j++)
                {
                    int start = this.StorageStart(j);
                    // In symmetric storage, only rows up to the diagonal are held for each column.
                    int end = Math.Min(j + 1, this.RowCount);
                    int count = end - start;
                    if (count == 0)
                        return;
                    // The symmetric branch offsets the row by upperBandwidth before fetching the
                    // column slice.
                    ArraySlice<double> array = this.storage.GetColumn(start + upperBandwidth, j);
                    Array.Clear(array.Values, array.Offset, count);
                }
            }
            else
            {

                // Loop through all columns
                for (int j = 0; j < this.ColumnCount; j++)
                {
                    // Get the storage indices
                    int start = this.StorageStart(j);
                    int end = this.StorageEnd(j);

                    // Get the number of elements to clear            
                    int count = end - start;
                    if (count == 0)
                        return;

                    // Create a slice from the values


                    ArraySlice<double> array = this.storage.GetColumn(start, j);

                    Array.Clear(array.Values, array.Offset, count);
                }
            }
        }

        #endregion // Clearing


        #region Data pinning

        /// <summary>
        /// Clones the data storage of this matrix.
        /// </summary>
        /// <remarks>This methods converts the data storage of this matrix to its normalized form, in which the matrix data are stored in memory without offsets, 
        /// following the required strides. If the matrix data are already in normalized form, this 
        /// method does nothing. Calling this method on a matrix has no effect on its bound data 
        /// storage.</remarks>
        public override void CloneData()
        {
            storage = storage.Clone();
        }
        #endregion // Data pinning



#region Value-based methods


        /// <summary>
        /// Adds the product of a matrix and a vector, after multiplying one of them by a scalar, 
        /// to a third vector, storing the results in the third vector. 
        /// </summary>
        /// <param name="alpha">The scalar multiplicative factor.</param>
        /// <param name="vector">The vector.</param>
        /// <param name="trans">TransposeOperation.</param>
        /// <param name="beta">The scalar multiplicative factor of the third vector.</param>
        /// <param name="resultVector">The result vector.</param>
        /// <returns>Returns the vector <paramref name="resultVector" /> after the 
        /// addition to hold the product.</returns>
        /// <remarks>
        /// <para>This corresponds to the BLAS DGBMV, DSBMV and DTBMV 
        /// methods.</para>
        /// </remarks>

        public override DenseVector AddProductToVector(double alpha, Vector vector, TransposeOperation trans,
            double beta, DenseVector resultVector)
        {
            MatrixHelper.GetNormalizedTransposeOp(this, vector, trans, resultVector);

            // When alpha is zero the matrix is never touched, and the result becomes beta times
            // resultVector, or is cleared when beta is zero.
            if (alpha == 0)
            {
                if (beta == 0)
                    resultVector.SetToZero();
                else
                    resultVector.MultiplyInPlace(beta);
                return resultVector;
            }

            var denseVector = vector as DenseVector;
            if (object.ReferenceEquals(denseVector, null))
                denseVector = vector.ToDenseVector();


            // A non-square triangular band is handled with the general band multiply, because the
            // triangular routine takes a single dimension.
            if (this.structure == MatrixStructure.General ||
                ((this.structure == MatrixStructure.UpperTriangular || this.structure == MatrixStructure.LowerTriangular)
                && this.rowCount != this.columnCount))
            {
                // The band matrix does not have as many rows as columns,
                // so the matrix is highly non-square and, in fact, not really
                // triangular. We must treat it as a general band matrix.

                CoreImplementations.LinearAlgebra.BandMultiplyAndAddInPlace(
                    trans, rowCount, columnCount,
                    lowerBandwidth, upperBandwidth,
                    alpha,
                    storage.Storage, denseVector.Storage,
                    beta,
                    resultVector.Storage);

            }
            else if (this.structure == MatrixStructure.LowerTriangular
                || this.structure == MatrixStructure.UpperTriangular)
            {
                if (beta == 0)
                {
                    // With beta zero, the product overwrites resultVector in place, so the input
                    // is copied there first.
                    vector.CopyTo(resultVector);
                    denseVector = resultVector;
                }
                else
                    resultVector.MultiplyInPlace(beta);

                // The triangular routine overwrites its vector argument, so a private dense copy
                // is made whenever denseVector still refers to the caller's vector.
                if (object.ReferenceEquals(denseVector, vector))
                    denseVector = vector.ToDenseVector();


                CoreImplementations.LinearAlgebra.BandTriangularMultiplyInPlace(
                    triangleMode, trans, diagonalMode,
                    rowCount, this.Bandwidth,
                    storage.Storage,
                    denseVector.Storage
                    );

                if (beta != 0)
                    resultVector.AddScaledInPlace(alpha, denseVector);
                else if (alpha != 1)
                    resultVector.MultiplyInPlace(alpha);
            }
            else if (this.structure == MatrixStructure.Symmetric)
            {
                // Symmetric matrix

                if (object.ReferenceEquals(denseVector, vector))
                    denseVector = vector.ToDenseVector();


                CoreImplementations.LinearAlgebra.BandSymmetricMultiplyAndAddInPlace(
                            triangleMode, rowCount, LowerBandwidth,
                            alpha, storage.Storage, denseVector.Storage,
                            beta, resultVector.Storage);

            }


            return resultVector;
        }


        #endregion // Value-based methods


        #region Array methods

        /// <summary>
        /// Copies the elements of this matrix to a one-dimensional array.
        /// </summary>
        /// <param name="elementOrder">One of the <see cref="MatrixElementOrder" /> values specifying 
        /// whether the array shold be fill out by row or by column.</param>
        /// <returns>A newly allocated array containing the matrix elements.</returns>
        public override double[] ToArray(MatrixElementOrder elementOrder)
        {
            var ops = CoreImplementations.LinearAlgebra;
            var result = new Array2D<double>(rowCount, columnCount);

            if (this.structure == MatrixStructure.Symmetric)
            {
                // A symmetric matrix is expanded here into a full square array. Each stored upper
                // diagonal is written to both diagonal i and diagonal -i, and elementOrder is not
                // consulted.
                ops.Copy(rowCount,
                    storage.Storage.Row(UpperBandwidth),
                    result.Diagonal(0));
                for (int i = 1; i <= UpperBandwidth; ++i)
                {
                    ops.Copy(rowCount - i,
                        storage.Storage.RowFrom(UpperBandwidth - i, i),
                        result.Diagonal(i));
                    ops.Copy(rowCount - i,
                        storage.Storage.RowFrom(UpperBandwidth - i, i),
                        result.Diagonal(-i));
                }
                return result.Values;
            }

         
                
            

            if(elementOrder == MatrixElementOrder.ColumnMajor)
            {

                // this is column major
                int firstRow = 0, lastRow = 0;

                // if there's a unit diagonal, we have to start one row down in 
                // the first and one row up in the last columns

                if(this.diagonalMode == MatrixDiagonal.UnitDiagonal)
                {
                
                    // Storage rows that belong to the unit diagonal are excluded from the copy,
                    // because they hold no values; the ones are written explicitly just before.
                    if(UpperBandwidth == 0)
                        firstRow = 1;

                    if(LowerBandwidth == 0)
                        lastRow = 1;

                    // also, we must set the diagonal itself
                    int n = Math.Min(rowCount, columnCount);
                    for (int i = 0; i < n; i++)
                        result.Values[i * (rowCount + 1)] = 1.0;
                }

                // go through all the columns
                for (int j = 0; j < columnCount; j++)
                {
                    // get the relevant storage indices
                    int start = StorageStart(j) + firstRow;
                    int end = StorageEnd(j) - lastRow;
                    int len = end - start;
                    if (len == 0)
                        continue;

                    // copy the column onto the proper place in the result
                    ops.Copy(len,
                        storage.GetColumn(start, j),
                        result.ColumnFrom(start, j));
                }
            }
            else
            {
                for(int j = 0; j < columnCount; j++)
                {
                    // Find the index at which the rows of the storage space
                    // are filled
                    int fill = Math.Max(upperBandwidth - j, 0);
            
                    // Copy the values
                    ops.Copy(
                        TotalBandwidth - fill - 
                        Math.Max(j - (rowCount - 1 - lowerBandwidth), 0),
                    this.Storage.ColumnFrom(fill, j),
                    result.RowFrom(j, Math.Max(0, j - upperBandwidth)));
                }

                // the diagonal must be set if unit diagonal
                if(this.diagonalMode == MatrixDiagonal.UnitDiagonal)
                {
                    int n = Math.Min(rowCount, columnCount);
                    for (int i = 0; i < n; i++)
                        result.Values[i * (columnCount + 1)] = 1.0;
                }

            }

            return result.Values;
        }

        #endregion // Array methods


        #region Diagonals



        /// <summary>
        /// Gets the specified local diagonal in this matrix.
        /// </summary>
        /// <param name="index">The index of the diagional, which must be at least &#8211;<i>m</i> 
        /// and at most <i>n</i>, where <i>m</i> is the number of rows in the matrix and 
        /// <i>n</i> is the number of columns.</param>
        /// <param name="intent">
        /// <para>Indicates whether the returned object is to be connected to the original matrix or a copy.
        /// If it is not <see cref="Intent.Copy" />, writes to the vector 
        /// may be reflected in the original matrix, whether it is an upper or lower triangular</para>
        /// </param>
        /// <returns>A <see cref="Vector" /> object referencing the diagonal's elements.</returns>
        /// <remarks>
        /// <para>The main diagonal is the diagonal at index zero. Positive indices mark 
        /// diagonals above the main diagonal, and negative indices mark diagonals below.
        /// The length of local diagonal <i>k</i> is <i>m</i> &#8211; <i>k</i>
        /// if <i>k</i> is non-negative and <i>n</i> + <i>k</i> 
        /// if <i>k</i> is negative.</para>
        /// </remarks>
        public override Vector GetDiagonal(int index,
            Intent intent)
        {
            // Handle range
            if (index <= -rowCount)
                throw new ArgumentOutOfRangeException("index");
            if (index >= columnCount)
                throw new ArgumentOutOfRangeException("index");

            // A unit diagonal has no storage, so a constant vector of ones is returned and writes
            // to it are not possible.
            if (diagonalMode == MatrixDiagonal.UnitDiagonal && index == 0)
                return new ConstantVector(Math.Min(rowCount, columnCount), 1.0);

            // For a symmetric matrix, a lower diagonal is served from its mirrored upper diagonal.
            if (this.structure == MatrixStructure.Symmetric)
                index = Math.Abs(index);

            DenseVector result;
            int len;
            if (index >= 0)
            {
                len = Math.Min(rowCount, columnCount - index);
                // Diagonals outside the band are returned as constant zero vectors rather than as
                // views on storage.
                if (index > upperBandwidth)
                    return new ConstantVector(len, 0d);

                result = Vector.Create(len,
                    storage.Storage.RowFrom(upperBandwidth - index, index));
            }
            else
            {
                len = Math.Min(rowCount + index, columnCount);
                if (-index > this.LowerBandwidth)
                    return new ConstantVector(len, 0d);

                result = Vector.Create(len,
                    storage.Storage.Row(upperBandwidth - index));
            }

            if (intent == Intent.Copy)
                result = (DenseVector)result.Clone();

            return result;
        }


        /// <summary>
        /// Determines whether the specified element in this matrix is writable.
        /// </summary>
        /// <param name="row">The row index of the element.</param>
        /// <param name="column">The column index of the element.</param>
        /// <returns><see langword="true" />, if the element lies within the lower and upper bandwidth 
        /// and either the unit diagonal is not set or <paramref name="row"/> does not equal <paramref name="column" />;
        /// otherwise, <see langword="false" />.</returns>
        public override bool IsElementWritable(int row, int column)
        {
            if (row < 0 || row >= this.RowCount)
                throw new ArgumentOutOfRangeException("row");

            if (column < 0 || column >= this.ColumnCount)
                throw new ArgumentOutOfRangeException("column");


            // Get the row and column difference (signed and unsigned)
            int rowColDiff = column - row;

            // Is the element outside the band?
            if (rowColDiff > this.UpperBandwidth || -rowColDiff > LowerBandwidth)
                return false;

            // No writable main unit diagonal?
            if (diagonalMode == MatrixDiagonal.UnitDiagonal && rowColDiff == 0)
                return false;

            return true;
        }
        #endregion // Diagonals



        #region Copying

        /// <summary>
        /// Copies the contents of this matrix into the specified one.
        /// </summary>
        /// <param name="matrix">The matrix into which elements are copied.</param>
        /// <param name="transpose">Indication whether this object or its transpose is to be copied.</param>
        /// <returns>Returns the matrix <paramref name="matrix" /> after the copying has been made.</returns>
        /// <remarks>
        /// The bandwidth of this matrix is used, and thus only the diagonals within the band 
        /// of this matrix are copied to the destination.
        /// </remarks>
        public override Matrix CopyTo(Matrix matrix, TransposeOperation transpose)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new System.ArgumentNullException("matrix");

            // Only the transpose bit of the operation is kept. When it is set, each diagonal is
            // copied to the mirrored diagonal of the destination.
            transpose = transpose & TransposeOperation.Transpose;
            int sign = transpose == TransposeOperation.Transpose ? -1 : 1;

            if ((sign > 0 ? this.RowCount : this.ColumnCount) > matrix.RowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "matrix",
                    ResourceStrings.GetString("dimensionMismatchNotEnoughRows"));

            if ((sign > 0 ? this.ColumnCount : this.RowCount) > matrix.ColumnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "matrix",
                    ResourceStrings.GetString("dimensionMismatchNotEnoughColumns"));


            // Copy diagonals from this matrix to the destination
            for (int i = -LowerBandwidth; i <= UpperBandwidth; i++)
                GetDiagonal(i).CopyTo(matrix.GetDiagonal(sign * i));

            return matrix;

        }


        #endregion // Copying

        #region Scaling

        /// <summary>
        /// Multiplies this matrix by the specified factor and returns the product.
        /// </summary>
        /// <param name="factor">The multiplicative factor.</param>
        /// <returns>The product of this matrix and the specified factor.
        /// This is always the same object as this instance.</returns>
        /// <remarks>Note that this method causes the matrix to be changed.
        /// The structures linked to this instance, such as submatrices will
        /// also change. Prior to calling this method, call <see cref="CloneData()" /> 
        /// if you want to keep the original matrix.</remarks>
        /// <exception cref="ComponentReadOnlyException">The unit diagonal elements are identically one,
        /// and thus cannot be multiplied by a constant.</exception>
        public override Matrix Multiply(double factor)
        {
            // There is a locally allocated band of values, so doing
            // the ordinary linear (BLAS) operation will work perfectly.


            if (factor == 1d)
                return this;

            // The implicit ones of a unit diagonal cannot be scaled, so scaling throws even when
            // the diagonal is not touched.
            if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                throw new ComponentReadOnlyException();


            Extreme.Mathematics.Implementation.LinearAlgebraOperations<double, DoubleComplex>
                ops = CoreImplementations.LinearAlgebra;

            if (this.structure == MatrixStructure.Symmetric)
            {
                // Symmetric storage is scaled one stored diagonal at a time, with rowCount - i
                // elements in diagonal i.
                for (int i = 0; i <= UpperBandwidth; i++)
                    ops.MultiplyInPlace(
                        rowCount - i,
                        factor,
                        storage.Storage.RowFrom(UpperBandwidth - i, i));
                return this;
            }


            for (int j = 0; j < columnCount; j++)
            {
                int st = StorageStart(j);
                int len = StorageEnd(j) - st;

                if (len == 0)
                    break;

                ops.MultiplyInPlace(len, factor, storage.GetColumn(st, j));
            }
            return this;

        }
        #endregion // Scaling


        #region Decompositions

        /// <inheritdoc />
        /// <remarks>Returns a <see cref="BandLUDecomposition" /> instance containing the decomposition.</remarks>
        public override LUDecomposition GetLUDecomposition(bool overwriteMatrix)
        {
            return new BandLUDecomposition(this, overwriteMatrix);
        }

        /// <inheritdoc />
        /// <remarks>Returns a <see cref="BandCholeskyDecomposition" /> instance containing the decomposition.</remarks>
        /// <exception cref="InvalidOperationException">The matrix is not symmetrical.</exception>
        public override CholeskyDecomposition GetCholeskyDecomposition(bool overwriteMatrix)
        {
            if (!IsSymmetrical)
                throw new InvalidOperationException();
            var symmetricMatrix  = this;
            // The Cholesky decomposition needs the symmetric storage form, so a general band that
            // is numerically symmetric is first copied into it.
            if (this.structure != MatrixStructure.Symmetric)
            {
                symmetricMatrix = BandMatrix.ExtractSymmetric(
                    this, this.UpperBandwidth, MatrixTriangle.Upper);
            }
            return new BandCholeskyDecomposition(symmetricMatrix, overwriteMatrix);
        }

        #endregion // Decompositions




#region Vector and matrix solvers

        #region Single vector solver


        /// <summary>
        /// Solves a system of linear equations in the form 
        /// <i>A</i> <i>x</i> = <i>b</i>,
        /// where <i>A</i> is this matrix, <i>x</i> is an unknown vector to be found, and <i>b</i> is a 
        /// specified right-hand side vector.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side, <i>b</i>, in the formulation above.</param>
        /// <param name="overwrite">
        /// <para>if set to <see langword="true" />, the original matrix and the specified right-hand side vector
        /// may be overwritten in the process of calculations.
        /// The original matrix cannot be overwritten is if it is associated with itself (for example, a submatrix is 
        /// obtained from the original matrix and the operations are performed on it, in which case this method will throw an exception).</para>
        /// <para>Set this parameter to <see langword="true" /> only if you no longer care about the specified right-hand side vector
        /// and this matrix after the call has completed. This can save memory and avoid unnecessary data copying.</para></param>
        /// <returns>The unknown vector, <i>x</i>, in the formulation above.</returns>
        public override DenseVector Solve(DenseVector rightHandSide, bool overwrite)
        {
            if (object.ReferenceEquals(rightHandSide, null))
                throw new ArgumentNullException("rightHandSide");

            if (this.ColumnCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide",
                    DimensionType.Column);

            switch (structure)
            {
                case MatrixStructure.General:
                    var lud = new BandLUDecomposition(this, false);
                    return lud.Solve(rightHandSide, overwrite: overwrite);
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    if (rowCount < columnCount)
                        throw new DimensionMismatchException(ResourceStrings.GetString("matrixNotSquareInstance"));
                    // A zero pivot on the diagonal makes a triangular system singular, and this is
                    // checked before the in-place solve.
                    if (this.GetDiagonal().AbsoluteMin() == 0.0)
                        throw new MatrixSingularException();

                    var solution = rightHandSide;
                    if (!overwrite)
                        solution = (DenseVector)rightHandSide.Clone();

                    TransposeOperation trans =
                        TransposeOperation.None;


                    CoreImplementations.LinearAlgebra.BandTriangularSolveInPlace(
                        triangleMode, trans, diagonalMode, columnCount,
                        Bandwidth, storage.Storage, solution.Storage);

                    return solution;
                case MatrixStructure.Symmetric:
                    var dcb = new BandCholeskyDecomposition(this, false);
                    // Cholesky succeeds only for positive definite matrices. Otherwise the matrix
                    // is expanded into general band storage with LU workspace and solved by LU.
                    if (dcb.TryDecompose())
                        return dcb.Solve(rightHandSide, overwrite: overwrite);
                    else
                    {
                        // Fall back to LU decomposition
                        var lu = new BandLUDecomposition(this.ToGeneralBandMatrix(true), true);
                        return lu.Solve(rightHandSide, overwrite: overwrite);
                    }

            }

            DebugHelper.AnnotatedUnreachable();
            return null;
        }



        #endregion // Single vector solver



        #region Multiple right-hand side solver (matrix solver)


        /// <summary>
        /// Solves a system of linear equations in the form 
        /// <i>A</i> <i>X</i> = <i>B</i>,
        /// where <i>A</i> is this matrix, <i>X</i> is an unknown matrix to be computed, 
        /// and <i>B</i> is a 
        /// specified right-hand side matrix.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side, <i>B</i>, in the formulation above.</param>
        /// <param name="overwrite">
        /// <para>if set to <see langword="true" />, the original matrix and the specified right-hand side matrix
        /// may be overwritten in the process of calculations.
        /// The original matrix cannot be overwritten is if it is associated with itself (for example, a submatrix is 
        /// obtained from the original matrix and the operations are performed on it, in which case this method will throw an exception).</para>
        /// <para>Set this parameter to <see langword="true" /> only if you no longer care about the specified right-hand side matrix
        /// and this matrix after the call has completed. This can save memory and avoid unnecessary data copying.</para></param>
        /// <returns>The unknown matrix, <i>X</i>, in the formulation above.</returns>
        public override DenseMatrix Solve(DenseMatrix rightHandSide, bool overwrite)
        {
            if (object.ReferenceEquals(rightHandSide, null))
                throw new ArgumentNullException("rightHandSide");

            if (this.RowCount != this.ColumnCount)
                throw MatrixHelper.CreateMustBeSquareException();
            
                            
            if (this.RowCount != rightHandSide.RowCount)
                throw MatrixHelper.CreateDimensionMismatchException("rightHandSide");

            int info = 0;
            switch (structure)
            {
                case MatrixStructure.General:
                    // Solve with LUDecomposition
                    var lud = new BandLUDecomposition(this, false);
                    return lud.Solve(rightHandSide, overwrite);
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    if (this.GetDiagonal().AbsoluteMin() == 0.0)
                        throw new MatrixSingularException();

                    var solution = rightHandSide;
                    if (!overwrite)
                        solution = rightHandSide.ToDenseMatrix();

                    CoreImplementations.Decompositions.BandTriangularSolve(
                        triangleMode, TransposeOperation.None, diagonalMode,
                        this.RowCount, this.Bandwidth, solution.ColumnCount,
                        storage.Storage, solution.Storage, out info);
                    
                    return solution;
                case MatrixStructure.Symmetric:
                    var dcb = new BandCholeskyDecomposition(this, false);
                    if(dcb.TryDecompose())
                            return dcb.Solve(rightHandSide, overwrite);
                        else
                        {
                            // Fall back to LU decomposition
                            var lu = new BandLUDecomposition(this.ToGeneralBandMatrix(true), true);
                            return lu.Solve(rightHandSide, overwrite);
                        }
                    
            }

            DebugHelper.AnnotatedUnreachable();
            return null;
        }

        #endregion // Multiple right-hand side solver (matrix solver)


        #region Multiple right-hand size transpose solver


        /// <summary>
        /// Solves a system of linear equations in the form 
        /// <i>A</i><sup>T</sup> <i>X</i> = <i>B</i>,
        /// where <i>A</i> is the transpose of this matrix, <i>X</i> is an unknown matrix to be computed, 
        /// and <i>B</i> is a 
        /// specified right-hand side matrix.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side, <i>B</i>, in the formulation above.</param>
        /// <param name="overwrite">
        /// <para>if set to <see langword="true" />, the original matrix and the specified right-hand side matrix
        /// may be overwritten in the process of calculations.
        /// The original matrix cannot be overwritten is if it is associated with itself (for example, a submatrix is 
        /// obtained from the original matrix and the operations are performed on it, in which case this method will throw an exception).</para>
        /// <para>Set this parameter to <see langword="true" /> only if you no longer care about the specified right-hand side matrix
        /// and this matrix after the call has completed. This can save memory and avoid unnecessary data copying.</para></param>
        /// <returns>The unknown matrix, <i>X</i>, in the formulation above.</returns>
        public override DenseMatrix SolveTranspose(DenseMatrix rightHandSide, bool overwrite)
        {
            if (object.ReferenceEquals(rightHandSide, null))
                throw new ArgumentNullException("rightHandSide");

            if (this.RowCount != this.ColumnCount)
                throw MatrixHelper.CreateMustBeSquareException();


            if (this.RowCount != rightHandSide.RowCount)
                throw MatrixHelper.CreateDimensionMismatchException("rightHandSide");

            int info = 0;
            switch (structure)
            {
                case MatrixStructure.General:
                    // Solve with LUDecomposition
                    var lud = new BandLUDecomposition(this, false);
                    return lud.SolveTranspose(rightHandSide, overwrite);
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    if (this.GetDiagonal().AbsoluteMin() == 0.0)
                        throw new MatrixSingularException();

                    var solution = rightHandSide;
                    if (!overwrite)
                        solution = rightHandSide.ToDenseMatrix();

                    CoreImplementations.Decompositions.BandTriangularSolve(
                        triangleMode, TransposeOperation.Transpose,
                        diagonalMode,
                        this.RowCount, this.Bandwidth, solution.ColumnCount,
                        storage.Storage, solution.Storage, out info);

                    return solution;
                case MatrixStructure.Symmetric:
                    var dcb = new BandCholeskyDecomposition(this, false);
                    if (dcb.TryDecompose())
                            return dcb.Solve(rightHandSide, overwrite);
                        else
                        {
                            // Fall back to LU decomposition
                            var lu = new BandLUDecomposition(this.ToGeneralBandMatrix(true), true);
                            return lu.Solve(rightHandSide, overwrite);
                        }

            }

            DebugHelper.AnnotatedUnreachable();
            return null;
        }

        #endregion // Multiple right-hand size transpose solver


        #region Single vector transpose solver


        /// <summary>
        /// Solves a system of linear equations in the form 
        /// <i>A</i><sup>T</sup> <i>x</i> = <i>b</i>,
        /// where <i>A</i> is the transpose of this matrix, <i>x</i> is an unknown vector to be found, and <i>b</i> is a 
        /// specified right-hand side vector.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side, <i>b</i>, in the formulation above.</param>
        /// <param name="overwrite">
        /// <para>if set to <see langword="true" />, the original matrix and the specified right-hand side vector
        /// may be overwritten in the process of calculations.
        /// The original matrix cannot be overwritten is if it is associated with itself (for example, a submatrix is 
        /// obtained from the original matrix and the operations are performed on it, in which case this method will throw an exception).</para>
        /// <para>Set this parameter to <see langword="true" /> only if you no longer care about the specified right-hand side vector
        /// and this matrix after the call has completed. This can save memory and avoid unnecessary data copying.</para></param>
        /// <returns>The unknown vector, <i>x</i>, in the formulation above.</returns>
        public override DenseVector SolveTranspose(DenseVector rightHandSide, bool overwrite)
        {
            if (object.ReferenceEquals(rightHandSide, null))
                throw new ArgumentNullException("rightHandSide");

            if (this.ColumnCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide",
                    DimensionType.Column);

            switch (structure)
            {
                case MatrixStructure.General:
                    var lud = new BandLUDecomposition(this, false);
                    return lud.SolveTranspose(rightHandSide, overwrite: overwrite);
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    if (rowCount < columnCount)
                        throw new DimensionMismatchException(ResourceStrings.GetString("matrixNotSquareInstance"));
                    if (this.GetDiagonal().AbsoluteMin() == 0.0)
                        throw new MatrixSingularException();

                    var solution = rightHandSide;
                    if (!overwrite)
                        solution = (DenseVector)rightHandSide.Clone();

                    TransposeOperation trans =
                        TransposeOperation.Transpose;

                   
                    CoreImplementations.LinearAlgebra.BandTriangularSolveInPlace(
                        triangleMode, trans, diagonalMode, columnCount,
                        Bandwidth, storage.Storage, solution.Storage);

                    return solution;
                case MatrixStructure.Symmetric:
                    var dcb = new BandCholeskyDecomposition(this, false);
                    if (dcb.TryDecompose())
                            return dcb.Solve(rightHandSide, overwrite: overwrite);
                        else
                        {
                            // Fall back to LU decomposition
                            var lu = new BandLUDecomposition(this.ToGeneralBandMatrix(true), true);
                            return lu.Solve(rightHandSide, overwrite: overwrite);
                        }

            }

            DebugHelper.AnnotatedUnreachable();
            return null;
        }

        #endregion // Single vector transpose solver



        #endregion // Vector and matrix solvers



        #region Matrix properties

        /// <summary>
        /// Calculates the determinant of this matrix.
        /// </summary>
        /// <returns>
        /// Returns the determinant of this matrix.</returns>
        public override double GetDeterminant()
        {
            if (this.RowCount != this.ColumnCount)
                throw MatrixHelper.CreateMustBeSquareException();

            switch (structure)
            {
                case MatrixStructure.General:
                    return new BandLUDecomposition(this, false).GetDeterminant();
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    // The determinant of a triangular matrix is the product of its diagonal
                    // elements, which is one when the diagonal is unit.
                    if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                        return 1.0;
                    return GetDiagonal().Product();
                case MatrixStructure.Symmetric:
                    var dcb = new BandCholeskyDecomposition(this, false);
                    if (dcb.TryDecompose())
                        return dcb.GetDeterminant();
                    else
                        return GetLUDecomposition().GetDeterminant();

            }

            DebugHelper.AnnotatedUnreachable();
            return double.NaN;
        }


        /// <summary>
        /// Calculates the inverse of this matrix.
        /// </summary>
        /// <param name="overwrite">
        /// <para>Specifies whether the matrix may be overwritten.</para>
        /// <para>Set this parameter to <see langword="true" /> only if you no longer need the values
        /// of this matrix as it will be changed to its <strong>LU</strong> decomposition by this call. This 
        /// saves memory and speeds up the operation because unnecessary copying is avioded.</para>
        /// </param>
        /// <returns>
        /// Returns the inverse of (or, equivalently, the transform made by this matrix).</returns>
        /// <remarks>For singular matrices, an exception is thrown.</remarks>
        /// <exception cref="DimensionMismatchException">The matrix is not square.</exception>
        public override Matrix GetInverse(bool overwrite)
        {
            if (this.RowCount != this.ColumnCount)
                throw MatrixHelper.CreateMustBeSquareException();

            switch (structure)
            {
                case MatrixStructure.General:
                    var lud = GetLUDecomposition(overwrite);
                    return lud.GetInverse();
                case MatrixStructure.Symmetric:
                    var dcb = new BandCholeskyDecomposition(this, overwrite);
                    if (dcb.TryDecompose())
                    {
                        return dcb.GetInverse(true);
                    }
                    else
                    {
                        var lud2 = GetLUDecomposition(overwrite);
                        var invMatrix = (DenseMatrix)lud2.GetInverse(true);

                        // Convert to a symmetric matrix in order to save space
                        return Matrix.CreateSymmetric(invMatrix.RowCount, invMatrix.StorageArray,
                            MatrixTriangle.Lower);


                    }
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    return null;




            }

            DebugHelper.AnnotatedUnreachable();
            return null;
        }

        /// <summary>
        /// Determines whether this is a singular matrix.
        /// </summary>
        /// <returns><c>true</c>, if the matrix is singular; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// <para>This method does not work for every type of matrix. If it cannot 
        /// easily determine whether a matrix is singular, it returns <c>false</c>.</para>
        /// </remarks>
        public override bool IsSingular()
        {
            switch (this.structure)
            {
                case MatrixStructure.General:
                    return false;
                case MatrixStructure.Symmetric:
                    var dcb = new BandCholeskyDecomposition(this, false);
                    if (dcb.TryDecompose())
                        return dcb.IsSingular();
                    else
                        return false;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    // A triangular band is singular when its diagonal contains a zero.
                    return this.GetDiagonal().AbsoluteMin() == 0.0;
            }

            DebugHelper.AnnotatedUnreachable();

            return false;
        }


        /// <summary>
        /// Estimates the condition number of this matrix.
        /// </summary>
        /// <returns>An estimate for the condition number of this matrix.</returns>
        /// <remarks>
        /// <para>A system of linear equations on the form <i>Ax</i> = <i>b</i> is called <i>well-conditioned</i>
        /// if a small change in the input for either <i>A</i> or <i>b</i> only causes small changes 
        /// in the solution.
        /// If small changes to the input causes a large change in the computed vector <i>x</i>, the 
        /// system is <i>ill-conditioned</i>. The <i>condition number</i> of the matrix <i>A</i> 
        /// relates to how sensitive <i>x</i> is to the changes in both inputs.</para>
        /// </remarks>
        public override double EstimateConditionNumber()
        {
            switch (structure)
            {
                case MatrixStructure.General:
                    var lud = GetLUDecomposition();
                    return lud.EstimateConditionNumber();
                case MatrixStructure.Symmetric:
                    var dcb = new BandCholeskyDecomposition(this, false);
                    if (dcb.TryDecompose())
                        return dcb.EstimateConditionNumber();
                    else
                        return this.ToDenseMatrix().EstimateConditionNumber();
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    return double.NaN;
            }

            DebugHelper.AnnotatedUnreachable();
            return double.NaN;
        }


        #endregion // Matrix properties

        #endregion // Matrix Members
        

        #region ISerializable Members


        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (object.ReferenceEquals(info, null)) throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
            info.AddValue("uplo", (int)triangleMode);
            info.AddValue("diag", (int)diagonalMode);
            // The whole backing array is written together with the offset. The leading dimension
            // is not written and is rebuilt from kl, ku and structure on load.
            info.AddValue("values", this.storage.Storage.Values, storage.Storage.Values.GetType());
            info.AddValue("offset", this.storage.Storage.Offset);
            info.AddValue("kl", LowerBandwidth);
            info.AddValue("ku", upperBandwidth);
            info.AddValue("structure", (int)structure);
        }


        #endregion


        private class BandMatrixDebugView
        {
            private BandMatrix matrix;
            
            public BandMatrixDebugView(BandMatrix matrix)
            {
                this.matrix = matrix;
            }
            
            public RowCollection Rows
            {
                get
                {
                    return this.matrix.Rows;
                }
            }

            public ColumnCollection Columns
            {
                get
                {
                    return this.matrix.Columns;
                }
            }

            public int LowerBandwidth
            {
                get
                {
                    return this.matrix.LowerBandwidth;
                }
            }

            public int UpperBandwidth
            {
                get
                {
                    return this.matrix.UpperBandwidth;
                }
            }

            public bool IsSymmetrical
            {
                get
                {
                    return this.matrix.IsSymmetrical;
                }
            }

            public bool IsUnitDiagonal
            {
                get
                {
                    return this.matrix.IsUnitDiagonal;
                }
            }

            public bool IsUpperTriangular
            {
                get
                {
                    return this.matrix.IsUpperTriangular;
                }
            }

            public bool IsLowerTriangular
            {
                get
                {
                    return this.matrix.IsLowerTriangular;
                }
            }
        }


        #region IDoubleStorage


        internal Array2D<double> Storage
        {
            get
            {
                return this.storage.Storage;
            }
        }


        /// <summary>
        /// Gets the underlying storage array.
        /// </summary>
        double[] IDoubleStorage.StorageArray
        {
            get { return this.storage.Storage.Values; }
        }
        /// <summary>
        /// Gets the zero-based start position in the underlying array.
        /// </summary>
        int IDoubleStorage.StorageOffset
        {
            get { return this.storage.Storage.Offset; }
        }
        /// <summary>
        /// Gets the number of elements to skip in the storage array between the logical elements of this object.
        /// </summary>
        int IDoubleStorage.StorageIncrement
        {
            get { return this.storage.Storage.LeadingDimension; }
        }

        #endregion
    }
}
