/*
 * Applies a block of order elementary reflectors, H = I − V·T·Vᵀ, in place to a
 * rowCount×columnCount matrix C. It can apply H or Hᵀ from the left (H·C, Hᵀ·C) or from the right
 * (C·H, C·Hᵀ). V is read from reflectors, stored by columns ('C') or by rows ('R'), with its unit
 * triangle at the start for direction 'F' and at the end for any other direction; T comes from
 * factor. Every branch runs the same three stages through work: W = Cᵀ·V (or C·V), then W = W·T
 * with a side-dependent transpose, then C = C − V·Wᵀ (or C − W·Vᵀ).
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;


namespace A
{
	internal partial class VE<T0>
	{
		/// <summary>
		/// Only matrix and work are written; reflectors and factor are only read. work must hold at
		/// least n rows and order columns, because it carries the intermediate W. A storage value
		/// other than 'C' or 'R' falls through every branch, so the method returns with matrix
		/// unchanged.
		/// </summary>
		public static void V(MatrixOperationSide side, TransposeOperation transpose, char direction, char storage, int rowCount, int columnCount, int order, Array2D<T0> reflectors, Array2D<T0> factor, Array2D<T0> matrix, Array2D<T0> work)
		{
			LinearAlgebraOperations<T0> ops = CoreImplementations<T0>.LinearAlgebra;
			TransposeOperation factorTranspose = TransposeOperation.None;
			int i = 0;
			int k = 0;
			int m = 0;
			int n = 0;
			// An empty C returns before anything is read or written.
			if (rowCount <= 0 || columnCount <= 0) {
				return;
			}
			// From the left, H·C = C − V·(Cᵀ·V·Tᵀ)ᵀ, so plain H needs T transposed and Hᵀ needs T
			// as is. The right-side branches pass transpose straight through instead, because C·H
			// = C − (C·V·T)·Vᵀ.
			if (transpose == TransposeOperation.None) {
				factorTranspose = TransposeOperation.Transpose;
			} else {
				factorTranspose = TransposeOperation.None;
			}
			if (storage == 'C') {
				if (direction == 'F') {
					if (side == MatrixOperationSide.Left) {
						// m is the number of reflector rows in use and is never below order, so m
						// − order in the multiply-adds below cannot go negative.
						m = Math.Max(order, O(rowCount, order, reflectors));
						n = V(m, columnCount, matrix);
						k = 0;
						// work starts as C1ᵀ: row k of C becomes column k of work, for the first
						// order rows.
						for (; k < order; k++) {
							ops.Copy(n, matrix.Row(k), (ArraySlice<T0>)work.Column(k));
						}
						// W := W·V1, where V1 is the unit lower triangle in the top order rows of
						// reflectors.
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors, work);
						// W += C2ᵀ·V2 over rows order..m−1. For example, m = 5 and order = 2 gives
						// a 3-row block. The step is skipped when V is only its triangle.
						if (m > order) {
							ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, TransposeOperation.None, n, order, m - order, Operations<T0>.One, matrix.From(order, 0), reflectors.From(order, 0), Operations<T0>.One, work);
						}
						// W := W·Tᵀ for H, or W·T for Hᵀ. Now W = Cᵀ·V·T(ᵀ).
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, factorTranspose, MatrixDiagonal.NonUnitDiagonal, n, order, Operations<T0>.One, factor, work);
						if (m > order) {
							// C2 −= V2·Wᵀ. This must run before the next step turns W into W·V1ᵀ,
							// because this update needs the un-multiplied W.
							ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, m - order, n, order, Operations<T0>.Negate.Invoke(Operations<T0>.One), reflectors.From(order, 0), work, Operations<T0>.One, matrix.From(order, 0));
						}
						// W := W·V1ᵀ, which gives the correction for the first order rows.
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors, work);
						k = 0;
						// C1 −= Wᵀ. Column k of work is subtracted from row k of C, element by
						// element.
						for (; k < order; k++) {
							ArraySlice<T0> row = matrix.Row(k);
							Array1D<T0> update = work.Column(k);
							i = 0;
							for (; i < n; i++) {
								row[i] = Operations<T0>.Subtract.Invoke(row[i], update[i]);
							}
						}
						return;
					}
					// Right side with forward columns: W = C1·V1 + C2·V2, then W·T (or W·Tᵀ,
					// following transpose), then C2 −= W·V2ᵀ and C1 −= W·V1ᵀ. Here C1 is the first
					// order columns of C.
					if (side == MatrixOperationSide.Right) {
						m = Math.Max(order, O(columnCount, order, reflectors));
						// n bounds how many rows of C take part. Each copy below reads that many
						// entries from the first order columns.
						n = O(rowCount, m, matrix);
						k = 0;
						for (; k < order; k++) {
							ops.Copy(n, (ArraySlice<T0>)matrix.Column(k), (ArraySlice<T0>)work.Column(k));
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors, work);
						if (m > order) {
							ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n, order, m - order, Operations<T0>.One, matrix.From(0, order), reflectors.From(order, 0), Operations<T0>.One, work);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, transpose, MatrixDiagonal.NonUnitDiagonal, n, order, Operations<T0>.One, factor, work);
						if (m > order) {
							ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, n, m - order, order, Operations<T0>.Negate.Invoke(Operations<T0>.One), work, reflectors.From(order, 0), Operations<T0>.One, matrix.From(0, order));
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors, work);
						k = 0;
						for (; k < order; k++) {
							Array1D<T0> column = matrix.Column(k);
							Array1D<T0> update = work.Column(k);
							i = 0;
							for (; i < n; i++) {
								column[i] = Operations<T0>.Subtract.Invoke(column[i], update[i]);
							}
						}
						return;
					}
				} else {
					// Backward directions keep V's unit triangle in its last order rows, so the
					// block touched directly is the last order rows of C. For rowCount = 5 and
					// order = 2, rows 3 and 4 are copied into work, and reflectors.From(3, 0)
					// supplies the upper unit triangle.
					if (side == MatrixOperationSide.Left) {
						n = V(rowCount, columnCount, matrix);
						k = 0;
						for (; k < order; k++) {
							ops.Copy(n, matrix.Row(rowCount - order + k), (ArraySlice<T0>)work.Column(k));
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors.From(rowCount - order, 0), work);
						// The leading rowCount − order rows of C and of reflectors start at the
						// origin, so no From offset is needed here.
						if (rowCount > order) {
							ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, TransposeOperation.None, n, order, rowCount - order, Operations<T0>.One, matrix, reflectors, Operations<T0>.One, work);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, factorTranspose, MatrixDiagonal.NonUnitDiagonal, n, order, Operations<T0>.One, factor, work);
						if (rowCount > order) {
							// C's leading rows are updated from W before W is multiplied by the
							// triangle's transpose.
							ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, rowCount - order, n, order, Operations<T0>.Negate.Invoke(Operations<T0>.One), reflectors, work, Operations<T0>.One, matrix);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors.From(rowCount - order, 0), work);
						k = 0;
						// The subtraction targets rows rowCount − order + k. With the example
						// above, these are rows 3 and 4.
						for (; k < order; k++) {
							Array1D<T0> update = work.Column(k);
							i = 0;
							for (; i < n; i++) {
								matrix[rowCount - order + k, i] = Operations<T0>.Subtract.Invoke(matrix[rowCount - order + k, i], update[i]);
							}
						}
						return;
					}
					// Backward from the right reads and updates the last order columns of C. The
					// first columnCount − order columns go through the general multiply-adds.
					if (side == MatrixOperationSide.Right) {
						n = O(rowCount, columnCount, matrix);
						k = 0;
						for (; k < order; k++) {
							ops.Copy(n, (ArraySlice<T0>)matrix.Column(columnCount - order + k), (ArraySlice<T0>)work.Column(k));
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors.From(columnCount - order, 0), work);
						if (columnCount > order) {
							ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n, order, columnCount - order, Operations<T0>.One, matrix, reflectors, Operations<T0>.One, work);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, transpose, MatrixDiagonal.NonUnitDiagonal, n, order, Operations<T0>.One, factor, work);
						if (columnCount > order) {
							ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, n, columnCount - order, order, Operations<T0>.Negate.Invoke(Operations<T0>.One), work, reflectors, Operations<T0>.One, matrix);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors.From(columnCount - order, 0), work);
						k = 0;
						for (; k < order; k++) {
							Array1D<T0> update = work.Column(k);
							i = 0;
							for (; i < n; i++) {
								matrix[i, columnCount - order + k] = Operations<T0>.Subtract.Invoke(matrix[i, columnCount - order + k], update[i]);
							}
						}
						return;
					}
				}
			} else if (storage == 'R') {
				// Row storage holds Vᵀ (order rows by m columns). The forward triangle is
				// therefore upper rather than lower, the triangular multiplies swap None and
				// Transpose, and reflectors are passed transposed to the multiply-adds.
				if (direction == 'F') {
					if (side == MatrixOperationSide.Left) {
						// m is again at least order. Here the count comes from the reflectors' row
						// layout, with order rows and rowCount columns.
						m = Math.Max(order, V(order, rowCount, reflectors));
						n = V(m, columnCount, matrix);
						k = 0;
						for (; k < order; k++) {
							ops.Copy(n, matrix.Row(k), (ArraySlice<T0>)work.Column(k));
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors, work);
						if (m > order) {
							// reflectors.From(0, order) selects the columns to the right of the
							// triangle. In row storage, these hold the non-triangular part of V.
							ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, TransposeOperation.Transpose, n, order, m - order, Operations<T0>.One, matrix.From(order, 0), reflectors.From(0, order), Operations<T0>.One, work);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, factorTranspose, MatrixDiagonal.NonUnitDiagonal, n, order, Operations<T0>.One, factor, work);
						if (m > order) {
							ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, TransposeOperation.Transpose, m - order, n, order, Operations<T0>.Negate.Invoke(Operations<T0>.One), reflectors.From(0, order), work, Operations<T0>.One, matrix.From(order, 0));
						}
						// With row storage, multiplying W by the triangle's transpose uses
						// TransposeOperation.None, because the stored triangle is already V1ᵀ.
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors, work);
						k = 0;
						for (; k < order; k++) {
							ArraySlice<T0> row = matrix.Row(k);
							Array1D<T0> update = work.Column(k);
							i = 0;
							for (; i < n; i++) {
								row[i] = Operations<T0>.Subtract.Invoke(row[i], update[i]);
							}
						}
						return;
					}
					if (side == MatrixOperationSide.Right) {
						// Right side with row storage: m is taken from the columnCount extent of
						// the reflector rows and is kept at least order.
						m = Math.Max(order, V(order, columnCount, reflectors));
						n = O(rowCount, m, matrix);
						k = 0;
						for (; k < order; k++) {
							ops.Copy(n, (ArraySlice<T0>)matrix.Column(k), (ArraySlice<T0>)work.Column(k));
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors, work);
						if (m > order) {
							ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, n, order, m - order, Operations<T0>.One, matrix.From(0, order), reflectors.From(0, order), Operations<T0>.One, work);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, transpose, MatrixDiagonal.NonUnitDiagonal, n, order, Operations<T0>.One, factor, work);
						if (m > order) {
							// C2 −= W·V2ᵀ. Since V2ᵀ is stored directly, neither operand is
							// transposed.
							ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n, m - order, order, Operations<T0>.Negate.Invoke(Operations<T0>.One), work, reflectors.From(0, order), Operations<T0>.One, matrix.From(0, order));
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors, work);
						k = 0;
						for (; k < order; k++) {
							Array1D<T0> column = matrix.Column(k);
							Array1D<T0> update = work.Column(k);
							i = 0;
							for (; i < n; i++) {
								column[i] = Operations<T0>.Subtract.Invoke(column[i], update[i]);
							}
						}
						return;
					}
				} else {
					// Backward row storage puts the unit lower triangle in the last order columns
					// of reflectors, and updates the last order rows of C.
					if (side == MatrixOperationSide.Left) {
						n = V(rowCount, columnCount, matrix);
						k = 0;
						for (; k < order; k++) {
							ops.Copy(n, matrix.Row(rowCount - order + k), (ArraySlice<T0>)work.Column(k));
						}
						// For rowCount = 5 and order = 2, reflectors.From(0, 3) is the 2×2 lower
						// unit triangle at columns 3 and 4.
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors.From(0, rowCount - order), work);
						if (rowCount > order) {
							ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, TransposeOperation.Transpose, n, order, rowCount - order, Operations<T0>.One, matrix, reflectors, Operations<T0>.One, work);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, factorTranspose, MatrixDiagonal.NonUnitDiagonal, n, order, Operations<T0>.One, factor, work);
						if (rowCount > order) {
							// C's leading rowCount − order rows are updated before the final
							// triangular multiply changes W.
							ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, TransposeOperation.Transpose, rowCount - order, n, order, Operations<T0>.Negate.Invoke(Operations<T0>.One), reflectors, work, Operations<T0>.One, matrix);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors.From(0, rowCount - order), work);
						k = 0;
						for (; k < order; k++) {
							Array1D<T0> update = work.Column(k);
							i = 0;
							for (; i < n; i++) {
								matrix[rowCount - order + k, i] = Operations<T0>.Subtract.Invoke(matrix[rowCount - order + k, i], update[i]);
							}
						}
						return;
					}
					// Backward from the right with row storage mirrors the column-stored case. The
					// triangle is now lower in the last order columns of reflectors.
					if (side == MatrixOperationSide.Right) {
						n = O(rowCount, columnCount, matrix);
						k = 0;
						for (; k < order; k++) {
							ops.Copy(n, (ArraySlice<T0>)matrix.Column(columnCount - order + k), (ArraySlice<T0>)work.Column(k));
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors.From(0, columnCount - order), work);
						if (columnCount > order) {
							ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, n, order, columnCount - order, Operations<T0>.One, matrix, reflectors, Operations<T0>.One, work);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, transpose, MatrixDiagonal.NonUnitDiagonal, n, order, Operations<T0>.One, factor, work);
						if (columnCount > order) {
							// C's leading columnCount − order columns take −W·V2ᵀ. V2ᵀ is the
							// stored reflectors block itself, so it needs no transpose.
							ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n, columnCount - order, order, Operations<T0>.Negate.Invoke(Operations<T0>.One), work, reflectors, Operations<T0>.One, matrix);
						}
						ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, order, Operations<T0>.One, reflectors.From(0, columnCount - order), work);
						k = 0;
						for (; k < order; k++) {
							Array1D<T0> update = work.Column(k);
							i = 0;
							for (; i < n; i++) {
								// The last order columns of C receive the final correction, one
								// column of work per column of C.
								matrix[i, columnCount - order + k] = Operations<T0>.Subtract.Invoke(matrix[i, columnCount - order + k], update[i]);
							}
						}
						return;
					}
				}
			}
		}

	}
}
