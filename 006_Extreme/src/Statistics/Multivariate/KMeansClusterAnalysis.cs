/*
 * Partitions the rows of a data set into a fixed number of clusters with k-means and reports the
 * centers, a cluster label for each row, distances, and a Davis-Bouldin score. The public model
 * class keeps its settings in a parameter object. On fit it passes the model input and those
 * parameters to a private fitter. The fitter standardizes the feature columns, picks starting
 * centers by one of three methods, and then alternates between recomputing centers and reassigning
 * points until a pass moves no point. During reassignment it keeps an upper bound on each point's
 * distance to its own center and a lower bound to every other center, and uses the triangle
 * inequality with center-to-center distances to skip most distance evaluations. The fitter's
 * output is a single result object that the model's accessors and the per-cluster objects read, so
 * those members depend on a completed fit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Statistics.Multivariate
{
    using Random = System.Random;
    /// <summary>
    /// Settings live in parameters and are read by the fitter when a fit runs. The result field
    /// stays null until FitCore has completed.
    /// </summary>
    public class KMeansClusterAnalysis : ClusteringModel
    {
        /// <summary>
        /// Passed by reference to the fitter, so the values set through the properties below are
        /// the ones the next fit uses.
        /// </summary>
        private class ModelParameters
        {
            public int numberOfClusters;
            /// <summary>
            /// When true, each feature is centered on its mean and divided by its range before
            /// clustering, and the final centers are mapped back to the original units.
            /// </summary>
            public bool Standardize = true;
            /// <summary>
            /// Null means the library's default generator is used when fitting.
            /// </summary>
            public Random randomNumberGenerator;
            public KMeansInitializationMethod initializationMethod;
        }

        /// <summary>
        /// Filled by the fitter at the end of a fit and handed to every KMeansCluster, so the
        /// clusters and the model's accessors read the same arrays.
        /// </summary>
        internal class ModelResult
        {
            public Vector<double>[] Centers;
            public CategoricalVector<int> Predictions;
            /// <summary>
            /// Number of rows assigned to each cluster.
            /// </summary>
            public int[] counts;
            public int[] predictionsByRow;
            /// <summary>
            /// For each cluster, the sum of squared distances from its member rows to its center.
            /// </summary>
            public double[] clusterSumOfSquares;
            /// <summary>
            /// Distance from each row to its assigned center, indexed by row. With two or more
            /// clusters and standardization on, these distances are measured in the standardized
            /// feature space, not in the units of Centers.
            /// </summary>
            public Vector<double> ClusterCenterDistances;
            /// <summary>
            /// Pairwise distances between centers, with zeros on the diagonal.
            /// </summary>
            public SymmetricMatrix<double> ClusterToClusterDistances;
        }

        private ModelResult result = null;
        private ModelParameters parameters = new ModelParameters();

        public KMeansClusterAnalysis(IDataFrame dataFrame, string[] variableNames,
            int numberOfClusters)
            : base(dataFrame, variableNames)
        {
            // A zero or negative cluster count is rejected here; a count larger than the number of
            // rows is only caught when fitting.
            Throw.IfLess(numberOfClusters, 1, "numberOfClusters");
            parameters.numberOfClusters = numberOfClusters;
        }

        public KMeansClusterAnalysis(IDataFrame dataFrame, string formula, int numberOfClusters)
            : base(dataFrame, formula)
        {
            Throw.IfLess(numberOfClusters, 1, "numberOfClusters");
            parameters.numberOfClusters = numberOfClusters;
        }

        public KMeansClusterAnalysis(IDataFrame dataFrame, int numberOfClusters)
            : base(dataFrame, (string[])null)
        {
            Throw.IfLess(numberOfClusters, 1, "numberOfClusters");
            parameters.numberOfClusters = numberOfClusters;
        }

        public KMeansClusterAnalysis(Matrix<double> data, int numberOfClusters)
            : base(data, (string[])null)
        {
            Throw.IfLess(numberOfClusters, 1, "numberOfClusters");
            parameters.numberOfClusters = numberOfClusters;
        }

        /// <summary>
        /// Each vector becomes one feature variable, named with the default independent-variable
        /// prefix.
        /// </summary>
        public KMeansClusterAnalysis(IEnumerable<Vector<double>> variables, int numberOfClusters)
            : base(
            new VariableCollection(variables, ModelTerm.DefaultIndependentPrefix),
            (string[])null)
        {
            Throw.IfLess(numberOfClusters, 1, "numberOfClusters");
            parameters.numberOfClusters = numberOfClusters;
        }

        /// <summary>
        /// Earlier fit state is reset first. The new result replaces the field only after the
        /// fitter returns without an exception.
        /// </summary>
        protected override void FitCore(ModelInput input, ParallelOptions parallelOptions)
        {
            ResetFit();
            Fitter fitter = new Fitter(input, parameters);
            fitter.Fit();
            result = fitter.Result;
        }

        /// <summary>
        /// With two or more clusters and standardization on, the centers are converted back to the
        /// original feature units before they are stored.
        /// </summary>
        public Vector<double>[] Centers
        {
            get
            {
                return result.Centers;
            }
        }

        /// <summary>
        /// Built on first access from the result that is current at that moment, and then reused.
        /// </summary>
        private KMeansCluster[] clusters = null;
        public KMeansCluster[] Clusters
        {
            get
            {
                if (clusters == null)
                {
                    clusters = ArrayOperations.CreateArray(
                        parameters.numberOfClusters, MakeCluster);
                }

                return clusters;
            }
        }

        #region Helper

        private KMeansCluster MakeCluster(int index)
        {
            return new KMeansCluster(result, index);
        }
        #endregion

        #region Parameters

        /// <summary>
        /// Setting the count after a fit throws, because the stored centers and labels are sized by
        /// the old count.
        /// </summary>
        public int NumberOfClusters
        {
            get
            {
                return parameters.numberOfClusters;
            }
            set
            {
                if (Fitted) throw new InvalidOperationException();
                parameters.numberOfClusters = value;
            }
        }

        /// <summary>
        /// Unlike NumberOfClusters, this setting and the ones that follow can be changed at any
        /// time; the change only affects the next fit.
        /// </summary>
        public bool Standardize
        {
            get
            {
                return parameters.Standardize;
            }
            set
            {
                parameters.Standardize = value;
            }
        }

        /// <summary>
        /// This generator drives every random choice made during initialization.
        /// </summary>
        public Random RandomNumberGenerator
        {
            get
            {
                return parameters.randomNumberGenerator;
            }
            set
            {
                parameters.randomNumberGenerator = value;
            }
        }

        /// <summary>
        /// Selects how the starting state is formed: random labels for all rows, distinct random
        /// rows as centers, or k-means++ seeding.
        /// </summary>
        public KMeansInitializationMethod InitializationMethod
        {
            get
            {
                return parameters.initializationMethod;
            }
            set
            {
                parameters.initializationMethod = value;
            }
        }
        #endregion

        public SymmetricMatrix<double> GetClusterDistances()
        {
            return result.ClusterToClusterDistances;
        }

        public CategoricalVector<int> Predictions
        {
            get
            {
                CheckFit();
                return result.Predictions;
            }
        }

        public Vector<double> GetDistancesToCenters()
        {
            return result.ClusterCenterDistances;
        }

        /// <summary>
        /// For each cluster, finds the worst ratio of combined spread to center separation against
        /// any other cluster, then averages these worst ratios. Example: two clusters with mean
        /// member distances 1 and 2, whose centers are 6 apart, each get (1+2)/6 = 0.5, so the
        /// index is 0.5. Lower values mean compact, well-separated clusters.
        /// </summary>
        public double GetDavisBouldinIndex()
        {
            double s = 0;
            // Grouping the per-row distances by predicted label and averaging gives each cluster's
            // mean distance to its own center.
            Vector<double> intraClusterDistances = result.ClusterCenterDistances
                .AggregateBy(Predictions, Aggregators.Mean);
            int clusterCount = NumberOfClusters;

            for (int i = 0; i < clusterCount; i++)
            {
                double m = 0.0;
                for (int j = 0; j < clusterCount; j++)
                {
                    if (i != j)
                        m = Math.Max(
                            (intraClusterDistances[i] + intraClusterDistances[j])
                            / result.ClusterToClusterDistances[i, j],
                            m);
                }
                s += m;
            }

            // With a single cluster there is no pair to compare, m stays 0, and the index is 0.
            return s / clusterCount;
        }

        public override string Summarize(SummaryOptions options)
        {
            StringBuilder sb = new StringBuilder();
            WriteInformationHeader(sb);

            // The index is only written after a fit, because it reads the result arrays.
            if (Fitted)
            {
                sb.AppendFormat("Davis-Bouldin index:{0,12:F4}",
                    GetDavisBouldinIndex());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Carries out one fit. Fit calls Initialize first because Initialize sizes every array the
        /// other steps use. The caller then reads Result.
        /// </summary>
        private class Fitter
        {
            /// <summary>
            /// Because the limit is int.MaxValue, the loop in Fit in practice stops only when a
            /// pass moves no point.
            /// </summary>
            private int maximumIterations = int.MaxValue;
            private int numberOfFeatures;
            /// <summary>
            /// Current cluster centers, one vector of feature values per cluster.
            /// </summary>
            private DenseVector<double>[] dataColumnVectors;
            /// <summary>
            /// One vector per data row, holding that row's feature values after optional
            /// standardization.
            /// </summary>
            private DenseVector<double>[] normalizedDataColumns;
            /// <summary>
            /// Lower bounds on the distance from each point to each center, indexed [point,
            /// center]. A zero entry is always a valid bound, so it never lets a point skip a
            /// center unless the point's own distance is also zero.
            /// </summary>
            private Array2D<double> pointCenterDistances;
            /// <summary>
            /// Half the distance from each center to its nearest other center.
            /// </summary>
            private Array1D<double> halfPointCenterDistances;
            /// <summary>
            /// Distances between the current centers, rebuilt after every center update.
            /// </summary>
            private Array2D<double> centerCenterDistances;
            private int[] assignments;
            private int[] clustersSizes;
            /// <summary>
            /// Upper bound on each point's distance to its assigned center. It is exact only when
            /// the point's updateNeeded flag in Fit is false.
            /// </summary>
            private double[] assignedClusterDistances;

            private Matrix<double> dataMatrix;
            private ModelResult result;
            private ModelParameters parameters;

            public Fitter(ModelInput input, ModelParameters parameters)
            {
                // Rows of this matrix are the points and columns are the features.
                dataMatrix = input.Features.AsMatrix();
                this.parameters = parameters;
                this.result = new ModelResult();
            }

            internal ModelResult Result
            {
                get
                {
                    return result;
                }
            }

            /// <summary>
            /// Validates the sizes and allocates state. For a single cluster it returns before
            /// building the standardized data, because that path works on the raw matrix.
            /// </summary>
            private void Initialize()
            {
                int pointCount = dataMatrix.RowCount;
                int clusterCount = parameters.numberOfClusters;

                // Each cluster needs at least one row, so five rows cannot give six clusters.
                if (parameters.numberOfClusters > pointCount)
                    throw new InsufficientDataException(
                        clusterCount, pointCount);

                numberOfFeatures = dataMatrix.ColumnCount;
                if (numberOfFeatures == 0)
                    throw new InsufficientDataException(1, 0);

                // Sized by the cluster count, because it holds centers rather than data.
                dataColumnVectors = new DenseVector<double>[clusterCount];

                assignments = new int[pointCount];
                clustersSizes = new int[clusterCount];
                assignedClusterDistances = new double[pointCount];

                if (parameters.numberOfClusters == 1) return;

                // Create normalized versions of the matrix's columns
                DenseMatrix<double> normalizedDataMatrix = Matrix.Create<double>(
                    numberOfFeatures, pointCount);
                // The matrix is laid out with one row per feature, so each of its columns is one
                // point's feature vector; normalizedDataColumns takes those columns below.
                int cnt = 0;
                foreach (Vector<double> newDataColumn in normalizedDataMatrix.Rows)
                {
                    Vector<double> dataColumn = dataMatrix.Columns[cnt++];
                    dataColumn.CopyTo(newDataColumn);
                    if (parameters.Standardize)
                    {
                        double range = dataColumn.Range();
                        double rms = dataColumn.RootMeanSquare();

                        // A column whose range is negligible next to its RMS (constant or nearly
                        // constant) is copied unchanged, which avoids dividing by a zero range.
                        // Example: values 2, 4, 6 have mean 4 and range 4 and become -0.5, 0, 0.5.
                        if ((range > rms * 1.4901161193847656e-08))
                        {
                            newDataColumn.SubtractInPlace(dataColumn.Mean());
                            newDataColumn.DivideInPlace(dataColumn.Range());
                        }
                    }
                }

                // Each column of the standardized matrix is one point.
                normalizedDataColumns = new DenseVector<double>[pointCount];
                for (int i = 0; i < normalizedDataColumns.Length; i++)
                {
                    normalizedDataColumns[i] = normalizedDataMatrix.GetColumn(i)
                        as DenseVector<double>;
                }

                // Allocated zeroed, so bounds that have not been computed start at the weakest
                // valid value.
                pointCenterDistances = new Array2D<double>(pointCount, clusterCount);
                halfPointCenterDistances = new Array1D<double>(clusterCount);
            }

            /// <summary>
            /// Single-cluster case: the center is the column mean of the raw data, with no
            /// standardization and no iteration, and all distances are in raw units. Example: rows
            /// (0,0) and (2,0) give center (1,0), distances 1 and 1, and a sum of squares of 2.
            /// </summary>
            private void InitializeData()
            {
                Vector<double> meanVector = Stats.ColumnMeans(dataMatrix);
                dataColumnVectors[0] = meanVector.AsDenseVector();
                result.counts = new int[1];
                result.clusterSumOfSquares = new double[1];
                result.counts[0] = dataMatrix.RowCount;
                Vector<double> normSqs = Vector.Create(
                    result.counts[0],
                    i => (dataMatrix.Rows[i] - meanVector).NormSquared(),
                    ArrayMutability.MutableValues);
                result.clusterSumOfSquares[0] = normSqs.Sum();
                // The square roots are taken in place after the sum, so the sum has to be computed
                // first or it would add distances instead of squared distances.
                result.ClusterCenterDistances = normSqs.SqrtInPlace();
                result.Centers = dataColumnVectors;
                result.predictionsByRow = assignments;
                // Every row carries label 0.
                result.Predictions = Vector.CreateCategorical(Index.Create(1), assignments, ArrayMutability.Immutable);
                result.ClusterToClusterDistances = Matrix.CreateSymmetric<double>(1);
            }

            /// <summary>
            /// Gives each row a random label, makes sure no cluster is empty, and then takes the
            /// member means as the starting centers.
            /// </summary>
            private void InitializeFromAssignments(int K, Random rng)
            {
                int[] labelCounts = new int[K];

                // Randomly assign data points to clusters
                for (int i = 0; i < normalizedDataColumns.Length; i++)
                {
                    int label = rng.Next(K);
                    assignments[i] = label;
                    labelCounts[label]++;
                }

                // Make sure every cluster has at least one data point
                bool foundEmptyCluster = true;
                // An empty cluster receives a random row taken from whichever cluster held it.
                // That can empty the donor, so the scan repeats until a full pass finds no empty
                // cluster. Initialize ensures K does not exceed the row count, so a state with no
                // empty cluster exists.
                while (foundEmptyCluster)
                {
                    foundEmptyCluster = false;
                    for (int j = 0; j < labelCounts.Length; j++)
                    {
                        if (labelCounts[j] <= 0)
                        {
                            foundEmptyCluster = true;

                            // We have an empty cluster
                            int i = rng.Next(this.normalizedDataColumns.Length);
                            labelCounts[assignments[i]]--;
                            assignments[i] = j;
                            labelCounts[j]++;
                        }
                    }
                }

                // Calculate cluster centers
                for (int j = 0; j < K; j++)
                    dataColumnVectors[j] = Vector.Create<double>(numberOfFeatures);
                // All flags are set, so every center is computed from its members; this also fills
                // clustersSizes.
                bool[] labelFlags = ArrayOperations.CreateArray(
                    K, i => true);
                CalculateAverages(dataColumnVectors, labelFlags);

                // Calculate distances to centers
                for (int i = 0; i < normalizedDataColumns.Length; i++)
                {
                    // Only the distance to the assigned center is computed. The other lower bounds
                    // stay 0, so the first pass in Fit has to evaluate them.
                    assignedClusterDistances[i] = pointCenterDistances[i,
                        assignments[i]] = (normalizedDataColumns[i]
                        - dataColumnVectors[assignments[i]]).Norm();
                }
            }

            /// <summary>
            /// Picks K distinct rows at random as centers, drawing again whenever a row was already
            /// used. Initialize guarantees at least K rows, so enough distinct rows exist.
            /// </summary>
            private void InitializeRandomCenters(int K, Random rng)
            {
                List<int> usedIndexes = new List<int>(K);
                int clusterIndex = 0;
                while (clusterIndex < K)
                {
                    int dataVectorIndex = rng.Next(normalizedDataColumns.Length);
                    if (usedIndexes.Contains(dataVectorIndex))
                    {
                        continue;
                    }
                    else
                    {
                        dataColumnVectors[clusterIndex] =
                            normalizedDataColumns[dataVectorIndex].ToDenseVector();
                        usedIndexes.Add(dataVectorIndex);
                        clusterIndex++;
                    }
                }

                // Computes every point-to-center distance exactly, so all bounds start tight.
                AssignPointsToCenters();
            }

            /// <summary>
            /// k-means++ seeding: the first center is a uniformly random row, and each further
            /// center is a row drawn with probability proportional to its squared distance from the
            /// nearest center chosen so far. Assignments and nearest distances stay current as
            /// centers are added.
            /// </summary>
            private void InitializeKMeansPlusPlus(int K, Random rng)
            {
                DenseMatrix<double> newDataMatrix
                    = Matrix.Create<double>(numberOfFeatures, K);

                // Centers are written into the columns of newDataMatrix, so the chosen row values
                // are copied into that storage.
                dataColumnVectors[0] = newDataMatrix.GetColumn(0).AsDenseVector();

                // Choose one center at random
                Vector<double> newDataVector = normalizedDataColumns[
                    rng.Next(normalizedDataColumns.Length)].CopyTo(dataColumnVectors[0]);

                // For each data point x, compute D(x) distance between x 
                // and the nearest center that has already been chosen.
                double[] cumD = new double[normalizedDataColumns.Length + 1];
                // cumD[i+1] is the running total of squared distances for rows 0 to i, so row i
                // owns the interval from cumD[i] up to cumD[i+1].
                cumD[0] = 0;

                // Initialize clusters
                Parallel.ForEach(Partitioner.Create(0, normalizedDataColumns.Length),
                        ComputeDistancesToNewCluster);

                // Repeat until we have K centers
                for (int numberOfCenters = 1; numberOfCenters < K; numberOfCenters++)
                {
                    // Calculate cumulative squared distances
                    for (int i = 0; i < normalizedDataColumns.Length; i++)
                        cumD[i + 1] = cumD[i] +
                            Elementary.Pow(assignedClusterDistances[i], 2);

                    // Choose next center at random, weighting proportional to its distance
                    double c = rng.NextDouble() * cumD[cumD.Length - 1];
                    // When c is not found, BinarySearch returns the complement of the index of the
                    // first larger element, so ~ii - 1 is the row whose interval contains c.
                    // Example: squared distances 1, 4, 9 give cumD 0, 1, 5, 14. For c = 6 the call
                    // returns ~3, so row 2 is chosen, which happens with probability 9/14. A row
                    // that is already a center has distance 0 and an empty interval.
                    int ii = Array.BinarySearch(cumD, c);
                    if (ii < 0) ii = ~ii - 1;
                    newDataVector = normalizedDataColumns[ii].CopyTo(
                        dataColumnVectors[numberOfCenters] =
                        newDataMatrix.GetColumn(numberOfCenters).AsDenseVector());

                    // Update assignments and distances
                    Parallel.ForEach(Partitioner.Create(0, normalizedDataColumns.Length),
                        range =>
                        {
                            // Each partition gets its own scratch vector, because the partitions
                            // run concurrently.
                            Vector<double> difference = Vector.Create<double>(
                                numberOfFeatures);
                            for (int i = range.Item1; i < range.Item2; i++)
                            {
                                Vector.SubtractInto(normalizedDataColumns[i],
                                    dataColumnVectors[numberOfCenters], difference);
                                // The exact distance to the new center becomes that pair's bound.
                                // The point moves to the new center only if it is strictly closer
                                // than its current one.
                                double candidateNorm = pointCenterDistances[
                                    i, numberOfCenters] = difference.Norm();
                                if (candidateNorm < assignedClusterDistances[i])
                                {
                                    assignedClusterDistances[i] = candidateNorm;
                                    assignments[i] = numberOfCenters;
                                }
                            }
                        });
                }
            }

            private void InitializeData(int K, Random rng)
            {
                // A null generator falls back to the library's default.
                if (rng == null)
                    rng = NumericsConfiguration.DefaultRandomNumberGenerator;

                switch (parameters.initializationMethod)
                {
                    case KMeansInitializationMethod.RandomAssignments:
                        InitializeFromAssignments(K, rng);
                        break;
                    case KMeansInitializationMethod.RandomCenters:
                        InitializeRandomCenters(K, rng);
                        break;
                    case KMeansInitializationMethod.KMeansPlusPlus:
                        InitializeKMeansPlusPlus(K, rng);
                        break;
                }
            }

            /// <summary>
            /// Recomputes the distance between every pair of centers once, mirrors it into the
            /// table, and records half of each center's nearest-neighbor distance. Example: centers
            /// 0-1, 0-2 and 1-2 that are 4, 10 and 6 apart have nearest distances 4, 4 and 6, so
            /// the stored halves are 2, 2 and 3.
            /// </summary>
            private void CalculateCenterCenterDistances()
            {
                int numberOfClusters = parameters.numberOfClusters;
                centerCenterDistances = new Array2D<double>(
                    numberOfClusters, numberOfClusters);

                // Compute halfMinimumDistance[i], minimum distance between center i and any other center
                for (int i = 0; i < numberOfClusters; i++)
                {
                    // Starting at infinity keeps the minimum correct. With one cluster it would
                    // stay infinite, but Fit never reaches this method in that case.
                    halfPointCenterDistances[i] = double.PositiveInfinity;
                }

                // halfMinimumDistance[i] = min( 0.5*distance(i,i') )
                for (int i = 1; i < numberOfClusters; i++)
                {
                    DenseVector<double> difference =
                        Vector.Create<double>(numberOfFeatures);
                    for (int j = 0; j < i; j++)
                    {
                        Vector.SubtractInto(
                            dataColumnVectors[j], dataColumnVectors[i], difference);
                        double candidateNorm = centerCenterDistances[i, j]
                            = centerCenterDistances[j, i] = difference.Norm();
                        // halfMinimumDistance[i] = min( 0.5*distance(i,i') )
                        if (candidateNorm < halfPointCenterDistances[i])
                        {
                            halfPointCenterDistances[i] = candidateNorm;
                        }
                        if (candidateNorm < halfPointCenterDistances[j])
                        {
                            halfPointCenterDistances[j] = candidateNorm;
                        }
                    }
                }

                // Halving is applied once, after all minima are known.
                LinearAlgebraOperations.MultiplyInPlace(
                    numberOfClusters, 0.5, halfPointCenterDistances);
            }

            /// <summary>
            /// Full, exact assignment: every point-to-center distance is computed and stored, and
            /// each point goes to its nearest center, with the lowest index winning a tie.
            /// </summary>
            private void AssignPointsToCenters()
            {
                Vector<double> difference = Vector.Create<double>(numberOfFeatures);

                for (int i = 0; i < normalizedDataColumns.Length; i++)
                {
                    int centerWithShortestDistance = 0;
                    Vector.SubtractInto(normalizedDataColumns[i],
                        dataColumnVectors[0], difference);
                    double shortestDistance = pointCenterDistances[i, 0] =
                        difference.Norm();

                    for (int j = 1; j < dataColumnVectors.Length; j++)
                    {
                        Vector.SubtractInto(normalizedDataColumns[i],
                            dataColumnVectors[j], difference);
                        double currentDistance = pointCenterDistances[i, j] =
                            difference.Norm();
                        if (currentDistance < shortestDistance)
                        {
                            shortestDistance = currentDistance;
                            centerWithShortestDistance = j;
                        }
                    }

                    assignments[i] = centerWithShortestDistance;
                    assignedClusterDistances[i] = shortestDistance;
                }
            }

            /// <summary>
            /// Only the count changes; the caller then moves the point through IncreaseLabelCount.
            /// </summary>
            private void DecreaseLabelCount(int index, int pointIndex)
            {
                clustersSizes[index]--;
            }

            /// <summary>
            /// Must be called after pointCenterDistances[pointIndex, index] holds the exact
            /// distance, because that value becomes the point's assigned distance.
            /// </summary>
            private void IncreaseLabelCount(int index, int pointIndex)
            {
                clustersSizes[index]++;
                assignments[pointIndex] = index;
                assignedClusterDistances[pointIndex] =
                    pointCenterDistances[pointIndex, index];
            }

            /// <summary>
            /// For each flagged cluster, writes the fresh mean of its members into averages and
            /// records the member count. For each unflagged cluster, copies the current center into
            /// averages unchanged. Clearing the flag means only clusters that gained or lost a
            /// point are recomputed on the next pass. Each partition handles whole clusters and
            /// writes only to their own entries.
            /// </summary>
            private void CalculateAverages(Vector<double>[] averages, bool[] flags)
            {
                Parallel.ForEach(Partitioner.Create(0, parameters.numberOfClusters),
                    range =>
                    {
                        for (int i = range.Item1; i < range.Item2; i++)
                        {
                            if (flags[i])
                            {
                                Vector<double> mean = averages[i];

                                int labelCount = 0;
                                mean.SetToZero();
                                for (int j = 0; j < normalizedDataColumns.Length; j++)
                                {
                                    if (assignments[j] == i)
                                    {
                                        labelCount++;
                                        // Example: members (0,0) and (2,4) sum to (2,4), and
                                        // scaling by 1/2 below gives the center (1,2).
                                        mean.AddInPlace(
                                            normalizedDataColumns[j]);
                                    }
                                }
                                // This relies on every flagged cluster having at least one
                                // assigned point. Clusters that are not flagged get their
                                // current center copied into the target buffer.
                                mean.MultiplyInPlace(1.0 / labelCount);
                                clustersSizes[i] = labelCount;
                                flags[i] = false;
                            }
                            else
                            {
                                dataColumnVectors[i].CopyTo(averages[i]);
                            }
                        }
                    });
            }

            public void Fit()
            {
                // Must run first, because every array used below is allocated there.
                Initialize();

                // One cluster needs no iteration, so the mean-based result is final.
                if (parameters.numberOfClusters == 1)
                {
                    InitializeData();
                    return;
                }

                InitializeData(parameters.numberOfClusters,
                    parameters.randomNumberGenerator);

                // Second set of center buffers. Each pass writes the new centers here and then
                // swaps them with the current ones, so no center vectors are allocated inside the
                // loop.
                DenseMatrix<double> newDataMatrix = Matrix.Create<double>(
                    numberOfFeatures, parameters.numberOfClusters);

                DenseVector<double>[] newDataVectors =
                    new DenseVector<double>[parameters.numberOfClusters];
                for (int i = 0; i < newDataVectors.Length; i++)
                {
                    newDataVectors[i] = newDataMatrix.Columns[i].AsDenseVector();
                }

                Vector<double> centerDistances = Vector.Create<double>(
                    parameters.numberOfClusters);

                // assignmentFixed marks points that cannot change cluster in the current pass.
                // updateNeeded marks points whose upper bound is not exact.
                bool[] assignmentFixed = new bool[normalizedDataColumns.Length];
                bool[] updateNeeded = new bool[normalizedDataColumns.Length];
                bool[] labelFlags = new bool[parameters.numberOfClusters];
                // All flags start set, so the first pass recomputes every center and fills
                // clustersSizes even when the initialization left them unset.
                for (int i = 0; i < labelFlags.Length; i++) labelFlags[i] = true;

                for (int i = 0; i < normalizedDataColumns.Length; i++)
                    updateNeeded[i] = true;

                int iteration = 0;
                bool changesHappened;
                do
                {
                    iteration++;
                    changesHappened = false;
                    CalculateAverages(newDataVectors, labelFlags);

                    // Compute the amounts by which each center has moved
                    for (int i = 0; i < parameters.numberOfClusters; i++)
                    {
                        // How far center i moved in this update.
                        double distance = centerDistances[i] =
                                (dataColumnVectors[i] - newDataVectors[i]).Norm();

                        // Update lower bound distance
                        for (int j = 0; j < normalizedDataColumns.Length; j++)
                        {
                            // By the triangle inequality, a center that moved by d can be at most
                            // d closer to any point. Lowering each bound by d, but not below 0,
                            // therefore keeps it a lower bound. Example: a bound of 3 and a shift
                            // of 1 give a bound of 2.
                            pointCenterDistances[j, i] = Math.Max(
                                pointCenterDistances[j, i] - distance, 0);
                        }
                    }

                    // Update assigned distances
                    for (int j = 0; j < normalizedDataColumns.Length; j++)
                    {
                        // Similarly, a point's own center can be at most its shift farther away,
                        // so adding the shift keeps an upper bound, though it is no longer exact.
                        assignedClusterDistances[j] +=
                            centerDistances[assignments[j]];
                        updateNeeded[j] = true;
                    }

                    // Swap operation
                    for (int i = 0; i < parameters.numberOfClusters; i++)
                    {
                        // After the swap, dataColumnVectors holds the new centers and the old
                        // vectors become the buffers for the next pass.
                        DenseVector<double> oldVector = dataColumnVectors[i];
                        dataColumnVectors[i] = newDataVectors[i];
                        newDataVectors[i] = oldVector;
                    }

                    CalculateCenterCenterDistances();

                    for (int j = 0; j < normalizedDataColumns.Length; j++)
                    {
                        // A point that is no farther from its center than half the gap to that
                        // center's nearest neighbor cannot be closer to any other center. Example:
                        // an upper bound of 1.5 and a nearest other center 4 away (half is 2) mean
                        // the point stays without any distance being computed.
                        assignmentFixed[j] = assignedClusterDistances[j] <=
                            halfPointCenterDistances[assignments[j]];
                    }

                    Parallel.ForEach(Partitioner.Create(0,
                        normalizedDataColumns.Length),
                        range =>
                        {
                            DenseVector<double> difference =
                                Vector.Create<double>(numberOfFeatures);

                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                if (assignmentFixed[j])
                                    continue;

                                DenseVector<double> point = normalizedDataColumns[j];
                                int pointLabel = assignments[j];
                                double pointCenterDistance = assignedClusterDistances[j];

                                for (int k = 0; k < parameters.numberOfClusters; k++)
                                {
                                    // Center k is skipped when the point's upper bound does not
                                    // exceed its lower bound to k, or does not exceed half the
                                    // distance between k and the current center.
                                    if (pointCenterDistance <= pointCenterDistances[j, k]
                                        || pointCenterDistance <= 0.5 *
                                        this.centerCenterDistances[k, pointLabel])
                                    {
                                        continue;
                                    }

                                    double currentDistance;
                                    // The exact distance to the assigned center is computed at
                                    // most once per point per pass; it tightens both the upper
                                    // bound and the matching lower bound.
                                    if (updateNeeded[j])
                                    {
                                        Vector.SubtractInto(
                                            normalizedDataColumns[j],
                                            dataColumnVectors[pointLabel],
                                            difference);
                                        currentDistance = assignedClusterDistances[j] =
                                            pointCenterDistances[j, pointLabel] =
                                            difference.Norm();
                                        updateNeeded[j] = false;
                                    }
                                    else
                                    {
                                        currentDistance = assignedClusterDistances[j];
                                    }

                                    pointCenterDistances[j, pointLabel] = currentDistance;

                                    // The same test, repeated with the exact distance, often rules
                                    // out k without computing its distance.
                                    if (currentDistance <= pointCenterDistances[j, k]
                                        && currentDistance <= 0.5 * centerCenterDistances[
                                        k, pointLabel])
                                    {
                                        continue;
                                    }

                                    Vector.SubtractInto(normalizedDataColumns[j],
                                        dataColumnVectors[k], difference);

                                    // The computed distance to k replaces its lower bound with an
                                    // exact value.
                                    double newDistance = pointCenterDistances[j, k] =
                                        difference.Norm();
                                    // Both clusters are flagged so their centers are recomputed on
                                    // the next pass. pointLabel follows the move, so the remaining
                                    // centers are compared against the new one.
                                    if (newDistance < currentDistance)
                                    {
                                        changesHappened = true;
                                        labelFlags[pointLabel] = true;
                                        labelFlags[k] = true;

                                        DecreaseLabelCount(pointLabel, j);
                                        IncreaseLabelCount(k, j);
                                        pointLabel = k;
                                        assignedClusterDistances[j] = newDistance;
                                    }
                                }
                            }
                        });
                } while (changesHappened && iteration < maximumIterations);

                // Points whose bound was never made exact in the last pass get an exact distance
                // here, so the reported distances and sums of squares use exact values.
                for (int i = 0; i < assignedClusterDistances.Length; i++)
                {
                    if (updateNeeded[i])
                        assignedClusterDistances[i] = (
                        normalizedDataColumns[i] - dataColumnVectors[assignments[i]])
                        .Norm();
                }

                // Reverses the standardization done in Initialize for the centers only, using the
                // same threshold so that a column left unscaled there is left unscaled here.
                // Example: a standardized coordinate 0.5 in a column with mean 4 and range 4
                // becomes 6. Distances computed above stay in standardized units.
                if (parameters.Standardize)
                {
                    // Rescale Centers
                    int j = 0;
                    while (j < dataColumnVectors[0].Length)
                    {
                        Vector<double> currentColumn = dataMatrix.Columns[j];
                        double mean = currentColumn.Mean();
                        double range = currentColumn.Range();

                        if (range > currentColumn.RootMeanSquare()
                            * 1.4901161193847656e-08)
                        {
                            for (int i = 0; i < parameters.numberOfClusters; i++)
                            {
                                dataColumnVectors[i][j] = dataColumnVectors[i][j]
                                    * range + mean;
                            }
                        }

                        j++;
                    }
                }

                // The diagonal of the center table is set to zero before the table is wrapped as a
                // symmetric matrix.
                CoreImplementations<double>.VectorFunctions.SetValue(
                    parameters.numberOfClusters, 0.0, centerCenterDistances.Diagonal(0));

                // Sum of squared member distances per cluster. Example: members at distances 1 and
                // 2 give 5.
                double[] newSizes = new double[parameters.numberOfClusters];
                for (int i = 0; i < normalizedDataColumns.Length; i++)
                {
                    newSizes[assignments[i]] += assignedClusterDistances[i]
                        * assignedClusterDistances[i];
                }

                // The arrays are assigned by reference, so the result shares them with this
                // fitter.
                result.predictionsByRow = assignments;
                result.counts = clustersSizes;
                result.clusterSumOfSquares = newSizes;
                result.Predictions = Vector.CreateCategorical(
                    Index.Create(parameters.numberOfClusters), assignments,
                    ArrayMutability.Immutable);
                result.ClusterCenterDistances = assignedClusterDistances;
                // The symmetric matrix is built from the upper triangle of the full table, read in
                // column order.
                result.ClusterToClusterDistances = Matrix.CreateSymmetric(
                    parameters.numberOfClusters, centerCenterDistances, MatrixTriangle.Upper,
                    MatrixElementOrder.ColumnMajor, ArrayMutability.Immutable);
                result.Centers = dataColumnVectors;
            }

            /// <summary>
            /// Partition body for the first k-means++ step: every point in the range starts
            /// assigned to center 0, and its exact distance is stored both as the lower bound and
            /// as the assigned distance. Each call allocates its own scratch vector, so concurrent
            /// partitions share no buffer.
            /// </summary>
            private void ComputeDistancesToNewCluster(Tuple<int, int> range)
            {
                Vector<double> difference = Vector.Create<double>(
                    numberOfFeatures);
                int end = range.Item2;
                for (int i = range.Item1; i < end; i++)
                {
                    Vector.SubtractInto(normalizedDataColumns[i],
                        dataColumnVectors[0], difference);
                    assignedClusterDistances[i] = pointCenterDistances[i, 0] =
                        difference.Norm();
                    assignments[i] = 0;
                }
            }
        }
    }
}
