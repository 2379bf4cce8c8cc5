/*
 * Triangular and banded-triangular routines, generic over the element type T0. Two of them
 * estimate rcond from a matrix norm and a value inverseNorm that is refined in a loop. Two solve
 * triangular systems in place after checking the diagonal for exact zeros. One fills eigenvalue
 * arrays for a Hessenberg matrix, choosing helper overloads by size. Every routine validates its
 * arguments first, passes a failing code to ManagedLapack.GG with text from AF.O, and returns
 * early for n of zero; AF turns offsets into strings from a byte table loaded once from an
 * embedded resource.
 */
using System;
using System.Linq;
using System.Text;
using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics.LinearAlgebra;

using Extreme.Mathematics.Curves;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace A {
	internal partial class VE<T0> {
		/// <summary>
		/// Computes rcond for an n-by-n triangular matrix using the one norm or the infinity norm.
		/// On success rcond is (1/matrixNorm)/inverseNorm; it stays zero when the norm is not
		/// positive, when the loop is cut short, or when inverseNorm ends at zero. work is used in
		/// regions starting at 0, n and 2n, and iwork and isave carry state between loop passes.
		/// info returns a negative argument code, or else whatever the last solve left in it.
		/// </summary>
		public static void O(Extreme.Mathematics.MatrixNorm norm, Extreme.Mathematics.MatrixTriangle triangle, Extreme.Mathematics.MatrixDiagonal diagonal, int n, Extreme.Collections.Array2D<T0> matrix, out T0 rcond, Extreme.Collections.Array1D<T0> work, Extreme.Collections.Array1D<int> iwork, out int info) {
			rcond = Extreme.Mathematics.Operations<T0>.Zero;
			info = 0;

			bool nonUnit = false;
			bool oneNorm = false;
			bool upper = false;
			Extreme.Mathematics.MatrixNorm normIn = Extreme.Mathematics.MatrixNorm.OneNorm;
			int index = 0;
			int kase = 0;
			int kase1 = 0;
			T0 inverseNorm = Extreme.Mathematics.Operations<T0>.Zero;
			T0 matrixNorm = Extreme.Mathematics.Operations<T0>.Zero;
			T0 scale = Extreme.Mathematics.Operations<T0>.Zero;
			T0 smallNumber = Extreme.Mathematics.Operations<T0>.Zero;
			T0 maxAbs = Extreme.Mathematics.Operations<T0>.Zero;
			Extreme.Collections.Array1D<int> isave = new Extreme.Collections.Array1D<int>(3);
			int leadingDimension = matrix.LeadingDimension;
			info = 0;
			upper = triangle == Extreme.Mathematics.MatrixTriangle.Upper;
			oneNorm = norm == Extreme.Mathematics.MatrixNorm.OneNorm || norm == Extreme.Mathematics.MatrixNorm.OneNorm;
			nonUnit = diagonal == Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal;
			// The checks run in order, so only the first failing one sets info.
			if (!oneNorm && norm != Extreme.Mathematics.MatrixNorm.InfinityNorm)
				info = (-1);
			else if (!upper && triangle != Extreme.Mathematics.MatrixTriangle.Lower)
				info = (-2);
			else if (!nonUnit && diagonal != Extreme.Mathematics.MatrixDiagonal.UnitDiagonal)
				info = (-3);
			else if (n < 0)
				info = (-4);
			else if (leadingDimension < System.Math.Max(1, n))
				info = (-6);
			// The positive code goes to ManagedLapack.GG, and rcond stays zero if that call
			// returns; an empty matrix gets rcond one.
			if (info != 0)
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(3467), -info);
			else if (n == 0)
				rcond = Extreme.Mathematics.Operations<T0>.One;
			else {
				rcond = Extreme.Mathematics.Operations<T0>.Zero;
				// This threshold is the value cc gives for 'S' times max(1,n), so for n = 5 it is
				// five times that value.
				smallNumber = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(VE<T0>.cc('S'), Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(System.Math.Max(1, n)));
				// The norm uses the same norm, triangle and diagonal settings, with work as
				// scratch; a result that is not positive skips the loop and leaves rcond zero.
				matrixNorm = VE<T0>.O(norm, triangle, diagonal, n, n, matrix, work);
				if (Extreme.Mathematics.Operations<T0>.GreaterThan.Invoke(matrixNorm, Extreme.Mathematics.Operations<T0>.Zero)) {
					inverseNorm = Extreme.Mathematics.Operations<T0>.Zero;
					normIn = Extreme.Mathematics.MatrixNorm.OneNorm;
					// kase1 decides which returned kase means an untransposed solve: 1 for the one
					// norm, 2 for the infinity norm; the other value triggers the transposed
					// solve.
					if (oneNorm) {
						kase1 = 1;
					} else {
						kase1 = 2;
					}
					kase = 0;

					// Each pass hands work.From(n), work, iwork, inverseNorm, kase and isave to
					// the seven-argument O, and the loop ends only when kase comes back zero.
					// isave is allocated once, outside the loop, so its contents carry from one
					// pass to the next.
					while (true) {
						VE<T0>.O(n, work.From(n), work, iwork, ref inverseNorm, ref kase, isave);
						if (kase == 0) {
							break;
						}

						// Multiply by inv(A) or inv(A').
						if (kase == kase1) {
							// The solve works in place on the first n entries of work, uses the
							// region from 2n as scratch, returns scale and overwrites info.
							VE<T0>.O(triangle, Extreme.Mathematics.TransposeOperation.None, diagonal, normIn, n, matrix, work, out scale, work.From(2 * n), out info);
						} else {
							VE<T0>.O(triangle, Extreme.Mathematics.TransposeOperation.Transpose, diagonal, normIn, n, matrix, work, out scale, work.From(2 * n), out info);
						}
						normIn = Extreme.Mathematics.MatrixNorm.OneNorm;
						// A scale other than one is compared with the largest entry magnitude
						// times smallNumber. With maxAbs 1e10 and smallNumber 1e-300, any scale
						// below 1e-290, or exactly zero, returns at once with rcond zero;
						// otherwise work is passed with scale to the three-argument O.
						if (Extreme.Mathematics.Operations<T0>.NotEqualTo.Invoke(scale, Extreme.Mathematics.Operations<T0>.One)) {
							index = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra.AbsoluteMaxIndex(n, (Extreme.Collections.ArraySlice<T0>)work);
							maxAbs = Extreme.Mathematics.Operations<T0>.Abs.Invoke(work[index]);
							if (Extreme.Mathematics.Operations<T0>.LessThan.Invoke(scale, Extreme.Mathematics.Operations<T0>.Multiply.Invoke(maxAbs, smallNumber)) || Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(scale, Extreme.Mathematics.Operations<T0>.Zero)) {
								return;
							} else {
								VE<T0>.O(n, scale, (Extreme.Collections.ArraySlice<T0>)work);
							}
						}
					}
					// With matrixNorm 4 and inverseNorm 0.5, rcond is (1/4)/0.5 = 0.5.
					if (Extreme.Mathematics.Operations<T0>.NotEqualTo.Invoke(inverseNorm, Extreme.Mathematics.Operations<T0>.Zero)) {
						rcond = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.One, matrixNorm), inverseNorm);
					}
				}
			}
		}
		/// <summary>
		/// Solves a triangular system with rhsCount right-hand sides in place in rhs. For a
		/// non-unit diagonal, info returns the 1-based index of the first exactly zero diagonal
		/// entry, and rhs is left untouched.
		/// </summary>
		public static void V(Extreme.Mathematics.MatrixTriangle triangle, Extreme.Mathematics.TransposeOperation transpose, Extreme.Mathematics.MatrixDiagonal diagonal, int n, int rhsCount, Extreme.Collections.Array2D<T0> matrix, Extreme.Collections.Array2D<T0> rhs, out int info) {
			info = 0;
			bool nonUnit = false;
			int matrixLeadingDimension = matrix.LeadingDimension;
			int rhsLeadingDimension = rhs.LeadingDimension;

			info = 0;
			nonUnit = diagonal == Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal;
			// Any triangle other than Upper or Lower falls to default and sets -1; the remaining
			// checks run only for a valid triangle.
			switch (triangle) {
				default:
				info = (-1);
				break;
				case Extreme.Mathematics.MatrixTriangle.Upper:
				case Extreme.Mathematics.MatrixTriangle.Lower:
				if (transpose != Extreme.Mathematics.TransposeOperation.None && transpose != Extreme.Mathematics.TransposeOperation.Transpose && transpose != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
					info = (-2);
				else if (!nonUnit && diagonal != Extreme.Mathematics.MatrixDiagonal.UnitDiagonal)
					info = (-3);
				else if (n < 0)
					info = (-4);
				else if (rhsCount < 0)
					info = (-5);
				else if (matrixLeadingDimension < System.Math.Max(1, n))
					info = (-7);
				else if (rhsLeadingDimension < System.Math.Max(1, n))
					info = (-9);
				break;
			}

			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(3480), -info);
				return;
			}
			if (n == 0) {
				return;
			}
			if (nonUnit) {
				info = 1;
				// info doubles as the 1-based diagonal index, so a zero at matrix[2,2] returns
				// with info 3. If the loop finishes, info is n+1 until it is reset below.
				while (info <= n) {
					if (Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(matrix[info - 1, info - 1], Extreme.Mathematics.Operations<T0>.Zero)) {
						return;
					}
					info++;
				}
			}
			info = 0;
			// Solves from the left with multiplier one, overwriting rhs with the result.
			Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, triangle, transpose, diagonal, n, rhsCount, Extreme.Mathematics.Operations<T0>.One, matrix, rhs);
		}
		/// <summary>
		/// Band counterpart of the estimate above. The band array needs a leading dimension of at
		/// least bandWidth+1 rather than n, and both the norm and the solves take bandWidth; the
		/// loop, threshold and result formula are unchanged.
		/// </summary>
		public static void O(Extreme.Mathematics.MatrixNorm norm, Extreme.Mathematics.MatrixTriangle triangle, Extreme.Mathematics.MatrixDiagonal diagonal, int n, int bandWidth, Extreme.Collections.Array2D<T0> band, out T0 rcond, Extreme.Collections.Array1D<T0> work, Extreme.Collections.Array1D<int> iwork, out int info) {
			rcond = Extreme.Mathematics.Operations<T0>.Zero;
			info = 0;

			bool nonUnit = false;
			bool oneNorm = false;
			bool upper = false;
			Extreme.Mathematics.MatrixNorm normIn = Extreme.Mathematics.MatrixNorm.OneNorm;
			int index = 0;
			int kase = 0;
			int kase1 = 0;
			T0 inverseNorm = Extreme.Mathematics.Operations<T0>.Zero;
			T0 matrixNorm = Extreme.Mathematics.Operations<T0>.Zero;
			T0 scale = Extreme.Mathematics.Operations<T0>.Zero;
			T0 smallNumber = Extreme.Mathematics.Operations<T0>.Zero;
			T0 maxAbs = Extreme.Mathematics.Operations<T0>.Zero;
			Extreme.Collections.Array1D<int> isave = new Extreme.Collections.Array1D<int>(3);
			int leadingDimension = band.LeadingDimension;
			info = 0;
			upper = triangle == Extreme.Mathematics.MatrixTriangle.Upper;
			oneNorm = norm == Extreme.Mathematics.MatrixNorm.OneNorm || norm == Extreme.Mathematics.MatrixNorm.OneNorm;
			nonUnit = diagonal == Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal;
			if (!oneNorm && norm != Extreme.Mathematics.MatrixNorm.InfinityNorm)
				info = (-1);
			else if (!upper && triangle != Extreme.Mathematics.MatrixTriangle.Lower)
				info = (-2);
			else if (!nonUnit && diagonal != Extreme.Mathematics.MatrixDiagonal.UnitDiagonal)
				info = (-3);
			else if (n < 0)
				info = (-4);
			else if (bandWidth < 0)
				info = (-5);
			else if (leadingDimension < bandWidth + 1)
				info = (-7);
			if (info != 0)
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(3493), -info);
			else if (n == 0)
				rcond = Extreme.Mathematics.Operations<T0>.One;
			else {
				rcond = Extreme.Mathematics.Operations<T0>.Zero;
				smallNumber = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(VE<T0>.cc('S'), Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(System.Math.Max(1, n)));
				// matrixNorm comes from the band overload V, not from the dense O.
				matrixNorm = VE<T0>.V(norm, triangle, diagonal, n, bandWidth, band, work);
				if (Extreme.Mathematics.Operations<T0>.GreaterThan.Invoke(matrixNorm, Extreme.Mathematics.Operations<T0>.Zero)) {
					inverseNorm = Extreme.Mathematics.Operations<T0>.Zero;
					normIn = Extreme.Mathematics.MatrixNorm.OneNorm;
					if (oneNorm) {
						kase1 = 1;
					} else {
						kase1 = 2;
					}
					kase = 0;

					while (true) {
						VE<T0>.O(n, work.From(n), work, iwork, ref inverseNorm, ref kase, isave);
						if (kase == 0) {
							break;
						}

						// Multiply by inv(A) or inv(A').
						if (kase == kase1) {
							VE<T0>.O(triangle, Extreme.Mathematics.TransposeOperation.None, diagonal, normIn, n, bandWidth, band, work, out scale, work.From(2 * n), out info);
						} else {
							VE<T0>.O(triangle, Extreme.Mathematics.TransposeOperation.Transpose, diagonal, normIn, n, bandWidth, band, work, out scale, work.From(2 * n), out info);
						}
						normIn = Extreme.Mathematics.MatrixNorm.OneNorm;
						if (Extreme.Mathematics.Operations<T0>.NotEqualTo.Invoke(scale, Extreme.Mathematics.Operations<T0>.One)) {
							index = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra.AbsoluteMaxIndex(n, (Extreme.Collections.ArraySlice<T0>)work);
							maxAbs = Extreme.Mathematics.Operations<T0>.Abs.Invoke(work[index]);
							if (Extreme.Mathematics.Operations<T0>.LessThan.Invoke(scale, Extreme.Mathematics.Operations<T0>.Multiply.Invoke(maxAbs, smallNumber)) || Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(scale, Extreme.Mathematics.Operations<T0>.Zero)) {
								return;
							} else {
								VE<T0>.O(n, scale, (Extreme.Collections.ArraySlice<T0>)work);
							}
						}
					}
					if (Extreme.Mathematics.Operations<T0>.NotEqualTo.Invoke(inverseNorm, Extreme.Mathematics.Operations<T0>.Zero)) {
						rcond = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.One, matrixNorm), inverseNorm);
					}
				}
			}
		}
		/// <summary>
		/// Band counterpart of the triangular solve. It validates in the same order, then solves
		/// each column of rhs separately.
		/// </summary>
		public static void V(Extreme.Mathematics.MatrixTriangle triangle, Extreme.Mathematics.TransposeOperation transpose, Extreme.Mathematics.MatrixDiagonal diagonal, int n, int bandWidth, int rhsCount, Extreme.Collections.Array2D<T0> band, Extreme.Collections.Array2D<T0> rhs, out int info) {
			info = 0;
			bool nonUnit = false;
			bool upper = false;
			int column = 0;
			int bandLeadingDimension = band.LeadingDimension;
			int rhsLeadingDimension = rhs.LeadingDimension;

			info = 0;
			nonUnit = diagonal == Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal;
			upper = triangle == Extreme.Mathematics.MatrixTriangle.Upper;
			if (!upper && triangle != Extreme.Mathematics.MatrixTriangle.Lower)
				info = (-1);
			else if (transpose != Extreme.Mathematics.TransposeOperation.None && transpose != Extreme.Mathematics.TransposeOperation.Transpose && transpose != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
				info = (-2);
			else if (!nonUnit && diagonal != Extreme.Mathematics.MatrixDiagonal.UnitDiagonal)
				info = (-3);
			else if (n < 0)
				info = (-4);
			else if (bandWidth < 0)
				info = (-5);
			else if (rhsCount < 0)
				info = (-6);
			else if (bandLeadingDimension < bandWidth + 1)
				info = (-8);
			else if (rhsLeadingDimension < System.Math.Max(1, n))
				info = (-10);

			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(3506), -info);
				return;
			}
			if (n == 0) {
				return;
			}
			// The diagonal is read from row bandWidth for an upper band and from row 0 for a lower
			// band, so with bandWidth 2 and an upper triangle, band[2, j] is checked. A zero
			// returns with info set to its 1-based column.
			if (nonUnit) {
				if (upper) {
					info = 1;
					while (info <= n) {
						if (Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(band[bandWidth, info - 1], Extreme.Mathematics.Operations<T0>.Zero)) {
							return;
						}
						info++;
					}
				} else {
					info = 1;
					while (info <= n) {
						if (Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(band[0, info - 1], Extreme.Mathematics.Operations<T0>.Zero)) {
							return;
						}
						info++;
					}
				}
			}
			info = 0;
			// One in-place solve per right-hand-side column.
			for (column = 0; column < rhsCount; column++) {
				Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra.BandTriangularSolveInPlace(triangle, transpose, diagonal, n, bandWidth, band, (Extreme.Collections.ArraySlice<T0>)rhs.Column(column));
			}
		}
		/// <summary>
		/// Fills realParts and imaginaryParts for a Hessenberg matrix. Outside rows low..high
		/// (1-based) the values come straight from the diagonal; inside that range they come from
		/// helper overloads. The matrix and schurVectors may be overwritten when job is 'S' or
		/// compz is 'I' or 'V'. Size decides whether V (which takes work) or O (which does not)
		/// runs, with a fallback to V when O reports a positive info.
		/// </summary>
		public static void AB(char job, char compz, int n, int low, int high, Extreme.Collections.Array2D<T0> hessenberg, Extreme.Collections.Array1D<T0> realParts, Extreme.Collections.Array1D<T0> imaginaryParts, Extreme.Collections.Array2D<T0> schurVectors, Extreme.Collections.Array1D<T0> work, int workLength, out int info) {
			info = 0;
			// A fixed 49-by-49 scratch matrix and a 49-entry array, used only by the small-n
			// fallback.
			Extreme.Collections.Array2D<T0> localHessenberg = new Extreme.Collections.Array2D<T0>(49, 49);
			Extreme.Collections.Array1D<T0> localWork = new Extreme.Collections.Array1D<T0>(49);
			int i = 0;
			int bottom = 0;
			int minimumSize = 0;
			bool initializeVectors = false;
			bool workQuery = false;
			bool wantSchurForm = false;
			bool wantVectors = false;
			int hessenbergLeadingDimension = hessenberg.LeadingDimension;
			int vectorsLeadingDimension = schurVectors.LeadingDimension;
			// job must be 'E' or 'S', and compz must be 'N', 'I' or 'V'; any other value is
			// rejected below.
			wantSchurForm = job == 'S';
			initializeVectors = compz == 'I';
			wantVectors = initializeVectors || compz == 'V';
			// work[0] is set before validation, so even a rejected call reports max(1,n).
			work[0] = Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(System.Math.Max(1, n));
			// A workLength of -1 asks only for the work size, and the work-length check is skipped
			// for it.
			workQuery = workLength == -1;
			info = 0;
			if (job != 'E' && !wantSchurForm)
				info = (-1);
			else if (compz != 'N' && !wantVectors)
				info = (-2);
			else if (n < 0)
				info = (-3);
			else if (low < 1 || low > System.Math.Max(1, n))
				info = (-4);
			else if (high < System.Math.Min(low, n) || high > n)
				info = (-5);
			else if (hessenbergLeadingDimension < System.Math.Max(1, n))
				info = (-7);
			else if (vectorsLeadingDimension < 1 || wantVectors && vectorsLeadingDimension < System.Math.Max(1, n))
				info = (-11);
			else if (workLength < System.Math.Max(1, n) && !workQuery)
				info = (-13);

			if (info != 0) {
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(3519), -info);
				return;
			}
			if (n == 0) {
				return;
			}
			// A size query runs V and returns work[0] as the larger of max(1,n) and what V wrote,
			// without filling realParts.
			if (workQuery) {
				VE<T0>.V(wantSchurForm, wantVectors, n, low, high, hessenberg, realParts, imaginaryParts, low, high, schurVectors, work, workLength, out info);
				work[0] = Extreme.Mathematics.Math<T0>.Max(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(System.Math.Max(1, n)), work[0]);
				return;
			}
			// The bounds are 0-based: with low 3, high 5 and n 7, indices 0..1 and 5..6 copy their
			// diagonal entries with zero imaginary parts.
			for (i = 0; i <= low - 2; i++) {
				realParts[i] = hessenberg[i, i];
				imaginaryParts[i] = Extreme.Mathematics.Operations<T0>.Zero;
			}
			for (i = high; i < n; i++) {
				realParts[i] = hessenberg[i, i];
				imaginaryParts[i] = Extreme.Mathematics.Operations<T0>.Zero;
			}
			// For compz 'I', schurVectors is first passed to VE.O with values zero and one over
			// the full n-by-n block.
			if (initializeVectors) {
				VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, n, n, Extreme.Mathematics.Operations<T0>.Zero, Extreme.Mathematics.Operations<T0>.One, schurVectors);
			}
			// A one-row active block needs no helper: its single diagonal entry is the value.
			if (low == high) {
				realParts[low - 1] = hessenberg[low - 1, low - 1];
				imaginaryParts[low - 1] = Extreme.Mathematics.Operations<T0>.Zero;
				return;
			}
			// The crossover is the larger of 11 and what Z returns. Larger n goes straight to V
			// with work; smaller n goes to O.
			minimumSize = VE<T0>.Z(12, AF.O(3519), string.Concat(job.ToString(), compz.ToString()), n, low, high, workLength);
			minimumSize = System.Math.Max(11, minimumSize);
			if (n > minimumSize) {
				VE<T0>.V(wantSchurForm, wantVectors, n, low, high, hessenberg, realParts, imaginaryParts, low, high, schurVectors, work, workLength, out info);
			} else {
				VE<T0>.O(wantSchurForm, wantVectors, n, low, high, hessenberg, realParts, imaginaryParts, low, high, schurVectors, out info);
				// A positive info from O is passed to V as the upper row index of the block it
				// works on.
				if (info > 0) {
					bottom = info;
					// For n of 49 or more, V runs on hessenberg directly; otherwise the matrix is
					// copied into the 49-by-49 scratch, so V always sees at least that size.
					if (n >= 49) {
						VE<T0>.V(wantSchurForm, wantVectors, n, low, bottom, hessenberg, realParts, imaginaryParts, low, high, schurVectors, work, workLength, out info);
					} else {
						VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, n, n, hessenberg, localHessenberg);
						// This is the entry just below the copied block. The columns from n to 48
						// (19 of them for n = 30) are then passed to O with zero values before V
						// runs on all 49 rows using localWork.
						localHessenberg[n, n - 1] = Extreme.Mathematics.Operations<T0>.Zero;
						VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, 49, 49 - n, Extreme.Mathematics.Operations<T0>.Zero, Extreme.Mathematics.Operations<T0>.Zero, localHessenberg.From(0, n));
						VE<T0>.V(wantSchurForm, wantVectors, 49, low, bottom, localHessenberg, realParts, imaginaryParts, low, high, schurVectors, localWork, 49, out info);
						// The scratch result is copied back only when the Schur form is wanted or
						// V left a nonzero info.
						if (wantSchurForm || info != 0) {
							VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, n, n, localHessenberg, hessenberg);
						}
					}
				}
			}
			// The (n-2)-by-(n-2) lower block starting at row 2, column 0, below the first
			// subdiagonal, is passed to O with zero values; n of 2 or less has no such entries.
			if (wantSchurForm || info != 0) {
				if (n > 2) {
					VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Lower, n - 2, n - 2, Extreme.Mathematics.Operations<T0>.Zero, Extreme.Mathematics.Operations<T0>.Zero, hessenberg.From(2, 0));
				}
			}
			// Reports a work size of at least max(1,n), whichever path ran.
			work[0] = Extreme.Mathematics.Math<T0>.Max(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(System.Math.Max(1, n)), work[0]);
		}
	}
	/// <summary>
	/// Holds a byte table, loaded once from an embedded resource, and returns strings stored in it
	/// at given offsets.
	/// </summary>
	internal class AF {
		internal static readonly byte[] stringTable;
		static AF() {
			if (AF.stringTable == null) {
				// The resource name is kept as Base64 of UTF-8 bytes and decoded before lookup;
				// ZE.O receives 97 and the resource stream, and its result becomes the table.
				string text = "RXh0cmVtZS5OdW1lcmljcy5HZW5lcmljLk5ldDQwJA==";
				byte[] array = System.Convert.FromBase64String(text);
				text = System.Text.Encoding.UTF8.GetString(array, 0, array.Length);
				System.IO.Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
				AF.stringTable = ZE.O(97L, manifestResourceStream);
			}
		}
		/// <summary>
		/// Reads a length prefix at offset, then that many bytes as UTF-16 text. The top two bits
		/// of the first byte choose a one-, two- or four-byte prefix: a clear top bit gives 0..127
		/// directly, bits 10 give a 14-bit length, and bits 11 give a 30-bit length. For example,
		/// 0x81 0x02 gives 258 bytes, which is 129 characters.
		/// </summary>
		internal static string O(int offset) {
			int length = 0;
			if ((AF.stringTable[offset] & 128) == 0) {
				length = AF.stringTable[offset];
				offset++;
			} else if ((AF.stringTable[offset] & 64) == 0) {
				// Masking with -129 clears bit 7, and masking with -193 clears bits 7 and 6, so
				// the marker bits are stripped from the length.
				length = (AF.stringTable[offset] & -129) << 8;
				length |= AF.stringTable[offset + 1];
				offset += 2;
			} else {
				length = (AF.stringTable[offset] & -193) << 24;
				length |= AF.stringTable[offset + 1] << 16;
				length |= AF.stringTable[offset + 2] << 8;
				length |= AF.stringTable[offset + 3];
				offset += 4;
			}
			// A zero length returns the empty string without reading the table further.
			if (length < 1) {
				return string.Empty;
			}
			string result = System.Text.Encoding.Unicode.GetString(AF.stringTable, offset, length);
			// Interning makes repeated lookups of the same text return one shared string instance.
			return string.Intern(result);
		}
	}
}
