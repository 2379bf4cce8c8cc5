/*
 * Busy (-2) and Converged (-1) are negative and NoResult is 0, while the other six states take 1
 * to 6.
 */
namespace Extreme.Mathematics;
public enum AlgorithmStatus
{
	NoResult = 0,
	Busy = -2,
	Converged = -1,
	ConvergedToFalseSolution = 6,
	IterationLimitExceeded = 1,
	EvaluationLimitExceeded = 5,
	RoundOffError = 2,
	BadFunction = 3,
	Divergent = 4
}
