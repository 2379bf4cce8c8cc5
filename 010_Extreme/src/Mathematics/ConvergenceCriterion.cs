/*
 * Stop tests: absolute tolerance, relative tolerance, either tolerance, or an iteration count.
 */
namespace Extreme.Mathematics;
public enum ConvergenceCriterion
{
	WithinAbsoluteTolerance,
	WithinRelativeTolerance,
	WithinAnyTolerance,
	NumberOfIterations
}
