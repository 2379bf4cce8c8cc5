/*
 * Runs an iterative multishift eigenvalue search on rows ilo through ihi of the complex matrix h,
 * writing eigenvalue estimates into w and optionally updating h and z. O is the driver: each pass
 * it finds the active block below the last zero subdiagonal entry, sizes a trailing window, and
 * hands it to a window routine shaped like V. That routine reports how many bottom rows it
 * deflated and how many shift candidates it left in w. The driver then tops up or replaces those
 * shifts and calls a sweep overload on the block. Both methods answer a workspace query (lwork ==
 * -1) by writing only the optimal size into work[0].
 */
using System;
using System.Linq;

using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;


namespace A
{
	internal partial class VE<T0>
	{
		public static void O(bool wantT, bool wantZ, int n, int ilo, int ihi, Array2D<Extreme.Mathematics.Complex<T0>> h, Array1D<Extreme.Mathematics.Complex<T0>> w, int iloZ, int ihiZ, Array2D<Extreme.Mathematics.Complex<T0>> z, Array1D<Extreme.Mathematics.Complex<T0>> work, int lwork, out int info)
		{
			info = 0;
			Extreme.Mathematics.Complex<T0> h11 = Extreme.Mathematics.Complex<T0>.Zero;
			Extreme.Mathematics.Complex<T0> h12 = Extreme.Mathematics.Complex<T0>.Zero;
			Extreme.Mathematics.Complex<T0> h21 = Extreme.Mathematics.Complex<T0>.Zero;
			Extreme.Mathematics.Complex<T0> h22 = Extreme.Mathematics.Complex<T0>.Zero;
			Extreme.Mathematics.Complex<T0> det = Extreme.Mathematics.Complex<T0>.Zero;
			Extreme.Mathematics.Complex<T0> root = Extreme.Mathematics.Complex<T0>.Zero;
			Extreme.Mathematics.Complex<T0> swap = Extreme.Mathematics.Complex<T0>.Zero;
			Extreme.Mathematics.Complex<T0> halfTrace = Extreme.Mathematics.Complex<T0>.Zero;
			T0 scale = Extreme.Mathematics.Operations<T0>.Zero;
			int i = 0;
			int subInfo = 0;
			int iteration = 0;
			int maxIterations = 0;
			int k = 0;
			int accumulate = 0;
			int bottom = 0;
			int uSize = 0;
			int shiftStart = 0;
			int tColumn = 0;
			int top = 0;
			int uRow = 0;
			int vRow = 0;
			int whColumn = 0;
			int windowTop = 0;
			int wvRow = 0;
			int deflated = 0;
			int shiftsFound = 0;
			int optimalWork = 0;
			int windowDecrease = 0;
			int noDeflation = 0;
			int activeSize = 0;
			int horizontalWork = 0;
			int nibble = 0;
			int minSize = 0;
			int shifts = 0;
			int maxShifts = 0;
			int recommendedShifts = 0;
			int verticalWork = 0;
			int window = 0;
			int maxWindow = 0;
			int recommendedWindow = 0;
			int windowBound = 0;
			bool sorted = false;
			bool converged = false;

			// Two-character job code: position 0 reflects wantT ('S' or 'E') and position 1
			// reflects wantZ ('V' or 'N'); it is only passed to Z.
			string job = new string(' ', 2);
			Array2D<Extreme.Mathematics.Complex<T0>> dummy = new Array2D<Extreme.Mathematics.Complex<T0>>(1, 1);
			Func<Extreme.Mathematics.Complex<T0>, T0> magnitude = d.ae.HB;
			info = 0;
			if (n == 0)
			{
				work[0] = Extreme.Mathematics.Complex<T0>.One;
				return;
			}
			// Blocks of up to 11 rows go to the overload that takes no workspace, so the optimal
			// size reported is 1; a workspace query skips that call.
			if (n <= 11)
			{
				optimalWork = 1;
				if (lwork != -1)
				{
					O(wantT, wantZ, n, ilo, ihi, h, w, iloZ, ihiZ, z, out info);
				}
			}
			else
			{
				info = 0;
				if (wantT)
				{
					job = ManagedLapack.GG(job, 0, 'S');
				}
				else
				{
					job = ManagedLapack.GG(job, 0, 'E');
				}
				if (wantZ)
				{
					job = ManagedLapack.GG(job, 1, 'V');
				}
				else
				{
					job = ManagedLapack.GG(job, 1, 'N');
				}
				recommendedWindow = Z(13, AF.O(1001), job, n, ilo, ihi, lwork);
				recommendedWindow = Math.Max(2, recommendedWindow);
				// Keeps the window between 2 and both the active range and (n-1)/3; the (n-1)/3
				// bound keeps the scratch blocks carved from h below its subdiagonal.
				recommendedWindow = Math.Min(ihi - ilo + 1, Math.Min((n - 1) / 3, recommendedWindow));
				recommendedShifts = Z(15, AF.O(1001), job, n, ilo, ihi, lwork);
				// Shift count is capped by (n+6)/9 and ihi-ilo, then forced even and at least 2;
				// for example 7 becomes 6.
				recommendedShifts = Math.Min(recommendedShifts, Math.Min((n + 6) / 9, ihi - ilo));
				recommendedShifts = Math.Max(2, recommendedShifts - recommendedShifts % 2);
				// Workspace query to the window routine with lwork -1; its answer is read back
				// from work[0].Re on the next line.
				O(wantT, wantZ, n, ilo, ihi, recommendedWindow + 1, h, iloZ, ihiZ, z, out shiftsFound, out deflated, w, h, n, h, n, h, work, -1);
				optimalWork = Math.Max(3 * recommendedShifts / 2, Operations<T0>.ToInt32(work[0].Re));
				if (lwork == -1)
				{
					work[0] = new Extreme.Mathematics.Complex<T0>(Operations<T0>.FromInt32(optimalWork), Operations<T0>.FromInt32(0));
					return;
				}
				minSize = Z(12, AF.O(1001), job, n, ilo, ihi, lwork);
				minSize = Math.Max(11, minSize);
				nibble = Z(14, AF.O(1001), job, n, ilo, ihi, lwork);
				nibble = Math.Max(0, nibble);
				accumulate = Z(16, AF.O(1001), job, n, ilo, ihi, lwork);
				accumulate = Math.Max(0, accumulate);
				accumulate = Math.Min(2, accumulate);
				// Hard limits from the caller's lwork: a window needs about twice its size in
				// workspace and a sweep about 3/2 of its shift count.
				maxWindow = Math.Min((n - 1) / 3, lwork / 2);
				window = maxWindow;
				maxShifts = Math.Min((n + 6) / 9, 2 * lwork / 3);
				maxShifts -= maxShifts % 2;
				noDeflation = 1;
				// Iteration budget is 30 passes per row with a floor of 10 rows, so a 50-row range
				// allows 1500 passes.
				maxIterations = Math.Max(30, 12) * Math.Max(10, ihi - ilo + 1);
				// bottom is a zero-based row, while ilo, ihi and top are one-based.
				bottom = ihi - 1;
				for (iteration = 0; iteration < maxIterations; iteration++)
				{
					// The one-based bottom row has moved above ilo, so every row has deflated.
					if (bottom + 1 < ilo)
					{
						converged = true;
						break;
					}
					// Scans upward for a zero subdiagonal entry; when none is found k ends at
					// ilo-1, so top becomes ilo.
					for (k = bottom; k >= ilo; k--)
					{
						if (h[k, k - 1] == Extreme.Mathematics.Complex<T0>.Zero)
						{
							break;
						}
					}
					top = k + 1;
					// Mixed bases give the row count: top=1 and bottom=9 (zero-based) make a
					// 10-row block.
					activeSize = bottom - top + 2;
					windowBound = Math.Min(activeSize, maxWindow);
					// For the first four stalled passes the recommended window is used; after that
					// the window doubles each pass up to windowBound.
					if (noDeflation < 5)
					{
						window = Math.Min(windowBound, recommendedWindow);
					}
					else
					{
						window = Math.Min(windowBound, 2 * window);
					}
					// A window within one row of the block covers all of it; otherwise it grows by
					// one when the subdiagonal entry at its top is larger than the one above.
					if (window < maxWindow)
					{
						if (window >= activeSize - 1)
						{
							window = activeSize;
						}
						else
						{
							windowTop = bottom - window + 1;
							if (Operations<T0>.GreaterThan(magnitude(h[windowTop, windowTop - 1]), magnitude(h[windowTop - 1, windowTop + -2])))
							{
								window++;
							}
						}
					}
					// windowDecrease stays -1 until five stalled passes, then shrinks the window
					// by 1, 2, 3... each further stalled pass, resetting to 0 if the window would
					// fall below 2.
					if (noDeflation < 5)
					{
						windowDecrease = -1;
					}
					else if (windowDecrease >= 0 || window >= windowBound)
					{
						windowDecrease++;
						if (window - windowDecrease < 2)
						{
							windowDecrease = 0;
						}
						window -= windowDecrease;
					}
					// Scratch blocks for the window routine are carved from h: v from row
					// n-window, t to its right, and wv from row window+1. Each is n-2*window-1
					// columns wide or rows tall.
					vRow = n - window;
					tColumn = window;
					horizontalWork = n - window - tColumn - 1;
					wvRow = window + 1;
					verticalWork = n - window - wvRow;
					O(wantT, wantZ, n, top, bottom + 1, window, h, iloZ, ihiZ, z, out shiftsFound, out deflated, w, h.From(vRow, 0), horizontalWork, h.From(vRow, tColumn), verticalWork, h.From(wvRow, 0), work, lwork);
					// Deflated rows leave the active block, and the shift candidates sit just
					// above the new bottom.
					bottom -= deflated;
					shiftStart = bottom - shiftsFound + 1;
					// && binds tighter than ||, so a sweep runs when nothing deflated, or when
					// deflation was at most nibble percent of the window and the block is still
					// larger than min(minSize, maxWindow).
					if (deflated == 0 || 100 * deflated <= window * nibble && bottom - top + 2 > Math.Min(minSize, maxWindow))
					{
						shifts = Math.Min(maxShifts, Math.Min(recommendedShifts, Math.Max(2, bottom - top + 1)));
						shifts -= shifts % 2;
						// On every sixth consecutive stalled pass, fixed shifts replace the
						// computed ones: each pair is the diagonal entry plus 0.75 times the
						// magnitude of its subdiagonal neighbour.
						if (noDeflation % 6 == 0)
						{
							shiftStart = bottom - shifts + 1;
							for (i = bottom; i >= shiftStart + 1; i -= 2)
							{
								w[i] = Operations<Extreme.Mathematics.Complex<T0>>.Add(h[i, i], (Extreme.Mathematics.Complex<T0>)Operations<T0>.Multiply(Operations<T0>.FromDouble(0.75), magnitude(h[i, i - 1])));
								w[i - 1] = w[i];
							}
						}
						else
						{
							// Fewer than half the needed shifts came back, so the trailing
							// shifts-by-shifts block is copied into scratch at row n-shifts and
							// passed to the no-workspace overload; subInfo moves shiftStart past
							// entries it did not produce.
							if (bottom - shiftStart < shifts / 2)
							{
								shiftStart = bottom - shifts + 1;
								tColumn = n - shifts;
								O(MatrixTriangle.Both, shifts, shifts, h.From(shiftStart, shiftStart), h.From(tColumn, 0));
								O(false, false, shifts, 1, shifts, h.From(tColumn, 0), w.From(shiftStart), 1, 1, dummy, out subInfo);
								shiftStart += subInfo;
								// No usable candidates remain, so the eigenvalues of the trailing
								// 2-by-2 block are formed directly. Entries are divided by the sum
								// of their magnitudes to limit overflow and multiplied back at the
								// end. Example: diagonal 3 and 1 with zero off-diagonals gives
								// scale 4, halfTrace 0.5, det -0.0625, root 0.25, so the shifts
								// are 3 and 1.
								if (shiftStart >= bottom)
								{
									scale = Operations<T0>.Add(Operations<T0>.Add(Operations<T0>.Add(magnitude(h[bottom - 1, bottom - 1]), magnitude(h[bottom, bottom - 1])), magnitude(h[bottom - 1, bottom])), magnitude(h[bottom, bottom]));
									h11 = Operations<Extreme.Mathematics.Complex<T0>>.Divide(h[bottom - 1, bottom - 1], (Extreme.Mathematics.Complex<T0>)scale);
									h21 = Operations<Extreme.Mathematics.Complex<T0>>.Divide(h[bottom, bottom - 1], (Extreme.Mathematics.Complex<T0>)scale);
									h12 = Operations<Extreme.Mathematics.Complex<T0>>.Divide(h[bottom - 1, bottom], (Extreme.Mathematics.Complex<T0>)scale);
									h22 = Operations<Extreme.Mathematics.Complex<T0>>.Divide(h[bottom, bottom], (Extreme.Mathematics.Complex<T0>)scale);
									halfTrace = Operations<Extreme.Mathematics.Complex<T0>>.Divide(Operations<Extreme.Mathematics.Complex<T0>>.Add(h11, h22), (Extreme.Mathematics.Complex<T0>)Operations<T0>.FromInt32(2));
									det = Operations<Extreme.Mathematics.Complex<T0>>.Subtract(Operations<Extreme.Mathematics.Complex<T0>>.Multiply(Operations<Extreme.Mathematics.Complex<T0>>.Subtract(h11, halfTrace), Operations<Extreme.Mathematics.Complex<T0>>.Subtract(h22, halfTrace)), Operations<Extreme.Mathematics.Complex<T0>>.Multiply(h12, h21));
									root = Extreme.Mathematics.Complex<T0>.Sqrt(Operations<Extreme.Mathematics.Complex<T0>>.Negate(det));
									w[bottom - 1] = Operations<Extreme.Mathematics.Complex<T0>>.Multiply(Operations<Extreme.Mathematics.Complex<T0>>.Add(halfTrace, root), (Extreme.Mathematics.Complex<T0>)scale);
									w[bottom] = Operations<Extreme.Mathematics.Complex<T0>>.Multiply(Operations<Extreme.Mathematics.Complex<T0>>.Subtract(halfTrace, root), (Extreme.Mathematics.Complex<T0>)scale);
									shiftStart = bottom - 1;
								}
							}
							// With more candidates than needed, a bubble sort orders them by
							// decreasing magnitude and stops after a pass with no swap, so the
							// shifts used come from the bottom of this list.
							if (bottom - shiftStart + 1 > shifts)
							{
								sorted = false;
								for (k = bottom; k >= shiftStart + 1; k--)
								{
									if (sorted)
									{
										break;
									}
									else
									{
										sorted = true;
									}
									for (i = shiftStart; i < k; i++)
									{
										if (Operations<T0>.LessThan(magnitude(w[i]), magnitude(w[i + 1])))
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
						// With exactly two shifts, the one closer to h[bottom, bottom] is used for
						// both.
						if (bottom - shiftStart + 1 == 2)
						{
							if (Operations<T0>.LessThan(magnitude(Operations<Extreme.Mathematics.Complex<T0>>.Subtract(w[bottom], h[bottom, bottom])), magnitude(Operations<Extreme.Mathematics.Complex<T0>>.Subtract(w[bottom - 1], h[bottom, bottom]))))
							{
								w[bottom - 1] = w[bottom];
							}
							else
							{
								w[bottom] = w[bottom - 1];
							}
						}
						// Trims to the candidates actually present and keeps the count even: six
						// wanted with five available gives four.
						shifts = Math.Min(shifts, bottom - shiftStart + 1);
						shifts -= shifts % 2;
						shiftStart = bottom - shifts + 1;
						// Scratch for the sweep is again carved from h, sized from uSize =
						// 3*shifts-3, and work is viewed as a 3-row array.
						uSize = 3 * shifts - 3;
						uRow = n - uSize;
						whColumn = uSize;
						horizontalWork = n - uSize - uSize + -3;
						wvRow = uSize + 3;
						verticalWork = n - uSize - wvRow;
						O(wantT, wantZ, accumulate, n, top, bottom + 1, shifts, w.From(shiftStart), h, iloZ, ihiZ, z, work.AsArray2DFrom(0, 3), h.From(uRow, 0), verticalWork, h.From(wvRow, 0), horizontalWork, h.From(uRow, whColumn));
					}
					// noDeflation counts consecutive passes without deflation and drives the
					// window growth and the fixed-shift rule above.
					if (deflated > 0)
					{
						noDeflation = 1;
					}
					else
					{
						noDeflation++;
					}
				}
				if (!converged)
				{
					// Running out of passes reports the one-based bottom row that had not
					// converged.
					info = bottom + 1;
				}
			}
			work[0] = new Extreme.Mathematics.Complex<T0>(Operations<T0>.FromInt32(optimalWork), Operations<T0>.FromInt32(0));
		}



		/// <summary>
		/// Handles one deflation window at the bottom of rows ktop..kbot. It copies the window into
		/// t and factors it with an overload that fills v, then tests each diagonal entry using the
		/// spike (the subdiagonal entry above the window) times the first row of v. Entries whose
		/// product is small deflate and the rest are moved up. If anything deflated or the spike is
		/// zero, the window is written back with a new spike, and v is applied to the rows above,
		/// to the columns to the right when wantT, and to z when wantZ. These updates run in chunks
		/// of verticalWork rows or horizontalWork columns. deflatedCount counts the deflated rows
		/// and shiftCount the remaining diagonal entries usable as shifts.
		/// </summary>
		public static void V(bool wantT, bool wantZ, int n, int ktop, int kbot, int window, Array2D<Extreme.Mathematics.Complex<T0>> h, int iloZ, int ihiZ, Array2D<Extreme.Mathematics.Complex<T0>> z, out int shiftCount, out int deflatedCount, Array1D<Extreme.Mathematics.Complex<T0>> shifts, Array2D<Extreme.Mathematics.Complex<T0>> v, int horizontalWork, Array2D<Extreme.Mathematics.Complex<T0>> t, int verticalWork, Array2D<Extreme.Mathematics.Complex<T0>> wv, Array1D<Extreme.Mathematics.Complex<T0>> work, int lwork)
		{
			shiftCount = 0;
			deflatedCount = 0;
			LinearAlgebraOperations<T0> linearAlgebra = CoreImplementations<T0>.LinearAlgebra;
			Extreme.Mathematics.Complex<T0> beta = Extreme.Mathematics.Complex<T0>.Zero;
			Extreme.Mathematics.Complex<T0> spike = Extreme.Mathematics.Complex<T0>.Zero;
			Extreme.Mathematics.Complex<T0> tau = Extreme.Mathematics.Complex<T0>.Zero;
			T0 reference = Extreme.Mathematics.Operations<T0>.Zero;
			T0 overflowThreshold = Extreme.Mathematics.Operations<T0>.Zero;
			T0 safeMinimum = Extreme.Mathematics.Operations<T0>.Zero;
			T0 smallNumber = Extreme.Mathematics.Operations<T0>.Zero;
			T0 precision = Extreme.Mathematics.Operations<T0>.Zero;
			int i = 0;
			int first = 0;
			int last = 0;
			int subInfo = 0;
			int qrInfo = 0;
			int j = 0;
			int windowSize = 0;
			int column = 0;
			int length = 0;
			int count = 0;
			int row = 0;
			int windowTop = 0;
			int firstRow = 0;
			int hessenbergWork = 0;
			int reflectorWork = 0;
			int qrWork = 0;
			int optimalWork = 0;
			int minSize = 0;
			int ldh = h.LeadingDimension;
			int ldv = v.LeadingDimension;
			int ldt = t.LeadingDimension;
			Func<Extreme.Mathematics.Complex<T0>, T0> magnitude = d.ae.IB;
			windowSize = Math.Min(window, kbot - ktop + 1);
			if (windowSize <= 2)
			{
				optimalWork = 1;
			}
			else
			{
				// Workspace query: the window needs windowSize plus the larger of two
				// sub-requests, or the factoring call's request if that is larger.
				O(windowSize, 1, windowSize - 1, t, work, work, -1, out subInfo);
				hessenbergWork = Operations<T0>.ToInt32(work[0].Re);
				V(MatrixOperationSide.Right, TransposeOperation.None, windowSize, windowSize, 1, windowSize - 1, t, work, v, work, -1, out subInfo);
				reflectorWork = Operations<T0>.ToInt32(work[0].Re);
				O(true, true, windowSize, 1, windowSize, t, shifts, 1, windowSize, v, work, -1, out qrInfo);
				qrWork = Operations<T0>.ToInt32(work[0].Re);
				optimalWork = Math.Max(windowSize + Math.Max(hessenbergWork, reflectorWork), qrWork);
			}
			if (lwork == -1)
			{
				work[0] = new Extreme.Mathematics.Complex<T0>(Operations<T0>.FromInt32(optimalWork), Operations<T0>.FromInt32(0));
				return;
			}
			shiftCount = 0;
			deflatedCount = 0;
			work[0] = Extreme.Mathematics.Complex<T0>.One;
			if (ktop > kbot)
			{
				return;
			}
			if (window < 1)
			{
				return;
			}
			safeMinimum = cc('S');
			overflowThreshold = Operations<T0>.Divide(Operations<T0>.One, safeMinimum);
			O(ref safeMinimum, ref overflowThreshold);
			precision = cc('P');
			// Threshold smallNumber scales safeMinimum by n/precision and serves as the floor in
			// every deflation test below.
			smallNumber = Operations<T0>.Multiply(safeMinimum, Operations<T0>.Divide(Operations<T0>.FromInt32(n), precision));
			windowSize = Math.Min(window, kbot - ktop + 1);
			windowTop = kbot - windowSize;
			// A window that starts at ktop has no spike, so all of its entries can deflate at
			// once.
			if (windowTop + 1 == ktop)
			{
				spike = Extreme.Mathematics.Complex<T0>.Zero;
			}
			else
			{
				spike = h[windowTop, windowTop - 1];
			}
			// A one-row window gives its diagonal entry as a shift, or deflates it when the spike
			// is negligible next to that entry.
			if (kbot == windowTop + 1)
			{
				shifts[windowTop] = h[windowTop, windowTop];
				shiftCount = 1;
				deflatedCount = 0;
				if (Operations<T0>.LessThanOrEqual(magnitude(spike), Math<T0>.Max(smallNumber, Operations<T0>.Multiply(precision, magnitude(h[windowTop, windowTop])))))
				{
					shiftCount = 0;
					deflatedCount = 1;
					if (windowTop + 1 > ktop)
					{
						h[windowTop, windowTop - 1] = Extreme.Mathematics.Complex<T0>.Zero;
					}
				}
				work[0] = Extreme.Mathematics.Complex<T0>.One;
				return;
			}
			// Only the upper triangle and subdiagonal of the window are copied, so t is treated as
			// holding nothing below its subdiagonal.
			O(MatrixTriangle.Upper, windowSize, windowSize, h.From(windowTop, windowTop), t);
			linearAlgebra.Copy(windowSize - 1, h.VectorFrom(windowTop + 1, windowTop, ldh + 1), t.VectorFrom(1, 0, ldt + 1));
			O(MatrixTriangle.Both, windowSize, windowSize, Extreme.Mathematics.Complex<T0>.Zero, Extreme.Mathematics.Complex<T0>.One, v);
			// Z's code 12 picks the threshold above which the overload that uses work is called.
			minSize = Z(12, AF.O(1014), AF.O(1027), windowSize, 1, windowSize, lwork);
			if (windowSize > minSize)
			{
				O(true, true, windowSize, 1, windowSize, t, shifts.From(windowTop), 1, windowSize, v, work, lwork, out qrInfo);
			}
			else
			{
				O(true, true, windowSize, 1, windowSize, t, shifts.From(windowTop), 1, windowSize, v, out qrInfo);
			}
			shiftCount = windowSize;
			last = qrInfo + 1;
			// Walks from the bottom of t upward; entries before qrInfo are skipped. An entry
			// deflates when |spike|*|v[0, k]| is at most max(smallNumber, precision*|t[k,k]|),
			// using |spike| as the reference when the diagonal is zero. Otherwise the 'V' call
			// moves it to position last, which then advances.
			for (count = qrInfo + 1; count <= windowSize; count++)
			{
				reference = magnitude(t[shiftCount - 1, shiftCount - 1]);
				if (Operations<T0>.EqualTo(reference, Operations<T0>.Zero))
				{
					reference = magnitude(spike);
				}
				if (Operations<T0>.LessThanOrEqual(Operations<T0>.Multiply(magnitude(spike), magnitude(v[0, shiftCount - 1])), Math<T0>.Max(smallNumber, Operations<T0>.Multiply(precision, reference))))
				{
					shiftCount -= 1;
				}
				else
				{
					first = shiftCount - 1;
					O('V', windowSize, t, v, first + 1, last, out subInfo);
					last++;
				}
			}
			if (shiftCount == 0)
			{
				spike = Extreme.Mathematics.Complex<T0>.Zero;
			}
			// When some rows deflated, a selection pass orders the kept entries by decreasing
			// magnitude, again through the 'V' call.
			if (shiftCount < windowSize)
			{
				for (i = qrInfo; i < shiftCount; i++)
				{
					first = i;
					for (j = i + 1; j < shiftCount; j++)
					{
						if (Operations<T0>.GreaterThan(magnitude(t[j, j]), magnitude(t[first, first])))
						{
							first = j;
						}
					}
					last = i + 1;
					if (first + 1 != last)
					{
						O('V', windowSize, t, v, first + 1, last, out subInfo);
					}
				}
			}
			// Every diagonal entry from qrInfo on, kept or deflated, is reported in shifts.
			for (i = qrInfo; i < windowSize; i++)
			{
				shifts[windowTop + i] = t[i, i];
			}
			if (shiftCount < windowSize || spike == Extreme.Mathematics.Complex<T0>.Zero)
			{
				if (shiftCount > 1)
				{
					// With a nonzero spike and several kept entries, the conjugated first row of v
					// is turned into a reflector by V. Its tau is applied to t from both sides and
					// to v, and t is then reduced again so it has nothing below its subdiagonal.
					if (spike != Extreme.Mathematics.Complex<T0>.Zero)
					{
						linearAlgebra.Copy(shiftCount, v.VectorFrom(0, 0, ldv), (ArraySlice<Extreme.Mathematics.Complex<T0>>)work);
						for (i = 0; i < shiftCount; i++)
						{
							work[i] = Extreme.Mathematics.Complex<T0>.Conjugate(work[i]);
						}
						beta = work[0];
						V(shiftCount, ref beta, (ArraySlice<Extreme.Mathematics.Complex<T0>>)work.From(1), out tau);
						work[0] = Extreme.Mathematics.Complex<T0>.One;
						O(MatrixTriangle.Lower, windowSize - 2, windowSize - 2, Extreme.Mathematics.Complex<T0>.Zero, Extreme.Mathematics.Complex<T0>.Zero, t.From(2, 0));
						O(MatrixOperationSide.Left, shiftCount, windowSize, (ArraySlice<Extreme.Mathematics.Complex<T0>>)work, Extreme.Mathematics.Complex<T0>.Conjugate(tau), t, work.From(windowSize));
						O(MatrixOperationSide.Right, shiftCount, shiftCount, (ArraySlice<Extreme.Mathematics.Complex<T0>>)work, tau, t, work.From(windowSize));
						O(MatrixOperationSide.Right, windowSize, shiftCount, (ArraySlice<Extreme.Mathematics.Complex<T0>>)work, tau, v, work.From(windowSize));
						O(windowSize, 1, shiftCount, t, work, work.From(windowSize), lwork - windowSize, out subInfo);
					}
				}
				if (windowTop + 1 > 1)
				{
					// The new spike is the old spike times the conjugate of v[0,0]; it is written
					// only when the window does not start at the first row.
					h[windowTop, windowTop - 1] = Extreme.Mathematics.Complex<T0>.ConjugateMultiply(v[0, 0], spike);
				}
				O(MatrixTriangle.Upper, windowSize, windowSize, t, h.From(windowTop, windowTop));
				linearAlgebra.Copy(windowSize - 1, t.VectorFrom(1, 0, ldt + 1), h.VectorFrom(windowTop + 1, windowTop, ldh + 1));
				if (shiftCount > 1 && spike != Extreme.Mathematics.Complex<T0>.Zero)
				{
					V(MatrixOperationSide.Right, TransposeOperation.None, windowSize, shiftCount, 1, shiftCount, t, work, v, work.From(windowSize), lwork - windowSize, out subInfo);
				}
				if (wantT)
				{
					firstRow = 1;
				}
				else
				{
					firstRow = ktop;
				}
				// Rows above the window are multiplied by v in chunks via wv; with verticalWork 4
				// and windowTop 10, rows start at 0, 4, 8 with lengths 4, 4, 2.
				for (row = firstRow - 1; verticalWork > 0 ? row <= windowTop - 1 : row >= windowTop - 1; row += verticalWork)
				{
					length = Math.Min(verticalWork, windowTop - row);
					linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, length, windowSize, windowSize, Extreme.Mathematics.Complex<T0>.One, h.From(row, windowTop), v, Extreme.Mathematics.Complex<T0>.Zero, wv);
					O(MatrixTriangle.Both, length, windowSize, wv, h.From(row, windowTop));
				}
				if (wantT)
				{
					// Columns right of the window are updated by v's conjugate transpose only when
					// wantT, using t as scratch.
					for (column = kbot; horizontalWork > 0 ? column <= n - 1 : column >= n - 1; column += horizontalWork)
					{
						length = Math.Min(horizontalWork, n - column);
						linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, windowSize, length, windowSize, Extreme.Mathematics.Complex<T0>.One, v, h.From(windowTop, column), Extreme.Mathematics.Complex<T0>.Zero, t);
						O(MatrixTriangle.Both, windowSize, length, t, h.From(windowTop, column));
					}
				}
				if (wantZ)
				{
					for (row = iloZ - 1; verticalWork > 0 ? row <= ihiZ - 1 : row >= ihiZ - 1; row += verticalWork)
					{
						length = Math.Min(verticalWork, ihiZ - row);
						linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, length, windowSize, windowSize, Extreme.Mathematics.Complex<T0>.One, z.From(row, windowTop), v, Extreme.Mathematics.Complex<T0>.Zero, wv);
						O(MatrixTriangle.Both, length, windowSize, wv, z.From(row, windowTop));
					}
				}
			}
			// Example: a 10-row window with qrInfo 0 and 7 kept entries reports 3 deflated rows
			// and 7 shifts.
			deflatedCount = windowSize - shiftCount;
			shiftCount = shiftCount - qrInfo;
			work[0] = new Extreme.Mathematics.Complex<T0>(Operations<T0>.FromInt32(optimalWork), Operations<T0>.FromInt32(0));
		}
	}
}
