/*
 * Runs a complex multishift QR eigenvalue iteration with aggressive early deflation on rows ilo
 * through ihi of h. It writes eigenvalue estimates into w and, when wantT or wantZ is set, updates
 * h and z in place. O repeatedly finds the lowest unreduced block by scanning for exact-zero
 * subdiagonals. It then asks a deflation call how many trailing rows deflated and which leftover
 * values can serve as shifts, and passes an even number of shifts to a sweep call. Z is the
 * deflation step: it reduces a trailing window in t, tests which diagonal entries decouple through
 * the spike, and writes the result back into h and z. Both return only the needed workspace size
 * in work[0] when lwork is -1.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
	internal partial class SKB
	{
		public static void O(
			bool wantT,
			bool wantZ,
			int n,
			int ilo,
			int ihi,
			Array2D<Complex<double>> h,
			Array1D<Complex<double>> w,
			int iloz,
			int ihiz,
			Array2D<Complex<double>> z,
			Array1D<Complex<double>> work,
			int lwork,
			out int info)
		{
			info = 0;

			var zero = Complex<double>.Zero;
			var one = Complex<double>.One;
			var a12 = Complex<double>.Zero;
			var a21 = Complex<double>.Zero;
			var a22 = Complex<double>.Zero;
			var rootDiscriminant = Complex<double>.Zero;
			var swap = Complex<double>.Zero;
			var halfTrace = Complex<double>.Zero;
			var scale = 0.0;
			var j = 0;
			var smallInfo = 0;
			var iteration = 0;
			var iterationLimit = 0;
			var k = 0;
			var accumulation = 0;
			var bottom = 0;
			var blockSize = 0;
			var shiftStart = 0;
			var tColumn = 0;
			var top = 0;
			var uRow = 0;
			var vRow = 0;
			var whColumn = 0;
			var windowTop = 0;
			var wvRow = 0;
			var deflatedCount = 0;
			var shiftCount = 0;
			var optimalWork = 0;
			var decrease = 0;
			var noDeflation = 0;
			var activeSize = 0;
			var horizontalWidth = 0;
			var nibble = 0;
			var minSize = 0;
			var numShifts = 0;
			var maxShifts = 0;
			var recommendedShifts = 0;
			var verticalHeight = 0;
			var window = 0;
			var maxWindow = 0;
			var recommendedWindow = 0;
			var windowBound = 0;
			var sorted = false;
			var converged = false;
			// The first character is 'S' when wantT is set and 'E' otherwise; the second is 'V'
			// when wantZ is set and 'N' otherwise. This code is used only by the SKB.AB tuning
			// queries.
			var job = new string(' ', 2);
			// A 1x1 placeholder passed in the z position of a call made with wantZ false.
			var dummy = new Array2D<Complex<double>>(1, 1);
			var abs1 = Fortran.Z;
			info = 0;

			// With n == 0 nothing is computed, and work[0] = 1 also answers a workspace query.
			if (n == 0) {

				work[0] = one;
				return ; // Exit
			}

			// Matrices of order 11 or less go whole to another overload of O. A query with lwork
			// == -1 gets optimalWork = 1 through the shared exit.
			if (n <= 11) {

				optimalWork = 1;
				if (lwork != -1) {

					SKB.O(wantT, wantZ, n, ilo, ihi, h, w, iloz, ihiz, z, out info);
				}
			}
			else {

				info = 0;

				if (wantT) {

					job = Fortran.ReplaceChar(job, 0, 'S');
				}
				else {

					job = Fortran.ReplaceChar(job, 0, 'E');
				}

				if (wantZ) {

					job = Fortran.ReplaceChar(job, 1, 'V');
				}
				else {

					job = Fortran.ReplaceChar(job, 1, 'N');
				}

				// The window is kept at least 2 and at most both the active size and (n-1)/3. For
				// example, n = 100, ilo = 1, ihi = 100 and a suggestion of 40 give min(100, 33,
				// 40) = 33.
				recommendedWindow = SKB.AB(13, "ZLAQR4", job, n, ilo, ihi, lwork);
				recommendedWindow = Math.Max(2, recommendedWindow);
				recommendedWindow = Math.Min(ihi - ilo + 1, Math.Min((n - 1) / 3, recommendedWindow));

				recommendedShifts = SKB.AB(15, "ZLAQR4", job, n, ilo, ihi, lwork);
				// The shift count is capped, made even, and raised to at least 2: a suggestion of
				// 7 becomes 6, and a suggestion of 1 becomes 2.
				recommendedShifts = Math.Min(recommendedShifts, Math.Min((n + 6) / 9, ihi - ilo));
				recommendedShifts = Math.Max(2, recommendedShifts - recommendedShifts % 2);

				// This is a workspace query with window recommendedWindow + 1. Its answer in
				// work[0].Re is combined with 3*recommendedShifts/2 into optimalWork.
				SKB.O(wantT, wantZ, n, ilo, ihi, recommendedWindow + 1, h, iloz, ihiz, z,
					out shiftCount, out deflatedCount,
					w, h, n, h, n, h, work, -1);

				optimalWork = Math.Max(3 * recommendedShifts / 2, (int) work[0].Re);

				if (lwork == -1) {

					work[0] = new Complex<double>(optimalWork, 0d);
					return ; // Exit
				}

				minSize = SKB.AB(12, "ZLAQR4", job, n, ilo, ihi, lwork);
				minSize = Math.Max(11, minSize);

				nibble = SKB.AB(14, "ZLAQR4", job, n, ilo, ihi, lwork);
				nibble = Math.Max(0, nibble);

				accumulation = SKB.AB(16, "ZLAQR4", job, n, ilo, ihi, lwork);
				accumulation = Math.Max(0, accumulation);
				accumulation = Math.Min(2, accumulation);

				// maxWindow and maxShifts also respect lwork. The bound window ≤ (n-1)/3 keeps n -
				// 2*window - 1 ≥ window, so the scratch panels carved from h below stay at least
				// window wide.
				maxWindow = Math.Min((n - 1) / 3, lwork / 2);
				window = maxWindow;
				maxShifts = Math.Min((n + 6) / 9, 2 * lwork / 3);
				maxShifts = maxShifts - maxShifts % 2;
				// noDeflation counts consecutive passes without deflation, starting at 1.
				noDeflation = 1;

				// The budget is 30 passes per active row with a floor of 10 rows; 50 rows allow
				// 1500 passes.
				iterationLimit = Math.Max(30, 12) * Math.Max(10, ihi - ilo + 1);
				bottom = ihi - 1;
				for (iteration = 0; iteration < iterationLimit; iteration++) {

					if (bottom + 1 < ilo) {

						converged = true;
						break;
					}

					// Only exact zeros split the matrix, so deflation must write true zeros. When
					// no zero is found, k ends at ilo - 1.
					for (k = bottom; k >= ilo; k--) {

						if (h[k, k - 1] == zero) {

							break;
						}
					}

					// top is one-based while bottom is zero-based, so activeSize counts rows. For
					// example, a zero at h[40,39] with bottom = 99 gives top = 41 and activeSize =
					// 60.
					top = k + 1;
					activeSize = bottom - top + 2;
					windowBound = Math.Min(activeSize, maxWindow);
					// After five passes without deflation, the window doubles each pass up to
					// windowBound.
					if (noDeflation < 5) {

						window = Math.Min(windowBound, recommendedWindow);
					}
					else {

						window = Math.Min(windowBound, 2 * window);
					}

					// A window within one row of the block size takes the whole block. Otherwise
					// the window grows by one when its top subdiagonal is larger by abs1 than the
					// one above it.
					if (window < maxWindow) {

						if (window >= activeSize - 1) {

							window = activeSize;
						}
						else {

							windowTop = bottom - window + 1;
							if (abs1.Invoke(h[windowTop, windowTop - 1]) >
								abs1.Invoke(h[windowTop - 1, windowTop - 2])) {

								window = window + 1;
							}
						}
					}

					// While deflation progresses, decrease stays -1. Once the code is stalled at
					// windowBound, decrease counts 0, 1, 2, ... and shrinks the window, resetting
					// to 0 before the window would drop below 2.
					if (noDeflation < 5) {

						decrease = -1;
					}
					else if (decrease >= 0 || window >= windowBound) {

						decrease = decrease + 1;
						if (window - decrease < 2) {

							decrease = 0;
						}
						window = window - decrease;
					}

					// For n = 100 and window = 20, the panels start at row 80 (V), row 80 column
					// 20 (T) and row 21 (WV). Both strip lengths are 59 = n - 2*window - 1.
					vRow = n - window;
					tColumn = window;
					horizontalWidth = n - window - tColumn - 1;
					wvRow = window + 1;
					verticalHeight = n - window - wvRow;
					SKB.O(wantT, wantZ, n, top, bottom + 1, window,
						h, iloz, ihiz, z,
						out shiftCount, out deflatedCount,
						w,
						h.From(vRow, 0),
						horizontalWidth,
						h.From(vRow, tColumn),
						verticalHeight,
						h.From(wvRow, 0),
						work, lwork);

					// Deflated rows drop off the bottom; the undeflated leftovers in
					// w[shiftStart..bottom] become shift candidates.
					bottom = bottom - deflatedCount;
					shiftStart = bottom - shiftCount + 1;

					// Because && binds tighter than ||, a pass with no deflation always sweeps.
					// Otherwise a sweep needs deflatedCount ≤ nibble% of window and a remaining
					// block larger than min(minSize, maxWindow); nibble 14 with window 30 allows
					// up to 4 deflations.
					if (deflatedCount == 0 || 100 * deflatedCount <= window * nibble && bottom - top + 2 > Math.Min(minSize, maxWindow)) {

						numShifts = Math.Min(maxShifts, Math.Min(recommendedShifts, Math.Max(2, bottom - top + 1)));
						numShifts = numShifts - numShifts % 2;

						// Every sixth stalled pass (noDeflation 6, 12, ...) uses exceptional
						// shifts: each diagonal entry plus 0.75 times abs1 of its subdiagonal,
						// with each value used twice.
						if ((noDeflation % 6) == 0) {

							shiftStart = bottom - numShifts + 1;
							for (j = bottom; j >= shiftStart + 1; j -= 2) {

								w[j] = ComplexDoubleOperations.Add(h[j, j], 0.75 * abs1.Invoke(h[j, j - 1]));
								w[j - 1] = w[j];
							}
						}
						else {

							// With fewer than numShifts/2 leftovers, new candidates come from the
							// trailing numShifts-square block at shiftStart. Rows from n -
							// numShifts of h serve as scratch, and the results go into w from
							// shiftStart.
							if (bottom - shiftStart < numShifts / 2) {

								shiftStart = bottom - numShifts + 1;
								tColumn = n - numShifts;
								SKB.O(Extreme.Mathematics.MatrixTriangle.Both, numShifts, numShifts, h.From(shiftStart, shiftStart), h.From(tColumn, 0));

								SKB.O(false, false, numShifts, 1, numShifts, h.From(tColumn, 0), w.From(shiftStart), 1, 1, dummy, out smallInfo);

								// smallInfo moves shiftStart forward, so entries before that
								// offset stop being candidates.
								shiftStart = shiftStart + smallInfo;

								// When at most one candidate is left, the two eigenvalues of the
								// trailing 2x2 block are used instead. The block is divided by
								// scale before the calculation and the results are multiplied back
								// by scale.
								if (shiftStart >= bottom) {

									scale = abs1.Invoke(h[bottom - 1, bottom - 1]) + abs1.Invoke(h[bottom, bottom - 1]) + abs1.Invoke(h[bottom - 1, bottom]) + abs1.Invoke(h[bottom, bottom]);

									var a11 = ComplexDoubleOperations.Divide(h[bottom - 1, bottom - 1], scale);
									a21 = ComplexDoubleOperations.Divide(h[bottom, bottom - 1], scale);
									a12 = ComplexDoubleOperations.Divide(h[bottom - 1, bottom], scale);
									a22 = ComplexDoubleOperations.Divide(h[bottom, bottom], scale);
									halfTrace = ComplexDoubleOperations.Divide(ComplexDoubleOperations.Add(a11, a22), 2d);
									// Since (a11-halfTrace)(a22-halfTrace) = -((a11-a22)/2)^2, the
									// root is sqrt(((a11-a22)/2)^2 + a12*a21). For example,
									// diagonal 3 and 1 with zero off-diagonals give scale 4,
									// halfTrace 0.5, root 0.25, and shifts 3 and 1.
									rootDiscriminant = Complex<double>.Sqrt(-ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Subtract(a11, halfTrace), ComplexDoubleOperations.Subtract(a22, halfTrace)), ComplexDoubleOperations.Multiply(a12, a21)));

									w[bottom - 1] = ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Add(halfTrace, rootDiscriminant), scale);
									w[bottom] = ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Subtract(halfTrace, rootDiscriminant), scale);
									shiftStart = bottom - 1;
								}
							}

							// Surplus candidates are bubble-sorted by decreasing abs1, stopping
							// early after a pass with no swaps. The smallest-abs1 values therefore
							// end at the bottom, where the final shifts are taken.
							if (bottom - shiftStart + 1 > numShifts) {

								sorted = false;
								for (k = bottom; k >= shiftStart + 1; k--) {

									if (sorted) {

										break;
									}

									sorted = true;
									for (j = shiftStart; j < k; j++) {

										if (abs1.Invoke(w[j]) < abs1.Invoke(w[j + 1])) {

											sorted = false;
											swap = w[j];
											w[j] = w[j + 1];
											w[j + 1] = swap;
										}
									}
								}
							}
						}

						// With exactly two shifts, both become the candidate closer by abs1 to
						// h[bottom, bottom].
						if (bottom - shiftStart + 1 == 2) {

							if (abs1.Invoke(ComplexDoubleOperations.Subtract(w[bottom], h[bottom, bottom])) <
								abs1.Invoke(ComplexDoubleOperations.Subtract(w[bottom - 1], h[bottom, bottom]))) {

								w[bottom - 1] = w[bottom];
							}
							else {

								w[bottom] = w[bottom - 1];
							}
						}

						// For n = 100 and numShifts = 10, blockSize is 27: U starts at row 73, WH
						// at column 27 and WV at row 30, and both strip lengths are 43.
						numShifts = Math.Min(numShifts, bottom - shiftStart + 1);
						numShifts = numShifts - numShifts % 2;
						shiftStart = bottom - numShifts + 1;
						blockSize = 3 * numShifts - 3;
						uRow = n - blockSize;
						whColumn = blockSize;
						horizontalWidth = n - blockSize - blockSize - 3;
						wvRow = blockSize + 3;
						verticalHeight = n - blockSize - wvRow;
						SKB.O(wantT, wantZ, accumulation, n, top, bottom + 1, numShifts, w.From(shiftStart), h, iloz, ihiz, z,
							work.AsArray2DFrom(0, 3),
							h.From(uRow, 0),
							verticalHeight,
							h.From(wvRow, 0),
							horizontalWidth,
							h.From(uRow, whColumn));
					}

					if (deflatedCount > 0) {

						noDeflation = 1;
					}
					else {

						noDeflation = noDeflation + 1;
					}
				}

				// On running out of passes, info is bottom + 1, the one-based index of the lowest
				// unconverged row.
				if (!converged) {

					info = bottom + 1;
				}
			}

			work[0] = new Complex<double>(optimalWork, 0d);
			return ; // Exit
		}

		/// <summary>
		/// Performs aggressive early deflation
		/// </summary>
		public static void Z(
			bool wantT,
			bool wantZ,
			int n,
			int top,
			int bottom,
			int windowSize,
			Array2D<Complex<double>> h,
			int iloz,
			int ihiz,
			Array2D<Complex<double>> z,
			out int shiftCount,
			out int deflatedCount,
			Array1D<Complex<double>> shifts,
			Array2D<Complex<double>> v,
			int horizontalWidth,
			Array2D<Complex<double>> t,
			int verticalHeight,
			Array2D<Complex<double>> wv,
			Array1D<Complex<double>> work,
			int lwork)
		{
			shiftCount = 0;
			deflatedCount = 0;

			var linearAlgebra = CoreImplementations<double>.LinearAlgebra;

			var zero = Complex<double>.Zero;
			var one = Complex<double>.One;
			var beta = Complex<double>.Zero;
			var spike = Complex<double>.Zero;
			var tau = Complex<double>.Zero;
			var magnitude = 0.0;
			var safeMaximum = 0.0;
			var safeMinimum = 0.0;
			var smallNumber = 0.0;
			var ulp = 0.0;
			var i = 0;
			var first = 0;
			var last = 0;
			var info = 0;
			var qrInfo = 0;
			var j = 0;
			var jw = 0;
			var column = 0;
			var length = 0;
			var count = 0;
			var row = 0;
			var windowTop = 0;
			var start = 0;
			var workSize1 = 0;
			var workSize2 = 0;
			var workSize3 = 0;
			var optimalWork = 0;
			var minSize = 0;
			var ldh = h.LeadingDimension;
			var ldv = v.LeadingDimension;
			var ldt = t.LeadingDimension;
			var abs1 = Fortran.Z;

			// top and bottom are one-based here, so jw is the window clipped to the block size.
			jw = Math.Min(windowSize, bottom - top + 1);

			if (jw <= 2) {

				optimalWork = 1;
			}
			else {

				// These are workspace queries. The first two are offset by jw because work[0..jw)
				// later holds a vector, with their scratch starting at work.From(jw).
				SKB.O(jw, 1, jw - 1, t, work, work, -1, out info);
				workSize1 = (int) work[0].Re;

				SKB.Z(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.TransposeOperation.None, jw, jw, 1, jw - 1, t,
					work, v, work, -1, out info);
				workSize2 = (int) work[0].Re;

				SKB.O(true, true, jw, 1, jw, t, shifts, 1, jw, v, work, -1, out qrInfo);
				workSize3 = (int) work[0].Re;

				optimalWork = Math.Max(jw + Math.Max(workSize1, workSize2), workSize3);
			}

			if (lwork == -1) {

				work[0] = new Complex<double>(optimalWork, 0d);
				return ; // Exit
			}

			shiftCount = 0;
			deflatedCount = 0;
			work[0] = one;

			// An empty block or an empty window returns zero shifts and zero deflations.
			if (top > bottom) {

				return ; // Exit
			}

			if (windowSize < 1) {

				return ; // Exit
			}

			safeMinimum = SKB.O("SAFE MINIMUM");
			safeMaximum = 1d / safeMinimum;
			SKB.O(ref safeMinimum, ref safeMaximum);

			ulp = SKB.O("PRECISION");

			// smallNumber is an absolute floor in the deflation tests, used beside the relative
			// bound ulp times a diagonal entry.
			smallNumber = safeMinimum * (n / ulp);

			jw = Math.Min(windowSize, bottom - top + 1);
			// windowTop is the zero-based first window row. spike links the window to the rows
			// above it and is zero when the window starts at top.
			windowTop = bottom - jw;

			if (windowTop + 1 == top) {

				spike = zero;
			}
			else {

				spike = h[windowTop, windowTop - 1];
			}

			// For a single-row window, the diagonal is the lone shift unless the spike is
			// negligible. In that case the row deflates and the spike is set to an exact zero in
			// h.
			if (bottom == windowTop + 1) {

				shifts[windowTop] = h[windowTop, windowTop];
				shiftCount = 1;
				deflatedCount = 0;

				if (abs1.Invoke(spike) <= Math.Max(smallNumber, ulp * abs1.Invoke(h[windowTop, windowTop]))) {

					shiftCount = 0;
					deflatedCount = 1;

					if (windowTop + 1 > top) {

						h[windowTop, windowTop - 1] = zero;
					}
				}

				work[0] = one;
				return ; // Exit
			}

			SKB.O(Extreme.Mathematics.MatrixTriangle.Upper, jw, jw, h.From(windowTop, windowTop), t);
			// Stride ldh + 1 moves along a diagonal, so this copies the window's subdiagonal into
			// t starting at (1, 0).
			linearAlgebra.Copy(jw - 1, h.VectorFrom(windowTop + 1, windowTop, ldh + 1), t.VectorFrom(1, 0, ldt + 1));
			SKB.O(Extreme.Mathematics.MatrixTriangle.Both, jw, jw, zero, one, v);

			// Entries before position qrInfo are left out of the deflation test and of the
			// returned shift count.
			minSize = SKB.AB(12, "ZLAQR3", "SV", jw, 1, jw, lwork);
			if (jw > minSize) {

				SKB.O(true, true, jw, 1, jw, t, shifts.From(windowTop), 1, jw, v, work, lwork, out qrInfo);
			}
			else {

				SKB.O(true, true, jw, 1, jw, t, shifts.From(windowTop), 1, jw, v, out qrInfo);
			}

			// The test runs up from the bottom of t, and shiftCount tracks the undeflated entries.
			// An entry deflates when abs1(spike) times abs1(v[0, col]) is within max(smallNumber,
			// ulp * abs1 of its diagonal); a zero diagonal uses abs1(spike) as the scale.
			shiftCount = jw;
			last = qrInfo + 1;

			for (count = qrInfo + 1; count <= jw; count++) {

				magnitude = abs1.Invoke(t[shiftCount - 1, shiftCount - 1]);
				if (magnitude == 0d) {

					magnitude = abs1.Invoke(spike);
				}

				if (abs1.Invoke(spike) * abs1.Invoke(v[0, shiftCount - 1]) <= Math.Max(smallNumber, ulp * magnitude)) {

					shiftCount = shiftCount - 1;
				}
				else {

					// An undeflatable entry is passed at one-based position first+1 with target
					// last. last then advances, so later entries get consecutive targets.
					first = shiftCount - 1;
					SKB.O('V', jw, t, v, first + 1, last, out info);
					last = last + 1;
				}
			}

			// When nothing is left undeflated, the spike is dropped, which forces the write-back
			// below.
			if (shiftCount == 0) {

				spike = zero;
			}

			// The undeflatable entries qrInfo..shiftCount-1 are ordered by decreasing abs1 of the
			// diagonal. Each pass passes the position of the largest together with target i+1 when
			// they differ.
			if (shiftCount < jw) {

				for (i = qrInfo; i < shiftCount; i++) {

					first = i;
					for (j = i + 1; j < shiftCount; j++) {

						if (abs1.Invoke(t[j, j]) > abs1.Invoke(t[first, first])) {

							first = j;
						}
					}

					last = i + 1;
					if (first + 1 != last) {

						SKB.O('V', jw, t, v, first + 1, last, out info);
					}
				}
			}

			for (i = qrInfo; i < jw; i++) {

				shifts[windowTop + i] = t[i, i];
			}

			// h and z change only if something deflated or the spike is zero; otherwise only the
			// shifts are updated.
			if (shiftCount < jw || spike == zero) {

				if (shiftCount > 1) {

					if (spike != zero) {

						// beta and tau are computed from the conjugated first row of v. work[0] is
						// then reset to one, and work from jw onward is scratch.
						linearAlgebra.Copy(shiftCount, v.VectorFrom(0, 0, ldv), (ArraySlice<Complex<double>>)work);
						for (i = 0; i < shiftCount; i++) {

							work[i] = Complex<double>.Conjugate(work[i]);
						}

						beta = work[0];
						SKB.Z(shiftCount, ref beta, (ArraySlice<Complex<double>>)work.From(1), out tau);
						work[0] = one;

						SKB.O(Extreme.Mathematics.MatrixTriangle.Lower, jw - 2, jw - 2, zero, zero, t.From(2, 0));

						// The same vector is used with Left and Conjugate(tau) on t, and with
						// Right and tau on t and v.
						SKB.O(Extreme.Mathematics.MatrixOperationSide.Left, shiftCount, jw, (ArraySlice<Complex<double>>)work, Complex<double>.Conjugate(tau), t, work.From(jw));

						SKB.O(Extreme.Mathematics.MatrixOperationSide.Right, shiftCount, shiftCount, (ArraySlice<Complex<double>>)work, tau, t, work.From(jw));

						SKB.O(Extreme.Mathematics.MatrixOperationSide.Right, jw, shiftCount, (ArraySlice<Complex<double>>)work, tau, v, work.From(jw));

						SKB.O(jw, 1, shiftCount, t, work, work.From(jw), lwork - jw, out info);
					}
				}

				// The new spike is formed from v[0, 0] and the old spike; a window at the matrix's
				// first row has no spike entry.
				if ((windowTop + 1) > 1) {

					h[windowTop, windowTop - 1] = Complex<double>.ConjugateMultiply(v[0, 0], spike);
				}
				SKB.O(Extreme.Mathematics.MatrixTriangle.Upper, jw, jw, t, h.From(windowTop, windowTop));
				linearAlgebra.Copy(jw - 1, t.VectorFrom(1, 0, ldt + 1), h.VectorFrom(windowTop + 1, windowTop, ldh + 1));

				if (shiftCount > 1) {

					if (spike != zero) {

						SKB.Z(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.TransposeOperation.None, jw, shiftCount, 1, shiftCount, t,
							work,
							v, work.From(jw), lwork - jw, out info);
					}
				}

				// With wantT the strip above the window starts at row 0; otherwise it starts at
				// the block's first row. Chunks of verticalHeight rows pass through wv: rows 0 to
				// 69 with height 30 give chunks of 30, 30 and 10.
				if (wantT) {

					start = 1;
				}
				else {

					start = top;
				}

				row = start - 1;
				while (verticalHeight > 0 ? row <= windowTop - 1 : row >= windowTop - 1) {

					length = Math.Min(verticalHeight, windowTop - row);

					linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, length,
						jw, jw, one,
						h.From(row, windowTop), v, zero, wv);

					SKB.O(Extreme.Mathematics.MatrixTriangle.Both, length, jw, wv, h.From(row, windowTop));

					row = row + verticalHeight;
				}

				// The first column right of the window is the zero-based column bottom. Each chunk
				// is multiplied by the conjugate transpose of v into t, which is free after the
				// write-back.
				if (wantT) {

					column = bottom;
					while (horizontalWidth > 0 ? column <= n - 1 : column >= n - 1) {

						length = Math.Min(horizontalWidth, n - column);

						linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.None,
							jw, length, jw, one,
							v, h.From(windowTop, column), zero, t);

						SKB.O(Extreme.Mathematics.MatrixTriangle.Both, jw, length, t, h.From(windowTop, column));

						column = column + horizontalWidth;
					}
				}

				// Rows iloz through ihiz of z (one-based) get the same multiplication by v.
				if (wantZ) {

					row = iloz - 1;
					while (verticalHeight > 0 ? row <= ihiz - 1 : row >= ihiz - 1) {

						length = Math.Min(verticalHeight, ihiz - row);

						linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, length,
							jw, jw, one,
							z.From(row, windowTop), v, zero, wv);

						SKB.O(Extreme.Mathematics.MatrixTriangle.Both, length, jw, wv, z.From(row, windowTop));

						row = row + verticalHeight;
					}
				}
			}

			// For example, jw = 20, qrInfo = 0 and 15 undeflatable entries give 5 deflated rows
			// and 15 shifts in shifts[windowTop..windowTop+14].
			deflatedCount = jw - shiftCount;
			shiftCount = shiftCount - qrInfo;

			work[0] = new Complex<double>(optimalWork, 0d);
			return ; // Exit
		}
	}
}
