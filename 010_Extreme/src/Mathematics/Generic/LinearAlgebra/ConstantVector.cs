using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// Represents a constant vector in which all elements have the same specified value.
    /// </summary>
    /// <typeparam name="T">The numeric type of the values in the vector.</typeparam>
    public sealed class ConstantVector<T> : Vector<T>
    {
        /// <summary>
        /// The one value shared by every element of the vector.
        /// </summary>
        private T value;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantVector&lt;T&gt;"/> class with the
        /// specified length containing the specified value.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="value">The constant value of the vector elements.</param>
        public ConstantVector(int length, T value)
            : base(length)
        {
            // The base is given only the length, so this field is the vector's entire contents.
            this.value = value;
        }


        /// <summary>
        /// Returns a newly allocated array filled with the shared value, so callers may change it.
        /// </summary>
        public override T[] ToArray()
        {
            T[] result = new T[Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = value;
            }
            return result;
        }

        /// <summary>
        /// Every index is read-only, which matches SetValue throwing.
        /// </summary>
        public override bool IsElementWritable(int index)
        {
            return false;
        }

        /// <summary>
        /// A p-norm of n equal elements is |value| * n^(1/p), computed without looping over the
        /// elements.
        /// </summary>
        protected override T NormInternal(int order)
        {
            // A zero vector has every norm zero, including order 0, which would otherwise return
            // the length.
            if (Operations<T>.IsZero(value)) return Operations<T>.Zero;
            var n = Operations<T>.FromInt32(Length);
            switch (order)
            {
                // Order 0 counts the nonzero elements. With a nonzero value, every element counts,
                // so the result is the length.
                case 0:
                    return n;
                case 1:
                    // For example, value -2 and length 3 give 6.
                    return Operations<T>.Multiply(Operations<T>.Abs(value), n);
                case 2:
                    // For example, value 3 and length 4 give 3 * 2 = 6.
                    return Operations<T>.Multiply(Operations<T>.Abs(value), Operations<T>.Sqrt(n));
                default:
                    // For example, order 3, value 1 and length 8 give 8^(1/3) = 2. The order is
                    // used as given here, so a negative order takes a negative root of n.
                    return Operations<T>.Multiply(
                        Operations<T>.Abs(value),
                        Operations<T>.Pow(n, Operations<T>.Divide(Operations<T>.One, Operations<T>.FromInt32(order))));
            }
        }

        /// <summary>
        /// No index can be made writable, because SetValue always throws.
        /// </summary>
        public override bool TryEnsureWritable(int index)
        {
            return false;
        }

        /// <summary>
        /// Every index returns the shared value, and the index is not checked.
        /// </summary>
        public override T GetValue(int index)
        {
            return value;
        }

        /// <summary>
        /// Sets the specified component of the vector to the specified value.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="index">The index of the component to set.</param>
        /// <exception cref="ComponentReadOnlyException">The vector is read only
        /// in all components.</exception>
        public override void SetValue(T value, int index)
        {
            // A write would change every element, so all components are read-only.
            throw new ComponentReadOnlyException();
        }

        /// <summary>
        /// Returns a copy of this vector.
        /// </summary>
        /// <param name="method">A flag indicating how to copy the vector.</param>
        /// <returns>A copy of this vector.</returns>
        public override Vector<T> Clone(CloningMethod method)
        {
            // The copying method decides whether the copy may be written.
            switch (method)
            {
                case CloningMethod.AllElementsWritable:
                    // A copy with writable elements needs real storage, so it becomes dense.
                    return ToDenseVector();
                case CloningMethod.NonzeroElementsWritable:
                    // A zero vector has no nonzero elements to write, so a zero constant vector
                    // already meets this request without allocating storage.
                    if (Operations<T>.IsZero(value)) return new ConstantVector<T>(Length, Operations<T>.Zero);
                    return ToDenseVector();
                case CloningMethod.Exact:
                    // An exact copy keeps the constant form and the value.
                    return new ConstantVector<T>(Length, value);
                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this vector can be reshaped,
        /// as returned by the <see cref="Reshape"/>
        /// method.
        /// </summary>
        /// <remarks>
        /// <para>This value is <strong>false</strong> if the vector is a subvector
        /// extracted from a larger vector that has a stride greater than one or starts
        /// at a non-zero offset. Otherwise it is <strong>true</strong>.
        /// </summary>
        /// <seealso cref="Reshape"/>
        public override bool CanReshape
        {
            // There is no stride or offset, so reshaping is always possible.
            get { return true; }
        }

        /// <summary>
        /// Reinterprets this vector as a matrix with different row and column dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows of the reshaped matrix.</param>
        /// <param name="columnCount">The number of columns of the reshaped matrix.</param>
        /// <returns>A matrix corresponding to this vector reshaped according
        /// to the specified row and column dimension.</returns>
        /// <exception cref="DimensionMismatchException"><paramref name="rowCount"/>
        /// times <paramref name="columnCount"/> is not equal to the length of this vector.</exception>
        /// <exception cref="InvalidOperationException"><see cref="CanReshape"/> is
        /// <strong>false</strong>.</exception>
        /// <seealso cref="CanReshape"/>
        public override Matrix<T> Reshape(int rowCount, int columnCount)
        {
            // Only the total element count must match. For example, length 6 can become 2x3.
            if (Length != rowCount * columnCount)
            {
                throw new DimensionMismatchException();
            }
            // Matrix<T>.Create is given the value instead of a constant matrix, so the result
            // takes whatever type that factory returns.
            return Matrix<T>.Create(rowCount, columnCount, value);
        }

        /// <summary>
        /// Applies the specified function to all elements of the sequence, stores the results
        /// in a specified vector, and returns the resulting vector.
        /// </summary>
        /// <typeparam name="U">The numeric type of the values in <paramref name="result"/>.</typeparam>
        /// <param name="function">A transform function to apply to each element of the sequence.</param>
        /// <param name="result">Vector in which to store the result.</param>
        /// <returns>The vector with the result of applying the transform function to each element
        /// of the sequence.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="function"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException"><paramref name="result"/> is not <strong>null</strong>
        /// and the number of elements in the result vector does not match the number of elements
        /// in this vector.</exception>
        protected override Vector<U> MapCore<U>(Func<T, U> function, Vector<U> result)
        {
            // The function is called once, because every element would give the same result. A
            // function with side effects therefore runs once, not Length times.
            U res = function(value);
            // With no result vector supplied, a constant vector holds the mapped value.
            if (result == null) return Vector<U>.CreateConstant(Length, res);
            else return result.SetValue(res);
        }

        /// <summary>
        /// Returns the dot product between this vector and another specified vector.
        /// </summary>
        /// <param name="vector">The other vector.</param>
        /// <returns>The dot product between this vector and the other vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is <strong>null</strong>.</exception>
        /// <exception cref="ArgumentException">The lengths of the vectors do not match.</exception>
        public override T DotProduct(Vector<T> vector)
        {
            // Null and length checks come first, so a zero value still rejects a vector that does
            // not match.
            CheckOperand(vector, "vector");
            if (Length != vector.Length)
            {
                throw new DimensionMismatchException("vector");
            }
            // A zero value gives zero without reading the other vector.
            if (Operations<T>.IsZero(value)) return Operations<T>.Zero;

            // dot(c*1, x) = c * sum(x), so the elements are summed first and multiplied once. For
            // example, c = 2 and x = (1,2,3) give 12.
            var sum = Operations<T>.Zero;
            for (var index = 0; index < vector.Length; index++)
            {
                sum = Operations<T>.Add(sum, vector.GetValue(index));
            }
            // The single multiplication comes after the sum, so intermediate overflow behaves like
            // summing x.
            return Operations<T>.Multiply(value, sum);
        }

        /// <summary>
        /// Reserved.
        /// </summary>
        public override void CloneData()
        {
            // Data cannot be cloned - does nothing.
        }
    }
}
