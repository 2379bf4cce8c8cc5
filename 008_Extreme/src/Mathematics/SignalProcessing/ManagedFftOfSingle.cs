using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Represents a discrete Fourier transform implemented in managed code.
    /// The data of type <see cref="Single"/>.
    /// </summary>
    public sealed partial class ManagedFftOfSingle : Fft<Single>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ManagedFftOfSingle"/>
        /// class.
        /// </summary>
        /// <param name="domain">The domain of the transform.</param>
        /// <param name="length">The length of the transform.</param>
        public ManagedFftOfSingle(FftDomain domain, Int32 length)
            : base(domain, length)
        {
        }


        /// <summary>
        /// Automatically reallocates the array pointed to by the first
        /// argument when required.
        /// </summary>
        private static void AutoAllocate(ref Complex<Single>[] array,
            Int32 length)
        {
            // An existing array is reused when it is at least as long as needed, so the array
            // returned may be longer than length.
            if ((array == null) || (array.Length < length))
            {
                array = new Complex<Single>[length];
            }
        }


        /// <summary>
        /// Represents a butterfly step of the transform.
        /// </summary>
        private abstract class Butterfly
        {
            protected Butterfly(Int32 length, Complex<Single>[] W)
            {
                this.length = length;
                // W holds the twiddle table for the whole transform, and every butterfly in the
                // chain shares the same array instance.
                this.W = W;
            }

            /// <summary>
            /// The radix is the number of points combined by a single butterfly.
            /// </summary>
            public abstract Int32 Radix { get; }

            /// <summary>
            /// Length is the product of all radices that come after this butterfly in the chain,
            /// and it is also the number of sub-transforms interleaved at this level.
            /// </summary>
            public Int32 Length
            {
                get { return length; }
            }

            public abstract void ProcessDigitReversed(Complex<Single>[] A,
                Int32 offset, Int32 sourceStride,
                Int32 targetStride, Int32 level);

            public abstract void ProcessDigitReversedInverse(Complex<Single>[] A,
                Int32 offset, Int32 sourceStride,
                Int32 targetStride, Int32 level);

            /// <summary>
            /// Calculates the twiddle factors for a transform of the specified length.
            /// </summary>
            public static Complex<Single>[] GetHat(Int32 n)
            {
                Complex<Single>[] hat = new Complex<Single>[n];

                for (Int32 i = 0; i < n; i++)
                {
                    // The angle -2*pi*i/n gives the forward roots of unity; for example, with n =
                    // 4, the values are 1, -i, -1 and i.
                    Single angle = -(2.0f * (Single)Math.PI * i) / n;
                    hat[i] = Complex<Single>.ExpI(angle);
                }

                return hat;
            }

            internal Complex<Single>[] W;
            private Int32 length;
        }

        private sealed class GeneralButterfly : Butterfly
        {
            private Int32 radix;
            private Complex<Single>[] A;

            public GeneralButterfly(Int32 length, Complex<Single>[] W, Int32 radix)
                : base(length, W)
            {
                this.radix = radix;

                // This scratch array shadows the parameter named A in the process methods; there,
                // this.A is the scratch array and A is the data.
                A = new Complex<Single>[radix];
            }

            public override Int32 Radix
            {
                get { return radix; }
            }

            public override void ProcessDigitReversed(Complex<Single>[] A,
                Int32 offset, Int32 sourceStride,
                Int32 targetStride, Int32 level)
            {
                Complex<Single>[] hat = W;
                Int32 hatLength = hat.Length;

                // for each of the `length` entries of the output signal
                for (Int32 i = 0; i < level; i++)
                {
                    // temp = DFT of (x[0], x[stride], x[2*stride], ..., x[(radix-1)*stride])

                    for (Int32 j = 0; j < radix; j++)
                    {
                        if (j != 0)
                        {
                            // Element 0 is not copied, because it is read directly from the data
                            // array below, before that slot is overwritten.
                            this.A[j] = A[offset + j * level * sourceStride];
                        }
                    }

                    // assign the 0th value
                    Single newValueR = A[offset].Re;
                    Single newValueI = A[offset].Im;

                    Int32 index = 0;

                    for (Int32 j = 0; j < radix; j++)
                    {
                        // for each of the radix values of the output signal at (t + j * whole)
                        Single sumR = newValueR;
                        Single sumI = newValueI;

                        for (Int32 k = 1; k < radix; k++)
                        {
                            Single termI;
                            Single termR = Complex<Single>.MultiplyRealParts(
                                this.A[k], hat[k * targetStride * (i + j * level) % hatLength], out termI);

                            sumR += termR;
                            sumI += termI;
                        }

                        // Writing back into A is only correct because all the inputs have already
                        // been copied into this.A, and A[offset] was already read into newValueR
                        // and newValueI.
                        A[offset + index * sourceStride] = new
                            Complex<Single>(sumR, sumI);

                        index += level;
                    }

                    offset += sourceStride;
                }
            }

            public override void ProcessDigitReversedInverse(Complex<Single>[] A,
                Int32 offset, Int32 sourceStride,
                Int32 targetStride, Int32 level)
            {
                Complex<Single>[] hat = W;
                Int32 hatLength = hat.Length;

                // The forward path relies on the array allocated in the constructor, while this
                // path reallocates it if it is null or too short.
                AutoAllocate(ref this.A, radix);

                // for each of the `length` entries of the output signal
                for (Int32 i = 0; i < level; i++)
                {
                    // temp = DFT of (x[0], x[stride], x[2*stride], ..., x[(radix-1)*stride])

                    for (Int32 j = 0; j < radix; j++)
                    {
                        if (j != 0)
                        {
                            this.A[j] = A[offset + j * level * sourceStride];
                        }
                    }

                    // assign the 0th value
                    Single newValueR = A[offset].Re;
                    Single newValueI = A[offset].Im;

                    Int32 index = 0;

                    for (Int32 j = 0; j < radix; j++)
                    {
                        // for each of the radix values of the output signal at (t + j * whole)
                        Single sumR = newValueR;
                        Single sumI = newValueI;

                        for (Int32 k = 1; k < radix; k++)
                        {
                            Single termI;
                            // Multiplying by the conjugated twiddle factor reverses the sign of
                            // the angle, which gives the unscaled inverse transform.
                            Single termR = Complex<Single>.ConjugateMultiplyRealParts(
                                hat[k * targetStride * (i + j * level) % hatLength],
                                this.A[k], out termI);
                            sumR += termR;
                            sumI += termI;
                        }

                        A[offset + index * sourceStride] = new
                            Complex<Single>(sumR, sumI);

                        index += level;
                    }

                    offset += sourceStride;
                }
            }
        }

        /// <summary>
        /// Stores arguments that need to be passed to the butterfly
        /// functions.
        /// </summary>
        private struct ButterflyArguments
        {
            /// <summary>
            /// Creates a new instance of the <see cref="ButterflyArguments"/> structure.
            /// </summary>
            /// <param name="butterflies">The sequence of butterflies.</param>
            /// <param name="temp">Temporary storage.</param>
            /// <param name="sourceStride">The source stride.</param>
            /// <param name="output">The output signal.</param>
            /// <param name="outputStride">The stride of the output signal.</param>
            /// <param name="inverse">Indicates whether to use the inverse transform.</param>
            public ButterflyArguments(Butterfly[] butterflies, Complex<Single>[] temp,
                Int32 sourceStride, Complex<Single>[] output, Int32 outputStride,
                Boolean inverse)
            {
                this.butterflies = butterflies;
                this.temp = temp;
                this.sourceStride = sourceStride;
                this.output = output;
                this.outputStride = outputStride;
                this.inverse = inverse;
            }


            /// <summary>
            /// Calculates a Fourier transform.
            /// </summary>
            /// <param name="sourceOffset">The offset of the source signal.</param>
            /// <param name="outputOffset">The offset of the output signal.</param>
            /// <param name="inputStride">The input stride.</param>
            /// <param name="factorIndex">Index of the factor used in the radix/digit permutation algorithm.</param>
            public void PerformDFT(Int32 sourceOffset, Int32 outputOffset,
                Int32 inputStride, Int32 factorIndex)
            {
                Butterfly w = butterflies[factorIndex];

                Int32 n = w.Radix;
                Int32 m = w.Length;

                Int32 start = sourceOffset;
                Int32 end = sourceOffset + n * m * sourceStride;
                // sst is the step through the source signal between consecutive sub-sequences, and
                // it grows by the radix at each level of recursion.
                Int32 sst = inputStride * outputStride;

                Int32 dsst = m * sourceStride;

                // With m equal to 1 this is the last factor, so the n samples are only gathered
                // into temp, and the recursion stops here.
                if (m == 1) // not in self-sort case
                {
                    do
                    {
                        // The gather reads the source in digit-reversed order, so that the
                        // butterflies which follow can work on contiguous groups of temp.
                        temp[sourceOffset] = output[outputOffset];

                        outputOffset += sst;
                        sourceOffset += dsst;
                    }
                    while (sourceOffset != end);
                }
                else
                {
                    factorIndex++;
                    Int32 newInputStride = inputStride * n;

                    do
                    {
                        PerformDFT(sourceOffset, outputOffset,
                            newInputStride, factorIndex);
                        outputOffset += sst;
                        sourceOffset += dsst;
                    }
                    while (sourceOffset != end);
                }

                // The offset is reset because the loops above advanced it to end, and the
                // butterfly has to start again at the first sub-sequence.
                sourceOffset = start;

                // Using temporary storage, calculate all needed butterflies for these levels
                if (inverse)
                {
                    w.ProcessDigitReversedInverse(this.temp, sourceOffset,
                        sourceStride, inputStride, m);
                }
                else
                {
                    w.ProcessDigitReversed(this.temp, sourceOffset,
                        sourceStride, inputStride, m);
                }
            }


            Butterfly[] butterflies;
            Complex<Single>[] temp;
            Int32 sourceStride;
            Complex<Single>[] output;
            Int32 outputStride;
            Boolean inverse;
        }


        /// <summary>
        /// Performs a discrete Fourier transform in the self-sort style
        /// and stores the transformed values in the second argument.
        /// </summary>
        /// <param name="source">A complex signal array.</param>
        private void SSDF(ArraySlice<Complex<Single>> source,
            ArraySlice<Complex<Single>> target, Boolean inverse)
        {
            Complex<Single>[] sourceValues = source.Values;
            Int32 sourceOffset = source.Offset;
            Int32 sourceStride = source.Stride;

            Complex<Single>[] targetValues = target.Values;
            Int32 targetOffset = target.Offset;
            Int32 targetStride = target.Stride;

            // Only the underlying arrays are compared, so two different slices of the same array
            // are also treated as in-place; this protects the source from being overwritten while
            // it is still being read.
            if (sourceValues == targetValues)
            {
                // Local in-place computation is required.
                AutoAllocate(ref this.tempArray, n);

                // Precompute and cache length-dependent variables.
                ButterflyArguments args = new ButterflyArguments(
                    this.butterflies, this.tempArray,
                    1, sourceValues, sourceStride,
                    inverse);

                // The target offset is 0 and the stride 1 here because the result is built in
                // tempArray and copied to the target afterwards.
                args.PerformDFT(0, sourceOffset, 1, 0);

                // copy temp back into the target
                LinearAlgebraOperations.Copy(n, this.tempArray, target);
            }
            else
            {
                // No local in-place calculation is required.

                // Precompute and cache length-dependent variables.
                ButterflyArguments args = new ButterflyArguments(
                    this.butterflies, targetValues,
                    targetStride, sourceValues, sourceStride,
                    inverse);

                args.PerformDFT(targetOffset, sourceOffset, 1, 0);
            }
        }


        /// <summary>
        /// Prepares the transform so it can be used.
        /// </summary>
        protected override void Commit()
        {
            if (this.Committed)
            {
                return;
            }

            base.Commit();

            if (this.butterflies != null)
            {
                // already initialized
                return;
            }

            // n is the length of the complex FFT actually run, which is half the real length for
            // an even real transform.
            this.n = this.GetLength(0);

            // real even case
            if ((this.Domain == FftDomain.Real) && ((this.n & 1) == 0))
            {
                // set up arrays and tables for real even case
                // set up half length arrays and tables
                this.n = this.n >> 1;
                this.hat = new Complex<Single>[this.n];

                for (Int32 i = 0; i < this.n; i++)
                {
                    // The angle is -pi*(i/h + 1/2), so hat[i] = -i * exp(-i*pi*i/h); this is the
                    // factor used to split the even and odd spectra.
                    Single angle = -((Single)Math.PI) * ((Single)i / this.n + 1.0f / 2);
                    this.hat[i] = Complex<Single>.ExpI(angle);
                }
            }

            // The factor chain is built for the reduced length, so a real transform of 12 points
            // is factored as 6.
            this.butterflies = Initialize(this.n);
        }

        private static Butterfly[] Initialize(Int32 n)
        {
            Complex<Single>[] hat = Butterfly.GetHat(n);

            List<Butterfly> work = new List<Butterfly>();

            // initialize loop
            Int32 radix = 4;
            // Trial radices stop at floor(sqrt(n)) of the starting length; once that is passed,
            // whatever length remains is taken as a single factor.
            Single maxRadix = (Single)Math.Floor(Math.Sqrt(n));

            do
            {
                // find the next factor of the remaining length
                while (n % radix != 0)
                {
                    if (radix == 2)
                    {
                        radix = 3;
                    }
                    else if (radix == 4)
                    {
                        radix = 2;
                    }
                    else
                    {
                        radix = IntegerMath.NextPrime(radix);
                    }

                    if (radix > maxRadix)
                    {
                        // ensures that a factor other than one will be found
                        radix = n;
                    }
                }

                // After this division, n is the length that the next butterflies still have to
                // cover, and that value becomes this butterfly's Length.
                n = n / radix;

                Butterfly w;

                switch (radix)
                {
                    case 2:
                        w = new XSB(n, hat);
                        break;

                    case 4:
                        w = new YSB(n, hat);
                        break;

                    case 5:
                        w = new ATB(n, hat);
                        break;

                    case 3:
                        w = new ZSB(n, hat);
                        break;

                    case 7:
                        w = new BTB(n, hat);
                        break;

                    default:
                        w = new GeneralButterfly(n, hat, radix);
                        break;
                }

                work.Add(w);
            }
            while (n > 1);

            return work.ToArray();
        }


        /// <summary>
        /// Calculates a forward transformation; that is, from
        /// real to complex or from time to frequency.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        /// <remarks>
        /// If the destination is the same as the source, the operation is
        /// performed in place. This operation requires in-place transformation
        /// to be enabled.
        /// </remarks>
        public override void ForwardTransform(
            ArraySlice<Single> input,
            ArraySlice<Complex<Single>> output)
        {
            if (this.Domain != FftDomain.Real)
            {
                throw new InvalidOperationException();
            }

            if (input.Values == null)
            {
                throw new ArgumentNullException("input");
            }

            if (output.Values == null)
            {
                throw new ArgumentNullException("output");
            }

            // implicit precommitment
            this.Commit();

            Int32 fftSize = this.GetLength(0);

            // This test uses the full length, while this.n has already been halved for even real
            // transforms.
            if ((fftSize & 1) == 0)
            {
                Int32 half = this.n;

                Complex<Single>[] workArray =
                    new Complex<Single>[half];

                for (Int32 i = 0; i < workArray.Length; i++)
                {
                    // Each input value is read exactly once, since the even-indexed samples become
                    // the real parts and the odd-indexed samples become the imaginary parts.
                    workArray[i] = new Complex<Single>(input[2 * i], input[2 * i + 1]);
                }

                // perform half-length complex FFT
                this.SSDF(workArray, output, false);

                // separate even/odd transforms and
                // calculate X_k using symmetries
                Complex<Single> thz = output[0];

                // With the packed signal, Re and Im of bin 0 are the sums of the even and the odd
                // samples, so their sum gives the DC bin and their difference gives the Nyquist
                // bin.
                output[0] = (Single)(thz.Re + thz.Im);
                output[half] = (Single)(thz.Re - thz.Im);

                // Each pass fills both bin k and bin half - k, so the loop only needs to run up to
                // half/2. When k equals half/2, both writes go to the same bin, and they agree.
                for (Int32 k = 1; k <= half / 2; k++)
                {
                    Single xek = output[k].Re;
                    Single xok = output[k].Im;
                    Single xemk = output[half - k].Re;
                    Single xomk = -output[half - k].Im;
                    Single sumRe = xek + xemk;
                    Single sumIm = xok + xomk;
                    Single difRe = xek - xemk;
                    Single difIm = xok - xomk;
                    Single hatRe = this.hat[k].Re;
                    Single hatIm = this.hat[k].Im;
                    Single termRe = (difRe * hatRe) - (difIm * hatIm);
                    Single termIm = (difRe * hatIm) + (difIm * hatRe);

                    // The factor 0.5 averages the spectra of the two interleaved half-length
                    // signals.
                    output[k] = new Complex<Single>(0.5f * (sumRe + termRe), 0.5f * (sumIm + termIm));
                    output[half - k] = new Complex<Single>(0.5f * (sumRe - termRe),
                        -0.5f * (sumIm - termIm));
                }
            }
            else
            {
                Complex<Single>[] tempArray =
                    new Complex<Single>[fftSize];

                for (Int32 i = 0; i < tempArray.Length; i++)
                {
                    tempArray[i] = new Complex<Single>(input[i], 0);
                }

                ArraySlice<Complex<Single>> tempSlice =
                    new ArraySlice<Complex<Single>>(fftSize);

                this.SSDF(tempArray, tempSlice, false);

                // Only the first fftSize/2 + 1 bins are kept, because the rest are conjugates of
                // these for real input.
                LinearAlgebraOperations.Copy(fftSize / 2 + 1, tempSlice, output);
            }

            // Note that scaling is done after the calculation, over the fftSize/2 + 1 stored bins.
            LinearAlgebraOperations.MultiplyInPlace(
                fftSize / 2 + 1, this.ForwardScaleFactor, output);
        }


        /// <summary>
        /// Calculates a forward transformation; that is, from
        /// complex to complex or from time to frequency.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        /// <remarks>
        /// If the input and the output are the same, the operation is
        /// performed in place. This operation requires in-place transformation
        /// to be enabled.
        /// </remarks>
        public override void ForwardTransform(
            ArraySlice<Complex<Single>> input,
            ArraySlice<Complex<Single>> output)
        {
            if (this.Domain != FftDomain.Complex)
            {
                throw new InvalidOperationException();
            }

            if (input.Values == null)
            {
                throw new ArgumentNullException("input");
            }

            if (output.Values == null)
            {
                throw new ArgumentNullException("output");
            }

            if (input == output)
            {
                if (!this.InPlace)
                {
                    throw new InvalidOperationException(
                        "The input and output are the same, but the transform " +
                        "was not set up for in place calculation.");
                }
            }

            // implicit precommitment
            this.Commit();

            this.SSDF(input, output, false);

            LinearAlgebraOperations.MultiplyInPlace(
                this.n, this.ForwardScaleFactor, output);
        }


        /// <summary>
        /// Calculates a forward transformation; that is, from
        /// complex to complex or from time to frequency.
        /// </summary>
        /// <param name="input">The input data.
        /// This argument will also store the output.</param>
        /// <remarks>
        /// This operation requires in-place transformation
        /// to be enabled.
        /// </remarks>
        public override void ForwardTransformInPlace(
            ArraySlice<Complex<Single>> input)
        {
            if (this.Domain != FftDomain.Complex)
            {
                throw new InvalidOperationException();
            }

            if (!this.InPlace)
            {
                throw new InvalidOperationException();
            }

            if (input.Values == null)
            {
                throw new ArgumentNullException("input");
            }

            // implicit precommitment
            this.Commit();

            // The in-place transformation is currently
            // done using temporary storage space.
            ArraySlice<Complex<Single>> temp =
                new ArraySlice<Complex<Single>>(this.n);

            this.SSDF(input, temp, false);

            LinearAlgebraOperations.MultiplyInPlace(
                this.n, this.ForwardScaleFactor, temp);

            LinearAlgebraOperations.Copy(this.n, temp, input);
        }


        /// <summary>
        /// Calculates a backward transformation; that is, from frequency
        /// to time or from complex to real.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        public override void BackwardTransform(
            ArraySlice<Complex<Single>> input,
            ArraySlice<Single> output)
        {
            if (this.Domain != FftDomain.Real)
            {
                throw new InvalidOperationException("The domain must be real.");
            }

            // implicit precommitment
            this.Commit();

            Int32 n = this.GetLength(0);

            if ((n & 1) == 0)
            {
                Int32 half = this.n;
                // This replaces the cached buffer, so it allocates on every call, and a later
                // in-place SSDF may reuse this array.
                this.tempArray = new Complex<Single>[half];

                // XE[k] = .5*(X[k]+X[half-k])
                // XO[k] = 0.5*W(xenp,k)*(X[k]-X[NP-k])
                this.tempArray[0] = new Complex<Single>(
                    input[0].Re + input[half].Re,
                    input[0].Re - input[half].Re);

                for (Int32 k = 1; k <= half / 2; k++)
                {
                    Single xek = input[k].Re;
                    Single xok = input[k].Im;
                    Single xemk = input[half - k].Re;
                    Single xomk = -input[half - k].Im;
                    Single sumRe = xek + xemk;
                    Single sumIm = xok + xomk;
                    Single difRe = xek - xemk;
                    Single difIm = xok - xomk;

                    Single productIm;
                    Single productRe =
                        Complex<Single>.ConjugateMultiplyRealParts(
                            this.hat[k], new Complex<Single>(difRe, difIm), out productIm);

                    this.tempArray[k] = new Complex<Single>(sumRe + productRe, sumIm + productIm);
                    this.tempArray[half - k] = new Complex<Single>(
                        sumRe - productRe, productIm - sumIm);
                }

                // temp = IDFT(X1half)
                Complex<Single>[] outputArray = new Complex<Single>[half];
                this.SSDF(this.tempArray, outputArray, true);

                // extract y from outputArray
                for (Int32 i = 0; i < half; i++)
                {
                    // This reverses the packing: the real parts become the even samples and the
                    // imaginary parts become the odd samples.
                    output[2 * i] = outputArray[i].Re;
                    output[2 * i + 1] = outputArray[i].Im;
                }
            }
            else
            {
                Complex<Single>[] inputArray = new Complex<Single>[n];
                LinearAlgebraOperations.Copy(n / 2 + 1, input, inputArray);

                // The upper half of the spectrum is rebuilt by conjugate symmetry; for example,
                // with n = 5, bins 3 and 4 are the conjugates of bins 2 and 1.
                for (Int32 i = n / 2 + 1; i < n; i++)
                {
                    inputArray[i] = input[n - i].Conjugate();
                }

                Complex<Single>[] outputArray = new Complex<Single>[n];
                this.SSDF(inputArray, outputArray, true);

                for (Int32 i = 0; i < outputArray.Length; i++)
                {
                    output[i] = outputArray[i].Re;
                }
            }

            // Here the full real length n is scaled.
            LinearAlgebraOperations.MultiplyInPlace(n, this.BackwardScaleFactor, output);

            return;
        }


        /// <summary>
        /// Calculates a backward transformation; that is, from frequency
        /// to time or from complex to complex.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        public override void BackwardTransform(
            ArraySlice<Complex<Single>> input,
            ArraySlice<Complex<Single>> output)
        {
            if (this.Domain != FftDomain.Complex)
            {
                throw new InvalidOperationException("The domain of the FFT is not complex.");
            }

            if (input == output)
            {
                if (!this.InPlace)
                {
                    throw new InvalidOperationException(
                        "The input and output are the same, but the transform " +
                        "was not set up for in place calculation.");
                }
            }

            // implicit precommitment
            this.Commit();

            this.SSDF(input, output, true);

            LinearAlgebraOperations.MultiplyInPlace(
                this.n, this.BackwardScaleFactor, output);
        }


        /// <summary>
        /// Calculates a backward transformation; that is, from frequency
        /// to time or from complex to complex.
        /// </summary>
        /// <param name="input">The input data.
        /// This argument will also store the output.</param>
        public override void BackwardTransformInPlace(
            ArraySlice<Complex<Single>> input)
        {
            if (this.Domain != FftDomain.Complex)
            {
                throw new InvalidOperationException();
            }

            if (!this.InPlace)
            {
                throw new InvalidOperationException();
            }

            // implicit precommitment
            this.Commit();

            // The in-place transformation is currently
            // done using temporary storage space.
            ArraySlice<Complex<Single>> temp =
                new ArraySlice<Complex<Single>>(this.n);

            this.SSDF(input, temp, true);

            LinearAlgebraOperations.MultiplyInPlace(
                this.n, this.BackwardScaleFactor, temp);

            LinearAlgebraOperations.Copy(this.n, temp, input);
        }

        private Complex<Single>[] tempArray;
        private Int32 n;
        private Butterfly[] butterflies;
        private Complex<Single>[] hat;
    }
}
