/*
 * Holds the rows of an analysis-of-variance table in an immutable vector and exposes them as
 * model, error and total rows. One constructor derives the model row from total and error figures;
 * the other takes the rows as given. Lookups and exports scan the stored rows by their row type.
 * Most members expect exactly one error row and one total row after the model rows: ModelRowCount,
 * GetModelRow and CompleteModelRow depend on that layout. CompleteModelRow is computed on first
 * use and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.DataAnalysis;

namespace Extreme.Statistics
{
    /// <summary>
    /// Enumerating the table yields the rows in their stored order, so ToDataFrame and ToString
    /// list them in that order.
    /// </summary>
    public class AnovaTable: IEnumerable<AnovaRow>
    {
        #region Private Fields
        /// <summary>
        /// Stored with ArrayMutability.Immutable, so the set of rows is fixed once a constructor
        /// has run.
        /// </summary>
        private Vector<AnovaRow> rows;
        /// <summary>
        /// Null until CompleteModelRow is first read, then reused on every later read.
        /// </summary>
        private AnovaModelRow modelCompleteRow;
        #endregion

        /// <summary>Initiate construction of a <see cref="AnovaTable"/> class.</summary>
        internal AnovaTable(int totalDegreesOfFreedom,
            double totalSumOfSquares,
            int errorDegreesOfFreedom,
            double errorSumOfSquares)
        {
            var errorRow = new AnovaRow(
                 Strings.cResiduals,
                 errorDegreesOfFreedom,
                 errorSumOfSquares,
                 AnovaRowType.Error
                );
            // The model row takes the difference of total and error, and it keeps a reference to
            // the error row. Example: total 9 d.o.f. and SS 100 with error 7 d.o.f. and SS 40
            // gives a model row of 2 d.o.f. and SS 60.
            var modelRow = new AnovaModelRow(
                Strings.cRegression,
                totalDegreesOfFreedom - errorDegreesOfFreedom,
                totalSumOfSquares - errorSumOfSquares,
                errorRow
                );
            var totalRow = new AnovaRow(
                Strings.cTotal,
                totalDegreesOfFreedom,
                totalSumOfSquares,
                AnovaRowType.Total
                );

            // The order is model, error, total, which matches the layout that GetModelRow(0) and
            // ModelRowCount expect.
            rows = Vector.Create(
                new[] { modelRow, errorRow, totalRow },
                true, ArrayMutability.Immutable);
        }

        internal AnovaTable(params AnovaRow[] rows)
        {

            // Rows are kept in the order given. Callers should put model rows first and include
            // one error row and one total row.
            this.rows = Vector.Create(rows, true, ArrayMutability.Immutable);
        }
        #region Internal Methods

        internal void ScaleSumOfSquares(double scale)
        {

            foreach (var row in rows)
            {
                // Only Total and Model rows are scaled in this switch. Rows of any other type fall
                // through unchanged.
                switch (row.RowType)
                {
                    case AnovaRowType.Total:
                        row.ScaleSumOfSquares(scale);
                        break;

                    // Each model row is scaled together with the error row, found by a fresh scan
                    // of the rows.
                    case AnovaRowType.Model:
                        (row as AnovaModelRow).ScaleSumOfSquares(scale, ErrorRow);
                        break;
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>Gets the complete  model <see cref="AnovaRow"/>.</summary>
        /// <prop>If the model consists of only a single  model <see cref="AnovaRow"/> 
        /// plus error and total rows, this property gets this row. 
        /// Otherwise, it is computed by subtracting the error row from
        /// the total row.</prop>
        public AnovaModelRow CompleteModelRow
        {
            get
            {
                if (modelCompleteRow == null)
                {
                    // Three rows means a single model row plus error and total, so that row is
                    // reused at index 0.
                    if (rows.Count == 3)
                    {
                        modelCompleteRow = this.GetModelRow(0);
                    }
                    else
                    {
                        // With several model rows, a combined row is derived from total minus
                        // error. Example: total 20 d.o.f., error 15 d.o.f. gives 5 d.o.f.
                        modelCompleteRow = new AnovaModelRow(
                            Strings.cModel,
                            this.TotalRow.DegreesOfFreedom - this.ErrorRow.DegreesOfFreedom,
                            this.TotalRow.SumOfSquares - this.ErrorRow.SumOfSquares,
                            this.ErrorRow);
                    }
                }
                return modelCompleteRow;
            }
        }

        /// <summary>Gets the error <see cref="AnovaRow" /> in the <see cref="AnovaTable"/>.</summary>
        public AnovaRow ErrorRow
        {
            get
            {
                // The rows are scanned in order and the first Error row is returned, or null if
                // there is none.
                foreach (var row in rows)
                {
                    if (row.RowType == AnovaRowType.Error) return row;
                }
                return null;
            }
        }

        /// <summary>Gets the total <see cref="AnovaRow" /> in the <see cref="AnovaTable"/>.</summary>
        public AnovaRow TotalRow
        {
            get
            {
                // The rows are scanned in order and the first Total row is returned, or null if
                // there is none.
                foreach (var row in rows)
                {
                    if (row.RowType == AnovaRowType.Total) return row;
                }
                return null;
            }
        }

        /// <summary>Returns the <see cref="AnovaModelRow"/> at the specified index.</summary>
        public AnovaModelRow GetModelRow(int index)
        {
            // The index is used directly on the row vector. An index that reaches an error or
            // total row makes the cast fail.
            return (AnovaModelRow)rows[index];
        }

        /// <summary>Gets the number of <see cref="AnovaModelRow"/>s in the table.</summary>
        public int ModelRowCount
        {
            get
            {
                // Two rows are reserved for error and total. Example: 5 rows gives 3 model rows.
                return rows.Count - 2;
            }
        }
        #endregion

        #region Public and Protected Methods
        /// <summary>Returns a string that represents the current <see cref="AnovaTable"/>.</summary>
        /// <returns>A string that represents the current <see cref="AnovaTable"/>.</returns>
        public override string ToString()
        {
            // The capacity is a size estimate of about 70 characters per row.
            var result = new StringBuilder(70 * rows.Count);
            result.Append("Source of variation   Sum.Sq.   D.o.f. Var.Est.  F-stat.   Prob\n");
            for (int i = 0; i < rows.Count; i++)
            {
                // A newline goes before every row except the first, so the text ends without a
                // trailing newline.
                if (i > 0) result.Append('\n');
                result.Append(rows[i]);
            }
            return result.ToString();
        }


        /// <summary>Create a data frame describing the results in the model table.</summary>
        public DataFrame<string, string> ToDataFrame()
        {
            // Row labels come from each row's Caption, in enumeration order.
            var rowIndex = Index.Create(this.Select(a => a.Caption));
            var columnIndex = Index.Create(new string[] {
                "Sum of Squares", "Degrees of Freedom",
                "Mean square", "F", "p" });
            var sumOfSquares = Vector.Create(this.Select(a => a.SumOfSquares).ToArray());
            var degreesOfFreedom = Vector.Create(this.Select(a => (double)a.DegreesOfFreedom).ToArray());
            var meanSquare = Vector.Create(this.Select(a => a.MeanSquare).ToArray());
            // Only model rows carry an F statistic and p-value; the other rows get NaN in those
            // columns.
            var fStatistic = Vector.Create(
                this.Select(a => (a is AnovaModelRow) ? ((AnovaModelRow)a).FStatistic : Double.NaN).ToArray());
            var pValue = Vector.Create(
                this.Select(a => (a is AnovaModelRow) ? ((AnovaModelRow)a).PValue : Double.NaN).ToArray());

            return DataFrame.FromColumns(new[] { sumOfSquares, degreesOfFreedom, meanSquare, fStatistic, pValue }, rowIndex, columnIndex);
        }

        /// <summary>Create a data table describing the results in the model table.</summary>
        public DataTable ToDataTable()
        {
            var table = new DataTable();
            // Setting Locale to the current culture affects how the DataTable compares and sorts
            // strings.
            table.Locale = CultureInfo.CurrentCulture;
            DataColumn varColumn = table.Columns.Add("SourceOfVariation",
                typeof(String));
            DataColumn ssColumn = table.Columns.Add("SumOfSquares",
                typeof(Double));
            DataColumn dfColumn = table.Columns.Add("DegreesOfFreedom",
                typeof(Double));
            DataColumn msColumn = table.Columns.Add("MeanSquare",
                typeof(Double));
            DataColumn fColumn = table.Columns.Add("FStatistic",
                typeof(Double));
            DataColumn pColumn = table.Columns.Add("PValue",
                typeof(Double));

            // The columns are filled in the order they were added: caption, sum of squares,
            // degrees of freedom, mean square, F and p.
            foreach (AnovaRow row in rows)
            {
                switch (row.RowType)
                {
                    case AnovaRowType.Model:
                        AnovaModelRow modelRow = (AnovaModelRow)row;
                        DataRow dataRow = table.Rows.Add(
                            row.Caption, row.SumOfSquares, row.DegreesOfFreedom,
                            row.MeanSquare,
                            modelRow.FStatistic, modelRow.PValue);
                        break;
                    // Error, total and other non-model rows have no F or p, so those cells are set
                    // to DBNull.Value.
                    default:
                        dataRow = table.Rows.Add(
                            row.Caption, row.SumOfSquares, row.DegreesOfFreedom,
                            row.MeanSquare, DBNull.Value, DBNull.Value);
                        break;
                }
            }

            return table;
        }
        #endregion

        #region IEnumerable<AnovaRow> Members

        public IEnumerator<AnovaRow> GetEnumerator()
        {
            // The enumerator comes from the immutable row vector.
            return rows.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
        /// <summary>Gets the <see cref="AnovaRow"/> objects in the table.</summary>
        public Vector<AnovaRow> Rows
        {
            get
            {
                // Returns the stored vector itself, which is immutable.
                return rows;
            }
        }
    }
}
