using System;
using System.Threading.Tasks;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a lasso or elastic-net regularized regression model.
    /// </summary>
    public partial class RegularizedRegressionModel : RegressionModel
    {
        #region Private data
        /// <summary>
        /// Settings passed to the fitter: the penalty strength, the ratio, and iteration limits.
        /// </summary>
        private class EFPrivateData
        {
            public double RegularizationParameter;
            public bool RegularizePositive;

            /// <summary>
            /// A ratio of 1 is pure lasso; smaller values mix in the ridge penalty for elastic net.
            /// </summary>
            public double RegularizationRatio = 1.0;
            public int IterationCount = 1000;
            public double ConvergenceTolerance = 1e-12;
        }

        private partial class EFModelFitter : RegressionFitter<FittedSimpleRegressor, EFPrivateData, RegressionDiagnostics<double>>
        {
            RegularizedRegressionModel model;
            Vector<double> standardized;
            double meanAbsoluteDeviation;

            public EFModelFitter(
                bool noIntercept, EFPrivateData privateData)
                : base(noIntercept, privateData)
            {
            }

            double getMean(Vector<double> v)
            {
                // Means are weighted by the observation weights, so weighted and unweighted fits
                // center the data differently.
                return v.WeightedMean(WeightVector);
            }
        }
        #endregion

        private bool noIntercept;
        private bool standardize;

        private EFPrivateData privateData = new EFPrivateData();

        #region Construction

        /// <summary>
        /// Prevents a default instance of the <see cref="RegularizedRegressionModel"/> class from being created.
        /// </summary>
        private RegularizedRegressionModel() : base(ModelInput.CreateEmpty(), ModelStatus.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegularizedRegressionModel"/> class.
        /// </summary>
        /// <param name="dataFrame">Data frame containing independent and dependent variable data.</param>
        /// <param name="dependentVariable">Dependent variable.</param>
        /// <param name="independentVariables">Independent variables.</param>
        public RegularizedRegressionModel(IDataFrame dataFrame,
            string dependentVariable, params string[] independentVariables)
            : this(dataFrame, dependentVariable, independentVariables, false, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegularizedRegressionModel"/> class.
        /// </summary>
        /// <param name="dataFrame">Data frame containing independent and dependent variable data.</param>
        /// <param name="dependentVariable">Dependent variable.</param>
        /// <param name="independentVariables">List of independent variables.</param>
        /// <param name="noIntercept">if set to <c>true</c> the intercept is suppressed.</param>
        /// <param name="weightVariable">Weight variable.</param>
        public RegularizedRegressionModel(IDataFrame dataFrame,
            string dependentVariable, 
            string[] independentVariables, bool noIntercept = false, 
            string weightVariable = null) : this()
        {
            // The noIntercept argument shapes the feature columns here and also sets the
            // noIntercept field used in FitCore.
            this.noIntercept = noIntercept;
            Data.Features.Populate(dataFrame, noIntercept, independentVariables);
            Data.Targets.Populate(dataFrame, dependentVariable);
            Data.Weights.Populate(dataFrame, weightVariable);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegularizedRegressionModel"/> class.
        /// </summary>
        public RegularizedRegressionModel(IDataFrame dataFrame, string formula)
            : this()
        {
            Data.PopulateFromFormula(dataFrame, formula);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegularizedRegressionModel"/> class.
        /// </summary>
        /// <param name="dependentData">Vector of dependent data.</param>
        /// <param name="independentData">Matrix of independent data.</param>
        /// <param name="noIntercept">if set to <c>true</c> the intercept is suppressed.</param>
        /// <param name="weightData">Vector of weights.</param>
        public RegularizedRegressionModel(
            Vector<double> dependentData, Matrix<double> independentData, 
            bool noIntercept = false, Vector<double> weightData = null)
            : this()
        { 
            this.noIntercept = noIntercept;
            Data.Features.Populate(independentData, noIntercept, (string)null);
            Data.Targets.Populate(dependentData, null);
            Data.Weights.Populate(weightData, null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegularizedRegressionModel"/> class.
        /// </summary>
        /// <param name="dependentVariable">The dependent variable.</param>
        /// <param name="independentVariables">The independent variables.</param>
        public RegularizedRegressionModel(
            Vector<double> dependentVariable, params Vector<double>[] independentVariables)
            :this()
        {
            Data.Targets.Populate(dependentVariable, null);
            Data.Features.Populate(independentVariables, false);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the intercept is fitted.
        /// </summary>
        /// <value><c>true</c> if the intercept is fitted; otherwise, <c>false</c>.</value>
        public bool NoIntercept
        {
            get
            {
                return noIntercept;
            }
            set
            {
                // The field used by FitCore is updated before the feature columns are changed to
                // match.
                noIntercept = value;

                // The model features may actually be complete
                // at the time this method is called.
                if (Data.Features != null)
                {
                    if (value == true)
                    {
                        // Changes the feature columns to match the flag, so features that are
                        // already populated stay consistent with the setting.
                        Data.Features.RemoveIntercept();
                    }
                    else
                    {
                        Data.Features.AddIntercept();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the regularization parameter.
        /// </summary>
        public double RegularizationParameter
        {
            get
            {
                return privateData.RegularizationParameter;
            }
            set
            {
                // Negative penalties are rejected; zero is allowed.
                Arguments.CheckLowerBound(value, 0, "value");

                if (value != privateData.RegularizationParameter)
                {
                    // Any change to the penalty discards the current fit, so results always match
                    // the current setting.
                    ResetFit();
                }
                privateData.RegularizationParameter = value;
            }
        }

        /// <summary>
        /// Gets or sets the regularization ratio.
        /// </summary>
        /// <value>The regularization ratio.</value>
        public double RegularizationRatio
        {
            get
            {
                return privateData.RegularizationRatio;
            }
            set
            {
                // The ratio is a mixing weight and must lie in [0, 1].
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (value != privateData.RegularizationRatio)
                {
                    ResetFit();
                }
                privateData.RegularizationRatio = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether only positive coefficients are allowed.
        /// </summary>
        /// <value><c>true</c> if positive regularization is imposed; otherwise, <c>false</c>.</value>
        public bool RegularizePositive
        {
            get
            {
                return privateData.RegularizePositive;
            }
            set
            {
                if (value != privateData.RegularizePositive)
                {
                    ResetFit();
                }
                privateData.RegularizePositive = value;
            }
        }
        #endregion

        /// <summary>
        /// Performs the core fitting.
        /// </summary>
        protected override void FitCore(ModelInput input, ParallelOptions parallelOptions)
        {
            var fitter = new EFModelFitter(noIntercept, privateData);
            fitter.Fit(input);

            Regressor = fitter.Regressor;
            Diagnostics = fitter.Diagnostics;
            ModelAdapter = new ModelAdapter<FittedSimpleRegressor>(fitter.InputSchema, fitter.Regressor);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the predictors are standardized.
        /// </summary>
        /// <value><c>true</c> if the predictors are standardized; otherwise, <c>false</c>.</value>
        /// <remarks>
        /// A standardized predictor is one that is divided by its standard deviation.
        /// After scaling in this fashion, all values have unit standard deviation.
        /// </remarks>
        public bool Standardize
        {
            get
            {
                return standardize;
            }
            set
            {
                standardize = value;
            }
        }

        /// <summary>
        /// Computes the Durbin-Watson statistic of the model.
        /// </summary>
        public double GetDurbinWatsonStatistic()
        {
            var residuals = Residuals;
            double ssd = 0;

            for (int i = 1; i < residuals.Length; i++)
            {
                double d = residuals.GetValue(i) - residuals.GetValue(i - 1);
                ssd += d * d;
            }

            // Sum of squared successive residual differences divided by the residual sum of
            // squares; values near 2 suggest no first-order autocorrelation. A single residual
            // gives 0, and all-zero residuals give NaN.
            return ssd / residuals.NormSquared();
        }

        /// <summary>
        /// Gets the coefficient of variation of the model.
        /// </summary>
        public double CoefficientOfVariation
        {
            get
            {
                // Divides by the unweighted mean of the dependent variable; a mean near zero makes
                // the value very large or infinite.
                return StandardError / Stats.Mean(DependentVariable);
            }
        }

        /// <summary>
        /// Obtains a test for normality of the residuals of this fitted model.
        /// </summary>
        /// <returns></returns>
        public OneSampleTest GetNormalityOfResidualsTest()
        {
            return GetNormalityOfResidualsTest(TestOfNormality.AndersonDarling);
        }

        /// <summary>
        /// Obtains a test for normality of the residuals of this fitted model.
        /// </summary>
        /// <param name="test">Indicates the kind of normality test to perform.</param>
        /// <returns></returns>
        public OneSampleTest GetNormalityOfResidualsTest(TestOfNormality test)
        {
            VerifyFit();

            switch (test)
            {
                case TestOfNormality.AndersonDarling:
                    // The residuals are tested against a normal distribution with mean 0 and the
                    // model's standard error.
                    return new AndersonDarlingTest(Residuals, 0, StandardError);

                case TestOfNormality.ShapiroWilk:
                    // The Shapiro-Wilk test is limited here to between 3 and 5000 residuals.
                    if (Residuals.Length < 3 || Residuals.Length > 5000)
                    {
                        throw new InvalidOperationException();
                    }
                    return new ShapiroWilkTest(Residuals);

                default:
                    throw new ArgumentOutOfRangeException("test");
            }
        }

        #region Regularization paths

        /// <summary>
        /// Compute the regularization parameters for the regularization path.
        /// </summary>
        /// <param name="length">The desired length of the regularization path.</param>
        /// <param name="range">The desired fraction of the range of the parameter value to cover.</param>
        /// <returns></returns>
        /// <remarks>
        /// The regularization parameters run from a set that completely removes
        /// all predictors to one where every predictor is left to be. The in-between
        /// values also include cases where only a subset of predictors is
        /// removed from the model.
        /// </remarks>
        public Vector<double> GetRegularizationPathParameters(int length, double range)
        {
            var x = IndependentVariables;
            var y = DependentVariable;
            // beta1 is computed from the largest absolute element of X'y, divided by the number of rows
            // times the ratio; a ratio of 0 makes it infinite.
            var beta1 = (x.Transpose() * y).AbsoluteMax() / (x.RowCount * privateData.RegularizationRatio);
            // Runs from beta1 down to beta1 * range on a log scale; for example, 100 values with
            // range 1e-3 span three decades, about 14.4 values per factor of ten.
            return Vector.CreateLogarithmicRange<double>(length, 10, Math.Log10(beta1),
                Math.Log10(beta1 * range), true, ArrayMutability.Immutable);
        }

        /// <summary>
        /// Compute the regularization parameters for the regularization path.
        /// </summary>
        /// <param name="length">The desired length of the regularization path.</param>
        /// <returns></returns>
        /// <remarks>
        /// The regularization parameters run from a set that completely removes
        /// all predictors to one where every predictor is left to be. The in-between
        /// values also include cases where only a subset of predictors is
        /// removed from the model.
        /// </remarks>
        public Vector<double> GetRegularizationPathParameters(int length)
        {
            return GetRegularizationPathParameters(length, 1e-3);
        }

        /// <summary>
        /// Compute the regularization parameters for the regularization path.
        /// </summary>
        /// <returns>A sequence of 100 regularization parameters.</returns>
        /// <remarks>
        /// The regularization parameters run from a set that completely removes
        /// all predictors to one where every predictor is left to be. The in-between
        /// values also include cases where only a subset of predictors is
        /// removed from the model.
        /// </remarks>
        public Vector<double> GetRegularizationPathParameters()
        {
            return GetRegularizationPathParameters(100, 1e-3);
        }

        /// <summary>
        /// Computes the regularization path.
        /// </summary>
        /// <param name="regularizationParameters">The regularization parameters.</param>
        /// <returns></returns>
        public Matrix<double> GetRegularizationPath(Vector<double> regularizationParameters)
        {
            var ps = regularizationParameters;

            // One row per penalty value and one column per fitted parameter; the current fit must
            // exist to size the columns.
            var result = Matrix.Create<double>(ps.Length, ParameterValues.Length);
            result.RowIndex = Index.Create(ps);
            // To make writing the loop below simpler
            result.ColumnIndex = ParameterValues.Index;
            int psIndex = 0;
            foreach (double regularizationParameter in ps)
            {
                // Setting the penalty resets the fit, so each pass refits and leaves the model
                // fitted with the last value in the list.
                RegularizationParameter = regularizationParameter;
                Fit();
                // Copies each fit's coefficients into its row, in the same order as the penalty
                // values.
                ParameterValues.CopyTo(result.GetRow(psIndex++));
            }

            return result;
        }
        #endregion

    }
}
