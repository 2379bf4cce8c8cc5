using System;
using System.Text;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.Calculus;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Represents a statistical model of a regression problem.
    /// </summary>
    public abstract partial class RegressionModel : Model, BW
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="RegressionModel"/> class.
        /// </summary>
        /// <param name="specification">The model specification.</param>
        /// <param name="status">The model status.</param>
        protected RegressionModel(ModelInput specification, ModelStatus status)
            : base(specification, status)
        {
        }

        #endregion

        #region Construction

        /// <summary>
        /// Holds the no-intercept flag. The constructor is protected, so only derived types create
        /// instances.
        /// </summary>
        internal class Intercept
        {
            readonly bool noIntercept;
            protected Intercept(bool noIntercept)
            {
                this.noIntercept = noIntercept;
            }

            public bool NoIntercept => noIntercept;
        }

        #endregion

        #region Properties

        #region Continuous Variables

        #region Response Variable

        /// <summary>
        /// Gets the dependent variable of this model.
        /// </summary>
        public Vector<double> DependentVariable => Data.Targets.AsVector<double>();

        #endregion

        #region Explanatory Variable

        /// <summary>
        /// Gets the set of independent variables of this instance.
        /// </summary>
        /// <value>
        /// A matrix where rows represent samples, and columns represent
        /// features.
        /// </value>
        public Matrix<double> IndependentVariables => Data.Features.AsMatrix<double>();

        #endregion

        #endregion

        #region Diagnostics

        internal FitCalculations<double> Diagnostics { get; set; }

        /// <summary>
        /// Number of parameters estimated beyond ParameterVector. It is added to the parameter
        /// count k in AIC and BIC and exposed through BW.GE.
        /// </summary>
        internal int CalculatedParameterCount;

        #endregion

        #endregion

        #region Methods

        #region Diagnostics

        /// <summary>
        /// Gets the log-likelihood of the estimated model.
        /// </summary>
        /// <value>The log-likelihood.</value>
        public double LogLikelihood
        {
            get
            {
                this.SG();

                return this.Diagnostics.LogLikelihood;
            }
        }

        /// <summary>
        /// Explicit implementation, reachable only through a BW reference.
        /// </summary>
        int BW.GE => this.CalculatedParameterCount;

        /// <summary>
        /// Gets the covariance matrix of the model parameters.
        /// </summary>
        /// <value>A symmetric matrix containing the covariances of the parameters.</value>
        public SymmetricMatrix<double> CovarianceMatrix
        {
            get
            {
                this.SG();

                return this.ParameterFunction.ParameterVector.CovarianceMatrix;
            }
        }

        /// <summary>
        /// Gets the Akaike information criterion.
        /// </summary>
        /// <returns>The AIC value.</returns>
        /// <seealso cref="GetBayesianInformationCriterion()"/>
        public virtual double GetAkaikeInformationCriterion()
        {
            this.SG();

            // AIC = 2(k − lnL), with k = parameter vector length + CalculatedParameterCount.
            // Example: 3 parameters, 1 calculated and lnL = −10 give 2 × (4 + 10) = 28.
            return
                2 * (this.ParameterFunction.ParameterVector.Length + this.CalculatedParameterCount - this.LogLikelihood);
        }

        /// <summary>
        /// Gets the Bayesian information criterion.
        /// </summary>
        /// <returns>The BIC value.</returns>
        /// <seealso cref="GetAkaikeInformationCriterion"/>
        public virtual double GetBayesianInformationCriterion()
        {
            this.SG();

            // BIC = −2 lnL + k ln n. Example: lnL = −10, k = 4 and n = 100 give 20 + 4 × 4.605 ≈
            // 38.42. With zero observations, Math.Log returns negative infinity.
            return -2 * this.LogLikelihood +
                (this.ParameterFunction.ParameterVector.Length + this.CalculatedParameterCount) * Math.Log(this.NumberOfObservations);
        }
        #endregion

        #region Model Schema

        #region Feature Values

        /// <summary>
        /// Gets the model parameters.
        /// </summary>
        /// <value>
        /// A <see cref="ParameterVector"/> object.
        /// </value>
        public ParameterVector Parameters
        {
            get
            {
                this.SG();
                return this.ParameterFunction.ParameterVector;
            }
        }


        /// <summary>
        /// Gets the parameter values of this instance as a vector.
        /// </summary>
        /// <value>
        /// A vector containing the values of the parameters of this instance.
        /// </value>
        public Vector<double> ParameterValues
        {
            get
            {
                this.SG();
                return this.ParameterFunction.ParameterVector.Values;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Predicts the response value of a specified feature sample.
        /// </summary>
        /// <param name="features">The feature values.</param>
        /// <param name="modelFeaturesOnly">if set to <see langword="true"/>, the feature matrix includes only features
        /// included in the model schema; otherwise, all features are included, and unused features are ignored.</param>
        /// <param name="includesIntercept">if set to <see langword="true"/>, the feature matrix includes the intercept (a column of all 1s).</param>
        /// <returns>The predicted response value.</returns>
        /// <exception cref="ExtremeException">
        /// Thrown if the model has not been estimated.
        /// </exception>
        protected virtual double PredictCore(Vector<double> features, bool modelFeaturesOnly, bool includesIntercept)
        {
            // With the full feature set, this keeps only the columns the model uses, in
            // ModelAdapter order, before the parameters are applied.
            if (!modelFeaturesOnly)
            {
                features = features.GetSlice(this.ModelAdapter.Indexes);
            }

            return ParameterFunction.O(features, includesIntercept);
        }

        /// <summary>
        /// Predicts the response values of the specified feature samples.
        /// </summary>
        /// <param name="features">The matrix of feature values for each sample.</param>
        /// <param name="modelFeaturesOnly">if set to <see langword="true"/>, the feature matrix includes only features
        /// included in the model schema; otherwise, all features are included, and unused features are ignored.</param>
        /// <param name="includesIntercept">if set to <see langword="true"/>, the feature matrix includes the intercept (a column of all 1s).</param>
        /// <returns>The predicted response values.</returns>
        protected virtual Vector<double> PredictCore(Matrix<double> features, bool modelFeaturesOnly, bool includesIntercept)
        {
            if (!modelFeaturesOnly)
            {
                // Same column selection as the vector overload, applied to every row.
                features = features.GetColumns(this.ModelAdapter.Indexes);
            }

            return ParameterFunction.O(features, includesIntercept);
        }

        /// <summary>
        /// Predicts the response value of a specified feature sample.
        /// </summary>
        /// <param name="features">The feature values.</param>
        /// <param name="format">Specifies whether any features are missing, and thus whether an intercept is included.</param>
        /// <returns>The predicted response value.</returns>
        /// <exception cref="ExtremeException">
        /// Thrown if the model has not been estimated.
        /// </exception>
        public double Predict(Vector<double> features, ModelInputFormat format = ModelInputFormat.Automatic)
        {
            this.SG();

            CF.O(features, nameof(features));

            this.RG(format, ref features, out var includesIntercept, out var modelFeaturesOnly);

            return this.PredictCore(features, modelFeaturesOnly, includesIntercept);
        }

        /// <summary>
        /// Predicts the response values of the specified feature samples.
        /// </summary>
        /// <param name="features">The matrix of feature values for each sample.</param>
        /// <param name="format">Specifies whether any features are missing, and thus whether an intercept is included.</param>
        /// <returns>The predicted response values.</returns>
        public Vector<double> Predict(Matrix<double> features, ModelInputFormat format = ModelInputFormat.Automatic)
        {
            this.SG();

            CF.O(features, nameof(features));

            this.RG(format, ref features, out var includesIntercept, out var modelFeaturesOnly);

            return this.PredictCore(features, modelFeaturesOnly, includesIntercept);
        }

        public override string Summarize(SummaryOptions options)
        {
            var summary = new StringBuilder();

            this.SummarizeDate(summary);

            // An unfitted model yields only the SummarizeDate output.
            if (this.Fitted)
            {
                // Multiple linear regression adds R squared, adjusted R squared and the ANOVA
                // table. Other models report only log-likelihood, AIC, BIC and standard error
                // before the shared sections.
                if (this is ILinearModel mlm)
                {
                    // use multiple linear regression specific formatting
                    summary.AppendFormat("R Squared:      {0,12:F4}        Log-likelihood: {1,12:F2}",
                        mlm.RSquared, this.LogLikelihood).AppendLine();
                    summary.AppendFormat(
                        "Adj. R Squared: {0,12:F4}        AIC:            {1,12:F2}",
                        mlm.AdjustedRSquared, this.GetAkaikeInformationCriterion()).AppendLine();
                    summary.AppendFormat(
                        "Standard error: {0,12:F4}        BIC:            {1,12:F2}",
                        this.StandardError, this.GetBayesianInformationCriterion()).AppendLine();
                    summary.AppendLine();

                    this.SummarizeIndependentValues(summary);
                    summary.AppendLine(mlm.AnovaTable.ToString());
                }
                else
                {
                    // generic formatting
                    summary.AppendFormat(
                        "Log-likelihood: {0,12:F2}        AIC:            {1,12:F2}",
                        this.LogLikelihood, this.GetAkaikeInformationCriterion()).AppendLine();
                    summary.AppendFormat(
                        "Standard error: {0,12:F4}        BIC:            {1,12:F2}",
                        this.StandardError, this.GetBayesianInformationCriterion()).AppendLine();
                }

                this.SummarizeDependentValues(summary);
                this.SummarizeParameters(summary);
            }

            return summary.ToString();
        }

        internal LinearParameterFunction ParameterFunction { get; set; }

        /// <summary>
        /// Probability density of the response value y for the given explanatory value x.
        /// </summary>
        /// <param name="x">The explanatory variable.</param>
        /// <param name="y">The response variable.</param>
        /// <returns>
        /// The probability density of y given x.
        /// </returns>
        /// <exception cref="ExtremeException">Thrown if the model has not been estimated.</exception>
        /// <remarks>
        /// This method always assumes normal distributed error terms, according
        /// to the theory of linear models.
        /// </remarks>
        public double ProbabilityDensity(Vector<double> x, double y)
        {
            this.SG();
            var m = this.Predict(x);

            // Normal density with mean m and standard deviation s = StandardError, computed as
            // φ((y − m)/s)/s. Example: s = 2 and y − m = 2 give φ(1)/2 ≈ 0.2420/2 ≈ 0.121. A zero
            // StandardError divides by zero.
            return Normal.StandardPDF((y - m) / this.StandardError) / this.StandardError;
        }

        #endregion

        internal partial class LinearParameterFunction : PU<double>
        {
            public ParameterVector ParameterVector;
            /// <summary>
            /// When true, every parameter is a slope and none is treated as an intercept.
            /// </summary>
            public bool NoIntercept;
            private Vector<double> slopes;

            public LinearParameterFunction(ParameterVector parameterVector, bool noIntercept)
            {
                ParameterVector = parameterVector;
                NoIntercept = noIntercept;
            }

            internal Vector<double> Slopes
            {
                get
                {
                    if (slopes == null)
                    {
                        // Every parameter after the first. It is computed once, so assigning a new
                        // ParameterVector later leaves these slopes from the old one.
                        slopes = ParameterVector.Values.GetSlice(1);
                    }
                    return slopes;
                }
            }

            public override double O(Vector<double> features, bool includesIntercept)
            {
                // The full parameter vector is used when there is no intercept, or when the
                // features already carry the column of 1s. For an intercept model, that column
                // must come first so it pairs with Values[0].
                if (NoIntercept || includesIntercept)
                {
                    return ParameterVector.Values.DotProduct(features);
                }
                // Otherwise Values[0] is the intercept, and features hold one value per slope,
                // i.e. the parameter count minus one. Example: values (2, 3) and features (4) give
                // 2 + 3 × 4 = 14.
                return ParameterVector.Values[0] + Slopes.DotProduct(features);
            }

            public override Vector<double> O(Matrix<double> features, bool includesIntercept)
            {
                if (NoIntercept || includesIntercept)
                {
                    return features * ParameterVector.Values;
                }
                // Adds the intercept to every row's product.
                return ParameterVector.Values[0] + features * Slopes;
            }
        }

        /// <summary>
        /// Per-fit results stored in Diagnostics. LogLikelihood here is the value the LogLikelihood
        /// property returns.
        /// </summary>
        internal class FitCalculations<T>
        {
            public Vector<T> PredictedValues;
            public Vector<T> Residuals;
            public double ResidualSumOfSquares;
            public int DegreesOfFreedom;
            public double ErrorVariance;
            public double LogLikelihood;
            public AnovaTable AnovaTable;
        }
    }
}
