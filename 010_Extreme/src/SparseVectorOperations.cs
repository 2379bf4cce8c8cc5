/*
 * Computes the dot product of two sparse double vectors from their index and value ranges. When
 * the two entry counts are within a factor of 12 of each other, it merges both ranges in one pass,
 * which relies on the indices of each range being in ascending order. Otherwise it walks the
 * shorter vector and searches the longer one for each of its indices.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;

    internal static class SparseVectorOperations
    {
        public static double DotProduct(GW<double> x, GW<double> y)
        {
            SparseEntries<double> entries1 = x.QD();
            SparseEntries<double> entries2 = y.QD();
            int position1 = entries1.Start;
            int end1 = entries1.End;
            int position2 = entries2.Start;
            int end2 = entries2.End;
            int length1 = end1 - position1;
            int length2 = end2 - position2;
            // For example, 2 entries against 30 gives 24 < 30, so the shorter x drives the search.
            // An empty x facing a non-empty y also goes this way and returns 0.
            if ((12 * length1) < length2)
            {
                return DotProductBySearch(x, y);
            }
            if ((12 * length2) < length1)
            {
                return DotProductBySearch(y, x);
            }
            // Reached with an empty side only when both sides are empty.
            if ((length1 == 0) || (length2 == 0))
            {
                return 0.0;
            }
            int[] indices1 = entries1.IndexArray;
            double[] values1 = entries1.Values;
            int[] indices2 = entries2.IndexArray;
            double[] values2 = entries2.Values;
            int index1 = indices1[position1];
            int index2 = indices2[position2];
            double sum = 0.0;
            // The pointer with the smaller index advances. Equal indices are multiplied and both
            // pointers advance. The loop returns as soon as either range runs out, since no
            // further index can match.
            while (true)
            {
                if (index1 < index2)
                {
                    position1++;
                    if (position1 == end1)
                    {
                        return sum;
                    }
                    index1 = indices1[position1];
                    continue;
                }
                // Several y entries may be skipped before y catches up with the current x index.
                while (index2 < index1)
                {
                    position2++;
                    if (position2 == end2)
                    {
                        return sum;
                    }
                    index2 = indices2[position2];
                }
                if (index1 == index2)
                {
                    sum += values1[position1++] * values2[position2++];
                    if ((position1 == end1) || (position2 == end2))
                    {
                        return sum;
                    }
                    index1 = indices1[position1];
                    index2 = indices2[position2];
                }
            }
        }

        /// <summary>
        /// The first argument is the shorter vector. Each of its indices is looked up in the part
        /// of y not yet passed. position2 is set by the lookup and moved one step past a match, so
        /// each later lookup starts after the last match. The loop ends early once y is used up.
        /// </summary>
        private static double DotProductBySearch(GW<double> x, GW<double> y)
        {
            SparseEntries<double> entries1 = x.QD();
            SparseEntries<double> entries2 = y.QD();
            double sum = 0.0;
            int start1 = entries1.Start;
            int end1 = entries1.End;
            int position2 = entries2.Start;
            int end2 = entries2.End;
            int[] indices1 = entries1.IndexArray;
            double[] values1 = entries1.Values;
            int[] indices2 = entries2.IndexArray;
            double[] values2 = entries2.Values;
            for (int i = start1; (i < end1) && (position2 < end2); i++)
            {
                int index = indices1[i];
                if (BC.O(indices2, position2, end2 - position2, index, out position2))
                {
                    sum += values1[i] * values2[position2++];
                }
            }
            return sum;
        }
    }
}
