using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Xunit;

namespace Extreme.Tests
{
    public class CoreTypesTests
    {
        [Fact]
        public void ComplexArithmetic_ThroughComplexAndOperations()
        {
            var a = new Complex<double>(1, 2);
            var b = new Complex<double>(3, -1);
            Assert.Equal(new Complex<double>(5, 5), a * b);
            Assert.Equal(new Complex<double>(5, 5), Operations<Complex<double>>.Multiply(a, b));
            // ConjugateMultiply is conj(a) * b.
            Assert.Equal(new Complex<double>(1, -7), Operations<Complex<double>>.ConjugateMultiply(a, b));
            Complex<double> q = Operations<Complex<double>>.Divide(a, b);
            Assert.Equal(0.1, q.Re, 12);
            Assert.Equal(0.7, q.Im, 12);
            Assert.Equal(5.0, Complex<double>.Abs(new Complex<double>(3, 4)));

            // The same arithmetic over the double-double element type goes through the generic path.
            var qa = new Complex<Quad>(1, 2);
            var qb = new Complex<Quad>(3, -1);
            Assert.Equal(new Complex<Quad>(5, 5), Operations<Complex<Quad>>.Multiply(qa, qb));
            Assert.Equal(new Complex<Quad>(0, 2), Complex<Quad>.Sqrt(new Complex<Quad>(-4, 0)));
            Assert.False(Operations<Complex<Quad>>.IsReal);
            Assert.Equal(TransposeOperation.Transpose, Operations<double>.TransposeOperationMask);
        }

        [Fact]
        public void Array2D_RowSliceReadAndWrittenThroughItsStride()
        {
            var m = new Array2D<double>(3, 4);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 4; j++)
                    m[i, j] = 10 * i + j;

            ArraySlice<double> row = m.RowFrom(1, 1);
            Assert.Equal(3, row.Stride);
            Assert.Equal(new[] { 11.0, 12.0, 13.0 }, new[] { row[0], row[1], row[2] });
            row[2] = -1;
            Assert.Equal(-1, m[1, 3]);

            Array2D<double> sub = m.From(1, 2);
            Assert.Equal(12, sub[0, 0]);
            Assert.Equal(sub.GetIndex(1, 1), m.GetIndex(2, 3));
            Assert.Equal(new[] { 1.0, 12.0, 23.0 }, new[] { m.Diagonal(1)[0], m.Diagonal(1)[1], m.Diagonal(1)[2] });
            Assert.Equal(21, m.Diagonal(-1)[1]);
        }

        [Fact]
        public void ArraySlice_NegativeStrideStartsBlasAtLowestPosition()
        {
            var values = new[] { 0.0, 1, 2, 3, 4, 5 };
            var backwards = new ArraySlice<double>(values, 4, -2);
            Assert.Equal(new[] { 4.0, 2.0, 0.0 }, new[] { backwards[0], backwards[1], backwards[2] });
            Assert.Equal(0, backwards.BlasOffset(3));
            Assert.Equal(1, new ArraySlice<double>(values, 1, 2).BlasOffset(3));
            Assert.Equal(3.0, backwards.Increment()[0] + 1);
        }

        static BigInteger Factorial(BigInteger n)
        {
            return n <= 1 ? 1 : n * Factorial(n - 1);
        }

        [Fact]
        public void BigInteger_Factorial()
        {
            BigInteger f = Factorial(25);
            Assert.Equal("15511210043330985984000000", f.ToString());
            Assert.Equal(26, f.DecimalDigitCount);
            // 25 choose 3, divided exactly before the conversion to double.
            Assert.Equal(2300.0, BigInteger.ToDouble(f / (Factorial(3) * Factorial(22))));
        }

        [Fact]
        public void BigNumbers_OverflowAndDivisionByZero()
        {
            BigInteger big = BigInteger.Pow(2, 70);
            Assert.Throws<OverflowException>(() => (long)big);
            Assert.Throws<DivideByZeroException>(() => big / BigInteger.Zero);
            Assert.Throws<DivideByZeroException>(() => new BigRational(1, 0));
            Assert.Throws<DivideByZeroException>(() => BigRational.One / BigRational.Zero);
            Assert.Equal(double.PositiveInfinity, BigRational.ToDouble(new BigRational(BigInteger.Pow(2, 1100))));

            Assert.True(BigFloat.IsPositiveInfinity(BigFloat.Divide(1, 0)));
            Assert.True(BigFloat.IsNegativeInfinity(BigFloat.Divide(-1, 0)));
            Assert.True(BigFloat.IsNaN(BigFloat.Divide(0, 0)));
            Assert.True(Quad.IsInfinity(Quad.MaxValue * 2));
            Assert.True(Quad.IsNaN(new Quad(0) / new Quad(0)));
            Assert.Throws<DivideByZeroException>(() => new Complex<decimal>(1) / Complex<decimal>.Zero);
        }

        [Fact]
        public void BigFloat_KeepsItsPrecision()
        {
            var goal = AccuracyGoal.FromBinaryPrecision(200);
            BigFloat root = BigFloat.Sqrt(2, goal, RoundingMode.TowardsNearest);
            BigFloat error = BigFloat.Abs(BigFloat.Subtract(root * root, 2, goal, RoundingMode.TowardsNearest));
            Assert.True(error < BigFloat.ScaleByPowerOfTwo(BigFloat.One, -190));
            Assert.StartsWith("3.14159265358979323846264338327950288419716939937510", BigFloat.GetPi(goal).ToString());
            Assert.Equal(3, (int)(BigInteger)BigFloat.FromRational(10, 3, goal, RoundingMode.TowardsZero));
        }

        [Fact]
        public void Permutation_InverseUndoesApply()
        {
            var p = new Permutation(new[] { 2, 0, 1 });
            var v = new[] { 10.0, 20.0, 30.0 };
            p.ApplyInPlace(v);
            Assert.Equal(new[] { 30.0, 10.0, 20.0 }, v);
            Assert.Equal(0, p.Inverse(2));
            p.GetInverse().ApplyInPlace(v);
            Assert.Equal(new[] { 10.0, 20.0, 30.0 }, v);
            Assert.True(p.IsEven);
            p.Swap(0, 1);
            Assert.False(p.IsEven);
        }
    }
}
