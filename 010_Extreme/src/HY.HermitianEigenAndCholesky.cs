/*
 * Implements complex Hermitian routines that follow the LAPACK calling conventions. The routines
 * are a divide-and-conquer eigen driver, full and band Cholesky factorizations in unblocked and
 * blocked forms, a band solve that uses those factors, and reciprocal condition estimates for full
 * and band positive definite matrices. Every routine checks its arguments in order, and the first
 * bad one gives a negative info. That code is passed with the routine's name to ManagedLapack.EG
 * before the routine returns. A positive info from a factorization gives the 1-based column whose
 * pivot was not positive. The blocked band factorization hands each diagonal block to the
 * full-storage factorization, or falls back to the unblocked band routine, and all work arrays are
 * owned by the caller.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;
using Extreme.Mathematics.Generic;

namespace Extreme
{
  internal partial class HY
  {
    /// <summary>
    /// Computes all eigenvalues and, optionally, eigenvectors of a
    /// complex Hermitian matrix using the divide and conquer method.
    /// </summary>
    public static void O(char jobz, MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<double> w, Array1D<Complex<double>> work, int lwork, Array1D<double> rwork, int lrwork, Array1D<int> iwork, int liwork, out int info)
    {
      info = 0 ;
      bool lower = false ;
      bool lquery = false ;
      bool wantz = false ;
      int iinfo = 0 , imax = 0 , inde = 0 , indrwk = 0 , indtau = 0 , indwk2 = 0 , indwrk = 0 , iscale = 0 , liopt = 0 , liwmin = 0 , llrwk = 0 , llwork = 0 , llwrk2 = 0 , lopt = 0 , lropt = 0 , lrwmin = 0 , lwmin = 0 ;
      double anrm = 0.0 , bignum = 0.0 , eps = 0.0 , rmax = 0.0 , rmin = 0.0 , safmin = 0.0 , sigma = 0.0 , smlnum = 0.0 ;
      // The leading dimension comes from the array itself rather than from an argument; a value
      // below max(1, n) is reported as argument 5.
      int lda = a . LeadingDimension ;
      wantz = ( jobz == 'V' ) ;
      lower = ( uplo == MatrixTriangle . Lower ) ;
      // A length of -1 in any of the three arrays makes the call a size query. Sizes are still
      // written to element 0 of each array, the length checks are skipped, and the method returns
      // before a is read.
      lquery = ( ( lwork == - 1 ) || ( lrwork == - 1 ) || ( liwork == - 1 ) ) ;
      info = 0 ;
      // The checks stop at the first failure, so only one negative code is ever reported even if
      // several arguments are bad.
      if ( ! wantz && jobz != 'N' )
      {
        info = - 1 ;
      }
      else if ( ! lower && uplo != MatrixTriangle . Upper )
      {
        info = - 2 ;
      }
      else if ( n < 0 )
      {
        info = - 3 ;
      }
      else if ( lda < System.Math.Max ( 1 , n ) )
      {
        info = - 5 ;
      }
      if ( info == 0 )
      {
        if ( n <= 1 )
        {
          lwmin = 1 ;
          lrwmin = 1 ;
          liwmin = 1 ;
          lopt = lwmin ;
          lropt = lrwmin ;
          liopt = liwmin ;
        }
        else
        {
          if ( wantz )
          {
            // For example, n = 3 with eigenvectors needs lwmin = 6 + 9 = 15, lrwmin = 15 + 18 + 1
            // = 34 and liwmin = 18; without eigenvectors it needs 4, 3 and 1.
            lwmin = 2 * n + n * n ;
            lrwmin = 5 * n + 2 * ( int ) Extreme . Mathematics .  Elementary .  Pow ( n , 2 ) + 1 ;
            liwmin = 5 * n + 3 ;
          }
          else
          {
            lwmin = n + 1 ;
            lrwmin = n ;
            liwmin = 1 ;
          }
          // The optimal complex length is n plus the value returned by Z for the "ZHETRD" name and
          // uplo's letter. It is never below lwmin.
          lopt = System.Math.Max ( lwmin , n + Z ( 1 , "ZHETRD" , Extreme . Mathematics . LinearAlgebra .  Implementation .  ManagedLapack .  EG  ( uplo ) . ToString  (  ) , n , - 1 , - 1 , - 1 ) ) ;
          lropt = lrwmin ;
          liopt = liwmin ;
        }
        // The sizes are written before the length checks, so rejected calls and queries also
        // report them; each of the three arrays therefore needs at least one element.
        work [ 0 ] = new Complex < double > (lopt) ;
        rwork [ 0 ] = lropt ;
        iwork [ 0 ] = liopt ;
        if ( lwork < lwmin && ! lquery )
        {
          info = - 8 ;
        }
        else if ( lrwork < lrwmin && ! lquery )
        {
          info = - 10 ;
        }
        else if ( liwork < liwmin && ! lquery )
        {
          info = - 12 ;
        }
      }
      if ( info != 0 )
      {
        Extreme . Mathematics . LinearAlgebra .  Implementation .  ManagedLapack .  EG  (  "ZHEEVD"  , - info ) ;
        return ;
      }
      if ( lquery )
      {
        return ;
      }
      if ( n == 0 )
      {
        return ;
      }
      // A 1-by-1 Hermitian matrix has a real diagonal, which is its own eigenvalue, and its
      // eigenvector is 1.
      if ( n == 1 )
      {
        w [ 0 ] = a [ 0 , 0 ] . Re ;
        if ( wantz )
        {
          a [ 0 , 0 ] = Extreme . Mathematics . Complex < double > .  One ;
        }
        return ;
      }
      safmin = O ( 'S' ) ;
      eps = O ( 'P' ) ;
      // smlnum and bignum are reciprocals, and their square roots rmin and rmax bound the range in
      // which the matrix norm is left unscaled.
      smlnum = safmin / eps ;
      bignum = 1.0 / smlnum ;
      rmin = System.Math.Sqrt ( smlnum ) ;
      rmax = System.Math.Sqrt ( bignum ) ;
      anrm = V ( Extreme . Mathematics .  MatrixNorm .  Maximum , uplo , n , a , rwork ) ;
      iscale = 0 ;
      // A zero norm fails the first test and is never scaled. sigma moves the norm to the nearest
      // bound; for example, anrm = 4 * rmax gives sigma = 0.25, so the scaled norm equals rmax.
      if ( ( anrm > 0.0 ) && ( anrm < rmin ) )
      {
        iscale = 1 ;
        sigma = rmin / anrm ;
      }
      else if ( anrm > rmax )
      {
        iscale = 1 ;
        sigma = rmax / anrm ;
      }
      if ( iscale == 1 )
      {
        O ( Extreme . Mathematics . LinearAlgebra .  Implementation .  ManagedLapack .  EG  ( uplo )  , 0 , 0 , 1.0 , sigma , n , n , a , out info ) ;
      }
      // Workspace layout: work[0..n-1] at indtau and the n-by-n block at indwrk, which starts at
      // n, are followed by free space from indwk2 = n + n*n. rwork[0..n-1] at inde is followed by
      // free space from indrwk = n. For n = 3, indwrk = 3 and indwk2 = 12, so llwrk2 = lwork - 12.
      inde = 0 ;
      indtau = 0 ;
      indwrk = indtau + n ;
      indrwk = inde + n ;
      indwk2 = indwrk + n * n ;
      llwork = lwork - indwrk ;
      llwrk2 = lwork - indwk2 ;
      llrwk = lrwork - indrwk ;
      // This call receives a, w, the rwork slice at inde and the work slices at indtau and indwrk.
      // The later calls read those same slices, so none of them may be moved or overwritten in
      // between.
      O ( uplo , n , a , w , rwork . From ( inde )  , work . From ( indtau )  , work . From ( indwrk )  , llwork , out iinfo ) ;
      if ( ! wantz )
      {
        // Without eigenvectors, only w and the rwork slice at inde are used, and info comes from
        // this call.
        AB  ( n , w , rwork . From ( inde )  , out info ) ;
      }
      else
      {
        // With eigenvectors, these three calls must run in this order. The first fills the n-by-n
        // block at indwrk, the second combines it with a and the tau slice, and the third passes
        // that block and a together. info is taken from the first of the three.
        O ( 'I' , n , w , rwork . From ( inde )  , work . AsArray2DFrom ( indwrk , n )  , work . From ( indwk2 )  , llwrk2 , rwork . From ( indrwk )  , llrwk , iwork , liwork , out info ) ;
        O ( Extreme . Mathematics .  MatrixOperationSide .  Left , uplo , Extreme . Mathematics .  TransposeOperation .  None , n , n , a , work . From ( indtau )  , work . AsArray2DFrom ( indwrk , n )  , work . From ( indwk2 )  , llwrk2 , out iinfo ) ;
        O ( Extreme . Mathematics .  MatrixTriangle .  Both , n , n , work . AsArray2DFrom ( indwrk , n )  , a ) ;
      }
      // Only the eigenvalues need rescaling, because multiplying a matrix by a scalar leaves its
      // eigenvectors unchanged. When info is positive, only the leading info - 1 entries are
      // rescaled; for example, info = 5 multiplies w[0..3] by 1/sigma.
      if ( iscale == 1 )
      {
        if ( info == 0 )
        {
          imax = n ;
        }
        else
        {
          imax = info - 1 ;
        }
        Extreme . Mathematics .  LinearAlgebra . Implementation .  LinearAlgebraOperations .  MultiplyInPlace < double >  ( imax , 1.0 / sigma , ( Extreme . Collections . ArraySlice < double >  ) w  ) ;
      }
      // Element 0 of work and rwork lies inside the slices used above, so the optimal sizes are
      // written again before returning.
      work [ 0 ] = new Complex < double > (lopt) ;
      rwork [ 0 ] = lropt ;
      iwork [ 0 ] = liopt ;
    }
    /// <summary>
    /// Estimates the condition number of a Hermitian positive definite
    /// band matrix.
    /// </summary>
    public static void O(MatrixTriangle uplo, int n, int kd, Array2D<Complex<double>> ab, double anorm , out double rcond, Array1D<Complex<double>> work, Array1D<double> rwork , out int info)
    {
      rcond = 0.0 ;
      info = 0 ;
      bool upper =  false ;
      MatrixNorm normin =  MatrixNorm .  OneNorm ;
      int ix =  0 ;
      int kase =  0 ;
      double ainvnm =  0.0 ;
      double scale =  0.0 ;
      double scalel =  0.0 ;
      double scaleu =  0.0 ;
      double smlnum =  0.0 ;
      // isave keeps the estimator's state between the calls made in the loop, so it is created
      // once, outside the loop.
      Array1D<int > isave =  new Array1D<int > ( 3 ) ;
      int ldab =  ab . LeadingDimension ;
      // |Re| + |Im| bounds the modulus within a factor of sqrt(2) and is cheaper to compute; it is
      // used only for the overflow test below.
      Func < Complex < double > , double > cabs1 = z => System.Math.Abs ( z . Re ) + System.Math.Abs ( z . Im ) ;
      info =  0 ;
      upper =  ( uplo == MatrixTriangle . Upper ) ;
      if ( ! upper && uplo != MatrixTriangle . Lower )
      {
        info =  - 1 ;
      }
      else if ( n < 0 )
      {
        info =  - 2 ;
      }
      else if ( kd < 0 )
      {
        info =  - 3 ;
      }
      else if ( ldab < kd + 1 )
      {
        info =  - 5 ;
      }
      else if ( anorm < 0.0 )
      {
        info =  - 6 ;
      }
      if ( info != 0 )
      {
        Extreme . Mathematics . LinearAlgebra .  Implementation .  ManagedLapack .  EG  (  "ZPBCON"  , - info ) ;
        return ;
      }
      rcond =  0.0 ;
      // An empty matrix gets rcond = 1. A zero anorm leaves rcond at 0, which marks the matrix as
      // exactly singular.
      if ( n == 0 )
      {
        rcond =  1.0 ;
        return ;
      }
      if ( anorm == 0.0 )
      {
        return ;
      }
      smlnum =  O ( 'S' ) ;
      kase =  0 ;
      normin =  MatrixNorm .  OneNorm ;
      // Reverse-communication loop. The call uses work[n..2n-1] and work[0..n-1], so work needs at
      // least 2n entries. On each pass where it leaves kase nonzero, the two triangular solves
      // below are applied to work[0..n-1] before the next call.
      while ( true )
      {
        O ( n , work . From ( n )  , work , ref ainvnm , ref kase , isave  ) ;
        if ( kase == 0 )
        {
          break ;
        }
        // With A = U^H U, the inverse is applied as a U^H solve followed by a U solve. With A = L
        // L^H, the order is an L solve followed by an L^H solve.
        if ( upper )
        {
          O ( Extreme . Mathematics .  MatrixTriangle .  Upper , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , normin , n , kd , ab , work , out scalel , rwork , out info ) ;
          normin =  MatrixNorm .  OneNorm ;
          O ( Extreme . Mathematics .  MatrixTriangle .  Upper , Extreme . Mathematics .  TransposeOperation .  None , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , normin , n , kd , ab , work , out scaleu , rwork , out info ) ;
        }
        else
        {
          O ( Extreme . Mathematics .  MatrixTriangle .  Lower , Extreme . Mathematics .  TransposeOperation .  None , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , normin , n , kd , ab , work , out scalel , rwork , out info ) ;
          normin =  MatrixNorm .  OneNorm ;
          O ( Extreme . Mathematics .  MatrixTriangle .  Lower , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , normin , n , kd , ab , work , out scaleu , rwork , out info ) ;
        }
        // The solves may scale their result to avoid overflow. If dividing by the combined scale
        // would overflow, or the scale is zero, the method returns with rcond still 0.
        scale =  scalel * scaleu ;
        if ( scale != 1.0 )
        {
          ix =  Extreme . Mathematics .  LinearAlgebra .  Implementation .  LinearAlgebraOperations .  AbsoluteMaxIndex < Complex < double >  >  ( n , work .  O  )  ;
          if ( scale < cabs1 ( work [ ix ] ) * smlnum || scale == 0.0 )
          {
            return ;
          }
          O ( n , scale , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) work  ) ;
        }
      }
      if ( ainvnm != 0.0 )
      {
        // For example, anorm = 4 and an estimated inverse norm of 0.5 give rcond = 1 / 0.5 / 4 =
        // 0.5.
        rcond =  1.0 / ainvnm / anorm ;
      }
    }
    /// <summary>
    /// Computes the Cholesky factorization of a Hermitian positive definite
    /// band matrix (unblocked algorithm).
    /// </summary>
    public static void V(MatrixTriangle uplo, int n, int kd, Array2D<Complex<double>> ab, out int info)
    {
      info =  0 ;
      LinearAlgebraOperations < double >  ops =  CoreImplementations < double >  .  FullLinearAlgebra ;
      bool upper =  false ;
      int j = 0 ;
      int kld = 0 ;
      int kn = 0 ;
      double ajj = 0.0 ;
      int ldab =  ab . LeadingDimension ;
      info =  0 ;
      upper =  ( uplo == MatrixTriangle . Upper ) ;
      if ( ! upper && uplo != MatrixTriangle . Lower )
      {
        info =  - 1 ;
      }
      else if ( n < 0 )
      {
        info =  - 2 ;
      }
      else if ( kd < 0 )
      {
        info =  - 3 ;
      }
      else if ( ldab < kd + 1 )
      {
        info =  - 5 ;
      }
      if ( info != 0 )
      {
        Extreme . Mathematics . LinearAlgebra .  Implementation .  ManagedLapack .  EG  (  "ZPBTF2"  , - info ) ;
        return ;
      }
      if ( n == 0 )
      {
        return ;
      }
      // In column-major band storage, moving one column right and one row up advances ldab - 1
      // elements, so this stride walks along a matrix row. Max keeps the stride at least 1 when kd
      // = 0, and in that case kn is always 0, so the stride is never used.
      kld =  System.Math.Max ( 1 , ldab - 1 ) ;
      if ( upper )
      {
        j =  0 ;
        for ( ;
        j <= n - 1 ;
        j = j + 1 )
        {
          // Upper layout: the diagonal of column j is ab[kd, j], and row j to the right of it is
          // ab[kd-1, j+1], ab[kd-2, j+2], and so on.
          ajj =  ab [ kd , j ] . Re ;
          // A non-positive pivot is stored back unchanged and reported 1-based, so a failure at j
          // = 0 gives info = 1. Columns before j are already factored.
          if ( ajj <= 0.0 )
          {
            ab [ kd , j ] =  new Complex < double >  (  ajj  )  ;
            info =  j + 1 ;
            return ;
          }
          ajj =  System.Math.Sqrt ( ajj ) ;
          ab [ kd , j ] =  new Complex < double >  (  ajj  )  ;
          // kn counts the band entries to the right of the diagonal in row j. For example, n = 5
          // and kd = 2 give kn = 1 at j = 3 and 0 at j = 4, so the last column only takes its
          // square root.
          kn =  System.Math.Min ( kd , n - j - 1 ) ;
          if ( kn > 0 )
          {
            // The row is divided by the new diagonal, then the trailing kn-by-kn block starting at
            // ab[kd, j+1] gets a rank-one update with coefficient -1. That block is addressed with
            // leading dimension kld, so it appears as a dense upper triangle.
            ops . MultiplyInPlace ( kn , 1.0 / ajj , ab . VectorFrom ( kd - 1 , j + 1 , kld )  ) ;
            egy ( kn , ab . VectorFrom ( kd - 1 , j + 1 , kld )  ) ;
            ops . HermitianRankUpdate ( Extreme . Mathematics .  MatrixTriangle .  Upper , kn , - 1.0 , ab . VectorFrom ( kd - 1 , j + 1 , kld )  , ab . From ( kd , j + 1 , kld )  ) ;
            egy ( kn , ab . VectorFrom ( kd - 1 , j + 1 , kld )  ) ;
          }
        }
        return ;
      }
      j =  0 ;
      for ( ;
      j <= n - 1 ;
      j = j + 1 )
      {
        // Lower layout: the diagonal is row 0 and the entries below it in column j are contiguous
        // at ab[1..kn, j], so no stride is needed.
        ajj =  ab [ 0 , j ] . Re ;
        if ( ajj <= 0.0 )
        {
          ab [ 0 , j ] =  new Complex < double >  (  ajj  )  ;
          info =  j + 1 ;
          return ;
        }
        ajj =  System.Math.Sqrt ( ajj ) ;
        ab [ 0 , j ] =  new Complex < double >  (  ajj  )  ;
        kn =  System.Math.Min ( kd , n - j - 1 ) ;
        if ( kn > 0 )
        {
          ops . MultiplyInPlace ( kn , 1.0 / ajj , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) ab . ColumnFrom ( 1 , j )  )  ;
          ops . HermitianRankUpdate ( Extreme . Mathematics .  MatrixTriangle .  Lower , kn , - 1.0 , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) ab . ColumnFrom ( 1 , j )  , ab . From ( 0 , j + 1 , kld )  )  ;
        }
      }
    }
    /// <summary>
    /// Computes the Cholesky factorization of a Hermitian positive definite
    /// band matrix (blocked algorithm).
    /// </summary>
    public static void Z(MatrixTriangle uplo, int n, int kd, Array2D<Complex<double>> ab, out int info)
    {
      info =  0 ;
      LinearAlgebraOperations < double >  ops =  CoreImplementations < double >  .  FullLinearAlgebra ;
      int i =  0 ;
      int i2 = 0 ;
      int i3 = 0 ;
      int ib = 0 ;
      int ii = 0 ;
      int j = 0 ;
      int jj = 0 ;
      int nb = 0 ;
      // work holds one triangular block of at most 32 columns, which is why the block size is
      // capped at 32 below.
      Array2D<Complex < double >  >  work =  new Array2D < Complex < double >  >  ( 33 , 32 )  ;
      int ldab =  ab . LeadingDimension ;
      info =  0 ;
      if ( uplo != MatrixTriangle . Upper && uplo != MatrixTriangle . Lower )
      {
        info =  - 1 ;
      }
      else if ( n < 0 )
      {
        info =  - 2 ;
      }
      else if ( kd < 0 )
      {
        info =  - 3 ;
      }
      else if ( ldab < kd + 1 )
      {
        info =  - 5 ;
      }
      if ( info != 0 )
      {
        Extreme . Mathematics . LinearAlgebra .  Implementation .  ManagedLapack .  EG  (  "ZPBTRF"  , - info ) ;
        return ;
      }
      if ( n == 0 )
      {
        return ;
      }
      nb =  Z ( 1 , "ZPBTRF" , Extreme . Mathematics . LinearAlgebra .  Implementation .  ManagedLapack .  EG  ( uplo )  . ToString  (  )  , n , kd , - 1 , - 1 ) ;
      nb =  System.Math.Min ( nb , 32 ) ;
      // Blocking needs nb < = kd so that each diagonal block fits inside the band; otherwise the
      // unblocked V does all the work.
      if ( nb <= 1 || nb > kd )
      {
        V ( uplo , n , kd , ab , out info ) ;
        return ;
      }
      if ( uplo == MatrixTriangle . Upper )
      {
        // The copy loops below write only one triangle of each work column. The entries this loop
        // sets keep their values for every block.
        j =  0 ;
        for ( ;
        j <= nb - 1 ;
        j = j + 1 )
        {
          Array1D < Complex < double >  >  column =  work . Column ( j )  ;
          JX  .  O  < Complex < double >  >  ( j , new Complex < double >  (  0.0  )  , column  ) ;
        }
        i =  0 ;
        // Block starts are 0, nb, 2nb, and so on, and only the last block may be short; n = 70
        // with nb = 32 gives blocks of 32, 32 and 6.
        while ( ( nb > 0 ? i <= n - 1 : i >= n - 1 ) )
        {
          ib =  System.Math.Min ( nb , n - i ) ;
          // Viewed with leading dimension ldab - 1, the band from ab[kd, i] looks like a dense
          // ib-by-ib upper triangle, which the full-storage Z in this file factors in place. A
          // local failure ii is shifted to the global column; i = 32 and ii = 3 give info = 35.
          Z ( uplo , ib , ab . From ( kd , i , ldab - 1 )  , out ii ) ;
          if ( ii != 0 )
          {
            info =  i + ii ;
            return ;
          }
          if ( i + ib < n )
          {
            // i2 is the width of the off-diagonal block that lies fully inside the band's storage.
            // i3 is the width of the part past kd, which the band stores only as a triangle. For n
            // = 100, kd = 40, nb = 32 and i = 0, i2 = 8 and i3 = 32; at i = 64, i2 = 4 and i3 =
            // -4, so the i3 step is skipped.
            i2 =  System.Math.Min ( kd - ib , n - i - ib ) ;
            i3 =  System.Math.Min ( ib , n - i - kd ) ;
            if ( i2 > 0 )
            {
              // The solve turns A12 into U11^-H A12, and A22 is then downdated by the
              // conjugate-transposed product of that block with itself.
              ops . TriangularSolveInPlace ( Extreme . Mathematics .  MatrixOperationSide .  Left , Extreme . Mathematics .  MatrixTriangle .  Upper , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , ib , i2 , Extreme . Mathematics .  Complex < double >  .  One , ab . From ( kd , i , ldab - 1 )  , ab . From ( kd - ib , i + ib , ldab - 1 )  )  ;
              ops . HermitianRankUpdate ( Extreme . Mathematics .  MatrixTriangle .  Upper , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , i2 , ib , - 1.0 , ab . From ( kd - ib , i + ib , ldab - 1 )  , 1.0 , ab . From ( kd , i + ib , ldab - 1 )  )  ;
            }
            // The triangular A13 is copied into work so it can be used as a full matrix. The A23
            // update must use the already-solved A12 and work, and the A33 downdate follows it.
            if ( i3 > 0 )
            {
              jj =  0 ;
              for ( ;
              jj <= i3 - 1 ;
              jj = jj + 1 )
              {
                Array1D < Complex < double >  >  column =  work . Column ( jj )  ;
                ii =  jj + 1 ;
                for ( ;
                ii <= ib ;
                ii = ii + 1 )
                {
                  // Matrix element (i+ii-1, i+kd+jj) sits at band row kd + (i+ii-1) - (i+kd+jj) =
                  // ii-jj-1. Only rows jj..ib-1 of column jj are filled, which is the lower
                  // triangle of work.
                  column [ ii - 1 ] =  ab [ ii - jj - 1 , jj + i + kd ] ;
                }
              }
              ops . TriangularSolveInPlace ( Extreme . Mathematics .  MatrixOperationSide .  Left , Extreme . Mathematics .  MatrixTriangle .  Upper , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , ib , i3 , Extreme . Mathematics .  Complex < double >  .  One , ab . From ( kd , i , ldab - 1 )  , work  )  ;
              if ( i2 > 0 )
              {
                ops . MultiplyAndAddInPlace ( Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  TransposeOperation .  None , i2 , i3 , ib , - Extreme . Mathematics .  Complex < double >  .  One , ab . From ( kd - ib , i + ib , ldab - 1 )  , work  , Extreme . Mathematics .  Complex < double >  .  One , ab . From ( ib , i + kd , ldab - 1 )  )  ;
              }
              ops . HermitianRankUpdate ( Extreme . Mathematics .  MatrixTriangle .  Upper , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , i3 , ib , - 1.0 , work , 1.0 , ab . From ( kd , i + kd , ldab - 1 )  )  ;
              jj =  0 ;
              for ( ;
              jj <= i3 - 1 ;
              jj = jj + 1 )
              {
                Array1D < Complex < double >  >  column =  work . Column ( jj )  ;
                ii =  jj + 1 ;
                for ( ;
                ii <= ib ;
                ii = ii + 1 )
                {
                  // The same triangle is written back to the band so the factor stays in band
                  // storage.
                  ab [ ii - jj - 1 , jj + i + kd ] =  column [ ii - 1 ] ;
                }
              }
            }
          }
          i =  i + nb ;
        }
        return ;
      }
      j =  0 ;
      for ( ;
      j <= nb - 1 ;
      j = j + 1 )
      {
        Array1D < Complex < double >  >  column =  work . Column ( j )  ;
        // For the lower case, this loop prepares the part of each column below the diagonal,
        // starting at row j + 1, because the copy loops here fill only the upper triangle.
        JX  .  O  < Complex < double >  >  ( nb - j - 1 , new Complex < double >  (  0.0  )  , column . From ( j + 1 )  )  ;
      }
      i =  0 ;
      while ( ( nb > 0 ? i <= n - 1 : i >= n - 1 ) )
      {
        ib =  System.Math.Min ( nb , n - i ) ;
        // The lower diagonal block starts at ab[0, i] and is viewed with leading dimension ldab -
        // 1 as a dense lower triangle.
        Z ( uplo , ib , ab . From ( 0 , i , ldab - 1 )  , out ii ) ;
        if ( ii != 0 )
        {
          info =  i + ii ;
          return ;
        }
        if ( i + ib < n )
        {
          i2 =  System.Math.Min ( kd - ib , n - i - ib ) ;
          i3 =  System.Math.Min ( ib , n - i - kd ) ;
          if ( i2 > 0 )
          {
            // For a lower factor, the solve is applied from the right, giving A21 := A21 L11^-H.
            // A22 is then downdated without a transpose.
            ops . TriangularSolveInPlace ( Extreme . Mathematics .  MatrixOperationSide .  Right , Extreme . Mathematics .  MatrixTriangle .  Lower , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , i2 , ib , Extreme . Mathematics .  Complex < double >  .  One , ab . From ( 0 , i , ldab - 1 )  , ab . From ( ib , i , ldab - 1 )  )  ;
            ops . HermitianRankUpdate ( Extreme . Mathematics .  MatrixTriangle .  Lower , Extreme . Mathematics .  TransposeOperation .  None , i2 , ib , - 1.0 , ab . From ( ib , i , ldab - 1 )  , 1.0 , ab . From ( 0 , i + ib , ldab - 1 )  )  ;
          }
          if ( i3 > 0 )
          {
            jj =  0 ;
            for ( ;
            jj <= ib - 1 ;
            jj = jj + 1 )
            {
              Array1D < Complex < double >  >  column =  work . Column ( jj )  ;
              ii =  1 ;
              while ( ii <= System.Math.Min ( jj + 1 , i3 )  )
              {
                // Band row kd-jj+ii-1 in column i+jj is matrix row i+kd+ii-1. Entries with ii-1 <
                // = jj form the upper triangle of the A31 block.
                column [ ii - 1 ] =  ab [ kd - jj + ii - 1 , jj + i ] ;
                ii =  ii + 1 ;
              }
            }
            ops . TriangularSolveInPlace ( Extreme . Mathematics .  MatrixOperationSide .  Right , Extreme . Mathematics .  MatrixTriangle .  Lower , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , i3 , ib , Extreme . Mathematics .  Complex < double >  .  One , ab . From ( 0 , i , ldab - 1 )  , work  )  ;
            if ( i2 > 0 )
            {
              // A32 is downdated with the solved A31 in work and the solved A21, before the A33
              // update and the copy back.
              ops . MultiplyAndAddInPlace ( Extreme . Mathematics .  TransposeOperation .  None , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , i3 , i2 , ib , - Extreme . Mathematics .  Complex < double >  .  One , work , ab . From ( ib , i , ldab - 1 )  , Extreme . Mathematics .  Complex < double >  .  One , ab . From ( kd - ib , i + ib , ldab - 1 )  )  ;
            }
            ops . HermitianRankUpdate ( Extreme . Mathematics .  MatrixTriangle .  Lower , Extreme . Mathematics .  TransposeOperation .  None , i3 , ib , - 1.0 , work , 1.0 , ab . From ( 0 , i + kd , ldab - 1 )  )  ;
            jj =  0 ;
            for ( ;
            jj <= ib - 1 ;
            jj = jj + 1 )
            {
              Array1D < Complex < double >  >  column =  work . Column ( jj )  ;
              ii =  1 ;
              while ( ii <= System.Math.Min ( jj + 1 , i3 )  )
              {
                ab [ kd - jj + ii - 1 , jj + i ] =  column [ ii - 1 ] ;
                ii =  ii + 1 ;
              }
            }
          }
        }
        i =  i + nb ;
      }
    }
    /// <summary>
    /// Solves a system of linear equations A*X = B with a Hermitian
    /// positive definite band matrix A using the Cholesky factorization
    /// computed by ZPBTRF.
    /// </summary>
    public static void O(MatrixTriangle uplo, int n, int kd, int nrhs, Array2D<Complex<double>> ab, Array2D<Complex<double>> b, out int info)
    {
      info =  0 ;
      LinearAlgebraOperations < double >  ops =  CoreImplementations < double >  .  FullLinearAlgebra ;
      bool upper = false ;
      int j = 0 ;
      int ldab =  ab . LeadingDimension ;
      int ldb =  b . LeadingDimension ;
      info =  0 ;
      upper =  ( uplo == MatrixTriangle . Upper ) ;
      if ( ! upper && uplo != MatrixTriangle . Lower )
      {
        info =  - 1 ;
      }
      else if ( n < 0 )
      {
        info =  - 2 ;
      }
      else if ( kd < 0 )
      {
        info =  - 3 ;
      }
      else if ( nrhs < 0 )
      {
        info =  - 4 ;
      }
      else if ( ldab < kd + 1 )
      {
        info =  - 6 ;
      }
      else if ( ldb < System.Math.Max ( 1 , n )  )
      {
        info =  - 8 ;
      }
      if ( info != 0 )
      {
        Extreme . Mathematics . LinearAlgebra .  Implementation .  ManagedLapack .  EG  (  "ZPBTRS"  , - info ) ;
        return ;
      }
      // With nothing to solve, b is left untouched.
      if ( n == 0 || nrhs == 0 )
      {
        return ;
      }
      // Each right-hand side column of b is overwritten with its solution. Upper solves U^H y = b
      // and then U x = y; lower solves L y = b and then L^H x = y.
      if ( upper )
      {
        j =  0 ;
        for ( ;
        j <= nrhs - 1 ;
        j = j + 1 )
        {
          ops . BandTriangularSolveInPlace ( Extreme . Mathematics .  MatrixTriangle .  Upper , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , n , kd , ab , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) b . Column ( j )  )  ;
          ops . BandTriangularSolveInPlace ( Extreme . Mathematics .  MatrixTriangle .  Upper , Extreme . Mathematics .  TransposeOperation .  None , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , n , kd , ab , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) b . Column ( j )  )  ;
        }
        return ;
      }
      j =  0 ;
      for ( ;
      j <= nrhs - 1 ;
      j = j + 1 )
      {
        ops . BandTriangularSolveInPlace ( Extreme . Mathematics .  MatrixTriangle .  Lower , Extreme . Mathematics .  TransposeOperation .  None , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , n , kd , ab , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) b . Column ( j )  )  ;
        ops . BandTriangularSolveInPlace ( Extreme . Mathematics .  MatrixTriangle .  Lower , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , n , kd , ab , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) b . Column ( j )  )  ;
      }
    }
    /// <summary>
    /// Computes the Cholesky factorization of a Hermitian positive definite
    /// matrix A.
    /// </summary>
    public static void Z(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, out int info)
    {
      info =  0 ;
      LinearAlgebraOperations < double >  ops =  CoreImplementations < double >  .  FullLinearAlgebra ;
      bool upper =  false ;
      int j = 0 ;
      double ajj = 0.0 ;
      int lda =  a . LeadingDimension ;
      info =  0 ;
      upper =  ( uplo == MatrixTriangle . Upper ) ;
      if ( ! upper && uplo != MatrixTriangle . Lower )
      {
        info =  - 1 ;
      }
      else if ( n < 0 )
      {
        info =  - 2 ;
      }
      else if ( lda < System.Math.Max ( 1 , n )  )
      {
        info =  - 4 ;
      }
      if ( info != 0 )
      {
        Extreme . Mathematics . LinearAlgebra .  Implementation .  ManagedLapack .  EG  (  "ZPOTF2"  , - info ) ;
        return ;
      }
      if ( n == 0 )
      {
        return ;
      }
      if ( upper )
      {
        j =  0 ;
        for ( ;
        j <= n - 1 ;
        j = j + 1 )
        {
          // The pivot is the real part of a[j, j] minus the squared norm of the j entries above it
          // in column j. For j = 0, the dot product has length 0 and the pivot is just a[0, 0].Re.
          ajj =  ComplexDoubleOperations . Subtract ( a [ j , j ] . Re , ops . ConjugateDotProduct ( j , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) a . Column ( j )  , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) a . Column ( j )  )  ) . Re ;
          // A rejected pivot is stored back unscaled, and info gives its 1-based column; only
          // columns before j hold factor values.
          if ( ajj <= 0.0 || O ( ajj ) )
          {
            a [ j , j ] =  new Complex < double >  (  ajj  )  ;
            info =  j + 1 ;
            return ;
          }
          ajj =  System.Math.Sqrt ( ajj ) ;
          a [ j , j ] =  new Complex < double >  (  ajj  )  ;
          // The last column needs only its diagonal, so the row update is skipped when j = n - 1.
          if ( j + 1 < n )
          {
            egy ( j , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) a . Column ( j )  )  ;
            // Row j right of the diagonal is reduced by the product of the earlier rows, taken
            // from columns j+1 onward, with column j above the diagonal. It is then divided by the
            // new diagonal. Only the upper triangle is read or written.
            ops . MultiplyAndAddInPlace ( Extreme . Mathematics .  TransposeOperation .  Transpose , j , n - j - 1 , - Extreme . Mathematics .  Complex < double >  .  One , a . From ( 0 , j + 1 )  , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) a . Column ( j )  , Extreme . Mathematics .  Complex < double >  .  One , a . RowFrom ( j , j + 1 )  )  ;
            egy ( j , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) a . Column ( j )  )  ;
            ops . MultiplyInPlace ( n - j - 1 , 1.0 / ajj , a . RowFrom ( j , j + 1 )  )  ;
          }
        }
        return ;
      }
      j =  0 ;
      for ( ;
      j <= n - 1 ;
      j = j + 1 )
      {
        // Mirror of the upper case: row j left of the diagonal supplies the dot product, and
        // column j below the diagonal is updated and scaled. The strict upper triangle is left
        // unchanged.
        ajj =  ComplexDoubleOperations . Subtract ( a [ j , j ] . Re , ops . ConjugateDotProduct ( j , a . Row ( j )  , a . Row ( j )  )  ) . Re ;
        if ( ajj <= 0.0 || O ( ajj ) )
        {
          a [ j , j ] =  new Complex < double >  (  ajj  )  ;
          info =  j + 1 ;
          return ;
        }
        ajj =  System.Math.Sqrt ( ajj ) ;
        a [ j , j ] =  new Complex < double >  (  ajj  )  ;
        if ( j + 1 < n )
        {
          egy ( j , a . Row ( j )  )  ;
          ops . MultiplyAndAddInPlace ( Extreme . Mathematics .  TransposeOperation .  None , n - j - 1 , j , - Extreme . Mathematics .  Complex < double >  .  One , a . From ( j + 1 , 0 )  , a . Row ( j )  , Extreme . Mathematics .  Complex < double >  .  One , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) a . ColumnFrom ( j + 1 , j )  )  ;
          egy ( j , a . Row ( j )  )  ;
          ops . MultiplyInPlace ( n - j - 1 , 1.0 / ajj , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) a . ColumnFrom ( j + 1 , j )  )  ;
        }
      }
    }
    /// <summary>
    /// Estimates the condition number of a Hermitian positive definite
    /// matrix A.
    /// </summary>
    public static void O(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, double anorm , out double rcond, Array1D<Complex<double>> work, Array1D<double> rwork , out int info)
    {
      rcond =  0.0 ;
      info =  0 ;
      bool upper =  false ;
      MatrixNorm normin =  MatrixNorm .  OneNorm ;
      int ix =  0 ;
      int kase =  0 ;
      double ainvnm =  0.0 ;
      double scale =  0.0 ;
      double scalel =  0.0 ;
      double scaleu =  0.0 ;
      double smlnum =  0.0 ;
      Array1D<int > isave =  new Array1D<int > ( 3 ) ;
      int lda =  a . LeadingDimension ;
      Func < Complex < double > , double > cabs1 = z => System.Math.Abs ( z . Re ) + System.Math.Abs ( z . Im ) ;
      info =  0 ;
      upper =  ( uplo == MatrixTriangle . Upper ) ;
      if ( ! upper && uplo != MatrixTriangle . Lower )
      {
        info =  - 1 ;
      }
      else if ( n < 0 )
      {
        info =  - 2 ;
      }
      else if ( lda < System.Math.Max ( 1 , n )  )
      {
        info =  - 4 ;
      }
      else if ( anorm < 0.0 )
      {
        info =  - 5 ;
      }
      if ( info != 0 )
      {
        Extreme . Mathematics . LinearAlgebra .  Implementation .  ManagedLapack .  EG  (  "ZPOCON"  , - info ) ;
        return ;
      }
      rcond =  0.0 ;
      if ( n == 0 )
      {
        rcond =  1.0 ;
        return ;
      }
      if ( anorm == 0.0 )
      {
        return ;
      }
      smlnum =  O ( 'S' ) ;
      kase =  0 ;
      normin =  MatrixNorm .  OneNorm ;
      // Same reverse-communication scheme as the band estimator, with full-storage triangular
      // solves applied in the same orders for upper and lower factors.
      while ( true )
      {
        O ( n , work . From ( n )  , work , ref ainvnm , ref kase , isave  ) ;
        if ( kase == 0 )
        {
          break ;
        }
        if ( upper )
        {
          O ( Extreme . Mathematics .  MatrixTriangle .  Upper , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , normin , n , a , work , out scalel , rwork , out info ) ;
          normin =  MatrixNorm .  OneNorm ;
          O ( Extreme . Mathematics .  MatrixTriangle .  Upper , Extreme . Mathematics .  TransposeOperation .  None , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , normin , n , a , work , out scaleu , rwork , out info ) ;
        }
        else
        {
          O ( Extreme . Mathematics .  MatrixTriangle .  Lower , Extreme . Mathematics .  TransposeOperation .  None , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , normin , n , a , work , out scalel , rwork , out info ) ;
          normin =  MatrixNorm .  OneNorm ;
          O ( Extreme . Mathematics .  MatrixTriangle .  Lower , Extreme . Mathematics .  TransposeOperation .  ConjugateTranspose , Extreme . Mathematics .  MatrixDiagonal .  NonUnitDiagonal , normin , n , a , work , out scaleu , rwork , out info ) ;
        }
        scale =  scalel * scaleu ;
        // As in the band version, a combined scale that would cause overflow when undone, or a
        // zero scale, ends the method with rcond at 0.
        if ( scale != 1.0 )
        {
          ix =  Extreme . Mathematics .  LinearAlgebra .  Implementation .  LinearAlgebraOperations .  AbsoluteMaxIndex < Complex < double >  >  ( n , work .  O  )  ;
          if ( scale < cabs1 ( work [ ix ] ) * smlnum || scale == 0.0 )
          {
            return ;
          }
          O ( n , scale , ( Extreme . Collections . ArraySlice < Complex < double >  >  ) work  ) ;
        }
      }
      if ( ainvnm != 0.0 )
      {
        // A zero estimate leaves rcond at 0; otherwise rcond is 1 / (estimated norm of the inverse
        // times anorm).
        rcond =  1.0 / ainvnm / anorm ;
      }
    }
  }
}
