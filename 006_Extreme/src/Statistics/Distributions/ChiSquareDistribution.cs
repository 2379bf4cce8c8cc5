using System;

namespace Extreme.Statistics.Distributions
{
    /// <summary>The chi-square distribution: a gamma distribution with shape dof/2 and scale 2.</summary>
    [Serializable]
    public class ChiSquareDistribution : GammaDistribution
    {
        readonly double degreesOfFreedom;

        public ChiSquareDistribution(double degreesOfFreedom)
            : base(0.5 * degreesOfFreedom, 2.0)
        {
            this.degreesOfFreedom = degreesOfFreedom;
        }

        public double DegreesOfFreedom { get { return degreesOfFreedom; } }

        public double LeftTailProbability(double x) { return DistributionFunction(x); }
        public double RightTailProbability(double x) { return SurvivorDistributionFunction(x); }
    }
}
