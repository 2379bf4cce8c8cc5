/*
 * Provides a managed, element-by-element implementation of IVectorFunctions<T>: reductions (Sum,
 * Max, Min), elementwise arithmetic, rounding, powers, and trigonometric and hyperbolic functions
 * over ArraySlice operands. The generic class computes through the Operations<T> and Math<T>
 * helpers, while the non-generic subclass overrides the numeric members for double with operators,
 * System.Math and Elementary. Each elementwise method reads operand[i] and writes result[i] for i
 * from 0 to length - 1 through the slice indexer, so strides are handled without special cases. In
 * cascading mode an instance also takes an already registered native implementation, or the first
 * non-managed one announced later, into the basic field.
 */
using System;
using Extreme.Providers;

using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Implements ArrayFunctions using managed code.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [CLSCompliant(false)]
    public class ManagedArrayFunctions<T> : IVectorFunctions<T>
    {
        /// <summary>
        /// Fixed at construction; it selects the reported Name and whether the AddedImplementation
        /// handler may set basic.
        /// </summary>
        bool cascading;
        /// <summary>
        /// Holds the implementation picked up in cascading mode; for a non-cascading instance it
        /// stays null unless the internal OnImplementationAvailable overload sets it.
        /// </summary>
        IVectorFunctions<T> basic;

        /// <summary>
        /// Prevents a default instance of the 
        /// class from being created.
        /// </summary>
        protected ManagedArrayFunctions()
            : this(false)
        {
        }

        /// <summary>
        /// A non-cascading instance does nothing more. A cascading one takes NativeImplementation
        /// if one is already registered and subscribes to AddedImplementation either way; because
        /// that event is static, the subscription keeps this instance reachable for as long as the
        /// handler stays attached.
        /// </summary>
        internal ManagedArrayFunctions(bool cascading)
        {
            this.cascading = cascading;
            if (cascading)
            {
                // If an implementation already exists, we can assume it's a
                // native implementation.
                if (ImplementationManager<IVectorFunctions<T>>.IsImplemented)
                    basic = ImplementationManager<IVectorFunctions<T>>.NativeImplementation;
                // Subscribe to this so we can pick up a native implementation 
                // when it is ready.
                ImplementationManager<IVectorFunctions<T>>
                    .AddedImplementation += OnImplementationAvailable;
            }
        }

        #region IImplementation Members

        /// <summary>
        /// Gets a value indicating the implementation name.
        /// </summary>
        /// <value><see cref="System.String"/> that returns the name of the implementation.</value>
        public virtual string Name
        {
            get
            {
                // The name depends only on the cascading flag, not on whether basic has been
                // filled.
                if (!cascading) return "Managed implementation";
                else return "Hybrid managed/native implementation";
            }
        }

        /// <summary>
        /// Gets the type implemented by this object.
        /// </summary>
        /// <value>A <see cref="System.Type"/> object that reflects the type
        /// that this object implements.</value>
        /// <remarks>
        /// If a class implementing the <see cref="IImplementation"/> interface
        /// exposes several different services, this property should return the
        /// common base type of all the services. If the exposed services are not
        /// related through inheritance, it should return 
        /// <see cref="System.Object">System.Object</see>.
        /// <para>The implementation of this property is required to support the
        /// <see cref="ImplementationManager{T}"/> class. Therefore, you should
        /// always return a non-null value.</para>
        /// <para>If this property is <see langword="null"/>, the system uses the
        /// type of the parameter given to 
        /// <see cref="M:ImplementationManager{T}.Use(T)"/> instead.
        /// In effect, that means any interface parameters will be unusable as an
        /// implementation type.
        /// </para>
        /// </remarks>
        public System.Type ImplementedType
        {
            // Always returns IVectorFunctions<T>, also for the double subclass, which inherits
            // this non-virtual property unchanged.
            get { return typeof(IVectorFunctions<T>); }
        }

        /// <summary>
        /// Gets a value indicating whether the implementation is 
        /// written in managed code.
        /// </summary>
        /// <value>One of the members of the <see cref="Platform"/> enumeration.</value>
        /// <remarks>
        /// This property allows client code to query this implementation and
        /// detemine whether it is written in managed code.
        /// </remarks>
        public virtual Platform Platform
        {
            // Reports Managed even for a cascading instance; the AddedImplementation handler reads
            // this same property on incoming implementations to reject managed ones.
            get { return Platform.Managed; }
        }

        #endregion

        /// <summary>
        /// Sets basic directly and replaces any earlier value, without the cascading and platform
        /// checks that the event handler applies.
        /// </summary>
        internal void OnImplementationAvailable(
            IVectorFunctions<T> basicOperations)
        {
            this.basic = basicOperations;
        }

        /// <summary>
        /// Keeps only the first non-managed implementation announced: a non-cascading instance, or
        /// one that already has basic, ignores the event, and an implementation reporting
        /// Platform.Managed is skipped.
        /// </summary>
        private void OnImplementationAvailable(object sender, ImplementationEventArgs<IVectorFunctions<T>> e)
        {
            if (!cascading || basic != null)
                return;
            if (e.Implementation.Platform != Platform.Managed)
                basic = e.Implementation;
        }
        #region IHasArrayFunctions<T> Members

        public void SetValue(int length, T value, ArraySlice<T> operand)
        {
            if (operand.Stride == 1)
            {
                // Array.Clear resets the range to default(T), so it stands in for assigning value
                // only when both value and default(T) test as zero; for double, filling with 0
                // takes this path. Otherwise the loop assigns value to each of the length
                // contiguous elements.
                if (Operations<T>.IsZero(value) && Operations<T>.IsZero(default(T)))
                {
                    Array.Clear(operand.Values, operand.Offset, length);
                    return;
                }
                var end = operand.Offset + length;
                var values = operand.Values;
                for (int i = operand.Offset; i < end; i++)
                    values[i] = value;
            }
            else
            {
                // Strided fill: index starts at the slice offset and advances by Stride, writing
                // exactly length elements; a length of 0 writes nothing.
                var index = operand.Offset;
                var operandStride = operand.Stride;
                var operandArray = operand.Values;
                for (int i = 0; i < length; i++)
                {
                    operandArray[index] = value;
                    index += operandStride;
                }
            }
        }

        /// <summary>
        /// Folds from Operations&lt;T&gt;.Zero in index order, so an empty range returns Zero; the
        /// Add delegate is read once before the loop rather than once per element.
        /// </summary>
        public virtual T Sum(int length, ArraySlice<T> operand)
        {
            T result = Operations<T>.Zero;
            var add = Operations<T>.Add;
            for (int i = 0; i < length; i++)
                result = add(result, operand[i]);
            return result;
        }

        /// <summary>
        /// An empty range has no first element, so NaN from Operations&lt;T&gt; is returned
        /// instead; otherwise the fold starts from operand[0] and compares the rest in order.
        /// </summary>
        public virtual T Max(int length, ArraySlice<T> operand)
        {
            if (length == 0)
                return Operations<T>.NaN;
            T result = operand[0];
            for (int i = 1; i < length; i++)
                result = Math<T>.Max(result, operand[i]);
            return result;
        }

        /// <summary>
        /// Same scheme as Max: NaN for length 0, otherwise a fold from operand[0] with
        /// Math&lt;T&gt;.Min.
        /// </summary>
        public virtual T Min(int length, ArraySlice<T> operand)
        {
            if (length == 0)
                return Operations<T>.NaN;
            T result = operand[0];
            for (int i = 1; i < length; i++)
                result = Math<T>.Min(result, operand[i]);
            return result;
        }

        /// <summary>
        /// Adds the same scalar to each of the first length elements, writing through the result
        /// slice's own offset and stride.
        /// </summary>
        public virtual void Add(int length, ArraySlice<T> operand, T value, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Add(operand[i], value);
        }

        /// <summary>
        /// The scalar is the minuend: result[i] = value - operand[i], the reverse of an ordinary
        /// subtraction of a scalar.
        /// </summary>
        public virtual void SubtractFrom(int length, T value, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Subtract(value, operand[i]);
        }

        public virtual void Multiply(int length, ArraySlice<T> first, ArraySlice<T> second, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Multiply(first[i], second[i]);
        }
        /// <summary>
        /// The scalar is the numerator: result[i] = value / operand[i], so the scalar is divided by
        /// each element rather than the other way round.
        /// </summary>
        public virtual void Divide(int length, T value, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Divide(value, operand[i]);
        }

        public virtual void Divide(int length, ArraySlice<T> first, ArraySlice<T> second, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Divide(first[i], second[i]);
        }

        public virtual void Abs(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Abs(operand[i]);
        }

        public virtual void Ceiling(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Ceiling(operand[i]);
        }

        public virtual void Floor(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Floor(operand[i]);
        }

        /// <summary>
        /// Clamps from below: each result is the larger of the element and value, so value 0 turns
        /// -2 into 0 and leaves 3 unchanged.
        /// </summary>
        public virtual void Max(int length, ArraySlice<T> operand, T value, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math<T>.Max(operand[i], value);
        }

        /// <summary>
        /// Clamps from above: each result is the smaller of the element and value, so value 0 turns
        /// 3 into 0 and leaves -2 unchanged.
        /// </summary>
        public virtual void Min(int length, ArraySlice<T> operand, T value, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math<T>.Min(operand[i], value);
        }

        public virtual void Exp(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Exp(operand[i]);
        }

        public virtual void Log(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Log(operand[i]);
        }

        public virtual void Sqrt(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Sqrt(operand[i]);
        }

        public virtual void Pow(int length, ArraySlice<T> operand, T exponent, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Pow(operand[i], exponent);
        }

        /// <summary>
        /// Small exponents get direct formulas instead of PowN. Exponent 0 fills result with One
        /// through SetValue without reading operand, 1 copies, 2 multiplies each element by itself,
        /// and -1 takes the reciprocal; any other exponent, such as 5 or -3, goes to
        /// Operations&lt;T&gt;.PowN.
        /// </summary>
        public virtual void Pow(int length, ArraySlice<T> operand, int exponent, ArraySlice<T> result)
        {
            switch (exponent)
            {
                case 0:
                    SetValue(length, Operations<T>.One, result);
                    break;
                case 1:
                    for (int i = 0; i < length; i++)
                        result[i] = operand[i];
                    break;
                case 2:
                    // The multiply delegate is fetched once and reused for every element.
                    var square = Operations<T>.Multiply;
                    for (int i = 0; i < length; i++)
                        result[i] = square(operand[i], operand[i]);
                    break;
                case -1:
                    for (int i = 0; i < length; i++)
                        result[i] = Operations<T>.Reciprocal(operand[i]);
                    break;
                default:
                    for (int i = 0; i < length; i++)
                        result[i] = Operations<T>.PowN(operand[i], exponent);
                    break;
            }
        }

        public virtual void Hypot(int length, ArraySlice<T> first, ArraySlice<T> second,
            ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Hypot(first[i], second[i]);
        }

        /// <summary>
        /// The trigonometric and hyperbolic methods from here on follow one pattern, passing each
        /// element in turn to the matching Operations&lt;T&gt; function.
        /// </summary>
        public virtual void Sin(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Sin(operand[i]);
        }

        public virtual void Cos(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Cos(operand[i]);
        }

        public virtual void Tan(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Tan(operand[i]);
        }

        public virtual void Asin(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Asin(operand[i]);
        }

        public virtual void Acos(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Acos(operand[i]);
        }

        public virtual void Atan(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Atan(operand[i]);
        }

        /// <summary>
        /// The argument order follows Atan2(y, x): the first slice supplies y and the second x.
        /// </summary>
        public virtual void Atan2(int length, ArraySlice<T> y, ArraySlice<T> x, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Atan2(y[i], x[i]);
        }

        public virtual void Sinh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Sinh(operand[i]);
        }

        public virtual void Cosh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Cosh(operand[i]);
        }

        public virtual void Tanh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Tanh(operand[i]);
        }

        public virtual void Asinh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Asinh(operand[i]);
        }

        public virtual void Acosh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Acosh(operand[i]);
        }

        public virtual void Atanh(int length, ArraySlice<T> operand, ArraySlice<T> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Operations<T>.Atanh(operand[i]);
        }

        #endregion

        #region IProcessorSharedResource Members

        /// <summary>
        /// The managed loops run sequentially, so the reported degree is always 1 and any assigned
        /// value is discarded.
        /// </summary>
        public virtual int MaxDegreeOfParallelism
        {
            get { return 1; }
            set { }
        }

        public virtual bool HasSharedDegreeOfParallelism
        {
            // No shared setting exists, so this always reports false.
            get { return false; }
        }

        #endregion

    }
    /// <summary>
    /// Implements <see cref="ArrayFunctions{T}"/> using managed code.
    /// </summary>
    /// <remarks>
    /// <para>The main function of this class is to serve as a base class for
    /// specific implementations for which some functions may be provided by
    /// native code.</para>
    /// </remarks>
    public class ManagedArrayFunctions : ManagedArrayFunctions<double>
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="ManagedArrayFunctions"/>
        /// class from being created.
        /// </summary>
        protected ManagedArrayFunctions()
            : this(false)
        {
        }

        /// <summary>
        /// Passes cascading straight to the generic base, which does all of the implementation
        /// tracking.
        /// </summary>
        internal ManagedArrayFunctions(bool cascading)
            : base(cascading)
        { }

        #region Array functions

        /// <summary>
        /// Plain double accumulation in index order starting from 0, so an empty range sums to 0
        /// and rounding follows that order.
        /// </summary>
        public override double Sum(int length, ArraySlice<double> operand)
        {
            double result = 0;
            for (int i = 0; i < length; i++)
                result += operand[i];
            return result;
        }

        /// <summary>
        /// System.Math.Max returns NaN when either argument is NaN, so a single NaN element makes
        /// the whole result NaN; an empty range also returns NaN.
        /// </summary>
        public override double Max(int length, ArraySlice<double> operand)
        {
            if (length == 0)
                return double.NaN;
            double result = operand[0];
            for (int i = 1; i < length; i++)
                result = Math.Max(result, operand[i]);
            return result;
        }

        /// <summary>
        /// Same as Max but with Math.Min: NaN for length 0 and whenever any element is NaN.
        /// </summary>
        public override double Min(int length, ArraySlice<double> operand)
        {
            if (length == 0)
                return double.NaN;
            double result = operand[0];
            for (int i = 1; i < length; i++)
                result = Math.Min(result, operand[i]);
            return result;
        }
        /// <summary>
        /// The double overrides from here on repeat the generic loops, using operators and
        /// System.Math calls in place of the Operations&lt;T&gt; and Math&lt;T&gt; helpers.
        /// </summary>
        public override void Add(int length, ArraySlice<double> operand, double value, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = operand[i] + value;
        }

        public override void SubtractFrom(int length, double value, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = value - operand[i];
        }

        public override void Multiply(int length, ArraySlice<double> first, ArraySlice<double> second, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = first[i] * second[i];
        }

        public override void Divide(int length, double value, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = value / operand[i];
        }

        public override void Divide(int length, ArraySlice<double> first, ArraySlice<double> second, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = first[i] / second[i];
        }

        public override void Abs(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Abs(operand[i]);
        }

        public override void Ceiling(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Ceiling(operand[i]);
        }

        public override void Floor(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Floor(operand[i]);
        }

        public override void Max(int length, ArraySlice<double> operand, double value, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Max(operand[i], value);
        }

        public override void Min(int length, ArraySlice<double> operand, double value, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Min(operand[i], value);
        }

        public override void Exp(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Exp(operand[i]);
        }

        public override void Log(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Log(operand[i]);
        }

        public override void Sqrt(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Sqrt(operand[i]);
        }

        /// <summary>
        /// An exponent with no fractional part, one equal to its int cast, is routed to the int
        /// overload so that its special cases apply. For example, 2.0 becomes the squaring case and
        /// 3.0 the Elementary.Pow case, while 0.5 stays with Math.Pow.
        /// </summary>
        public override void Pow(int length, ArraySlice<double> operand, double exponent, ArraySlice<double> result)
        {
            if (exponent == (int)exponent)
                this.Pow(length, operand, (int)exponent, result);
            else
                for (int i = 0; i < length; i++)
                    result[i] = Math.Pow(operand[i], exponent);
        }

        /// <summary>
        /// Same special cases as the generic version, with double literals. Exponent 0 writes 1 for
        /// every element, including NaN or infinite ones, and -1 computes 1 / x, which gives
        /// infinity for a zero element under IEEE arithmetic.
        /// </summary>
        public override void Pow(int length, ArraySlice<double> operand, int exponent, ArraySlice<double> result)
        {
            switch (exponent)
            {
                case 0:
                    for (int i = 0; i < length; i++)
                        result[i] = 1;
                    break;
                case 1:
                    for (int i = 0; i < length; i++)
                        result[i] = operand[i];
                    break;
                case 2:
                    for (int i = 0; i < length; i++)
                        result[i] = operand[i] * operand[i];
                    break;
                case -1:
                    for (int i = 0; i < length; i++)
                        result[i] = 1 / operand[i];
                    break;
                default:
                    for (int i = 0; i < length; i++)
                        result[i] = Elementary.Pow(operand[i], exponent);
                    break;
            }
        }

        /// <summary>
        /// Hypot and the inverse hyperbolic functions below come from Elementary; the other
        /// functions call System.Math directly.
        /// </summary>
        public override void Hypot(int length, ArraySlice<double> first, ArraySlice<double> second, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Elementary.Hypot(first[i], second[i]);
        }

        public override void Sin(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Sin(operand[i]);
        }

        public override void Cos(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Cos(operand[i]);
        }

        public override void Tan(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Tan(operand[i]);
        }

        public override void Asin(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Asin(operand[i]);
        }

        public override void Acos(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Acos(operand[i]);
        }

        public override void Atan(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Atan(operand[i]);
        }

        /// <summary>
        /// The first slice is y and the second x, matching the order of Math.Atan2(y, x).
        /// </summary>
        public override void Atan2(int length, ArraySlice<double> y, ArraySlice<double> x, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Atan2(y[i], x[i]);
        }

        public override void Sinh(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Sinh(operand[i]);
        }

        public override void Cosh(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Cosh(operand[i]);
        }

        public override void Tanh(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Math.Tanh(operand[i]);
        }

        public override void Asinh(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Elementary.Asinh(operand[i]);
        }

        public override void Acosh(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Elementary.Acosh(operand[i]);
        }

        public override void Atanh(int length, ArraySlice<double> operand, ArraySlice<double> result)
        {
            for (int i = 0; i < length; i++)
                result[i] = Elementary.Atanh(operand[i]);
        }
        #endregion
    }
}
