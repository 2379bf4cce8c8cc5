#if NET40_OR_GREATER
using System.Numerics;
#endif

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Implements a fast Fourier transform (FFT) algorithm using only managed code.
    /// </summary>
    public sealed partial class ManagedFft : Fft
    {
        #region Level Implementations
        private sealed class Radix2Level : FftLevel
        {
            public Radix2Level(int baseLength, DoubleComplex[] roots)
                : base(baseLength, roots)
            {
            }
            public override int BaseLength
            {
                get { return 2; }
            }
            public override void PerformForwardTransform(DoubleComplex[] x, int yIndex, int stride, int levelStride, int length)
            {
                DoubleComplex[] r = Roots;
                int baseIndex = length * stride;
                int rIndex = 0;

                do
                {
                    double prodIm;
                    double prodRe = DoubleComplex.MultiplyWithRealPart(x[baseIndex + yIndex], r[rIndex], out prodIm);
                    rIndex += levelStride;

                    DoubleComplex value = x[yIndex];
                    x[baseIndex + yIndex] = new DoubleComplex(
                        value.Re - prodRe,
                        value.Im - prodIm);
                    x[yIndex] = new DoubleComplex(
                        value.Re + prodRe,
                        value.Im + prodIm);

                    yIndex += stride;
                    length--;
                } while (length > 0);
            }

            public override void PerformBackwardTransform(DoubleComplex[] x, int yIndex, int stride, int levelStride, int length)
            {
                DoubleComplex[] r = Roots;
                int baseIndex = length * stride;
                int rIndex = 0;

                do
                {
                    DoubleComplex prod = DoubleComplex.ConjugateMultiply(r[rIndex], x[baseIndex + yIndex]);
                    rIndex += levelStride;

                    DoubleComplex value = x[yIndex];
                    x[baseIndex + yIndex] = value - prod;
                    x[yIndex] = value + prod;

                    yIndex += stride;
                    length--;
                } while (length > 0);
            }
        }
        private sealed class Radix3Level : FftLevel
        {
            public Radix3Level(int baseLength, DoubleComplex[] roots)
                : base(baseLength, roots)
            {
            }

            public override int BaseLength
            {
                get { return 3; }
            }

            public override void PerformForwardTransform(DoubleComplex[] x, int yIndex, int stride, int levelStride, int length)
            {
                DoubleComplex[] r = Roots;
                int initialLength = length;
                double halfTwoOverSqrt3 = r[levelStride * length].Im;
                length *= stride;
                int baseIndex = 2 * length;

                int rIndex = 0;
                do
                {
                    double prodIm1;
                    double prodRe1 = DoubleComplex.MultiplyWithRealPart(x[yIndex + length], r[rIndex], out prodIm1);

                    double prodIm2;
                    double prodRe2 = DoubleComplex.MultiplyWithRealPart(x[yIndex + baseIndex], r[rIndex * 2], out prodIm2);
                    rIndex += levelStride;

                    double sumRe = prodRe1 + prodRe2;
                    double sumIm = prodIm1 + prodIm2;
                    double diffRe = prodRe1 - prodRe2;
                    double diffIm = prodIm1 - prodIm2;

                    double xRe = x[yIndex].Re;
                    double xIm = x[yIndex].Im;
                    double midRe = xRe - 0.5 * sumRe;
                    double midIm = xIm - 0.5 * sumIm;

                    diffRe = diffRe * halfTwoOverSqrt3;
                    diffIm = diffIm * halfTwoOverSqrt3;

                    x[yIndex] = new DoubleComplex(
                        xRe + sumRe,
                        xIm + sumIm);
                    x[yIndex + baseIndex] = new DoubleComplex(
                        midRe + diffIm,
                        midIm - diffRe);
                    x[yIndex + length] = new DoubleComplex(
                        midRe - diffIm,
                        midIm + diffRe);

                    yIndex += stride;
                    initialLength--;
                } while (initialLength > 0);
            }

            public override void PerformBackwardTransform(DoubleComplex[] x, int yIndex, int stride, int levelStride, int length)
            {
                DoubleComplex[] r = Roots;
                int initialLength = length;
                double ms3over2 = -r[levelStride * length].Im;
                length *= stride;
                int baseIndex = 2 * length;

                int rIndex = 0;
                do
                {
                    double prodIm1;
                    double prodRe1 = DoubleComplex.ConjugateMultiplyWithRealPart(r[rIndex], x[yIndex + length], out prodIm1);

                    double prodIm2;
                    double prodRe2 = DoubleComplex.ConjugateMultiplyWithRealPart(r[rIndex * 2], x[yIndex + baseIndex], out prodIm2);
                    rIndex += levelStride;

                    double sumRe = prodRe1 + prodRe2;
                    double sumIm = prodIm1 + prodIm2;
                    double diffRe = prodRe1 - prodRe2;
                    double diffIm = prodIm1 - prodIm2;

                    double xRe = x[yIndex].Re;
                    double xIm = x[yIndex].Im;
                    double midRe = xRe - 0.5 * sumRe;
                    double midIm = xIm - 0.5 * sumIm;

                    diffRe = diffRe * ms3over2;
                    diffIm = diffIm * ms3over2;

                    x[yIndex] = new DoubleComplex(
                        xRe + sumRe,
                        xIm + sumIm);
                    x[yIndex + baseIndex] = new DoubleComplex(
                        midRe + diffIm,
                        midIm - diffRe);
                    x[yIndex + length] = new DoubleComplex(
                        midRe - diffIm,
                        midIm + diffRe);

                    yIndex += stride;
                    initialLength--;
                } while (initialLength > 0);
            }
        }
        private sealed class Radix4Level : FftLevel
        {
            public Radix4Level(int baseLength, DoubleComplex[] roots)
                : base(baseLength, roots)
            {
            }
            public override int BaseLength
            {
                get { return 4; }
            }
            public override void PerformForwardTransform(DoubleComplex[] x, int yIndex, int stride, int levelStride, int length)
            {
                DoubleComplex[] r = Roots;
                int initialLength = length;
                length *= stride;
                int len2 = 2 * length;
                int len3 = 3 * length;

                int rIndex = 0;
                do
                {
                    double xRe = x[yIndex].Re;
                    double xIm = x[yIndex].Im;

                    double e01Im;
                    double e01Re = DoubleComplex.MultiplyWithRealPart(x[yIndex + length], r[rIndex], out e01Im);

                    double e02Im;
                    double e02Re = DoubleComplex.MultiplyWithRealPart(x[yIndex + len2], r[rIndex * 2], out e02Im);

                    double e03Im;
                    double e03Re = DoubleComplex.MultiplyWithRealPart(x[yIndex + len3], r[rIndex * 3], out e03Im);

                    double diffRe = e01Re - e03Re;
                    double diffIm = e01Im - e03Im;

                    double u01Re = xRe - e02Re;
                    double u01Im = xIm - e02Im;

                    x[yIndex + length] = new DoubleComplex(
                        u01Re + diffIm,
                        u01Im - diffRe);
                    x[yIndex + len3] = new DoubleComplex(
                        u01Re - diffIm,
                        u01Im + diffRe);

                    xRe += e02Re;
                    xIm += e02Im;
                    double sumRe = e01Re + e03Re;
                    double sumIm = e01Im + e03Im;

                    x[yIndex] = new DoubleComplex(
                        xRe + sumRe,
                        xIm + sumIm);
                    x[yIndex + len2] = new DoubleComplex(
                        xRe - sumRe,
                        xIm - sumIm);
                    rIndex += levelStride;
                    yIndex += stride;
                    initialLength--;
                } while (initialLength > 0);
            }
            public override void PerformBackwardTransform(DoubleComplex[] x, int yIndex, int stride, int levelStride, int length)
            {
                DoubleComplex[] r = Roots;
                int initialLength = length;
                length *= stride;
                int len2 = 2 * length;
                int len3 = 3 * length;

                int rIndex = 0;
                do
                {
                    double xRe = x[yIndex].Re;
                    double xIm = x[yIndex].Im;

                    double e01Im;
                    double e01Re = DoubleComplex.ConjugateMultiplyWithRealPart(r[rIndex], x[yIndex + length], out e01Im);

                    double e02Im;
                    double e02Re = DoubleComplex.ConjugateMultiplyWithRealPart(r[rIndex * 2], x[yIndex + len2], out e02Im);

                    double e03Im;
                    double e03Re = DoubleComplex.ConjugateMultiplyWithRealPart(r[rIndex * 3], x[yIndex + len3], out e03Im);

                    double diffRe = e03Re - e01Re;
                    double diffIm = e03Im - e01Im;

                    double u01Re = xRe - e02Re;
                    double u01Im = xIm - e02Im;

                    x[yIndex + length] = new DoubleComplex(
                        u01Re + diffIm,
                        u01Im - diffRe);
                    x[yIndex + len3] = new DoubleComplex(
                        u01Re - diffIm,
                        u01Im + diffRe);

                    xRe += e02Re;
                    xIm += e02Im;
                    double sumRe = e01Re + e03Re;
                    double sumIm = e01Im + e03Im;

                    x[yIndex] = new DoubleComplex(
                        xRe + sumRe,
                        xIm + sumIm);
                    x[yIndex + len2] = new DoubleComplex(
                        xRe - sumRe,
                        xIm - sumIm);
                    rIndex += levelStride;
                    yIndex += stride;
                    initialLength--;
                } while (initialLength > 0);
            }
        }
        private sealed class Radix5Level : FftLevel
        {
            public Radix5Level(int baseLength, DoubleComplex[] roots)
                : base(baseLength, roots)
            {
            }
            public override int BaseLength
            {
                get { return 5; }
            }
            public override void PerformForwardTransform(DoubleComplex[] x, int yIndex, int stride, int levelStride, int length)
            {
                DoubleComplex[] r = Roots;
                int initialLength = length;
                DoubleComplex r5 = r[levelStride * length];
                double r51r = r5.Re;
                double r51i = r5.Im;
                DoubleComplex r52 = r[levelStride * length * 2];
                double r52r = r52.Re;
                double r52i = r52.Im;

                length *= stride;
                int length2 = length;
                int length3 = 2 * length;
                int length4 = 3 * length;
                int length5 = 4 * length;

                for (int x0 = 0; x0 < initialLength; x0++)
                {
                    DoubleComplex v = x[yIndex];
                    double v00r = v.Re;
                    double v00i = v.Im;

                    double v01i;
                    double v01r = DoubleComplex.MultiplyWithRealPart(x[yIndex + length2], r[x0 * levelStride], out v01i);

                    double v02i;
                    double v02r = DoubleComplex.MultiplyWithRealPart(x[yIndex + length3], r[x0 * levelStride * 2], out v02i);

                    double v03i;
                    double v03r = DoubleComplex.MultiplyWithRealPart(x[yIndex + length4], r[x0 * levelStride * 3], out v03i);

                    double v04i;
                    double v04r = DoubleComplex.MultiplyWithRealPart(x[yIndex + length5], r[x0 * levelStride * 4], out v04i);

                    double u01r = v01r + v04r;
                    double u02r = v02r + v03r;
                    double u01i = v01i + v04i;
                    double u02i = v02i + v03i;
                    double u03r = v01r - v04r;
                    double u04r = v02r - v03r;
                    double u03i = v01i - v04i;
                    double u04i = v02i - v03i;

                    x[yIndex] = new DoubleComplex(
                        v00r + u01r + u02r,
                        v00i + u01i + u02i);

                    double v1r = v00r + u01r * r51r + u02r * r52r;
                    double v1i = v00i + u01i * r51r + u02i * r52r;

                    double v2r = u03i * r51i + u04i * r52i;
                    double v2i = -u03r * r51i - u04r * r52i;

                    x[yIndex + length2] = new DoubleComplex(
                        v1r - v2r,
                        v1i - v2i);
                    x[yIndex + length5] = new DoubleComplex(
                        v1r + v2r,
                        v1i + v2i);

                    double w1r = v00r + u01r * r52r + u02r * r51r;
                    double w1i = v00i + u01i * r52r + u02i * r51r;
                    double w2r = -u03i * r52i + u04i * r51i;
                    double w2i = u03r * r52i - u04r * r51i;

                    x[yIndex + length3] = new DoubleComplex(
                        w1r + w2r,
                        w1i + w2i);
                    x[yIndex + length4] = new DoubleComplex(
                        w1r - w2r,
                        w1i - w2i);

                    yIndex += stride;
                }
            }

            public override void PerformBackwardTransform(DoubleComplex[] x, int yIndex, int stride, int levelStride, int length)
            {
                DoubleComplex[] r = Roots;
                int initialLength = length;
                DoubleComplex r5 = r[levelStride * length];
                double r51r = r5.Re;
                double r51i = -r5.Im;
                DoubleComplex r52 = r[levelStride * length * 2];
                double r52r = r52.Re;
                double r52i = -r52.Im;

                length *= stride;
                int length2 = length;
                int length3 = 2 * length;
                int length4 = 3 * length;
                int length5 = 4 * length;

                for (int x0 = 0; x0 < initialLength; x0++)
                {
                    DoubleComplex v = x[yIndex];
                    double v00r = v.Re;
                    double v00i = v.Im;

                    double v01i;
                    double v01r = DoubleComplex.ConjugateMultiplyWithRealPart(r[x0 * levelStride], x[yIndex + length2], out v01i);

                    double v02i;
                    double v02r = DoubleComplex.ConjugateMultiplyWithRealPart(r[x0 * levelStride * 2], x[yIndex + length3], out v02i);

                    double v03i;
                    double v03r = DoubleComplex.ConjugateMultiplyWithRealPart(r[x0 * levelStride * 3], x[yIndex + length4], out v03i);

                    double v04i;
                    double v04r = DoubleComplex.ConjugateMultiplyWithRealPart(r[x0 * levelStride * 4], x[yIndex + length5], out v04i);

                    double u01r = v01r + v04r;
                    double u02r = v02r + v03r;
                    double u01i = v01i + v04i;
                    double u02i = v02i + v03i;
                    double u03r = v01r - v04r;
                    double u04r = v02r - v03r;
                    double u03i = v01i - v04i;
                    double u04i = v02i - v03i;

                    x[yIndex] = new DoubleComplex(
                        v00r + u01r + u02r,
                        v00i + u01i + u02i);

                    double v1r = v00r + u01r * r51r + u02r * r52r;
                    double v1i = v00i + u01i * r51r + u02i * r52r;

                    double v2r = u03i * r51i + u04i * r52i;
                    double v2i = -u03r * r51i - u04r * r52i;

                    x[yIndex + length2] = new DoubleComplex(
                        v1r - v2r,
                        v1i - v2i);
                    x[yIndex + length5] = new DoubleComplex(
                        v1r + v2r,
                        v1i + v2i);

                    double w1r = v00r + u01r * r52r + u02r * r51r;
                    double w1i = v00i + u01i * r52r + u02i * r51r;
                    double w2r = -u03i * r52i + u04i * r51i;
                    double w2i = u03r * r52i - u04r * r51i;

                    x[yIndex + length3] = new DoubleComplex(
                        w1r + w2r,
                        w1i + w2i);
                    x[yIndex + length4] = new DoubleComplex(
                        w1r - w2r,
                        w1i - w2i);

                    yIndex += stride;
                }
            }
        }
        private sealed class Radix7Level : FftLevel
        {
            public Radix7Level(int baseLength, DoubleComplex[] roots)
                : base(baseLength, roots)
            {
            }
            public override int BaseLength
            {
                get { return 7; }
            }
            public override void PerformForwardTransform(DoubleComplex[] x, int yIndex, int stride, int levelStride, int length)
            {
                DoubleComplex[] r = Roots;
                int initialLength = length;
                DoubleComplex r13 = r[levelStride * length];
                double r13r = r13.Re;
                double r13i = r13.Im;
                DoubleComplex r123 = r[levelStride * length * 2];
                double r123r = r123.Re;
                double r123i = r123.Im;
                DoubleComplex r133 = r[levelStride * length * 3];
                double r133r = r133.Re;
                double r133i = r133.Im;
                length *= stride;

                for (int x0 = 0; x0 < initialLength; x0++)
                {
                    DoubleComplex v = x[yIndex];
                    double v00i = v.Im;
                    double v00r = v.Re;

                    double v01i;
                    double v01r = DoubleComplex.MultiplyWithRealPart(x[yIndex + length], r[x0 * levelStride], out v01i);

                    double v02i;
                    double v02r = DoubleComplex.MultiplyWithRealPart(x[yIndex + 2 * length], r[x0 * levelStride * 2], out v02i);

                    double v03i;
                    double v03r = DoubleComplex.MultiplyWithRealPart(x[yIndex + 3 * length], r[x0 * levelStride * 3], out v03i);

                    double v04i;
                    double v04r = DoubleComplex.MultiplyWithRealPart(x[yIndex + 4 * length], r[x0 * levelStride * 4], out v04i);

                    double v05i;
                    double v05r = DoubleComplex.MultiplyWithRealPart(x[yIndex + 5 * length], r[x0 * levelStride * 5], out v05i);

                    double v06i;
                    double v06r = DoubleComplex.MultiplyWithRealPart(x[yIndex + 6 * length], r[x0 * levelStride * 6], out v06i);

                    double u01r = v01r + v06r;
                    double u03r = v01r - v06r;
                    double u02r = v02r + v05r;
                    double u04r = v02r - v05r;
                    double u05r = v03r + v04r;
                    double u06r = v03r - v04r;
                    double u01i = v01i + v06i;
                    double u03i = v01i - v06i;
                    double u02i = v02i + v05i;
                    double u04i = v02i - v05i;
                    double u05i = v03i + v04i;
                    double u06i = v03i - v04i;

                    double cc1r = v00r + u01r * r13r + u02r * r123r + u05r * r133r;
                    double cc2r = v00i + u01i * r13r + u02i * r123r + u05i * r133r;

                    double s1r = -(u03i * r13i + u04i * r123i + u06i * r133i);
                    double s2r = u03r * r13i + u04r * r123i + u06r * r133i;

                    double cc3r = v00r + u01r * r123r + u02r * r133r + u05r * r13r;
                    double cc4r = v00i + u01i * r123r + u02i * r133r + u05i * r13r;

                    double s3r = -(u03i * r123i - u04i * r133i - u06i * r13i);
                    double s4r = u03r * r123i - u04r * r133i - u06r * r13i;

                    double cc5r = v00r + u01r * r133r + u02r * r13r + u05r * r123r;
                    double cc6r = v00i + u01i * r133r + u02i * r13r + u05i * r123r;

                    double s5r = -(u03i * r133i - u04i * r13i + u06i * r123i);
                    double s6r = u03r * r133i - u04r * r13i + u06r * r123i;

                    x[yIndex] = new DoubleComplex(
                        v00r + u01r + u02r + u05r,
                        v00i + u01i + u02i + u05i);
                    x[yIndex + length] = new DoubleComplex(
                        cc1r + s1r,
                        cc2r + s2r);
                    x[yIndex + 6 * length] = new DoubleComplex(
                        cc1r - s1r,
                        cc2r - s2r);
                    x[yIndex + 2 * length] = new DoubleComplex(
                        cc3r + s3r,
                        cc4r + s4r);
                    x[yIndex + 5 * length] = new DoubleComplex(
                        cc3r - s3r,
                        cc4r - s4r);
                    x[yIndex + 3 * length] = new DoubleComplex(
                        cc5r + s5r,
                        cc6r + s6r);
                    x[yIndex + 4 * length] = new DoubleComplex(
                        cc5r - s5r,
                        cc6r - s6r);

                    yIndex += stride;
                }
            }

            public override void PerformBackwardTransform(DoubleComplex[] x, int yIndex, int stride, int levelStride, int length)
            {
                DoubleComplex[] r = Roots;
                int initialLength = length;
                DoubleComplex r13 = r[levelStride * length];
                double r13r = r13.Re;
                double r13i = -r13.Im;
                DoubleComplex r123 = r[levelStride * length * 2];
                double r123r = r123.Re;
                double r123i = -r123.Im;
                DoubleComplex r133 = r[levelStride * length * 3];
                double r133r = r133.Re;
                double r133i = -r133.Im;
                length *= stride;

                for (int x0 = 0; x0 < initialLength; x0++)
                {
                    DoubleComplex v = x[yIndex];
                    double v00i = v.Im;
                    double v00r = v.Re;

                    double v01i;
                    double v01r = DoubleComplex.ConjugateMultiplyWithRealPart(r[x0 * levelStride], x[yIndex + length], out v01i);

                    double v02i;
                    double v02r = DoubleComplex.ConjugateMultiplyWithRealPart(r[x0 * levelStride * 2], x[yIndex + 2 * length], out v02i);

                    double v03i;
                    double v03r = DoubleComplex.ConjugateMultiplyWithRealPart(r[x0 * levelStride * 3], x[yIndex + 3 * length], out v03i);

                    double v04i;
                    double v04r = DoubleComplex.ConjugateMultiplyWithRealPart(r[x0 * levelStride * 4], x[yIndex + 4 * length], out v04i);

                    double v05i;
                    double v05r = DoubleComplex.ConjugateMultiplyWithRealPart(r[x0 * levelStride * 5], x[yIndex + 5 * length], out v05i);

                    double v06i;
                    double v06r = DoubleComplex.ConjugateMultiplyWithRealPart(r[x0 * levelStride * 6], x[yIndex + 6 * length], out v06i);

                    double u01r = v01r + v06r;
                    double u03r = v01r - v06r;
                    double u02r = v02r + v05r;
                    double u04r = v02r - v05r;
                    double u05r = v03r + v04r;
                    double u06r = v03r - v04r;
                    double u01i = v01i + v06i;
                    double u03i = v01i - v06i;
                    double u02i = v02i + v05i;
                    double u04i = v02i - v05i;
                    double u05i = v03i + v04i;
                    double u06i = v03i - v04i;

                    double cc1r = v00r + u01r * r13r + u02r * r123r + u05r * r133r;
                    double cc2r = v00i + u01i * r13r + u02i * r123r + u05i * r133r;

                    double s1r = -(u03i * r13i + u04i * r123i + u06i * r133i);
                    double s2r = u03r * r13i + u04r * r123i + u06r * r133i;

                    double cc3r = v00r + u01r * r123r + u02r * r133r + u05r * r13r;
                    double cc4r = v00i + u01i * r123r + u02i * r133r + u05i * r13r;

                    double s3r = -(u03i * r123i - u04i * r133i - u06i * r13i);
                    double s4r = u03r * r123i - u04r * r133i - u06r * r13i;

                    double cc5r = v00r + u01r * r133r + u02r * r13r + u05r * r123r;
                    double cc6r = v00i + u01i * r133r + u02i * r13r + u05i * r123r;

                    double s5r = -(u03i * r133i - u04i * r13i + u06i * r123i);
                    double s6r = u03r * r133i - u04r * r13i + u06r * r123i;

                    x[yIndex] = new DoubleComplex(
                        v00r + u01r + u02r + u05r,
                        v00i + u01i + u02i + u05i);
                    x[yIndex + length] = new DoubleComplex(
                        cc1r + s1r,
                        cc2r + s2r);
                    x[yIndex + 6 * length] = new DoubleComplex(
                        cc1r - s1r,
                        cc2r - s2r);
                    x[yIndex + 2 * length] = new DoubleComplex(
                        cc3r + s3r,
                        cc4r + s4r);
                    x[yIndex + 5 * length] = new DoubleComplex(
                        cc3r - s3r,
                        cc4r - s4r);
                    x[yIndex + 3 * length] = new DoubleComplex(
                        cc5r + s5r,
                        cc6r + s6r);
                    x[yIndex + 4 * length] = new DoubleComplex(
                        cc5r - s5r,
                        cc6r - s6r);

                    yIndex += stride;
                }
            }
        }
        #endregion
    }
}
