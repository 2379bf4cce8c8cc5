using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Sparse;
using Extreme.Mathematics.Optimization.LinearProgramming.Implementation;

namespace Extreme.Mathematics.Optimization.LinearProgramming {
	/// <summary>
	/// Represents a linear programming problem, including objective, constraints and bounds.
	/// </summary>
	public class LinearProgram {
		#region Variables

		// Name of the linear program
		string name;
		// Status of the last solution found, or Unknown
		LinearProgramStatus status;

		// Name of the objective row
		string objectiveRowName;

		// Coefficients as sparse matrix
		internal SparseCompressedColumnMatrix coefficients;
		// Constant term in objective
		internal double constant;
		// Type of extremum
		internal ExtremumType extremumType;

		// Constraints
		LinearProgramConstraintCollection constraints;
		LinearProgramVariableCollection variables;

		// Preprocessing steps to perform
		Stack<PreprocessingStep> preprocessingSteps = new Stack<PreprocessingStep>();

		// Solution values
		GeneralVector primalSolution;
		GeneralVector dualSolution;

		// Solver
		RevisedSimplexSolver solver;

		// Comparison tolerance
		double tolerance = 1e-12;

		#endregion

		#region Setup

		void CreateCoefficientMatrix(Matrix constraints) {
			this.coefficients = SparseCompressedColumnMatrix.FromMatrix(constraints);
		}

		// Set up variables
		void CreateVariables(Vector objective, Vector variableLowerBounds, Vector variableUpperBounds) {
			variables = new LinearProgramVariableCollection(coefficients);
			for (int i = 0; i < objective.Length; i++) {
				// Default names are one-based, so column 0 becomes "x1".
				var newVariable = new LinearProgramVariable("x" + (i + 1).ToString(CultureInfo.CurrentCulture));
				newVariable.Cost = objective[i];
				variables.Add(newVariable, false);
				if (variableLowerBounds != null) {
					newVariable.LowerBound = variableLowerBounds[i];
				}
				if (variableUpperBounds != null) {
					newVariable.UpperBound = variableUpperBounds[i];
				}
			}

		}

		// Set up constraints
		void CreateConstraints(Vector rightHandSides, int equalities) {
			constraints = new LinearProgramConstraintCollection(coefficients);
			for (int i = 0; i < equalities; i++) {
				var newConstraint = new LinearProgramConstraint("EC" + (i + 1).ToString(CultureInfo.CurrentCulture), rightHandSides[i], rightHandSides[i]);
				constraints.Add(newConstraint, false);
			}
			for (int i = equalities; i < rightHandSides.Length; i++) {
				var newConstraint = new LinearProgramConstraint("LC" + (i + 1).ToString(CultureInfo.CurrentCulture), Double.NegativeInfinity, rightHandSides[i]);
				constraints.Add(newConstraint, false);
			}
		}


		// Set up constraints
		void CreateConstraints(Vector lowerBounds, Vector upperBounds) {
			constraints = new LinearProgramConstraintCollection(coefficients);
			for (int i = 0; i < upperBounds.Length; i++) {
				// A null lower-bound vector makes every constraint one-sided, bounded only from
				// above.
				double lowerBound = (lowerBounds == null) ? Double.NegativeInfinity : lowerBounds[i];
				double upperBound = upperBounds[i];
				var newConstraint = new LinearProgramConstraint("C" + (i + 1).ToString(CultureInfo.CurrentCulture), lowerBound, upperBound);
				constraints.Add(newConstraint, false);
			}
		}

		#endregion

		private static void ValidateParameters(Vector objective, Matrix constraints, Vector rightHandSides) {
			if (constraints == null) ThrowException.ArgumentNull("constraints");
			if (rightHandSides == null) ThrowException.ArgumentNull("rightHandSides");
			if (objective == null) ThrowException.ArgumentNull("objective");
			if (constraints.RowCount != rightHandSides.Length)
				throw new DimensionMismatchException(DimensionType.Row,
					"constraints", DimensionType.Length, "rightHandSides");
			if (constraints.ColumnCount != objective.Length)
				throw new DimensionMismatchException(DimensionType.Column,
					"constraints", DimensionType.Length, "objective");
		}


		#region Public API

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearProgram"/> class.
		/// </summary>
		public LinearProgram() {
			// Starts as an empty zero-by-zero matrix; rows and columns grow as constraints and
			// variables are added.
			coefficients = new SparseCompressedColumnMatrix(0, 0, 20);
			constraints = new LinearProgramConstraintCollection(coefficients);
			variables = new LinearProgramVariableCollection(coefficients);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearProgram"/> class,
		/// using the specified objective, constraints and right-hand sides.
		/// </summary>
		/// <param name="objective"></param>
		/// <param name="constraints"></param>
		/// <param name="rightHandSides"></param>
		/// <remarks>This constructor assumes that all constraints are less than or
		/// equal.</remarks>
		/// <exception cref="ArgumentNullException"><paramref name="objective"/> is
		/// <see langword="null"/>.-or-<paramref name="constraints"/> is
		/// <see langword="null"/>.-or-<paramref name="rightHandSides"/> is
		/// <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="objective"/> is empty.-or-
		/// <paramref name="constraints"/> is empty.-or-
		/// <paramref name="rightHandSides"/> is empty.-or-
		/// The number of rows in <paramref name="constraints"/> is not equal to
		/// the size of <paramref name="rightHandSides"/>.-or-
		/// The number of columns in <paramref name="constraints"/> is not equal to
		/// the size of <paramref name="objective"/>.
		/// </exception>
		public LinearProgram(Vector objective, Matrix constraints, Vector rightHandSides)
			: this(objective, constraints, rightHandSides, 0) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearProgram"/> class,
		/// using the specified objective, constraints and right-hand sides.
		/// </summary>
		/// <param name="objective"></param>
		/// <param name="constraints"></param>
		/// <param name="rightHandSides"></param>
		/// <param name="equalities"></param>
		/// <remarks>The first <paramref name="equalities"/> constraints will be considered
		/// to be equalities, the rest to be less than or 
		/// equal.</remarks>
		/// <exception cref="ArgumentNullException"><paramref name="objective"/> is
		/// <see langword="null"/>.-or-<paramref name="constraints"/> is
		/// <see langword="null"/>.-or-<paramref name="rightHandSides"/> is
		/// <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="objective"/> is empty.-or-
		/// <paramref name="constraints"/> is empty.-or-
		/// <paramref name="rightHandSides"/> is empty.-or-
		/// The number of rows in <paramref name="constraints"/> is not equal to
		/// the size of <paramref name="rightHandSides"/>.-or-
		/// The number of columns in <paramref name="constraints"/> is not equal to
		/// the size of <paramref name="objective"/>.
		/// </exception>
		public LinearProgram(Vector objective, Matrix constraints, Vector rightHandSides,
			int equalities) {

			ValidateParameters(objective, constraints, rightHandSides);

			// Zero means every constraint is an inequality; RowCount means every constraint is an
			// equality.
			if (equalities < 0 || equalities > constraints.RowCount) {
				ThrowException.ArgumentOutOfRange("equalities");
			}

			// The matrix must be built first, because both collections are constructed over it.
			CreateCoefficientMatrix(constraints);
			CreateConstraints(rightHandSides, equalities);
			CreateVariables(objective, null, null);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearProgram"/> class,
		/// using the specified objective, constraints and right-hand sides.
		/// </summary>
		/// <param name="objective"></param>
		/// <param name="constraints"></param>
		/// <param name="constraintLowerBounds"></param>
		/// <param name="constraintUpperBounds"></param>
		/// <param name="variableLowerBounds"></param>
		/// <param name="variableUpperBounds"></param>
		/// <exception cref="ArgumentNullException"><paramref name="objective"/> is
		/// <see langword="null"/>.-or-<paramref name="constraints"/> is
		/// <see langword="null"/>.-or-<paramref name="constraintUpperBounds"/> is
		/// <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="objective"/> is empty.-or-
		/// <paramref name="constraints"/> is empty.-or-
		/// <paramref name="constraintUpperBounds"/> is empty.-or-
		/// The number of rows in <paramref name="constraints"/> is not equal to
		/// the size of <paramref name="constraintUpperBounds"/>.-or-
		/// The number of columns in <paramref name="constraints"/> is not equal to
		/// the size of <paramref name="objective"/>.
		/// </exception>
		public LinearProgram(Vector objective, Matrix constraints,
			Vector constraintLowerBounds, Vector constraintUpperBounds,
			Vector variableLowerBounds, Vector variableUpperBounds) {
			// The upper bounds take the place of the right-hand sides, so they are required and
			// must match the row count; the other bound vectors may be null.
			ValidateParameters(objective, constraints, constraintUpperBounds);

			if (constraintLowerBounds != null &&
				constraintLowerBounds.Length != constraintUpperBounds.Length) {
				throw new DimensionMismatchException(DimensionType.Row,
					"constraints", DimensionType.Length, "constraintLowerBounds");
			}

			if (variableLowerBounds != null && variableLowerBounds.Length != constraints.ColumnCount) {
				throw new DimensionMismatchException(DimensionType.Column,
					"constraints", DimensionType.Length, "variableLowerBounds");
			}

			if (variableUpperBounds != null && variableUpperBounds.Length != constraints.ColumnCount) {
				throw new DimensionMismatchException(DimensionType.Column,
					"constraints", DimensionType.Length, "variableUpperBounds");
			}

			CreateCoefficientMatrix(constraints);
			CreateConstraints(constraintLowerBounds, constraintUpperBounds);
			CreateVariables(objective, variableLowerBounds, variableUpperBounds);
		}

		/// <summary>
		/// Gets or sets the name of this linear program.
		/// </summary>
		public string Name {
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets a collection of linear program constraints.
		/// </summary>
		public LinearProgramConstraintCollection Constraints {
			get { return constraints; }
		}

		/// <summary>
		/// Gets a collection of linear program variables.
		/// </summary>
		public LinearProgramVariableCollection Variables {
			get { return variables; }
		}

		private void EnsureVariables(int count) {
			if (variables.Count < count) {
				for (int i = variables.Count; i < count; i++) {
					// The search starts one past the position being filled, so filling position 2
					// first tries "x3"; if that name is taken by a user-named variable, the index
					// keeps rising until a free name is found.
					int index = i;
					string name;
					do {
						index++;
						name = 'x' + index.ToString(CultureInfo.CurrentCulture);
					} while (variables.ContainsName(name));
					variables.Add(new LinearProgramVariable(name), true);
				}
				// Constraint coefficient vectors are sized to the variable count, so they must be
				// lengthened after any new variables are added, before coefficients are written
				// into them.
				constraints.UpdateCoefficientVectorLengths();
			}
		}

		/// <summary>
		/// Generated names take the lowest unused index, so gaps left by user-chosen names are
		/// filled first.
		/// </summary>
		private string GetNewConstraintName() {
			string name;
			int index = 0;
			do {
				index++;
				name = 'y' + index.ToString(CultureInfo.CurrentCulture);
			} while (constraints.ContainsName(name));
			return name;
		}

		/// <summary>
		/// Adds a constraint to this linear program, giving the coefficients as a (sparse)
		/// vector and generating a new name for the constraint.
		/// </summary>
		/// <param name="coefficients"></param>
		/// <param name="constraintType"></param>
		/// <param name="rightHandSide"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"><paramref name="coefficients"/> is
		/// <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="coefficients"/> is empty.</exception>
		public LinearProgramConstraint AddConstraint(Vector coefficients,
			LinearProgramConstraintType constraintType, double rightHandSide) {
			return AddConstraint(null, coefficients, constraintType, rightHandSide);
		}

		/// <summary>
		/// Adds a constraints to this linear program, giving the coefficients as a (sparse)
		/// vector.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="coefficients"></param>
		/// <param name="constraintType"></param>
		/// <param name="rightHandSide"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"><paramref name="coefficients"/> is
		/// <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="coefficients"/> is empty.</exception>
		public LinearProgramConstraint AddConstraint(string name, Vector coefficients,
			LinearProgramConstraintType constraintType, double rightHandSide) {
			if (coefficients == null) ThrowException.ArgumentNull("coefficients");

			if (name == null) {
				name = GetNewConstraintName();
			} else {
				if (constraints.ContainsName(name)) {
					throw ConstraintNameExistsException(name);
				}
			}

			var constraint = new LinearProgramConstraint(name, constraintType, rightHandSide);

			// Variables are created before the constraint is added, so that the constraint's
			// coefficient vector is long enough for every entry written below.
			EnsureVariables(coefficients.Length);

			constraints.Add(constraint, true);
			// Adding a row means every variable's column vector needs one more slot, so this must
			// run before the loop below writes coefficients.
			variables.UpdateCoefficientVectorLengths();

			for (int i = 0; i < coefficients.Length; i++) {
				// Zero entries are skipped so that the sparse storage does not gain explicit
				// zeros.
				if (coefficients[i] != 0) {
					constraint.coefficients[i] = coefficients[i];
				}
			}

			return constraint;
		}

		/// <summary>
		/// Adds a constraint to this linear program, giving the coefficients as an array
		/// </summary>
		/// <param name="coefficients"></param>
		/// <param name="constraintType"></param>
		/// <param name="rightHandSide"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"><paramref name="coefficients"/> is
		/// <see langword="null"/>.</exception>
		public LinearProgramConstraint AddConstraint(double[] coefficients,
			LinearProgramConstraintType constraintType, double rightHandSide) {
			return AddConstraint(null, coefficients, constraintType, rightHandSide);
		}

		/// <summary>
		/// Adds a constraint to this linear program, giving the coefficients as an array.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="coefficients"></param>
		/// <param name="constraintType"></param>
		/// <param name="rightHandSide"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"><paramref name="coefficients"/> is
		/// <see langword="null"/>.</exception>
		public LinearProgramConstraint AddConstraint(string name, double[] coefficients,
			LinearProgramConstraintType constraintType, double rightHandSide) {
			if (coefficients == null) ThrowException.ArgumentNull("coefficients");

			if (name == null) {
				name = GetNewConstraintName();
			} else if (constraints.ContainsName(name)) {
				throw ConstraintNameExistsException(name);
			}

			var constraint = new LinearProgramConstraint(name, constraintType, rightHandSide);

			EnsureVariables(coefficients.Length);

			constraints.Add(constraint, true);
			variables.UpdateCoefficientVectorLengths();

			for (int i = 0; i < coefficients.Length; i++) {
				if (coefficients[i] != 0) {
					constraint.coefficients[i] = coefficients[i];
				}
			}

			return constraint;
		}

		/// <summary>
		/// Adds a new constraint with all coefficients equal to zero.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="constraintType"></param>
		/// <param name="rightHandSide"></param>
		/// <returns></returns>
		public LinearProgramConstraint AddConstraint(string name,
			LinearProgramConstraintType constraintType, double rightHandSide) {
			// A null name is not replaced with a generated name here, unlike the overloads that
			// take coefficients.
			if (constraints.ContainsName(name)) {
				throw ConstraintNameExistsException(name);
			}
			var result = constraints.Add(name, constraintType, rightHandSide);
			variables.UpdateCoefficientVectorLengths();
			return result;
		}

		/// <summary>
		/// Adds a constraint with given name, coefficients and bounds.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="coefficients"></param>
		/// <param name="lowerBound"></param>
		/// <param name="upperBound"></param>
		/// <returns></returns>
		public LinearProgramConstraint AddConstraint(string name, Vector coefficients,
			double lowerBound, double upperBound) {
			if (coefficients == null) ThrowException.ArgumentNull("coefficients");
			if (constraints.ContainsName(name)) {
				throw ConstraintNameExistsException(name);
			}

			var constraint = constraints.Add(name, lowerBound, upperBound);
			variables.UpdateCoefficientVectorLengths();

			// This overload does not create missing variables, so a coefficient vector longer than
			// the current variable count relies on the coefficient storage to accept or reject the
			// extra indices.
			for (int i = 0; i < coefficients.Length; i++) {
				if (coefficients[i] != 0) {
					constraint.coefficients[i] = coefficients[i];
				}
			}

			return constraint;
		}

		/// <summary>
		/// Adds a constraint with given name and bounds to this linear program.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="lowerBound"></param>
		/// <param name="upperBound"></param>
		/// <returns></returns>
		public LinearProgramConstraint AddConstraint(string name,
			double lowerBound, double upperBound) {
			if (constraints.ContainsName(name)) {
				throw ConstraintNameExistsException(name);
			}

			var constraint = constraints.Add(name, lowerBound, upperBound);
			variables.UpdateCoefficientVectorLengths();

			return constraint;
		}

		/// <summary>
		/// Only the first name seen is kept, so later calls cannot change which row is treated as
		/// the objective.
		/// </summary>
		internal void SetObjectiveRowName(string name) {
			if (objectiveRowName == null)
				objectiveRowName = name;
		}

		/// <summary>
		/// Rows are matched by name; an unknown row name fails in the constraint collection's
		/// indexer.
		/// </summary>
		internal void SetRightHandSide(string rowName, double value) {
			if (rowName == objectiveRowName) {
				// Ignore values for the objective function
				return;
			}
			var constraint = constraints[rowName];
			constraint.SetRightHandSide(value);
		}

		private string GetNewVariableName() {
			string name;
			int index = 0;
			do {
				index++;
				name = 'x' + index.ToString(CultureInfo.CurrentCulture);
			} while (variables.ContainsName(name));
			return name;
		}

		/// <summary>
		/// Adds a variable with the specified name and cost to this linear program.
		/// </summary>
		/// <remarks>The new variable has a lower bound of zero (the default)
		/// and an upper bound of infinity.</remarks>
		/// <param name="name">The name of the new variable.</param>
		/// <param name="cost">The cost coefficient for the new variable.</param>
		/// <returns>The new linear program variable.</returns>
		public LinearProgramVariable AddVariable(string name, double cost) {
			return AddVariable(name, cost, 0, Double.PositiveInfinity);
		}

		/// <summary>
		/// Adds a variable with the specified name, cost, lower bound and upper bound
		/// to this linear program.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="cost"></param>
		/// <param name="lowerBound"></param>
		/// <param name="upperBound"></param>
		/// <returns>The new linear program variable.</returns>
		public LinearProgramVariable AddVariable(string name, double cost,
			double lowerBound, double upperBound) {
			if (name == null) {
				name = GetNewVariableName();
			} else if (variables.ContainsName(name)) {
				throw VariableNameExistsException(name);
			}

			var result = variables.Add(name, cost, lowerBound, upperBound);

			constraints.UpdateCoefficientVectorLengths();

			return result;
		}

		internal void AddCoefficient(string columnName, string rowName, double value) {
			LinearProgramVariable variable;
			// A column name seen for the first time creates a variable with zero cost and the
			// default bounds, so coefficients can arrive before their variable is declared.
			if (!variables.TryGetValue(columnName, out variable)) {
				variable = AddVariable(columnName, 0);
			}
			// The objective row sets the cost instead of adding a constraint coefficient; a
			// repeated objective entry overwrites the cost rather than accumulating.
			if (rowName == objectiveRowName) {
				variable.Cost = value;
			} else {
				var constraint = constraints[rowName];
				variable.AddCoefficient(constraint.position, value);
			}
		}

		/// <summary>
		/// Gets or sets the comparison tolerance.
		/// </summary>
		/// <remarks>This value will be used when comparing to zero during
		/// the solution process. If this linear program produces incorrect results,
		/// increasing this value may help.</remarks>
		/// <exception cref="ArgumentOutOfRangeException">The value is less than zero.</exception>
		public double Tolerance {
			get { return tolerance; }
			set {
				// Zero is accepted, making comparisons exact.
				if (value < 0) ThrowException.ArgumentOutOfRange("value");
				tolerance = value;
			}
		}

		/// <summary>
		/// Gets the value of the linear function at the solution point.
		/// </summary>
		/// <remarks>If <see cref="Solve"/> has not been called for this linear program,
		/// the return value is <see cref="Double.NaN"/>.</remarks>
		public double Extremum {
			get {
				if (solver == null)
					return Double.NaN;
				// The solver's z is returned with its sign flipped for maximization, which implies
				// the problem is handed to the solver as a minimization of the negated objective;
				// a maximum of 10 is held as a z of -10.
				if (extremumType != ExtremumType.Maximum)
					return solver.z;
				else
					return -solver.z;
			}
		}

		/// <summary>
		/// Gets the solution status of the latest solution calculation, or
		/// <see cref="LinearProgramStatus.Unknown"/> if the linear program has
		/// not been solved.
		/// </summary>
		public LinearProgramStatus Status {
			get {
				if (solver == null) return LinearProgramStatus.Unknown;
				return solver.Status;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating what type of extremum is to be calculated.
		/// </summary>
		public ExtremumType ExtremumType {
			get { return extremumType; }
			set { extremumType = value; }
		}

		/// <summary>
		/// Solves this instance.
		/// </summary>
		/// <returns></returns>
		public GeneralVector Solve() {
			// Once we have a solver, we return the same result.
			if (solver == null) {
				// Create internal representation
				var ip = new InternalLinearProgram(this);
				// Scale the problem
				var scaler = new Scaler(ip);
				// The scaler's undo step is pushed before solving so that, after the simplex run,
				// every preprocessing step is undone in reverse order of application; steps pushed
				// later must be undone first.
				preprocessingSteps.Push(scaler.Do());
				// Perform the simplex algorithm
				solver = new RevisedSimplexSolver(ip);
				// The status is kept in a field, but the Status property reads it from the solver,
				// so both agree only while the solver is not replaced.
				status = solver.Solve();

				// Perform postprocessing
				while (preprocessingSteps.Count > 0) {
					// Undo must run before the primal and dual solutions are read, otherwise they
					// would be expressed in the scaled problem rather than the one the caller
					// built.
					var step = preprocessingSteps.Pop();
					step.Undo();
				}

				primalSolution = solver.GetPrimalSolution();
				dualSolution = solver.GetDualSolution();

				// Copy solution to variable objects
				for (int i = 0; i < primalSolution.Length; i++) {
					// Values are copied by position, so this relies on the variable collection
					// being in the same order as the columns of the internal representation.
					Variables[i].value = primalSolution[i];
				}
			}
			return primalSolution;
		}

		/// <summary>
		/// Gets the solution of a linear program that has already been solved.
		/// </summary>
		/// <returns></returns>
		public GeneralVector GetSolution() {
			// Results exist only after Solve has created a solver; before that this throws rather
			// than returning null.
			if (solver == null) {
				ThrowException.InvalidOperation("The linear program has not been solved.");
			}
			return primalSolution;
		}

		/// <summary>
		/// Gets the dual solution of a linear program that has already been solved.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="UnboundedSolutionException">The linear program does
		/// not have a dual solution because it is unbounded.</exception>
		public GeneralVector GetDualSolution() {
			if (solver == null) {
				ThrowException.InvalidOperation("The linear program has not been solved.");
			}

			// The dual solution is fetched lazily if it was not computed during Solve.
			if (dualSolution == null) {
				dualSolution = solver.GetDualSolution();
			}
			return dualSolution;
		}

		private static ArgumentException ConstraintNameExistsException(string name) {
			return new ArgumentException(String.Format(CultureInfo.CurrentCulture,
				Resources.GetString("lpConstraintNameExists"), name));
		}

		private static ArgumentException VariableNameExistsException(string name) {
			return new ArgumentException(String.Format(CultureInfo.CurrentCulture,
				Resources.GetString("lpVariableNameExists"), name));
		}

		#endregion
	}
}
