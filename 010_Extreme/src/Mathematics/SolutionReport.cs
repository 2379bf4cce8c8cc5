/*
 * Holds the outcome of an iterative algorithm: its result, an error estimate, a status, iteration
 * and evaluation counts, and optionally the convergence test used. The public constructors build a
 * finished report. The internal constructor starts an empty one with a NaN error and NoResult
 * status, which library code fills through the internal setters as the run proceeds. The iteration
 * and evaluation counters are advanced with Interlocked operations, so several threads can count
 * into one report without losing updates.
 */
namespace Extreme.Mathematics
{
    using System;
    using System.Threading;

    [Serializable]
    public class SolutionReport<T, TError>
    {
        private T result;
        private TError error;
        private AlgorithmStatus status;
        private Extreme.Mathematics.Algorithms.ConvergenceTest<TError> convergenceTest;
        private int iterations;
        private int evaluations;

        internal SolutionReport()
        {
            this.error = Operations<TError>.NaN;
            this.status = AlgorithmStatus.NoResult;
        }

        /// <summary>
        /// Evaluations stay at zero and no convergence test is recorded.
        /// </summary>
        public SolutionReport(T result, TError error, AlgorithmStatus status, int iterations)
        {
            this.result = result;
            this.error = error;
            this.status = status;
            this.convergenceTest = null;
            this.iterations = iterations;
        }

        public SolutionReport(T result, TError error, AlgorithmStatus status, int iterations, int evaluations, Extreme.Mathematics.Algorithms.ConvergenceTest<TError> convergenceTest)
        {
            this.result = result;
            this.error = error;
            this.status = status;
            this.convergenceTest = convergenceTest;
            this.iterations = iterations;
            this.evaluations = evaluations;
        }

        internal void IncrementIterations()
        {
            Interlocked.Increment(ref this.iterations);
        }

        /// <summary>
        /// Adds a batch of iterations in one atomic step; a negative count lowers the total.
        /// </summary>
        internal void AddIterations(int count)
        {
            Interlocked.Add(ref this.iterations, count);
        }

        internal void IncrementEvaluations()
        {
            Interlocked.Increment(ref this.evaluations);
        }

        internal void AddEvaluations(int count)
        {
            Interlocked.Add(ref this.evaluations, count);
        }

        public AlgorithmStatus Status
        {
            get => 
                this.status;
            internal set => 
                this.status = value;
        }

        public TError Error
        {
            get => 
                this.error;
            internal set => 
                this.error = value;
        }

        public T Result
        {
            get => 
                this.result;
            internal set => 
                this.result = value;
        }

        public int IterationsNeeded
        {
            get => 
                this.iterations;
            // Overwrites the count outright, replacing anything added through the increment
            // methods.
            internal set => 
                this.iterations = value;
        }

        public int EvaluationsNeeded
        {
            get => 
                this.evaluations;
            internal set => 
                this.evaluations = value;
        }

        /// <summary>
        /// Null when the report came from the four-argument or internal constructor.
        /// </summary>
        public Extreme.Mathematics.Algorithms.ConvergenceTest<TError> ConvergenceTest =>
            this.convergenceTest;
    }
}
