using System;
using Extreme.Mathematics;
using Extreme.Statistics;
using Xunit;

namespace Extreme.Tests
{
    public class LapackTests2
    {
        [Fact]
        public void ModelFamily_AcceptsThePowerAndNegativeBinomialLinksOfItsKind()
        {
            // Poisson takes the square-root, identity and log powers; Gamma the identity, log and reciprocal ones.
            Assert.True(ModelFamily.Poisson.IsLinkFunctionCompatible(LinkFunction.Power(0.5)));
            Assert.False(ModelFamily.Poisson.IsLinkFunctionCompatible(LinkFunction.Power(3)));
            Assert.True(ModelFamily.Gamma.IsLinkFunctionCompatible(LinkFunction.Power(-1)));
            Assert.False(ModelFamily.Gamma.IsLinkFunctionCompatible(LinkFunction.Power(0.5)));
            // Any negative binomial link fits a negative binomial family, whatever its k; a power link does not.
            ModelFamily nb = ModelFamily.NegativeBinomial(2);
            Assert.True(nb.IsLinkFunctionCompatible(LinkFunction.NegativeBinomial(5)));
            Assert.False(nb.IsLinkFunctionCompatible(LinkFunction.Power(1)));
            Assert.Same(ModelFamily.Poisson, ModelFamily.NegativeBinomial(0));
            // V(mu) = mu + k mu^2.
            Assert.Equal(21.0, nb.VarianceFunction(3), 12);
        }
    }
}
