using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;
using Extreme.Statistics.TimeSeriesAnalysis;
using Parameter = Extreme.DataAnalysis.Models.RegressionModel.LinearParameterFunction;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a linear regression model.
    /// </summary>
    public partial class LinearRegressionModel : RegressionModel, ILinearModel
    {
        #region Nested Types

        class LinearDiagnostics : RegressionModel.FitCalculations<double>
        {
            public Vector<double> VarianceInflationFactors;
            public Vector<double> leverage;
            public double coefficientOfVariation;
        }

        class NoOptions
        {
        }

        class OrdinaryRegressor : ModelFitter<Parameter, NoOptions, LinearDiagnostics>
        {
            public OrdinaryRegressor(bool noIntercept)
                : base(noIntercept, null)
            {
            }
        }

        // OLS with ridge regression
        struct Ridge
        {
            public double parameter;
        }

        class RidgeRegressor : ModelFitter<Parameter, Ridge, LinearDiagnostics>
        {
            public RidgeRegressor(
                bool noIntercept,
                double ridgeParameter)
                : base(noIntercept, new Ridge { parameter = ridgeParameter })
            {
            }
        }

        class StepwiseRegressor : ModelFitter<Parameter, StepwiseOptions, LinearDiagnostics>
        {
            private enum VariableState
            {
                Fixed,
                Included,
                NotInModel
            }

            private int iterationLimit;

            public StepwiseRegressor(
                bool noIntercept,
                StepwiseOptions options)
                : base(noIntercept, options)
            {
            }

            protected override IList<int> SelectColumns()
            {
                int p = Features.ColumnCount;
                var statisticsMatrix = Matrix.Create<double>(p + 1, p + 1);
                ComputeUpdateStatistics(Vector.Create<double>(p), Vector.Create<double>(p), statisticsMatrix, out _, out _);
                // Each step enters or removes one variable; this bounds a selection that cycles.
                iterationLimit = 10 * (p + 1);
                var columns = ForwardStepwise(ref statisticsMatrix, Options.Method);
                columns.Sort();
                return columns;
            }

            private void ComputeCopyUpdateStatistics(
                ref DenseMatrix<double> previousStatisticsMatrix,
                int k,
                ref DenseMatrix<double> statisticsMatrix)
            {
                // Sweep (pivot) on element k of the augmented correlation matrix: entering or
                // removing variable k is the same operation, since sweeping twice on the same k
                // restores the matrix. The pivot must be non-zero, or d becomes infinite.
                var d = 1.0 / previousStatisticsMatrix[k, k];

                for (int i = 0; i < previousStatisticsMatrix.RowCount; i++)
                {
                    for (int j = 0; j < previousStatisticsMatrix.ColumnCount; j++)
                    {
                        if ((i != k) && (j != k))
                        {
                            // Entries outside row and column k use the old row k and column k, so
                            // the result is written to a separate matrix rather than updated in
                            // place.
                            statisticsMatrix[i, j] =
                                previousStatisticsMatrix[i, j] - d * previousStatisticsMatrix[i, k] * previousStatisticsMatrix[k, j];
                        }
                        else
                        {
                            if ((i == k) && (j != k))
                            {
                                statisticsMatrix[k, j] = d * previousStatisticsMatrix[k, j];
                            }
                            else if ((i != k) && (j == k))
                            {
                                // The sign flip on column k is what makes a second sweep on k undo
                                // the first.
                                statisticsMatrix[i, k] = -d * previousStatisticsMatrix[i, k];
                            }
                            else
                            {
                                statisticsMatrix[k, k] = d;
                            }
                        }
                    }
                }

                // Update
                var temp = previousStatisticsMatrix;
                // The two buffers are swapped through the ref parameters, so the caller's
                // statisticsMatrix always holds the latest sweep and newStatistics becomes scratch
                // space for the next one.
                previousStatisticsMatrix = statisticsMatrix;
                statisticsMatrix = temp;
            }

            /// <summary>
            /// Fills the upper triangle with weighted sums of squares and cross-products for the
            /// features and the target, then rescales the whole matrix into a full symmetric
            /// correlation matrix whose last row and column belong to the target. Weights default
            /// to 1 when none are given.
            /// </summary>
            private void ComputeUpdateStatistics(
                DenseVector<double> means,
                DenseVector<double> stdDevs,
                DenseMatrix<double> statisticsMatrix,
                out double yMean,
                out double yStdDev)
            {
                var features = Features;
                var outputData = Targets;
                var weights = Weights;
                if (weights == null)
                {
                    weights = Vector.CreateConstant(outputData.Length, 1.0);
                }
                int m = features.RowCount;
                int n = features.ColumnCount;
                int i, j, k;

                // Compute means
                for (k = 0; k < n; k++)
                {
                    // The first row seeds the running means, so the centered loop starts at row 1.
                    // An empty feature matrix fails here.
                    means[k] = features[0, k];
                }

                yMean = outputData[0];
                var weightTotal = weights[0];
                if (CenterData)
                {
                    for (i = 1; i < features.RowCount; i++)
                    {
                        // Update total accumulated weight
                        var w1 = weights[i];
                        weightTotal += w1;

                        // Welford-style weighted update: the deviation from the old mean is scaled
                        // by w(1 - w/W). For example, with unit weights and W = 2 the factor is
                        // 0.5, which adds (x1 - x0)²/2 to the sum of squares.
                        var d = w1 * (1.0 - w1 / weightTotal);
                        var targetValue = outputData[i];
                        var diff = targetValue - yMean;

                        // Update statistics matrix
                        for (j = 0; j < n; j++)
                        {
                            var dF = features[i, j] - means[j];

                            for (k = j; k < n; k++)
                            {
                                // Row i's deviation from the old mean is used before means[j] is
                                // advanced on the next line; reversing the order would give a
                                // wrong cross-product.
                                statisticsMatrix[j, k] += dF * (features[i, k] - means[k]) * d;
                            }
                            statisticsMatrix[j, n] += dF * diff * d;
                            means[j] += dF * w1 / weightTotal;
                        }

                        statisticsMatrix[n, n] += diff * diff * d;
                        yMean += diff * w1 / weightTotal;
                    }
                }
                else
                {
                    // Without centering the sums are raw, uncentered moments and start from row 0.
                    // weightTotal is also seeded with weights[0], so the first weight is counted
                    // twice; weightTotal is not read in this branch.
                    for (i = 0; i < features.RowCount; i++)
                    {
                        // Update total accumulated weight
                        var w1 = weights[i];
                        weightTotal += w1;

                        // Update matrix
                        var targetValue = outputData[i];
                        for (j = 0; j < n; j++)
                        {
                            var featureValue = features[i, j];
                            for (k = j; k < n; k++)
                            {
                                statisticsMatrix[j, k] += featureValue * features[i, k] * w1;
                            }
                            statisticsMatrix[j, n] += featureValue * targetValue * w1;
                        }

                        statisticsMatrix[n, n] += targetValue * targetValue * w1;
                    }
                }

                // Compute parameter standard deviations
                for (k = 0; k < n; k++)
                {
                    // Divides by m - 1 using the row count, not the accumulated weight. With one
                    // row this divides by zero.
                    stdDevs[k] = Math.Sqrt(statisticsMatrix[k, k] / (m - 1));
                }
                yStdDev = Math.Sqrt(statisticsMatrix[n, n] / (m - 1));

                // Complete the upper triangular matrix by converting covariances to correlation 
                // coefficients
                for (k = 0; k < n; k++)
                {
                    // The (m - 1) factors cancel between the two standard deviations, so each
                    // entry becomes cov / (sd_j * sd_k), which is a correlation.
                    var tempD = (m - 1) * stdDevs[k];

                    for (j = k; j < n; j++)
                    {
                        // Only the upper triangle was accumulated; this assignment mirrors it into
                        // the lower triangle.
                        statisticsMatrix[j, k] = statisticsMatrix[k, j] =
                            statisticsMatrix[k, j] / (tempD * stdDevs[j]);
                    }

                    statisticsMatrix[n, k] = statisticsMatrix[k, n] =
                        statisticsMatrix[k, n] / (tempD * yStdDev);
                }

                // Correlation matrix diagonal
                statisticsMatrix[n, n] = 1;
            }

            /// <summary>
            /// Runs forward or backward stepwise selection over the swept correlation matrix and
            /// returns the indices of the chosen columns in the order they were added.
            /// </summary>
            private List<int> ForwardStepwise(
                ref DenseMatrix<double> statisticsMatrix,
                StepwiseRegressionMethod method)
            {
                int n = this.Features.ColumnCount;
                int m = this.Features.RowCount;
                int p = this.Features.ColumnCount;

                var newStatistics = Matrix.Create<double>(statisticsMatrix.RowCount, statisticsMatrix.ColumnCount);
                var pStatistics = Enumerable.Range(0, p)
                    .Select(_ => VariableState.NotInModel)
                    .ToArray();

                var enterStatistics = new double[p];
                var removeStatistics = new double[p];

                // Leave these many degrees of freedom for error:
                int errorDegreesOfFreedom = NoIntercept ? 0 : 1;
                var includedVariables = new List<int>();

                if (method == StepwiseRegressionMethod.BackwardElimination ||
                    method == StepwiseRegressionMethod.BackwardStepwise)
                {
                    // Initialize all variables as included

                    for (int i = 0; i < p; ++i)
                    {
                        // Backward methods start by sweeping in every column, so the model begins
                        // full and the loop can only remove variables.
                        ComputeCopyUpdateStatistics(ref statisticsMatrix, i, ref newStatistics);
                        pStatistics[i] = VariableState.Included;
                        includedVariables.Add(i);
                    }

                    errorDegreesOfFreedom += p;
                }

                double threshold = Options.GetActionThreshold();
                double tolerance = Options.GetToleranceThreshold();
                bool usePValue = Options.Criterion == StepwiseCriterion.PValue;

                if (Options.FixedVariables != null)
                {
                    // Fixed variables are matched by name against the column labels. A Vector that
                    // has no name, or features without string column labels, cannot be matched.
                    var columnLabels = this.Features.ColumnIndex as Index<string>;
                    foreach (var variable in Options.FixedVariables)
                    {
                        var i = columnLabels.Lookup(variable.Name);
                        if (i < 0)
                        {
                            throw new System.Collections.Generic.KeyNotFoundException();
                        }

                        // Fixed columns are neither Included nor NotInModel, so the loop below
                        // never tests them for entry or removal.
                        pStatistics[i] = VariableState.Fixed;

                        if (method != StepwiseRegressionMethod.BackwardElimination &&
                            method != StepwiseRegressionMethod.BackwardStepwise)
                        {
                            // Add variable
                            includedVariables.Add(i);
                            // For backward methods the fixed column has already been swept in by
                            // the loop above; sweeping it again would remove it.
                            ComputeCopyUpdateStatistics(ref statisticsMatrix, i, ref newStatistics);
                            errorDegreesOfFreedom++;
                        }
                    }
                }

                for (int step = 0; step < this.iterationLimit; ++step)
                {
                    // Choose the variable to enter or leave

                    double rSquared = statisticsMatrix[n, n];
                    double leaveValue = tolerance;
                    int toLeave = -1;
                    double enterValue = threshold;
                    int toEnter = -1;
                    var errorRange = (m - errorDegreesOfFreedom - 1);
                    var statRange = (m - errorDegreesOfFreedom);

                    for (int i = 0; i < p; ++i)
                    {
                        // For a column in the model, q is the loss in explained variance if it is
                        // removed; for a column outside it, q is the gain if it is added. Both
                        // follow from the sweep's sign convention.
                        var q = statisticsMatrix[n, i] * statisticsMatrix[i, n] / statisticsMatrix[i, i];
                        var state = pStatistics[i];
                        // Variable can leave
                        if (state == VariableState.Included)
                        {
                            if (method != StepwiseRegressionMethod.ForwardSelection)
                            {
                                // Removal uses the residual share rSquared as the denominator,
                                // since the column's contribution is already inside the fit.
                                var f = statRange * Math.Abs(q) / rSquared;
                                if (usePValue)
                                {
                                    f = new FDistribution(1, statRange).RightTailProbability(f);
                                }
                                removeStatistics[i] = f;

                                // With p-values the test asks for f above the threshold, because a
                                // large p means weak; with raw F it asks for f below it. XOR flips
                                // the direction of the comparison. Because leaveValue is updated
                                // here, the most extreme candidate wins.
                                if (usePValue ^ f < leaveValue)
                                {
                                    leaveValue = f;
                                    toLeave = i;
                                }
                            }
                        }
                        // Variable can enter
                        else if (state == VariableState.NotInModel)
                        {
                            if (method != StepwiseRegressionMethod.BackwardElimination)
                            {
                                // Partial F to enter: the gain q compared against what would still
                                // be unexplained after the column is added.
                                var f = errorRange * q / (rSquared - q);
                                if (usePValue)
                                {
                                    f = new FDistribution(1, errorRange).RightTailProbability(f);
                                }
                                enterStatistics[i] = f;

                                if (usePValue ^ f > enterValue)
                                {
                                    enterValue = f;
                                    toEnter = i;
                                }
                            }
                        }
                    }

                    // Removal takes priority: a step only adds a variable when no included
                    // variable qualifies for removal.
                    if (toLeave >= 0)
                    {
                        // Remove variable
                        pStatistics[toLeave] = VariableState.NotInModel;
                        ComputeCopyUpdateStatistics(ref statisticsMatrix, toLeave, ref newStatistics);
                        errorDegreesOfFreedom--;
                        includedVariables.Remove(toLeave);
                    }
                    else if (toEnter >= 0)
                    {
                        // Add variable
                        pStatistics[toEnter] = VariableState.Included;
                        ComputeCopyUpdateStatistics(ref statisticsMatrix, toEnter, ref newStatistics);
                        errorDegreesOfFreedom++;
                        includedVariables.Add(toEnter);
                    }
                    else
                    {
                        // The loop stops when no variable qualifies to enter or leave.
                        break;
                    }
                }

                return includedVariables;
            }
        }
        #endregion Nested Types

        /// <summary>
        /// Builds a deployed model straight from known estimates. Inference uses a Student t
        /// distribution with the given degrees of freedom.
        /// </summary>
        public LinearRegressionModel(ModelInput specification, Vector<double> parameters, SymmetricMatrix<double> covarianceMatrix, int degreesOfFreedom, double standardError)
            : base(specification, ModelStatus.Deployed)
        {
            this.Regressor = new Parameter(
                new ParameterVector(
                    parameters,
                    covarianceMatrix,
                    new StudentTDistribution(degreesOfFreedom)),
                NoIntercept);
        }

        private LinearRegressionModel() : base(ModelInput.CreateEmpty(), ModelStatus.Empty) { }

        #region Constructors

        /// <summary>
        /// Initializes a new instance using a formula.
        /// </summary>
        /// <param name="dataFrame">
        /// The <see cref="DataFrame"/> from which the data are extracted.
        /// </param>
        /// <param name="formula">
        /// A <see cref="string"/> containing a formula of the form
        /// <c>y ~ x1 + x2</c>.
        /// </param>
        /// <param name="weightVariable">
        /// A <see cref="string"/>, or <c>null</c>.
        /// </param>
        public LinearRegressionModel(IDataFrame dataFrame, string formula, string weightVariable = null)
            : this()
        {
            this.Data.PopulateFromFormula(dataFrame, formula);
            this.Data.Weights.Populate(dataFrame, weightVariable);
        }

        /// <summary>
        /// Initializes a new instance using the specified variables.
        /// </summary>
        /// <param name="dataFrame">
        /// The <see cref="DataFrame"/> from which the data are extracted.
        /// </param>
        /// <param name="dependentVariable">
        /// A <see cref="string"/>.
        /// The dependent variable.
        /// </param>
        /// <param name="independentVariables">
        /// Parameter array containing <see cref="string"/>s.
        /// The independent variables.
        /// </param>
        public LinearRegressionModel(
            IDataFrame dataFrame,
            string dependentVariable,
            params string[] independentVariables)
            : this(
            dataFrame,
            dependentVariable,
            independentVariables,
            false,
            null)
        {
        }

        /// <summary>
        /// Initializes a new instance using the specified variables,
        /// and the specificiation of no intercept
        /// term and weights.
        /// </summary>
        /// <param name="dataFrame">
        /// The frame from which data are extracted.
        /// </param>
        /// <param name="dependentVariable">
        /// A <see cref="string"/>.
        /// The dependent variable.
        /// </param>
        /// <param name="independentVariables">
        /// Array of <see cref="string"/>s.
        /// The independent variables.
        /// </param>
        /// <param name="noIntercept">
        /// If <c>true</c>, no intercept term is used.
        /// </param>
        /// <param name="weightVariable">
        /// A <see cref="string"/>.
        /// </param>
        public LinearRegressionModel(
            IDataFrame dataFrame,
            string dependentVariable,
            string[] independentVariables,
            bool noIntercept = false,
            string weightVariable = null)
            : this()
        {
            this.Data.Features.Populate(dataFrame, noIntercept, independentVariables);
            this.Data.Targets.Populate(dataFrame, dependentVariable);
            Data.Weights.Populate(dataFrame, weightVariable);
        }

        /// <summary>
        /// Initializes a new instance using the specified data vectors,
        /// and the specification of no intercept term and weights.
        /// </summary>
        /// <param name="dependentData">
        /// A <see cref="Vector{T}"/> containing the dependent data.
        /// </param>
        /// <param name="independentData">
        /// A <see cref="Matrix{T}"/> containing the independent data.
        /// Each row corresponds to a case, and each column
        /// corresponds to a variable.
        /// </param>
        /// <param name="noIntercept">
        /// <c>true</c> if no intercept term is used, <c>false</c> otherwise.
        /// </param>
        /// <param name="weightData">
        /// A <see cref="Vector{T}"/>, or <c>null</c>, containing the weight data.
        /// </param>
        public LinearRegressionModel(
            Vector<double> dependentData,
            Matrix<double> independentData,
            bool noIntercept = false,
            Vector<double> weightData = null)
            : this()
        {
            this.Data.Features.Populate(independentData, noIntercept);
            this.Data.Targets.Populate(dependentData);
            Data.Weights.Populate(weightData);
        }

        /// <summary>
        /// Initializes a new instance using the specified data vectors.
        /// </summary>
        /// <param name="dependentVariable">
        /// A <see cref="Vector{T}"/> containing the dependent variable.
        /// </param>
        /// <param name="independentVariables">
        /// Parameter array containing <see cref="Vector{T}"/>s.
        /// The independent variables.
        /// </param>
        public LinearRegressionModel(
            Vector<double> dependentVariable,
            params Vector<double>[] independentVariables)
            : this()
        {
            this.Data.Features.Populate(independentVariables, false);
            this.Data.Targets.Populate(dependentVariable);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this model supports weights.
        /// </summary>
        /// <value>
        /// Always <c>true</c>.
        /// </value>
        public override bool SupportsWeights
        {
            get
            {
                return true;
            }
        }

        #region NoIntercept

        private bool noIntercept;

        /// <summary>
        /// Gets or sets a value indicating whether no intercept is to be used.
        /// </summary>
        /// <value>
        /// <c>true</c> if no intercept should be used; otherwise <c>false</c>.
        /// </value>
        /// <remarks>
        /// The default value is <c>false</c>. After this property has
        /// been set to <c>true</c>, the model must no longer contain
        /// an intercept term as its first parameter.
        /// </remarks>
        public bool NoIntercept
        {
            get { return noIntercept; }
            set
            {
                noIntercept = value;
                // Adds or removes the intercept column straight away, so the design matrix follows
                // the flag. Before data are attached, only the flag changes.
                if (Data.Features != null)
                {
                    if (value)
                        Data.Features.RemoveIntercept();
                    else
                        Data.Features.AddIntercept();
                }
            }
        }

        #endregion NoIntercept

        #region Ridge Parameter

        double ridgeParameter;

        /// <summary>
        /// Gets or sets the ridge parameter for the model.
        /// </summary>
        /// <value>
        /// A non-negative <see cref="double"/> value that indicates the ridge parameter.
        /// Zero indicates no ridge regression, which is the default value.
        /// </value>
        public double RidgeParameter
        {
            get { return ridgeParameter; }
            set
            {
                // Written as a negated comparison so that NaN is also rejected.
                if (!(value >= 0.0))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                ridgeParameter = value;
            }
        }

        #endregion Ridge Paramater

        #region Standardize
        /// <summary>
        /// Gets or sets a value indicating whether the features and
        /// target data are standardized for the model.
        /// </summary>
        /// <value>
        /// <c>true</c> if standardization is used; otherwise <c>false</c>.
        /// </value>
        /// <remarks>
        /// This property is obsolete. The value always returns <c>true</c> now
        /// and setting the value has no effect.
        /// </remarks>
        [Obsolete("Variables are always standardized.")]
        public bool Standardize
        {
            get { return true; }
            set { }
        }
        #endregion Standardize

        #region Compute prediction and confidence bandwidths

        /// <summary>
        /// Returns the prediction bandwidth for a specified 
        /// value of the independent variable, with a specified confidence level.
        /// </summary>
        /// <param name="x">
        /// The independent variable value for which to compute the
        /// prediction bandwidth.
        /// </param>
        /// <param name="confidenceLevel">
        /// The confidence level to use in computing the bandwidths, as a
        /// fraction between 0 and 1.
        /// </param>
        /// <returns>
        /// The prediction bandwidth for <paramref name="x"/>.
        /// The true value is expected to lie in the range
        /// <c>M(x) - b</c> to <c>M(x) + b</c>, where <c>M(x)</c> is
        /// the model value, and <c>b</c> is the bandwidth.
        /// </returns>
        public double GetPredictionBandwidth(Vector<double> x, double confidenceLevel)
        {
            // Prediction variance adds the residual variance to the variance of the fitted mean,
            // x'Cx. That makes the prediction band always at least as wide as the confidence band
            // at the same x.
            var s2 = StandardError * StandardError + (x.DotProduct(CovarianceMatrix * x));
            var s = Math.Sqrt(s2);
            // Two-sided quantile: for 0.95 this asks for the 0.975 quantile, about 1.96 when the
            // degrees of freedom are large.
            var t = Parameters.Distribution.InverseDistributionFunction((1.0 + confidenceLevel) / 2);

            return s * t;
        }

        /// <summary>
        /// Returns the prediction bandwidth (95% confidence level)
        /// for a specified value of
        /// the independent variable.
        /// </summary>
        /// <param name="x">
        /// The independent variable value for which to compute the
        /// prediction bandwidth.
        /// </param>
        /// <returns>
        /// The prediction bandwidth for <paramref name="x"/>.
        /// The true value is expected to lie in the range
        /// <c>M(x) - b</c> to <c>M(x) + b</c>, where <c>M(x)</c> is
        /// the model value, and <c>b</c> is the bandwidth.
        /// </returns>
        public double GetPredictionBandwidth(Vector<double> x)
        {
            return GetPredictionBandwidth(x, 0.95);
        }

        /// <summary>
        /// Returns the confidence bandwidth for a specified 
        /// value of the independent variable, with a specified confidence level.
        /// </summary>
        /// <param name="x">
        /// The independent variable value for which to compute the
        /// prediction bandwidth.
        /// </param>
        /// <param name="confidenceLevel">
        /// The confidence level to use in computing the bandwidths.
        /// </param>
        /// <returns>
        /// The prediction bandwidth for <paramref name="x"/>.
        /// The true value is expected to lie in the range
        /// <c>M(x) - b</c> to <c>M(x) + b</c>, where <c>M(x)</c> is
        /// the model value, and <c>b</c> is the bandwidth.
        /// </returns>
        public double GetConfidenceBandwidth(Vector<double> x, double confidenceLevel)
        {
            var s2 = (x.DotProduct(CovarianceMatrix * x));
            var s = Math.Sqrt(s2);
            var t = Parameters.Distribution.InverseDistributionFunction((1.0 + confidenceLevel) / 2);

            return s * t;
        }

        /// <summary>
        /// Returns the confidence bandwidth (95% confidence level)
        /// for a specified value of
        /// the independent variable.
        /// </summary>
        /// <param name="x">
        /// The independent variable value for which to compute the
        /// prediction bandwidth.
        /// </param>
        /// <returns>
        /// The prediction bandwidth for <paramref name="x"/>.
        /// The true values are expected to lies in the range
        /// <c>M(x) - b</c> to <c>M(x) + b</c>, where <c>M(x)</c> is
        /// the model value, and <c>b</c> is the bandwidth.
        /// </returns>
        public double GetConfidenceBandwidth(Vector<double> x)
        {
            return GetConfidenceBandwidth(x, 0.95);
        }
        #endregion Compute prediction and confidence bandwidths
        #endregion Properties

        #region Methods
        #region Override methods

        /// <summary>
        /// Determines the best-fitting parameter estimates
        /// using the specified data.
        /// </summary>
        /// <param name="input">
        /// The model input used to find the parameter estimates.
        /// </param>
        /// <param name="parallelOptions">
        /// The parallel options.
        /// </param>
        protected override void FitCore(ModelInput input, ParallelOptions parallelOptions)
        {
            ModelFitter<Parameter, LinearDiagnostics> regressor;

            // Determine what type of regression computation to use
            if (ridgeParameter > 0.0)
            {
                regressor = new RidgeRegressor(noIntercept, ridgeParameter);
            }
            else if (options != null && options.Method != StepwiseRegressionMethod.AllVariables)
            {
                regressor = new StepwiseRegressor(noIntercept, options);
            }
            else
            {
                regressor = new OrdinaryRegressor(noIntercept);
            }

            regressor.Fit(input);
            this.Regressor = regressor.Regressor;

            Diagnostics = regressor.Diagnostics;
            ModelAdapter = new DataAdapter(regressor.InputSchema, regressor.ParameterSchema);
        }

        private LinearDiagnostics getDiagnostics()
        {
            return (LinearDiagnostics)Diagnostics;
        }
        #endregion Methods

        #region Model Summary
        #region R-Squared / Adjusted R-Squared

        /// <summary>
        /// Gets the variance "explained" by the model.
        /// </summary>
        /// <value>
        /// The variance explained by the model, as a value
        /// between 0 and 1.
        /// </value>
        public double RSquared
        {
            get { return AnovaTable.CompleteModelRow.SumOfSquares / AnovaTable.TotalRow.SumOfSquares; }
        }

        /// <summary>
        /// Gets the adjusted variance "explained" by the model.
        /// </summary>
        /// <value>
        /// The adjusted variance explained by the model, as a value
        /// between 0 and 1.
        /// </value>
        public virtual double AdjustedRSquared
        {
            get
            {
                double r2 = RSquared;
                int n = NumberOfObservations;
                int p = Parameters.Length;
                int q = noIntercept ? 0 : 1;

                // Here p counts the intercept, so p - q is the number of predictors. For example,
                // n = 20, p = 3 with an intercept and R² = 0.8 gives 1 - 0.2·19/17 ≈ 0.776.
                return 1.0 - ((1.0 - r2) * (n - 1)) / (n - (p - q) - 1);
            }
        }

        #endregion R-Squared / Adjusted R-Squared

        #region F-Statistic
        /// <summary>
        /// Gets the value of the F statistic.
        /// </summary>
        /// <value>
        /// The value of the F statistic.
        /// </value>
        public double FStatistic
        {
            get { return this.AnovaTable.CompleteModelRow.FStatistic; }
        }
        #endregion F-Statistic

        #region P-Value
        /// <summary>
        /// Gets the model's P value.
        /// </summary>
        /// <value>
        /// The P value of the F test for the complete model.
        /// </value>
        public double PValue
        {
            get { return this.AnovaTable.CompleteModelRow.PValue; }
        }
        #endregion        

        #endregion Model Summary

        #region Residual Analysis

        /// <summary>
        /// Gets the Durbin-Watson statistic.
        /// </summary>
        /// <returns>
        /// The Durbin-Watson statistic associated with the model.
        /// </returns>
        public double GetDurbinWatsonStatistic()
        {
            return TimeSeriesFunctions.DurbinWatsonStatistic(this.Residuals);
        }

        /// <summary>
        /// Performs the Breusch-Godfrey test of first-order serial correlation of
        /// the residuals.
        /// </summary>
        /// <param name="order">
        /// The order of serial correlation to examine.
        /// </param>
        /// <returns>
        /// A <see cref="SimpleHypothesisTest"/> object
        /// containing the results of the test.
        /// </returns>
        public SimpleHypothesisTest GetBreuschGodfreyTest(int order)
        {
            PopulateResidualVariables();
            ArgumentHelper.CheckForRange(order, 1, "order");
            // Each lag needs at least one residual that is not padding, so order must be less than
            // the number of observations.
            if (order >= this.Residuals.Length)
            {
                throw new InvalidOperationException("The order must be less than the number of observations.");
            }

            // Compute the auxilliary regression regressing the model residuals against the residuals that 
            // are lagged by the specified order

            var residuals = this.Residuals;
            int variableCount = this.IndependentVariables.ColumnCount;
            int m = residuals.Length;

            var variables = new Vector<double>[variableCount + order];
            for (int i = 0; i < variableCount; i++)
            {
                variables[i] = this.IndependentVariables.Columns[i];
            }
            for (int i = 1; i <= order; i++)
            {
                // Lag i is built as i leading constant entries followed by the residuals with the
                // last i dropped, so its length stays m.
                variables[variableCount + i - 1] =
                    new BlockVector<double>(
                        ConstantVector<double>.GetConstantVector(i, Intent.ReadOnlyCopy),
                        residuals.GetSlice(0, m - 1 - i));
            }
            var auxilliaryModel = new LinearRegressionModel(residuals, variables);
            auxilliaryModel.Fit();

            // LM statistic: (m - order)·R² from the auxiliary fit, compared with a chi-square
            // distribution with order degrees of freedom. For example, m = 50, order = 2 and R² =
            // 0.1 give 4.8.
            return new SimpleHypothesisTest((m - order) * auxilliaryModel.RSquared, new ChiSquareDistribution(order), HypothesisType.OneTailedUpper);
        }

        /// <summary>
        /// Gets the leverage of each case computed from the design matrix.
        /// </summary>
        /// <value>
        /// A <see cref="Vector{T}"/> containing the leverage of each case
        /// associated with the model.
        /// Values range from 0 to 1.
        /// </value>
        public Vector<double> Leverage
        {
            get
            {
                PopulateResidualVariables();
                return getDiagnostics().leverage;
            }
        }

        /// <summary>
        /// Computes the studentized residuals of the regression model.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// This method can only be called for standardized regressions.
        /// </remarks>
        public Vector<double> GetStudentizedResiduals()
        {
            PopulateResidualVariables();

            var degreesOfFreedom = this.DegreesOfFreedom;
            var ssr = this.ResidualSumOfSquares;

            var s2 = ssr / degreesOfFreedom;
            var variances = Vector.Create<double>(this.Residuals.Length);

            for (int i = 0; i < this.Residuals.Length; ++i)
            {
                // Internally studentized: every case shares the same s² = SSR/df, scaled by the
                // leverage.
                variances[i] = this.Residuals[i] / Math.Sqrt(s2 * (1.0 - this.Leverage[i]));
            }

            return variances;
        }

        /// <summary>
        /// Computes the externally studentized residuals of the regression model.
        /// </summary>
        /// <returns>
        /// </returns>
        /// <remarks>
        /// This method can only be called for standardized regressions.
        /// External studentization means that the dependent variable being predicted
        /// is <i>not</i> used to estimate the standard error for the case being analyzed. 
        /// This corresponds to the Studentized form of the PRESS statistic.
        /// </remarks>
        public Vector<double> GetExternallyStudentizedResiduals()
        {
            PopulateResidualVariables();

            var degreesOfFreedom = this.DegreesOfFreedom - 1;
            var ssr = this.ResidualSumOfSquares;

            return Vector.Map(
                (residual, leverage) => residual /
                    // Compute the estimated variance with the ith observation excluded
                    (Math.Sqrt(((ssr - (residual * residual) / (1.0 - leverage)) / degreesOfFreedom) * (1.0 - leverage))),
                this.Residuals,
                this.Leverage);
        }

        /// <summary>
        /// Computes the deleted residuals of the regression model.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// This method can only be called for standardized regressions.
        /// </remarks>
        public Vector<double> GetDeletedResiduals()
        {
            PopulateResidualVariables();

            // Individually leave-one-out residuals
            Func<double, double, double> getResidual = (r, l) => r / (1 - l);

            return Vector.Map(
                getResidual,
                this.Residuals,
                this.Leverage);
        }

        /// <summary>
        /// Computes the studentized, deleted residuals of the regression model.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// This method can only be called for standardized regressions.
        /// The deleted studentized residual is also called the
        /// R Student statistic when standardized model residuals are used as
        /// the basis for scaling.
        /// </remarks>
        public Vector<double> GetStudentizedDeletedResiduals()
        {
            PopulateResidualVariables();

            int p = this.ParameterValues.Length;
            int m = this.Residuals.Length;
            var termOne = Math.Sqrt(m - p - 1);

            var termTwo = this.ResidualSumOfSquares;
            Func<double, double, double> getResidual =
                (r, l) => r * termOne / Math.Sqrt(termTwo * (1 - l) - (r * r));

            return Vector.Map(
                getResidual,
                this.Residuals,
                this.Leverage);
        }

        /// <summary>
        /// Computes the "Difference in Fits" for each case, also known 
        /// as the DfFits.
        /// </summary>
        /// <returns>
        /// A <see cref="Vector{T}"/>.
        /// </returns>
        /// <remarks>
        /// This method can only be called for standardized regressions.
        /// DfFits measures how much the regression function changes at 
        /// the ith case when the ith case is deleted.
        /// Here, <c>V</c> is the vector of deleted Studentized residuals,
        /// <c>h</c> is the leverage, and the product gives the t statistic.
        /// If it is greater than 1 in absolute value for small to medium
        /// sized data sets or <c>2 * sqrt(p / n)</c> for large data sets then
        /// the case is influential.
        /// </remarks>
        public Vector<double> GetDffits()
        {
            PopulateResidualVariables();

            var temp = this.GetStudentizedDeletedResiduals();
            // Uses the deleted studentized residuals.
            return Vector.ElementwiseMultiply(temp, this.Leverage.Map(h => Math.Sqrt(h / (1.0 - h))));
        }

        /// <summary>
        /// Computes the Cook's distance for each case.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// This method can only be called for standardized regressions.
        /// It indicates the degree to which the estimates of 
        /// regression coefficients taken at the other cases change
        /// when the case in question is omitted.
        /// </remarks>
        public Vector<double> GetCooksDistance()
        {
            PopulateResidualVariables();

            var p = this.ParameterValues.Count;
            var t = 1.0 / (p * this.StandardError * this.StandardError);
            // Cook's distance as e²·h / (p·s²·(1-h)²). A leverage of 1 divides by zero.
            Func<double, double, double> getDistance = (r, l) => t * l * Elementary.Pow(r / (1.0 - l), 2);
            return Vector.Map(getDistance, this.Residuals, this.Leverage);
        }
        #endregion Residual Analysis

        /// <summary>
        /// Gets the variance inflation factors for the model.
        /// </summary>
        /// <value>
        /// A <see cref="Vector{T}"/> containing the variance inflation factor for
        /// the model parameters.
        /// </value>
        /// <remarks>
        /// The variance inflation factor is a diagonal element
        /// of the inverse of the cross-correlation matrix of the 
        /// standardized paramaters.
        /// </remarks>
        public Vector<double> VarianceInflationFactors
        {
            get
            {
                PopulateResidualVariables();
                return getDiagnostics().VarianceInflationFactors;
            }
        }

        /// <summary>
        /// Standard error as a percentage of the response mean.
        /// </summary>
        /// <value>
        /// A <see cref="double"/> value.
        /// </value>
        public double CoefficientOfVariation
        {
            get { PopulateResidualVariables(); return getDiagnostics().coefficientOfVariation; }
        }

        /// <summary>
        /// Performs a test of normality of the residuals.
        /// </summary>
        /// <returns>
        /// A <see cref="OneSampleTest{T}"/> object containing the results of the test.
        /// </returns>
        /// <remarks>
        /// The Anderson-Darling test is used.
        /// </remarks>
        public OneSampleTest<double> GetNormalityOfResidualsTest()
        {
            return GetNormalityOfResidualsTest(TestOfNormality.AndersonDarling);
        }

        /// <summary>
        /// Performs a test of normality of the residuals.
        /// </summary>
        /// <param name="test">
        /// A <see cref="TestOfNormality"/> value.
        /// </param>
        /// <returns>
        /// A <see cref="OneSampleTest{T}"/> object containing the results of the test.
        /// </returns>
        public OneSampleTest<double> GetNormalityOfResidualsTest(
            TestOfNormality test)
        {
            PopulateResidualVariables();

            switch (test)
            {
                case TestOfNormality.AndersonDarling:
                    return new AndersonDarlingTest(Residuals, 0.0, this.StandardError);
                case TestOfNormality.ChiSquared:
                    return new ChiSquareGoodnessOfFitTest(
                        Residuals,
                        new NormalDistribution(0.0, this.StandardError),
                        1);
                case TestOfNormality.ShapiroWilk:
                    // The Shapiro-Wilk test is only offered for 3 to 5000 residuals; other sizes
                    // throw.
                    if (Residuals.Length < 3 || Residuals.Length > 5000)
                    {
                        throw new InvalidOperationException();
                    }

                    return new ShapiroWilkTest(Residuals);
                default:
                    throw new ArgumentOutOfRangeException("test");
            }
        }

        #region Stepwise options
        StepwiseOptions options;

        /// <summary>
        /// Contains options that apply to stepwise methods.
        /// </summary>
        /// <value>
        /// A <see cref="StepwiseOptions"/> value.
        /// </value>
        public StepwiseOptions StepwiseOptions
        {
            get
            {
                if (options == null)
                {
                    // Lazily creates the options without a lock. If two threads race, one instance
                    // wins and both callers return it.
                    Interlocked.CompareExchange(ref options, new StepwiseOptions(), null);
                }
                return options;
            }
            set { options = value; }
        }
        #endregion Stepwise options
    }
    #endregion Methods
}
