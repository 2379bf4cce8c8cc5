using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Curves.Optimization;
using Extreme.Statistics;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Provides a base class for curve fitters.
    /// </summary>
    public abstract class CurveFitter
    {
        Vector<double> xValues;
        Vector<double> yValues;
        Vector<double> weights;

        Vector<double> initialGuess;

        Vector<double> scaleVector;

        DenseVector<double> residuals;
        DenseVector<double> solution;
        SymmetricMatrix<double> varianceCovarianceMatrix;
        double standardError;

        /// <summary>
        /// The user-set function. currentWeightFunction records which function the cached weights
        /// were last computed with; when the two are the same object the cache is current.
        /// </summary>
        Func<double, double, double> weightFunction;

        Func<double, double, double> currentWeightFunction;

        /// <summary>
        /// When implemented in a derived class, gets or sets the curve to which the data points are to be fitted.
        /// </summary>
        /// <value>The curve whose shape parameters will be modified to best fit the supplied data points.</value>
        /// <remarks>
        /// <para>
        /// This property can be used to set the curve to be fitted to the data, and when the curve fit algorithm
        /// terminates, it will be set to the best-fit curve (its individual parameters are modified) of the type
        /// specified. For example, assume that you have double-peaked data with x-values in an array called
        /// <c>xValues</c> and y-values in an array called <c>yValues</c>. Execute the code:
        /// </para>
        /// <para>
        /// <c>CurveFitter fitter = new IterativeCurveFitter();</c><br/>
        /// <c>fitter.Curve = new DoubleGaussianCurve();</c><br/>
        /// <c>fitter.XValues = xValues;</c><br/>
        /// <c>fitter.YValues = yValues;</c><br/>
        /// <c>DoubleGaussianCurve dgCurve = (DoubleGaussianCurve)fitter.Fit()</c>
        /// </para>
        /// <para>
        /// The curve to be fitted is typically an uninitialized object of the type for which you seek
        /// parameters. Alternatively the curve may have been initialized by other means, for instance
        /// automatically, and used to initialize the fit.
        /// </para>
        /// </remarks>
        public abstract Curve Curve
        {
            get;
            set;
        }

        /// <summary>
        /// When implemented in a derived class, returns the bandwidths of the prediction interval of a new y-value at the specified x-value.
        /// </summary>
        /// <param name="x">The position where the prediction bandwidths should be calculated.</param>
        /// <param name="confidenceLevel">The confidence level for the bandwidths.</param>
        /// <returns>The prediction bandwidths of a new y-value at the specified x-value.</returns>
        /// <remarks>
        /// <para>
        /// If <em>f</em> is the curve value at the position <em>x</em>, the prediction bandwidths 
        /// define the potentially asymmetric interval <em>f</em> - <c>bandwidths.Down</c>
        /// to <em>f</em> + <c>bandwidths.Up</c> that includes a new data point with the 
        /// probability specified by the <paramref name="confidenceLevel"/> argument.
        /// </para>
        /// <para>
        /// In order to get prediction bandwidths, the curve must be fitted using
        /// the <see cref="Fit">Fit()</see> method.
        /// </para>
        /// </remarks>
        public abstract double GetPredictionBandwidth(double x, double confidenceLevel);

        /// <summary>
        /// When implemented in a derived class, returns the bandwidths of the confidence interval for the population mean at the specified x-value.
        /// </summary>
        /// <param name="x">The position where the confidence bandwidths should be calculated.</param>
        /// <param name="confidenceLevel">The confidence level for the bandwidths.</param>
        /// <returns>The value of the bandwidths of the confidence interval for the population mean at the specified x-value.</returns>
        /// <remarks>
        /// <para>
        /// If <em>f</em> is the curve value at the position <em>x</em>, the confidence bandwidths 
        /// define the potentially asymmetric interval <em>f</em> - <c>bandwidths.Down</c>
        /// to <em>f</em> + <c>bandwidths.Up</c> that includes the true regression curve value with 
        /// the probability specified by the <paramref name="confidenceLevel"/> argument.
        /// </para>
        /// <para>
        /// In order to get confidence bandwidths, the curve must be fitted using
        /// the <see cref="Fit">Fit()</see> method.
        /// </para>
        /// </remarks>
        public abstract double GetConfidenceBandwidth(double x, double confidenceLevel);

        /// <summary>
        /// Determines the best-fit curve for the data set and returns it.
        /// </summary>
        /// <returns>The best-fit curve.</returns>
        /// <remarks>
        /// <para>
        /// This method can be called after the settings of the fitter have been made, to
        /// compute the best-fit curve.
        /// </para>
        /// </remarks>
        protected abstract Curve ComputeFit(
            ref DenseVector<double> solution,
            ref SymmetricMatrix<double> varianceCovarianceMatrix,
            ref double standardError);

        /// <summary>
        /// Initializes a new instance of the <see cref="CurveFitter" /> class.
        /// </summary>
        protected CurveFitter()
        {
        }

        /// <summary>
        /// Scale the specified vector using the current scaling vector.
        /// </summary>
        /// <param name="vector">The vector to scale.</param>
        protected void Scale(DenseVector<double> vector)
        {
            CF.O(vector, "vector");

            // A null scale vector means no scaling, and the vector is returned unchanged.
            if (scaleVector != null)
                vector.ElementwiseDivideInPlace(scaleVector);
        }

        /// <summary>
        /// Scales the specified vector using the current scaling vector.
        /// </summary>
        /// <param name="vector">The vector.</param>
        /// <returns>The scaled vector.</returns>
        protected Vector<double> Scale(Vector<double> vector)
        {
            CF.O(vector, "vector");

            // The input is not changed: ToDenseVector produces the vector that is divided and
            // returned.
            if (scaleVector != null)
                vector = vector.ToDenseVector().ElementwiseDivideInPlace(scaleVector);

            return vector;
        }

        /// <summary>
        /// Unscales the specified vector using the current scaling vector.
        /// </summary>
        /// <param name="vector">The vector to scale.</param>
        protected void Unscale(DenseVector<double> vector)
        {
            CF.O(vector, "vector");

            if (scaleVector != null)
                vector.ElementwiseMultiplyInPlace(scaleVector);
        }

        /// <summary>
        /// Unscales the specified vector using the current scaling vector.
        /// </summary>
        /// <param name="vector">The vector.</param>
        /// <returns>The unscaled vector.</returns>
        protected Vector<double> Unscale(Vector<double> vector)
        {
            CF.O(vector, "vector");

            if (scaleVector != null)
                vector = vector.ToDenseVector().ElementwiseMultiplyInPlace(scaleVector);

            return vector;
        }

        /// <summary>
        /// Gets or sets the initial guess at the solution vector for an iterative solution algorithm.
        /// </summary>
        /// <value>The initial guess.</value>
        public Vector<double> InitialGuess
        {
            get
            {
                // A dense copy is returned, so changing the result does not change the stored
                // guess.
                if (initialGuess != null)
                    return initialGuess.ToDenseVector();
                else
                    return initialGuess;
            }
            set
            {
                initialGuess = value;
            }
        }

        /// <summary>
        /// Gets or sets the x values of the data set.
        /// </summary>
        /// <value>The x values of the data set.</value>
        public Vector<double> XValues
        {
            get { return xValues; }
            set
            {
                xValues = value;
                currentWeightFunction = null;
            }
        }

        /// <summary>
        /// Gets or sets the y values of the data set.
        /// </summary>
        /// <value>The y values of the data set.</value>
        public Vector<double> YValues
        {
            get { return yValues; }
            set
            {
                yValues = value;
                currentWeightFunction = null;
            }
        }

        /// <summary>
        /// Gets or sets the scale vector that determines the relative scaling of unknowns in the equation system.
        /// </summary>
        /// <value>A vector with the same length as the parameters vector <see cref="XValues"/>.</value>
        /// <remarks>
        /// <para>
        /// When the unknowns in the equation system are of widely different orders of magnitude,
        /// the linear equation solver will have problems with precise solutions. There are two
        /// ways to resolve this problem. One is to scale the unknowns, the other is to use
        /// an <see cref="IterativeCurveFitter">iterative</see> fitter (the latter is the preferred
        /// approach). The value of this property has no meaning when using an
        /// iterative solver.
        /// </para>
        /// <para>
        /// For each element in this vector, the corresponding equation that is to be fitted is
        /// divided by the value. As a consequence, all elements must thus be
        /// strictly positive floating point numbers different from zero.
        /// </para>
        /// <para>
        /// If the vector has less elements than the number of parameters in the least
        /// squares fit, the vector is padded with the last value; i.e. it behaves as if
        /// it had an infinite number of trailing elements of the same value as the last.
        /// </para>
        /// </remarks>
        public Vector<double> ScaleVector
        {
            get
            {
                // With no scale vector set but an initial guess present, ones of the guess length
                // are reported. The scaleVector field stays null, so Scale and Unscale still do
                // nothing.
                if (scaleVector == null && InitialGuess != null)
                    return Vector.CreateConstant<double>(InitialGuess.Length, 1.0);

                return scaleVector;
            }
            set
            {
                scaleVector = value;
            }
        }

        /// <summary>
        /// The vector of weights assigned to each data point in the curve fit. The weights determine the scaling of errors.
        /// </summary>
        /// <value>A vector with the same length as the parameters vector <see cref="XValues"/>.</value>
        /// <remarks>
        /// If <see cref="WeightFunction"/> is non-null, this property will be computed from
        /// the function specified, otherwise this value is optionally specified
        /// by the user.
        /// </remarks>
        public Vector<double> WeightVector
        {
            get
            {
                // Weights are computed lazily and cached. They are recomputed when the
                // function object has changed or when XValues or YValues are set.
                if (WeightFunction != null)
                {
                    // A new buffer is sized from xValues on each recomputation; xValues and
                    // yValues must already be set before this is read.
                    if (weightFunction != currentWeightFunction)
                    {
                        weights = Vector.Create<double>(xValues.Length);
                        for (int i = 0; i < xValues.Length; i++)
                            weights[i] = WeightFunction(xValues[i], yValues[i]);

                        currentWeightFunction = weightFunction;
                    }
                }

                // If there are no weights, assume that all weights are 1
                if (weights == null)
                    return Vector.CreateConstant<double>(xValues.Length, 1.0);

                return weights;
            }
            set
            {
                // Explicit weights turn the weight function off, and clearing the cache marker
                // keeps a later function from being taken as already applied.
                weights = value;
                weightFunction = null;
                currentWeightFunction = null;
            }
        }

        /// <summary>
        /// Gets or sets the weight function that defines the weight of data points as a function of <em>x</em> and <em>y</em>.
        /// </summary>
        /// <value>A function that returns the weight of a data point (x, y) as a function of x and y.</value>
        /// <remarks>
        /// <para>
        /// The weight function returns a number that determines the influence of a particular data point
        /// in the fit. The function is typically used to increase the influence of lower data points, that
        /// otherwise would be weighted equally.
        /// </para>
        /// <para>
        /// Setting the weight function overrides the <see cref="WeightVector"/> property.
        /// </para>
        /// </remarks>
        public Func<double, double, double> WeightFunction
        {
            get { return weightFunction; }
            set
            {
                // Setting a new function makes the cache stale, so the next WeightVector read
                // recomputes it. Setting the same function again keeps the cache.
                if (value != currentWeightFunction)
                    currentWeightFunction = null;

                if (value == null && weightFunction != null)
                    weights = null;

                weightFunction = value; 
            }
        }

        /// <summary>
        /// Gets the residuals of the data from the best-fit curve.
        /// </summary>
        /// <value>The vector of residuals of the fit.</value>
        /// <remarks>
        /// The residual is the vector of differences between each data point's y value and the corresponding
        /// y value on the best-fit curve.
        /// </remarks>
        public DenseVector<double> Residuals
        {
            get
            {
                return residuals;
            }
        }

        /// <summary>
        /// Gets a vector with the best-fit curve parameter values.
        /// </summary>
        /// <value>The curve's parameter values.</value>
        public DenseVector<double> BestFitParameters
        {
            get
            {
                // A fresh copy of the curve's current parameters, so changing it does not change
                // the curve.
                return Vector.Create<double>(Curve.Parameters.ToArray());
            }
        }

        /// <summary>
        /// Returns the square root of the model error variance.
        /// </summary>
        /// <value>The square root of the model error variance.</value>
        /// <remarks>
        /// <para>
        /// The standard error is the residual sum of squares divided by the degrees of freedom
        /// in the correlation.
        /// </para>
        /// <para>
        /// In order to get the standard error, the curve must be fitted using
        /// the <see cref="Fit">Fit()</see> method.
        /// </para>
        /// </remarks>
        public double StandardError
        {
            get
            {
                return standardError;
            }
        }

        /// <summary>
        /// Returns the variance-covariance matrix of the best-fit curve parameters.
        /// </summary>
        /// <returns>The variance-covariance matrix.</returns>
        /// <remarks>
        /// <para>
        /// The diagonal elements of the variance-covariance matrix are the variances of the
        /// respective curve parameters. The off-diagonal elements are the covariances. The
        /// square roots of the diagonal elements <see cref="GetStandardDeviations">gives
        /// the curve parameter standard deviations</see>.
        /// </para>
        /// <para>
        /// In order to get the variances, the curve must be fitted using
        /// the <see cref="Fit">Fit()</see> method.
        /// </para>
        /// </remarks>
        public SymmetricMatrix<double> GetVarianceCovarianceMatrix()
        {
            return varianceCovarianceMatrix;
        }

        /// <summary>
        /// Computes the bandwidths of the prediction interval of a new y-value at the specified x-value, with the default confidence level (95%).
        /// </summary>
        /// <param name="x">The position where the prediction bandwidths should be calculated.</param>
        /// <returns>The bandwidths of the prediction interval of a new y-value at the specified x-value.</returns>
        /// <remarks>
        /// <para>
        /// If <em>f</em> is the curve value at the position <em>x</em>, the prediction bandwidths 
        /// define the potentially asymmetric interval <em>f</em> - <c>bandwidths.Down</c>
        /// to <em>f</em> + <c>bandwidths.Up</c> that includes a new data point with a 
        /// probability of 95%.
        /// </para>
        /// <para>
        /// In order to get prediction bandwidths, the curve must be fitted using
        /// the <see cref="Fit">Fit()</see> method.
        /// </para>
        /// <para>
        /// The bandwidths of the prediction interval depends on the extrapolation
        /// range; i.e. the distance in <em>x</em> to the range of data points used
        /// in the fit. For points within the interval known to the fit, the bandwidths
        /// are much smaller than at points outside the interval.
        /// </para>
        /// </remarks>
        public double GetPredictionBandwidth(double x)
        {
            return GetPredictionBandwidth(x, 0.95);
        }

        /// <summary>
        /// Computes the bandwidths of the confidence interval for the population mean at the specified x-value, with the default confidence level (95%).
        /// </summary>
        /// <param name="x">The position where the confidence bandwidths should be calculated.</param>
        /// <returns>The bandwidths of the confidence interval for the population mean at the specified x-value.</returns>
        /// <remarks>
        /// <para>
        /// If <em>f</em> is the curve value at the position <em>x</em>, the confidence bandwidths 
        /// define the potentially asymmetric interval <em>f</em> - <c>bandwidths.Down</c>
        /// to <em>f</em> + <c>bandwidths.Up</c> that includes the true regression curve value with 
        /// a probability of 95%.
        /// </para>
        /// <para>
        /// In order to get confidence bandwidths, the curve must be fitted using
        /// the <see cref="Fit">Fit()</see> method.
        /// </para>
        /// <para>
        /// The bandwidths of the confidence interval depends on the extrapolation
        /// range; i.e. the distance in <em>x</em> to the range of data points used
        /// in the fit. For points within the interval known to the fit, the bandwidths
        /// are much smaller than at points outside the interval.
        /// </para>
        /// </remarks>
        public double GetConfidenceBandwidth(double x)
        {
            return GetConfidenceBandwidth(x, 0.95);
        }

        public Vector<double> GetStandardDeviations()
        {
            // Standard deviations are the square roots of the variance diagonal. Before Fit has
            // run the matrix is null and this call fails.
            return Vector.Sqrt<double>(varianceCovarianceMatrix.GetDiagonal());
        }

        /// <summary>
        /// Computes the best-fit curve and returns it.
        /// </summary>
        /// <returns>The best-fit curve of the class specified by the <see cref="Curve" /> property. Several statistical properties are also available.</returns>
        /// <exception cref="InvalidOperationException">One or more required fit properties haven't been set.</exception>
        /// <exception cref="DimensionMismatchException"><paramref name="XValues"/> and <paramref name="YValues"/> are not the same length.</exception>
        /// <exception cref="InsufficientDataException">The number of points in the data set is not sufficient to determine the number of parameters in the curve.</exception>
        /// <remarks>
        /// <para>
        /// All outputs (best fit parameters, standard deviations, residuals, etc.) are computed and can be obtained from the instance of <see cref="Curve" />.
        /// </para>
        /// </remarks>
        public Curve Fit()
        {
            // The checks run in this order: missing inputs, then mismatched lengths, then too few
            // points. They all run before any result field is changed.
            if (XValues == null)
                throw PropertyNotSet("XValues");

            if (YValues == null)
                throw PropertyNotSet("YValues");

            if (this.Curve == null)
                throw PropertyNotSet("Curve");

            if (XValues.Length != YValues.Length)
                throw DF.BB("XValues", "YValues");

            // Equal counts are allowed, for example 3 points for 3 parameters, which gives an
            // exact fit with no degrees of freedom left.
            if (XValues.Length < Curve.Parameters.Count)
                throw new InsufficientDataException("The number of data points must be greater than or equal to the number of curve parameters.",
                    Curve.Parameters.Count, XValues.Length);

            // Residuals are reset to zeros of the data length before ComputeFit fills them. The
            // fitted curve then replaces Curve.
            residuals = Vector.Create<double>(XValues.Length);
            Curve = ComputeFit(ref solution, ref varianceCovarianceMatrix, ref standardError);
            return Curve;
        }

        private static InvalidOperationException PropertyNotSet(string name)
        {
            return new InvalidOperationException(
                string.Format(System.Globalization.CultureInfo.CurrentCulture,
                Resources.GetString("fitPropertyNotSet"), name));
        }
    }
}
