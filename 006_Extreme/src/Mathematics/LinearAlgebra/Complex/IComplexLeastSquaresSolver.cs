using Extreme.Mathematics.LinearAlgebra.Complex;
using Extreme.Mathematics.LinearAlgebra.Complex.Implementation;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Defines a least squares solution algorithm.
    /// </summary>
    public interface IComplexLeastSquaresSolver
    {
        /// <summary>
        /// Solves a least squares problem for the right hand side of A * x = y and returns the
        /// solution vector. Unlike the overload below, this one takes no overwrite flag.
        /// </summary>
        ComplexGeneralVector LeastSquaresSolve(ComplexVector rightHandSide);

        /// <summary>
        /// Solves a least squares problem.
        /// </summary>
        /// <param name="rightHandSide">The right hand side of an equation
        /// A * x = y.</param>
        /// <param name="overwrite">If true, the right hand side is overwritten
        /// with the solution.</param>
        /// <returns>The solution vector.</returns>
        ComplexGeneralVector LeastSquaresSolve(ComplexGeneralVector rightHandSide, bool overwrite);
    }
}
