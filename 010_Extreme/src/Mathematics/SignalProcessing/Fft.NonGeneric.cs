using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Complex;
using Extreme.Mathematics.CoreImplementations;
using Extreme.Collections;

namespace Extreme.Mathematics.SignalProcessing
{
    #region Fourier transforms
    /// <summary>
    /// Provides a fast Fourier transform (FFT).
    /// </summary>
    /// <remarks>
    /// This class implements the fast Fourier transform (FFT), which is
    /// a fast algorithm for the computation of the discrete Fourier transform (DFT).
    /// </remarks>
    public abstract class Fft : FftBase<double>
    {
        /// <summary>
        /// Computes the forward transform for the fast Fourier transform on real input.
        /// </summary>
        /// <param name="input">A real signal.</param>
        /// <param name="output">The forward transform of the FFT. It is a
        /// conjugated, redundant semispace (as returned by the native FFT).</param>
        /// <remarks>
        /// The output type corresponds to the native output type of the FFT, as it is not
        /// a general complex vector (the input is real and so the output is symmetric).
        /// </remarks>
        public abstract void ForwardTransform(ArraySlice<double> input,
            ArraySlice<DoubleComplex> output);

        /// <summary>
        /// Computes the forward transform for the fast Fourier transform.
        /// </summary>
        /// <param name="input">An input signal.</param>
        /// <param name="output">The forward transform of the fast Fourier transform.</param>
        public abstract void ForwardTransform(ArraySlice<DoubleComplex> input, 
            ArraySlice<DoubleComplex> output);

        /// <summary>
        /// Computes the forward transform for the fast Fourier transform in-place.
        /// </summary>
        /// <param name="input">An input signal.</param>
        public abstract void ForwardTransformInPlace(ArraySlice<DoubleComplex> input);

        /// <summary>
        /// Computes the backward transform for the fast Fourier transform.
        /// </summary>
        /// <param name="input">A semispace, conjugated and redundant.</param>
        /// <param name="output">The real, correct space.</param>
        public abstract void BackwardTransform(ArraySlice<DoubleComplex> input, ArraySlice<double> output);

        /// <summary>
        /// Computes the backward transform for the fast Fourier transform.
        /// </summary>
        /// <param name="input">A semispace, conjugated and redundant.</param>
        /// <param name="output">The correct space.</param>
        public abstract void BackwardTransform(ArraySlice<DoubleComplex> input, ArraySlice<DoubleComplex> output);

        /// <summary>
        /// Computes the backward transform for the fast Fourier transform in-place.
        /// </summary>
        /// <param name="input">A semispace, conjugated and redundant.</param>
        public abstract void BackwardTransformInPlace(ArraySlice<DoubleComplex> input);

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Fft"/> class
        /// of the specified domain and length.
        /// </summary>
        /// <param name="domain"><see cref="Extreme.Mathematics.CoreImplementations.FftDomain"/> of the FFT algorithm.</param>
        /// <param name="length">Number of points in the input space.</param>
        protected Fft(FftDomain domain, int length)
            : base(domain, length)
        {
        }
        #endregion

        #region FFT static factories
        /// <summary>
        /// Creates a real fast Fourier transform object of the specified length.
        /// </summary>
        /// <param name="length"></param>
        /// <returns>Returns a reference to a new <see cref="Fft"/> object.</returns>
        public static Fft CreateReal(int length)
        {
            // Produces an object in the real domain, which is what the real-output wrappers
            // require.
            return CoreImplementations.Fft.Create1DRealFft(length);
        }

        /// <summary>
        /// Creates a complex fast Fourier transform object of the specified length.
        /// </summary>
        /// <param name="length"></param>
        /// <returns>Returns a reference to a new <see cref="Fft"/> object.</returns>
        public static Fft CreateComplex(int length)
        {
            // Produces an object in the complex domain; the real-format wrappers reject it.
            return CoreImplementations.Fft.Create1DComplexFft(length);
        }
        #endregion

        #region Forward transform methods
        /// <summary>
        /// Computes the forward transform for the fast Fourier transform on real input.
        /// </summary>
        /// <param name="input">The input vector, representing a real signal.</param>
        /// <param name="output">A vector to receive the forward transform of the FFT.
        /// It is a conjugated, redundant semispace (as returned by the native FFT).</param>
        /// <exception cref="ArgumentNullException">Either <paramref name="input"/> or <paramref name="output"/>
        /// is <see langword="null"/> (<see langword="Nothing"/> in Visual Basic).</exception>
        /// <exception cref="ArgumentSizeException"><paramref name="input"/> must have a length equal to
        /// the length of this object.</exception>
        /// <remarks>
        /// <para>Because the <paramref name="input"/> parameter is real valued, the <paramref name="output"/>
        /// parameter will contain a symmetric vector. Since the output type is not a general complex vector,
        /// but a conjugate, redundant vector, <paramref name="output"/> is of type
        /// <see cref="ComplexConjugateSignalVector"/>.</para>
        /// </remarks>
        /// <example>
        /// This example shows how to use the <see cref="ForwardTransform(DenseVector,ComplexConjugateSignalVector)"/> method.
        /// <code>
        /// <![CDATA[
        /// using Extreme.Mathematics.LinearAlgebra;
        /// using Extreme.Mathematics.LinearAlgebra.Complex;
        /// using Extreme.Mathematics.SignalProcessing;
        /// 
        /// class Program
        /// {
        ///     static void Main(string[] args)
        ///     {
        ///         // Generate an input sequence of 256 random network
        ///         // bandwidth measurements in the range [0 - 10]
        ///         // representing hours of the day
        /// 
        ///         var input = Vector.CreateRandom(256)*10;
        /// 
        ///         // Create a Fft object
        ///         var fft = Fft.CreateReal(256);
        /// 
        ///         // Create container for the forward transform computed by the fft object
        ///         var transformResult = new ComplexConjugateSignalVector(256);
        /// 
        ///         // Compute the Fourier transform of the input and store it in transformResult
        ///         fft.ForwardTransform(input, transformResult);
        /// 
        ///         // Print out the transformed signal to the console
        ///         foreach (var number in transformResult)
        ///         {
        ///             Console.WriteLine(number.ToString());
        ///         }
        /// 
        ///         // Create container to store an array
        ///         var inputAfterRoundTrip = Vector.Create(256);
        /// 
        ///         // Store the original data into inputAfterRoundTrip
        ///         fft.BackwardTransform(transformResult, inputAfterRoundTrip);
        /// 
        ///         // Print out the result of the round trip to console to make sure the input and output are the same
        ///         foreach (var number in inputAfterRoundTrip)
        ///         {
        ///             Console.WriteLine(number.ToString());
        ///         }
        ///     }
        /// }
        /// ]]>
        /// </code>
        /// </example>
        public void ForwardTransform(DenseVector input, ComplexConjugateSignalVector output)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            if (object.ReferenceEquals(output, null)) { throw new ArgumentNullException("output"); }
            // GetLength(0) is the length the transform was created for, and every argument has to
            // match it.
            int n = this.GetLength(0);
            // The input length must equal this object's length. It is checked here because the
            // storage-level overloads receive raw slices without any length information.
            if (input.Length != n) SAB.Z("input");
            // The output must also have the full transform length N.
            if (output.Length != n) SAB.Z("output");
            #endregion
            #endregion

            // StorageAsComplex exposes the conjugate vector's storage as the complex slice that
            // the storage-level overload expects.
            ForwardTransform(input.Storage, output.StorageAsComplex);
        }

        /// <summary>
        /// Computes the forward transform for the fast Fourier transform on complex input.
        /// </summary>
        /// <param name="input">The input vector containing a complex signal.</param>
        /// <param name="output">A vector to receive the forward transform of the FFT.</param>
        /// <exception cref="ArgumentNullException">Either <paramref name="input"/> or <paramref name="output"/>
        /// is <see langword="null"/> (<see langword="Nothing"/> in Visual Basic).</exception>
        /// <exception cref="ArgumentSizeException"><paramref name="input"/> and <paramref name="output"/>
        /// must have a length equal to the length of this object.</exception>
        public void ForwardTransform(ComplexDenseVector input, ComplexDenseVector output)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            if (object.ReferenceEquals(output, null)) { throw new ArgumentNullException("output"); }
            int n = this.GetLength(0);
            // Both vectors must have exactly the transform length.
            if (input.Length != n) SAB.Z("input");
            if (output.Length != n) SAB.Z("output");
            #endregion
            #endregion

            ForwardTransform(input.Storage, output.Storage);
        }

        /// <summary>
        /// Computes the forward transform for the fast Fourier transform in-place on complex input.
        /// </summary>
        /// <param name="input">The input vector containing a complex signal.</param>
        /// <exception cref="ArgumentNullException">Either <paramref name="input"/> is <see langword="null"/> (<see langword="Nothing"/> in Visual Basic).</exception>
        /// <exception cref="ArgumentSizeException"><paramref name="input"/> must have a length equal to
        /// the length of this object.</exception>
        public void ForwardTransformInPlace(ComplexDenseVector input)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            int n = this.GetLength(0);
            // An in-place transform needs the vector length to equal the transform length.
            if (input.Length != n) SAB.Z("input");
            #endregion
            #endregion

            ForwardTransformInPlace(input.Storage);
        }

        #region #BackwardTransform(ComplexConjugateSignalVector input, DenseVector output)
        /// <summary>
        /// Computes the backward transform for the fast Fourier transform on real input.
        /// </summary>
        /// <param name="input">A complex vector, representing a semispace, conjugated and redundant.</param>
        /// <param name="output">A vector to receive the real, correct space.</param>
        /// <exception cref="ArgumentNullException">Either <paramref name="input"/>
        /// or <paramref name="output"/> is <see langword="null"/> (<see langword="Nothing"/> in Visual Basic).</exception>
        /// <exception cref="ArgumentSizeException"><paramref name="input"/> and <paramref name="output"/>
        /// must have a length equal to the length of this object.</exception>
        /// <remarks>
        /// Because <paramref name="input"/> is conjugate and redundant, <paramref name="output"/> is a real, correct space.
        /// Since the input type is not a general complex vector, but a conjugated and redundant vector,
        /// <paramref name="input"/> is of type <see cref="ComplexConjugateSignalVector"/>.
        /// </remarks>
        public void BackwardTransform(ComplexConjugateSignalVector input, DenseVector output)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            if (object.ReferenceEquals(output, null)) { throw new ArgumentNullException("output"); }
            int n = this.GetLength(0);
            // Both sides use the full length N here; the one-sided layouts are handled by the
            // format-aware wrapper.
            if (input.Length != n) SAB.Z("input");
            if (output.Length != n) SAB.Z("output");
            #endregion
            #endregion

            BackwardTransform(input.StorageAsComplex, output.Storage);
        }
        #endregion // #BackwardTransform(ComplexConjugateSignalVector input, DenseVector output)

        /// <summary>
        /// Computes the backward transform for the fast Fourier transform on complex input.
        /// </summary>
        /// <param name="input">A complex vector, representing a semispace.</param>
        /// <param name="output">A vector to receive the correct space.</param>
        /// <exception cref="ArgumentNullException">Either <paramref name="input"/>
        /// or <paramref name="output"/> is <see langword="null"/> (<see langword="Nothing"/> in Visual Basic).</exception>
        /// <exception cref="ArgumentSizeException"><paramref name="input"/> and <paramref name="output"/>
        /// must have a length equal to the length of this object.</exception>
        public void BackwardTransform(ComplexDenseVector input, ComplexDenseVector output)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            if (object.ReferenceEquals(output, null)) { throw new ArgumentNullException("output"); }
            int n = this.GetLength(0);
            if (input.Length != n) SAB.Z("input");
            if (output.Length != n) SAB.Z("output");
            #endregion
            #endregion

            BackwardTransform(input.Storage, output.Storage);
        }

        /// <summary>
        /// Computes the backward transform for the fast Fourier transform in-place on complex input.
        /// </summary>
        /// <param name="input">A complex vector, representing a semispace.</param>
        public void BackwardTransformInPlace(ComplexDenseVector input)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            int n = this.GetLength(0);
            // The in-place backward transform also requires the full transform length.
            if (input.Length != n) SAB.Z("input");
            #endregion
            #endregion

            BackwardTransformInPlace(input.Storage);
        }

        #region Wrappers
        #region Forward wrappers
        /// <summary>
        /// Computes the forward transform for the fast Fourier transform on real input.
        /// </summary>
        /// <param name="input">The input vector, representing a real signal.</param>       
        /// <returns>Returns a new <see cref="ComplexConjugateSignalVector"/> object,
        /// containing the forward Fourier transform of <paramref name="input"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="input"/> is <see langword="null"/>
        /// (<see langword="Nothing"/> in Visual Basic).</exception>
        /// <exception cref="ArgumentSizeException"><paramref name="input"/> must have a length equal to
        /// the length of this object.</exception>
        public ComplexConjugateSignalVector ForwardTransform(Vector input)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            #endregion
            #endregion

            // The new conjugate vector has the input's length. A length mismatch with this object
            // is reported by the dense overload.
            ComplexConjugateSignalVector output = new ComplexConjugateSignalVector(input.Length);
            // The cast to ComplexVector sends this call to the overload that takes a format, which
            // applies the TwoSided layout. The output length equals the input length, so the
            // length check there passes.
            ForwardTransform(input, (ComplexVector)output);
            return output;
        }

        /// <summary>
        /// Computes the forward transform for the fast Fourier transform on real input.
        /// </summary>
        /// <param name="input">The input vector, representing a real signal.</param>
        /// <param name="output">A vector to receive the forward transform of the FFT.</param>
        /// <param name="outputFormat">The format of the output.</param>
        public void ForwardTransform(Vector input, ComplexVector output, RealFftFormat outputFormat)
        {
            // The domain check comes before the argument checks, so a complex-domain object is
            // rejected even when the arguments are valid.
            if (Domain != FftDomain.Real)
                SAB.O();
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            if (object.ReferenceEquals(output, null)) { throw new ArgumentNullException("output"); }
            // Any format value other than the three listed here is rejected before any work is
            // done.
            if (outputFormat == RealFftFormat.TwoSided)
            {
                if (output.Length != input.Length)
                    SAB.V("input", "output");
            }
            else if (outputFormat == RealFftFormat.OneSided || outputFormat == RealFftFormat.OneSidedRaw)
            {
                // One-sided output holds input.Length / 2 + 1 bins, from DC up to Nyquist. For 8
                // samples that is 5 bins; for 7 samples it is 4 bins. Two-sided output must match
                // the input length exactly.
                if (output.Length != (input.Length / 2 + 1))
                    SAB.V("input", "output");
            }
            else
                throw new ArgumentOutOfRangeException("outputFormat");
            #endregion
            #endregion

            // Commit runs only after every precondition has passed, so a rejected call never
            // commits anything.
            Commit();
            DenseVector inputVector = input.AsDenseVector();
            // A ComplexConjugateSignalVector is used directly as the output. Any other output type
            // goes through a conjugate wrapper instead, and the result is copied or converted back
            // afterwards.
            var outputConjugate = output as ComplexConjugateSignalVector;
            ComplexDenseVector outputDense = null;
            if (object.ReferenceEquals(outputConjugate, null))
            {
                // Use dense vector as output
                outputDense = output as ComplexDenseVector;
                // A dense output is wrapped so that the transform can write into its storage. Any
                // other output type gets fresh temporary storage.
                if (!object.ReferenceEquals(outputDense, null))
                    outputConjugate = new ComplexConjugateSignalVector(input.Length, outputDense);
                else
                    outputConjugate = new ComplexConjugateSignalVector(input.Length);
            }
            ForwardTransform(inputVector, outputConjugate);

            if (!object.ReferenceEquals(outputDense, null))
            {
                // Using dense output, we may need to copy the result from the conjugate only if we didn't use the dense vector to store the result
                if (outputDense.StorageArray != outputConjugate.StorageAsComplex.Values)
                    outputConjugate.CopyTo(outputDense);

                // Use the result
                if (outputFormat == RealFftFormat.TwoSided)
                {
                    // Fill in the conjugate part
                    int n = outputDense.Length;
                    // Two-sided output rebuilds the upper half from the lower half using the
                    // real-input symmetry X[i] = conj(X[n-i]). For n = 8 the loop sets bins 5, 6
                    // and 7 from the conjugates of bins 3, 2 and 1. Bins 0..n/2 must already hold
                    // the computed transform before this loop runs.
                    for (int i = n / 2 + 1; i < n; i++)
                        outputDense.SetValue(outputDense.GetValue(n - i).Conjugate(), i);
                }
                else if (outputFormat == RealFftFormat.OneSided)
                {
                    // One-sided format doubles bins 1 through (N-1)/2 so that their magnitudes
                    // also carry the energy of the discarded mirrored half. Bin 0 is never
                    // doubled, and neither is the Nyquist bin when N is even. For N = 8 bins 1..3
                    // are doubled and bins 0 and 4 are left as they are; for N = 7 bins 1..3 are
                    // doubled and bin 0 is left alone.
                    var outputDenseSlice = outputDense.GetSubvector(1, (input.Length - 1) / 2);
                    outputDenseSlice.Multiply((DoubleComplex)2.0);
                }
            }
            else if (!object.ReferenceEquals(output, outputConjugate))
            {
                // Using another output type, we need to copy or convert the result
                if (outputFormat == RealFftFormat.TwoSided)
                {
                    // The conjugate property is preserved, so copy to output
                    outputConjugate.CopyTo(output);
                }
                else
                {
                    // The conjugate property is removed
                    for (int i = 0; i <= outputConjugate.Length / 2; i++)
                        output.SetValue(outputConjugate.GetValue(i), i);
                }
            }
        }

        /// <summary>
        /// Computes the forward transform for the fast Fourier transform on real input.
        /// </summary>
        /// <param name="input">The input vector, representing a real signal.</param>
        /// <param name="output">A vector to receive the forward transform of the FFT.</param>
        /// <remarks>
        /// This method uses the <see cref="RealFftFormat.TwoSided"/> output format.
        /// </remarks>
        public void ForwardTransform(Vector input, ComplexVector output)
        {
            // The TwoSided layout gives an output as long as the input.
            ForwardTransform(input, output, RealFftFormat.TwoSided);
        }

        /// <summary>
        /// Computes the forward transform for the fast Fourier transform on complex input.
        /// </summary>
        /// <param name="input">The input vector containing a complex signal.</param>
        /// <param name="output">A vector to receive the forward transform of the FFT.</param>
        /// <exception cref="ArgumentNullException"><paramref name="input"/> or <paramref name="output"/> is <see langword="null"/>
        /// (<see langword="Nothing"/> in Visual Basic).</exception>
        public void ForwardTransform(ComplexVector input, ComplexVector output)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            if (object.ReferenceEquals(output, null)) { throw new ArgumentNullException("output"); }
            #endregion
            #endregion

            // A non-dense output gets a dense temporary, and the result is copied back afterwards.
            ComplexDenseVector outputVector = output as ComplexDenseVector;
            if (object.ReferenceEquals(outputVector, null))
                outputVector = new ComplexDenseVector(output.Length);

            ForwardTransform(input.AsDenseVector(), outputVector);

            // The copy is skipped when the output itself was used as storage.
            if (!object.ReferenceEquals(output, outputVector))
                outputVector.CopyTo(output);
        }

        /// <summary>
        /// Computes the forward transform for the fast Fourier transform on complex input.
        /// </summary>
        /// <param name="input">The input vector containing a complex signal.</param>
        /// <returns>Returns a new <see cref="ComplexDenseVector"/> containing
        /// the forward Fourier transform of <paramref name="input"/>.</returns>
        public ComplexDenseVector ForwardTransform(ComplexVector input)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            #endregion
            #endregion

            // The result always has the input's length, and the length check in the overload below
            // runs against this object's length.
            ComplexDenseVector output = new ComplexDenseVector(input.Length);

            ForwardTransform(input.AsDenseVector(), output);

            return output;
        }

        /// <summary>
        /// Computes the forward transform for the fast Fourier transform in-place.
        /// </summary>
        /// <param name="input">The input vector containing a complex signal,
        /// which receives the forward transform.</param>
        public void ForwardTransformInPlace(ComplexVector input)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            #endregion
            #endregion

            // AsDenseVector may return the same object. The result is copied back only when a
            // separate dense vector was produced.
            ComplexDenseVector inputVector = input.AsDenseVector();
            ForwardTransformInPlace(inputVector);
            // Without this copy, a non-dense input would keep its original values.
            if (!object.ReferenceEquals(input, inputVector))
                inputVector.CopyTo(input);
        }
        #endregion // Forward wrappers

        #region Backward wrappers

        #region BackwardTransform(ComplexVector input, Vector output, RealFftFormat outputFormat)
        /// <summary>
        /// Computes the backward transform for the fast Fourier transform with real output.
        /// </summary>
        /// <param name="input">A complex vector, representing a semispace, conjugated and redundant.</param>
        /// <param name="output">A vector to receive the real, correct space computed by the backward FFT.</param>
        /// <param name="outputFormat">The format of the output.</param>
        /// <exception cref="ArgumentNullException"><paramref name="input"/> or <paramref name="output"/> is <see langword="null"/>
        /// (<see langword="Nothing"/> in Visual Basic).</exception>
        /// <exception cref="ArgumentSizeException"><paramref name="input"/>
        /// must have a length equal to the length of this object.</exception>
        public void BackwardTransform(ComplexVector input, Vector output, RealFftFormat outputFormat)
        {
            // Only a real-domain object can produce real output, so this check comes first, before
            // the null and length checks.
            if (Domain != FftDomain.Real)
                SAB.O();
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            if (object.ReferenceEquals(output, null)) { throw new ArgumentNullException("output"); }
            if (outputFormat == RealFftFormat.TwoSided)
            {
                if (output.Length != input.Length)
                    SAB.V("input", "output");
            }
            else if (outputFormat == RealFftFormat.OneSided || outputFormat == RealFftFormat.OneSidedRaw)
            {
                // One-sided input must hold output.Length / 2 + 1 bins. For 8 real outputs that is
                // 5 bins; for 7 real outputs it is 4 bins.
                if (input.Length != output.Length / 2 + 1)
                    SAB.V("input", "output");
            }
            else
                throw new ArgumentOutOfRangeException("outputFormat");
            #endregion
            #endregion

            // Commit runs after validation and before any storage is wrapped or scaled.
            Commit();
            DenseVector outputVector = output.AsDenseVector();
            var inputConjugate = input as ComplexConjugateSignalVector;
            ComplexDenseVector inputDense = null;
            if (object.ReferenceEquals(inputConjugate, null))
            {
                // Use dense vector as input
                inputDense = input as ComplexDenseVector;
                // Dense input is wrapped with the output length, which is the real signal length.
                // It is not wrapped with the input length, which may be the shorter one-sided
                // length.
                if (!object.ReferenceEquals(inputDense, null))
                    inputConjugate = new ComplexConjugateSignalVector(output.Length, inputDense);
                else
                    inputConjugate = new ComplexConjugateSignalVector(output.Length, input.ToDenseVector());
            }
            // For one-sided input, the doubled bins 1..(N-1)/2 are halved before the backward
            // transform so that the round trip returns the original signal. This step must come
            // before the transform call, and it undoes the scaling applied by the one-sided
            // forward transform.
            if (outputFormat == RealFftFormat.OneSided)
                inputConjugate.GetSubvector(1, (output.Length - 1) / 2).Multiply((DoubleComplex)0.5);
            // Compute the backward FFT
            BackwardTransform(inputConjugate, outputVector);
            // The halving above changes the caller's values. It is undone afterwards, but only
            // when the input is a ComplexDenseVector. This runs after the transform so that the
            // transform sees the halved values.
            if (outputFormat == RealFftFormat.OneSided)
            {
                // Assuming we're using a dense vector, we can retain the computed input
                if (input is ComplexDenseVector)
                    inputConjugate.GetSubvector(1, (output.Length - 1) / 2).Multiply((DoubleComplex)2.0);
            }
            // Output that AsDenseVector could not return as the same object receives its result
            // through this copy.
            if (!object.ReferenceEquals(output, outputVector))
                outputVector.CopyTo(output);
        }
        #endregion // BackwardTransform(ComplexVector input, Vector output, RealFftFormat outputFormat)

        #region BackwardTransform(ComplexVector input, Vector output)
        /// <summary>
        /// Computes the backward transform for the fast Fourier transform with real output.
        /// </summary>
        /// <param name="input">A complex vector, representing a semispace, conjugated and redundant.</param>
        /// <param name="output">A vector to receive the real, correct space computed by the backward FFT.</param>
        /// <remarks>
        /// This method uses the <see cref="RealFftFormat.TwoSided"/> output format.
        /// </remarks>
        public void BackwardTransform(ComplexVector input, Vector output)
        {
            // This path also needs a real-domain object, which is checked before the arguments.
            if (Domain != FftDomain.Real)
                SAB.O();
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            if (object.ReferenceEquals(output, null)) { throw new ArgumentNullException("output"); }
            #endregion
            #endregion

            // Commit has to happen before the transform call below.
            Commit();

            // A non-dense output gets a temporary dense vector, whose result is copied back at the
            // end.
            DenseVector outputVector = output as DenseVector;
            if (object.ReferenceEquals(outputVector, null))
                outputVector = Vector.Create(output.Length);

            var inputConjugate = input as ComplexConjugateSignalVector;
            ComplexDenseVector inputDense = null;
            if (object.ReferenceEquals(inputConjugate, null))
            {
                // Use dense vector as input if possible
                inputDense = input as ComplexDenseVector;
                // Dense input is wrapped directly only when it starts at offset 0 and has unit
                // stride. Other dense layouts cannot be handed to the conjugate wrapper as they
                // stand.
                if (!object.ReferenceEquals(inputDense, null)
                    && inputDense.StorageOffset == 0
                    && inputDense.StorageIncrement == 1)
                    inputConjugate = new ComplexConjugateSignalVector(input.Length, inputDense);
                else
                    inputConjugate = new ComplexConjugateSignalVector(input.Length, input.GetSubvector(0, input.Length / 2).ToDenseVector());
            }

            BackwardTransform(inputConjugate, outputVector);

            // The result is copied back only when a temporary was used.
            if (!object.ReferenceEquals(output, outputVector))
                outputVector.CopyTo(output);
        }
        #endregion // BackwardTransform(ComplexVector input, Vector output)

        #region BackwardTransform(ComplexConjugateSignalVector input)
        /// <summary>
        /// Computes the backward transform for the fast Fourier transform with real output.
        /// </summary>
        /// <param name="input">A complex vector, representing a semispace, conjugated and redundant.</param>
        /// <returns>Returns a new <see cref="DenseVector"/> containing
        /// the real, correct space computed by the backward FFT.</returns>
        /// <remarks>
        /// This method is similar to the <see cref="BackwardTransform(ComplexConjugateSignalVector,DenseVector)"/>
        /// method, but creates a new result vector of the optimal type (real category).
        /// </remarks>
        public DenseVector BackwardTransform(ComplexConjugateSignalVector input)
        {
            // Real output needs a real-domain object, which is checked before the null check.
            if (Domain != FftDomain.Real)
                SAB.O();
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }

            Commit();

            // The real result has as many elements as the conjugate input's logical length.
            DenseVector output = Vector.Create(input.Length);

            BackwardTransform(input, output);

            return output;
        }
        #endregion // BackwardTransform(ComplexConjugateSignalVector input)

        #region BackwardTransform(ComplexVector input, ComplexVector output)
        /// <summary>
        /// Computes the backward transform for the fast Fourier transform with complex output.
        /// </summary>
        /// <param name="input">A complex vector, representing a semispace.</param>
        /// <param name="output">A vector to receive the correct space computed by the backward FFT.</param>
        /// <exception cref="ArgumentNullException"><paramref name="input"/> or <paramref name="output"/> is <see langword="null"/>
        /// (<see langword="Nothing"/> in Visual Basic).</exception>
        /// <exception cref="ArgumentSizeException"><paramref name="input"/> and <paramref name="output"/>
        /// must have a length equal to the length of this object.</exception>
        public void BackwardTransform(ComplexVector input, ComplexVector output)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            if (object.ReferenceEquals(output, null)) { throw new ArgumentNullException("output"); }
            #endregion
            #endregion

            // A dense output is written directly; anything else gets a temporary that is copied
            // back.
            ComplexDenseVector outputVector = output as ComplexDenseVector;
            if (object.ReferenceEquals(outputVector, null))
                outputVector = new ComplexDenseVector(output.Length);

            BackwardTransform(input.AsDenseVector(), outputVector);

            if (!object.ReferenceEquals(output, outputVector))
                outputVector.CopyTo(output);
        }
        #endregion // BackwardTransform(ComplexVector input, ComplexVector output)

        #region BackwardTransform(ComplexVector input)
        /// <summary>
        /// Computes the backward transform for the fast Fourier transform with complex output.
        /// </summary>
        /// <param name="input">A complex vector, representing a semispace.</param>
        /// <returns>Returns a new <see cref="ComplexDenseVector"/> containing
        /// the correct space computed by the backward FFT.</returns>
        public ComplexDenseVector BackwardTransform(ComplexVector input)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            #endregion
            #endregion

            // The new output has the input's length, so an input of the wrong length is rejected
            // by the dense overload.
            ComplexDenseVector output = new ComplexDenseVector(input.Length);

            BackwardTransform(input.AsDenseVector(), output);

            return output;
        }
        #endregion // BackwardTransform(ComplexVector input)

        #region BackwardTransformInPlace(ComplexVector input)
        /// <summary>
        /// Computes the backward transform for the fast Fourier transform in-place.
        /// </summary>
        /// <param name="input">A vector to receive the correct space computed by the backward FFT.</param>
        public void BackwardTransformInPlace(ComplexVector input)
        {
            #region Contract
            #region Preconditions
            if (object.ReferenceEquals(input, null)) { throw new ArgumentNullException("input"); }
            #endregion
            #endregion

            // As with the forward in-place wrapper, writes reach the caller only through the same
            // object or through this copy.
            ComplexDenseVector inputVector = input.AsDenseVector();
            BackwardTransformInPlace(inputVector);
            if (!object.ReferenceEquals(input, inputVector))
                inputVector.CopyTo(input);
        }
        #endregion // BackwardTransformInPlace(ComplexVector input)

        #endregion // Backward wrappers

        #endregion // Wrappers
        #endregion // Transform methods
    } // class Fft
    #endregion // Fourier transforms
}
