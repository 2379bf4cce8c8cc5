using System;

using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    using Mathematics;


    internal class ComplexGeneralizedSingularValueDecomposition<A> :
        Mathematics.LinearAlgebra.GeneralizedSingularValueDecomposition<Complex<A>>
    {
        /// <summary>
        /// Creates a new instance. 
        /// </summary>
        ///
        public ComplexGeneralizedSingularValueDecomposition(
            Mathematics.LinearAlgebra.DenseMatrix<Complex<A>> matrixA,
            Mathematics.LinearAlgebra.DenseMatrix<Complex<A>> matrixB,
            Mathematics.LinearAlgebra.GeneralizedSingularValueDecompositionFactors factors,
            bool overwrite)
            :
            base(matrixA, matrixB, factors, overwrite)
        {
        }

        /// <summary>
        /// Performs the actual decomposition.
        /// </summary>
        ///
        public override void Decompose()
        {
            // Decomposing a second time would read inputs that may already have been overwritten,
            // so the routine returns early once it is done.
            if (Done)
            {
                return;
            }

            // Get the matrices.
            // We don't always want or need to overwrite the base matrix. This depends upon the requested return values, among others.
            DenseMatrix<Complex<A>> a = null;
            // With Overwrite set, the routine writes over the caller's dense storage. Otherwise it
            // works on a dense copy, and the inputs are left untouched.
            if (Overwrite)
            {
                a = BaseMatrix as DenseMatrix<Complex<A>>;
            }
            // Also reached when Overwrite is set but the base matrix is not dense, because the
            // cast then yields null.
            if (a == null)
            {
                a = BaseMatrix.ToDenseMatrix();
            }

            DenseMatrix<Complex<A>> b = null;
            if (Overwrite)
            {
                b = SecondaryBaseMatrix as DenseMatrix<Complex<A>>;
            }
            if (b == null)
            {
                b = SecondaryBaseMatrix.ToDenseMatrix();
            }

            // Prepare storage.
            int m = a.RowCount;
            int n = a.ColumnCount;
            int p = b.RowCount;
            int pp = Math.Min(m, n);

            // Output variables.
            // Main reference manual lapack:
            // https://netlib.org/lapack/explore-html-3.4.2/d1/d7e/group__complex16_g_esing_gae1808d7b11c3e2a529984f27856909ea.html#gae1808d7b11c3e2a529984f27856909ea

            // u       complex array, dimension (ldu,m), Where if jobu = 'U', u contains the m-by-m unitary matrix u.
            //    If jobu = 'N' or 'I', u is not referenced.
            Array2D<Complex<A>> u = Array2D<Complex<A>>.Empty;

            //v       complex array, dimension (ldv,p), Where if jobv = 'V', v contains the p-by-p unitary matrix v.
            //    If jobv = 'N' or 'I', v is not referenced.
            Array2D<Complex<A>> v = Array2D<Complex<A>>.Empty;

            //q       complex array, dimension (ldq,n), Where if jobq = 'Q', q contains the n-by-n unitary matrix q.
            //    If jobq = 'N' or 'I', q is not referenced.
            Array2D<Complex<A>> q = Array2D<Complex<A>>.Empty;

            // alpha real array, dimension (n)
            //     The generalized singular value pairs of A and B, the
            //     alpha(1:k) are the diagonal elements of D1 and
            //     beta(1:k) are the diagonal elements of D2.
            A[] alpha = new A[n];

            // beta real array, dimension (n)
            //     The generalized singular value pairs of A and B, the
            //     alpha(1:k) are the diagonal elements of D1 and
            //     beta(1:k) are the diagonal elements of D2.
            A[] beta = new A[n];

            // Input variables.
            //jobu    Character * 1
            //         = 'U':  Unitary matrix U is computed;
            //         = 'N':  U is not computed.
            bool doU = (RequestedFactors & GeneralizedSingularValueDecompositionFactors.PrimarySingularVectors) == GeneralizedSingularValueDecompositionFactors.PrimarySingularVectors;

            //    jobv    Character * 1
            //         = 'V':  Unitary matrix V is computed;
            //         = 'N':  V is not computed.
            bool doV = (RequestedFactors & GeneralizedSingularValueDecompositionFactors.SecondarySingularVectors) == GeneralizedSingularValueDecompositionFactors.SecondarySingularVectors;

            //    jobq    Character * 1
            //         = 'Q':  Unitary matrix Q is computed;
            //         = 'N':  Q is not computed.
            bool doQ = (RequestedFactors & GeneralizedSingularValueDecompositionFactors.SharedFactors) == GeneralizedSingularValueDecompositionFactors.SharedFactors;
            // Thin holds only when the requested flags equal Thin exactly. Any extra flag turns
            // off the column trimming of U and V below.
            bool thin = RequestedFactors == GeneralizedSingularValueDecompositionFactors.Thin;
            // The containers we get.
            if (doU)
            {
                u = new Array2D<Complex<A>>(m, m);
                // U is always computed as a full m-by-m matrix. Thin output only exposes the first
                // min(m, n) columns of it.
                PrimarySingularVectors = Matrix.Create<Complex<A>>(m, thin ? Math.Min(m, n) : m, u, MatrixElementOrder.ColumnMajor, ArrayMutability.MutableValues);
            }
            if (doV)
            {
                v = new Array2D<Complex<A>>(p, p);
                // V is handled the same way: full p-by-p storage, with min(p, n) columns shown for
                // thin output.
                SecondarySingularVectors = Matrix.Create<Complex<A>>(p, thin ? Math.Min(p, n) : p, v, MatrixElementOrder.ColumnMajor, ArrayMutability.MutableValues);
            }
            DenseMatrix<Complex<A>> sharedOrthogonalFactor = null;
            if (doQ)
            {
                sharedOrthogonalFactor = Matrix.Create<Complex<A>>(n, n);
                // Q is written straight into the storage of the factor that is handed out, so no
                // copy is needed afterwards.
                q = sharedOrthogonalFactor.Storage;

                SharedOrthogonalFactor = sharedOrthogonalFactor;
            }
            // Call LAPACK routine.

            char chacu = doU ? 'U' : 'N';
            char chacv = doV ? 'V' : 'N';
            char chaq = doQ ? 'Q' : 'N';

            // Output variables.
            // k     integer
            int k;
            // l     integer
            int l;
            // info  integer
            // = 0:  successful exit
            // < 0:  if info = -i, the i-th argument had an illegal value.
            // > 0:  If info = 1, then the subroutine did not converge.
            int info;

            // Integer workspace of length n, as the routine requires.
            var iwork = new Array1D<int>(n);

            CoreImplementations<A>.Decompositions.GeneralizedSingularValueDecompose(
                chacu, // JOBU
                chacv, // JOBV
                chaq, // jobq
                m,
                n,
                p,
                out k,
                out l,
                a.Storage, //a The m-by-n matrix A
                b.Storage, // b The b p-by-n matrix B.
                alpha, // The generalized singular value pairs of A and B
                beta,
                u, //u
                v, //v
                q, // Q
                iwork, // workspace
                out info);
            // Return values.
            // The generalized singular value pairs of A and B
            PrimarySingularValues = new ComposedComplexVector<A>(Vector.Create(
                alpha, true, ArrayMutability.Immutable), null);
            // Beta is wrapped the same way as alpha, so both vectors have n entries, and only the
            // first k+l of them hold generalized pairs.
            SecondarySingularValues = new ComposedComplexVector<A>(Vector.Create(
                beta, true, ArrayMutability.Immutable),
                null);

            var prod = Vector.Create<A>(n);
            CoreImplementations<A>.VectorFunctions.Divide(k + l, alpha, beta, prod.Storage);

            GeneralizedSingularValues = new ComposedComplexVector<A>(prod, null);

            // Rank
            int numberOfSingularValues = k + l;
            // Full rank means k+l reaches min(m+p, n). For example m=3, p=2, n=6 expects 5, and
            // k+l=4 marks the pair as singular.
            int numberOfSingularValuesShould = Math.Min(m + p, n);

            Rank = numberOfSingularValues;
            if (numberOfSingularValues < numberOfSingularValuesShould)
            {
                SetSingular();
            }

            // Adjust shared factor if .Thin is requested
            if ((RequestedFactors & GeneralizedSingularValueDecompositionFactors.Thin)
                == GeneralizedSingularValueDecompositionFactors.Thin)
            {
                // For a thin result the triangular factor is sized to the k+l values actually
                // found, not to the expected count.
                numberOfSingularValuesShould = numberOfSingularValues;
            }

            DenseMatrix<Complex<A>> trimmedTriangularMatrix
                = Matrix.Create<Complex<A>>(numberOfSingularValuesShould, n);

            // R lands in A's storage when m >= k+l, starting at column n-k-l. Otherwise its first
            // m rows come from A and its last k+l-m rows come from B, so the two branches must
            // read different sources.
            if (m >= numberOfSingularValues)
            {
                // C Initialize R. R is upper triangular.
                var trimmedCast = Matrix.CreateUpperTriangular(numberOfSingularValues, numberOfSingularValues, a.Storage.From(0, n - (k + l)), MatrixDiagonal.NonUnitDiagonal, MatrixElementOrder.ColumnMajor);
                // Places R in the last k+l columns of the zero-filled result, so the first n-k-l
                // columns stay zero.
                Matrix<Complex<A>> nstr = trimmedCast.CopyTo(trimmedTriangularMatrix.GetSubmatrix(0, k + l - 1, n - k - l, n - 1));
                TrimmedSharedTriangularFactor = trimmedCast;

                SharedTriangularFactor = trimmedTriangularMatrix;
            }
            else
            {
                // Copies the upper triangle of the first m rows of R, which starts at column n-k-l
                // of A, into the matching columns of the result.
                CoreImplementations<Complex<A>>.RawLinearAlgebra.Copy(MatrixTriangle.Upper, m, k + l, a.Storage.From(0, n - k - l),
                    trimmedTriangularMatrix.Storage.From(0, n - k - l));

                // Copies the lower-right (k+l-m)-square block of R, held in B from row m-k and
                // column n+m-k-l, into rows m onward of the result. For example m=3, k=1, l=4, n=6
                // copies a 2-by-2 block taken at row 2, column 4 of B.
                CoreImplementations<Complex<A>>.RawLinearAlgebra.Copy(MatrixTriangle.Upper, k + l - m, k + l - m, b.Storage.From(m - k, n + m - k - l),
                    trimmedTriangularMatrix.Storage.From(m, m + n - k - l));

                TrimmedSharedTriangularFactor = Matrix.CreateUpperTriangular(numberOfSingularValues, numberOfSingularValues, trimmedTriangularMatrix.Storage.From(0, n - k - l), MatrixDiagonal.NonUnitDiagonal, MatrixElementOrder.ColumnMajor);

                SharedTriangularFactor = trimmedTriangularMatrix;
            }

            // Done.
            Done = true;
        }

    }
}
