using System;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;


namespace Extreme
{
  partial class SKB
  {
    #region NORM

    #region General Band Matrix

    /// <summary>
    /// Estimates the reciprocal condition number of a band matrix from its banded LU factors. It
    /// returns rcond = 0 for a zero norm or for an estimate that would overflow, and rcond = 1 when
    /// n is 0.
    /// </summary>
    public static void O(MatrixNorm norm, int n, int kl, int ku, Array2D<Complex<double>> ab, Array1D<int> ipiv, double anorm, out double rcond, Array1D<Complex<double>> work, Array1D<double> rwork, out int info)
    {
      rcond = 0;
      info = 0;
      var all = CoreImplementations<double>.LinearAlgebra;
      bool onenrm, lnoti;
      MatrixNorm normIn = MatrixNorm.OneNorm;
      int j, lm, jp, ix, kase1, kd, kase = 0;
      double smlnum;
      double ainvnm = 0.0;
      double scale = 0.0;
      Array1D<int> isave = new Array1D<int>(3);

      //  Purpose
      //  =======
      //
      //  ZGBCON estimates the reciprocal of the condition number of a complex
      //  general band matrix A, in either the 1-norm or the infinity-norm,
      //  using the LU factorization computed by ZGBTRF.
      //
      //  An estimate is obtained for norm(inv(A)), and the reciprocal of the
      //  condition number is computed as
      //     RCOND = 1 / ( norm(A) * norm(inv(A)) ).
      //
      //  Arguments
      //  =========
      //
      //  NORM    (input) CHARACTER*1
      //          Specifies whether the 1-norm condition number or the
      //          infinity-norm condition number is required:
      //          = '1' or 'O':  1-norm;
      //          = 'I':         Infinity-norm.
      //
      //  N       (input) INTEGER
      //          The order of the matrix A.  N >= 0.
      //
      //  KL      (input) INTEGER
      //          The number of subdiagonals within the band of A.  KL >= 0.
      //
      //  KU      (input) INTEGER
      //          The number of superdiagonals within the band of A.  KU >= 0.
      //
      //  AB      (input) COMPLEX*16 array, dimension (LDAB,N)
      //          Details of the LU factorization of the band matrix A, as
      //          computed by ZGBTRF.  U is stored as an upper triangular band
      //          matrix with KL+KU superdiagonals in rows 1 to KL+KU+1, and
      //          the multipliers used during the factorization are stored in
      //          rows KL+KU+2 to 2*KL+KU+1.
      //
      //  LDAB    (input) INTEGER
      //          The leading dimension of the array AB.  LDAB >= 2*KL+KU+1.
      //
      //  IPIV    (input) INTEGER array, dimension (N)
      //          The pivot indices; for 1 <= i <= N, row i of the matrix was
      //          interchanged with row IPIV(i).
      //
      //  ANORM   (input) DOUBLE PRECISION
      //          If NORM = '1' or 'O', the 1-norm of the original matrix A.
      //          If NORM = 'I', the infinity-norm of the original matrix A.
      //
      //  RCOND   (output) DOUBLE PRECISION
      //          The reciprocal of the condition number of the matrix A,
      //          computed as RCOND = 1/(norm(A) * norm(inv(A))).
      //
      //  WORK    (workspace) COMPLEX*16 array, dimension (2*N)
      //
      //  INFO    (output) INTEGER
      //          = 0:  successful exit
      //          < 0:  if INFO = -i, the i-th argument had an illegal value
      //
      //  =====================================================================
      //
      //     Test the input parameters.
      //
      int ldab = ab.LeadingDimension;
      Func<Complex<double>, double> cabs1 = InternalMath<double>.Abs;
      info = 0;
      onenrm = (norm == MatrixNorm.OneNorm || norm == MatrixNorm.OneNorm);
      if (!onenrm && norm != MatrixNorm.InfinityNorm)
        info = -1;
      else if (n < 0)
        info = -2;
      else if (kl < 0)
        info = -3;
      else if (ku < 0)
        info = -4;
      else if (ldab < 2 * kl + ku + 1)
        info = -6;
      else if (anorm < 0)
        info = -8;
      if (info != 0)
      {
        ManagedLapack.ReportError("ZGBCON", -info);
        return;
      }

      //     Quick return if possible
      rcond = 0;
      // An empty matrix is taken as perfectly conditioned.
      if (n == 0)
      {
        rcond = 1;
        return;
      }

      // A zero matrix norm leaves rcond at 0. There is nothing to estimate.
      if (anorm == 0)
        return;

      // Smallest value whose reciprocal does not overflow. It bounds how far the scaled solve may
      // be undone.
      smlnum = O("Safe minimum");
      ainvnm = 0.0;

      normIn = MatrixNorm.OneNorm;
      //     Estimate the norm of inv(A).
      if (onenrm)
        kase1 = 1;
      else
        kase1 = 2;

      // kd is the 0-based row of AB that holds the first multiplier below the diagonal. The
      // diagonal of U sits at row kl+ku, so the multipliers start one row lower.
      kd = kl + ku + 1;
      lnoti = kl > 0;

      kase = 0;
      while (true)
      {
        // Reverse-communication norm estimator. Each pass fills work[0..n) with a vector and sets
        // kase. The loop must apply the requested solve in place and call again until kase comes
        // back as 0, at which point ainvnm holds the estimate of norm(inv(A)).
        O(n, work.From(n), work, ref ainvnm, ref kase, isave);
        if (kase == 0)
          break;
        // kase1 picks which kase means "apply inv(A)". For the one-norm that is kase 1; for the
        // infinity-norm the roles swap, because norm_inf(inv(A)) = norm_1(inv(A)^H).
        if (kase == kase1)
        {
          //              Multiply by inv(L).
          if (lnoti)
          {
            for (j = 0; j <= n - 2; j++)
            {
              lm = Math.Min(kl, (n - j - 1));
              // ipiv holds 1-based row numbers, so subtract one before indexing work. The swap
              // must happen before the update, replaying the row order used during the
              // factorization.
              jp = ipiv[j] - 1;
              Complex<double> temp = work[jp];
              if (jp != j)
              {
                work[jp] = work[j];
                work[j] = temp;
              }

              // Applies the multipliers of column j to the lm entries below j. lm shrinks near the
              // end, e.g. n = 5, kl = 2, j = 3 gives lm = 1.
              all.MultiplyAndAddInPlace(lm, -temp, ab.ColumnFrom(kd, j), work.From(j + 1));
            }
          }
          //              Multiply by inv(U).
          O(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, normIn, n, kl + ku, ab, work, out scale, rwork, out info);
        }
        else
        {
          //              Multiply by inv(U').
          O(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, normIn, n, kl + ku, ab, work, out scale, rwork, out info);
          if (lnoti)
          {
            // Solving with L^H runs the forward steps in reverse. Each update uses entries already
            // final below j, and each interchange is undone after its column's update.
            for (j = n - 2; j >= 0; j--)
            {
              lm = Math.Min(kl, (n - j - 1));

              work[j] -= all.ConjugateDotProduct(lm, ab.ColumnFrom(kd, j), work.From(j + 1));

              jp = ipiv[j] - 1;
              if (jp != j)
              {
                Complex<double> t9 = work[jp];
                work[jp] = work[j];
                work[j] = t9;
              }
            }

          }
        }
        //           Divide X by 1/SCALE if doing so will not cause overflow.
        normIn = MatrixNorm.OneNorm;
        // The triangular solve scaled the vector by scale to avoid overflow. The estimate is
        // divided back by that factor only if the largest entry stays representable.
        if (scale != 1.0)
        {
          ix = all.AbsoluteMaxIndex(n, work);
          // Dividing by scale here would overflow, or scale is zero (exactly singular U). Leaving
          // early keeps rcond = 0, meaning the matrix is treated as singular to working precision.
          if (scale < cabs1(work[ix]) * smlnum || scale == 0.0)
          {
            return;
          }

          O(n, scale, work);
        }
      }
      //     Compute the estimate of the reciprocal condition number.
      if (ainvnm != 0.0)
        rcond = (1.0 / ainvnm) / anorm;
    }

    #endregion

    #endregion

    /*
    * -- LAPACK routine (version 3.2) --
    * ..
    * .. Scalar Arguments ..
    INTEGER            INFO, KL, KU, LDAB, M, N
    * ..
    * .. Array Arguments ..
    INTEGER            IPIV( * )
    COMPLEX*16         AB( LDAB, * )
    * ..
    *
    *  Purpose
    *  =======
    *
    *  ZGBTF2 computes an LU factorization of a complex m-by-n band matrix A
    *  using partial pivoting with row interchanges.
    *
    *  This is the unblocked version of the algorithm, calling Level 2 BLAS.
    *
    *  Arguments
    *  =========
    *
    *  M       (input) INTEGER
    *          The number of rows of the matrix A.  M >= 0.
    *
    *  N       (input) INTEGER
    *          The number of columns of the matrix A.  N >= 0.
    *
    *  KL      (input) INTEGER
    *          The number of subdiagonals within the band of A.  KL >= 0.
    *
    *  KU      (input) INTEGER
    *          The number of superdiagonals within the band of A.  KU >= 0.
    *
    *  AB      (input/output) COMPLEX*16 array, dimension (LDAB,N)
    *          On entry, the matrix A in band storage, in rows KL+1 to
    *          2*KL+KU+1; rows 1 to KL of the array need not be set.
    *          The j-th column of A is stored in the j-th column of the
    *          array AB as follows:
    *          AB(kl+ku+1+i-j,j) = A(i,j) for max(1,j-ku)<=i<=min(m,j+kl)
    *
    *          On exit, details of the factorization: U is stored as an
    *          upper triangular band matrix with KL+KU superdiagonals in
    *          rows 1 to KL+KU+1, and the multipliers used during the
    *          factorization are stored in rows KL+KU+2 to 2*KL+KU+1.
    *          See below for further details.
    *
    *  LDAB    (input) INTEGER
    *          The leading dimension of the array AB.  LDAB >= 2*KL+KU+1.
    *
    *  IPIV    (output) INTEGER array, dimension (min(M,N))
    *          The pivot indices; for 1 <= i <= min(M,N), row i of the
    *          matrix was interchanged with row IPIV(i).
    *
    *  INFO    (output) INTEGER
    *          = 0: successful exit
    *          < 0: if INFO = -i, the i-th argument had an illegal value
    *          > 0: if INFO = +i, U(i,i) is exactly zero. The factorization
    *               has been completed, but the factor U is exactly
    *               singular, and division by zero will occur if it is used
    *               to solve a system of equations.
    *
    *  Further Details
    *  ===============
    *
    *  The band storage scheme is illustrated by the following example, when
    *  M = N = 6, KL = 2, KU = 1:
    *
    *  On entry:                       On exit:
    *
    *      *    *    *    +    +    +       *    *    *   u14  u25  u36
    *      *    *    +    +    +    +       *    *   u13  u24  u35  u46
    *      *   a12  a23  a34  a45  a56      *   u12  u23  u34  u45  u56
    *     a11  a22  a33  a44  a55  a66     u11  u22  u33  u44  u55  u66
    *     a21  a32  a43  a54  a65   *      m21  m32  m43  m54  m65   *
    *     a31  a42  a53  a64   *    *      m31  m42  m53  m64   *    *
    *
    *  Array elements marked * are not used by the routine; elements marked
    *  + need not be set on entry, but are required by the routine to store
    *  elements of U because of fill-in resulting from the row interchanges.
    *
    *  =====================================================================
    */
    #region General Band Matrix

    public static void AB(int m, int n, int kl, int ku, Array2D<Complex<double>> ab, Array1D<int> ipiv, out int info)
    {
      // Unblocked banded LU with partial pivoting. AB must hold kl extra rows above the band so
      // that row interchanges have space for fill-in in U.
      info = 0;
      var all = CoreImplementations<double>.LinearAlgebra;
      int j;
      int jp;
      int ju;
      int km;
      int kv;
      Complex<double> one = Complex<double>.One;
      var zero = Complex<double>.Zero;
      int ldab = ab.LeadingDimension;
      // kv + 1 is the 0-based row of the diagonal in band storage, so ab[kv + 1, j] is A(j, j).
      // The check below is equivalent to ldab >= 2*kl + ku + 1.
      kv = ku + kl - 1;
      info = 0;
      if (m < 0)
      {
        info = -1;
      }
      else if (n < 0)
      {
        info = -2;
      }
      else if (kl < 0)
      {
        info = -3;
      }
      else if (ku < 0)
      {
        info = -4;
      }
      else if (ldab < kl + kv + 2)
      {
        info = -6;
      }

      if (info != 0)
      {
        ManagedLapack.ReportError("ZGBTF2", -info);
        return;
      }
      //     Quick return if possible
      if (m == 0 || n == 0)
      {
        return;
      }
      //     Set fill-in elements in columns KU+2 to KV to zero.
      for (j = ku + 1; j < System.Math.Min(kv + 1, n); j++)
      {
        Array1D<Complex<double>> v = ab.Column(j);
        // The upper kl rows of these early columns may hold garbage on entry. Fill-in from later
        // interchanges lands there, so they must start at zero.
        VectorOperations.SetValue(kl - (kv - j) - 1, zero, v.From(kv - j + 1));
      }
      //
      //     Gaussian elimination with partial pivoting
      //
      //     JU is the index of the last column affected by the current
      //     stage of the factorization
      //
      ju = 1;

      for (j = 0; j < System.Math.Min(m, n); j++)
      {
        //        Set fill-in elements in column J+KV to zero
        if (j + kv + 2 <= n)
        {
          // Column j + kv + 1 is the first column that pivoting at stage j can spill into. Its
          // fill-in rows are cleared just before they can be touched.
          VectorOperations.SetValue(kl, zero, ab.Column(j + kv + 1));
        }
        //
        //        Find pivot and test for singularity. KM is the number of
        //        subdiagonal elements in the current column.
        //
        km = Math.Min(kl, m - j - 1);
        // jp is 1-based relative to the diagonal: 1 means the diagonal itself, 2 the first
        // subdiagonal, and so on. It searches km + 1 entries, fewer near the bottom edge.
        jp = all.AbsoluteMaxIndex(km + 1, ab.ColumnFrom(kv + 1, j)) + 1;
        // Stored 1-based as an absolute row number. For example, j = 4 and jp = 3 give ipiv[4] =
        // 7, i.e. row 5 swapped with row 7 in 1-based terms.
        ipiv[j] = jp + j;

        if (ab[kv + jp, j] != zero)
        {
          //
          //           Update JU, the index of the last column affected by the
          //           pivot interchange
          //
          ju = Math.Max(ju, Math.Min(j + ku + jp, n));
          //           Apply interchange to columns J to JU
          if (jp != 1)
          {
            // A stride of ldab - 1 walks along one row of A in band storage, moving right one
            // column and up one storage row each step.
            all.Swap(ju - j, ab.VectorFrom(kv + jp, j, ldab - 1), ab.VectorFrom(kv + 1, j, ldab - 1));
          }

          if (km > 0)
          {
            //  Compute multipliers
            all.MultiplyInPlace(km, ComplexDoubleOperations.Divide(one, ab[kv + 1, j]), ab.ColumnFrom(kv + 2, j));
            //           Update trailing submatrix within the band
            if (ju > j + 1)
            {
              // Rank-one update of the trailing block with the multipliers and the pivot row. It
              // is limited to columns up to ju, since columns beyond ju are untouched by this
              // stage.
              all.RankUpdate(km, ju - j - 1, -one, ab.ColumnFrom(kv + 2, j), ab.VectorFrom(kv, j + 1, ldab - 1), ab.From(kv + 1, j + 1, ldab - 1));
            }
          }
        }
        else if (info == 0)
        {
          //
          //           If pivot is zero, set INFO to the index of the pivot
          //           unless a zero pivot has already been found.
          //
          info = j + 1;
        }
      }
    }

    #endregion

    #region General Tall Matrix

    /*
    * -- LAPACK routine (version 3.2) --
    * ..
    * .. Scalar Arguments ..
    LOGICAL            LQUERY
    INTEGER            INFO, LDA, LWORK, M, N
    * ..
    * .. Array Arguments ..
    INTEGER            JPVT( * )
    DOUBLE PRECISION   RWORK( * )
    COMPLEX*16         A( LDA, * ), TAU( * ), WORK( * )
    * ..
    *
    *  Purpose
    *  =======
    *
    *  ZGEQP3 computes a QR factorization with column pivoting of a
    *  matrix A:  A*P = Q*R  using Level 3 BLAS.
    *
    *  Arguments
    *  =========
    *
    *  M       (input) INTEGER
    *          The number of rows of the matrix A. M >= 0.
    *
    *  N       (input) INTEGER
    *          The number of columns of the matrix A. N >= 0.
    *
    *  A       (input/output) COMPLEX*16 array, dimension (LDA,N)
    *          On entry, the M-by-N matrix A.
    *          On exit, the upper triangle of the array contains the
    *          min(M,N)-by-N upper trapezoidal matrix R; the elements below
    *          the diagonal, together with the array TAU, represent the
    *          unitary matrix Q as a product of min(M,N) elementary
    *          reflectors.
    *
    *  LDA     (input) INTEGER
    *          The leading dimension of the array A. LDA >= max(1,M).
    *
    *  JPVT    (input/output) INTEGER array, dimension (N)
    *          On entry, if JPVT(J).ne.0, the J-th column of A is permuted
    *          to the front of A*P (a leading column); if JPVT(J)=0,
    *          the J-th column of A is a free column.
    *          On exit, if JPVT(J)=K, then the J-th column of A*P was the
    *          the K-th column of A.
    *
    *  TAU     (output) COMPLEX*16 array, dimension (min(M,N))
    *          The scalar factors of the elementary reflectors.
    *
    *  WORK    (workspace/output) COMPLEX*16 array, dimension (MAX(1,LWORK))
    *          On exit, if INFO=0, WORK(1) returns the optimal LWORK.
    *
    *  LWORK   (input) INTEGER
    *          The dimension of the array WORK. LWORK >= N+1.
    *          For optimal performance LWORK >= ( N+1 )*NB, where NB
    *          is the optimal blocksize.
    *
    *          If LWORK = -1, then a workspace query is assumed; the routine
    *          only calculates the optimal size of the WORK array, returns
    *          this value as the first entry of the WORK array, and no error
    *          message related to LWORK is issued by XERBLA.
    *
    *  RWORK   (workspace) DOUBLE PRECISION array, dimension (2*N)
    *
    *  INFO    (output) INTEGER
    *          = 0: successful exit
    *          < 0: if INFO = -i, the i-th argument had an illegal value
    *
    *  =====================================================================
    */

    public static void O(int m, int n, Array2D<Complex<double>> a, Array1D<int> jpvt, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, Array1D<double> rwork, out int info)
    {
      // QR with column pivoting. Columns flagged nonzero in jpvt are moved to the front and
      // factored without pivoting. The remaining free columns are then factored with norm-based
      // pivoting, in blocks when the workspace allows.
      info = 0;
      var all = CoreImplementations<double>.LinearAlgebra;
      bool lquery;
      int fjb;
      int iws = 0;
      int j;
      int jb;
      int lwkopt = 0;
      int minmn = 0;
      int minws;
      int na;
      int nb;
      int nbmin;
      int nfxd;
      int nx;
      int sm;
      int sminmn;
      int sn;
      int topbmn;
      int lda = a.LeadingDimension;
      info = 0;
      lquery = (lwork == -1);
      if (m < 0)
      {
        info = -1;
      }
      else if (n < 0)
      {
        info = -2;
      }
      else if (lda < System.Math.Max(1, m))
      {
        info = -4;
      }

      if (info == 0)
      {
        minmn = Math.Min(m, n);
        if (minmn == 0)
        {
          iws = 1;
          lwkopt = 1;
        }
        else
        {
          // n + 1 is the least workspace that works at all. The optimum is (n + 1) * nb, e.g. n =
          // 10, nb = 32 gives 352.
          iws = n + 1;
          nb = AB(1, "ZGEQRF", " ", m, n, -1, -1);
          lwkopt = (n + 1) * nb;
        }

        // This is written before the lwork check, so a workspace query (lwork = -1) gets the size
        // back even though nothing else runs.
        work[0] = new Complex<double>(lwkopt);

        if ((lwork < iws) && (!lquery))
        {
          info = -8;
        }
      }

      if (info != 0)
      {
        ManagedLapack.ReportError("ZGEQP3", -info);
        return;
      }
      if (lquery)
        return;

      nfxd = 0;
      for (j = 0; j < n; j++)
      {
        // Moves each flagged column to the next leading slot. From here on jpvt records the
        // 1-based original column now at each position.
        if (jpvt[j] != 0)
        {
          if (j != nfxd)
          {
            all.Swap(m, a.Column(j), a.Column(nfxd));
            jpvt[j] = jpvt[nfxd];
            jpvt[nfxd] = j + 1;
          }
          else
          {
            jpvt[j] = j + 1;
          }
          nfxd++;
        }
        else
        {
          jpvt[j] = j + 1;
        }
      }
      // From here nfxd is the 0-based index of the last fixed column, so nfxd + 1 is the count of
      // fixed columns.
      nfxd--;
      if (nfxd + 1 > 0)
      {
        na = Math.Min(m, nfxd + 1);
        AB(m, na, a, tau, work, lwork, out info);
        // The inner call reports its own workspace need in work[0]. Keep the largest need seen.
        iws = Math.Max(iws, (int)work[0].Re);

        if (na < n)
        {
          // Applies Q^H from the fixed-column QR to the free columns so they are expressed in the
          // new basis before pivoting.
          O(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, m, n - na, na, a, tau, a.From(0, na), work, lwork, out info);
          iws = Math.Max(iws, (int)work[0].Re);
        }
      }
      if (nfxd + 1 < minmn)
      {
        sm = m - nfxd - 1;
        sn = n - nfxd - 1;
        sminmn = minmn - nfxd - 1;
        nb = AB(1, "ZGEQRF", " ", sm, sn, -1, -1);
        nbmin = 2;

        nx = 0;
        if ((nb > 1) && (nb < sminmn))
        {
          nx = Math.Max(0, AB(3, "ZGEQRF", " ", sm, sn, -1, -1));
          if (nx < sminmn)
          {
            minws = (sn + 1) * nb;
            iws = Math.Max(iws, minws);
            if (lwork < minws)
            {
              // When lwork is too small for the chosen block size, nb is shrunk to what fits. If
              // it drops below nbmin, the code falls back to the unblocked path.
              nb = lwork / (sn + 1);
              nbmin = Math.Max(2, AB(2, "ZGEQRF", " ", sm, sn, -1, -1));
            }
          }
        }

        for (j = nfxd + 1; j < n; j++)
        {
          // Partial column norms of the free part. The copy in the upper half keeps the reference
          // norm used when the downdated norms lose accuracy and must be recomputed.
          rwork[j] = all.TwoNorm(sm, a.ColumnFrom(nfxd + 1, j));
          rwork[n + j] = rwork[j];
        }

        if ((nb >= nbmin) && (nb < sminmn) && (nx < sminmn))
        {
          j = nfxd + 1;
          topbmn = minmn - nx;
          while (j < topbmn)
          {
            jb = Math.Min(nb, (topbmn - j));
            O(m, n - j, j, jb, out fjb, a.From(0, j), jpvt.From(j), tau.From(j), rwork.From(j), rwork.From(n + j), work.From(0), work.AsArray2DFrom(jb, n - j));
            // fjb may be less than jb: the block step can stop early when norm downdating becomes
            // unreliable. Advance by what was actually factored.
            j += fjb;
          }
        }
        else
        {
          j = nfxd + 1;
        }

        if (j < minmn)
        {
          // Finishes the remaining columns, or all free columns when blocking is not used, with
          // the unblocked pivoted step.
          O(m, n - j, j, a.From(0, j), jpvt.From(j), tau.From(j), rwork.From(j), rwork.From(n + j), work.From(0));
        }
      }
      // Inner calls overwrote work[0], so the optimal size is restored for the caller.
      work[0] = new Complex<double>(lwkopt);
    }
    #endregion

    #region Upper Triangular Matrix

    /*
    * -- LAPACK routine (version 3.2) --
    * ..
    * .. Scalar Arguments ..
    INTEGER            INFO, LDA, M, N
    * ..
    * .. Array Arguments ..
    COMPLEX*16         A( LDA, * ), TAU( * ), WORK( * )
    * ..
    *
    *  Purpose
    *  =======
    *
    *  ZGERQ2 computes an RQ factorization of a complex m by n matrix A:
    *  A = R * Q.
    *
    *  Arguments
    *  =========
    *
    *  M       (input) INTEGER
    *          The number of rows of the matrix A.  M >= 0.
    *
    *  N       (input) INTEGER
    *          The number of columns of the matrix A.  N >= 0.
    *
    *  A       (input/output) COMPLEX*16 array, dimension (LDA,N)
    *          On entry, the m by n matrix A.
    *          On exit, if m <= n, the upper triangle of the subarray
    *          A(1:m,n-m+1:n) contains the m by m upper triangular matrix R;
    *          if m >= n, the elements on and above the (m-n)-th subdiagonal
    *          contain the m by n upper trapezoidal matrix R; the remaining
    *          elements, with the array TAU, represent the unitary matrix
    *          Q as a product of min(m,n) elementary reflectors (see Further
    *          Details).
    *
    *  LDA     (input) INTEGER
    *          The leading dimension of the array A.  LDA >= max(1,M).
    *
    *  TAU     (output) COMPLEX*16 array, dimension (min(M,N))
    *          The scalar factors of the elementary reflectors (see Further
    *          Details).
    *
    *  WORK    (workspace) COMPLEX*16 array, dimension (M)
    *
    *  INFO    (output) INTEGER
    *          = 0: successful exit
    *          < 0: if INFO = -i, the i-th argument had an illegal value
    */

    public static void BB(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, out int info)
    {
      // Unblocked RQ factorization. It works from the bottom row up, each reflector zeroing a row
      // to the left of its diagonal entry, which lies at column n - k + i.
      info = 0;
      Complex<double> one = Complex<double>.One;
      int i;
      int k = Math.Min(m, n);
      Complex<double> alpha = Complex<double>.Zero;

      int lda = a.LeadingDimension;
      info = 0;
      if (m < 0)
      {
        info = -1;
      }
      else if (n < 0)
      {
        info = -2;
      }
      else if (lda < System.Math.Max(1, m))
      {
        info = -4;
      }
      if (info != 0)
      {
        ManagedLapack.ReportError("ZGERQ2", -info);
        return;
      }

      for (i = k - 1; i >= 0; i--)
      {
        //
        //        Generate elementary reflector H(k-m+i) to annihilate
        //        A(k-m+i,1:n-k+i-1)
        //
        ftz(n - k + i + 1, a.Row(m - k + i));
        alpha = a[m - k + i, n - k + i];
        Z(n - k + i + 1, ref alpha, a.Row(m - k + i), out tau.Values[tau.GetIndex(i)]);
        // The diagonal is set to one temporarily so the stored row can serve as the reflector
        // vector v with its last entry equal to 1. The restore below must follow the application.
        a[m - k + i, n - k + i] = one;
        //        Apply H(k-m+i) to A(1:k-m+i-1,1:n-k+i)
        O(MatrixOperationSide.Right, m - k + i, n - k + i + 1, a.Row(m - k + i), tau[i], a, work);

        a[m - k + i, n - k + i] = alpha;
        ftz(n - k + i, a.Row(m - k + i));
      }
    }

    /*
    * -- LAPACK routine (version 3.2) --
    * ..
    * .. Scalar Arguments ..
    LOGICAL            LQUERY
    INTEGER            INFO, LDA, LWORK, M, N
    * ..
    * .. Array Arguments ..
    COMPLEX*16         A( LDA, * ), TAU( * ), WORK( * )
    * ..
    *
    *  Purpose
    *  =======
    *
    *  ZGERQF computes an RQ factorization of a complex M-by-N matrix A:
    *  A = R * Q.
    *
    *  Arguments
    *  =========
    *
    *  M       (input) INTEGER
    *          The number of rows of the matrix A.  M >= 0.
    *
    *  N       (input) INTEGER
    *          The number of columns of the matrix A.  N >= 0.
    *
    *  A       (input/output) COMPLEX*16 array, dimension (LDA,N)
    *          On entry, the M-by-N matrix A.
    *          On exit,
    *          if m <= n, the upper triangle of the subarray
    *          A(1:m,n-m+1:n) contains the M-by-M upper triangular matrix R;
    *          if m >= n, the elements on and above the (m-n)-th subdiagonal
    *          contain the M-by-N upper trapezoidal matrix R;
    *          the remaining elements, with the array TAU, represent the
    *          unitary matrix Q as a product of min(m,n) elementary
    *          reflectors (see Further Details).
    *
    *  LDA     (input) INTEGER
    *          The leading dimension of the array A.  LDA >= max(1,M).
    *
    *  TAU      (output) COMPLEX*16 array, dimension (min(M,N))
    *          The scalar factors of the elementary reflectors (see Further
    *          Details).
    *
    *  WORK    (workspace/output) COMPLEX*16 array, dimension (MAX(1,LWORK))
    *          On exit, if INFO = 0, WORK(1) returns the optimal LWORK.
    *
    *  LWORK   (input) INTEGER
    *          The dimension of the array WORK.  LWORK >= max(1,M).
    *          For optimum performance LWORK >= M*NB, where NB is
    *          the optimal blocksize.
    *
    *          If LWORK = -1, then a workspace query is assumed; the routine
    *          only calculates the optimal size of the WORK array, returns
    *          this value as the first entry of the WORK array, and no error
    *          message related to LWORK is issued by XERBLA.
    *
    *  INFO    (output) INTEGER
    *          = 0:  successful exit
    *          < 0:  if INFO = -i, the i-th argument had an illegal value
    *
    *  Further Details
    *  ===============
    *
    *  The matrix Q is represented as a product of elementary reflectors
    *
    *     Q = H(1)**H H(2)**H . . . H(k)**H, where k = min(m,n).
    *
    *  Each H(i) has the form
    *
    *     H(i) = I - tau * v * v**H
    *
    *  where tau is a complex scalar, and v is a complex vector with
    *  v(n-k+i+1:n) = 0 and v(n-k+i) = 1; conjg(v(1:n-k+i-1)) is stored on
    *  exit in A(m-k+i,1:n-k+i-1), and tau in TAU(i).
    */

    public static void BB(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, out int info)
    {
      // Blocked RQ. Blocks of nb rows are processed from the bottom up, and whatever remains at
      // the top is factored unblocked.
      info = 0;
      bool lquery;
      int i;
      int ib;
      int iinfo;
      int iws;
      int k = 0;
      int ki;
      int kk;
      int ldwork = 0;
      int lwkopt;
      int mu;
      int nb = 0;
      int nbmin;
      int nu;
      int nx;
      int lda = a.LeadingDimension;
      info = 0;
      lquery = (lwork == -1);
      if (m < 0)
      {
        info = -1;
      }
      else if (n < 0)
      {
        info = -2;
      }
      else if (lda < System.Math.Max(1, m))
      {
        info = -4;
      }
      //     Determine the block size.
      if (info == 0)
      {
        k = Math.Min(m, n);
        if (k == 0)
        {
          lwkopt = 1;
        }
        else
        {
          nb = AB(1, "ZGERQF", " ", m, n, -1, -1);
          lwkopt = m * nb;
        }

        work[0] = new Complex<double>(lwkopt);

        if ((lwork < System.Math.Max(1, m)) && (!lquery))
        {
          info = -7;
        }
      }
      if (info != 0)
      {
        ManagedLapack.ReportError("ZGERQF", -info);
        return;
      }
      else if (lquery)
        return;

      //     Quick return if possible
      if (k == 0)
        return;

      nbmin = 2;
      nx = 1;
      // The unblocked code needs m workspace entries. Blocking needs m * nb: nb columns for the
      // triangular factor T and the rest for applying the block.
      iws = m;
      if ((nb > 1) && (nb < k))
      {
        nx = Math.Max(0, AB(3, "ZGERQF", " ", m, n, -1, -1));
        if (nx < k)
        {
          ldwork = m;
          iws = ldwork * nb;
          if (lwork < iws)
          {
            nb = lwork / ldwork;
            nbmin = Math.Max(2, AB(2, "ZGERQF", " ", m, n, -1, -1));
          }
        }
      }
      if ((nb >= nbmin) && (nb < k) && (nx < k))
      {
        //
        //        Use blocked code initially.
        //        The last kk rows are handled by the block method.
        //
        ki = (k - nx - 1) / nb * nb;
        kk = Math.Min(k, ki + nb);
        i = k - kk + ki;
        while (-nb > 0 ? i <= k - kk : i >= k - kk)
        {
          //           Compute the RQ factorization of the current block
          ib = Math.Min(k - i, nb);
          BB(ib, n - k + i + ib, a.From(m - k + i, 0), tau.From(i), work, out iinfo);
          // The top block has no rows above it to update, so forming T is skipped.
          if (m - k + i + 1 > 1)
          {
            //
            //              Form the triangular factor of the block reflector
            //              H = H(i+ib-1) . . . H(i+1) H(i)
            //
            O('B', 'R', n - k + i + ib, ib, a.From(m - k + i, 0), tau.From(i), work.AsArray2DFrom(0, ldwork));

            //              Apply H to the leading rows of A from the right
            O(MatrixOperationSide.Right, TransposeOperation.None, 'B', 'R', m - k + i, n - k + i + ib, ib, a.From(m - k + i, 0), work.AsArray2DFrom(0, ldwork), a, work.AsArray2DFrom(ib, ldwork));
          }
          i -= nb;
        }
        // After the loop i is one step past the last block. For the example above i = -28, so mu =
        // m - k + 4, covering the leading rows left to the unblocked code.
        mu = m - k + i + nb;
        nu = n - k + i + nb;
      }
      else
      {
        mu = m;
        nu = n;
      }
      //     Use unblocked code to factor the last or only block.
      if (mu > 0 && nu > 0)
      {
        BB(mu, nu, a, tau, work, out iinfo);
      }

      // Reports the workspace size actually assumed, m * nb in the blocked case, or m otherwise.
      work[0] = new Complex<double>(iws);
    }
    #endregion

    #region Lower Triangular Matrix

    /*
    * -- LAPACK routine (version 3.2) --
    * ..
    * .. Scalar Arguments ..
    INTEGER            INFO, LDA, M, N
    * ..
    * .. Array Arguments ..
    COMPLEX*16         A( LDA, * ), TAU( * ), WORK( * )
    * ..
    *
    *  Purpose
    *  =======
    *
    *  ZGEQL2 computes a QL factorization of a complex m by n matrix A:
    *  A = Q *( 0 ).
    *               ( L )
    *
    *  Arguments
    *  =========
    *
    *  M       (input) INTEGER
    *          The number of rows of the matrix A.  M >= 0.
    *
    *  N       (input) INTEGER
    *          The number of columns of the matrix A.  N >= 0.
    *
    *  A       (input/output) COMPLEX*16 array, dimension (LDA,N)
    *          On entry, the m by n matrix A.
    *          On exit, if m >= n, the lower triangle of the subarray
    *          A(m-n+1:m,1:n) contains the n by n lower triangular matrix L;
    *          if m <= n, the elements on and below the (n-m)-th
    *          superdiagonal contain the m by n lower trapezoidal matrix L;
    *          the remaining elements, with the array TAU, represent the
    *          unitary matrix Q as a product of elementary reflectors
    *          (see Further Details).
    *
    *  LDA     (input) INTEGER
    *          The leading dimension of the array A.  LDA >= max(1,M).
    *
    *  TAU     (output) COMPLEX*16 array, dimension (min(M,N))
    *          The scalar factors of the elementary reflectors (see Further
    *          Details).
    *
    *  WORK    (workspace) COMPLEX*16 array, dimension (N)
    *
    *  INFO    (output) INTEGER
    *          = 0: successful exit
    *          < 0: if INFO = -i, the i-th argument had an illegal value
    */

    public static void CB(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, out int info)
    {
      // Unblocked QL factorization. It works from the last column leftward, each reflector zeroing
      // a column above its diagonal entry, which lies at row m - k + i.
      info = 0;
      Complex<double> one = Complex<double>.One;
      int i;
      int k = Math.Min(m, n);
      Complex<double> alpha = Complex<double>.Zero;

      int lda = a.LeadingDimension;
      info = 0;
      if (m < 0)
      {
        info = -1;
      }
      else if (n < 0)
      {
        info = -2;
      }
      else if (lda < System.Math.Max(1, m))
      {
        info = -4;
      }
      if (info != 0)
      {
        ManagedLapack.ReportError("ZGEQL2", -info);
        return;
      }

      for (i = k - 1; i >= 0; i--)
      {
        //
        //        Generate elementary reflector H(i) to annihilate
        //        A(1:m-k+i-1,n-k+i)
        //
        alpha = a[m - k + i, n - k + i];
        Z(m - k + i + 1, ref alpha, a.Column(n - k + i), out tau.Values[tau.GetIndex(i)]);
        // The diagonal is set to one temporarily so the column can act as v with v(last) = 1. It
        // is restored after H(i)^H is applied to the columns on the left.
        a[m - k + i, n - k + i] = one;
        //        Apply H(i)' to A(1:m-k+i,1:n-k+i-1) from the left
        O(MatrixOperationSide.Left, m - k + i + 1, n - k + i, a.Column(n - k + i), Complex<double>.Conjugate(tau[i]), a, work);
        a[m - k + i, n - k + i] = alpha;
      }
    }

    /*
    * -- LAPACK routine (version 3.2) --
    * ..
    * .. Scalar Arguments ..
    LOGICAL            LQUERY
    INTEGER            INFO, LDA, LWORK, M, N
    * ..
    * .. Array Arguments ..
    COMPLEX*16         A( LDA, * ), TAU( * ), WORK( * )
    * ..
    *
    *  Purpose
    *  =======
    *
    *  ZGEQLF computes a QL factorization of a complex M-by-N matrix A:
    *  A = Q * L.
    *
    *  Arguments
    *  =========
    *
    *  M       (input) INTEGER
    *          The number of rows of the matrix A.  M >= 0.
    *
    *  N       (input) INTEGER
    *          The number of columns of the matrix A.  N >= 0.
    *
    *  A       (input/output) COMPLEX*16 array, dimension (LDA,N)
    *          On entry, the M-by-N matrix A.
    *          On exit,
    *          if m >= n, the lower triangle of the subarray
    *          A(m-n+1:m,1:n) contains the N-by-N lower triangular matrix L;
    *          if m <= n, the elements on and below the (n-m)-th
    *          superdiagonal contain the M-by-N lower trapezoidal matrix L;
    *          the remaining elements, with the array TAU, represent the
    *          unitary matrix Q as a product of min(m,n) elementary
    *          reflectors (see Further Details).
    *
    *  LDA     (input) INTEGER
    *          The leading dimension of the array A.  LDA >= max(1,M).
    *
    *  TAU     (output) COMPLEX*16 array, dimension (min(M,N))
    *          The scalar factors of the elementary reflectors (see Further
    *          Details).
    *
    *  WORK    (workspace/output) COMPLEX*16 array, dimension (MAX(1,LWORK))
    *          On exit, if INFO = 0, WORK(1) returns the optimal LWORK.
    *
    *  LWORK   (input) INTEGER
    *          The dimension of the array WORK.  LWORK >= max(1,N).
    *          For optimum performance LWORK >= N*NB, where NB is the
    *          optimal blocksize.
    *
    *          If LWORK = -1, then a workspace query is assumed; the routine
    *          only calculates the optimal size of the WORK array, returns
    *          this value as the first entry of the WORK array, and no error
    *          message related to LWORK is issued by XERBLA.
    *
    *  INFO    (output) INTEGER
    *          = 0:  successful exit
    *          < 0:  if INFO = -i, the i-th argument had an illegal value
    *
    *  Further Details
    *  ===============
    *
    *  The matrix Q is represented as a product of elementary reflectors
    *
    *     Q = H(k) . . . H(2) H(1), where k = min(m,n).
    *
    *  Each H(i) has the form
    *
    *     H(i) = I - tau * v * v'
    *
    *  where tau is a complex scalar, and v is a complex vector with
    *  v(m-k+i+1:m) = 0 and v(m-k+i) = 1; v(1:m-k+i-1) is stored on exit in
    *  A(1:m-k+i-1,n-k+i), and tau in TAU(i).
    */

    public static void CB(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, out int info)
    {
      // Blocked QL. It mirrors the blocked RQ routine with columns in place of rows, and its
      // workspace is sized by n.
      info = 0;
      bool lquery;
      int i;
      int ib;
      int iinfo;
      int iws;
      int k = 0;
      int ki;
      int kk;
      int ldwork = 0;
      int lwkopt;
      int mu;
      int nb = 0;
      int nbmin;
      int nu;
      int nx;
      int lda = a.LeadingDimension;
      info = 0;
      lquery = (lwork == -1);
      if (m < 0)
      {
        info = -1;
      }
      else if (n < 0)
      {
        info = -2;
      }
      else if (lda < System.Math.Max(1, m))
      {
        info = -4;
      }
      if (info == 0)
      {
        k = Math.Min(m, n);
        if (k == 0)
        {
          lwkopt = 1;
        }
        else
        {
          nb = AB(1, "ZGEQLF", " ", m, n, -1, -1);
          lwkopt = n * nb;
        }

        work[0] = new Complex<double>(lwkopt);

        if ((lwork < System.Math.Max(1, n)) && (!lquery))
        {
          info = -7;
        }
      }
      if (info != 0)
      {
        ManagedLapack.ReportError("ZGEQLF", -info);
        return;
      }
      if (lquery)
        return;

      //     Quick return if possible
      if (k == 0)
        return;

      nbmin = 2;
      nx = 1;
      iws = n;
      if ((nb > 1) && (nb < k))
      {
        nx = Math.Max(0, AB(3, "ZGEQLF", " ", m, n, -1, -1));
        if (nx < k)
        {
          ldwork = n;
          iws = ldwork * nb;
          if (lwork < iws)
          {
            nb = lwork / ldwork;
            nbmin = Math.Max(2, AB(2, "ZGEQLF", " ", m, n, -1, -1));
          }
        }
      }
      if ((nb >= nbmin) && (nb < k) && (nx < k))
      {
        // Same block arithmetic as the RQ routine. For k = 100, nx = 10, nb = 32, blocks start at
        // columns 68, 36 and 4 (relative), and the first 4 go to the unblocked code.
        ki = (k - nx - 1) / nb * nb;
        kk = Math.Min(k, ki + nb);
        i = k - kk + ki;
        while (-nb > 0 ? i <= k - kk : i >= k - kk)
        {

          ib = Math.Min(k - i, nb);
          CB(m - k + i + ib, ib, a.From(0, n - k + i), tau.From(i), work, out iinfo);
          // The leftmost block has no columns to its left to update, so forming and applying the
          // block reflector is skipped.
          if (n - k + i + 1 > 1)
          {
            //
            //              Form the triangular factor of the block reflector
            //              H = H(i+ib-1) . . . H(i+1) H(i)
            //
            O('B', 'C', m - k + i + ib, ib, a.From(0, n - k + i), tau.From(i), work.AsArray2DFrom(0, ldwork));

            //              Apply H**H to A(1:m-k+i+ib-1,1:n-k+i-1) from the left
            O(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, 'B', 'C', m - k + i + ib, n - k + i, ib, a.From(0, n - k + i), work.AsArray2DFrom(0, ldwork), a, work.AsArray2DFrom(ib, ldwork));
          }
          i -= nb;
        }
        // i ends one step before the last block, so mu and nu cover the leading rows and columns
        // not factored in blocks.
        mu = m - k + i + nb;
        nu = n - k + i + nb;
      }
      else
      {
        mu = m;
        nu = n;
      }

      if (mu > 0 && nu > 0)
      {
        CB(mu, nu, a, tau, work, out iinfo);
      }

      work[0] = new Complex<double>(iws);
    }
    #endregion
  }
}
