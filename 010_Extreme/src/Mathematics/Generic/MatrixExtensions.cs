using System;

using Extreme.Mathematics.Distributed;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Defines extensions to the <see cref="Matrix&lt;T&gt;"/> class.
    /// </summary>
    public static class MatrixExtensions
    {

        /// <summary>
        /// Gets the real parts of the elements of a complex matrix.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the matrix.
        /// It can be any type that supports basic arithmetic.
        /// </typeparam>
        /// <param name="matrix">The matrix of which the real part must
        /// be obtained.</param>
        /// <value>A new matrix of the same size as <paramref name="matrix"/>
        /// containing the real parts of the elements</value>
        /// <seealso cref="Matrix{T}.GetRealPart"/>
        [CLSCompliant(false)]
        public static Matrix<T> GetRealPart<T>(this Matrix<Complex<T>> matrix)
        {
            // MapInto is called with null as its second argument for all four complex-part
            // extractors below.
            return matrix.MapInto<T>(GetRealPartImpl, null);
        }


        /// <summary>
        /// Gets the imaginary parts of the elements of a complex matrix.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the matrix.
        /// It can be any type that supports basic arithmetic.
        /// </typeparam>
        /// <param name="matrix">The matrix of which the imaginary part must
        /// be obtained.</param>
        /// <value>The matrix whose elements are the imaginary parts
        /// of the elements of <paramref name="matrix"/>.</value>
        [CLSCompliant(false)]
        public static Matrix<T> GetImaginaryPart<T>(this Matrix<Complex<T>> matrix)
        {
            return matrix.MapInto<T>(GetImaginaryPartImpl, null);
        }

        /// <summary>
        /// Gets the matrix of magnitudes of the elements of a complex matrix.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the matrix.
        /// It can be any type that supports basic arithmetic.
        /// </typeparam>
        /// <param name="matrix">The matrix of which the magnitude is required.</param>
        /// <returns>A new matrix with the same size as <paramref name="matrix"/>
        /// whose elements contain the magnitude of the corresponding elements
        /// of <paramref name="matrix"/>.</returns>
        [CLSCompliant(false)]
        public static Matrix<T> GetMagnitude<T>(this Matrix<Complex<T>> matrix)
        {
            return matrix.MapInto<T>(GetMagnitudeImpl, null);
        }

        /// <summary>
        /// Gets the phase of the elements of a complex matrix.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the matrix.
        /// It can be any type that supports basic arithmetic.
        /// </typeparam>
        /// <param name="matrix">The matrix of which the phase is required.</param>
        /// <returns>A new matrix with the same size as <paramref name="matrix"/>
        /// whose elements contain the phase of the corresponding elements
        /// of <paramref name="matrix"/>.</returns>
        [CLSCompliant(false)]
        public static Matrix<T> GetPhase<T>(this Matrix<Complex<T>> matrix)
        {
            return matrix.MapInto<T>(GetPhaseImpl, null);
        }

        /// <summary>
        /// Estimates the condition number for the linear system
        /// defined by an eigenvalue decomposition.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the vector.
        /// It can be any type that supports basic arithmetic.
        /// </typeparam>
        /// <param name="eig">The eigenvalue decomposition of which the
        /// condition number is required.</param>
        /// <value>A number that approximates the condition number.</value>
        /// <seealso cref="EigenvalueDecomposition&gt;T&lt;.EstimateConditionNumber"/>
        [CLSCompliant(false)]
        public static T EstimateConditionNumber<T>(this Generic.LinearAlgebra.EigenvalueDecomposition<T> eig)
        {
            // The estimate is the ratio of the largest to the smallest eigenvalue modulus. For
            // example, eigenvalues {-10, 2, 0.5} give 10 / 0.5 = 20. Empty eigenvalues give NaN /
            // NaN, and a zero eigenvalue makes the divisor zero.
            Vector<T> vector = eig.Eigenvalues;
            return Operations<T>.Divide(
                vector.AbsoluteMax<T>(),
                vector.AbsoluteMin<T>());
        }

        /// <summary>
        /// Converts an instance of <see cref="Matrix"/> into
        /// an instance of <see cref="Matrix&lt;Double&gt;"/>.
        /// </summary>
        /// <param name="matrix">The <see cref="Matrix"/> instance to convert.</param>
        /// <returns>A new matrix containing the same elements as <paramref name="matrix"/>.</returns>
        public static Matrix<double> AsGenericMatrix(this Matrix matrix)
        {
            // For a dense matrix, dm.Storage and its ElementOrder are passed on together, so the
            // new matrix reads the elements with the same layout.
            var dm = matrix as Extreme.Mathematics.LinearAlgebra.DenseMatrix;
            if (!ReferenceEquals(dm, null)) // We want to avoid copying
                return Matrix<double>.Create(
                    matrix.RowCount, matrix.ColumnCount,
                    dm.Storage, dm.ElementOrder);
            else
                return AsGenericMatrix(matrix.ToDenseMatrix());
        }

        /// <summary>
        /// Converts an instance of <see cref="Matrix&lt;Double&gt;"/> into
        /// an instance of <see cref="Matrix"/>.
        /// </summary>
        /// <param name="matrix">The matrix to convert.</param>
        /// <returns>A new <see cref="Matrix"/> containing the same 
        /// elements as <paramref name="matrix"/>.</returns>
        public static Matrix AsDoubleMatrix(this Matrix<double> matrix)
        {
            // The same storage and element order are forwarded for a dense generic matrix.
            var dm = matrix as Generic.LinearAlgebra.DenseMatrix<double>;
            if (!ReferenceEquals(dm, null)) // We want to avoid copying
                return Matrix.Create(
                    matrix.RowCount, matrix.ColumnCount,
                    dm.Storage, dm.ElementOrder);
            // A distributed matrix goes through LocalCopy, and anything else through
            // ToDenseMatrix. Both recurse into the dense branch.
            var dm1 = matrix as DistributedMatrix<double>;
            if (!ReferenceEquals(dm1, null))
                return AsDoubleMatrix(dm1.LocalCopy);
            else
                return AsDoubleMatrix(matrix.ToDenseMatrix());
        }

        /// <summary>
        /// These are per-element delegates for MapInto, matching the vector helpers.
        /// </summary>
        private static T GetRealPartImpl<T>(Complex<T> x)
        {
            return x.Re;
        }
        private static T GetImaginaryPartImpl<T>(Complex<T> x)
        {
            return x.Im;
        }

        private static T GetMagnitudeImpl<T>(Complex<T> x)
        {
            return x.Magnitude;
        }

        private static T GetPhaseImpl<T>(Complex<T> x)
        {
            return x.Phase;
        }
    }
}
