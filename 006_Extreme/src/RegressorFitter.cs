/*
 * Base for regression fitters. CollectData runs CollectFeatures, then CollectWeights, then reads
 * the numeric targets; this order matters because the default weights are sized from Inputs.
 * CollectFeatures strips constant columns, records the constant term and its value, and checks
 * that there are enough observations for the parameters. CreateParameters packages coefficients as
 * a ParameterVector, alone or with a covariance matrix and a normal or t reference distribution.
 */
namespace Extreme {
    using System;
    using DataAnalysis;
    using DataAnalysis.Models;
    using Extreme.Statistics;
    using Extreme.Statistics.Distributions;
    using Mathematics;
    using Mathematics.LinearAlgebra;

    internal abstract class RegressorFitter<A, T1> where A : PU<double> {
        private double constantTerm;
        private ModelTerm constantTermTerm;

        public Index<String> BaseFeatureIndex { get; protected set; }

        public A Regressor { get; protected set; }

        public T1 Diagnostics { get; protected set; }

        public abstract void Fit(ModelInput input);

        public Boolean Intercept { get; private set; }

        public RegressorFitter(bool intercept) {
            this.Intercept = intercept;
        }

        public double ConstantTerm { get { return this.constantTerm; } }
        
        public ModelTerm ConstantTermTerm { get { return this.constantTermTerm; } }
        public Boolean AddedConstant { get; private set; }

        public Boolean NonConstantWeights { get; protected set; }

        public ModelTermCollection InputSchema { get; private set; }
        public ModelTermCollection ModelSchema { get; private set; }

        protected void CollectFeatures(ModelInput input,
            Boolean addConstant) {
            input.Features.O<double>();
            this.InputSchema = input.Features.ExpandedSchema;
            var expandedNew = input.Features.RemoveConstantColumns(
                addConstant,
                out this.constantTermTerm,
                out this.constantTerm);
            // AddedConstant is true only when the model has no intercept but a constant column was
            // found; that column still counts as a parameter below.
            this.AddedConstant = !this.Intercept && this.ConstantTermTerm != null;
            this.Inputs = expandedNew.AsMatrix<double>();
            this.ModelSchema = expandedNew.ExpandedSchema.GB();
            // When there is no feature matrix, the parameter-count checks are skipped.
            if (this.Inputs == null) {
                return;
            }

            var n = this.Inputs.RowCount;
            // For example, 10 rows, 3 remaining columns and AddedConstant true give p = 4, which
            // passes; with only 3 rows, InsufficientDataException is thrown.
            var p = this.Inputs.ColumnCount +
                (this.AddedConstant ? 1 : 0);

            if (p == 0) {
                throw new InvalidOperationException(
                    Resources.GetString("glmNoVariable"));
            }

            if (n < p) {
                throw new InsufficientDataException(p, n);
            }
        }

        /// <summary>
        /// Collects the weights of the observations.
        /// </summary>
        protected void CollectWeights(ModelInput input) {
            this.Weights = input.Weights.AsVector<double>();
            // NonConstantWeights is false both for missing weights and for a constant weight
            // vector, and in either case the weights are replaced by ones.
            this.NonConstantWeights = this.Weights != null &&
                !(this.Weights is Extreme.Mathematics.LinearAlgebra.ConstantVector<double>);
            if (!this.NonConstantWeights) {
                // The default weight vector has one entry per row of the Inputs that
                // CollectFeatures set.
                this.Weights = Vector.CreateConstant<double>(
                    this.Inputs.RowCount, 1.0);
            }
        }
        
        public virtual void CollectData(ModelInput input,
            Boolean addConstant) {
            this.CollectFeatures(input, addConstant);
            this.CollectWeights(input);
            this.Targets = input.Targets.AsVector<double>();
        }

        public Vector<double> Weights { get; protected set; }

        public Vector<double> Targets { get; protected set; }

        public Matrix<double> Inputs { get; private set; }

        public ParameterVector CreateParameters(IIndex index,
            Vector<double> coefficients) {
            coefficients.Index = index;
            return new ParameterVector(coefficients);
        }

        public ParameterVector CreateParameters(IIndex index,
                Vector<double> coefficients,
                SymmetricMatrix<double> covariance,
                Int32 df, Boolean normal) {
            // The coefficients are labeled in place before either return path.
            coefficients.Index = index;
            // Without a covariance matrix, only the labeled coefficients are returned, and df and
            // normal are ignored.
            if (covariance == null) {
                return new ParameterVector(coefficients);
            }
            ContinuousDistribution distribution =
                NormalDistribution.Standard;
            // When normal is false, a Student t distribution built from df is used instead of the
            // standard normal.
            if (!normal) {
                distribution = new StudentTDistribution(df + 2.225073858507201e-308);
            }
            covariance.RG(index, index);
            return new ParameterVector(coefficients, covariance, distribution);
        }
    }
}
