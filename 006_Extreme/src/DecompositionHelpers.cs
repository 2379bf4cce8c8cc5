using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

// Members that the QR and singular value decomposition classes call and the helper classes lacked.
namespace Extreme
{
    internal static partial class Check
    {
        /// <summary>The decomposition must still have its base matrix.</summary>
        public static void ObjectDisposed<T>(Decomposition<T> decomposition)
        {
            if (decomposition.BaseMatrix == null) throw new ObjectDisposedException(decomposition.GetType().Name);
        }
    }

    internal static partial class ExceptionHelper
    {
        static readonly ExceptionFactory create = new ExceptionFactory();

        /// <summary>Creates the exceptions for arguments whose dimensions do not match the decomposed matrix.</summary>
        public static ExceptionFactory Create { get { return create; } }

        internal sealed class ExceptionFactory
        {
            public DimensionMismatchException NumberOfRowsMustMatch(string paramName) { return new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row); }
            public DimensionMismatchException NumberOfColumnsMustMatch(string paramName) { return new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Column); }
            public DimensionMismatchException LengthMustMatch(string paramName) { return new DimensionMismatchException(DimensionType.Length, paramName, DimensionType.Length); }
        }
    }

    internal static partial class CC
    {
        /// <summary>The value must lie in [minValue, maxValue).</summary>
        internal static void RequireInRange(int value, int minValue, int maxValue, string name)
        {
            if (value < minValue || value >= maxValue) throw new ArgumentOutOfRangeException(name);
        }
    }
}

namespace Extreme.Mathematics
{
    public abstract partial class LinearOperator<T>
    {
        /// <summary>result = op(matrix) * right; <paramref name="result"/> may be <paramref name="right"/> itself.</summary>
        public static Matrix<T> MultiplyInto(Matrix<T> matrix, TransposeOperation transpose, Matrix<T> right, Matrix<T> result)
        {
            if (result != null && !ReferenceEquals(result, right)) return Matrix.MultiplyInto(matrix, transpose, right, result);
            Matrix<T> product = Matrix.MultiplyInto(matrix, transpose, right, null);
            if (result == null) return product;
            product.CopyTo(result);
            return result;
        }
    }
}
