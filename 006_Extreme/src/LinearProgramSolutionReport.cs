/*
 * Extends the solution report with a vector of constraint duals, which LinearProgram.Minimize
 * assigns after undoing its problem transformations.
 */
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;


namespace Extreme
{
    internal class LinearProgramSolutionReport : OptimizationSolutionReport
    {
        public LinearProgramSolutionReport() : base() { }

        private Vector<double> dualSolution;
        /// <summary>
        /// Stays null when Minimize builds its own report because no solver report exists.
        /// </summary>
        public Vector<double> Duals { get { return dualSolution; } internal set { dualSolution = value; } }
    }
}
