using System;

namespace Extreme.Mathematics.LinearAlgebra
{
	/// <summary>
	/// Represents the LU-decomposition (factorization) of a matrix.
	/// </summary>
	/// <remarks>Normally not used directly by clients. This functionality
	/// is exposed through the <see cref="Matrix" /> class and <see cref="LinearSystemSolver" />.
	/// </remarks>
	public sealed class LUDecomposition : Decomposition
	{
		/// <summary>
		/// Holds the packed factors: U on and above the diagonal, L below it, with L's unit
		/// diagonal implied rather than stored.
		/// </summary>
		GeneralMatrix lu;
		/// <summary>
		/// Pivot indices as returned by Dgetrf, 1-based: row i was swapped with row piv[i] - 1. The
		/// length is min(rows, columns).
		/// </summary>
		int[] piv;
		double oneNorm;
		bool oddRowChanges;
		Kernel.DoubleDataBlock block; //< data, offset and stride of the 'lu' matrix.
		/// <summary>
		/// Replaced in both constructors by this value times min(rows, columns). For a 3x5 matrix
		/// that gives 3 * 2.2250738585072014e-16.
		/// </summary>
		double tolerance = 2.2250738585072014e-16;

		/// <summary>
		/// Initializes a new instance of the <see cref="LUDecomposition"/> class.
		/// </summary>
		/// <param name="matrix">The matrix to be factorized.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <b>null</b>.</exception>
		public LUDecomposition(Matrix matrix)
			: base(matrix)
		{
			if (null == matrix)
				ThrowException.ArgumentNull("matrix");
			// A diagonal entry of U at or below this threshold marks the matrix singular, even
			// when Dgetrf reports success.
			tolerance = 2.2250738585072014e-16 * Math.Min(matrix.rowCount, matrix.columnCount);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LUDecomposition"/> class.
		/// </summary>
		/// <param name="matrix">A <see cref="LinearAlgebra.GeneralMatrix"/> that represents the matrix to be factorized.</param>
		/// <param name="overwrite">If <b>true</b>, the decomposition may be computed by overwriting the data of
		/// the matrix.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <b>null</b>.</exception>
		public LUDecomposition(GeneralMatrix matrix, bool overwrite)
			: base(matrix, overwrite)
		{
			if (null == (Matrix)matrix)
				ThrowException.ArgumentNull("matrix");
			tolerance = 2.2250738585072014e-16 * Math.Min(matrix.rowCount, matrix.columnCount);
		}

		/// <summary>
		/// Computes the decomposition.
		/// </summary>
		public override void Decompose()
		{
			DecomposeInternal(true);
		}

		/// <summary>
		/// restoreElementOrder = false leaves 'block' in the kernel's layout so that a following
		/// Dgetrs or Dgecon can use it directly. The caller must then call block.Restore(lu)
		/// itself. Returns true only when this call did the factorization.
		/// </summary>
		private bool DecomposeInternal(bool restoreElementOrder)
		{
			// Factorization runs at most once. Later calls return false, and callers then rebuild
			// 'block' from 'lu'.
			if (Done)
				return false;
			if (null == (Matrix)lu)
			{
				// We use a variation of the borrow-return pattern: if the 'overwrite' 
				// flag is set and the matrix is a GeneralMatrix, we just use its
				// data as input and output
				if ((BaseMatrix is GeneralMatrix) && Overwrite)
				{
					// Overwrite mode shares storage with the caller's matrix, so the caller's data
					// is replaced by the factors.
					lu = (GeneralMatrix)BaseMatrix;
				}
				else // Otherwise, make a copy
					lu = BaseMatrix.ToGeneralMatrix();
			}

			// Get the 1-norm for later condition number estimation
			oneNorm = lu.OneNorm();
			// Preallocate the pivot array.
			piv = new int[Math.Min(lu.rowCount, lu.columnCount)];
			int info = 0;

			// Now we compute the LU decomposition
			block = new Kernel.DoubleDataBlock(lu);
			Kernel.Lapack.Dgetrf(
				(Int32)lu.rowCount,
				(Int32)lu.columnCount,
				block.Data,
				block.Offset,
				block.Stride,
				piv,
				out info);

			// Until this Restore runs, 'lu' may not hold its elements in its own element order.
			if (restoreElementOrder)
				block.Restore(lu);

			// Singularity can be determined by checking the info
			// value: If it is positive, the matrix iis singular.
			if (info > 0)
				SetSingular();
			else if (lu.GetDiagonal(0).AbsoluteMin() <= tolerance)
				SetSingular();

			// Done is set even when the matrix is singular, so a singular result is cached and
			// never recomputed.
			Done = true;
			return true;
		}

		/// <summary>
		/// Applies the permutation matrix described by this decomposition to the specified vector.
		/// </summary>
		/// <param name="vector">The vector to which the permutation is to be applied.</param>
		/// <returns>The permuted vector.</returns>
		/// <remarks>The returned vector is newly allocated.</remarks>
		public Vector ApplyP(Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			// Longer vectors are accepted. Only the first piv.Length entries can be moved.
			if (BaseMatrix.rowCount > vector.Length)
				throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
			return ApplyP(vector, false);
		}

		/// <summary>
		/// Applies the permutation matrix described by this decomposition to the specified vector.
		/// </summary>
		/// <param name="vector">The vector to which the permutation is to be applied.</param>
		/// <param name="overwrite">If this parameter is <b>true</b>, the permutation is
		/// computed in-place, overwriting the information in <paramref name="vector"/>.
		/// If overwrite is <b>false</b>, a new GeneralVector
		/// is allocated by the method that represents the result.</param>
		/// <returns>The permuted vector.</returns>
		public Vector ApplyP(Vector vector, bool overwrite)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (BaseMatrix.rowCount > vector.Length)
				throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);

			Decompose();

			if (!overwrite)
				vector = vector.ToGeneralVector();

			// The swaps are applied in order, as LAPACK does. Reordering them would give a
			// different permutation.
			for (int i = 0; i < piv.Length; i++)
			{
				// i is 0-based and piv[i] is 1-based, so this test is true even when piv[i] - 1 ==
				// i. That case performs a harmless self-swap.
				if (i != piv[i])
				{
					double v = vector[i];
					vector[i] = vector[piv[i] - 1];
					vector[piv[i] - 1] = v;
				}
			}
			return vector;
		}

		/// <summary>
		/// Applies the permutation matrix described by this decomposition to the specified matrix.
		/// </summary>
		/// <param name="matrix">The matrix to which the permutation is to be applied.</param>
		/// <returns>The permuted matrix.</returns>
		/// <remarks>The returned matrix is newly allocated.</remarks>
		public GeneralMatrix ApplyP(Matrix matrix)
		{
			if (matrix == null)
				ThrowException.ArgumentNull("matrix");
			if (BaseMatrix.rowCount > matrix.rowCount)
				throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);

			Decompose();

			return ApplyP(matrix.ToGeneralMatrix(), true);
		}

		/// <summary>
		/// Applies the permutation matrix described by this decomposition to the specified matrix.
		/// </summary>
		/// <param name="matrix">The matrix to which the permutation is to be applied.</param>
		/// <param name="overwrite">If this parameter is <b>true</b>, the permutation is
		/// computed in-place, overwriting the information in <paramref name="matrix"/>.
		/// If overwrite is <b>false</b>, a new GeneralMatrix
		/// is allocated by the method that represents the result.</param>
		/// <returns>The permuted matrix.</returns>
		public GeneralMatrix ApplyP(GeneralMatrix matrix, bool overwrite)
		{
			if (null == (Matrix)matrix)
				ThrowException.ArgumentNull("matrix");
			if (BaseMatrix.rowCount > matrix.rowCount)
				throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);

			Decompose();

			// 'step' is the distance between the starts of consecutive rows in the storage. In
			// column-major order the next row begins one element later.
			int step = matrix.elementOrder == MatrixElementOrder.ColumnMajor ?
				1 : matrix.stride;

			if (overwrite)
			{
				// 'temp' is a movable row view. Re-pointing its offset selects row piv[count] - 1
				// without allocating a new vector.
				GeneralVector temp = (GeneralVector)matrix.GetRow(0);
				int count = 0;
				foreach (GeneralVector row in matrix.Rows)
				{
					temp.offset = matrix.offset + (piv[count++] - 1) * step;
					Vector.Swap(temp, row);
					// Rows after min(rows, columns) have no pivot entry and stay where they are.
					if (count == piv.Length)
						break;
				}
				return matrix;
			}

			// Create a new, empty matrix (not cleared) and fill this
			// matrix with the rows of the original matrix, in the
			// order specified by piv
			GeneralMatrix b = new GeneralMatrix(matrix.rowCount, matrix.columnCount);
			GeneralVector a = (GeneralVector)matrix.GetRow(0);
			GeneralVector c = (GeneralVector)b.GetRow(0);

			int count2 = 0;
			// Marks rows of b that already hold their final or swapped content. This lets the
			// sequence of swaps be replayed while copying from the source only once per row.
			bool[] swapped = new bool[b.rowCount];
			foreach (GeneralVector row in b.Rows)
			{
				if (count2 < piv.Length)
				{
					int pi = piv[count2] - 1;
					// c is a row view into b. Adding pi to the offset assumes b's rows are one
					// element apart.
					c.offset = b.offset + pi;
					if(!swapped[count2])
					{
						// Row pi of b has already been filled by an earlier swap, so its current
						// content must come from b, not from the source matrix.
						if (swapped[pi])
						  c.CopyTo(row); // Just copy from b
						else
						{
							a.offset = matrix.offset + (pi) * step;
							a.CopyTo(row);
						}

						// Completes the swap: the source's row count2 is written into b's row pi.
						a.offset = matrix.offset + count2 * step;
						a.CopyTo(c);
					}

					else if(!swapped[pi])
					{
						row.CopyTo(c);
						a.offset = matrix.offset + (pi) * step;
						a.CopyTo(row);
					}
					else // Just swap rows in b
					{
						GeneralVector.Swap(c, row);
					}
					swapped[count2] = swapped[pi] = true;

				}
				else if(!swapped[count2])
				{
					a.offset = matrix.offset + count2 * step;
					a.CopyTo(row);
				}
				count2++;
			}
			return b;
		}

		/// <summary>
		/// Gets the upper triangular factor.
		/// </summary>
		/// <value>The upper triangular factor of the decomposition.</value>
		public TriangularMatrix UpperTriangularFactor
		{
			get
			{
				Decompose();
				// In column-major order U is the first min(m, n) rows of 'lu', with its own
				// diagonal. The row-major case extracts it with its own diagonal as well.
				if (lu.elementOrder == MatrixElementOrder.ColumnMajor)
				{
					return TriangularMatrix.ExtractUpperTriangle(
						lu, Math.Min(lu.rowCount, lu.columnCount),
						lu.columnCount,
						MatrixDiagonalMode.NonUnitDiagonal);
				}
				else
					return TriangularMatrix.ExtractUpperTriangle(lu, MatrixDiagonalMode.NonUnitDiagonal);
			}
		}

		/// <summary>
		/// Gets the lower triangular factor.
		/// </summary>
		/// <value>The lower triangular factor of the decomposition.</value>
		public TriangularMatrix LowerTriangularFactor
		{
			get
			{
				Decompose();
				if (lu.elementOrder == MatrixElementOrder.ColumnMajor)
				{
					return TriangularMatrix.ExtractLowerTriangle(
						lu, lu.rowCount,
						Math.Min(lu.rowCount, lu.columnCount),
						MatrixDiagonalMode.UnitDiagonal);
				}
				else
					return TriangularMatrix.ExtractLowerTriangle(lu, MatrixDiagonalMode.UnitDiagonal);
			}
		}

		/// <summary>
		/// Solves the system Ax = b using the current decomposition.
		/// </summary>
		/// <param name="rightHandSide">The b-vector of the system.</param>
		/// <param name="overwrite">if set to <c>true</c>, the operation may overwrite the elements of <paramref name="rightHandSide"/>.</param>
		/// <returns>he x-vector of the system.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <see langword="null"/>.</exception>
		/// <exception cref="DimensionMismatchException"><paramref name="rightHandSide" /> has an
		/// incompatible length with the decomposed matrix.</exception>
		/// <exception cref="MatrixSingularException">The matrix is singular, and
		/// no solution can be computed.</exception>
		/// <exception cref="MatrixNotSquareException">The
		/// solution of a non-square system is requested.</exception>
		public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
		{
			if (rightHandSide == null)
				ThrowException.ArgumentNull("rightHandSide");

			if (BaseMatrix.rowCount != BaseMatrix.columnCount)
				throw Matrix.NotSquareException();

			if (BaseMatrix.rowCount != rightHandSide.Length)
				throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);

			// The factors are kept in kernel layout so that Dgetrs can use 'block' without
			// re-mapping it.
			bool decomposed = DecomposeInternal(false);

			if (IsSingular())
			{
				// Restore is needed only when this call decomposed and left 'lu' unrestored.
				if (decomposed && lu.elementOrder == MatrixElementOrder.RowMajor)
					block.Restore(lu);
				throw new MatrixSingularException();
			}

			GeneralVector x2 = rightHandSide;
			if (!overwrite)
				x2 = (GeneralVector)rightHandSide.Clone();

			// Decompose had already run and restored 'lu', so it must be mapped again for the
			// kernel.
			if (!decomposed)
				block = new Kernel.DoubleDataBlock(lu);

			Int32 info = 0;
			int len;
			// Dgetrs needs contiguous storage. A strided vector is copied out here and copied back
			// after the solve.
			double[] arr = Kernel.CopyToContiguousStorage(x2, out len);

			Kernel.Lapack.Dgetrs(
				TransposeOperation.None,
				lu.rowCount,
				1,
				block.Data, block.Offset, block.Stride,
				piv,
				arr, len, x2.length,
				out info);

			Kernel.CopyFromContiguousStorage(arr, x2);

			// Puts 'lu' back into its own element order, whichever path created 'block'.
			block.Restore(lu);

			return x2;
		}

		/// <summary>
		/// Solves the system AX = B using the current decomposition.
		/// </summary>
		/// <param name="rightHandSide">The B-matrix of the system.</param>
		/// <param name="overwrite">if set to <c>true</c>, the operation may overwrite the elements of <paramref name="rightHandSide"/>.</param>
		/// <returns>he X-matrix of the system.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <see langword="null"/>.</exception>
		/// <exception cref="DimensionMismatchException"><paramref name="rightHandSide" /> has an
		/// incompatible length with the decomposed matrix.</exception>
		/// <exception cref="MatrixSingularException">The matrix is singular, and
		/// no solution can be computed.</exception>
		/// <exception cref="MatrixNotSquareException">The
		/// solution of a non-square system is requested.</exception>
		public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
		{
			if (null == (Matrix)rightHandSide)
				ThrowException.ArgumentNull("rightHandSide");

			if (BaseMatrix.rowCount != BaseMatrix.columnCount)
				throw Matrix.NotSquareException();

			if (BaseMatrix.rowCount != rightHandSide.rowCount)
				throw new DimensionMismatchException(DimensionType.Row, "rightHandSide", DimensionType.Row);

			bool decomposed = DecomposeInternal(false);

			if (IsSingular())
			{
				if (decomposed)
					block.Restore(lu);
				throw new MatrixSingularException();
			}

			GeneralMatrix x = rightHandSide;

			if (!overwrite)
				x = (GeneralMatrix)rightHandSide.Clone();

			if (!decomposed)
				block = new Kernel.DoubleDataBlock(lu);

			Int32 info = 0;

			Kernel.DoubleDataBlock block2 = new Kernel.DoubleDataBlock(x);
			Kernel.Lapack.Dgetrs(
				TransposeOperation.None,
				lu.rowCount,
				x.columnCount,
				block.Data, block.Offset, block.Stride,
				piv,
				block2.Data, block2.Offset, block2.Stride,
				out info);

			block2.Restore(x);
			block.Restore(lu);
			return x;
		}

		/// <summary>
		/// Solves the system <m>X*A = </m> B using the current decomposition.
		/// </summary>
		/// <param name="rightHandSide">The B-matrix of the system.</param>
		/// <param name="overwrite">if set to <c>true</c>, the operation may overwrite the elements of <paramref name="rightHandSide"/>.</param>
		/// <returns>he X-matrix of the system.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <see langword="null"/>.</exception>
		/// <exception cref="DimensionMismatchException"><paramref name="rightHandSide" /> has an
		/// incompatible length with the decomposed matrix.</exception>
		/// <exception cref="MatrixSingularException">The matrix is singular, and
		/// no solution can be computed.</exception>
		public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite)
		{
			if (null == (Matrix)rightHandSide)
				ThrowException.ArgumentNull("rightHandSide");

			bool decomposed = DecomposeInternal(false);

			if (IsSingular())
			{
				if (decomposed)
					block.Restore(lu);
				throw new MatrixSingularException();
			}

			GeneralMatrix x = rightHandSide;

			if (!overwrite)
				x = (GeneralMatrix)rightHandSide.Clone();

			if (!decomposed)
				block = new Kernel.DoubleDataBlock(lu);

			Int32 info = 0;

			Kernel.DoubleDataBlock block2 = new Kernel.DoubleDataBlock(x);
			Kernel.Lapack.Dgetrs(
				TransposeOperation.Transpose,
				lu.rowCount,
				x.columnCount,
				block.Data, block.Offset, block.Stride,
				piv,
				block2.Data, block2.Offset, block2.Stride,
				out info);

			block2.Restore(x);
			block.Restore(lu);
			return x;
		}

		/// <summary>
		/// Solves the system <m>xA = b</m> using the current decomposition.
		/// </summary>
		/// <param name="rightHandSide">The b-vector of the system.</param>
		/// <param name="overwrite">if set to <c>true</c>, the operation may overwrite the elements of <paramref name="rightHandSide"/>.</param>
		/// <returns>he x-vector of the system.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <see langword="null"/>.</exception>
		/// <exception cref="DimensionMismatchException"><paramref name="rightHandSide" /> has an
		/// incompatible length with the decomposed matrix.</exception>
		/// <exception cref="MatrixSingularException">The matrix is singular, and
		/// no solution can be computed.</exception>
		/// <exception cref="MatrixNotSquareException">The
		/// solution of a non-square system is requested.</exception>
		public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite)
		{
			if (rightHandSide == null)
				ThrowException.ArgumentNull("rightHandSide");
			if (BaseMatrix.rowCount != BaseMatrix.columnCount)
				throw Matrix.NotSquareException();
			if (BaseMatrix.rowCount != rightHandSide.Length)
				throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);

			bool decomposed = DecomposeInternal(false);

			if (IsSingular())
			{
				if (decomposed && lu.elementOrder == MatrixElementOrder.RowMajor)
					block.Restore(lu);
				throw new MatrixSingularException();
			}

			GeneralVector x = rightHandSide;
			if (!overwrite)
				x = (GeneralVector)rightHandSide.Clone();

			if (!decomposed)
				block = new Kernel.DoubleDataBlock(lu);
			int info = 0;
			int len;
			double[] arr = Kernel.CopyToContiguousStorage(x, out len);

			Kernel.Lapack.Dgetrs(
				 TransposeOperation.Transpose,
				 lu.rowCount,
				 1,
				 block.Data, block.Offset, block.Stride,
				 piv,
				 arr, len, x.length,
				 out info);

			Kernel.CopyFromContiguousStorage(arr, x);

			block.Restore(lu);

			return x;

		}

		/// <summary>
		/// Gets the rank of the <see cref="Decomposition.BaseMatrix" />.
		/// </summary>
		/// <param name="tolerance">The relative tolerance used for determining
		/// what is considered zero. If the value is negative, a tolerance value 
		/// equal to <m>\varepsilon \max  \left( {m,n} \right)\left\| A
		/// \right\|_1</m> is used, where <m>\varepsilon</m> is the machine precision.</param>
		/// <returns>The rank of the <see cref="Decomposition.BaseMatrix" />.</returns>
		public override int Rank(double tolerance)
		{
			Decompose();
			if (tolerance < 0.0)
				tolerance = 2.2250738585072014e-16 * Math.Max(BaseMatrix.rowCount, BaseMatrix.columnCount) *
							oneNorm;

			Vector v = lu.GetDiagonal(0);

			// The number of diagonal entries of U larger than the threshold. At most min(m, n).
			int r = 0;
			for (int i = 0; i < v.Length; i++)
			{
				if (Math.Abs(v[i]) > tolerance)
					++r;
			}

			return r;
		}

		/// <summary>
		/// Calculates the determinant of the decomposed matrix.
		/// </summary>
		/// <returns>The determinant of this decomposition.</returns>
		/// <remarks>The determinant is calculated by evaluating the upper
		/// triangular factor of the decomposition.</remarks>
		public override double GetDeterminant()
		{
			if (BaseMatrix.rowCount != BaseMatrix.columnCount)
				throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));

			Decompose();

			// Get the determinant of the LU factor...
			double determinant = UpperTriangularFactor.GetDeterminant();

			// ... and adjust for row changes
			oddRowChanges = false;
			for (int i = 0; i < piv.Length; i++)
			{
				// Each pivot that moves a row flips the sign once.
				if (i != piv[i] - 1)
					oddRowChanges = !oddRowChanges;

			}

			// If there have been an odd number of changes the sign changes
			return oddRowChanges ? -determinant : determinant;

		}

		/// <summary>
		/// Calculates the inverse of the original matrix.
		/// </summary>
		/// <returns>The inverse of the original matrix.</returns>
		public override Matrix GetInverse()
		{
			return GetInverse(false);
		}

		/// <summary>
		/// Calculates the inverse of the original matrix.
		/// </summary>
		/// <param name="overwrite">If this parameter is <b>true</b>, the
		/// inversion is performed by overwriting the decomposed matrix.</param>
		/// <exception cref="MatrixSingularException">Thrown when the
		/// matrix is singular.</exception>
		/// <returns>The inverse of the original matrix.</returns>
		public Matrix GetInverse(bool overwrite)
		{

			if (BaseMatrix.rowCount != BaseMatrix.columnCount)
				throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));

			// Dgetri reads the factors in 'lu's own element order, so they must be restored first.
			DecomposeInternal(true);

			if (IsSingular())
				throw new MatrixSingularException();

			GeneralMatrix inverse;
			if (overwrite)
				inverse = lu;
			else
				inverse = lu.ToGeneralMatrix();

			Int32 info;
			Kernel.Lapack.Dgetri(
				inverse.rowCount, inverse.data, inverse.offset, inverse.stride, piv, out info);

			return inverse;
		}

		/// <summary>
		/// Estimates the condition number of the matrix in 1-norm.
		/// </summary>
		/// <returns>The estimated condition number of the matrix.</returns>
		public override double EstimateConditionNumber()
		{
			bool decomposed = DecomposeInternal(false);

			// make sure lu is mapped in memory
			if (!decomposed)
				block = new Kernel.DoubleDataBlock(lu);

			Int32 info;
			double rcond;
			Kernel.Lapack.Dgecon(MatrixNorm.OneNorm, lu.rowCount, block.Data, block.Offset, block.Stride, oneNorm, out rcond, out info);
			block.Restore(lu);
			// Dgecon returns the reciprocal estimate. A zero estimate gives positive infinity.
			return 1.0 / rcond;

		}

	}
}
