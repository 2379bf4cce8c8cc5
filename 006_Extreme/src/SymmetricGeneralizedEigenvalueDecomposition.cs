/*
 * Solves the symmetric generalized eigenvalue problem for a pair of symmetric matrices once, with
 * the Done flag guarding repeated calls. Depending on Overwrite, both matrices are used in place
 * or cloned, and they must store the same triangle because the routine takes a single triangle
 * flag for both. A nonzero info result throws. The eigenvalues are stored both as Eigenvalues and
 * as numerators over denominators of one, and the eigenvectors are created from the first matrix's
 * storage after the call.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
namespace Extreme
{
    class SymmetricGeneralizedEigenvalueDecomposition<T>
        : GeneralizedEigenvalueDecomposition<T>
    {
        public SymmetricGeneralizedEigenvalueDecomposition(SymmetricMatrix<T> matrix1, SymmetricMatrix<T> matrix2, bool overwrite) : base(matrix1, matrix2, overwrite) {
        }

        public override void Decompose() {
            if (Done) {
                return;
            }
            var symmetricMatrix = BaseMatrix as SymmetricMatrix<T>;
            if (Overwrite) {
                symmetricMatrix = (SymmetricMatrix<T>)BaseMatrix;
            }
            else {
                symmetricMatrix = (SymmetricMatrix<T>)BaseMatrix.Clone();
            }
            var symmetricMatrix2 = SecondaryBaseMatrix as SymmetricMatrix<T>;
            if (Overwrite) {
                symmetricMatrix2 = (SymmetricMatrix<T>)SecondaryBaseMatrix;
            }
            else {
                symmetricMatrix2 = (SymmetricMatrix<T>)SecondaryBaseMatrix.Clone();
            }
            // The routine receives one StoredTriangle value that describes both storages, so the
            // two triangles must match.
            if (symmetricMatrix2.SG.StoredTriangle != symmetricMatrix.SG.StoredTriangle) {
                throw new InvalidOperationException("Both matrices must store their values in the same triangle.");
            }
            int n = symmetricMatrix.RowCount;
            int info;
            DenseVector<T> vector = Vector.Create<T>(n);
            CoreImplementations<T>.Decompositions.SymmetricGeneralizedEigenvalueDecompose(1, 'V', symmetricMatrix.SG.StoredTriangle, n, symmetricMatrix.Storage, symmetricMatrix2.Storage, vector.Storage.Values, out info);
            if (info != 0) {
                throw new InvalidOperationException("The generalized eigenvalue problem could not be solved.");
            }
            // If the smallest eigenvalue magnitude is zero, the decomposition is marked singular.
            if (Operations<T>.IsZero(Vector.AbsoluteMin(vector))) {
                SetSingular();
            }
            Eigenvalues = vector;
            EigenvalueNumerators = vector;
            // With every denominator set to one, each ratio equals its eigenvalue; for example, 4
            // / 1 = 4.
            EigenvalueDenominators = Vector.CreateConstant<T>(n, Operations<T>.One);
            // This is created after the routine returns, from the first matrix's storage, in
            // column-major order.
            Eigenvectors = Matrix.Create<T>(n, n, symmetricMatrix.Storage, MatrixElementOrder.ColumnMajor, ArrayMutability.MutableValues);
            HasComplexEigenvalues = false;
            Done = true;
        }
    }
}
