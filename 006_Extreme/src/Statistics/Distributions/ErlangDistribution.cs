using System;
using System.Diagnostics;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents a variable distributed according to the Erlang
    /// distribution, which is a special case of the <see cref="GammaDistribution"/>
    /// where the shape parameter, k, is a positive integer .
    /// </summary>
    [DebuggerDisplay("Order={ShapeParameter}, scale={ScaleParameter}")]
    [Serializable]
    public class ErlangDistribution : GammaDistribution
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ErlangDistribution"/> class with the
        /// specified order and scale parameter.
        /// </summary>
        /// <param name="order">The k parameter.</param>
        /// <param name="scale">The θ parameter.</param>
        public ErlangDistribution(int order, double scale)
            : base(order, scale)
        {
        }
    }
}
