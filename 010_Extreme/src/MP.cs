/*
 * Checks whether a set of group operations also supports a richer arithmetic interface, and
 * returns that interface. The predicates are plain type tests. Each getter casts with as; when the
 * cast gives null, it passes typeof(A) to a GenericArithmeticException helper chosen for the
 * interface that was asked for.
 */
using Extreme.Mathematics.Generic;

#nullable enable

namespace Extreme
{
    /// <summary>
    /// Provides methods to query and obtain the more specific arithmetic
    /// operations supported by a set of group operations.
    /// </summary>
    internal static class MP
    {
        /// <summary>
        /// Is tests for IIeeeOperations&lt;A&gt;, the same interface GetIeeeOps casts to, so a true
        /// result means that getter finds it.
        /// </summary>
        public static bool Is<A>(IGroupOperations<A> a)
            => a is IIeeeOperations<A>;

        public static bool IsReal<A>(IGroupOperations<A> a)
            => a is IRealOperations<A>;

        public static IFieldOperations<A> GetFieldOps<A>(IGroupOperations<A> a)
        {
            IFieldOperations<A>? fs = a as IFieldOperations<A>;
            if (fs == null)
            {
                GenericArithmeticException.ThrowNotSupportedForField(typeof(A));
            }
            // The null-forgiving operator only quiets nullable analysis, which cannot see past the
            // helper call above.
            return fs!;
        }

        public static IFractionalOperations<A> GetFractionalOps<A>(IGroupOperations<A> a)
        {
            IFractionalOperations<A>? fs = a as IFractionalOperations<A>;
            if (fs == null)
            {
                // Fractional and IEEE failures share the general ThrowNotSupported helper, while
                // field, real and ring requests each use their own.
                GenericArithmeticException.ThrowNotSupported(typeof(A));
            }
            return fs!;
        }

        public static IIeeeOperations<A> GetIeeeOps<A>(IGroupOperations<A> a)
        {
            IIeeeOperations<A>? fs = a as IIeeeOperations<A>;
            if (fs == null)
            {
                GenericArithmeticException.ThrowNotSupported(typeof(A));
            }
            return fs!;
        }

        public static IRealOperations<A> GetRealOps<A>(IGroupOperations<A> a)
        {
            IRealOperations<A>? fs = a as IRealOperations<A>;
            if (fs == null)
            {
                GenericArithmeticException.ThrowNotSupportedForReal(typeof(A));
            }
            return fs!;
        }

        public static IRingOperations<A> GetRingOps<A>(IGroupOperations<A> a)
        {
            IRingOperations<A>? fs = a as IRingOperations<A>;
            if (fs == null)
            {
                GenericArithmeticException.ThrowNotSupportedForRing(typeof(A));
            }
            return fs!;
        }
    }
}
