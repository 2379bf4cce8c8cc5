using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics;
using Math = System.Math;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Provides commonly used window functions.
    /// </summary>
    /// <remarks>
    /// <para>
    /// References:
    ///  * Stanford Research Systems (2009)
    ///    SR770 FFT Spectrum Analyzer Manual.
    ///    http://www.thinksrs.com/downloads/pdfs/manuals/SR770m.pdf
    ///  * Oppenheim, A. V., Schafer, R. W. (1999)
    ///    Discrete-time Signal Processing. 2nd edition.
    ///  * Harris, F. J. (1978)
    ///    "On the use of windows for harmonic analysis with the discrete Fourier transform."
    ///    Proceedings of the IEEE, Vol. 66, No. 1.
    /// </para>
    /// </remarks>
    public static class WindowFunctions
    {
        #region Methods

        /// <summary>
        /// Symmetric windows divide by length - 1 so that the last sample reaches the far end of
        /// the shape, while periodic windows divide by length as if the next sample wraps around.
        /// For example, with length 5, symmetric gives 4 and periodic gives 5.
        /// </summary>
        private static int GetAdjustedLength(int length, WindowSampling sampling)
        {
            // When length is 1 and sampling is symmetric, this returns 0, so the formulas that
            // divide by it yield NaN or infinity for the single sample.
            return sampling == WindowSampling.Symmetric ? length - 1 : length;
        }

        /// <summary>
        /// Creates a Bartlett
        /// <seealso cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Bartlett(int length, WindowSampling sampling)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            var evenLength = GetAdjustedLength(length, sampling);

            // This is a triangle that is zero at both ends and reaches 1 at i = evenLength / 2.
            // With evenLength 4, the samples are 0, 0.5, 1, 0.5 and 0.
            Func<int, double> windowFunction =
                i => 1.0 - Math.Abs((2.0 * i - evenLength) / evenLength);

            return new WindowFunction(length, windowFunction, sampling);
        }

        /// <summary>
        /// Creates a Blackman
        /// <seealso cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <param name="alpha">
        /// The coefficient that controls the sidelobe and mainlobe widths.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Blackman(int length, WindowSampling sampling, double alpha)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            // The open interval keeps both a0 and a2 strictly positive.
            if (alpha <= 0.0 || alpha >= 1.0)
                throw new ArgumentOutOfRangeException("alpha");

            // The coefficients always add up to 1 - alpha / 2 + alpha / 2 - 0.5 + 0.5 = 1 at i =
            // evenLength / 2. With the default alpha of 0.16, this gives a0 = 0.42, a1 = 0.5 and
            // a2 = 0.08.
            double a0 = 0.5 * (1.0 - alpha);
            double a1 = 0.5;
            double a2 = 0.5 * alpha;

            var evenLength = GetAdjustedLength(length, sampling);

            Func<int, double> windowFunction =
                i => a0 - a1 * Elementary.CosPi(2.0 * i / evenLength) + a2 * Elementary.CosPi(4.0 * i / evenLength);

            return new WindowFunction(length, windowFunction, sampling);
        }

        /// <summary>
        /// Creates a Blackman <see cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Blackman(int length, WindowSampling sampling)
        {
            return Blackman(length, sampling, 0.16);
        }

        /// <summary>
        /// Creates a Blackman-Harris window function.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction BlackmanHarris(int length)
        {
            return BlackmanHarris(length, WindowSampling.Symmetric);
        }

        /// <summary>
        /// Creates a Blackman-Harris <see cref="WindowFunction"/> with
        /// the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction BlackmanHarris(int length, WindowSampling sampling)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            var evenLength = GetAdjustedLength(length, sampling);

            // The four-term cosine sum has coefficients that add up to 1 at the centre (0.35875 +
            // 0.48829 + 0.14128 + 0.01168 = 1.0).
            Func<int, double> windowFunction =
                i => 0.35875
                    - 0.48829 * Elementary.CosPi(i * 2.0 / evenLength)
                    + 0.14128 * Elementary.CosPi(i * 4.0 / evenLength)
                    - 0.01168 * Elementary.CosPi(i * 6.0 / evenLength);

            return new WindowFunction(length, windowFunction, sampling);
        }


        /// <summary>
        /// Creates a Nuttall window function
        /// <seealso cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Nuttall(int length)
        {
            return Nuttall(length, WindowSampling.Symmetric);
        }


        /// <summary>
        /// Creates a Nuttall
        /// <seealso cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Nuttall(int length, WindowSampling sampling)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            var evenLength = GetAdjustedLength(length, sampling);

            // This uses the same four-term form as Blackman-Harris with different coefficients,
            // which add up to 1 at the centre.
            Func<int, double> windowFunction =
                i => 0.3635819
                - 0.4891775 * Elementary.CosPi(i * 2.0 / evenLength)
                + 0.1365995 * Elementary.CosPi(i * 4.0 / evenLength)
                - 0.0106411 * Elementary.CosPi(i * 6.0 / evenLength);

            return new WindowFunction(length, windowFunction, sampling);
        }


        /// <summary>
        /// Creates a Chebyshev
        /// <seealso cref="WindowFunction"/> with
        /// the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <param name="sidelobeLevel">
        /// The difference in level (in decibels) between the sidelobes and the mainlobe.
        /// The value must be positive, i.e. it is the absolute value of the difference.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Chebyshev(int length, WindowSampling sampling, double sidelobeLevel)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            if (sidelobeLevel <= 0)
                throw new ArgumentOutOfRangeException("sidelobeLevel");

            // A periodic window of even length is built as a symmetric window that is one sample
            // longer, and the constructor uses only the first length samples of it.
            var len = length;
            bool isLengthOdd = IntegerMath.IsOdd(len);
            if (sampling == WindowSampling.Periodic && !isLengthOdd)
                len++;

            // The sidelobe level in decibels becomes an amplitude ratio. For example, 100 dB gives
            // 10^5. That ratio is mapped through the inverse hyperbolic cosine and divided by the
            // polynomial order, so that the order len - 1 Chebyshev polynomial reaches the ratio
            // at alpha.
            var alpha = Math.Cosh(Elementary.Acosh(Math.Pow(10.0, sidelobeLevel / 20.0)) / (len - 1));

            var chebyshevPolynomial = Special.ChebyshevT(len - 1);

            // The window is the transform of the Chebyshev polynomial sampled at len frequency
            // points.
            var coefficientFunction = Vector.Create(len,
                i => chebyshevPolynomial(alpha * Elementary.CosPi(i / (double)len)), ArrayMutability.Immutable);

            Vector<double> windowFunctionVector = null;

            // Odd and even lengths need different reorderings to bring the transform output, which
            // starts at its peak, into a centred symmetric window.
            if (IntegerMath.IsOdd(len))
            {
                windowFunctionVector = Vector.FourierTransform<double>(coefficientFunction).GetRealPart();

                // The samples are normalised so that the peak equals 1 in absolute value.
                var maxValue = Vector.AbsoluteMax(windowFunctionVector);
                windowFunctionVector.MultiplyInPlace(1.0 / maxValue);

                // Reversing the first halfLength samples moves the peak from index 0 to the
                // centre, at halfLength - 1. The loop mirrors the left half onto the right half.
                int halfLength = (len + 1) / 2;
                for (int i = 0; i < halfLength - i; i++)
                {
                    var tmp = windowFunctionVector[i];
                    windowFunctionVector[i] = windowFunctionVector[halfLength - 1 - i];
                    windowFunctionVector[halfLength - 1 - i] = tmp;
                }

                for (int i = halfLength; i < len; i++)
                {
                    windowFunctionVector[i] = windowFunctionVector[len - 1 - i];
                }
            }
            else
            {
                // For an even length, multiplying by exp(i*pi*k/len) shifts the transform by half
                // a sample, so the window has no single centre sample.
                var modifierVector = Vector.Create(
                coefficientFunction.Length, i => coefficientFunction[i] * Complex<double>.ExpI(i * Constants.Pi / len),
                ArrayMutability.Immutable);

                windowFunctionVector = Vector.FourierTransform<double>(modifierVector).GetRealPart();

                var maxValue = Vector.AbsoluteMax(windowFunctionVector);
                windowFunctionVector.MultiplyInPlace(1.0 / maxValue);

                int halfLength = len / 2;
                // This shifts the right half into position from the top down, so that no source
                // sample is overwritten before it has been read. When i = len - 1, the source
                // index is len - halfLength, which stays in range.
                for (int i = len - 1; i >= halfLength; i--)
                {
                    windowFunctionVector[i] = windowFunctionVector[i + 1 - halfLength];
                }
                // The left half is filled as the mirror of the right half, which is done after the
                // shift above.
                for (int i = 0; i < halfLength; i++)
                {
                    windowFunctionVector[i] = windowFunctionVector[len - 1 - i];
                }
            }

            // The lambda captures the finished vector, and the window reads its samples from it by
            // index.
            Func<int, double> windowFunction = i =>  windowFunctionVector[i];

            return new WindowFunction(length, windowFunction, sampling);
        }


        /// <summary>
        /// Creates a Chebyshev <see cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        /// <param name="sidelobeLevel">
        /// The difference in level (in decibels) between the sidelobes and the mainlobe.
        /// The value must be positive, i.e. it is the absolute value of the difference.
        /// </param>
        public static WindowFunction Chebyshev(int length, double sidelobeLevel)
        {
            return Chebyshev(length, WindowSampling.Symmetric, sidelobeLevel);
        }


        /// <summary>
        /// Creates a cosine <see cref="WindowFunction"/>.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Cosine(int length)
        {
            return Cosine(length, WindowSampling.Periodic);
        }

        /// <summary>
        /// Creates a cosine <see cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Cosine(int length, WindowSampling sampling)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            // The value is declared as double, so i / parameter is a floating-point division. Each
            // window is half a sine period, which is 0 at i = 0.
            double parameter = GetAdjustedLength(length, sampling);

            Func<int, double> windowFunction =
                i => Elementary.SinPi(i / parameter);

            return new WindowFunction(length, windowFunction, sampling);
        }

        /// <summary>
        /// Creates a flat top <seealso cref="WindowFunction"/>.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction FlatTop(int length)
        {
            return FlatTop(length, WindowSampling.Symmetric);
        }


        /// <summary>
        /// Creates a flat top <see cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction FlatTop(int length, WindowSampling sampling)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            var evenLength = GetAdjustedLength(length, sampling);

            // The five-term sum adds up to 1 at the centre, within the rounding of its
            // coefficients.
            Func<int, double> windowFunction =
                i => 0.2156
                    - 0.416 * Elementary.CosPi(i * 2.0 / evenLength)
                    + 0.2781 * Elementary.CosPi(i * 4.0 / evenLength)
                    - 0.0836 * Elementary.CosPi(i * 6.0 / evenLength)
                    + 0.0069 * Elementary.CosPi(i * 8.0 / evenLength);

            return new WindowFunction(length, windowFunction, sampling);
        }


        /// <summary>
        /// Creates a Gaussian <see cref="WindowFunction"/> with the given standard deviation.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        /// <param name="standardDeviation">
        /// The standard deviation.
        /// </param>
        public static WindowFunction Gaussian(int length, double standardDeviation)
        {
            return Gaussian(length, standardDeviation, WindowSampling.Symmetric);
        }


        /// <summary>
        /// Creates a Gaussian <see cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="standardDeviation">
        /// The standard deviation of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Gaussian(int length, double standardDeviation, WindowSampling sampling)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            DoubleMath.EnsurePositive(standardDeviation, "standardDeviation");

            var evenLength = GetAdjustedLength(length, sampling);

            // a * i - b equals (2i - evenLength) / ((evenLength + 1) * standardDeviation). The
            // argument is therefore 0 at the centre, and standardDeviation is measured relative to
            // half the window width.
            double a = 2.0 / ((evenLength + 1.0) * standardDeviation);
            double b = evenLength / ((evenLength + 1.0) * standardDeviation);

            Func<int, double> windowFunction =
                i => Math.Exp(-0.5 * Elementary.Pow(a * i - b, 2));

            return new WindowFunction(length, windowFunction, sampling);
        }


        /// <summary>
        /// Creates a Hamming <see cref="WindowFunction"/>.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Hamming(int length)
        {
            return Hamming(length, WindowSampling.Symmetric);
        }

        /// <summary>
        /// Creates a Hamming <see cref="WindowFunction"/> with the
        /// specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Hamming(int length, WindowSampling sampling)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            var evenLength = GetAdjustedLength(length, sampling);

            // The window is 0.08 at the ends and 1 at the centre.
            Func<int, double> windowFunction =
                i => 0.54 - 0.46 * Elementary.CosPi((2.0 / evenLength) * i);

            return new WindowFunction(length, windowFunction, sampling);
        }

        /// <summary>
        /// Creates a <see cref="WindowFunction"/> corresponding to the Hanning window.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Hanning(int length)
        {
            return Hanning(length, WindowSampling.Symmetric);
        }

        /// <summary>
        /// Creates a <see cref="WindowFunction"/> corresponding to the Hanning window.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Hanning(int length, WindowSampling sampling)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            var evenLength = GetAdjustedLength(length, sampling);

            // The window is 0 at both ends and 1 at i = evenLength / 2.
            Func<int, double> windowFunction =
                i => 0.5 * (1.0 - Elementary.CosPi((2.0 / evenLength) * i));

            return new WindowFunction(length, windowFunction, sampling);
        }

        /// <summary>
        /// Creates a Kaiser <see cref="WindowFunction"/>.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <param name="alpha">
        /// The controller for the side-lobe level.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Kaiser(int length, WindowSampling sampling, double alpha)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            // alpha is not range-checked. Because of the division by BesselI0(pi * alpha), the
            // centre sample is exactly 1.
            var parameter = alpha;

            var evenLength = GetAdjustedLength(length, sampling);

            double a = evenLength / 2.0;
            double b = 1.0 / Special.BesselI0(Constants.Pi * parameter);

            // (i - a) / a runs from -1 to 1 across the window. The square root is taken of 1 minus
            // its square, which is never negative for 0 <= i <= evenLength.
            Func<int, double> windowFunction =
                i => b * Special.BesselI0(Constants.Pi * parameter * Math.Sqrt(1.0 - Elementary.Pow((i - a) / a, 2)));

            return new WindowFunction(length, windowFunction, sampling);
        }

        /// <summary>
        /// Creates a modified Bartlett-Hann
        /// <seealso cref="WindowFunction"/>.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction ModifiedBartlettHann(int length)
        {
            return ModifiedBartlettHann(length, WindowSampling.Symmetric);
        }

        /// <summary>
        /// Creates a modified Bartlett-Hann <see cref="WindowFunction"/> with
        /// the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction ModifiedBartlettHann(int length, WindowSampling sampling)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            double evenLength = GetAdjustedLength(length, sampling);

            // The window is 1 at the centre, where the first term is 0.62 + 0.38, and 0.62 - 0.24
            // - 0.38 = 0 at the ends.
            Func<int, double> windowFunction =
                i => 0.62
                - 0.48 * Math.Abs((i / evenLength) - 0.5)
                + 0.38 * Elementary.CosPi(2.0 * ((i / evenLength) - 0.5));

            return new WindowFunction(length, windowFunction, sampling);
        }

        /// <summary>
        /// Creates a rectangular
        /// <seealso cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Rectangular(int length)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            // The sampling mode does not matter here because every sample is 1.
            return new WindowFunction(length, i => 1.0, WindowSampling.Periodic);
        }

        /// <summary>
        /// Creates a Triangular
        /// <seealso cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Triangular(int length, WindowSampling sampling)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            // Unlike the other windows, the length here is increased by one for the periodic case
            // instead of reduced for the symmetric case. That makes the parity test below apply to
            // the effective length.
            var evenLength = length;
            if (sampling == WindowSampling.Periodic)
                evenLength++;

            // For an even length, the triangle peaks between two samples. For an odd length, it
            // peaks on the centre sample, and the ends stay above zero. For example, length 3
            // gives 0.5, 1 and 0.5.
            if (evenLength % 2 == 0)
            {
                Func<int, double> evenWindowFunction =
                    i => 1 - Math.Abs((2.0 * i + 1.0) / evenLength - 1.0);
                return new WindowFunction(length, evenWindowFunction, sampling);
            }
            else
            {
                Func<int, double> oddWindowFunction =
                    i => 1 - Math.Abs((2.0 * (i + 1)) / (evenLength + 1.0) - 1.0);
                return new WindowFunction(length, oddWindowFunction, sampling);
            }
        }

        /// <summary>
        /// Creates a  Tukey
        /// <seealso cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="sampling">
        /// The sampling method to use.
        /// </param>
        /// <param name="ratio">
        /// The ratio between the cosine taper and the window width.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Tukey(int length, WindowSampling sampling, double ratio)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length");

            var parameter = ratio;

            // The edge cases delegate to the limiting shapes: a ratio of 0 or less means no taper,
            // and a ratio of 1 or more means the taper covers the whole window. The rectangular
            // case ignores sampling.
            if (parameter <= 0.0)
            {
                return Rectangular(length);
            }
            else if (parameter >= 1.0)
            {
                return Hanning(length, sampling);
            }

            double evenLength = GetAdjustedLength(length, sampling);

            Func<int, double> windowFunction =
                i =>
                {
                    var r = i / evenLength;
                    // The cosine taper occupies the fraction ratio / 2 at each end, and the flat
                    // top of 1 lies in between.
                    if (r < 0.5 * parameter)
                    {
                        return 0.5 * (1 + Elementary.CosPi((2.0 / parameter) * (r - 0.5 * parameter)));
                    }
                    else
                    {
                        if (r >= 1.0 - 0.5 * parameter)
                        {
                            return 0.5 * (1 + Elementary.CosPi((2.0 / parameter) * (r - 1.0 + 0.5 * parameter)));
                        }
                        else
                        {
                            return 1.0;
                        }
                    }
                };

            return new WindowFunction(length, windowFunction, sampling);
        }

        /// <summary>
        /// Creates a  Tukey
        /// <seealso cref="WindowFunction"/> with the specified properties.
        /// </summary>
        /// <param name="length">
        /// The length of the window.
        /// </param>
        /// <param name="ratio">
        /// The ratio between the cosine taper and the window width.
        /// </param>
        /// <returns>
        /// A <see cref="WindowFunction"/> for the given parameter values.
        /// </returns>
        public static WindowFunction Tukey(int length, double ratio)
        {
            return Tukey(length, WindowSampling.Symmetric, ratio);
        }

        #endregion
    }
}
