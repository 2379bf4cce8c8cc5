using System;
using Extreme.Mathematics;

namespace Extreme.Mathematics.LinearAlgebra.IterativeSolvers.Preconditioners
{
	/// <summary>
	/// Incomplete LU-factorization preconditioner.
	/// </summary>
	/// <seealso cref="SparseMatrix"/>
	/// <seealso cref="IterativeSparseSolver"/>
	/// <seealso cref="Preconditioner"/>
	public class IncompleteLUPreconditioner : Preconditioner
	{
		#region Private fields

		SparseCompressedColumnMatrix l;
		SparseCompressedColumnMatrix u;
		SparseVectorStorage<double>[] columns;

		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="IncompleteLUPreconditioner"/> class.
		/// </summary>
		/// <param name="matrix">Sparse matrix.</param>
		public IncompleteLUPreconditioner(SparseMatrix matrix)
			: base(matrix)
		{
			// The factorization runs over the columns of the transpose, which are the rows of the
			// matrix, so this is a row-wise ILU(0) with no fill-in.
			SparseCompressedColumnMatrix mt =
				(SparseCompressedColumnMatrix)matrix.Transpose();

			columns = new SparseVectorStorage<double>[mt.ColumnCount];
			for (int c = 0; c < columns.Length; c++)
			{
				columns[c] = ((SparseVector<double>)mt.GetColumn(c)).GetStorage();
			}

			int n = mt.ColumnCount;
			int[] iw = new int[n];
			for (int i = 0; i < iw.Length; i++)
			{
				// A value of -1 marks a column that is absent from the current row; only existing
				// entries are updated, which keeps the sparsity pattern.
				iw[i] = -1;
			}
			int[] ju = new int[n];
			// Every column storage is taken to share one value array and one index array, so a
			// single pair of arrays serves all rows.
			double[] a = columns[0].Values;
			int[] rows = columns[0].Indices;

			for (int k = 0; k < n; k++)
			{
				int j1 = columns[k].StartIndex;
				int j2 = columns[k].EndIndex;

				for (int j = j1; j < j2; j++)
				{
					// Maps each column of row k to its position in the shared arrays.
					iw[rows[j]] = j;
				}
				int jj = j1;
				int ajj = -1;
				for (; jj < j2; jj++)
				{
					ajj = rows[jj];
					if (ajj >= k)
						break;
					// Each entry left of the diagonal becomes a multiplier of L, using the pivot
					// of row ajj found earlier at ju[ajj].
					double fact = a[jj] / a[ju[ajj]];
					a[jj] = fact;
					for (int k2 = columns[ajj].EndIndex, jk = ju[ajj] + 1; jk < k2; jk++)
					{
						int jw = iw[rows[jk]];
						if (jw >= 0)
							a[jw] -= fact * a[jk];
					}
				}
				// The row must hold a nonzero diagonal entry; a missing or zero pivot cannot be
				// divided by, so construction fails.
				if (ajj != k || a[jj] == 0)
					throw new DivideByZeroException();
				ju[k] = jj;
				for (int j = j1; j < j2; j++)
				{
					// Clears the markers so the next row starts with none set.
					iw[rows[j]] = -1;
				}
			}

			// Transposes back so L and U are taken from the factored matrix in its own
			// orientation.
			mt =
				(SparseCompressedColumnMatrix)mt.Transpose();

			// L gets an implied unit diagonal because the multipliers were stored below a diagonal
			// that holds U's pivots.
			l = (SparseCompressedColumnMatrix)
				mt.ExtractTriangle(
				MatrixTriangle.Lower, MatrixDiagonal.UnitDiagonal);
			u = (SparseCompressedColumnMatrix)
				mt.ExtractTriangle(
				MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal);
		}

		/// <summary>
		/// Solves the system of equations specified by a right-hand vector.
		/// </summary>
		/// <param name="rightHandSide">The right-hand vector of the system of equations.</param>
		/// <param name="overwrite">Specifies whether to overwrite the right-hand side
		/// vector with the result.</param>
		/// <returns>The vector that results from running the preconditioner.</returns>
		public override DenseVector Solve(DenseVector rightHandSide, bool overwrite)
		{
			if (object.ReferenceEquals(rightHandSide, null))
				throw new ArgumentNullException("rightHandSide");
			if (this.RowCount != rightHandSide.Length)
				throw new DimensionMismatchException(
					DimensionType.Length, "rightHandSide",
					DimensionType.Row);

			DenseVector result = rightHandSide;
			if (!overwrite)
				result = (DenseVector)result.Clone();

			// Applies (LU)^-1 as a forward substitution with L followed by a back substitution
			// with U.
			l.Solve(result, true);
			this.u.Solve(result, true);
			
			return result;
		}

		/// <summary>
		/// Solves the transpose system of equations specified by a right-hand side vector.
		/// </summary>
		/// <param name="rightHandSide">The right-hand vector of the system of equations.</param>
		/// <param name="overwrite">Specifies whether to overwrite the right-hand side
		/// vector with the result.</param>
		/// <returns>The solution vector.</returns>
		public override DenseVector SolveTranspose(DenseVector rightHandSide, bool overwrite)
		{
			if (object.ReferenceEquals(rightHandSide, null))
				throw new ArgumentNullException("rightHandSide");
			if (this.RowCount != rightHandSide.Length)
				throw new DimensionMismatchException(
					DimensionType.Length, "rightHandSide",
					DimensionType.Row);

			DenseVector result = rightHandSide;
			if (!overwrite)
				result = (DenseVector)result.Clone();

			// The transpose of LU is U^T L^T, so the order is reversed here.
			u.SolveTranspose(result, true);
			this.l.SolveTranspose(result, true);
			
			return result;
		}

	}
}
