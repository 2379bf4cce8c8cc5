using Extreme.Mathematics.Algorithms;
using System;
using System.Collections.Concurrent;
using System.Collections.Concurrent.Partitioners;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Extreme.Mathematics.Algorithms
{
    /// <summary>
    /// Traditional branch-and-bound search.
    /// </summary>
    /// <typeparam name="A">The argument type.</typeparam>
    /// <typeparam name="T1">The search space type.</typeparam>
    [DebuggerDisplay("Iteration={IterationsNeeded}")]
    internal class BranchAndBoundSearch<A, T1> where T1 : XOB, IComparable<T1>
    {
        private YOB searchStrategy_;
        private BranchAndBoundCollection<T1> searchQueue_;
        private object mutex_;
        private int iterationsNeeded_;
        private double bestBound_;
        private T1 bestSolution_;
        private T1 searchSpace_;
        private double mostRecentBound_;
        private ParallelOptions parallelOptions_;
        private volatile bool resultFound_;

        public BranchAndBoundSearch()
        {
            mutex_ = new object();
            parallelOptions_ = new ParallelOptions();
        }

        /// <summary>
        /// Traditional optimization goal.
        /// </summary>
        public OptimizationGoal OptimizationGoal { get; set; }

        /// <summary>
        /// Maximum size of the queue.
        /// </summary>
        public int MaximumQueueSize { get; set; }

        /// <summary>
        /// The search space to start from.
        /// </summary>
        public T1 SearchSpace
        {
            get { return searchSpace_; }
            set { searchSpace_ = value; }
        }

        /// <summary>
        /// Initializes the state of the algorithm object.
        /// </summary>
        private void OB()
        {
            // Search database

            searchQueue_ = new BranchAndBoundPriorityQueue<T1>(MaximumQueueSize);

            switch (searchStrategy_)
            {
                case YOB.O:
                    iterationsNeeded_ = 0;
                    // MaxValue as the starting incumbent lets the first accepted objective below
                    // it replace it.
                    bestBound_ = double.MaxValue;
                    bestSolution_ = default(T1);
                    break;
                case YOB.Z:
                    iterationsNeeded_ = 0;
                    bestBound_ = double.MaxValue;
                    bestSolution_ = default(T1);
                    break;
                case YOB.AB:
                    iterationsNeeded_ = 0;
                    bestBound_ = double.MaxValue;
                    bestSolution_ = default(T1);
                    break;
                default:
                    // Any strategy value outside these three is rejected, so the search cannot
                    // start with an unset incumbent.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Searches the search space for a feasible solution within bounds,
        /// using the traditional optimization goal and depth first.
        /// </summary>
        /// <returns>
        /// The search space with the optimal or first-feasible solution.
        /// </returns>
        public T1 Search()
        {
            // Resets the queue and incumbent, so each call starts fresh; an unsupported strategy
            // throws before any bounding.
            OB();

            // First item. Search it immediately to find good first bound
            double bound = searchSpace_.CalculateBound();

            // A root that is not optimal after bounding has nothing to offer, so null is returned
            // without queuing anything.
            if (!searchSpace_.IsOptimal)
            {
                return default(T1);
            }

            // An accepted root is returned directly; bestSolution_ stays default, so the incumbent
            // is not updated.
            if (searchSpace_.IsAccepted)
            {
                return searchSpace_;
            }

            searchQueue_.AddBranches(searchSpace_);

            while (searchQueue_.Count > 0)
            {
                T1 current;
                // The Count check and the take are separate calls, so a failed take also ends the
                // loop.
                if (!searchQueue_.TryGetItem(out current))
                {
                    break;
                }
                SearchDepthFirst(current);
                // Counts only nodes taken from the queue, not the root nor the branches added
                // inside SearchDepthFirst.
                iterationsNeeded_++;
            }

            return bestSolution_;
        }

        /// <summary>
        /// Performs a parallel branch-and-bound search.
        /// </summary>
        /// <param name="parallelOptions">Parallel options for searching.</param>
        /// <param name="upperBound">
        /// An upper bound. When a solution is feasible and its value is less than
        /// this upper bound, searching can stop.
        /// </param>
        /// <returns>
        /// The search space with the optimal or first-feasible solution.
        /// </returns>
        public T1 ParallelSearch(ParallelOptions parallelOptions, double upperBound)
        {
            resultFound_ = false;
            // A null argument keeps the options from the previous call, or the defaults made in
            // the constructor.
            parallelOptions_ = parallelOptions ?? parallelOptions_;
            mostRecentBound_ = upperBound;

            OB();

            // First item. Search it immediately to find good first bound
            double bound = searchSpace_.CalculateBound();

            if (!searchSpace_.IsOptimal)
            {
                return default(T1);
            }

            if (searchSpace_.IsAccepted)
            {
                return searchSpace_;
            }

            searchQueue_.AddBranches(searchSpace_);

            var cancelToken = parallelOptions_.CancellationToken;
            try
            {
                while (searchQueue_.Count > 0)
                {
                    // Each pass drains the queue one item at a time while workers may add
                    // branches; the outer loop repeats while nodes remain.
                    var r = Parallel.ForEach(
                    (Partitioner<T1>)SingleItemPartitioner.Create(searchQueue_),
                    parallelOptions_, b => SearchDepthFirst(b));

                    // The flag is volatile so every worker's write is seen here once the pass
                    // ends.
                    if (resultFound_ || cancelToken.IsCancellationRequested)
                    {
                        break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }

            return bestSolution_;
        }

        /// <summary>
        /// Recursive search strategy. Terminates when the search space is
        /// empty, or the optimal or first-feasible solution is found.
        /// </summary>
        /// <param name="searchSpace">The search space.</param>
        private void SearchDepthFirst(T1 searchSpace)
        {
            // By the time the node is processed, it may not be
            // of any interest
            if (searchSpace.LowerBound > bestBound_)
            {
                return;
            }

            double bound = searchSpace.CalculateBound();

            if (!searchSpace.IsOptimal)
            {
                return;
            }

            // The 1e-12 slack lets a node whose recomputed bound ties the incumbent within
            // rounding keep going; the check at the top uses no slack because that bound predates
            // CalculateBound.
            if (searchSpace.LowerBound > bestBound_ + 1e-12)
            {
                return;
            }

            if (searchSpace.IsAccepted)
            {
                lock (mutex_)
                {
                    // The new candidate solution is not better than the best
                    // encountered so far. Stop processing it.
                    if (!(searchSpace.Objective < bestBound_))
                    {
                        return;
                    }

                    // The check and these writes happen under mutex_, so concurrent
                    // nodes update the incumbent one at a time.
                    bestSolution_ = searchSpace;
                    bestBound_ = searchSpace.Objective;
                    searchQueue_.LowerBoundFound = true;
                }

                if (OptimizationGoal == OptimizationGoal.FirstFeasibleSolution)
                {
                    // Only ParallelSearch reads resultFound_, and only between passes; Search
                    // keeps draining the queue regardless.
                    resultFound_ = true;
                }
                else if (OptimizationGoal == OptimizationGoal.FirstFeasibleSolutionInRange)
                {
                    // Stopping here needs mostRecentBound_, which only ParallelSearch sets; in
                    // Search it keeps whatever the last parallel call left, zero on a new object.
                    if (bestBound_ < mostRecentBound_)
                    {
                        resultFound_ = true;
                    }
                }
            }
            else
            {
                searchQueue_.AddBranches(searchSpace);
            }
        }
    }
}
