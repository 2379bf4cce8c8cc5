using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Providers;
using Xunit;
using MatrixStructure = Extreme.Mathematics.LinearAlgebra.MatrixStructure;

namespace Extreme.Tests
{
    public class ProvidersTests
    {
        [Fact]
        public void VectorFunctions_AreServedByTheManagedProvider_OnStridedSlices()
        {
            IVectorFunctions<double> functions = CoreImplementations<double>.VectorFunctions;
            Assert.Equal(Platform.Managed, functions.Platform);
            // Every second element of 1, 0, 3, 0, 5.
            var slice = new ArraySlice<double>(new[] { 1.0, 0.0, 3.0, 0.0, 5.0 }, 0, 2);
            Assert.Equal(9.0, functions.Sum(3, slice));
            Assert.Equal(5.0, functions.Max(3, slice));
        }

        [Fact]
        public void SparseMatrixVectorProduct_RunsThroughTheManagedSparseProvider()
        {
            // A = [[2, 0], [1, 3]] in compressed columns: column 0 holds rows 0 and 1, column 1 holds row 1.
            double[] a = { 2, 1, 3 };
            int[] rows = { 0, 1, 1 }, begin = { 0, 2 }, end = { 2, 3 };
            var x = new ArraySlice<double>(new[] { 1.0, 2.0 });
            var y = new ArraySlice<double>(new[] { 10.0, 10.0 });

            // y = 1·A·x + 0.5·y
            CoreImplementations<double>.SparseLinearAlgebraOperations.MultiplyAndAddInPlace(TransposeOperation.None, 2, 2, 1.0,
                MatrixStructure.General, MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal, a, rows, begin, end, x, 0.5, y);

            Assert.Equal(new[] { 7.0, 12.0 }, y.Values);
        }

        [Fact]
        public void WithoutNativeLibraries_NativeIsNeverSelected()
        {
            ProviderManager.LoadNativeLibraries();
            IVectorFunctions<double> managed = CoreImplementations<double>.VectorFunctions;
            Assert.False(ImplementationManager<IVectorFunctions<double>>.HasNativeImplementation);

            CoreImplementations<double>.UseNative();
            Assert.Same(managed, CoreImplementations<double>.VectorFunctions);
            CoreImplementations<double>.UseHybrid();
            Assert.Same(managed, CoreImplementations<double>.VectorFunctions);
        }
    }
}
