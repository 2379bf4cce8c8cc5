using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;

using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic
{
    using LinearAlgebra;
    using Generic.LinearAlgebra;

    /// <summary>
    /// Represents a matrix of generic type.
    /// </summary>
    /// <typeparam name="T">The element type.</typeparam>
    public abstract partial class Matrix<T>
        : LinearOperator<T>, IFormattable, IDisposable, ISummarizable, IEquatable<Matrix<T>>, IStructuralEquatable
    {
        #region Elementwise Multiplication
        /// <summary>
        /// Multiplies this matrix by the argument in place.
        /// </summary>
        /// <param name="matrix">The other matrix.</param>
        /// <returns>A reference to this matrix.</returns>
        public virtual Matrix<T> ElementwiseMultiplyInPlace(Matrix<T> matrix)
        {
            if (matrix is null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }

            // Ties go to this matrix. Otherwise the operand with the higher Precedence runs the
            // kernel, so a specialised type handles mixed pairs. Either way the product is written
            // into this matrix.
            if (this.Precedence >= matrix.Precedence)
            {
                return this.ElementwiseMultiplyCore(matrix, this);
            }
            else
            {
                // Elementwise multiplication is commutative, so swapping which operand drives the
                // loop does not change the values. The result is still this matrix, so this call
                // is in place.
                return matrix.ElementwiseMultiplyCore(this, this);
            }
        }

        /// <summary>
        /// Componentwise multiply of matrices.
        /// </summary>
        /// <param name="left">Left operand.</param>
        /// <param name="right">Right operand.</param>
        /// <param name="result">Result operand.</param>
        /// <returns>Componentwise product left * right.</returns>
        public static Matrix<T> ElementwiseMultiplyInto(Matrix<T> left, Matrix<T> right, Matrix<T> result)
        {
            if (left is null)
            {
                throw new ArgumentNullException(nameof(left));
            }
            if (right is null)
            {
                throw new ArgumentNullException(nameof(right));
            }

            // When the precedences are equal, the left operand runs the kernel. Only the dispatch
            // changes with precedence; the result is the same either way.
            if (left.Precedence >= right.Precedence)
            {
                return left.ElementwiseMultiplyCore(right, result);
            }
            else
            {
                return right.ElementwiseMultiplyCore(left, result);
            }
        }

        /// <summary>
        /// This is the default elementwise product kernel, which reads every element through
        /// GetValue and SetValue. A null result allocates a new matrix shaped like this one. A
        /// given result must match this matrix's dimensions. The result may be this matrix, because
        /// each element is read before it is written.
        /// </summary>
        protected virtual Matrix<T> ElementwiseMultiplyCore(Matrix<T> other, Matrix<T> result)
        {
            other.ValidateIsNotNull(nameof(other));

            if (result is null)
            {
                result = Create(this.RowCount, this.ColumnCount);
            }
            else
            {
                result.ValidateEqual(this, nameof(result));
            }

            // The loop runs columns outer and rows inner. Every element is visited, including
            // zeros, so structured types should override this for speed.
            for (int i = 0; i < this.ColumnCount; i++)
            {
                for (int j = 0; j < this.RowCount; j++)
                {
                    result.SetValue(Operations<T>.Multiply(this.GetValue(j, i), other.GetValue(j, i)), j, i);
                }
            }
            return result;
        }
        #endregion

        #region Elementwise division
        /// <summary>
        /// Divides two matrices elementwise.
        /// </summary>
        /// <param name="left">Dividend.</param>
        /// <param name="right">Divisor.</param>
        /// <returns>The quotient of the two matrices.</returns>
        [SpecialName]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Matrix<T> op_DotDivide(Matrix<T> left, Matrix<T> right)
        {
            return ElementwiseDivide(left, right);
        }

        /// <summary>
        /// Divides two matrices elementwise.
        /// </summary>
        /// <param name="left">Dividend.</param>
        /// <param name="right">Divisor.</param>
        /// <returns>The quotient of the two matrices.</returns>
        public static Matrix<T> ElementwiseDivide(Matrix<T> left, Matrix<T> right)
        {
            return ElementwiseDivideInto(left, right, null);
        }

        /// <summary>
        /// Divides two matrices elementwise.
        /// </summary>
        /// <param name="left">Dividend.</param>
        /// <param name="right">Divisor.</param>
        /// <param name="result">The result matrix.</param>
        /// <returns>The quotient of the two matrices.</returns>
        public static Matrix<T> ElementwiseDivideInto(Matrix<T> left, Matrix<T> right, Matrix<T> result)
        {
            if (left is null)
            {
                throw new ArgumentNullException(nameof(left));
            }
            if (right is null)
            {
                throw new ArgumentNullException(nameof(right));
            }

            // Division is not commutative, so there are two kernels instead of an operand swap.
            // With AsLeft this matrix is the dividend; with AsRight this matrix is the divisor.
            // Either way the quotient is left / right.
            if (left.Precedence >= right.Precedence)
            {
                return left.ElementwiseDivideAsLeftCore(right, result);
            }
            else
            {
                return right.ElementwiseDivideAsRightCore(left, result);
            }
        }

        /// <summary>
        /// Divides this matrix by another in place.
        /// </summary>
        /// <param name="matrix">The other matrix.</param>
        /// <returns>A reference to this matrix.</returns>
        public virtual Matrix<T> ElementwiseDivideInPlace(Matrix<T> matrix)
        {
            if (matrix is null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }

            if (this.Precedence >= matrix.Precedence)
            {
                return this.ElementwiseDivideAsLeftCore(matrix, this);
            }
            else
            {
                // This matrix is the dividend and also the result. The other matrix runs the
                // kernel as divisor because its precedence is higher.
                return matrix.ElementwiseDivideAsRightCore(this, this);
            }
        }

        /// <summary>
        /// This kernel computes this[j, i] / right[j, i]. The divisor must have the same dimensions
        /// as this matrix. Division by a zero element follows the rules of
        /// Operations&lt;T&gt;.Divide for T.
        /// </summary>
        protected virtual Matrix<T> ElementwiseDivideAsLeftCore(Matrix<T> right, Matrix<T> result)
        {
            right.ValidateEqual(this, nameof(right));

            if (result is null)
            {
                result = Matrix<T>.Create(this.RowCount, this.ColumnCount);
            }
            else
            {
                result.ValidateEqual(this, nameof(result));
            }

            for (int i = 0; i < this.ColumnCount; i++)
            {
                for (int j = 0; j < this.RowCount; j++)
                {
                    result.SetValue(Operations<T>.Divide(GetValue(j, i), right.GetValue(j, i)), j, i);
                }
            }
            return result;
        }

        /// <summary>
        /// This kernel computes left[j, i] / this[j, i], keeping the dividend on the left even
        /// though this matrix drives the loop.
        /// </summary>
        protected virtual Matrix<T> ElementwiseDivideAsRightCore(Matrix<T> left, Matrix<T> result)
        {
            left.ValidateEqual(this, nameof(left));
            if (result is null)
            {
                result = Matrix<T>.Create(this.RowCount, this.ColumnCount);
            }
            else
            {
                result.ValidateEqual(this, nameof(result));
            }

            for (int i = 0; i < this.ColumnCount; i++)
            {
                for (int j = 0; j < this.RowCount; j++)
                {
                    result.SetValue(Operations<T>.Divide(left.GetValue(j, i), this.GetValue(j, i)), j, i);
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Divides a matrix by a scalar.
        /// </summary>
        /// <param name="matrix">The matrix to divide.</param>
        /// <param name="factor">The divisor.</param>
        public static Matrix<T> operator /(Matrix<T> matrix, T factor)
        {
            // Scalar division is done as multiplication by the reciprocal. For example, dividing
            // by 4 multiplies every element by 0.25. A zero factor gives whatever
            // Operations<T>.Reciprocal returns for zero.
            return MultiplyInto(Operations<T>.Reciprocal(factor), matrix, null);
        }

        /// <summary>
        /// Divides a matrix by a scalar.
        /// </summary>
        /// <param name="matrix">The matrix to divide.</param>
        /// <param name="factor">The divisor.</param>
        public static Matrix<T> Divide(Matrix<T> matrix, T factor)
        {
            return matrix / factor;
        }

        /// <summary>
        /// Divides this matrix by a scalar in place.
        /// </summary>
        /// <param name="factor">The divisor.</param>
        public Matrix<T> DivideInPlace(T factor)
        {
            // This uses the same reciprocal rewrite as the division operator, applied in place.
            return MultiplyInPlace(Operations<T>.Reciprocal(factor));
        }

        #region Map

        /// <summary>
        /// Applies a function to the elements of a matrix.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="matrix">The matrix to map.</param>
        /// <typeparam name="U">The result type.</typeparam>
        public static Matrix<U> Map<U>(Func<T, U> function, Matrix<T> matrix)
        {
            if (matrix is null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            return matrix.MapInto<U>(function, null);
        }

        /// <summary>
        /// Applies a function to the elements of a matrix.
        /// </summary>
        /// <typeparam name="U">The result type.</typeparam>
        /// <param name="function">The function.</param>
        /// <param name="matrix">The matrix to map.</param>
        /// <param name="result">The result array.</param>
        public static Matrix<U> MapInto<U>(Func<T, U> function, Matrix<T> matrix, Matrix<U> result)
        {
            if (matrix is null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            return matrix.MapInto<U>(function, result);
        }

        /// <summary>
        /// Applies a function to the elements of this matrix.
        /// </summary>
        /// <param name="function">The function.</param>
        public virtual Matrix<T> MapInPlace(Func<T, T> function)
        {
            // The element type is unchanged, so this matrix can serve as its own result. Each
            // element is read before it is overwritten.
            return MapInto(function, this);
        }

        /// <summary>
        /// Applies a function to the elements of this matrix.
        /// </summary>
        /// <typeparam name="U">The result type.</typeparam>
        /// <param name="function">The function.</param>
        /// <param name="result">The result array.</param>
        public virtual Matrix<U> MapInto<U>(Func<T, U> function, Matrix<U> result)
        {
            // The function is checked before any allocation, so a null function leaves result
            // untouched.
            if (function is null)
            {
                throw new ArgumentNullException(nameof(function));
            }

            if (result is null)
            {
                // A new result of type U gets this matrix's shape only. Metadata is not copied
                // here, unlike in the binary map kernels.
                result = Matrix<U>.Create(RowCount, ColumnCount);
            }
            else
            {
                result.ValidateEqual(this, nameof(result));
            }
            for (int i = 0; i < ColumnCount; i++)
            {
                for (int j = 0; j < RowCount; j++)
                {
                    result.SetValue(function(GetValue(j, i)), j, i);
                }
            }

            return result;
        }

        #region MapInPlace Methods

        /// <summary>
        /// This matrix is the first argument of function and also the result, which is why the
        /// result type must be T.
        /// </summary>
        public virtual Matrix<T> MapInPlace<U>(Func<T, U, T> function, Matrix<U> right)
        {
            return MapAsFirstCore(function, right, this);
        }

        /// <summary>
        /// This matrix is the second argument of function and also the result. The other matrix
        /// supplies the first argument.
        /// </summary>
        public virtual Matrix<T> MapInPlace<U>(Func<U, T, T> function, Matrix<U> left)
        {
            return MapAsSecondCore(function, left, this);
        }

        #endregion

        #region Map Static Methods

        /// <summary>
        /// Applies a binary function to the elements of two parallel vectors.
        /// </summary>
        /// <typeparam name="U">The second element type.</typeparam>
        /// <typeparam name="V">The result type.</typeparam>
        /// <param name="function">The function.</param>
        /// <param name="first">The first operand.</param>
        /// <param name="second">The second operand.</param>
        public static Matrix<V> Map<U, V>(Func<T, U, V> function, Matrix<T> first, Matrix<U> second)
        {
            return MapInto(function, first, second, null);
        }

        /// <summary>
        /// This matrix supplies the first argument, so the call is function(this[j, i], second[j,
        /// i]). A newly allocated result inherits this matrix's metadata retyped to V, so row and
        /// column indexes carry over to the mapped matrix.
        /// </summary>
        protected virtual Matrix<V> MapAsFirstCore<U, V>(Func<T, U, V> function, Matrix<U> second, Matrix<V> result)
        {
            second.ValidateIsNotNull(nameof(second));
            if (result is null)
            {
                result = Matrix<V>.Create(this.RowCount, this.ColumnCount);
                result.metaData = metaData.CopyForType<V>();
            }
            else
            {
                result.ValidateEqual(this, nameof(result));
            }
            for (int i = 0; i < this.ColumnCount; i++)
            {
                for (int j = 0; j < this.RowCount; j++)
                {
                    result.SetValue(function(this.GetValue(j, i), second.GetValue(j, i)), j, i);
                }
            }
            return result;
        }

        /// <summary>
        /// This matrix supplies the second argument, so the call is function(first[j, i], this[j,
        /// i]). The argument order of function is kept even though this matrix drives the loop.
        /// </summary>
        protected virtual Matrix<V> MapAsSecondCore<U, V>(Func<U, T, V> function, Matrix<U> first, Matrix<V> result)
        {
            first.ValidateEqual(this, nameof(first));
            if (result is null)
            {
                result = Matrix<V>.Create(this.RowCount, this.ColumnCount);
                result.metaData = metaData.CopyForType<V>();
            }
            else
            {
                result.ValidateEqual(this, nameof(result));
            }
            for (int i = 0; i < this.ColumnCount; i++)
            {
                for (int j = 0; j < this.RowCount; j++)
                {
                    result.SetValue(function(first.GetValue(j, i), this.GetValue(j, i)), j, i);
                }
            }
            return result;
        }

        /// <summary>
        /// Applies a binary function to the elements of two parallel vectors.
        /// </summary>
        /// <typeparam name="U">The second element type.</typeparam>
        /// <typeparam name="V">The result type.</typeparam>
        /// <param name="function">The function.</param>
        /// <param name="first">The first operand.</param>
        /// <param name="second">The second operand.</param>
        /// <param name="result">The result array.</param>
        public static Matrix<V> MapInto<U, V>(Func<T, U, V> function, Matrix<T> first, Matrix<U> second, Matrix<V> result)
        {
            if (function is null)
            {
                throw new ArgumentNullException(nameof(function));
            }
            if (first is null)
            {
                throw new ArgumentNullException(nameof(first));
            }
            if (second is null)
            {
                throw new ArgumentNullException(nameof(second));
            }

            // The higher-precedence operand runs the kernel; ties go to first. When second runs
            // it, second uses the AsSecond kernel so that first still goes in as the first
            // argument.
            if (first.Precedence >= second.Precedence)
            {
                return first.MapAsFirstCore<U, V>(function, second, result);
            }
            else
            {
                return second.MapAsSecondCore<T, V>(function, first, result);
            }
        }

        #endregion


        #endregion


        #region Matrix Addition

        /// <summary>
        /// Adds the specified value to all values of the matrix and returns the result.
        /// </summary>
        /// <param name="value">The value.</param>
        [Obsolete("Use the AddInPlace method instead.")]
        public Matrix<T> Add(T value)
        {
            return Add(this, value);
        }

        /// <summary>
        /// Scaled addition of matrices with optional transposition.
        /// </summary>
        /// <param name="left">The left addend.</param>
        /// <param name="leftOperation">Transposition type of left operand.</param>
        /// <param name="factor">Scalar factor of the right operand.</param>
        /// <param name="right">The right addend.</param>
        /// <param name="rightOperation">Transposition type of right operand.</param>
        /// <returns>Sum of left and the left-multiplied right.</returns>
        /// <remarks>left + factor * right</remarks>
        public static Matrix<T> AddScaled(Matrix<T> left, TransposeOperation leftOperation,
            T factor, Matrix<T> right, TransposeOperation rightOperation)
        {
            return AddScaledInto(left, leftOperation, factor, right, rightOperation, null);
        }

        /// <summary>
        /// Scaled addition of matrices.
        /// </summary>
        /// <param name="left">The left addend.</param>
        /// <param name="factor">Scalar factor of the right addend.</param>
        /// <param name="right">The right addend.</param>
        /// <returns>Sum of left and right * factor.</returns>
        /// <remarks>left + factor * right</remarks>
        public static Matrix<T> AddScaled(Matrix<T> left, T factor, Matrix<T> right)
        {
            return AddScaledInto(left, TransposeOperation.None, factor, right, TransposeOperation.None, null);
        }

        /// <summary>
        /// Scaled addition of matrices with optional transposition.
        /// </summary>
        /// <param name="left">The left addend.</param>
        /// <param name="leftOperation">Transposition type of left operand.</param>
        /// <param name="factor">Scalar factor of the right operand.</param>
        /// <param name="right">The right addend.</param>
        /// <param name="rightOperation">Transposition type of right operand.</param>
        /// <param name="result">The result matrix.</param>
        /// <returns>Sum of left and the left-multiplied right.</returns>
        /// <remarks>left + factor * right</remarks>
        public static Matrix<T> AddScaledInto(Matrix<T> left, TransposeOperation leftOperation,
            T factor, Matrix<T> right, TransposeOperation rightOperation, Matrix<T> result)
        {
            if (object.ReferenceEquals(left, null))
            {
                throw new ArgumentNullException(nameof(left));
            }
            if (object.ReferenceEquals(right, null))
            {
                throw new ArgumentNullException(nameof(right));
            }

            // The left operand always runs the kernel, with no precedence dispatch, so the right
            // operand's type never chooses the implementation.
            return left.AddScaledAsLeftCore(leftOperation, factor, right, rightOperation, result);
        }


        /// <summary>
        /// This computes op(this) + factor * op(right), where op is the requested transposition.
        /// Dimensions are compared after transposition, so a 3x2 left with None can be added to a
        /// 2x3 right with Transpose.
        /// </summary>
        protected virtual Matrix<T> AddScaledAsLeftCore(TransposeOperation leftOperation,
            T factor, Matrix<T> right, TransposeOperation rightOperation, Matrix<T> result)
        {

            if (right is null)
            {
                throw new ArgumentNullException(nameof(right));
            }

            // Check dimensions
            MatricesMustHaveSameDimensions(this, leftOperation, rightOperation, right);

            // Multiplication by zero
            if (Operations<T>.IsZero(factor))
            {
                // When factor is zero, right contributes nothing, so right is never read and
                // op(this) is simply copied into result.
                return this.CopyTo(result, leftOperation);
            }



            // In this branch op(this) keeps this matrix's shape, so result is sized RowCount x
            // ColumnCount. Conjugate is grouped with None here because both leave the shape
            // unchanged.
            if (leftOperation == TransposeOperation.None || leftOperation == TransposeOperation.Conjugate)
            {

                if (result is null)
                {
                    result = Matrix<T>.Create(this.RowCount, this.ColumnCount);
                }
                else
                {
                    result.ValidateEqual(this, nameof(result));
                }
                if (rightOperation == TransposeOperation.None || rightOperation == TransposeOperation.Conjugate)
                {
                    for (int i = 0; i < this.ColumnCount; i++)
                    {
                        Vector<T> resultColumn = result.GetColumn(i);
                        Vector<T> sourceColumn = this.GetColumn(i);
                        // The column is copied first and then the scaled term is added in place.
                        // This order matters when result is this matrix: the copy is then a
                        // self-copy, and the addition reads the original right column.
                        sourceColumn.CopyTo(resultColumn);
                        resultColumn.AddScaledInPlace(factor, right.GetColumn(i));
                    }
                }
                else
                {
                    for (int i = 0; i < this.ColumnCount; i++)
                    {
                        Vector<T> resultColumn = result.GetColumn(i);
                        Vector<T> sourceColumn = this.GetColumn(i);
                        sourceColumn.CopyTo(resultColumn);
                        // Column i of the sum takes row i of the transposed right operand.
                        resultColumn.AddScaledInPlace(factor, right.GetRow(i));
                    }
                }
            }
            else
            {
                if (result is null)
                {
                    // When the left operand is transposed, the result takes the swapped shape,
                    // ColumnCount x RowCount.
                    result = Matrix<T>.Create(this.ColumnCount, this.RowCount);
                }
                else
                {
                    if (result.RowCount != this.ColumnCount || result.ColumnCount != this.RowCount)
                    {
                        throw new DimensionMismatchException();
                    }
                }
                if (rightOperation == TransposeOperation.None || rightOperation == TransposeOperation.Conjugate)
                {
                    // Row i of this matrix becomes column i of the result.
                    for (int i = 0; i < this.RowCount; i++)
                    {
                        Vector<T> resultColumn = result.GetColumn(i);
                        Vector<T> sourceRow = this.GetRow(i);
                        sourceRow.CopyTo(resultColumn);
                        resultColumn.AddScaledInPlace(factor, right.GetColumn(i));
                    }
                }
                else
                {
                    // When both operands are transposed, the loop builds the result row by row
                    // from this matrix's columns and right's columns. That is the transpose of the
                    // untransposed sum.
                    for (int i = 0; i < this.ColumnCount; i++)
                    {
                        Vector<T> resultRow = result.GetRow(i);
                        Vector<T> sourceColumn = this.GetColumn(i);
                        sourceColumn.CopyTo(resultRow);
                        resultRow.AddScaledInPlace(factor, right.GetColumn(i));
                    }
                }
            }

            return result;
        }

        #endregion

        #region Deprecated Members

        /// <summary>
        /// Multiplies the corresponding elements of two matrices and returns the result.
        /// </summary>
        /// <param name="matrix1">The first input matrix.</param>
        /// <param name="matrix2">The second input matrix.</param>
        [Obsolete("Use the ElementwiseMultiply method instead.")]
        public static Matrix<T> ElementwiseMultiplyInPlace(Matrix<T> matrix1, Matrix<T> matrix2)
        {
            return ElementwiseMultiply(matrix1, matrix2);
        }

        /// <summary>
        /// Divides the elements of one matrix by the corresponding elements of another and returns the result.
        /// </summary>
        /// <param name="matrix1">The dividend matrix.</param>
        /// <param name="matrix2">The divisor matrix.</param>
        [Obsolete("Use the ElementwiseDivide method instead.")]
        public static Matrix<T> ComponentwiseDivide(Matrix<T> matrix1, Matrix<T> matrix2)
        {
            return ElementwiseDivide(matrix1, matrix2);
        }

        /// <summary>
        /// Multiplies the corresponding elements of this matrix with the argument and returns the result.
        /// </summary>
        /// <param name="matrix">The multiplier matrix.</param>
        [Obsolete("Use the ElementwiseMultiplyInPlace method instead.")]
        public Matrix<T> ComponentwiseMultiply(Matrix<T> matrix)
        {
            return ElementwiseMultiplyInPlace(matrix);
        }

        /// <summary>
        /// Divides the corresponding elements of this matrix by the corresponding elements of the argument and returns the result.
        /// </summary>
        /// <param name="matrix">The divisor matrix.</param>
        [Obsolete("Use the ElementwiseDivideInPlace method instead.")]
        public Matrix<T> ComponentwiseDivide(Matrix<T> matrix)
        {
            return ElementwiseDivideInPlace(matrix);
        }

        #endregion

        #region Matrix Multiplication Methods

        /// <summary>
        /// Multiplies two matrices.
        /// </summary>
        /// <param name="left">Left operand.</param>
        /// <param name="leftOperation">Transposition type specification for left operand.</param>
        /// <param name="right">Right operand.</param>
        /// <param name="rightOperation">Transposition type specification for right operand.</param>
        /// <returns>Product.</returns>
        public static Matrix<T> Multiply(Matrix<T> left, TransposeOperation leftOperation,
            Matrix<T> right, TransposeOperation rightOperation)
        {
            return MultiplyInto(left, leftOperation, right, rightOperation, null);
        }

        /// <summary>
        /// Multiplies two matrices.
        /// </summary>
        /// <param name="side">Side the second matrix should be multiplied to.</param>
        /// <param name="operation">The transposition operation for this matrix.</param>
        /// <param name="otherOperation">The transposition operation for the other matrix.</param>
        /// <param name="other">The other matrix.</param>
        [Obsolete("Use the static Multiply method instead.")]
        public Matrix<T> Multiply(MatrixOperationSide side, TransposeOperation operation,
            TransposeOperation otherOperation, Matrix<T> other)
        {
            if (side == MatrixOperationSide.Right)
            {
                return Matrix<T>.MultiplyInto(this, operation, other, otherOperation, null);
            }
            else
            {
                return Matrix<T>.MultiplyInto(other, otherOperation, this, operation, null);
            }
        }

        /// <summary>
        /// Multiplies two matrices into a third, result matrix.
        /// </summary>
        /// <param name="left">Left operand.</param>
        /// <param name="leftOperation">Transposition type specification for left operand.</param>
        /// <param name="right">Right operand.</param>
        /// <param name="rightOperation">Transposition type specification for right operand.</param>
        /// <param name="result">Result matrix.</param>
        /// <returns>Product.</returns>
        public static Matrix<T> MultiplyInto(Matrix<T> left, TransposeOperation leftOperation,
            Matrix<T> right, TransposeOperation rightOperation, Matrix<T> result)
        {
            if (left is null)
            {
                throw new ArgumentNullException("matrix1");
            }
            if (right is null)
            {
                throw new ArgumentNullException("matrix2");
            }

            // The higher-precedence operand runs the product. When right runs it, right is passed
            // as the receiver with side Left so that the operand order is kept.
            if (left.Precedence >= right.Precedence)
            {
                result = left.MultiplyCore(MatrixOperationSide.Right, leftOperation, right, rightOperation, result);
            }
            else
            {
                result = right.MultiplyCore(MatrixOperationSide.Left, rightOperation, left, leftOperation, result);
            }

            // Fix metadata
            var rowIndex = result.RowIndex;
            if (object.ReferenceEquals(rowIndex, null))
            {
                rowIndex = (leftOperation & TransposeOperation.Transpose) != 0 ? left.ColumnIndex : left.RowIndex;
            }
            var columnIndex = result.ColumnIndex;
            if (object.ReferenceEquals(columnIndex, null))
            {
                columnIndex = (rightOperation & TransposeOperation.Transpose) != 0 ? right.RowIndex : right.ColumnIndex;
            }

            result.metaData = result.metaData.GetPreservedMetaData(rowIndex, columnIndex);
            
            return result;
        }

        /// <summary>
        /// Multiplies two matrices into a third, result matrix.
        /// </summary>
        /// <param name="side">Side the matrix should be multiplied to.</param>
        /// <param name="leftOperation">The transposition operation for this matrix.</param>
        /// <param name="matrix">The other matrix.</param>
        /// <param name="rightOperation">The transposition operation for the other matrix.</param>
        /// <param name="result">Preallocated result matrix.</param>
        /// <returns>A new matrix containing the product matrix.</returns>
        protected internal virtual Matrix<T> MultiplyCore(MatrixOperationSide side,
            TransposeOperation leftOperation, Matrix<T> matrix, TransposeOperation rightOperation, Matrix<T> result)
        {
            if (matrix is null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }

            // A left-side product is the same as a right-side product with the roles swapped. The
            // call re-dispatches so that the code below only ever sees this matrix on the left.
            if (side == MatrixOperationSide.Left)
            {
                return matrix.MultiplyCore(MatrixOperationSide.Right, rightOperation, this, leftOperation, result);
            }

            // These are the effective dimensions after op. For example, a 3x4 matrix with
            // Transpose is treated as 4x3. If right is 3x5 with None, the inner sizes match (3 =
            // 3) and the result is 4x5.
            int leftRowCount = (leftOperation & TransposeOperation.Transpose) == 0 ? this.RowCount : this.ColumnCount;
            int thisColumnCount = (leftOperation & TransposeOperation.Transpose) == 0 ?
                this.ColumnCount : this.RowCount;

            int rightColumnCount;
            // This check and the later branch both test the Transpose bit, so Conjugate uses the
            // untransposed dimension check and reads the right operand untransposed.
            if ((rightOperation & TransposeOperation.Transpose) == 0)
            {
                if (thisColumnCount != matrix.RowCount)
                {
                    throw new DimensionMismatchException();
                }
                rightColumnCount = matrix.ColumnCount;
            }
            else
            {
                if (thisColumnCount != matrix.ColumnCount)
                {
                    throw new DimensionMismatchException();
                }
                rightColumnCount = matrix.RowCount;
            }
            int leftColumn = 0;

            // Multiply
            result = this.PrepareForMultiply(result, leftRowCount, rightColumnCount);

            var resultMatrix = result.AsDenseMatrix();
            if ((rightOperation & TransposeOperation.Transpose) == 0)
            {
                // Other matrix not transposed
                foreach (DenseVector<T> resultColumn in resultMatrix.Columns)
                {
                    LinearOperator<T>.MultiplyInto(this, leftOperation, matrix.GetColumn(leftColumn++), resultColumn);
                }
            }
            else
            {
                // Other matrix is transposed
                foreach (DenseVector<T> resultColumn in resultMatrix.Columns)
                {
                    LinearOperator<T>.MultiplyInto(this, leftOperation, matrix.GetRow(leftColumn++), resultColumn);
                }
            }

            return resultMatrix.CopyTo(result);
        }

        /// <summary>
        /// Multiplies this matrix by the argument and returns the result.
        /// </summary>
        /// <param name="matrix1">The first matrix.</param>
        /// <param name="matrix2">The second matrix.</param>
        public static Matrix<T> Multiply(Matrix<T> matrix1, Matrix<T> matrix2)
        {
            return Matrix<T>.Multiply(matrix1, TransposeOperation.None, matrix2, TransposeOperation.None);
        }

        ///<summary>
        ///Multiplies two matrices and adds the result to a third, scaled matrix.
        ///</summary>
        ///<param name="factor">Scalar factor of the product.</param>
        ///<param name="matrix1">Left operand.</param>
        ///<param name="matrix2">Right operand.</param>
        ///<returns>Sum of result matrix with matrix1 and matrix2 scaled with factor. This matrix after operation.</returns>
        public Matrix<T> AddScaledProductInPlace(T factor, Matrix<T> matrix1, Matrix<T> matrix2)
        {
            return this.AddScaledProductInPlace(factor, matrix1, TransposeOperation.None, matrix2, TransposeOperation.None);
        }


        ///<summary>
        ///Multiplies two matrices and adds the result to a third, scaled matrix with optional transposition.
        ///</summary>
        ///<param name="matrix1">Left operand.</param>
        ///<param name="operation1">Transposition type specification for left operand.</param>
        ///<param name="matrix2">Right operand.</param>
        ///<param name="operation2">Transposition type specification for right operand.</param>
        ///<returns>Sum of result matrix with matrix1 and matrix2 scaled with factor. This matrix after operation</returns>
        public virtual Matrix<T> AddProductInPlace(Matrix<T> matrix1, TransposeOperation operation1, Matrix<T> matrix2, TransposeOperation operation2)
        {
            // The factor is fixed at One and this matrix is both the addend and the result, so the
            // call computes this += op1(matrix1) * op2(matrix2).
            return AddScaledProductInto(this, Operations<T>.One, matrix1, operation1, matrix2, operation2, this);
        }

        ///<summary>
        ///Multiplies two matrices and adds the result to a third, scaled matrix with optional transposition.
        ///</summary>
        ///<param name="matrix1">Left operand.</param>
        ///<param name="matrix2">Right operand.</param>
        ///<returns>Sum of result matrix with matrix1 and matrix2 scaled with factor. This matrix after operation.</returns>
        public Matrix<T> AddProductInPlace(Matrix<T> matrix1, Matrix<T> matrix2)
        {
            return AddScaledProductInto(this, Operations<T>.One, matrix1, TransposeOperation.None, matrix2, TransposeOperation.None, this);
        }

        #endregion

        #region ScaleRows Method

        /// <summary>
        /// Scales the rows of a matrix using the specified factors.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="factors">The scaling factors.</param>
        public static Matrix<T> ScaleRows(Matrix<T> matrix, Vector<T> factors)
        {
            return ScaleRowsInto(matrix, factors, null);
        }

        /// <summary>
        /// Scales the rows of a matrix into a destination matrix using the specified factors.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="factors">The factors.</param>
        /// <param name="result">The result matrix.</param>
        public static Matrix<T> ScaleRowsInto(Matrix<T> matrix, Vector<T> factors, Matrix<T> result)
        {
            if (matrix is null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }
            if (factors.Length != matrix.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, nameof(factors), DimensionType.Row);
            }

            // PushIndices and PopIndices surround the core call. The integer argument selects the
            // axis whose index is involved, 0 for rows and 1 for columns. The core sees the
            // operands as replaced by PushIndices, and the value it returns passes through
            // PopIndices.
            var temp = PushIndices(ref matrix, ref factors, 0, ref result);
            return matrix.ScaleRowsCore(factors, result).PopIndices(temp);
        }


        /// <summary>
        /// Scales the rows of this matrix using the specified factors.
        /// </summary>
        /// <param name="factors">The factors.</param>
        [Obsolete("Use the ScaleRowsInPlace method instead.")]
        public Matrix<T> ScaleRows(Vector<T> factors)
        {
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }
            if (factors.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, nameof(factors), DimensionType.Row);
            }

            // Despite the name, this obsolete overload scales this matrix in place, the same as
            // ScaleRowsInPlace.
            return ScaleRowsCore(factors, this);
        }

        /// <summary>
        /// Scales the rows of this matrix using the specified factors.
        /// </summary>
        /// <param name="factors">The factors.</param>
        public Matrix<T> ScaleRowsInPlace(Vector<T> factors)
        {
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }
            if (factors.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, nameof(factors), DimensionType.Row);
            }

            return ScaleRowsCore(factors, this);
        }


        /// <summary>
        /// Row i is multiplied by factors[i]. The length check is repeated here because subclasses
        /// and the obsolete paths can reach this kernel without the public check.
        /// </summary>
        protected virtual Matrix<T> ScaleRowsCore(Vector<T> factors, Matrix<T> result)
        {
            if (factors.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, nameof(factors), DimensionType.Row);
            }

            // A null result also counts as in place. A writable clone is made first and then
            // scaled in place, so this matrix is never modified when no result is given.
            bool inPlace = ReferenceEquals(this, result) || result is null;
            if (result is null)
            {
                // NonzeroElementsWritable makes the clone writable at its nonzero positions.
                // Scaling can only change those positions, because zero times any factor stays
                // zero.
                result = this.CopyToOrClone(result, CloningMethod.NonzeroElementsWritable);
            }
            else
            {
                result.ValidateEqual(this, nameof(result));
            }

            int i = 0;
            if (inPlace)
            {
                foreach (var row in result.Rows)
                {
                    row.MultiplyInPlace(factors.GetValue(i));
                    i++;
                }
            }
            else
            {
                foreach (var row in this.Rows)
                {
                    // For a separate result, each source row is scaled straight into the matching
                    // result row, so the result does not need to hold a copy first.
                    Vector<T>.MultiplyInto(factors[i], row, result.GetRow(i));
                    i++;
                }
            }

            return result;
        }

        #endregion


        #region ScaleColumns Method

        /// <summary>
        /// Scales the columns of a matrix using the specified factors.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="factors">The scaling factors.</param>
        public static Matrix<T> ScaleColumns(Matrix<T> matrix, Vector<T> factors)
        {
            return ScaleColumnsInto(matrix, factors, null);
        }

        /// <summary>
        /// Scales the columns of a matrix into a destination matrix using the specified factors.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="factors">The factors.</param>
        /// <param name="result">The result matrix.</param>
        public static Matrix<T> ScaleColumnsInto(Matrix<T> matrix, Vector<T> factors, Matrix<T> result)
        {
            if (matrix is null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            if (factors.Length != matrix.ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, nameof(factors), DimensionType.Row);
            }

            var temp = PushIndices(ref matrix, ref factors, 1, ref result);
            return matrix.ScaleColumnsCore(factors, result).PopIndices(temp);
        }


        /// <summary>
        /// Scales the columns of this matrix using the specified factors.
        /// </summary>
        /// <param name="factors">The factors.</param>
        [Obsolete("Use the ScaleColumnsInPlace method instead.")]
        public Matrix<T> ScaleColumns(Vector<T> factors)
        {
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }

            return ScaleColumnsCore(factors, this);
        }

        /// <summary>
        /// Scales the columns of this matrix using the specified factors.
        /// </summary>
        /// <param name="factors">The factors.</param>
        public Matrix<T> ScaleColumnsInPlace(Vector<T> factors)
        {
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }

            return ScaleColumnsCore(factors, this);
        }


        /// <summary>
        /// Column i is multiplied by factors[i]. The null-result and in-place rules are the same as
        /// for row scaling.
        /// </summary>
        protected virtual Matrix<T> ScaleColumnsCore(Vector<T> factors, Matrix<T> result)
        {
            if (factors.Length != ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, nameof(factors), DimensionType.Row);
            }

            bool inPlace = ReferenceEquals(this, result) || result is null;
            if (result is null)
            {
                result = this.CopyToOrClone(result, CloningMethod.NonzeroElementsWritable);
            }
            else
            {
                result.ValidateEqual(this, nameof(result));
            }

            int i = 0;
            if (inPlace)
            {
                foreach (var column in result.Columns)
                {
                    column.MultiplyInPlace(factors.GetValue(i));
                    i++;
                }
            }
            else
            {
                foreach (var column in this.Columns)
                {
                    Vector<T>.MultiplyInto(factors[i], column, result.GetColumn(i));
                    i++;
                }
            }

            return result;
        }

        #endregion


        #region UnscaleRows Method

        /// <summary>
        /// Scales the rows of a matrix using the specified factors.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="factors">The scaling factors.</param>
        public static Matrix<T> UnscaleRows(Matrix<T> matrix, Vector<T> factors)
        {
            return UnscaleRowsInto(matrix, factors, null);
        }

        /// <summary>
        /// Scales the rows of a matrix into a destination matrix using the specified factors.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="factors">The factors.</param>
        /// <param name="result">The result matrix.</param>
        public static Matrix<T> UnscaleRowsInto(Matrix<T> matrix, Vector<T> factors, Matrix<T> result)
        {
            if (matrix is null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }

            var temp = PushIndices(ref matrix, ref factors, 0, ref result);
            return matrix.UnscaleRowsCore(factors, result).PopIndices(temp);
        }


        /// <summary>
        /// Scales the rows of this matrix using the specified factors.
        /// </summary>
        /// <param name="factors">The factors.</param>
        [Obsolete("Use the UnscaleRowsInPlace method instead.")]
        public Matrix<T> UnscaleRows(Vector<T> factors)
        {
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }

            return UnscaleRowsCore(factors, this);
        }

        /// <summary>
        /// Scales the rows of this matrix using the specified factors.
        /// </summary>
        /// <param name="factors">The factors.</param>
        public Matrix<T> UnscaleRowsInPlace(Vector<T> factors)
        {
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }

            return UnscaleRowsCore(factors, this);
        }


        /// <summary>
        /// Row i is divided by factors[i]. A zero factor follows the division rules for T.
        /// </summary>
        protected virtual Matrix<T> UnscaleRowsCore(Vector<T> factors, Matrix<T> result)
        {
            if (factors.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, nameof(factors), DimensionType.Row);
            }

            // As with scaling, a null result first clones this matrix so that the original is
            // never modified.
            bool inPlace = ReferenceEquals(this, result) || result is null;
            if (result is null)
            {
                result = this.CopyToOrClone(result, CloningMethod.NonzeroElementsWritable);
            }
            else
            {
                result.ValidateEqual(this, nameof(result));
            }

            int i = 0;
            if (inPlace)
            {
                foreach (var row in result.Rows)
                {
                    row.DivideInPlace(factors.GetValue(i));
                    i++;
                }
            }
            else
            {
                foreach (var row in this.Rows)
                {
                    // The out-of-place path multiplies by the reciprocal instead of dividing each
                    // element. For example, a factor of 4 multiplies the row by 0.25. For
                    // floating-point T, this can differ from true division in the last bit.
                    Vector<T>.MultiplyInto(Operations<T>.Reciprocal(factors.GetValue(i)), row, result.GetRow(i));
                    i++;
                }
            }

            return result;
        }

        #endregion


        #region UnscaleColumns Method

        /// <summary>
        /// Scales the columns of a matrix using the specified factors.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="factors">The scaling factors.</param>
        public static Matrix<T> UnscaleColumns(Matrix<T> matrix, Vector<T> factors)
        {
            return UnscaleColumnsInto(matrix, factors, null);
        }

        /// <summary>
        /// Scales the columns of a matrix into a destination matrix using the specified factors.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="factors">The factors.</param>
        /// <param name="result">The result matrix.</param>
        public static Matrix<T> UnscaleColumnsInto(Matrix<T> matrix, Vector<T> factors, Matrix<T> result)
        {
            if (matrix is null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }

            var temp = PushIndices(ref matrix, ref factors, 1, ref result);
            return matrix.UnscaleColumnsCore(factors, result).PopIndices(temp);
        }


        /// <summary>
        /// Scales the columns of this matrix using the specified factors.
        /// </summary>
        /// <param name="factors">The factors.</param>
        [Obsolete("Use the UnscaleColumnsInPlace method instead.")]
        public Matrix<T> UnscaleColumns(Vector<T> factors)
        {
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }

            return UnscaleColumnsCore(factors, this);
        }

        /// <summary>
        /// Scales the columns of this matrix using the specified factors.
        /// </summary>
        /// <param name="factors">The factors.</param>
        public Matrix<T> UnscaleColumnsInPlace(Vector<T> factors)
        {
            if (factors is null)
            {
                throw new ArgumentNullException(nameof(factors));
            }

            return UnscaleColumnsCore(factors, this);
        }

        #endregion
    }
}
