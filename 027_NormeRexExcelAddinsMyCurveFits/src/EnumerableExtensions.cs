/*
 * Extends LINQ-style zipping from two sequences to three and four. Each public Zip checks its
 * arguments at once and then hands off to a private iterator method, so a null argument throws
 * when Zip is called rather than when the result is first enumerated. The iterator advances every
 * enumerator in lockstep and builds one result per position. It stops as soon as any sequence runs
 * out, so the result is as long as the shortest input. All enumerators are disposed when
 * enumeration finishes or is abandoned.
 */
using System;
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    /// <summary>
    /// Provides methods for internal use to be used when dealing with enumerable
    /// objects.
    /// </summary>
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Combines three sequences element by element through selector. With inputs of length 3, 2
        /// and 4, the result has 2 items: selector(a0,b0,c0) and selector(a1,b1,c1).
        /// </summary>
        public static IEnumerable<TResult> Zip<TFirst, TSecond, TThird, TResult>(
            this IEnumerable<TFirst> sourceList,
            IEnumerable<TSecond> secondList, 
            IEnumerable<TThird> thirdList,
            Func<TFirst, TSecond, TThird, TResult> selector)
        {
            if (sourceList == null)
            {
                throw new ArgumentNullException(nameof(sourceList));
            }

            if (secondList == null)
            {
                throw new ArgumentNullException(nameof(secondList));
            }

            if (thirdList == null)
            {
                throw new ArgumentNullException(nameof(thirdList));
            }

            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // The checks stay outside the iterator because code in a method using yield runs only
            // on the first MoveNext. Moving them in would delay the ArgumentNullException until
            // enumeration.
            return ZipIterator(sourceList, secondList, thirdList, selector);
        }

        private static IEnumerable<TResult> ZipIterator<TFirst, TSecond, TThird, TResult>(
            this IEnumerable<TFirst> sourceList,
            IEnumerable<TSecond> secondList,
            IEnumerable<TThird> thirdList,
            Func<TFirst, TSecond, TThird, TResult> selector)
        {
            // The stacked using blocks dispose all three enumerators, in reverse order, even when
            // the consumer stops early or selector throws.
            using (var enumerator1 = sourceList.GetEnumerator())
            using (var enumerator2 = secondList.GetEnumerator())
            using (var enumerator3 = thirdList.GetEnumerator())
            {
                // The && short-circuits left to right. If the first sequence ends, the others are
                // not advanced. If the second ends, one more element of the first has already been
                // read and is dropped without being passed to selector.
                while (enumerator1.MoveNext()
                    && enumerator2.MoveNext()
                    && enumerator3.MoveNext())
                {
                    // selector runs lazily, once per yielded item, only when the consumer asks for
                    // the next element.
                    yield return selector(
                        enumerator1.Current,
                        enumerator2.Current,
                        enumerator3.Current);
                }
            }
        }

        /// <summary>
        /// Same contract as the three-sequence overload, with a fourth sequence. Every argument is
        /// checked eagerly, and the output length equals the shortest of the four inputs.
        /// </summary>
        public static IEnumerable<TResult> Zip<TFirst, TSecond, TThird, TFourth, TResult>(
            this IEnumerable<TFirst> sourceList,
            IEnumerable<TSecond> secondList,
            IEnumerable<TThird> thirdList,
            IEnumerable<TFourth> fourthList,
            Func<TFirst, TSecond, TThird, TFourth, TResult> selector)
        {
            if (sourceList == null)
            {
                throw new ArgumentNullException(nameof(sourceList));
            }

            if (secondList == null)
            {
                throw new ArgumentNullException(nameof(secondList));
            }

            if (thirdList == null)
            {
                throw new ArgumentNullException(nameof(thirdList));
            }

            if (fourthList == null)
            {
                throw new ArgumentNullException(nameof(fourthList));
            }

            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            return ZipIterator(sourceList, secondList, thirdList, fourthList, selector);
        }

        /// <summary>
        /// Reads the four enumerators together and yields until the first one reports no more
        /// elements.
        /// </summary>
        private static IEnumerable<TResult> ZipIterator<TFirst, TSecond, TThird, TFourth, TResult>(
            this IEnumerable<TFirst> sourceList,
            IEnumerable<TSecond> secondList,
            IEnumerable<TThird> thirdList,
            IEnumerable<TFourth> fourthList,
            Func<TFirst, TSecond, TThird, TFourth, TResult> selector)
        {
            using (var enumerator1 = sourceList.GetEnumerator())
            using (var enumerator2 = secondList.GetEnumerator())
            using (var enumerator3 = thirdList.GetEnumerator())
            using (var enumerator4 = fourthList.GetEnumerator())
            {
                // As in the three-sequence version, a sequence listed earlier may be advanced once
                // past the last returned position before a later one reports its end.
                while (enumerator1.MoveNext()
                    && enumerator2.MoveNext()
                    && enumerator3.MoveNext()
                    && enumerator4.MoveNext())
                {
                    yield return selector(
                        enumerator1.Current,
                        enumerator2.Current,
                        enumerator3.Current,
                        enumerator4.Current);
                }
            }
        }
    }
}
