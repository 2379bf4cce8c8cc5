using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
    // The machine constants (SLAMCH), the range adjustment (SLABAD) and the complex division (CLADIV) the
    // single-precision complex routines call.
    internal partial class ComplexLapack
    {
        /// <summary>SLAMCH: the single-precision machine constant named by the first letter of <paramref name="name"/>.</summary>
        static float MachineParameter(string name) { return MachineParameter(string.IsNullOrEmpty(name) ? ' ' : name[0]); }

        static float MachineParameter(char code)
        {
            switch (char.ToUpperInvariant(code))
            {
                case 'B': return 2;
                case 'E': return 1.19209289e-07f;
                case 'L': return 128;
                case 'M': return -125;
                case 'N': return 24;
                case 'O': return float.MaxValue;
                case 'P': return 2.38418579e-07f;
                case 'R': return 1;
                case 'S': return 2.9387358770557188e-39f;
                case 'U': return 1.175494351e-38f;
                default: return float.NaN;
            }
        }

        /// <summary>SLABAD: square roots of the thresholds when the exponent range is very large (never for IEEE single precision).</summary>
        static void AdjustRange(ref float small, ref float large)
        {
            if (System.Math.Log10(large) > 2000)
            {
                small = (float)System.Math.Sqrt(small);
                large = (float)System.Math.Sqrt(large);
            }
        }

        /// <summary>CLADIV: x / y without needless overflow.</summary>
        static Complex<float> SafeDivide(Complex<float> x, Complex<float> y) { return Complex<float>.Divide(x, y); }
    }

    internal static partial class ArrayHelper
    {
        /// <summary>Sets the first n elements of x to value.</summary>
        internal static void Fill<T>(int n, T value, ArraySlice<T> x) { Mathematics.LinearAlgebra.Implementation.VectorDataOperations<T>.SetValue(n, value, x); }
        /// <summary>Exchanges the first n elements of x and y.</summary>
        internal static void Swap<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { Mathematics.LinearAlgebra.Implementation.VectorDataOperations<T>.Swap(n, x, y); }
    }
}
