using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    /// <summary>
    /// Creates matrix decompositions for complex computational types.
    /// </summary>
    /// <typeparam name="A">
    /// The type of the real and imaginary parts of the complex elements.
    /// </typeparam>
    internal class ComplexPlatform<A> : GenericPlatform<Complex<A>>
    {
        #region Matrix computations

        #region Constructors

        /// <summary>
        /// Gets an <see cref="LUDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public override LUDecomposition<Complex<A>> GetLUDecomposition(Matrix<Complex<A>> m, bool overwrite)
        {
            return new CLB<A>(m, overwrite);
        }

        /// <summary>
        /// Gets a <see cref="CholeskyDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public override CholeskyDecomposition<Complex<A>> GetCholeskyDecomposition(Matrix<Complex<A>> m, bool overwrite)
        {
            // For complex elements only a Hermitian matrix qualifies; a symmetric complex matrix
            // is rejected with an ArgumentException.
            if (m is HermitianMatrix<Complex<A>> hermM)
            {
                return new XKB<A>(hermM, overwrite);
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Gets a <see cref="SymmetricIndefiniteDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public override SymmetricIndefiniteDecomposition<Complex<A>> GetHermitianIndefiniteDecomposition(Matrix<Complex<A>> m, bool overwrite)
        {
            // Only the Hermitian variant is overridden; GetSymmetricIndefiniteDecomposition keeps
            // the generic implementation for complex matrices.
            return new ZKB<A>(m, overwrite);
        }

        /// <summary>
        /// Gets a <see cref="QRDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public override QRDecomposition<Complex<A>> GetQRDecomposition(Matrix<Complex<A>> m, bool overwrite)
        {
            return new GLB<A>(m.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets a <see cref="RQDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public override RQDecomposition<Complex<A>> GetRQDecomposition(Matrix<Complex<A>> m, bool overwrite)
        {
            return new ILB<A>(m.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets a <see cref="QLDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public override QLDecomposition<Complex<A>> GetQLDecomposition(Matrix<Complex<A>> m, bool overwrite)
        {
            return new ELB<A>(m.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets an <see cref="LQDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public override LQDecomposition<Complex<A>> GetLQDecomposition(Matrix<Complex<A>> m, bool overwrite)
        {
            return new BLB<A>(m.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets an <see cref="EigenvalueDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public override EigenvalueDecomposition<Complex<A>> GetEigenvalueDecomposition(Matrix<Complex<A>> m, bool overwrite)
        {
            // Hermitian matrices have real eigenvalues and get their own decomposition; all other
            // matrices use the general non-Hermitian one on dense storage.
            if (m is HermitianMatrix<Complex<A>> hermM)
            {
                return new VHB<A>(hermM, overwrite);
            }

            return new NonHermitianEigenvalueDecomposition<A>(m.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets a <see cref="GeneralizedEigenvalueDecomposition{A}"/> for the specified dense matrices.
        /// </summary>
        public override GeneralizedEigenvalueDecomposition<Complex<A>> GetGeneralizedEigenvalueDecomposition(Matrix<Complex<A>> m, Matrix<Complex<A>> m2, bool overwrite)
        {
            // Both matrices must be Hermitian for the Hermitian definite path to be taken.
            var hermM = m.AsHermitianMatrix();
            var hermM2 = m2.AsHermitianMatrix();

            // The Cholesky test on m2 checks that it is positive definite; if it fails, the
            // general complex decomposition is used.
            if (hermM != null && hermM2 != null && hermM2.GetCholeskyDecomposition().TryDecompose())
            {
                return new WHB<A>(hermM, hermM2, overwrite);
            }

            return new ZLB<A>(m.AsDenseMatrix(), m2.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets a <see cref="SingularValueDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public override SingularValueDecomposition<Complex<A>> GetSingularValueDecomposition(Matrix<Complex<A>> m, SingularValueDecompositionFactors factors, bool overwrite)
        {
            return new JLB<A>(m.AsDenseMatrix(), factors, overwrite);
        }

        /// <summary>
        /// Gets a <see cref="GeneralizedSingularValueDecomposition{A}"/> for the specified dense matrices.
        /// </summary>
        public override GeneralizedSingularValueDecomposition<Complex<A>> GetGeneralizedSingularValueDecomposition(Matrix<Complex<A>> m, Matrix<Complex<A>> m2, GeneralizedSingularValueDecompositionFactors factors, bool overwrite)
        {
            return new YKB<A>(m.AsDenseMatrix(), m2.AsDenseMatrix(), factors, overwrite);
        }

        /// <summary>
        /// Gets an <see cref="LUDecomposition{A}"/> for the specified band matrix.
        /// </summary>
        public override LUDecomposition<Complex<A>> GetBandLUDecomposition(BandMatrix<Complex<A>> m, bool overwrite)
        {
            return new WKB<A>(m, overwrite);
        }

        /// <summary>
        /// Gets a <see cref="CholeskyDecomposition{A}"/> for the specified band matrix.
        /// </summary>
        public override CholeskyDecomposition<Complex<A>> GetBandCholeskyDecomposition(BandMatrix<Complex<A>> m, bool overwrite)
        {
            return new VKB<A>(m, overwrite);
        }
        /// <summary>
        /// Gets an <see cref="LUDecomposition{A}"/> for the specified sparse matrix.
        /// </summary>
        public override LUDecomposition<Complex<A>> GetSparseLUDecomposition(SparseMatrix<Complex<A>> m, bool overwrite)
        {
            // The sparse LU for complex elements uses the same generic class as the real case,
            // instantiated with Complex<A>.
            var qrd = new CMB<Complex<A>>(m, overwrite);

            return qrd;
        }

        /// <summary>
        /// Gets a <see cref="CholeskyDecomposition{A}"/> for the specified sparse matrix.
        /// </summary>
        public override CholeskyDecomposition<Complex<A>> GetSparseCholeskyDecomposition(SparseCompressedColumnMatrix<Complex<A>> m, bool overwrite)
        {
            // The sparse Cholesky likewise uses the generic class instantiated with the complex
            // type.
            return new AMB<Complex<A>>(m, overwrite);
        }

        /// <summary>
        /// Gets a <see cref="TriangularDecomposition{A}"/> for the specified triangular matrix.
        /// </summary>
        public override TriangularDecomposition<Complex<A>> GetTriangularDecomposition(TriangularMatrix<Complex<A>> m, bool overwrite)
        {
            // The complex subclass is needed so that inversion and condition estimation call the
            // complex core routines of part type A.
            return new ComplexTriangularDecomposition<A>(m, overwrite);
        }

        #endregion


        #endregion
    }
}
