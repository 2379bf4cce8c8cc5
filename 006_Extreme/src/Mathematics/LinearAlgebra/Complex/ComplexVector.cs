using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Extreme.Mathematics;
using Extreme.Mathematics.SignalProcessing;
using System.Runtime.Serialization;
using System.Text;
using System.Security.Permissions;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a vector with complex double precision floating point numbers.
    /// </summary>
    [DebuggerDisplay("{GetType().Name}, Length={Length}")]
    [DebuggerTypeProxy(typeof(VectorProxy))]
    public abstract class ComplexVector : ICloneable, IFormattable, IList<DoubleComplex>
    {
        #region Internal fields

        internal Int32 length;

        #endregion Internal fields

        #region Internal methods

        /// <summary>
        /// When implemented in a derived class, returns the value of the vector's component at the specified index.
        /// </summary>
        public abstract DoubleComplex GetValue(int index);

        /// <summary>
        /// When implemented in a derived class, sets the value of the vector's component at the specified index to
        /// the specified value.
        /// </summary>
        public abstract void SetValue(DoubleComplex value, int index);

        /// <summary>
        /// Appends the string representation of the vector to the given string builder.
        /// </summary>
        /// <param name="sb">StringBuilder to append to.</param>
        protected internal virtual void ToStringInternal(StringBuilder sb, string format, IFormatProvider formatProvider)
        {
            sb.Append('[');
            for (int i = 0; i < length; i++)
            {
                // Components are separated by commas with no space, inside square brackets.
                if (i > 0) sb.Append(',');
                sb.Append(this[i].ToString(format, formatProvider));
            }
            sb.Append(']');
        }

        #endregion Internal methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexVector"/> class.
        /// </summary>
        protected ComplexVector(Int32 length)
        {
            // License.Verify runs before the length is stored, so any vector that is built throws
            // at this point if it fails.
            License.Verify();
            this.length = length;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexVector"/> class.
        /// </summary>
        /// <param name="info">Deserialization information</param>
        /// <param name="context">Deserialization context</param>
        protected ComplexVector(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                ThrowException.ArgumentNull("info");
            // Only the length is stored at this level; derived classes must restore their own
            // components.
            length = info.GetInt32("length");
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Returns the components of this vector as double precision floating point numbers.
        /// </summary>
        public virtual DoubleComplex[] GetComponents()
        {
            // The components are copied into a new general vector first, so the array that is
            // returned is not this vector's storage.
            return ToGeneralVector().data;
        }

        #endregion Public methods

        #region Public properties

        /// <summary>
        /// Gets the length of the vector.
        /// </summary>
        public Int32 Length { get { return length; } }

        /// <summary>
        /// Gets the vector of phase components from the complex numbers.
        /// </summary>
        /// <remarks>Each component is defined as the <see cref="DoubleComplex.Argument"/> property of the
        /// corresponding component of the original vector.
        /// </remarks>
        public GeneralVector GetPhase()
        {
            GeneralVector result = new GeneralVector(length);
            for (Int32 i = 0; i < length; i++)
                result.data[i] = GetValue(i).Argument;
            return result;
        }

        /// <summary>
        /// Gets the vector of amplitude components from the complex numbers.
        /// </summary>
        /// <remarks>Each component is defined as the <see cref="DoubleComplex.Modulus"/> property of the
        /// corresponding component of the original vector.
        /// </remarks>
        public GeneralVector GetAmplitude()
        {
            GeneralVector result = new GeneralVector(length);
            for (Int32 i = 0; i < length; i++)
                result.data[i] = GetValue(i).Modulus;
            return result;
        }

        /// <summary>
        /// Determines whether the specified component is writable.
        /// </summary>
        /// <param name="index">Index of the component to test.</param>
        /// <remarks>If this method is called on a component that does not exist, it returns
        /// <b>false</b>.</remarks>
        public virtual bool IsComponentWritable(Int32 index)
        {
            // Indices out of range report false here instead of throwing, unlike the indexer.
            if (index < 0 || index >= length)
                return false;
            try
            {
                // Writability is probed by writing a component's own value back; a read-only
                // component throws ComponentReadOnlyException, and the value is otherwise left
                // unchanged.
                this[index] = this[index];
            }
            catch (ComponentReadOnlyException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the value of the component at the specified index.
        /// </summary>
        /// <value>The value of the component at the specified index.</value>
        public DoubleComplex this[Int32 index]
        {
            get
            {
                if (index < 0 || index >= length) ThrowException.ArgumentOutOfRange("index");
                return GetValue(index);
            }
            set
            {
                if (index < 0 || index >= length) ThrowException.ArgumentOutOfRange("index");
                SetValue(value, index);
            }
        }

        /// <summary>
        /// Gets the subvector specified by the given range.
        /// </summary>
        public ComplexVector this[Range range]
        {
            get { return GetSubvector(range); }
            set
            {
                if (value == null)
                    ThrowException.ArgumentNull("value");

                // The target subvector is checked first so a length mismatch is reported before
                // any component is overwritten. GetSubvector is called again for the copy, so the
                // target is a fresh view of the same range.
                ComplexVector v = GetSubvector(range);
                if (v.Length != value.Length)
                    ThrowException.LengthMismatch("range");
                value.CopyTo(GetSubvector(range));
            }
        }
        #endregion Public properties

        #region Cloning and copying

        /// <summary>
        /// When implemented in a derived class, copies the data from the underlying storage to
        /// a new structure.
        /// </summary>
        public virtual void CloneData()
        {
            ThrowException.InvalidOperation();
        }

        /// <summary>
        /// Creates a shallow copy of the vector that shares the underlying storage.
        /// </summary>
        /// <returns>The constructed shallow copy.</returns>
        public ComplexVector ShallowCopy()
        {
            // MemberwiseClone copies the field references, so the copy shares its storage with
            // this vector.
            return (ComplexVector)MemberwiseClone();
        }

        /// <summary>
        /// Copies the components of the vector to another vector, beginning at the specified index in the
        /// target vector.
        /// </summary>
        /// <param name="vector">Vector to copy to.</param>
        /// <param name="index">Index in the target vector where copying starts.</param>
        /// <returns>The target vector.</returns>
        public virtual ComplexVector CopyTo(ComplexVector vector, Int32 index)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            if (index < 0)
                ThrowException.ArgumentOutOfRange("index");

            // The target must hold length components from index on. Example: copying 3 components
            // to index 2 needs a target of length at least 5.
            if (index + length > vector.length)
                throw Vector.NotLongEnough("vector");

            for (Int32 i = 0; i < length; i++)
                vector.SetValue(GetValue(i), i + index);
            return vector;
        }

        /// <summary>
        /// Copies the components of the vector to the specified vector.
        /// </summary>
        /// <param name="vector">Vector to copy to.</param>
        public ComplexVector CopyTo(ComplexVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            return CopyTo(vector, 0);
        }

        /// <summary>
        /// Copies the components of the vector to another array.
        /// </summary>
        /// <param name="array">Array to copy to.</param>
        public virtual void CopyTo(DoubleComplex[] array)
        {
            if (array == null)
                ThrowException.ArgumentNull("array");

            if (length > array.Length)
                throw Vector.NotLongEnough("array");

            for (Int32 i = 0; i < length; i++)
                array[i] = GetValue(i);
        }

        #endregion Cloning and copying

        #region Basic arithmetic

        /// <summary>
        /// Sets all components of the vector to the specified value.
        /// </summary>
        /// <param name="value">Value to be set and assigned to all components.</param>
        /// <returns>This vector.</returns>
        /// <remarks>
        /// <para>Setting any vector to zero using this method does not preserve any unwritable
        /// components it may contain.</para>
        /// </remarks>
        public virtual ComplexVector SetValue(DoubleComplex value)
        {
            for (Int32 i = 0; i < length; i++) SetValue(value, i);

            return this;
        }

        /// <summary>
        /// Sets all components of the vector to zero.
        /// </summary>
        /// <returns>This vector.</returns>
        /// <remarks>
        /// <para>Setting any vector to zero using this method does not preserve any unwritable
        /// components it may contain.</para>
        /// </remarks>
        public ComplexVector Zero()
        {
            return SetValue(DoubleComplex.Zero);
        }

        /// <summary>
        /// Swaps the two specified elements.
        /// </summary>
        /// <param name="index1">Index of first element to swap.</param>
        /// <param name="index2">Index of second element to swap.</param>
        public void SwapElements(Int32 index1, Int32 index2)
        {
            // Indices are not range-checked here, unlike the indexer, so invalid values go
            // straight to GetValue and SetValue.
            DoubleComplex temp = GetValue(index1);
            SetValue(GetValue(index2), index1);
            SetValue(temp, index2);
        }

        /// <summary>
        /// Adds the specified vector to this vector.
        /// </summary>
        /// <param name="vector">The vector to add.</param>
        /// <returns>This vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The two vectors do not have
        /// the same length.</exception>
        public ComplexVector Add(ComplexVector vector)
        {
            return this.Add(DoubleComplex.One, vector);
        }

        /// <summary>
        /// Multiplies the specified vector with a scalar and adds the result to this vector.
        /// </summary>
        /// <param name="factor">Scalar to multiply with.</param>
        /// <param name="vector">Vector to multiply with scalar and add.</param>
        /// <returns>This vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The two vectors do not have
        /// the same length.</exception>
        public virtual ComplexVector Add(DoubleComplex factor, ComplexVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            if (this.Length != vector.Length)
                ThrowException.LengthMismatch("vector");

            // A zero factor leaves this vector untouched. Factors of 1 and -1 take separate loops
            // that skip the complex multiplication.
            if (factor != 0)
            {
                if (factor == 1)
                {
                    for (Int32 i = 0; i < length; i++)
                        SetValue(GetValue(i) + vector.GetValue(i), i);
                }
                else if (factor == -1)
                {
                    for (Int32 i = 0; i < length; i++)
                        SetValue(GetValue(i) - vector.GetValue(i), i);
                }
                else
                {
                    for (Int32 i = 0; i < length; i++)
                        SetValue(GetValue(i) + factor * vector.GetValue(i), i);
                }
            }

            return this;
        }

        /// <summary>
        /// Multiplies a matrix with a vector and adds the result to this vector.
        /// </summary>
        /// <param name="matrix">Matrix factor to multiply.</param>
        /// <param name="vector">Vector factor to multiply.</param>
        /// <returns>This vector.</returns>
        /// <remarks>No distinction is made between row and column vectors. The vector length must
        /// equal the number of columns in the matrix, and the length of this vector must equal
        /// the number of rows.</remarks>
        /// <exception cref="ArgumentNullException">Either argument is a null reference
        /// (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The arguments' dimensions
        /// are not compatible.</exception>
        public ComplexVector Add(ComplexMatrix matrix, ComplexVector vector)
        {
            return this.Add(DoubleComplex.One, matrix, vector);
        }

        /// <summary>
        /// Multiplies a matrix with a vector, scales the result with a scalar, and adds the result
        /// to this vector.
        /// </summary>
        /// <param name="factor">Scalar constant by which the product of matrix and vector is scaled.</param>
        /// <param name="matrix">Matrix factor to multiply.</param>
        /// <param name="vector">Vector factor to multiply.</param>
        /// <returns>This vector.</returns>
        /// <remarks>No distinction is made between row and column vectors. The vector length must
        /// equal the number of columns in the matrix, and the length of this vector must equal
        /// the number of rows.</remarks>
        /// <exception cref="ArgumentNullException">Either argument is a null reference
        /// (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The arguments' dimensions
        /// are not compatible.</exception>
        public virtual ComplexVector Add(DoubleComplex factor, ComplexMatrix matrix, ComplexVector vector)
        {
            // The matrix is dereferenced without a null check, so a null matrix or vector gives a
            // NullReferenceException instead of ArgumentNullException.
            if (this.length != matrix.rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Length);

            if (matrix.columnCount != vector.length)
                throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);

            if (factor != 0)
            {
                if (factor == 1)
                {
                    Int32 i = 0;
                    // Accumulates the product column by column: each column of the matrix is added
                    // with the matching vector component as its weight, so this vector receives
                    // matrix times vector scaled by the factor.
                    foreach (ComplexVector vect in matrix.Columns)
                        Add(vector.GetValue(i++), vect);
                }
                else if (factor == -1)
                {
                    Int32 i = 0;
                    foreach (ComplexVector vect in matrix.Columns)
                        Add(-vector.GetValue(i++), vect);
                }
                else
                {
                    Int32 i = 0;
                    foreach (ComplexVector vect in matrix.Columns)
                        Add(factor * vector.GetValue(i++), vect);
                }
                
            }

            return this;
        }

        /// <summary>
        /// Subtracts the specified vector from this vector.
        /// </summary>
        /// <param name="vector">The vector to subtract.</param>
        /// <returns>This vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The two vectors do not have
        /// the same length.</exception>
        public ComplexVector Subtract(ComplexVector vector)
        {
            return this.Add(-DoubleComplex.One, vector);
        }

        /// <summary>
        /// Multiplies a matrix with a vector and subtracts the result from this vector.
        /// </summary>
        /// <param name="matrix">Matrix factor to multiply.</param>
        /// <param name="vector">Vector factor to multiply.</param>
        /// <returns>This vector.</returns>
        /// <remarks>No distinction is made between row and column vectors. The vector length must
        /// equal the number of columns in the matrix, and the length of this vector must equal
        /// the number of rows.</remarks>
        /// <exception cref="ArgumentNullException">Either argument is a null reference
        /// (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The arguments' dimensions
        /// are not compatible.</exception>
        public ComplexVector Subtract(ComplexMatrix matrix, ComplexVector vector)
        {
            return this.Add(-DoubleComplex.One, matrix, vector);
        }

        /// <summary>
        /// Returns a vector created by multiplying the components of two vectors
        /// of equal length.
        /// </summary>
        /// <param name="vector1">First vector factor to multiply.</param>
        /// <param name="vector2">Second vector factor to multiply.</param>
        /// <returns>A vector created by multiplying the components of the two
        /// specified vectors.</returns>
        /// <exception cref="ArgumentNullException">Either argument is a null reference
        /// (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The arguments' lengths
        /// are not the same.</exception>
        public static ComplexVector ComponentwiseMultiply(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");

            if (vector1.Length != vector2.Length)
                ThrowException.LengthMismatch("vector1", "vector2");

            // The first vector is cloned so the static operation leaves both arguments unchanged;
            // the in-place multiply then works on the copy.
            ComplexVector result = vector1.Clone(CloningMethod.NonzeroComponentsWritable);
            return result.ComponentwiseMultiply(vector2);
        }

        /// <summary>
        /// Returns a vector created by multiplying the conjugates of the components of one vector
        /// with the components of another vector of equal length.
        /// </summary>
        /// <param name="vector1">Vector whose conjugated components are multiplied.</param>
        /// <param name="vector2">Second vector factor to multiply.</param>
        /// <returns>A vector created by multiplying the corresponding components of the conjugate
        /// of the first vector and the second vector.</returns>
        /// <exception cref="ArgumentNullException">Either argument is a null reference
        /// (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The arguments' lengths
        /// are not the same.</exception>
        public static ComplexVector ComponentwiseConjugateMultiply(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");

            if (vector1.Length != vector2.Length)
                ThrowException.LengthMismatch("vector1", "vector2");

            // Conjugate returns a new vector, so vector1 itself is never modified.
            ComplexVector temp = vector1.Conjugate();
            return temp.ComponentwiseMultiply(vector2);
        }

        /// <summary>
        /// Returns a vector created by dividing the components of one vectors with
        /// components of another.
        /// </summary>
        /// <param name="vector1">Vector of dividends (numerators).</param>
        /// <param name="vector2">Vector of divisors (denominators).</param>
        /// <returns>A vector created by dividing the corresponding components of the two
        /// specified vectors.</returns>
        /// <exception cref="ArgumentNullException">Either argument is a null reference
        /// (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The arguments' lengths
        /// are not the same.</exception>
        public static ComplexVector ComponentwiseDivide(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");

            if (vector1.Length != vector2.Length)
                ThrowException.LengthMismatch("vector1", "vector2");
                
            ComplexVector result = vector1.Clone(CloningMethod.NonzeroComponentsWritable);
            return result.ComponentwiseDivide(vector2);
        }

        /// <summary>
        /// Multiplies each element of this vector with the corresponding
        /// element of the specified vector.
        /// </summary>
        /// <returns>This vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The two vectors do not have
        /// the same length.</exception>
        public virtual ComplexVector ComponentwiseMultiply(ComplexVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            if (length != vector.length)
                ThrowException.LengthMismatch("vector");

            for (Int32 i = 0; i < length; i++)
                SetValue(GetValue(i) * vector.GetValue(i), i);

            return this;
        }

        /// <summary>
        /// Divides each element of this vector with the corresponding
        /// element of the specified vector.
        /// </summary>
        /// <returns>This vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The two vectors do not have
        /// the same length.</exception>
        public virtual ComplexVector ComponentwiseDivide(ComplexVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            if (length != vector.length)
                ThrowException.LengthMismatch("vector");

            for (Int32 i = 0; i < length; i++)
                SetValue(GetValue(i) / vector.GetValue(i), i);

            return this;
        }

        /// <summary>
        /// Multiplies each element of this vector with the specified scalar value.
        /// </summary>
        /// <param name="factor">Scalar to multiply with all vector entries.</param>
        /// <returns>This vector.</returns>
        public virtual ComplexVector Multiply(DoubleComplex factor)
        {
            if (length > 0)
                for (Int32 i = 0; i < length; i++)
                    SetValue(GetValue(i) * factor, i);
            return this;
        }

        /// <summary>
        /// Multiplies the vector with a matrix, and overwrites this vector with the result.
        /// </summary>
        /// <param name="matrix">Matrix that stands on the left 
        /// of vector in the multiplication.</param>
        /// <returns>This vector.</returns>
        /// <remarks>
        /// <para>No distinction is made between row and column vectors. The matrix must be
        /// square, and the length must equal the number of columns in the matrix.</para>
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The dimensions don't
        /// match.</exception>
        public ComplexVector Multiply(ComplexMatrix matrix)
        {
            return this.Multiply(matrix, MatrixOperationSide.Left);
        }

        /// <summary>
        /// Multiplies the vector with a matrix, and overwrites this vector with the result.
        /// </summary>
        /// <param name="matrix">Matrix that stands either on the left or right 
        /// of vector in the multiplication, as specified by the <paramref name="side"/>
        /// parameter.</param>
        /// <param name="side">Determination on where on which side of the vector to place
        /// the matrix in multiplication.</param>
        /// <returns>This vector.</returns>
        /// <remarks>
        /// <para>No distinction is made between row and column vectors. The matrix must be
        /// square, and the length must equal the number of columns in the matrix.</para>
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The dimensions don't
        /// match.</exception>
        public virtual ComplexVector Multiply(ComplexMatrix matrix, MatrixOperationSide side)
        {
            // Only square matrices are accepted, so that the result has the same length as this
            // vector and can overwrite it in place.
            if (matrix.rowCount != matrix.columnCount)
                throw Matrix.NotSquareException("matrix");

            if (this.length != matrix.columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Length);

            // Keep a copy of the original vector, since this vector is overwritten
            ComplexVector factor = this.Clone();

            // Compute dot products of the rows or columns with the original vector
            Int32 i = 0;
            // With the matrix on the left each row is dotted with the vector; on the right each
            // column is used. DotProduct conjugates the row or column, so it is conjugated first.
            if (side == MatrixOperationSide.Left)
                foreach (ComplexVector vect in matrix.Rows)
                    SetValue(vect.Conjugate().DotProduct(factor), i++);
            else
                foreach (ComplexVector vect in matrix.Columns)
                    SetValue(vect.Conjugate().DotProduct(factor), i++);

            return this;
        }

        #endregion Basic arithmetic

        #region Special operations

        /// <summary>
        /// Computes the dot product of this vector with a specified vector.
        /// </summary>
        /// <param name="vector">Vector of equal length to this vector.</param>
        /// <returns>The dot product of the two vectors.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The vectors do not have the
        /// same length.</exception>
        public virtual DoubleComplex DotProduct(ComplexVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            if (length != vector.length)
                ThrowException.LengthMismatch("vector");

            DoubleComplex result = DoubleComplex.Zero;

            for (Int32 i = 0; i < length; i++)
                result += GetValue(i).Conjugate() * vector.GetValue(i);

            return result;
        }

        /// <summary>
        /// Calculates the conjugate of this vector, overwriting this vector with the result.
        /// </summary>
        /// <returns>This vector.</returns>
        public virtual ComplexVector ToConjugate()
        {
            for (Int32 i = 0; i < length; i++)
                SetValue(GetValue(i).Conjugate(), i);
            return this;
        }

        /// <summary>
        /// Calculates the conjugate of this vector.
        /// </summary>
        /// <returns>The conjugate of this vector.</returns>
        public ComplexVector Conjugate()
        {
            return this.Clone().ToConjugate();
        }

        /// <summary>
        /// Calculates the vector of real parts of the components of this complex vector.
        /// </summary>
        /// <returns>The vector of real parts of the components of this complex vector.</returns>
        public virtual Vector GetRealPart()
        {
            GeneralVector result = new GeneralVector(length);
            for (Int32 i = 0; i < length; i++)
                result.SetValue(GetValue(i).Re, i);
            return result;
        }

        /// <summary>
        /// Calculates the vector of imaginary parts of the components of this complex vector.
        /// </summary>
        /// <returns>The vector of imaginary parts of the components of this complex vector.</returns>
        public virtual Vector GetImaginaryPart()
        {
            GeneralVector result = new GeneralVector(length);
            for (Int32 i = 0; i < length; i++)
                result.SetValue(GetValue(i).Im, i);
            return result;
        }

        /// <summary>
        /// Calculates the square of the Euclidean norm.
        /// </summary>
        public double NormSquared()
        {
            // This squares the result of the square root from Norm, so it can differ from the
            // exact sum of squared moduli in the last bits.
            double x = Norm(); return x * x;
        }

        /// <summary>
        /// Normalizes the vector according to the Euclidean norm, and overwrites
        /// the original vector.
        /// </summary>
        /// <returns>The vector divided by its Euclidean norm.</returns>
        /// <remarks>This method leaves the vector unchanged if the norm is zero,
        /// that is, if the vector is a zero vector.</remarks>
        public ComplexVector Normalize()
        {
            double norm = this.Norm();
            // A zero vector is returned unchanged, avoiding a division by zero that would fill
            // every component with NaN.
            if (norm == 0)
                return this;
            
            return this.Multiply(DoubleComplex.One / norm);
        }

        /// <summary>
        /// Calculates the Euclidean (&#x2113;<sup>2</sup>) norm of the vector.
        /// </summary>
        /// <returns>The square root of the sum of the squares of the vector's 
        ///          absolute components.</returns>
        public virtual double Norm()
        {
            return this.NormInternal(2);
        }

        /// <summary>
        /// Returns the p-norm of the vector.
        /// </summary>
        /// <param name="order">The order (p).</param>
        /// <returns>The p-norm.</returns>
        /// <remarks>If <paramref name="order"/> is 1, the computation is the same as
        /// that of the <see cref="OneNorm"/> method; for 2, as in the <see cref="Norm()"/>
        /// method.</remarks>
        public double Norm(Int32 order)
        {
            // Order 0 is taken to mean the number of components, not a sum of powers.
            if (order == 0)
                return this.Length;
            if (order == 1)
                return this.OneNorm();
            if (order == 2)
                return this.Norm();
            return this.NormInternal(order);
        }

        /// <summary>
        /// Returns the p-norm of the vector.
        /// </summary>
        /// <param name="order">The order (p).</param>
        /// <returns>The p-norm.</returns>
        /// <remarks>If <paramref name="order"/> is 1, the computation is the same as
        /// that of the <see cref="OneNorm"/> method; for 2, as in the <see cref="Norm()"/>
        /// method. When the order is <b>Double.PositiveInfinity</b>, the result it the same
        /// as with the <see cref="AbsoluteMax"/> method. When the order is <b>Double.NegativeInfinity</b>,
        /// the result is the same as with the <see cref="AbsoluteMin"/> method.</remarks>
        public double Norm(Double order)
        {
            if (order == 0)
                return this.Length;
            if (order == 1)
                return this.OneNorm();
            if (order == 2)
                return this.Norm();
            if (double.IsPositiveInfinity(order))
                return this.AbsoluteMax();
            if (double.IsNegativeInfinity(order))
                return this.AbsoluteMin();
            return this.NormInternal(order);
        }

        /// <summary>
        /// Returns the p-norm of the vector.
        /// </summary>
        /// <param name="order">The order (p).</param>
        /// <returns>The p-norm.</returns>
        protected virtual double NormInternal(Int32 order)
        {
            double result = 0;

            // For order 2 the squared modulus is summed directly, avoiding a square root inside
            // Modulus followed by raising it to the second power.
            if (order == 2)
            {
                for (Int32 i = 0; i < length; i++)
                {
                    DoubleComplex value = GetValue(i);
                    result += value.ModulusSquared;
                }
            }
            else
            {
                for (Int32 i = 0; i < length; i++)
                    result += ElementaryFunctions.Pow(GetValue(i).Modulus, order);
            }
            // Negative orders are passed straight to Pow, so a zero component gives an infinite
            // sum and a result of zero.
            return Math.Pow(result, 1.0 / order);
        }

        /// <summary>
        /// Returns the p-norm of the vector.
        /// </summary>
        /// <param name="order">The order (p).</param>
        /// <returns>The p-norm.</returns>
        protected virtual double NormInternal(Double order)
        {
            double result = 0;

            if (order == 2)
            {
                for (Int32 i = 0; i < length; i++)
                    result += GetValue(i).ModulusSquared;
            }
            else
            {
                for (Int32 i = 0; i < length; i++)
                    result += Math.Pow(GetValue(i).Modulus, order);
            }

            return Math.Pow(result, 1.0 / order);
        }

        /// <summary>
        /// Calculates the 1-norm (Taxi-cab norm) of the vector.
        /// </summary>
        /// <returns>The sum of the absolute components.</returns>
        public virtual double OneNorm()
        {
            double result = 0;
            for (Int32 i = 0; i < length; i++)
                result += GetValue(i).Modulus;
            return result;
        }

        /// <summary>
        /// Returns the largest absolute value of the components of the vector. 
        /// </summary>
        /// <returns>The largest absolute value of a component in the vector.</returns>
        public virtual double AbsoluteMax()
        {
            // The first component is read before the loop, so an empty vector throws here. This
            // method reads through the indexer, while AbsoluteMin and the index methods call
            // GetValue directly.
            DoubleComplex x = this[0];
            double maxValue = x.Modulus;
            for (Int32 i = 1; i < length; i++)
            {
                DoubleComplex y = GetValue(i);
                if (y.Modulus > maxValue) 
                    maxValue = GetValue(i).Modulus;
            }
            return maxValue;
        }

        /// <summary>
        /// Returns the smallest absolute value of the components of the vector. 
        /// </summary>
        /// <returns>The smallest absolute value of a component in the vector.</returns>
        public virtual double AbsoluteMin()
        {
            DoubleComplex x = GetValue(0);
            double minValue = x.Modulus;
            for (Int32 i = 1; i < length; i++)
            {
                DoubleComplex y = GetValue(i);
                if (y.Modulus < minValue) 
                    minValue = GetValue(i).Modulus;
            }
            return minValue;
        }

        /// <summary>
        /// Returns the index of the component of the vector that has the largest 
        /// absolute value. 
        /// </summary>
        /// <returns>The index of the component with largest absolute value in the vector.</returns>
        public virtual Int32 AbsoluteMaxIndex()
        {
            Int32 maxIndex = 0;
            DoubleComplex x = GetValue(0);
            double maxValue = x.Modulus;
            for (Int32 i = 1; i < length; i++)
            {
                DoubleComplex y = GetValue(i);
                // Only a strictly greater modulus replaces the current one, so ties resolve to the
                // lowest index.
                if (y.Modulus > maxValue)
                {
                    maxValue = GetValue(i).Modulus;
                    maxIndex = i;
                }
            }
            return maxIndex;
        }

        /// <summary>
        /// Returns the index of the component of the vector that has the smallest 
        /// absolute value. 
        /// </summary>
        /// <returns>The index of the component with smallest absolute value in the vector.</returns>
        public virtual Int32 AbsoluteMinIndex()
        {
            Int32 minIndex = 0;
            DoubleComplex x = GetValue(0);
            double minValue = x.Modulus;
            for (Int32 i = 1; i < length; i++)
            {
                DoubleComplex y = GetValue(i);
                if (y.Modulus < minValue)
                {
                    minValue = GetValue(i).Modulus;
                    minIndex = i;
                }
            }
            return minIndex;
        }

        /// <summary>
        /// Returns a subvector specified by a range.
        /// </summary>
        /// <param name="range">Range specification identifying which part of the vector to
        /// return.</param>
        /// <returns>Subvector specified by range.</returns>
        public ComplexVector GetSubvector(Range range)
        {
            // Range.All is expanded to the whole vector, 0 through length - 1, with stride 1.
            if (range == Range.All)
                range = new Range(0, length - 1, 1);

            return GetSubvector(range.StartIndex, range.EndIndex, range.Stride);
        }

        /// <summary>
        /// Gets a subvector specified by start and end index.
        /// </summary>
        /// <param name="startIndex">Index of first component to include in subvector.</param>
        /// <param name="endIndex">Index of last component to include in subvector.</param>
        /// <returns>Subvector with lenght <c>-startIndex+endIndex+1</c>.</returns>
        /// <remarks>
        /// <para>For a stride parameter, see <see cref="GetSubvector(Int32, Int32, Int32)"/>.</para>
        /// </remarks>
        public ComplexVector GetSubvector(Int32 startIndex, Int32 endIndex)
        {
            return this.GetSubvector(startIndex, endIndex, 1);
        }

        /// <summary>
        /// Returns a subvector starting from a specified index, ending at a
        /// specified index and employing a specified stride.
        /// </summary>
        /// <param name="startIndex">Index of the first component to include.</param>
        /// <param name="endIndex">Index of the last component to include.</param>
        /// <param name="stride">Stride (how often to be sample a component).</param>
        public virtual ComplexVector GetSubvector(Int32 startIndex, Int32 endIndex, Int32 stride)
        {
            // The returned view refers to this vector's components and does not copy them, so
            // writes through the view change this vector.
            return new ComplexVectorView(this, startIndex, endIndex, stride, false);
        }

        /// <summary>
        /// Applies a function to each component of this vector and overwrites the components of
        /// this vector with the return value of the function.
        /// </summary>
        /// <param name="function">The function to apply.</param>
        /// <returns>This vector.</returns>
        public virtual ComplexVector Apply(ComplexFunction function)
        {
            if (function == null)
                ThrowException.ArgumentNull("function");

            for (Int32 i = 0; i < length; i++)
                SetValue(function(GetValue(i)), i);
            return this;
        }

        /// <summary>
        /// Applies a function to each component of a vector.
        /// </summary>
        /// <param name="function">The function to apply.</param>
        /// <param name="vector">The vector to apply the function to.</param>
        /// <returns>The vector which results by applying the function to each component of the original vector.</returns>
        public static ComplexVector Apply(ComplexFunction function, ComplexVector vector)
        {
            if (function == null)
                ThrowException.ArgumentNull("function");
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            ComplexVector result = vector.Clone();
            return result.Apply(function);
        }

        /// <summary>
        /// Returns a text representation of the vector.
        /// </summary>
        /// <returns>The vector's components separated by commas and enclosed in square brackets.</returns>
        public override string ToString()
        {
            return ToString(null, null);
        }

        /// <summary>
        /// Returns a text representation of the vector using the specified number formatting.
        /// </summary>
        /// <param name="format">A standard or custom numeric format string.</param>
        public string ToString(string format)
        {
            return ToString(format, null);
        }

        /// <summary>
        /// Returns a text representation of the vector using the specified number formatting
        /// and format provider.
        /// </summary>
        /// <param name="format">A standard or custom numeric format string.</param>
        /// <param name="formatProvider">Custom number formatting provider.</param>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // The builder starts with about five characters per component, a first estimate that
            // grows when the text is longer.
            StringBuilder sb = new StringBuilder(this.Length * 5);
            this.ToStringInternal(sb, format, formatProvider);
            return sb.ToString();
        }

        #endregion Special operations

        #region Static methods

        /// <summary>
        /// Swaps the components of two specified vectors.
        /// </summary>
        public static void Swap(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");

            if (vector2.length != vector1.length)
                ThrowException.LengthMismatch("vector1", "vector2");

            for (Int32 i = 0; i < vector1.length; i++)
            {
                DoubleComplex temp = vector1.GetValue(i);
                vector1.SetValue(vector2.GetValue(i), i);
                vector2.SetValue(temp, i);
            }
        }

        /// <summary>
        /// Returns the <see cref="DotProduct(ComplexVector)"/> of the two specified vectors.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="vector1"/> or
        /// <paramref name="vector2"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException"><paramref name="vector1"/> and
        /// <paramref name="vector2"/> are not of equal lenght.</exception>
        public static DoubleComplex DotProduct(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");

            if (vector1.Length != vector2.Length)
                ThrowException.LengthMismatch("vector1", "vector2");

            return vector1.DotProduct(vector2);
        }

        /// <summary>
        /// Computes the discrete Fourier transform of a complex vector.
        /// </summary>
        /// <param name="vector">The complex sequence that is to be transformed.</param>
        /// <returns>The discrete Fourier transform computed from the complex sequence.</returns>
        public static ComplexGeneralVector FourierTransform(ComplexVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            ComplexGeneralVector result = new ComplexGeneralVector(vector.Length);
            // The Fft is disposed as soon as the transform ends, so the result must be written
            // into a separately allocated vector.
            using (Fft transformer = FftProvider.Current.Create1DComplexFft(vector.Length))
            {
                transformer.ForwardTransform(vector, result);
            }

            return result;
        }

        /// <summary>
        /// Computes the inverse Fourier transform of a complex vector.
        /// </summary>
        /// <param name="vector">The complex sequence that is to be transformed.</param>
        /// <returns>The inverse Fourier transform computed from the complex sequence.</returns>
        public static ComplexGeneralVector InverseFourierTransform(ComplexGeneralVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            ComplexGeneralVector result = new ComplexGeneralVector(vector.Length);
            using (Fft transformer = FftProvider.Current.Create1DComplexFft(vector.Length))
            {
                transformer.BackwardTransform(vector, result);
            }

            // The backward transform is scaled by 1/n here so that a forward transform followed by
            // this one returns the original sequence.
            result.Multiply(1.0 / vector.Length);
            return result;
        }

        /// <summary>
        /// Returns the smallest integer no less than n whose only prime factors are 2, 3 and 5.
        /// Example: 7 becomes 8 and 11 becomes 12. The loop requires n to be positive, because for
        /// zero the division by 2 never ends.
        /// </summary>
        private static Int32 NextFastSize(Int32 n)
        {
            bool isOkay = false;
            while (!isOkay)
            {
                Int32 test = n;

                // Strip every factor of 2, 3 and 5; anything left above 1 is another prime factor,
                // so n is incremented and tested again.
                while (test % 2 == 0)
                    test /= 2;
                while (test % 3 == 0)
                    test /= 3;
                while (test % 5 == 0)
                    test /= 5;

                if (test > 1)
                    n = n + 1;
                else
                    isOkay = true;
            }
            return n;
        }

        /// <summary>
        /// Computes the convolution of two complex vectors.
        /// </summary>
        /// <param name="vector1">First sequence to convolute.</param>
        /// <param name="vector2">Second sequence to convolute.</param>
        /// <exception cref="ArgumentNullException"><paramref name="vector1"/> or
        /// <paramref name="vector2"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <returns>The convolution of the two specified vectors.</returns>
        public static ComplexGeneralVector Convolution(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");

            // An empty argument yields a zero vector as long as the other argument, not an empty
            // result.
            if (vector1.Length == 0)
                return new ComplexGeneralVector(vector2.Length);

            if (vector2.Length == 0)
                return new ComplexGeneralVector(vector1.Length);

            // A single-component argument is only a scaling, so no transform is needed and the
            // result has the other argument's length, which equals n1 + n2 - 1.
            if (vector1.Length == 1)
                return (ComplexGeneralVector)vector2.ToGeneralVector().Multiply(vector1[0]);

            if (vector2.Length == 1)
                return (ComplexGeneralVector)vector1.ToGeneralVector().Multiply(vector2[0]);

            // The padded length is twice a 2-3-5-smooth size no smaller than half the combined
            // length, so it always covers the full linear convolution length of n1 + n2 - 1 and
            // avoids circular wrap-around. Example: lengths 5 and 4 give (9 / 2) = 4, which is
            // already smooth, so the transform length is 8, enough for the 8 result components.
            Int32 fullResultLength = NextFastSize((vector1.Length + vector2.Length) / 2) * 2;
            ComplexGeneralVector temp1 = new ComplexGeneralVector(fullResultLength);
            ComplexGeneralVector temp2 = new ComplexGeneralVector(fullResultLength);
            using (Fft transformer = FftProvider.Current.Create1DComplexFft(fullResultLength))
            {
                transformer.InPlace = true;
                transformer.ForwardTransform(vector1, temp1);

                // When both arguments are the same object, the second forward transform would only
                // repeat the first, so the product is formed by squaring the first transform's
                // components.
                if (ReferenceEquals(vector1, vector2))
                {
                    // Same sequence twice: square the transform directly
                    for (Int32 i = 0; i < temp2.Length; i++)
                    {
                        DoubleComplex component = temp1.GetValue(i);
                        temp2.SetValue(component * component, i);
                    }
                }
                else
                {
                    transformer.ForwardTransform(vector2, temp2);
                    temp2.ComponentwiseMultiply(temp1);
                }

                // The backward transform is divided by the transform length afterwards, as in
                // InverseFourierTransform.
                transformer.BackwardTransform(temp2, temp1);
            }
            temp1.Multiply(1.0 / fullResultLength);

            // The linear convolution of lengths n1 and n2 has n1 + n2 - 1 components, so the end
            // index is n1 + n2 - 2; the padded tail beyond that is dropped. Example: lengths 5 and
            // 4 keep indices 0 through 7 of the transform length 8.
            return (ComplexGeneralVector)temp1.GetSubvector(0, vector1.Length + vector2.Length - 2);
        }
        #endregion Static methods

        #region Overloaded operators and type conversion

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns><c>true</c> if the specified <see cref="Object"/> is equal to 
        /// the current <see cref="Object"/>; otherwise, <c>false</c>.</returns>
        public override bool Equals(Object obj)
        {
            // Make sure that the passed object is a vector of the same type
            if (obj == null)
                return false;
            // Vectors of different runtime types are never equal, even when their components
            // match.
            if (this.GetType() != obj.GetType())
                return false;

            // Optimization if object is compared to itself
            if (object.ReferenceEquals(this, obj))
                return true;

            // Compare component by component
            ComplexVector objVector = (ComplexVector)obj;

            if (length != objVector.length)
                return false;

            for (Int32 i = 0; i < length; i++)
            {
                // Equality compares components exactly, so any rounding difference makes two
                // vectors unequal.
                if (GetValue(i) != objVector.GetValue(i))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Compares two instances to determine whether they are equal.
        /// </summary>
        /// <param name="vector1">The instance to compare.</param>
        /// <param name="vector2">The instance to compare.</param>
        /// <returns><c>true</c> if <paramref name="vector1"/> and <paramref name="vector2"/>
        /// are both null references (<b>Nothing</b> in Visual Basic) or if 
        /// <paramref name="vector1"/>.<see cref="Equals"/>(<paramref name="vector2"/>)
        /// returns <c>true</c>; otherwise, <c>false</c>.</returns>
        public static bool operator ==(ComplexVector vector1, ComplexVector vector2)
        {
            if (object.ReferenceEquals(vector1, null))
                return object.ReferenceEquals(vector2, null);

            return vector1.Equals(vector2);
        }

        /// <summary>
        /// Compares two instances to determine whether they are not equal.
        /// </summary>
        /// <param name="vector1">The instance to compare.</param>
        /// <param name="vector2">The instance to compare.</param>
        /// <returns>The negation of the result of evaluating the expression 
        /// <paramref name="vector1"/> <c>==</c> <paramref name="vector2"/>.</returns>
        public static bool operator !=(ComplexVector vector1, ComplexVector vector2)
        {
            return !(vector1 == vector2);
        }

        /// <summary>
        /// Returns the hash code of the vector. 
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        /// <remarks>The hash code of a vector is computed from 
        /// its length and the hash codes of its components.</remarks>
        public override Int32 GetHashCode()
        {
            // The hash starts from the length and XORs in each component's hash; equal components
            // at swapped positions give the same hash, which is consistent with Equals.
            Int32 result = length;
            for (Int32 i = 0; i < length; i++)
            {
                DoubleComplex component = GetValue(i);
                result ^= component.GetHashCode();
            }
            return result;
        }


        /// <summary>
        /// Adds two vectors to yield a new vector.
        /// </summary>
        /// <param name="vector1">First vector to add.</param>
        /// <param name="vector2">Second vector to add.</param>
        /// <returns>The sum of <paramref name="vector1"/> and <paramref name="vector2"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector1"/> or
        /// <paramref name="vector2"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The vectors do not have
        /// the same length.</exception>
        public static ComplexVector Add(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");

            if (vector1.Length != vector2.Length)
                ThrowException.LengthMismatch("vector1", "vector2");

            // ToGeneralVector gives a new dense copy, so the static Add and Subtract never modify
            // their arguments.
            ComplexGeneralVector result = vector1.ToGeneralVector();
            return result.Add(vector2);
        }

        /// <summary>
        /// Adds two vectors to yield a new vector.
        /// </summary>
        /// <param name="vector1">First vector to add.</param>
        /// <param name="vector2">Second vector to add.</param>
        /// <returns>The sum of <paramref name="vector1"/> and <paramref name="vector2"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector1"/> or
        /// <paramref name="vector2"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The vectors do not have
        /// the same length.</exception>
        public static ComplexVector operator +(ComplexVector vector1, ComplexVector vector2)
        {
            return Add(vector1, vector2);
        }

        /// <summary>
        /// Subtracts a vector from another vector to yield a new vector.
        /// </summary>
        /// <param name="vector1">Vector to be subtracted from.</param>
        /// <param name="vector2">Vector to be subtracted.</param>
        /// <returns>The difference of <paramref name="vector1"/> and <paramref name="vector2"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector1"/> or
        /// <paramref name="vector2"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The vectors do not have
        /// the same length.</exception>
        public static ComplexVector Subtract(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");

            if (vector1.length != vector2.length)
                ThrowException.LengthMismatch("vector1", "vector2");

            ComplexGeneralVector result = vector1.ToGeneralVector();
            return result.Subtract(vector2);
        }

        /// <summary>
        /// Negation of a vector.
        /// </summary>
        /// <param name="vector">Vector to negate.</param>
        /// <returns>The negation of <paramref name="vector"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        public static ComplexVector Negate(ComplexVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");
            return Multiply(-DoubleComplex.One, vector);
        }

        /// <summary>
        /// Subtracts a vector from another vector to yield a new vector.
        /// </summary>
        /// <param name="vector1">Vector to be subtracted from.</param>
        /// <param name="vector2">Vector to be subtracted.</param>
        /// <returns>The difference of <paramref name="vector1"/> and <paramref name="vector2"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector1"/> or
        /// <paramref name="vector2"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The vectors do not have
        /// the same length.</exception>
        public static ComplexVector operator -(ComplexVector vector1, ComplexVector vector2)
        {
            return Subtract(vector1, vector2);
        }

        /// <summary>
        /// Negation of a vector.
        /// </summary>
        /// <param name="vector">Vector to negate.</param>
        /// <returns>The negation of <paramref name="vector"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        public static ComplexVector operator -(ComplexVector vector)
        {
            return Negate(vector);
        }

        /// <summary>
        /// Multiplies a vector with a numeric factor.
        /// </summary>
        /// <param name="factor">Scalar to multiply.</param>
        /// <param name="vector">Vector to multiply.</param>
        /// <returns>The product of the scalar and the vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        public static ComplexVector Multiply(DoubleComplex factor, ComplexVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");
            ComplexVector result = vector.Clone(CloningMethod.NonzeroComponentsWritable);
            return result.Multiply(factor);
        }

        /// <summary>
        /// Multiplies a vector with a numeric factor.
        /// </summary>
        /// <param name="factor">Scalar to multiply.</param>
        /// <param name="vector">Vector to multiply.</param>
        /// <returns>The product of the scalar and the vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        public static ComplexVector operator *(DoubleComplex factor, ComplexVector vector)
        {
            return Multiply(factor, vector);
        }

        /// <summary>
        /// Multiplies a vector with a numeric factor.
        /// </summary>
        /// <param name="vector">Vector to multiply.</param>
        /// <param name="factor">Scalar to multiply.</param>
        /// <returns>The product of the scalar and the vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        public static ComplexVector operator *(ComplexVector vector, DoubleComplex factor)
        {
            return Multiply(factor, vector);
        }

        /// <summary>
        /// Divides a vector with a numeric factor.
        /// </summary>
        /// <param name="vector">Vector to divide.</param>
        /// <param name="factor">Scalar to divide.</param>
        /// <returns>The quotient of the vector and the scalar.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        public static ComplexVector Divide(ComplexVector vector, DoubleComplex factor)
        {
            // Division is done as multiplication by the reciprocal, so a zero factor turns the
            // components into infinite or NaN values instead of throwing.
            return Multiply(1.0 / factor, vector);
        }

        /// <summary>
        /// Divides a vector with a numeric factor.
        /// </summary>
        /// <param name="vector">Vector to divide.</param>
        /// <param name="factor">Scalar to divide.</param>
        /// <returns>The quotient of the vector and the scalar.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null
        /// reference (<b>Nothing</b> in Visual Basic).</exception>
        public static ComplexVector operator /(ComplexVector vector, DoubleComplex factor)
        {
            return Divide(vector, factor);
        }

        #endregion Overloaded operators and type conversion

        #region ICloneable Members

        Object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Creates a dense copy of the vector.
        /// </summary>
        /// <returns>The cloned copy.</returns>
        public ComplexVector Clone()
        {
            return Clone(CloningMethod.Exact);
        }

        #endregion

        #region Alternative cloning methods

        /// <summary>
        /// Copies a vector using the specified cloning method.
        /// </summary>
        /// <param name="method">Cloning method specification.</param>
        public virtual ComplexVector Clone(CloningMethod method)
        {
            return ToGeneralVector();
        }

        /// <summary>
        /// Returns a general complex vector with the same
        /// components as this vector.
        /// </summary>
        /// <returns>A general complex vector with the same
        /// components as this vector.</returns>
        public virtual ComplexGeneralVector ToGeneralVector()
        {
            ComplexGeneralVector newVector = new ComplexGeneralVector(length);
            for (Int32 i = 0; i < length; i++)
                 newVector.data[i] = GetValue(i);
            return newVector;
        }

        /// <summary>
        /// Returns this instance as a <see cref="ComplexGeneralVector"/>. By default, returns the
        /// result of calling <see cref="ToGeneralVector()"/>.
        /// </summary>
        public virtual ComplexGeneralVector AsGeneralVector()
        {
            return this.ToGeneralVector();
        }

        #endregion Alternative cloning methods

        #region Serialization

        /// <summary>
        ///  Populates a <see cref="SerializationInfo"/> with the data needed to serialize
        ///  the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                ThrowException.ArgumentNull("info");

            info.AddValue("length", this.length);
        }

        #endregion Serialization

        #region Implementation of ICollection<DoubleComplex>

        Int32 IList<DoubleComplex>.IndexOf(DoubleComplex item)
        {
            for (Int32 i = 0; i < length; i++)
                if (GetValue(i) == item)
                    return i;

            return -1;
        }

        void IList<DoubleComplex>.Insert(Int32 index, DoubleComplex item)
        {
            throw new NotSupportedException();
        }

        void IList<DoubleComplex>.RemoveAt(Int32 index)
        {
            throw new NotSupportedException();
        }

        void ICollection<DoubleComplex>.Add(DoubleComplex item)
        {
            throw new NotSupportedException();
        }

        void ICollection<DoubleComplex>.Clear()
        {
            throw new NotSupportedException();
        }

        Boolean ICollection<DoubleComplex>.Contains(DoubleComplex item)
        {
            for (Int32 i = 0; i < length; i++)
                if (GetValue(i) == item)
                    return true;

            return false;
        }

        void ICollection<DoubleComplex>.CopyTo(DoubleComplex[] array, Int32 arrayIndex)
        {
            // There is no null or bounds check here, so a short or null array fails with the
            // array's own exception.
            for (Int32 i = 0; i < length; i++)
                array[arrayIndex + i] = GetValue(i);
        }

        Int32 ICollection<DoubleComplex>.Count
        {
            get { return length; }
        }

        Boolean ICollection<DoubleComplex>.IsReadOnly
        {
            // The list is reported as writable even though Add, Insert, Remove and Clear always
            // throw NotSupportedException; only the components can be changed.
            get { return false; }
        }

        Boolean ICollection<DoubleComplex>.Remove(DoubleComplex item)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Implementation of IEnumerable<DoubleComplex>

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used 
        /// to iterate through the collection.
        /// </returns>
        public virtual IEnumerator<DoubleComplex> GetEnumerator()
        {
            return new ComplexVectorEnumerator(this);
        }

        #endregion

        #region Implementation of IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region Proxy class for debugger display

        private class VectorProxy
        {
            ComplexVector vector;

            public VectorProxy(ComplexVector vector)
            {
                this.vector = vector;
            }

            public Int32 Lenght
            {
                get { return vector.Length; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public DoubleComplex[] Components
            {
                get { return vector.GetComponents(); }
            }
        }

        #endregion

        /// <summary>
        /// This enumerator is a struct, so copies of it advance independently.
        /// </summary>
        private struct ComplexVectorEnumerator : IEnumerator<DoubleComplex>
        {
            private ComplexVector v;
            private Int32 index;

            public ComplexVectorEnumerator(ComplexVector vector)
            {
                this.v = vector;
                this.index = -1;
            }

            public void Reset()
            {
                this.index = -1;
            }

            public Boolean MoveNext()
            {
                index++;
                // The enumerator reads the length on each move, and v[index] goes through the
                // range-checked indexer.
                Boolean ok = index != v.length;
                return ok;
            }

            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            public DoubleComplex Current
            {
                get 
                {
                    try
                    {
                        return v[index];
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // An out-of-range index before the first MoveNext is reported as an
                        // enumeration that has not started; otherwise enumeration has finished.
                        if (index < 0)
                            throw Messages.EnumNotStartedException();

                        throw Messages.EnumFinishedException();
                    }
                }
            }

            public void Dispose()
            {
            }
        }
    }
}
