using System;
using Extreme.Mathematics.LinearAlgebra.BlasInterface;
using Extreme.Mathematics.LinearAlgebra.Complex;
using Extreme.Mathematics.LinearAlgebra.Complex.BlasInterface;
using Extreme.Mathematics.LinearAlgebra.Kernel;

namespace Extreme.Mathematics.LinearAlgebra {

    /// <summary>
    /// Contains a decomposition of a matrix into its eigenvalues and eigenvectors.
    /// </summary>
    /// 
    public class EigenvalueDecomposition : Decomposition {

        private GeneralMatrix a;
        private GeneralMatrix x;
        private GeneralVector lr;
        private GeneralVector li;
        private ComplexGeneralVector lComplex;
        private ComplexGeneralMatrix xComplex;

        /// <summary>
        /// Intializes a new instance of the <see cref="EigenvalueDecomposition"/> class on the given
        /// matrix.
        /// </summary>
        /// <param name="matrix">The matrix to decompose into its eigenvalues and eigenvectors.</param>
        /// 
        public EigenvalueDecomposition(GeneralMatrix matrix)
            : this(matrix, false) {
        }

        /// <summary>
        /// Intializes a new instance of the <see cref="EigenvalueDecomposition"/> class on the given
        /// matrix, possibly overwriting the original matrix with the eigenvectors.
        /// </summary>
        /// <param name="matrix">The matrix to decompose into its eigenvalues and eigenvectors.</param>
        /// <param name="overwrite">Specifies whether the original matrix can be overwritten with
        /// the decomposition. If set to <b>true</b>, memory allocation is avoided.</param>
        /// 
        public EigenvalueDecomposition(GeneralMatrix matrix, bool overwrite)
            : base(matrix) {
            if (matrix == null) {
                ThrowException.ArgumentNull("matrix");
            }
            if (matrix.rowCount != matrix.columnCount) {
                throw Matrix.NotSquareException("matrix");
            }
            this.a = matrix;
            this.Overwrite = overwrite;
        }

        /// <summary>
        /// Computes the decomposition.
        /// </summary>
        /// 
        public override void Decompose() {
            // The decomposition runs only once, and every accessor calls this method first.
            if (Done) {
                return;
            }
            // With Overwrite set, the base matrix itself is destroyed by the LAPACK routine.
            if (this.Overwrite) {
                this.a = (GeneralMatrix)BaseMatrix;
            } else {
                this.a = (GeneralMatrix)BaseMatrix.Clone();
            }

            int order = this.a.rowCount;
            this.x = new GeneralMatrix(order, order);

            this.lr = new GeneralVector(order);
            this.li = new GeneralVector(order);

            int info;

            // Only right eigenvectors are computed. A complex pair is stored in two adjacent
            // columns j and j+1 as the real and imaginary parts.
            Kernel.Lapack.Dgeev('N', 'V', order, this.a.data, this.a.offset, this.a.stride,
              lr.data, li.data, x.data, x.stride, x.data, x.stride, out info);

            // The matrix is marked singular only when some eigenvalue is exactly zero in both
            // parts, so an eigenvalue near zero does not count.
            for (int i = 0; i < lr.Length; i++) {
                if (lr[i] == 0.0 && li[i] == 0.0) {
                    SetSingular();
                    break;
                }
            }

            lComplex = new ComplexGeneralVector(lr.data, li.data);

            Done = true;
        }

        /// <summary>
        /// Gets the eigenvectors in a matrix, where each column contains an eigenvector corresponding
        /// to an eigenvalue in the vector returned by the <see cref="Eigenvalues"/> property.
        /// </summary>
        /// 
        /// <remarks>
        /// If an eigenvalue has multiplicity greater than one, eigenvectors are included for every eigenvalue,
        /// since dimensions may not be reduced. This may lead to a singular matrix of eigenvectors. Such 
        /// situations usually indicate that there is a better representation of the data than eigenvectors.
        /// </remarks>
        /// 
        public GeneralMatrix RawEigenvectors {
            get {
                this.Decompose();
                return x;
            }
        }

        /// <summary>
        /// Gets the eigenvectors in a matrix, where each column contains an eigenvector corresponding
        /// to an eigenvalue in the <see cref="Eigenvalues"/> vector.
        /// </summary>
        /// 
        /// <remarks>
        /// If an eigenvalue has multiplicity greater than one, eigenvectors are included for each representation
        /// of the eigenvalue. Since dimensions may not be reduced, this may lead to a singular matrix of eigenvectors. 
        /// Such situations usually indicate that there is a better representation of the data than eigenvectors.
        /// </remarks>
        /// 
        public ComplexGeneralMatrix Eigenvectors {
            get {
                this.Decompose();
                if (xComplex == null) {
                    xComplex = new ComplexGeneralMatrix(this.x.rowCount, this.x.columnCount);
                    for (int j = 0; j < this.x.columnCount; j++) {
                        // A zero imaginary part means a real eigenvector, and that column is
                        // copied as it is.
                        if (li[j] == 0) {
                            for (int i = 0; i < this.x.rowCount; i++) {
                                xComplex.SetValue(new DoubleComplex(this.x.GetValue(i, j)), i, j);
                            }
                        } else {
                            for (int i = 0; i < this.x.rowCount; i++) {
                                double r = this.x.GetValue(i, j);
                                double im = this.x.GetValue(i, j + 1);
                                xComplex.SetValue(new DoubleComplex(r, im), i, j);
                                // The second eigenvector of the pair is the conjugate of the
                                // first: with column j = 1 and column j+1 = 2, it gives 1+2i and
                                // 1-2i.
                                xComplex.SetValue(new DoubleComplex(r, -im), i, j + 1);
                            }
                            // This skips the partner column, which has already been filled.
                            j++;
                        }
                    }
                }
                return xComplex;
            }
        }

        /// <summary>
        /// Gets the eigenvalues of the decomposed matrix.
        /// </summary>
        /// 
        public ComplexGeneralVector Eigenvalues {
            get {
                this.Decompose();
                return lComplex;
            }
        }

        /// <summary>
        /// Gets the real eigenvalues.
        /// </summary>
        /// 
        public GeneralVector RealEigenvalues {
            get {
                this.Decompose();
                int count = 0;

                for (int i = 0; i < lr.Length; i++) {
                    if (li.GetValue(i) == 0) {
                        count++;
                    }
                }

                // When every eigenvalue is real, the internal vector itself is returned instead of
                // a copy.
                if (count == lr.Length) {
                    return lr;
                }
                GeneralVector values = new GeneralVector(count);

                count = 0;
                for (int i = 0; i < lr.Length; i++) {

                    if (li.GetValue(i) == 0) {
                        values[count++] = lr.GetValue(i);
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Gets the determinant of the decomposed matrix.
        /// </summary>
        /// <returns>
        /// The determinant of the base matrix.
        /// </returns>
        /// 
        public override double GetDeterminant() {
            this.Decompose();
            double r = 1.0;
            for (int i = 0; i < lr.Length; i++) {
                double re = lr.GetValue(i);
                double im = li.GetValue(i);
                if (im != 0) {
                    // Multiplying a conjugate pair gives re^2 + im^2. For 1±2i the factor is 5,
                    // and the partner eigenvalue is skipped.
                    r *= (re * re + im * im);
                    i++;
                } else {
                    r *= re;
                }
            }
            return r;
        }

        /// <summary>
        /// Gets the inverse of the decomposed matrix.
        /// </summary>
        /// 
        /// <returns>The inverse of the base matrix.</returns>
        /// 
        public override Matrix GetInverse() {
            // Inverse, condition number and solves are delegated to the base matrix and do not use
            // the eigenvalues.
            return this.BaseMatrix.GetInverse();
        }

        /// <summary>
        /// Estimates the condition number of the decomposed matrix in the one-norm.
        /// </summary>
        /// <returns>
        /// An estimate of the condition number of the base matrix.
        /// </returns>
        /// 
        public override double EstimateConditionNumber() {
            return this.BaseMatrix.EstimateConditionNumber();
        }

        /// <summary>
        /// Gets the effective numerical rank of the decomposed matrix.
        /// </summary>
        /// <param name="tolerance">The computational zero tolerance.</param>
        /// <returns>
        /// An estimate of the effective numerical rank of the decomposed matrix.
        /// </returns>
        /// 
        public override int Rank(double tolerance) {
            this.Decompose();
            int rank = 0;
            for (int i = 0; i < lr.Length; i++) {
                // An eigenvalue counts toward the rank if either its real or its imaginary part
                // reaches the tolerance.
                if (Math.Abs(lr[i]) >= tolerance) {
                    rank++;
                } else if (Math.Abs(li[i]) >= tolerance) {
                    rank++;
                }
            }
            return rank;
        }

        /// <summary>
        /// Solves <i>AX = B</i> for X with the decomposed matrix.
        /// </summary>
        /// <param name="rightHandSide">The right hand side B of the system.</param>
        /// <param name="overwrite">
        /// Specifies whether the solution may be written into the memory of parameter <i>b</i>.
        /// </param>
        /// 
        /// <returns>
        /// A matrix containing the solution to the system.
        /// </returns>
        /// 
        public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite) {
            return this.BaseMatrix.Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves <i>Ax = b</i> for <i>x</i> with the decomposed matrix.
        /// </summary>
        /// <param name="rightHandSide">The right hand side <i>b</i> of the system.</param>
        /// <param name="overwrite">
        /// Specifies whether the solution may be written into the memory of parameter <i>b</i>.
        /// </param>
        /// 
        /// <returns>
        /// A matrix containing the solution to the system.
        /// </returns>
        /// 
        public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite) {
            return this.BaseMatrix.Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves <c>A'X = B</c> for <c>X</c> with the decomposed matrix.
        /// </summary>
        /// <param name="rightHandSide">The right hand side <c>B</c> of the system.</param>
        /// <param name="overwrite">
        /// Specifies whether the solution may be written into the memory of parameter <c>B</c>.
        /// </param>
        /// <returns>
        /// A matrix containing the solution to the system.
        /// </returns>
        /// 
        public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite) {
            return this.BaseMatrix.SolveTranspose(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves <c>A'x = b</c> for <c>x</c> with the decomposed matrix.
        /// </summary>
        /// <param name="rightHandSide">The right hand side <c>b</c> of the system.</param>
        /// <param name="overwrite">
        /// Specifies whether the solution may be written into the memory of parameter <c>b</c>.
        /// </param>
        /// <returns>
        /// A matrix containing the solution to the system.
        /// </returns>
        /// 
        public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite) {
            return this.BaseMatrix.SolveTranspose(rightHandSide, overwrite);
        }
    }
}
