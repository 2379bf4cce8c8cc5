/*
 * Implements the generic arithmetic and elementary-function operations for single-precision
 * complex numbers, so generic algorithms written against the operations interfaces can work with
 * Complex<float>. The struct has no instance fields, only three static readonly constants, so a
 * default instance serves and members can be called in any order. Many interface members have a
 * public static twin with the same body, or forward to it, so callers can skip interface dispatch.
 * Division and magnitude scale by the larger component to keep intermediates in range. The inverse
 * trigonometric functions fold the argument into the first quadrant, compute there, and restore
 * signs at the end.
 */
#region Using directives

using System;

#endregion

#pragma warning disable 660, 661

namespace Extreme.Mathematics.Generic
{
	internal struct ComplexSingleOperations :
		IComplexIeeeOperations<Complex<float>, float>
	{
		#region ICircularFunctions<Complex<float>> Members

		#region Private members

		/// <summary>
		/// Widening to double keeps the sign of zero, and the comparison matches the pattern with
		/// only the sign bit set, so only -0f gives true; +0f and every nonzero value give false.
		/// </summary>
		private static bool IsNegativeZero(float x)
		{
			return (BitConverter.DoubleToInt64Bits(x) == long.MinValue);
		}
		
		#endregion

		public Complex<float> Epsilon
		{
			get
			{
				return 1.1920929e-07f;
			}
		}

		public Complex<float> MinPositiveValue
		{
			get
			{
				return 1.1754944e-38f;
			}
		}

		public Complex<float> Sqrt(Complex<float> a)
		{
			// On the real axis, the sign of the zero imaginary part picks the branch: -4+0i gives
			// 2i and -4-0i gives -2i. A zero real part also falls through here and yields a zero
			// result.
			if (a.Im == 0f)
			{
				if (a.Re > 0f)
					return new Complex<float>((float)Math.Sqrt(a.Re));

				float im = (float)Math.Sqrt(-a.Re);
				// get sign of imaginary part
				if (IsNegativeZero(a.Im))
				{
					return new Complex<float>(0f, -im);
				}
				return new Complex<float>(0f, im);
			}

			// d equals sqrt((|a| + |Re|)/2), computed after dividing by the larger of |Re| and
			// |Im| so no full square is formed. For 3+4i: x < y, t = 0.75, d = sqrt(0.5·4·(0.75 +
			// 1.25)) = 2.
			float x = (float)Math.Abs(a.Re),
				y = (float)Math.Abs(a.Im),
				d;

			// Scale by max(|x|, |y|) to avoid overflow
			if (x >= y)
			{
				float t = y / x;
				d = (float)Math.Sqrt(0.5f * x * (1.0f + (float)Math.Sqrt(1.0f + t * t)));
			}
			else
			{
				float t = x / y;
				d = (float)Math.Sqrt(0.5f * y * (t + (float)Math.Sqrt(1.0f + t * t)));
			}

			// The other part is Im/(2d), since (d + i·Im/(2d))² has imaginary part Im. So 3+4i
			// gives 2+i.
			if (a.Re >= 0f)
			{
				return new Complex<float>(d, a.Im / (2.0f * d));
			}

			// For a negative real part, d becomes the imaginary part and takes the sign of Im, so
			// the real part Im/(2d) is never negative. -3+4i gives 1+2i, and -3-4i gives 1-2i.
			if (a.Im < 0.0)
				d = -d;
			return new Complex<float>(a.Im / (2.0f * d), d);
		}

		/// <summary>
		/// e^Re scales the unit vector at angle Im.
		/// </summary>
		public Complex<float> Exp(Complex<float> a)
		{
			float expRe = (float)Math.Exp(a.Re);
			return new Complex<float>(expRe * (float)Math.Cos(a.Im), expRe * (float)Math.Sin(a.Im));
		}

		/// <summary>
		/// The imaginary part comes from Phase, which uses Math.Atan2 and so lies in [-π, π]. Pow
		/// and the two-argument Log inherit this branch.
		/// </summary>
		public Complex<float> Log(Complex<float> a)
		{
			return new Complex<float>((float)Math.Log(a.Magnitude), a.Phase);
		}

		/// <summary>
		/// sin(x+iy) = sin x·cosh y + i·cos x·sinh y; a real argument skips the hyperbolic factors.
		/// </summary>
		public Complex<float> Sin(Complex<float> a)
		{
			if (a.IsReal)
			{
				return new Complex<float>((float)Math.Sin(a.Re));
			}

			return new Complex<float>(
				(float)Math.Sin(a.Re) * (float)Math.Cosh(a.Im),
				(float)Math.Cos(a.Re) * (float)Math.Sinh(a.Im));
		}

		/// <summary>
		/// cos(x+iy) = cos x·cosh y − i·sin x·sinh y.
		/// </summary>
		public Complex<float> Cos(Complex<float> a)
		{
			if (a.IsReal)
			{
				return new Complex<float>((float)Math.Cos(a.Re));
			}

			return new Complex<float>(
				(float)Math.Cos(a.Re) * (float)Math.Cosh(a.Im),
				-(float)Math.Sin(a.Re) * (float)Math.Sinh(a.Im));
		}

		/// <summary>
		/// Reduces to Atan of the complex quotient y/x.
		/// </summary>
		public Complex<float> Atan2(Complex<float> y, Complex<float> x)
		{
			return Atan(y / x);
		}

		public Complex<float> Sinh(Complex<float> a)
		{
			if (a.IsReal)
			{
				return new Complex<float>((float)Math.Sinh(a.Re));
			}

			return new Complex<float>(
				(float)Math.Sinh(a.Re) * (float)Math.Cos(a.Im),
				(float)Math.Cosh(a.Re) * (float)Math.Sin(a.Im));
		}

		public Complex<float> Cosh(Complex<float> a)
		{
			if (a.IsReal)
			{
				return new Complex<float>((float)Math.Cosh(a.Re));
			}

			return new Complex<float>(
				(float)Math.Cosh(a.Re) * (float)Math.Cos(a.Im),
				(float)Math.Sinh(a.Re) * (float)Math.Sin(a.Im));
		}

		/// <summary>
		/// Computes a^b as exp(b·log a) using the principal Log above.
		/// </summary>
		public Complex<float> Pow(Complex<float> a, Complex<float> b)
		{
			return Exp(Log(a) * b);
		}
		#endregion

		#region IRealFunctions<Complex<float>> Members


		public Complex<float> Pi
		{
			get
			{
				return new Complex<float>((float)Math.PI);
			}
		}

		/// <summary>
		/// Narrows to float, so digits beyond single precision are lost.
		/// </summary>
		public Complex<float> FromDouble(double x)
		{
			return (float)x;
		}

		#endregion

		#region IFractionalFunctions<Complex<float>> Members

		public Complex<float> Floor(Complex<float> a)
		{
			return new Complex<float>((float)Math.Floor(a.Re), (float)Math.Floor(a.Im));
		}

		public Complex<float> Ceiling(Complex<float> a)
		{
			return new Complex<float>((float)Math.Ceiling(a.Re), (float)Math.Ceiling(a.Im));
		}

		public Complex<float> Round(Complex<float> a, int digits, RoundingMode roundingMode)
		{
			return new Complex<float>((float)Math.Round(a.Re, digits), (float)Math.Round(a.Im, digits));
		}
		#endregion

		#region IFieldOperations<Complex<float>> Members

		Complex<float> IDivisionOperations<Complex<float>, Complex<float>>.Divide(Complex<float> a, Complex<float> b)
		{
			return Divide(a, b);
		}
		
		/// <summary>
		/// A purely real divisor divides each component directly. Otherwise the work is done with
		/// ratios of the divisor's parts, so |b|² is never formed.
		/// </summary>
		public static Complex<float> Divide(Complex<float> a, Complex<float> b)
		{
			if (b.Im == 0f)
			{
				return a / b.Re;
			}

			// Smith's method for complex division
			bool swap = Math.Abs(b.Im) >= Math.Abs(b.Re);
			float ar, ai, br, bi;
			// Swapping parts replaces a and b with i·conj(a) and i·conj(b), whose quotient is
			// conj(a/b), so the imaginary result is negated at the end. After this step br is the
			// larger divisor component.
			if (swap)
			{
				ar = a.Im;
				ai = a.Re;
				br = b.Im;
				bi = b.Re;
			}
			else
			{
				ar = a.Re;
				ai = a.Im;
				br = b.Re;
				bi = b.Im;
			}

			// s = 1/br and c = br/|b|², rewritten as 1/(br + bi²/br). Example (1+2i)/(3+4i): the
			// swap gives ar = 2, ai = 1, br = 4, bi = 3, so s = 0.25 and c = 1/6.25 = 0.16.
			float s = 1 / br;
			float c = 1 / (br + bi * (bi * s));
			// The products below are s·x·bi, which is symmetric in s and bi, so this swap only
			// changes the grouping. The branches choose the multiplication order by comparing
			// magnitudes, keeping the partial product in range.
			if (Math.Abs(bi) > Math.Abs(s))
			{
				float t = bi;
				bi = s;
				s = t;
			}
			float xr;
			if (Math.Abs(ai) >= Math.Abs(s))
				xr = s * (ai * bi);
			else if (Math.Abs(ai) >= Math.Abs(bi))
				xr = ai * (s * bi);
			else
				xr = bi * (s * ai);
			// Real part (ar·br + ai·bi)/|b|². In the example bi and s become 0.25 and 3, xr =
			// 1·(3·0.25) = 0.75, then 0.16·(2 + 0.75) = 0.44.
			xr = c * (ar + xr);
			float xi;
			if (Math.Abs(ar) >= Math.Abs(s))
				xi = s * (ar * bi);
			else if (Math.Abs(ar) >= Math.Abs(bi))
				xi = ar * (s * bi);
			else
				xi = bi * (s * ar);
			// Imaginary part (ai·br − ar·bi)/|b|². The example gives 0.16·(1 − 1.5) = −0.08,
			// negated by the swap to 0.08, so (1+2i)/(3+4i) = 0.44+0.08i.
			xi = c * (ai - xi);
			if (swap)
				xi = -xi;
			return new Complex<float>(xr, xi);
		}

		public Complex<float> Reciprocal(Complex<float> a)
		{
			return Divide(1f, a);
		}

		#endregion

		#region IRingOperations<Complex<float>>, IRealOperations<Complex<float>> Members

		public Complex<float> FromInt32(int n)
		{
			return new Complex<float>(n, 0f);
		}

		public int ToInt32(Complex<float> value)
		{
			// The cast truncates toward zero and discards the imaginary part.
			return (int)value.Re;
		}

		Complex<float> IRingOperations<Complex<float>>.One { get { return new Complex<float>(1, 0); } }

		/// <summary>
		/// Multiplies in steps of 2^32 until the exponent lies in 0..31, then applies one 1u shift.
		/// For 35 it multiplies by 2^32 then 8; for -3 it multiplies by 2^-32 then 2^29.
		/// </summary>
		private static float ScaleByPowerOfTwo(float value, int exponent)
		{
			while (exponent >= 32)
			{
				value *= (1L << 32);
				exponent -= 32;
			}
			while (exponent < 0)
			{
				value *= 1.0f / (1L << 32);
				exponent += 32;
			}

			value *= (1u << exponent);
			return value;
		}

		public Complex<float> ScaleByPowerOfTwo(Complex<float> value, int exponent)
		{
			return new Complex<float>(
				ScaleByPowerOfTwo(value.Re, exponent),
				ScaleByPowerOfTwo(value.Im, exponent));
		}

		#endregion

		#region IGroupOperations<T> Members

		/// <summary>
		/// (a.Re + i·a.Im)(b.Re + i·b.Im) expands to the real and imaginary sums below.
		/// </summary>
		Complex<float> IVectorSpaceOperations<Complex<float>, Complex<float>>.Multiply(Complex<float> a, Complex<float> b)
		{
			// Written out for speed: Inlined call to Complex<T>.Multiply(a ,b)
			return new Complex<float>(
				a.Re * b.Re
				- a.Im * b.Im,
				a.Re * b.Im
				+ a.Im * b.Re);
		}

		public static Complex<float> Multiply(Complex<float> a, Complex<float> b)
		{
			// Written out for speed: Inlined call to Complex<T>.Multiply(a ,b)
			return new Complex<float>(
				a.Re * b.Re
				- a.Im * b.Im,
				a.Re * b.Im
				+ a.Im * b.Re);
		}

		public Complex<float> MinValue
		{
			// No bound is provided, so reading either property throws NotSupportedException.
			get { throw new NotSupportedException(); }
		}

		public Complex<float> MaxValue
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Returns the magnitude as a complex value with zero imaginary part.
		/// </summary>
		public Complex<float> Abs(Complex<float> a)
		{
			return new Complex<float>(Magnitude(a), 0f);
		}

		Complex<float> IGroupOperations<Complex<float>>.Add(Complex<float> a, Complex<float> b)
		{
			return new Complex<float>(a.Re + b.Re, a.Im + b.Im);
		}

		public static Complex<float> Add(Complex<float> a, Complex<float> b)
		{
			return new Complex<float>(a.Re + b.Re, a.Im + b.Im);
		}

		Complex<float> IGroupOperations<Complex<float>>.Subtract(Complex<float> a, Complex<float> b)
		{
			return new Complex<float>(a.Re - b.Re, a.Im - b.Im);
		}

		public static Complex<float> Subtract(Complex<float> a, Complex<float> b)
		{
			return new Complex<float>(a.Re - b.Re, a.Im - b.Im);
		}
		
		public Complex<float> Negate(Complex<float> a)
		{
			return new Complex<float>(-a.Re, -a.Im);
		}

		/// <summary>
		/// Backs ImaginaryOne.
		/// </summary>
		static readonly Complex<float> I = new Complex<float>(0, 1);
		private static readonly Complex<float> one = new Complex<float>(1, 0);
		private static readonly Complex<float> zero = new Complex<float>(0, 0);

		Complex<float> IGroupOperations<Complex<float>>.Zero { get { return new Complex<float>(); } }

		/// <summary>
		/// Orders lexicographically: real parts first, imaginary parts only on a tie.
		/// float.CompareTo places NaN below every other value.
		/// </summary>
		public int Compare(Complex<float> x, Complex<float> y)
		{
			int result;
			result = x.Re.CompareTo(y.Re);
			if (result == 0)
			{
				result = x.Im.CompareTo(y.Im);
			}
			return result;
		}

		/// <summary>
		/// float.Equals treats NaN as equal to NaN, unlike ==, matching Compare returning 0 for NaN
		/// pairs.
		/// </summary>
		public bool Equals(Complex<float> x, Complex<float> y)
		{
			if (!x.Re.Equals(y.Re)) return false;
			return x.Im.Equals(y.Im);
		}

		public int GetHashCode(Complex<float> obj)
		{
			// The 3-bit shift keeps a+bi and b+ai from hashing alike, as a plain XOR of the two
			// hashes would.
			return obj.Re.GetHashCode() ^ (obj.Im.GetHashCode() << 3);
		}

		#endregion

		#region IComplexFieldOperations<Complex<float>,float> Members

		Complex<float> IComplexFieldOperations<Complex<float>, float>.Divide(Complex<float> left, float right)
		{
			return new Complex<float>(left.Re / right, left.Im / right);
		}

		public static Complex<float> Divide(Complex<float> left, float right)
		{
			return new Complex<float>(left.Re / right, left.Im / right);
		}

		Complex<float> IComplexFieldOperations<Complex<float>, float>.Divide(float left, Complex<float> right)
		{
			return Divide(left, right);
		}

		public static Complex<float> Divide(float left, Complex<float> right)
		{
			// Computes left·conj(right)/|right|². A zero divisor gives NaN for 0/0 and Infinity
			// otherwise. For 10/(3+4i): f = 10/25 = 0.4, giving 1.2−1.6i.
			float magSq = right.MagnitudeSquared;

			if (magSq == 0f)
			{
				if (left == 0f)
					return Complex<float>.NaN;
				else
					return Complex<float>.Infinity;
			}
			float f = left / magSq;
			return new Complex<float>(f * right.Re, -f * right.Im);
		}

		#endregion

		#region IComplexRingOperations<Complex<float>,float> Members

		Complex<float> IComplexOperations<Complex<float>>.ConjugateMultiply(Complex<float> left, Complex<float> right)
		{
			// Computes conj(left)·right.
			return new Complex<float>(
				left.Re * right.Re + left.Im * right.Im, 
				left.Re * right.Im - left.Im * right.Re);
		}

		public static Complex<float> ConjugateMultiply(Complex<float> left, Complex<float> right)
		{
			return new Complex<float>(
				left.Re * right.Re + left.Im * right.Im,
				left.Re * right.Im - left.Im * right.Re);
		}

		Complex<float> IComplexRingOperations<Complex<float>,float>.Multiply(Complex<float> left, float right)
		{
			return new Complex<float>(left.Re * right, left.Im * right);
		}

		public static Complex<float> Multiply(Complex<float> left, float right)
		{
			return new Complex<float>(left.Re * right, left.Im * right);
		}

		#endregion

		#region IVectorSpaceFloatingPointOperations<Complex<float>,Complex<float>> Members

		public Complex<float> Conjugate(Complex<float> operand)
		{
			return new Complex<float>(operand.Re, -operand.Im);
		}

		public Complex<float> FromPolar(float modulus, float phase)
		{
			// Builds modulus·(cos phase + i·sin phase).
			return new Complex<float>(
				modulus * (float)Math.Cos(phase),
				modulus * (float)Math.Sin(phase));
		}

		public float Magnitude(Complex<float> operand)
		{
			// The smaller part is divided by the larger, so the squared ratio is at most 1. For
			// 3+4i: 4·sqrt(1 + 0.5625) = 5. If neither part exceeds the other and Im is zero, both
			// are zero, and 0 is returned before a 0/0 ratio.
			float absRe = (float)Math.Abs(operand.Re);
			float absIm = (float)Math.Abs(operand.Im);

			float ratio;
			if (absRe > absIm)
			{
				ratio = absIm / absRe;
				return absRe * (float)Math.Sqrt(1 + ratio * ratio);
			}

			if (absIm == 0f)
				return 0f;

			ratio = absRe / absIm;
			return absIm * (float)Math.Sqrt(1 + ratio * ratio);
		}

		public float Phase(Complex<float> operand)
		{
			// Computed in double; the result lies in [-π, π].
			return (float)Math.Atan2((double)operand.Im, (double)operand.Re);
		}

		#endregion

		#region INormedOperations<Complex<float>,Complex<float>> Members

		Complex<float> IComplexOperations<Complex<float>>.OneNorm(Complex<float> operand)
		{
			// Sum of absolute parts, not the Euclidean length.
			return (float)Math.Abs(operand.Re) + (float)Math.Abs(operand.Im);
		}

		public float OneNorm(Complex<float> operand)
		{
			return (float)Math.Abs(operand.Re) + (float)Math.Abs(operand.Im);
		}

		#endregion

		#region IComplexOperations<Complex<float>,float> Members

		public Complex<float> ImaginaryOne
		{
			get { return I; }
		}

		Complex<float> IComplexOperations<Complex<float>, float>.Add(Complex<float> left, float right)
		{
			return new Complex<float>(left.Re + right, left.Im);
		}

		public static Complex<float> Add(Complex<float> left, float right)
		{
			return new Complex<float>(left.Re + right, left.Im);
		}

		Complex<float> IComplexOperations<Complex<float>, float>.Subtract(Complex<float> left, float right)
		{
			return new Complex<float>(left.Re - right, left.Im);
		}

		public static Complex<float> Subtract(Complex<float> left, float right)
		{
			return new Complex<float>(left.Re - right, left.Im);
		}

		Complex<float> IComplexOperations<Complex<float>, float>.Subtract(float left, Complex<float> right)
		{
			return new Complex<float>(left - right.Re, -right.Im);
		}

		public static Complex<float> Subtract(float left, Complex<float> right)
		{
			return new Complex<float>(left - right.Re, -right.Im);
		}

		#endregion

		#region IElementaryFunctionsComplex<Complex<float>,float> Members

		public Complex<float> Sqrt(float a)
		{
			// A negative argument gives a purely imaginary root: -4 gives 2i.
			if (a < 0.0f)
			{
				return new Complex<float>(0.0f, (float)Math.Sqrt(-a));
			}

			return new Complex<float>((float)Math.Sqrt(a), 0.0f);
		}

		public Complex<float> Acos(Complex<float> z)
		{
			// Special case for real z
			if (z.Im == 0f)
			{
				return Acos(z.Re);
			}

			// b_plus and b_minus are the distances from (x, y) to (-1, 0) and (1, 0), so bBar ≥ 1.
			// Their product identity makes x/bBar equal (b_plus − b_minus)/2, whose arccosine is
			// the folded real part alpha.
			float x = (float)Math.Abs(z.Re),
				y = (float)Math.Abs(z.Im);

			float b_plus = (float)Elementary.Hypot(x + 1.0f, y);
			float b_minus = (float)Elementary.Hypot(x - 1.0f, y);
			float bBar = 0.5f * (b_plus + b_minus);

			float cosAlphaTerm = x / bBar;
			float yy = y * y;

			float alpha;
			const double cutoffAlpha = 0.6417;
			// Above the cutoff, alpha comes from atan rather than acos of a value near 1. The x ≤
			// 1 and x > 1 branches differ in adding 1−x or x−1 to b_minus, so each sum has only
			// nonnegative terms.
			if (cosAlphaTerm <= cutoffAlpha)
			{
				// Small |x| compute using exact formula
				alpha = (float)Math.Acos(cosAlphaTerm);
			}
			else if (x <= 1.0)
			{
				// Small x: formula accurate up to x = 1
				float a = 0.5f * (bBar + x) * (yy / (b_plus + x + 1.0f) + (b_minus + (1.0f - x)));
				alpha = (float)Math.Atan((float)Math.Sqrt(a) / x);
			}
			else
			{
				// Large x: compute using formula valid to infinity
				float wPlus = bBar + x; // No cancellation in sum
				float d = 0.5f * (wPlus / (b_plus + x + 1.0f) + wPlus / (b_minus + (x - 1.0f)));
				alpha = (float)Math.Atan((y * (float)Math.Sqrt(d)) / x);
			}

			// Large bBar uses v = ln(bBar + sqrt(bBar² − 1)) directly. Near 1 that difference
			// cancels, so v is built as log1p of a small quantity formed from y² and the
			// distances.
			float yBarCutoff = 1.5f;

			float v;
			if (bBar > yBarCutoff)
			{
				v = (float)Math.Log(bBar + (float)Math.Sqrt(bBar * bBar - 1.0f));
			}
			else
			{
				float yyBar;
				if (x < 1.0f)
				{
					yyBar = 0.5f * (yy / (b_plus + (x + 1.0f)) + yy / (b_minus + (1.0f - x)));
				}
				else
				{
					yyBar = 0.5f * (yy / (b_plus + (x + 1.0f)) + (b_minus + (x - 1.0f)));
				}

				v = (float)Elementary.Log1PlusX(yyBar + (float)Math.Sqrt(yyBar * (bBar + 1.0f)));
			}

			// Undoes the folding: a negative real part maps alpha to π − alpha, and the imaginary
			// part has the opposite sign to Im.
			return new Complex<float>(
				z.Re >= 0.0f ? alpha : (float)Math.PI - alpha,
				z.Im >= 0.0f ? -v : v);
		}

		/// <summary>
		/// Outside [-1, 1] the result leaves the real line: 2 gives (0, acosh 2 ≈ 1.317) and -2
		/// gives (π, −1.317).
		/// </summary>
		public Complex<float> Acos(float a)
		{
			if (Math.Abs(a) <= 1.0f)
			{
				return new Complex<float>((float)Math.Acos(a));
			}

			if (a < 0.0)
			{
				return new Complex<float>((float)Math.PI, -(float)Elementary.Acosh(-a));
			}
			return new Complex<float>(0.0f, (float)Elementary.Acosh(a));
		}

		/// <summary>
		/// Uses the same folding, distances and cutoffs as Acos, with alpha from asin(x/bBar) or
		/// the matching atan forms. Both output signs follow those of z.
		/// </summary>
		public Complex<float> Asin(Complex<float> z)
		{
			// Special case for real numbers
			if (z.Im == 0f)
			{
				if (Math.Abs(z.Re) <= 1.0)
				{
					return new Complex<float>((float)Math.Asin(z.Re));
				}
				return Asin(z.Re);
			}

			float x = (float)Math.Abs(z.Re),
				y = (float)Math.Abs(z.Im);

			float b_plus = (float)Elementary.Hypot(x + 1.0f, y);
			float b_minus = (float)Elementary.Hypot(x - 1.0f, y);
			float bBar = 0.5f * (b_plus + b_minus);

			float cosAlphaTerm = x / bBar;

			float alpha;
			const double cutoffAlpha = 0.6417;
			if (cosAlphaTerm <= cutoffAlpha)
			{
				alpha = (float)Math.Asin(cosAlphaTerm);
			}
			else
			{
				float yy = y * y;
				if (x <= 1.0f)
				{
					float d = 0.5f * (bBar + x) * (yy / (b_plus + x + 1.0f) + (b_minus + (1.0f - x)));
					alpha = (float)Math.Atan(x / (float)Math.Sqrt(d));
				}
				else
				{
					float wPlus = bBar + x; // No cancellation in sum
					float d = 0.5f * (wPlus / (b_plus + x + 1.0f) + wPlus / (b_minus + (x - 1.0f)));
					alpha = (float)Math.Atan(x / (y * (float)Math.Sqrt(d)));
				}
			}

			float yBarCutoff = 1.5f;

			float v;
			if (bBar > yBarCutoff)
			{
				v = (float)Math.Log(bBar + (float)Math.Sqrt(bBar * bBar - 1.0f));
			}
			else
			{
				float yyBar;
				if (x < 1.0)
				{
					yyBar = 0.5f * (y * y / (b_plus + (x + 1.0f)) + y * y / (b_minus + (1.0f - x)));
				}
				else
				{
					yyBar = 0.5f * (y * y / (b_plus + (x + 1.0f)) + (b_minus + (x - 1.0f)));
				}
				v = (float)Elementary.Log1PlusX(yyBar + (float)Math.Sqrt(yyBar * (bBar + 1.0f)));
			}
			
			return new Complex<float>(
				z.Re >= 0.0f ? alpha : -alpha,
				z.Im >= 0.0f ? v : -v);
		}

		public Complex<float> Asin(float a)
		{
			// Beyond [-1, 1] the real part is ±π/2 with imaginary magnitude acosh|a|. 2 gives π/2
			// − 1.317i.
			if (Math.Abs(a) <= 1.0f)
			{
				return new Complex<float>((float)Math.Asin(a));
			}
			if (a > 0.0)
			{
				return new Complex<float>((float)(Math.PI / 2), -(float)Elementary.Acosh(a));
			}
			return new Complex<float>(-(float)(Math.PI / 2), (float)Elementary.Acosh(-a));
		}

		/// <summary>
		/// v equals ¼·ln((1+t)/(1−t)) = ½·ln(|z+i|/|z−i|). For |t| &lt; 0.1 it is written as a
		/// difference of log1p values so the small result does not cancel.
		/// </summary>
		public Complex<float> Atan(Complex<float> z)
		{
			if (z.IsZero)
			{
				return new Complex<float>((float)Math.Atan(z.Re));
			}

			float mag = Magnitude(z);
			float t = 2.0f * z.Im / (1.0f + mag * mag);
			float v;

			if (Math.Abs(t) < 0.1)
			{
				v = 0.25f * ((float)Elementary.Log1PlusX(t) - (float)Elementary.Log1PlusX(-t));
			}
			else
			{
				float a = (float)Elementary.Hypot(z.Re, z.Im + 1.0f);
				float b = (float)Elementary.Hypot(z.Re, z.Im - 1.0f);
				v = 0.5f * (float)Math.Log(a / b);
			}

			// On the imaginary axis the real part is 0 for |Im| ≤ 1 and ±π/2 beyond, signed like
			// Im. Elsewhere it is ½·atan2(2·Re, 1 − |z|²), with 1 − |z|² factored as
			// (1+|z|)(1−|z|).
			if (z.Re == 0.0f)
			{
				if (Math.Abs(z.Im) > 1f)
				{
					if (z.Im < 0.0)
					{
						return new Complex<float>(-(float)(Math.PI / 2), v);
					}
					return new Complex<float>((float)(Math.PI / 2), v);
				}
				return new Complex<float>(0f, v);
			}
			return new Complex<float>(0.5f * (float)Math.Atan2(2f * z.Re, (1f + mag) * (1f - mag)), v);
		}

		/// <summary>
		/// Passes i·z to Complex&lt;float&gt;.Asin and multiplies the result by −i.
		/// </summary>
		public Complex<float> Asinh(Complex<float> z)
		{
			Complex<float> temp = Complex<float>.Asin(new Complex<float>(-z.Im, z.Re));
			return new Complex<float>(temp.Im, -temp.Re);
		}

		/// <summary>
		/// Multiplies Complex&lt;float&gt;.Acos(z) by −i when its imaginary part is positive and by
		/// i otherwise, so the returned real part is never negative.
		/// </summary>
		public Complex<float> Acosh(Complex<float> z)
		{
			Complex<float> temp = Complex<float>.Acos(z);
			if (temp.Im > 0.0f)
			{
				return new Complex<float>(temp.Im, -temp.Re);
			}
			return new Complex<float>(-temp.Im, temp.Re);
		}

		public Complex<float> Log(Complex<float> z, Complex<float> newBase)
		{
			// w equals log_b z only up to a multiple of delta = 2πi/log b. k is the projection of
			// w onto delta, rounded, and subtracting k·delta leaves the representative whose
			// projection lies within half a step of zero.
			Complex<float> log_newBase = Log(newBase);

			// Compute up to multiple of 2*Pi I
			Complex<float> w = Log(z) / log_newBase;
			
			// Compute multiple of 2*I*Pi/log(b)
			Complex<float> delta = new Complex<float>(0, 2 * (float)Math.PI) / log_newBase;

			float k = (float)Math.Round((w.Re * delta.Re + w.Im * delta.Im) / delta.MagnitudeSquared);

			return w - k * delta;
		}

		#endregion

		#region IIeeeFunctions<Complex<float>,float> Members

		public Complex<float> ComplexNaN
		{
			get { return new Complex<float>(float.NaN, float.NaN); }
		}

		public Complex<float> ComplexInfinity
		{
			// Both parts are infinite here, whereas PositiveInfinity sets only the real part.
			get { return new Complex<float>(float.PositiveInfinity, float.PositiveInfinity); }
		}

		public bool IsNaN(Complex<float> value)
		{
			return Elementary.IsNaN(value.Re) || Elementary.IsNaN(value.Im);
		}

		public bool IsComplexInfinity(Complex<float> value)
		{
			// True if either part is infinite, so PositiveInfinity and NegativeInfinity also
			// count.
			return Elementary.IsInfinite(value.Re) || Elementary.IsInfinite(value.Im);
		}

		/// <summary>
		/// For |Im| &lt; 1 the result is sin(2·Re)/(2D) + i·sinh(2·Im)/(2D), with D = cos²Re +
		/// sinh²Im.
		/// </summary>
		public Complex<float> Tan(Complex<float> z)
		{
			// Simplified version if z is real
			if (z.IsReal)
			{
				return (float)Math.Tan((double)z.Re);
			}

			float cos = (float)Math.Cos((double)z.Re);

			if (Math.Abs(z.Im) < 1)
			{
				float a = cos;
				float sinh = (float)Math.Sinh((double)z.Im);
				float D = a * a + sinh * sinh;

				return new Complex<float>(
					(float)Math.Sin((double)(2f * z.Re)) / (2f * D),
					(float)Math.Sinh((double)(2f * z.Im)) / (2f * D));
			}
			// For |Im| ≥ 1 the parts are built from e^(−|Im|) and 1/tanh(Im) rather than from
			// sinh(2·Im).
			float sin = (float)Math.Sin((double)z.Re);
			float exp = (float)Math.Exp((double)(-Math.Abs(z.Im)));
			float u_chop = 2f * exp / (1f - exp * exp);
			float u = u_chop * u_chop;
			float cosUCHOP = cos;
			float cosUCHOP_2 = 1.0f + cosUCHOP * cosUCHOP * u;
			float invu = u;
			float invTanHIY = 1f / (float)Math.Tanh((double)z.Im);

			return new Complex<float>(
				sin * cos * invu / cosUCHOP_2,
				invTanHIY / cosUCHOP_2);
		}

		public Complex<float> Atanh(Complex<float> z)
		{
			// Passes i·z to Complex<float>.Atan and multiplies the result by −i.
			Complex<float> temp = Complex<float>.Atan(new Complex<float>(-z.Im, z.Re));
			return new Complex<float>(temp.Im, -temp.Re);
		}

		#endregion

		// Calculates conjugate(z1) * z2
		internal static float ConjugateMultiply(Complex<float> z1, Complex<float> z2, out float im)
		{
			// Returns the real part and writes the imaginary part to im: conj(1+2i)·(3+4i) gives
			// 11 and im = −2.
			im = z1.Re * z2.Im - z1.Im * z2.Re;
			return z1.Re * z2.Re + z1.Im * z2.Im;
		}

		// Calculates conjugate(z1) * z2
		internal static float ConjugateMultiply(Complex<float> z1, float z2re, float z2im, out float im)
		{
			im = z1.Re * z2im - z1.Im * z2re;
			return z1.Re * z2re + z1.Im * z2im;
		}

		internal static float Multiply(Complex<float> z1, Complex<float> z2, out float i)
		{
			// Returns the real part of z1·z2 and writes the imaginary part to i.
			i = z1.Re * z2.Im + z1.Im * z2.Re;
			return z1.Re* z2.Re - z1.Im * z2.Im;
		}

		#region INumericFloatingPointOperations<Complex<float>> Members

		public Complex<float> NaN
		{
			get { return new Complex<float>(float.NaN, float.NaN); }
		}

		public Complex<float> PositiveInfinity
		{
			get { return new Complex<float>(float.PositiveInfinity, 0f); }
		}

		public Complex<float> NegativeInfinity
		{
			get { return new Complex<float>(float.NegativeInfinity, 0f); }
		}

		public bool IsFinite(Complex<float> a)
		{
			// Requires both parts to be finite.
			return Elementary.IsFinite(a.Re) && Elementary.IsFinite(a.Im);
		}

		public bool IsPositiveInfinity(Complex<float> a)
		{
			// Requires a zero imaginary part, so ComplexInfinity does not qualify.
			return float.IsPositiveInfinity(a.Re) && a.Im == 0f;
		}

		public bool IsNegativeInfinity(Complex<float> a)
		{
			return float.IsNegativeInfinity(a.Re) && a.Im == 0f;
		}

		#endregion
	}
}
