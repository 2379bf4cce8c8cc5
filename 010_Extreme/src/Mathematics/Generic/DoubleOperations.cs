/*
 * Implements arithmetic, constants, elementary functions, comparison and rounding for double
 * behind the generic operation interfaces it lists, so that generic numeric code can run on
 * double. The struct has no fields, so any instance behaves the same. Members either use the
 * built-in operators directly or delegate to System.Math or the Elementary class.
 */
using System;
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic
{
  internal struct DoubleOperations: 
    IIeeeOperations<double>, 
    IFieldOperations<double>, 
    IDivisionOperations<double, double>,
    IRingOperations<double>,
    IVectorSpaceOperations<double, double>,
    IGroupOperations<double>, 
    IComparer<double>, 
    IEqualityComparer<double>,
    IRealOperations<double>,
    IFractionalOperations<double>
  {
    public double NaN
    {
      get { return double.NaN; }
    }

    public double PositiveInfinity
    {
      get { return double.PositiveInfinity; }
    }

    public double NegativeInfinity
    {
      get { return double.NegativeInfinity; }
    }

    public bool IsNaN(double a)
    {
      return Extreme.Mathematics.Elementary.IsNaN(a);
    }

    /// <summary>
    /// This is 2^-52, the gap between 1.0 and the next larger double. It differs from
    /// MinPositiveValue below, which returns double.Epsilon, the smallest positive subnormal.
    /// </summary>
    public double Epsilon
    {
      get { return 2.220446049250313E-16; }
    }

    public double Sqrt(double a)
    {
      return System.Math.Sqrt(a);
    }

    public double Exp(double a)
    {
      return System.Math.Exp(a);
    }

    public double Log(double a)
    {
      return System.Math.Log(a);
    }

    public double Sin(double a)
    {
      return Extreme.Mathematics.Elementary.Sin(a);
    }

    public double Cos(double a)
    {
      return Extreme.Mathematics.Elementary.Cos(a);
    }

    public double Atan2(double y, double x)
    {
      return System.Math.Atan2(y, x);
    }

    public double Sinh(double a)
    {
      return System.Math.Sinh(a);
    }

    public double Cosh(double a)
    {
      return System.Math.Cosh(a);
    }

    public double Pow(double a, double b)
    {
      return System.Math.Pow(a, b);
    }

    public double Pow(double a, int b)
    {
      return Extreme.Mathematics.Elementary.Pow(a, b);
    }

    public double Pi
    {
      get { return System.Math.PI; }
    }

    public double FromDouble(double x)
    {
      return x;
    }

    public double Divide(double a, double b)
    {
      return a / b;
    }

    public double Reciprocal(double a)
    {
      return 1.0 / a;
    }

    public double Multiply(double a, double b)
    {
      return a * b;
    }

    public double One
    {
      get { return 1.0; }
    }

    /// <summary>
    /// Computes value times 2^exponent by multiplying in steps of 2^32 or 2^-32 until the exponent
    /// lies in 0..31. Example: exponent -5 multiplies by 2^-32, leaving 27, then by 2^27, for a net
    /// 2^-5.
    /// </summary>
    public double ScaleByPowerOfTwo(double value, int exponent)
    {
      while (exponent >= 32)
      {
        value *= 4.294967296E9d;
        exponent -= 32;
      }
      while (exponent < 0)
      {
        value *= 2.3283064365386963E-10d;
        exponent += 32;
      }
      // The uint cast matters for exponent 31, where 1 << 31 is int.MinValue as an int but
      // 2147483648 as a uint.
      value *= (uint)(1 << exponent);
      return value;
    }

    public double Abs(double a)
    {
      return System.Math.Abs(a);
    }

    public double Add(double a, double b)
    {
      return a + b;
    }

    public double Subtract(double a, double b)
    {
      return a - b;
    }

    public double Negate(double a)
    {
      return -a;
    }

    public double Zero
    {
      get { return 0.0; }
    }

    public double FromInt32(int n)
    {
      return n;
    }

    /// <summary>
    /// The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
    /// </summary>
    public int ToInt32(double x)
    {
      return (int)x;
    }

    /// <summary>
    /// Under ==, NaN never equals itself, and 0.0 equals -0.0.
    /// </summary>
    public bool Equals(double x, double y)
    {
      return x == y;
    }

    public int GetHashCode(double obj)
    {
      return obj.GetHashCode();
    }

    /// <summary>
    /// The first two branches handle equal and greater values. Less-than and NaN cases fall through
    /// to CompareTo, which orders NaN below every number and treats two NaNs as equal, returning 0.
    /// </summary>
    public int Compare(double x, double y)
    {
      if (x == y)
      {
        return 0;
      }
      else if (x > y)
      {
        return 1;
      }
      else
      {
        return x.CompareTo(y);
      }
    }

    public double Floor(double a)
    {
      return System.Math.Floor(a);
    }

    public double Ceiling(double a)
    {
      return System.Math.Ceiling(a);
    }

    /// <summary>
    /// Directed modes scale by 10^digits, apply Floor or Ceiling, then scale back. Example: -2.347
    /// with 2 digits toward zero gives -234.7, then Ceiling gives -234, so the result is -2.34.
    /// </summary>
    public double Round(double a, int digits, RoundingMode roundingMode)
    {
      if (roundingMode == RoundingMode.TowardsNearest)
      {
        // Math.Round with no MidpointRounding argument rounds halves to even, and it accepts
        // digits only from 0 to 15.
        return System.Math.Round(a, digits);
      }
      else
      {
        double scale = System.Math.Pow(10, digits);
        switch (roundingMode)
        {
          case RoundingMode.TowardsNegativeInfinity:
            return System.Math.Floor(a * scale) / scale;
          case RoundingMode.TowardsPositiveInfinity:
            return System.Math.Ceiling(a * scale) / scale;
          case RoundingMode.TowardsZero:
            if (a >= 0.0)
            {
              return System.Math.Floor(a * scale) / scale;
            }
            else
            {
              return System.Math.Ceiling(a * scale) / scale;
            }
          default:
            return System.Math.Round(a, digits);
        }
      }
    }

    public double MinPositiveValue
    {
      get { return double.Epsilon; }
    }

    public double MinValue
    {
      get { return double.MinValue; }
    }

    public double MaxValue
    {
      get { return double.MaxValue; }
    }

    public bool IsFinite(double a)
    {
      return Mathematics.Elementary.IsFinite(a);
    }

    public bool IsPositiveInfinity(double a)
    {
      return double.IsPositiveInfinity(a);
    }

    public bool IsNegativeInfinity(double a)
    {
      return double.IsNegativeInfinity(a);
    }
  }
}
