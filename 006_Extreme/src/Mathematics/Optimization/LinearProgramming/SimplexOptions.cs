using System;
using Extreme.Mathematics.Algorithms;
namespace Extreme.Mathematics.Optimization.LinearProgramming
{
    /// <summary>
    /// Controls options of the simplex method for linear programming.
    /// </summary>
    public class SimplexOptions
    {
        private  double primalFeasibilityTolerance;
        private double relativePrimalFeasibilityTolerance;
        private double dualFeasibilityTolerance;
        private double pivotTolerance;
        private double zeroTolerance;
        private double dropTolerance;
        private double integerTolerance;
        private bool scaleIntegerPrograms;
        private  double range;
        private OptimizationGoal goal;

        /// <summary>
        /// Initializes the class.
        /// </summary>
        public SimplexOptions()
        {
            // Defaults for a new instance; the setters take any value without checking.
            PrimalFeasibilityTolerance = 1E-7;
            // Relative tolerance defaults two orders of magnitude below the absolute primal
            // feasibility tolerance.
            RelativePrimalFeasibilityTolerance = 1E-9;
            DualFeasibilityTolerance = 1E-7;
            PivotTolerance = 1E-7;
            // Zero tolerance defaults to 1E-12 and drop tolerance to 1E-14, far below the
            // feasibility and pivot tolerances.
            ZeroTolerance = 1E-12;
            DropTolerance = 1E-14;
            IntegerTolerance = 1E-7;
            // Range defaults to 0.0.
            Range = 0.0;
            // Goal defaults to FirstOptimalSolution.
            Goal = OptimizationGoal.FirstOptimalSolution;
        }

        /// <summary>
        /// Gets the default options.
        /// </summary>
        /// <value>
        /// An instance of <see cref="SimplexOptions"/> filled with default values.
        /// </value>
        /// <remarks>
        /// The <see cref="Default"/> property returns a new instance of <see cref="SimplexOptions"/> for
        /// each call for thread safety.
        /// </remarks>
        public static SimplexOptions Default
        {
            get
            {
                // A new instance every call, so changing the returned options never changes later
                // defaults.
                return new SimplexOptions();
            }
        }

        /// <summary>
        /// Gets and sets the tolerance for primal feasibility.
        /// </summary>
        /// <value>
        /// The tolerance for primal feasibility.
        /// </value>
        public double PrimalFeasibilityTolerance
        {
            set
            {
                // Stored as given; negative, zero or NaN values are not rejected here.
                primalFeasibilityTolerance = value;
            }
            get
            {
                return primalFeasibilityTolerance;
            }
        }

        /// <summary>
        /// Gets and sets the relative tolerance for primal feasibility.
        /// </summary>
        /// <value>
        /// The relative tolerance for primal feasibility.
        /// </value>
        public double RelativePrimalFeasibilityTolerance
        {
            set
            {
                relativePrimalFeasibilityTolerance = value;
            }
            get
            {
                return relativePrimalFeasibilityTolerance;
            }
        }

        /// <summary>
        /// Gets and sets the tolerance for dual feasibility.
        /// </summary>
        /// <value>
        /// The tolerance for dual feasibility.
        /// </value>
        public double DualFeasibilityTolerance
        {
            set
            {
                dualFeasibilityTolerance = value;
            }
            get
            {
                return dualFeasibilityTolerance;
            }
        }

        /// <summary>
        /// Gets and sets the pivot tolerance.
        /// </summary>
        /// <value>
        /// The pivot tolerance.
        /// </value>
        public double PivotTolerance
        {
            set
            {
                // Stored as given, with no range check.
                pivotTolerance = value;
            }
            get
            {
                return pivotTolerance;
            }
        }

        /// <summary>
        /// Gets and sets the zero tolerance.
        /// </summary>
        /// <value>
        /// The zero tolerance.
        /// </value>
        public double ZeroTolerance
        {
            set
            {
                zeroTolerance = value;
            }
            get
            {
                return zeroTolerance;
            }
        }

        /// <summary>
        /// Gets and sets the drop tolerance.
        /// </summary>
        /// <value>
        /// The drop tolerance.
        /// </value>
        public double DropTolerance
        {
            set
            {
                dropTolerance = value;
            }
            get
            {
                return dropTolerance;
            }
        }

        /// <summary>
        /// Gets and sets the integer tolerance.
        /// </summary>
        /// <value>
        /// The integer tolerance.
        /// </value>
        public double IntegerTolerance
        {
            set
            {
                integerTolerance = value;
            }
            get
            {
                return integerTolerance;
            }
        }

        /// <summary>
        /// Gets and sets whether to apply scaling to integer programs.
        /// </summary>
        /// <value>
        /// <c>true</c> if the scaling shall be applied; otherwise, <c>false</c>.
        /// </value>
        public bool ScaleIntegerPrograms
        {
            set
            {
                scaleIntegerPrograms = value;
            }
            get
            {
                return scaleIntegerPrograms;
            }
        }

        /// <summary>
        /// Gets and sets the range.
        /// </summary>
        public double Range
        {
            set
            {
                // Stored as given; any double, including negative values, is accepted.
                range = value;
            }
            get
            {
                return range;
            }
        }

        /// <summary>
        /// Gets and sets the goal for the optimization procedure.
        /// </summary>
        /// <value>
        /// The optimization goal.
        /// </value>
        public OptimizationGoal Goal
        {
            set
            {
                goal = value;
            }
            get
            {
                return goal;
            }
        }
    }
}
