#region Using directives

using Extreme.Collections;
using Extreme.Mathematics.Generic.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Diagnostics;

#endregion

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Represents matrices and provides operations on matrices.
    /// </summary>
    /// <typeparam name="T">
    /// The type of matrix elements.
    /// </typeparam>
    public abstract partial class Matrix<T>
    {
        #region Method category

        /// <summary>
        /// Computes the element-wise arc cosine for the specified matrix.
        /// The arguments of the method must lie in the interval [-1, 1].
        /// </summary>
        /// <param name="matrix">
        /// A <see cref="Matrix{T}"/> whose elements are the arguments of the method.
        /// </param>
        /// <param name="result">
        /// The <see cref="Matrix{T}"/> where the result of the operation is stored.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise arc cosine of
        /// the original matrix. In most cases, the result is a handle to the value of
        /// the <paramref name="result"/> parameter without making a copy.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="result"/> is not <see langword="null" /> and
        /// does not has the same size as <paramref name="matrix"/>.
        /// </exception>
        /// \ingroup el_acos
        /// <remarks>
        /// The result is undefined if an element of the matrix contains
        /// a value outside the interval [-1, 1].
        /// </remarks>
        public static Matrix<T> AcosInto(Matrix<T> matrix, Matrix<T> result)
        {
            // Only the matrix argument is checked here; a null result is allowed and means the
            // output storage is left to the core method.
            if (ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            // Both arguments are passed by reference, so after this call matrix and result may
            // refer to different objects than the caller supplied. The value returned here must be
            // kept until the core operation has finished.
            BE<T> state = WH<T>(ref matrix, ref result);

            // The state captured before the operation is handed back after AcosCore returns, so
            // the two calls must stay in this order and use the same state value.
            return matrix.AcosCore(result).WH(state);
        }

        /// <summary>
        /// Contains the initial implementation of in-place arc cosine.
        /// </summary>
        protected virtual Matrix<T> AcosCore(Matrix<T> result)
        {
            // Each element is mapped independently, so result may be this same matrix, as in the
            // in-place form. Elements outside [-1, 1] are passed through unchecked.
            return MapInto(Operations<T>.Acos, result);
        }

        /// <summary>
        /// Computes the (principal) elementwise arc-tangent of matrix elements.
        /// </summary>
        /// <param name="matrix">
        /// A <see cref="Matrix{T}"/> whose elements are the arguments of the method.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise arc tangent of
        /// the original matrix. In most cases, this is a new object.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// \ingroup el_atan
        /// <remarks>
        /// For complex matrix elements, the principal value of the arc tangent
        /// is computed.
        /// </remarks>
        public static Matrix<T> Atan(Matrix<T> matrix) => AtanInto(matrix, null);

        /// <summary>
        /// Performs an in-place operation to compute the element-wise arc tangent
        /// of a matrix.
        /// </summary>
        public Matrix<T> AtanInPlace() => AtanCore(this);

        /// <summary>
        /// Computes the (principal) element-wise arc-tangent of matrix elements.
        /// </summary>
        /// <param name="matrix">
        /// A <see cref="Matrix{T}"/> whose elements are the arguments of
        /// the operation.
        /// </param>
        /// <param name="result">
        /// The <see cref="Matrix{T}"/> where the result of the operation is stored.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise arc tangent of
        /// the original matrix. In most cases, this is the value of the
        /// <paramref name="result"/> parameter.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If the <paramref name="matrix"/> parameter is a <see langword="null" />
        /// reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <para>
        /// If <paramref name="result"/> is not <see langword="null" /> and
        /// does not has the same size as <paramref name="matrix"/>.
        /// </para>
        /// </exception>
        /// \ingroup el_atan
        /// <remarks>
        /// <para>
        /// For complex matrix elements, the principal value of the arc-tangent
        /// is computed.
        /// </para>
        /// </remarks>
        public static Matrix<T> AtanInto(Matrix<T> matrix, Matrix<T> result)
        {
            // A null result is allowed and passes through to AtanCore, which decides where the
            // output goes.
            if (ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            // This may replace matrix or result through the ref parameters, so the call below must
            // use the updated variables and not copies taken earlier.
            WH<T>(ref matrix, ref result);

            // Dispatch goes through the possibly replaced matrix, so a derived type can override
            // AtanCore with a specialized implementation.
            return matrix.AtanCore(result);
        }

        /// <summary>
        /// Contains the initial implementation for in-place arc tangent.
        /// </summary>
        protected virtual Matrix<T> AtanCore(Matrix<T> result)
        {
            // The mapping is element by element, which is what lets AtanInPlace pass this matrix
            // as its own result.
            return MapInto(Operations<T>.Atan, result);
        }

        /// <summary>
        /// Computes the (principal) elementwise arc-tangent2 of matrix elements.
        /// </summary>
        /// <param name="y">
        /// The <see cref="Matrix{T}" /> containing the y-components.
        /// </param>
        /// <param name="x">
        /// The <see cref="Matrix{T}" /> containing the x-components.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise arc-tangent of
        /// the corresponding matrix elements in y and x. In most cases, this is a new object.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If either of the parameters is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the matrices do not have the same structure.
        /// </exception>
        /// \ingroup el_atan2
        /// <remarks>
        /// For complex matrix elements, the principal value of the arc-tangent is computed.
        /// </remarks>
        public static Matrix<T> Atan2(Matrix<T> y, Matrix<T> x) => Atan2Into(y, x, null);

        /// <summary>
        /// Computes the (principal) element-wise arc tangent of the elements of two
        /// matrices and stores the result in another matrix.
        /// </summary>
        /// <param name="y">
        /// A <see cref="Matrix{T}" /> containing the y-components.
        /// </param>
        /// <param name="x">
        /// A <see cref="Matrix{T}" /> containing the x-components.
        /// </param>
        /// <param name="result">
        /// The <see cref="Matrix{T}" /> where the result of the operation is stored.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise arc tangent of
        /// the corresponding elements in <paramref name="y"/> and
        /// <paramref name="x"/>. In most cases, this is the value of
        /// the <paramref name="result"/> parameter.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>If <paramref name="x"/> is a null reference.</para>
        /// <para>-or-</para>
        /// <para>If <paramref name="y"/> is a null reference.</para>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <para>If <paramref name="x"/> and <paramref name="y"/> do not have
        /// the same structure.</para>
        /// <para>-or-</para>
        /// <para>If <paramref name="result"/> is not <see langword="null" /> and
        /// does not has the same size as <paramref name="x"/>.</para>
        /// </exception>
        /// \ingroup el_atan2
        /// <remarks>
        /// For complex matrix elements, the principal value of the arc-tangent is computed.
        /// </remarks>
        public static Matrix<T> Atan2Into(Matrix<T> y, Matrix<T> x, Matrix<T> result)
        {
            // Both operands are checked before any shape comparison, so a null argument always
            // produces ArgumentNullException and never an ArgumentException.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException(nameof(x));
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException(nameof(y));

            // The shape check between x and y runs before the dispatch below, so neither core
            // method has to handle mismatched operands.
            IV.AB("x", x, "y", y);

            // The result matrix is compared only against x. It is already known to match y because
            // of the check above.
            if (!ReferenceEquals(result, null))
                IV.AB("x", x, "result", result);

            // The operand with the higher Precedence performs the operation, so its overridden
            // core method is the one used. On a tie, x is chosen. Both branches keep the argument
            // order y, x when calling Atan2, because swapping them would change the quadrant of
            // every result.
            if (x.Precedence >= y.Precedence)
                return x.Atan2AsXCore(y, result);
            else
                return y.Atan2AsYCore(x, result);
        }

        /// <summary>
        /// The core implementation of in-place arc-tangent2 where two
        /// matrices are passed.
        /// </summary>
        protected virtual Matrix<T> Atan2AsXCore(Matrix<T> y, Matrix<T> result) =>
            MapInto(Operations<T>.Atan2, y, this, result);

        /// <summary>
        /// The core implementation of in-place arc-tangent2 where two
        /// matrices are passed.
        /// </summary>
        protected virtual Matrix<T> Atan2AsYCore(Matrix<T> x, Matrix<T> result) =>
            MapInto(Operations<T>.Atan2, this, x, result);

        /// <summary>
        /// Computes the element-wise hyperbolic sine for each element in a matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>A <see cref="Matrix{T}" /> containing the element-wise
        /// hyperbolic sine of
        /// the original matrix. In most cases, this is a new object.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// \ingroup el_sinh
        public static Matrix<T> Sinh(Matrix<T> matrix) => SinhInto(matrix, null);

        /// <summary>
        /// Performs an in-place operation to compute the element-wise hyperbolic
        /// sine of the elements in a matrix.
        /// </summary>
        public Matrix<T> SinhInPlace() => SinhCore(this);

        /// <summary>
        /// Computes the element-wise hyperbolic sine for each element in a matrix.
        /// </summary>
        /// <param name="matrix">
        /// A <see cref="Matrix{T}" /> whose elements are the arguments of the computation.
        /// </param>
        /// <param name="result">
        /// The <see cref="Matrix{T}"/> where the result of the operation is stored.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic sine
        /// of the original matrix. In most cases, this is the value of the
        /// <paramref name="result"/> parameter.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="result"/> is not <see langword="null" /> and
        /// does not has the same size as <paramref name="matrix"/>.
        /// </exception>
        /// \ingroup el_sinh
        public static Matrix<T> SinhInto(Matrix<T> matrix, Matrix<T> result)
        {
            // A null result is allowed and means the output storage is chosen by SinhCore.
            if (ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            // This may replace matrix and result through the ref parameters, so the call below
            // uses the updated variables.
            WH<T>(ref matrix, ref result);

            return matrix.SinhCore(result);
        }

        /// <summary>
        /// Contains the initial implementation of in-place hyperbolic sine.
        /// </summary>
        protected virtual Matrix<T> SinhCore(Matrix<T> result) =>
            MapInto(Operations<T>.Sinh, result);

        /// <summary>
        /// Computes the element-wise hyperbolic cosine for each element in a matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic cosine
        /// of the original matrix. In most cases, this is a new object.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// \ingroup el_cosh
        public static Matrix<T> Cosh(Matrix<T> matrix) => CoshInto(matrix, null);

        /// <summary>
        /// Performs an in-place operation to compute the element-wise hyperbolic cosine
        /// of the elements in a matrix.
        /// </summary>
        public Matrix<T> CoshInPlace() => CoshCore(this);

        /// <summary>
        /// Computes the element-wise hyperbolic cosine for each element in a matrix.
        /// </summary>
        /// <param name="matrix">
        /// A <see cref="Matrix{T}" /> whose elements are the arguments of the computation.
        /// </param>
        /// <param name="result">
        /// The <see cref="Matrix{T}"/> where the result of the operation is stored.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic cosine
        /// of the original matrix. In most cases, this is the value of the
        /// <paramref name="result"/> parameter.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="result"/> is not <see langword="null" /> and
        /// does not has the same size as <paramref name="matrix"/>.
        /// </exception>
        /// \ingroup el_cosh
        public static Matrix<T> CoshInto(Matrix<T> matrix, Matrix<T> result)
        {
            // A null result is allowed and means the output storage is chosen by CoshCore.
            if (ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            // This may replace matrix and result through the ref parameters, so the call below
            // uses the updated variables.
            WH<T>(ref matrix, ref result);

            return matrix.CoshCore(result);
        }

        /// <summary>
        /// Contains the initial implementation of in-place hyperbolic cosine.
        /// </summary>
        protected virtual Matrix<T> CoshCore(Matrix<T> result) =>
            MapInto(Operations<T>.Cosh, result);

        /// <summary>
        /// Computes the element-wise hyperbolic tangent for each element in a matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic tangent
        /// of the original matrix. In most cases, this is a new object.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// \ingroup el_tanh
        public static Matrix<T> Tanh(Matrix<T> matrix) => TanhInto(matrix, null);

        /// <summary>
        /// Performs an in-place operation to compute the element-wise hyperbolic
        /// tangent of the elements in a matrix.
        /// </summary>
        public Matrix<T> TanhInPlace() => TanhCore(this);

        /// <summary>
        /// Computes the element-wise hyperbolic tangent for each element in a matrix.
        /// </summary>
        /// <param name="matrix">
        /// A <see cref="Matrix{T}" /> whose elements are the arguments of the computation.
        /// </param>
        /// <param name="result">
        /// The <see cref="Matrix{T}"/> where the result of the operation is stored.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic tangent
        /// of the original matrix. In most cases, this is the value of the
        /// <paramref name="result"/> parameter.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="result"/> is not <see langword="null" /> and
        /// does not has the same size as <paramref name="matrix"/>.
        /// </exception>
        /// \ingroup el_tanh
        public static Matrix<T> TanhInto(Matrix<T> matrix, Matrix<T> result)
        {
            // A null result is allowed and means the output storage is chosen by TanhCore.
            if (ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            // This may replace matrix and result through the ref parameters, so the call below
            // uses the updated variables.
            WH<T>(ref matrix, ref result);

            return matrix.TanhCore(result);
        }

        /// <summary>
        /// Contains the initial implementation of in-place hyperbolic tangent.
        /// </summary>
        protected virtual Matrix<T> TanhCore(Matrix<T> result) =>
            MapInto(Operations<T>.Tanh, result);

        /// <summary>
        /// Computes the element-wise hyperbolic arc sine of the elements in
        /// a matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic
        /// arc sine of the original matrix. In most cases, this is a new object.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// \ingroup el_asinh
        public static Matrix<T> Asinh(Matrix<T> matrix) => AsinhInto(matrix, null);

        /// <summary>
        /// Performs an in-place operation to compute the element-wise hyperbolic
        /// arc sine of the elements in a matrix.
        /// </summary>
        public Matrix<T> AsinhInPlace() => AsinhCore(this);

        /// <summary>
        /// Computes the element-wise hyperbolic arc sine of the elements in an array.
        /// </summary>
        /// <param name="matrix">
        /// A <see cref="Matrix{T}" /> whose elements are the arguments of the computation.
        /// </param>
        /// <param name="result">
        /// The <see cref="Matrix{T}"/> where the result of the operation is stored.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic arc
        /// sine of the original matrix. In most cases, this is the value of the
        /// <paramref name="result"/> parameter.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="result"/> is not <see langword="null" /> and
        /// does not has the same size as <paramref name="matrix"/>.
        /// </exception>
        /// \ingroup el_asinh
        public static Matrix<T> AsinhInto(Matrix<T> matrix, Matrix<T> result)
        {
            // A null result is allowed and means the output storage is chosen by AsinhCore.
            if (ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            // This may replace matrix and result through the ref parameters, so the call below
            // uses the updated variables.
            WH<T>(ref matrix, ref result);

            return matrix.AsinhCore(result);
        }

        /// <summary>
        /// Contains the initial implementation of in-place hyperbolic arc sine.
        /// </summary>
        protected virtual Matrix<T> AsinhCore(Matrix<T> result) =>
            MapInto(Operations<T>.Asinh, result);

        /// <summary>
        /// Computes the element-wise hyperbolic arc cosine of the elements in
        /// a matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic
        /// arc cosine of the original matrix. In most cases, this is a new object.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// \ingroup el_acosh
        public static Matrix<T> Acosh(Matrix<T> matrix) => AcoshInto(matrix, null);

        /// <summary>
        /// Performs an in-place operation to compute the element-wise hyperbolic
        /// arc cosine of the elements in a matrix.
        /// </summary>
        public Matrix<T> AcoshInPlace() => AcoshCore(this);

        /// <summary>
        /// Computes the element-wise hyperbolic arc cosine of the elements in a matrix.
        /// </summary>
        /// <param name="matrix">
        /// A <see cref="Matrix{T}" /> whose elements are the arguments of the computation.
        /// </param>
        /// <param name="result">
        /// The <see cref="Matrix{T}"/> where the result of the operation is stored.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic arc
        /// cosine of the original matrix. In most cases, this is the value of the
        /// <paramref name="result"/> parameter.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="result"/> is not <see langword="null" /> and
        /// does not has the same size as <paramref name="matrix"/>.
        /// </exception>
        /// \ingroup el_acosh
        public static Matrix<T> AcoshInto(Matrix<T> matrix, Matrix<T> result)
        {
            // A null result is allowed and means the output storage is chosen by AcoshCore.
            if (ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            // This may replace matrix and result through the ref parameters, so the call below
            // uses the updated variables.
            WH<T>(ref matrix, ref result);

            return matrix.AcoshCore(result);
        }

        /// <summary>
        /// Contains the initial implementation of in-place hyperbolic arc cosine.
        /// </summary>
        protected virtual Matrix<T> AcoshCore(Matrix<T> result) =>
            MapInto(Operations<T>.Acosh, result);

        /// <summary>
        /// Computes the element-wise hyperbolic arc tangent of the elements in
        /// a matrix.
        /// </summary>
        /// <param name="matrix">
        /// A <see cref="Matrix{T}" /> whose elements are the arguments of the computation.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic
        /// arc tangent of the original matrix. In most cases, this is a new object.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// \ingroup el_atanh
        public static Matrix<T> Atanh(Matrix<T> matrix) => AtanhInto(matrix, null);

        /// <summary>
        /// Performs an in-place operation to compute the element-wise hyperbolic
        /// arc tangent of the elements in a matrix.
        /// </summary>
        public Matrix<T> AtanhInPlace() => AtanhCore(this);

        /// <summary>
        /// Computes the element-wise hyperbolic arc tangent of the elements
        /// in a matrix.
        /// </summary>
        /// <param name="matrix">
        /// A <see cref="Matrix{T}" /> whose elements are the arguments of the computation.
        /// </param>
        /// <param name="result">
        /// The <see cref="Matrix{T}"/> where the result of the operation is stored.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{T}" /> containing the element-wise hyperbolic arc
        /// tangent of the original matrix. In most cases, this is the value of the
        /// <paramref name="result"/> parameter.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="matrix"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="result"/> is not <see langword="null" /> and
        /// does not has the same size as <paramref name="matrix"/>.
        /// </exception>
        /// \ingroup el_atanh
        public static Matrix<T> AtanhInto(Matrix<T> matrix, Matrix<T> result)
        {
            // A null result is allowed and means the output storage is chosen by AtanhCore.
            if (ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            // This may replace matrix and result through the ref parameters, so the call below
            // uses the updated variables.
            WH<T>(ref matrix, ref result);

            return matrix.AtanhCore(result);
        }

        /// <summary>
        /// Contains the initial implementation of in-place inverse hyperbolic tangent.
        /// </summary>
        protected virtual Matrix<T> AtanhCore(Matrix<T> result) =>
            MapInto(Operations<T>.Atanh, result);

        #endregion Miscellaneous methods.

        #region Debugger view
        /// <summary>
        /// The debugger shows the matrix through this type as its row and column collections
        /// instead of its raw fields.
        /// </summary>
        private class DebugView
        {
            private Matrix<T> matrix;

            #region Construction

            public DebugView(Matrix<T> matrix)
            {
                // The matrix is held by reference, so the debugger sees its current contents
                // rather than a snapshot.
                this.matrix = matrix;
            }

            #endregion

            #region Visualizer columns

            public RowCollection<T> Rows => matrix.Rows;

            public ColumnCollection<T> Columns => matrix.Columns;

            #endregion
        }
        #endregion

        #region Insight into Vector<T> via Proxy.
        /// <summary>
        /// A vector over one column of a matrix, taking every stride-th row from startIndex. Vector
        /// index i maps to row startIndex + i * stride, so with Intent.Copy the data is detached by
        /// CloneData; otherwise reads and writes go straight to the matrix.
        /// </summary>
        sealed class MatrixColumnView : Vector<T>
        {
            internal Matrix<T> matrix;
            internal int columnIndex;
            internal int startIndex;
            internal int stride;

            /// <summary>
            /// endIndex is inclusive. For example, startIndex 2, endIndex 8 and stride 3 give 1 + 6
            /// / 3 = 3 elements, at rows 2, 5 and 8. The stride must not be zero.
            /// </summary>
            internal MatrixColumnView(Matrix<T> matrix, int columnIndex, int startIndex, int endIndex, int stride, Intent intent)
                : base(1 + (endIndex - startIndex) / stride)
            {
                this.matrix = matrix;
                this.columnIndex = columnIndex;
                this.startIndex = startIndex;
                this.stride = stride;
                // The fields are assigned before CloneData runs, because copying reads the
                // elements through GetValue, which depends on them.
                if (intent == Intent.Copy)
                    CloneData();
            }

            public override bool IsElementWritable(int index) =>
                matrix.IsElementWritable(startIndex + index * stride, columnIndex);

            public override bool TryEnsureWritable(int index) =>
                matrix.TryEnsureWritable(startIndex + index * stride, columnIndex);

            /// <summary>
            /// The parameters here are vector positions and endIndex is exclusive. They are
            /// converted to rows, so the last row passed is that of vector position endIndex - 1.
            /// The column range is the half-open pair columnIndex to columnIndex + 1.
            /// </summary>
            public override bool TryEnsureWritable(int startIndex, int endIndex) =>
                matrix.TryEnsureWritable(this.startIndex + startIndex * stride, this.startIndex + (endIndex - 1) * stride, columnIndex, columnIndex + 1);

            public override T GetValue(int index) =>
                matrix[startIndex + index * stride, columnIndex];

            /// <summary>
            /// Without a copy, this writes through to the underlying matrix, so changes are visible
            /// to every other view of it.
            /// </summary>
            public override void SetValue(T value, int index) =>
                matrix[startIndex + index * stride, columnIndex] = value;
        }

        /// <summary>
        /// A vector over one row of a matrix, taking every stride-th column from startIndex. Vector
        /// index i maps to column startIndex + i * stride. The stride field initializer is always
        /// overwritten by the constructor.
        /// </summary>
        sealed class MatrixRowView : Vector<T>
        {
            internal Matrix<T> matrix;
            internal int rowIndex;
            internal int startIndex;
            internal int stride = 1;

            /// <summary>
            /// endIndex is inclusive. For example, startIndex 0, endIndex 4 and stride 2 give 1 + 4
            /// / 2 = 3 elements, at columns 0, 2 and 4.
            /// </summary>
            internal MatrixRowView(Matrix<T> matrix, int rowIndex, int startIndex, int endIndex, int stride, Intent intent)
                : base(1 + (endIndex - startIndex) / stride)
            {
                this.matrix = matrix;
                this.rowIndex = rowIndex;
                this.startIndex = startIndex;
                this.stride = stride;
                // CloneData must run after the fields are set, because it reads the elements
                // through GetValue.
                if (intent == Intent.Copy)
                    CloneData();
            }

            public override bool IsElementWritable(int index) =>
                matrix.IsElementWritable(rowIndex, startIndex + index * stride);

            public override bool TryEnsureWritable(int index) =>
                matrix.TryEnsureWritable(rowIndex, startIndex + index * stride);

            /// <summary>
            /// The vector range is converted to columns, with the last column being that of vector
            /// position endIndex - 1. The row range is the half-open pair rowIndex to rowIndex + 1.
            /// </summary>
            public override bool TryEnsureWritable(int startIndex, int endIndex) =>
                matrix.TryEnsureWritable(rowIndex, rowIndex + 1, this.startIndex + startIndex * stride, this.startIndex + (endIndex - 1) * stride);

            public override T GetValue(int index) =>
                matrix[rowIndex, startIndex + index * stride];

            public override void SetValue(T value, int index) =>
                matrix[rowIndex, startIndex + index * stride] = value;
        }

        /// <summary>
        /// A vector over one diagonal. A positive diagonalIndex selects a diagonal above the main
        /// diagonal, starting at (0, diagonalIndex). Zero or a negative value selects one starting
        /// at (-diagonalIndex, 0).
        /// </summary>
        sealed class MatrixDiagonalView : Vector<T>
        {
            internal Matrix<T> matrix;
            internal int diagonalIndex;

            /// <summary>
            /// The length is clipped by whichever edge of the matrix is reached first. For a 3 by 5
            /// matrix, index 2 gives min(3, 5 - 2) = 3 elements, (0,2), (1,3) and (2,4). Index -1
            /// gives min(3 - 1, 5) = 2 elements, (1,0) and (2,1).
            /// </summary>
            internal MatrixDiagonalView(Matrix<T> matrix, int diagonalIndex, Intent intent)
                : base(diagonalIndex > 0 ? Math.Min(matrix.RowCount, matrix.ColumnCount - diagonalIndex) : Math.Min(matrix.RowCount + diagonalIndex, matrix.ColumnCount))
            {
                this.matrix = matrix;
                this.diagonalIndex = diagonalIndex;
                // The fields are assigned before copying, because CloneData reads through
                // GetValue, which branches on diagonalIndex.
                if (intent == Intent.Copy)
                    CloneData();
            }

            public override bool IsElementWritable(int index)
            {
                // When diagonalIndex is zero, the else branch applies, and index - 0 gives the
                // main diagonal position (index, index).
                if (diagonalIndex > 0)
                    return matrix.IsElementWritable(index, diagonalIndex + index);
                else
                    return matrix.IsElementWritable(index - diagonalIndex, index);
            }

            public override bool TryEnsureWritable(int index)
            {
                if (diagonalIndex > 0)
                    return matrix.TryEnsureWritable(index, diagonalIndex + index);
                else
                    return matrix.TryEnsureWritable(index - diagonalIndex, index);
            }

            /// <summary>
            /// Both the row range and the column range are shifted by the diagonal offset, so the
            /// rectangle passed to the matrix covers the requested stretch of the diagonal.
            /// </summary>
            public override bool TryEnsureWritable(int startIndex, int endIndex)
            {
                if (diagonalIndex > 0)
                    return matrix.TryEnsureWritable(startIndex, endIndex, diagonalIndex + startIndex, diagonalIndex + endIndex);
                else
                    return matrix.TryEnsureWritable(startIndex - diagonalIndex, endIndex - diagonalIndex, startIndex, endIndex);
            }

            public override T GetValue(int index)
            {
                // This uses the same mapping as SetValue, so a value written at a vector index is
                // read back from the same matrix element.
                if (diagonalIndex > 0)
                    return matrix[index, diagonalIndex + index];
                else
                    return matrix[index - diagonalIndex, index];
            }

            public override void SetValue(T value, int index)
            {
                // For diagonalIndex 0, both branches address (index, index), so the choice between
                // > and >= does not change which element is written.
                if (diagonalIndex >= 0)
                    matrix[index, diagonalIndex + index] = value;
                else
                    matrix[index - diagonalIndex, index] = value;
            }
        }
        #endregion
    }
}
