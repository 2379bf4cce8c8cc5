using System;
using Extreme.Mathematics.LinearAlgebra;
using System.Collections;
using System.Security;
using System.Runtime.Serialization;
using Extreme.Mathematics.Generic;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// A vector whose elements are formed from the real and imaginary part of the
    /// corresponding elements of first and second instances of a <see cref="Vector{T}"/>
    /// specified at construction time.
    /// </summary>
    [Serializable]
    public sealed class ComposedComplexVector<T> :
            Vector<Complex<T>>, IEnumerable, ICloneable, ISerializable {
        private Vector<T> re, im;

        private ComposedComplexVector(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            if (info == null)
                throw new ArgumentNullException("info");

            re = (Vector<T>)info.GetValue("realPart", typeof(Vector<T>));
            im = (Vector<T>)info.GetValue("imaginaryPart", typeof(Vector<T>));
        }

        #region Constructors
        /// <summary>
        /// Initializes a new <see cref="ComposedComplexVector{T}"/> instance with the specified real and
        /// imaginary parts.
        /// </summary>
        /// <param name="realPart">A vector of the real parts of the elements.</param>
        /// <param name="imaginaryPart">A vector of the imaginary parts of the elements,
        /// or <see langword="null"/> if all elements are real.</param>
        public ComposedComplexVector(Vector<T> realPart, Vector<T> imaginaryPart) : base(realPart == null ? 0 : realPart.Length) {
            // The real part is required, while the imaginary part may be null, meaning all values
            // are real with zero imaginary part.
            if (realPart == null)
                throw new ArgumentNullException("realPart");
            if (imaginaryPart != null) {
                if (realPart.Length != imaginaryPart.Length)
                    throw new DimensionMismatchException("realPart", "imaginaryPart");
            }

            re = realPart;
            im = imaginaryPart;
        }
        #endregion

        /// <summary>
        /// Creates a <see cref="ComposedComplexVector{T}"/> from a real vector.
        /// </summary>
        public static implicit operator ComposedComplexVector<T>(Vector<T> realPart) {
            // This conversion wraps the real vector without copying it, so writes through the
            // complex vector reach the original.
            return new ComposedComplexVector<T>(realPart, null);
        }

        #region Vector<Complex> implementation
        #region Indexer and indexed properties
        /// <summary>
        /// Determines whether the specified element can be set.
        /// </summary>
        /// <param name="index">The zero-based index of the element.</param>
        /// <returns><see langword="true"/> if the element can be set; otherwise, <see langword="false"/>.</returns>
        public override bool IsElementWritable(int index) {
            return re.IsElementWritable(index) && (im == null || im.IsElementWritable(index));
        }

        /// <summary>
        /// Ensures that all elements of the vector are writable.
        /// </summary>
        /// <returns><see langword="false"/> if the vector is read-only; otherwise, <see langword="true"/>.</returns>
        public override bool TryEnsureWritable() {
            // A read-only vector stays read-only. Otherwise, a part that cannot be made writable
            // is replaced by a writable clone, which breaks the link to the vector it came from.
            if (Attributes.IsReadOnly)
                return false;
            if (!re.TryEnsureWritable())
                re = re.Clone(CloningMethod.AllElementsWritable);
            if (im != null) {
                if (!im.TryEnsureWritable())
                    im = im.Clone(CloningMethod.AllElementsWritable);
            }
            return true;
        }

        /// <summary>
        /// Ensures that all elements in the specified range in this vector are writable.
        /// </summary>
        /// <returns><see langword="false"/> if the vector is read-only; otherwise, <see langword="true"/>.</returns>
        public override bool TryEnsureWritable(int startIndex, int endIndex) {
            if (Attributes.IsReadOnly)
                return false;
            // If a part cannot make the range writable, the whole part is cloned, not just the
            // range.
            if (!re.TryEnsureWritable(startIndex, endIndex))
                re = re.Clone(CloningMethod.AllElementsWritable);
            if (im != null) {
                if (!im.TryEnsureWritable(startIndex, endIndex))
                    im = im.Clone(CloningMethod.AllElementsWritable);
            }
            return true;
        }

        /// <summary>
        /// Ensures that a specific element is writable.
        /// </summary>
        /// <returns><see langword="false"/> if the vector is read-only; otherwise, <see langword="true"/>.</returns>
        public override bool TryEnsureWritable(int index) {
            if (Attributes.IsReadOnly)
                return false;
            // Writing to one element can still trigger a clone of the whole part.
            if (!re.TryEnsureWritable(index))
                re = re.Clone(CloningMethod.AllElementsWritable);
            if (im != null) {
                if (!im.TryEnsureWritable(index))
                    im = im.Clone(CloningMethod.AllElementsWritable);
            }
            return true;
        }

        /// <summary>
        /// Gets the element at the specified index, within
        /// the current vector.
        /// </summary>
        /// <param name="index">The zero based index of the element.</param>
        /// <returns>The complex value of the element.</returns>
        public override Complex<T> GetValue(int index) {
            if (im == null)
                return new Complex<T>(re.GetValue(index));
            else
                return new Complex<T>(re.GetValue(index), im.GetValue(index));
        }

        /// <summary>
        /// Sets a specific value at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element.</param>
        /// <param name="value">The value of the element at the specified index.</param>
        public override void SetValue(Complex<T> value, int index) {
            if (im == null) {
                // Without imaginary storage, only values with no imaginary part can be written.
                if(!value.IsReal)
                    throw new ComponentReadOnlyException();
                re.SetValue(value.Re, index);
            }
            else {
                re.SetValue(value.Re, index);
                im.SetValue(value.Im, index);
            }
        }

        /// <summary>
        /// Ensures that all elements are copy-on-write.
        /// </summary>
        public override void CloneData() {
            re.CloneData();
            if (im != null)
                im.CloneData();
        }

        /// <summary>
        /// Sets every element of the vector to the specified value.
        /// </summary>
        /// <param name="value">The value to set the element to.</param>
        /// <returns>This instance of the <see cref="Vector{T}"/> class.</returns>
        /// <remarks>This operation is always performed in-place.
        /// </remarks>
        public override Vector<Complex<T>> SetValue(Complex<T> value) {
            if (im == null) {
                // Filling a purely real vector with a value that has an imaginary part throws, and
                // nothing is changed.
                if (!value.IsReal)
                    throw new ComponentReadOnlyException();
                re.SetValue(value.Re);
            }
            else {
                re.SetValue(value.Re);
                im.SetValue(value.Im);
            }
            return this;
        }
        #endregion

        /// <summary>
        /// Returns the real part of the complex vector as a vector.
        /// </summary>
        /// <returns>A <see cref="Vector{T}"/> holding the real parts of the elements.</returns>
        public Vector<T> GetRealPart() {
            // The real part is returned by reference, so changing it changes this vector.
            return re;
        }

        /// <summary>
        /// Gets the imaginary part of this instance of the <see cref="ComposedComplexVector{T}"/> class.
        /// </summary>
        /// <returns>A <see cref="Vector{T}"/> holding the imaginary parts of the elements.</returns>
        public Vector<T> GetImaginaryPart() {
            if (im == null)
                return Vector<T>.CreateConstant(Length, Operations<T>.Zero);
            else
                return im;
        }

        /// <summary>
        /// Conjugates the vector.
        /// </summary>
        /// <returns>This instance of the <see cref="Vector{T}"/> class.</returns>
        /// <remarks>
        /// <para>Conjugation is performed in-place; the original vector is modified.</para>
        /// </remarks>
        public override Vector<Complex<T>> ConjugateInPlace() {
            // A purely real vector is its own conjugate, so there is nothing to do.
            if (im != null) im.MultiplyInPlace(Operations<T>.MinusOne);
            return this;
        }

        /// <summary>
        /// Multiplies the vector by a scalar value.
        /// </summary>
        /// <param name="factor">The factor to multiply the vector by.</param>
        /// <returns>The scaled vector.</returns>
        /// <remarks>
        /// <para>Performing this operation in-place modifies the current instance.</para>
        /// </remarks>
        public override Vector<Complex<T>> MultiplyInPlace(Complex<T> factor) {
            // A real factor scales each part directly. A complex factor mixes the parts, so the
            // base method is used.
            if (factor.IsReal) {
                re.MultiplyInPlace(factor.Re);
                if (im != null)
                    im.MultiplyInPlace(factor.Re);
                return this;
            }
            else
                return base.MultiplyInPlace(factor);
        }

        /// <summary>
        /// Returns the index of the first element that has the largest absolute value.
        /// </summary>
        /// <returns>The index of the first element that has the largest absolute value.</returns>
        public override int AbsoluteMaxIndex() {
            // With no imaginary part, |z| = |re|, so the faster real search gives the same index.
            if (im == null)
                return re.AbsoluteMaxIndex();
            else
                return base.AbsoluteMaxIndex();
        }

        /// <summary>
        /// Returns the index of the first element that has the smallest absolute value.
        /// </summary>
        /// <returns>The index of the first element that has the smallest absolute value.</returns>
        public override int AbsoluteMinIndex() {
            if (im == null)
                return re.AbsoluteMinIndex();
            else
                return base.AbsoluteMinIndex();
        }

        #region Other methods
        /// <summary>
        /// Returns a portion of the vector.
        /// </summary>
        /// <param name="startIndex">The index of the first element of the requested vector.</param>
        /// <param name="endIndex">The index of the last element of the requested vector.</param>
        /// <param name="stride">The step size used.</param>
        /// <param name="intent">Specifies the extent of changes to the returned vector.</param>
        /// <returns>A <see cref="Vector{T}"/> that references the
        /// underlying vector. This means that
        /// changes made to the elements of the subvector are also applied to the corresponding
        /// elements of the original vector.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startIndex"/> is less than zero or greater than the length of the vector.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="endIndex"/> is less than zero or greater than the length of the vector.
        /// </exception>
        public override Vector<Complex<T>> GetSubvector(int startIndex, int endIndex, int stride, Intent intent) {
            // These checks accept an index equal to Length; the parts' own subvector methods
            // decide further bounds.
            if (startIndex < 0 || startIndex > Length)
                throw new ArgumentOutOfRangeException("startIndex");
            if (endIndex > Length || endIndex < 0)
                throw new ArgumentOutOfRangeException("endIndex");

            if (im == null)
                return new ComposedComplexVector<T>(re.GetSubvector(startIndex, endIndex, stride, intent), null);
            else
                return new ComposedComplexVector<T>(re.GetSubvector(startIndex, endIndex, stride, intent),
                    im.GetSubvector(startIndex, endIndex, stride, intent));
        }
        #endregion

        #region Converting or exporting
        object ICloneable.Clone() {
            return Clone();
        }

        /// <summary>
        /// Creates a true copy of this vector.
        /// </summary>
        /// <param name="method">A value that specifies whether the clone has all its
        /// elements cloned, has a copy of the original data, or has only the structure of the original,
        /// and is default-initialized.</param>
        /// <returns>A copy of this vector.</returns>
        public override Vector<Complex<T>> Clone(CloningMethod method) {
            // The parts are cloned with their default method, and the method argument is not
            // consulted.
            if (im == null)
                return new ComposedComplexVector<T>(re.Clone(), null);
            else
                return new ComposedComplexVector<T>(re.Clone(), im.Clone());
        }
        #endregion
        #endregion

        #region Serialization
        /// <summary>
        /// Populates a <see cref="SerializationInfo" /> with the data needed to serialize the vector.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination <see cref="StreamingContext" /> for this serialization.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="info" /> is <see langword="null" />.</exception>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
            // These keys must match the names read in the serialization constructor.
            info.AddValue("realPart", re, typeof(Vector<T>));
            info.AddValue("imaginaryPart", im, typeof(Vector<T>));
        }
        #endregion
    }
}
