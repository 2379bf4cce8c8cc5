/*
 * Adds one-, two- and infinity-norm shortcuts for real and complex vectors.
 */
namespace Extreme.Mathematics
{
    using Extreme.Mathematics;

    public static class VectorExtensions
    {
        public static T TwoNorm<T>(this Vector<T> vector)
        {
            return vector.Norm(2);
        }

        /// <summary>
        /// Norm on a complex vector yields a Complex&lt;T&gt;, and only its real part is returned.
        /// </summary>
        public static T TwoNorm<T>(this Vector<Complex<T>> vector)
        {
            return vector.Norm(2).Re;
        }

        public static T InfinityNorm<T>(this Vector<T> vector)
        {
            // Returns the largest element magnitude, so {3, -7, 2} gives 7, where the one-norm
            // gives 12.
            return Vector.AbsoluteMax<T>(vector);
        }

        public static T InfinityNorm<T>(this Vector<Complex<T>> vector)
        {
            return Vector.AbsoluteMax<T>(vector);
        }

        public static T OneNorm<T>(this Vector<T> vector)
        {
            return vector.Norm(1);
        }

        public static T OneNorm<T>(this Vector<Complex<T>> vector)
        {
            return vector.Norm(1).Re;
        }
    }
}
