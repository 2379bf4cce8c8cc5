using System;
using System.Linq;

using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.SignalProcessing
{
	/// <summary>
	/// Scalar multiplication of a window function with a signal.
	/// </summary>
	public class WindowFunction
	{
		/// <summary>
		/// Initializes a new instance of a window function.
		/// </summary>
		/// <param name="length">
		/// The length of the window function.
		/// </param>
		/// <param name="coefficientFunction">
		/// A scalar function to define the window.
		/// </param>
		/// <param name="sampling">
		/// Indicates how the signal is sampled. This determines the symmetry properties of
		/// the window.
		/// </param>
		public WindowFunction(int length, Func<int, double> coefficientFunction, WindowSampling sampling)
		{
			// A zero or negative length is rejected here, so the window always has at least one
			// coefficient.
			if (length <= 0)
				throw new ArgumentOutOfRangeException("length");

			Guard.NotNull(coefficientFunction, "coefficientFunction");

			m_length = length;

			// With DFT sampling every index is computed from the coefficient function. Otherwise
			// only the first half is computed and mirrored, so the window is symmetric about its
			// centre.
			if (sampling == WindowSampling.DiscreteFourierTransform)
				window = Vector.Create<double>(length, coefficientFunction, ArrayMutability.MutableValues);
			else
			{
				// Rounds up so the middle element of an odd length is included; length 5 gives
				// half 3 (indices 0..2), length 4 gives half 2.
				int half = (length + 1) / 2;

				window = Vector.Create<double>(length);

				for (int i = 0; i < half; i++)
				{
					double coefficient = coefficientFunction(i);
					window.SetValue(coefficient, i);

					// j is the mirror index of i; for length 5 and i = 1, j = 3.
					int j = (length - 1) - i;
					// For odd lengths the middle index mirrors onto itself and is written once.
					if (i != j)
						window.SetValue(coefficient, (length - 1) - i);
				}
			}
		}

		int m_length;
		/// <summary>
		/// Gets the length of the window.
		/// </summary>
		public int Length
		{
			get
			{
				return m_length;
			}
		}

		/// <summary>
		/// When overridden in a derived class, performs scalar multiplication.
		/// </summary>
		/// <param name="signal">The signal to multiply by.</param>
		/// <returns>A new object representing the product.</returns>
		public virtual Vector<double> Multiply(Vector<double> signal)
		{
			Guard.NotNull(signal, "signal");

			double[] result = new double[signal.Length];

			// Signals longer than the window keep zeros past the window's end, because the result
			// array starts zeroed. Shorter signals use only the leading window coefficients.
			int len = Math.Min(window.Length, signal.Length);

			for (int i = 0; i < len; i++)
				result[i] = window.GetValue(i) * signal.GetValue(i);

			// The result always has the signal's length, not the window's.
			return result.AsVector(ArrayMutability.MutableStructure);
		}

		/// <summary>
		/// When overridden in a derived class, performs scalar multiplication.
		/// </summary>
		/// <param name="signal">The signal to multiply by.</param>
		/// <returns>A new object representing the product.</returns>
		public virtual Vector<Complex<double>> Multiply(Vector<Complex<double>> signal)
		{
			Guard.NotNull(signal, "signal");

			Complex<double>[] result = new Complex<double>[signal.Length];

			// Same length rule as the real overload: elements past the window's length stay zero.
			int len = Math.Min(window.Length, signal.Length);

			for (int i = 0; i < len; i++)
				result[i] = window.GetValue(i) * signal.GetValue(i);

			return result.AsVector(ArrayMutability.MutableStructure);
		}

		/// <summary>
		/// Gets a copy of the window as a vector.
		/// </summary>
		/// <returns>A vector representing the window.</returns>
		public Vector<double> ToVector()
		{
			// Returns a clone so callers cannot change the stored coefficients.
			return window.Clone();
		}

		/// <summary>
		/// Gets a copy of the window as an array.
		/// </summary>
		/// <returns>An array representing the window.</returns>
		public double[] ToArray()
		{
			return window.ToArray();
		}

		Vector<double> window;
		/// <summary>
		/// Gets a coefficient of the vector, or zero if the index is out of range.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the coefficient to get.
		/// </param>
		/// <returns>
		/// The value of the vector coefficient at the given index.
		/// </returns>
		public double this[int index]
		{
			get
			{
				// Out-of-range indices read as zero instead of throwing, matching how Multiply
				// treats elements past the window.
				if (index < 0 || index >= window.Length)
					return 0d;

				return window[index];
			}
		}

		/// <summary>
		/// Multiplies the window function with the signal.
		/// </summary>
		/// <param name="window">A window function.</param>
		/// <param name="signal">A signal.</param>
		/// <returns>
		/// A vector in which each element is the product of the window and signal elements at the
		/// respective index.
		/// </returns>
		public static Vector<double> operator *(WindowFunction window, Vector<double> signal)
		{
			Guard.NotNull(window, "window");
			Guard.NotNull(signal, "signal");

			return window.Multiply(signal);
		}

		/// <summary>
		/// Multiplies the window function with the signal.
		/// </summary>
		/// <param name="window">A window function.</param>
		/// <param name="signal">A signal.</param>
		/// <returns>
		/// A vector in which each element is the product of the window and signal elements at the
		/// respective index.
		/// </returns>
		public static Vector<Complex<double>> operator *(WindowFunction window, Vector<Complex<double>> signal)
		{
			Guard.NotNull(window, "window");
			Guard.NotNull(signal, "signal");

			return window.Multiply(signal);
		}
	}
}
