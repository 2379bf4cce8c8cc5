/*
 * Generic contract for elementwise math on arrays whose layout is given by a TShape and whose
 * storage is a TArray of T elements. Sum and the two-argument Max and Min reduce an array to one
 * T. The remaining members return void and take the TArray to write into as their last argument.
 * Several members mix an array with a scalar T, such as Add, SubtractFrom, the scalar Divide and
 * the three-argument Max and Min.
 */
using Extreme.Mathematics.Generic;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Each call pairs one TShape with the arrays it describes.
    /// </summary>
    public interface IArrayFunctions<T, TShape, TArray>
    {
        void SetValue(TShape shape, T value, TArray operand);
        T Sum(TShape shape, TArray operand);
        T Max(TShape shape, TArray operand);
        T Min(TShape shape, TArray operand);
        void Add(TShape shape, TArray operand, T value, TArray result);
        void Multiply(TShape shape, TArray first, TArray second, TArray result);
        void SubtractFrom(TShape shape, T value, TArray operand, TArray result);
        void Divide(TShape shape, T value, TArray operand, TArray result);
        void Divide(TShape shape, TArray first, TArray second, TArray result);
        void Abs(TShape shape, TArray operand, TArray result);
        void Floor(TShape shape, TArray operand, TArray result);
        void Ceiling(TShape shape, TArray operand, TArray result);
        void Max(TShape shape, TArray operand, T value, TArray result);
        void Min(TShape shape, TArray operand, T value, TArray result);
        void Exp(TShape shape, TArray operand, TArray result);
        void Log(TShape shape, TArray operand, TArray result);
        void Sqrt(TShape shape, TArray operand, TArray result);
        /// <summary>
        /// Binary members such as Multiply, Hypot and the array Divide take two input arrays of the
        /// same shape.
        /// </summary>
        void Hypot(TShape shape, TArray first, TArray second, TArray result);
        void Sin(TShape shape, TArray operand, TArray result);
        void Cos(TShape shape, TArray operand, TArray result);
        void Tan(TShape shape, TArray operand, TArray result);
        void Asin(TShape shape, TArray operand, TArray result);
        void Acos(TShape shape, TArray operand, TArray result);
        void Atan(TShape shape, TArray operand, TArray result);
        /// <summary>
        /// Atan2 takes y before x.
        /// </summary>
        void Atan2(TShape shape, TArray y, TArray x, TArray result);
        void Sinh(TShape shape, TArray operand, TArray result);
        void Cosh(TShape shape, TArray operand, TArray result);
        void Tanh(TShape shape, TArray operand, TArray result);
        void Asinh(TShape shape, TArray operand, TArray result);
        void Acosh(TShape shape, TArray operand, TArray result);
        void Atanh(TShape shape, TArray operand, TArray result);
        /// <summary>
        /// Pow has two overloads: one with an int exponent and one with an exponent of type T.
        /// </summary>
        void Pow(TShape shape, TArray values, int exponent, TArray result);
        void Pow(TShape shape, TArray value, T exponent, TArray result);
    }
}
