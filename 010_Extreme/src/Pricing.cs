namespace Extreme
{
    using System;
    using System.Collections.Generic;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;

    /// <summary>
    /// Ratio test using a two-pass Harris tolerance, with optional bound flipping.
    /// </summary>
    internal class Pricing : RatioTest
    {
        /// <summary>
        /// Created on first use with the nonzero count of that column, then cleared and reused for
        /// later calls.
        /// </summary>
        PriorityQueue<double, int> pivots;
        List<int> indices = new List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Pricing"/> class.
        /// </summary>
        /// <param name="solver">The solver workspace.</param>
        public Pricing(SimplexWorkspace solver) : base(solver)
        {

        }

        /// <summary>
        /// Determines the row that limits the step of the specified variable.
        /// </summary>
        /// <param name="model">The simplex model.</param>
        /// <param name="entering">The index of the entering variable.</param>
        /// <param name="status">The status of the leaving variable.</param>
        /// <returns>Index of the leaving row, or -1 if the bound range of the entering variable is reached first.</returns>
        public override int FindLeavingRow(SimplexModel model, int entering, out BasisStatus status)
        {
            int leavingRow = -1;
            status = BasisStatus.NotAssigned;
            double range = workspace.UpperBounds[entering] - workspace.LowerBounds[entering];
            double direction = ((BoundedSimplexModel)model).GetStatus(entering) == BasisStatus.NonbasicAtLower ? -1 : 1;
            // The norm of the basic values scales the negative-ratio threshold, so that large
            // models tolerate proportionally larger rounding.
            double norm = workspace.BasicValues.Norm();
            double minRatio = range;
            var rejected = new HashSet<int>();

            // First pass: relaxed bounds give the largest admissible step.
            foreach (var element in workspace.EnteringColumn.NonzeroElements)
            {
                int i = element.Index;
                double pivot = element.Value * direction;
                // Pivots below the tolerance are skipped in both passes, so a tiny pivot can never
                // be chosen.
                if (Math.Abs(pivot) < pivotTolerance)
                    continue;
                // The bounds are widened by an absolute and a relative tolerance. This lets the
                // first pass accept a slightly longer step than the exact bounds would allow.
                double ratio = pivot < 0.0
                    ? (workspace.BasicLowerBounds.GetValue(i) - workspace.BasicValues.GetValue(i) - pivotTolerance - relativeTolerance * Math.Abs(workspace.BasicLowerBounds.GetValue(i))) / pivot
                    : (workspace.BasicUpperBounds.GetValue(i) - workspace.BasicValues.GetValue(i) + pivotTolerance + relativeTolerance * Math.Abs(workspace.BasicUpperBounds.GetValue(i))) / pivot;
                // A clearly negative ratio means the basic value is already outside its relaxed
                // bound. Such a row is never selected, and after more than 100 updates it triggers
                // a refactorization.
                if (ratio < -norm * pivotTolerance)
                {
                    rejected.Add(i);
                    if (workspace.Factorization.UpdateCount > 100)
                    {
                        workspace.Factorization.Refactor();
                    }
                }
                else if (ratio <= minRatio)
                {
                    leavingRow = i;
                    minRatio = ratio;
                }
            }

            // Second pass: the largest pivot within that step.
            double bestPivot = 0.0;
            // Among rows whose exact ratio fits within the relaxed step, the largest pivot is
            // chosen, for numerical stability.
            foreach (var element in workspace.EnteringColumn.NonzeroElements)
            {
                int i = element.Index;
                double pivot = element.Value * direction;
                if (Math.Abs(pivot) < pivotTolerance)
                    continue;
                double ratio = pivot < 0.0
                    ? (workspace.BasicLowerBounds.GetValue(i) - workspace.BasicValues.GetValue(i)) / pivot
                    : (workspace.BasicUpperBounds.GetValue(i) - workspace.BasicValues.GetValue(i)) / pivot;
                if (ratio <= minRatio && !rejected.Contains(i))
                {
                    if (Math.Abs(pivot) > bestPivot)
                    {
                        leavingRow = i;
                        bestPivot = Math.Abs(pivot);
                    }
                }
            }
            return leavingRow;
        }

        /// <summary>
        /// Determines the basic variable to leave using the bound flipping ratio test.
        /// </summary>
        /// <param name="model">The simplex model.</param>
        /// <param name="bvType">The type of bounds the entering variable goes to.</param>
        /// <param name="reducedCost">The reduced cost of the entering variable.</param>
        /// <param name="ColM">The vector of BFRT coefficients of the basic
        /// variables for the entering variable.</param>
        /// <param name="ColV">The entering variable's column.</param>
        /// <param name="theta">The distance to be travelled before a basis change occurs.</param>
        /// <returns>Index of the leaving variable.</returns>
        public int SelectForLeavingWithBoundFlipping(
            SimplexModel model, BasisStatus bvType, double reducedCost,
            DenseVector<double> ColM, SparseVector<double> ColV, out double theta)
        {
            // theta stays 0 when no row qualifies, and -1 is then returned.
            theta = 0.0;
            double tolerance = workspace.FeasibilityTolerance;
            BasisStatus[] basicStatus = ((BoundedSimplexModel)model).BasisStatuses;
            int leavingBV = -1;
            double sign = (bvType == BasisStatus.NonbasicAtLower) ? 1.0 : -1.0;
            // dualSign is the slope still remaining; each breakpoint passed reduces it by that
            // variable's range times its pivot size.
            double dualSign = sign * reducedCost;
            if (pivots == null)
            {
                pivots = new PriorityQueue<double, int>(ColV.NonzeroCount);
            }
            double minTheta = double.MaxValue;

            pivots.Clear();

            foreach (var element in ColV.NonzeroElements)
            {
                int i = element.Index;
                BasisStatus status = basicStatus[i];
                // Free and unassigned rows never block the step.
                if (status == BasisStatus.NotAssigned || status == BasisStatus.Free)
                    continue;

                double pivElem = sign * element.Value;
                // The basic variable is at its lower bound and our step is 
                // such that the basic variable will move below its lower bound
                if (status == BasisStatus.NonbasicAtUpper && pivElem <= 0)
                    continue;
                if (status == BasisStatus.NonbasicAtLower && pivElem >= 0)
                    continue;

                double dTheta;
                if (pivElem < 0.0)
                {
                    // The tolerance widens each breakpoint outward, so that a row sitting just
                    // past its bound still yields a usable ratio.
                    dTheta = (ColM.GetValue(i) - tolerance) / pivElem;
                }
                else
                {
                    dTheta = (ColM.GetValue(i) + tolerance) / pivElem;
                }
                // The queue gives breakpoints in order of ratio, so the loop below passes them
                // from nearest to farthest.
                pivots.Add(dTheta, i);
                minTheta = Math.Min(minTheta, dTheta);
            }

            // Breakpoints are passed while the slope stays non-negative. The last one dequeued,
            // the one that made the slope negative or emptied the queue, becomes the leaving row.
            while (pivots.Count > 0 && dualSign >= 0)
            {
                leavingBV = pivots.Dequeue().Value;

                // An infinite range drives the slope to minus infinity, so passing that row ends
                // the loop.
                dualSign -= (workspace.UpperBounds[leavingBV] - workspace.LowerBounds[leavingBV]) * Math.Abs(ColV.GetValue(leavingBV));
            }

            if (leavingBV >= 0)
            {
                theta = (sign * ColM.GetValue(leavingBV)) / ColV.GetValue(leavingBV);
                // Near-zero or negative steps are replaced by a perturbed step, so that the
                // iteration makes progress.
                if (theta < 1.0E-14)
                {
                    theta = workspace.ComputePerturbation(1.0, leavingBV, theta);
                }
            }

            return leavingBV;
        }

        /// <summary>
        /// Determines the basic variable to leave using a two-pass Harris ratio test.
        /// </summary>
        /// <param name="model">The simplex model.</param>
        /// <param name="bvType">The type of bounds the entering variable goes to.</param>
        /// <param name="reducedCost">The reduced cost of the entering variable.</param>
        /// <param name="ColM">The vector of test coefficients of the basic variables.</param>
        /// <param name="ColV">The entering variable's column.</param>
        /// <param name="theta">The distance to be travelled before a basis change occurs.</param>
        /// <returns>Index of the leaving variable, or -2 if a basic variable is infeasible.</returns>
        public override int SelectForLeaving(
            SimplexModel model, BasisStatus bvType, double reducedCost,
            DenseVector<double> ColM, SparseVector<double> ColV, out double theta)
        {
            // Bound flipping takes over the whole selection when enabled; the Harris passes below
            // run only without it.
            if (workspace.UseBoundFlipping)
            {
                return SelectForLeavingWithBoundFlipping(model, bvType, reducedCost, ColM, ColV, out theta);
            }

            BasisStatus[] basicStatus = ((BoundedSimplexModel)model).BasisStatuses;
            double pivotThreshold = workspace.PivotThreshold;
            double harrisTolerance = workspace.HarrisTolerance;
            double tolerance = workspace.FeasibilityTolerance;
            int leavingBV = -1;
            double sign = (bvType == BasisStatus.NonbasicAtLower) ? 1.0 : -1.0;
            double maxTheta = double.PositiveInfinity;
            theta = double.MaxValue;
            double[] values = ColM.Storage.Values;
            indices.Clear();
            bool phaseOne = workspace.IsPhaseOne;
            // ColV must use sparse storage here; the cast throws otherwise.
            var storage = ((ISparseStorageVector<double>)ColV).GetStorage();
            int start = storage.Start;
            int end = storage.End;
            int[] rowIndices = storage.Indices;
            double[] columnValues = storage.Values;

            // First pass: the largest step with relaxed bounds.
            if (phaseOne)
            {
                for (int k = start; k < end; k++)
                {
                    int i = rowIndices[k];
                    BasisStatus status = basicStatus[i];
                    switch (status)
                    {
                        case BasisStatus.NotAssigned:
                            continue;
                        case BasisStatus.Free:
                            continue;
                    }
                    double pivElem = sign * columnValues[k];
                    if (Math.Abs(pivElem) <= pivotThreshold)
                        continue;
                    double dTheta = 0.0;
                    if (pivElem > 0.0)
                    {
                        if (status == BasisStatus.NonbasicAtLower)
                            continue;
                        dTheta = (values[i] + tolerance) / pivElem;
                    }
                    else
                    {
                        if (status == BasisStatus.NonbasicAtUpper)
                            continue;
                        dTheta = (values[i] - tolerance) / pivElem;
                    }
                    // The Harris bound changes only when a candidate's relaxed ratio falls below
                    // it. For example, with a current bound of 2.0, a candidate at 2.01 does not
                    // change it.
                    if (dTheta < maxTheta)
                    {
                        maxTheta = dTheta;
                    }
                    // Every eligible position is recorded so that the second pass need not retest
                    // status or pivot size.
                    indices.Add(k);
                }
            }
            else
            {
                for (int k = start; k < end; k++)
                {
                    int i = rowIndices[k];
                    BasisStatus status = basicStatus[i];
                    switch (status)
                    {
                        case BasisStatus.NotAssigned:
                            continue;
                        case BasisStatus.Free:
                            continue;
                        // In phase two, a basic value already outside its bound by more than the
                        // tolerance returns -2 at once, and no step is computed.
                        case BasisStatus.Fixed:
                            if (Math.Abs(values[i]) > tolerance)
                                return -2;
                            break;
                        case BasisStatus.NonbasicAtUpper:
                            if (values[i] < -tolerance)
                                return -2;
                            break;
                        case BasisStatus.NonbasicAtLower:
                            if (values[i] > tolerance)
                                return -2;
                            break;
                    }
                    double pivElem = sign * columnValues[k];
                    if (Math.Abs(pivElem) <= pivotThreshold)
                        continue;
                    double dTheta = 0.0;
                    if (pivElem > 0.0)
                    {
                        if (status == BasisStatus.NonbasicAtLower)
                            continue;
                        dTheta = (values[i] + tolerance) / pivElem;
                    }
                    else
                    {
                        if (status == BasisStatus.NonbasicAtUpper)
                            continue;
                        dTheta = (values[i] - tolerance) / pivElem;
                    }
                    if (dTheta < maxTheta)
                    {
                        maxTheta = dTheta;
                    }
                    indices.Add(k);
                }
            }

            // Second pass: the largest pivot within the admissible step.
            double bestPivot = 0.0;
            theta = double.MaxValue;
            foreach (int k in indices)
            {
                int i = rowIndices[k];
                double pivElem = sign * columnValues[k];
                // Only positions whose pivot is at least as large as the best so far are
                // considered, so the survivor is the largest pivot whose exact ratio fits
                // maxTheta.
                if (Math.Abs(pivElem) < bestPivot)
                    continue;
                double dTheta = values[i] / pivElem;
                if (dTheta <= maxTheta)
                {
                    theta = dTheta;
                    leavingBV = i;
                    bestPivot = Math.Abs(pivElem);
                }
            }

            // A clearly negative step is replaced by a perturbed one instead of moving backwards.
            if (theta < -harrisTolerance)
            {
                theta = workspace.ComputePerturbation(sign, leavingBV, theta);
            }
            // theta is returned with the sign of the direction of movement.
            theta = theta * sign;
            return leavingBV;
        }
    }
}
