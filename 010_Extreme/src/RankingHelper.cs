/*
 * Ranks generic values after sorting them, in two variants. One treats values as tied when
 * CompareTo returns zero. The other treats them as tied when a caller-supplied equals predicate
 * holds, and only that variant reports a tie-correction sum. Both sort the caller's array in place
 * while carrying an index permutation, then write each rank back to the element's original index
 * through perm. No values are skipped, so numbering starts at the first sorted element, and each
 * tiebreaker tracks a group by an anchor value that it compares with each following element.
 */
using System;
using Extreme.DataAnalysis;

namespace Extreme
{
    internal static partial class RankingHelper
    {
        #region Rank method overloads

        /// <summary>
        /// Every case other than Random reads ordered[0] before its loop, so those cases need at
        /// least one element; Random on an empty array returns an empty result.
        /// </summary>
        public static double[] Rank<A>(A[] ordered, RankTiebreaker tiebreak)
            where A : IComparable<A>
        {
            int[] perm = new int[ordered.Length];
            for (int p = 0; p < perm.Length; p++)
                perm[p] = p;
            // perm[i] then holds the original index of the i-th sorted value.
            Sorter<A>.Sort<int>(ordered, perm);

            double[] rank = new double[ordered.Length];
            int start = 0, i;

            switch (tiebreak)
            {
                // Tied values take consecutive ranks in sort order, and nothing here is random.
                case RankTiebreaker.Random:
                    for (i = start; i < rank.Length; i++)
                    {
                        rank[perm[i]] = (double) (i - start + 1);
                    }
                    break;

                case RankTiebreaker.Lowest:
                    double lowest = 1;
                    A objLowest = ordered[start];

                    rank[perm[start]] = lowest;
                    for (i = start + 1; i < rank.Length; i++)
                    {
                        A thisObject = ordered[i];
                        // Because the array is ascending, a value greater than the anchor opens a
                        // new group ranked at its 1-based position, so {b, b, c} ranks 1, 1, 3.
                        if (thisObject.CompareTo(objLowest) > 0)
                        {
                            lowest = (double) (i - start + 1);
                            objLowest = thisObject;
                        }

                        rank[perm[i]] = lowest;
                    }
                    break;

                case RankTiebreaker.Highest:
                    // The last sorted element seeds the walk with rank n, and each group takes the
                    // position of its largest member, so {a, b, b} ranks 1, 3, 3.
                    double highest = (double) (perm.Length - start);
                    A objHighest = ordered[ordered.Length - 1];
                    rank[perm[perm.Length - 1]] = highest;
                    for (i = rank.Length - 2; i >= start; i--)
                    {
                        A thisObject = ordered[i];
                        // Going down, values only shrink, so "less than" marks the start of a
                        // new tie group.
                        if (thisObject.CompareTo(objHighest) < 0)
                        {
                            highest = (double) (i - start + 1);
                            objHighest = thisObject;
                        }
                        rank[perm[i]] = highest;
                    }
                    break;

                case RankTiebreaker.Average:
                    int startTies = start;
                    double avg = 0;
                    A objAvg = ordered[start];
                    for (i = start + 1; i < rank.Length; i++)
                    {
                        A thisObject = ordered[i];
                        if (thisObject.CompareTo(objAvg) > 0)
                        {
                            // Averages positions startTies+1 through i: a tie at sorted indices 2
                            // to 4 gets 0.5*(2+4)+1 = 4.
                            avg = 0.5 * (startTies + i - 1) + 1 - start;
                            for (int j = startTies; j < i; j++)
                                rank[perm[j]] = avg;
                            objAvg = thisObject;
                            startTies = i;
                        }
                    }
                    // The loop only closes a group when the next one starts, so the final group is
                    // ranked here.
                    avg = 0.5 * (startTies + rank.Length - 1) + 1 - start;
                    for (i = startTies; i < rank.Length; i++)
                        rank[perm[i]] = avg;
                    break;

                case RankTiebreaker.Compress:
                    double numRank = 1;
                    A objNum = ordered[start];
                    rank[perm[start]] = numRank;
                    // Starting at 1 is the same as start + 1 because start is always 0 here.
                    for (i = 1; i < rank.Length; i++)
                    {
                        A thisObject = ordered[i];
                        if (thisObject.CompareTo(objNum) > 0)
                        {
                            numRank = numRank + 1;
                            objNum = thisObject;
                        }
                        rank[perm[i]] = numRank;
                    }
                    break;
            }
            return rank;
        }

        /// <summary>
        /// Ties come from equals(current, anchor), so the groups depend on the predicate, which is
        /// only ever tested against the group's anchor and never between neighbours, while the
        /// order itself still comes from Sorter&lt;A&gt;.
        /// </summary>
        public static double[] Rank<A>(A[] ordered, RankTiebreaker tiebreak,
            Func<A, A, bool> equals, out double correction)
        {
            // Stays 0 for every tiebreaker except Average.
            correction = 0;
            int[] perm = new int[ordered.Length];
            for (int p = 0; p < perm.Length; p++)
                perm[p] = p;
            Sorter<A>.Sort<int>(ordered, perm);

            double[] rank = new double[ordered.Length];
            int start = 0, i;

            switch (tiebreak)
            {
                case RankTiebreaker.Random:
                    for (i = start; i < rank.Length; i++)
                    {
                        rank[perm[i]] = (double)(i - start + 1);
                    }
                    break;

                case RankTiebreaker.Lowest:
                    double lowest = 1;
                    A objLowest = ordered[start];

                    rank[perm[start]] = lowest;
                    for (i = start + 1; i < rank.Length; i++)
                    {
                        A thisObject = ordered[i];
                        if (!equals(thisObject, objLowest))
                        {
                            lowest = (double)(i - start + 1);
                            objLowest = thisObject;
                        }

                        rank[perm[i]] = lowest;
                    }
                    break;

                case RankTiebreaker.Highest:
                    double highest = (double)(perm.Length - start);
                    A objHighest = ordered[ordered.Length - 1];
                    rank[perm[perm.Length - 1]] = highest;
                    for (i = rank.Length - 2; i >= start; i--)
                    {
                        A thisObject = ordered[i];
                        // Walking downward, the anchor is the group's largest member, and any
                        // value the predicate does not equate with it starts a new, lower group.
                        if (!equals(thisObject, objHighest))
                        {
                            highest = (double)(i - start + 1);
                            objHighest = thisObject;
                        }
                        rank[perm[i]] = highest;
                    }
                    break;

                case RankTiebreaker.Average:
                    int startTies = start;
                    double avg = 0;
                    A objAvg = ordered[start];
                    for (i = start + 1; i < rank.Length; i++)
                    {
                        A thisObject = ordered[i];
                        if (!equals(thisObject, objAvg))
                        {
                            avg = 0.5 * (startTies + i - 1) + 1 - start;
                            for (int j = startTies; j < i; j++)
                                rank[perm[j]] = avg;
                            double tieCount = i - startTies;
                            // Each closed group of t values adds t³−t, so groups {x, x} and {y, y,
                            // y} add 6 and 24, for a total of 30.
                            correction += tieCount * (tieCount * tieCount - 1);
                            objAvg = thisObject;
                            startTies = i;
                        }
                    }
                    avg = 0.5 * (startTies + rank.Length - 1) + 1 - start;
                    for (i = startTies; i < rank.Length; i++)
                        rank[perm[i]] = avg;
                    double tiesLastCount = rank.Length - startTies;
                    // The trailing group is added only when it holds two or more values, which
                    // agrees with the t³−t term being zero for t = 1.
                    if (tiesLastCount > 1)
                        correction += tiesLastCount * (tiesLastCount * tiesLastCount - 1);
                    break;

                case RankTiebreaker.Compress:
                    double numRank = 1;
                    A objNum = ordered[start];
                    rank[perm[start]] = numRank;
                    for (i = 1; i < rank.Length; i++)
                    {
                        A thisObject = ordered[i];
                        // Dense ranking: each value the predicate separates from the current
                        // anchor raises the rank by one, giving 1, 2, 2, 3 when the middle pair is
                        // equal.
                        if (!equals(thisObject, objNum))
                        {
                            numRank = numRank + 1;
                            objNum = thisObject;
                        }
                        rank[perm[i]] = numRank;
                    }
                    break;
            }
            return rank;
        }
    }

    #endregion
}
