/*
 * Performs one multishift QR sweep on the active block of the complex upper Hessenberg matrix h,
 * between the 1-based positions ktop and kbot. Shifts are taken in pairs, and each pair drives one
 * small bump that is chased down the diagonal, with bumps spaced three columns apart. For each
 * column step, a vector per bump is built into a column of v, then applied to h from the left and
 * from the right. Negligible subdiagonal entries are then zeroed, and a delayed fill row is
 * written below each bump. When accum is set, the right-hand updates go into u for the current
 * window of kdu columns, and u is later applied to the rest of h and z in strips of nh columns or
 * nv rows, using wh and wv as workspace.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{

	// Based on LAPACK subroutine ZLAQR5.
	internal partial class SKB
	{
		/// <summary>
		/// ktop, kbot, iloz, ihiz, incol and krcol are 1-based positions, while every array is
		/// indexed from 0, which is why most subscripts carry a -1. Row 0 of each v column is the
		/// scale, and rows 1 and 2 are the trailing entries of a vector whose leading entry is
		/// taken as one, as the update formulas below show.
		/// </summary>
		public static void O(bool wantT, bool wantZ, int kacc22, int n, int ktop, int kbot, int nshfts, Array1D<Complex<double>> shifts, Array2D<Complex<double>> h, int iloz, int ihiz, Array2D<Complex<double>> z, Array2D<Complex<double>> v, Array2D<Complex<double>> u, int nv, Array2D<Complex<double>> wv, int nh, Array2D<Complex<double>> wh)
		{
			LinearAlgebraOperations<double> blas = CoreImplementations<double>.LinearAlgebra;
			Complex<double> zero = Complex<double>.Zero;
			Complex<double> one = Complex<double>.One;
			Complex<double> alpha = Complex<double>.Zero;
			Complex<double> beta = Complex<double>.Zero;
			Complex<double> refsum = Complex<double>.Zero;
			double h11 = 0;
			double h12 = 0;
			double h21 = 0;
			double safmax = 0;
			double safmin = 0;
			double scl = 0;
			double smlnum = 0;
			double tst1 = 0;
			double tst2 = 0;
			double ulp = 0;
			int i2 = 0;
			int i4 = 0;
			int incol = 0;
			int j = 0;
			int j2 = 0;
			int j4 = 0;
			int jbot = 0;
			int jcol = 0;
			int jlen = 0;
			int jrow = 0;
			int jtop = 0;
			int k = 0;
			int k1 = 0;
			int kdu = 0;
			int kms = 0;
			int knz = 0;
			int krcol = 0;
			int kzs = 0;
			int m = 0;
			int m22 = 0;
			int mbot = 0;
			int mend = 0;
			int mstart = 0;
			int mtop = 0;
			int nbmps = 0;
			int ndcol = 0;
			int ns = 0;
			int nu = 0;
			bool accum = false;
			bool blk22 = false;
			bool bmp22 = false;
			Array1D<Complex<double>> vt = new Array1D<Complex<double>>(3);
			// cabs1 is used wherever an entry's size is needed in a test.
			Func<Complex<double>, double> cabs1 = cr.ezo.IB;
			if (nshfts < 2)
			{
				return;
			}
			if (ktop >= kbot)
			{
				return;
			}
			// Only whole pairs of shifts are used, so nshfts = 5 gives ns = 4 and the last shift
			// is ignored.
			ns = nshfts - nshfts % 2;
			safmin = O("SAFE MINIMUM");
			safmax = 1.0 / safmin;
			O(ref safmin, ref safmax);
			ulp = O("PRECISION");
			// smlnum sets the floor under the deflation tests below, so that tiny blocks are not
			// judged only relative to ulp.
			smlnum = safmin * (n / ulp);
			// accum routes right-hand updates into u instead of z, and blk22 picks the blocked
			// product that relies on the structure of u; that product needs more than one bump.
			accum = kacc22 == 1 || kacc22 == 2;
			blk22 = ns > 2 && kacc22 == 2;
			if (ktop + 2 <= kbot)
			{
				// Clears the entry two rows below the diagonal at column ktop, so that no leftover
				// value there enters the first vector or the fill tests.
				h[ktop + 1, ktop - 1] = zero;
			}
			// With nbmps bumps three columns apart, the window spans kdu columns. For example,
			// nbmps = 2 gives kdu = 9 and a first incol of ktop - 4, so the last bump starts just
			// above ktop.
			nbmps = ns / 2;
			kdu = 6 * nbmps - 3;
			incol = 3 * (1 - nbmps) + ktop - 1;
			// nbmps is at least 1, so the step 3*nbmps - 2 is positive and incol moves down until
			// it passes kbot - 2.
			while (3 * nbmps - 2 > 0 ? incol <= kbot - 2 : incol >= kbot - 2)
			{
				ndcol = incol + kdu;
				if (accum)
				{
					O(MatrixTriangle.Both, kdu, kdu, zero, one, u);
				}
				// Each krcol moves every active bump down by one column, and within one window
				// there are 3*nbmps - 2 such steps.
				for (krcol = incol; krcol <= System.Math.Min(incol + 3 * nbmps - 3, kbot - 2); krcol++)
				{
					// mtop is the first bump whose position K = krcol + 3(m-1) has reached ktop -
					// 1. For example, ktop = 1 and krcol = -3 give mtop = 2, because bump 1 is
					// still outside the block. mbot is the last bump whose three rows K+1..K+3 fit
					// at or above kbot.
					mtop = System.Math.Max(1, (ktop - krcol + 1) / 3 + 1);
					mbot = System.Math.Min(nbmps, (kbot - krcol) / 3);
					m22 = mbot;
					// bmp22 marks the bump just after mbot, sitting at K = kbot - 2, where only
					// two rows are left, so it gets a two-entry vector.
					bmp22 = mbot < nbmps && krcol + 3 * m22 == kbot - 2;
					for (m = mtop - 1; m < mbot; m++)
					{
						// k is the 0-based column index of K, so h[k+1, k] is the 1-based entry
						// H(K+1, K).
						k = krcol + 3 * m - 1;
						// At K = ktop - 1 a new bump enters. Column m is filled from the shift
						// pair 2m, 2m+1 and the block at the top left, and a second call writes
						// the scale into v[0, m].
						if (k + 1 == ktop - 1)
						{
							Z(3, h.From(ktop - 1, ktop - 1), shifts[2 * (m + 1) - 2], shifts[2 * (m + 1) - 1], v.Column(m));
							alpha = v[0, m];
							Z(3, ref alpha, (ArraySlice<Complex<double>>)v.ColumnFrom(1, m), out v.Values[v.GetIndex(0, m)]);
						}
						else
						{
							// An existing bump: the vector comes from column K of h, rows
							// K+1..K+3. After the call, that column is meant to become (beta, 0,
							// 0).
							beta = h[k + 1, k];
							v[1, m] = h[k + 2, k];
							v[2, m] = h[k + 3, k];
							Z(3, ref beta, (ArraySlice<Complex<double>>)v.ColumnFrom(1, m), out v.Values[v.GetIndex(0, m)]);
							// The else branch runs only when h[k+3, k] and h[k+3, k+1] are both
							// zero while h[k+3, k+2] is not.
							if (h[k + 3, k] != zero || (h[k + 3, k + 1] != zero || h[k + 3, k + 2] == zero))
							{
								h[k + 1, k] = beta;
								h[k + 2, k] = zero;
								h[k + 3, k] = zero;
							}
							else
							{
								// A second vector vt is built from the same shift pair, starting
								// one position lower. refsum is what applying vt to column k would
								// remove from its leading entry.
								Z(3, h.From(k + 1, k + 1), shifts[2 * (m + 1) - 2], shifts[2 * (m + 1) - 1], vt);
								alpha = vt[0];
								Z(3, ref alpha, vt.From(1, 1), out vt.Values[vt.GetIndex(0)]);
								refsum = Complex<double>.ConjugateMultiply(vt[0], ComplexDoubleOperations.Add(h[k + 1, k], Complex<double>.ConjugateMultiply(vt[1], h[k + 2, k])));
								// If vt would leave residue in rows K+2 and K+3 larger than ulp
								// times the three diagonal sizes, vt is dropped and the first
								// result is kept.
								if (cabs1(ComplexDoubleOperations.Subtract(h[k + 2, k], ComplexDoubleOperations.Multiply(refsum, vt[1]))) + cabs1(ComplexDoubleOperations.Multiply(refsum, vt[2])) > ulp * (cabs1(h[k, k]) + cabs1(h[k + 1, k + 1]) + cabs1(h[k + 2, k + 2])))
								{
									h[k + 1, k] = beta;
									h[k + 2, k] = zero;
									h[k + 3, k] = zero;
								}
								else
								{
									// Otherwise vt replaces column m of v, and column k keeps only
									// its reduced leading entry.
									h[k + 1, k] -= refsum;
									h[k + 2, k] = zero;
									h[k + 3, k] = zero;
									v[0, m] = vt[0];
									v[1, m] = vt[1];
									v[2, m] = vt[2];
								}
							}
						}
					}
					// k now points at the two-row bump m22, if there is one.
					k = krcol + 3 * m22 - 1;
					if (bmp22)
					{
						if (k + 1 == ktop - 1)
						{
							Z(2, h.From(k + 1, k + 1), shifts[2 * (m22 + 1) - 2], shifts[2 * (m22 + 1) - 1], v.Column(m22));
							beta = v[0, m22];
							Z(2, ref beta, (ArraySlice<Complex<double>>)v.ColumnFrom(1, m22), out v.Values[v.GetIndex(0, m22)]);
						}
						else
						{
							beta = h[k + 1, k];
							v[1, m22] = h[k + 2, k];
							Z(2, ref beta, (ArraySlice<Complex<double>>)v.ColumnFrom(1, m22), out v.Values[v.GetIndex(0, m22)]);
							h[k + 1, k] = beta;
							h[k + 2, k] = zero;
						}
					}
					// jbot is the last column updated from the left. With accum, columns past the
					// window are left for the blocked product after the krcol loop. With wantT,
					// every column to n is updated; otherwise only columns up to kbot.
					if (accum)
					{
						jbot = System.Math.Min(ndcol, kbot);
					}
					else if (wantT)
					{
						jbot = n;
					}
					else
					{
						jbot = kbot;
					}
					// Left update: each column from max(ktop, krcol) onward takes one rank-one
					// correction per bump.
					for (j = System.Math.Max(ktop, krcol) - 1; j < jbot; j++)
					{
						Array1D<Complex<double>> hColumn = h.Column(j);
						// A bump m touches column J only if K <= J, since entries further down
						// that column are still zero. For example, krcol = 5 and J = 7 give mend =
						// min(mbot, 1).
						mend = System.Math.Min(mbot, (j - krcol + 3) / 3);
						for (m = mtop - 1; m < mend; m++)
						{
							k = krcol + 3 * m - 1;
							// refsum is the conjugated scale times the dot product of v^H with the
							// column's three rows, and subtracting refsum times v gives the
							// transformed rows.
							refsum = Complex<double>.ConjugateMultiply(v[0, m], ComplexDoubleOperations.Add(ComplexDoubleOperations.Add(hColumn[k + 1], Complex<double>.ConjugateMultiply(v[1, m], hColumn[k + 2])), Complex<double>.ConjugateMultiply(v[2, m], hColumn[k + 3])));
							hColumn[k + 1] -= refsum;
							hColumn[k + 2] -= ComplexDoubleOperations.Multiply(refsum, v[1, m]);
							hColumn[k + 3] -= ComplexDoubleOperations.Multiply(refsum, v[2, m]);
						}
					}
					// The two-row bump starts at column K+1, because column K was already reduced
					// when its vector was built.
					if (bmp22)
					{
						k = krcol + 3 * m22 - 1;
						for (j = System.Math.Max(k + 2, ktop) - 1; j < jbot; j++)
						{
							refsum = Complex<double>.ConjugateMultiply(v[0, m22], ComplexDoubleOperations.Add(h[k + 1, j], Complex<double>.ConjugateMultiply(v[1, m22], h[k + 2, j])));
							h[k + 1, j] -= refsum;
							h[k + 2, j] -= ComplexDoubleOperations.Multiply(refsum, v[1, m22]);
						}
					}
					// jtop is the first row updated from the right. With accum, rows above the
					// window are deferred to the product with u.
					if (accum)
					{
						jtop = System.Math.Max(ktop, incol);
					}
					else if (wantT)
					{
						jtop = 1;
					}
					else
					{
						jtop = ktop;
					}
					// Right update: each row down to K+3 takes one correction per bump, because
					// rows below that are zero in columns K+1..K+3.
					for (m = mtop - 1; m < mbot; m++)
					{
						Array1D<Complex<double>> vColumn = v.Column(m);
						// A zero scale leaves the columns unchanged, so the whole bump is skipped.
						if (v[0, m] != zero)
						{
							k = krcol + 3 * m - 1;
							for (j = jtop - 1; j < System.Math.Min(kbot, k + 4); j++)
							{
								refsum = ComplexDoubleOperations.Multiply(vColumn[0], ComplexDoubleOperations.Add(ComplexDoubleOperations.Add(h[j, k + 1], ComplexDoubleOperations.Multiply(vColumn[1], h[j, k + 2])), ComplexDoubleOperations.Multiply(vColumn[2], h[j, k + 3])));
								h[j, k + 1] -= refsum;
								h[j, k + 2] -= Complex<double>.ConjugateMultiply(vColumn[1], refsum);
								h[j, k + 3] -= Complex<double>.ConjugateMultiply(vColumn[2], refsum);
							}
							if (accum)
							{
								// kms is the 0-based column of K+1 inside u, so u collects the
								// same transformation in window coordinates.
								kms = k - incol + 1;
								for (j = System.Math.Max(1, ktop - incol) - 1; j < kdu; j++)
								{
									refsum = ComplexDoubleOperations.Multiply(vColumn[0], ComplexDoubleOperations.Add(ComplexDoubleOperations.Add(u[j, kms], ComplexDoubleOperations.Multiply(vColumn[1], u[j, kms + 1])), ComplexDoubleOperations.Multiply(vColumn[2], u[j, kms + 2])));
									u[j, kms] -= refsum;
									u[j, kms + 1] -= Complex<double>.ConjugateMultiply(vColumn[1], refsum);
									u[j, kms + 2] -= Complex<double>.ConjugateMultiply(vColumn[2], refsum);
								}
							}
							else if (wantZ)
							{
								// Without accum, the transformation goes directly into rows
								// iloz..ihiz of z.
								for (j = iloz - 1; j < ihiz; j++)
								{
									refsum = ComplexDoubleOperations.Multiply(vColumn[0], ComplexDoubleOperations.Add(ComplexDoubleOperations.Add(z[j, k + 1], ComplexDoubleOperations.Multiply(vColumn[1], z[j, k + 2])), ComplexDoubleOperations.Multiply(vColumn[2], z[j, k + 3])));
									z[j, k + 1] -= refsum;
									z[j, k + 2] -= Complex<double>.ConjugateMultiply(vColumn[1], refsum);
									z[j, k + 3] -= Complex<double>.ConjugateMultiply(vColumn[2], refsum);
								}
							}
						}
					}
					// The two-row bump is handled in the same way on two columns.
					k = krcol + 3 * m22 - 1;
					if (bmp22)
					{
						if (v[0, m22] != zero)
						{
							for (j = jtop - 1; j < System.Math.Min(kbot, k + 4); j++)
							{
								refsum = ComplexDoubleOperations.Multiply(v[0, m22], ComplexDoubleOperations.Add(h[j, k + 1], ComplexDoubleOperations.Multiply(v[1, m22], h[j, k + 2])));
								h[j, k + 1] -= refsum;
								h[j, k + 2] -= Complex<double>.ConjugateMultiply(v[1, m22], refsum);
							}
							if (accum)
							{
								kms = k - incol + 1;
								for (j = System.Math.Max(1, ktop - incol) - 1; j < kdu; j++)
								{
									refsum = ComplexDoubleOperations.Multiply(v[0, m22], ComplexDoubleOperations.Add(u[j, kms], ComplexDoubleOperations.Multiply(v[1, m22], u[j, kms + 1])));
									u[j, kms] -= refsum;
									u[j, kms + 1] -= Complex<double>.ConjugateMultiply(v[1, m22], refsum);
								}
							}
							else if (wantZ)
							{
								for (j = iloz - 1; j < ihiz; j++)
								{
									refsum = ComplexDoubleOperations.Multiply(v[0, m22], ComplexDoubleOperations.Add(z[j, k + 1], ComplexDoubleOperations.Multiply(v[1, m22], z[j, k + 2])));
									z[j, k + 1] -= refsum;
									z[j, k + 2] -= Complex<double>.ConjugateMultiply(v[1, m22], refsum);
								}
							}
						}
					}
					// Deflation check. A first bump that has not yet passed ktop is skipped, and
					// the two-row bump is included, as is the last position when krcol reaches
					// kbot - 2.
					mstart = mtop;
					if (krcol + 3 * (mstart - 1) < ktop)
					{
						mstart++;
					}
					mend = mbot;
					if (bmp22)
					{
						mend++;
					}
					if (krcol == kbot - 2)
					{
						mend++;
					}
					for (m = mstart - 1; m < mend; m++)
					{
						// k indexes the column of each subdiagonal entry H(K+1, K) just behind a
						// bump, capped at kbot - 1.
						k = System.Math.Min(kbot - 1, krcol + 3 * m) - 1;
						if (h[k + 1, k] != zero)
						{
							tst1 = cabs1(h[k, k]) + cabs1(h[k + 1, k + 1]);
							// If both diagonal neighbours are zero, nearby entries inside the
							// block give the scale instead.
							if (tst1 == 0)
							{
								if (k >= ktop)
								{
									tst1 += cabs1(h[k, k - 1]);
								}
								if (k + 1 >= ktop + 2)
								{
									tst1 += cabs1(h[k, k - 2]);
								}
								if (k + 1 >= ktop + 3)
								{
									tst1 += cabs1(h[k, k - 3]);
								}
								if (k < kbot - 2)
								{
									tst1 += cabs1(h[k + 2, k + 1]);
								}
								if (k < kbot - 3)
								{
									tst1 += cabs1(h[k + 3, k + 1]);
								}
								if (k < kbot - 4)
								{
									tst1 += cabs1(h[k + 4, k + 1]);
								}
							}
							// A subdiagonal entry is set to zero only if it passes this first test
							// and the product test below.
							if (cabs1(h[k + 1, k]) <= System.Math.Max(smlnum, ulp * tst1))
							{
								h12 = System.Math.Max(cabs1(h[k + 1, k]), cabs1(h[k, k + 1]));
								h21 = System.Math.Min(cabs1(h[k + 1, k]), cabs1(h[k, k + 1]));
								h11 = System.Math.Max(cabs1(h[k + 1, k + 1]), cabs1(ComplexDoubleOperations.Subtract(h[k, k], h[k + 1, k + 1])));
								double h22 = System.Math.Min(cabs1(h[k + 1, k + 1]), cabs1(ComplexDoubleOperations.Subtract(h[k, k], h[k + 1, k + 1])));
								// Dividing by scl keeps both ratios at or below one, so tst2 is
								// never larger than h22, and the left side is never larger than
								// h21.
								scl = h11 + h12;
								tst2 = h22 * (h11 / scl);
								if (tst2 == 0 || h21 * (h12 / scl) <= System.Math.Max(smlnum, ulp * tst2))
								{
									h[k + 1, k] = zero;
								}
							}
						}
					}
					// Only bumps with K+4 <= kbot have a row below them. For example, kbot - krcol
					// = 7 gives mend = min(nbmps, 2).
					mend = System.Math.Min(nbmps, (kbot - krcol - 1) / 3);
					for (m = mtop - 1; m < mend; m++)
					{
						k = krcol + 3 * m - 1;
						// Row K+4 had zeros in columns K+1 and K+2 before this step, so only
						// H(K+4, K+3) contributes, and those two entries are assigned rather than
						// updated.
						refsum = ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(v[0, m], v[2, m]), h[k + 4, k + 3]);
						h[k + 4, k + 1] = -refsum;
						h[k + 4, k + 2] = -Complex<double>.ConjugateMultiply(v[1, m], refsum);
						h[k + 4, k + 3] -= Complex<double>.ConjugateMultiply(v[2, m], refsum);
					}
				}
				// Applies the u accumulated over this window to the columns right of the window,
				// the rows above it, and z.
				if (accum)
				{
					if (wantT)
					{
						jtop = 1;
						jbot = n;
					}
					else
					{
						jtop = ktop;
						jbot = kbot;
					}
					// Plain dense path, used when the window leaves the block or the blocked form
					// is off.
					if (!blk22 || incol < ktop || ndcol > kbot || ns <= 2)
					{
						// k1 skips the rows and columns of u lying above ktop, and nu also trims
						// the part past kbot. For example, kdu = 9 and incol = ktop - 4 give k1 =
						// 3, and nu = 6 if ndcol <= kbot.
						k1 = System.Math.Max(1, ktop - incol) - 1;
						nu = kdu - System.Math.Max(0, ndcol - kbot) - k1;
						jcol = System.Math.Min(ndcol, kbot);
						while (nh > 0 ? jcol <= jbot - 1 : jcol >= jbot - 1)
						{
							jlen = System.Math.Min(nh, jbot - jcol);
							// Each strip of up to nh columns is multiplied by u^H into wh and then
							// written back to h.
							blas.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, nu, jlen, nu, one, u.From(k1, k1), h.From(incol + k1, jcol), zero, wh);
							O(MatrixTriangle.Both, nu, jlen, wh, h.From(incol + k1, jcol));
							jcol += nh;
						}
						// Rows above the window are multiplied by u on the right, nv rows at a
						// time, through wv.
						jrow = jtop - 1;
						while (nv > 0 ? jrow <= System.Math.Max(ktop, incol) - 2 : jrow >= System.Math.Max(ktop, incol) - 2)
						{
							jlen = System.Math.Min(nv, System.Math.Max(ktop, incol) - jrow - 1);
							blas.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, jlen, nu, nu, one, h.From(jrow, incol + k1), u.From(k1, k1), zero, wv);
							O(MatrixTriangle.Both, jlen, nu, wv, h.From(jrow, incol + k1));
							jrow += nv;
						}
						if (wantZ)
						{
							jrow = iloz - 1;
							while (nv > 0 ? jrow <= ihiz - 1 : jrow >= ihiz - 1)
							{
								jlen = System.Math.Min(nv, ihiz - jrow);
								blas.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, jlen, nu, nu, one, z.From(jrow, incol + k1), u.From(k1, k1), zero, wv);
								O(MatrixTriangle.Both, jlen, nu, wv, z.From(jrow, incol + k1));
								jrow += nv;
							}
						}
					}
					else
					{
						// Blocked path. u is split at i2 and j2. For example, nbmps = 4 gives kdu
						// = 21, i2 = 11, j2 = 10, kzs = 2 and knz = 9.
						i2 = (kdu + 1) / 2;
						i4 = kdu;
						j2 = i4 - i2;
						j4 = kdu;
						// The products treat u[j2.., kzs..] as upper triangular of order knz, and
						// u[0..j2, i2..] as lower triangular. The first kzs rows of each workspace
						// strip are zeroed.
						kzs = j4 - j2 - ns - 1;
						knz = ns + 1;
						jcol = System.Math.Min(ndcol, kbot);
						while (nh > 0 ? jcol <= jbot - 1 : jcol >= jbot - 1)
						{
							jlen = System.Math.Min(nh, jbot - jcol);
							O(MatrixTriangle.Both, knz, jlen, h.From(incol + j2, jcol), wh.From(kzs, 0));
							O(MatrixTriangle.Both, kzs, jlen, zero, zero, wh);
							// The rows of wh are built in two halves, each a triangular product
							// plus a dense product, before the whole strip is stored back into h.
							blas.TriangularMultiplyInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, knz, jlen, one, u.From(j2, kzs), wh.From(kzs, 0));
							blas.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, i2, jlen, j2, one, u, h.From(incol, jcol), one, wh);
							O(MatrixTriangle.Both, j2, jlen, h.From(incol, jcol), wh.From(i2, 0));
							blas.TriangularMultiplyInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, j2, jlen, one, u.From(0, i2), wh.From(i2, 0));
							blas.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, i4 - i2, jlen, j4 - j2, one, u.From(j2, i2), h.From(incol + j2, jcol), one, wh.From(i2, 0));
							O(MatrixTriangle.Both, kdu, jlen, wh, h.From(incol, jcol));
							jcol += nh;
						}
						// The same two-block scheme is applied from the right to the rows above
						// the window, and then to z.
						jrow = jtop - 1;
						while (nv > 0 ? jrow <= System.Math.Max(incol, ktop) - 2 : jrow >= System.Math.Max(incol, ktop) - 2)
						{
							jlen = System.Math.Min(nv, System.Math.Max(incol, ktop) - jrow - 1);
							O(MatrixTriangle.Both, jlen, knz, h.From(jrow, incol + j2), wv.From(0, kzs));
							O(MatrixTriangle.Both, jlen, kzs, zero, zero, wv);
							blas.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, jlen, knz, one, u.From(j2, kzs), wv.From(0, kzs));
							blas.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, jlen, i2, j2, one, h.From(jrow, incol), u, one, wv);
							O(MatrixTriangle.Both, jlen, j2, h.From(jrow, incol), wv.From(0, i2));
							blas.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, jlen, i4 - i2, one, u.From(0, i2), wv.From(0, i2));
							blas.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, jlen, i4 - i2, j4 - j2, one, h.From(jrow, incol + j2), u.From(j2, i2), one, wv.From(0, i2));
							O(MatrixTriangle.Both, jlen, kdu, wv, h.From(jrow, incol));
							jrow += nv;
						}
						if (wantZ)
						{
							jrow = iloz - 1;
							while (nv > 0 ? jrow <= ihiz - 1 : jrow >= ihiz - 1)
							{
								jlen = System.Math.Min(nv, ihiz - jrow);
								O(MatrixTriangle.Both, jlen, knz, z.From(jrow, incol + j2), wv.From(0, kzs));
								O(MatrixTriangle.Both, jlen, kzs, zero, zero, wv);
								blas.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, jlen, knz, one, u.From(j2, kzs), wv.From(0, kzs));
								blas.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, jlen, i2, j2, one, z.From(jrow, incol), u, one, wv);
								O(MatrixTriangle.Both, jlen, j2, z.From(jrow, incol), wv.From(0, i2));
								blas.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, jlen, i4 - i2, one, u.From(0, i2), wv.From(0, i2));
								blas.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, jlen, i4 - i2, j4 - j2, one, z.From(jrow, incol + j2), u.From(j2, i2), one, wv.From(0, i2));
								O(MatrixTriangle.Both, jlen, kdu, wv, z.From(jrow, incol));
								jrow += nv;
							}
						}
					}
				}
				// Moves the window down by the number of column steps just done.
				incol += 3 * nbmps - 2;
			}
		}
	}
}
