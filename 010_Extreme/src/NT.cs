/*
 * Chooses a factorization object for matrices with complex elements. Each override takes a matrix
 * and an overwrite flag, builds one decomposition object from them and passes the flag through
 * unchanged. The QR, SVD and non-Hermitian eigenvalue paths build from matrix.AsDenseMatrix()
 * rather than from the matrix itself. The Cholesky and eigenvalue overrides branch on whether the
 * matrix is a HermitianMatrix.
 */
namespace Extreme
{
    using System;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;

    internal class NT<A> : MT<Complex<A>>
    {
        public NT()
        {
        }

        public override LUDecomposition<Complex<A>> Z(Matrix<Complex<A>> matrix, bool overwrite)
        {
            return new PW<A>(matrix, overwrite);
        }

        public override CholeskyDecomposition<Complex<A>> AB(Matrix<Complex<A>> matrix, bool overwrite)
        {
            // Only HermitianMatrix instances pass; a null matrix, or any other type even with
            // Hermitian values, makes the cast yield null and ends in ArgumentException.
            HermitianMatrix<Complex<A>> hermitian = matrix as HermitianMatrix<Complex<A>>;
            if (hermitian == null)
            {
                throw new ArgumentException();
            }
            return new NW<A>(hermitian, overwrite);
        }

        public override SymmetricIndefiniteDecomposition<Complex<A>> CB(Matrix<Complex<A>> matrix, bool overwrite)
        {
            return new OW<A>(matrix, overwrite);
        }

        public override QRDecomposition<Complex<A>> DB(Matrix<Complex<A>> matrix, bool overwrite)
        {
            return new RW<A>(matrix.AsDenseMatrix(), overwrite);
        }

        public override EigenvalueDecomposition<Complex<A>> EB(Matrix<Complex<A>> matrix, bool overwrite)
        {
            HermitianMatrix<Complex<A>> hermitian = matrix as HermitianMatrix<Complex<A>>;
            // Hermitian input takes its own branch; every other matrix, including null after the
            // cast, reaches NonHermitianEigenvalueDecomposition.
            if (hermitian != null)
            {
                return new GU<A>(hermitian, overwrite);
            }
            return new NonHermitianEigenvalueDecomposition<A>(matrix.AsDenseMatrix(), overwrite);
        }

        public override SingularValueDecomposition<Complex<A>> FB(Matrix<Complex<A>> matrix, SingularValueDecompositionFactors factors, bool overwrite)
        {
            return new SW<A>(matrix.AsDenseMatrix(), factors, overwrite);
        }

        public override LUDecomposition<Complex<A>> GB(BandMatrix<Complex<A>> matrix, bool overwrite)
        {
            return new MW<A>(matrix, overwrite);
        }

        public override CholeskyDecomposition<Complex<A>> HB(BandMatrix<Complex<A>> matrix, bool overwrite)
        {
            return new LW<A>(matrix, overwrite);
        }

        /// <summary>
        /// The sparse overrides instantiate their types with Complex&lt;A&gt; as the type argument,
        /// while the other overrides pass A.
        /// </summary>
        public override LUDecomposition<Complex<A>> IB(SparseMatrix<Complex<A>> matrix, bool overwrite)
        {
            return new CX<Complex<A>>(matrix, overwrite);
        }

        public override CholeskyDecomposition<Complex<A>> JB(SparseCompressedColumnMatrix<Complex<A>> matrix, bool overwrite)
        {
            return new AX<Complex<A>>(matrix, overwrite);
        }

        public override KT<Complex<A>> KB(TriangularMatrix<Complex<A>> matrix, bool overwrite)
        {
            return new LT<A>(matrix, overwrite);
        }
    }
}
