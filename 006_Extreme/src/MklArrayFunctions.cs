#region Using directives

using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Providers;
using Extreme.Providers.InteropServices;
using Extreme.Providers.Mkl;
#endregion

namespace Extreme {
    /// <content>
    /// Provides array functions based on the Intel Math Kernel Library.
    /// </content>
    internal class MklArrayFunctions : ManagedArrayFunctions {
        /// <summary>
        /// Constructs a new instance of the <see cref="MklArrayFunctions"/> class.
        /// </summary>
        public MklArrayFunctions()
            : base() {
        }

        /// <summary>
        /// Gets the name of the current implementation.
        /// </summary>
        /// <value>
        /// A string containing the provider name as returned by <see cref="MklProvider.ToString"/>.
        /// </value>
        public override string Name {
            // This is the same name the provider reports from ToString.
            get { return MklRuntime.GetMklVersionStringManaged(); }
        }

        /// <summary>
        /// Gets the platform on which a provider relies to do its work.
        /// </summary>
        /// <remarks>
        /// This implementation always returns the value <see cref="Platform.Native"/>.
        /// </remarks>
        public override Platform Platform {
            get { return Platform.Native; }
        }

        /// <summary>
        /// Gets or sets the maximum number of concurrent threads this provider uses.
        /// </summary>
        public override int MaxDegreeOfParallelism {
            get {
                // The array functions use the VML thread domain, separate from the BLAS domain
                // used by the sparse operations.
                return MklRuntime.GetMaxDegreeOfParallelism(MklDomain.Vml);
            }
            set {
                // This changes the VML thread count for every user of that domain in the process.
                MklRuntime.SetMaxDegreeOfParallelism(MklDomain.Vml, value);
            }
        }

        /// <summary>
        /// Calculates the absolute values of an array (vector) of real numbers.
        /// </summary>
        /// <param name="shape">The length of the vectors.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> array
        /// may have strides other than 1. However, they cannot both have a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </remarks>
        public override void Abs(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // The native routine takes only offsets, not strides. It is used only when every slice
            // has unit stride, and any other layout goes to the managed base implementation. This
            // same pattern repeats in every method below.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Abs(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Abs(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the inverse cosines of the vector (array).
        /// </summary>
        /// <param name="shape">The length of the vectors.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> array
        /// may have strides other than 1. However, they cannot both have a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </remarks>
        public override void Acos(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Strided or negative-stride slices take
            // the managed path.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Acos(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Acos(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the inverse hyperbolic cosines of the vector (array).
        /// </summary>
        /// <param name="shape">The length of the vectors.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> array
        /// may have strides other than 1. However, they cannot both have a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Acosh(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Native code is used only when both slices have unit stride. Otherwise the managed
            // base implementation handles the stride.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Acosh(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Acosh(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the inverse sine of a vector (array) of double-precision
        /// floating-point values.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> array
        /// may have strides other than 1. However, they cannot both have a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Asin(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Same contiguity test as the other unary functions. A single strided slice sends the
            // whole call to managed code.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Asin(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Asin(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the inverse hyperbolic sines of a vector (array) of
        /// double-precision floating-point values.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> array
        /// may have strides other than 1. However, they cannot both have a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </remarks>
        public override void Asinh(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. The managed base handles every other
            // layout.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Asinh(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Asinh(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the inverse tangent of a vector (array) of double-precision floating-point values.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        public override void Atan(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Atan(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Atan(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the inverse tangent of 
        /// the ratio of elements of the input vectors (arrays) of double-precision
        /// floating-point values.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="y">An array containing the dividend numbers.</param>
        /// <param name="x">An array containing the divisor numbers.</param>
        /// <param name="result">The output array.</param>
        public override void Atan2(int shape, ArraySlice<double> y, ArraySlice<double> x, 
            ArraySlice<double> result) {
            // All three slices must have unit stride. y is passed before x to both the native and
            // managed routines, so swapping them changes the angle.
            if (y.Stride == 1 && x.Stride == 1 && result.Stride == 1) {
                MklWrapper.Atan2(shape, y.Values, y.Offset, x.Values, x.Offset, result.Values, result.Offset);
            } else {
                base.Atan2(shape, y, x, result);
            }
        }

        /// <summary>
        /// Calculates the inverse hyperbolic tangents of a vector (array) of
        /// double-precision floating-point values.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> array
        /// may have strides other than 1. However, they cannot both have a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Atanh(int shape, ArraySlice<double> operand, 
            ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Atanh(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Atanh(shape, operand, result);
            }
        }

        /// <summary>
        /// Rounds each element of an array of real numbers up to an integral value.
        /// </summary>
        /// <param name="shape">The number of elements to calculate.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        public override void Ceiling(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Ceiling(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Ceiling(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the cosine of an array of double-precision floating point numbers.
        /// </summary>
        /// <param name="shape">The number of elements to calculate.</param>
        /// <param name="operand">An array containing the input values.</param>
        /// <param name="result">The output array.</param>
        public override void Cos(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Cos(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Cos(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the hyperbolic cosines of a vector (array)
        /// of double-precision floating-point values.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and <paramref name="result" /> array
        /// may have strides other than 1. However, they cannot both have a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Cosh(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Cosh(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Cosh(shape, operand, result);
            }
        }

        /// <summary>
        /// Divides two arrays (vectors) of double-precision values.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="first">The first array containing dividend values.</param>
        /// <param name="second">The second array containing divisor values.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="first" />, <paramref name="second" /> and <paramref name="result" /> 
        /// arrays may have strides other than 1. However, they cannot all have a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Divide(int shape, ArraySlice<double> first, ArraySlice<double> second, 
            ArraySlice<double> result) {
            // Every operand and the result must be contiguous. first is the dividend and second
            // the divisor, and that order is kept in both paths.
            if (first.Stride == 1 && second.Stride == 1 && result.Stride == 1) {
                MklWrapper.Divide(shape, first.Values, first.Offset, second.Values, second.Offset,
                    result.Values, result.Offset);
            } else {
                base.Divide(shape, first, second, result);
            }
        }

        /// <summary>
        /// Calculates an exponent of a vector (array) of values.
        /// </summary>
        /// <param name="shape">The length of the arrays.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and <paramref name="result" /> arrays
        /// may have strides other than 1. However, they cannot both have a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Exp(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Exp(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Exp(shape, operand, result);
            }
        }

        /// <summary>
        /// Rounds each element of an array down to an integral value.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> 
        /// arrays may have strides other than 1. However, they cannot both have 
        /// a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Floor(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Floor(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Floor(shape, operand, result);
            }
        }

        /// <summary>
        /// Computes the length of the hypotenuse of a right triangle
        /// for two arrays of double-precision real numbers.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="first">An array containing the first arguments.</param>
        /// <param name="second">An array containing the second arguments.</param>
        /// <param name="result">An array containing the results.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The arrays may have strides other than 1. However, they cannot both have 
        /// a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Hypot(int shape, ArraySlice<double> first, ArraySlice<double> second, 
            ArraySlice<double> result) {
            // The native path requires all three slices to be contiguous. Otherwise the managed
            // base computes the hypotenuse.
            if (first.Stride == 1 && second.Stride == 1 && result.Stride == 1) {
                MklWrapper.Hypot(shape, first.Values, first.Offset, second.Values, second.Offset,
                    result.Values, result.Offset);
            } else {
                base.Hypot(shape, first, second, result);
            }
        }

        /// <summary>
        /// Calculates the natural logarithm of an array (vector) of double-precision
        /// floating-point values.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> 
        /// arrays may have strides other than 1. However, they cannot both have 
        /// a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Log(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Log(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Log(shape, operand, result);
            }
        }

        /// <summary>
        /// Multiplies each element of an array of real numbers
        /// by the corresponding element in another array.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="first">The first input array.</param>
        /// <param name="second">The second input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="first" />, <paramref name="second" />, and
        /// <paramref name="result" /> arrays may have strides other than 1. 
        /// However, they cannot all have a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Multiply(int shape, ArraySlice<double> first, ArraySlice<double> second, 
            ArraySlice<double> result) {
            // The native path requires all three slices to have unit stride. Otherwise the call
            // falls back to managed code.
            if (first.Stride == 1 && second.Stride == 1 && result.Stride == 1) {
                MklWrapper.Multiply(shape, first.Values, first.Offset, second.Values, second.Offset,
                    result.Values, result.Offset);
            } else {
                base.Multiply(shape, first, second, result);
            }
        }

        /// <summary>
        /// Takes each element to an integer power, for arrays of double-precision
        /// floating point real numbers.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="values">The input array.</param>
        /// <param name="exponent">The exponent to which each element must be taken.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="values" /> and the <paramref name="result" /> arrays
        /// may have strides other than 1. However, they cannot both have 
        /// a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Pow(int shape, ArraySlice<double> values, int exponent, ArraySlice<double> result) {
            // This is the integer-exponent overload. The int is passed unchanged to the native Pow
            // overload, and the same exponent applies to every element.
            if (values.Stride == 1 && result.Stride == 1) {
                MklWrapper.Pow(shape, values.Values, values.Offset, exponent, result.Values, result.Offset);
            } else {
                base.Pow(shape, values, exponent, result);
            }
        }

        /// <summary>
        /// Takes each element to the specified real power, for vector (array) types
        /// that have double-precision real numbers.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="value">The input array.</param>
        /// <param name="exponent">The exponent to which each element
        /// must be taken.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="value" /> and <paramref name="result" /> arrays
        /// may have strides other than 1. However, they cannot both have 
        /// a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Pow(int shape, ArraySlice<double> value, double exponent, ArraySlice<double> result) {
            // This is the real-exponent overload, chosen when exponent is a double. Native code is
            // used only when both slices are contiguous.
            if (value.Stride == 1 && result.Stride == 1) {
                MklWrapper.Pow(shape, value.Values, value.Offset, exponent,
                    result.Values, result.Offset);
            } else {
                base.Pow(shape, value, exponent, result);
            }
        }

        /// <summary>
        /// Calculates the sine of a vector (array) of 
        /// double-precision floating-point numbers.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> arrays
        /// may have strides other than 1. However, they cannot both have 
        /// a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Sin(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Sin(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Sin(shape, operand, result);
            }
        }

        /// <summary>
        /// Computes the hyperbolic sines of a vector (array) of double-precision
        /// floating-point values.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> 
        /// arrays may have strides other than 1. However, they cannot both have 
        /// a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Sinh(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Sinh(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Sinh(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the square root of an array (vector)
        /// of double-precision floating-point numbers.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="operand">Array containing the input vectors.</param>
        /// <param name="result">An array containing the results.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> 
        /// arrays may have strides other than 1. However, they cannot both have 
        /// a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Sqrt(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Sqrt(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Sqrt(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the tangent of a vector (array) of double-precision
        /// floating-point values.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> 
        /// arrays may have strides other than 1. However, they cannot both have 
        /// a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Tan(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Tan(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Tan(shape, operand, result);
            }
        }

        /// <summary>
        /// Calculates the hyperbolic tangent of a vector (array) of
        /// double-precision floating-point values.
        /// </summary>
        /// <param name="shape">The number of elements to process.</param>
        /// <param name="operand">The input array.</param>
        /// <param name="result">The output array.</param>
        /// <remarks>
        /// <para>
        /// This function calculates element by element.
        /// The <paramref name="operand" /> and the <paramref name="result" /> 
        /// arrays may have strides other than 1. However, they cannot both have 
        /// a stride &lt; 0.
        /// This function can perform the calculation in place.
        /// </para>
        /// </remarks>
        public override void Tanh(int shape, ArraySlice<double> operand, ArraySlice<double> result) {
            // Only unit-stride slices go to native code. Any other stride goes to the base
            // implementation.
            if (operand.Stride == 1 && result.Stride == 1) {
                MklWrapper.Tanh(shape, operand.Values, operand.Offset, result.Values, result.Offset);
            } else {
                base.Tanh(shape, operand, result);
            }
        }
    }
}
