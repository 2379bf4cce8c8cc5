using System;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>Argument checks of the transforms: a length that differs from the transform's is a dimension mismatch.</summary>
    internal static class PerformanceGoalException
    {
        public static void ThrowIf(bool mismatch, string paramName)
        {
            if (mismatch)
                throw new DimensionMismatchException(paramName, DimensionType.Length);
        }

        public static DimensionMismatchException CreateForSameSizeRequired(string paramName, string otherParamName)
        {
            return DimensionMismatchException.MustBeEqualArgument(paramName, otherParamName);
        }
    }

    /// <summary>Exceptions for bad arguments, by kind.</summary>
    internal static partial class Error
    {
        public static DimensionMismatchException OutputMustMatchInputLength(string inputName, string outputName)
        {
            return DimensionMismatchException.MustBeEqualArgument(outputName, inputName);
        }

        public static DimensionMismatchException MatrixMustBeSquare(string paramName)
        {
            return new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Column);
        }
    }

    internal static partial class ArgumentChecks
    {
        /// <summary>Returns the value if it is positive; otherwise throws.</summary>
        public static int VerifyIsPositive(this int value)
        {
            if (value <= 0)
                throw new ArgumentOutOfRangeException(nameof(value), value, "The value must be positive.");
            return value;
        }
    }
}

namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T>
    {
        public Matrix<T> DivideInPlace(T divisor) { return MultiplyInPlace(Operations<T>.Reciprocal(divisor)); }
    }
}
