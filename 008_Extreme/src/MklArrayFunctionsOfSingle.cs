using System;
using Extreme.Providers.Mkl;

namespace Extreme
{
    /// <summary>
    /// Class to map Math Kernel Library's (MKL) vector methods
    /// into managed code.
    /// </summary>
    internal class MklArrayFunctionsOfSingle
        : Extreme.Mathematics.LinearAlgebra.Implementation.ManagedArrayFunctionsOfSingle
    {
        /// <summary>
        /// Constructs a new instance of the class.
        /// </summary>
        public MklArrayFunctionsOfSingle()
        {
        }

        /// <summary>
        /// Gets the name of this mathematical operations provider.
        /// </summary>
        public override string Name
        {
            // The name is reported by the native library.
            get { return Mkl.GetName(); }
        }

        /// <summary>
        /// Gets the expected platform on which this provider assembly will run.
        /// </summary>
        public override Providers.Platform Platform
        {
            // The platform is reported as 64-bit regardless of the running process.
            get { return Providers.Platform.x86_64; }
        }

        /// <summary>
        /// Gets or sets the maximum degree of parallelism of the provider.
        /// </summary>
        /// <value>
        /// The maximum degree of parallelism.
        /// </value>
        /// <remarks>
        /// <para>
        /// Value of <see cref="Environment.ProcessorCount"/> means that it will use 
        /// all available logical cores. 
        /// </para>
        /// <para>
        /// The operations that support parallelism are the vectorized
        /// mathematical functions, norms, and the level 3 BLAS routines
        /// (matrix-matrix multiplications).
        /// </para>
        /// </remarks>
        public override int MaxDegreeOfParallelism
        {
            get
            {
                // Vector math uses its own thread domain, separate from the BLAS domain used by
                // the sparse operations.
                return Mkl.GetMaxThreads(MklDomain.Vml);
            }

            set
            {
                // This sets the thread count for the vector math domain process-wide, affecting
                // every caller of these functions.
                Mkl.SetMaxThreads(MklDomain.Vml, value);
            }
        }

        /// <summary>
        /// Calculates the absolute value of each element of the vector value.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Abs(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            // The native vector routines take only an offset, with no stride. The native path is
            // used only when every slice is contiguous, and any other layout falls back to the
            // managed base implementation.
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Abs(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            // This is reached whenever any slice has a non-unit stride. The result should then
            // match the native path in value but not necessarily in the last bits.
            base.Abs(shape, operand, result);
        }


        /// <summary>
        /// Computes an inverse cosine of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Acos(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Acos(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            // Non-contiguous slices use the managed implementation.
            base.Acos(shape, operand, result);
        }

        /// <summary>
        /// Computes an inverse hyperbolic cosine of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Acosh(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Acosh(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Acosh(shape, operand, result);
        }

        /// <summary>
        /// Computes an inverse sine of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Asin(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Asin(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Asin(shape, operand, result);
        }

        /// <summary>
        /// Computes an inverse hyperbolic sine of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Asinh(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Asinh(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Asinh(shape, operand, result);
        }

        /// <summary>
        /// Computes an inverse tangent of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Atan(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Atan(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Atan(shape, operand, result);
        }

        /// <summary>
        /// Computes the arctangent of the two values y and x.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="y">The numerator array slice.</param>
        /// <param name="x">The denominator array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Atan2(int shape,
            Extreme.Collections.ArraySlice<float> y,
            Extreme.Collections.ArraySlice<float> x,
            Extreme.Collections.ArraySlice<float> result)
        {
            // All three slices must be contiguous for the native call, because the routine accepts
            // no strides.
            if (y.Stride == 1)
            {
                if (x.Stride == 1)
                {
                    if (result.Stride == 1)
                    {
                        MklRoutines.Atan2(shape, y.Values,
                            y.Offset, x.Values, x.Offset, result.Values, result.Offset);
                        return;
                    }
                }
            }
            // If any of y, x or result is strided, the whole operation runs in managed code.
            base.Atan2(shape, y, x, result);
        }

        /// <summary>
        /// Computes an inverse hyperbolic tangent of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Atanh(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Atanh(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Atanh(shape, operand, result);
        }

        /// <summary>
        /// Rounds each vector element to the least integral part that is not
        /// less than the vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Ceiling(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Ceiling(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Ceiling(shape, operand, result);
        }

        /// <summary>
        /// Computes a cosine of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Cos(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            // This is equivalent to the nested checks used elsewhere: both slices must have unit
            // stride.
            if (operand.Stride == 1 && result.Stride == 1)
            {
                MklRoutines.Cos(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                return;
            }
            base.Cos(shape, operand, result);
        }

        /// <summary>
        /// Computes a hyperbolic cosine of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Cosh(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Cosh(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Cosh(shape, operand, result);
        }

        /// <summary>
        /// Divides the elements of two vectors element-wise.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="first">The first array slice.</param>
        /// <param name="second">The second array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Divide(int shape,
            Extreme.Collections.ArraySlice<float> first,
            Extreme.Collections.ArraySlice<float> second,
            Extreme.Collections.ArraySlice<float> result)
        {
            // All three operands must be contiguous. Division by zero is handled by the native
            // routine or the base class, not here.
            if (first.Stride == 1)
            {
                if (second.Stride == 1)
                {
                    if (result.Stride == 1)
                    {
                        MklRoutines.Div(shape, first.Values,
                            first.Offset, second.Values, second.Offset,
                            result.Values, result.Offset);
                        return;
                    }
                }
            }
            base.Divide(shape, first, second, result);
        }

        /// <summary>
        /// Computes an exponential function of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Exp(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Exp(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Exp(shape, operand, result);
        }

        /// <summary>
        /// Rounds each vector element down to the largest integral part that is not
        /// greater than the vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Floor(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Floor(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Floor(shape, operand, result);
        }

        /// <summary>
        /// Computes the square root of a sum of element-wise squared vector elements.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="first">The first array slice.</param>
        /// <param name="second">The second array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Hypot(int shape,
            Extreme.Collections.ArraySlice<float> first,
            Extreme.Collections.ArraySlice<float> second,
            Extreme.Collections.ArraySlice<float> result)
        {
            // Both inputs and the result must have unit stride for the native path.
            if (first.Stride == 1 && second.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Hypot(shape,
                        first.Values, first.Offset,
                        second.Values, second.Offset,
                        result.Values, result.Offset);
                    return;
                }
            }
            base.Hypot(shape, first, second, result);
        }

        /// <summary>
        /// Computes a natural logarithm of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Log(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    // The native routine for the natural logarithm is named Ln.
                    MklRoutines.Ln(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Log(shape, operand, result);
        }

        ///<summary>
        /// Multiplies the corresponding elements of two vectors.
        ///</summary>
        ///<param name="shape">The length of the arrays.</param>
        /// <param name="first">The first array slice.</param>
        /// <param name="second">The second array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Multiply(int shape,
            Extreme.Collections.ArraySlice<float> first,
            Extreme.Collections.ArraySlice<float> second,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (first.Stride == 1)
            {
                if (second.Stride == 1 && result.Stride == 1)
                {
                    MklRoutines.Mul(shape, first.Values, first.Offset,
                        second.Values, second.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Multiply(shape, first, second, result);
        }

        /// <summary>
        /// Raises each vector element to the specified power.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="values">The input array slice.</param>
        /// <param name="exponent">The exponent to raise to.</param>
        /// <param name="result">The output array slice.</param>
        /// <remarks>
        /// This method raises each element of <paramref name="values"/> to the 
        /// specified power.
        /// </remarks>
        public override void Pow(int shape,
            Extreme.Collections.ArraySlice<float> values,
            int exponent,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (values.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    // The integer exponent is passed to a separate native routine from the
                    // floating-point overload. Keeping the overloads distinct matters, because the
                    // two routines are not interchangeable.
                    MklRoutines.Ipowx(shape, values.Values, values.Offset, 
                        exponent, result.Values, result.Offset);
                    return;
                }
            }
            base.Pow(shape, values, exponent, result);
        }

        /// <summary>
        /// Raises each vector element to the specified power.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="value">The input array slice.</param>
        /// <param name="exponent">The exponent to raise to.</param>
        /// <param name="result">The output array slice.</param>
        /// <remarks>
        /// This method raises each element of <paramref name="value"/> to the 
        /// specified power.
        /// </remarks>
        public override void Pow(int shape,
            Extreme.Collections.ArraySlice<float> value,
            float exponent,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (value.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    // The same floating-point exponent is applied to every element. For example,
                    // exponent 0.5 takes square roots.
                    MklRoutines.Powx(shape, value.Values, value.Offset,
                        exponent, result.Values, result.Offset);
                    return;
                }
            }
            base.Pow(shape, value, exponent, result);
        }

        /// <summary>
        /// Computes a sine of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Sin(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            // Same contiguity rule as Cos, written as a single condition.
            if (operand.Stride == 1 && result.Stride == 1)
            {
                MklRoutines.Sin(shape, operand.Values,
                    operand.Offset, result.Values, result.Offset);
                return;
            }
            base.Sin(shape, operand, result);
        }

        /// <summary>
        /// Computes a hyperbolic sine of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Sinh(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Sinh(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Sinh(shape, operand, result);
        }

        /// <summary>
        /// Computes the square root of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Sqrt(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Sqrt(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Sqrt(shape, operand, result);
        }

        /// <summary>
        /// Computes a tangent of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Tan(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Tan(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Tan(shape, operand, result);
        }

        /// <summary>
        /// Computes a hyperbolic tangent of each vector element.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array slice.</param>
        /// <param name="result">The output array slice.</param>
        public override void Tanh(int shape,
            Extreme.Collections.ArraySlice<float> operand,
            Extreme.Collections.ArraySlice<float> result)
        {
            if (operand.Stride == 1)
            {
                if (result.Stride == 1)
                {
                    MklRoutines.Tanh(shape, operand.Values,
                        operand.Offset, result.Values, result.Offset);
                    return;
                }
            }
            base.Tanh(shape, operand, result);
        }
    }
}
