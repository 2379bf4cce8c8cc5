using System;
using System.Collections.Generic;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>The dimensions of a matrix or linear operator, as the argument checks read them.</summary>
    internal interface BN
    {
        int RowCount { get; }
        int ColumnCount { get; }
    }

    /// <summary>The same dimensions under the name the 006 files use.</summary>
    internal interface IDB : BN { }

    /// <summary>Reads a message from the library's message table by key.</summary>
    internal static class HC
    {
        internal static string O(string key) { return Resources.GetString(key); }
    }

    /// <summary>Argument checks (the short names the library's files call them by).</summary>
    internal static class CF
    {
        internal static void O(object value, string name) { if (value == null) throw new ArgumentNullException(name); }

        /// <summary>The state of a matrix or decomposition: it must exist.</summary>
        internal static void O(IDB value, string name) { if (value == null) throw new ArgumentNullException(name); }

        internal static void O(int value, int minimum, string name) { if (value < minimum) throw new ArgumentOutOfRangeException(name); }
        internal static void O(Array value, int minimumLength, string name) { if (value.Length < minimumLength) throw new ArgumentOutOfRangeException(name); }
        internal static void O(int value, int minimum, int end, string name) { if (value < minimum || value >= end) throw new ArgumentOutOfRangeException(name); }
        internal static void O(double value, double minimum, string name) { if (value < minimum) throw new ArgumentOutOfRangeException(name); }
        internal static void Z(double value, double minimum, string name) { if (value < minimum) throw new ArgumentOutOfRangeException(name); }
        internal static void NotNull(object value, string name) { O(value, name); }
        internal static void ValidateNotNull(object value, string name) { O(value, name); }
        internal static void NotNegative(int value, string name) { O(value, 0, name); }
        internal static void NotNegative(double value, string name) { if (!(value >= 0)) throw new ArgumentOutOfRangeException(name); }
        internal static void ValidateMinimum(int value, int minimum, string name) { O(value, minimum, name); }
        internal static void IsPositive(int value, int minimum, string name) { O(value, minimum, name); }
        internal static void CheckBigger(decimal value, decimal minimum, string name) { if (value <= minimum) throw new ArgumentOutOfRangeException(name); }

        internal static void CheckVectorLengthsEqual<T>(Vector<T> x, string xName, Vector<T> y, string yName) { SameLength(x, xName, y, yName, x?.Length, y?.Length); }
        internal static void CheckVectorLengthsEqual<T>(IList<T> x, string xName, IList<T> y, string yName) { SameLength(x, xName, y, yName, x?.Count, y?.Count); }
        internal static void CB<T>(Vector<T> x, string xName, Vector<T> y, string yName) { SameLength(x, xName, y, yName, x?.Length, y?.Length); }
        internal static void CB<T>(IList<T> x, string xName, IList<T> y, string yName) { SameLength(x, xName, y, yName, x?.Count, y?.Count); }

        static void SameLength(object x, string xName, object y, string yName, int? xLength, int? yLength)
        {
            O(x, xName);
            O(y, yName);
            if (xLength != yLength) throw new DimensionMismatchException(DimensionType.Length, xName, DimensionType.Length, yName);
        }
    }

    /// <summary>Argument checks (the short names the library's files call them by).</summary>
    internal static partial class CC
    {
        internal static void O(object value, string name) { if (value == null) throw new ArgumentNullException(name); }
        internal static void O(BN value, string name) { if (value == null) throw new ArgumentNullException(name); }
        internal static void RequireNotNull(object value, string name) { O(value, name); }

        /// <summary>The attributes must allow the given mutability.</summary>
        internal static void Assert(ArrayAttributes attributes, ArrayMutability mutability)
        {
            if (((int)attributes.Mutability & (int)mutability) != (int)mutability) throw new InvalidOperationException("The array cannot be modified.");
        }
    }

    /// <summary>Exceptions for arguments whose dimensions do not match.</summary>
    internal static class DF
    {
        internal static DimensionMismatchException BB(string name, string otherName) { return new DimensionMismatchException(DimensionType.Length, name, DimensionType.Length, otherName); }
        internal static DimensionMismatchException BB(string name) { return new DimensionMismatchException(name, DimensionType.Length); }
    }
}

namespace Extreme
{
    /// <summary>Argument checks (the name the numerical-analysis files call them by).</summary>
    internal static class Guard
    {
        internal static void CheckArgumentForNull(object value, string name) { if (value == null) throw new ArgumentNullException(name); }
        internal static void NotNull(object value, string name) { if (value == null) throw new ArgumentNullException(name); }
        internal static void AtLeast(int value, int minimum, string name) { if (value < minimum) throw new ArgumentOutOfRangeException(name); }

        internal static void SameDimensions(string leftName, BN left, string rightName, BN right)
        {
            NotNull(left, leftName);
            NotNull(right, rightName);
            if (left.RowCount != right.RowCount) throw new DimensionMismatchException(DimensionType.Row, leftName, DimensionType.Row, rightName);
            if (left.ColumnCount != right.ColumnCount) throw new DimensionMismatchException(DimensionType.Column, leftName, DimensionType.Column, rightName);
        }

        internal static Exception MatrixMustBeSquare() { return new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column); }
    }
}

namespace Extreme
{
    /// <summary>Argument checks (the name the distribution and reader files call them by).</summary>
    internal static class Validation
    {
        internal static void NotNull(object value, string name) { if (value == null) throw new ArgumentNullException(name); }
        internal static void CheckParameterNull(object value, string name) { if (value == null) throw new ArgumentNullException(name); }
        internal static void Positive(int value, int minimum, string name) { if (value < minimum) throw new ArgumentOutOfRangeException(name); }
    }
}
