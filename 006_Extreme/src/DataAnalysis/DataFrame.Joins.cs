using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    public partial class DataFrame<R, C>
    {
        /// <summary>
        /// Joins this data frame with <paramref name="right"/> on their row keys. The columns of this frame come
        /// first; a column key both frames hold is passed through <paramref name="leftRename"/> on the left and
        /// <paramref name="rightRename"/> on the right. A row with no partner has missing values on the other side.
        /// </summary>
        public DataFrame<R, C> Join(DataFrame<R, C> right, JoinType joinType, Func<C, C> leftRename = null, Func<C, C> rightRename = null)
        {
            if (right == null) throw new ArgumentNullException(nameof(right));
            var join = JoinAlgorithms.Join(joinType, rowIndex, right.RowIndex);
            return join.JoinFrames(this, right, leftRename ?? (k => k), rightRename ?? (k => k), new C[0], new C[0], new int[0], new int[0]);
        }

        /// <summary>
        /// Joins this data frame with <paramref name="right"/> on the values of key columns: the row of this frame
        /// and the row of <paramref name="right"/> are joined when their values in <paramref name="leftKeys"/> and
        /// <paramref name="rightKeys"/> are equal (missing values match nothing). The key columns come first and
        /// appear once; the rows are numbered from 0, and with <paramref name="sortKeys"/> they follow the order of
        /// the keys.
        /// </summary>
        public DataFrame<long, C> JoinOnKeys<R2>(DataFrame<R2, C> right, IList<C> leftKeys, IList<C> rightKeys, JoinType joinType,
            bool sortKeys = false, Func<C, C> leftRename = null, Func<C, C> rightRename = null)
        {
            if (right == null) throw new ArgumentNullException(nameof(right));
            if (leftKeys == null) throw new ArgumentNullException(nameof(leftKeys));
            if (rightKeys == null) throw new ArgumentNullException(nameof(rightKeys));
            if (leftKeys.Count != rightKeys.Count) throw new DimensionMismatchException("rightKeys", DimensionType.Length);
            int[] leftPositions = leftKeys.Select(Position).ToArray();
            int[] rightPositions = rightKeys.Select(right.Position).ToArray();
            var join = JoinAlgorithms.Join(joinType, KeyColumns(leftPositions), right.KeyColumns(rightPositions), sortKeys);
            return join.JoinFrames(this, right, leftRename ?? (k => k), rightRename ?? (k => k), leftKeys, rightKeys, leftPositions, rightPositions);
        }

        /// <summary>Joins this data frame with <paramref name="right"/> on the values of the column <paramref name="key"/> of both.</summary>
        public DataFrame<long, C> JoinOnKeys<R2>(DataFrame<R2, C> right, C key, JoinType joinType)
        {
            return JoinOnKeys(right, new[] { key }, new[] { key }, joinType);
        }

        // The key columns as join columns: each column coded against its distinct values.
        JoinIndex KeyColumns(int[] positions)
        {
            return new JoinIndex(positions.Select(j => (PI)this[j].AsCategorical()).ToArray(), false);
        }
    }
}
