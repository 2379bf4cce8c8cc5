using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Extreme.Mathematics.Optimization.LinearProgramming;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;
using System.Threading.Tasks;

namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Represents linear programming problems of the form:
    /// minimize/maximize cᵀx
    /// subject to
    /// l ≤ Ax ≤ u
    /// b ≤ x ≤ c.
    /// </summary>
    public class LinearProgram : OptimizationModel
    {
        /// <summary>
        /// These tuning limits are internal and static, so a change affects every LinearProgram in
        /// the process.
        /// </summary>
        internal static int ThresholdLow = 75;
        internal static int ThresholdHigh = 80;

        /// <summary>
        /// Every variable the base class creates comes from this factory, so it is a
        /// LinearProgramVariable. The casts to LinearProgramVariable elsewhere in this class rely
        /// on that.
        /// </summary>
        static readonly Func<string, DecisionVariable> variableFactory = name => new LinearProgramVariable(name);

        private OptimizationModelStatus modelStatus;
        private DenseVector<double> solution;
        private DenseVector<double> dualSolution;
        private bool hasIntegerVariables;
        private OptimizationGoal goal;
        private double range;
        private ParallelOptions parallelOptions;
        /// <summary>
        /// The converter and the scaler record their transformations here. Minimize pops and undoes
        /// all of them, so the stack is empty again after every solve.
        /// </summary>
        private Stack<JBB> activeStack = new Stack<JBB>();

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearProgram"/> class
        /// with default variable and constraint collections.
        /// </summary>
        public LinearProgram()
            : base(variableFactory) { }

        internal LinearProgram(DecisionVariableCollection variables, ConstraintCollection constraints)
            : base(variables, constraints) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearProgram"/> class
        /// using a matrix of constraint coefficients and a vector of fixed constraint values.
        /// The constraints are interpretted in the “less than or equal to” sense.
        /// </summary>
        /// <param name="objective">The coefficient vector of the objective.</param>
        /// <param name="constraints">A matrix of constraint coefficients.</param>
        /// <param name="rightHandSides">The constraint offsets.</param>
        public LinearProgram(Vector<double> objective, Matrix<double> constraints, Vector<double> rightHandSides)
            : this(objective, constraints, rightHandSides, 0) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearProgram"/> class
        /// using a matrix of constraint coefficients and a vector of fixed constraint values.
        /// The constraints are interpretted in the “less than or equal to” sense.
        /// </summary>
        /// <param name="objective">The coefficient vector of the objective.</param>
        /// <param name="constraints">A matrix of constraint coefficients.</param>
        /// <param name="rightHandSides">The constraint offsets.</param>
        /// <param name="equalities">The number of constraints to be treated as equalities.</param>
        public LinearProgram(Vector<double> objective, Matrix<double> constraints, Vector<double> rightHandSides, int equalities)
            : base(variableFactory, constraints, rightHandSides, equalities)
        {
            // The check must come first because SetCost indexes Variables by the objective's
            // length.
            CheckObjective(objective);
            SetCost(objective);
        }

        /// <summary>
        /// Creates a linear program with a coefficient matrix as defined by constraints,
        /// upper and lower bounds, variable lower and upper bounds, and
        /// an objective vector of coefficients.
        /// </summary>
        /// <param name="objective">The coefficient vector of the objective.</param>
        /// <param name="constraints">A matrix of constraint coefficients.</param>
        /// <param name="constraintLowerBounds">The lower bounds on the constraints.</param>
        /// <param name="constraintUpperBounds">The upper bounds on the constraints.</param>
        /// <param name="variableLowerBounds">The lower bounds on the variables.</param>
        /// <param name="variableUpperBounds">The upper bounds on the variables.</param>
        public LinearProgram(
            Vector<double> objective,
            Matrix<double> constraints,
            Vector<double> constraintLowerBounds,
            Vector<double> constraintUpperBounds,
            Vector<double> variableLowerBounds,
            Vector<double> variableUpperBounds)
            : base(variableFactory, constraints, constraintLowerBounds, constraintUpperBounds, variableLowerBounds, variableUpperBounds)
        {
            CheckObjective(objective);
            SetCost(objective);
        }

        private void CheckObjective(Vector<double> objective)
        {
            Require.ArgumentNotNull(objective, "objective");
            // The objective needs one coefficient per variable, which means one per column of the
            // constraint matrix.
            if (Variables.Count != objective.Length)
                throw new DimensionMismatchException(
                    DimensionType.Column, "constraints",
                    DimensionType.Length, "objective");
        }

        private void SetCost(Vector<double> objective)
        {
            for (int i = 0; i < objective.Length; i++)
            {
                ((LinearProgramVariable)Variables[i]).Cost = objective[i];
            }
        }

        private string objectiveFunctionName;
        internal string ObjectiveFunctionName
        {
            get { return objectiveFunctionName; }
            set
            {
                // Only the first value sticks and later assignments are ignored, so the name can
                // be set once per program.
                if (objectiveFunctionName == null)
                    objectiveFunctionName = value;
            }
        }

        internal double constantCostCorrection;
        /// <summary>
        /// A name that matches the objective stores the negated value as a constant correction. Any
        /// other name must be a constraint in Constraints, and the value goes to that constraint.
        /// </summary>
        internal void AdjustCost(string variableName, double value)
        {
            if (variableName == ObjectiveFunctionName)
            {
                constantCostCorrection = -value;
            }
            else
            {
                Constraints[variableName].AdjustCost(value);
            }
        }

        /// <summary>
        /// Adds a linear programming variable with the specified cost.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="cost">The variable cost.</param>
        /// <returns>The new Linear Programming variable.</returns>
        public LinearProgramVariable AddVariable(string name, double cost)
        {
            // The default bounds are [0, +∞), so the variable is nonnegative and visible.
            return AddVariable(name, cost, 0, double.PositiveInfinity);
        }

        internal LinearProgramVariable AddHiddenVariable(string name, double cost)
        {
            // This is the same as the public overload, except the variable is marked as not
            // visible.
            return AddVariable(name, cost, 0, double.PositiveInfinity, false);
        }


        /// <summary>
        /// Adds a Linear Programming variable with the specified cost and bounds.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="cost">The variable cost.</param>
        /// <param name="lowerBound">The lower bound on the variable value.</param>
        /// <param name="upperBound">The upper bound on the variable value.</param>
        /// <returns>The new Linear Programming variable.</returns>
        public LinearProgramVariable AddVariable(string name, double cost, double lowerBound, double upperBound)
        {
            return AddVariable(name, cost, lowerBound, upperBound, true);
        }


        /// <summary>
        /// Adds a Linear Programming variable with the specified cost and required to take integral values.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="cost">The variable cost.</param>
        /// <returns>The new Linear Programming variable.</returns>
        public LinearProgramVariable AddIntegerVariable(string name, double cost)
        {
            LinearProgramVariable variable = AddVariable(name, cost, 0, double.PositiveInfinity, true);
            variable.IsInteger = true;
            return variable;
        }


        /// <summary>
        /// Adds a Linear Programming variable restricted to integral values, with the specified bounds and cost.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="cost">The variable cost.</param>
        /// <param name="lowerBound">The lower bound on the variable value.</param>
        /// <param name="upperBound">The upper bound on the variable value.</param>
        /// <returns>The new Linear Programming variable.</returns>
        public LinearProgramVariable AddIntegerVariable(string name, double cost, int lowerBound, int upperBound)
        {
            // The integer bounds are widened to double. The variable is flagged as integer only
            // after it has been created with those bounds.
            LinearProgramVariable variable = AddVariable(name, cost, lowerBound, upperBound, true);
            variable.IsInteger = true;
            return variable;
        }


        /// <summary>
        /// Adds a "boolean" Linear Programming variable with the specified cost. A boolean variable
        /// is an integer variable with lower and upper bounds of 0 and 1.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="cost">The variable cost.</param>
        /// <returns>The new Linear Programming variable.</returns>
        public LinearProgramVariable AddBinaryVariable(string name, double cost)
        {
            // The base method builds the variable through variableFactory, so the cast holds. The
            // cost is set only after the variable has been added.
            LinearProgramVariable variable = (LinearProgramVariable)AddBinaryVariable(name);
            variable.Cost = cost;
            return variable;
        }



        internal LinearProgramVariable AddVariable(string name, double cost, double lowerBound, double upperBound, bool isVisible)
        {
            LinearProgramVariable variable = (LinearProgramVariable)AddVariable(name, lowerBound, upperBound, isVisible);
            variable.Cost = cost;
            return variable;
        }

        /// <summary>
        /// Gets the cost vector for the linear program.
        /// </summary>
        public DenseVector<double> GetObjective()
        {
            // This returns an immutable snapshot of the costs. Later changes to Cost are not
            // reflected in it.
            return Vector.Create(Variables.Count, i => ((LinearProgramVariable)this.Variables[i]).Cost, ArrayMutability.Immutable);
        }

        /// <summary>
        /// Gets the constraint coefficient matrix.
        /// </summary>
        public SparseCompressedColumnMatrix<double> GetCoefficientMatrix()
        {
            // Only rows 0..Constraints.Count-1 and columns 0..Variables.Count-1 are taken, and the
            // result is a read-only copy.
            return (SparseCompressedColumnMatrix<double>)Constraints.GetConstraintMatrix().GetSubmatrix(
                0, Constraints.Count - 1, 1,
                0, Variables.Count - 1, 1,
                TransposeOperation.None, Intent.ReadOnlyCopy);
        }

        private double tolerance = 1e-12;
        /// <summary>
        /// Gets or sets the tolerance value.
        /// </summary>
        public double Tolerance { get { return tolerance; } set { Require.ArgumentGreaterThanOrEqual(value, 0.0, "value"); tolerance = value; } }

        /// <summary>
        /// These defaults hold until Solve replaces them with the caller's options.
        /// </summary>
        SimplexOptions options = SimplexOptions.Default;

        internal OptimizationSolutionReport Minimize()
        {
            LinearProgramSolutionReport report = null;

            // The status is reset so that a status left over from an earlier solve is never
            // reported.
            modelStatus = OptimizationModelStatus.Unknown;
            FBB slp = new FBB(this);

            // The converter receives the shared stack, so anything it records is undone in the
            // loop below.
            StandardFormConverter standardConverter = new StandardFormConverter(slp, activeStack, ExtremumType);
            modelStatus = standardConverter.Convert();

            // Only solve when the conversion has not already determined the status.
            if (modelStatus == OptimizationModelStatus.Unknown)
            {
                hasIntegerVariables = slp.integerVariables.Count > 0;
                // A pure linear program is always scaled. An integer program is scaled only when
                // ScaleIntegerPrograms is set.
                if (!hasIntegerVariables || options.ScaleIntegerPrograms)
                {
                    SGB scaler = new SGB(slp, hasIntegerVariables);
                    activeStack.Push(scaler.O());
                }

                if (hasIntegerVariables)
                {
                    CGB integerSolution = SolveIntegerProgram(slp);
                    if (integerSolution == null)
                    {
                        // When no integer node is returned, the program is reported as infeasible
                        // and no report is produced here.
                        modelStatus = OptimizationModelStatus.Infeasible;
                    }
                    else
                    {
                        report = integerSolution.get_DB();
                        // From here on, slp is the problem of the returned node, so the undo steps
                        // and the solution read come from that node.
                        slp = integerSolution.arw;
                        modelStatus = report.ModelStatus;
                    }
                }
                else
                {
                    DualSimplexSolver mainsolver = new DualSimplexSolver(options);
                    mainsolver.Model = slp;

                    OptimizationModelStatus status = mainsolver.Solve(parallelOptions);
                    report = mainsolver.SolutionReport;
                    report.ModelStatus = FBB.ModelStatus(status);
                }
            }

            // Undo the transformations applied to the problem, most recent first.
            while (activeStack.Count > 0)
            {
                // Transformations are undone in reverse order of application, because each one was
                // applied to the output of the one before it.
                activeStack.Pop().V(slp);
            }

            // Only the first Variables.Count entries of X belong to model variables, so they are
            // the only entries copied out.
            solution = (DenseVector<double>)slp.solution.GetSlice(0, Variables.Count - 1);
            dualSolution = slp.constraintValues;
            for (int i = 0; i < solution.Length; i++)
            {
                Variables[i].Value = solution[i];
            }

            // There is no report when the conversion settled the status or when the integer search
            // returned no node. In that case a report is built with BadFunction and the known
            // model status.
            if (report == null)
            {
                report = new LinearProgramSolutionReport();
                report.ModelStatus = modelStatus;
                report.Status = AlgorithmStatus.BadFunction;
            }
            else
            {
                report.Duals = dualSolution;
                // The solver minimized the negated objective of a maximization.
                if (ExtremumType == ExtremumType.Maximum) report.OptimalValue = -report.OptimalValue;
            }

            report.Result = solution;
            return report;
        }

        protected override OptimizationSolutionReport SolveModel()
        {
            return Minimize();
        }

        /// <summary>
        /// Solves the linear program using the specified bound.
        /// </summary>
        /// <param name="goal">The goal of the optimization (minimize or maximize).</param>
        /// <param name="parallelOptions">An object with options for optimizing parallel execution.</param>
        /// <param name="range">The allowable interval in which to do bounds adjustment.</param>
        public DenseVector<double> Solve(OptimizationGoal goal, ParallelOptions parallelOptions, double range)
        {
            // Only Goal and Range are taken from the arguments. Every other simplex option keeps
            // its default.
            DenseVector<double> result = Solve(new SimplexOptions() { Goal = goal, Range = range }, parallelOptions);
            return result;
        }

        /// <summary>
        /// Solves the linear program with the specified simplex options.
        /// </summary>
        /// <param name="options">The simplex options to use.</param>
        /// <param name="parallelOptions">An object with options for optimizing parallel execution.</param>
        public DenseVector<double> Solve(SimplexOptions options, ParallelOptions parallelOptions)
        {
            // These must be stored before SolveModel, because Minimize and SolveIntegerProgram
            // read the fields rather than taking parameters.
            this.goal = options.Goal;
            this.parallelOptions = parallelOptions;
            this.range = options.Range;
            this.options = options;
            Solution = SolveModel();
            return (DenseVector<double>)SolutionReport.Result;
        }

        private CGB SolveIntegerProgram(FBB problem)
        {
            BranchAndBoundSolver<Vector<double>, CGB> search = new BranchAndBoundSolver<Vector<double>, CGB>();
            // This is integer arithmetic clamped to the range 10..2048. For example, with 4
            // threads and 1000 variables, 131072*4/1000 = 524.
            search.QueueThreshold = Math.Max(10, Math.Min(2048, 131072 * ThreadCount.Value / Variables.Count));
            search.Goal = goal;

            DualSimplexSolver solver = new DualSimplexSolver(options);
            solver.Model = problem;
            // The tolerance is set on the problem before the root node is built from it.
            problem.IntegerTolerance = options.IntegerTolerance;

            AGB isolver = new AGB(solver);
            search.RootNode = new CGB(isolver, problem);
            return search.SolveParallel(parallelOptions, range);
        }

        /// <summary>
        /// Gets the dual solution.
        /// </summary>
        public DenseVector<double> GetDualSolution()
        {
            LinearProgramSolutionReport sr = (LinearProgramSolutionReport)this.SolutionReport;
            if (sr == null)
            {
                throw new InvalidOperationException("The linear program has not been solved.");
            }
            // If no cached vector exists, the duals are taken from the report.
            if (this.dualSolution == null)
                dualSolution = (DenseVector<double>)sr.Duals;

            return dualSolution;
        }

    }
}
