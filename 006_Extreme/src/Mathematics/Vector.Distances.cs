using System;

namespace Extreme.Mathematics
{
    // The distances between two vectors of equal length that the distance measures name.
    public static partial class Vector
    {
        static double Accumulate<T>(Vector<T> x, Vector<T> y, Func<double, double, double> term, Func<double, double, double> combine)
        {
            if (x == null) throw new ArgumentNullException("x");
            if (y == null) throw new ArgumentNullException("y");
            if (x.Length != y.Length) throw new DimensionMismatchException("y", DimensionType.Length);
            double result = 0;
            for (int i = 0; i < x.Length; i++)
                result = combine(result, term(Convert.ToDouble(x[i]), Convert.ToDouble(y[i])));
            return result;
        }

        /// <summary>The square root of the sum of the squared differences.</summary>
        public static double EuclideanDistance<T>(Vector<T> x, Vector<T> y) { return Math.Sqrt(SquaredEuclideanDistance(x, y)); }

        /// <summary>The sum of the squared differences.</summary>
        public static double SquaredEuclideanDistance<T>(Vector<T> x, Vector<T> y) { return Accumulate(x, y, (a, b) => (a - b) * (a - b), (s, t) => s + t); }

        /// <summary>The sum of the absolute differences.</summary>
        public static double ManhattanDistance<T>(Vector<T> x, Vector<T> y) { return Accumulate(x, y, (a, b) => Math.Abs(a - b), (s, t) => s + t); }

        /// <summary>The largest absolute difference.</summary>
        public static double MaximumDistance<T>(Vector<T> x, Vector<T> y) { return Accumulate(x, y, (a, b) => Math.Abs(a - b), Math.Max); }

        /// <summary>The sum of |x - y| / (|x| + |y|) over the pairs that are not both zero.</summary>
        public static double CanberraDistance<T>(Vector<T> x, Vector<T> y)
        {
            return Accumulate(x, y, (a, b) => a == 0 && b == 0 ? 0 : Math.Abs(a - b) / (Math.Abs(a) + Math.Abs(b)), (s, t) => s + t);
        }

        /// <summary>One minus the cosine of the angle between the vectors.</summary>
        public static double CosineDistance<T>(Vector<T> x, Vector<T> y)
        {
            double dot = Accumulate(x, y, (a, b) => a * b, (s, t) => s + t);
            return 1 - dot / Math.Sqrt(Accumulate(x, x, (a, b) => a * b, (s, t) => s + t) * Accumulate(y, y, (a, b) => a * b, (s, t) => s + t));
        }

        /// <summary>The <paramref name="power"/>-th root of the sum of the absolute differences to that power.</summary>
        public static double MinkowskiMeasure<T>(double power, Vector<T> x, Vector<T> y)
        {
            return Math.Pow(Accumulate(x, y, (a, b) => Math.Pow(Math.Abs(a - b), power), (s, t) => s + t), 1 / power);
        }
    }
}
