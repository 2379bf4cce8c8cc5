/*
 * Declares element-wise and reducing operations on arrays described by a separate shape argument,
 * generic over element type T, shape type TShape and array type TArray. Every method takes the
 * shape first; the reductions return a T, and the rest return void and take a result array, except
 * SetValue, which takes only the operand.
 */
namespace Extreme.Mathematics.Implementation
{
    /// <summary>
    /// Represents element-wise operations on arrays of a given shape.
    /// </summary>
    public interface IArrayFunctions<T, TShape, TArray>
    {
        void SetValue(TShape shape, T value, TArray operand);
        T Sum(TShape shape, TArray operand);
        /// <summary>
        /// Max and Min are overloaded: this form reduces an array to one T, while the later form
        /// with a value and a result pairs each element with that scalar.
        /// </summary>
        T Max(TShape shape, TArray operand);
        T Min(TShape shape, TArray operand);
        void Add(TShape shape, TArray operand, T value, TArray result);
        void Multiply(TShape shape, TArray first, TArray second, TArray result);
        void SubtractFrom(TShape shape, T value, TArray operand, TArray result);
        /// <summary>
        /// The two Divide overloads differ in whether the first operand is a scalar T or a second
        /// array.
        /// </summary>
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
        void Hypot(TShape shape, TArray first, TArray second, TArray result);
        void Sin(TShape shape, TArray operand, TArray result);
        void Cos(TShape shape, TArray operand, TArray result);
        void Tan(TShape shape, TArray operand, TArray result);
        void Asin(TShape shape, TArray operand, TArray result);
        void Acos(TShape shape, TArray operand, TArray result);
        void Atan(TShape shape, TArray operand, TArray result);
        /// <summary>
        /// Atan2 takes y before x, the same order as Math.Atan2.
        /// </summary>
        void Atan2(TShape shape, TArray y, TArray x, TArray result);
        void Sinh(TShape shape, TArray operand, TArray result);
        void Cosh(TShape shape, TArray operand, TArray result);
        void Tanh(TShape shape, TArray operand, TArray result);
        void Asinh(TShape shape, TArray operand, TArray result);
        void Acosh(TShape shape, TArray operand, TArray result);
        void Atanh(TShape shape, TArray operand, TArray result);
        /// <summary>
        /// Pow accepts an int exponent here and a T exponent in the next overload.
        /// </summary>
        void Pow(TShape shape, TArray values, int exponent, TArray result);
        void Pow(TShape shape, TArray value, T exponent, TArray result);
    }
}
