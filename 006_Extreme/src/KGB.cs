/*
 * Selects pivot indices for a bounded simplex-style iteration over a linear program.
 * ChooseReducedCost looks through the reduced costs of BB and CB variables for the lowest score.
 * It alternates between two groups of indices so that a variable just picked is set aside on the
 * next call, and its flag array and starting group persist between calls on the same instance.
 * BestAdmissibleDirection finds the variable farthest from one of its finite bounds, scanning in
 * parallel partitions when there are more than 1000 entries and merging the per-partition winners.
 */
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Extreme
{
    internal partial class KGB
    {
        #region BlandAnticyclingRule

        /// <summary>
        /// One flag per variable, flipped each time that variable is chosen; allocated on the first
        /// ChooseReducedCost call with the length of the type array.
        /// </summary>
        private bool[] primalVariableInPreviousSet;
        /// <summary>
        /// Which flag value marks the group scanned first; flipped when that group yields no
        /// candidate, and the flipped value carries over to later calls.
        /// </summary>
        private bool startWithPrimalVariables;

        #endregion BlandAnticyclingRule

        /// <summary>
        /// Backing value of Tolerance, 1E-7 by default; a reduced-cost score must fall below minus
        /// this value to be chosen.
        /// </summary>
        private double birdsEyeValue;

        public KGB()
        {
            birdsEyeValue = 1E-7;
        }

        public double Tolerance
        {
            get
            {
                return birdsEyeValue;
            }
            set
            {
                CF.Z(value, 0.0, "value");
                birdsEyeValue = value;
            }
        }


        #region Public Methods

        public virtual void Initialize(WFB linearProgram)
        {
        }

        /// <summary>
        /// Returns the chosen index, or -1 when none qualifies; tolerance comes back as the winning
        /// score, which is negative, or double.MaxValue when nothing was chosen.
        /// </summary>
        public virtual int ChooseReducedCost(WFB linearProgram, double[] reducedCost, bool useBlandRule, out double tolerance)
        {
            int bestJ = -1;
            tolerance = double.MaxValue;
            var types = ((VFB)linearProgram).O;
            int count = types.Length;
            if (primalVariableInPreviousSet == null)
            {
                primalVariableInPreviousSet = new bool[count];
                startWithPrimalVariables = false;
            }

            var deltaDual = (DenseVector<double>)reducedCost;
            // Pass 0 scans indices whose flag equals startWithPrimalVariables; if it finds
            // nothing, the group is flipped and pass 1 scans the rest. Example: all flags false
            // and start false, BB entry 0 with value -3 and CB entry 1 with value 5, scoring -5:
            // entry 1 wins with tolerance -5 and its flag becomes true, so the next call scans
            // only entry 0 first and reaches entry 1 only if entry 0 no longer qualifies.
            for (int k = 0; k <= 1; k++)
            {
                for (int j = 0; j < count; j++)
                {
                    if (primalVariableInPreviousSet[j] == startWithPrimalVariables)
                    {
                        var type = types[j];
                        // BB entries score by their value and CB entries by its negation, so both
                        // compete on one scale; other kinds are skipped.
                        switch (type)
                        {
                            case BFB.BB:
                                {
                                    var value = deltaDual.GetValue(j);
                                    if (value < -birdsEyeValue && value < tolerance)
                                    {
                                        bestJ = j;
                                        tolerance = value;
                                    }
                                }
                                break;
                            case BFB.CB:
                                {
                                    var value = deltaDual.GetValue(j);
                                    var inverseSignValue = -value;
                                    if (inverseSignValue < -birdsEyeValue && inverseSignValue < tolerance)
                                    {
                                        bestJ = j;
                                        tolerance = -value;
                                    }
                                }
                                break;
                        }
                    }
                }

                if (bestJ >= 0)
                {
                    // Moves the winner into the other group so it is scanned second next time.
                    primalVariableInPreviousSet[bestJ] = !primalVariableInPreviousSet[bestJ];
                    break;
                }
                else if (k == 1)
                {
                    break;
                }
                else
                {
                    startWithPrimalVariables = !startWithPrimalVariables;
                }
            }

            return bestJ;
        }

        /// <summary>
        /// Running best of a bound scan: tolerance is the largest bound distance found so far,
        /// starting at 0, with bestJ its index and type the bound it was measured from.
        /// </summary>
        internal class ForTupleResult
        {
            public double tolerance,
                             maximalTolerance;
            public int bestJ;
            public BFB type;
        }

        public virtual int BestAdmissibleDirection(Vector<double> x, 
            DenseVector<double> lower, DenseVector<double> upper, 
            DenseVector<double> reducedCost, bool useBlandRule, 
            out double t, out BFB type)
        {
            // With no qualifying entry this yields -1, BFB.O and t of 0.
            ForTupleResult result = new ForTupleResult { bestJ = -1, type = BFB.O };
            int count = x.Length;
            if (count > 1000)
            {
                // Each partition range gets its own result with tolerance 0. The merge keeps the
                // largest tolerance, using an unlocked pre-check and a recheck inside the lock so
                // that concurrent merges cannot replace a larger value. Equal tolerances from
                // different ranges go to whichever merges first.
                Parallel.ForEach(Partitioner.Create(0, count),
                    () => new ForTupleResult { type = BFB.O },
                    (range, loopState, localResult) =>
                    {
                        ChooseBestStepSizePoint(x, lower.Storage.Values,
                            upper.Storage.Values, useBlandRule, range.Item1, range.Item2, 
                            localResult);
                        return localResult;
                    },
                    (localResult) =>
                    {
                        if (localResult.tolerance > result.tolerance)
                        {
                            lock (result)
                            {
                                if (localResult.tolerance > result.tolerance)
                                {
                                    result.bestJ = localResult.bestJ;
                                    result.type = localResult.type;
                                    result.tolerance = localResult.tolerance;
                                }
                            }
                        }
                    });
            }
            else
            {
                ChooseBestStepSizePoint(x, lower.Storage.Values, upper.Storage.Values, useBlandRule, 0, count, result);
            }

            type = result.type;
            t = result.tolerance;

            // Flipping the sign makes t equal x_j minus the bound in both cases: lower bound 2
            // with x_j 5 gives t 3, and upper bound 9 with x_j 5 stores 4 and returns t -4.
            if (type == BFB.BB)
                t = -t;

            return result.bestJ;
        }

        /// <summary>
        /// Scans indices from start up to, but not including, to. It raises result.tolerance only
        /// on a strictly larger distance, so on ties the lowest index in the range is kept.
        /// </summary>
        private void ChooseBestStepSizePoint(Vector<double> x, double[] lower, double[] upper, bool useBlandRule, int start, int to, 
            ForTupleResult result)
        {
            for (int j = start; j < to; j++)
            {
                double xj = x.GetValue(j),
                       lLower = lower[j];
                // A recorded lower-bound distance skips the upper test for that index through
                // continue.
                if (Elementary.IsFinite(lLower))
                {
                    var t = xj - lLower;

                    // With useBlandRule set, only variables whose bound is exactly zero are
                    // recorded; a nonzero lower bound still leaves the upper bound to be tested.
                    if (t > result.tolerance && !(useBlandRule && lLower != 0))
                    {
                        result.tolerance = t;
                        result.bestJ = j;
                        result.type = BFB.CB;
                        continue;
                    }
                }

                double uUpper = upper[j];
                if (Elementary.IsFinite(uUpper))
                {
                    var t = xj - uUpper;

                    // True when uUpper minus xj exceeds the current best distance.
                    if (t + result.tolerance < 0.0)
                    {
                        if (useBlandRule && uUpper != 0)
                            continue;

                        result.tolerance = -t;
                        result.bestJ = j;
                        result.type = BFB.BB;
                    }
                }
            }
        }
        #endregion Public Methods
    }
}
