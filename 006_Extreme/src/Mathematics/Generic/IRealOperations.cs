/*
 * Extends fractional operations with what generic real arithmetic over T needs: Epsilon,
 * MinPositiveValue, Pi, conversion from double, and elementary functions such as Sqrt, Exp, Log,
 * trigonometric and hyperbolic functions and Pow.
 */
namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines operations for real numbers.
    /// </summary>
    public interface IRealOperations<T> : IFractionalOperations<T>
    {
        T Epsilon { get; }
        T MinPositiveValue { get; }
        T Sqrt(T a);
        T Exp(T a);
        T Log(T a);
        T Sin(T a);
        T Cos(T a);
        T Atan2(T y, T x);
        T Sinh(T a);
        T Cosh(T a);
        T Pow(T a, T b);
        T Pi { get; }
        T FromDouble(double x);
    }
}
