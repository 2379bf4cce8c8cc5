using System;
using System.Diagnostics.CodeAnalysis;
using Extreme.Statistics;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.CoreImplementations;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a complex vector with constant elements.
    /// </summary>
    [Serializable]
    public sealed class ComplexConstantVector
        : ComplexVector
    {
        #region Private Fields

        /// <summary>
        /// The single value shared by every element. Length comes from the base class.
        /// </summary>
        DoubleComplex value;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexConstantVector"/> class.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="value">The value of all elements of the vector.</param>
        public ComplexConstantVector(int length, DoubleComplex value)
            : base(length)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns an array of real or complex values, representing the elements of the vector. The array
        /// will be newly created.
        /// </summary>
        /// <returns>
        /// An array of real or complex values, representing the elements of the vector.
        /// </returns>
        public override DoubleComplex[] ToArray()
        {
            var result = new DoubleComplex[Length];
            for (int i = 0; i < Length; i++)
            {
                result[i] = value;
            }
            return result;
        }

        /// <summary>
        /// Returns <see langword="true"/> if the element at the specified index can be written to; otherwise,
        /// <see langword="false"/>.
        /// </summary>
        /// <param name="index">The zero-based index of the component.</param>
        /// <returns>
        /// 	<see langword="true"/> if the element at the specified index can be written to; otherwise,
        /// <see langword="false"/>.
        /// </returns>
        public override bool IsElementWritable(int index)
        {
            // Every element is the same shared value, so none can be written on its own.
            return false;
        }

        /// <summary>
        /// Gets the value of the vector element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the component.</param>
        /// <returns>
        /// The component of the vector at the specified index.
        /// </returns>
        public override DoubleComplex GetValue(int index)
        {
            // No range check is made. Every index returns the constant.
            return value;
        }

        /// <summary>
        /// Sets the value of the vector element at the specified index.
        /// </summary>
        /// <param name="value">The value to assign to the specified vector entry.</param>
        /// <param name="index">The zero-based index of the element.</param>
        /// <exception cref="ComponentReadOnlyException">
        /// Always thrown, because the elements of this vector cannot be written to.
        /// </exception>
        public override void SetValue(DoubleComplex value, int index)
        {
            throw new ComponentReadOnlyException();
        }

        /// <summary>
        /// Returns a copy of this vector with the specified cloning method in effect.
        /// </summary>
        /// <param name="method">The cloning method to use.</param>
        /// <returns>A copy of this vector.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="method"/> is not defined.</exception>
        /// <overloads>This method has the following overloads.</overloads>
        public override ComplexVector Clone(CloningMethod method)
        {
            switch (method)
            {
                case CloningMethod.Exact:
                    return new ComplexConstantVector(this.Length, this.value);
                case CloningMethod.NonzeroElementsWritable:
                    // A zero constant vector already has no non-zero elements to make writable, so
                    // a constant copy is enough.
                    if (this.value == 0.0)
                        return new ComplexConstantVector(this.Length, DoubleComplex.Zero);
                    return this.ToDenseVector();
                case CloningMethod.AllElementsWritable:
                    return this.ToDenseVector();
                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        /// <summary>
        /// Returns the conjugate of this instance multiplied by <paramref name="vector"/>.
        /// </summary>
        /// <param name="vector">The other operand.</param>
        /// <returns>The inner product.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="vector"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="vector"/> has another length than the current instance.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Implements the BLAS vector multiplication routines <c>zdot_</c> or <c>zdotu_</c>.
        /// </para>
        /// </remarks>
        public override DoubleComplex DotProduct(ComplexVector vector)
        {
            if (vector == null)
            {
                throw new ArgumentNullException("vector");
            }
            if (this.Length != vector.Length)
            {
                ThrowHelper.ThrowLengthMismatch("vector");
            }

            // A zero constant gives zero without reading vector.
            if (this.value == 0.0)
                return 0;

            DoubleComplex result = DoubleComplex.Zero;
            // Sums vector, then multiplies once: the conjugate of value times (x0 + x1 + ...).
            // value is conjugated here.
            for (int i = 0; i < vector.Length; i++)
            {
                result += vector[i];
            }
            // One product instead of Length products. For example, value 2 with elements 1, 2 and
            // 3 gives 2 * 6 = 12.
            return new DoubleComplex(this.value.Re, -this.value.Im) * result;

        }

        /// <summary>
        /// Makes a copy of the data from another vector, and uses the copy from now on instead of the original
        /// data.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This implementation does nothing.
        /// </para>
        /// </remarks>
        public override void CloneData()
        {
        }

        /// <summary>
        /// Returns a vector containing the real parts of the elements of the current vector.
        /// </summary>
        /// <returns>A new <see cref="ConstantVector"/> containing the real parts of the elements of the vector.</returns>
        public override Vector GetRealPart()
        {
            return new ConstantVector(this.Length, this.value.Re);
        }

        /// <summary>
        /// Returns a vector containing the imaginary parts of the elements of the current vector.
        /// </summary>
        /// <returns>A new <see cref="ConstantVector"/> containing the imaginary parts of the elements of the vector.</returns>
        public override Vector GetImaginaryPart()
        {
            return new ConstantVector(this.Length, this.value.Im);
        }
    }
}
