namespace A
{
    using Extreme.Collections;
    using Extreme.Mathematics;

    // Members the complex band solve of the generic managed LAPACK calls: the machine constants, the range
    // adjustment of DLABAD and the complex division of ZLADIV.
    partial class ManagedLapack<T>
    {
        /// <summary>DLAMCH: the machine constant named by <paramref name="code"/> for T.</summary>
        static T Lamch(char code) { return VE<T>.cc(code); }

        /// <summary>DLABAD: takes square roots of the underflow and overflow thresholds when the exponent range is very large.</summary>
        static void Labad(ref T small, ref T large)
        {
            if (Operations<T>.GreaterThan(Operations<T>.Log(large), Operations<T>.FromDouble(2000 * System.Math.Log(10))))
            {
                small = Operations<T>.Sqrt(small);
                large = Operations<T>.Sqrt(large);
            }
        }

        /// <summary>ZLADIV: x / y without needless overflow.</summary>
        static Complex<T> ScDiv(Complex<T> x, Complex<T> y) { return Complex<T>.Divide(x, y); }
    }
}
