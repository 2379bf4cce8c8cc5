using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

// Curve.cs and CurveFitter.cs name this namespace in a using; nothing else lives in it.
namespace Extreme.Mathematics.Curves.Optimization { }

namespace Extreme
{
    internal static partial class WE
    {
        /// <summary>A unit-stride slice over the whole array (no copy).</summary>
        internal static ArraySlice<T> Z<T>(T[] values) { return new ArraySlice<T>(values); }
    }
}

namespace Extreme.Mathematics
{
    public static partial class Vector
    {
        /// <summary>A dense vector over <paramref name="storage"/> (no copy).</summary>
        public static DenseVector<T> Create<T>(int length, ArraySlice<T> storage, ArrayMutability mutability)
        {
            return new DenseVector<T>(length, storage);
        }
    }

    internal static class CurveAttributeExtensions
    {
        /// <summary>Parameter vectors hold no missing values: drops the missing-value check.</summary>
        internal static ArrayAttributes O(this ArrayAttributes attributes)
        {
            return attributes.WithCheckForMissingValue(false);
        }
    }
}

// In the root namespace, where the curve classes find it and programs that also use System.Drawing do not.
namespace Extreme
{
    /// <summary>A point (x, y) in the plane.</summary>
    [Serializable]
    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }

        public double X { get; set; }

        public double Y { get; set; }
    }
}

namespace Extreme
{
    internal static partial class ExceptionHelper
    {
        /// <summary>The argument does not have the dimension required.</summary>
        public static DimensionMismatchException DifferentDimensions(string paramName)
        {
            return new DimensionMismatchException(paramName, DimensionType.Length);
        }
    }

    internal static partial class ArrayHelper
    {
        /// <summary>An array of <paramref name="length"/> elements, element i being <paramref name="generator"/>(i).</summary>
        public static T[] FillElements<T>(int length, Func<int, T> generator)
        {
            var result = new T[length];
            for (int i = 0; i < length; i++) result[i] = generator(i);
            return result;
        }
    }

    internal static class CodeContract
    {
        public static void RequiresArgumentNotNull(object value, string paramName)
        {
            if (value == null) throw new ArgumentNullException(paramName);
        }
    }

    internal static class SortHelper
    {
        /// <summary>Sorts <paramref name="keys"/> ascending and applies the same permutation to <paramref name="items"/>.</summary>
        public static void SortKeysAndItems<T>(T[] keys, T[] items)
        {
            Array.Sort(keys, items);
        }
    }
}

namespace Extreme.Mathematics
{
    /// <summary>The result of a calculation lost all significant digits.</summary>
    [Serializable]
    public class TotalLossOfPrecisionException : ArithmeticException
    {
        public TotalLossOfPrecisionException() { }

        public TotalLossOfPrecisionException(string message) : base(message) { }

        public TotalLossOfPrecisionException(string message, Exception innerException) : base(message, innerException) { }
    }
}

namespace Extreme
{
    internal static partial class Check
    {
        public static void ArgumentNotNull(object value, string paramName)
        {
            if (value == null) throw new ArgumentNullException(paramName);
        }

        public static void ArgumentNotNegative(int value, string paramName)
        {
            if (value < 0) throw new ArgumentOutOfRangeException(paramName);
        }
    }
}

namespace Extreme
{
    internal static partial class ExceptionHelper
    {
        /// <summary>The two arguments do not have the same dimension.</summary>
        public static DimensionMismatchException DifferentDimensions(string paramName, string otherParamName)
        {
            return new DimensionMismatchException(paramName, otherParamName);
        }

        public static void ThrowIfNull(object value, string paramName)
        {
            if (value == null) throw new ArgumentNullException(paramName);
        }
    }
}
