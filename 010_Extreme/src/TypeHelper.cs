/*
 * Groups the rows of several columns into distinct keys, tests whether a type is comparable, real
 * or numeric, picks a common type for two types, and caches one factorizer per element type.
 * GroupRows gets each column's codes from GetFactorizer, sorts row indices with RowComparer, and
 * keeps one row per run of identical code tuples. The factorizer cache is a static dictionary read
 * and written only under a lock.
 */
namespace Extreme
{
    using Extreme.DataAnalysis;
    using Extreme.Mathematics;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal static class TypeHelper
    {
        /// <summary>
        /// Maps an element type to the LDB&lt;type&gt; instance built for it; accessed only inside
        /// lock (factorizers).
        /// </summary>
        private static Dictionary<Type, HDB> factorizers = new Dictionary<Type, HDB>();

        /// <summary>
        /// Returns the number of distinct rows across all columns. If any column's index has as
        /// many entries as that column has rows, the method returns the row count at once and
        /// leaves order and rank null. Otherwise, order holds row indices sorted by their code
        /// tuples, and rank holds the first row of each group in that order. Example: codes {1,0,1}
        /// and {0,0,0} sort rows as 1 first, then 0 and 2, giving 2 groups and a rank of length 2.
        /// </summary>
        public static int GroupRows(IVector[] data, out int[] order, out int[] rank)
        {
            int[][] codes = new int[data.Length][];
            IIndex[] indexes = new IIndex[data.Length];
            for (int i = 0; i < indexes.Length; i++)
            {
                // RowComparer compares these codes, not the column values themselves.
                indexes[i] = GetFactorizer(data[i].ElementType).Z(data[i], out codes[i]);
                if (indexes[i].Count == data[i].Length)
                {
                    order = null;
                    rank = null;
                    return data[0].Length;
                }
            }
            order = BC.O(data[0].Length);
            RowComparer comparer = new RowComparer(codes);
            // Array.Sort is not stable, so the row that ends up first in a group, and therefore in
            // rank, is not fixed to the lowest row index.
            Array.Sort<int>(order, comparer);
            List<int> distinct = new List<int>(order.Length);
            int next;
            for (int current = 0; current < order.Length; current = next)
            {
                next = current + 1;
                distinct.Add(order[current]);
                // Rows equal to the first row of the run are skipped, leaving next at the start of
                // the following group.
                while ((next < order.Length) && (comparer.Compare(order[current], order[next]) == 0))
                {
                    next++;
                }
            }
            rank = distinct.ToArray();
            return distinct.Count;
        }

        /// <summary>
        /// True for types implementing the non-generic IComparable or IComparable of themselves.
        /// </summary>
        public static bool IsComparable(Type t)
        {
            if (typeof(IComparable).IsAssignableFrom(t))
            {
                return true;
            }
            return typeof(IComparable<>).MakeGenericType(new Type[] { t }).IsAssignableFrom(t);
        }

        public static bool IsComparable<T>()
        {
            if (typeof(IComparable).IsAssignableFrom(typeof(T)))
            {
                return true;
            }
            return typeof(IComparable<T>).IsAssignableFrom(typeof(T));
        }

        /// <summary>
        /// True for float, double, decimal and BigFloat, and for Complex&lt;T&gt; when T itself
        /// passes this test.
        /// </summary>
        public static bool IsReal(this Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
            }
            if (type == typeof(BigFloat))
            {
                return true;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Complex<>)))
            {
                return type.GetGenericArguments()[0].IsReal();
            }
            return false;
        }

        /// <summary>
        /// True for the listed integral and floating TypeCodes, including Boolean, plus BigInteger,
        /// BigRational, BigFloat, and Complex&lt;T&gt; whose argument passes this test.
        /// </summary>
        public static bool IsNumeric(this Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
            }
            if ((type == typeof(BigInteger)) || (type == typeof(BigRational)))
            {
                return true;
            }
            if (type == typeof(BigFloat))
            {
                return true;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Complex<>)))
            {
                return type.GetGenericArguments()[0].IsNumeric();
            }
            return false;
        }

        /// <summary>
        /// A null yields the other type, and enums are replaced by their underlying types before
        /// comparing. Only the listed ordered pairs among int, long, float, double and bool are
        /// widened: int with float gives double, and bool with long gives long. Other pairs go to
        /// the assignability checks, which return whichever type is assignable from the other and
        /// object otherwise, so string with int gives object.
        /// </summary>
        public static Type GetCommonType(Type t1, Type t2)
        {
            if (t1 == null)
            {
                return t2;
            }
            if (t2 == null)
            {
                return t1;
            }
            if (t1 == t2)
            {
                return t1;
            }
            if (t1.IsEnum)
            {
                t1 = Enum.GetUnderlyingType(t1);
            }
            if (t2.IsEnum)
            {
                t2 = Enum.GetUnderlyingType(t2);
            }
            if (t1 == t2)
            {
                return t1;
            }
            if (t1 == typeof(int))
            {
                if (t2 == typeof(double))
                {
                    return typeof(double);
                }
                if (t2 == typeof(float))
                {
                    return typeof(double);
                }
                if (t2 == typeof(long))
                {
                    return typeof(long);
                }
                if (t2 == typeof(bool))
                {
                    return t1;
                }
                if (t2.IsEnum && (Enum.GetUnderlyingType(t2) == t1))
                {
                    return t1;
                }
            }
            if (t1 == typeof(double))
            {
                if (t2 == typeof(int))
                {
                    return typeof(double);
                }
                if (t2 == typeof(float))
                {
                    return typeof(double);
                }
                if (t2 == typeof(bool))
                {
                    return t1;
                }
            }
            if (t1 == typeof(long))
            {
                if (t2 == typeof(int))
                {
                    return t1;
                }
                if (t2 == typeof(bool))
                {
                    return t1;
                }
            }
            if (t1 == typeof(bool))
            {
                if (t2 == typeof(int))
                {
                    return t2;
                }
                if (t2 == typeof(long))
                {
                    return t2;
                }
                if (t2 == typeof(float))
                {
                    return t2;
                }
                if (t2 == typeof(double))
                {
                    return t2;
                }
            }
            if (t1.IsAssignableFrom(t2))
            {
                return t1;
            }
            if (t2.IsAssignableFrom(t1))
            {
                return t2;
            }
            return typeof(object);
        }

        /// <summary>
        /// Builds LDB&lt;type&gt; by reflection on the first request for a type and returns the
        /// cached instance afterwards. The lock keeps two callers from creating and storing
        /// separate instances for the same type.
        /// </summary>
        public static HDB GetFactorizer(Type type)
        {
            HDB factorizer;
            lock (factorizers)
            {
                if (!factorizers.TryGetValue(type, out factorizer))
                {
                    Type factorizerType = typeof(LDB<>).MakeGenericType(new Type[] { type });
                    factorizer = (HDB)Activator.CreateInstance(factorizerType);
                    factorizers[type] = factorizer;
                }
            }
            return factorizer;
        }

        private class RowComparer : IComparer<int>
        {
            private int[][] codes;

            public RowComparer(int[][] codes)
            {
                this.codes = codes;
            }
            /// <summary>
            /// Compares rows x and y column by column on their codes and returns the first nonzero
            /// result, or else the last column's result. With no columns it returns 0.
            /// </summary>
            public int Compare(int x, int y)
            {
                for (int i = 0; i < this.codes.Length; i++)
                {
                    int result = this.codes[i][x].CompareTo(this.codes[i][y]);
                    if ((result != 0) || (i == (this.codes.Length - 1)))
                    {
                        return result;
                    }
                }
                return 0;
            }
        }
    }
}
