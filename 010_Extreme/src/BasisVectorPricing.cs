/*
 * Picks an entering index for a simplex pricing step by scoring each candidate as its squared
 * difference divided by a per-index weight and keeping the highest score. Initialize must run
 * first, because it captures the weight array that both scanning routines read. SelectForEntering
 * branches on whether the input exposes sparse storage or is dense. Large inputs are split into
 * ranges that are scanned in parallel, each into its own MaxObject, and the partial results are
 * merged into one shared best under a lock. The caller receives the winning index, its signed
 * value and the bound status it moves toward; the index stays -1 when no candidate replaces the
 * initial one.
 */
namespace Extreme
{
    using System;
    using System.Collections.Concurrent;
    using System.Threading.Tasks;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;

    /// <summary>
    /// Class LPPricingRule.
    /// </summary>
    internal class BasisVectorPricing : PricingRule
    {
        /// <summary>
        /// Divisors indexed by variable position. The field stays null until Initialize runs, so a
        /// scan before that throws.
        /// </summary>
        double[] weights;

        /// <summary>
        /// With this chunk size, a sparse input runs in parallel only when it stores at least
        /// 12,000 entries and MaxThreads allows more than one thread; 11,999 entries are scanned on
        /// one thread.
        /// </summary>
        const int maxChunchSize = 6000;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasisVectorPricing"/> class.
        /// </summary>
        public BasisVectorPricing()
        {
        }

        public override void Initialize(SimplexModel solver)
        {
            weights = solver.Weights.Storage.Values;
        }

        public override int SelectForEntering(
            Vector<double> values, DenseVector<double> lowerBounds, DenseVector<double> upperBounds, bool zeroBoundsOnly, out double val, out BasisStatus status)
        {
            MaxObject best = new MaxObject { Index = -1 };
            var n = values.Length;

            var sparse = values as ISparseStorageVector<double>;
            if (sparse != null)
            {
                var storage = sparse.GetStorage();
                int threads = Math.Min(storage.Count / maxChunchSize, ThreadingParameters.MaxThreads);
                if (threads > 1)
                {
                    // Each range holds one more than count / threads entries. For example, 15,000
                    // entries on 2 threads give ranges of 7,501.
                    var partitions = Partitioner.Create(storage.Start, storage.End, 1 + storage.Count / threads);
                    Parallel.ForEach(partitions, () => new MaxObject { Status = BasisStatus.NotAssigned }, (range, loopState, local) =>
                    {
                        SelectRangeForEntering(storage.Indices, storage.Values, lowerBounds.Storage.Values, upperBounds.Storage.Values, zeroBoundsOnly, range.Item1, range.Item2, local);
                        return local;
                    }, (partial) =>
                    {
                        // The unlocked test skips partials that cannot win. The test inside the
                        // lock is repeated because another partition may have raised best in the
                        // meantime.
                        if (partial.Score > best.Score)
                        {
                            lock (best)
                            {
                                if (partial.Score > best.Score)
                                {
                                    best.Index = partial.Index;
                                    best.Status = partial.Status;
                                    best.Value = partial.Value;
                                    best.Score = partial.Score;
                                }
                            }
                        }
                        return;
                    });
                }
                else
                {
                    // With one thread, the scan writes straight into best, so no merge step is
                    // needed.
                    SelectRangeForEntering(storage.Indices, storage.Values, lowerBounds.Storage.Values, upperBounds.Storage.Values, zeroBoundsOnly, storage.Start, storage.End, best);
                }
            }
            else
            {
                var denseValues = values.AsDenseVector().Storage.Values;
                // Dense inputs go parallel above 1,000 entries, with ranges of 1 + n / MaxThreads.
                // For example, 4,000 entries with 8 threads give ranges of 501.
                if (n > 1000)
                {
                    var partitions = Partitioner.Create(0, n, 1 + n / ThreadingParameters.MaxThreads);
                    Parallel.ForEach(partitions, () => new MaxObject { Status = BasisStatus.NotAssigned }, (range, loopState, local) =>
                    {
                        SelectRangeForEntering(denseValues, lowerBounds.Storage.Values, upperBounds.Storage.Values, zeroBoundsOnly, range.Item1, range.Item2, local);
                        return local;
                    }, (partial) =>
                    {
                        if (partial.Score > best.Score)
                        {
                            lock (best)
                            {
                                if (partial.Score > best.Score)
                                {
                                    best.Index = partial.Index;
                                    best.Status = partial.Status;
                                    best.Value = partial.Value;
                                    best.Score = partial.Score;
                                }
                            }
                        }
                        return;
                    });
                }
                else
                {
                    SelectRangeForEntering(denseValues, lowerBounds.Storage.Values, upperBounds.Storage.Values, zeroBoundsOnly, 0, n, best);
                }
            }

            // Parallel.ForEach returns only after every partition's merge has run, so best is
            // final at this point.
            status = best.Status;
            val = best.Value;
            return best.Index;
        }

        /// <summary>
        /// The sparse scan ignores the bound arrays and zeroBoundsOnly, and scores every stored
        /// entry. Because the test is &gt;=, a later entry with an equal score replaces an earlier
        /// one. A positive value maps to NonbasicAtLower, and the raw value is reported.
        /// </summary>
        private void SelectRangeForEntering(
            int[] indices, double[] values, double[] lowerBounds, double[] upperBounds, bool zeroBoundsOnly, int start, int end, MaxObject best)
        {
            for (int i = start; i < end; i++)
            {
                int index = indices[i];
                double value = values[i];
                double distance = value * value / weights[index];
                if (distance >= best.Score)
                {
                    best.Score = distance;
                    best.Value = value;
                    best.Index = index;
                    best.Status = value > 0 ? BasisStatus.NonbasicAtLower : BasisStatus.NonbasicAtUpper;
                }
            }
        }

        private void SelectRangeForEntering(
            double[] values, double[] lowerBounds, double[] upperBounds, bool zeroBoundsOnly, int start, int end, MaxObject best)
        {
            // Each index is tested against its lower bound first. For example, value 5, lower 2
            // and weight 3 give a diff of 3 and a score of 9 / 3 = 3. Infinite bounds are skipped,
            // and with zeroBoundsOnly only bounds equal to zero count. Strict > keeps the earlier
            // index on ties.
            for (int i = start; i < end; i++)
            {
                double value = values[i];
                double lower = lowerBounds[i];

                if (Elementary.IsFinite(lower))
                {
                    double diff = value - lower;
                    if (diff > 0.0 && !(zeroBoundsOnly && lower != 0.0))
                    {

                        double distance = diff * diff / weights[i];

                        if (distance > best.Score)
                        {
                            best.Score = distance;
                            best.Value = diff;
                            best.Index = i;
                            best.Status = BasisStatus.NonbasicAtLower;
                            // Once the lower bound wins, the upper test is skipped. If the lower
                            // test does not win, the same index can still win on its upper bound.
                            continue;
                        }
                    }
                }

                double upper = upperBounds[i];
                if (Elementary.IsFinite(upper))
                {
                    // BV is negative distance from upper bound, and at upper bound
                    double diffUpper = value - upper;
                    // This is the right thing to do - use infeasibility
                    // as a first order estimate of step length
                    if (diffUpper < 0.0)
                    {
                        // A nonzero upper bound under zeroBoundsOnly ends the work for this index,
                        // since nothing follows in the loop body.
                        if (zeroBoundsOnly && upper != 0.0) continue;

                        double distance = diffUpper * diffUpper / weights[i];
                        if (distance > best.Score)
                        {
                            best.Score = distance;
                            // Value stores the negative difference, so its sign matches the
                            // NonbasicAtUpper status.
                            best.Value = diffUpper;
                            best.Index = i;
                            best.Status = BasisStatus.NonbasicAtUpper;
                        }
                    }
                }
            }
        }
    }
}
