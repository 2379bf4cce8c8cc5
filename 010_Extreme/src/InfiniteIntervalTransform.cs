using System;


namespace Extreme
{
    /// <summary>
    /// Creates variable transformations that map infinite intervals onto the interval (0, 1].
    /// </summary>
    internal class InfiniteIntervalTransform
    {
        /// <summary>
        /// Creates a function on (0, 1] whose integral equals the integral of ƒ(x)
        /// over the whole real line, using the substitution t = (1 - x) / x.
        /// </summary>
        /// <param name="f">The function ƒ(x).</param>
        /// <returns>The transformed function.</returns>
        public static Func<double, double> TransformWholeLine(Func<double, double> f)
        {
            return x =>
            {
                // x = 1 gives t = 0, and t grows without bound as x approaches 0. x = 0 itself
                // gives an infinite t, so callers must not evaluate at 0.
                var t = (1 - x) / x;
               // Folding the negative half onto the positive half lets t in [0, ∞) cover the whole
               // line, since t maps (0, 1] onto [0, ∞).
               var z = f(t) + f(-t);
                // 1/x² is the size of the Jacobian dt/dx = -1/x²; its minus sign is cancelled by
                // reversing the limits. For example, x = 0.5 gives t = 1 and weight 4.
                return z  / x / x ;
            };
        }

        /// <summary>
        /// Creates a function on (0, 1] whose integral equals the integral of ƒ(x)
        /// over (-∞, c], using the substitution t = c - (1 - x) / x.
        /// </summary>
        /// <param name="f">The function ƒ(x).</param>
        /// <param name="c">The upper bound of the interval.</param>
        /// <returns>The transformed function.</returns>
        public static Func<double, double> TransformLowerInfinite(Func<double, double> f, double c)
        {
            return x =>
            {
                // x = 1 gives t = c. For example, c = 2 and x = 0.5 give t = 1.
                var t = c - (1 - x) / x;
                var z = f(t);
                return z / x / x;
            };
            
        }
        /// <summary>
        /// Creates a function on (0, 1] whose integral equals the integral of ƒ(x)
        /// over [c, ∞), using the substitution t = c + (1 - x) / x.
        /// </summary>
        /// <param name="f">The function ƒ(x).</param>
        /// <param name="c">The lower bound of the interval.</param>
        /// <returns>The transformed function.</returns>
        public static Func<double, double> TransformUpperInfinite(Func<double, double> f, double c)
        {
            return x =>
            {
                // x = 1 gives t = c. For example, c = 2 and x = 0.5 give t = 3.
                var t = c + (1 - x) / x;
                var z = f(t);
                return z / x / x;
            };

        }
    };
}
