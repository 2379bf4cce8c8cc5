using System;
using Extreme.Collections;
using A;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    // The members of DecompositionOperations that the generic operations' own file does not implement: the RQ, QL and
    // LQ factorizations with their products, the symmetric- and Hermitian-definite generalized eigenproblems, the
    // general generalized eigenproblem and the generalized SVD, all on GenericLapack's drivers.
    public partial class GenericDecompositionOperations<T>
    {
        public override void RQDecompose(int m, int n, Array2D<Complex<T>> a, Array1D<Complex<T>> tau, out int info) { GenericLapack<T>.Kernel<Complex<T>>.Gerqf(m, n, a, tau, out info); }
        public override void RQUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<T>> a, Array1D<Complex<T>> tau, Array2D<Complex<T>> c, out int info) { GenericLapack<T>.Kernel<Complex<T>>.Unmrq(side, trans, m, n, k, a, tau, c, out info); }
        public override void QLDecompose(int m, int n, Array2D<Complex<T>> a, Array1D<Complex<T>> tau, out int info) { GenericLapack<T>.Kernel<Complex<T>>.Geqlf(m, n, a, tau, out info); }
        /// <summary>ZUNM2L through the generic port.</summary>
        public override void QLUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<T>> a, Array1D<Complex<T>> tau, Array2D<Complex<T>> c, out int info)
        {
            VE<T>.BB(side, trans, m, n, k, a, tau, c, new Array1D<Complex<T>>(Math.Max(1, Math.Max(m, n))), out info);
        }
        public override void LQDecompose(int m, int n, Array2D<Complex<T>> a, Array1D<Complex<T>> tau, out int info) { GenericLapack<T>.Kernel<Complex<T>>.Gelqf(m, n, a, tau, out info); }
        public override void LQUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<T>> a, Array1D<Complex<T>> tau, Array2D<Complex<T>> c, out int info) { GenericLapack<T>.Kernel<Complex<T>>.Unmlq(side, trans, m, n, k, a, tau, c, out info); }

        public override void HermitianGeneralizedEigenvalueDecompose(int itype, char jobz, MatrixTriangle uplo, int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Array1D<T> w, out int info)
        {
            GenericLapack<T>.Hegv(itype, jobz, uplo, n, a, b, w, out info);
        }

        public override void GeneralizedEigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Array1D<Complex<T>> alpha, Array1D<Complex<T>> beta, Array2D<Complex<T>> vl, Array2D<Complex<T>> vr, out int info)
        {
            GenericLapack<T>.Ggev(jobvl, jobvr, n, a, b, alpha, beta, vl, vr, out info);
        }

        public override void GeneralizedSingularValueDecompose(char jobu, char jobv, char jobq, int m, int n, int p, out int k, out int l, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Array1D<T> alpha, Array1D<T> beta, Array2D<Complex<T>> u, Array2D<Complex<T>> v, Array2D<Complex<T>> q, Array1D<int> ipiv, out int info)
        {
            GenericLapack<T>.Ggsvd(jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta, u, v, q, ipiv, out info);
        }

        /// <summary>DGERQ2 through the generic port.</summary>
        public override void RQDecompose(int m, int n, Array2D<T> a, Array1D<T> tau, out int info) { VE<T>.AB(m, n, a, tau, new Array1D<T>(Math.Max(1, m)), out info); }
        public override void QLDecompose(int m, int n, Array2D<T> a, Array1D<T> tau, out int info) { GenericLapack<T>.Kernel<T>.Geqlf(m, n, a, tau, out info); }
        public override void LQDecompose(int m, int n, Array2D<T> a, Array1D<T> tau, out int info) { GenericLapack<T>.Kernel<T>.Gelqf(m, n, a, tau, out info); }
        /// <summary>DORMR2 through the generic port.</summary>
        public override void RQOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<T> a, Array1D<T> tau, Array2D<T> c, out int info)
        {
            VE<T>.FB(side, trans & Operations<T>.TransposeOperationMask, m, n, k, a, tau, c, new Array1D<T>(Math.Max(1, Math.Max(m, n))), out info);
        }
        public override void QLOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<T> a, Array1D<T> tau, Array2D<T> c, out int info) { GenericLapack<T>.Kernel<T>.Unmql(side, trans, m, n, k, a, tau, c, out info); }
        public override void LQOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<T> a, Array1D<T> tau, Array2D<T> c, out int info) { GenericLapack<T>.Kernel<T>.Unmlq(side, trans, m, n, k, a, tau, c, out info); }

        public override void SymmetricGeneralizedEigenvalueDecompose(int itype, char jobz, MatrixTriangle uplo, int n, Array2D<T> a, Array2D<T> b, Array1D<T> w, out int info)
        {
            GenericLapack<T>.Sygv(itype, jobz, uplo, n, a, b, w, out info);
        }

        public override void GeneralizedEigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<T> a, Array2D<T> b, Array1D<T> alphar, Array1D<T> alphai, Array1D<T> beta, Array2D<T> vl, Array2D<T> vr, out int info)
        {
            GenericLapack<T>.Ggev(jobvl, jobvr, n, a, b, alphar, alphai, beta, vl, vr, out info);
        }

        public override void GeneralizedSingularValueDecompose(char jobu, char jobv, char jobq, int m, int n, int p, out int k, out int l, Array2D<T> a, Array2D<T> b, Array1D<T> alpha, Array1D<T> beta, Array2D<T> u, Array2D<T> v, Array2D<T> q, Array1D<int> ipiv, out int info)
        {
            GenericLapack<T>.Ggsvd(jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta, u, v, q, ipiv, out info);
        }
    }
}
