using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// The growing hash index of distinct keys (GroupSingleIndex) under the name the join, factorizer and
    /// multi-level index files give it.
    /// </summary>
    internal class GDB<A> : GroupSingleIndex<A>
    {
        public GDB() { }

        public GDB(IEqualityComparer<A> comparer, int capacity) : base(comparer, capacity) { }

        public GDB(Index<A> index) : base(index) { }

        /// <summary>An index of the distinct values of <paramref name="values"/>, in order of first appearance.</summary>
        public static GDB<A> EG(IList<A> values)
        {
            var index = new GDB<A>(ElementType<A>.EqualityComparer, values.Count);
            index.EG(values, false);
            return index;
        }
    }

    internal partial class GroupSingleIndex<A>
    {
        /// <summary>
        /// Writes into <paramref name="result"/> from <paramref name="offset"/> on the position of each value,
        /// adding the values not yet held; with <paramref name="skipMissingValues"/> a missing value gets -1.
        /// </summary>
        public int[] EG(IList<A> values, bool skipMissingValues, int[] result, int offset)
        {
            int length = dict.Count;
            for (int i = 0; i < values.Count; i++)
                result[offset + i] = GetIndex(values[i], skipMissingValues);
            // The array of values is rebuilt on its next use when keys were added.
            if (dict.Count != length) level0 = null;
            return result;
        }

        public int[] EG(IList<A> values, bool skipMissingValues) => Append(values, skipMissingValues);

        /// <summary>The position of each value, -1 for the values this index does not hold; nothing is added.</summary>
        public int[] QE(IList<A> values)
        {
            var result = new int[values.Count];
            for (int i = 0; i < result.Length; i++)
            {
                int index;
                result[i] = values[i] != null && dict.TryGetValue(values[i], out index) ? index : -1;
            }
            return result;
        }

        public Index<A> EG(bool copy) => ToIndex(copy);

        /// <summary>Renumbers two arrays of positions so that they follow the sorted order of the keys.</summary>
        public void EG(int[] positions, int[] otherPositions) => Permute(positions, otherPositions);
    }

    /// <summary>Sorting of keys together with a dependent array, in the order of the key type.</summary>
    internal static class UCB<A>
    {
        public static void BB<T>(A[] keys, T[] items) => Array.Sort(keys, items, ElementType<A>.Comparer);
    }

    /// <summary>Renumbering of positions through a map.</summary>
    internal static class UDB
    {
        /// <summary>Replaces each position p by <paramref name="map"/>[p] in place (negative positions become -1).</summary>
        public static int[] V(int[] positions, int[] map) => JoinAlgorithms.MapInPlace(positions, map);
    }

    /// <summary>The row positions one side of a join takes; null when the side maps one to one onto the joined rows.</summary>
    internal class QDB
    {
        public int[] O;
    }

    /// <summary>
    /// One key column on one side of a join: its distinct keys and, for each row, the position of its key.
    /// </summary>
    internal interface PI
    {
        /// <summary>A new index of this side's keys; <paramref name="positions"/> receives each row's position in it.</summary>
        IIndex CB(out int[] positions);

        /// <summary>Each row's position in <paramref name="index"/>, -1 where the index lacks the row's key.</summary>
        int[] EB(IIndex index);

        /// <summary>Adds this side's keys to <paramref name="union"/> (a new index when null) and returns it;
        /// <paramref name="positions"/> receives each row's position in it.</summary>
        IIndex DB(IIndex union, out int[] positions);

        /// <summary>Whether every key occurs in one row only (an inner join then builds its index from this side).</summary>
        bool get_BB();
    }

    /// <summary>The key columns of one side of a join, from the levels of an index or from key columns of a data frame.</summary>
    public sealed class JoinIndex
    {
        readonly PI[] columns;

        internal JoinIndex(PI[] columns, bool isUnique)
        {
            this.columns = columns;
            IsUnique = isUnique;
        }

        internal int ColumnCount => columns.Length;

        internal PI this[int index] => columns[index];

        internal bool IsUnique { get; }
    }

    /// <summary>Lookup of rows by the keys of two levels.</summary>
    internal interface ADB
    {
        int[] QE(PI level1, PI level2);
    }

    /// <summary>Lookup of rows by the keys of three levels.</summary>
    internal interface VCB
    {
        int[] QE(PI level1, PI level2, PI level3);
    }

    /// <summary>The operations of one element type that untyped vectors and indexes are handed to (LDB implements them).</summary>
    internal interface HDB
    {
        IIndex Z(IVector values, out int[] levelIndexes);
        void GB(IIndex index, int[] first, int[] second);
        IVector FB(IVector left, int[] positions, IVector right, int[] rightPositions);
    }

    /// <summary>The type helper (TypeHelper) under the name the join, writer and model-term files give it.</summary>
    internal static class KDB
    {
        public static HDB ehk(Type type) => TypeHelper.GetFactorizer(type);

        /// <summary>Whether the type holds real (floating-point) numbers.</summary>
        public static bool V(Type type) => type.IsReal();

        public static bool Z(Type type) => type.IsNumeric();
    }

    /// <summary>An index over an explicit array of keys, under the name the join and grouping files give it.</summary>
    [Serializable]
    internal class RCB<T> : EI<T>
    {
        internal RCB(T[] values, bool sort) : base(values, sort) { }
    }

    internal partial class CategoricalStorage<T> : PI
    {
        IIndex PI.CB(out int[] positions)
        {
            var index = new GDB<T>(Index);
            positions = (int[])LevelIndexes.Clone();
            return index;
        }

        int[] PI.EB(IIndex index)
        {
            int[] map = ((Index<T>)index).Lookup(Index);
            return JoinAlgorithms.Map(LevelIndexes, map);
        }

        IIndex PI.DB(IIndex union, out int[] positions)
        {
            var index = (GDB<T>)union ?? new GDB<T>();
            positions = JoinAlgorithms.Map(LevelIndexes, index.EG(Index, false));
            return index;
        }

        bool PI.get_BB() => Index.Length == LevelIndexes.Length;
    }
}

namespace Extreme.Mathematics
{
    public partial class CategoricalVector<T> : PI
    {
        IIndex PI.CB(out int[] positions) => ((PI)storage).CB(out positions);
        int[] PI.EB(IIndex index) => ((PI)storage).EB(index);
        IIndex PI.DB(IIndex union, out int[] positions) => ((PI)storage).DB(union, out positions);
        bool PI.get_BB() => ((PI)storage).get_BB();
    }
}
