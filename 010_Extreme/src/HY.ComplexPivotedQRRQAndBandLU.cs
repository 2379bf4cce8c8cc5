/*
 * Complex double-precision dense and band factorizations live here: a column-pivoted QR, an
 * unblocked RQ, an unblocked and a blocked band LU with partial pivoting, a band solver and a band
 * reciprocal-condition estimator. Z and the band AB write L multipliers, 1-based pivot rows and U
 * with lowerBandwidth+upperBandwidth superdiagonals into one shared band layout, and V and the
 * band O read that layout back. The blocked AB hands the whole job to Z when its block size is
 * unsuitable. Each routine checks its arguments first, passes the failing argument position to
 * ManagedLapack.EG and returns with info negative. The LU routines report the first zero pivot as
 * a positive info.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
	// Routines implemented:
	// ZGEQPF, ZGERQ2, ZGBCON, ZGBTF2, ZGBTRF, ZGBTRS

	internal partial class HY
	{
		/// <summary>
		/// QR factorization with column pivoting. On entry, a nonzero pivots[i] marks column i as
		/// fixed: it is moved to the front and factored first without pivoting. On return,
		/// pivots[i] is the 1-based original index of the column now at position i. rwork needs
		/// 2*columnCount entries: current partial norms in the first half and the norms at their
		/// last full computation in the second half.
		/// </summary>
		public static void O(int
				   rowCount,
				   int
				   columnCount,
				   Array2D<Complex<double>>
				   matrix,
				   Array1D<int>
				   pivots,
				   Array1D<Complex<double>>
				   tau,
				   Array1D<Complex<double>>
				   work,
				   Array1D<double>
				   rwork,
				   out int
				   info)
		{
			info = 0;
			LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
			int i = 0;
			int itemp = 0;
			int j = 0;
			int ma = 0;
			int mn = 0;
			int pvt = 0;
			double temp = 0;
			double temp2 = 0;
			double tol3z = 0;
			Complex<double> aii = Complex<double>.Zero;

			int lda = matrix.LeadingDimension;

			info = 0;
			if (rowCount < 0)
			{
				info = -1;
			}
			else if (columnCount < 0) {
				info = -2;
			} else if (lda < System.Math.Max(1, rowCount)) {
				info = -4;
			}
			if (info != 0) {
				ManagedLapack.EG("ZGEQPF", -info);
				return;
			}

			mn = System.Math.Min(rowCount, columnCount);
			// Threshold for the norm downdate below: when the updated squared ratio falls to this
			// value or lower, too much cancellation has occurred and the norm is recomputed from
			// scratch.
			tol3z = System.Math.Sqrt(O('E'));

			itemp = 0;
			// Packs the fixed columns to the front. Example: pivots {0,5,0,3} becomes {2,4,3,1},
			// so positions 0 and 1 now hold original columns 1 and 3 (0-based), and itemp ends at
			// 1.
			for (i = 0; i < columnCount; i++) {
				if (pivots[i] != 0) {
				// Exchange columns i and itemp
						if (i != itemp)
						{
							ops.Swap(rowCount, matrix.Column(i), matrix.Column(itemp));
							pivots[i] = pivots[itemp];
							pivots[itemp] = i+1;
						}
						else
						{
							pivots[i] = i+1;
						}
						itemp = itemp+1;
					}
					else
					{
						pivots[i] = i+1;
					}
				
			}
			// itemp is now the number of fixed columns minus one, or -1 when there are none.
			itemp = itemp-1;

			// The fixed columns are factored as one block with no pivoting among them, and the
			// remaining columns then receive the conjugate transpose of those reflectors applied
			// from the left.
			if (itemp+1 > 0) {
			// Compute factorization
				ma = System.Math.Min(itemp+1, rowCount);
				V(rowCount, ma, matrix, tau, work, out info);
				if (ma < columnCount)
				{
					O(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, rowCount, columnCount-ma, ma, matrix, tau, matrix.From(0, ma), work, out info);
				}
			}
			if (itemp+1 < mn) {
			// Initialize partials column norms.
				for (i = itemp+1; i < columnCount; i++)
				{
					// Free columns get norms over the rows below the fixed block only, because the
					// rows above are already final; the copy in rwork[columnCount+i] is the
					// reference used to detect cancellation.
					rwork[i] = ops.TwoNorm(rowCount-itemp-1, matrix.ColumnFrom(itemp+1, i));
					rwork[columnCount+i] = rwork[i];
				}
				// Compute factorization
				for (i = itemp+1; i < mn; i++) {
					// Row i is read later as row[j] when each remaining column norm is downdated.
					ArraySlice<Complex<double>> row = matrix.Row(i);
					// Determine the pivot column
					pvt = i + CoreImplementations<double>.LinearAlgebra.AbsoluteMaxIndex(columnCount-i, rwork.From(i));
					// Perform column pivoting
					if (pvt != i) {
						// Both stored norms travel with the swapped column, so rwork stays aligned
						// with the matrix columns.
						ops.Swap(rowCount, matrix.Column(pvt), matrix.Column(i));
						itemp = pivots[pvt]-1;
						pivots[pvt] = pivots[i];
						pivots[i] = itemp+1;
						rwork[pvt] = rwork[i];
						rwork[columnCount+pvt] = rwork[columnCount+i];
					}
					// Compute Householder reflection to reduce the leading
      					// column of A(K-1:M,K-1:N) 
					aii = matrix[i,i];
					// The diagonal value goes in through aii by reference and is written back
					// afterwards; tau[i] is written straight into tau's backing array through
					// GetIndex.
					V(rowCount-i, ref aii, matrix.ColumnFrom(System.Math.Min(i+2, rowCount)-1, i), out tau.Values[tau.GetIndex(i)]);
					matrix[i, i] = aii;
					if (i+1 < columnCount) {
						// Apply H(K-1)' to A(K-1:M,K:N) from the left.
						aii = matrix[i,i];
						// Setting the diagonal to one lets the column slice from row i serve as
						// the full reflector vector during the update; the true diagonal is put
						// back right after.
						matrix[i,i] = new Complex<double>(1);
						O(MatrixOperationSide.Left, rowCount-i, columnCount-i-1, matrix.ColumnFrom(i,i), Complex<double>.Conjugate(tau[i]), matrix.From(i,i+1), work);
						matrix[i,i] = aii;
					}

					// Update partial column norms
					for (j = i+1; j < columnCount; j++)
					{
						if (rwork[j] != 0)
						{
							// Removes row i's contribution from column j's norm. Example: norm 5
							// and |A(i,j)| = 3 give temp = 1 - 0.36 = 0.64, so the new norm is 5 *
							// 0.8 = 4. temp is clipped at zero so rounding cannot make the square
							// root negative.
							temp = Complex<double>.Abs(row[j])/rwork[j];
							temp = System.Math.Max(0, (1+temp)*(1-temp));
							// Computing 2nd power
							temp2 = temp * Elementary.Pow(rwork[j] / rwork[columnCount+j], 2);
							if (temp2 <= tol3z)
							{
								// On the last row nothing remains below, so both stored norms drop
								// to zero and the column is skipped from then on by the check on
								// rwork[j].
								if (rowCount-i-1 > 0)
								{
									rwork[j] = ops.TwoNorm(rowCount-i-1, matrix.ColumnFrom(i+1, j));
									rwork[columnCount+j] = rwork[j];
								}
								else
								{
									rwork[j] = 0;
									rwork[columnCount+j] = 0;
								}
							}
							else
							{
								rwork[j] *= System.Math.Sqrt(temp);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Unblocked RQ factorization. It walks rows from the bottom up and builds one reflector
		/// per row from that row's leading part, storing its scalar in tau[i]. R is left in the
		/// trailing upper triangle, and the reflector vectors sit to the left of it in their rows.
		/// </summary>
		public static void AB(int rowCount, int columnCount, Array2D<Complex<double>> matrix, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, out int info)
		{
			Complex<double> alpha = Complex<double>.Zero;

			int i = 0;
			int k = 0;

			int lda = matrix.LeadingDimension;

			info = 0;
			if (rowCount < 0)
			{
				info = -1;
			}
			else if (columnCount < 0) {
				info = -2;
			} else if (lda < System.Math.Max(1, rowCount)) {
				info = -4;
			}
			if (info != 0) {
				ManagedLapack.EG("ZGERQ2", -info
					    );
				return;
			}

			k = System.Math.Min(rowCount, columnCount);
			// Example: rowCount 3 and columnCount 5 give k = 3, so rows 2, 1, 0 are processed with
			// their diagonal in columns 4, 3, 2.
			for (i = k-1; i >= 0; i--) {
			// Generate elementary reflector H(k) to annihilate
			// A(m-k,1:n-k+1) on entry stored in A(m-k,1:n-k+1).
				egy(columnCount-k+i+1, matrix.Row(rowCount-k+i));
				alpha = matrix[rowCount-k+i, columnCount-k+i];
				V(columnCount-k+i+1, ref alpha, matrix.Row(rowCount-k+i), out tau.Values[tau.GetIndex(i)]);
				// The diagonal is set to one while the row is used as the reflector on the rows
				// above, then replaced by alpha, which V returned by reference.
				matrix[rowCount-k+i, columnCount-k+i] = Complex<double>.One;
				// Apply H(k) to A(1:m-k,1:n-k+1) from the right
				O(MatrixOperationSide.Right, rowCount-k+i, columnCount-k+i+1, matrix.Row(rowCount-k+i), tau[i], matrix, work);
				matrix[rowCount-k+i, columnCount-k+i] = alpha;
				egy(columnCount-k+i, matrix.Row(rowCount-k+i));
			}
		}
		/// <summary>
		/// Estimates the reciprocal condition number of a band matrix from the LU produced by Z or
		/// the band AB. anorm must be the chosen norm of the original matrix. work needs 2*order
		/// entries, since the estimator keeps its own vector at work.From(order).
		/// </summary>
		public static void O(MatrixNorm norm,
				   int
				   order,
				   int
				   lowerBandwidth,
				   int
				   upperBandwidth,
				   Array2D<Complex<double>>
				   band,
				   Array1D<int>
				   pivots,
				   double
				   anorm,
				   out double
				   rcond,
				   Array1D<Complex<double>>
				   work,
				   Array1D<double>
				   rwork,
				   out int
				   info)
		{
			LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
			System.Func<Complex<double>, double> absoluteValue = value => Complex<double>.Abs(value);
			rcond = 0;
			info = 0;

			bool lnoti = false;
			bool onenrm = false;
			MatrixNorm normin = MatrixNorm.OneNorm;
			int ix = 0;
			int j = 0;
			int jp = 0;
			int kase = 0;
			int kase1 = 0;
			int kd = 0;
			int lm = 0;
			double ainvnm = 0;
			double scale = 0;
			double smlnum = 0;
			Complex<double> temp = Complex<double>.Zero;

			Array1D<int> isave = new Array1D<int>(3);

			int ldab = band.LeadingDimension;

			info = 0;
			onenrm = norm == MatrixNorm.OneNorm || norm == MatrixNorm.OneNorm;
			if (!onenrm && norm != MatrixNorm.InfinityNorm) {
				info = -1;
			} else if (order < 0) {
				info = -2;
			} else if (lowerBandwidth < 0) {
				info = -3;
			} else if (upperBandwidth < 0) {
				info = -4;
			} else if (ldab < 2*lowerBandwidth + upperBandwidth + 1) {
				info = -6;
			} else if (anorm < 0) {
				info = -8;
			}
			if (info != 0) {
				ManagedLapack.EG("ZGBCON", -info);
				return;
			}

			rcond = 0;
			// An empty matrix gets rcond 1; a zero anorm returns the 0 already set.
			if (order == 0) {
				rcond = 1;
				return;
			}
			if (anorm == 0) {
				return;
			}

			smlnum = O('S');
			ainvnm = 0;
			normin = MatrixNorm.OneNorm;
			if (onenrm) {
				// kase1 picks which kase value the estimator answers with inv(A) rather than its
				// conjugate transpose: 1 for the one-norm, 2 for the infinity norm.
				kase1 = 1;
			}
			else
			{
				kase1 = 2;
			}

			// In the factored layout the diagonal sits at band row lowerBandwidth+upperBandwidth,
			// so kd indexes the first multiplier below it.
			kd = lowerBandwidth + upperBandwidth + 1;
			lnoti = lowerBandwidth > 0;

			kase = 0;

while (true) {
   // Reverse communication: ainvnm, kase and isave carry the estimator's state between calls, so
   // they must not be changed inside the loop; kase 0 ends the loop.
   O(order, work.From(order), work, ref ainvnm, ref kase, isave);

   // Quit if estimator steps are done
   if (kase == 0) {
       break;
   }

   if (kase == kase1) {
           // Multiply by inv(L)
      if (lnoti) {
          // Applies inv(L) step by step: interchange first, then subtract column j's multipliers.
          // Example: order 5, lowerBandwidth 2, j = 3 gives lm = min(2, 1) = 1.
          for (j = 0; j <= order - 2; j++) {
            // Compute lm = min(kl, n-j-1) 
            lm = System.Math.Min(lowerBandwidth, order - j - 1);
              jp = pivots[j] - 1;
              temp = work[jp];
              // Apply row interchanges to the right hand side
              if (jp != j)
              {
                  work[jp] = work[j];
                  work[j] = temp;
              }

              ops.MultiplyAndAddInPlace(lm, -temp, band.ColumnFrom(kd, j), work.From(j + 1));
          }

      }

      // Multiply by inv(U)  
      O(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, normin, order, lowerBandwidth + upperBandwidth, band, work, out scale, rwork, out info);
  }
  else {
      // Solve A'*x = b

      // Multiply by inv(U')

      O(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, normin, order, lowerBandwidth + upperBandwidth, band, work, out scale, rwork, out info);

      // Multiply by inv(L')
      if (lnoti) {
          for (j = order - 2; j >= 0; j--) {
              lm = System.Math.Min(lowerBandwidth, order - j - 1);

              // Compute the conjugate transpose of the
              // dot product
              work[j] = work[j] - ops.ConjugateDotProduct(lm, band.ColumnFrom(kd, j), work.From(j + 1));

              // For the conjugate-transposed L, the order of the forward pass is reversed: j runs
              // downward and the interchange comes after the dot product.
              jp = pivots[j]-1;
              if (jp != j) {
                  temp = work[jp];
                  work[jp] = work[j];
                  work[j] = temp;
              }
          }
      }
  }
  // Divide X by 1/SCALE if doing so will not cause overflow
  normin = MatrixNorm.OneNorm;
  // If rescaling would overflow, or scale is zero, the method returns early and rcond stays 0.
  if (scale != 1) {
      ix = ops.AbsoluteMaxIndex(order, work);
      if (scale < absoluteValue(work[ix]) * smlnum || scale == 0)
      {
          return;
      }

      O(order, scale, work);
  }
}

          // Example: anorm 10 and ainvnm 50 give rcond = 1/50/10 = 0.002.
          if (ainvnm != 0) {
              rcond = 1 / ainvnm / anorm;
          }
		}
		/// <summary>
		/// Unblocked band LU with partial pivoting. A(i,j) is stored at band[kv+1+i-j, j], with the
		/// diagonal at row kv+1 = lowerBandwidth+upperBandwidth. The top lowerBandwidth rows are
		/// room for fill-in from interchanges. A zero pivot sets info to its 1-based column once,
		/// and factoring continues.
		/// </summary>
		public static void Z(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, Array2D<Complex<double>> band, Array1D<int> pivots, out int info)
		{
			info = 0;
			LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
			int j = 0;
			int jp = 0;
			int ju = 0;
			int km = 0;
			int kv = 0;
			int ldab = band.LeadingDimension;

			kv = upperBandwidth+lowerBandwidth-1;
			info = 0;
			if (rowCount < 0)
			{
				info = -1;
			}
			else if (columnCount < 0) {
				info = -2;
			} else if (lowerBandwidth < 0) {
				info = -3;
			} else if (upperBandwidth < 0) {
				info = -4;
			} else if (ldab < lowerBandwidth+kv+2) {
				info = -6;
			}
			if (info != 0) {
				ManagedLapack.EG("ZGBTF2", -info);
				return;
			}

			if (rowCount == 0 || columnCount == 0) {
				return;
			}

			j = (upperBandwidth) + 1;
			// Clears the fill-in rows of columns upperBandwidth+1 to kv, which the per-step
			// clearing below never reaches. Example: lowerBandwidth 2 and upperBandwidth 1 give kv
			// 2, so only column 2 is touched, with one entry at band row 1.
			while (j < System.Math.Min(kv+1, columnCount)) {
				Array1D<Complex<double>> column = band.Column(j);
				JX.O(lowerBandwidth-(kv-j)-1, Complex<double>.Zero, column.From(kv-j+1));
				++j;
			}
			ju = 1;
			for (j = 0; j < System.Math.Min(rowCount, columnCount); j++) {
				// Set fill-in elements in column J+KV to zero
				if (j+kv+2 <= columnCount) {
					// Column j+kv+1 first becomes reachable by fill-in at this step, so its top
					// lowerBandwidth rows are cleared before use.
					JX.O<Complex<double>>(lowerBandwidth, Complex<double>.Zero, band.Column(j+kv+1));
				}
				// Find pivot and test for singularity
				km = System.Math.Min(lowerBandwidth, rowCount-j-1);
				// jp is the 1-based offset of the largest entry at or below the diagonal; pivots
				// stores the 1-based row. Example: j = 4 and jp = 2 give pivots[4] = 6, meaning
				// 0-based row 5.
				jp = ops.AbsoluteMaxIndex(km + 1, band.ColumnFrom(kv + 1, j)) + 1;
				pivots[j] = jp + j;
				if (band[kv + jp, j] != Complex<double>.Zero) {
					// Update the upper triangle of U
					ju = System.Math.Max(ju, System.Math.Min(j+upperBandwidth+jp, columnCount));
					if (jp != 1) {
						// Stepping by ldab-1 moves one column right and one band row up, which
						// stays on the same row of A, so these vectors are matrix rows.
						ops.Swap(ju-j, band.VectorFrom(kv+jp, j, ldab-1), band.VectorFrom(kv+1, j, ldab-1));
					}
					if (km > 0) {
						// Multipliers are the subdiagonal entries divided by the pivot; the
						// rank-one update then applies them only to columns j+1 to ju-1.
						ops.MultiplyInPlace(km, Mathematics.Generic.ComplexDoubleOperations.Divide(Complex<double>.One, band[kv+1, j]), band.ColumnFrom(kv+2, j));
						if (ju > j+1) {
							ops.RankUpdate(km, ju-j-1, -Complex<double>.One, band.ColumnFrom(kv+2, j), band.VectorFrom(kv, j+1, ldab-1), band.From(kv+1, j+1, ldab-1));
						}
					}
				}
				else {
					if (info == 0) {
						info = j+1;
					}
				}
			}
		}
		/// <summary>
		/// Blocked band LU with the same layout, pivots and info rules as Z. Panels of nb columns
		/// are factored within the band. The rows that spill past the band storage are kept in the
		/// two 64-column work arrays for the duration of each panel.
		/// </summary>
		public static void AB(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, Array2D<Complex<double>> band, Array1D<int> pivots, out int info)
		{
			info = 0;
			LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
			int i = 0;
			int i2 = 0;
			int i3 = 0;
			int ii = 0;
			int ip = 0;
			int j = 0;
			int j2 = 0;
			int j3 = 0;
			int jb = 0;
			int jj = 0;
			int jm = 0;
			int jp = 0;
			int ju = 0;
			int k2 = 0;
			int km = 0;
			int kv = 0;
			int nb = 0;
			int nw = 0;
			Complex<double> temp = Complex<double>.Zero;
			// The work arrays are 65 by 64, which is why nb is capped at 64.
			Array2D<Complex<double>> work13 = new Array2D<Complex<double>>(65, 64);
			Array2D<Complex<double>> work31 = new Array2D<Complex<double>>(65, 64);

			int ldab = band.LeadingDimension;

			kv = upperBandwidth+lowerBandwidth-1;
			info = 0;
			if (rowCount < 0)
			{
				info = -1;
			}
			else if (columnCount < 0) {
				info = -2;
			} else if (lowerBandwidth < 0) {
				info = -3;
			} else if (upperBandwidth < 0) {
				info = -4;
			} else if (ldab < lowerBandwidth+kv+2) {
				info = -6;
			}
			if (info != 0) {
				ManagedLapack.EG("ZGBTRF", -info);
				return;
			}

			if (rowCount == 0 || columnCount == 0) {
				return;
			}

			// The block size is looked up through Z and capped. The blocked path needs 1 < nb <=
			// lowerBandwidth; otherwise Z does the whole factorization.
			nb = Z(1, "ZGBTRF", " ", rowCount, columnCount, lowerBandwidth, upperBandwidth);
			nb = System.Math.Min(nb, 64);
			if (nb <= 1 || nb > lowerBandwidth) {
				Z(rowCount, columnCount, lowerBandwidth, upperBandwidth, band, pivots, out info);
			}
			else {
			// Use blocked code initialize TU to zero
				for (j = 0; j < nb; j++) {
					// Zeroes the strictly upper part of work13 and then the strictly lower part of
					// work31; the later copies only fill the other parts.
					Array1D<Complex<double>> column = work13.Column(j);
					JX.O(j, Complex<double>.Zero, column);
				}
				for (j = 0; j < nb; j++) {
					Array1D<Complex<double>> column = work31.Column(j);
					JX.O(nb-j-1, Complex<double>.Zero, column.From(j+1));
				}
				for (j = upperBandwidth+1; j < System.Math.Min(kv+1, columnCount); j++) {
					Array1D<Complex<double>> column = band.Column(j);
					JX.O(lowerBandwidth-(kv-j)-1, Complex<double>.Zero, column.From(kv-j+1));
				}
				//
				//Gaussian elimination with partial pivoting
				//
				
				ju = 1;
				j = 0;
				while (nb > 0 ? j <= System.Math.Min(rowCount, columnCount) - 1 : j >= System.Math.Min(rowCount, columnCount) - 1) {
					// jb is the panel width, i2 the rows of the A21 block still inside the band,
					// and i3 the rows of A31 below them. Example: 100 by 100, lowerBandwidth 8, nb
					// 4, j 0 give jb 4, i2 4, i3 4.
					jb = System.Math.Min(nb, System.Math.Min(rowCount, columnCount) - j);
					i2 = System.Math.Min(lowerBandwidth-jb, rowCount-j-jb);
					i3 = System.Math.Min(jb, rowCount-j-lowerBandwidth);
					// Factorize current block of columns
					for (jj = j; jj < j + jb; jj++) {
						// Set fill-in elements in column J+KV to zero
						if (jj+kv+2 <= columnCount) {
							JX.O<Complex<double>>(lowerBandwidth, Complex<double>.Zero, band.Column(jj+kv+1));
						}
						// Find pivot and test for singularity KM is the number
						// of sub diagonal elements in the current column.
						km = System.Math.Min(lowerBandwidth, rowCount-jj-1);
						jp = ops.AbsoluteMaxIndex(km + 1, band.ColumnFrom(kv + 1, jj)) + 1;
						// The pivot is stored relative to the panel start j here and made global
						// only after the interchanges for the columns on the right are applied.
						pivots[jj] = jp+jj-j;
						if (band[kv+jp, jj] != Complex<double>.Zero) {
						    // Update the upper triangle of U
						    ju = System.Math.Max(ju, System.Math.Min(jj+upperBandwidth+jp, columnCount));
						    // Interchange row j and row is
						    if (jp != 1) {
						            // IF (IS+J-I.LE.KV+1+J-I-T) THEN
						            // ...the elements that have been swapped are within
						            // the first BA columns of the array.
						            if (jp+jj<j+lowerBandwidth+1) {
						                // The pivot row falls inside the band for every panel
						                // column, so the whole panel row is swapped in place,
						                // including multipliers already computed.
						                ops.Swap(jb, band.VectorFrom(kv+jj-j+1, j, ldab-1), band.VectorFrom(kv+jp+jj-j, j, ldab-1));
						           } else {
						                // ...the elements that have been swapped will now
						                // become part of the upper triangular U.
						                ops.Swap(jj-j, band.VectorFrom(kv+jj-j+1, j, ldab-1), work31.Row(jp+jj-j-lowerBandwidth-1));
						                // The pivot row lies in the A31 region, so the part to the
						                // left of jj goes into the matching row of work31 and the
						                // rest is swapped within the band.
						                ops.Swap(j+jb-jj, band.VectorFrom(kv+1, jj, ldab-1), band.VectorFrom(kv+jp, jj, ldab-1));
						           }
						       }
						       // Compute multipliers
						       ops.MultiplyInPlace(km, Mathematics.Generic.ComplexDoubleOperations.Divide(Complex<double>.One, band[kv+1, jj]), band.ColumnFrom(kv+2, jj));
						       // Update trailing submatrix within the band
						       jm = System.Math.Min(ju, j+jb);
						       if (jm > jj+1) {
						           ops.RankUpdate(km, jm-jj-1, -Complex<double>.One, band.ColumnFrom(kv+2, jj), band.VectorFrom(kv, jj+1, ldab-1), band.From(kv+1, jj+1, ldab-1));
						       }
						   }
						   else {

						       // If pivot is zero, set INFO to the index of the pivot
						       // unless a zero pivot has already been found.
						       if (info == 0) {
						           info = jj+1;
						       }
						   }
						   // Copy current column of A31 into the work array
						   nw = System.Math.Min(jj-j+1, i3);
						   if (nw > 0) {
						       // The A31 entries of this column are copied into work31 for the
						       // trailing update and are copied back during reconstruction.
						       ops.Copy(nw, band.ColumnFrom(kv+lowerBandwidth-jj+j+1, jj), work31.Column(jj-j));
						   }
						}

						if (j+jb < columnCount) {
						// Apply the row interchanges to the columns on the right
						j2 = System.Math.Min(ju-j, kv+1) - jb;
						j3 = System.Math.Max(0, ju-j-kv-1);
						// Runs while the pivots are still panel-relative, which is why the global
						// adjustment comes after it.
						O(j2, band.From(kv-jb+1, j+jb, ldab-1), 1, jb, pivots.From(j), 1);
						// Adjust the pivot indices
						for (i = j; i < j+jb; i++) {
						    pivots[i] += j;
						}
						// Apply the interchanges to columns where elements were split up
						k2 = j+jb+j2;
						// The split columns are swapped entry by entry with the global pivots;
						// band row kv+ii-jj+1 is row ii of A in column jj.
						for (i = 0; i < j3; i++) {
						    jj = k2+i;
						    for (ii = j+i; ii < j+jb; ii++) {
						        ip = pivots[ii];
						        if (ip != ii+1) {
						        temp = band[kv+ii-jj+1, jj];
						        band[kv+ii-jj+1, jj] = band[kv+ip-jj, jj];
						        band[kv+ip-jj, jj] = temp;
						        }
						    }
						}

						// Forms U12 with the unit lower L11, then subtracts L21*U12 from A22 and
						// work31*U12 from A32.
						if (j2 > 0) {
						// Solve the system A(J:J+K-1, J:J+K-1)*X = B(J:J+K-1, J+K:J+K+U-1)
						ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, jb, j2, Complex<double>.One, band.From(kv+1, j, ldab-1), band.From(kv-jb+1, j+jb, ldab-1));
						// Update the trailing submatrices
						if (i2>0) {
						        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, i2, j2, jb, -Complex<double>.One, band.From(kv+jb+1, j, ldab-1), band.From(kv-jb+1, j+jb, ldab-1), Complex<double>.One, band.From(kv+1, j+jb, ldab-1));
						   }
						   if (i3 > 0) {
						       ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, i3, j2, jb, -Complex<double>.One, work31, band.From(kv-jb+1, j+jb, ldab-1), Complex<double>.One, band.From(kv+lowerBandwidth-jb+1, j+jb, ldab-1));
						   }
						}

						   // Column j+kv+1+jj holds the A13 entry of row j+ii at band row ii-jj.
						   // The lower triangle is copied into work13, solved and used for
						   // updates, then copied back.
						   if (j3 > 0) {
						// Save copy of the right hand side
						       for (jj = 0; jj < j3; jj++) {
						           Array1D<Complex<double>> column = work13.Column(jj);
						           for (ii = jj; ii < jb; ii++) {
						               column[ii] = band[ii-jj, jj+j+kv+1];
						           }
						       }
						// Solve trangular equation
						       ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, jb, j3, Complex<double>.One, band.From(kv+1, j, ldab-1), work13);
						// Update the trailing submatrices
						       if (i2 > 0) {
						           ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, i2, j3, jb, -Complex<double>.One, band.From(kv+jb+1, j, ldab-1), work13, Complex<double>.One, band.From(jb, j+kv+1, ldab-1));
						       }

						       if (i3 > 0) {
						           ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, i3, j3, jb, -Complex<double>.One, work31, work13, Complex<double>.One, band.From(lowerBandwidth, j+kv+1, ldab-1));
						       }

						// Restore spilt up elements
						       for (jj = 0; jj < j3; jj++) {
						           Array1D<Complex<double>> column = work13.Column(jj);
						           for (ii = jj; ii < jb; ii++) {
						               band[ii-jj, jj+j+kv+1] = column[ii];
						           }
						       }
						   }
						} else {
						// Adjust the pivot indices
						   for (i = j; i < j+jb; i++) {
						       // With no columns to the right, only the pivots need to become
						       // global.
						       pivots[i] += j;
						   }
						}
						// Reconstruct submatrix of A due to separation of rows
						for (jj = j+jb-1; jj >= j; jj--) {
						    // Adding j earlier turned pivots[jj] into jp+jj, so subtracting jj
						    // recovers the same offset found during the search.
						    jp = pivots[jj] - jj;
						    if (jp != 1) {
						        if (jp+jj<j+lowerBandwidth+1) {
						            // Interchange is within the first BA columns
						            // of the array. 
						            ops.Swap(jj-j, band.VectorFrom(kv+jj-j+1, j, ldab-1), band.VectorFrom(kv+jp+jj-j, j, ldab-1));
						        }
						        else {
						            ops.Swap(jj-j, band.VectorFrom(kv+jj-j+1, j, ldab-1), work31.Row(jp+jj-j-lowerBandwidth-1));
						        }
						    }
						    nw = System.Math.Min(i3, jj-j+1);
						    if (nw > 0) {
						        // Puts the A31 part of the column back from work31 into the band.
						        ops.Copy(nw, work31.Column(jj-j), band.ColumnFrom(kv+lowerBandwidth-jj+j+1, jj));
						    }
						}
						j += nb;
				}
			}
		}
		/// <summary>
		/// Solves A*X = B, A^T*X = B or A^H*X = B with the band LU from Z or the band AB,
		/// overwriting rhs with X. Any other trans value gives info -1.
		/// </summary>
		public static void V(TransposeOperation trans, int order, int lowerBandwidth, int upperBandwidth, int rhsCount, Array2D<Complex<double>> band, Array1D<int> pivots, Array2D<Complex<double>> rhs, out int info)
		{
			info = 0;
			LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
			bool lnoti = false;
			bool notran = false;

			int i = 0;
			int j = 0;
			int kd = 0;
			int l = 0;
			int lm = 0;

			int ldab = band.LeadingDimension;
			int ldb = rhs.LeadingDimension;

			info = 0;
			notran = trans == TransposeOperation.None;
			if (!notran) {
				if (trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose) {
					info = -1;
				}
			}
			if (info == 0)
			{
				if (order < 0)
				{
					info = -2;
				}
				else if (lowerBandwidth < 0) {
					info = -3;
				} else if (upperBandwidth < 0) {
					info = -4;
				} else if (rhsCount < 0) {
					info = -5;
				} else if (ldab < 2 * lowerBandwidth + upperBandwidth + 1) {
					info = -7;
				} else if (ldb < System.Math.Max(1, order)) {
					info = -10;
				}
			}
			if (info != 0) {
				ManagedLapack.EG("ZGBTRS", -info);
				return;
			}

			if (order == 0 || rhsCount == 0) {
				return;
			}

			kd = upperBandwidth+lowerBandwidth+1;
			lnoti = lowerBandwidth > 0;

			// Solve A*X = B or A' * X = B
			if (notran) {
			// Solve A*X = B
			  if (lnoti) {
				  // Forward pass with L: swap row j with its pivot row, then remove column j's
				  // multipliers times row j from the lm rows below.
				  for (j = 0; j <= order-2; j++) {
            			// Compute lm = min(kl, n-j-1)
            			lm = System.Math.Min(lowerBandwidth, order-j-1);
					l = pivots[j] - 1;
					// Apply row interchanges to the right hand side
					if (l != j) {
						ops.Swap(rhsCount, rhs.Row(l), rhs.Row(j));
					}

					// L is a product of transformations and permutations

					// Perform rank-1 update
					ops.RankUpdate(lm, rhsCount, -Complex<double>.One, band.ColumnFrom(kd,j), rhs.Row(j), rhs.From(j+1,0));
				}
			  }
			// Solve U*X = B
			  for (i = 0; i < rhsCount; i++) {
				// U is solved with lowerBandwidth+upperBandwidth superdiagonals, because
				// interchanges widen it by lowerBandwidth.
				ops.BandTriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, order, lowerBandwidth+upperBandwidth, band, rhs.Column(i));
			  }
			} else if (trans == TransposeOperation.Transpose) {
			// Solve A' * X = B'
			   for (i = 0; i < rhsCount; i++) {
				// The transposed cases run in reverse: the triangular solve first, then L's
				// columns from the last down, updating row j before undoing its interchange.
				ops.BandTriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, order, upperBandwidth+lowerBandwidth, band, rhs.Column(i));
			   }
			   if (lnoti) {
			      for (j = order-2; j >= 0; j--) {
			         lm = System.Math.Min(lowerBandwidth, order-j-1);
			         ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, lm, rhsCount, -Complex<double>.One, rhs.From(j+1, 0), band.ColumnFrom(kd,j), Complex<double>.One, rhs.Row(j));
			         l = pivots[j]-1;
			         if (l != j) {
			          ops.Swap(rhsCount, rhs.Row(l), rhs.Row(j));
			         }
			        }
			   }
			} else {
			// Solve A' * X = B'
			   for (i = 0; i < rhsCount; i++) {
			       ops.BandTriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, order, upperBandwidth+lowerBandwidth, band, rhs.Column(i));
			   }
			   if (lnoti) {
			     for (j = order-2; j >= 0; j--) {
			          lm = System.Math.Min(lowerBandwidth, order-j-1);
					
					// Conjugate the RHS
					egy(rhsCount, rhs.Row(j));
			          ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, lm, rhsCount, -Complex<double>.One, rhs.From(j+1,0), band.ColumnFrom(kd,j), Complex<double>.One, rhs.Row(j));
					// Uncojugate the RHS
					egy(rhsCount, rhs.Row(j));
			          // The interchange again follows the update, as in the plain transpose case.
			          l = pivots[j] - 1;
			          if (l != j) {
			               ops.Swap(rhsCount, rhs.Row(l), rhs.Row(j));
			          }
			     }
			   }
			}
		}
	}
}
