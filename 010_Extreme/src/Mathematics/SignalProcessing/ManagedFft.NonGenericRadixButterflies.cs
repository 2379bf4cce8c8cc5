/*
 * Each nested class applies one in-place butterfly pass to a DoubleComplex array, combining 2, 4,
 * 3, 5 or 7 slots spaced rep*stride apart, as its O property reports. V and Z take the same
 * arguments: the first slot offset, the step between groups (stride), the step through the array
 * from the inherited T (eget) and the group count (rep). For each group, the slots other than the
 * first are combined with entries of T, and the results are written back over the same slots. Z
 * repeats V's pattern but swaps the argument order of the DoubleComplex helper and negates the
 * imaginary parts of the fixed factors. Because the array is updated in place, each group is fully
 * read before any of its slots is written.
 */
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.SignalProcessing
{
  /// <summary>
  /// Implements an FFT algorith.
  /// </summary>
  public sealed partial class ManagedFft : Fft
  {
    #region Internal Types

    /// <summary>
    /// Implements an FFT algorithm for evenly spaced abscissas.
    /// </summary>
    sealed class EEB : DEB
    {
      /// <summary>
      /// Passes both arguments to DEB unchanged; V and Z read their factors only through T.
      /// </summary>
      public EEB(int c, DoubleComplex[] et) : base(c, et)
      {
      }

      /// <summary>
      /// Gets the base of the algorithm.
      /// </summary>
      public override int O {
        // Matches the two slots, offset and offset + rep*stride, that each loop step in V and Z
        // combines.
        get { return 2; }
      }

      /// <summary>
      /// Example: offset 0, stride 1, rep 4 pairs slots (0,4), (1,5), (2,6) and (3,7), using T
      /// entries 0, eget, 2*eget and 3*eget.
      /// </summary>
      public override void V(DoubleComplex[] values, int offset, int stride, int eget, int rep)
      {
        var eg = T;
        // The distance is fixed before the loop because rep is counted down in the loop condition
        // and would no longer give the distance.
        var rs = rep * stride;
        var u = 0;
        // The body runs once before the test, so rep must be at least 1; with rep 0 the body still
        // runs once, with a distance of 0.
        do {
          double tmp;
          // The return value is used with real parts and the out value with imaginary parts below.
          var tmp1 = DoubleComplex.O(values[rs + offset], eg[u], out tmp);
          u += eget;
          // The lower slot is read after the upper one and before either is written, so both
          // writes use the old values.
          var tmp2 = values[offset];
          values[rs + offset] = new DoubleComplex(tmp2.Re - tmp1, tmp2.Im - tmp);
          values[offset] = new DoubleComplex(tmp2.Re + tmp1, tmp2.Im + tmp);
          offset += stride;
        } while (--rep > 0);
      }

      public override void Z(DoubleComplex[] values, int offset, int stride, int eget, int rep)
      {
        var eg = T;
        var rs = rep * stride;
        var u = 0;
        do {
          // Here the combined value comes back as one DoubleComplex, so the sum and difference use
          // complex operators instead of separate parts.
          var tmp = DoubleComplex.ConjugateMultiply(eg[u], values[rs + offset]);
          u += eget;
          var tmp2 = values[offset];
          values[rs + offset] = tmp2 - tmp;
          values[offset] = tmp2 + tmp;
          offset += stride;
        } while (--rep > 0);
      }
    }

    /// <summary>
    /// Implements an FFT algorithm for evenly spaced abscissas.
    /// </summary>
    sealed class FEB : DEB
    {
      public FEB(int c, DoubleComplex[] et) : base(c, et)
      {
      }

      /// <summary>
      /// Gets the base of the algorithm.
      /// </summary>
      public override int O {
        get { return 4; }
      }

      /// <summary>
      /// Example: offset 0, stride 1, rep 2 gives distances 2, 4 and 6, so the groups are slots
      /// {0,2,4,6} and {1,3,5,7}.
      /// </summary>
      public override void V(DoubleComplex[] values, int offset, int stride, int eget, int rep)
      {
        var eg = T;
        int n1 = rep;
        // From here on, rep is the slot distance; n1 keeps the original group count for the loop.
        rep *= stride;
        var m = 2 * rep;
        var rs = 3 * rep;
        var u = 0;
        do {
          var re = values[offset].Re;
          var im = values[offset].Im;

          double g;
          // The three upper slots use T entries u, 2u and 3u, so T must be long enough for
          // 3*eget*(rep-1).
          var t1 = DoubleComplex.O(values[offset + rep], eg[u], out g);
          double h;
          var t2 = DoubleComplex.O(values[offset + m], eg[2 * u], out h);
          double k;
          var t3 = DoubleComplex.O(values[offset + rs], eg[3 * u], out k);

          // Slots 1 and 3 are crossed: each real output adds or subtracts the imaginary difference
          // gmk, and each imaginary output subtracts or adds the real difference t1mt3.
          var t1mt3 = t1 - t3;
          var gmk = g - k;

          var reMt2 = re - t2;
          var imMh = im - h;

          values[offset + rep] = new DoubleComplex(reMt2 + gmk, imMh - t1mt3);
          values[offset + rs] = new DoubleComplex(reMt2 - gmk, imMh + t1mt3);
          // re and im are overwritten with the sums only after both differences were used for
          // slots 1 and 3.
          re += t2;
          im += h;
          var t1pt3 = t1 + t3;
          var gpk = g + k;
          values[offset] = new DoubleComplex(re + t1pt3, im + gpk);
          values[offset + m] = new DoubleComplex(re - t1pt3, im - gpk);

          // u grows by eget per group, so group j uses entries j*eget, 2j*eget and 3j*eget.
          u += eget;
          offset += stride;
        } while (--n1 > 0);
      }

      /// <summary>
      /// Mirrors V; the differences are taken in reverse order (t3 - t1 and k - g), which flips the
      /// signs of the cross terms at slots 1 and 3.
      /// </summary>
      public override void Z(DoubleComplex[] values, int offset, int stride, int eget, int rep)
      {
        var eg = T;
        int n1 = rep;
        rep *= stride;
        var m = 2 * rep;
        var rs = 3 * rep;
        var u = 0;
        do {
          var re = values[offset].Re;
          var im = values[offset].Im;
          double g;
          // DoubleComplex.V receives the table entry first, the reverse of V's call to
          // DoubleComplex.O.
          var t1 = DoubleComplex.V(eg[u], values[offset + rep], out g);
          double h;
          var t2 = DoubleComplex.V(eg[2 * u], values[offset + m], out h);
          double k;
          var t3 = DoubleComplex.V(eg[3 * u], values[offset + rs], out k);

          var t1mt3 = t3 - t1;
          var gmk = k - g;

          var reMt2 = re - t2;
          var imMh = im - h;

          values[offset + rep] = new DoubleComplex(reMt2 + gmk, imMh - t1mt3);
          values[offset + rs] = new DoubleComplex(reMt2 - gmk, imMh + t1mt3);
          re += t2;
          im += h;
          var t1pt3 = t1 + t3;
          var gpk = g + k;
          values[offset] = new DoubleComplex(re + t1pt3, im + gpk);
          values[offset + m] = new DoubleComplex(re - t1pt3, im - gpk);

          u += eget;
          offset += stride;
        } while (--n1 > 0);
      }
    }

    /// <summary>
    /// Implements an FFT algorithm for evenly spaced abscissas.
    /// </summary>
    sealed class GEB : DEB
    {
      public GEB(int c, DoubleComplex[] et) : base(c, et)
      {
      }

      /// <summary>
      /// Gets the base of the algorithm.
      /// </summary>
      public override int O {
        get { return 3; }
      }

      /// <summary>
      /// Combines three slots, offset, offset + rep*stride and offset + 2*rep*stride, with T
      /// entries u and 2u.
      /// </summary>
      public override void V(DoubleComplex[] values, int offset, int stride, int eget, int rep)
      {
        var eg = T;
        int n1 = rep;
        // This fixed factor is read from entry eget*rep while rep is still the group count; moving
        // the read after the next line would index with the scaled distance.
        var tmp4 = eg[eget * rep].Im;
        rep *= stride;
        var m = 2 * rep;
        var u = 0;
        do {
          double rereIm;
          var rere = DoubleComplex.O(values[offset + rep], eg[u], out rereIm);
          double imimIm;
          var imim = DoubleComplex.O(values[offset + m], eg[2 * u], out imimIm);
          u += eget;
          // Sums and differences of the two combined upper slots, split into real and imaginary
          // parts.
          var tmp1 = rere + imim;
          var tmp2 = rereIm + imimIm;
          var tmp3 = rere - imim;
          var esp = rereIm - imimIm;

          var val0re = values[offset].Re;
          var val0im = values[offset].Im;
          // tmp5 and tmp6 are the first slot's parts minus half the corresponding sums; slots rep
          // and m both start from them.
          var tmp5 = val0re - (5.0E-1 * tmp1);
          var tmp6 = val0im - (5.0E-1 * tmp2);
          // Only the differences are scaled by the fixed factor; they are then crossed between
          // parts, so slot m gets +esp real and -tmp3 imaginary, and slot rep gets the opposite
          // signs.
          tmp3 = tmp3 * tmp4;
          esp = esp * tmp4;
          values[offset] = new DoubleComplex(val0re + tmp1, val0im + tmp2);
          values[offset + m] = new DoubleComplex(tmp5 + esp, tmp6 - tmp3);
          values[offset + rep] = new DoubleComplex(tmp5 - esp, tmp6 + tmp3);
          offset += stride;
        } while (--n1 > 0);
      }

      public override void Z(DoubleComplex[] values, int offset, int stride, int eget, int rep)
      {
        var eg = T;
        int n1 = rep;
        // The factor is negated here, which swaps which of slots rep and m receives the positive
        // cross term compared with V.
        var tmp4 = -eg[eget * rep].Im;
        rep *= stride;
        var m = 2 * rep;
        var u = 0;
        do {
          double rereIm;
          var rere = DoubleComplex.V(eg[u], values[offset + rep], out rereIm);
          double imimIm;
          var imim = DoubleComplex.V(eg[2 * u], values[offset + m], out imimIm);
          u += eget;
          var tmp1 = rere + imim;
          var tmp2 = rereIm + imimIm;
          var tmp3 = rere - imim;
          var esp = rereIm - imimIm;

          var val0re = values[offset].Re;
          var val0im = values[offset].Im;
          var tmp5 = val0re - (5.0E-1 * tmp1);
          var tmp6 = val0im - (5.0E-1 * tmp2);
          tmp3 = tmp3 * tmp4;
          esp = esp * tmp4;
          values[offset] = new DoubleComplex(val0re + tmp1, val0im + tmp2);
          values[offset + m] = new DoubleComplex(tmp5 + esp, tmp6 - tmp3);
          values[offset + rep] = new DoubleComplex(tmp5 - esp, tmp6 + tmp3);
          offset += stride;
        } while (--n1 > 0);
      }
    }

    /// <summary>
    /// Implements an FFT algorithm for evenly spaced abscissas.
    /// </summary>
    sealed class HEB : DEB
    {
      public HEB(int c, DoubleComplex[] et) : base(c, et)
      {
      }

      /// <summary>
      /// Gets the base of the algorithm.
      /// </summary>
      public override int O {
        get { return 5; }
      }

      /// <summary>
      /// Combines five slots at offset + k*rep*stride for k = 0..4, with T entries k*u*eget.
      /// </summary>
      public override void V(DoubleComplex[] values, int offset, int stride, int eget, int rep)
      {
        var eg = T;
        int n1 = rep;
        // Four fixed values are read from entries eget*rep and 2*eget*rep before rep is scaled by
        // stride, as in GEB.
        var omega54re = eg[eget * rep].Re;
        var omega54im = eg[eget * rep].Im;
        var omega52re = eg[eget * 2 * rep].Re;
        var omega52im = eg[eget * 2 * rep].Im;
        rep *= stride;
        var rm = rep;
        var m = 2 * rep;
        var rs = 3 * rep;
        var m1 = 4 * rep;
        // Unlike the do-while loops above, this for loop does nothing when rep is 0.
        for (var u = 0; u < n1; u++) {
          var q = values[offset].Re;
          var r = values[offset].Im;

          double sIm;
          // The table index is recomputed as a multiple of u*eget on each pass, not accumulated.
          var s = DoubleComplex.O(values[offset + rm], eg[u * eget], out sIm);
          double s1Im;
          var s1 = DoubleComplex.O(values[offset + m], eg[2 * u * eget], out s1Im);
          double s2Im;
          var s2 = DoubleComplex.O(values[offset + rs], eg[3 * u * eget], out s2Im);
          double s3Im;
          var s3 = DoubleComplex.O(values[offset + m1], eg[4 * u * eget], out s3Im);
          // Slots 1 and 4 are paired into sums (t1, u1) and differences (t2, v); slots 2 and 3
          // into (v1, x) and (w, x1).
          var t1 = s + s3;
          var t2 = s - s3;
          var u1 = sIm + s3Im;
          var v = sIm - s3Im;
          var v1 = s1 + s2;
          var w = s1 - s2;
          var x = s1Im + s2Im;
          var x1 = s1Im - s2Im;

          // Slot 0 receives the plain sum of all five slots' values.
          values[offset] = new DoubleComplex(q + t1 + v1, r + u1 + x);
          // Slots rm and m1 share the base tmp0/tmp1 and differ only in the sign of the crossed
          // terms tmp2/tmp3.
          var tmp0 = q + t1 * omega54re + v1 * omega52re;
          var tmp1 = r + u1 * omega54re + x * omega52re;
          var tmp2 = v * omega54im + x1 * omega52im;
          var tmp3 = -t2 * omega54im - w * omega52im;
          values[offset + rm] = new DoubleComplex(tmp0 - tmp2, tmp1 - tmp3);
          values[offset + m1] = new DoubleComplex(tmp0 + tmp2, tmp1 + tmp3);
          // For slots m and rs the two fixed factors swap roles: omega52 now weights the pair sums
          // of slots 1 and 4, and omega54 those of slots 2 and 3.
          var tmp4 = -v * omega52im + x1 * omega54im;
          var tmp5 = t2 * omega52im - w * omega54im;
          var tmp6 = q + t1 * omega52re + v1 * omega54re;
          var tmp7 = r + u1 * omega52re + x * omega54re;
          values[offset + m] = new DoubleComplex(tmp6 + tmp4, tmp7 + tmp5);
          values[offset + rs] = new DoubleComplex(tmp6 - tmp4, tmp7 - tmp5);
          offset += stride;
        }
      }

      public override void Z(DoubleComplex[] values, int offset, int stride, int eget, int rep)
      {
        var eg = T;
        int n1 = rep;
        var omega54re = eg[eget * rep].Re;
        // The imaginary parts are negated here, so the loop body, which is the same as V's,
        // produces the cross terms with opposite signs.
        var omega54im = -eg[eget * rep].Im;
        var omega52re = eg[eget * 2 * rep].Re;
        var omega52im = -eg[eget * 2 * rep].Im;
        rep *= stride;
        var rm = rep;
        var m = 2 * rep;
        var rs = 3 * rep;
        var m1 = 4 * rep;
        for (var u = 0; u < n1; u++) {
          var q = values[offset].Re;
          var r = values[offset].Im;
          double sIm;
          var s = DoubleComplex.V(eg[u * eget], values[offset + rm], out sIm);
          double s1Im;
          var s1 = DoubleComplex.V(eg[2 * u * eget], values[offset + m], out s1Im);
          double s2Im;
          var s2 = DoubleComplex.V(eg[3 * u * eget], values[offset + rs], out s2Im);
          double s3Im;
          var s3 = DoubleComplex.V(eg[4 * u * eget], values[offset + m1], out s3Im);
          var t1 = s + s3;
          var t2 = s - s3;
          var u1 = sIm + s3Im;
          var v = sIm - s3Im;
          var v1 = s1 + s2;
          var w = s1 - s2;
          var x = s1Im + s2Im;
          var x1 = s1Im - s2Im;

          values[offset] = new DoubleComplex(q + t1 + v1, r + u1 + x);
          var tmp0 = q + t1 * omega54re + v1 * omega52re;
          var tmp1 = r + u1 * omega54re + x * omega52re;
          var tmp2 = v * omega54im + x1 * omega52im;
          var tmp3 = -t2 * omega54im - w * omega52im;
          values[offset + rm] = new DoubleComplex(tmp0 - tmp2, tmp1 - tmp3);
          values[offset + m1] = new DoubleComplex(tmp0 + tmp2, tmp1 + tmp3);
          var tmp4 = -v * omega52im + x1 * omega54im;
          var tmp5 = t2 * omega52im - w * omega54im;
          var tmp6 = q + t1 * omega52re + v1 * omega54re;
          var tmp7 = r + u1 * omega52re + x * omega54re;
          values[offset + m] = new DoubleComplex(tmp6 + tmp4, tmp7 + tmp5);
          values[offset + rs] = new DoubleComplex(tmp6 - tmp4, tmp7 - tmp5);
          offset += stride;
        }
      }
    }

    /// <summary>
    /// Implements an FFT algorithm for evenly spaced abscissas.
    /// </summary>
    sealed class IEB : DEB
    {
      public IEB(int c, DoubleComplex[] et) : base(c, et)
      {
      }

      /// <summary>
      /// Gets the base of the algorithm.
      /// </summary>
      public override int O {
        get { return 7; }
      }

      /// <summary>
      /// Combines seven slots at offset + k*rep*stride for k = 0..6, with T entries eget*u*k.
      /// </summary>
      public override void V(DoubleComplex[] values, int offset, int stride, int eget, int rep)
      {
        var eg = T;
        int n1 = rep;
        // Three fixed values are read from entries eget*rep, 2*eget*rep and 3*eget*rep, before rep
        // is scaled by stride.
        var omega76re = eg[eget * rep].Re;
        var omega76im = eg[eget * rep].Im;
        var omega75re = eg[eget * rep * 2].Re;
        var omega75im = eg[eget * rep * 2].Im;
        var omega74re = eg[eget * rep * 3].Re;
        var omega74im = eg[eget * rep * 3].Im;
        rep *= stride;
        for (var u = 0; u < n1; u++) {
          var offsetValue = values[offset];
          var t1im = offsetValue.Im;
          var t1re = offsetValue.Re;
          double t2im;
          var t2re = DoubleComplex.O(values[offset + rep], eg[eget * u], out t2im);
          double t3im;
          var t3re = DoubleComplex.O(values[offset + 2 * rep], eg[eget * u * 2], out t3im);
          double t4im;
          var t4re = DoubleComplex.O(values[offset + 3 * rep], eg[eget * u * 3], out t4im);
          double t5im;
          var t5re = DoubleComplex.O(values[offset + 4 * rep], eg[eget * u * 4], out t5im);
          double t6im;
          var t6re = DoubleComplex.O(values[offset + 5 * rep], eg[eget * u * 5], out t6im);
          double t7im;
          var t7re = DoubleComplex.O(values[offset + 6 * rep], eg[eget * u * 6], out t7im);

          // Slots 1 and 6, 2 and 5, and 3 and 4 are paired into sums and differences, split into
          // real and imaginary parts.
          var t1mt7p = t2re + t7re;
          var t1pt7p = t2im + t7im;
          var t1mt7m = t2re - t7re;
          var t1pt7m = t2im - t7im;
          var t2mt6p = t3re + t6re;
          var t2pt6p = t3im + t6im;
          var t2mt6m = t3re - t6re;
          var t2pt6m = t3im - t6im;
          var t3mt5p = t4re + t5re;
          var t3pt5p = t4im + t5im;
          var t3mt5m = t4re - t5re;
          var t3pt5m = t4im - t5im;

          // Each output pair rotates the fixed factors over the three pair sums: (76,75,74) for
          // slots 1/6, (75,74,76) for 2/5 and (74,76,75) for 3/4, with the signs of the imaginary
          // weights varying by pair.
          var tmp0 = t1re + t1mt7p * omega76re + t2mt6p * omega75re + t3mt5p * omega74re;
          var tmp1 = t1im + t1pt7p * omega76re + t2pt6p * omega75re + t3pt5p * omega74re;
          var tmp2 = t1mt7m * omega76im + t2mt6m * omega75im + t3mt5m * omega74im;
          var tmp3 = -(t1pt7m * omega76im + t2pt6m * omega75im + t3pt5m * omega74im);
          var tmp4 = t1re + t1mt7p * omega75re + t2mt6p * omega74re + t3mt5p * omega76re;
          var tmp5 = t1im + t1pt7p * omega75re + t2pt6p * omega74re + t3pt5p * omega76re;
          var tmp6 = t1mt7m * omega75im - t2mt6m * omega74im - t3mt5m * omega76im;
          var tmp7 = -(t1pt7m * omega75im - t2pt6m * omega74im - t3pt5m * omega76im);
          var tmp8 = t1re + t1mt7p * omega74re + t2mt6p * omega76re + t3mt5p * omega75re;
          var tmp9 = t1im + t1pt7p * omega74re + t2pt6p * omega76re + t3pt5p * omega75re;
          var tmp10 = t1mt7m * omega74im - t2mt6m * omega76im + t3mt5m * omega75im;
          var tmp11 = -(t1pt7m * omega74im - t2pt6m * omega76im + t3pt5m * omega75im);

          values[offset] = new DoubleComplex(t1re + t1mt7p + t2mt6p + t3mt5p,
                                             t1im + t1pt7p + t2pt6p + t3pt5p);
          // The real output takes the term built from imaginary differences and the imaginary
          // output the term built from real differences; the mirrored slot takes the opposite
          // signs.
          values[offset + rep] = new DoubleComplex(tmp0 + tmp3, tmp1 + tmp2);
          values[offset + 6 * rep] = new DoubleComplex(tmp0 - tmp3, tmp1 - tmp2);
          values[offset + 2 * rep] = new DoubleComplex(tmp4 + tmp7, tmp5 + tmp6);
          values[offset + 5 * rep] = new DoubleComplex(tmp4 - tmp7, tmp5 - tmp6);
          values[offset + 3 * rep] = new DoubleComplex(tmp8 + tmp11, tmp9 + tmp10);
          values[offset + 4 * rep] = new DoubleComplex(tmp8 - tmp11, tmp9 - tmp10);

          offset += stride;
        }
      }

      public override void Z(DoubleComplex[] values, int offset, int stride, int eget, int rep)
      {
        var eg = T;
        int n1 = rep;
        var omega76re = eg[eget * rep].Re;
        // Negating the three imaginary parts is the only change from V besides the DoubleComplex.V
        // argument order; it reverses the cross-term signs in each mirrored pair.
        var omega76im = -eg[eget * rep].Im;
        var omega75re = eg[eget * rep * 2].Re;
        var omega75im = -eg[eget * rep * 2].Im;
        var omega74re = eg[eget * rep * 3].Re;
        var omega74im = -eg[eget * rep * 3].Im;
        rep *= stride;
        for (var u = 0; u < n1; u++) {
          var offsetValue = values[offset];
          var t1im = offsetValue.Im;
          var t1re = offsetValue.Re;
          double t2im;
          var t2re = DoubleComplex.V(eg[eget * u], values[offset + rep], out t2im);
          double t3im;
          var t3re = DoubleComplex.V(eg[eget * u * 2], values[offset + 2 * rep], out t3im);
          double t4im;
          var t4re = DoubleComplex.V(eg[eget * u * 3], values[offset + 3 * rep], out t4im);
          double t5im;
          var t5re = DoubleComplex.V(eg[eget * u * 4], values[offset + 4 * rep], out t5im);
          double t6im;
          var t6re = DoubleComplex.V(eg[eget * u * 5], values[offset + 5 * rep], out t6im);
          double t7im;
          var t7re = DoubleComplex.V(eg[eget * u * 6], values[offset + 6 * rep], out t7im);

          var t1mt7p = t2re + t7re;
          var t1pt7p = t2im + t7im;
          var t1mt7m = t2re - t7re;
          var t1pt7m = t2im - t7im;
          var t2mt6p = t3re + t6re;
          var t2pt6p = t3im + t6im;
          var t2mt6m = t3re - t6re;
          var t2pt6m = t3im - t6im;
          var t3mt5p = t4re + t5re;
          var t3pt5p = t4im + t5im;
          var t3mt5m = t4re - t5re;
          var t3pt5m = t4im - t5im;

          var tmp0 = t1re + t1mt7p * omega76re + t2mt6p * omega75re + t3mt5p * omega74re;
          var tmp1 = t1im + t1pt7p * omega76re + t2pt6p * omega75re + t3pt5p * omega74re;
          var tmp2 = t1mt7m * omega76im + t2mt6m * omega75im + t3mt5m * omega74im;
          var tmp3 = -(t1pt7m * omega76im + t2pt6m * omega75im + t3pt5m * omega74im);
          var tmp4 = t1re + t1mt7p * omega75re + t2mt6p * omega74re + t3mt5p * omega76re;
          var tmp5 = t1im + t1pt7p * omega75re + t2pt6p * omega74re + t3pt5p * omega76re;
          var tmp6 = t1mt7m * omega75im - t2mt6m * omega74im - t3mt5m * omega76im;
          var tmp7 = -(t1pt7m * omega75im - t2pt6m * omega74im - t3pt5m * omega76im);
          var tmp8 = t1re + t1mt7p * omega74re + t2mt6p * omega76re + t3mt5p * omega75re;
          var tmp9 = t1im + t1pt7p * omega74re + t2pt6p * omega76re + t3pt5p * omega75re;
          var tmp10 = t1mt7m * omega74im - t2mt6m * omega76im + t3mt5m * omega75im;
          var tmp11 = -(t1pt7m * omega74im - t2pt6m * omega76im + t3pt5m * omega75im);

          values[offset] = new DoubleComplex(t1re + t1mt7p + t2mt6p + t3mt5p,
                                             t1im + t1pt7p + t2pt6p + t3pt5p);
          values[offset + rep] = new DoubleComplex(tmp0 + tmp3, tmp1 + tmp2);
          values[offset + 6 * rep] = new DoubleComplex(tmp0 - tmp3, tmp1 - tmp2);
          values[offset + 2 * rep] = new DoubleComplex(tmp4 + tmp7, tmp5 + tmp6);
          values[offset + 5 * rep] = new DoubleComplex(tmp4 - tmp7, tmp5 - tmp6);
          values[offset + 3 * rep] = new DoubleComplex(tmp8 + tmp11, tmp9 + tmp10);
          values[offset + 4 * rep] = new DoubleComplex(tmp8 - tmp11, tmp9 - tmp10);

          offset += stride;
        }
      }
    }

    #endregion
  }
}
