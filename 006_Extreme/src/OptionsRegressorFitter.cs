/*
 * Extends RegressorFitter with a read-only options object of type T1 that is set once in the
 * constructor. The intercept flag passes straight to the base class, and T2 becomes the base
 * class's diagnostics type.
 */
namespace Extreme {
    using DataAnalysis;
    using DataAnalysis.Models;
    using Extreme.Statistics;
    using Extreme.Statistics.Distributions;
    using Mathematics;
    using Mathematics.LinearAlgebra;
    internal abstract class OptionsRegressorFitter<A, T1, T2> : RegressorFitter<A, T2>
        where A : PU<double> {
        private readonly T1 options;

        public OptionsRegressorFitter(bool intercept, T1 options)
            : base(intercept) {
            this.options = options;
        }

        public T1 Options { get { return this.options; } }
    }
}
