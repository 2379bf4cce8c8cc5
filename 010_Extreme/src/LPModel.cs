/*
 * Holds a linear program indexed by position: structural variables fill 0..columnCount-1 and each
 * constraint's slack sits at columnCount+row, so cost and bound arrays have length
 * columnCount+rowCount. Slack bounds are the negated constraint bounds, which RowLowerBound and
 * RowUpperBound negate back. The matrix is kept with one column per variable in SparseA, one
 * column per constraint in SparseB, or both. A missing one is made by transposing the other when
 * first needed, and the vectors built from them are cached. The Create overloads build auxiliary
 * models, and SetBound clones the model with one tightened integer bound.
 */
namespace Extreme
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    using Extreme.Mathematics.Optimization;

    /// <summary>
    /// The data of a linear program in the form used by the simplex solvers.
    /// </summary>
    internal class LPModel
    {
        /// <summary>
        /// Constant term carried over from the program's objective.
        /// </summary>
        internal double offset;
        /// <summary>
        /// Cost, lower and upper arrays all follow the position layout: structural entries first,
        /// then one slack entry per row.
        /// </summary>
        internal double[] costs;
        internal double[] lowerBounds;
        internal double[] upperBounds;
        internal double scale;
        internal DenseVector<double> slackLowerBounds;
        internal DenseVector<double> slackUpperBounds;
        internal SparseCompressedColumnMatrix<double> SparseA;
        internal SparseCompressedColumnMatrix<double> SparseB; // This can be null
        /// <summary>
        /// Caches filled by GetRows and GetColumns; later changes to the matrices are not reflected
        /// until they are reset.
        /// </summary>
        internal Vector<double>[] rows;
        internal Vector<double>[] columns;

        /// <summary>
        /// Holds values for all columnCount+rowCount positions; SetBound and RoundTheIntegerValues
        /// read it.
        /// </summary>
        internal DenseVector<double> solution;
        internal DenseVector<double> rowValues;

        private int rowCount;
        private int columnCount;
        private int originalRowCount;
        private int originalColumnCount;

        private const double eps_one = 1.0e-7;
        /// <summary>
        /// Starts as the shared static empty list and is replaced by a new list when the first
        /// integer variable appears, so the static list itself is never added to.
        /// </summary>
        internal List<int> intVars = emptyIntList;
        /// <summary>
        /// MemberwiseClone copies this reference, so models made by SetBound share one lock with
        /// their parent.
        /// </summary>
        private object thisLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="LPModel"/> class.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="costs">The costs.</param>
        /// <param name="lowerBounds">The lower bounds.</param>
        /// <param name="upperBounds">The upper bounds.</param>
        internal LPModel(int rowCount, int columnCount, double[] costs, double[] lowerBounds, double[] upperBounds)
        {
            scale = 1.0;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            this.costs = costs;
            this.lowerBounds = lowerBounds;
            this.upperBounds = upperBounds;
            // Each slack vector covers rowCount entries of the bound array starting at offset
            // columnCount, the region where slack bounds live.
            slackLowerBounds = Vector.Create(rowCount, lowerBounds, columnCount, 1, ArrayMutability.Immutable);
            slackUpperBounds = Vector.Create(rowCount, upperBounds, columnCount, 1, ArrayMutability.Immutable);
            solution = Vector.Create<double>(columnCount + rowCount);
            rowValues = Vector.Create<double>(rowCount);
        }

        internal LPModel(LinearProgram program)
        {
            scale = 1.0;
            offset = program.Offset;
            rowCount = program.Constraints.Count;
            columnCount = program.Variables.Count;
            originalRowCount = rowCount;
            originalColumnCount = columnCount;
            var n = rowCount + columnCount;
            // Sized for structural variables plus one slack per constraint; slack costs stay zero.
            costs = new double[n];
            upperBounds = new double[n];
            lowerBounds = new double[n];

            if (rowCount == 0)
            {
                slackLowerBounds = Vector.Create<double>(0);
                slackUpperBounds = Vector.Create<double>(0);
            }
            else
            {
                slackLowerBounds = Vector.Create(rowCount, lowerBounds, columnCount, 1, ArrayMutability.MutableStructure);
                slackUpperBounds = Vector.Create(rowCount, upperBounds, columnCount, 1, ArrayMutability.MutableStructure);
            }

            if (program.Constraints.IsSparse)
            {
                // Sparse constraint data is stored one column per constraint, and SparseA is
                // derived later by transposing.
                SparseB = program.Constraints.ToSparseColumnMatrix();
            }
            else
            {
                SparseA = (SparseCompressedColumnMatrix<double>)program.Constraints.ToSparseCompressedColumnMatrix();
            }

            foreach (var variable in program.Variables.Values)
            {
                var lpVariable = variable as LinearProgramVariable;
                int position = variable.Position;
                // Variables that are not LinearProgramVariable get cost 0.
                costs[position] = lpVariable == null ? 0 : lpVariable.Cost;
                lowerBounds[position] = variable.LowerBound;
                upperBounds[position] = variable.UpperBound;
                if (variable.IsInteger)
                {
                    if (intVars.Count == 0)
                    {
                        intVars = new List<int>(1);
                    }
                    intVars.Add(position);
                    // Integer bounds are rounded inward, so [0.5, 3.7] becomes [1, 3]; a range
                    // holding no integer ends up with lower above upper.
                    lowerBounds[position] = Math.Ceiling(lowerBounds[position]);
                    upperBounds[position] = Math.Floor(upperBounds[position]);
                }
            }
            if (program.extremumType == ExtremumType.Maximum)
            {
                // Negating every cost turns a maximization into the minimization the solvers
                // perform: a cost of 3 becomes -3, and slack costs are zero so they are
                // unaffected.
                for (int i = 0; i < costs.Length; i++)
                {
                    costs[i] *= -1;
                }
            }

            foreach (var constraint in program.Constraints)
            {
                var position = constraint.Position;
                // The slack is bounded by the negated row bounds: a constraint 2 <= row <= 5 gives
                // a slack in [-5, -2].
                slackLowerBounds[position] = -constraint.UpperBound;
                slackUpperBounds[position] = -constraint.LowerBound;
            }

            solution = Vector.Create<double>(columnCount + rowCount);
            rowValues = Vector.Create<double>(rowCount);
        }

        static List<int> emptyIntList = new List<int>(0);

        /// <summary>
        /// Gets the indexes of the integer variables.
        /// </summary>
        public ReadOnlyCollection<int> IntegerVariables
        {
            get { return new ReadOnlyCollection<int>(intVars); }
        }

        /// <summary>
        /// Gets the number of constraints.
        /// </summary>
        /// <value>The row count.</value>
        public int RowCount
        {
            get { return rowCount; }
        }

        /// <summary>
        /// Gets the number of variables in the model.
        /// </summary>
        /// <value>The column count.</value>
        public int ColCount
        {
            get { return columnCount; }
        }

        /// <summary>
        /// Creates a model of the deviations from the specified point, restricted to the specified constraints.
        /// </summary>
        /// <param name="BoundVector">The point.</param>
        /// <param name="except">The indexes of the constraints to keep.</param>
        /// <returns>LPModel.</returns>
        public LPModel Create(Vector<double> BoundVector, IEnumerable<int> except)
        {
            // rowMap sends each kept row to its compact index and every other row to -1. If a row
            // appears twice in except, its later index wins, count still grows, and one new row
            // stays empty.
            int[] rowMap = new int[rowCount];
            for (int i = 0; i < rowMap.Length; i++)
            {
                rowMap[i] = -1;
            }

            int count = 0;
            foreach (var row in except)
            {
                rowMap[row] = count++;
            }
            int selectedCount = count;

            if (SparseA == null)
            {
                // Fills SparseA on this model as a side effect, so later calls reuse it.
                SparseA = (SparseCompressedColumnMatrix<double>)SparseB.Transpose();
            }

            // Row activities at the given point, used below to shift the kept rows' bounds.
            Vector<double> rowActivities = SparseA * BoundVector;
            // Column j holds a positive deviation of variable j and column columnCount+j a
            // negative one. Rows past selectedCount tie each pair to its variable as +1 and -1,
            // giving d = d+ - d-.
            SparseCompressedColumnMatrix<double> matrix = Matrix.CreateSparse<double>(selectedCount + columnCount, 2 * columnCount, 2 * columnCount + 2 * SparseA.NonzeroCount);
            var upper = new double[selectedCount + 3 * columnCount];
            var lower = new double[selectedCount + 3 * columnCount];
            var newCosts = new double[selectedCount + 3 * columnCount];
            // Unit cost on both deviation columns makes the objective the sum of absolute
            // deviations.
            for (int i = 0; i < 2 * columnCount; i++)
            {
                newCosts[i] = 1.0;
            }

            matrix.BeginUpdate();
            count = 0;

            foreach (var column in SparseA.Columns)
            {
                var storage = ((ISparseStorageVector<double>)column).GetStorage();
                for (int k = storage.Start; k < storage.End; k++)
                {
                    var target = rowMap[storage.Indices[k]];
                    if (target >= 0)
                        matrix.UpdateValue(storage.Values[k], target, count);
                }
                matrix.UpdateValue(1.0, selectedCount + count, count);
                count++;
            }

            foreach (var column in SparseA.Columns)
            {
                var storage = ((ISparseStorageVector<double>)column).GetStorage();
                for (int k = storage.Start; k < storage.End; k++)
                {
                    var target = rowMap[storage.Indices[k]];
                    if (target >= 0)
                        matrix.UpdateValue(-storage.Values[k], target, count);
                }
                // count already exceeds columnCount here, so subtracting it targets the same
                // linking row the positive column used.
                matrix.UpdateValue(-1.0, selectedCount + count - columnCount, count);
                count++;
            }

            for (int i = 0; i < 2 * columnCount; i++)
            {
                upper[i] = double.PositiveInfinity;
            }

            for (int row = 0; row < rowCount; row++)
            {
                var target = rowMap[row];
                if (target >= 0)
                {
                    // New slack positions start at 2*columnCount. Shifting the slack bounds by the
                    // activity at the point keeps the deviation d such that point plus d satisfies
                    // each kept row.
                    lower[2 * columnCount + target] = lowerBounds[columnCount + row] + rowActivities[row];
                    upper[2 * columnCount + target] = upperBounds[columnCount + row] + rowActivities[row];
                }
            }

            for (int i = 0; i < columnCount; i++)
            {
                // The linking row's slack equals -d, so the bound l <= point + d <= u becomes
                // [point - u, point - l]; with point 5 and bounds [0, 3] the slack lies in [2, 5],
                // i.e. d in [-5, -2].
                lower[2 * columnCount + selectedCount + i] = -upperBounds[i] + BoundVector[i];
                upper[2 * columnCount + selectedCount + i] = -lowerBounds[i] + BoundVector[i];
            }
            var res = new LPModel(matrix.RowCount, matrix.ColumnCount, newCosts, lower, upper);
            res.SparseA = matrix;

            return res;
        }

        /// <summary>
        /// Creates a copy of this instance with explicit slack columns for the bounded constraints.
        /// </summary>
        /// <returns>LPModel.</returns>
        public virtual LPModel Create()
        {
            var excludedConstraints = new List<int>();
            var includedConstraints = new List<int>();

            int n;
            double[] newLower;
            double[] newUpper;
            // A row with both bounds finite lands in both lists and gets two extra columns.
            for (int i = 0; i < rowCount; i++)
            {
                if (Elementary.IsFinite(RowLowerBound(i)))
                {
                    excludedConstraints.Add(i);
                }
                if (Elementary.IsFinite(RowUpperBound(i)))
                {
                    includedConstraints.Add(i);
                }
            }

            // Example: 4 variables and 3 rows, two rows with a finite lower bound and one with a
            // finite upper, gives 7 columns and arrays of length 10 with slacks at 7..9.
            n = rowCount + columnCount + excludedConstraints.Count + includedConstraints.Count;
            newLower = new double[n];
            Array.Copy(lowerBounds, newLower, columnCount);
            // Slack bounds are copied past the new columns, to where the new model's slack vectors
            // start.
            Array.Copy(lowerBounds, columnCount, newLower, columnCount + excludedConstraints.Count + includedConstraints.Count, rowCount);

            newUpper = new double[n];
            Array.Copy(upperBounds, newUpper, columnCount);
            Array.Copy(upperBounds, columnCount, newUpper, columnCount + excludedConstraints.Count + includedConstraints.Count, rowCount);
            // Added columns are nonnegative (lower stays 0) and unbounded above.
            for (int i = columnCount; i < columnCount + excludedConstraints.Count + includedConstraints.Count; i++)
            {
                newUpper[i] = Double.PositiveInfinity;
            }

            double[] newCosts = new double[n];
            // Only the added columns carry cost, so the new model minimizes their total while the
            // original variables cost nothing.
            for (int i = columnCount; i < columnCount + excludedConstraints.Count + includedConstraints.Count; i++)
            {
                newCosts[i] = 1.0;
            }

            var result = new LPModel(rowCount, columnCount + excludedConstraints.Count + includedConstraints.Count, newCosts, newLower, newUpper);

            SparseCompressedColumnMatrix<double> source;
            if (SparseA == null)
            {
                source = (SparseCompressedColumnMatrix<double>)SparseB.Transpose();
            }
            else
            {
                // Columns are appended to a clone, so this model's SparseA keeps its shape.
                source = (SparseCompressedColumnMatrix<double>)SparseA.Clone();
            }

            IResizableMatrix<double> matrix = source;
            for (int i = 0; i < excludedConstraints.Count; i++)
            {
                // A -1 unit column for each row with a finite lower bound, and a +1 unit column
                // below for each row with a finite upper bound.
                matrix.AppendColumn(Vector.CreateSparseUnitVector<double>(rowCount, excludedConstraints[i], ArrayMutability.MutableValues).MultiplyInPlace(-1.0));
            }
            for (int i = 0; i < includedConstraints.Count; i++)
            {
                matrix.AppendColumn(Vector.CreateSparseUnitVector<double>(rowCount, includedConstraints[i], ArrayMutability.Immutable));
            }

            result.SparseA = source;

            return result;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        internal void Clear()
        {
            // GetColumns then has to rebuild both the matrix and the cache from SparseB.
            SparseA = null;
            columns = null;
        }

        /// <summary>
        /// Creates a new model where the specified variable is bounded.
        /// </summary>
        /// <param name="variableIndex">Index of the variable to bound.</param>
        /// <param name="ceiling">if set to <c>true</c> the lower bound is raised to the ceiling of the current value, otherwise the upper bound is lowered to its floor.</param>
        /// <returns>If the new bounds are feasible, a new model with the bound, otherwise <c>null</c>.</returns>
        internal LPModel SetBound(int variableIndex, bool ceiling)
        {
            lock (thisLock)
            {
                LPModel newModel;
                if (ceiling)
                {
                    // Example: solution 2.4 raises the lower bound to 3, or returns null if the
                    // upper bound is below 3.
                    var c = Math.Ceiling(solution[variableIndex]);
                    if (c > upperBounds[variableIndex])
                        return null;
                    // The clone shares every array and matrix with this model; only the bounds
                    // array being changed is cloned, so the parent's bounds stay as they were.
                    newModel = (LPModel)MemberwiseClone();
                    newModel.lowerBounds = (double[])newModel.lowerBounds.Clone();
                    newModel.lowerBounds[variableIndex] = c;
                }
                else
                {
                    // Example: solution 2.4 lowers the upper bound to 2, or returns null if the
                    // lower bound is above 2.
                    var c = Math.Floor(solution[variableIndex]);
                    if (c < lowerBounds[variableIndex])
                        return null;
                    newModel = (LPModel)MemberwiseClone();
                    newModel.upperBounds = (double[])newModel.upperBounds.Clone();
                    newModel.upperBounds[variableIndex] = c;
                }
                // The child gets its own solution vector, so solving it does not overwrite the
                // parent's values.
                newModel.solution = solution.ToDenseVector();
                return newModel;
            }
        }

        /// <summary>
        /// Returns an upper bound for the ith row.
        /// </summary>
        /// <param name="i">I.</param>
        /// <returns>Upper bounds for the rows.</returns>
        internal double RowUpperBound(int i)
        {
            // Slack bounds are stored negated, so the row's upper bound is minus the slack's lower
            // bound.
            return -slackLowerBounds[i];
        }

        /// <summary>
        /// Returns an lower bound for the ith row.
        /// </summary>
        /// <param name="i">I.</param>
        /// <returns>Lower bounds for the rows.</returns>
        internal double RowLowerBound(int i)
        {
            return -slackUpperBounds[i];
        }

        /// <summary>
        /// Sets a new matrix for this model.
        /// </summary>
        /// <param name="BoundVector">The constraint matrix.</param>
        /// <param name="potentialSolution">The costs.</param>
        /// <param name="lower">The lower bounds.</param>
        /// <param name="upper">The upper bounds.</param>
        internal void SetHotStartMatrix(SparseCompressedColumnMatrix<double> BoundVector, double[] potentialSolution, double[] lower, double[] upper)
        {
            // The parameters are used as they stand: BoundVector is the new constraint matrix and
            // potentialSolution becomes the cost array. Row and column counts follow from the
            // matrix.
            SparseA = BoundVector;
            rowCount = BoundVector.RowCount;
            columnCount = BoundVector.ColumnCount;
            costs = potentialSolution;
            lowerBounds = lower;
            upperBounds = upper;
            // The slack vectors are rebuilt over the new arrays at the new columnCount offset, and
            // solution and rowValues are reset to fresh vectors.
            slackLowerBounds = Vector.Create<double>(rowCount, lower, columnCount, 1, ArrayMutability.MutableStructure);
            slackUpperBounds = Vector.Create<double>(rowCount, upper, columnCount, 1, ArrayMutability.MutableStructure);
            solution = Vector.Create<double>(columnCount + rowCount);
            rowValues = Vector.Create<double>(rowCount);
            SparseA.Compact();
        }

        /// <summary>
        /// Gets the columns of the sparse compressed column matrix representing this model.
        /// </summary>
        /// <returns>The columns.</returns>
        public Vector<double>[] GetColumns()
        {
            if (columns == null)
            {
                if (SparseA == null)
                    SparseA = (SparseCompressedColumnMatrix<double>)SparseB.Transpose();

                var n = rowCount;
                int m = columnCount;
                // Structural columns come first, then an identity column for each slack, matching
                // the position layout.
                columns = new Vector<double>[m + n];
                for (int i = 0; i < m; i++)
                {
                    columns[i] = SparseA.GetColumn(i);
                }

                for (int i = 0; i < n; i++)
                {
                    columns[m + i] = Vector.CreateSparseUnitVector<double>(n, i, ArrayMutability.Immutable);
                }
            }

            return columns;
        }

        /// <summary>
        /// Gets the rows of the sparse compressed column matrix representing this model.
        /// </summary>
        /// <returns>The rows.</returns>
        public Vector<double>[] GetRows()
        {
            if (rows == null)
            {
                var n = rowCount;
                // SparseB columns are the constraint rows, so SparseA is transposed if only it
                // exists.
                if (SparseB == null)
                    SparseB = (SparseCompressedColumnMatrix<double>)SparseA.Transpose();
                rows = new Vector<double>[n];
                for (int i = 0; i < n; i++)
                {
                    rows[i] = SparseB.GetColumn(i);
                }
            }

            return rows;
        }

        /// <summary>
        /// Gets the rows of the sparse compressed column matrix representing this model.
        /// </summary>
        /// <returns>The rows.</returns>
        public SparseStorage<double>[] GetRowsAsDataStructures()
        {
            // Assumes every cached row is a sparse storage vector; any other type yields null and
            // the lambda throws.
            return ArrayExtensions.Map<Vector<double>, SparseStorage<double>>(GetRows(), v => (v as ISparseStorageVector<double>).GetStorage());
        }

        /// <summary>
        /// Rounds the integer values.
        /// </summary>
        internal void RoundTheIntegerValues()
        {
            foreach (var i in intVars)
            {
                double x = solution[i];
                // Distance to the nearest integer, compared with a relative tolerance. Example: x
                // = 1000.00005 gives a distance of 5e-5 against 1e-7 * 1001 ≈ 1.0e-4, so x is
                // rounded to 1000, while 2.3 is left alone.
                double diff = Math.Min(x - Math.Floor(x), Math.Ceiling(x) - x);
                if (diff < eps_one * (1 + Math.Abs(x)))
                {
                    solution[i] = Math.Round(solution[i]);
                }
            }
        }
    }
}
