using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Xunit;

namespace Extreme.Tests
{
    public class HermitianKernelEigenAndWriterTests
    {
        [Fact]
        public void GeneralizedEigenvalues_SymmetricPair_HasComplexNumerators()
        {
            // A = [[2, 1], [1, 2]], B = diag(1, 2): det(A - λB) = 2λ² - 6λ + 3, λ = (3 ± √3) / 2.
            // The denominators are all one, so the numerators are the eigenvalues themselves.
            var a = Matrix.CreateSymmetric<double>(2);
            a[0, 0] = 2; a[0, 1] = 1; a[1, 1] = 2;
            var b = Matrix.CreateSymmetric<double>(2);
            b[0, 0] = 1; b[1, 1] = 2;
            var ged = a.GetGeneralizedEigenvalueDecomposition(b);

            Vector<Complex<double>> numerators = ged.ComplexEigenvalueNumerators;
            Assert.NotNull(numerators);
            Assert.Equal(2, numerators.Length);
            Assert.Equal((3 - Math.Sqrt(3)) / 2, numerators[0].Re, 12);
            Assert.Equal((3 + Math.Sqrt(3)) / 2, numerators[1].Re, 12);
            Assert.Equal(0.0, numerators[0].Im);
            Assert.Equal(0.0, numerators[1].Im);
        }
    }
}
