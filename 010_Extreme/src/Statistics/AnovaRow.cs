namespace Extreme.Statistics {
    using System;
    using System.Globalization;
    using Extreme.Mathematics;

    /// <summary>
    /// Describes a row in an ANOVA table.
    /// </summary>
    /// <remarks>
    /// <para>Anova rows carry a caption, and two numeric values: sum-of-squares and degrees of freedom - for example, in
    /// a row named <c>Residual</c> sum-of-squares is the sum of the squared residuals and the degrees of freedom
    /// are the number of observations minus the number of parameters in the regression, while the other row,
    /// named <c>Regression</c>, has as the sum of squares the sum of squares of deviations of the fitted values
    /// from the mean, and the degrees of freedom are the number of parameters minus 1.
    /// The mean square is the sum of squares divided by the degrees of freedom.
    /// The standard ANOVA assumption is that the distribution of any such mean square is a multiple of a 
    /// chi-squared distribution. The <see cref="AnovaTable"/> class calculates the information you need to 
    /// do the hypothesis tests.</para>
    /// <para>You generally use anova tables as part of the summary of a regression.</para>
    /// </remarks>
    public class AnovaRow {
        /// <summary>
        /// Only the caption can change after construction; the numbers are fixed at creation.
        /// </summary>
        AnovaRowType rowType;
        string caption;
        double degreesOfFreedom;
        double sumOfSquares;

        /// <summary>
        /// String representing the header row of a table of anova rows.
        /// </summary>
        internal const string Header = "Source of variation   Sum.Sq.   D.o.f. Var.Est.  F-stat.  probability-value\n";

        /// <summary>
        /// Creates a new row. <see cref="AnovaRow"/> objects are used in instances of <see cref="AnovaTable"/>.
        /// </summary>
        /// <param name="caption">The caption of the row.</param>
        /// <param name="degreesOfFreedom">The number of degrees of freedom in the row.</param>
        /// <param name="sumOfSquares">The sum of squares in the row.</param>
        /// <param name="rowType">The type of the row.</param>
        internal AnovaRow(string caption, double degreesOfFreedom, double sumOfSquares, AnovaRowType rowType) {
            this.caption = caption;
            this.degreesOfFreedom = degreesOfFreedom;
            this.sumOfSquares = sumOfSquares;
            this.rowType = rowType;
        }

        /// <summary>
        /// Gets the type of the row. <see cref="AnovaRow.RowType"/> is always one of the
        /// following: <see cref="AnovaRowType.Regression"/> for the regression row;
        /// <see cref="AnovaRowType.Residual"/> for the residual row; <see cref="AnovaRowType.Total"/>
        /// for the total row; <see cref="AnovaRowType.BetweenGroups"/> for the between-groups
        /// row in a one-way analysis of variance table; and <see cref="AnovaRowType.WithinGroups"/>
        /// for the within-groups row in a one-way analysis of variance table.
        /// </summary>
        /// <remarks>
        /// <para>In a row of type <see cref="AnovaRowType.Regression"/> the sum of squares is
        /// the sum of squared deviations of fitted values from the mean, and the degrees of freedom are the
        /// number of parameters minus 1 (for the constant parameter).
        /// For a <see cref="AnovaRowType.Residual"/> row, the sum of squares is the sum of the squared residuals.
        /// In a <see cref="AnovaRowType.Total"/> row the sum of squares is the sum of squared yi−ybar
        /// where yi is an observed value and <m>\bar{y}</m> is the mean of the observed values.</para>
        /// </remarks>
        public AnovaRowType RowType {
            get { return this.rowType; }
        }

        /// <summary>
        /// Gets the number of degrees of freedom associated with the row.
        /// </summary>
        public double DegreesOfFreedom {
            get { return this.degreesOfFreedom; }
        }

        /// <summary>
        /// Gets the sum of squares associated with the row.
        /// </summary>
        /// <remarks>
        /// <para>In a one-way analysis of variance table, <see cref="AnovaRow.SumOfSquares"/> is the total sum of squares in
        /// a <see cref="AnovaRowType.Total"/> row, and the sum of squares of deviations of each observation from its group mean in a
        /// <see cref="AnovaRowType.WithinGroups"/> row. In a <see cref="AnovaRowType.BetweenGroups"/> row, it stands for the quantity
        /// <m>ss_g = r \sum_{i=1}^s(\bar{y}_{i.}-\bar{y}_{..})^2</m>, where <m>\bar{y}_{\cdot\cdot}</m> is the mean of
        /// all observations, and <m>\bar{y}_{i\cdot}</m> is the mean of group i, and r is the number of observation in each group.
        /// This quantity is the sum over the squared deviations of the group means from the overall mean.</para>
        /// </remarks>
        public double SumOfSquares {
            get { return this.sumOfSquares; }
        }

        /// <summary>
        /// Gets the mean square, equal to the sum of squares divided by the degrees of freedom.
        /// </summary>
        /// <remarks>
        /// The mean square is an estimate of variance. A regression variance estimate is computed
        /// in the regression row; a residual variance estimate in the residual row; a treatment variance
        /// in the treatments row, and so on.
        /// </remarks>
        internal void ScaleSumOfSquares(double scale) {
            this.sumOfSquares *= scale;
        }

        public double MeanSquare {
            // This is not guarded. With zero degrees of freedom the result is infinity, or NaN
            // when the sum of squares is also zero. For example, 12.0 / 4 gives 3.0.
            get { return SumOfSquares / DegreesOfFreedom; }
        }

        /// <summary>
        /// Gets or sets the caption (name) for the row.
        /// </summary>
        public string Caption {
            get { return this.caption; }
            // A null caption is accepted and prints as an empty field in ToString.
            set { this.caption = value; }
        }

        /// <summary>
        /// Returns a string representing the row.
        /// </summary>
        public override string ToString() {
            // The caption is left-aligned to 20 characters, and the numbers are right-aligned to 8
            // with two decimals in the current culture. The columns do not line up exactly with
            // the Header text.
            return string.Format(CultureInfo.CurrentCulture, "{0,-20} {1,8:F2} {2,8:F2} {3,8:F2}",
              this.caption, SumOfSquares, DegreesOfFreedom, MeanSquare);
        }
    }
}
