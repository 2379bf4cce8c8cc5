#region Using directives

using System;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
#endregion

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Represents a windowing function for spectral analysis.
    /// </summary>
    public class WindowFunction
    {
        int length;
        Vector<double> coefficients;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowFunction"/> class
        /// for the specified length, using the given function.
        /// </summary>
        /// <param name="length">Length of the window function.</param>
        /// <param name="coefficientFunction">A function to use for generating the coefficients.</param>
        /// <param name="sampling">A <see cref="WindowSampling"/> value indicating
        /// how the coefficient function is sampled over the window.</param>
        public WindowFunction(int length, Func<int, double> coefficientFunction,
            WindowSampling sampling)
        {
            if (length <= 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            Require.ArgumentNotNull(coefficientFunction, "coefficientFunction");

            this.length = length;
            // The function is called once for each index from 0 to length - 1. A periodic window
            // is not symmetric, so no half is mirrored.
            coefficients = Vector.Create<double>(length, coefficientFunction,
                ArrayMutability.MutableValues);
        }

        #region Public properties

        /// <summary>
        /// Gets the length of the window function.
        /// </summary>
        public int Length
        {
            get
            {
                return length;
            }
        }

        #endregion

        /// <summary>
        /// Returns a new signal consisting of each value in the given signal multiplied
        /// by the value in the window with the same index.
        /// </summary>
        /// <param name="signal">The signal to multiply.</param>
        /// <returns>The result of the multiplication.</returns>
        /// <remarks>
        /// If the lengths of the windows and the signal differ, components of the longer
        /// vector are ignored.
        /// </remarks>
        public virtual Vector<double> Multiply(Vector<double> signal)
        {
            Require.ArgumentNotNull(signal, "signal");

            double[] samples = new double[signal.Length];
            // Only the overlapping indices are multiplied. When the signal is longer than the
            // window, its extra entries stay zero in the output.
            for (int i = Math.Min(coefficients.Length, signal.Length); --i >= 0; )
            {
                samples[i] = coefficients.GetValue(i) * signal.GetValue(i);
            }
            return ArrayMath.AsVector(samples, ArrayMutability.MutableStructure);
        }

        /// <summary>
        /// Returns a new signal consisting of each value in the given signal multiplied
        /// by the value in the window with the same index.
        /// </summary>
        /// <param name="signal">The signal to multiply.</param>
        /// <returns>The result of the multiplication.</returns>
        /// <remarks>
        /// If the lengths of the windows and the signal differ, components of the longer
        /// vector are ignored.
        /// </remarks>
        public virtual Vector<Complex<double>> Multiply(Vector<Complex<double>> signal)
        {
            Require.ArgumentNotNull(signal, "signal");

            var samples = new Complex<double>[signal.Length];
            // Each real coefficient scales both the real and imaginary parts of the complex
            // sample.
            for (int i = Math.Min(coefficients.Length, signal.Length); --i >= 0; )
            {
                samples[i] = coefficients.GetValue(i) * signal.GetValue(i);
            }
            return ArrayMath.AsVector(samples, ArrayMutability.MutableStructure);
        }

        /// <summary>
        /// Converts this window function into a vector.
        /// </summary>
        /// <returns>A <see cref="Vector{double}"/> containing the window coefficients.</returns>
        public Vector<double> ToVector()
        {
            // A copy is returned, so callers cannot change the window's stored coefficients.
            return coefficients.Clone();
        }

        /// <summary>
        /// Converts this window function into an array.
        /// </summary>
        /// <returns>An array containing the window function coefficients.</returns>
        public double[] ToArray()
        {
            return coefficients.ToArray();
        }

        #region Indexer
        /// <summary>
        /// Gets an indexer property for returning values from the window function, with
        /// index 0 corresponding to the first element.
        /// </summary>
        /// <param name="index">An index value.</param>
        /// <value>The window function value at the specified index, or zero if the
        /// index is outside the window.</value>
        /// <remarks>
        /// This property is supplied simply for convenience, so the <c>WindowFunction</c> class
        /// can be used in similar fashion as a <c>Vector&lt;double&gt;</c>, and does not imply
        /// that <c>WindowFunction</c> is a vector type.
        /// </remarks>
        public double this[int index]
        {
            get
            {
                // Indices outside the window read as zero, matching a window that vanishes outside
                // its support.
                if (index < 0 || index >= coefficients.Length)
                {
                    return 0;
                }
                else
                {
                    return coefficients[index];
                }
            }
        }
        #endregion

        #region Operators

        /// <summary>
        /// Returns a new signal consisting of each value in the given signal multiplied by
        /// the value in the window with the same index.
        /// </summary>
        /// <param name="window">The window function to use.</param>
        /// <param name="signal">The signal to multiply.</param>
        /// <returns>The product of the multiplication.</returns>
        public static Vector<double> operator *(WindowFunction window, Vector<double> signal)
        {
            Require.ArgumentNotNull(window, "window");
            Require.ArgumentNotNull(signal, "signal");

            return window.Multiply(signal);
        }

        /// <summary>
        /// Returns a new signal consisting of each value in the given signal multiplied by
        /// the value in the window with the same index.
        /// </summary>
        /// <param name="window">The window function to use.</param>
        /// <param name="signal">The signal to multiply.</param>
        /// <returns>The product of the multiplication.</returns>
        public static Vector<Complex<double>> operator *(WindowFunction window,
            Vector<Complex<double>> signal)
        {
            Require.ArgumentNotNull(window, "window");
            Require.ArgumentNotNull(signal, "signal");

            return window.Multiply(signal);
        }

        #endregion
    }
}
