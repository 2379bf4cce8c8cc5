using System;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Represents a Chebyshev series, which is a polynomial
    /// that is defined as a linear combination of Chebyshev
    /// polynomial basis functions.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The Chebyshev polynomials form a basis over the range [-1, 1] and
    /// are defined as follows:
    /// </para>
    /// <list type="bullet">
    /// <item><description>1</description></item>
    /// <item><description>x</description></item>
    /// <item><description>2x^2 - 1</description></item>
    /// <item><description>4x^3 - 3x</description></item>
    /// <item><description>8x^4 - 8x^2 + 1</description></item>
    /// <item><description>16x^5 - 20x^3 + 5x</description></item>
    /// <item><description>32x^6 - 48x^4 + 18x^2 - 1</description></item>
    /// <item><description>...</description></item>
    /// </list>
    /// <para>
    /// For functions defined on a different interval, the polynomials
    /// are scaled such that they are orthogonal over the new domain.
    /// </para>
    /// </remarks>
    [Serializable]
    public sealed class ChebyshevSeries : PolynomialBase
    {
        /// <summary>
        /// Same [-1, 1] mapping as ChebyshevBasis; Add requires both bounds to match exactly.
        /// </summary>
        double lowerBound, upperBound;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChebyshevSeries"/> class
        /// for functions over the default interval [-1, 1] and with the specified
        /// polynomial degree.
        /// </summary>
        /// <param name="degree">The polynomial degree.</param>
        public ChebyshevSeries(int degree)
            : this(degree, -1.0, 1.0)
        {
            // Initialization is done by the called constructor.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChebyshevSeries"/> class
        /// for functions over the specified domain and with the specified
        /// polynomial degree.
        /// </summary>
        /// <param name="lowerBound">The lower bound of the domain.</param>
        /// <param name="upperBound">The upper bound of the domain.</param>
        /// <param name="degree">The polynomial degree.</param>
        [Obsolete("Use the constructor with degree as the first argument instead.")]
        public ChebyshevSeries(double lowerBound, double upperBound, int degree)
            : base(Math.Min(degree, 2147483646) + 1)
        {
            this.lowerBound = lowerBound;
            this.upperBound = upperBound;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChebyshevSeries"/> class
        /// for functions over the specified domain and with the specified polynomial
        /// degree.
        /// </summary>
        /// <param name="degree">The polynomial degree.</param>
        /// <param name="lowerBound">The lower bound of the domain.</param>
        /// <param name="upperBound">The upper bound of the domain.</param>
        public ChebyshevSeries(int degree, double lowerBound, double upperBound)
            : base(Math.Min(degree, 2147483646) + 1)
        {
            this.lowerBound = lowerBound;
            this.upperBound = upperBound;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChebyshevSeries"/> class
        /// over the default interval [-1, 1] with the given coefficients.
        /// </summary>
        /// <param name="coefficients">A vector containing the coefficients for the linear combination.</param>
        public ChebyshevSeries(Vector<double> coefficients)
            : base(coefficients.ToArray(), false)
        {
            this.lowerBound = -1.0;
            this.upperBound = 1.0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChebyshevSeries"/> class
        /// for functions over the specified domain and with the
        /// given coefficients.
        /// </summary>
        /// <param name="lowerBound">The lower bound of the domain.</param>
        /// <param name="upperBound">The upper bound of the domain.</param>
        /// <param name="coefficients">A vector containing the coefficients for the linear combination.</param>
        [Obsolete("Use the constructor with coefficients as the first argument instead.")]
        public ChebyshevSeries(double lowerBound, double upperBound, Vector<double> coefficients)
            : base(coefficients.ToArray(), false)
        {
            // This check runs only after the base call has already used coefficients.
            if (coefficients == null)
                throw new ArgumentNullException(nameof(coefficients));

            this.lowerBound = lowerBound;
            this.upperBound = upperBound;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChebyshevSeries"/> class
        /// for functions over the specified domain and with the given coefficients.
        /// </summary>
        /// <param name="coefficients">A vector containing the coefficients for the linear combination.</param>
        /// <param name="lowerBound">The lower bound of the domain.</param>
        /// <param name="upperBound">The upper bound of the domain.</param>
        public ChebyshevSeries(Vector<double> coefficients, double lowerBound, double upperBound)
            : base(coefficients.ToArray(), false)
        {
            if (coefficients == null)
                throw new ArgumentNullException(nameof(coefficients));

            this.lowerBound = lowerBound;
            this.upperBound = upperBound;
        }

        /// <summary>
        /// Gets or sets the lower bound of the domain.
        /// </summary>
        public double LowerBound
        {
            get { return this.lowerBound; }
            set { this.lowerBound = value; }
        }

        /// <summary>
        /// Gets or sets the upper bound of the domain.
        /// </summary>
        public double UpperBound
        {
            get { return this.upperBound; }
            set { this.upperBound = value; }
        }

        /// <summary>
        /// Gets a <see cref="Basis"/> that defines the functions for use in
        /// an approximation using this type of linear combination.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Each type linear combination has an associated canonical basis,
        /// which is the most efficient basis, usually the one that is used
        /// to evaluate the combination. For example, the canonical basis for
        /// function expansions of type <see cref="Polynomial"/> is <see cref="MonomialBasis"/>,
        /// and that for <see cref="ChebyshevSeries"/> is <see cref="ChebyshevBasis"/>.
        /// </para>
        /// </remarks>
        public override FunctionBasis Basis
        {
            // The basis degree is derived from the coefficient count, so it has as many functions
            // as the series has parameters.
            get { return new ChebyshevBasis(lowerBound, upperBound, this.Parameters.Count - 1); }
        }

        // Based on Clenshaw, C.W. Chebyshev Series for Mathematical Functions.
        internal static double Evaluate(double y, double[] array)
        {
            // Assumes a non-empty array; an empty one gives degree -1 and an out-of-range index.
            return Evaluate(y, array, array.Length - 1);
        }

        /// <summary>
        /// Clenshaw's backward recurrence b(j) = 2y b(j+1) - b(j+2) + a(j), ending with y b1 - b2 +
        /// a0/2; the halved first coefficient matches the T0 convention of the basis.
        /// </summary>
        internal static double Evaluate(double y, double[] array, int degree)
        {
            // With degree 0 only the halved constant remains.
            if (degree == 0)
                return 0.5 * array[0];

            // y is already in [-1, 1] coordinates; callers do the domain mapping.
            double y2 = 2 * y;
            double d0 = array[degree];
            double d1 = 0;
            for (int j = degree - 1; j > 0; --j)
            {
                double temp = d0;
                d0 = y2 * d0 - d1 + array[j];
                d1 = temp;
            }

            return y * d0 - d1 + 0.5 * array[0];
        }

        internal static double EvaluateEven(double y, double[] array, int degree)
        {
            // T(2k)(y) = T(k)(2y^2 - 1), so the even series evaluates as an ordinary series in z =
            // 2y^2 - 1; the degree argument is not used here.
            return Evaluate(2 * y * y - 1, array, array.Length - 1);
        }

        /// <summary>
        /// array[i] multiplies T(2i+1)(y); odd terms follow T(2i+1) = 2y T(2i) - T(2i-1), with the
        /// even terms advanced in z = T2(y), using T(2k) = T(k)(z).
        /// </summary>
        internal static double EvaluateOdd(double y, double[] array, int degree)
        {
            double z = 2 * y * y - 1;
            double evenPrevious = 1;
            double evenCurrent = z;
            double oddPrevious = y;
            double oddCurrent = 2 * y * evenCurrent - oddPrevious;
            // Here array[0] takes T1 = y at full weight, unlike the halved constant in Evaluate,
            // and array[1] takes T3; degree must be at least 1.
            double sum = array[0] * oddPrevious + array[1] * oddCurrent;
            
            for (int i = 2; i <= degree; i++)
            {
                double evenNext = 2 * z * evenCurrent - evenPrevious;
                oddPrevious = oddCurrent;
                oddCurrent = 2 * y * evenNext - oddPrevious;
                sum += array[i] * oddCurrent;
                evenPrevious = evenCurrent;
                evenCurrent = evenNext;
            }

            return sum;
        }

        /// <summary>
        /// Calculates the value of the function at a given
        /// argument.
        /// </summary>
        /// <param name="x">The argument.</param>
        /// <returns>The value of the function at the given
        /// argument.</returns>
        public override double ValueAt(double x)
        {
            return Evaluate((x - lowerBound + x - upperBound) / (upperBound - lowerBound),
                parameters, Degree);
        }

        /// <summary>
        /// Calculates the slope (first derivative) of the function
        /// at a given argument.
        /// </summary>
        /// <param name="x">The argument at which to evaluate
        /// the derivative.</param>
        /// <returns>The value of the derivative at the given argument.
        /// </returns>
        /// <seealso cref="Function(double)"/>
        public override double SlopeAt(double x)
        {
            // Each call builds the whole derivative series, costing O(degree) allocation and work
            // per point.
            return GetDerivative().ValueAt(x);
        }

        /// <summary>
        /// Returns a new <see cref="Curve"/> that represents
        /// the derivative of the function represented by the
        /// current instance.
        /// </summary>
        /// <returns>A function that returns the derivative
        /// of the current instance as a function of its independent
        /// variable.</returns>
        public override Curve GetDerivative()
        {
            // A constant's derivative is the zero series; it uses the default [-1, 1] interval,
            // which does not matter for a constant.
            if (this.Degree == 0)
                return new ChebyshevSeries((Vector<double>)new double[1]);

            double scale = 2 / (upperBound - lowerBound);

            // A single coefficient 2 a1 scale, halved by the T0 convention, gives a1 * scale, the
            // slope of a1 x.
            if (this.Degree == 1)
                return new ChebyshevSeries((Vector<double>)new double[] { scale * 2 * this.Parameters[1] });

            double[] derivativeCoefficients = new double[this.Degree];
            
            // Backward recurrence c(i-1) = c(i+1) + 2 i a(i), already scaled by dz; the top two
            // terms have no c(i+1) term.
            derivativeCoefficients[this.Degree - 1] = scale * 2 * this.Degree * this.Parameters[this.Degree];
            derivativeCoefficients[this.Degree - 2] = scale * 2 * (this.Degree - 1) * this.Parameters[this.Degree - 1];
            
            for (int i = this.Degree - 2; i > 0; --i)
                derivativeCoefficients[i - 1] = derivativeCoefficients[i + 1] + scale * 2 * i * Parameters[i];

            return new ChebyshevSeries((Vector<double>)derivativeCoefficients, lowerBound, upperBound);
        }

        /// <summary>
        /// Returns the value of the integral of the curve between
        /// the specified lower and upper bounds.
        /// </summary>
        /// <param name="lowerBound">The lower bound of the integral
        /// domain.</param>
        /// <param name="upperBound">The upper bound of the integral
        /// domain.</param>
        /// <returns>The value of the integral over the given domain.</returns>
        public override double Integral(double lowerBound, double upperBound)
        {
            int n = this.Degree;
            if (n == 0)
                return 0.5 * Parameters[0] * (upperBound - lowerBound);

            // d0 holds the quarter width: the indefinite integral's coefficients are (a(i-1) -
            // a(i+1)) / (2i) times the half width dz/dx.
            double d0 = 0.25 * (this.upperBound - this.lowerBound);
            // The integral has degree n + 1, so n + 2 slots; array[0] stays 0 because the constant
            // cancels in the difference below.
            double[] array = new double[n + 2];

            for (int i = 1; i < n; i++)
                array[i] = d0 * (Parameters[i - 1] - Parameters[i + 1]) / i;

            // The top terms lack an a(i+1) beyond the series.
            array[n] = d0 * Parameters[n - 1] / n;
            array[n + 1] = d0 * Parameters[n] / (n + 1);
            d0 = 1 / (this.upperBound - this.lowerBound);

            // The parameters named lowerBound and upperBound here are the integration limits;
            // this.lowerBound and this.upperBound are the domain. Each limit maps to [-1, 1] as
            // 2(t - lower) / width - 1.
            return Evaluate(2 * d0 * (upperBound - this.lowerBound) - 1, array, n + 1)
                - Evaluate(2 * d0 * (lowerBound - this.lowerBound) - 1, array, n + 1);
        }

        /// <summary>
        /// Calculates coefficients for a Chebyshev polynomial that approximates
        /// the specified function at Chebyshev abscissas of the first kind.
        /// </summary>
        /// <param name="function">The function to approximate.</param>
        /// <param name="lowerBound">The lower bound to use for the polynomial variable.</param>
        /// <param name="upperBound">The upper bound to use for the polynomial variable.</param>
        /// <param name="degree">The degree of the polynomial.</param>
        /// <returns>A <see cref="ChebyshevSeries"/> object that approximates the
        /// given function.</returns>
        public static ChebyshevSeries GetInterpolatingPolynomial(Func<double, double> function,
            double lowerBound, double upperBound, int degree)
        {
            License.Z();
            if (function == null)
                throw new ArgumentNullException(nameof(function));
            if (degree < 0)
                throw new ArgumentOutOfRangeException(nameof(degree));
            if (lowerBound == upperBound)
                throw new ArgumentException(Resources.GetString("chebyshevEmptyInterval"), nameof(upperBound));

            double halfWidth = 0.5 * (upperBound - lowerBound);
            double center = 0.5 * (lowerBound + upperBound);
            // The abscissas are cos(pi (i + 0.5) / (n + 1)) for i = 0..n, the zeros of T(n+1); for
            // degree 1 they are cos(pi/4) and cos(3pi/4).
            double step = Math.PI / (1 + degree);
            // The 2/(n + 1) weight gives c0 twice the mean of the samples, which the halved T0
            // term then restores.
            double factor = 2d / (degree + 1);

            var coefficients = new double[degree + 1];
            double[] array = WE.O<double>(1 + degree,
                i => function(Math.Cos(step * (i + 0.5)) * halfWidth + center));

            for (int k = 0; k <= degree; k++)
            {
                double sum = 0;
                // Discrete cosine sum over the sample points, O(degree^2) work.
                for (int m = 0; m <= degree; m++)
                    sum = sum + array[m] * Math.Cos(step * k * (m + 0.5));
                coefficients[k] = factor * sum;
            }

            return new ChebyshevSeries((Vector<double>)coefficients, lowerBound, upperBound);
        }

        /// <summary>
        /// Finds the coefficients of a Chebyshev polynomial that approximates
        /// the given data in the least-squares sense.
        /// </summary>
        /// <param name="xValues">A <see cref="Vector"/>
        /// containing the x-axis observations to use for the fit.</param>
        /// <param name="yValues">A <see cref="Vector"/>
        /// containing the y-axis observations to use for the fit.</param>
        /// <param name="lowerBound">Lower bound of the domain.</param>
        /// <param name="upperBound">Upper bound of the domain.</param>
        /// <param name="degree">The desired polynomial degree.</param>
        /// <returns>A <see cref="ChebyshevSeries"/> object based on the fit.</returns>
        public static ChebyshevSeries LeastSquaresFit(Vector<double> xValues, Vector<double> yValues,
            double lowerBound, double upperBound, int degree)
        {
            License.Z();
            if (xValues == null)
                throw new ArgumentNullException(nameof(xValues));
            if (yValues == null)
                throw new ArgumentNullException(nameof(yValues));
            int length = xValues.Length;
            if (length != yValues.Length)
                throw DF.BB(nameof(xValues), nameof(yValues));
            // Fitting degree + 1 coefficients needs at least degree + 1 points.
            if (degree < 0 || degree >= length)
                throw new ArgumentOutOfRangeException(nameof(degree));

            return (ChebyshevSeries)new ChebyshevBasis(lowerBound, upperBound, degree).LeastSquaresFit(xValues, yValues);
        }

        /// <summary>
        /// Finds the coefficients of a Chebyshev polynomial that approximates
        /// the given data in the least-squares sense.
        /// </summary>
        /// <param name="xValues">A <see cref="Vector"/>
        /// containing the x-axis observations to use for the fit.</param>
        /// <param name="yValues">A <see cref="Vector"/>
        /// containing the y-axis observations to use for the fit.</param>
        /// <param name="degree">The desired polynomial degree.</param>
        /// <returns>A <see cref="ChebyshevSeries"/> object based on the fit.</returns>
        public static ChebyshevSeries LeastSquaresFit(Vector<double> xValues, Vector<double> yValues, int degree)
        {
            License.Z();
            if (xValues == null)
                throw new ArgumentNullException(nameof(xValues));
            if (yValues == null)
                throw new ArgumentNullException(nameof(yValues));
            int length = xValues.Length;
            if (length != yValues.Length)
                throw DF.BB(nameof(xValues), nameof(yValues));
            if (degree < 0 || degree >= length)
                throw new ArgumentOutOfRangeException(nameof(degree));

            // The domain is taken as the range of the data; if all x are equal, lower equals upper
            // and the mapping divides by zero.
            double lower = xValues[0];
            double upper = xValues[0];
            for (int i = 1; i < length; ++i)
            {
                if (xValues[i] < lower)
                    lower = xValues[i];
                else if (xValues[i] > upper)
                    upper = xValues[i];
            }

            return (ChebyshevSeries)new ChebyshevBasis(lower, upper, degree).LeastSquaresFit(xValues, yValues);
        }

        /// <summary>
        /// Adds a multiple of another Chebyshev series to the current series.
        /// </summary>
        /// <param name="factor">A factor to apply to the other <see cref="LinearCombination"/>
        /// before adding it to this one.</param>
        /// <param name="combination">A <see cref="ChebyshevSeries"/> over the same interval.</param>
        /// <returns>The current instance.</returns>
        /// <remarks>
        /// <para>
        /// This method adds the combination received as an argument, multiplied
        /// by <paramref name="factor"/>, to the current linear combination.
        /// The combination must be a <see cref="ChebyshevSeries"/> over the same
        /// interval whose degree is less than the capacity of the current instance.
        /// It modifies the instance and returns the same object, not a
        /// new one.
        /// </para>
        /// </remarks>
        public override LinearCombination Add(double factor, LinearCombination combination)
        {
            if (combination == null)
                throw new ArgumentNullException(nameof(combination));

            var chebyshevSeries = combination as ChebyshevSeries;
            if (chebyshevSeries == null)
                throw new ArgumentException(Resources.GetString("onlyAddSubtractSameInterval"));
            // Bounds are compared with exact equality, so intervals that differ only by rounding
            // are rejected.
            if (this.lowerBound != chebyshevSeries.lowerBound || this.upperBound != chebyshevSeries.upperBound)
                throw new ArgumentException(Resources.GetString("onlyAddSubtractSameInterval"));
            // The current instance is modified in place and cannot grow, so the other series must
            // fit within its parameter count.
            if (chebyshevSeries.Degree >= Parameters.Count)
                throw new ArgumentException(Resources.GetString("polyCapacityTooSmall"));

            // The factor of 1 case skips a multiplication but gives the same result.
            if (factor == 1.0)
            {
                for (int i = 0; i <= chebyshevSeries.Degree; i++)
                    this[i] = this[i] + chebyshevSeries[i];
            }
            else
            {
                for (int i = 0; i <= chebyshevSeries.Degree; i++)
                    this[i] = this[i] + factor * chebyshevSeries[i];
            }
            // Reduce(0.0) runs after every add, so cancelled leading terms may lower Degree.
            Reduce(0.0);

            return this;
        }
    }
}
