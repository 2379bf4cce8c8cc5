/*
 * Holds a minimization linear program in which every constraint row gets a slack column after the
 * decision variables, so that A·x + s = 0 with slack bounds equal to the negated constraint
 * bounds. It is built either from a LinearProgram or from raw arrays. The constraint matrix may be
 * held by columns, by rows (transposed), or both, and the accessors transpose on demand. Derived
 * problems are produced from it: a minimum-change problem around a point, a problem with unit-cost
 * columns for the finite constraint bounds, and branch problems that tighten one integer bound.
 * Row and column vectors are cached until the clearing method resets the column-side data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme
{
    // Internal representation of a linear program with bounded decision variables.
    // Each constraint row is represented by an additional variable whose bounds
    // are the negated bounds of the constraint.
    //
    //                         minimize cx
    //
    internal partial class FBB
    {
        /// <summary>
        /// Copied from the program's constantCostCorrection and kept apart from the cost vector.
        /// </summary>
        internal double objectiveConstant;

        /// <summary>
        /// These arrays have one entry per decision variable followed by one per constraint row, so
        /// entry columnCount + i belongs to the slack of row i.
        /// </summary>
        internal double[] cost;
        internal double[] lowerBounds;
        internal double[] upperBounds;
        /// <summary>
        /// Set to 1 by every constructor.
        /// </summary>
        internal double objectiveScale;

        /// <summary>
        /// Built over lowerBounds and upperBounds starting at offset columnCount with stride 1, so
        /// slack i lines up with array entry columnCount + i.
        /// </summary>
        internal DenseVector<double> slackLowerBounds;
        internal DenseVector<double> slackUpperBounds;

        /// <summary>
        /// Either orientation may be null at first; the accessors and V(x, ...) build the missing
        /// one by transposing the other.
        /// </summary>
        internal SparseCompressedColumnMatrix<double> constraintMatrix;
        internal SparseCompressedColumnMatrix<double> transposedConstraintMatrix;

        /// <summary>
        /// Lazily built caches: rowVectors comes from Z() and columnVectors from ezz(). Only
        /// columnVectors is reset by V().
        /// </summary>
        internal Vector<double>[] rowVectors;
        internal Vector<double>[] columnVectors;

        internal DenseVector<double> solution;
        internal DenseVector<double> constraintValues;

        int rowCount;
        int columnCount;
        /// <summary>
        /// Recorded only by the LinearProgram constructor.
        /// </summary>
        int initialRowCount;
        int initialColumnCount;

        /// <summary>
        /// Relative tolerance used by fab; it is scaled by 1 + |value|.
        /// </summary>
        const double RoundingTolerance = 1e-07;

        /// <summary>
        /// Starts as a shared static empty list; the LinearProgram constructor swaps in a fresh
        /// list before the first Add, so the shared instance is never filled.
        /// </summary>
        internal List<int> integerVariables = emptyIntegerVariables;
        /// <summary>
        /// Serializes the branching method V(int, bool), which reads the solution and clones this
        /// object.
        /// </summary>
        object syncRoot = new object();
        static List<int> emptyIntegerVariables = new List<int>(0);

        /// <summary>
        /// Wraps the current list on every call, so callers cannot change the indices through it.
        /// </summary>
        public ReadOnlyCollection<int> IntegerVariables { get { return new ReadOnlyCollection<int>(integerVariables); } }

        public int get_V() => rowCount;

        public int get_Z() => columnCount;

        /// <summary>
        /// Takes c, l and u as given; their length must be vars + rows, because the slack vectors
        /// start at offset vars.
        /// </summary>
        internal FBB(int rows, int vars, double[] c, double[] l, double[] u)
        {
            objectiveScale = 1;

            rowCount = rows;
            columnCount = vars;
            cost = c;
            lowerBounds = l;
            upperBounds = u;

            slackLowerBounds = Vector.Create<double>(rows, l, vars, 1, ArrayMutability.Immutable);
            slackUpperBounds = Vector.Create<double>(rows, u, vars, 1, ArrayMutability.Immutable);

            solution = Vector.Create<double>(vars + rows);
            constraintValues = Vector.Create<double>(rows);
        }

        // Converts a linear programming problem into its internal representation.
        // The decision variables keep their positions; every constraint adds a
        // variable after them whose bounds are the negated constraint bounds.
        // Integer variables get their bounds rounded inward, and a maximization
        // problem has its objective coefficients negated.
        //
        internal FBB(LinearProgram linearProgram)
        {
            objectiveScale = 1;

            // Initialize variables from linear program
            objectiveConstant = linearProgram.constantCostCorrection;
            // The variable and constraint counts become the column and row counts.
            rowCount = linearProgram.Constraints.Count;
            columnCount = linearProgram.Variables.Count;

            initialRowCount = rowCount;
            initialColumnCount = columnCount;

            // The cost and bound arrays hold the structural columns plus one slack per row.
            var vars = rowCount + columnCount; // total number of decision variables

            cost = new double[vars];
            upperBounds = new double[vars];
            lowerBounds = new double[vars];

            // With no rows, empty slack vectors are created instead of views at offset
            // columnCount.
            if (rowCount == 0)
            {
                slackLowerBounds = Vector.Create<double>(0);
                slackUpperBounds = Vector.Create<double>(0);
            }
            else
            {
                slackLowerBounds = Vector.Create<double>(rowCount, lowerBounds, columnCount, 1, ArrayMutability.MutableStructure);
                slackUpperBounds = Vector.Create<double>(rowCount, upperBounds, columnCount, 1, ArrayMutability.MutableStructure);
            }

            // Depending on Constraints.JB, only one orientation of the matrix is stored; the other
            // is derived when first needed.
            if (linearProgram.Constraints.JB)
            {
                transposedConstraintMatrix = linearProgram.Constraints.eyt();
            }
            else
            {
                constraintMatrix = (SparseCompressedColumnMatrix<double>)linearProgram.Constraints.eys();
            }

            foreach (var decisionVariable in linearProgram.Variables.Values)
            {
                var linearProgramVariable = decisionVariable as LinearProgramVariable;

                int column = decisionVariable.Position;
                // Variables that are not LinearProgramVariable instances get zero cost.
                cost[column] = linearProgramVariable == null ? 0.0 : linearProgramVariable.Cost;
                lowerBounds[column] = decisionVariable.LowerBound;
                upperBounds[column] = decisionVariable.UpperBound;

                if (decisionVariable.IsInteger)
                {
                    // Replaces the shared empty list on the first integer variable, so that it is
                    // not modified.
                    if (integerVariables.Count == 0)
                        integerVariables = new List<int>(1);

                    integerVariables.Add(column);
                    // Rounds the bounds inward, because an integer variable cannot take fractional
                    // bound values. For example, [0.5, 3.7] becomes [1, 3].
                    lowerBounds[column] = Math.Ceiling(lowerBounds[column]);
                    upperBounds[column] = Math.Floor(upperBounds[column]);
                }
            }

            // A maximum is turned into a minimum by negating every cost. The slack entries are
            // zero and unaffected.
            if (linearProgram.ExtremumType == ExtremumType.Maximum)
            {
                for (int i = 0; i < cost.Length; i++)
                {
                    cost[i] *= -1;
                }
            }

            foreach (var constraint in linearProgram.Constraints)
            {
                int row = constraint.Position;

                // With A·x + s = 0, a constraint l ≤ a·x ≤ u gives s in [-u, -l]. For example, 2 ≤
                // a·x ≤ 5 gives slack bounds [-5, -2].
                slackLowerBounds[row] = -constraint.UpperBound;
                slackUpperBounds[row] = -constraint.LowerBound;
            }

            // The solution has room for every structural and slack column.
            solution = Vector.Create<double>(columnCount + rowCount);
            constraintValues = Vector.Create<double>(rowCount);
        }

        // Builds an auxiliary linear program around the point x, using the
        // constraint rows in the order in which they are enumerated.
        //
        public FBB V(Vector<double> x, IEnumerable<int> orderedByDegradation)
        {
            // A value of -1 marks rows that are left out. Listed rows get consecutive indices in
            // enumeration order.
            var mapping = new int[rowCount];
            for (int i = 0; i < mapping.Length; i++) mapping[i] = -1;

            int counter = 0;

            // A duplicated index keeps its last position but still advances counter, so one row
            // slot stays empty.
            foreach (var index in orderedByDegradation)
                mapping[index] = counter++;

            int internalColumns = counter;

            // The column form is needed below to walk the matrix by columns.
            if (constraintMatrix == null)
                constraintMatrix = (SparseCompressedColumnMatrix<double>)transposedConstraintMatrix.Transpose();

            // Ax shifts the slack bounds below, so the new problem is expressed in the change d
            // from x.
            var ax = constraintMatrix * x;

            // The columns are j for p_j and columnCount + j for q_j, where d = p - q. The rows are
            // the selected constraints followed by one row per variable. The capacity covers two
            // copies of A plus the two identity blocks.
            var result = Matrix.CreateSparse<double>(internalColumns + columnCount, 2 * columnCount, 2 * columnCount + 2 * constraintMatrix.NonzeroCount);

            var objectiveCoefficients = new double[internalColumns + 3 * columnCount];
            var upper = new double[internalColumns + 3 * columnCount];
            var lower = new double[internalColumns + 3 * columnCount];

            // Unit cost on p and q makes the objective the sum of |d_j| when p and q are not both
            // positive.
            for (int i = 0; i < 2 * columnCount; i++)
                objectiveCoefficients[i] = 1;

            result.SG();

            int column = 0;

            // First pass: column j copies A's entries for the selected rows, placed at their
            // mapped row index.
            foreach (var colVector in constraintMatrix.Columns)
            {
                LJB<double> col = (LJB<double>)colVector;

                NJB<double> data = col.RF();

                for (int i = data.Z; i < data.AB; i++)
                {
                    int row_ = mapping[data.O[i]];

                    if (row_ >= 0)
                        result.InsertEntry(data.Values[i], row_, column);
                }

                // Adds +p_j to the row of variable j, at index internalColumns + j.
                result.InsertEntry(1, internalColumns + column, column);

                column++;
            }

            // Second pass: column counts on from columnCount, and the same entries are negated to
            // form -q_j.
            foreach (var colVector in constraintMatrix.Columns)
            {
                LJB<double> col = (LJB<double>)colVector;

                NJB<double> data = col.RF();

                for (int i = data.Z; i < data.AB; i++)
                {
                    int row_ = mapping[data.O[i]];

                    if (row_ >= 0)
                        result.InsertEntry(-data.Values[i], row_, column);
                }

                // Because column now starts at columnCount, this lands on row internalColumns + j,
                // the same row as +p_j.
                result.InsertEntry(-1, internalColumns + column - columnCount, column);

                column++;
            }

            // The p and q columns keep lower bound 0 and have no upper bound.
            for (int i = 0; i < 2 * columnCount; i++)
                upper[i] = double.PositiveInfinity;

            for (int i = 0; i < rowCount; i++)
            {
                int br = mapping[i];

                if (br >= 0)
                {
                    // The original slack bounds [-u, -l] are shifted by a·x, which makes a·(x + d)
                    // lie in [l, u].
                    lower[2 * columnCount + br] = lowerBounds[columnCount + i] + ax[i];
                    upper[2 * columnCount + br] = upperBounds[columnCount + i] + ax[i];
                }
            }

            // The variable row's slack must equal -d_j and lies in [x_j - u_j, x_j - l_j], which
            // keeps x + d within the original variable bounds.
            for (int i = 0; i < columnCount; i++)
            {
                lower[2 * columnCount + internalColumns + i] = -upperBounds[i] + x[i];
                upper[2 * columnCount + internalColumns + i] = -lowerBounds[i] + x[i];
            }

            // Yields internalColumns + columnCount rows and 2·columnCount variables. For example,
            // columnCount = 2 and one selected row give a 3×4 matrix and bound arrays of length 7.
            FBB result2 = new FBB(result.RowCount, result.ColumnCount, objectiveCoefficients, lower, upper);

            result2.constraintMatrix = result;
            return result2;
        }

        // Builds a problem in which every finite constraint bound gets an additional
        // nonnegative variable with unit cost, added as a unit column (negated for
        // finite lower bounds) to a copy of the constraint matrix.
        public virtual FBB O()
        {
            // sev1 collects rows with a finite lower bound and sev2 rows with a finite upper
            // bound. A row can be in both.
            var sev1 = new List<int>();
            var sev2 = new List<int>();

            for (int i = 0; i < rowCount; i++)
            {
                if (Elementary.IsFinite(Z(i)))
                    sev1.Add(i);

                if (Elementary.IsFinite(V(i)))
                    sev2.Add(i);
            }

            // The layout is: original columns, then the sev1 and sev2 columns, then the row
            // slacks.
            var columns = rowCount + columnCount + sev1.Count + sev2.Count;

            var lower = new double[columns];
            Array.Copy(lowerBounds, lower, columnCount);
            // The slack bounds are moved past the new columns, to the offset where the constructor
            // below builds its slack vectors.
            Array.Copy(lowerBounds, columnCount, lower, columnCount + sev1.Count + sev2.Count, rowCount);

            var upper = new double[columns];
            Array.Copy(upperBounds, upper, columnCount);
            Array.Copy(upperBounds, columnCount, upper, columnCount + sev1.Count + sev2.Count, rowCount);
            // The new columns are nonnegative and unbounded above (lower stays 0). They are the
            // only ones with nonzero cost.
            for (int i = columnCount; i < columnCount + sev1.Count + sev2.Count; i++)
                upper[i] = double.PositiveInfinity;

            var c2 = new double[columns];
            for (int i = columnCount; i < columnCount + sev1.Count + sev2.Count; i++)
                c2[i] = 1;

            // Passing columnCount + sev1.Count + sev2.Count as the variable count makes the slack
            // offset match the copied bounds.
            FBB linearProgAnalysis = new FBB(rowCount, columnCount + sev1.Count + sev2.Count, c2, lower, upper);

            SparseCompressedColumnMatrix<double> matrix;

            // Either a fresh transpose or a clone is used, so appending columns never changes this
            // object's matrix.
            if (constraintMatrix == null)
                matrix = (SparseCompressedColumnMatrix<double>)transposedConstraintMatrix.Transpose();
            else
                matrix = (SparseCompressedColumnMatrix<double>)constraintMatrix.Clone();

            IResizableMatrix<double> result = matrix;

            // Each sev1 row gets -e_i and each sev2 row gets +e_i, in the same order as the cost
            // and bound entries.
            for (int i = 0; i < sev1.Count; i++)
            {
                result.AppendColumn(Vector.CreateSparseUnitVector<double>(rowCount, sev1[i], ArrayMutability.MutableValues).MultiplyInPlace(-1));
            }

            for (int i = 0; i < sev2.Count; i++)
            {
                result.AppendColumn(Vector.CreateSparseUnitVector<double>(rowCount, sev2[i], ArrayMutability.Immutable));
            }

            linearProgAnalysis.constraintMatrix = matrix;

            return linearProgAnalysis;
        }

        /// <summary>
        /// Drops the column-side matrix and vectors. Later calls rebuild them from
        /// transposedConstraintMatrix, which must then be set.
        /// </summary>
        internal void V()
        {
            constraintMatrix = null;
            columnVectors = null;
        }

        // Creates a new linear programming problem by raising the lower bound (isUpper = True)
        // or lowering the upper bound (isUpper = False) of a specific decision variable to the
        // nearest integer of its current value.
        internal FBB V(int decisionVarIndex, bool isUpper)
        {
            // The lock keeps the read of solution and the clone consistent when branches are
            // created concurrently.
            lock (syncRoot)
            {
                FBB newLinProgram;
                if (isUpper)
                {
                    // For example, a value of 2.4 gives lower bound 3 here and upper bound 2 in
                    // the other branch. A value that is already an integer keeps that value in
                    // both branches.
                    double newLowerBound = Math.Ceiling(solution[decisionVarIndex]);
                    if (newLowerBound > upperBounds[decisionVarIndex])
                    {
                        // Returns null when the tightened bound crosses the opposite bound, which
                        // makes the branch empty.
                        return null;
                    }

                    // MemberwiseClone shares every field, so only the bound array being changed is
                    // cloned before it is written.
                    newLinProgram = (FBB)MemberwiseClone();
                    newLinProgram.lowerBounds = (double[])newLinProgram.lowerBounds.Clone();
                    newLinProgram.lowerBounds[decisionVarIndex] = newLowerBound;
                }
                else
                {
                    double newUpperBound = Math.Floor(solution[decisionVarIndex]);
                    if (newUpperBound < lowerBounds[decisionVarIndex])
                    {
                        return null;
                    }

                    newLinProgram = (FBB)MemberwiseClone();
                    newLinProgram.upperBounds = (double[])newLinProgram.upperBounds.Clone();
                    newLinProgram.upperBounds[decisionVarIndex] = newUpperBound;
                }

                // The branch's solution is set from ToDenseVector of the current solution.
                newLinProgram.solution = solution.ToDenseVector();
                return newLinProgram;
            }
        }

        // Gets the upper bound of the constraint with index K
        internal double V(int K)
        {
            // Slack bounds are negated constraint bounds, so negating the slack lower bound gives
            // the constraint's upper bound.
            return -slackLowerBounds[K];
        }

        // Gets the lower bound of the constraint with index K
        internal double Z(int K)
        {
            return -slackUpperBounds[K];
        }

        // Initializes the problem from matrix data. The dimensions of the
        // supplied objects must be consistent.
        internal void V(SparseCompressedColumnMatrix<double> A, double[] c, double[] l, double[] u)
        {
            // A must be RowCount × ColumnCount, and c, l and u must have ColumnCount + RowCount
            // entries. The slack views start at ColumnCount.
            constraintMatrix = A;

            rowCount = A.RowCount;
            columnCount = A.ColumnCount;

            cost = c;
            lowerBounds = l;
            upperBounds = u;

            slackLowerBounds = Vector.Create<double>(rowCount, l, columnCount, 1, ArrayMutability.MutableStructure);
            slackUpperBounds = Vector.Create<double>(rowCount, u, columnCount, 1, ArrayMutability.MutableStructure);

            solution = Vector.Create<double>(columnCount + rowCount);
            constraintValues = Vector.Create<double>(rowCount);

            // Compacts the stored matrix after all fields are set.
            constraintMatrix.Compact();
        }

        /// <summary>
        /// Returns the columns of [A I]: the structural columns of A, then one unit vector per row
        /// for its slack. The result is built once and cached.
        /// </summary>
        public Vector<double>[] ezz()
        {
            if (columnVectors == null)
            {
                if (constraintMatrix == null)
                {
                    constraintMatrix = (SparseCompressedColumnMatrix<double>)transposedConstraintMatrix.Transpose();
                }

                int n = rowCount;
                int n2 = columnCount;
                columnVectors = new Vector<double>[n2 + n];

                for (int i = 0; i < n2; i++)
                {
                    columnVectors[i] = constraintMatrix.GetColumn(i);
                }

                for (int j = 0; j < n; j++)
                {
                    columnVectors[n2 + j] = Vector.CreateSparseUnitVector<double>(n, j, ArrayMutability.Immutable);
                }
            }

            return columnVectors;
        }

        /// <summary>
        /// Returns the constraint rows as columns of the transposed matrix, creating that transpose
        /// if needed. The result is cached and not cleared by V().
        /// </summary>
        public Vector<double>[] Z()
        {
            if (rowVectors == null)
            {
                int n = rowCount;

                if (transposedConstraintMatrix == null)
                {
                    transposedConstraintMatrix = (SparseCompressedColumnMatrix<double>)constraintMatrix.Transpose();
                }

                rowVectors = new Vector<double>[n];
                for (int i = 0; i < n; i++)
                {
                    rowVectors[i] = transposedConstraintMatrix.GetColumn(i);
                }
            }

            return rowVectors;
        }

        /// <summary>
        /// Converts each row vector from Z() through an LJB cast and its RF result.
        /// </summary>
        public NJB<double>[] faa()
        {
            return Array.ConvertAll(Z(), row => ((LJB<double>)row).RF());
        }

        // Rounds integer variables whose values lie within a small tolerance of an integer.
        internal void fab()
        {
            // Only the indices in integerVariables are checked. Continuous values are left
            // unchanged.
            foreach (var index in integerVariables)
            {
                var value = solution[index];
                // Distance to the nearest integer. For 2.99999995 this is 5e-8, below 1e-7 × (1 +
                // 2.99999995) ≈ 4e-7, so the value rounds to 3.
                var rounding = Math.Min(value - Math.Floor(value), Math.Ceiling(value) - value);
                // For 1000.0002 the distance is 2e-4, which exceeds about 1.0e-4, so the value is
                // kept.
                if (rounding < RoundingTolerance * (1 + Math.Abs(value)))
                {
                    solution[index] = Math.Round(solution[index]);
                }
            }
        }
    }
}
