using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves.Nonlinear
{
    /// <summary>
    /// Represents a Gaussian curve (also known as a normal distribution).
    /// </summary>
    /// <remarks>
    /// <para>
    /// The Gaussian curve is defined by the equation <c>f(x) = A + B*sqrt(2)/(w*sqrt(π)) exp[-2 (x-C)²/w²]</c>.
    /// The value <c>B</c> is also known as the <see cref="Area"/> of the Gaussian.
    /// Use the <see cref="Width"/> property to set the width <c>w</c> of the Gaussian,
    /// which equals twice the standard deviation <c>σ</c>.
    /// </para>
    /// </remarks>
    /// <seealso cref="NormalDistribution"/>
    public class GaussianCurve : NonlinearCurve
    {
        /// <summary>
        /// sqrtPi holds √π as a literal. Both constants are used to form the normalization factor
        /// √2/(w·√π).
        /// </summary>
        private static readonly double sqrt2 = System.Math.Sqrt(2);
        private static readonly double sqrtPi = 1.772453850905516;

        /// <summary>
        /// Initializes a new instance of the <see cref="GaussianCurve"/> class with the
        /// default parameter values.
        /// </summary>
        /// <remarks>
        /// <para>
        /// A new instance of the <c>GaussianCurve</c> class is uninitialized;
        /// that is, its <see cref="Offset" />, <see cref="Center" />,
        /// <see cref="Width" />, and <see cref="Area" /> properties are set to default
        /// values. To initialize a new instance with values tailored to fit a dataset, use the
        /// <see cref="GetInitialFitParameters(Extreme.Mathematics.LinearAlgebra.Vector{System.Double},Extreme.Mathematics.LinearAlgebra.Vector{System.Double})" />
        /// method.</para>
        /// </remarks>
        public GaussianCurve()
            : base(4)
        {
            // The Gaussian curve doesn't have a base definition, so we initialize
            // the parameters here.
            this.Parameters[2] = 1.0;
            // The defaults are width 1 and area 10. Offset and center keep their default of zero.
            this.Parameters[3] = 10.0;
        }

        /// <summary>
        /// Calculates the value at the specified point <c>x</c>.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <returns>The value <c>f(<paramref name="x" />)</c>.
        /// </returns>
        public override double ValueAt(double x)
        {
            double offset = Parameters[0];
            double center = Parameters[1];
            double width = Parameters[2];
            double area = Parameters[3];

            // x is rescaled to u = (x - C)/w. With w = 2σ, exp(-2u²) equals exp(-(x-C)²/(2σ²)).
            x = (x - center) / width;
            // At the center the height above the offset is B·√2/(w·√π). For B = 10 and w = 1 that
            // is about 7.98.
            return offset + area * sqrt2 / (width * sqrtPi) * System.Math.Exp(-2.0 * x * x);
        }

        /// <summary>
        /// Calculates the slope at the specified point <c>x</c>.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <returns>The slope <c>f'(<paramref name="x" />)</c> of the curve at the
        /// specified point.
        /// </returns>
        public override double SlopeAt(double x)
        {
            double center = Parameters[1];
            double width = Parameters[2];
            double area = Parameters[3];
            x = (x - center) / width;
            // This is the chain rule on exp(-2u²) with du/dx = 1/w. The factor -4u·(1/w) is
            // combined with the 1/w of the prefactor, giving w².
            return -4.0 * x * area * sqrt2 / (width * width * sqrtPi) * System.Math.Exp(-2.0 * x * x);
        }

        /// <summary>
        /// Calculates the partial derivatives of the function at the given
        /// point with respect to the parameters.
        /// </summary>
        /// <param name="x">The value for which the partial derivatives
        /// should be determined.</param>
        /// <param name="derivatives">Stores the calculated partial derivatives.
        /// The length of the vector must be at least <see cref="NonlinearCurve.ParameterCount" />.</param>
        /// <exception cref="ArgumentNullException"><paramref name="derivatives" /> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="DimensionMismatchException"><paramref name="derivatives" /> has insufficient length.
        /// </exception>
        public override void FillPartialDerivatives(double x,
            DenseVector<double> derivatives)
        {
            Check.ArgumentNotNull(derivatives, "derivatives");

            if (derivatives.Length < 4)
            {
                throw new DimensionMismatchException(DimensionType.Length,
                    "derivatives", ExceptionMessages.DimensionMismatchNotEnoughElements);
            }

            double center = Parameters[1];
            double width = Parameters[2];
            double area = Parameters[3];
            x = (x - center) / width;
            // exp holds the normalized peak shape. It is also the derivative with respect to the
            // area B.
            var exp = sqrt2 / (width * sqrtPi) * System.Math.Exp(-2.0 * x * x);

            derivatives[0] = 1.0;
            // The center derivative is the negative of the x derivative, which gives
            // +4u·B·shape/w.
            derivatives[1] = 4.0 * x * area * exp / width;
            // The width derivative has two terms. The prefactor contributes -1/w and the exponent
            // contributes +4u²/w.
            derivatives[2] = (4.0 * x * x - 1) / width * area * exp;
            derivatives[3] = exp;
        }

        /// <summary>
        /// Determines initial values for fitting the parameters of the curve
        /// to a specified dataset represented by two vectors.
        /// </summary>
        /// <param name="xValues">A vector that holds the x-coordinates
        /// of the points in the dataset.</param>
        /// <param name="yValues">A vector that holds the y-coordinates
        /// of the points in the dataset.</param>
        /// <returns>A new <see cref="Vector{T}" /> that contains initial values for the fit.</returns>
        /// <exception cref="ArgumentNullException">One or both of the arguments is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="xValues" /> and <paramref name="yValues" /> have different lengths.</exception>
        public override Vector<double> GetInitialFitParameters(Vector<double> xValues, Vector<double> yValues)
        {
            Check.ArgumentNotNull(xValues, "xValues");
            Check.ArgumentNotNull(yValues, "yValues");
            if (xValues.Length != yValues.Length)
            {
                throw ThrowHelper.LengthMismatch("xValues", "yValues");
            }

            // This uses the same peak-based estimate as the Lorentz curve. The vector it returns
            // has the same parameter layout: offset, center, width, area.
            return LorentzCurve.GetInitialPeakParameters(xValues, yValues);
        }

        /// <summary>
        /// Gets or sets the offset (vertical displacement of the peak) of the Gaussian.
        /// </summary>
        public double Offset
        {
            get { return Parameters[0]; }
            set { Parameters[0] = value; }
        }

        /// <summary>
        /// Gets or sets the center (horizontal displacement of the peak) of the Gaussian.
        /// </summary>
        public double Center
        {
            get
            {
                return Parameters[1];
            }
            set
            {
                Parameters[1] = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the Gaussian.
        /// </summary>
        public double Width
        {
            get { return Parameters[2]; }
            set { Parameters[2] = value; }
        }

        /// <summary>
        /// Gets or sets the Area of the Gaussian.
        /// </summary>
        public double Area
        {
            get { return Parameters[3]; }
            set { Parameters[3] = value; }
        }

        /// <summary>
        /// Gets or sets the amplitude of the Gaussian.
        /// </summary>
        public double Amplitude
        {
            get
            {
                // The amplitude is the peak height above the offset. The setter keeps the width
                // and rescales the area to match.
                return Area * sqrt2 / (Width * sqrtPi);
            }
            set
            {
                Parameters[3] = value * Width * sqrtPi / sqrt2;
            }
        }
    }
}
