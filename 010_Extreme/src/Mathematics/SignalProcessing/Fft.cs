/*
 * Wraps a fixed-length FFT backend behind vector-level calls. The factory methods obtain a
 * concrete real or complex instance from CoreImplementations<T>.Fft, and the abstract slice-based
 * methods do the actual transform. The overloads taking dense or conjugate-signal vectors check
 * for null and compare each length with GetLength(0), then pass the underlying storage to those
 * abstract methods. The Vector overloads accept any vector type and convert or wrap it as dense or
 * conjugate-signal storage. They then call the checked overloads and copy results back when the
 * caller's vector was not itself the storage used. The real-domain Vector overloads call Commit
 * first, and the formatted ones also handle the two-sided, one-sided and raw one-sided spectrum
 * layouts.
 */
using System;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Computes the fast Fourier tranform and its inverse.
    /// </summary>
    /// <remarks>
    /// <para>
    /// An instance of this class represents an FFT implementation of a particular
    /// type, length, and direction ("forward" or "backward").
    /// </para>
    /// <para>
    /// The forward FFT transforms values in signal space (time or space domain)
    /// into the correlating frequency domain. Vice versa, the backward FFT
    /// transforms frequency domain values into the signal space.
    /// </para>
    /// </remarks>
    public abstract class Fft<T> : FftBase<T>
    {
        #region Backend Methods

        /// <summary>
        /// Backend entry points that concrete implementations supply. They work directly on array
        /// slices and are reached here only through the length-checked overloads further down. The
        /// real forward form reads real samples and writes complex values, and the real backward
        /// form does the reverse.
        /// </summary>
        public abstract void ForwardTransform(
            ArraySlice<T> input,
            ArraySlice<Complex<T>> output);
        public abstract void ForwardTransform(
            ArraySlice<Complex<T>> input,
            ArraySlice<Complex<T>> output);
        public abstract void ForwardTransformInPlace(ArraySlice<Complex<T>> input);
        public abstract void BackwardTransform(
            ArraySlice<Complex<T>> input,
            ArraySlice<T> output);
        public abstract void BackwardTransform(
            ArraySlice<Complex<T>> input,
            ArraySlice<Complex<T>> output);
        public abstract void BackwardTransformInPlace(ArraySlice<Complex<T>> input);

        #endregion

        /// <summary>
        /// Hands the domain and transform length to the base class. Every length check below
        /// compares vector lengths with GetLength(0).
        /// </summary>
        protected Fft(FftDomain domain, int length) :
            base(domain, length)
        {
        }

        #region Factory Methods

        /// <summary>
        /// Creation is delegated to CoreImplementations&lt;T&gt;.Fft, so the concrete type returned
        /// is decided there, not in this class.
        /// </summary>
        public static Fft<T> CreateReal(int length)
        {
            return CoreImplementations<T>.Fft.Create1DRealFft(length);
        }

        public static Fft<T> CreateComplex(int length)
        {
            return CoreImplementations<T>.Fft.Create1DComplexFft(length);
        }

        #endregion

        #region VectorDsp Methods

        public void ForwardTransform(
            DenseVector<T> input,
            ComplexConjugateSignalVector<T> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            int length = this.GetLength(0);
            // A mismatch in either length throws before the backend runs, so this path never hands
            // the backend a vector of the wrong size.
            PerformanceGoalException.ThrowIf(input.Length != length, "input");
            PerformanceGoalException.ThrowIf(output.Length != length, "output");
            // The backend writes complex results through OffsetValuesView, the slice view of the
            // conjugate-signal vector's stored values.
            this.ForwardTransform(input.Storage, output.OffsetValuesView);
        }

        public void ForwardTransform(
            DenseVector<Complex<T>> input,
            DenseVector<Complex<T>> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            int length = this.GetLength(0);
            PerformanceGoalException.ThrowIf(input.Length != length, "input");
            PerformanceGoalException.ThrowIf(output.Length != length, "output");
            this.ForwardTransform(input.Storage, output.Storage);
        }

        public void ForwardTransformInPlace(DenseVector<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            int length = this.GetLength(0);
            PerformanceGoalException.ThrowIf(input.Length != length, "input");
            // In-place variant: there is only one length to check, and the same storage is both
            // read and written.
            this.ForwardTransformInPlace(input.Storage);
        }

        public void BackwardTransform(
            ComplexConjugateSignalVector<T> input,
            DenseVector<T> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            int length = this.GetLength(0);
            PerformanceGoalException.ThrowIf(input.Length != length, "input");
            PerformanceGoalException.ThrowIf(output.Length != length, "output");
            // Mirror of the real forward path: the conjugate-signal vector is read through
            // OffsetValuesView, and real samples are written into the dense output's storage.
            this.BackwardTransform(input.OffsetValuesView, output.Storage);
        }

        public void BackwardTransform(
            DenseVector<Complex<T>> input,
            DenseVector<Complex<T>> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            int length = this.GetLength(0);
            PerformanceGoalException.ThrowIf(input.Length != length, "input");
            PerformanceGoalException.ThrowIf(output.Length != length, "output");
            this.BackwardTransform(input.Storage, output.Storage);
        }

        public void BackwardTransformInPlace(DenseVector<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            int length = this.GetLength(0);
            PerformanceGoalException.ThrowIf(input.Length != length, "input");
            this.BackwardTransformInPlace(input.Storage);
        }

        #endregion

        #region Vector Metods

        /// <summary>
        /// Allocates a conjugate-signal vector of the input's length. The two-argument call
        /// resolves to the Vector overload below, so the result uses the two-sided layout.
        /// </summary>
        public ComplexConjugateSignalVector<T> ForwardTransform(Vector<T> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            var output = new ComplexConjugateSignalVector<T>(input.Length);
            this.ForwardTransform(input, output);
            return output;
        }

        /// <summary>
        /// Only valid for a real-domain instance. TwoSided needs equal lengths, while OneSided and
        /// OneSidedRaw need output.Length == input.Length / 2 + 1. For example, 8 samples need 5
        /// outputs and 7 samples need 4.
        /// </summary>
        public void ForwardTransform(Vector<T> input, Vector<Complex<T>> output, RealFftFormat outputFormat)
        {
            if (this.Domain != FftDomain.Real)
                throw new InvalidOperationException();
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            if (outputFormat == RealFftFormat.TwoSided)
            {
                if (output.Length != input.Length)
                    throw PerformanceGoalException.CreateForSameSizeRequired("input", "output");
            }
            else if (outputFormat == RealFftFormat.OneSided || outputFormat == RealFftFormat.OneSidedRaw)
            {
                if (output.Length != input.Length / 2 + 1)
                    throw PerformanceGoalException.CreateForSameSizeRequired("input", "output");
            }
            else
                throw new ArgumentOutOfRangeException("outputFormat");

            // Commit runs before any buffer is touched. All the real-domain Vector overloads call
            // it, while the complex ones reach the backend without calling it here.
            this.Commit();
            var inputStorage = input.AsDenseVector();
            var conjOutput = output as ComplexConjugateSignalVector<T>;
            DenseVector<Complex<T>> outputStorage = null;
            // There are three cases for the output. A conjugate-signal vector is written directly,
            // and a dense vector is wrapped so the transform can write into its storage. Any other
            // vector gets a fresh conjugate-signal buffer and is filled afterwards.
            if (conjOutput == null)
            {
                outputStorage = output as DenseVector<Complex<T>>;
                if (outputStorage != null)
                    conjOutput = new ComplexConjugateSignalVector<T>(input.Length, outputStorage);
                else
                    conjOutput = new ComplexConjugateSignalVector<T>(input.Length);
            }
            ForwardTransform(inputStorage, conjOutput);

            if (outputStorage != null)
            {
                // If the wrapper holds its own array instead of the caller's, the results are
                // copied over. When both share one array, this copy is skipped.
                if (outputStorage.Storage.Values != conjOutput.OffsetValuesView.Values)
                    conjOutput.CopyTo(outputStorage);
                // For OneSided, the slice from index 1 to (n - 1) / 2 is doubled, so the one-sided
                // values account for the dropped mirror half. The bound is 3 for both n = 8 and n
                // = 7, and index 0 (DC) is never scaled. OneSidedRaw keeps the values as computed.
                if (outputFormat == RealFftFormat.TwoSided)
                {
                    // The upper half is rebuilt from conjugate symmetry, X[i] = conj(X[n - i]).
                    // For n = 8, the loop sets indices 5, 6 and 7 from the conjugates of 3, 2 and
                    // 1, and indices 0 through 4 stay as computed.
                    int n = outputStorage.Length;
                    for (int i = n / 2 + 1; i < n; i++)
                    {
                        outputStorage.SetValue(
                            Operations<Complex<T>>.Conjugate(outputStorage.GetValue(n - i)),
                            i);
                    }
                }
                else if (outputFormat == RealFftFormat.OneSided)
                    outputStorage.GetSlice(1, (input.Length - 1) / 2).MultiplyInPlace(Operations<Complex<T>>.FromInt32(2));
            }
            else
            {
                // Nothing more is needed when the caller passed a conjugate-signal vector, because
                // the transform wrote into it directly.
                if (output != conjOutput)
                {
                    // Two-sided: the full-length conjugate-signal vector is copied into the
                    // caller's output.
                    if (outputFormat == RealFftFormat.TwoSided)
                        conjOutput.CopyTo(output);
                    else
                    {
                        if (outputFormat == RealFftFormat.OneSided)
                            conjOutput.GetSlice(1, (input.Length - 1) / 2).MultiplyInPlace(Operations<Complex<T>>.FromInt32(2));
                        // One-sided: only indices 0 through n / 2 are copied, which matches the n
                        // / 2 + 1 length checked above. For n = 7 that is indices 0 to 3.
                        int n = conjOutput.Length;
                        for (int i = 0; i <= n / 2; i++)
                            output.SetValue(conjOutput.GetValue(i), i);
                    }
                }
            }
        }

        /// <summary>
        /// Defaults to the two-sided layout, where output has the same length as input.
        /// </summary>
        public void ForwardTransform(Vector<T> input, Vector<Complex<T>> output)
        {
            ForwardTransform(input, output, RealFftFormat.TwoSided);
        }

        public void ForwardTransform(Vector<Complex<T>> input, Vector<Complex<T>> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");

            // A non-dense output gets a dense temporary, which is copied back once the transform
            // finishes.
            var outputStorage = output as DenseVector<Complex<T>>;
            if (outputStorage == null)
                outputStorage = Vector.Create<Complex<T>>(output.Length);

            this.ForwardTransform(input.AsDenseVector(), outputStorage);

            if (output != outputStorage)
                outputStorage.CopyTo(output);
        }

        public DenseVector<Complex<T>> ForwardTransform(
            Vector<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            var output = Vector.Create<Complex<T>>(input.Length);
            this.ForwardTransform(input.AsDenseVector(), output);
            return output;
        }

        public void ForwardTransformInPlace(Vector<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // AsDenseVector may return a separate dense vector. The comparison below detects that
            // case and copies the transformed values back, so the caller's vector still changes in
            // place.
            var inputStorage = input.AsDenseVector();
            this.ForwardTransformInPlace(inputStorage);

            if (input != inputStorage)
                inputStorage.CopyTo(input);
        }

        /// <summary>
        /// Inverse of the formatted forward transform. In the one-sided formats the input holds
        /// output.Length / 2 + 1 values, for example 5 spectrum values for 8 real samples.
        /// </summary>
        public void BackwardTransform(Vector<Complex<T>> input, Vector<T> output, RealFftFormat outputFormat)
        {
            if (this.Domain != FftDomain.Real)
                throw new InvalidOperationException();
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            if (outputFormat == RealFftFormat.TwoSided)
            {
                if (output.Length != input.Length)
                    throw PerformanceGoalException.CreateForSameSizeRequired("input", "output");
            }
            else if (outputFormat == RealFftFormat.OneSided || outputFormat == RealFftFormat.OneSidedRaw)
            {
                if (input.Length != output.Length / 2 + 1)
                    throw PerformanceGoalException.CreateForSameSizeRequired("input", "output");
            }
            else
                throw new ArgumentOutOfRangeException("outputFormat");

            this.Commit();
            var outputStorage = output.AsDenseVector();
            // This is the same three-way handling as the forward transform: use a conjugate-signal
            // vector as is, wrap a dense vector, or otherwise wrap a dense copy of the input.
            var conjInput = input as ComplexConjugateSignalVector<T>;
            DenseVector<Complex<T>> inputStorage = null;
            if (conjInput == null)
            {
                inputStorage = input as DenseVector<Complex<T>>;
                if (inputStorage != null)
                    conjInput = new ComplexConjugateSignalVector<T>(output.Length, inputStorage);
                else
                    conjInput = new ComplexConjugateSignalVector<T>(output.Length, input.ToDenseVector());
            }

            // OneSided spectra carry doubled interior bins, so those are halved back to the plain
            // transform values before the backend runs. OneSidedRaw input is used as given.
            if (outputFormat == RealFftFormat.OneSided)
                conjInput.GetSlice(1, (output.Length - 1) / 2).DivideInPlace(Operations<Complex<T>>.FromInt32(2));
            this.BackwardTransform(conjInput, outputStorage);
            // The halving above may have changed the caller's own values (a dense or
            // conjugate-signal input). Multiplying by 2 again restores the input as it was given.
            if (outputFormat == RealFftFormat.OneSided)
                conjInput.GetSlice(1, (output.Length - 1) / 2).MultiplyInPlace(Operations<Complex<T>>.FromInt32(2));

            // If AsDenseVector produced a separate buffer, the real samples are copied into the
            // caller's output.
            if (output != outputStorage)
                outputStorage.CopyTo(output);
        }

        /// <summary>
        /// Unlike the formatted overload, this one checks no length relation itself. The call below
        /// resolves to the conjugate-signal/dense overload, which compares both lengths with
        /// GetLength(0).
        /// </summary>
        public void BackwardTransform(Vector<Complex<T>> input, Vector<T> output)
        {
            if (this.Domain != FftDomain.Real)
                throw new InvalidOperationException();
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            this.Commit();
            var outputStorage = output as DenseVector<T>;
            if (outputStorage == null)
                outputStorage = Vector.Create<T>(output.Length);

            var conjInput = input as ComplexConjugateSignalVector<T>;
            DenseVector<Complex<T>> inputStorage = null;
            if (conjInput == null)
            {
                inputStorage = input as DenseVector<Complex<T>>;
                // Only a dense vector with offset 0 and stride 1 is wrapped directly. Any other
                // input is reduced to a dense copy of its slice from 0 to input.Length / 2, which
                // is then wrapped with the full length.
                if ((inputStorage != null) && (inputStorage.Storage.Offset == 0) && (inputStorage.Storage.Stride == 1))
                    conjInput = new ComplexConjugateSignalVector<T>(input.Length, inputStorage);
                else
                    conjInput = new ComplexConjugateSignalVector<T>(input.Length, input.GetSlice(0, input.Length / 2).ToDenseVector());
            }
            this.BackwardTransform(conjInput, outputStorage);

            if (output != outputStorage)
                outputStorage.CopyTo(output);
        }

        /// <summary>
        /// Allocates a dense real output of the conjugate-signal vector's length and runs the
        /// length-checked backward transform into it.
        /// </summary>
        public DenseVector<T> BackwardTransform(ComplexConjugateSignalVector<T> input)
        {
            if (this.Domain != FftDomain.Real)
                throw new InvalidOperationException();
            if (input == null)
                throw new ArgumentNullException("input");
            this.Commit();
            var output = Vector.Create<T>(input.Length);
            ComplexConjugateSignalVector<T> conjInput = input;
            this.BackwardTransform(conjInput, output);

            return output;
        }

        /// <summary>
        /// Uses the same temporary-and-copy-back pattern as the complex forward overload.
        /// </summary>
        public void BackwardTransform(Vector<Complex<T>> input, Vector<Complex<T>> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            var outputStorage = output as DenseVector<Complex<T>>;
            if (outputStorage == null)
                outputStorage = Vector.Create<Complex<T>>(output.Length);

            this.BackwardTransform(input.AsDenseVector(), outputStorage);

            if (output != outputStorage)
                outputStorage.CopyTo(output);
        }

        public DenseVector<Complex<T>> BackwardTransform(Vector<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            // The result takes the input's length, so the check against GetLength(0) throws for
            // any other input size.
            var output = Vector.Create<Complex<T>>(input.Length);
            this.BackwardTransform(input.AsDenseVector(), output);
            return output;
        }

        public void BackwardTransformInPlace(Vector<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            // Follows the same copy-back rule as the in-place forward overload, for vectors that
            // AsDenseVector could not use directly.
            var inputStorage = input.AsDenseVector();
            this.BackwardTransformInPlace(inputStorage);

            if (input != inputStorage)
                inputStorage.CopyTo(input);
        }

        #endregion
    }
}
