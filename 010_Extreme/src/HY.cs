/*
 * Solves a banded triangular system of complex values in place while guarding against overflow,
 * and adds two smaller helpers. One helper walks a pivot list and hands matching row pieces of a
 * complex matrix to JX.AB in blocks of 32 columns; the other conjugates a strided slice in place.
 * The solver checks its arguments, can compute the one-norms of the off-diagonal part of each band
 * column, and estimates a growth bound from those norms and the diagonal. If the bound is
 * comfortable, it calls the library's plain band triangular solve. Otherwise it works column by
 * column, rescaling the whole vector whenever a step could overflow and folding every rescale into
 * the output scale factor.
 */
using System;
using Extreme;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
namespace Extreme {
internal partial class HY {
/// <summary>
/// Overwrites vector with x solving the band system (as is, transposed or conjugate transposed) for
/// a right side of scale times the input. band keeps the diagonal in row bandwidth for upper
/// storage or row 0 for lower storage, with off-diagonals in the adjacent rows. columnNorms holds
/// each column's off-diagonal one-norm, computed here or supplied, and is rescaled back before
/// returning. info is 0 on success or minus the position of the first bad argument.
/// </summary>
public static void O( Extreme.Mathematics.MatrixTriangle triangle, Extreme.Mathematics.TransposeOperation operation, Extreme.Mathematics.MatrixDiagonal diagonal, Extreme.Mathematics.MatrixNorm norm, int size, int bandwidth, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<double>> band, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> vector, out double scale, Extreme.Collections.Array1D<double> columnNorms, out int info) {
// scale starts at 0 and is set to 1 only after the arguments pass and size is positive, so an
// error or size 0 returns with scale 0.
scale =
( 0.000000000000000E+000 )
;
info =  0 ;
Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> ops =  Extreme.Mathematics.CoreImplementations<double> .FullLinearAlgebra;
 bool noTranspose  =  false ;
 bool nonUnit  =  false ;
 bool upper  =  false ;
 int index  =   0 ;
 int maxNormIndex  =   0 ;
 int j  =   0 ;
 int firstColumn  =   0 ;
 int step  =   0 ;
 int lastColumn  =   0 ;
 int length  =   0 ;
 int diagonalRow  =   0 ;
double bigNum  =
( 0.000000000000000E+000 )
;
double growth  =
( 0.000000000000000E+000 )
;
double factor  =
( 0.000000000000000E+000 )
;
double smallNum  =
( 0.000000000000000E+000 )
;
double diagonalMagnitude  =
( 0.000000000000000E+000 )
;
double maxNorm  =
( 0.000000000000000E+000 )
;
double normScale  =
( 0.000000000000000E+000 )
;
double bound  =
( 0.000000000000000E+000 )
;
double entryMagnitude  =
( 0.000000000000000E+000 )
;
double vectorMax  =
( 0.000000000000000E+000 )
;
Extreme.Mathematics.Complex<double> sum  =  Extreme.Mathematics.Complex<double>.Zero;
Extreme.Mathematics.Complex<double> diagonalValue  =  Extreme.Mathematics.Complex<double>.Zero;
Extreme.Mathematics.Complex<double> columnScale  =  Extreme.Mathematics.Complex<double>.Zero;
Extreme.Mathematics.Complex<double> unusedValue  =  Extreme.Mathematics.Complex<double>.Zero;
int leadingDimension  =  band.LeadingDimension;
// The abs1 and abs2 delegates are built on first use and kept in static fields of HY.bw, so later
// calls reuse them instead of allocating. Both lines do the same check-and-store.
System.Func<Extreme.Mathematics.Complex<double>, double> cachedAbs1  =  HY.bw.dkl  ;
  if ( cachedAbs1  ==   null )
{
  cachedAbs1  =  new System.Func<Extreme.Mathematics.Complex<double>, double> (HY.bw.dki .Z );
HY.bw.dkl  =  cachedAbs1 ;
}
System.Func<Extreme.Mathematics.Complex<double>, double> abs1  =  cachedAbs1 ;
System.Func<Extreme.Mathematics.Complex<double>, double> abs2  =  HY.bw.dkm  ??  ( HY.bw.dkm  =  new System.Func<Extreme.Mathematics.Complex<double>, double> (HY.bw.dki .AB ))  ;
 {
    info =   0 ;
    // Validation follows argument order and stops at the first failure; the code is minus that
    // argument's position, e.g. a bad operation gives -2 and a leading dimension below bandwidth+1
    // gives -8.
    upper = (triangle == Extreme.Mathematics.MatrixTriangle.Upper );
    noTranspose = (operation == Extreme.Mathematics.TransposeOperation.None );
    nonUnit = (diagonal == Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal );
  if (!upper && !(triangle == Extreme.Mathematics.MatrixTriangle.Lower ))
  {
    info =   -1 ;
  }
  else
  {
    if (! noTranspose && !(operation == Extreme.Mathematics.TransposeOperation.Transpose ) && !(operation == Extreme.Mathematics.TransposeOperation.ConjugateTranspose ))
{
      info =   -2 ;
    }
    else
{
      if (! nonUnit && !(diagonal == Extreme.Mathematics.MatrixDiagonal.UnitDiagonal ))
{
        info =   -3 ;
      }
      else
{
        // Any defined norm value other than OneNorm means the column norms are supplied; a value
        // outside MatrixNorm is rejected with -4.
        if (! (norm == Extreme.Mathematics.MatrixNorm.OneNorm ) && !System.Enum.IsDefined(typeof(Extreme.Mathematics.MatrixNorm), norm))
{
          info =   -4 ;
        }
        else
{
          if (size <  0 )
{
            info =   -5 ;
          }
          else
{
            if (bandwidth <  0 )
{
              info =   -6 ;
            }
            else
{
              if ( leadingDimension < bandwidth + 1 )
{
                info =   -8 ;
              }
            }
          }
        }
      }
    }
  }
    if (info != 0)
{
  // The positive argument position is reported under the routine name, and the method returns with
  // vector and columnNorms untouched.
  Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZLATBS", -info);
    return ;
}
  if (size == 0)
{
    return ;
}
    // smallNum and bigNum stay reciprocals of each other after each adjustment, and every overflow
    // test below compares against bigNum or its half.
    smallNum = O('S');
    bigNum =  1.000000000000000E+000  / smallNum;
    O( ref smallNum,  ref bigNum);
    smallNum /= O('P');
    bigNum =  1.000000000000000E+000  / smallNum;
    scale =  1.000000000000000E+000 ;
  if (norm == Extreme.Mathematics.MatrixNorm.OneNorm)
{
    // Upper storage: column j has min(bandwidth, j) entries above the diagonal, in band rows
    // bandwidth-length to bandwidth-1. For example, bandwidth 2 and j 1 give one entry, in row 1.
    // The diagonal is left out of the norm.
    if (upper)
{
      j = 0 ;
      while (j < size)
{
        length = System.Math.Min(bandwidth, j);
        columnNorms[j] = ops.RealOneNorm(length, band.ColumnFrom(bandwidth - length, j));
        j++;
      }
    }
    else
{
      // Lower storage keeps the diagonal in row 0 and the entries below it in rows 1 to length;
      // the last column has none and gets norm 0.
      j = 0 ;
      while (j < size)
{
        length = System.Math.Min(bandwidth, size - j - 1);
        if (length > 0)
{
          columnNorms[j] = ops.RealOneNorm(length, band.ColumnFrom(1, j));
        }
        else
{
          columnNorms[j] =  0.000000000000000E+000 ;
        }
        j++;
      }
    }
}
    // If the largest column norm exceeds bigNum/2, all norms are multiplied by normScale =
    // 0.5/(smallNum*maxNorm), which equals 0.5*bigNum/maxNorm and brings the largest to bigNum/2.
    // The solve then treats the matrix as scaled by normScale and undoes this at the end.
    maxNormIndex = Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations.AbsoluteMaxIndex<double>(size, columnNorms.O);
    maxNorm = columnNorms[maxNormIndex];
  if (maxNorm <= bigNum * 0.5 )
{
    normScale =  1.000000000000000E+000 ;
}
  else
{
    normScale =  0.5 / (smallNum * maxNorm);
    Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations.MultiplyInPlace<double>(size, normScale, columnNorms.O);
}
    // bound starts as the largest right-side magnitude as measured by abs2.
    vectorMax =  0.000000000000000E+000 ;
    j = 0 ;
  while (j < size)
{
    vectorMax = System.Math.Max(vectorMax, abs2 (vector[j]));
    j++;
}
    bound = vectorMax;
  // Columns are visited in substitution order. Without transposition, an upper band is solved from
  // the last column back and a lower band from the first; transposed solves reverse this.
  // firstColumn and lastColumn are 1-based, hence every loop starts at j = firstColumn - 1.
  if (noTranspose)
{
  if (upper)
{
    firstColumn = size;
    lastColumn = 1;
    step =  -1 ;
    diagonalRow = bandwidth;
}
  else
{
    firstColumn = 1;
    lastColumn = size;
    step = 1;
    diagonalRow = 0;
}
  // A norm scaling other than 1 forces growth to 0, which always sends the solve down the careful
  // scaled path.
  if (normScale !=  1.000000000000000E+000 )
{
    growth =  0.000000000000000E+000 ;
}
  else
{
  if (nonUnit)
{
      // growth tracks how large the partial solution may safely get after the columns seen so far,
      // starting at 0.5/max(bound,smallNum). Each column multiplies growth by |d|/(|d|+cnorm) and
      // caps bound by min(1,|d|)*growth. Example: bound 1, |d| 1 and cnorm 1 leave bound 0.5 and
      // growth 0.25.
      growth =  0.5 / System.Math.Max(bound, smallNum);
      bound = growth;
      bool exhausted = false;
      j = firstColumn - 1;
    while (step > 0 ? j <= lastColumn - 1 : j >= lastColumn - 1)
{
      // When growth falls to smallNum, the loop stops with exhausted set and the tiny growth is
      // kept, so the careful path is taken. Only a full pass replaces growth with bound.
      if (growth <= smallNum)
{
      exhausted = true;
      break;
    }
      diagonalValue = band[diagonalRow, j];
      diagonalMagnitude = abs1 (diagonalValue);
      if (diagonalMagnitude >= smallNum)
{
        bound = System.Math.Min(bound, System.Math.Min(1.000000000000000E+000, diagonalMagnitude) * growth);
    }
    else
{
        bound =  0.000000000000000E+000 ;
    }
      if (diagonalMagnitude + columnNorms[j] >= smallNum)
{
        growth *= diagonalMagnitude / (diagonalMagnitude + columnNorms[j]);
    }
    else
{
        growth =  0.000000000000000E+000 ;
    }
      j += step;
    }
    if (!exhausted)
{
      growth = bound;
    }
  }
  else
{
      // With a unit diagonal each column can only add its off-diagonal norm, so growth starts at
      // no more than 1 and is divided by 1+cnorm for each column.
      growth = System.Math.Min( 1.000000000000000E+000  ,  0.5 / System.Math.Max(bound, smallNum));
      j = firstColumn - 1;
    while (step > 0 ? j <= lastColumn - 1 : j >= lastColumn - 1)
{
      if (growth <= smallNum)
{
      break;
  }
      growth *=  1.000000000000000E+000  / (  1.000000000000000E+000  + columnNorms[j]);
      j += step;
    }
}
}
}
  else
{
  if (upper)
{
    firstColumn = 1;
    lastColumn = size;
    step = 1;
    diagonalRow = bandwidth;
}
  else
{
    firstColumn = size;
    lastColumn = 1;
    step =  -1 ;
    diagonalRow = 0;
}
  if (normScale !=  1.000000000000000E+000 )
{
    growth =  0.000000000000000E+000 ;
}
  else
{
  if (nonUnit)
{
      growth =  0.5 / System.Math.Max(bound, smallNum);
      bound = growth;
      bool exhausted = false;
      j = firstColumn - 1;
    while (step > 0 ? j <= lastColumn - 1 : j >= lastColumn - 1)
{
      if (growth <= smallNum)
{
      exhausted = true;
      break;
    }
      // In the transposed estimate each step is bounded by 1+cnorm. growth is capped by
      // bound/(1+cnorm), and bound shrinks by |d|/(1+cnorm) only when the diagonal is smaller than
      // that; a diagonal below smallNum sets bound to 0.
      entryMagnitude =  1.000000000000000E+000  + columnNorms[j];
      growth = System.Math.Min(growth, bound / entryMagnitude);
      diagonalValue = band[diagonalRow, j];
      diagonalMagnitude = abs1 (diagonalValue);
      if (diagonalMagnitude >= smallNum)
{
        if (entryMagnitude > diagonalMagnitude)
{
        bound *= diagonalMagnitude / entryMagnitude;
    }
    }
    else
{
        bound =  0.000000000000000E+000 ;
    }
      j += step;
    }
    // As above, an early exit keeps the small growth; otherwise the result is the smaller of
    // growth and bound.
    if (!exhausted)
{
      growth = System.Math.Min(growth, bound);
    }
  }
  else
{
      growth = System.Math.Min( 1.000000000000000E+000  ,  0.5 / System.Math.Max(bound, smallNum));
      j = firstColumn - 1;
    while (step > 0 ? j <= lastColumn - 1 : j >= lastColumn - 1)
{
      if (growth <= smallNum)
{
      break;
  }
      entryMagnitude =  1.000000000000000E+000  + columnNorms[j];
      growth /= entryMagnitude;
      j += step;
    }
}
}
}
  // Fast path: the unscaled band solve runs when the estimate stays above smallNum. growth is 0
  // whenever normScale is not 1, so this path only runs with normScale 1 and leaves scale at 1.
  if (growth * normScale > smallNum)
{
    ops.BandTriangularSolveInPlace(triangle, operation, diagonal, size, bandwidth, band, vector);
}
  else
{
    // In both branches vectorMax ends as twice the largest entry magnitude. Either the vector is
    // first scaled so its largest entry is bigNum/2, or the measured maximum is doubled.
    if (vectorMax > bigNum *  0.5  )
{
    scale = bigNum *  0.5  / vectorMax;
    ops.MultiplyInPlace(size, scale, vector);
    vectorMax = bigNum;
}
  else
{
    vectorMax *=  2.000000000000000E+000 ;
}
  if (noTranspose)
{
    j = firstColumn - 1;
    while (step > 0 ? j <= lastColumn - 1 : j >= lastColumn - 1)
{
      entryMagnitude = abs1 (vector[j]);
      if (nonUnit)
{
        diagonalValue = Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(band[diagonalRow, j], normScale);
    }
    else
{
        diagonalValue =  new Extreme.Mathematics.Complex<double>(normScale) ;
    }
      // A unit diagonal with no norm scaling needs no diagonal step; otherwise the scaled diagonal
      // is combined into x_j through O, after the guards below.
      if (nonUnit || normScale !=  1.000000000000000E+000 )
{
      diagonalMagnitude = abs1 (diagonalValue);
      if (diagonalMagnitude > smallNum)
{
        // A diagonal below 1 paired with an x_j above |d|*bigNum triggers rescaling. The whole
        // vector is multiplied by 1/|x_j|, making |x_j| 1, and that factor is also applied to
        // scale and vectorMax.
        if (diagonalMagnitude < 1d && entryMagnitude > diagonalMagnitude * bigNum)
{
        factor =  1.000000000000000E+000  / entryMagnitude;
        ops.MultiplyInPlace(size, factor, vector);
        scale = scale * factor;
        vectorMax *= factor;
    }
        vector[j] = O(vector[j], diagonalValue);
        entryMagnitude = abs1 (vector[j]);
    }
    else
{
      // For a nonzero diagonal at or below smallNum, the factor |d|*bigNum/|x_j| brings |x_j| down
      // to |d|*bigNum. It is divided further by cnorm when cnorm exceeds 1, leaving room for the
      // column update that follows.
      if (diagonalMagnitude > 0d)
{
        if (entryMagnitude > diagonalMagnitude * bigNum)
{
        factor = diagonalMagnitude * bigNum / entryMagnitude;
        if (columnNorms[j] > 1d)
{
          factor /= columnNorms[j];
        }
        ops.MultiplyInPlace(size, factor, vector);
        scale = scale * factor;
        vectorMax *= factor;
    }
        vector[j] = O(vector[j], diagonalValue);
        entryMagnitude = abs1 (vector[j]);
    }
    else
{
        // For a diagonal that is exactly zero, JX.O is applied to the whole vector with a zero
        // value. Then x_j is set to 1, scale and vectorMax are set to 0, and the loop goes on with
        // the remaining columns.
        JX.O<Extreme.Mathematics.Complex<double>>(size, new Extreme.Mathematics.Complex<double>( 0.000000000000000E+000 ), vector);
        index = size;
        vector[j] = new Extreme.Mathematics.Complex<double>( 1.000000000000000E+000 );
        entryMagnitude =    1.000000000000000E+000  ;
        scale =    0.000000000000000E+000  ;
        vectorMax =    0.000000000000000E+000  ;
    }
    }
      }
  // Before x_j times column j is subtracted from the unsolved entries, x_j*cnorm plus vectorMax
  // must stay below bigNum. When |x_j| > 1 the test divides instead of forming the product, and
  // the vector is scaled by 0.5/|x_j| (|x_j| 4 gives 0.125). vectorMax is not rescaled here
  // because it is recomputed right after the update whenever columns remain.
  if (entryMagnitude > 1d)
{
      factor =  1.000000000000000E+000  / entryMagnitude;
    if (columnNorms[j] > (bigNum - vectorMax) * factor)
{
        factor *= 0.5d;
        ops.MultiplyInPlace(size, factor, vector);
        scale = scale * factor;
    }
    }
    else
{
    if (entryMagnitude * columnNorms[j] > (bigNum - vectorMax))
{
        ops.MultiplyInPlace(size, 0.5d, vector);
        scale = scale * 0.5d;
  }
}
      // Upper storage: column j's above-diagonal entries times x_j*normScale are subtracted from
      // x[j-length..j-1]. vectorMax is then recomputed over x[0..j-1], the unsolved part only;
      // nothing remains when j is 0.
      if (upper)
{
      if (j + 1 > 1)
{
    length = System.Math.Min(bandwidth, j);
    ops.MultiplyAndAddInPlace(length,  -Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(vector[j], normScale), band.ColumnFrom(bandwidth - length, j), vector.From(j - length));
    index = ops.AbsoluteMaxIndex(j, vector);
    vectorMax = abs1 (vector[index]);
      }
      }
      else
{
      // Lower storage: the update goes to x[j+1..j+length], and vectorMax is recomputed over
      // x[j+1..size-1]. AbsoluteMaxIndex returns an offset into that slice, hence the added j+1.
      if (j + 1 < size)
{
    length = System.Math.Min(bandwidth, size - j - 1);
    if (length > 0)
{
    ops.MultiplyAndAddInPlace(length,  -Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(vector[j], normScale), band.ColumnFrom(1, j), vector.From(j + 1));
    }
    index = j + ops.AbsoluteMaxIndex(size - j - 1, vector.From(j + 1)) + 1;
    vectorMax = abs1 (vector[index]);
      }
      }
      j += step;
    }
}
  else
{
  // Transposed solves form x_j from b_j minus the dot product of column j's off-diagonal entries
  // with the already-solved entries, then apply the diagonal. Validation admits only three
  // operations, so the else branch further down is the conjugate transpose.
  if (operation == Extreme.Mathematics.TransposeOperation.Transpose)
{
    j = firstColumn - 1;
    while (step > 0 ? j <= lastColumn - 1 : j >= lastColumn - 1)
{
      Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> columnValues = band.Column(j);
      entryMagnitude = abs1 (vector[j]);
      columnScale =  new Extreme.Mathematics.Complex<double>(normScale) ;
      // factor = 1/max(vectorMax,1) tests whether cnorm times the largest solved entry could push
      // |x_j| past bigNum. If it could, factor is halved. When the scaled diagonal exceeds 1, part
      // of the room is given back (factor*|d|, at most 1) and the diagonal is folded into
      // columnScale through O.
      factor =  1.000000000000000E+000  / System.Math.Max(vectorMax,  1.000000000000000E+000 );
    if (columnNorms[j] > (bigNum - entryMagnitude) * factor)
{
        factor *= 0.5d;
      if (nonUnit)
{
        diagonalValue = Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(band[diagonalRow, j], normScale);
    }
    else
{
        diagonalValue =  new Extreme.Mathematics.Complex<double>(normScale) ;
    }
        diagonalMagnitude = abs1 (diagonalValue);
      if (diagonalMagnitude >  1.000000000000000E+000 )
{
        factor = System.Math.Min( 1.000000000000000E+000  , factor * diagonalMagnitude);
        columnScale = O(columnScale, diagonalValue);
    }
      if (factor <  1.000000000000000E+000 )
{
        ops.MultiplyInPlace(size, factor, vector);
        scale = scale * factor;
        vectorMax *= factor;
    }
  }
      sum =  new Extreme.Mathematics.Complex<double>( 0.000000000000000E+000 ) ;
    // While columnScale is exactly 1 the library dot product is used directly; otherwise each band
    // entry is multiplied by columnScale in an explicit loop over the same index ranges.
    if (columnScale ==  new Extreme.Mathematics.Complex<double>(1d) )
{
      if (upper)
{
        length = System.Math.Min(bandwidth, j);
        sum = ops.DotProduct(length, band.ColumnFrom(bandwidth - length, j), vector.From(j - length));
    }
    else
{
        length = System.Math.Min(bandwidth, size - j - 1);
      if (length > 1)
      {
        sum = ops.DotProduct(length, band.ColumnFrom(1, j), vector.From(j + 1));
      }
    }
  }
  else
  {
      if (upper)
      {
        length = System.Math.Min(bandwidth, j);
        index = 0;
        while (index < length)
        {
        // Upper entries of column j sit in band rows bandwidth-length to bandwidth-1 and pair with
        // x[j-length..j-1]; lower entries in rows 1 to length pair with x[j+1..j+length].
        sum += Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(columnValues[bandwidth + index - length], columnScale), vector[j - length + index]);
        index = index + 1;
        }
    }
  else
  {
        length = System.Math.Min(bandwidth, size - j - 1);
        index = 0;
        while (index < length)
        {
        sum += Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(columnValues[index + 1], columnScale), vector[j + index + 1]);
        index = index + 1;
}
}
}
  // If no diagonal was folded into columnScale, b_j minus sum is formed first and then passes
  // through the same three guarded diagonal cases as the non-transposed loop. Otherwise the
  // diagonal step is applied to x_j and sum is subtracted afterwards.
  if (columnScale ==  new Extreme.Mathematics.Complex<double>( normScale) )
{
      vector[j] = vector[j] - sum;
      entryMagnitude = abs1 (vector[j]);
    if (nonUnit)
{
      diagonalValue = Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(band[diagonalRow, j], normScale);
  }
  else
{
      diagonalValue =  new Extreme.Mathematics.Complex<double>(normScale) ;
}
    if (nonUnit || normScale !=  1.000000000000000E+000 )
{
      diagonalMagnitude = abs1 (diagonalValue);
    if (diagonalMagnitude > smallNum)
{
    if (diagonalMagnitude < 1d && entryMagnitude > diagonalMagnitude * bigNum)
{
      factor =  1.000000000000000E+000  / entryMagnitude;
      ops.MultiplyInPlace(size, factor, vector);
      scale = scale * factor;
      vectorMax *= factor;
  }
      vector[j] = O(vector[j], diagonalValue);
  }
  else
{
    if (diagonalMagnitude > 0d)
{
    if (entryMagnitude > diagonalMagnitude * bigNum)
{
      factor = diagonalMagnitude * bigNum / entryMagnitude;
      ops.MultiplyInPlace(size, factor, vector);
      scale = scale * factor;
      vectorMax *= factor;
  }
      vector[j] = O(vector[j], diagonalValue);
}
else
{
      JX.O<Extreme.Mathematics.Complex<double>>(size, new Extreme.Mathematics.Complex<double>( 0.000000000000000E+000 ), vector);
      index = size;
      vector[j] = new Extreme.Mathematics.Complex<double>( 1.000000000000000E+000 );
      scale =    0.000000000000000E+000  ;
      vectorMax =    0.000000000000000E+000  ;
  }
}
    }
}
    else
{
    vector[j] = Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(O(vector[j], diagonalValue), sum);
}
      // vectorMax grows to cover each newly solved entry, since later dot products read all solved
      // entries.
      vectorMax = System.Math.Max(vectorMax, abs1 (vector[j]));
      j += step;
    }
}
  else
{
    // Same steps as the transposed loop, except that the diagonal is conjugated and
    // ConjugateDotProduct and ConjugateMultiply take the place of the plain products.
    j = firstColumn - 1;
    while (step > 0 ? j <= lastColumn - 1 : j >= lastColumn - 1)
{
      Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> columnValues = band.Column(j);
      entryMagnitude = abs1 (vector[j]);
      columnScale =  new Extreme.Mathematics.Complex<double>(normScale) ;
      factor =  1.000000000000000E+000  / System.Math.Max(vectorMax,  1.000000000000000E+000 );
    if (columnNorms[j] > (bigNum - entryMagnitude) * factor)
{
        factor *= 0.5d;
      if (nonUnit)
{
        diagonalValue = Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(Extreme.Mathematics.Complex<double>.Conjugate(band[diagonalRow, j]), normScale);
    }
    else
{
        diagonalValue =  new Extreme.Mathematics.Complex<double>(normScale) ;
    }
        diagonalMagnitude = abs1 (diagonalValue);
      if (diagonalMagnitude >  1.000000000000000E+000 )
{
        factor = System.Math.Min( 1.000000000000000E+000  , factor * diagonalMagnitude);
        columnScale = O(columnScale, diagonalValue);
    }
      if (factor <  1.000000000000000E+000 )
{
        ops.MultiplyInPlace(size, factor, vector);
        scale = scale * factor;
        vectorMax *= factor;
    }
  }
      sum =  new Extreme.Mathematics.Complex<double>( 0.000000000000000E+000 ) ;
    if (columnScale ==  new Extreme.Mathematics.Complex<double>(1d) )
{
      if (upper)
      {
        length = System.Math.Min(bandwidth, j);
        sum = ops.ConjugateDotProduct(length, band.ColumnFrom(bandwidth - length, j), vector.From(j - length));
    }
    else
{
        length = System.Math.Min(bandwidth, size - j - 1);
      if (length > 1)
      {
        sum = ops.ConjugateDotProduct(length, band.ColumnFrom(1, j), vector.From(j + 1));
      }
    }
}
    else
{
      if (upper)
      {
        length = System.Math.Min(bandwidth, j);
        index = 0;
        while (index < length)
        {
        sum += Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(Extreme.Mathematics.Generic.ComplexDoubleOperations.ConjugateMultiply(columnValues[bandwidth + index - length], columnScale), vector[j - length + index]);
        index = index + 1;
        }
    }
  else
  {
        length = System.Math.Min(bandwidth, size - j - 1);
        index = 0;
        while (index < length)
        {
        sum += Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(Extreme.Mathematics.Generic.ComplexDoubleOperations.ConjugateMultiply(columnValues[index + 1], columnScale), vector[j + index + 1]);
        index = index + 1;
}
}
}
  if (columnScale ==  new Extreme.Mathematics.Complex<double>( normScale) )
{
      vector[j] = vector[j] - sum;
      entryMagnitude = abs1 (vector[j]);
    if (nonUnit)
{
      diagonalValue = Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(Extreme.Mathematics.Complex<double>.Conjugate(band[diagonalRow, j]), normScale);
  }
  else
{
      diagonalValue =  new Extreme.Mathematics.Complex<double>(normScale) ;
}
    if (nonUnit || normScale !=  1.000000000000000E+000 )
{
      diagonalMagnitude = abs1 (diagonalValue);
    if (diagonalMagnitude > smallNum)
{
    if (diagonalMagnitude < 1d && entryMagnitude > diagonalMagnitude * bigNum)
{
      factor =  1.000000000000000E+000  / entryMagnitude;
      ops.MultiplyInPlace(size, factor, vector);
      scale = scale * factor;
      vectorMax *= factor;
  }
      vector[j] = O(vector[j], diagonalValue);
  }
  else
{
    if (diagonalMagnitude > 0d)
{
    if (entryMagnitude > diagonalMagnitude * bigNum)
{
      factor = diagonalMagnitude * bigNum / entryMagnitude;
      ops.MultiplyInPlace(size, factor, vector);
      scale = scale * factor;
      vectorMax *= factor;
  }
      vector[j] = O(vector[j], diagonalValue);
}
else
{
      JX.O<Extreme.Mathematics.Complex<double>>(size, new Extreme.Mathematics.Complex<double>( 0.000000000000000E+000 ), vector);
      index = size;
      vector[j] = new Extreme.Mathematics.Complex<double>( 1.000000000000000E+000 );
      scale =    0.000000000000000E+000  ;
      vectorMax =    0.000000000000000E+000  ;
  }
}
    }
}
    else
{
    vector[j] = Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(O(vector[j], diagonalValue), sum);
}
      vectorMax = System.Math.Max(vectorMax, abs1 (vector[j]));
      j += step;
    }
}
}
  // Dividing by normScale makes scale refer to the unscaled matrix; for example, normScale 0.5
  // turns scale 1 into 2.
  scale = scale / normScale;
}
  // Undoing normScale returns the column norms to their supplied or computed size.
  if (normScale !=  1.000000000000000E+000 )
{
  Extreme.Mathematics.CoreImplementations<System.Double>.LinearAlgebra.MultiplyInPlace(size,  1.000000000000000E+000  / normScale, columnNorms);
}
}
}
/// <summary>
/// Walks rows firstRow..lastRow (1-based, reversed for a negative increment), reading pivots at
/// stride increment. For each row whose 1-based pivot names a different row, it passes matching
/// pieces of both rows to JX.AB. Columns go in 32-wide blocks, then the remainder; increment 0
/// returns at once.
/// </summary>
public static void O( int columnCount, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<double>> matrix, int firstRow, int lastRow, Extreme.Collections.Array1D<int> pivots, int increment) {
  int row =   0 ;
  int startRow =   0 ;
  int endRow =   0 ;
  int rowStep =   0 ;
  int pivotRow =   0 ;
  int pivotPosition =   0 ;
  int startPosition =   0 ;
  int blockStart =   0 ;
  int lastColumn =   0 ;
  int blockedCount =   0 ;
  Extreme.Mathematics.Complex<double> temp = Extreme.Mathematics.Complex<double>.Zero;
  int leadingDimension =  matrix.LeadingDimension;
  if (increment >  0 )
{
    startPosition = firstRow;
    startRow = firstRow;
    endRow = lastRow;
    rowStep =  1 ;
}
  else
{
  if (increment <  0 )
{
    // A negative increment reads the pivot list from its far end. For example, lastRow 3 and
    // increment -1 give startPosition (1-3)*(-1)+1 = 3, which is index 2, paired with row 3.
    startPosition = (1 - lastRow) * increment + 1;
    startRow = lastRow;
    endRow = firstRow;
    rowStep =  -1 ;
}
  else
{
    return ;
}
}
    // blockedCount is columnCount rounded down to a multiple of 32. For example, 70 columns give
    // 64, so two 32-column blocks run first and the last 6 columns are handled below.
    blockedCount = columnCount / 32 * 32;
  if (blockedCount != 0)
{
    blockStart = 0;
    while (blockStart < blockedCount)
{
    pivotPosition = startPosition - 1;
    row = startRow - 1;
    while (rowStep > 0 ? row <= endRow - 1 : row >= endRow - 1)
{
    Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<double>> currentRow = matrix.Row(row);
    pivotRow = pivots[pivotPosition] - 1;
    if (pivotRow != row)
{
    // blockStart - blockStart + 32 is always 32, the block width.
    JX.AB<Extreme.Mathematics.Complex<double>>(blockStart - blockStart + 32, currentRow.From(blockStart), matrix.RowFrom(pivotRow, blockStart));
    lastColumn = blockStart + 32;
  }
    pivotPosition += increment;
    row += rowStep;
  }
    blockStart += 32;
}
}
  if (blockedCount != columnCount)
{
    // blockedCount is raised to the 1-based first leftover column, so columnCount - blockedCount +
    // 1 columns starting at 0-based blockedCount-1 are passed. With 70 columns that is 6 columns
    // from column 64.
    blockedCount++;
    pivotPosition = startPosition - 1;
    row = startRow - 1;
    while (rowStep > 0 ? row <= endRow - 1 : row >= endRow - 1)
{
    Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<double>> currentRow = matrix.Row(row);
    pivotRow = pivots[pivotPosition] - 1;
    if (pivotRow != row)
{
    JX.AB<Extreme.Mathematics.Complex<double>>(columnCount - blockedCount + 1, currentRow.From(blockedCount - 1), matrix.RowFrom(pivotRow, blockedCount - 1));
    lastColumn = columnCount;
  }
    pivotPosition += increment;
    row += rowStep;
}
}
}
/// <summary>
/// Replaces each of count elements of a strided slice with its complex conjugate, in place. Stride
/// 1 walks indexes 0..count-1. Other strides start at 0, or at -(count-1)*stride when negative, and
/// step by the stride; count 3 with stride -2 visits 4, 2, 0. A count of 0 or less changes nothing.
/// </summary>
public static void egy( int count, Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<double>> values) {
  int index =   0 ;
  int position =   0 ;
Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> elements = values.AsArray1D();
  int stride =   values.Stride;
  if (stride ==  1 )
{
    index = 0;
    while (index < count)
{
    elements[index] = Extreme.Mathematics.Complex<double>.Conjugate(elements[index]);
    index++;
}
}
  else
{
    position = 0;
  if (stride < 0)
{
    position = 1 - (count - 1) * stride - 1;
  }
    index = 0;
  while (index < count)
{
    elements[position] = Extreme.Mathematics.Complex<double>.Conjugate(elements[position]);
    position += stride;
    index++;
  }
}
}
} }
