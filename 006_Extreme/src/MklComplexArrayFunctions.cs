/*
 * Runs element-wise complex arithmetic and elementary functions through native routines when every
 * slice involved is contiguous, and otherwise falls back to the managed implementation in the base
 * class. Each fast path pins the whole backing array of each slice with PinnedArray, passes the
 * array address plus the slice offset to MklFunctions, and releases the pins when the using block
 * ends, so the arrays cannot move while native code reads and writes them. The shape argument and
 * any exponent are passed through unchanged.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Providers;

namespace Extreme
{
	/// <summary>
	/// Only the members overridden here use native code; all other operations are inherited from
	/// ManagedArrayFunctions.
	/// </summary>
	internal class MklComplexArrayFunctions: ManagedArrayFunctions<Complex<double>>
	{
		#region Factory methods

		public MklComplexArrayFunctions () { }

		#endregion

		#region Properties

		/// <summary>
		/// Display name identifying this implementation as the native provider.
		/// </summary>
		public override string Name
		{
			get { return "Intel MKL P/Invoke"; }
		}

		/// <summary>
		/// Reported as native because the overridden operations call into unmanaged routines.
		/// </summary>
		public override Platform Platform
		{
			get { return Platform.Native; }
		}

		#endregion

		#region Methods

		#region Arithmetic

		/// <summary>
		/// Stride 1 means neighbouring elements are adjacent; the native call receives only an
		/// address and an offset with no stride, so a slice with stride 2 must go through base.Acos
		/// instead.
		/// </summary>
		public override void Acos(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					// Pin fixes the whole Values array, not just the slice: for a slice starting
					// at element 10 of a 100-element array, the native side gets the array's
					// address and offset 10.
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Acos(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						// Returning inside the using block still disposes both pins before the
						// method exits.
						return;
					}
				}
			}

			// Reached when either slice has a stride other than 1.
			base.Acos(shape, operand, result);
		}

		/// <summary>
		/// Same contiguous-only native path as Acos, for the inverse hyperbolic cosine.
		/// </summary>
		public override void Acosh(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Acosh(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}

			base.Acosh(shape, operand, result);
		}

		/// <summary>
		/// Native inverse sine for contiguous slices; strided slices use the managed version.
		/// </summary>
		public override void Asin(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Asin(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Asin(shape, operand, result);
		}

		/// <summary>
		/// Native inverse hyperbolic sine on the same terms as Asin.
		/// </summary>
		public override void Asinh(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Asinh(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Asinh(shape, operand, result);
		}

		/// <summary>
		/// Native inverse tangent when operand and result both have stride 1.
		/// </summary>
		public override void Atan(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Atan(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Atan(shape, operand, result);
		}

		/// <summary>
		/// Inverse hyperbolic tangent, native only for contiguous operand and result.
		/// </summary>
		public override void Atanh(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Atanh(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Atanh(shape, operand, result);
		}

		/// <summary>
		/// Cosine follows the same pin-and-call pattern; only the MklFunctions entry point differs.
		/// </summary>
		public override void Cos(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Cos(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Cos(shape, operand, result);
		}

		/// <summary>
		/// Hyperbolic cosine, pinned and sent to native code when both slices are contiguous.
		/// </summary>
		public override void Cosh(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Cosh(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Cosh(shape, operand, result);
		}

		/// <summary>
		/// Binary operations need all three slices contiguous; if any one is strided, base.Divide
		/// handles the whole call.
		/// </summary>
		public override void Divide(int shape, ArraySlice<Complex<double>> first, ArraySlice<Complex<double>> second, ArraySlice<Complex<double>> result)
		{
			if (first.Stride == 1)
			{
				if (second.Stride == 1)
				{
					if (result.Stride == 1)
					{
						// The three pins are released in reverse order as the nested using
						// statements close.
						using (var pinnedFirst = first.Pin()) 
						using (var pinnedSecond = second.Pin())
						using (var pinnedResult = result.Pin())
						{
							MklFunctions.Divide(shape, pinnedFirst.Object, first.Offset, pinnedSecond.Object, 
								second.Offset, pinnedResult.Object, result.Offset);
							return;
						}
					}
				}
			}
			base.Divide(shape, first, second, result);
		}

		/// <summary>
		/// Complex exponential, native when operand and result are contiguous.
		/// </summary>
		public override void Exp(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Exp(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Exp(shape, operand, result);
		}

		/// <summary>
		/// The natural logarithm maps to the native Ln routine.
		/// </summary>
		public override void Log(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Ln(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Log(shape, operand, result);
		}

		/// <summary>
		/// Same three-way stride test as Divide, with the second and result checks folded into one
		/// condition.
		/// </summary>
		public override void Multiply(int shape, ArraySlice<Complex<double>> first, ArraySlice<Complex<double>> second, ArraySlice<Complex<double>> result)
		{
			if (first.Stride == 1)
			{
				if (second.Stride == 1 && result.Stride == 1)
				{
					using (var pinnedFirst = first.Pin()) 
					using (var pinnedSecond = second.Pin())
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Multiply(shape, pinnedFirst.Object, first.Offset, 
							pinnedSecond.Object, second.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Multiply(shape, first, second, result);
		}

		/// <summary>
		/// Raises each element to a fixed integer power; the exponent goes to native code as an
		/// int.
		/// </summary>
		public override void Pow(int shape, ArraySlice<Complex<double>> values, int exponent, ArraySlice<Complex<double>> result)
		{
			if (values.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedValues = values.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Pow(shape, pinnedValues.Object, values.Offset, exponent, 
							pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Pow(shape, values, exponent, result);
		}

		/// <summary>
		/// Complex exponent overload: the exponent is converted to BlittableComplex, so it crosses
		/// into native code as a plain sequential pair of doubles.
		/// </summary>
		public override void Pow(int shape, ArraySlice<Complex<double>> values, Complex<double> exponent, ArraySlice<Complex<double>> result)
		{
			if (values.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedValues = values.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Pow(shape, pinnedValues.Object, values.Offset, 
							(BlittableComplex)exponent, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Pow(shape, values, exponent, result);
		}

		/// <summary>
		/// Sine on contiguous slices goes native; anything else uses base.Sin.
		/// </summary>
		public override void Sin(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Sin(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Sin(shape, operand, result);
		}

		/// <summary>
		/// Hyperbolic sine, native for stride-1 operand and result.
		/// </summary>
		public override void Sinh(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Sinh(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Sinh(shape, operand, result);
		}

		/// <summary>
		/// Complex square root, native only when both slices are contiguous.
		/// </summary>
		public override void Sqrt(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Sqrt(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Sqrt(shape, operand, result);
		}

		/// <summary>
		/// Tangent follows the same stride test and pinning as the other unary functions.
		/// </summary>
		public override void Tan(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Tan(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Tan(shape, operand, result);
		}

		/// <summary>
		/// Hyperbolic tangent, the last unary override; strided input falls back to base.Tanh.
		/// </summary>
		public override void Tanh(int shape, ArraySlice<Complex<double>> operand, ArraySlice<Complex<double>> result)
		{
			if (operand.Stride == 1)
			{
				if (result.Stride == 1)
				{
					using (var pinnedFirst = operand.Pin()) 
					using (var pinnedResult = result.Pin())
					{
						MklFunctions.Tanh(shape, pinnedFirst.Object, operand.Offset, pinnedResult.Object, result.Offset);
						return;
					}
				}
			}
			base.Tanh(shape, operand, result);
		}


		#endregion

		#endregion
	}
}
