/*
 * Solves the generalized eigenvalue problem for two dense matrices through the core generalized
 * eigenvalue routine, then rebuilds its packed output into results on the base class. Each
 * eigenvalue comes back as a numerator alpha, split into real and imaginary parts, over a real
 * denominator beta. Complex eigenvectors are rebuilt from the real output. A second, real-only
 * view keeps just the eigenvalues with a zero imaginary part. Decompose runs once: Done makes
 * later calls return at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents the generalized eigenvalue problem as a 
    /// quotient of lambda and the constant 1.
    /// </summary>
    /// <remarks>
    /// Adapted from netlib's DGEGV.
    ///</remarks>
    internal class QLB<A> : GeneralizedEigenvalueDecomposition<A>
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public QLB(DenseMatrix<A> a, DenseMatrix<A> b, bool overwrite)
            : base(a, b, overwrite)
        { }

        /// <summary>
        /// Performs the actual decomposition.
        /// </summary>
        public override void Decompose()
        {
            if (Done)
                return;

            // Unless Overwrite is set, the routine works on clones, because it overwrites the
            // arrays it is given.
            DenseMatrix<A> a;
            if (Overwrite)
                a = (DenseMatrix<A>)BaseMatrix;
            else
                a = (DenseMatrix<A>)BaseMatrix.Clone();

            DenseMatrix<A> b;
            if (Overwrite)
                b = (DenseMatrix<A>)SecondaryBaseMatrix;
            else
                b = (DenseMatrix<A>)SecondaryBaseMatrix.Clone();

            int ord = a.RowCount;
            int info;

            var vsl = Matrix.Create<A>(ord, ord);
            var vsr = Matrix.Create<A>(ord, ord);
            var alphar = Vector.Create<A>(ord);
            var alphai = Vector.Create<A>(ord);
            var beta = Vector.Create<A>(ord);
            
            var ops = CoreImplementations<A>.Decompositions;
            // 'N' and 'V' request no left vectors and only the right vectors, which land in vsr,
            // so vsl is never read afterwards.
            ops.GeneralizedEigenvalueDecompose(
                'N', 'V', ord, a.Storage, b.Storage, alphar.Storage.AsArray1D(), 
                alphai.Storage.AsArray1D(), beta.Storage.AsArray1D(), vsl.Storage, vsr.Storage, out info);

            // The two minimums are taken separately, so this fires when some alphar and some
            // alphai are zero, not necessarily at the same index.
            if (Operations<A>.IsZero(Vector.AbsoluteMin<A>(alphar)))
                if (Operations<A>.IsZero(Vector.AbsoluteMin<A>(alphai)))
                    SetSingular();

            RawEigenvectors = vsr;

            var vectors = Matrix.Create<Complex<A>>(ord, ord);

            for (int k = 0; k < ord; k++)
            {
                // A conjugate pair fills columns k and k+1 with the real and imaginary parts of
                // one vector. For example, columns [r, m] give r+im at k and r−im at k+1. The k +=
                // 1 below skips the second column.
                if (Operations<A>.IsZero(alphai.GetValue(k)))
                {
                    for (int i = 0; i < vsr.RowCount; i++)
                    {
                        vectors.SetValue(new Complex<A>(vsr.GetValue(i, k)), i, k);
                    }
                }
                else
                {
                    for (int i = 0; i < vsr.RowCount; i++)
                    {
                        A real = vsr.GetValue(i, k);
                        A imag = vsr.GetValue(i, k + 1);
                        vectors.SetValue(new Complex<A>(real, imag), i, k);

                        vectors.SetValue(new Complex<A>(real, Operations<A>.Negate(imag)), i, k + 1);
                    }
                    k += 1;
                }
            }

            ComplexEigenvectors = vectors;
            // Quotients are taken element by element, so a zero beta gives no finite quotient. The
            // numerators and beta are also exposed for that case.
            var values = Vector.ElementwiseDivide<A>(alphar, beta);
            var iValues = Vector.ElementwiseDivide<A>(alphai, beta);
            ComplexEigenvalues = new ComposedComplexVector<A>(values, iValues);
            ComplexEigenvalueNumerators = new ComposedComplexVector<A>(alphar, alphai);
            EigenvalueDenominators = beta;

            int realValueCount = 0;
            for (int k = 0; k < alphar.Length; k++)
                if (Operations<A>.IsZero(alphai.GetValue(k)))
                    realValueCount++;

            // If every eigenvalue is real, the full quotient vector and vsr serve as the real
            // results unchanged.
            if (realValueCount == alphar.Length)
            {
                HasComplexEigenvalues = false;
                Eigenvalues = values;
                EigenvalueNumerators = alphar;
                Eigenvectors = vsr;
            }
            else
            {
                // Only the real eigenvalues are kept, in their original order with their matching
                // vsr columns. For example, alphai = [0, 1.5, −1.5] leaves one eigenvalue and one
                // column.
                HasComplexEigenvalues = true;
                var eigenvalues = Vector.Create<A>(realValueCount);
                var eigenvalueNumerators = Vector.Create<A>(realValueCount);
                var eigenvectors = Matrix.Create<A>(vsr.RowCount, realValueCount);

                int realEigenvectorIndex = 0;
                for (int i = 0; i < values.Length; i++)
                {
                    if (Operations<A>.IsZero(alphai.GetValue(i)))
                    {
                        eigenvalueNumerators[realEigenvectorIndex] = alphar.GetValue(i);
                        eigenvalues[realEigenvectorIndex] = values.GetValue(i);
                        vsr.GetColumn(i).CopyTo(eigenvectors.GetColumn(realEigenvectorIndex));
                        realEigenvectorIndex++;
                    }
                }
                Eigenvalues = eigenvalues;
                EigenvalueNumerators = eigenvalueNumerators;
                Eigenvectors = eigenvectors;
            }


            // Set last, so a call that fails partway will redo the work on its next call.
            Done = true;
        }
    }
}
