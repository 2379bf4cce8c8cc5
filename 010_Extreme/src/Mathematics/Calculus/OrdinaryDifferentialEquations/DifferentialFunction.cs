/*
 * ODE right-hand-side signature that takes time t, state y and a yPrime vector, and returns a
 * Vector<double>.
 */
namespace Extreme.Mathematics.Calculus.OrdinaryDifferentialEquations;
public delegate Vector<double> DifferentialFunction(double t, Vector<double> y, Vector<double> yPrime);
