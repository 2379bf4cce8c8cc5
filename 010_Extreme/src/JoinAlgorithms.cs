/*
 * Computes the row pairings behind data frame joins. For left, right, inner and outer joins it
 * yields a result row index and, for each side, an array naming the source row of every result
 * row, with -1 where that side has no row. A side's array can be null when its rows map one to one
 * onto the result. Single-key joins use a merge over both indexes when the left index is sorted
 * and both share a sort order, and otherwise fall back to lookups or hashing. Multi-column joins
 * code each column's keys as bin numbers, fold those into one code per row, and then pair rows bin
 * by bin with a counting sort. Every path hands its arrays to JoinResult.
 */
namespace Extreme
{
    using Extreme.DataAnalysis;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal static class JoinAlgorithms
    {
        public static JoinResult<A> Join<A>(JoinType joinType, DataAnalysis.Index<A> leftInfo, DataAnalysis.Index<A> rightInfo)
        {
            // Only the left index's IsSorted flag is tested, and the right index must share its
            // SortOrder for the merge paths to be taken.
            var sortedMatch = leftInfo.IsSorted && leftInfo.SortOrder == rightInfo.SortOrder;
            DataAnalysis.Index<A> newIndex;
            int[] lp = null;
            int[] rp = null;
            // Left joins return the left index as the result index and set only rp, so lp stays
            // null and the left rows keep their order. Right joins mirror this by passing the
            // right index first and filling only lp.
            switch (joinType)
            {
                case JoinType.Left:
                    if (sortedMatch)
                        newIndex = SortedLeftJoin<A>(leftInfo, rightInfo, out rp);
                    else
                        newIndex = LookupJoin<A>(leftInfo, rightInfo, out rp);
                    break;
                case JoinType.Right:
                    if (sortedMatch)
                        newIndex = SortedRightJoin<A>(leftInfo, rightInfo, out lp);
                    else
                        newIndex = LookupJoin<A>(rightInfo, leftInfo, out lp);
                    break;
                // Inner and outer joins build a new result index and normally set both arrays. The
                // unsorted inner path can still leave lp null when every left key is found.
                case JoinType.Inner:
                    if (sortedMatch)
                        newIndex = SortedInnerJoin<A>(leftInfo, rightInfo, out lp, out rp);
                    else
                        newIndex = UnsortedInnerJoin<A>(leftInfo, rightInfo, out lp, out rp);
                    break;
                case JoinType.Outer:
                    if (sortedMatch)
                        newIndex = SortedOuterJoin<A>(leftInfo, rightInfo, out lp, out rp);
                    else
                        newIndex = UnsortedOuterJoin<A>(leftInfo, rightInfo, out lp, out rp);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("joinType");
            }
            return new JoinResult<A>(joinType, newIndex, lp, rp);
        }

        /// <summary>
        /// Calculates the indexes of the rows of the second data frame matching
        /// the rows of the first data frame.
        /// </summary>
        private static int[] NearestPositions<A>(DataAnalysis.Direction direction, DataAnalysis.Index<A> leftInfo, DataAnalysis.Index<A> rightInfo)
        {
            // The nearest-key lookup relies on the left index being sorted, so any other index is
            // rejected before work starts.
            if (!leftInfo.IsSorted)
                throw new InvalidOperationException("Join on nearest is only allowed on sorted indexes.");

            // lp holds, for each entry i, a row of leftInfo or a negative value for none. The
            // loops invert it into rp, one slot per left row, starting at -1 so that left rows no
            // entry names stay unmatched.
            var lp = leftInfo.LookupNearest(rightInfo, direction);

            var rp = new int[leftInfo.Length];
            for (int i = 0; i < rp.Length; i++)
                rp[i] = -1;
            // When several entries name the same left row, the scan order decides which one
            // survives. Backward scans upward so the highest entry wins, and forward scans
            // downward so the lowest wins. Example: lp = [0, 0, 1] gives rp[0] = 1 for backward
            // and rp[0] = 0 for forward.
            if (direction == DataAnalysis.Direction.Backward)
            {
                for (int i = 0; i < lp.Length; i++)
                {
                    var f = lp[i];
                    if (f >= 0)
                        rp[f] = i;
                }
            }
            else
            {
                for (int i = lp.Length - 1; i >= 0; i--)
                {
                    var f = lp[i];
                    if (f >= 0)
                        rp[f] = i;
                }
            }

            return rp;
        }

        public static JoinResult<A> JoinNearest<A>(JoinType joinType, DataAnalysis.Direction direction, DataAnalysis.Index<A> leftIndex, DataAnalysis.Index<A> rightIndex)
        {
            // The kept side's own index is the result index and its position array is null, so its
            // rows stay in place. The other side's positions come from NearestPositions, with the
            // arguments swapped for a right join. Every other join type falls through to the
            // exception.
            switch (joinType)
            {
                case JoinType.Left:
                    var rPos = NearestPositions<A>(direction, leftIndex, rightIndex);
                    return new JoinResult<A>(joinType, leftIndex, null, rPos);
                case JoinType.Right:
                    var lPos = NearestPositions<A>(direction, rightIndex, leftIndex);
                    return new JoinResult<A>(joinType, rightIndex, lPos, null);
            }
            throw new ArgumentOutOfRangeException("joinType");
        }

        /// <summary>
        /// Joins one key column pair and returns the index whose Length Join uses as this column's
        /// bin count. Join treats r and r2 as per-row codes between -1 and that Length minus one,
        /// which SortIntoBins and CombineColumns depend on.
        /// </summary>
        public static DataAnalysis.IIndex JoinColumn(JoinType t, PI li, PI ri, bool b, out int[] r, out int[] r2)
        {
            DataAnalysis.IIndex iIndex;
            // Left and right start from the kept side and then call EB on the other side with the
            // result. Inner starts from li when li.get_BB() is true and from ri otherwise. Outer
            // passes the index built from li into the DB call on ri, so both sides end up with a
            // single shared index.
            switch (t)
            {
                case JoinType.Left:
                    iIndex = li.CB(out r);
                    r2 = ri.EB(iIndex);
                    break;
                case JoinType.Right:
                    iIndex = ri.CB(out r2);
                    r = li.EB(iIndex);
                    break;
                case JoinType.Inner:
                    if (!li.get_BB())
                    {
                        iIndex = ri.CB(out r2);
                        r = li.EB(iIndex);
                    }
                    else
                    {
                        iIndex = li.CB(out r);
                        r2 = ri.EB(iIndex);
                    }
                    break;
                case JoinType.Outer:
                    iIndex = li.DB(null, out r);
                    iIndex = ri.DB(iIndex, out r2);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("joinType");
            }
            if (b)
            {
                var kdb = KDB.ehk(iIndex.KeyType);
                kdb.GB(iIndex, r, r2);
            }
            return iIndex;
        }

        /// <summary>
        /// Stable counting sort of codes in the range -1 to numBins - 1. numItems[v + 1] counts
        /// code v, so numItems[0] counts the -1 entries, and b lists original positions grouped by
        /// code with the -1 group first. Example: a = [1, -1, 0, 1] with numBins = 2 gives numItems
        /// = [1, 1, 2] and b = [1, 2, 0, 3]. A code outside the range throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static void SortIntoBins(this int[] a, int numBins, out int[] b, out int[] numItems)
        {
            numItems = new int[numBins + 1];
            for (int i = 0; i < a.Length; i++)
                numItems[a[i] + 1]++;

            // binLimits[k] starts as the number of entries with smaller codes, the first free slot
            // of group k. Each placement then advances it, so equal codes keep their original
            // order.
            int[] binLimits = new int[numItems.Length];
            for (int i = 1; i < binLimits.Length; i++)
            {
                binLimits[i] = binLimits[i - 1] + numItems[i - 1];
            }

            b = new int[a.Length];
            for (int i = 0; i < a.Length; i++)
                b[binLimits[a[i] + 1]++] = i;
        }

        /// <summary>
        /// Composes two position maps, b[i] = a[result0[i]], with a negative entry in result0
        /// giving -1 instead of reading a. Example: result0 = [2, -1] and a = [7, 8, 9] give [9,
        /// -1].
        /// </summary>
        public static int[] Map(int[] result0, int[] a)
        {
            int[] b = new int[result0.Length];
            int i = 0;
            while (i < result0.Length)
            {
                int j = result0[i];
                if (j >= 0)
                {
                    b[i] = a[j];
                }
                else
                {
                    b[i] = -1;
                }
                i++;
            }
            return b;
        }

        /// <summary>
        /// Works like Map but overwrites positions and returns that same array, so callers may
        /// ignore the return value. Negative entries become exactly -1.
        /// </summary>
        public static int[] MapInPlace(int[] positions, int[] map)
        {
            for (int i = 0; i < positions.Length; i++)
            {
                int j = positions[i];
                if (j < 0)
                    positions[i] = -1;
                else
                    positions[i] = map[j];
            }
            return positions;
        }

        /// <summary>
        /// Finds each joined row in keyIndex. One column uses Lookup, and two or three columns use
        /// the QE calls of ADB or VCB. The result keeps index as its row index with a null left
        /// array, so the left rows stay as they are. positions holds the keyIndex row found for
        /// each of them.
        /// </summary>
        public static JoinResult<A> LookupLeft<A, T1>(JoinIndex joinIndex, DataAnalysis.Index<T1> keyIndex, DataAnalysis.Index<A> index)
        {
            int[] positions;
            switch (joinIndex.ColumnCount)
            {
                case 1:
                    positions = keyIndex.Lookup((object)joinIndex[0] as IEnumerable<T1>);
                    break;
                case 2:
                    positions = ((object)keyIndex as ADB).QE(joinIndex[0], joinIndex[1]);
                    break;
                case 3:
                    positions = ((object)keyIndex as VCB).QE(joinIndex[0], joinIndex[1], joinIndex[2]);
                    break;
                default:
                    throw new NotSupportedException("Joins on more than three columns are not supported.");
            }
            return new JoinResult<A>(JoinType.Left, index, null, positions);
        }

        public static JoinResult<A> LookupInner<A, T1>(JoinIndex joinIndex, DataAnalysis.Index<T1> keyIndex, DataAnalysis.Index<A> index)
        {
            int[] lp = null;
            int[] rp;
            int removals;
            switch (joinIndex.ColumnCount)
            {
                case 1:
                    rp = keyIndex.Lookup((object)joinIndex[0] as IEnumerable<T1>);
                    break;
                case 2:
                    rp = ((object)keyIndex as ADB).QE(joinIndex[0], joinIndex[1]);
                    break;
                case 3:
                    rp = ((object)keyIndex as VCB).QE(joinIndex[0], joinIndex[1], joinIndex[2]);
                    break;
                default:
                    throw new NotSupportedException("Joins on more than three columns are not supported.");
            }

            // Counting misses first lets the all-match case return with lp null and index
            // unchanged, without copying.
            removals = 0;
            for (int i = 0; i < rp.Length; i++)
                if (rp[i] < 0) ++removals;

            if (removals > 0)
            {
                lp = new int[rp.Length];
                removals = 0;
                // Each hit i moves down by the misses seen before it, into slot i - removals,
                // which is never ahead of the slot being read. lp records the surviving row
                // numbers, and index is then reindexed by them. Example: rp = [3, -1, 5] leaves lp
                // = [0, 2] and rp = [3, 5] in their first two slots.
                for (int i = 0; i < rp.Length; i++)
                {
                    if (rp[i] < 0)
                    {
                        ++removals;
                    }
                    else
                    {
                        lp[i - removals] = i;
                        rp[i - removals] = rp[i];
                    }
                }
                BC.O<int>(ref lp, lp.Length - removals);
                BC.O<int>(ref rp, rp.Length - removals);
                index = index[lp];
            }
            return new JoinResult<A>(JoinType.Inner, index, lp, rp);
        }

        public static DataAnalysis.Index<long> LeftJoinIndex<A>(DataAnalysis.Index<A> index, JoinIndex joinIndex, out int[] lp, out int[] rp)
        {
            lp = null;
            rp = null;
            return DataAnalysis.Index.Default(lp.Length);
        }

        public static DataAnalysis.Index<long> RightJoinIndex<A>(DataAnalysis.Index<A> index, JoinIndex joinIndex, out int[] lp, out int[] rp)
        {
            lp = null;
            rp = null;
            return DataAnalysis.Index.Default(lp.Length);
        }

        /// <summary>
        /// Folds one per-row code column into another in mixed radix, so target becomes target *
        /// numBins + source. Two codes give one distinct code as long as source stays below
        /// numBins, and a -1 in either column makes the row -1. Example: t = 2, s = 1, numBins = 3
        /// gives 7. Folding a column onto itself does nothing.
        /// </summary>
        private static void CombineColumns(int[][] columns, int target, int source, int numBins)
        {
            if (source == target)
                return;
            int[] targetColumn = columns[target];
            int[] sourceColumn = columns[source];
            for (int i = 0; i < targetColumn.Length; i++)
            {
                int t = targetColumn[i];
                if (t == -1)
                    continue;
                int s = sourceColumn[i];
                if (s == -1)
                    targetColumn[i] = -1;
                else
                    targetColumn[i] = t * numBins + s;
            }
        }

        public static JoinResult<long> Join(JoinType joinType, JoinIndex leftIndex, JoinIndex rightIndex, bool unions)
        {
            var quoMul = 1; // this will be the quotient multiplier
            var perColumnResults = new int[leftIndex.ColumnCount][];
            var perColumnRP = new int[rightIndex.ColumnCount][];
            var numBins = new int[leftIndex.ColumnCount];

            IIndex prevIndex = null;
            int prevI = 0, thisI = 0;

            // With several columns, each column pair is joined on its own task. Task i writes only
            // slot i of perColumnResults, perColumnRP and numBins.
            if (leftIndex.ColumnCount > 1)
                Parallel.For(0, leftIndex.ColumnCount, i =>
                {
                    var data0 = leftIndex[i];
                    var data1 = rightIndex[i];
                    prevIndex = JoinColumn(joinType, data0, data1, unions, out perColumnResults[i], out perColumnRP[i]);
                    numBins[i] = prevIndex.Length;
                });
            else
                for (int i = 0; i < leftIndex.ColumnCount; i++)
                {
                    var li = leftIndex[i];
                    var ri = rightIndex[i];

                    prevIndex = JoinColumn(joinType, li, ri, unions, out perColumnResults[i], out perColumnRP[i]);
                    numBins[i] = prevIndex.Length;
                }

            // Folds every column into column 0 with CombineColumns, using numBins[i] as the radix,
            // while quoMul tracks the product of the bin counts. Example with 3 and 4 bins: codes
            // (2, 1) become 2 * 4 + 1 = 9 out of 12 possible codes. When the product would exceed
            // int.MaxValue, prevI advances and quoMul restarts from numBins[i], which moves the
            // fold target to the next column.
            for (int i = 0; i < leftIndex.ColumnCount; i++)
            {
                // this wont change the quotient operation but just in case of overflow
                var newQuo = quoMul * (long)numBins[i];
                if (newQuo > int.MaxValue)
                {
                    prevI++;
                    quoMul = numBins[i];
                }
                else
                {
                    quoMul *= numBins[i];
                }
                CombineColumns(perColumnResults, prevI, thisI, numBins[i]);
                CombineColumns(perColumnRP, prevI, thisI, numBins[i]);

                thisI = prevI + 1;
            }

            // Folded codes can be sparse within 0 to quoMul - 1, so with several columns they go
            // through a GDB<int> instance and quoMul becomes its Length. Inner and left joins send
            // the left codes through EG and the right codes through QE, right joins reverse that,
            // and outer joins send both through EG. With one column, quoMul stays equal to that
            // column's index length.
            if (leftIndex.ColumnCount > 1)
            {
                GDB<int> index;
                switch (joinType)
                {
                    case JoinType.Inner:
                    case JoinType.Left:
                        index = new GDB<int>(EqualityComparer<int>.Default, perColumnResults.Length);
                        perColumnResults[0] = index.EG(perColumnResults[0], true);
                        perColumnRP[0] = index.QE(perColumnRP[0]);
                        break;
                    case JoinType.Right:
                        index = new GDB<int>(EqualityComparer<int>.Default, perColumnRP.Length);
                        perColumnRP[0] = index.EG(perColumnRP[0], true);
                        perColumnResults[0] = index.QE(perColumnResults[0]);
                        break;
                    case JoinType.Outer:
                        index = new GDB<int>(EqualityComparer<int>.Default, perColumnResults.Length + perColumnRP.Length);
                        perColumnResults[0] = index.EG(perColumnResults[0], true);
                        perColumnRP[0] = index.EG(perColumnRP[0], true);
                        if (unions)
                            index.EG(perColumnResults[0], perColumnRP[0]);

                        break;
                    default:
                        throw new ArgumentOutOfRangeException("joinType");
                }
                quoMul = index.Length;
            }

            // Each pairing function expects every code in perColumnResults[0] and perColumnRP[0]
            // to lie between -1 and quoMul - 1.
            switch (joinType)
            {
                case JoinType.Left:
                    return LeftJoin(quoMul, perColumnResults[0], perColumnRP[0]);
                case JoinType.Right:
                    return RightJoin(quoMul, perColumnResults[0], perColumnRP[0]);
                case JoinType.Inner:
                    return InnerJoin(quoMul, perColumnResults[0], perColumnRP[0]);
                case JoinType.Outer:
                    return OuterJoin(quoMul, perColumnResults[0], perColumnRP[0]);
            }
            throw new ArgumentOutOfRangeException("joinType");
        }

        /// <summary>
        /// Pairs every left row with every right row of the same code, and rows coded -1 on either
        /// side produce nothing. Example: p = [0, 1, 0], p1 = [0, -1, 0], 2 bins. Code 0 holds left
        /// rows 0, 2 and right rows 0, 2, giving lp = [0, 0, 2, 2] and rp = [0, 2, 0, 2]. Code 1
        /// has no right rows and adds nothing. The result index is a default index over the pairs.
        /// </summary>
        public static JoinResult<long> InnerJoin(int num_bins_, int[] p, int[] p1)
        {
            int[] pBinSorted, binCounts;
            int[] p1BinSorted, rightBinCounts;

            SortIntoBins(p, num_bins_, out pBinSorted, out binCounts);
            SortIntoBins(p1, num_bins_, out p1BinSorted, out rightBinCounts);

            // p and p1 are by now both sorted into bins

            // evaluate the number of cartesian products we create
            int total = 0;
            // Count slot 0 holds the -1 codes, so the sum starts at slot 1 and those rows add no
            // pairs.
            for (int b = 1; b <= num_bins_; b++)
            {
                // accumulate the numeber of joins for inner
                total += binCounts[b] * rightBinCounts[b];
            }

            // create the vectors which capture the appropriate elements
            int[] lp = new int[total];
            int[] rp = new int[total];

            // calcualte the nested loops of left against right from
            // the ordered location of each index position
            int current = 0;
            // The sorted order puts the -1 group first, so the start offsets skip past it. f and k
            // index the bin-sorted arrays until MapInPlace turns them into original row numbers.
            int p2_i0 = binCounts[0];
            int p1_i0 = rightBinCounts[0];
            for (int bin = 1; bin <= num_bins_; bin++)
            {
                var nt1 = binCounts[bin];
                var nt2 = rightBinCounts[bin];
                for (int i = 0; i < nt1; i++)
                    for (int j = 0; j < nt2; j++)
                    {
                        var f = p2_i0 + i;
                        var k = p1_i0 + j;
                        lp[current] = f;
                        rp[current] = k;
                        current++;
                    }

                p2_i0 += nt1;
                p1_i0 += nt2;
            }

            // Finally we reset the result vector for each index and the other indexes to their original positions
            MapInPlace(lp, pBinSorted);
            MapInPlace(rp, p1BinSorted);

            return new JoinResult<long>(JoinType.Inner,
                DataAnalysis.Index.Default(lp.Length), lp, rp);
        }

        public static JoinResult<long> RightJoin(int numBins, int[] p, int[] p1)
        {
            var sdbInst = LeftJoin(numBins, p1, p);

            // for our purposes a right join is identical to a left join except the left and right hand sides flipped over
            JoinType v1 = JoinType.Right;
            // The left join ran with p1 as its first side, so its positions are read back swapped.
            // LeftPositions then names rows of p and RightPositions rows of p1, and every p1 row
            // with a real code appears at least once.
            var v2_left = sdbInst.ResultIndex;
            var v3_left = sdbInst.RightPositions.O;
            var v3_right = sdbInst.LeftPositions.O;

            var newSDB = new JoinResult<long>(v1, v2_left, v3_left, v3_right);

            return newSDB;
        }

        /// <summary>
        /// Works like InnerJoin, except that a left row whose code has no right rows still yields
        /// one pair with -1 on the right, which the Math.Max(1, ...) term counts. Left rows coded
        /// -1 sit in count slot 0 and are never emitted. Example: a bin with 2 left and 0 right
        /// rows adds 2 pairs, and one with 2 and 3 adds 6.
        /// </summary>
        public static JoinResult<long> LeftJoin(int num_bins_, int[] p, int[] p1)
        {
            int[] pBinSorted, binCounts;
            int[] p1BinSorted, rightBinCounts;

            SortIntoBins(p, num_bins_, out pBinSorted, out binCounts);
            SortIntoBins(p1, num_bins_, out p1BinSorted, out rightBinCounts);

            // p and p1 are by now both sorted into bins

            // evaluate the number of cartesian products we create
            int total = 0;
            for (int b = 1; b <= num_bins_; b++)
            {
                // find the number of joins for the outer
                total += binCounts[b] * Math.Max(1, rightBinCounts[b]);
            }

            // create the vectors which capture the appropriate elements

            int[] v_pos1 = new int[total];
            int[] v_pos2 = new int[total];

            // create the nested loops of left against right from
            // the ordered location of each index position
            int current = 0;
            int p2_i0 = binCounts[0];
            int p1_i0 = rightBinCounts[0];
            for (int bin = 1; bin <= num_bins_; bin++)
            {
                var nt1 = binCounts[bin];
                var nt2 = rightBinCounts[bin];
                if (nt2 == 0)
                {
                    for (int i = 0; i < nt1; i++)
                    {
                        var f = p2_i0 + i;
                        v_pos1[current] = f;
                        v_pos2[current] = -1; // nothing like from the right
                        current++;
                    }
                }
                else
                {
                    for (int i = 0; i < nt1; i++)
                        for (int j = 0; j < nt2; j++)
                        {
                            var f = p2_i0 + i;
                            var k = p1_i0 + j;
                            v_pos1[current] = f;
                            v_pos2[current] = k;
                            current++;
                        }
                }
                p2_i0 += nt1;
                p1_i0 += nt2;
            }

            // Finally we reset the result vector for each index and the other indexes to their original positions
            MapInPlace(v_pos1, pBinSorted);
            MapInPlace(v_pos2, p1BinSorted);

            var newSDB = new JoinResult<long>(JoinType.Left,
              DataAnalysis.Index.Default(v_pos1.Length),
              v_pos1, v_pos2);

            return newSDB;
        }

        /// <summary>
        /// Pairs rows bin by bin as InnerJoin does, but a bin with rows on only one side emits
        /// those rows alone, with -1 on the other side. array receives rows of result0 and lp rows
        /// of a. Rows coded -1 on either side are skipped here too.
        /// </summary>
        public static JoinResult<long> OuterJoin(int numItems, int[] result0, int[] a)
        {
            int[] p;
            int[] p3;
            SortIntoBins(result0, numItems, out p, out p3);
            int[] p4;
            int[] p5;
            SortIntoBins(a, numItems, out p4, out p5);
            int newNumIndexes = 0;
            // When either count is 0 the product is 0 and the sum equals the other count, which is
            // the number of unmatched rows to emit. Example: 2 and 3 give 6, 2 and 0 give 2, 0 and
            // 3 give 3.
            for (int i = 1; i <= numItems; i++)
            {
                int num1 = p3[i];
                int num2 = p5[i];
                int num3 = num1 * num2;
                if (num3 == 0)
                {
                    num3 = num1 + num2;
                }
                newNumIndexes += num3;
            }
            int[] array = new int[newNumIndexes];
            int[] lp = new int[newNumIndexes];
            int current = 0;
            // The offsets start past the -1 group that SortIntoBins puts first, then walk the
            // sorted orders p and p4 of result0 and a.
            int currentP = p3[0];
            int currentPrime = p5[0];
            for (int i = 1; i <= numItems; i++)
            {
                int num1 = p3[i];
                int num2 = p5[i];
                if (num1 == 0)
                {
                    int num3 = 0;
                    while (num3 < num2)
                    {
                        array[current] = -1;
                        lp[current] = currentPrime + num3;
                        current++;
                        num3++;
                    }
                }
                else if (num2 == 0)
                {
                    int num3 = 0;
                    while (num3 < num1)
                    {
                        array[current] = currentP + num3;
                        lp[current] = -1;
                        current++;
                        num3++;
                    }
                }
                else
                {
                    int num3 = 0;
                    while (num3 < num1)
                    {
                        int num4 = 0;
                        while (num4 < num2)
                        {
                            array[current] = currentP + num3;
                            lp[current] = currentPrime + num4;
                            current++;
                            num4++;
                        }
                        num3++;
                    }
                }
                currentP += num1;
                currentPrime += num2;
            }
            MapInPlace(array, p);
            MapInPlace(lp, p4);
            return new JoinResult<long>(JoinType.Outer,
                DataAnalysis.Index.Default((array.Length)), array, lp);
        }

        // ------------- matches

        public static DataAnalysis.Index<A> SortedInnerJoin<A>(DataAnalysis.Index<A> rightIndex, DataAnalysis.Index<A> leftIndex, out int[] lp, out int[] rp)
        {
            // Merges two indexes sorted ascending by Comparer<A>.Default. Join passes its left
            // index as rightIndex, so lp gets positions in rightIndex and rp positions in
            // leftIndex. Each equal pair advances both sides, so every position is used at most
            // once. The first pass only counts, so the arrays can be allocated at their exact
            // size.
            var comparer = Comparer<A>.Default;
            int nRight = rightIndex.Length;
            int nLeft = leftIndex.Length;
            int ll = 0;
            int lr = 0;
            int matches = 0;

            // pass 1 -- find number of matches
            while (ll < nRight && lr < nLeft)
            {
                int compare = comparer.Compare(rightIndex[ll], leftIndex[lr]);

                if (compare == 0)
                {
                    matches++;
                    ll++;
                    lr++;
                }
                else if (compare < 0)
                {
                    ll++;
                }
                else
                {
                    lr++;
                }
            }

            // pass 2 -- find :-)
            lp = new int[matches];
            rp = new int[matches];

            var keys = new A[matches];
            // With no matches, the empty arrays and an index over the empty key array are returned
            // without a second pass.
            if (matches == 0) return new RCB<A>(keys, false);

            ll = 0;
            lr = 0;
            matches = 0;

            // The second pass repeats the first pass's steps, so it meets the same matches in the
            // same order and fills exactly the counted slots.
            while (ll < nRight && lr < nLeft)
            {
                int compare = comparer.Compare(rightIndex[ll], leftIndex[lr]);

                if (compare == 0)
                {
                    lp[matches] = ll;
                    rp[matches] = lr;
                    keys[matches] = rightIndex[ll];
                    ll++;
                    lr++;
                    matches++;
                }
                else if (compare < 0)
                {
                    ll++;
                }
                else
                {
                    lr++;
                }
            }
            return new RCB<A>(keys, false);
        }

        // ------------- unions

        public static DataAnalysis.Index<A> SortedOuterJoin<A>(DataAnalysis.Index<A> rightIndex, DataAnalysis.Index<A> leftIndex, out int[] p, out int[] rightPositions)
        {
            // Each merge step emits one result row. Equal keys give one row holding both
            // positions, a smaller key from rightIndex gives -1 in rightPositions, and a smaller
            // key from leftIndex gives -1 in p, so the keys stay ascending. Example: [1, 3] and
            // [2, 3] give keys [1, 2, 3], p = [0, -1, 1] and rightPositions = [-1, 0, 1].
            IComparer<A> comparer = Comparer<A>.Default;
            int nRight = rightIndex.Length;
            int nLeft = leftIndex.Length;
            int ll = 0;
            int lr = 0;
            int unions = 0;

            // pass 1 -- find number of unions
            // this will be equal to the majority of the items so its a low cost pass
            // just to figure out the sizes of the two vectors
            while (ll < nRight && lr < nLeft)
            {
                int compare = comparer.Compare(rightIndex[ll], leftIndex[lr]);

                if (compare == 0)
                {
                    // if items are the same add just one!
                    ll++;
                    lr++;
                }
                else if (compare < 0)
                {
                    // add left
                    ll++;
                }
                else
                {
                    // add right
                    lr++;
                }
                // every loop is at least one pick
                unions++;
            }

            // pass 2 -- rest are one pick
            unions += nRight - ll;
            unions += nLeft - lr;

            // allocate the union vectors
            p = new int[unions];
            rightPositions = new int[unions];

            var keys = new A[unions];

            // reset the loop control
            ll = 0;
            lr = 0;
            unions = 0;

            // pass 3 -- do the unions
            while (ll < nRight && lr < nLeft)
            {
                var newLeft = rightIndex[ll];
                var newRight = leftIndex[lr];
                int compare = comparer.Compare(newLeft, newRight);

                if (compare == 0)
                {
                    p[unions] = ll;
                    rightPositions[unions] = lr;
                    keys[unions] = newLeft;
                    ll++;
                    lr++;
                }
                else if (compare < 0)
                {
                    p[unions] = ll;
                    rightPositions[unions] = -1;
                    keys[unions] = newLeft;
                    ll++;
                }
                else
                {
                    p[unions] = -1;
                    rightPositions[unions] = lr;
                    keys[unions] = newRight;
                    lr++;
                }
                unions++;
            }

            // copy over the remainder into both vectors
            while (lr < nLeft)
            {
                p[unions] = -1;
                rightPositions[unions] = lr;
                keys[unions] = leftIndex[lr];
                lr++;
                unions++;
            }
            while (ll < nRight)
            {
                p[unions] = ll;
                rightPositions[unions] = -1;
                keys[unions] = rightIndex[ll];
                ll++;
                unions++;
            }
            return new RCB<A>(keys, false);
        }

        // ------------- left

        public static DataAnalysis.Index<A> SortedLeftJoin<A>(DataAnalysis.Index<A> rightIndex, DataAnalysis.Index<A> leftIndex, out int[] p)
        {
            // Keeps every row of the first argument, which Join fills with its left index, and
            // returns it as the result index. p[i] is the matching position in leftIndex or -1.
            // Positions in leftIndex are used at most once, and rows still left after leftIndex
            // runs out get -1.
            IComparer<A> comparer = Comparer<A>.Default;
            int nRight = rightIndex.Length;
            int nLeft = leftIndex.Length;

            // Allocate the result vector
            p = new int[rightIndex.Length];

            int ll = 0;
            int lr = 0;
            while (ll < nRight && lr < nLeft)
            {
                int compare = comparer.Compare(rightIndex[ll], leftIndex[lr]);
                if (compare == 0)
                    p[ll++] = lr++;
                else if (compare < 0)
                    p[ll++] = -1;
                else
                    lr++;
            }
            while (ll < nRight)
                p[ll++] = -1;
            return rightIndex;
        }

        public static DataAnalysis.Index<A> SortedRightJoin<A>(DataAnalysis.Index<A> rightIndex, DataAnalysis.Index<A> leftIndex, out int[] p)
        {
            // Swapping the arguments keeps every row of leftIndex, which becomes the result index,
            // and p names positions in rightIndex.
            return SortedLeftJoin<A>(leftIndex, rightIndex, out p);
        }

        // ------------- other

        public static DataAnalysis.Index<A> LookupJoin<A>(DataAnalysis.Index<A> rightIndex, DataAnalysis.Index<A> leftIndex, out int[] p)
        {
            // The first argument comes back unchanged as the result index, and p gives the
            // positions that leftIndex.Lookup finds for its keys, so no rows are reordered.
            p = leftIndex.Lookup(rightIndex);
            return rightIndex;
        }

        /// <summary>
        /// Hashes the first index, then adds the second. When nothing new was added, the first
        /// index already covers every key, so p1 is left null (one to one) and the second side's
        /// positions are those of its keys among the first index's.
        /// </summary>
        public static DataAnalysis.Index<A> UnsortedOuterJoin<A>(DataAnalysis.Index<A> rightIndex, DataAnalysis.Index<A> leftIndex, out int[] p1, out int[] rightPositions)
        {
            var index = new GDB<A>(rightIndex);
            var lp = index.EG(leftIndex, true);
            if (index.Length == rightIndex.Length)
            {
                // OK, the index is completely contained
                p1 = null;
                // rightPositions starts at -1, so rows of rightIndex whose key never appears in
                // leftIndex stay unmatched. If lp names the same row twice, the later row of
                // leftIndex wins.
                rightPositions = new int[rightIndex.Length];
                for (int i = 0; i < rightPositions.Length; i++)
                    rightPositions[i] = -1;
                for (int i = 0; i < lp.Length; i++)
                    rightPositions[lp[i]] = i;
                return rightIndex;
            }

            // The rows of rightIndex keep slots 0 to Length - 1 in p1. The slots after them belong
            // to keys that only leftIndex added, so they get -1.
            p1 = new int[index.Length];
            rightPositions = new int[index.Length];

            for (int i = 0; i < rightIndex.Length; i++)
            {
                p1[i] = i;
                rightPositions[i] = -1;
            }

            for (int i = rightIndex.Length; i < p1.Length; i++)
                p1[i] = -1;

            for (int i = 0; i < lp.Length; i++)
            {
                rightPositions[lp[i]] = i;
            }

            return index.EG(true);
        }

        public static DataAnalysis.Index<A> UnsortedInnerJoin<A>(DataAnalysis.Index<A> leftIndex, DataAnalysis.Index<A> rightIndex, out int[] lp, out int[] rp)
        {
            // rp gets one entry per row of leftIndex, giving its position in rightIndex, and a
            // negative entry marks a miss.
            rp = rightIndex.Lookup(leftIndex);

            int removals = 0;
            for (int i = 0; i < rp.Length; i++)
                if (rp[i] < 0) ++removals;

            // With every row found, lp stays null to mark the left side as one to one, and
            // leftIndex itself serves as the result index.
            if (removals == 0)
            {
                // trivial case
                lp = null;
                return leftIndex;
            }

            lp = new int[leftIndex.Length - removals];
            var keys = new A[lp.Length];
            removals = 0;

            // Compacts as LookupInner does: hit i moves to slot i - removals and its left key is
            // copied for the new index. Example: rp = [2, -1, 0] gives lp = [0, 2], rp starting
            // [2, 0], and keys from left rows 0 and 2.
            for (int i = 0; i < rp.Length; i++)
                if (rp[i] < 0)
                    ++removals;
                else
                {
                    rp[i - removals] = rp[i];
                    lp[i - removals] = i;
                    keys[i - removals] = leftIndex[i];
                }
            BC.O<int>(ref rp, lp.Length);
            return new RCB<A>(keys, false);
        }
    }
}
