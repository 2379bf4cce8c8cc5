using System;
using System.Collections.ObjectModel;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// The base class of matrix decompositions: the decomposed matrix acts as the product of its
    /// <see cref="Factors"/>, computed on demand by <see cref="Decompose"/>.
    /// </summary>
    public abstract class Decomposition<T> : LinearOperator<T>
    {
        readonly Matrix<T> matrix;
        bool overwrite;
        bool done;
        bool singular;

        protected Decomposition(Matrix<T> matrix, bool overwrite)
            : base(matrix.RowCount, matrix.ColumnCount)
        {
            this.matrix = matrix;
            this.overwrite = overwrite;
        }

        public abstract ReadOnlyCollection<Matrix<T>> Factors { get; }

        public virtual void Decompose() { }

        public Matrix<T> BaseMatrix { get { return matrix; } }

        protected bool Done { get { return done; } set { done = value; } }

        public bool Overwrite
        {
            get { return overwrite; }
            set
            {
                if (done) throw new InvalidOperationException("The decomposition has already been computed.");
                overwrite = value;
            }
        }

        protected void SetSingular() { singular = true; }

        /// <summary>A negative threshold becomes epsilon times the larger dimension times the norm.</summary>
        internal static void SetThreshold(ref T threshold, Matrix<T> matrix, T norm)
        {
            SetThreshold(ref threshold, matrix, norm, matrix.RowCount, matrix.ColumnCount);
        }

        static void SetThreshold(ref T threshold, Matrix<T> matrix, T norm, int rowCount, int columnCount)
        {
            if (Operations<T>.Sign(threshold) < 0)
                threshold = Operations<T>.Multiply(Operations<T>.Multiply(Operations<T>.Epsilon,
                    Operations<T>.FromInt32(Math.Max(rowCount, columnCount))), norm);
        }

        /// <summary>Same as <see cref="SetThreshold"/>: a negative tolerance becomes the default rank tolerance.</summary>
        internal static void EnsureRankTolerance(ref T tolerance, Matrix<T> matrix, T norm) { SetThreshold(ref tolerance, matrix, norm); }
        internal static void CheckTolerance(ref T tolerance, Matrix<T> matrix, T norm) { SetThreshold(ref tolerance, matrix, norm); }

        /// <summary><see cref="SetThreshold"/> for a complex matrix, whose tolerance and norm are real.</summary>
        internal static void EG<TReal>(ref TReal tolerance, Matrix<T> matrix, TReal norm) { Decomposition<TReal>.SetThreshold(ref tolerance, null, norm, matrix.RowCount, matrix.ColumnCount); }
        internal static void RG<TReal>(ref TReal tolerance, Matrix<T> matrix, TReal norm) { EG(ref tolerance, matrix, norm); }

        /// <summary>The decomposition must still have its base matrix.</summary>
        protected void CheckDisposed() { if (matrix == null) throw new ObjectDisposedException(GetType().Name); }

        protected void CheckRightHandSide(Vector<T> rightHandSide) { if (rightHandSide == null) throw new ArgumentNullException("rightHandSide"); }
        protected void CheckRightHandSide(Matrix<T> rightHandSide) { if (rightHandSide == null) throw new ArgumentNullException("rightHandSide"); }

        public override bool IsSingular()
        {
            Decompose();
            return singular;
        }

        /// <summary>Applies the factors, last first (first first for a transpose).</summary>
        protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
        {
            var factors = Factors;
            bool transposed = transpose == TransposeOperation.Transpose || transpose == TransposeOperation.ConjugateTranspose;
            Vector<T> current = right;
            for (int k = 0; k < factors.Count; k++)
            {
                Matrix<T> factor = factors[transposed ? k : factors.Count - 1 - k];
                current = LinearOperator<T>.MultiplyInto(factor, transpose, current, null);
            }
            return current.CopyTo(result);
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>The Cholesky decomposition computed by the managed algorithm of its base class.</summary>
    internal sealed class ManagedCholeskyDecomposition<T> : CholeskyDecomposition<T>
    {
        internal ManagedCholeskyDecomposition(Matrix<T> matrix, bool overwrite) : base(matrix, overwrite) { }
    }
}
