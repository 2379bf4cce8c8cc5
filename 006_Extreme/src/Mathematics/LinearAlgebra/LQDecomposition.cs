using System.Collections.ObjectModel;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// The LQ decomposition A = L·Q of a matrix, with L lower triangular and Q orthogonal (unitary).
    /// </summary>
    public abstract class LQDecomposition<T> : Decomposition<T>
    {
        TriangularMatrix<T> lower, trimmedLower;
        Matrix<T> orthogonal, thinOrthogonal;

        protected LQDecomposition(Matrix<T> matrix, bool overwrite) : base(matrix, overwrite) { }

        public TriangularMatrix<T> LowerTriangularFactor { get { Decompose(); return lower; } protected set { lower = value; } }

        public TriangularMatrix<T> TrimmedLowerTriangularFactor { get { Decompose(); return trimmedLower; } protected set { trimmedLower = value; } }

        public Matrix<T> OrthogonalFactor { get { Decompose(); return orthogonal; } protected set { orthogonal = value; } }

        public Matrix<T> ThinOrthogonalFactor { get { Decompose(); return thinOrthogonal; } protected set { thinOrthogonal = value; } }

        public override ReadOnlyCollection<Matrix<T>> Factors
        {
            get { return new ReadOnlyCollection<Matrix<T>>(new Matrix<T>[] { TrimmedLowerTriangularFactor, ThinOrthogonalFactor }); }
        }
    }
}
