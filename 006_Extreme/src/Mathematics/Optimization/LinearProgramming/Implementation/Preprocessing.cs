/*
 * Rescales a linear program's constraint matrix by the largest absolute nonzero entries of its
 * rows and columns, and later maps the program and its solution back. PreprocessingStep holds the
 * shared InternalLinearProgram, whose A, c, l, u, rhs, x and y are changed in place through it. Do
 * transforms the program and Undo reverses it. Scaler measures the smallest and largest absolute
 * nonzero entry per row and per column, picks whether columns or rows go first, rescales A, and
 * adjusts costs, bounds and right-hand side to match. Undo must follow Do, after x and y are
 * filled, and runs the two passes in the reverse order.
 */
using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization.Constraints;
using Extreme.Mathematics.Optimization.Implementation;
using Extreme.Mathematics.Optimization.Satisfaction;

namespace Extreme.Mathematics.Optimization.LinearProgramming.Implementation
{
    /// <summary>
    /// Base for a reversible change to a shared program; Do returns a step whose Undo reverses it,
    /// and Scaler returns itself.
    /// </summary>
    abstract class PreprocessingStep
    {
        /// <summary>
        /// The preprocessed program.
        /// </summary>
        internal InternalLinearProgram ilp;

        public InternalLinearProgram Program
        {
            get { return this.ilp; }
        }

        protected PreprocessingStep(InternalLinearProgram ilp)
        {
            this.ilp = ilp;
        }

        public abstract PreprocessingStep Do();

        public abstract void Undo();
    }

    class Scaler : PreprocessingStep
    {
        /// <summary>
        /// Constant row scaling factors.
        /// </summary>
        private Vector rowScale;

        /// <summary>
        /// Constant column scaling factors.
        /// </summary>
        private Vector columnScale;

        /// <summary>
        /// Records which pass Do ran first, so Undo can reverse the passes in the opposite order;
        /// the second pass is measured on the matrix the first pass produced, so the order matters.
        /// </summary>
        private bool scaleColumnsFirst;

        public Scaler(InternalLinearProgram ilp)
            : base(ilp)
        {
        }

        /// <summary>
        /// Row i owns the slack in column n-m+i, so the first n-m columns take the column factors
        /// and the last m take the row factors.
        /// </summary>
        public override PreprocessingStep Do()
        {
            int m = ilp.RowCount;
            int n = ilp.ColumnCount;

            GeneralVector minRowAbsValue = new GeneralVector(m);
            minRowAbsValue.SetValue(Double.PositiveInfinity);
            GeneralVector maxRowAbsValue = new GeneralVector(m);
            GeneralVector minColAbsValue = new GeneralVector(n - m);
            minColAbsValue.SetValue(Double.PositiveInfinity);
            GeneralVector maxColAbsValue = new GeneralVector(n - m);
            // Zero entries are skipped, so an empty row or column keeps its minimum at +∞ and its
            // maximum at 0.
            foreach (var entry in ilp.A.NonzeroComponents)
            {
                double absValue = Math.Abs(entry.Value);
                if (absValue != 0)
                {
                    if (absValue < minColAbsValue.GetValue(entry.Column))
                        minColAbsValue.SetValue(absValue, entry.Column);
                    if (absValue > maxColAbsValue.GetValue(entry.Column))
                        maxColAbsValue.SetValue(absValue, entry.Column);
                    if (absValue < minRowAbsValue[entry.Row])
                        minRowAbsValue[entry.Row] = absValue;
                    if (absValue > maxRowAbsValue[entry.Row])
                        maxRowAbsValue[entry.Row] = absValue;
                }
            }

            scaleColumnsFirst = true;
            // Ends up holding the smallest max/min ratio over the columns that have a nonzero
            // entry, or +∞ if there are none.
            double geomMeanColumnScaleReciprocal = Double.PositiveInfinity;
            for (int j = 0; j < n - m; j++)
            {
                // A column with no nonzeros gets factor 1, so dividing by it leaves the column
                // unchanged.
                if (maxColAbsValue.GetValue(j) == 0)
                    maxColAbsValue.SetValue(1, j);
                else
                {
                    double f = maxColAbsValue.GetValue(j) / minColAbsValue.GetValue(j);
                    if (f < geomMeanColumnScaleReciprocal)
                        geomMeanColumnScaleReciprocal = f;
                }
            }

            for (int i = 0; i < m; i++)
            {
                if (maxRowAbsValue.GetValue(i) == 0)
                    maxRowAbsValue.SetValue(1, i);
                // For a row with no nonzeros the maximum was just set to 1 while the minimum is
                // still +∞, so f is 0 and rows go first.
                double f = maxRowAbsValue.GetValue(i) / minRowAbsValue.GetValue(i);
                // Example: column ratios 4 and 10 give 4; a row ratio of 3 is smaller, so rows are
                // scaled first; if every row ratio is 4 or more, columns go first.
                if (f < geomMeanColumnScaleReciprocal)
                    scaleColumnsFirst = false;
            }

            if (scaleColumnsFirst)
            {
                // Row extremes are rebuilt after the column pass, so the row factors reflect the
                // column-scaled matrix.
                minRowAbsValue.SetValue(Double.PositiveInfinity);
                maxRowAbsValue.SetValue(0);

                // Unscale columns.
                ilp.A.UnscaleColumns(maxColAbsValue);
                foreach (var entry in ilp.A.NonzeroComponents)
                {
                    double absValue = Math.Abs(entry.Value);
                    if (absValue != 0)
                    {
                        if (absValue < minRowAbsValue.GetValue(entry.Row))
                            minRowAbsValue.SetValue(absValue, entry.Row);
                        if (absValue > maxRowAbsValue.GetValue(entry.Row))
                            maxRowAbsValue.SetValue(absValue, entry.Row);
                    }
                }

                // Elements of A correspond with those of the cost vector, the lower and upper bounds.
                ilp.c.GetSubvector(0, n - m - 1).ComponentwiseDivide((Vector)maxColAbsValue);
                // The costs are divided and the structural bounds multiplied by the same column
                // factors; Undo multiplies the costs and divides the bounds to restore them.
                ilp.l.GetSubvector(0, n - m - 1).ComponentwiseMultiply((Vector)maxColAbsValue);
                ilp.u.GetSubvector(0, n - m - 1).ComponentwiseMultiply((Vector)maxColAbsValue);

                // Scale rows.
                for (int i = 0; i < m; i++)
                {
                    // The row maxima were reset to 0 before the column pass, so rows that are
                    // still empty get factor 1 and no division by zero occurs.
                    if (maxRowAbsValue[i] == 0)
                        maxRowAbsValue[i] = 1;
                }
                ilp.A.UnscaleRows(maxRowAbsValue);

                // Unscale the bounds of the slacks.
                ilp.u.GetSubvector(n - m, n - 1).ComponentwiseDivide((Vector)maxRowAbsValue);
                // Each slack's bounds and each right-hand side entry are divided by the factor of
                // its own row.
                ilp.l.GetSubvector(n - m, n - 1).ComponentwiseDivide((Vector)maxRowAbsValue);

                // Unscale the right hand side.
                ilp.rhs.ComponentwiseDivide((Vector)maxRowAbsValue);
            }
            else
            {
                // Column extremes are rebuilt on the row-scaled matrix; empty rows already got
                // factor 1 in the earlier loop.
                minColAbsValue.SetValue(Double.PositiveInfinity);
                maxColAbsValue.SetValue(0);

                // Scale rows.
                ilp.A.UnscaleRows(maxRowAbsValue);

                // Unscale columns.
                foreach (var entry in ilp.A.NonzeroComponents)
                {
                    double absValue = Math.Abs(entry.Value);
                    if (absValue != 0)
                    {
                        if (absValue < minColAbsValue.GetValue(entry.Column))
                            minColAbsValue.SetValue(absValue, entry.Column);
                        if (absValue > maxColAbsValue.GetValue(entry.Column))
                            maxColAbsValue.SetValue(absValue, entry.Column);
                    }
                }

                // Unscale the bounds of the slacks.
                ilp.u.GetSubvector(n - m, n - 1).ComponentwiseDivide((Vector)maxRowAbsValue);
                ilp.l.GetSubvector(n - m, n - 1).ComponentwiseDivide((Vector)maxRowAbsValue);

                // Unscale the right hand side.
                ilp.rhs.ComponentwiseDivide((Vector)maxRowAbsValue);

                // Elements of A correspond with those of the cost vector, the lower and upper bounds.
                for (int j = 0; j < n - m; j++)
                {
                    // Same guard as in the other branch, needed because the column maxima were
                    // reset to 0 before this pass.
                    if (maxColAbsValue.GetValue(j) == 0)
                        maxColAbsValue.SetValue(1, j);
                }
                ilp.A.UnscaleColumns(maxColAbsValue);
                ilp.c.GetSubvector(0, n - m - 1).ComponentwiseDivide((Vector)maxColAbsValue);
                ilp.l.GetSubvector(0, n - m - 1).ComponentwiseMultiply((Vector)maxColAbsValue);
                ilp.u.GetSubvector(0, n - m - 1).ComponentwiseMultiply((Vector)maxColAbsValue);
            }

            // Undo reads these factors, so it cannot run before Do has set them.
            rowScale = maxRowAbsValue;
            columnScale = maxColAbsValue;
            return this;
        }

        public override void Undo()
        {
            int m = ilp.RowCount;
            int n = ilp.ColumnCount;

            // Passes are undone in the reverse of the order Do used: when columns went first, rows
            // are undone first.
            if (scaleColumnsFirst)
            {
                // Undo row scaling.
                ilp.A.ScaleRows(rowScale);
                ilp.u.GetSubvector(n - m, n - 1).ComponentwiseMultiply(rowScale);
                ilp.l.GetSubvector(n - m, n - 1).ComponentwiseMultiply(rowScale);
                // The slack values of the solution are multiplied by the row factors and the duals
                // y divided by them, carrying the results back to the unscaled rows.
                ilp.x.GetSubvector(n - m, n - 1).ComponentwiseMultiply(rowScale);
                ilp.y.ComponentwiseDivide(rowScale);
                ilp.rhs.ComponentwiseMultiply(rowScale);

                // Undo column scaling.
                ilp.A.ScaleColumns(columnScale);
                ilp.c.GetSubvector(0, n - m - 1).ComponentwiseMultiply(columnScale);
                ilp.l.GetSubvector(0, n - m - 1).ComponentwiseDivide(columnScale);
                ilp.u.GetSubvector(0, n - m - 1).ComponentwiseDivide(columnScale);
                // Structural solution values are divided by the column factors, the inverse of how
                // Do multiplied their bounds.
                ilp.x.GetSubvector(0, n - m - 1).ComponentwiseDivide(columnScale);
            }
            else
            {
                // Undo column scaling.
                ilp.A.ScaleColumns(columnScale);
                ilp.c.GetSubvector(0, n - m - 1).ComponentwiseMultiply(columnScale);
                ilp.l.GetSubvector(0, n - m - 1).ComponentwiseDivide(columnScale);
                ilp.u.GetSubvector(0, n - m - 1).ComponentwiseDivide(columnScale);
                ilp.x.GetSubvector(0, n - m - 1).ComponentwiseDivide(columnScale);

                // Undo row scaling.
                ilp.A.ScaleRows(rowScale);
                ilp.u.GetSubvector(n - m, n - 1).ComponentwiseMultiply(rowScale);
                ilp.l.GetSubvector(n - m, n - 1).ComponentwiseMultiply(rowScale);
                ilp.x.GetSubvector(n - m, n - 1).ComponentwiseMultiply(rowScale);
                ilp.y.ComponentwiseDivide(rowScale);
                ilp.rhs.ComponentwiseMultiply(rowScale);
            }
        }
    }
}
