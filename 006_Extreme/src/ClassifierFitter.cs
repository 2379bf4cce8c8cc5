/*
 * Base for classifier fitters. CollectData copies the expanded feature schema, the feature matrix,
 * the categorical targets and the observation weights out of a ModelInput into properties that a
 * derived Fit can read. CreateParameters then wraps fitted coefficients as a ParameterVector,
 * either alone or with a covariance matrix and a normal or Student t reference distribution.
 * CollectData has to run before anything reads Inputs, Targets or Weights; Classifier, Diagnostics
 * and ModelSchema are set only by derived classes.
 */
namespace Extreme {
    using System;
    using DataAnalysis;
    using DataAnalysis.Models;
    using Mathematics;
    using Mathematics.LinearAlgebra;
    using Statistics.Distributions;

    internal abstract class ClassifierFitter<A, T1> where A : ClassifierAdapter<double> {
        public ClassifierFitter() {
        }

        public ICategoricalVector Targets { get; private set; }

        public abstract void Fit(ModelInput input);

        public Matrix<double> Inputs { get; private set; }

        public Vector<double> Weights { get; private set; }

        public Boolean UnitWeights { get; private set; }

        public A Classifier { get; protected set; }
        public T1 Diagnostics { get; protected set; }

        public ModelTermCollection InputSchema { get; protected set; }
        public ModelTermCollection ModelSchema { get; protected set; }

        public virtual void CollectData(ModelInput input) {
            this.InputSchema = input.Features.ExpandedSchema;
            this.Inputs = input.Features.AsMatrix<double>();
            this.Targets = input.Targets.AsCategorical();
            this.Weights = input.Weights.AsVector<double>();
            // UnitWeights is computed from the raw input before the fallback below, so it is true
            // both when no weights were supplied and when they came as a constant vector.
            this.UnitWeights = this.Weights == null ||
                this.Weights is Extreme.Mathematics.LinearAlgebra.ConstantVector<double>;

            // With no weights, a vector of ones as long as the targets takes their place, so later
            // code can use Weights without a null check.
            if (this.Weights == null) {
                this.Weights = Vector.CreateConstant<double>(
                    this.Targets.Length, 1.0);
            }
        }


        public ParameterVector CreateParameters(IIndex index,
            Vector<double> coefficients) {
            coefficients.Index = index;
            return new ParameterVector(coefficients);
        }

        public ParameterVector CreateParameters(IIndex index,
            Vector<double> coefficients,
            SymmetricMatrix<double> covariance, int df, bool normal) {
            // The standard normal is the default; when normal is false, a Student t distribution
            // with df degrees of freedom replaces it.
            var distribution = (ContinuousDistribution)
                NormalDistribution.Standard;
            if (!normal) {
                distribution = new StudentTDistribution(df);
            }

            // The index is set on the caller's own coefficient vector, so the argument itself
            // comes back labeled.
            coefficients.Index = index;
            covariance.RG(index, index);
            return new ParameterVector(coefficients, covariance, distribution);
        }
    }
}
