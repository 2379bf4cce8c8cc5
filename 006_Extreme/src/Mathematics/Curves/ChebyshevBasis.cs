using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Represents a Chebyshev polynomial basis.
    /// </summary>
    [Serializable]
    public sealed class ChebyshevBasis : FunctionBasis
    {
        /// <summary>
        /// The domain maps linearly onto [-1, 1] by x = (2z - lower - upper) / (upper - lower);
        /// lower == upper divides by zero and yields infinities or NaN.
        /// </summary>
        private double lowerBound;
        private double upperBound;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChebyshevBasis"/>
        /// class for functions over the default interval [-1, 1] and with
        /// the specified polynomial degree.
        /// </summary>
        /// <param name="degree">The degree to use for polynomials in this basis.</param>
        public ChebyshevBasis(int degree)
            : this(-1.0, 1.0, degree)
        {
            // Initialization is done by the called constructor.
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ChebyshevBasis"/>
        /// class for functions with the specified domain bounds and the
        /// specified polynomial degree.
        /// </summary>
        /// <param name="lowerBound">Lower bound of the function's domain.</param>
        /// <param name="upperBound">Upper bound of the function's domain.</param>
        /// <param name="degree">The degree to use for polynomials in this basis.</param>
        public ChebyshevBasis(double lowerBound, double upperBound, int degree)
            : base(Math.Min(degree, 2147483646) + 1)
        {
            this.lowerBound = lowerBound;
            this.upperBound = upperBound;
        }

        /// <summary>
        /// The constant term is 1/2 rather than 1 so that a coefficient vector evaluates with the
        /// same halved first coefficient that ChebyshevSeries.Evaluate uses.
        /// </summary>
        private double T0(double z)   // 1/2
        {
            return 0.5;
        }

        private double T1(double z)  // x
        {
            // Writing z - lower + z - upper keeps the mapping symmetric; on [0, 4], z = 3 gives (3
            // + -1) / 4 = 0.5.
            return (z - lowerBound + z - upperBound) / (upperBound - lowerBound);
        }

        private double T2(double z)  // 2x^2 - 1
        {
            z = (z - lowerBound + z - upperBound) / (upperBound - lowerBound);
            return 2 * z * z - 1;
        }

        private double T3(double z)  // 4x^3 - 3x
        {
            z = (z - lowerBound + z - upperBound) / (upperBound - lowerBound);
            return z * (4 * z * z - 3);
        }

        private double T4(double z)  // 8x^4 - 8x^2 + 1
        {
            z = (z - lowerBound + z - upperBound) / (upperBound - lowerBound);

            double zSquare = z * z;
            return 8 * zSquare * (zSquare - 1) + 1;
        }

        private double T5(double z)  // 16x^5 - 20x^3 + 5x
        {
            z = (z - lowerBound + z - upperBound) / (upperBound - lowerBound);

            double zSquare = z * z;
            return z * (5 + zSquare * (16 * zSquare - 20));
        }

        private double T6(double z)  // 32x^6 - 48x^4 + 18x^2 - 1
        {
            z = (z - lowerBound + z - upperBound) / (upperBound - lowerBound);

            double zSquare = z * z;
            return zSquare * (18 + zSquare * (32 * zSquare - 48)) - 1;
        }

        /// <summary>
        /// Only reached for index 7 and up; it starts from the closed forms of T5 and T6 and
        /// applies T(k+1) = 2x T(k) - T(k-1) index - 6 times, so index 7 runs once.
        /// </summary>
        private double Tn(int index, double z)
        {
            z = (z - lowerBound + z - upperBound) / (upperBound - lowerBound);

            double zSquare = z * z;
            double c5 = z * (5 + zSquare * (16 * zSquare - 20));
            double c6 = zSquare * (18 + zSquare * (32 * zSquare - 48)) - 1;
            for (int i = 0; i < index - 6; i++)
            {
                double value = 2 * z * c6 - c5;
                c5 = c6;
                c6 = value;
            }

            return c6;
        }

        /// <summary>
        /// Fills the specified vector with the values of the functions
        /// in this basis evaluated at the given point.
        /// </summary>
        /// <param name="x">The point at which to evaluate the functions.</param>
        /// <param name="values">The vector to fill with the function values.</param>
        public override void FillValues(double x, DenseVector<double> values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));
            if (values.Length != this.Length)
                throw DF.BB(nameof(values));

            // Index 0 holds 1/2, not 1, to match T0 and the series convention.
            values[0] = 0.5;
            if (values.Length == 1)
                return;

            double x2 = (x - this.lowerBound + x - this.upperBound) / (this.upperBound - this.lowerBound);
            // The recurrence needs the true T0 = 1 as its predecessor, not the halved 0.5 stored
            // in values[0]; using 0.5 would make every higher value wrong.
            double prev = 1;
            double c = values[1] = x2;
            
            // With length 2 the loop below would not run anyway; this return only makes that case
            // explicit.
            if (values.Length == 2)
                return;

            // Each step applies T(i) = 2x T(i-1) - T(i-2); at x = 0.5, T2 = 2*0.5*0.5 - 1 = -0.5.
            for (int i = 2; i < values.Length; i++)
            {
                values[i] = 2 * x2 * c - prev;
                prev = c;
                c = values[i];
            }
        }

        /// <summary>
        /// Fills the specified vector with the first derivatives of
        /// the functions in this basis evaluated at the given point.
        /// </summary>
        /// <param name="x">The point at which to evaluate the derivatives.</param>
        /// <param name="derivatives">The vector to fill with the derivative values.</param>
        public override void FillDerivatives(double x, DenseVector<double> derivatives)
        {
            if (derivatives == null)
                throw new ArgumentNullException(nameof(derivatives));
            if (derivatives.Length != this.Length)
                throw DF.BB(nameof(derivatives));

            // The halved constant term has derivative zero.
            double previous;
            previous = derivatives[0] = 0;
            
            if (derivatives.Length == 1)
                return;

            // Chain-rule factor dx/dz for the mapping onto [-1, 1]; on [0, 4] it is 0.5.
            double d = 2 / (upperBound - lowerBound);
            derivatives[1] = d;
            
            // current and previous follow Chebyshev polynomials of the second kind, U1 = 2x and U0
            // = 1, starting here from U0, since T'(i) = i U(i-1) in x.
            double current = 1;
            
            if (derivatives.Length == 2)
                return;
            
            double x2 = (x - lowerBound + x - upperBound) / (upperBound - lowerBound);

            for (int i = 2; i < derivatives.Length; i++)
            {
                double next = 2 * x2 * current - previous;
                // next is U(i-1), so this stores i * U(i-1) scaled by dx/dz; for i = 2 it is 2 *
                // 2x * d, matching d/dz of 2x^2 - 1.
                derivatives[i] = i * d * next;
                previous = current;
                current = next;
            }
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
        /// Gets the function with a given index in the basis.
        /// </summary>
        /// <param name="index">The function index.</param>
        /// <returns>A delegate that represents the function with the given index.</returns>
        public override Func<double, double> this[int index]
        {
            // Indices 0 to 6 return closed forms; higher indices capture index in a closure that
            // evaluates by recurrence.
            get
            {
                if (index < 0 || index >= Length)
                    throw new ArgumentOutOfRangeException(nameof(index));

                switch (index)
                {
                    case 0: return T0;
                    case 1: return T1;
                    case 2: return T2;
                    case 3: return T3;
                    case 4: return T4;
                    case 5: return T5;
                    case 6: return T6;
                    default: return delegate(double z) { return Tn(index, z); };
                }
            }
        }

        /// <summary>
        /// Returns a linear combination of the functions in this basis.
        /// </summary>
        /// <param name="coefficients">The coefficients of the linear combination.</param>
        /// <returns>An expression that represents the linear combination
        /// of the functions in this basis.</returns>
        public override LinearCombination GetFunction(double[] coefficients)
        {
            if (coefficients == null)
                throw new ArgumentNullException(nameof(coefficients));

            // The array is converted to a Vector and the series takes its own copy through ToArray
            // in its constructor.
            return new ChebyshevSeries((Vector<double>)coefficients, lowerBound, upperBound);
        }

        /// <summary>
        /// Returns a linear combination of the functions in this basis.
        /// </summary>
        /// <param name="coefficients">The coefficients of the linear combination.</param>
        /// <returns>An expression that represents the linear combination
        /// of the functions in this basis.</returns>
        public override LinearCombination GetFunction(Vector<double> coefficients)
        {
            if (coefficients == null)
                throw new ArgumentNullException(nameof(coefficients));

            return new ChebyshevSeries(coefficients, lowerBound, upperBound);
        }
    }
}
