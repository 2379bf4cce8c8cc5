using System;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

// What the decompositions that run on the provider's DecompositionOperations call and no file holds: the constructors
// of their implicit orthogonal factors (the other parts of those partial classes), the transpose flags of a matrix's
// attributes, the dimensions of a matrix under an operation, and the exceptions and argument checks they throw.
namespace Extreme
{
    internal sealed partial class ULB<A>
    {
        private partial class TLB
        {
            /// <summary>The orthogonal factor Q of <paramref name="decomposition"/>: m×m, or m×n when thin.</summary>
            public TLB(ULB<A> decomposition, bool thin)
                : base(decomposition.BaseMatrix.RowCount,
                      thin ? decomposition.BaseMatrix.ColumnCount : decomposition.BaseMatrix.RowCount,
                      ArrayAttributes.Default | ArrayAttributes.Full)
            {
                this.decomposition = decomposition;
                this.thin = thin;
            }
        }
    }

    internal sealed partial class BLB<A>
    {
        partial class ALB
        {
            /// <summary>The unitary factor Q of <paramref name="decomposition"/>: n×n, or m×n when thin.</summary>
            public ALB(BLB<A> decomposition, bool thin)
                : base(thin ? decomposition.BaseMatrix.RowCount : decomposition.BaseMatrix.ColumnCount,
                      decomposition.BaseMatrix.ColumnCount, ArrayAttributes.Default | ArrayAttributes.Full)
            {
                dec = decomposition;
                _columnwiseMultiplyMatricesIndependently = thin;
            }
        }
    }

    /// <summary>The transpose and conjugate flags of matrix attributes, and operations combined with a transpose.</summary>
    internal static class TransposeAttributes
    {
        /// <summary>The attributes of the transpose: the transpose flag toggled; with <paramref name="swapTriangle"/>
        /// the stored triangle also changes sides.</summary>
        internal static ArrayAttributes SetTransposeProperties(this ArrayAttributes attributes, bool swapTriangle)
        {
            attributes ^= ArrayAttributes.Transposed;
            if (swapTriangle && attributes.StoredTriangle != MatrixTriangle.Both)
                attributes ^= ArrayAttributes.StoredInUpperTriangle | ArrayAttributes.StoredInLowerTriangle;
            return attributes;
        }

        internal static ArrayAttributes AB(this ArrayAttributes attributes, bool swapTriangle) { return SetTransposeProperties(attributes, swapTriangle); }

        /// <summary>The attributes of the conjugate transpose: the transpose and conjugate flags toggled.</summary>
        internal static ArrayAttributes ConjugateTranspose(this ArrayAttributes attributes, bool swapTriangle)
        {
            return SetTransposeProperties(attributes, swapTriangle) ^ ArrayAttributes.Conjugated;
        }

        /// <summary>The operation followed by a transpose.</summary>
        internal static TransposeOperation AsTransposing(this TransposeOperation operation) { return operation.ToggleTranspose(); }

        /// <summary>The operation followed by a conjugate transpose.</summary>
        internal static TransposeOperation AsConjugating(this TransposeOperation operation) { return operation.ToggleConjugateTranspose(); }

        /// <summary>The attributes with the index the vector's elements are keyed by.</summary>
        internal static IndexedAttributes Add(this ArrayAttributes attributes, IIndex index) { return new IndexedAttributes(attributes, index); }
    }

    /// <summary>Attributes of a vector together with its index.</summary>
    internal struct IndexedAttributes
    {
        internal IndexedAttributes(ArrayAttributes attributes, IIndex index) { Attributes = attributes; Index = index; }
        internal ArrayAttributes Attributes { get; }
        internal IIndex Index { get; }
    }

    /// <summary>Exceptions for vectors that do not fit each other.</summary>
    internal static class VectorExceptions
    {
        internal static ArgumentException CreateIncompatibleVector(string name, string otherName) { return ExceptionHelper.UnequalLengths(name, otherName); }
    }

    /// <summary>Exceptions for matrices whose rows or columns do not match.</summary>
    internal static class MatrixExceptions
    {
        internal static DimensionMismatchException CreateRowCountMismatch(string name) { return ExceptionFactory.RowMismatch(name); }
        internal static DimensionMismatchException CreateRowCountMismatch(string name, string otherName) { return ExceptionFactory.RowMismatch(otherName, name); }
        internal static DimensionMismatchException CreateColumnCountMismatch(string name, string otherName) { return ExceptionFactory.ColumnMismatch(name, otherName); }
    }

    /// <summary>Argument checks of the generalized decompositions.</summary>
    internal static class AssertHelpers
    {
        internal static void ArgumentNotNull(object value, string name) { if (value == null) throw new ArgumentNullException(name); }

        /// <summary>The two matrices must have the same dimensions.</summary>
        internal static void AssertArgumentsEqual<T>(Matrix<T> matrix, string name, Matrix<T> other, string otherName)
        {
            matrix.EG(name, other, otherName);
        }
    }
}

namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T>
    {
        /// <summary>The attributes that say whether the matrix stands for a transpose or conjugate transpose.</summary>
        internal ArrayAttributes TransposeState { get { return Attributes; } }

        /// <summary>The number of rows of op(this).</summary>
        internal int GetRowCount(TransposeOperation operation) { return operation.IsTranspose() ? ColumnCount : RowCount; }

        /// <summary>The number of columns of op(this).</summary>
        internal int GetColumnCount(TransposeOperation operation) { return operation.IsTranspose() ? RowCount : ColumnCount; }
    }

    public abstract partial class Vector<T>
    {
        /// <summary>Sets the attributes and the index, plus <paramref name="added"/>; returns this vector.</summary>
        internal Vector<T> SetAttributes(IndexedAttributes attributes, ArrayAttributes added)
        {
            Attributes = attributes.Attributes | added;
            Index = attributes.Index;
            return this;
        }
    }

    public static partial class Vector
    {
        /// <summary>The exception for a vector whose length does not fit.</summary>
        internal static DimensionMismatchException CreateDimensionMismatch(string name) { return new DimensionMismatchException(DimensionType.Length, name, DimensionType.Length); }

        internal static DimensionMismatchException O(string name) { return CreateDimensionMismatch(name); }
    }

    public static partial class Matrix
    {
        /// <summary>The symmetric matrix whose <paramref name="triangle"/> is that of <paramref name="matrix"/>, in new storage.</summary>
        public static SymmetricMatrix<T> ExtractSymmetric<T>(Matrix<T> matrix, MatrixTriangle triangle, bool copy)
        {
            return ExtractSymmetric(matrix, matrix.RowCount, 0, 0, triangle);
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    public partial class SymmetricMatrix<T>
    {
        /// <summary>The lower triangle, read through the symmetry from the stored triangle.</summary>
        public TriangularMatrix<T> ExtractLowerTriangle() { return Matrix.ExtractLowerTriangle(this); }
    }
}

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class LinearAlgebraOperations
    {
        /// <summary>The norm of a symmetric matrix of which one triangle of <paramref name="a"/> is stored.</summary>
        internal static T SymmetricMatrixNorm<T>(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<T> a)
        {
            T result = Operations<T>.Zero;
            var sums = new T[n];
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                {
                    bool stored = storedTriangle == MatrixTriangle.Lower ? i >= j : i <= j;
                    T modulus = Operations<T>.Abs(stored ? a[i, j] : a[j, i]);
                    if (norm == MatrixNorm.FrobeniusNorm) result = Operations<T>.Add(result, Operations<T>.Multiply(modulus, modulus));
                    else if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.InfinityNorm) sums[j] = Operations<T>.Add(sums[j], modulus);
                    else result = Operations<T>.Max(result, modulus);
                }
            if (norm == MatrixNorm.FrobeniusNorm) return Operations<T>.Sqrt(result);
            if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.InfinityNorm)
                foreach (T sum in sums) result = Operations<T>.Max(result, sum);
            return result;
        }
    }
}

namespace Extreme
{
    /// <summary>The options that the InternalExtensions of arraya_a.cs intersect, toggle and keep; no other file names them.</summary>
    [Flags]
    internal enum PK
    {
        DB = 1,
        EB = 2
    }
}
