using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics.Multivariate
{
    /// <summary>
    /// Holds a similarity matrix as produced by cluster analysis
    /// procedures.
    /// </summary>
    /// <remarks>
    /// Only the elements above the diagonal are stored internally.
    /// </remarks>
    public class SimilarityMatrix
    {
        private int size;
        private double[] values;

        /// <summary>
        /// Constructs a new similarity matrix from a symmetric matrix.
        /// </summary>
        /// <param name="matrix">The symmetric matrix of similarities
        /// from which to construct the <b>SimilarityMatrix</b></param>

        public SimilarityMatrix(SymmetricMatrix<double> matrix)
        {
            size = matrix.RowCount;
            // Only the strict upper triangle is stored, packed row by row. For example, size 4
            // gives 6 entries: (0,1), (0,2), (0,3), (1,2), (1,3), (2,3).
            values = new double[size * (size - 1) / 2];
            int ix = 0;
            for (int i = 0; i < size; i++)
                for (int j = i + 1; j < size; j++)
                    values[ix++] = matrix[i, j];
        }

        /// <summary>
        /// Constructs a similarity matrix from a matrix containing
        /// observations in its rows and a function measuring similarity.
        /// </summary>
        internal SimilarityMatrix(Matrix<double> matrix, 
            Func<Vector<double>, Vector<double>, double> similarity)
        {
            size = matrix.RowCount;
            // Construct fills only the first size*(size-1)/2 slots in the same row-by-row packing
            // used by the indexer.
            values = new double[size * (size + 1) / 2];
            Construct(matrix, similarity);
        }

        /// <summary>
        /// Constructs a similarity matrix from a matrix containing
        /// observations in its rows and a function measuring similarity.
        /// </summary>
        internal SimilarityMatrix(Matrix<double> matrix,
            Func<Vector<double>, Vector<double>, double> similarity,
            System.Threading.Tasks.ParallelOptions parallelOptions)
        {
            size = matrix.RowCount;
            values = new double[size * (size + 1) / 2];
            if (!ParallelHelper.IsParallel(parallelOptions))
                Construct(matrix, similarity);
            else
                ConstructParallel(matrix, similarity, parallelOptions);
        }

        private void Construct(Matrix<double> matrix, 
            Func<Vector<double>, Vector<double>, double> similarity)
        {
            int n = 0;
            // Each row is fetched once and compared with every later row, so each unordered pair
            // is evaluated exactly once.
            for (int s1 = 0; s1 < matrix.RowCount; s1++)
            {
                Vector<double> row1 = matrix.GetRow(s1);
                for (int s2 = s1 + 1; s2 < size; s2++)
                {
                    values[n++] = similarity(row1, matrix.GetRow(s2));
                }
            }
        }

        private void ConstructParallel(Matrix<double> matrix,
            Func<Vector<double>, Vector<double>, double> similarity,
            System.Threading.Tasks.ParallelOptions parallelOptions)
        {
            System.Threading.Tasks.Parallel.ForEach(
                System.Collections.Concurrent.Partitioner.Create(0, matrix.RowCount),
                parallelOptions, 
                tuple =>
                {
                    int lo = tuple.Item1;
                    int hi = tuple.Item2;
                    // The offset of row lo's first pair is the count of pairs in earlier rows:
                    // (size-1) + ... + (size-lo) = lo*(2*size-lo-1)/2. For example, with size 5
                    // and lo 2 the offset is 4+3 = 7. Each partition therefore writes a disjoint
                    // range of slots and needs no locking.
                    int n = (size - 1 + (size - lo)) * lo / 2;
                    for (int s1 = lo; s1 < hi; s1++)
                    {
                        Vector<double> row1 = matrix.GetRow(s1);
                        for (int s2 = s1 + 1; s2 < size; s2++)
                        {
                            values[n++] = similarity(row1, matrix.GetRow(s2));
                        }
                    }
                });
        }

        /// <summary>
        /// Gets the size of the matrix, that is, the number of observations
        /// it contains.
        /// </summary>
        public int Size

        {
            get { return size; }
        }

        /// <summary>
        /// The indexer (C# name for the array element access operator) returning or
        /// setting individual elements of the matrix.
        /// </summary>
        public double this[int p, int q]
        {
            get
            {
                // Arguments are ordered so that [p,q] and [q,p] reach the same slot. For example,
                // with size 5, [1,3] maps to 3-1-1 + 5 - 1 = 5, which is the second entry of row 1
                // after row 0's four entries.
                if (p < q)
                    return values[q - p - 1 + p * size - (p + 1) * p / 2];
                else
                    return values[p - q - 1 + q * size - (q + 1) * q / 2];
            }
            set
            {
                if (p < q)
                    values[q - p - 1 + p * size - (p + 1) * p / 2] = value;
                else
                    values[p - q - 1 + q * size - (q + 1) * q / 2] = value;
            }
        }
    }
}
