using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.DataAnalysis;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;

namespace Extreme
{
    /// <summary>
    /// Base class for regression calculations.
    /// </summary>
    internal abstract class RegressionCalculation
    {
        private ICategoricalVector targets;
        private Matrix<double> features;
        private Vector<double> weights;

        /// <summary>
        /// Gets the target vector.
        /// </summary>
        public ICategoricalVector Targets
        {
            get { return targets; }
        }

        /// <summary>
        /// Gets the feature matrix.
        /// </summary>
        public Matrix<double> Features
        {
            get { return features; }
        }

        /// <summary>
        /// Gets the weight vector.
        /// </summary>
        public Vector<double> Weights
        {
            get { return weights; }
        }

        /// <summary>
        /// Calculates the parameter values.
        /// </summary>
        /// <remarks>
        /// All classes that inherit RegressionCalculation must implement this method. It should
        /// perform the computation that calculates the point estimates of the parameters.
        /// </remarks>
        public abstract void Calculate(ModelInput input);

        /// <summary>
        /// Initializes the calculations.
        /// </summary>
        /// <remarks>
        /// 	<para>This method copies the input data to the variables used in the calculations.
        /// When this method is overridden, the overriding methods must always call the base
        /// implementation.</para>
        /// </remarks>
        public virtual void PrepareInput(ModelInput input)
        {
            // Features, targets and weights are read from the input here, so Calculate depends on
            // this method having run first.
            this.features = input.Features.AsMatrix();
            this.targets = input.Targets.AsCategorical();
            this.weights = input.Weights.AsVector();
        }

        /// <summary>
        /// Converts the given vector into a parameter vector, with the given index.
        /// </summary>
        public ParameterVector ToParameterVector(IIndex parIndex, Vector<double> estimates)
        {
            // The estimates vector is given parIndex in place before it is wrapped, with no
            // covariance or distribution attached.
            estimates.Index = parIndex;
            return new ParameterVector(estimates);
        }

        /// <summary>
        /// Converts the given estimate vector and covariance matrix estimates
        /// to a ParameterVector.
        /// </summary>
        public ParameterVector ToParameterVector(IIndex parIndex, Vector<double> estimates, SymmetricMatrix<double> covariance, int df, bool asymptotic)
        {
            // The standard normal is the default and serves asymptotic inference; df is then not
            // used.
            ContinuousDistribution dist = NormalDistribution.Standard;
            // Small-sample inference uses a Student t distribution with df degrees of freedom, so
            // df must be valid for that distribution.
            if (!asymptotic) dist = new StudentTDistribution(df);

            // The estimates vector is changed in place: its index is set to parIndex, and the
            // caller's vector carries it from then on.
            estimates.Index = parIndex;
            // The covariance rows and columns get the same index as the estimates, so each entry
            // lines up with a parameter by key.
            covariance.SetIndex(parIndex, parIndex);
            return new ParameterVector(estimates,
                covariance, dist);
        }
    }
}
