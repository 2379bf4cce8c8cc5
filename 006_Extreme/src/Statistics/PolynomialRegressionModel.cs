using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;
using Extreme.DataAnalysis.Models;
using Extreme.DataAnalysis;
using Extreme.Mathematics.Curves;
using System.Threading.Tasks;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a polynomial regression model.
    /// </summary>
    /// <remarks>
    /// If there are <math><i>n</i></math> observations, a polynomial model can have
    /// at most degree <math><mi>n</mi>-1</math> because otherwise the matrix of features 
    /// is not of full column rank, and the system is not solvable. 
    /// The usable degree is further limited by practical considerations. For ordinary precision floating point calculations,
    /// models of grade 8 or above become too imprecise to be of any practical use.
    /// For double-extended precision floating point calculations,
    /// models of grade 20 can still produce accurate results. 
    /// </remarks>
    public class PolynomialRegressionModel : LinearRegressionModel
    {
        /// <summary>
        /// Stored as an array although only element 0 is ever read.
        /// </summary>
        int[] degrees;

        #region Constructor

        /// <summary>
        /// Creates a polynomial regression from the given data.
        /// </summary>
        /// <param name="dataFrame">The dataFrame.</param>
        /// <param name="dependentVariableName">Dependent variable.</param>
        /// <param name="independentVariableName">Independent variable.</param>
        /// <param name="degree">The degree.</param>
        public PolynomialRegressionModel(
            IDataFrame dataFrame,
            string dependentVariableName,
            string independentVariableName,
            int degree)
            : base(dataFrame, dependentVariableName, new string[] { independentVariableName })
        {
            degrees = new int[] { degree };

            // Replaces the single linear term with the polynomial terms in x up to the given
            // degree.
            Data.Features.Schema = ModelTerm.Polynomial(independentVariableName, degree);
        }

        /// <summary>
        /// Creates a polynomial regression from the given data.
        /// </summary>
        /// <param name="dependentVariable">Dependent variable.</param>
        /// <param name="independentVariable">Independent variable.</param>
        /// <param name="degree">The degree.</param>
        public PolynomialRegressionModel(
            Vector<double> dependentVariable,
            Vector<double> independentVariable,
            int degree)
            : base(dependentVariable, new Vector<double>[] { independentVariable })
        {
            degrees = new int[] { degree };

            // An unnamed vector gets the term name "x1" so the polynomial terms still have a name.
            Data.Features.Schema = new ModelTermCollection(
                ModelTerm.Polynomial(independentVariable.Name ?? "x1", degree), true);
        }
        #endregion

        private static Vector<double> getXPowers(int degree, bool noIntercept, double x)
        {
            //If no intercept is specified, the x0 term is not included,
            //and the number of x's is one less.
            var startIndex = noIntercept ? 1 : 0;

            //The number of non-zero x values, taking to account whether there
            //is an intercept coefficient.
            //For example, a second degree polynomial with intercept has the form
            //a0 + a1x + a2x^2, and contains x^0, x^1, and ^2, a total of 3.
            //A third degree polynomial contains x^0, x^1, x^2, and x^3, a total of 4.
            int xCount = degree + 1 - startIndex;

            // Builds the powers that multiply the coefficients; for example, degree 2 gives (1, x,
            // x^2) with an intercept and (x, x^2) without, matching the covariance matrix's
            // dimensions.
            return Vector.Create<double>(xCount, i => Elementary.Pow(x, (i + startIndex)), ArrayMutability.Immutable);
        }

        #region Fitting
        /// <summary>
        /// Performs the core fitting.
        /// </summary>
        protected override void FitCore(ModelInput input, ParallelOptions parallelOptions)
        {
            // The constant term is removed from the schema only at fit time, so it reflects the
            // NoIntercept value current when fitting starts.
            if (NoIntercept)
            {
                Data.Features.Schema = ModelTerm.Difference(Data.Features.Schema, ModelTerm.Constant);
            }

            base.FitCore(input, parallelOptions);
        }
        #endregion

        /// <summary>
        /// Gets the degree.
        /// </summary>
        /// <value>The degree.</value>
        public int Degree
        {
            get
            {
                return degrees[0];
            }
        }

        /// <summary>
        /// Gets the regression polynomial.
        /// </summary>
        public Polynomial GetRegressionPolynomial()
        {
            if (NoIntercept)
            {
                // Coefficient 0 stays zero; fitted parameter i becomes the coefficient of x^(i+1).
                Polynomial p = new Polynomial(degrees[0]);

                // If no intercept is fit, we need to offset the coefficients by one.
                // Indeed, there are 1 fewer predictors.
                for (int i = 0; i < degrees[0]; i++)
                {
                    p[i + 1] = Parameters[i].Value;
                }

                return p;
            }
            else
            {
                // With an intercept, the parameter values are already the coefficients in order of
                // increasing power.
                return new Polynomial(ParameterValues);
            }
        }

        #region Prediction
        /// <summary>
        /// Predicts the specified quantity.
        /// </summary>
        /// <param name="independentValue">The independent quantity.</param>
        /// <returns>The predicted value.</returns>
        public double Predict(double independentValue)
        {
            VerifyFit();

            // With an intercept, Parameters[0] is the constant and Parameters[1] multiplies x;
            // without one, Parameters[0] multiplies x.
            var pStart = NoIntercept ? 0 : 1;
            double result = 0;
            if (!NoIntercept)
            {
                result = Parameters[0].Value;
            }
            double x = independentValue;

            // x holds the next power, so each step adds one term and raises the power by one; for
            // example, with parameters (1, 2, 3) at x = 2 this gives 1 + 2*2 + 3*4 = 17.
            for (int i = pStart; i < Parameters.Count; i++)
            {
                result += x * Parameters[i].Value;
                x *= independentValue;
            }

            return result;
        }
        #endregion

        #region Statistics
        /// <summary>
        /// Gets the width of the prediction band for the specified t-value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The prediction band is the interval where a new observed point at the given
        /// <paramref name="x"/>-value is expected to lie with probability 
        /// <paramref name="confidenceLevel"/>.
        /// </para>
        /// <para>
        /// The width may be calculated only after a valid fit has been
        /// obtained and stored in this instance of <see cref="PolynomialRegressionModel"/>.
        /// </para>
        /// </remarks>
        public double GetPredictionBandwidth(double x, double confidenceLevel)
        {
            var xPowers = getXPowers(Degree, NoIntercept, x);

            // Computes x' C x, the variance of the fitted mean at x relative to the error
            // variance.
            double covariancePart = xPowers.DotProduct(CovarianceMatrix * xPowers);
            // The added 1 accounts for the scatter of a single new observation around the mean,
            // making this band wider than the confidence band.
            double standardDeviationFactor = Math.Sqrt(1 + covariancePart);
            var tDistribution = new StudentTDistribution(this.DegreesOfFreedom);
            // Two-sided quantile: a level of 0.95 takes the t quantile at 0.975.
            double tValue = tDistribution.InverseDistributionFunction(0.5 * (1 + confidenceLevel));

            // Returns a half-width, so the band runs from the prediction minus this value to the
            // prediction plus this value.
            return standardDeviationFactor * StandardError * tValue;
        }

        /// <summary>
        /// Gets the 95% prediction band for the specified t-value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The prediction band is the interval where a new observed point at the given
        /// <paramref name="x"/>-value is expected to lie with probability
        /// 95%.
        /// </para>
        /// <para>
        /// The band may be calculated only after a valid fit has been
        /// obtained and stored in this instance of <see cref="PolynomialRegressionModel"/>.
        /// </para>
        /// </remarks>
        public double GetPredictionBandwidth(double x)
        {
            return GetPredictionBandwidth(x, 0.95);
        }

        /// <summary>
        /// Gets the width of the confidence band for the specified confidence level.
        /// </summary>
        /// <param name="x">The x-value at which to calculate the bandwidth.</param>
        /// <param name="confidenceLevel">The confidence level.</param>
        /// <remarks>
        /// <para>
        /// The confidence band is the interval where a new observed point at the given
        /// <paramref name="x"/>-value is expected to lie with probability
        /// <paramref name="confidenceLevel"/>.
        /// </para>
        /// <para>
        /// The bandwidth may be calculated only after a valid fit has been
        /// obtained and stored in this instance of <see cref="PolynomialRegressionModel"/>.
        /// </para>
        /// </remarks>
        public double GetConfidenceBandwidth(double x, double confidenceLevel)
        {
            var xPowers = getXPowers(Degree, NoIntercept, x);

            double covariancePart = xPowers.DotProduct(CovarianceMatrix * xPowers);
            // Only the uncertainty of the fitted mean enters here, without the extra 1 used for
            // the prediction band.
            double standardDeviationFactor = Math.Sqrt(covariancePart);
            var tDistribution = new StudentTDistribution(this.DegreesOfFreedom);
            double tValue = tDistribution.InverseDistributionFunction(0.5 * (1 + confidenceLevel));

            return standardDeviationFactor * StandardError * tValue;
        }

        /// <summary>
        /// Gets the width of the 95% confidence band for the specified t-value.
        /// </summary>
        /// <param name="x">The x-value at which to calculate the bandwidth.</param>
        /// <remarks>
        /// <para>
        /// The confidence band is the interval where a new observed point at the given
        /// <paramref name="x"/> value is expected to lie with probability
        /// 95%.
        /// </para>
        /// <para>
        /// The band may be calculated only after a valid fit has been
        /// obtained and stored in this instance of <see cref="PolynomialRegressionModel"/>.
        /// </para>
        /// </remarks>
        public double GetConfidenceBandwidth(double x)
        {
            return GetConfidenceBandwidth(x, 0.95);
        }
        #endregion
    }
}
