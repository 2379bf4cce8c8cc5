/*
 * Array kernels over a TArray whose extent is described by a TShape, which every method takes
 * first. Sum, Max and Min reduce to a T, and SetValue takes a value and an operand with no result
 * argument. Every other method writes into a separate result argument, taking one array, two
 * arrays, or an array and a scalar T.
 */
namespace Extreme.Mathematics.LinearAlgebra.Implementation;
public interface IArrayFunctions<T, TShape, TArray>
{
	void SetValue(TShape shape, T value, TArray operand);

	T Sum(TShape shape, TArray operand);

	T Max(TShape shape, TArray operand);

	T Min(TShape shape, TArray operand);

	void Add(TShape shape, TArray operand, T value, TArray result);

	void Multiply(TShape shape, TArray first, TArray second, TArray result);

	/// <summary>
	/// The scalar comes before the array here, while Add takes the array first.
	/// </summary>
	void SubtractFrom(TShape shape, T value, TArray operand, TArray result);

	/// <summary>
	/// Scalar-first division; the next overload takes two arrays instead.
	/// </summary>
	void Divide(TShape shape, T value, TArray operand, TArray result);

	void Divide(TShape shape, TArray first, TArray second, TArray result);

	void Abs(TShape shape, TArray operand, TArray result);

	void Floor(TShape shape, TArray operand, TArray result);

	void Ceiling(TShape shape, TArray operand, TArray result);

	/// <summary>
	/// This Max overload writes into result from operand and a scalar, unlike the reducing Max that
	/// returns a T.
	/// </summary>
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
	/// Takes y before x, the usual two-argument arctangent order.
	/// </summary>
	void Atan2(TShape shape, TArray y, TArray x, TArray result);

	void Sinh(TShape shape, TArray operand, TArray result);

	void Cosh(TShape shape, TArray operand, TArray result);

	void Tanh(TShape shape, TArray operand, TArray result);

	void Asinh(TShape shape, TArray operand, TArray result);

	void Acosh(TShape shape, TArray operand, TArray result);

	void Atanh(TShape shape, TArray operand, TArray result);

	/// <summary>
	/// Integer exponent; the next overload takes a T exponent instead.
	/// </summary>
	void Pow(TShape shape, TArray values, int exponent, TArray result);

	void Pow(TShape shape, TArray value, T exponent, TArray result);
}
