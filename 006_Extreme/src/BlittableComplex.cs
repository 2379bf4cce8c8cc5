/*
 * Holds a double-precision complex number as two sequential doubles for passing to native code,
 * converting implicitly to and from Complex<double>.
 */
using System.Runtime.InteropServices;
using Extreme.Mathematics;

namespace Extreme
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	struct BlittableComplex
	{
		public BlittableComplex (double real, double imaginary)
		{
			this.Re = real;
			this.Im = imaginary;
		}

    public readonly double Re, Im;

	  public static implicit operator Complex<double>(BlittableComplex value)
		{
			return new Complex<double> (value.Re, value.Im);
		}

		public static implicit operator BlittableComplex(Complex<double> value)
		{
			return new BlittableComplex (value.Re, value.Im);
		}
	}

}
