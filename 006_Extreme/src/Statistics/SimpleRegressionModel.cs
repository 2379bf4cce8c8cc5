#region References
using System;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.TimeSeriesAnalysis;
#endregion

namespace Extreme.Statistics
{
    /// <summary>
    /// Provides methods for single-predictor (simple) regression analysis.
    /// </summary>
    public partial class SimpleRegressionModel : RegressionModel
    {
        #region Private fields
        bool noIntercept;
        SimpleRegressionKind kind;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes an instance of the <see cref="SimpleRegressionModel"/> class.
        /// </summary>
        SimpleRegressionModel(SimpleRegressionKind kind)
            : base(ModelInput.Create(), ModelStatus.Empty)
        {
            this.kind = kind;
        }
        /// <summary>
        /// Initializes an instance of the <see cref="SimpleRegressionModel"/> class.
        /// </summary>
        public SimpleRegressionModel(IDataFrame dataFrame, string dependentVariable,
            string independentVariable)
            : this(dataFrame, dependentVariable, independentVariable, SimpleRegressionKind.Linear)
        {
        }
        /// <summary>
        /// Initializes an instance of the <see cref="SimpleRegressionModel"/> class.
        /// </summary>
        public SimpleRegressionModel(IDataFrame dataFrame, string dependentVariable,
            string independentVariable, SimpleRegressionKind kind)
            : this(kind)
        {
            this.Data.Features.Populate(dataFrame, independentVariable);
            this.Data.Targets.Populate(dataFrame, dependentVariable);
        }
        /// <summary>
        /// Initializes an instance of the <see cref="SimpleRegressionModel"/> class.
        /// </summary>
        public SimpleRegressionModel(IDataFrame dataFrame, string dependentVariable,
            string independentVariable, string weightVariable = null,
            SimpleRegressionKind kind = SimpleRegressionKind.Linear, bool noIntercept = false)
            : this(kind)
        {
            this.noIntercept = noIntercept;
            // Intercept handling is left to the noIntercept flag, so no separate intercept column
            // is added here. Missing rows are created rather than rejected.
            Data.Features.Populate(dataFrame, noIntercept, independentVariable,
                includeIntercept: false, createMissing: true);
            Data.Targets.Populate(dataFrame, dependentVariable);
            Data.Weights.Populate(dataFrame, weightVariable);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="SimpleRegressionModel"/> class.
        /// </summary>
        public SimpleRegressionModel(Vector<double> dependentVariable, Vector<double> independentVariable)
            : this(dependentVariable, independentVariable, SimpleRegressionKind.Linear)
        {
        }
        /// <summary>
        /// Initializes an instance of the <see cref="SimpleRegressionModel"/> class.
        /// </summary>
        public SimpleRegressionModel(Vector<double> dependentVariable, Vector<double> independentVariable,
            SimpleRegressionKind kind)
            : this(kind)
        {
            Data.Features.Populate(independentVariable, null);
            Data.Targets.Populate(dependentVariable, null);
        }
        /// <summary>
        /// Initializes an instance of the <see cref="SimpleRegressionModel"/> class.
        /// </summary>
        public SimpleRegressionModel(Vector<double> dependentVariable, Vector<double> independentVariable,
            Vector<double> weightVariable = null, SimpleRegressionKind kind = SimpleRegressionKind.Linear,
            bool noIntercept = false)
            : this(kind)
        {
            this.noIntercept = noIntercept;
            // The predictor is wrapped in a single-column array. noIntercept decides whether an
            // intercept column is added.
            Data.Features.Populate(new Vector<double>[] { independentVariable }, noIntercept);
            Data.Targets.Populate(dependentVariable, null);
            Data.Weights.Populate(weightVariable, null);
        }
        #endregion

        #region Overridden methods
        /// <summary>
        /// Gets a value indicating whether the model supports weights.
        /// </summary>
        public override bool SupportsWeights
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets a value indicating whether no intercept term is included in the model.
        /// </summary>
        public bool NoIntercept
        {
            get
            {
                return noIntercept;
            }
            set
            {
                noIntercept = value;
            }
        }

        /// <summary>
        /// Gets or sets the kind of regression.
        /// </summary>
        public SimpleRegressionKind Kind
        {
            get
            {
                return kind;
            }
            set
            {
                // Only the five listed kinds are accepted; any other enum value is rejected here
                // before it can reach a prediction.
                if (value != SimpleRegressionKind.Linear &&
                    value != SimpleRegressionKind.Logarithmic &&
                    value != SimpleRegressionKind.Power &&
                    value != SimpleRegressionKind.Inverse &&
                    value != SimpleRegressionKind.Exponential)
                    throw new ArgumentOutOfRangeException("value");
                kind = value;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Gets the linear curve that corresponds to the regession line.
        /// </summary>
        /// <returns>A <see cref="Polynomial"/> instance.</returns>
        public Polynomial GetRegressionLine()
        {
            // Without an intercept the polynomial is given a zero constant term, so the line
            // passes through the origin with slope ParameterValues[0].
            if (NoIntercept) return new Polynomial(new double[] { 0, ParameterValues[0] }, false, false);
            else return new Polynomial(ParameterValues.ToArray(), false, false);
        }

        /// <summary>
        /// Gets a model-specific curve that corresponds to the regession curve.
        /// </summary>
        /// <returns>A <see cref="Curve"/> instance.</returns>
        public Curve GetRegressionCurve()
        {
            // a and b are the intercept and coefficient that Predict uses, taken from the fitted
            // kernel. Each curve is built from three delegates: value, derivative and integral.
            CheckModelUpdated();
            var a = RegressionKernel.Intercept;
            var b = RegressionKernel.Coefficient;
            switch (kind)
            {
                case SimpleRegressionKind.Linear:
                    return GetRegressionLine();
                case SimpleRegressionKind.Exponential:
                    return new GeneralCurve(
                        x => a * System.Math.Exp(b * x),
                        x => a * b * System.Math.Exp(b * x),
                        x => a * System.Math.Exp(b * x) / b);
                case SimpleRegressionKind.Logarithmic:
                    return new GeneralCurve(
                        x => b * System.Math.Log(x) + a,
                        x => b / x,
                        x => b * x * System.Math.Log(x) + (a - b) * x);
                case SimpleRegressionKind.Inverse:
                    return new GeneralCurve(
                        x => b / x + a,
                        x => -b / (x * x),
                        x => b * System.Math.Log(x) + a * x);
                case SimpleRegressionKind.Power:
                    return new GeneralCurve(
                        x => a * System.Math.Pow(x, b),
                        x => a * b * System.Math.Pow(x, b - 1),
                        x => a * System.Math.Pow(x, b + 1) / (b + 1));
                default:
                    throw new InvalidOperationException();
            }
        }
        #endregion

        #region Operations
        /// <summary>
        /// Hides the base property so that callers get the kernel as its concrete type and can use
        /// the scalar Predict.
        /// </summary>
        new SimpleRegressionKernel RegressionKernel{get{return (SimpleRegressionKernel)base.RegressionKernel;}}
        #endregion

        #region Predict overrides
        /// <exclude/>
        protected override double PredictCore(Vector<double> features, bool modelFeaturesOnly,
            bool includesIntercept)
        {
            // Delegates to the kernel, which reads the predictor from column 1 when an intercept
            // column is present and from column 0 otherwise.
            return base.RegressionKernel.PredictCore(features, includesIntercept);
        }

        /// <exclude/>
        protected override Vector<double> PredictCore(Matrix<double> features, bool modelFeaturesOnly,
            bool includesIntercept)
        {
            return base.RegressionKernel.PredictCore(features, includesIntercept);
        }

        /// <summary>
        /// Calculates the model value for a given independent variable value.
        /// </summary>
        public double Predict(double value)
        {
            // Throws if the model has not been computed, so the kernel's parameters are never used
            // stale or empty.
            CheckModelUpdated();
            return RegressionKernel.Predict(value);
        }
        #endregion

        #region ANOVA quantities

        /// <summary>
        /// Gets the R-squared statistic of the model.
        /// </summary>
        public double RSquared
        {
            get
            {
                CheckModelUpdated();
                // R² is the model sum of squares divided by the total sum of squares.
                return AnovaTable.CompleteModelRow.SumOfSquares / AnovaTable.TotalRow.SumOfSquares;
            }
        }
        /// <summary>
        /// Gets the adjusted R-squared statistic of the model.
        /// </summary>
        public virtual double AdjustedRSquared
        {
            get
            {
                var r2 = RSquared;
                var n = NumberOfObservations;
                // p counts predictors only. The intercept is excluded from the count when it is
                // fitted.
                var p = Parameters.Length - (noIntercept ? 0 : 1);
                // Adjusted R² is 1 - (1 - R²)(n - 1)/(n - p - 1). For example, R² = 0.8, n = 12
                // and p = 1 give 1 - 0.2·11/10 = 0.78.
                return 1 - (1 - r2) * (n - 1) / (n - p - 1);
            }
        }
        /// <summary>
        /// Gets the F-statistic of the model.
        /// </summary>
        public double FStatistic
        {
            get
            {
                CheckModelUpdated();
                return AnovaTable.CompleteModelRow.FStatistic;
            }
        }
        /// <summary>
        /// Gets the P-value corresponding to the overal significance of the model.
        /// </summary>
        public double PValue
        {
            get
            {
                CheckModelUpdated();
                return AnovaTable.CompleteModelRow.PValue;
            }
        }
        #endregion

        #region Statistical testing methods
        /// <summary>
        /// Gets the Durbin-Watson statistic for the model.
        /// </summary>
        public double GetDurbinWatsonStatistic()
        {
            // The Durbin-Watson statistic is computed from the residuals in their stored order, so
            // it is meaningful only when that order is the time or sequence order.
            return Extreme.Statistics.TimeSeriesAnalysis.TimeSeriesFunctions.DurbinWatsonStatistic(this.Residuals);
        }
        #endregion

        #region Confidence and prediction intervals
        /// <summary>
        /// Gets the interval of values for which the predicted value falls between at the
        /// given confidence level.
        /// </summary>
        /// <param name="x">The independent variable value.</param>
        /// <param name="confidenceLevel">The target confidence level, a value
        /// between zero and one; typically 0.95.</param>
        /// <returns>A <see cref="Interval"/> instance.</returns>
        public Interval GetPredictionInterval(double x, double confidenceLevel)
        {
            var variance = CovarianceMatrix;
            double standardError;
            if (noIntercept)
            {
                standardError = variance[0, 0] * x * x;
            }
            else
            {
                // Variance of the fitted mean at x with an intercept is Var(b0) + 2x·Cov(b0,b1) +
                // x²·Var(b1). Without an intercept only the single slope variance, scaled by x²,
                // remains.
                standardError = variance[0, 0] + 2 * x * variance[0, 1] + x * x * variance[1, 1];
            }
            // A prediction interval adds the residual variance to the variance of the fitted mean.
            // For example, StandardError 2 and a mean variance of 0.25 give sqrt(4 + 0.25) ≈ 2.06.
            standardError = System.Math.Sqrt(this.StandardError * this.StandardError + standardError);
            var predict = Predict(x);
            var distribution = new StudentTDistribution(DegreesOfFreedom);
            // The two-sided quantile sits at (1 + level)/2. A level of 0.95 uses the t quantile at
            // 0.975. The product is the half-width, not the t statistic the variable name
            // suggests.
            var tStat = standardError * distribution.InverseDistributionFunction(0.5 * (1 + confidenceLevel));
            switch (kind)
            {
                case SimpleRegressionKind.Linear:
                case SimpleRegressionKind.Logarithmic:
                case SimpleRegressionKind.Inverse:
                    // Linear, Logarithmic and Inverse are additive in the predictor, so the band
                    // is symmetric around the prediction.
                    return new Interval(predict - tStat, predict + tStat);
                case SimpleRegressionKind.Exponential:
                case SimpleRegressionKind.Power:
                    // For Power and Exponential the half-width is turned into a factor by exp. The
                    // interval is then predict/e^t to predict·e^t. It is not symmetric: a
                    // half-width of 0.1 gives a factor of about 1.105.
                    tStat = System.Math.Exp(tStat);
                    return new Interval(predict / tStat, predict * tStat);
            }
            // This is reached only when kind is not one of the five listed kinds.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Gets the interval of values for which the predicted value falls between at the
        /// 95% confidence level.
        /// </summary>
        /// <param name="x">The independent variable value.</param>
        /// <returns>A <see cref="Interval"/> instance.</returns>
        public Interval GetPredictionInterval(double x)
        {
            return GetPredictionInterval(x, 0.95);
        }

        /// <summary>
        /// Gets the interval of values for which the mean response falls between at the
        /// given confidence level.
        /// </summary>
        /// <param name="x">The independent variable value.</param>
        /// <param name="confidenceLevel">The target confidence level, a value
        /// between zero and one; typically 0.95.</param>
        /// <returns>A <see cref="Interval"/> instance.</returns>
        public Interval GetConfidenceInterval(double x, double confidenceLevel)
        {
            var variance = CovarianceMatrix;
            double standardError;
            if (noIntercept)
            {
                standardError = variance[0, 0] * x * x;
            }
            else
            {
                standardError = variance[0, 0] + 2 * x * variance[0, 1] + x * x * variance[1, 1];
            }
            standardError = System.Math.Sqrt(standardError);
            var predict = Predict(x);
            var distribution = new StudentTDistribution(DegreesOfFreedom);
            var tStat = standardError * distribution.InverseDistributionFunction(0.5 * (1 + confidenceLevel));
            switch (kind)
            {
                case SimpleRegressionKind.Linear:
                case SimpleRegressionKind.Logarithmic:
                case SimpleRegressionKind.Inverse:
                    return new Interval(predict - tStat, predict + tStat);
                case SimpleRegressionKind.Exponential:
                case SimpleRegressionKind.Power:
                    tStat = System.Math.Exp(tStat);
                    return new Interval(predict / tStat, predict * tStat);
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Gets the interval of values for which the mean response falls between at the
        /// 95% confidence level.
        /// </summary>
        /// <param name="x">The independent variable value.</param>
        /// <returns>A <see cref="Interval"/> instance.</returns>
        public Interval GetConfidenceInterval(double x)
        {
            return GetConfidenceInterval(x, 0.95);
        }

        /// <summary>
        /// Gets the difference between the difference of the regression value and the
        /// mean response at which the mean response falls below the given confidence level
        /// of the (true) linear regression function.
        /// </summary>
        /// <param name="x">The independent variable value.</param>
        /// <param name="confidenceLevel">The target confidence level, a value
        /// between zero and one; typically 0.95.</param>
        /// <returns>The half-width of the confidence band.</returns>
        public double GetWorkingHotellingConfidenceBandwidth(Vector<double> x,
            double confidenceLevel)
        {
            if (!noIntercept)
            {
                // A leading 1 is prepended so that x lines up with the intercept row and column of
                // the covariance matrix. Without an intercept, x must already match its size.
                x = Vector.Join(Vector.CreateConstant(1, 1.0), x);
            }
            var xVarianceProduct = System.Math.Sqrt(x.DotProduct(CovarianceMatrix * x    ));
            // The number of parameters is 2 with an intercept and 1 without.
            var p = noIntercept ? 1 : 2;
            var distribution = new FDistribution(p, NumberOfObservations - p);
            // Working-Hotelling multiplier: W = sqrt(p · F(level; p, n - p)). The band half-width
            // is W times the standard error sqrt(xᵀ·Cov·x).
            var w = System.Math.Sqrt(p * distribution.InverseDistributionFunction(confidenceLevel));
            return w * xVarianceProduct;
        }

        /// <summary>
        /// Gets the difference between the difference of the regression value and the
        /// mean response at which the mean response falls below the 95% confidence level
        /// of the (true) linear regression function.
        /// </summary>
        /// <param name="x">The independent variable value.</param>
        /// <returns>The half-width of the confidence band.</returns>
        public double GetWorkingHotellingConfidenceBandwidth(Vector<double> x)
        {
            return GetWorkingHotellingConfidenceBandwidth(x, 0.95);
        }

        #endregion

        #region Regression kernel
        private class SimpleRegressionKernel : ModelKernel
        {
            public readonly SimpleRegressionKind Kind;

            public SimpleRegressionKernel(ParameterVector parameters, SimpleRegressionKind kind, bool noIntercept)
                : base(parameters, noIntercept)
            {
                this.Kind = kind;
            }

            public double Coefficient => Parameters.Values[NoIntercept ? 0 : 1];

            // Without a fitted intercept the constant factor is fixed. Power and Exponential
            // multiply by it, so 1 leaves the curve unscaled. The additive kinds add it, so they
            // use 0.
            public double Intercept => NoIntercept ? (Kind == SimpleRegressionKind.Power || Kind == SimpleRegressionKind.Exponential ? 1 : 0) : Parameters.Values[0];

            public double Predict(double x)
            {
                double intercept = Intercept, coefficient = Coefficient;
                switch (Kind)
                {
                    case SimpleRegressionKind.Linear:
                        return coefficient * x + intercept;
                    case SimpleRegressionKind.Logarithmic:
                        return coefficient * System.Math.Log(x) + intercept;
                    case SimpleRegressionKind.Power:
                        return intercept * System.Math.Pow(x, coefficient);
                    case SimpleRegressionKind.Exponential:
                        return intercept * System.Math.Exp(coefficient * x);
                    case SimpleRegressionKind.Inverse:
                        return coefficient / x + intercept;
                }
                throw new InvalidOperationException();
            }

            /// <summary>
            /// includesIntercept selects column 1 over column 0 for the predictor value.
            /// </summary>
            public override double PredictCore(Vector<double> features, bool includesIntercept)
            {
                return Predict(features[includesIntercept ? 1 : 0]);
            }

            public override Vector<double> PredictCore(Matrix<double> features, bool includesIntercept)
            {
                // Maps Predict over the predictor column, so each row is transformed according to
                // Kind.
                return features.GetColumn(includesIntercept ? 1 : 0).Map(Predict);
            }
        }
        #endregion
    }
}
