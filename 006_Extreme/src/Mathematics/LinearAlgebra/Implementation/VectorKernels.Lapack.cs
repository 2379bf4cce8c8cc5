using System;
using Extreme.Collections;

// Level-1 kernels that the LAPACK ports and the managed BLAS call on the kernel classes and that those lack.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class LinearAlgebraOperations
    {
        /// <summary>The position of the first element of largest magnitude (|re| + |im| for complex elements), as IxAMAX.</summary>
        public static int AbsoluteMaxIndex<T>(int n, ArraySlice<T> x)
        {
            if (n < 1) return -1;
            // Element types without a double magnitude (Quad, BigFloat, ...) are compared in their own arithmetic.
            if (!(x[0] is double || x[0] is float || x[0] is Complex<double> || x[0] is Complex<float>))
                return CoreImplementations<T>.FullLinearAlgebra.AbsoluteMaxIndex(n, x);
            int index = 0;
            double max = Magnitude1(x[0]);
            for (int i = 1; i < n; i++)
            {
                double m = Magnitude1(x[i]);
                if (m > max) { max = m; index = i; }
            }
            return index;
        }

        static double Magnitude1<T>(T value)
        {
            object v = value;
            if (v is double d) return Math.Abs(d);
            if (v is Complex<double> z) return Math.Abs(z.Re) + Math.Abs(z.Im);
            if (v is float f) return Math.Abs(f);
            var zf = (Complex<float>)v;
            return Math.Abs(zf.Re) + Math.Abs(zf.Im);
        }

        public static void Swap<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { VectorDataOperations<T>.Swap(n, x, y); }
    }

    internal static partial class VectorOperations
    {
        public static double Dot(int n, ArraySlice<double> x, ArraySlice<double> y) { return BlasKernels<double>.Dot(n, x, y); }
        public static void Copy<T>(int n, Array1D<T> x, Array1D<T> y) { VectorDataOperations<T>.Copy(n, x, y); }
        public static void Copy<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { VectorDataOperations<T>.Copy(n, x, y); }
        public static void Swap<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { VectorDataOperations<T>.Swap(n, x, y); }

        /// <summary>y += alpha·a, returning the dot product of a with b over the same n elements.</summary>
        public static double DotAndAddScaled(int n, ArraySlice<double> y, double alpha, ArraySlice<double> a, ArraySlice<double> b)
        {
            double dot = 0;
            for (int i = 0; i < n; i++)
            {
                y[i] += alpha * a[i];
                dot += a[i] * b[i];
            }
            return dot;
        }

        /// <summary>y[yOffset + i] += alpha·x[xOffset + i] for i below n.</summary>
        public static void AddScaled(int n, double[] y, int yOffset, double alpha, double[] x, int xOffset)
        {
            for (int i = 0; i < n; i++) y[yOffset + i] += alpha * x[xOffset + i];
        }
    }

    public static partial class Fortran
    {
        /// <summary>CABS1: |re| + |im|.</summary>
        public static double Z(Complex<double> z) { return Math.Abs(z.Re) + Math.Abs(z.Im); }
    }
}

namespace Extreme.Mathematics
{
    public static partial class Elementary
    {
        /// <summary>The value a vector element takes when the vector is scaled by zero: the element is cleared.</summary>
        internal static double O(double x) { return 0.0; }

        /// <summary>x raised to the real power y, as the generic divide and conquer calls it for its table sizes.</summary>
        internal static double Pow(double x, double y) { return Math.Pow(x, y); }
    }
}
