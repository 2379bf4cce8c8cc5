using System;
using Extreme.Mathematics.LinearAlgebra;

// Members that LinearCurveFitter calls and the classes it calls them on lack.
namespace Extreme.Mathematics
{
    public static partial class Elementary
    {
        /// <summary>The square root of <paramref name="x"/>.</summary>
        public static double Sqrt(double x) { return Math.Sqrt(x); }
    }

    public static partial class Vector
    {
        /// <summary>The powers <paramref name="base"/>^i for i from <paramref name="minExponent"/> to <paramref name="maxExponent"/>.</summary>
        public static DenseVector<T> CreateLogarithmicRange<T>(T @base, int minExponent, int maxExponent)
        {
            double b = Convert.ToDouble(@base);
            return Create(Math.Max(0, maxExponent - minExponent + 1),
                i => (T)Convert.ChangeType(Math.Pow(b, minExponent + i), typeof(T)));
        }
    }

    public abstract partial class Vector<T>
    {
        /// <summary>Subtracts the product of <paramref name="matrix"/> and <paramref name="vector"/> from this vector.</summary>
        public Vector<T> SubtractProductInPlace(LinearOperator<T> matrix, Vector<T> vector)
        {
            return AddScaledProductInPlace(Operations<T>.MinusOne, matrix, vector);
        }

        /// <summary>The norm sqrt(Σ w_i |x_i|²) with the weights <paramref name="weights"/>.</summary>
        public T WeightedNorm(Vector<T> weights)
        {
            T sum = Operations<T>.Zero;
            for (int i = 0; i < Length; i++)
            {
                T x = Operations<T>.Abs(GetValue(i));
                sum = Operations<T>.Add(sum, Operations<T>.Multiply(weights.GetValue(i), Operations<T>.Multiply(x, x)));
            }
            return Operations<T>.Sqrt(sum);
        }
    }
}
