/*
 * Shrinks a sparse linear optimization model before it is solved. It repeatedly drops empty, free,
 * singleton and forcing rows and empty and fixed columns, and tightens column bounds, stopping as
 * soon as a status other than Unknown is found. Rows and columns are sliced once from problem.ant
 * and never rebuilt; removals are tracked instead in isRowRemoved, isColumnRemoved and the live
 * counts rowCounts and columnCounts, so every pass must skip flagged entries. Each removal builds
 * a ReductionStep, applies its O at once and pushes it onto the undo stack. When anything was
 * removed, a CompressionStep pushed last rebuilds the model without those rows and columns; its V,
 * together with ReductionStep.V, fills anx and AB back in by original index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme
{
    /// <summary>
    /// Applies presolve reductions to a linear optimization problem.
    /// </summary>
    internal class DDB
    {
        SparseCompressedColumnMatrix matrix;

        /// <summary>
        /// Model being reduced; the reductions edit its arrays ano, anp, ann, anr and ans in place.
        /// </summary>
        VQ problem;

        /// <summary>
        /// Receives one step per removal in the order the removals happen, then a single
        /// CompressionStep if anything was removed.
        /// </summary>
        Stack<UCB> undoStack;

        /// <summary>
        /// Cap on the passes of the outer loop in O.
        /// </summary>
        int maxIterations = 25;

        /// <summary>
        /// These counters are read only at the end of O, to decide whether a CompressionStep is
        /// needed.
        /// </summary>
        int removedRowCount;

        int removedColumnCount;

        /// <summary>
        /// Indexed by original row number; once a row is flagged, every reduction ignores it and
        /// CompressionStep drops it.
        /// </summary>
        bool[] isRowRemoved;

        bool[] isColumnRemoved;

        /// <summary>
        /// Starts from problem.ant.edj() and is decremented by RemoveColumn for each live row in
        /// the removed column; values 0 and 1 drive the empty-row and singleton-row reductions.
        /// </summary>
        int[] rowCounts;

        /// <summary>
        /// Live nonzero count per column, started from each column's NonzeroCount and decremented
        /// by RemoveRow.
        /// </summary>
        int[] columnCounts;

        /// <summary>
        /// Kept so that GetColumn on it returns a row of problem.ant.
        /// </summary>
        SparseCompressedColumnMatrix transpose;

        /// <summary>
        /// Sliced from the unreduced matrix and never updated, so they still hold entries in
        /// removed rows and columns; every reader checks the removal flags.
        /// </summary>
        Vector[] rows;

        Vector[] columns;

        /// <summary>
        /// Smallest and largest value each row can reach under the current column bounds, filled by
        /// ComputeRowActivityLimits; entries of removed rows keep their last value.
        /// </summary>
        double[] minActivity;

        double[] maxActivity;

        /// <summary>
        /// Initializes a new instance of the DDB class.
        /// </summary>
        public DDB(VQ problem, Stack<UCB> undoInfo)
        {
            // Initialize
            this.problem = problem;
            this.matrix = problem.ant;
            // A null stack is replaced by a new one, so the steps are still recorded.
            this.undoStack = undoInfo ?? new Stack<UCB>();
        }

        /// <summary>
        /// Runs the reduction loops and returns Unknown when no contradiction was found, or
        /// Infeasible or Unbounded as soon as a reduction proves one; the model is compressed in
        /// either case if anything was removed.
        /// </summary>
        public OptimizationModelStatus O()
        {
            // Transposing once lets GetColumn(i) on the transpose return row i of the matrix.
            transpose = (SparseCompressedColumnMatrix)problem.ant.Transpose();

            // Extract the rows and columns
            rows = new Vector[problem.ant.RowCount];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = transpose.GetColumn(i);
            }

            columns = new Vector[problem.ant.ColumnCount];
            for (int i = 0; i < columns.Length; i++)
            {
                columns[i] = problem.ant.GetColumn(i);
            }

            // Stays Unknown unless a reduction sets Infeasible or Unbounded.
            var status = OptimizationModelStatus.Unknown;
            isRowRemoved = new bool[problem.ant.RowCount];
            isColumnRemoved = new bool[problem.ant.ColumnCount];
            rowCounts = problem.ant.edj();

            columnCounts = new int[problem.ant.ColumnCount];
            removedRowCount = 0;
            removedColumnCount = 0;
            for (int k = 0; k < columnCounts.Length; k++)
            {
                columnCounts[k] = columns[k].NonzeroCount;
            }

            // Iterate as long as updates are made to the problem data
            var iteration = 0;
            var keepGoing = false;
            // The inner loop repeats the reductions until a pass changes nothing; the outer loop
            // re-rounds bounds and is capped at maxIterations.
            do
            {
                // Limit the number of iterations to keep it simple
                iteration++;

                // Restore integrality by rounding integer variable bounds
                foreach (var j in problem.V)
                {
                    // For each index from problem.V, ano is rounded up and anp down, e.g. [0.4,
                    // 3.7] becomes [1, 3].
                    problem.ano[j] = Math.Ceiling(problem.ano[j]);
                    problem.anp[j] = Math.Floor(problem.anp[j]);
                }
                do
                {
                    // Reset so that only a change made in this pass can request another pass; each
                    // reduction returns whether it changed anything.
                    keepGoing = false;

                    // Empty rows
                    keepGoing |= RemoveEmptyRows(ref status);
                    // A status other than Unknown ends both loops at once, so later reductions
                    // never run on a model already proven infeasible or unbounded.
                    if (status != OptimizationModelStatus.Unknown)
                    {
                        break;
                    }

                    // Empty columns
                    keepGoing |= RemoveEmptyColumns(ref status);
                    if (status != OptimizationModelStatus.Unknown)
                    {
                        break;
                    }

                    // Free rows
                    keepGoing |= RemoveFreeRows();

                    // Singleton rows
                    keepGoing |= RemoveSingletonRows(ref status);
                    if (status != OptimizationModelStatus.Unknown)
                    {
                        break;
                    }

                    // Fixed variables
                    keepGoing |= RemoveFixedColumns();

                    // Compute bounds on rows based on variable inner bounds
                    ComputeRowActivityLimits();

                    // Modify variable bounds based on vertical activities implied by variable bounds
                    keepGoing |= ApplyForcingConstraints(ref status, !keepGoing);
                }
                while (status == OptimizationModelStatus.Unknown && keepGoing == true);
            }
            while (status == OptimizationModelStatus.Unknown && keepGoing && status == OptimizationModelStatus.Unknown && iteration < maxIterations);

            // Check if anything was changed - if yes, create undo info
            if (removedRowCount > 0 || removedColumnCount > 0)
            {
                // Built from the final removal flags and pushed after every ReductionStep, so a
                // last-in-first-out reader of the stack meets it first.
                undoStack.Push(new CompressionStep(problem, isRowRemoved, isColumnRemoved).O());
            }

            return status;
        }

        /// <summary>
        /// Flags row i, records the kind, value and optional row vector in a ReductionStep, and
        /// keeps columnCounts consistent. Returns the step after its O, which leaves the model
        /// unchanged for every row kind.
        /// </summary>
        UCB RemoveRow(int i, ReductionKind operation, double l, SparseVector element)
        {
            isRowRemoved[i] = true;
            removedRowCount++;

            UCB undoInfo = new ReductionStep(problem)
            {
                Kind = operation,
                Row = i,
                Value = l,
                RowVector = element
            };

            // Update column counts
            foreach (var component in rows[i].NonzeroComponents)
            {
                // Counts of removed columns are never read again, so only live columns are
                // decremented.
                if (!isColumnRemoved[component.Index])
                {
                    columnCounts[component.Index]--;
                }
            }

            return undoInfo.O();
        }

        /// <summary>
        /// Flags column j and decrements the live count of each remaining row it touches. For
        /// EmptyColumn and FixedColumn, the step's O has already added l times the column into anr
        /// and ans and l times ann[j] into anm.
        /// </summary>
        UCB RemoveColumn(int j, ReductionKind operation, double l)
        {
            isColumnRemoved[j] = true;
            removedColumnCount++;

            UCB undoInfo = new ReductionStep(problem)
            {
                Kind = operation,
                Column = j,
                Value = l
            };

            // Update row counts
            foreach (var component in columns[j].NonzeroComponents)
            {
                if (!isRowRemoved[component.Index])
                {
                    rowCounts[component.Index]--;
                }
            }

            return undoInfo.O();
        }

        /// <summary>
        /// Finds pairs of live rows whose nonzeros sit in the same columns with a constant ratio.
        /// It intersects their bounds onto the first row and removes the second, keeping the ratio
        /// as the step value; an empty intersection reports Infeasible.
        /// </summary>
        bool RemoveDuplicateRows(ref OptimizationModelStatus status)
        {
            var changed = false;
            for (int i = 0; i < rowCounts.Length; i++)
            {
                if (isRowRemoved[i] || rowCounts[i] == 0)
                {
                    continue;
                }

                var count = rowCounts[i];
                var row = rows[i].NonzeroComponents.ToArray();
                // Only later rows with the same live count are candidates, so each pair is
                // compared once.
                for (int other = i + 1; other < rowCounts.Length; other++)
                {
                    if (isRowRemoved[other] || rowCounts[other] != count)
                    {
                        continue;
                    }

                    // Check whether the rows are multiples of each other
                    var otherRow = rows[other].NonzeroComponents.ToArray();
                    var parallel = true;
                    var minRatio = double.MaxValue;
                    var maxRatio = double.MinValue;
                    // Ratios must stay within a relative spread of 1e-12: (2, 4) against (1, 2)
                    // gives 2 and 2 and passes, while (2, 4) against (1, 3) gives 2 and 1.33 and
                    // fails at the second entry.
                    for (int k = 0; k < count; k++)
                    {
                        if (row[k].Index != otherRow[k].Index)
                        {
                            parallel = false;
                            break;
                        }

                        // Entries are compared position by position, which is why the index check
                        // above requires both rows to list the same columns in the same order.
                        var ratio = row[k].Value / otherRow[k].Value;
                        minRatio = Math.Min(ratio, minRatio);
                        maxRatio = Math.Max(ratio, maxRatio);
                        if (Math.Abs(maxRatio - minRatio) > 1e-12 * (Math.Abs(maxRatio) + Math.Abs(minRatio)))
                        {
                            parallel = false;
                            break;
                        }
                    }

                    if (parallel)
                    {
                        // Combine the bounds of both rows into the first one
                        var factor = 0.5 * (minRatio + maxRatio);
                        // Row i equals factor times row other, so the other row's bounds scaled by
                        // factor bound the same activity; a negative factor reverses their order,
                        // which the swap below undoes.
                        var lower = problem.Z(i);
                        var upper = problem.V(i);
                        var otherLower = problem.Z(other) * factor;
                        var otherUpper = problem.V(other) * factor;
                        if (otherUpper < otherLower)
                        {
                            var temp = otherUpper;
                            otherUpper = otherLower;
                            otherLower = temp;
                        }

                        var newLower = Math.Max(lower, otherLower);
                        var newUpper = Math.Min(upper, otherUpper);
                        // An empty intersection means no point can satisfy both rows.
                        if (newLower > newUpper)
                        {
                            status = OptimizationModelStatus.Infeasible;
                            return true;
                        }

                        // The intersection is written negated, with the upper value going to anr
                        // and the lower to ans.
                        problem.anr[i] = -newUpper;
                        problem.ans[i] = -newLower;
                        // No row vector is kept for a duplicate row, only the factor.
                        undoStack.Push(RemoveRow(other, ReductionKind.DuplicateRow, factor, null));
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Finds live columns of problem.ant that are constant multiples of a later column and
        /// removes the first column of each pair. It is merged into the other column when their ann
        /// values follow the same ratio, and otherwise fixed at one of its bounds. The break after
        /// each removal moves on to the next j, since column j is gone.
        /// </summary>
        bool RemoveDuplicateColumns(ref OptimizationModelStatus status)
        {
            var changed = false;
            for (int j = 0; j < columnCounts.Length; j++)
            {
                if (isColumnRemoved[j] || columnCounts[j] == 0)
                {
                    continue;
                }

                var count = columnCounts[j];
                var column = problem.ant.GetColumn(j).NonzeroComponents.ToArray();
                for (int other = j + 1; other < columnCounts.Length; other++)
                {
                    if (isColumnRemoved[other] || columnCounts[other] != count)
                    {
                        continue;
                    }

                    // Check whether the columns are multiples of each other
                    var otherColumn = problem.ant.GetColumn(other).NonzeroComponents.ToArray();
                    var parallel = true;
                    var minRatio = double.MaxValue;
                    var maxRatio = double.MinValue;
                    // Same relative 1e-12 ratio test as for duplicate rows.
                    for (int k = 0; k < count; k++)
                    {
                        if (column[k].Index != otherColumn[k].Index)
                        {
                            parallel = false;
                            break;
                        }

                        var ratio = column[k].Value / otherColumn[k].Value;
                        minRatio = Math.Min(ratio, minRatio);
                        maxRatio = Math.Max(ratio, maxRatio);
                        if (Math.Abs(maxRatio - minRatio) > 1e-12 * (Math.Abs(maxRatio) + Math.Abs(minRatio)))
                        {
                            parallel = false;
                            break;
                        }
                    }

                    if (parallel)
                    {
                        changed = true;
                        var factor = 0.5 * (minRatio + maxRatio);
                        // Column j is factor times column other; e.g. factor 2, ann[j] = 6 and
                        // ann[other] = 3 give a difference of 0, and the columns are merged.
                        var costDifference = problem.ann[j] - factor * problem.ann[other];
                        if (Math.Abs(costDifference) < 1e-12)
                        {
                            // Merge the column into the other one
                            if (factor > 0)
                            {
                                // Widens the other column's range by factor times j's range; a
                                // negative factor pairs j's upper bound with the low end, e.g.
                                // factor -1 with j in [1, 4] adds -4 to ano[other] and -1 to
                                // anp[other].
                                problem.ano[other] += factor * problem.ano[j];
                                problem.anp[other] += factor * problem.anp[j];
                            }
                            else
                            {
                                problem.ano[other] += factor * problem.anp[j];
                                problem.anp[other] += factor * problem.ano[j];
                            }
                            undoStack.Push(RemoveColumn(j, ReductionKind.DuplicateColumn, factor));
                            break;
                        }

                        // Fix the column at one of its bounds
                        if (costDifference < 0)
                        {
                            // A negative costDifference fixes j at ano[j], otherwise at anp[j]; an
                            // infinite bound in the chosen place is reported as Unbounded.
                            var lowerValue = problem.ano[j];
                            if (Elementary.IsInfinite(lowerValue))
                            {
                                status = OptimizationModelStatus.Unbounded;
                                return true;
                            }
                            undoStack.Push(RemoveColumn(j, ReductionKind.FixedColumn, lowerValue));
                            break;
                        }

                        var upperValue = problem.anp[j];
                        if (Elementary.IsInfinite(upperValue))
                        {
                            status = OptimizationModelStatus.Unbounded;
                            return true;
                        }
                        undoStack.Push(RemoveColumn(j, ReductionKind.FixedColumn, upperValue));
                        break;
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Compares each live row's bounds, read from problem.Z(i) and problem.V(i), with the
        /// activity limits from ComputeRowActivityLimits, which must have run on the current
        /// bounds. When a limit meets a bound, every live column is pinned at the bound that
        /// produced that limit and the row is removed; a limit past the bound reports Infeasible. O
        /// passes detect as true only when nothing earlier in the same pass changed, which enables
        /// the bound-tightening branch.
        /// </summary>
        bool ApplyForcingConstraints(ref OptimizationModelStatus status, bool detect)
        {
            var m = isRowRemoved.Length;

            var changed = false;
            for (int i = 0; i < m; i++)
            {
                if (isRowRemoved[i])
                {
                    continue;
                }

                var l = problem.Z(i);
                var u = problem.V(i);
                // An infinite bound or activity makes these non-finite and turns off the matching
                // test.
                var lmax = l - maxActivity[i];
                var umin = u - minActivity[i];

                var lmaxFinite = Elementary.IsFinite(lmax);
                var uminFinite = Elementary.IsFinite(umin);

                if (uminFinite)
                {
                    // umin within a relative 1e-12 of zero means V(i) equals the smallest
                    // reachable activity, e.g. V(i) = -15 with minActivity -15; umin below zero
                    // means even that activity is out of reach, which reports Infeasible.
                    if (Math.Abs(umin) < 1e-12 * (1 + Math.Abs(u)))
                    {
                        // Activity at the bound: Calculate the values of all variables
                        var row = ((Vector<double>)rows[i]).ToSparseVector();
                        var count = row.Count;
                        for (int k = 0; k < count; k++)
                        {
                            var j = row.Indices[k];
                            if (!isColumnRemoved[j])
                            {
                                var a = row.Values[k];
                                // Each column is pinned at the bound that minActivity used, anp
                                // for negative coefficients and ano for positive ones; zero
                                // coefficients are left alone.
                                if (a < 0)
                                {
                                    problem.ano[j] = problem.anp[j];
                                }
                                else if (a > 0)
                                {
                                    problem.anp[j] = problem.ano[j];
                                }
                            }
                        }

                        // Push this on the undo stack
                        undoStack.Push(RemoveRow(i, ReductionKind.ForcingRow, 0, rows[i].ToSparseVector()));

                        changed = true;
                        continue;
                    }
                    else if (0 > umin)
                    {
                        // Infeasibility!
                        status = OptimizationModelStatus.Infeasible;
                        return true;
                    }
                }

                if (lmaxFinite)
                {
                    // Mirror of the test above: lmax near zero means Z(i) equals the largest
                    // reachable activity, e.g. Z(i) = 5 with maxActivity 5, and lmax above zero
                    // reports Infeasible.
                    if (Math.Abs(lmax) < 1e-12 * (1 + Math.Abs(l)))
                    {
                        // Activity at the opposite bound: Calculate the values of all variables
                        var row = ((Vector<double>)rows[i]).ToSparseVector();
                        var count = row.Count;
                        for (int k = 0; k < count; k++)
                        {
                            var j = row.Indices[k];
                            if (!isColumnRemoved[j])
                            {
                                var a = row.Values[k];
                                // Pinned at the bound that maxActivity used, ano for negative
                                // coefficients and anp for positive ones.
                                if (a < 0)
                                {
                                    problem.anp[j] = problem.ano[j];
                                }
                                else if (a > 0)
                                {
                                    problem.ano[j] = problem.anp[j];
                                }
                            }
                        }

                        // Push this on the undo stack
                        undoStack.Push(RemoveRow(i, ReductionKind.ForcingRow, 0, rows[i].ToSparseVector()));

                        changed = true;
                        continue;
                    }
                    else if (0 < lmax)
                    {
                        // Infeasibility!
                        status = OptimizationModelStatus.Infeasible;
                        return true;
                    }
                }

                // Can't make much a statement based on only one of the row's bounds
                if (!lmaxFinite || !uminFinite)
                {
                    continue;
                }

                // If the row can never be violated, it is redundant
                if (0 >= umin && 0 <= lmax)
                {
                    // Free row
                    undoStack.Push(RemoveRow(i, ReductionKind.ForcingRow, 0, rows[i].ToSparseVector()));
                    changed = true;
                }
                else if (detect)
                {
                    // Both row bounds are finite - modify column bounds if needed
                    var row = ((Vector<double>)rows[i]).ToSparseVector();
                    var count = row.Count;
                    for (int k = 0; k < count; k++)
                    {
                        var j = row.Indices[k];
                        if (!isColumnRemoved[j])
                        {
                            var a = row.Values[k];
                            var li = problem.ano[j];
                            var ui = problem.anp[j];
                            double lnew;
                            double unew;

                            // lmax/a and umin/a shift the bounds, with their roles exchanged for
                            // negative a; e.g. a = 2, ano = 0, anp = 4, lmax = -6 and umin = 2
                            // give unew = 1 and lnew = 1.
                            if (a > 0)
                            {
                                unew = ui + lmax / a;
                                lnew = li + umin / a;
                            }
                            else
                            {
                                unew = ui + umin / a;
                                lnew = li + lmax / a;
                            }

                            // When unew is above ano and lnew below anp, both bounds are first set
                            // to infinity; the checks below still compare against the saved li and
                            // ui.
                            if (unew > li + 1e-14 * Math.Abs(li))
                            {
                                if (lnew < ui - 1e-14 * Math.Abs(ui))
                                {
                                    // Variable is free
                                    problem.ano[j] = double.NegativeInfinity;
                                    problem.anp[j] = double.PositiveInfinity;
                                }
                            }

                            // unew above li becomes the new ano unless it exceeds ui, which
                            // reports Infeasible; lnew below ui becomes anp in the same way
                            // against li. In the example above, ano and anp both end at 1.
                            if (unew > li + 1e-14 * Math.Abs(li))
                            {
                                changed = true;
                                if (unew > ui)
                                {
                                    status = OptimizationModelStatus.Infeasible;
                                    return true;
                                }
                                problem.ano[j] = unew;
                            }
                            if (lnew < ui - 1e-14 * Math.Abs(ui))
                            {
                                changed = true;
                                if (lnew < li)
                                {
                                    status = OptimizationModelStatus.Infeasible;
                                    return true;
                                }
                                problem.anp[j] = lnew;
                            }
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Uses the same tightening arithmetic as the detect branch of ApplyForcingConstraints on
        /// every live row with at least one finite slack, with lmin taken from V(i) and lmax from
        /// Z(i). It reads minActivity and maxActivity, so ComputeRowActivityLimits must run first.
        /// It stops with Infeasible when a new bound crosses the opposite old one.
        /// </summary>
        bool TightenColumnBounds(ref OptimizationModelStatus status)
        {
            var m = isRowRemoved.Length;

            var changed = false;
            for (int i = 0; i < m; i++)
            {
                if (isRowRemoved[i])
                {
                    continue;
                }

                var lmin = problem.V(i) - minActivity[i];
                var lmax = problem.Z(i) - maxActivity[i];
                // A row with both slacks infinite yields no bound and is skipped.
                if (Elementary.IsInfinite(lmin) && Elementary.IsInfinite(lmax))
                {
                    continue;
                }

                var row = ((Vector<double>)rows[i]).ToSparseVector();
                var count = row.Count;
                for (int k = 0; k < count; k++)
                {
                    var j = row.Indices[k];
                    if (isColumnRemoved[j])
                    {
                        continue;
                    }

                    var a = row.Values[k];
                    var li = problem.ano[j];
                    var ui = problem.anp[j];
                    double lnew;
                    double unew;

                    // Calculate new lower and upper bounds on the variable
                    if (a > 0)
                    {
                        unew = ui + lmax / a;
                        lnew = li + lmin / a;
                    }
                    else
                    {
                        unew = ui + lmin / a;
                        lnew = li + lmax / a;
                    }

                    // A change counts only if it passes the old bound by more than a relative
                    // 1e-14.
                    if (unew > li + 1e-14 * Math.Abs(li))
                    {
                        changed = true;
                        if (unew > ui)
                        {
                            status = OptimizationModelStatus.Infeasible;
                            return true;
                        }
                        problem.ano[j] = unew;
                    }
                    if (lnew < ui - 1e-14 * Math.Abs(ui))
                    {
                        changed = true;
                        if (lnew < li)
                        {
                            status = OptimizationModelStatus.Infeasible;
                            return true;
                        }
                        problem.anp[j] = lnew;
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Removes live rows with no remaining nonzeros. Their activity is always 0, so a row is
        /// dropped when Z(i) ≤ 0 ≤ V(i); otherwise the method sets Infeasible and stops scanning.
        /// </summary>
        bool RemoveEmptyRows(ref OptimizationModelStatus status)
        {
            var size = rowCounts.Length;

            // Loop through all the rows
            var result = false;
            for (int i = size - 1; i >= 0; i--)
            {
                if (isRowRemoved[i] || rowCounts[i] > 0)
                {
                    continue; // Not an empty row
                }

                var u = problem.Z(i);
                var l = problem.V(i);

                if (u > 0 || l < 0)
                {
                    status = OptimizationModelStatus.Infeasible;
                    break;
                }

                result = true;
                undoStack.Push(RemoveRow(i, ReductionKind.EmptyRow, 0, null));
            }

            return result;
        }

        /// <summary>
        /// Removes live columns with no remaining nonzeros, fixing each at the bound chosen by the
        /// sign of ann[j]; the step's O then adds that value times ann[j] to anm.
        /// </summary>
        bool RemoveEmptyColumns(ref OptimizationModelStatus status)
        {
            // Look through all the columns
            var columnCount = isColumnRemoved.Length;

            bool changed = false;
            for (int j = 0; j < columnCount; j++)
            {
                if (isColumnRemoved[j] || columnCounts[j] > 0)
                {
                    continue; // not an empty column
                }

                // Set before the bound checks, so the method returns true even when it ends with
                // Unbounded.
                changed = true;
                double lb = problem.ano[j];
                double ub = problem.anp[j];

                // With ann[j] zero any value will do: ano if finite, else anp if finite, else 0;
                // e.g. bounds (-inf, 7] give 7.
                if (problem.ann[j] == 0)
                {
                    var u = lb;
                    if (!Elementary.IsFinite(u))
                    {
                        u = ub;
                    }

                    if (!Elementary.IsFinite(u))
                    {
                        u = 0;
                    }

                    undoStack.Push(RemoveColumn(j, ReductionKind.EmptyColumn, u));
                }
                else if (problem.ann[j] > 0)
                {
                    // Positive ann[j] takes ano[j] and negative takes anp[j]; an infinite choice
                    // sets Unbounded and ends the scan.
                    var u = lb;
                    if (double.IsInfinity(u))
                    {
                        status = OptimizationModelStatus.Unbounded;
                        break;
                    }
                    undoStack.Push(RemoveColumn(j, ReductionKind.EmptyColumn, u));
                }
                else
                {
                    var u = ub;
                    if (double.IsInfinity(u))
                    {
                        status = OptimizationModelStatus.Unbounded;
                        break;
                    }
                    undoStack.Push(RemoveColumn(j, ReductionKind.EmptyColumn, u));
                }
            }
            return changed;
        }

        /// <summary>
        /// Removes live rows whose Z(i) is +infinity and V(i) is -infinity, as the negated tests
        /// require; the row vector is kept in the step. Unlike the other removals it never sets a
        /// status.
        /// </summary>
        bool RemoveFreeRows()
        {
            // Loop through all the rows
            bool updated = false;
            var size = rowCounts.Length;
            for (int i = size - 1; i >= 0; i--)
            {
                if (isRowRemoved[i] || !double.IsNegativeInfinity(-problem.Z(i)) || !double.IsPositiveInfinity(-problem.V(i)))
                {
                    continue;
                }

                updated = true;
                undoStack.Push(RemoveRow(i, ReductionKind.FreeRow, 0, rows[i].ToSparseVector()));
            }

            return updated;
        }

        /// <summary>
        /// Removes live columns whose finite bounds differ by at most 1e-12 times (1 + |ano +
        /// anp|), recording ano as the fixed value that the step's O moves into anr, ans and anm.
        /// E.g. bounds 2 and 2 + 1e-13 differ by less than 5e-12, so the column is fixed at 2.
        /// </summary>
        bool RemoveFixedColumns()
        {
            // Look through all the columns
            var columnCount = isColumnRemoved.Length;

            bool changed = false;
            for (int j = 0; j < columnCount; j++)
            {
                if (!isColumnRemoved[j])
                {
                    double lb = problem.ano[j];
                    double ub = problem.anp[j];
                    if (!Elementary.IsFinite(lb) || !Elementary.IsFinite(ub))
                    {
                        continue;
                    }

                    double diff = ub - lb;
                    // The negated comparison also counts a zero or negative difference as fixed.
                    if (!(diff > 1e-12 * (1 + Math.Abs(ub + lb))))
                    {
                        // fixed variable
                        changed = true;
                        undoStack.Push(RemoveColumn(j, ReductionKind.FixedColumn, problem.ano[j]));
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Turns each live row with exactly one live nonzero into bounds on that column and removes
        /// the row. The step value is ann[j] / a_ij, which ReductionStep.V writes into AB at the
        /// row index.
        /// </summary>
        bool RemoveSingletonRows(ref OptimizationModelStatus status)
        {
            var size = rowCounts.Length;

            // Loop through all the rows
            bool changed = false;
            for (int i = 0; i < size; i++)
            {
                if (isRowRemoved[i] || rowCounts[i] != 1)
                {
                    continue;
                }

                // Rows with a single remaining entry only
                changed = true;

                // Find the remaining nonzero coefficient, skipping removed columns
                int j = -1;
                double a_ij = 0;

                // rows[i] still lists removed columns, so the first entry in a live column is the
                // singleton.
                var row = ((Vector<double>)rows[i]).ToSparseVector();
                var count = row.Count;
                for (int k = 0; k < count; k++)
                {
                    var candidate = row.Indices[k];
                    if (!isColumnRemoved[candidate])
                    {
                        j = candidate;
                        a_ij = row.Values[k];
                        break;
                    }
                }

                // variable bounds
                var lb = problem.ano[j];
                var ub = problem.anp[j];

                // row bounds scaled by nonzero coefficient
                var rl = problem.Z(i) / a_ij;
                var ru = problem.V(i) / a_ij;

                // row bounds swapped in case of negative coefficient
                if (a_ij < 0)
                {
                    // Dividing by a negative a_ij reverses the order, e.g. a_ij = -2 with Z(i) = 4
                    // and V(i) = 10 gives -2 and -5, swapped to rl = -5 and ru = -2.
                    var temp = rl;
                    rl = ru;
                    ru = temp;
                }

                // infeasible?
                if (rl > ub || ru < lb)
                {
                    status = OptimizationModelStatus.Infeasible;
                    break;
                }

                // The column keeps the intersection of its bounds with the row's, e.g. [0, 3] with
                // [2, 5] becomes [2, 3].
                var newLb = Math.Max(lb, rl);
                var newUb = Math.Min(ub, ru);
                problem.ano[j] = newLb;
                problem.anp[j] = newUb;
                undoStack.Push(RemoveRow(i, ReductionKind.SingletonRow, problem.ann[j] / a_ij, null));
            }

            return changed;
        }

        /// <summary>
        /// For each live column with exactly one live nonzero, sums the live entries of that row
        /// over the column bounds into ril and riu. From these and the row values it derives an
        /// implied range for the column. When that range overlaps the column's bounds, it removes
        /// the column and sets ann of each remaining column in the row to factor times its
        /// coefficient.
        /// </summary>
        bool RemoveSingletonColumns(ref OptimizationModelStatus status)
        {
            // Look through all the columns
            var columnCount = isColumnRemoved.Length;

            var changed = false;
            for (int j = 0; j < columnCount; j++)
            {
                if (isColumnRemoved[j] || columnCounts[j] != 1)
                {
                    continue; // not an singleton column
                }

                int i = -1;
                double aij = 0;

                // Get the nonzero coefficient of this column
                foreach (var component in columns[j].NonzeroComponents)
                {
                    if (!isRowRemoved[component.Index])
                    {
                        i = component.Index;
                        aij = component.Value;
                        break;
                    }
                }

                if (i >= 0)
                {
                    // Calculate implied bounds from row bounds
                    var ril = (double)0;
                    var riu = (double)0;
                    foreach (var component in rows[i].NonzeroComponents)
                    {
                        if (!isColumnRemoved[component.Index])
                        {
                            if (component.Value < 0)
                            {
                                ril += component.Value * problem.anp[component.Index];
                                riu += component.Value * problem.ano[component.Index];
                            }
                            else if (component.Value > 0)
                            {
                                ril += component.Value * problem.ano[component.Index];
                                riu += component.Value * problem.anp[component.Index];
                            }
                        }
                    }

                    // Calculate the lower and upper bounds on the singleton variable
                    var rl = problem.V(i) - ril;
                    var ru = problem.Z(i) - riu;
                    if (Elementary.IsInfinite(rl) && Elementary.IsInfinite(ru))
                    {
                        continue;
                    }

                    // Now look at the inner bounds on the original variable
                    var l = problem.ano[j];
                    var u = problem.anp[j];
                    double varBoundsMin;
                    double varBoundsMax;
                    // e.g. aij = 2, l = 0, u = 4, rl = 2 and ru = -2 give a range from 1 to 3,
                    // which overlaps [0, 4], so the column is removed.
                    if (aij > 0)
                    {
                        varBoundsMin = l + rl / aij;
                        varBoundsMax = u + ru / aij;
                    }
                    else
                    {
                        varBoundsMin = l + ru / aij;
                        varBoundsMax = u + rl / aij;
                    }

                    if (varBoundsMax >= l && varBoundsMin <= u)
                    {
                        // No need to store this column - it adds no implied information
                        undoStack.Push(RemoveColumn(j, ReductionKind.SingletonColumn, 0));

                        // The column is already flagged at this point, so the loop below skips it
                        // and writes only the other live columns of row i.
                        var factor = problem.ann[j] / aij;
                        foreach (var component in rows[i].NonzeroComponents)
                        {
                            if (!isColumnRemoved[component.Index])
                            {
                                problem.ann[component.Index] = factor * component.Value;
                            }
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// For each live row, adds each coefficient times the bound that makes its term smallest or
        /// largest; an infinite bound makes the limit infinite. E.g. 2x - 3y with x in [0, 4] and y
        /// in [1, 5] gives minActivity 2·0 - 3·5 = -15 and maxActivity 2·4 - 3·1 = 5.
        /// </summary>
        void ComputeRowActivityLimits()
        {
            var size = isRowRemoved.Length;
            // Allocated on the first call and reused on later ones.
            if (ReferenceEquals(minActivity, null))
            {
                minActivity = new double[size];
                maxActivity = new double[size];
            }

            // Loop through all the rows
            var rowCount = isRowRemoved.Length;
            for (int i = 0; i < rowCount; i++)
            {
                // Calculate the limits on the row activity
                if (isRowRemoved[i])
                {
                    continue;
                }

                double lmin = 0;
                double lmax = 0;

                // Accumulate
                SparseVector row = rows[i].ToSparseVector();
                var count = row.Count;
                for (int k = 0; k < count; k++)
                {
                    int j = row.Indices[k];
                    if (isColumnRemoved[j])
                    {
                        continue;
                    }

                    var a = row.Values[k];
                    // Zero coefficients are skipped, so an infinite bound is never multiplied by
                    // 0.
                    if (a < 0)
                    {
                        lmin += a * problem.anp[j];
                        lmax += a * problem.ano[j];
                    }
                    else if (a > 0)
                    {
                        lmin += a * problem.ano[j];
                        lmax += a * problem.anp[j];
                    }
                }
                minActivity[i] = lmin;
                maxActivity[i] = lmax;
            }
        }

        /// <summary>
        /// Stored in ReductionStep.Kind. ReductionStep.O acts only on EmptyColumn and FixedColumn,
        /// and ReductionStep.V only on SingletonRow, EmptyColumn, FixedColumn and SingletonColumn;
        /// the other kinds do nothing in either.
        /// </summary>
        internal enum ReductionKind
        {
            EmptyRow = 0,
            EmptyColumn = 1,
            DuplicateRow = 2,
            DuplicateColumn = 3,
            FreeRow = 4,
            FixedColumn = 5,
            SingletonRow = 6,
            SingletonColumn = 7,
            ForcingRow = 8,
        }

        /// <summary>
        /// Record of one removal: Row or Column is an original index, Value a number that depends
        /// on the kind, and RowVector the removed row when one was kept.
        /// </summary>
        class ReductionStep : UCB
        {
            public ReductionKind Kind;
            public int Row;
            public int Column;
            public double Value;
            public SparseVector RowVector;

            public ReductionStep(VQ problem) : base(problem)
            {
            }

            /// <summary>
            /// Runs once, at removal time, from RemoveRow or RemoveColumn. For a fixed or empty
            /// column it adds each coefficient times Value into both anr and ans of that
            /// coefficient's row, and Value times ann[Column] into anm. It returns this so the
            /// caller can push it.
            /// </summary>
            public override UCB O()
            {
                switch (Kind)
                {
                    case ReductionKind.EmptyColumn:
                    case ReductionKind.FixedColumn:
                        // e.g. a coefficient of 3 with Value 2 adds 6 to that row's anr and ans;
                        // the full column of bqm.ant is read, so entries in removed rows are
                        // shifted too.
                        foreach (var component in bqm.ant.GetColumn(Column).NonzeroComponents)
                        {
                            bqm.anr[component.Index] += component.Value * Value;
                            bqm.ans[component.Index] += component.Value * Value;
                        }
                        bqm.anm += Value * bqm.ann[Column];
                        break;
                    default:
                        break;
                }
                return this;
            }

            /// <summary>
            /// Writes Value by original index: into AB[Row] for a singleton row and into
            /// anx[Column] for an empty, fixed or singleton column. Because the indices are
            /// original, anx and AB must already have original length, as CompressionStep.V
            /// produces.
            /// </summary>
            public override void V()
            {
                switch (Kind)
                {
                    case ReductionKind.SingletonRow:
                        bqm.AB[Row] = Value;
                        break;
                    case ReductionKind.EmptyColumn:
                    case ReductionKind.FixedColumn:
                    case ReductionKind.SingletonColumn:
                        bqm.anx[Column] = Value;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Maps original row and column indices to positions in the reduced model, with -1 for
        /// removed ones. O rebuilds the model from those maps, and V expands anx and AB back to
        /// original length.
        /// </summary>
        class CompressionStep : UCB
        {
            int newRowCount;
            int[] rowMap;
            int newColumnCount;
            int[] columnMap;

            /// <summary>
            /// Numbers surviving rows and columns consecutively, e.g. removed flags [false, true,
            /// false] give the map [0, -1, 1]. It then rewrites the column list aod to the new
            /// numbers, dropping removed columns.
            /// </summary>
            public CompressionStep(VQ problem, bool[] removedRows, bool[] removedColumns) : base(problem)
            {
                // Compress model according to givenRows and givenColumns (and keep track of 
                // which columns and rows have been deleted)
                newRowCount = 0;
                rowMap = new int[removedRows.Length];
                for (int i = 0; i < removedRows.Length; i++)
                {
                    if (removedRows[i])
                    {
                        rowMap[i] = -1;
                    }
                    else
                    {
                        rowMap[i] = newRowCount++;
                    }
                }

                newColumnCount = 0;
                columnMap = new int[removedColumns.Length];
                for (int i = 0; i < removedColumns.Length; i++)
                {
                    if (removedColumns[i])
                    {
                        columnMap[i] = -1;
                    }
                    else
                    {
                        columnMap[i] = newColumnCount++;
                    }
                }

                // Update changed columns
                var index = 0;
                // index advances only when an entry is kept, because RemoveAt shifts the rest
                // down; e.g. with columnMap [0, -1, 1], aod [2, 1] becomes [1].
                while (index < problem.aod.Count)
                {
                    int newColumn = columnMap[problem.aod[index]];
                    if (newColumn < 0)
                    {
                        problem.aod.RemoveAt(index);
                    }
                    else
                    {
                        problem.aod[index] = newColumn;
                        index++;
                    }
                }
            }

            /// <summary>
            /// Builds a newRowCount by newColumnCount sparse matrix of the kept entries and three
            /// arrays of length newColumnCount + newRowCount, then passes them to bqm.V. The first
            /// array holds ann of the kept columns. The other two hold ano and anp of the kept
            /// columns, followed from offset newColumnCount by anr and ans of the kept rows.
            /// </summary>
            public override UCB O()
            {
                // Create a new matrix
                var newMatrix = (SparseCompressedColumnMatrix)Matrix.CreateSparse(newRowCount, newColumnCount);

                // Create the new problem
                var length = newColumnCount + newRowCount;
                // Only the column part is written, so the row positions of this zero-filled array
                // stay 0.
                var constraintLowerBounds = new double[length];
                var rowLowerBoundsHash = new double[length];
                var rowUpperBoundsHash = new double[length];

                // Go through the columns to figure out which elements to save
                if (length > 0)
                {
                    newMatrix.XH();
                    for (int column = 0; column < columnMap.Length; column++)
                    {
                        int newi = columnMap[column];
                        if (newi >= 0)
                        {
                            constraintLowerBounds[newi] = bqm.ann[column];
                            rowLowerBoundsHash[newi] = bqm.ano[column];
                            rowUpperBoundsHash[newi] = bqm.anp[column];

                            // Check which elements in this column must be kept
                            foreach (var component in bqm.ant.Columns[column].NonzeroComponents)
                            {
                                // Entries in removed rows are dropped; the rest are passed to YH
                                // with their value and new row and column numbers.
                                var newj = rowMap[component.Index];
                                if (newj >= 0)
                                {
                                    newMatrix.YH(component.Value, newj, newi);
                                }
                            }
                        }
                    }
                    for (int row = 0; row < rowMap.Length; row++)
                    {
                        int newj = rowMap[row];
                        if (newj >= 0)
                        {
                            // Row values come after all column values, e.g. with 3 kept columns,
                            // kept row 0 lands at position 3.
                            rowLowerBoundsHash[newColumnCount + newj] = bqm.anr[row];
                            rowUpperBoundsHash[newColumnCount + newj] = bqm.ans[row];
                        }
                    }
                }

                bqm.V(newMatrix, constraintLowerBounds, rowLowerBoundsHash, rowUpperBoundsHash);

                return this;
            }

            /// <summary>
            /// Expands anx to the original column count and AB to the original row count, copying
            /// each kept value from its compressed position and putting NaN at removed positions. A
            /// vector is left as is when nothing of its kind was removed. ReductionStep.V can then
            /// fill removed positions by original index.
            /// </summary>
            public override void V()
            {
                // Create a new vector
                if (newColumnCount != columnMap.Length)
                {
                    // e.g. columnMap [0, -1, 1] with a compressed anx of (5, 7) gives (5, NaN, 7).
                    var newVector = Vector.Create(columnMap.Length);
                    for (int i = 0; i < columnMap.Length; i++)
                    {
                        var j = columnMap[i];
                        if (j >= 0)
                        {
                            newVector[i] = bqm.anx[j];
                        }
                        else
                        {
                            newVector[i] = double.NaN;
                        }
                    }
                    bqm.anx = newVector;
                }

                if (newRowCount != rowMap.Length)
                {
                    var newVector = Vector.Create(rowMap.Length);
                    for (int i = 0; i < rowMap.Length; i++)
                    {
                        var j = rowMap[i];
                        if (j >= 0)
                        {
                            newVector[i] = bqm.AB[j];
                        }
                        else
                        {
                            newVector[i] = double.NaN;
                        }
                    }
                    bqm.AB = newVector;
                }
            }
        }
    }
}
