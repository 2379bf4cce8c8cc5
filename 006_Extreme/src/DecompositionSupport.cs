using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    // The decompositions read a matrix's attributes, and check the sizes of two matrices, under
    // these short names.
    public abstract partial class Matrix<T>
    {
        internal ArrayAttributes SG { get { return Attributes; } set { Attributes = value; } }
        internal ArrayAttributes FG { get { return Attributes; } }

        /// <summary>Throws when <paramref name="other"/> has other dimensions than this matrix.</summary>
        internal void EG<U>(string name, Matrix<U> other, string otherName)
        {
            if (RowCount != other.RowCount) throw new DimensionMismatchException(DimensionType.Row, name, DimensionType.Row, otherName);
            if (ColumnCount != other.ColumnCount) throw new DimensionMismatchException(DimensionType.Column, name, DimensionType.Column, otherName);
        }

        internal void RG<U>(string name, Matrix<U> other, string otherName) { EG(name, other, otherName); }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    public partial struct PivotVector
    {
        /// <summary>The pivots as the LAPACK routines take them (one-based row numbers).</summary>
        internal Array1D<int> O { get { return new Array1D<int>(Pivots, 0); } }
        internal Array1D<int> PivotStorage { get { return O; } }
    }
}

namespace Extreme.Mathematics
{
    public static partial class Vector
    {
        /// <summary>The smallest modulus of the elements of a complex vector.</summary>
        public static T AbsoluteMin<T>(Vector<Complex<T>> vector)
        {
            T min = Operations<T>.PositiveInfinity;
            for (int i = 0; i < vector.Length; i++)
            {
                T modulus = vector[i].Magnitude;
                if (Operations<T>.LessThan(modulus, min)) min = modulus;
            }
            return min;
        }
    }
}

namespace Extreme
{
    internal static partial class CC
    {
        internal static void O<T>(Vector<T> vector, int length, string name)
        {
            O(vector, name);
            if (vector.Length < length) throw new DimensionMismatchException(DimensionType.Length, name, DimensionType.Length);
        }
    }

    /// <summary>Exceptions for vectors of unequal length.</summary>
    internal static class DC
    {
        internal static ArgumentException AB(string name, string otherName) { return ExceptionHelper.UnequalLengths(name, otherName); }
    }

    /// <summary>Exceptions for matrices with unequal numbers of rows (O) or columns (V).</summary>
    internal static class CN
    {
        internal static DimensionMismatchException O(string name) { return ExceptionFactory.RowMismatch(name); }
        internal static DimensionMismatchException O(string name, string otherName) { return ExceptionFactory.RowMismatch(otherName, name); }
        internal static DimensionMismatchException V(string name, string otherName) { return ExceptionFactory.ColumnMismatch(name, otherName); }
    }

    /// <summary>Exceptions for arguments whose rows (O) or columns (Z) do not match.</summary>
    internal static class JDB
    {
        internal static DimensionMismatchException O(string name) { return ExceptionFactory.RowMismatch(name); }
        internal static DimensionMismatchException O(string name, string otherName) { return ExceptionFactory.RowMismatch(otherName, name); }
        internal static DimensionMismatchException Z(string name, string otherName) { return ExceptionFactory.ColumnMismatch(name, otherName); }
    }

    internal static partial class ExceptionFactory
    {
        public static DimensionMismatchException DimensionMismatch(string paramName) { return RowMismatch(paramName); }
    }

    /// <summary>Argument checks of the decompositions.</summary>
    internal static partial class Throw
    {
        internal static void Null(object value, string name) { if (value == null) throw new ArgumentNullException(name); }
        internal static void BadArgumentOperation(object value, string name) { if (value == null) throw new ArgumentNullException(name); }
    }

    /// <summary>Argument checks of the decompositions.</summary>
    internal static partial class Arguments
    {
        internal static void CheckNotNull(object value, string name) { if (value == null) throw new ArgumentNullException(name); }
        internal static void CheckDecomposable(object value, string name) { if (value == null) throw new ArgumentNullException(name); }

        internal static void CheckDimension<T>(Vector<T> vector, int length, string name)
        {
            if (vector.Length < length) throw new DimensionMismatchException(DimensionType.Length, name, DimensionType.Length);
        }
    }
}
