using System;
using System.Collections.Generic;
using Extreme.Mathematics.Algorithms;

namespace Extreme.Mathematics.Calculus
{
    /// <summary>
    /// Integrates a function of several variables over a box. The box is split again and again, the part with
    /// the largest error estimate in half along its widest side, until the error estimate meets the tolerance.
    /// Each part is integrated by the product of the 5-point Gauss-Legendre rules (exact for polynomials of
    /// degree 9); the product of the 3-point rules gives the error estimate.
    /// </summary>
    public class AdaptiveIntegratorND : IterativeAlgorithm<double>
    {
        static readonly double[] nodes5 = { -0.9061798459386640, -0.5384693101056831, 0.0, 0.5384693101056831, 0.9061798459386640 };
        static readonly double[] weights5 = { 0.2369268850561891, 0.4786286704993665, 0.5688888888888889, 0.4786286704993665, 0.2369268850561891 };
        static readonly double[] nodes3 = { -0.7745966692414834, 0.0, 0.7745966692414834 };
        static readonly double[] weights3 = { 0.5555555555555556, 0.8888888888888889, 0.5555555555555556 };

        /// <summary>The function to integrate.</summary>
        public Func<Vector<double>, double> Integrand { get; set; }

        /// <summary>The lower bound of each variable.</summary>
        public Vector<double> LowerBounds { get; set; }

        /// <summary>The upper bound of each variable.</summary>
        public Vector<double> UpperBounds { get; set; }

        /// <summary>The rule that integrates each part of the box (the rule of order 9).</summary>
        public AdaptiveIntegratorNDRule IntegrationRule { get; set; } = AdaptiveIntegratorNDRule.Order9;

        /// <summary>Which of the tolerances the error estimate must meet (the same criteria as the algorithms').</summary>
        public new Mathematics.ConvergenceCriterion ConvergenceCriterion
        {
            get { return (Mathematics.ConvergenceCriterion)base.ConvergenceCriterion; }
            set { base.ConvergenceCriterion = (Algorithms.ConvergenceCriterion)value; }
        }

        bool Converged(double total, double error)
        {
            double relative = RelativeTolerance * Math.Abs(total);
            switch (base.ConvergenceCriterion)
            {
                case Algorithms.ConvergenceCriterion.WithinAbsoluteTolerance: return error <= AbsoluteTolerance;
                case Algorithms.ConvergenceCriterion.WithinRelativeTolerance: return error <= relative;
                case Algorithms.ConvergenceCriterion.NumberOfIterations: return false;
                default: return error <= Math.Max(AbsoluteTolerance, relative);
            }
        }

        sealed class Box
        {
            public double[] Lower, Upper;
            public double Value, Error;
        }

        /// <summary>Integrates <see cref="Integrand"/> over the box given by the bounds.</summary>
        public double Integrate()
        {
            if (Integrand == null) throw new InvalidOperationException("No integrand.");
            if (LowerBounds == null || UpperBounds == null) throw new InvalidOperationException("No bounds.");
            if (LowerBounds.Length != UpperBounds.Length) throw new DimensionMismatchException("UpperBounds", DimensionType.Length);
            evaluations = 0;
            iterations = 0;
            var boxes = new List<Box> { Estimate(LowerBounds.ToArray(), UpperBounds.ToArray()) };
            double total = boxes[0].Value, error = boxes[0].Error;
            status = AlgorithmStatus.IterationLimitExceeded;
            while (IterationsRemaining > 0)
            {
                iterations++;
                if (Converged(total, error))
                {
                    status = AlgorithmStatus.Converged;
                    break;
                }
                int worst = 0;
                for (int i = 1; i < boxes.Count; i++)
                    if (boxes[i].Error > boxes[worst].Error) worst = i;
                Box box = boxes[worst];
                int axis = 0;
                for (int k = 1; k < box.Lower.Length; k++)
                    if (box.Upper[k] - box.Lower[k] > box.Upper[axis] - box.Lower[axis]) axis = k;
                double mid = 0.5 * (box.Lower[axis] + box.Upper[axis]);
                if (mid <= box.Lower[axis] || mid >= box.Upper[axis])
                {
                    status = AlgorithmStatus.RoundOffError;
                    break;
                }
                boxes.RemoveAt(worst);
                var upper = (double[])box.Upper.Clone(); upper[axis] = mid;
                var lower = (double[])box.Lower.Clone(); lower[axis] = mid;
                Box first = Estimate(box.Lower, upper), second = Estimate(lower, box.Upper);
                boxes.Add(first);
                boxes.Add(second);
                total += first.Value + second.Value - box.Value;
                error += first.Error + second.Error - box.Error;
            }
            total = 0; error = 0;
            foreach (Box box in boxes) { total += box.Value; error += box.Error; }
            SetResultProperties(total, error);
            return total;
        }

        Box Estimate(double[] lower, double[] upper)
        {
            double fine = Product(lower, upper, nodes5, weights5);
            double coarse = Product(lower, upper, nodes3, weights3);
            return new Box { Lower = lower, Upper = upper, Value = fine, Error = Math.Abs(fine - coarse) };
        }

        // The product rule of the given one-dimensional nodes and weights on [-1, 1], mapped onto the box.
        double Product(double[] lower, double[] upper, double[] nodes, double[] weights)
        {
            int n = lower.Length, m = nodes.Length;
            var point = Vector.Create<double>(n);
            var counter = new int[n];
            double volume = 1;
            for (int k = 0; k < n; k++) volume *= 0.5 * (upper[k] - lower[k]);
            double sum = 0;
            while (true)
            {
                double weight = 1;
                for (int k = 0; k < n; k++)
                {
                    point[k] = 0.5 * (lower[k] + upper[k]) + 0.5 * (upper[k] - lower[k]) * nodes[counter[k]];
                    weight *= weights[counter[k]];
                }
                sum += weight * Integrand(point);
                IncrementEvaluations(1);
                int j = 0;
                while (j < n && ++counter[j] == m) counter[j++] = 0;
                if (j == n) break;
            }
            return volume * sum;
        }
    }
}
