using System;
using System.Collections.ObjectModel;


namespace Extreme.Mathematics.LinearAlgebra
{
	/// <summary>
	/// Holds the orthogonal factor and lower triangular factor of a matrix. The thin orthogonal
	/// factor is never assigned by Create, so its property returns null unless a subclass sets it.
	/// </summary>
	public class QLDecomposition<T> : Decomposition<T>
	{
		Matrix<T> orthogonalFactor, thinOrthogonalFactor, lowerTriangularFactor, trimmedLowerTriangularFactor;
		ReadOnlyCollection<Matrix<T>> factors;

		protected QLDecomposition(Matrix<T> matrix, bool overwrite)
			: base(matrix, overwrite)
		{
			Check.NotNull(matrix, "matrix");
		}

		/// <summary>
		/// Builds an already finished decomposition from factors computed elsewhere. Setting Done
		/// keeps Decompose from running again over q and l.
		/// </summary>
		internal static QLDecomposition<T> Create(Matrix<T> source, bool overwrite, Matrix<T> q, Matrix<T> l)
		{
			var qr = new QLDecomposition<T>(source, overwrite);
			qr.OrthogonalFactor = q;
			qr.LowerTriangularFactor = l;
			// When l has more rows than columns, only its top square block is kept for solving.
			// For example, a 5x3 l gives a 3x3 trimmed factor made of rows 0-2 and columns 0-2.
			if (l.RowCount > l.ColumnCount)
				qr.TrimmedLowerTriangularFactor = l.GetSubmatrix(0, l.ColumnCount - 1, 0, l.ColumnCount - 1);
			else
				qr.TrimmedLowerTriangularFactor = l;

			qr.Done = true;
			return qr;
		}

		/// <remarks>This is equivalent to the result of the Multiply method of the
		/// <see cref="OrthogonalFactor"/> property. Use the getter of the
		/// <see cref="OrthogonalFactor"/> property with either the
		/// <c>Multiply</c> or <c>Solve</c> methods instead.</remarks>
		[Obsolete("Use the Multiply method of the OrthogonalFactor property instead.")]
		public DenseVector<T> ApplyQ(DenseVector<T> vector)
		{
			return ApplyQ(TransposeOperation.None, vector);
		}

		/// <remarks>This is equivalent to the result of the Multiply method of the
		/// <see cref="OrthogonalFactor"/> property. Use the getter property
		/// <see cref="OrthogonalFactor"/> with either the
		/// <c>Multiply</c> or <c>Solve</c> methods instead.</remarks>
		[Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
		public DenseMatrix<T> ApplyQ(DenseMatrix<T> matrix)
		{
			return ApplyQ(MatrixOperationSide.Left, TransposeOperation.None, matrix);
		}

		/// <remarks>This is equivalent to the result of the Multiply or Solve methods of the
		/// <see cref="OrthogonalFactor"/> property. Use the getter of the
		/// <see cref="OrthogonalFactor"/> property with either the
		/// <c>Multiply</c> or <c>Solve</c> methods instead.</remarks>
		[Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
		public DenseVector<T> ApplyQ(TransposeOperation operation, DenseVector<T> vector)
		{
			Check.NotNull(vector, "vector");

			// The vector is transformed in place, so it must be at least as long as the smaller
			// dimension of the base matrix.
			if (vector.Length < Math.Min(BaseMatrix.ColumnCount, BaseMatrix.RowCount))
				throw Vector.DimensionMismatch("vector");

			Decompose();
			// Solving with the conjugate-transposed Q multiplies by Q, because Q is orthogonal.
			// XOR flips the conjugate-transpose bits of the requested operation.
			return
				orthogonalFactor.SolveInto(
					operation ^ TransposeOperation.ConjugateTranspose,
					vector,
					vector).AsDenseVector();
		}

		/// <remarks>This is equivalent to the result of the Multiply method of the
		/// <see cref="OrthogonalFactor"/> property. Use the getter of the
		/// <see cref="OrthogonalFactor"/> property with either the
		/// <c>Multiply</c> or <c>Solve</c> methods instead.</remarks>
		[Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
		public virtual DenseMatrix<T> ApplyQ(MatrixOperationSide side, TransposeOperation operation, DenseMatrix<T> matrix)
		{
			Check.NotNull(matrix, "matrix");

			Decompose();
			if (side == MatrixOperationSide.Left)
			{
				if (matrix.RowCount != BaseMatrix.RowCount)
					throw Matrix.DimensionMismatch("matrix");

				return
					orthogonalFactor.SolveInto(
						operation ^ TransposeOperation.ConjugateTranspose,
						matrix,
						matrix).AsDenseMatrix();
			}
			else
			{
				// For a right-side product the matrix's columns must match the base matrix's rows.
				if (matrix.ColumnCount != BaseMatrix.RowCount)
					throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);

				// The conjugate transpose is transformed here, and its conjugate transpose is
				// what gets returned.
				Matrix<T> transposeB = matrix.ConjugateTranspose();
				orthogonalFactor.SolveInto(operation, transposeB, transposeB);
				return transposeB.ConjugateTranspose().AsDenseMatrix();
			}
		}

		/// <remarks>This is equivalent to the result of the Multiply or Solve methods of the
		/// <see cref="OrthogonalFactor"/> property. Use the getter of the
		/// <see cref="OrthogonalFactor"/> property with either the
		/// <c>Multiply</c> or <c>Solve</c> methods instead.</remarks>
		[Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
		public DenseMatrix<T> ApplyQ(TransposeOperation operation, DenseMatrix<T> matrix)
		{
			return ApplyQ(MatrixOperationSide.Left, operation, matrix);
		}

		#region Properties
		public Matrix<T> LowerTriangularFactor
		{
			get
			{
				Decompose();
				return lowerTriangularFactor;
			}
			protected set
			{
				lowerTriangularFactor = value;
			}
		}

		/// <summary>
		/// The trimmed lower triangular factor of this decomposition.
		/// </summary>
		/// <value>The trimmed lower triangular factor of this
		/// decomposition.</value>
		/// <remarks>This property returns the trimmed
		/// form of the lower triangular factor. In the case of
		/// a square matrix, the trimmed and untrimmed forms of
		/// the lower triangular factors are identical.</remarks>
		public Matrix<T> TrimmedLowerTriangularFactor
		{
			get
			{
				Decompose();
				return trimmedLowerTriangularFactor;
			}
			protected set
			{
				trimmedLowerTriangularFactor = value;
			}
		}

		public Matrix<T> OrthogonalFactor
		{
			get
			{
				Decompose();
				return orthogonalFactor;
			}
			protected set
			{
				orthogonalFactor = value;
			}
		}

		public Matrix<T> ThinOrthogonalFactor
		{
			get
			{
				Decompose();
				return thinOrthogonalFactor;
			}
			protected set
			{
				thinOrthogonalFactor = value;
			}
		}

		#endregion

		#region Solving

		public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
		{
			Check.ObjectDisposed(this);
			Check.NotNull(rightHandSide, "rightHandSide");

			if (BaseMatrix.RowCount != rightHandSide.Length)
				throw new DimensionMismatchException(
					DimensionType.Length,
					"rightHandSide",
					DimensionType.Row);

			Decompose();
			// Without a transpose flag, the order is to apply Q first and then solve with L. With
			// a transpose flag the order is reversed, because the transpose of QL is L'Q'.
			if ((operation & TransposeOperation.Transpose) == 0)
			{
				result = orthogonalFactor.SolveInto(
					operation,
					rightHandSide,
					result);

				result = trimmedLowerTriangularFactor.SolveInto(
					operation,
					result,
					result);

				return result;
			}
			else
			{
				// The right-hand side is copied into a writable result first, so the two in-place
				// solves do not change the caller's vector.
				result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);

				trimmedLowerTriangularFactor.SolveInto(operation, result, result);

				return orthogonalFactor.SolveInto(operation, result, result);
			}
		}

		public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
		{
			Check.ObjectDisposed(this);
			Check.NotNull(rightHandSide, "rightHandSide");

			if (BaseMatrix.RowCount != rightHandSide.RowCount)
				throw Matrix.DimensionMismatch("rightHandSide");

			Decompose();
			if ((operation & TransposeOperation.Transpose) == 0)
			{
				result = orthogonalFactor.SolveInto(
					operation,
					rightHandSide,
					result);

				result = trimmedLowerTriangularFactor.SolveInto(
					operation,
					result,
					result);

				return result;
			}
			else
			{
				result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);

				trimmedLowerTriangularFactor.SolveInto(operation, result, result);

				return orthogonalFactor.SolveInto(operation, result, result);
			}
		}

		public override Matrix<T> GetInverse(bool overwrite)
		{
			Check.ObjectDisposed(this);
			// Solves against an identity of RowCount size, so a valid inverse needs a square base
			// matrix. The overwrite argument is ignored, and true is always passed.
			return Solve(DenseMatrix<T>.GetIdentity(BaseMatrix.RowCount), true);
		}

		#endregion

		#region Other methods
		public override T EstimateConditionNumber()
		{
			return LowerTriangularFactor.EstimateConditionNumber();
		}

		public override int Rank(T tolerance)
		{
			Decompose();
			// An empty factor has rank zero, so the diagonal and norm are not computed for it.
			if (lowerTriangularFactor.RowCount == 0 || lowerTriangularFactor.ColumnCount == 0)
				return 0;

			// A negative tolerance asks for the default, which is epsilon * max(rows, cols) *
			// ||L||1. For example, with epsilon about 2.2e-16, a 10x4 matrix and a norm of 5, the
			// tolerance is about 1.1e-14.
			if (Operations<T>.LessThan(tolerance, Operations<T>.Zero))
				tolerance =
					Operations<T>.Multiply(
						Operations<T>.Multiply(
							Operations<T>.Epsilon,
							Operations<T>.FromInt32(Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount))),
						LowerTriangularFactor.OneNorm());

			Vector<T> diag = lowerTriangularFactor.GetDiagonal(0);
			int rank = 0;
			// Rank counts the diagonal entries whose magnitude is at least the tolerance.
			for (int i = 0; i < diag.Length; i++)
				if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(diag[i]), tolerance))
					rank++;

			return rank;
		}




		public override Vector<T> LeastSquaresSolveInto(Vector<T> rightHandSide, Vector<T> result)
		{
			// With no columns the solution is empty, and this returns before the null check on
			// rightHandSide.
			if (BaseMatrix.ColumnCount == 0)
			{
				if (result == null)
					result = Vector.Create<T>(0);

				return result;
			}

			Check.NotNull(rightHandSide, "rightHandSide");
			if (rightHandSide.Length != BaseMatrix.RowCount)
				throw new DimensionMismatchException(
					DimensionType.Length,
					"rightHandSide",
					DimensionType.Row);

			Decompose();
			DenseVector<T> b;
			// When rightHandSide and result are the same object, b works in its storage. Otherwise
			// b is a copy, so the caller's right-hand side stays unchanged.
			if (rightHandSide == result)
			{
				b = rightHandSide.AsDenseVector();
			}
			else
			{
				b = rightHandSide.ToDenseVector();
			}

			orthogonalFactor.Solve(b, true);

			// Only the first ColumnCount entries of Q'b feed the triangular solve. The remaining
			// entries hold the residual part.
			b = trimmedLowerTriangularFactor.Solve(b.GetSlice(0, BaseMatrix.ColumnCount - 1), true).AsDenseVector();

			return b.CopyTo(result);
		}
		#endregion

		#region Explicit implementation of IMatrixDecomposition
		/// <summary>
		/// Gets an array that contains the factors of this matrix decomposition.
		/// </summary>
		/// <value>An array that contains the factors of this matrix decomposition.</value>
		public override ReadOnlyCollection<Matrix<T>> Factors
		{
			get
			{
				Decompose();
				// The factor list is built once on the first request and then cached.
				if (factors == null)
				{
					Matrix<T>[] fs = new Matrix<T>[] { OrthogonalFactor, LowerTriangularFactor };
					factors = new ReadOnlyCollection<Matrix<T>>(fs);
				}

				return factors;
			}
		}

		/// <summary>
		/// Calculates the determinant of the matrix for which the decomposition was calculated.
		/// </summary>
		/// <returns>The determinant of the matrix for which the decomposition was calculated.</returns>
		public override T GetDeterminant()
		{
			Decompose();
			// The determinant is the product of the determinants of both factors.
			return Operations<T>.Multiply(orthogonalFactor.GetDeterminant(), lowerTriangularFactor.GetDeterminant());
		}
		#endregion

	}
}
