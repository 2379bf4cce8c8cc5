namespace Extreme.Mathematics.Optimization.LinearProgramming.Implementation {
	using Extreme.Mathematics.LinearAlgebra;

	internal abstract class UpdateAlgorithm {

		internal RevisedSimplexSolver solver;
		internal int iterationsToReset;

		#region Abstract methods and properties
		/// <summary>
		/// Solves with the matrix as set in the constructor or the most
		/// recent call to UpdateInverse. Updates the inverse if necessary.
		/// </summary>
		/// <param name="input">The right hand side of the linear system.</param>
		/// <param name="output">The output vector that receives the solution.</param>
		/// <returns>True if the inverse was updated, false if not.</returns>
		public abstract bool Solve(Vector input, GeneralVector output);

		/// <summary>
		/// Solves with the transpose matrix as set in the constructor or
		/// the most recent call to UpdateInverse. Updates the inverse if necessary.
		/// </summary>
		/// <param name="input">The right hand side of the linear system.</param>
		/// <param name="output">The output vector that receives the solution.</param>
		/// <returns>True if the inverse was updated, false if not.</returns>
		public abstract bool SolveTranspose(Vector input, GeneralVector output);

		/// <summary>
		/// Refactors the inverse, then resets the iterations count to 0.
		/// </summary>
		public abstract void Refactor();

		/// <summary>
		/// Updates the inverse after changing one basis column.
		/// </summary>
		/// <param name="index">The index of the column that changed.</param>
		/// <param name="d">The input to the solution, d = B^-1*a.</param>
		public abstract void UpdateInverse(int index, GeneralVector d);

		#endregion

		#region Constructors

		protected UpdateAlgorithm(RevisedSimplexSolver solver) {
			this.solver = solver;
			// By default the inverse is never refactored on a schedule. The countdown starts at
			// int.MaxValue.
			resetIterations = int.MaxValue;
			iterationsToReset = resetIterations;
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Resets the iteration count.
		/// </summary>
		protected void ResetIterationCount() {
			iterationsToReset = resetIterations;
		}

		/// <summary>
		/// Increments the iteration count and lets the
		/// update algorithm recompute the inverse if necessary.
		/// </summary>
		protected void IncrementIterationCount() {
			// A countdown of iterations left before a refactor is forced. CheckInverse fires when
			// it reaches zero.
			iterationsToReset--;
		}

		/// <summary>
		/// Check if the inverse needs to be recomputed.
		/// </summary>
		/// <returns>True if the inverse was recomputed.</returns>
		protected bool CheckInverse() {
			if (iterationsToReset == 0) {
				// The refactor runs before the solve that asked for it. The counter is then reset
				// again, even though Refactor implementations already reset it.
				Refactor();
				iterationsToReset = resetIterations;
				return true;
			}
			return false;
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the number of iterations since the inverse was refactored.
		/// </summary>
		public int IterationsSinceReset {
			// The number of updates applied since the last reset, derived from the countdown.
			get { return resetIterations - iterationsToReset; }
		}

		/// <summary>
		/// Gets or sets the number of iterations before the inverse is
		/// computed using the Refactor method instead of updating.
		/// </summary>
		public int ResetIterations {
			get { return resetIterations; }
			set {
				// Changing the interval restarts the countdown, so IterationsSinceReset reads 0
				// afterwards.
				resetIterations = value;
				iterationsToReset = resetIterations;
			}
		}
		#endregion

		public virtual void Initialize() {
		}

		private int resetIterations;
	}

	internal class DenseUpdate: UpdateAlgorithm {
		#region Public fields

		internal GeneralMatrix inverse;

		#endregion

		#region Fields

		private GeneralVector kRow;

		#endregion

		public DenseUpdate(RevisedSimplexSolver solver): base(solver) {
		}

		public override void Initialize() {
			// The identity is used as the starting inverse, which assumes the initial basis matrix
			// is the identity.
			int size = solver.basisIndexes.Length;
			inverse = GeneralMatrix.GetIdentity(size);
		}

		/// <summary>
		/// This is a product-form rank-one update. B'^-1 = B^-1 - (d - e_k) * row_k(B^-1) / d_k.
		/// The pivot element d[index] must be nonzero, otherwise colCoef becomes infinite.
		/// </summary>
		public override void UpdateInverse(int index, GeneralVector d) {
			// kRow is a scratch buffer reused across updates. Row k is copied first because the
			// update overwrites it.
			if (kRow == null) {
				kRow = inverse.GetRow(index).ToGeneralVector();
			} else {
				inverse.GetRow(index).CopyTo(kRow);
			}
			double colCoef = -1 / d[index];
			// d temporarily becomes d - e_k for the outer product and is then restored, so the
			// caller's vector leaves unchanged.
			d[index] -= 1;
			inverse.AddOuterProduct(colCoef, d, kRow);
			d[index] += 1;
			IncrementIterationCount();
		}

		public override void Refactor() {
			for (int i = 0; i < solver.basisIndexes.Length; i++) {
				// The basis columns are assembled in place in the inverse's storage, then replaced
				// by their inverse. The inverse matrix's values serve only as workspace here.
				solver.A[solver.basisIndexes[i]].CopyTo(inverse.GetColumn(i));
			}
			LUDecomposition luDecomposition = new LUDecomposition(inverse, true);
			inverse = (GeneralMatrix)luDecomposition.GetInverse(true);
			ResetIterationCount();
		}

		public override bool Solve(Vector rightHandSide, GeneralVector solution) {
			bool refactored = CheckInverse();
			if (rightHandSide is GeneralVector) {
				inverse.AddProductToVector(1, rightHandSide, TransposeOperation.None, 0, solution);
			} else {
				solution.SetToZero();
				// For sparse inputs, B^-1 * x is accumulated as a sum of columns over the nonzero
				// entries only.
				foreach (IndexValuePair item in rightHandSide.NonzeroComponents) {
					solution.Add(item.Value, inverse.GetColumn(item.Index));
				}
			}
			return refactored;
		}

		public override bool SolveTranspose(Vector rightHandSide, GeneralVector solution) {
			bool refactored = CheckInverse();
			if (rightHandSide is GeneralVector) {
				inverse.AddProductToVector(1, rightHandSide, TransposeOperation.Transpose, 0, solution);
			} else {
				solution.SetToZero();
				// The transpose solve x^T * B^-1 sums rows of the inverse, weighted by the
				// nonzeros.
				foreach (IndexValuePair item in rightHandSide.NonzeroComponents) {
					solution.Add(item.Value, inverse.GetRow(item.Index));
				}
			}
			return refactored;
		}
	}
}
