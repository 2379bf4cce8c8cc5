/*
 * Computes a generalized singular value decomposition of two matrices with the same column count,
 * in the LAPACK argument style its error codes follow, and supplies the machine constants its
 * tolerances need. The public O driver checks its arguments, builds rank tolerances from the
 * one-norms of both matrices and cc('P'), and passes them to V. V reduces the second matrix and
 * then the leading columns of the first, and each stage counts diagonal entries above a tolerance
 * to fix the block sizes. CB applies column-stored vectors to a matrix block for V. Per-type
 * constant tables are selected by GetDlamch, and cc reads the field r first.
 */
namespace A
{
	using System;
	using Extreme;
	using Extreme.Collections;
	using Extreme.Mathematics;
	using Extreme.Mathematics.LinearAlgebra.Implementation;

	using _Double_ = System.Double;

	internal partial class VE<T0>
	{
		/// <summary>
		/// Inside V, DB is AB-by-CB and EB is BB-by-CB. FB and GB are the tolerances for DB and EB,
		/// and HB and IB return the two counts. JB, KB and LB are the optional outputs chosen by O,
		/// V and Z. MB is an int array; NB and OB are T0 arrays. A negative PB gives the position
		/// of the first bad argument: -8 points at DB's leading dimension, and -16, -18 and -20
		/// point at JB, KB and LB.
		/// </summary>
		public static void V(
		char O,
		char V,
		char Z,
		int AB,
		int BB,
		int CB,
		Extreme.Collections.Array2D<T0> DB,
		Extreme.Collections.Array2D<T0> EB,
		T0 FB,
		T0 GB,
		out int HB,
		out int IB,
		Extreme.Collections.Array2D<T0> JB,
		Extreme.Collections.Array2D<T0> KB,
		Extreme.Collections.Array2D<T0> LB,
		Extreme.Collections.Array1D<int> MB,
		Extreme.Collections.Array1D<T0> NB,
		Extreme.Collections.Array1D<T0> OB,
		out int PB)
		{
			HB = 0;
			IB = 0;
			PB = 0;
			bool forward = false;
			bool wantQ = false;
			bool wantU = false;
			bool wantV = false;
			int i = 0;
			int j = 0;
			int lda = DB.LeadingDimension;
			int ldb = EB.LeadingDimension;
			int ldu = JB.LeadingDimension;
			int ldv = KB.LeadingDimension;
			int ldq = LB.LeadingDimension;
			wantU = O == 'U';
			wantV = V == 'V';
			wantQ = Z == 'Q';
			forward = true;
			PB = (0);
			if (!wantU && O != 'N')
			PB = (-1);
			else if (!wantV && V != 'N')
			PB = (-2);
			else if (!wantQ && Z != 'N')
			PB = (-3);
			else if (AB < 0)
			PB = (-4);
			else if (BB < 0)
			PB = (-5);
			else if (CB < 0)
			PB = (-6);
			else if (lda < Math.Max(1, AB))
			PB = (-8);
			else if (ldb < Math.Max(1, BB))
			PB = (-10);
			else if (ldu < 1 || wantU && ldu < AB)
			PB = (-16);
			else if (ldv < 1 || wantV && ldv < BB)
			PB = (-18);
			else if (ldq < 1 || wantQ && ldq < CB)
			PB = (-20);
			// On a bad argument the position is passed to ManagedLapack.GG as a positive number,
			// and the method returns without touching any matrix.
			if (PB != 0)
			{
				ManagedLapack.GG(AF .O(2973), -PB);
				return;
			}
			TIB.O<int>(CB, 0, MB);
			VE<T0>.Z(BB, CB, EB, MB, NB, OB, out PB);
			VE<T0>.O(forward, AB, CB, DB, MB);
			IB = 0;
			i = 0;
			// IB is a running tally rather than a count that stops at the first small entry. For
			// example, diagonal magnitudes 5, 1e-20 and 3 with GB = 1e-10 give IB = 2. Only the
			// first min(BB, CB) diagonal entries are checked.
			for (; i < Math.Min(BB, CB); i++)
			{
				if (Operations<T0> .GreaterThan  (Operations<T0> .Abs (EB[i, i]), GB))
				{
					IB = IB + 1;
				}
			}
			// KB is built from the below-diagonal part of EB here, before the loops further down
			// pass Zero over that region, so this step must stay ahead of them.
			if (wantV)
			{
				VE<T0>.O(MatrixTriangle.Full, BB, BB, Operations<T0> .Zero, Operations<T0> .Zero, KB);
				if (BB > 1)
				{
					// This works from row 1 of EB and KB onward, so row 0 is left out. It is
					// skipped when BB is 1 because no such rows exist.
					VE<T0>.V(MatrixTriangle.Lower, BB - 1, CB, EB.From(1, 0), KB.From(1, 0));
				}
				VE<T0>.AB(BB, BB, Math.Min(BB, CB), KB, NB, OB, out PB);
			}
			j = 0;
			// Each pass hands column j from row j+1 to TIB.O with Zero, covering IB-j-1 entries.
			// For IB = 3 that is rows 1-2 of column 0, then row 2 of column 1, which is everything
			// below the diagonal of the leading IB-by-IB block.
			for (; j <= IB - 2; j++)
			{
				Extreme.Collections.Array1D<T0> column = EB.Column(j);
				TIB.O<T0> (IB - j - 1, Operations<T0> .Zero, column.From(j + 1));
			}
			if (BB > IB)
			{
				VE<T0>.O(MatrixTriangle.Full, BB - IB, CB, Operations<T0> .Zero, Operations<T0> .Zero, EB.From(IB, 0));
			}
			// LB is updated with the pivots in MB from the EB stage here, because MB is reused for
			// the DB stage further down.
			if (wantQ)
			{
				VE<T0>.O(MatrixTriangle.Full, CB, CB, Operations<T0> .Zero, Operations<T0> .One, LB);
				VE<T0>.O(forward, CB, CB, LB, MB);
			}
			// This block runs when IB is less than CB. It uses NB from the EB stage, so it must
			// finish before the DB stage overwrites NB.
			if (BB >= IB && CB != IB)
			{
				VE<T0>.AB(IB, CB, EB, NB, OB, out PB);
				VE<T0>.FB(MatrixOperationSide.Right, TransposeOperation.Transpose, AB, CB, IB, EB, NB, DB, OB, out PB);
				if (wantQ)
				{
					VE<T0>.FB(MatrixOperationSide.Right, TransposeOperation.Transpose, CB, CB, IB, EB, NB, LB, OB, out PB);
				}
				VE<T0>.O(MatrixTriangle.Full, IB, CB - IB, Operations<T0> .Zero, Operations<T0> .Zero, EB);
				j = CB - IB;
				// The diagonal of this block sits at row r, column CB-IB+r. For CB = 5 and IB = 2,
				// column 3 passes 1 entry from row 1, and column 4 passes 0 entries from row 2.
				for (; j < CB; j++)
				{
					Extreme.Collections.Array1D<T0> column = EB.Column(j);
					TIB.O<T0> (IB - (j - CB + IB) - 1, Operations<T0> .Zero, column.From(j - CB + IB + 1));
				}
			}
			TIB.O<int>(CB - IB, 0, MB);
			// The second stage works only on the first CB-IB columns of DB. It refills MB and NB
			// and uses tolerance FB to produce HB.
			VE<T0>.Z(AB, CB - IB, DB, MB, NB, OB, out PB);
			HB = 0;
			i = 0;
			while (i < Math.Min(AB, CB - IB))
			{
				if (Operations<T0> .GreaterThan  (Operations<T0> .Abs (DB[i, i]), FB))
				{
					HB = HB + 1;
				}
				i++;
			}
			// The stored columns of DB and the NB values from the DB stage are applied to DB's
			// last IB columns. Left with Transpose runs the columns in forward order inside CB.
			VE<T0>.CB(MatrixOperationSide.Left, TransposeOperation.Transpose, AB, IB, Math.Min(AB, CB - IB), DB, NB, DB.From(0, CB - IB), OB, out PB);
			// JB reads DB's below-diagonal part before the later loops pass Zero over it.
			if (wantU)
			{
				VE<T0>.O(MatrixTriangle.Full, AB, AB, Operations<T0> .Zero, Operations<T0> .Zero, JB);
				if (AB > 1)
				{
					VE<T0>.V(MatrixTriangle.Lower, AB - 1, CB - IB, DB.From(1, 0), JB.From(1, 0));
				}
				VE<T0>.AB(AB, AB, Math.Min(AB, CB - IB), JB, NB, OB, out PB);
			}
			if (wantQ)
			{
				VE<T0>.O(forward, CB, CB - IB, LB, MB);
			}
			j = 0;
			// This uses the same pattern as the EB stage, here over the leading HB-by-HB block of
			// DB.
			for (; j <= HB - 2; j++)
			{
				Extreme.Collections.Array1D<T0> column = DB.Column(j);
				TIB.O<T0> (HB - j - 1, Operations<T0> .Zero, column.From(j + 1));
			}
			if (AB > HB)
			{
				VE<T0>.O(MatrixTriangle.Full, AB - HB, CB - IB, Operations<T0> .Zero, Operations<T0> .Zero, DB.From(HB, 0));
			}
			// The columns past HB in DB's leading CB-IB are processed here, and LB follows with
			// the same NB.
			if (CB - IB > HB)
			{
				VE<T0>.AB(HB, CB - IB, DB, NB, OB, out PB);
				if (wantQ)
				{
					VE<T0>.FB(MatrixOperationSide.Right, TransposeOperation.Transpose, CB, CB - IB, HB, DB, NB, LB, OB, out PB);
				}
				VE<T0>.O(MatrixTriangle.Full, HB, CB - IB - HB, Operations<T0> .Zero, Operations<T0> .Zero, DB);
				j = CB - IB - HB;
				for (; j < CB - IB; j++)
				{
					Extreme.Collections.Array1D<T0> column = DB.Column(j);
					TIB.O<T0> (HB - (j - CB + IB + HB) - 1, Operations<T0> .Zero, column.From(j - CB + IB + HB + 1));
				}
			}
			// Rows HB onward of the trailing IB columns form an (AB-HB)-by-IB block. When wantU is
			// set, the block's stored columns and NB are applied to JB's columns from HB onward,
			// in forward order because the call uses Right with None.
			if (AB > HB)
			{
				VE<T0>.V(AB - HB, IB, DB.From(HB, CB - IB), NB, OB, out PB);
				if (wantU)
				{
					VE<T0>.CB(MatrixOperationSide.Right, TransposeOperation.None, AB, AB - HB, Math.Min(AB - HB, IB), DB.From(HB, CB - IB), NB, JB.From(0, HB), OB, out PB);
				}
				j = CB - IB;
				// For AB = 6, HB = 2, IB = 3 and CB = 7, column 4 has its diagonal at row 2 and
				// passes the 3 entries from row 3.
				for (; j < CB; j++)
				{
					Extreme.Collections.Array1D<T0> column = DB.Column(j);
					TIB.O<T0> (AB - (j - CB + HB + IB) - 1, Operations<T0> .Zero, column.From(j - CB + HB + IB + 1));
				}
			}
		}

		/// <summary>
		/// Here AB and CB are the row counts of FB and GB, and BB is their shared column count. DB
		/// and EB return the two counts from V. OB follows the same negative-position convention as
		/// V.
		/// </summary>
		public static void O(
		char O,
		char V,
		char Z,
		int AB,
		int BB,
		int CB,
		out int DB,
		out int EB,
		Extreme.Collections.Array2D<T0> FB,
		Extreme.Collections.Array2D<T0> GB,
		Extreme.Collections.Array1D<T0> HB,
		Extreme.Collections.Array1D<T0> IB,
		Extreme.Collections.Array2D<T0> JB,
		Extreme.Collections.Array2D<T0> KB,
		Extreme.Collections.Array2D<T0> LB,
		Extreme.Collections.Array1D<T0> MB,
		Extreme.Collections.Array1D<int> NB,
		out int OB)
		{
			DB = 0;
			EB = 0;
			OB = 0;
			bool wantQ = false;
			bool wantU = false;
			bool wantV = false;
			int i = 0;
			int count = 0;
			int largestIndex = 0;
			int j = 0;
			int cycles = 0;
			T0 normA = Operations<T0> .Zero;
			T0 normB = Operations<T0> .Zero;
			T0 largest = Operations<T0> .Zero;
			T0 candidate = Operations<T0> .Zero;
			T0 toleranceA = Operations<T0> .Zero;
			T0 toleranceB = Operations<T0> .Zero;
			T0 ulp = Operations<T0> .Zero;
			T0 safeMinimum = Operations<T0> .Zero;
			int lda = FB.LeadingDimension;
			int ldb = GB.LeadingDimension;
			int ldu = JB.LeadingDimension;
			int ldv = KB.LeadingDimension;
			int ldq = LB.LeadingDimension;
			wantU = O == 'U';
			wantV = V == 'V';
			wantQ = Z == 'Q';
			OB = 0;
			if (!wantU && O != 'N')
			OB = (-1);
			else if (!wantV && V != 'N')
			OB = (-2);
			else if (!wantQ && Z != 'N')
			OB = (-3);
			else if (AB < 0)
			OB = (-4);
			else if (BB < 0)
			OB = (-5);
			else if (CB < 0)
			OB = (-6);
			else if (lda < Math.Max(1, AB))
			OB = (-10);
			else if (ldb < Math.Max(1, CB))
			OB = (-12);
			else if (ldu < 1 || wantU && ldu < AB)
			OB = (-16);
			else if (ldv < 1 || wantV && ldv < CB)
			OB = (-18);
			else if (ldq < 1 || wantQ && ldq < BB)
			OB = (-20);
			if (OB != 0)
			{
				ManagedLapack.GG(AF .O(2986), -OB);
				return;
			}
			// MB serves as workspace for both norms. Later, NB becomes V's int array, and MB split
			// at BB supplies V's two T0 arrays.
			normA = VE<T0>.O(MatrixNorm.OneNorm, AB, BB, FB, MB);
			normB = VE<T0>.O(MatrixNorm.OneNorm, CB, BB, GB, MB);
			ulp = VE<T0>.cc('P');
			safeMinimum = VE<T0>.cc('S');
			// The tolerance is max(rows, columns) × max(norm, cc('S')) × cc('P'). For a 4-by-3 FB
			// with norm 10 in double, this gives 4 × 10 × 4.44e-16 ≈ 1.78e-14.
			toleranceA = Operations<T0> .Multiply (Operations<T0> .Multiply (Operations<T0> .FromInt32 (Math.Max(AB, BB)), Math<T0> .Max(normA, safeMinimum)), ulp);
			toleranceB = Operations<T0> .Multiply (Operations<T0> .Multiply (Operations<T0> .FromInt32 (Math.Max(CB, BB)), Math<T0> .Max(normB, safeMinimum)), ulp);
			// The argument order swaps BB and CB, so V receives rows of FB, rows of GB, then the
			// column count.
			VE<T0>.V(O, V, Z, AB, CB, BB, FB, GB, toleranceA, toleranceB, out DB, out EB, JB, KB, LB, NB, MB, MB.From(BB), out OB);
			VE<T0>.O(O, V, Z, AB, CB, BB, DB, EB, FB, GB, toleranceA, toleranceB, HB, IB, JB, KB, LB, MB, out cycles, out OB);
			CoreImplementations<T0> .LinearAlgebra.Copy(BB, (ArraySlice<T0>)HB, (ArraySlice<T0>)MB);
			// This is a selection sort that puts count entries of MB, starting at DB, in
			// descending order. NB stores 1-based positions. For DB = 1 and values 0.2, 0.9, 0.5,
			// the first pass swaps in 0.9 and sets NB[1] = 3. The second pass swaps 0.2 with 0.5
			// and sets NB[2] = 4. The last pass sets NB[3] = 4.
			count = Math.Min(EB, AB - DB);
			i = 0;
			for (; i < count; i++)
			{
				largestIndex = i + 1;
				largest = MB[DB + i];
				j = i + 2;
				for (; j <= count; j++)
				{
					candidate = MB[DB + j - 1];
					if (Operations<T0> .GreaterThan  (candidate, largest))
					{
						largestIndex = j;
						largest = candidate;
					}
				}
				if (largestIndex != i + 1)
				{
					MB[DB + largestIndex - 1] = MB[DB + i];
					MB[DB + i] = largest;
					NB[DB + i] = DB + largestIndex;
				}
				else
				{
					NB[DB + i] = DB + i + 1;
				}
			}
		}

		/// <summary>
		/// For a type outside the listed ones, this looks up a public method by name that takes a
		/// char, wraps it as a delegate, and returns null if no such method exists.
		/// Delegate.CreateDelegate throws if that method's return type does not fit T0.
		/// </summary>
		private static Func<char, T0> GetDlamch()
		{
			if (typeof(T0) == typeof(_Double_))
			{
				return (Func<char, T0>)(object)(Func<char, _Double_>)DlamchDouble;
			}
			if (typeof(T0) == typeof(float))
			{
				return (Func<char, T0>)(object)(Func<char, float>)DlamchSingle;
			}
			if (typeof(T0) == typeof(Quad))
			{
				return (Func<char, T0>)(object)(Func<char, Quad>)DlamchQuad;
			}
			if (typeof(T0) == typeof(BigFloat))
			{
				return (Func<char, T0>)(object)(Func<char, BigFloat>)DlamchBigFloat;
			}
			if (typeof(T0) == typeof(BigRational))
			{
				return (Func<char, T0>)(object)(Func<char, BigRational>)DlamchBigRational;
			}
			var method = typeof(T0).GetMethod(AF .O(2999), new Type[] { typeof(char) });
			if (method != null)
			{
				return (Func<char, T0>)Delegate.CreateDelegate(typeof(Func<char, T0>), method);
			}
			return null;
		}

		/// <summary>
		/// The letters follow the LAPACK dlamch parameter codes, and the upper and lower case of
		/// each letter mean the same thing. 'P' is twice 'E' (2.22e-16 × 2 = 4.44e-16), and the 'S'
		/// value is smaller than the 'U' value. Any other letter returns NaN.
		/// </summary>
		private static double DlamchDouble(char parameter)
		{
			switch (parameter)
			{
				case 'B':
				case 'b':
					return 2;
				case 'E':
				case 'e':
					return 2.2204460492503131e-16;
				case 'L':
				case 'l':
					return 1024;
				case 'M':
				case 'm':
					return -1021;
				case 'N':
				case 'n':
					return 53;
				case 'O':
				case 'o':
					return Double .MaxValue ;
				case 'P':
				case 'p':
					return 4.4408920985006262e-16;
				case 'R':
				case 'r':
					return 1;
				case 'S':
				case 's':
					return 5.5626846462680035e-309;
				case 'U':
				case 'u':
					return 2.2250738585072014e-308;
				default:
					return (Double .NaN );
			}
		}

		/// <summary>
		/// This has the same layout as the double table with single-precision values. Here 'P' is 2
		/// × 1.19e-07, and any other letter returns NaN.
		/// </summary>
		private static float DlamchSingle(char parameter)
		{
			switch (parameter)
			{
				case 'B':
				case 'b':
					return 2;
				case 'E':
				case 'e':
					return 1.19209289e-07f;
				case 'L':
				case 'l':
					return 128;
				case 'M':
				case 'm':
					return -125;
				case 'N':
				case 'n':
					return 24;
				case 'O':
				case 'o':
					return Single .MaxValue ;
				case 'P':
				case 'p':
					return 2.38418579e-07f;
				case 'R':
				case 'r':
					return 1;
				case 'S':
				case 's':
					return 2.9387358770557188e-39f;
				case 'U':
				case 'u':
					return 1.175494351e-38f;
				default:
					return (Single .NaN );
			}
		}

		/// <summary>
		/// The Quad values come from Quad's own properties rather than literals, so 'P' and 'S'
		/// follow Quad.Epsilon.
		/// </summary>
		private static Quad DlamchQuad(char parameter)
		{
			switch (parameter)
			{
				case 'B':
				case 'b':
					return (Quad)2d;
				case 'E':
				case 'e':
					return Quad .Epsilon ;
				case 'L':
				case 'l':
					return (Quad)16384;
				case 'M':
				case 'm':
					return (Quad)(-16381);
				case 'N':
				case 'n':
					return (Quad)113;
				case 'O':
				case 'o':
					return Quad .MaxValue ;
				case 'P':
				case 'p':
					return (Quad)2d * Quad .Epsilon ;
				case 'R':
				case 'r':
					return Quad .One ;
				case 'S':
				case 's':
					return (Quad .One  + Quad .Epsilon ) * Quad .MinNormalizedValue ;
				case 'U':
				case 'u':
					return Quad .MinPositiveValue ;
				default:
					return (Quad .NaN );
			}
		}

		private static BigFloat DlamchBigFloat(char parameter)
		{
			// Epsilon follows the current default accuracy goal (the initial one when the default
			// inherits from the operands), so the constants change when that goal changes.
			AccuracyGoal accuracy = BigFloat .DefaultAccuracyGoal .InheritFromOperands ? BigFloat .InitialAccuracyGoal : BigFloat .DefaultAccuracyGoal ;
			// Epsilon is 2 to the power minus the binary precision, so 'P', 'S' and 'N' all change
			// with the accuracy goal.
			BigFloat epsilon = BigFloat .ScaleByPowerOfTwo (BigFloat .One , -accuracy.BinaryPrecision);
			switch (parameter)
			{
				case 'B':
				case 'b':
					return new BigFloat(2);
				case 'E':
				case 'e':
					return epsilon;
				case 'L':
				case 'l':
					return (BigFloat)16384;
				case 'M':
				case 'm':
					return (BigFloat)(-16384);
				case 'N':
				case 'n':
					return (BigFloat)accuracy.BinaryPrecision;
				case 'O':
				case 'o':
					return BigFloat .ScaleByPowerOfTwo (BigFloat .One , 16384);
				case 'P':
				case 'p':
					return BigFloat .ScaleByPowerOfTwo (epsilon, 1);
				case 'R':
				case 'r':
					return BigFloat .One ;
				case 'S':
				case 's':
					return BigFloat .ScaleByPowerOfTwo (BigFloat .One  + epsilon, -16384);
				case 'U':
				case 'u':
					return BigFloat .ScaleByPowerOfTwo (BigFloat .One , -16384);
				default:
					return (BigFloat .NaN );
			}
		}

		private static BigRational DlamchBigRational(char parameter)
		{
			// Epsilon is 1 over 2 to the binary precision of BigFloat.TV.O.V. 'U' returns that
			// same epsilon, 'O' returns its reciprocal, and any other letter returns Zero rather
			// than NaN.
			AccuracyGoal accuracy = BigFloat .TV .O .V ;
			BigRational epsilon = new BigRational (BigInteger .One , BigInteger .Pow (2, accuracy.BinaryPrecision));
			switch (parameter)
			{
				case 'E':
				case 'e':
					return epsilon;
				case 'S':
				case 's':
					return (BigRational .One  + epsilon) * epsilon;
				case 'B':
				case 'b':
					return new BigRational ((BigInteger)2);
				case 'P':
				case 'p':
					return 2 * epsilon;
				case 'N':
				case 'n':
					return (BigRational )accuracy.BinaryPrecision ;
				case 'R':
				case 'r':
					return BigRational .One ;
				case 'M':
				case 'm':
					return (BigRational )(-16384);
				case 'U':
				case 'u':
					return epsilon;
				case 'L':
				case 'l':
					return (BigRational )16384;
				case 'O':
				case 'o':
					return BigRational .One  / epsilon;
				default:
					return (BigRational .Zero );
			}
		}

		/// <summary>
		/// When r is non-null its answer is returned unchanged. Otherwise the value is built from
		/// Operations&lt;T0&gt;. In that path 'M' and 'L' throw NotSupportedException, 'N' is
		/// always 53 whatever T0 is, and any other letter gives Zero.
		/// </summary>
		public static T0 cc(char O)
		{
			if (r !=  null )
			{
				return r(O);
			}
			T0 one = Operations<T0> .Zero;
			T0 epsilon = Operations<T0> .Zero;
			T0 safeMinimum = Operations<T0> .Zero;
			T0 small = Operations<T0> .Zero;
			T0 result = Operations<T0> .Zero;
			one = Operations<T0> .One;
			if (Operations<T0> .EqualTo (Operations<T0> .One, one))
			{
				// Epsilon is half of Operations<T0>.Epsilon, and 'P' doubles it back.
				epsilon = Operations<T0> .Multiply (Operations<T0> .Epsilon, Operations<T0> .FromDouble (0.5));
			}
			else
			{
				epsilon = Operations<T0> .Epsilon ;
			}
			if (O == 'E')
			{
				result = epsilon;
			}
			else if (O == 'S')
			{
				safeMinimum = Operations<T0> .MinPositiveValue ;
				small = Operations<T0> .Divide (Operations<T0> .One, Operations<T0> .MaxValue);
				// 1/MaxValue replaces MinPositiveValue, scaled up by 1+epsilon, when it is at
				// least as large.
				if (Operations<T0> .Compare (small, safeMinimum) >= 0)
				{
					safeMinimum = Operations<T0> .Multiply (small, Operations<T0> .Add (Operations<T0> .One, epsilon));
				}
				result = safeMinimum;
			}
			else if (O == 'B')
			{
				result = Operations<T0> .FromInt32 (2);
			}
			else if (O == 'P')
			{
				result = Operations<T0> .Multiply (epsilon, Operations<T0> .FromInt32 (2));
			}
			else if (O == 'N')
			{
				result = Operations<T0> .FromInt32 (53);
			}
			else if (O == 'R')
			{
				result = one;
			}
			else if (O == 'M')
			{
				throw new NotSupportedException();
			}
			else if (O == 'U')
			{
				result = Operations<T0> .MinPositiveValue ;
			}
			else if (O == 'L')
			{
				throw new NotSupportedException();
			}
			else if (O == 'O')
			{
				result = Operations<T0> .MaxValue ;
			}
			else
			{
				result = Operations<T0> .Zero;
			}
			return result;
		}

		/// <summary>
		/// Returns the sum of its two arguments.
		/// </summary>
		public static T0 V(T0 O, T0 V)
		{
			return Operations<T0> .Add (O, V);
		}

		/// <summary>
		/// Columns of CB, each used together with the DB entry of the same index, are applied one
		/// at a time to EB, with FB passed through as workspace. Left acts on the rows of EB and
		/// Right on its columns. BB columns are used, and BB may not exceed Z for Left or AB for
		/// Right.
		/// </summary>
		public static void CB(
		MatrixOperationSide O,
		TransposeOperation V,
		int Z,
		int AB,
		int BB,
		Extreme.Collections.Array2D<T0> CB,
		Extreme.Collections.Array1D<T0> DB,
		Extreme.Collections.Array2D<T0> EB,
		Extreme.Collections.Array1D<T0> FB,
		out int GB)
		{
			GB = 0;
			bool left = false;
			bool noTranspose = false;
			int i = 0;
			int first = 0;
			int last = 0;
			int step = 0;
			int rowOffset = 0;
			int columnOffset = 0;
			int rows = 0;
			int columns = 0;
			int order = 0;
			T0 diagonal = Operations<T0> .Zero;
			int lda = CB.LeadingDimension;
			int ldc = EB.LeadingDimension;
			GB = 0;
			left = O == MatrixOperationSide.Left;
			noTranspose = V == TransposeOperation.None;
			if (left)
			{
				order = Z;
			}
			else
			{
				order = AB;
			}
			if (!left && O != MatrixOperationSide.Right)
			{
				GB = (-1);
			}
			else if (!noTranspose && V != TransposeOperation.Transpose)
			{
				GB = (-2);
			}
			else if (Z < 0)
			{
				GB = (-3);
			}
			else if (AB < 0)
			{
				GB = (-4);
			}
			else if (BB < 0 || BB > order)
			{
				GB = (-5);
			}
			else if (lda < Math.Max(1, order))
			{
				GB = (-7);
			}
			else if (ldc < Math.Max(1, Z))
			{
				GB = (-10);
			}
			if (GB != 0)
			{
				ManagedLapack.GG(AF .O(3038), -GB);
				return;
			}
			// When any size is zero the method returns with GB still 0.
			if (Z == 0 || AB == 0 || BB == 0)
			{
				return;
			}
			// Left with Transpose and Right with None run the columns forward. The other two
			// combinations run them backward, so Left with None and BB = 3 visits 2, 1, 0.
			if ((left && !noTranspose) || (!left && noTranspose))
			{
				first = 1;
				last = BB;
				step = 1;
			}
			else
			{
				first = BB;
				last = 1;
				step = -1;
			}
			if (left)
			{
				columns = AB;
				columnOffset = 0;
			}
			else
			{
				rows = Z;
				rowOffset = 0;
			}
			i = first - 1;
			// For Left, each pass narrows EB to rows i onward. For Z = 5 and i = 2, that is 3 rows
			// starting at row 2. For Right, the same narrowing applies to the columns.
			while (step > 0 ? i <= last - 1 : i >= last - 1)
			{
				if (left)
				{
					rows = Z - i;
					rowOffset = i;
				}
				else
				{
					columns = AB - i;
					columnOffset = i;
				}
				// The diagonal entry is replaced with One for the call and restored afterwards.
				// The passed column then starts with a unit element while CB keeps its stored
				// diagonal value.
				diagonal = CB[i, i];
				CB[i, i] = Operations<T0> .One;
				VE<T0>.O(O, rows, columns, (ArraySlice<T0>)CB.ColumnFrom(i, i), DB[i], EB.From(rowOffset, columnOffset), FB);
				CB[i, i] = diagonal;
				i += step;
			}
		}
	}
}
