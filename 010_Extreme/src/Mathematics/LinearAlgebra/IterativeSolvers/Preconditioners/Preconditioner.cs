using System;
using System.Linq;

namespace Extreme.Mathematics.LinearAlgebra.IterativeSolvers.Preconditioners
{
    /// <summary>
    /// Base class for preconditioners.
    /// </summary>
    /// <typeparam name="T">The type of the elements in the matrix.</typeparam>
    /// <remarks>
    /// A preconditioner is a linear operator which, in the context of iterative linear
    /// solvers, is applied in a certain way to modify the system so that it becomes easier to 
    /// solve. In particular, the condition number of the system may be improved which means that
    /// fewer iterations are required to solve the system within a certain accuracy.
    /// </remarks>
    /// 
    public abstract class Preconditioner<T> : LinearOperator<T>
    {
        /// <summary>
        /// Set once in the constructor and exposed through LinearOperator; the preconditioner's
        /// dimensions are copied from it at construction.
        /// </summary>
        LinearOperator<T> linearOperator;

        /// <summary>
        /// Initializes a new instance of the Preconditioner class.
        /// </summary>
        /// <param name="linearOperator">The linear operator for which to
        /// create a preconditioner.</param>
        /// 
        /// <exception cref="ArgumentNullException"><i>linearOperator</i> is null.</exception>
        /// 
        protected Preconditioner(LinearOperator<T> linearOperator)
            : base(linearOperator.RowCount, linearOperator.ColumnCount)
        {
            // The base constructor reads RowCount and ColumnCount from linearOperator before this
            // check runs, so a null argument fails there first rather than with the named
            // ArgumentNullException.
            Require.ArgumentNotNull(linearOperator, "linearOperator");
            Require.ArgumentNotNull(linearOperator, "linearOperator");

            // Remember the linear operator.
            this.linearOperator = linearOperator;
        }

        /// <summary>
        /// Gets the underlying linear operator.
        /// </summary>
        public LinearOperator<T> LinearOperator
        {
            get
            {
                return linearOperator;
            }
        }

        /// <summary>
        /// Returns the rank of the operator.
        /// </summary>
        /// <param name="tolerance">A value which indicates the precision the
        /// estimate of the rank must have. For example, an exact result is requested
        /// by specifying a tolerance of 0.</param>
        /// <returns>
        /// An approximation of the rank, i.e. the linear independence of the rows of the matrix.
        /// With a positive tolerance, an approximate computation method is used which in some cases
        /// may underestimate the rank.
        /// </returns>
        /// <seealso href="http://en.wikipedia.org/wiki/Rank_(linear_algebra)">Rank (linear algebra)</seealso>
        /// 
        public override int Rank(T tolerance)
        {
            // The preconditioner is treated as having full rank, so the tolerance is ignored and
            // the row count is returned without any computation.
            return RowCount;
        }

        /// <summary>
        /// The implementation of the core matrix multiplication and addition operation.
        /// </summary>
        /// <param name="leftFactor">The factor to multiply with the transposed left matrix or vector.</param>
        /// <param name="left">The left matrix or vector.</param>
        /// <param name="productFactor">The factor to multiply with the product of the matrices.</param>
        /// <param name="transpose">Indicates whether to transpose the matrix before carrying
        /// out the multiplication.</param>
        /// <param name="rightFactor">The factor to multiply with the old values of the result matrix.</param>
        /// <param name="result">Upon entry, this matrix contains the old values which are to
        /// be combined with the product of the matrices. Upon exit, it contains the result
        /// of the multiplication and addition operation.</param>
        /// 
        /// <returns><i>result</i></returns>
        /// 
        protected override Vector<T> MultiplyAndAddAsLeftFactorCore(
            T leftFactor, Vector<T> left, T productFactor, TransposeOperation transpose,
            Vector<T> rightFactor, Vector<T> result)
        {
            // Preconditioners support only being applied from the right, so every
            // left-multiplication path throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Multiplies this instance by a vector from the left, i.e. <b>y</b><super>T</super> = <b>x</b><super>T</super>M.
        /// </summary>
        /// <param name="transpose">Indicates whether to transpose the matrix before carrying
        /// out the multiplication.</param>
        /// <param name="right">The vector to be multiplied with this matrix from the left.</param>
        /// <param name="result">The vector to be replaced by the product or <c>null</c>.</param>
        /// 
        /// <returns><i>result</i></returns>
        /// 
        /// <exception cref="ArgumentNullException"><i>right</i> is <c>null</c>.</exception>
        /// <exception cref="DimensionMismatchOperationException">
        /// The size of <i>right</i> is incompatible with the dimensions of the matrix.
        /// </exception>
        /// 
        protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
        {
            // Multiplying from the left throws for the same reason, regardless of the transpose
            // option.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Solves a system of linear equations, <b>Mx</b> = <b>b</b>, with this matrix (<b>M</b>) as the
        /// coefficient matrix.
        /// </summary>
        /// <param name="operation">
        /// A value which indicates whether to solve the system with the matrix or its transpose.
        /// </param>
        /// <param name="rightHandSide">The right hand side vector, a right-multiplied one-column matrix.</param>
        /// <param name="result">
        /// The vector to be replaced by the solution vector or <c>null</c>.
        /// </param>
        /// 
        /// <returns><i>result</i></returns>
        /// 
        /// <exception cref="ArgumentNullException"><i>rightHandSide</i> is <c>null</c>.</exception>
        /// <exception cref="DimensionMismatchOperationException">
        /// The length of <i>rightHandSide</i> is incompatible with the number of rows (or columns
        /// in the case where <i>operation</i> is <c>Transpose</c> or <c>ConjugateTranspose</c>
        /// and the matrix is not symmetric or Hermitian) of the matrix.
        /// </exception>
        /// 
        public override Vector<T> SolveInto(
           TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            // Solving with the preconditioner as coefficient matrix is not offered here; derived
            // classes apply it through the right-multiplication path instead.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Finds a least-squares solution to a system of linear equations, <b>Mx</b> = <b>b</b>,
        /// with this matrix (<b>M</b>) as the coefficient matrix.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector, a right-multiplied one-column matrix.</param>
        /// <param name="result">
        /// The vector to be replaced by the solution vector or <c>null</c>.
        /// </param>
        /// 
        /// <returns><i>result</i></returns>
        /// 
        /// <exception cref="ArgumentNullException"><i>rightHandSide</i> is <c>null</c>.</exception>
        /// <exception cref="DimensionMismatchOperationException">
        /// The length of <i>rightHandSide</i> is incompatible with the number of rows of the matrix. 
        /// </exception>
        /// 
        public override Vector<T> LeastSquaresSolveInto(Vector<T> rightHandSide, Vector<T> result)
        {
            // Least-squares solving is likewise unsupported and always throws.
            throw new NotSupportedException();
        }
    }
}
