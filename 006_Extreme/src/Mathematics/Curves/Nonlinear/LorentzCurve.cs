using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves.Nonlinear
{
	/// <summary>
	/// Represents a Lorentz curve.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The Lorentz curve is defined by the equation <c>f(x) = A + B*W/(2*pi*((x-C)² + W²/4))</c>.
	/// The value <c>B</c> is also known as the <see cref="Area"/> of the Lorentz curve.
	/// Use the <see cref="Width"/> property to set the value <c>W</c>.
	/// </para>
	/// <para>
	/// See also <see href="http://mathworld.wolfram.com/LorentzianFunction.html"/>.
	/// </para>
	/// </remarks>
	public class LorentzCurve : NonlinearCurve
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LorentzCurve"/> class with the default
		/// parameter values.
		/// </summary>
		/// <remarks>
		/// A new instance of the <c>LorentzCurve</c> class is uninitialized; that is, its
		/// <see cref="Offset" />, <see cref="Center" />, <see cref="Width" />,
		/// and <see cref="Area" /> properties are set to default values.
		/// To initialize a new instance with values tailored to fit a dataset, use the
		/// <see cref="GetInitialFitParameters(Extreme.Mathematics.LinearAlgebra.Vector{System.Double},Extreme.Mathematics.LinearAlgebra.Vector{System.Double})" />
		/// method.
		/// </remarks>
		public LorentzCurve()
			: base(4)
		{
			// The Lorentz curve doesn't have a base definition, so we initialize
			// the parameters here.
			this.Parameters[2] = 1.0;
			// The defaults are width 1 and area 1. Offset and center keep their default of zero.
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
			var offset = Parameters[0];
			var center = Parameters[1];
			var width = Parameters[2];
			var area = Parameters[3];

			x -= center;
			// area/(π/2)·W/(4x² + W²) equals B·W/(2π(x² + W²/4)). The peak at the center is
			// 2B/(πW), about 0.637 for B = W = 1.
			return offset + area / (System.Math.PI / 2) * width / (4 * x * x + width * width);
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
			var center = Parameters[1];
			var width = Parameters[2];
			var area = Parameters[3];

			x -= center;
			var d = 1.0 / (4 * x * x + width * width);
			// This is the derivative of W/(4x² + W²), which is -8xW/(4x² + W²)², times B/(π/2).
			return -16.0 * area * width * x * d * d / System.Math.PI;
		}

		/// <summary>
		/// Calculates the integral of the curve between <paramref name="lowerBound" />
		/// and <paramref name="upperBound" />.
		/// </summary>
		/// <param name="lowerBound">The lower bound of the integral.</param>
		/// <param name="upperBound">The upper bound of the integral.</param>
		/// <returns>The integral of the curve from <paramref name="lowerBound" /> to <paramref name="upperBound" />.</returns>
		public override double Integral(double lowerBound, double upperBound)
		{
			var offset = Parameters[0];
			var center = Parameters[1];
			var width = Parameters[2];
			var area = Parameters[3];

			// The antiderivative is A·x + (B/π)·atan(2(x - C)/W). Over the whole real line the
			// peak term contributes exactly B.
			return (upperBound-lowerBound)*offset + area / System.Math.PI * 
				(System.Math.Atan(2.0*(upperBound - center) / width) - System.Math.Atan(2.0*(lowerBound-center) / width));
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
			var width = Parameters[2];
			var area = Parameters[3];

			x -= center;
			// c = 1/((π/2)(4x² + W²)). Each derivative below reuses it.
			double c = 1d / ((4 * x * x + width * width) * (System.Math.PI / 2));
			
			derivatives[0] = 1;
			// The center derivative is the negative of the x derivative: 8x·B·W·c²·(π/2) reduces
			// to this form with the area factor applied.
			derivatives[1] = 8d * x * c * area * width * c * (System.Math.PI / 2);
			// The width derivative is zero when 4x² = W², that is, at the half-maximum points x =
			// ±W/2.
			derivatives[2] = area * (c*c) * (4 * x * x - width * width) * (System.Math.PI / 2);
			// The derivative with respect to the area B is the unit peak shape W·c.
			derivatives[3] = width * c;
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

			return GetInitialPeakParameters(xValues, yValues);
		}

		/// <summary>
		/// This helper is shared with GaussianCurve. It returns offset, center, width and area in
		/// that order, and reads the first element of each vector, so the inputs must not be empty.
		/// </summary>
		internal static Vector<double> GetInitialPeakParameters(Vector<double> xValues, Vector<double> yValues)
		{
			var result = Vector.Create<double>(4);

			var xDenseVector = xValues.ToDenseVector();
			var yDenseVector = yValues.ToDenseVector();
			// x and y are sorted together by x in the dense vectors that the half-maximum scan and
			// the integral use.
			SortHelper.SortKeysAndItems<double>(xDenseVector.Storage.Values, yDenseVector.Storage.Values);
			var median = yValues[xValues.MinIndex()];
			result[2] = 1.0;
			var minIndex = yValues.MinIndex();
			var maxIndex = yValues.MaxIndex();
			// The data are treated as a peak if the maximum lies farther than the minimum from the
			// y value at the smallest x. Otherwise they are treated as a dip.
			if (System.Math.Abs(yValues[maxIndex] - median) > System.Math.Abs(yValues[minIndex] - median))
			{
				result[0] = yValues[minIndex];
				result[1] = xValues[maxIndex];
				var xPos = maxIndex; // halfMaximum position
				// This is the level halfway between the minimum and the maximum. The scans look
				// for where y falls to this level.
				var maximum = yValues[minIndex] + 0.5 * (yValues[maxIndex] - yValues[minIndex]);
				// Walk left while y stays above half height. The loop stops at index 0 if no such
				// point is found.
				while (xPos > 0 && yDenseVector[xPos] > maximum)
				{
					xPos--;
				}

				int xHalfPos = maxIndex; // -x-half-maximum position
				while (xHalfPos < yDenseVector.Length - 1 && yDenseVector[xHalfPos] > maximum)
				{
					xHalfPos++;
				}

				// Equal indices mean neither scan moved past the extreme. In that case the width
				// falls back to the mean x spacing.
				if (xHalfPos == xPos) // could not find halfMaximum on either side
				{
					result[2] = (xValues[xValues.Length - 1] - xValues[0]) / xDenseVector.Length; // set to mean spacing
				}
				else
				{
					result[2] = xValues[xHalfPos] - xValues[xPos];
				}

				// This is a trapezoid-rule integral over the sorted points.
				var integral = 0.0;
				for (int i = 1; i < xDenseVector.Length; i++)
				{
					integral += 0.5 * (yDenseVector[i] + yDenseVector[i - 1]) * (xDenseVector[i] - xDenseVector[i - 1]);
				}

				result[3] = integral - xDenseVector.Length*result[0];
			}
			else
			{
				// Dip case: the offset is the maximum, so the area estimate comes out negative.
				result[0] = yValues[maxIndex];
				result[1] = xValues[minIndex];
				var xPos = minIndex; // half maximum position
				var maximum = yValues[maxIndex] + 0.5 * (yValues[minIndex] - yValues[maxIndex]);
				while (xPos > 0 && yDenseVector[xPos] < maximum)
				{
					xPos--;
				}

				int xHalfPos = minIndex; // second half maximum position
				while (xHalfPos < yDenseVector.Length - 1 && yDenseVector[xHalfPos] < maximum)
				{
					xHalfPos++;
				}

				if (xHalfPos == xPos) // could not find halfMaximum on either side
				{
					result[2] = (xValues[xValues.Length - 1] - xValues[0]) / xDenseVector.Length; // set to mean spacing
				}
				else
				{
					result[2] = xValues[xHalfPos] - xValues[xPos];
				}

				var integral = 0.0;
				var n = 1;
				while (n < xDenseVector.Length)
				{
					integral += 0.5 * (yDenseVector[n] + yDenseVector[n - 1]) * (xDenseVector[n] - xDenseVector[n - 1]);
					n++;
				}

				result[3] = integral - xDenseVector.Length * result[0];
			}

			return result;
		}

		/// <summary>
		/// Gets or sets the offset (vertical displacement of the peak) of the Lorentz curve.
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
		/// Gets or sets the center (horizontal displacement of the peak) of the Lorentz curve.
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
		/// Gets or sets the width of the Lorentz function.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This property sets the <c>W</c> parameter of the formula
		/// <c>f(x) = W/(2*pi*(x²+W²/4))</c>, respectively affects the more general formula
		/// <c>A + B * W/((pi/2)*(4*(x-C)² + W²))</c>.
		/// </para>
		/// <para>The height of the peak of Lorentz curve is <c>2/(pi*W)</c>.</para>
		/// </remarks>
		public double Width
		{
			get { return Parameters[2]; }
			set { Parameters[2] = value; }
		}

		/// <summary>
		/// Gets or sets the Area of the Lorentz curve.
		/// </summary>
		public double Area
		{
			get { return Parameters[3]; }
			set { Parameters[3] = value; }
		}

		/// <summary>
		/// Gets or sets the amplitude of the Lorentz curve.
		/// </summary>
		public double Amplitude
		{
			get
			{
				// Peak height above the offset, 2B/(πW). The setter keeps W and rescales the area.
				return Area / (Width * System.Math.PI/2);
			}
			set
			{
				Parameters[3] = value * Width * System.Math.PI / 2;
			}
		}
	}
}
