using System;
#if NET40_OR_GREATER
using System.Numerics;
#endif

namespace Extreme.Mathematics.Implementation
{
    /// <summary>
    /// Defines implementations of array functions like <see cref="M:Math.Exp"/>, <see cref="M:Math.Sqrt"/> and
    /// trigonometric functions.
    /// </summary>
    /// <typeparam name="T">The element type.</typeparam>
    /// <typeparam name="TArray">
    /// Usually <c>T[]</c>; can also be a transposed data storage type allowing interleaved data
    /// (like pairs of real and imaginary parts of a complex number) to be processed independently.
    /// </typeparam>
    public interface IArrayFunctions<T, TArray>
    {
        /// <summary>
        /// Calculates the exponential of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Exp(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the natural logarithm of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Log(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the square root of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Sqrt(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the hypotenuse, or magnitude of a complex or real vector with the imaginary
        /// or second elements zero.
        /// </summary>
        /// <param name="length">The length of the operands.</param>
        /// <param name="first">The first operand.</param>
        /// <param name="second">The second operand.</param>
        /// <param name="result">The result.</param>
        void Hypot(int length, TArray first, TArray second, TArray result);
        /// <summary>
        /// Calculates the sine of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Sin(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the cosine of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Cos(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the tangent of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Tan(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the inverse sine of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Asin(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the inverse cosine of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Acos(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the inverse tangent of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Atan(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the inverse tangent of the ratio of real y and x
        /// vectors, by taking the sign of both arguments to determine the
        /// quadrant.
        /// </summary>
        /// <param name="length">The length of the operands.</param>
        /// <param name="y">The y-coordinate of the operand.</param>
        /// <param name="x">The x-coordinate of the operand.</param>
        /// <param name="result">The result.</param>
        void Atan2(int length, TArray y, TArray x, TArray result);
        /// <summary>
        /// Calculates the hyperbolic sine of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Sinh(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the hyperbolic cosine of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Cosh(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the hyperbolic tangent of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Tanh(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the hyperbolic area sine of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Asinh(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the hyperbolic area cosine of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Acosh(int length, TArray operand, TArray result);
        /// <summary>
        /// Calculates the hyperbolic area tangent of a real or complex vector.
        /// </summary>
        /// <param name="length">The length of the operand.</param>
        /// <param name="operand">The operand.</param>
        /// <param name="result">The result.</param>
        void Atanh(int length, TArray operand, TArray result);
    }
}
