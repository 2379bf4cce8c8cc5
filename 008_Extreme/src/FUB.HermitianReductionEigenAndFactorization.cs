/*
 * Single-precision complex Hermitian matrices are handled here in two ways: reduction to real
 * tridiagonal form, and a symmetric-indefinite factorization with Bunch-Kaufman pivoting, each in
 * an unblocked and a blocked form, plus an eigenvalue driver. The driver scales the matrix, calls
 * the blocked reduction, and then hands the tridiagonal diagonal and off-diagonal to further
 * routines. The blocked reduction walks the matrix in panels and finishes the remainder with the
 * unblocked reduction. The blocked factorization does the same with the unblocked factorization.
 * No state is shared between the methods: all of them work in place on a and the caller's arrays,
 * report a bad argument as a negative info equal to its position, and, where they take a work
 * length, treat -1 as a size query answered in work[0].
 */
namespace Extreme {
	using Extreme.Collections;
	using Extreme.Mathematics;
	using Extreme.Mathematics.LinearAlgebra;
	using Extreme.Mathematics.LinearAlgebra.Implementation;
	using System;

	internal partial class FUB {
		/// <summary>
		/// Reduction of one triangle to tridiagonal form, one column at a time: diagonal and
		/// offDiagonal receive the real tridiagonal, and each reflector stays in a beside the band
		/// with its scale in tau.
		/// </summary>
		public static void O(MatrixTriangle triangle, int n, Array2D<Complex<float>> a,
		Array1D<float> diagonal, Array1D<float> offDiagonal, Array1D<Complex<float>> tau, out int info) {
			LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
			Complex<float> one = Complex<float>.One, zero = Complex<float>.Zero, half = new Complex<float>(0.5f, 0f);
			bool upper = false;
			int i = 0;
			Complex<float> alpha = Complex<float>.Zero, reflectorScale = Complex<float>.Zero;
			int lda = a.LeadingDimension;
			info = 0;
			upper = triangle == MatrixTriangle.Upper;
			if (!upper && triangle != MatrixTriangle.Lower) {
				info = -1;
			}
			else if (n < 0) {
				info = -2;
			}
			else if (lda < Math.Max(1, n)) {
				info = -4;
			}
			if (info != 0) {
				ManagedLapack.ReportError("CHETD2", -info);
				return;
			}
			if (n <= 0) {
				return;
			}
			if (upper) {
				// The imaginary part of the last diagonal entry is dropped here, because a
				// Hermitian diagonal must be real and later reads take only Re.
				a[n - 1, n - 1] = new Complex<float>((float)a[n - 1, n - 1].Re);
				i = n - 2;
				for (; i >= 0; i--) {
					alpha = a[i, i + 1];
					// The reflector vector occupies rows 0..i of column i+1, and the scale
					// returned in reflectorScale is kept in tau[i]; alpha comes back as the new
					// superdiagonal value.
					Z(i + 1, ref alpha, a.Column(i + 1), out reflectorScale);
					offDiagonal[i] = alpha.Re;
					if (reflectorScale != zero) {
						a[i, i + 1] = one;
						// tau is used as scratch here. The first call makes it scale*A*v, the next
						// two turn it into w = tau - 0.5*scale*(tau^H v)*v, and the leading
						// (i+1)-square block is then updated by subtracting v*w^H + w*v^H.
						ops.HermitianMultiplyAndAddInPlace(triangle, i + 1, reflectorScale, a, a.Column(i + 1), zero, tau);
						alpha = -(half * reflectorScale * ops.ConjugateDotProduct(i + 1, tau, a.Column(i + 1)));
						ops.MultiplyAndAddInPlace(i + 1, alpha, a.Column(i + 1), tau);
						ops.HermitianRankUpdate(triangle, i + 1, -one, a.Column(i + 1), tau, a);
					}
					else {
						a[i, i] = new Complex<float>((float)a[i, i].Re);
					}
					a[i, i + 1] = new Complex<float>((float)offDiagonal[i]);
					// Diagonal entry i+1 is final only after the update from step i, so it is read
					// here, one index ahead of the loop.
					diagonal[i + 1] = a[i + 1, i + 1].Re;
					tau[i] = reflectorScale;
				}
				diagonal[0] = a[0, 0].Re;
				return;
			}
			a[0, 0] = new Complex<float>((float)a[0, 0].Re);
			i = 0;
			// The lower case mirrors the upper one. Each step works on the trailing n-i-1 block
			// and stores the reflector below the subdiagonal of column i.
			for (; i <= n - 2; i++) {
				alpha = a[i + 1, i];
				// The vector passed starts at row i+2. For i = n-2 that row would be n, so
				// Math.Min clamps the start to n-1 and the length n-i-1 is 1.
				Z(n - i - 1, ref alpha, a.ColumnFrom(Math.Min(i + 3, n) - 1, i), out reflectorScale);
				offDiagonal[i] = alpha.Re;
				if (reflectorScale != zero) {
					a[i + 1, i] = one;
					ops.HermitianMultiplyAndAddInPlace(triangle, n - i - 1, reflectorScale, a.From(i + 1, i + 1), a.ColumnFrom(i + 1, i), zero, tau.From(i));
					alpha = -(half * reflectorScale * ops.ConjugateDotProduct(n - i - 1, tau.From(i), a.ColumnFrom(i + 1, i)));
					ops.MultiplyAndAddInPlace(n - i - 1, alpha, a.ColumnFrom(i + 1, i), tau.From(i));
					ops.HermitianRankUpdate(triangle, n - i - 1, -one, a.ColumnFrom(i + 1, i), tau.From(i), a.From(i + 1, i + 1));
				}
				else {
					a[i + 1, i + 1] = new Complex<float>((float)a[i + 1, i + 1].Re);
				}
				a[i + 1, i] = new Complex<float>((float)offDiagonal[i]);
				diagonal[i] = a[i, i].Re;
				tau[i] = reflectorScale;
			}
			diagonal[n - 1] = a[n - 1, n - 1].Re;
		}

		/// <summary>
		/// Blocked version of the reduction. Panels of blockSize columns are handled by the
		/// seven-argument O and applied to the rest of the matrix with a rank-2k update, and
		/// columns past the crossover are finished by the unblocked overload above.
		/// </summary>
		public static void O(MatrixTriangle triangle, int n, Array2D<Complex<float>> a,
		Array1D<float> diagonal, Array1D<float> offDiagonal, Array1D<Complex<float>> tau, Array1D<Complex<float>> work,
		int workLength, out int info) {
			LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
			Complex<float> one = Complex<float>.One;
			bool query = false, upper = false;
			int i = 0, innerInfo = 0, minWork = 0, j = 0, unblockedCount = 0, ldwork = 0, optimalWork = 0, blockSize = 0, minBlockSize = 0, crossover = 0;
			int lda = a.LeadingDimension;
			info = 0;
			upper = triangle == MatrixTriangle.Upper;
			query = workLength == -1;
			if (!upper && triangle != MatrixTriangle.Lower) {
				info = -1;
			}
			else if (n < 0) {
				info = -2;
			}
			else if (lda < Math.Max(1, n)) {
				info = -4;
			}
			else if (workLength < 1 && !query) {
				info = -9;
			}
			if (info == 0) {
				// The value from AB is used as the block size. Its product with n is the workspace
				// size reported as optimal, e.g. n = 100 with block size 32 gives 3200.
				blockSize = AB(1, "CHETRD", ManagedLapack.Encode(triangle).ToString(), n, -1, -1, -1);
				optimalWork = n * blockSize;
				work[0] = new Complex<float>(optimalWork);
			}
			if (info != 0) {
				ManagedLapack.ReportError("CHETRD", -info);
				return;
			}
			if (query) {
				return;
			}
			if (n == 0) {
				work[0] = new Complex<float>(1f);
				return;
			}
			crossover = n;
			minWork = 1;
			if (blockSize > 1 && blockSize < n) {
				// crossover is the number of columns left to the unblocked code. With too little
				// workspace, the block size shrinks to workLength/n (e.g. 1000/100 = 10), and if
				// that falls below the AB(2) value, crossover = n makes the whole reduction
				// unblocked.
				crossover = Math.Max(blockSize, AB(3, "CHETRD", ManagedLapack.Encode(triangle).ToString(), n, -1, -1, -1));
				if (crossover < n) {
					ldwork = n;
					minWork = ldwork * blockSize;
					if (workLength < minWork) {
						blockSize = Math.Max(workLength / ldwork, 1);
						minBlockSize = AB(2, "CHETRD", ManagedLapack.Encode(triangle).ToString(), n, -1, -1, -1);
						if (blockSize < minBlockSize) {
							crossover = n;
						}
					}
				}
				else {
					crossover = n;
				}
			}
			else {
				blockSize = 1;
			}
			if (upper) {
				// The upper case processes panels from the last columns backward, and
				// unblockedCount is the number of leading columns left for the unblocked code. For
				// n = 10, crossover = 4 and blockSize = 3: 10 - (8/3)*3 = 4, so i takes 7 then 4,
				// and columns 0..3 go to the unblocked overload.
				unblockedCount = n - (n - crossover + blockSize - 1) / blockSize * blockSize;
				i = n - blockSize;
				while (-blockSize > 0 ? i <= unblockedCount : i >= unblockedCount) {
					O(triangle, i + blockSize, blockSize, a, offDiagonal, tau, work.AsArray2DFrom(0, ldwork));
					// The leading i-by-i block receives the rank-2k update built from panel
					// columns i.. of a and the n-row work matrix.
					ops.HermitianRankUpdate(triangle, TransposeOperation.None, i, blockSize, -one, a.From(0, i), work.AsArray2DFrom(0, ldwork), 1f, a);
					j = i;
					for (; j < i + blockSize; j++) {
						// After each panel, the real off-diagonal values are written back above
						// the diagonal of the panel columns and their diagonal entries are
						// collected.
						a[j - 1, j] = new Complex<float>((float)offDiagonal[j - 1]);
						diagonal[j] = a[j, j].Re;
					}
					i -= blockSize;
				}
				O(triangle, unblockedCount, a, diagonal, offDiagonal, tau, out innerInfo);
			}
			else {
				i = 0;
				// In the lower case panels start at the top. With n = 10, crossover = 4 and
				// blockSize = 3, i takes 0 and 3, and the trailing 4 columns from i = 6 go to the
				// unblocked overload.
				while (blockSize > 0 ? i <= n - crossover - 1 : i >= n - crossover - 1) {
					O(triangle, n - i, blockSize, a.From(i, i), offDiagonal.From(i), tau.From(i), work.AsArray2DFrom(0, ldwork));
					ops.HermitianRankUpdate(triangle, TransposeOperation.None, n - i - blockSize, blockSize, -one, a.From(i + blockSize, i), work.AsArray2DFrom(blockSize, ldwork), 1f, a.From(i + blockSize, i + blockSize));
					j = i;
					for (; j < i + blockSize; j++) {
						a[j + 1, j] = new Complex<float>((float)offDiagonal[j]);
						diagonal[j] = a[j, j].Re;
					}
					i += blockSize;
				}
				O(triangle, n - i, a.From(i, i), diagonal.From(i), offDiagonal.From(i), tau.From(i), out innerInfo);
			}
			// work doubled as the panel matrix, so the optimal size is written into work[0] again
			// before returning.
			work[0] = new Complex<float>(optimalWork);
		}

		/// <summary>
		/// Eigenvalue driver. job 'V' asks for vectors and 'N' for values only. The routine checks
		/// workspace sizes, scales a into a safe range, reduces it with the blocked overload, and
		/// undoes the scaling on the eigenvalues.
		/// </summary>
		public static void O(char job, MatrixTriangle triangle, int n, Array2D<Complex<float>> a, Array1D<float> eigenvalues,
		Array1D<Complex<float>> work, int workLength, Array1D<float> realWork, int realWorkLength,
		Array1D<int> intWork, int intWorkLength, out int info) {
			info = 0;
			Complex<float> one = Complex<float>.One;
			bool lower = false, query = false, wantVectors = false;
			int innerInfo = 0, count = 0, offDiagonalIndex = 0, realWorkIndex = 0, tauIndex = 0, work2Index = 0, workIndex = 0, scaled = 0;
			int intWorkOpt = 0, intWorkMin = 0, realWorkRemaining = 0, workRemaining = 0, work2Remaining = 0;
			int workOpt = 0, realWorkOpt = 0, realWorkMin = 0, workMin = 0;
			float norm = 0, epsilon = 0, maxScale = 0, minScale = 0, sigma = 0, smallNumber = 0;
			int lda = a.LeadingDimension;
			wantVectors = job == 'V';
			lower = triangle == MatrixTriangle.Lower;
			// A value of -1 in any of the three lengths makes the whole call a size query.
			query = workLength == -1 || realWorkLength == -1 || intWorkLength == -1;
			info = 0;
			if (!wantVectors && job != 'N') {
				info = -1;
			}
			else if (!lower && triangle != MatrixTriangle.Upper) {
				info = -2;
			}
			else if (n < 0) {
				info = -3;
			}
			else if (lda < Math.Max(1, n)) {
				info = -5;
			}
			if (info == 0) {
				if (n <= 1) {
					workMin = 1;
					realWorkMin = 1;
					intWorkMin = 1;
					workOpt = workMin;
					realWorkOpt = realWorkMin;
					intWorkOpt = intWorkMin;
				}
				else {
					if (wantVectors) {
						// Minimum sizes with vectors, e.g. n = 4: work 2*4+16 = 24, realWork
						// 20+32+1 = 53, intWork 23.
						workMin = 2 * n + n * n;
						realWorkMin = 5 * n + 2 * (int)Elementary.Pow(n, 2) + 1;
						intWorkMin = 5 * n + 3;
					}
					else {
						workMin = n + 1;
						realWorkMin = n;
						intWorkMin = 1;
					}
					workOpt = Math.Max(workMin, n + AB(1, "CHETRD", ManagedLapack.Encode(triangle).ToString(), n, -1, -1, -1));
					realWorkOpt = realWorkMin;
					intWorkOpt = intWorkMin;
				}
				work[0] = new Complex<float>(workOpt);
				realWork[0] = realWorkOpt;
				intWork[0] = intWorkOpt;
				if (workLength < workMin && !query) {
					info = -8;
				}
				else if (realWorkLength < realWorkMin && !query) {
					info = -10;
				}
				else if (intWorkLength < intWorkMin && !query) {
					info = -12;
				}
			}
			if (info != 0) {
				ManagedLapack.ReportError("CHEEVD", -info);
				return;
			}
			if (query) {
				return;
			}
			if (n == 0) {
				return;
			}
			if (n == 1) {
				eigenvalues[0] = a[0, 0].Re;
				if (wantVectors) {
					a[0, 0] = one;
				}
				return;
			}
			float safeMinimum = O("Safe minimum");
			epsilon = O("Precision");
			smallNumber = safeMinimum / epsilon;
			float bigNumber = 1f / smallNumber;
			minScale = (float)Math.Sqrt(smallNumber);
			maxScale = (float)Math.Sqrt(bigNumber);
			norm = O(MatrixNorm.MaxAbs, triangle, n, a, realWork);
			scaled = 0;
			// A nonzero norm below minScale or above maxScale sets sigma to bring it to that
			// bound. The eigenvalues are divided by sigma again at the end; a zero norm is left
			// unscaled.
			if (norm > 0f && norm < minScale) {
				scaled = 1;
				sigma = minScale / norm;
			}
			else if (norm > maxScale) {
				scaled = 1;
				sigma = maxScale / norm;
			}
			if (scaled == 1) {
				O(ManagedLapack.Encode(triangle), 0, 0, 1f, sigma, n, n, a, out info);
			}
			// Workspace layout: tau uses work[0..n-1], an n-by-n matrix follows from work[n], and
			// further scratch starts at work[n+n*n]. The off-diagonal uses realWork[0..n-1], and
			// realWork scratch starts at n.
			offDiagonalIndex = 0;
			tauIndex = 0;
			workIndex = tauIndex + n;
			realWorkIndex = offDiagonalIndex + n;
			work2Index = workIndex + n * n;
			workRemaining = workLength - workIndex;
			work2Remaining = workLength - work2Index;
			realWorkRemaining = realWorkLength - realWorkIndex;
			// The blocked reduction writes the diagonal straight into eigenvalues, so the
			// following calls take it from there.
			O(triangle, n, a, eigenvalues, realWork.From(offDiagonalIndex), work.From(tauIndex), work.From(workIndex), workRemaining, out innerInfo);
			if (!wantVectors) {
				DB(n, eigenvalues, realWork.From(offDiagonalIndex), out info);
			}
			else {
				Z('I', n, eigenvalues, realWork.From(offDiagonalIndex), work.AsArray2DFrom(workIndex, n), work.From(work2Index), work2Remaining, realWork.From(realWorkIndex), realWorkRemaining, intWork, intWorkLength, out info);
				// The reflectors left in a and in tau are passed here together with the n-by-n
				// area at workIndex, which the next call then takes along with a.
				O(MatrixOperationSide.Left, triangle, TransposeOperation.None, n, n, a, work.From(tauIndex), work.AsArray2DFrom(workIndex, n), work.From(work2Index), work2Remaining, out innerInfo);
				O(MatrixTriangle.Both, n, n, work.AsArray2DFrom(workIndex, n), a);
			}
			if (scaled == 1) {
				if (info == 0) {
					count = n;
				}
				else {
					// When the previous call reports a positive info, only the first info-1
					// eigenvalues are rescaled.
					count = info - 1;
				}
				CoreImplementations<float>.LinearAlgebra.MultiplyInPlace(count, 1f / sigma, eigenvalues);
			}
			// The optimal sizes are written back at the end because the three arrays were used as
			// scratch.
			work[0] = new Complex<float>(workOpt);
			realWork[0] = realWorkOpt;
			intWork[0] = intWorkOpt;
		}

		/// <summary>
		/// Unblocked Bunch-Kaufman factorization. Each step picks a 1x1 or 2x2 pivot, swaps it into
		/// place, and updates the rest of the triangle in place. info = k+1 marks the first step
		/// whose pivot column is zero, and the factorization still runs to the end.
		/// </summary>
		public static void O(MatrixTriangle triangle, int n, Array2D<Complex<float>> a, Array1D<int> pivots, out int info) {
			info = 0;
			LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
			bool upper = false;
			int j = 0, imax = 0, jj = 0, jmax = 0, k = 0, kk = 0, kp = 0, kstep = 0;
			float absakk = 0, alpha = 0, colmax = 0, scale = 0, d11 = 0, d22 = 0, r1 = 0, rowmax = 0;
			Complex<float> d12 = Complex<float>.Zero, d21 = Complex<float>.Zero, temp = Complex<float>.Zero, wk = Complex<float>.Zero, wkm1 = Complex<float>.Zero, wkp1 = Complex<float>.Zero;
			int lda = a.LeadingDimension;
			Func<Complex<float>, float> abs1 = (value) => Complex<float>.Abs(value);
			upper = triangle == MatrixTriangle.Upper;
			if (!upper && triangle != MatrixTriangle.Lower) {
				info = -1;
			}
			else if (n < 0) {
				info = -2;
			}
			else if (lda < Math.Max(1, n)) {
				info = -4;
			}
			if (info != 0) {
				ManagedLapack.ReportError("CHETF2", -info);
			}
			else {
				// The pivot threshold (1+sqrt(17))/8 is about 0.6404.
				alpha = (1f + (float)Math.Sqrt(17d)) / 8f;
				if (upper) {
					k = n - 1;
					while (true) {
						if (k + 1 < 1) {
							break;
						}
						kstep = 1;
						absakk = Math.Abs(a[k, k].Re);
						if (k + 1 > 1) {
							// imax is the row of the largest entry above the diagonal in column k,
							// and colmax is its modulus.
							imax = ops.AbsoluteMaxIndex(k, a.Column(k));
							colmax = abs1(a[imax, k]);
						}
						else {
							colmax = 0f;
						}
						if (Math.Max(absakk, colmax) == 0f || O(absakk)) {
							if (info == 0) {
								info = k + 1;
							}
							kp = k;
							a[k, k] = new Complex<float>((float)a[k, k].Re);
						}
						else {
							// A 1x1 pivot on k is kept if the diagonal is large enough against the
							// column. Otherwise rowmax, the largest off-diagonal in row and column
							// imax, decides between keeping k, a 1x1 pivot at imax, or a 2x2 pivot
							// on rows imax and k.
							if (absakk >= alpha * colmax) {
								kp = k;
							}
							else {
								jmax = imax + ops.AbsoluteMaxIndex(k - imax, a.RowFrom(imax, imax + 1)) + 1;
								rowmax = abs1(a[imax, jmax]);
								if (imax + 1 > 1) {
									jmax = ops.AbsoluteMaxIndex(imax, a.Column(imax));
									rowmax = Math.Max(rowmax, abs1(a[jmax, imax]));
								}
								if (absakk >= alpha * colmax * (colmax / rowmax)) {
									kp = k;
								}
								else if (Math.Abs(a[imax, imax].Re) >= alpha * rowmax) {
									kp = imax;
								}
								else {
									kp = imax;
									kstep = 2;
								}
							}
							kk = k - kstep + 1;
							if (kp != kk) {
								// Rows and columns kp and kk are swapped within the upper
								// triangle. Entries strictly between them cross from a column into
								// a row, so they are conjugated during the swap, and the two
								// diagonals trade places as reals.
								ops.Swap(kp, a.Column(kk), a.Column(kp));
								jj = kp + 1;
								for (; jj < kk; jj++) {
									temp = Complex<float>.Conjugate(a[jj, kk]);
									a[jj, kk] = Complex<float>.Conjugate(a[kp, jj]);
									a[kp, jj] = temp;
								}
								a[kp, kk] = Complex<float>.Conjugate(a[kp, kk]);
								r1 = a[kk, kk].Re;
								a[kk, kk] = new Complex<float>((float)a[kp, kp].Re);
								a[kp, kp] = new Complex<float>((float)r1);
								if (kstep == 2) {
									a[k, k] = new Complex<float>((float)a[k, k].Re);
									temp = a[k - 1, k];
									a[k - 1, k] = a[kp, k];
									a[kp, k] = temp;
								}
							}
							else {
								a[k, k] = new Complex<float>((float)a[k, k].Re);
								if (kstep == 2) {
									a[k - 1, k - 1] = new Complex<float>((float)a[k - 1, k - 1].Re);
								}
							}
							if (kstep == 1) {
								r1 = 1f / a[k, k].Re;
								// For a 1x1 pivot d, the leading k-by-k block gets the rank-one
								// update with -1/d, and the column is then scaled by 1/d so it
								// holds the multipliers.
								ops.HermitianRankUpdate(triangle, k, -r1, a.Column(k), a);
								ops.MultiplyInPlace(k, r1, a.Column(k));
							}
							else if (k + 1 > 2) {
								// For a 2x2 pivot, d11, d22 and d12 are the block entries divided
								// by scale. tt = 1/(d11*d22-1) is folded into scale, so wk and
								// wkm1 are the two multiplier entries of row jj; each column is
								// updated with them before they replace the pivot columns.
								scale = Z(a[k - 1, k].Re, a[k - 1, k].Im);
								d22 = a[k - 1, k - 1].Re / scale;
								d11 = a[k, k].Re / scale;
								float tt = 1f / (d11 * d22 - 1f);
								d12 = a[k - 1, k] / scale;
								scale = tt / scale;
								jj = k - 2;
								for (; jj >= 0; jj--) {
									Array1D<Complex<float>> column = a.Column(jj);
									wkm1 = scale * (d11 * a[jj, k - 1] - Complex<float>.ConjugateMultiply(d12, a[jj, k]));
									wk = scale * (d22 * a[jj, k] - d12 * a[jj, k - 1]);
									j = jj;
									for (; j >= 0; j--) {
										column[j] = column[j] - a[j, k] * Complex<float>.Conjugate(wk) - a[j, k - 1] * Complex<float>.Conjugate(wkm1);
									}
									a[jj, k] = wk;
									a[jj, k - 1] = wkm1;
									// Rounding in the update can leave an imaginary part on the
									// diagonal, which is cleared here.
									a[jj, jj] = new Complex<float>((float)a[jj, jj].Re, 0f);
								}
							}
						}
						if (kstep == 1) {
							pivots[k] = kp + 1;
						}
						else {
							// Pivots are stored 1-based: a positive value marks a 1x1 pivot, and a
							// negative value marks both rows of a 2x2 pivot, e.g. kp = 3 gives -4
							// twice.
							pivots[k] = -(kp + 1);
							pivots[k - 1] = -(kp + 1);
						}
						k -= kstep;
					}
				}
				else {
					k = 0;
					while (true) {
						if (k + 1 > n) {
							break;
						}
						kstep = 1;
						absakk = Math.Abs(a[k, k].Re);
						if (k + 1 < n) {
							// In the lower case imax is searched below the diagonal, so the index
							// from the library call is offset by k+1.
							imax = k + ops.AbsoluteMaxIndex(n - k - 1, a.ColumnFrom(k + 1, k)) + 1;
							colmax = abs1(a[imax, k]);
						}
						else {
							colmax = 0f;
						}
						if (Math.Max(absakk, colmax) == 0f || O(absakk)) {
							if (info == 0) {
								info = k + 1;
							}
							kp = k;
							a[k, k] = new Complex<float>((float)a[k, k].Re);
						}
						else {
							if (absakk >= alpha * colmax) {
								kp = k;
							}
							else {
								jmax = k + ops.AbsoluteMaxIndex(imax - k, a.RowFrom(imax, k));
								rowmax = abs1(a[imax, jmax]);
								if (imax + 1 < n) {
									jmax = imax + ops.AbsoluteMaxIndex(n - imax - 1, a.ColumnFrom(imax + 1, imax)) + 1;
									rowmax = Math.Max(rowmax, abs1(a[jmax, imax]));
								}
								if (absakk >= alpha * colmax * (colmax / rowmax)) {
									kp = k;
								}
								else if (Math.Abs(a[imax, imax].Re) >= alpha * rowmax) {
									kp = imax;
								}
								else {
									kp = imax;
									kstep = 2;
								}
							}
							kk = k + kstep - 1;
							if (kp != kk) {
								if (kp + 1 < n) {
									// Only the part of the two columns below kp is swapped as
									// columns; the entries between kk and kp are conjugate-swapped
									// by the loop that follows.
									ops.Swap(n - kp - 1, a.ColumnFrom(kp + 1, kk), a.ColumnFrom(kp + 1, kp));
								}
								jj = kk + 1;
								for (; jj < kp; jj++) {
									temp = Complex<float>.Conjugate(a[jj, kk]);
									a[jj, kk] = Complex<float>.Conjugate(a[kp, jj]);
									a[kp, jj] = temp;
								}
								a[kp, kk] = Complex<float>.Conjugate(a[kp, kk]);
								r1 = a[kk, kk].Re;
								a[kk, kk] = new Complex<float>((float)a[kp, kp].Re);
								a[kp, kp] = new Complex<float>((float)r1);
								if (kstep == 2) {
									a[k, k] = new Complex<float>((float)a[k, k].Re);
									temp = a[k + 1, k];
									a[k + 1, k] = a[kp, k];
									a[kp, k] = temp;
								}
							}
							else {
								a[k, k] = new Complex<float>((float)a[k, k].Re);
								if (kstep == 2) {
									a[k + 1, k + 1] = new Complex<float>((float)a[k + 1, k + 1].Re);
								}
							}
							if (kstep == 1) {
								if (k + 1 < n) {
									r1 = 1f / a[k, k].Re;
									ops.HermitianRankUpdate(triangle, n - k - 1, -r1, a.ColumnFrom(k + 1, k), a.From(k + 1, k + 1));
									ops.MultiplyInPlace(n - k - 1, r1, a.ColumnFrom(k + 1, k));
								}
							}
							else if (k + 1 < n - 1) {
								scale = Z(a[k + 1, k].Re, a[k + 1, k].Im);
								d11 = a[k + 1, k + 1].Re / scale;
								d22 = a[k, k].Re / scale;
								float tt = 1f / (d11 * d22 - 1f);
								d21 = a[k + 1, k] / scale;
								scale = tt / scale;
								jj = k + 2;
								for (; jj < n; jj++) {
									Array1D<Complex<float>> column = a.Column(jj);
									wk = scale * (d11 * a[jj, k] - d21 * a[jj, k + 1]);
									wkp1 = scale * (d22 * a[jj, k + 1] - Complex<float>.ConjugateMultiply(d21, a[jj, k]));
									j = jj;
									for (; j < n; j++) {
										column[j] = column[j] - a[j, k] * Complex<float>.Conjugate(wk) - a[j, k + 1] * Complex<float>.Conjugate(wkp1);
									}
									a[jj, k] = wk;
									a[jj, k + 1] = wkp1;
									a[jj, jj] = new Complex<float>((float)a[jj, jj].Re, 0f);
								}
							}
						}
						if (kstep == 1) {
							pivots[k] = kp + 1;
						}
						else {
							pivots[k] = -(kp + 1);
							pivots[k + 1] = -(kp + 1);
						}
						k += kstep;
					}
				}
			}
		}

		/// <summary>
		/// Blocked factorization driver. The unshown panel overload handles blocks while they are
		/// larger than blockSize, and the unblocked overload above handles the rest. Pivots and
		/// info from each part are adjusted to whole-matrix indices.
		/// </summary>
		public static void O(MatrixTriangle triangle, int n, Array2D<Complex<float>> a, Array1D<int> pivots,
		Array1D<Complex<float>> work, int workLength, out int info) {
			info = 0;
			bool query = false, upper = false;
			int innerInfo = 0, minWork = 0, j = 0, k = 0, blockCount = 0, ldwork = 0, optimalWork = 0, blockSize = 0, minBlockSize = 0;
			int lda = a.LeadingDimension;
			upper = triangle == MatrixTriangle.Upper;
			query = workLength == -1;
			if (!upper && triangle != MatrixTriangle.Lower) {
				info = -1;
			}
			else if (n < 0) {
				info = -2;
			}
			else if (lda < Math.Max(1, n)) {
				info = -4;
			}
			else if (workLength < 1 && !query) {
				info = -7;
			}
			if (info == 0) {
				blockSize = AB(1, "CHETRF", ManagedLapack.Encode(triangle).ToString(), n, -1, -1, -1);
				optimalWork = n * blockSize;
				work[0] = new Complex<float>(optimalWork);
			}
			if (info != 0) {
				ManagedLapack.ReportError("CHETRF", -info);
				return;
			}
			if (query) {
				return;
			}
			minBlockSize = 2;
			ldwork = n;
			if (blockSize > 1 && blockSize < n) {
				minWork = ldwork * blockSize;
				if (workLength < minWork) {
					blockSize = Math.Max(workLength / ldwork, 1);
					minBlockSize = Math.Max(2, AB(2, "CHETRF", ManagedLapack.Encode(triangle).ToString(), n, -1, -1, -1));
				}
			}
			else {
				minWork = 1;
			}
			// A block size below the minimum (at least 2) becomes n, so the whole factorization
			// goes through one unblocked call.
			if (blockSize < minBlockSize) {
				blockSize = n;
			}
			if (upper) {
				k = n - 1;
				while (true) {
					if (k + 1 < 1) {
						break;
					}
					if (k + 1 > blockSize) {
						// The panel call reports in blockCount how many trailing columns it
						// finished, and k moves back by that count.
						O(triangle, k + 1, blockSize, out blockCount, a, pivots, work.AsArray2DFrom(0, n), out innerInfo);
					}
					else {
						O(triangle, k + 1, a, pivots, out innerInfo);
						blockCount = k + 1;
					}
					// Only the first positive info is kept. In the upper case a block is the
					// leading k+1 columns, so its indices need no offset.
					if (info == 0 && innerInfo > 0) {
						info = innerInfo;
					}
					k -= blockCount;
				}
			}
			else {
				k = 0;
				while (true) {
					if (k + 1 > n) {
						break;
					}
					if (k < n - blockSize) {
						O(triangle, n - k, blockSize, out blockCount, a.From(k, k), pivots.From(k), work.AsArray2DFrom(0, n), out innerInfo);
					}
					else {
						O(triangle, n - k, a.From(k, k), pivots.From(k), out innerInfo);
						blockCount = n - k;
					}
					if (info == 0 && innerInfo > 0) {
						// Lower blocks start at row k, so their local info and pivots are shifted
						// by k, e.g. local 5 becomes 69 and -5 becomes -69 when k = 64.
						info = innerInfo + k;
					}
					j = k;
					for (; j < k + blockCount; j++) {
						if (pivots[j] > 0) {
							pivots[j] += k;
						}
						else {
							pivots[j] -= k;
						}
					}
					k += blockCount;
				}
			}
			// work[0] is rewritten because the work array served as the panel matrix.
			work[0] = new Complex<float>(optimalWork);
		}
	}
}
