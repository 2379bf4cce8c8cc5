/*
 * Holds a complex number as two floats, real then imaginary, and converts it to and from
 * Complex<float>: implicitly into Complex<float>, and through FromComplex or Z the other way.
 */
using ComplexSingle = Extreme.Mathematics.Complex<float>;

namespace Extreme
{
	internal struct NativeComplexOfSingle
	{
		public readonly float Real;
		public readonly float Imaginary;

	    public NativeComplexOfSingle(float real, float imaginary)
		{
			Real = real;
			Imaginary = imaginary;
		}

		public static implicit operator ComplexSingle(NativeComplexOfSingle value)
		{
            return new ComplexSingle(value.Real, value.Imaginary);
		}

        public static NativeComplexOfSingle FromComplex(ComplexSingle value)
		{
            return new NativeComplexOfSingle(value.Re, value.Im);
		}

        // The conversions by the names the native wrappers use.
        public static NativeComplexOfSingle Z(ComplexSingle value) { return FromComplex(value); }
        /// <summary>
        /// O relies on the implicit conversion above.
        /// </summary>
        public static ComplexSingle O(NativeComplexOfSingle value) { return value; }
	}
}
