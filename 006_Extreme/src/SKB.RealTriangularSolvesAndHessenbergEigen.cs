/*
 * Validates arguments and works on triangular matrices stored either densely or in band form, plus
 * a driver for the matrix h. The two O overloads build rcond: each computes a norm of the matrix
 * and loops on kase, alternating plain and transposed scaled solves until a helper call clears
 * kase. The Z overloads check every nonunit diagonal entry for zero, then solve in place into rhs.
 * BB validates job and compz and fills wr and wi outside ilo..ihi. It then picks a helper path by
 * n and copies small problems into a 49-by-49 buffer when a first attempt reports a positive info.
 */
using System;
using Extreme;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme {
  internal partial class SKB {
    /// <summary>
    /// Dense variant: matrix must have a leading dimension of at least max(1, n). A negative info
    /// names the failed check, and ReportError gets its absolute value.
    /// </summary>
    public static void O(MatrixNorm norm, MatrixTriangle triangle, 
      MatrixDiagonal diagonal, int n, Array2D<Double> matrix, 
      out Double rcond, Array1D<Double> work, Array1D<Int32> iwork, 
      out Int32 info) {
      rcond=0.0;
      info=0;
      Boolean nonUnit=false;
      Boolean oneNorm=false;
      Boolean upper=false;
      MatrixNorm normIn=MatrixNorm.OneNorm;
      Int32 ix=0;
      Int32 kase=0;
      Int32 kase1=0;
      Double ainvnm=0.0;
      Double anorm=0.0;
      Double scale=0.0;
      Double smlnum=0.0;
      Double xnorm=0.0;
      Array1D<Int32> isave=new Array1D<Int32>(3);
      Int32 lda=matrix.LeadingDimension;
      info=0;
      upper=(triangle==MatrixTriangle.Upper);
      oneNorm=(norm==MatrixNorm.OneNorm||norm==MatrixNorm.OneNorm);
      nonUnit=(diagonal==MatrixDiagonal.NonUnitDiagonal);
      if(!oneNorm&&norm!=MatrixNorm.InfinityNorm) {
        info=-1;
      } else if(!upper&&triangle!=MatrixTriangle.Lower) {
        info=-2;
      } else if(!nonUnit&&diagonal!=MatrixDiagonal.UnitDiagonal) {
        info=-3;
      } else if(n<0) {
        info=-4;
      } else if(lda<Math.Max(1, n)) {
        info=-6;
      }
      if(info!=0) {
        ManagedLapack.ReportError("DTRCON", -info);
        return ;
      }
      // An empty matrix counts as perfectly conditioned, so rcond is 1.
      if(n==0) {
        rcond=1.0;
        return ;
      }
      rcond=0.0;

      smlnum=SKB.O("Safe minimum")*Math.Max(1, n);

      // If the norm is zero or negative, the loop is skipped and rcond stays 0.
      anorm=SKB.O(norm, triangle, diagonal, n, n, matrix, work);
      if(anorm>0.0) {
        ainvnm=0.0;
        normIn=MatrixNorm.OneNorm;
        // kase1 picks which kase value gets the untransposed solve: 1 for the one-norm, 2 for the
        // infinity norm.
        if(oneNorm) {
          kase1=1;
        }
        else {
          kase1=2;
        }
        kase=0;
        // The work array is used in regions starting at offsets 0, n and 2n. The solves read and
        // write the first n entries, which the call on the next line also receives.
        while(true) {
          // The loop repeats until this call sets kase to 0, and ainvnm is carried across calls by
          // ref.
          SKB.O(n, work.From(n), work, iwork, ref ainvnm, ref kase, isave);
          if(kase==0) {
            break;
          }
          if(kase==kase1) {
            SKB.O(triangle, TransposeOperation.None, diagonal, normIn, n, 
              matrix, work, out scale, work.From(2*n), out info);
          }
          else {
            SKB.O(triangle, TransposeOperation.Transpose, diagonal, normIn, 
              n, matrix, work, out scale, work.From(2*n), out info);
          }
          normIn=MatrixNorm.OneNorm;
          if(scale!=1.0) {
            ix=CoreImplementations<Double>.LinearAlgebra.
              AbsoluteMaxIndex(n, work);
            xnorm=Math.Abs(work[ix]);
            // A zero scale, or one below the largest work entry times smlnum, ends the estimate
            // early with rcond still 0.
            if(scale<xnorm*smlnum||scale==0.0) {
              return ;
            }
            SKB.O(n, scale, work);
          }
        }
        if(ainvnm!=0.0) {
          // Example: anorm = 4 and ainvnm = 2 give rcond = 1/4/2 = 0.125.
          rcond=1.0/anorm/ainvnm;
        }
      }
      return ;
    }
    /// <summary>
    /// Dense triangular solve. rhs holds nrhs right-hand sides and is overwritten with the
    /// solutions. Both leading dimensions must be at least max(1, n).
    /// </summary>
    public static void Z(MatrixTriangle triangle, TransposeOperation operation, 
      MatrixDiagonal diagonal, int n, int nrhs, Array2D<Double> matrix, 
      Array2D<Double> rhs, out Int32 info) {
      info=0;
      Boolean nonUnit=false;
      Int32 lda=matrix.LeadingDimension;
      Int32 ldb=rhs.LeadingDimension;
      info=0;
      nonUnit=(diagonal==MatrixDiagonal.NonUnitDiagonal);
      if(triangle!=MatrixTriangle.Upper&&triangle!=MatrixTriangle.Lower) {
        info=-1;
      }
      else if(operation!=TransposeOperation.None
        &&operation!=TransposeOperation.Transpose
        &&operation!=TransposeOperation.ConjugateTranspose) {
        info=-2;
      }
      else if(!nonUnit&&diagonal!=MatrixDiagonal.UnitDiagonal) {
        info=-3;
      }
      else if(n<0) {
        info=-4;
      }
      else if(nrhs<0) {
        info=-5;
      }
      else if(lda<Math.Max(1, n)) {
        info=-7;
      }
      else if(ldb<Math.Max(1, n)) {
        info=-9;
      }
      if(info!=0) {
        ManagedLapack.ReportError("DTRTRS", -info);
        return ;
      }
      if(n==0) {
        return ;
      }
      // The loop variable is info itself, so an early return leaves info equal to the 1-based
      // index of the first zero diagonal entry. For example, a zero at matrix[2, 2] returns info =
      // 3 without solving.
      if(nonUnit) {
        for(info=1; info<=n; info++) {
          if(matrix[info-1, info-1]==0.0) {
            return ;
          }
        }
      }
      // Reset after the scan, because the loop leaves info at n + 1 when no zero is found.
      info=0;
      CoreImplementations<Double>.LinearAlgebra.TriangularSolveInPlace(
        MatrixOperationSide.Left, triangle, operation, diagonal, n, nrhs, 
        1.0, matrix, rhs);
      return ;
    }
    /// <summary>
    /// Band variant: band must have at least kd + 1 rows per column, and n may exceed that. The
    /// flow matches the dense variant, with kd passed to the norm and to both solves.
    /// </summary>
    public static void O(MatrixNorm norm, MatrixTriangle triangle, 
      MatrixDiagonal diagonal, int n, int kd, Array2D<Double> band, 
      out Double rcond, Array1D<Double> work, Array1D<Int32> iwork, 
      out Int32 info) {
      rcond=0.0;
      info=0;
      Boolean nonUnit=false;
      Boolean oneNorm=false;
      Boolean upper=false;
      MatrixNorm normIn=MatrixNorm.OneNorm;
      Int32 ix=0;
      Int32 kase=0;
      Int32 kase1=0;
      Double ainvnm=0.0;
      Double anorm=0.0;
      Double scale=0.0;
      Double smlnum=0.0;
      Double xnorm=0.0;
      Array1D<Int32> isave=new Array1D<Int32>(3);
      Int32 ldab=band.LeadingDimension;
      info=0;
      upper=(triangle==MatrixTriangle.Upper);
      oneNorm=(norm==MatrixNorm.OneNorm||norm==MatrixNorm.OneNorm);
      nonUnit=(diagonal==MatrixDiagonal.NonUnitDiagonal);
      if(!oneNorm&&norm!=MatrixNorm.InfinityNorm) {
        info=-1;
      }
      else if(!upper&&triangle!=MatrixTriangle.Lower) {
        info=-2;
      }
      else if(!nonUnit&&diagonal!=MatrixDiagonal.UnitDiagonal) {
        info=-3;
      }
      else if(n<0) {
        info=-4;
      }
      else if(kd<0) {
        info=-5;
      }
      else if(ldab<kd+1) {
        info=-7;
      }
      if(info!=0) {
        ManagedLapack.ReportError("DTBCON", -info);
        return ;
      }
      if(n==0) {
        rcond=1.0;
        return ;
      }
      rcond=0.0;
      smlnum=SKB.O("Safe minimum")*Math.Max(1, n);

      // A zero or negative band norm skips the loop and leaves rcond at 0.
      anorm=SKB.Z(norm, triangle, diagonal, n, kd, band, work);
      if(anorm>0.0) {
        ainvnm=0.0;
        normIn=MatrixNorm.OneNorm;
        if(oneNorm) {
          kase1=1;
        }
        else {
          kase1=2;
        }
        kase=0;
        while(true) {
          SKB.O(n, work.From(n), work, iwork, ref ainvnm, ref kase, isave);
          if(kase==0) {
            break;
          }
          if(kase==kase1) {
            SKB.O(triangle, TransposeOperation.None, diagonal, normIn, n, 
              kd, band, work, out scale, work.From(2*n), out info);
          }
          else {
            SKB.O(triangle, TransposeOperation.Transpose, diagonal, normIn, 
              n, kd, band, work, out scale, work.From(2*n), out info);
          }
          normIn=MatrixNorm.OneNorm;
          if(scale!=1.0) {
            ix=CoreImplementations<Double>.LinearAlgebra.
              AbsoluteMaxIndex(n, work);
            xnorm=Math.Abs(work[ix]);
            // Same cut-off as the dense path: the estimate stops with rcond 0 rather than
            // rescaling.
            if(scale<xnorm*smlnum||scale==0.0) {
              return ;
            }
            SKB.O(n, scale, work);
          }
        }
        if(ainvnm!=0.0) {
          rcond=1.0/anorm/ainvnm;
        }
      }
      return ;
    }
    /// <summary>
    /// Band triangular solve. It uses the same zero-diagonal rule as the dense Z but solves one rhs
    /// column at a time.
    /// </summary>
    public static void Z(MatrixTriangle triangle, TransposeOperation operation, 
      MatrixDiagonal diagonal, int n, int kd, int nrhs, Array2D<Double> band, 
      Array2D<Double> rhs, out Int32 info) {
      info=0;
      Boolean nonUnit=false;
      Boolean upper=false;
      Int32 column=0;
      Int32 ldab=band.LeadingDimension;
      Int32 ldb=rhs.LeadingDimension;
      info=0;
      nonUnit=(diagonal==MatrixDiagonal.NonUnitDiagonal);
      upper=(triangle==MatrixTriangle.Upper);
      if(!upper&&triangle!=MatrixTriangle.Lower) {
        info=-1;
      }
      else if(operation!=TransposeOperation.None
        &&operation!=TransposeOperation.Transpose
        &&operation!=TransposeOperation.ConjugateTranspose) {
        info=-2;
      }
      else if(!nonUnit&&diagonal!=MatrixDiagonal.UnitDiagonal) {
        info=-3;
      }
      else if(n<0) {
        info=-4;
      }
      else if(kd<0) {
        info=-5;
      }
      else if(nrhs<0) {
        info=-6;
      }
      else if(ldab<kd+1) {
        info=-8;
      }
      else if(ldb<Math.Max(1, n)) {
        info=-10;
      }
      if(info!=0) {
        ManagedLapack.ReportError("DTBTRS", -info);
        return ;
      }
      if(n==0) {
        return ;
      }
      if(nonUnit) {
        // In upper storage the diagonal of column j sits in band row kd, in lower storage in row
        // 0. For example, with kd = 2 and upper, entry j is read from band[2, j].
        if(upper) {
          for(info=1; info<=n; info++) {
            if(band[kd, info-1]==0.0) {
              return ;
            }
          }
        }
        else {
          for(info=1; info<=n; info++) {
            if(band[0, info-1]==0.0) {
              return ;
            }
          }
        }
      }
      info=0;
      // Each column of rhs is handed over separately and updated in place, so nrhs = 0 skips the
      // solve entirely.
      for(column=0; column<nrhs; column++) {
        CoreImplementations<Double>.LinearAlgebra.
          BandTriangularSolveInPlace(triangle, operation, diagonal, n, kd, 
          band, rhs.Column(column));
      }
      return ;
    }
    /// <summary>
    /// job 'S' sets wantt and 'E' is the only other accepted value. compz 'I' or 'V' sets wantz,
    /// 'I' also sets initz, and 'N' sets neither.
    /// </summary>
    public static void BB(Char job, Char compz, Int32 n, Int32 ilo, Int32 ihi, 
      Array2D<Double> h, Array1D<Double> wr, Array1D<Double> wi, 
      Array2D<Double> schurVectors, Array1D<Double> work, Int32 lwork, 
      out Int32 info) {
      info=0;
      Array2D<Double> hl=new Array2D<Double>(49, 49);
      Array1D<Double> workl=new Array1D<Double>(49);
      Int32 index=0;
      Int32 kbot=0;
      Int32 nmin=0;
      Boolean initz=false;
      Boolean lquery=false;
      Boolean wantt=false;
      Boolean wantz=false;
      Int32 ldh=h.LeadingDimension;
      Int32 ldz=schurVectors.LeadingDimension;
      wantt=(job=='S');
      initz=(compz=='I');
      wantz=initz||compz=='V';
      // work[0] is written before validation, so even a rejected call leaves max(1, n) there.
      work[0]=Math.Max(1, n);
      // lwork = -1 marks a query: the lwork size check is waived, and the call returns after the
      // helper fills work[0].
      lquery=lwork==-1;
      info=0;
      if(job!='E'&&!wantt) {
        info=-1;
      }
      else if(compz!='N'&&!wantz) {
        info=-2;
      }
      else if(n<0) {
        info=-3;
      }
      else if(ilo<1||ilo>Math.Max(1, n)) {
        info=-4;
      }
      else if(ihi<Math.Min(ilo, n)||ihi>n) {
        info=-5;
      }
      else if(ldh<Math.Max(1, n)) {
        info=-7;
      }
      else if(ldz<1||wantz&&ldz<Math.Max(1, n)) {
        info=-11;
      }
      else if(lwork<Math.Max(1, n)&&!lquery) {
        info=-13;
      }
      if(info!=0) {
        ManagedLapack.ReportError("DHSEQR", -info);
        return ;
      }
      if(n==0) {
        return ;
      }
      if(lquery) {
        SKB.Z(wantt, wantz, n, ilo, ihi, h, wr, wi, ilo, ihi, schurVectors, 
          work, lwork, out info);
        work[0]=Math.Max(Math.Max(1, n), work[0]);
        return ;
      }

      // Diagonal entries outside ilo..ihi go straight to wr with a zero wi. Example: n = 5, ilo =
      // 2, ihi = 4 sets indices 0 and 4 here.
      for(index=0; index<=ilo-2; index++) {
        wr[index]=h[index, index];
        wi[index]=0.0;
      }
      for(index=ihi; index<n; index++) {
        wr[index]=h[index, index];
        wi[index]=0.0;
      }

      // When compz is 'I', schurVectors is passed, with 0.0 and 1.0, to a helper before any other
      // work.
      if(initz) {
        SKB.O(MatrixTriangle.Both, n, n, 0.0, 1.0, schurVectors);
      }

      // A single active index, ilo == ihi, needs only its diagonal entry, so the method returns
      // right after copying it.
      if(ilo==ihi) {
        wr[ilo-1]=h[ilo-1, ilo-1];
        wi[ilo-1]=0.0;
        return ;
      }

      nmin=SKB.AB(12, "DHSEQR", job.ToString()+compz.ToString(), n, ilo, 
        ihi, lwork);
      // The threshold never drops below 11, whatever the tuning call returns.
      nmin=Math.Max(11, nmin);

      if(n>nmin) {
        SKB.Z(wantt, wantz, n, ilo, ihi, h, wr, wi, ilo, ihi, schurVectors, 
          work, lwork, out info);
      }
      else {

        // Smaller problems first go through the overload that takes no workspace. A positive info
        // is then kept as kbot, the upper bound for a retry.
        SKB.Z(wantt, wantz, n, ilo, ihi, h, wr, wi, 
          ilo, ihi, schurVectors, out info);
        if(info>0) {

          kbot=info;

          // From n = 49 upward, the retry runs on h directly with the caller's workspace and ihi
          // replaced by kbot.
          if(n>=49) {
            SKB.Z(wantt, wantz, n, ilo, kbot, h, 
              wr, wi, ilo, ihi, schurVectors, work, lwork, 
              out info);
          }
          else {
            // Below 49, h is copied into the fixed 49-by-49 buffer hl. hl[n, n-1] is a valid index
            // there because n < 49.
            SKB.Z(MatrixTriangle.Both, n, n, h, hl);

            hl[n, n-1]=0.0;
            // The block of hl from column n onward, 49 rows by 49 - n columns, is passed to the
            // helper with 0.0 for both values before the retry on the 49-sized problem.
            SKB.O(MatrixTriangle.Both, 49, 49-n, 0.0, 0.0, 
              hl.From(0, n));
            SKB.Z(wantt, wantz, 49, ilo, kbot, hl, wr, wi, 
              ilo, ihi, schurVectors, workl, 49, out info);
            // The buffer is copied back only when the triangular form is wanted or the retry still
            // reports an error. Otherwise only wr and wi matter.
            if(wantt||info!=0) {
              SKB.Z(MatrixTriangle.Both, n, n, hl, h);
            }
          }
        }
      }
      // Under the same condition, the region of h from row 2 downward, n - 2 by n - 2, is passed
      // to the lower-triangle helper with 0.0 values. This needs n > 2 to be non-empty.
      if(wantt||info!=0) {
        if(n>2) {
          SKB.O(MatrixTriangle.Lower, n-2, n-2, 0.0, 0.0, h.From(2, 0));
        }
      }
      // The reported workspace never drops below max(1, n), even when a helper wrote a smaller
      // value.
      work[0]=Math.Max(Math.Max(1, n), work[0]);

      return ;
    }
  }
}
