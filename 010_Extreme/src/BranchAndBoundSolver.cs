/*
 * Runs a branch-and-bound search that minimizes an objective. The root node is solved first, and
 * if it is feasible but not integral, its children seed a sorted queue. Nodes are then taken from
 * the queue one at a time or in parallel passes. Each node is pruned by its bound, solved, and
 * then either kept as the new best solution or expanded into children. The best node and objective
 * are shared between threads under a lock, and each run starts by resetting the queue and the best
 * solution in Initialize.
 */
using Extreme.Mathematics.Algorithms;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Extreme
{
    [DebuggerDisplay("Iteration={IterationsNeeded}")]
    internal class BranchAndBoundSolver<TProblem, TNode> where TNode : BranchNode, IComparable<TNode>
    {
        NR nodeSelection;
        NodeQueue<TNode> queue;
        object syncRoot;
        int iterations;
        int queueThreshold;
        OptimizationGoal goal;
        /// <summary>
        /// Starts at Double.MaxValue, so the first feasible integral node always becomes the best;
        /// lower objectives count as better.
        /// </summary>
        double bestObjective;
        TNode bestNode;
        TNode rootNode;
        ParallelOptions parallelOptions;
        double targetObjective;
        /// <summary>
        /// Written by worker threads inside the lock and read by the outer loop outside it, so it
        /// is volatile.
        /// </summary>
        volatile bool stopRequested;

        public BranchAndBoundSolver()
        {
            syncRoot = new Object();
            parallelOptions = new ParallelOptions();
        }

        public OptimizationGoal Goal { get { return goal; } set { goal = value; } }
        public int QueueThreshold { get { return queueThreshold; } set { queueThreshold = value; } }
        void Initialize()
        {
            // A new queue is built on every run, so nodes left over from an earlier run are
            // dropped.
            queue = new SortedNodeQueue<TNode>(queueThreshold);
            switch (nodeSelection)
            {
                case NR.O:
                case NR.V:
                case NR.Z:
                    iterations = 0;
                    bestObjective = Double.MaxValue;
                    bestNode = null;
                    break;
                default:
                    throw new NotSupportedException();
            }
        }
        public TNode RootNode { get { return rootNode; } set { rootNode = value; } }
        public TNode Solve()
        {
            Initialize();
            rootNode.Solve();
            // An infeasible root yields null, and an integral root is returned without any
            // branching.
            if (!rootNode.IsFeasible) return null;
            if (rootNode.IsIntegral) return rootNode;
            queue.AddChildren(rootNode);
            while (queue.Count > 0)
            {
                TNode node;
                if (!queue.TryTake(out node)) break;
                ProcessNode(node);
                iterations++;
            }
            return bestNode;
        }

        public TNode SolveParallel(ParallelOptions options, double target)
        {
            stopRequested = false;
            // A null options argument keeps the options from the last call.
            this.parallelOptions = options ?? parallelOptions;
            targetObjective = target;
            Initialize();
            rootNode.Solve();
            if (!rootNode.IsFeasible) return null;
            if (rootNode.IsIntegral) return rootNode;
            queue.AddChildren(rootNode);
            CancellationToken token = parallelOptions.CancellationToken;
            try
            {
                // Processing nodes adds their children to the queue, so passes repeat until the
                // queue is empty or a stop is requested.
                while (queue.Count > 0)
                {
                    Parallel.ForEach(PB.O<TNode>(queue), parallelOptions, node => ProcessNode(node));
                    if (stopRequested || token.IsCancellationRequested) break;
                }
            }
            catch (OperationCanceledException)
            {
            }
            return bestNode;
        }

        void ProcessNode(TNode node)
        {
            // A cheap check against the stored bound skips solving nodes that cannot beat the best
            // solution.
            if (node.Bound > bestObjective) return;
            node.Solve();
            if (!node.IsFeasible) return;
            // This check runs again after solving and allows a slack of 1e-12. With a best of 5, a
            // bound of 5 + 1e-13 is still kept.
            if (node.Bound > bestObjective + 1e-12) return;
            if (node.IsIntegral)
            {
                lock (syncRoot)
                {
                    // This check is repeated inside the lock because another thread may have
                    // improved the best solution after the bound check.
                    if (node.Objective < bestObjective)
                    {
                        bestNode = node;
                        bestObjective = bestNode.Objective;
                        queue.SolutionFound = true;
                        if (goal == OptimizationGoal.FirstFeasibleSolution)
                        {
                            stopRequested = true;
                        }
                        else if (goal == OptimizationGoal.FirstFeasibleSolutionInRange &&
                            bestObjective < targetObjective)
                        {
                            stopRequested = true;
                        }
                    }
                }
            }
            else queue.AddChildren(node);
        }
    }
}
