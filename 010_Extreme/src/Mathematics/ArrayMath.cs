namespace Extreme.Mathematics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Extreme.Mathematics.LinearAlgebra;

    /// <summary>
    /// Provides methods for linear algebraic operations on matrices and vectors.
    /// </summary>
    public static class ArrayMath
    {
        /// <summary>
        /// Creates a vector representing the array contents.
        /// </summary>
        /// <typeparam name="T">Type of the vector elements.</typeparam>
        /// <param name="values">Array of values.</param>
        /// <param name="length">Length of the vector.</param>
        /// <param name="mutability">Mutability of the array.</param>
        /// <returns>A vector representing the values in this instance.</returns>
        public static DenseVector<T> AsVector<T>(this T[] values, int length,
            ArrayMutability mutability = ArrayMutability.Immutable)
        {
            // Passing true makes the vector share the array itself; changes through the array show
            // in the vector.
            return Vector.Create(length, values, true, mutability);
        }

        /// <summary>
        /// Creates a vector representing the array contents.
        /// </summary>
        /// <typeparam name="T">Type of the vector elements.</typeparam>
        /// <param name="values">Array of values.</param>
        /// <param name="mutability">Mutability of the array.</param>
        /// <returns>A vector representing the values in this instance.</returns>
        public static DenseVector<T> AsVector<T>(this T[] values,
            ArrayMutability mutability = ArrayMutability.Immutable)
        {
            // The vector covers the whole array and shares its storage, as in the overload above.
            return Vector.Create(values.Length, values, true, mutability);
        }

        /// <summary>
        /// Creates a mutable vector representing the array contents.
        /// </summary>
        /// <typeparam name="T">Type of the vector elements.</typeparam>
        /// <param name="values">Array of values.</param>
        /// <param name="length">Length of the vector.</param>
        /// <param name="mutability">Mutability of the array.</param>
        /// <returns>A copy of the values in this instance as a <see cref="Vector{T}"/>.</returns>
        public static DenseVector<T> ToVector<T>(this T[] values, int length,
            ArrayMutability mutability = ArrayMutability.MutableStructure)
        {
            // Passing false makes the vector take a copy, so later changes to the array do not
            // reach it.
            return Vector.Create(length, values, false, mutability);
        }

        /// <summary>
        /// Creates a mutable vector containing a copy of the array elements.
        /// </summary>
        /// <typeparam name="T">Type of the vector elements.</typeparam>
        /// <param name="values">Array of values.</param>
        /// <param name="mutability">Mutability of the array.</param>
        /// <returns>A copy of the values in this instance as a <see cref="Vector{T}"/>.</returns>
        public static DenseVector<T> ToVector<T>(this T[] values,
            ArrayMutability mutability = ArrayMutability.MutableStructure)
        {
            return Vector.Create(values.Length, values, false, mutability);
        }

        public static U Sum<T, U>(this IEnumerable<T> source, Func<T, U> selector)
        {
            // Int32, Single and Double go to the LINQ sums; casting through object lets the
            // generic selector match their signatures. Any other type is added up with Operations.
            switch (Type.GetTypeCode(typeof(U)))
            {
                case TypeCode.Int32:
                    // Enumerable.Sum for int uses checked arithmetic, so an overflowing total
                    // throws instead of wrapping.
                    return (U)(object)Enumerable.Sum(source, (Func<T, int>)(object)selector);
                case TypeCode.Single:
                    return (U)(object)Enumerable.Sum(source, (Func<T, float>)(object)selector);
                case TypeCode.Double:
                    return (U)(object)Enumerable.Sum(source, (Func<T, double>)(object)selector);
                default:
                    // An empty source gives Operations<U>.Zero.
                    U sum = Operations<U>.Zero;
                    foreach (T element in source)
                    {
                        sum = Operations<U>.Add(sum, selector(element));
                    }
                    return sum;
            }
        }


        public static T Sum<T>(this IEnumerable<T> source)
        {
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Int32:
                    // Here too an int total that overflows throws, while float and double totals
                    // may become infinite.
                    return (T)(object)Enumerable.Sum((IEnumerable<int>)(object)source);
                case TypeCode.Single:
                    return (T)(object)Enumerable.Sum((IEnumerable<float>)(object)source);
                case TypeCode.Double:
                    return (T)(object)Enumerable.Sum((IEnumerable<double>)(object)source);
                default:
                    T sum = Operations<T>.Zero;
                    foreach (T element in source)
                    {
                        sum = Operations<T>.Add(sum, element);
                    }
                    return sum;
            }
        }

#region Internal methods

        internal static void Fill<A>(this A[] a, A value)
                    where A : IComparable<A>
        {
            // A value equal to the default lets Array.Clear zero the array in one call rather than
            // writing each element.
            if (value.CompareTo(default(A)) == 0)
            {
                Array.Clear(a, 0, a.Length);
            }
            else
            {
                for (int i = 0; i < a.Length; i++)
                {
                    a[i] = value;
                }
            }
        }

        internal static void Fill<A>(this A[] a, Func<int, A> func)
        {
            for (int i = 0; i < a.Length; i++)
            {
                // The function gets each index in ascending order, from 0 up to a.Length - 1.
                a[i] = func(i);
            }
        }

        internal static int HashCodeMix(this int left, int right)
        {
            // Works out to left * 17 XOR right: for left 2 and right 1, 34 ^ 1 = 35. The shift may
            // overflow quietly.
            return ((left << 4) + left) ^ right;
        }

#endregion

        public static double Sum(this double[] array)
        {
            // An empty array sums to 0.0. NaN values carry through into the result.
            var result = 0.0;
            foreach (var value in array)
            {
                result += value;
            }
            return result;
        }

        public static double Sum(this double[] array, int startIndex, int Length)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            // Parameter validation.
            Check.ArraySegment("array", array.Length, startIndex, Length);

            var result = 0.0;
            // Only the elements from startIndex up to startIndex + Length - 1 are summed; a zero
            // Length gives 0.0.
            for (int i = startIndex; i < startIndex + Length; i++)
            {
                result += array[i];
            }
            return result;
        }

        public static double SumIf(this double[] array, Func<double, bool> predicate)
        {
            var result = 0.0;
            for (int i = 0; i < array.Length; i++)
            {
                var value = array[i];
                // Rejected elements are skipped, and if none pass the result is 0.0.
                if (predicate(value))
                {
                    result += value;
                }
            }
            return result;
        }

        public static double SumIf(this double[] array, Func<double, int, bool> predicate)
        {
            var result = 0.0;
            for (int i = 0; i < array.Length; i++)
            {
                var value = array[i];
                // The predicate also gets the element's index, so it can choose by position as
                // well as by value.
                if (predicate(value, i))
                {
                    result += value;
                }
            }
            return result;
        }

        public static double Max(this double[] array)
        {
            // The array is converted to a DenseVector so the vector's own Max can be used; the
            // methods that follow convert it the same way.
            return ((DenseVector<double>)array).Max();
        }

        public static double Min(this double[] array)
        {
            return ((DenseVector<double>)array).Min();
        }

        public static double AbsoluteMax(this double[] array)
        {
            return Vector.AbsoluteMax((DenseVector<double>)array);
        }

        public static double AbsoluteMin(this double[] array)
        {
            return Vector.AbsoluteMin((DenseVector<double>)array);
        }

        public static int MaxIndex(this double[] array)
        {
            // Returns a position in the array, not the value stored there.
            return ((DenseVector<double>)array).MaxIndex();
        }

        public static int MinIndex(this double[] array)
        {
            return ((DenseVector<double>)array).MinIndex();
        }

        public static int AbsoluteMaxIndex(this double[] array)
        {
            return ((DenseVector<double>)array).AbsoluteMaxIndex();
        }

        public static int AbsoluteMinIndex(this double[] array)
        {
            return ((DenseVector<double>)array).AbsoluteMinIndex();
        }
    }
}
