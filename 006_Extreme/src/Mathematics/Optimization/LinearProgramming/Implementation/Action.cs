/*
 * Names two moves, entering or leaving, that an implementation step can take.
 */
namespace Extreme.Mathematics.Optimization.LinearProgramming.Implementation
{
    enum Action
    {
        Enter,
        Leave
    }
}
