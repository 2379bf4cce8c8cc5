using System;
using System.Collections.Generic;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    /// <summary>Exception factory Stats calls by this short name: a probability or percent outside its range.</summary>
    internal static class AF
    {
        internal static Exception fnz(string paramName)
        {
            return new ArgumentOutOfRangeException(paramName, "The value must lie in the range [0, 1] (percents in [0, 100]).");
        }
    }

    /// <summary>Ranking (Stats calls it by this short name).</summary>
    internal static class BU
    {
        /// <summary>Returns the 1-based ranks of <paramref name="values"/>; values within <paramref name="tolerance"/>
        /// are tied. NaN values get NaN ranks. <paramref name="tieCorrection"/> is the sum of t³ - t over tie groups.</summary>
        internal static double[] O(double[] values, RankTiebreaker tiebreaker, double tolerance, out double tieCorrection)
        {
            var kept = new List<int>();
            for (int i = 0; i < values.Length; i++) if (!double.IsNaN(values[i])) kept.Add(i);
            double[] present = new double[kept.Count];
            for (int i = 0; i < present.Length; i++) present[i] = values[kept[i]];
            double[] ranks = O(present, tiebreaker, (d1, d2) => d1 - d2 <= tolerance, out tieCorrection);
            double[] result = new double[values.Length];
            for (int i = 0; i < result.Length; i++) result[i] = double.NaN;
            for (int i = 0; i < ranks.Length; i++) result[kept[i]] = ranks[i];
            return result;
        }

        /// <summary>Returns the 1-based ranks; <paramref name="tied"/>(larger, smaller) tells whether two
        /// neighbouring sorted values are tied.</summary>
        internal static double[] O<T>(T[] values, RankTiebreaker tiebreaker, Func<T, T, bool> tied, out double tieCorrection)
        {
            int n = values.Length;
            int[] order = new int[n];
            for (int i = 0; i < n; i++) order[i] = i;
            T[] keys = (T[])values.Clone();
            Array.Sort(keys, order, Comparer<T>.Default);
            double[] ranks = new double[n];
            tieCorrection = 0;
            Random random = null;
            int start = 0, group = 0;
            while (start < n)
            {
                int end = start + 1;
                while (end < n && tied(keys[end], keys[end - 1])) end++;
                int t = end - start;
                tieCorrection += (double)t * t * t - t;
                group++;
                if (tiebreaker == RankTiebreaker.Random && t > 1)
                {
                    if (random == null) random = new Random();
                    int[] shuffled = new int[t];
                    for (int k = 0; k < t; k++) shuffled[k] = k;
                    for (int k = t - 1; k > 0; k--) { int j = random.Next(k + 1); int s = shuffled[k]; shuffled[k] = shuffled[j]; shuffled[j] = s; }
                    for (int k = 0; k < t; k++) ranks[order[start + k]] = start + 1 + shuffled[k];
                }
                else
                {
                    double rank;
                    switch (tiebreaker)
                    {
                        case RankTiebreaker.Lowest: rank = start + 1; break;
                        case RankTiebreaker.Highest: rank = end; break;
                        case RankTiebreaker.Compress: rank = group; break;
                        default: rank = 0.5 * (start + 1 + end); break;
                    }
                    for (int k = start; k < end; k++) ranks[order[k]] = rank;
                }
                start = end;
            }
            return ranks;
        }
    }

    internal static partial class Require
    {
        public static void ArgumentVectorsCompatible<T>(Vector<T> x, string xName, Vector<T> y, string yName)
        {
            CF.CB(x, xName, y, yName);
        }
    }
}

namespace Extreme.DataAnalysis
{
    /// <summary>Sample quantiles of a vector by the nine definitions of Hyndman and Fan (type 7 is the common default).</summary>
    public static class VectorExtensions
    {
        public static T Quantile<T>(Vector<T> values, double probability, int type)
        {
            return Quantiles(values, new[] { probability }, type, true)[0];
        }

        /// <summary>Returns the quantiles for each probability; with <paramref name="skipMissingValues"/>, NaN values are left out.</summary>
        public static Vector<T> Quantiles<T>(Vector<T> values, double[] probabilities, int type, bool skipMissingValues)
        {
            if (values == null) throw new ArgumentNullException("values");
            if (probabilities == null) throw new ArgumentNullException("probabilities");
            if (type < 1 || type > 9) throw new ArgumentOutOfRangeException("type");
            var list = new List<T>(values.Length);
            for (int i = 0; i < values.Length; i++)
                if (!skipMissingValues || !Operations<T>.IsNaN(values[i])) list.Add(values[i]);
            T[] x = list.ToArray();
            Array.Sort(x, (a, b) => Operations<T>.Compare(a, b));
            int n = x.Length;
            T[] result = new T[probabilities.Length];
            for (int k = 0; k < probabilities.Length; k++)
            {
                double p = probabilities[k];
                if (p < 0 || p > 1) throw new ArgumentOutOfRangeException("probabilities");
                if (n == 0) { result[k] = Operations<T>.NaN; continue; }
                double np = n * p, h;
                int j;
                switch (type)
                {
                    case 1: j = (int)Math.Floor(np); result[k] = At(x, np - j > 0 ? j + 1 : j); continue;
                    case 2:
                        j = (int)Math.Floor(np);
                        result[k] = np - j > 0 ? At(x, j + 1) : Operations<T>.Divide(Operations<T>.Add(At(x, j), At(x, j + 1)), Operations<T>.FromInt32(2));
                        continue;
                    case 3: j = (int)Math.Floor(np - 0.5); result[k] = At(x, np - 0.5 - j == 0 && j % 2 == 0 ? j : j + 1); continue;
                    case 4: h = np; break;
                    case 5: h = np + 0.5; break;
                    case 6: h = (n + 1) * p; break;
                    case 8: h = (n + 1.0 / 3) * p + 1.0 / 3; break;
                    case 9: h = (n + 0.25) * p + 3.0 / 8; break;
                    default: h = (n - 1) * p + 1; break;
                }
                j = (int)Math.Floor(h);
                double g = h - j;
                T lower = At(x, j);
                result[k] = g == 0 ? lower : Operations<T>.Add(lower, Operations<T>.Multiply(Operations<T>.FromDouble(g), Operations<T>.Subtract(At(x, j + 1), lower)));
            }
            return Vector.Create(result);
        }

        // The 1-based order statistic, clamped to the sample.
        static T At<T>(T[] x, int index) { return x[Math.Max(1, Math.Min(x.Length, index)) - 1]; }
    }
}

namespace Extreme.Statistics
{
    public static partial class Stats
    {
        /// <summary>Returns the means of the columns of a matrix.</summary>
        public static Vector<T> ColumnMeans<T>(Matrix<T> matrix)
        {
            CF.O(matrix, "matrix");
            T count = Operations<T>.FromInt32(matrix.RowCount);
            return Vector.Create(matrix.ColumnCount, j => Operations<T>.Divide(matrix.GetColumn(j).Sum(), count));
        }
    }
}
