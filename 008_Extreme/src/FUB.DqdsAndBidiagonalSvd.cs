/*
 * Computes, in single precision, the singular values of a real bidiagonal matrix with a shifted qd
 * iteration, plus helpers for a 2-by-2 triangular SVD, a binary tree of subproblems and a
 * bidiagonal SVD with vectors. The five-argument Z handles small sizes and absolute values. It
 * interleaves d and e into work, runs O with sigmx and large, squares the entries and passes them
 * to O(n, q, info). That routine splits the data into unreduced blocks and calls the long Z once
 * per step to deflate, pick a shift and run one qd transform. Each index owns four floats, whose
 * ping and pong copies are selected by pp. Shifts build up in sigma, and desig carries the
 * rounding error of that sum. The uplo overload of O brings the matrix to upper form, delegates
 * the work, then sorts singular values together with their vectors.
 */
using System;

namespace Extreme
{
	internal partial class FUB
	{
		/// <summary>
		/// Runs one deflation-and-shift step on the block i0..n0 of the four-slot qd array z.
		/// Within group k, z[4k-4+pp] is the q entry and z[4k-2+pp] the e entry, and pp selects the
		/// ping or pong copy. Finished eigenvalues are written into the ping q slots with sigma
		/// added back, and n0 shrinks by one or two for each. It can reverse the block, choose tau
		/// through AB, and run shifted transforms until one succeeds. It then adds tau into sigma.
		/// A pp of 2 on entry means the caller has already reversed the block.
		/// </summary>
		public static void Z(int i0, ref int n0, Extreme.Collections.Array1D<float> z, ref int pp, ref float dmin, ref float sigma, ref float desig, float qmax, ref int nfail, ref int iter, ref int ndiv, bool ieee, ref int ttype, ref float dmin1, ref float dmin2, ref float dn, ref float dn1, ref float dn2, ref float g, ref float tau)
		{
			int ipn4 = 0;
			int j4 = 0;
			int n0in = 0;
			int nn = 0;
			float eps = 0;
			float s = 0;
			float t = 0;
			float temp = 0;
			float tol = 0;
			float tol2 = 0;

			// n0in keeps the entry size so that the reversal test below can tell whether anything
			// deflated during this call.
			n0in = n0;
			eps = O("Precision");
			// Neglect threshold tol is 100 times machine precision. Entries are compared against
			// tol squared, so an e is dropped when it is below roughly 1e-4·eps² times its
			// neighbour.
			tol = eps * 100f;
			tol2 = (float)Extreme.Mathematics.Elementary.Pow(tol, 2);
			while (true)
			{
				if (n0 < i0)
				{
					return;
				}
				// A single remaining element (n0 == i0) goes straight to one-eigenvalue deflation.
				// If the last e is negligible, the code also falls through to one-eigenvalue
				// deflation.
				if (n0 != i0)
				{
					nn = 4 * n0 + pp;
					if (n0 == i0 + 1 || (z[nn - 6] > tol2 * (sigma + z[nn - 4]) && z[nn - 2 * pp - 5] > tol2 * z[nn - 8]))
					{
						// Here the last e is significant. If the block is larger than 2-by-2 and
						// the second-to-last e is also significant, nothing can deflate and the
						// loop exits to the qd iteration.
						if (n0 != i0 + 1 && z[nn - 10] > tol2 * sigma && z[nn - 2 * pp - 9] > tol2 * z[nn - 12])
						{
							break;
						}

						// Deflate two eigenvalues.
						if (z[nn - 4] > z[nn - 8])
						{
							s = z[nn - 4]; z[nn - 4] = z[nn - 8]; z[nn - 8] = s;
						}
						// Computes the two eigenvalues of the trailing 2-by-2 stably. Both
						// branches form the same correction s without subtracting nearly equal
						// quantities. The larger value is placed in z[nn-8], and the product is
						// preserved by scaling z[nn-4].
						t = 0.5f * (z[nn - 8] - z[nn - 4] + z[nn - 6]);
						if (z[nn - 6] > z[nn - 4] * tol2 && t != 0f)
						{
							s = z[nn - 4] * (z[nn - 6] / t);
							if (s <= t)
							{
								s = z[nn - 4] * (z[nn - 6] / (t * (1f + (float)Math.Sqrt(1f + s / t))));
							}
							else
							{
								s = z[nn - 4] * (z[nn - 6] / (t + (float)Math.Sqrt(t) * (float)Math.Sqrt(t + s)));
							}
							t = z[nn - 8] + s + z[nn - 6];
							z[nn - 4] = z[nn - 4] * (z[nn - 8] / t);
							z[nn - 8] = t;
						}
						// Deflated values are stored in the ping slots regardless of pp, and sigma
						// is added back because earlier shifts were taken out of every entry.
						z[4 * n0 - 8] = z[nn - 8] + sigma;
						z[4 * n0 - 4] = z[nn - 4] + sigma;
						n0 = n0 - 2;
						continue;
					}
				}

				// Deflate one eigenvalue.
				z[4 * n0 - 4] = z[4 * n0 + pp - 4] + sigma;
				n0 = n0 - 1;
			}

			// A pp of 2 only flags that the caller already reversed the block, so the transform
			// continues on the ping copy.
			if (pp == 2)
			{
				pp = 0;
			}

			// Reverse the qd-array, if warranted.
			if (dmin <= 0 || n0 < n0in)
			{
				if (1.5f * z[4 * i0 + pp - 4] < z[4 * n0 + pp - 4])
				{
					ipn4 = 4 * (i0 + n0);
					// The loop walks group pairs from both ends toward the middle. ipn4 - j4 maps
					// each slot to its mirror, so swapping all four slots flips the block in
					// place.
					for (j4 = 4 * i0 - 1; j4 < 2 * (i0 + n0 - 1); j4 += 4)
					{
						temp = z[j4 - 3]; z[j4 - 3] = z[ipn4 - j4 - 5]; z[ipn4 - j4 - 5] = temp;
						temp = z[j4 - 2]; z[j4 - 2] = z[ipn4 - j4 - 4]; z[ipn4 - j4 - 4] = temp;
						temp = z[j4 - 1]; z[j4 - 1] = z[ipn4 - j4 - 7]; z[ipn4 - j4 - 7] = temp;
						temp = z[j4]; z[j4] = z[ipn4 - j4 - 6]; z[ipn4 - j4 - 6] = temp;
					}
					if (n0 - i0 <= 4)
					{
						z[4 * n0 + pp - 2] = z[4 * i0 + pp - 2];
						z[4 * n0 - pp - 1] = z[4 * i0 - pp - 1];
					}
					dmin2 = Math.Min(dmin2, z[4 * n0 + pp - 2]);
					z[4 * n0 + pp - 2] = Math.Min(z[4 * n0 + pp - 2], Math.Min(z[4 * i0 + pp - 2], z[4 * i0 + pp + 2]));
					z[4 * n0 - pp - 1] = Math.Min(z[4 * n0 - pp - 1], Math.Min(z[4 * i0 - pp - 1], z[4 * i0 - pp + 3]));
					qmax = Math.Max(qmax, Math.Max(z[4 * i0 + pp - 4], z[4 * i0 + pp]));
					dmin = -0f;
				}
			}

			// Choose a shift
			AB(i0, n0, z, pp, n0in, dmin, dmin1, dmin2, dn, dn1, dn2, out tau, ref ttype, ref g);

			// Start the qd iteration
			bool done = false;
			while (true)
			{
				// Shifted transform with tau. On return dmin, dmin1 and dmin2 and the trailing dn
				// values describe the new d sequence.
				O(i0, n0, z, pp, tau, sigma, out dmin, out dmin1, out dmin2, out dn, out dn1, out dn2, ieee, eps);

				// ndiv counts work as one unit per element plus two for each transform. It is
				// reported by the caller as ndiv / n².
				ndiv = ndiv + (n0 - i0) + 2;
				iter = iter + 1;
				if (dmin >= 0 && dmin1 >= 0)
				{
					// Success
					done = true;
					break;
				}
				// Here dmin is negative only because of the last dn, while the last e is
				// negligible and dn is tiny against sigma. Zeroing that e and accepting the step
				// lets the last eigenvalue deflate on the next call.
				if (dmin < 0 && dmin1 > 0 && z[4 * (n0 - 1) - pp - 1] < tol * (sigma + dn1) && Math.Abs(dn) < tol * sigma)
				{
					// Convergence hidden by negative DN: deflate last element
					z[4 * (n0 - 1) - pp + 1] = 0f;
					dmin = 0f;
					done = true;
					break;
				}
				// Retry with a smaller shift after a failure. If dmin1 is still positive, tau is
				// pulled just below tau + dmin. Otherwise tau is quartered. After repeated
				// failures (ttype below -22) tau is set to zero. ttype records which retry was
				// used.
				if (dmin < 0)
				{
					nfail = nfail + 1;
					if (ttype < -22)
					{
						tau = 0f;
					}
					else if (dmin1 > 0f)
					{
						tau = (tau + dmin) * (1f - 2f * eps);
						ttype = ttype - 11;
					}
					else
					{
						tau = 0.25f * tau;
						ttype = ttype - 12;
					}
				}
				else if (O(dmin) && tau != 0f)
				{
					tau = 0f;
				}
				else
				{
					break;
				}
			}

			// Falls back to the transform without a shift, and tau stays 0 so that sigma does not
			// change.
			if (!done)
			{
				O(i0, n0, z, pp, out dmin, out dmin1, out dmin2, out dn, out dn1, out dn2);
				ndiv = ndiv + (n0 - i0) + 2;
				iter = iter + 1;
				tau = 0;
			}

			// Update sigma with compensated summation
			if (tau < sigma)
			{
				desig = desig + tau;
				t = sigma + desig;
				desig = desig - t + sigma;
			}
			else
			{
				t = sigma + tau;
				desig = sigma - t + tau + desig;
			}
			sigma = t;
		}
		/// <summary>
		/// Lays out a balanced binary tree of subproblems over n rows, with leaves of about n0
		/// rows. For node j, i1 holds the centre row (one-based), n1 the size of the left part and
		/// n2 the size of the right part. Children of node p are placed at odd then even indices.
		/// For n=10 and n0=2, fac=log2(10/3)≈1.74 gives lvl=2. The root gets i1=6, n1=5, n2=4. The
		/// children get (i1 3, n1 2, n2 2) and (i1 9, n1 2, n2 1), and nd=3.
		/// </summary>
		public static void O(int n, out int lvl, out int nd, Extreme.Collections.Array1D<int> i1, Extreme.Collections.Array1D<int> n1, Extreme.Collections.Array1D<int> n2, int n0)
		{
			lvl = 0;
			nd = 0;
			int j = 0;
			int kk = 0;
			int ik = 0;
			int iter = 0;

			// The division is done in float, so the logarithm gets the real ratio. lvl is the
			// floor of log2 of the ratio, plus one.
			float fac = (float)Math.Log(Math.Max(1, n) / (float)(n0 + 1)) / (float)Math.Log(2.0);
			lvl = (int)(fac) + 1;

			ik = n / 2;
			i1[0] = ik + 1;
			n1[0] = ik;
			n2[0] = n - ik - 1;
			j = -1;
			kk = 0;
			int ll = 1;

			// ll doubles at each level, so the nodes of level k+1 are filled from the ll parents
			// in the previous band. After the loop, nd = 2·ll − 1 is the node count.
			for (int k = 0; k <= lvl - 2; ll *= 2, k++)
			{
				for (int i = 0; i < ll; i++)
				{
					j = j + 2;
					kk = kk + 2;
					iter = ll + i - 1;
					n1[j] = n1[iter] / 2;
					n2[j] = n1[iter] - n1[j] - 1;
					i1[j] = i1[iter] - n2[j] - 1;
					n1[kk] = n2[iter] / 2;
					n2[kk] = n2[iter] - n1[kk] - 1;
					i1[kk] = i1[iter] + n1[kk] + 1;
				}
			}
			nd = ll * 2 - 1;
		}
		/// <summary>
		/// Eigenvalues of the symmetric positive-definite tridiagonal given in qd form. On entry q
		/// holds n q-values and n-1 e-values interleaved. On success, q[0..n-1] holds the
		/// eigenvalues, and q[2n..2n+4] holds the trace, the eigenvalue sum, the iteration count,
		/// the work per n² and the failure percentage. A negative info marks the offending input.
		/// info 1 means a negative stored shift, 2 means the iteration limit was hit (partial q and
		/// e are then left in the 2-stride layout), and 3 means the outer pass limit was exceeded.
		/// </summary>
		public static void O(int n, Extreme.Collections.Array1D<float> q, out int info)
		{
			info = 0;
			bool ieee = false;
			int i0 = 0; int i4 = 0; int iinfo = 0; int ipn4 = 0; int iter = 0; int iwhila = 0; int iwhilb = 0; int k = 0; int kmin = 0;
			int n0 = 0; int nbig = 0; int ndiv = 0; int nfail = 0; int pp = 0; int splt = 0; int ttype = 0; int i1 = 0; int n1 = 0;
			float d = 0; float dee = 0; float deemin = 0; float desig = 0; float dmin = 0; float dmin1 = 0; float dmin2 = 0;
			float dn = 0; float dn1 = 0; float dn2 = 0; float e = 0; float emax = 0; float emin = 0; float g = 0; float oldemn = 0;
			float qmax = 0; float qmin = 0; float s = 0; float sigma = 0; float t = 0; float tau = 0; float temp = 0;
			float tol2 = 0; float trace = 0; float zmax = 0; float tempe = 0; float tempq = 0;
			info = 0;

			float eps = O("Precision");
			float safmin = O("Safe minimum");
			tol2 = (float)Extreme.Mathematics.Elementary.Pow(eps * 100f, 2);

			if (n < 0)
			{
				info = -1;
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SLASQ2", 1);
				return;
			}
			else if (n == 0)
			{
				// Quick return if no eigenvalues to find
				return;
			}
			else if (n == 1)
			{
				// 1-by-1 case
				if (q[0] < 0)
				{
					info = -201;
					Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SLASQ2", 2);
				}
				return;
			}
			else if (n == 2)
			{
				// Two-by-two Case
				if (q[1] < 0 || q[2] < 0)
				{
					info = -2;
					Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SLASQ2", 2);
					return;
				}
				if (q[2] > q[0])
				{
					temp = q[2]; q[2] = q[0]; q[0] = temp;
				}
				q[4] = q[0] + q[1] + q[2];
				if (q[1] > q[2] * tol2)
				{
					t = 0.5f * (q[0] - q[2] + q[1]);
					s = q[2] * (q[1] / t);
					if (s <= t)
					{
						s = q[2] * (q[1] / (t * (1f + (float)Math.Sqrt(1f + s / t))));
					}
					else
					{
						s = q[2] * (q[1] / (t + (float)Math.Sqrt(t) * (float)Math.Sqrt(t + s)));
					}
					t = q[0] + s + q[1];
					q[2] *= (q[0] / t);
					q[0] = t;
				}
				q[1] = q[2];
				q[5] = q[1] + q[0];
				return;
			}

			q[2 * n - 1] = 0f;
			emin = q[1];
			qmax = 0f;
			zmax = 0f;
			d = 0f;
			e = 0f;

			// Preliminary checks
			for (k = 0; k < 2 * (n - 1); k += 2)
			{
				if (q[k] < 0)
				{
					info = -201;
					Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SLASQ2", 2);
					return;
				}
				else if (q[k + 1] < 0)
				{
					info = -202;
					Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SLASQ2", 2);
					return;
				}

				d += q[k];
				e += q[k + 1];
				qmax = Math.Max(qmax, q[k]);
				emin = Math.Min(emin, q[k + 1]);
				zmax = Math.Max(qmax, Math.Max(zmax, q[k + 1]));
			}

			if (q[2 * n - 2] < 0)
			{
				info = -(2 * n + 199);
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SLASQ2", 2);
				return;
			}
			d += q[2 * n - 2];
			qmax = Math.Max(qmax, q[2 * n - 2]);
			zmax = Math.Max(qmax, zmax);
			// When every e is zero the q values are already the eigenvalues. They are compacted to
			// the front and handed to Z with 'D'. The trace d goes into slot 2n-2.
			if (e == 0)
			{
				// The matrix is diagonal
				for (k = 1; k < n; k++)
				{
					q[k] = q[2 * (k + 1) - 2];
				}
				Z('D', n, q, out iinfo);
				q[2 * n - 2] = d;

				// Exit
				return;
			}
			trace = d + e;
			if (trace == 0)
			{
				q[2 * n - 2] = 0f;
				// Exit
				return;
			}

			ieee = false;

			// Rearrange the data for locality
			for (k = 2 * n - 1; k >= 1; k -= 2)
			{
				q[2 * (k + 1) - 1] = 0f;
				q[2 * (k + 1) - 2] = q[k];
				q[2 * (k + 1) - 3] = 0f;
				q[2 * (k + 1) - 4] = q[k - 1];
			}
			i0 = 1;
			n0 = n;
			if (1.5f * q[4 * i0 - 4] < q[4 * n0 - 4])
			{
				// Reverse the qd-array, if warranted.
				ipn4 = 4 * (i0 + n0);
				for (i4 = 4 * i0 - 1; i4 < 2 * (i0 + n0 - 1); i4 += 4)
				{
					temp = q[i4 - 3]; q[i4 - 3] = q[ipn4 - i4 - 5]; q[ipn4 - i4 - 5] = temp;
					temp = q[i4 - 1]; q[i4 - 1] = q[ipn4 - i4 - 7]; q[ipn4 - i4 - 7] = temp;
				}
			}

			// Initial split checking
			pp = 0;
			// Two passes, one per copy, with pp toggled between them. The backward pass marks as
			// -0 any e that is negligible against the running d. The forward pass performs one
			// unshifted transform from the current copy into the other. The safmin tests pick a
			// form of the division that avoids overflow or underflow.
			for (k = 0; k <= 1; k++)
			{
				d = q[4 * n0 + pp - 4];
				for (i4 = 4 * (n0 - 1) + pp - 1; i4 >= 4 * i0 + pp - 1; i4 -= 4)
				{
					if (q[i4 - 1] <= tol2 * d)
					{
						q[i4 - 1] = -0f;
						d = q[i4 - 3];
					}
					else
					{
						d = q[i4 - 3] * (d / (d + q[i4 - 1]));
					}
				}
				emin = q[4 * i0 + pp];
				d = q[4 * i0 + pp - 4];
				for (i4 = 4 * i0 + pp - 1; i4 < 4 * (n0 - 1) + pp; i4 += 4)
				{
					q[i4 - 2 * pp - 2] = d + q[i4 - 1];
					if (q[i4 - 1] <= tol2 * d)
					{
						q[i4 - 1] = -0f;
						q[i4 - 2 * pp - 2] = d;
						q[i4 - 2 * pp] = 0f;
						d = q[i4 + 1];
					}
					else if (safmin * q[i4 + 1] < q[i4 - 2 * pp - 2] && safmin * q[i4 - 2 * pp - 2] < q[i4 + 1])
					{
						temp = q[i4 + 1] / q[i4 - 2 * pp - 2];
						q[i4 - 2 * pp] = q[i4 - 1] * temp;
						d *= temp;
					}
					else
					{
						q[i4 - 2 * pp] = q[i4 + 1] * (q[i4 - 1] / q[i4 - 2 * pp - 2]);
						d = q[i4 + 1] * (d / q[i4 - 2 * pp - 2]);
					}

					emin = Math.Min(emin, q[i4 - 2 * pp]);
				}
				q[4 * n0 - pp - 3] = d;

				// Find qmax
				qmax = q[4 * i0 - pp - 3];
				for (i4 = 4 * i0 - pp + 1; i4 <= 4 * n0 - pp - 3; i4 += 4)
				{
					qmax = Math.Max(qmax, q[i4]);
				}

				// Swap ping and pong
				pp = 1 - pp;
			}

			ttype = 0;
			dmin1 = 0f;
			dmin2 = 0f;
			dn = 0f;
			dn1 = 0f;
			dn2 = 0f;
			g = 0f;
			tau = 0f;
			iter = 2;
			nfail = 0;
			ndiv = 2 * (n0 - i0);

			bool finished = false;
			// Outer loop, with at most n+1 passes. Each pass isolates the last unreduced block,
			// iterates on it until it deflates completely or splits, then moves to the next block
			// down.
			for (iwhila = 0; iwhila <= n; iwhila++)
			{
				if (n0 < 1)
				{
					finished = true;
					break;
				}
				desig = 0f;
				if (n0 == n)
				{
					sigma = 0f;
				}
				else
				{
					// A split stores minus the current sigma in the e slot at 4·n0−2 of the
					// block's last index. Reading it back restores the shift already applied to
					// this block, so a negative value here is an error.
					sigma = -q[4 * n0 - 2];
				}
				if (sigma < 0)
				{
					info = 1;
					return;
				}

				// Find the last unreduced submatrix
				emax = 0f;
				if (n0 > i0)
				{
					emin = Math.Abs(q[4 * n0 - 6]);
				}
				else
				{
					emin = 0f;
				}
				qmin = q[4 * n0 - 4];
				qmax = qmin;
				// Scans upward until a non-positive e, which is a split marker, is found. Along
				// the way it tracks qmin and emax over the stretch while qmin is at least 4·emax,
				// which feeds the initial shift below. If the scan reaches the top, i4 is forced
				// to 3 so that i0 becomes 1.
				for (i4 = 4 * n0 - 1; i4 >= 7; i4 -= 4)
				{
					if (q[i4 - 5] <= 0)
					{
						break;
					}
					if (qmin >= 4f * emax)
					{
						qmin = Math.Min(qmin, q[i4 - 3]);
						emax = Math.Max(emax, q[i4 - 5]);
					}
					qmax = Math.Max(qmax, q[i4 - 7] + q[i4 - 5]);
					emin = Math.Min(emin, q[i4 - 5]);
				}
				if (i4 < 7)
				{
					i4 = 3;
				}
				i0 = (i4 + 1) / 4;
				pp = 0;

				if (n0 - i0 > 1)
				{
					dee = q[4 * i0 - 4];
					deemin = dee;
					kmin = i0;
					// An unshifted sweep that finds where the smallest d occurs. If that minimum
					// lies in the upper third ((kmin-i0)·2 < n0-kmin) and is at most half the last
					// q, the block is reversed. pp is set to 2 so that Z knows. For example, with
					// i0=1, n0=10 and kmin=2: 2 < 8, so reversal is allowed.
					for (i4 = 4 * i0; i4 <= 4 * n0 - 4; i4 += 4)
					{
						dee = q[i4] * (dee / (dee + q[i4 - 2]));
						if (dee <= deemin)
						{
							deemin = dee;
							kmin = (i4 + 4) / 4;
						}
					}
					if ((kmin - i0) * 2 < n0 - kmin && deemin <= 0.5f * q[4 * n0 - 4])
					{
						// Reverse the qd-array, if warranted.
						ipn4 = 4 * (i0 + n0);
						pp = 2;
						for (i4 = 4 * i0 - 1; i4 < 2 * (i0 + n0 - 1); i4 += 4)
						{
							temp = q[i4 - 3]; q[i4 - 3] = q[ipn4 - i4 - 5]; q[ipn4 - i4 - 5] = temp;
							temp = q[i4 - 2]; q[i4 - 2] = q[ipn4 - i4 - 4]; q[ipn4 - i4 - 4] = temp;
							temp = q[i4 - 1]; q[i4 - 1] = q[ipn4 - i4 - 7]; q[ipn4 - i4 - 7] = temp;
							temp = q[i4]; q[i4] = q[ipn4 - i4 - 6]; q[ipn4 - i4 - 6] = temp;
						}
					}
				}

				// Choose the initial shift
				dmin = -Math.Max(0f, qmin - 2f * (float)Math.Sqrt(qmin) * (float)Math.Sqrt(emax));

				// Start the inner iteration loop.
				nbig = 100 * (n0 - i0 + 1);
				bool split = false;
				for (iwhilb = 0; iwhilb < nbig; iwhilb++)
				{
					if (i0 > n0)
					{
						split = true;
						break;
					}
					Z(i0, ref n0, q, ref pp, ref dmin, ref sigma, ref desig, qmax, ref nfail, ref iter, ref ndiv, ieee, ref ttype, ref dmin1, ref dmin2, ref dn, ref dn1, ref dn2, ref g, ref tau);
					pp = 1 - pp;

					// Check for splits.
					if (pp == 0 && n0 - i0 >= 3 && (q[4 * n0 - 1] <= tol2 * qmax || q[4 * n0 - 2] <= tol2 * sigma))
					{
						splt = i0 - 1;
						qmax = q[4 * i0 - 4];
						emin = q[4 * i0 - 2];
						oldemn = q[4 * i0 - 1];
						for (i4 = 4 * i0 - 1; i4 < 4 * (n0 - 3); i4 += 4)
						{
							if (q[i4] <= tol2 * q[i4 - 3] || q[i4 - 1] <= tol2 * sigma)
							{
								q[i4 - 1] = -sigma;
								splt = (i4 + 1) / 4;
								qmax = 0f;
								emin = q[i4 + 3];
								oldemn = q[i4 + 4];
							}
							else
							{
								qmax = Math.Max(qmax, q[i4 + 1]);
								emin = Math.Min(emin, q[i4 - 1]);
								oldemn = Math.Min(oldemn, q[i4]);
							}
						}
						q[4 * n0 - 2] = emin;
						q[4 * n0 - 1] = oldemn;
						i0 = splt + 1;
					}
				}
				if (split)
				{
					continue;
				}

				// Return with error if the maximum number of iterations is reached.
				info = 2;
				i1 = i0;
				n1 = n0;
				while (true)
				{
					tempq = q[4 * i0 - 4];
					q[4 * i0 - 4] += sigma;
					for (k = i0; k < n0; k++)
					{
						tempe = q[4 * (k + 1) - 6];
						q[4 * (k + 1) - 6] *= tempq / q[4 * (k + 1) - 8];
						tempq = q[4 * (k + 1) - 4];
						q[4 * (k + 1) - 4] = q[4 * (k + 1) - 4] + sigma + tempe - q[4 * (k + 1) - 6];
					}
					if (i1 <= 1)
					{
						break;
					}
					n1 = i1 - 1;
					while (i1 >= 2 && q[4 * i1 - 6] >= 0)
					{
						i1--;
					}
					if (i1 < 1)
					{
						break;
					}
					sigma = -q[4 * n1 - 2];
				}

				// Move q's to the front
				for (k = 0; k < n; k++)
				{
					q[2 * (k + 1) - 2] = q[4 * (k + 1) - 4];
					if (k + 1 < n0)
					{
						q[2 * (k + 1) - 1] = q[4 * (k + 1) - 2];
					}
					else
					{
						q[2 * (k + 1) - 1] = 0f;
					}
				}
				return;
			}

			// The outer loop ran out of passes before every block was finished.
			if (!finished)
			{
				info = 3;
				return;
			}

			// Move q's to the front.
			for (k = 1; k < n; k++)
			{
				q[k] = q[4 * (k + 1) - 4];
			}

			// Sort and compute sum of eigenvalues.
			Z('D', n, q, out iinfo);
			e = 0;
			for (k = n - 1; k >= 0; k--)
			{
				e += q[k];
			}

			// Store trace, sum of eigenvalues and information on performance.
			q[2 * n] = trace;
			q[2 * n + 1] = e;
			q[2 * n + 2] = iter;
			// Average transform work per n², followed by the percentage of qd steps that failed.
			q[2 * n + 3] = ndiv / (float)(int)Extreme.Mathematics.Elementary.Pow(n, 2);
			q[2 * n + 4] = 100f * nfail / iter;
		}
		/// <summary>
		/// Singular values of an n-by-n bidiagonal with diagonal d and superdiagonal e. On info 0,
		/// d is overwritten with the values. work needs at least 4n floats, because the qd routine
		/// works in place on four slots per index. If that routine reports info 2, partial d and e
		/// are unpacked instead.
		/// </summary>
		public static void Z(int n, Extreme.Collections.Array1D<float> d, Extreme.Collections.Array1D<float> e, Extreme.Collections.Array1D<float> work, out int info)
		{
			info = 0;
			var la = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;

			int i = 0;
			int iinfo = 0;
			float safmin = 0; float sigmx = 0; float large = 0; float sigmn = 0;

			info = 0;
			if (n < 0)
			{
				info = -1;
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SLASQ1", -info);
				return;
			}
			else if (n == 0)
			{
				return;
			}
			else if (n == 1)
			{
				// 1-by-1 case.
				d[0] = (float)Math.Abs(d[0]);
				return;
			}
			else if (n == 2)
			{
				// 2-by-2 case.
				AB(d[0], e[0], d[1], out sigmn, out sigmx);
				d[0] = sigmx; d[1] = sigmn;
				return;
			}

			// Estimate the largest singular value.
			sigmx = 0;
			// Takes absolute values, since the singular values depend only on magnitudes, and
			// collects the largest |e|. If every e is zero, the sorted |d| values are already the
			// answer.
			for (i = 0; i <= n - 2; i++)
			{
				d[i] = (float)Math.Abs(d[i]);

				sigmx = (float)Math.Max(sigmx, Math.Abs(e[i]));

			}
			d[n - 1] = (float)Math.Abs(d[n - 1]);

			// Early return if sigmx is zero (matrix is already diagonal).
			if (sigmx == 0)
			{
				Z('D', n, d, out iinfo);
				return;
			}
			for (i = 0; i < n; i++)
			{
				sigmx = (float)Math.Max(sigmx, d[i]);
			}

			// Copy D and E into WORK (in the Z format) and scale.
			float eps = O("Precision");
			safmin = O("Safe minimum");
			large = (float)Math.Sqrt(eps / safmin);
			// Interleaves d and e with stride 2 (d at even slots, e at odd). This is the layout
			// the qd routine expects once the entries are squared.
			la.Copy(n, (Extreme.Collections.ArraySlice<float>)d, work.From(0, 2));
			la.Copy(n - 1, (Extreme.Collections.ArraySlice<float>)e, work.From(1, 2));

			// The O call with sigmx and large is applied in place to the 2n−1 packed entries
			// before squaring. The same call with the two values exchanged is applied to the
			// results afterwards.
			O('G', 0, 0, sigmx, large, 2 * n - 1, 1, work.AsArray2DFrom(0, 2 * n - 1), out iinfo);
			for (i = 0; i <= 2 * n - 2; i++)
			{
				work[i] = (float)Extreme.Mathematics.Elementary.Pow(work[i], 2);
			}
			work[2 * n - 1] = 0f;

			O(n, work, out info);

			// Unpack the result
			if (info == 0)
			{
				for (i = 0; i < n; i++)
				{
					d[i] = (float)Math.Sqrt(work[i]);
				}
				O('G', 0, 0, large, sigmx, n, 1, d.AsArray2DFrom(0, n), out iinfo);
			}
			else if (info == 2)
			{
				for (i = 0; i < n; i++)
				{
					d[i] = (float)Math.Sqrt(work[2 * (i + 1) - 2]);
					e[i] = (float)Math.Sqrt(work[2 * (i + 1) - 1]);
				}
				O('G', 0, 0, large, sigmx, n, 1, d.AsArray2DFrom(0, n), out iinfo);
				O('G', 0, 0, large, sigmx, n, 1, e.AsArray2DFrom(0, n), out iinfo);
			}
		}
		/// <summary>
		/// SVD of the 2-by-2 upper triangle [[F, G], [0, H]]. It returns ssmin and ssmax and the
		/// left (csl, snl) and right (csr, snr) rotations. For F=3, G=0, H=4: the swap makes ft=4
		/// and pmax=3, giving ssmax=4 and ssmin=3. The swapped rotations are csl=csr=0 and
		/// snl=snr=1, and all signs are positive.
		/// </summary>
		public static void BB(float F, float G, float H, out float ssmin, out float ssmax, out float snr, out float csr, out float snl, out float csl)
		{
			ssmin = 0f;
			ssmax = 0f;
			snr = 0f;
			csr = 0f;
			snl = 0f;
			csl = 0f;
			bool gasmal = false;
			int pmax = 0;
			float a = 0;
			float clt = 0;
			float crt = 0;
			float d = 0;
			float fa = 0;
			float ft = 0;
			float ga = 0;
			float gt = 0;
			float ha = 0;
			float ht = 0;
			float l = 0;
			float m = 0;
			float mm = 0;
			float r = 0;
			float s = 0;
			float slt = 0;
			float srt = 0;
			float t = 0;
			float tsign = 0;
			ft = F;
			fa = Math.Abs(ft);
			ht = H;
			ha = Math.Abs(H);

			// pmax points to the maximum absolute element of the matrix
			pmax = 1;
			// Working with the larger diagonal in ft keeps l = (fa−ha)/fa in [0,1]. The swap is
			// undone when the rotations are assigned at the end.
			bool swap = ha > fa;
			if (swap)
			{
				pmax = 3;
				float tmp = ft; ft = ht; ht = tmp;
				tmp = fa; fa = ha; ha = tmp;
			}
			gt = G;
			ga = Math.Abs(gt);
			if (ga == 0)
			{
				// Diagonal matrix
				ssmin = ha;
				ssmax = fa;
				clt = 1f;
				crt = 1f;
				slt = 0f;
				srt = 0f;
			}
			else
			{
				gasmal = true;
				// When G dominates F by more than the O("EPS") ratio, the closed forms ssmax≈|G|
				// and ssmin≈|F·H/G| are used. The product form is chosen according to ha so that
				// it does not underflow.
				if (ga > fa)
				{
					pmax = 2;
					if (fa / ga < O("EPS"))
					{
						// Off diagonal element is very large
						gasmal = false;
						ssmax = ga;
						if (ha > 1f)
						{
							ssmin = fa / (ga / ha);
						}
						else
						{
							ssmin = fa / ga * ha;
						}
						clt = 1f;
						slt = ht / gt;
						srt = 1f;
						crt = ft / gt;
					}
				}

				// Normal case
				if (gasmal)
				{
					d = fa - ha;
					// d == fa means ha is negligible, so l is fixed at 1. If instead l is 0, the
					// diagonals are equal and r is taken as |m| without a square root.
					if (d == fa)
					{
						l = 1f;
					}
					else
					{
						l = d / fa;
					}

					m = gt / ft;
					t = 2f - l;
					mm = m * m;
					s = (float)Math.Sqrt(t * t + mm);
					if (l == 0)
					{
						r = Math.Abs(m);
					}
					else
					{
						r = (float)Math.Sqrt(l * l + mm);
					}

					a = 0.5f * (s + r);
					ssmin = ha / a;
					ssmax = fa * a;
					// A zero mm, meaning m·m underflowed, needs special formulas for t. Otherwise
					// t is combined from s, r, l and a in a form free of cancellation.
					if (mm == 0)
					{
						if (l == 0)
						{
							t = Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(2f, ft) * Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, gt);
						}
						else
						{
							t = gt / Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(d, ft) + m / t;
						}
					}
					else
					{
						t = (m / (s + t) + m / (r + l)) * (1f + a);
					}

					l = (float)Math.Sqrt(t * t + 4f);
					crt = 2f / l;
					srt = t / l;
					clt = (crt + srt * m) / a;
					slt = ht / ft * srt / a;
				}
			}
			if (swap)
			{
				csl = srt; snl = crt; csr = slt; snr = clt;
			}
			else
			{
				csl = clt; snl = slt; csr = crt; snr = srt;
			}

			// Correct the signs of ssmax and ssmin
			if (pmax == 1)
			{
				tsign = Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, csr) * Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, csl) * Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, F);
			}
			if (pmax == 2)
			{
				tsign = Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, snr) * Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, csl) * Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, G);
			}
			if (pmax == 3)
			{
				tsign = Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, snr) * Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, snl) * Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, H);
			}
			ssmax = Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(ssmax, tsign);
			ssmin = Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(ssmin, tsign * Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, F) * Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(1f, H));
		}
		/// <summary>
		/// SVD of an n-by-n, or n-by-(n+1) when sqre is 1, bidiagonal, upper or lower per uplo.
		/// Rotations are applied to vt (from the left), u (from the right) and c (from the left).
		/// The matrix is rotated to upper form, delegated, then sorted ascending. info −1..−14
		/// names the bad argument, and −10, −12 and −14 check the leading dimensions against n and
		/// nru.
		/// </summary>
		public static void O(Extreme.Mathematics.MatrixTriangle uplo, int sqre, int n, int ncvt, int nru, int ncc, Extreme.Collections.Array1D<float> d, Extreme.Collections.Array1D<float> e, Extreme.Collections.Array2D<float> vt, Extreme.Collections.Array2D<float> u, Extreme.Collections.Array2D<float> c, Extreme.Collections.Array1D<float> work, out int info)
		{
			info = 0;
			var la = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;

			bool rotate = false;
			int i = 0;
			int isub = 0;
			int iuplo = 0;
			int j = 0;
			int np = 0;
			int sqre1 = 0;
			float cs = 0; float r = 0; float smin = 0; float sn = 0;

			int ldvt = vt.LeadingDimension;
			int ldu = u.LeadingDimension;
			int ldc = c.LeadingDimension;

			info = 0;
			iuplo = 0;
			if (uplo == Extreme.Mathematics.MatrixTriangle.Upper)
			{
				iuplo = 1;
			}
			if (uplo == Extreme.Mathematics.MatrixTriangle.Lower)
			{
				iuplo = 2;
			}
			if (iuplo == 0)
			{
				info = -1;
			}
			else if (sqre < 0 || sqre > 1)
			{
				info = -2;
			}
			else if (n < 0)
			{
				info = -3;
			}
			else if (ncvt < 0)
			{
				info = -4;
			}
			else if (nru < 0)
			{
				info = -5;
			}
			else if (ncc < 0)
			{
				info = -6;
			}
			else if (ncvt == 0 && ldvt < 1 || ncvt > 0 && ldvt < Math.Max(1, n))
			{
				info = -10;
			}
			else if (ldu < Math.Max(1, nru))
			{
				info = -12;
			}
			else if (ncc == 0 && ldc < 1 || ncc > 0 && ldc < Math.Max(1, n))
			{
				info = -14;
			}

			if (info != 0)
			{
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SLASDQ", -info);
				return;
			}
			if (n == 0)
			{
				return;
			}

			// rotate is true if any singular vectors desired
			rotate = ncvt > 0 || nru > 0 || ncc > 0;

			np = n;
			sqre1 = sqre;

			// If matrix non-square upper bidiagonal, rotate to be lower bidiagonal.
			if (iuplo == 1 && sqre1 == 1)
			{
				// Each rotation from Z zeroes e[i] into d[i] and pushes a fill-in onto the next
				// diagonal. Cosines go to work[0..n-1] and sines to work[n..2n-1]. The extra last
				// rotation absorbs the trailing column, so the matrix becomes square and lower.
				for (i = 0; i <= n - 2; i++)
				{
					Z(d[i], e[i], out cs, out sn, out r);
					d[i] = r;
					e[i] = sn * d[i + 1];
					d[i + 1] = cs * d[i + 1];
					if (rotate)
					{
						work[i] = cs;
						work[n + i] = sn;
					}
				}
				Z(d[n - 1], e[n - 1], out cs, out sn, out r);
				d[n - 1] = r;
				e[n - 1] = 0f;
				if (rotate)
				{
					work[n - 1] = cs;
					work[n + n - 1] = sn;
				}
				iuplo = 2;
				sqre1 = 0;

				// Update singular vectors if desired.
				if (ncvt > 0)
				{
					// Applies the stored cs/sn pairs to the first np+1 rows of vt, which then
					// include the extra column.
					O(Extreme.Mathematics.MatrixOperationSide.Left, 'V', 'F', np + 1, ncvt, work.From(0), work.From(np), vt);
				}
			}

			// If matrix lower bidiagonal, rotate to be upper bidiagonal by applying Givens rotations on the left.
			if (iuplo == 2)
			{
				for (i = 0; i <= n - 2; i++)
				{
					Z(d[i], e[i], out cs, out sn, out r);
					d[i] = r;
					e[i] = sn * d[i + 1];
					d[i + 1] = cs * d[i + 1];
					if (rotate)
					{
						work[i] = cs;
						work[n + i] = sn;
					}
				}
				// With sqre1 still 1 here, the input was lower and non-square, so one more
				// rotation folds in the extra row. u and c then use np+1 instead of n.
				if (sqre1 == 1)
				{
					Z(d[n - 1], e[n - 1], out cs, out sn, out r);
					d[n - 1] = r;
					if (rotate)
					{
						work[n - 1] = cs;
						work[n + n - 1] = sn;
					}
				}

				// Update U
				if (nru > 0)
				{
					if (sqre1 == 0)
					{
						O(Extreme.Mathematics.MatrixOperationSide.Right, 'V', 'F', nru, n, work.From(0), work.From(np), u);
					}
					else
					{
						O(Extreme.Mathematics.MatrixOperationSide.Right, 'V', 'F', nru, np + 1, work.From(0), work.From(np), u);
					}
				}

				// Update C
				if (ncc > 0)
				{
					if (sqre1 == 0)
					{
						O(Extreme.Mathematics.MatrixOperationSide.Left, 'V', 'F', n, ncc, work.From(0), work.From(np), c);
					}
					else
					{
						O(Extreme.Mathematics.MatrixOperationSide.Left, 'V', 'F', np + 1, ncc, work.From(0), work.From(np), c);
					}
				}
			}

			O(Extreme.Mathematics.MatrixTriangle.Upper, n, ncvt, nru, ncc, d, e, vt, u, c, work, out info);

			// Sort the singular values into increasing order and move the
			// singular vectors along with them.
			for (i = 0; i < n; i++)
			{
				isub = i;
				smin = d[i];
				for (j = i + 1; j < n; j++)
				{
					if (d[j] < smin)
					{
						isub = j;
						smin = d[j];
					}
				}
				if (isub != i)
				{
					d[isub] = d[i];
					d[i] = smin;
					if (ncvt > 0)
					{
						la.Swap(ncvt, vt.Row(isub), vt.Row(i));
					}
					if (nru > 0)
					{
						la.Swap(nru, (Extreme.Collections.ArraySlice<float>)u.Column(isub), (Extreme.Collections.ArraySlice<float>)u.Column(i));
					}
					if (ncc > 0)
					{
						la.Swap(ncc, c.Row(isub), c.Row(i));
					}
				}
			}
		}
	}
}
