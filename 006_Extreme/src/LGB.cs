/*
 * Abstract base for strategies bound to one DualSimplexSolver. Derived types implement O, which
 * returns an index and a new BFB state, and Z, which returns an index and a step t from a
 * tolerance and two vectors.
 */
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    internal abstract class LGB
    {
        internal DualSimplexSolver simplex;

        #region Public Methods
        public abstract int O(WFB linearProgram, int x, out BFB newState);
        public abstract int Z(WFB linearProgram, BFB incomingState,
            double tolerance,
            DenseVector<double> p,
            SparseVector<double> step, out double t);

        #endregion Public Methods

        #region Abstract and Virtual Methods

        protected LGB(DualSimplexSolver simplex)
        {
            this.simplex = simplex;
        }

        /// <summary>
        /// MemberwiseClone copies both tolerance fields and any derived fields shallowly; the copy
        /// is then rebound to newSimplex, so it does not refer to the source's solver.
        /// </summary>
        public virtual LGB Clone(DualSimplexSolver newSimplex)
        {
            var result = (LGB)MemberwiseClone();
            result.simplex = newSimplex;
            return result;
        }
        #endregion Abstract and Virtual Methods

        internal double primalFeasibilityTolerance = 1E-7;
        internal double dualFeasibilityTolerance = 1E-9;
    }
}
