using System;
using System.Collections.Generic;
namespace Extreme {
    internal class IBB : DLB, IComparable<IBB> {      
        bool branchUp;         
        int branchIndex;
        int fractionalCount;
        const double IntegerTolerance = 1.0E-7;
        GBB modelPool;
        internal FBB als;
        PAB report;
        public IBB(GBB cloner, FBB node)
            : base(0, Double.NegativeInfinity) {
            modelPool = cloner;
            als = node;
            fractionalCount = Int32.MaxValue;
            branchIndex = -1;
            branchUp = false;
        }

        public IBB(IBB node, int depth, int count, int index, bool up)
            : base(depth, node.DB.OptimalValue) {
            modelPool = node.modelPool;
            als = node.als;
            fractionalCount = count;
            branchIndex = index;
            branchUp = up;
        }
        /// <summary>
        /// Counts fractional integer variables and returns the largest distance to the nearest
        /// integer; the branch index is the fractional variable with the smallest bound range,
        /// later ties winning.
        /// </summary>
        public double MaxFractionality(out int alIndex, out int alCount) {

            var solution = report.Result;
            double maxFraction = 0.0;
            alIndex = -1;
            double minRange = double.MaxValue;
            alCount = 0;
            foreach (int i in als.V) {
                double value = solution[i];
                // Distance to the nearest integer, so 2.3 and 2.7 both give 0.3.
                var fraction = Math.Min(value - Math.Floor(value), Math.Ceiling(value) - value);
                if (fraction > IntegerTolerance) {
                    alCount++;
                    if (fraction > maxFraction) {
                        maxFraction = fraction;
                    }
                    var range = als.aku[i] - als.akt[i];
                    // Written as a negated comparison so a NaN range still selects the variable.
                    if (!(range > minRange)) {
                        minRange = range;
                        alIndex = i;
                    }
                }
            }
            return maxFraction;
        }
        public  PAB DB {
            get { return report; }
        }
        public  override double O {
            get {
                if (report != null) {
                    return report.OptimalValue;
                }
                return double.NaN;
            }
        }
        /// <summary>
        /// Applies this node's pending branch to the inherited model before solving; a null result
        /// means the branch is infeasible.
        /// </summary>
        public  override double V() {
            
            if (branchIndex >= 0) {
                als = als.V(branchIndex, branchUp);
            }
            if (als == null) {
                report = null;
                return double.NaN;
            }
            var alModel = modelPool.O();
            alModel.GG = als;
            try {
                alModel.fao();
                report = (PAB)alModel.SolutionReport;
            }
            catch (ArithmeticException) { // Numeric error in the linear program solves. 
                return double.NaN;
            }
            // A model that was not left in a reusable state is reset before going back to the
            // pool.
            if (!alModel.V) {
                alModel.GG.LB();
                alModel.GG = ABB.Z;
                alModel.V = true;
            }
            modelPool.O(alModel);
            return report.OptimalValue;
        }
        
        public  override bool Z {
            get {
                if (als == null) {
                    return false;
                }
                // Also records the branch variable and fractional count that BB uses to create the
                // children.
                double alDB = MaxFractionality(out branchIndex, out fractionalCount);
                return Math.Abs(alDB) <= IntegerTolerance;
            }
        }
        public  override bool AB {
            get { return report != null && report.ModelStatus == Extreme.Mathematics.Optimization.OptimizationModelStatus.Optimal; }
        }
        public  override IEnumerable<DLB> BB() {
            // The child matching the sign of the aks entry is yielded first.
            bool up = this.als.aks[this.branchIndex] <= 0;
            yield return new IBB(this, ((DLB)this).DB + 1, this.fractionalCount, this.branchIndex, up);
            yield return new IBB(this, ((DLB)this).DB + 1, this.fractionalCount, this.branchIndex, !up);
        }
        /// <summary>
        /// Nodes with depth minus twice the fractional count larger come first; for example depth 5
        /// with 1 fractional scores 3 and beats depth 6 with 3 fractional at 0.
        /// </summary>
        public  override int CompareTo(DLB other) {
            var b = (IBB)other;
            if (((DLB)this).DB - 2 * this.fractionalCount > other.DB - 2 * b.fractionalCount) {
                return -1;
            }
            if (((DLB)this).DB - 2 * this.fractionalCount < other.DB - 2 * b.fractionalCount) {
                return 1;
            }
            // Otherwise a depth gap greater than two decides, then the base ordering.
            if (((DLB)this).DB > other.DB + 2) {
                return -1;
            }
            if (((DLB)this).DB + 2 < other.DB) {
                return 1;
            }
            var c = base.CompareTo(other);
            if (c != 0) return c;
            if (this.als == b.als) {
                // Siblings break ties by branch direction.
                return this.branchUp ^ als.aks[branchIndex] > 0 ? -1 : 1;
            } else {
                return 0;
            }
        }
        int IComparable<IBB>.CompareTo(IBB other) {
            return this.CompareTo(other);
        }
    }
}
