/*
 * Applies element-wise complex single-precision math (inverse and hyperbolic trigonometry, exp,
 * log, sqrt, integer and complex powers, multiply and divide) to array slices, handing contiguous
 * slices to native routines in MklNativeMethods. Every override follows one pattern: when each
 * slice involved has stride 1, the slices are pinned and the native routine receives the pinned
 * handle and the slice's starting offset, and otherwise the call goes to the inherited
 * ManagedArrayFunctions implementation. The pins live only for the duration of the native call. No
 * state is kept between calls, so the methods can be called in any order.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Providers;

namespace Extreme
{
    /// <summary>
    /// Overrides only the operations listed below, and only for unit-stride data; every other
    /// operation and every strided call uses the managed base class unchanged.
    /// </summary>
    internal class MklComplexSingleArrayFunctions : ManagedArrayFunctions<Complex<float>>
    {
        #region Constructora

        /// <summary>
        /// Holds no fields, so construction needs no setup and instances are interchangeable.
        /// </summary>
        public MklComplexSingleArrayFunctions() { }

        #endregion // Constructora

        #region Propiedades

        /// <summary>
        /// Fixed label reported through the overridden Name property; it has no effect on which
        /// code path a call takes.
        /// </summary>
        public override string Name
        {
            get { return "Intel MKL P/Invoke"; }
        }

        /// <summary>
        /// Reported value is fixed and does not change between the native and the managed fallback
        /// paths.
        /// </summary>
        public override Platform Platform
        {
            get { return Platform.ManagedCode; }
        }

        #endregion // Propiedades

        #region Los métodos

        /// <summary>
        /// Receives the same shape argument on both paths, passed unchanged, so the native and
        /// managed paths see identical inputs.
        /// </summary>
        public override void Acos(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            // The native call takes a base handle plus an offset and no stride, so it can only
            // walk adjacent elements; a stride-2 result with a stride-1 operand, for example,
            // takes the managed path.
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                // Pinning keeps the garbage collector from moving the arrays while native code
                // reads and writes them; the nested using blocks release the result pin and then
                // the operand pin once the call returns, even if it throws.
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    // Passes the array handle and the offset separately instead of a pointer to
                    // the first element, so a slice starting at element 5 of its array is sent as
                    // the array's handle with offset 5.
                    MklNativeMethods.Acos(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Acos(shape, operand, result);
        }

        /// <summary>
        /// Uses the same stride check, pin and offset scheme as Acos, differing only in the native
        /// routine and the base method it falls back to.
        /// </summary>
        public override void Acosh(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Acosh(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Acosh(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Asin routine.
        /// </summary>
        public override void Asin(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Asin(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Asin(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Asinh routine.
        /// </summary>
        public override void Asinh(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Asinh(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Asinh(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Atan routine.
        /// </summary>
        public override void Atan(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Atan(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Atan(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Atanh routine.
        /// </summary>
        public override void Atanh(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Atanh(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Atanh(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Cos routine.
        /// </summary>
        public override void Cos(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Cos(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Cos(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Cosh routine.
        /// </summary>
        public override void Cosh(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Cosh(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Cosh(shape, operand, result);
        }

        /// <summary>
        /// Binary version of the pattern: two input slices and one output slice, combined element
        /// by element.
        /// </summary>
        public override void Divide(int shape,
            ArraySlice<Complex<float>> first, ArraySlice<Complex<float>> second, ArraySlice<Complex<float>> result)
        {
            // All three slices must be unit-stride; if any one of them is strided, the whole
            // operation runs in managed code, with no partial native handling.
            if (first.Stride == 1 &&
                second.Stride == 1 &&
                result.Stride == 1)
            {
                // Three pins are taken because the native routine reads two arrays and writes one;
                // they are released in reverse order once the call returns.
                using (var pFirst = first.Pin())
                using (var pSecond = second.Pin())
                using (var pResult = result.Pin())
                {
                    // Each of the three slices carries its own offset, so the two inputs and the
                    // output may start at different positions within their arrays.
                    MklNativeMethods.Divide(
                        shape,
                        pFirst.Handle, first.Offset,
                        pSecond.Handle, second.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Divide(shape, first, second, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Exp routine.
        /// </summary>
        public override void Exp(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Exp(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Exp(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Log routine.
        /// </summary>
        public override void Log(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Log(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Log(shape, operand, result);
        }

        /// <summary>
        /// Follows the same three-slice scheme as Divide, including the rule that any strided slice
        /// sends the whole call to the base class.
        /// </summary>
        public override void Multiply(int shape,
            ArraySlice<Complex<float>> first, ArraySlice<Complex<float>> second, ArraySlice<Complex<float>> result)
        {
            // All three strides are checked together, just as in Divide.
            if (first.Stride == 1 &&
                second.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pFirst = first.Pin())
                using (var pSecond = second.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Multiply(
                        shape,
                        pFirst.Handle, first.Offset,
                        pSecond.Handle, second.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Multiply(shape, first, second, result);
        }

        /// <summary>
        /// Raises each element to one shared integer exponent; only the values and result slices
        /// are pinned, because the exponent is a scalar.
        /// </summary>
        public override void Pow(int shape, ArraySlice<Complex<float>> values, Int32 exponent, ArraySlice<Complex<float>> result)
        {
            if (values.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pValues = values.Pin())
                using (var pResult = result.Pin())
                {
                    // The integer exponent is passed straight through as an Int32, with no
                    // conversion.
                    MklNativeMethods.Pow(
                        shape,
                        pValues.Handle, values.Offset,
                        exponent,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Pow(shape, values, exponent, result);
        }

        /// <summary>
        /// Overload that takes a complex exponent; both overloads use the same stride rule and the
        /// same fallback.
        /// </summary>
        public override void Pow(int shape, ArraySlice<Complex<float>> values, Complex<float> exponent, ArraySlice<Complex<float>> result)
        {
            if (values.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pValues = values.Pin())
                using (var pResult = result.Pin())
                {
                    // The exponent is converted with ManagedCodeConverter.ToSinglePrecisionComplex
                    // before it crosses into native code, whereas the slices go through pinned
                    // handles; the managed fallback receives the original Complex<float> exponent.
                    MklNativeMethods.Pow(
                        shape,
                        pValues.Handle, values.Offset,
                        ManagedCodeConverter.ToSinglePrecisionComplex(exponent),
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Pow(shape, values, exponent, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Sin routine.
        /// </summary>
        public override void Sin(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Sin(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Sin(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Sinh routine.
        /// </summary>
        public override void Sinh(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Sinh(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Sinh(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Sqrt routine.
        /// </summary>
        public override void Sqrt(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Sqrt(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Sqrt(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Tan routine.
        /// </summary>
        public override void Tan(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    MklNativeMethods.Tan(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Tan(shape, operand, result);
        }

        /// <summary>
        /// Same contiguous-or-managed dispatch as Acos, forwarding to the native Tanh routine.
        /// </summary>
        public override void Tanh(int shape, ArraySlice<Complex<float>> operand, ArraySlice<Complex<float>> result)
        {
            if (operand.Stride == 1 &&
                result.Stride == 1)
            {
                using (var pOperand = operand.Pin())
                using (var pResult = result.Pin())
                {
                    // Like every other native call here, this one runs inside the using blocks so
                    // that both arrays stay pinned until it returns.
                    MklNativeMethods.Tanh(
                        shape,
                        pOperand.Handle, operand.Offset,
                        pResult.Handle, result.Offset);
                }
            }
            else
                base.Tanh(shape, operand, result);
        }

        #endregion // Los métodos
    }
}
