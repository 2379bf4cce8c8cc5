using System;
namespace Extreme.Mathematics.Optimization.LinearProgramming.Implementation
{
    /// <summary>
    /// Implements the Harris ratio test for selecting the entering and leaving variables.
    /// </summary>
    /// <remarks>
    /// This class extends the base class <see cref="RatioTest"/>.
    /// The ratio test determines which variables enter and leave the basis at each iteration.
    /// Some parameters needed in the ratio test are declared as protected fields
    /// in the base class.
    /// </remarks>
    internal class HarrisRatioTest : RatioTest
    {
        /// <summary>
        /// Reduced costs and pivot entries smaller than this are treated as zero in the entering
        /// selection.
        /// </summary>
        private double optimalityTolerance = 1e-7;

        // Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HarrisRatioTest"/> class.
        /// </summary>
        /// <param name="solver">The <see cref="RevisedSimplexSolver"/> object that holds the results of the
        /// linear programming problem being solved.</param>
        public HarrisRatioTest(RevisedSimplexSolver solver)
            : base(solver)
        {
        }

        // Methods
        public override int SelectLeavingVariable(int enteringIndex, out BasisStatus leavingStatus)
        {
            // Declare output variables
            int j0 = -1;
            int m = solver.basisIndexes.Length;
            leavingStatus = BasisStatus.InBasis;

            // The initial step limit is the entering variable's own bound range, so if no basic
            // row limits the step, -1 is returned and the entering variable moves to its opposite
            // bound.
            double thetaEntering = solver.u[enteringIndex] - solver.l[enteringIndex];
            // Flip the direction when the entering variable starts at its upper bound, so that a
            // positive alpha always means the basic variable decreases toward its lower bound.
            double sign = solver.status[enteringIndex] == BasisStatus.AtUpperBound ? -1 : 1;
            double normXBOld = solver.xB.Norm();
            double normDxB = thetaEntering;

            // Ratio test: first pass
            for (int j = 0; j < m; j++)
            {
                double alpha = solver.dxB.GetValue(j) * sign;

                // If the coefficient is too small, neglect it
                if (Math.Abs(alpha) >= feasibilityTolerance)
                {
                    // Calculate theta corresponding to the j-th component
                    double thetaJ = alpha < 0 ?
                        ((solver.xB.GetValue(j) - solver.uB.GetValue(j))
                        - feasibilityTolerance
                        - relativeFeasibilityTolerance * Math.Abs(solver.uB.GetValue(j)))
                        / alpha
                        :
                        ((solver.xB.GetValue(j) - solver.lB.GetValue(j))
                        + feasibilityTolerance
                        + relativeFeasibilityTolerance * Math.Abs(solver.lB.GetValue(j)))
                        / alpha;

                    // A strongly negative step means a basic variable already violates its bound
                    // by more than the tolerance; it is never chosen as leaving, and after more
                    // than 100 updates the basis is refactored to recover accuracy.
                    if (thetaJ < -normXBOld * feasibilityTolerance)
                    {
                        // We need to refactorize if the number of iterations since the last
                        // refactorization is sufficiently high
                        if (solver.Updater.IterationsSinceReset > 100)
                        {
                            solver.Updater.Refactor();
                        }
                    }
                    else if (thetaJ <= normDxB)
                    {
                        // Select this index as leaving variable
                        j0 = j;
                        normDxB = thetaJ;
                    }
                }
            }

            // Ratio test: second pass
            double maxpivot = 0;

            // Second pass: among rows whose exact ratio stays within the relaxed bound from pass
            // one, pick the largest pivot magnitude, trading a slight bound violation for
            // numerical stability.
            for (int j = 0; j < m; j++)
            {
                double alpha = solver.dxB.GetValue(j) * sign;

                // If the coefficient is too small, neglect it
                if (Math.Abs(alpha) >= feasibilityTolerance)
                {
                    // Calculate theta corresponding to the j-th component
                    double thetaJ = alpha < 0 ?
                        ((solver.xB.GetValue(j) - solver.uB.GetValue(j)) / alpha)
                        :
                        ((solver.xB.GetValue(j) - solver.lB.GetValue(j)) / alpha);

                    // Uses the exact ratio against the relaxed bound from pass one; ties in pivot
                    // size keep the first row found.
                    if ((thetaJ <= normDxB) && (thetaJ >= -normXBOld * feasibilityTolerance)
                        && (Math.Abs(alpha) > maxpivot))
                    {
                        j0 = j;
                        maxpivot = Math.Abs(alpha);
                    }
                }
            }

            // Return output variable
            return j0;
        }

        public override int SelectEnteringVariable(BasisStatus leavingStatus,
            Vector d, Extreme.Mathematics.LinearAlgebra.Sparse.SparseVector dg)
        {
            // Local copy of data
            BasisStatus[] status = solver.status;

            // Declare the output variable
            int enteringIndex = -1;

            // Ratio test, first pass
            double sign = leavingStatus == BasisStatus.AtUpperBound ? 1 : -1;
            // Stays infinite if no column qualifies, in which case -1 is returned.
            double normDN = double.PositiveInfinity;
            foreach (Extreme.Mathematics.LinearAlgebra.IndexValuePair p in
                dg.NonzeroComponents)
            {
                int j = p.Index;
                // Fixed variables cannot move and are never candidates to enter.
                if (status[j] != BasisStatus.Fixed)
                {
                    double g = sign * p.Value;
                    if (Math.Abs(g) >= optimalityTolerance)
                    {
                        double thetaJ = 0;
                        if (g > 0)
                        {
                            // A variable at its upper bound cannot increase in this direction, so
                            // it is skipped.
                            if (status[j] == BasisStatus.AtUpperBound)
                                continue;
                            // Relaxing the reduced cost by the optimality tolerance enlarges the
                            // bound for the second pass, letting it favour larger pivots over the
                            // strict minimum ratio.
                            thetaJ = (d.GetValue(j) + optimalityTolerance) / g;
                        }
                        else
                        {
                            if (status[j] == BasisStatus.AtLowerBound)
                                continue;
                            else
                                thetaJ = (d.GetValue(j) - optimalityTolerance) / g;
                        }

                        if (thetaJ < normDN)
                        {
                            enteringIndex = j;
                            normDN = thetaJ;
                        }
                    }
                }
            }

            // Ratio test, second pass
            double maxpivot = 0;
            foreach (Extreme.Mathematics.LinearAlgebra.IndexValuePair p in
                dg.NonzeroComponents)
            {
                int j = p.Index;
                if (status[j] != BasisStatus.Fixed)
                {
                    double g = sign * p.Value;
                    if (Math.Abs(g) >= optimalityTolerance)
                    {
                        if (g > 0)
                        {
                            if (status[j] == BasisStatus.AtUpperBound)
                                continue;
                        }
                        else
                        {
                            if (status[j] == BasisStatus.AtLowerBound)
                                continue;
                        }

                        // Exact ratio without the tolerance; it must stay below the relaxed
                        // minimum from the first pass.
                        double thetaJ = d.GetValue(j) / g;
                        if (thetaJ < normDN)
                        {
                            if (Math.Abs(g) > maxpivot)
                            {
                                enteringIndex = j;
                                maxpivot = Math.Abs(g);
                            }
                        }
                    }
                }
            }

            // Return value
            return enteringIndex;
        }
    }
}
