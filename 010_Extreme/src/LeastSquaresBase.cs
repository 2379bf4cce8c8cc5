/*
 * Picks indices from vector values. SelectLeaving finds the bounded status whose signed z value is
 * most negative. FindMostViolated finds the entry where A most exceeds y or falls below r.
 * SelectLeaving keeps a per-index flag between calls, sized on the first call, so later calls need
 * a status array of the same length. FindMostViolated keeps no state and, above 1000 entries, runs
 * Distance over ranges in parallel and merges each thread's best.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    internal class LeastSquaresBase
    {
        private Boolean[] strict;
        private Boolean strictIsTrue;
        private Double zeroTolerance = 1e-7;

        public LeastSquaresBase()
        {
        }

        public Double ZeroTolerance
        {
            get { return zeroTolerance; }
            set
            {
                if (value < 0.0) { throw new ArgumentOutOfRangeException("value"); }
                zeroTolerance = value;
            }
        }

        public virtual void Initialize(SimplexProgram basis)
        {
        }

        /// <summary>
        /// Returns -1, with gamma left at Double.MaxValue, when no lower-bounded index has z below
        /// -ZeroTolerance and no upper-bounded one has z above it. Example with tolerance 1e-7:
        /// statuses [LowerBounded, UpperBounded] and z = [-0.5, 0.3] give gammas -0.5 and -0.3, so
        /// index 0 is chosen with gamma -0.5.
        /// </summary>
        public virtual int SelectLeaving(SimplexProgram basis, DenseVector<Double> z, bool ignoreDirection, out double gamma)
        {
            Int32 index = -1;
            gamma = Double.MaxValue;

            KN[] statusArray = basis.Status;
            Int32 m = statusArray.Length;

            if (strict == null) // Initialize
            {
                strict = new Boolean[m];
                strictIsTrue = false;
            }

            // The flags split indices into two groups. The first pass scans only the group
            // matching strictIsTrue; the second pass runs only when the first finds nothing, after
            // strictIsTrue is toggled.
            for (Int32 loopCount = 0; loopCount < 2; loopCount++)
            {
                for (Int32 i = 0; i < m; i++)
                {
                    if (strict[i] == strictIsTrue)
                    {
                        KN status = statusArray[i];

                        switch (status)
                        {
                            case KN.LowerBounded:
                                Double gammaLower = z[i];
                                if (gammaLower < -zeroTolerance && gammaLower < gamma)
                                {
                                    index = i;
                                    gamma = gammaLower;
                                }

                                break;

                            case KN.UpperBounded:

                                Double gammaUpper = -z[i];
                                if (gammaUpper < -zeroTolerance && gammaUpper < gamma)
                                {
                                    index = i;
                                    gamma = gammaUpper;
                                }

                                break;
                        }
                    }
                }

                // The chosen index moves to the other group, so it is skipped on later calls until
                // the current group has no candidates left; if both passes fail, strictIsTrue
                // stays toggled.
                if (index >= 0) { strict[index] = !strict[index]; break; }

                if (loopCount == 0) { strictIsTrue = !strictIsTrue; }
            }

            return index;
        }

        public virtual Int32 FindMostViolated(Vector<Double> A, DenseVector<Double> y,
            DenseVector<Double> r, Boolean zeroBoundsOnly, out Double VALUE, out KN sign)
        {
            // Value starts at zero, so only entries with a positive excess are recorded; with
            // none, the result is -1, sign Basic and VALUE 0.
            Candidate best = new Candidate();
            best.Index = -1;
            best.Direction = KN.Basic;

            Int32 arraySize = A.Length;

            if (arraySize > 1000)
            {
                // Each partition fills its own Candidate, which is merged only if its Value rose
                // above the best. The lock re-checks because another thread may have raised best
                // in between, and among equal values the winner depends on merge order.
                Parallel.ForEach(
                    Partitioner.Create(0, arraySize),
                    () => new Candidate() { Direction = KN.Basic },
                    (range, loopState, local) => // main partitioner
                    {
                        Distance(A, y.Storage.Values,
                            r.Storage.Values, zeroBoundsOnly,
                            range.Item1, range.Item2, local);

                        return local;
                    },
                    local =>
                    {
                        if (local.Value > best.Value)
                        {
                            lock (best)
                            {
                                if (local.Value > best.Value)
                                {
                                    best.Index = local.Index;
                                    best.Direction = local.Direction;
                                    best.Value = local.Value;
                                }
                            }
                        }
                    });
            }
            else
            {
                Distance(A, y.Storage.Values,
                    r.Storage.Values, zeroBoundsOnly, 0, arraySize, best);
            }

            sign = best.Direction;
            VALUE = best.Value;

            // Lower violations are stored as positive distances, so this restores the sign: VALUE
            // is A_i - y_i for UpperBounded and the negative A_i - r_i for LowerBounded.
            if (sign == KN.LowerBounded) { VALUE = -VALUE; }

            return best.Index;
        }

        /// <summary>
        /// If y is finite and A exceeds it by more than the current best, the entry is taken as an
        /// upper violation and the r check is skipped; with zeroBoundsOnly, a nonzero y also skips
        /// it. Example: A = [3, 0], y = [2, inf], r = [-inf, 1] records index 0 with value 1, since
        /// index 1 lies only 1 below r and does not beat it.
        /// </summary>
        private void Distance(Vector<Double> A, Double[] y, Double[] r,
            Boolean zeroBoundsOnly, Int32 start, Int32 end, Candidate c)
        {
            for (Int32 i = start; i < end; i++)
            {
                Double ATi = A.GetValue(i);
                Double yi = y[i];

                Double dy;
                if (Elementary.IsFinite(yi))
                {
                    dy = ATi - yi;

                    if (dy > c.Value)
                    {
                        if (zeroBoundsOnly && yi != 0) { continue; }

                        c.Value = dy;
                        c.Index = i;
                        c.Direction = KN.UpperBounded;
                        continue;
                    }
                }

                Double ri = r[i];
                if (Elementary.IsFinite(ri))
                {
                    Double dr = ATi - ri;
                    // Same as -dr > c.Value: A lies further below r than the best so far.
                    if (dr + c.Value < 0)
                    {
                        if (!zeroBoundsOnly || ri == 0)
                        {
                            c.Value = -dr;
                            c.Index = i;
                            c.Direction = KN.LowerBounded;
                        }
                    }
                }
            }
        }

        internal class Candidate
        {
            public Double Secondary;
            public Double Value;
            public Int32 Index;
            public KN Direction;

            public Candidate()
            {
            }
        }
    }
}
