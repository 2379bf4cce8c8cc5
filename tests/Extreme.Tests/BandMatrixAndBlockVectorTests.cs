using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Xunit;

namespace Extreme.Tests
{
    public class BandMatrixAndBlockVectorTests
    {
        static TriangularMatrix<double> UpperTriangle()
        {
            // [ 1 2 3 ]
            // [ 0 4 5 ]
            // [ 0 0 6 ]
            return Matrix.ExtractUpperTriangle(Matrix.Create(new double[,] { { 1, 2, 3 }, { 0, 4, 5 }, { 0, 0, 6 } }));
        }

        [Fact]
        public void BandExtract_FromTriangularMatrix_KeepsEachDiagonalInPlace()
        {
            BandMatrix<double> band = BandMatrix<double>.Extract(UpperTriangle(), MatrixTriangle.Upper, 1, MatrixDiagonal.NonUnitDiagonal);
            Assert.Equal(new double[] { 1, 0, 0, 2, 4, 0, 0, 5, 6 }, band.ToArray());

            BandMatrix<double> unit = BandMatrix<double>.Extract(UpperTriangle(), MatrixTriangle.Upper, 1, MatrixDiagonal.UnitDiagonal, Intent.WritableCopy);
            Assert.Equal(new double[] { 1, 0, 0, 2, 1, 0, 0, 5, 1 }, unit.ToArray());

            BandMatrix<double> symmetric = BandMatrix<double>.ExtractSymmetric(UpperTriangle(), 1, MatrixTriangle.Upper);
            Assert.Equal(new double[] { 1, 2, 0, 2, 4, 5, 0, 5, 6 }, symmetric.ToArray());
        }

        [Fact]
        public void BandExtract_WiderThanTheMatrix_CopiesTheWholeMatrix()
        {
            var dense = Matrix.Create(new double[,] { { 1, 2 }, { 3, 4 } });
            BandMatrix<double> band = BandMatrix<double>.Extract(dense, 3, 3, Intent.WritableCopy);
            Assert.Equal(new double[] { 1, 3, 2, 4 }, band.ToArray());
        }

        [Fact]
        public void UnitDiagonalBand_ToGeneralBandMatrix_KeepsTheOnes()
        {
            BandMatrix<double> band = Matrix.CreateUpperBanded<double>(3, 3, 1, MatrixDiagonal.UnitDiagonal);
            band[0, 1] = 2;
            BandMatrix<double> general = band.ToGeneralBandMatrix();
            Assert.Equal(new double[] { 1, 0, 0, 2, 1, 0, 0, 0, 1 }, general.ToArray());
        }

        [Fact]
        public void NonSquareBand_ToRowMajorArray_UsesTheColumnCountAsRowPitch()
        {
            // [ 1 2 0 ]
            // [ 0 3 4 ]
            BandMatrix<double> band = Matrix.CreateBanded<double>(2, 3, 0, 1);
            band[0, 0] = 1; band[0, 1] = 2; band[1, 1] = 3; band[1, 2] = 4;
            Assert.Equal(new double[] { 1, 2, 0, 0, 3, 4 }, band.ToArray(MatrixElementOrder.RowMajor));
        }

        [Fact]
        public void BlockVector_MinusScalar_SubtractsTheScalarFromEachElement()
        {
            var block = new BlockVector<double>(Vector.Create(1.0, 2.0), Vector.Create(3.0));
            Assert.Equal(new double[] { 0, 1, 2 }, Vector.SubtractInto(block, 1.0, null).ToArray());
        }
    }
}
