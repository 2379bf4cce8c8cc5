namespace Extreme
{
    using System;

    /// <summary>
    /// Argument checks.
    /// </summary>
    internal static partial class Require
    {
        public static void ArgumentNotNull(object value, string paramName)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
        }

        public static void ReferenceArgumentNotNull(object value, string paramName) { ArgumentNotNull(value, paramName); }
        public static void NotNull(object value, string paramName) { ArgumentNotNull(value, paramName); }

        public static void ArgumentGreaterOrEqual<T>(T value, T lowerBound, string paramName) where T : IComparable<T>
        {
            if (value.CompareTo(lowerBound) < 0)
                throw new ArgumentOutOfRangeException(paramName, value, "The value must be greater than or equal to " + lowerBound + ".");
        }

        public static void ArgumentGreaterThanOrEqual<T>(T value, T lowerBound, string paramName) where T : IComparable<T> { ArgumentGreaterOrEqual(value, lowerBound, paramName); }
        public static void ValueNotLessThan<T>(T value, T lowerBound, string paramName) where T : IComparable<T> { ArgumentGreaterOrEqual(value, lowerBound, paramName); }
        public static void ArgumentNotNegative<T>(T value, T zero, string paramName) where T : IComparable<T> { ArgumentGreaterOrEqual(value, zero, paramName); }
    }
}
