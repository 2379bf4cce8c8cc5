/*
 * Validates dimensions before matrix and vector operations, throwing DimensionMismatchException,
 * ArgumentOutOfRangeException or ArgumentException when shapes, lengths or index ranges disagree,
 * and otherwise returning without effect. The mismatch exceptions come from RowMismatch,
 * ColumnMismatch and NotSquare, which fall back to a one-name form when the first name is null or
 * empty. GetProductDimensions is the core product check; both CheckProductDimensions overloads
 * route through it, one choosing the operand order by side. Nothing is stored between calls.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Globalization;
using Extreme;
using Extreme.Mathematics;
#endregion

namespace Extreme
{
	internal static class DimensionChecks
	{
		public static void CheckCopyDestination<T>(IList<T> source, IList<T> destination, int index)
		{
			CF.O(destination, "destination");
			// A negative index is rejected before the capacity test. For example, 3 source items
			// fit a destination of 5 at index 2 (2 + 3 = 5) but not at index 3.
			if (index < 0) {
				throw new ArgumentOutOfRangeException("index");
			}
			if (index + source.Count > destination.Count) {
				throw new DimensionMismatchException(DimensionType.Length, "destination",
					string.Format(CultureInfo.CurrentCulture, Resources.GetString("dimensionMismatchNotEnoughElements"),
					"destination"));
			}
		}

		public static void CheckSameShape(IDB a, string nameA, IDB b, string nameB, TransposeOperation trans)
		{
			// After masking, only the Transpose bits of trans choose the branch, and any other
			// bits are ignored. With no transpose, rows are compared to rows; with transpose, each
			// dimension of a is compared crosswise with b.
			trans &= TransposeOperation.Transpose;
			CF.O(a, "a");
			CF.O(b, "b");
			if (trans == TransposeOperation.None) {
				if (a.RowCount != b.RowCount) {
					// With no name for a, the exception names only b.
					if (string.IsNullOrEmpty(nameA)) {
						throw DimensionChecks.RowMismatch(nameB);
					}
					throw DimensionChecks.RowMismatch(nameA, nameB);
				}
				if (a.ColumnCount != b.ColumnCount) {
					if (string.IsNullOrEmpty(nameA)) {
						throw DimensionChecks.ColumnMismatch(nameB);
					}
					throw DimensionChecks.ColumnMismatch(nameA, nameB);
				}
			} else {
				// a's columns must equal b's rows, and a's rows must equal b's columns, because
				// the second operand is compared in transposed form.
				if (a.ColumnCount != b.RowCount) {
					if (string.IsNullOrEmpty(nameA)) {
						throw new DimensionMismatchException(DimensionType.Row, nameB, DimensionType.Column);
					}
					throw new DimensionMismatchException(DimensionType.Column, nameA, DimensionType.Row, nameB);
				}
				if (a.RowCount != b.ColumnCount) {
					if (string.IsNullOrEmpty(nameA)) {
						throw new DimensionMismatchException(DimensionType.Column, nameB, DimensionType.Row);
					}
					throw new DimensionMismatchException(DimensionType.Row, nameA, DimensionType.Column, nameB);
				}
			}
		}

		/// <summary>
		/// Like CheckSameShape, but a may be smaller than b in each compared dimension. For
		/// example, a 2x3 fits in a 4x3 b; transposed, a 2x3 becomes 3x2, so b needs at least 3
		/// rows and 2 columns.
		/// </summary>
		public static void CheckFitsIn(IDB a, string nameA, IDB b, string nameB, TransposeOperation trans)
		{
			trans &= TransposeOperation.Transpose;
			CF.O(a, "a");
			CF.O(b, "b");
			if (trans == TransposeOperation.None) {
				if (a.RowCount > b.RowCount) {
					if (string.IsNullOrEmpty(nameA)) {
						throw DimensionChecks.RowMismatch(nameB);
					}
					throw DimensionChecks.RowMismatch(nameA, nameB);
				}
				if (a.ColumnCount > b.ColumnCount) {
					if (string.IsNullOrEmpty(nameA)) {
						throw DimensionChecks.ColumnMismatch(nameB);
					}
					throw DimensionChecks.ColumnMismatch(nameA, nameB);
				}
			} else {
				if (a.ColumnCount > b.RowCount) {
					if (string.IsNullOrEmpty(nameA)) {
						throw new DimensionMismatchException(DimensionType.Row, nameB, DimensionType.Column);
					}
					throw new DimensionMismatchException(DimensionType.Column, nameA, DimensionType.Row, nameB);
				}
				if (a.RowCount > b.ColumnCount) {
					if (string.IsNullOrEmpty(nameA)) {
						throw new DimensionMismatchException(DimensionType.Column, nameB, DimensionType.Row);
					}
					throw new DimensionMismatchException(DimensionType.Row, nameA, DimensionType.Column, nameB);
				}
			}
		}

		public static void CheckSegment(string parameter, int arrayLength, int startIndex, int length)
		{
			CF.O(startIndex, 0, "startIndex");
			CF.O(length, 0, "length");
			// The segment must end within the array. For example, startIndex 2 and length 3 reach
			// 5, which exceeds arrayLength 4 and throws.
			if (((startIndex + length) > arrayLength)) {
				throw new ArgumentException((string.Format(Resources.GetString("segmentLengthTooLong"), parameter)));
			}
		}

		public static void CheckProductDimensions(MatrixOperationSide side, IDB a, TransposeOperation transA, IDB b, TransposeOperation transB, out int p, out int q)
		{
			// Right keeps a as the left factor; any other side swaps the operands, so the product
			// checked is b times a and p and q describe that product.
			if (side == MatrixOperationSide.Right) {
				GetProductDimensions(a, transA, b, transB, out p, out q);
			} else {
				GetProductDimensions(b, transB, a, transA, out p, out q);
			}
		}

		/// <summary>
		/// Runs the product check only for its exceptions and discards p and q.
		/// </summary>
		public static void CheckProductDimensions(this IDB first, TransposeOperation trans, IDB otherMatrix, TransposeOperation transOther)
		{
			int p; int q;
			GetProductDimensions(first, trans, otherMatrix, transOther, out p, out q);
		}

		/// <summary>
		/// p is the row count of the effective left factor and q is the column count of the
		/// effective right factor. Conjugate counts as untransposed, and every other trans value
		/// takes the transposed branch. For example, 3x4 times 4x5 gives p = 3, q = 5; a transposed
		/// 3x4 (so 4x3) times a 3x2 checks 3 against 3 and gives p = 4, q = 2.
		/// </summary>
		public static void GetProductDimensions(this IDB first, TransposeOperation trans, IDB otherMatrix, TransposeOperation transOther, out int p, out int q)
		{
			if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate) {
				p = first.RowCount;
				if (transOther == TransposeOperation.None || transOther == TransposeOperation.Conjugate) {
					// The inner dimensions must agree; the exception message always names the
					// right operand.
					if (first.ColumnCount != otherMatrix.RowCount) {
						throw new DimensionMismatchException(DimensionType.Row, "right", DimensionType.Column);
					}
					q = otherMatrix.ColumnCount;
				} else {
					if (first.ColumnCount != otherMatrix.ColumnCount) {
						throw DimensionChecks.ColumnMismatch("right");
					}
					q = otherMatrix.RowCount;
				}
			} else {
				p = first.ColumnCount;
				if (transOther == TransposeOperation.None || transOther == TransposeOperation.Conjugate) {
					if (first.RowCount != otherMatrix.RowCount) {
						throw DimensionChecks.RowMismatch("right");
					}
					q = otherMatrix.ColumnCount;
				} else {
					if (first.RowCount != otherMatrix.ColumnCount) {
						throw new DimensionMismatchException(DimensionType.Column, "right", DimensionType.Row);
					}
					q = otherMatrix.RowCount;
				}
			}
		}

		/// <summary>
		/// For a 3x4 matrix, the plain product needs a vector of length 4 and a result of length 3;
		/// the transposed product needs length 3 and gives length 4. A null resultVector skips the
		/// result check.
		/// </summary>
		public static void CheckMatrixVectorProduct(this IDB matrix, IVector vector, TransposeOperation trans, IVector resultVector)
		{
			CF.O(vector, "vector");
			if ((trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)) {
				if (vector.Length != matrix.ColumnCount) {
					throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);
				}
				if (resultVector != null && resultVector.Length != matrix.RowCount) {
					throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Column);
				}
			} else if (trans == TransposeOperation.Transpose || trans == TransposeOperation.ConjugateTranspose) {
				if (vector.Length != matrix.RowCount) {
					throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
				}
				if (resultVector != null) {
					if (resultVector.Length != matrix.ColumnCount) {
						throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Row);
					}
				}
			} else {
				// Only None, Conjugate, Transpose and ConjugateTranspose are accepted.
				throw new ArgumentOutOfRangeException("trans");
			}
		}

		/// <summary>
		/// Compares the effective shapes of first and m. When both or neither are transposed, rows
		/// are compared to rows. When exactly one is transposed, columns are compared to rows
		/// crosswise.
		/// </summary>
		public static void CheckSameTransposedShape(this IDB first, TransposeOperation trans, TransposeOperation transM, IDB m)
		{
			if ((trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)) {
				if (transM == TransposeOperation.None || transM == TransposeOperation.Conjugate) {
					if (first.ColumnCount != m.ColumnCount) {
						throw DimensionChecks.ColumnMismatch("matrix");
					}
					if (first.RowCount != m.RowCount) {
						throw DimensionChecks.RowMismatch("matrix");
					}
				} else {
					if (first.ColumnCount != m.RowCount) {
						throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
					}
					if (first.RowCount != m.ColumnCount) {
						throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
					}
				}
			} else if ((transM == TransposeOperation.None || transM == TransposeOperation.Conjugate)) {
				if (first.ColumnCount != m.RowCount) {
					throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
				}
				if (first.RowCount != m.ColumnCount) {
					throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
				}
			} else {
				if (first.ColumnCount != m.ColumnCount) {
					throw DimensionChecks.ColumnMismatch("matrix");
				}
				if (first.RowCount != m.RowCount) {
					throw DimensionChecks.RowMismatch("matrix");
				}
			}
		}

		/// <summary>
		/// Both shapes are checked before any comparison. Rows are compared before columns, so a
		/// shape that differs in both reports a row mismatch.
		/// </summary>
		public static void CheckShapesEqual(string first, IDB x1, string second, IDB x2)
		{
			CF.O(x1, "shape1");
			CF.O(x2, "shape2");
			if (x1.RowCount != x2.RowCount) {
				throw DimensionChecks.RowMismatch(first, second);
			}
			if (x1.ColumnCount != x2.ColumnCount) {
				throw DimensionChecks.ColumnMismatch(first, second);
			}
		}

		public static void CheckLengthsEqual(string first, IVector x1, string second, IVector x2)
		{
			CF.O(x1, "shape1");
			CF.O(x2, "shape2");
			// A length difference is reported as a column mismatch between the two names.
			if (x1.Length != x2.Length) {
				throw DimensionChecks.ColumnMismatch(first, second);
			}
		}

		public static DimensionMismatchException RowMismatch(string a)
		{
			return new DimensionMismatchException(DimensionType.Row, a, DimensionType.Row);
		}

		/// <summary>
		/// When a is null or empty, it falls back to the single-name form naming b. Otherwise the
		/// exception lists b first and a second.
		/// </summary>
		public static DimensionMismatchException RowMismatch(string a, string b)
		{
			if (string.IsNullOrEmpty(a)) {
				return DimensionChecks.RowMismatch(b);
			}
			return new DimensionMismatchException(DimensionType.Row, b, DimensionType.Row, a);
		}

		public static DimensionMismatchException ColumnMismatch(string a)
		{
			return new DimensionMismatchException(DimensionType.Column, a, DimensionType.Column);
		}

		/// <summary>
		/// Unlike RowMismatch, the two names keep their given order in the exception.
		/// </summary>
		public static DimensionMismatchException ColumnMismatch(string a, string b)
		{
			if (string.IsNullOrEmpty(a)) {
				return DimensionChecks.ColumnMismatch(b);
			}
			return new DimensionMismatchException(DimensionType.Column, a, DimensionType.Column, b);
		}

		public static DimensionMismatchException NotSquare(string a)
		{
			// An empty name yields the instance message with empty names for both row and column.
			if (a.Length == 0) {
				return new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"), null,
					DimensionType.Row, string.Empty, DimensionType.Column, string.Empty);
			}
			return new DimensionMismatchException(Resources.GetString("matrixNotSquare"), null, DimensionType.Row, a,
				DimensionType.Column, a);
		}

		public static DimensionMismatchException NotSquare()
		{
			return new DimensionMismatchException(
						  Resources.GetString("matrixNotSquareInstance"), null,
						  DimensionType.Row, string.Empty,
						  DimensionType.Column, string.Empty);
		}

		/// <summary>
		/// A null vector counts as length 0, so callers can size optional arguments without their
		/// own null test.
		/// </summary>
		public static int LengthOrZero<T>(Vector<T> a)
		{
			if (a != null) {
				return a.Length;
			}
			return 0;
		}

		public static int LengthOrZero<T>(T[] array)
		{
			if (array != null) {
				return array.Length;
			}
			return 0;
		}	 
	}
}
