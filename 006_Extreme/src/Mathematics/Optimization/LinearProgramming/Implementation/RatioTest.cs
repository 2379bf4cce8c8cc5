/*
 * Abstract base holding two feasibility tolerances and the simplex solver given to the
 * constructor; subclasses implement the choice of a leaving variable for an entering index and of
 * an entering variable from the vectors d and dg.
 */
#region Using directives

using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Sparse;

#endregion

namespace Extreme.Mathematics.Optimization.LinearProgramming.Implementation
{
    abstract class RatioTest
    {
        internal double feasibilityTolerance = 1e-7;
        internal double relativeFeasibilityTolerance = 1e-9;
        internal RevisedSimplexSolver solver;

        protected RatioTest(RevisedSimplexSolver solver)
        {
            this.solver = solver;
        }

        public abstract int SelectLeavingVariable(int enteringIndex,
            out BasisStatus leavingStatus);

        public abstract int SelectEnteringVariable(BasisStatus leavingStatus,
            Vector d,
            SparseVector dg);
    }
}
