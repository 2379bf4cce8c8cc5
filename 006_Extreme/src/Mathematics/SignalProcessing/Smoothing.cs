using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Provides functions for data smoothing.
    /// </summary>
    /// <remarks>
    /// The methods implemented here are moving averages, the Savitsky-Golay method
    /// and the Locally Weighted Scatter Plot Smoothing (LOWESS) methods, here
    /// represented by the methods
    /// <see cref="SavitskyGolay(Vector{double}, int, int, int, Padding, double)"/>,
    /// <see cref="LowessSmoother"/>, and <see cref="LoessSmoother"/>.
    /// </remarks>
    public static class Smoothing
    {
        static DenseVector<double> PadSignal(
            Vector<double> signal,
            Padding padding,
            int halfDataWindow,
            double constantValue)
        {
            // PadSignal is called with the full odd window length, so halfWindow is the number of
            // padded slots on each side; for a window of 5 it is 2, and a signal of length 10
            // becomes 14 values.
            int halfWindow = (halfDataWindow - 1) / 2;
            // The buffer length is signal.Length + window - 1, which lets exactly signal.Length
            // windows of the full width slide across it.
            DenseVector<double> result
                = Vector.Create<double>(signal.Length + halfDataWindow - 1);

            // The signal is copied in first so that the Mirror and Periodic cases can read their
            // padding from the copied samples already held in the buffer.
            var subVector = signal.CopyTo(result, halfWindow);
            switch (padding)
            {
                case Padding.Constant:
                    for (int i = 0; i < halfWindow; i++)
                    {
                        result[i] = constantValue;
                        result[result.Length - 1 - i] = constantValue;
                    }
                    break;
                case Padding.Mirror:
                    for (int i = 0; i < halfWindow; i++)
                    {
                        // Mirror reflects about the first sample and leaves it out; with a window
                        // of 5 the padding is result[0] = result[4] and result[1] = result[3],
                        // that is, signal[2] and signal[1].
                        result[i] = result[halfDataWindow - 1 - i];
                        // The same reflection at the right end leaves out the last sample, so the
                        // padding copies signal[n-2], signal[n-3], and so on.
                        result[result.Length - 1 - i]
                            = result[result.Length - halfDataWindow + i];
                    }
                    break;
                case Padding.Periodic:
                    for (int i = 0; i < halfWindow; i++)
                    {
                        // Periodic padding fills the left edge with the tail of the signal; with a
                        // window of 5, result[0] = signal[n-2] and result[1] = signal[n-1].
                        result[i] = result[signal.Length + i];
                        // The right edge wraps around to the head of the signal: the last slot
                        // takes signal[1] and the slot before it takes signal[0].
                        result[result.Length - 1 - i]
                            = result[halfDataWindow - 2 - i];
                    }
                    break;
                case Padding.Nearest:
                    // Reading the first and last samples requires a signal with at least one
                    // element.
                    double firstValue = signal[0];
                    double lastValue = signal[signal.Length - 1];
                    for (int i = 0; i < halfWindow; i++)
                    {
                        result[i] = firstValue;
                        result[result.Length - 1 - i] = lastValue;
                    }
                    break;
            }
            return result;
        }

        #region Savitsky-Golay smoothing/differentiation

        /// <summary>
        /// Creates the Savitsky-Golay coefficients for quadratic smoothing and the
        /// given span.
        /// </summary>
        /// <param name="span">The total number of coefficients in the window.</param>
        /// <returns>A <see cref="Vector{double}"/> containing the Savitsky-Golay
        /// coefficients.</returns>
        /// <remarks>
        /// <para>
        /// This method is an implementation of the formulas in Numerical Recipes,
        /// 3rd Ed., pp. 770 et seqq.
        /// </para>
        /// <para>
        /// The window function result vector is centered on the middle of the
        /// window. It contains the coefficients of a quadratic function fitted to
        /// the data in the given span such that the function value at the center,
        /// which is the result of weighting the window with these coefficients, is
        /// smoothed version of the signal value in the center of the window.
        /// </para>
        /// </remarks>
        public static Vector<double> GetSavitskyGolayCoefficients(int span)
        {
            // For an odd span, (span - 1) / 2 is the middle index; a span of 7 gives index 3.
            return GetSavitskyGolayCoefficients(span, 2, (span - 1) / 2);
        }

        /// <summary>
        /// Creates the Savitsky-Golay coefficients for smoothing with a polynomial
        /// of the given degree centered on the middle of the window.
        /// </summary>
        /// <param name="span">The total number of coefficients in the window.</param>
        /// <param name="polynomialDegree">The degree of the polynomial used for smoothing.</param>
        /// <returns>A <see cref="Vector{double}"/> containing the Savitsky-Golay
        /// coefficients.</returns>
        /// <remarks>
        /// <para>
        /// This method is an implementation of the formulas in Numerical Recipes,
        /// 3rd Ed., pp. 770 et seqq.
        /// </para>
        /// <para>
        /// The window function result vector is centered on the middle of the
        /// window. It contains the coefficients of a polynomial of the given degree
        /// fitted to the data in the given span such that the function value at the
        /// center, which is the result of weighting the window with these
        /// coefficients, is smoothed version of the signal value in the center of
        /// the window.
        /// </para>
        /// <para>
        /// The method returns the same values as the
        /// <see cref="GetSavitskyGolayCoefficients(int)"/> method if this method
        /// is invoked with the following parameters: span, 2 and (span - 1) / 2.
        /// </para>
        /// </remarks>
        public static Vector<double> GetSavitskyGolayCoefficients(
            int span,
            int polynomialDegree)
        {
            return GetSavitskyGolayCoefficients(span, polynomialDegree, (span - 1) / 2);
        }

        /// <summary>
        /// Creates a Savitsky-Golay smoothing window with a polynomial of the given degree.
        /// </summary>
        /// <param name="span">The total number of coefficients in the window, typically
        /// an odd number.</param>
        /// <param name="polynomialDegree">The degree of the polynomial.</param>
        /// <param name="currentWeightIndex">An integer specifying the position of
        /// the window coefficients around the filtered position.</param>
        /// <returns>A <see cref="Vector{double}"/> containing the Savitsky-Golay
        /// coefficients.</returns>
        /// <remarks>
        /// <para>
        /// This method is an implementation of the formulas in Numerical Recipes,
        /// 3rd Ed., pp. 770 et seqq. An array of coefficients is created with a total
        /// length specified by the <paramref name="span"/> parameter.
        /// The result vector is fitted with the coefficients of a polynomial of the
        /// given degree to the data in the given span such that the value
        /// at index <paramref name="currentWeightIndex"/>, which is the result of
        /// weighting the window with these coefficients, is smoothed version of the
        /// input value at the same index.
        /// </para>
        /// <para>
        /// The method returns the same values as the
        /// <see cref="GetSavitskyGolayCoefficients(int, int)"/> method if this method
        /// is invoked with the following parameters: span, polynomialDegree, and
        /// (span - 1) / 2.
        /// </para>
        /// </remarks>
        public static Vector<double> GetSavitskyGolayCoefficients(
            int span,
            int polynomialDegree,
            int currentWeightIndex)
        {
            return GetSavitskyGolayCoefficients(
                span, polynomialDegree, currentWeightIndex, 0);
        }

        /// <summary>
        /// Creates a Savitsky-Golay smoothing window with a polynomial of the given degree.
        /// </summary>
        /// <param name="span">The total number of coefficients in the window, typically
        /// an odd number.</param>
        /// <param name="polynomialDegree">The degree of the polynomial.</param>
        /// <param name="currentWeightIndex">An integer specifying the position of
        /// the window coefficients around the filtered position.</param>
        /// <param name="derivativeOrder">An integer specifying which derivative of
        /// the signal should be computed.</param>
        /// <returns>A <see cref="Vector{double}"/> containing the Savitsky-Golay
        /// coefficients.</returns>
        /// <remarks>
        /// <para>
        /// This method is an implementation of the formulas in Numerical Recipes,
        /// 3rd Ed., pp. 770 et seqq. An array of coefficients is created with a total
        /// length specified by the <paramref name="span"/> parameter.
        /// The result vector is fitted with the coefficients of a polynomial of the
        /// given degree to the data in the given span such that the derivative of
        /// the given order at index <paramref name="currentWeightIndex"/>, which is
        /// the result of weighting the window with these coefficients, is smoothed version
        /// of the input value at the same index.
        /// </para>
        /// <para>
        /// The method returns the same values as the
        /// <see cref="GetSavitskyGolayCoefficients(int, int)"/> method if this method
        /// is invoked with the following parameters: span, polynomialDegree, and
        /// (span - 1) / 2, and the method returns the same values as the
        /// <see cref="GetSavitskyGolayCoefficients(int)"/> method if this method
        /// is invoked with the following parameters: span, 2, and (span - 1) / 2.
        /// </para>
        /// </remarks>
        public static Vector<double> GetSavitskyGolayCoefficients(
            int span,
            int polynomialDegree,
            int currentWeightIndex,
            int derivativeOrder)
        {
            // The span must be odd and at least 1. Zero is odd under this bit test, so it passes
            // here and reaches the span check below.
            Require.ArgumentGreaterOrEqual(span, 0, "span");
            if ((span & 1) == 0)
                throw new ArgumentOutOfRangeException(
                    "span", "The span must be odd.");

            // currentWeightIndex chooses which sample of the window the fit is evaluated at; any
            // value other than the centre gives the one-sided coefficients used at the ends of the
            // signal.
            if (currentWeightIndex < 0 || currentWeightIndex >= span)
                throw new ArgumentOutOfRangeException("currentWeightIndex");

            Require.ArgumentGreaterOrEqual(polynomialDegree, 0, "polynomialDegree");

            // A polynomial of degree d has only d nonzero derivatives, so the derivative order may
            // not exceed the degree.
            if (derivativeOrder < 0 || derivativeOrder > polynomialDegree)
            {
                throw new ArgumentOutOfRangeException("derivativeOrder");
            }

            // The check allows span == polynomialDegree. With only degree points the Vandermonde
            // system has fewer rows than columns.
            if (span < polynomialDegree)
            {
                throw new ArgumentException("The span of the Savitsky-Golay window must be greater than the order of the polynomial.");
            }

            DenseVector<double> result = Vector.Create<double>(span);
            GetSavitskyGolayCoefficients(
                span, polynomialDegree, currentWeightIndex, derivativeOrder,
                result.Storage);

            return result;
        }

        static void GetSavitskyGolayCoefficients(
            int span,
            int polynomialDegree,
            int currentWeightIndex,
            int derivativeOrder,
            ArraySlice<double> result)
        {
            // The sample offsets run from -currentWeightIndex to span - currentWeightIndex - 1, so
            // offset 0 is the point being estimated. For span 5 and index 1 the offsets are -1
            // through 3.
            int firstIndex = -currentWeightIndex;
            int lastIndex = span - currentWeightIndex - 1;

            // The Array2D view is shifted by currentWeightIndex rows, which lets the loop index
            // its rows directly by the negative offsets.
            Array2D<double> vandermonde = new Array2D<double>(span, polynomialDegree + 1)
                .From(currentWeightIndex, 0);

            for (int i = firstIndex; i <= lastIndex; i++)
            {
                double value = 1;

                vandermonde[i, 0] = value;
                // Each row holds 1, i, i^2, ..., i^degree, evaluated at the sample offset i
                // relative to the estimated point.
                for (int j = 1; j <= polynomialDegree; j++)
                {
                    value *= i;
                    vandermonde[i, j] = value;
                }
            }

            // The view is shifted back to row 0 so the matrix covers all span rows, starting from
            // the most negative offset.
            DenseMatrix<double> matrix = Matrix.Create(
                span,
                polynomialDegree + 1,
                vandermonde.From(-currentWeightIndex, 0),
                MatrixElementOrder.ColumnMajor,
                ArrayMutability.MutableValues);

            // This solves (AᵀA)C = Aᵀ. Row k of C maps the window samples to the k-th polynomial
            // coefficient at offset 0, and multiplying by k! turns that coefficient into the k-th
            // derivative.
            SymmetricMatrix<double>.FromOuterProduct(matrix).Solve(
                    matrix.Transpose())
                .GetRow(derivativeOrder)
                .MultiplyInPlace(Special.Factorial(derivativeOrder))
                .CopyTo(result);
        }

        /// <summary>
        /// Returns a function that smoothes a signal by Savitsky-Golay convolution
        /// smoothing.
        /// </summary>
        /// <param name="windowLength">An integer giving the number of points in
        /// the smoothing window.</param>
        /// <param name="order">The order of the polynomial used in the fit.</param>
        /// <param name="derivative">The order of the derivative to compute.</param>
        /// <param name="padding">A value indicating which padding strategy to use
        /// at the start and end of the signal</param>
        /// <param name="paddedValue">A value to use at the start and end of the
        /// data series, where sufficient neighbors are not available.</param>
        /// <returns>A function that smoothes the input signal with Savitsky-Golay
        /// convolution smoothing.</returns>
        /// <remarks>
        /// The smoothing coefficients are computed once, when the smoother is
        /// created, and are reused for every signal that is smoothed.
        /// </remarks>
        public static Func<Vector<double>, Vector<double>> SavitskyGolaySmoother(
            int windowLength,
            int order,
            int derivative = 0,
            Padding padding = Padding.None,
            double paddedValue = 0)
        {
            Require.ArgumentGreaterOrEqual(windowLength, 0, "windowLength");
            if ((windowLength & 1) == 0)
                throw new ArgumentOutOfRangeException(
                    "windowLength", "The window length must be odd.");

            Require.ArgumentGreaterOrEqual(order, 0, "order");
            if (derivative < 0 || derivative > order)
            {
                throw new ArgumentOutOfRangeException("derivative");
            }

            // Despite its name, this is the half-width of the window: a window of 7 gives 3.
            int halfDataWindow = (windowLength - 1) / 2;
            Array2D<double> coeffs;
            Array1D<double> constantCoeffs;

            switch (padding)
            {
                case Padding.None:
                    // Column i holds the coefficients for the fit evaluated at window position i.
                    // Column halfDataWindow is the centred set, and the columns on either side are
                    // used at the edges.
                    coeffs = new Array2D<double>(windowLength, 2 * halfDataWindow + 1);
                    for (int i = 0; i < 2 * halfDataWindow + 1; i++)
                    {
                        GetSavitskyGolayCoefficients(
                            windowLength, order, i, derivative, coeffs.Column(i));
                    }

                    // Without padding, the signal must have at least windowLength samples, because
                    // every dot product reads windowLength consecutive values.
                    return delegate(Vector<double> signal)
                    {
                        Require.ArgumentNotNull(signal, "signal");

                        ArraySlice<double> input = signal.AsDenseVector().Storage;
                        ILinearAlgebraOperations<double> raw
                            = CoreImplementations<double>.RawLinearAlgebra;

                        double[] result = new double[signal.Length];

                        // The first halfDataWindow outputs all use the first window and evaluate
                        // it at positions 0 through halfDataWindow - 1.
                        for (int i = 0; i < halfDataWindow; i++)
                        {
                            result[i] = raw.DotProduct(
                                windowLength,
                                coeffs.Column(i),
                                input);
                        }

                        Array1D<double> weights = coeffs.Column(halfDataWindow);
                        for (int i = halfDataWindow; i < signal.Length - halfDataWindow; i++)
                        {
                            result[i] = raw.DotProduct(windowLength, weights, input);
                            // Advancing the slice by one keeps the window centred on the next
                            // output index.
                            input = input.From(1);
                        }

                        // The remaining outputs use the last full window, which starts at n -
                        // windowLength, and are evaluated there at positions halfDataWindow + 1
                        // onward.
                        input = signal.AsDenseVector().Storage
                            .From(signal.Length - windowLength);
                        for (int i = 0; i < halfDataWindow; i++)
                        {
                            result[signal.Length - halfDataWindow + i] = raw.DotProduct(
                                windowLength,
                                coeffs.Column(halfDataWindow + 1 + i),
                                input);
                        }
                        // Every call gets its own result array, so repeated calls through the
                        // shared delegate do not overwrite each other's output.
                        return ArrayMath.ToVector(result, ArrayMutability.MutableStructure);
                    };
                default:
                    // With padding, every output point has full neighbours, so one set of centred
                    // coefficients is enough.
                    constantCoeffs = new Array1D<double>(windowLength);
                    GetSavitskyGolayCoefficients(
                        windowLength, order, halfDataWindow, derivative, constantCoeffs);

                    return delegate(Vector<double> signal)
                    {
                        Require.ArgumentNotNull(signal, "signal");

                        double[] result = new double[signal.Length];
                        ILinearAlgebraOperations<double> raw
                            = CoreImplementations<double>.RawLinearAlgebra;

                        // Padding happens inside the delegate because it depends on each incoming
                        // signal. Only the coefficients are precomputed.
                        var input = PadSignal(
                            signal,
                            padding,
                            windowLength,
                            paddedValue).Storage;

                        for (int i = 0; i < signal.Length; i++)
                        {
                            result[i] = raw.DotProduct(windowLength, constantCoeffs, input);
                            input = input.From(1);
                        }

                        return ArrayMath.ToVector(result, ArrayMutability.MutableStructure);
                    };
            }
        }

        /// <summary>
        /// Smoothes a signal by Savitsky-Golay weighted mean smoothing.
        /// </summary>
        /// <param name="signal">The signal to filter.</param>
        /// <param name="windowLength">An integer giving the number of points in
        /// the smoothing window.</param>
        /// <param name="order">The order of the polynomial used in the fit.</param>
        /// <param name="derivative">The order of the derivative to compute.</param>
        /// <param name="padding">A value indicating which padding strategy to use
        /// at the start and end of the signal</param>
        /// <param name="paddedValue">A value to use at the start and end of the
        /// data series, where sufficient neighbors are not available.</param>
        /// <returns>A filtered vector of the same length as the input.</returns>
        /// <remarks>
        /// When no padding is used, a separate smoothing window is created for each
        /// point near the start and end of the signal.
        /// </remarks>
        public static Vector<double> SavitskyGolay(
            Vector<double> signal,
            int windowLength,
            int order,
            int derivative = 0,
            Padding padding = Padding.None,
            double paddedValue = 0)
        {
            Require.ArgumentNotNull(signal, "signal");
            Require.ArgumentGreaterOrEqual(windowLength, 0, "windowLength");
            if ((windowLength & 1) == 0)
                throw new ArgumentOutOfRangeException(
                    "windowLength", "The window length must be odd.");

            Require.ArgumentGreaterOrEqual(order, 0, "order");
            if (derivative < 0 || derivative > order)
            {
                throw new ArgumentOutOfRangeException("derivative");
            }

            int halfDataWindow = (windowLength - 1) / 2;
            var result = Vector.Create<double>(signal.Length);

            ILinearAlgebraOperations<double> raw
                = CoreImplementations<double>.RawLinearAlgebra;

            ArraySlice<double> input;
            ArraySlice<double> coeffs;
            switch (padding)
            {
                case Padding.None:
                    // Unlike the smoother delegate, this path recomputes the coefficient set for
                    // each edge position on every call.
                    input = signal.AsDenseVector().Storage;
                    for (int i = 0; i < halfDataWindow; i++)
                    {
                        coeffs = GetSavitskyGolayCoefficients(
                            windowLength, order, i, derivative).AsDenseVector().Storage;

                        // input stays at the start of the signal, so each of the first
                        // halfDataWindow outputs evaluates the same first window at its own
                        // position.
                        result[i] = raw.DotProduct(windowLength, coeffs, input);
                    }

                    coeffs = GetSavitskyGolayCoefficients(
                        windowLength,
                        order,
                        halfDataWindow,
                        derivative).AsDenseVector().Storage;

                    for (int i = halfDataWindow; i < signal.Length - halfDataWindow; i++)
                    {
                        result[i] = raw.DotProduct(windowLength, coeffs, input);
                        input = input.From(1);
                    }

                    // The tail outputs all use the last full window, which starts at n -
                    // windowLength.
                    input = signal.AsDenseVector().Storage
                        .From(signal.Length - windowLength);

                    for (int i = 0; i < halfDataWindow; i++)
                    {
                        // Output n-1-i is evaluated at window position windowLength-1-i, so the
                        // last output uses the rightmost position.
                        coeffs = GetSavitskyGolayCoefficients(
                            windowLength, order, windowLength - 1 - i, derivative)
                            .AsDenseVector().Storage;

                        result[signal.Length - 1 - i] = raw.DotProduct(
                            windowLength, coeffs, input);
                    }

                    break;

                default:
                    // For padding modes other than None, the full window length is passed to
                    // PadSignal as its halfDataWindow argument, as that method expects.
                    input = PadSignal(
                        signal, padding, windowLength, paddedValue).Storage;

                    coeffs = GetSavitskyGolayCoefficients(
                        windowLength, order, halfDataWindow, derivative)
                        .AsDenseVector().Storage;

                    for (int i = 0; i < signal.Length; i++)
                    {
                        result[i] = raw.DotProduct(windowLength, coeffs, input);
                        input = input.From(1);
                    }

                    break;
            }

            return result;
        }

        #endregion

        #region Moving average smoothing

        /// <summary>
        /// Returns a signal smoothed using a moving average.
        /// </summary>
        /// <param name="signal">The input signal.</param>
        /// <param name="windowLength">An integer providing the number of values to
        /// include in each average.</param>
        /// <param name="padding">A value indicating which padding strategy to use
        /// at the start and end of the signal</param>
        /// <param name="paddedValue">A value to use at the start and end of the
        /// data series, where sufficient neighbors are not available.</param>
        /// <returns>A filtered vector of the same length as the input.</returns>
        public static Vector<double> MovingAverage(
            Vector<double> signal,
            int windowLength,
            Padding padding = Padding.None,
            double paddedValue = 0.0)
        {
            Require.ArgumentNotNull(signal, "signal");
            Require.ArgumentGreaterOrEqual(windowLength, 0, "windowLength");
            if ((windowLength & 1) == 0)
                throw new ArgumentOutOfRangeException(
                    "windowLength", "The window length must be odd.");

            int halfDataWindow = (windowLength - 1) / 2;
            var result = Vector.Create<double>(signal.Length);

            switch (padding)
            {
                case Padding.None:
                    // Without padding, the edge averages are taken over only the samples that
                    // exist, so the divisor shrinks near both ends.
                    double sum = 0;
                    int i = 0;
                    // The sum is primed with the first halfDataWindow samples, so that each step
                    // of the next loop can add one sample at the right edge of the window.
                    for (; i < halfDataWindow; i++)
                    {
                        sum += signal[i];
                    }
                    for (i = 0; i <= halfDataWindow; i++)
                    {
                        sum += signal[i + halfDataWindow];
                        // Output i averages samples 0 through i + halfDataWindow; for a window of
                        // 5 at i = 0 that is 3 samples.
                        result[i] = sum / (i + halfDataWindow + 1);
                    }
                    for (; i < signal.Length - halfDataWindow; i++)
                    {
                        sum += signal[i + halfDataWindow];
                        // The sample that drops out of the window is i - halfDataWindow - 1. It is
                        // subtracted to keep a running sum of exactly windowLength values.
                        sum -= signal[i - halfDataWindow - 1];
                        result[i] = sum / windowLength;
                    }
                    for (; i < signal.Length; i++)
                    {
                        sum -= signal[i - halfDataWindow - 1];
                        // At the right edge only samples from i - halfDataWindow to n - 1 remain,
                        // which is halfDataWindow + n - i values.
                        result[i] = sum / (halfDataWindow + signal.Length - i);
                    }
                    break;
                default:
                    var paddedSignal = PadSignal(
                        signal,
                        padding,
                        windowLength,
                        paddedValue);

                    double value = 0;
                    // The padded buffer guarantees a full window at every output, so the divisor
                    // is always windowLength.
                    for (int j = 0; j < windowLength; j++)
                    {
                        value += paddedSignal[j];
                    }
                    result[0] = value / windowLength;

                    for (int j = 1; j < signal.Length; j++)
                    {
                        // The running sum adds the entering sample and drops the leaving one.
                        // Rounding errors accumulate across long signals.
                        value += paddedSignal[j + windowLength - 1];
                        value -= paddedSignal[j - 1];
                        result[j] = value / windowLength;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns a function that smoothes a signal by moving window averaging.
        /// </summary>
        /// <param name="windowLength">An integer giving the number of points in
        /// the moving mean.</param>
        /// <param name="padding">A value indicating which padding strategy to use
        /// at the start and end of the signal</param>
        /// <param name="paddedValue">A value to use at the start and end of the
        /// data series, where sufficient neighbors are not available.</param>
        /// <returns>A function that returns a filtered vector of the same length
        /// as its input.</returns>
        public static Func<Vector<double>, Vector<double>> MovingAverageSmoother(
            int windowLength,
            Padding padding = Padding.None,
            double paddedValue = 0)
        {
            Require.ArgumentGreaterOrEqual(windowLength, 0, "windowLength");
            if ((windowLength & 1) == 0)
                throw new ArgumentOutOfRangeException(
                    "windowLength", "The window length must be odd.");

            // The Padding.None branch below follows the same running-sum scheme as MovingAverage,
            // and the signal must have at least windowLength samples.
            int halfWindowLength = (windowLength - 1) / 2;

            switch (padding)
            {
                case Padding.None:
                    return delegate(Vector<double> signal)
                    {
                        Require.ArgumentNotNull(signal, "signal");

                        double[] result = new double[signal.Length];

                        double sum = 0;
                        int i = 0;
                        for (; i < halfWindowLength; i++)
                        {
                            sum += signal[i];
                        }
                        for (i = 0; i <= halfWindowLength; i++)
                        {
                            sum += signal[i + halfWindowLength];
                            result[i] = sum / (i + halfWindowLength + 1);
                        }
                        for (; i < signal.Length - halfWindowLength; i++)
                        {
                            sum += signal[i + halfWindowLength];
                            sum -= signal[i - halfWindowLength - 1];
                            result[i] = sum / windowLength;
                        }
                        for (; i < signal.Length; i++)
                        {
                            sum -= signal[i - halfWindowLength - 1];
                            result[i] = sum
                                / (halfWindowLength + signal.Length - i);
                        }
                        return ArrayMath.ToVector(result, ArrayMutability.MutableStructure);
                    };

                default:
                    return delegate(Vector<double> signal)
                    {
                        Require.ArgumentNotNull(signal, "signal");

                        double[] result = new double[signal.Length];
                        var paddedSignal = PadSignal(
                            signal,
                            padding,
                            windowLength,
                            paddedValue);

                        double sum = 0;
                        for (int i = 0; i < windowLength; i++)
                        {
                            sum += paddedSignal[i];
                        }
                        result[0] = sum / windowLength;

                        for (int i = 1; i < signal.Length; i++)
                        {
                            sum += paddedSignal[i + windowLength - 1];
                            sum -= paddedSignal[i - 1];
                            result[i] = sum / windowLength;
                        }

                        return ArrayMath.ToVector(result, ArrayMutability.MutableStructure);
                    };
            }
        }

        #endregion

        #region Lowess and Loess smoothers

        static int GetWindowLength(Vector<double> signal, double smoothingFactor)
        {
            // The window is the fraction of the signal length rounded up. A factor of 0.3 on 25
            // points gives 8, because 7.5 rounds up.
            return (int)Math.Ceiling(smoothingFactor * signal.Length);
        }

        /// <summary>
        /// Returns a variable weighted window function for use with the
        /// Locally Weighted Scatter Plot Smoothing (LOWESS) algorithm.
        /// </summary>
        /// <param name="windowLength">The span of the window.</param>
        /// <param name="robustSteps">The number of robustness steps.</param>
        /// <param name="delta">The minimum interval within which the value is
        /// linearly interpolated instead of being explicitly calculated.</param>
        /// <returns>A method that takes a signal to smooth.</returns>
        /// <remarks>
        /// <para>
        /// This function creates a LOWESS smoother that assumes the input values
        /// are evenly spaced regularly ascending. If this is not the case, use the
        /// <see cref="LowessScatterSmoother"/> instead.
        /// </para>
        /// <para>
        /// The method provides locally weighted linear regression. The number
        /// of points used in each weighted fit is the same and is set by
        /// the window length.
        /// </para>
        /// <para>
        /// Each smoothed value, S(X), is determined by neighboring data points
        /// defined by the window, typically centered around X. A local polynomial
        /// regression is computed and S(X) is the value of the polynomial at X.
        /// Using only the neighboring data points to compute each S(X) is what makes
        /// this a local procedure. The localness of the procedure is also contributed
        /// to by the fact that points inside the window are weighted (via the tricube
        /// function) so that points near the middle of the window have greater
        /// weight.
        /// </para>
        /// </remarks>
        public static Func<Vector<double>, Vector<double>> LowessSmoother(
            int windowLength,
            int robustSteps = 0,
            double delta = 0.0)
        {
            // This entry point does not check that windowLength is odd, unlike LoessSmoother.
            return CreateLowessSmoother(windowLength, 1, robustSteps, delta);
        }

        /// <summary>
        /// Returns a variable weighted window function for use with the
        /// Locally Weighted Scatter Plot Smoothing (LOWESS) algorithm
        /// with quadratic fits.
        /// </summary>
        /// <param name="windowLength">The span of the window.</param>
        /// <param name="robustSteps">The number of robustness steps.</param>
        /// <param name="delta">The minimum interval within which the value is
        /// linearly interpolated instead of being explicitly calculated.</param>
        /// <returns>A method that takes a signal to smooth.</returns>
        /// <remarks>
        /// <para>
        /// This function creates a LOWESS smoother that assumes the input values
        /// are evenly spaced regularly ascending. If this is not the case, use the
        /// <see cref="LoessScatterSmoother"/> instead.
        /// </para>
        /// <para>
        /// The method provides locally weighted quadratic regression. The number
        /// of points used in each weighted fit is the same and is set by
        /// the window length.
        /// </para>
        /// <para>
        /// Each smoothed value, S(X), is determined by neighboring data points
        /// defined by the window, typically centered around X. A local polynomial
        /// regression is computed and S(X) is the value of the polynomial at X.
        /// Using only the neighboring data points to compute each S(X) is what makes
        /// this a local procedure. The localness of the procedure is also contributed
        /// to by the fact that points inside the window are weighted (via the tricube
        /// function) so that points near the middle of the window have greater
        /// weight.
        /// </para>
        /// </remarks>
        public static Func<Vector<double>, Vector<double>> LoessSmoother(
            int windowLength,
            int robustSteps = 0,
            double delta = 0.0)
        {
            Require.ArgumentGreaterOrEqual(windowLength, 0, "windowLength");
            if ((windowLength & 1) == 0)
                throw new ArgumentOutOfRangeException(
                    "windowLength", "The window length must be odd.");

            return CreateLowessSmoother(windowLength, 2, robustSteps, delta);
        }

        /// <summary>
        /// Gets a smoothed signal using the LOWESS (locally weighted scatter plot smoothing)
        /// algorithm.
        /// </summary>
        /// <param name="signal">The signal to smooth.</param>
        /// <param name="smoothingFactor">The proportion of the samples
        /// (0 to 1) that is to be used in the calculation of each point in the smoothed data series.</param>
        /// <param name="robustSteps">The number of robustness steps. Each robustness
        /// step adds to the running time of the algorithm.</param>
        /// <param name="delta">A value that specifies a distance for adjacent
        /// equal values of x, below which the corresponding filtered value will
        /// simply be taken along the line that connects them rather than being
        /// calculated.</param>
        /// <returns>A filtered vector of the same length as the input.</returns>
        /// <remarks>
        /// <para>
        /// This method assumes the value arguments of the signal are regularly
        /// spaced and ascending. Use the
        /// <see cref="Lowess(Vector{double}, Vector{double}, double, int, double)"/> function
        /// if this is not the case.
        /// </para>
        /// <para>
        /// The method provides locally weighted linear regression. The number
        /// of points used in each weighted fit is the same and is set to match
        /// the user-specified smoothing factor (also called the span).
        /// </para>
        /// </remarks>
        public static Vector<double> Lowess(Vector<double> signal, double smoothingFactor,
            int robustSteps = 0, double delta = 0.0)
        {
            Require.ArgumentNotNull(signal, "signal");

            return Lowess(
                Vector.CreateRange(signal.Length, ArrayMutability.Immutable),
                signal,
                GetWindowLength(signal, smoothingFactor), 1, robustSteps, delta);
        }

        /// <summary>
        /// Gets a smoothed signal using the LOWESS (locally weighted scatter plot smoothing)
        /// algorithm.
        /// </summary>
        /// <param name="signal">The signal to smooth.</param>
        /// <param name="windowLength">The window span in number of samples to use
        /// for each smoothed value.</param>
        /// <param name="robustSteps">The number of robustness steps. Each robustness
        /// step adds to the running time of the algorithm.</param>
        /// <param name="delta">A value that specifies a distance for adjacent
        /// equal values of x, below which the corresponding filtered value will
        /// simply be taken along the line that connects them rather than being
        /// calculated.</param>
        /// <returns>A filtered vector of the same length as the input.</returns>
        /// <remarks>
        /// <para>
        /// This method assumes the value arguments of the signal are regularly
        /// spaced and ascending. Use the
        /// <see cref="Lowess(Vector{double}, Vector{double}, int, int, double)"/> function
        /// if this is not the case.
        /// </para>
        /// <para>
        /// The method provides locally weighted linear regression. The number
        /// of points used in each weighted fit is the same and is set by
        /// the window length.
        /// </para>
        /// </remarks>
        public static Vector<double> Lowess(Vector<double> signal, int windowLength,
            int robustSteps = 0, double delta = 0.0)
        {
            Require.ArgumentNotNull(signal, "signal");

            return Lowess(
                Vector.CreateRange(signal.Length, ArrayMutability.Immutable),
                signal,
                windowLength,
                1,
                robustSteps,
                delta);
        }

        /// <summary>
        /// Gets a smoothed signal using the LOWESS (locally weighted scatter plot smoothing)
        /// algorithm with quadratic fits.
        /// </summary>
        /// <param name="signal">The signal to smooth.</param>
        /// <param name="windowLength">The window span in number of samples to use
        /// for each smoothed value. This must be an odd number.</param>
        /// <param name="robustSteps">The number of robustness steps. Each robustness
        /// step adds to the running time of the algorithm.</param>
        /// <param name="delta">A value that specifies a distance for adjacent
        /// equal values of x, below which the corresponding filtered value will
        /// simply be taken along the line that connects them rather than being
        /// calculated.</param>
        /// <returns>A filtered vector of the same length as the input.</returns>
        /// <remarks>
        /// <para>
        /// This method assumes the value arguments of the signal are regularly
        /// spaced and ascending. Use the
        /// <see cref="Loess(Vector{double}, Vector{double}, int, int, double)"/> function
        /// if this is not the case.
        /// </para>
        /// <para>
        /// The method provides locally weighted quadratic regression. The number
        /// of points used in each weighted fit is the same and is set by
        /// the window length.
        /// </para>
        /// </remarks>
        public static Vector<double> Loess(Vector<double> signal, int windowLength,
            int robustSteps = 0, double delta = 0.0)
        {
            Require.ArgumentNotNull(signal, "signal");
            Require.ArgumentGreaterOrEqual(windowLength, 0, "windowLength");
            if ((windowLength & 1) == 0)
                throw new ArgumentOutOfRangeException(
                    "windowLength", "The window length must be odd.");

            return Lowess(
                Vector.CreateRange(signal.Length, ArrayMutability.Immutable),
                signal,
                windowLength,
                2,
                robustSteps,
                delta);
        }

        /// <summary>
        /// Gets a smoothed signal using the LOWESS (locally weighted scatter plot smoothing)
        /// algorithm with quadratic fits.
        /// </summary>
        /// <param name="signal">The signal to smooth.</param>
        /// <param name="smoothingFactor">The proportion of the samples
        /// (0 to 1) that is to be used in the calculation of each point in the smoothed data series.</param>
        /// <param name="robustSteps">The number of robustness steps. Each robustness
        /// step adds to the running time of the algorithm.</param>
        /// <param name="delta">A value that specifies a distance for adjacent
        /// equal values of x, below which the corresponding filtered value will
        /// simply be taken along the line that connects them rather than being
        /// calculated.</param>
        /// <returns>A filtered vector of the same length as the input.</returns>
        /// <remarks>
        /// <para>
        /// This method assumes the value arguments of the signal are regularly
        /// spaced and ascending. Use the
        /// <see cref="Loess(Vector{double}, Vector{double}, double, int, double)"/> function
        /// if this is not the case.
        /// </para>
        /// <para>
        /// The method provides locally weighted quadratic regression. The number
        /// of points used in each weighted fit is the same and is set to match
        /// the user-specified smoothing factor (also called the span).
        /// </para>
        /// </remarks>
        public static Vector<double> Loess(Vector<double> signal, double smoothingFactor,
            int robustSteps = 0, double delta = 0.0)
        {
            Require.ArgumentNotNull(signal, "signal");

            return Lowess(
                Vector.CreateRange(signal.Length, ArrayMutability.Immutable),
                signal,
                GetWindowLength(signal, smoothingFactor), 2, robustSteps, delta);
        }

        /// <summary>
        /// Returns a variable weighted window function for use with the
        /// Locally Weighted Scatter Plot Smoothing (LOWESS) algorithm.
        /// </summary>
        /// <param name="windowLength">The span of the window, in samples.</param>
        /// <param name="robustSteps">The number of robustness steps.</param>
        /// <param name="delta">The minimum interval within which the value is
        /// linearly interpolated instead of being explicitly calculated.</param>
        /// <returns>A method that takes the x values and the signal to smooth.</returns>
        public static Func<Vector<double>, Vector<double>, Vector<double>>
            LowessScatterSmoother(
            int windowLength,
            int robustSteps = 0,
            double delta = 0.0)
        {
            return CreateLowessScatterSmoother(windowLength, 1, robustSteps, delta);
        }

        /// <summary>
        /// Returns a variable weighted window function for use with the
        /// Locally Weighted Scatter Plot Smoothing (LOWESS) algorithm
        /// with quadratic fits.
        /// </summary>
        /// <param name="windowLength">The span of the window, in samples.</param>
        /// <param name="robustSteps">The number of robustness steps.</param>
        /// <param name="delta">The minimum interval within which the value is
        /// linearly interpolated instead of being explicitly calculated.</param>
        /// <returns>A method that takes the x values and the signal to smooth.</returns>
        public static Func<Vector<double>, Vector<double>, Vector<double>>
            LoessScatterSmoother(
            int windowLength,
            int robustSteps = 0,
            double delta = 0.0)
        {
            return CreateLowessScatterSmoother(windowLength, 2, robustSteps, delta);
        }

        /// <summary>
        /// Gets a smoothed signal using the LOWESS (locally weighted scatter plot smoothing)
        /// algorithm.
        /// </summary>
        /// <param name="x">A vector of the independent axis values corresponding
        /// to the signal values in ascending order.</param>
        /// <param name="signal">The signal to smooth.</param>
        /// <param name="smoothingFactor">The proportion of the samples
        /// (0 to 1) that is to be used in the calculation of each point in the smoothed data series.</param>
        /// <param name="robustSteps">The number of robustness steps. Each robustness
        /// step adds to the running time of the algorithm.</param>
        /// <param name="delta">A value that specifies a distance for adjacent
        /// equal values of x, below which the corresponding filtered value will
        /// simply be taken along the line that connects them rather than being
        /// calculated.</param>
        /// <returns>A filtered vector of the same length as the input.</returns>
        public static Vector<double> Lowess(
            Vector<double> x,
            Vector<double> signal,
            double smoothingFactor,
            int robustSteps = 0,
            double delta = 0.0)
        {
            return Lowess(
                x,
                signal,
                GetWindowLength(signal, smoothingFactor),
                1,
                robustSteps,
                delta);
        }

        /// <summary>
        /// Gets a smoothed signal using the LOWESS (locally weighted scatter plot smoothing)
        /// algorithm.
        /// </summary>
        /// <param name="x">A vector of the independent axis values corresponding
        /// to the signal values in ascending order.</param>
        /// <param name="signal">The signal to smooth.</param>
        /// <param name="windowLength">The window span in number of samples to use
        /// for each smoothed value.</param>
        /// <param name="robustSteps">The number of robustness steps. Each robustness
        /// step adds to the running time of the algorithm.</param>
        /// <param name="delta">A value that specifies a distance for adjacent
        /// equal values of x, below which the corresponding filtered value will
        /// simply be taken along the line that connects them rather than being
        /// calculated.</param>
        /// <returns>A filtered vector of the same length as the input.</returns>
        public static Vector<double> Lowess(
            Vector<double> x,
            Vector<double> signal,
            int windowLength,
            int robustSteps = 0,
            double delta = 0.0)
        {
            return Lowess(x, signal, windowLength, 1, robustSteps, delta);
        }

        /// <summary>
        /// Gets a smoothed signal using the Loess (locally weighted scatter plot smoothing)
        /// algorithm.
        /// </summary>
        /// <param name="x">A vector of the independent axis values corresponding
        /// to the signal values in ascending order.</param>
        /// <param name="signal">The signal to smooth.</param>
        /// <param name="windowLength">The window span in number of samples to use
        /// for each smoothed value. This is typically an odd number.</param>
        /// <param name="robustSteps">The number of robustness steps. Each robustness
        /// step adds to the running time of the algorithm.</param>
        /// <param name="delta">A value that specifies a distance for adjacent
        /// equal values of x, below which the corresponding filtered value will
        /// simply be taken along the line that connects them rather than being
        /// calculated.</param>
        /// <returns>A filtered vector of the same length as the input.</returns>
        /// <remarks>
        /// <para>
        /// The method provides locally weighted quadratic regression. The number
        /// of points used in each weighted fit is the same and is set by
        /// the window length.
        /// </para>
        /// </remarks>
        public static Vector<double> Loess(
            Vector<double> x,
            Vector<double> signal,
            int windowLength,
            int robustSteps = 0,
            double delta = 0.0)
        {
            return Lowess(x, signal, windowLength, 2, robustSteps, delta);
        }

        /// <summary>
        /// Gets a smoothed signal using the Loess (locally weighted scatter plot smoothing)
        /// algorithm with quadratic fits.
        /// </summary>
        /// <param name="x">A vector of the independent axis values corresponding
        /// to the signal values in ascending order.</param>
        /// <param name="signal">The signal to smooth.</param>
        /// <param name="smoothingFactor">The proportion of the samples
        /// (0 to 1) that is to be used in the calculation of each point in the smoothed data series.</param>
        /// <param name="robustSteps">The number of robustness steps. Each robustness
        /// step adds to the running time of the algorithm.</param>
        /// <param name="delta">A value that specifies a distance for adjacent
        /// equal values of x, below which the corresponding filtered value will
        /// simply be taken along the line that connects them rather than being
        /// calculated.</param>
        /// <returns>A filtered vector of the same length as the input.</returns>
        /// <remarks>
        /// <para>
        /// The method provides locally weighted quadratic regression. The number
        /// of points used in each weighted fit is the same and is set to match
        /// the user-specified smoothing factor (also called the span).
        /// </para>
        /// </remarks>
        public static Vector<double> Loess(Vector<double> x, Vector<double> signal,
            double smoothingFactor,
            int robustSteps = 0, double delta = 0.0)
        {
            return Lowess(
                x,
                signal,
                GetWindowLength(signal, smoothingFactor),
                2,
                robustSteps,
                delta);
        }

        static Func<Vector<double>, Vector<double>> CreateLowessSmoother(
            int windowLength,
            int degree,
            int robustSteps = 0,
            double delta = 0)
        {
            return delegate(Vector<double> signal)
            {
                Require.ArgumentNotNull(signal, "signal");

                return Lowess(
                    Vector.CreateRange(signal.Length, ArrayMutability.Immutable),
                    signal,
                    windowLength,
                    degree,
                    robustSteps,
                    delta);
            };
        }

        static Func<Vector<double>, Vector<double>, Vector<double>> CreateLowessScatterSmoother(
            int windowLength,
            int degree,
            int robustSteps = 0,
            double delta = 0)
        {
            return delegate(Vector<double> x, Vector<double> signal)
            {
                return Lowess(x, signal, windowLength, degree, robustSteps, delta);
            };
        }

        static Vector<double> Lowess(
            Vector<double> x,
            Vector<double> signal,
            int windowLength,
            int degree,
            int robustSteps = 0,
            double delta = 0)
        {
            // x and signal must have the same length, because each index pairs an abscissa with a
            // value.
            Require.ArgumentVectorsCompatible(x, "x", signal, "signal");

            int n = x.Length;

            DenseVector<double> result = Vector.Create<double>(x.Length);

            // With a single point the result is that point. An empty input reaches signal[0] here.
            if (n < 2)
            {
                result[0] = signal[0];
                return result;
            }

            Vector<double> y = signal;
            DenseVector<double> rw = Vector.Create<double>(n);
            DenseVector<double> rweights = Vector.Create<double>(n);
            // There are robustSteps + 1 passes in all. The first is unweighted, and later passes
            // use the bisquare weights computed from the previous residuals.
            for (int robustIterationCount = 1;
                robustIterationCount <= robustSteps + 1;
                robustIterationCount++)
            {
                int x1 = 0;
                // The window covers indices [x1, x2). It starts at the left end and contains
                // windowLength points.
                int x2 = windowLength;

                // If there are zero residual weights, enlarge the window
                // to cover additional points
                if (robustIterationCount > 1)
                {
                    // When some points have zero weight, the window grows by one for each of them,
                    // so the fit still has windowLength points that carry weight.
                    for (int i = x1; i < x2; i++)
                    {
                        if (rweights[i] == 0)
                        {
                            x2++;
                            if (x2 == n)
                                break;
                        }
                    }
                    x2 = Math.Min(x2, n);
                }

                int leftIndex = -1;
                int i3 = 0;
                while (true)
                {
                    // The window slides right while that brings it closer to x[i3], meaning the
                    // left point is farther away than the next point on the right. It stops at the
                    // right end.
                    while (x2 < n)
                    {
                        double dist1 = x[i3] - x[x1];
                        double dist2 = x[x2] - x[i3];
                        if (!(dist1 > dist2))
                            break;
                        x1 += 1;
                        x2 += 1;

                        if (robustIterationCount > 1)
                        {
                            // Points with zero weight are skipped at both edges. The left loop has
                            // no bound check and relies on a nonzero weight somewhere to its
                            // right.
                            while (rweights[x1] == 0)
                                x1 += 1;

                            while (x2 < n && rweights[x2] == 0)
                                x2 += 1;
                        }
                    }

                    // Points x[i] in [x1, x2) are used to smooth y[i3]
                    double ys;
                    if (LowessEstimator(
                        degree, x, y, x[i3], x1, x2, rw, robustIterationCount > 1, rweights,
                        out ys))
                    {
                        result[i3] = ys;
                    }
                    else
                    {
                        // If the estimator finds no weight in the window, the raw value is kept.
                        result[i3] = y[i3];
                    }

                    // Points skipped because they fall within delta are filled by linear
                    // interpolation between the last two fitted points.
                    if (leftIndex + 1 < i3)
                    {
                        double denominator = x[i3] - x[leftIndex];
                        for (int i = leftIndex; i < i3; i++)
                        {
                            double delined = (x[i] - x[leftIndex]) / denominator;
                            result[i] = delined * result[i3] + (1 - delined) * result[leftIndex];
                        }
                    }

                    leftIndex = i3;
                    // Points no farther than delta beyond the current fit are not fitted
                    // separately. Points with exactly the same x copy its value.
                    double threshold = x[leftIndex] + delta;
                    int i4 = i3;
                    while (i4 < n)
                    {
                        if (x[i4] > threshold)
                            break;

                        if (x[i4] == x[leftIndex])
                        {
                            result[i4] = result[leftIndex];
                            leftIndex = i4;
                        }
                        i4++;
                    }
                    // The next fitted point is the last one within delta, or the one right after
                    // leftIndex, whichever is later. This guarantees progress.
                    i3 = Math.Max(leftIndex + 1, i4 - 1);

                    if (leftIndex + 1 >= n)
                        break;
                }

                // rw takes the residuals y - result, which are used for the next robustness
                // weights. Later rw is reused as scratch space for the fit weights.
                Vector.SubtractInto(y, result, rw);

                // The last pass stops here, after the fit, so its residual weights are never
                // computed.
                if (robustIterationCount > robustSteps)
                    break;

                Vector.AbsInto(rw, rweights);
                rweights.SortInPlace();
                // m1 and m2 are the two middle ranks, 1-based. Their average is the median
                // absolute residual, so r is six times that median. For n = 10, m1 = 6 and m2 = 5.
                int m1 = 1 + n / 2;
                int m2 = n - m1 + 1;
                double r = 3 * (rweights[m1 - 1] + rweights[m2 - 1]);
                // Residuals below 0.1% of r get full weight, and those above 99.9% get zero. This
                // avoids evaluating the bisquare where it is close to 1 or 0.
                double r1 = 0.999 * r;
                double r0 = 0.001 * r;
                for (int i = 0; i < n; i++)
                {
                    double ri = Math.Abs(rw[i]);
                    if (ri <= r0)
                    {
                        rweights[i] = 1;
                    }
                    else
                    {
                        if (ri > r1)
                        {
                            rweights[i] = 0;
                        }
                        else
                        {
                            // The bisquare weight is (1 - (r_i / r)^2)^2.
                            rweights[i] = Elementary.Pow(1 - Elementary.Pow(ri / r, 2), 2);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an estimate smoothed by local polynomial regression fitted
        /// using weighted least squares.
        /// </summary>
        /// <param name="deg">An integer specifying the degree.</param>
        /// <param name="x">A vector of x-axis values corresponding to the values
        /// in the signal.</param>
        /// <param name="y">A vector of signal values.</param>
        /// <param name="xi">A value along the x-axis for which a smoothed value is to
        /// be returned.</param>
        /// <param name="i1">A value giving the index of the nearest x value to the
        /// left of <paramref name="xi"/> to consider.</param>
        /// <param name="i2">A value giving the index of the nearest x value to the
        /// right of <paramref name="xi"/> to consider.</param>
        /// <param name="rw">A vector that receives the weights of the points
        /// in the fit.</param>
        /// <param name="weight">Set to true to take point weights into account.</param>
        /// <param name="masses">A vector of point masses or weights, if applicable.</param>
        /// <param name="ys">A smoothed data value.</param>
        /// <returns><see langword="true"/> if an estimate could be computed;
        /// otherwise <see langword="false"/>.</returns>
        static bool LowessEstimator(
            int deg,
            Vector<double> x,
            Vector<double> y,
            double xi,
            int i1,
            int i2,
            Vector<double> rw,
            bool weight,
            Vector<double> masses,
            out double ys)
        {
            ys = 0;

            int n = x.Length;

            // Determine the size of the influence window
            double range = x[n - 1] - x[0];
            // h is the distance from xi to the farther end of the window. The tricube weights fall
            // to zero at that distance.
            double h = Math.Max(xi - x[i1], x[i2 - 1] - xi);
            double h9 = 0.999 * h;
            double h1 = 0.001 * h;
            double a = 0;
            int j = i1;
            // The scan starts at i1 and carries on past i2 while points stay within 0.999·h, so
            // ties with equal x beyond the window are included.
            for (; j < n; j++)
            {
                rw[j] = 0;
                double r = Math.Abs(x[j] - xi);
                if (r <= h9)
                {
                    if (r > h1)
                    {
                        // The tricube weight is (1 - (r/h)^3)^3. Points within 0.1% of h are
                        // simply given weight 1.
                        rw[j] = Elementary.Pow(1 - Elementary.Pow(r / h, 3), 3);
                    }
                    else
                    {
                        rw[j] = 1;
                    }

                    if (weight)
                        rw[j] *= masses[j];

                    a += rw[j];
                }
                else if (x[j] > xi)
                    break;
            }

            // j2 is the index of the first point beyond the smoothing window,
            // or the number of points
            int j2 = j;

            // If the weights for all points in the window are zero,
            // no estimate can be computed
            if (a <= 0)
            {
                return false;
            }
            else
            {
                // The weights are normalised to sum to 1, so the fallback weighted mean below
                // needs no further division.
                for (j = i1; j < j2; j++)
                    rw[j] /= a;
            }

            if (h > 0)
            {
                // Windows with fewer than 3 effective points cannot support a quadratic, so they
                // fall back to the linear fit.
                if (deg == 1 || j2 - i1 < 3)
                {
                    // Weighted linear regression
                    double sumWts = 0;
                    for (j = i1; j < j2; j++)
                    {
                        sumWts += rw[j] * x[j];
                    }

                    // sumWts is the weighted mean of x. factor is the offset of xi from that mean.
                    double factor = xi - sumWts;
                    double sumWts2 = 0;
                    for (j = i1; j < j2; j++)
                        sumWts2 += rw[j] * Elementary.Pow(x[j] - sumWts, 2);

                    // When the weighted spread of x is negligible compared with the overall x
                    // range, the slope correction is skipped and the weighted mean is used.
                    if ((Math.Sqrt(sumWts2) > 0.001 * range))
                    {
                        factor /= sumWts2;
                        for (j = i1; j < j2; j++)
                            rw[j] *= 1 + factor * (x[j] - sumWts);
                    }
                }
                else
                {
                    // Weighted quadratic regression
                    double sumWts = 0;
                    for (j = i1; j < j2; j++)
                    {
                        double wt = rw[j];
                        double xj = x[j];
                        sumWts += wt * xj;
                    }

                    // All moments are centred on the weighted mean of x, which keeps the normal
                    // equations better conditioned.
                    double sumDx2 = 0, sumDx3 = 0, sumDx4 = 0;
                    double sumWtYDx = 0;
                    double sumYDx = 0;
                    double sumWtY = 0;
                    for (j = i1; j < j2; j++)
                    {
                        double wt = rw[j];
                        double dx = x[j] - sumWts;
                        double dx2 = dx * dx;
                        sumDx2 += wt * dx2;
                        sumDx3 += wt * dx2 * dx;
                        sumDx4 += wt * dx2 * dx2;
                        double yj = y[j];
                        sumWtY += wt * yj;
                        sumYDx += wt * dx * yj;
                        sumWtYDx += wt * dx2 * yj;
                    }

                    double a11 = sumDx4 - sumDx2 * sumDx2;
                    double a12 = sumDx3;
                    double a21 = sumDx3;
                    double a22 = sumDx2;
                    double det = a11 * a22 - a21 * a12;
                    // The sixth root puts the determinant on the same scale as x. A near-singular
                    // system falls through to the weighted mean.
                    if (Math.Pow(Math.Abs(det), 1.0 / 6) >= 1e-3 * range)
                    {
                        double b1 = sumWtYDx - sumDx2 * sumWtY;
                        double b2 = sumYDx;
                        double quadratic = (b1 * a22 - b2 * a12) / det;
                        double linear = -(b1 * a21 - b2 * a11) / det;
                        // Because the weights sum to 1 and the first moment is zero after
                        // centring, the intercept is mean(y) - quadratic·sumDx2.
                        double constant = sumWtY - quadratic * sumDx2;

                        xi -= sumWts;
                        ys = (quadratic * xi + linear) * xi + constant;
                        return true;
                    }
                }
            }

            // This gives the weighted mean, or, on the linear path, the regression value through
            // the reshaped weights.
            ys = 0;
            for (j = i1; j < j2; j++)
            {
                ys += rw[j] * y[j];
            }
            return true;
        }

        #endregion
    }
}
