#if !minimal
using System;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
  /// <summary>
  /// Provides functions that operate on arrays of single-precision floating 
  /// point values.
  /// </summary>
  public class ManagedArrayFunctionsOfSingle : ManagedArrayFunctions<float>
  {
    /// <summary>
    /// Constructor is protected.
    /// </summary>
    protected ManagedArrayFunctionsOfSingle()
      : this(false)
    {
    }

    internal ManagedArrayFunctionsOfSingle(bool flag) 
      : base(flag)
    {
    }

    #region IArrayFunctions<float> Members

    #region Reductors

    /// <summary>
    /// Calculates the sum of all elements in an array.
    /// </summary>
    /// <param name="length">Number of elements to add.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <returns>Sum of the elements in the array slice.</returns>
    public override float Sum(int length, ArraySlice<float> operand)
    {
      float result = 0f;
      for (int i = 0; i < length; i++) {
        result += operand[i];
      }
      return result;
    }
    
    /// <summary>
    /// Returns the maximum value in an array.
    /// </summary>
    /// <param name="length">Number of elements to compare.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <returns>Maximum value in the array slice.</returns>
    public override float Max(int length, ArraySlice<float> operand)
    {
      if (length == 0)
        return Single.NaN;

      float result = operand[0];
      for (int i = 1; i < length; i++) {
        result = Math.Max(result, operand[i]);
      }
      return result;
    }
    
    
    /// <summary>
    /// Returns the minimum value in an array.
    /// </summary>
    /// <param name="length">Number of elements to compare.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <returns>Minimum value in the array slice.</returns>
    public override float Min(int length, ArraySlice<float> operand)
    {
      if (length == 0)
        return Single.NaN;

      float result = operand[0];
      for (int i = 1; i < length; i++) {
        result = Math.Min(result, operand[i]);
      }
      return result;
    }


    #endregion
    #region Unary operations

    #region Basic unary 

    #region Add

    /// <summary>
    /// Adds a value to elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to add to.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="value">Value to add to each element.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Add(int length, ArraySlice<float> operand, float value, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = operand[i] + value;
      }
    }
    
    #endregion

    #region SubtractFrom

    /// <summary>
    /// Subtracts each element in an array from a value.
    /// </summary>
    /// <param name="length">Number of elements to operate on.</param>
    /// <param name="value">Value to subtract from.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void SubtractFrom(int length, float value, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = value - operand[i];
      }
    }

    #endregion

    #region Multiply

    /// <summary>
    /// Multiplies the corresponding elements of two arrays.
    /// </summary>
    /// <param name="length">Number of elements to operate on.</param>
    /// <param name="first">First array slice to operate on.</param>
    /// <param name="second">Second array slice to multiply with.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Multiply(int length, ArraySlice<float> first, ArraySlice<float> second, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = first[i] * second[i];
      }
    }

    #endregion

    #region Divide

    /// <summary>
    /// Divides a value by each element in an array.
    /// </summary>
    /// <param name="length">Number of elements to operate on.</param>
    /// <param name="value">Value to divide.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Divide(int length, float value, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = value / operand[i];
      }
    }

    /// <summary>
    /// Divides the elements of one array by the corresponding elements of another.
    /// </summary>
    /// <param name="length">Number of elements to operate on.</param>
    /// <param name="first">Array slice of dividends.</param>
    /// <param name="second">Array slice of divisors.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Divide(int length, ArraySlice<float> first, ArraySlice<float> second, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = first[i] / second[i];
      }
    }


    #endregion

    #region Abs

    /// <summary>
    /// Calculates the absolute value of elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to operate on.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Abs(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = Math.Abs(operand[i]);
      }
    }

    #endregion

    #region Ceiling

    /// <summary>
    /// Rounds each element in an array to the nearest larger integer value.
    /// </summary>
    /// <param name="length">Number of elements to round.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Ceiling(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Ceiling(operand[i]);
      }
    }

    #endregion

    #region Floor

    /// <summary>
    /// Rounds each element in an array down to the nearest integer value.
    /// </summary>
    /// <param name="length">Number of elements to round.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Floor(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Floor(operand[i]);
      }
    }

    #endregion

    #region Max

    /// <summary>
    /// Compares each element to a specific value and returns the maximum of
    /// the two.
    /// </summary>
    /// <param name="length">Number of elements to compare.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="value">Value to compare to elements.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Max(int length, ArraySlice<float> operand, float value, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = Math.Max(operand[i], value);
      }
    }


    #endregion

    #region Min

    /// <summary>
    /// Compares each element to a specific value and returns the minimum of
    /// the two.
    /// </summary>
    /// <param name="length">Number of elements to compare.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="value">Value to compare to elements.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Min(int length, ArraySlice<float> operand, float value, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Min(operand[i], value);
      }
    }


    #endregion

    #endregion
    #region Higher Order Functions
    
    #region Exp

    /// <summary>
    /// Exponentiates elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to exponentiate.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Exp(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Exp(operand[i]);
      }
    }

    #endregion

    #region Log

    /// <summary>
    /// Calculates the natural logarithm of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to calculate logarithm for.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Log(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Log(operand[i]);
      }
    }

    #endregion

    #region Sqrt

    /// <summary>
    /// Calculates the square root of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to square root.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Sqrt(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Sqrt(operand[i]);
      }
    }

    #endregion

    #region Pow

    /// <summary>
    /// Raises the elements of an array to a power.
    /// </summary>
    /// <param name="length">Number of elements to raise to the power.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="exponent">Exponent to raise elements to.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Pow(int length, ArraySlice<float> operand, float exponent, ArraySlice<float> result)
    {
      if (exponent == (int)exponent) {
        Pow(length, operand, (int)exponent, result);
        return;
      }

      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Pow(operand[i], exponent);
      }
    }

    /// <summary>
    /// Raises the elements of an array to a power.
    /// </summary>
    /// <param name="length">Number of elements to raise to the power.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="exponent">Exponent to raise elements to.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Pow(int length, ArraySlice<float> operand, int exponent, ArraySlice<float> result)
    {
      switch (exponent) {
        case 0:
          for (int i = 0; i < length; i++) {
            result[i] = 1f;
          }
          break;
        case 1:
          for (int i = 0; i < length; i++) {
            result[i] = operand[i];
          }
          break;
        case 2:
          for (int k = 0; k < length; k++) {
            result[k] = operand[k] * operand[k];
          }
          break;
        case -1:
          for (int k = 0; k < length; k++) {
            result[k] = 1f / operand[k];
          }
          break;
        default:
          for (int k = 0; k < length; k++) {
            result[k] = PowerOfSingle.Pow(operand[k], exponent);
          }
          break;
      }   
    }

    #endregion

    #region Hypot

    /// <summary>
    /// Calculates the length of the hypotenuses of the arrays representing
    /// triangles, one side being one array and the other the corresponding
    /// elements of the other array.
    /// </summary>
    /// <param name="length">Number of elements to calculate the hypotenuses
    /// for.</param>
    /// <param name="first">Array slice representing the length of one side.
    /// </param>
    /// <param name="second">Array slice representing the length of the other
    /// side.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Hypot(int length, ArraySlice<float> first, ArraySlice<float> second, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Extreme.Mathematics.Elementary.Hypot(first[i], (double)second[i]);
      }
    }
    #endregion

    #endregion
    #region Trigonometric

    #region Sin

    /// <summary>
    /// Calculates the sine of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to calculate sine for.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Sin(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Sin(operand[i]);
      }
    }

    #endregion

    #region Cos
    /// <summary>
    /// Calculates the cosine of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to calculate cosine for.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Cos(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Cos(operand[i]);
      }
    }

    #endregion

    #region Tan

    /// <summary>
    /// Calculates the tangent of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to calculate tangent for.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Tan(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Tan(operand[i]);
      }
    }

    #endregion

    #region Asin

    /// <summary>
    /// Calculates the arc sine for the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to calculate arc sine for.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Asin(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Asin(operand[i]);
      }
    }

    #endregion

    #region Acos

    /// <summary>
    /// Calculates the arc cosine for the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to calculate arc cosine for.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Acos(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Acos(operand[i]);
      }
    }

    #endregion

    #region Atan

    /// <summary>
    /// Calculates the arc tangent for the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to calculate arc tangent for.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Atan(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Atan(operand[i]);
      }
    }

    #endregion

    #region Atan2

    /// <summary>
    /// Calculates the arc tangent of the quotients of the elements of two arrays.
    /// </summary>
    /// <param name="length">Number of elements to calculate arc tangent for.</param>
    /// <param name="y">Array slice of y coordinates.</param>
    /// <param name="x">Array slice of x coordinates.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Atan2(int length, ArraySlice<float> y, ArraySlice<float> x, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)Math.Atan2(y[i], x[i]);
      }
    }

    #endregion

    #region Sinh

    /// <summary>
    /// Calculates the hyperbolic sine of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to calculate the hyperbolic sine for.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Sinh(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)(Math.Sinh(operand[i]));
      }
    }
    #endregion

    #region Cosh

    /// <summary>
    /// Calculates the hyperbolic cosine of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to calculate the hyperbolic cosine for.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Cosh(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)(Math.Cosh(operand[i]));
      }
    }
    #endregion
    #region Tanh

    /// <summary>
    /// Calculates the hyperbolic tangent of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to operate on.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Tanh(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)(Math.Tanh(operand[i]));
      }
    }
    #endregion
    #region Asinh

    /// <summary>
    /// Calculates the inverse hyperbolic sine of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to operate on.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Asinh(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)(Extreme.Mathematics.Elementary.Asinh(operand[i]));
      }
    }
    #endregion
    #region Acosh

    /// <summary>
    /// Calculates the inverse hyperbolic cosine of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to operate on.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Acosh(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)(Extreme.Mathematics.Elementary.Acosh(operand[i]));
      }
    }
    #endregion
    #region Atanh

    /// <summary>
    /// Calculates the inverse hyperbolic tangent of the elements of an array.
    /// </summary>
    /// <param name="length">Number of elements to operate on.</param>
    /// <param name="operand">Array slice to operate on.</param>
    /// <param name="result">Array slice to store result in.</param>
    public override void Atanh(int length, ArraySlice<float> operand, ArraySlice<float> result)
    {
      for (int i = 0; i < length; i++) {
        result[i] = (float)(Extreme.Mathematics.Elementary.Atanh(operand[i]));
      }
    }

    #endregion

    #endregion
    #endregion
    #endregion
  }
}
#endif
