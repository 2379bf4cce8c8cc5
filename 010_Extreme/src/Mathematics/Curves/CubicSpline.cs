using System;
using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Represents a set of cubic piecewise polynomials defined by its coefficients, 
    /// orders, and knots.
    /// </summary>    
    public class CubicSpline : PiecewiseCurve
    {
        // Class members
        #region Fields
        Collections.Array1D<double> yDoublePrimes;
        Collections.Array1D<double> yPrimeValues;
        CubicSplineKind kind;
        bool requiresRecalculation = true;
        const double oneSixth = 1.0 / 6.0;
        #endregion


        // Constructors
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// x and y values.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        /// <remarks>Unless the vectors are represented by an internal class, 
        /// an internal copy of the parameter vector is created and used in subsequent
        /// calculations.</remarks>
        public CubicSpline(double[] xValues, double[] yValues)
            : base(xValues, yValues)
        {
            // The kind-less constructors always fit a natural spline.
            FitNatural();
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// x and y values.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        /// <param name="kind">The kind of cubic spline to fit.</param>
        /// <remarks>Unless the vectors are represented by an internal class, 
        /// an internal copy of the parameter vector is created and used in subsequent
        /// calculations.</remarks>
        public CubicSpline(double[] xValues, double[] yValues, 
            CubicSplineKind kind)
            : base(xValues, yValues)
        {
            FitToDataPoints(kind, true);
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// x and y values.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>        
        public CubicSpline(IList<double> xValues, IList<double> yValues)
            : base(xValues, yValues, new double[] { })
        {
            FitNatural();
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// x and y values.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>        
        /// <param name="kind">The kind of cubic spline to fit.</param>
        public CubicSpline(IList<double> xValues, IList<double> yValues,
            CubicSplineKind kind)
            : base(xValues, yValues, new double[] { })
        {
            FitToDataPoints(kind, true);
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// data points.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        public CubicSpline(IList<Point> dataPoints)
            : base(dataPoints, new double[] { })
        {
            FitNatural();
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// data points.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <param name="kind">The kind of cubic spline to fit.</param>
        public CubicSpline(IList<Point> dataPoints, CubicSplineKind kind)
            : base(dataPoints, new double[] { })
        {
            FitToDataPoints(kind, true);
        }
        
        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// x and y values, and specifying the derivative at the endpoints of the
        /// spline.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        /// <param name="leftDerivative">The derivative at the left endpoint of the
        /// spline.</param>
        /// <param name="rightDerivative">The derivative at the right endpoint of the
        /// spline.</param>
        public CubicSpline(double[] xValues, double[] yValues,
            double leftDerivative, double rightDerivative)
            : base(xValues, yValues, new double[] { leftDerivative, rightDerivative })
        {
            FitClamped();
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// x and y values, and specifying the derivative at the endpoints of the
        /// spline.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>        
        /// <param name="leftDerivative">The derivative at the left endpoint of the
        /// spline.</param>
        /// <param name="rightDerivative">The derivative at the right endpoint of the
        /// spline.</param>
        public CubicSpline(IList<double> xValues, IList<double> yValues,
            double leftDerivative, double rightDerivative)
            : base(xValues, yValues, new double[] { leftDerivative, rightDerivative })
        {
            FitClamped();
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// data points, and specifying the derivative at the endpoints of the
        /// spline.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <param name="leftDerivative">The derivative at the left endpoint of the
        /// spline.</param>
        /// <param name="rightDerivative">The derivative at the right endpoint of the
        /// spline.</param>
        public CubicSpline(IList<Point> dataPoints,
            double leftDerivative, double rightDerivative)
            : base(dataPoints, new double[] { leftDerivative, rightDerivative })
        {
            FitClamped();
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// x and y values, and specifying derivatives at the interpolation nodes.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        /// <param name="yPrimeValues">The first derivatives at the interpolation nodes.</param>
        /// <remarks>This constructor creates a Hermite interpolant.</remarks>
        public CubicSpline(double[] xValues, double[] yValues,
            double[] yPrimeValues)
            : base(xValues, yValues, yPrimeValues)
        {
            // The Hermite fit needs one slope per x value. The base constructor has already stored
            // these slopes after the y values.
            Utilities.CheckForNull(yPrimeValues, "yPrimeValues");
            if (xValues.Length != yPrimeValues.Length)
                throw new NonconformableArgumentException("xValues", "yPrimeValues");

            FitHermiteInterpolant();
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// x and y values, and specifying derivatives at the interpolation nodes.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        /// <param name="yPrimeValues">The first derivatives at the interpolation nodes.</param>
        /// <remarks>This constructor creates a Hermite interpolant.</remarks>
        public CubicSpline(IList<double> xValues, IList<double> yValues,
            IList<double> yPrimeValues)
            : base(xValues, yValues, yPrimeValues)
        {
            Utilities.CheckForNull(yPrimeValues, "yPrimeValues");
            if (xValues.Count != yPrimeValues.Count)
                throw new NonconformableArgumentException("xValues", "yPrimeValues");

            FitHermiteInterpolant();
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// data points, and specifying derivatives at the interpolation nodes.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <param name="yPrimeValues">The first derivatives at the interpolation nodes.</param>
        /// <remarks>This constructor creates a Hermite interpolant.</remarks>
        public CubicSpline(IList<Point> dataPoints, IList<double> yPrimeValues)
            : base(dataPoints, yPrimeValues)
        {
            FitHermiteInterpolant();
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// x and y values, as well as weights.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        /// <param name="smoothingParameter">The smoothing parameter.</param>
        /// <param name="weights">The weights.</param>
        /// <remarks>The smoothing parameter must be between zero and one. If 
        /// the parameter is one, the spline will go through all points, returning the
        /// natural spline. If it is zero, the spline will satisfy the weighted
        /// least squares approximation. In general, it will be a smoothed
        /// approximation to the points, whose degree is determined by the 
        /// smoothing parameter.</remarks>
        public CubicSpline(IList<double> xValues, IList<double> yValues,
            double smoothingParameter, IList<double> weights)
            : base(xValues, yValues, 
                ListHelper.Append(weights, smoothingParameter))
        {
            // The smoothing fit needs one weight per point, because the weights are read as a
            // block of the same length as x.
            Utilities.CheckForNull(weights, "weights");
            if (xValues.Count != weights.Count)
                throw new NonconformableArgumentException("xValues", "weights");

            FitSmoothingSpline();
        }

        /// <summary>
        /// Initializes a new instance of the CubicSpline class using the specified
        /// data points, as well as weights.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <param name="smoothingParameter">The smoothing parameter.</param>
        /// <param name="weights">The weights.</param>
        /// <remarks>The smoothing parameter must be between zero and one. If 
        /// the parameter is one, the spline will go through all points, returning the
        /// natural spline. If it is zero, the spline will satisfy the weighted
        /// least squares approximation. In general, it will be a smoothed
        /// approximation to the points, whose degree is determined by the 
        /// smoothing parameter.</remarks>
        public CubicSpline(IList<Point> dataPoints, double smoothingParameter, 
            IList<double> weights)
            : base(dataPoints, 
                ListHelper.Append(weights, smoothingParameter))
        {
            Utilities.CheckForNull(weights, "weights");
            if (dataPoints.Count != weights.Count)
                throw new NonconformableArgumentException("xValues", "weights");

            FitSmoothingSpline();
        }
        #endregion


        // Private methods
        #region Private methods

        void EnsureCalculated()
        {
            // Parameter changes only set the flag, and the fit is redone lazily on the next
            // evaluation.
            if (!requiresRecalculation)
                return;

            Recalculate();
        }

        void Recalculate()
        {
            FitToDataPoints(kind, false);
        }


        void FitToDataPoints(CubicSplineKind kind, bool throwExceptions)
        {
            switch (kind)
            {
                case CubicSplineKind.Natural:
                    FitNatural();
                    break;

                case CubicSplineKind.Akima:
                    FitAkima();
                    break;

                case CubicSplineKind.NotAKnot:
                    FitNotAKnot();
                    break;

                case CubicSplineKind.Monotonic:
                    FitMonotonic();
                    break;

                case CubicSplineKind.Hermite:
                    // Hermite and clamped fits need derivative parameters that a kind-only
                    // constructor does not supply, so they are rejected there. On refit
                    // (throwExceptions false) those parameters already exist.
                    if (throwExceptions)
                        throw new InvalidOperationException();
                    FitHermiteInterpolant();
                    break;

                case CubicSplineKind.Clamped:                
                    if (throwExceptions)
                        throw new InvalidOperationException();
                    FitClamped();
                    break;

                case CubicSplineKind.Smoothing:
                    FitSmoothingSpline();                    
                    break;

                default:
                    throw new InvalidOperationException();
            }

            // This clears the dirty flag only after a fit succeeded. An exception leaves the
            // spline marked for refitting.
            this.requiresRecalculation = false;
        }

        void FitNatural()
        {
            kind = CubicSplineKind.Natural;
            int n = NumberOfIntervals;            
            yDoublePrimes = new Collections.Array1D<double>(
                new double[n + 1], 0);
            // With a single interval both second derivatives stay zero, so the spline is the
            // straight line between the two points.
            if (n > 1)
            {
                double[] h = new double[n];
                double[] g = new double[n];
                double[] e;

                // The parameter layout is x values at 0..n, then y values at n+1..2n+1, then any
                // extra parameters from 2n+2 on.
                double x1 = parameters[0];
                double y1 = parameters[n + 1];

                for (int i = 0; i < n; i++)
                {
                    double xi = x1;
                    x1 = parameters[i + 1];
                    double yi = y1;
                    y1 = parameters[i + 1 + n + 1];
                    h[i] = x1 - xi;
                    g[i] = (y1 - yi) / h[i];
                }

                // This is the Thomas algorithm for the tridiagonal system in the interior second
                // derivatives. e[k] holds the reciprocal of the k-th pivot, and the end second
                // derivatives stay zero. For example, with h = 1 and slopes g0 = 0, g1 = 1, this
                // gives y''[1] = 6 * 1 / 4 = 1.5.
                e = new double[n];                
                e[1] = 1.0 / (2.0 * (h[0] + h[1]));
                yDoublePrimes[1] = 6.0 * (g[1] - g[0]);
                for (int k = 2; k < n; k++)
                {
                    double xk = h[k - 1];
                    e[k] = 1.0 / (2.0 * (xk + h[k]) - xk * xk * e[k - 1]);
                    yDoublePrimes[k] = 6.0 * (g[k] - g[k - 1]) - xk * yDoublePrimes[k - 1] * e[k - 1];
                }

                yDoublePrimes[n] = 0;
                yDoublePrimes[n - 1] = yDoublePrimes[n - 1] * e[n - 1];

                for (int j = n - 2; j > 0; j--)
                    yDoublePrimes[j] = (yDoublePrimes[j] - h[j] * yDoublePrimes[j + 1]) * e[j];
            }

            this.requiresRecalculation = false;
        }

        void FitClamped()
        {
            kind = CubicSplineKind.Clamped;           
            int n = NumberOfIntervals;            
            yDoublePrimes = new Collections.Array1D<double>(
                new double[n + 1], 0);

            double[] h = new double[n];
            double[] g = new double[n];

            double x1 = parameters[0];
            double y1 = parameters[n + 1];

            for (int i = 0; i < n; i++)
            {
                double xi = x1;
                x1 = parameters[i + 1];
                double yi = y1;
                y1 = parameters[i + 1 + n + 1];
                h[i] = x1 - xi;
                g[i] = (y1 - yi) / h[i];
            }

            double[] a = new double[n + 1];

            // Initialize the first row using the specified left derivative
            a[0] = 2.0 * h[0];
            // The first row is 2*h0*M0 + h0*M1 = 6*(g0 - y'0), where parameters[2n+2] is the left
            // derivative.
            yDoublePrimes[0] = 6.0 * (g[0] - this.parameters[2 * n + 2]);

            // Now find all second derivatives
            if (n > 1)
            {
                // Eliminating row 0 gives 2*(h0+h1) - h0²/(2*h0) = 1.5*h0 + 2*h1, and the right
                // side loses 0.5 times row 0's right side.
                a[1] = 1.5 * h[0] + 2.0 * h[1];
                yDoublePrimes[1] = 6.0 * (g[1] - g[0]) - 0.5 * yDoublePrimes[0];

                for (int k = 2; k < n; k++)
                {
                    double xk = h[k - 1];
                    a[k] = 2.0 * (xk + h[k]) - xk * xk / a[k - 1];
                    yDoublePrimes[k] = 6.0 * (g[k] - g[k - 1]) - xk * yDoublePrimes[k - 1] / a[k - 1];
                }
            }

            // The last row is h*M[n-1] + 2*h*M[n] = 6*(y'n - g[n-1]), using the right derivative
            // at parameters[2n+3]. After elimination its pivot is 2h - h²/a[n-1]. With n = 1 this
            // reads a[0] = 2*h0, so the pivot is 1.5*h0.
            a[n] = h[n - 1] * (2.0 - h[n - 1] / a[n - 1]);
            yDoublePrimes[n] = 6.0 * (
                this.parameters[2 * n + 3] - g[n - 1])
                - h[n - 1] * yDoublePrimes[n - 1] / a[n - 1];
            yDoublePrimes[n] /= a[n];

            // Back substitution runs down to index 0, because clamped end second derivatives are
            // unknowns, unlike in the natural fit.
            for (int j = n - 1; j >= 0; j--)
                yDoublePrimes[j] = (yDoublePrimes[j] - h[j] * yDoublePrimes[j + 1]) / a[j];

            this.requiresRecalculation = false;
        }

        void FitNotAKnot()
        {
            kind = CubicSplineKind.NotAKnot;
            int n = NumberOfIntervals;            
            yDoublePrimes = new Collections.Array1D<double>(
                new double[n + 1], 0);

            // Two points give a straight line, with zero second derivatives.
            if (n == 1)
            {
                yDoublePrimes[0] = yDoublePrimes[1] = 0;
                this.requiresRecalculation = false;
                return;
            }
            else if (n == 2)
            {
                double d0 = this.parameters[1] - this.parameters[0];
                double d1 = this.parameters[2] - this.parameters[1];
                double s0 = (parameters[4] - parameters[3]) / d0;
                double s1 = (parameters[5] - parameters[4]) / d1;
                yDoublePrimes[0] = yDoublePrimes[1] = yDoublePrimes[2] =
                    2.0 * (s1 - s0) / (d1 + d0);
                this.requiresRecalculation = false;
                return;
            }

            double[] h = new double[n];
            double[] g = new double[n];

            // Get the interval sizes and slopes
            double x1 = parameters[0];
            double y1 = parameters[n + 1];
            for (int i = 0; i < n; i++)
            {
                double xi = x1;
                x1 = this.parameters[i + 1];
                double yi = y1;
                y1 = this.parameters[i + 1 + n + 1];
                h[i] = x1 - xi;
                g[i] = (y1 - yi) / h[i];
            }

            // Create the linear system matrix A (pentadiagonal) & rhs
            BandMatrix<double> A = Matrix.CreateBanded<double>(n + 1, n + 1, 2, 2);
            DenseVector<double> b = Vector.Create<double>(n + 1);

            // Create first and last rows of A
            A[0, 0] = -h[1];
            A[0, 1] = h[1] + h[0];
            A[0, 2] = -h[0];
            for (int i = 1; i < n; i++)
            {
                A[i, i - 1] = h[i - 1];
                A[i, i] = 2.0 * (h[i - 1] + h[i]);
                A[i, i + 1] = h[i];
                b[i] = 6.0 * (g[i] - g[i - 1]);
            }
            A[n, n - 2] = -h[n - 1];
            A[n, n - 1] = h[n - 2] + h[n - 1];
            A[n, n] = -h[n - 2];

            // Solve the linear system in place
            A.Solve(b, true);

            // Copy the solution to the y'' vector
            b.CopyTo(this.yDoublePrimes.Values, this.yDoublePrimes.Offset);
            
            this.requiresRecalculation = false;
        }

        void FitMonotonic()
        {
            kind = CubicSplineKind.Monotonic;
            int n = NumberOfIntervals;
            yDoublePrimes = new Collections.Array1D<double>(
                new double[n + 1], 0);

            if (n == 1)
            {
                yDoublePrimes[0] = yDoublePrimes[1] = 0;
                this.requiresRecalculation = false;
                return;
            }

            // This is a monotone slope estimate that stores first derivatives. At this point
            // deltaXnextNext holds the first secant slope, deltaX the second, and deltaXnext the
            // sum h0 + h1.
            double h0 = parameters[1] - parameters[0];
            double deltaXnext = (parameters[n + 2] - parameters[n + 1]) / h0;
            double deltaXnextNext = deltaXnext;
            double h1 = parameters[2] - parameters[1];
            double deltaX = (parameters[n + 3] - parameters[n + 2]) / h1;
            deltaXnext = h0 + h1;
            double alpha = (h0 + deltaXnext) / deltaXnext;
            double beta = -h0 / deltaXnext;
            // The end slope is a one-sided three-point estimate. It is set to zero if its sign
            // differs from the first secant, and capped at three times that secant when the first
            // two secants change sign, which keeps the first interval monotone.
            yDoublePrimes[0] = alpha * deltaXnextNext + beta * deltaX;
            if (Math.Sign(yDoublePrimes[0]) * Math.Sign(deltaXnextNext) <= 0)
                yDoublePrimes[0] = 0;
            else if (Math.Sign(deltaXnextNext) * Math.Sign(deltaX) < 0)
            {
                double tmp = 3.0 * deltaXnextNext;
                if (Math.Abs(yDoublePrimes[0]) > Math.Abs(tmp))
                    yDoublePrimes[0] = tmp;
            }

            for (int k = 1; k < n; k++)
            {
                if (k > 1)
                {
                    h0 = h1;
                    h1 = parameters[k + 1] - parameters[k];
                    deltaXnext = h0 + h1;
                    deltaXnextNext = deltaX;
                    deltaX = (parameters[k + 2 + n] - parameters[k + 1 + n]) / h1;
                }

                yDoublePrimes[k] = 0;

                // If the neighbouring secants differ in sign or either is zero, the node is a
                // local extremum or flat, and its slope stays zero.
                switch (Math.Sign(deltaXnextNext) * Math.Sign(deltaX))
                {
                    case -1:
                    case 0:
                        continue;
                    default:
                        break;
                }

                double denominator = 3.0 * deltaXnext;
                alpha = (deltaXnext + h0) / denominator;
                beta = (deltaXnext + h1) / denominator;
                double maxDerivative = Math.Max(Math.Abs(deltaXnextNext),
                    Math.Abs(deltaX));
                double minDerivative = Math.Min(Math.Abs(deltaXnextNext),
                    Math.Abs(deltaX));
                // Dividing by the larger secant keeps the weighted harmonic mean below from
                // overflowing. The result lies between zero and three times the smaller secant.
                double scaledSlope1 = deltaXnextNext / maxDerivative;
                double scaledSlope2 = deltaX / maxDerivative;
                double slopeSum = (alpha * scaledSlope1 + beta * scaledSlope2);
                yDoublePrimes[k] = minDerivative / slopeSum;   
            }

            // The right end mirrors the left-end rule, using the last two secants.
            alpha = -h1 / deltaXnext;
            beta = (h1 + deltaXnext) / deltaXnext;
            yDoublePrimes[n] = alpha * deltaXnextNext + beta * deltaX;
            if (Math.Sign(yDoublePrimes[n]) * Math.Sign(deltaX) <= 0)
                yDoublePrimes[n] = 0;
            else if (Math.Sign(deltaXnextNext) * Math.Sign(deltaX) < 0)
            {
                double tmp = 3.0 * deltaX;
                if (Math.Abs(yDoublePrimes[n]) > Math.Abs(tmp))
                    yDoublePrimes[n] = tmp;
            }
            this.requiresRecalculation = false;
        }

        void FitHermiteInterpolant(Collections.Array1D<double> yPrimeValues)
        {
            // The Hermite-type kinds store first derivatives in yDoublePrimes, not second
            // derivatives, and ValueAt, SlopeAt and the integrals read them that way. For Hermite
            // this is the view built over parameters, so it follows parameter changes without
            // refitting.
            yDoublePrimes = yPrimeValues;
        }

        void FitHermiteInterpolant()
        {
            kind = CubicSplineKind.Hermite;
            int n = NumberOfIntervals;            
            // The Hermite slopes are read directly from parameters at offset 2n+2.
            Collections.Array1D<double> yPrimeValues =
                new Collections.Array1D<double>(
                this.parameters, 2 * n + 2);
            FitHermiteInterpolant(yPrimeValues);
        }

        void FitAkima()
        {
            kind = CubicSplineKind.Akima;
            int n = NumberOfIntervals;

            // Cache the y- and x-values
            Collections.Array1D<double> xValues = new Collections.Array1D<double>(
                this.parameters, 0);
            Collections.Array1D<double> yValues =
                new Collections.Array1D<double>(this.parameters, n + 1);

            Collections.Array1D<double> yPrimeValues =
                new Collections.Array1D<double>(
                new double[n + 1], 0);

            // A single interval has no neighbouring secants, so both end slopes equal the chord
            // slope, giving a straight line.
            if (n == 1)
            {
                yPrimeValues[0] = yPrimeValues[1] =
                    (yValues[1] - yValues[0]) / (xValues[1] - xValues[0]);
            }
            else
            {
                // Beginning with n = 3, Akima's formula may be used to calculate the
                // slopes.  We must extrapolate two data values at the beginning(x = 0)
                // and two at the end (x = n) of the data set.

                Collections.Array1D<double> M = new Collections.Array1D<double>(
                    new double[n + 4], 2);
                for (int i = 0; i < n; ++i)
                {
                    M[i] = (yValues[i + 1] - yValues[i]) / (xValues[i + 1] -
                        xValues[i]);
                }
                M[-1] = 2 * M[0] - M[1];
                M[-2] = 2 * M[-1] - M[0];
                M[n] = 2 * M[n - 1] - M[n - 2];
                M[n + 1] = 2 * M[n] - M[n - 1];

                // contributions has an offset of 1, so indices run from -1 to n+1.
                // contributions[i] = |M[i] - M[i-1]|.
                Collections.Array1D<double> contributions = new Collections.Array1D<double>(
                    new double[n + 3], 1);
                for (int i = -1; i <= n + 1; ++i)
                {
                    contributions[i] = Math.Abs(M[i] - M[i - 1]);
                }

                for (int i = 0; i <= n; ++i)
                {
                    double tmp = contributions[i - 1] + contributions[i + 1];
                    // When both weights are nearly zero, the weighted average would divide by
                    // about zero, so a plain average of slopes is used instead.
                    if (tmp < 1.4901161193847656e-08)
                    {
                        yPrimeValues[i] = 0.5 * (M[i - 1] + M[i]);
                    }
                    else
                    {
                        yPrimeValues[i] = (contributions[i + 1] * M[i - 1] + contributions[i -
                            1] * M[i]) / (contributions[i + 1] + contributions[i - 1]);
                    }
                }
            }

            FitHermiteInterpolant(yPrimeValues);
        }

        void FitSmoothingSpline()
        {
            kind = CubicSplineKind.Smoothing;

            // Here n counts data points, not intervals, so the parameter layout reads x at 0, y at
            // n, weights at 2n and the smoothing parameter at 3n. The constructors append the
            // smoothing parameter after the weights to make this layout.
            int n = NumberOfIntervals + 1;
            yPrimeValues = new Collections.Array1D<double>(
                new double[n], 0);
            yDoublePrimes =
                new Collections.Array1D<double>(
                new double[n], 0);

            // With two points there is no interior node and no system to solve. The smoothed
            // values are the raw y values (parameters[2] and parameters[3]), so the result is a
            // straight line.
            if (n == 2)
            {
                yPrimeValues[0] = parameters[n];
                yPrimeValues[1] = parameters[n + 1];
                requiresRecalculation = false;
                return;
            }
           

            Collections.Array1D<double> x = new Collections.Array1D<double>(
                this.parameters, 0);
            Collections.Array1D<double> y = new Collections.Array1D<double>(
                this.parameters, n);
            Collections.Array1D<double> w = new Collections.Array1D<double>(
                this.parameters, 2 * n);

            double p = parameters[3 * n];

            Collections.Array1D<double> h = new Collections.Array1D<double>(n - 1);
            Collections.Array1D<double> g = new Collections.Array1D<double>(n - 1);
            for (int j = 0; j < n - 1; j++)
            {
                h[j] = x[j + 1] - x[j];
                g[j] = (y[j + 1] - y[j]) / h[j];
            }

            SparseCompressedColumnMatrix<double> A = Matrix.CreateSparse<double>(n - 2, n - 2, 3 * n);
            SparseCompressedColumnMatrix<double> B = Matrix.CreateSparse<double>(n - 2, n, 3 * n);

            for (int j = 0; j < n - 2; j++)
            {
                if (j > 0)
                {
                    A[j - 1, j] = A[j, j - 1] = h[j];
                }
                A[j, j] = 2.0 * (h[j] + h[j + 1]);

                double hinv1 = 1.0 / h[j];
                double hinv2 = 1.0 / h[j + 1];
                B[j, j] = hinv1;
                B[j, j + 1] = -hinv1 - hinv2;
                B[j, j + 2] = hinv2;
            }

            DenseVector<double> temp = Vector.Create<double>(n,
                (Collections.ArraySlice<double>)y, ArrayMutability.Immutable);
            DenseVector<double> z = Vector.Create<double>(n - 2);
            for (int j = 0; j < z.Length; j++)
                z[j] = g[j + 1] - g[j];
            DiagonalMatrix<double> W = Matrix.CreateDiagonal(
                Vector.Reciprocal(Vector.Create<double>(n,
                    (Collections.ArraySlice<double>)w, ArrayMutability.Immutable)));

            // This is a Reinsch-style system: W holds reciprocal weights, and u scaled by 6p gives
            // the interior second derivatives. With p = 1 the first term vanishes, so u = A⁻¹z,
            // the y values are unchanged and the result equals the natural spline. With p = 0 only
            // the weighted least-squares term remains.
            Vector<double> u = (6.0 * (1.0 - p) * (B * W * B.Transpose())
                + p * A).Solve(z);

            // These are the smoothed ordinates. They are stored in yPrimeValues, which for this
            // kind holds function values rather than slopes, and evaluation uses them in place of
            // the raw y values.
            Vector<double> newY = temp - 6.0 * (1.0 - p) * W * B.Transpose() * u;
            for (int j = 0; j < n; j++)
                yPrimeValues[j] = newY[j];

            // The smoothing spline has natural end conditions: zero second derivative at the first
            // and last point.
            yDoublePrimes[n - 1] = yDoublePrimes[0] = 0.0;
            for (int j = 1; j < n - 1; j++)
                yDoublePrimes[j] = 6.0 * p * u[j - 1];
            requiresRecalculation = false;
        }
        #endregion


        // Public methods
        #region Public methods


        /// <summary>
        /// Creates a natural cubic spline.
        /// </summary>
        /// <param name="xValues">The x-values.</param>
        /// <param name="yValues">The y-values.</param>
        /// <returns>A natural cubic spline.</returns>
        public static CubicSpline CreateNatural(
            IList<double> xValues, IList<double> yValues)
        {
            return new CubicSpline(xValues, yValues,
                CubicSplineKind.Natural);
        }

        /// <summary>
        /// Creates a natural cubic spline using the specified data points.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <returns>A natural cubic spline.</returns>
        public static CubicSpline CreateNatural(IList<Point> dataPoints)
        {
            return new CubicSpline(dataPoints, CubicSplineKind.Natural);
        }

        /// <summary>
        /// Creates a not-a-knot cubic spline.
        /// </summary>
        /// <param name="xValues">The x-values.</param>
        /// <param name="yValues">The y-values.</param>
        /// <returns>A not-a-knot cubic spline.</returns>
        public static CubicSpline CreateNotAKnot(
            IList<double> xValues, IList<double> yValues)
        {
            return new CubicSpline(xValues, yValues,
                CubicSplineKind.NotAKnot);
        }

        /// <summary>
        /// Creates a not-a-knot cubic spline using the specified data points.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <returns>A not-a-knot cubic spline.</returns>
        public static CubicSpline CreateNotAKnot(IList<Point> dataPoints)
        {
            return new CubicSpline(dataPoints, CubicSplineKind.NotAKnot);
        }

        /// <summary>
        /// Creates a monotonic cubic spline.
        /// </summary>
        /// <param name="xValues">The x-values.</param>
        /// <param name="yValues">The y-values.</param>
        /// <returns>A monotonic cubic spline.</returns>
        public static CubicSpline CreateMonotonic(
            IList<double> xValues, IList<double> yValues)
        {
            return new CubicSpline(xValues, yValues,
                CubicSplineKind.Monotonic);
        }

        /// <summary>
        /// Creates a monotonic cubic spline using the specified data points.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <returns>A monotonic cubic spline.</returns>
        public static CubicSpline CreateMonotonic(IList<Point> dataPoints)
        {
            return new CubicSpline(dataPoints, CubicSplineKind.Monotonic);
        }

        /// <summary>
        /// Creates a clamped spline, specifying the derivative at the end points.
        /// </summary>
        /// <param name="xValues">The x-values.</param>
        /// <param name="yValues">The y-values.</param>
        /// <param name="leftDerivative">The derivative at the left end point.</param>
        /// <param name="rightDerivative">The derivative at the right end point.</param>
        /// <returns>A clamped spline.</returns>
        public static CubicSpline CreateClamped(
            IList<double> xValues, IList<double> yValues,
            double leftDerivative, double rightDerivative)
        {
            return new CubicSpline(xValues, yValues,
                leftDerivative, rightDerivative);
        }

        /// <summary>
        /// Creates a clamped spline using the specified data points, specifying
        /// the derivatives at the end points.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <param name="leftDerivative">The derivative at the left end point.</param>
        /// <param name="rightDerivative">The derivative at the right end point.</param>
        /// <returns>A clamped spline.</returns>
        public static CubicSpline CreateClamped(IList<Point> dataPoints,
            double leftDerivative, double rightDerivative)
        {
            return new CubicSpline(dataPoints,
                leftDerivative, rightDerivative);
        }
        
        /// <summary>
        /// Creates a Hermite interpolant, specifying the derivative at the 
        /// interpolation nodes.
        /// </summary>
        /// <param name="xValues">The x-values.</param>
        /// <param name="yValues">The y-values.</param>
        /// <param name="yPrimeValues">The y-prime values.</param>
        /// <returns>A Hermite interpolant.</returns>
        public static CubicSpline CreateHermiteInterpolant(
            IList<double> xValues, IList<double> yValues, 
            IList<double> yPrimeValues)
        {
            return new CubicSpline(xValues, yValues, yPrimeValues);
        }

        /// <summary>
        /// Creates a Hermite interpolant using the specified data points, specifying
        /// the derivatives at the interpolation nodes..
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <param name="yPrimeValues">The first derivatives at the interpolation nodes.</param>
        /// <returns>A Hermite interpolant.</returns>
        public static CubicSpline CreateHermiteInterpolant(
            IList<Point> dataPoints, IList<double> yPrimeValues)
        {
            return new CubicSpline(dataPoints, yPrimeValues);
        }
        
        /// <summary>
        /// Creates an Akima cubic spline.
        /// </summary>
        /// <param name="xValues">The x-values.</param>
        /// <param name="yValues">The y-values.</param>
        /// <returns>A new cubic spline</returns>
        public static CubicSpline CreateAkima(
            IList<double> xValues, IList<double> yValues)
        {
            return new CubicSpline(xValues, yValues,
                CubicSplineKind.Akima);
        }

        /// <summary>
        /// Creates an Akima cubic spline using the specified data points.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <returns>A new cubic spline</returns>
        public static CubicSpline CreateAkima(IList<Point> dataPoints)
        {
            return new CubicSpline(dataPoints, CubicSplineKind.Akima);
        }

        /// <summary>
        /// Creates a smoothing spline, using the smoothing parameter and weights.
        /// </summary>
        /// <param name="xValues">The x-values.</param>
        /// <param name="yValues">The y-values.</param>
        /// <param name="smoothingParameter">The smoothing parameter.</param>
        /// <param name="weights">The weights.</param>
        /// <returns>A new cubic spline</returns>
        public static CubicSpline CreateSmooth(
            IList<double> xValues, IList<double> yValues,
            double smoothingParameter, IList<double> weights)
        {
            return new CubicSpline(xValues, yValues, 
                smoothingParameter, weights);
        }

        /// <summary>
        /// Creates a smoothing spline using the specified data points
        /// and a smoothing parameter.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <param name="smoothingParameter">The smoothing parameter.</param>
        /// <param name="weights">The weights.</param>
        /// <returns>A new cubic spline</returns>
        public static CubicSpline CreateSmooth(IList<Point> dataPoints,
            double smoothingParameter, IList<double> weights)
        {
            return new CubicSpline(dataPoints, smoothingParameter, weights);
        }

        /// <summary>
        /// Creates a smoothing spline, using a smoothing parameter, using weights of 
        /// one for all points.
        /// </summary>
        /// <param name="xValues">The x-values.</param>
        /// <param name="yValues">The y-values.</param>
        /// <param name="smoothingParameter">The smoothing parameter.</param>
        /// <returns>A new cubic spline</returns>
        /// <remarks>The smoothing parameter must be between zero and one. If 
        /// the parameter is one, the spline will go through all points, returning the
        /// natural spline. If it is zero, the spline will satisfy the weighted
        /// least squares approximation. In general, it will be a smoothed
        /// approximation to the points, whose degree is determined by the 
        /// smoothing parameter.</remarks>
        public static CubicSpline CreateSmooth(
            IList<double> xValues, IList<double> yValues,
            double smoothingParameter)
        {
            Utilities.CheckForNull(xValues, "xValues");
            return new CubicSpline(xValues, yValues, smoothingParameter,
                Vector.CreateConstant(xValues.Count, 1.0));
        }

        /// <summary>
        /// Creates a smoothing spline using the specified data points,
        /// a smoothing parameter, using weights of one for all points.
        /// </summary>
        /// <param name="dataPoints">The data points.</param>
        /// <param name="smoothingParameter">The smoothing parameter</param>
        /// <returns>A new cubic spline</returns>
        /// <remarks>The smoothing parameter must be between zero and one. If 
        /// the parameter is one, the spline will go through all points, returning the
        /// natural spline. If it is zero, the spline will satisfy the weighted
        /// least squares approximation. In general, it will be a smoothed
        /// approximation to the points, whose degree is determined by the 
        /// smoothing parameter.</remarks>
        public static CubicSpline CreateSmooth(
            IList<Point> dataPoints,
            double smoothingParameter)
        {
            Utilities.CheckForNull(dataPoints, "dataPoints");
            return new CubicSpline(dataPoints, smoothingParameter,
                Vector.CreateConstant(dataPoints.Count, 1.0));
        }
        #endregion


        // Public properties
        #region Public properties

        /// <summary>
        /// Gets the kind of cubic spline represented by this instance.
        /// </summary>
        /// <value>The kind of cubic spline represented by this instance.</value>
        public CubicSplineKind Kind
        {
            get
            {
                return this.kind;
            }
        }
        #endregion


        // PiecewisePolynomial implementation
        #region PiecewisePolynomial implementation

       
        public override double ValueAt(double x)
        {
            EnsureCalculated();

            // Points left of the first knot or right of the last use the end interval's cubic, so
            // values beyond the data are extrapolated rather than rejected.
            int interval = IndexOf(x);
            if (interval < 0)
                interval = 0;
            if (interval >= NumberOfIntervals)
                interval = NumberOfIntervals - 1;

            double a = parameters[interval];
            double xplus1 = parameters[interval + 1];
            double fa = parameters[interval + NumberOfIntervals + 1];
            double fplus1 = parameters[interval + 1 + NumberOfIntervals + 1];

            double h = xplus1 - a;
            x -= a;            
                                          
            switch (this.kind)
            {
                case CubicSplineKind.Natural:
                case CubicSplineKind.Clamped:
                case CubicSplineKind.Smoothing:
                case CubicSplineKind.NotAKnot:
                    // The smoothing kind interpolates its smoothed ordinates, so the stored y
                    // parameters are replaced here. The formula below is otherwise shared with the
                    // second-derivative kinds.
                    if (this.kind == CubicSplineKind.Smoothing)
                    {
                        fa = yPrimeValues[interval];
                        fplus1 = yPrimeValues[interval + 1];
                    }
                    // ps is the slope at the left knot: g - h*(2*M[i] + M[i+1])/6. qs is the third
                    // derivative divided by 6.
                    double ps = -h * yDoublePrimes[interval + 1] / 6.0 
                        - h * yDoublePrimes[interval] / 3.0 + (fplus1 - fa) / h;
                    double qs = (yDoublePrimes[interval + 1] - yDoublePrimes[interval])
                        / (6.0 * h);
                    return fa + x * (ps + x * (0.5 * yDoublePrimes[interval] + x * qs));

                case CubicSplineKind.Akima:
                case CubicSplineKind.Hermite:
                case CubicSplineKind.Monotonic:
                    double ypred = yDoublePrimes[interval];
                    double ypplus1 = yDoublePrimes[interval + 1];
                    // These are Hermite coefficients in local x. The quadratic is -(2*t2 + t3) and
                    // the cubic is (t2 + t3)/h, so the curve matches fa, fplus1 and both end
                    // slopes.
                    double tt = (fplus1 - fa) / h;
                    double t2 = (ypred - tt) / h;
                    double t3 = (ypplus1 - tt) / h;
                    double p = -(t2 + t2 + t3);
                    double q = (t2 + t3) / h;
                    return fa + x * (ypred + x * (p + x * q));                                                
                default:
                    throw new InvalidOperationException();
            }
        }

        public override double SlopeAt(double x)
        {
            EnsureCalculated();

            int interval = IndexOf(x);
            if (interval < 0)
                interval = 0;
            if (interval >= NumberOfIntervals)
                interval = NumberOfIntervals - 1;

            double a = parameters[interval];
            double xplus1 = parameters[interval + 1];
            double fa = parameters[interval + NumberOfIntervals + 1];
            double fplus1 = parameters[interval + 1 + NumberOfIntervals + 1];

            double h = xplus1 - a;
            x -= a;
            
            switch (this.kind)
            {
                case CubicSplineKind.Natural:
                case CubicSplineKind.Clamped:
                case CubicSplineKind.Smoothing:
                case CubicSplineKind.NotAKnot:
                    if (this.kind == CubicSplineKind.Smoothing)
                    {
                        fa = yPrimeValues[interval];
                        fplus1 = yPrimeValues[interval + 1];
                    }
                    double ps = -h * yDoublePrimes[interval + 1] / 6.0
                        - h * yDoublePrimes[interval] / 3.0 + (fplus1 - fa) / h;
                    double qs = 0.5 * (yDoublePrimes[interval + 1]
                        - yDoublePrimes[interval]) / h;
                    return ps + x * (yDoublePrimes[interval] + x * qs);

                case CubicSplineKind.Akima:
                case CubicSplineKind.Hermite:
                case CubicSplineKind.Monotonic:
                    double ypred = yDoublePrimes[interval];
                    double ypplus1 = yDoublePrimes[interval + 1];
                    double tt = (fplus1 - fa) / h;
                    double t2 = (ypred - tt) / h;
                    double t3 = (ypplus1 - tt) / h;
                    // These are the derivatives of the Hermite quadratic and cubic terms: 2*p and
                    // 3*q.
                    double p = -2.0 * (t2 + t2 + t3);
                    double q = 3.0 * (t2 + t3) / h;

                    return ypred + x * (p + x * q);                    
                default:
                    throw new InvalidOperationException();
            }
        }

        protected override double IntegrateOnInterval(int index,
            double lowerBound, double upperBound)
        {
            // Compute integral on the interval where it is defined, truncate
            // boundaries if necessary.
            if (index < 0)
                index = 0;
            else if (index == NumberOfIntervals)
                index = NumberOfIntervals - 1;

            double a = parameters[index];
            double xplus1 = parameters[index + 1];
            double fa = parameters[index + NumberOfIntervals + 1];
            double fplus1 = parameters[index + 1 + NumberOfIntervals + 1];
           
            double h = xplus1 - a;
           
            switch (kind)
            {
                case CubicSplineKind.Natural:
                case CubicSplineKind.Clamped:
                case CubicSplineKind.Smoothing:
                case CubicSplineKind.NotAKnot:
                    if (this.kind == CubicSplineKind.Smoothing)
                    {
                        fa = yPrimeValues[index];
                        fplus1 = yPrimeValues[index + 1];
                    }                    
                    double ps = -h * yDoublePrimes[index + 1] / 6.0 
                        - h * yDoublePrimes[index] / 3.0
                        + (fplus1 - fa) / h;
                    double qs = (yDoublePrimes[index + 1] - yDoublePrimes[index])
                        / (6.0 * h);
                    // Simpson's rule is exact for cubics. The polynomial part is sampled at the
                    // lower bound, the midpoint and the upper bound relative to the knot a, and
                    // the constant fa is added back as an exact term.
                    double thisIntegral = lowerBound - a;
                    double start = thisIntegral * (ps + thisIntegral * (0.5 * yDoublePrimes[index]
                        + thisIntegral * qs));
                    thisIntegral = 0.5 * (upperBound + lowerBound) - a;
                    start += 4.0 * thisIntegral * (ps + thisIntegral * (0.5 * yDoublePrimes[index]
                        + thisIntegral * qs));
                    thisIntegral = upperBound - a;
                    start += thisIntegral * (ps + thisIntegral * (0.5 * yDoublePrimes[index]
                        + thisIntegral * qs));
                    return (fa + start / 6.0) * (upperBound - lowerBound);

                case CubicSplineKind.Akima:
                case CubicSplineKind.Hermite:
                case CubicSplineKind.Monotonic:
                    double ypred = yDoublePrimes[index];
                    double ypplus1 = yDoublePrimes[index + 1];

                    // These are the local coordinates of the bounds measured from each end of the
                    // interval. The expression is the closed-form antiderivative of the Hermite
                    // basis, evaluated between them.
                    double tLowerLeft = (lowerBound - a) / h;
                    double tLowerRight = (xplus1 - lowerBound) / h;
                    double tUpperLeft = (upperBound - a) / h;
                    double tUpperRight = (xplus1 - upperBound) / h;
                    double tLowerLeft3 = tLowerLeft * tLowerLeft * tLowerLeft;
                    double tLowerRight3 = tLowerRight * tLowerRight * tLowerRight;
                    double tUpperLeft3 = tUpperLeft * tUpperLeft * tUpperLeft;
                    double tUpperRight3 = tUpperRight * tUpperRight * tUpperRight;

                    return 0.5 * h * (fa * (
                        tLowerRight3 * (2.0 - tLowerRight) - tUpperRight3 * (2.0 - tUpperRight))
                        + fplus1 * ((tUpperLeft3 * (2 - tUpperLeft))
                        - (tLowerLeft3 * (2 - tLowerLeft)))
                        + (ypred * (
                        -tLowerRight3 * (3.0 * tLowerRight - 4.0)
                        + tUpperRight3 * (3.0 * tUpperRight - 4.0))
                        + ypplus1 * ((tUpperLeft3 * (3.0 * tUpperLeft - 4.0))
                        - (tLowerLeft3 * (3.0 * tLowerLeft - 4.0)))) * (h / 6.0));

               
                default:
                    throw new InvalidOperationException();
            }
        }

        protected override double IntegrateOnInterval(int index)
        {
            double a = parameters[index];
            double xplus1 = parameters[index + 1];
            double fa = parameters[index + NumberOfIntervals + 1];
            double fplus1 = parameters[index + 1 + NumberOfIntervals + 1];
            double h = xplus1 - a;

            switch (kind)
            {
                case CubicSplineKind.Natural:
                case CubicSplineKind.Clamped:
                case CubicSplineKind.Smoothing:
                case CubicSplineKind.NotAKnot:
                    if (this.kind == CubicSplineKind.Smoothing)
                    {
                        fa = yPrimeValues[index];
                        fplus1 = yPrimeValues[index + 1];
                    }
                    
                    double ps = -h * yDoublePrimes[index + 1] / 6.0 
                        - h * yDoublePrimes[index] / 3.0 + (fplus1 - fa) / h;
                    double qs = (yDoublePrimes[index + 1] - yDoublePrimes[index])
                        / (6.0 * h);
                    // Simpson's rule with the midpoint value at h/2. For a cubic it is exact:
                    // h*(fa + 4*f(mid) + fb)/6.
                    double xs = h / 2.0;
                    return h * (fa + 4.0 * (fa + xs * (ps + xs * (0.5 * yDoublePrimes[index]
                        + xs * qs))) + fplus1) / 6.0;

                case CubicSplineKind.Akima:
                case CubicSplineKind.Hermite:
                case CubicSplineKind.Monotonic:
                    double ypred = yDoublePrimes[index];
                    double ypplus1 = yDoublePrimes[index + 1];
                    // This is the exact integral of a cubic Hermite segment: h*(fa + fb)/2 +
                    // h²*(y'a - y'b)/12.
                    return (xplus1 - a) * (0.5 * (fa + fplus1)
                        + 0.5 * h * (ypred - ypplus1) / 6.0);
                default:
                    throw new InvalidOperationException();
            }
        }

        public override double Integral(
            double lowerBound, double upperBound)
        {
            // The refit must happen before the base class calls IntegrateOnInterval, because those
            // overrides do not refit themselves.
            EnsureCalculated();
            return base.Integral(lowerBound, upperBound);
        }

        protected internal override void OnParameterChanged(
            int index, double value)
        {
            base.OnParameterChanged(index, value);
            // This marks the fit stale so the next evaluation refits with the same kind.
            requiresRecalculation = true;
        }
        #endregion


        /// <summary>
        /// Gets the polynomial associated with an interval.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <returns>The interpolation polynomial.</returns>
        /// <remarks>The interval containing the specified 
        /// x value is determined, and the corresponding interpolation 
        /// polynomial is determined and returned.</remarks>
        public Polynomial GetIntervalPolynomial(double x)
        {
            return GetIntervalPolynomial(IndexOf(x), false);
        }

        /// <summary>
        /// Gets the interpolation polynomial associated with an interval.
        /// </summary>
        /// <param name="interval">The interval index.</param>
        /// <param name="centerOnLowerBound">If true, the
        /// origin is zero at the lower interval bound. Otherwise, the origin
        /// is zero at the beginning of the interpolation data.</param>
        /// <returns>The polynomial valid on the specified interval.</returns>
        /// <remarks>The interpolation polynomial for the specified interval 
        /// is given in the form of a polynomial.</remarks>
        public Polynomial GetIntervalPolynomial(int interval,
            bool centerOnLowerBound)
        {
            EnsureCalculated();

            int index = interval;
            if (index < 0)
                index = 0;
            // An out-of-range interval index is clamped to the nearest end interval rather than
            // rejected.
            if (index >= NumberOfIntervals)
                index = NumberOfIntervals - 1;

            double a = parameters[index];
            double xplus1 = parameters[index + 1];
            double fa = parameters[index + NumberOfIntervals + 1];
            double fplus1 = parameters[index + 1 + NumberOfIntervals + 1];

            double h = xplus1 - a;
            double c0;
            double c1;
            double c2;
            double c3;
            switch (this.kind)
            {
                case CubicSplineKind.Natural:
                case CubicSplineKind.Clamped:
                case CubicSplineKind.Smoothing:
                case CubicSplineKind.NotAKnot:
                    if (this.kind == CubicSplineKind.Smoothing)
                    {
                        fa = yPrimeValues[index];
                        fplus1 = yPrimeValues[index + 1];
                    }
                    c0 = fa; // constant term
                    c1 = -h * yDoublePrimes[index + 1] / 6.0 - h * yDoublePrimes[index] 
                        / 3.0 + (fplus1 - fa) / h; // linear term
                    c2 = 0.5 * yDoublePrimes[index]; // quadratic term
                    c3 = (yDoublePrimes[index + 1] - yDoublePrimes[index])
                        / (6.0 * h); // cubic term                    
                    break;

                case CubicSplineKind.Akima:
                case CubicSplineKind.Hermite:
                case CubicSplineKind.Monotonic:
                    double ypred = yDoublePrimes[index];
                    double ypplus1 = yDoublePrimes[index + 1];
                    double tt = (fplus1 - fa) / h;
                    double t2 = (ypred - tt) / h;
                    double t3 = (ypplus1 - tt) / h;
                    c0 = fa; // constant term
                    c1 = ypred; // linear term
                    c2 = -(t2 + t2 + t3); // quadratic term
                    c3 = (t2 + t3) / h; // cubic term                    
                    break;
                default:
                    throw new InvalidOperationException();
            }
            double[] coefficients;
            if (centerOnLowerBound)
            {
                coefficients = new double[] { c0, c1, c2, c3 };
            }
            else
            {
                // This re-expands c0 + c1*t + c2*t² + c3*t³ with t = x - a into powers of x. For
                // example, the constant becomes c0 - a*c1 + a²*c2 - a³*c3.
                coefficients = new double[] {
                    c0 - a * (c1 - a * (c2 - a * c3)),
                    c1 - a * (2.0 * c2 - a * 3.0 * c3),
                    c2 - a * 3.0 * c3,
                    c3};
            }
            return new Polynomial(coefficients, false, false);
        }

        public override double[] FindRoots()
        {
            List<double> result = new List<double>();
            for (int i = 0; i < NumberOfIntervals; i++)
            {
                Polynomial p = GetIntervalPolynomial(i, true);
                double[] roots = p.FindRoots();
                double xi = parameters[i];
                double dx = parameters[i + 1] - xi;

                for (int ii = 0; ii < roots.Length; ii++)
                {
                    double x = roots[ii];
                    // Roots are local to the interval. A root is kept only in [0, dx), so a root
                    // on a shared knot is reported once. The first interval also keeps roots to
                    // its left, and the last also keeps roots to its right.
                    if (i == 0 || 0 <= x)
                    {
                        if (i == NumberOfIntervals - 1 || x < dx)
                            result.Add(xi + x);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
