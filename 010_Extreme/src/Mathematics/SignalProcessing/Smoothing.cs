/*
 * Smooths a sampled signal, or takes a derivative of it, with Savitzky-Golay filter coefficients
 * or a centered moving average over an odd-length window. Each method handles the ends in one of
 * two ways. Without padding, it uses only windows that lie inside the signal. With padding,
 * PadSignal extends the signal by half a window on each side, and one full window then slides
 * along the padded copy. Either way, the result is a new vector with one value per input sample.
 */
namespace Extreme.Mathematics.SignalProcessing
{
    public static class Smoothing
    {
        /// <summary>
        /// Returns a vector of length n + windowLength - 1 that holds the signal at offset
        /// halfWindow. The window that starts at padded index i is therefore centered on signal[i].
        /// The halfWindow cells at each end are filled by the chosen rule.
        /// </summary>
        static Extreme.Mathematics.LinearAlgebra.DenseVector<double> PadSignal(Vector<double> signal, Padding padding, int windowLength, double paddedValue)
        {
            var halfWindow = (windowLength - 1) / 2;
            var padded = Vector.Create<double>(signal.Length + windowLength - 1);
            signal.CopyTo(padded, halfWindow);

            switch (padding)
            {
                case Padding.Constant:
                    for (int index = 0; index < halfWindow; index++)
                    {
                        padded[index] = paddedValue;
                        padded[padded.Length - 1 - index] = paddedValue;
                    }
                    break;
                // Mirror reflects without repeating the edge sample: padded[2h - i] holds signal[h
                // - i]. With h = 2 and n = 10, the left end reads signal[2], signal[1] and the
                // right end reads signal[8], signal[7].
                case Padding.Mirror:
                    for (int index = 0; index < halfWindow; index++)
                    {
                        padded[index] = padded[windowLength - 1 - index];
                        padded[padded.Length - 1 - index] = padded[padded.Length - windowLength + index];
                    }
                    break;
                // Periodic wraps around. With h = 2 and n = 10, the left end gets signal[8],
                // signal[9] and the right end gets signal[0], signal[1]. Every read here comes
                // from the copied signal region, which the writes to the ends never touch.
                case Padding.Periodic:
                    for (int index = 0; index < halfWindow; index++)
                    {
                        padded[index] = padded[signal.Length + index];
                        padded[padded.Length - 1 - index] = padded[windowLength - 2 - index];
                    }
                    break;
                case Padding.Nearest:
                    var first = signal[0];
                    var last = signal[signal.Length - 1];
                    for (int index = 0; index < halfWindow; index++)
                    {
                        padded[index] = first;
                        padded[padded.Length - 1 - index] = last;
                    }
                    break;
            }
            return padded;
        }

        public static Vector<double> SavitskyGolay(Vector<double> signal, int windowLength, int order, int derivative = 0, Padding padding = Padding.None, double paddedValue = 0)
        {
            CC.O(signal, "signal");
            if (windowLength < 0)
                throw new System.ArgumentOutOfRangeException("windowLength");
            // Negative lengths fail first, then even ones, including zero, so (windowLength - 1) /
            // 2 is exact.
            if ((windowLength & 1) == 0)
                throw new System.ArgumentOutOfRangeException("windowLength", "The window length must be odd.");
            if (order < 0)
                throw new System.ArgumentOutOfRangeException("order");
            if (derivative < 0 || derivative > order)
                throw new System.ArgumentOutOfRangeException("derivative");

            var halfWindow = (windowLength - 1) / 2;
            var result = Vector.Create<double>(signal.Length);
            // DotProduct multiplies the first windowLength entries of the two slices, and
            // advancing the window with From(1) moves its start by one sample.
            var operations = Extreme.Mathematics.LinearAlgebra.Implementation.CoreImplementations<double>.LinearAlgebra;

            Extreme.Collections.ArraySlice<double> coefficients, window;

            if (padding == Padding.None)
            {
                var dense = signal.AsDenseVector();
                window = dense.Storage;
                // The first halfWindow outputs have no centered window, so they use the first
                // windowLength samples with coefficients for the off-center position index. With
                // windowLength 5, outputs 0 and 1 use positions 0 and 1 of samples 0..4.
                for (int index = 0; index < halfWindow; index++)
                {
                    coefficients = Extreme.Statistics.Stats.GetSavitskyGolayCoefficients(windowLength, order, index, derivative).AsDenseVector().Storage;
                    result[index] = operations.DotProduct(windowLength, coefficients, window);
                }

                coefficients = Extreme.Statistics.Stats.GetSavitskyGolayCoefficients(windowLength, order, halfWindow, derivative).AsDenseVector().Storage;
                // Interior outputs share the center coefficients while the window slides, so
                // output index sees samples index - h through index + h.
                for (int index = halfWindow; index < signal.Length - halfWindow; index++)
                {
                    result[index] = operations.DotProduct(windowLength, coefficients, window);
                    window = window.From(1);
                }

                var storage = dense.Storage;
                // The window is reset to the last full window. Output n - 1 - index sits at
                // position windowLength - 1 - index of it: with n = 10 and windowLength 5, outputs
                // 9 and 8 use positions 4 and 3 of samples 5..9. These steps rely on the signal
                // being at least windowLength long.
                window = storage.From(signal.Length - windowLength);
                for (int index = 0; index < halfWindow; index++)
                {
                    coefficients = Extreme.Statistics.Stats.GetSavitskyGolayCoefficients(windowLength, order, windowLength - 1 - index, derivative).AsDenseVector().Storage;
                    result[signal.Length - 1 - index] = operations.DotProduct(windowLength, coefficients, window);
                }
            }
            else
            {
                var padded = PadSignal(signal, padding, windowLength, paddedValue);
                window = padded.Storage;
                // In the padded copy, the window at offset index is centered on signal[index], so
                // one coefficient set serves every output.
                coefficients = Extreme.Statistics.Stats.GetSavitskyGolayCoefficients(windowLength, order, halfWindow, derivative).AsDenseVector().Storage;
                for (int index = 0; index < signal.Length; index++)
                {
                    result[index] = operations.DotProduct(windowLength, coefficients, window);
                    window = window.From(1);
                }
            }

            return result;
        }

        public static Vector<double> MovingAverage(Vector<double> signal, int windowLength, Padding padding = Padding.None, double paddedValue = 0)
        {
            CC.O(signal, "signal");
            if (windowLength < 0)
                throw new System.ArgumentOutOfRangeException("windowLength");
            if ((windowLength & 1) == 0)
                throw new System.ArgumentOutOfRangeException("windowLength", "The window length must be odd.");

            var halfWindow = (windowLength - 1) / 2;
            var result = Vector.Create<double>(signal.Length);
            if (padding == Padding.None)
            {
                // A running sum is kept, and near the ends it is divided by the number of samples
                // actually in the window.
                var sum = 0.0;
                for (int index = 0; index < halfWindow; index++)
                    sum += signal[index];

                // With h = 2, result[0] averages signal[0..2] over 3 samples, result[1] averages
                // over 4, and result[2] averages over all 5.
                for (int index = 0; index <= halfWindow; index++)
                {
                    sum += signal[index + halfWindow];
                    result[index] = sum / (index + halfWindow + 1);
                }

                for (int index = halfWindow + 1; index < signal.Length - halfWindow; index++)
                {
                    sum += signal[index + halfWindow];
                    sum -= signal[index - halfWindow - 1];
                    result[index] = sum / windowLength;
                }

                // The divisor h + n - index counts the samples left. With n = 10 and h = 2, index
                // 8 averages signal[6..9] over 4 and index 9 averages signal[7..9] over 3.
                for (int index = signal.Length - halfWindow; index < signal.Length; index++)
                {
                    sum -= signal[index - halfWindow - 1];
                    result[index] = sum / (halfWindow + signal.Length - index);
                }
            }
            else
            {
                var padded = PadSignal(signal, padding, windowLength, paddedValue);
                // The first windowLength padded values form the window centered on signal[0]. Each
                // later step adds padded[index + windowLength - 1] and drops padded[index - 1].
                var paddedSum = 0.0;
                for (int index = 0; index < windowLength; index++)
                    paddedSum += padded[index];
                result[0] = paddedSum / windowLength;
                for (int index = 1; index < signal.Length; index++)
                {
                    paddedSum += padded[index + windowLength - 1];
                    paddedSum -= padded[index - 1];
                    result[index] = paddedSum / windowLength;
                }
            }

            return result;
        }
    }
}
