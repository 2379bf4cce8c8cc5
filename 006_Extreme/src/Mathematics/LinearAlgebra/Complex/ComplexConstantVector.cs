#region Using directives

using System;
using Extreme;
using Extreme.DataAnalysis;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.Random;

#endregion

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
	/// <summary>
	/// Represents a one-dimensional vector of numbers of which each
    /// component has the same value.
	/// </summary>
	[Serializable]
	public sealed class ComplexConstantVector : ComplexVector
	{
        /// <summary>
        /// One value stands for every component, so storage stays constant whatever the length.
        /// </summary>
        private DoubleComplex value;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexConstantVector"/> class of
        /// the specified length and with all components set to a specified value.
        /// </summary>
        /// <param name="length">The length of the new vector.</param>
        /// <param name="value">The value of each component.</param>
        public ComplexConstantVector(int length, DoubleComplex value)
            : base(length)
        {
            this.value = value;
        }

        #endregion
        /// <summary>
        /// Returns a copy of the vector as an array.
        /// </summary>
        public override DoubleComplex[] GetComponents()
        {
            DoubleComplex[] components = new DoubleComplex[this.length];
            for (int i = 0; i < this.length; i++)
            {
                components[i] = this.value;
            }

            return components;
        }

        /// <summary>
        /// No component can be written; SetValue always throws.
        /// </summary>
        public override bool IsComponentWritable(int index)
        {
            return false;
        }

        /// <summary>
        /// Returns the value of the component at the specified index.
        /// </summary>
        /// <param name="index">The index of the component.</param>
        /// <returns>The constant value of the vector.</returns>
        public override DoubleComplex GetValue(int index)
        {
            return this.value;
        }

        /// <summary>
        /// Throws an exception because the component cannot be set.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <param name="index">The index of the component.</param>
        public override void SetValue(DoubleComplex value, int index)
        {
            throw new ComponentReadOnlyException();
        }

        public override ComplexVector Clone(CloningMethod method)
        {
            switch (method)
            {
                case CloningMethod.Exact:
                    return new ComplexConstantVector(this.length, this.value);
                case CloningMethod.NonzeroComponentsWritable:
                    // A zero vector has no nonzero components to make writable, so it can stay
                    // constant; any other value needs real storage.
                    if (this.value == 0.0)
                    {
                        return new ComplexConstantVector(this.length, DoubleComplex.Zero);
                    }
                    else
                    {
                        return ToGeneralVector();
                    }
                case CloningMethod.AllComponentsWritable:
                    return ToGeneralVector();
                default:
                    ThrowException.ArgumentOutOfRange("method");
                    // Never reached, because ThrowException raises; it is there to satisfy the
                    // compiler's return requirement.
                    return null;
            }
        }

        /// <summary>
        /// Computes the dot product of this vector with another.
        /// </summary>
        /// <param name="vector">The vector to multiply this one with.</param>
        /// <returns>The inner product of this vector times the other.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is Nothing.</exception>
        /// <exception cref="DimensionMismatchException">
        ///		The length of <paramref name="vector"/> is not equal to that of
        ///		this vector.
        /// </exception>
        public override DoubleComplex DotProduct(ComplexVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }

            if (this.length != vector.length)
            {
                ThrowException.LengthMismatch("vector");
            }

            // A zero constant gives zero without reading the other vector.
            if (value == 0.0)
            {
                return DoubleComplex.Zero;
            }

            // Compute sum of components of vector
            DoubleComplex sum = DoubleComplex.Zero;
            for (int i = 0; i < vector.Length; i++)
            {
                sum += vector[i];
            }

            // Every product shares the same factor, so sum(value * v[i]) is computed as value *
            // sum(v[i]), which saves one multiplication per component. Unlike a Hermitian dot
            // product, no conjugation is applied.
            return value * sum;
        }

        /// <summary>
        /// Nothing to copy: the only state is a single value.
        /// </summary>
        public override void CloneData()
        {
            return;
        }

        public override Vector GetRealPart()
        {
            return new ConstantVector(length, value.Re);
        }

        public override Vector GetImaginaryPart()
        {
            return new ConstantVector(length, value.Im);
        }
    }
}
