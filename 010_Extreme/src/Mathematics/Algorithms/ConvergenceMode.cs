/*
 * Three convergence modes, Interval, Point or Custom, numbered 0 to 2.
 */
namespace Extreme.Mathematics.Algorithms;
public enum ConvergenceMode
{
	Interval,
	Point,
	Custom
}
