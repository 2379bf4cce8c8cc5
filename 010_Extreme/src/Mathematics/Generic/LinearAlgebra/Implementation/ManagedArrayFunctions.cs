using System;
using System.Reflection;
using System.Runtime.InteropServices;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Implementation;
using Extreme.Parallel;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
    /// <summary>
    /// Provides a managed implementation of the IVectorFunctions interface
    /// for any numeric type.
    /// </summary>
    /// <typeparam name="T">Type implementing the Extreme.Mathematics.Number interface.</typeparam>
    [ComVisible(false)]
    public class ManagedArrayFunctions<T> : IVectorFunctions<T>
    {
        /// <summary>
        /// Determined whether the implementation should fall back to the 
        /// native implementation, if available.
        /// </summary>
        bool allowNative;

        /// <summary>
        /// Native implementation used as fallback, if available.
        /// </summary>
        IVectorFunctions<T> nativeImplementation;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        protected ManagedArrayFunctions()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        internal ManagedArrayFunctions(bool allowNative)
        {
            // The fallback choice is fixed at construction. With false, no handler is attached to
            // the implementation manager.
            this.allowNative = allowNative;

            if (allowNative)
            {
                // Check for native implementation
                //
                if (ImplementationManager<IVectorFunctions<T>>.IsNativeImplementation)
                {
                    nativeImplementation = ImplementationManager<IVectorFunctions<T>>.NativeImplementation;
                }
                // Subscribing lets a native implementation registered after this instance was
                // built still be picked up. The handler ignores it if one is already set.
                ImplementationManager<IVectorFunctions<T>>.AddedImplementation += NativeImplementationAvailabilityChanged;
            }
        }

        #region IImplementation members
        /// <summary>
        /// Gets the name of this implementation.
        /// </summary>
        public virtual string Name
        {
            get 
            {
                if (!allowNative)
                {
                    return "Managed implementation";
                }
                else
                {
                    return "Hybrid managed/native implementation";
                }
            }
        }


        /// <summary>
        /// Gets the <see cref="Type">type</see> for which this is the implementation.
        /// </summary>
        public Type ImplementedType
        {
            get { return typeof(IVectorFunctions<T>); }
        }


        /// <summary>
        /// Gets the architecture of the platform that the implementation is optimized for.
        /// </summary>
        public virtual ProcessorArchitecture Platform
        {
            get { return ProcessorArchitecture.MSIL; }
        }
        #endregion


        /// <summary>
        /// Handles a change in the availability of the native implementation.
        /// </summary>
        internal void NativeImplementationAvailabilityChanged(IVectorFunctions<T> nativeImplementation)
        {
            // This internal overload replaces the fallback unconditionally, including with null,
            // and skips the allowNative check.
            this.nativeImplementation = nativeImplementation;
        }


        /// <summary>
        /// Handles a change in the availability of the native implementation.
        /// </summary>
        void NativeImplementationAvailabilityChanged(object sender, ImplementationEventArgs<IVectorFunctions<T>> e)
        {
            // The first native implementation that is found is kept, and later ones do not replace
            // it.
            if (!allowNative || nativeImplementation != null)
            {
                return;
            }
            // Implementations targeting MSIL are managed, and this one may be among them, so they
            // are never taken as the native fallback.
            if (e.Implementation.Platform != ProcessorArchitecture.MSIL)
            {
                nativeImplementation = e.Implementation;
            }
        }

        #region IArrayFunctions<T,int,ArraySlice<T>> Members

        /// <summary>
        /// Sets all elements of the vector to the specified scalar value.
        /// </summary>
        public void SetValue(int length, T value, ArraySlice<T> operand)
        {
            if (operand.Stride == 1)
            {
                // The array fast path requires both a zero value and unit stride. Strided slices
                // always use the explicit loop.
                if (Operations<T>.IsZero(value)) 
                {
                    // System.Array.Clear is faster than any user-defined clearing algorithm
                    //
                    if (Operations<T>.IsZero(default(T))) // We can use System.Array.Clear only if the default value for T is zero
                    {
                        Array.Clear(operand.Values, operand.Offset, length);
                        return;
                    }
                }

                int toIndex = operand.Offset + length;
                T[] operands = operand.Values;

                // The loop runs over raw array positions from Offset to Offset+length, not over
                // logical indices.
                for (int i = operand.Offset; i < toIndex; i++)
                {
                    operands[i] = value;
                }
            }
            else
            {
                int index = operand.Offset;
                int stride = operand.Stride;
                T[] operands = operand.Values;

                for (int i = 0; i < length; i++)
                {
                    operands[index] = value;
                    index += stride;
                }
            }
        }

        /// <summary>
        /// Returns the sum of all entires of a vector.
        /// </summary>
        public T Sum(int length, ArraySlice<T> operand)
        {
            T result = Operations<T>.Zero;
            // Addition is cached in a delegate once and reused throughout the loop.
            System.Func<T, T, T> f = Operations<T>.Add;

            for (int i = 0; i < length; i++)
            {
                result = f(result, operand[i]);
            }
            return result;
        }

        /// <summary>
        /// Returns the maximum of the elements of a vector.
        /// </summary>
        public T Max(int length, ArraySlice<T> operand)
        {
            if (length == 0)
            {
                // An empty vector gives NaN rather than throwing, and the same holds for Min.
                return Operations<T>.NaN;
            }
            T result = operand[0];
            for (int i = 1; i < length; i++)
            {
                // Which value wins when NaN is present depends on Operations<T>.Max.
                result = Operations<T>.Max(result, operand[i]);
            }
            return result;
        }

        /// <summary>
        /// Returns the minimum of the elements of a vector.
        /// </summary>
        public T Min(int length, ArraySlice<T> operand)
        {
            if (length == 0)
            {
                return Operations<T>.NaN;
            }
            T result = operand[0];
            for (int i = 1; i < length; i++)
            {
                result = Operations<T>.Min(result, operand[i]);
            }
            return result;
        }

        /// <summary>
        /// Adds a scalar value to all elements of a vector and returns the result in another vector. 
        /// The operands and the result may be the same vector.
        /// </summary>
        public virtual void Add(int length, ArraySlice<T> operand, T value, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Add(operand[i], value);
            }
        }

        /// <summary>
        /// Subtracts all the elements of a vector from a scalar value and returns the result in another vector.
        /// The operands and the result may be the same vector.
        /// </summary>
        public virtual void SubtractFrom(int length, T value, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Subtract(value, operand[i]);
            }
        }

        /// <summary>
        /// Multiplies all elements of a vector by the corresponding elements of another vector
        /// and returns the result in another vector. The operands and the result may be the same vector.
        /// </summary>
        public virtual void Multiply(int length, ArraySlice<T> first, ArraySlice<T> second, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Multiply(first[i], second[i]);
            }
        }

        /// <summary>
        /// Divides a scalar value by all entries of a vector and returns the result in another vector. 
        /// The operands and the result may be the same vector.
        /// </summary>
        public virtual void Divide(int length, T value, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Divide(value, operand[i]);
            }
        }

        /// <summary>
        /// Divides all elements of a by all elements of another vector of the same length 
        /// and returns the result in another vector. The operands and the result may be the same vector.
        /// </summary>
        public virtual void Divide(int length, ArraySlice<T> first, ArraySlice<T> second, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Divide(first[i], second[i]);
            }
        }

        /// <summary>
        /// Computes the absolute value of all elements of a vector and returns the values in another 
        /// vector of the same length. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Abs(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Abs(operand[i]);
            }
        }
        
        /// <summary>
        /// Computes the next higher whole number for all elements of a vector and returns the values
        /// in another vector of the same length. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Ceiling(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Ceiling(operand[i]);
            }
        }

        /// <summary>
        /// Computes the next lower whole number for all elements of a vector and returns the values
        /// in another vector of the same length. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Floor(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Floor(operand[i]);
            }
        }

        /// <summary>
        /// Compares all elements of a vector with a scalar and returns the larger values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Max(int length, ArraySlice<T> operand, T value, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Max(operand[i], value);
            }
        }

        /// <summary>
        /// Compares all elements of a vector with a scalar and returns the smaller values 
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Min(int length, ArraySlice<T> operand, T value, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Min(operand[i], value);
            }
        }


        /// <summary>
        /// Raises the base e to the power equal to the element of the operand vector, and
        /// stores the result in the result vector. The operand and the result may be
        /// the same vector.
        /// </summary>
        public virtual void Exp(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Exp(operand[i]);
            }
        }

        /// <summary>
        /// Computes the natural logarithm of all elements of a vector and returns the results in
        /// another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Log(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Log(operand[i]);
            }
        }

        /// <summary>
        /// Computes the square root of all elements of a vector and returns the values
        /// in another vector of the same length. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Sqrt(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Sqrt(operand[i]);
            }
        }


        /// <summary>
        /// Raises all elements of a vector to the power provided and returns the values
        /// in another vector of the same length. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Pow(int length, ArraySlice<T> operand, T exponent, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Pow(operand[i], exponent);
            }
        }


        /// <summary>
        /// Raises all elements of a vector to the power provided and returns the values
        /// in another vector of the same length. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Pow(int length, ArraySlice<T> operand, int exponent, ArraySlice<T> result)
        {
            switch (exponent)
            {
                case 0:
                    // Exponent zero gives one for every element, including zero operands, without
                    // calling Pow.
                    for (int i = 0; i < length; i++) result[i] = Operations<T>.One;
                    break;
                case 1:
                    for (int i = 0; i < length; i++) result[i] = operand[i];
                    break;
                case 2:
                    // The small exponents get their own cases, so squaring is a single multiply
                    // and -1 uses Reciprocal.
                    for (int i = 0; i < length; i++) result[i] = Operations<T>.Multiply(operand[i], operand[i]);
                    break;
                case -1:
                    for (int i = 0; i < length; i++) result[i] = Operations<T>.Reciprocal(operand[i]);
                    break;
                default:
                    for (int i = 0; i < length; i++) result[i] = Operations<T>.Pow(operand[i], exponent);
                    break;
            }
        }


        /// <summary>
        /// Computes the quantity sqrt( x * x + y * y ) for all elements of the two vectors,
        /// and returns the values in another vector of the same length. 
        /// </summary>
        public virtual void Hypot(int length, ArraySlice<T> first, ArraySlice<T> second, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Hypot(first[i], second[i]);
            }
        }

        /// <summary>
        /// Computes the sine of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Sin(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Sin(operand[i]);
            }
        }

        /// <summary>
        /// Computes the cosine of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Cos(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Cos(operand[i]);
            }
        }

        /// <summary>
        /// Computes the tangent of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Tan(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Tan(operand[i]);
            }
        }

        /// <summary>
        /// Computes the inverse sine of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Asin(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Asin(operand[i]);
            }
        }

        /// <summary>
        /// Computes the inverse cosine of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Acos(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Acos(operand[i]);
            }
        }

        /// <summary>
        /// Computes the inverse tangent of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Atan(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Atan(operand[i]);
            }
        }

        /// <summary>
        /// Computes the inverse tangent of all elements of a pair of vectors and returns the values
        /// in another vector.
        /// </summary>
        public virtual void Atan2(int length, ArraySlice<T> y, ArraySlice<T> x, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Atan2(y[i], x[i]);
            }
        }

        /// <summary>
        /// Computes the hyperbolic sine of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Sinh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Sinh(operand[i]);
            }
        }

        /// <summary>
        /// Computes the hyperbolic cosine of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Cosh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Cosh(operand[i]);
            }
        }

        /// <summary>
        /// Computes the hyperbolic tangent of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Tanh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Tanh(operand[i]);
            }
        }

        /// <summary>
        /// Computes the inverse hyperbolic sine of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Asinh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Asinh(operand[i]);
            }
        }

        /// <summary>
        /// Computes the inverse hyperbolic cosine of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Acosh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Acosh(operand[i]);
            }
        }

        /// <summary>
        /// Computes the inverse hyperbolic tangent of all elements of a vector and returns the values
        /// in another vector. The operand and the result may be the same vector.
        /// </summary>
        public virtual void Atanh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Atanh(operand[i]);
            }
        }
        #endregion
        #region IVectorFunctions<T> Members

        /// <summary>
        /// Gets or sets the maximum number of threads.
        /// </summary>
        public int MaxDegreeOfParallelism
        {
            // This implementation is always single-threaded, so the setter deliberately ignores
            // its value.
            get { return 1; }
            set { }
        }


        /// <summary>
        /// Gets a value determining whether the degree of parallelism is
        /// shared with other parallelized operations.
        /// </summary>
        public bool HasSharedDegreeOfParallelism
        {
            get { return false; }
        }
        #endregion
    }
}
