using System;

using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.DataAnalysis;
using System.Linq;

namespace Extreme.Statistics.TimeSeriesAnalysis
{
    /// <summary>
    /// Base class for time series models.
    /// </summary>
    public abstract partial class TimeSeriesModel : DataAnalysis.Models.Model, ITimeSeriesModel
    {
        /// <summary>
        /// Creates a new <see cref="TimeSeriesModel"/> object.
        /// </summary>
        protected TimeSeriesModel()
            : base(DataAnalysis.Models.ModelInput.FromRows(), DataAnalysis.Models.ModelStatus.Empty)
        {
        }

        /// <summary>
        /// Gets the residuals of the model.
        /// </summary>
        public Vector<double> Residuals
        {
            get
            {
                // Every fitted quantity except StandardError and the fixed-parameter adjustment
                // goes through ThrowIfEmpty, so reading it before the model has been fitted throws
                // instead of returning an unset value.
                this.ThrowIfEmpty();

                return residuals;
            }
            protected internal set
            {
                // Derived models assign this during fitting; the getter hands back the stored
                // vector as is.
                residuals = value;
            }
        }
        Vector<double> residuals;

        /// <summary>
        /// Gets the predicted time series.
        /// </summary>
        public Vector<double> Predictions
        {
            get
            {
                this.ThrowIfEmpty();

                return predictions;
            }
            protected internal set
            {
                predictions = value;
            }
        }
        Vector<double> predictions;

        /// <summary>
        /// Gets the residual sum of squares of the model.
        /// </summary>
        public double ResidualSumOfSquares
        {
            get
            {
                this.ThrowIfEmpty();

                return residualSumOfSquares;
            }
            protected internal set
            {
                residualSumOfSquares = value;
            }
        }

        double residualSumOfSquares;

        /// <summary>
        /// Gets the standard error of the model.
        /// </summary>
        public double StandardError
        {
            // Unlike the other fit measures this getter skips ThrowIfEmpty, so on an unfitted
            // model it returns the default 0 rather than throwing.
            get
            {
                return standardError;
            }
            protected internal set
            {
                standardError = value;
            }
        }

        double standardError;

        /// <summary>
        /// Gets the degrees of freedom (number of parameters).
        /// </summary>
        public int DegreesOfFreedom
        {
            get
            {
                this.ThrowIfEmpty();

                return degreesOfFreedom;
            }
            protected internal set
            {
                degreesOfFreedom = value;
            }
        }

        int degreesOfFreedom;

        /// <summary>
        /// Gets the degrees of freedom adjustment resulting from estimating fixed parameters.
        /// </summary>
        int ITimeSeriesModel.DegreesOfFreedomAdjustment
        {
            get
            {
                return degreesOfFreedomAdjustment;
            }
        }

        /// <summary>
        /// Counts fixed parameters that were estimated outside the parameter vector; the
        /// information criteria add it to the parameter count.
        /// </summary>
        internal int degreesOfFreedomAdjustment;

        /// <summary>
        /// Gets the model parameter list.
        /// </summary>
        public ParameterVector Parameters
        {
            get
            {
                this.ThrowIfEmpty();

                return parameters;
            }
            protected set
            {
                parameters = value;
            }
        }


        ParameterVector parameters;

        /// <summary>
        /// Gets the parameter values.
        /// </summary>
        public Vector<double> ParameterValues
        {
            get
            {
                this.ThrowIfEmpty();

                // The values come from the parameter vector, so this throws on an unfitted model
                // just like Parameters.
                return parameters.Values;
            }
        }

        /// <summary>
        /// Gets or sets the time series on which the model is estimated
        /// </summary>
        public Vector<double> TimeSeries
        {
            get
            {
                // The series is kept as the model's target data rather than in a field of its own,
                // so setting it fills the targets and reading it reads them back.
                return Data.Targets.AsVector<double>();
            }
            set
            {
                Data.Targets.Populate(value);
            }
        }

        /// <summary>
        /// Returns a forecast for the next data point.
        /// </summary>
        /// <returns>The next value in the time series as predicted by the model.</returns>
        public double Forecast()
        {
            // A one-step forecast is the first element of the multi-step forecast; derived classes
            // only need to implement Forecast(int).
            return Forecast(1)[0];
        }

        /// <summary>
        /// Gets the natural logarithm of the maximized likelihood function value.
        /// </summary>
        public double LogLikelihood
        {
            get
            {
                this.ThrowIfEmpty();

                return logLikelihood;
            }
            protected internal set
            {
                logLikelihood = value;
            }
        }

        double logLikelihood;

        /// <summary>
        /// Gets the covariance matrix of the parameter estimates.
        /// </summary>
        public SymmetricMatrix<double> CovarianceMatrix
        {
            get
            {
                this.ThrowIfEmpty();

                return parameters.CovarianceMatrix;
            }
        }

        /// <summary>
        /// Returns the Akaike Information Criterion value for the model.
        /// </summary>
        public virtual double GetAkaikeInformationCriterion()
        {
            this.ThrowIfEmpty();

            // AIC = 2(p - ln L), where p is the parameter count plus the fixed-parameter
            // adjustment. Example: 3 parameters, adjustment 0, log-likelihood -100 gives 2·(3 +
            // 100) = 206.
            return 2 * (parameters.Length + degreesOfFreedomAdjustment - LogLikelihood);
        }

        /// <summary>
        /// Returns the Bayesian Information Criterion for the model.
        /// </summary>
        public virtual double GetBayesianInformationCriterion()
        {
            this.ThrowIfEmpty();

            // BIC = -2 ln L + p ln N. With N = 100 observations the same model gives 200 + 3·ln
            // 100 ≈ 213.8, so BIC penalizes each extra parameter more than AIC once N exceeds
            // about e².
            return -2.0 * LogLikelihood + (parameters.Length + degreesOfFreedomAdjustment) * Math.Log(NumberOfObservations);
        }

        /// <summary>
        /// Returns a forecast for a given number of periods or data points ahead.
        /// </summary>
        /// <param name="steps">The number of steps to predict ahead.</param>
        /// <returns></returns>
        public abstract Vector<double> Forecast(int steps);
    }
}
