/*
 * Complex double-precision kernels for reducing a matrix to Schur form. The first O builds the
 * triangular factor of a block reflector from `count` elementary reflectors. The second O works on
 * a trailing window of a Hessenberg matrix: it decides which eigenvalues of that window can be
 * deflated, reports the rest as shifts and transforms the matrix and optional Schur vectors to
 * match. V returns a scaled first column of (H − s1·I)(H − s2·I) for a 2×2 or 3×3 leading block.
 * The three methods share no state, and each one that needs it fetches the library's
 * FullLinearAlgebra operations itself; the second O also answers a workspace query when workLength
 * is −1, which callers can issue before the real call.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
	partial class HY
	{

		/// <summary>
		/// Fills `factor` so that the reflectors can be applied as one block. 'F' builds an upper
		/// triangle from reflector 0 forward; any other direction builds a lower triangle from
		/// reflector count−1 backward. Storage 'C' reads each reflector from a column of
		/// `reflectors`, and any other value reads it from a row; `scalars` holds one scalar per
		/// reflector.
		/// </summary>
		public static void O(char direction, char storage, int order, int count, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<double>> reflectors, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> scalars, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<double>> factor)
		{
			Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> operations = Extreme.Mathematics.CoreImplementations<double>.FullLinearAlgebra;
			int index = 0;
			int inner = 0;
			int previousLast = 0;
			int last = 0;
			// With order zero, `factor` is left untouched.
			if (order == 0) {
				return;
			}
			if (direction == 'F') {
				previousLast = order;
				index = 0;
				for (; index < count; index++) {
					Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> factorColumn = factor.Column(index);
					Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> reflectorColumn = reflectors.Column(index);
					Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<double>> reflectorRow = reflectors.Row(index);
					// previousLast bounds the rows in which earlier reflectors can be nonzero, so
					// later products can stop there.
					previousLast = System.Math.Max(previousLast, index + 1);
					// A zero scalar makes that reflector the identity, so its whole column,
					// diagonal included, becomes zero.
					if (scalars[index] == Extreme.Mathematics.Complex<double>.Zero) {
						JX.O<Extreme.Mathematics.Complex<double>>(index + 1, Extreme.Mathematics.Complex<double>.Zero, factorColumn);
						inner = index + 1;
					}
					else {
						if (storage == 'C') {
							// Scans upward for the last nonzero entry below the reflector's head;
							// trailing zeros are dropped from the product. If all are zero, last
							// ends at index.
							last = order - 1;
							for (; last >= index + 1; last--) {
								if (reflectorColumn[last] != Extreme.Mathematics.Complex<double>.Zero) {
									break;
								}
							}
							inner = 0;
							// Row `index` of earlier reflectors meets this reflector's implicit
							// unit head, so those terms are formed directly before the
							// matrix–vector update adds the rows below.
							for (; inner < index; inner++) {
								factorColumn[inner] = - Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(scalars[index], Extreme.Mathematics.Complex<double>.Conjugate(reflectorRow[inner]))
								;
							}
							// Example: index 2, last 6, previousLast 5 gives inner = min(7,5) − 1
							// = 4, so the update covers only the 2 rows 3 and 4.
							inner = System.Math.Min(last + 1, previousLast) - 1;
							operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, inner - index, index, - scalars[index], reflectors.From(index + 1, 0), reflectors.ColumnFrom(index + 1, index), Extreme.Mathematics.Complex<double>.One, factor.Column(index));
						}
						else {
							last = order - 1;
							for (; last >= index + 1; last--) {
								if (reflectorRow[last] != Extreme.Mathematics.Complex<double>.Zero) {
									break;
								}
							}
							inner = 0;
							for (; inner < index; inner++) {
								factorColumn[inner] = - Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(scalars[index], reflectorColumn[inner])
								;
							}
							inner = System.Math.Min(last + 1, previousLast) - 1;
							operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, index, 1, inner - index, - scalars[index], reflectors.From(0, index + 1), reflectors.From(index, index + 1), Extreme.Mathematics.Complex<double>.One, factor.From(0, index));
						}
						// Multiplying by the already finished leading index×index triangle turns
						// the column into the new factor column. The diagonal is written only
						// afterwards, so this multiply never reads it.
						operations.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, index, factor, factor.Column(index));
						factor[index, index] = scalars[index];
						// The first reflector sets previousLast to its own extent, and later ones
						// can only widen it.
						if (index + 1 > 1) {
							previousLast = System.Math.Max(previousLast, last + 1);
						}
						else {
							previousLast = last + 1;
						}
					}
				}
				return;
			}
			// Backward case: reflector `index` has its unit head at position order − count +
			// index, and nonzeros are searched from the top instead.
			previousLast = 1;
			index = count - 1;
			for (; index >= 0; index--) {
				Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> factorColumn = factor.Column(index);
				Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> reflectorColumn = reflectors.Column(index);
				Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<double>> reflectorRow = reflectors.Row(index);
				if (scalars[index] == Extreme.Mathematics.Complex<double>.Zero) {
					// A zero scalar zeroes entries index..count−1 of the column.
					JX.O<Extreme.Mathematics.Complex<double>>(count - index, Extreme.Mathematics.Complex<double>.Zero, factorColumn.From(index));
					inner = count;
				}
				else {
					// The last reflector has no later reflectors to couple with, so only its
					// diagonal is set.
					if (index + 1 < count) {
						if (storage == 'C') {
							last = 0;
							for (; last < index; last++) {
								if (reflectorColumn[last] != Extreme.Mathematics.Complex<double>.Zero) {
									break;
								}
							}
							inner = index + 1;
							for (; inner < count; inner++) {
								factorColumn[inner] = - Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(scalars[index], Extreme.Mathematics.Complex<double>.Conjugate(reflectors[order - count + index, inner]))
								;
							}
							// This gives the first row that both this reflector and the later ones
							// can have nonzero, mirroring the forward min.
							inner = System.Math.Max(last + 1, previousLast) - 1;
							operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, order - count + index - inner, count - index - 1, - scalars[index], reflectors.From(inner, index + 1), reflectors.ColumnFrom(inner, index), Extreme.Mathematics.Complex<double>.One, factor.ColumnFrom(index + 1, index));
						}
						else {
							last = 0;
							for (; last < index; last++) {
								if (reflectorRow[last] != Extreme.Mathematics.Complex<double>.Zero) {
									break;
								}
							}
							inner = index + 1;
							for (; inner < count; inner++) {
								factorColumn[inner] = - Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(scalars[index], reflectors[inner, order - count + index])
								;
							}
							inner = System.Math.Max(last + 1, previousLast) - 1;
							operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, count - index - 1, 1, order - count + index - inner, - scalars[index], reflectors.From(index + 1, inner), reflectors.From(index, inner), Extreme.Mathematics.Complex<double>.One, factor.From(index + 1, index));
						}
						// Applies the lower triangle already built for reflectors
						// index+1..count−1.
						operations.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, count - index - 1, factor.From(index + 1, index + 1), factor.ColumnFrom(index + 1, index));
						if (index + 1 > 1) {
							previousLast = System.Math.Min(previousLast, last + 1);
						}
						else {
							previousLast = last + 1;
						}
					}
					factor[index, index] = scalars[index];
				}
			}
		}

		/// <summary>
		/// Examines the trailing window of rows and columns top..bottom, which are 1-based.
		/// shiftCount returns the undeflated converged eigenvalues, deflatedCount the deflated
		/// ones, and `shifts` receives values starting at windowTop. When workLength is −1, only
		/// work[0] is set to the needed length.
		/// </summary>
		public static void O(bool wantT, bool wantZ, int order, int top, int bottom, int windowSize, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<double>> hessenberg, int zLow, int zHigh, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<double>> schurVectors, out int shiftCount, out int deflatedCount, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> shifts, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<double>> windowVectors, int columnBlock, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<double>> windowMatrix, int rowBlock, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<double>> workMatrix, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> work, int workLength)
		{
			shiftCount = 0;
			deflatedCount = 0;
			Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> operations = Extreme.Mathematics.CoreImplementations<double>.FullLinearAlgebra;
			Extreme.Mathematics.Complex<double> alpha = Extreme.Mathematics.Complex<double>.Zero;
			Extreme.Mathematics.Complex<double> spike = Extreme.Mathematics.Complex<double>.Zero;
			Extreme.Mathematics.Complex<double> tau = Extreme.Mathematics.Complex<double>.Zero;
			double diagonal = 0;
			double safeMax = 0;
			double safeMin = 0;
			double smallNumber = 0;
			double ulp = 0;
			int index = 0;
			int first = 0;
			int last = 0;
			int info = 0;
			int unconverged = 0;
			int candidate = 0;
			int windowOrder = 0;
			int column = 0;
			int blockLength = 0;
			int step = 0;
			int row = 0;
			int windowTop = 0;
			int rowStart = 0;
			int queryLength1 = 0;
			int queryLength2 = 0;
			int optimalLength = 0;
			int hessenbergStride = hessenberg.LeadingDimension;
			int vectorsStride = windowVectors.LeadingDimension;
			int windowStride = windowMatrix.LeadingDimension;
			// Tests use the complex magnitude.
			System.Func<Extreme.Mathematics.Complex<double>, double> absolute = delegate(Extreme.Mathematics.Complex<double> value)
			{
				return value.Magnitude;
			};
			// Example: windowSize 10, top 1, bottom 6 gives a window of order 6.
			windowOrder = System.Math.Min(windowSize, bottom - top + 1);
			if (windowOrder <= 2) {
				optimalLength = 1;
			}
			else {
				// Both calls are made with length −1, and the length each reports in work[0] is
				// read back. The total needed is windowOrder plus the larger of the two.
				O(windowOrder, 1, windowOrder - 1, windowMatrix, work, work, - 1, out info);
				queryLength1 = (int)work[0].Re;
				V(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.TransposeOperation.None, windowOrder, windowOrder, 1, windowOrder - 1, windowMatrix, work, windowVectors, work, - 1, out info);
				queryLength2 = (int)work[0].Re;
				optimalLength = windowOrder + System.Math.Max(queryLength1, queryLength2);
			}
			// Query mode returns before anything is checked or modified.
			if (workLength == - 1) {
				work[0] = new Extreme.Mathematics.Complex<double>(optimalLength, 0);
				return;
			}
			shiftCount = 0;
			deflatedCount = 0;
			work[0] = Extreme.Mathematics.Complex<double>.One;
			if (top > bottom) {
				return;
			}
			if (windowSize < 1) {
				return;
			}
			safeMin = O('S');
			safeMax = 1 / safeMin;
			O(ref safeMin, ref safeMax);
			ulp = O('P');
			// smallNumber scales safeMin by order/ulp and is used as an absolute floor in every
			// deflation test.
			smallNumber = safeMin * (order / ulp);
			windowOrder = System.Math.Min(windowSize, bottom - top + 1);
			// windowTop is 0-based. Example: bottom 20 and windowOrder 5 give windowTop 15, so the
			// window covers rows 15..19.
			windowTop = bottom - windowOrder;
			// When the window starts at row `top`, nothing couples it to the matrix above, so the
			// spike is zero.
			if (windowTop + 1 == top) {
				spike = Extreme.Mathematics.Complex<double>.Zero;
			}
			else {
				spike = hessenberg[windowTop, windowTop - 1];
			}
			// A 1×1 window: its diagonal is the only shift, and it deflates when the spike is
			// negligible next to that entry.
			if (bottom == windowTop + 1) {
				shifts[windowTop] = hessenberg[windowTop, windowTop];
				shiftCount = 1;
				deflatedCount = 0;
				if (absolute(spike) <= System.Math.Max(smallNumber, ulp * absolute(hessenberg[windowTop, windowTop]))) {
					shiftCount = 0;
					deflatedCount = 1;
					if (windowTop + 1 > top) {
						hessenberg[windowTop, windowTop - 1] = Extreme.Mathematics.Complex<double>.Zero;
					}
				}
				work[0] = Extreme.Mathematics.Complex<double>.One;
				return;
			}
			// The window's upper part and, in the next line, its subdiagonal go into windowMatrix,
			// and windowVectors starts as the identity.
			O(Extreme.Mathematics.MatrixTriangle.Upper, windowOrder, windowOrder, hessenberg.From(windowTop, windowTop), windowMatrix);
			operations.Copy(windowOrder - 1, hessenberg.VectorFrom(windowTop + 1, windowTop, hessenbergStride + 1), windowMatrix.VectorFrom(1, 0, 1 + windowStride));
			O(Extreme.Mathematics.MatrixTriangle.Both, windowOrder, windowOrder, Extreme.Mathematics.Complex<double>.Zero, Extreme.Mathematics.Complex<double>.One, windowVectors);
			// unconverged receives a count from this call, and only positions from unconverged
			// onward are treated as converged below.
			O(true, true, windowOrder, 1, windowOrder, windowMatrix, shifts.From(windowTop), 1, windowOrder, windowVectors, out unconverged);
			shiftCount = windowOrder;
			last = unconverged + 1;
			step = unconverged + 1;
			// Each pass tests the lowest undeflated position, shiftCount − 1. If the spike times
			// the first-row entry of windowVectors is negligible, that eigenvalue deflates.
			for (; step <= windowOrder; step++) {
				diagonal = absolute(windowMatrix[shiftCount - 1, shiftCount - 1]);
				if (diagonal == 0) {
					// A zero diagonal entry falls back to the spike's size, so the test does not
					// collapse to the smallNumber floor alone.
					diagonal = absolute(spike);
				}
				if (absolute(spike) * absolute(windowVectors[0, shiftCount - 1]) <= System.Math.Max(smallNumber, ulp * diagonal)) {
					shiftCount = shiftCount - 1;
				}
				else {
					first = shiftCount - 1;
					// Because shiftCount is unchanged, the next pass re-tests position shiftCount
					// − 1. It relies on this call having moved a different entry there, and last
					// advances to the next target position.
					O('V', windowOrder, windowMatrix, windowVectors, first + 1, last, out info);
					last++;
				}
			}
			if (shiftCount == 0) {
				spike = Extreme.Mathematics.Complex<double>.Zero;
			}
			// After any deflation, a selection sort orders undeflated positions by decreasing
			// magnitude, reordering only when the largest entry is not already in place.
			if (shiftCount < windowOrder) {
				index = unconverged;
				for (; index < shiftCount; index++) {
					first = index;
					candidate = index + 1;
					for (; candidate < shiftCount; candidate++) {
						if (absolute(windowMatrix[candidate, candidate]) > absolute(windowMatrix[first, first])) {
							first = candidate;
						}
					}
					last = index + 1;
					if (first + 1 != last) {
						O('V', windowOrder, windowMatrix, windowVectors, first + 1, last, out info);
					}
				}
			}
			index = unconverged;
			for (; index < windowOrder; index++) {
				shifts[windowTop + index] = windowMatrix[index, index];
			}
			// The matrix is rewritten only if something deflated or the spike is zero; otherwise
			// `hessenberg` keeps its values and only shifts are reported.
			if (shiftCount < windowOrder || spike == Extreme.Mathematics.Complex<double>.Zero) {
				if (shiftCount > 1) {
					if (spike != Extreme.Mathematics.Complex<double>.Zero) {
						// Row 0 of windowVectors is read with a stride of its leading dimension
						// and conjugated, giving the spike direction for the shiftCount undeflated
						// entries.
						operations.Copy(shiftCount, windowVectors.VectorFrom(0, 0, vectorsStride), work);
						index = 0;
						for (; index < shiftCount; index++) {
							work[index] = Extreme.Mathematics.Complex<double>.Conjugate(work[index]);
						}
						alpha = work[0];
						V(shiftCount, ref alpha, work.From(1), out tau);
						// With the lead entry set to one, `work` and tau act as a reflector,
						// applied to windowMatrix from the left (conjugated tau) and right and to
						// windowVectors from the right. The last call in the block is the one
						// sized by the first query.
						work[0] = Extreme.Mathematics.Complex<double>.One;
						O(Extreme.Mathematics.MatrixTriangle.Lower, windowOrder - 2, windowOrder - 2, Extreme.Mathematics.Complex<double>.Zero, Extreme.Mathematics.Complex<double>.Zero, windowMatrix.From(2, 0));
						O(Extreme.Mathematics.MatrixOperationSide.Left, shiftCount, windowOrder, work, Extreme.Mathematics.Complex<double>.Conjugate(tau), windowMatrix, work.From(windowOrder));
						O(Extreme.Mathematics.MatrixOperationSide.Right, shiftCount, shiftCount, work, tau, windowMatrix, work.From(windowOrder));
						O(Extreme.Mathematics.MatrixOperationSide.Right, windowOrder, shiftCount, work, tau, windowVectors, work.From(windowOrder));
						O(windowOrder, 1, shiftCount, windowMatrix, work, work.From(windowOrder), workLength - windowOrder, out info);
					}
				}
				if (windowTop + 1 > 1) {
					// The coupling entry left of the window becomes conj(windowVectors[0,0]) times
					// the spike, which is zero when everything deflated.
					hessenberg[windowTop, windowTop - 1] = Extreme.Mathematics.Generic.ComplexDoubleOperations.ConjugateMultiply(windowVectors[0, 0], spike);
				}
				O(Extreme.Mathematics.MatrixTriangle.Upper, windowOrder, windowOrder, windowMatrix, hessenberg.From(windowTop, windowTop));
				operations.Copy(windowOrder - 1, windowMatrix.VectorFrom(1, 0, 1 + windowStride), hessenberg.VectorFrom(windowTop + 1, windowTop, 1 + hessenbergStride));
				if (shiftCount > 1 && spike != Extreme.Mathematics.Complex<double>.Zero) {
					V(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.TransposeOperation.None, windowOrder, shiftCount, 1, shiftCount, windowMatrix, work, windowVectors, work.From(windowOrder), workLength - windowOrder, out info);
				}
				// With wantT, every row above the window is updated; otherwise only rows from
				// `top` are.
				if (wantT) {
					rowStart = 1;
				}
				else {
					rowStart = top;
				}
				row = rowStart - 1;
				// The loop condition also handles a negative rowBlock, stepping downward.
				while (rowBlock > 0 ? row <= windowTop - 1 : row >= windowTop - 1) {
					// Example: rowBlock 64, windowTop 100 and row starting at 0 give blocks of 64
					// and 36 rows, then row 128 ends the loop.
					blockLength = System.Math.Min(rowBlock, windowTop - row);
					operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, blockLength, windowOrder, windowOrder, Extreme.Mathematics.Complex<double>.One, hessenberg.From(row, windowTop), windowVectors, Extreme.Mathematics.Complex<double>.Zero, workMatrix);
					O(Extreme.Mathematics.MatrixTriangle.Both, blockLength, windowOrder, workMatrix, hessenberg.From(row, windowTop));
					row += rowBlock;
				}
				if (wantT) {
					// bottom, read as a 0-based index, is the first column right of the window.
					// windowMatrix is free by now and serves as scratch for V^H times each column
					// block.
					column = bottom;
					while (columnBlock > 0 ? column <= order - 1 : column >= order - 1) {
						blockLength = System.Math.Min(columnBlock, order - column);
						operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.None, windowOrder, blockLength, windowOrder, Extreme.Mathematics.Complex<double>.One, windowVectors, hessenberg.From(windowTop, column), Extreme.Mathematics.Complex<double>.Zero, windowMatrix);
						O(Extreme.Mathematics.MatrixTriangle.Both, windowOrder, blockLength, windowMatrix, hessenberg.From(windowTop, column));
						column += columnBlock;
					}
				}
				if (wantZ) {
					// Schur vector rows zLow..zHigh (1-based) receive the same right
					// multiplication as the rows above the window.
					row = zLow - 1;
					while (rowBlock > 0 ? row <= zHigh - 1 : row >= zHigh - 1) {
						blockLength = System.Math.Min(rowBlock, zHigh - row);
						operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, blockLength, windowOrder, windowOrder, Extreme.Mathematics.Complex<double>.One, schurVectors.From(row, windowTop), windowVectors, Extreme.Mathematics.Complex<double>.Zero, workMatrix);
						O(Extreme.Mathematics.MatrixTriangle.Both, blockLength, windowOrder, workMatrix, schurVectors.From(row, windowTop));
						row += rowBlock;
					}
				}
			}
			// Example: windowOrder 6, shiftCount 4, unconverged 1 gives 2 deflated and 3 shifts.
			deflatedCount = windowOrder - shiftCount;
			shiftCount = shiftCount - unconverged;
			work[0] = new Extreme.Mathematics.Complex<double>(optimalLength, 0);
		}

		/// <summary>
		/// Computes result = (first column of (M − s1·I)(M − s2·I)) / scale from the leading block
		/// of `matrix`. Order 2 uses a 2×2 block and any other order uses 3×3; dividing by scale
		/// keeps the intermediate products from overflowing.
		/// </summary>
		public static void V(int order, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<double>> matrix, Extreme.Mathematics.Complex<double> firstShift, Extreme.Mathematics.Complex<double> secondShift, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<double>> result)
		{
			Extreme.Mathematics.Complex<double> scaled21 = Extreme.Mathematics.Complex<double>.Zero;
			Extreme.Mathematics.Complex<double> scaled31 = Extreme.Mathematics.Complex<double>.Zero;
			double scale = 0;
			System.Func<Extreme.Mathematics.Complex<double>, double> absolute = delegate(Extreme.Mathematics.Complex<double> value)
			{
				return value.Magnitude;
			};
			if (order == 2) {
				// Example: M = [[2,1],[1,3]], s1 = 1, s2 = 0 gives scale 3, scaled21 = 1/3, result
				// = [1, 4/3], which is the exact column [3,4] divided by 3.
				scale = absolute(Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(matrix[0, 0], secondShift)) + absolute(matrix[1, 0]);
				// A zero scale means the column is zero, and returning zeros avoids dividing by
				// it.
				if (scale == 0) {
					result[0] = Extreme.Mathematics.Complex<double>.Zero;
					result[1] = Extreme.Mathematics.Complex<double>.Zero;
					return;
				}
				scaled21 = Extreme.Mathematics.Generic.ComplexDoubleOperations.Divide(matrix[1, 0], scale);
				result[0] = Extreme.Mathematics.Generic.ComplexDoubleOperations.Add(Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(scaled21, matrix[0, 1]), Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(matrix[0, 0], firstShift), Extreme.Mathematics.Generic.ComplexDoubleOperations.Divide(Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(matrix[0, 0], secondShift), scale)));
				result[1] = Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(scaled21, Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(Extreme.Mathematics.Generic.ComplexDoubleOperations.Add(matrix[0, 0], matrix[1, 1]), firstShift), secondShift)) ;
				return;
			}
			scale = absolute(Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(matrix[0, 0], secondShift)) + absolute(matrix[1, 0]) + absolute(matrix[2, 0])
			;
			if (scale == Extreme.Mathematics.Complex<double>.Zero) {
				result[0] = Extreme.Mathematics.Complex<double>.Zero;
				result[1] = Extreme.Mathematics.Complex<double>.Zero;
				result[2] = Extreme.Mathematics.Complex<double>.Zero;
				return;
			}
			scaled21 = Extreme.Mathematics.Generic.ComplexDoubleOperations.Divide(matrix[1, 0], scale);
			scaled31 = Extreme.Mathematics.Generic.ComplexDoubleOperations.Divide(matrix[2, 0], scale);
			result[0] = Extreme.Mathematics.Generic.ComplexDoubleOperations.Add(Extreme.Mathematics.Generic.ComplexDoubleOperations.Add(Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(matrix[0, 0], firstShift), Extreme.Mathematics.Generic.ComplexDoubleOperations.Divide(Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(matrix[0, 0], secondShift), scale)), Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(matrix[0, 1], scaled21)), Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(matrix[0, 2], scaled31));
			result[1] = Extreme.Mathematics.Generic.ComplexDoubleOperations.Add(Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(scaled21, Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(Extreme.Mathematics.Generic.ComplexDoubleOperations.Add(matrix[0, 0], matrix[1, 1]), firstShift), secondShift)), Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(matrix[1, 2], scaled31));
			
			// The third entry combines m31·(m11 + m33 − s1 − s2) with m21·m32, each term already
			// divided by scale.
			result[2] = Extreme.Mathematics.Generic.ComplexDoubleOperations.Add(Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(scaled31, Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(Extreme.Mathematics.Generic.ComplexDoubleOperations.Subtract(Extreme.Mathematics.Generic.ComplexDoubleOperations.Add(matrix[0, 0], matrix[2, 2]), firstShift), secondShift)), Extreme.Mathematics.Generic.ComplexDoubleOperations.Multiply(scaled21, matrix[2, 1]));
		}

	}
}
