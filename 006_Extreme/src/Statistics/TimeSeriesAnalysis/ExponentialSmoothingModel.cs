/*
 * Fits single or double exponential smoothing to a series by bounded nonlinear least squares, and
 * forecasts from the fitted parameters. FitCore builds a private curve whose value at x = i is the
 * one-step-ahead forecast of observation i. It fits that curve to observations 1 onward with each
 * parameter held in [0, 1], then derives the log-likelihood, residuals, predictions and parameter
 * vector. Each curve keeps level and trend arrays and running derivatives as state, updated as a
 * side effect of evaluation, so results hold only when x is evaluated in increasing order from 1.
 * Forecast replays the recursion from the last fitted curve.
 */
using System;
using System.Runtime;
using System.Text;
using System.Threading.Tasks;

using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Curves;

namespace Extreme.Statistics.TimeSeriesAnalysis
{
    /// <summary>
    /// Represents an exponential smoothing model.
    /// </summary>
    public class ExponentialSmoothingModel : TimeSeriesModel
    {
        private ExponentialSmoothingMethod method;
        /// <summary>
        /// The default Initial3 needs at least four observations for double smoothing.
        /// </summary>
        private ExponentialSmoothingTrendEstimator trendEstimator =
            ExponentialSmoothingTrendEstimator.Initial3;
        /// <summary>
        /// Curve from the last fit; FitCore clears it first, and Forecast reads the parameters the
        /// fitter left on it.
        /// </summary>
        private ExponentialSmoothingCurve fittedCurve;

        public ExponentialSmoothingModel(Vector<double> variable, ExponentialSmoothingMethod method)
        {
            Data.Targets.Populate(variable);
            this.Method = method;
        }

        /// <summary>
        /// Gets or sets the exponential smooting method used in the model.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">Given value is
        /// outside the defined range.</exception>
        public ExponentialSmoothingMethod Method
        {
            get { return method; }
            set {
                // The unsigned cast rejects values above Double and also negative values, which
                // wrap to large unsigned numbers.
                if ((uint)value > (uint)(ExponentialSmoothingMethod.Double))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                method = value;
            }
        }

        /// <summary>
        /// Gets or sets the method for double exponential smoothing used to
        /// estimate the trend.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">Given value is
        /// outside the defined range.</exception>
        public ExponentialSmoothingTrendEstimator TrendEstimator
        {
            get { return this.trendEstimator; }
            set {
                // The same unsigned range check, with Complete as the largest allowed value.
                if ((uint)value > (uint)(ExponentialSmoothingTrendEstimator.Complete))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this.trendEstimator = value;
            }
        }

        protected override void FitCore(Extreme.DataAnalysis.Models.ModelInput input,
            ParallelOptions parallelOptions)
        {
            Vector<double> y = input.Targets.AsVector<double>();
            // Two points are the least either method can use: one seeds the level and one is
            // predicted.
            if (y.Length < 2)
            {
                throw new InsufficientDataException(2, y.Length);
            }

            NonlinearCurveFitter fitter = new NonlinearCurveFitter();

            var p = y;
            int nObs = p.Length;
            fittedCurve = null;
            switch (this.method)
            {
                case ExponentialSmoothingMethod.Single:
                    
                    fittedCurve = new SingleExponetialSmoothingCurve(p);
                    // The targets are observations 1 to n - 1, because observation 0 only seeds
                    // the level.
                    fitter.YValues = p.GetSlice(1, nObs - 1);
                    fitter.InitialGuess = Vector.CreateConstant(1, 0d);
                  
                    break;

                case ExponentialSmoothingMethod.Double:

                    fittedCurve = new DoubleExponentialSmoothingCurve(p, this.TrendEstimator);
                    fitter.YValues = p.GetSlice(1, nObs - 1);
                    fitter.InitialGuess = Vector.CreateConstant(2, 0.5);                    

                    break;
            }
            fitter.Curve = fittedCurve;
            // The x values start at 1 so that each x is the index of the observation it predicts;
            // the curves cast it back to an integer index.
            fitter.XValues = Vector.CreateRange(1.0, fitter.YValues.Length, ArrayMutability.Immutable);
            
            // Each parameter is bounded to [0, 1], the range of a smoothing weight.
            var lo = Vector.CreateConstant(fittedCurve.Parameters.Count, 0.0);
            fitter.LowerBounds = lo;
            var hi = Vector.CreateConstant(fittedCurve.Parameters.Count, 1.0);
            fitter.UpperBounds = hi;

            Curve f2 = fitter.Fit();
            double m4 = fitter.Optimizer.MinimumValue;
            // Gaussian log-likelihood, with the variance taken as the optimizer's minimum, which
            // is also stored as the residual sum of squares, divided by nObs. Example: nObs 10 and
            // a minimum of 10 give -5 × (1.8379 + 1 + 0) ≈ -14.19.
            LogLikelihood = -0.5 * nObs * (Math.Log(2 * Math.PI) + 1 + Math.Log(m4 / nObs));
            ResidualSumOfSquares = m4;
            StandardError = fitter.StandardError;
            Residuals = fitter.Residuals;
            // Predictions are recovered as targets minus residuals, so they line up with
            // observations 1 onward.
            Predictions = fitter.YValues - fitter.Residuals;
            var ipr = fitter.GetStandardDeviations();
            var po = fitter.GetVarianceCovarianceMatrix();

            // Parameter tests use a Student t distribution with n - 1 degrees of freedom.
            var tdist = new Distributions.StudentTDistribution(y.Length - 1);


            switch (this.method)
            {
                case ExponentialSmoothingMethod.Single:
                    this.Parameters = new DataAnalysis.ParameterVector(
                        new string[] { "alpha" }, fitter.Curve.Parameters, po, tdist);
                    break;
                case ExponentialSmoothingMethod.Double:
                    this.Parameters = new DataAnalysis.ParameterVector(
                        new string[] { "alpha", "gamma" }, fitter.Curve.Parameters, po, tdist);
                    break;
            }
            
        }

        public override string Summarize(SummaryOptions options)
        {
            StringBuilder b = new StringBuilder();

            FillModelBasicsSummary(b);

            // Fit statistics and parameters are appended only after a fit; otherwise the summary
            // holds just the model basics.
            if (this.Fitted)
            {
                b.AppendFormat("Log-likelihood: {0,12:F4}", 
                    this.LogLikelihood);
                b.AppendFormat(
                    "AIC:            {0,12:F2}        " +
                    "BIC:            {1,12:F2}", 
                    this.GetAkaikeInformationCriterion(), this.GetBayesianInformationCriterion());

                b.AppendLine(SummaryConstants.ParametersBanner);

                FillParametersSummary(b, this.Parameters);                
            }


            return b.ToString();
        }
        
        /// <summary>
        /// Gets a prediction of model variable(s) for the next steps.
        /// </summary>
        /// <param name="steps">Number of steps to predict.</param>
        /// <returns>Predicted values as a vector.</returns>
        public override Vector<double> Forecast(int steps)
        {
            // Predict rebuilds the smoothing over the whole series with the fitted parameters
            // before it projects forward.
            return this.fittedCurve.Predict(steps);
        }

        /// <summary>
        /// Adds Predict to a nonlinear curve, so the fitted parameters can be projected past the
        /// end of the data.
        /// </summary>
        private abstract class ExponentialSmoothingCurve : NonlinearCurve
        {
            public ExponentialSmoothingCurve(int numberOfParameters)
                : base(numberOfParameters)
            {
            }

            /// <summary>
            /// Predicts values across a specified number of periods.
            /// </summary>
            /// <param name="periods">The number of periods for which forecasts are
            /// needed.</param>
            public abstract double[] Predict(int periods);
        }

        private class SingleExponetialSmoothingCurve : ExponentialSmoothingCurve
        {
            /// <summary>
            /// lp[i] is the smoothed level built from observations before i, seeded with y[0]; dl
            /// is the running derivative of that level with respect to alpha.
            /// </summary>
            Vector<double> lp, y;
            double dl;

            public SingleExponetialSmoothingCurve(Vector<double> y)
                : base(1)
            {
                this.y = y;

                lp = Vector.Create<double>(y.Length);
                lp[0] = y[0];

                this.Parameters[0] = 0.25;
            }

            public override double[] Predict(int periods)
            {
                var forcs = new double[periods];
                if (periods == 0)
                {
                    return forcs;
                }

                double alpha = this.Parameters[0];
                // Rebuilds each level from the data, then forcs[0] folds in the last observation.
                // Example: alpha 0.5 and y = 2, 4 give levels 2, 2 and a forecast of 0.5 × 4 + 0.5
                // × 2 = 3.
                for (int i = 1; i < this.y.Length; i++)
                {
                    this.lp[i] = alpha * this.y[i - 1] + (1 - alpha) * this.lp[i - 1];
                }

                forcs[0] = alpha * this.y[this.y.Length - 1] + (1 - alpha) * this.lp[this.y.Length - 1];
                for (int i = 1; i < forcs.Length; i++)
                {
                    // Single smoothing has no trend, so every later forecast is the same last level.
                    forcs[i] = forcs[i - 1];
                }
                return forcs;
            }

            public override double ValueAt(double x)
            {
                double a = this.Parameters[0];
                var ix = (int)x;
                // Writes lp[ix] from lp[ix - 1], so lp[ix - 1] must already come from the call at
                // ix - 1; the returned level is the forecast of y[ix].
                this.lp[ix] = a * this.y[ix - 1] + (1 - a) * this.lp[ix - 1];
                return lp[ix];
            }

            public override void FillPartialDerivatives(double x,
                DenseVector<double> derivatives)
            {
                double al = this.Parameters[0];
                var ix = (int)x;

                // Derivative with respect to alpha, carrying the previous level's own dependence
                // on alpha; index 1 starts the recursion from the fixed first level.
                if (ix == 1) this.dl = 0;
                // At ix 1 this gives y[0] - lp[0] = 0, because lp[0] is y[0].
                this.dl = this.y[ix - 1] - this.lp[ix - 1] + (1 - al) * this.dl;
                derivatives[0] = this.dl;
            }
        }

        private class DoubleExponentialSmoothingCurve : ExponentialSmoothingCurve
        {
            /// <summary>
            /// lpl holds the level and tpr the trend, both seeded at index 0 by the constructor.
            /// </summary>
            Vector<double> lpl, tpr, y;
            /// <summary>
            /// nlfor and pn carry the alpha-derivatives of the previous level and trend, and osBet
            /// and goE their derivatives with respect to the second parameter; teGr, land, p_b and
            /// dir hold the same four for the current index until they are shifted back.
            /// </summary>
            double nlfor;
            double teGr;
            double osBet;
            double p_b;
            double land;
            double pn;
            double dir;
            double goE;

            public DoubleExponentialSmoothingCurve(Vector<double> y, ExponentialSmoothingTrendEstimator epr)
                : base(2)
            {
                this.y = y;

                this.lpl = Vector.Create<double>(y.Length);
                this.lpl[0] = y[0];

                this.tpr = Vector.Create<double>(y.Length);                
                // Initial trend choices. Example: y = 1, 3, 4, 7 gives 2 for Initial, 1.5 for
                // Initial2, 2 for Initial3 and 2 for Complete; Initial needs two observations,
                // which FitCore guarantees.
                switch (epr)
                {
                    case ExponentialSmoothingTrendEstimator.Initial:
                        this.tpr[0] = y[1] - y[0];
                        break;

                    case ExponentialSmoothingTrendEstimator.Initial2:
                        if (y.Length < 3)
                        {
                            throw new InsufficientDataException(3, y.Length);
                        }
                        this.tpr[0] = 0.5 * (y[2] - y[0]);
                        break;

                    case ExponentialSmoothingTrendEstimator.Initial3:
                        if (y.Length < 4)
                        {
                            throw new InsufficientDataException(4, y.Length);
                        }
                        this.tpr[0] = 1.0 / 3.0 * (y[3] - y[0]);
                        break;

                    case ExponentialSmoothingTrendEstimator.Complete:
                        this.tpr[0] = (y[y.Length - 1] - y[0]) / (y.Length - 1);
                        break;
                }
            }

            public override double[] Predict(int periods)
            {
                var forces = new double[periods];

                double al = this.Parameters[0];
                double be = this.Parameters[1];

                // The level blends the current observation with the previous level plus trend, and
                // the trend blends the latest level change with the previous trend; forecasts then
                // add one trend per step to the last level. Example: last level 10 and trend 2
                // give 12, 14, 16.
                for (int i = 1; i < this.y.Length; i++)
                {
                    this.lpl[i] = al * this.y[i] + (1 - al) *
                        (this.lpl[i - 1] + this.tpr[i - 1]);
                    this.tpr[i] = be * (this.lpl[i] - this.lpl[i - 1]) +
                        (1 - be) * tpr[i - 1];
                }

                for (int i = 0; i < forces.Length; i++)
                {
                    forces[i] = this.lpl[this.y.Length - 1] + (i + 1) * this.tpr[this.y.Length - 1];
                }

                return forces;
            }

            public override double ValueAt(double x)
            {
                double al = Parameters[0];
                double go = Parameters[1];
                var ix = (int)x;

                // Updates index ix with y[ix] but returns the forecast made at index ix - 1, which
                // is the value compared with y[ix]; index ix - 1 must already be filled by the
                // call at ix - 1.
                this.lpl[ix] = al * this.y[ix] + (1 - al) * (this.lpl[ix - 1] +
                    this.tpr[ix - 1]);
                this.tpr[ix] = go * (this.lpl[ix] - this.lpl[ix - 1]) +
                    (1 - go) * this.tpr[ix - 1];

                return lpl[ix - 1] + tpr[ix - 1];
            }

            public override void FillPartialDerivatives(double x, DenseVector<double> derivatives)
            {
                double al = this.Parameters[0];
                double be = this.Parameters[1];
                var ix = (int)x;

                // The level and trend at index 0 do not depend on the parameters, so all the
                // derivatives restart at zero.
                if (ix == 1)
                {
                    this.nlfor = 0;
                    this.osBet = 0;
                    this.pn = 0;
                    this.goE = 0;
                }



                // Reads lpl[ix], so ValueAt must already have run for the same x; each line
                // differentiates the level or trend recursion by the chain rule, using the
                // previous index's derivatives.
                this.teGr = this.y[ix] - (this.lpl[ix - 1] + this.tpr[ix - 1]) +
                    (1 - al) * (this.nlfor + pn);
                this.p_b = (1 - al) * (this.osBet + this.goE);
                this.land = be * (this.teGr - this.nlfor) + (1 - be) * this.pn;
                this.dir = this.lpl[ix] - this.lpl[ix - 1] - this.tpr[ix - 1] +
                    be * (this.p_b - this.osBet) + (1 - be) * this.goE;

                // The forecast is lpl[ix-1] + tpr[ix-1], so its derivatives are sums of the
                // previous-index values, taken before they are shifted.
                derivatives[0] = this.nlfor + this.pn;
                derivatives[1] = this.osBet + this.goE;

                this.nlfor = this.teGr;
                this.osBet = this.p_b;
                this.pn = this.land;
                this.goE = this.dir;
            }
        }
    }
}
