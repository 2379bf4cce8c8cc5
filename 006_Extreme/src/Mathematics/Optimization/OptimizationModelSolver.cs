using System;
using Extreme.Mathematics;
using Extreme.Providers;

namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Base class for all solvers of optimization models.
    /// </summary>
    public abstract class OptimizationModelSolver<T> : IImplementation, IParallelized
        where T : OptimizationModel
    {
        /// <summary>
        /// Solves the specified model.
        /// </summary>
        public abstract OptimizationSolutionReport Solve(T model);

        /// <summary>
        /// Gets the name of the implementation.
        /// </summary>
        public virtual string Name
        {
            get { return ToString(); }
        }

        /// <summary>
        /// Gets or sets the maximum degree of parallelism.
        /// </summary>
        public virtual int MaxDegreeOfParallelism
        {
            get { return 1; }
            // Parallelism is fixed at one thread, so setting it always fails unless a derived
            // solver overrides both accessors.
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets a flag indicating whether the degree of parallelism
        /// is shared between all instances of the type.
        /// </summary>
        public virtual bool HasSharedDegreeOfParallelism
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the platform.
        /// </summary>
        /// <value>The platform.</value>
        public virtual Platform Platform
        {
            get { return Platform.Managed; }
        }

        /// <summary>
        /// Sets the solution data for the specified model.
        /// </summary>
        protected void SetSolution(T model, OptimizationModelStatus status, double value,
            Vector<double> x, Vector<double> y)
        {
            // An existing report is reused and overwritten in place; only when the model has none
            // is a linear report created, so dual values are kept even for a model solved the
            // first time.
            var solutionReport = model.SolutionReport ?? new LinearOptimizationSolutionReport();
            solutionReport.OptimalValue = value;
            solutionReport.Result = x;
            solutionReport.ModelStatus = status;
            // Dual values are stored only on linear reports; for any other report type y is
            // dropped.
            var lpOptSolReport = solutionReport as LinearOptimizationSolutionReport;
            if (lpOptSolReport != null)
                lpOptSolReport.DualValues = y;
            // Every status other than Optimal is reported as an error, including non-optimal
            // outcomes that are not failures.
            solutionReport.Status = status == OptimizationModelStatus.Optimal ?
                AlgorithmStatus.Converged : AlgorithmStatus.Error;
            model.SolutionReport = solutionReport;
        }

        #region IImplementation Members

        /// <summary>
        /// Gets the <see cref="Type"/> of the class or interface that is implemented.
        /// </summary>
        public Type ImplementedType
        {
            // Returns the open base type for T rather than the concrete solver type.
            get { return typeof(OptimizationModelSolver<T>); }
        }

        #endregion
    }
}
