using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Xunit;

namespace Extreme.Tests
{
    public class OptimizationAndSparseTests
    {
        [Fact]
        public void SparseMatrixVectorProduct_StoresOnlyTheNonzeros()
        {
            // [ 2 0 1 ]
            // [ 0 3 0 ]
            // [ 4 0 5 ]
            SparseCompressedColumnMatrix<double> a = Matrix.CreateSparse<double>(3, 3, 2);
            a[0, 0] = 2; a[2, 0] = 4; a[1, 1] = 3; a[0, 2] = 1; a[2, 2] = 5;
            a[1, 0] = 0;    // a zero written where nothing is stored adds no entry
            Assert.Equal(5, a.NonzeroCount);

            var x = Vector.Create(1.0, 2.0, 3.0);
            Assert.Equal(new[] { 5.0, 6.0, 19.0 }, (a * x).ToArray());
            Assert.Equal(new[] { 14.0, 6.0, 16.0 }, a.Multiply(TransposeOperation.Transpose, x).ToArray());

            SparseVector<double> s = Vector.CreateSparse<double>(3);
            s[2] = 2.0;
            Assert.Equal(1, s.NonzeroCount);
            Assert.Equal(6.0, s.DotProduct(x));
        }
    }
}
