/*
 * Supplies arithmetic, comparison and elementary functions for Complex<double> values to generic
 * numeric code through the operation interfaces it implements. Most members build a new value
 * straight from the Re and Im parts. Many explicit interface members are paired with a static twin
 * that has the same body, so the operation can also be called without an instance. The
 * transcendental members build on one another: Pow goes through Exp and Log, Atan2 goes through
 * Atan, and Reciprocal goes through the scaled Divide. Asinh, Acosh and Atanh rotate the argument
 * and call the Asin, Acos and Atan of Complex<double>. The only shared state is three static
 * read-only constants.
 */
using System;
using System.Collections.Generic;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Implements operations on complex numbers with <see cref="System.Double"/> components.
    /// </summary>
    /// <exclude/>
    internal struct ComplexDoubleOperations
        : IComplexIeeeOperations<Complex<double>, Double>
    {
        /// <summary>
        /// Shared read-only constants for the imaginary unit, one and zero, handed out by
        /// ImaginaryOne, One and Zero.
        /// </summary>
        static readonly Complex<double> I = new Complex<double>(0, 1);
        static readonly Complex<double> one = new Complex<double>(1, 0);
        static readonly Complex<double> zero = new Complex<double>(0, 0);

        /// <summary>
        /// Tells -0.0 apart from +0.0, which == cannot do: the bit pattern of -0.0 is the sign bit
        /// alone, and that 64-bit pattern equals Int64.MinValue.
        /// </summary>
        private static bool IsNegativeZero(double x) 
        { 
            return BitConverter.DoubleToInt64Bits(x) == Int64.MinValue;
        }

        #region IRealOperations<double> Members

        /// <summary>
        /// 2^-52, the gap between 1 and the next larger double, returned as a real complex value.
        /// </summary>
        public Complex<double> Epsilon
        {
            get { return 2.220446049250313E-016; }
        }

        /// <summary>
        /// double.Epsilon is the smallest positive subnormal double, returned as a real complex
        /// value.
        /// </summary>
        public Complex<double> MinPositiveValue
        {
            get { return double.Epsilon; }
        }

        #endregion

        #region ITrancendentalOperations<double> Members

        /// <summary>
        /// Principal square root. For a nonreal finite input it takes d = sqrt((|Re| + |z|)/2) and
        /// gives the other part as Im/(2d). For example, 3+4i gives d = 2 and the root 2+i, while
        /// -3+4i puts d = 2 in the imaginary part and gives 1+2i.
        /// </summary>
        public Complex<double> Sqrt(Complex<double> a)
        {
            // A zero imaginary part of either sign lands here. A negative or zero real part gives
            // a purely imaginary root whose sign follows the sign of that zero, so -4 gives 2i and
            // -4 - 0i gives -2i.
            if (a.Im == 0) // If purely real,
            {
                if (a.Re > 0) // If a's real part is positive,
                {
                    // result is purely real, too.
                    return new Complex<double>(Math.Sqrt(a.Re));
                }
                else
                {
                    // Otherwise, it's purely imaginary.
                    double sqrt = Math.Sqrt(-a.Re);

                    if (IsNegativeZero(a.Im))
                    {
                        // "Split" on the negative side is negative.
                        return new Complex<double>(0.0, -sqrt);
                    }
                    else
                    {
                        // Otherwise (includes positive zero)
                        // "split" is positive.
                        return new Complex<double>(0.0, sqrt);
                    }
                }
            }
            else if (Elementary.IsInfinite(a.Im))
            {
                // An infinite imaginary part gives an infinite real part and an imaginary infinity
                // of the same sign, whatever the real part is.
                if (a.Im > 0)
                {
                    return new Complex<double>(double.PositiveInfinity, double.PositiveInfinity);
                }
                else
                {
                    return new Complex<double>(double.PositiveInfinity, double.NegativeInfinity);
                }
            }
            else
            {
                double reAbs = Math.Abs(a.Re);
                double imAbs = Math.Abs(a.Im);

                // Both branches compute sqrt((|Re| + hypot(Re, Im))/2), but each divides by the
                // larger magnitude first so that the squared ratio is at most 1. For 3+4i the
                // ratio is 0.75, and 2*sqrt(0.125*4*(0.75 + 1.25)) = 2.
                var d =
                    reAbs >= imAbs ?
                    2 * Math.Sqrt(reAbs * (0.125 * (1 + Math.Sqrt(1 + (imAbs / reAbs) * (imAbs / reAbs))))) :
                    2 * Math.Sqrt(0.125 * imAbs * (reAbs / imAbs + Math.Sqrt(1 + (reAbs / imAbs) * (reAbs / imAbs))));

                if (d == 0) // This might happen due to underflow.
                {
                    // Use a less accurate, but better-scaled formula.
                    d = Math.Sqrt(0.5 * (reAbs + Elementary.Hypot(reAbs, imAbs)));
                }
                
                // For a nonnegative real part, d is the real part of the root, and Im/(2d) carries
                // the sign of Im.
                if (a.Re >= 0) // "Right" sign
                    return new Complex<double>(d, a.Im / (2 * d));

                // With a negative real part, d becomes the imaginary part and takes the sign of
                // Im, which keeps Im/(2d) positive. For example, -3-4i gives d = -2 and the root
                // 1-2i.
                if (a.Im < 0) 
                    d = -d; // "Left" sign
                
                return new Complex<double>(a.Im / (2 * d), d);
            }
        }

        /// <summary>
        /// e^(x+iy) = e^x (cos y + i sin y), with e^x computed once and shared by both parts.
        /// </summary>
        public Complex<double> Exp(Complex<double> a)
        {
            double expRe = Math.Exp(a.Re);

            return new Complex<double>(expRe * Math.Cos(a.Im), expRe * Math.Sin(a.Im));
        }

        /// <summary>
        /// Principal logarithm: ln of the value's Magnitude, with its Phase as the imaginary part.
        /// </summary>
        public Complex<double> Log(Complex<double> a)
        {
            return new Complex<double>(Math.Log(a.Magnitude), a.Phase);
        }

        public Complex<double> Sin(Complex<double> a)
        {
            // Real inputs skip the hyperbolic factors, which would be cosh 0 = 1 and sinh 0 = 0.
            if (a.IsReal)
            {
                return new Complex<double>(Math.Sin(a.Re));
            }
            else
            {
                // sin(x+iy) = sin x cosh y + i cos x sinh y.
                return new Complex<double>(Math.Sin(a.Re) * Math.Cosh(a.Im),
                    Math.Cos(a.Re) * Math.Sinh(a.Im));
            }
        }

        public Complex<double> Cos(Complex<double> a)
        {
            if (a.IsReal)
            {
                return new Complex<double>(Math.Cos(a.Re));
            }
            else
            {
                // cos(x+iy) = cos x cosh y - i sin x sinh y.
                return new Complex<double>(Math.Cos(a.Re) * Math.Cosh(a.Im),
                    - Math.Sin(a.Re) * Math.Sinh(a.Im));
            }
        }

        public Complex<double> Atan2(Complex<double> y, Complex<double> x)
        {
            // Reduces to this struct's Atan of the complex quotient y/x.
            return Atan(y / x);
        }

        public Complex<double> Sinh(Complex<double> a)
        {
            if (a.IsReal)
            {
                return new Complex<double>(Math.Sinh(a.Re));
            }
            else
            {
                // sinh(x+iy) = sinh x cos y + i cosh x sin y.
                return new Complex<double>(Math.Sinh(a.Re) * Math.Cos(a.Im),
                    Math.Cosh(a.Re) * Math.Sin(a.Im));
            }
        }

        public Complex<double> Cosh(Complex<double> a)
        {
            if (a.IsReal)
            {
                return new Complex<double>(Math.Cosh(a.Re));
            }
            else
            {
                // cosh(x+iy) = cosh x cos y + i sinh x sin y.
                return new Complex<double>(Math.Cosh(a.Re) * Math.Cos(a.Im),
                    Math.Sinh(a.Re) * Math.Sin(a.Im));
            }
        }

        public Complex<double> Pow(Complex<double> a, Complex<double> b)
        {
            // a^b = exp(b log a), using the principal logarithm from Log, so the branch of the
            // result is the one Log picks.
            return Exp(Log(a) * b);
        }

        public Complex<double> Pi
        {
            get { return new Complex<double>(Math.PI, 0); }
        }
        
        #endregion      
  
        #region IRingOperations<double> Members

        public Complex<double> FromDouble(double x)
        {
            // Relies on the implicit conversion from double to Complex<double>.
            return x;
        }

        #endregion       

        #region IFractionalOperations<double> Members

        /// <summary>
        /// Floor and Ceiling act on each part separately, so Floor(1.5 - 0.5i) is 1 - 1i.
        /// </summary>
        public Complex<double> Floor(Complex<double> a)
        {
            return new Complex<double>(Math.Floor(a.Re), Math.Floor(a.Im));
        }

        public Complex<double> Ceiling(Complex<double> a)
        {
            return new Complex<double>(Math.Ceiling(a.Re), Math.Ceiling(a.Im));
        }

        public Complex<double> Round(Complex<double> a, int digits, RoundingMode roundingMode)
        {
            // Each part is rounded on its own to the given number of decimal digits with
            // Math.Round.
            return new Complex<double>(Math.Round(a.Re, digits), Math.Round(a.Im, digits));
        }

        #endregion

        #region IDivisionOperations<double,double> Members

        Complex<double> IDivisionOperations<Complex<double>, Complex<double>>.Divide(Complex<double> a, Complex<double> b)
        {
            // Forwards to the static Divide so both share one body.
            return Divide(a, b);
        }

        /// <summary>
        /// Division that never forms |b|^2. Let big be the larger-magnitude part of b, small the
        /// other part, and r = small/big. Then re = (p + q r)/(big + small r) and im = (q - p
        /// r)/(big + small r), where p is the part of a that matches big and q is the other part of
        /// a. im is negated when big is b.Im. Worked example, (1+2i)/(3+4i): r = 0.75, scale =
        /// 1/6.25 = 0.16, re = 0.16(2 + 0.75) = 0.44, and im = -(0.16(1 - 1.5)) = 0.08.
        /// </summary>
        public static Complex<double> Divide(Complex<double> a, Complex<double> b)
        {
            // A real divisor goes to the complex-by-double division operator.
            if (b.Im == 0)
            {
                return a / b.Re;
            }
               
            // swap is true when |b.Im| >= |b.Re|. The names are then filled so that bim always
            // holds b's larger-magnitude part, aim the part of a that matches it, and air the
            // other part of a.
            bool swap = Math.Abs(b.Im) >= Math.Abs(b.Re);
            double aim;
            double air;
            double bim;
            double bir;

            if (swap)
            {
                aim = a.Im;
                air = a.Re;
                bim = b.Im;
                bir = b.Re;
            }
            else
            {
                aim = a.Re;
                air = a.Im;
                bim = b.Re;
                bir = b.Im;
            }

            double inverseBim = 1/bim;
            // scale = 1/(big + small*small/big) = big/|b|^2, computed without squaring big.
            double scale = 1/(bim + bir*(bir*inverseBim));

            // After this swap |inverseBim| >= |bir|, and their product is unchanged. The three-way
            // orderings below can then always multiply the largest of the three factors by the
            // smallest first, which keeps the intermediate value near the size of the final
            // product. In (1+2i)/(3+4i), bir becomes 0.25 and inverseBim becomes 3.
            if (Math.Abs(bir) > Math.Abs(inverseBim))
            {
                double temp = bir;
                bir = inverseBim;
                inverseBim = temp;
            }

            double re;

            // Computes air*small/big by pairing the largest factor with the smallest first. For
            // (1+2i)/(3+4i), air = 1 lies between 0.25 and 3, so re = 1*(3*0.25) = 0.75.
            if (Math.Abs(air) >= Math.Abs(inverseBim))
            {
                re = inverseBim*(air*bir);
            }
            else if (Math.Abs(air) >= Math.Abs(bir))
            {
                re = air*(inverseBim*bir);
            }
            else
            {
                re = bir*(inverseBim*air);
            }
 
            // re = scale*(p + q r), the finished real part.
            re = scale*(aim + re);

            double im;

            // Same ordering for aim*small/big, which feeds the imaginary part.
            if (Math.Abs(aim) >= Math.Abs(inverseBim))
            {
                im = inverseBim*(aim*bir);
            }
            else if (Math.Abs(aim) >= Math.Abs(bir))
            {
                im = aim*(inverseBim*bir);
            }
            else
            {
                im = bir*(inverseBim*aim);
            }

            im = scale*(air - im);

            // When big was b.Im, q - p r is the negated imaginary part, so the sign is flipped
            // back here.
            if (swap)
                im = -im;

            return new Complex<double>(re, im);               
        }

        public Complex<double> Reciprocal(Complex<double> a)
        {
            // Computes 1/a with the scaled complex-by-complex Divide, with 1 converted implicitly
            // to a real complex value.
            return Divide(1, a);
        }
               
        #endregion

        #region IRingOperations<double> Members

        public Complex<double> FromInt32(int n)
        {
            return new Complex<double>(n, 0);
        }

        public int ToInt32(Complex<double> value)
        {
            // Truncates the real part toward zero and drops the imaginary part, so 2.9 + 5i gives
            // 2.
            return (int)value.Re;
        }
        
        Complex<double> IRingOperations<Complex<double>>.One
        {
            get { return one; }
        }

        /// <summary>
        /// Multiplies by 2^exponent using only exact power-of-two factors. Whole steps of 2^32
        /// bring the exponent into 0..31, and one factor of 2^exponent finishes the job. For
        /// example, exponent 35 multiplies by 2^32 and then by 8, and exponent -3 divides by 2^32
        /// and then multiplies by 2^29.
        /// </summary>
        static double ScaleByPowerOfTwo(double value, int exponent)
        {
            while (exponent >= 32)
            {
                value *= uint.MaxValue + 1L;
                exponent -= 32;
            }
            while (exponent < 0)
            {
                value /= uint.MaxValue + 1L;
                exponent += 32;
            }
            // For exponent 31, 1 << 31 is int.MinValue as an int, and the uint cast turns it back
            // into 2^31.
            value *= (uint)(1 << exponent);
            return value;
        }

        public Complex<double> ScaleByPowerOfTwo(Complex<double> value, int exponent)
        {
            // Scales both parts by the same power of two.
            return new Complex<double>(ScaleByPowerOfTwo(value.Re, exponent),
                ScaleByPowerOfTwo(value.Im, exponent));
        }  
     
        #endregion

        #region IVectorSpaceOperations<double,double> Members

        Complex<double> IVectorSpaceOperations<Complex<double>, Complex<double>>.Multiply(Complex<double> a, Complex<double> b)
        {
            // (a+bi)(c+di) = (ac - bd) + (ad + bc)i, written out in both the interface member and
            // its static twin.
            return new Complex<double>(
                a.Re * b.Re - a.Im * b.Im,
                a.Re * b.Im + a.Im * b.Re);
        }

        public static Complex<double> Multiply(Complex<double> a, Complex<double> b)
        {
            return new Complex<double>(
                a.Re * b.Re - a.Im * b.Im,
                a.Re * b.Im + a.Im * b.Re);
        }

        #endregion

        #region INumericOperations<double> Members

        /// <summary>
        /// Complex values have no MinValue or MaxValue here, and reading either throws
        /// NotSupportedException.
        /// </summary>
        public Complex<double> MinValue
        {
            get { throw new NotSupportedException(); }
        }

        public Complex<double> MaxValue
        {
            get { throw new NotSupportedException(); }
        }

        public Complex<double> Abs(Complex<double> a)
        {
            // Returns the modulus from the scaled Magnitude below, with a zero imaginary part.
            return new Complex<double>(Magnitude(a), 0);
        }
    
        #endregion

        #region IGroupOperations<double> Members

        Complex<double> IGroupOperations<Complex<double>>.Add(Complex<double> a, Complex<double> b)
        {
            return new Complex<double>(a.Re + b.Re, a.Im + b.Im);
        }

        public static Complex<double> Add(Complex<double> a, Complex<double> b)
        {
            return new Complex<double>(a.Re + b.Re, a.Im + b.Im);
        }

        Complex<double> IGroupOperations<Complex<double>>.Subtract(Complex<double> a, Complex<double> b)
        {
            return new Complex<double>(a.Re - b.Re, a.Im - b.Im);
        }

        public static Complex<double> Subtract(Complex<double> a, Complex<double> b)
        {
            return new Complex<double>(a.Re - b.Re, a.Im - b.Im);
        }

        public Complex<double> Negate(Complex<double> a)
        {
            return new Complex<double>(-a.Re, -a.Im);
        }

        Complex<double> IGroupOperations<Complex<double>>.Zero
        {
            get { return zero; }
        }
        #endregion

        #region IComparer<double> Members

        public int Compare(Complex<double> x, Complex<double> y)
        {
            // Orders lexicographically: by the real field first and, only on a tie, by the
            // imaginary field. Both comparisons follow double.CompareTo rules, which put NaN
            // before every number.
            int result = x.real.CompareTo(y.real);

            if (result != 0)
                return result;

            return x.imaginary.CompareTo(y.imaginary);
        }

        #endregion

        #region IEqualityOperations<double> Members

        public bool Equals(Complex<double> x, Complex<double> y)
        {
            // Uses double.Equals rather than ==, so NaN parts compare equal to NaN, while +0.0 and
            // -0.0 still count as equal.
            if (!x.Re.Equals(y.Re)) return false;
            
            return x.Im.Equals(y.Im);
        }

        public int GetHashCode(Complex<double> obj)
        {
            // The shift makes the two parts contribute differently, so swapping Re and Im need not
            // give the same hash.
            return obj.Re.GetHashCode() ^ (obj.Im.GetHashCode() << 3);
        }
    
        #endregion

        #region IComlexFieldOperations<double,double> Members

        Complex<double> IComplexFieldOperations<Complex<double>, double>.Divide(Complex<double> left, double right)
        {
            return new Complex<double>(left.Re / right, left.Im / right);
        }

        public static Complex<double> Divide(Complex<double> left, double right)
        {
            // Divides each part by the real divisor, so a zero divisor gives IEEE infinities or
            // NaN part by part.
            return new Complex<double>(left.Re / right, left.Im / right);
        }
        
        Complex<double> IComplexFieldOperations<Complex<double>, double>.Divide(double left, Complex<double> right)
        {
            return Divide(left, right);
        }

        /// <summary>
        /// left/right = left*conj(right)/|right|^2. For example, 2/(1+i) has |right|^2 = 2 and d =
        /// 1, giving 1 - i.
        /// </summary>
        public static Complex<double> Divide(double left, Complex<double> right)
        {
            double rms = right.MagnitudeSquared;

            // A zero divisor gives NaN for 0/0 and the Infinity value otherwise, rather than
            // per-part IEEE results.
            if (rms == 0.0)
            {
                if (left == 0)
                    return Complex<double>.NaN;
                else
                    return Complex<double>.Infinity;
            }
            else
            {
                double d = left/rms;
                return new Complex<double>(d*right.Re, -d*right.Im);
            }
        }

        #endregion

        #region IComplexRingOperations<double,double> Members

        Complex<double> IComplexOperations<Complex<double>>.ConjugateMultiply(Complex<double> left, Complex<double> right)
        {
            return new Complex<double>(
                left.Re * right.Re + left.Im * right.Im,
                left.Re * right.Im - left.Im * right.Re);
        }

        public static Complex<double> ConjugateMultiply(Complex<double> left, Complex<double> right)
        {
            // Computes conj(left)*right: the real part is left.Re*right.Re + left.Im*right.Im, and
            // the imaginary part is left.Re*right.Im - left.Im*right.Re.
            return new Complex<double>(
                left.Re * right.Re + left.Im * right.Im,
                left.Re * right.Im - left.Im * right.Re);
        }

        Complex<double> IComplexRingOperations<Complex<double>, double>.Multiply(Complex<double> left, double right)
        {
            return new Complex<double>(left.Re * right, left.Im * right);
        }

        public static Complex<double> Multiply(Complex<double> left, double right)
        {
            return new Complex<double>(left.Re * right, left.Im * right);
        }

        public Complex<double> Conjugate(Complex<double> operand)
        {
            return new Complex<double>(operand.Re, -operand.Im);
        }

        public Complex<double> FromPolar(double modulus, double phase)
        {
           return new Complex<double>(
               modulus*Math.Cos(phase),
               modulus*Math.Sin(phase));
        }

        /// <summary>
        /// Computes the modulus without squaring the parts directly: the larger of |Re| and |Im| is
        /// factored out, so the squared ratio is at most 1. For 3+4i, w = 0.75 and 4*sqrt(1.5625) =
        /// 5.
        /// </summary>
        public double Magnitude(Complex<double> operand)
        {
            double x = Math.Abs(operand.Re);
            double y = Math.Abs(operand.Im);

            double w;

            if (x > y)
            {
                w = y/x;
                return x*Math.Sqrt(1 + w*w);
            }
            // Reached only when x <= y, so y = 0 means both parts are zero, and the early return
            // avoids 0/0.
            if (y == 0)
                return 0;

            w = x/y;
            return y * Math.Sqrt(1 + w * w);
        }

        public double Phase(Complex<double> operand)
        {
            // Math.Atan2 returns the angle in radians between -pi and pi.
            return Math.Atan2(operand.Im, operand.Re);
        }

        Complex<double> IComplexOperations<Complex<double>>.OneNorm(Complex<double> operand)
        {
            // The interface member returns the one-norm |Re| + |Im| as a real complex value, while
            // the public overload below returns the plain double.
            return new Complex<double>(
                Math.Abs(operand.Re) + Math.Abs(operand.Im));
        }

        public double OneNorm(Complex<double> operand)
        {
            return Math.Abs(operand.Re) + Math.Abs(operand.Im);
        }

        #endregion

        #region IComplexOperations<double,double> Members

        public Complex<double> ImaginaryOne
        {
            get { return I; }
        }

        #endregion

        #region IComplexOperations<double> Members

        Complex<double> IComplexOperations<Complex<double>, double>.Add(Complex<double> left, double right)
        {
            return new Complex<double>(left.Re + right, left.Im);
        }

        public static Complex<double> Add(Complex<double> left, double right)
        {
            return new Complex<double>(left.Re + right, left.Im);
        }

        Complex<double> IComplexOperations<Complex<double>, double>.Subtract(Complex<double> left, double right)
        {
            return new Complex<double>(left.Re - right, left.Im);
        }

        public static Complex<double> Subtract(Complex<double> left, double right)
        {
            return new Complex<double>(left.Re - right, left.Im);
        }

        Complex<double> IComplexOperations<Complex<double>, double>.Subtract(double left, Complex<double> right)
        {
            return new Complex<double>(left - right.Re, -right.Im);
        }

        public static Complex<double> Subtract(double left, Complex<double> right)
        {
            return new Complex<double>(left - right.Re, -right.Im);
        }

        #endregion

        #region IComplexElementaryFunctions<double,double> Members

        /// <summary>
        /// Square root of a real number: a negative input gives a purely imaginary root, so -9
        /// gives 3i.
        /// </summary>
        public Complex<double> Sqrt(double a)
        {
            if (a < 0)
                return new Complex<double>(0, Math.Sqrt(-a));

            return new Complex<double>(Math.Sqrt(a), 0);
        }

        /// <summary>
        /// Works on |Re| and |Im| and restores the signs at the end. Here a and b are the distances
        /// from |Re| + i|Im| to -1 and to 1, and apb is their mean.
        /// </summary>
        public Complex<double> Acos(Complex<double> z)
        {
            // A zero imaginary part goes to the real-argument overload, which also handles |Re| >
            // 1.
            if (z.Im == 0)
                return Acos(z.Re);

            double xp1 = Math.Abs(z.Re) + 1;
            double xm1 = Math.Abs(z.Re) - 1;
            double imabs = Math.Abs(z.Im);

            var a = Elementary.Hypot(xp1, imabs);
            var b = Elementary.Hypot(xm1, imabs);
            var apb = 0.5*(a + b);

            // The real part is acos(|Re|/apb). The constant decides whether acos is applied
            // directly or an arctangent form of the same angle is used instead.
            var result_re =
                Math.Abs(z.Re)/apb <= 0.6417 ?
                    Math.Acos(Math.Abs(z.Re)/apb) :
                    Math.Abs(z.Re) <= 1 ?
                        Math.Atan(
                            Math.Sqrt(
                                0.5*(apb + Math.Abs(z.Re))*
                                (imabs*imabs/(a + Math.Abs(z.Re) + 1) + (b + (1 - Math.Abs(z.Re)))))/Math.Abs(z.Re)) :
                        Math.Atan(
                            imabs*
                            Math.Sqrt(0.5*(apb + Math.Abs(z.Re)) * (1/(a + Math.Abs(z.Re) + 1) + 1/(b + (Math.Abs(z.Re) - 1))))/
                            Math.Abs(z.Re));

            // The imaginary part is ln(apb + sqrt(apb^2 - 1)). Up to 1.5 it is computed as
            // Log1PlusX(Am1 + sqrt(Am1*(apb + 1))), where Am1 is apb - 1 rewritten from a, b, |Re|
            // and |Im| in one of two forms chosen by whether |Re| < 1.
            var result_im =
                (apb > 1.5) ?
                    Math.Log(apb + Math.Sqrt(apb*apb - 1)) :
                    Elementary.Log1PlusX(
                        Math.Abs(z.Re) < 1 ?
                            0.5*(imabs*imabs/(a + (Math.Abs(z.Re) + 1)) + imabs*imabs/(b + (1 - Math.Abs(z.Re)))) +
                            Math.Sqrt(0.5*(imabs*imabs/(a + (Math.Abs(z.Re) + 1)) + imabs*imabs/(b + (1 - Math.Abs(z.Re))))*
                                      (apb + 1)) :
                            0.5*(imabs*imabs/(a + (Math.Abs(z.Re) + 1)) + (b + (Math.Abs(z.Re) - 1))) +
                            Math.Sqrt(0.5*(imabs*imabs/(a + (Math.Abs(z.Re) + 1)) + (b + (Math.Abs(z.Re) - 1)))*(apb + 1)));

            // acos(-z) = pi - acos(z) gives the real part, and the imaginary part takes the sign
            // opposite to Im.
            return new Complex<double>(
                z.Re >= 0 ? result_re : Math.PI - result_re,
                z.Im >= 0 ? -result_im : result_im);
        }

        /// <summary>
        /// Real-argument acos: inside [-1, 1] the result is real. For a &gt; 1 it is i*acosh(a), so
        /// 2 gives about 1.317i, and for a &lt; -1 it is pi - i*acosh(-a).
        /// </summary>
        public Complex<double> Acos(double a)
        {
            if (Math.Abs(a) <= 1)
                return new Complex<double>(Math.Acos(a));

            if (a < 0)
                return new Complex<double>(Math.PI, -Elementary.Acosh(-a));

            return new Complex<double>(0, Elementary.Acosh(a));
        }

        /// <summary>
        /// Uses the same a, b and apb as Acos, with asin in place of acos, plus a shortcut for
        /// large arguments.
        /// </summary>
        public Complex<double> Asin(Complex<double> z)
        {
            if (z.Im == 0)
            {
                if (Math.Abs(z.Re) <= 1)
                    return new Complex<double>(Math.Asin(z.Re));

                return Asin(z.Re);
            }

            double xp1 = Math.Abs(z.Re) + 1;
            double xm1 = Math.Abs(z.Re) - 1;
            double imabs = Math.Abs(z.Im);

            double a = Elementary.Hypot(xp1, imabs);

            // For a > 20000 the value comes from Log(z) + ln 2, with a -1/(4z^2) correction kept
            // only while a < 1E+9. The result is then pi/2 plus or minus i times that value,
            // according to the sign of Im.
            if (a > 20000)
            {
                Complex<double> result = Log(z) + Math.Log(2);
                if (a < 1E+9)
                    result -= 0.25/(z*z);

                if (z.Im >= 0)
                    return Math.PI/2 + I*result;

                return Math.PI/2 - I*result;
            }

            double b = Elementary.Hypot(xm1, imabs);
            double apb = 0.5*(a + b);
            var result_re =
                (Math.Abs(z.Re)/apb <= 0.6417) ?
                    Math.Asin(Math.Abs(z.Re)/apb) :
                    Math.Abs(z.Re) <= 1 ?
                        Math.Atan(Math.Abs(z.Re)/Math.Sqrt(0.5*(apb + Math.Abs(z.Re))*(imabs*imabs/(a + Math.Abs(z.Re) + 1) + (b + (1 - Math.Abs(z.Re)))))) :
                        Math.Atan(Math.Abs(z.Re)/(imabs*Math.Sqrt(0.5*(apb + Math.Abs(z.Re))*(1/(a + Math.Abs(z.Re) + 1) + 1/(b + (Math.Abs(z.Re) - 1))))));

            // The same quantity as in Acos, ln(apb + sqrt(apb^2 - 1)). Above 1.5 it is written as
            // ln(apb(1 + sqrt(1 - 1/apb^2))), and below that through Log1PlusX.
            var result_im =
                (apb > 1.5) ?
                    Math.Log(apb*(1 + Math.Sqrt(1 - 1/(apb*apb)))) :
                    Elementary.Log1PlusX(Math.Abs(z.Re) < 1 ?
                        0.5*(imabs*imabs/(a + (Math.Abs(z.Re) + 1)) + imabs*imabs/(b + (1 - Math.Abs(z.Re)))) +
                        Math.Sqrt(0.5*(imabs*imabs/(a + (Math.Abs(z.Re) + 1)) + imabs*imabs/(b + (1 - Math.Abs(z.Re)))) * (apb + 1)) :
                        0.5*(imabs*imabs/(a + (Math.Abs(z.Re) + 1)) + (b + (Math.Abs(z.Re) - 1))) +
                        Math.Sqrt(0.5*(imabs*imabs/(a + (Math.Abs(z.Re) + 1)) + (b + (Math.Abs(z.Re) - 1))) * (apb + 1)));

            // asin is odd in each part, so the signs of Re and Im are copied onto the result.
            return new Complex<double>(
                z.Re >= 0 ? result_re : -result_re,
                z.Im >= 0 ? result_im : -result_im);
        }

        /// <summary>
        /// For a &gt; 1 the result is pi/2 - i*acosh(a), and for a &lt; -1 it is -pi/2 +
        /// i*acosh(-a), so -2 gives -pi/2 + about 1.317i.
        /// </summary>
        public Complex<double> Asin(double a)
        {
            if (Math.Abs(a) <= 1)
                return new Complex<double>(Math.Asin(a));

            if (a > 0)
                return new Complex<double>(Math.PI/2, -Elementary.Acosh(a));

            return new Complex<double>(-Math.PI/2, Elementary.Acosh(-a));
        }

        /// <summary>
        /// The imaginary part is (1/4) ln((x^2 + (y+1)^2)/(x^2 + (y-1)^2)), reached through v =
        /// 2y/(1 + |z|^2), because (1+v)/(1-v) is that same ratio. The real part is half the angle
        /// of 1 - |z|^2 + 2xi.
        /// </summary>
        public Complex<double> Atan(Complex<double> z)
        {
            if (z.IsZero)
                return Math.Atan(z.Re);

            // re2im2 holds the modulus |z|, and it is squared wherever |z|^2 is needed.
            double re2im2 = Magnitude(z);
            double v = 2 * z.Im / (1 + re2im2 * re2im2);
            double result_im;

            // For small |v|, the difference of two Log1PlusX terms gives (1/4) ln((1+v)/(1-v))
            // directly. For larger |v|, a and b are the distances from z to -i and to i, and half
            // the log of their ratio gives the same value.
            if (Math.Abs(v) < 0.1)
            {
                result_im = 0.25 * (Elementary.Log1PlusX(v) - Elementary.Log1PlusX(-v));
            }
            else
            {
                double a = Elementary.Hypot(z.Re, z.Im + 1);
                double b = Elementary.Hypot(z.Re, z.Im - 1);

                result_im = 0.5 * Math.Log(a / b);
            }

            // On the imaginary axis the real part is set directly: pi/2 with the sign of Im when
            // |Im| > 1, and 0 otherwise.
            if (z.Re == 0)
            {
                if (Math.Abs(z.Im) > 1)
                {
                    if (z.Im < 0)
                    {
                        return new Complex<double>(-Math.PI / 2, result_im);
                    }
                    else
                    {
                        return new Complex<double>(Math.PI / 2, result_im);
                    }
                }
                else
                {
                    return new Complex<double>(0, result_im);
                }
            }
            else
            {
                // Here (1 + |z|)(1 - |z|) equals 1 - |z|^2.
                return new Complex<double>(0.5 * Math.Atan2(2 * z.Re, (1 + re2im2) * (1 - re2im2)), result_im);
            }
        }

        public Complex<double> Asinh(Complex<double> z)
        {
            // asinh z = -i asin(iz). Here iz is (-Im, Re), and multiplying asin's result p + qi by
            // -i gives q - pi.
            Complex<double> iz = Complex<double>.Asin(new Complex<double>(-z.Im, z.Re));

            return new Complex<double>(iz.Im, -iz.Re);
        }

        public Complex<double> Acosh(Complex<double> z)
        {
            // acosh z is plus or minus i acos z. The sign is chosen so that the real part, the
            // magnitude of acos's imaginary part, is never negative.
            Complex<double> result = Complex<double>.Acos(z);

            if (result.Im > 0)
                return new Complex<double>(result.Im, -result.Re);

            return new Complex<double>(-result.Im, result.Re);
        }

        public Complex<double> Log(Complex<double> z, Complex<double> newBase)
        {
            // Logarithms of z to newBase differ by multiples of 2*pi*i/log(newBase), so z1 is
            // shifted by the nearest real multiple f1 of z2. That f1 is the rounded projection of
            // z1 onto z2.
            Complex<double> log_newBase = Log(newBase);

            Complex<double> z1 = Log(z) / log_newBase;
            Complex<double> z2 = new Complex<double>(0.0, 2 * Math.PI) / log_newBase;

            // Divide z1 by z2, with a (complex) integer result (f1):
            double f1 = Math.Round((z1.Re * z2.Re + z1.Im * z2.Im) / z2.MagnitudeSquared);

            return z1 - f1 * z2;    // Return z1 mod z2
        }   
     
        public Complex<double> ComplexNaN
        {
            get { return new Complex<double>(double.NaN, double.NaN); }
        }

        /// <summary>
        /// Both parts are positive infinity, unlike PositiveInfinity, whose imaginary part is 0.
        /// </summary>
        public Complex<double> ComplexInfinity
        {
            get { return new Complex<double>(double.PositiveInfinity, double.PositiveInfinity); }
        }
        
        public bool IsNaN(Complex<double> value)
        {
            return Elementary.IsNaN(value.Re) || Elementary.IsNaN(value.Im);
        }

        public bool IsComplexInfinity(Complex<double> value)
        {
            // True when either part is infinite.
            return Elementary.IsInfinite(value.Re) || Elementary.IsInfinite(value.Im);
        }

        /// <summary>
        /// Uses two forms of tan(x+iy). For |y| &lt; 1 it is (sin 2x + i sinh 2y)/(2(cos^2 x +
        /// sinh^2 y)). For larger |y| it is the same value with numerator and denominator divided
        /// by sinh^2 y, so sinh of a large y is never formed.
        /// </summary>
        public Complex<double> Tan(Complex<double> z)
        {
            if (z.IsReal)
                return Math.Tan(z.Re);

            double c = Math.Cos(z.Re);

            if (Math.Abs(z.Im) < 1)
            {
                double s = Math.Sinh(z.Im);
                double d = c * c + s * s;

                return new Complex<double>(
                    Math.Sin(2 * z.Re) / (2 * d), Math.Sinh(2 * z.Im) / (2 * d));
            }

            double sRe = Math.Sin(z.Re);
            double e = Math.Exp(-Math.Abs(z.Im));
            // v = 2e^-|y|/(1 - e^-2|y|) = 1/sinh |y|, so dSquared is 1/sinh^2 y, which tends to zero as
            // |Im| grows, and the imaginary part tends to coth y.
            double v = 2 * e / (1 - e * e);
            double dSquared = v * v;
            double d1 = c * c * dSquared + 1;
            // Dividing coth y by 1 + cos^2 x/sinh^2 y gives the same imaginary part as sinh
            // 2y/(2d).
            double sim = 1 / Math.Tanh(z.Im);

            return new Complex<double>(
                sRe * c * dSquared/d1,
                sim / d1);
        }

        public Complex<double> Atanh(Complex<double> z)
        {
            // atanh z = -i atan(iz), built the same way as Asinh.
            Complex<double> iz = Complex<double>.Atan(new Complex<double>(-z.Im, z.Re));

            return new Complex<double>(iz.Im, -iz.Re);
        }
        #endregion   
     
        #region Private Methods

        /// <summary>
        /// The real part is returned and the imaginary part comes back through the out parameter.
        /// Both ConjugateMultiply overloads compute conj(z1)*z2, the second taking z2 as two
        /// doubles.
        /// </summary>
        internal static double ConjugateMultiply(Complex<double> z1, Complex<double> z2, out double im)
        {
            im = z1.Re*z2.Im - z1.Im*z2.Re;
            return z1.Re*z2.Re + z1.Im*z2.Im;
        }

        internal static double ConjugateMultiply(Complex<double> z1, double z2re, double z2im, out double im)
        {
            im = z1.Re * z2im - z1.Im * z2re;
            return z1.Re * z2re + z1.Im * z2im;
        }

        /// <summary>
        /// The plain product z1*z2 in the same split form, with the imaginary part written to i.
        /// </summary>
        internal static double Multiply(
            Complex<double> z1, Complex<double> z2, out double i)
        {
            i = z1.Re*z2.Im + z1.Im*z2.Re;
            return z1.Re*z2.Re - z1.Im*z2.Im;
        }
  
        #endregion

        #region IIeeeOperations<double> Members

        public Complex<double> NaN
        {
            get { return new Complex<double>(double.NaN, double.NaN); }
        }

        public Complex<double> PositiveInfinity
        {
            // Infinity on the real axis with imaginary part 0. IsPositiveInfinity and
            // IsNegativeInfinity accept only this shape.
            get { return new Complex<double>(double.PositiveInfinity, 0.0); }
        }

        public Complex<double> NegativeInfinity
        {
            get { return new Complex<double>(double.NegativeInfinity, 0.0); }
        }

        public bool IsFinite(Complex<double> a)
        {
            // Finite only when both parts are finite.
            return Elementary.IsFinite(a.Re) && Elementary.IsFinite(a.Im);           
        }

        public bool IsPositiveInfinity(Complex<double> a)
        {
            return double.IsPositiveInfinity(a.Re) && (a.Im == 0.0);
        }

        public bool IsNegativeInfinity(Complex<double> a)
        {
            return double.IsNegativeInfinity(a.Re) && (a.Im == 0.0);
        }

        #endregion

    }
}
