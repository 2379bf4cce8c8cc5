/*
 * ODE Jacobian signature that takes t, y, dy and a matrix J, and returns a Matrix<double>.
 */
namespace Extreme.Mathematics.Calculus.OrdinaryDifferentialEquations;
public delegate Matrix<double> DifferentialJacobianFunction(double t, Vector<double> y, Vector<double> dy, Matrix<double> J);
