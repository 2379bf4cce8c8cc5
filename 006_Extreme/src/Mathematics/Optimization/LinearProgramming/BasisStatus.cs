/*
 * Lists five statuses a linear-program variable can hold, including being in the basis.
 */
namespace Extreme.Mathematics.Optimization.LinearProgramming
{
    enum BasisStatus
    {
        Zero,
        Fixed,
        AtLowerBound,
        AtUpperBound,
        InBasis
    }
}
