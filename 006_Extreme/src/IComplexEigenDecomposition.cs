using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// Eigen results for element type A: eigenvalues and eigenvectors are Complex&lt;A&gt;, while
    /// RawEigenvectors keeps the real type A.
    /// </summary>
    internal interface IComplexEigenDecomposition<A>
    {
        /// <summary>
        /// Returns a vector containing the eigenvalues of this
        /// matrix.
        /// </summary>
        Vector<Complex<A>> ComplexEigenvalues { get; }
        /// <summary>
        /// Returns a matrix containing the right eigenvectors of this
        /// matrix.
        /// </summary>
        Matrix<Complex<A>> ComplexEigenvectors { get; }
        /// <summary>
        /// Returns a matrix containing the eigenvectors of this
        /// matrix.
        /// </summary>
        Matrix<A> RawEigenvectors { get; }
    }
}
