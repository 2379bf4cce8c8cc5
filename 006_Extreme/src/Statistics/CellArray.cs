using System;
using System.Collections.Generic;
using System.Text;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a multi-dimensional array of cells containing (values of) a numerical dependent
    /// variable, indexed by categorical scales corresponding to independent variables.
    /// </summary>
    public class CellArray : DataArrayBase
    {
        /// <summary>
        /// Contains the number of cases in each cell.
        /// </summary>
        internal int[] count;

        /// <summary>
        /// Contains the sum of squares in each cell.
        /// </summary>
        internal double[] sumOfSquares;

        /// <summary>
        /// Contains the number of observations per cell (if balanced).
        /// </summary>
        private int observationsPerCell;

        /// <summary>
        /// Indicates whether or not the cell array is balanced.
        /// </summary>
        private bool isBalanced;

        /// <summary>
        /// Contains the independent variables used to build the array.
        /// </summary>
        /// <remarks>The order of the variables corresponds to the order of the
        /// table dimensions.</remarks>
        private CategoricalVariable[] independentVariables;

        /// <summary>
        /// Contains the dependent variable used to build the array.
        /// </summary>
        private NumericalVariable dependentVariable;

        /// <summary>
        /// Initializes a new instance of the <see cref="CellArray"/> class corresponding
        /// to a specified dependent variable and an array of independent variables.
        /// </summary>
        /// <param name="dependentVariable">The dependent (numerical) variable.</param>
        /// <param name="independentVariables">A variable collection containing the
        /// independent (categorical) variables.</param>
        public CellArray(NumericalVariable dependentVariable, VariableCollection independentVariables) : 
            this(dependentVariable, independentVariables == null ? null : independentVariables.ToArray())
        {
            // Runs only after the chained constructor, which already throws on a null array, so
            // this check is never the one that fires.
            if (independentVariables == null) ThrowException.ArgumentNull("independentVariables");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellArray"/> class corresponding
        /// to a specified dependent variable and an independent variable.
        /// </summary>
        public CellArray(NumericalVariable dependentVariable, CategoricalVariable independentVariable) :
            this(dependentVariable, new Variable[] { independentVariable })
        {
        }

        /// <summary>
        /// Cell.All reserves one extra slot per dimension; Compute stores marginal totals there.
        /// </summary>
        private object[] extraIndexes = new object[] { Cell.All };

        /// <summary>
        /// Initializes a new instance of the <see cref="CellArray"/> class corresponding
        /// to a specified dependent variable and an array of independent variables.
        /// </summary>
        public CellArray(NumericalVariable dependentVariable, params Variable[] independentVariables) :
                base(Vector.SafeArrayLength(independentVariables))
        {
            // The base constructor has already used independentVariables for the rank, so this
            // check runs after that call.
            if (independentVariables == null) ThrowException.ArgumentNull("independentVariables");
            if (dependentVariable == null) ThrowException.ArgumentNull("dependentVariable");
            this.independentVariables = new CategoricalVariable[independentVariables.Length];
            this.dependentVariable = dependentVariable;
            CategoricalScale[] inputScales = new CategoricalScale[independentVariables.Length];
            for (int i = 0; i < independentVariables.Length; i++)
            {
                // Each independent variable is converted to a categorical variable, and its scale
                // sets the size of that dimension.
                this.independentVariables[i] = independentVariables[i].ToCategoricalVariable();
                inputScales[i] = this.independentVariables[i].Scale;
            }
            // SetScales must run before count and sumOfSquares are sized, since DataLength is
            // known only afterwards.
            this.SetScales(inputScales, extraIndexes);
            count = new int[DataLength];
            sumOfSquares = new double[DataLength];
            // Tabulate must fill the regular cells before Compute sums them into the marginal
            // slots.
            Tabulate();
            Compute();
        }

        /// <summary>
        /// Tabulates the number of cases and sum of squares in the
        /// cells.
        /// </summary>
        private void Tabulate()
        {
            int index = 0;
            int[] indexes = new int[this.Rank];
            // One pass over the observations accumulates count, sum and sum of squares per cell.
            for (int i = 0; i < dependentVariable.Length; i++)
            {
                int cell = -1;
                for (int j = 0; j < independentVariables.Length; j++)
                {
                    indexes[j] = independentVariables[j].GetLevelIndex(i);
                }
                cell = GetLinearIndex(indexes);
                // Observations mapping to a negative cell index are skipped and so counted in no
                // cell or total.
                if (cell >= 0)
                {
                    double value = dependentVariable[i];
                    count[cell]++;
                    GetValuesArray()[cell] += value;
                    sumOfSquares[cell] += value * value;
                }
            }
            // The first cell's count is the reference against which balance is tested in Compute.
            observationsPerCell = count[index];
            // Assumed balanced until Compute finds a cell whose count differs.
            this.isBalanced = true;
        }

        /// <summary>
        /// Computes the marginal totals.
        /// </summary>
        private void Compute()
        {
            // These are sized for rank minus one, so a zero-rank array would fail here.
            int[] indexes = new int[independentVariables.Length - 1];
            int[] inStride = new int[independentVariables.Length - 1];
            int[] outBounds = new int[independentVariables.Length];
            int marginalStride = 0;
            int marginalLength = 0;
            // Each pass sums along dimension i into its Cell.All slot, for every combination of
            // the other dimensions.
            for (int i = 0; i < independentVariables.Length; i++)
            {
                int j = 0;
                for (int d = 0; d < this.independentVariables.Length; d++)
                {
                    if (d == i)
                    {
                        marginalStride = stride[d];
                        marginalLength = dimension[d];
                    }
                    else
                    {
                        inStride[j] = stride[d];
                        // Dimensions already summed (d < i) include their total slot, so later
                        // passes also build totals of totals; for two dimensions the last pass
                        // fills the grand-total corner.
                        outBounds[j++] = d < i ?
                            dimension[d] + 1 :
                            dimension[d];
                    }
                }
                for (int d = 0; d < indexes.Length; d++) indexes[d] = 0;
                int current = 0;
                do
                {
                    int ind = 0;
                    for (int d = 0; d < independentVariables.Length - 1; d++)
                    {
                        ind += inStride[d] * indexes[d];
                    }
                    double sum = 0;
                    double sumsq = 0;
                    int n = 0;
                    // Balance is checked only during the first pass, against the regular cells.
                    if (this.isBalanced && i == 0)
                    {
                        for (int k = 0; k < marginalLength; k++)
                        {
                            // This reads the cells of the current line, one stride apart.
                            if (count[ind + k * marginalStride] != this.observationsPerCell)
                            {
                                this.isBalanced = false;
                                break;
                            }
                        }
                    }
                    for (int k = 0; k < marginalLength; k++)
                    {
                        n += count[ind];
                        sum += GetValuesArray()[ind];
                        sumsq += sumOfSquares[ind];
                        ind += marginalStride;
                    }
                    // After the loop ind has moved marginalLength strides along, which is exactly
                    // the Cell.All slot of this line.
                    count[ind] = n;
                    GetValuesArray()[ind] = sum;
                    sumOfSquares[ind] = sumsq;
                    // Odometer-style advance of the other dimensions' indexes; the loop ends once
                    // the last index rolls over.
                    for (current = 0; current < indexes.Length; current++)
                    {
                        indexes[current]++;
                        if (indexes[current] < outBounds[current]) break;
                        indexes[current] = 0;
                    }
                } while (current < indexes.Length);
            }
        }

        /// <summary>
        /// Returns the cell corresponding to the specified level index in a one-way array.
        /// </summary>
        public Cell this[Object level]
        {
            get
            {
                if (this.Rank != 1) 
                    throw new RankException(Resources.GetString("dataNotRank1"));
                // An unknown level or Cell.All both resolve through GetLinearIndex; Cell.All
                // returns the marginal total.
                return new Cell(this, GetLinearIndex(level));
            }
        }

        /// <summary>
        /// Returns the cell corresponding to the specified level indexes in a two-way array.
        /// </summary>
        public Cell this[Object level1, Object level2]
        {
            get
            {
                if (this.Rank != 2) throw new RankException(Resources.GetString("dataNotRank2"));
                return new Cell(this, GetLinearIndex(level1, level2));
            }
        }

        /// <summary>
        /// Returns the cell corresponding to the specified level index in a three-way array.
        /// </summary>
        public Cell this[Object level1, Object level2, Object level3]
        {
            get
            {
                if (this.Rank != 3) throw new RankException(Resources.GetString("dataNotRank3"));
                return new Cell(this, GetLinearIndex(level1, level2, level3));
            }
        }

        /// <summary>
        /// Returns whether the array is balanced, that is, every combination of independent
        /// variables corresponds to exactly the same number of observations in the data.
        /// </summary>
        public bool IsBalanced
        {
            get { return this.isBalanced; }
        }

        /// <summary>
        /// Returns the number of observations per cell if the array is balanced.
        /// </summary>
        public int ObservationsPerCell
        {
            get 
            {
                // Callers get -1 instead of a count when any cell differs from the first.
                if (this.isBalanced)
                    return this.observationsPerCell;
                return -1;
            }
        }

        /// <summary>
        /// Returns a variable containing the values of the cell corresponding to the specified
        /// level of the single independent variable of a one-way array.
        /// </summary>
        public NumericalVariable GetCellVariable(Object level1)
        {
            if (independentVariables.Length != 1)
                throw new RankException(Resources.GetString("dataNotRank1"));
            // Cell.All is compared by reference and returns the whole dependent variable, not a
            // copy.
            if (level1 == Cell.All)
                return dependentVariable;

            // A level not on the scale gives a negative index and throws.
            int levelIndex = independentVariables[0].Scale.GetLevelIndex(level1);
            if (levelIndex < 0)
                ThrowException.ArgumentOutOfRange("level1");
            int[] levels = independentVariables[0].GetLevelIndexes();
            // The count from Tabulate sizes the result, so only observations that were tabulated
            // fill it.
            GeneralVector values = new GeneralVector(count[levelIndex]);
            int j = 0;
            for (int i = 0; i < independentVariables[0].Length; i++)
            {
                if (levels[i] == levelIndex)
                {
                    values[j++] = dependentVariable[i];
                    // Stops early once the cell's count is reached, skipping the rest of the data.
                    if (j == values.Length) break;
                }
            }
            // The name reads as "dependent=level".
            return new NumericalVariable(String.Format(
                System.Globalization.CultureInfo.CurrentCulture,
                "{0}={1}",
                dependentVariable.Name,
                level1), values);
        }

        /// <summary>
        /// Returns a variable containing the values of the cell corresponding to the specified
        /// levels of the two independent variables of a two-way array.
        /// </summary>
        public NumericalVariable GetCellVariable(Object level1, Object level2)
        {
            if (this.independentVariables.Length != 2)
                throw new RankException(Resources.GetString("dataNotRank2"));

            // Both totals selected means the whole dependent variable, returned as is.
            if (level1 == Cell.All && level2 == Cell.All)
                return this.dependentVariable;

            // margin is the dimension whose level is fixed: Cell.All in level1 fixes dimension 1,
            // and vice versa.
            int margin = -1;
            if (level1 == Cell.All)
                margin = 1;

            else if (level2 == Cell.All)
                margin = 0;

            if (margin >= 0)
            {
                // Remove one dimension.
                int levelIndex = independentVariables[margin].Scale.GetLevelIndex(margin == 0 ? level1 : level2);
                if (levelIndex < 0)
                    ThrowException.ArgumentOutOfRange(
                        String.Format(System.Globalization.CultureInfo.CurrentCulture, "level{0}", 1 + margin));
                int[] levels = independentVariables[margin].GetLevelIndexes();
                // The size comes from the marginal cell count, looked up with one argument being
                // Cell.All.
                GeneralVector values = new GeneralVector(this[level1, level2].Count);
                int j = 0;
                for (int i = 0; i < independentVariables[margin].Length; i++)
                {
                    if (levels[i] == levelIndex)
                    {
                        values[j++] = dependentVariable[i];
                        if (j == values.Length) break;
                    }
                }
                return new NumericalVariable(String.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    "{0}={1}",
                    independentVariables[margin].Name,
                    margin == 0 ? level1 : level2), values);
            }
            else
            {
                // One element selected.
                int levelIndexRow = independentVariables[0].Scale.GetLevelIndex(level1);
                // Both levels must exist; an unknown one throws before any values are copied.
                if (levelIndexRow < 0)
                    ThrowException.ArgumentOutOfRange("level1");
                int levelIndexCol = independentVariables[1].Scale.GetLevelIndex(level2);
                if (levelIndexCol < 0)
                    ThrowException.ArgumentOutOfRange("level2");
                // Observations matching both levels are copied in data order up to the cell count.
                GeneralVector values = new GeneralVector(this[level1, level2].Count);
                int j = 0;
                for (int i = 0; i < dependentVariable.Length; i++)
                {
                    if (independentVariables[0].GetLevelIndex(i) == levelIndexRow && 
                        independentVariables[1].GetLevelIndex(i) == levelIndexCol)
                    {
                        values[j++] = dependentVariable[i];
                        if (j == values.Length) break;
                    }
                }
                return new NumericalVariable(String.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    "{0}={1}*{2}={3}",
                    independentVariables[0].Name,
                    level1,
                    independentVariables[1].Name,
                    level2), values);
            }
        }

        /// <summary>
        /// Returns an array of variables containing the values of the cells.
        /// </summary>
        public NumericalVariable[] GetCellVariables()
        {
            NumericalVariable[] variables = new NumericalVariable[this.totalItems];
            // Starts from dimension 0 level indexes, then adds stride times the other levels to
            // get each observation's linear cell index.
            int[] linearcellIndexes = this.independentVariables[0].GetLevelIndexes();
            for (int i = 1; i < this.independentVariables.Length; i++)
            {
                CategoricalVariable var = this.independentVariables[i];
                for (int j = 0; j < linearcellIndexes.Length; j++)
                {
                    linearcellIndexes[j] += this.stride[i] * var.GetLevelIndex(j);
                }
            }
            // The values are copied, so sorting by cell index leaves the dependent variable
            // untouched.
            double[] sortedValues = new double[dependentVariable.Length];
            dependentVariable.CopyTo(sortedValues);
            // Sorting keys and values together groups observations by cell, with cells in
            // increasing linear index.
            Array.Sort(linearcellIndexes, sortedValues);
            GeneralVector sortedVector = new GeneralVector(sortedValues, true);

            int start = 0;
            int i0 = start;
            while (i0 < linearcellIndexes.Length && linearcellIndexes[i0] < 0)
                i0++;
            start = i0;
            // Only indexes below totalItems are visited; with extra-index slots in the layout,
            // linear indexes beyond that are not reached.
            for (int index = 0; index < this.totalItems; index++)
            {
                while (i0 < linearcellIndexes.Length && linearcellIndexes[i0] == index)
                    i0++;
                // Each cell's run spans start through i0 - 1 of the sorted values.
                GeneralVector values = (GeneralVector)sortedVector.GetSubvector(start, i0 - 1);
                variables[index] = new NumericalVariable(values);
                start = i0;
            }
            return variables;
        }
    }
}
