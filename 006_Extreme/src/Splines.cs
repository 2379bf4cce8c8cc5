using System;
using System.Collections;
using System.Collections.Generic;
using Extreme.Mathematics;

namespace Extreme.Mathematics.Curves
{
    public abstract partial class PiecewiseCurve
    {
        /// <summary>Gets the message of the library's message table with the given key.</summary>
        internal static string FormatMessage(string key) { return Resources.GetString(key); }
    }
}

namespace Extreme.Mathematics
{
    /// <summary>The exception thrown when two arguments that must have matching sizes do not.</summary>
    [Serializable]
    public class NonconformableArgumentException : ArgumentException
    {
        public NonconformableArgumentException() : base("The arguments do not have matching sizes.") { }

        public NonconformableArgumentException(string paramName1, string paramName2)
            : base(string.Format("The sizes of {0} and {1} do not match.", paramName1, paramName2), paramName1) { }
    }

    public abstract partial class Vector<T> : IList<T>
    {
        int IList<T>.IndexOf(T item)
        {
            for (int i = 0; i < Length; i++)
                if (EqualityComparer<T>.Default.Equals(GetValue(i), item)) return i;
            return -1;
        }

        bool ICollection<T>.Contains(T item) { return ((IList<T>)this).IndexOf(item) >= 0; }
        void IList<T>.Insert(int index, T item) { throw new NotSupportedException(); }
        void IList<T>.RemoveAt(int index) { throw new NotSupportedException(); }
        void ICollection<T>.Add(T item) { throw new NotSupportedException(); }
        void ICollection<T>.Clear() { throw new NotSupportedException(); }
        bool ICollection<T>.Remove(T item) { throw new NotSupportedException(); }
    }
}

namespace Extreme
{
    /// <summary>Argument checks of the curve classes.</summary>
    internal static class Utilities
    {
        internal static void CheckForNull(object value, string paramName)
        {
            if (value == null) throw new ArgumentNullException(paramName);
        }
    }

    /// <summary>Helpers for lists of parameters.</summary>
    internal static class ListHelper
    {
        /// <summary>Returns the elements of the list followed by <paramref name="value"/>.</summary>
        internal static double[] Append(IList<double> list, double value)
        {
            var result = new double[list.Count + 1];
            list.CopyTo(result, 0);
            result[list.Count] = value;
            return result;
        }
    }

    internal static partial class ExceptionHelper
    {
        internal static ArgumentException ArrayLengthMismatch(string paramName1, string paramName2)
        {
            return new Mathematics.DimensionMismatchException(Mathematics.DimensionType.Length, paramName1, Mathematics.DimensionType.Length, paramName2);
        }

        internal static ArgumentException UnequalLengths(string paramName1, string paramName2) { return ArrayLengthMismatch(paramName1, paramName2); }

        internal static ArgumentOutOfRangeException IndexOutOfRange(string paramName)
        {
            return new ArgumentOutOfRangeException(paramName, Resources.GetString("elemIndexOutOfRange"));
        }
    }
}
