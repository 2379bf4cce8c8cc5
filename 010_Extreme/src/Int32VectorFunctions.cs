/*
 * Element-wise integer arithmetic over `ArraySlice<int>` views, exposed through the
 * vector-function interfaces as a single-threaded managed implementation. Each working method
 * loops over indexes 0 to `shape - 1` and writes into `result`, or returns a single value for
 * `Max`, `Min` and `Sum`. Inverse-trigonometric, trigonometric, hyperbolic, exponential,
 * logarithmic, square-root and hypotenuse methods throw `NotSupportedException`, because they have
 * no integer form here. No state is kept, so calls can come in any order.
 */
using System;
using Extreme.Collections;
using Extreme.Providers;
using Extreme.Mathematics.LinearAlgebra.Implementation;
namespace Extreme
{
  // Standard Operations for Int32
  internal class Int32VectorFunctions : IVectorFunctions<int>, IArrayFunctions<int, int, ArraySlice<int>>, IImplementation, IParallelized
  {
    #region Constructors

    public Int32VectorFunctions()
    {
    }

    #endregion Constructors

    #region IParallelized Member

    /// <summary>
    /// Always false, since every loop in this class runs on the calling thread.
    /// </summary>
    public bool HasSharedDegreeOfParallelism
    {
      get
      {
        return false; // no parallel code in this block
      }
    }

    #endregion IParallelized Member

    #region IImplementation Members

    public System.Type ImplementedType
    {
      get { return typeof(IVectorFunctions<int>); }
    }

    /// <summary>
    /// Fixed at 1; the setter discards the value it is given, so setting it has no effect.
    /// </summary>
    public int MaxDegreeOfParallelism
    {
      get { return 1; }
      set { }
    }

    public string Name
    {
      get { return "Managed implementation for Int32"; }
    }

    public Platform Platform
    {
      get { return Platform.Managed; }
    }

    #endregion

    public void Abs(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        // `Math.Abs` throws `OverflowException` for `Int32.MinValue`, because its magnitude has no
        // `int` representation.
        result[i] = System.Math.Abs(operand[i]);
      }
    }

    /// <summary>
    /// This and the other methods that only throw leave `result` untouched.
    /// </summary>
    public void Acos(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Acosh(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Add(int shape, ArraySlice<int> operand, int value, ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        // In the default unchecked context the sum wraps on overflow, so `Int32.MaxValue + 1`
        // becomes `Int32.MinValue`.
        result[i] = value + operand[i];
      }
    }

    public void Asin(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Asinh(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Atan(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Atan2(int shape, ArraySlice<int> y, ArraySlice<int> x, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Atanh(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Ceiling(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        // Integers are already whole, so the ceiling is a plain copy; `Floor` does the same.
        result[i] = operand[i];
      }
    }

    public void Cos(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Cosh(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Divide(int shape, ArraySlice<int> first, ArraySlice<int> second, ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        // Integer division truncates toward zero, so -7 / 2 gives -3; a zero in `second` throws
        // `DivideByZeroException`.
        result[i] = first[i] / second[i];
      }
    }

    public void Divide(int shape, int value, ArraySlice<int> operand, ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        // Here the scalar is the dividend, so value 10 with operand 3 gives 3.
        result[i] = value / operand[i];
      }
    }

    public void Exp(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Floor(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        result[i] = operand[i];
      }
    }

    public void Hypot(int shape, ArraySlice<int> first, ArraySlice<int> second, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Log(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public int Max(int shape, ArraySlice<int> operand)
    {
      // Seeded with the smallest `int`, so an empty slice (`shape` 0) returns `Int32.MinValue`.
      int temp = Int32.MinValue;
      for (int i = 0; i < shape; i++)
      {
        temp = System.Math.Max(temp, operand[i]);
      }
      return temp;
    }

    public void Max(int shape, ArraySlice<int> operand, int value, ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        // Clamps each element from below: with value 0, an operand of -3 becomes 0 and 5 stays 5.
        result[i] = System.Math.Max(value, operand[i]);
      }
    }

    public int Min(int shape, ArraySlice<int> operand)
    {
      // Seeded with the largest `int`, so an empty slice returns `Int32.MaxValue`.
      int temp = Int32.MaxValue;
      for (int i = 0; i < shape; i++)
      {
        temp = System.Math.Min(temp, operand[i]);
      }
      return temp;
    }

    public void Min(int shape, ArraySlice<int> operand, int value,
      ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        // Clamps each element from above: with value 0, an operand of 5 becomes 0.
        result[i] = System.Math.Min(value, operand[i]);
      }
    }

    public void Multiply(int shape, ArraySlice<int> first, ArraySlice<int> second,
      ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        result[i] = first[i] * second[i];
      }
    }

    /// <summary>
    /// Exponents 0 to 4 take unrolled paths, and larger ones multiply in a loop; products wrap on
    /// overflow in the default unchecked context.
    /// </summary>
    static int POW(int a, int b)
    {
      switch (b)
      {
        case 0:
          return 1;
        case 1:
          return a;
        case 2:
          return a * a;
        case 3:
          return a * a * a;
        case 4:
          // Squares twice: a = 3 gives 9, then 81, which is 3^4.
          a *= a;
          return a * a;
        default:
          if (b >= 0)
          {
            int temp = 1;
            {
              // The post-decrement runs the body exactly `b` times, so b = 5 with a = 2 gives 32.
              while (b-- > 0)
              {
                temp *= a;
              }
            }
            return temp;
          }
          else
          {
            // Negative exponents would need fractional results, which an `int` cannot hold.
            throw new NotSupportedException();
          }
      }
    }

    public void Pow(int shape, ArraySlice<int> values, int exponent,
      ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        // The same `exponent` applies to every element.
        result[i] = POW(values[i], exponent);
      }
    }

    public void SetValue(int shape, int value, ArraySlice<int> operand)
    {
      for (int i = 0; i < shape; i++)
      {
        // This is the only method that writes into its `operand` argument rather than into a
        // separate `result`.
        operand[i] = value;
      }
    }

    public void Sin(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Sinh(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Sqrt(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void SubtractFrom(int shape, int value, ArraySlice<int> operand,
      ArraySlice<int> result)
    {
      for (int i = 0; i < shape; i++)
      {
        // The operand is subtracted from the scalar: value 10 with operand 3 gives 7.
        result[i] = value - operand[i];
      }
    }

    public int Sum(int shape, ArraySlice<int> operand)
    {
      // Accumulates in `int`, so an empty slice sums to 0 and a large total wraps silently.
      int sum = 0;
      for (int i = 0; i < shape; i++)
      {
        sum += operand[i];
      }
      return sum;
    }

    public void Tan(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

    public void Tanh(int shape, ArraySlice<int> operand, ArraySlice<int> result)
    {
        throw new NotSupportedException();
    }

  }
}
