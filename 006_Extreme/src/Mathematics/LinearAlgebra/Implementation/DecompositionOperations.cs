/*
 * Declares the provider contract for dense and band matrix factorizations, each offered for both a
 * real scalar type and a complex scalar type. Every method follows LAPACK argument shapes:
 * dimensions first, arrays that are overwritten in place, and an out int info status. A caller
 * normally factors first and then passes the factored array, plus any pivot or tau array, to the
 * matching solve, invert, multiply or condition-estimate method. The IImplementation and
 * IParallelized members describe the provider and report a parallelism of 1 unless a subclass
 * overrides them.
 */
using System;
using Extreme.Collections;
using Extreme.Providers;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <threadsafety static="true" instance="false" />
    /// <devdoc>
    /// <para>
    /// Stateless implementation.
    /// </para>
    /// </devdoc>
    [System.Diagnostics.DebuggerDisplay("{Name}")]
    public abstract class DecompositionOperations<TReal, TComplex>
        : IImplementation, IParallelized
    {
        // LAPACK wrappers

        #region Complex LAPACK wrappers
        public abstract void LUDecompose(int m, int n,
            Array2D<TComplex> a, Array1D<int> ipiv, out int info);
        /// <summary>
        /// Takes a in factored form together with ipiv, so LUDecompose must run on the same a and
        /// ipiv first; trans selects A, its transpose or its conjugate transpose, and b is
        /// overwritten with the nrhs solution columns.
        /// </summary>
        public abstract void LUSolve(TransposeOperation trans,
            int n, int nrhs, Array2D<TComplex> a, Array1D<int> ipiv,
            Array2D<TComplex> b, out int info);
        /// <summary>
        /// Replaces the LU factors held in a by the inverse of the matrix, reusing the pivots from
        /// LUDecompose.
        /// </summary>
        public abstract void LUInvert(int n, Array2D<TComplex> a,
            Array1D<int> ipiv, out int info);
        /// <summary>
        /// The condition estimate comes back as a real rcond even for complex data; anorm must be
        /// the chosen norm of the matrix before factoring, so compute it before LUDecompose
        /// overwrites a.
        /// </summary>
        public abstract void LUEstimateCondition(MatrixNorm norm, int n,
            Array2D<TComplex> a, TReal anorm, out TReal rcond, out int info);

        /// <summary>
        /// tau receives the scalar factors of the elementary reflectors whose product is Q; a keeps
        /// R in its upper triangle and the reflector vectors below it.
        /// </summary>
        public abstract void QRDecompose(int m, int n,
            Array2D<TComplex> a, Array1D<TComplex> tau, out int info);
        /// <summary>
        /// Applies Q, or its conjugate transpose, from the left or right to c without forming Q
        /// explicitly, using the reflectors in a and tau from QRDecompose; k is the number of
        /// reflectors.
        /// </summary>
        public abstract void QRUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<TComplex> a, Array1D<TComplex> tau,
            Array2D<TComplex> c, out int info);
        /// <summary>
        /// RQ, QL and LQ follow the same pattern as QR: a decompose call fills a and tau, and the
        /// paired multiply call consumes them.
        /// </summary>
        public abstract void RQDecompose(int m, int n, Array2D<TComplex> a, Array1D<TComplex> tau, out int info);
        public abstract void RQUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<TComplex> a, Array1D<TComplex> tau,
            Array2D<TComplex> c, out int info);
        public abstract void QLDecompose(int m, int n, Array2D<TComplex> a, Array1D<TComplex> tau, out int info);
        public abstract void QLUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<TComplex> a, Array1D<TComplex> tau,
            Array2D<TComplex> c, out int info);
        public abstract void LQDecompose(int m, int n, Array2D<TComplex> a, Array1D<TComplex> tau, out int info);
        public abstract void LQUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<TComplex> a, Array1D<TComplex> tau,
            Array2D<TComplex> c, out int info);

        /// <summary>
        /// Works directly on a triangular a, so no decompose step precedes it; diag tells whether
        /// the diagonal is taken as stored or assumed to be ones.
        /// </summary>
        public abstract void TriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans,
            MatrixDiagonal diag, int n, int nrhs, Array2D<TComplex> a, Array2D<TComplex> b, out int info);
        public abstract void TriangularInvert(MatrixTriangle storedTriangle, MatrixDiagonal diag,
            int n, Array2D<TComplex> a, out int info);
        /// <summary>
        /// Unlike the other estimators this takes no anorm, since the triangular matrix is
        /// available unfactored.
        /// </summary>
        public abstract void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle storedTriangle,
            MatrixDiagonal diag, int n, Array2D<TComplex> a, out TReal rcond, out int info);

        /// <summary>
        /// Only the triangle named by storedTriangle is read and then overwritten by the Cholesky
        /// factor; info reports when the matrix is not positive definite.
        /// </summary>
        public abstract void CholeskyDecompose(MatrixTriangle storedTriangle, int n, 
            Array2D<TComplex> a, out int info);
        public abstract void CholeskyInvert(MatrixTriangle storedTriangle, int n, Array2D<TComplex> a,
            out int info);
        public abstract void CholeskySolve(MatrixTriangle storedTriangle, int n, int nrhs,
            Array2D<TComplex> a, Array2D<TComplex> b, out int info);
        /// <summary>
        /// As with the LU estimate, aNorm belongs to the original matrix, and a must already hold
        /// the Cholesky factor.
        /// </summary>
        public abstract void CholeskyEstimateCondition(MatrixTriangle storedTriangle, int n,
            Array2D<TComplex> a, TReal aNorm, out TReal rcond, out int info);

        /// <summary>
        /// The complex symmetric-indefinite path is Hermitian; its real counterpart is the
        /// Symmetric group, and both pass ipiv from decompose to the later calls.
        /// </summary>
        public abstract void HermitianDecompose(MatrixTriangle uplo, int n, Array2D<TComplex> a,
            Array1D<int> ipiv, out int info);
        public abstract void HermitianSolve(MatrixTriangle uplo, int n, int nrhs, Array2D<TComplex> a,
            Array1D<int> ipiv, Array2D<TComplex> b, out int info);
        public abstract void HermitianInvert(MatrixTriangle uplo, int n, Array2D<TComplex> a,
            Array1D<int> ipiv, out int info);
        public abstract void HermitianEstimateCondition(MatrixTriangle uplo, int n, Array2D<TComplex> a,
            Array1D<int> ipiv, TReal anorm, out TReal rcond, out int info);

        /// <summary>
        /// jobz is a LAPACK job code selecting how much of u and vt is computed; singular values
        /// are always real, so s is a TReal array.
        /// </summary>
        public abstract void SingularValueDecompose(char jobz, int m, int n,
            Array2D<TComplex> a, Array1D<TReal> s, Array2D<TComplex> u,
            Array2D<TComplex> vt, out int info);

        /// <summary>
        /// k and l come back as out values giving the block sizes of the generalized decomposition;
        /// alpha and beta are real even for complex input.
        /// </summary>
        public abstract void GeneralizedSingularValueDecompose(char jobu, char jobv,
            char jobq, int m, int n, int p, out int k, out int l,
            Array2D<TComplex> a, Array2D<TComplex> b, Array1D<TReal> alpha,
            Array1D<TReal> beta, Array2D<TComplex> u, Array2D<TComplex> v,
            Array2D<TComplex> q, Array1D<int> ipiv, out int info);

        /// <summary>
        /// Eigenvalues of a Hermitian matrix are real, so w is TReal; with vectors requested, a is
        /// overwritten by them.
        /// </summary>
        public abstract void HermitianEigenvalueDecompose(char jobz, MatrixTriangle uplo, int n,
            Array2D<TComplex> a, Array1D<TReal> w, out int info);
        /// <summary>
        /// itype selects among the three generalized forms A x = λ B x, A B x = λ x and B A x = λ
        /// x, and b must be Hermitian positive definite.
        /// </summary>
        public abstract void HermitianGeneralizedEigenvalueDecompose(int itype, char jobz,
            MatrixTriangle uplo, int n, Array2D<TComplex> a, Array2D<TComplex> b,
            Array1D<TReal> w, out int info);

        /// <summary>
        /// The complex version returns eigenvalues in one complex array w, where the real version
        /// splits them into wr and wi; vl and vr hold left and right eigenvectors as selected by
        /// jobvl and jobvr.
        /// </summary>
        public abstract void EigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<TComplex> a,
            Array1D<TComplex> w, Array2D<TComplex> vl, Array2D<TComplex> vr, out int info);
        /// <summary>
        /// Eigenvalues come back as alpha/beta pairs rather than ratios, which lets a zero beta
        /// stand for an infinite eigenvalue without dividing.
        /// </summary>
        public abstract void GeneralizedEigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<TComplex> a,
            Array2D<TComplex> b, Array1D<TComplex> alpha, Array1D<TComplex> beta, Array2D<TComplex> vl, 
            Array2D<TComplex> vr, out int info);

        // Factorization of band matrices

        public abstract void BandLUDecompose(int m, int n, int kl, int ku, Array2D<TComplex> ab, Array1D<int> ipiv, out int info);
        /// <summary>
        /// kl and ku are the counts of sub- and superdiagonals and must match those given to
        /// BandLUDecompose, since ab is stored in band layout.
        /// </summary>
        public abstract void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, 
            int nrhs, Array2D<TComplex> ab, Array1D<int> ipiv, Array2D<TComplex> b, 
            out int info);
        public abstract void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku,
            Array2D<TComplex> ab, Array1D<int> ipiv, TReal anorm, out TReal rcond, 
            out int info);

        /// <summary>
        /// kd is the number of off-diagonals in the stored triangle of the symmetric band matrix.
        /// </summary>
        public abstract void BandCholeskyDecompose(MatrixTriangle uplo, int n, int kd, 
            Array2D<TComplex> ab, out int info);
        public abstract void BandCholeskySolve(MatrixTriangle uplo, int n, int kd, int nrhs,
            Array2D<TComplex> ab, Array2D<TComplex> b, out int info);
        public abstract void BandCholeskyEstimateCondition(MatrixTriangle uplo, int n, int kd,
            Array2D<TComplex> ab, TReal anorm, out TReal rcond, out int info);

        #endregion

        #region Real LAPACK wrappers

        public abstract void LUDecompose(int m, int n,
            Array2D<TReal> a, Array1D<int> ipiv, out int info);
        public abstract void LUSolve(TransposeOperation trans,
            int n, int nrhs, Array2D<TReal> a, Array1D<int> ipiv,
            Array2D<TReal> b, out int info);
        public abstract void LUInvert(int n, Array2D<TReal> a, Array1D<int> ipiv,
            out int info);
        public abstract void LUEstimateCondition(MatrixNorm norm, int n, Array2D<TReal> a, TReal anorm,
            out TReal rcond, out int info);

        // QR-decomposition
        public abstract void QRDecompose(int m, int n, Array2D<TReal> a, Array1D<TReal> tau, out int info);
        /// <summary>
        /// This pivoted QR overload exists only for real data; jpvt records the column permutation
        /// chosen during factorization.
        /// </summary>
        public abstract void QRDecompose(int m, int n, Array2D<TReal> a, Array1D<int> jpvt,
            Array1D<TReal> tau, out int info);
        public abstract void RQDecompose(int m, int n, Array2D<TReal> a, Array1D<TReal> tau, out int info);
        public abstract void QLDecompose(int m, int n, Array2D<TReal> a, Array1D<TReal> tau, out int info);
        public abstract void LQDecompose(int m, int n, Array2D<TReal> a, Array1D<TReal> tau, out int info);

        /// <summary>
        /// Real counterparts of the complex UnitaryMultiply methods, taking the same side, trans,
        /// k, a and tau arguments.
        /// </summary>
        public abstract void QROrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<TReal> a, Array1D<TReal> tau,
            Array2D<TReal> c, out int info);
        public abstract void RQOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<TReal> a, Array1D<TReal> tau,
            Array2D<TReal> c, out int info);
        public abstract void QLOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<TReal> a, Array1D<TReal> tau,
            Array2D<TReal> c, out int info);
        public abstract void LQOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<TReal> a, Array1D<TReal> tau,
            Array2D<TReal> c, out int info);

        // Triangular matrices
        public abstract void TriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans, 
            MatrixDiagonal diag, int n, int nrhs, Array2D<TReal> a, Array2D<TReal> b, out int info);
        public abstract void TriangularInvert(MatrixTriangle storedTriangle, MatrixDiagonal diag, 
            int n, Array2D<TReal> a, out int info);
        public abstract void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle storedTriangle, 
            MatrixDiagonal diag, int n, Array2D<TReal> a, out TReal rcond, out int info);

        // Symmetric / Positive definite
        public abstract void CholeskyDecompose(MatrixTriangle storedTriangle, int n, Array2D<TReal> a, out int info);
        public abstract void CholeskyInvert(MatrixTriangle storedTriangle, 
            int n, Array2D<TReal> a, out int info);
        public abstract void CholeskySolve(MatrixTriangle storedTriangle, int n, int nrhs, 
            Array2D<TReal> a, Array2D<TReal> b, out int info);
        public abstract void CholeskyEstimateCondition(
            MatrixTriangle storedTriangle, int n, Array2D<TReal> a, TReal anorm,
            out TReal rcond, out int info);

        // Symmetric
        public abstract void SymmetricDecompose(MatrixTriangle storedTriangle, int n, Array2D<TReal> a,
            Array1D<int> ipiv, out int info);
        public abstract void SymmetricSolve(MatrixTriangle storedTriangle, int n, int nrhs,
            Array2D<TReal> a, Array1D<int> ipiv, Array2D<TReal> b, out int info);
        public abstract void SymmetricInvert(MatrixTriangle storedTriangle, int n, Array2D<TReal> a, 
            Array1D<int> ipiv, out int info);
        public abstract void SymmetricEstimateCondition(MatrixTriangle storedTriangle, int n,
            Array2D<TReal> a, Array1D<int> ipiv, TReal anorm, 
            out TReal rcond, out int info);

        // Singular value decompositions
        public abstract void SingularValueDecompose(char jobz, int m, int n, Array2D<TReal> a,
            Array1D<TReal> s, Array2D<TReal> u, Array2D<TReal> vt, out int info);

        // Eigenvalue decompositions
        public abstract void SymmetricEigenvalueDecompose(char jobz, MatrixTriangle storedTriangle, int n,
            Array2D<TReal> a, Array1D<TReal> w, out int info);
        public abstract void SymmetricGeneralizedEigenvalueDecompose(int itype, char jobz,
            MatrixTriangle uplo, int n, Array2D<TReal> a, Array2D<TReal> b,
            Array1D<TReal> w, out int info);
        /// <summary>
        /// Complex-conjugate eigenvalue pairs show up as matching entries in wr with opposite signs
        /// in wi.
        /// </summary>
        public abstract void EigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<TReal> a,
            Array1D<TReal> wr, Array1D<TReal> wi, Array2D<TReal> vl, Array2D<TReal> vr, out int info);
        public abstract void GeneralizedEigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<TReal> a,
            Array2D<TReal> b, Array1D<TReal> alphar, Array1D<TReal> alphai, Array1D<TReal> beta, Array2D<TReal> vl, 
            Array2D<TReal> vr, out int info);
        public abstract void GeneralizedSingularValueDecompose(char jobu, char jobv, char jobq, 
            int m, int n, int p, out int k, out int l, Array2D<TReal> a, Array2D<TReal> b,
            Array1D<TReal> alpha, Array1D<TReal> beta, Array2D<TReal> u, Array2D<TReal> v,
            Array2D<TReal> q, Array1D<int> ipiv, out int info);

        // Factorization of band matrices

        public abstract void BandLUDecompose(int m, int n, int kl, int ku, Array2D<TReal> ab,
            Array1D<int> ipiv, out int info);
        public abstract void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<TReal> ab, Array1D<int> ipiv,
            Array2D<TReal> b, out int info);
        public abstract void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku,
            Array2D<TReal> ab, Array1D<int> ipiv, TReal anorm, out TReal rcond, out int info);

        /// <summary>
        /// BandTriangularSolve has no complex overload; it solves with a triangular band matrix of
        /// kd off-diagonals held in ab.
        /// </summary>
        public abstract void BandTriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans,
            MatrixDiagonal diag, int n, int kd, int nrhs, Array2D<TReal> ab,
            Array2D<TReal> b, out int info);

        public abstract void BandCholeskyDecompose(MatrixTriangle storedTriangle, int n, int kd, Array2D<TReal> ab, out int info);
        public abstract void BandCholeskySolve(MatrixTriangle storedTriangle, int n, int kd, int nrhs, Array2D<TReal> ab,
            Array2D<TReal> b, out int info);
        public abstract void BandCholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, int kd, Array2D<TReal> ab,
            TReal aNorm, out TReal rcond, out int info);

        #endregion

        #region IImplementation Members

        /// <summary>
        /// Always reports the two-parameter base type, whatever the subclass, so
        /// DecompositionOperations&lt;double&gt; reports DecompositionOperations&lt;double,
        /// Complex&lt;double&gt;&gt;.
        /// </summary>
        public Type ImplementedType => typeof(DecompositionOperations<TReal, TComplex>);

        public abstract string Name { get; }

        public abstract Platform Platform { get; }

        #endregion

        #region IParallelized Members

        /// <summary>
        /// When a derived class provides indirect (native) implementations, it is recommended to override
        /// and set this property.
        /// </summary>
        public virtual int MaxDegreeOfParallelism { get { return 1; } set { } }

        /// <summary>
        /// Defaults to false alongside a MaxDegreeOfParallelism whose setter discards the value, so
        /// the base class always reports 1.
        /// </summary>
        public virtual bool HasSharedDegreeOfParallelism => false;

        #endregion
    }

    /// <summary>
    /// Fixes the complex type to Complex&lt;T&gt; and adds no members, so a subclass supplies both
    /// the real overloads over T and the complex overloads over Complex&lt;T&gt;.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name}")]
    public abstract class DecompositionOperations<T>: DecompositionOperations<T, Complex<T>>
    {
    }
}
