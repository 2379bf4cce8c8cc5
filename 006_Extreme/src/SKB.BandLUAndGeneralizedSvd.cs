using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.Generic;
using M = Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme
{
	partial class SKB
	{
		/// <summary>
///  ZGBTRF computes an LU factorization of a complex m-by-n band matrix A using
///  partial pivoting with row interchanges.
///
///  This is the blocked version of the algorithm, calling Level 3 BLAS.
///
///  This program is a C# conversion of the LAPACK algorithm.
/// </summary>
/// <param name="a">The number of rows of the matrix A.  m &gt;= 0.</param>
/// <param name="b">
/// The number of columns of the matrix A.  n &gt;= 0.</param>
/// <param name="c">
/// The number of subdiagonals within the band of A.  kl &gt;= 0.</param>
/// <param name="e">
/// The number of superdiagonals within the band of A.  ku &gt;= 0.</param>
/// <param name="f">
/// On entry, the matrix A in band storage. Its leading dimension
/// LDAB must satisfy LDAB &gt;= 2*KL+KU+1.
///
/// On exit, details of the factorization: U is stored as an
/// upper triangular band matrix with KL+KU superdiagonals in
/// rows 1 to KL+KU+1, and the multipliers used during the
/// factorization are stored in rows KL+KU+2 to 2*KL+KU+1.
/// See below for further details.
/// </param>
/// <param name="i">
/// Dimension(min(M,N)).
/// The pivot indices; for 1 &lt;= i &lt;= min(M,N), row i of the
/// matrix was interchanged with row IPIV(i).
/// </param>
/// <param name="k">
/// = 0: successful exit
/// &lt; 0: if INFO = -i, the i-th argument had an illegal value
/// &gt; 0: if INFO = +i, U(i,i) is exactly zero. The factorization
///  has been completed, but the factor U is exactly
///  singular, and division by zero will occur if it is used
///  to solve a system of equations
/// </param>
/// <remarks>
/// The band storage scheme is illustrated by the following example, when
/// M = N = 6, KL = 2, KU = 1:
///
/// On entry:                     On exit:
///
///    *    *    *    +    +    +     *    *    *   u14  u25  u36
///    *    *    +    +    +    +     *    *   u13  u24  u35  u46
///    *   a12  a23  a34  a45  a56    *   u12  u23  u34  u45  u56
///   a11  a22  a33  a44  a55  a66   u11  u22  u33  u44  u55  u66
///   a21  a32  a43  a54  a65   *    m21  m32  m43  m54  m65   *
///   a31  a42  a53  a64   *    *    m31  m42  m53  m64   *    *
/// </remarks>
		public static void BB(int a, int b, int c, int e, Array2D<Complex<double>> f, Array1D<int> i, out int k)
		{

			k = 0;
			var linalg = CoreImplementations<double>.LinearAlgebra;
			var @one = Complex<double>.One;

			var @zero = Complex<double>.Zero;

			int p;
			int q;
			int r;
			int s;
			int t;
			int u;
			int v;
			int w;
			int x;
			int y;
			int z;
			int ab;
			int @as;


			int by;
			int ca;
			int cb;
			int cn;
			int cx;
			var cy = Complex<double>.Zero;

			var da = new Array2D<Complex<double>>(65, 64);
			var db = new Array2D<Complex<double>>(65, 64);


			int dn;


			dn = f.LeadingDimension;

			cb = e + c - 1;

			k = 0;

			if (a < 0)
			{
				k = -1;
			}
			else if (b < 0)
			{
				k = -2;
			}
			else if (c < 0)
			{
				k = -3;
			}
			else if (e < 0)
			{
				k = -4;
			}
			else if (dn < c + cb + 2)
			{
				k = -6;
			}

			if (k != 0)
			{
				ManagedLapack.ReportError("ZGBTRF", -k);
				return;
			}


			if (a == 0 || b == 0)
			{
				return;
			}



			cn = AB(1, "ZGBTRF", " ", a, b, c, e);
			cn = Math.Min(cn, 64);



			// Blocking only pays when the block size exceeds one and fits within the subdiagonals;
			// otherwise the unblocked factorization handles the whole matrix.
			if (cn <= 1 || cn > c)
			{
				AB(a, b, c, e, f, i, out k);
			}
			else
			{
				// Zero the strict upper triangle of the work array used for the right-hand update
				// block, so the triangular solve later sees clean zeros there.
				for (u = 0; u < cn; u++)
				{
					var cm = da.Column(u);
					VectorOperations.SetValue(u, @zero, cm);

					p = u;
				}

				// Zero the strict lower triangle of the second work array, which receives the part
				// of L that falls outside band storage for the current block.
				for (u = 0; u < cn; u++)
				{
					var dw = db.Column(u);
					VectorOperations.SetValue(cn - u - 1, @zero, dw.From(u + 1));

					p = cn;
				}

				// Fill-in elements in columns ku+1 through kl+ku are cleared once up front,
				// because later pivoting can move nonzeros into rows that were never part of A.
				for (u = e + 1; u < Math.Min(cb + 1, b); u++)
				{
					var dz = f.Column(u);
					VectorOperations.SetValue(c - (cb - u) - 1, @zero, dz.From(cb - u + 1));

					p = c;
				}



				@as = 1;

				// Each pass factors a panel of x columns, where x is the block size clipped to the
				// remaining min(m,n) columns.
				for (u = 0; (cn > 0) ? (u <= Math.Min(a, b) - 1) : (u >= Math.Min(a, b) - 1); u = u + cn)
				{

					var ep = f.Column(u);
					x = Math.Min(cn, Math.Min(a, b) - u);
					// q counts rows of the panel's L that stay inside the band below the diagonal
					// block; r counts the rows that spill out and are held in the second work
					// array.
					q = Math.Min(c - x, a - u - x);
					r = Math.Min(x, a - u - c);
					for (y = u; y < u + x; y++)
					{

						// Clear the fill-in column that becomes reachable as the panel moves one
						// step right, before any row swap can write into it.
						if (y + cb + 2 <= b)
						{
							var er = f.Column(y + cb + 1);
							VectorOperations.SetValue(c, @zero, er);

							p = c;
						}



						ca = Math.Min(c, a - y - 1);
						// Pivot search covers the diagonal and at most kl entries below it, since
						// nothing further down is nonzero in a band matrix.
						ab = linalg.AbsoluteMaxIndex(ca + 1, f.ColumnFrom(cb + 1, y)) + 1;
						// Pivots are first recorded relative to the panel start u; they are
						// shifted to global indices once the panel is done.
						i[y] = ab + y - u;

						if (f[cb + ab, y] != @zero)
						{
							// @as tracks the rightmost column touched by any pivot so far; the
							// trailing update must extend at least that far.
							@as = Math.Max(@as, Math.Min(y + e + ab, b));

							if (ab != 1)
							{
								// A pivot row inside the band stays in the banded array; one
								// beyond it lives in the second work array, so the swap is split
								// across both.
								if (ab + y < u + c + 1)
								{
									linalg.Swap(x, ep.From(cb + y - u + 1, dn - 1), ep.From(cb + ab + y - u, dn - 1));
								}
								else
								{
									linalg.Swap(y - u, ep.From(cb + y - u + 1, dn - 1), db.Row(ab + y - u - c - 1));
									linalg.Swap(u + x - y, f.VectorFrom(cb + 1, y, dn - 1), f.VectorFrom(cb + ab, y, dn - 1));
								}
							}



							// Scale the column below the pivot by 1/pivot to form the multipliers;
							// the zero-pivot case skips this to avoid division by zero.
							linalg.MultiplyInPlace(ca, ComplexDoubleOperations.Divide(@one, f[cb + 1, y]), f.ColumnFrom(cb + 2, y));

							z = Math.Min(@as, u + x);
							if (z > y + 1)
							{
								// The rank-one update is limited to columns inside the current
								// panel; columns to the right are updated later with blocked level
								// 3 calls.
								linalg.RankUpdate(ca, z - y - 1, -@one, f.ColumnFrom(cb + 2, y), f.VectorFrom(cb, y + 1, dn - 1), f.From(cb + 1, y + 1, dn - 1));
							}
						}
						else if (k == 0)
						{
							// Only the first zero pivot is reported, as its 1-based column, and
							// factoring continues so the full U is still produced.
							k = y + 1;
						}

						cx = Math.Min(y - u + 1, r);
						if (cx > 0)
						{
							// Move the part of the multiplier column lying below the band into the
							// second work array so the blocked update can use it as a dense block.
							linalg.Copy(cx, f.ColumnFrom(cb + c - y + u + 1, y), db.Column(y - u));
						}

					}

					if (u + x < b)
					{
						// v counts the trailing columns that fit in band storage; w counts the
						// columns past kl+ku that must be handled through the first work array.
						v = Math.Min(@as - u, cb + 1) - x;
						w = Math.Max(0, @as - u - cb - 1);






						// Apply this panel's row interchanges to the v trailing columns, using the
						// panel-relative pivots before they are made global.
						O(v, f.From(cb - x + 1, u + x, dn - 1), 1, x, i.From(u), 1);



						for (p = u; p < u + x; p++)
						{
							i[p] = i[p] + u;
						}



						by = u + x + v;
						// Columns beyond the band are swapped entry by entry, since their rows are
						// not laid out as one contiguous stripe.
						for (p = 0; p < w; p++)
						{
							y = by + p;
							for (s = u + p; s < u + x; s++)
							{
								t = i[s];
								if (t != s + 1)
								{
									cy = f[cb + s - y + 1, y];
									f[cb + s - y + 1, y] = f[cb + t - y, y];
									f[cb + t - y, y] = cy;
								}
							}
						}





						if (v > 0)
						{
							// Form the U12 block: solve with the unit lower triangle of the panel.
							linalg.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, x, v, @one, f.From(cb + 1, u, dn - 1), f.From(cb - x + 1, u + x, dn - 1));



							if (q > 0)
								linalg.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, q, v, x, -@one, f.From(cb + x + 1, u, dn - 1), f.From(cb - x + 1, u + x, dn - 1), @one, f.From(cb + 1, u + x, dn - 1));


							if (r > 0)
								linalg.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, r, v, x, -@one, db, f.From(cb - x + 1, u + x, dn - 1), @one, f.From(cb + c - x + 1, u + x, dn - 1));
						}

						if (w > 0)
						{

							// Copy the upper triangle of the out-of-band columns into the first
							// work array so a dense triangular solve and multiply can run on it.
							for (y = 0; y < w; y++)
							{
								var dj = da.Column(y);
								for (s = y; s < x; s++)
								{
									dj[s] = f[s - y, y + u + cb + 1];
								}
							}

							linalg.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, x, w, @one, f.From(cb + 1, u, dn - 1), da);



							if (q > 0)
								linalg.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, q, w, x, -@one, f.From(cb + x + 1, u, dn - 1), da, @one, f.From(x, u + cb + 1, dn - 1));


							if (r > 0)
								linalg.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, r, w, x, -@one, db, da, @one, f.From(c, u + cb + 1, dn - 1));

							// Write the updated triangle back into band storage.
							for (y = 0; y < w; y++)
							{
								var ig = da.Column(y);
								for (s = y; s < x; s++)
								{
									f[s - y, y + u + cb + 1] = ig[s];
								}
							}
						}
					}
					else
					{

						for (p = u; p < u + x; p++)
						{
							i[p] = i[p] + u;
						}
					}


					// Going backward through the panel, undo the row swaps on the multiplier
					// columns and restore the spilled rows from the second work array to band
					// storage.
					for (y = u + x - 1; y >= u; y--)
					{

						ab = i[y] - y;
						if (ab != 1)
						{
							if (ab + y < u + c + 1)
							{
								linalg.Swap(y - u, ep.From(cb + y - u + 1, dn - 1), ep.From(cb + ab + y - u, dn - 1));
							}
							else
							{
								linalg.Swap(y - u, ep.From(cb + y - u + 1, dn - 1), db.Row(ab + y - u - c - 1));
							}
						}

						cx = Math.Min(r, y - u + 1);
						if (cx > 0)
						{
							linalg.Copy(cx, db.Column(y - u), f.ColumnFrom(cb + c - y + u + 1, y));
						}
					}

				}
			}
		}




















/// <summary>
///  ZGGSVP3 computes unitary matrices U, V and Q such that U'*A*Q and
///  V'*B*Q are in upper triangular form, as the preprocessing step
///  for the generalized singular value decomposition.
/// </summary>
		public static void O(char a, char b, char c, int e, int f, int i, Array2D<Complex<double>> k, Array2D<Complex<double>> l, double m, double n, out int p, out int q, Array2D<Complex<double>> r, Array2D<Complex<double>> s, Array2D<Complex<double>> t, Array1D<int> u, Array1D<double> v, Array1D<Complex<double>> w, Array1D<Complex<double>> x, int y, out int z)
		{

			p = 0;
			q = 0;
			z = 0;



			var @one = Complex<double>.One;

			var @zero = Complex<double>.Zero;



			bool by;

			bool ca;

			bool cb;

			bool cn;

			bool cx;


			int cy;

			int da;
			int db;
			int dn;

			int @do;
			int dx;
			int dy;


			int eq;





			dn = k.LeadingDimension;
			@do = l.LeadingDimension;


			dx = r.LeadingDimension;
			dy = s.LeadingDimension;


			eq = t.LeadingDimension;




			cb = a == 'U';

			cn = b == 'V';

			ca = c == 'Q';

			by = true;

			cx = y == -1;


			db = 1;

			z = 0;


			if (!cb && a != 'N')
			{
				z = -1;
			}
			else if (!cn && b != 'N')
			{
				z = -2;
			}
			else if (!ca && c != 'N')
			{
				z = -3;
			}
			else if (e < 0)
			{
				z = -4;
			}
			else if (f < 0)
			{
				z = -5;
			}
			else if (i < 0)
			{
				z = -6;
			}
			else if (dn < Math.Max(1, e))
			{
				z = -8;
			}
			else if (@do < Math.Max(1, f))
			{
				z = -10;
			}
			else if (dx < 1 || (cb && dx < e))
			{
				z = -16;
			}
			else if (dy < 1 || (cn && dy < f))
			{
				z = -18;
			}
			else if (eq < 1 || (ca && eq < i))
			{
				z = -20;
			}
			else if ((y < 1) && (!cx))
			{
				z = -24;
			}

			if (z == 0)
			{
				// A workspace query to the QR routine on B gets its preferred size, which is
				// combined with the sizes needed by the later steps.
				O(f, i, l, u, w, x, -1, v, out z);
				db = (int)(x[0].Re);
				if (cn)
				{
					db = Math.Max(db, f);
				}
				db = Math.Max(db, Math.Min(i, f));
				db = Math.Max(db, e);
				if (ca)
				{
					db = Math.Max(db, i);
				}

				O(e, i, k, u, w, x, -1, v, out z);
				db = Math.Max(db, (int)(x[0].Re));
				db = Math.Max(1, db);
				// The chosen workspace size is returned in the first element of the work array,
				// stored as a complex number.
				x[0] = new Complex<double>(db);
			}

			if (z != 0)
			{
				ManagedLapack.ReportError("ZGGSVP3", -z);
				return;
			}


			if (cx)
			{
				return;
			}



			// Clearing the pivot array marks every column of B as free, so the QR with column
			// pivoting may move any of them.
			VectorOperations.SetValue<int>(i, 0, u);
			cy = i;
			O(f, i, l, u, w, x, y, v, out z);

			// Apply the same column permutation to A so that A and B stay aligned column for
			// column.
			O(by, e, i, k, u);




			q = 0;
			cy = 0;
			// The numerical rank l of B counts the diagonal entries of R whose magnitude is above
			// the tolerance n.
			while (cy < Math.Min(f, i))
			{
				if (Complex<double>.Abs(l[cy, cy]) > n)
				{
					q = q + 1;
				}
				cy++;
			}

			if (cn)
			{

				// V is formed from the Householder vectors stored below the diagonal of B.
				O(MatrixTriangle.Both, f, f, @zero, @zero, s);






				if (f > 1)
				{
					O(MatrixTriangle.Lower, f - 1, i, l.From(1, 0), s.From(1, 0));
				}


				DB(f, f, Math.Min(f, i), s, w, x, out z);
			}

			// Clear everything below the diagonal in B's leading l rows, and all rows below l, so
			// B becomes [R; 0].
			for (da = 0; da < q - 1; da++)
			{
				var ht = l.Column(da);
				VectorOperations.SetValue<Complex<double>>(q - da - 1, @zero, ht.From(da + 1));
				cy = q;
			}
			if (f > q)
			{
				O(MatrixTriangle.Both, f - q, i, @zero, @zero, l.From(q, 0));
			}

			if (ca)
			{
				O(MatrixTriangle.Both, i, i, @zero, @one, t);
				O(by, i, i, t, u);
			}



			// If B's rank-l rows are wide, an RQ step pushes R to the rightmost l columns, and the
			// same transform is applied to A and Q.
			if ((f >= q) && i != q)
			{

				BB(q, i, l, w, x, out z);


				CB(MatrixOperationSide.Right, TransposeOperation.ConjugateTranspose, e, i, q, l, w, k, x, out z);


				if (ca)
				{
					CB(MatrixOperationSide.Right, TransposeOperation.ConjugateTranspose, i, i, q, l, w, t, x, out z);
				}



				O(MatrixTriangle.Both, q, i - q, @zero, @zero, l);

				for (da = i - q; da < i; da++)
				{
					var hh = l.Column(da);
					VectorOperations.SetValue(q - (da - i + q) - 1, @zero, hh.From(da - i + q + 1));

					cy = q;
				}
			}

			// Factor only the first n-l columns of A, which are the columns not used by B's
			// triangle.
			VectorOperations.SetValue<int>(i - q, 0, u);
			cy = i - q;
			O(e, i - q, k, u, w, x, y, v, out z);
			p = 0;

			cy = 0;
			// k is the numerical rank of that block, measured against the tolerance m.
			while (cy < Math.Min(e, i - q))
			{
				if (Complex<double>.Abs(k[cy, cy]) > m)
				{
					p = p + 1;
				}
				cy++;

			}

			// Carry the QR transform of A's first block across to the l columns reserved for B.
			O(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, e, q, Math.Min(e, i - q), k, w, k.From(0, i - q), x, out z);



			if (cb)
			{

				O(MatrixTriangle.Both, e, e, @zero, @zero, r);






				if (e > 1)
				{
					O(MatrixTriangle.Lower, e - 1, i - q, k.From(1, 0), r.From(1, 0));
				}


				DB(e, e, Math.Min(e, i - q), r, w, x, out z);
			}

			if (ca)
			{
				O(by, i, i - q, t, u);
			}



			for (da = 0; da < p - 1; da++)
			{
				var hj = k.Column(da);
				VectorOperations.SetValue(p - da - 1, @zero, hj.From(da + 1));
				cy = p;
			}
			if (e > p)
			{
				O(MatrixTriangle.Both, e - p, i - q, @zero, @zero, k.From(p, 0));
			}



			// As with B, an RQ step moves A's triangle to the right end of its block when the
			// block has more columns than the rank.
			if (i - q > p)
			{

				BB(p, i - q, k, w, x, out z);




				if (ca)
				{
					CB(MatrixOperationSide.Right, TransposeOperation.ConjugateTranspose, i, i - q, p, k, w, t, x, out z);
				}



				O(MatrixTriangle.Both, p, i - q - p, @zero, @zero, k);

				for (da = i - q - p; da < i - q; da++)
				{
					var hk = k.Column(da);
					VectorOperations.SetValue(p - (da - i + q + p) - 1, @zero, hk.From(da - i + q + p + 1));
					cy = p;
				}
			}

			// The rows of A below k are QR-factored over the last l columns, and U takes up that
			// transform.
			if (e > p)
			{
				AB(e - p, q, k.From(p, i - q), w, x, out z);
				if (cb)
				{
					O(MatrixOperationSide.Right, TransposeOperation.None, e, e - p, Math.Min(e - p, q), k.From(p, i - q), w, r.From(0, p), x, out z);
				}

				for (da = i - q; da < i; da++)
				{
					var hl = k.Column(da);
					VectorOperations.SetValue(e - (da - i + p + q) - 1, @zero, hl.From(da - i + p + q + 1));
					cy = e;
				}
			}



			// Restore the workspace size after the inner calls have overwritten the first work
			// element.
			x[0] = new Complex<double>(db);
		}




/// <summary>
///  ZGGBAK forms the right or left eigenvectors of a complex generalized
///  eigenvalue problem A*x = lambda*B*x, by backward transformation on
///  the computed eigenvectors of the balanced pair of matrices output by
///  ZGGBAL.
/// </summary>
/// <param name="a">
/// Specifies the type of backward transformation required:
/// = 'N':  do nothing, return immediately;
/// = 'P':  do backward transformation for permutation only;
/// = 'S':  do backward transformation for scaling only;
/// = 'B':  do backward transformations for both permutation and
///         scaling.
/// JOB must be the same as the argument JOB supplied to ZGGBAL.
/// </param>
/// <param name="b">
/// = Right: V contains right eigenvectors;
///
/// = Left: V contains left eigenvectors.
/// </param>
/// <param name="c">The number of rows of the matrix V.  N &gt;= 0.</param>
/// <param name="e">
/// The column indices ILO and IHI determined by ZGGBAL.
/// 1 &lt;= ILO &lt;= IHI &lt;= N, if N &gt; 0; ILO=1 and IHI=0, if N=0.
/// </param>
/// <param name="f">The index IHI determined by ZGGBAL.</param>
/// <param name="i">
/// The permutation and scaling factors applied to the left side
/// of A and B (LSCALE from ZGGBAL).
/// </param>
/// <param name="k">
/// The permutation and scaling factors applied to the right side
/// of A and B (RSCALE from ZGGBAL).
/// </param>
/// <param name="l">The number of columns of the matrix V.  M &gt;= 0.</param>
/// <param name="m">
/// The right or left eigenvectors to be transformed, as returned by
/// ZTGEVC. On exit, the transformed eigenvectors.
/// </param>
/// <param name="n">
/// = 0:  successful exit.
/// &lt; 0:  if INFO = -i, the i-th argument had an illegal value.
/// </param>
		public static void O(char a, Extreme.Mathematics.MatrixOperationSide b, int c, int e, int f, Array1D<double> i, Array1D<double> k, int l, Array2D<Complex<double>> m, out int n)
		{

			n = 0;


			var linalg = CoreImplementations<Double>.LinearAlgebra;



			bool p;


			bool q;


			int r;


			int s;

			int t;



			t = m.LeadingDimension;




			q = b == Extreme.Mathematics.MatrixOperationSide.Right;
			p = b == Extreme.Mathematics.MatrixOperationSide.Left;
			n = 0;

			if (a != 'N' && a != 'P' && a != 'S' && a != 'B')
			{
				n = -1;
			}
			else if (!q && !p)
			{
				n = -2;
			}
			else if (c < 0)
			{
				n = -3;
			}
			else if (e < 1)
			{
				n = -4;
			}
			else if ((c == 0) && (f == 0) && (e != 1))
			{
				n = -4;
			}
			else
			{
				if ((c > 0) && ((f < e) || (f > Math.Max(1, c))))
				{
					n = -5;
				}
				else if ((c == 0) && (e == 1) && (f != 0))
				{
					n = -5;
				}
				else if (l < 0)
				{
					n = -8;
				}
				else if (t < Math.Max(1, c))
				{
					n = -10;
				}
			}

			if (n != 0)
			{
				ManagedLapack.ReportError("ZGGBAK", -n);
				return;
			}



			if (c == 0)
			{
				return;
			}

			if (l == 0)
			{
				return;
			}

			if (a == 'N')
			{
				return;
			}


			// Scaling applies only to rows ilo..ihi; when ilo equals ihi that range is a single
			// row and the scaling is skipped.
			if (e != f)
			{
				if ((a == 'S') || (a == 'B'))
				{

					if (q)
					{
						for (r = e - 1; r < f; r++)
						{
							linalg.MultiplyInPlace(l, k[r], m.Row(r));

						}
					}



					if (p)
					{
						for (r = e - 1; r < f; r++)
						{
							linalg.MultiplyInPlace(l, i[r], m.Row(r));
						}
					}
				}
			}

			if ((a == 'P') || (a == 'B'))
			{

				if (q)
				{
					if (e != 1)
					{
						// Rows outside ilo..ihi are undone in reverse order of the swaps the
						// balancing applied. The stored factor holds a 1-based row index.
						for (r = e - 2; r >= 0; r--)
						{
							s = (int)(k[r]) - 1;
							if (s != r)
							{
								linalg.Swap(l, m.Row(r), m.Row(s));
							}

						}
					}


					if (f != c)
					{
						for (r = f; r < c; r++)
						{
							s = (int)(k[r]) - 1;
							if (s != r)
							{
								linalg.Swap(l, m.Row(r), m.Row(s));
							}
						}
					}
				}



				if (p)
				{
					if (e != 1)
					{
						for (r = e - 2; r >= 0; r--)
						{
							s = (int)(i[r]) - 1;
							if (s != r)
							{
								linalg.Swap(l, m.Row(r), m.Row(s));
							}

						}
					}


					if (f != c)
					{
						for (r = f; r < c; r++)
						{
							s = (int)(i[r]) - 1;
							if (s != r)
							{
								linalg.Swap(l, m.Row(r), m.Row(s));
							}
						}
					}


				}
			}
		}











































/// <summary>
///  ZGBTRS solves a system of linear equations
///      A * X = B  or  A' * X = B
///  with a general band matrix A using the LU factorization computed
///  by ZGBTRF.
/// </summary>
/// <param name="a">
/// Specifies the form of the system of equations:
/// None:  A * X = B     (No transpose)
///
/// Transpose:  A'* X = B     (Transpose)
///
/// ConjugateTranspose:  A'* X = B     (Conjugate transpose)
/// </param>
/// <param name="b">The order of the matrix A.  N &gt;= 0.</param>
/// <param name="c">
/// The number of subdiagonals within the band of A.  KL &gt;= 0.</param>
/// <param name="e">
/// The number of superdiagonals within the band of A.  KU &gt;= 0.</param>
/// <param name="f">The number of right hand sides, i.e., the number of columns of the matrix B.  NRHS &gt;= 0.</param>
/// <param name="i">
/// The details of the LU factorization of the band matrix A, as returned by ZGBTRF.
/// Its leading dimension LDAB must satisfy LDAB &gt;= 2*KL+KU+1.
/// </param>
/// <param name="k">
/// The pivot indices from ZGBTRF; for 1&lt;=i&lt;=N, row i of the matrix was
/// interchanged with row IPIV(i).
/// </param>
/// <param name="l">
/// On entry, the right hand side matrix B; on exit, the solution matrix X.
/// Its leading dimension LDB must satisfy LDB &gt;= max(1,N).
/// </param>
/// <param name="m">
/// = 0:  successful exit
/// &lt; 0:  if INFO = -i, the i-th argument had an illegal value
/// </param>
		public static void Z(Extreme.Mathematics.TransposeOperation a, int b, int c, int e, int f, Array2D<Complex<double>> i, Array1D<int> k, Array2D<Complex<double>> l, out int m)
		{

			m = 0;


			var linalg = CoreImplementations<double>.LinearAlgebra;


			var one = Complex<double>.One;

			bool n;

			bool p;

			int s;
			int t;


			int v;
			int w;

			int x;


			int y;


			int z;



			y = i.LeadingDimension;
			z = l.LeadingDimension;
			m = 0;
			p = a == Extreme.Mathematics.TransposeOperation.None;

			if (!p && a != TransposeOperation.Transpose && a != TransposeOperation.ConjugateTranspose)
			{
				m = -1;
			}
			else if (b < 0)
			{
				m = -2;
			}
			else if (c < 0)
			{
				m = -3;
			}
			else if (e < 0)
			{
				m = -4;
			}
			else if (f < 0)
			{
				m = -5;
			}
			else if (y < 2 * c + e + 1)
			{
				m = -7;
			}
			else if (z < Math.Max(1, b))
			{
				m = -10;
			}

			if (m != 0)
			{
				ManagedLapack.ReportError("ZGBTRS", -m);
				return;
			}



			if (b == 0 || f == 0)
			{
				return;
			}

			// Band storage puts the diagonal of U in row kl+ku; the multipliers start one row
			// below it.
			x = e + c + 1;
			n = c > 0;
			if (p)
			{

				if (n)
				{
					// Forward solve with L, applying each pivot swap just before its column's
					// update, the same order used during factorization.
					for (t = 0; t <= b - 2; t++)
					{

						w = Math.Min(c, b - t - 1);
						v = k[t] - 1;
						if (v != t)
						{
							linalg.Swap(f, l.Row(v), l.Row(t));
						}

						linalg.RankUpdate(w, f, -one, i.ColumnFrom(x, t), l.Row(t), l.From(t + 1, 0));

					}
				}



				for (s = 0; s < f; s++)
				{
					// U has kl+ku superdiagonals because pivoting adds fill-in above ku.
					linalg.BandTriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, b, c + e, i, l.Column(s));


				}
			}
			else
			{
				if (a == TransposeOperation.Transpose)
				{
					for (s = 0; s < f; s++)
					{
						linalg.BandTriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, b, c + e, i, l.Column(s));


					}


					if (n)
					{
						// In the transposed solve L is undone backward, and each swap is applied
						// after its update, reversing the forward order.
						for (t = b - 2; t >= 0; t--)
						{

							w = Math.Min(c, b - t - 1);

							linalg.MultiplyAndAddInPlace(TransposeOperation.Transpose, w, f, -one, l.From(t + 1, 0), i.ColumnFrom(x, t), one, l.Row(t));
							v = k[t] - 1;
							if (v != t)
							{
								linalg.Swap(f, l.Row(v), l.Row(t));
							}
						}
					}
				}
				else
				{

					for (s = 0; s < f; s++)
					{
						linalg.BandTriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, b, c + e, i, l.Column(s));


					}

					if (n)
					{
						for (t = b - 2; t >= 0; t--)
						{
							w = Math.Min(c, b - t - 1);

							// The row is conjugated before and after the update so the multiply
							// produces a conjugate-transpose product.
							ftz(f, l.Row(t));

							linalg.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, w, f, -one, l.From(t + 1, 0), i.ColumnFrom(x, t), one, l.Row(t));

							ftz(f, l.Row(t));

							v = k[t] - 1;
							if (v != t)
							{
								linalg.Swap(f, l.Row(v), l.Row(t));
							}
						}
					}
				}
			}
		}







/// <summary>
///  ZGGSVD3 computes the generalized singular value decomposition (GSVD)
///  of an M-by-N complex matrix A and P-by-N complex matrix B:
///
///       U'*A*Q = D1*( 0 R ),    V'*B*Q = D2*( 0 R )
///
///  where U, V and Q are unitary matrices, and Z' is the conjugate transpose
///  of Z.  Let K+L = the effective numerical rank of the matrix (A',B')',
///  then R is a K+L-by-K+L nonsingular upper triangular matrix, D1 and
///  D2 are M-by-(K+L) and P-by-(K+L) "diagonal" matrices and of the
///  following structures, respectively:
///
///  If M-K-L &gt;= 0,
///
///                      K  L
///         D1 =     K ( I  0 )
///                  L ( 0  C )
///              M-K-L ( 0  0 )
///
///                    K  L
///         D2 =   L ( 0  S )
///              P-L ( 0  0 )
///
///                  N-K-L  K    L
///    ( 0 R ) = K (  0   R11  R12 )
///              L (  0    0   R22 )
///  where
///
///    C = DIAG( ALPHA(K+1), ... , ALPHA(K+L) ),
///    S = DIAG( BETA(K+1),  ... , BETA(K+L)  ),
///    C**2 + S**2 = I.
///
///    R is stored in A(1:K+L,N-K-L+1:N) on exit.
///
///  If M-K-L &lt; 0,
///
///                    K M-K K+L-M
///         D1 =   K ( I  0    0   )
///              M-K ( 0  C    0   )
///
///                      K M-K K+L-M
///         D2 =   M-K ( 0  S    0  )
///              K+L-M ( 0  0    I  )
///                P-L ( 0  0    0  )
///
///                     N-K-L  K   M-K  K+L-M
///    ( 0 R ) =     K ( 0    R11  R12  R13  )
///                M-K ( 0     0   R22  R23  )
///              K+L-M ( 0     0    0   R33  )
///
///  where
///  C = DIAG( ALPHA(K+1), ... , ALPHA(M) ),
///  S = DIAG( BETA(K+1),  ... , BETA(M)  ),
///  C**2 + S**2 = I.
///
///  R = ( R11 R12 R13 ) is stored in A(1:M, N-K-L+1:N) and R33 is stored
///      (  0  R22 R23 )
///  in B(M-K+1:L,N+M-K-L+1:N) on exit.
///
///  The routine computes C, S, R, and optionally the unitary
///  transformation matrices U, V and Q.
///
///  In particular, if B is an N-by-N nonsingular matrix, then the GSVD of
///  A and B implicitly gives the SVD of A*inv(B):
///                       A*inv(B) = U*(D1*inv(D2))*V'.
///  If ( A',B')' has orthonormal columns, then the GSVD of A and B is also
///  equal to the CS decomposition of A and B. Furthermore, the GSVD can
///  be used to derive the solution of the eigenvalue problem:
///                       A'*A x = lambda* B'*B x.
///  In some literature, the GSVD of A and B is presented in the form
///                   U'*A*X = ( 0 D1 ),   V'*B*X = ( 0 D2 )
///  where U and V are unitary and X is nonsingular, D1 and D2 are
///  ``diagonal''.  The former GSVD form can be converted to the latter
///  form by taking the nonsingular matrix X as
///
///                       X = Q*(  I   0    )
///                             (  0 inv(R) )
/// </summary>
/// <param name="a">
/// = 'U':  Unitary matrix U is computed;
/// = 'N':  U is not computed.
/// </param>
/// <param name="b">
/// = 'V':  Unitary matrix V is computed;
/// = 'N':  V is not computed.
/// </param>
/// <param name="c">
/// = 'Q':  Unitary matrix Q is computed;
/// = 'N':  Q is not computed.
/// </param>
/// <param name="e">The number of rows of the matrix A.  M &gt;= 0.</param>
/// <param name="f">The number of columns of the matrices A and B.  N &gt;= 0.</param>
/// <param name="i">The number of rows of the matrix B.  P &gt;= 0.</param>
/// <param name="k">
/// On exit, K, the dimension of the subblocks described above.
/// K + L is the effective numerical rank of (A',B')'.
/// </param>
/// <param name="l">
/// On exit, L, the dimension of the subblocks described above.
/// K + L is the effective numerical rank of (A',B')'.
/// </param>
/// <param name="p">
/// The values of the diagonal matrix D1 that
///  characterize U and V.  See Purpose for details.
/// </param>
/// <param name="q">
/// The values of the diagonal matrix D2 that
/// characterize U and V.  See Purpose for details.
/// </param>
/// <param name="u">
/// Workspace. On exit, the first element holds the optimal workspace size.
/// </param>
		public static void O(char a, char b, char c, int e, int f, int i, out int k, out int l, Array2D<Complex<double>> m, Array2D<Complex<double>> n, Array1D<double> p, Array1D<double> q, Array2D<Complex<double>> r, Array2D<Complex<double>> s, Array2D<Complex<double>> t, Array1D<Complex<double>> u, int v, Array1D<double> w, Array1D<int> x, out int y)
		{

			k = 0;
			l = 0;
			y = 0;



			bool z;

			bool ab;
			bool @as;


			bool by;


			int ca;
			int cb;

			int cn;

			int cx;
			int cy;
			int da;


			double db;
			double dn;
			double @do;
			double dx;
			double dy = 0;

			double eq = 0;

			double gt;

			double hi;

			int id;
			int @if;
			int im;

			int @in;

			int @is;

			id = m.LeadingDimension;
			@if = n.LeadingDimension;
			im = r.LeadingDimension;
			@in = s.LeadingDimension;
			@is = t.LeadingDimension;

			ab = a == 'U';

			@as = b == 'V';

			z = c == 'Q';

			by = v == -1;



			da = 1;



			y = 0;



			if (!ab && a != 'N')
			{
				y = -1;
			}
			else if (!@as && b != 'N')
			{
				y = -2;
			}
			else if (!z && c != 'N')
			{
				y = -3;
			}
			else if (e < 0)
			{
				y = -4;
			}
			else if (f < 0)
			{
				y = -5;
			}
			else if (i < 0)
			{
				y = -6;
			}
			else if (id < Math.Max(1, e))
			{
				y = -10;
			}
			else if (@if < Math.Max(1, i))
			{
				y = -12;
			}
			else if (im < 1 || (ab && im < e))
			{
				y = -16;
			}
			else if (@in < 1 || (@as && @in < i))
			{
				y = -18;
			}
			else if (@is < 1 || (z && @is < f))
			{
				y = -20;
			}
			else if ((v < 1) && (!by))
			{
				y = -24;
			}

			if (y == 0)
			{
				// The workspace query has to run before the tolerances are known, so placeholder
				// zero tolerances are passed.
				O(a, b, c, e, i, f, m, n, dy, eq, out k, out l, r, s, t, x, w, u, u, -1, out y);
				// The first f workspace entries hold the row and column scaling, so the query
				// result is increased by f.
				da = f + (int)(u[0].Re);
				da = Math.Max(2 * f, da);
				da = Math.Max(1, da);
				u[0] = new Complex<double>(da);
			}

			if (y != 0)
			{
				ManagedLapack.ReportError("ZGGSVD3", -y);
				return;
			}


			if (by)
			{
				return;
			}



			db = O(Extreme.Mathematics.MatrixNorm.OneNorm, e, f, m, w);
			dn = O(Extreme.Mathematics.MatrixNorm.OneNorm, i, f, n, w);


			gt = O("Precision");
			hi = O("Safe Minimum");
			// Tolerances are max dimension times norm times machine precision; the safe minimum
			// keeps a zero norm from producing a zero tolerance.
			dy = Math.Max(e, f) * Math.Max(db, hi) * gt;
			eq = Math.Max(i, f) * Math.Max(dn, hi) * gt;



			O(a, b, c, e, i, f, m, n, dy, eq, out k, out l, r, s, t, x, w, u, u.From(f), v - f, out y);
			O(a, b, c, e, i, f, k, l, m, n, dy, eq, p, q, r, s, t, u, out cy, out y);

			CoreImplementations<double>.LinearAlgebra.Copy(f, p, w);



			cb = Math.Min(l, e - k);
			// Selection sort on alpha for the l or m-k generalized values. Only the sort
			// permutation is stored in the integer array; the alpha values themselves are left
			// unchanged.
			for (ca = 0; ca < cb; ca++)
			{

				cn = ca + 1;
				@do = w[k + ca];
				for (cx = ca + 2; cx <= cb; cx++)
				{
					dx = w[k + cx - 1];
					if (dx > @do)
					{
						cn = cx;
						@do = dx;
					}
				}



				if (cn != ca + 1)
				{
					w[k + cn - 1] = w[k + ca];
					w[k + ca] = @do;
					// The stored index is 1-based and names the position that was swapped with row
					// k+ca.
					x[k + ca] = k + cn;
				}
				else
				{
					x[k + ca] = k + ca + 1;
				}
			}





			u[0] = new Complex<double>(da);
		}
	}
}
