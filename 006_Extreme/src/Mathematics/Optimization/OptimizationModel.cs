using System;
using System.Collections;
using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// The base class of optimization models: decision variables with bounds, constraints with
    /// bounds, and an objective. Derived classes solve the model in <see cref="SolveModel"/>.
    /// </summary>
    public abstract class OptimizationModel
    {
        readonly DecisionVariableCollection variables;
        readonly ConstraintCollection constraints;
        OptimizationSolutionReport solution;

        protected OptimizationModel(Func<string, DecisionVariable> variableFactory)
            : this(new DecisionVariableCollection(variableFactory), new ConstraintCollection()) { }

        internal OptimizationModel(DecisionVariableCollection variables, ConstraintCollection constraints)
        {
            this.variables = variables;
            this.constraints = constraints;
        }

        /// <summary>A model with one variable for each column of <paramref name="constraints"/>; the first
        /// <paramref name="equalities"/> rows are equalities, the others "less than or equal to".</summary>
        protected OptimizationModel(Func<string, DecisionVariable> variableFactory, Matrix<double> constraints,
            Vector<double> rightHandSides, int equalities)
            : this(variableFactory)
        {
            Require.ArgumentNotNull(constraints, "constraints");
            Require.ArgumentNotNull(rightHandSides, "rightHandSides");
            if (rightHandSides.Length != constraints.RowCount)
                throw new DimensionMismatchException(DimensionType.Row, "constraints", DimensionType.Length, "rightHandSides");
            AddVariables(constraints.ColumnCount, null, null);
            for (int i = 0; i < constraints.RowCount; i++)
                AddLinearConstraint(null, constraints.GetRow(i).ToDenseVector(),
                    i < equalities ? rightHandSides[i] : double.NegativeInfinity, rightHandSides[i]);
        }

        protected OptimizationModel(Func<string, DecisionVariable> variableFactory, Matrix<double> constraints,
            Vector<double> constraintLowerBounds, Vector<double> constraintUpperBounds,
            Vector<double> variableLowerBounds, Vector<double> variableUpperBounds)
            : this(variableFactory)
        {
            Require.ArgumentNotNull(constraints, "constraints");
            AddVariables(constraints.ColumnCount, variableLowerBounds, variableUpperBounds);
            for (int i = 0; i < constraints.RowCount; i++)
                AddLinearConstraint(null, constraints.GetRow(i).ToDenseVector(),
                    constraintLowerBounds == null ? double.NegativeInfinity : constraintLowerBounds[i],
                    constraintUpperBounds == null ? double.PositiveInfinity : constraintUpperBounds[i]);
        }

        void AddVariables(int count, Vector<double> lowerBounds, Vector<double> upperBounds)
        {
            for (int j = 0; j < count; j++)
            {
                DecisionVariable variable = variables.Add(null);
                if (lowerBounds != null) variable.LowerBound = lowerBounds[j];
                if (upperBounds != null) variable.UpperBound = upperBounds[j];
            }
        }

        /// <summary>Gets the decision variables.</summary>
        public DecisionVariableCollection Variables { get { return variables; } }

        /// <summary>Gets the constraints.</summary>
        public ConstraintCollection Constraints { get { return constraints; } }

        /// <summary>Gets or sets whether the objective is minimized or maximized.</summary>
        public ExtremumType ExtremumType { get; set; } = ExtremumType.Minimum;

        /// <summary>Gets or sets the number of threads a solver may use.</summary>
        public int? ThreadCount { get; set; } = Environment.ProcessorCount;

        /// <summary>Gets or sets the starting point of solvers that need one.</summary>
        public Vector<double> InitialGuess { get; set; }

        /// <summary>Gets the report of the last solve.</summary>
        public OptimizationSolutionReport SolutionReport { get { return solution; } internal set { solution = value; } }

        /// <summary>Sets the report of the last solve and the values of the variables.</summary>
        protected OptimizationSolutionReport Solution
        {
            get { return solution; }
            set
            {
                solution = value;
                if (value != null && value.Result != null && value.Result.Length == variables.Count)
                    for (int j = 0; j < variables.Count; j++) variables[j].Value = value.Result[j];
            }
        }

        /// <summary>Gets the value of the objective at the solution.</summary>
        public double OptimalValue { get { return solution == null ? double.NaN : solution.OptimalValue; } }

        /// <summary>Gets the status of the model after the last solve.</summary>
        public OptimizationModelStatus Status { get { return solution == null ? OptimizationModelStatus.Unknown : solution.ModelStatus; } }

        /// <summary>Gets the solution of the last solve.</summary>
        public Vector<double> Result { get { return solution == null ? null : solution.Result; } }

        /// <summary>Solves the model and returns the values of the variables.</summary>
        public DenseVector<double> Solve()
        {
            Solution = SolveModel();
            Vector<double> result = Solution.Result;
            return result == null ? null : result as DenseVector<double> ?? result.ToDenseVector();
        }

        protected abstract OptimizationSolutionReport SolveModel();

        /// <summary>Adds a variable with the specified bounds.</summary>
        public DecisionVariable AddVariable(string name, double lowerBound, double upperBound)
        {
            return AddVariable(name, lowerBound, upperBound, true);
        }

        internal DecisionVariable AddVariable(string name, double lowerBound, double upperBound, bool isVisible)
        {
            DecisionVariable variable = variables.Add(name);
            variable.LowerBound = lowerBound;
            variable.UpperBound = upperBound;
            variable.IsVisible = isVisible;
            return variable;
        }

        /// <summary>Adds an integer variable that is zero or one.</summary>
        public DecisionVariable AddBinaryVariable(string name)
        {
            DecisionVariable variable = AddVariable(name, 0, 1, true);
            variable.IsInteger = true;
            return variable;
        }

        /// <summary>Adds the constraint lowerBound ≤ coefficients·x ≤ upperBound.</summary>
        public LinearConstraint AddLinearConstraint(string name, Vector<double> coefficients, double lowerBound, double upperBound)
        {
            Require.ArgumentNotNull(coefficients, "coefficients");
            if (coefficients.Length != variables.Count)
                throw new DimensionMismatchException(DimensionType.Length, "coefficients", DimensionType.Length, "Variables");
            var constraint = new LinearConstraint(name ?? "C" + constraints.Count, lowerBound, upperBound);
            constraint.Coefficients = coefficients;
            constraints.Add(constraint);
            return constraint;
        }

        /// <summary>Adds the constraint coefficients·x (type) rightHandSide.</summary>
        public LinearConstraint AddLinearConstraint(string name, Vector<double> coefficients, ConstraintType type, double rightHandSide)
        {
            LinearConstraint constraint = AddLinearConstraint(name, coefficients,
                type == ConstraintType.LessThanOrEqual ? double.NegativeInfinity : rightHandSide,
                type == ConstraintType.GreaterThanOrEqual ? double.PositiveInfinity : rightHandSide);
            constraint.Type = type;
            return constraint;
        }
    }

    /// <summary>A variable of an optimization model, with its bounds and value.</summary>
    public class DecisionVariable
    {
        internal int position;

        protected internal DecisionVariable(string name)
        {
            Name = name;
            LowerBound = double.NegativeInfinity;
            UpperBound = double.PositiveInfinity;
            IsVisible = true;
        }

        public string Name { get; internal set; }
        public int Position { get { return position; } }
        public double LowerBound { get; set; }
        public double UpperBound { get; set; }
        public double Value { get; set; }
        public bool IsInteger { get; set; }
        internal bool IsVisible { get; set; }

        public override string ToString() { return Name; }
    }

    /// <summary>The decision variables of a model, by position and by name.</summary>
    public class DecisionVariableCollection : IEnumerable<DecisionVariable>
    {
        readonly List<DecisionVariable> list = new List<DecisionVariable>();
        readonly Dictionary<string, DecisionVariable> byName = new Dictionary<string, DecisionVariable>();
        readonly Func<string, DecisionVariable> factory;

        internal DecisionVariableCollection(Func<string, DecisionVariable> factory)
        {
            this.factory = factory ?? (name => new DecisionVariable(name));
        }

        internal DecisionVariable Add(string name)
        {
            if (name == null) name = "x" + list.Count;
            if (byName.ContainsKey(name)) throw new ArgumentException("A variable with this name already exists.", "name");
            DecisionVariable variable = factory(name);
            variable.position = list.Count;
            list.Add(variable);
            byName.Add(name, variable);
            return variable;
        }

        public int Count { get { return list.Count; } }
        public DecisionVariable this[int index] { get { return list[index]; } }
        public DecisionVariable this[string name] { get { return byName[name]; } }
        public IEnumerable<DecisionVariable> Values { get { return list; } }

        public IEnumerator<DecisionVariable> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>A constraint of an optimization model: its value at x must lie between the bounds.</summary>
    public abstract class Constraint
    {
        internal int position;

        protected Constraint(string name, double lowerBound, double upperBound)
        {
            Name = name;
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        protected Constraint(string name, ConstraintType type, double rightHandSide)
            : this(name,
                  type == ConstraintType.LessThanOrEqual ? double.NegativeInfinity : rightHandSide,
                  type == ConstraintType.GreaterThanOrEqual ? double.PositiveInfinity : rightHandSide)
        {
            Type = type;
        }

        public string Name { get; private set; }
        public int Position { get { return position; } }
        public double LowerBound { get; set; }
        public double UpperBound { get; set; }
        public ConstraintType Type { get; internal set; }

        /// <summary>Gets the value of the constraint function at x.</summary>
        public abstract double Evaluate(Vector<double> x);

        /// <summary>Sets the finite bound (both for an equality) to <paramref name="value"/>.</summary>
        internal void AdjustCost(double value)
        {
            if (Type != ConstraintType.GreaterThanOrEqual) UpperBound = value;
            if (Type != ConstraintType.LessThanOrEqual) LowerBound = value;
        }

        public override string ToString() { return Name; }
    }

    /// <summary>A constraint whose value is a linear combination of the variables.</summary>
    public class LinearConstraint : Constraint
    {
        internal LinearConstraint(string name, double lowerBound, double upperBound)
            : base(name, lowerBound, upperBound) { Type = lowerBound == upperBound ? ConstraintType.Equal : double.IsPositiveInfinity(upperBound) ? ConstraintType.GreaterThanOrEqual : ConstraintType.LessThanOrEqual; }

        internal LinearConstraint(string name, ConstraintType type, double rightHandSide)
            : base(name, type, rightHandSide) { }

        /// <summary>Gets the coefficients of the variables.</summary>
        public Vector<double> Coefficients { get; internal set; }

        public override double Evaluate(Vector<double> x) { return Coefficients.DotProduct(x); }
    }

    /// <summary>The constraints of a model, by position and by name.</summary>
    public class ConstraintCollection : IEnumerable<Constraint>
    {
        readonly List<Constraint> list = new List<Constraint>();
        readonly Dictionary<string, Constraint> byName = new Dictionary<string, Constraint>();

        internal ConstraintCollection() { }

        internal void Add(Constraint constraint)
        {
            if (byName.ContainsKey(constraint.Name)) throw new ArgumentException("A constraint with this name already exists.", "name");
            constraint.position = list.Count;
            list.Add(constraint);
            byName.Add(constraint.Name, constraint);
        }

        public int Count { get { return list.Count; } }
        public Constraint this[int index] { get { return list[index]; } }
        public Constraint this[string name] { get { return byName[name]; } }

        /// <summary>Gets the matrix of the coefficients of the linear constraints, one row per constraint.</summary>
        public SparseCompressedColumnMatrix<double> GetConstraintMatrix()
        {
            return Coefficients(false);
        }

        /// <summary>Gets whether the coefficients are read as the transposed matrix (<see cref="eyt"/>) rather than as <see cref="eys"/>.</summary>
        internal bool JB { get { return false; } }

        /// <summary>The coefficient matrix, one row per constraint.</summary>
        internal Matrix<double> eys() { return Coefficients(false); }

        /// <summary>The transposed coefficient matrix, one column per constraint.</summary>
        internal SparseCompressedColumnMatrix<double> eyt() { return Coefficients(true); }

        SparseCompressedColumnMatrix<double> Coefficients(bool transposed)
        {
            int columns = 0;
            foreach (Constraint c in list)
                if (c is LinearConstraint lc) columns = Math.Max(columns, lc.Coefficients.Length);
            int lines = transposed ? list.Count : columns;
            var indexes = new IList<int>[lines];
            var values = new IList<double>[lines];
            for (int k = 0; k < lines; k++) { indexes[k] = new List<int>(); values[k] = new List<double>(); }
            for (int i = 0; i < list.Count; i++)
                if (list[i] is LinearConstraint lc)
                    foreach (var element in lc.Coefficients.NonzeroElements)
                    {
                        if (element.Value == 0) continue;
                        indexes[transposed ? i : element.Index].Add(transposed ? element.Index : i);
                        values[transposed ? i : element.Index].Add(element.Value);
                    }
            return SparseCompressedColumnMatrix<double>.FromColumns(transposed ? columns : list.Count, indexes, values);
        }

        /// <summary>Gets the largest amount by which the values lie outside the constraint bounds.</summary>
        public double GetMaxViolation(Vector<double> values)
        {
            double max = 0;
            for (int i = 0; i < list.Count; i++)
                max = Math.Max(max, Math.Max(list[i].LowerBound - values[i], values[i] - list[i].UpperBound));
            return max;
        }

        public IEnumerator<Constraint> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }
}
