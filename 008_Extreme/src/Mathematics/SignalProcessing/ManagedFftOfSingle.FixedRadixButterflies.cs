/*
 * Provides the in-place radix-2, 3, 4, 5 and 7 butterfly steps that ManagedFftOfSingle applies to
 * single-precision complex data in digit-reversed order. Each nested class derives from Butterfly,
 * reports its radix, and reads twiddle factors from the W table passed to its constructor. A call
 * processes blockSize groups. Group k starts at offset + k*offsetIncrement, takes radix elements
 * spaced blockSize*offsetIncrement apart, multiplies the m-th of them by w[m*k*wOffset], and
 * overwrites the group with the combined result. Each inverse method repeats the forward
 * arithmetic but forms those products with ConjugateMultiply, and for radix 3, 5 and 7 it also
 * negates the imaginary parts of the fixed roots read from W.
 */
namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Performs the fast Fourier transform (FFT) using managed code.
    /// </summary>
    public sealed partial class ManagedFftOfSingle : Fft<float>
    {
        /// <summary>
        /// Radix-2 butterfly. Each group is a pair of elements, and only the second element of the
        /// pair is multiplied by a twiddle factor.
        /// </summary>
        private sealed class XSB : Butterfly
        {
            public XSB(int n, Complex<float>[] w) : base(n, w) { }

            public override int Radix { get { return 2; } }

            /// <summary>
            /// The do-while body runs once before blockSize is tested, so callers must pass
            /// blockSize of at least 1. For example, with blockSize 2, offsetIncrement 1, offset 0
            /// and wOffset 4, the first pass pairs x[0] with x[2] using w[0], and the second pairs
            /// x[1] with x[3] using w[4].
            /// </summary>
            public override void ProcessDigitReversed(Complex<float>[] x, int offset, int offsetIncrement, int wOffset, int blockSize)
            {
                Complex<float>[] w = this.W;
                // Distance from an element to its partner. The loop moves offset forward, so i
                // itself never changes.
                int i = blockSize * offsetIncrement;
                int j = 0;
                do
                {
                    // The twiddled partner is computed and x[offset] is read before either slot is
                    // written. This ordering is what allows both results to overwrite their
                    // inputs.
                    Complex<float> temp = Complex<float>.Multiply(x[i + offset], w[j]);
                    float tempRe = temp.Re;
                    float tempIm = temp.Im;
                    j += wOffset;
                    Complex<float> xOffset = x[offset];
                    // The partner slot receives the difference and the base slot receives the sum.
                    // Swapping these two stores would reverse the order of the outputs.
                    x[i + offset] = new Complex<float>(xOffset.Re - tempRe, xOffset.Im - tempIm);
                    x[offset] = new Complex<float>(xOffset.Re + tempRe, xOffset.Im + tempIm);
                    offset += offsetIncrement;
                } while (--blockSize > 0);
            }

            /// <summary>
            /// Uses the same pairing and stride as the forward pass, but forms the product with
            /// ConjugateMultiply and uses the Complex operators instead of separate components.
            /// </summary>
            public override void ProcessDigitReversedInverse(Complex<float>[] x, int offset, int offsetIncrement, int wOffset, int blockSize)
            {
                Complex<float>[] w = this.W;
                int i = blockSize * offsetIncrement;
                int j = 0;
                do
                {
                    Complex<float> temp = Complex<float>.ConjugateMultiply(w[j], x[i + offset]);
                    j += wOffset;
                    Complex<float> xOffset = x[offset];
                    x[i + offset] = xOffset - temp;
                    x[offset] = xOffset + temp;
                    offset += offsetIncrement;
                } while (--blockSize > 0);
            }
        }

        /// <summary>
        /// Radix-4 butterfly. Each group has four elements, and the three non-base elements are
        /// twiddled by w[j], w[2j] and w[3j].
        /// </summary>
        private sealed class YSB : Butterfly
        {
            public YSB(int n, Complex<float>[] w) : base(n, w) { }

            public override int Radix { get { return 4; } }

            /// <summary>
            /// The loop uses iterations as its count, because blockSize is reused as the element
            /// stride. For example, with blockSize 2 and offsetIncrement 1, the stride is 2, i2 is
            /// 4 and i3 is 6. The first group is then x[0], x[2], x[4] and x[6] with j = 0, and the
            /// second is x[1], x[3], x[5] and x[7] with j = wOffset.
            /// </summary>
            public override void ProcessDigitReversed(Complex<float>[] x, int offset, int offsetIncrement, int wOffset, int blockSize)
            {
                Complex<float>[] w = this.W;
                // The count must be saved here, before blockSize is scaled by offsetIncrement on
                // the next line.
                int iterations = blockSize;
                blockSize *= offsetIncrement;
                int i2 = 2 * blockSize;
                int i3 = 3 * blockSize;
                int j = 0;
                do
                {
                    float xOffsetRe = x[offset].Re;
                    float xOffsetIm = x[offset].Im;
                    float x1Im;
                    // Multiply returns the real part of the product and writes the imaginary part
                    // to the out argument. The arithmetic then works on separate float components.
                    float v1 = Complex<float>.Multiply(x[offset + blockSize], w[j], out x1Im);
                    float x2Im;
                    float v2 = Complex<float>.Multiply(x[offset + i2], w[j * 2], out x2Im);
                    float x3Im;
                    float v3 = Complex<float>.Multiply(x[offset + i3], w[j * 3], out x3Im);
                    // v4 and n4Im are the real and imaginary parts of the difference between the
                    // first and third twiddled inputs, written a1 − a3 below.
                    float v4 = v1 - v3;
                    float n4Im = x1Im - x3Im;
                    float t0Re = xOffsetRe - v2;
                    float t0Im = xOffsetIm - x2Im;
                    // Multiplying by −i is done by swapping components. The slot at stride 1 gets
                    // (a0 − a2) − i(a1 − a3), and the slot at stride 3 gets (a0 − a2) + i(a1 −
                    // a3).
                    x[offset + blockSize] = new Complex<float>(t0Re + n4Im, t0Im - v4);
                    x[offset + i3] = new Complex<float>(t0Re - n4Im, t0Im + v4);
                    // The base components are updated in place to a0 + a2 only after the two
                    // odd-index outputs have used the original values.
                    xOffsetRe += v2;
                    xOffsetIm += x2Im;
                    float t2Re = v1 + v3;
                    float t2Im = x1Im + x3Im;
                    x[offset] = new Complex<float>(xOffsetRe + t2Re, xOffsetIm + t2Im);
                    x[offset + i2] = new Complex<float>(xOffsetRe - t2Re, xOffsetIm - t2Im);
                    j += wOffset;
                    offset += offsetIncrement;
                } while (--iterations > 0);
            }

            /// <summary>
            /// Mirrors the forward radix-4 pass, with products formed by ConjugateMultiply.
            /// </summary>
            public override void ProcessDigitReversedInverse(Complex<float>[] x, int offset, int offsetIncrement, int wOffset, int blockSize)
            {
                Complex<float>[] w = this.W;
                int iterations = blockSize;
                blockSize *= offsetIncrement;
                int i2 = 2 * blockSize;
                int i3 = 3 * blockSize;
                int j = 0;
                do
                {
                    float xOffsetRe = x[offset].Re;
                    float xOffsetIm = x[offset].Im;
                    float x1Im;
                    float v1 = Complex<float>.ConjugateMultiply(w[j], x[offset + blockSize], out x1Im);
                    float x2Im;
                    float v2 = Complex<float>.ConjugateMultiply(w[j * 2], x[offset + i2], out x2Im);
                    float x3Im;
                    float v3 = Complex<float>.ConjugateMultiply(w[j * 3], x[offset + i3], out x3Im);
                    // The difference is taken as a3 − a1 instead of a1 − a3. This flips the sign
                    // of the ±i term, so the stride-1 slot gets (a0 − a2) + i(a1 − a3).
                    float v4 = v3 - v1;
                    float n4Im = x3Im - x1Im;
                    float t0Re = xOffsetRe - v2;
                    float t0Im = xOffsetIm - x2Im;
                    x[offset + blockSize] = new Complex<float>(t0Re + n4Im, t0Im - v4);
                    x[offset + i3] = new Complex<float>(t0Re - n4Im, t0Im + v4);
                    xOffsetRe += v2;
                    xOffsetIm += x2Im;
                    float t2Re = v1 + v3;
                    float t2Im = x1Im + x3Im;
                    x[offset] = new Complex<float>(xOffsetRe + t2Re, xOffsetIm + t2Im);
                    x[offset + i2] = new Complex<float>(xOffsetRe - t2Re, xOffsetIm - t2Im);
                    j += wOffset;
                    offset += offsetIncrement;
                } while (--iterations > 0);
            }
        }

        /// <summary>
        /// Radix-3 butterfly. The base element and two twiddled elements are combined using a
        /// single root constant.
        /// </summary>
        private sealed class ZSB : Butterfly
        {
            public ZSB(int n, Complex<float>[] w) : base(n, w) { }

            public override int Radix => 3;

            /// <summary>
            /// The do-while body runs once before the test, so blockSize must be at least 1. W must
            /// hold index wOffset*blockSize as well as every 2*k*wOffset for k below blockSize.
            /// </summary>
            public override void ProcessDigitReversed(Complex<float>[] x, int offset, int offsetIncrement, int wOffset, int blockSize)
            {
                Complex<float>[] w = this.W;
                int iterations = blockSize;
                // Only the imaginary part of the root is read from the table. Its real part enters
                // as the hard-coded factor 0.5 below, which corresponds to a real part of −1/2.
                float t3Im = w[wOffset * blockSize].Im;
                blockSize *= offsetIncrement;
                int i2 = 2 * blockSize;
                int j = 0;
                do
                {
                    float x1Im;
                    float v1 = Complex<float>.Multiply(x[offset + blockSize], w[j], out x1Im);
                    float x2Im;
                    float v2 = Complex<float>.Multiply(x[offset + i2], w[2 * j], out x2Im);
                    j += wOffset;
                    float t1Re = v1 + v2;
                    float t1Im = x1Im + x2Im;
                    float t2Re = v1 - v2;
                    float t2Im = x1Im - x2Im;
                    float xOffsetRe = x[offset].Re;
                    float xOffsetIm = x[offset].Im;
                    // m1 is the base value minus half the sum of the twiddled pair. It is shared
                    // by both non-base outputs.
                    float m1Re = xOffsetRe - 0.5f * t1Re;
                    float m1Im = xOffsetIm - 0.5f * t1Im;
                    // The scaled difference is added to or subtracted from m1 with its components
                    // swapped, which multiplies it by ±i. The stride-2 slot gets m1 − i·t3Im·t2,
                    // and the stride-1 slot gets m1 + i·t3Im·t2.
                    t2Re *= t3Im;
                    t2Im *= t3Im;
                    x[offset] = new Complex<float>(xOffsetRe + t1Re, xOffsetIm + t1Im);
                    x[offset + i2] = new Complex<float>(m1Re + t2Im, m1Im - t2Re);
                    x[offset + blockSize] = new Complex<float>(m1Re - t2Im, m1Im + t2Re);
                    offset += offsetIncrement;
                } while (--iterations > 0);
            }

            /// <summary>
            /// Identical to the forward radix-3 pass except for ConjugateMultiply and the sign of
            /// the root constant.
            /// </summary>
            public override void ProcessDigitReversedInverse(Complex<float>[] x, int offset, int offsetIncrement, int wOffset, int blockSize)
            {
                Complex<float>[] w = this.W;
                int iterations = blockSize;
                // Negating the root's imaginary part reverses the ±i terms in the two non-base
                // outputs.
                float t3Im = -w[wOffset * blockSize].Im;
                blockSize *= offsetIncrement;
                int i2 = 2 * blockSize;
                int j = 0;
                do
                {
                    float x1Im;
                    float v1 = Complex<float>.ConjugateMultiply(w[j], x[offset + blockSize], out x1Im);
                    float x2Im;
                    float v2 = Complex<float>.ConjugateMultiply(w[2 * j], x[offset + i2], out x2Im);
                    j += wOffset;
                    float t1Re = v1 + v2;
                    float t1Im = x1Im + x2Im;
                    float t2Re = v1 - v2;
                    float t2Im = x1Im - x2Im;
                    float xOffsetRe = x[offset].Re;
                    float xOffsetIm = x[offset].Im;
                    float m1Re = xOffsetRe - 0.5f * t1Re;
                    float m1Im = xOffsetIm - 0.5f * t1Im;
                    t2Re *= t3Im;
                    t2Im *= t3Im;
                    x[offset] = new Complex<float>(xOffsetRe + t1Re, xOffsetIm + t1Im);
                    x[offset + i2] = new Complex<float>(m1Re + t2Im, m1Im - t2Re);
                    x[offset + blockSize] = new Complex<float>(m1Re - t2Im, m1Im + t2Re);
                    offset += offsetIncrement;
                } while (--iterations > 0);
            }
        }

        /// <summary>
        /// Radix-5 butterfly. It uses two root constants, read from W at one and two times
        /// wOffset*blockSize.
        /// </summary>
        private sealed class ATB : Butterfly
        {
            public ATB(int n, Complex<float>[] w) : base(n, w) { }

            public override int Radix { get { return 5; } }

            /// <summary>
            /// Unlike the do-while variants, this for loop does nothing when blockSize is 0. For
            /// example, with blockSize 3 and wOffset 2, the roots come from w[6] and w[12], and
            /// group i reads twiddles w[2i], w[4i], w[6i] and w[8i].
            /// </summary>
            public override void ProcessDigitReversed(Complex<float>[] x, int offset, int offsetIncrement, int wOffset, int blockSize)
            {
                Complex<float>[] w = this.W;
                int iterations = blockSize;
                // wr1/wi1 and wr2/wi2 hold the two fixed root values. Their real parts weight the
                // symmetric sums and their imaginary parts weight the differences.
                Complex<float> tempW1 = w[wOffset * blockSize];
                float wr1 = tempW1.Re;
                float wi1 = tempW1.Im;
                Complex<float> tempW2 = w[wOffset * blockSize * 2];
                float wr2 = tempW2.Re;
                float wi2 = tempW2.Im;
                blockSize *= offsetIncrement;
                int i1 = blockSize;
                int i2 = 2 * blockSize;
                int i3 = 3 * blockSize;
                int i4 = 4 * blockSize;
                // Group i's twiddle for element m is w[m*i*wOffset], computed inline rather than
                // stepped as in the radix-2, 3 and 4 loops.
                for (int i = 0; i < iterations; i++)
                {
                    Complex<float> temp = x[offset];
                    float t0Re = temp.Re;
                    float t0Im = temp.Im;
                    float wIm1;
                    float v1 = Complex<float>.Multiply(x[offset + i1], w[i * wOffset], out wIm1);
                    float wIm2;
                    float v2 = Complex<float>.Multiply(x[offset + i2], w[2 * i * wOffset], out wIm2);
                    float wIm3;
                    float v3 = Complex<float>.Multiply(x[offset + i3], w[3 * i * wOffset], out wIm3);
                    float wIm4;
                    float v4 = Complex<float>.Multiply(x[offset + i4], w[4 * i * wOffset], out wIm4);
                    // Inputs are folded into symmetric pairs: t1/t2 hold a1 ± a4 and t3/t4 hold a2
                    // ± a3. Each output then needs only these pair sums and differences.
                    float t1Re = v1 + v4;
                    float t2Re = v1 - v4;
                    float t1Im = wIm1 + wIm4;
                    float t2Im = wIm1 - wIm4;
                    float t3Re = v2 + v3;
                    float t4Re = v2 - v3;
                    float t3Im = wIm2 + wIm3;
                    float t4Im = wIm2 - wIm3;
                    // The base slot receives the plain sum of all five inputs. t0 stays in a
                    // local, so overwriting x[offset] here is harmless.
                    x[offset] = new Complex<float>(t0Re + t1Re + t3Re, t0Im + t1Im + t3Im);

                    // Outputs 1 and 4 share the real weighting wr1 on the first pair and wr2 on
                    // the second.
                    float n1Re = t0Re + t1Re * wr1 + t3Re * wr2;
                    float n1Im = t0Im + t1Im * wr1 + t3Im * wr2;
                    // n2 equals −i times (t2·wi1 + t4·wi2). The stride-1 slot gets n1 + i(...),
                    // and the stride-4 slot gets n1 − i(...).
                    float n2Re = t2Im * wi1 + t4Im * wi2;
                    float n2Im = -t2Re * wi1 - t4Re * wi2;
                    x[offset + i1] = new Complex<float>(n1Re - n2Re, n1Im - n2Im);
                    x[offset + i4] = new Complex<float>(n1Re + n2Re, n1Im + n2Im);

                    // Outputs 2 and 3 swap the roles of wr1 and wr2. In n4 the sign of the wi1
                    // term is reversed, because doubling the first root's index wraps past the
                    // half-way point of 5.
                    float n3Re = t0Re + t1Re * wr2 + t3Re * wr1;
                    float n3Im = t0Im + t1Im * wr2 + t3Im * wr1;
                    float n4Re = -t2Im * wi2 + t4Im * wi1;
                    float n4Im = t2Re * wi2 - t4Re * wi1;
                    x[offset + i2] = new Complex<float>(n3Re + n4Re, n3Im + n4Im);
                    x[offset + i3] = new Complex<float>(n3Re - n4Re, n3Im - n4Im);

                    offset += offsetIncrement;
                }
            }

            /// <summary>
            /// Same computation as the forward radix-5 pass, with ConjugateMultiply and both root
            /// imaginary parts negated.
            /// </summary>
            public override void ProcessDigitReversedInverse(Complex<float>[] x, int offset, int offsetIncrement, int wOffset, int blockSize)
            {
                Complex<float>[] w = this.W;
                int iterations = blockSize;
                Complex<float> tempW1 = w[wOffset * blockSize];
                float wr1 = tempW1.Re;
                float wi1 = -tempW1.Im;
                Complex<float> tempW2 = w[wOffset * blockSize * 2];
                float wr2 = tempW2.Re;
                float wi2 = -tempW2.Im;
                blockSize *= offsetIncrement;
                int i1 = blockSize;
                int i2 = 2 * blockSize;
                int i3 = 3 * blockSize;
                int i4 = 4 * blockSize;
                for (int i = 0; i < iterations; i++)
                {
                    Complex<float> temp = x[offset];
                    float t0Re = temp.Re;
                    float t0Im = temp.Im;
                    float wIm1;
                    float v1 = Complex<float>.ConjugateMultiply(w[i * wOffset], x[offset + i1], out wIm1);
                    float wIm2;
                    float v2 = Complex<float>.ConjugateMultiply(w[2 * i * wOffset], x[offset + i2], out wIm2);
                    float wIm3;
                    float v3 = Complex<float>.ConjugateMultiply(w[3 * i * wOffset], x[offset + i3], out wIm3);
                    float wIm4;
                    float v4 = Complex<float>.ConjugateMultiply(w[4 * i * wOffset], x[offset + i4], out wIm4);
                    float t1Re = v1 + v4;
                    float t2Re = v1 - v4;
                    float t1Im = wIm1 + wIm4;
                    float t2Im = wIm1 - wIm4;
                    float t3Re = v2 + v3;
                    float t4Re = v2 - v3;
                    float t3Im = wIm2 + wIm3;
                    float t4Im = wIm2 - wIm3;
                    x[offset] = new Complex<float>(t0Re + t1Re + t3Re, t0Im + t1Im + t3Im);

                    float n1Re = t0Re + t1Re * wr1 + t3Re * wr2;
                    float n1Im = t0Im + t1Im * wr1 + t3Im * wr2;
                    float n2Re = t2Im * wi1 + t4Im * wi2;
                    float n2Im = -t2Re * wi1 - t4Re * wi2;
                    x[offset + i1] = new Complex<float>(n1Re - n2Re, n1Im - n2Im);
                    x[offset + i4] = new Complex<float>(n1Re + n2Re, n1Im + n2Im);

                    float n3Re = t0Re + t1Re * wr2 + t3Re * wr1;
                    float n3Im = t0Im + t1Im * wr2 + t3Im * wr1;
                    float n4Re = -t2Im * wi2 + t4Im * wi1;
                    float n4Im = t2Re * wi2 - t4Re * wi1;
                    x[offset + i2] = new Complex<float>(n3Re + n4Re, n3Im + n4Im);
                    x[offset + i3] = new Complex<float>(n3Re - n4Re, n3Im - n4Im);

                    offset += offsetIncrement;
                }
            }
        }

        /// <summary>
        /// Radix-7 butterfly. It uses three root constants, read from W at one, two and three times
        /// wOffset*blockSize.
        /// </summary>
        private sealed class BTB : Butterfly
        {
            public BTB(int n, Complex<float>[] w) : base(n, w) { }

            public override int Radix { get { return 7; } }

            /// <summary>
            /// This for loop skips all work when blockSize is 0. W must hold index
            /// 3*wOffset*blockSize and every 6*i*wOffset for i below blockSize.
            /// </summary>
            public override void ProcessDigitReversed(Complex<float>[] x, int offset, int offsetIncrement, int wOffset, int blockSize)
            {
                Complex<float>[] w = this.W;
                int iterations = blockSize;
                Complex<float> tempW1 = w[wOffset * blockSize];
                float wr1 = tempW1.Re;
                float wi1 = tempW1.Im;
                Complex<float> tempW2 = w[wOffset * blockSize * 2];
                float wr2 = tempW2.Re;
                float wi2 = tempW2.Im;
                Complex<float> tempW3 = w[wOffset * blockSize * 3];
                float wr3 = tempW3.Re;
                float wi3 = tempW3.Im;
                // From here on blockSize is the element stride. The loop count stays in
                // iterations, and element offsets are formed as m*blockSize inside the loop.
                blockSize *= offsetIncrement;

                for (int i = 0; i < iterations; i++)
                {
                    Complex<float> temp = x[offset];
                    float t0Im = temp.Im;
                    float t0Re = temp.Re;
                    float wIm1;
                    float v1 = Complex<float>.Multiply(x[offset + blockSize], w[i * wOffset], out wIm1);
                    float wIm2;
                    float v2 = Complex<float>.Multiply(x[offset + 2 * blockSize], w[2 * i * wOffset], out wIm2);
                    float wIm3;
                    float v3 = Complex<float>.Multiply(x[offset + 3 * blockSize], w[3 * i * wOffset], out wIm3);
                    float wIm4;
                    float v4 = Complex<float>.Multiply(x[offset + 4 * blockSize], w[4 * i * wOffset], out wIm4);
                    float wIm5;
                    float v5 = Complex<float>.Multiply(x[offset + 5 * blockSize], w[5 * i * wOffset], out wIm5);
                    float wIm6;
                    float v6 = Complex<float>.Multiply(x[offset + 6 * blockSize], w[6 * i * wOffset], out wIm6);

                    // t1/t2, t3/t4 and t5/t6 hold a1 ± a6, a2 ± a5 and a3 ± a4.
                    float t1Re = v1 + v6;
                    float t1Im = wIm1 + wIm6;
                    float t2Re = v1 - v6;
                    float t2Im = wIm1 - wIm6;
                    float t3Re = v2 + v5;
                    float t3Im = wIm2 + wIm5;
                    float t4Re = v2 - v5;
                    float t4Im = wIm2 - wIm5;
                    float t5Re = v3 + v4;
                    float t5Im = wIm3 + wIm4;
                    float t6Re = v3 - v4;
                    float t6Im = wIm3 - wIm4;

                    // Outputs 1 and 6 weight the three pair sums by wr1, wr2 and wr3. n3 is i
                    // times the matching combination of differences, added for the stride-1 slot
                    // and subtracted for the stride-6 slot.
                    float n2Re = t0Re + t1Re * wr1 + t3Re * wr2 + t5Re * wr3;
                    float n2Im = t0Im + t1Im * wr1 + t3Im * wr2 + t5Im * wr3;
                    float n3Im = t2Re * wi1 + t4Re * wi2 + t6Re * wi3;
                    float n3Re = -t2Im * wi1 - t4Im * wi2 - t6Im * wi3;

                    // For outputs 2 and 5 the root indices are doubled modulo 7: 2, 4 and 6 become
                    // 2, −3 and −1. The cosines therefore become wr2, wr3 and wr1.
                    float n4Re = t0Re + t1Re * wr2 + t3Re * wr3 + t5Re * wr1;
                    float n4Im = t0Im + t1Im * wr2 + t3Im * wr3 + t5Im * wr1;
                    // The same index mapping gives sines of +wi2, −wi3 and −wi1. This is why two
                    // of the terms are subtracted.
                    float n5Im = t2Re * wi2 - t4Re * wi3 - t6Re * wi1;
                    float n5Re = -t2Im * wi2 + t4Im * wi3 + t6Im * wi1;

                    // For outputs 3 and 4 the indices are tripled: 3, 6 and 9 become 3, −1 and 2.
                    // This gives cosines wr3, wr1 and wr2 and sines +wi3, −wi1 and +wi2.
                    float n6Re = t0Re + t1Re * wr3 + t3Re * wr1 + t5Re * wr2;
                    float n6Im = t0Im + t1Im * wr3 + t3Im * wr1 + t5Im * wr2;
                    float n7Im = t2Re * wi3 - t4Re * wi1 + t6Re * wi2;
                    float n7Re = -t2Im * wi3 + t4Im * wi1 - t6Im * wi2;

                    // Every input has already been read into locals, so all seven slots can be
                    // written in any order.
                    x[offset] = new Complex<float>(t0Re + t1Re + t3Re + t5Re, t0Im + t1Im + t3Im + t5Im);
                    x[offset + blockSize] = new Complex<float>(n2Re + n3Re, n2Im + n3Im);
                    x[offset + 6 * blockSize] = new Complex<float>(n2Re - n3Re, n2Im - n3Im);
                    x[offset + 2 * blockSize] = new Complex<float>(n4Re + n5Re, n4Im + n5Im);
                    x[offset + 5 * blockSize] = new Complex<float>(n4Re - n5Re, n4Im - n5Im);
                    x[offset + 3 * blockSize] = new Complex<float>(n6Re + n7Re, n6Im + n7Im);
                    x[offset + 4 * blockSize] = new Complex<float>(n6Re - n7Re, n6Im - n7Im);

                    offset += offsetIncrement;
                }
            }

            /// <summary>
            /// Same computation as the forward radix-7 pass, using ConjugateMultiply for the
            /// twiddles.
            /// </summary>
            public override void ProcessDigitReversedInverse(Complex<float>[] x, int offset, int offsetIncrement, int wOffset, int blockSize)
            {
                Complex<float>[] w = this.W;
                int iterations = blockSize;
                Complex<float> tempW1 = w[wOffset * blockSize];
                float wr1 = tempW1.Re;
                // All three root imaginary parts are negated. This flips every ±i term while the
                // cosine weights stay the same.
                float wi1 = -tempW1.Im;
                Complex<float> tempW2 = w[wOffset * blockSize * 2];
                float wr2 = tempW2.Re;
                float wi2 = -tempW2.Im;
                Complex<float> tempW3 = w[wOffset * blockSize * 3];
                float wr3 = tempW3.Re;
                float wi3 = -tempW3.Im;
                blockSize *= offsetIncrement;
                for (int i = 0; i < iterations; i++)
                {
                    Complex<float> temp = x[offset];
                    float t0Im = temp.Im;
                    float t0Re = temp.Re;
                    float wIm1;
                    float v1 = Complex<float>.ConjugateMultiply(w[i * wOffset],
                                                                     x[offset + blockSize], out wIm1);
                    float wIm2;
                    float v2 = Complex<float>.ConjugateMultiply(w[2 * i * wOffset],
                                                                     x[offset + 2 * blockSize], out wIm2);
                    float wIm3;
                    float v3 = Complex<float>.ConjugateMultiply(w[3 * i * wOffset],
                                                                     x[offset + 3 * blockSize], out wIm3);
                    float wIm4;
                    float v4 = Complex<float>.ConjugateMultiply(w[4 * i * wOffset],
                                                                     x[offset + 4 * blockSize], out wIm4);
                    float wIm5;
                    float v5 = Complex<float>.ConjugateMultiply(w[5 * i * wOffset],
                                                                     x[offset + 5 * blockSize], out wIm5);
                    float wIm6;
                    float v6 = Complex<float>.ConjugateMultiply(w[6 * i * wOffset],
                                                                     x[offset + 6 * blockSize], out wIm6);

                    float t1Re = v1 + v6;
                    float t1Im = wIm1 + wIm6;
                    float t2Re = v1 - v6;
                    float t2Im = wIm1 - wIm6;
                    float t3Re = v2 + v5;
                    float t3Im = wIm2 + wIm5;
                    float t4Re = v2 - v5;
                    float t4Im = wIm2 - wIm5;
                    float t5Re = v3 + v4;
                    float t5Im = wIm3 + wIm4;
                    float t6Re = v3 - v4;
                    float t6Im = wIm3 - wIm4;

                    float n2Re = t0Re + t1Re * wr1 + t3Re * wr2 + t5Re * wr3;
                    float n2Im = t0Im + t1Im * wr1 + t3Im * wr2 + t5Im * wr3;
                    float n3Im = t2Re * wi1 + t4Re * wi2 + t6Re * wi3;
                    float n3Re = -t2Im * wi1 - t4Im * wi2 - t6Im * wi3;

                    float n4Re = t0Re + t1Re * wr2 + t3Re * wr3 + t5Re * wr1;
                    float n4Im = t0Im + t1Im * wr2 + t3Im * wr3 + t5Im * wr1;
                    float n5Im = t2Re * wi2 - t4Re * wi3 - t6Re * wi1;
                    float n5Re = -t2Im * wi2 + t4Im * wi3 + t6Im * wi1;

                    float n6Re = t0Re + t1Re * wr3 + t3Re * wr1 + t5Re * wr2;
                    float n6Im = t0Im + t1Im * wr3 + t3Im * wr1 + t5Im * wr2;
                    float n7Im = t2Re * wi3 - t4Re * wi1 + t6Re * wi2;
                    float n7Re = -t2Im * wi3 + t4Im * wi1 - t6Im * wi2;

                    x[offset] = new Complex<float>(t0Re + t1Re + t3Re + t5Re, t0Im + t1Im + t3Im + t5Im);
                    x[offset + blockSize] = new Complex<float>(n2Re + n3Re, n2Im + n3Im);
                    x[offset + 6 * blockSize] = new Complex<float>(n2Re - n3Re, n2Im - n3Im);
                    x[offset + 2 * blockSize] = new Complex<float>(n4Re + n5Re, n4Im + n5Im);
                    x[offset + 5 * blockSize] = new Complex<float>(n4Re - n5Re, n4Im - n5Im);
                    x[offset + 3 * blockSize] = new Complex<float>(n6Re + n7Re, n6Im + n7Im);
                    x[offset + 4 * blockSize] = new Complex<float>(n6Re - n7Re, n6Im - n7Im);

                    offset += offsetIncrement;
                }
            }
        }
    }
}
