/*
 * Builds or applies unitary matrices that are stored as elementary reflectors in complex
 * single-precision arrays. FB forms the rows of a unitary matrix from reflectors stored row-wise.
 * Z forms Q or P^H after a bidiagonal reduction, either by delegating to DB or FB, or by first
 * shifting the stored vectors one place. BB, AB, CB and the second BB multiply a matrix C by a
 * reflector product from the left or right, with or without conjugate transpose; the blocked
 * versions fall back to an unblocked one when the block size or workspace is too small. O chooses
 * between the Q and P paths and delegates. Every method records a failed argument check as a
 * negative info code and reports it under a LAPACK routine name; the methods that take lwork treat
 * -1 as a workspace-size query answered in work[0].
 */
namespace Extreme
{
	internal partial class FUB
	{
		/// <summary>
		/// Works on the m-by-n array a with m &lt;= n, whose first k rows hold reflector vectors
		/// with scalars in tau. Rows from KK on are handled first by one unblocked EB call. Then
		/// panels of NB rows are processed from the bottom up, each building a triangular factor in
		/// work and updating the rows below it. work[0] returns the workspace actually used (IWS).
		/// </summary>
		public static void FB(int m, int n, int k, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, int lwork, out int info)
		{
		  info = 0;
		  Extreme.Mathematics.Complex<float> ZERO = Extreme.Mathematics.Complex<float>.Zero;
		  bool LQUERY = false;
		  int I = 0;
		  int IB = 0;
		  int IINFO = 0;
		  int IWS = 0;
		  int J = 0;
		  int KI = 0;
		  int KK = 0;
		  int LDWORK = 0;
		  int LWKOPT = 0;
		  int NB = 0;
		  int NBMIN = 0;
		  int NX = 0;
		  int LDA = a.LeadingDimension;
		  info = 0;
		  // The preferred workspace is max(1,m)*NB. For example, m=100 and NB=32 give 3200. It is
		  // written to work[0] before validation, so a query that passes the checks returns this
		  // value.
		  NB = AB(1, "CUNGLQ", " ", m, n, k, -1);
		  LWKOPT = System.Math.Max(1, m) * NB;
		  work[0] = new Extreme.Mathematics.Complex<float>(LWKOPT);
		  // When lwork is -1, the arguments are still checked, but the method returns right after
		  // the checks without touching a.
		  LQUERY = lwork == -1;
		  //
		  //     Test the input arguments
		  //
		  if (m < 0)
		  {
		    info = -1;
		  }
		  else if (n < m)
		  {
		    info = -2;
		  }
		  else if (k < 0 || k > m)
		  {
		    info = -3;
		  }
		  else if (LDA < System.Math.Max(1, m))
		  {
		    info = -5;
		  }
		  else if (lwork < System.Math.Max(1, m) && ! LQUERY)
		  {
		    info = -8;
		  }
		  // The checks form an else-if chain, so only the first failing argument is reported, and
		  // its code is negated for ReportError; a is left unchanged.
		  if (info != 0)
		  {
			  Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNGLQ", - info);
			  return;
		  }
		  else if (LQUERY)
		  {
		    return;
		  }
		  //
		  //     Quick return if possible
		  //
		  if (m <= 0)
		  {
		    // Negative m was rejected above, so m is zero here and there is nothing to generate.
		    work[0] = new Extreme.Mathematics.Complex<float>(1.0F);
		    return;
		  }
		  //
		  //     Determine the block size.
		  //
		  NBMIN = 2;
		  // NX=0 and IWS=m are the unblocked defaults, used whenever the block branch below is not
		  // entered.
		  NX = 0;
		  IWS = m;
		  if (NB > 1 && NB < k)
		  {
		    //
		    //        Determine when to cross over from blocked to unblocked code.
		    //
		    NX = System.Math.Max(0, AB(3, "CUNGLQ", " ", m, n, k, -1));
		    if (NX < k)
		    {
		      //
		      //           Determine if workspace is large enough for blocked code.
		      //
		      LDWORK = m;
		      IWS = LDWORK * NB;
		      if (lwork < IWS)
		      {
		        //
		        //              Not enough workspace to use optimal NB:  reduce NB and
		        //              determine the minimum value of NB.
		        //
		        NB = lwork / LDWORK;
		        NBMIN = System.Math.Max(2, AB(2, "CUNGLQ", " ", m, n, k, -1));
		      }
		    }
		  }
		  //
		  if (NB >= NBMIN && NB < k && NX < k)
		  {
		    //
		    //        Use blocked code after the last block.
		    //        The first kk rows are handled by the block method.
		    //
		    KI = ((k - NX - 1) / NB) * NB;
		    KK = System.Math.Min(k, KI + NB);
		    //
		    //        Set A(kk+1:m,1:kk) to zero.
		    //
		    for (J = 0; J < KK; J++)
		    {
		      // The unblocked call below covers only a.From(KK, KK), so the entries below row KK
		      // and left of column KK must be set here. The panel updates later start from these
		      // zeros.
		      Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> a_col_0 = a.Column(J);
		      ETB.O<Extreme.Mathematics.Complex<float>> (m - KK, ZERO, a_col_0.From(KK));
		    }
		  }
		  else
		  {
		    // KK=0 sends the whole matrix to the single unblocked call.
		    KK = 0;
		  }
		  //
		  //     Use unblocked code for the last or only block.
		  //
		  if (KK < m)
		  {
		    // This runs on the trailing block, starting at row and column KK with tau offset KK.
		    // k-KK may be 0 when m > k; the rows past k are still passed in.
		    EB(m - KK, n - KK, k - KK, a.From(KK, KK), tau.From(KK), work, out IINFO);
		  }
		  //
		  if (KK > 0)
		  {
		    //
		    //        Use blocked code
		    //
		    I = KI;
		    while (-NB > 0 ? I <= 0 : I >= 0)
		    {
		      // Only the first panel visited can be short. For example, k=100, NX=0 and NB=32 give
		      // KI=96, and IB=min(32,4)=4.
		      IB = System.Math.Min(NB, k - I);
		      // The factor and the update are needed only if rows exist below the panel. The
		      // factor goes into work with leading dimension LDWORK, and the update gets a second
		      // view of work that starts at offset IB.
		      if (I + IB < m)
		      {
		        //
		        //           Form the triangular factor of the block reflector
		        //           H = H(i) H(i+1) . . . H(i+ib-1)
		        //
		        O('F', 'R', n - I, IB, a.From(I, I), tau.From(I), work.AsArray2DFrom(0, LDWORK));
		        //
		        //           Apply H
		        //
		        O(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, 'F', 'R', m - I - IB, n - I, IB, a.From(I, I), work.AsArray2DFrom(0, LDWORK), a.From(I + IB, I), work.AsArray2DFrom(IB, LDWORK));
		      }
		      //
		      //        Apply H to columns i:n of current block
		      //
		      EB(IB, n - I, IB, a.From(I, I), tau.From(I), work, out IINFO);
		      //
		      //        Set columns 1:i-1 of current block to zero
		      //
		      for (J = 0; J < I; J++)
		      {
		        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> a_col_0 = a.Column(J);
		        // (I+IB)-I is IB, so the IB panel rows are cleared in every column left of I.
		        ETB.O<Extreme.Mathematics.Complex<float>> ((I + IB) - I, ZERO, a_col_0.From(I));
		      }
		      // Moves to the panel above; after the panel at 0 the index goes negative and the
		      // loop ends.
		      I = I - NB;
		    }
		  }
		  //
		  work[0] = new Extreme.Mathematics.Complex<float>(IWS);
		}

		/// <summary>
		/// vect 'Q' requires m &gt;= n &gt;= min(m,k), and 'P' requires n &gt;= m &gt;= min(n,k).
		/// When k exceeds the relevant order, the stored vectors sit one column right (Q) or one
		/// row down (P) of where DB or FB expect them, so they are moved first and the generator
		/// runs on the trailing block.
		/// </summary>
		public static void Z(char vect, int m, int n, int k, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, int lwork, out int info)
		{
		  info = 0;
		  Extreme.Mathematics.Complex<float> ZERO = Extreme.Mathematics.Complex<float>.Zero, ONE = Extreme.Mathematics.Complex<float>.One;
		  bool LQUERY = false;
		  bool WANTQ = false;
		  int I = 0;
		  int IINFO = 0;
		  int J = 0;
		  int LWKOPT = 0;
		  int MN = 0;
		  int LDA = a.LeadingDimension;
		  info = 0;
		  WANTQ = vect == 'Q';
		  MN = System.Math.Min(m, n);
		  LQUERY = lwork == -1;
		  //
		  //     Test the input arguments
		  //
		  if (! WANTQ && vect != 'P')
		  {
		    info = -1;
		  }
		  else if (m < 0)
		  {
		    info = -2;
		  }
		  else if (n < 0 || (WANTQ && (n > m || n < System.Math.Min(m, k)) || ! WANTQ && (m > n || m < System.Math.Min(n, k))))
		  {
		    info = -3;
		  }
		  else if (k < 0)
		  {
		    info = -4;
		  }
		  else if (LDA < System.Math.Max(1, m))
		  {
		    info = -6;
		  }
		  else if (lwork < System.Math.Max(1, MN) && ! LQUERY)
		  {
		    info = -9;
		  }
		  // The inner query runs on every valid call, not only for lwork = -1, so LWKOPT is ready
		  // for the final write to work[0].
		  if (info == 0)
		  {
		    work[0] = new Extreme.Mathematics.Complex<float>(1.0F);
		    if (WANTQ)
		    {
		      if (m >= k)
		      {
		        // For Q the m >= k form is queried at full size, and otherwise the (m-1)-square
		        // trailing block is queried. With m <= 1 in that case, no inner query runs and
		        // work[0] stays 1.
		        DB(m, n, k, a, tau, work, -1, out IINFO);
		      }
		      else if (m > 1)
		      {
		        DB(m - 1, m - 1, m - 1, a.From(1, 1), tau, work, -1, out IINFO);
		      }
		    }
		    else
		    {
		      if (k < n)
		      {
		        // The P side mirrors the Q side: the full FB call when k < n, and the (n-1)-square
		        // block otherwise.
		        FB(m, n, k, a, tau, work, -1, out IINFO);
		      }
		      else if (n > 1)
		      {
		        FB(n - 1, n - 1, n - 1, a.From(1, 1), tau, work, -1, out IINFO);
		      }
		    }
		    // The inner query leaves its size in the real part of work[0]. It is truncated to int
		    // and raised to at least MN, the minimum accepted lwork.
		    LWKOPT = (int)(work[0].Re);
		    LWKOPT = System.Math.Max(LWKOPT, MN);
		  }
		  if (info != 0)
		  {
			  Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNGBR", - info);
			  return;
		  }
		  else if (LQUERY)
		  {
		    // A query returns the size only; a is not modified.
		    work[0] = new Extreme.Mathematics.Complex<float> (LWKOPT);
		    return;
		  }
		  //
		  //     Quick return if possible
		  //
		  if (m == 0 || n == 0)
		  {
		    // Empty input writes 1 to work[0], not LWKOPT.
		    work[0] = new Extreme.Mathematics.Complex<float>(1.0F);
		    return;
		  }
		  //
		  if (WANTQ)
		  {
		    //
		    //        Shift the vectors which define the elementary reflectors one
		    //        column to the right, and set the first row and column of Q
		    //        to those of the unit matrix
		    //
		    if (m >= k)
		    {
		      //
		      //           Generate Q(1:m,1:n)
		      //
		      DB(m, n, k, a, tau, work, lwork, out IINFO);
		    }
		    else
		    {
		      // This implements the column shift described above. It runs from J=m-1 down to 1, so
		      // column J-1 is still unchanged when it is used as the source for column J. For
		      // example, with m=4, J=1 takes rows 2..3 of column 0.
		      for (J = m - 1; J >= 1; J--)
		      {
		        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> a_col_0 = a.Column(J);
		        a[0, J] = ZERO;
		        ETB.O<Extreme.Mathematics.Complex<float>> (m - J - 1, a.ColumnFrom(J + 1, J - 1), a_col_0.From(J + 1));
		      }
		      // Column 0 becomes e1, which pairs with the a[0,J]=ZERO writes above to give the
		      // unit first row and column.
		      a[0, 0] = ONE;
		      ETB.O<Extreme.Mathematics.Complex<float>> (m - 1, ZERO, a.ColumnFrom(1, 0));
		      //
		      if (m > 1)
		      {
		        //
		        //              Generate Q(2:m,2:m)
		        //
		        DB(m - 1, m - 1, m - 1, a.From(1, 1), tau, work, lwork, out IINFO);
		      }
		    }
		  }
		  else
		  {
		    //
		    //        Shift the vectors which define the elementary reflectors one
		    //        row downward, and set the first row and column of P^H to
		    //        those of the unit matrix
		    //
		    if (k < n)
		    {
		      //
		      //           Generate P^H(1:m,1:n)
		      //
		      FB(m, n, k, a, tau, work, lwork, out IINFO);
		    }
		    else
		    {
		      // Column 0 becomes e1 here, and the loop below clears row 0 of each other column.
		      a[0, 0] = ONE;
		      ETB.O<Extreme.Mathematics.Complex<float>> (n - 1, ZERO, a.ColumnFrom(1, 0));
		      for (J = 1; J < n; J++)
		      {
		        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> a_col_ = a.Column(J);
		        for (I = J - 1; I >= 1; I--)
		        {
		          a_col_[I] = a_col_[I - 1];
		        }
		        a[0, J] = ZERO;
		      }
		      // With n=1 only the unit entry remains, so nothing more needs to be generated.
		      if (n > 1)
		      {
		        //
		        //              Generate P^H(2:n,2:n)
		        //
		        FB(n - 1, n - 1, n - 1, a.From(1, 1), tau, work, lwork, out IINFO);
		      }
		    }
		  }
		  // The size reported at the end is the one computed during validation.
		  work[0] = new Extreme.Mathematics.Complex<float> (LWKOPT);
		}

		public static void BB(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, int m, int n, int k, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> c, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, out int info)
		{
		  info = 0;
		  Extreme.Mathematics.Complex<float> ONE = Extreme.Mathematics.Complex<float>.One;
		  bool LEFT = false, NOTRAN = false;
		  int I = 0;
		  int I1 = 0;
		  int I2 = 0;
		  int I3 = 0;
		  int IC = 0;
		  int JC = 0;
		  int MI = 0;
		  int NI = 0;
		  int NQ = 0;
		  Extreme.Mathematics.Complex<float> AII = Extreme.Mathematics.Complex<float>.Zero, TAUI = Extreme.Mathematics.Complex<float>.Zero;
		  int LDS = a.LeadingDimension;
		  int LDC = c.LeadingDimension;
		  info = 0;
		  LEFT = side == Extreme.Mathematics.MatrixOperationSide.Left;
		  NOTRAN = trans == Extreme.Mathematics.TransposeOperation.None;
		  //
		  //     NQ is the order of Q
		  //
		  if (LEFT)
		  {
		    NQ = m;
		  }
		  else
		  {
		    NQ = n;
		  }
		  //
		  //     Test the input arguments
		  //
		  if (! LEFT && side != Extreme.Mathematics.MatrixOperationSide.Right)
		  {
		    info = -1;
		  }
		  else if (! NOTRAN && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
		  {
		    info = -2;
		  }
		  else if (m < 0)
		  {
		    info = -3;
		  }
		  else if (n < 0)
		  {
		    info = -4;
		  }
		  else if (k < 0 || k > NQ)
		  {
		    info = -5;
		  }
		  else if (LDS < System.Math.Max(1, k))
		  {
		    info = -7;
		  }
		  else if (LDC < System.Math.Max(1, m))
		  {
		    info = -10;
		  }
		  if (info != 0)
		  {
			  Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNML2", - info);
			  return;
		  }
		  //
		  //     Quick return if possible
		  //
		  if (m == 0 || n == 0 || k == 0)
		  {
		    // With nothing to multiply, C is returned unchanged.
		    return;
		  }
		  //
		  if ((LEFT && NOTRAN) || (! LEFT && ! NOTRAN))
		  {
		    // The bounds are 1-based and the loop subtracts 1. For example, k=3 gives I=0,1,2 when
		    // going forward and 2,1,0 when going backward.
		    I1 = 1;
		    I2 = k;
		    I3 = 1;
		  }
		  else
		  {
		    I1 = k;
		    I2 = 1;
		    I3 = -1;
		  }
		  //
		  if (LEFT)
		  {
		    // The dimension of C not cut by the reflectors is set once, and the other is set
		    // inside the loop.
		    NI = n;
		    JC = 0;
		  }
		  else
		  {
		    MI = m;
		    IC = 0;
		  }
		  //
		  for (I = I1 - 1; I3 > 0 ? I <= I2 - 1 : I >= I2 - 1; I += I3)
		  {
		    if (LEFT)
		    {
		      //
		      //           H(i) or H(i)' is applied to C(i:m,1:n)
		      //
		      MI = m - I;
		      IC = I;
		    }
		    else
		    {
		      //
		      //           H(i) or H(i)' is applied to C(1:m,i:n)
		      //
		      NI = n - I;
		      JC = I;
		    }
		    //
		    //        Apply H(i) or H(i)'
		    //
		    if (NOTRAN)
		    {
		      // The scalar is conjugated when trans is None and used as stored for
		      // ConjugateTranspose.
		      TAUI = Extreme.Mathematics.Complex<float>.Conjugate(tau[I]);
		    }
		    else
		    {
		      TAUI = tau[I];
		    }
		    if (I + 1 < NQ)
		    {
		      gf(NQ - I - 1, a.RowFrom(I, I + 1));
		    }
		    AII = a[I, I];
		    a[I, I] = ONE;
		    O(side, MI, NI, a.RowFrom(I, I), TAUI, c.From(IC, JC), work);
		    a[I, I] = AII;
		    if (I + 1 < NQ)
		    {
		      gf(NQ - I - 1, a.RowFrom(I, I + 1));
		    }
		  }
		}

		/// <summary>
		/// Blocked form of BB. Panels of up to NB reflectors are turned into a triangular factor
		/// stored in work at offset IWT with leading dimension 65, and then applied to C using the
		/// first NW*NB entries as a second area. The code falls back to BB when NB is too small or
		/// at least k.
		/// </summary>
		public static void AB(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, int m, int n, int k, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> c, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, int lwork, out int info)
		{
		  info = 0;
		  bool LEFT = false, LQUERY = false, NOTRAN = false;
		  Extreme.Mathematics.TransposeOperation TRANST = Extreme.Mathematics.TransposeOperation.None;
		  int I = 0;
		  int I1 = 0;
		  int I2 = 0;
		  int I3 = 0;
		  int IB = 0;
		  int IC = 0;
		  int IINFO = 0;
		  int IWT = 0;
		  int JC = 0;
		  int LDWORK = 0;
		  int LWKOPT = 0;
		  int MI = 0;
		  int NB = 0;
		  int NBMIN = 0;
		  int NI = 0;
		  int NQ = 0;
		  int NW = 0;
		  int LDA = a.LeadingDimension;
		  int LDC = c.LeadingDimension;
		  info = 0;
		  LEFT = side == Extreme.Mathematics.MatrixOperationSide.Left;
		  NOTRAN = trans == Extreme.Mathematics.TransposeOperation.None;
		  // NW is the length of C's dimension that the reflectors do not reduce, and it sets both
		  // the minimum lwork and the row count of the work area.
		  LQUERY = lwork == -1;
		  //
		  //     NQ is the order of Q and NW is the minimum dimension of WORK
		  //
		  if (LEFT)
		  {
		    NQ = m;
		    NW = n;
		  }
		  else
		  {
		    NQ = n;
		    NW = m;
		  }
		  //
		  //     Test the input arguments
		  //
		  if (! LEFT && side != Extreme.Mathematics.MatrixOperationSide.Right)
		  {
		    info = -1;
		  }
		  else if (! NOTRAN && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
		  {
		    info = -2;
		  }
		  else if (m < 0)
		  {
		    info = -3;
		  }
		  else if (n < 0)
		  {
		    info = -4;
		  }
		  else if (k < 0 || k > NQ)
		  {
		    info = -5;
		  }
		  else if (LDA < System.Math.Max(1, k))
		  {
		    info = -7;
		  }
		  else if (LDC < System.Math.Max(1, m))
		  {
		    info = -10;
		  }
		  else if (lwork < System.Math.Max(1, NW) && ! LQUERY)
		  {
		    info = -12;
		  }
		  if (info == 0)
		  {
		    //
		    //     Determine the block size
		    //
		    if (m == 0 || n == 0 || k == 0)
		    {
		      LWKOPT = 1;
		    }
		    else
		    {
		      NB = System.Math.Min(64, AB(1, "CUNMLQ", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n, k, - 1));
		      // The extra 4160 entries (65*64) hold the factor area with leading dimension 65 for
		      // NB up to 64. For example, NW=100 and NB=32 give 3200+4160=7360.
		      LWKOPT = System.Math.Max(1, NW) * NB + 4160;
		    }
		    work[0] = new Extreme.Mathematics.Complex<float> (LWKOPT);
		  }
		  if (info != 0)
		  {
			  Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNMLQ", - info);
			  return;
		  }
		  else if (LQUERY)
		  {
		    return;
		  }
		  //
		  //     Quick return if possible
		  //
		  if (m == 0 || n == 0 || k == 0)
		  {
		    return;
		  }
		  //
		  NBMIN = 2;
		  LDWORK = NW;
		  // If lwork cannot hold NW*NB plus the factor area, NB is cut. For example, lwork=5000
		  // and NW=100 give NB=8. An lwork below 4160 makes NB zero or negative, which sends the
		  // call to BB.
		  if (NB > 1 && NB < k && lwork < NW * NB + 4160)
		  {
		    NB = (lwork - 4160) / LDWORK;
		    NBMIN = System.Math.Max(2, AB(2, "CUNMLQ", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n, k, - 1));
		  }
		  //
		  if (NB < NBMIN || NB >= k)
		  {
		    //
		    //        Use unblocked code
		    //
		    BB(side, trans, m, n, k, a, tau, c, work, out IINFO);
		  }
		  else
		  {
		    //
		    //        Use blocked code
		    //
		    IWT = NW * NB;
		    if ((LEFT && NOTRAN) || (! LEFT && ! NOTRAN))
		    {
		      I1 = 1;
		      I2 = k;
		      I3 = NB;
		    }
		    else
		    {
		      // The backward start is the 1-based first row of the last panel. For example, k=100
		      // and NB=32 give 97, so the panels start at 96, 64, 32, 0.
		      I1 = (k - 1) / NB * NB + 1;
		      I2 = 1;
		      I3 = - NB;
		    }
		    //
		    if (LEFT)
		    {
		      NI = n;
		      JC = 0;
		    }
		    else
		    {
		      MI = m;
		      IC = 0;
		    }
		    // The block application is given the opposite of trans.
		    if (NOTRAN)
		    {
		      TRANST = Extreme.Mathematics.TransposeOperation.ConjugateTranspose;
		    }
		    else
		    {
		      TRANST = Extreme.Mathematics.TransposeOperation.None;
		    }
		    //
		    for (I = I1 - 1; I3 > 0 ? I <= I2 - 1 : I >= I2 - 1; I += I3)
		    {
		      // Each triangular factor is built from panel rows I..I+IB-1 across NQ-I columns.
		      IB = System.Math.Min(NB, k - I);
		      //
		      //           Form the triangular factor of the block reflector
		      //           H = H(i) H(i+1) . . . H(i+ib-1)
		      //
		      O('F', 'R', NQ - I, IB, a.From(I, I), tau.From(I), work.AsArray2DFrom(IWT, 65));
		      if (LEFT)
		      {
		        //
		        //              H or H' is applied to C(i:m,1:n)
		        //
		        MI = m - I;
		        IC = I;
		      }
		      else
		      {
		        //
		        //              H or H' is applied to C(1:m,i:n)
		        //
		        NI = n - I;
		        JC = I;
		      }
		      //
		      //           Apply H or H'
		      //
		      O(side, TRANST, 'F', 'R', MI, NI, IB, a.From(I, I), work.AsArray2DFrom(IWT, 65), c.From(IC, JC), work.AsArray2DFrom(0, LDWORK));
		    }
		  }
		  work[0] = new Extreme.Mathematics.Complex<float> (LWKOPT);
		}

		/// <summary>
		/// For Q, the method delegates to the O overload without the vect parameter. For P, it
		/// delegates to AB with the opposite transpose. When the stored reflectors are offset by
		/// one, a and C are cut down by one row or column first.
		/// </summary>
		public static void O(char vect, Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, int m, int n, int k, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> c, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, int lwork, out int info)
		{
		  info = 0;
		  bool APPLYQ = false, LEFT = false, LQUERY = false, NOTRAN = false;
		  Extreme.Mathematics.TransposeOperation TRANST = Extreme.Mathematics.TransposeOperation.None;
		  int I1 = 0;
		  int I2 = 0;
		  int IINFO = 0;
		  int LWKOPT = 0;
		  int MI = 0;
		  int NB = 0;
		  int NI = 0;
		  int NQ = 0;
		  int NW = 0;
		  int LDA = a.LeadingDimension;
		  int LDC = c.LeadingDimension;
		  info = 0;
		  APPLYQ = vect == 'Q';
		  LEFT = side == Extreme.Mathematics.MatrixOperationSide.Left;
		  NOTRAN = trans == Extreme.Mathematics.TransposeOperation.None;
		  LQUERY = lwork == -1;
		  //
		  //     NQ is the order of Q or P and NW is the minimum dimension of WORK
		  //
		  if (LEFT)
		  {
		    NQ = m;
		    NW = n;
		  }
		  else
		  {
		    NQ = n;
		    NW = m;
		  }
		  // An empty C sets NW to 0, so lwork=1 is accepted and LWKOPT becomes 1.
		  if (m == 0 || n == 0)
		  {
		    NW = 0;
		  }
		  //
		  //     Test the input arguments
		  //
		  if (! APPLYQ && vect != 'P')
		  {
		    info = -1;
		  }
		  else if (! LEFT && side != Extreme.Mathematics.MatrixOperationSide.Right)
		  {
		    info = -2;
		  }
		  else if (! NOTRAN && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
		  {
		    info = -3;
		  }
		  else if (m < 0)
		  {
		    info = -4;
		  }
		  else if (n < 0)
		  {
		    info = -5;
		  }
		  else if (k < 0)
		  {
		    info = -6;
		  }
		  else if ((APPLYQ && LDA < System.Math.Max(1, NQ)) || (! APPLYQ && LDA < System.Math.Max(1, System.Math.Min(NQ, k))))
		  {
		    // Q needs LDA >= max(1,NQ), while P needs only max(1,min(NQ,k)).
		    info = -8;
		  }
		  else if (LDC < System.Math.Max(1, m))
		  {
		    info = -11;
		  }
		  else if (lwork < System.Math.Max(1, NW) && ! LQUERY)
		  {
		    info = -13;
		  }
		  if (info == 0)
		  {
		    //
		    //     Determine the block size.
		    //
		    if (NW > 0)
		    {
		      if (APPLYQ)
		      {
		        if (LEFT)
		        {
		          // The block size is looked up for dimensions reduced by one on the side of Q or
		          // P, under the routine name of the path that will run.
		          NB = AB(1, "CUNMQR", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m - 1, n, m - 1, - 1);
		        }
		        else
		        {
		          NB = AB(1, "CUNMQR", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n - 1, n - 1, - 1);
		        }
		      }
		      else
		      {
		        if (LEFT)
		        {
		          NB = AB(1, "CUNMLQ", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m - 1, n, m - 1, - 1);
		        }
		        else
		        {
		          NB = AB(1, "CUNMLQ", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n - 1, n - 1, - 1);
		        }
		      }
		      // LWKOPT is max(1,NW*NB); the AB and O calls below may still reject lwork by their
		      // own rules.
		      LWKOPT = System.Math.Max(1, NW * NB);
		    }
		    else
		    {
		      LWKOPT = 1;
		    }
		    work[0] = new Extreme.Mathematics.Complex<float> (LWKOPT);
		  }
		  if (info != 0)
		  {
			  Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNMBR", - info);
			  return;
		  }
		  else if (LQUERY)
		  {
		    return;
		  }
		  //
		  //     Quick return if possible
		  //
		  if (m == 0 || n == 0)
		  {
		    return;
		  }
		  //
		  if (APPLYQ)
		  {
		    //
		    //        Apply Q
		    //
		    if (NQ >= k)
		    {
		      //
		      //           Q was determined by a call to CGEBRD with nq >= k
		      //
		      O(side, trans, m, n, k, a, tau, c, work, lwork, out IINFO);
		    }
		    else if (NQ > 1)
		    {
		      //
		      //           Q was determined by a call to CGEBRD with nq < k
		      //
		      if (LEFT)
		      {
		        // When NQ < k, the reflectors sit one row lower in a (a.From(1,0)). For a left
		        // product they act on rows 1..m-1 of C, and for a right product on columns 1..n-1,
		        // with NQ-1 reflectors.
		        MI = m - 1;
		        NI = n;
		        I1 = 1;
		        I2 = 0;
		      }
		      else
		      {
		        MI = m;
		        NI = n - 1;
		        I1 = 0;
		        I2 = 1;
		      }
		      O(side, trans, MI, NI, NQ - 1, a.From(1, 0), tau, c.From(I1, I2), work, lwork, out IINFO);
		    }
		  }
		  else
		  {
		    //
		    //        Apply P
		    //
		    if (NOTRAN)
		    {
		      // The P path swaps NoTrans and ConjugateTranspose before calling AB. Its unshifted
		      // case needs NQ > k, so NQ == k takes the shifted branch, unlike Q.
		      TRANST = Extreme.Mathematics.TransposeOperation.ConjugateTranspose;
		    }
		    else
		    {
		      TRANST = Extreme.Mathematics.TransposeOperation.None;
		    }
		    if (NQ > k)
		    {
		      //
		      //           P was determined by a call to CGEBRD with nq > k
		      //
		      AB(side, TRANST, m, n, k, a, tau, c, work, lwork, out IINFO);
		    }
		    else if (NQ > 1)
		    {
		      //
		      //           P was determined by a call to CGEBRD with nq <= k
		      //
		      if (LEFT)
		      {
		        MI = m - 1;
		        NI = n;
		        I1 = 1;
		        I2 = 0;
		      }
		      else
		      {
		        MI = m;
		        NI = n - 1;
		        I1 = 0;
		        I2 = 1;
		      }
		      // In the P case the reflectors start one column to the right in a (a.From(0,1)); C
		      // is cut the same way as in the Q case.
		      AB(side, TRANST, MI, NI, NQ - 1, a.From(0, 1), tau, c.From(I1, I2), work, lwork, out IINFO);
		    }
		  }
		  // The reported size is LWKOPT from the validation step.
		  work[0] = new Extreme.Mathematics.Complex<float> (LWKOPT);
		}

		public static void CB(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, int m, int n, int k, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> c, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, out int info)
		{
		  info = 0;
		  Extreme.Mathematics.Complex<float> ONE = Extreme.Mathematics.Complex<float>.One;
		  bool LEFT = false, NOTRAN = false;
		  int I = 0;
		  int I1 = 0;
		  int I2 = 0;
		  int I3 = 0;
		  int MI = 0;
		  int NI = 0;
		  int NQ = 0;
		  Extreme.Mathematics.Complex<float> AII = Extreme.Mathematics.Complex<float>.Zero, TAUI = Extreme.Mathematics.Complex<float>.Zero;
		  int LDA = a.LeadingDimension;
		  int LDC = c.LeadingDimension;
		  info = 0;
		  LEFT = side == Extreme.Mathematics.MatrixOperationSide.Left;
		  NOTRAN = trans == Extreme.Mathematics.TransposeOperation.None;
		  //
		  //     NQ is the order of Q
		  //
		  if (LEFT)
		  {
		    NQ = m;
		  }
		  else
		  {
		    NQ = n;
		  }
		  //
		  //     Test the input arguments
		  //
		  if (! LEFT && side != Extreme.Mathematics.MatrixOperationSide.Right)
		  {
		    info = -1;
		  }
		  else if (! NOTRAN && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
		  {
		    info = -2;
		  }
		  else if (m < 0)
		  {
		    info = -3;
		  }
		  else if (n < 0)
		  {
		    info = -4;
		  }
		  else if (k < 0 || k > NQ)
		  {
		    info = -5;
		  }
		  else if (LDA < System.Math.Max(1, k))
		  {
		    info = -7;
		  }
		  else if (LDC < System.Math.Max(1, m))
		  {
		    info = -10;
		  }
		  if (info != 0)
		  {
			  Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNMR2", - info);
			  return;
		  }
		  //
		  //     Quick return if possible
		  //
		  else if (m == 0 || n == 0 || k == 0)
		  {
		    return;
		  }
		  //
		  if ((LEFT && ! NOTRAN) || (! LEFT && NOTRAN))
		  {
		    // Going forward is used for Left with ConjugateTranspose and for Right with None, the
		    // reverse of BB's rule.
		    I1 = 1;
		    I2 = k;
		    I3 = 1;
		  }
		  else
		  {
		    I1 = k;
		    I2 = 1;
		    I3 = - 1;
		  }
		  //
		  if (LEFT)
		  {
		    NI = n;
		  }
		  else
		  {
		    MI = m;
		  }
		  //
		  for (I = I1 - 1; I3 > 0 ? I <= I2 - 1 : I >= I2 - 1; I += I3)
		  {
		    if (LEFT)
		    {
		      //
		      //           H(i) or H(i)' is applied to C(1:m-k+i,1:n)
		      //
		      MI = m - k + I + 1;
		    }
		    else
		    {
		      //
		      //           H(i) or H(i)' is applied to C(1:m,1:n-k+i)
		      //
		      NI = n - k + I + 1;
		    }
		    //
		    //        Apply H(i) or H(i)'
		    //
		    if (NOTRAN)
		    {
		      TAUI = Extreme.Mathematics.Complex<float>.Conjugate(tau[I]);
		    }
		    else
		    {
		      TAUI = tau[I];
		    }
		    gf(NQ - k + I, a.Row(I));
		    // The entry at the unit position is saved, set to one for the application, and then
		    // restored.
		    AII = a[I, NQ - k + I];
		    a[I, NQ - k + I] = ONE;
		    O(side, MI, NI, a.Row(I), TAUI, c, work);
		    a[I, NQ - k + I] = AII;
		    gf(NQ - k + I, a.Row(I));
		  }
		}

		/// <summary>
		/// Blocked form of CB, with the same workspace layout as AB: an NW-by-NB area followed by a
		/// factor area with leading dimension 65. NW is at least 1 even for empty C, and a call
		/// with k=0 still goes through the block-size lookup before CB returns.
		/// </summary>
		public static void BB(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, int m, int n, int k, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> c, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, int lwork, out int info)
		{
		  info = 0;
		  bool LEFT = false, LQUERY = false, NOTRAN = false;
		  Extreme.Mathematics.TransposeOperation TRANST = Extreme.Mathematics.TransposeOperation.None;
		  int I = 0;
		  int I1 = 0;
		  int I2 = 0;
		  int I3 = 0;
		  int IB = 0;
		  int IINFO = 0;
		  int IWT = 0;
		  int LDWORK = 0;
		  int LWKOPT = 0;
		  int MI = 0;
		  int NB = 0;
		  int NBMIN = 0;
		  int NI = 0;
		  int NQ = 0;
		  int NW = 0;
		  int LDA = a.LeadingDimension;
		  int LDC = c.LeadingDimension;
		  info = 0;
		  LEFT = side == Extreme.Mathematics.MatrixOperationSide.Left;
		  NOTRAN = trans == Extreme.Mathematics.TransposeOperation.None;
		  LQUERY = lwork == -1;
		  //
		  //     NQ is the order of Q and NW is the minimum dimension of WORK
		  //
		  if (LEFT)
		  {
		    NQ = m;
		    NW = System.Math.Max(1, n);
		  }
		  else
		  {
		    NQ = n;
		    NW = System.Math.Max(1, m);
		  }
		  //
		  //     Test the input arguments
		  //
		  if (! LEFT && side != Extreme.Mathematics.MatrixOperationSide.Right)
		  {
		    info = -1;
		  }
		  else if (! NOTRAN && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
		  {
		    info = -2;
		  }
		  else if (m < 0)
		  {
		    info = -3;
		  }
		  else if (n < 0)
		  {
		    info = -4;
		  }
		  else if (k < 0 || k > NQ)
		  {
		    info = -5;
		  }
		  else if (LDA < System.Math.Max(1, k))
		  {
		    info = -7;
		  }
		  else if (LDC < System.Math.Max(1, m))
		  {
		    info = -10;
		  }
		  else if (lwork < NW && ! LQUERY)
		  {
		    info = -12;
		  }
		  if (info == 0)
		  {
		    //
		    //     Determine the block size
		    //
		    if (m == 0 || n == 0)
		    {
		      // Only m or n being zero gives LWKOPT=1; k=0 still gets NW*NB+4160.
		      LWKOPT = 1;
		    }
		    else
		    {
		      NB = System.Math.Min(64, AB(1, "CUNMRQ", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n, k, - 1));
		      LWKOPT = NW * NB + 4160;
		    }
		    work[0] = new Extreme.Mathematics.Complex<float> (LWKOPT);
		  }
		  if (info != 0)
		  {
			  Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNMRQ", - info);
			  return;
		  }
		  else if (LQUERY)
		  {
		    return;
		  }
		  //
		  //     Quick return if possible
		  //
		  if (m == 0 || n == 0)
		  {
		    return;
		  }
		  //
		  NBMIN = 2;
		  LDWORK = NW;
		  if (NB > 1 && NB < k && lwork < NW * NB + 4160)
		  {
		    // NB is cut as in AB; a result below NBMIN, or NB >= k (which includes k=0), sends the
		    // call to CB.
		    NB = (lwork - 4160) / LDWORK;
		    NBMIN = System.Math.Max(2, AB(2, "CUNMRQ", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n, k, - 1));
		  }
		  if (NB < NBMIN || NB >= k)
		  {
		    //
		    //        Use unblocked code
		    //
		    CB(side, trans, m, n, k, a, tau, c, work, out IINFO);
		  }
		  else
		  {
		    //
		    //        Use blocked code
		    //
		    IWT = NW * NB;
		    if ((LEFT && ! NOTRAN) || (! LEFT && NOTRAN))
		    {
		      I1 = 1;
		      I2 = k;
		      I3 = NB;
		    }
		    else
		    {
		      // For example, k=10 and NB=4 give 1-based 9, so the panels start at 8, 4, 0.
		      I1 = (k - 1) / NB * NB + 1;
		      I2 = 1;
		      I3 = - NB;
		    }
		    //
		    if (LEFT)
		    {
		      NI = n;
		    }
		    else
		    {
		      MI = m;
		    }
		    if (NOTRAN)
		    {
		      TRANST = Extreme.Mathematics.TransposeOperation.ConjugateTranspose;
		    }
		    else
		    {
		      TRANST = Extreme.Mathematics.TransposeOperation.None;
		    }
		    //
		    for (I = I1 - 1; I3 > 0 ? I <= I2 - 1 : I >= I2 - 1; I += I3)
		    {
		      IB = System.Math.Min(NB, k - I);
		      //
		      //           Form the triangular factor of the block reflector
		      //           H = H(i+ib-1) . . . H(i+1) H(i)
		      //
		      O('B', 'R', NQ - k + I + IB, IB, a.From(I, 0), tau.From(I), work.AsArray2DFrom(IWT, 65));
		      // For example, m=10, k=6 and NB=4 give MI=8 for the panel at 0 (IB=4) and MI=10 for
		      // the panel at 4 (IB=2).
		      if (LEFT)
		      {
		        //
		        //              H or H' is applied to C(1:m-k+i+ib-1,1:n)
		        //
		        MI = m - k + I + IB;
		      }
		      else
		      {
		        //
		        //              H or H' is applied to C(1:m,1:n-k+i+ib-1)
		        //
		        NI = n - k + I + IB;
		      }
		      //
		      //           Apply H or H'
		      //
		      O(side, TRANST, 'B', 'R', MI, NI, IB, a.From(I, 0), work.AsArray2DFrom(IWT, 65), c, work.AsArray2DFrom(0, LDWORK));
		    }
		  }
		  // work[0] reports LWKOPT, which includes the 4160 factor entries even when CB did the
		  // work.
		  work[0] = new Extreme.Mathematics.Complex<float> (LWKOPT);
		}
	}
}
