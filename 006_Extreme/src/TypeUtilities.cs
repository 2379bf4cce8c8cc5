/*
 * Answers type questions for the data-analysis layer: the element type of an enumerable object,
 * whether a type is comparable, floating-point or numeric, and which single type two column types
 * can share. GroupRows groups row positions that hold equal values across several vectors. It gets
 * per-vector integer arrays from builders cached per element type, sorts row positions by those
 * arrays with RowComparer, then reads off the first position of each run of equal rows. The
 * builder cache is a static dictionary shared by all callers and guarded by a lock.
 */
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extreme
{
    /// <summary>
    /// Provides helper methods for inspecting element types and grouping vector rows. Used internally.
    /// </summary>
    internal static class TypeUtilities
    {
        /// <summary>
        /// Holds one builder per element type for the whole process; only read or written inside
        /// the lock in GetIndexBuilder.
        /// </summary>
        static Dictionary<Type, FU> _indexBuilders = new Dictionary<Type, FU>();
        public static Type GetElementType(object arg)
        {
            // Takes the first generic IEnumerable<T> among the runtime interfaces, so List<int>
            // gives int and string gives char; a null arg throws on GetType.
            Type intrfc = arg.GetType().GetInterfaces().FirstOrDefault(i =>
                i.IsGenericType &&
                i.GetGenericTypeDefinition() == typeof(IEnumerable<>));

            // Objects that are only non-generic enumerables, or not enumerable, report object.
            if (intrfc == null)
                return typeof(object);

            return intrfc.GetTypeInfo().GenericTypeArguments[0];
        }

        /// <summary>
        /// The vectors array must have at least one element, because vectors[0] is read whether or
        /// not the loop returns early.
        /// </summary>
        public static int GroupRows(IVector[] vectors, out int[] groupedOriginalVectorIndices, out int[] firstGroupIndex)
        {
            var indices = new int[vectors.Length][];
            var indexer = new IIndex[vectors.Length];
            for (int i = 0; i < indexer.Length; i++)
            {
                // Each vector's integer array is stored in indices[i], and RowComparer later reads
                // it by row position.
                indexer[i] = GetIndexBuilder(vectors[i].ElementType).AB(vectors[i], out indices[i]);
                // If any vector's index count equals its length, the method stops here: both
                // outputs are null and the result is the first vector's length, with no sorting.
                if (indexer[i].Count == vectors[i].Length)
                {
                    groupedOriginalVectorIndices = null;
                    firstGroupIndex = null;
                    return vectors[0].Length;
                }
            }

            groupedOriginalVectorIndices = WE.O(vectors[0].Length);
            var comparer = new RowComparer(indices);
            // After sorting, row positions whose integer arrays match in every vector sit next to
            // each other.
            Array.Sort(groupedOriginalVectorIndices, comparer);
            var firstGroupIndices = new List<int>(groupedOriginalVectorIndices.Length);

            int j = 0;
            // Each pass records the first position of a run and skips past the run. For example,
            // sorted rows with keys A, A, B give two entries, and the method returns 2.
            while (j < groupedOriginalVectorIndices.Length)
            {
                var nextIndex = j + 1;
                firstGroupIndices.Add(groupedOriginalVectorIndices[j]);
                while (nextIndex < groupedOriginalVectorIndices.Length &&
                    comparer.Compare(groupedOriginalVectorIndices[j], groupedOriginalVectorIndices[nextIndex]) == 0)
                {
                    nextIndex++;
                }

                j = nextIndex;
            }

            firstGroupIndex = firstGroupIndices.ToArray();

            return firstGroupIndices.Count;
        }

        public static bool IsComparable(Type type)
        {
            // The non-generic IComparable is checked first; otherwise IComparable<type> is built
            // for the given type itself.
            return
                typeof(IComparable).IsAssignableFrom(type) ||
                typeof(IComparable<>).MakeGenericType(type).IsAssignableFrom(type);
        }

        public static bool IsComparable<T>()
        {
            return
                typeof(IComparable).IsAssignableFrom(typeof(T)) ||
                typeof(IComparable<T>).IsAssignableFrom(typeof(T));
        }

        public static bool IsFloatingPoint(this Type t)
        {
            if (t == typeof(double) || t == typeof(float) || t == typeof(decimal))
                return true;
            if (t == typeof(BigFloat))
                return true;
            // Complex<T> counts only when its component type does, so Complex<double> is true and
            // Complex<int> is false.
            if (t.IsGenericType)
            {
                if (t.GetGenericTypeDefinition() == typeof(Complex<>))
                    return t.GetGenericArguments()[0].IsFloatingPoint();
            }
            return false;
        }

        public static bool IsNumeric(this Type t)
        {
            if (t.IsPrimitive)
            {
                // Primitive types count as numeric except char and the two pointer-sized types.
                if (t == typeof(char) || t == typeof(IntPtr) || t == typeof(UIntPtr))
                    return false;
                return true;
            }
            if (t == typeof(decimal) || t == typeof(BigInteger) || t == typeof(BigRational) || t == typeof(BigFloat))
                return true;
            if (t.IsGenericType)
            {
                if (t.GetGenericTypeDefinition() == typeof(Complex<>))
                    return t.GetGenericArguments()[0].IsNumeric();
            }
            return false;
        }

        public static Type GetCommonType(Type a, Type b)
        {
            if (a == null)
                return b;
            if (b == null)
                return a;
            if (a == b)
                return a;
            // Enums are replaced by their underlying type, so an int-backed enum paired with int
            // returns int at the next check.
            if (a.IsEnum)
                a = Enum.GetUnderlyingType(a);
            if (b.IsEnum)
                b = Enum.GetUnderlyingType(b);
            if (a == b)
                return a;
            // The table checks the pair in the order given, for example (int, float) gives double
            // and (bool, long) gives long; pairs it does not list fall back to assignability and
            // then object.
            if (a == typeof(int))
            {
                if (b == typeof(double))
                    return typeof(double);
                if (b == typeof(float))
                    return typeof(double);
                if (b == typeof(long))
                    return typeof(long);
                if (b == typeof(bool))
                    return a;
                if (b.IsEnum)
                {
                    if (Enum.GetUnderlyingType(b) == a)
                        return a;
                }
            }
            if (a == typeof(double))
            {
                if (b == typeof(int))
                    return typeof(double);
                if (b == typeof(float))
                    return typeof(double);
                if (b == typeof(bool))
                    return a;
            }
            if (a == typeof(long))
            {
                if (b == typeof(int))
                    return a;
                if (b == typeof(bool))
                    return a;
            }
            if (a == typeof(bool))
            {
                if (b == typeof(int))
                    return b;
                if (b == typeof(long))
                    return b;
                if (b == typeof(float))
                    return b;
                if (b == typeof(double))
                    return b;
            }
            if (a.IsAssignableFrom(b))
            {
                return a;
            }
            if (b.IsAssignableFrom(a))
            {
                return b;
            }
            return typeof(object);
        }

        public static FU GetIndexBuilder(Type elementType)
        {
            FU output;
            // Lookup and insert happen under one lock, so each element type gets one builder,
            // created by reflection on KU<> with that type and cast to FU.
            lock (_indexBuilders)
            {
                if (!_indexBuilders.TryGetValue(elementType, out output))
                {
                    output = (FU)Activator.CreateInstance(typeof(KU<>).MakeGenericType(elementType));
                    _indexBuilders[elementType] = output;
                }
            }
            return output;
        }

        class RowComparer : IComparer<int>
        {
            int[][] _indices;
            public RowComparer(int[][] value)
            {
                _indices = value;
            }
            /// <summary>
            /// Compares two row positions vector by vector and returns the first nonzero result. At
            /// the last vector it returns that result even when it is zero, and with no vectors it
            /// returns 0.
            /// </summary>
            public int Compare(int x, int y)
            {
                for (int i = 0; i < _indices.Length; i++)
                {
                    var comp = _indices[i][x].CompareTo(_indices[i][y]);
                    if (comp != 0 || i == _indices.Length - 1)
                        return comp;
                }
                return 0;
            }
        }
    }
}
