/*
 * Complex dense linear algebra kernels written in LAPACK style. V runs a multishift QR iteration
 * on the active block of an upper Hessenberg matrix. Each pass looks for a split point and
 * deflates through a window; when too little deflates, it chooses an even number of shifts and
 * runs a small-bulge sweep, using scratch regions carved out of H itself. The scaling routine
 * multiplies a full, triangular, Hessenberg or band matrix by cto/cfrom in one or more passes, so
 * no single factor overflows or underflows. The sum-of-squares updater keeps a running scale and
 * scaled sum, which the norm routine uses for the Frobenius case. The two pivoted QR routines
 * share jpvt, tau, vn1 and vn2: vn1 holds downdated partial column norms that pick each pivot, vn2
 * the norms last computed exactly.
 */
namespace Extreme
{
	using System;

	using Mathematics;
	using Collections;

	using Mathematics.LinearAlgebra.Implementation;

	internal partial class HY
	{
		/// <summary>
		/// Implements the Schur factorization of a complex upper Hessenberg matrix.
		/// </summary>
		/// <param name="wantt">Schur form.</param>
		/// <param name="wantz">Schur vectors.</param>
		/// <param name="n">The order of the matrix H.</param>
		/// <param name="ilo">Arguments.</param>
		/// <param name="ihi">Arguments.</param>
		/// <param name="h">Upper Hessenberg matrix.</param>
		/// <param name="w">Eigenvalues.</param>
		/// <param name="iloz">Arguments.</param>
		/// <param name="ihiz">Arguments.</param>
		/// <param name="z">Schur vectors.</param>
		/// <param name="work">Workspace.</param>
		/// <param name="lwork">Workspace.</param>
		/// <param name="info">Returns:
		/// - 0 :  successful exit
		/// - Greater than 0: the iteration limit was reached before
		///   all of the eigenvalues were computed.</param>
		public static void V(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<Complex<double>> h, Array1D<Complex<double>> w, int iloz, int ihiz, Array2D<Complex<double>> z, Array1D<Complex<double>> work, int lwork, out int info)
		{
			info = 0;
			Complex<double> aa = Complex<double>.Zero; Complex<double> bb = Complex<double>.Zero; Complex<double> cc = Complex<double>.Zero;
			Complex<double> dd = Complex<double>.Zero; Complex<double> det = Complex<double>.Zero; Complex<double> rtdisc = Complex<double>.Zero; Complex<double> swap = Complex<double>.Zero;
			Complex<double> tr2 = Complex<double>.Zero;
			double s = 0;
			int i = 0;
			int inf = 0;
			int it = 0;
			int itmax = 0;
			int k = 0;
			int kacc22 = 0;
			int kbot = 0;
			int kdu = 0;
			int ks = 0;
			int kt = 0;
			int ktop = 0;
			int ku = 0;
			int kv = 0;
			int kwh = 0;
			int kwtop = 0;
			int kwv = 0;
			int ld = 0;
			int ls = 0;
			int lwkopt = 0;
			int ndec = 0;
			int ndfl = 0;
			int nh = 0;
			int nho = 0;
			int nibble = 0;
			int nmin = 0;
			int ns = 0;
			int nsmax = 0;
			int nsr = 0;
			int nve = 0;
			int nw = 0;
			int nwmax = 0;
			int nwr = 0;
			int nwupbd = 0;
			bool sorted = false;
			string jbcmpz = new string(' ', 2);
			Array2D<Complex<double>> zdum = new Array2D<Complex<double>>(1, 1);

			// Squared modulus with no square root; it serves only for comparisons and for the
			// exceptional shift, where it is added as is.
			Func<Complex<double>, double> abssq = (x) => x.Re * x.Re + x.Im * x.Im;
			info = 0;

			// Quick return if possible

			if (n == 0)
			{
				// For an empty matrix only the workspace size 1 is reported; H, W and Z are
				// untouched.
				work[0] = Complex<double>.One;
				return;
			}

			// Orders up to 11 go to the overload that needs no workspace, so lwkopt stays 1 and a
			// workspace query (lwork == -1) just falls through to the final report.
			if (n <= 11)
			{
				lwkopt = 1;
				if (lwork != -1)
				{
					O(wantt, wantz, n, ilo, ihi, h, w, iloz, ihiz, z, out info);
				}
			}
			else
			{
				info = 0;

				// Set jbcmpz
				if (wantt)
					jbcmpz = ManagedLapack.EG(jbcmpz, 0, 'S');
				else
					jbcmpz = ManagedLapack.EG(jbcmpz, 0, 'E');
				// jbcmpz is a two-character tuning key: S or E for Schur form versus eigenvalues
				// only, then V or N for whether Schur vectors are accumulated.
				if (wantz)
					jbcmpz = ManagedLapack.EG(jbcmpz, 1, 'V');
				else
					jbcmpz = ManagedLapack.EG(jbcmpz, 1, 'N');

				// Recommended deflation window size
				nwr = Z(13, "ZLAQR0", jbcmpz, n, ilo, ihi, lwork);
				// The floor of 2 comes first, then the caps, so a very small active block or n can
				// still push nwr below 2. Example: n = 12 gives (n - 1) / 3 = 3, so nwr is at most
				// 3.
				nwr = Math.Max(2, nwr);
				nwr = Math.Min(ihi - ilo + 1, Math.Min((n - 1) / 3, nwr));

				// Recommended number of simultaneous shifts
				nsr = Z(15, "ZLAQR0", jbcmpz, n, ilo, ihi, lwork);
				nsr = Math.Min(nsr, Math.Min((n + 6) / 9, ihi - ilo));
				// Shifts are applied in pairs, so nsr is rounded down to even with a floor of 2.
				// Example: 7 becomes 6, while 1 becomes 0 and then 2.
				nsr = Math.Max(2, nsr - nsr % 2);

				// Workspace query for the deflation window
				V(wantt, wantz, n, ilo, ihi, nwr + 1, h, iloz, ihiz, z, out ls, out ld, w, h, n, h, n, h, work, -1);

				// The optimal workspace is the larger of 3 * nsr / 2 and what the window routine
				// reported in work[0] during its own query.
				lwkopt = Math.Max(3 * nsr / 2, (int)work[0].Re);

				// A workspace query stops here, before any tuning value that only the iteration
				// needs is read.
				if (lwork == -1)
				{
					work[0] = new Complex<double>(lwkopt, 0.0);
					return;
				}

				nmin = Z(12, "ZLAQR0", jbcmpz, n, ilo, ihi, lwork);
				// The floor of 11 matches the cutoff above, below which the no-workspace routine
				// is used.
				nmin = Math.Max(11, nmin);

				nibble = Z(14, "ZLAQR0", jbcmpz, n, ilo, ihi, lwork);
				nibble = Math.Max(0, nibble);

				kacc22 = Z(16, "ZLAQR0", jbcmpz, n, ilo, ihi, lwork);
				kacc22 = Math.Max(0, kacc22);
				// kacc22 is clamped to the range 0 to 2.
				kacc22 = Math.Min(2, kacc22);

				// Largest usable deflation window and number of shifts
				nwmax = Math.Min((n - 1) / 3, lwork / 2);
				nw = nwmax;
				// Both caps depend on lwork as well as n; nsmax is then made even, like nsr.
				nsmax = Math.Min((n + 6) / 9, 2 * lwork / 3);
				nsmax -= nsmax % 2;

				// ndfl counts consecutive passes without deflation. It is reset to 1 whenever a
				// pass deflates, and it drives both window growth and exceptional shifts.
				ndfl = 1;
				// The limit is 30 times the active size, with the size taken as at least 10.
				// Example: a block of 100 rows allows 3000 passes.
				itmax = Math.Max(30, 12) * Math.Max(10, ihi - ilo + 1);

				// kbot is the bottom row of the still-unconverged block. Deflations move it up,
				// and the loop ends once it passes above ilo.
				kbot = ihi - 1;
				for (it = 0; it < itmax; it++)
				{
					// Done when the active block is empty
					if (kbot + 1 < ilo)
						break;

					// Look for deflations
					for (k = kbot; k >= ilo; k--)
					{
						// Only an exactly zero subdiagonal splits the matrix. If none is found, k
						// runs down to ilo - 1 and ktop becomes ilo.
						if (h[k, k - 1] == Complex<double>.Zero)
							break;
					}
					ktop = k + 1;

					// Select the deflation window size
					nh = kbot - ktop + 2;
					nwupbd = Math.Min(nh, nwmax);
					// For the first four passes without deflation the recommended size nwr is
					// used. After that the window doubles each pass, up to nwupbd.
					if (ndfl < 5)
					{
						nw = Math.Min(nwupbd, nwr);
					}
					else
					{
						nw = Math.Min(nwupbd, 2 * nw);
					}
					if (nw < nwmax)
					{
						// A window that would leave a single row outside it is widened to the
						// whole block.
						if (nw >= nh - 1)
						{
							nw = nh;
						}
						else
						{
							kwtop = kbot - nw + 1;
							// The window grows by one row when its top subdiagonal has a larger
							// modulus than the one just above it, so the window edge sits at the
							// smaller coupling.
							if (abssq(h[kwtop, kwtop - 1]) > abssq(h[kwtop - 1, kwtop - 2]))
							{
								nw++;
							}
						}
					}
					// ndec stays -1 during the growth phase. Later it steps to 0, 1, 2 and so on,
					// shrinking nw by that much each pass, and it restarts at 0 when fewer than 2
					// rows would remain.
					if (ndfl < 5)
					{
						ndec = -1;
					}
					else if (ndec >= 0 || nw >= nwupbd)
					{
						ndec++;
						if (nw - ndec < 2)
						{
							ndec = 0;
						}
						nw -= ndec;
					}

					// Split workspace under the subdiagonal
					kv = n - nw;
					// These offsets mark scratch blocks inside H, below and left of the active
					// window, which the window routine uses for its transforms, so no separate
					// storage is needed.
					kt = nw;
					nho = n - nw - kt - 1;
					kwv = nw + 1;
					nve = n - nw - kwv;

					// Aggressive early deflation
					V(wantt, wantz, n, ktop, kbot + 1, nw, h, iloz, ihiz, z, out ls, out ld, w, h.From(kv, 0), nho, h.From(kv, kt), nve, h.From(kwv, 0), work, lwork);

					// ld is how many eigenvalues the window deflated, and ls how many usable
					// shifts it left in w. Those shifts end at the new kbot and start at ks.
					kbot -= ld;
					ks = kbot - ls + 1;

					// Skip the QR sweep if enough eigenvalues deflated
					if (ld == 0 || (100 * ld <= nw * nibble && kbot - ktop + 2 > Math.Min(nmin, nwmax)))
					{
						// The sweep runs when nothing deflated, or when ld is at most nibble
						// percent of nw and the remaining block is larger than min(nmin, nwmax).
						// ns is then clamped and made even.
						ns = Math.Min(nsmax, Math.Min(nsr, Math.Max(2, kbot - ktop + 1)));
						ns -= ns % 2;

						// With ndfl starting at 1, exceptional shifts are used on the 6th, 12th
						// and later consecutive passes without deflation.
						if (ndfl % 6 == 0)
						{
							// Exceptional shifts
							ks = kbot - ns + 1;
							for (i = kbot; i >= ks + 1; i -= 2)
							{
								// Each pair of exceptional shifts is the diagonal entry plus 0.75
								// times the squared subdiagonal modulus, used twice.
								w[i] = h[i, i] + 0.75 * abssq(h[i, i - 1]);
								w[i - 1] = w[i];
							}
						}
						else
						{
							// Get more shifts if too few came out of the window
							if (kbot - ks < ns / 2)
							{
								// When the window left fewer than ns/2 shifts, the trailing
								// ns-by-ns block is copied into scratch rows of H and its
								// eigenvalues are written to w[ks..kbot]. Blocks larger than nmin
								// use the workspace overload.
								ks = kbot - ns + 1;
								kt = n - ns;
								O(MatrixTriangle.Both, ns, ns, h.From(ks, ks), h.From(kt, 0));
								if (ns > nmin)
								{
									O(false, false, ns, 1, ns, h.From(kt, 0), w.From(ks), 1, 1, zdum, work, lwork, out inf);
								}
								else
								{
									O(false, false, ns, 1, ns, h.From(kt, 0), w.From(ks), 1, 1, zdum, out inf);
								}
								// A positive inf means the first inf eigenvalues did not converge,
								// so ks skips past them.
								ks += inf;

								// Use eigenvalues of the trailing 2-by-2 block
								if (ks >= kbot)
								{
									// If nothing converged, the two eigenvalues of the trailing
									// 2-by-2 block are used. The entries are first divided by s,
									// the sum of their squared moduli, to keep the quadratic
									// formula in range. Example: scaled a = d = 0 and b = c = 1
									// give tr2 = 0, det = -1 and shifts ±s.
									s = abssq(h[kbot - 1, kbot - 1]) + abssq(h[kbot, kbot - 1]) + abssq(h[kbot - 1, kbot]) + abssq(h[kbot, kbot]);
									aa = h[kbot - 1, kbot - 1] / s;
									cc = h[kbot, kbot - 1] / s;
									bb = h[kbot - 1, kbot] / s;
									dd = h[kbot, kbot] / s;
									tr2 = (aa + dd) / 2.0;
									det = (aa - tr2) * (dd - tr2) - bb * cc;
									rtdisc = Complex<double>.Sqrt(-det);
									w[kbot - 1] = (tr2 + rtdisc) * s;
									w[kbot] = (tr2 - rtdisc) * s;
									ks = kbot - 1;
								}
							}

							// Sort shifts by decreasing magnitude
							if (kbot - ks + 1 > ns)
							{
								// This bubble sort orders shifts by decreasing squared modulus and
								// stops after the first pass that makes no swap. It runs only when
								// more shifts are available than will be used.
								sorted = false;
								for (k = kbot; k >= ks + 1; k--)
								{
									if (sorted)
										break;
									sorted = true;
									for (i = ks; i < k; i++)
									{
										if (abssq(w[i]) < abssq(w[i + 1]))
										{
											sorted = false;
											swap = w[i];
											w[i] = w[i + 1];
											w[i + 1] = swap;
										}
									}
								}
							}
						}

						// With only two shifts, use the one closer to the corner twice
						if (kbot - ks + 1 == 2)
						{
							// With exactly two shifts, both are replaced by the one nearer h[kbot,
							// kbot].
							if (abssq(w[kbot] - h[kbot, kbot]) < abssq(w[kbot - 1] - h[kbot, kbot]))
							{
								w[kbot - 1] = w[kbot];
							}
							else
							{
								w[kbot] = w[kbot - 1];
							}
						}

						// The final count is even and no larger than the shifts available, and the
						// last ns are used. Example: 5 available with ns = 6 gives ns = 4 and ks =
						// kbot - 3.
						ns = Math.Min(ns, kbot - ks + 1);
						ns -= ns % 2;
						ks = kbot - ns + 1;

						// Split workspace for the small-bulge sweep
						kdu = 3 * ns - 3;
						ku = n - kdu;
						kwh = kdu;
						nho = n - kdu - kdu - 3;
						kwv = kdu + 3;
						nve = n - kdu - kwv;

						// Small-bulge multishift QR sweep
						O(wantt, wantz, kacc22, n, ktop, kbot + 1, ns, w.From(ks), h, iloz, ihiz, z, work.AsArray2DFrom(0, 3), h.From(ku, 0), nve, h.From(kwv, 0), nho, h.From(ku, kwh));
					}

					// Any deflation restarts the window growth and the exceptional-shift count.
					if (ld > 0)
					{
						ndfl = 1;
					}
					else
					{
						ndfl++;
					}
				}

				// Iteration limit exceeded
				if (it == itmax)
				{
					// On hitting the limit, info holds kbot + 1, the bottom of the block that did
					// not converge.
					info = kbot + 1;
				}
			}

			// The optimal workspace size is reported on both the small and the large path.
			work[0] = new Complex<double>(lwkopt, 0.0);

			// End of ZLAQR0
		}

		/// <summary>
		/// Multiplies a complex matrix by the real scalar cto/cfrom without overflow or underflow.
		/// </summary>
		public static void O(char type, int kl, int ku, double cfrom, double cto, int m, int n, Array2D<Complex<double>> a, out int info)
		{
			info = 0;
			bool done = false;
			int itype = 0;
			int j = 0;
			int k1 = 0;
			int k2 = 0;
			int k3 = 0;
			int k4 = 0;
			double bignum = 0;
			double cfrom1 = 0;
			double cfromc = 0;
			double cto1 = 0;
			double ctoc = 0;
			double mul = 0;
			double smlnum = 0;
			int lda = a.LeadingDimension;

			info = 0;
			// The matrix type is given by a character: G full, L lower, U upper, H Hessenberg, B
			// or Q lower or upper half of a symmetric band, Z general band. Anything else is
			// rejected.
			if (type == 'G')
			{
				itype = 0;
			}
			else if (type == 'L')
			{
				itype = 1;
			}
			else if (type == 'U')
			{
				itype = 2;
			}
			else if (type == 'H')
			{
				itype = 3;
			}
			else if (type == 'B')
			{
				itype = 4;
			}
			else if (type == 'Q')
			{
				itype = 5;
			}
			else if (type == 'Z')
			{
				itype = 6;
			}
			else
			{
				itype = -1;
			}

			if (itype == -1)
			{
				// A negative info is the position of the first bad argument, checked in argument
				// order.
				info = -1;
			}
			else if (cfrom == 0 || O(cfrom))
			{
				// cfrom may not be zero, and it is also rejected when O(cfrom) holds.
				info = -4;
			}
			else if (O(cto))
			{
				info = -5;
			}
			else if (m < 0)
			{
				info = -6;
			}
			else if (n < 0 || (itype == 4 && n != m) || (itype == 5 && n != m))
			{
				// The symmetric band types require a square matrix.
				info = -7;
			}
			else if (itype <= 3)
			{
				if (lda < Math.Max(1, m))
				{
					info = -9;
				}
			}
			else
			{
				// The band types check kl and ku against the matrix size and require kl == ku for
				// the symmetric ones. lda must then hold the band rows: kl+1, ku+1 or 2*kl+ku+1.
				if (kl < 0 || kl > Math.Max(m - 1, 0))
				{
					info = -2;
				}
				else if (ku < 0 || ku > Math.Max(n - 1, 0) || ((itype == 4 || itype == 5) && kl != ku))
				{
					info = -3;
				}
				else if ((itype == 4 && lda < kl + 1) || (itype == 5 && lda < ku + 1) || (itype == 6 && lda < 2 * kl + ku + 1))
				{
					info = -9;
				}
			}

			if (info != 0)
			{
				// The error is reported through ManagedLapack.EG with the positive argument index,
				// and the matrix is left unchanged.
				ManagedLapack.EG("ZLASCL", -info);
				return;
			}

			// Quick return if possible
			if (n == 0 || m == 0)
			{
				return;
			}

			// Get machine parameters
			smlnum = O('S');
			// bignum is the reciprocal of smlnum. Each pass multiplies by smlnum, by bignum, or by
			// the remaining ratio, so no single factor leaves the safe range.
			bignum = 1.0 / smlnum;

			cfromc = cfrom;
			ctoc = cto;

			// Example: if cfrom lies far below smlnum and cto is 1, the first pass multiplies by
			// bignum and lowers ctoc to 1/bignum. The second pass multiplies by the small
			// remaining ratio ctoc/cfromc and finishes.
			do
			{
				cfrom1 = cfromc * smlnum;
				// cfromc equals itself times smlnum only if it is infinite; zero was rejected
				// earlier.
				if (cfrom1 == cfromc)
				{
					// cfromc is an infinity
					mul = ctoc / cfromc;
					done = true;
					cto1 = ctoc;
				}
				else
				{
					cto1 = ctoc / bignum;
					if (cto1 == ctoc)
					{
						// ctoc is zero or an infinity
						mul = ctoc;
						done = true;
						cfromc = 1.0;
					}
					else if (Math.Abs(cfrom1) > Math.Abs(ctoc) && ctoc != 0)
					{
						mul = smlnum;
						done = false;
						cfromc = cfrom1;
					}
					else if (Math.Abs(cto1) > Math.Abs(cfromc))
					{
						mul = bignum;
						done = false;
						ctoc = cto1;
					}
					else
					{
						mul = ctoc / cfromc;
						done = true;
					}
				}

				// Every pass rescales only the stored part of the chosen type; the loop repeats
				// the whole sweep until done.
				if (itype == 0)
				{
					// Full matrix
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<double>> column = a.Column(j);
						JX.O(m, (Complex<double>)mul, column);
					}
				}
				else if (itype == 1)
				{
					// Lower triangular matrix
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<double>> column = a.Column(j);
						// Column j of a lower triangle starts at row j, so m - j entries are
						// scaled.
						JX.O(m - j, (Complex<double>)mul, column.From(j));
					}
				}
				else if (itype == 2)
				{
					// Upper triangular matrix
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<double>> column = a.Column(j);
						JX.O(Math.Min(j + 1, m), (Complex<double>)mul, column);
					}
				}
				else if (itype == 3)
				{
					// Upper Hessenberg matrix
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<double>> column = a.Column(j);
						// A Hessenberg column j has at most j + 2 entries because of the one
						// subdiagonal.
						JX.O(Math.Min(j + 2, m), (Complex<double>)mul, column);
					}
				}
				else if (itype == 4)
				{
					// Lower half of a symmetric band matrix
					k3 = kl + 1;
					k4 = n + 1;
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<double>> column = a.Column(j);
						// Lower symmetric band storage keeps the diagonal in row 0, so column j
						// has min(kl+1, n-j) stored entries.
						JX.O(Math.Min(k3, k4 - j - 1), (Complex<double>)mul, column);
					}
				}
				else if (itype == 5)
				{
					// Upper half of a symmetric band matrix
					k1 = ku + 2;
					k3 = ku + 1;
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<double>> column = a.Column(j);
						// Upper symmetric band storage puts the diagonal in row ku. Column j
						// starts at row max(ku-j, 0), so column 0 scales only its diagonal.
						JX.O(k3 - Math.Max(k1 - j - 1, 1) + 1, (Complex<double>)mul, column.From(Math.Max(k1 - j - 1, 1) - 1));
					}
				}
				else if (itype == 6)
				{
					// Band matrix
					k1 = kl + ku + 2;
					k2 = kl + 1;
					k3 = 2 * kl + ku + 1;
					k4 = kl + ku + m + 1;
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<double>> column = a.Column(j);
						// General band storage keeps kl spare rows on top; the diagonal sits in
						// row kl+ku. Example: kl = ku = 1, j = 0 and m ≥ 2 scale rows 2 and 3.
						JX.O(Math.Min(k3, k4 - j - 1) - Math.Max(k1 - j - 1, k2) + 1, (Complex<double>)mul, column.From(Math.Max(k1 - j - 1, k2) - 1));
					}
				}
			}
			while (!done);
		}

		/// <summary>
		/// Updates a scaled sum of squares with the real and imaginary parts of a complex vector.
		/// </summary>
		public static void Z(int n, ArraySlice<Complex<double>> x, ref double scale, ref double sumsq)
		{
			// The invariant is that scale squared times sumsq equals the running sum of squares.
			// The real and imaginary parts enter as separate values.
			int ix = 0;
			double temp1 = 0;
			Array1D<Complex<double>> values = x.AsArray1D();
			int incx = x.Stride;

			if (n > 0)
			{
				// The index walks the stride from 0, and n = 0 leaves scale and sumsq unchanged.
				for (ix = 0; incx > 0 ? ix <= (n - 1) * incx : ix >= (n - 1) * incx; ix += incx)
				{
					temp1 = Math.Abs(values[ix].Re);
					if (temp1 > 0 || O(temp1))
					{
						if (scale < temp1)
						{
							// A new largest value rescales the old sum to the new scale and adds 1
							// for itself. Example: starting at scale 0, sumsq 1, adding 3 then 4
							// gives scale 4 and sumsq 1.5625, and 16 × 1.5625 = 25.
							sumsq = sumsq * Elementary.Pow(scale / temp1, 2) + 1.0;
							scale = temp1;
						}
						else
						{
							sumsq = sumsq + Elementary.Pow(temp1 / scale, 2);
						}
					}
					temp1 = Math.Abs(values[ix].Im);
					if (temp1 > 0 || O(temp1))
					{
						if (scale < temp1)
						{
							sumsq = sumsq * Elementary.Pow(scale / temp1, 2) + 1.0;
							scale = temp1;
						}
						else
						{
							sumsq = sumsq + Elementary.Pow(temp1 / scale, 2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the requested norm of a general complex matrix.
		/// </summary>
		public static double O(MatrixNorm norm, int m, int n, Array2D<Complex<double>> a, Array1D<double> work)
		{
			// An empty matrix gives 0. In every branch an entry for which O holds may replace the
			// running maximum.
			int i = 0;
			int j = 0;
			double scale = 0;
			double sum = 0;
			double value = 0;
			double temp = 0;

			if (Math.Min(m, n) == 0)
			{
				value = 0;
			}
			else if (norm == MatrixNorm.Maximum)
			{
				// Largest absolute value
				value = 0;
				for (j = 0; j < n; j++)
				{
					Array1D<Complex<double>> column = a.Column(j);
					for (i = 0; i < m; i++)
					{
						temp = Complex<double>.Abs(column[i]);
						if (value < temp || O(temp))
						{
							value = temp;
						}
					}
				}
			}
			else if (norm == MatrixNorm.OneNorm)
			{
				// Maximum column sum
				value = 0;
				for (j = 0; j < n; j++)
				{
					Array1D<Complex<double>> column = a.Column(j);
					sum = 0;
					for (i = 0; i < m; i++)
					{
						sum += Complex<double>.Abs(column[i]);
					}
					if (value < sum || O(sum))
					{
						value = sum;
					}
				}
			}
			else if (norm == MatrixNorm.InfinityNorm)
			{
				// Maximum row sum
				JX.O<double>(m, 0.0, work);
				for (j = 0; j < n; j++)
				{
					Array1D<Complex<double>> column = a.Column(j);
					for (i = 0; i < m; i++)
					{
						work[i] += Complex<double>.Abs(column[i]);
					}
				}
				value = 0;
				for (i = 0; i < m; i++)
				{
					temp = work[i];
					if (value < temp || O(temp))
					{
						value = temp;
					}
				}
			}
			else if (norm == 0)
			{
				// Frobenius norm
				scale = 0;
				// Starting at scale 0 and sum 1 contributes nothing, since 0 squared times 1 is 0.
				sum = 1.0;
				for (j = 0; j < n; j++)
				{
					Z(m, (ArraySlice<Complex<double>>)a.Column(j), ref scale, ref sum);
				}
				value = scale * Math.Sqrt(sum);
			}

			return value;
		}

		/// <summary>
		/// Computes a QR factorization with column pivoting of a block of a complex matrix (unblocked).
		/// </summary>
		public static void O(int m, int n, int offset, Array2D<Complex<double>> a, Array1D<int> jpvt, Array1D<Complex<double>> tau, Array1D<double> vn1, Array1D<double> vn2, Array1D<Complex<double>> work)
		{
			// offset rows are already factored, so reflectors start at row offset + i. vn1 and vn2
			// must hold the norms of each column below those rows when the routine is entered.
			LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
			int i = 0;
			int itemp = 0;
			int j = 0;
			int mn = 0;
			int offpi = 0;
			int pvt = 0;
			double temp = 0;
			double temp2 = 0;
			double tol3z = 0;
			Complex<double> aii = Complex<double>.Zero;

			mn = Math.Min(m - offset, n);
			tol3z = Math.Sqrt(O('E'));

			for (i = 0; i < mn; i++)
			{
				offpi = offset + i;

				// Determine the pivot column and swap if necessary
				pvt = i + CoreImplementations<double>.LinearAlgebra.AbsoluteMaxIndex(n - i, (ArraySlice<double>)vn1.From(i));
				if (pvt != i)
				{
					// Only pvt needs column i's norms copied in, since column i is factored now
					// and its own norms are never read again.
					ops.Swap(m, (ArraySlice<Complex<double>>)a.Column(pvt), (ArraySlice<Complex<double>>)a.Column(i));
					itemp = jpvt[pvt];
					jpvt[pvt] = jpvt[i];
					jpvt[i] = itemp;
					vn1[pvt] = vn1[i];
					vn2[pvt] = vn2[i];
				}

				// Generate the elementary reflector
				if (offpi + 1 < m)
				{
					V(m - offpi, ref a.Values[a.GetIndex(offpi, i)], (ArraySlice<Complex<double>>)a.ColumnFrom(offpi + 1, i), out tau.Values[tau.GetIndex(i)]);
				}
				else
				{
					// On the last row the reflector has length 1.
					V(1, ref a.Values[a.GetIndex(m - 1, i)], (ArraySlice<Complex<double>>)a.ColumnFrom(m - 1, i), out tau.Values[tau.GetIndex(i)]);
				}

				// Apply the reflector to the rest of the matrix from the left
				if (i + 1 < n)
				{
					aii = a[offpi, i];
					// The diagonal is set to 1 for the duration of the update, so the column holds
					// the full reflector vector v; the conjugated tau applies H^H from the left.
					a[offpi, i] = Complex<double>.One;
					O(MatrixOperationSide.Left, m - offpi, n - i - 1, (ArraySlice<Complex<double>>)a.ColumnFrom(offpi, i), Complex<double>.Conjugate(tau[i]), a.From(offpi, i + 1), work.From(0));
					a[offpi, i] = aii;
				}

				// Update the partial column norms
				for (j = i + 1; j < n; j++)
				{
					if (vn1[j] != 0)
					{
						// The squared norm drops by the squared modulus now in row offpi. Example:
						// vn1 = 5 and |a| = 4 give temp = 0.36, so vn1 becomes 3.
						temp = 1.0 - Elementary.Pow(Complex<double>.Abs(a[offpi, j]) / vn1[j], 2);
						temp = Math.Max(temp, 0.0);
						temp2 = temp * Elementary.Pow(vn1[j] / vn2[j], 2);
						// Once the downdated norm has shrunk to about sqrt(tol3z) of the last
						// exact value vn2, cancellation makes it unreliable, so it is recomputed
						// exactly from the rows below.
						if (temp2 <= tol3z)
						{
							if (offpi + 1 < m)
							{
								vn1[j] = ops.TwoNorm(m - offpi - 1, (ArraySlice<Complex<double>>)a.ColumnFrom(offpi + 1, j));
								vn2[j] = vn1[j];
							}
							else
							{
								vn1[j] = 0;
								vn2[j] = 0;
							}
						}
						else
						{
							vn1[j] *= Math.Sqrt(temp);
						}
					}
				}
			}
		}

		/// <summary>
		/// Computes a step of QR factorization with column pivoting of a complex matrix using Level 3 operations.
		/// </summary>
		public static void O(int m, int n, int offset, int nb, out int kb, Array2D<Complex<double>> a, Array1D<int> jpvt, Array1D<Complex<double>> tau, Array1D<double> vn1, Array1D<double> vn2, Array1D<Complex<double>> auxv, Array2D<Complex<double>> f)
		{
			// Factors at most nb columns and stops early once any norm needs recomputing. kb
			// returns the number done; F accumulates the update so that the trailing matrix is
			// touched once.
			kb = 0;
			LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
			int itemp = 0;
			int j = 0;
			int k = 0;
			int lastrk = 0;
			int lsticc = 0;
			int pvt = 0;
			int rk = 0;
			double temp = 0;
			double temp2 = 0;
			double tol3z = 0;
			Complex<double> akk = Complex<double>.Zero;

			// lsticc heads a linked list of columns whose norms must be recomputed, and -1 means
			// empty.
			lastrk = Math.Min(m, n + offset);
			lsticc = -1;
			k = -1;
			tol3z = Math.Sqrt(O('E'));

			// Factor the block column while no norm needs recomputation
			while (k + 1 < nb && lsticc + 1 == 0)
			{
				k++;
				rk = offset + k;

				// Determine the pivot column and swap if necessary
				pvt = k + Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations.AbsoluteMaxIndex<double>(n - k, vn1.From(k).O);
				if (pvt != k)
				{
					ops.Swap(m, (ArraySlice<Complex<double>>)a.Column(pvt), (ArraySlice<Complex<double>>)a.Column(k));
					// The first k entries of the F rows are swapped together with the columns, so
					// F stays matched to the column order.
					ops.Swap(k, f.Row(pvt), f.Row(k));
					itemp = jpvt[pvt];
					jpvt[pvt] = jpvt[k];
					jpvt[k] = itemp;
					vn1[pvt] = vn1[k];
					vn2[pvt] = vn2[k];
				}

				// Apply previous Householder reflectors to column k
				if (k + 1 > 1)
				{
					for (j = 0; j < k; j++)
					{
						// F's row is conjugated in place for the product and restored afterwards,
						// applying the earlier reflectors to column k.
						f[k, j] = Complex<double>.Conjugate(f[k, j]);
					}
					ops.MultiplyAndAddInPlace(TransposeOperation.None, m - rk, k, -Complex<double>.One, a.From(rk, 0), f.Row(k), Complex<double>.One, (ArraySlice<Complex<double>>)a.ColumnFrom(rk, k));
					for (j = 0; j < k; j++)
					{
						f[k, j] = Complex<double>.Conjugate(f[k, j]);
					}
				}

				// Generate the elementary reflector
				if (rk + 1 < m)
				{
					V(m - rk, ref a.Values[a.GetIndex(rk, k)], (ArraySlice<Complex<double>>)a.ColumnFrom(rk + 1, k), out tau.Values[tau.GetIndex(k)]);
				}
				else
				{
					V(1, ref a.Values[a.GetIndex(rk, k)], (ArraySlice<Complex<double>>)a.ColumnFrom(rk, k), out tau.Values[tau.GetIndex(k)]);
				}

				akk = a[rk, k];
				// The diagonal is set to 1 so column k holds v, which the F products below read.
				// akk is restored at the end of the pass.
				a[rk, k] = Complex<double>.One;

				// Compute column k of F
				if (k + 1 < n)
				{
					// F[k+1.., k] becomes tau[k] times A^H v over the columns to the right.
					ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - rk, n - k - 1, tau[k], a.From(rk, k + 1), (ArraySlice<Complex<double>>)a.ColumnFrom(rk, k), Complex<double>.Zero, (ArraySlice<Complex<double>>)f.ColumnFrom(k + 1, k));
				}

				JX.O<Complex<double>>(k + 1, Complex<double>.Zero, f.Column(k));

				// Incremental updating of F
				if (k + 1 > 1)
				{
					ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - rk, k, -tau[k], a.From(rk, 0), (ArraySlice<Complex<double>>)a.ColumnFrom(rk, k), Complex<double>.Zero, (ArraySlice<Complex<double>>)auxv.From(0));
					// Earlier reflectors are folded into column k of F through auxv = -tau[k] *
					// A(rk.., 0..k-1)^H v.
					ops.MultiplyAndAddInPlace(TransposeOperation.None, n, k, Complex<double>.One, f.From(0, 0), (ArraySlice<Complex<double>>)auxv.From(0), Complex<double>.One, (ArraySlice<Complex<double>>)f.Column(k));
				}

				// Update the current row of A
				if (k + 1 < n)
				{
					// Only row rk of the trailing columns is brought up to date here; the rows
					// below wait for the block update.
					ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, 1, n - k - 1, k + 1, -Complex<double>.One, a.From(rk, 0), f.From(k + 1, 0), Complex<double>.One, a.From(rk, k + 1));
				}

				// Update the partial column norms
				if (rk + 1 < lastrk)
				{
					for (j = k + 1; j < n; j++)
					{
						if (vn1[j] != 0)
						{
							temp = Complex<double>.Abs(a[rk, j]) / vn1[j];
							// (1 + t)(1 - t) is the same downdate factor as in the unblocked
							// routine.
							temp = Math.Max(0.0, (1.0 + temp) * (1.0 - temp));
							temp2 = temp * Elementary.Pow(vn1[j] / vn2[j], 2);
							if (temp2 <= tol3z)
							{
								// An unreliable norm is queued by storing the previous head plus 1
								// in vn2[j]. The first entry stores 0, which later ends the list,
								// and any queued column stops the block after this pass.
								vn2[j] = lsticc + 1;
								lsticc = j;
							}
							else
							{
								vn1[j] *= Math.Sqrt(temp);
							}
						}
					}
				}

				a[rk, k] = akk;
			}

			kb = k + 1;
			rk = offset + kb - 1;

			// Apply the block reflector to the rest of the matrix
			if (kb < Math.Min(n, m - offset))
			{
				// This block update applies all kb reflectors at once to the rows below rk, using
				// F.
				ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m - rk - 1, n - kb, kb, -Complex<double>.One, a.From(rk + 1, 0), f.From(kb, 0), Complex<double>.One, a.From(rk + 1, kb));
			}

			// Recompute the column norms that became unreliable
			while (lsticc + 1 > 0)
			{
				// Each queued column gets an exact norm over the rows below the block. The next
				// column is taken from its stored link minus 1, until the link 0 gives -1.
				itemp = ManagedLapack.EG(vn2[lsticc]);
				vn1[lsticc] = ops.TwoNorm(m - rk - 1, (ArraySlice<Complex<double>>)a.ColumnFrom(rk + 1, lsticc));
				vn2[lsticc] = vn1[lsticc];
				lsticc = itemp - 1;
			}
		}
	}
}
