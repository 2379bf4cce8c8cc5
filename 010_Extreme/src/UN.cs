/*
 * Represents one node of a branch-and-bound search over a linear model, and all nodes share one
 * solver pool. V builds the node's model from the parent's chosen branch, solves it with a pooled
 * solver and keeps the report. Its optimal value becomes the bound handed to the children. Z then
 * finds the variable in adw.V farthest from an integer and records it, and BB uses that record to
 * create two children. So V must run before Z, and Z before BB.
 */
using Extreme.Mathematics;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.Optimization.LinearProgramming;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extreme
{
    internal class UN : MR
    {
        private bool lowerBranch;
        private int branchIndex = -1;
        private int score = int.MaxValue;
        private SN solverPool;
        internal LO adw;
        private ON report;

        public UN(SN x, LO model)
            : base(0, double.NegativeInfinity)
        {
            solverPool = x;
            adw = model;
            score = int.MaxValue;
            branchIndex = -1;
            lowerBranch = false;
        }

        /// <summary>
        /// The parent x must already have been solved, because its report's optimal value goes to
        /// the base class.
        /// </summary>
        public UN(UN x, int newDepth, int oldScore, int index, bool lb)
            : base(newDepth, x.report.OptimalValue)
        {
            solverPool = x.solverPool;
            adw = x.adw;
            score = oldScore;
            branchIndex = index;
            lowerBranch = lb;
        }

        public double FindMostFractional(out int maxIndex, out int score)
        {
            Vector<double> x = report.Result;
            double maxDiff = 0;
            maxIndex = -1;
            score = 0;
            foreach (int index in adw.V)
            {
                double d = x[index];
                // Distance to the nearest integer: for d = 2.3 this is Min(0.3, 0.7) = 0.3, and
                // for an integral d it is 0. Score counts how many of the listed variables are
                // fractional.
                double fraction = Math.Min(d - Math.Floor(d), Math.Ceiling(d) - d);
                if (fraction > 0)
                {
                    score++;
                    if (fraction > maxDiff)
                    {
                        maxDiff = fraction;
                        maxIndex = index;
                    }
                }
            }
            return maxDiff;
        }

        public new ON CB
        {
            get
            {
                return report;
            }
        }

        public override double O
        {
            get
            {
                if (report != null)
                {
                    return report.OptimalValue;
                }
                return double.NaN;
            }
        }

        public override double V()
        {
            // Only child nodes have a branch index. A null restricted model leaves the node
            // without a report, so O is NaN and AB is false.
            if (branchIndex >= 0)
            {
                adw = adw.V(branchIndex, lowerBranch);
            }
            if (adw == null)
            {
                report = null;
                return double.NaN;
            }
            YO solver = solverPool.O();
            solver.EG = adw;
            try
            {
                solver.edp();
                report = (ON)solver.SolutionReport;
            }
            catch (ArithmeticException)
            {
                return double.NaN;
            }
            // A solver whose V flag is false is reset through KB and QO.Z before it goes back to
            // the pool.
            if (!solver.V)
            {
                solver.EG.KB();
                solver.EG = QO.Z;
                solver.V = true;
            }
            solverPool.O(solver);
            return report.OptimalValue;
        }

        public override bool Z
        {
            get
            {
                if (adw != null)
                {
                    // Besides testing, this sets branchIndex and score, which BB and CompareTo
                    // then read. A gap of at most 1E-07 counts as integral.
                    double diff = FindMostFractional(out branchIndex, out score);
                    return Math.Abs(diff) <= 1E-07;
                }
                return false;
            }
        }

        public override bool AB
        {
            get
            {
                if (report != null)
                {
                    return report.ModelStatus == OptimizationModelStatus.Optimal;
                }
                return false;
            }
        }

        public override IEnumerable<MR> BB()
        {
            // Both children branch on the same index. The first takes lowerBranch true when the
            // objective coefficient there is zero or negative, and the second takes the opposite.
            bool lb = adw.afe[branchIndex] <= 0;
            yield return new UN(this, ((MR)this).CB + 1, score, branchIndex, lb);
            yield return new UN(this, ((MR)this).CB + 1, score, branchIndex, !lb);
        }

        public override int CompareTo(MR other)
        {
            UN other2 = (UN)other;
            // A node ranks first (-1) when CB minus twice its fractional count is larger. For
            // example, CB 5 with score 1 gives 3 and CB 4 with score 0 gives 4, so the second node
            // comes first. Ties fall back to CB gaps above 2, then to the base comparison.
            if (((MR)this).CB - 2 * score > other.CB - 2 * other2.score)
            {
                return -1;
            }
            if (((MR)this).CB - 2 * score < other.CB - 2 * other2.score)
            {
                return 1;
            }
            if (((MR)this).CB > other.CB + 2)
            {
                return -1;
            }
            if (((MR)this).CB + 2 < other.CB)
            {
                return 1;
            }
            int cmp = base.CompareTo(other);
            if (cmp != 0)
            {
                return cmp;
            }
            // Siblings share one parent model. The child whose lowerBranch equals whether the
            // objective coefficient is positive sorts after its sibling.
            if ((object)adw == (object)other2.adw)
            {
                if (!(lowerBranch ^ adw.afe[branchIndex] > 0.0))
                {
                    return 1;
                }
                return -1;
            }
            return 0;
        }
    }
}
