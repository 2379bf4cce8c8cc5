/*
 * Carries out element-wise vector operations on bool values by treating true and false as a small
 * arithmetic. In that arithmetic, addition and maximum become OR, and multiplication and minimum
 * become AND. Each loop method walks indices 0 through shape−1 and writes the result slice at the
 * index it reads, so a shape of zero or less writes nothing. Operations with no boolean meaning,
 * such as trigonometric, exponential, logarithmic, division and subtraction, throw
 * NotSupportedException. The class keeps no state, reports the managed platform and a single
 * degree of parallelism, and Pow calls SetValue to fill its result.
 */
using System;

using Extreme.Collections;
using Extreme.Providers;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal class ManagedBoolVectorFunctions: IVectorFunctions<bool>
    {

        #region IImplementation Members

        public bool HasSharedDegreeOfParallelism
        {
            get { return false; }
        }

        /// <summary>
        /// Reports the interface this class fulfils, not the class's own type.
        /// </summary>
        public Type ImplementedType
        {
            get { return typeof(IVectorFunctions<bool>); }
        }

        /// <summary>
        /// Parallelism is fixed at one. The setter discards any value, so every operation runs as
        /// one sequential pass.
        /// </summary>
        public int MaxDegreeOfParallelism
        {
            get { return 1; }
            set { }
        }

        public string Name
        {
            get { return "Managed implementation for Int64"; }
        }

        public Platform Platform
        {
            get { return Platform.Managed; }
        }

        #endregion

        /// <summary>
        /// The absolute value of a bool is the bool itself, so the operand is copied element by
        /// element into the result.
        /// </summary>
        public void Abs(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            for (int i = 0; i < shape; i++)
                result[i] = operand[i];
        }

        /// <summary>
        /// Trigonometric functions have no boolean meaning and throw regardless of the inputs, even
        /// for a shape of zero.
        /// </summary>
        public void Acos(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Acosh(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Adding a scalar is OR. With value true every result element is true; with value false
        /// the operand is copied unchanged.
        /// </summary>
        public void Add(int shape, ArraySlice<bool> operand, bool value, ArraySlice<bool> result)
        {
            for (int i = 0; i < shape; i++)
                result[i] = value | operand[i];
        }

        public void Asin(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Asinh(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Atan(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Atan2(int shape, ArraySlice<bool> y, ArraySlice<bool> x, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Atanh(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Rounding cannot change a bool, so Ceiling, like Floor, is a plain copy.
        /// </summary>
        public void Ceiling(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            for (int i = 0; i < shape; i++)
                result[i] = operand[i];
        }

        public void Cos(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Cosh(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Division is not defined for bool, both element-wise and scalar-by-vector, and always
        /// throws.
        /// </summary>
        public void Divide(int shape, ArraySlice<bool> first, ArraySlice<bool> second, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Divide(int shape, bool value, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Exp(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Floor(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            for (int i = 0; i < shape; i++)
                result[i] = operand[i];
        }

        public void Hypot(int shape, ArraySlice<bool> first, ArraySlice<bool> second, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Log(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reduces by OR, so the maximum is true as soon as any element is true. An empty vector
        /// (shape zero) returns false, the smaller bool.
        /// </summary>
        public bool Max(int shape, ArraySlice<bool> operand)
        {
            bool max = false;
            for (int i = 0; i < shape; i++)
                max |= operand[i];
            return max;
        }

        /// <summary>
        /// Element-wise maximum against a scalar is the same OR as Add with a scalar.
        /// </summary>
        public void Max(int shape, ArraySlice<bool> operand, bool value, ArraySlice<bool> result)
        {
            for (int i = 0; i < shape; i++)
                result[i] = value | operand[i];
        }

        /// <summary>
        /// Reduces by AND, starting from true. An empty vector therefore returns true, and a single
        /// false element makes the result false.
        /// </summary>
        public bool Min(int shape, ArraySlice<bool> operand)
        {
            bool min = true;
            for (int i = 0; i < shape; i++)
                min &= operand[i];
            return min;
        }

        /// <summary>
        /// Element-wise minimum against a scalar. Value false clears every result element, and
        /// value true copies the operand.
        /// </summary>
        public void Min(int shape, ArraySlice<bool> operand, bool value, ArraySlice<bool> result)
        {
            for (int i = 0; i < shape; i++)
                result[i] = value & operand[i];
        }

        /// <summary>
        /// The element-wise product is AND. For example, {true, true, false} times {true, false,
        /// false} gives {true, false, false}.
        /// </summary>
        public void Multiply(int shape, ArraySlice<bool> first, ArraySlice<bool> second, ArraySlice<bool> result)
        {
            for (int i = 0; i < shape; i++)
                result[i] = first[i] & second[i];
        }

        /// <summary>
        /// A false exponent is treated as zero and a true one as one. That leaves only two
        /// outcomes: an all-true result, or a copy of values.
        /// </summary>
        public void Pow(int shape, ArraySlice<bool> values, bool exponent, ArraySlice<bool> result)
        {
            // If the exponent is zero, the result is one; 
            if (!exponent)
            {
                SetValue(shape, true, result);
            }
            else
            {
                // if the exponent is an odd number, the values are unchanged,
                for (int i = 0; i < shape; i++)
                    result[i] = values[i];
            }
        }

        /// <summary>
        /// Any non-zero integer exponent, including a negative one, maps to true and copies the
        /// values; only 0 fills the result with true. For example, exponent 3 copies {false, true}
        /// unchanged.
        /// </summary>
        public void Pow(int shape, ArraySlice<bool> values, int exponent, ArraySlice<bool> result)
        {
            Pow(shape, values, exponent != 0, result);
        }

        /// <summary>
        /// Overwrites the first shape elements of operand in place. Pow relies on this to produce
        /// its all-true result.
        /// </summary>
        public void SetValue(int shape, bool value, ArraySlice<bool> operand)
        {
            for (int i = 0; i < shape; i++)
                operand[i] = value;
        }

        public void Sin(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Sinh(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Sqrt(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Subtracting from a scalar has no boolean counterpart here, so it throws.
        /// </summary>
        public void SubtractFrom(int shape, bool value, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sums with OR, matching Add, so the total saturates at true. For example, {true, true}
        /// sums to true, not to a count of two, and an empty vector sums to false.
        /// </summary>
        public bool Sum(int shape, ArraySlice<bool> operand)
        {
            bool sum = false;
            for (int i = 0; i < shape; i++)
                sum |= operand[i];
            return sum;
        }

        public void Tan(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }

        public void Tanh(int shape, ArraySlice<bool> operand, ArraySlice<bool> result)
        {
            throw new NotSupportedException();
        }
    }
}
