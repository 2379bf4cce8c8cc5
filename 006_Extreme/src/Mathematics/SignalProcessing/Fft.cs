using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Complex;


namespace Extreme.Mathematics.SignalProcessing
{
	/// <summary>
	/// Implements a Fast Fourier transform, which evaluates a complex discrete Fourier 
	/// transform on a vector.
	/// </summary>
	public abstract class Fft : FftBase
	{
		/// <summary>
		/// Performs a forward transformation of the input vector.
		/// </summary>
		/// <param name="input">A vector with input data.</param>
		/// <param name="output">
		/// A real conjugate-symmetric vector with the transformation of <c>input</c>.
		/// </param>
		public abstract void ForwardTransform(GeneralVector input,
			ComplexConjugateSignalVector output);

		/// <summary>
		/// Performs a forward transformation of the input vector.
		/// </summary>
		/// <param name="input">A complex vector with input data.</param>
		/// <param name="output">
		/// A vector with the transformation of <c>input</c>.
		/// </param>
		public abstract void ForwardTransform(ComplexGeneralVector input, ComplexGeneralVector output);

		/// <summary>
		/// Performs a forward transformation of the input vector, replacing the contents
		/// of the input vector with the results.
		/// </summary>
		/// <param name="input">A complex vector with input data.</param>
		public abstract void ForwardTransformInPlace(ComplexGeneralVector input);

		/// <summary>
		/// Performs a backward transformation of the input vector.
		/// </summary>
		/// <param name="input">
		/// A real conjugate-symmetric vector with the transformation of <c>input</c>.
		/// </param>
		/// <param name="output">A vector with output data.</param>
		/// <exception cref="InvalidOperationException">
		/// The domain of the transformation is real only and the input vector is not 
		/// conjugate-symmetric.
		/// </exception>
		public abstract void BackwardTransform(ComplexConjugateSignalVector input,
			GeneralVector output);

		/// <summary>
		/// Performs a backward transformation of the input vector.
		/// </summary>
		/// <param name="input">
		/// A vector with the transformation of <c>input</c>.
		/// </param>
		/// <param name="output">A complex vector with output data.</param>
		public abstract void BackwardTransform(ComplexGeneralVector input, 
			ComplexGeneralVector output);

		/// <summary>
		/// Performs a backward transformation of the input vector, replacing the 
		/// contents of the input vector with the results.
		/// </summary>
		/// <param name="input">A complex vector with input data.</param>
		public abstract void BackwardTransformInPlace(ComplexGeneralVector input);

		/// <summary>
		/// Initializes a new instance of a one-dimensional Fft.
		/// </summary>
		/// <param name="domain">
		/// A value from the <see cref="FftDomain"/> enumeration that specifies
		/// whether this object represents a complex or a real FFT.
		/// </param>
		/// <param name="length">The length of the transform.</param>
		protected Fft(FftDomain domain, int length) : base(domain, length) {
		}

		/// <summary>
		/// Performs a forward transformation of the input vector.
		/// </summary>
		/// <param name="input">A vector with input data.</param>
		/// <returns>A new complex vector with the output data.</returns>
		/// <exception cref="ArgumentNullException">The value of <paramref name="input"/>
		/// is null.</exception>
		public ComplexConjugateSignalVector ForwardTransform(Vector input) {
			// The result is conjugate-symmetric and the same length as the input, so a real input
			// of length n gives n complex outputs.
			if (input == null) {
				ThrowException.ArgumentNull("input");
			}
			ComplexConjugateSignalVector result = 
				new ComplexConjugateSignalVector(input.Length);
			ForwardTransform(input, result);
			return result;
		}

		/// <summary>
		/// Performs a forward transformation of the input vector.
		/// </summary>
		/// <param name="input">A vector with input data.</param>
		/// <param name="output">A complex vector with output data.</param>
		/// <param name="outputFormat">
		/// The format in which to represent the output vector.
		/// </param>
		/// <remarks>
		/// <para>
		/// The available formats are:
		/// </para>
		/// <list type="bullet">
		/// <item>Two-sided: the output and input vectors are of identical size.</item>
		/// <item>One-sided: the output vector is slightly smaller than the input
		/// vector. However, no values are lost: the output negative frequency 
		/// components are stored at the same indexes as the input negative frequency
		/// components. There is also a peculiarity when the input has an even 
		/// length: the last element of the output vector is the same as the 
		/// middle element: it represents both the positive and the negative
		/// frequency of this element. The magnitude of this value is real.</item>
		/// </list>
		/// </remarks>
		public void ForwardTransform(Vector input, ComplexVector output,
			RealFftFormat outputFormat)
		{
			// This overload throws InvalidOperation whenever Domain is not Complex.
			if (Domain != FftDomain.Complex)
			{
				ThrowException.InvalidOperation();
			}
			
			if (input == null)
			{
				ThrowException.ArgumentNull("input");
			}
			if (output == null) {
				ThrowException.ArgumentNull("output");
			}
			if (outputFormat == RealFftFormat.TwoSided)
			{
				if (output.Length != input.Length)
				{
					ThrowException.LengthMismatch("input", "output");
				}
			}
			else if (outputFormat == RealFftFormat.OneSided || 
				outputFormat == RealFftFormat.OneSidedRaw)
			{
				// One-sided output keeps only the frequencies from 0 to n/2, so it has n/2 + 1
				// elements: 5 for n = 8 and also 5 for n = 9.
				if (output.Length != input.Length / 2 + 1)
				{
					ThrowException.LengthMismatch("input", "output");
				}
			}
			else {
				ThrowException.ArgumentOutOfRange("outputFormat");
			}

			// Settings freeze from this point, even if a later step fails.
			Commit();

			GeneralVector complexInput = input.AsGeneralVector();
			ComplexConjugateSignalVector csOutput = output as ComplexConjugateSignalVector;
			ComplexGeneralVector genericOutput = null;
			if (csOutput == null)
			{
				genericOutput = output as ComplexGeneralVector;
				if (genericOutput != null)
				{
					// Wrapping the caller's general vector lets the transform write into that
					// storage when possible, which the data check below detects.
					csOutput = new ComplexConjugateSignalVector(input.Length, genericOutput);
				}
				else
				{
					csOutput = new ComplexConjugateSignalVector(input.Length);
				} 
			}

			ForwardTransform(complexInput, csOutput);
			
			if (genericOutput != null)
			{
				// Copy the Fourier axis vector from the temporary transform
				// storage to the output vector
				if (genericOutput.data != csOutput.data)
				{
					csOutput.CopyTo(genericOutput);
				}
				// Create the left side
				if (outputFormat == RealFftFormat.TwoSided)
				{
					int n = genericOutput.Length;
					int half = n / 2 + 1;
					for (int i = half; i < n; i++)
					{
						// The upper half is filled with conjugates mirrored from the lower half.
						// For n = 8, half = 5, and elements 5..7 take the conjugates of elements
						// 3..1.
						genericOutput.SetValue(genericOutput.GetValue(n - i).Conjugate(), i);
					}
				}
				else if (outputFormat == RealFftFormat.OneSided)
				{
					// OneSided doubles the interior frequencies so that they carry the energy of
					// their dropped negative partners. The DC term is not doubled, and neither is
					// the n/2 term when n is even; for n = 8 that doubles elements 1..3.
					// OneSidedRaw skips this step.
					genericOutput.GetSubvector(1, (input.Length - 1) / 2).Multiply(2);
				}
			}
			else if (!ReferenceEquals(output, csOutput))
			{
				if (outputFormat == RealFftFormat.TwoSided)
				{
					csOutput.CopyTo(output);
				}
				else
				{
					if (outputFormat == RealFftFormat.OneSided)
					{
						csOutput.GetSubvector(1, (input.Length - 1) / 2).Multiply(2);
					}
					// Just copy half of the csOutput to output
					int n = csOutput.Length;
					// Copies elements 0 up to n/2, which is exactly n/2 + 1 values, matching the
					// one-sided length checked above.
					for (int i = 0; i <= n / 2; i++)
					{
						output.SetValue(csOutput.GetValue(i), i); 
					}
				}
			}
		}

		/// <summary>
		/// Performs a forward transformation of the input vector.
		/// </summary>
		/// <param name="input">A vector with input data.</param>
		/// <param name="output">A complex vector with output data.</param>
		public void ForwardTransform(Vector input, ComplexVector output)
		{
			ForwardTransform(input, output, RealFftFormat.TwoSided);
		}

		/// <summary>
		/// Performs a forward transformation of the input vector.
		/// </summary>
		/// <param name="input">A vector with input data.</param>
		/// <param name="output">A vector with output data.</param>
		public void ForwardTransform(ComplexVector input, ComplexVector output)
		{
			if (input == null)
			{
				ThrowException.ArgumentNull("input");
			}
			if (output == null)
			{
				ThrowException.ArgumentNull("output");
			}

			ComplexGeneralVector genericOutput = 
				output as ComplexGeneralVector;
			if (genericOutput == null)
			{
				genericOutput = new ComplexGeneralVector(output.Length);
			}

			// If the output is not a general vector, the result goes to a temporary vector and is
			// copied back afterwards.
			ForwardTransform(input.AsGeneralVector(), genericOutput);
			if (!ReferenceEquals(output, genericOutput))
			{
				genericOutput.CopyTo(output);
			}
		}

		/// <summary>
		/// Performs a forward transformation of the input vector and returns
		/// the results in a new vector.
		/// </summary>
		/// <param name="input">A real vector with input data.</param>
		/// <returns>A new complex vector with the output data.</returns>
		/// <exception cref="ArgumentNullException">The value of <paramref name="input"/>
		/// is null.</exception>
		public ComplexGeneralVector ForwardTransform(ComplexVector input)
		{
			if (input == null)
			{
				ThrowException.ArgumentNull("input");
			}
			ComplexGeneralVector result = new ComplexGeneralVector(input.Length);
			ForwardTransform(input.AsGeneralVector(), result);
			return result;
		}

		/// <summary>
		/// Performs a forward transformation of the input vector, replacing the contents
		/// of the input vector with the results.
		/// </summary>
		/// <param name="input">A complex vector with input data.</param>
		/// <exception cref="ArgumentNullException">The value of <paramref name="input"/> 
		/// is null.</exception>
		public void ForwardTransformInPlace(ComplexVector input)
		{
			if (input == null)
			{
				ThrowException.ArgumentNull("input");
			}

			var gVector = input.AsGeneralVector();
			ForwardTransformInPlace(gVector);
			if (!ReferenceEquals(input, gVector))
			{
				gVector.CopyTo(input);
			}
		}

		/// <summary>
		/// Performs a backward transformation of the input vector.
		/// </summary>
		/// <param name="input">
		/// A vector with the transformation of <c>input</c>.
		/// </param>
		/// <param name="output">
		/// A vector with output data.
		/// </param>
		/// <param name="outputFormat">The format of <paramref name="output"/>.</param>
		/// <remarks>
		/// <para>
		/// The choices for <paramref name="outputFormat"/> are: 
		/// </para>
		/// <list type="bullet">
		/// <item>Two-sided: the output and input vectors are of identical size.</item>
		/// <item>One-sided: the output vector is slightly smaller than the input
		/// vector. However, no values are lost: the output negative frequency 
		/// components are stored at the same indexes as the input negative frequency
		/// components. There is also a peculiarity when the input has an even 
		/// length: the last element of the output vector is the same as the 
		/// middle element: it represents both the positive and the negative
		/// frequency of this element. The magnitude of this value is real.</item>
		/// </list>
		/// </remarks>
		/// <exception cref="InvalidOperationException">The domain of the transformation
		/// is real, but the input vector is not conjugate-symmetric.</exception>
		public void BackwardTransform(ComplexVector input, Vector output,
			RealFftFormat outputFormat)
		{
			if (Domain != FftDomain.Complex)
			{
				ThrowException.InvalidOperation();
			}
			if (input == null)
			{
				ThrowException.ArgumentNull("input");
			}
			if (output == null)
			{
				ThrowException.ArgumentNull("output");
			}
			if (outputFormat == RealFftFormat.TwoSided)
			{
				if (output.Length != input.Length)
				{
					ThrowException.LengthMismatch("input", "output");
				}
			}
			else if (outputFormat == RealFftFormat.OneSided ||
				outputFormat == RealFftFormat.OneSidedRaw)
			{
				// This is the inverse of the forward length rule: the input has output.Length / 2
				// + 1 elements.
				if (input.Length != output.Length / 2 + 1)
				{
					ThrowException.LengthMismatch("input", "output");
				}
			}
			else
			{
				ThrowException.ArgumentOutOfRange("outputFormat");
			}

			Commit();

			GeneralVector complexOutput = output.AsGeneralVector();
			ComplexConjugateSignalVector csInput = input as ComplexConjugateSignalVector;
			ComplexGeneralVector genericInput = null;
			if (csInput == null)
			{
				genericInput = input as ComplexGeneralVector;
				if (genericInput != null)
				{
					csInput = new ComplexConjugateSignalVector(output.Length, genericInput);
				}
				else
				{
					csInput = new ComplexConjugateSignalVector(output.Length, input.ToGeneralVector());
				}
			}
			if (outputFormat == RealFftFormat.OneSided)
			{
				// Undoes the doubling applied by the forward OneSided format before the backward
				// transform runs. This writes into csInput, which may share storage with the
				// caller's input.
				csInput.GetSubvector(1, (output.Length - 1) / 2).Multiply(0.5);
			}
			BackwardTransform(csInput, complexOutput);
			// The halving is reversed so that any storage shared with the caller's input
			// gets its original values back.
			if (outputFormat == RealFftFormat.OneSided)
			{
				// Restore the subvector to its original values
				csInput.GetSubvector(1, (output.Length - 1) / 2).Multiply(2);
			}
			if (!ReferenceEquals(output, complexOutput))
			{
				complexOutput.CopyTo(output);
			}
		}

		/// <summary>
		/// Performs a backward transformation of the input vector.
		/// </summary>
		/// <param name="input">
		/// A vector with the transformation of <c>input</c>.
		/// </param>
		/// <param name="output">
		/// A vector with output data.
		/// </param>
		/// <exception cref="InvalidOperationException">The value of <see cref="Domain"/>
		/// is not <see cref="FftDomain.Complex"/> and <paramref name="input"/> is not
		/// conjugate-symmetric.</exception>
		public void BackwardTransform(ComplexVector input, Vector output)
		{
			if (Domain != FftDomain.Complex)
			{
				ThrowException.InvalidOperation();
			}
			if (input == null)
			{
				ThrowException.ArgumentNull("input");
			}
			if (output == null)
			{
				ThrowException.ArgumentNull("output");
			}

			Commit();

			// Convert the output vector to a generic vector
			// A new vector will be created when the underlying
			// type of output is not a generic vector.
			GeneralVector genericOutput = output as GeneralVector;
			if (genericOutput == null)
			{
				genericOutput = new GeneralVector(output.Length);
			}
			
			// Convert the input to a conjugate-symmetric vector
			ComplexConjugateSignalVector csInput = input as ComplexConjugateSignalVector;
			ComplexGeneralVector genericInput = null;
			if (csInput == null)
			{
				genericInput = input as ComplexGeneralVector;
				// The wrapper is built over the caller's storage only when it starts at offset 0
				// with stride 1; any other layout copies the first half into new storage.
				if (genericInput == null || genericInput.StorageOffset != 0 || 
					genericInput.StorageIncrement != 1)
				{
					// This algorithm allocates a new storage array in cases
					// where there is no buffer.
					csInput = new ComplexConjugateSignalVector(input.Length, 
						input.GetSubvector(0, input.Length / 2).ToGeneralVector());
				}
				else 
				{
					csInput = new ComplexConjugateSignalVector(input.Length, genericInput);
				}
			}

			BackwardTransform(csInput, genericOutput);

			if (!ReferenceEquals(output, genericOutput))
			{
				genericOutput.CopyTo(output);
			}
		}

		/// <summary>
		/// Performs a backward transformation of the input vector and
		/// returns the results in a new vector.
		/// </summary>
		/// <param name="input">
		/// A real vector with the transformation of <c>input</c>.
		/// </param>
		/// <returns>A new vector with output data.</returns>
		/// <exception cref="InvalidOperationException">The domain of the transformation
		/// is real, but the input vector is not conjugate-symmetric.</exception>
		public GeneralVector BackwardTransform(ComplexConjugateSignalVector input)
		{
			if (Domain != FftDomain.Complex)
			{
				ThrowException.InvalidOperation();
			}
			if (input == null)
			{
				ThrowException.ArgumentNull("input");
			}

			Commit();

			GeneralVector genericOutput = new GeneralVector(input.Length);
			ComplexConjugateSignalVector csInput = input;
			// The null check above throws first, so this branch is never taken.
			if (csInput == null)
			{
				// This algorithm allocates a new storage array.
				csInput = new ComplexConjugateSignalVector(input.Length, 
					input.GetSubvector(0, input.Length / 2).ToGeneralVector());
			}

			BackwardTransform(csInput, genericOutput);
			return genericOutput;
		}

		/// <summary>
		/// Performs a backward transformation of the input vector.
		/// </summary>
		/// <param name="input">
		/// A vector with the transformation of <c>input</c>.
		/// </param>
		/// <param name="output">
		/// A vector with output data.
		/// </param>
		public void BackwardTransform(ComplexVector input, ComplexVector output)
		{
			if (input == null)
			{
				ThrowException.ArgumentNull("input");
			}
			if (output == null)
			{
				ThrowException.ArgumentNull("output");
			}

			ComplexGeneralVector genericOutput = output as ComplexGeneralVector;
			if (genericOutput == null)
			{
				genericOutput = new ComplexGeneralVector(output.Length);
			}

			BackwardTransform(input.AsGeneralVector(), genericOutput);
			if (!ReferenceEquals(output, genericOutput))
			{
				genericOutput.CopyTo(output);
			}
		}

		/// <summary>
		/// Performs a backward transformation of the input vector and returns the
		/// results in a new vector.
		/// </summary>
		/// <param name="input">
		/// A vector with the transformation of <c>input</c>.
		/// </param>
		/// <returns>A new vector with output data.</returns>
		public ComplexGeneralVector BackwardTransform(ComplexVector input)
		{
			if (input == null)
			{
				ThrowException.ArgumentNull("input");
			}
			ComplexGeneralVector result = new ComplexGeneralVector(input.Length);
			BackwardTransform(input.AsGeneralVector(), result);
			return result;
		}

		/// <summary>
		/// Performs a backward transformation of the input vector, replacing the 
		/// contents of the input vector with the results.
		/// </summary>
		/// <param name="input">A complex vector with input data.</param>
		/// <exception cref="ArgumentNullException">The value of <paramref name="input"/> 
		/// is null.</exception>
		public void BackwardTransformInPlace(ComplexVector input)
		{
			if (input == null)
			{
				ThrowException.ArgumentNull("input");
			}

			var gVector = input.AsGeneralVector();
			BackwardTransformInPlace(gVector);
			if (!ReferenceEquals(input, gVector))
			{
				gVector.CopyTo(input);
			}
		}
	}
}
