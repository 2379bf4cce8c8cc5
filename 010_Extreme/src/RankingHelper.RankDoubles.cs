/*
 * Ranks an array of doubles, treating values within a tolerance of a tie group's anchor value as
 * tied, and reports a tie-correction sum. It sorts the caller's array in place and carries an
 * index permutation along, so each rank can be written back to the element's original position.
 * Leading NaN values get NaN ranks and are left out of the numbering. The chosen tiebreaker then
 * decides how each group of tied values is ranked.
 */
using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    internal static partial class RankingHelper
    {
        public static double[] Rank(double[] ordered, RankTiebreaker tiebreak, double tolerance,
            out double correction)
        {
            correction = 0;
            int[] perm = new int[ordered.Length];
            for (int p = 0; p < perm.Length; p++)
                perm[p] = p;
            // After this sort, ordered is read as ascending and perm[i] as the original index of
            // the i-th sorted value, which is why every write below goes through rank[perm[i]].
            DoubleSorter.Sort<int>(ordered, perm);

            double[] rank = new double[ordered.Length];
            int start = 0, i;

            // NaNs are expected at the front of the sorted array, and start counts them so the
            // first real value gets rank 1: sorted {NaN, 1, 3} gives start 1 and ranks NaN, 1, 2.
            while (start < ordered.Length && ordered[start].IsNaN())
                rank[perm[start++]] = double.NaN;

            // An empty or all-NaN input returns here, before any case reads ordered[start].
            if (start == ordered.Length) 
                return rank;

            switch (tiebreak)
            {
                case RankTiebreaker.Random:
                    // Ties take consecutive ranks in the order the sort left them, with no
                    // tolerance check.
                    for (i = start; i < rank.Length; i++)
                    {
                        rank[perm[i]] = i - start + 1;
                    }
                    break;

                case RankTiebreaker.Lowest:
                    double lowest = 1;
                    var objLowest = ordered[start];

                    rank[perm[start]] = lowest;
                    for (i = start + 1; i < rank.Length; i++)
                    {
                        var thisObject = ordered[i];

                        // The gap is measured against the group's first value, not the previous
                        // one, so with tolerance 0.1 the values 1.0, 1.05, 1.12 rank 1, 1, 3.
                        double ab = Math.Abs(thisObject - objLowest);
                        if (ab > tolerance)
                        {
                            lowest = (double)(i - start + 1);
                            objLowest = thisObject;
                        }

                        rank[perm[i]] = lowest;
                    }
                    break;

                case RankTiebreaker.Highest:
                    // Walks down from the largest value, and each group takes the position of its
                    // top member: {1, 2, 2, 5} with tolerance 0 ranks 1, 3, 3, 4.
                    double highest = perm.Length - start;
                    var objHighest = ordered[ordered.Length - 1];
                    rank[perm[ordered.Length - 1]] = highest;
                    for (i = rank.Length - 2; i >= start; i--)
                    {
                        var thisObject = ordered[i];
                        double ab = Math.Abs(thisObject - objHighest);
                        if (ab > tolerance)
                        {
                            highest = i - start + 1;
                            objHighest = thisObject;
                        }
                        rank[perm[i]] = highest;
                    }
                    break;

                case RankTiebreaker.Average:
                    int startTies = start;
                    double avg = 0;
                    double objAvg = ordered[start];
                    double thisObject2;
                    for (i = start + 1; i < rank.Length; i++)
                    {
                        thisObject2 = ordered[i];
                        if (Math.Abs (thisObject2 - objAvg) > tolerance)
                        {
                            // Mean of the 1-based positions startTies through i-1, counted from
                            // start: a group at sorted indices 1 and 2 with start 0 gets
                            // 0.5*(1+2)+1 = 2.5.
                            avg = 0.5 * (startTies + i - 1) + 1 - start;
                            for (int j = startTies; j < i; j++)
                                rank[perm[j]] = avg;
                            double tieCount = i - startTies;
                            // Adds t³−t for a group of t tied values, and a lone value adds 0;
                            // only this case fills correction.
                            correction += tieCount * (tieCount * tieCount - 1);
                            objAvg = thisObject2;
                            startTies = i;
                        }
                    }
                    avg = 0.5 * (startTies + rank.Length - 1) + 1 - start;
                    for (i = startTies; i < rank.Length; i++)
                        rank[perm[i]] = avg;
                    double tiesLastCount = rank.Length - startTies;
                    if (tiesLastCount > 1)
                        correction += tiesLastCount * (tiesLastCount * tiesLastCount - 1);
                    break;

                case RankTiebreaker.Compress:
                    // Dense ranking: each new group takes the next integer, so {1, 2, 2, 5} ranks
                    // 1, 2, 2, 3.
                    double numRank = 1;
                    double objNum = ordered[start];
                    rank[perm[start]] = numRank;
                    for (i = start + 1; i < rank.Length; i++)
                    {
                        double thisObject = ordered[i];
                        double ab = Math.Abs(thisObject - objNum);
                        if (ab > tolerance)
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
}
