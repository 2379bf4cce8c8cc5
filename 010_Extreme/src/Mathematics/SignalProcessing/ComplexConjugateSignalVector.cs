namespace Extreme.Mathematics.SignalProcessing
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Complex;
    using System;

    /// <summary>
    /// Represents a signal vector in complex conjugate representation.
    /// </summary>
    public sealed class ComplexConjugateSignalVector : ComplexVector, IComplexStorage
    {
        /// <summary>
        /// Holds entries 0 through the Nyquist index; every higher index is read as the conjugate
        /// of its mirror, so a length-8 signal keeps only 5 values.
        /// </summary>
        ArraySlice<DoubleComplex> complexArray;

        /// <summary>
        /// Last stored index, length / 2. For length 8 it is 4, for length 7 it is 3; index 0 and
        /// this index have no partner inside the stored half.
        /// </summary>
        int nyquistIndex;

        #region Constructors

        /// <summary>
        /// Wraps the caller's array without copying, so writes through this vector change that
        /// array.
        /// </summary>
        internal ComplexConjugateSignalVector(int length, DoubleComplex[] array, int offset, int stride)
            : base(length)
        {
            nyquistIndex = length / 2;
            complexArray = new ArraySlice<DoubleComplex>(array, offset, stride);
        }

        internal ComplexConjugateSignalVector(int length, ArraySlice<DoubleComplex> arraySlice)
            : base(length)
        {
            nyquistIndex = length / 2;
            this.complexArray = arraySlice;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexConjugateSignalVector"/> class.
        /// </summary>
        /// <param name="length">The length.</param>
        public ComplexConjugateSignalVector(int length)
            : base(length)
        {
            nyquistIndex = length / 2;
            // Allocates nyquistIndex + 1 slots, the least this representation needs; a length-7
            // vector gets 4.
            complexArray = new ArraySlice<DoubleComplex>(nyquistIndex + 1);
        }

        internal ComplexConjugateSignalVector(int length, ComplexDenseVector denseVector)
            : base(length)
        {
            nyquistIndex = length / 2;
            // Shares the dense vector's storage, so both objects see each other's writes.
            complexArray = denseVector.Storage;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the value at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the value to get.</param>
        /// <returns>The value at <paramref name="index"/>.</returns>
        public override DoubleComplex GetValue(int index)
        {
            // Indexes past the Nyquist index map to Length - index, so for length 8 index 6
            // returns the conjugate of stored entry 2.
            if (index > nyquistIndex)
                return complexArray[Length - index].Conjugate();
            else
                return complexArray[index];
        }

        /// <summary>
        /// Sets the value with the specified index.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="index">The zero-based index of the value to set.</param>
        public override void SetValue(DoubleComplex value, int index)
        {
            // Writing an upper index stores the conjugate at the mirror slot, which also changes
            // the value read at the mirror index itself.
            if (index > nyquistIndex)
                complexArray[Length - index] = value.Conjugate();
            else
                complexArray[index] = value;
        }

        /// <summary>
        /// Applies the specified function to all elements in this vector.
        /// </summary>
        /// <param name="function">The function to apply.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="function"/> is <c>null</c>.</exception>
        public override ComplexVector ApplyInPlace(Func<DoubleComplex, DoubleComplex> function)
        {
            if (function == null)
                throw new ArgumentNullException("function");

            // Runs over the stored half only; the mirrored entries follow through conjugation.
            for (int i = 0; i <= nyquistIndex; i++)
                complexArray[i] = function(complexArray[i]);
            return this;
        }

        /// <summary>
        /// Multiplies the elements of this vector with the elements of the specified
        /// vector in place.
        /// </summary>
        /// <param name="vector">The vector to multiply with.</param>
        /// <returns>This vector with the result of the operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is <c>null</c>.</exception>
        public override ComplexVector ElementwiseMultiplyInPlace(ComplexVector vector)
        {
            if (vector == null)
                throw new ArgumentNullException("vector");
            if (Length != vector.Length)
                SAB.Z("vector");

            // Loops over the stored half while reading the other vector by logical index;
            // the results land in the stored half and show up conjugated at mirrored indexes.
            for (int i = 0; i <= nyquistIndex; i++)
                complexArray[i] = complexArray[i] * vector.GetValue(i);
            return this;
        }

        /// <summary>
        /// Multiplies this vector with a scalar.
        /// </summary>
        /// <param name="factor">Scaling factor.</param>
        /// <returns>This instance, scaled by <paramref name="factor"/>.</returns>
        public override ComplexVector Multiply(DoubleComplex factor)
        {
            // Only the nyquistIndex + 1 stored entries are scaled, and the mirrored half follows
            // through conjugation. A complex factor therefore scales the upper half by its
            // conjugate.
            if (Length > 0)
                CoreImplementations.LinearAlgebra.MultiplyInPlace(nyquistIndex + 1, factor, this.complexArray);
            return this;
        }
        #endregion

        /// <summary>
        /// Swapping the storage replaces every value without touching nyquistIndex, so a new slice
        /// must hold at least nyquistIndex + 1 entries.
        /// </summary>
        internal ArraySlice<DoubleComplex> Storage
        {
            get
            {
                return complexArray;
            }
            set
            {
                complexArray = value;
            }
        }

        #region IComplexStorage members

        /// <summary>
        /// Exposes the raw half-spectrum storage, so consumers see nyquistIndex + 1 values and not
        /// Length values.
        /// </summary>
        DoubleComplex[] IComplexStorage.StorageArray
        {
            get
            {
                return complexArray.Values;
            }
        }

        int IComplexStorage.StorageOffset
        {
            get
            {
                return complexArray.Offset;
            }
        }

        int IComplexStorage.StorageIncrement
        {
            get
            {
                return complexArray.Stride;
            }
        }
        #endregion
    }
}
