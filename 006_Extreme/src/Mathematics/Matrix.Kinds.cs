using System;
using System.Runtime.Serialization;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public abstract partial class Vector<T>
    {
        /// <summary>Replaces each component by its complex conjugate.</summary>
        public virtual Vector<T> ConjugateInPlace()
        {
            for (int i = 0; i < Length; i++)
                SetValue(Operations<T>.Conjugate(GetValue(i)), i);
            return this;
        }
    }

    public abstract partial class Matrix<T>
    {
        /// <summary>Ranks matrix kinds in mixed products: the higher one carries out the product.</summary>
        public virtual int Precedence => 0;

        /// <summary>result = productFactor · op(leftFactor) · op(this).</summary>
        protected virtual Matrix<T> MultiplyAsRightCore(T productFactor, Matrix<T> leftFactor,
            TransposeOperation leftOperation, TransposeOperation rightOperation, Matrix<T> result)
        {
            Matrix<T> left = Op(leftFactor, leftOperation), right = Op(this, rightOperation);
            Matrix<T> product = Matrix.Multiply(left, right).MultiplyInPlace(productFactor);
            if (result == null) return product;
            return product.CopyTo(result, TransposeOperation.None);
        }

        /// <summary>A copy of the submatrix with the operation applied.</summary>
        public virtual Matrix<T> GetSubmatrix(int startRow, int endRow, int rowStride, int startColumn, int endColumn, int columnStride,
            TransposeOperation transposeOperation)
        {
            return Op(GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn, columnStride, Intent.WritableCopy), transposeOperation);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("rowCount", RowCount);
            info.AddValue("columnCount", ColumnCount);
        }

        static Matrix<T> Op(Matrix<T> m, TransposeOperation operation)
        {
            if (operation == TransposeOperation.Transpose) return m.Transpose();
            if (operation == TransposeOperation.ConjugateTranspose) return m.ConjugateTranspose();
            if (operation == TransposeOperation.Conjugate) return m.ConjugateTranspose().Transpose();
            return m;
        }
    }
}

namespace Extreme.Mathematics
{
    public abstract partial class Vector<T>
    {
        /// <summary>Creates a vector whose components all have the same value.</summary>
        public static Vector<T> CreateConstant(int length, T value) { return Vector.CreateConstant(length, value); }
    }
}

namespace Extreme.Mathematics
{
    public static partial class Matrix
    {
        /// <summary>An upper triangular matrix over existing column-major storage (shared, not copied).</summary>
        public static TriangularMatrix<T> CreateUpperTriangular<T>(int rowCount, int columnCount, Extreme.Collections.Array2D<T> storage,
            MatrixDiagonal diagonal, MatrixElementOrder elementOrder)
        {
            return new TriangularMatrix<T>(MatrixTriangle.Upper, rowCount, columnCount, storage, diagonal);
        }
    }
}
