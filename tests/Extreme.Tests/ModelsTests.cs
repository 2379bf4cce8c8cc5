using System.Linq;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Xunit;

namespace Extreme.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void Formula_ExpandsPolynomialsAndInteractionsIntoNumericalColumns()
        {
            var x = ModelTerm.Numerical("x");
            var z = ModelTerm.Numerical("z");
            var formula = new ModelTermCollection(new[] { ModelTerm.Constant, ModelTerm.Polynomial("x", 2), ModelTerm.Interaction(x, z) }, false);

            var expanded = formula.ExpandToNumerical(false);
            Assert.Equal(new[] { "Constant", "x", "x:x", "x:z" }, expanded.Select(t => t.ToString()).ToArray());
            // The constant is the identity of an interaction.
            Assert.Same(x, ModelTerm.Interaction(ModelTerm.Constant, x));
        }

        [Fact]
        public void CategoricalTerm_ExpandsToOneIndicatorPerLevelOrReducedRank()
        {
            var a = ModelTerm.Categorical("A", Index.Create(new[] { "lo", "mid", "hi" }));
            Assert.Equal(ModelTermKind.Categorical, a.Kind);
            Assert.Equal(3, a.ExpandToNumerical(false).ColumnCount);
            Assert.Equal(2, a.ExpandToNumerical(true).ColumnCount);
            Assert.Single(new ModelTermCollection(new[] { a, ModelTerm.Numerical("x") }, false).ExpandToCategorical());
        }
    }
}
