using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Defines a least squares solution algorithm.
    /// </summary>
    public interface ILeastSquaresSolver
    {
        /// <summary>
        /// Solves a least squares problem.
        /// </summary>
        /// <param name="rightHandSide">The right hand side of an equation
        /// A * x = y.</param>
        /// <returns>The solution vector.</returns>
        GeneralVector LeastSquaresSolve(Vector rightHandSide);

        /// <summary>
        /// Solves a least squares problem.
        /// </summary>
        /// <param name="rightHandSide">The right hand side of an equation
        /// A * x = y.</param>
        /// <param name="overwrite">If true, the right hand side is overwritten
        /// with the solution.</param>
        /// <returns>The solution vector.</returns>
        GeneralVector LeastSquaresSolve(GeneralVector rightHandSide, bool overwrite);
    }
}
