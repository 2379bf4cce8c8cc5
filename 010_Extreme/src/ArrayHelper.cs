namespace Extreme
{
    using Extreme.Collections;
    using Extreme.DataAnalysis;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Helpers that resize, insert into, remove from, slice, reorder and search arrays, and compute
    /// sample quantiles. Methods that return an array allocate a new one unless their name or
    /// comment says they work in place.
    /// </summary>
    internal static class ArrayHelper
    {
        #region Private Static Fields

        /// <summary>
        /// The constant part of the quantile estimation correction.
        /// </summary>
        /// <remarks>Currently we use the same constant for both rank and value,
        /// but two constants may be used.</remarks>
        static double dl = 0.40,
                      dm = 0.40;

        #endregion

        #region Private and Family Static Properties

        /// <summary>
        /// Gets an internally used empty array of types.
        /// </summary>
        /// <value>An array of type <see cref="Type"/> containing no elements.</value>
        public static Type[] EmptyTypes
        {
            get
            {
                return Type.EmptyTypes;
            }
        }

        #endregion

        #region Internal And Private Static Methods

        /// <summary>
        /// Resizes an array.
        /// </summary>
        /// <typeparam name="A">The type of the array elements.</typeparam>
        /// <param name="a">The array.</param>
        /// <param name="b">The new size.</param>
        /// <remarks>The object references are copied.</remarks>
        public static void Resize<A>(ref A[] a, int b)
        {
            // The old length has to be read before Array.Resize replaces the reference, because it
            // marks where the new slots begin.
            int n = a.Length;
            Array.Resize(ref a, b);
            // Reference types only. Array.Resize leaves new slots as null, so they are filled with
            // the numeric zero of A. Value types already get default(A).
            if (default(A) == null)
            {
                if (n < b)
                {
                    // One zero instance is shared by every new slot. For a reference type, all
                    // those slots then point to the same object.
                    A additionObj = Operations<A>.Zero;
                    for (int i = n; i < a.Length; i++)
                    {
                        a[i] = additionObj;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new instance of one-dimensional array and initializes its values to zero.
        /// </summary>
        /// <returns>An one-dimensional zero array that has the specified length and lower bound.</returns>
        /// <typeparam name="A">The type of the array to be created.</typeparam>
        /// <param name="a">The size of the array to be created.</param>
        public static A[] Zeros<A>(int a)
        {
            // The new array holds default(A). For reference types that is null, so the loop below
            // replaces each slot with Operations<A>.Zero.
            A[] array = new A[a];

            if (default(A) == null)
            {
                A additionObj = Operations<A>.Zero;
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = additionObj;
                }
            }
            return array;
        }

        /// <summary>
        /// Converts an array of one type to an array of another type.
        /// </summary>
        /// <typeparam name="A">The type of elements in <paramref name="a"/>.</typeparam>
        /// <typeparam name="T1">The type of elements in the new array.</typeparam>
        /// <param name="a">The Array to convert to a target type.</param>
        /// <param name="b">A <see cref="Converter{A,T1}"/> that converts each element from 
        /// one type to another type.</param>
        /// <returns>An array of target type containing the converted elements from the source array.</returns>
        public static T1[] ConvertAll<A, T1>(A[] a, Func<A, T1> b)
        {
            return Array.ConvertAll(a, item => b(item));
        }

        /// <summary>
        /// Inserts a value at the specified index.
        /// </summary>
        /// <param name="a">An array to insert a value to.</param>
        /// <typeparam name="A">The type of elements in the array.</typeparam>
        /// <param name="b">The index at which <paramref name="c"/> should be inserted.</param>
        /// <param name="c">A value to insert.</param>
        /// <returns>A new array containing the original elements of <paramref name="a"/> and the new 
        /// element.</returns>
        public static A[] Insert<A>(this A[] a, int b, A c)
        {
            A[] result = new A[a.Length + 1];
            // The index b runs from 0 to a.Length inclusive. At b == a.Length the value is
            // appended and the second copy moves nothing.
            Array.Copy(a, result, b);
            result[b] = c;
            Array.Copy(a, b, result, b + 1, a.Length - b);
            return result;
        }

        /// <summary>
        /// Appends a value at the end of an array.
        /// </summary>
        /// <param name="a">An array to insert a value to.</param>
        /// <typeparam name="A">The type of elements in the array.</typeparam>
        /// <param name="b">A value to insert.</param>
        /// <returns>A new array containing the original elements of <paramref name="a"/> and the new 
        /// element.</returns>
        public static A[] Append<A>(this A[] a, A b)
        {
            A[] result = new A[a.Length + 1];
            Array.Copy(a, result, a.Length);
            result[a.Length] = b;
            return result;
        }

        /// <summary>
        /// Removes the element at the specified position. Returns a new array.
        /// </summary>
        /// <typeparam name="A">The type of elements in the array.</typeparam>
        /// <param name="a">An array whose element is removed.</param>
        /// <param name="b">A one-based position of an element of <paramref name="a"/> to remove.</param>
        /// <returns>A new array with a single element removed.</returns>
        public static A[] RemoveAt<A>(this A[] a, int b)
        {
            A[] result = new A[a.Length - 1];
            // Here b is one-based. For a = {x,y,z} and b = 2, x is copied, y is skipped, z is
            // copied, and the result is {x,z}. With b = 0, Array.Copy is given a negative length
            // and throws.
            Array.Copy(a, result, b - 1);
            Array.Copy(a, b, result, b - 1, a.Length - b);
            return result;
        }

        /// <summary>
        /// Gets a subset of elements of an array.
        /// </summary>
        /// <typeparam name="A">The type of elements in the array.</typeparam>
        /// <param name="a">An array whose segment is retrieved.</param>
        /// <param name="b">A first index of the elements to get.</param>
        /// <param name="c">A last index of the elements to get.</param>
        /// <param name="e">A stride.</param>
        /// <returns>A new array containing a subset of elements of the input array.</returns>
        public static A[] GetRange<A>(this A[] a, int b, int c, int e)
        {
            // The indices b and c are inclusive on both ends. For b = 2, c = 5 the result holds
            // four elements.
            if (e == 1)
            {
                A[] result = new A[c + 1 - b];
                Array.Copy(a, b, result, 0, c + 1 - b);
                return result;
            }
            else
            {
                // The count rounds down, so c need not be reached. For b = 0, c = 7, e = 3 the
                // length is 1 + 7/3 = 3 and the indices taken are 0, 3, 6.
                int length = 1 + (c - b) / e;
                A[] result = new A[length];
                for (int i = 0; i < length; i++)
                {
                    result[i] = a[b + i * e];
                }
                return result;
            }
        }

        /// <summary>
        /// Creates a new array by applying a permutation.
        /// </summary>
        /// <typeparam name="T">The type of the array elements.</typeparam>
        /// <param name="a">The array to permute.</param>
        /// <param name="b">A permutation.</param>
        /// <returns>A new array obtained by applying the permutation to the input array.</returns>
        public static T[] Permute<T>(this T[] a, Permutation b)
        {
            // Even the identity permutation returns a copy, so callers can always modify the
            // result without touching the input.
            if (b.IsIdentity)
            {
                return (T[])a.Clone();
            }
            else
            {
                T[] result = new T[a.Length];
                int[] permutation = b.yn;
                for (int i = 0; i < result.Length; i++)
                {
                    // This scatters rather than gathers: element i moves to position yn[i]. The
                    // permutation must be as long as the array.
                    result[permutation[i]] = a[i];
                }
                return result;
            }
        }

        /// <summary>
        /// Appends a value to the end of an enumeration.
        /// </summary>
        /// <typeparam name="A">The type of elements in the enumeration.</typeparam>
        /// <param name="a">An enumeration.</param>
        /// <param name="b">A value to append.</param>
        /// <returns>An array of elements of <paramref name="a"/> and <paramref name="b"/>.</returns>
        public static A[] Append<A>(IList<A> a, A b)
        {
            // A null list is treated as empty, so the result holds just b.
            if (a == null)
            {
                return new[] { b };
            }
            A[] result = new A[a.Count + 1];
            a.CopyTo(result, 0);
            result[a.Count] = b;
            return result;
        }

        /// <summary>
        /// Removes element of an enumeration from another enumeration.
        /// </summary>
        /// <typeparam name="A">The type of the enumeration.</typeparam>
        /// <param name="a">The enumeration from which items are removed.</param>
        /// <param name="b">The enumeration of items to remove.</param>
        /// <returns>The enumeration of the remaining items.</returns>
        public static A[] Subtract<A>(A[] a, A[] b) where A : IEquatable<A>
        {
            var result = new List<A>(a.Length);
            // Each flag j marks b[j] as already matched.
            bool[] used = new bool[b.Length];
            for (int i = 0; i < a.Length; i++)
            {
                bool found = false;
                for (int j = 0; j < b.Length; j++)
                {
                    // Skipping a b[j] that was already used is what keeps a single b entry from
                    // removing two equal items of a.
                    if (!used[j])
                    {
                        if (a[i].Equals(b[j]))
                        {
                            found = true;
                            used[j] = true;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    result.Add(a[i]);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Gets the internal storage of the list object, or null if there is none.
        /// </summary>
        /// <param name="a">The vector whose internal storage we wish to retrieve.</param>
        /// <returns>An array of the internal storage of the list object, or null if there is none.</returns>
        internal static A[] GetUnderlyingArray<A>(this IList<A> a)
        {
            // This returns the array itself, not a copy, so writes through the result change the
            // caller's list.
            A[] array = a as A[];
            if (array != null)
            {
                return array;
            }
            DenseVector<A> denseVector = a as DenseVector<A>;
            if (denseVector != null)
            {
                // The storage array is returned only when Storage.O is set. Otherwise the result
                // is null, and callers have to fall back to indexed access.
                if (denseVector.Storage.O)
                {
                    return denseVector.Storage.Values;
                }
            }
            return array;
        }

        /// <summary>
        /// Creates a new <see cref="ArraySlice{A}"/> object representing a slice of the 
        /// specified array. 
        /// </summary>
        /// <typeparam name="A">The type of the array elements.</typeparam>
        /// <param name="a">The array.</param>
        /// <param name="b">The index of the first element in the slice. The default is 0.</param>
        /// <param name="c">The number of array elements between the slice elements plus 1.
        /// Default is 1.</param>
        /// <returns>This method returns a new <see cref="ArraySlice{A}"/> object 
        /// representing the specified slice of the array.</returns>
        internal static ArraySlice<A> Slice<A>(this A[] a, int b = 0, int c = 1)
        {
            return new ArraySlice<A>(a, b, c);
        }

        /// <summary>
        /// Slice from index b to the end of the array with stride 1.
        /// </summary>
        internal static ArraySlice<A> SliceFrom<A>(this A[] a, int b)
        {
            return new ArraySlice<A>(a, b, 1);
        }

        /// <summary>
        /// Views the whole array as a slice with stride 1.
        /// </summary>
        internal static ArraySlice<A> AsSlice<A>(this A[] a)
        {
            return new ArraySlice<A>(a, 0, 1);
        }

        /// <summary>
        /// Initializes an array of the specified type and size using the function.
        /// </summary>
        /// <param name="a">The number of elements in the array.</param>
        /// <param name="b">A function that is evaluated to obtain the elements in the 
        /// array at respective indices.</param>
        /// <returns>A newly created array with the specified number of elements.</returns>
        public static T[] Generate<T>(int a, Func<int, T> b)
        {
            // A negative length is caught here, before allocation, so that the exception names the
            // parameter.
            if (a < 0) throw new ArgumentOutOfRangeException("length");
            T[] array = new T[a];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = b(i);
            }
            return array;
        }

        /// <summary>
        /// Creates a sequence of integers from 0 to <paramref name="a"/>.
        /// </summary>
        /// <param name="a">One plus the maximal number of the sequence.</param>
        /// <returns>An array of intger numbers [0, 1, ..., <paramref name="a"/> - 1].</returns>
        public static int[] Sequence(int a)
        {
            int[] array = new int[a];
            // The loop starts at 1 because index 0 already holds 0 from allocation.
            for (int i = 1; i < array.Length; i++)
            {
                array[i] = i;
            }
            return array;
        }

        /// <summary>
        /// Creates a sequence of integers from <paramref name="a"/> to <paramref name="b"/> - 1.
        /// </summary>
        /// <param name="a">The first element of the array.</param>
        /// <param name="b">One plus the last element of the array.</param>
        /// <returns>An array of intger numbers [<paramref name="a"/>, 
        /// <paramref name="a"/> + 1, ..., 
        /// <paramref name="b"/> - 1].</returns>
        public static int[] Sequence(int a, int b)
        {
            // When b < a the size is negative and the allocation throws. When b == a the array is
            // empty.
            int[] array = new int[b - a];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = a + i;
            }
            return array;
        }

        /// <summary>
        /// Creates a sequence of integers from <paramref name="a"/> to <paramref name="b"/> - 1.
        /// </summary>
        /// <param name="a">The first element of the array.</param>
        /// <param name="b">One plus the last element of the array.</param>
        /// <returns>An array of intger numbers [<paramref name="a"/>, 
        /// <paramref name="a"/> + 1, ..., 
        /// <paramref name="b"/> - 1].</returns>
        public static long[] Sequence(long a, long b)
        {
            // The number of elements, b - a, must fit in an int array length.
            long[] array = new long[b - a];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = a + i;
            }
            return array;
        }

        /// <summary>
        /// Creates a sequence of integers from 0 to <paramref name="a"/>.
        /// </summary>
        /// <param name="a">One plus the maximal number of the sequence.</param>
        /// <returns>An array of intger numbers [0, 1, ..., <paramref name="a"/> - 1].</returns>
        public static long[] LongSequence(int a)
        {
            long[] array = new long[a];
            // As in Sequence(int), slot 0 is left at its default of 0.
            for (int i = 1; i < array.Length; i++)
            {
                array[i] = i;
            }
            return array;
        }

        /// <summary>
        /// Creates an array containing all partial sums of the input array.
        /// </summary>
        /// <param name="a">An array for which to create all partial sums.</param>
        /// <returns>An array of the same length as the input containing all 
        /// partial sums of the elements of the input array.</returns>
        public static int[] PartialSums(int[] a)
        {
            // An empty input is returned as is rather than copied, so the result can be the same
            // object that was passed in.
            if (a.Length == 0)
            {
                return a;
            }
            int[] result = new int[a.Length];
            result[0] = a[0];
            for (int i = 1; i < a.Length; i++)
            {
                // Inclusive prefix sums: {1,2,3} gives {1,3,6}. Overflow wraps silently in
                // unchecked context.
                result[i] = result[i - 1] + a[i];
            }
            return result;
        }

        /// <summary>
        /// Calculates cumulative sum of an array.
        /// </summary>
        /// <param name="a">The array.</param>
        /// <param name="b">An array of the same size as of the input to return 
        /// the values.</param>
        /// <returns>The total sum (i.e. the one that will be assigned to the 
        /// value that would follow the last element of the array).</returns>
        public static int CumulativeSum(int[] a, int[] b)
        {
            int total = 0;
            for (int i = 0; i < a.Length; ++i)
            {
                // Exclusive prefix sum: each slot gets the sum before its own element. For
                // {1,2,3}, b becomes {0,1,3} and the method returns 6. The array b must be at
                // least as long as a.
                b[i] = total;
                total += a[i];
            }
            return total;
        }

        /// <summary>
        /// Finds the position in the array of values for which the predicate is 
        /// true.
        /// </summary>
        /// <param name="a">The array of values.</param>
        /// <param name="b">The value to find.</param>
        /// <param name="c">The direction of finding the result in case the 
        /// value is missing.</param>
        /// <param name="e">The index of the value greater or less then the 
        /// specified value, depending on the requested direction, if the 
        /// value is not found.</param>
        /// <returns><c>true</c> if the value is present in the array;
        /// otherwise, <c>false</c>.</returns>
        public static bool BinarySearch<A>(this A[] a, A b, Direction c, out int e)
        {
            return BinarySearch<A>(a, b, c, 0, a.Length, out e);
        }

        /// <summary>
        /// Searches the range [e, f) of an ascending array. If the value is absent, i becomes the
        /// neighbouring index in direction c, and the method returns false even when that index is
        /// valid.
        /// </summary>
        public static bool BinarySearch<A>(this A[] a, A b, Direction c, int e, int f, out int i)
        {
            i = Array.BinarySearch(a, e, f - e, b);
            if (i >= 0)
            {
                return true;
            }
            // The complement gives the index of the first element greater than b, which is where b
            // would be inserted.
            i = ~i; // index of the upper
            if (c == Direction.Backward)
            {
                // Backward means the last element smaller than b. If b is smaller than every
                // element, this is -1.
                i = i - 1;
            }
            else if (c == Direction.Forward)
            {
                // The test compares against the whole array length, not against the end of the
                // range f. A sub-range search that runs past its end is therefore not turned into
                // -1.
                if (i == a.Length)
                {
                    i = -1;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("direction");
            }
            // Because the value was not found, this returns false in every case here, whether i is
            // a valid neighbour or -1.
            return false;
        }

        /// <summary>
        /// Finds the position in the array of values for which the predicate is 
        /// true, assuming that the array is sorted descending.
        /// </summary>
        /// <typeparam name="A">The type of elements in the array.</typeparam>
        /// <param name="a">The array of values.</param>
        /// <param name="b">The value to find.</param>
        /// <param name="c">The direction of finding the result in case the 
        /// value is missing.</param>
        /// <param name="e">The index of the value greater or less then the 
        /// specified value, depending on the requested direction, if the 
        /// value is not found.</param>
        /// <returns><c>true</c> if the value is present in the array;
        /// otherwise, <c>false</c>.</returns>
        /// <remarks>The array itself need not be sorted for this method to be 
        /// used correctly. Only the direction of sorting must be opposite 
        /// to what is used for other method in this class (binary search 
        /// methods only).</remarks>
        public static bool BinarySearchDescending<A>(this A[] a, A b, Direction c, out int e)
        {
            return BinarySearchDescending<A>(a, b, c, 0, a.Length, out e);
        }

        /// <summary>
        /// Same contract as BinarySearch, but for an array sorted descending. The reverse comparer
        /// makes Array.BinarySearch see the descending order as ascending.
        /// </summary>
        public static bool BinarySearchDescending<A>(this A[] a, A b, Direction c, int e, int f, out int i)
        {
            i = Array.BinarySearch<A>(a, e, f - e, b, new ReverseComparer<A>());
            if (i >= 0)
            {
                return true;
            }
            i = ~i; // index of the upper
            if (c == Direction.Backward)
            {
                i = i - 1;
            }
            else if (c == Direction.Forward)
            {
                if (i == a.Length)
                {
                    i = -1;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("direction");
            }
            return false;
        }

        /// <summary>
        /// Finds the position in the array of values for which the predicate is 
        /// true.
        /// </summary>
        /// <param name="a">The array of values.</param>
        /// <param name="b">The first index of values to search in the array.</param>
        /// <param name="c">The number of values to search.</param>
        /// <param name="e">The value to find.</param>
        /// <param name="f">The index in which the value or an element higher than the
        /// value is found.</param>
        /// <returns><c>true</c> if the value was found; otherwise, <c>false</c>.</returns>
        public static bool FindSorted(int[] a, int b, int c, int e, out int f)
        {
            int i;
            // Binary search is used only for 12 or more elements. For shorter runs a linear scan
            // is used, which is cheaper at that size.
            if (c >= 12)
            {
                // Binary search for intervals bigger than 11
                i = c - 1;
                // k is the inclusive upper bound of the remaining interval, and i = k - b is its
                // width minus one.
                int k = b + i;
                do
                {
                    int m = i >> 1;
                    f = b + m;
                    int n = a[f];
                    if (n == e)
                    {
                        return true;
                    }
                    else if (n < e)
                    {
                        b = f + 1;
                    }
                    else
                    {
                        k = f - 1;
                    }
                    i = k - b;
                }
                while (i > 6);
                // Linear search for remaining interval of no more than 7 elements
                f = b; // current index of element
                if (i == 0)
                {
                    // A single element
                    f = b;
                    int p = a[f];
                    if (p == e)
                    {
                        return true;
                    }
                    else if (p < e)
                    {
                        // If the value is greater than the single remaining element, f points one
                        // past it, at the insertion position.
                        f = f + 1;
                    }
                    return false;
                }
                // More than one element
                c = i + 1;
            }

            // Linear search
            i = -1;
            // When the value is absent, f ends at the first element that is not smaller, or at b +
            // c if every element is smaller.
            int d = b + c;
            for (f = b; f < d; ++f)
            {
                i = a[f];
                if (i >= e)
                {
                    break;
                }
            }
            // When c is 0 the loop never runs, i stays at -1, and the result is true only when e
            // is -1.
            return i == e;
        }

        /// <summary>
        /// Reverses the elements in a specified list.
        /// </summary>
        /// <typeparam name="A">The type of the list elements.</typeparam>
        /// <param name="a">The list.</param>
        internal static void ReverseInPlace<A>(this IList<A> a)
        {
            // When Count is 0 or 1, j <= i at the start, so nothing happens.
            for (int i = 0, j = a.Count - 1; i < j; i++, j--)
            {
                A temp = a[i];
                a[i] = a[j];
                a[j] = temp;
            }
        }

        /// <summary>
        /// Exchanges an element at the specified position in the array to 
        /// a specified value.
        /// </summary>
        /// <typeparam name="A">The type of elements in the array.</typeparam>
        /// <param name="a">The array.</param>
        /// <param name="b">The index of the element to exchange.</param>
        /// <param name="c">The value to exchange the element with.</param>
        /// <returns>The original value of the element of the array.</returns>
        public static A Exchange<A>(this A[] a, int b, A c)
        {
            A result = a[b];
            a[b] = c;
            return result;
        }

        /// <summary>
        /// Reorders the elements of the original array according to the index 
        /// array. The index array must not contain repeats nor elements 
        /// greater or equal to the original array length. If the index array 
        /// is sorted ascending, the method returns a monotonically increasing
        /// array.
        /// </summary>
        /// <typeparam name="T">The type of the array elements.</typeparam>
        /// <param name="a">The array to reorder.</param>
        /// <param name="b">The index array.</param>
        /// <returns>A reordered original array.</returns>
        public static T[] Reorder<T>(this T[] a, int[] b)
        {
            // This gathers rather than scatters: result[i] = a[b[i]]. The result takes its length
            // from b, not from a.
            T[] result = new T[b.Length];
            for (int i = 0; i < b.Length; i++)
            {
                result[i] = a[b[i]];
            }
            return result;
        }

        /// <summary>
        /// Reorders the elements of the original array according to the index
        /// array. The index array must not contain repeats nor elements 
        /// greater or equal to the original array length. If the index array
        /// is sorted ascending, the method returns a monotonically increasing
        /// array.
        /// </summary>
        /// <typeparam name="T">The type of the array elements.</typeparam>
        /// <param name="a">The array to reorder.</param>
        /// <param name="b">The index array.</param>
        /// <returns>A reordered original array.</returns>
        public static T[] Reorder<T>(this T[] a, IList<int> b)
        {
            T[] result = new T[b.Count];
            for (int i = 0; i < b.Count; i++)
            {
                result[i] = a[b[i]];
            }
            return result;
        }

        /// <summary>
        /// Reorders the elements of the original array slice according to the index
        /// array. The index array must not contain repeats nor elements 
        /// greater or equal to the original array length. If the index array
        /// is sorted ascending, the method returns a monotonically increasing
        /// array.
        /// </summary>
        /// <typeparam name="T">The type of the array elements.</typeparam>
        /// <param name="a">The array to reorder.</param>
        /// <param name="b">The index array.</param>
        /// <returns>A reordered original array, which may be a totally different
        /// objects.</returns>
        public static T[] Reorder<T>(this ArraySlice<T> a, IList<int> b)
        {
            // A stride of 1 lets the slice use the faster Array1D reordering, where indices are
            // taken relative to the offset.
            if (a.Stride == 1)
            {
                return Reorder<T>(a.AsArray1D(), b);
            }
            else
            {
                T[] values = a.Values;
                int offset = a.Offset;
                int stride = a.Stride;
                T[] result = new T[b.Count];
                for (int i = 0; i < b.Count; i++)
                {
                    // Index b[i] counts slice elements, so it is scaled by the stride: position =
                    // offset + stride × b[i].
                    result[i] = values[offset + stride * b[i]];
                }
                return result;
            }
        }

        /// <summary>
        /// Reorders the elements of the original array 1-D array according to the index
        /// array. The index array must not contain repeats nor elements 
        /// greater or equal to the original array length. If the index array
        /// is sorted ascending, the method returns a monotonically increasing
        /// array.
        /// </summary>
        /// <typeparam name="T">The type of the array elements.</typeparam>
        /// <param name="a">The vector to reorder.</param>
        /// <param name="b">The index array.</param>
        /// <returns>A reordered original array.</returns>
        /// <remarks>This is the most efficient implementations.</remarks>
        public static T[] Reorder<T>(this Array1D<T> a, IList<int> b)
        {
            T[] values = a.Values;
            int offset = a.Offset;
            T[] result = new T[b.Count];
            for (int i = 0; i < b.Count; i++)
            {
                result[i] = values[offset + b[i]];
            }
            return result;
        }

        /// <summary>
        /// Converts a list of Boolean indicator values to an array positive (1) indices.
        /// </summary>
        /// <param name="a">A list of Boolean values.</param>
        /// <returns>An array of positive indices.</returns>
        public static int[] IndicesOfTrue(this IList<bool> a)
        {
            // A bool[] gets a direct-indexing path. Any other list goes through the interface
            // indexer.
            if (a is bool[])
            {
                bool[] boolArray = (bool[])a;
                // Two passes: the first counts the true values so the result can be allocated at
                // its exact size, the second fills it.
                int count = 0;
                for (int i = 0; i < boolArray.Length; i++)
                {
                    if (boolArray[i])
                    {
                        count++;
                    }                    
                }
                int[] indices = new int[count];
                count = 0;
                for (int i = 0; i < boolArray.Length; i++)
                {
                    if (boolArray[i])
                    {
                        indices[count++] = i;
                    }
                }
                return indices;
            }
            int count1 = 0;
            int length = a.Count;
            for (int i = 0; i < length; i++)
            {
                if (a[i])
                {
                    count1++;
                }
            }
            int[] indices1 = new int[count1];
            count1 = 0;
            for (int i = 0; i < length; i++)
            {
                if (a[i])
                {
                    indices1[count1++] = i;
                }
            }
            return indices1;
        }

        #region Quantiles

        /// <summary>
        /// Requires a sorted array with NaN values at the front, as Array.Sort places them. When b
        /// is 0 or 1, the first or last entry is returned before NaN is skipped, so b == 0 can
        /// return NaN.
        /// </summary>
        internal static double SortedQuantile(double[] a, double b)
        {
            if (b == 0)
            {
                return a[0];
            }
            if (b == 1)
            {
                return a[a.Length - 1];
            }
            int firstIndex = 0;
            while (firstIndex < a.Length && Elementary.IsNaN(a[firstIndex]))
            {
                firstIndex++;
            } 
            int goodValues = a.Length - firstIndex;
            // Plotting position: k = dl + b(1 − dl − dm). With dl = dm = 0.4, k = 0.4 + 0.2b.
            double k = dl + b * (1 - dl - dm);
            // Worked example: for 5 values and b = 0.5, k = 0.5 and b·n + k = 3.0. That gives l =
            // 3 and delta = 0, so the result is the element at index 2, the median.
            int l = (int)Math.Floor(b * goodValues + k);
            double delta = b * goodValues + k - l;
            // Linear interpolation between the l-th and (l+1)-th good values, counted from one. If
            // b is small enough that l = 0, or large enough that l = n, the end value is returned.
            if (l < 1)
            {
                return a[firstIndex];
            }
            if (l >= goodValues)
            {
                return a[a.Length - 1];
            }
            return (1 - delta) * a[firstIndex + l - 1] + delta * a[firstIndex + l];
        }
        
        /// <summary>
        /// Calculates the quantile of the distribution described by an enumeration of 
        /// values, that is computes the value below or above which a specified proportion of
        /// the values in the distribution fall.
        /// </summary>
        /// <param name="a">An enumerator over a collection of values.</param>
        /// <param name="b">A value between 0 and 1 inclusive.</param>
        /// <returns>A value a so that the proportion p of the values a <= x,
        /// and proportion 1 - p, a > x.</returns>
        /// <acknowledgments>The interpolation algorithm is the same as in R from 
        /// "R Language Definition" (http://www.r-project.org/).</acknowledgments>
        /// <devdoc>Note: The method is not implemented by instance method of the
        /// enumerator in order to permit list-type enumerations where the 
        /// quantile can be evaluated faster.</devdoc>
        public static double Quantile(this IList<double> a, double b)
        {
            // An empty sample gives NaN rather than an exception.
            if (a.Count == 0)
            {
                return Double.NaN;
            }
            // A single value is every quantile, and the interpolation needs at least two entries.
            if (a.Count == 1)
            {
                return a[0];
            }
            // The input is copied before sorting, so the caller's list is not reordered.
            double[] sortedValues = a.ToArray();
            Array.Sort(sortedValues);            
            return SortedQuantile(sortedValues, b);
        }

        /// <summary>
        /// Returns the specified quantiles of the sample enumeration.
        /// </summary>
        /// <param name="a">An enumeration of values in a sample distribution.</param>
        /// <param name="b">An array of quantiles sought.</param>
        /// <returns>The array of quantiles requested.</returns>
        public static double[] Quantiles(this IList<double> a, double[] b)
        {
            if (a.Count == 0)
            {
                return ArrayHelper.Generate(b.Length, (_) => Double.NaN);
            }
            if (a.Count == 1)
            {
                return ArrayHelper.Generate(b.Length, _ => a[0]);                
            }
            // Sorts only once and reuses the sorted copy for every requested probability.
            double[] sortedValues = a.ToArray();
            Array.Sort(sortedValues);
            return ArrayHelper.ConvertAll(b, v => SortedQuantile(sortedValues, v));
        }

        /// <summary>
        /// Same interpolation as the double version. int has no NaN, so every entry counts.
        /// </summary>
        internal static double SortedQuantile(int[] a, double b)
        {
            if (b == 0)
            {
                return a[0];
            }
            if (b == 1)
            {
                return a[a.Length - 1];
            }
            int goodValues = a.Length;
            double k = dl + b * (1 - dl - dm);
            int l = (int)Math.Floor(b * goodValues + k);
            double delta = b * goodValues + k - l;
            if (l < 1)
            {
                return a[0];
            }
            if (l >= goodValues)
            {
                return a[goodValues - 1];
            }
            // Interpolation happens in double arithmetic, so the result can lie between two
            // integers.
            return (1 - delta) * a[l - 1] + delta * a[l];
        }

        /// <summary>
        /// Calculates the quantile of the distribution described by an enumeration of 
        /// values, that is computes the value below or above which a specified proportion of
        /// the values in the distribution fall.
        /// </summary>
        /// <param name="a">An enumerator over a collection of values. The enumerator will be positioned 
        /// on the first element of the collection. The collection must be sorted in increasing order.</param>
        /// <param name="b">A value between 0 and 1 inclusive.</param>
        /// <returns>A value a so that the proportion p of the values a <= x,
        /// and proportion 1 - p, a > x.</returns>
        /// <acknowledgments>The interpolation algorithm is the same as in R from 
        /// "R Language Definition" (http://www.r-project.org/).</acknowledgments>
        /// <devdoc>Note: The method is not implemented by instance method of the
        /// enumerator in order to permit list-type enumerations where the 
        /// quantile can be evaluated faster.</devdoc>
        public static double Quantile(this IList<int> a, double b)
        {
            if (a.Count == 0)
            {
                return Double.NaN;
            }
            if (a.Count == 1)
            {
                return a[0];
            }
            int[] sortedValues = a.ToArray();
            Array.Sort(sortedValues);
            return SortedQuantile(sortedValues, b);
        }

        /// <summary>
        /// Returns the specified quantiles of the sample.
        /// </summary>
        /// <param name="a">An enumeration of values in a sample distribution.</param>
        /// <param name="b">An array of quantiles sought.</param>
        /// <returns>The array of quantiles requested.</returns>
        public static double[] Quantiles(this IList<int> a, double[] b)
        {
            if (a.Count == 0)
            {
                return ArrayHelper.Generate(b.Length, (_) => Double.NaN);
            }
            if (a.Count == 1)
            {
                return ArrayHelper.Generate<double>(b.Length, _ => a[0]);
            }
            int[] sortedValues = a.ToArray();
            Array.Sort(sortedValues);
            return ArrayHelper.ConvertAll(b, v => SortedQuantile(sortedValues, v));
        }

        internal static DateTime SortedQuantile(DateTime[] a, double b)
        {
            if (b == 0)
            {
                return a[0];
            }
            if (b == 1)
            {
                return a[a.Length - 1];
            }
            int goodValues = a.Length;
            double k = dl + b * (1 - dl - dm);
            int l = (int)Math.Floor(b * goodValues + k);
            double delta = b * goodValues + k - l;
            if (l < 1)
            {
                return a[0];
            }
            if (l >= goodValues)
            {
                return a[goodValues - 1];
            }
            // Interpolates on Ticks. The cast to long truncates, and the DateTime kind is not
            // carried over.
            return new DateTime((long)((1 - delta) * a[l - 1].Ticks + delta * a[l].Ticks));
        }

        /// <summary>
        /// Calculates the quantile of the distribution described by an enumeration of 
        /// values, that is computes the value below or above which a specified proportion of
        /// the values in the distribution fall.
        /// </summary>
        /// <param name="a">An enumerator over a collection of values.</param>
        /// <param name="b">A value between 0 and 1 inclusive.</param>
        /// <returns>A value a so that the proportion p of the values a <= x,
        /// and proportion 1 - p, a > x.</returns>
        /// <acknowledgments>The interpolation algorithm is the same as in R from 
        /// "R Language Definition" (http://www.r-project.org/).</acknowledgments>
        /// <devdoc>Note: The method is not implemented by instance method of the
        /// enumerator in order to permit list-type enumerations where the 
        /// quantile can be evaluated faster.</devdoc>
        public static DateTime Quantile(this IList<DateTime> a, double b)
        {
            if (a.Count == 0)
            {
                // An empty sample gives the missing-value marker for DateTime, which stands in for
                // NaN.
                return ElementType<DateTime>.MissingValue;
            }
            if (a.Count == 1)
            {
                return a[0];
            }
            DateTime[] sortedValues = a.ToArray();
            Array.Sort(sortedValues);
            return SortedQuantile(sortedValues, b);
        }

        /// <summary>
        /// Returns the specified quantiles of the sample enumeration.
        /// </summary>
        /// <param name="a">An enumeration of values in a sample distribution.</param>
        /// <param name="b">An array of quantiles sought.</param>
        /// <returns>The array of quantiles requested.</returns>
        public static DateTime[] Quantiles(this IList<DateTime> a, double[] b)
        {
            if (a.Count == 0)
            {
                return ArrayHelper.Generate(b.Length, _ => ElementType<DateTime>.MissingValue);
            }
            if (a.Count == 1)
            {
                return ArrayHelper.Generate(b.Length, x => a[0]);
            }
            DateTime[] sortedValues = a.ToArray();
            Array.Sort(sortedValues);
            return ArrayHelper.ConvertAll<double, DateTime>(b, v => SortedQuantile(sortedValues, v));
        }
        #endregion

        #endregion

        /// <summary>
        /// Compares values in the reverse of their default order.
        /// </summary>
        /// <typeparam name="A">The type of the values to compare.</typeparam>
        private class ReverseComparer<A> : IComparer<A>
        {
            static Comparer<A> comparer = Comparer<A>.Default;

            public int Compare(A x, A y)
            {
                // The arguments are swapped, which reverses the default ordering.
                return comparer.Compare(y, x);
            }
        }
    }
}
