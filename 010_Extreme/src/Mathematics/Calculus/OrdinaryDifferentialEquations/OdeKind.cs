/*
 * Marks an ODE system as NonStiff (0) or Stiff (1).
 */
namespace Extreme.Mathematics.Calculus.OrdinaryDifferentialEquations;
public enum OdeKind
{
	NonStiff,
	Stiff
}
