/*
 * Complex single-precision routines in the style of LAPACK's unitary-factor family. Some build
 * explicit matrices with orthonormal columns or rows, in place in a, from elementary reflectors
 * stored in a with scalars in tau. Others apply the product of such reflectors to c. A bad
 * argument sets info to minus its position in a list that counts lda and ldc, then goes to
 * ReportError. Routines taking lwork treat -1 as a workspace query and put the preferred size in
 * work[0]. Blocked drivers take a block size from AB, shrink it when lwork is short, and hand
 * small problems to unblocked overloads. The Hessenberg and tridiagonal variants reach these
 * drivers through views of a, tau and c shifted by one row or column.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
	internal partial class FUB
	{
		/// <summary>
		/// Applies k reflectors to c from the chosen side, optionally conjugate-transposed, in
		/// panels of nb reflectors. The reflectors lie below the diagonal of a's first k columns,
		/// with their scalars in tau. Each panel makes two calls to O overloads with char
		/// arguments. The first is given the panel of a and writes into the 65-strided view of work
		/// at offset iwt. The second gets that view, the trailing part of c, and the first nw*nb
		/// entries of work.
		/// </summary>
		public static void O(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, 
			int m, int n, int k, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> c, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, 
			int lwork, out int info)
		{
			info = 0;
			bool left = false;
			bool lquery = false;
			bool notran = false;
			int i = 0;
			int i1 = 0;
			int i2 = 0;
			int i3 = 0;
			int ib = 0;
			int ic = 0;
			int iinfo = 0;
			int iwt = 0;
			int jc = 0;
			int ldwork = 0;
			int lwkopt = 0;
			int mi = 0;
			int nb = 0;
			int nbmin = 0;
			int ni = 0;
			int nq = 0;
			int nw = 0;
			int lda = a.LeadingDimension;
			int ldc = c.LeadingDimension;
			info = 0;
			left = side == Extreme.Mathematics.MatrixOperationSide.Left;
			notran = trans == Extreme.Mathematics.TransposeOperation.None;
			// An lwork of -1 is a query: the arguments are still checked, but only work[0] is
			// written.
			lquery = lwork == -1;
			// nq is the order of the reflector matrix: rows of c on the left, columns on the
			// right. nw is the other dimension of c, and it sizes the nw-by-nb scratch area.
			if (left) {
				nq = m;
				nw = n;
			} else {
				nq = n;
				nw = m;
			}
			// Checks stop at the first failure. The codes skip -6, -8 and -9 because a, tau and c
			// carry no size that can be checked.
			if (!left && side != Extreme.Mathematics.MatrixOperationSide.Right) {
				info = -1;
			} else if (!notran && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose) {
				info = -2;
			} else if (m < 0) {
				info = -3;
			} else if (n < 0) {
				info = -4;
			} else if (k < 0 || k > nq) {
				info = -5;
			} else if (lda < Math.Max(1, nq)) {
				info = -7;
			} else if (ldc < Math.Max(1, m)) {
				info = -10;
			} else if (lwork < Math.Max(1, nw) && !lquery) {
				info = -12;
			}
			if (info == 0) {
				// The options string joins the encoded side and trans. The cap of 64 keeps each
				// panel within the 65-by-64 area reserved at the end of work.
				nb = Math.Min(64, AB(1, "CUNMQR", (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n, k, -1));
				// Optimal size is the scratch for nw rows of nb columns plus the fixed 65*64 area.
				// For example, nw = 100 and nb = 32 give 3200 + 4160 = 7360.
				lwkopt = Math.Max(1, nw) * nb + (64 + 1) * 64;
				// Written before the query return, so a caller passing lwork = -1 reads the size
				// from work[0].
				work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
			}
			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNMQR", -info);
				return;
			} else {
				if (lquery) {
					return;
				} else {
					// With nothing to multiply, the minimal size 1 is reported instead of lwkopt.
					if (m == 0 || n == 0 || k == 0) {
						work[0] = new Extreme.Mathematics.Complex<float>(1.0f);
						return;
					} else {
						nbmin = 2;
						ldwork = nw;
						// A short lwork shrinks nb to what fits after the fixed 65*64 area. For
						// example, nw = 100 and lwork = 5000 give nb = (5000 - 4160) / 100 = 8.
						// nbmin is AB(2, ...) but never below 2.
						if (nb > 1 && nb < k && lwork < nw * nb + (64 + 1) * 64) {
							nb = (lwork - (64 + 1) * 64) / ldwork;
							nbmin = Math.Max(2, AB(2, "CUNMQR", (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n, k, -1));
						}
						// A block too small to pay off, or one that covers all k reflectors, sends
						// the whole product to the O overload that takes no lwork.
						if (nb < nbmin || nb >= k) {
							O(side, trans, m, n, k, a, tau, c, work, out iinfo);
						} else {
							iwt = nw * nb;
							// Panels go forward from the first for left with conjugate transpose
							// or right without; the other two cases go backward. For k = 10 and nb
							// = 4, the backward walk starts at one-based 9, so i runs 8, 4, 0.
							if (left && !notran || !left & notran) {
								i1 = 1;
								i2 = k;
								i3 = nb;
							} else {
								i1 = ((k - 1) / nb) * nb + 1;
								i2 = 1;
								i3 = -nb;
							}
							// The dimension of c that every panel spans in full is fixed once
							// here. On the left that is all n columns; on the right, all m rows.
							if (left) {
								ni = n;
								jc = 0;
							} else {
								mi = m;
								ic = 0;
							}
							i = i1 - 1;
							// i is zero-based while i1 and i2 are one-based, hence the -1 on both.
							// The last panel may hold fewer than nb reflectors.
							while (i3 > 0 ? i <= i2 - 1 : i >= i2 - 1) {
								ib = Math.Min(nb, k - i);
								// The panel starts at a[i, i] and spans the nq - i rows its
								// reflectors cover. The view at iwt written here is read by the
								// next call, so the order matters.
								O('F', 'C', nq - i, ib, a.From(i, i), tau.From(i), work.AsArray2DFrom(iwt, 65));
								if (left) {
									// Panel i leaves the first i rows (left) or columns (right) of
									// c untouched, so only c.From(ic, jc) with mi or ni reduced by
									// i is passed.
									mi = m - i;
									ic = i;
								} else {
									ni = n - i;
									jc = i;
								}
								O(side, trans, 'F', 'C', mi, ni, ib, a.From(i, i), work.AsArray2DFrom(iwt, 65), c.From(ic, jc), work.AsArray2DFrom(0, ldwork));
								i = i + i3;
							}
						}
						// Rewritten at the end because work[0] is part of the scratch that the
						// calls above receive.
						work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
					}
				}
			}
		}
		/// <summary>
		/// Applies the nh = ihi - ilo reflectors left by a Hessenberg-style reduction by delegating
		/// to the QR-layout O. Each reflector starts one row below its column, so a.From(ilo, ilo -
		/// 1) and tau.From(ilo - 1) line up reflector 0 with O's layout. c is offset by ilo rows on
		/// the left or ilo columns on the right. ilo and ihi are one-based.
		/// </summary>
		public static void Z(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, 
			int m, int n, int ilo, int ihi, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> c, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, 
			int lwork, out int info)
		{
			info = 0;
			bool left = false;
			bool lquery = false;
			int i1 = 0;
			int i2 = 0;
			int iinfo = 0;
			int lwkopt = 0;
			int mi = 0;
			int nb = 0;
			int nh = 0;
			int ni = 0;
			int nq = 0;
			int nw = 0;
			int lda = a.LeadingDimension;
			int ldc = c.LeadingDimension;
			info = 0;
			// With ilo equal to ihi, for instance both 1, nh is zero and the routine only reports
			// size 1.
			nh = ihi - ilo;
			left = side == Extreme.Mathematics.MatrixOperationSide.Left;
			lquery = lwork == -1;
			if (left) {
				nq = m;
				nw = n;
			} else {
				nq = n;
				nw = m;
			}
			if (!left && side != Extreme.Mathematics.MatrixOperationSide.Right) {
				info = -1;
			} else if (trans != Extreme.Mathematics.TransposeOperation.None && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose) {
				info = -2;
			} else if (m < 0) {
				info = -3;
			} else if (n < 0) {
				info = -4;
			} else if (ilo < 1 || ilo > Math.Max(1, nq)) {
				info = -5;
			} else if (ihi < Math.Min(ilo, nq) || ihi > nq) {
				info = -6;
			} else if (lda < Math.Max(1, nq)) {
				info = -8;
			} else if (ldc < Math.Max(1, m)) {
				info = -11;
			} else if (lwork < Math.Max(1, nw) && !lquery) {
				info = -13;
			}
			if (info == 0) {
				// The block size is asked for the nh-by-n (left) or m-by-nh (right) problem that O
				// will actually receive.
				if (left) {
					nb = AB(1, "CUNMQR", (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), nh, n, nh, -1);
				} else {
					nb = AB(1, "CUNMQR", (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, nh, nh, -1);
				}
				lwkopt = Math.Max(1, nw) * nb;
				work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
			}
			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNMHR", -info);
				return;
			} else {
				if (lquery) {
					return;
				} else {
					if (m == 0 || n == 0 || nh == 0) {
						work[0] = new Extreme.Mathematics.Complex<float>(1.0f);
						return;
					} else {
						if (left) {
							mi = nh;
							ni = n;
							i1 = ilo;
							i2 = 0;
						} else {
							mi = m;
							ni = nh;
							i1 = 0;
							i2 = ilo;
						}
						// lwork is passed on unchanged, so O's own shrinking of nb adapts to the
						// caller's workspace.
						O(side, trans, mi, ni, nh, a.From(ilo, ilo - 1), tau.From(ilo - 1), c.From(i1, i2), work, lwork, out iinfo);
						work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
					}
				}
			}
		}
		/// <summary>
		/// Unblocked build, in place in a, of the first n columns of the product of k reflectors
		/// stored below the diagonal in a's first k columns, with scalars in tau; requires m &gt;=
		/// n &gt;= k &gt;= 0. Reflectors are taken from last to first. Each step touches only the
		/// submatrix from (i, i), so columns already finished to its left stay as they are.
		/// </summary>
		public static void DB(int m, int n, int k, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, 
			Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, out int info)
		{
			info = 0;
			Extreme.Mathematics.Complex<float> one = Extreme.Mathematics.Complex<float>.One;
			Extreme.Mathematics.Complex<float> zero = Extreme.Mathematics.Complex<float>.Zero;
			int i = 0;
			int j = 0;
			int lda = a.LeadingDimension;
			info = 0;
			if (m < 0) {
				info = -1;
			} else if (n < 0 || n > m) {
				info = -2;
			} else if (k < 0 || k > n) {
				info = -3;
			} else if (lda < Math.Max(1, m)) {
				info = -5;
			}
			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNG2R", -info);
				return;
			} else {
				if (n <= 0) {
					return;
				} else {
					// Columns k to n-1 carry no reflector. Each is passed with zero to ETB.O over
					// its m entries and then gets one on its diagonal.
					j = k;
					while (j < n) {
						Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> columnJ = a.Column(j);
						ETB.O<Extreme.Mathematics.Complex<float>>(m, zero, columnJ);
						a[j, j] = one;
						j = j + 1;
					}
					i = k - 1;
					while (i >= 0) {
						Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> columnI = a.Column(i);
						// One is placed at a[i, i] so the column slice from there reads as the
						// whole reflector, whose leading entry is one. The slice, tau[i], the
						// block to its right and work then go to the O overload.
						if (i + 1 < n) {
							a[i, i] = one;
							O(Extreme.Mathematics.MatrixOperationSide.Left, m - i, n - i - 1, (ArraySlice<Extreme.Mathematics.Complex<float>>)a.ColumnFrom(i, i), tau[i], a.From(i, i + 1), work);
						}
						if (i + 1 < m) {
							// Column i of the product is e_i minus tau[i] times that vector. Its
							// part below the diagonal is therefore -tau[i] times the stored
							// entries, and the next line sets the diagonal to 1 - tau[i].
							Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra.MultiplyInPlace(m - i - 1, -tau[i], (ArraySlice<Extreme.Mathematics.Complex<float>>)a.ColumnFrom(i + 1, i));
						}
						a[i, i] = one - tau[i];
						ETB.O<Extreme.Mathematics.Complex<float>>(i, zero, columnI);
						i = i - 1;
					}
				}
			}
		}
		/// <summary>
		/// Blocked form of the same column build. Reflectors from kk on are handled by the
		/// unblocked DB on the trailing view at (kk, kk). Earlier blocks of nb are then taken
		/// backward: each updates the columns to its right through two char-argument O overloads
		/// and then builds its own ib columns with the unblocked DB.
		/// </summary>
		public static void DB(int m, int n, int k, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, 
			Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, 
			int lwork, out int info)
		{
			info = 0;
			Extreme.Mathematics.Complex<float> zero = Extreme.Mathematics.Complex<float>.Zero;
			bool lquery = false;
			int i = 0;
			int ib = 0;
			int iinfo = 0;
			int iws = 0;
			int j = 0;
			int ki = 0;
			int kk = 0;
			int ldwork = 0;
			int lwkopt = 0;
			int nb = 0;
			int nbmin = 0;
			int nx = 0;
			int lda = a.LeadingDimension;
			info = 0;
			// Unlike the other drivers, the block size and work[0] are set before any argument
			// check, so a failing call also writes work[0].
			nb = AB(1, "CUNGQR", " ", m, n, k, -1);
			lwkopt = Math.Max(1, n) * nb;
			work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
			lquery = lwork == -1;
			if (m < 0) {
				info = -1;
			} else if (n < 0 || n > m) {
				info = -2;
			} else if (k < 0 || k > n) {
				info = -3;
			} else if (lda < Math.Max(1, m)) {
				info = -5;
			} else if (lwork < Math.Max(1, n) && !lquery) {
				info = -8;
			}
			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNGQR", -info);
				return;
			} else {
				if (lquery) {
					return;
				} else {
					if (n <= 0) {
						work[0] = new Extreme.Mathematics.Complex<float>(1.0f);
						return;
					} else {
						nbmin = 2;
						nx = 0;
						iws = n;
						// nx from AB(3, ...) is a crossover point: the blocked pass runs only
						// while nx < k. If lwork is below n*nb, nb becomes lwork / n. For example,
						// n = 50 and lwork = 1000 give nb = 20.
						if (nb > 1 && nb < k) {
							nx = Math.Max(0, AB(3, "CUNGQR", " ", m, n, k, -1));
							if (nx < k) {
								ldwork = n;
								iws = ldwork * nb;
								if (lwork < iws) {
									nb = lwork / ldwork;
									nbmin = Math.Max(2, AB(2, "CUNGQR", " ", m, n, k, -1));
								}
							}
						}
						if (nb >= nbmin && nb < k && nx < k) {
							// ki is the zero-based start of the last blocked block and kk the
							// number of reflectors the blocked pass covers. For k = 100, nx = 10
							// and nb = 32, ki = (89 / 32) * 32 = 64 and kk = min(100, 96) = 96.
							// The blocks are then 64, 32 and 0, and reflectors 96 to 99 go
							// unblocked.
							ki = ((k - nx - 1) / nb) * nb;
							kk = Math.Min(k, ki + nb);
							j = kk;
							// Rows 0 to kk-1 of columns kk onward lie outside the trailing view
							// that the unblocked call sees, so they are passed with zero to ETB.O
							// here.
							while (j < n) {
								Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> column = a.Column(j);
								ETB.O<Extreme.Mathematics.Complex<float>>(kk, zero, column);
								j = j + 1;
							}
						} else {
							kk = 0;
						}
						if (kk < n) {
							DB(m - kk, n - kk, k - kk, a.From(kk, kk), tau.From(kk), work, out iinfo);
						}
						if (kk > 0) {
							i = ki;
							// -nb is negative, so the test reduces to i >= 0: blocks run from ki
							// down to 0.
							while ((-nb > 0) ? i <= 0 : i >= 0) {
								ib = Math.Min(nb, k - i);
								// Only when columns lie right of the block. Both calls get the
								// view of work with stride ldwork = n at offset 0, and the second
								// also gets a.From(i, i + ib) and the view from offset ib.
								if (i + ib < n) {
									O('F', 'C', m - i, ib, a.From(i, i), tau.From(i), work.AsArray2DFrom(0, ldwork));
									O(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.TransposeOperation.None, 'F', 'C', m - i, n - i - ib, ib, a.From(i, i), work.AsArray2DFrom(0, ldwork), a.From(i, i + ib), work.AsArray2DFrom(ib, ldwork));
								}
								// The block's own ib columns are built by the unblocked DB on the
								// (m - i)-by-ib view at (i, i). Rows above i in those columns are
								// then passed with zero to ETB.O.
								DB(m - i, ib, ib, a.From(i, i), tau.From(i), work, out iinfo);
								j = i;
								while (j < i + ib) {
									Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> column = a.Column(j);
									ETB.O<Extreme.Mathematics.Complex<float>>(i, zero, column);
									j = j + 1;
								}
								i = i - nb;
							}
						}
						// iws was computed before any shrinking of nb: it is n*nb when the blocked
						// settings were chosen, and n otherwise.
						work[0] = new Extreme.Mathematics.Complex<float>(iws);
					}
				}
			}
		}
		/// <summary>
		/// Builds, in place, the n-by-n unitary factor from the reflectors a Hessenberg-style
		/// reduction left in columns ilo-1 to ihi-2, starting one row below the subdiagonal. The
		/// data is first moved one column right. Rows and columns outside ilo to ihi-1 are set up
		/// as identity. The blocked DB then builds the nh-by-nh core at (ilo, ilo), with
		/// tau.From(ilo - 1) aligning the scalars.
		/// </summary>
		public static void EB(int n, int ilo, int ihi, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, 
			Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, 
			int lwork, out int info)
		{
			info = 0;
			Extreme.Mathematics.Complex<float> zero = Extreme.Mathematics.Complex<float>.Zero;
			Extreme.Mathematics.Complex<float> one = Extreme.Mathematics.Complex<float>.One;
			bool lquery = false;
			int iinfo = 0;
			int j = 0;
			int lwkopt = 0;
			int nb = 0;
			int nh = 0;
			int lda = a.LeadingDimension;
			info = 0;
			nh = ihi - ilo;
			lquery = lwork == -1;
			if (n < 0) {
				info = -1;
			} else if (ilo < 1 || ilo > Math.Max(1, n)) {
				info = -2;
			} else if (ihi < Math.Min(ilo, n) || ihi > n) {
				info = -3;
			} else if (lda < Math.Max(1, n)) {
				info = -5;
			} else if (lwork < Math.Max(1, nh) && !lquery) {
				info = -8;
			}
			if (info == 0) {
				// The block size is asked for the nh-square problem that DB receives, so lwkopt is
				// nh*nb.
				nb = AB(1, "CUNGQR", " ", nh, nh, nh, -1);
				lwkopt = Math.Max(1, nh) * nb;
				work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
			}
			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNGHR", -info);
				return;
			} else {
				if (lquery) {
					return;
				} else {
					if (n == 0) {
						work[0] = new Extreme.Mathematics.Complex<float>(1.0f);
						return;
					} else {
						// For each column j from ihi-1 down to ilo, ETB.O gets the first j entries
						// with zero, then column j-1 below row j together with the same rows of
						// column j, then rows from ihi with zero. Going right to left means column
						// j-1 is still unchanged when column j reads it.
						j = ihi - 1;
						while (j >= ilo) {
							Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> column = a.Column(j);
							ETB.O<Extreme.Mathematics.Complex<float>>(j, zero, column);
							ETB.O<Extreme.Mathematics.Complex<float>>(ihi - j - 1, a.ColumnFrom(j + 1, j - 1), column.From(j + 1));
							ETB.O<Extreme.Mathematics.Complex<float>>(n - ihi, zero, column.From(ihi));
							j = j - 1;
						}
						j = 0;
						// The first ilo columns and the columns from ihi get one on their diagonal
						// after ETB.O runs on them with zero over all n rows.
						while (j < ilo) {
							Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> column = a.Column(j);
							ETB.O<Extreme.Mathematics.Complex<float>>(n, zero, column);
							a[j, j] = one;
							j = j + 1;
						}
						j = ihi;
						while (j < n) {
							Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> column = a.Column(j);
							ETB.O<Extreme.Mathematics.Complex<float>>(n, zero, column);
							a[j, j] = one;
							j = j + 1;
						}
						if (nh > 0) {
							// lwork is passed on, so DB shrinks its block size to fit. With nh = 0
							// only the identity setup above happens.
							DB(nh, nh, nh, a.From(ilo, ilo), tau.From(ilo - 1), work, lwork, out iinfo);
						}
						work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
					}
				}
			}
		}
		/// <summary>
		/// Unblocked application of k reflectors in the QL layout. Reflector i lies in column i of
		/// a and ends at row nq - k + i, where its unit entry sits. Reflectors are applied one at a
		/// time to the leading mi rows (left) or ni columns (right) of c. Left without transpose,
		/// or right with conjugate transpose, goes from first to last; the other cases go backward.
		/// </summary>
		public static void AB(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, 
			int m, int n, int k, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> c, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, 
			out int info)
		{
			info = 0;
			Extreme.Mathematics.Complex<float> one = Extreme.Mathematics.Complex<float>.One;
			bool left = false;
			bool notran = false;
			int i = 0;
			int i1 = 0;
			int i2 = 0;
			int i3 = 0;
			int mi = 0;
			int ni = 0;
			int nq = 0;
			Extreme.Mathematics.Complex<float> aii = Extreme.Mathematics.Complex<float>.Zero;
			Extreme.Mathematics.Complex<float> taui = Extreme.Mathematics.Complex<float>.Zero;
			int lda = a.LeadingDimension;
			int ldc = c.LeadingDimension;
			info = 0;
			left = side == Extreme.Mathematics.MatrixOperationSide.Left;
			notran = trans == Extreme.Mathematics.TransposeOperation.None;
			if (left) {
				nq = m;
			} else {
				nq = n;
			}
			if (!left && side != Extreme.Mathematics.MatrixOperationSide.Right) {
				info = -1;
			} else if (!notran && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose) {
				info = -2;
			} else if (m < 0) {
				info = -3;
			} else if (n < 0) {
				info = -4;
			} else if (k < 0 || k > nq) {
				info = -5;
			} else if (lda < Math.Max(1, nq)) {
				info = -7;
			} else if (ldc < Math.Max(1, m)) {
				info = -10;
			}
			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNM2L", -info);
				return;
			} else {
				if (m == 0 || n == 0 || k == 0) {
					return;
				} else {
					if (left & notran || !left && !notran) {
						i1 = 1;
						i2 = k;
						i3 = 1;
					} else {
						i1 = k;
						i2 = 1;
						i3 = -1;
					}
					if (left) {
						ni = n;
					} else {
						mi = m;
					}
					i = i1 - 1;
					// Each reflector reaches only the first nq - k + i + 1 rows or columns of c.
					// For example, m = 10, k = 3 on the left gives mi = 8, 9, 10 for i = 0, 1, 2.
					while ((i3 > 0) ? i <= i2 - 1 : i >= i2 - 1) {
						if (left) {
							mi = m - k + i + 1;
						} else {
							ni = n - k + i + 1;
						}
						// The conjugate of tau[i] is used when the factor is applied
						// conjugate-transposed.
						if (notran) {
							taui = tau[i];
						} else {
							taui = Extreme.Mathematics.Complex<float>.Conjugate(tau[i]);
						}
						// The entry at the reflector's end is saved, set to one so the column
						// reads as the full vector, and restored after the call, leaving a as it
						// came.
						aii = a[nq - k + i, i];
						a[nq - k + i, i] = one;
						O(side, mi, ni, (ArraySlice<Extreme.Mathematics.Complex<float>>)a.Column(i), taui, c, work);
						a[nq - k + i, i] = aii;
						i = i + i3;
					}
				}
			}
		}
		/// <summary>
		/// Blocked counterpart of AB for the QL layout. Each panel of ib reflectors goes through
		/// two char-argument O overloads that share the 65-strided view of work at iwt, and c is
		/// always passed whole with mi or ni limiting the reach. nw here is already at least 1.
		/// </summary>
		public static void Z(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, 
			int m, int n, int k, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> c, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, 
			int lwork, out int info)
		{
			info = 0;
			bool left = false;
			bool lquery = false;
			bool notran = false;
			int i = 0;
			int i1 = 0;
			int i2 = 0;
			int i3 = 0;
			int ib = 0;
			int iinfo = 0;
			int iwt = 0;
			int ldwork = 0;
			int lwkopt = 0;
			int mi = 0;
			int nb = 0;
			int nbmin = 0;
			int ni = 0;
			int nq = 0;
			int nw = 0;
			int lda = a.LeadingDimension;
			int ldc = c.LeadingDimension;
			info = 0;
			left = side == Extreme.Mathematics.MatrixOperationSide.Left;
			notran = trans == Extreme.Mathematics.TransposeOperation.None;
			lquery = lwork == -1;
			if (left) {
				nq = m;
				nw = Math.Max(1, n);
			} else {
				nq = n;
				nw = Math.Max(1, m);
			}
			if (!left && side != Extreme.Mathematics.MatrixOperationSide.Right) {
				info = -1;
			} else if (!notran && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose) {
				info = -2;
			} else if (m < 0) {
				info = -3;
			} else if (n < 0) {
				info = -4;
			} else if (k < 0 || k > nq) {
				info = -5;
			} else if (lda < Math.Max(1, nq)) {
				info = -7;
			} else if (ldc < Math.Max(1, m)) {
				info = -10;
			} else if (lwork < nw && !lquery) {
				info = -12;
			}
			if (info == 0) {
				// Empty c gives lwkopt 1 and skips the AB query. nb then stays 0, and that case
				// returns before nb is used.
				if (m == 0 || n == 0) {
					lwkopt = 1;
				} else {
					nb = Math.Min(64, AB(1, "CUNMQL", (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n, k, -1));
					lwkopt = nw * nb + (64 + 1) * 64;
				}
				work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
			}
			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNMQL", -info);
				return;
			} else {
				if (lquery) {
					return;
				} else {
					if (m == 0 || n == 0) {
						return;
					} else {
						nbmin = 2;
						ldwork = nw;
						if (nb > 1 && nb < k && lwork < nw * nb + (64 + 1) * 64) {
							nb = (lwork - (64 + 1) * 64) / ldwork;
							nbmin = Math.Max(2, AB(2, "CUNMQL", (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n, k, -1));
						}
						// A k of zero is not caught above. Since nb >= k holds, it goes to the
						// unblocked AB, which returns at once.
						if (nb < nbmin || nb >= k) {
							AB(side, trans, m, n, k, a, tau, c, work, out iinfo);
						} else {
							iwt = nw * nb;
							if (left & notran || !left && !notran) {
								i1 = 1;
								i2 = k;
								i3 = nb;
							} else {
								i1 = ((k - 1) / nb) * nb + 1;
								i2 = 1;
								i3 = -nb;
							}
							if (left) {
								ni = n;
							} else {
								mi = m;
							}
							i = i1 - 1;
							while (i3 > 0 ? i <= i2 - 1 : i >= i2 - 1) {
								ib = Math.Min(nb, k - i);
								// Panel i sits in columns i to i+ib-1 and ends at row nq - k + i +
								// ib - 1, so the view starts at row 0 and spans nq - k + i + ib
								// rows.
								O('B', 'C', nq - k + i + ib, ib, a.From(0, i), tau.From(i), work.AsArray2DFrom(iwt, 65));
								if (left) {
									// For example, m = 100, k = 40 and nb = 16 give mi = 76 for
									// the panel at i = 0 with ib = 16.
									mi = m - k + i + ib;
								} else {
									ni = n - k + i + ib;
								}
								O(side, trans, 'B', 'C', mi, ni, ib, a.From(0, i), work.AsArray2DFrom(iwt, 65), c, work.AsArray2DFrom(0, ldwork));
								i = i + i3;
							}
						}
						work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
					}
				}
			}
		}
		/// <summary>
		/// Applies the reflectors of a tridiagonal-style reduction, nq - 1 of them. With upper
		/// storage they sit above the diagonal in QL layout and go to Z on a.From(0, 1), acting on
		/// the leading part of c. With lower storage they sit below the subdiagonal in QR layout
		/// and go to the first O on a.From(1, 0), with c shifted one row (left) or one column
		/// (right).
		/// </summary>
		public static void O(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.MatrixTriangle uplo, Extreme.Mathematics.TransposeOperation trans, 
			int m, int n, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> c, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, 
			int lwork, out int info)
		{
			info = 0;
			bool left = false;
			bool lquery = false;
			bool upper = false;
			int i1 = 0;
			int i2 = 0;
			int iinfo = 0;
			int lwkopt = 0;
			int mi = 0;
			int nb = 0;
			int ni = 0;
			int nq = 0;
			int nw = 0;
			int lda = a.LeadingDimension;
			int ldc = c.LeadingDimension;
			info = 0;
			left = side == Extreme.Mathematics.MatrixOperationSide.Left;
			upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
			lquery = lwork == -1;
			if (left) {
				nq = m;
				nw = n;
			} else {
				nq = n;
				nw = m;
			}
			if (!left && side != Extreme.Mathematics.MatrixOperationSide.Right) {
				info = -1;
			} else if (!upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower) {
				info = -2;
			} else if (trans != Extreme.Mathematics.TransposeOperation.None && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose) {
				info = -3;
			} else if (m < 0) {
				info = -4;
			} else if (n < 0) {
				info = -5;
			} else if (lda < Math.Max(1, nq)) {
				info = -7;
			} else if (ldc < Math.Max(1, m)) {
				info = -10;
			} else if (lwork < Math.Max(1, nw) && !lquery) {
				info = -12;
			}
			if (info == 0) {
				// The block size is asked for the reduced problem that matches the driver called
				// later: QL-named for upper, QR-named for lower.
				if (upper) {
					if (left) {
						nb = AB(1, "CUNMQL", (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m - 1, n, m - 1, -1);
					} else {
						nb = AB(1, "CUNMQL", (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n - 1, n - 1, -1);
					}
				} else {
					if (left) {
						nb = AB(1, "CUNMQR", (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m - 1, n, m - 1, -1);
					} else {
						nb = AB(1, "CUNMQR", (Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n - 1, n - 1, -1);
					}
				}
				lwkopt = Math.Max(1, nw) * nb;
				work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
			}
			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNMTR", -info);
				return;
			} else {
				if (lquery) {
					return;
				} else {
					// An nq of 1 means there are no reflectors, so it is treated like an empty
					// problem.
					if (m == 0 || n == 0 || nq == 1) {
						work[0] = new Extreme.Mathematics.Complex<float>(1.0f);
						return;
					} else {
						if (left) {
							mi = m - 1;
							ni = n;
						} else {
							mi = m;
							ni = n - 1;
						}
						if (upper) {
							Z(side, trans, mi, ni, nq - 1, a.From(0, 1), tau, c, work, lwork, out iinfo);
						} else {
							if (left) {
								i1 = 1;
								i2 = 0;
							} else {
								i1 = 0;
								i2 = 1;
							}
							O(side, trans, mi, ni, nq - 1, a.From(1, 0), tau, c.From(i1, i2), work, lwork, out iinfo);
						}
						work[0] = new Extreme.Mathematics.Complex<float>(lwkopt);
					}
				}
			}
		}
		/// <summary>
		/// Row-wise counterpart of the unblocked DB. a holds k reflectors along its first k rows,
		/// right of the diagonal, and is overwritten with the first m rows of their product;
		/// requires n &gt;= m &gt;= k &gt;= 0. Rows are taken from last to first, and each
		/// reflector row is passed to gf before and after it is used.
		/// </summary>
		public static void EB(int m, int n, int k, 
			Extreme.Collections.Array2D<Extreme.Mathematics.Complex<float>> a, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> tau, 
			Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> work, out int info)
		{
			info = 0;
			Extreme.Mathematics.Complex<float> one = Extreme.Mathematics.Complex<float>.One;
			Extreme.Mathematics.Complex<float> zero = Extreme.Mathematics.Complex<float>.Zero;
			int i = 0;
			int j = 0;
			int lda = a.LeadingDimension;
			info = 0;
			if (m < 0) {
				info = -1;
			} else if (n < m) {
				info = -2;
			} else if (k < 0 || k > m) {
				info = -3;
			} else if (lda < Math.Max(1, m)) {
				info = -5;
			}
			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CUNGL2", -info);
				return;
			} else {
				if (m <= 0) {
					return;
				} else {
					// Rows k to m-1 carry no reflector. For every column, ETB.O gets rows from k
					// with zero, and the diagonal entries (j, j) with k <= j < m get one.
					if (k < m) {
						j = 0;
						while (j < n) {
							Extreme.Collections.Array1D<Extreme.Mathematics.Complex<float>> column = a.Column(j);
							ETB.O<Extreme.Mathematics.Complex<float>>(m - k, zero, column.From(k));
							if (j + 1 > k && j < m) {
								a[j, j] = one;
							}
							j = j + 1;
						}
					}
					i = k - 1;
					while (i >= 0) {
						Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<float>> row = a.Row(i);
						if (i + 1 < n) {
							gf(n - i - 1, a.RowFrom(i, i + 1));
							if (i + 1 < m) {
								a[i, i] = one;
								// With one at a[i, i], row i from column i is passed with the
								// conjugate of tau[i] to the right-side O overload for the rows
								// below it. This is skipped for the last row, which has nothing
								// below.
								O(Extreme.Mathematics.MatrixOperationSide.Right, m - i - 1, n - i, a.RowFrom(i, i), Extreme.Mathematics.Complex<float>.Conjugate(tau[i]), a.From(i + 1, i), work);
							}
							Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra.MultiplyInPlace(n - i - 1, -tau[i], a.RowFrom(i, i + 1));
							gf(n - i - 1, a.RowFrom(i, i + 1));
						}
						// The diagonal gets 1 minus the conjugate of tau[i], matching the row
						// built from the conjugated scalar.
						a[i, i] = one - Extreme.Mathematics.Complex<float>.Conjugate(tau[i]);
						ETB.O<Extreme.Mathematics.Complex<float>>(i, zero, row);
						i = i - 1;
					}
				}
			}
		}
	}
}
