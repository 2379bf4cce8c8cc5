using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Complex;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Represents a Hermitian 1D DFT element vector.
    /// </summary>
    [Serializable]
    public sealed class ComplexConjugateSignalVector : ComplexVector, IComplexStorage
    {
        /// <summary>
        /// Only elements 0 through Length/2 are stored; the rest are read and written as conjugates
        /// of their mirror elements.
        /// </summary>
        internal DoubleComplex[] data;
        internal int offset;
        int halfLength;
        internal int stride = 1;

        internal ComplexConjugateSignalVector(
            int length, DoubleComplex[] data, int offset, int stride)
            : base(length)
        {
            // For length 8, halfLength is 4, so indexes 0..4 are stored and 5..7 mirror 3..1; for
            // length 7, halfLength is 3 and 4..6 mirror 3..1.
            this.halfLength = length / 2;
            this.data = data;
            this.offset = offset;
            this.stride = stride;
        }

        /// <summary>
        /// Initializes a new instance of the <b>ComplexConjugateSignalVector</b> class
        /// with the specified length.
        /// </summary>
        /// <param name="length">
        /// The length of the vector.
        /// </param>
        public ComplexConjugateSignalVector(int length)
            : base(length)
        {
            this.halfLength = length / 2;
            // One more slot than halfLength so the middle element (index Length/2) is stored too;
            // length 8 needs 5 slots.
            data = new DoubleComplex[halfLength + 1];
        }

        /// <summary>
        /// Shares the storage of the given vector rather than copying it, so writes through either
        /// object are seen by the other.
        /// </summary>
        internal ComplexConjugateSignalVector(int length, ComplexGeneralVector vector)
            : base(length)
        {
            this.halfLength = length / 2;
            this.data = vector.data;
            this.offset = vector.offset;
            this.stride = vector.stride;
        }

        /// <summary>
        /// Returns the value of the element at the specified index in the vector.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element.
        /// </param>
        /// <returns>
        /// The value of the element at the specified index in the vector.
        /// </returns>
        public override DoubleComplex GetValue(int index)
        {
            // Indexes up to and including halfLength map directly to storage.
            if (index <= halfLength)
            {
                return data[this.offset + index * this.stride];
            }
            else
            {
                // Index k above the half maps to stored element Length - k; for length 8, index 6
                // reads the conjugate of element 2.
                return data[this.offset + (Length - index) * stride].Conjugate();
            }
        }

        /// <summary>
        /// Sets the value of an element in the vector.
        /// </summary>
        /// <param name="value">
        /// The value of the element.
        /// </param>
        /// <param name="index">
        /// The zero-based index of the element.
        /// </param>
        public override void SetValue(DoubleComplex value, int index)
        {
            if (index <= halfLength)
            {
                data[this.offset + index * stride] = value;
            }
            else
            {
                // Storing the conjugate keeps the mirrored read returning the value that was set.
                data[this.offset + (Length - index) * stride] = value.Conjugate();
            }
        }

        /// <summary>
        /// Applies a function to each element of the vector.
        /// </summary>
        /// <param name="function">
        /// A <see cref="ComplexFunction" /> delegate encapsulating the function to
        /// apply.
        /// </param>
        /// <returns>
        /// The original vector, modified by having the specified function. applied to
        /// each of its elements.
        /// </returns>
        public override ComplexVector Apply(ComplexFunction function)
        {
            if (function == null)
            {
                ThrowException.ArgumentNull("function");
            }

            // The loop runs over the stored half, elements 0 through halfLength, whatever the
            // offset and stride.
            for (var i = 0; i < halfLength + 1; i++)
            {
                data[this.offset + i * stride] = function(data[this.offset + i * stride]);
            }

            return this;
        }

        /// <summary>
        /// Performs an in-place multiplication of each vector element with the corresponding
        /// element in the specified vector.
        /// </summary>
        /// <param name="vector">
        /// The vector with whose elements to multiply.
        /// </param>
        /// <returns>
        /// The modified vector.
        /// </returns>
        /// <remarks>
        /// This function modifies the vector on which it is called.
        /// </remarks>
        public override ComplexVector ComponentwiseMultiply(ComplexVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (length != vector.length)
            {
                ThrowException.LengthMismatch("vector");
            }

            for (var i = 0; i < halfLength + 1; i++)
            {
                // Only stored elements are multiplied, each by the matching low-index element of
                // the other vector.
                data[this.offset + i * stride] *= vector.GetValue(i);
            }

            return this;
        }

        /// <summary>
        /// Scales the vector by a complex number.
        /// </summary>
        /// <param name="factor">
        /// The scaling factor.
        /// </param>
        /// <returns>
        /// The original vector modified by having the factor multiplied to each element.
        /// </returns>
        public override ComplexVector Multiply(DoubleComplex factor)
        {
            if (this.length > 0)
            {
                // Scales only the stored half; mirrored elements follow because they are read as
                // conjugates.
                ComplexKernel.Level1.Zscal(halfLength + 1, factor, this.data, this.offset, this.stride);
            }
            return this;
        }

        /// <summary>
        /// Storage properties expose the half-spectrum layout, so consumers must index only
        /// halfLength + 1 elements.
        /// </summary>
        DoubleComplex[] IComplexStorage.StorageArray
        {
            get { return this.data; }
        }

        int IComplexStorage.StorageOffset
        {
            get { return this.offset; }
        }

        int IComplexStorage.StorageIncrement
        {
            get { return this.stride; }
        }

    }
}
