using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.SignalProcessing;

namespace Extreme.Mathematics
{
    public static partial class Vector
    {
        /// <summary>The discrete Fourier transform of a real vector.</summary>
        public static Vector<Complex<T>> FourierTransform<T>(Vector<T> vector)
        {
            if (vector == null) throw new ArgumentNullException("vector");
            return FourierTransform(vector.Map(x => new Complex<T>(x)));
        }

        /// <summary>The discrete Fourier transform of a complex vector.</summary>
        public static Vector<Complex<T>> FourierTransform<T>(Vector<Complex<T>> vector)
        {
            if (vector == null) throw new ArgumentNullException("vector");
            var output = Create<Complex<T>>(vector.Length);
            Fft<T>.CreateComplex(vector.Length).ForwardTransform(vector.ToDenseVector(), output);
            return output;
        }

        /// <summary>The real parts of the elements of a complex vector.</summary>
        public static Vector<T> GetRealPart<T>(this Vector<Complex<T>> vector)
        {
            if (vector == null) throw new ArgumentNullException("vector");
            return Create(vector.Length, i => vector[i].Re);
        }
    }
}

namespace Extreme
{
    /// <summary>Checks of real arguments.</summary>
    internal static class DoubleMath
    {
        internal static void EnsurePositive(double value, string name)
        {
            if (!(value > 0)) throw new ArgumentOutOfRangeException(name);
        }
    }
}
