using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    /// <summary>
    /// The base class of objects that act on vectors as a matrix does: matrices, decompositions
    /// and preconditioners. Derived classes supply the product in <see cref="MultiplyAsLeftCore"/>.
    /// </summary>
    [Serializable]
    public abstract partial class LinearOperator<T> : IDB
    {
        int rowCount, columnCount;

        protected LinearOperator(int rowCount, int columnCount)
        {
            if (rowCount < 0) throw new ArgumentOutOfRangeException("rowCount");
            if (columnCount < 0) throw new ArgumentOutOfRangeException("columnCount");
            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        public virtual int RowCount { get { return rowCount; } }
        public virtual int ColumnCount { get { return columnCount; } }

        /// <summary>Sets the dimensions (for operators whose size is known only later).</summary>
        protected void SetDimensions(int rowCount, int columnCount) { this.rowCount = rowCount; this.columnCount = columnCount; }

        /// <summary>result = op(this) * right; result has the right length.</summary>
        protected abstract Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result);

        /// <summary>result = leftFactor * left + productFactor * op(this) * rightFactor.</summary>
        protected virtual Vector<T> MultiplyAndAddAsLeftFactorCore(T leftFactor, Vector<T> left, T productFactor,
            TransposeOperation transpose, Vector<T> rightFactor, Vector<T> result)
        {
            Vector<T> product = MultiplyAsLeftCore(transpose, rightFactor, new DenseVector<T>(ResultLength(transpose)));
            for (int i = 0; i < result.Length; i++)
            {
                T value = Operations<T>.Multiply(productFactor, product.GetValue(i));
                if (left != null) value = Operations<T>.Add(value, Operations<T>.Multiply(leftFactor, left.GetValue(i)));
                result.SetValue(value, i);
            }
            return result;
        }

        /// <summary>result = op(this) * right, column by column through the vector product.</summary>
        protected virtual Matrix<T> MultiplyAsLeftCore(TransposeOperation transpose, Matrix<T> right, Matrix<T> result)
        {
            if (result == null) result = Matrix.Create<T>(ResultLength(transpose), right.ColumnCount);
            for (int j = 0; j < right.ColumnCount; j++)
                MultiplyAsLeftCore(transpose, right.GetColumn(j).ToDenseVector(), result.GetColumn(j));
            return result;
        }

        int ResultLength(TransposeOperation transpose) { return transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate ? RowCount : ColumnCount; }
        int OperandLength(TransposeOperation transpose) { return transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate ? ColumnCount : RowCount; }

        public Vector<T> Multiply(Vector<T> vector) { return MultiplyInto(this, TransposeOperation.None, vector, null); }
        public Vector<T> Multiply(TransposeOperation transpose, Vector<T> vector) { return MultiplyInto(this, transpose, vector, null); }

        public static Vector<T> MultiplyInto(LinearOperator<T> matrix, Vector<T> vector, Vector<T> result)
        {
            return MultiplyInto(matrix, TransposeOperation.None, vector, result);
        }

        /// <summary>result = op(matrix) * vector; a new vector when result is null.</summary>
        public static Vector<T> MultiplyInto(LinearOperator<T> matrix, TransposeOperation transpose, Vector<T> vector, Vector<T> result)
        {
            if (matrix == null) throw new ArgumentNullException("matrix");
            if (vector == null) throw new ArgumentNullException("vector");
            if (vector.Length != matrix.OperandLength(transpose)) throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
            if (result == null) result = new DenseVector<T>(matrix.ResultLength(transpose));
            else if (result.Length != matrix.ResultLength(transpose)) throw new DimensionMismatchException(DimensionType.Length, "result", DimensionType.Row);
            return matrix.MultiplyAsLeftCore(transpose, vector, result);
        }

        /// <summary>result = leftFactor * result + productFactor * op(this) * vector.</summary>
        public Vector<T> MultiplyAndAdd(T productFactor, TransposeOperation transpose, Vector<T> vector, T leftFactor, Vector<T> result)
        {
            return MultiplyAndAddAsLeftFactorCore(leftFactor, result, productFactor, transpose, vector, result);
        }

        public Vector<T> AddProductToVector(T productFactor, Vector<T> vector, TransposeOperation transpose, T leftFactor, Vector<T> result)
        {
            return MultiplyAndAdd(productFactor, transpose, vector, leftFactor, result);
        }

        public Vector<T> Solve(Vector<T> rightHandSide) { return SolveInto(TransposeOperation.None, rightHandSide, null); }
        public Vector<T> Solve(Vector<T> rightHandSide, bool overwrite) { return SolveInto(TransposeOperation.None, rightHandSide, overwrite ? rightHandSide : null); }
        public Vector<T> SolveInto(Vector<T> rightHandSide, Vector<T> result) { return SolveInto(TransposeOperation.None, rightHandSide, result); }
        public Matrix<T> Solve(Matrix<T> rightHandSide) { return SolveInto(TransposeOperation.None, rightHandSide, null); }
        public Matrix<T> Solve(Matrix<T> rightHandSide, bool overwrite) { return SolveInto(TransposeOperation.None, rightHandSide, overwrite ? rightHandSide : null); }
        public Matrix<T> SolveInto(Matrix<T> rightHandSide, Matrix<T> result) { return SolveInto(TransposeOperation.None, rightHandSide, result); }

        public virtual Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            throw new NotSupportedException();
        }

        /// <summary>Solves column by column through the vector overload.</summary>
        public virtual Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
        {
            if (rightHandSide == null) throw new ArgumentNullException("rightHandSide");
            if (result == null) result = Matrix.Create<T>(ColumnCount, rightHandSide.ColumnCount);
            for (int j = 0; j < rightHandSide.ColumnCount; j++)
                SolveInto(operation, rightHandSide.GetColumn(j).ToDenseVector(), null).CopyTo(result.GetColumn(j));
            return result;
        }

        public virtual Vector<T> LeastSquaresSolveInto(Vector<T> rightHandSide, Vector<T> result) { throw new NotSupportedException(); }
        public Vector<T> LeastSquaresSolve(Vector<T> rightHandSide) { return LeastSquaresSolveInto(rightHandSide, null); }

        /// <summary>Solves column by column through the vector overload.</summary>
        public virtual Matrix<T> LeastSquaresSolveInto(Matrix<T> rightHandSide, Matrix<T> result)
        {
            if (rightHandSide == null) throw new ArgumentNullException("rightHandSide");
            if (result == null) result = Matrix.Create<T>(ColumnCount, rightHandSide.ColumnCount);
            for (int j = 0; j < rightHandSide.ColumnCount; j++)
                LeastSquaresSolveInto(rightHandSide.GetColumn(j).ToDenseVector(), null).CopyTo(result.GetColumn(j));
            return result;
        }

        public Matrix<T> LeastSquaresSolve(Matrix<T> rightHandSide) { return LeastSquaresSolveInto(rightHandSide, null); }

        public virtual T GetDeterminant() { throw new NotSupportedException(); }
        public Matrix<T> GetInverse() { return GetInverse(false); }
        public virtual Matrix<T> GetInverse(bool overwrite) { throw new NotSupportedException(); }
        public virtual bool IsSingular() { throw new NotSupportedException(); }
        public virtual T EstimateConditionNumber() { throw new NotSupportedException(); }
        public virtual int Rank(T tolerance) { throw new NotSupportedException(); }
        public int Rank() { return Rank(Operations<T>.FromInt32(-1)); }

        public static void CheckInstances(object value, string paramName) { if (value == null) throw new ArgumentNullException(paramName); }
        public static void VerifyRightHandSide(object value, string paramName) { if (value == null) throw new ArgumentNullException(paramName); }
    }
}
