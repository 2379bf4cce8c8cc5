using System;

using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Multivariate
{
	/// <summary>
	/// Provides distance measures as delegates of type
	/// <see cref="Func{TIn1,TIn2,TResult}"/>.
	/// </summary>
	/// <threadsafety instance="true" />
    public static class DistanceMeasures
    {
		#region Distance measures for vector spaces
		/// <summary>
		/// Computes the Euclidean distance between two vectors.
		/// </summary>
		public static readonly Func<Vector<double>, Vector<double>, double> EuclideanDistance
			= Vector.EuclideanDistance<double>;

		/// <summary>
		/// Computes the squared Euclidean distance between two vectors.
		/// </summary>
		public static readonly Func<Vector<double>, Vector<double>, double> SquaredEuclideanDistance
			= Vector.SquaredEuclideanDistance<double>;

		/// <summary>
		/// Computes the Manhattan distance between two vectors.
		/// </summary>
		public static readonly Func<Vector<double>, Vector<double>, double> ManhattanDistance
			= Vector.ManhattanDistance<double>;

		/// <summary>
		/// Computes the maximum difference in any pair of corresponding coordinates.
		/// </summary>
		public static readonly Func<Vector<double>, Vector<double>, double> MaximumDistance
			= Vector.MaximumDistance<double>;

		/// <summary>
		/// Computes the Canberra distance between two vectors.
		/// </summary>
		public static readonly Func<Vector<double>, Vector<double>, double> CanberraDistance
            = Vector.CanberraDistance<double>;

        /// <summary>
        /// Computes the cosine distance between two vectors.
        /// </summary>
        public static readonly Func<Vector<double>, Vector<double>, double> CosineDistance
            = Vector.CosineDistance<double>;

        /// <summary>
        /// Computes the correlation distance between two vectors.
        /// </summary>
        public static readonly Func<Vector<double>, Vector<double>, double> CorrelationDistance
            = delegate(Vector<double> x, Vector<double> y)
                {
                    return 1.0 - Statistics.Stats.Correlation(x, y);
                };

        #endregion

        #region Distance measures for binary spaces
        /// <summary>
        /// Gets a delegate that computes the binary matching similarity between
        /// two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary matching similarity.
        /// </value>
        /// <remarks>
        /// This is also known as the simple matching coefficient or square Euclidean similarity. 
        /// </remarks>
        public static readonly Func<Vector<double>, Vector<double>, double> BinaryMatching
            = delegate(Vector<double> x, Vector<double> y)
                {
                    // All binary measures read any nonzero entry as 1, so the input need not be
                    // strictly 0/1.
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    // a counts 1-1 pairs, b 1-0 pairs, c 0-1 pairs and d 0-0 pairs. Example: x =
                    // 1,1,0,0 and y = 1,0,1,0 gives a=b=c=d=1, so the result is 2/4 = 0.5. Empty
                    // vectors give 0/0 = NaN.
                    return (a + d) / (double)(a + b + c + d);
                };

        /// <summary>
        /// Gets a delegate that computes the binary Jaccard similarity between
        /// two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Jaccard similarity.
        /// </value>
        /// <remarks>
        /// This is also known as the Tanimoto coefficient. 
        /// </remarks>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryJaccard
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    // Joint absences (d) are left out of both numerator and denominator.
                    int t = a + b + c;
                    // When both vectors are all zero, they are treated as identical.
                    if (t == 0)
                        return 1.0;

                    return a / (double) t;
                };

        /// <summary>
        /// Gets a delegate that computes the binary Russel similarity between
        /// two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Russel similarity.
        /// </value>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryRussell
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    // Unlike Jaccard, the denominator includes d, so two all-zero vectors score 0;
                    // empty vectors give NaN.
                    return a / (double)(a + b + c + d);
                };

        /// <summary>
        /// Gets a delegate that computes the binary Hamann similarity between
        /// two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Hamann similarity.
        /// </value>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryHamann
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    // The range is [-1, 1], and the result is -1 when every position disagrees.
                    return (a + d - (b + c)) / (double)(a + b + c + d);
                };

        /// <summary>
        /// Gets a delegate that computes the binary Dice similarity between
        /// two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Dice similarity.
        /// </value>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryDice
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    
                    // Shared presences count twice. Example: a=2, b=1, c=1 gives 4/6 ≈ 0.667.
                    int den = 2 * a + b + c;
                    if (den == 0)
                        return 1.0;
                    
                    return (double)(2 * a) / den;
                };

        /// <summary>
        /// Gets a delegate that computes the binary anti-Dice similarity
        /// between two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary anti-Dice similarity.
        /// </value>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryAntiDice
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    // Mismatches count twice. Example: a=2, b=1, c=1 gives 2/6 ≈ 0.333.
                    int den = a + 2 * (b + c);
                    if (den == 0)
                        return 1.0;

                    return a / (double) den;
                };

        /// <summary>
        /// Gets a delegate that computes the binary Sneath similarity
        /// between two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Sneath similarity.
        /// </value>
        /// <remarks>
        /// This is also known as the Kulzinsky similarity.
        /// </remarks>
        public static readonly Func<Vector<double>, Vector<double>, double> BinarySneath
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    
                    // There is no zero guard, so empty vectors produce NaN.
                    return 2 * (a + d) / (double)(2 * (a + d) + (b + c));
                };

        /// <summary>
        /// Gets a delegate that computes the binary Rogers similarity between
        /// two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Rogers similarity.
        /// </value>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryRogers
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    // Mismatches are weighted twice. Example: a=b=c=d=1 gives 2/6 ≈ 0.333. Empty
                    // vectors produce NaN.
                    return (a + d) / (double)(a + d + 2 * (b + c));
				};

        /// <summary>
        /// Gets a delegate that computes the binary Ochiai similarity between
        /// two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Ochiai similarity.
        /// </value>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryOchiai
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    // All-zero vectors count as identical; a zero margin would make the
                    // denominator zero, so it returns 0 instead.
                    if (a + b + c == 0)
                        return 1.0;
                    if (a + b == 0 || a + c == 0)
                        return 0.0;

                    // The int product (a + b) * (a + c) is computed before the cast to double and
                    // can overflow for very long vectors.
                    return a/Math.Sqrt((a + b) * (a + c));
                };

        /// <summary>
        /// Gets a delegate that computes the binary Yule similarity between two
        /// binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Yule similarity.
        /// </value>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryYule
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    
                    // With no mismatches the measure is 1. With no matches the measure is -1,
                    // checked in that order, so empty vectors return 1.
                    if (b + c == 0)
                        return 1.0;
                    
                    if (a + d == 0)
                        return -1.0;
                    
                    // Products are formed in long so that a*d and b*c cannot overflow int.
                    // Example: a=3, b=1, c=1, d=3 gives (9 - 1) / (9 + 1) = 0.8.
                    double p = (a * (long)d) - (b * (long)c);
                    if (p == 0.0)
                        return 0.0;
                    
                    return p / ((a * (long)d) + (b * (long)c));
				};

        
        /// <summary>
        /// Gets a delegate that computes the binary Anderberg similarity
        /// between two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Anderberg similarity.
        /// </value>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryAnderberg
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    
                    // Perfect agreement returns 1 only when one of a or d is zero; otherwise it
                    // falls through to the general formula, which also gives 1.
                    if (b + c == 0)
                    {
                        if (a == 0 || d == 0)
                            return 1.0;
                    }

                    // Any empty margin would divide by zero, so those cases score 0.
                    if (a + b == 0 || a + c == 0 || c + d == 0 || b + d == 0)
                        return 0.0;

                    return 0.25 * ((a / (double)(a + b)) 
                        + (a / (double)(a + c)) 
                        + (d / (double)(c + d)) 
                        + (d / (double)(b + d)));
				};

        /// <summary>
        /// Gets a delegate that computes the binary Kulczynski similarity
        /// between two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Kulczynski similarity.
        /// </value>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryKulczynski
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);

                    // All-zero vectors count as identical, and an empty margin returns 0 before
                    // dividing.
                    if (a + b + c == 0)
                        return 1.0;

                    if (a + b == 0 || a + c == 0)
                        return 0.0;
                    
                    return 0.5 * ((a / (double)(a + b))
                        + (a / (double)(a + c)));
				};


        /// <summary>
        /// Gets a delegate that computes the binary Pearson similarity between
        /// two binary vectors.
        /// </summary>
        /// <value>
        /// A delegate that computes the binary Pearson similarity.
        /// </value>
		public static readonly Func<Vector<double>, Vector<double>, double> BinaryPearson
            = delegate(Vector<double> x, Vector<double> y)
                {
                    CF.CheckVectorLengthsEqual(x, "x", y, "y");
                    int a, b, c, d;
                    CountBinaryVariables(x, y, out a, out b, out c, out d);
                    
                    // Checked in this order, so empty or all-agreeing vectors return 1 and fully
                    // disagreeing vectors return -1.
                    if (b + c == 0)
                        return 1.0;
                    
                    if (a + d == 0)
                        return -1.0;
                    
                    // This is the phi coefficient, (ad - bc) / sqrt of the four marginal products.
                    // The margins are cast to double so the product under the square root does not
                    // overflow int.
                    double p = (a * (double)d) - (b * (double)c);
                    if (p == 0.0)
                        return 0.0;
                    
                    return p / System.Math.Sqrt((a + b) * (double)(a + c) * (d + b) * (d + c));
				};

        #endregion // Distance measures for binary spaces

        /// <summary>
        /// Gets a delegate that computes the Minkowski distance with the
        /// supplied power.
        /// </summary>
        /// <param name="power">
        /// The power of the Minkowski measure.
        /// </param>
        /// <returns>
        /// A delegate that can be used to compute the distance as defined by
        /// this instance for the given power law.
        /// </returns>
        public static Func<Vector<double>, Vector<double>, double> MinkowskiDistance(double power)
        {
            // The power is captured by the returned delegate, and each call reuses that fixed
            // power.
            return delegate(Vector<double> v1, Vector<double> v2)
                {
                    return Vector.MinkowskiMeasure<double>(power, v1, v2);
                };
        }

        #region Private members
        private static void CountBinaryVariables(Vector<double> x, Vector<double> y, 
            out int a, out int b, out int c, out int d)
        {
            // Only x.Length is iterated, so callers must check that the lengths are equal first;
            // every public measure does this before calling.
            a = b = c = d = 0;
            for (int i = 0; i < x.Length; i++)
            {
                if (x.GetValue(i) != 0.0)
                {
                    if (y.GetValue(i) != 0.0)
                        a++;
                    else
                        b++;
                }
                else if (y.GetValue(i) != 0.0)
                    c++;
                else
                    d++;
            }
        } 
        #endregion // Private members

        /// <summary>
        /// Represents the default distance measure. 
        /// </summary>
        public static readonly Func<Vector<double>, Vector<double>, double> Default
            = DistanceMeasures.SquaredEuclideanDistance;
    }
}
