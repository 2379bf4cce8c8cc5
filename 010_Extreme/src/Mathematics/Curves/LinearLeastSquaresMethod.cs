/*
 * Three least-squares solvers for curve fitting: QR, normal equations, or SVD.
 */
namespace Extreme.Mathematics.Curves;
public enum LinearLeastSquaresMethod
{
	QRDecomposition,
	NormalEquations,
	SingularValueDecomposition
}
