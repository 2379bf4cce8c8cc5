/*
 * Radix-2, 4, 3, 5 and 7 butterfly kernels for an in-place mixed-radix FFT over arrays of
 * Complex<double>. Each nested class derives from NDB, reports its radix through O, and passes its
 * size and factor table to the base constructor. Z and AB each run numBlocks butterflies.
 * Butterfly k reads radix elements spaced numBlocks*stepBlock apart, starting at indexStart +
 * k*stepBlock. It combines every element but the first with a factor entry whose index grows by
 * stepF per butterfly, then writes the results back over the same slots. AB follows Z's layout but
 * passes the factor first to the helper products and negates the imaginary parts of any fixed
 * constants.
 */
namespace Extreme.Mathematics.SignalProcessing
{
  public sealed partial class ManagedFft : Fft<double>
  {
    /// <summary>
    /// Radix-2 kernel: each butterfly forms one product of the second element with a factor, then
    /// writes the first element plus and minus that product.
    /// </summary>
    private sealed class ODB : NDB
    {
      public ODB(int n, Complex<double>[] factors)
        : base(n, factors)
      {
      }

      /// <summary>
      /// Gets the dimension of the DFT matrix.
      /// </summary>
      public override int O
      {
        get
        {
          // Two points per butterfly, matching the pair of slots that Z and AB read and write.
          return 2;
        }
      }

      public override void Z(Complex<double>[] data, int indexStart, int stepBlock, int stepF, int numBlocks)
      {
        Complex<double>[] factors = O;

        // Distance from the first to the second element of each pair. Example: numBlocks 4,
        // stepBlock 1 and indexStart 0 pair slots (0,4), (1,5), (2,6) and (3,7), using factor
        // indices 0, stepF, 2*stepF and 3*stepF.
        int indexBlock = numBlocks * stepBlock;
        int indexF = 0;

        // A do-while loop, so the body runs once even when numBlocks is zero; callers need
        // numBlocks of at least 1 for the count to be right.
        do
        {
          Complex<double> temp = Complex<double>.Multiply(data[indexBlock + indexStart], factors[indexF]);
          double tempRe = temp.Re;
          double tempIm = temp.Im;
          // The factor index rises by stepF per butterfly, so butterfly k uses factors[k*stepF],
          // and the first butterfly always uses factors[0].
          indexF += stepF;

          // Both outputs are built from this saved copy and the product's parts, so the order of
          // the two in-place writes below does not matter.
          Complex<double> data0 = data[indexStart];
          data[indexBlock + indexStart] = new Complex<double>(data0.Re - tempRe, data0.Im - tempIm);
          data[indexStart] = new Complex<double>(data0.Re + tempRe, data0.Im + tempIm);
          indexStart += stepBlock;
        } while (--numBlocks > 0);
      }

      /// <summary>
      /// Same pairing and index walk as Z; only the product differs, with the factor passed first
      /// to ConjugateMultiply.
      /// </summary>
      public override void AB(Complex<double>[] data, int indexStart, int stepBlock, int stepF, int numBlocks)
      {
        Complex<double>[] factors = O;
        int indexBlock = numBlocks * stepBlock;
        int indexF = 0;

        do
        {
          Complex<double> temp = Complex<double>.ConjugateMultiply(factors[indexF], data[indexBlock + indexStart]);
          indexF += stepF;

          Complex<double> data0 = data[indexStart];

          // Complex operators replace Z's split into parts: the difference goes to the upper slot
          // and the sum to the lower slot.
          data[indexBlock + indexStart] = data0 - temp;
          data[indexStart] = data0 + temp;

          indexStart += stepBlock;
        } while (--numBlocks > 0);
      }
    }

    /// <summary>
    /// Radix-4 kernel: each butterfly combines the first element as it stands with three helper
    /// products that use factor indices k*stepF, 2*k*stepF and 3*k*stepF.
    /// </summary>
    private sealed class PDB : NDB
    {
      public PDB(int n, Complex<double>[] factors)
        : base(n, factors)
      {
      }

      /// <summary>
      /// Gets the dimension of the DFT matrix.
      /// </summary>
      public override int O
      {
        get
        {
          // Four points per butterfly.
          return 4;
        }
      }

      public override void Z(Complex<double>[] data, int indexStart, int stepBlock, int stepF, int numBlocks)
      {
        Complex<double>[] factors = O;
        // count keeps the number of butterflies, because numBlocks is reused below as the spacing
        // between the four elements.
        int count = numBlocks;
        numBlocks = numBlocks * stepBlock;
        // Offsets of the four elements are 0, numBlocks*stepBlock, and twice and three times that.
        // Example: numBlocks 2 and stepBlock 3 give offsets 0, 6, 12 and 18 from indexStart.
        int index2 = 2 * numBlocks;
        int index3 = 3 * numBlocks;
        int indexF = 0;

        do
        {
          double data0Re = data[indexStart].Re;
          double data0Im = data[indexStart].Im;
          double factor1Re;
          // Here the helper's return value is named Im and its out value Re. The sums below pair
          // data0Re with factor2Im and data0Im with factor2Re, and that pairing must be kept when
          // editing.
          double factor1Im = Complex<double>.Z(data[numBlocks + indexStart], factors[indexF], out factor1Re);
          double factor2Re;
          double factor2Im = Complex<double>.Z(data[index2 + indexStart], factors[indexF * 2], out factor2Re);
          double factor3Re;
          double factor3Im = Complex<double>.Z(data[index3 + indexStart], factors[indexF * 3], out factor3Re);
          // Outputs 1 and 3 take the first element less product 2, plus or minus the difference of
          // products 1 and 3 with its parts exchanged. Outputs 0 and 2 are built from the matching
          // sums.
          double tempRe = factor1Im - factor3Im;
          double tempIm = factor1Re - factor3Re;
          double data0MinusTempIm = data0Re - factor2Im;
          double data0MinusTempRe = data0Im - factor2Re;

          // Every input was read into locals above, so these in-place writes can go in any order.
          data[numBlocks + indexStart] = new Complex<double>(data0MinusTempIm + tempIm, data0MinusTempRe - tempRe);
          data[index3 + indexStart] = new Complex<double>(data0MinusTempIm - tempIm, data0MinusTempRe + tempRe);

          // The first element's locals are reused to hold its sum with product 2, which feeds
          // outputs 0 and 2.
          data0Re += factor2Im;
          data0Im += factor2Re;
          double factor1PlusFactor3Im = factor1Im + factor3Im;
          double factor1PlusFactor3Re = factor1Re + factor3Re;

          data[indexStart] = new Complex<double>(data0Re + factor1PlusFactor3Im, data0Im + factor1PlusFactor3Re);
          data[index2 + indexStart] = new Complex<double>(data0Re - factor1PlusFactor3Im, data0Im - factor1PlusFactor3Re);

          indexF += stepF;
          indexStart += stepBlock;
        } while (--count > 0);
      }

      /// <summary>
      /// Same layout and factor indices as Z, with the factor passed first to the helper.
      /// </summary>
      public override void AB(Complex<double>[] data, int indexStart, int stepBlock, int stepF, int numBlocks)
      {
        Complex<double>[] factors = O;

        int count = numBlocks;
        numBlocks = numBlocks * stepBlock;
        int index2 = 2 * numBlocks;
        int index3 = 3 * numBlocks;
        int indexF = 0;

        do
        {
          double data0Re = data[indexStart].Re;
          double data0Im = data[indexStart].Im;
          double factor1Re;
          double factor1Im = Complex<double>.AB(factors[indexF], data[numBlocks + indexStart], out factor1Re);
          double factor2Re;
          double factor2Im = Complex<double>.AB(factors[indexF * 2], data[index2 + indexStart], out factor2Re);
          double factor3Re;
          double factor3Im = Complex<double>.AB(factors[indexF * 3], data[index3 + indexStart], out factor3Re);
          // Product 3 minus product 1, the reverse of Z's order, flips the sign of the cross term
          // and so swaps the two formulas that reach outputs 1 and 3.
          double tempRe = factor3Im - factor1Im;
          double tempIm = factor3Re - factor1Re;
          double data0MinusTempIm = data0Re - factor2Im;
          double data0MinusTempRe = data0Im - factor2Re;

          data[numBlocks + indexStart] = new Complex<double>(data0MinusTempIm + tempIm, data0MinusTempRe - tempRe);
          data[index3 + indexStart] = new Complex<double>(data0MinusTempIm - tempIm, data0MinusTempRe + tempRe);

          data0Re += factor2Im;
          data0Im += factor2Re;

          double factor1PlusFactor3Im = factor1Im + factor3Im;
          double factor1PlusFactor3Re = factor1Re + factor3Re;

          data[indexStart] = new Complex<double>(data0Re + factor1PlusFactor3Im, data0Im + factor1PlusFactor3Re);
          data[index2 + indexStart] = new Complex<double>(data0Re - factor1PlusFactor3Im, data0Im - factor1PlusFactor3Re);

          indexF += stepF;
          indexStart += stepBlock;
        } while (--count > 0);
      }
    }


    /// <summary>
    /// Radix-3 kernel: each butterfly combines the first element with two helper products that use
    /// factor indices k*stepF and 2*k*stepF.
    /// </summary>
    private sealed class QDB : NDB
    {
      public QDB(int n, Complex<double>[] factors)
        : base(n, factors)
      {
      }

      public override int O
      {
        get
        {
          // Three points per butterfly.
          return 3;
        }
      }

      public override void Z(Complex<double>[] data, int indexStart, int stepBlock, int stepF, int numBlocks)
      {
        Complex<double>[] factors = O;

        int count = numBlocks;
        // A single constant is read before numBlocks is rescaled: the imaginary part of the factor
        // at index stepF*numBlocks. It later scales the difference of the two products.
        double factorIm = factors[stepF * numBlocks].Im;
        // The three element offsets are 0, numBlocks*stepBlock and twice that. Example: numBlocks
        // 4 and stepBlock 1 give 0, 4 and 8.
        numBlocks = numBlocks * stepBlock;
        int index2 = 2 * numBlocks;

        int indexF = 0;
        do
        {
          double factor1Im;
          // Here the return value is named Re and the out value Im, the reverse of the radix-4
          // kernel; the formulas below follow these names.
          double factor1Re = Complex<double>.Z(data[numBlocks + indexStart], factors[indexF], out factor1Im);
          double factor2Im;
          double factor2Re = Complex<double>.Z(data[index2 + indexStart], factors[2 * indexF], out factor2Im);
          indexF += stepF;

          // The product sum goes straight into output 0, and the product difference is scaled by
          // factorIm.
          double tempRe = factor1Re + factor2Re;
          double tempIm = factor1Im + factor2Im;
          double tempRePrime = factor1Re - factor2Re;
          double tempImPrime = factor1Im - factor2Im;

          double data0Re = data[indexStart].Re;
          double data0Im = data[indexStart].Im;
          // Midpoint shared by outputs 1 and 2: the first element minus half the product sum.
          // Example: a real part of 3 and a product sum of 2 give 2 here, while output 0 gets 5.
          double tempRePrime1 = data0Re - 0.5 * tempRe;
          double tempImPrime1 = data0Im - 0.5 * tempIm;

          // After scaling, outputs 2 and 1 take the midpoint plus or minus the scaled difference
          // with its parts exchanged.
          tempRePrime *= factorIm;
          tempImPrime *= factorIm;

          // Every input is already held in locals, so the three writes can safely overwrite their
          // slots in place.
          data[indexStart] = new Complex<double>(data0Re + tempRe, data0Im + tempIm);
          data[index2 + indexStart] = new Complex<double>(tempRePrime1 + tempImPrime, tempImPrime1 - tempRePrime);
          data[numBlocks + indexStart] = new Complex<double>(tempRePrime1 - tempImPrime, tempImPrime1 + tempRePrime);
          indexStart += stepBlock;
        } while (--count > 0);
      }

      public override void AB(Complex<double>[] data, int indexStart, int stepBlock, int stepF, int numBlocks)
      {
        Complex<double>[] factors = O;

        int count = numBlocks;
        // Apart from the helper order, the only change from Z is the negated constant. It flips
        // the scaled difference and so exchanges the formulas for outputs 1 and 2.
        double factorIm = -factors[stepF * numBlocks].Im;
        numBlocks = numBlocks * stepBlock;
        int index2 = 2 * numBlocks;

        int indexF = 0;
        do
        {
          double factor1Im;
          double factor1Re = Complex<double>.AB(factors[indexF], data[numBlocks + indexStart], out factor1Im);
          double factor2Im;
          double factor2Re = Complex<double>.AB(factors[2 * indexF], data[index2 + indexStart], out factor2Im);
          indexF += stepF;

          double tempRe = factor1Re + factor2Re;
          double tempIm = factor1Im + factor2Im;
          double tempRePrime = factor1Re - factor2Re;
          double tempImPrime = factor1Im - factor2Im;

          double data0Re = data[indexStart].Re;
          double data0Im = data[indexStart].Im;
          double tempRePrime1 = data0Re - 0.5 * tempRe;
          double tempImPrime1 = data0Im - 0.5 * tempIm;

          tempRePrime *= factorIm;
          tempImPrime *= factorIm;

          data[indexStart] = new Complex<double>(data0Re + tempRe, data0Im + tempIm);
          data[index2 + indexStart] = new Complex<double>(tempRePrime1 + tempImPrime, tempImPrime1 - tempRePrime);
          data[numBlocks + indexStart] = new Complex<double>(tempRePrime1 - tempImPrime, tempImPrime1 + tempRePrime);
          indexStart += stepBlock;
        } while (--count > 0);
      }
    }


    /// <summary>
    /// Radix-5 kernel: the first element plus four helper products, folded into symmetric pairs so
    /// that two fixed constants serve all four non-zero outputs.
    /// </summary>
    private sealed class RDB : NDB
    {
      public RDB(int n, Complex<double>[] factors)
        : base(n, factors)
      {
      }

      /// <summary>
      /// Gets the dimension of the DFT matrix.
      /// </summary>
      public override int O
      {
        get
        {
          return 5;
        }
      }

      public override void Z(Complex<double>[] data, int indexStart, int stepBlock, int stepF, int numBlocks)
      {
        Complex<double>[] factors = O;
        int count = numBlocks;

        // Constants come from factor indices stepF*numBlocks and twice that, read before numBlocks
        // is rescaled to an offset.
        Complex<double> factor = factors[stepF * numBlocks];
        double a1Re = factor.Re;
        double a1Im = factor.Im;
        Complex<double> factor2 = factors[stepF * 2 * numBlocks];
        double a2Re = factor2.Re;
        double a2Im = factor2.Im;

        // The five element offsets are multiples of numBlocks*stepBlock. Example: numBlocks 3 and
        // stepBlock 1 give 0, 3, 6, 9 and 12.
        numBlocks = numBlocks * stepBlock;
        int indexBlock2 = numBlocks;
        int indexBlock3 = 2 * numBlocks;
        int indexBlock4 = 3 * numBlocks;
        int indexBlock5 = 4 * numBlocks;

  
        // A for loop, so zero butterflies leave the data untouched, unlike the do-while loops of
        // the radix-2, 3 and 4 kernels.
        for (int indexX = 0; indexX < count; indexX++)
        {
          Complex<double> dataX = data[indexStart];
          double dataXRe = dataX.Re;
          double dataXImpRe = dataX.Im;

          double factorB2X3Im;
          // Butterfly indexX combines elements 1 to 4 with factor indices indexX*stepF times 1 to
          // 4. The table must therefore reach 4*stepF*(numBlocks-1) and 2*stepF*numBlocks.
          double factorB2X3Re = Complex<double>.Z(data[indexStart + indexBlock2], factors[indexX * stepF], out factorB2X3Im);
          double factorB3X2Im;
          double factorB3X2Re = Complex<double>.Z(data[indexStart + indexBlock3], factors[2 * indexX * stepF], out factorB3X2Im);
          double factorB4X4Im;
          double factorB4X4Re = Complex<double>.Z(data[indexStart + indexBlock4], factors[3 * indexX * stepF], out factorB4X4Im);
          double factorB5X1Im;
          double factorB5X1Re = Complex<double>.Z(data[indexStart + indexBlock5], factors[4 * indexX * stepF], out factorB5X1Im);

          // Sums and differences of symmetric pairs: p1 and p2 come from elements 1 and 4, and p3
          // and p4 from elements 2 and 3.
          double p1Re = factorB2X3Re + factorB5X1Re;
          double p2Re = factorB2X3Re - factorB5X1Re;
          double p1Im = factorB2X3Im + factorB5X1Im;
          double p2Im = factorB2X3Im - factorB5X1Im;

          double p3Re = factorB3X2Re + factorB4X4Re;
          double p3Im = factorB3X2Im + factorB4X4Im;
          double p4Re = factorB3X2Re - factorB4X4Re;
          double p4Im = factorB3X2Im - factorB4X4Im;

          // Output 0 is the plain sum of all five inputs; its slot is written only after every
          // input has been read.
          data[indexStart] = new Complex<double>(dataXRe + p1Re + p3Re, dataXImpRe + p1Im + p3Im);

          // Outputs 1 and 4 share tmpa, the pair sums weighted by a1Re and a2Re. They differ by
          // the sign of tmpb, the pair differences weighted by a1Im and a2Im with their parts
          // exchanged.
          double tmpa_re = dataXRe + (p1Re * a1Re) + (p3Re * a2Re);
          double tmpa_im = dataXImpRe + (p1Im * a1Re) + (p3Im * a2Re);
          double tmpb_re = (p2Im * a1Im) + (p4Im * a2Im);
          double tmpb_im = -((p2Re * a1Im) + (p4Re * a2Im));

          data[indexStart + indexBlock2] = new Complex<double>(tmpa_re - tmpb_re, tmpa_im - tmpb_im);
          data[indexStart + indexBlock5] = new Complex<double>(tmpa_re + tmpb_re, tmpa_im + tmpb_im);

          // Outputs 2 and 3 reuse the same pieces with the constants swapped on the sums and the
          // p2 term negated on the differences. Output 2 then adds the cross term where output 1
          // subtracted it.
          double tmpc_re = dataXRe + (p1Re * a2Re) + (p3Re * a1Re);
          double tmpc_im = dataXImpRe + (p1Im * a2Re) + (p3Im * a1Re);
          double tmpd_re = (-p2Im * a2Im) + (p4Im * a1Im);
          double tmpd_im = (p2Re * a2Im) - (p4Re * a1Im);

          data[indexStart + indexBlock3] = new Complex<double>(tmpc_re + tmpd_re, tmpc_im + tmpd_im);
          data[indexStart + indexBlock4] = new Complex<double>(tmpc_re - tmpd_re, tmpc_im - tmpd_im);
          // Advance to the next butterfly; the element offsets stay fixed relative to indexStart.
          indexStart += stepBlock;
        }
      }

      public override void AB(Complex<double>[] data, int indexStart, int stepBlock, int stepF, int numBlocks)
      {
        Complex<double>[] factors = O;
        int count = numBlocks;

        Complex<double> factor = factors[stepF * numBlocks];
        double a1Re = factor.Re;
        // Negated imaginary parts flip the sign of every difference term. That sign change and the
        // helper order are the only differences from Z.
        double a1Im = -factor.Im;
        Complex<double> factor2 = factors[stepF * 2 * numBlocks];
        double a2Re = factor2.Re;
        double a2Im = -factor2.Im;

        numBlocks = numBlocks * stepBlock;
        int indexBlockJ1 = 1 * numBlocks;
        int indexBlockJ2 = 2 * numBlocks;
        int indexBlockJ3 = 3 * numBlocks;
        int indexBlockJ4 = 4 * numBlocks;

        for (int indexX = 0; indexX < count; indexX++)
        {
          Complex<double> dataX = data[indexStart];
          double dataXRe = dataX.Re;
          double dataXIm = dataX.Im;

          double fX_WIm;
          double fX_WRe = Complex<double>.AB(factors[indexX * stepF], data[indexStart + indexBlockJ1], out fX_WIm);
          double f2X_W2Im;
          double f2X_W2Re = Complex<double>.AB((factors[indexX * 2 * stepF]), data[indexStart + indexBlockJ2], out f2X_W2Im);
          double f3X_W3Im;
          double f3X_W3Re = Complex<double>.AB((factors[indexX * 3 * stepF]), data[indexStart + indexBlockJ3], out f3X_W3Im);
          double f4X_W4Im;
          double f4X_W4Re = Complex<double>.AB((factors[indexX * 4 * stepF]), data[indexStart + indexBlockJ4], out f4X_W4Im);

          double p1_Re = fX_WRe + f4X_W4Re;
          double p2_Re = fX_WRe - f4X_W4Re;
          double p1_Im = fX_WIm + f4X_W4Im;
          double p2_Im = fX_WIm - f4X_W4Im;

          double p3_Re = f2X_W2Re + f3X_W3Re;
          double p3_Im = f2X_W2Im + f3X_W3Im;
          double p4_Re = f2X_W2Re - f3X_W3Re;
          double p4_Im = f2X_W2Im - f3X_W3Im;

          double tmp_a_re = p1_Re + p3_Re;
          double tmp_a_im = p1_Im + p3_Im;

          data[indexStart] = new Complex<double>(dataXRe + tmp_a_re, dataXIm + tmp_a_im);

          tmp_a_re = dataXRe + p1_Re * a1Re + p3_Re * a2Re;
          tmp_a_im = dataXIm + p1_Im * a1Re + p3_Im * a2Re;

          double tmp_b_re = p2_Im * a1Im + p4_Im * a2Im;
          double tmp_b_im = -(p2_Re * a1Im + p4_Re * a2Im);

          data[indexStart + indexBlockJ1] = new Complex<double>(tmp_a_re - tmp_b_re, tmp_a_im - tmp_b_im);
          data[indexStart + indexBlockJ4] = new Complex<double>(tmp_a_re + tmp_b_re, tmp_a_im + tmp_b_im);

          tmp_a_re = dataXRe + (p1_Re * a2Re) + (p3_Re * a1Re);
          tmp_a_im = dataXIm + (p1_Im * a2Re) + (p3_Im * a1Re);

          tmp_b_re = (-p2_Im * a2Im) + (p4_Im * a1Im);
          tmp_b_im = (p2_Re * a2Im) - (p4_Re * a1Im);

          data[indexStart + indexBlockJ2] = new Complex<double>(tmp_a_re + tmp_b_re, tmp_a_im + tmp_b_im);
          data[indexStart + indexBlockJ3] = new Complex<double>(tmp_a_re - tmp_b_re, tmp_a_im - tmp_b_im);
          indexStart += stepBlock;
        }
      }
    }


    /// <summary>
    /// Radix-7 kernel: the first element plus six helper products, folded into three symmetric
    /// pairs weighted by three fixed constants.
    /// </summary>
    private sealed class SDB : NDB
    {
      public SDB(int n, Complex<double>[] factors)
        : base(n, factors)
      {
      }

      public override int O
      {
        get
        {
          return 7;
        }
      }

      public override void Z(Complex<double>[] data, int indexStart, int stepBlock, int stepF, int numBlocks)
      {
        Complex<double>[] factors = O;
        int numBlocksCopy = numBlocks;
        // The three constants come from factor indices stepF*numBlocks times 1, 2 and 3, read
        // before numBlocks is rescaled to an offset.
        Complex<double> factor1 = factors[stepF * numBlocks];
        double a1Re = factor1.Re;
        double a1Im = factor1.Im;
        Complex<double> factor2 = factors[stepF * numBlocks * 2];
        double a2Re = factor2.Re;
        double a2Im = factor2.Im;
        Complex<double> factor3 = factors[stepF * numBlocks * 3];
        double a3Re = factor3.Re;
        double a3Im = factor3.Im;

        // The seven element offsets are multiples of numBlocks*stepBlock. Example: numBlocks 2 and
        // stepBlock 1 give 0, 2, 4, 6, 8, 10 and 12.
        numBlocks = numBlocks * stepBlock;
        int stepBlock2 = 2 * numBlocks;
        int stepBlock3 = 3 * numBlocks;
        int stepBlock4 = 4 * numBlocks;
        int stepBlock5 = 5 * numBlocks;
        int stepBlock6 = 6 * numBlocks;

        for (int i = 0; i < numBlocksCopy; i++)
        {
          Complex<double> dataValue = data[indexStart];
          double dataValueImECopy = dataValue.Im;
          double dataValueReECopy = dataValue.Re;
          double factorB2Im;
          // Element j, for j from 1 to 6, is combined with factors[stepF*i*j]. For i 0 every index
          // is 0, and the largest index used is 6*stepF*(numBlocks-1).
          double factorB2Re = Complex<double>.Z(data[indexStart + numBlocks], factors[stepF * i], out factorB2Im);
          double factorB3Im;
          double factorB3Re = Complex<double>.Z(data[indexStart + stepBlock2], factors[stepF * i * 2], out factorB3Im);
          double factorB4Im;
          double factorB4Re = Complex<double>.Z(data[indexStart + stepBlock3], factors[stepF * i * 3], out factorB4Im);
          double factorB5Im;
          double factorB5Re = Complex<double>.Z(data[indexStart + stepBlock4], factors[stepF * i * 4], out factorB5Im);
          double factorB6Im;
          double factorB6Re = Complex<double>.Z(data[indexStart + stepBlock5], factors[stepF * i * 5], out factorB6Im);
          double factorB7Im;
          double factorB7Re = Complex<double>.Z(data[indexStart + stepBlock6], factors[stepF * i * 6], out factorB7Im);
          // Pairs 1/6, 2/5 and 3/4 give the sums p1, p3 and p5 and the differences p2, p4 and p6.
          double p1Re = factorB2Re + factorB7Re;
          double p1Im = factorB2Im + factorB7Im;
          double p2Re = factorB2Re - factorB7Re;
          double p2Im = factorB2Im - factorB7Im;

          double p3Re = factorB3Re + factorB6Re;
          double p3Im = factorB3Im + factorB6Im;
          double p4Re = factorB3Re - factorB6Re;
          double p4Im = factorB3Im - factorB6Im;

          double p5Re = factorB4Re + factorB5Re;
          double p5Im = factorB4Im + factorB5Im;
          double p6Re = factorB4Re - factorB5Re;
          double p6Im = factorB4Im - factorB5Im;        

          // Output 0 is the sum of all seven inputs.
          data[indexStart] = new Complex<double>(dataValueReECopy + p1Re + p3Re + p5Re, dataValueImECopy + p1Im + p3Im + p5Im);

          // Outputs 1 and 6 weight the sums by a1Re, a2Re and a3Re. Outputs 2/5 and 3/4 use the
          // same constants rotated, as a2, a3, a1 and then a3, a1, a2.
          double tmp_m1_re = dataValueReECopy + (p1Re * a1Re) + (p3Re * a2Re) + (p5Re * a3Re);
          double tmp_m1_im = dataValueImECopy + (p1Im * a1Re) + (p3Im * a2Re) + (p5Im * a3Re);

          // The cross term is built from the differences with their parts exchanged. It is
          // subtracted for the lower output of each pair and added for the upper one.
          double tmp_m2_re = (p2Im * a1Im) + (p4Im * a2Im) + (p6Im * a3Im);
          double tmp_m2_im = -((p2Re * a1Im) + (p4Re * a2Im) + (p6Re * a3Im));

          data[indexStart + numBlocks] = new Complex<double>(tmp_m1_re - tmp_m2_re, tmp_m1_im - tmp_m2_im);
          data[indexStart + stepBlock6] = new Complex<double>(tmp_m1_re + tmp_m2_re, tmp_m1_im + tmp_m2_im);

          double tmp_n1_re = dataValueReECopy + (p1Re * a2Re) + (p3Re * a3Re) + (p5Re * a1Re);
          double tmp_n1_im = dataValueImECopy + (p1Im * a2Re) + (p3Im * a3Re) + (p5Im * a1Re);

          // For outputs 2/5 and 3/4, some difference terms carry a minus sign. Those signs must
          // match between each re and im line, and between Z and AB.
          double tmp_n2_re = (p2Im * a2Im) + (-p4Im * a3Im) + (-p6Im * a1Im);
          double tmp_n2_im = -((p2Re * a2Im) + (-p4Re * a3Im) + (-p6Re * a1Im));

          data[indexStart + stepBlock2] = new Complex<double>(tmp_n1_re - tmp_n2_re, tmp_n1_im - tmp_n2_im);
          data[indexStart + stepBlock5] = new Complex<double>(tmp_n1_re + tmp_n2_re, tmp_n1_im + tmp_n2_im);

          double tmp_n3_re = dataValueReECopy + (p1Re * a3Re) + (p3Re * a1Re) + (p5Re * a2Re);
          double tmp_n3_im = dataValueImECopy + (p1Im * a3Re) + (p3Im * a1Re) + (p5Im * a2Re);

          double tmp_n4_re = (p2Im * a3Im) + (-p4Im * a1Im) + (p6Im * a2Im);
          double tmp_n4_im = -((p2Re * a3Im) + (-p4Re * a1Im) + (p6Re * a2Im));

          data[indexStart + stepBlock3] = new Complex<double>(tmp_n3_re - tmp_n4_re, tmp_n3_im - tmp_n4_im);
          data[indexStart + stepBlock4] = new Complex<double>(tmp_n3_re + tmp_n4_re, tmp_n3_im + tmp_n4_im);
          indexStart += stepBlock;
        }
      }

      public override void AB(Complex<double>[] data, int indexStart, int stepBlock, int stepF, int numBlocks)
      {
        Complex<double>[] factors = O;

        int numBlocksCopy = numBlocks;
        Complex<double> factor1 = factors[stepF * numBlocks];
        double a1re = factor1.Re;
        // Negated imaginary parts; the rest of AB repeats Z's pairing, constant rotation and sign
        // pattern, with the helper taking the factor first.
        double a1im = -factor1.Im;
        Complex<double> factor2 = factors[stepF * numBlocks * 2];
        double a2re = factor2.Re;
        double a2im = -factor2.Im;
        Complex<double> factor3 = factors[stepF * numBlocks * 3];
        double a3re = factor3.Re;
        double a3im = -factor3.Im;

        numBlocks = numBlocks * stepBlock;
        int index2 = 2 * numBlocks;
        int index3 = 3 * numBlocks;
        int index4 = 4 * numBlocks;
        int index5 = 5 * numBlocks;
        int index6 = 6 * numBlocks;
      
        for (int i = 0; i < numBlocksCopy; i++)
        {
          Complex<double> dataValue = data[indexStart];
          double data_x_im = dataValue.Im;
          double data_x_re = dataValue.Re;

          double f1_wim;
          double f1_wre = Complex<double>.AB(factors[stepF * i], data[indexStart + numBlocks], out f1_wim);
          double f2_wim;
          double f2_wre = Complex<double>.AB((factors[stepF * i * 2]), data[indexStart + index2], out f2_wim);
          double f3_wim;
          double f3_wre = Complex<double>.AB((factors[stepF * i * 3]), data[indexStart + index3], out f3_wim);
          double f4_wim;
          double f4_wre = Complex<double>.AB((factors[stepF * i * 4]), data[indexStart + index4], out f4_wim);
          double f5_wim;
          double f5_wre = Complex<double>.AB((factors[stepF * i * 5]), data[indexStart + index5], out f5_wim);
          double f6_wim;
          double f6_wre = Complex<double>.AB((factors[stepF * i * 6]), data[indexStart + index6], out f6_wim);

          double p1re = f1_wre + f6_wre;
          double p1im = f1_wim + f6_wim;
          double p2re = f1_wre - f6_wre;
          double p2im = f1_wim - f6_wim;

          double p3re = f2_wre + f5_wre;
          double p3im = f2_wim + f5_wim;
          double p4re = f2_wre - f5_wre;
          double p4im = f2_wim - f5_wim;

          double p5re = f3_wre + f4_wre;
          double p5im = f3_wim + f4_wim;
          double p6re = f3_wre - f4_wre;
          double p6im = f3_wim - f4_wim;

          double tmp_a_re = p1re + p3re + p5re;
          double tmp_a_im = p1im + p3im + p5im;
          data[indexStart] = new Complex<double>(data_x_re + tmp_a_re, data_x_im + tmp_a_im);

          tmp_a_re = data_x_re + (p1re * a1re) + (p3re * a2re) + (p5re * a3re);
          tmp_a_im = data_x_im + (p1im * a1re) + (p3im * a2re) + (p5im * a3re);

          double tmp_b_re = (p2im * a1im) + (p4im * a2im) + (p6im * a3im);
          double tmp_b_im = -((p2re * a1im) + (p4re * a2im) + (p6re * a3im));
          data[indexStart + numBlocks] = new Complex<double>(tmp_a_re - tmp_b_re, tmp_a_im - tmp_b_im);
          data[indexStart + index6] = new Complex<double>(tmp_a_re + tmp_b_re, tmp_a_im + tmp_b_im);

          tmp_a_re = data_x_re + (p1re * a2re) + (p3re * a3re) + (p5re * a1re);
          tmp_a_im = data_x_im + (p1im * a2re) + (p3im * a3re) + (p5im * a1re);

          tmp_b_re = (p2im * a2im) + (-p4im * a3im) + (-p6im * a1im);
          tmp_b_im = -((p2re * a2im) + (-p4re * a3im) + (-p6re * a1im));

          data[indexStart + index2] = new Complex<double>(tmp_a_re - tmp_b_re, tmp_a_im - tmp_b_im);
          data[indexStart + index5] = new Complex<double>(tmp_a_re + tmp_b_re, tmp_a_im + tmp_b_im);

          tmp_a_re = data_x_re + (p1re * a3re) + (p3re * a1re) + (p5re * a2re);
          tmp_a_im = data_x_im + (p1im * a3re) + (p3im * a1re) + (p5im * a2re);

          tmp_b_re = (p2im * a3im) + (-p4im * a1im) + (p6im * a2im);
          tmp_b_im = -((p2re * a3im) + (-p4re * a1im) + (p6re * a2im));
          data[indexStart + index3] = new Complex<double>(tmp_a_re - tmp_b_re, tmp_a_im - tmp_b_im);
          data[indexStart + index4] = new Complex<double>(tmp_a_re + tmp_b_re, tmp_a_im + tmp_b_im);
          indexStart += stepBlock;
        }
      }
    }
  }
}
