/*
 * Carries out element-wise operations and reductions on long vectors, each as a sequential loop
 * over indexes 0 to shape - 1 of the given ArraySlice arguments. Parallelism is fixed at one, and
 * any value set is discarded. Transcendental and root functions throw NotSupportedException.
 * Ceiling and Floor copy values because integers are already whole. Pow goes through PowerInternal
 * for every element.
 */
using System;

using Extreme.Collections;
using Extreme.Providers;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

#nullable enable

namespace Extreme
{
    /// <summary>
    /// Native (managed) implementation of the linear algebra functions for
    /// <see cref="long"/> values.
    /// </summary>
    internal class NP : IVectorFunctions<long>
    {
        #region Implementation of IParallelized

        /// <summary>
        /// Gets whether the degree of parallelism used for this implementation
        /// is shared among all implementations.
        /// </summary>
        public bool HasSharedDegreeOfParallelism => false;
        #endregion

        #region IImplementation Members

        /// <summary>
        /// Reports the interface this class provides, not the class's own type.
        /// </summary>
        public Type ImplementedType => typeof(IVectorFunctions<long>);

        /// <summary>
        /// The setter discards the value, so the getter always reports 1.
        /// </summary>
        public int MaxDegreeOfParallelism { get => 1; set => _ = value; }

        public string Name => "Managed implementation for Int64";

        public Platform Platform => Platform.Managed;
        #endregion

        #region IVectorFunctions<long> Members

        /// <summary>
        /// System.Math.Abs throws OverflowException for long.MinValue. As in the other element-wise
        /// methods, each step reads index i of the inputs before writing index i of result, and
        /// touches no other index.
        /// </summary>
        public void Abs(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                result[index] = System.Math.Abs(operand[index]);
            }
        }

        public void Acos(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Acosh(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Adds the scalar to every element; SubtractFrom and the scalar Divide put the scalar on
        /// the left instead.
        /// </summary>
        public void Add(int shape, ArraySlice<long> operand, long value, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                result[index] = value + operand[index];
            }
        }

        public void Asin(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Asinh(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Atan(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Atan2(int shape, ArraySlice<long> y, ArraySlice<long> x, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Atanh(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Ceiling(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                result[index] = operand[index];
            }
        }

        public void Cos(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Cosh(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Divide(int shape, ArraySlice<long> first, ArraySlice<long> second, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                // Integer division truncates toward zero, so -7 / 2 gives -3, and a zero divisor
                // throws DivideByZeroException.
                result[index] = first[index] / second[index];
            }
        }

        public void Divide(int shape, long value, ArraySlice<long> operand, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                result[index] = value / operand[index];
            }
        }

        public void Exp(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Floor(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                result[index] = operand[index];
            }
        }

        public void Hypot(int shape, ArraySlice<long> first, ArraySlice<long> second, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Log(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public long Max(int shape, ArraySlice<long> operand)
        {
            // Seeding with long.MinValue makes an empty range (shape 0) return long.MinValue
            // rather than throw; Min does the same with long.MaxValue.
            long max = long.MinValue;
            for (int index = 0; index < shape; index++)
            {
                max = System.Math.Max(max, operand[index]);
            }
            return max;
        }

        public void Max(int shape, ArraySlice<long> operand, long value, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                // Clamps each element from below, so every result is at least value: with value 0,
                // -3 becomes 0 and 5 stays 5.
                result[index] = System.Math.Max(value, operand[index]);
            }
        }

        public long Min(int shape, ArraySlice<long> operand)
        {
            long min = long.MaxValue;
            for (int index = 0; index < shape; index++)
            {
                min = System.Math.Min(min, operand[index]);
            }
            return min;
        }

        public void Min(int shape, ArraySlice<long> operand, long value, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                // Clamps from above: with value 10, 12 becomes 10 and 4 stays 4.
                result[index] = System.Math.Min(value, operand[index]);
            }
        }

        public void Multiply(int shape, ArraySlice<long> first, ArraySlice<long> second, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                result[index] = first[index] * second[index];
            }
        }

        /// <summary>
        /// Raises value to a non-negative power. Exponents 0 to 4 are unrolled, with case 4
        /// squaring twice (3 becomes 9, then 81). Larger exponents multiply y times, so 2^5 takes
        /// five multiplications to reach 32. Zero to the zero gives 1, and a negative exponent
        /// throws NotSupportedException.
        /// </summary>
        private static long PowerInternal(long value, long y)
        {
            switch (y)
            {
                case 0:
                    return 1;
                case 1:
                    return value;
                case 2:
                    return value * value;
                case 3:
                    return value * value * value;
                case 4:
                    value *= value;
                    return value * value;
            }
            if (y < 0)
            {
                throw new NotSupportedException();
            }

            long result = 1;
            // The post-decrement tests y before lowering it, so the body runs exactly y times.
            while (y-- > 0)
            {
                result *= value;
            }
            return result;
        }

        public void Pow(int shape, ArraySlice<long> values, long exponent, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                result[index] = PowerInternal(values[index], exponent);
            }
        }

        public void Pow(int shape, ArraySlice<long> values, int exponent, ArraySlice<long> result)
        {
            // Widens the int exponent to long and delegates, so both overloads share the rules of
            // PowerInternal.
            Pow(shape, values, (long)exponent, result);
        }

        /// <summary>
        /// Writes value into the first shape elements of operand, which here serves as the output.
        /// </summary>
        public void SetValue(int shape, long value, ArraySlice<long> operand)
        {
            for (int index = 0; index < shape; index++)
            {
                operand[index] = value;
            }
        }

        public void Sin(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Sinh(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Sqrt(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void SubtractFrom(int shape, long value, ArraySlice<long> operand, ArraySlice<long> result)
        {
            for (int index = 0; index < shape; index++)
            {
                result[index] = value - operand[index];
            }
        }

        public long Sum(int shape, ArraySlice<long> operand)
        {
            // Accumulates in a long, so overflow follows the build's checked setting; an empty
            // range sums to 0.
            long sum = 0;
            for (int index = 0; index < shape; index++)
            {
                sum += operand[index];
            }
            return sum;
        }

        public void Tan(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }

        public void Tanh(int shape, ArraySlice<long> operand, ArraySlice<long> result)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
