/*
 * Combines groups of 2, 3, 4, 5 or 7 complex values in place inside one shared data array, with
 * one nested class per group size, each deriving from Unit and reading its multipliers from the
 * inherited twiddle array. Each ApplyForward or ApplyBackward call runs count butterflies.
 * Butterfly k starts at offset + k·stride, its j-th input lies a further j·count·stride along, and
 * its factors sit at multiples of k·factorStride. Every input of a butterfly is read into locals
 * before any slot is written, so results overwrite their own inputs. The backward methods keep the
 * same layout but use other multiply helpers and flip the sign of each ±i or sine term.
 */
using Extreme.Mathematics;

namespace Extreme.Mathematics.SignalProcessing
{
  public sealed partial class ManagedFft : Mathematics.SignalProcessing.Fft<double>
  {
    /// <summary>
    /// Two-point butterfly: the input at offset+span is multiplied by its factor, and the product
    /// is added to and subtracted from the input at offset.
    /// </summary>
    private sealed class Radix2Butterfly : Unit
    {
      public Radix2Butterfly(int length, Complex<double>[] factors) : base(length, factors) { }

      public override int PointCount { get { return 2; } }

      /// <summary>
      /// Trace with offset=0, stride=2, count=3 and factorStride=4: span=6, so the pairs are (0,6),
      /// (2,8) and (4,10), using factor indices 0, 4 and 8. The do/while runs its body before the
      /// test, so count must be at least 1.
      /// </summary>
      public override void ApplyForward(Complex<double>[] data, int offset, int stride, int factorStride, int count)
      {
        var factors = twiddle;
        // Distance between the two inputs of one butterfly, taken from the original count before
        // the loop counts it down.
        var span = count * stride;
        var factorIndex = 0;
        do
        {
          var product = data[span + offset] * factors[factorIndex];
          var productRe = product.real;
          var productIm = product.imaginary;
          factorIndex += factorStride;
          var top = data[offset];
          // The lower slot can be written first because the upper input is already held in top;
          // the upper slot then receives the sum.
          data[span + offset] = new Complex<double>(top.Re - productRe, top.Im - productIm);
          data[offset] = new Complex<double>(top.Re + productRe, top.Im + productIm);
          offset += stride;
        } while (--count > 0);
      }

      /// <summary>
      /// Same pairing and factor walk as ApplyForward; only the product differs, formed through
      /// ConjugateMultiply with the factor as its first argument.
      /// </summary>
      public override void ApplyBackward(Complex<double>[] data, int offset, int stride, int factorStride, int count)
      {
        var factors = twiddle;
        var span = count * stride;
        var factorIndex = 0;
        do
        {
          var product = Complex<double>.ConjugateMultiply(factors[factorIndex], data[span + offset]);
          factorIndex += factorStride;
          var top = data[offset];
          data[span + offset] = top - product;
          data[offset] = top + product;
          offset += stride;
        } while (--count > 0);
      }
    }
    /// <summary>
    /// Four-point butterfly: inputs 1 to 3 are combined with factors at one, two and three times
    /// the running factor index, then merged through a sum stage and a ±i difference stage.
    /// </summary>
    private sealed class Radix4Butterfly : Unit
    {
      public Radix4Butterfly(int length, Complex<double>[] factors) : base(length, factors) { }

      public override int PointCount { get { return 4; } }

      public override void ApplyForward(Complex<double>[] data, int offset, int stride, int factorStride, int count)
      {
        var factors = twiddle;
        var remaining = count;
        // remaining keeps the iteration count while count is reused as the input spacing. For
        // example, count=2 and stride=3 place one butterfly's inputs at offset, +6, +12 and +18.
        count *= stride;
        var offset2 = 2 * count;
        var offset3 = 3 * count;
        var factorIndex = 0;
        do
        {
          var re0 = data[offset].Re;
          var im0 = data[offset].Im;
          double im1;
          var re1 = Complex<double>.V(data[offset + count], factors[factorIndex], out im1);
          double im2;
          // Input j uses factor j·factorIndex, so the data array must reach
          // offset+3·count·stride+(remaining−1)·stride, and twiddle must reach index
          // 3·(remaining−1)·factorStride.
          var re2 = Complex<double>.V(data[offset + offset2], factors[factorIndex * 2], out im2);
          double im3;
          var re3 = Complex<double>.V(data[offset + offset3], factors[factorIndex * 3], out im3);
          var diffRe13 = re1 - re3;
          var diffIm13 = im1 - im3;
          var diffRe02 = re0 - re2;
          var diffIm02 = im0 - im2;
          // Adding (diffIm13, −diffRe13) is adding −i·(x1−x3): slot 1 gets (x0−x2)−i·(x1−x3), and
          // slot 3 gets (x0−x2)+i·(x1−x3). With re0=1, im1=1 and all other parts zero, slot 1
          // becomes (2,0) and slot 3 becomes (0,0).
          data[offset + count] = new Complex<double>(diffRe02 + diffIm13, diffIm02 - diffRe13);
          data[offset + offset3] = new Complex<double>(diffRe02 - diffIm13, diffIm02 + diffRe13);
          // This step must come after the differences above, because re0 and im0 are turned into
          // x0+x2 here and the original values are lost.
          re0 += re2;
          im0 += im2;
          var sumRe13 = re1 + re3;
          var sumIm13 = im1 + im3;
          data[offset] = new Complex<double>(re0 + sumRe13, im0 + sumIm13);
          data[offset + offset2] = new Complex<double>(re0 - sumRe13, im0 - sumIm13);
          factorIndex += factorStride;
          offset += stride;
        } while (--remaining > 0);
      }

      /// <summary>
      /// Differs from ApplyForward in using the Z helper with the factor first, and in using x3−x1
      /// instead of x1−x3. That swaps the ±i terms: slot 1 gets (x0−x2)+i·(x1−x3) and slot 3 gets
      /// (x0−x2)−i·(x1−x3).
      /// </summary>
      public override void ApplyBackward(Complex<double>[] data, int offset, int stride, int factorStride, int count)
      {
        var factors = twiddle;
        var remaining = count;
        count *= stride;
        var offset2 = 2 * count;
        var offset3 = 3 * count;
        var factorIndex = 0;
        do
        {
          var re0 = data[offset].Re;
          var im0 = data[offset].Im;
          double im1;
          var re1 = Complex<double>.Z(factors[factorIndex], data[offset + count], out im1);
          double im2;
          var re2 = Complex<double>.Z(factors[factorIndex * 2], data[offset + offset2], out im2);
          double im3;
          var re3 = Complex<double>.Z(factors[factorIndex * 3], data[offset + offset3], out im3);
          var diffRe31 = re3 - re1;
          var diffIm31 = im3 - im1;
          var diffRe02 = re0 - re2;
          var diffIm02 = im0 - im2;
          data[offset + count] = new Complex<double>(diffRe02 + diffIm31, diffIm02 - diffRe31);
          data[offset + offset3] = new Complex<double>(diffRe02 - diffIm31, diffIm02 + diffRe31);
          re0 += re2;
          im0 += im2;
          var sumRe13 = re1 + re3;
          var sumIm13 = im1 + im3;
          data[offset] = new Complex<double>(re0 + sumRe13, im0 + sumIm13);
          data[offset + offset2] = new Complex<double>(re0 - sumRe13, im0 - sumIm13);
          factorIndex += factorStride;
          offset += stride;
        } while (--remaining > 0);
      }
    }
    /// <summary>
    /// Three-point butterfly built from the sum and difference of inputs 1 and 2, with the
    /// difference scaled by the imaginary part of one extra twiddle entry.
    /// </summary>
    private sealed class Radix3Butterfly : Unit
    {
      public Radix3Butterfly(int length, Complex<double>[] factors) : base(length, factors) { }

      public override int PointCount { get { return 3; } }

      public override void ApplyForward(Complex<double>[] data, int offset, int stride, int factorStride, int count)
      {
        var factors = twiddle;
        var remaining = count;
        // This is read before count is scaled by stride, so the index is factorStride·count;
        // factorStride=2 and count=5 read entry 10, and twiddle must reach at least that far.
        var sin = factors[factorStride * count].Im;
        count *= stride;
        var offset2 = 2 * count;
        var factorIndex = 0;
        do
        {
          double im1;
          var re1 = Complex<double>.V(data[offset + count], factors[factorIndex], out im1);
          double im2;
          var re2 = Complex<double>.V(data[offset + offset2], factors[2 * factorIndex], out im2);
          factorIndex += factorStride;
          var sumRe = re1 + re2;
          var sumIm = im1 + im2;
          var diffRe = re1 - re2;
          var diffIm = im1 - im2;
          var re0 = data[offset].Re;
          var im0 = data[offset].Im;
          // mid is x0 minus half the sum. Slots 1 and 2 become mid ± i·s·(p1−p2), where s is sin.
          // Trace with re0=1, re1=1 and the rest zero: sum=1, diff=1, mid=0.5, so slot 0=(2,0),
          // slot 1=(0.5,s) and slot 2=(0.5,−s).
          var midRe = re0 - 0.5 * sumRe;
          var midIm = im0 - 0.5 * sumIm;
          // Scaling happens only after mid has used the unscaled sum; the scaled difference feeds
          // slots 1 and 2 only.
          diffRe *= sin;
          diffIm *= sin;
          data[offset] = new Complex<double>(re0 + sumRe, im0 + sumIm);
          data[offset + offset2] = new Complex<double>(midRe + diffIm, midIm - diffRe);
          data[offset + count] = new Complex<double>(midRe - diffIm, midIm + diffRe);
          offset += stride;
        } while (--remaining > 0);
      }

      /// <summary>
      /// Same steps as ApplyForward, but with the Z helper and a negated sin, which swaps which of
      /// slots 1 and 2 receives +i·s·(p1−p2).
      /// </summary>
      public override void ApplyBackward(Complex<double>[] data, int offset, int stride, int factorStride, int count)
      {
        var factors = twiddle;
        var remaining = count;
        var sin = -factors[factorStride * count].Im;
        count *= stride;
        var offset2 = 2 * count;
        var factorIndex = 0;
        do
        {
          double im1;
          var re1 = Complex<double>.Z(factors[factorIndex], data[offset + count], out im1);
          double im2;
          var re2 = Complex<double>.Z(factors[2 * factorIndex], data[offset + offset2], out im2);
          factorIndex += factorStride;
          var sumRe = re1 + re2;
          var sumIm = im1 + im2;
          var diffRe = re1 - re2;
          var diffIm = im1 - im2;
          var re0 = data[offset].Re;
          var im0 = data[offset].Im;
          var midRe = re0 - 0.5 * sumRe;
          var midIm = im0 - 0.5 * sumIm;
          diffRe *= sin;
          diffIm *= sin;
          data[offset] = new Complex<double>(re0 + sumRe, im0 + sumIm);
          data[offset + offset2] = new Complex<double>(midRe + diffIm, midIm - diffRe);
          data[offset + count] = new Complex<double>(midRe - diffIm, midIm + diffRe);
          offset += stride;
        } while (--remaining > 0);
      }
    }
    /// <summary>
    /// Five-point butterfly: inputs 1 to 4 are folded into the pairs (1,4) and (2,3), and every
    /// output is built from the pair sums and differences. Two extra twiddle entries, at
    /// factorStride·count and 2·factorStride·count, supply the cosine and sine weights.
    /// </summary>
    private sealed class Radix5Butterfly : Unit
    {
      public Radix5Butterfly(int length, Complex<double>[] factors) : base(length, factors) { }

      public override int PointCount { get { return 5; } }

      public override void ApplyForward(Complex<double>[] data, int offset, int stride, int factorStride, int count)
      {
        var factors = twiddle;
        var remaining = count;
        var w1 = factors[factorStride * count];
        var cos1 = w1.Re;
        var sin1 = w1.Im;
        var w2 = factors[factorStride * 2 * count];
        var cos2 = w2.Re;
        var sin2 = w2.Im;
        // The weight entries above must be read before count becomes the input spacing, or their
        // indices would be off by the factor stride.
        count *= stride;
        var offset1 = count;
        var offset2 = 2 * count;
        var offset3 = 3 * count;
        var offset4 = 4 * count;

        // A for loop, so count 0 performs no butterfly, although the two weight entries are still
        // read. Factor indices are computed from k directly rather than accumulated.
        for (var k = 0; k < remaining; k++)
        {
          var x0 = data[offset];
          var re0 = x0.Re;
          var im0 = x0.Im;
          double im1;
          var re1 = Complex<double>.V(data[offset + offset1], factors[k * factorStride], out im1);
          double im2;
          var re2 = Complex<double>.V(data[offset + offset2], factors[2 * k * factorStride], out im2);
          double im3;
          var re3 = Complex<double>.V(data[offset + offset3], factors[3 * k * factorStride], out im3);
          double im4;
          var re4 = Complex<double>.V(data[offset + offset4], factors[4 * k * factorStride], out im4);
          var sumRe14 = re1 + re4;
          var diffRe14 = re1 - re4;
          var sumIm14 = im1 + im4;
          var diffIm14 = im1 - im4;
          var sumRe23 = re2 + re3;
          var diffRe23 = re2 - re3;
          var sumIm23 = im2 + im3;
          var diffIm23 = im2 - im3;
          data[offset] = new Complex<double>(re0 + sumRe14 + sumRe23, im0 + sumIm14 + sumIm23);
          // Output m weights pair j with index j·m reduced mod 5 and folded into 1..2 (r becomes
          // 5−r when r>2), with the sine negated when folded. Slot 2 therefore uses cos2/sin2 for
          // pair (1,4) and cos1/−sin1 for pair (2,3).
          var aRe = re0 + sumRe14 * cos1 + sumRe23 * cos2;
          var aIm = im0 + sumIm14 * cos1 + sumIm23 * cos2;
          // b equals −i·(sin1·d14 + sin2·d23), so slot 1 = a+i·(…) and slot 4 = a−i·(…). Trace
          // with x0=0, p1=1 and the rest zero: slot 1=(cos1,sin1), slot 4=(cos1,−sin1), slot
          // 2=(cos2,sin2), slot 3=(cos2,−sin2).
          var bRe = diffIm14 * sin1 + diffIm23 * sin2;
          var bIm = -diffRe14 * sin1 - diffRe23 * sin2;
          data[offset + offset1] = new Complex<double>(aRe - bRe, aIm - bIm);
          data[offset + offset4] = new Complex<double>(aRe + bRe, aIm + bIm);
          var cRe = re0 + sumRe14 * cos2 + sumRe23 * cos1;
          var cIm = im0 + sumIm14 * cos2 + sumIm23 * cos1;
          var dRe = -diffIm14 * sin2 + diffIm23 * sin1;
          var dIm = diffRe14 * sin2 - diffRe23 * sin1;
          data[offset + offset2] = new Complex<double>(cRe + dRe, cIm + dIm);
          data[offset + offset3] = new Complex<double>(cRe - dRe, cIm - dIm);
          offset += stride;
        }
      }

      /// <summary>
      /// Mirrors ApplyForward with the Z helper and both sines negated, so each ± pair of outputs
      /// swaps its sine term.
      /// </summary>
      public override void ApplyBackward(Complex<double>[] data, int offset, int stride, int factorStride, int count)
      {
        var factors = twiddle;
        var remaining = count;
        var w1 = factors[factorStride * count];
        var cos1 = w1.Re;
        var sin1 = -w1.Im;
        var w2 = factors[factorStride * 2 * count];
        var cos2 = w2.Re;
        var sin2 = -w2.Im;
        count *= stride;
        var offset1 = count;
        var offset2 = 2 * count;
        var offset3 = 3 * count;
        var offset4 = 4 * count;

        for (var k = 0; k < remaining; k++)
        {
          var x0 = data[offset];
          var re0 = x0.Re;
          var im0 = x0.Im;
          double im1;
          var re1 = Complex<double>.Z(factors[k * factorStride], data[offset + offset1], out im1);
          double im2;
          var re2 = Complex<double>.Z(factors[2 * k * factorStride], data[offset + offset2], out im2);
          double im3;
          var re3 = Complex<double>.Z(factors[3 * k * factorStride], data[offset + offset3], out im3);
          double im4;
          var re4 = Complex<double>.Z(factors[4 * k * factorStride], data[offset + offset4], out im4);
          var sumRe14 = re1 + re4;
          var diffRe14 = re1 - re4;
          var sumIm14 = im1 + im4;
          var diffIm14 = im1 - im4;
          var sumRe23 = re2 + re3;
          var diffRe23 = re2 - re3;
          var sumIm23 = im2 + im3;
          var diffIm23 = im2 - im3;

          data[offset] = new Complex<double>(re0 + sumRe14 + sumRe23, im0 + sumIm14 + sumIm23);
          var aRe = re0 + sumRe14 * cos1 + sumRe23 * cos2;
          var aIm = im0 + sumIm14 * cos1 + sumIm23 * cos2;
          var bRe = diffIm14 * sin1 + diffIm23 * sin2;
          var bIm = -diffRe14 * sin1 - diffRe23 * sin2;
          data[offset + offset1] = new Complex<double>(aRe - bRe, aIm - bIm);
          data[offset + offset4] = new Complex<double>(aRe + bRe, aIm + bIm);
          var cRe = re0 + sumRe14 * cos2 + sumRe23 * cos1;
          var cIm = im0 + sumIm14 * cos2 + sumIm23 * cos1;
          var dRe = -diffIm14 * sin2 + diffIm23 * sin1;
          var dIm = diffRe14 * sin2 - diffRe23 * sin1;
          data[offset + offset2] = new Complex<double>(cRe + dRe, cIm + dIm);
          data[offset + offset3] = new Complex<double>(cRe - dRe, cIm - dIm);
          offset += stride;
        }
      }
    }
    /// <summary>
    /// Seven-point butterfly: inputs 1 to 6 are folded into the pairs (1,6), (2,5) and (3,4). Three
    /// extra twiddle entries, at one, two and three times factorStride·count, give the weights.
    /// </summary>
    private sealed class Radix7Butterfly : Unit
    {
      public Radix7Butterfly(int length, Complex<double>[] factors) : base(length, factors) { }

      public override int PointCount { get { return 7; } }

      public override void ApplyForward(Complex<double>[] data, int offset, int stride, int factorStride, int count)
      {
        var factors = twiddle;
        var remaining = count;
        var w1 = factors[factorStride * count];
        var cos1 = w1.Re;
        var sin1 = w1.Im;
        var w2 = factors[factorStride * count * 2];
        var cos2 = w2.Re;
        var sin2 = w2.Im;
        var w3 = factors[factorStride * count * 3];
        var cos3 = w3.Re;
        var sin3 = w3.Im;
        // This must follow the three weight reads, whose indices depend on the unscaled count.
        count *= stride;

        for (var k = 0; k < remaining; k++)
        {
          var x0 = data[offset];
          var im0 = x0.Im;
          var re0 = x0.Re;
          double im1;
          var re1 = Complex<double>.V(data[offset + count], factors[factorStride * k], out im1);
          double im2;
          var re2 = Complex<double>.V(data[offset + 2 * count], factors[factorStride * k * 2], out im2);
          double im3;
          var re3 = Complex<double>.V(data[offset + 3 * count], factors[factorStride * k * 3], out im3);
          double im4;
          var re4 = Complex<double>.V(data[offset + 4 * count], factors[factorStride * k * 4], out im4);
          double im5;
          var re5 = Complex<double>.V(data[offset + 5 * count], factors[factorStride * k * 5], out im5);
          double im6;
          var re6 = Complex<double>.V(data[offset + 6 * count], factors[factorStride * k * 6], out im6);
          var sumRe16 = re1 + re6;
          var sumIm16 = im1 + im6;
          var diffRe16 = re1 - re6;
          var diffIm16 = im1 - im6;
          var sumRe25 = re2 + re5;
          var sumIm25 = im2 + im5;
          var diffRe25 = re2 - re5;
          var diffIm25 = im2 - im5;
          var sumRe34 = re3 + re4;
          var sumIm34 = im3 + im4;
          var diffRe34 = re3 - re4;
          var diffIm34 = im3 - im4;
          // Output m weights pair j with index j·m mod 7, folded to 7−r when r>3, with the sine
          // negated when folded. For slot 3, pair 2 gives 6, which folds to 1 (cos1, −sin1), and
          // pair 3 gives 9 mod 7 = 2 (cos2, +sin2).
          var aRe = re0 + sumRe16 * cos1 + sumRe25 * cos2 + sumRe34 * cos3;
          var aIm = im0 + sumIm16 * cos1 + sumIm25 * cos2 + sumIm34 * cos3;
          var bIm = diffRe16 * sin1 + diffRe25 * sin2 + diffRe34 * sin3;
          // bRe and bIm together form i·(sin1·d16 + sin2·d25 + sin3·d34), since multiplying by i
          // sends (x, y) to (−y, x); d and f are built the same way for slots 2 and 3.
          var bRe = -(diffIm16 * sin1 + diffIm25 * sin2 + diffIm34 * sin3);
          var cRe = re0 + sumRe16 * cos2 + sumRe25 * cos3 + sumRe34 * cos1;
          var cIm = im0 + sumIm16 * cos2 + sumIm25 * cos3 + sumIm34 * cos1;
          var dIm = diffRe16 * sin2 - diffRe25 * sin3 - diffRe34 * sin1;
          var dRe = -(diffIm16 * sin2 - diffIm25 * sin3 - diffIm34 * sin1);
          var eRe = re0 + sumRe16 * cos3 + sumRe25 * cos1 + sumRe34 * cos2;
          var eIm = im0 + sumIm16 * cos3 + sumIm25 * cos1 + sumIm34 * cos2;
          var fIm = diffRe16 * sin3 - diffRe25 * sin1 + diffRe34 * sin2;
          var fRe = -(diffIm16 * sin3 - diffIm25 * sin1 + diffIm34 * sin2);
          // Slot 0 is the plain sum of all seven values. Each slot m from 1 to 3 gets the plus
          // combination, and slot 7−m gets the minus combination of the same terms.
          data[offset] = new Complex<double>(re0 + sumRe16 + sumRe25 + sumRe34, im0 + sumIm16 + sumIm25 + sumIm34);
          data[offset + count] = new Complex<double>(aRe + bRe, aIm + bIm);
          data[offset + 6 * count] = new Complex<double>(aRe - bRe, aIm - bIm);
          data[offset + 2 * count] = new Complex<double>(cRe + dRe, cIm + dIm);
          data[offset + 5 * count] = new Complex<double>(cRe - dRe, cIm - dIm);
          data[offset + 3 * count] = new Complex<double>(eRe + fRe, eIm + fIm);
          data[offset + 4 * count] = new Complex<double>(eRe - fRe, eIm - fIm);
          offset += stride;
        }
      }

      /// <summary>
      /// Same arithmetic as ApplyForward, but with the Z helper and all three sines negated, which
      /// swaps the sine term between each slot m and slot 7−m.
      /// </summary>
      public override void ApplyBackward(Complex<double>[] data, int offset, int stride, int factorStride, int count)
      {
        var factors = twiddle;
        var remaining = count;
        var w1 = factors[factorStride * count];
        var cos1 = w1.Re;
        var sin1 = -w1.Im;
        var w2 = factors[factorStride * count * 2];
        var cos2 = w2.Re;
        var sin2 = -w2.Im;
        var w3 = factors[factorStride * count * 3];
        var cos3 = w3.Re;
        var sin3 = -w3.Im;
        count *= stride;
        for (var k = 0; k < remaining; k++)
        {
          var x0 = data[offset];
          var im0 = x0.Im;
          var re0 = x0.Re;
          double im1;
          var re1 = Complex<double>.Z(factors[factorStride * k], data[offset + count], out im1);
          double im2;
          var re2 = Complex<double>.Z(factors[factorStride * k * 2], data[offset + 2 * count], out im2);
          double im3;
          var re3 = Complex<double>.Z(factors[factorStride * k * 3], data[offset + 3 * count], out im3);
          double im4;
          var re4 = Complex<double>.Z(factors[factorStride * k * 4], data[offset + 4 * count], out im4);
          double im5;
          var re5 = Complex<double>.Z(factors[factorStride * k * 5], data[offset + 5 * count], out im5);
          double im6;
          var re6 = Complex<double>.Z(factors[factorStride * k * 6], data[offset + 6 * count], out im6);
          var sumRe16 = re1 + re6;
          var sumIm16 = im1 + im6;
          var diffRe16 = re1 - re6;
          var diffIm16 = im1 - im6;
          var sumRe25 = re2 + re5;
          var sumIm25 = im2 + im5;
          var diffRe25 = re2 - re5;
          var diffIm25 = im2 - im5;
          var sumRe34 = re3 + re4;
          var sumIm34 = im3 + im4;
          var diffRe34 = re3 - re4;
          var diffIm34 = im3 - im4;
          var aRe = re0 + sumRe16 * cos1 + sumRe25 * cos2 + sumRe34 * cos3;
          var aIm = im0 + sumIm16 * cos1 + sumIm25 * cos2 + sumIm34 * cos3;
          var bIm = diffRe16 * sin1 + diffRe25 * sin2 + diffRe34 * sin3;
          var bRe = -(diffIm16 * sin1 + diffIm25 * sin2 + diffIm34 * sin3);
          var cRe = re0 + sumRe16 * cos2 + sumRe25 * cos3 + sumRe34 * cos1;
          var cIm = im0 + sumIm16 * cos2 + sumIm25 * cos3 + sumIm34 * cos1;
          var dIm = diffRe16 * sin2 - diffRe25 * sin3 - diffRe34 * sin1;
          var dRe = -(diffIm16 * sin2 - diffIm25 * sin3 - diffIm34 * sin1);
          var eRe = re0 + sumRe16 * cos3 + sumRe25 * cos1 + sumRe34 * cos2;
          var eIm = im0 + sumIm16 * cos3 + sumIm25 * cos1 + sumIm34 * cos2;
          var fIm = diffRe16 * sin3 - diffRe25 * sin1 + diffRe34 * sin2;
          var fRe = -(diffIm16 * sin3 - diffIm25 * sin1 + diffIm34 * sin2);
          data[offset] = new Complex<double>(re0 + sumRe16 + sumRe25 + sumRe34, im0 + sumIm16 + sumIm25 + sumIm34);
          data[offset + count] = new Complex<double>(aRe + bRe, aIm + bIm);
          data[offset + 6 * count] = new Complex<double>(aRe - bRe, aIm - bIm);
          data[offset + 2 * count] = new Complex<double>(cRe + dRe, cIm + dIm);
          data[offset + 5 * count] = new Complex<double>(cRe - dRe, cIm - dIm);
          data[offset + 3 * count] = new Complex<double>(eRe + fRe, eIm + fIm);
          data[offset + 4 * count] = new Complex<double>(eRe - fRe, eIm - fIm);
          offset += stride;
        }
      }
    }
  }
}
