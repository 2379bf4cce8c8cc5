using System;
using System.Diagnostics.CodeAnalysis;
using Extreme.Mathematics.Optimization;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a symmetric matrix of complex numbers.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    /// <remarks>
    /// This class is designed to represent self-adjoint matrices of complex
    /// numbers. The values are stored in column-major order (as used by Fortran,
    /// S-PLUS and R). 
    /// 
    /// This class represents a symmetric matrix by saving only the upper or
    /// lower triangle of a symmetrical matrix. It simply copies values that are
    /// set into transposed locations, substantially saving memory, but somewhat
    /// degrading performance compared to the simpler <see cref="ComplexGeneralMatrix" />
    /// class.
    /// </remarks>
    [Serializable]
    public sealed class ComplexHermitianMatrix : ComplexMatrix
    {
        /// <summary>
        /// Only the triangle named by triangleMode is kept current; the other triangle's storage is
        /// not read for the stored values.
        /// </summary>
        internal DoubleComplex[] data;
        internal int stride;
        internal int offset;
        internal MatrixTriangleMode triangleMode;

        /// <summary>
        /// Initializes a new instance of the <b>ComplexHermitianMatrix</b> class with the
        /// specified dimension.
        /// </summary>
        /// <param name="dimension">
        /// The dimension of the matrix.
        /// </param>
        /// <remarks>
        /// The dimension is the square root of the number of components.
        /// </remarks>
        public ComplexHermitianMatrix(int dimension)
            : base(dimension, dimension)
        {
            data = new DoubleComplex[dimension * dimension];
            // Column-major with leading dimension equal to the row count, so element (i, j) lives
            // at i + j * stride.
            stride = rowCount;
        }

        /// <summary>
        /// Initializes a new instance of the <b>ComplexHermitianMatrix</b> class with the
        /// specified dimension and array of components.
        /// </summary>
        /// <param name="dimension">
        /// The dimension of the matrix.
        /// </param>
        /// <param name="data">An array of complex components with <paramref name="dimension"/>
        /// times Dimension elements.
        /// </param>
        /// <param name="triangleMode">A logical value indicating whether the specified array
        /// contains the lower triangle of the matrix.
        /// </param>
        /// <remarks>
        /// The dimension is the square root of the number of components.
        /// </remarks>
        public ComplexHermitianMatrix(
            int dimension, DoubleComplex[] data, MatrixTriangleMode triangleMode)
            : this(dimension, data, triangleMode, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <b>ComplexHermitianMatrix</b> class with the
        /// specified dimension and array of components.
        /// </summary>
        /// <param name="dimension">
        /// The dimension of the matrix.
        /// </param>
        /// <param name="data">An array of complex components with <paramref name="dimension"/>
        /// times Dimension elements.
        /// </param>
        /// <param name="triangleMode">A logical value indicating whether the specified array
        /// contains the lower triangle of the matrix.
        /// </param>
        /// <param name="reuseComponentArray">
        /// <b>true</b> if the existing array can be used as the underlying storage; <b>false</b>
        /// if a copy should be made.
        /// </param>
        /// <remarks>
        /// The dimension is the square root of the number of components.
        /// </remarks>
        public ComplexHermitianMatrix(
            int dimension, DoubleComplex[] data, MatrixTriangleMode triangleMode,
            bool reuseComponentArray)
            : base(dimension, dimension)
        {
            // The caller's array is used directly unless a copy is asked for, so later changes to
            // it show in the matrix.
            this.data = data;
            stride = rowCount;
            this.triangleMode = triangleMode;

            if (!reuseComponentArray)
            {
                CloneData();
            }
        }

        /// <summary>
        /// Offset and stride allow a view into a larger column-major array, such as a block of a
        /// general matrix.
        /// </summary>
        internal ComplexHermitianMatrix(
            int dimension, DoubleComplex[] data, MatrixTriangleMode triangleMode,
            int offset, int stride, bool reuseComponentArray)
            : base(dimension, dimension)
        {
            this.data = data;
            this.offset = offset;
            this.stride = stride;
            this.triangleMode = triangleMode;

            if (!reuseComponentArray)
            {
                // CloneData packs the view into a fresh dense array and resets offset and stride.
                CloneData();
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This object is returned from the function.")]
        public static ComplexHermitianMatrix Extract(
            ComplexGeneralMatrix matrix, int dimension,
            int startRow, int startColumn, MatrixTriangleMode triangleMode,
            bool reuseComponentArray)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            if (dimension < 0)
            {
                ThrowException.ArgumentOutOfRange("dimension");
            }
            if (startRow < 0 || startRow >= matrix.rowCount)
            {
                ThrowException.ArgumentOutOfRange("startRow");
            }
            if (startColumn < 0 || startColumn >= matrix.columnCount)
            {
                ThrowException.ArgumentOutOfRange("startColumn");
            }
            if (startRow + dimension > matrix.rowCount)
            {
                throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughRows"));
            }
            if (startColumn + dimension > matrix.columnCount)
            {
                throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughColumns"));
            }

            ComplexHermitianMatrix result;
            if (matrix.ElementOrder == MatrixElementOrder.ColumnMajor)
            {
                // A column-major source can be viewed in place: the block's first element is at
                // row startRow of column startColumn.
                result = new ComplexHermitianMatrix(
                    dimension, matrix.data, triangleMode,
                    matrix.offset + startRow + matrix.stride * startColumn,
                    matrix.stride, true);
            }
            else
            {
                // In row-major storage the block reads as its transpose, so the stored upper
                // triangle appears as a lower one and the mode is swapped to match.
                triangleMode = (triangleMode == MatrixTriangleMode.Upper)
                    ? MatrixTriangleMode.Lower : MatrixTriangleMode.Upper;

                result = new ComplexHermitianMatrix(
                    dimension, matrix.data, triangleMode,
                    matrix.offset + startRow * matrix.stride + startColumn,
                    matrix.stride, true);
            }

            // Without cloning, the result shares the general matrix's array and edits flow both
            // ways.
            if (!reuseComponentArray)
            {
                result.CloneData();
            }

            return result;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This object is returned from the function.")]
        public static ComplexHermitianMatrix Extract(
            ComplexMatrix matrix, int dimension, int startRow, int startColumn,
            MatrixTriangleMode triangleMode)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            if (dimension < 0)
            {
                ThrowException.ArgumentOutOfRange("dimension");
            }
            if (startRow < 0 || startRow >= matrix.rowCount)
            {
                ThrowException.ArgumentOutOfRange("startRow");
            }
            if (startColumn < 0 || startColumn >= matrix.columnCount)
            {
                ThrowException.ArgumentOutOfRange("startColumn");
            }
            if (startRow + dimension > matrix.rowCount)
            {
                throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughRows"));
            }
            if (startColumn + dimension > matrix.columnCount)
            {
                throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughColumns"));
            }

            // This overload always copies, since an arbitrary matrix type exposes no storage to
            // share.
            var result = new ComplexHermitianMatrix(dimension);
            if (triangleMode == MatrixTriangleMode.Upper)
            {
                for (var i = 0; i < dimension; i++)
                {
                    // For the upper triangle, row i of the block from its diagonal onward is
                    // copied straight into the result's row i.
                    matrix.GetRow(startRow + i, startColumn + i, startColumn + dimension - 1).CopyTo(
                        result.GetRow(i, i, dimension - 1));
                }
            }
            else
            {
                for (var i = 0; i < dimension; i++)
                {
                    // For the lower triangle, column i of the block from the diagonal down is
                    // copied straight into the result's column i.
                    matrix.GetColumn(startColumn + i, startRow + i, startRow + dimension - 1).CopyTo(
                        result.GetColumn(i, i, dimension - 1));
                }
            }

            return result;
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The returned object needs to be allocated.")]
        public static ComplexHermitianMatrix FromOuterProduct(ComplexMatrix matrix)
        {
            return FromOuterProduct(matrix, MatrixOperationSide.Left);
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This object is returned from the function.")]
        public static ComplexHermitianMatrix FromOuterProduct(
            ComplexMatrix matrix, MatrixOperationSide side)
        {
            ComplexHermitianMatrix result;
            // Left side forms the adjoint of the matrix times the matrix, of size columnCount;
            // Right side forms the matrix times its adjoint, of size rowCount.
            var resultSize = (side == MatrixOperationSide.Left)
                ? matrix.columnCount : matrix.rowCount;
            var contracted = (side == MatrixOperationSide.Left)
                ? matrix.rowCount : matrix.columnCount;

            result = new ComplexHermitianMatrix(resultSize);

            var general = matrix as ComplexGeneralMatrix;
            // The kernel needs column-major storage, so other types and row-major matrices are
            // converted first.
            if (null == general || general.elementOrder == MatrixElementOrder.RowMajor)
            {
                general = matrix.ToGeneralMatrix();
            }

            if (side == MatrixOperationSide.Left)
            {
                // Beta is 0, so the uninitialized result storage is overwritten, not accumulated.
                ComplexKernel.Level3.Zherk(
                    result.triangleMode, TransposeOperation.ConjugateTranspose,
                    resultSize, contracted, 1,
                    general.data, general.offset, general.stride, 0,
                    result.data, result.offset, result.stride);
            }
            else
            {
                ComplexKernel.Level3.Zherk(
                    result.triangleMode, TransposeOperation.None,
                    resultSize, contracted, 1,
                    general.data, general.offset, general.stride, 0,
                    result.data, result.offset, result.stride);
            }


            return result;
        }

        /// <summary>
        /// Gets a value indicating whether the lower or upper triangle of the
        /// matrix is stored.
        /// </summary>
        public MatrixTriangleMode TriangleMode
        {
            get { return triangleMode; }
        }

        /// <summary>
        /// Gets an enumeration value representing the storage order of this matrix,
        /// which is always <b>ColumnMajor</b> for this class.
        /// </summary>
        public override MatrixElementOrder ElementOrder
        {
            // Both triangles are addressed column-major; a lower triangle is not held row-major.
            get { return MatrixElementOrder.ColumnMajor; }
        }

        /// <summary>
        /// Returns a value indicating whether the component with the specified row and column
        /// indices is writable.
        /// </summary>
        /// <param name="row">
        /// Zero-based row index of the component.
        /// </param>
        /// <param name="column">
        /// Zero-based column index of the component.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified component is writable.
        /// </returns>
        /// <remarks>
        /// For most matrix classes, all components are writable. This is not true, for
        /// example, for <see cref="ComplexDiagonalMatrix"/>, where many of the components
        /// are structural zeros that cannot be changed. Since the zeros are by design they
        /// are implicit in the data structure.
        /// </remarks>
        public override bool IsComponentWritable(int row, int column)
        {
            return true;
        }

        /// <summary>
        /// Returns the value of the element at the specified row and column.
        /// </summary>
        /// <param name="row">
        /// The zero-based row index of the element.
        /// </param>
        /// <param name="column">
        /// The zero-based column index of the element.
        /// </param>
        /// <returns>
        /// The value of the element at the specified position in the matrix.
        /// </returns>
        public override DoubleComplex GetValue(int row, int column)
        {
            // Below the diagonal: an upper-stored matrix reads the mirrored element (column, row)
            // and conjugates it.
            if (row > column)
            {
                if (triangleMode == MatrixTriangleMode.Upper)
                {
                    return data[offset + stride * row + column].Conjugate();
                }
                else
                {
                    return data[offset + row + stride * column];
                }
            }
            else if (row < column)
            {
                // Above the diagonal: a lower-stored matrix reads the mirrored element and
                // conjugates it.
                if (triangleMode == MatrixTriangleMode.Upper)
                {
                    return data[offset + row + stride * column];
                }
                else
                {
                    return data[offset + stride * row + column].Conjugate();
                }
            }
            else
            {
                // The diagonal of a self-adjoint matrix is real, so any imaginary part in storage
                // is dropped on read.
                return data[offset + row + stride * column].Re;
            }
        }

        /// <summary>
        /// Sets the value of the element at the specified position in the matrix.
        /// </summary>
        /// <param name="value">
        /// The value to set.
        /// </param>
        /// <param name="row">
        /// The zero-based row index of the element.
        /// </param>
        /// <param name="column">
        /// The zero-based column index of the element.
        /// </param>
        public override void SetValue(DoubleComplex value, int row, int column)
        {
            // Writes always land in the stored triangle, conjugated when the position is in the
            // other triangle; a diagonal write keeps its imaginary part in storage even though
            // reads drop it.
            if (triangleMode == MatrixTriangleMode.Upper)
            {
                if (row < column)
                {
                    data[offset + row + stride * column] = value;
                }
                else
                {
                    data[offset + stride * row + column] = value.Conjugate();
                }
            }
            else
            {
                if (row < column)
                {
                    data[offset + stride * row + column] = value.Conjugate();
                }
                else
                {
                    data[offset + row + stride * column] = value;
                }
            }
        }

        /// <summary>
        /// Gets a vector view of an diagonal of the matrix.
        /// </summary>
        /// <param name="index">
        /// The index of the diagonal included in the vector view. 0 indicates the main
        /// diagonal, positive values indicate upper diagonals, and negative values
        /// indicate lower diagonals.
        /// </param>
        /// <returns>
        /// A vector of the specified diagonal, which contains a store reference to this
        /// matrix instance.
        /// </returns>
        public override ComplexVector GetDiagonal(int index)
        {
            // Valid diagonal indexes range from -(rowCount - 1) to columnCount - 1.
            if (index <= -rowCount)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            if (index >= columnCount)
            {
                ThrowException.ArgumentOutOfRange("index");
            }

            // A diagonal and its mirror hold the same conjugated values, so the view is taken from
            // whichever lies in the stored triangle; the returned values are not conjugated.
            index = Math.Abs(index);
            if (triangleMode == MatrixTriangleMode.Lower)
            {
                index = -index;
            }

            if (index > 0)
            {
                // Upper diagonal k starts at (0, k), offset k * stride, and steps 1 + stride; in a
                // 4x4 matrix diagonal 1 has 3 elements.
                return new ComplexGeneralVector(
                    Math.Min(rowCount, columnCount - index),
                    data, offset + index * stride, 1 + stride);
            }
            else
            {
                // Lower diagonal k starts at (k, 0), offset k, with the same diagonal step.
                return new ComplexGeneralVector(
                    Math.Min(rowCount + index, columnCount),
                    data, offset - index, 1 + stride);
            }
        }

        public override void CloneData()
        {
            // Copies only the stored triangle into a dense array with stride rowCount; the other
            // triangle of the copy stays zero.
            var cloned = new DoubleComplex[rowCount * columnCount];
            ComplexKernel.Lapack.Zlacpy(
                this.triangleMode, this.rowCount, this.rowCount,
                this.data, this.offset, this.stride,
                cloned, 0, rowCount);
            // Offset and stride are reset after the copy so indexing matches the new packed
            // layout.
            this.stride = rowCount;
            this.offset = 0;
            this.data = cloned;
        }

        /// <summary>
        /// Subtracts the outer product of the specified vectors with itself from the current
        /// matrix.
        /// </summary>
        /// <param name="vector">
        /// A vector on which the outer product is to be calculated.
        /// </param>
        /// <returns>
        /// The current matrix with the specified outer product value subtracted.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
        public ComplexHermitianMatrix SubtractOuterProduct(ComplexVector vector)
        {
            return AddOuterProduct(-1, vector);
        }

        /// <summary>
        /// Adds the outer product of the specified vectors with itself to the current
        /// matrix.
        /// </summary>
        /// <param name="vector">
        /// A vector on which the outer product is to be calculated.
        /// </param>
        /// <returns>
        /// The current matrix with the specified outer product added.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
        public ComplexHermitianMatrix AddOuterProduct(ComplexVector vector)
        {
            return AddOuterProduct(1, vector);
        }

        /// <summary>
        /// Adds the outer product of the specified vectors with itself to the current
        /// matrix.
        /// </summary>
        /// <param name="factor">
        /// A real number by which to multiply the outer product.
        /// </param>
        /// <param name="vector">
        /// A vector on which the outer product is to be calculated.
        /// </param>
        /// <returns>
        /// The current matrix with the specified outer product added.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
        public ComplexHermitianMatrix AddOuterProduct(double factor, ComplexVector vector)
        {
            // A zero factor returns early, before the length check, so a mismatched vector is not
            // reported.
            if (factor == 0)
            {
                return this;
            }

            // The outer product of a vector with itself matches the matrix only when its length
            // equals the dimension.
            if (vector.length != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector", DimensionType.Row);
            }

            var generalX = vector as ComplexGeneralVector;
            if (null != generalX)
            {
                ComplexKernel.Level2.Zher(
                    this.triangleMode, rowCount,
                    factor, generalX.data, generalX.offset, generalX.stride,
                    this.data, this.offset, this.stride);
                return this;
            }

            var bandX = vector as ComplexBandVector;
            // For a band vector in element units, only the block from startIndex to endIndex is
            // updated, starting at that diagonal position.
            if (null != bandX && bandX.unit == LinearAlgebraUnit.Elements)
            {
                ComplexKernel.Level2.Zher(
                    this.triangleMode, bandX.endIndex - bandX.startIndex,
                    factor, bandX.data, bandX.offset, bandX.stride,
                    this.data, this.offset + ((1 + stride) * bandX.startIndex), this.stride);
                return this;
            }

            // The general path works on a conjugated copy so each upper-mode update adds
            // factor * x[j] * conj(x[i]).
            generalX = vector.ToGeneralVector();
            generalX.ToConjugate();

            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                // The column view starts at the top of column 0 and steps one row at a time along
                // the stored column.
                var columnVector = new ComplexGeneralVector(this.rowCount, this.data, this.offset, this.stride);
                for (var j = 0; j < vector.Length; j++)
                {
                    columnVector.Add(factor * vector[j], generalX);

                    // Each step moves to the next diagonal element and shortens by one, so only
                    // the stored part of each column is touched.
                    columnVector.offset += 1 + this.stride;
                    columnVector.length--;

                    // The conjugated source shrinks in step, so its first element lines up with
                    // the current diagonal position.
                    generalX.offset++;
                    generalX.length--;
                }
            }
            else
            {
                // In lower mode the view walks down column j with stride 1; the copy is conjugated
                // back so that the conjugated multiplier adds factor * x[i] * conj(x[j]).
                generalX.ToConjugate();
                var columnVector = new ComplexGeneralVector(this.rowCount, this.data, this.offset, 1);
                for (var j = 0; j < vector.Length; j++)
                {
                    columnVector.Add(factor * vector[j].Conjugate(), generalX);

                    columnVector.offset += 1 + this.stride;
                    columnVector.length--;

                    generalX.offset++;
                    generalX.length--;
                }
            }

            return this;
        }

        /// <summary>
        /// Adds the symmetric representation the outer product of two vectors to the current matix.
        /// </summary>
        /// <param name="factor">
        /// A scaling factor that is factored in on the outer product.
        /// </param>
        /// <param name="vector1">
        /// The left side of the outer product expression.
        /// </param>
        /// <param name="vector2">
        /// The right side of the outer product expression.
        /// </param>
        /// <returns>
        /// The current matrix with the symmetric representation of the specified outer
        /// product added to it.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
        public ComplexHermitianMatrix AddSymmetricOuterProduct(
            DoubleComplex factor, ComplexVector vector1, ComplexVector vector2)
        {
            // Zero factor returns before the length checks.
            if (factor == 0)
            {
                return this;
            }

            if (vector1.length != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector1", DimensionType.Row);
            }
            if (vector2.length != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector2", DimensionType.Row);
            }

            // The kernel needs general vectors, so other vector types are converted first.
            var x = vector1 as ComplexGeneralVector;
            if (x == null)
            {
                x = vector1.ToGeneralVector();
            }

            var y = vector2 as ComplexGeneralVector;
            if (y == null)
            {
                y = vector2.ToGeneralVector();
            }

            // A rank-2 update: adds factor x y^H plus conj(factor) y x^H, which keeps the result
            // self-adjoint.
            ComplexKernel.Level2.Zher2(
                this.triangleMode, this.rowCount, factor,
                x.data, x.offset, x.stride, y.data, y.offset, y.stride,
                this.data, this.offset, this.stride);

            return this;
        }

        /// <summary>
        /// Adds the symmetric representation the outer product of two matrices to the current matix.
        /// </summary>
        /// <param name="factor">
        /// A scaling factor that is factored in on the outer product.
        /// </param>
        /// <param name="matrix1">
        /// The left side of the outer product expression.
        /// </param>
        /// <param name="matrix2">
        /// The right side of the outer product expression.
        /// </param>
        /// <returns>
        /// The current matrix with the symmetric representation of the specified outer
        /// product added to it.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
        public ComplexHermitianMatrix AddSymmetricOuterProduct(
            DoubleComplex factor, ComplexMatrix matrix1, ComplexMatrix matrix2)
        {
            // Zero factor returns before any dimension check.
            if (factor == 0)
            {
                return this;
            }
            if (matrix1.columnCount != matrix2.columnCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, "matrix1", DimensionType.Column, "matrix2");
            }
            if (matrix1.rowCount != this.rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, "matrix1", DimensionType.Row);
            }
            if (matrix2.rowCount != this.rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, "matrix2", DimensionType.Row);
            }

            var a = matrix1 as ComplexGeneralMatrix;
            // Row-major or non-general inputs are converted, since the kernel reads column-major
            // arrays.
            if (a == null || a.ElementOrder == MatrixElementOrder.RowMajor)
            {
                a = matrix1.ToGeneralMatrix();
            }

            var b = matrix2 as ComplexGeneralMatrix;
            if (b == null || b.ElementOrder == MatrixElementOrder.RowMajor)
            {
                b = matrix2.ToGeneralMatrix();
            }

            var trans = TransposeOperation.None;

            // The inner dimension is matrix1's column count; both inputs must share it and have
            // rowCount rows.
            ComplexKernel.Level3.Zher2k(
                this.triangleMode, trans, this.rowCount,
                matrix1.columnCount, factor, a.data, a.offset, a.stride,
                b.data, b.offset, b.stride, 1,
                this.data, this.offset, this.stride);

            return this;
        }

        /// <summary>
        /// Subtracts the outer product of the specified matrix with itself from the current
        /// matrix.
        /// </summary>
        /// <param name="matrix">
        /// A matrix on which the outer product is to be calculated.
        /// </param>
        /// <returns>
        /// The current matrix with the specified outer product subtracted.
        /// </returns>
        public ComplexHermitianMatrix SubtractOuterProduct(ComplexMatrix matrix)
        {
            return AddOuterProduct(-1, matrix);
        }

        /// <summary>
        /// Adds the outer product of the specified matrix with itself to the current
        /// matrix.
        /// </summary>
        /// <param name="matrix">
        /// A matrix on which the outer product is to be calculated.
        /// </param>
        /// <returns>
        /// The current matrix with the specified outer product added.
        /// </returns>
        public ComplexHermitianMatrix AddOuterProduct(ComplexMatrix matrix)
        {
            return AddOuterProduct(1, matrix);
        }

        /// <summary>
        /// Adds the outer product of the specified matrix with itself to the current
        /// matrix.
        /// </summary>
        /// <param name="factor">
        /// A real number by which to multiply the outer product.
        /// </param>
        /// <param name="matrix">
        /// A matrix on which the outer product is to be calculated.
        /// </param>
        /// <returns>
        /// The current matrix with the specified outer product added.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow")]
        public ComplexHermitianMatrix AddOuterProduct(double factor, ComplexMatrix matrix)
        {
            // Zero factor returns before the row check.
            if (factor == 0)
            {
                return this;
            }

            if (matrix.rowCount != rowCount)
            {
                throw Matrix.RowMismatchException("matrix");
            }

            var general = matrix as ComplexGeneralMatrix;
            if (null == general || general.elementOrder == MatrixElementOrder.RowMajor)
            {
                general = matrix.ToGeneralMatrix();
            }

            // Beta is 1, so the product is added to the current values; factor is real to keep the
            // result self-adjoint.
            ComplexKernel.Level3.Zherk(
                this.triangleMode, TransposeOperation.None,
                this.rowCount, general.columnCount, factor, general.data,
                general.offset, general.stride, 1,
                this.data, this.offset, this.stride);

            return this;
        }

        /// <summary>
        /// Adds the outer product of the specified matrix with the conjugate of itself to the current
        /// matrix.
        /// </summary>
        /// <param name="factor">
        /// A real number by which to multiply the outer product.
        /// </param>
        /// <param name="matrix">
        /// A matrix on which the outer product is to be calculated.
        /// </param>
        /// <returns>
        /// The current matrix with the specified outer product added.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow")]
        public ComplexHermitianMatrix AddConjugateOuterProduct(double factor, ComplexMatrix matrix)
        {
            if (factor == 0)
            {
                return this;
            }

            if (matrix.rowCount != rowCount)
            {
                throw Matrix.RowMismatchException("matrix");
            }

            // The body is the same as AddOuterProduct, including TransposeOperation.None.
            var general = matrix as ComplexGeneralMatrix;
            if (null == general || general.elementOrder == MatrixElementOrder.RowMajor)
            {
                general = matrix.ToGeneralMatrix();
            }

            ComplexKernel.Level3.Zherk(
                this.triangleMode, TransposeOperation.None,
                this.rowCount, general.columnCount, factor, general.data,
                general.offset, general.stride, 1,
                this.data, this.offset, this.stride);

            return this;
        }

        /// <summary>
        /// Performs multiplication of the current matrix with the specified matrix.
        /// </summary>
        /// <param name="side">
        /// A value indicating on which side the specified matrix should be multiplied.
        /// </param>
        /// <param name="transposeA">
        /// A value indicating whether the current matrix should be
        /// transposed prior to multiplication.
        /// </param>
        /// <param name="transposeB">
        /// A value indicating whether the specified matrix should be
        /// transposed prior to multiplication.
        /// </param>
        /// <param name="matrix">
        /// The matrix with which to multiply.
        /// </param>
        /// <returns>
        /// The matrix product of the current matrix and the specified matrix.
        /// </returns>
        public override ComplexMatrix Multiply(
            MatrixOperationSide side, TransposeOperation transposeA,
            TransposeOperation transposeB, ComplexMatrix matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }

            // Multiplication with a triangular is faster if the
            // triangular is B instead.
            if (matrix is ComplexTriangularMatrix)
            {
                // The sides are swapped because the triangular matrix now takes the role of the
                // receiver.
                side = (side == MatrixOperationSide.Right)
                    ? MatrixOperationSide.Left : MatrixOperationSide.Right;
                return matrix.Multiply(side, transposeB, transposeA, this);
            }

            switch (transposeA)
            {
                case TransposeOperation.None:
                case TransposeOperation.ConjugateTranspose:
                    // The result's storage order follows whether B is used as is or transposed.
                    var matrixPackageOrder =
                        transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate
                        ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor;

                    // Calculate output dimensions
                    int resultRows, resultColumns;
                    if (side == MatrixOperationSide.Right)
                    {
                        resultRows = rowCount;
                        if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                        {
                            if (columnCount != matrix.rowCount)
                            {
                                throw new DimensionMismatchException(
                                    DimensionType.Row, "matrix", DimensionType.Column);
                            }
                            resultColumns = matrix.columnCount;
                        }
                        else
                        {
                            if (columnCount != matrix.columnCount)
                            {
                                throw Matrix.ColumnMismatchException("matrix");
                            }
                            resultColumns = matrix.rowCount;
                        }
                    }
                    else
                    {
                        resultColumns = rowCount;
                        if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                        {
                            if (matrix.columnCount != rowCount)
                            {
                                throw new DimensionMismatchException(
                                    DimensionType.Column, "matrix", DimensionType.Row);
                            }
                            resultRows = matrix.rowCount;
                        }
                        else
                        {
                            if (matrix.rowCount != rowCount)
                            {
                                throw Matrix.RowMismatchException("matrix");
                            }
                            resultRows = matrix.columnCount;
                        }
                    }

                    var generalB = matrix as ComplexGeneralMatrix;

                    if (null != generalB)
                    {
                        if (generalB.elementOrder == MatrixElementOrder.RowMajor)
                        {
                            generalB = generalB.ToGeneralMatrix();
                        }
                    }
                    else if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                    {
                        generalB = matrix.ToGeneralMatrix();
                    }
                    else
                    {
                        // Non-general B with a transpose is replaced by its explicit conjugate
                        // transpose, so the kernel sees no transpose.
                        generalB = matrix.ConjugateTranspose().ToGeneralMatrix();
                        transposeB = TransposeOperation.None;
                    }

                    var result = new ComplexGeneralMatrix(resultRows, resultColumns, matrixPackageOrder);

                    if (generalB.elementOrder == MatrixElementOrder.ColumnMajor)
                    {
                        // The side is swapped before the kernel call; the result dimensions are
                        // passed as computed.
                        side = (side == MatrixOperationSide.Right)
                            ? MatrixOperationSide.Left : MatrixOperationSide.Right;

                        ComplexKernel.Level3.Zhemm(
                            side, this.triangleMode,
                            resultRows, resultColumns, DoubleComplex.One,
                            this.data, this.offset, this.stride,
                            generalB.data, generalB.offset, generalB.stride, DoubleComplex.Zero,
                            result.data, result.offset, result.stride);
                    }
                    else
                    {
                        // In the row-major case rows and columns are swapped to match the
                        // transposed layout of B and the result.
                        ComplexKernel.Level3.Zhemm(
                            side, this.triangleMode,
                            resultColumns, resultRows, DoubleComplex.One,
                            this.data, this.offset, this.stride,
                            generalB.data, generalB.offset, generalB.stride, DoubleComplex.Zero,
                            result.data, result.offset, result.stride);
                    }

                    return result;
                default:
                    // Plain transpose and conjugate on the current matrix fall back to a
                    // general-matrix product.
                    return ToGeneralMatrix().Multiply(side, transposeA, transposeB, matrix);
            }
        }

        /// <summary>
        /// Performs multiplication of the current matrix with the specified vector.
        /// </summary>
        /// <param name="alpha">
        /// A scaling factor to apply to the product.
        /// </param>
        /// <param name="vector">
        /// The vector with which to multiply.
        /// </param>
        /// <param name="trans">
        /// A value indicating whether the current matrix should be
        /// transposed during multiplication.
        /// </param>
        /// <param name="beta">
        /// A scaling factor to apply to the original components of <paramref name="resultVector"/>.
        /// </param>
        /// <param name="resultVector">
        /// A general vector to which to add the result.
        /// </param>
        /// <returns>
        /// The specified <paramref name="resultVector"/>, after the result of multiplying
        /// the current matrix with the specified vector and scaling it by <paramref name="alpha"/>
        /// has been added to it.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override ComplexGeneralVector AddProductToVector(
            DoubleComplex alpha, ComplexVector vector, TransposeOperation trans, DoubleComplex beta,
            ComplexGeneralVector resultVector)
        {
            if (resultVector == null)
            {
                ThrowException.ArgumentNull("resultVector");
            }
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (columnCount != vector.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector", DimensionType.Column);
            }
            if (rowCount != resultVector.length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "resultVector", DimensionType.Row);
            }

            // conj(A) equals A^T for a self-adjoint A, so both take the conjugating path below.
            if (trans == TransposeOperation.Conjugate)
            {
                trans = TransposeOperation.Transpose;
            }

            var general = vector as ComplexGeneralVector;
            if (general == null)
            {
                // A transpose of a self-adjoint A equals conj(A), so A^T x = conj(A conj(x)):
                // conjugate the input, multiply, then conjugate the output.
                if (trans == TransposeOperation.Transpose)
                {
                    general = vector.Conjugate().ToGeneralVector();
                }
                else
                {
                    general = vector.ToGeneralVector();
                }
            }
            else if (trans == TransposeOperation.Transpose)
            {
                // A conjugated copy is used, so the caller's general vector is left unchanged.
                general = general.Conjugate().ToGeneralVector();
            }

            if (trans == TransposeOperation.Transpose)
            {
                // alpha A^T x + beta y = conj(conj(alpha) A conj(x) + conj(beta) conj(y)), so y and
                // the factors are conjugated before the kernel as well.
                resultVector.ToConjugate();
                alpha = alpha.Conjugate();
                beta = beta.Conjugate();
            }

            ComplexKernel.Level2.Zhemv(
                this.triangleMode,
                rowCount, alpha, data, offset, stride,
                general.data, general.offset, general.stride,
                beta, resultVector.data, resultVector.offset, resultVector.stride);

            if (trans == TransposeOperation.Transpose)
            {
                // The kernel has already added conj(beta) times the conjugated resultVector, so
                // conjugating the sum gives alpha A^T x + beta y.
                resultVector.ToConjugate();
            }

            return resultVector;
        }

        /// <summary>
        /// Returns the conjugate transpose of this matrix.
        /// </summary>
        /// <returns>
        /// The conjugate transpose of this matrix.
        /// </returns>
        public override ComplexMatrix ConjugateTranspose()
        {
            // A self-adjoint matrix equals its conjugate transpose, so a shallow copy suffices.
            return ShallowCopy();
        }

        /// <summary>
        /// Solves the equation Ax = b, by computing x for vector b.
        /// </summary>
        /// <param name="rightHandSide">
        /// A vector containing the right-hand side of the equation.
        /// </param>
        /// <param name="overwrite">
        /// A logical value indicating whether the contents of the right-hand side array or matrix
        /// can be overwritten with the result. Setting this value to <b>true</b> improve performance
        /// by reducing the total amount of memory allocated, but it should normnally
        /// be set to false to preserve the original content of the buffer provided by the caller.
        /// </param>
        /// <returns>
        /// The solution to the system of equations.
        /// </returns>
        public override ComplexGeneralVector Solve(ComplexGeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }

            // Assume matrix to be positive definite, and try to solve using Cholesky decomposition
            var cholesky = new ComplexCholeskyDecomposition(this, false);

            try
            {
                return cholesky.Solve(rightHandSide, overwrite);
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                // LU is the fallback when the Cholesky factorization finds the matrix not positive
                // definite.
                var lu = new ComplexLUDecomposition(this);
                return lu.Solve(rightHandSide, overwrite);
            }
        }

        /// <summary>
        /// Solves the equation A*X = B, by computing X for the matrix B.
        /// </summary>
        /// <param name="rightHandSide">
        /// A matrix containing the right-hand side of the equation.
        /// </param>
        /// <param name="overwrite">
        /// A logical value indicating whether the contents of the right-hand side array or matrix
        /// can be overwritten with the result. Setting this value to <b>true</b> improve performance
        /// by reducing the total amount of memory allocated, but it should normnally
        /// be set to false to preserve the original content of the buffer provided by the caller.
        /// </param>
        /// <returns>
        /// The solution to the system of equations.
        /// </returns>
        public override ComplexGeneralMatrix Solve(ComplexGeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }

            // Assume matrix to be positive definite, and try to solve using Cholesky decomposition
            var cholesky = new ComplexCholeskyDecomposition(this, false);

            try
            {
                return cholesky.Solve(rightHandSide, overwrite);
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                var lu = new ComplexLUDecomposition(this);
                return lu.Solve(rightHandSide, overwrite);
            }
        }

        /// <summary>
        /// Computes the determinant of the current.
        /// </summary>
        /// <returns>
        /// The calculated determinant.
        /// </returns>
        public override DoubleComplex GetDeterminant()
        {
            // Assume matrix to be positive definite, and try to solve using Cholesky decomposition
            var cholesky = new ComplexCholeskyDecomposition(this, false);

            try
            {
                return cholesky.GetDeterminant();
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                // Here LU gets a general-matrix copy, while Solve and GetInverse pass the matrix
                // itself.
                var lu = new ComplexLUDecomposition(ToGeneralMatrix());
                return lu.GetDeterminant();
            }
        }

        /// <summary>
        /// Calculates the inverse matrix of this instance.
        /// </summary>
        /// <returns>
        /// The inverse of this instance.
        /// </returns>
        public override ComplexMatrix GetInverse()
        {
            // Assume matrix to be positive definite, and try to solve using Cholesky decomposition
            var cholesky = new ComplexCholeskyDecomposition(this, false);

            try
            {
                return cholesky.GetInverse();
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                var lu = new ComplexLUDecomposition(this);
                var result = (ComplexGeneralMatrix)lu.GetInverse();
                // The LU inverse is dense; its array is reused and only its lower triangle is read
                // afterward.
                return new ComplexHermitianMatrix(result.rowCount, result.data, MatrixTriangleMode.Lower);
            }
        }

        /// <summary>
        /// Determines whether this matrix is singular.
        /// </summary>
        /// <returns>
        /// <b>true</b> if this instance is singular, otherwise, <b>false</b>.
        /// </returns>
        public override bool IsSingular()
        {
            // Assume matrix to be positive definite, and try to solve using Cholesky decomposition
            var cholesky = new ComplexCholeskyDecomposition(this, false);

            try
            {
                return cholesky.IsSingular();
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                var lu = new ComplexLUDecomposition(ToGeneralMatrix());
                return lu.IsSingular();
            }
        }

        /// <summary>
        /// Estimates the condition number of the matrix.
        /// </summary>
        /// <returns>
        /// An estimate of the condition number of the matrix.
        /// </returns>
        public override double EstimateConditionNumber()
        {
            // Assume matrix to be positive definite, and try to solve using Cholesky decomposition
            var cholesky = new ComplexCholeskyDecomposition(this, false);

            try
            {
                return cholesky.EstimateConditionNumber();
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                var lu = new ComplexLUDecomposition(ToGeneralMatrix());
                return lu.EstimateConditionNumber();
            }
        }

        /// <summary>
        /// Gets a real matrix containing the real parts of the components of this
        /// matrix.
        /// </summary>
        /// <returns>
        /// A real matrix containing the real parts of the corresponding components of the
        /// current matrix.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This object is returned from the function.")]
        public override Matrix GetRealPart()
        {
            var result = new SymmetricMatrix(rowCount);

            if (this.triangleMode == MatrixTriangleMode.Lower)
            {
                for (var i = 0; i < rowCount; i++)
                {
                    for (var j = 0; j <= i; j++)
                    {
                        // Only the lower triangle is set; the symmetric result fills in the
                        // mirror.
                        result.SetValue(GetValue(i, j).Re, i, j);
                    }
                }
            }
            else
            {
                for (var i = 0; i < columnCount; i++)
                {
                    for (var j = 0; j <= i; j++)
                    {
                        // Real parts are symmetric, so the upper triangle alone defines the
                        // result.
                        result.SetValue(GetValue(j, i).Re, j, i);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a real matrix containing the imaginary parts of the components of this
        /// matrix.
        /// </summary>
        /// <returns>
        /// A real matrix containing the imaginary parts of the corresponding components of
        /// the current matrix.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This object is returned from the function.")]
        public override Matrix GetImaginaryPart()
        {
            // Imaginary parts are antisymmetric, so a general matrix is needed; the diagonal stays
            // zero.
            var result = new GeneralMatrix(rowCount, columnCount);

            if (this.triangleMode == MatrixTriangleMode.Lower)
            {
                for (var i = 0; i < rowCount; i++)
                {
                    for (var j = 0; j < i; j++)
                    {
                        var temp = this.GetValue(i, j);
                        var val = temp.Im;
                        result.SetValue(val, i, j);
                        // The mirrored element is the conjugate, so its imaginary part has the
                        // opposite sign.
                        result.SetValue(-val, j, i);
                    }
                }
            }
            else
            {
                for (var j = 0; j < columnCount; j++)
                {
                    for (var i = 0; i < j; i++)
                    {
                        double val = this.GetValue(i, j).Im;
                        result.SetValue(val, i, j);
                        result.SetValue(-val, j, i);
                    }
                }
            }

            return result;
        }
    }
}
