/*
 * Overrides complex single-precision vector functions so that contiguous data goes to routines on
 * GSB instead of the managed code the class inherits. Each override checks that every slice
 * involved has stride 1. If so, it wraps each slice with BM.O in a using block and passes each
 * wrapper together with that slice's offset; otherwise it calls the base method with the same
 * arguments. Name and Platform report a fixed label and X64. The class holds no state of its own,
 * so each call stands alone.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using ComplexSingle = Extreme.Mathematics.Complex<float>;
using Extreme.Providers;

namespace Extreme
{
	/// <summary>
	/// Every operation not overridden below runs the inherited managed code unchanged.
	/// </summary>
	internal class MklComplexArrayFunctionsOfSingle : ManagedArrayFunctions<ComplexSingle>
	{
        public MklComplexArrayFunctionsOfSingle()
		{
		}

		public override string Name
		{
			get { return "Intel MKL P/Invoke"; }
		}

		/// <summary>
		/// Reports X64 as the only platform.
		/// </summary>
		public override Platform Platform
		{
			get { return Platform.X64; }
		}

		/// <summary>
		/// Stride 1 on both slices means their elements are contiguous, the only layout passed to
		/// GSB. The offsets are passed along because a slice can start partway into its array.
		/// </summary>
		public override void Acos(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
			{
				// The using statements dispose both WL values after the GSB call, including when
				// that call throws.
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.HC(shape, op, operand.Offset, r, result.Offset);
			}
			else
				base.Acos(shape, operand, result);
		}

		/// <summary>
		/// The stride test covers the result as well as the operand, so a strided result alone
		/// sends the call to the base method.
		/// </summary>
		public override void Acosh(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
			{
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.KC(shape, op, operand.Offset, r, result.Offset);
			}
			else
				base.Acosh(shape, operand, result);
		}

		public override void Asin(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
			{
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.GC(shape, op, operand.Offset, r, result.Offset);
			}
			else
				base.Asin(shape, operand, result);
		}

		/// <summary>
		/// shape is passed unchanged to both the GSB call and the base fallback.
		/// </summary>
		public override void Asinh(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
			{
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.JC(shape, op, operand.Offset, r, result.Offset);
			}
			else
				base.Asinh(shape, operand, result);
		}

		public override void Atan(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
			{
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.IC(shape, op, operand.Offset, r, result.Offset);
			}
			else
				base.Atan(shape, operand, result);
		}

		public override void Atanh(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
			{
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.LC(shape, op, operand.Offset, r, result.Offset);
			}
			else
				base.Atanh(shape, operand, result);
		}

        /// <summary>
        /// The base method gets the original slices, not the wrappers, so the fallback path never
        /// touches BM or WL.
        /// </summary>
        public override void Cos(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
			{
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.BC(shape, op, operand.Offset, r, result.Offset);
			}
			else
				base.Cos(shape, operand, result);
		}

		public override void Cosh(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
			{
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.EC(shape, op, operand.Offset, r, result.Offset);
			}
			else
				base.Cosh(shape, operand, result);
		}

		/// <summary>
		/// All three slices must have stride 1; a single strided slice sends the whole division to
		/// the base method.
		/// </summary>
		public override void Divide(int shape,
			ArraySlice<ComplexSingle> first, ArraySlice<ComplexSingle> second, ArraySlice<ComplexSingle> result)
		{
			if (first.Stride == 1 && second.Stride == 1 && result.Stride == 1)
				using (WL op1 = BM.O<ComplexSingle>(first))
				using (WL op2 = BM.O<ComplexSingle>(second))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.DB(shape, op1, first.Offset, op2, second.Offset, r, result.Offset);
			else
				base.Divide(shape, first, second, result);
		}

		public override void Exp(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
			{
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.XB(shape, op, operand.Offset, r, result.Offset);
			}
			else
				base.Exp(shape, operand, result);
		}

		public override void Log(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
			{
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.YB(shape, op, operand.Offset, r, result.Offset);
			}
			else
				base.Log(shape, operand, result);
		}

		/// <summary>
		/// Same three-slice rule as Divide: each operand and the result are wrapped separately and
		/// passed with their own offsets.
		/// </summary>
		public override void Multiply(int shape,
			ArraySlice<ComplexSingle> first, ArraySlice<ComplexSingle> second, ArraySlice<ComplexSingle> result)
		{
			if (first.Stride == 1 && second.Stride == 1 && result.Stride == 1)
				using (WL op1 = BM.O<ComplexSingle>(first))
				using (WL op2 = BM.O<ComplexSingle>(second))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.CB(shape, op1, first.Offset, op2, second.Offset, r, result.Offset);
			else
				base.Multiply(shape, first, second, result);
		}

		/// <summary>
		/// The integer exponent goes to the GSB.DB overload that takes it between the operand and
		/// the result; it is passed as is, with no special case for 0, 1 or 2.
		/// </summary>
		public override void Pow(int shape, ArraySlice<ComplexSingle> values, int exponent, ArraySlice<ComplexSingle> result)
		{
			if (values.Stride == 1 && result.Stride == 1)
				using (WL op = BM.O<ComplexSingle>(values))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.DB(shape, op, values.Offset, exponent, r, result.Offset);
			else
				base.Pow(shape, values, exponent, result);
		}

		/// <summary>
		/// The complex exponent is converted to NativeComplexOfSingle, a pair of floats, because
		/// the wrappers are built only for the slices.
		/// </summary>
		public override void Pow(int shape, ArraySlice<ComplexSingle> values, ComplexSingle exponent, ArraySlice<ComplexSingle> result)
		{
            if (values.Stride == 1 && result.Stride == 1)
                using (WL op = BM.O<ComplexSingle>(values))
                using (WL r = BM.O<ComplexSingle>(result))
                    GSB.Z(shape, op, values.Offset, NativeComplexOfSingle.FromComplex(exponent), r, result.Offset);
			else
				base.Pow(shape, values, exponent, result);
		}

		public override void Sin(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.AC(shape, op, operand.Offset, r, result.Offset);
			else
				base.Sin(shape, operand, result);
		}

		public override void Sinh(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.DC(shape, op, operand.Offset, r, result.Offset);
			else
				base.Sinh(shape, operand, result);
		}

		/// <summary>
		/// Only contiguous data goes to GSB.ZB; any other layout uses the managed square root.
		/// </summary>
		public override void Sqrt(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.ZB(shape, op, operand.Offset, r, result.Offset);
			else
				base.Sqrt(shape, operand, result);
		}

		public override void Tan(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.CC(shape, op, operand.Offset, r, result.Offset);
			else
				base.Tan(shape, operand, result);
		}

		/// <summary>
		/// Tanh, like the other single-operand overrides, wraps exactly two slices, and the result
		/// is written into the caller's result slice.
		/// </summary>
		public override void Tanh(int shape, ArraySlice<ComplexSingle> operand, ArraySlice<ComplexSingle> result)
		{
			if (operand.Stride == 1 && result.Stride == 1)
				using (WL op = BM.O<ComplexSingle>(operand))
				using (WL r = BM.O<ComplexSingle>(result))
					GSB.FC(shape, op, operand.Offset, r, result.Offset);
			else
				base.Tanh(shape, operand, result);
		}
	}
}
