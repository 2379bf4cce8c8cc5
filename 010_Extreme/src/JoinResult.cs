/*
 * Holds the outcome of a join: the result row index and two position arrays, each wrapped in a
 * QDB, naming the left and right source row of every result row. JoinFrames uses them to assemble
 * the joined data frame. Join-key columns come first, gathered from one side or combined from both
 * for an outer join, followed by the remaining columns of each frame with clashing keys renamed.
 * Static factories build a result straight from two key lists through a GDB<A> instance, while the
 * public constructor takes arrays already computed by JoinAlgorithms.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics;

namespace Extreme
{
    internal class JoinResult<A>
    {
        private DataAnalysis.Index<A> index;
        private QDB leftPositions;
        private QDB rightPositions;
        private DataAnalysis.JoinType joinType;

        /// <summary>
        /// The list factories start from this and fill in the positions and the index afterwards.
        /// </summary>
        private JoinResult(DataAnalysis.JoinType joinType)
        {
            this.joinType = joinType;
        }

        /// <summary>
        /// A null lp or rp is stored as given; JoinAlgorithms passes null for a side whose rows map
        /// one to one onto the result rows.
        /// </summary>
        public JoinResult(DataAnalysis.JoinType joinType, DataAnalysis.Index<A> index, int[] lp, int[] rp)
        {
            this.joinType = joinType;
            this.index = index;
            leftPositions = new QDB { O = lp };
            rightPositions = new QDB { O = rp };
        }

        public DataAnalysis.Index<A> ResultIndex
        {
            get { return index; }
        }

        public QDB LeftPositions
        {
            get { return leftPositions; }
        }

        public QDB RightPositions
        {
            get { return rightPositions; }
        }

        public DataAnalysis.JoinType JoinKind
        {
            get { return joinType; }
        }

        /// <summary>
        /// Lists the column keys of df1 and then of df2. A key found in both frames goes through f
        /// on the df1 side and g on the df2 side, so the two copies can be told apart.
        /// </summary>
        private void AppendColumnKeys<TLeft, TRight, TKey>(List<TKey> list, DataAnalysis.DataFrame<TLeft, TKey> df1,
            DataAnalysis.DataFrame<TRight, TKey> df2, Func<TKey, TKey> f, Func<TKey, TKey> g)
        {
            // Extend keys
            for (int i = 0; i < df1.ColumnIndex.Length; i++)
            {
                var key = df1.ColumnIndex[i];
                if (df2.ColumnIndex.Contains(key))
                    key = f(key);
                list.Add(key);
            }

            for (int i = 0; i < df2.ColumnIndex.Length; i++)
            {
                var key = df2.ColumnIndex[i];
                if (df1.ColumnIndex.Contains(key))
                    key = g(key);
                list.Add(key);
            }
        }

        private IVector CombineColumns(IVector v, IVector w)
        {
            // Builds one result column from both v and w, using both position arrays, through the
            // KDB helper for v's element type. Outer joins use it for their key columns.
            return KDB.ehk(v.ElementType).FB(v, leftPositions.O, w, rightPositions.O);
        }

        public DataAnalysis.DataFrame<A, TKey> JoinFrames<TLeft, TRight, TKey>(DataAnalysis.DataFrame<TLeft, TKey> a,
            DataAnalysis.DataFrame<TRight, TKey> b, Func<TKey, TKey> f, Func<TKey, TKey> g,
            IList<TKey> o, IList<TKey> p, int[] q, int[] r)
        {
            // Prepare the result index
            var newRowIndex = ResultIndex;

            // Prepare the result frame
            int cap = a.ColumnIndex.Length + b.ColumnIndex.Length;
            var newKeys = new List<TKey>(cap);
            var newValues = new List<IVector>(cap);

            // q and r hold column numbers of the join-key columns in a and b, and each key column
            // appears once rather than once per frame. Right joins read it from b through
            // RightPositions, and inner and left joins from a through LeftPositions. Outer joins
            // combine a[q[i]] with b[r[i]], so q and r must pair up slot by slot.
            if (q != null || r != null)
            {
                switch (joinType)
                {
                    case DataAnalysis.JoinType.Right:
                        for (int i = 0; i < r.Length; i++)
                        {
                            newKeys.Add(b.ColumnIndex[r[i]]);
                            newValues.Add(b[r[i]].GetValues(RightPositions.O));
                        }
                        break;

                    case DataAnalysis.JoinType.Inner:
                    case DataAnalysis.JoinType.Left:
                        for (int i = 0; i < q.Length; i++)
                        {
                            newKeys.Add(a.ColumnIndex[q[i]]);
                            newValues.Add(a[q[i]].GetValues(LeftPositions.O));
                        }
                        break;
                    case DataAnalysis.JoinType.Outer:
                        for (int i = 0; i < q.Length; i++)
                        {
                            newKeys.Add(a.ColumnIndex[q[i]]);
                            newValues.Add(CombineColumns(a[q[i]], b[r[i]]));
                        }
                        break;
                }
            }

            // Every column of a not listed in q comes next, then every column of b not listed in
            // r. A key present in both frames is renamed, so "x" in both becomes f("x") for a's
            // copy and g("x") for b's.
            for (int i = 0; i < a.ColumnIndex.Length; i++)
            {
                if (Array.IndexOf(q, i) >= 0) // already processed
                    continue;
                var key = a.ColumnIndex[i];
                if (b.ColumnIndex.Contains(key))
                    key = f(key);
                newKeys.Add(key);
                newValues.Add(a[i].GetValues(LeftPositions.O));
            }
            for (int i = 0; i < b.ColumnIndex.Length; i++)
            {
                if (Array.IndexOf(r, i) >= 0) // already processed
                    continue;
                var key = b.ColumnIndex[i];
                if (a.ColumnIndex.Contains(key))
                    key = g(key);
                newKeys.Add(key);
                newValues.Add(b[i].GetValues(RightPositions.O));
            }

            var newColIndex = DataAnalysis.Index.Create<TKey>(newKeys);

            // Return the new data frame
            return new DataAnalysis.DataFrame<A, TKey>(newValues, newRowIndex, newColIndex);
        }

        public static JoinResult<A> Create(IList<A> list1, IList<A> list2, DataAnalysis.JoinType joinType)
        {
            // Dispatches to the list factories, and every other join type throws.
            switch (joinType)
            {
                case DataAnalysis.JoinType.Left:
                    return JoinResult<A>.LeftJoin(list1, list2);
                case DataAnalysis.JoinType.Right:
                    return JoinResult<A>.RightJoin(list1, list2);
                case DataAnalysis.JoinType.Inner:
                    return JoinResult<A>.InnerJoin(list1, list2);
                case DataAnalysis.JoinType.Outer:
                    return JoinResult<A>.OuterJoin(list1, list2);
            }
            throw new ArgumentOutOfRangeException("joinType");
        }

        public static JoinResult<A> LeftJoin(IList<A> left, IList<A> right)
        {
            var jc = new JoinResult<A>(DataAnalysis.JoinType.Left);
            var index = new GDB<A>();
            // The left list enters the GDB instance first and the right list is looked up in it
            // afterwards. The result index comes from that same instance.
            jc.leftPositions.O = index.EG(left, false);
            jc.rightPositions.O = index.QE(right);
            jc.index = index.EG(true);
            return jc;
        }

        public static JoinResult<A> RightJoin(IList<A> List1, IList<A> List2)
        {
            var jc = new JoinResult<A>(DataAnalysis.JoinType.Right);
            var index = new GDB<A>();
            // Mirrors LeftJoin: List2 enters the GDB instance first and List1 is looked up in it.
            jc.rightPositions.O = index.EG(List2, false);
            jc.leftPositions.O = index.QE(List1);
            jc.index = index.EG(true);
            return jc;
        }

        public static JoinResult<A> OuterJoin(IList<A> list1, IList<A> list2)
        {
            var jc = new JoinResult<A>(DataAnalysis.JoinType.Outer);
            var index = new GDB<A>();
            // Both lists enter the same GDB instance, list1 first with false and then list2 with
            // true, and the index comes from that instance.
            jc.leftPositions.O = index.EG(list1, false);
            jc.rightPositions.O = index.EG(list2, true);
            jc.index = index.EG(true);
            return jc;
        }

        public static JoinResult<A> InnerJoin(IList<A> list1, IList<A> list2)
        {
            // Both arrays are sized by the right list, since each right row yields at most one
            // pair.
            int capacity = list2.Count;
            var index = new GDB<A>();
            index.EG(list1, false);
            int[] leftPositions = new int[capacity];
            int[] rightPositions = new int[capacity];
            int numRemovals = 0;
            for (int i = 0; i < list2.Count; i++)
            {
                int p = (index.Lookup(list2[i]));
                // A negative p is a miss, and each miss widens the gap between the read slot and
                // the write slot by one. Example: right keys hit, miss, hit fill slots 0 and 1
                // with right rows 0 and 2, leaving numRemovals at 1.
                if (p >= 0)
                {
                    // Compacts in place: after k misses, pair i moves to slot i - k, which is
                    // never ahead of the slot being read. The left keys are unique and enter the
                    // index in row order, so the lookup position p is the left row.
                    leftPositions[i - numRemovals] = p;
                    rightPositions[i - numRemovals] = i;
                }
                else
                {
                    numRemovals++;
                }
            }
            DataAnalysis.Index<A> newIndex;
            // The joined rows follow the right list, so the index is built from the keys of the
            // kept rows, not from the hash index, which holds the left keys in left order.
            if (numRemovals > 0)
            {
                // Array.Resize trims both arrays to the number of hits, dropping the unused tail
                // slots.
                Array.Resize(ref leftPositions, leftPositions.Length - numRemovals);
                Array.Resize(ref rightPositions, rightPositions.Length - numRemovals);
                // Generate the index
                var keys = new A[leftPositions.Length];
                for (int i = 0; i < keys.Length; i++)
                    keys[i] = list1[leftPositions[i]];
                newIndex = DataAnalysis.Index.Create(keys);
            }
            else
            {
                // When nothing was dropped, every right row is in the result in its own order, so
                // list2 supplies the keys directly.
                newIndex = DataAnalysis.Index.Create(list2);
            }

            // Return a new join result
            return new JoinResult<A>(DataAnalysis.JoinType.Inner, newIndex, leftPositions, rightPositions);
        }
    }
}
