using Extreme.Statistics;

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Extreme.Mathematics.Calculus;

namespace Extreme.Mathematics
{
    public static partial class FunctionMath
    {
        /// <summary>
        /// Computes the sum of an indefinite series of terms.
        /// </summary>
        /// <param name="terms">A collection containing the terms of the series.
        /// Each term is defined as a number.</param>
        /// <param name="maxTerms">The maximum number of terms to compute.</param>
        /// <param name="relativeTolerance">Relative tolerance. The series is
        /// considered to be converged is the next term divided by the previous 
        /// is smaller than this tolerance.</param>
        /// <returns>The sum of the series.</returns>
        /// <remarks>
        /// <para>This method uses the Kahan summation algorithm, which is a form
        /// of compensated summation. This method allows increased accuracy in 
        /// computing the sum of many numbers.</para>
        /// </remarks>
        public static double SumSeries(IEnumerable<double> terms, int maxTerms,
            double relativeTolerance = 2.220446049250313e-16)
        {
            // Holds the running total; returned as 0 when the sequence is empty or maxTerms is
            // reached before any term.
            double sum = 0; // Accumulator
            // Carries the low-order bits lost when the previous term was added, so they are fed
            // back into the next addition.
            double compensation = 0; // Running compensation error

            // Counts terms already added; compared against maxTerms after each addition, so a
            // maxTerms of zero or less never stops the loop early.
            int count = 0;
            // The enumeration may be unbounded; only the convergence test or maxTerms ends it, so
            // an infinite sequence with a large maxTerms runs that many steps.
            foreach (double term in terms)
            {
                // Do the Kahan summation
                double summand = term - compensation;
                // Rounding happens here: tempSum keeps only the bits of summand that fit next to
                // sum.
                double tempSum = sum + summand;
                // Recovers what was rounded away. Example: sum 1e16, summand 1.0 gives tempSum
                // 1e16, so compensation becomes -1.0 and the next summand gets 1.0 added back.
                compensation = (tempSum - sum) - summand;
                // The update order matters: compensation must be computed from the old sum before
                // sum is replaced.
                sum = tempSum;

                // Check for convergence
                if (Math.Abs(term) < relativeTolerance * Math.Abs(sum))
                    break;

                // Check for max iterations
                count++;
                // The test comes after the increment, so exactly maxTerms terms are added when
                // convergence is not reached first.
                if (count == maxTerms)
                    break;
            }
            // A term that is exactly zero while sum is nonzero also stops the loop, since 0 is
            // less than any positive tolerance times |sum|.
            return sum;
        }

        /// <summary>
        /// Computes the sum of an indefinite series of terms.
        /// </summary>
        /// <param name="terms">A function that takes the index
        /// and returns the corresponding term.</param>
        /// <param name="maxTerms">The maximum number of terms to compute.</param>
        /// <param name="relativeTolerance">Relative tolerance. The series is
        /// considered to be converged is the next term divided by the previous 
        /// is smaller than this tolerance.</param>
        /// <returns>The sum of the series.</returns>
        /// <remarks>
        /// <para>This method uses the Kahan summation algorithm, which is a form
        /// of compensated summation. This method allows increased accuracy in 
        /// computing the sum of many numbers.</para>
        /// </remarks>
        public static double SumSeries(Func<int, double> terms, int maxTerms,
            double relativeTolerance = 2.220446049250313e-16)
        {
            // Same Kahan accumulator as the enumerable overload; the sum is 0 when maxTerms is
            // zero or negative.
            double sum = 0; // Accumulator
            // Holds the lost low-order part of the previous addition and is subtracted from the
            // next term.
            double compensation = 0; // Running compensation error

            // Terms are requested for indices 0 through maxTerms - 1, in order, and each index
            // only once.
            for (int count = 0; count < maxTerms; count++)
            {
                // Compute the term
                double value = terms(count);

                // Do the Kahan summation
                double summand = value - compensation;
                // The addition that loses precision; the next line measures how much was lost.
                double tempSum = sum + summand;
                // Must use the old sum before it is overwritten, or the error term is always zero.
                compensation = (tempSum - sum) - summand;
                // Convergence compares the raw term, not the compensated summand, against the new
                // sum.
                sum = tempSum;

                // Check for convergence
                if (Math.Abs(value) < relativeTolerance * Math.Abs(sum))
                    break;
            }
            // Returns the partial sum when maxTerms is reached, with no indication that
            // convergence failed.
            return sum;
        }

        /// <summary>
        /// Computes the sum of the values of a function at equally spaced points.
        /// </summary>
        /// <param name="function">The function to evaluate.</param>
        /// <param name="start">The first point.</param>
        /// <param name="step">The distance between successive points.</param>
        /// <param name="count">The number of points.</param>
        /// <param name="parallelOptions">Options that control parallel execution.</param>
        /// <returns>The sum of the function values.</returns>
        internal static double SumOnGrid(this Func<double, double> function,
            double start, double step, int count, ParallelOptions parallelOptions)
        {
            // Starting value for both paths; returned unchanged when count is zero or negative.
            double sum = 0.0;
            // The threshold of 100 points passed here keeps small grids on the serial path, where
            // thread overhead would outweigh the work.
            if (ParallelHelper.ShouldRunInParallel(parallelOptions, count, 100))
            {
                // Guards the shared total; each partition adds its local sum once, so the lock is
                // taken once per partition, not per point.
                object sync = new object();
                // Partition sums are combined in whatever order tasks finish, so the parallel
                // result can differ in the last bits between runs and from the serial result.
                try
                {
                    // Partitioner.Create(0, count) yields half-open index ranges [Item1, Item2),
                    // so no index is visited twice.
                    Parallel.ForEach<Tuple<int, int>, double>(Partitioner.Create(0, count),
                        () => 0.0,
                        (range, loopState, index, localSum) =>
                        {
                            // The start of each range is computed from its index, so every
                            // partition begins at the same x the serial loop would reach.
                            double x = start + range.Item1 * step;
                            // Inside a range x advances by repeated addition, so rounding builds
                            // up only within that range.
                            for (int i = range.Item1; i < range.Item2; i++)
                            {
                                // The function may be called from several threads at once and must
                                // tolerate concurrent calls.
                                localSum += function(x);
                                x += step;
                            }
                            // The returned value becomes localSum for the next range handled by
                            // the same task.
                            return localSum;
                        },
                        localSum =>
                        {
                            // Without the lock two finishing tasks could read the same sum and one
                            // addition would be lost.
                            lock (sync)
                            {
                                // Runs once per task after all of its ranges are processed.
                                sum += localSum;
                            }
                        });
                }
                catch (AggregateException ex)
                {
                    // Rethrows only the first inner exception so callers see the same exception
                    // type as on the serial path; its original stack trace is replaced and other
                    // inner exceptions are dropped.
                    throw ex.InnerException;
                }
            }
            else
            {
                // Serial path: x grows by repeated addition, so after many points it can drift
                // slightly from start + i * step.
                double x = start;
                // Points are start, start + step, …, start + (count - 1) * step, evaluated in
                // order.
                for (int i = 0; i < count; i++)
                {
                    sum += function(x);
                    x += step;
                }
            }

            // The function values are summed with plain addition, no compensation.
            return sum;
        }
        #region No applier samples

        /// <summary>
        /// Computes the sum of all terms in a range.
        /// </summary>
        /// <param name="terms">A function that takes an integer and returns the corresponding term.</param>
        /// <param name="lowerBound">The index of the first term in the range.</param>
        /// <param name="upperBound">The index past the last term in the range.</param>
        /// <returns>The sum of the specified terms.</returns>
        public static double Sum(Func<int, double> terms, int lowerBound, int upperBound)
        {
            // Validates the delegate before the loop, so a null delegate fails even when the range
            // is empty.
            Guard.CheckArgumentForNull(terms, "terms");

            // Returned as 0 when upperBound is less than or equal to lowerBound.
            double sum = 0;
            // This method performs the simple sum.
            for (int i = lowerBound; i < upperBound; i++)
            {
                // Plain addition without compensation; for many terms of mixed size prefer
                // SumSeries.
                sum += terms(i);
            }
            // Terms are evaluated once each, in increasing index order.
            return sum;
        }

        /// <summary>
        /// Computes the sum of a collection of terms.
        /// </summary>
        /// <typeparam name="T">The type of the elements in the collection.</typeparam>
        /// <param name="collection">A collection of elements.</param>
        /// <param name="terms">A function that takes an element
        /// and returns the corresponding term.</param>
        /// <returns>The sum of the specified terms.</returns>
        /// <remarks>
        /// <para>This method is useful when working with complicated data
        /// structures. For example, the following code computes the sum
        /// of the population of the states in the U.S.</para>
        /// <code language="cs">
        /// double totalPopulation = FunctionMath.Sum(
        ///     DemographicData.StatesData.Rows,
        ///     row => row.Population
        /// );
        /// </code>
        /// </remarks>
        public static double Sum<T>(IEnumerable<T> collection, Func<T, double> terms)
        {
            // Both arguments are checked up front so nothing is enumerated when either is null.
            Guard.CheckArgumentForNull(collection, "collection");
            Guard.CheckArgumentForNull(terms, "terms");

            // An empty collection yields 0.
            double sum = 0;
            // This method performs the simple sum.
            foreach (T t in collection)
            {
                // The collection is enumerated once; elements are visited in its enumeration
                // order.
                sum += terms(t);
            }
            return sum;
        }

        /// <summary>
        /// Computes the sum of a collection of terms, if these terms
        /// satisfied a given predicate.
        /// </summary>
        /// <typeparam name="T">The type of the elements in the collection.</typeparam>
        /// <param name="collection">A collection of elements.</param>
        /// <param name="predicate">A function that tests each element for a condition.</param>
        /// <param name="terms">A function that takes an element
        /// and returns the corresponding term.</param>
        /// <returns>The sum of the specified terms.</returns>
        /// <remarks>
        /// <para>This method is useful when working with complicated data
        /// structures. For example, the following code computes the sum
        /// of the population of the states in the U.S. that have a population
        /// over 10 million.</para>
        /// <code language="cs">
        /// double totalPopulation = FunctionMath.SumIf(
        ///     DemographicData.StatesData.Rows,
        ///     row => row.Population > 1e7,
        ///     row => row.Population
        /// );
        /// </code>
        /// </remarks>
        public static double SumIf<T>(IEnumerable<T> collection, Func<T, bool> predicate, Func<T, double> terms)
        {
            // Only collection and terms are checked here; a null predicate fails on the first
            // element, and not at all when the collection is empty.
            Guard.CheckArgumentForNull(collection, "collection");
            Guard.CheckArgumentForNull(terms, "terms");

            // Returns 0 when the collection is empty or no element matches.
            double sum = 0;
            // This method performs the simple sum.
            foreach (T t in collection)
            {
                // The predicate is evaluated before terms, and terms is called only for matching
                // elements.
                if (predicate(t))
                {
                    sum += terms(t);
                }
            }
            // Plain sum of the selected terms.
            return sum;
        }

        /// <summary>
        /// Computes the producttion of all terms in a range.
        /// </summary>
        /// <param name="factors">A function that takes an integer and returns the corresponding term.</param>
        /// <param name="lowerBound">The index of the first term in the range.</param>
        /// <param name="upperBound">The index past the last term in the range.</param>
        /// <returns>The product of the specified terms.</returns>
        public static double Product(Func<int, double> factors, int lowerBound, int upperBound)
        {
            // Checked before the loop, so a null delegate fails even for an empty range.
            Guard.CheckArgumentForNull(factors, "factors");

            // An empty range (upperBound not greater than lowerBound) gives the multiplicative
            // identity, 1.
            double product = 1;
            // This method performs the simple product.
            for (int i = lowerBound; i < upperBound; i++)
            {
                // No early exit on a zero factor, so every factor is still evaluated; overflow
                // gives infinity, and zero times infinity gives NaN.
                product *= factors(i);
            }
            // Factors are multiplied in increasing index order.
            return product;
        }
        #endregion
    }
}
