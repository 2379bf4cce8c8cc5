using System;
using Extreme.Collections;
using Extreme.Providers;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Defines a basic, managed implementation of vector functions.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    [System.Diagnostics.DebuggerDisplay("{Name}")]
    public class ManagedArrayFunctions<T>: IVectorFunctions<T>
    {
        /// <summary>
        /// Fixed at construction. It controls whether a native implementation may be picked up.
        /// </summary>
        bool isHybrid;

        /// <summary>
        /// Stays null until a native implementation is known. It is only ever set while the
        /// instance is hybrid.
        /// </summary>
        IVectorFunctions<T> nativeImplementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedArrayFunctions{T}"/> class.
        /// </summary>
        public ManagedArrayFunctions(): this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedArrayFunctions{T}"/> class.
        /// </summary>
        /// <param name="isHybrid">if set to <c>true</c>, the instance will automatically use
        /// native implementations, if and when they become available.</param>
        internal ManagedArrayFunctions(bool isHybrid)
        {
            // Stored before subscribing, because the handlers and Name read it.
            this.isHybrid = isHybrid;

            if (isHybrid)
            {
                // Uses a native implementation that is already registered. Implementations
                // registered later arrive through the event.
                if (ImplementationManager<IVectorFunctions<T>>.HasNativeImplementation)
                {
                    nativeImplementation = ImplementationManager<IVectorFunctions<T>>.NativeImplementation;
                }

                // The manager keeps a reference to this instance through the handler for as long
                // as the subscription lasts.
                ImplementationManager<IVectorFunctions<T>>.AddedImplementation += ImplementationManager_T_AddedImplementation;
            }
        }

        /// <summary>
        /// Gets the implementation name.
        /// </summary>
        /// <value>The implementation name.</value>
        /// <seealso cref="IImplementation.Name"/>
        public virtual string Name => isHybrid ? "Hybrid managed/native implementation" : "Managed implementation";

        #region IImplementation Members

        /// <summary>
        /// Gets the <see cref="Type"/> of the interface of which this instance provides an
        /// implementation.
        /// </summary>
        /// <value></value>
        public Type ImplementedType => typeof(IVectorFunctions<T>);

        /// <summary>
        /// Gets the platform for which the current implementation is intended.
        /// </summary>
        /// <value></value>
        public virtual Platform Platform => Platform.Managed;

        #endregion

        /// <summary>
        /// Replaces any earlier native implementation with the newest one added.
        /// </summary>
        internal void ImplementationManager_T_AddedImplementation(IVectorFunctions<T> implementation)
        {
            nativeImplementation = implementation;
        }   

        void ImplementationManager_AddedImplementation(object sender, ImplementationEventArgs<IVectorFunctions<T>> e)
        {
            // Keeps the first native implementation it sees and ignores any later ones.
            if (!isHybrid || nativeImplementation != null) return;
            // Managed implementations are skipped, so the field can only refer to a different
            // platform.
            if (e.Implementation.Platform != Platform.Managed)
            {
                nativeImplementation = e.Implementation;
            }
        }

        #region IArrayFunctions<T,int,ArraySlice<T>> Members

        /// <summary>
        /// Sets values through regular indexing.
        /// </summary>
        /// <param name="length">The vector length, which determines the number of elements that are set.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="operand">The array to set values in.</param>
        public void SetValue(int length, T value, ArraySlice<T> operand)
        {
            // Contiguous storage allows a bulk clear, and a plain indexed loop in place of stride
            // arithmetic.
            if (operand.Stride == 1) // The usual case
            {
                // Array.Clear writes default(T), so zero-filling works only when a zero value is
                // wanted.
                if (Operations<T>.IsZero(value)) // This often works!
                {
                    // default(T) must itself count as zero, or Array.Clear would write something
                    // other than value. For types where it does not, the loop below is used.
                    if (Operations<T>.IsZero(default(T)))
                    {
                        Array.Clear(operand.Values, operand.Offset, length);
                        return;
                    }
                }

                // The bound is absolute in the backing array, so Offset = 3 and length = 4 fill
                // indices 3 to 6.
                int limit = operand.Offset + length;
                T[] opValues = operand.Values;
                for (int i = operand.Offset; i < limit; i++)
                {
                    opValues[i] = value;
                }
            }
            else // Slicing...
            {
                // With a stride s, element i lives at Offset + i·s. For example, Offset 2 and
                // stride 3 write indices 2, 5, 8 and so on.
                int resultIndex = operand.Offset;
                int resultSliceStride = operand.Stride;
                T[] resultValues = operand.Values;
                for (int i = 0; i < length; i++)
                {
                    resultValues[resultIndex] = value;
                    resultIndex += resultSliceStride;
                }
            }
        }

        /// <summary>
        /// Gets the sum of all the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array to sum.</param>
        /// <returns>The sum of all the elements of the <paramref name="operand"/> array.</returns>
        public virtual T Sum(int length, ArraySlice<T> operand)
        {
            // An empty array (length 0) returns zero.
            T sum = Operations<T>.Zero;

            for (int i = 0; i < length; i++)
            {
                // Adds in index order, so for floating point types the rounding depends on that
                // order.
                sum = Operations<T>.Add(sum, operand[i]);
            }

            return sum;
        }

        /// <summary>
        /// Gets the greatest value among the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array to take the maximum of.</param>
        /// <returns>The greatest value among the elements of the given <paramref name="operand"/> array.</returns>
        public virtual T Max(int length, ArraySlice<T> operand)
        {
            // An empty array has no maximum, so NaN is returned rather than an exception being
            // thrown.
            if (length == 0) return Operations<T>.NaN;

            // Seeded with the first element so that the result is always one of the inputs.
            T result = operand[0];

            for (int i = 1; i < length; i++)
            {
                result = Math<T>.Max(result, operand[i]);
            }

            return result;
        }

        /// <summary>
        /// Gets the lowest value among the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array to take the minimum of.</param>
        /// <returns>
        /// The lowest value among the elements of the given <paramref name="operand"/> array.
        /// </returns>
        public virtual T Min(int length, ArraySlice<T> operand)
        {
            // An empty array has no minimum, so NaN is returned.
            if (length == 0) return Operations<T>.NaN;

            // Seeded with the first element so that the result is always one of the inputs.
            T result = operand[0];

            for (int i = 1; i < length; i++)
            {
                result = Math<T>.Min(result, operand[i]);
            }

            return result;
        }

        /// <summary>
        /// Adds a scalar to the values of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array to add the scalar value to.</param>
        /// <param name="value">The value to add to the elements of the array.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Add(int length, ArraySlice<T> operand, T value, ArraySlice<T> result)
        {
            // result may be the same slice as operand, because each element is read before it is
            // written.
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Add(operand[i], value);
            }
        }

        /// <summary>
        /// Subtracts the values of an array from a scalar value.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="value">The value to subtract the array values from.</param>
        /// <param name="operand">The array to subtract the scalar value from.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void SubtractFrom(int length, T value, ArraySlice<T> operand, ArraySlice<T> result)
        {
            // Computes value − operand[i], which is the reverse order from an ordinary
            // subtraction.
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Subtract(value, operand[i]);
            }
        }

        /// <summary>
        /// Multiplies the values of one array by the corresponding values in a second array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="first">The first operand array.</param>
        /// <param name="second">The second operand array.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Multiply(int length, ArraySlice<T> first, ArraySlice<T> second, ArraySlice<T> result)
        {
            // Element-wise product, not a dot product or a matrix product.
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Multiply(first[i], second[i]);
            }
        }

        /// <summary>
        /// Divides a scalar value by the values of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="value">The dividend.</param>
        /// <param name="operand">The array of divisor values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Divide(int length, T value, ArraySlice<T> operand, ArraySlice<T> result)
        {
            // Computes value / operand[i]. A zero divisor follows the division rules of T.
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Divide(value, operand[i]);
            }
        }

        /// <summary>
        /// The values of one array are divided by the corresponding values in a second array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="first">The array of dividend values.</param>
        /// <param name="second">The array of divisor values.</param>
        /// <param name="result">The array to write thhe results in.</param>
        public virtual void Divide(int length, ArraySlice<T> first, ArraySlice<T> second, ArraySlice<T> result)
        {
            // The results follow the division rules of T for zero divisors.
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Divide(first[i], second[i]);
            }
        }

        /// <summary>
        /// Computes the absolute value.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        public virtual void Abs(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Abs(operand[i]);
            }
        }

        /// <summary>
        /// Computes the smallest integer greater than or equal to a real number.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        public virtual void Ceiling(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Ceiling(operand[i]);
            }
        }

        /// <summary>
        /// Computes the largest integer less than or equal to a real number.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        public virtual void Floor(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Floor(operand[i]);
            }
        }

        /// <summary>
        /// Computes the maximum value between the values of an array and the given constant.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="value">The value to compute the maximum with.</param>
        /// <param name="result">The result.</param>
        /// <remarks>
        /// If <paramref name="value"/> happens to be <c>NaN</c>, the result is also <c>NaN</c>
        /// (if that is supported).
        /// </remarks>
        public virtual void Max(int length, ArraySlice<T> operand, T value, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                // NaN handling follows Math<T>.Max, as described in the remarks.
                result[i] = Math<T>.Max(operand[i], value);
            }
        }

        /// <summary>
        /// Computes the minimum value between the elements of an array and a scalar value.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="value">The value to compute the minimum with.</param>
        /// <param name="result">The result.</param>
        /// <remarks>
        /// If <paramref name="value"/> happens to be <c>NaN</c>, the result is also <c>NaN</c>
        /// (if that is supported).
        /// </remarks>
        public virtual void Min(int length, ArraySlice<T> operand, T value, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                // NaN handling follows Math<T>.Min, as described in the remarks.
                result[i] = Math<T>.Min(operand[i], value);
            }
        }

        /// <summary>
        /// Computes the exponentials of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Exp(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Exp(operand[i]);
            }
        }

        /// <summary>
        /// Computes the natural (base-<i>e</i>) logarithms of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Log(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Log(operand[i]);
            }
        }

        /// <summary>
        /// Computes the square roots of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Sqrt(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Sqrt(operand[i]);
            }
        }

        /// <summary>
        /// Raises the elements of an array to a given power.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand elements.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Pow(int length, ArraySlice<T> operand, T exponent, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Pow(operand[i], exponent);
            }
        }

        /// <summary>
        /// Raises the elements of an array to a given integral power.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand elements.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Pow(int length, ArraySlice<T> operand, int exponent,
            ArraySlice<T> result)
        {
            // Small exponents are handled directly because they are common and cheaper than a
            // general power.
            switch (exponent)
            {
                // Every element becomes one, whatever operand holds, including zero.
                case 0:
                    // Goes through SetValue, so the contiguous fast path still applies.
                    SetValue(length, Operations<T>.One, result);
                    break;
                // A plain copy, so no arithmetic error is added.
                case 1:
                    for (int i = 0; i < length; i++)
                    {
                        result[i] = operand[i];
                    }
                    break;
                // One multiplication per element.
                case 2:
                    for (int i = 0; i < length; i++)
                    {
                        result[i] = Operations<T>.Multiply(operand[i], operand[i]);
                    }
                    break;
                // Uses Reciprocal, so zero elements follow T's rules for 1/0.
                case -1:
                    for (int i = 0; i < length; i++)
                    {
                        result[i] = Operations<T>.Reciprocal(operand[i]);
                    }
                    break;
                // Every other exponent, including larger negative ones, is passed to PowN.
                default:
                    for (int i = 0; i < length; i++)
                    {
                        result[i] = Operations<T>.PowN(operand[i], exponent);
                    }
                    break;
            }
        }

        /// <summary>
        /// Computes sqrt(first² + second²) for each element through Operations&lt;T&gt;.Hypot.
        /// </summary>
        public virtual void Hypot(int length, ArraySlice<T> first, ArraySlice<T> second, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Hypot(first[i], second[i]);
            }
        }

        /// <summary>
        /// Returns sinus of each element of the input array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Sin(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Sin(operand[i]);
            }
        }

        /// <summary>
        /// Returns cosine of each element of the given array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Cos(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Cos(operand[i]);
            }
        }

        /// <summary>
        /// Returns tangent of each element of the given array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Tan(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Tan(operand[i]);
            }
        }

        /// <summary>
        /// Computes the arc sinus of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Asin(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Asin(operand[i]);
            }
        }

        /// <summary>
        /// Computes the arc cosine of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Acos(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Acos(operand[i]);
            }
        }

        /// <summary>
        /// Computes the arc tangent of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Atan(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Atan(operand[i]);
            }
        }

        /// <summary>
        /// Computes the arc tangent of the quotients of the elements of two arrays.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="y">The array of numerator values.</param>
        /// <param name="x">The array of denominator values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Atan2(int length, ArraySlice<T> y, ArraySlice<T> x, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                // The argument order is y then x, which gives the angle of the point (x, y) across
                // all four quadrants.
                result[i] = Operations<T>.Atan2(y[i], x[i]);
            }
        }

        /// <summary>
        /// Computes the hyperbolic sine of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Sinh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Sinh(operand[i]);
            }
        }

        /// <summary>
        /// Computes the hyperbolic cosine of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Cosh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Cosh(operand[i]);
            }
        }

        /// <summary>
        /// Computes the hyperbolic tangent of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Tanh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Tanh(operand[i]);
            }
        }

        /// <summary>
        /// Computes the inverse hyperbolic sine of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Asinh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = Operations<T>.Asinh(operand[i]);
            }
        }

        /// <summary>
        /// Computes the inverse hyperbolic cosine of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Acosh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                // Inputs outside the domain of this function follow the rules of Operations<T>.
                result[i] = Operations<T>.Acosh(operand[i]);
            }
        }
        /// <summary>
        /// Computes the inverse hyperbolic tangent of the elements of an array.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="operand">The array of operand values.</param>
        /// <param name="result">The array to write the results in.</param>
        public virtual void Atanh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
            {
                // Inputs outside the domain of this function follow the rules of Operations<T>.
                result[i] = Operations<T>.Atanh(operand[i]);
            }
        }
        #endregion

        #region IParallelized Members

        /// <summary>
        /// When a derived class provides indirect (native) implementations, it is recommended to override
        /// and set this property.
        /// </summary>
        public virtual int MaxDegreeOfParallelism { get { return 1; } set { } }

        /// <summary>
        /// A value of false means the parallelism setting belongs to this instance alone.
        /// </summary>
        public virtual bool HasSharedDegreeOfParallelism => false;
        #endregion
    }
}
