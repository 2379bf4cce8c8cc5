using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Xunit;

namespace Extreme.Tests
{
    public class MathUtilitiesTests
    {
        [Fact]
        public void PermutationMatrix_LUDecompositionSolvesLikeTheMatrix()
        {
            var p = new PermutationMatrix(new Permutation(new[] { 2, 0, 1 }));
            var b = Vector.Create(20.0, 30, 10);
            Assert.Equal(new[] { 10.0, 20, 30 }, p.GetLUDecomposition().Solve(b).ToArray());
            Assert.Equal(p.Solve(b).ToArray(), p.GetLUDecomposition().Solve(b).ToArray());
        }

        [Fact]
        public void Interval_SubtractionFollowsIntervalArithmetic()
        {
            Interval d = new Interval(5, 9) - new Interval(1, 2);
            Assert.Equal(3.0, d.LowerBound);
            Assert.Equal(8.0, d.UpperBound);
        }

        [Fact]
        public void ArrayMath_SumWithSelector()
        {
            // The IL check comes first, so a self-call fails here instead of overflowing the stack.
            MethodInfo sum = typeof(ArrayMath).GetMethods().Single(m => m.Name == "Sum" && m.IsGenericMethodDefinition && m.GetParameters().Length == 2);
            byte[] il = sum.GetMethodBody().GetILAsByteArray();
            for (int i = 0; i + 4 < il.Length; i++)
            {
                if (il[i] != 0x28 && il[i] != 0x6F) continue;
                MethodBase callee = null;
                try { callee = sum.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1), null, sum.GetGenericArguments()); } catch (Exception) { }
                Assert.False(callee is MethodInfo m && m.IsGenericMethod && m.GetGenericMethodDefinition() == sum, "Sum(selector) calls itself");
            }
            int[] values = { 1, 2, 3, 4 };
            Assert.Equal(30, ArrayMath.Sum(values, x => x * x));
            Assert.Equal(5.0f, ArrayMath.Sum(values, x => 0.5f * x));
            Assert.Equal(5.0, ArrayMath.Sum(values, x => 0.5 * x));
        }

        [Fact]
        public void SymbolicMath_FindZeroOfSystem()
        {
            Expression<Func<Vector<double>, double>>[] f = { x => x[0] + x[1] - 3, x => x[0] * x[1] - 2 };
            Vector<double> root = SymbolicMath.FindZero(f, Vector.Create(0.8, 2.2));
            Assert.Equal(1.0, root[0], 6);
            Assert.Equal(2.0, root[1], 6);
        }

        [Fact]
        public void Recurrence_StartOfMonthAndFirstFridayStartOnOrAfterTheStart()
        {
            Assert.Equal(new[] { new DateTime(2021, 2, 1), new DateTime(2021, 3, 1), new DateTime(2021, 4, 1) },
                Recurrence.StartOfMonth.CreateDateIndex(new DateTime(2021, 1, 15), 3).ToArray());
            Assert.Equal(new[] { new DateTime(2021, 2, 5), new DateTime(2021, 3, 5), new DateTime(2021, 4, 2) },
                Recurrence.Monthly.Friday(1).CreateDateIndex(new DateTime(2021, 1, 2), 3).ToArray());
            Assert.Equal(new[] { new DateTime(2021, 1, 31), new DateTime(2021, 2, 28), new DateTime(2021, 3, 31) },
                Recurrence.EndOfMonth.CreateDateIndex(new DateTime(2021, 1, 1), 3).ToArray());
            Assert.Equal(new[] { new DateTime(2021, 1, 15), new DateTime(2021, 2, 15), new DateTime(2021, 3, 15) },
                Recurrence.Monthly.Day(15).CreateDateIndex(new DateTime(2021, 1, 1), 3).ToArray());
        }
    }
}
