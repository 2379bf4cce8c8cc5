using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Complex;
using Extreme.Mathematics.LinearAlgebra.Storage;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.SignalProcessing;

namespace Extreme.Mathematics
{
    /// <summary>
    /// <para>
    /// Represents a vector of complex numbers.</para>
    /// <para>
    /// <see cref="ComplexVector"/> is an abstract base class. The supplied
    /// derived classes provide various containers for storage of vectors.
    /// This allows, for example, efficient storage and processing of sparse
    /// vectors and vectors that have all components equal to the same constant
    /// value; <see cref="ComplexVector"/> can also be used to dynamically
    /// define custom vector types.
    /// </para>
    /// <para>
    /// <see cref="ComplexVector"/> provides all essential operations on vector.
    /// For creation and manipulation of complete systems of linear equations,
    /// such as solution of a system for a given right-hand side vector, use the
    /// <see cref="ComplexMatrix"/> class and a number of derived matrix classes
    /// and solver classes.
    /// </para>
    /// </summary>
    [DebuggerDisplay("{GetType().Name}, Length={Length}")]
#if !PORTABLE
    [DebuggerTypeProxy(typeof(VectorProxy))]
#endif
    public abstract class ComplexVector : ICloneable, IFormattable, IList<DoubleComplex>
    {
        internal int length;

        /// <summary>
        /// Returns the value of the component at the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        /// <remarks>
        /// Derived classes should override <see cref="GetValue"/> instead of
        /// <see cref="this" />.
        /// </remarks>
        public abstract DoubleComplex GetValue(int index);

        /// <summary>
        /// Sets the value for the component at the specified index.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="index"></param>
        /// <remarks>
        /// Derived classes should override <see cref="SetValue"/> instead of
        /// <see cref="this" />.
        /// </remarks>
        public abstract void SetValue(DoubleComplex value, int index);

        /// <summary>
        /// Creates a new <see cref="ComplexVector"/> with the specified number
        /// of components.
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static ComplexGeneralVector Create(int length)
        {
            return new ComplexGeneralVector(length);
        }

        /// <summary>
        /// Creates a new <see cref="ComplexVector"/> from a set of components.
        /// </summary>
        /// <param name="components"></param>
        /// <returns></returns>
        public static ComplexGeneralVector Create(params DoubleComplex[] components)
        {
            return new ComplexGeneralVector(components);
        }

        /// <summary>
        /// Creates a new instance from a list of values.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static ComplexGeneralVector Create(IList<DoubleComplex> values)
        {
            var comps = new DoubleComplex[values.Count];
            ((ICollection<DoubleComplex>)values).CopyTo(comps, 0);
            return new ComplexGeneralVector(comps, true);
        }

        /// <summary>
        /// Creates a <see cref="ComplexVector"/> instance based on the specified
        /// array of components.
        /// </summary>
        /// <param name="components"></param>
        /// <param name="reuseComponentArray"></param>
        /// <returns></returns>
        public static ComplexGeneralVector Create(DoubleComplex[] components, bool reuseComponentArray)
        {
            return new ComplexGeneralVector(components, reuseComponentArray);
        }

        /// <summary>
        /// Creates an instance based on an array of components.
        /// </summary>
        /// <param name="length"></param>
        /// <param name="components"></param>
        /// <param name="reuseComponentArray"></param>
        /// <returns></returns>
        public static ComplexGeneralVector Create(int length, DoubleComplex[] components, bool reuseComponentArray)
        {
            return new ComplexGeneralVector(length, components, reuseComponentArray);
        }

        /// <summary>
        /// Creates a dense vector based on a complex array containing the data
        /// and a given stride (skip factor).
        /// </summary>
        /// <param name="length"></param>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="stride"></param>
        /// <returns></returns>
        public static ComplexGeneralVector Create(int length, DoubleComplex[] data, int offset, int stride)
        {
            return new ComplexGeneralVector(length, data, offset, stride);
        }

        /// <summary>
        /// Creates a complex vector from a vector of the real components and a vector of the
        /// imaginary components.
        /// </summary>
        /// <param name="realComponents"></param>
        /// <param name="imaginaryComponents"></param>
        /// <returns></returns>
        public static ComplexGeneralVector Create(double[] realComponents, double[] imaginaryComponents)
        {
            if (realComponents == null)
            {
                ThrowException.ArgumentNull("realComponents");
            }
            if (imaginaryComponents == null)
            {
                ThrowException.ArgumentNull("imaginaryComponents");
            }
            if (realComponents.Length != imaginaryComponents.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "realComponents",
                    DimensionType.Length, "imaginaryComponents");
            }

            int l = realComponents.Length;
            var components = new DoubleComplex[l];
            for (int i = 0; i < l; i++)
            {
                components[i] = new DoubleComplex(realComponents[i], imaginaryComponents[i]);
            }
            return new ComplexGeneralVector(components, true);
        }

        /// <summary>
        /// Creates a constant vector with the specified number of components and value.
        /// </summary>
        /// <param name="length"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ComplexConstantVector CreateConstant(int length, DoubleComplex value)
        {
            return new ComplexConstantVector(length, value);
        }

        private class VectorProxy
        {
            ComplexVector vector;

            public VectorProxy(ComplexVector vector)
            {
                this.vector = vector;
            }

            public int Lenght
            {
                get { return vector.Length; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public DoubleComplex[] Components
            {
                get { return vector.GetComponents(); }
            }
        }

        /// <summary>
        /// Appends a string containing the vector components to the specified
        /// <see cref="StringBuilder" />.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="format"></param>
        /// <param name="formatProvider"></param>
        protected internal virtual void ToStringInternal(
            StringBuilder sb, string format, IFormatProvider formatProvider)
        {
            sb.Append('[');
            for (int i = 0; i < length; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                } // if (i > 0)
                sb.Append(this[i].ToString(format, formatProvider));
            } // for (i = ...)
            sb.Append(']');
        }

        /// <summary>
        /// Initializes an new instance with the specified length.
        /// </summary>
        /// <param name="length"></param>
        /// <remarks>Users may not derive from <see cref="ComplexVector" />.</remarks>
        protected ComplexVector(int length)
        {
            License.Verify();
            this.length = length;
        }

        /// <summary>Initializes a new vector during deserialization.</summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        /// <remarks>
        /// <para>This constructor is used during deserialization only.</para>
        /// <para>Users may not derive from <see cref="ComplexVector" />.</para>
        /// </remarks>
        protected ComplexVector(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                ThrowException.ArgumentNull("info");
            }
            this.length = info.GetInt32("length");
        }

        /// <summary>
        /// Returns an array containing the components of this vector.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// This method copies the data. Although the result is writable,
        /// none of its changes will be propagated to the vector.
        /// </remarks>
        public virtual DoubleComplex[] GetComponents()
        {
            return this.ToGeneralVector().data;
        }

        /// <summary>
        /// Gets the number of elements in the <see cref="ComplexVector" />.
        /// </summary>
        public int Length
        {
            get
            {
                return length;
            }
        }

        /// <summary>
        /// Returns the vector containing the phase angle for each component
        /// of this vector.
        /// </summary>
        /// <returns>
        /// A real vector containing the phase angles, measured as real numbers
        /// between -π and π for each component of this vector.
        /// </returns>
        public GeneralVector GetPhase()
        {
            var r = new GeneralVector(length);
            for (int i = 0; i < length; i++)
            {
                r.data[i] = this.GetValue(i).Argument;
            }
            return r;
        }

        /// <summary>
        /// Gets a real vector that contains the moduli of the values of each
        /// component of this vector.
        /// </summary>
        /// <returns></returns>
        public GeneralVector GetAmplitude()
        {
            var r = new GeneralVector(length);
            for (int i = 0; i < length; i++)
            {
                r.data[i] = this.GetValue(i).Modulus;
            }
            return r;
        }

        /// <summary>
        /// Indicates whether the specified component can be read and written
        /// to.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>
        /// <see langword="true"/> if the component is writable;
        /// otherwise <see langword="false"/>.
        /// </returns>
        public virtual bool IsComponentWritable(int index)
        {
            try
            {
                this[index] = this[index];
            }
            catch (ComponentReadOnlyException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the component with the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <remarks>
        /// Derived classes do not have to override and implement this
        /// property, since it calls <see cref="GetValue"/> and
        /// <see cref="SetValue"/>.
        /// </remarks>
        public DoubleComplex this[int index]
        {
            get
            {
                if (index < 0 || index >= length)
                {
                    ThrowException.ArgumentOutOfRange("index");
                }
                return GetValue(index);
            }
            set
            {
                if (index < 0 || index >= length)
                {
                    ThrowException.ArgumentOutOfRange("index");
                }
                SetValue(value, index);
            }
        }

        #region Operations

        /// <summary>
        /// Accesses a subvector specified by a range object.
        /// </summary>
        /// <param name="range"></param>
        public ComplexVector this[Range range]
        {
            get
            {
                return this.GetSubvector(range);
            }
            set
            {
                if (value == null)
                {
                    ThrowException.ArgumentNull("value");
                }

                var sv = this.GetSubvector(range);

                if (sv.Length != value.Length)
                {
                    ThrowException.LengthMismatch("range");
                }

                value.CopyTo(this.GetSubvector(range));
            }
        }

        /// <summary>
        /// Not supported by this type; always signals an invalid operation.
        /// </summary>
        public virtual void CloneData()
        {
            ThrowException.InvalidOperation();
        }

        /// <summary>
        /// Shallow-copies this instance.
        /// </summary>
        /// <returns>
        /// A clone of this vector that has the same type and references the same data.
        /// </returns>
        public ComplexVector ShallowCopy()
        {
            return (ComplexVector)MemberwiseClone();
        }

        /// <summary>
        /// Copies this vector into another vector, starting at the specified index.
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public virtual ComplexVector CopyTo(ComplexVector vector, int index)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (index < 0)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            if (index + this.length > vector.length)
            {
                throw Vector.NotLongEnough("vector");
            }

            for (int i = 0; i < this.length; i++)
            {
                vector.SetValue(this.GetValue(i), i + index);
            }
            return vector;
        }

        /// <summary>
        /// Copies this vector into another vector, starting at the first entry.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public ComplexVector CopyTo(ComplexVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            return CopyTo(vector, 0);
        }

        /// <summary>
        /// Copies this vector into a complex array.
        /// </summary>
        /// <param name="array"></param>
        public virtual void CopyTo(DoubleComplex[] array)
        {
            if (array == null)
            {
                ThrowException.ArgumentNull("array");
            }
            if (this.length > array.Length)
            {
                throw Vector.NotLongEnough("array");
            }

            for (int i = 0; i < this.length; i++)
            {
                array[i] = this.GetValue(i);
            }
        }

        /// <summary>
        /// Sets all components of this vector to the specified value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual ComplexVector SetValue(DoubleComplex value)
        {
            for (int i = 0; i < length; i++)
            {
                SetValue(value, i);
            }
            return this;
        }

        /// <summary>
        /// Sets all components of this vector to zero.
        /// </summary>
        /// <returns></returns>
        public ComplexVector Zero()
        {
            return this.SetValue(DoubleComplex.Zero);
        }

        /// <summary>
        /// Swaps two components in this vector.
        /// </summary>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        public void SwapElements(int index1, int index2)
        {
            DoubleComplex c = GetValue(index1);
            SetValue(GetValue(index2), index1);
            SetValue(c, index2);
        }

        /// <summary>
        /// Adds another vector to this vector.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public ComplexVector Add(ComplexVector vector)
        {
            return this.Add(DoubleComplex.One, vector);
        }

        /// <summary>
        /// Adds a vector, after multiplying it by a factor, to this vector.
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="vector"></param>
        /// <returns></returns>
        public virtual ComplexVector Add(DoubleComplex factor, ComplexVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (Length != vector.Length)
            {
                ThrowException.LengthMismatch("vector");
            }

            if (factor != 0)
            {
                if (factor == 1)
                {
                    for (int i = 0; i < length; i++)
                    {
                        this.SetValue(this.GetValue(i) + vector.GetValue(i), i);
                    }
                }
                else if (factor == -1)
                {
                    for (int i = 0; i < length; i++)
                    {
                        this.SetValue(this.GetValue(i) - vector.GetValue(i), i);
                    }
                }
                else
                {
                    for (int i = 0; i < length; i++)
                    {
                        this.SetValue(this.GetValue(i) + factor * vector.GetValue(i), i);
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Adds a matrix times a vector to this vector.
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="vector"></param>
        /// <returns></returns>
        public ComplexVector Add(ComplexMatrix matrix, ComplexVector vector)
        {
            return this.Add(DoubleComplex.One, matrix, vector);
        }

        /// <summary>
        /// Adds a matrix times a vector, after multiplying it by a factor, to this vector.
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="matrix"></param>
        /// <param name="vector"></param>
        /// <returns></returns>
        public virtual ComplexVector Add(DoubleComplex factor, ComplexMatrix matrix, ComplexVector vector)
        {
            if (length != matrix.rowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Length);
            }
            if (matrix.columnCount != vector.length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
            }

            if (factor != 0)
            {
                if (factor == 1)
                {
                    int i = 0;
                    foreach (ComplexVector column in matrix.Columns)
                    {
                        this.Add(vector.GetValue(i++), column);
                    }
                }
                else if (factor == -1)
                {
                    int i = 0;
                    foreach (ComplexVector column in matrix.Columns)
                    {
                        this.Add(-vector.GetValue(i++), column);
                    }
                }
                else
                {
                    int i = 0;
                    foreach (ComplexVector column in matrix.Columns)
                    {
                        this.Add(factor * vector.GetValue(i++), column);
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Subtracts a vector from this vector.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public ComplexVector Subtract(ComplexVector vector)
        {
            return this.Add(-DoubleComplex.One, vector);
        }

        /// <summary>
        /// Subtracts a matrix times a vector from this vector.
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="vector"></param>
        /// <returns></returns>
        public ComplexVector Subtract(ComplexMatrix matrix, ComplexVector vector)
        {
            return Add(-DoubleComplex.One, matrix, vector);
        }

        /// <summary>
        /// Returns the componentwise product of two vectors.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static ComplexVector ComponentwiseMultiply(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if (vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector1.Length != vector2.Length)
            {
                ThrowException.LengthMismatch("vector1", "vector2");
            }

            ComplexVector result = vector1.Clone(CloningMethod.NonzeroComponentsWritable);
            return result.ComponentwiseMultiply(vector2);
        }

        /// <summary>
        /// Returns the componentwise product of two vectors, where the first vector is conjugated
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static ComplexVector ComponentwiseConjugateMultiply(ComplexVector vector1,
            ComplexVector vector2)
        {
            if (vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if (vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector1.Length != vector2.Length)
            {
                ThrowException.LengthMismatch("vector1", "vector2");
            }

            ComplexVector result = vector1.Conjugate();
            return result.ComponentwiseMultiply(vector2);
        }

        /// <summary>
        /// Returns the componentwise quotient of two vectors.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static ComplexVector ComponentwiseDivide(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if (vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector1.Length != vector2.Length)
            {
                ThrowException.LengthMismatch("vector1", "vector2");
            }

            ComplexVector result = vector1.Clone(CloningMethod.NonzeroComponentsWritable);
            return result.ComponentwiseDivide(vector2);
        }

        /// <summary>
        /// Multiplies this vector by another vector in a componentwise manner.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public virtual ComplexVector ComponentwiseMultiply(ComplexVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (this.length != vector.length)
            {
                ThrowException.LengthMismatch("vector");
            }

            for (int i = 0; i < this.length; i++)
            {
                this.SetValue(this.GetValue(i) * vector.GetValue(i), i);
            }
            return this;
        }

        /// <summary>
        /// Divides this vector by another vector in a componentwise manner.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public virtual ComplexVector ComponentwiseDivide(ComplexVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (this.length != vector.length)
            {
                ThrowException.LengthMismatch("vector");
            }

            for (int i = 0; i < this.length; i++)
            {
                this.SetValue(this.GetValue(i) / vector.GetValue(i), i);
            }
            return this;
        }

        /// <summary>
        /// Multiplies this vector by the specified factor.
        /// </summary>
        /// <param name="factor"></param>
        /// <returns></returns>
        public virtual ComplexVector Multiply(DoubleComplex factor)
        {
            if (this.length > 0)
            {
                for (int i = 0; i < this.length; i++)
                {
                    this.SetValue(this.GetValue(i) * factor, i);
                }
            }
            return this;
        }

        /// <summary>
        /// Multiplies this vector by a matrix, as a column vector.
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public ComplexVector Multiply(ComplexMatrix matrix)
        {
            return Multiply(matrix, MatrixOperationSide.Left);
        }

        /// <summary>
        /// Multiplies this vector by the specified matrix
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="side"></param>
        /// <returns></returns>
        public virtual ComplexVector Multiply(ComplexMatrix matrix, MatrixOperationSide side)
        {
            if (matrix.rowCount != matrix.columnCount)
            {
                throw Matrix.NotSquareException("matrix");
            }
            if (length != matrix.columnCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix",
                   DimensionType.Length);
            }

            var u = this.Clone();
            int i = 0;
            if (side == MatrixOperationSide.Left)
            {
                foreach (ComplexVector row in matrix.Rows)
                {
                    this.SetValue(row.Conjugate().DotProduct(u), i++);
                }
            }
            else // if (side == ...) 
            {
                foreach (ComplexVector column in matrix.Columns)
                {
                    this.SetValue(column.Conjugate().DotProduct(u), i++);
                }
            }
            return this;
        }

        /// <summary>
        /// Calculates the dot product of the conjugate of this vector with another vector.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public virtual DoubleComplex DotProduct(ComplexVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (this.length != vector.length)
            {
                ThrowException.LengthMismatch("vector");
            }

            DoubleComplex result = DoubleComplex.Zero;
            for (int i = 0; i < this.length; i++)
            {
                result += (DoubleComplex)this.GetValue(i).Conjugate() * vector.GetValue(i);
            }
            return result;
        }

        /// <summary>
        /// Turns this vector into its componentwise complex conjugate.
        /// </summary>
        /// <returns></returns>
        public virtual ComplexVector ToConjugate()
        {
            for (int i = 0; i < this.length; i++)
            {
                this.SetValue(this.GetValue(i).Conjugate(), i);
            }
            return this;
        }

        /// <summary>
        /// Returns the componentwise complex conjugate of this vector.
        /// </summary>
        /// <returns></returns>
        public ComplexVector Conjugate()
        {
            return Clone().ToConjugate();
        }

        /// <summary>
        /// Returns the real parts of all components of this vector.
        /// </summary>
        /// <returns></returns>
        public virtual Vector GetRealPart()
        {
            var result = new GeneralVector(length);
            for (int i = 0; i < this.length; i++)
            {
                result.SetValue(this.GetValue(i).Re, i);
            }
            return result;
        }

        /// <summary>
        /// Returns the imaginary parts of all components of this vector.
        /// </summary>
        /// <returns></returns>
        public virtual Vector GetImaginaryPart()
        {
            var result = new GeneralVector(length);
            for (int i = 0; i < this.length; i++)
            {
                result.SetValue(this.GetValue(i).Im, i);
            }
            return result;
        }

        /// <summary>
        /// Returns the square of the Euclidean (2-)norm of this vector.
        /// </summary>
        public double NormSquared()
        {
            double r = Norm();
            return r * r;
        }

        /// <summary>
        /// Normalizes this vector.
        /// </summary>
        public ComplexVector Normalize()
        {
            double r = Norm();
            if (r == 0)
            {
                return this;
            }
            else
            {
                return Multiply(DoubleComplex.One / r);
            }
        }

        /// <summary>
        /// Returns the Euclidean (2-)norm of this vector.
        /// </summary>
        public virtual double Norm()
        {
            return NormInternal(2);
        }

        /// <summary>
        /// Returns the p-norm of this vector.
        /// </summary>
        /// <param name="order"></param>
        public double Norm(int order)
        {
            if (order == 0)
            {
                return Length;
            }
            else if (order == 1)
            {
                return OneNorm();
            }
            else if (order == 2)
            {
                return Norm();
            }
            else
            {
                return NormInternal(order);
            }
        }

        /// <summary>
        /// Returns the p-norm of this vector.
        /// </summary>
        /// <param name="order"></param>
        public double Norm(double order)
        {
            if (order == 0)
            {
                return Length;
            }
            else if (order == 1)
            {
                return OneNorm();
            }
            else if (order == 2)
            {
                return Norm();
            }
            else if (Double.IsPositiveInfinity(order))
            {
                return AbsoluteMax();
            }
            else if (Double.IsNegativeInfinity(order))
            {
                return AbsoluteMin();
            }
            else
            {
                return NormInternal(order);
            }
        }

        /// <summary>
        /// Calculates the p-norm of the vector for a given p.
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected virtual double NormInternal(int order)
        {
            double sum = 0;
            if (order == 2)
            {
                for (int i = 0; i < this.length; i++)
                {
                    var c = this.GetValue(i);
                    sum += c.ModulusSquared;
                }
            }
            else
            {
                for (int i = 0; i < this.length; i++)
                {
                    sum += ElementaryFunctions.Pow(this.GetValue(i).Modulus, order);
                }
            }
            return Math.Pow(sum, 1.0 / order);
        }

        /// <summary>
        /// Calculates the p-norm of the vector for a given p.
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected virtual double NormInternal(double order)
        {
            double sum = 0;
            if (order == 2)
            {
                for (int i = 0; i < this.length; i++)
                {
                    sum += this.GetValue(i).ModulusSquared;
                }
            }
            else
            {
                for (int i = 0; i < this.length; i++)
                {
                    sum += Math.Pow(this.GetValue(i).Modulus, order);
                }
            }
            return Math.Pow(sum, 1.0 / order);
        }

        /// <summary>
        /// Returns the 1-norm of this vector. This is the sum of the moduli of the components.
        /// </summary>
        /// <returns></returns>
        public virtual double OneNorm()
        {
            double sum = 0;
            for (int i = 0; i < this.length; i++)
            {
                sum += this.GetValue(i).Modulus;
            }
            return sum;
        }

        /// <summary>
        /// Returns the largest absolute value of all components in the vector.
        /// </summary>
        /// <returns></returns>
        public virtual double AbsoluteMax()
        {
            double result = this[0].Modulus;
            for (int i = 1; i < this.length; i++)
            {
                if (this.GetValue(i).Modulus > result)
                {
                    result = this.GetValue(i).Modulus;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the smallest absolute value of all components in the vector.
        /// </summary>
        /// <returns></returns>
        public virtual double AbsoluteMin()
        {
            double result = this.GetValue(0).Modulus;
            for (int i = 1; i < this.length; i++)
            {
                if (this.GetValue(i).Modulus < result)
                {
                    result = this.GetValue(i).Modulus;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the index of the component with the largest absolute value.
        /// </summary>
        /// <returns></returns>
        public virtual int AbsoluteMaxIndex()
        {
            int result = 0;
            double value = this.GetValue(0).Modulus;
            for (int i = 1; i < this.length; i++)
            {
                if (this.GetValue(i).Modulus > value)
                {
                    value = this.GetValue(i).Modulus;
                    result = i;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the index of the component with the smallest absolute value.
        /// </summary>
        /// <returns></returns>
        public virtual int AbsoluteMinIndex()
        {
            int result = 0;
            double value = this.GetValue(0).Modulus;
            for (int i = 1; i < this.length; i++)
            {
                if (this.GetValue(i).Modulus < value)
                {
                    value = this.GetValue(i).Modulus;
                    result = i;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the subvector specified by the given <see cref="Range" />.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public ComplexVector GetSubvector(Range range)
        {
            if (range == Range.All)
            {
                range = new Range(0, length - 1, 1);
            }
            return this.GetSubvector(range.StartIndex, range.EndIndex, range.Stride);
        }

        /// <summary>
        /// Returns the subvector consisting of the specified range of
        /// indexes.
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        public ComplexVector GetSubvector(int startIndex, int endIndex)
        {
            return this.GetSubvector(startIndex, endIndex, 1);
        }

        /// <summary>
        /// Returns the subvector consisting of the specified range of indices and a given stride.
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <param name="stride"></param>
        /// <returns></returns>
        public virtual ComplexVector GetSubvector(int startIndex, int endIndex, int stride)
        {
            return new ComplexVectorView(this, startIndex, endIndex, stride, false);
        }

        /// <summary>
        /// Applies the specified function to all the components in this vector.
        /// </summary>
        /// <param name="function"></param>
        /// <returns></returns>
        public virtual ComplexVector Apply(ComplexFunction function)
        {
            if (function == null)
            {
                ThrowException.ArgumentNull("function");
            }
            for (int i = 0; i < length; i++)
            {
                SetValue(function(GetValue(i)), i);
            }
            return this;
        }

        /// <summary>
        /// Returns a vector with components calculated by applying the specified
        /// function to all components of the specified vector.
        /// </summary>
        /// <param name="function"></param>
        /// <param name="vector"></param>
        public static ComplexVector Apply(ComplexFunction function, ComplexVector vector)
        {
            if (function == null)
            {
                ThrowException.ArgumentNull("function");
            }
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }

            var result = vector.Clone();
            return result.Apply(function);
        }

        #endregion // Operations

        #region ToString members

        /// <summary>
        /// Returns a string that represents the current <see cref="ComplexVector" />.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ToString(null, null);
        }

        /// <summary>
        /// Formats the value of the current instance using the specified format.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public string ToString(string format)
        {
            return ToString(format, null);
        }

        /// <summary>
        /// Formats the value of the current instance using the specified format
        /// and the given format provider.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        /// <remarks>
        /// <bold>Usage:</bold>
        /// <para>
        /// The components are written between square brackets, separated by commas.
        /// </para>
        /// </remarks>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            var sb = new StringBuilder(this.Length * 5);
            ToStringInternal(sb, format, formatProvider);

            return sb.ToString();
        }

        #endregion

        #region Static operations

        /// <summary>
        /// Swaps the components of two vectors.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        public static void Swap(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if (vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector2.length != vector1.length)
            {
                ThrowException.LengthMismatch("vector1", "vector2");
            }

            for (int i = 0; i < vector1.length; i++)
            {
                DoubleComplex tmp = vector1.GetValue(i);
                vector1.SetValue(vector2.GetValue(i), i);
                vector2.SetValue(tmp, i);
            }
        }

        /// <summary>
        /// Calculates the the product of a row vector that is the conjugate
        /// of the first vector with the second vector.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static DoubleComplex DotProduct(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if (vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector1.Length != vector2.Length)
            {
                ThrowException.LengthMismatch("vector1", "vector2");
            }

            return vector1.DotProduct(vector2);
        }

        /// <summary>
        /// Returns the discrete Fourier transform of a vector.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static ComplexGeneralVector FourierTransform(ComplexVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }

            var result = new ComplexGeneralVector(vector.Length);
            using (var fft = FftProvider.Current.Create1DComplexFft(vector.Length))
            {
                fft.ForwardTransform(vector, result);
            }

            return result;
        }

        /// <summary>
        /// Returns the inverse discrete Fourier transform of
        /// a vector.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        /// <remarks>
        /// <para>
        /// <see cref="InverseFourierTransform" /> uses <see cref="Fft.BackwardTransform" />
        /// on a newly created <see cref="Fft" /> instance. In most cases, this makes it
        /// by far the most expensive function call. For repeated calls, always
        /// use an FFT instance to perform the inverse transform.
        /// </para>
        /// <seealso cref="FourierTransform" />
        /// </remarks>
        public static ComplexGeneralVector InverseFourierTransform(ComplexGeneralVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }

            var result = new ComplexGeneralVector(vector.Length);
            using (var fft = FftProvider.Current.Create1DComplexFft(vector.Length))
            {
                fft.BackwardTransform(vector, result);
            }
            result.Multiply(1.0 / vector.Length);

            return result;
        }

        static int NextFastSize(int n)
        {
            while (true)
            {
                int m = n;
                while ((m % 2) == 0)
                {
                    m /= 2;
                }
                while ((m % 3) == 0)
                {
                    m /= 3;
                }
                while ((m % 5) == 0)
                {
                    m /= 5;
                }
                if (m <= 1)
                {
                    return n;
                }
                n++;
            }
        }

        /// <summary>
        /// Computes the convolution of two vectors.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        /// <remarks>
        /// <para>If <paramref name="vector1" /> has length <c>m</c> and
        /// <paramref name="vector2" /> has length <c>n</c>, then the
        /// result has length <c>m + n - 1</c>.</para>
        /// <para>If the length of <paramref name="vector1" />
        /// or <paramref name="vector2" /> is zero, the result is a vector
        /// of the appropriate length containing only zeroes.</para>
        /// </remarks>
        public static ComplexGeneralVector Convolution(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if (vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector1.Length == 0)
            {
                return new ComplexGeneralVector(vector2.Length);
            }
            if (vector2.Length == 0)
            {
                return new ComplexGeneralVector(vector1.Length);
            }
            // Test for simple multiplication
            if (vector1.Length == 1)
            {
                return (ComplexGeneralVector)vector2.ToGeneralVector().Multiply(vector1[0]);
            }
            if (vector2.Length == 1)
            {
                return (ComplexGeneralVector)vector1.ToGeneralVector().Multiply(vector2[0]);
            }

            int size = 2 * NextFastSize((vector1.Length + vector2.Length) / 2);

            var temp = new ComplexGeneralVector(size);
            var result = new ComplexGeneralVector(size);
            using (var fft = FftProvider.Current.Create1DComplexFft(size))
            {
                fft.InPlace = true;

                fft.ForwardTransform(vector1, temp);
                if (object.ReferenceEquals(vector1, vector2))
                {
                    // If both vectors are reference-equal, then
                    // all we need is the square of the transform.
                    for (int i = 0; i < result.Length; i++)
                    {
                        DoubleComplex z = temp.GetValue(i);
                        result.SetValue(z*z, i);
                    }
                }
                else
                {
                    fft.ForwardTransform(vector2, result);
                    result.ComponentwiseMultiply(temp);
                }
                fft.BackwardTransform(result, temp);
            }
            temp.Multiply(1.0 / size);

            return((ComplexGeneralVector)temp.GetSubvector(
                0, vector1.Length + vector2.Length - 2));
        }

        #endregion // Static operations

        #region Equals and GetHashCode

        /// <summary>
        /// Returns a <see cref="Boolean" /> indicating if another object
        /// equals this instance.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            var v = (ComplexVector)obj;
            if (this.length != v.length)
            {
                return false;
            }
            for (int i = 0; i < this.length; i++)
            {
                if (this.GetValue(i) != v.GetValue(i))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Indicates if two vectors are identical.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static bool operator ==(ComplexVector vector1, ComplexVector vector2)
        {
            if ((object)vector1 == null) return null == (object)vector2;
            return vector1.Equals(vector2);
        }

        /// <summary>
        /// Indicates if two vectors are not identical.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static bool operator !=(ComplexVector vector1, ComplexVector vector2)
        {
            return !(vector1 == vector2);
        }

        /// <summary>
        /// Calculates a hash code for this vector.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hc = this.length;
            for (int i = 0; i < this.length; i++)
            {
                hc ^= this.GetValue(i).GetHashCode();
            }
            return hc;
        }

        #endregion

        #region Binary and unary operators

        /// <summary>
        /// Returns the sum of two vectors.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        public static ComplexVector Add(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if (vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector1.Length != vector2.Length)
            {
                ThrowException.LengthMismatch("vector1", "vector2");
            }

            ComplexGeneralVector result = vector1.ToGeneralVector();
            return (ComplexGeneralVector)result.Add(vector2);
        }

        /// <summary>
        /// Adds the second vector to the first and returns the result.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        public static ComplexVector operator +(ComplexVector vector1, ComplexVector vector2)
        {
            return Add(vector1, vector2);
        }

        /// <summary>
        /// Subtracts the second vector from the first and returns the result.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        public static ComplexVector Subtract(ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if (vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector1.length != vector2.length)
            {
                ThrowException.LengthMismatch("vector1", "vector2");
            }

            ComplexGeneralVector result = vector1.ToGeneralVector();
            return (ComplexGeneralVector)result.Subtract(vector2);
        }

        /// <summary>
        /// Negates a vector.
        /// </summary>
        /// <param name="vector"></param>
        public static ComplexVector Negate(ComplexVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            return Multiply(-DoubleComplex.One, vector);
        }

        /// <summary>
        /// Subtracts the second vector from the first and returns the result.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        public static ComplexVector operator -(ComplexVector vector1, ComplexVector vector2)
        {
            return Subtract(vector1, vector2);
        }

        /// <summary>
        /// Negates the operand.
        /// </summary>
        /// <param name="vector"></param>
        public static ComplexVector operator -(ComplexVector vector)
        {
            return Negate(vector);
        }

        /// <summary>
        /// Multiplies a vector by a scalar.
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="vector"></param>
        public static ComplexVector Multiply(DoubleComplex factor, ComplexVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }

            ComplexVector result = vector.Clone(CloningMethod.NonzeroComponentsWritable);
            return result.Multiply(factor);
        }

        /// <summary>
        /// Multiplies a vector by a scalar.
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="vector"></param>
        public static ComplexVector operator *(DoubleComplex factor, ComplexVector vector)
        {
            return Multiply(factor, vector);
        }

        /// <summary>
        /// Multiplies a vector by a scalar.
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="factor"></param>
        public static ComplexVector operator *(ComplexVector vector, DoubleComplex factor)
        {
            return Multiply(factor, vector);
        }

        /// <summary>
        /// Divides a vector by a scalar.
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="factor"></param>
        public static ComplexVector Divide(ComplexVector vector, DoubleComplex factor)
        {
            return Multiply(1.0 / factor, vector);
        }

        /// <summary>
        /// Divides a vector by a scalar.
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="factor"></param>
        public static ComplexVector operator /(ComplexVector vector, DoubleComplex factor)
        {
            return Divide(vector, factor);
        }
        #endregion // Binary operators

        #region IClonable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Returns a copy of this <see cref="ComplexVector" /> instance.
        /// </summary>
        /// <returns>A new <see cref="ComplexVector" /> object that is a copy of the
        /// current instance.</returns>
        /// <remarks>Cloning a vector always copies components, but not
        /// dependent information cached in the object. For example, if
        /// a <see cref="ComplexMergedVector" /> instance is cloned, the
        /// clone uses separate, cached component arrays.</remarks>
        public ComplexVector Clone()
        {
            return Clone(CloningMethod.Exact);
        }

        /// <summary>
        /// Returns a copy of this <see cref="ComplexVector" /> instance, using the
        /// specified cloning method.
        /// </summary>
        /// <param name="method"></param>
        /// <returns>A new <see cref="ComplexVector" /> object that is a copy of the
        /// current instance.</returns>
        /// <remarks>Cloning a vector always copies components, but not
        /// dependent information cached in the object. For example, if
        /// a <see cref="ComplexMergedVector" /> instance is cloned, the
        /// clone uses separate, cached component arrays.</remarks>
        public virtual ComplexVector Clone(CloningMethod method)
        {
            return ToGeneralVector();
        }

        /// <summary>
        /// Returns a dense representation of this vector.
        /// </summary>
        public virtual ComplexGeneralVector ToGeneralVector()
        {
            var result = new ComplexGeneralVector(length);
            for (int i = 0; i < length; i++)
            {
                result.data[i] = this.GetValue(i);
            }
            return result;
        }

        /// <summary>
        /// Return a <see cref="ComplexGeneralVector" /> instance that uses the same
        /// memory space as this vector. If this vector is dense, the method should not
        /// make a copy of the data, but return a direct reference as much as possible.
        /// </summary>
        /// <remarks>Even if the components of
        /// this vector are mutable, none of the changes will be propagated
        /// to the vector itself if the data is cloned.</remarks>
        public virtual ComplexGeneralVector AsGeneralVector()
        {
            return this.ToGeneralVector();
        }

        #endregion

        #region ISerializable Members

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                ThrowException.ArgumentNull("info");
            }

            info.AddValue("length", length);
        }

        #endregion

        #region IList<DoubleComplex> members

        int IList<DoubleComplex>.IndexOf(DoubleComplex item)
        {
            for (int i = 0; i < length; i++)
            {
                if (GetValue(i) == item)
                {
                    return i;
                }
            }
            return -1;
        }

        void IList<DoubleComplex>.Insert(int index, DoubleComplex item)
        {
            throw new NotSupportedException();
        }

        void IList<DoubleComplex>.RemoveAt(int index)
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

        bool ICollection<DoubleComplex>.Contains(DoubleComplex item)
        {
            for (int i = 0; i < length; i++)
            {
                if (GetValue(i) == item)
                {
                    return true;
                }
            }
            return false;
        }

        void ICollection<DoubleComplex>.CopyTo(DoubleComplex[] array, int arrayIndex)
        {
            for (int i = 0; i < length; i++)
            {
                array[arrayIndex + i] = GetValue(i);
            }
        }

        int ICollection<DoubleComplex>.Count
        {
            get { return length; }
        }

        bool ICollection<DoubleComplex>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<DoubleComplex>.Remove(DoubleComplex item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<DoubleComplex> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator{DoubleComplex}" /> that can be used to iterate
        /// through the collection.
        /// </returns>
        public virtual IEnumerator<DoubleComplex> GetEnumerator()
        {
            return new ComplexVectorEnumerator(this);
        }

        struct ComplexVectorEnumerator : IEnumerator<DoubleComplex>
        {
            private ComplexVector v;
            private int index;

            public ComplexVectorEnumerator(ComplexVector vector)
            {
                this.v = vector;
                this.index = -1;
            }

            public void Reset()
            {
                this.index = -1;
            }

            public bool MoveNext()
            {
                index++;
                if (index == v.length)
                {
                    return false;
                }
                else
                {
                    return true;
                }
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
                        if (index < 0)
                        {
                            throw Messages.EnumNotStartedException();
                        }
                        else
                        {
                            throw Messages.EnumFinishedException();
                        }
                    }
                }
            }

            public void Dispose()
            {
            }
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion // IEnumerable Members
    }
}
