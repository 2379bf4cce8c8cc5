namespace Extreme
{
    using System;
    using Extreme.Mathematics;

    /// <summary>
    /// Builds and throws the exceptions the library reports.
    /// </summary>
    internal static class ThrowHelper
    {
        public static Exception LengthMismatch(string paramName, string otherParamName)
        {
            return new DimensionMismatchException(DimensionType.Length, paramName, DimensionType.Length, otherParamName);
        }

        public static void ThrowLengthMismatch(string paramName) { throw new DimensionMismatchException(DimensionType.Length, paramName, DimensionType.Length); }
        public static void ThrowLengthMismatch(string paramName, string otherParamName) { throw LengthMismatch(paramName, otherParamName); }
        public static void ThrowLengthsMatch(string paramName, string otherParamName) { throw LengthMismatch(paramName, otherParamName); }
        public static void ThrowLengthsMustBeEqual(string paramName) { ThrowLengthMismatch(paramName); }
        public static void ThrowLengthCheck(string paramName) { ThrowLengthMismatch(paramName); }
        public static void ThrowVectorLengthsMustBeEqual(string paramName, string otherParamName) { throw LengthMismatch(paramName, otherParamName); }
        public static void ThrowVectorDimensionException(string paramName) { ThrowLengthMismatch(paramName); }
        public static void ThrowVectorDimensionException(string paramName, string otherParamName) { throw LengthMismatch(paramName, otherParamName); }
        public static void ThrowDimensionMismatch(string paramName) { ThrowLengthMismatch(paramName); }
        public static void ThrowDimensionMismatch(string paramName, string otherParamName) { throw LengthMismatch(paramName, otherParamName); }
        public static void ThrowDimensionsDoNotAgree(string paramName) { ThrowLengthMismatch(paramName); }
        public static void ThrowDimensionsDoNotAgree(string paramName, string otherParamName) { throw LengthMismatch(paramName, otherParamName); }

        public static void ThrowArgumentException(string message) { throw new ArgumentException(message); }
        public static void ThrowNotSupported() { throw new NotSupportedException(); }
        public static void ThrowNotSupported(string message) { throw new NotSupportedException(message); }
        public static void ThrowInvalidOperation() { throw new InvalidOperationException(); }
        public static void ThrowInvalidOperation(string message) { throw new InvalidOperationException(message); }
        public static void ThrowInternalError(string message) { throw new InvalidOperationException(message); }
        public static void ThrowImmutableCollectionException() { throw new NotSupportedException("The collection is read-only."); }
        public static void ThrowFftNotRealValued() { throw new InvalidOperationException("The FFT is not real-valued."); }
        public static void ThrowFftCommitted() { throw new InvalidOperationException("The FFT has been committed; its parameters can no longer be changed."); }
    }
}
