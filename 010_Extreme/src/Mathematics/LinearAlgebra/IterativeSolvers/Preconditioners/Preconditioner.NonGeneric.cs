using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.IterativeSolvers;

namespace Extreme.Mathematics.LinearAlgebra.IterativeSolvers.Preconditioners
{
	/// <summary>
	/// Base class for linear operators that serve as a preconditioner in a
	/// sparse solver algorithm.
	/// </summary>
	public abstract class Preconditioner : LinearOperator
	{
		#region Private fields

		/// <summary>
		/// Only its dimensions are used here; subclasses build their own solve data from it and do
		/// not change it.
		/// </summary>
		private LinearOperator linearOperator;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Preconditioner"/> class.
		/// </summary>
		/// <param name="linearOperator">The linear operator.</param>
		/// <exception cref="ArgumentNullException"><paramref name="linearOperator"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><paramref name="linearOperator"/> is not square.</exception>
		protected Preconditioner(LinearOperator linearOperator)
		{
			if (object.ReferenceEquals(linearOperator, null))
				throw new ArgumentNullException("linearOperator");
			// A preconditioner must be applied as an approximate inverse, so only square operators
			// are accepted.
			if (linearOperator.RowCount != linearOperator.ColumnCount)
				throw Global.ArgumentException(
					Exceptions.MatrixMustBeSquare, "linearOperator");

			this.linearOperator = linearOperator;
		}

		/// <summary>
		/// Gets the original linear operator.
		/// </summary>
		/// <value>The original linear operator.</value>
		public LinearOperator LinearOperator
		{
			get { return linearOperator; }
		}

		/// <summary>
		/// Gets the number of rows of this instance.
		/// </summary>
		/// <value>The number of rows of this instance.</value>
		public override int RowCount
		{
			get { return linearOperator.RowCount; }
		}

		/// <summary>
		/// Gets the number of columns of this instance.
		/// </summary>
		/// <value>The number of columns of this instance.</value>
		public override int ColumnCount
		{
			get { return linearOperator.ColumnCount; }
		}

		/// <summary>
		/// Computes the rank of this linear operator.
		/// </summary>
		/// <param name="tolerance">Tolerance used to determine if an eigenvalue is 0.</param>
		/// <returns>
		/// The number of rows of this instance.
		/// </returns>
		public override int Rank(double tolerance)
		{
			// Reports full rank without looking at the tolerance, as a preconditioner is assumed
			// to be invertible.
			return this.RowCount;
		}

		/// <summary>
		/// Computes the matrix-vector product. The result
		/// is stored in a new vector that is returned.
		/// </summary>
		/// <param name="vector">The right-hand vector.</param>
		/// <returns>The product vector.</returns>
		public override Vector Multiply(Vector vector)
		{
			// A preconditioner is only applied through Solve, so the forward product is not
			// provided.
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Computes the matrix-transpose-vector product. The 
		/// result is stored in a new vector that is returned.
		/// </summary>
		/// <param name="vector">The right-hand vector.</param>
		/// <returns>The product vector.</returns>
		public override Vector MultiplyTranspose(Vector vector)
		{
			throw new NotSupportedException();
		}
	}
}
