using System;
using System.Diagnostics.CodeAnalysis;
using Extreme.Collections;
using Extreme.Mathematics.Concurrency;
using Extreme.Resources;

namespace Extreme.Mathematics.LinearAlgebra
{
    #region Singular Value Decomposition class

    /// <summary>
    /// Represents a singular value decomposition of a <see cref="DenseMatrix{T}"/>.
    /// </summary>
    /// <typeparam name="T">
    /// The numeric data type of the matrix elements.
    /// </typeparam>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class SingularValueDecompositionCommon<T> :
        SingularValueDecomposition<T>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SingularValueDecomposition{T}" /> class.
        /// </summary>
        /// <param name="matrix">The matrix to decompose.</param>
        /// <param name="requestedFactors">The requested decomposition factors.</param>
        /// <param name="overwrite"><c>true</c> to overwrite the
        /// original matrix, false otherwise.</param>
        public SingularValueDecompositionCommon(DenseMatrix<T> matrix, SingularValueDecompositionFactors requestedFactors, bool overwrite) :
            base(matrix, requestedFactors, overwrite)
        {
        }
        #endregion Constructors

        #region MatrixDecomposition<T> Members


        /// <summary>
        /// Computes the decompositon.
        /// </summary>
        public override void Decompose()
        {
            // if already decomposed, return
            if (Done) { return; }

            // Check if we can overwrite
            DenseMatrix<T> inputMatrix = null;
            if (Overwrite)
            {
                // When overwriting, the base matrix storage is passed to the routine as is, so its
                // contents are replaced by the computation.
                inputMatrix = BaseMatrix as DenseMatrix<T>;
            }
            // A copy is made when overwriting is off or the base matrix is not dense.
            if (inputMatrix == null)
            {
                // Overwriting not allowed or operation not supported
                inputMatrix = base.BaseMatrix.ToDenseMatrix();
            }
            int m = inputMatrix.RowCount;
            int n = inputMatrix.ColumnCount;
            // k is the number of singular values, so s holds min(m, n) entries.
            int k = Math.Min(m, n);
            var u = Array2D<T>.Empty;
            var vt = Array2D<T>.Empty;
            var s = new T[k];

            // determine which vectors need to be computed
            bool leftVectors = (RequestedFactors & SingularValueDecompositionFactors.LeftSingularVectors) ==
                SingularValueDecompositionFactors.LeftSingularVectors;
            bool rightVectors = (RequestedFactors & SingularValueDecompositionFactors.RightSingularVectors) ==
                SingularValueDecompositionFactors.RightSingularVectors;
            // Thin applies only when the requested factors equal Thin exactly. Any other
            // combination allocates the full square factors.
            bool thin = (RequestedFactors == SingularValueDecompositionFactors.Thin);

            if (leftVectors || rightVectors)
            {
                // For m=5, n=3 (k=3), thin gives a 5x3 left factor and full gives 5x5.
                var outMatrix = Matrix.Create<T>(m, (thin) ? k : m);
                u = outMatrix.Storage;
                LeftSingularVectors = outMatrix;
            }
            if (leftVectors || rightVectors)
            {
                // The right factor is stored row-major so its storage can serve directly as vt.
                // For n=3, thin gives 3x3 and full gives 3x3.
                var outMatrix = new DenseMatrix<T>(n,
                    (thin) ? k : n, MatrixElementOrder.RowMajor);
                vt = outMatrix.Storage;
                RightSingularVectors = outMatrix;
            }
            // Select decomposition method
            char jobu = (leftVectors || rightVectors) ? ((thin) ? 'S' : 'A') : 'N';

            // Compute decomposition
            int info;

            CoreImplementations<T>.Decompositions.SingularValueDecompose(
                jobu, m, n, inputMatrix.Storage, s, u, vt,  out info);
            if (info != 0)
            {
                throw new ArithmeticException("The singular value decomposition did not complete (status " + info + ").");
            }

            // create matrices from output
            SingularValues = Vector.Create<T>(k, s, true, ArrayMutability.MutableStructure);

            // The last entry of s is taken as the smallest singular value. If it is exactly zero,
            // the decomposition is marked singular.
            if (Operations<T>.IsZero.Invoke(s[s.Length - 1]))
            {
                SetSingular();
            }
            // done decomposing
            Done = true;
        }

        #endregion
    }
    #endregion Singular Value Decomposition class
}
