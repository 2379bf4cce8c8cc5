using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    /// <summary>
    /// Decomposes a complex triangular matrix.
    /// </summary>
    /// <typeparam name="A">
    /// The type of the real and imaginary parts of the complex elements.
    /// </typeparam>
    internal class ComplexTriangularDecomposition<A> : TriangularDecomposition<Complex<A>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexTriangularDecomposition{A}"/> class with the specified triangular matrix.
        /// </summary>
        /// <param name="a">A <see cref="TriangularMatrix{A}"/> that holds the triangular matrix.</param>
        /// <param name="overwrite">
        /// Indicates whether the specified matrix can be overwritten by the decomposition.
        /// </param>
        public ComplexTriangularDecomposition(TriangularMatrix<Complex<A>> a, bool overwrite)
            : base(a, overwrite)
        {
        }

        /// <summary>
        /// Complex elements go to the routine of the part type A, which works on the complex
        /// storage of a; the rest matches the base class.
        /// </summary>
        protected override void TriangularInvert(TriangularMatrix<Complex<A>> a)
        {
            int info;

            CoreImplementations<A>.Decompositions.TriangularInvert(
                a.StoredTriangle, a.MatrixDiagonal, a.RowCount, a.Storage, out info);

            // A positive info means a zero diagonal element, so the matrix is singular.
            if (info > 0)
            {
                throw new MatrixSingularException();
            }
        }

        /// <summary>
        /// The complex routine reports its estimate as a real value of type A.
        /// </summary>
        protected override Complex<A> EstimateTriangularConditionNumber(TriangularMatrix<Complex<A>> a)
        {
            int info;
            A estimate;

            CoreImplementations<A>.Decompositions.TriangularEstimateCondition(
                MatrixNorm.OneNorm,
                a.StoredTriangle,
                a.MatrixDiagonal,
                a.RowCount, 
                a.Storage,
                out estimate, 
                out info);

            // Widens the real estimate to a complex value with no imaginary part, so the
            // reciprocal in EstimateConditionNumber works on Complex<A>.
            return (Complex<A>)estimate;
        }
    }
}
