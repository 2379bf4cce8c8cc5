using System;
using System.Collections;
using System.Collections.Generic;

namespace Extreme.Mathematics.Algorithms
{
    public abstract partial class ConvergenceTest<T>
    {
        /// <summary>Gets or sets whether the test takes part in a convergence check.</summary>
        public bool Enabled { get; set; } = true;

        /// <summary>Gets or sets how the error is compared with the tolerance.</summary>
        public ConvergenceCriterion ConvergenceCriterion { get; set; } = ConvergenceCriterion.WithinAnyTolerance;

        /// <summary>Compares an error with the tolerance by the criterion, relative to <paramref name="value"/>.</summary>
        internal bool IsWithinTolerance(T error, T value)
        {
            switch (ConvergenceCriterion)
            {
                case ConvergenceCriterion.WithinAbsoluteTolerance:
                    return Operations<T>.LessThanOrEqual(error, Tolerance);
                case ConvergenceCriterion.WithinRelativeTolerance:
                    return Operations<T>.LessThanOrEqual(error, Operations<T>.Multiply(Operations<T>.Abs(value), Tolerance));
                default:
                    return Operations<T>.LessThanOrEqual(error,
                        Operations<T>.Max(Tolerance, Operations<T>.Multiply(Operations<T>.Abs(value), Tolerance)));
            }
        }
    }

    /// <summary>A set of convergence tests that converges when any or all of its enabled members do.</summary>
    public sealed class ConvergenceTestCollection<T> : ConvergenceTest<T>, ICollection<ConvergenceTest<T>>
    {
        readonly List<ConvergenceTest<T>> list = new List<ConvergenceTest<T>>(4);

        public ConvergenceTestQuantifier Quantifier { get; set; }

        public override AlgorithmStatus TestConvergence()
        {
            Error = Operations<T>.NaN;
            AlgorithmStatus ret = AlgorithmStatus.Busy;
            bool first = true;
            foreach (var test in list)
            {
                if (!test.Enabled) continue;
                AlgorithmStatus result = test.TestConvergence();
                if (Quantifier == ConvergenceTestQuantifier.All)
                {
                    if (result != AlgorithmStatus.Converged) { Error = test.Error; return result; }
                    if (first) { Error = test.Error; first = false; }
                }
                else if (result == AlgorithmStatus.Converged) { Error = test.Error; return result; }
                else if (first && result != AlgorithmStatus.Busy) { ret = result; Error = test.Error; first = false; }
            }
            return Quantifier == ConvergenceTestQuantifier.All ? AlgorithmStatus.Converged : ret;
        }

        public void Add(ConvergenceTest<T> item) { if (!list.Contains(item)) list.Add(item); }
        public void Clear() { list.Clear(); }
        public bool Contains(ConvergenceTest<T> item) { return list.Contains(item); }
        public void CopyTo(ConvergenceTest<T>[] array, int arrayIndex) { list.CopyTo(array, arrayIndex); }
        public bool Remove(ConvergenceTest<T> item) { return list.Remove(item); }
        public int Count { get { return list.Count; } }
        public bool IsReadOnly { get { return false; } }
        public IEnumerator<ConvergenceTest<T>> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>A convergence test on a scalar error, optionally relative to a scalar value.</summary>
    public class SimpleConvergenceTest<T> : ConvergenceTest<T>
    {
        public SimpleConvergenceTest() { }

        public SimpleConvergenceTest(Func<T> errorEvaluator, ConvergenceCriterion convergenceCriterion)
            : this(errorEvaluator, null, convergenceCriterion) { }

        public SimpleConvergenceTest(Func<T> errorEvaluator, Func<T> valueEvaluator, ConvergenceCriterion convergenceCriterion)
        {
            ErrorEvaluator = errorEvaluator ?? throw new ArgumentNullException(nameof(errorEvaluator));
            ValueEvaluator = valueEvaluator;
            ConvergenceCriterion = convergenceCriterion;
        }

        public Func<T> ErrorEvaluator { get; set; }
        public Func<T> ValueEvaluator { get; set; }

        /// <summary>Gets the value measured by the last test.</summary>
        public T Value { get; private set; }

        public override AlgorithmStatus TestConvergence()
        {
            Error = Operations<T>.Abs(ErrorEvaluator());
            if (Operations<T>.IsNaN(Error)) return AlgorithmStatus.BadFunction;
            if (!Operations<T>.IsFinite(Error)) return AlgorithmStatus.Divergent;
            Value = ValueEvaluator != null ? ValueEvaluator() : Operations<T>.Zero;
            return IsWithinTolerance(Error, Value) ? AlgorithmStatus.Converged : AlgorithmStatus.Busy;
        }
    }

    /// <summary>A convergence test on the norm of an error vector.</summary>
    public class VectorConvergenceTest<T> : ConvergenceTest<T>
    {
        public VectorConvergenceTest(Vector<T> errorVector, T tolerance, VectorConvergenceNorm norm)
        {
            ErrorVector = errorVector;
            Tolerance = tolerance;
            Norm = norm;
            ConvergenceCriterion = ConvergenceCriterion.WithinAbsoluteTolerance;
        }

        public Vector<T> ErrorVector { get; set; }

        /// <summary>Gets or sets the vector the errors are relative to, for the relative criteria.</summary>
        public Vector<T> ValueVector { get; set; }

        public VectorConvergenceNorm Norm { get; set; }

        T NormOf(Vector<T> v)
        {
            switch (Norm)
            {
                case VectorConvergenceNorm.Maximum: return v.Length == 0 ? Operations<T>.Zero : Operations<T>.Abs(v.AbsoluteMax());
                case VectorConvergenceNorm.SumOfAbsoluteValues: return v.OneNorm();
                default: return v.Norm();
            }
        }

        public override AlgorithmStatus TestConvergence()
        {
            if (ErrorVector == null) return AlgorithmStatus.Busy;
            Error = NormOf(ErrorVector);
            if (Operations<T>.IsNaN(Error)) return AlgorithmStatus.BadFunction;
            if (!Operations<T>.IsFinite(Error)) return AlgorithmStatus.Busy;
            T value = ValueVector != null ? NormOf(ValueVector) : Operations<T>.Zero;
            return IsWithinTolerance(Error, value) ? AlgorithmStatus.Converged : AlgorithmStatus.Busy;
        }
    }

    /// <summary>
    /// An iterative algorithm whose solution report is of type <typeparamref name="TReport"/>.
    /// </summary>
    public abstract class ManagedIterativeAlgorithm<T, TError, TReport> : ManagedIterativeAlgorithm<T, TError>
        where TReport : SolutionReport<T, TError>
    {
        protected ManagedIterativeAlgorithm() { }

        public new TReport SolutionReport { get { return (TReport)base.SolutionReport; } }

        protected override SolutionReport<T, TError> CreateSolutionReport() { return (TReport)Activator.CreateInstance(typeof(TReport), true); }

        protected new TReport Run() { return (TReport)base.Run(); }

        protected new TReport Run(System.Threading.Tasks.ParallelOptions parallelOptions) { return (TReport)base.Run(parallelOptions); }
    }
}
