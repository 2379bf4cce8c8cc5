using System;
using System.Threading.Tasks;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a nonlinear regression model.
    /// </summary>
    public partial class NonlinearRegressionModel : RegressionModel
    {
        /// <summary>
        /// Holds the curve, fitting method and lazily created fitter, so the model's Curve, Method,
        /// Optimizer and InitialGuess properties all act on the same objects.
        /// </summary>
        private NonlinearRegressionModelPrivateData privateData = new NonlinearRegressionModelPrivateData();

        #region Parameters

        /// <summary>
        /// Represents the regressor.
        /// </summary>
        private class FittedSimpleNonlinearRegressor : FittedSimpleRegressor
        {
            /// <summary>
            /// Holds the curve itself, not a copy, so parameter values held by the curve are what
            /// Evaluate uses.
            /// </summary>
            public readonly NonlinearCurve curve;

            /// <summary>
            /// Initializes a new instance of the <see cref="FittedSimpleNonlinearRegressor"/> class.
            /// </summary>
            /// <param name="parameters">Names of the regression parameters.</param>
            /// <param name="curve">The curve.</param>
            public FittedSimpleNonlinearRegressor(
                ParameterVector parameters, NonlinearCurve curve) : 
                    base(parameters, false)
            {
                this.curve = curve;
            }
            
            /// <summary>
            /// Computes the model prediction from an independent value.
            /// </summary>
            /// <param name="independentValue">The independent value.</param>
            public double Evaluate(double independentValue)
            {
                // The prediction is the curve's value at the single independent value; there is
                // only one feature.
                return curve.ValueAt(independentValue);
            }

            /// <summary>
            /// Obtains the model prediction from a vector of features.
            /// </summary>
            /// <param name="features">The features.</param>
            /// <param name="includesIntercept">if set to <c>true</c> the vector includes
            /// the feature associated with the intercept.</param>
            public override double Evaluate(Vector<double> features, bool includesIntercept)
            {
                Vector<double> fullFeatures = features;
                // When the vector includes the intercept, element 0 is that column, so the
                // independent value sits at index 1; otherwise it is at index 0.
                int index = (includesIntercept) ? 1 : 0;
                return Evaluate(fullFeatures[index]);
            }

            /// <summary>
            /// Obtains the model prediction from a matrix of features.
            /// </summary>
            /// <param name="features">The features.</param>
            /// <param name="includesIntercept">Indicates whether the features include an intercept column consisting all of ones.</param>
            public override Vector<double> Evaluate(Matrix<double> features, bool includesIntercept)
            {
                Matrix<double> fullFeatures = features;

                int index = (includesIntercept) ? 1 : 0;
                // Applies the scalar Evaluate to each row's independent value; the same index rule
                // as the vector overload picks the column.
                return fullFeatures.GetColumn(index).Map(Evaluate);
            }

        }
        #endregion

        #region Nested types

        /// <summary>
        /// Holds the curve, the fitting method and a fitter created on first use, shared between
        /// the model and its fitter.
        /// </summary>
        private class NonlinearRegressionModelPrivateData
        {

            /// <summary>
            /// The nonlinear regression curve fitter.
            /// </summary>
            private NonlinearCurveFitter fitter;

            /// <summary>
            /// The nonlinear regression curve fitting method.
            /// </summary>
            private NonlinearCurveFittingMethod method;

            /// <summary>
            /// Gets or sets the curve.
            /// </summary>
            /// <value>The curve.</value>
            public NonlinearCurve Curve
            {
                get;
                set;
            }

            /// <summary>
            /// The method can only be changed before the fitter exists, because the fitter is
            /// constructed with the method and does not see later changes.
            /// </summary>
            public NonlinearCurveFittingMethod Method
            {
                get
                {
                    return method;
                }
                set
                {
                    if (fitter != null)
                    {
                        // Reading Optimizer or InitialGuess creates the fitter, so setting Method
                        // after either of them fails here.
                        throw new InvalidOperationException("The algorithm must be set before any other properties are modified.");
                    }
                    method = value;
                }
            }

            public NonlinearCurveFitter Fitter
            {
                get
                {
                    // The fitter is created on first use with the method current at that moment;
                    // Method is locked from then on.
                    if (fitter == null)
                    {
                        fitter = new NonlinearCurveFitter(method);
                    }

                    return fitter;
                }
            }

            public LeastSquaresOptimizer Optimizer
            {
                get
                {
                    return Fitter.Optimizer;
                }
            }
        }

        /// <summary>
        /// Represents the class used to perform the nonlinear regression model fitting.
        /// </summary>
        private partial class NonlinearRegressionModelFitter : 
            RegressionFitter<FittedSimpleNonlinearRegressor, NonlinearRegressionModelPrivateData, RegressionDiagnostics<double>>
        {
            /// <summary>
            /// The base is given true, which appears to be the no-intercept flag, since the curve
            /// supplies any constant term itself.
            /// </summary>
            public NonlinearRegressionModelFitter(
                NonlinearRegressionModelPrivateData privateData) : 
                    base(true, privateData)
            {
            }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Prevents a default instance of the <see cref="NonlinearRegressionModel"/> class from being created.
        /// </summary>
        private NonlinearRegressionModel() : base(ModelInput.CreateEmpty(), ModelStatus.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NonlinearRegressionModel"/> class.
        /// </summary>
        /// <param name="data">Data frame with data for dependent and independent variables.</param>
        /// <param name="dependentVariable">Dependent variable.</param>
        /// <param name="independentVariable">Independent variable.</param>
        public NonlinearRegressionModel(IDataFrame data, string dependentVariable, string independentVariable)
            : this()
        {
            // Features are populated before targets; both refer to the same data frame's rows.
            Data.Features.Populate(data, independentVariable);
            Data.Targets.Populate(data, dependentVariable);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NonlinearRegressionModel"/> class.
        /// </summary>
        /// <param name="dependentData">Dependent data.</param>
        /// <param name="independentData">Independent data.</param>
        public NonlinearRegressionModel(Vector<double> dependentData, Vector<double> independentData) 
            : this()
        {
            Data.Features.Populate(independentData, null);
            Data.Targets.Populate(dependentData, null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NonlinearRegressionModel"/> class.
        /// </summary>
        /// <param name="dependentVariable">The dependent variable.</param>
        /// <param name="independentVariable">The independent variable.</param>
        /// <param name="curve">The curve.</param>
        public NonlinearRegressionModel(
            Vector<double> dependentVariable, 
            Vector<double> independentVariable,
            NonlinearCurve curve)
            : this()
        {
            Data.Features.Populate(independentVariable, null);
            Data.Targets.Populate(dependentVariable, null);
            // Setting the curve only stores it; fitting is deferred until Fit is called.
            this.Curve = curve;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the curve.
        /// </summary>
        /// <value>The curve.</value>
        public NonlinearCurve Curve
        {
            get
            {
                return privateData.Curve;
            }
            set
            {
                privateData.Curve = value;
            }
        }

        /// <summary>
        /// Performs the core fitting.
        /// </summary>
        protected override void FitCore(ModelInput input, ParallelOptions parallelOptions)
        {
            // A curve must be set, since the number of parameters and the model evaluation both
            // come from it.
            if (privateData.Curve == null)
            {
                throw new InvalidOperationException("No nonlinear curve has been supplied.");
            }

            // Each curve parameter needs at least one observation; for example, a curve with 3
            // parameters needs at least 3 points.
            var np = privateData.Curve.Parameters.Count;

            if (DependentVariable.Length < np)
            {
                throw new InsufficientDataException(np, DependentVariable.Length);
            }

            NonlinearRegressionModelFitter fitter = new NonlinearRegressionModelFitter(privateData);
            // The fitter works on the shared private data, so it uses the curve, method and
            // initial guess configured on this model.
            fitter.Fit(input);

            base.Regressor = fitter.Regressor;
            Diagnostics = fitter.Diagnostics;
            // The adapter maps incoming feature data to the schema used during fitting before it
            // reaches the regressor.
            ModelAdapter = new ModelAdapter<FittedSimpleNonlinearRegressor>(fitter.InputSchema, fitter.Regressor);
        }

        /// <summary>
        /// Gets or sets the nonlinear curve fitting method.
        /// </summary>
        public NonlinearCurveFittingMethod Method
        {
            get
            {
                return privateData.Method;
            }
            set
            {
                privateData.Method = value;
            }
        }

        /// <summary>
        /// Gets the least-squares optimizer.
        /// </summary>
        /// <value>The optimizer.</value>
        public LeastSquaresOptimizer Optimizer
        {
            get
            {
                return privateData.Optimizer;
            }
        }

        /// <summary>
        /// Gets or sets the initial guess for the Levenberg-Marquardt algorithm.
        /// </summary>
        /// <value>The initial guess.</value>
        public Vector<double> InitialGuess
        {
            get
            {
                // Reading or writing the initial guess creates the fitter, after which Method can
                // no longer be set.
                return privateData.Optimizer.InitialGuess;
            }
            set
            {
                privateData.Optimizer.InitialGuess = value;
            }
        }

        /// <summary>
        /// Gets the best fit parameters.
        /// </summary>
        [Obsolete("Use the ParameterValues property instead.")]
        public DenseVector<double> BestFitParameters
        {
            get
            {
                // Throws if the model has not been fitted, since Parameters holds no estimates
                // before that.
                VerifyFit();
                var result = Vector.Create<double>(Parameters.Count);
                for (int i = 0; i < Parameters.Count; i++)
                {
                    result[i] = Parameters[i].Value;
                }

                return result;
            }
        }
        #endregion

        /// <summary>
        /// Hides the base property with a typed view; the cast only holds after FitCore has stored
        /// a FittedSimpleNonlinearRegressor.
        /// </summary>
        private new FittedSimpleNonlinearRegressor Regressor
        {
            get
            {
                return (FittedSimpleNonlinearRegressor)base.Regressor;
            }
        }

        protected override double PredictCore(Vector<double> features, bool modelFeaturesOnly, bool includesIntercept)
        {
            return base.Regressor.Evaluate(features, includesIntercept);
        }

        protected override Vector<double> PredictCore(Matrix<double> features, bool modelFeaturesOnly, bool includesIntercept)
        {
            return base.Regressor.Evaluate(features, includesIntercept);
        }

        /// <summary>
        /// Gets the model R<superscript>2</superscript>.
        /// </summary>
        public double RSquared
        {
            get
            {
                VerifyFit();
                // R squared is the model sum of squares over the total sum of squares from the
                // ANOVA table.
                return AnovaTable.CompleteModelRow.SumOfSquares / AnovaTable.TotalRow.SumOfSquares;
            }
        }

        /// <summary>
        /// Gets the model adjusted R<superscript>2</superscript> value.
        /// </summary>
        public virtual double AdjustedRSquared
        {
            get
            {
                VerifyFit();
                double value = RSquared;

                // Rescales 1 - R squared by total over error degrees of freedom; for example, R
                // squared 0.9 with 19 total and 17 error degrees of freedom gives 1 - 0.1 * 19 /
                // 17, about 0.888.
                return 1.0 - (1.0 - value) *
                    AnovaTable.TotalRow.DegreesOfFreedom / AnovaTable.ErrorRow.DegreesOfFreedom;
            }
        }

        /// <summary>
        /// Gets the F statistic of the model.
        /// </summary>
        public double FStatistic
        {
            get
            {
                VerifyFit();
                return AnovaTable.CompleteModelRow.FStatistic;
            }
        }

        /// <summary>
        /// Gets the P-value of the model.
        /// </summary>
        public double PValue
        {
            get
            {
                VerifyFit();
                return AnovaTable.CompleteModelRow.PValue;
            }
        }

        /// <summary>
        /// Predicts the specified quantity.
        /// </summary>
        /// <param name="independentValue">The independent quantity.</param>
        /// <returns>The predicted value.</returns>
        public double Predict(double independentValue)
        {
            VerifyFit();
            // Uses the typed regressor so the curve is evaluated directly at the scalar, with no
            // intercept column.
            return Regressor.Evaluate(independentValue);
        }
    }
}
