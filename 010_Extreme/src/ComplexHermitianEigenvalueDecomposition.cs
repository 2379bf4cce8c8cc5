/*
 * Computes the eigendecomposition A = V D Vᴴ of a complex Hermitian matrix and answers
 * determinant, inverse, condition, rank, solve and factor queries from it. Decompose runs once,
 * guarded by Done, and every query calls it first, so the work happens on first use. Later calls
 * reuse the Eigenvectors and Eigenvalues it stored. Those eigenvalues are real, so the queries
 * read only their real parts or treat them as complex numbers with zero imaginary part.
 */
namespace Extreme
{
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    using System;
    using System.Collections.ObjectModel;

    internal class ComplexHermitianEigenvalueDecomposition<A> : EigenvalueDecomposition<Complex<A>>
    {
        private ReadOnlyCollection<Matrix<Complex<A>>> factors;

        /// <summary>
        /// Only Hermitian matrices are accepted; the null check runs after the base constructor has
        /// already received the argument.
        /// </summary>
        public ComplexHermitianEigenvalueDecomposition(HermitianMatrix<Complex<A>> matrix, bool overwrite) : base(matrix, overwrite)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix");
            }
        }

        public override void Decompose()
        {
            if (this.Done)
            {
                return;
            }
            HermitianMatrix<Complex<A>> hermMat = this.BaseMatrix as HermitianMatrix<Complex<A>>;
            // Without overwrite, a clone is decomposed so the caller's matrix keeps its values;
            // with it, the base matrix's own storage ends up holding eigenvectors.
            if (!this.Overwrite)
            {
                hermMat = (HermitianMatrix<Complex<A>>) this.BaseMatrix.Clone();
            }
            int dim = hermMat.RowCount;
            int errCode;
            // Z is a dense view of the working copy's storage, which the routine overwrites with
            // the eigenvectors.
            DenseMatrix<Complex<A>> Z = Matrix.Create<Complex<A>>(dim, dim, hermMat.Storage, MatrixElementOrder.ColumnMajor, ArrayMutability.MutableValues);
            // W receives the dim real eigenvalues, which is why its element type is A rather than
            // Complex<A>.
            DenseVector<A> W = Vector.Create<A>(dim);
            CoreImplementations<A>.Decompositions.HermitianEigenvalueDecompose(
                'V', hermMat.StoredTriangle, dim, hermMat.Storage, W.Storage.AsArray1D(), out errCode);
            // The matrix counts as singular only when the smallest eigenvalue magnitude is exactly
            // zero; for example, eigenvalues (-2, 0, 5) give 0, while a tiny nonzero value like
            // 1e-300 does not count.
            if (Operations<A>.IsZero.Invoke(Vector.AbsoluteMin(W)))
            {
                this.SetSingular();
            }
            this.Eigenvectors = Z;
            // Eigenvalues are exposed as complex values built from W alone, consistent with
            // HasComplexEigenvalues being false.
            this.Eigenvalues = new ComposedComplexVector<A>(W, null);
            this.HasComplexEigenvalues = false;
            this.Done = true;
        }

        public override Complex<A> GetDeterminant()
        {
            this.Decompose();
            // The determinant is the product of the eigenvalues; for example, 2, 3 and -1 give -6.
            return this.Eigenvalues.Product();
        }

        /// <summary>
        /// Builds the inverse as the sum over i of (1/λᵢ) vᵢvᵢᴴ, one outer product per eigenpair,
        /// in a new Hermitian matrix; a unit eigenvector with λ = 2 contributes 0.5·vvᴴ.
        /// </summary>
        public override Matrix<Complex<A>> GetInverse(bool overwrite)
        {
            this.Decompose();
            if (this.IsSingular())
            {
                throw new MatrixSingularException();
            }
            Vector<Complex<A>> eigenvalues = this.Eigenvalues;
            Matrix<Complex<A>> eigenvectors = this.Eigenvectors;
            HermitianMatrix<Complex<A>> inverse = Matrix.CreateHermitian<Complex<A>>(eigenvalues.Length);
            for (int i = 0; i < eigenvalues.Length; i++)
            {
                // Only the real part is inverted, since the imaginary parts of these eigenvalues
                // are zero.
                inverse.AddOuterProduct((Complex<A>) Operations<A>.Reciprocal.Invoke(eigenvalues[i].Re), 
                    eigenvectors.GetColumn(i));
            }
            return inverse;
        }

        public override Complex<A> EstimateConditionNumber()
        {
            this.Decompose();
            Vector<Complex<A>> eigenvalues = this.Eigenvalues;
            // The ratio of the largest to the smallest eigenvalue magnitude; for example,
            // eigenvalues -4 and 0.5 give 8.
            return (Complex<A>) (eigenvalues.AbsoluteMax() / eigenvalues.AbsoluteMin()).Magnitude;
        }

        public override int Rank(Complex<A> tolerance)
        {
            this.Decompose();
            int num = 0;
            Vector<Complex<A>> eigenvalues = this.Eigenvalues;
            // A negative tolerance selects the default eps * n * largest eigenvalue magnitude.
            if (Operations<A>.Sign.Invoke(tolerance.Re) < 0)
            {
                tolerance = Operations<A>.Multiply.Invoke(Operations<A>.Multiply.Invoke(Operations<A>.Epsilon,
                    Operations<A>.FromInt32.Invoke(eigenvalues.Length)), Vector.AbsoluteMax<A>(eigenvalues));
            }
            // Counts eigenvalues whose magnitude is at least the tolerance; for example,
            // eigenvalues 1e-20, 3 and -5 with tolerance 1e-10 give rank 2.
            for (int i = 0; i < eigenvalues.Length; i++)
            {
                if (Operations<A>.GreaterThanOrEqual.Invoke(Operations<A>.Abs.Invoke(eigenvalues[i].Re), tolerance.Re))
                {
                    num++;
                }
            }
            return num;
        }

        public override Vector<Complex<A>> SolveInto(TransposeOperation operation, 
            Vector<Complex<A>> rightHandSide, Vector<Complex<A>> result)
        {
            Throw.BadArgumentOperation(this, null);
            Throw.Null(rightHandSide, "rightHandSide");
            // The right-hand side needs one entry per matrix row; this is checked before
            // Decompose, so a mismatch costs no decomposition.
            if (this.BaseMatrix.RowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            }
            this.Decompose();
            if (this.IsSingular())
            {
                throw new MatrixSingularException();
            }
            Vector<Complex<A>> eigenvalues = this.Eigenvalues;
            Matrix<Complex<A>> eigenvectors = this.Eigenvectors;
            // Solves by projecting onto the eigenvectors, scaling each component by 1/λ, then
            // mapping back; the three steps must run in this order. A equals Aᴴ, so None acts as
            // ConjugateTranspose (the projection Vᴴ) and Conjugate as Transpose.
            if ((operation & TransposeOperation.Transpose) == 0)
            {
                operation ^= TransposeOperation.ConjugateTranspose;
            }
            result = LinearOperator<Complex<A>>.MultiplyInto(eigenvectors, operation, rightHandSide, result);
            // Divides element i by λᵢ; singularity was rejected above, so no eigenvalue here is
            // zero.
            result.ElementwiseDivideInPlace(eigenvalues);
            // Flipping ConjugateTranspose again applies the eigenvector matrix the other way,
            // mapping the scaled components back and writing over result.
            return LinearOperator<Complex<A>>.MultiplyInto(eigenvectors, 
                operation ^ TransposeOperation.ConjugateTranspose, result, result);
        }

        public override Matrix<Complex<A>> SolveInto(TransposeOperation operation, 
            Matrix<Complex<A>> rightHandSide, Matrix<Complex<A>> result)
        {
            Throw.BadArgumentOperation(this, null);
            Throw.Null(rightHandSide, "rightHandSide");
            if (this.BaseMatrix.RowCount != rightHandSide.RowCount)
            {
                throw ExceptionFactory.DimensionMismatch("rightHandSide");
            }
            this.Decompose();
            if (this.IsSingular())
            {
                throw new MatrixSingularException();
            }
            Vector<Complex<A>> eigenvalues = this.Eigenvalues;
            Matrix<Complex<A>> eigenvectors = this.Eigenvectors;
            // Same operation mapping as the vector overload, so every right-hand-side column is
            // solved as one vector would be.
            if ((operation & TransposeOperation.Transpose) == 0)
            {
                operation ^= TransposeOperation.ConjugateTranspose;
            }
            result = LinearOperator<Complex<A>>.MultiplyInto(eigenvectors, operation, rightHandSide, result);
            // Dividing row i by λᵢ is the matrix form of the elementwise division, scaling the
            // i-th component of every column at once.
            result.UnscaleRowsInPlace(eigenvalues);
            return LinearOperator<Complex<A>>.MultiplyInto(eigenvectors, 
                operation ^ TransposeOperation.ConjugateTranspose, result, result);
        }

        public override ReadOnlyCollection<Matrix<Complex<A>>> Factors
        {
            get
            {
                this.Decompose();
                // The factor list is built on first access and reused afterwards, in the order V,
                // D, Vᴴ, whose product is the matrix.
                if (this.factors == null)
                {
                    Matrix<Complex<A>>[] list = new Matrix<Complex<A>>[]
                    {
                        this.Eigenvectors,
                        Matrix.CreateDiagonal<Complex<A>>(this.Eigenvalues),
                        this.Eigenvectors.ConjugateTranspose()
                    };
                    this.factors = new ReadOnlyCollection<Matrix<Complex<A>>>(list);
                }
                return this.factors;
            }
        }
    }
}
