/*
 * Computes and applies the Cholesky factorization A = Uᵀ U of a band matrix and keeps U as a band
 * matrix with no subdiagonals. TryDecompose runs the band routine once and sets Done. The solve,
 * condition, rank and factor members call Decompose before reading UpperTriangularFactor, and
 * GetInverse relies on SolveInto to do so. The one-norm of the input is saved before factoring so
 * that later estimates can still use it when the input storage has been overwritten.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    using System;
    using System.Collections.ObjectModel;

    internal sealed class BandMatrixCholeskyDecomposition<T> : CholeskyDecomposition<T>
    {
        /// <summary>
        /// One-norm of the original matrix, taken before factoring because in overwrite mode its
        /// storage becomes the factor; EstimateConditionNumber and the default tolerance in Rank
        /// both read it.
        /// </summary>
        private T oneNorm;
        /// <summary>
        /// Two-element list built on the first read of Factors and returned on every later read.
        /// </summary>
        private ReadOnlyCollection<Matrix<T>> factors;

        public BandMatrixCholeskyDecomposition(BandMatrix<T> matrix, bool overwrite) : base(matrix, overwrite)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix");
            }
        }

        public override bool TryDecompose()
        {
            // A decomposition that has already succeeded is not repeated.
            if (base.Done)
            {
                return true;
            }
            BandMatrix<T> baseMatrix = base.BaseMatrix as BandMatrix<T>;
            if (baseMatrix == null)
            {
                throw new InvalidOperationException("The base matrix of a band decomposition must be a band matrix.");
            }
            this.oneNorm = baseMatrix.OneNorm();
            Array2D<T> storage = baseMatrix.Storage;
            // Without Overwrite the factor is written into a clone, so the caller's matrix keeps
            // its entries; with it the input storage is factored in place.
            if (!base.Overwrite)
            {
                storage = storage.Clone();
            }
            int info = 0;
            CoreImplementations<T>.Decompositions.BandCholeskyDecompose(baseMatrix.FG.StoredTriangle, baseMatrix.RowCount, baseMatrix.UpperBandwidth, storage, out info);
            // A positive info means the band routine could not complete the factorization; false
            // is returned and Done stays unset, so a later call tries again.
            if (info > 0)
            {
                return false;
            }
            // The factored storage is wrapped again as a band matrix with lower bandwidth 0 and
            // the original upper bandwidth, so only the upper band is read as U.
            baseMatrix = new BandMatrix<T>(baseMatrix.RowCount, baseMatrix.ColumnCount, 0, baseMatrix.UpperBandwidth, storage.Values, storage.Offset, storage.LeadingDimension);
            base.UpperTriangularFactor = baseMatrix;
            // L is U transposed, so L U reproduces the original matrix.
            base.LowerTriangularFactor = baseMatrix.Transpose();
            base.Done = true;
            return true;
        }

        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            CC.O(rightHandSide, "rightHandSide");
            if (base.BaseMatrix.ColumnCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
            }
            this.Decompose();
            if (this.IsSingular())
            {
                throw new MatrixSingularException();
            }
            if (result == null)
            {
                result = Vector.Create<T>(rightHandSide.Length);
            }
            else if (result.Length != rightHandSide.Length)
            {
                throw DC.AB("rightHandSide", "result");
            }
            DenseVector<T> resultVector = result.AsDenseVector();
            // The right-hand side is copied into the result, and the band solve then overwrites
            // that copy in place with the solution, treating it as a single column.
            Vector<T> vectorToCopy = rightHandSide.CopyTo(resultVector);
            int info = 0;
            BandMatrix<T> upperTriangularFactor = base.UpperTriangularFactor as BandMatrix<T>;
            Array1D<T> array = resultVector.EG();
            Array2D<T> storage = upperTriangularFactor.Storage;
            CoreImplementations<T>.Decompositions.BandCholeskySolve(upperTriangularFactor.MatrixTriangle, upperTriangularFactor.RowCount, upperTriangularFactor.UpperBandwidth, 1, storage, array.AsArray2DFrom(0, resultVector.Length), out info);
            resultVector.EG(array);
            return resultVector.CopyTo(result);
        }

        public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
        {
            CC.O(rightHandSide, "rightHandSide");
            if (base.BaseMatrix.ColumnCount != rightHandSide.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "rightHandSide", DimensionType.Column);
            }
            this.Decompose();
            if (this.IsSingular())
            {
                throw new MatrixSingularException();
            }
            if (result == null)
            {
                result = Matrix.Create<T>(rightHandSide.RowCount, rightHandSide.ColumnCount);
            }
            else
            {
                rightHandSide.EG<T>("rightHandSide", result, "result");
            }
            DenseMatrix<T> denseMatrix = result.AsDenseMatrix();
            Matrix<T> matrixToCopy = rightHandSide.CopyTo(denseMatrix);
            int info = 0;
            BandMatrix<T> upperTriangularFactor = base.UpperTriangularFactor as BandMatrix<T>;
            Array2D<T> array = denseMatrix.EG();
            Array2D<T> storage = upperTriangularFactor.Storage;
            // Same in-place solve, with one right-hand-side column for each column of the result.
            CoreImplementations<T>.Decompositions.BandCholeskySolve(upperTriangularFactor.MatrixTriangle, upperTriangularFactor.RowCount, upperTriangularFactor.UpperBandwidth, result.ColumnCount, storage, array, out info);
            denseMatrix.EG(array);
            return denseMatrix.CopyTo(result);
        }

        public override T GetDeterminant()
        {
            // Because A = Uᵀ U, det A = (det U)²; for example a U with diagonal entries 2 and 3
            // has determinant 6, which gives 36.
            T local = base.UpperTriangularFactor.GetDeterminant();
            return Operations<T>.Multiply.Invoke(local, local);
        }

        public override Matrix<T> GetInverse(bool overwrite)
        {
            DenseMatrix<T> identity = DenseMatrix<T>.GetIdentity(base.BaseMatrix.RowCount);
            // identity is passed as both right-hand side and result, so it is overwritten with the
            // inverse; only its upper triangle is then copied into a symmetric matrix.
            Matrix<T> matrix2 = this.SolveInto(TransposeOperation.None, identity, identity);
            return Matrix.ExtractSymmetric<T>(identity, identity.RowCount, 0, 0, MatrixTriangle.Upper);
        }

        public override T EstimateConditionNumber()
        {
            int num2;
            T local;
            this.Decompose();
            BandMatrix<T> upperTriangularFactor = base.UpperTriangularFactor as BandMatrix<T>;
            Array2D<T> storage = upperTriangularFactor.Storage;
            CoreImplementations<T>.Decompositions.BandCholeskyEstimateCondition(upperTriangularFactor.MatrixTriangle, upperTriangularFactor.RowCount, upperTriangularFactor.UpperBandwidth, storage, this.oneNorm, out local, out num2);
            // The routine's output is inverted before it is returned, so that output is the
            // reciprocal of the condition estimate.
            return Operations<T>.Reciprocal.Invoke(local);
        }

        public override int Rank(T tolerance)
        {
            this.Decompose();
            if (Operations<T>.Sign.Invoke(tolerance) < 0)
            {
                // A negative tolerance selects epsilon times the larger dimension times the saved
                // one-norm; for a 100 by 100 matrix with one-norm 5 this is 500 epsilon.
                tolerance = Operations<T>.Multiply.Invoke(Operations<T>.Multiply.Invoke(Operations<T>.Epsilon, Operations<T>.FromInt32.Invoke(Math.Max(base.BaseMatrix.RowCount, base.BaseMatrix.ColumnCount))), this.oneNorm);
            }
            // The rank is the count of diagonal entries of U whose magnitude reaches the
            // tolerance.
            Vector<T> diagonal = base.UpperTriangularFactor.GetDiagonal(0);
            int num = 0;
            for (int i = 0; i < diagonal.Length; i++)
            {
                if (Operations<T>.GreaterThanOrEqual.Invoke(Operations<T>.Abs.Invoke(diagonal[i]), tolerance))
                {
                    num++;
                }
            }
            return num;
        }

        public override ReadOnlyCollection<Matrix<T>> Factors
        {
            get
            {
                this.Decompose();
                if (this.factors == null)
                {
                    // The lower factor comes first and the upper factor second, so multiplying the
                    // list in order gives back the original matrix.
                    Matrix<T>[] list = new Matrix<T>[] { base.UpperTriangularFactor.Transpose(), base.UpperTriangularFactor };
                    this.factors = new ReadOnlyCollection<Matrix<T>>(list);
                }
                return this.factors;
            }
        }
    }
}
