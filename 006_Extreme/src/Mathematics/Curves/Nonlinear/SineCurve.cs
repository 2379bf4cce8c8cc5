using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves.Nonlinear
{
	/// <summary>
	/// Represents a sine curve.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The sine curve is defined by the equation <c>f(x) = A + D sin(π (x - B)/C)</c>.
	/// </para>
	/// </remarks>
	public class SineCurve : NonlinearCurve
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SineCurve"/> class with the default
		/// parameter values.
		/// </summary>
		/// <remarks>
		/// A new instance of the <c>SineCurve</c> class is uninitialized; that is, its
		/// <see cref="Offset" />, <see cref="Center" />, <see cref="Period" />,
		/// and <see cref="Amplitude" /> properties are set to default values.
		/// To initialize a new instance with values tailored to fit a dataset, use the
		/// <see cref="GetInitialFitParameters(Extreme.Mathematics.LinearAlgebra.Vector{System.Double},Extreme.Mathematics.LinearAlgebra.Vector{System.Double})" />
		/// method.
		/// </remarks>
		public SineCurve()
			: base(4)
		{
			// The sine curve doesn't have a base definition, so we initialize
			// the parameters here.
			this.Parameters[2] = 1.0;
			// The defaults are C = 1 and amplitude 1, with offset and center zero. The curve then
			// repeats every 2 units of x.
			this.Parameters[3] = 1.0;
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
			double period = Parameters[2];
			double amplitude = Parameters[3];

			// The argument is π(x - B)/C, so the sine repeats every 2C in x.
			return offset + amplitude*System.Math.Sin(System.Math.PI*(x - center) /period);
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
			double period = Parameters[2];

			// d/dx sin(π(x - B)/C) = (π/C)·cos(π(x - B)/C). CosPi takes the argument already
			// divided by π.
			return Parameters[3]*System.Math.PI / period 
				* Elementary.CosPi((x-center)/period);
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

			var center = Parameters[1];
			var period = Parameters[2];

			// cos already includes the amplitude D, so the center and period derivatives need no
			// extra factor.
			var cos = Parameters[3]*Elementary.CosPi((x-center)/period);
			derivatives[0] = 1.0;
			derivatives[1] = -System.Math.PI / period * cos;
			// The period derivative comes from d/dC of π(x - B)/C, which is -π(x - B)/C².
			derivatives[2] = -cos * System.Math.PI * (x - center) / (period*period);
			// The derivative with respect to the amplitude is the bare sine term.
			derivatives[3] = System.Math.Sin(System.Math.PI * (x - center) / period);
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

			// For x in [0, 10] the start is C = 5. Because the curve repeats every 2C, exactly one
			// cycle spans the data.
			var yMax = yValues.Max();
			var yMin = yValues.Min();
			var xMax = xValues.Max();
			var xMin = xValues.Min();

			// The order must match the parameter layout: offset, center, period, amplitude.
			return (Vector<double>)new[]
				{
					0.5 * (yMax + yMin),
					0.5 * (xMax + xMin),
					0.5 * (xMax - xMin),
					0.5 * (yMax - yMin)
				};
		}

		/// <summary>
		/// Gets or sets the offset (vertical displacement) of the sine curve.
		/// </summary>
		public double Offset
		{
			get
			{ 
				return Parameters[0];
			}
			set
			{
				Parameters[0] = value;
			}
		}

		/// <summary>
		/// Gets or sets the center (horizontal displacement) of the sine curve.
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
		/// Gets or sets the period of the sine curve.
		/// </summary>
		public double Period
		{
			get
			{ 
				return Parameters[2];
			}
			set
			{
				Parameters[2] = value;
			}
		}

		/// <summary>
		/// Gets or sets the amplitude of the sine curve.
		/// </summary>
		/// <remarks>
		/// The amplitude is half of the difference between upper and lower limit.
		/// </remarks>
		public double Amplitude
		{
			get
			{
				return Parameters[3];
			}
			set
			{
				Parameters[3] = value;
			}
		}
	}
}
