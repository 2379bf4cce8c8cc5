using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Xunit;

namespace Extreme.Tests
{
    public class MatrixKindsTests
    {
        [Fact]
        public void ComposedComplexVector_ReadsAndConjugatesThroughItsParts()
        {
            var re = Vector.Create(1.0, 2.0);
            var im = Vector.Create(3.0, -4.0);
            var z = new ComposedComplexVector<double>(re, im);
            Assert.Equal(2, z.Length);
            Assert.Equal(new Complex<double>(2.0, -4.0), z[1]);

            // Conjugation works in place on the imaginary part the vector was built from.
            z.ConjugateInPlace();
            Assert.Equal(new Complex<double>(1.0, -3.0), z[0]);
            Assert.Equal(new[] { -3.0, 4.0 }, im.ToArray());

            // A vector without an imaginary part is its own conjugate.
            ComposedComplexVector<double> real = Vector.Create(5.0);
            real.ConjugateInPlace();
            Assert.Equal(new Complex<double>(5.0, 0.0), real[0]);
        }
    }
}
