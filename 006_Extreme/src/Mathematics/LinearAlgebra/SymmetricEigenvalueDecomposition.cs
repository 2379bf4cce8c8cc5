using System;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// A spectral factorization of a symmetric <see cref="Matrix"/>.
    /// </summary>
    public class SymmetricEigenvalueDecomposition : Decomposition
    {
        /// <summary>
        /// g is the working copy that Dsyevr destroys; x holds the eigenvectors as columns and l
        /// holds the eigenvalues.
        /// </summary>
        SymmetricMatrix g;
        GeneralMatrix x;
        GeneralVector l;

        /// <summary>
        /// Initializes a new instance of this class with a specified matrix.
        /// </summary>
        /// <param name="matrix">The matrix to factor.</param>
        public SymmetricEigenvalueDecomposition(SymmetricMatrix matrix)
            : this(matrix, false)
        {
        }
        /// <summary>
        /// Initializes a new instance of this class with the given matrix in order
        /// to overwrite the matrix with subsequent operations.
        /// </summary>
        /// <param name="matrix">The matrix to factor.</param>
        /// <param name="overwrite"><strong>true</strong> to overwrite the matrix.</param>
        public SymmetricEigenvalueDecomposition(SymmetricMatrix matrix, bool overwrite)
            : base(matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            this.g = matrix;
            this.Overwrite = overwrite;
        }
        /// <summary>
        /// Computes the spectral factorization.
        /// </summary>
        public override void Decompose()
        {
            // The result is cached, so changes made to the base matrix after the first call are
            // not picked up.
            if (this.Done) { return; }
            if (this.Overwrite)
            {
                this.g = (SymmetricMatrix)this.BaseMatrix;
            }
            else
            {
                // Dsyevr overwrites its input, so a clone is needed unless the caller asked for
                // the matrix to be overwritten.
                this.g = (SymmetricMatrix)BaseMatrix.Clone();
            }

            int n = g.rowCount;
            this.x = new GeneralMatrix(n, n);
            this.l = new GeneralVector(n);

            int m;
            int retval;

            // 'V' requests eigenvectors and 'A' requests all eigenvalues, so the value and index
            // range arguments are not used and m ends up equal to n.
            Kernel.Lapack.Dsyevr('V', 'A', this.g.triangleMode,
                 n, this.g.data, this.g.offset, this.g.stride,
                     double.MinValue, double.MaxValue, 1, this.g.rowCount, 0.0, out m,
                     this.l.data, this.l.offset, 
                     this.x.data, this.x.offset, this.x.stride,
                     null, out retval);

            // Only an eigenvalue that is exactly zero marks the matrix singular; tiny nonzero
            // eigenvalues do not.
            if (l.AbsoluteMin() == 0.0)
            {
                this.SetSingular();
            }
            this.Done = true;
        }
        /// <summary>
        /// Gets the eigenvectors of the decomposed matrix.
        /// </summary>
        public GeneralMatrix Eigenvectors
        {
            get
            {
                this.Decompose();
                return this.x;
            }
        }
        /// <summary>
        /// Gets the eigenvalues of the decomposed matrix.
        /// </summary>
        public GeneralVector Eigenvalues
        {
            get
            {
                this.Decompose();
                return this.l;
            }
        }
        /// <summary>
        /// Computes the determinant of the decomposed matrix.
        /// </summary>
        public override double GetDeterminant()
        {
            this.Decompose();
            // The determinant is the product of the eigenvalues; with n = 0, l[0] is out of range.
            double retval = l[0];
            for (int i = 1; i < l.Length; i++)
            {
                retval = retval * l[i];
            }
            return retval;
        }
        /// <summary>
        /// Computes the inverse of the decomposed matrix.
        /// </summary>
        public override Matrix GetInverse()
        {
            this.Decompose();
            if (this.IsSingular())
            {
                throw new MatrixSingularException();
            }
            SymmetricMatrix retval = new SymmetricMatrix(l.Length);
            for (int i = 0; i < l.Length; i++)
            {
                // Builds the inverse as a sum of (1 / λ_i) times the outer product of column i of x,
                // following A = X Λ Xᵀ.
                retval.AddOuterProduct(1.0 / this.l[i], this.x.GetColumn(i));
            }
            return retval;
        }
        /// <summary>
        /// Computes an estimate for the condition number of the decomposed
        /// matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Unlike LU decomposition, this method returns an estimate
        /// which is in fact the absolute value of the estimated condition 
        /// number for matrix inversion.
        /// </para>
        /// </remarks>
        public override double EstimateConditionNumber()
        {
            this.Decompose();
            // Uses the largest and smallest eigenvalues in absolute value: max|λ| divided by min|λ|.
            return Math.Abs(this.l.AbsoluteMax() / this.l.AbsoluteMin());
        }

        /// <summary>
        /// Computes the rank of the decomposed matrix.
        /// </summary>
        /// <param name="tolerance">
        /// The tolerance determining which eigenvalues are considered to be zero.
        /// </param>
        public override int Rank(double tolerance)
        {
            this.Decompose();
            int retval = 0;
            for (int i = 0; i < l.Length; i++)
            {
                if (Math.Abs(l[i]) >= tolerance)
                {
                    retval++;
                }
            }
            return retval;
        }
        /// <summary>
        /// Solves a system of linear equations with the current matrix as the coefficient matrix.
        /// </summary>
        public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }
            if (this.BaseMatrix.rowCount != this.BaseMatrix.columnCount)
            {
                throw Matrix.NotSquareException();
            }
            if (this.BaseMatrix.rowCount != rightHandSide.rowCount)
            {
                throw Matrix.RowMismatchException("rightHandSide");
            }
            this.Decompose();
            if (this.IsSingular())
            {
                throw new MatrixSingularException();
            }

            if (!overwrite)
            {
                // Works on a copy so that the caller's right-hand side is left unchanged.
                rightHandSide = rightHandSide.ToGeneralMatrix();
            }
            // The three steps compute X Λ⁻¹ Xᵀ b, applying Xᵀ first and X last.
            rightHandSide.PreMultiply(x.Transpose());
            rightHandSide.UnscaleRows(l);
            rightHandSide.PreMultiply(x);
            return rightHandSide;
        }
        /// <summary>
        /// Solves a system of linear equations with the current matrix as the coefficient matrix.
        /// </summary>
        public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }
            if (this.BaseMatrix.rowCount != this.BaseMatrix.columnCount)
            {
                throw Matrix.NotSquareException();
            }
            if (this.BaseMatrix.rowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length,
                    "rightHandSide", DimensionType.Row);
            }
            this.Decompose();
            if (this.IsSingular())
            {
                throw new MatrixSingularException();
            }

            if (!overwrite)
            {
                rightHandSide = rightHandSide.ToGeneralVector();
            }
            // X Λ⁻¹ Xᵀ b: the matrix on the right gives Xᵀ b first, on the left X last.
            rightHandSide.Multiply(x, MatrixOperationSide.Right);
            rightHandSide.ComponentwiseDivide(l);
            rightHandSide.Multiply(x, MatrixOperationSide.Left);
            return rightHandSide;
        }
        /// <summary>
        /// Solves a system of linear equations with the transpose of the current 
        /// matrix as the coefficient matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The method solves for <em>A<sup>T</sup>x</em>=b, where <em>A</em>
        /// is the current matrix, <em>x</em> is the left hand side, and <em>b</em>
        /// is the right hand side.
        /// </para>
        /// </remarks>
        public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite)
        {
            // A symmetric matrix equals its transpose, so the transposed system has the same
            // solution.
            return this.Solve(rightHandSide, overwrite);
        }
        /// <summary>
        /// Solves a system of linear equations with the transpose of the current 
        /// matrix as the coefficient matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The method solves for <em>A<sup>T</sup>x</em>=b, where <em>A</em>
        /// is the current matrix, <em>x</em> is the left hand side, and <em>b</em>
        /// is the right hand side.
        /// </para>
        /// </remarks>
        public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite)
        {
            return Solve(rightHandSide, overwrite);
        }
    }
}
