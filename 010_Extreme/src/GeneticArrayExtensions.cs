using System;
using Extreme.Mathematics.Optimization.Genetic;

namespace Extreme
{
    internal static class GeneticArrayExtensions
    {
        /// <summary>
        /// Combines two arrays using a one-point or two-point crossover.
        /// </summary>
        /// <typeparam name="T">The type of elements of the arrays.</typeparam>
        /// <param name="parent1">The first parent.</param>
        /// <param name="parent2">The second parent.</param>
        /// <param name="singlePointProbability">The probability that a one-point crossover is used.</param>
        /// <param name="rng">The random number generator.</param>
        /// <returns>The two offspring.</returns>
        public static Pair<T[]> CrossTwoPoint<T>(this T[] parent1, T[] parent2, double singlePointProbability, Random rng)
        {
            // An empty parent makes rng.Next(0) return 0, so both children come out empty.
            int length = parent1.Length;
            T[] child1 = new T[length];
            T[] child2 = new T[length];
            int first = rng.Next(length);
            Array.Copy(parent1, child1, first);
            Array.Copy(parent2, child2, first);
            if (rng.NextDouble() < singlePointProbability)
            {
                Array.Copy(parent2, first, child1, first, length - first);
                Array.Copy(parent1, first, child2, first, length - first);
            }
            else
            {
                // The second cut lies in [first, length), so the swapped middle segment can be
                // empty. For example, with length 5, first 1 and second 3, child1 is p1[0], p2[1],
                // p2[2], p1[3], p1[4].
                int second = rng.Next(first, length);
                Array.Copy(parent2, first, child1, first, second - first);
                Array.Copy(parent1, second, child1, second, length - second);
                Array.Copy(parent1, first, child2, first, second - first);
                Array.Copy(parent2, second, child2, second, length - second);
            }
            return new Pair<T[]>(child1, child2);
        }
    }
}
