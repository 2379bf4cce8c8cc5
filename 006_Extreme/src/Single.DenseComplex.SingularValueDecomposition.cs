/*
 * Computes the singular value decomposition of a complex dense matrix by passing its storage to a
 * core routine and wrapping the returned arrays as the decomposition's factors. Decompose runs at
 * most once per instance, guarded by Done. It works either in place on the base matrix or on a
 * dense copy, and the routine overwrites whichever storage it is given.
 */
using System;
using System.Linq;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>
    /// Represents the singular value decomposition of a complex matrix.
    /// </summary>
    internal class JLB<A> : SingularValueDecomposition<Complex<A>>
    {
        public JLB(DenseMatrix<Complex<A>> a, SingularValueDecompositionFactors b, bool c) : base(a, b, c)
        {

        }
        public override void Decompose()
        {
            if (Done)
                return;

            DenseMatrix<Complex<A>> matrix = null;

            // With Overwrite, a dense base matrix is handed to the routine directly and its
            // contents are destroyed; a base matrix that is not dense falls through to the copy
            // below.
            if (Overwrite)
                matrix = BaseMatrix as DenseMatrix<Complex<A>>;

            if (matrix == null)
                matrix = BaseMatrix.ToDenseMatrix();

            int rowCount = matrix.RowCount;
            int columnCount = matrix.ColumnCount;
            int rank = Math.Min(rowCount, columnCount);

            Array2D<Complex<A>> u = Array2D<Complex<A>>.Empty;
            Array2D<Complex<A>> v = Array2D<Complex<A>>.Empty;

            // There is one singular value per min(rows, columns); a 3×2 matrix gives two values, a
            // 3×3 U and a 2×2 V.
            A[] e = new A[rank];

            bool computeLeft =
                (RequestedFactors & SingularValueDecompositionFactors.LeftSingularVectors) ==
                SingularValueDecompositionFactors.LeftSingularVectors;
            bool computeRight =
                (RequestedFactors & SingularValueDecompositionFactors.RightSingularVectors) ==
                SingularValueDecompositionFactors.RightSingularVectors;

            // A request for either factor allocates both full square factors, because the 'A' job
            // computes U and the right factor together, so LeftSingularVectors is set even when
            // only right vectors were asked for.
            if (computeLeft || computeRight)
            {
                var l = Matrix.Create<Complex<A>>(rowCount, rowCount);
                u = l.Storage;
                LeftSingularVectors = l;
            }
            DenseMatrix<Complex<A>> r = null;
            if (computeLeft || computeRight)
            {
                r = Matrix.Create<Complex<A>>(columnCount, columnCount);
                v = r.Storage;
            }

            char jobz = computeLeft || computeRight ? 'A' : 'N';

            int info;
            CoreImplementations<A>.Decompositions.SingularValueDecompose(
                jobz, rowCount, columnCount, matrix.Storage, e, u, v, out info);
            if (info != 0)
                throw new ArithmeticException("The singular value decomposition did not complete (status " + info + ").");
            // The conjugate transpose of the right factor is stored, so the columns of
            // RightSingularVectors are the right singular vectors; it is taken once r is filled.
            if (r != null)
                RightSingularVectors = r.ConjugateTranspose();

            SingularValues = new ComposedComplexVector<A>(Vector.Create(rank, e, true, ArrayMutability.MutableStructure), null);

            // Only the last entry is tested, so this check treats it as the smallest singular
            // value.
            if (Operations<A>.IsZero(e[e.Length - 1]))
                SetSingular();

            Done = true;
        }
    }
}
