/*
 * Declares a delegate that maps a pair of vectors to one real number.
 */
namespace Extreme.Statistics.Multivariate
{
    public delegate double DistanceMeasure(Mathematics.Vector vector1, Mathematics.Vector vector2);
}
