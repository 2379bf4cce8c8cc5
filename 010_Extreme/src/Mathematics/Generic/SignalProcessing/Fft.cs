using System;
using Extreme.Collections;
using Extreme.Mathematics.Generic.LinearAlgebra;
using Extreme.Mathematics.SignalProcessing;
using RealFftFormat = Extreme.Mathematics.SignalProcessing.RealFftFormat;

namespace Extreme.Mathematics.Generic.SignalProcessing
{
	/// <summary>
	/// Performs Fast Fourier Transforms (FFT).
	/// </summary>
	/// <remarks>
	/// <para>
	/// The Fast Fourier Transform (FFT) is a widespread algorithm for implementing the
	/// Discrete Fourier Transform (DFT). It calculates the spectrum coefficients in O(n log n)
	/// instead of O(n^2) as required by the DFT implementations. Before an FFT operation can
	/// be performed, a processor object must be available that was created for the length of
	/// the input signal. One processor instance can be used to transform signals of the given
	/// length any number of times.
	/// </para>
	/// </remarks>
	public abstract class Fft<T> : FftBase<T>
	{
		#region Constructors

		/// <summary>
		/// The domain and the fixed signal length are stored by the base class and read back
		/// through Domain and GetLength(0).
		/// </summary>
		protected Fft(FftDomain domain, int length)
			: base(domain, length)
		{
		}

		#endregion // Constructors

		#region Public static methods

		/// <summary>
		/// Gets the default FFT processor for transforming real signal vectors of the
		/// given length.
		/// </summary>
		/// <returns>
		/// The FFT processor.
		/// </returns>
		/// <remarks>
		/// <para>
		/// Use this method to get an <see cref="Fft"/> instance that is appropriate for 
		/// the given signal length. This processor can compute forward transform of 
		/// real signals only.
		/// The type of the internal algorithm is determined based on the value
		/// of <paramref name="length"/>.
		/// </para>
		/// </remarks>
		/// <seealso cref="CreateComplex(int)"/>
		public static Fft CreateReal(int length)
		{
			// The concrete algorithm is chosen by the core implementation according to the length.
			return CoreImplementations.Fft.Create1DRealFft(length);
		}

		/// <summary>
		/// Gets the default FFT processor for transforming complex signal vectors of
		/// the given length.
		/// </summary>
		/// <returns>
		/// The FFT processor.
		/// </returns>
		/// <remarks>
		/// <para>
		/// Use this method to get an <see cref="Fft" /> instance that is appropriate
		/// for computing complex-to-complex transforms of signals of length
		/// <paramref name="length" />. The type of the internal algorithm is determined
		/// based on the value of <paramref name="length" />.
		/// </para>
		/// </remarks>
		/// <seealso cref="CreateReal(int)"/>
		public static Fft CreateComplex(int length)
		{
			// The concrete algorithm is chosen by the core implementation according to the length.
			return CoreImplementations.Fft.Create1DComplexFft(length);
		}
		
		#endregion // Public static methods

		#region Abstract methods

		/// <summary>
		/// Computes the spectrum of a real signal stored in an array slice.
		/// </summary>
		/// <param name="input">The input signal.</param>
		/// <param name="output">The resulting spectrum.</param>
		public abstract void ForwardTransform(ArraySlice<T> input, ArraySlice<Complex<T>> output);

		/// <summary>
		/// Computes the spectrum of a complex signal stored in an array slice.
		/// </summary>
		/// <param name="input">The input signal.</param>
		/// <param name="output">The resulting spectrum.</param>
		public abstract void ForwardTransform(ArraySlice<Complex<T>> input, ArraySlice<Complex<T>> output);

		/// <summary>
		/// Performs an in-place forward transform of a complex signal stored in an array slice.
		/// </summary>
		/// <param name="input">The signal to transform.</param>
		public abstract void ForwardTransformInPlace(ArraySlice<Complex<T>> input);

		/// <summary>
		/// Computes the real signal that corresponds to the spectrum stored in an array slice.
		/// </summary>
		/// <param name="input">The spectrum.</param>
		/// <param name="output">The resulting time-domain signal.</param>
		public abstract void BackwardTransform(ArraySlice<Complex<T>> input, ArraySlice<T> output);

		/// <summary>
		/// Computes the complex signal that corresponds to the spectrum stored in an array slice.
		/// </summary>
		/// <param name="input">The spectrum.</param>
		/// <param name="output">The resulting time-domain signal.</param>
		public abstract void BackwardTransform(ArraySlice<Complex<T>> input, ArraySlice<Complex<T>> output);

		/// <summary>
		/// Performs an in-place backward transform of a spectrum stored in an array slice.
		/// </summary>
		/// <param name="input">The spectrum to transform.</param>
		public abstract void BackwardTransformInPlace(ArraySlice<Complex<T>> input);

		#endregion // Abstract methods

		#region Public instance methods

		/// <summary>
		/// Computes the two-sided spectrum of a real signal.
		/// </summary>
		/// <param name="input">
		/// The input signal.
		/// </param>
		/// <param name="output">
		/// The output produced by the transformation.
		/// </param>
		/// <exception cref="ArgumentException">
		/// <para>
		/// The length of <paramref name="input"/> is not equal to the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// <para>
		/// -or-
		/// </para>
		/// <para>
		/// The length of <paramref name="output"/> is not equal to the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// </exception>
		/// <remarks>
		/// <para>
		/// This method expects real-valued input and produces a two-sided complex spectrum.
		/// </para>
		/// </remarks>
		public void ForwardTransform(DenseVector<T> input, ComplexConjugateSignalVector<Complex<T>> output)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			if (output == null)
				throw new ArgumentNullException("output");

			// The processor has a fixed length, and every buffer handed to the slice-based core
			// must match it.
			int n = GetLength(0);
			if (input.Length != n)
				throw new ArgumentException(Strings.MustBeOfLengthOrRank, "input");
			if (output.Length != n)
				throw new ArgumentException(Strings.MustBeOfLengthOrRank, "output");

			// Only the upper band of the conjugate-symmetric spectrum is written here. The lower
			// half is implied by symmetry.
			ForwardTransform(input.Storage, output.UpperBand);
		}

		/// <summary>
		/// Computes the two-sided spectrum of a complex signal.
		/// </summary>
		/// <param name="input">
		/// The input signal.
		/// </param>
		/// <param name="output">
		/// The resulting spectrum.
		/// </param>
		/// <exception cref="ArgumentException">
		/// <para>
		/// The length of <paramref name="input"/> is different from the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// <para>
		/// -or-
		/// </para>
		/// <para>
		/// The length of <paramref name="output"/> is not equal to the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// </exception>
		/// <remarks>
		/// <para>
		/// <paramref name="input"/> and <paramref name="output"/> may refer to
		/// the same vector; that is, the method can be used for in-place transformations.
		/// </para>
		/// <para>
		/// Unless <paramref name="input"/> and <paramref name="output"/> are
		/// the same objects, their data must not overlap.
		/// </para>
		/// </remarks>
		public void ForwardTransform(
			DenseVector<Complex<T>> input,
			DenseVector<Complex<T>> output)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			if (output == null)
				throw new ArgumentNullException("output");

			int n = GetLength(0);
			if (input.Length != n)
				throw new ArgumentException(Strings.MustBeOfLengthOrRank, "input");
			if (output.Length != n)
				throw new ArgumentException(Strings.MustBeOfLengthOrRank, "output");

			ForwardTransform(input.Storage, output.Storage);
		}

		/// <summary>
		/// Performs an in-place forward transform of a complex signal.
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <exception cref="ArgumentException">
		/// The length of <paramref name="input"/> is different from the length of
		/// the input specified when the current processor was created.
		/// </exception>
		public void ForwardTransformInPlace(DenseVector<Complex<T>> input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			int n = GetLength(0);
			if (input.Length != n)
				throw new ArgumentException(Strings.MustBeOfLengthOrRank, "input");

			ForwardTransformInPlace(input.Storage);
		}

		/// <summary>
		/// Computes the real-valued signal that corresponds to the given two-sided spectrum.
		/// </summary>
		/// <param name="input">
		/// The spectrum of a real-valued signal. Only the first half of the elements is used.
		/// </param>
		/// <param name="output">
		/// The resulting time-domain signal.
		/// </param>
		/// <exception cref="ArgumentException">
		/// <para>
		/// The length of <paramref name="input"/> is different from the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// <para>
		/// -or-
		/// </para>
		/// <para>
		/// The length of <paramref name="output"/> is not equal to the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// </exception>
		public void BackwardTransform(
			ComplexConjugateSignalVector<Complex<T>> input,
			DenseVector<T> output)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			if (output == null)
				throw new ArgumentNullException("output");

			int n = GetLength(0);
			if (input.Length != n)
				throw new ArgumentException(Strings.MustBeOfLengthOrRank, "input");
			if (output.Length != n)
				throw new ArgumentException(Strings.MustBeOfLengthOrRank, "output");

			// Only the stored upper band is read. The remaining bins are assumed to be the
			// conjugates of those values.
			BackwardTransform(input.UpperBand, output.Storage);
		}

		/// <summary>
		/// Computes the complex signal that corresponds to the given two-sided spectrum.
		/// </summary>
		/// <param name="input">
		/// The two-sided spectrum of a complex-valued signal.
		/// </param>
		/// <param name="output">
		/// The resulting time-domain signal.
		/// </param>
		/// <exception cref="ArgumentException">
		/// <para>
		/// The length of <paramref name="input"/> is different from the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// <para>
		/// -or-
		/// </para>
		/// <para>
		/// The length of <paramref name="output"/> is not equal to the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// </exception>
		public void BackwardTransform(DenseVector<Complex<T>> input, DenseVector<Complex<T>> output)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			if (output == null)
				throw new ArgumentNullException("output");

			int n = GetLength(0);
			if (input.Length != n)
				throw new ArgumentException(Strings.MustBeOfLengthOrRank, "input");
			if (output.Length != n)
				throw new ArgumentException(Strings.MustBeOfLengthOrRank, "output");

			BackwardTransform(input.Storage, output.Storage);
		}

		/// <summary>
		/// Computes the complex-valued signal that corresponds to the given two-sided spectrum
		/// in-place.
		/// </summary>
		/// <param name="input">
		/// The spectrum of a complex-valued signal. On input, the spectrum
		/// must be arranged as produced by <see cref="ForwardTransform(Vector{Complex{T}},Vector{Complex{T}})"/>.
		/// </param>
		/// <exception cref="ArgumentException">
		/// <paramref name="input"/> is not a vector of the correct length.
		/// </exception>
		public void BackwardTransformInPlace(DenseVector<Complex<T>> input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			int n = GetLength(0);
			if (input.Length != n)
				throw new ArgumentException(Strings.MustBeOfLengthOrRank, "input");

			BackwardTransformInPlace(input.Storage);
		}

		#endregion // Public instance methods

		#region IFastFourierTransform<T> メンバ

		/// <summary>
		/// Performs the Fast Fourier Transform (FFT).
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <returns>
		/// The transformed signal.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>.
		/// </exception>
		public ComplexConjugateSignalVector<Complex<T>> ForwardTransform(Vector<T> input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			// The output length follows the input, so a mismatch with the processor length shows
			// up as an exception in the dense overload.
			var output = new ComplexConjugateSignalVector<Complex<T>>(input.Length);
			ForwardTransform(input, output);
			return output;
		}

		/// <summary>
		/// Performs the Fast Fourier Transform (FFT).
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <param name="output">
		/// The transformed signal.
		/// </param>
		/// <param name="outputFormat">
		/// One of the <see cref="RealFftFormat"/> values that indicates the format of the result.
		/// Usually, <see cref="RealFftFormat.TwoSided"/> is selected.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>.
		/// <br/>
		/// <paramref name="output"/> is <b>null</b>.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// The processor is not set up for transforming time-domain signals.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The dimensions of <paramref name="input"/> and <paramref name="output"/> are not
		/// appropriate for this processor.
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="outputFormat"/> is not a value from <see cref="RealFftFormat"/>.
		/// </exception>
		public void ForwardTransform(Vector<T> input, Vector<Complex<T>> output, RealFftFormat outputFormat)
		{
			// Real-signal transforms are only valid on a processor set up for the time domain.
			if (Domain != FftDomain.Time)
			{
				throw new InvalidOperationException(
					Strings.InvalidForFftDirection);
			}
			if (input == null)
				throw new ArgumentNullException("input");
			if (output == null)
				throw new ArgumentNullException("output");

			// The length rule depends on the layout. Any format value outside the three handled
			// here is rejected.
			if (outputFormat == RealFftFormat.TwoSided)
			{
				if (output.Length != input.Length)
					throw new ArgumentException(Strings.MustBeOfLengthOrRank.FormatWith("input", "output"), "output");
			}
			else if (outputFormat == RealFftFormat.OneSided || outputFormat == RealFftFormat.OneSidedRaw)
			{
				// One-sided layouts keep bins 0 through n/2, so for n = 8 the output has 5
				// elements and for n = 7 it has 4.
				if (output.Length != input.Length / 2 + 1)
					throw new ArgumentException(Strings.MustBeOfLengthOrRank.FormatWith("input", "output"), "output");
			}
			else
			{
				throw new ArgumentOutOfRangeException("outputFormat");
			}

			// Called before any transform work starts, once the argument checks have passed.
			Commit();

			var inputImpl = input.AsDenseVector();

			// A conjugate-signal vector holds only the upper band of a two-sided spectrum, so a
			// dense output is wrapped to share its storage where possible and a fresh one is
			// allocated otherwise.
			var outputUB = output as ComplexConjugateSignalVector<Complex<T>>;
			DenseVector<Complex<T>> outputFull = null;
			if (outputUB == null)
			{
				outputFull = output as DenseVector<Complex<T>>;
				if (outputFull != null)
					outputUB = new ComplexConjugateSignalVector<Complex<T>>(input.Length, outputFull);
				else
					outputUB = new ComplexConjugateSignalVector<Complex<T>>(input.Length);
			}
			ForwardTransform(inputImpl, outputUB);
			if (outputFull != null)
			{
				ArraySlice<Complex<T>> fullStorage = outputFull.Storage;
				// When outputFull has its own array, the computed half lives in separate storage
				// and must be copied back before it is mirrored or scaled.
				if (fullStorage.Values != outputUB.UpperBand.Values)
					outputUB.CopyTo(outputFull);

				switch (outputFormat)
				{
					case RealFftFormat.TwoSided:
						// Fills the upper half from the lower half using conjugate symmetry, X[i]
						// = conj(X[len - i]). For len = 8, midpoint is 4 and bins 5, 6 and 7
						// become the conjugates of bins 3, 2 and 1. Bins 0 and 4 are left as
						// computed.
						int len = outputFull.Length;
						int midpoint = len / 2;
						for (int i = midpoint + 1; i < len; ++i)
							outputFull.SetValue(Operations<Complex<T>>.Conjugate(outputFull.GetValue(len - i)), i);
						break;

					case RealFftFormat.OneSided:
						// OneSided doubles only bins 1..(n-1)/2, leaving the zero-frequency bin
						// and, for even n, the Nyquist bin unscaled. For n = 8 this scales bins 1
						// to 3 and leaves bins 0 and 4; for n = 7 it scales bins 1 to 3 and leaves
						// only bin 0.
						outputFull.GetSubvector(1, (input.Length - 1) / 2).MultiplyInPlace(Operations<Complex<T>>.FromInt32(2));
						break;

				}
			}
			else if (!ReferenceEquals(output, outputUB))
			{
				if (outputFormat == RealFftFormat.TwoSided)
				{
					outputUB.CopyTo(output);
				}
				else
				{
					int len = outputUB.Length;
					// For one-sided formats only bins 0..len/2 are copied, which matches the
					// length checked earlier.
					for (int i = 0; i <= len / 2; ++i)
						output.SetValue(outputUB.GetValue(i), i);
				}
			}
		}

		public void ForwardTransform(Vector<T> input, Vector<Complex<T>> output)
		{
			// Defaults to the full two-sided layout.
			ForwardTransform(input, output, RealFftFormat.TwoSided);
		}

		/// <summary>
		/// Performs the Fast Fourier Transform (FFT).
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <param name="output">
		/// The transformed signal.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>.
		/// <br/>
		/// <paramref name="output"/> is <b>null</b>.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para>
		/// The length of <paramref name="input"/> is different from the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// <para>
		/// -or-
		/// </para>
		/// <para>The length of <paramref name="output" /> is not equal to the length of the input specified when the current processor was created.
		/// </para>
		/// </exception>
		public void ForwardTransform(Vector<Complex<T>> input, Vector<Complex<T>> output)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			if (output == null)
				throw new ArgumentNullException("output");

			// The core transform needs dense storage, so a non-dense output receives its result
			// through a temporary vector that is then copied back.
			var outputImpl = output as DenseVector<Complex<T>>;
			if (outputImpl == null)
			{
				outputImpl = new DenseVector<Complex<T>>(output.Length);
			}

			ForwardTransform(input.AsDenseVector(), outputImpl);

			if (!ReferenceEquals(output, outputImpl))
				outputImpl.CopyTo(output);
		}

		/// <summary>
		/// Performs the Fast Fourier Transform (FFT).
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <returns>
		/// The transformed signal.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>.
		/// </exception>
		public DenseVector<Complex<T>> ForwardTransform(Vector<Complex<T>> input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			var output = new DenseVector<Complex<T>>(input.Length);
			ForwardTransform(input.AsDenseVector(), output);
			return output;
		}

		/// <summary>
		/// Performs the Fast Fourier Transform (FFT) inplace.
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>.
		/// </exception>
		public void ForwardTransformInPlace(Vector<Complex<T>> input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			var inputImpl = input.AsDenseVector();

			ForwardTransformInPlace(inputImpl);

			// When AsDenseVector returned a different object, the transformed values must be
			// written back into the caller's vector.
			if (!ReferenceEquals(input, inputImpl))
				inputImpl.CopyTo(input);
		}

		/// <summary>
		/// Performs the Inverse Fast Fourier Transform (IFFT).
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <param name="output">
		/// The transformed signal.
		/// </param>
		/// <param name="outputFormat">
		/// One of the <see cref="RealFftFormat"/> values that indicates the format of the result.
		/// Usually, <see cref="RealFftFormat.TwoSided"/> is selected.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>.
		/// <br/>
		/// <paramref name="output"/> is <b>null</b>.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// The processor is not set up for transforming time-domain signals.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para>
		/// The length of <paramref name="output"/> is not valid in combination with the length of <paramref name="input"/> - <paramref name="outputFormat"/>.
		/// </para>
		/// </exception>
		public void BackwardTransform(Vector<Complex<T>> input, Vector<T> output, RealFftFormat outputFormat)
		{
			if (Domain != FftDomain.Time)
			{
				throw new InvalidOperationException(
					Strings.InvalidForFftDirection);
			}
			if (input == null)
				throw new ArgumentNullException("input");
			if (output == null)
				throw new ArgumentNullException("output");

			// The length rule depends on the layout. Any format value outside the three handled
			// here is rejected.
			if (outputFormat == RealFftFormat.TwoSided)
			{
				if (output.Length != input.Length)
					throw new ArgumentException(Strings.MustBeOfLengthOrRank.FormatWith("input", "output"), "output");
			}
			else if (outputFormat == RealFftFormat.OneSided || outputFormat == RealFftFormat.OneSidedRaw)
			{
				// This is the inverse of the forward one-sided length rule: an output of 8 samples
				// needs 5 input bins.
				if (input.Length != output.Length / 2 + 1)
					throw new ArgumentException(Strings.MustBeOfLengthOrRank.FormatWith("input", "output"), "output");
			}
			else
			{
				throw new ArgumentOutOfRangeException("outputFormat");
			}

			// Called before any transform work starts, once the argument checks have passed.
			Commit();

			var outputImpl = output.AsDenseVector();

			var inputUB = input as ComplexConjugateSignalVector<Complex<T>>;
			DenseVector<Complex<T>> inputFull = null;
			if (inputUB == null)
			{
				inputFull = input as DenseVector<Complex<T>>;
				if (inputFull != null)
					inputUB = new ComplexConjugateSignalVector<Complex<T>>(output.Length, inputFull);
				else
					inputUB = new ComplexConjugateSignalVector<Complex<T>>(output.Length, input.ToDenseVector());
			}
			if (outputFormat == RealFftFormat.OneSided)
				inputUB.GetSubvector(1, (output.Length - 1) / 2).DivideInPlace(Operations<Complex<T>>.FromInt32(2));

			BackwardTransform(inputUB, outputImpl);

			// Restores the halved bins in the caller's vector. The check is on input being dense
			// or being inputUB itself, which are exactly the cases where inputUB shares the
			// caller's storage.
			if (outputFormat == RealFftFormat.OneSided && (input is DenseVector<Complex<T>> || ReferenceEquals(input, inputUB)))
				inputUB.GetSubvector(1, (output.Length - 1) / 2).MultiplyInPlace(Operations<Complex<T>>.FromInt32(2));

			if (!ReferenceEquals(output, outputImpl))
				outputImpl.CopyTo(output);
		}

		/// <summary>
		/// Performs the Inverse Fast Fourier Transform (IFFT).
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <param name="output">
		/// The transformed signal.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>.
		/// <br/>
		/// <paramref name="output"/> is <b>null</b>.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// The processor is not set up for transforming time-domain signals.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The length of <paramref name="output"/> is not equal to the length of the input
		/// specified when the current processor was created.
		/// </exception>
		public void BackwardTransform(Vector<Complex<T>> input, Vector<T> output)
		{
			if (Domain != FftDomain.Time)
			{
				throw new InvalidOperationException(
					Strings.InvalidForFftDirection);
			}
			if (input == null)
				throw new ArgumentNullException("input");
			if (output == null)
				throw new ArgumentNullException("output");

			// Called before any transform work starts, once the argument checks have passed.
			Commit();

			// The core transform needs dense storage, so a non-dense output receives its result
			// through a temporary vector that is then copied back.
			var outputImpl = output as DenseVector<T>;
			if (outputImpl == null)
			{
				outputImpl = Vector<T>.Create(output.Length);
			}

			var inputUB = input as ComplexConjugateSignalVector<Complex<T>>;
			DenseVector<Complex<T>> inputFull = null;
			if (inputUB == null)
			{
				inputFull = input as DenseVector<Complex<T>>;
				if (inputFull != null)
				{
					// Only a dense vector starting at offset 0 with stride 1 can be wrapped
					// directly. Any other vector has its elements 0 through input.Length / 2 (the
					// end index is inclusive) copied into a new contiguous vector.
					if (inputFull.Storage.Offset == 0 && inputFull.Storage.Stride == 1)
						inputUB = new ComplexConjugateSignalVector<Complex<T>>(input.Length, inputFull);
					else
						inputUB = new ComplexConjugateSignalVector<Complex<T>>(input.Length,
							input.GetSubvector(0, input.Length / 2).ToDenseVector());
				}
				else
					inputUB = new ComplexConjugateSignalVector<Complex<T>>(input.Length,
						input.GetSubvector(0, input.Length / 2).ToDenseVector());
			}
			BackwardTransform(inputUB, outputImpl);

			if (!ReferenceEquals(output, outputImpl))
				outputImpl.CopyTo(output);
		}

		/// <summary>
		/// Performs the Inverse Fast Fourier Transform (IFFT).
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <returns>
		/// The transformed signal.
		/// </returns>
		/// <exception cref="InvalidOperationException">
		/// The processor is not set up for transforming time-domain signals.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The length of <paramref name="input"/> is different from the length of
		/// the input specified when the current processor was created.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>
		/// </exception>
		public DenseVector<T> BackwardTransform(ComplexConjugateSignalVector<Complex<T>> input)
		{
			if (Domain != FftDomain.Time)
			{
				throw new InvalidOperationException(
					Strings.InvalidForFftDirection);
			}
			if (input == null)
				throw new ArgumentNullException("input");

			// Called before any transform work starts, once the argument checks have passed.
			Commit();

			// The output has the same length as the input spectrum vector.
			var outputImpl = Vector<T>.Create(input.Length);

			ComplexConjugateSignalVector<Complex<T>> inputUB = input;

			BackwardTransform(inputUB, outputImpl);

			return outputImpl;
		}

		/// <summary>
		/// Performs the Inverse Fast Fourier Transform (IFFT).
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <param name="output">
		/// The transformed signal.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>.
		/// <br/>
		/// <paramref name="output"/> is <b>null</b>.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para>
		/// The length of <paramref name="input"/> is different from the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// <para>
		/// -or-
		/// </para>
		/// <para>
		/// The length of <paramref name="output"/> is not equal to the length of
		/// the input specified when the current processor was created.
		/// </para>
		/// </exception>
		public void BackwardTransform(Vector<Complex<T>> input, Vector<Complex<T>> output)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			if (output == null)
				throw new ArgumentNullException("output");

			// The core transform needs dense storage, so a non-dense output receives its result
			// through a temporary vector that is then copied back.
			var outputImpl = output as DenseVector<Complex<T>>;
			if (outputImpl == null)
			{
				outputImpl = new DenseVector<Complex<T>>(output.Length);
			}

			BackwardTransform(input.AsDenseVector(), outputImpl);

			if (!ReferenceEquals(output, outputImpl))
				outputImpl.CopyTo(output);
		}

		/// <summary>
		/// Performs the Inverse Fast Fourier Transform (IFFT).
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <returns>
		/// The transformed signal.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// The length of <paramref name="input"/> is different from the length of
		/// the input specified when the current processor was created.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>.
		/// </exception>
		public DenseVector<Complex<T>> BackwardTransform(Vector<Complex<T>> input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			var output = new DenseVector<Complex<T>>(input.Length);
			BackwardTransform(input.AsDenseVector(), output);
			return output;
		}

		/// <summary>
		/// Performs the Inverse Fast Fourier Transform (IFFT).
		/// </summary>
		/// <param name="input">
		/// The signal to transform.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="input"/> is <b>null</b>.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The length of <paramref name="input"/> is different from the length of
		/// the input specified when the current processor was created.
		/// </exception>
		public void BackwardTransformInPlace(Vector<Complex<T>> input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			var inputImpl = input.AsDenseVector();

			BackwardTransformInPlace(inputImpl);

			// When AsDenseVector returned a different object, the transformed values must be
			// written back into the caller's vector.
			if (!ReferenceEquals(input, inputImpl))
				inputImpl.CopyTo(input);
		} 
		#endregion // IFastFourierTransform<T> メンバ
	}
}
